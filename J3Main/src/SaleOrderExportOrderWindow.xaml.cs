/*
 * Shows the detail lines of one sale order and turns them into purchase orders. Each line can take
 * a stock deduction, a new purchase quantity, or a quantity split off an existing purchase line.
 * When the window renders, RefreshSheet loads the lines into m_dtTable, keyed on seq. Two stock
 * passes then fill jqty and keepqty, and ViewOrderqty fills orderqty. Grid edit events guard which
 * cells may change and check that quantities add up. Saving runs ExportOrder_Main over every row:
 * it writes dis_qty, finds or creates a purchase master per supplier, inserts purchase lines and
 * links them back through midx_cnt/seq_cnt. Failures collect in m_dtTable_Err, and
 * m_isDataModified becomes the dialog result.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DevExpress.Xpf.Grid;

using MjLib;
using MjWpfForms;
using MjWpfControls;

using J3Main.Properties;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// SaleOrderExportOrderWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleOrderExportOrderWindow : Window
    {
        /// <summary>
        /// Grid data source loaded by RefreshSheet. Its primary key on seq lets the stock passes
        /// locate rows with Rows.Find.
        /// </summary>
        DataTable m_dtTable;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Set whenever a database write succeeds during export. Window_Closing hands it back as
        /// DialogResult so the caller can decide whether to reload.
        /// </summary>
        private bool m_isDataModified;              // 창을 닫을때 부모창을 Reload할래??
        /// <summary>
        /// Collects one row per failed line during an export run (a product key in midx, the text
        /// in msg). It is cleared at the start of every run and shown in a dialog afterwards.
        /// </summary>
        private DataTable m_dtTable_Err;            //에러문에 대한 담을 그릇(DataTable)

        /// <summary>
        /// Sale order master index whose detail lines are shown. -1 makes RefreshSheet clear an
        /// already loaded table instead of querying.
        /// </summary>
        private int m_midx;                         // 전표번호
        /// <summary>
        /// Company/branch code used in the product_d join, in every stock query and when choosing
        /// the storehouse.
        /// </summary>
        private int m_iOcode;

        public SaleOrderExportOrderWindow(int _midx,int _iOcode)
        {
            InitializeComponent();
            m_midx = _midx;
            m_iOcode = _iOcode;

            // Form settings are looked up by the class name, and grid settings by the form
            // config's ID, so the grid config depends on the form config existing first.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // Stays null until InitControls builds it from the shared empty error schema.
            m_dtTable_Err = null;
        }
        #region 윈도우 폼
        // 폼로드
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes at once; grid setup and the error
            // table are never created.
            if (!InitControls())
            {
                this.Close();
                return;
            }
        }
        #endregion

        #region 컨트롤 초기화
        // 컨트롤 초기화
        private bool InitControls()
        {
            // Returns false only when the shared load routine refuses; the caller then closes the
            // window.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                return false;
            }

            // 그리드
            InitSpread();

            // 에러담을 그릇
            m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();

            return true;
        }
        #endregion

        #region 그리드 초기화
        /// <summary>
        /// Sets display formats only; the grid's columns come from XAML and the data arrives later
        /// in RefreshSheet.
        /// </summary>
        private void InitSpread()
        {
            this.dataGrid1.SetMjStyle(m_cfgGrid, this);

            // Box, bowl and piece counts are shown with zero decimals.
            dataGrid1.SetColumnTypeNumber("box_qty", 0, false, false, true);
            dataGrid1.SetColumnTypeNumber("bowl_qty", 0, false, false, true);
            dataGrid1.SetColumnTypeNumber("pce_qty", 0, false, false, true);
            // All other quantity columns use the database-configured quantity decimals, so a
            // setting of 2 shows 3.5 as 3.50.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("remainder_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("delivery_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("cancel_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("jqty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("keepqty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("dis_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("ord_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("af_ord_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("orderqty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
        }
        #endregion

        #region 창표시
        /// <summary>
        /// Loading the data here, after first render, lets the window appear before the queries
        /// run.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            RefreshSheet();
        }
        #endregion

        #region 폼종료(메모리 해제 등)
        // 폼종료시
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Saves form and grid layout on every close, whichever way the window is closed.
            GMod.WindowClosingCommon(this, m_cfgForm);

            dataGrid1.MjSaveLayout();

            // Assigning DialogResult is valid only when the window was opened with ShowDialog.
            this.DialogResult = m_isDataModified;
        }
        #endregion

        #region 윈도우키 이벤트
        // 윈도우키 이벤트
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 - 입력
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                // F2 saves and F8 exports to Excel, both only when no modifier key is held. Each
                // goes through the button so the same click handler runs.
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
            else if (e.Key == Key.F8 && e.KeyboardDevice.Modifiers == ModifierKeys.None)        // F8 - 엑셀변환
            {
                ControlsUtil.PerformClick(btnExcel);
                e.Handled = true;
            }
            else if (e.Key == Key.Escape) // ESC - 폼닫기
            {
                // Escape closes only without modifiers; Shift+Esc and similar are left unhandled.
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                {
                    ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                }
            }
        }
        #endregion

        #region 원활한 자료처리를 위한 함수들
        //폼내역 새로고침
        void RefreshSheet()
        {
            // With m_midx -1 and a table present, the rows are cleared and the stock passes still
            // run against an empty table. Otherwise the table is rebuilt from the database.
            if (m_midx == -1 && (m_dtTable != null))
            {
                m_dtTable.Clear();
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(this.GetSqlSelect());
                // m_midx is an int, so formatting it directly into the WHERE clause yields a
                // numeric literal.
                sb.AppendFormat(" where a.midx={0}", m_midx);
                sb.Append(" order by a.seq");

                string cmdText = sb.ToString();
                // The old table is disposed before replacement. If the query returns null, the
                // method exits without touching the grid or the stock columns.
                if (m_dtTable != null) { m_dtTable.Dispose(); }
                m_dtTable = GVar.Db.GetDataTable(cmdText);
                if (m_dtTable == null) { return; }
                // Rows.Find in both stock passes needs this key; without it Find throws.
                GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "seq" });

                // Computed and stock columns must exist before ItemsSource is bound and before the
                // stock passes write to them.
                AddLocalColumnsDetail(m_dtTable);

                // 그리드에 넣기
                dataGrid1.ItemsSource = m_dtTable;
            }

            // The order matters: jqty is filled first, then keepqty, qtycolor and orderqty. Each
            // pass calls AcceptChanges, so the grid starts with no pending edits.
            RefreshSheetStock();

            RefreshSheetStock_Allalor();

            // Reselects the focused row so the selection survives the ItemsSource swap.
            dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
        }

        // 질의문 가져오기
        private string GetSqlSelect()
        {
            StringBuilder sb = new StringBuilder();

            // Builds the base detail query. RefreshSheet appends the midx filter and the seq
            // ordering.
            sb.Append("SELECT");
            sb.Append(" a.*, ");
            // ord_change 0 becomes the label '미처리', anything else '처리'. ChangeCellButtonClick
            // later tests that same label.
            sb.Append(" CASE a.ord_change WHEN 0 THEN '미처리' ELSE '처리' END as ord_change_nm, ");

            sb.Append(" m.ccode, m.orddate, m.deliverydate,");
            sb.Append(" m.ordstate, m.ocode, m.invoiceno_moto, m.ocode,");

            sb.Append(" p.code1 AS pcode1, p.code2 AS pcode2, ");
            sb.Append(" p.pce_bcode1, p.box_bcode1, ");
            sb.Append(" p.packqty, p.bowlpackqty, p.unit, ");
            sb.Append(" p.remarks AS prod_remarks,");

            sb.Append(" c.comp_name AS cust_buy_name, ");
            sb.Append(" c.code AS cust_buy_code,");

            // The supplier name and code are selected twice. The _back copies keep the product's
            // default supplier so CellButtonClick can restore it after the user picks another.
            sb.Append(" c.comp_name AS cust_buy_name_back, ");
            sb.Append(" c.code AS cust_buy_code_back,");

            // qtycolor and orderqty start at 0 as placeholder columns that
            // RefreshSheetStock_Allalor and ViewOrderqty overwrite per row.
            sb.Append(" p.goods_cbm, p.prod_wt, 0 as qtycolor, 0 as orderqty");

            sb.Append(" FROM");
            sb.Append(" sale_ord_m AS m");
            sb.AppendFormat(" INNER JOIN  {0} as a ON m.midx = a.midx", "sale_ord_d");
            sb.Append(" INNER JOIN product_m as p on a.pcode = p.code");
            // Inner join, so a line whose product has no product_d row for m_iOcode does not
            // appear in the grid at all.
            sb.AppendFormat(" INNER JOIN product_d pd on (p.code=pd.pcode and pd.ocode={0})",m_iOcode);
            // Left join, so lines whose default supplier code matches no customer still load, with
            // null supplier name and code.
            sb.Append(" LEFT JOIN  customers as c on pd.cust_buy_code_d = c.code");

            return sb.ToString();
        }

        // 주문상세 그리드에서 필요한 필드 추가
        void AddLocalColumnsDetail(DataTable _dtTable)
        {
            // Expression column recomputed by the DataTable. With qty 10 and out_tot_qty 4,
            // remainder_qty shows 6.
            _dtTable.Columns.Add("remainder_qty", typeof(double), "qty - out_tot_qty");
            // jqty and keepqty are added only when the query did not already return them, avoiding
            // a duplicate-column exception.
            if (_dtTable.Columns.IndexOf("jqty") == -1)
            {
                DataColumn dt = new DataColumn("jqty", typeof(double));
                _dtTable.Columns.Add(dt);
            }
            if (_dtTable.Columns.IndexOf("keepqty") == -1)
            {
                DataColumn dt = new DataColumn("keepqty", typeof(double));
                _dtTable.Columns.Add(dt);
            }
        }

        // 재고현황
        void RefreshSheetStock()
        {
            StringBuilder sb = new StringBuilder();

            // The settings value "0" picks the logged-in user's storehouse. Any other value picks
            // the first cached storehouse for this ocode.
            int origin_sel_ocode = m_iOcode;
            int origin_sel_store_code;
            if (m_cfgForm.GetValue("재고보기_창고구분", "0") == "0") origin_sel_store_code = GVar.LoginUser.StoreHouseCode;
            else origin_sel_store_code = J3Main.DbObject.StoreHousesTable.GetFirstDataInCache(GVar.Db, origin_sel_ocode);

            // With the WMS add-on, the stock rows are summed per detail line, giving one row per
            // seq. Without it the raw qty is taken.
            if (GVar.ConfigDB.AddonWms)
            {
                sb.Append("select d.seq, SUM(s.qty) AS qty");
                sb.AppendFormat(" from {0} d", "sale_ord_d");
                sb.AppendFormat(" left join stock_current s on (s.pcode=d.pcode and s.ocode={0} and s.scode = " + origin_sel_store_code.ToString() + ")", m_iOcode);
                sb.AppendFormat(" where d.midx={0}", m_midx);
                sb.Append(" group by d.seq");
            }
            else
            {
                // Non-WMS path without GROUP BY. If several stock rows matched one line, Find
                // would meet that seq more than once and the last one wins.
                sb.Append("select d.seq, s.qty");
                sb.AppendFormat(" from {0} d", "sale_ord_d");
                sb.AppendFormat(" left join stock_current s on (s.pcode=d.pcode and s.ocode={0} and s.scode = " + origin_sel_store_code.ToString() + ")", m_iOcode);
                sb.AppendFormat(" where d.midx={0}", m_midx);
            }

            // A null result leaves jqty untouched.
            DataTable nStockTable = GVar.Db.GetDataTable(sb.ToString(), true);
            if (nStockTable == null) { return; }

            foreach (DataRow drStock in nStockTable.Rows)
            {
                // Looks the stock row up by seq. Stock rows with no matching grid row are skipped.
                DataRow stockRow = m_dtTable.Rows.Find(drStock["seq"]);
                if (stockRow != null)
                {
                    stockRow["jqty"] = drStock["qty"];
                }
            }
            // Marks the jqty writes as original values, so a later RejectChanges in
            // CellValueChanged does not wipe them.
            m_dtTable.AcceptChanges();
            nStockTable.Dispose();
        }

        // 재고현황 - 보관창고 기준
        void RefreshSheetStock_Allalor()
        {
            StringBuilder sb = new StringBuilder();
            int origin_sel_ocode = m_iOcode;

            // Sums stock per product across storehouses whose keep flag is 1 for this ocode, then
            // attaches that sum to each order line by pcode.
            sb.Append("select d.seq, SUM(s.qty) AS qty");
            sb.AppendFormat(" from {0} AS d", "sale_ord_d");
            sb.AppendFormat(" LEFT JOIN (SELECT a.pcode, SUM(a.qty) AS qty FROM stock_current AS a", new object[0]);
            sb.AppendFormat(" INNER JOIN storehouses AS b ON a.scode = b.code", new object[0]);
            sb.AppendFormat(" WHERE", new object[0]);
            sb.AppendFormat(" b.keep = 1", new object[0]);
            sb.AppendFormat(" AND a.ocode = {0}", origin_sel_ocode);
            sb.AppendFormat(" GROUP BY a.pcode) AS s on s.pcode = d.pcode", new object[0]);
            sb.AppendFormat(" where d.midx={0}", m_midx);
            sb.Append(" group by d.seq");

            DataTable nStockTable = GVar.Db.GetDataTable(sb.ToString(), true);
            if (nStockTable == null) { return; }

            String txt = string.Empty;
            foreach (DataRow drStock in nStockTable.Rows)
            {
                DataRow stockRow = m_dtTable.Rows.Find(drStock["seq"]);
                if (stockRow != null)
                {
                    //keepqty인 타입이 double타입인대서 qty도 합계가 된것때문에 에러남으로 이렇게 처리
                    double iOrderQty = J3Main.DbObject.StockCurrentTable.GetOrderQty_Allalor((int)stockRow["pcode"], 0);
                    txt = drStock["qty"].ToString();
                    // A product with no keep stock returns DBNull, whose text is empty and is read
                    // as 0.
                    if (txt == "") txt = "0";
                    stockRow["keepqty"] = double.Parse(txt) - iOrderQty;
                    // Flags the line when ordered qty exceeds free keep stock. With a keep sum of
                    // 10, 4 reserved and qty 8: keepqty 6, 8 > 6, so qtycolor becomes 1. The flag
                    // is only ever raised here; rows start at 0 from the query.
                    if ((double)stockRow["qty"] > (double)stockRow["keepqty"]) stockRow["qtycolor"] = 1;
                }
            }
            // orderqty is filled before AcceptChanges so its writes are committed together with
            // keepqty and qtycolor.
            ViewOrderqty();
            m_dtTable.AcceptChanges();
            nStockTable.Dispose();
        }

        #endregion

        #region 닫기 버튼 클릭
        /// <summary>
        /// Closing triggers Window_Closing, which saves the layout and sets DialogResult.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region 내용 수정시에
        //컨트롤의 모든 컬럼자료값의 출력상태를 설정하는 곳
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // 진행상태
            if (e.IsGetData && e.Column == this.col_ord_status)
            {
                string txt = string.Empty;
                // A null qty leaves the status text empty.
                if (e.GetListSourceFieldValue("qty") != DBNull.Value)
                {
                    double qty = Convert.ToDouble(e.GetListSourceFieldValue("qty"));
                    double cancel_qty = Convert.ToDouble(e.GetListSourceFieldValue("cancel_qty"));
                    double out_tot_qty = Convert.ToDouble(e.GetListSourceFieldValue("out_tot_qty"));

                    // Zero qty or partial shipment gives Str00491. Otherwise a cancel quantity
                    // covering qty gives Str00488, and anything else Str00495. Example: qty 5, out
                    // 5, cancel 0 gives Str00495; qty 5, out 5, cancel 5 gives Str00488.
                    if ((qty == 0) || (Math.Abs(out_tot_qty) < Math.Abs(qty)))
                    {
                        txt = J3Main.Properties.Resources.Str00491;
                    }
                    else
                    {
                        if (Math.Abs(cancel_qty) >= Math.Abs(qty))
                        {
                            txt = J3Main.Properties.Resources.Str00488;
                        }
                        else
                        {
                            txt = J3Main.Properties.Resources.Str00495;
                        }
                    }
                }

                e.Value = txt;
            }
        }
        // 그리드에서 편집전에 다루기
        private void tableView1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Acts only on Enter while an editor is open, and only in the invoiceno_sync column.
            if (e.Key != Key.Return) return;
            if (this.tableView1.ActiveEditor == null) return;   // 편집상태가 아닐때

            // 기발주처리번호 컬럼에서만 처리한다
            if (!(new string[] { "invoiceno_sync" }).Contains(this.dataGrid1.CurrentColumn.FieldName)) return;

            //엔텔트키 누른후 다음내용에 대한 컬럼에 대한 입력값의 처리
            string focus_value = string.Empty;
            string active_value = string.Empty;
            // Compares the cell's committed value with the editor's current text.
            if (this.dataGrid1.GetFocusedValue() != null) focus_value = this.dataGrid1.GetFocusedValue().ToString();
            if (this.tableView1.ActiveEditor != null) if (this.tableView1.ActiveEditor.EditValue != null) active_value = this.tableView1.ActiveEditor.EditValue.ToString();

            // When both are empty, the editor value is set to 1 and then back to empty. The editor
            // therefore registers a change even though it ends empty.
            if ((focus_value == string.Empty) && (active_value == string.Empty))
            {
                if (this.tableView1.ActiveEditor != null)
                {
                    this.tableView1.ActiveEditor.EditValue = 1;
                    this.tableView1.ActiveEditor.EditValue = string.Empty;
                }
            }
        }
        // 그리드 컨트롤에 포커스가 생기면 즉시 편집모드가 되게 하는곳
        private void tableView1_GotFocus(object sender, RoutedEventArgs e)
        {
            // With exactly one line, focusing the grid opens the editor at once, sparing a click.
            if (m_dtTable != null && (m_dtTable.Rows.Count == 1) && (tableView1.ActiveEditor == null))
            {
                tableView1.ShowEditor();
            }
        }
        // 그리드의 셀을 클릭해서 편집으로 진입시키는 곳 - 발주처리쪽에서 확정된 입력자료에 대한 금지처리 포인트
        private void tableView1_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            // Decides per column whether editing may start; each refusal shows a short floating
            // message.
            var dataRowView = (System.Data.DataRowView)e.Row;

            bool IsPaid = false;
            double qty = Convert.ToDouble(dataRowView["qty"]);
            double cancel_qty = Convert.ToDouble(dataRowView["cancel_qty"]);
            double out_tot_qty = Convert.ToDouble(dataRowView["out_tot_qty"]);
            // IsPaid is true exactly when qty is non-zero and abs(out_tot_qty) >= abs(qty).
            // Example: qty 10, out 10 is paid; qty 10, out 3 is not.
            if ((qty == 0) || (Math.Abs(out_tot_qty) < Math.Abs(qty)))
            {
                IsPaid = false;
            }
            else
            {
                // 출고처리된 내역에서 완납일때 - 이것은 추일 수주내역에서는 가능하나 판매출고에서는 취소해야 하므로 빠져 나간다
                if (Math.Abs(cancel_qty) >= Math.Abs(qty))
                {
                    IsPaid = true;
                }
                else
                {
                    IsPaid = true;
                }
            }

            // 발주수량 입력시
            if (e.Column == col_ord_qty)
            {
                // The purchase quantity is locked when the line is fully shipped, already ordered
                // (ord_change 1), or tied to an existing purchase number.
                if (IsPaid)
                {
                    e.Cancel = true;
                    FloatMsg.Show("완납건 처리불가!", false, 1000);
                    return;
                }
                else
                {
                    if (dataRowView["ord_change"].ToString() == "1")
                    {
                        e.Cancel = true;
                        FloatMsg.Show("발주처리건 수정불가!", false, 1000);
                        return;
                    }
                    if (dataRowView["invoiceno_sync"].ToString() != "")
                    {
                        e.Cancel = true;
                        FloatMsg.Show("기발주처리건 수정불가!", false, 1000);
                        return;
                    }
                }
            }
            // 재고차감 수량 입력시
            else if (e.Column == col_dis_qty)
            {
                // The stock deduction is locked only for fully shipped lines; it stays editable
                // after ordering.
                if (IsPaid)
                {
                    e.Cancel = true;
                    FloatMsg.Show("완납건 처리불가!", false, 1000);
                    return;
                }
            }
            // 기발주처리번호 입력시
            else if (e.Column == col_invoiceno_sync)
            {
                // Picking an existing purchase number is blocked for shipped or already ordered
                // lines.
                if (IsPaid)
                {
                    e.Cancel = true;
                    FloatMsg.Show("완납건 처리불가!", false, 1000);
                    return;
                }
                else
                {
                    if (dataRowView["ord_change"].ToString() == "1")
                    {
                        e.Cancel = true;
                        FloatMsg.Show("발주처리건 수정불가!", false, 1000);
                        return;
                    }
                }
            }
        }

        //컨트롤에서 점검하는곳
        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Ignores column changes raised while the window is still loading.
            if (!this.IsLoaded) return;

            // Only Enter-driven moves are redirected. Tab, arrows and mouse clicks land wherever
            // the user goes.
            if (!Keyboard.IsKeyDown(Key.Return) &&  !dataGrid1.IsEnterKeyPressed) return;

            // 범위밖에는 강제로 탭캐럿 이동
            if (!IsTabStopColumn(e.NewColumn.FieldName))
            {
                // Moves one more cell. Since this raises the event again, consecutive skipped
                // columns are passed over in turn.
                this.tableView1.MoveNextCell();
            }
        }
        /// <summary>
        /// A column whose AllowEditing is explicitly True counts as a non-stop. Default or False
        /// counts as a stop.
        /// </summary>
        bool IsTabStopColumn(string _fieldName)
        {
            bool bRet = true;
            
            // 편집가능으로 지정된 컬럼은 강제로 이동
            if ((DevExpress.Utils.DefaultBoolean)this.dataGrid1.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.True)
            {
                bRet = false;
            }

            return bRet;
        }
        
        //각입력값 셀의 자료 변경시 이벤트
        private void tableView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Runs after the grid commits a cell edit; only dis_qty and ord_qty are checked for
            // totals.
            object val = e.Value;
            DataRow nRow = ((DataRowView)e.Row).Row;
            if (val == DBNull.Value)
            {
                // A cleared cell is replaced with the database non-null default for the column
                // type and written back to the row, so the casts below do not hit DBNull.
                val = GVar.Db.GetDbNotNullValue(m_dtTable.Columns[e.Column.FieldName].DataType);
                nRow[e.Column.FieldName] = val;
            }
            // Reference or value equality with the old value means nothing changed, so no check is
            // needed.
            if (e.OldValue == val || e.OldValue.Equals(val))
            {
                return;
            }

            // Ends a pending edit so the row's current version holds the proposed value before the
            // fields are read.
            if (nRow.RowState == DataRowState.Unchanged && nRow.HasVersion(DataRowVersion.Proposed))
            {
                nRow.EndEdit();
            }

            // 예전값 가져오기
            double nOra_dis_qty = 0;
            double nOra_ord_qty = 0;
            double nOra_af_ord_qty = 0;
            // The ordered quantity is the ceiling for stock deduction plus both purchase
            // quantities.
            double nNew_qty = (double)nRow["qty"];

            // 해당 필드만 찾아서 점검
            switch (e.Column.FieldName)
            {
                case "dis_qty":
                    nOra_dis_qty = (double)val;
                    nOra_ord_qty = (double)nRow["ord_qty"];
                    nOra_af_ord_qty = (double)nRow["af_ord_qty"];
                    // Example: qty 10, ord_qty 4, af_ord_qty 0 and a new dis_qty of 7 give 11 >
                    // 10, which is rejected.
                    if (nNew_qty < (nOra_dis_qty + nOra_ord_qty + nOra_af_ord_qty))
                    {
                        System.Windows.MessageBox.Show("(재고차감 + 발주수량)이 주문수량보다 큽니다.", J3Main.Properties.Resources.Str01055);
                        dataGrid1.CurrentColumn = this.dataGrid1.Columns[e.Column.FieldName];
                        dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);
                        // RejectChanges restores every column of the row to its last accepted
                        // values, not only the edited cell.
                        nRow.RejectChanges();
                        return;
                    }
                    break;
                case "ord_qty":
                    nOra_ord_qty = (double)val;
                    nOra_dis_qty = (double)nRow["dis_qty"];
                    nOra_af_ord_qty = (double)nRow["af_ord_qty"];
                    if (nNew_qty < (nOra_dis_qty + nOra_ord_qty + nOra_af_ord_qty))
                    {
                        System.Windows.MessageBox.Show("(재고차감 + 발주수량)이 주문수량보다 큽니다.", J3Main.Properties.Resources.Str01055);
                        dataGrid1.CurrentColumn = this.dataGrid1.Columns[e.Column.FieldName];
                        dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);
                        nRow.RejectChanges();
                        return;
                    }
                    break;
            }
        }
        #endregion

        #region 함수1(발주자동생성)
        /// <summary>
        /// F2 reaches here through the button as well.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            ExportOrder_Main();
        }

        // 발주자동생성 메인
        private void ExportOrder_Main()
        {
            // Errors from a previous run are discarded first, so the dialog shows only this run's
            // failures.
            m_dtTable_Err.Clear();                  // 에러 그릇 초기화

            // 자료처리 가능한지 여부 점검
            if (!InvnExportOrder()) return;

            // 프로그래스바 마법의 코드
            ProgressDialog pDlg = new ProgressDialog();
            // The progress maximum equals the row count, and each row advances it by one.
            pDlg.Show(this.Owner, "자료 처리중...", m_dtTable.Rows.Count);

            //실행-중심부분
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                // Rows are processed in table order. A later row can reuse a purchase master
                // created for an earlier row with the same supplier, because GetOriMidx reads
                // midx_cnt already written to the database.
                DataRow nRow = m_dtTable.Rows[i];
                ExportOrder_Det(nRow);
                pDlg.Increase();
            }

            // 프로그래스 바 종료
            pDlg.Close();

            //자료의 처리가 완료되면
            if (m_isDataModified)
            {
                // 에러 보여주기(예전처리한 데이터 핑크 + 에러메세지창)
                if (m_dtTable_Err != null)
                {
                    // Results, errors included, are reported only when at least one database write
                    // succeeded. A run where every line fails before writing shows nothing.
                    if (m_dtTable_Err.Rows.Count > 0)
                    {
                        ShowErrDataTable(J3Main.Properties.Resources.Str08371);
                    }
                    else
                    {
                        FloatMsg.Show("처리 되었습니다.", this, false, 1000);
                    }
                }
                else
                {
                    FloatMsg.Show("처리 되었습니다.", this, false, 1000);
                }
                // Reloads keep stock, qtycolor and orderqty, since orders and deductions just
                // changed them.
                RefreshSheetStock_Allalor();
            }
        }

        // 주문상세 처리
        private void ExportOrder_Det(DataRow _nRow)
        {
            // 재고적용
            ExportOrder_Det_Dis(_nRow);

            // 발주처리
            if (_nRow["ord_change"].ToString() == "0")
            {
                // Stock deduction is written for every line. A purchase is created only for lines
                // whose ord_change is still "0".
                ExportOrder_Det_Ord(_nRow);
            }
        }

        // 주문상세 처리 - 재고적용
        private void ExportOrder_Det_Dis(DataRow _nRow)
        {
            // Writes the grid's dis_qty to the sale detail row, even when it is 0.
            string cmdText = string.Empty;

            // 수정쿼리 만들기
            double nDis_Qty = (double)_nRow["dis_qty"];
            cmdText = "UPDATE sale_ord_d SET";
            cmdText += " dis_qty = " + nDis_Qty.ToString();
            // data_updated is set to itself so this update leaves that column's stored value as it
            // was.
            cmdText += " , data_updated = data_updated";
            cmdText += " WHERE";
            cmdText += " midx = " + _nRow["midx"].ToString();
            // midx and seq come from the grid row, so they are formatted from its current values.
            cmdText += " AND seq = " + _nRow["seq"].ToString();

            // 주문상세 수정하기
            if (GVar.Db.ExecuteNonQuery(cmdText) > 0) m_isDataModified = true;

            // Runs after the dis_qty write so the product's keep quantities are recalculated from
            // the new data.
            UpdateKeepQty_Allalor(_nRow);
        }

        // 재고반영
        void UpdateKeepQty_Allalor(DataRow _nRow)
        {
            // Reads ocode and pcode back from the database instead of the grid row, then
            // recalculates stock for that one product.
            string cmdText = string.Empty;
            string sProductCode = string.Empty;
            string sOcode = string.Empty;

            DataTable nTable = null;

            cmdText = "SELECT a.ocode,  b.pcode";
            cmdText += " FROM sale_ord_m AS a";
            cmdText += " INNER JOIN sale_ord_d AS b ON a.midx = b.midx";
            cmdText += " WHERE";
            cmdText += " a.midx = " + _nRow["midx"].ToString();
            cmdText += " AND b.seq = " + _nRow["seq"].ToString();

            // With no matching row, sProductCode stays empty and no update runs.
            nTable = GVar.Db.GetDataTable(cmdText);
            if ((nTable != null) && (nTable.Rows.Count > 0))
            {
                sProductCode = nTable.Rows[0]["pcode"].ToString();
                sOcode = nTable.Rows[0]["ocode"].ToString();
            }

            //상품전체를 가져와서 각상품의 keepQty(수주현황수량)를 최신화함
            if (sProductCode != "")
            {
                // The first StockCurrentTable update always runs. A second one runs only when the
                // add-on configuration flag is on.
                J3Main.DbObject.StockCurrentTable.UpdateGodoProdQty_Allalor(GVar.Db, int.Parse(sProductCode), int.Parse(sOcode), true);
                if (GVar.ConfigDB.AddonCafe24)
                {
                    J3Main.DbObject.StockCurrentTable.UpdateCafe24ProdQty_Allalor(GVar.Db, int.Parse(sProductCode), int.Parse(sOcode), "" , true);
                }
                
            }
        }

        // 주문상세 처리 - 발주확정
        private void ExportOrder_Det_Ord(DataRow _nRow)
        {
            string cmdText = string.Empty;
            // Creates at most one purchase line per sale line. The direct quantity is tried first,
            // and the split from an existing purchase line only if that did not complete.
            bool bComplete_Local = false;

            // 발주처리용 수량
            double nOrd_Qty = (double)_nRow["ord_qty"];
            // af_ord_qty is the quantity taken from a purchase line the user picked in the
            // invoiceno_sync column.
            double nOrd_af_Qty = (double)_nRow["af_ord_qty"];

            int inMidx = 0;
            int inSeq = 0;

            // 재고적용에 따른 발주생성
            if (!bComplete_Local && nOrd_Qty != 0)
            {
                // Type 0 means a plain new purchase line for the line's supplier.
                bool bIsTransSuccess = TransOrdMain(_nRow, nOrd_Qty, 0, out inMidx, out inSeq);

                if (bIsTransSuccess)
                {
                    // 수정쿼리 만들기
                    cmdText = "UPDATE sale_ord_d SET";
                    // On success the sale line records the new purchase line in midx_cnt/seq_cnt
                    // and is marked ordered.
                    cmdText += " ord_qty = " + nOrd_Qty.ToString();
                    cmdText += " , ord_change = 1";
                    cmdText += " , midx_cnt = " + inMidx.ToString();
                    cmdText += " , seq_cnt = " + inSeq.ToString();
                    cmdText += " , data_updated = data_updated";
                    cmdText += " WHERE";
                    cmdText += " midx = " + _nRow["midx"].ToString();
                    cmdText += " AND seq = " + _nRow["seq"].ToString();
                    // 주문상세 수정하기
                    if (GVar.Db.ExecuteNonQuery(cmdText) > 0)
                    {
                        _nRow["midx_cnt"] = inMidx;
                        _nRow["seq_cnt"] = inSeq;
                        _nRow["ord_change"] = 1;
                        _nRow["ord_change_nm"] = "처리";

                        // The grid row is accepted so these fields do not show as pending edits.
                        _nRow.AcceptChanges();
                        bComplete_Local = true;
                    }
                }
            }

            // Also reached when ord_qty was non-zero but creating it failed, so a failed direct
            // order falls back to the split quantity.
            if (!bComplete_Local && nOrd_af_Qty != 0)
            {
                // Reads the picked purchase line while midx_cnt/seq_cnt still point to it. The
                // UPDATE below overwrites them with the new line.
                cmdText = GetSqlAfOrd(_nRow);
                DataTable nTempTable = GVar.Db.GetDataTable(cmdText);
                // Type 1 makes TransOrdMain group under masters created from the same
                // invoiceno_sync, and new masters get a derived invoice number.
                bool bIsTransSuccess = TransOrdMain(_nRow, nOrd_af_Qty, 1, out inMidx, out inSeq);

                if (bIsTransSuccess)
                {
                    // 수정쿼리 만들기
                    cmdText = "UPDATE sale_ord_d SET";
                    cmdText += " af_ord_qty = " + nOrd_af_Qty.ToString();
                    cmdText += " , ord_change = 1";
                    cmdText += " , midx_cnt = " + inMidx.ToString();
                    cmdText += " , seq_cnt = " + inSeq.ToString();
                    // The text value is escaped before being placed inside quotes.
                    cmdText += " , invoiceno_sync = '" + EscapeSqlText(_nRow["invoiceno_sync"].ToString()) + "'";
                    if ((nTempTable != null) && (nTempTable.Rows.Count == 1))
                    {
                        // The picked line's keys are saved as the _sync pair so a cancel can find
                        // that line again.
                        cmdText += " , midx_cnt_sync = " + nTempTable.Rows[0]["midx"].ToString();
                        cmdText += " , seq_cnt_sync = " + nTempTable.Rows[0]["seq"].ToString();
                    }
                    cmdText += " , data_updated = data_updated";
                    cmdText += " WHERE";
                    cmdText += " midx = " + _nRow["midx"].ToString();
                    cmdText += " AND seq = " + _nRow["seq"].ToString();
                    // 주문상세 수정하기
                    if (GVar.Db.ExecuteNonQuery(cmdText) > 0)
                    {
                        _nRow["midx_cnt"] = inMidx;
                        _nRow["seq_cnt"] = inSeq;
                        _nRow["ord_change"] = 1;
                        _nRow["ord_change_nm"] = "처리";

                        if ((nTempTable != null) && (nTempTable.Rows.Count == 1))
                        {
                            _nRow["midx_cnt_sync"] = nTempTable.Rows[0]["midx"];
                            _nRow["seq_cnt_sync"] = nTempTable.Rows[0]["seq"];
                        }

                        _nRow.AcceptChanges();
                        bComplete_Local = true;
                    }

                    // 발주수량 처리를 해주기 (기존 발주발행건을 찾아서)
                    if ((nTempTable != null) && (nTempTable.Rows.Count == 1))
                    {
                        // Reduces the picked purchase line by the split quantity, but only when
                        // exactly one such line was found.
                        SepOrdDis(nTempTable.Rows[0], nOrd_af_Qty);
                    }
                }
            }
        }
        // 기발주된 내역에서 발주수량 나누기
        void SepOrdDis(DataRow _nRow, double _dOrd_Qty)
        {
            // Changes a purchase line's quantity by _dOrd_Qty, recalculates its units and amounts,
            // and saves it. A negative _dOrd_Qty adds quantity back, which the cancel path uses.
            double nOra_Amt = (double)_nRow["tot_amt"];
            // Example: qty 30 split by 10 leaves 20. Undoing with -10 gives 20 - (-10) = 30.
            double nNew_Qty = (double)_nRow["qty"] - _dOrd_Qty;
            _nRow["qty"] = nNew_Qty;

            // Pack sizes come from the product columns that GetSqlAfOrd joins in.
            int nPackQty = (int)_nRow["packqty"];
            int nBowlPackQty = (int)_nRow["bowlpackqty"];
            double nOraBoxQty = (double)_nRow["box_qty"];
            double nOraBowlQty = (double)_nRow["bowl_qty"];
            double nOraPceQty = (double)_nRow["pce_qty"];
            double nNewBoxQty = 0, nNewBowlQty = 0, nNewPceQty = 0;

            // Derives box, bowl and piece counts from the new total and the two pack sizes.
            GMod.CalculateQtyToBox(nNew_Qty, nPackQty, nBowlPackQty, out nNewBoxQty, out nNewBowlQty, out nNewPceQty);

            // Only unit columns whose value differs are written.
            if (nNewBoxQty != nOraBoxQty) _nRow["box_qty"] = nNewBoxQty;
            if (nNewBowlQty != nOraBowlQty) _nRow["bowl_qty"] = nNewBowlQty;
            if (nNewPceQty != nOraPceQty) _nRow["pce_qty"] = nNewPceQty;

            // Amounts follow the new quantity using the line's existing unit price.
            CellValueChanged_QtyOrPrice(_nRow, nNew_Qty);
            double nNew_TotAmt = (double)_nRow["tot_amt"];

            // 주문하기 전에 점검
            SaleOrderDetTable nTable = new SaleOrderDetTable(GVar.Db, BizMode.BUY, BelnenorMakeType.BASIC);
            // Validated as an edit of a purchase detail. On failure the error is logged under this
            // line's product and nothing is saved.
            if (!nTable.IsValidInput(SaveMode.EDIT, _nRow))
            {
                if (nTable.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "발주자동생성 유효성점검실패[" + nTable.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow, "발주자동생성 유효성점검실패");
                }
                return;
            }

            // 주문 수정
            nTable.UpdateRow(_nRow, null, true);
        }

        // 수량과 단가를 인자값으로 넣어서 금액을 변경하는 곳
        bool CellValueChanged_QtyOrPrice(DataRow _dtRow, double _qty_new)
        {
            // Recomputes supply amount, VAT, discount and total for a purchase line from a
            // quantity and its stored price, and writes them into the row. It always returns true.
            DataRow navi_row = null;
            navi_row = GetCustInfo(_dtRow["ccode"].ToString());

            // ccode here is the purchase master's customer, the supplier whose VAT mode and
            // discount rate apply.
            int ncust = (int)_dtRow["ccode"];                       //매입처코드
            int nProduct = (int)_dtRow["pcode"];                    //상품코드
            double nQty = _qty_new;                                 //수량(입력값)
            double nPrice = (double)_dtRow["price"];                //단가
            // Rounded to the amount decimals, halves away from zero. Example: 3 × 1250.5 = 3751.5
            // becomes 3752 with 0 decimals.
            double nOraTmt = Math.Round(nQty * nPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);  //금액
            TaxType tt = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);              //과세방식(과세,면세)
            TaxCalculateType tct = (TaxCalculateType)Convert.ToInt32(navi_row["vattype"]);  //매입처의 vat처리방식
            double SupAmt;
            double Vat;
            double TottAmt;
            //현재입력된 금액으로 공급가액,vat,합계를 반환
            FnPrice.GetAmtVatTot(nOraTmt, tt, tct, out SupAmt, out Vat, out TottAmt);
            // bCheckPrice is true when the stored price equals the supplier's special price for
            // the order date. It is passed on to the discount lookup.
            double nChkPrice = FnPrice.GetSpecialPrice(GVar.Db, nProduct, ncust, BizMode.BUY, (DateTime)_dtRow["orddate"]);
            bool bCheckPrice = nPrice == nChkPrice ? true : false;
            double nDC = 0;
            bool bChk1;
            // The discount is computed from the pre-discount total.
            double nPreDC = FnPrice.GetAllDiscount(GVar.Db, BizMode.BUY, (DateTime)_dtRow["orddate"], ncust, nProduct, double.Parse(navi_row["buy_dcrate"].ToString()), nQty, nPrice, bCheckPrice, TottAmt, out bChk1);
            // The discount is applied only when bChk1 comes back false. A non-zero discount then
            // recomputes the amounts.
            if (bChk1 == false)
            {
                nDC = nPreDC;
                if (nDC != 0) FnPrice.GetAmtVatTot(nOraTmt, tt, tct, out SupAmt, out Vat, out TottAmt, nDC);
            }
            // All four amount columns are overwritten even when no discount applied.
            _dtRow["sup_amt"] = SupAmt;
            _dtRow["vat"] = Vat;
            _dtRow["dc"] = nDC;
            _dtRow["tot_amt"] = TottAmt;

            return true;
        }

        //- 처리대상이 발주처리 메인테이블일때
        private bool TransOrdMain(DataRow _nRow, Double _dQty, Int32 _iType, out Int32 _iMidx, out Int32 _iSeq)
        {
            // Puts one purchase line for _nRow under a supplier master, reusing an existing master
            // when GetOriMidx finds one. The new keys come back through the out parameters, and
            // false means nothing usable was created.
            _iMidx = 0;
            _iSeq = 0;

            int iok = 0;
            int iResult = -1;
            // New purchase masters and lines are dated with the current time, not the sale order
            // date.
            DateTime sel_orddate = DateTime.Now;

            // 매입처 가져오기
            DataRow nCustRow = null;
            // The supplier is the line's cust_buy_code, which the user may have changed by picking
            // an existing purchase line. If the supplier is missing, an error row is added.
            nCustRow = GetCustInfo(_nRow["cust_buy_code"].ToString());
            if (nCustRow == null)
            {
                SetErrDataTable(_nRow, "발주 처리할 매입처가 등록되지 않았습니다.");
                return false;
            }

            // 이미 기존에 동일 매입처에 대해서 발주처리된 내역있는지 찾기
            DataRow ordMainOraRow = null;
            // Reuses a master already linked from this sale order for the same supplier and type.
            ordMainOraRow = this.GetOriMidx(_nRow, nCustRow, _iType);

            // 주문처리 하기
            if (ordMainOraRow == null)
            {
                // 매입처 그리드에 넣기
                TableBase dtbOrdMst = new SaleOrderMstTable(GVar.Db, BizMode.BUY);
                // A new master starts from an empty row shaped like the purchase master table.
                DataTable dtTableOrdMst = GVar.Db.GetEmptyDataTable(dtbOrdMst.TableName);
                ordMainOraRow = dtbOrdMst.GetNewRow(dtTableOrdMst);

                // 발주처리메인테이블 생성
                iResult = this.ExportToOrdMaster(dtbOrdMst, ordMainOraRow, _nRow, sel_orddate, _iType);
            }
            else
            {
                // An existing master's midx is used as is; no master fields are changed.
                iResult = (int)ordMainOraRow["midx"];
            }
            // -1 signals a failed master validation or insert.
            if (iResult == -1) { return false; }

            // 주문에 넣기
            _iMidx = iResult;

            TableBase dtbOrdDet = null;
            DataTable dtTableOrdDet = null;
            DataRow dtRowOrdDet = null;
            // The detail row is created fresh for each call; the line sequence is assigned by the
            // insert.
            dtbOrdDet = new SaleOrderDetTable(GVar.Db, BizMode.BUY, BelnenorMakeType.BASIC);
            dtTableOrdDet = GVar.Db.GetEmptyDataTable(dtbOrdDet.TableName);
            dtRowOrdDet = dtbOrdDet.GetNewRow(dtTableOrdDet);

            // 발주처리디테일테이블 생성
            if (!this.ExportToOrdDetail(iok, dtRowOrdDet, ordMainOraRow, dtbOrdDet, nCustRow, _nRow, sel_orddate, _dQty, out _iSeq))
            {
                return false;
            }

            // 발주처리 체크하기
            m_isDataModified = true;
            // Marks the window as modified even if the later sale_ord_d UPDATE affects no rows.
            return true;
        }

        // 기존에 해당->처리대상이 발주처리 메인테이블일때
        private DataRow GetOriMidx(DataRow _nRow, DataRow _nCustRow, Int32 _iType)
        {
            // 기존에 동일 매입처에 대해서 발주처리된 내역있는지 찾기
            string cmdText = string.Empty;
            // Finds the lowest-numbered purchase master for this supplier already linked from this
            // sale order's lines, or returns null.
            DataTable nTableOraMidx = null;
            DataRow nRowOraMidx = null;

            cmdText = "SELECT a.* FROM buy_ord_m AS a";
            cmdText += " INNER JOIN";
            // Type 0 looks at lines ordered directly: a purchase link set and no sync link.
            if (_iType == 0)
            {
                cmdText += " (SELECT a.midx_cnt FROM sale_ord_d AS a";
                cmdText += " WHERE";
                cmdText += " a.midx = " + _nRow["midx"].ToString();
                cmdText += " AND a.midx_cnt_sync = 0";
                cmdText += " AND a.midx_cnt <> 0) AS b ON a.midx = b.midx_cnt";
            }
            else
            {
                // Type 1 looks at lines split from an existing purchase line with the same
                // invoiceno_sync, so splits from different picked numbers get separate masters.
                cmdText += " (SELECT a.midx_cnt FROM sale_ord_d AS a";
                cmdText += " WHERE";
                cmdText += " a.midx = " + _nRow["midx"].ToString();
                cmdText += " AND a.midx_cnt_sync <> 0";
                cmdText += " AND a.midx_cnt <> 0";
                cmdText += " AND a.invoiceno_sync = '" + EscapeSqlText(_nRow["invoiceno_sync"].ToString()) + "'";
                cmdText += " ) AS b ON a.midx = b.midx_cnt";
            }

            cmdText += " WHERE";
            // Filters by supplier code and keeps the lowest midx.
            cmdText += " a.ccode = " + _nCustRow["code"].ToString();
            cmdText += " ORDER BY a.midx";
            cmdText += " LIMIT 1";

            nTableOraMidx = GVar.Db.GetDataTable(cmdText);
            // Anything other than exactly one row, including a failed query, returns null, which
            // makes the caller create a new master.
            if(nTableOraMidx != null && nTableOraMidx.Rows.Count == 1)
            {
                nRowOraMidx = nTableOraMidx.Rows[0];
            }

            return nRowOraMidx;
        }

        // 발주처리 메인테이블 만들기
        private Int32 ExportToOrdMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _nRow, DateTime _destDate, Int32 _iType)
        {
            // Only split orders (type 1) get an invoice number, derived from the picked one by
            // GetInvoiceNo_Next.
            if (_iType == 1)
            {
                _dtRowMst["invoiceno_moto"] = GetInvoiceNo_Next(_nRow["invoiceno_sync"].ToString());
            }

            // A new master is created with ordstate 1, the confirmed state per the column comment.
            _dtRowMst["ordstate"] = 1;                                          // 주문상태(0-주문중,1-주문확정,2-매입확정)
            _dtRowMst["orddate"] = _destDate;                                    // 주문일
            _dtRowMst["deliverydate"] = _nRow["deliverydate"];                  // 주문마감일
            _dtRowMst["route"] = 0;                                             // 배송구분
            _dtRowMst["ccode"] = _nRow["cust_buy_code"];                        // 매입처코드
            // The master takes the sale order's ocode.
            _dtRowMst["ocode"] = _nRow["ocode"];                                // 매입자사 기본창고지정
            _dtRowMst["input_type"] = 0;                                          // 자료등록형태
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;                   // 자료입력ID
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;                   // 자료수정ID

            // 유효성점검
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                // A failure is logged under the sale line's product, with the table's message when
                // one exists.
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "발주자동생성 유효성점검실패[" + _dbMst.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow, "발주자동생성 유효성점검실패");
                }
                return -1;
            }

            //자료삽입 실행
            if (!_dbMst.InsertRow(_dtRowMst, true))
            {
                return -1;
            }

            // midx is read back from the row after insertion.
            return (Int32)_dtRowMst["midx"];
        }

        // 발주처리 디테일테이블 만들기
        private Boolean ExportToOrdDetail(Int32 _OrdSeq, DataRow _dtRowOrdDet, DataRow _dtRowOrdMst, TableBase _dbOrdDet, DataRow _nRow_Cust, DataRow _nRow, DateTime _destDate, Double _dQty, out Int32 _iSeq)
        {
            // Builds and inserts one purchase detail row for the sale line, priced for the
            // supplier, and returns its seq.
            _iSeq = 0;

            double nTaxPrice, nVAT, nAmount;
            double nQty = _dQty;
            double nPrice, nTotPrice, nDC;

            // The product's price list for the supplier's ocode. The first three entries feed the
            // customer price lookup.
            double[] dPrices = ProductTable.GetAllPrices(GVar.Db, int.Parse(_nRow["pcode"].ToString()), int.Parse(_nRow_Cust["ocode"].ToString()));
            // The supplier's price_no is the customers column sale_price_no, aliased in
            // GetCustInfo.
            nPrice = FnPrice.GetCustPrice(GVar.Db, int.Parse(_nRow["pcode"].ToString()), int.Parse(_nRow_Cust["code"].ToString()), BizMode.BUY, int.Parse(_nRow_Cust["ocode"].ToString()), _destDate, (int)_nRow_Cust["price_no"], dPrices[0], dPrices[1], dPrices[2], false, false, false);

            nDC = 0;                                        //할인율
            // No discount is applied, so the total is qty × price. Example: 5 × 1200 = 6000.
            nTotPrice = nQty * nPrice - nDC;                //합계

            TaxType ttype = (TaxType)Convert.ToSByte(_nRow["tax_type"]);    //과세방식
            TaxCalculateType tctype = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);
            // Splits the total into supply amount and VAT according to the line's tax type and the
            // supplier's VAT mode.
            FnPrice.GetPriceAmtVatByTotal(nTotPrice, nQty, ttype, tctype, out nVAT, out nTaxPrice, out nAmount);

            _dtRowOrdDet["midx"] = _dtRowOrdMst["midx"];                    // 전표일련번호-position 0
            _dtRowOrdDet["pcode"] = _nRow["pcode"];                         // 상품코드
            _dtRowOrdDet["pname"] = _nRow["pname"];                         // 상품명
            _dtRowOrdDet["pnorm"] = _nRow["pnorm"];                         // 규격
            _dtRowOrdDet["qty"] = nQty;                                     // 수량
            _dtRowOrdDet["price"] = nPrice;                                 // 단가
            _dtRowOrdDet["sup_amt"] = nTaxPrice;                            // 공급가액
            _dtRowOrdDet["vat"] = nVAT;                                     // VAT
            _dtRowOrdDet["dc"] = nDC;                                       // 할인금
            _dtRowOrdDet["tot_amt"] = nTotPrice;                            // 합계
            _dtRowOrdDet["tax_type"] = _nRow["tax_type"];                   // 과세구분
            // The whole quantity is stored as pieces, with box and bowl counts at 0.
            _dtRowOrdDet["box_qty"] = 0;                                    // B단위수량
            _dtRowOrdDet["bowl_qty"] = 0;                                   // C단위수량
            _dtRowOrdDet["pce_qty"] = nQty;                                 // EA단위수량
            _dtRowOrdDet["remarks"] = "";                                   // 비고

            // Back-links to the sale line and its sale order number so the two documents can be
            // matched.
            _dtRowOrdDet["midx_cnt"] = _nRow["midx"];                       // 전표
            _dtRowOrdDet["seq_cnt"] = _nRow["seq"];                         // 순번
            _dtRowOrdDet["invoiceno_cnt"] = _nRow["invoiceno_moto"];        // 원주문번호

            _dtRowOrdDet["data_creator"] = GVar.LoginUser.UserCode;          // 자료입력ID
            _dtRowOrdDet["data_updater"] = GVar.LoginUser.UserCode;          // 자료수정ID

            // 유효성 점검
            if (!_dbOrdDet.IsValidInput(SaveMode.ADDNEW, _dtRowOrdDet))
            {
                if (_dbOrdDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "발주자동생성 유효성점검실패[" + _dbOrdDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow, "발주자동생성 유효성점검실패");
                }
                return false;
            }

            //자료삽입 실행
            if (!_dbOrdDet.InsertRow(_dtRowOrdDet, _dtRowOrdMst, true, false))
            {
                return false;
            }
            // seq is read after insertion, and the caller stores it in seq_cnt.
            _iSeq = (int)_dtRowOrdDet["seq"];
            return true;
        }

        // 매입처 정보 가져오기 - 네비단가, 네비KEY 넣기 로드
        private DataRow GetCustInfo(string _sCcode)
        {
            // Loads one customer with the pricing and VAT fields the export needs.
            string cmdText = string.Empty;
            DataTable nTableEach = null;
            DataRow nRowCust = null;

            // _sCcode is placed into the query unquoted, so it must be a numeric code. An empty
            // value produces invalid SQL.
            cmdText = "SELECT a.code, a.code1, a.ocode, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no as price_no, a.buy_dcrate, a.sale_dcrate FROM customers AS a";
            cmdText += " WHERE ";
            cmdText += " a.code = " + _sCcode;
            nTableEach = GVar.Db.GetDataTable(cmdText, true, true);

            if (nTableEach == null) return null;

            // Zero or several matches return null.
            if (nTableEach.Rows.Count == 1)
            {
                nRowCust = nTableEach.Rows[0];
            }

            return nRowCust;
        }

        // 자료처리 가능한지 여부 점검
        private Boolean InvnExportOrder()
        {
            // A missing or empty table stops the export with a message.
            if (m_dtTable == null)
            {
                System.Windows.MessageBox.Show("자료처리할 내역이 없습니다.", J3Main.Properties.Resources.Str01055);
                return false;
            }
            else
            {
                if (m_dtTable.Rows.Count == 0)
                {
                    System.Windows.MessageBox.Show("자료처리할 내역이 없습니다.", J3Main.Properties.Resources.Str01055);
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region 그리드 자료점검하는 곳
        //입력된 기발주처리번호의 유효성검사
        private void GridColumn_Invoiceno_sync_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Runs when a value is committed in the invoiceno_sync column. It opens a picker of
            // existing purchase lines and links the chosen one to this sale line.
            DataTable dtRest = null;
            var dataRowView = (System.Data.DataRowView)e.Row;

            bool IsPaid = false;
            double qty = Convert.ToDouble(dataRowView["qty"]);
            double cancel_qty = Convert.ToDouble(dataRowView["cancel_qty"]);
            double out_tot_qty = Convert.ToDouble(dataRowView["out_tot_qty"]);
            // The same fully-shipped test as in ShowingEditor.
            if ((qty == 0) || (Math.Abs(out_tot_qty) < Math.Abs(qty)))
            {
                IsPaid = false;
            }
            else
            {
                // 출고처리된 내역에서 완납일때 - 이것은 추일 수주내역에서는 가능하나 판매출고에서는 취소해야 하므로 빠져 나간다
                if (Math.Abs(cancel_qty) >= Math.Abs(qty))
                {
                    IsPaid = true;
                }
                else
                {
                    IsPaid = true;
                }
            }
            // Shipped or already ordered lines get a message and return before the picker, with
            // the validation result left unchanged.
            if (IsPaid)
            {
                FloatMsg.Show("완납건 처리불가!", false, 1000);
                return;
            }
            else
            {
                if (dataRowView["ord_change"].ToString() == "1")
                {
                    FloatMsg.Show("발주처리건 수정불가!", false, 1000);
                    return;
                }
            }

            // 기발주처리번호 찾기 팝업창 불러오기
            var ordfrm = new CallaVel.InvoicenoSyncFindWindow(dataRowView.Row, m_dtTable);
            // The picker receives this row and the whole table, so it can see the other lines.
            ordfrm.Owner = this.Owner;
            // On cancel the editor closes. With Enter, the focus stays on the current cell instead
            // of moving on.
            if (ordfrm.ShowDialog() != true)
            {
                this.tableView1.HideEditor();
                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }
                return;
            }
            // The returned table is copied, so the picker's own table is not held.
            dtRest = ordfrm.m_ReturnTable.Copy();
                if (dtRest != null)
                {
                    if (dtRest.Rows.Count == 1)
                    {
                        // Batches the row writes so the grid refreshes once.
                        dataGrid1.BeginDataUpdate();

                        // The split quantity is what remains after stock deduction and direct
                        // ordering. Example: qty 10, dis_qty 3, ord_qty 2 gives af_ord_qty 5.
                        dataRowView.Row["af_ord_qty"] = (double)dataRowView.Row["qty"] - (double)dataRowView.Row["dis_qty"] - (double)dataRowView.Row["ord_qty"];
                        dataRowView.Row["invoiceno_sync"] = dtRest.Rows[0]["invoiceno_moto"];
                        // The editor value is set too, so the editor shows the picked number.
                        this.tableView1.ActiveEditor.EditValue = dtRest.Rows[0]["invoiceno_moto"].ToString();
                        dataRowView.Row["cust_buy_name"] = dtRest.Rows[0]["comp_name"];
                        dataRowView.Row["cust_buy_code"] = dtRest.Rows[0]["ccode"];
                        dataRowView.Row["midx_cnt"] = dtRest.Rows[0]["midx"];
                        dataRowView.Row["seq_cnt"] = dtRest.Rows[0]["seq"];
                        // The link is accepted at once, so a later RejectChanges on a quantity
                        // edit does not undo it.
                        dataRowView.Row.AcceptChanges();

                        dataGrid1.EndDataUpdate();
                    }
                    else
                    {
                        // Any result other than exactly one row is treated like a cancel.
                        this.tableView1.HideEditor();
                        if (dataGrid1.IsEnterKeyPressed)
                        {
                            dataGrid1.StayCurrentCell(e);
                        }
                    }
                }
                else
                {
                    this.tableView1.HideEditor();
                    if (dataGrid1.IsEnterKeyPressed)
                    {
                        dataGrid1.StayCurrentCell(e);
                    }
                }
        }

        // 기발주처리번호 셀의 특수버튼 클릭 이벤트
        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // 버튼이 클릭했을때 호출된다 - 그리드의 특수버튼 처리
            this.Dispatcher.BeginInvoke((Action)(() => this.CellButtonClick()));
        }
        // 특수버튼 클릭때 한번만 발생하는 로직
        private void CellButtonClick()
        {
            // Undoes a purchase-number pick in the grid only, and refuses shipped or already
            // ordered lines. A negative handle means no data row is focused.
            if (this.dataGrid1.View.FocusedRowHandle < 0) return;
            DataRow nRow = ((System.Data.DataRowView)dataGrid1.GetRow(this.dataGrid1.View.FocusedRowHandle)).Row;

            bool IsPaid = false;
            double qty = Convert.ToDouble(nRow["qty"]);
            double cancel_qty = Convert.ToDouble(nRow["cancel_qty"]);
            double out_tot_qty = Convert.ToDouble(nRow["out_tot_qty"]);
            if ((qty == 0) || (Math.Abs(out_tot_qty) < Math.Abs(qty)))
            {
                IsPaid = false;
            }
            else
            {
                // 출고처리된 내역에서 완납일때 - 이것은 추일 수주내역에서는 가능하나 판매출고에서는 취소해야 하므로 빠져 나간다
                if (Math.Abs(cancel_qty) >= Math.Abs(qty))
                {
                    IsPaid = true;
                }
                else
                {
                    IsPaid = true;
                }
            }
            // Shipped or ordered lines keep their link and get a message box rather than a
            // floating message.
            if (IsPaid)
            {
                System.Windows.MessageBox.Show("완납건은 취소가 불가합니다.", "확인");
                return;
            }
            else
            {
                if (nRow["ord_change"].ToString() == "1")
                {
                    System.Windows.MessageBox.Show("발주처리건은 취소가 불가합니다.", "확인");
                    return;
                }
            }

            // The split quantity and link keys are reset to 0 and the number is cleared.
            nRow["af_ord_qty"] = 0;
            nRow["invoiceno_sync"] = "";
            // Restores the product's default supplier saved in the _back columns by GetSqlSelect.
            nRow["cust_buy_name"] = nRow["cust_buy_name_back"];
            nRow["cust_buy_code"] = nRow["cust_buy_code_back"];
            nRow["midx_cnt"] = 0;
            nRow["seq_cnt"] = 0;
            nRow.AcceptChanges();
            // Returns focus to the grid after the button click.
            this.tableView1.Focus();
        }

        // 그리드 컨트롤에 셀에 포커스가 생기면서 바로 편집모드로 진행하면서 내용전체 선택하도록 하는곳
        private void tableView1_ShownEditor(object sender, EditorEventArgs e)
        {
            // Deferred through the dispatcher so the text is selected after the editor has
            // finished showing.
            this.Dispatcher.BeginInvoke((Action)(() => e.Editor.SelectAll())); 
        }

        #endregion

        #region 개별 함수들
        // 원주문건을 현시점(발주자동생성) 기준으로 다시 가져오기 -> 발주처리디테일테이블 만들기
        string GetSqlAfOrd(DataRow _nRow)
        {
            // Loads one purchase line by the sale line's midx_cnt/seq_cnt, with its master and
            // product fields. SepOrdDis and CellValueChanged_QtyOrPrice need ccode, orddate and
            // the pack sizes from it.
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT");
            sb.Append(" a.*, ");

            sb.Append(" m.ccode, m.orddate, m.deliverydate,");
            sb.Append(" m.ordstate, m.ocode, m.invoiceno_moto, m.ocode,");

            sb.Append(" p.code1 AS pcode1, p.code2 AS pcode2, ");
            sb.Append(" p.pce_bcode1, p.box_bcode1, ");
            sb.Append(" p.packqty, p.bowlpackqty, p.unit, ");
            sb.Append(" p.remarks AS prod_remarks,");

            sb.Append(" p.goods_cbm, p.prod_wt");

            sb.Append(" FROM");
            sb.Append(" buy_ord_m AS m");
            sb.AppendFormat(" INNER JOIN  {0} as a ON m.midx = a.midx", "buy_ord_d");
            sb.Append(" INNER JOIN product_m as p on a.pcode = p.code");

            // Keys are taken from the sale row's current midx_cnt/seq_cnt. Callers must make sure
            // these point to the intended purchase line.
            sb.AppendFormat(" WHERE m.midx={0} AND a.seq={1}", _nRow["midx_cnt"].ToString(), _nRow["seq_cnt"].ToString());

            return sb.ToString();
        }

        // 질의문 문자열값 처리
        private static string EscapeSqlText(string _sText)
        {
            // Doubles backslashes and single quotes for use inside quoted SQL text. Example: a'b
            // becomes a''b, and a\b becomes a\\b.
            return _sText.Replace("\\", "\\\\").Replace("'", "''");
        }

        // 에러 보여주기
        private void ShowErrDataTable(string _sMsg)
        {
            // Shows this run's collected errors in a modal dialog with the given summary message.
            SLinkerErrDialog SlinkErrForm = new SLinkerErrDialog(4);
            SlinkErrForm.Owner = this.Owner;
            // The dialog gets the error table itself, not a copy.
            SlinkErrForm.m_dtTable = m_dtTable_Err;
            SlinkErrForm.m_TotalMsg = _sMsg;
            SlinkErrForm.ShowDialog();
        }

        // 에러시값넣기
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            // The error key is the product code1 in brackets followed by the product name. Both
            // the sale grid rows and GetSqlAfOrd rows carry pcode1 and pname.
            string sPro_UniKey = string.Empty;
            sPro_UniKey = "[" + _nRow["pcode1"].ToString() + "] " + _nRow["pname"].ToString();

            DataRow nNewRow = m_dtTable_Err.NewRow();
            // The product key text goes into the schema's midx column.
            nNewRow["midx"] = sPro_UniKey;
            nNewRow["msg"] = _sMsg;

            m_dtTable_Err.Rows.Add(nNewRow);
        }
        #endregion

        #region 주문에 대한 강제처리관련(취소)
        //주문취소
        private void ButtonEditSettings_ChangeButtonClick(object sender, RoutedEventArgs e)
        {
            // 발주취소 버튼
            this.Dispatcher.BeginInvoke((Action)(() => this.ChangeCellButtonClick()));
        }

        // 주문취소 - 자료삭제 추가
        void ChangeCellButtonClick()
        {
            // Cancels the purchase link of the focused line. Unprocessed lines are reset in the
            // grid only; processed ones also delete the purchase line in the database.
            if (this.dataGrid1.View.FocusedRowHandle < 0) return;
            DataRow nRow = ((System.Data.DataRowView)dataGrid1.GetRow(this.dataGrid1.View.FocusedRowHandle)).Row;
            // The focused handle is kept to restore focus after the row is reset.
            int DtRow = this.dataGrid1.View.FocusedRowHandle;     //라인번호 기억하기

            // A line with no purchase link gets a message and nothing changes.
            if ((int)nRow["midx_cnt"] != 0)
            {
                // '미처리' is the label GetSqlSelect gives ord_change 0. Such a link came only from a
                // pick or an edit in this window, so clearing the grid fields is enough.
                if (nRow["ord_change_nm"].ToString() == "미처리")
                {
                    nRow["ord_change_nm"] = "미처리";       //출고처리 내용 초기화
                    nRow["ord_qty"] = 0;                    //발주수량 초기화
                    nRow["af_ord_qty"] = 0;                 //발주수량 초기화
                    nRow["ord_change"] = 0;                 //출고처리 내용 초기화
                    nRow["midx_cnt"] = 0;
                    nRow["seq_cnt"] = 0;
                    nRow["midx_cnt_sync"] = 0;
                    nRow["seq_cnt_sync"] = 0;
                    nRow["invoiceno_sync"] = "";
                    nRow.AcceptChanges();

                    return;
                }
                else
                {
                    // Choosing No returns before any change.
                    if (MessageBox.Show("정말 발주취소를 진행하시겠습니까?", "발주취소", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) return;

                    int midx = (int)nRow["midx_cnt"];
                    int seq = (int)nRow["seq_cnt"];
                    int midx_sync = (int)nRow["midx_cnt_sync"];
                    int seq_sync = (int)nRow["seq_cnt_sync"];
                    double af_ord_qty = (double)nRow["af_ord_qty"];

                    SaleOrderDetTable nSaleOrderDetDbObj = new SaleOrderDetTable(GVar.Db, BizMode.BUY, BelnenorMakeType.BASIC);

                    // Asks the purchase detail table whether the line may be deleted, and shows
                    // its message when refused.
                    if (!nSaleOrderDetDbObj.IsValidDelete(midx.ToString(), seq.ToString()))
                    {
                        if (nSaleOrderDetDbObj.LastInvalidErrMessage != string.Empty)
                        {
                            MessageBox.Show(nSaleOrderDetDbObj.LastInvalidErrMessage);
                        }
                        else
                        {
                            MessageBox.Show(J3Main.Properties.Resources.Str03985);
                        }
                        return;
                    }

                    // Deletes the purchase line created for this sale line.
                    if (!nSaleOrderDetDbObj.DeleteRow(midx.ToString(), seq.ToString(), true))
                    {
                        MessageBox.Show("취소작업이 실패하였습니다.", "확인");
                        return;
                    }

                    // For a split line, midx_cnt/seq_cnt are pointed back at the picked line, so
                    // GetSqlAfOrd loads it and SepOrdDis adds the quantity back. Example:
                    // af_ord_qty 10 turns a picked line of 20 back into 30.
                    if (midx_sync != 0 && af_ord_qty != 0)
                    {
                        nRow["midx_cnt"] = midx_sync;
                        nRow["seq_cnt"] = seq_sync;
                        DataTable nSyncTable = GVar.Db.GetDataTable(GetSqlAfOrd(nRow));
                        // The restore runs only when exactly one picked line is found; otherwise
                        // its quantity is left as is.
                        if ((nSyncTable != null) && (nSyncTable.Rows.Count == 1)) SepOrdDis(nSyncTable.Rows[0], -af_ord_qty);
                    }

                    nRow["ord_change_nm"] = "미처리"; //출고처리 내용 초기화
                    nRow["ord_qty"] = 0;              //발주수량 초기화
                    nRow["af_ord_qty"] = 0;           //발주수량 초기화
                    nRow["ord_change"] = 0;           //출고처리 내용 초기화
                    nRow["midx_cnt"] = 0;
                    nRow["seq_cnt"] = 0;
                    nRow["midx_cnt_sync"] = 0;
                    nRow["seq_cnt_sync"] = 0;
                    nRow["invoiceno_sync"] = "";
                    // Accepts the reset so the grid shows the line as unprocessed with no pending
                    // edits.
                    nRow.AcceptChanges();

                    SaleOrderMstTable nSaleOrderMstDbObm = new SaleOrderMstTable(GVar.Db, BizMode.BUY);
                    // Removes the purchase master if this deletion left it without lines.
                    nSaleOrderMstDbObm.DeleteEmptyMaster(midx);

                    ViewOrderqty();
                    FloatMsg.Show("취소작업이 완료되었습니다.", false, 1000);
                    this.Focus();
                    // Restores focus to the row at the remembered position.
                    this.tableView1.FocusedRowHandle = this.dataGrid1.GetRowHandleByListIndex(DtRow);
                }
            }
            else
            {
                System.Windows.MessageBox.Show("발주처리된 내역이 아닙니다.", "확인");
            }
        }

        // 처리시 고유번호 부여
        private string GetInvoiceNo_Next(string _sNum)
        {
            // Derives a new purchase invoice number from a picked one by appending an underscore
            // and a count. An empty input or a failed query returns an empty string.
            string cmdText = string.Empty;
            DataTable nTableCnt = null;
            string sRet = string.Empty;

            //가져온 자료가 비어있지 않을때
            if (_sNum != string.Empty)
            {
                cmdText = "SELECT COUNT(*) as cnt FROM buy_ord_m AS a";
                cmdText += " WHERE";
                cmdText += " (a.invoiceno_moto = '" + EscapeSqlText(_sNum) + "'";
                // Counts masters whose number equals the base or starts with base plus underscore.
                // The escaped prefix length is base length + 1.
                cmdText += " OR SUBSTR(a.invoiceno_moto, 1, " + (_sNum.Length + 1).ToString() + ") = '" + EscapeSqlText(_sNum + "_") + "')";

                nTableCnt = GVar.Db.GetDataTable(cmdText);

                if (nTableCnt == null) return sRet;

                if (nTableCnt.Rows.Count > 0)
                {
                    // Example: base A100 with A100 and A100_1 present counts 2, so the result is
                    // A100_2.
                    sRet = _sNum + "_" + nTableCnt.Rows[0]["cnt"].ToString();
                }
            }
            return sRet;
        }

        //발주수량 총합계 구하여 주문리스트에 보여지는 발주수량 값 대입
        private void ViewOrderqty()
        {
            // Fills orderqty for each line with open purchase quantity for its product. It runs
            // one query per row.
            string cmdText = string.Empty;
            if (m_dtTable == null) return;
            if (m_dtTable.Rows.Count == 0) return;

            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow nRow = m_dtTable.Rows[i];
                cmdText = "SELECT IFNULL(SUM(b.qty),0) AS sumqty";
                cmdText += " FROM buy_ord_m AS a";
                cmdText += " INNER JOIN buy_ord_d AS b ON a.midx = b.midx";
                cmdText += " INNER JOIN customers AS c ON a.ccode = c.code";
                cmdText += " WHERE";
                cmdText += " b.pcode = " + nRow["pcode"].ToString();
                // A purchase line counts while qty is 0 or not fully received (abs(qty) >
                // abs(out_tot_qty)).
                cmdText += " AND(ABS(b.qty) > ABS(b.out_tot_qty) OR b.qty = 0)";
                // Only purchase lines not linked to a sale line and whose master has an invoice
                // number are summed.
                cmdText += " AND b.midx_cnt = 0 AND a.invoiceno_moto <> ''";

                // IFNULL makes an empty sum 0, so the parse receives a number.
                nRow["orderqty"] = double.Parse(GVar.Db.ExecuteScalar(cmdText));
            }
        }
        #endregion

        #region 엑셀처리
        // 엑셀 처리
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid as displayed.
            GMod.ExportToExcel(dataGrid1, false);
        }
        #endregion

        #region 재고차감 또는 발주수량 Check
        /// <summary>
        /// 재고차감 전체 checkbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkDisQty_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox fills or clears dis_qty on every line at once.
            CheckQty(0, chkDisQty.IsChecked.Value);
        }

        /// <summary>
        /// 발주수량 전체 checkbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkOrdQty_Click(object sender, RoutedEventArgs e)
        {
            CheckQty(1, chkOrdQty.IsChecked.Value);
        }


        /// <summary>
        /// CheckBox 여부에 따른 수량처리
        /// </summary>
        /// <param name="_iType">0:재고차감, 1:발주수량</param>
        /// <param name="_bIsCheck">CheckBox여부</param>
        private void CheckQty(int _iType, bool _bIsCheck)
        {
            // Fills one quantity column on every row with what remains after the other two, never
            // going below 0. Unchecking sets that column to 0. _iType 0 targets dis_qty and 1
            // targets ord_qty.
            double nQty = 0.0;
            double nDisQty = 0.0;
            double nAfOrdQty = 0.0;

            if (m_dtTable == null) return;
            if (m_dtTable.Rows.Count == 0) return;

            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow nRow = m_dtTable.Rows[i];               
                if (_iType == 0)        // 재고차감
                {
                    if (_bIsCheck)
                    {
                        nQty = (double)nRow["qty"];
                        nDisQty = (double)nRow["ord_qty"];
                        nAfOrdQty = (double)nRow["af_ord_qty"];
                        // Example: qty 10, ord_qty 3, af_ord_qty 2 gives dis_qty 5. If ord_qty +
                        // af_ord_qty exceeds qty, dis_qty becomes 0.
                        if (nQty < (nDisQty + nAfOrdQty))
                            nRow["dis_qty"] = 0;
                        else
                            nRow["dis_qty"] = nQty - (nDisQty + nAfOrdQty);
                    }
                    else
                    {
                        // Unchecking clears every row, including rows whose deduction was typed by
                        // hand.
                        nRow["dis_qty"] = 0;
                    }
                                        
                }
                else if (_iType == 1)       //발주수량
                {
                    if (_bIsCheck)
                    {
                        nQty = (double)nRow["qty"];
                        nDisQty = (double)nRow["dis_qty"];
                        nAfOrdQty = (double)nRow["af_ord_qty"];
                        // A line already split from an existing purchase line gets ord_qty 0.
                        // Otherwise the remainder applies, for example qty 10, dis_qty 4,
                        // af_ord_qty 0 gives 6.
                        if(nAfOrdQty > 0)
                            nRow["ord_qty"] = 0;
                        else if (nQty < (nDisQty + nAfOrdQty))
                            nRow["ord_qty"] = 0;
                        else
                            nRow["ord_qty"] = nQty - (nDisQty + nAfOrdQty);
                    }
                    else
                    {
                        nRow["ord_qty"] = 0;
                    }
                }
            }
        }
        #endregion
    }
}

/*
 * Lets a user review OCR-read documents stored in ocr_m (masters) and ocr_d (item lines), map them
 * to existing customers and products, and register them as buy or sale slips. A query fills the
 * master grid from m_dtTable. The focused master row drives RefreshSheet_D, which loads m_dtDetail
 * and binds its one view to both detail grids. Mapping actions write ccode or pcode straight into
 * the OCR tables, then re-query and reselect the row by midx or OCR sequence. Registration inserts
 * a slip master and detail rows between START TRANSACTION and COMMIT, links each OCR line back
 * through d_midx/d_seq, and stamps the master with slip_type 1 or 2. Most mapping and registration
 * paths refuse a master that already has a slip or whose slip_type is not 3.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using DevExpress.Xpf.Grid;

using J3Main.DbObject;

using MjLib;
using MjWpfControls;

namespace J3Main.ZALRORIA
{
    public partial class OCRReportUC : MdiChildCommon
    {
        #region Attributes & Properties
        /// <summary>
        /// Per-user form settings keyed by this class's type name. They hold the saved date-type
        /// combo index and the splitter ratio, and their ID keys m_cfgGrid.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings derived from the form config ID and passed to SetMjStyle for all
        /// three grids.
        /// </summary>
        private IConfigManager m_cfgGrid;
        #endregion

        /// <summary>
        /// Master query result from RefreshSheet_M, replaced on every query. SelectMasterRow scans
        /// its DefaultView by midx to restore the focus after a refresh.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Detail rows of the focused master. One DefaultView is bound to both dataGrid_d_read and
        /// dataGrid_d, so the is_select check column and the current rows are shared. Every
        /// RefreshSheet_D replaces the table, which drops any check marks.
        /// </summary>
        private DataTable m_dtDetail;

        /// <summary>
        /// Config key under which SaveSplitterRatio stores the master column's share of the total
        /// width, written as an invariant-culture double.
        /// </summary>
        private const string SPLITTER_RATIO_KEY = "OCRReportUC_MasterRatio";
        /// <summary>
        /// Lower clamp for the ratio, in both load and save. A stored 0.05 becomes 0.15, giving the
        /// master 0.15* and the detail 0.85*.
        /// </summary>
        private const double SPLITTER_MIN_RATIO = 0.15;
        /// <summary>
        /// Upper clamp. A measured 0.95 is saved as 0.85, so the detail area keeps at least 15% of
        /// the width.
        /// </summary>
        private const double SPLITTER_MAX_RATIO = 0.85;

        /// <summary>
        /// Snapshot of the focused master grid row. Blank or non-numeric cells become 0 through
        /// ToInt, so SlipMidx 0 means no slip yet and CustomerCode 0 means no customer mapped. The
        /// query returns m_d_midx as '' when d_midx is 0, which also yields 0 here.
        /// </summary>
        private class OcrMasterInfo
        {
            public int OcrMidx { get; set; }
            public int SlipMidx { get; set; }
            public int SlipType { get; set; }
            public string DealDateText { get; set; }
            public int CustomerCode { get; set; }
            public string CustomerName { get; set; }
        }

        #region 생성자/소멸자
        /// <summary>
        /// The config objects are created here, before the Loaded handler reads the saved combo
        /// index and InitSpread styles the grids with m_cfgGrid.
        /// </summary>
        public OCRReportUC()
        {
            InitializeComponent();

            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
        }
        #endregion

        #region IE 표 Setting
        /// <summary>
        /// Styles all three grids as view grids and sets decimal places from the DB config.
        /// Amount-type columns use OptAmtDecNum and qty columns use OptQtyDecNum. The read grid
        /// uses the read_* aliases and the registered grid uses the plain names from the same
        /// query.
        /// </summary>
        private void InitSpread()
        {
            dataGrid_m.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid_d_read.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid_d.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

            dataGrid_d_read.SetColumnTypeNumber("read_price", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_d_read.SetColumnTypeNumber("read_amount", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_d_read.SetColumnTypeNumber("read_vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_d_read.SetColumnTypeNumber("read_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid_d_read.SetColumnTypeNumber("read_total", GVar.ConfigDB.OptAmtDecNum);

            dataGrid_d.SetColumnTypeNumber("price", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_d.SetColumnTypeNumber("amount", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_d.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_d.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid_d.SetColumnTypeNumber("total", GVar.ConfigDB.OptAmtDecNum);
            // The state column is forced visible now and again once the dispatcher reaches Loaded
            // priority, so it is visible and first even if something applied during loading
            // changed it.
            ForceRegisterStateColumnVisible();
            this.Dispatcher.BeginInvoke(new Action(ForceRegisterStateColumnVisible), System.Windows.Threading.DispatcherPriority.Loaded);
        }
        /// <summary>
        /// The null check lets the deferred call run safely if the named column is not there.
        /// </summary>
        private void ForceRegisterStateColumnVisible()
        {
            if (this.col_register_state == null)
                return;
            this.col_register_state.Visible = true;
            this.col_register_state.ShowInColumnChooser = true;
            this.col_register_state.VisibleIndex = 0;
        }
        #endregion

        #region 버튼 이벤트
        /// <summary>
        /// A query reloads the masters, clears both detail grids, and focuses the first master row.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet_M();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// The splitter ratio is applied at Loaded priority, after the window has laid out its
        /// columns. int.Parse throws if the stored combo index is not numeric. Setting
        /// SelectedIndex raises cmbDateType_SelectionChanged, which writes the same value back.
        /// </summary>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(LoadSplitterRatio), System.Windows.Threading.DispatcherPriority.Loaded);
            this.cmbDateType.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("OCR_cmbDateType", "0"));
            InitSpread();
        }

        /// <summary>
        /// Saves the splitter ratio before ClosingCommon, while the columns still report their
        /// actual widths.
        /// </summary>
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            SaveSplitterRatio();
            ClosingCommon(this.m_cfgForm);
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The existing comment covers the intent. Only Enter/Return is considered, and the key is
        /// consumed only when a search dialog actually applied a mapping.
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // 거래처/상품 셀 안에서 편집값이 없으면 화면 전역 Enter 처리보다 먼저 검색창을 띄운다.
            if (e.Key != Key.Enter && e.Key != Key.Return)
                return;

            // Marking the event handled keeps the grid's own Enter handling from running after a
            // mapping refresh has been queued.
            if (TryOpenDirectSearchOnEmptyCell())
                e.Handled = true;
        }

        /// <summary>
        /// Reacts only on the master's customer column and the read grid's mapped product-name
        /// column. A non-empty cell returns false so the normal edit and validation path
        /// (GridColumn_*_Validate) handles the typed text. An empty cell opens the search dialog
        /// with no seed text.
        /// </summary>
        private bool TryOpenDirectSearchOnEmptyCell()
        {
            if (IsCurrentGridColumn(this.dataGrid_m, "comp_alias"))
            {
                if (!string.IsNullOrWhiteSpace(GetGridCurrentEditOrCellText(this.dataGrid_m, "comp_alias")))
                    return false;

                return OpenCustomerSearchForCurrentMasterRow(string.Empty);
            }

            if (IsCurrentGridColumn(this.dataGrid_d_read, "read_map_pname"))
            {
                if (!string.IsNullOrWhiteSpace(GetGridCurrentEditOrCellText(this.dataGrid_d_read, "read_map_pname")))
                    return false;

                return OpenProductSearchForCurrentOcrReadRow(string.Empty);
            }

            return false;
        }

        /// <summary>
        /// Field names are compared case-insensitively, so a layout that spells the field in
        /// another case still matches.
        /// </summary>
        private bool IsCurrentGridColumn(GridControl grid, string fieldName)
        {
            if (grid == null || grid.CurrentColumn == null)
                return false;

            return string.Equals(grid.CurrentColumn.FieldName, fieldName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Prefers the active editor's value, which may not be posted to the row yet, over the
        /// stored cell. Errors from the editor are swallowed and the cell value is used. A missing
        /// column or a missing current row yields an empty string.
        /// </summary>
        private string GetGridCurrentEditOrCellText(GridControl grid, string fieldName)
        {
            if (grid == null)
                return string.Empty;

            try
            {
                if (grid.View != null && grid.View.ActiveEditor != null)
                    return Convert.ToString(grid.View.ActiveEditor.EditValue);
            }
            catch { }

            DataRowView drv = grid.CurrentItem as DataRowView;
            if (drv == null || drv.Row == null || !drv.Row.Table.Columns.Contains(fieldName))
                return string.Empty;

            return Convert.ToString(drv[fieldName]);
        }

        /// <summary>
        /// Builds the same snapshot that GetSelectedOcrMasterInfo builds, then applies the same
        /// guards: a valid midx, no slip yet, and slip_type 3. It returns true only after a
        /// customer was chosen and written to ocr_m.
        /// </summary>
        private bool OpenCustomerSearchForCurrentMasterRow(string searchText)
        {
            DataRowView drvM = this.dataGrid_m.CurrentItem as DataRowView;
            if (drvM == null)
            {
                MsgBox.ShowInformation("선택된 OCR 마스터 자료가 없습니다.");
                return false;
            }

            OcrMasterInfo ocrInfo = new OcrMasterInfo();
            ocrInfo.OcrMidx = ToInt(GetString(drvM, "midx"));
            ocrInfo.SlipMidx = ToInt(GetString(drvM, "m_d_midx"));
            ocrInfo.SlipType = ToInt(GetString(drvM, "m_slipType"));
            ocrInfo.DealDateText = GetString(drvM, "dealdate");
            ocrInfo.CustomerCode = ToInt(GetString(drvM, "m_ccode"));
            ocrInfo.CustomerName = GetString(drvM, "comp_alias");

            if (ocrInfo.OcrMidx <= 0)
            {
                MsgBox.ShowInformation("OCR 마스터번호를 확인할 수 없습니다.");
                return false;
            }

            if (ocrInfo.SlipMidx > 0)
            {
                MsgBox.ShowInformation("이미 전표등록된 OCR 자료는 여기서 거래처 매핑을 변경할 수 없습니다.\n등록된 매입/매출 전표 화면에서 수정해 주세요.");
                return false;
            }

            if (ocrInfo.SlipType != 3)
            {
                MsgBox.ShowInformation("OCR리딩 상태의 자료만 거래처 매핑을 변경할 수 있습니다.");
                return false;
            }

            // Closes the open cell editor before the modal dialog takes focus.
            try
            {
                if (this.dataGrid_m.View != null && this.dataGrid_m.View.ActiveEditor != null)
                    this.dataGrid_m.View.HideEditor();
            }
            catch { }

            BizMode ocrBizMode = GetSelectedOcrBizMode();
            DataRow customerRow = ShowExistingCustomerFindWindow(searchText ?? string.Empty, ocrBizMode);
            if (customerRow == null)
                return false;

            // A chosen row without a positive code is rejected before anything is written.
            int selectedCcode = GetRowInt(customerRow, "code");
            string selectedCname = GetFirstRowString(customerRow, new string[] { "comp_alias", "comp_name", "name" });
            if (selectedCcode <= 0)
            {
                MsgBox.ShowInformation("선택한 거래처 코드를 확인할 수 없습니다.");
                return false;
            }

            ApplyOcrCustomerMapping(ocrInfo.OcrMidx, selectedCcode);

            // The refresh runs at Background priority, after the current key event has finished.
            // RefreshSheet_M rebinds every grid, and SelectMasterRow then restores the focus to
            // the same OCR master.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                RefreshSheet_M();
                SelectMasterRow(ocrInfo.OcrMidx);
                RefreshSheet_D();
            }), System.Windows.Threading.DispatcherPriority.Background);

            return true;
        }

        /// <summary>
        /// Product counterpart of the customer search. It needs both a master and a read row. It
        /// refuses masters that have a slip or are not in state 3, and lines already linked to a
        /// slip detail (d_midx &gt; 0). Only the first row of the find window's result is used.
        /// </summary>
        private bool OpenProductSearchForCurrentOcrReadRow(string searchText)
        {
            OcrMasterInfo ocrInfo = GetSelectedOcrMasterInfo();
            if (ocrInfo == null)
                return false;

            DataRowView drvD = GetSelectedOcrReadRowView();
            if (drvD == null)
                return false;

            if (ocrInfo.SlipMidx > 0)
            {
                MsgBox.ShowInformation("이미 전표등록된 OCR 자료는 여기서 상품 매핑을 변경할 수 없습니다.\n등록된 매입/매출 전표 화면에서 수정해 주세요.");
                return false;
            }

            if (ocrInfo.SlipType != 3)
            {
                MsgBox.ShowInformation("OCR리딩 상태의 자료만 상품 매핑을 변경할 수 있습니다.");
                return false;
            }

            // read_d_seq is ocr_seq when it is set and d_seq otherwise, matching the key that
            // BuildOcrSeqWhereSql uses when updating. d_midx comes back NULL for unregistered
            // lines, so ToInt gives 0.
            int ocrSeq = ToInt(GetString(drvD, "read_d_seq"));
            int slipDetailMidx = ToInt(GetString(drvD, "d_midx"));

            if (ocrSeq <= 0)
            {
                MsgBox.ShowInformation("선택된 OCR 품목 순번을 확인할 수 없습니다.");
                return false;
            }

            if (slipDetailMidx > 0)
            {
                MsgBox.ShowInformation("이미 실제 전표에 등록된 OCR 품목은 여기서 상품을 변경할 수 없습니다.\n등록된 매입/매출 전표 화면에서 수정해 주세요.");
                return false;
            }

            try
            {
                if (this.dataGrid_d_read.View != null && this.dataGrid_d_read.View.ActiveEditor != null)
                    this.dataGrid_d_read.View.HideEditor();
            }
            catch { }

            BizMode ocrBizMode = GetSelectedOcrBizMode();
            int ccode = ocrInfo.CustomerCode;

            DataTable selectedProductTable = ShowExistingProductFindWindow(searchText ?? string.Empty, ocrBizMode, ccode);
            if (selectedProductTable == null || selectedProductTable.Rows.Count == 0)
                return false;

            // Normalizing maps alias columns such as pcode or pname onto code and name, so find
            // windows with different column names still produce a usable code.
            DataRow productRow = NormalizeSelectedProductRow(selectedProductTable.Rows[0]);
            if (productRow == null || GetRowInt(productRow, "code") <= 0)
            {
                MsgBox.ShowInformation("선택한 상품 코드를 확인할 수 없습니다.");
                return false;
            }

            UpdateOcrProductMapping(ocrInfo.OcrMidx, ocrSeq, productRow);

            // Only the detail grids are reloaded, because a product mapping does not change the
            // master row. The same OCR line is then refocused.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                RefreshSheet_D();
                SelectOcrReadRow(ocrSeq);
            }), System.Windows.Threading.DispatcherPriority.Background);

            return true;
        }
        #endregion

        #region 마스터/상세 조회
        /// <summary>
        /// The grids are cleared first, and a new source is bound only when rows come back, so an
        /// empty result leaves all three grids empty.
        /// </summary>
        private void RefreshSheet_M()
        {
            this.dataGrid_m.ItemsSource = null;
            this.dataGrid_d_read.ItemsSource = null;
            this.dataGrid_d.ItemsSource = null;

            string sql = "";
            sql = "SELECT s.midx";
            // register_state is computed from d_midx. Any positive slip link shows the registered
            // label, and NULL or 0 shows the unregistered one.
            sql += " , CASE WHEN IFNULL(s.d_midx, 0) > 0 THEN '등록완료' ELSE '미등록' END AS register_state";
            sql += " , IFNULL(c.comp_alias, '') AS comp_alias";
            // Returns '' rather than 0 when there is no slip, so the master grid shows a blank
            // slip number.
            sql += " , IF(s.d_midx <> 0, s.d_midx, '') AS m_d_midx";
            sql += " , s.dealdate";
            sql += " , IFNULL(s.ccode, '') AS m_ccode";
            // Decodes slip_type. The registration code sets 1 for buy slips and 2 for sale slips,
            // and 3 is the OCR-reading state that the edit guards require.
            sql += " , CASE WHEN s.slip_type = 1 THEN '매입등록'";
            sql += "        WHEN s.slip_type = 2 THEN '매출등록'";
            sql += "        WHEN s.slip_type = 3 THEN 'OCR리딩'";
            sql += "   END AS slip_type";
            sql += ", s.slip_type AS m_slipType, s.data_created";
            sql += " FROM ocr_m AS s";
            sql += " LEFT JOIN customers AS c ON s.ccode = c.code";
            sql += " WHERE";

            // Index 0 filters on dealdate by date only. Any other index filters on data_created,
            // with times padded to 00:00:00 and 23:59:59 so the last day is fully covered. For
            // example, the 1st to the 3rd includes rows created at 18:00 on the 3rd. Dates use the
            // current culture's short date format.
            if (this.cmbDateType.SelectedIndex == 0)
            {
                sql += string.Format(" s.dealdate BETWEEN '{0}' AND '{1}'", this.dtpDate.SelectedDate1.ToShortDateString(), this.dtpDate.SelectedDate2.ToShortDateString());
            }
            else
            {
                sql += string.Format(" s.data_created BETWEEN '{0}' AND '{1}'", this.dtpDate.SelectedDate1.ToShortDateString() + " 00:00:00", this.dtpDate.SelectedDate2.ToShortDateString() + " 23:59:59");
            }

            // The multi-code result is appended directly after "s.ccode", so it carries its own
            // operator. A single code is used only when no multi-code result is present.
            if (this.fbCustomers.ResultMutiCode == "" || this.fbCustomers.ResultMutiCode == null)
            {
                if (!this.fbCustomers.Code.Equals(string.Empty) && this.fbCustomers.Code != null)
                    sql += string.Format(" AND s.ccode = {0}", this.fbCustomers.Code);
            }
            else
            {
                sql += string.Format(" AND s.ccode {0}", this.fbCustomers.ResultMutiCode);
            }

            sql += " ORDER BY s.midx";

            // The second argument to GetDataTable is passed as true in every query in this class.
            m_dtTable = GVar.Db.GetDataTable(sql, true);

            if (m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                this.dataGrid_m.ItemsSource = m_dtTable.DefaultView;
                // The first row is made current and the detail is loaded explicitly, so the detail
                // grids are filled right after the query.
                this.dataGrid_m.CurrentItem = m_dtTable.DefaultView[0];
                RefreshSheet_D();
            }
        }

        /// <summary>
        /// Loads every ocr_d line of the focused master, with OCR-side columns (read_*) for the
        /// read grid and slip-side columns for the registered grid. It returns with the grids
        /// cleared when there is no focused row or its midx is not a positive integer.
        /// </summary>
        private void RefreshSheet_D()
        {
            this.dataGrid_d_read.ItemsSource = null;
            this.dataGrid_d.ItemsSource = null;

            DataRowView drv = this.dataGrid_m.CurrentItem as DataRowView;
            if (drv == null)
                return;

            int midx;
            if (!TryGetInt(drv, "midx", out midx) || midx <= 0)
                return;

            string sql = "";

            // OCR 상세 화면은 2개 표로 나누어 보여준다.
            // 1행: OCR 리딩자료는 원래 OCR 읽힌 순서(read_d_seq)로 보여준다.
            // 2행: 매입/매출 전표등록으로 생성된 자료는 상세 표 형태로 보여준다.
            sql = "SELECT";
            sql += " d.midx AS read_d_midx";
            // The display key of the line. For example, ocr_seq 4 shows 4, and ocr_seq 0 with
            // d_seq 7 shows 7.
            sql += " , CASE WHEN IFNULL(d.ocr_seq, 0) > 0 THEN d.ocr_seq ELSE d.d_seq END AS read_d_seq";
            sql += " , IFNULL(d.ocr_pname, '') AS read_pname";
            sql += " , IFNULL(d.ocr_pnorm, '') AS read_pnorm";
            sql += " , IFNULL(d.pcode, '') AS read_pcode";
            sql += " , CASE WHEN IFNULL(d.pcode, 0) = 0 OR p.code IS NULL THEN '' ELSE IFNULL(p.code1, '') END AS read_pcode1";
            // The CASE order sets priority. A slip link wins over anything else. Then pcode 0
            // counts as unmapped, then a pcode with no product_m row counts as a missing product,
            // and otherwise the line is mapped. The raw form has no symbol prefix and the display
            // form adds one.
            sql += " , CASE WHEN IFNULL(d.d_midx, 0) > 0 THEN '전표등록됨' WHEN IFNULL(d.pcode, 0) = 0 THEN '미매핑' WHEN p.code IS NULL THEN '상품없음' ELSE '매핑완료' END AS read_map_state_raw";
            sql += " , CASE WHEN IFNULL(d.d_midx, 0) > 0 THEN '■ 전표등록됨' WHEN IFNULL(d.pcode, 0) = 0 THEN '✖ 미매핑' WHEN p.code IS NULL THEN '▲ 상품없음' ELSE '● 매핑완료' END AS read_map_state";
            // The arrow is shown only for lines that are not yet registered, so it marks the rows
            // that can still be mapped.
            sql += " , CASE WHEN IFNULL(d.d_midx, 0) > 0 THEN '' ELSE '→' END AS read_map_arrow";
            // For the special placeholder product name, the OCR name is shown instead of the
            // catalog name (or the stored pname if the OCR name is empty). Unmapped or missing
            // products show ''.
            sql += " , CASE WHEN IFNULL(d.pcode, 0) = 0 OR p.code IS NULL THEN '' WHEN IFNULL(p.name, '') = '임의상품' THEN IFNULL(NULLIF(d.ocr_pname, ''), IFNULL(d.pname, '')) ELSE IFNULL(p.name, '') END AS read_map_pname";
            sql += " , CASE WHEN IFNULL(d.pcode, 0) = 0 OR p.code IS NULL THEN '' WHEN IFNULL(p.name, '') = '임의상품' THEN IFNULL(NULLIF(d.ocr_pnorm, ''), IFNULL(d.pnorm, '')) ELSE IFNULL(p.norm, '') END AS read_map_pnorm";
            sql += " , IFNULL(d.price, 0) AS read_price";
            sql += " , IFNULL(d.amount, 0) AS read_amount";
            sql += " , IFNULL(d.vat, 0) AS read_vat";
            sql += " , IFNULL(d.qty, 0) AS read_qty";
            sql += " , IFNULL(d.total, 0) AS read_total";
            // Every slip-side column is NULL or '' when d_midx is 0, so unregistered lines show
            // blanks in the registered grid.
            sql += " , CASE WHEN IFNULL(d.d_midx, 0) = 0 THEN NULL ELSE d.d_midx END AS d_midx";
            sql += " , CASE WHEN IFNULL(d.d_midx, 0) = 0 THEN NULL ELSE IFNULL(bd.seq, sd.seq) END AS d_seq";
            sql += " , CASE WHEN IFNULL(d.d_midx, 0) = 0 THEN '' ELSE IFNULL(sc.comp_alias, '') END AS d_custName";
            sql += " , CASE WHEN IFNULL(d.d_midx, 0) = 0 THEN NULL ELSE IFNULL(bm.dealdate, sm.dealdate) END AS d_dealdate";
            sql += " , CASE WHEN IFNULL(d.d_midx, 0) = 0 THEN '' ELSE IFNULL(p.code1, '') END AS pcode";
            sql += " , CASE WHEN IFNULL(d.d_midx, 0) = 0 THEN '' ELSE IFNULL(IFNULL(bd.pname, sd.pname), '') END AS pname";
            sql += " , CASE WHEN IFNULL(d.d_midx, 0) = 0 THEN '' ELSE IFNULL(IFNULL(bd.pnorm, sd.pnorm), '') END AS pnorm";
            sql += " , CASE WHEN IFNULL(d.d_midx, 0) = 0 THEN NULL ELSE IFNULL(IFNULL(bd.price, sd.price), 0) END AS price";
            sql += " , CASE WHEN IFNULL(d.d_midx, 0) = 0 THEN NULL ELSE IFNULL(IFNULL(bd.sup_amt, sd.sup_amt), 0) END AS amount";
            sql += " , CASE WHEN IFNULL(d.d_midx, 0) = 0 THEN NULL ELSE IFNULL(IFNULL(bd.vat, sd.vat), 0) END AS vat";
            sql += " , CASE WHEN IFNULL(d.d_midx, 0) = 0 THEN NULL ELSE IFNULL(IFNULL(bd.qty, sd.qty), 0) END AS qty";
            sql += " , CASE WHEN IFNULL(d.d_midx, 0) = 0 THEN NULL ELSE IFNULL(IFNULL(bd.tot_amt, sd.tot_amt), 0) END AS total";
            sql += " FROM ocr_d AS d";
            sql += " INNER JOIN ocr_m AS m ON m.midx = d.midx";
            // The buy and sale joins are conditioned on the master's slip_type, so at most one of
            // each pair matches. IFNULL(bd.x, sd.x) then picks whichever slip table applied.
            sql += " LEFT JOIN buy_m AS bm ON m.slip_type = 1 AND bm.midx = d.d_midx";
            sql += " LEFT JOIN buy_d AS bd ON m.slip_type = 1 AND bd.midx = d.d_midx AND bd.seq = d.d_seq";
            sql += " LEFT JOIN sale_m AS sm ON m.slip_type = 2 AND sm.midx = d.d_midx";
            sql += " LEFT JOIN sale_d AS sd ON m.slip_type = 2 AND sd.midx = d.d_midx AND sd.seq = d.d_seq";
            // The customer name comes from the slip master that matched, buy or sale.
            sql += " LEFT JOIN customers AS sc ON sc.code = IFNULL(bm.ccode, sm.ccode)";
            sql += " LEFT JOIN product_m AS p ON d.pcode = p.code";
            sql += string.Format(" WHERE d.midx = {0}", midx);

            // 최종 신규 OCR 읽은 순서를 표시할 때는 ocr_seq가 설정되어 있으면 그 값을 우선 사용합니다.
            // 시스템 등록 자료만 있는 경우에는 기존 d_seq 기준으로 표시합니다.
            sql += " ORDER BY CASE WHEN IFNULL(d.ocr_seq, 0) > 0 THEN d.ocr_seq ELSE d.d_seq END";

            // The result replaces m_dtDetail, which discards any earlier check marks in is_select.
            m_dtDetail = GVar.Db.GetDataTable(sql, true);

            // The check column must exist before binding, or the read grid's checkbox column would
            // have nothing to bind to.
            EnsureOcrSelectionColumn(m_dtDetail);

            if (m_dtDetail != null && m_dtDetail.Rows.Count > 0)
            {
                this.dataGrid_d_read.ItemsSource = m_dtDetail.DefaultView;
                this.dataGrid_d.ItemsSource = m_dtDetail.DefaultView;
            }
        }

        /// <summary>
        /// Every focus change on the master grid reloads the detail grids for the newly focused OCR
        /// master.
        /// </summary>
        private void dataview_m_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            RefreshSheet_D();
        }
        #endregion

        /// <summary>
        /// Succeeds only for a present, non-null cell whose text parses as an int. For example,
        /// "12" gives 12, while "" or DBNull gives false with value 0.
        /// </summary>
        private bool TryGetInt(DataRowView rowView, string columnName, out int value)
        {
            value = 0;

            if (rowView == null || rowView.Row == null || !rowView.Row.Table.Columns.Contains(columnName))
                return false;

            object cellValue = rowView[columnName];
            if (cellValue == null || cellValue == DBNull.Value)
                return false;

            return int.TryParse(Convert.ToString(cellValue), out value);
        }

        #region 사용자 splitter 비율 저장/복원
        /// <summary>
        /// Reads the stored ratio and ignores it when it is missing, unparsable, or outside the
        /// open range (0, 1). It then clamps the ratio to 0.15–0.85 and splits the two star
        /// columns. For example, 0.3 gives the master 0.3* and the detail 0.7*.
        /// </summary>
        private void LoadSplitterRatio()
        {
            string ratioText = GetFormConfigValue(SPLITTER_RATIO_KEY);

            double ratio;
            if (!TryParseDouble(ratioText, out ratio))
                return;

            if (ratio <= 0 || ratio >= 1)
                return;

            ratio = Math.Max(SPLITTER_MIN_RATIO, Math.Min(SPLITTER_MAX_RATIO, ratio));

            this.colMasterArea.Width = new GridLength(ratio, GridUnitType.Star);
            this.colDetailArea.Width = new GridLength(1 - ratio, GridUnitType.Star);
        }

        /// <summary>
        /// Measures the master's share of the current width. For example, 300 and 700 pixels give
        /// 0.3. Zero total width, as before layout, and ratios at 0 or 1 are ignored, so a
        /// collapsed layout never overwrites a good value.
        /// </summary>
        private void SaveSplitterRatio()
        {
            if (this.colMasterArea == null || this.colDetailArea == null)
                return;

            double masterWidth = this.colMasterArea.ActualWidth;
            double detailWidth = this.colDetailArea.ActualWidth;
            double totalWidth = masterWidth + detailWidth;

            if (totalWidth <= 0)
                return;

            double ratio = masterWidth / totalWidth;
            if (ratio <= 0 || ratio >= 1)
                return;

            ratio = Math.Max(SPLITTER_MIN_RATIO, Math.Min(SPLITTER_MAX_RATIO, ratio));

            // Written in invariant culture so TryParseDouble's first parse reads it back the same
            // way in any locale.
            SetFormConfigValue(SPLITTER_RATIO_KEY, ratio.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Saving when the mouse is released on the splitter keeps the value current even if the
        /// window is not closed normally.
        /// </summary>
        private void splitter1_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SaveSplitterRatio();
        }

        /// <summary>
        /// Tries the invariant culture first and then the current culture. "0.3" parses in any
        /// locale, and "0,3" parses only where the comma is the decimal separator.
        /// </summary>
        private bool TryParseDouble(string text, out double value)
        {
            value = 0;

            if (string.IsNullOrWhiteSpace(text))
                return false;

            if (double.TryParse(text, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out value))
                return true;

            return double.TryParse(text, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out value);
        }

        /// <summary>
        /// Finds a getter by reflection. For each candidate name in order, it first looks for an
        /// overload taking one string and then for any two-parameter overload, called with an empty
        /// default. The first match returns its result as a string, with null as "". Exceptions
        /// thrown by Invoke are not caught here.
        /// </summary>
        private string GetFormConfigValue(string key)
        {
            if (m_cfgForm == null || string.IsNullOrEmpty(key))
                return string.Empty;

            Type type = m_cfgForm.GetType();

            // 기존 MjLib.IConfigManager 계열 프로젝트별 구현차 대응
            // 비율 저장은 보조 기능이므로, 저장 API가 맞지 않아도 컴파일/실행 오류가 나지 않도록 reflection 처리.
            string[] getterNames = new string[] { "GetValue", "GetString", "GetSetting", "GetConfig", "Get" };
            foreach (string getterName in getterNames)
            {
                // Only a non-void method counts as a getter.
                var method = type.GetMethod(getterName, new Type[] { typeof(string) });
                if (method != null && method.ReturnType != typeof(void))
                {
                    object result = method.Invoke(m_cfgForm, new object[] { key });
                    return result == null ? string.Empty : Convert.ToString(result);
                }

                method = FindMethod(type, getterName, 2);
                if (method != null && method.ReturnType != typeof(void))
                {
                    object[] args = BuildArguments(method, key, string.Empty);
                    object result = method.Invoke(m_cfgForm, args);
                    return result == null ? string.Empty : Convert.ToString(result);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Uses the first candidate name that has any two-parameter method. It invokes that method
        /// once with the key and value, then stops. If no candidate exists, nothing is saved and no
        /// error is raised.
        /// </summary>
        private void SetFormConfigValue(string key, string value)
        {
            if (m_cfgForm == null || string.IsNullOrEmpty(key))
                return;

            Type type = m_cfgForm.GetType();

            string[] setterNames = new string[] { "SetValue", "SetString", "SetSetting", "SetConfig", "Set", "Add" };
            foreach (string setterName in setterNames)
            {
                MethodInfo method = FindMethod(type, setterName, 2);
                if (method == null)
                    continue;

                object[] args = BuildArguments(method, key, value);
                method.Invoke(m_cfgForm, args);
                return;
            }
        }

        /// <summary>
        /// Returns the first public method with the given name and parameter count. Parameter types
        /// are not checked, and BuildArguments adapts the value to whatever the second parameter
        /// is.
        /// </summary>
        private MethodInfo FindMethod(Type type, string methodName, int parameterCount)
        {
            foreach (MethodInfo method in type.GetMethods())
            {
                if (!string.Equals(method.Name, methodName, StringComparison.Ordinal))
                    continue;

                ParameterInfo[] ps = method.GetParameters();
                if (ps.Length == parameterCount)
                    return method;
            }
            return null;
        }

        /// <summary>
        /// The key always goes into the first slot as a string. The second slot is converted to the
        /// parameter's type: strings and object receive the text, double is parsed (0 on failure),
        /// and other types go through Convert.ChangeType, which can throw.
        /// </summary>
        private object[] BuildArguments(MethodInfo method, string key, string value)
        {
            ParameterInfo[] ps = method.GetParameters();
            object[] args = new object[ps.Length];
            args[0] = key;

            if (ps.Length >= 2)
            {
                Type pt = ps[1].ParameterType;
                if (pt == typeof(string))
                    args[1] = value;
                else if (pt == typeof(object))
                    args[1] = value;
                else if (pt == typeof(double))
                {
                    double number;
                    args[1] = TryParseDouble(value, out number) ? number : 0D;
                }
                else
                    args[1] = Convert.ChangeType(value, pt, System.Globalization.CultureInfo.InvariantCulture);
            }
            return args;
        }
        #endregion

        private void fbCustomers_AfterFind(object sender, bool succ)
        {
        }

        #region 그리드 이벤트
        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
        }

        /// <summary>
        /// Saves the master grid layout whenever the mouse leaves it.
        /// </summary>
        private void dataGrid1_MouseLeave(object sender, MouseEventArgs e)
        {
            this.dataGrid_m.MjSaveLayout();
        }

        /// <summary>
        /// Opens the registered slip of the focused master. A master without a slip only gets a
        /// message pointing at the registration button.
        /// </summary>
        private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OcrMasterInfo ocrInfo = GetSelectedOcrMasterInfo();
            if (ocrInfo == null)
                return;

            if (ocrInfo.SlipMidx <= 0)
            {
                MsgBox.ShowInformation("아직 전표등록되지 않은 OCR 리딩자료입니다.\n상단의 [OCR 전표등록] 버튼으로 등록해 주세요.");
                return;
            }

            OpenRegisteredSlip(ocrInfo.SlipMidx.ToString(), ocrInfo.SlipType.ToString(), ocrInfo.DealDateText, ocrInfo.CustomerCode.ToString(), ocrInfo.CustomerName);
        }

        /// <summary>
        /// Maps without registering. The customer is resolved first, then products are auto-matched
        /// and applied with no review window. Lines left unresolved are only listed in a message.
        /// The grids are then reloaded and the same master is refocused.
        /// </summary>
        private void btnOcrMapping_Click(object sender, RoutedEventArgs e)
        {
            OcrMasterInfo ocrInfo = GetSelectedOcrMasterInfo();
            if (ocrInfo == null)
                return;

            if (ocrInfo.SlipMidx > 0)
            {
                MsgBox.ShowInformation("이미 전표등록된 OCR 자료입니다.");
                return;
            }

            if (ocrInfo.SlipType != 3)
            {
                MsgBox.ShowInformation("OCR리딩 상태의 자료만 매핑할 수 있습니다.");
                return;
            }

            BizMode ocrBizMode = GetSelectedOcrBizMode();
            int ccode = ocrInfo.CustomerCode;
            string compName = ocrInfo.CustomerName;

            if (!EnsureOcrCustomerMapped(ocrInfo.OcrMidx, ocrBizMode, ref ccode, ref compName))
                return;

            if (!ApplyOcrProductsMappingWithoutReview(ocrInfo.OcrMidx, ocrBizMode, ccode))
                return;

            RefreshSheet_M();
            SelectMasterRow(ocrInfo.OcrMidx);
            RefreshSheet_D();
        }

        /// <summary>
        /// Registers the whole focused OCR document as one slip. An already registered master
        /// offers to open its slip instead. Otherwise it checks state 3, asks for confirmation,
        /// ensures the customer and then every unregistered line's product is mapped, inserts the
        /// slip, refreshes, and opens the new slip.
        /// </summary>
        private void btnOcrRegister_Click(object sender, RoutedEventArgs e)
        {
            OcrMasterInfo ocrInfo = GetSelectedOcrMasterInfo();
            if (ocrInfo == null)
                return;

            if (ocrInfo.SlipMidx > 0)
            {
                if (MessageBox.Show("이미 전표등록된 OCR 자료입니다.\n등록된 전표를 열까요?",
                    "OCR 전표등록", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    OpenRegisteredSlip(ocrInfo.SlipMidx.ToString(), ocrInfo.SlipType.ToString(), ocrInfo.DealDateText, ocrInfo.CustomerCode.ToString(), ocrInfo.CustomerName);
                }
                return;
            }

            if (ocrInfo.SlipType != 3)
            {
                MsgBox.ShowInformation("OCR리딩 상태의 자료만 전표등록할 수 있습니다.");
                return;
            }

            BizMode ocrBizMode = GetSelectedOcrBizMode();
            // Buy versus sale follows the radio buttons, not the master row. BizMode value 0 (BUY)
            // is treated as purchase throughout this class.
            string slipText = (int)ocrBizMode == 0 ? "매입" : "매출";

            if (MessageBox.Show(string.Format("선택한 OCR 자료를 {0} 전표로 등록할까요?", slipText),
                "OCR 전표등록", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;

            int ccode = ocrInfo.CustomerCode;
            string compName = ocrInfo.CustomerName;

            // The customer is resolved before products because the product search and find windows
            // receive ccode, and the slip master needs it.
            if (!EnsureOcrCustomerMapped(ocrInfo.OcrMidx, ocrBizMode, ref ccode, ref compName))
                return;

            if (!EnsureOcrProductsMapped(ocrInfo.OcrMidx, ocrBizMode, ccode))
                return;

            int resultMidx = RegisterOcrReadingToSlip(ocrInfo.OcrMidx, ocrBizMode, ccode, compName, ocrInfo.DealDateText);
            if (resultMidx <= 0)
                return;

            RefreshSheet_M();
            SelectMasterRow(ocrInfo.OcrMidx);
            RefreshSheet_D();

            // "1" or "2" mirrors the ocr slip_type written by UpdateOcrMasterRegisterLink, so
            // GetBizModeBySlipType opens the matching buy or sale screen.
            OpenRegisteredSlip(resultMidx.ToString(), (int)ocrBizMode == 0 ? "1" : "2", ocrInfo.DealDateText, ccode.ToString(), compName);
        }

        private void btnOcrChangeProduct_Click(object sender, RoutedEventArgs e)
        {
            ChangeSelectedOcrProductMapping();
        }

        private void btnOcrCancelProductMapping_Click(object sender, RoutedEventArgs e)
        {
            ClearSelectedOcrProductMapping();
        }

        private void btnOcrRegisterSelected_Click(object sender, RoutedEventArgs e)
        {
            RegisterSelectedOcrReadingRow();
        }

        private void btnOcrChangeCustomer_Click(object sender, RoutedEventArgs e)
        {
            ChangeSelectedOcrCustomerMapping();
        }

        private void btnOcrClearCustomer_Click(object sender, RoutedEventArgs e)
        {
            ClearSelectedOcrCustomerMapping();
        }

        /// <summary>
        /// Re-maps the master to another customer. The search is seeded with the current customer
        /// name, or with the OCR-read name when no customer is mapped. After the write the grids
        /// are reloaded synchronously and a confirmation names the chosen customer.
        /// </summary>
        private bool ChangeSelectedOcrCustomerMapping()
        {
            OcrMasterInfo ocrInfo = GetSelectedOcrMasterInfo();
            if (ocrInfo == null)
                return false;

            if (!CanEditOcrMasterMapping(ocrInfo, "거래처를 변경"))
                return false;

            BizMode ocrBizMode = GetSelectedOcrBizMode();
            string initialSearchText = ocrInfo.CustomerName;
            if (string.IsNullOrWhiteSpace(initialSearchText))
                initialSearchText = GetOcrCustomerSearchText(ocrInfo.OcrMidx);

            DataRow customerRow = ShowExistingCustomerFindWindow(initialSearchText, ocrBizMode);
            if (customerRow == null)
                return false;

            int selectedCcode = GetRowInt(customerRow, "code");
            string selectedCname = GetFirstRowString(customerRow, new string[] { "comp_alias", "comp_name", "name" });

            if (selectedCcode <= 0)
            {
                MsgBox.ShowInformation("선택한 거래처 코드를 확인할 수 없습니다.");
                return false;
            }

            ApplyOcrCustomerMapping(ocrInfo.OcrMidx, selectedCcode);
            RefreshSheet_M();
            SelectMasterRow(ocrInfo.OcrMidx);
            RefreshSheet_D();

            MsgBox.ShowInformation(string.Format("OCR 거래처를 [{0}]로 변경했습니다.", selectedCname));
            return true;
        }

        /// <summary>
        /// Resets ocr_m.ccode to 0 after confirmation. A master with no customer mapped (code 0) is
        /// refused before the dialog.
        /// </summary>
        private bool ClearSelectedOcrCustomerMapping()
        {
            OcrMasterInfo ocrInfo = GetSelectedOcrMasterInfo();
            if (ocrInfo == null)
                return false;

            if (!CanEditOcrMasterMapping(ocrInfo, "거래처를 해제"))
                return false;

            if (ocrInfo.CustomerCode <= 0)
            {
                MsgBox.ShowInformation("이미 거래처가 매핑되지 않은 OCR 자료입니다.");
                return false;
            }

            if (MessageBox.Show(string.Format("선택한 OCR 자료의 거래처 매핑을 해제할까요?\n\nOCR코드: {0}\n현재 거래처: {1}", ocrInfo.OcrMidx, ocrInfo.CustomerName),
                "OCR 거래처 해제", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return false;

            ClearOcrCustomerMapping(ocrInfo.OcrMidx);
            RefreshSheet_M();
            SelectMasterRow(ocrInfo.OcrMidx);
            RefreshSheet_D();

            MsgBox.ShowInformation("OCR 거래처 매핑을 해제했습니다.");
            return true;
        }

        /// <summary>
        /// Shared guard for master-level edits. It returns false, after showing a message built
        /// from actionText, when the master has a slip or is not in state 3.
        /// </summary>
        private bool CanEditOcrMasterMapping(OcrMasterInfo info, string actionText)
        {
            if (info == null)
                return false;

            if (info.SlipMidx > 0)
            {
                MsgBox.ShowInformation(string.Format("이미 실제 전표에 등록된 OCR 자료는 여기서 {0}할 수 없습니다.\n등록된 매입/매출 전표 화면에서 수정해 주세요.", actionText));
                return false;
            }

            if (info.SlipType != 3)
            {
                MsgBox.ShowInformation(string.Format("OCR리딩 상태의 자료만 {0}할 수 있습니다.", actionText));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Opens the customer find window modally with add-new allowed, scoped to the login office
        /// and the OCR buy/sale mode. Callers treat a null result row as cancel.
        /// </summary>
        private DataRow ShowExistingCustomerFindWindow(string searchText, BizMode bizMode)
        {
            CustomersFindWindow.Params p = new CustomersFindWindow.Params(searchText ?? string.Empty);
            p.BizMode = bizMode;
            p.Ocode = GVar.LoginUser.OfficeCode;
            p.IsAllowAddNew = true;

            CustomersFindWindow win = new CustomersFindWindow(p);
            win.Owner = Window.GetWindow(this);
            win.ShowDialog();
            return win.GetResultRow();
        }

        /// <summary>
        /// Runs when typed text is committed in the master's customer cell. Blank input, a missing
        /// row, or a failed guard just closes the editor. Otherwise the typed text seeds the
        /// customer search. After mapping, the editor shows the chosen name until the deferred
        /// refresh replaces the data.
        /// </summary>
        private void GridColumn_OcrCustomer_Validate(object sender, GridCellValidationEventArgs e)
        {
            DataRowView drvM = e.Row as DataRowView;
            if (drvM == null)
            {
                this.dataGrid_m.View.HideEditor();
                return;
            }

            string inputCustomerText = e.Value == null ? string.Empty : Convert.ToString(e.Value).Trim();
            if (string.IsNullOrWhiteSpace(inputCustomerText))
            {
                this.dataGrid_m.View.HideEditor();
                return;
            }

            // Built from the edited row itself rather than the grid's current item, because
            // validation supplies the row being edited.
            OcrMasterInfo ocrInfo = new OcrMasterInfo();
            ocrInfo.OcrMidx = ToInt(GetString(drvM, "midx"));
            ocrInfo.SlipMidx = ToInt(GetString(drvM, "m_d_midx"));
            ocrInfo.SlipType = ToInt(GetString(drvM, "m_slipType"));
            ocrInfo.DealDateText = GetString(drvM, "dealdate");
            ocrInfo.CustomerCode = ToInt(GetString(drvM, "m_ccode"));
            ocrInfo.CustomerName = GetString(drvM, "comp_alias");
            if (ocrInfo.OcrMidx <= 0)
            {
                MsgBox.ShowInformation("OCR 마스터번호를 확인할 수 없습니다.");
                this.dataGrid_m.View.HideEditor();
                return;
            }

            if (ocrInfo.SlipMidx > 0)
            {
                MsgBox.ShowInformation("이미 전표등록된 OCR 자료는 여기서 거래처 매핑을 변경할 수 없습니다.\n등록된 매입/매출 전표 화면에서 수정해 주세요.");
                this.dataGrid_m.View.HideEditor();
                return;
            }

            if (ocrInfo.SlipType != 3)
            {
                MsgBox.ShowInformation("OCR리딩 상태의 자료만 거래처 매핑을 변경할 수 있습니다.");
                this.dataGrid_m.View.HideEditor();
                return;
            }

            BizMode ocrBizMode = GetSelectedOcrBizMode();
            DataRow customerRow = ShowExistingCustomerFindWindow(inputCustomerText, ocrBizMode);
            if (customerRow == null)
            {
                this.dataGrid_m.View.HideEditor();
                return;
            }

            int selectedCcode = GetRowInt(customerRow, "code");
            string selectedCname = GetFirstRowString(customerRow, new string[] { "comp_alias", "comp_name", "name" });

            if (selectedCcode <= 0)
            {
                MsgBox.ShowInformation("선택한 거래처 코드를 확인할 수 없습니다.");
                this.dataGrid_m.View.HideEditor();
                return;
            }

            ApplyOcrCustomerMapping(ocrInfo.OcrMidx, selectedCcode);

            if (this.dataGrid_m.View != null && this.dataGrid_m.View.ActiveEditor != null)
                this.dataGrid_m.View.ActiveEditor.EditValue = selectedCname;

            Dispatcher.BeginInvoke(new Action(() =>
            {
                RefreshSheet_M();
                SelectMasterRow(ocrInfo.OcrMidx);
                RefreshSheet_D();
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Changes the product of the focused read line through the standard find window, seeded
        /// with the OCR name and norm. It refuses lines already linked to a slip detail. It reloads
        /// the detail grids, refocuses the line, and confirms with its sequence number.
        /// </summary>
        private bool ChangeSelectedOcrProductMapping()
        {
            OcrMasterInfo ocrInfo = GetSelectedOcrMasterInfo();
            if (ocrInfo == null)
                return false;

            DataRowView drvD = GetSelectedOcrReadRowView();
            if (drvD == null)
                return false;

            int ocrSeq = ToInt(GetString(drvD, "read_d_seq"));
            int slipDetailMidx = ToInt(GetString(drvD, "d_midx"));

            if (ocrSeq <= 0)
            {
                MsgBox.ShowInformation("선택된 OCR 품목 순번을 확인할 수 없습니다.");
                return false;
            }

            if (slipDetailMidx > 0)
            {
                MsgBox.ShowInformation("이미 실제 전표에 등록된 OCR 품목은 여기서 상품을 변경할 수 없습니다.\n등록된 매입/매출 전표 화면에서 수정해 주세요.");
                return false;
            }

            BizMode ocrBizMode = GetSelectedOcrBizMode();
            int ccode = ocrInfo.CustomerCode;
            string ocrName = GetString(drvD, "read_pname");
            string ocrNorm = GetString(drvD, "read_pnorm");

            DataRow selectedProductRow = ShowExistingProductFindWindow(ocrSeq, ocrName, ocrNorm, ocrBizMode, ccode);
            if (selectedProductRow == null)
                return false;

            UpdateOcrProductMapping(ocrInfo.OcrMidx, ocrSeq, selectedProductRow);
            RefreshSheet_D();
            SelectOcrReadRow(ocrSeq);

            MsgBox.ShowInformation(string.Format("{0}번 OCR 품목의 매핑 상품을 변경했습니다.", ocrSeq));
            return true;
        }

        /// <summary>
        /// Cell-edit path of the product mapping. The typed name seeds the product search, and the
        /// guards match OpenProductSearchForCurrentOcrReadRow. The editor is closed on every early
        /// exit so a rejected value does not stay in the cell.
        /// </summary>
        private void GridColumn_OcrMapPname_Validate(object sender, GridCellValidationEventArgs e)
        {
            DataRowView drvD = e.Row as DataRowView;
            if (drvD == null)
            {
                this.dataGrid_d_read.View.HideEditor();
                return;
            }

            string inputProductName = e.Value == null ? string.Empty : Convert.ToString(e.Value).Trim();

            if (string.IsNullOrWhiteSpace(inputProductName))
            {
                this.dataGrid_d_read.View.HideEditor();
                return;
            }

            OcrMasterInfo ocrInfo = GetSelectedOcrMasterInfo();
            if (ocrInfo == null)
            {
                this.dataGrid_d_read.View.HideEditor();
                return;
            }

            if (ocrInfo.SlipMidx > 0)
            {
                MsgBox.ShowInformation("이미 전표등록된 OCR 자료는 여기서 상품 매핑을 변경할 수 없습니다.\n등록된 매입/매출 전표 화면에서 수정해 주세요.");
                this.dataGrid_d_read.View.HideEditor();
                return;
            }

            if (ocrInfo.SlipType != 3)
            {
                MsgBox.ShowInformation("OCR리딩 상태의 자료만 상품 매핑을 변경할 수 있습니다.");
                this.dataGrid_d_read.View.HideEditor();
                return;
            }

            int ocrSeq = ToInt(GetString(drvD, "read_d_seq"));
            int slipDetailMidx = ToInt(GetString(drvD, "d_midx"));

            if (ocrSeq <= 0)
            {
                MsgBox.ShowInformation("선택된 OCR 품목 순번을 확인할 수 없습니다.");
                this.dataGrid_d_read.View.HideEditor();
                return;
            }

            if (slipDetailMidx > 0)
            {
                MsgBox.ShowInformation("이미 실제 전표에 등록된 OCR 품목은 여기서 상품을 변경할 수 없습니다.\n등록된 매입/매출 전표 화면에서 수정해 주세요.");
                this.dataGrid_d_read.View.HideEditor();
                return;
            }

            BizMode ocrBizMode = GetSelectedOcrBizMode();
            int ccode = ocrInfo.CustomerCode;

            DataTable selectedProductTable = ShowExistingProductFindWindow(inputProductName, ocrBizMode, ccode);
            if (selectedProductTable == null || selectedProductTable.Rows.Count == 0)
            {
                this.dataGrid_d_read.View.HideEditor();
                return;
            }

            DataRow productRow = NormalizeSelectedProductRow(selectedProductTable.Rows[0]);
            if (productRow == null || GetRowInt(productRow, "code") <= 0)
            {
                MsgBox.ShowInformation("선택한 상품 코드를 확인할 수 없습니다.");
                this.dataGrid_d_read.View.HideEditor();
                return;
            }

            UpdateOcrProductMapping(ocrInfo.OcrMidx, ocrSeq, productRow);
            // Shows the chosen product's name in the editor until the deferred refresh reloads the
            // row from the database.
            string selectedProductText = GetFirstRowString(productRow, new string[] { "name" });

            if (this.dataGrid_d_read.View != null && this.dataGrid_d_read.View.ActiveEditor != null)
                this.dataGrid_d_read.View.ActiveEditor.EditValue = selectedProductText;

            Dispatcher.BeginInvoke(new Action(() =>
            {
                RefreshSheet_D();
                SelectOcrReadRow(ocrSeq);
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Clears the product mapping of every checked read line. The pending editor is committed
        /// first so a checkbox just clicked is already in m_dtDetail.
        /// </summary>
        private bool ClearSelectedOcrProductMapping()
        {
            CommitOcrReadGridEditor();

            OcrMasterInfo ocrInfo = GetSelectedOcrMasterInfo();
            if (ocrInfo == null)
                return false;

            if (ocrInfo.SlipMidx > 0)
            {
                MsgBox.ShowInformation("이미 전표등록된 OCR 자료입니다.\n등록된 매입/매출 전표 화면에서 수정해 주세요.");
                return false;
            }

            if (ocrInfo.SlipType != 3)
            {
                MsgBox.ShowInformation("OCR리딩 상태의 자료만 상품 매핑을 취소할 수 있습니다.");
                return false;
            }

            List<DataRowView> checkedRows = GetCheckedOcrReadRowViews();
            if (checkedRows == null || checkedRows.Count == 0)
            {
                MsgBox.ShowInformation("체크된 OCR 품목이 없습니다.\n매핑취소할 품목을 체크한 후 [매핑취소]를 눌러주세요.");
                return false;
            }

            List<int> targetSeqs = new List<int>();
            List<int> invalidSeqs = new List<int>();
            List<int> alreadyRegisteredSeqs = new List<int>();
            List<int> noMappingSeqs = new List<int>();

            // Each checked line goes into exactly one list: invalid sequence, already on a slip,
            // no mapping to clear, or a target.
            foreach (DataRowView drv in checkedRows)
            {
                int ocrSeq = ToInt(GetString(drv, "read_d_seq"));
                int slipDetailMidx = ToInt(GetString(drv, "d_midx"));
                int mappedPcode = ToInt(GetString(drv, "read_pcode"));

                if (ocrSeq <= 0)
                {
                    invalidSeqs.Add(ocrSeq);
                    continue;
                }

                if (slipDetailMidx > 0)
                {
                    alreadyRegisteredSeqs.Add(ocrSeq);
                    continue;
                }

                if (mappedPcode <= 0)
                {
                    noMappingSeqs.Add(ocrSeq);
                    continue;
                }

                targetSeqs.Add(ocrSeq);
            }

            targetSeqs = targetSeqs.Where(x => x > 0).Distinct().OrderBy(x => x).ToList();
            alreadyRegisteredSeqs = alreadyRegisteredSeqs.Where(x => x > 0).Distinct().OrderBy(x => x).ToList();
            noMappingSeqs = noMappingSeqs.Where(x => x > 0).Distinct().OrderBy(x => x).ToList();

            // Any invalid or registered line aborts the whole request, while unmapped lines are
            // only excluded and listed in the confirmation.
            if (invalidSeqs.Count > 0)
            {
                MsgBox.ShowInformation("체크된 OCR 품목 중 순번을 확인할 수 없는 행이 있습니다.");
                return false;
            }

            if (alreadyRegisteredSeqs.Count > 0)
            {
                MsgBox.ShowInformation(
                    "이미 실제 전표에 등록된 OCR 품목이 체크되어 있습니다.\n" +
                    "등록된 품목은 여기서 매핑취소할 수 없습니다.\n\n" +
                    "순번: " + BuildCheckedOcrSeqText(alreadyRegisteredSeqs));
                return false;
            }

            if (targetSeqs.Count == 0)
            {
                if (noMappingSeqs.Count > 0)
                    MsgBox.ShowInformation("체크된 OCR 품목 중 취소할 상품 매핑이 없습니다.\n이미 미매핑 상태입니다.\n\n순번: " + BuildCheckedOcrSeqText(noMappingSeqs));
                else
                    MsgBox.ShowInformation("체크된 OCR 품목 중 취소할 상품 매핑이 없습니다.");
                return false;
            }

            string confirmMessage = string.Format("체크한 OCR 품목 {0}건의 상품 매핑을 취소할까요?", targetSeqs.Count);
            confirmMessage += "\n\n취소 순번: " + BuildCheckedOcrSeqText(targetSeqs);
            if (noMappingSeqs.Count > 0)
                confirmMessage += "\n\n이미 미매핑된 품목은 제외됩니다.\n제외 순번: " + BuildCheckedOcrSeqText(noMappingSeqs);

            if (MessageBox.Show(confirmMessage, "OCR 상품 매핑취소", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return false;

            // 체크된 품목 수만큼 1건씩 갱신한다.
            foreach (int seq in targetSeqs)
            {
                // Each target is cleared by its own UPDATE, and the SQL itself skips lines that
                // gained a slip link.
                ClearOcrProductMapping(ocrInfo.OcrMidx, seq);
            }

            RefreshSheet_D();
            // Focus moves to the lowest cleared sequence because targetSeqs is sorted.
            SelectOcrReadRow(targetSeqs[0]);

            MsgBox.ShowInformation(string.Format("체크한 OCR 품목 {0}건의 상품 매핑을 취소했습니다.", targetSeqs.Count));
            return true;
        }

        /// <summary>
        /// Adds the bool is_select column bound to the read grid's checkboxes. The default is set
        /// after the column has been added, so rows already in the table start as DBNull. The loop
        /// sets them to false.
        /// </summary>
        private void EnsureOcrSelectionColumn(DataTable table)
        {
            if (table == null)
                return;

            // OCR 읽은 자료 그리드의 체크박스 바인딩 컬럼입니다.
            if (!table.Columns.Contains("is_select"))
                table.Columns.Add("is_select", typeof(bool)).DefaultValue = false;

            foreach (DataRow row in table.Rows)
            {
                if (row["is_select"] == DBNull.Value)
                    row["is_select"] = false;
            }
        }

        /// <summary>
        /// Pushes the active cell edit into the bound row through parameterless PostEditor and
        /// CommitEditing methods, each called only if the view has one. Any failure is swallowed,
        /// so selection-based actions still run with whatever is already in the row.
        /// </summary>
        private void CommitOcrReadGridEditor()
        {
            try
            {
                if (this.dataGrid_d_read == null || this.dataGrid_d_read.View == null)
                    return;

                // DevExpress GridControl 버전에 따라 PostEditor/CommitEditing 시그니처가 다를 수 있으므로
                // 컴파일 오류가 나지 않도록 존재하는 메서드만 호출한다.
                InvokeViewMethodIfExists(this.dataGrid_d_read.View, "PostEditor");
                InvokeViewMethodIfExists(this.dataGrid_d_read.View, "CommitEditing");
            }
            catch { }
        }

        /// <summary>
        /// Calls the first public parameterless method with the exact name. A missing method is a
        /// no-op.
        /// </summary>
        private void InvokeViewMethodIfExists(object target, string methodName)
        {
            if (target == null || string.IsNullOrEmpty(methodName))
                return;

            MethodInfo method = target.GetType().GetMethods().FirstOrDefault(m => string.Equals(m.Name, methodName, StringComparison.Ordinal) && m.GetParameters().Length == 0);
            if (method == null)
                return;

            method.Invoke(target, null);
        }

        /// <summary>
        /// Walks the shared DefaultView of m_dtDetail, so the same checks serve both detail grids.
        /// Returns an empty list when no detail is loaded.
        /// </summary>
        private List<DataRowView> GetCheckedOcrReadRowViews()
        {
            List<DataRowView> rows = new List<DataRowView>();
            if (m_dtDetail == null || m_dtDetail.DefaultView == null)
                return rows;

            foreach (DataRowView drv in m_dtDetail.DefaultView)
            {
                if (GetRowViewBool(drv, "is_select"))
                    rows.Add(drv);
            }

            return rows;
        }

        /// <summary>
        /// Interprets the check cell leniently. A bool is used as is, "true"/"false" parse, any
        /// integer is true when non-zero ("0" is false, "2" is true), and otherwise only "Y" or
        /// "YES" in any case count as true.
        /// </summary>
        private bool GetRowViewBool(DataRowView rowView, string columnName)
        {
            if (rowView == null || rowView.Row == null || rowView.Row.Table == null || !rowView.Row.Table.Columns.Contains(columnName))
                return false;

            object cellValue = rowView[columnName];
            if (cellValue == null || cellValue == DBNull.Value)
                return false;

            if (cellValue is bool)
                return (bool)cellValue;

            string cellText = Convert.ToString(cellValue);
            if (string.IsNullOrWhiteSpace(cellText))
                return false;

            cellText = cellText.Trim();

            bool parsedBool;
            if (bool.TryParse(cellText, out parsedBool))
                return parsedBool;

            int parsedInt;
            if (int.TryParse(cellText, out parsedInt))
                return parsedInt != 0;

            return string.Equals(cellText, "Y", StringComparison.OrdinalIgnoreCase)
                || string.Equals(cellText, "YES", StringComparison.OrdinalIgnoreCase)
                || string.Equals(cellText, "1", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Produces a sorted, de-duplicated, comma-separated list for messages. For example, 5, 2,
        /// 5 gives "2, 5".
        /// </summary>
        private string BuildCheckedOcrSeqText(List<int> seqs)
        {
            if (seqs == null || seqs.Count == 0)
                return string.Empty;

            return string.Join(", ", seqs
                .Distinct()
                .OrderBy(x => x)
                .Select(x => x.ToString())
                .ToArray());
        }

        /// <summary>
        /// Registers only the checked read lines as a new slip. Checked lines already on a slip
        /// abort the request. The customer is ensured, products are checked only for the target
        /// lines, and the slip gets just those lines before the grids refresh and the slip opens.
        /// </summary>
        private bool RegisterSelectedOcrReadingRow()
        {
            CommitOcrReadGridEditor();

            OcrMasterInfo ocrInfo = GetSelectedOcrMasterInfo();
            if (ocrInfo == null)
                return false;

            if (ocrInfo.SlipMidx > 0)
            {
                MsgBox.ShowInformation("이미 전표등록된 OCR 자료입니다.\n등록된 매입/매출 전표 화면에서 추가 수정해 주세요.");
                return false;
            }

            List<DataRowView> checkedRows = GetCheckedOcrReadRowViews();
            if (checkedRows == null || checkedRows.Count == 0)
            {
                MsgBox.ShowInformation("체크된 OCR 품목이 없습니다.\n등록할 품목을 체크한 후 [OCR선택전표등록]을 눌러주세요.");
                return false;
            }

            List<int> targetSeqs = new List<int>();
            List<int> invalidSeqs = new List<int>();
            List<int> alreadyRegisteredSeqs = new List<int>();

            foreach (DataRowView drv in checkedRows)
            {
                int ocrSeq = ToInt(GetString(drv, "read_d_seq"));
                int slipDetailMidx = ToInt(GetString(drv, "d_midx"));

                if (ocrSeq <= 0)
                {
                    invalidSeqs.Add(ocrSeq);
                    continue;
                }

                if (slipDetailMidx > 0)
                {
                    alreadyRegisteredSeqs.Add(ocrSeq);
                    continue;
                }

                targetSeqs.Add(ocrSeq);
            }

            targetSeqs = targetSeqs.Where(x => x > 0).Distinct().OrderBy(x => x).ToList();
            alreadyRegisteredSeqs = alreadyRegisteredSeqs.Where(x => x > 0).Distinct().OrderBy(x => x).ToList();

            if (invalidSeqs.Count > 0)
            {
                MsgBox.ShowInformation("체크된 OCR 품목 중 순번을 확인할 수 없는 행이 있습니다.");
                return false;
            }

            if (alreadyRegisteredSeqs.Count > 0)
            {
                MsgBox.ShowInformation(
                    "이미 실제 전표에 등록된 OCR 품목이 체크되어 있습니다.\n" +
                    "등록된 품목은 OCR선택전표등록에서 제외할 수 없습니다.\n\n" +
                    "순번: " + BuildCheckedOcrSeqText(alreadyRegisteredSeqs));
                return false;
            }

            if (targetSeqs.Count == 0)
            {
                MsgBox.ShowInformation("전표등록할 수 있는 체크 품목이 없습니다.");
                return false;
            }

            BizMode ocrBizMode = GetSelectedOcrBizMode();
            string slipText = (int)ocrBizMode == 0 ? "매입" : "매출";

            string confirmMessage = string.Format("체크한 OCR 품목 {0}건을 {1} 전표로 등록할까요?", targetSeqs.Count, slipText);
            confirmMessage += "\n\n순번: " + BuildCheckedOcrSeqText(targetSeqs);
            confirmMessage += "\n\nOCR선택전표등록은 체크한 품목만 새 전표로 생성합니다.";

            if (MessageBox.Show(confirmMessage,
                "OCR선택전표등록", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return false;

            int ccode = ocrInfo.CustomerCode;
            string compName = ocrInfo.CustomerName;

            if (!EnsureOcrCustomerMapped(ocrInfo.OcrMidx, ocrBizMode, ref ccode, ref compName))
                return false;

            // Passing targetSeqs limits the product check to the checked lines, so unchecked
            // unmapped lines do not block this registration.
            if (!EnsureOcrProductsMapped(ocrInfo.OcrMidx, ocrBizMode, ccode, targetSeqs, false))
                return false;

            int resultMidx = RegisterOcrReadingToSlip(ocrInfo.OcrMidx, ocrBizMode, ccode, compName, ocrInfo.DealDateText, targetSeqs);
            if (resultMidx <= 0)
                return false;

            RefreshSheet_M();
            SelectMasterRow(ocrInfo.OcrMidx);
            RefreshSheet_D();

            OpenRegisteredSlip(resultMidx.ToString(), (int)ocrBizMode == 0 ? "1" : "2", ocrInfo.DealDateText, ccode.ToString(), compName);
            return true;
        }

        /// <summary>
        /// Returns the focused read row, or shows a message and returns null when none is focused.
        /// </summary>
        private DataRowView GetSelectedOcrReadRowView()
        {
            DataRowView drvD = this.dataGrid_d_read.CurrentItem as DataRowView;
            if (drvD == null)
            {
                MsgBox.ShowInformation("선택된 OCR 리딩자료가 없습니다.");
                return null;
            }
            return drvD;
        }

        /// <summary>
        /// Refocuses the read line whose read_d_seq equals ocrSeq. If none matches, the current
        /// focus is left as it is.
        /// </summary>
        private void SelectOcrReadRow(int ocrSeq)
        {
            if (m_dtDetail == null || m_dtDetail.DefaultView == null)
                return;

            foreach (DataRowView drv in m_dtDetail.DefaultView)
            {
                if (ToInt(drv["read_d_seq"]) == ocrSeq)
                {
                    this.dataGrid_d_read.CurrentItem = drv;
                    return;
                }
            }
        }
        #endregion

        #region OCR JSON 매핑 함수
        /// <summary>
        /// SALE only when the sale radio button exists and is checked. In every other case,
        /// including a null button, it is BUY.
        /// </summary>
        private BizMode GetSelectedOcrBizMode()
        {
            if (this.rbOcrSale != null && this.rbOcrSale.IsChecked == true)
                return BizMode.SALE;
            return BizMode.BUY;
        }

        /// <summary>
        /// Reads the focused master row into an OcrMasterInfo. A missing row or a midx that is not
        /// positive shows a message and returns null, which every caller treats as stop.
        /// </summary>
        private OcrMasterInfo GetSelectedOcrMasterInfo()
        {
            DataRowView drvM = this.dataGrid_m.CurrentItem as DataRowView;
            if (drvM == null)
            {
                MsgBox.ShowInformation("선택된 OCR 마스터 자료가 없습니다.");
                return null;
            }

            OcrMasterInfo info = new OcrMasterInfo();
            info.OcrMidx = ToInt(GetString(drvM, "midx"));
            info.SlipMidx = ToInt(GetString(drvM, "m_d_midx"));
            info.SlipType = ToInt(GetString(drvM, "m_slipType"));
            info.DealDateText = GetString(drvM, "dealdate");
            info.CustomerCode = ToInt(GetString(drvM, "m_ccode"));
            info.CustomerName = GetString(drvM, "comp_alias");

            if (info.OcrMidx <= 0)
            {
                MsgBox.ShowInformation("OCR 마스터번호를 확인할 수 없습니다.");
                return null;
            }

            return info;
        }

        /// <summary>
        /// Restores the focus after a master refresh by scanning m_dtTable's view for the midx. A
        /// master that no longer matches the filter leaves the first row focused.
        /// </summary>
        private void SelectMasterRow(int ocrMidx)
        {
            if (m_dtTable == null || m_dtTable.DefaultView == null)
                return;

            foreach (DataRowView drv in m_dtTable.DefaultView)
            {
                if (ToInt(drv["midx"]) == ocrMidx)
                {
                    this.dataGrid_m.CurrentItem = drv;
                    return;
                }
            }
        }

        /// <summary>
        /// Opens the slip screen chosen by PC config: "0" opens SaleSaveUC by master index, and any
        /// other value opens SaleSaveUC2 with the date, customer and index. int.Parse requires a
        /// numeric midx, which callers supply from int values. The view is then closed and shown
        /// through the main window.
        /// </summary>
        private void OpenRegisteredSlip(string midx, string slipType, string dealdate, string ccode, string compName)
        {
            if (string.IsNullOrEmpty(midx))
                return;

            MdiChildCommon view = null;
            BizMode bizMode = GetBizModeBySlipType(slipType);

            if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
            {
                view = new SaleSaveUC(bizMode, int.Parse(midx));
            }
            else
            {
                SaleSaveUC2.Params pp = new SaleSaveUC2.Params();
                pp.DealYearMonth = dealdate;
                pp.CustomerCode = ToInt(ccode);
                pp.CustomerName = compName;
                pp.MasterIdx = int.Parse(midx);
                view = new SaleSaveUC2(bizMode, pp);
            }

            if (view != null)
            {
                MainWindow mainWin = (MainWindow)Application.Current.MainWindow;
                mainWin.MdiChildClose(view);
                mainWin.MdiChildShow(view, false, true);
            }
        }

        /// <summary>
        /// Only "2" means sale, and anything else, including "1", opens as buy.
        /// </summary>
        private BizMode GetBizModeBySlipType(string slipType)
        {
            if (slipType.Equals("2"))
                return BizMode.SALE;
            return BizMode.BUY;
        }

        /// <summary>
        /// Resolves the customer in three steps: a code already mapped is kept, then automatic
        /// matching is tried, then the find window opens, seeded with the OCR-read name. Both ref
        /// values are updated, and a manual pick is written to ocr_m. Cancel or a code that is not
        /// positive returns false, which stops registration.
        /// </summary>
        private bool EnsureOcrCustomerMapped(int ocrMidx, BizMode bizMode, ref int ccode, ref string compName)
        {
            if (ccode > 0)
                return true;

            if (TryAutoMapCustomer(ocrMidx, ref ccode, ref compName))
                return true;

            string ocrText = GetOcrCustomerSearchText(ocrMidx);
            DataRow customerRow = ShowExistingCustomerFindWindow(ocrText, bizMode);

            if (customerRow == null)
            {
                MsgBox.ShowInformation("거래처 매핑이 취소되어 전표등록을 중단합니다.");
                return false;
            }

            ccode = GetRowInt(customerRow, "code");
            compName = GetFirstRowString(customerRow, new string[] { "comp_alias", "comp_name", "name" });

            if (ccode <= 0)
            {
                MsgBox.ShowInformation("선택한 거래처 코드를 확인할 수 없습니다.");
                return false;
            }

            ApplyOcrCustomerMapping(ocrMidx, ccode);
            return true;
        }

        /// <summary>
        /// Tries automatic customer matching from the OCR master row. Each business-number column
        /// is tried in order, then an exact name match, then a partial match through a picker.
        /// Success writes ocr_m.ccode and sets both ref values. If every step finds nothing or is
        /// cancelled, it returns false.
        /// </summary>
        private bool TryAutoMapCustomer(int ocrMidx, ref int ccode, ref string compName)
        {
            DataRow masterRow = GetOcrMasterRow(ocrMidx);
            if (masterRow == null)
                return false;

            string[] bizNoKeys = new string[]
            {
                "comp_sn",
                "ocr_comp_sn",
                "ocr_biz_num",
                "biz_num",
                "bizno",
                "buyer_biz_num",
                "supplier_biz_num",
                "cust_biz_num"
            };

            // Columns missing from ocr_m just read as empty and are skipped. A key whose
            // candidates are empty, or whose picker is cancelled, moves on to the next key.
            foreach (string key in bizNoKeys)
            {
                // Only digits are kept. For example, "123-45-67890" becomes "1234567890", which is
                // compared against customers.comp_sn with its dashes removed.
                string bizNo = NormalizeBizNo(GetFirstRowString(masterRow, new string[] { key }));
                if (string.IsNullOrEmpty(bizNo))
                    continue;

                DataTable candidates = FindCustomerCandidatesByBizNo(bizNo);
                DataRow selectedRow = ResolveCustomerCandidate(candidates, "사업자번호 완전일치 거래처가 여러 건입니다. 매핑할 거래처를 선택하세요.");

                if (selectedRow != null)
                {
                    ccode = GetRowInt(selectedRow, "code");
                    compName = GetFirstRowString(selectedRow, new string[] { "comp_alias", "comp_name" });
                    ApplyOcrCustomerMapping(ocrMidx, ccode);
                    return true;
                }
            }

            // Name matching is reached only when no business number resolved a customer.
            string ocrText = GetOcrCustomerSearchText(ocrMidx);
            if (!string.IsNullOrWhiteSpace(ocrText))
            {
                // 이름 완전일치는 자동매핑 후보로 사용
                DataTable exactCandidates = FindCustomerCandidatesByName(ocrText, true);
                DataRow exactSelectedRow = ResolveCustomerCandidate(exactCandidates, "거래처명 완전일치 후보가 여러 건입니다. 매핑할 거래처를 선택하세요.");

                if (exactSelectedRow != null)
                {
                    ccode = GetRowInt(exactSelectedRow, "code");
                    compName = GetFirstRowString(exactSelectedRow, new string[] { "comp_alias", "comp_name" });
                    ApplyOcrCustomerMapping(ocrMidx, ccode);
                    return true;
                }

                // 부분일치 후보는 목록 선택창을 띄운 후 사용자가 선택하면 매핑 진행
                DataTable likeCandidates = FindCustomerCandidatesByName(ocrText, false);
                if (likeCandidates != null && likeCandidates.Rows.Count > 0)
                {
                    DataRow selectedRow = ShowDataRowSelectWindow("OCR 거래처 매핑", string.Format("OCR 거래처명: {0}\n\n매핑할 거래처를 선택하세요.", ocrText), likeCandidates);
                    if (selectedRow != null)
                    {
                        ccode = GetRowInt(selectedRow, "code");
                        compName = GetFirstRowString(selectedRow, new string[] { "comp_alias", "comp_name" });
                        ApplyOcrCustomerMapping(ocrMidx, ccode);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// No candidates gives null, exactly one is taken without asking, and two or more open a
        /// picker showing multiMessage.
        /// </summary>
        private DataRow ResolveCustomerCandidate(DataTable candidates, string multiMessage)
        {
            if (candidates == null || candidates.Rows.Count == 0)
                return null;

            if (candidates.Rows.Count == 1)
                return candidates.Rows[0];

            return ShowDataRowSelectWindow("OCR 거래처 매핑", multiMessage, candidates);
        }

        /// <summary>
        /// Loads the whole ocr_m row so optional columns can be looked up by name. Returns null
        /// when the midx does not exist.
        /// </summary>
        private DataRow GetOcrMasterRow(int ocrMidx)
        {
            string sql = string.Format("SELECT * FROM ocr_m WHERE midx = {0}", ocrMidx);
            DataTable dt = GVar.Db.GetDataTable(sql, true);
            if (dt != null && dt.Rows.Count > 0)
                return dt.Rows[0];

            return null;
        }

        /// <summary>
        /// Compares the digits-only business number against comp_sn with dashes removed. Returns at
        /// most 50 candidates, ordered by alias and name.
        /// </summary>
        private DataTable FindCustomerCandidatesByBizNo(string normalizedBizNo)
        {
            if (string.IsNullOrWhiteSpace(normalizedBizNo))
                return null;

            string sql = "";
            sql += "SELECT c.code, IFNULL(c.comp_alias, '') AS comp_alias, IFNULL(c.comp_name, '') AS comp_name, IFNULL(c.comp_sn, '') AS comp_sn";
            sql += " FROM customers AS c";
            sql += string.Format(" WHERE REPLACE(IFNULL(c.comp_sn, ''), '-', '') = '{0}'", SqlText(normalizedBizNo));
            sql += " ORDER BY c.comp_alias, c.comp_name";
            sql += " LIMIT 50";

            return GVar.Db.GetDataTable(sql, true);
        }

        /// <summary>
        /// exactOnly matches the alias or the registered name exactly. Otherwise a substring LIKE
        /// is used, with % and _ escaped so they match literally. Blank input returns null without
        /// querying.
        /// </summary>
        private DataTable FindCustomerCandidatesByName(string name, bool exactOnly)
        {
            if (string.IsNullOrWhiteSpace(name))
                return null;

            string safeName = SqlText(name.Trim());
            string safeLikeName = SqlLikeText(name.Trim());

            string sql = "";
            sql += "SELECT c.code, IFNULL(c.comp_alias, '') AS comp_alias, IFNULL(c.comp_name, '') AS comp_name, IFNULL(c.comp_sn, '') AS comp_sn";
            sql += " FROM customers AS c";

            if (exactOnly)
            {
                sql += string.Format(" WHERE c.comp_alias = '{0}' OR c.comp_name = '{0}'", safeName);
            }
            else
            {
                sql += string.Format(" WHERE c.comp_alias LIKE '%{0}%' OR c.comp_name LIKE '%{0}%'", safeLikeName);
            }

            sql += " ORDER BY c.comp_alias, c.comp_name";
            sql += " LIMIT 50";

            return GVar.Db.GetDataTable(sql, true);
        }

        /// <summary>
        /// Writes the customer code and audit columns to ocr_m. Unlike ClearOcrCustomerMapping this
        /// statement has no state condition, so callers check the slip link and slip_type before
        /// calling.
        /// </summary>
        private void ApplyOcrCustomerMapping(int ocrMidx, int ccode)
        {
            string sql = "";
            sql += "UPDATE ocr_m SET";
            sql += string.Format(" ccode = {0}", ccode);
            sql += string.Format(" , data_updated = NOW(), data_updater = {0}", GVar.LoginUser.UserCode);
            sql += string.Format(" WHERE midx = {0}", ocrMidx);
            GVar.Db.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Sets ccode to 0 only while the master has no slip and is in state 3, so a stale screen
        /// cannot unmap a registered document.
        /// </summary>
        private void ClearOcrCustomerMapping(int ocrMidx)
        {
            string sql = "";
            sql += "UPDATE ocr_m SET";
            sql += " ccode = 0";
            sql += string.Format(" , data_updated = NOW(), data_updater = {0}", GVar.LoginUser.UserCode);
            sql += string.Format(" WHERE midx = {0}", ocrMidx);
            sql += " AND IFNULL(d_midx, 0) = 0"; // 이미 전표가 등록된 OCR자료는 변경 금지
            sql += " AND slip_type = 3";
            GVar.Db.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Returns the first non-blank value among the candidate name columns of ocr_m, in the
        /// listed order. A missing row or any exception gives "".
        /// </summary>
        private string GetOcrCustomerSearchText(int ocrMidx)
        {
            try
            {
                string sql = string.Format("SELECT * FROM ocr_m WHERE midx = {0}", ocrMidx);
                DataTable dt = GVar.Db.GetDataTable(sql, true);
                if (dt == null || dt.Rows.Count == 0)
                    return string.Empty;

                DataRow row = dt.Rows[0];
                string[] keys = new string[]
                {
                    "ocr_cname",
                    "ocr_customer_name",
                    "customer_name",
                    "cust_name",
                    "buyer_name",
                    "supplier_name",
                    "company_name",
                    "comp_alias",
                    "comp_name",
                    "cname"
                };

                return GetFirstRowString(row, keys);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Checks the whole document with no forced review.
        /// </summary>
        private bool EnsureOcrProductsMapped(int ocrMidx, BizMode bizMode, int ccode)
        {
            return EnsureOcrProductsMapped(ocrMidx, bizMode, ccode, null, false);
        }

        /// <summary>
        /// Whole document, with the option to force the review window even when everything is
        /// mapped.
        /// </summary>
        private bool EnsureOcrProductsMapped(int ocrMidx, BizMode bizMode, int ccode, bool forceReview)
        {
            return EnsureOcrProductsMapped(ocrMidx, bizMode, ccode, null, forceReview);
        }

        /// <summary>
        /// Checks only the listed sequences with no forced review.
        /// </summary>
        private bool EnsureOcrProductsMapped(int ocrMidx, BizMode bizMode, int ccode, IList<int> targetSeqs)
        {
            return EnsureOcrProductsMapped(ocrMidx, bizMode, ccode, targetSeqs, false);
        }

        /// <summary>
        /// Loads the unregistered lines (optionally only targetSeqs). When every line already
        /// points at an existing product, and no review is forced, it returns true at once.
        /// Otherwise it builds a preview, shows the review window, and writes the mappings only
        /// after Apply. Cancel returns false.
        /// </summary>
        private bool EnsureOcrProductsMapped(int ocrMidx, BizMode bizMode, int ccode, IList<int> targetSeqs, bool forceReview)
        {
            DataTable ocrRows = GetOcrReadingRows(ocrMidx, targetSeqs);
            if (ocrRows == null || ocrRows.Rows.Count == 0)
            {
                MsgBox.ShowInformation("등록할 OCR 품목이 없습니다.");
                return false;
            }

            if (!forceReview && AreAllOcrProductsMapped(ocrRows))
                return true;

            DataTable mappingTable = BuildOcrProductMappingPreviewTable(ocrRows, bizMode, ccode);
            if (mappingTable == null || mappingTable.Rows.Count == 0)
            {
                MsgBox.ShowInformation("매핑할 OCR 품목이 없습니다.");
                return false;
            }

            if (!ShowOcrProductMappingReviewWindow(mappingTable, bizMode, ccode))
                return false;

            ApplyOcrProductMappingPreview(ocrMidx, mappingTable);
            return true;
        }

        /// <summary>
        /// Like EnsureOcrProductsMapped for the whole document, but writes the resolved mappings
        /// with no review. Lines still unresolved are listed in a message instead of blocking. It
        /// returns true even when some lines stay unmapped.
        /// </summary>
        private bool ApplyOcrProductsMappingWithoutReview(int ocrMidx, BizMode bizMode, int ccode)
        {
            DataTable ocrRows = GetOcrReadingRows(ocrMidx);
            if (ocrRows == null || ocrRows.Rows.Count == 0)
            {
                MsgBox.ShowInformation("매핑할 OCR 품목이 없습니다.");
                return false;
            }

            if (AreAllOcrProductsMapped(ocrRows))
                return true;

            DataTable mappingTable = BuildOcrProductMappingPreviewTable(ocrRows, bizMode, ccode);
            if (mappingTable == null || mappingTable.Rows.Count == 0)
            {
                MsgBox.ShowInformation("매핑할 OCR 품목이 없습니다.");
                return false;
            }

            // 매핑 화면을 띄우지 않고 바로 적용한다.
            ApplyOcrProductMappingPreview(ocrMidx, mappingTable);
            ShowOcrUnmappedProductMessage(mappingTable);

            return true;
        }

        /// <summary>
        /// Lists unmapped preview rows, at most 20, with a reason, then a count of the rest. For
        /// example, 23 unmapped lines show 20 entries and a remainder of 3.
        /// </summary>
        private void ShowOcrUnmappedProductMessage(DataTable mappingTable)
        {
            if (mappingTable == null || mappingTable.Rows.Count == 0)
                return;

            List<string> unmappedList = new List<string>();
            int unmappedCount = 0;

            foreach (DataRow dr in mappingTable.Rows)
            {
                int selectedPcode = ToInt(dr["selected_pcode"]);
                if (selectedPcode > 0)
                    continue;

                unmappedCount++;

                if (unmappedList.Count < 20)
                {
                    int ocrSeq = ToInt(dr["ocr_seq"]);
                    string ocrPname = Convert.ToString(dr["ocr_pname"]);
                    string ocrPnorm = Convert.ToString(dr["ocr_pnorm"]);
                    string mapState = Convert.ToString(dr["map_state"]);
                    int candidateCount = ToInt(dr["candidate_count"]);
                    string reasonText = GetOcrUnmappedReasonText(mapState, candidateCount);

                    if (string.IsNullOrWhiteSpace(ocrPname))
                        ocrPname = "상품명 없음";

                    if (!string.IsNullOrWhiteSpace(ocrPnorm))
                        ocrPname = ocrPname + " / " + ocrPnorm;

                    unmappedList.Add(string.Format("{0}번 - {1} [{2}]", ocrSeq, ocrPname, reasonText));
                }
            }

            if (unmappedCount <= 0)
                return;

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("자동으로 매핑하지 못한 OCR 품목이 있습니다.");
            sb.AppendLine("아래 품목은 그리드에서 직접 [상품변경]으로 매핑해 주세요.");
            sb.AppendLine();

            foreach (string item in unmappedList)
                sb.AppendLine(item);

            if (unmappedCount > unmappedList.Count)
            {
                sb.AppendLine();
                sb.AppendLine(string.Format("... 외 {0}건", unmappedCount - unmappedList.Count));
            }

            MsgBox.ShowInformation(sb.ToString());
        }

        /// <summary>
        /// Maps the preview state to a short reason. The state set when no candidates were found
        /// wins. Otherwise several candidates and a single non-exact candidate get their own
        /// labels, then any other state text is shown, and finally a default label.
        /// </summary>
        private string GetOcrUnmappedReasonText(string mapState, int candidateCount)
        {
            string state = (mapState ?? string.Empty).Trim();

            if (string.Equals(state, "미검색", StringComparison.Ordinal))
                return "후보없음";

            if (candidateCount > 1)
                return "후보 여러건";

            if (candidateCount == 1)
                return "자동확정 불가";

            if (!string.IsNullOrWhiteSpace(state))
                return state;

            return "미매핑";
        }

        /// <summary>
        /// True only when every row has a positive pcode that exists in product_m. Each row costs
        /// one COUNT query. An empty table is false, so callers report "no lines" instead.
        /// </summary>
        private bool AreAllOcrProductsMapped(DataTable ocrRows)
        {
            if (ocrRows == null || ocrRows.Rows.Count == 0)
                return false;

            foreach (DataRow dr in ocrRows.Rows)
            {
                int pcode = GetRowInt(dr, "pcode");
                if (pcode <= 0 || !IsProductExists(pcode))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Builds one preview row per OCR line. If the current pcode resolves through
        /// GetProductRowForOcr it is kept as mapped. Otherwise candidates are searched, and exactly
        /// one candidate scoring 100 or more is recommended automatically. No candidates, or
        /// several exact ones, leave selected_pcode 0.
        /// </summary>
        private DataTable BuildOcrProductMappingPreviewTable(DataTable ocrRows, BizMode bizMode, int ccode)
        {
            DataTable mappingTable = new DataTable();
            mappingTable.Columns.Add("ocr_seq", typeof(int));
            mappingTable.Columns.Add("ocr_pname", typeof(string));
            mappingTable.Columns.Add("ocr_pnorm", typeof(string));
            mappingTable.Columns.Add("current_pcode", typeof(int));
            mappingTable.Columns.Add("current_code1", typeof(string));
            mappingTable.Columns.Add("current_name", typeof(string));
            mappingTable.Columns.Add("current_norm", typeof(string));
            mappingTable.Columns.Add("selected_pcode", typeof(int));
            mappingTable.Columns.Add("selected_code1", typeof(string));
            mappingTable.Columns.Add("selected_name", typeof(string));
            mappingTable.Columns.Add("selected_norm", typeof(string));
            mappingTable.Columns.Add("match_score", typeof(int));
            mappingTable.Columns.Add("candidate_count", typeof(int));
            mappingTable.Columns.Add("map_state", typeof(string));

            foreach (DataRow ocrRow in ocrRows.Rows)
            {
                int ocrSeq = GetRowInt(ocrRow, "ocr_seq");
                string ocrPname = GetFirstRowString(ocrRow, new string[] { "ocr_pname", "pname" });
                string ocrPnorm = GetFirstRowString(ocrRow, new string[] { "ocr_pnorm", "pnorm" });
                int currentPcode = GetRowInt(ocrRow, "pcode");

                DataRow destRow = mappingTable.NewRow();
                destRow["ocr_seq"] = ocrSeq;
                destRow["ocr_pname"] = ocrPname;
                destRow["ocr_pnorm"] = ocrPnorm;
                destRow["current_pcode"] = currentPcode;
                destRow["current_code1"] = string.Empty;
                destRow["current_name"] = string.Empty;
                destRow["current_norm"] = string.Empty;
                destRow["selected_pcode"] = 0;
                destRow["selected_code1"] = string.Empty;
                destRow["selected_name"] = string.Empty;
                destRow["selected_norm"] = string.Empty;
                destRow["match_score"] = 0;
                destRow["candidate_count"] = 0;
                destRow["map_state"] = "선택필요";

                // GetProductRowForOcr also requires a product_d row for the login office, so a
                // pcode without office data is treated as unmapped and searched again.
                DataRow currentProductRow = GetProductRowForOcr(currentPcode);
                if (currentProductRow != null)
                {
                    destRow["current_code1"] = GetFirstRowString(currentProductRow, new string[] { "code1" });
                    destRow["current_name"] = GetFirstRowString(currentProductRow, new string[] { "name" });
                    destRow["current_norm"] = GetFirstRowString(currentProductRow, new string[] { "norm" });
                    // The current product row has no match_score column, so
                    // SetMappingSelectedProduct's normalization adds it and stores 999 for
                    // already-mapped lines.
                    SetMappingSelectedProduct(destRow, currentProductRow, "매핑완료");
                    mappingTable.Rows.Add(destRow);
                    continue;
                }

                DataTable candidates = FindProductCandidates(ocrPname, ocrPnorm, bizMode, ccode);
                if (candidates == null || candidates.Rows.Count == 0)
                {
                    destRow["map_state"] = "미검색";
                    mappingTable.Rows.Add(destRow);
                    continue;
                }

                destRow["candidate_count"] = candidates.Rows.Count;

                // Scores come from FindProductCandidates: 110 for name and norm, 100 for name, 90
                // for name ignoring spaces. Two products with the same name both score at least
                // 100, so nothing is picked and the user must choose.
                DataRow[] exactRows = candidates.Select("match_score >= 100");
                if (exactRows.Length == 1)
                {
                    SetMappingSelectedProduct(destRow, exactRows[0], "자동추천");
                }
                else
                {
                    destRow["map_state"] = "선택필요";
                }

                mappingTable.Rows.Add(destRow);
            }

            return mappingTable;
        }

        /// <summary>
        /// Copies code, code1, name, norm and score from a product row into the preview row and
        /// sets its state label. The product row is normalized first, so rows from different find
        /// windows fill it the same way.
        /// </summary>
        private void SetMappingSelectedProduct(DataRow mapRow, DataRow productRow, string stateText)
        {
            if (mapRow == null || productRow == null)
                return;

            productRow = NormalizeSelectedProductRow(productRow);

            mapRow["selected_pcode"] = GetRowInt(productRow, "code");
            mapRow["selected_code1"] = GetFirstRowString(productRow, new string[] { "code1" });
            mapRow["selected_name"] = GetFirstRowString(productRow, new string[] { "name" });
            mapRow["selected_norm"] = GetFirstRowString(productRow, new string[] { "norm" });
            mapRow["match_score"] = GetRowInt(productRow, "match_score");
            mapRow["map_state"] = stateText;
        }

        /// <summary>
        /// Builds a modal review window in code over the preview table. The grid is read-only, and
        /// changes are made only through the change button or a double-click, which open the
        /// product find window for the selected line. Apply closes with true only when every line
        /// has a product. Cancel or closing returns false, and nothing is written here.
        /// </summary>
        private bool ShowOcrProductMappingReviewWindow(DataTable mappingTable, BizMode bizMode, int ccode)
        {
            Window win = new Window();
            win.Title = "OCR 상품 매핑 확인";
            win.Width = 1100;
            win.Height = 650;
            win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            win.Owner = Window.GetWindow(this);

            DockPanel dock = new DockPanel();
            dock.Margin = new Thickness(10);

            TextBlock txtInfo = new TextBlock();
            txtInfo.Text = "OCR 품목별 매핑 상품을 확인하세요. 자동추천도 바로 저장하지 않고, [적용]을 눌러야 OCR 자료에 반영됩니다.";
            txtInfo.TextWrapping = TextWrapping.Wrap;
            txtInfo.Margin = new Thickness(0, 0, 0, 8);
            DockPanel.SetDock(txtInfo, Dock.Top);
            dock.Children.Add(txtInfo);

            DockPanel searchPanel = new DockPanel();
            searchPanel.Margin = new Thickness(0, 0, 0, 8);
            DockPanel.SetDock(searchPanel, Dock.Top);

            TextBlock txtSearchLabel = new TextBlock();
            txtSearchLabel.Text = "검색";
            txtSearchLabel.VerticalAlignment = VerticalAlignment.Center;
            txtSearchLabel.Margin = new Thickness(0, 0, 6, 0);
            DockPanel.SetDock(txtSearchLabel, Dock.Left);
            searchPanel.Children.Add(txtSearchLabel);

            TextBox txtSearch = new TextBox();
            txtSearch.Height = 24;
            searchPanel.Children.Add(txtSearch);
            dock.Children.Add(searchPanel);

            StackPanel pnlButton = new StackPanel();
            pnlButton.Orientation = Orientation.Horizontal;
            pnlButton.HorizontalAlignment = HorizontalAlignment.Right;
            pnlButton.Margin = new Thickness(0, 8, 0, 0);
            DockPanel.SetDock(pnlButton, Dock.Bottom);

            Button btnChange = new Button();
            btnChange.Content = "선택상품변경";
            btnChange.MinWidth = 110;
            btnChange.Margin = new Thickness(0, 0, 5, 0);
            pnlButton.Children.Add(btnChange);

            Button btnApply = new Button();
            btnApply.Content = "적용";
            btnApply.Width = 80;
            btnApply.Margin = new Thickness(0, 0, 5, 0);
            btnApply.IsDefault = true;
            pnlButton.Children.Add(btnApply);

            Button btnCancel = new Button();
            btnCancel.Content = "취소";
            btnCancel.Width = 80;
            btnCancel.IsCancel = true;
            pnlButton.Children.Add(btnCancel);

            dock.Children.Add(pnlButton);

            DataView dv = mappingTable.DefaultView;
            DataGrid grid = new DataGrid();
            grid.AutoGenerateColumns = false;
            grid.IsReadOnly = true;
            grid.SelectionMode = DataGridSelectionMode.Single;
            grid.ItemsSource = dv;

            grid.Columns.Add(MakeTextColumn("순번", "ocr_seq", 55));
            grid.Columns.Add(MakeTextColumn("OCR상품명", "ocr_pname", 190));
            grid.Columns.Add(MakeTextColumn("OCR규격", "ocr_pnorm", 120));
            grid.Columns.Add(MakeTextColumn("상태", "map_state", 90));
            grid.Columns.Add(MakeTextColumn("후보수", "candidate_count", 65));
            grid.Columns.Add(MakeTextColumn("현재코드", "current_code1", 90));
            grid.Columns.Add(MakeTextColumn("현재상품명", "current_name", 170));
            grid.Columns.Add(MakeTextColumn("매핑코드", "selected_code1", 90));
            grid.Columns.Add(MakeTextColumn("매핑상품명", "selected_name", 190));
            grid.Columns.Add(MakeTextColumn("매핑규격", "selected_norm", 120));

            if (mappingTable.Rows.Count > 0)
                grid.SelectedIndex = 0;

            // Filtering resets the selection to the first visible row so the change action never
            // targets a hidden line.
            txtSearch.TextChanged += delegate(object s, TextChangedEventArgs ev)
            {
                ApplySelectWindowFilter(dv, txtSearch.Text);
                if (grid.Items.Count > 0)
                    grid.SelectedIndex = 0;
            };

            Action changeSelectedProduct = delegate()
            {
                DataRowView drv = grid.SelectedItem as DataRowView;
                if (drv == null)
                {
                    MsgBox.ShowInformation("상품을 변경할 OCR 품목을 선택해 주세요.");
                    return;
                }

                DataRow mapRow = drv.Row;
                int ocrSeq = ToInt(mapRow["ocr_seq"]);
                string ocrName = Convert.ToString(mapRow["ocr_pname"]);
                string ocrNorm = Convert.ToString(mapRow["ocr_pnorm"]);

                DataRow selectedRow = ShowExistingProductFindWindow(ocrSeq, ocrName, ocrNorm, bizMode, ccode);
                if (selectedRow == null)
                    return;

                // Only the in-memory preview row changes. The database is written after Apply by
                // ApplyOcrProductMappingPreview.
                SetMappingSelectedProduct(mapRow, selectedRow, "수동선택");
                grid.Items.Refresh();
            };

            btnChange.Click += delegate(object s, RoutedEventArgs ev)
            {
                changeSelectedProduct();
            };

            grid.MouseDoubleClick += delegate(object s, MouseButtonEventArgs ev)
            {
                changeSelectedProduct();
            };

            btnApply.Click += delegate(object s, RoutedEventArgs ev)
            {
                // Select runs on the table, not the filtered view, so lines hidden by the search
                // box still block Apply while unmapped.
                DataRow[] unmappedRows = mappingTable.Select("selected_pcode <= 0");
                if (unmappedRows.Length > 0)
                {
                    MsgBox.ShowInformation(string.Format("매핑되지 않은 OCR 품목이 {0}건 있습니다.\n[선택상품변경]으로 상품을 지정한 뒤 적용해 주세요.", unmappedRows.Length));
                    return;
                }

                win.DialogResult = true;
            };

            dock.Children.Add(grid);
            win.Content = dock;

            bool? result = win.ShowDialog();
            return (result == true);
        }

        /// <summary>
        /// Builds a fixed-width text column bound by property path to the given DataRowView column.
        /// </summary>
        private DataGridTextColumn MakeTextColumn(string header, string bindingName, double width)
        {
            DataGridTextColumn col = new DataGridTextColumn();
            col.Header = header;
            col.Binding = new Binding(bindingName);
            col.Width = new DataGridLength(width);
            return col;
        }

        /// <summary>
        /// Writes each preview row that has a positive sequence and product, one UPDATE per line.
        /// Unresolved rows are skipped, and the preview's states are not stored.
        /// </summary>
        private void ApplyOcrProductMappingPreview(int ocrMidx, DataTable mappingTable)
        {
            if (mappingTable == null)
                return;

            foreach (DataRow mapRow in mappingTable.Rows)
            {
                int ocrSeq = ToInt(mapRow["ocr_seq"]);
                int selectedPcode = ToInt(mapRow["selected_pcode"]);
                if (ocrSeq <= 0 || selectedPcode <= 0)
                    continue;

                DataRow productRow = CreateProductRowFromMappingPreview(mapRow);
                UpdateOcrProductMapping(ocrMidx, ocrSeq, productRow);
            }
        }

        /// <summary>
        /// Wraps the preview's selected values in a throwaway one-row table with the column names
        /// UpdateOcrProductMapping reads.
        /// </summary>
        private DataRow CreateProductRowFromMappingPreview(DataRow mapRow)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("code", typeof(int));
            dt.Columns.Add("code1", typeof(string));
            dt.Columns.Add("name", typeof(string));
            dt.Columns.Add("norm", typeof(string));
            dt.Columns.Add("match_score", typeof(int));

            DataRow row = dt.NewRow();
            row["code"] = ToInt(mapRow["selected_pcode"]);
            row["code1"] = Convert.ToString(mapRow["selected_code1"]);
            row["name"] = Convert.ToString(mapRow["selected_name"]);
            row["norm"] = Convert.ToString(mapRow["selected_norm"]);
            row["match_score"] = ToInt(mapRow["match_score"]);
            dt.Rows.Add(row);

            return row;
        }

        /// <summary>
        /// Finds products whose name equals the OCR name exactly or with spaces removed, and ranks
        /// them by match_score. The norm only raises the score. For example, OCR "A B" with norm
        /// "1L" scores 110 for product "A B"/"1L", 100 for "A B" with another norm, and 90 for
        /// "AB". The bizMode and ccode arguments do not enter the query, and a blank name returns
        /// null.
        /// </summary>
        private DataTable FindProductCandidates(string ocrName, string ocrNorm, BizMode bizMode, int ccode)
        {
            string orgName = (ocrName ?? string.Empty).Trim();
            string orgNorm = (ocrNorm ?? string.Empty).Trim();

            if (orgName.Length == 0)
                return null;

            string compactOcrName = SqlText(orgName);
            string compactOcrNorm = SqlText(orgNorm);
            string noSpaceOcrName = SqlText(RemoveSpaces(orgName));

            string sql = "";
            sql += "SELECT";
            sql += " p.code";
            sql += " , IFNULL(p.code1, '') AS code1";
            sql += " , IFNULL(p.name, '') AS name";
            sql += " , IFNULL(p.norm, '') AS norm";
            sql += " , IFNULL(p.tax_yn, 0) AS tax_yn";
            sql += " , IFNULL(p.packqty, 0) AS packqty";
            sql += " , IFNULL(p.bowlpackqty, 0) AS bowlpackqty";
            sql += " , CASE";
            sql += string.Format(" WHEN p.name = '{0}' AND IFNULL(p.norm, '') = '{1}' THEN 110", compactOcrName, compactOcrNorm);
            sql += string.Format(" WHEN p.name = '{0}' THEN 100", compactOcrName);
            sql += string.Format(" WHEN REPLACE(p.name, ' ', '') = '{0}' THEN 90", noSpaceOcrName);
            sql += " ELSE 0 END AS match_score";
            sql += " FROM product_m AS p";
            sql += " WHERE IFNULL(p.code, 0) > 0";
            sql += " AND (";
            sql += string.Format(" p.name = '{0}'", compactOcrName);
            sql += string.Format(" OR REPLACE(p.name, ' ', '') = '{0}'", noSpaceOcrName);
            sql += " )";
            sql += " ORDER BY match_score DESC, p.name, p.norm";
            sql += " LIMIT 50";

            return GVar.Db.GetDataTable(sql, true);
        }

        /// <summary>
        /// Returns up to 100 products ordered by name, each with a 0 score, in the same columns as
        /// the candidate query.
        /// </summary>
        private DataTable GetFallbackProductCandidates()
        {
            string sql = "";
            sql += "SELECT p.code, IFNULL(p.code1, '') AS code1, IFNULL(p.name, '') AS name, IFNULL(p.norm, '') AS norm";
            sql += " , IFNULL(p.tax_yn, 0) AS tax_yn, IFNULL(p.packqty, 0) AS packqty, IFNULL(p.bowlpackqty, 0) AS bowlpackqty";
            sql += " , 0 AS match_score";
            sql += " FROM product_m AS p";
            sql += " WHERE IFNULL(p.code, 0) > 0";
            sql += " ORDER BY p.name, p.norm";
            sql += " LIMIT 100";
            return GVar.Db.GetDataTable(sql, true);
        }

        /// <summary>
        /// Shows the candidate picker with a button that falls back to the standard product find
        /// window. With no candidates it goes straight to that window.
        /// </summary>
        private DataRow ShowProductSelectWindow(int ocrSeq, string ocrName, string ocrNorm, DataTable candidates, BizMode bizMode, int ccode)
        {
            if (candidates == null || candidates.Rows.Count == 0)
                return ShowExistingProductFindWindow(ocrSeq, ocrName, ocrNorm, bizMode, ccode);

            string title = string.Format("OCR 상품 매핑 - {0}번", ocrSeq);
            string message = string.Format("OCR 상품명: {0}\nOCR 규격: {1}\n\n후보 중 맞는 상품을 선택하거나, [기존 상품검색]으로 직접 검색하세요.", ocrName, ocrNorm);

            return ShowDataRowSelectWindow(title, message, candidates, delegate()
            {
                return ShowExistingProductFindWindow(ocrSeq, ocrName, ocrNorm, bizMode, ccode);
            });
        }

        private DataRow ShowDataRowSelectWindow(string title, string message, DataTable table)
        {
            return ShowDataRowSelectWindow(title, message, table, null);
        }

        private DataRow ShowDataRowSelectWindow(string title, string message, DataTable table, Func<DataRow> directSearchHandler)
        {
            if (table == null || table.Rows.Count == 0)
            {
                if (directSearchHandler != null)
                    return directSearchHandler();

                return null;
            }

            Window win = new Window();
            win.Title = title;
            win.Width = 820;
            win.Height = 560;
            win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            win.Owner = Window.GetWindow(this);

            DockPanel dock = new DockPanel();
            dock.Margin = new Thickness(10);

            TextBlock txtInfo = new TextBlock();
            txtInfo.Text = message;
            txtInfo.Margin = new Thickness(0, 0, 0, 8);
            txtInfo.TextWrapping = TextWrapping.Wrap;
            DockPanel.SetDock(txtInfo, Dock.Top);
            dock.Children.Add(txtInfo);

            DockPanel searchPanel = new DockPanel();
            searchPanel.Margin = new Thickness(0, 0, 0, 8);
            DockPanel.SetDock(searchPanel, Dock.Top);

            TextBlock txtSearchLabel = new TextBlock();
            txtSearchLabel.Text = "검색";
            txtSearchLabel.VerticalAlignment = VerticalAlignment.Center;
            txtSearchLabel.Margin = new Thickness(0, 0, 6, 0);
            DockPanel.SetDock(txtSearchLabel, Dock.Left);
            searchPanel.Children.Add(txtSearchLabel);

            TextBox txtSearch = new TextBox();
            txtSearch.Height = 24;
            searchPanel.Children.Add(txtSearch);
            dock.Children.Add(searchPanel);

            StackPanel pnlButton = new StackPanel();
            pnlButton.Orientation = Orientation.Horizontal;
            pnlButton.HorizontalAlignment = HorizontalAlignment.Right;
            pnlButton.Margin = new Thickness(0, 8, 0, 0);
            DockPanel.SetDock(pnlButton, Dock.Bottom);

            Button btnOk = new Button();
            btnOk.Content = "선택";
            btnOk.Width = 80;
            btnOk.Margin = new Thickness(0, 0, 5, 0);
            btnOk.IsDefault = true;

            // OCR 읽은 순서/상품 매핑 화면에서는 후보 선택창 안에서 표준 상품검색창을 바로 호출할 수 있게 한다.
            Button btnDirectSearch = null;
            if (directSearchHandler != null)
            {
                btnDirectSearch = new Button();
                btnDirectSearch.Content = "기존 상품검색";
                btnDirectSearch.Width = 110;
                btnDirectSearch.Margin = new Thickness(0, 0, 5, 0);
            }

            Button btnCancel = new Button();
            btnCancel.Content = "취소";
            btnCancel.Width = 80;
            btnCancel.IsCancel = true;

            if (btnDirectSearch != null)
                pnlButton.Children.Add(btnDirectSearch);
            pnlButton.Children.Add(btnOk);
            pnlButton.Children.Add(btnCancel);
            dock.Children.Add(pnlButton);

            DataView dv = table.DefaultView;
            DataGrid grid = new DataGrid();
            grid.AutoGenerateColumns = true;
            grid.IsReadOnly = true;
            grid.SelectionMode = DataGridSelectionMode.Single;
            grid.ItemsSource = dv;
            if (table.Rows.Count > 0)
                grid.SelectedIndex = 0;

            txtSearch.TextChanged += delegate(object s, TextChangedEventArgs ev)
            {
                ApplySelectWindowFilter(dv, txtSearch.Text);
                if (grid.Items.Count > 0)
                    grid.SelectedIndex = 0;
            };

            dock.Children.Add(grid);
            win.Content = dock;

            btnOk.Click += delegate(object s, RoutedEventArgs ev)
            {
                if (grid.SelectedItem != null)
                    win.DialogResult = true;
            };

            // The direct-search result is captured by the click handler and read after ShowDialog
            // returns.
            DataRow directSelectedRow = null;
            if (btnDirectSearch != null)
            {
                btnDirectSearch.Click += delegate(object s, RoutedEventArgs ev)
                {
                    directSelectedRow = directSearchHandler();
                    if (directSelectedRow != null)
                        win.DialogResult = true;
                };
            }

            grid.MouseDoubleClick += delegate(object s, MouseButtonEventArgs ev)
            {
                if (grid.SelectedItem != null)
                    win.DialogResult = true;
            };

            // Select and double-click close with true only when a grid row is selected, so a true
            // result without a direct pick always has a selected row.
            bool? result = win.ShowDialog();
            if (result == true && directSelectedRow != null)
                return directSelectedRow;

            DataRowView drv = grid.SelectedItem as DataRowView;
            if (result == true && drv != null)
                return drv.Row;

            return null;
        }

        /// <summary>
        /// Filters the view on every string column with an OR of LIKE '%text%'. DataView expression
        /// characters are escaped: a quote is doubled and [, % and * are wrapped in brackets. For
        /// example, typing a'b yields [name] LIKE '%a''b%' for each string column. Blank text or no
        /// string columns clears the filter.
        /// </summary>
        private void ApplySelectWindowFilter(DataView view, string text)
        {
            if (view == null)
                return;

            if (string.IsNullOrWhiteSpace(text))
            {
                view.RowFilter = string.Empty;
                return;
            }

            string safeText = text.Replace("'", "''").Replace("[", "[[]").Replace("%", "[%]").Replace("*", "[*]");
            List<string> filters = new List<string>();

            foreach (DataColumn col in view.Table.Columns)
            {
                if (col.DataType == typeof(string))
                    filters.Add(string.Format("[{0}] LIKE '%{1}%'", col.ColumnName, safeText));
            }

            if (filters.Count == 0)
            {
                view.RowFilter = string.Empty;
                return;
            }

            view.RowFilter = string.Join(" OR ", filters.ToArray());
        }

        /// <summary>
        /// Seeds the find window with the OCR name, plus the norm when present. For example, name
        /// "A" and norm "1L" seed "A 1L". Only the first selected row is returned, normalized.
        /// </summary>
        private DataRow ShowExistingProductFindWindow(int ocrSeq, string ocrName, string ocrNorm, BizMode bizMode, int ccode)
        {
            string initFindText = (ocrName ?? string.Empty).Trim();
            if (!string.IsNullOrWhiteSpace(ocrNorm))
                initFindText = (initFindText + " " + ocrNorm.Trim()).Trim();

            DataTable table = ShowExistingProductFindWindow(initFindText, bizMode, ccode);
            if (table == null || table.Rows.Count == 0)
                return null;

            return NormalizeSelectedProductRow(table.Rows[0]);
        }

        /// <summary>
        /// Opens one of three product find windows depending on PC config keys, all with the same
        /// parameters and multi-selection through ShowMuitiFindWindow. bool.Parse throws if a
        /// stored flag is not "True" or "False". The returned table holds the chosen rows, and
        /// callers use row 0.
        /// </summary>
        private DataTable ShowExistingProductFindWindow(string findText, BizMode bizMode, int ccode)
        {
            J3Main.BaseClasses.IFindBox fb = new J3Main.DbObject.ProductTable.DataFind();
            Window owner = Window.GetWindow(this);

            bool isAllowAddNew = true;
            // If the permission check throws, add-new is allowed, so the find window still opens.
            try
            {
                // SaleSaveUC에서 상품검색창에 임의상품 등록 버튼을 띄우는 권한 기준을 재사용
                isAllowAddNew = GVar.Auth.CheckAuth("SaleSaveUC_AllowProdAddNew", bizMode.ToString(), AuthorityType.VIEW_OR_USE);
            }
            catch
            {
                isAllowAddNew = true;
            }

            int sCode = 0;
            // The store code defaults to 0 if reading it from the login user throws.
            try { sCode = GVar.LoginUser.StoreHouseCode; } catch { sCode = 0; }

            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params productParam = new ProductDalvazoFindWindow.Params(string.Empty);
                productParam.Ccode = ccode;
                productParam.BizMode = bizMode;
                productParam.Ocode = GVar.LoginUser.OfficeCode;
                productParam.Scode = sCode;
                productParam.IsGetByBarCode = true;
                productParam.FindText = findText;
                productParam.IsAllowProdAddNew = isAllowAddNew;

                if (GVar.ConfigDB.AddonAllalor == true)
                    productParam.IsAllalorProdSerch = true;

                return J3Main.DbObject.TableBase.ShowMuitiFindWindow(fb, productParam, owner);
            }

            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow.Params productParam = new ProductFindWindow.Params(string.Empty);
                productParam.Ccode = ccode;
                productParam.BizMode = bizMode;
                productParam.Ocode = GVar.LoginUser.OfficeCode;
                productParam.Scode = sCode;
                productParam.IsGetByBarCode = true;
                productParam.FindText = findText;
                productParam.IsAllowProdAddNew = isAllowAddNew;

                if (GVar.ConfigDB.AddonAllalor == true)
                    productParam.IsAllalorProdSerch = true;

                return J3Main.DbObject.TableBase.ShowMuitiFindWindow(fb, productParam, owner);
            }

            ProductInformalFindWindow.Params productInformalParam = new ProductInformalFindWindow.Params(string.Empty);
            productInformalParam.Ccode = ccode;
            productInformalParam.BizMode = bizMode;
            productInformalParam.Ocode = GVar.LoginUser.OfficeCode;
            productInformalParam.Scode = sCode;
            productInformalParam.IsGetByBarCode = true;
            productInformalParam.FindText = findText;
            productInformalParam.IsAllowProdAddNew = isAllowAddNew;

            if (GVar.ConfigDB.AddonAllalor == true)
                productInformalParam.IsAllalorProdSerch = true;

            return J3Main.DbObject.TableBase.ShowMuitiFindWindow(fb, productInformalParam, owner);
        }

        /// <summary>
        /// Adds the standard product columns to the row's own table when missing. The caller's
        /// table gains columns. Blank standard fields are then filled from known alias columns, and
        /// a zero score becomes 999. For example, a row with only pcode 15 and pname "X" ends with
        /// code 15 and name "X".
        /// </summary>
        private DataRow NormalizeSelectedProductRow(DataRow row)
        {
            if (row == null || row.Table == null)
                return row;

            EnsureColumn(row.Table, "code", typeof(int));
            EnsureColumn(row.Table, "code1", typeof(string));
            EnsureColumn(row.Table, "name", typeof(string));
            EnsureColumn(row.Table, "norm", typeof(string));
            EnsureColumn(row.Table, "tax_yn", typeof(int));
            EnsureColumn(row.Table, "packqty", typeof(int));
            EnsureColumn(row.Table, "bowlpackqty", typeof(int));
            EnsureColumn(row.Table, "match_score", typeof(int));

            if (GetRowInt(row, "code") <= 0)
                SetRowValue(row, "code", GetFirstRowInt(row, new string[] { "pcode", "prod_code", "product_code" }));

            if (string.IsNullOrWhiteSpace(GetFirstRowString(row, new string[] { "code1" })))
                SetRowValue(row, "code1", GetFirstRowString(row, new string[] { "pcode1", "barcode", "bcode", "code_1" }));

            if (string.IsNullOrWhiteSpace(GetFirstRowString(row, new string[] { "name" })))
                SetRowValue(row, "name", GetFirstRowString(row, new string[] { "pname", "prod_name", "product_name" }));

            if (string.IsNullOrWhiteSpace(GetFirstRowString(row, new string[] { "norm" })))
                SetRowValue(row, "norm", GetFirstRowString(row, new string[] { "pnorm", "prod_norm", "product_norm" }));

            // A row without a score is treated as a manual pick and stamped 999, above any query
            // score of 110 or less.
            if (GetRowInt(row, "match_score") == 0)
                SetRowValue(row, "match_score", 999);

            return row;
        }

        /// <summary>
        /// Adds the column only when it is missing. Existing columns keep their type.
        /// </summary>
        private void EnsureColumn(DataTable table, string columnName, Type type)
        {
            if (table == null || table.Columns.Contains(columnName))
                return;
            table.Columns.Add(columnName, type);
        }

        /// <summary>
        /// Writes the value only if the column exists, storing null as DBNull.
        /// </summary>
        private void SetRowValue(DataRow row, string columnName, object value)
        {
            if (row == null || row.Table == null || !row.Table.Columns.Contains(columnName))
                return;

            if (value == null)
                row[columnName] = DBNull.Value;
            else
                row[columnName] = value;
        }

        /// <summary>
        /// Returns the first positive int among the named columns. For example, pcode 0 and
        /// prod_code 12 give 12.
        /// </summary>
        private int GetFirstRowInt(DataRow row, string[] columnNames)
        {
            if (row == null || columnNames == null)
                return 0;

            foreach (string colName in columnNames)
            {
                if (row.Table != null && row.Table.Columns.Contains(colName))
                {
                    int value = ToInt(row[colName]);
                    if (value > 0)
                        return value;
                }
            }

            return 0;
        }

        /// <summary>
        /// Matches an OCR line by ocr_seq, or by d_seq when ocr_seq is 0, the same key as
        /// read_d_seq. For example, 3 matches ocr_seq 3, or ocr_seq 0 with d_seq 3. A non-positive
        /// sequence adds a condition that matches nothing.
        /// </summary>
        private string BuildOcrSeqWhereSql(int ocrSeq)
        {
            if (ocrSeq <= 0)
                return " AND 1 = 0";

            // ocr_seq가 있으면 그 값으로, 없으면 d_seq로 OCR 품목을 찾는다.
            return string.Format(" AND (IFNULL(ocr_seq, 0) = {0} OR (IFNULL(ocr_seq, 0) = 0 AND IFNULL(d_seq, 0) = {0}))", ocrSeq);
        }

        /// <summary>
        /// Stores the product code and name on the OCR line. For the special placeholder product
        /// name, the OCR-read name and norm are kept so the slip later shows what was read.
        /// Otherwise the catalog name and norm are copied. This UPDATE has no slip-link condition,
        /// so callers refuse registered lines first.
        /// </summary>
        private void UpdateOcrProductMapping(int ocrMidx, int ocrSeq, DataRow productRow)
        {
            int pcode = GetRowInt(productRow, "code");
            string pname = GetFirstRowString(productRow, new string[] { "name" });
            string pnorm = GetFirstRowString(productRow, new string[] { "norm" });
            bool isInformalProduct = string.Equals((pname ?? string.Empty).Trim(), "임의상품", StringComparison.Ordinal);

            string sql = "";
            sql += "UPDATE ocr_d SET";
            sql += string.Format(" pcode = {0}", pcode);

            if (isInformalProduct)
            {
                sql += " , pname = IFNULL(NULLIF(ocr_pname, ''), '임의상품')";
                sql += " , pnorm = IFNULL(NULLIF(ocr_pnorm, ''), '')";
            }
            else
            {
                sql += string.Format(" , pname = '{0}'", SqlText(pname));
                sql += string.Format(" , pnorm = '{0}'", SqlText(pnorm));
            }

            sql += string.Format(" , data_updated = NOW(), data_updater = {0}", GVar.LoginUser.UserCode);
            sql += string.Format(" WHERE midx = {0}", ocrMidx);
            sql += BuildOcrSeqWhereSql(ocrSeq);

            GVar.Db.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Resets pcode, pname and pnorm, but only on lines not yet linked to a slip detail.
        /// </summary>
        private void ClearOcrProductMapping(int ocrMidx, int ocrSeq)
        {
            string sql = "";
            sql += "UPDATE ocr_d SET";
            sql += " pcode = 0";
            sql += " , pname = ''";
            sql += " , pnorm = ''";
            sql += string.Format(" , data_updated = NOW(), data_updater = {0}", GVar.LoginUser.UserCode);
            sql += string.Format(" WHERE midx = {0}", ocrMidx);
            sql += BuildOcrSeqWhereSql(ocrSeq);
            sql += " AND IFNULL(d_midx, 0) = 0"; // 이미 전표가 등록된 품목은 변경 금지

            GVar.Db.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Counts product_m rows for the code, which ExecuteScalar returns as text. Non-positive
        /// codes return false without a query.
        /// </summary>
        private bool IsProductExists(int pcode)
        {
            if (pcode <= 0)
                return false;

            string count = GVar.Db.ExecuteScalar(string.Format("SELECT COUNT(*) FROM product_m WHERE code = {0}", pcode), false);
            return (ToInt(count) > 0);
        }

        /// <summary>
        /// Registers every unregistered line of the document.
        /// </summary>
        private int RegisterOcrReadingToSlip(int ocrMidx, BizMode bizMode, int ccode, string compName, string dealdateText)
        {
            return RegisterOcrReadingToSlip(ocrMidx, bizMode, ccode, compName, dealdateText, null);
        }

        /// <summary>
        /// Creates one buy or sale slip from the unregistered OCR lines, optionally only
        /// targetSeqs, and returns the new slip midx, or 0 after an error message. Lines with no
        /// product or zero quantity are skipped and counted. A failed validation, insert or link
        /// throws and rolls back the whole slip. The customer's VAT method is read once and reused
        /// for every line.
        /// </summary>
        private int RegisterOcrReadingToSlip(int ocrMidx, BizMode bizMode, int ccode, string compName, string dealdateText, IList<int> targetSeqs)
        {
            DataTable ocrRows = GetOcrReadingRows(ocrMidx, targetSeqs);
            if (ocrRows == null || ocrRows.Rows.Count == 0)
            {
                MsgBox.ShowInformation("등록할 OCR 품목이 없습니다.");
                return 0;
            }

            DateTime dealdate;
            // An unparsable OCR date falls back to today rather than blocking registration.
            if (!DateTime.TryParse(dealdateText, out dealdate))
                dealdate = DateTime.Today;

            // BizMode 0 writes buy_m/buy_d and stamps the OCR master with slip_type 1. Anything
            // else uses the sale tables and slip_type 2.
            string mstTableName = ((int)bizMode == 0) ? "buy_m" : "sale_m";
            string detTableName = ((int)bizMode == 0) ? "buy_d" : "sale_d";
            int ocrSlipType = ((int)bizMode == 0) ? 1 : 2;

            SaleMstTable dbMst = new SaleMstTable(GVar.Db, bizMode);
            SaleDetTable dbDet = new SaleDetTable(GVar.Db, bizMode);

            int resultMidx = 0;
            int insertCount = 0;
            int skipCount = 0;

            try
            {
                // Everything from the master insert to the OCR link updates goes through GVar.Db
                // between this statement and COMMIT or ROLLBACK.
                GVar.Db.ExecuteNonQuery("START TRANSACTION");

                DataRow mstRow = CreateSlipMasterRow(dbMst, mstTableName, bizMode, ccode, dealdate);
                if (mstRow == null)
                    throw new Exception("전표 마스터 생성 실패");

                resultMidx = GetRowInt(mstRow, "midx");
                if (resultMidx <= 0)
                    throw new Exception("전표 마스터번호 생성 실패");

                int? customerVatType = null;

                foreach (DataRow ocrRow in ocrRows.Rows)
                {
                    int pcode = GetRowInt(ocrRow, "pcode");
                    double qty = GetRowDouble(ocrRow, "qty");

                    // A line with no product or zero quantity is counted as skipped rather than
                    // failing, so the rest of the slip can still be created.
                    if (pcode <= 0 || qty == 0)
                    {
                        skipCount++;
                        continue;
                    }

                    DataRow detRow = CreateSlipDetailRow(dbDet, detTableName, mstRow, bizMode, ccode, dealdate, ocrRow, ref customerVatType);
                    if (detRow == null)
                    {
                        skipCount++;
                        continue;
                    }

                    if (!dbDet.IsValidInput(SaveMode.ADDNEW, detRow))
                    {
                        string message = dbDet.LastInvalidErrMessage;
                        if (string.IsNullOrEmpty(message))
                            message = "전표 상세 유효성 검사 실패";
                        throw new Exception(message);
                    }

                    if (!((TableBase)dbDet).InsertRow(detRow, mstRow, true))
                        throw new Exception("전표 상세 저장 실패");

                    int ocrSeq = GetRowInt(ocrRow, "ocr_seq");
                    if (ocrSeq <= 0)
                        throw new Exception("OCR 품목 순번을 확인할 수 없습니다.");

                    // The slip sequence links the OCR line to its slip detail. A value that is not
                    // positive aborts the whole slip with the four values in the message.
                    int slipSeq = GetInsertedSlipSeq(detRow, detTableName, resultMidx);
                    if (slipSeq <= 0)
                        throw new Exception(string.Format("전표 상세 순번을 확인할 수 없습니다.\nocrMidx={0}, ocrSeq={1}, slipMidx={2}, slipSeq={3}", ocrMidx, ocrSeq, resultMidx, slipSeq));

                    UpdateOcrRegisterLink(ocrMidx, ocrSeq, ocrSlipType, resultMidx, slipSeq);
                    insertCount++;
                }

                // Aborts when every line was skipped, so an empty slip master is rolled back
                // instead of committed.
                if (insertCount <= 0)
                    throw new Exception("전표로 등록된 OCR 품목이 없습니다. 상품코드와 수량을 확인해 주세요.");

                // Marks the OCR master as registered. After this its slip_type is 1 or 2, so the
                // state-3 guards block further mapping edits.
                UpdateOcrMasterRegisterLink(ocrMidx, ocrSlipType, ccode, dealdate, resultMidx);

                GVar.Db.ExecuteNonQuery("COMMIT");
            }
            catch (Exception ee)
            {
                try { GVar.Db.ExecuteNonQuery("ROLLBACK"); }
                catch { }
                MsgBox.ShowError(ee.Message);
                return 0;
            }


            // Success text counts inserted lines, notes a partial selection, and reports skipped
            // lines.
            string okMessage = string.Format("OCR 자료 {0}건을 {1} 전표로 등록했습니다.", insertCount, (((int)bizMode == 0) ? "매입" : "매출"));
            if (targetSeqs != null && targetSeqs.Count > 0)
                okMessage += "\n선택한 OCR 품목만 전표등록했습니다.";
            if (skipCount > 0)
                okMessage += string.Format("\n등록 제외 품목: {0}건", skipCount);
            MsgBox.ShowInformation(okMessage);
            return resultMidx;
        }

        /// <summary>
        /// Builds and inserts the slip master. The query with WHERE 1 = 0 returns only the table's
        /// columns, plus helper columns. The key is made nullable because a new row has no midx
        /// until inserted. The caller reads midx from this row after the insert and aborts if it is
        /// not positive. A failed validation or insert throws.
        /// </summary>
        private DataRow CreateSlipMasterRow(SaleMstTable dbMst, string mstTableName, BizMode bizMode, int ccode, DateTime dealdate)
        {
            string sql = string.Format("SELECT m.*, 0 AS is_new, '' AS data_updater_name, '' AS data_creator_name FROM {0} AS m WHERE 1 = 0", mstTableName);
            DataTable dt = GVar.Db.GetDataTable(sql, true);
            if (dt == null)
                return null;

            try
            {
                GVar.Db.CreateTablePrimaryKey(dt, new string[] { dbMst.KeyField });
                dt.Columns[dbMst.KeyField].AllowDBNull = true;
            }
            catch { }

            DataRow row = dbMst.GetNewRow(dt);
            if (row == null)
                return null;

            // Each value is written only if the column exists, so the same code serves both buy_m
            // and sale_m.
            SetValueIfColumnExists(row, "is_new", 1);
            SetValueIfColumnExists(row, "dealdate", dealdate);
            SetValueIfColumnExists(row, "ccode", ccode);
            SetValueIfColumnExists(row, "ocode", GVar.LoginUser.OfficeCode);
            SetValueIfColumnExists(row, "receipt_yn", false);
            SetValueIfColumnExists(row, "receipt_date", DBNull.Value);
            SetValueIfColumnExists(row, "acnt_stat", 0);
            SetValueIfColumnExists(row, "remarks", "OCR 리딩자료 등록");
            SetValueIfColumnExists(row, "input_type", DataInputPath.BASIC);
            SetValueIfColumnExists(row, "data_created", DateTime.Now);
            SetValueIfColumnExists(row, "data_creator", GVar.LoginUser.UserCode);
            SetValueIfColumnExists(row, "data_updated", DateTime.Now);
            SetValueIfColumnExists(row, "data_updater", GVar.LoginUser.UserCode);

            if (!dbMst.IsValidInput(SaveMode.ADDNEW, row))
            {
                string message = dbMst.LastInvalidErrMessage;
                if (string.IsNullOrEmpty(message))
                    message = "전표 마스터 유효성 검사 실패";
                throw new Exception(message);
            }

            if (!dbMst.InsertRow(row, true))
                throw new Exception("전표 마스터 저장 실패");

            return row;
        }

        /// <summary>
        /// Builds one slip detail row from an OCR line. The OCR name and norm come first and the
        /// catalog fills them when blank. Tax type, pack sizes, codes, unit and buy price come from
        /// the product. The amounts come from the OCR line unless they must be calculated.
        /// </summary>
        private DataRow CreateSlipDetailRow(SaleDetTable dbDet, string detTableName, DataRow mstRow, BizMode bizMode, int ccode, DateTime dealdate, DataRow ocrRow, ref int? customerVatType)
        {
            string sql = string.Format("SELECT * FROM {0} WHERE 1 = 0", detTableName);
            DataTable dt = GVar.Db.GetDataTable(sql, true);
            if (dt == null)
                return null;

            DataRow row = dbDet.GetNewRow(dt);
            if (row == null)
                return null;

            int pcode = GetRowInt(ocrRow, "pcode");
            DataRow productRow = GetProductRowForOcr(pcode);

            double qty = GetRowDouble(ocrRow, "qty");
            double price = GetRowDouble(ocrRow, "price");
            double amount = GetRowDouble(ocrRow, "amount");
            double vat = GetRowDouble(ocrRow, "vat");
            double total = GetRowDouble(ocrRow, "total");

            string pname = GetFirstRowString(ocrRow, new string[] { "pname", "ocr_pname" });
            string pnorm = GetFirstRowString(ocrRow, new string[] { "pnorm", "ocr_pnorm" });

            int taxYn = 0;
            int packqty = 0;
            int bowlpackqty = 0;

            if (productRow != null)
            {
                if (string.IsNullOrWhiteSpace(pname))
                    pname = GetFirstRowString(productRow, new string[] { "name" });

                if (string.IsNullOrWhiteSpace(pnorm))
                    pnorm = GetFirstRowString(productRow, new string[] { "norm" });

                taxYn = GetRowInt(productRow, "tax_yn");
                packqty = GetRowInt(productRow, "packqty");
                bowlpackqty = GetRowInt(productRow, "bowlpackqty");

                SetValueIfColumnExists(row, "pcode1", GetFirstRowString(productRow, new string[] { "code1" }));
                SetValueIfColumnExists(row, "pcode2", GetFirstRowString(productRow, new string[] { "code2" }));
                SetValueIfColumnExists(row, "unit_det", GetFirstRowString(productRow, new string[] { "unit" }));
                SetValueIfColumnExists(row, "buyprice", GetRowDouble(productRow, "buyprice"));
            }

            // Amounts are calculated only when the OCR gave neither supply amount nor VAT but did
            // give quantity and price, and the pcode is above 1. For example, qty 3 and price 1000
            // give calcAmount 3000, rounded to OptAmtDecNum places away from zero. GetAmtVatTot
            // then derives amount, VAT and total from the product's tax type and the customer's
            // VAT method.
            if (amount == 0 && vat == 0 && qty != 0 && price != 0 && pcode > 1)
            {
                if (productRow == null)
                    throw new Exception("OCR 품목의 상품 과면세 정보를 확인할 수 없습니다.");

                // The customer's vattype is read once per slip. A missing customer, a non-numeric
                // value, or a value outside 0–3 throws and rolls back the slip.
                if (customerVatType == null)
                {
                    object vatTypeText = GVar.Db.ExecuteScalar(string.Format("SELECT vattype FROM customers WHERE code = {0}", ccode), false);
                    int customerVatTypeNo;
                    if (ccode <= 0 || vatTypeText == null || vatTypeText == DBNull.Value || !int.TryParse(Convert.ToString(vatTypeText), out customerVatTypeNo) || customerVatTypeNo < 0 || customerVatTypeNo > 3)
                        throw new Exception("OCR 거래처의 부가세 계산방법을 확인할 수 없습니다.");

                    customerVatType = customerVatTypeNo;
                }

                double calcAmount = Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);

                FnPrice.GetAmtVatTot(calcAmount, (TaxType)taxYn, (TaxCalculateType)customerVatType.Value, out amount, out vat, out total, 0, bizMode);
            }

            double boxQty;
            double bowlQty;
            double pceQty;

            // Splits the quantity into box, bowl and piece counts using the product's pack sizes,
            // which are 0 when no product row was found.
            GMod.CalculateQtyToBox(qty, packqty, bowlpackqty, out boxQty, out bowlQty, out pceQty);

            SetValueIfColumnExists(row, "midx", GetRowInt(mstRow, "midx"));
            SetValueIfColumnExists(row, "ccode", ccode);
            SetValueIfColumnExists(row, "ocode", GVar.LoginUser.OfficeCode);
            SetValueIfColumnExists(row, "dealdate", dealdate);
            SetValueIfColumnExists(row, "slip_type", 0);
            SetValueIfColumnExists(row, "pcode", pcode);
            SetValueIfColumnExists(row, "pname", pname);
            SetValueIfColumnExists(row, "pnorm", pnorm);
            SetValueIfColumnExists(row, "qty", qty);
            SetValueIfColumnExists(row, "price", price);
            SetValueIfColumnExists(row, "sup_amt", amount);
            SetValueIfColumnExists(row, "vat", vat);
            SetValueIfColumnExists(row, "dc", 0D);
            SetValueIfColumnExists(row, "tot_amt", total);
            SetValueIfColumnExists(row, "tax_type", taxYn);
            SetValueIfColumnExists(row, "tax_yn", taxYn);
            // Zero pack sizes are stored as DBNull rather than 0.
            SetValueIfColumnExists(row, "packqty", packqty == 0 ? (object)DBNull.Value : packqty);
            SetValueIfColumnExists(row, "bowlpackqty", bowlpackqty == 0 ? (object)DBNull.Value : bowlpackqty);
            SetValueIfColumnExists(row, "box_qty", boxQty);
            SetValueIfColumnExists(row, "bowl_qty", bowlQty);
            SetValueIfColumnExists(row, "pce_qty", pceQty);
            SetValueIfColumnExists(row, "scode", GVar.LoginUser.StoreHouseCode);
            SetValueIfColumnExists(row, "charge_code", GVar.LoginUser.UserCode);
            SetValueIfColumnExists(row, "gcode", 0);
            SetValueIfColumnExists(row, "input_type", DataInputPath.BASIC);
            SetValueIfColumnExists(row, "data_created", DateTime.Now);
            SetValueIfColumnExists(row, "data_creator", GVar.LoginUser.UserCode);
            SetValueIfColumnExists(row, "data_updated", DateTime.Now);
            SetValueIfColumnExists(row, "data_updater", GVar.LoginUser.UserCode);

            return row;
        }

        private DataTable GetOcrReadingRows(int ocrMidx)
        {
            return GetOcrReadingRows(ocrMidx, null);
        }

        /// <summary>
        /// Returns only lines not yet linked to a slip, ordered by display sequence, with pname and
        /// norm swapped to the OCR values for the special placeholder product. targetSeqs narrows
        /// the result with the same ocr_seq-or-d_seq rule as BuildOcrSeqWhereSql. For example, 3, 3
        /// and 0 give "IN (3)". A list with no positive values adds no filter.
        /// </summary>
        private DataTable GetOcrReadingRows(int ocrMidx, IList<int> targetSeqs)
        {
            string sql = "";
            sql += "SELECT CASE WHEN IFNULL(d.ocr_seq, 0) > 0 THEN d.ocr_seq ELSE d.d_seq END AS ocr_seq";
            sql += " , IFNULL(d.d_seq, 0) AS d_seq";
            sql += " , IFNULL(d.pcode, 0) AS pcode";
            sql += " , CASE WHEN IFNULL(d.pname, '') = '임의상품' THEN IFNULL(NULLIF(d.ocr_pname, ''), IFNULL(d.pname, '')) ELSE IFNULL(d.pname, '') END AS pname";
            sql += " , CASE WHEN IFNULL(d.pname, '') = '임의상품' THEN IFNULL(NULLIF(d.ocr_pnorm, ''), IFNULL(d.pnorm, '')) ELSE IFNULL(d.pnorm, '') END AS pnorm";
            sql += " , IFNULL(d.ocr_pname, '') AS ocr_pname";
            sql += " , IFNULL(d.ocr_pnorm, '') AS ocr_pnorm";
            sql += " , IFNULL(d.price, 0) AS price";
            sql += " , IFNULL(d.amount, 0) AS amount";
            sql += " , IFNULL(d.vat, 0) AS vat";
            sql += " , IFNULL(d.qty, 0) AS qty";
            sql += " , IFNULL(d.total, 0) AS total";
            sql += " FROM ocr_d AS d";
            sql += string.Format(" WHERE d.midx = {0}", ocrMidx);
            sql += " AND IFNULL(d.d_midx, 0) = 0"; // 아직 전표등록되지 않은 OCR 품목만 등록

            if (targetSeqs != null && targetSeqs.Count > 0)
            {
                string seqList = string.Join(",", targetSeqs.Where(x => x > 0).Distinct().Select(x => x.ToString()).ToArray());
                if (!string.IsNullOrEmpty(seqList))
                    sql += string.Format(" AND (d.ocr_seq IN ({0}) OR (IFNULL(d.ocr_seq, 0) = 0 AND d.d_seq IN ({0})))", seqList);
            }

            sql += " ORDER BY CASE WHEN IFNULL(d.ocr_seq, 0) > 0 THEN d.ocr_seq ELSE d.d_seq END";
            return GVar.Db.GetDataTable(sql, true);
        }

        /// <summary>
        /// Looks up the product together with its product_d row for the login office. A pcode that
        /// is not positive, or a product without an office row, gives null.
        /// </summary>
        private DataRow GetProductRowForOcr(int pcode)
        {
            if (pcode <= 0)
                return null;

            string sql = "";
            sql += "SELECT";
            sql += " p.code";
            sql += " , IFNULL(p.code1, '') AS code1";
            sql += " , IFNULL(p.code2, '') AS code2";
            sql += " , IFNULL(p.name, '') AS name";
            sql += " , IFNULL(p.norm, '') AS norm";
            sql += " , IFNULL(p.tax_yn, 0) AS tax_yn";
            sql += " , IFNULL(p.packqty, 0) AS packqty";
            sql += " , IFNULL(p.bowlpackqty, 0) AS bowlpackqty";
            sql += " , IFNULL(p.unit, '') AS unit";
            sql += " , IFNULL(pd.buyprice, 0) AS buyprice";
            sql += " FROM product_m AS p";
            sql += " INNER JOIN product_d AS pd on p.code = pd.pcode";
            sql += string.Format(" WHERE p.code = {0}", pcode);
            sql += string.Format(" AND pd.ocode = {0}", GVar.LoginUser.OfficeCode);
            DataTable dt = GVar.Db.GetDataTable(sql, true);
            if (dt != null && dt.Rows.Count > 0)
                return dt.Rows[0];

            return null;
        }

        /// <summary>
        /// Links one OCR line to its slip detail. Any non-positive identifier throws, which rolls
        /// back the registration. d_seq is overwritten with the slip sequence, so a line whose
        /// ocr_seq is 0 is afterwards identified and displayed by that slip sequence.
        /// </summary>
        private void UpdateOcrRegisterLink(int ocrMidx, int ocrSeq, int ocrSlipType, int slipMidx, int slipSeq)
        {
            if (ocrMidx <= 0 || ocrSeq <= 0 || slipMidx <= 0 || slipSeq <= 0)
                throw new Exception(string.Format("OCR 전표 연결값 오류\nocrMidx={0}, ocrSeq={1}, slipMidx={2}, slipSeq={3}", ocrMidx, ocrSeq, slipMidx, slipSeq));

            string sql = "";
            sql += "UPDATE ocr_d SET";
            sql += string.Format(" d_midx = {0}", slipMidx);
            sql += string.Format(" , d_seq = {0}", slipSeq);
            sql += string.Format(" , data_updated = NOW(), data_updater = {0}", GVar.LoginUser.UserCode);
            sql += string.Format(" WHERE midx = {0}", ocrMidx);
            sql += BuildOcrSeqWhereSql(ocrSeq);
            GVar.Db.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Stamps the master with the slip type, the slip midx, the customer and the date used, as
        /// yyyy-MM-dd. The master then counts as registered and leaves state 3.
        /// </summary>
        private void UpdateOcrMasterRegisterLink(int ocrMidx, int ocrSlipType, int ccode, DateTime dealdate, int slipMidx)
        {
            string sql = "";
            sql += "UPDATE ocr_m SET";
            sql += string.Format(" slip_type = {0}", ocrSlipType);
            sql += string.Format(" , d_midx = {0}", slipMidx);
            sql += string.Format(" , ccode = {0}", ccode);
            sql += string.Format(" , dealdate = '{0}'", dealdate.ToString("yyyy-MM-dd"));
            sql += string.Format(" , data_updated = NOW(), data_updater = {0}", GVar.LoginUser.UserCode);
            sql += string.Format(" WHERE midx = {0}", ocrMidx);
            GVar.Db.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Gets the sequence of the inserted detail from the row's seq, then d_seq, and otherwise
        /// from the highest seq stored for the slip. That fallback holds because lines are inserted
        /// one at a time into the same new slip.
        /// </summary>
        private int GetInsertedSlipSeq(DataRow detRow, string detTableName, int midx)
        {
            int seq = GetRowInt(detRow, "seq");
            if (seq > 0)
                return seq;

            seq = GetRowInt(detRow, "d_seq");
            if (seq > 0)
                return seq;

            return GetLastSlipSeq(detTableName, midx);
        }

        /// <summary>
        /// Returns the highest seq in the slip, or 0 when it has no detail rows.
        /// </summary>
        private int GetLastSlipSeq(string detTableName, int midx)
        {
            string sql = string.Format("SELECT IFNULL(MAX(seq), 0) FROM {0} WHERE midx = {1}", detTableName, midx);
            string lastSeq = GVar.Db.ExecuteScalar(sql, false);
            return ToInt(lastSeq);
        }

        /// <summary>
        /// Converts the value to the column's type before assigning. Strings, bools, dates and
        /// enums are handled explicitly, and everything else goes through ChangeType. For example,
        /// "3" into an int column stores 3. If conversion throws, the raw value is assigned, and
        /// the DataRow may still reject it. Missing columns are ignored, and null becomes DBNull.
        /// </summary>
        private void SetValueIfColumnExists(DataRow row, string columnName, object value)
        {
            if (row == null || row.Table == null || !row.Table.Columns.Contains(columnName))
                return;

            if (value == null || value == DBNull.Value)
            {
                row[columnName] = DBNull.Value;
                return;
            }

            DataColumn col = row.Table.Columns[columnName];
            Type colType = Nullable.GetUnderlyingType(col.DataType) ?? col.DataType;

            try
            {
                if (colType == typeof(string))
                    row[columnName] = Convert.ToString(value);
                else if (colType == typeof(bool))
                    row[columnName] = Convert.ToBoolean(value);
                else if (colType == typeof(DateTime))
                    row[columnName] = Convert.ToDateTime(value);
                else if (colType.IsEnum)
                    row[columnName] = Enum.ToObject(colType, value);
                else
                    row[columnName] = Convert.ChangeType(value, colType, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                row[columnName] = value;
            }
        }

        /// <summary>
        /// Returns the first non-blank value among the named columns, in order. Missing columns and
        /// DBNull are skipped, and nothing found gives "".
        /// </summary>
        private string GetFirstRowString(DataRow row, string[] columnNames)
        {
            if (row == null || row.Table == null || columnNames == null)
                return string.Empty;

            foreach (string colName in columnNames)
            {
                if (row.Table.Columns.Contains(colName))
                {
                    object cellValue = row[colName];
                    if (cellValue != null && cellValue != DBNull.Value)
                    {
                        string cellText = Convert.ToString(cellValue);
                        if (!string.IsNullOrWhiteSpace(cellText))
                            return cellText;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Missing columns give 0. Values go through ToInt's text parse, so "3.0" or 3.5 also give
        /// 0.
        /// </summary>
        private int GetRowInt(DataRow row, string columnName)
        {
            if (row == null || row.Table == null || !row.Table.Columns.Contains(columnName))
                return 0;
            return ToInt(row[columnName]);
        }

        private double GetRowDouble(DataRow row, string columnName)
        {
            if (row == null || row.Table == null || !row.Table.Columns.Contains(columnName))
                return 0;
            return ToDouble(row[columnName]);
        }

        /// <summary>
        /// Parses the value's text as an int, with 0 for null, DBNull or unparsable text. For
        /// example, "12" gives 12 and "12.5" gives 0.
        /// </summary>
        private int ToInt(object value)
        {
            if (value == null || value == DBNull.Value)
                return 0;

            int parsed;
            if (int.TryParse(Convert.ToString(value), out parsed))
                return parsed;
            return 0;
        }

        /// <summary>
        /// Parses with the invariant culture first and then the current one. Null, DBNull and
        /// unparsable values give 0.
        /// </summary>
        private double ToDouble(object value)
        {
            if (value == null || value == DBNull.Value)
                return 0;

            double parsed;
            if (double.TryParse(Convert.ToString(value), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out parsed))
                return parsed;
            if (double.TryParse(Convert.ToString(value), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out parsed))
                return parsed;
            return 0;
        }

        /// <summary>
        /// Doubles backslashes and single quotes for embedding in a quoted SQL literal. For
        /// example, a'b becomes a''b. Null becomes "".
        /// </summary>
        private string SqlText(string text)
        {
            if (text == null)
                return string.Empty;
            return text.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Applies SqlText, then escapes % and _ with a backslash so LIKE matches them literally.
        /// For example, 50% becomes 50\%.
        /// </summary>
        private string SqlLikeText(string text)
        {
            if (text == null)
                return string.Empty;

            return SqlText(text)
                .Replace("%", "\\%")
                .Replace("_", "\\_");
        }

        /// <summary>
        /// Removes only spaces and tabs, matching the REPLACE of spaces on the database side.
        /// </summary>
        private string RemoveSpaces(string text)
        {
            if (text == null)
                return string.Empty;
            return text.Replace(" ", "").Replace("\t", "");
        }

        /// <summary>
        /// Keeps digits only, so dashes and spaces in a business number are ignored.
        /// </summary>
        private string NormalizeBizNo(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return string.Empty;

            return new string(text.Where(char.IsDigit).ToArray());
        }

        /// <summary>
        /// Reads a cell from a row view as text. A missing column, DBNull or no row gives "".
        /// </summary>
        private string GetString(DataRowView rowView, string columnName)
        {
            if (rowView == null || rowView.Row == null || !rowView.Row.Table.Columns.Contains(columnName))
                return string.Empty;

            object cellValue = rowView[columnName];
            if (cellValue == null || cellValue == DBNull.Value)
                return string.Empty;

            return Convert.ToString(cellValue);
        }
        #endregion

        #region OCR 읽은 자료 그리드 이벤트
        /// <summary>
        /// The read grid saves its layout on column change, on mouse leave and on double-click.
        /// </summary>
        private void dataGrid2_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            this.dataGrid_d_read.MjSaveLayout();
        }

        private void dataGrid2_MouseLeave(object sender, MouseEventArgs e)
        {
            this.dataGrid_d_read.MjSaveLayout();
        }

        /// <summary>
        /// A double-click on a read line also opens the product change for the focused line.
        /// </summary>
        private void dataGrid2_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.dataGrid_d_read.MjSaveLayout();
            ChangeSelectedOcrProductMapping();
        }
        #endregion
        #region 등록 상세 자료 그리드 이벤트
        /// <summary>
        /// The registered-detail grid only saves its layout on these events.
        /// </summary>
        private void dataGrid3_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            this.dataGrid_d.MjSaveLayout();
        }

        private void dataGrid3_MouseLeave(object sender, MouseEventArgs e)
        {
            this.dataGrid_d.MjSaveLayout();
        }

        private void dataGrid3_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.dataGrid_d.MjSaveLayout();
        }
        #endregion

        /// <summary>
        /// Saves the date-type choice right away, so the next open starts with the same filter
        /// basis.
        /// </summary>
        private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_cfgForm.SetValue("OCR_cmbDateType", this.cmbDateType.SelectedIndex.ToString());
        }
    }
}

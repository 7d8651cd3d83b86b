/*
 * Builds a month-by-month production report and binds it to a grid. RefreshSheet builds a WHERE
 * clause from the office, storehouse, date range and product filters, and GetSqlSelect runs a
 * UNION query with monthly sums. RefreshSheet then pivots those sums into ExpandoObject rows with
 * one key per month: one production line per finished product and one usage line per product and
 * material pair. It rebuilds one grid column per month to match those keys. Most selection and
 * find handlers rerun the query by clicking btnQuery. dataview_CellMerge limits cell merging to
 * rows of the same product.
 */
using MjLib;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjWpfControls;
using J3Main.Modules;
using J3Main.DbObject;
using DevExpress.Xpf.Grid;
using System.Linq;
using System.Dynamic;
using System.ComponentModel;

namespace J3Main
{
    /// <summary>
    /// MakeMonthProductReportUC.xaml에 대한 상호 작용 논리
    /// </summary>

    [DesignTimeVisible(false)]
    public partial class MakeMonthProductReportUC : MdiChildCommon
    {
        /// <summary>
        /// Cleared and rebuilt on every refresh. Each row is an ExpandoObject, so month keys chosen
        /// at run time can be added next to the fixed fields and bound as grid columns.
        /// </summary>
        private List<ExpandoObject> dynamicRows = new List<ExpandoObject>();
        /// <summary>
        /// Records only the month columns that RefreshSheet added, so the next refresh removes
        /// those and leaves the columns declared in XAML untouched.
        /// </summary>
        private List<GridColumn> dynamicMonthColumns = new List<GridColumn>();

        HashSet<string> mergeColumns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private List<GridColumn> cols = new List<GridColumn>();
        private int idxGubun = -1;
        /// <summary>
        /// Raw query result, with one row per product, storehouse and month, plus material for
        /// usage rows. The pivot reads it for quantities and for name and spec lookups.
        /// </summary>
        private DataTable m_dtTable = null; //---바인딩되는 data.table
        /// <summary>
        /// The form config is keyed by the type name, and the grid config is keyed by that config's
        /// ID, so the form config must be created first.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// Created in the constructor with its own config under the form ID plus "_FindSetup", and
        /// closed explicitly in Window_Closing.
        /// </summary>
        private FindSetupWindow m_FindSetupWindow;
        private BomMode m_BomMode;

        public MakeMonthProductReportUC()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before any combo, finder or grid
            // setup runs.
            if (!base.LoadedCommon(this.m_cfgForm))
            {
                base.Close();
                return;
            }


            // Both combos get an ALL item at index 0. RefreshSheet adds a filter only when the
            // index is above 0. The storehouse list starts from the login user's office and is
            // refilled in cmbOffice_SelectionChanged.
            FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""),
                FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);

            FillComboBoxUtil.Fill(this.cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""),
                FillComboBoxUtil.TopItemType.ALL, null);

            // A PC-level setting picks which product finder parameters to use. bool.Parse accepts
            // only "True" or "False", case-insensitive. Every branch enables multi-select, which
            // is what fills fbProduct.ResultMutiCode for RefreshSheet.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                var param = new ProductDalvazoFindWindow.Params("");
                param.IsAllowMultiSelect = true;
                param.IsMultiQtyView = false;
                this.fbProduct.Parms = param;
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                var param = new ProductFindWindow.Params("");
                param.IsAllowMultiSelect = true;
                param.IsMultiQtyView = false;
                this.fbProduct.Parms = param;
            }
            else
            {
                var param = new ProductInformalFindWindow.Params("");
                param.IsAllowMultiSelect = true;
                param.IsMultiQtyView = false;
                this.fbProduct.Parms = param;
            }

            // Registers the searchable fields with their SQL column names, operators and captions,
            // then LoadRecentSetting restores the user's last choice.
            m_FindSetupWindow.AddA("p.code1", "제품코드", FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("p.name", "제품명", FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("p.norm", "제품규격", FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("p.remarks", "제품비고", FindSetupWindow.OperatorType.LIKE, true);

            m_FindSetupWindow.AddA("a.pscode", "원재료코드", FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("p2.name", "원재료명", FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("p2.norm", "원재료규격", FindSetupWindow.OperatorType.LIKE, true);

            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this.Owner;

            InitSpread();
        }
        private void InitSpread()
        {
            // VIEW style with SUM custom summaries, so numeric columns get totals.
            this.dataGrid1.SetMjStyle(this.m_cfgGrid, this,
                MjDataGrid.MjDataGridStyle.VIEW,
                MjDataGrid.CustomSummaryType.SUM, true);
            // The total column uses the configured quantity decimal count, the same count
            // RefreshSheet uses for the month columns.
            this.dataGrid1.SetColumnTypeNumber("total", GVar.ConfigDB.OptQtyDecNum);
        }
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The permission check runs after rendering, and the window closes if the user lacks
            // view-or-use rights.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE)) { Close(); return; }
        }
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // The find setup window is closed before the form settings and grid layout are saved.
            this.m_FindSetupWindow.Close();

            base.ClosingCommon(this.m_cfgForm);
            this.dataGrid1.MjSaveLayout();
        }
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            #region 단축키 처리
            // F5 runs the query, F7 prints, F8 exports to Excel and Escape closes, each only with
            // no modifier keys. Setting Handled stops the key from reaching focused controls.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnExcel);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    break;
            }
            #endregion
        }
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing requires the print permission, or an information message is shown instead.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            // Prints in landscape with the window title and the login office name as the header.
            MjDataGridPrintContent printOption = new MjDataGridPrintContent();
            printOption.Header.Title = this.Title;
            printOption.Header.LeftText = GVar.LoginUser.OfficeName;
            printOption.IsLandscape = true;
            dataGrid1.PrintDialog(printOption);
        }
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(this.dataGrid1); //--엑셀내리기
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            base.Close();
        }
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        /// <summary>
        /// Clears the grid and its old month columns, queries, pivots the result into dynamicRows,
        /// adds one column per month, then binds production lines before usage lines for each
        /// product. Every exit path closes the wait dialog and restores the cursor.
        /// </summary>
        private void RefreshSheet()
        {
            // Turns the query's month text into "yyyy-MM". Text with a dash and at least seven
            // characters keeps its first seven. Six characters "YYYYMM" become "YYYY-MM". Anything
            // else, or blank, gives null, and the row is skipped.
            Func<string, string> NormalizeYyyymm = (raw) =>
            {
                if (string.IsNullOrWhiteSpace(raw)) return null;
                raw = raw.Trim();

                // 이미 "yyyy-MM" 형태면 그대로
                if (raw.Contains("-") && raw.Length >= 7)
                    return raw.Substring(0, 7);

                // "yyyyMM" 형태면 변환
                if (raw.Length == 6)
                    return raw.Substring(0, 4) + "-" + raw.Substring(4, 2);

                return null;
            };

            this.m_dtTable = null; //---바인딩되는 data.table
            this.dataGrid1.ItemsSource = null;
            // Format conditions are cleared along with the data, so none remain from the previous
            // binding.
            this.dataview.FormatConditions.Clear();

            this.Cursor = Cursors.Wait;
            WaitDialog waitDialog = new WaitDialog(base.Owner, Properties.Resources.Str04546);
            this.dataGrid1.ItemsSource = null;

            // --- 기존에 추가된 동적 컬럼 제거
            foreach (var c in dynamicMonthColumns.ToList())
            {
                // Removes last run's month columns, so a narrower date range leaves no stale
                // columns and a rerun adds no duplicates.
                this.dataGrid1.Columns.Remove(c);
            }
            dynamicMonthColumns.Clear();
            dynamicRows.Clear();

            //------------ WHERE -------------------
            string sqlWhere = " AND m.pcode <> 1";
            sqlWhere += " AND m.makemode = 0";

            // Index 0 is the ALL item, so only a specific selection narrows by office or
            // storehouse.
            if (this.cmbOffice.SelectedIndex > 0)
                sqlWhere += " AND m.ocode = " + this.cmbOffice.SelectedValue?.ToString();
            if (cmbStoreHouses.SelectedIndex > 0)
                sqlWhere += " AND m.scode = " + this.cmbStoreHouses.SelectedValue?.ToString();

            DateTime d1 = Convert.ToDateTime(this.dtpDate.Text1);
            DateTime d2 = Convert.ToDateTime(this.dtpDate.Text2);

            // Widens the picked dates to whole months. The start becomes the first of its month,
            // and the end becomes the first of the next month as an exclusive bound. The whole
            // last day, with any time part, is included. Example: a range ending on any day of a
            // 30-day month ends at "< the 1st of the next month".
            DateTime d1_f = new DateTime(d1.Year, d1.Month, 1);
            DateTime d2_t = new DateTime(d2.Year, d2.Month, DateTime.DaysInMonth(d2.Year, d2.Month));

            sqlWhere += string.Format(" AND m.dealdate >= '{0:yyyy-MM-dd}' AND m.dealdate < '{1:yyyy-MM-dd}'", d1_f, d2_t.AddDays(1));

            //---제품명--------
            if (!string.IsNullOrEmpty(this.fbProduct.ResultMutiCode))
            {
                sqlWhere += string.Format(" AND m.pcode {0}", this.fbProduct.ResultMutiCode);
            }
            else if (!string.IsNullOrEmpty(this.fbProduct.Code) && int.TryParse(this.fbProduct.Code, out var tmpCode) && tmpCode > 0)
            {
                sqlWhere += " AND m.pcode = " + this.fbProduct.Code;
            }
            else if (!string.IsNullOrEmpty(this.fbProduct.Text))
            {
                sqlWhere += " AND m.pcode IN (SELECT code FROM product_m WHERE name LIKE '" + this.fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "')";
            }

            if (!string.IsNullOrEmpty(sqlWhere))
                sqlWhere = " WHERE" + sqlWhere.Substring(4);

            // Puts product, storehouse, gubun and month in order in the DataTable. The screen
            // order is set again later from dynamicRows.
            string sql = GetSqlSelect(sqlWhere) + " ORDER BY pcode_m, sname_m, gubun, yyyymm";

            if (this.m_dtTable != null) this.m_dtTable.Dispose();
            this.m_dtTable = GVar.Db.GetDataTable(sql);

            // With no rows, the message is shown and the method returns. The grid stays unbound,
            // and the old month columns are already gone.
            if (this.m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
                waitDialog.Close();
                this.Cursor = Cursors.Arrow;
                return;
            }

            // =========================
            // (C) 월 컬럼 키 구성: Month_yyyy_MM 형태
            // =========================
            DateTime start = Convert.ToDateTime(dtpDate.Text1);
            DateTime end = Convert.ToDateTime(dtpDate.Text2);

            var monthKeys = new List<string>();
            for (DateTime dt = new DateTime(start.Year, start.Month, 1); dt <= end; dt = dt.AddMonths(1))
                monthKeys.Add("Month_" + dt.ToString("yyyy_MM")); // FieldName은 안전하게 언더바 처리. Header는 표시용(yyyy-MM로 바꿈)

            // =========================
            // (D) 생산량 합계(품목코드 + 월) → 값
            // =========================
            var prodPivot = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);

            // A deferred query. It is enumerated again when the production lines are built.
            var prodRows = m_dtTable.AsEnumerable().Where(r => string.Equals(r.Field<string>("gubun"), "생산량", StringComparison.OrdinalIgnoreCase));

            foreach (DataRow r in prodRows)
            {
                var pcode_m = r.Field<string>("pcode_m") ?? "";
                var ymRaw = r.Field<string>("yyyymm");
                var ym = NormalizeYyyymm(ymRaw);
                if (ym == null) continue;

                var monthKey = "Month_" + ym.Replace("-", "_"); // 월키를 yyyy_MM 형태로 통일
                // Months outside the key list are dropped, so every pivot value has a matching
                // column.
                if (!monthKeys.Contains(monthKey)) continue;

                string key = pcode_m + "|" + monthKey;
                // A null sum counts as zero.
                var qty = r.Field<double?>("qty_m") ?? 0.0;

                if (prodPivot.ContainsKey(key)) prodPivot[key] += qty;
                else prodPivot[key] = qty;
            }

            // =========================
            // (E) 사용량 합계(품목코드 + 월) → 값
            // =========================
            var useRows = m_dtTable.AsEnumerable().Where(r => string.Equals(r.Field<string>("gubun"), "사용량", StringComparison.OrdinalIgnoreCase));

            // Key is "pcode_m|pcode_d|Month_yyyy_MM", so each material under a product keeps its
            // own monthly totals, again summed over storehouses.
            var usePivot = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);

            foreach (DataRow r in useRows)
            {
                string pcode_m = r.Field<string>("pcode_m") ?? "";
                // A null material code becomes "", so this key matches the pairs built for the
                // usage lines below.
                string pcode_d = r.IsNull("pcode_d") ? "" : (r.Field<string>("pcode_d") ?? "");
                var ymRaw = r.Field<string>("yyyymm");
                var ym = NormalizeYyyymm(ymRaw);
                if (ym == null) continue;

                var monthKey = "Month_" + ym.Replace("-", "_"); // 월키를 yyyy_MM 형태로 통일
                if (!monthKeys.Contains(monthKey)) continue;

                string key = pcode_m + "|" + pcode_d + "|" + monthKey;
                var qty = r.Field<double?>("qty_d") ?? 0.0;

                if (usePivot.ContainsKey(key)) usePivot[key] += qty;
                else usePivot[key] = qty;
            }

            // =========================
            // (F) 생산량 라인 생성
            // =========================
            foreach (var pcode in prodRows.Select(r => r.Field<string>("pcode_m")).Distinct().OrderBy(x => x))
            {
                dynamic row = new ExpandoObject();
                IDictionary<string, object> rowValues = (IDictionary<string, object>)row;
                row.pcode_m = pcode;
                row.pname_m = m_dtTable.AsEnumerable().FirstOrDefault(r => r.Field<string>("pcode_m") == pcode)?.Field<string>("pname_m") ?? "";
                row.norm_m = m_dtTable.AsEnumerable().FirstOrDefault(r => r.Field<string>("pcode_m") == pcode)?.Field<string>("norm_m") ?? "";
                row.gubun = "생산량";
                row.pcode_d = "";
                row.pname_d = "";
                row.norm_d = "";

                double total = 0;

                foreach (var m in monthKeys)
                {
                    string key = pcode + "|" + m;
                    // A month with no sum or a zero sum gets null, so the cell shows blank. Every
                    // month key is still set on every row, and the total adds only nonzero months.
                    if (prodPivot.TryGetValue(key, out var v) && v != 0)
                    {
                        rowValues[m] = v;
                        total += v;
                    }
                    else
                    {
                        rowValues[m] = null;
                    }
                }
                row.total = total;

                dynamicRows.Add(row);
            }

            // =========================
            // (G) 사용량 라인 생성
            // =========================
            foreach (var g in useRows.Select(r => new { p = r.Field<string>("pcode_m"), pd = r.IsNull("pcode_d") ? "" : (r.Field<string>("pcode_d") ?? "") }).Distinct())
            {
                dynamic row = new ExpandoObject();
                IDictionary<string, object> rowValues = (IDictionary<string, object>)row;
                row.pcode_m = g.p;
                row.pname_m = m_dtTable.AsEnumerable().FirstOrDefault(r => r.Field<string>("pcode_m") == g.p)?.Field<string>("pname_m") ?? "";
                row.norm_m = m_dtTable.AsEnumerable().FirstOrDefault(r => r.Field<string>("pcode_m") == g.p)?.Field<string>("norm_m") ?? "";

                row.gubun = "사용량";
                row.pcode_d = g.pd;
                // Material name and spec come from the first row matching both codes. They fall
                // back to "" when no row matches.
                row.pname_d = m_dtTable.AsEnumerable().FirstOrDefault(r => r.Field<string>("pcode_m") == g.p && !r.IsNull("pcode_d") && r.Field<string>("pcode_d") == g.pd)?.Field<string>("pname_d") ?? "";
                row.norm_d = m_dtTable.AsEnumerable().FirstOrDefault(r => r.Field<string>("pcode_m") == g.p && !r.IsNull("pcode_d") && r.Field<string>("pcode_d") == g.pd)?.Field<string>("norm_d") ?? "";

                double total = 0;

                foreach (var m in monthKeys)
                {
                    string key = g.p + "|" + g.pd + "|" + m;
                    if (usePivot.TryGetValue(key, out var v) && v != 0)
                    {
                        rowValues[m] = v;
                        total += v;
                    }
                    else
                    {
                        rowValues[m] = null;
                    }
                }
                row.total = total;

                dynamicRows.Add(row);
            }

            // === 숫자 보강: 월 컬럼 값들을 double로 강제 파싱 (문자열/콤마/공백 대비) ===
            foreach (var m in monthKeys)
            {
                foreach (IDictionary<string, object> d in dynamicRows)
                {
                    if (!d.ContainsKey(m)) continue;

                    object rv = d[m];
                    if (rv == null || rv == DBNull.Value) { d[m] = null; continue; }

                    if (rv is double || rv is float || rv is int || rv is long || rv is decimal)
                    {
                        d[m] = Convert.ToDouble(rv);
                        continue;
                    }

                    string s = rv as string;
                    if (s != null)
                    {
                        s = s.Trim().Replace(",", "");
                        double x;
                        if (double.TryParse(s, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out x))
                            d[m] = x;
                        else
                            d[m] = null;
                        continue;
                    }

                    // 혹시 다른 타입(예: long이 아닌 문자 등) 들어오면 최후 시도
                    try
                    {
                        string ss = rv.ToString().Trim().Replace(",", "");
                        double x;
                        if (double.TryParse(ss, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out x))
                            d[m] = x;
                        else
                            d[m] = null;
                    }
                    catch { d[m] = null; }
                }
            }

            foreach (var m in monthKeys)
            {
                // Skips a month whose field name already exists on a column, compared
                // case-insensitively, so a column declared in XAML is never duplicated.
                if (this.dataGrid1.Columns.Any(c => string.Equals(c.FieldName, m, StringComparison.OrdinalIgnoreCase))) continue;
                GridColumn col = new GridColumn();
                // "Month_yyyy_MM" is shown as "yyyy-MM". The field name stays unique and free of
                // dashes.
                col.Header = m.Replace("Month_", "").Replace("_", "-");   // 표시는 yyyy-MM
                col.FieldName = m;                                        // 내부키는 유니크
                col.Width = 80; // 기본폭
                col.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                // Month columns never merge, whatever dataview_CellMerge decides.
                col.AllowCellMerge = false;

                try { col.UnboundType = DevExpress.Data.UnboundColumnType.Decimal; } catch { }

                // 숫자 표시/포맷
                string mask, fmt;
                // Example: with 2 decimals the mask is "###,###,###,##0.00" and the display format
                // is "N2". With 0 they are "###,###,###,##0" and "N0".
                if (GVar.ConfigDB.OptQtyDecNum > 0)
                {
                    mask = "###,###,###,##0." + new string('0', GVar.ConfigDB.OptQtyDecNum);
                    fmt = "N" + GVar.ConfigDB.OptQtyDecNum.ToString();
                }
                else
                {
                    mask = "###,###,###,##0";
                    fmt = "N0";
                }
                col.EditSettings = new DevExpress.Xpf.Editors.Settings.TextEditSettings
                {
                    DisplayFormat = fmt,
                    Mask = mask,
                    MaskType = DevExpress.Xpf.Editors.MaskType.Numeric,
                    HorizontalContentAlignment = DevExpress.Xpf.Editors.Settings.EditSettingsHorizontalAlignment.Right,
                };
                this.dataGrid1.Columns.Add(col);
                // Recorded so the next refresh removes this column.
                dynamicMonthColumns.Add(col);
            }

            // 화면 표시: 생산량 라인 먼저, 그 다음 사용량 라인
            var bound = dynamicRows
                .OrderBy(r => ((IDictionary<string, object>)r).ContainsKey("pcode_m") ? (string)((IDictionary<string, object>)r)["pcode_m"] : "")
                .ThenBy(r => (((IDictionary<string, object>)r).ContainsKey("gubun") && ((IDictionary<string, object>)r)["gubun"]?.ToString() == "생산량") ? 0 : 1)
                .ToList();

            // The grid reads ExpandoObject keys as field names, so pcode_m, gubun, total and the
            // month keys bind to their columns.
            this.dataGrid1.ItemsSource = bound;

            if (this.m_dtTable.Rows.Count > 0)
                this.dataGrid1.View.Focus();

            if (this.m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }

            waitDialog.Close();
            this.dataGrid1.Focus();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Builds a UNION ALL of production and material usage, summed per product, storehouse and
        /// month, with DATE_FORMAT giving "yyyy-MM". The production part fills the material columns
        /// with empty text and a null qty_d so the column lists line up. Both parts use the same
        /// WHERE on alias m, so the filters apply to the production header table in both.
        /// </summary>
        private string GetSqlSelect(string sWHERE)
        {
            string sqlOrder = string.Empty;

            sqlOrder = "SELECT '생산량' AS gubun, DATE_FORMAT(m.dealdate, '%Y-%m') AS yyyymm,";
            sqlOrder += " s.name AS sname_m, p.code1 AS pcode_m, p.name AS pname_m, p.norm AS norm_m, SUM(m.qty) AS qty_m,";
            sqlOrder += " '' AS pcode_d, '' AS pname_d, '' AS norm_d, null AS qty_d";
            sqlOrder += " FROM makelist_m AS m";
            sqlOrder += " INNER JOIN product_m AS p ON m.pcode = p.code";
            sqlOrder += " INNER JOIN storehouses AS s ON m.scode = s.code";
            sqlOrder += " " + sWHERE;
            sqlOrder += " GROUP BY p.code1, s.code, DATE_FORMAT(m.dealdate, '%Y-%m')";

            // When the hide-material box is checked, only production rows come back, so
            // RefreshSheet builds no usage lines.
            if (!chkHideMaterial.IsChecked.Value)
            {
                sqlOrder += " UNION ALL";
                sqlOrder += " SELECT '사용량' AS gubun, DATE_FORMAT(m.dealdate, '%Y-%m') AS yyyymm,";
                sqlOrder += " s.name AS sname_m, pm.code1 AS pcode_m, pm.name AS pname_m, pm.norm AS norm_m, SUM(m.qty) AS qty_m,";
                sqlOrder += " pd.code1 AS pcode_d, pd.name AS pname_d, pd.norm AS norm_d, SUM(d.qty) AS qty_d";
                sqlOrder += " FROM makelist_d AS d";
                // Usage starts from the detail table and joins its header, and the same product
                // table is joined twice: pm for the finished product and pd for the material.
                sqlOrder += " LEFT JOIN makelist_m AS m ON d.midx = m.midx";
                sqlOrder += " LEFT JOIN product_m AS pm ON m.pcode = pm.code";
                sqlOrder += " LEFT JOIN product_m AS pd ON d.pcode = pd.code";
                sqlOrder += " INNER JOIN storehouses AS s ON m.scode = s.code";
                sqlOrder += " " + sWHERE;
                sqlOrder += " GROUP BY pm.code1, s.code, pd.code1, DATE_FORMAT(m.dealdate, '%Y-%m')";
            }

            return sqlOrder;
        }

        /// <summary>
        /// Reruns the query through the button's click event, the same path as a user click.
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No removed items means the first selection while the combo is being filled, so no
            // query runs then. The other SelectionChanged handlers use the same guard.
            if (e.RemovedItems.Count == 0) return;
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Reruns the query after any find, whether or not it succeeded.
        /// </summary>
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbMkListYn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void txtFind_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            // Opens the field setup dialog anchored to its button.
            m_FindSetupWindow.ShowDialog(this.btnFindSetup);
        }

        private void cmbBomListSeq_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Only the listed columns may merge, and only between rows with the same non-blank product
        /// code and equal non-null values. Since rows are sorted by product, merged blocks never
        /// cross product groups. Example: two usage lines of one product merge their gubun cells,
        /// but the production line's gubun differs, so it stays separate.
        /// </summary>
        private void dataview_CellMerge(object sender, CellMergeEventArgs e)
        {
            if (e.Column == null) return;
            if (e.Column.FieldName != "sname_m"
                && e.Column.FieldName != "norm_m"
                && e.Column.FieldName != "gubun"
                && e.Column.FieldName != "pcode_d"
                && e.Column.FieldName != "pname_d"
                && e.Column.FieldName != "norm_d")
            {
                // 명시적으로 병합하지 않도록 설정
                e.Merge = false;
                return;
            }
                
            // Starts from no merge, so every early return below leaves the cells unmerged.
            e.Merge = false;

            // Grid는 TableView의 Grid 속성으로 접근
            var tv = sender as TableView;
            var gridControl = tv?.Grid;
            if (gridControl == null) { e.Handled = true; return; }

            // Negative handles are not data rows, so they are never merged.
            if (e.RowHandle1 < 0 || e.RowHandle2 < 0) { e.Handled = true; return; }

            var r1 = gridControl.GetRow(e.RowHandle1) as System.Collections.Generic.IDictionary<string, object>;
            var r2 = gridControl.GetRow(e.RowHandle2) as System.Collections.Generic.IDictionary<string, object>;
            if (r1 == null || r2 == null) { e.Handled = true; return; }

            // ★생산량 그룹 key
            string k1 = (r1.ContainsKey("pcode_m") && r1["pcode_m"] != null) ? r1["pcode_m"].ToString().Trim() : "";
            // Codes are trimmed and compared case-insensitively. A blank code on either row blocks
            // the merge.
            string k2 = (r2.ContainsKey("pcode_m") && r2["pcode_m"] != null) ? r2["pcode_m"].ToString().Trim() : "";

            if (string.IsNullOrWhiteSpace(k1) || string.IsNullOrWhiteSpace(k2)
                || !string.Equals(k1, k2, StringComparison.OrdinalIgnoreCase))
            {
                e.Merge = false;
                e.Handled = true;
                return;
            }

            if (e.CellValue1 == null || e.CellValue2 == null) { e.Merge = false; }
            else { e.Merge = object.Equals(e.CellValue1, e.CellValue2); }

            e.Handled = true;
        }

        /// <summary>
        /// Reruns first, because GetSqlSelect reads the checkbox, then hides or shows gubun and the
        /// material columns to match the rows returned.
        /// </summary>
        private void chkHideMaterial_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshSheet();

            if (chkHideMaterial.IsChecked == true)
            {
                col_gubun.Visible = false;
                col_pcode_d.Visible = false;
                col_pname_d.Visible = false;
                col_norm_d.Visible = false;
            }
            else
            {
                col_gubun.Visible = true;
                col_pcode_d.Visible = true;
                col_pname_d.Visible = true;
                col_norm_d.Visible = true;
            }
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;


            // Refills the storehouse list for the chosen office and leaves ALL selected. No query
            // runs until the user asks for one.
            FillComboBoxUtil.Fill(this.cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice.SelectedValue.ToString()), ""),
                FillComboBoxUtil.TopItemType.ALL, null);

        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;


        }
    }
}

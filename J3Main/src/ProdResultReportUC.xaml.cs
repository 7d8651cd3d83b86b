/*
 * Shows production results per work order. RefreshSheet builds a SQL query from the filter
 * controls, runs it, and passes the rows to SetDtTable. SetDtTable folds each order's result rows
 * into one grid row with up to three sets of step columns. Filter choices are stored in m_cfgForm
 * and read back on load, and most filter changes run the query again by raising the query button's
 * click. m_dtTable is the shared state: refresh rebuilds it, the grid binds to it, and barcode
 * printing reads the selected rows from it to print lot labels for orders whose first step has
 * work_state 2.
 */
#region

using System;
using System.Data;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using DevExpress.XtraReports.UI;
using J3Main.BaseClasses.Report;
using J3Main.DbObject;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.Modules;
using System.Drawing.Printing;

#endregion

namespace J3Main
{
    /// <summary>
    ///     ProdResultReportUC.xaml에 대한 상호 작용 논리.
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class ProdResultReportUC : MdiChildCommon
    {
        /// <summary>
        /// Table with one row per order, bound to the grid. It stays null until a query returns at
        /// least one row. Each refresh clears it, and it is replaced by a new clone only when the
        /// new query returns rows. After an empty result the grid is therefore rebound to the
        /// emptied previous table.
        /// </summary>
        private DataTable m_dtTable;

        /// <summary>
        /// Per-user form settings keyed by this class name. They hold the saved filter selections
        /// and the expander state.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings keyed by the form config's ID. Because of that key, they can only
        /// be created after m_cfgForm exists.
        /// </summary>
        private IConfigManager m_cfgGrid;

        public ProdResultReportUC()
        {
            InitializeComponent();
            // Must run before the grid config line, whose key comes from m_cfgForm.GetID().
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Common load handling runs against the form config. A false result closes the window
            // before any control is filled.
            if (LoadedCommon(m_cfgForm) == false)
            {
                Close();
                return;
            }

            // Moves the start date to day 1 of its month. For example, day 17 gives AddDays(1 -
            // 17) = AddDays(-16), which lands on day 1.
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);
            // Moves the end date to the last day of its month: add a month, then subtract that
            // later date's day number. Day 10 of a 30-day month becomes day 10 of the next month,
            // minus 10 days gives day 30. Day 31 plus a month clamps to day 28 of a 28-day month,
            // and minus 28 days gives back day 31.
            dtpDate.SelectedDate2 = dtpDate.SelectedDate2.AddMonths(1).AddDays(-(dtpDate.SelectedDate2.AddMonths(1).Day));

            // Two PC config flags choose which product finder the find box opens, and the first
            // flag takes precedence. Every variant allows multi-select, which is why RefreshSheet
            // must handle ResultMutiCode as well as a single Code.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                ProductDalvazoFindWindow.Params paramInfo = new ProductDalvazoFindWindow.Params(""); paramInfo.IsAllowMultiSelect = true; paramInfo.IsMultiQtyView = false;
                fbProduct.Parms = paramInfo;
            }
            else
            {
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == true)
                {
                    ProductInformalFindWindow.Params paramInfo = new ProductInformalFindWindow.Params(""); paramInfo.IsAllowMultiSelect = true; paramInfo.IsMultiQtyView = false;
                    fbProduct.Parms = paramInfo;
                }
                else
                {
                    ProductFindWindow.Params paramInfo = new ProductFindWindow.Params(""); paramInfo.IsAllowMultiSelect = true; paramInfo.IsMultiQtyView = false;
                    fbProduct.Parms = paramInfo;
                }
            }

            // Fills the category combo with an "all" item on top and reselects the saved value,
            // defaulting to "-1". RefreshSheet treats index 0 as no filter.
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProductCategory", "-1"));

            FillComboBoxUtil.Fill(cmbEquip, EquipTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbEquip", "0"));

            // The saved value is an index, not a code. RefreshSheet maps index n > 0 to
            // order_state n - 1.
            cmbMkListYn.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbMkListYn", "0"));
            FillComboBoxUtil.Fill(cmbMftType, MakeFtMstTable.GetFillComboBoxData_Britetia(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbMftType", "-1"));
            // Restores the expanded state that the expander handlers store as "True" or "False".
            expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", false.ToString()));

            // Grid setup runs last, after m_cfgGrid exists and the filters are filled.
            InitSpread();
        }

        private void InitSpread()
        {

            // Applies the stored user layout from m_cfgGrid together with the standard grid style.
            dataGrid1.SetMjStyle(
                m_cfgGrid            //rowsELeMentConfig
                , this               //wnd
                , MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL             //eStyle
                , MjWpfControls.MjDataGrid.CustomSummaryType.None                    //eCustomSummaryType
                );

            // Number formatting for quantity columns, using the quantity decimal places from the
            // DB config. Apart from order_qty, these columns do not come from the query;
            // SetDtTable adds them to m_dtTable.
            dataGrid1.SetColumnTypeNumber("order_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("mkqty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("order_qty_1", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("prod_qty_1", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("bad_qty_1", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("order_qty_2", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("prod_qty_2", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("bad_qty_2", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("order_qty_3", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("prod_qty_3", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("bad_qty_3", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);


            // Sums of the same quantity columns for each group. RefreshSheet groups the grid by
            // order_no, so each order gets subtotals.
            dataGrid1.AddGroupSummary("order_qty", GVar.ConfigDB.OptQtyDecNum, false, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddGroupSummary("mkqty", GVar.ConfigDB.OptQtyDecNum, false, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddGroupSummary("order_qty_1", GVar.ConfigDB.OptQtyDecNum, false, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddGroupSummary("prod_qty_1", GVar.ConfigDB.OptQtyDecNum, false, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddGroupSummary("bad_qty_1", GVar.ConfigDB.OptQtyDecNum, false, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddGroupSummary("order_qty_2", GVar.ConfigDB.OptQtyDecNum, false, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddGroupSummary("prod_qty_2", GVar.ConfigDB.OptQtyDecNum, false, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddGroupSummary("bad_qty_2", GVar.ConfigDB.OptQtyDecNum, false, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddGroupSummary("order_qty_3", GVar.ConfigDB.OptQtyDecNum, false, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddGroupSummary("prod_qty_3", GVar.ConfigDB.OptQtyDecNum, false, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddGroupSummary("bad_qty_3", GVar.ConfigDB.OptQtyDecNum, false, DevExpress.Data.SummaryItemType.Sum);


            // Grand totals over all rows of the same quantity columns.
            dataGrid1.AddTotalSummary("order_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("mkqty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("order_qty_1", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("prod_qty_1", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("bad_qty_1", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("order_qty_2", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("prod_qty_2", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("bad_qty_2", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("order_qty_3", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("prod_qty_3", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("bad_qty_3", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);

        }

        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            // The collapsed and expanded handlers both save the current state, so whichever fires
            // last is what Window_Loaded restores.
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }
        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        /// <summary>
        /// Runs after the content is first rendered. A user without view-or-use permission for this
        /// class name has the window closed here.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 자신의 메뉴를 볼 권한이 없으면 창을 닫는다.
            if (!GVar.Auth.CheckAuth(
                GetType().Name
                , AuthorityType.VIEW_OR_USE
                , false
                , true
                , true)
                )
            {
                Close();
                return;
            }

        }

        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            // Saves the form settings (including filter choices) and the grid layout on close, so
            // the next open restores them.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Function-key shortcuts act only when no modifier is held. Each one clicks its button
            // and marks the key as handled so nothing else processes it.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;

                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;

                case Key.F9:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint_Barcode);
                        e.Handled = true;
                    }
                    break;

                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs its own permission. Without it, an information message is shown and
            // nothing prints.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            MjDataGridPrintContent param = new MjDataGridPrintContent();

            param.Header.Title = Title;
            param.Header.LeftText = GVar.LoginUser.OfficeName;

            // Landscape layout, to fit the three sets of step columns.
            param.IsLandscape = true;

            dataGrid1.PrintDialog(param, false);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(
                dataGrid1                                  //grid
                );
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Wait cursor while the query runs synchronously on the UI thread.
            Cursor = Cursors.Wait;
            RefreshSheet();
            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Prepares text for use inside a single-quoted SQL literal. Backslashes are doubled first,
        /// then single quotes are doubled. For example, O'Ne\x becomes O''Ne\\x. Null becomes an
        /// empty string.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        private void RefreshSheet()
        {
            DataTable dtTable = null;

            string strQuery = string.Empty;
            string innerQuery = string.Empty;

            // Empties the previous result before the new query. If the new query returns no rows,
            // this emptied table is what the grid shows.
            if (m_dtTable != null)
            {
                m_dtTable.Clear();
            }

            // Unbinds the grid while the data is rebuilt.
            dataGrid1.ItemsSource = null;
            // Selects one row per order and result step. Because prod_result is inner joined,
            // orders with no result rows never appear. order_lot joins order_no and orderseq with
            // "_L", so order 1001 with orderseq 2 gives "1001_L2". coloryn is always 1.
            strQuery = "SELECT";
            strQuery += " a.midx,";
            strQuery += " a.order_no, a.orderseq AS main_orderseq,";
            strQuery += " p.code1 AS pcode1,";
            strQuery += " p.name AS pname,";
            strQuery += " p.norm AS pnorm,";
            strQuery += " a.order_qty,";
            // The first eight characters of order_dt, read as yyyyMMdd, are reformatted as
            // yyyy-MM-dd. The plan columns join the date with hour and minute cast to integers, so
            // hour "09" and minute "05" show as 9 and 5.
            strQuery += " a.order_state, DATE_FORMAT(SUBSTR(a.order_dt, 1, 8), '%Y-%m-%d') AS orderdate,";
            strQuery += " CONCAT(b.plandate, ' ', CAST(b.plan_hour AS signed INTEGER), '시 ', CAST(b.plan_minute AS signed INTEGER), '분') AS plan_hour_s,";
            strQuery += " CONCAT(b.plandate_end, ' ', CAST(b.plan_hour_end AS signed INTEGER), '시 ', CAST(b.plan_minute_end AS signed INTEGER), '분') AS plan_hour_e,";
            strQuery += " e.equip_name,";
            strQuery += " r.orderseq, r.order_qty AS order_qty_result, r.prod_qty, r.bad_qty, r.los_weight, r.start_dtm, r.end_dtm, r.work_state";
            strQuery += " , a.orderseq as orderseq_o, CONCAT(a.order_no, '_L', a.orderseq) AS order_lot, 1 AS coloryn, b.color_name,";
            strQuery += " a.nightyn";


            strQuery += " FROM prod_order AS a";
            strQuery += " INNER JOIN prodplan_mmdd AS b ON a.plan_midx = b.midx";
            strQuery += " INNER JOIN product_m AS p ON a.code = p.code";
            strQuery += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";
            strQuery += " INNER JOIN equip AS e ON a.equip_code = e.equip_code";
            strQuery += " INNER JOIN prod_result AS r ON a.midx = r.order_midx";

            // Every condition is appended with a leading " AND". Substring(4) strips the first one
            // so the rest can follow "WHERE". Both the inner query and the outer query depend on
            // this prefix.
            string strWhere = string.Empty;


            // With no multi-selection, a positive product code filters by exact code. Otherwise,
            // non-empty text filters by name with LIKE, which adds no wildcards, so the whole name
            // must match unless the user typed % or _.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null) // 단일 선택
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    strWhere += " AND p.code = " + fbProduct.Code;
                }
                else if (fbProduct.Text != string.Empty)
                {
                    strWhere += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                }
            }
            else // 다중 선택
            {
                // The multi-selection text goes directly after p.code, so that text must provide
                // the comparison itself.
                strWhere += string.Format(" AND p.code {0}", fbProduct.ResultMutiCode);
            }


            // Index 0 is the "all" item. Any other choice keeps categories whose code2 starts with
            // the selected value.
            if (cmbProductCategory.SelectedIndex > 0)
            {
                strWhere += " AND pc.code2 LIKE '" + EscapeSqlText(cmbProductCategory.SelectedValue?.ToString()) + "%'";
            }


            // plandate is compared as text, inclusive at both ends, against the picker's two date
            // strings. This condition is always added, so strWhere is never empty after this
            // point.
            strWhere += " AND (b.plandate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
            strWhere += ")";

            if (cmbEquip.SelectedIndex > 0)
            {
                // Index 0 is "all". Otherwise the selected equipment code is used as a number.
                strWhere += " AND a.equip_code = " + cmbEquip.SelectedValue.ToString();
            }

            if (cmbMkListYn.SelectedIndex > 0)
            {
                // Index 1 filters order_state 0, index 2 filters order_state 1, and so on.
                strWhere += " AND a.order_state = " + (cmbMkListYn.SelectedIndex - 1).ToString();
            }

            // The type filter inner joins a subquery of order midx values that have a completed
            // step (work_state 2) whose orderseq equals the selected value minus 1. A selected
            // value of 3, for example, requires a completed step with orderseq 2. The subquery
            // repeats the same joins so the aliases in strWhere resolve. GROUP BY returns each
            // midx once, so the join does not duplicate the outer rows.
            if (cmbMftType.SelectedIndex > 0)
            {
                innerQuery = " INNER JOIN (SELECT ";
                innerQuery += " a.midx";

                innerQuery += " FROM prod_order AS a";
                innerQuery += " INNER JOIN prodplan_mmdd AS b ON a.plan_midx = b.midx";
                innerQuery += " INNER JOIN product_m AS p ON a.code = p.code";
                innerQuery += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";
                innerQuery += " INNER JOIN equip AS e ON a.equip_code = e.equip_code";
                innerQuery += " INNER JOIN prod_result AS r ON a.midx = r.order_midx";

                if (strWhere != string.Empty)
                {
                    // Because the date condition is always present, the WHERE is always written
                    // here, and the AND conditions below attach to it.
                    innerQuery = innerQuery + " WHERE" + strWhere.Substring(4);
                }

                innerQuery = innerQuery + " AND r.orderseq  = " + (int.Parse(cmbMftType.SelectedValue.ToString()) - 1).ToString();
                innerQuery += " AND r.work_state = 2";
                innerQuery += " GROUP BY a.midx";
                innerQuery += " ) AS m ON a.midx = m.midx";
            }


            if (innerQuery != string.Empty)
            {
                strQuery += innerQuery;
            }


            if (strWhere != string.Empty)
            {
                strQuery = strQuery + " WHERE" + strWhere.Substring(4);
            }

            // Sorting by r.orderseq last puts each order's steps in ascending order. SetDtTable
            // numbers the steps 1, 2 and 3 in the order they arrive.
            strQuery += " ORDER BY a.order_no, a.orderseq, r.orderseq;";

            // The grid binding below is skipped for both a null result and an empty result.
            dtTable = GVar.Db.GetDataTable(strQuery, true, false);

            WaitDialog wait = null;
            wait = new WaitDialog(Application.Current.MainWindow, "생산공정 진행사항 조회중...");

            if (dtTable != null && dtTable.Rows.Count > 0)
            {
                // Clone copies only the schema. SetDtTable then adds the step columns and the
                // folded rows.
                m_dtTable = dtTable.Clone();
                SetDtTable(dtTable);
            }

            wait?.Close();

            #region 화면 표시

            if (m_dtTable != null)
            {
                dataGrid1.ItemsSource = m_dtTable;

                // Regroups by order_no and expands every group, but only when there are rows.
                dataGrid1.ClearGrouping();

                if (m_dtTable.Rows.Count > 0)
                {
                    dataGrid1.Columns["order_no"].GroupIndex = 0;
                    dataGrid1.ExpandAllGroups();
                }

                // An empty table shows a short floating no-rows message. When there are rows,
                // focus moves to the grid instead.
                if (m_dtTable.Rows.Count == 0)
                {
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
                }

                if (m_dtTable.Rows.Count > 0)
                {
                    dataGrid1.View.Focus();
                }

            }
            else
            {
                // Shown when no query has returned rows since the window opened, so m_dtTable is
                // still null.
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }

            #endregion
        }

        /// <summary>
        /// Folds the sorted query rows into m_dtTable with one row per midx. A change of midx adds
        /// the pending row and starts a new one holding the order fields and step 1. Each further
        /// row with the same midx fills the next step number's columns. For example, midx 7 with
        /// three result rows becomes one row with the _1, _2 and _3 columns filled. A midx may have
        /// at most three rows, because no _4 columns exist.
        /// </summary>
        private void SetDtTable(DataTable _dtTable)
        {
            string strmidx = string.Empty;
            string strmidxOld = string.Empty;
            string strorderseq = string.Empty;
            int intSeq = 0;
            int i = 0;

            // mkqty and the 18 step columns (six per step for steps 1 to 3) exist only in
            // m_dtTable, not in the query result.
            m_dtTable.Columns.Add(new DataColumn("mkqty", typeof(int)));

            for (i = 1; i <= 3; i++)
            {
                m_dtTable.Columns.Add(new DataColumn("start_dtm_" + i.ToString(), typeof(DateTime)));
                m_dtTable.Columns.Add(new DataColumn("end_dtm_" + i.ToString(), typeof(DateTime)));
                m_dtTable.Columns.Add(new DataColumn("order_qty_" + i.ToString(), typeof(int)));
                m_dtTable.Columns.Add(new DataColumn("prod_qty_" + i.ToString(), typeof(int)));
                m_dtTable.Columns.Add(new DataColumn("bad_qty_" + i.ToString(), typeof(int)));
                m_dtTable.Columns.Add(new DataColumn("work_state_" + i.ToString(), typeof(int)));
            }

            DataRow row = null;
            for (i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow rowItem = _dtTable.Rows[i];

                strmidx = rowItem["midx"].ToString();
                strorderseq = rowItem["orderseq"].ToString();

                // The IDs are compared as strings. strmidxOld starts empty, so the first row
                // always starts a new output row.
                if (strmidx != strmidxOld)
                {
                    if (row != null)
                    {
                        m_dtTable.Rows.Add(row);
                    }

                    // Resetting and then incrementing makes the first row of each order fill the
                    // step 1 columns.
                    intSeq = 0;
                    row = null;
                    row = m_dtTable.NewRow();

                    intSeq++;


                    row["midx"] = rowItem["midx"];
                    row["order_no"] = rowItem["order_no"];
                    row["order_lot"] = rowItem["order_lot"];

                    row["pcode1"] = rowItem["pcode1"];
                    row["pname"] = rowItem["pname"];
                    row["pnorm"] = rowItem["pnorm"];
                    row["order_qty"] = rowItem["order_qty"];
                    row["order_state"] = rowItem["order_state"];
                    row["orderdate"] = rowItem["orderdate"];
                    row["plan_hour_s"] = rowItem["plan_hour_s"];
                    row["plan_hour_e"] = rowItem["plan_hour_e"];
                    row["equip_name"] = rowItem["equip_name"];
                    row["coloryn"] = rowItem["coloryn"];
                    row["color_name"] = rowItem["color_name"];

                    row["start_dtm_" + intSeq.ToString()] = rowItem["start_dtm"];
                    row["end_dtm_" + intSeq.ToString()] = rowItem["end_dtm"];
                    row["order_qty_" + intSeq.ToString()] = rowItem["order_qty_result"];
                    row["prod_qty_" + intSeq.ToString()] = rowItem["prod_qty"];
                    row["bad_qty_" + intSeq.ToString()] = rowItem["bad_qty"];
                    row["work_state_" + intSeq.ToString()] = rowItem["work_state"];
                    if (intSeq == 3 && rowItem["work_state"].ToString() == "2")
                    {
                        row["mkqty"] = rowItem["prod_qty"];
                    }

                    strmidxOld = strmidx;
                }
                else
                {
                    // Moves to the next step's columns for the same order.
                    intSeq++;

                    row["start_dtm_" + intSeq.ToString()] = rowItem["start_dtm"];
                    row["end_dtm_" + intSeq.ToString()] = rowItem["end_dtm"];
                    row["order_qty_" + intSeq.ToString()] = rowItem["order_qty_result"];
                    row["prod_qty_" + intSeq.ToString()] = rowItem["prod_qty"];
                    row["bad_qty_" + intSeq.ToString()] = rowItem["bad_qty"];
                    row["work_state_" + intSeq.ToString()] = rowItem["work_state"];
                    // mkqty gets step 3's produced quantity, and only when that step's work_state
                    // is 2. Otherwise it stays null.
                    if (intSeq == 3 && rowItem["work_state"].ToString() == "2")
                    {
                        row["mkqty"] = rowItem["prod_qty"];
                    }
                }
            }

            // The loop adds a row only when midx changes, so the last order's row is added here.
            if (row != null)
            {
                m_dtTable.Rows.Add(row);
            }

        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first selection made while a combo is filled removes nothing. Returning then
            // means only later user changes run the query.
            if (e.RemovedItems.Count == 0 || cmbOffice.Items.Count == 0)
            {
                return;
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }


        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbProductCategory.Items.Count == 0)
            {
                return;
            }

            // Saves the selected value. When nothing is selected, the previously saved value is
            // written back unchanged.
            if (cmbProductCategory.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProductCategory", cmbProductCategory.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbProductCategory", m_cfgForm.GetValue("cmbProductCategory", "-1"));
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // The category popup opens in search mode. On OK, its sub-category code is selected in
            // the combo and the query runs.
            ProductCategoryPopUpWindow frmPopUp = new ProductCategoryPopUpWindow(
                ProductCategoryPopUpWindow.ProductType.SEARCH);

            frmPopUp.Owner = Owner;

            if (frmPopUp.ShowDialog() == true)
            {
                cmbProductCategory.SelectedValue = frmPopUp.Code2_Sub_Result;

                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        private void cmbMftType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbMftType.Items.Count == 0)
            {
                return;
            }

            if (cmbMftType.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbMftType", cmbMftType.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbMftType", m_cfgForm.GetValue("cmbMftType", "-1"));
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // The query runs only after a successful product find.
            if (!succ)
            {
                return;
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbMkListYn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbMkListYn.Items.Count == 0)
            {
                return;
            }

            // Saves the index, because both the restore step and RefreshSheet work with the index
            // rather than a value.
            m_cfgForm.SetValue("cmbMkListYn", cmbMkListYn.SelectedIndex.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void btnPrint_Barcode_Click(object sender, RoutedEventArgs e)
        {
            // Three guards share one message: no table yet, an empty table, or no selected grid
            // row.
            if (m_dtTable == null)
            {
                MessageBox.Show("바코드를 출력할 작업지시서를 선택하여 주십시오.", "확인");
                return;
            }

            if (m_dtTable.Rows.Count == 0)
            {
                MessageBox.Show("바코드를 출력할 작업지시서를 선택하여 주십시오.", "확인");
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("바코드를 출력할 작업지시서를 선택하여 주십시오.", "확인");
                return;
            }

            // Counts the selected rows whose step 1 work_state is 2. Empty text (a DBNull step) is
            // skipped before parsing.
            double dblCount = 0;

            foreach (var item in dataGrid1.SelectedItems)
            {
                DataRow row = ((DataRowView)item).Row;

                if (row["work_state_1"].ToString() != "" && int.Parse(row["work_state_1"].ToString()) == 2)
                {
                    dblCount++;
                }
            }

            if (dblCount == 0)
            {
                MessageBox.Show("선택한 작업지시서 중 [디핑]처리가 된 자료가 없습니다.", "확인");
                return;
            }

            // Printing is reached only when at least one selected row qualifies.
            PrintBacode_Mast();
        }

        private void PrintBacode_Mast()
        {
            PrintServer pServer = new PrintServer();

            // Stops with a message when the local print server lists no print queues.
            if (pServer.GetPrintQueues().Count() == 0)
            {
                MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);
                return;
            }


            DataTable dtHeader = null;

            // A one-column table of lot numbers that is handed to the barcode report.
            dtHeader = new DataTable();

            DataColumn columnArr = new DataColumn("lotno", typeof(string));
            columnArr.DefaultValue = DBNull.Value;

            dtHeader.Columns.Add(columnArr);

            foreach (var item in dataGrid1.SelectedItems)
            {
                DataRow row = ((DataRowView)item).Row;

                // Uses the same step 1 work_state 2 test as the count in the click handler, so
                // only the rows that were counted get a label.
                if (row["work_state_1"].ToString() != "" && int.Parse(row["work_state_1"].ToString()) == 2)
                {
                    DataRow rowTemp = dtHeader.NewRow();

                    // Each label carries the order_lot text built in the query, for example
                    // "1001_L2".
                    rowTemp["lotno"] = row["order_lot"].ToString();

                    dtHeader.Rows.Add(rowTemp);
                }
            }

            if (dtHeader.Rows.Count > 0)
            {
                PrintBacode_Det(dtHeader);
            }
        }

        private void PrintBacode_Det(DataTable _dtTable)
        {
            // The user margin offsets come from application settings. Negative values are clamped
            // to 0, so the offsets can only enlarge the report's own margins.
            int leftMargin = 0;
            int upMargin = 0;

            upMargin = GMod.ConvertToInt(Settings.Default.Printer_BritetiaBrcode_UpMargin);
            leftMargin = GMod.ConvertToInt(Settings.Default.Printer_BritetiaBrcode_LeftMargin);

            if (upMargin < 0)
            {
                upMargin = 0;
            }

            if (leftMargin < 0)
            {
                leftMargin = 0;
            }

            XtraReport Rept = new XtraReport();

            // A label setting of 0 selects ProdBarcode, and any other value selects ProdBarcode_8.
            // Both get the same margin offsets and go to the printer named in settings.
            if (Settings.Default.Printer_BritetiaBrcode_Lable == 0)
            {
                Rept = new ProdBarcode(_dtTable);
                // The left and top margins are the report's own margins plus the user offsets. The
                // right and bottom margins are set to 0.
                Rept.Margins = new Margins(Rept.Margins.Left + leftMargin, 0, Rept.Margins.Top + upMargin, 0);
                Rept.Print(Settings.Default.Printer_BritetiaBrcode);
            }
            else
            {
                Rept = new ProdBarcode_8(_dtTable);
                Rept.Margins = new Margins(Rept.Margins.Left + leftMargin, 0, Rept.Margins.Top + upMargin, 0);
                Rept.Print(Settings.Default.Printer_BritetiaBrcode);
            }
        }


        /// <summary>
        /// Saves the selected index and runs the query, skipping the selection made while the combo
        /// is filled.
        /// </summary>
        private void cmbEquip_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbEquip.Items.Count == 0)
            {
                return;
            }

            m_cfgForm.SetValue("cmbEquip", cmbEquip.SelectedIndex.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Supplies the unbound order-state column. order_state 0 and 1 get their own labels, any
        /// other number gets the end-of-work label, and DBNull gives an empty string. For example,
        /// order_state 2, which is also what filter index 3 selects, shows the end-of-work label.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            #region 작업완료상태
            if (e.IsGetData)
            {
                if (e.Column == col3_order_state_name)
                {
                    string strState = string.Empty;

                    if (e.GetListSourceFieldValue("order_state") != DBNull.Value)
                    {
                        int intState = Convert.ToInt32(e.GetListSourceFieldValue("order_state"));

                        if (intState == 0)
                        {
                            strState = "작업준비";
                        }
                        else if (intState == 1)
                        {
                            strState = "작업시작";
                        }
                        else
                        {
                            strState = "작업종료";
                        }
                    }

                    e.Value = strState;
                }
            }
            #endregion
        }

        private void btnPrintOption_Barcode_Click(object sender, RoutedEventArgs e)
        {
            // The barcode option window opens modally and receives the form config and the value
            // 1.
            ProdPrintTotalOptionWindow frmPopUp = new ProdPrintTotalOptionWindow(m_cfgForm, 1);
            frmPopUp.Owner = this.Owner;
            frmPopUp.ShowDialog();
        }
    }
}

/*
 * Shows production orders in a grid, filtered by product, product category, plan date range,
 * equipment and order state, and prints work-order sheets and optional lot barcodes for the
 * selected rows. RefreshSheet builds one SQL query from the filter controls, loads it into
 * m_dtTable and groups the grid by order number. The filter combo boxes and the product finder
 * re-run that query by raising the query button's Click event. Printing work orders first moves
 * each selected order still in state 0 to state 1 and creates its first prod_result row, then
 * merges the reports of the selected orders now above state 0 into one preview. Filter choices and
 * grid layout are kept between sessions in the per-user form and grid config.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Printing;
using System.ComponentModel;

using MjLib;
using MjLib.DB;

using MjWpfControls;
using MjWpfForms;

using J3Main.DbObject;
using J3Main.Modules;

using DevExpress.Data;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Editors;
using DevExpress.XtraReports.UI;
using J3Main.UserControls;
using J3Main.BaseClasses.Report;

namespace J3Main
{
    /// <summary>
    /// Interaction logic for ProdOrderReportUC.xaml
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class ProdOrderReportUC : MdiChildCommon
    {
        /// <summary>
        /// Rows from the last query, bound as the grid's ItemsSource. Its rows are edited in place
        /// when an order's state changes during work-order printing, and it stays null until the
        /// first query.
        /// </summary>
        System.Data.DataTable m_dtTable = null;
        /// <summary>
        /// Per-user settings for this form, keyed by the class name; holds the saved filter
        /// choices, the checkbox and the expander state.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Per-user grid layout config, looked up by the form config's ID, so it can only be
        /// created after m_cfgForm.
        /// </summary>
        IConfigManager m_cfgGrid;
        public ProdOrderReportUC()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        #region 이벤트 처리
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the form closes before any control is filled.
            if (!this.LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }

            //날짜범위 한달
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);
            // Moves the end to the last day of its month: from the 17th of a month with 30 days,
            // AddMonths(1) gives the 17th of the next month, and subtracting that day number (17)
            // lands on the 30th.
            dtpDate.SelectedDate2 = dtpDate.SelectedDate2.AddMonths(1).AddDays(-dtpDate.SelectedDate2.AddMonths(1).Day);

            // Picks which product search window the finder opens from two PC-level settings. The
            // first setting takes precedence, and the informal window is used only when the first
            // is off and the second is on; every choice allows several products without per-item
            // quantities.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params findParams = new ProductDalvazoFindWindow.Params("");
                findParams.IsAllowMultiSelect = true;
                findParams.IsMultiQtyView = false;
                fbProduct.Parms = findParams;
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow.Params findParams = new ProductFindWindow.Params("");
                findParams.IsAllowMultiSelect = true;
                findParams.IsMultiQtyView = false;
                fbProduct.Parms = findParams;
            }
            else
            {
                ProductInformalFindWindow.Params findParams = new ProductInformalFindWindow.Params("");
                findParams.IsAllowMultiSelect = true;
                findParams.IsMultiQtyView = false;
                fbProduct.Parms = findParams;
            }

            #region 제품분류 콤보 박스
            // The saved category defaults to -1 and the combo starts with an ALL item;
            // RefreshSheet treats index 0 as no category filter.
            J3Main.Modules.FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true),
                J3Main.Modules.FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProductCategory", "-1"));
            #endregion

            #region 설비 콤보 박스
            J3Main.Modules.FillComboBoxUtil.Fill(cmbEquip, EquipTable.GetFillComboBoxData(),
                J3Main.Modules.FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbEquip", "0"));
            #endregion
            // The order-state combo is restored by index: index 0 means all states, and index n
            // filters order_state = n - 1.
            cmbMkListYn.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbMkListYn", "0"));

            // The checkbox is stored as bool text, so any saved value other than exactly "False"
            // turns it on.
            if (m_cfgForm.GetValue("chkBarcodePrintYn", false.ToString()) == false.ToString())
            {
                chkBarcodePrintYn.IsChecked = false;
            }
            else
            {
                chkBarcodePrintYn.IsChecked = true;
            }
            // bool.Parse throws if the saved expander value is not bool text.
            expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", false.ToString()));
            InitSpread();
        }
        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }
        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }
        /// <summary>
        /// 그리드 초기화
        /// </summary>
        private void InitSpread()
        {
            // Applies the shared style and saved layout from m_cfgGrid. The order_qty column then
            // gets the configured number of quantity decimals and a sum for each group and for the
            // whole grid.
            dataGrid1.SetMjStyle(m_cfgGrid, this);
            dataGrid1.SetColumnTypeNumber("order_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.AddGroupSummary("order_qty", GVar.ConfigDB.OptQtyDecNum, false, SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("order_qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);
            
        }
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Closes the form after it renders if the user lacks view permission; this runs after
            // Window_Loaded, so the controls have already been filled.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false))
            {
                Close();
                return;
            }
        }
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the form settings and the grid layout when the panel closes.
            this.ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Function keys act only when no modifier is held: F5 runs the query, F7 prints the
            // grid, F8 exports to Excel, F9 prints work orders and Escape closes. Setting Handled
            // keeps the key from reaching the focused control.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnQuery.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnPrint.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnExcel.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F9:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnPrint_Order.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnClose.PerformClick();
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Grid printing needs the print permission; without it an information message is shown
            // and nothing prints.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false))
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068, "");
                return;
            }
            // Prints the grid as shown, in landscape, with the form title and the office name on
            // the left of the header.
            MjDataGridPrintContent info = new MjDataGridPrintContent();
            info.Header.Title = this.Title;
            info.Header.LeftText = GVar.LoginUser.OfficeName;

            info.IsLandscape = true;

            dataGrid1.PrintDialog(info);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;
            RefreshSheet();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            if (cmbOffice.Items.Count == 0) return;
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // A failed or cancelled search leaves the grid as it is; a successful one re-runs the
            // query.
            if (!succ) return;
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first selection made while the combo is filled has no removed item, so it
            // returns here without saving or querying.
            if (e.RemovedItems.Count == 0) return;
            if (cmbProductCategory.Items.Count == 0) return;
            if (cmbProductCategory.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProductCategory", cmbProductCategory.SelectedValue.ToString());
            }
            else
            {
                // With no selected value, the saved code is written back unchanged, keeping the
                // last choice.
                m_cfgForm.SetValue("cmbProductCategory", m_cfgForm.GetValue("cmbProductCategory", "-1"));
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));

        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // Opens the category picker in search mode. On OK the chosen sub-category code becomes
            // the combo's value and the query runs.
            ProductCategoryPopUpWindow popup = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            popup.Owner = this.Owner;

            if (popup.ShowDialog() == true)
            {
                cmbProductCategory.SelectedValue = popup.Code2_Sub_Result;
                btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            }
        }
        /// <summary>
        /// Every filter below is appended to sWhere as " AND ..." and the leading " AND" is cut off
        /// before WHERE is added. The new table replaces m_dtTable, is bound to the grid, and its
        /// rows are grouped by order number.
        /// </summary>
        private void RefreshSheet()
        {
            string sql = string.Empty;

            // Clears the old rows and unbinds the grid before the table is replaced and disposed
            // further down.
            if (m_dtTable != null) m_dtTable.Clear();

            dataGrid1.ItemsSource = null;
            sql = "SELECT";
            sql += " a.midx,";
            sql += " a.order_no,";
            // order_lot joins the order number and the sequence, e.g. order 2301 with orderseq 3
            // gives 2301_L3; this is the lot number later printed on barcodes.
            sql += " CONCAT(a.order_no, '_L', a.orderseq) AS order_lot,";
            sql += " p.code1 AS pcode1,";
            sql += " p.name AS pname,";
            sql += " p.norm AS pnorm, a.order_qty, a.order_state,";
            // Builds readable plan start text from date, hour and minute, casting hour and minute
            // to signed integers before they are joined.
            sql += " CONCAT(b.plandate, ' ', CAST(b.plan_hour as signed INTEGER), '시 ', CAST(b.plan_minute as signed INTEGER), '분') AS plan_hour_s,";
            sql += " CONCAT(b.plandate, ' ', CAST(b.plan_minute as signed INTEGER), '분') AS plan_minute_s,";
            sql += " CONCAT(b.plandate_end, ' ', CAST(b.plan_hour_end as signed INTEGER), '시 ', CAST(b.plan_minute_end as signed INTEGER), '분') AS plan_hour_e,";
            sql += " CONCAT(b.plandate_end, ' ', CAST(b.plan_minute_end as signed INTEGER), '분') AS plan_minute_e,";
            // coloryn is the constant 1 on every row.
            sql += " e.equip_name, a.orderseq, 1 AS coloryn, b.color_name";
            // Inner joins keep only orders that have a plan row, a product, a product category and
            // equipment; an order missing any of these is not listed.
            sql += " FROM prod_order AS a";
            sql += " INNER JOIN prodplan_mmdd AS b ON a.plan_midx = b.midx";
            sql += " INNER JOIN product_m AS p ON a.code = p.code";
            sql += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";
            sql += " INNER JOIN equip AS e ON a.equip_code = e.equip_code";

            string sWhere = string.Empty;

            // A multi-selection takes priority and is appended straight after "p.code", so
            // ResultMutiCode must hold the rest of the condition. Otherwise a positive single code
            // filters by code, and free text filters by name.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                // int.Parse throws if Code is not numeric; a code of 0 or below falls through to
                // the text search.
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sWhere += " AND p.code = " + fbProduct.Code;
                }
                else if (fbProduct.Text != string.Empty)
                {
                    // Backslashes are doubled and quotes escaped, and no wildcards are added, so
                    // LIKE matches only names equal to the text unless the user typed % or _.
                    sWhere += " AND p.name LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
                }
            }
            else
            {
                sWhere += string.Format(" AND p.code {0}", fbProduct.ResultMutiCode);
            }

            // 제품 분류
            if (cmbProductCategory.SelectedIndex > 0)
            {
                // Matches every pc.code2 that starts with the selected code, so a selected value
                // of 01 also keeps rows with 0101.
                sWhere += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
            }
            // 계획기간 필터
            sWhere += " AND (b.plandate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
            // The plan-date range is inclusive at both ends and is always added, so sWhere is
            // never empty and the query always gets a WHERE clause.
            sWhere += ")";

            // 설비 필터
            if (cmbEquip.SelectedIndex > 0)
            {
                sWhere += " AND a.equip_code = " + cmbEquip.SelectedValue.ToString();
            }

            //생산지시상태
            if (cmbMkListYn.SelectedIndex > 0)
            {
                // The combo index is one above the state code: index 1 gives order_state = 0,
                // index 2 gives 1, and so on.
                sWhere += " AND a.order_state = " + (cmbMkListYn.SelectedIndex - 1).ToString();
            }

            if (sWhere != string.Empty)
            {
                // Substring(4) removes the leading " AND" of the first condition, e.g. " AND
                // p.code = 5 AND ..." becomes " p.code = 5 AND ...".
                sql = sql + " WHERE" + sWhere.Substring(4);
            }

            // Sorting by order number and sequence keeps each order's lots together and in
            // sequence.
            sql += " ORDER BY a.order_no, a.orderseq";

            // The previous table is disposed only after the grid was unbound above.
            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(sql, true, false);
            // midx becomes the table's primary key, one row per prod_order record.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "midx");

            dataGrid1.ItemsSource = m_dtTable;

            // Old grouping is always cleared; grouping by order_no and expanding every group
            // happen only when rows came back.
            dataGrid1.ClearGrouping();

            if (m_dtTable.Rows.Count > 0)
            {
                dataGrid1.Columns["order_no"].GroupIndex = 0;
                dataGrid1.ExpandAllGroups();
            }



            #region 목록의 크기
            // An empty result shows a floating notice; otherwise the grid view takes focus so keys
            // act on the rows.
            if (m_dtTable != null)
            {
                if (m_dtTable.Rows.Count == 0)
                {
                    FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this);
                }

                if (m_dtTable.Rows.Count > 0)
                {
                    dataGrid1.View.Focus();
                }
            }
            else
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this);
            }
            #endregion
        }

        private void dataview_ShownEditor(object sender, EditorEventArgs e)
        {
            // The selection is posted to the dispatcher so it runs after the editor has finished
            // showing, selecting the whole value for overtyping.
            this.Dispatcher.BeginInvoke(
                new Action(() => { e.Editor.SelectAll(); })
                );
        }

        /// <summary>
        /// Needs input permission and at least one selected row. Each selected row still in state 0
        /// is started first, then reports print for rows now past state 0, then barcodes print for
        /// all selected rows if the checkbox is on.
        /// </summary>
        private void btnPrint_Order_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT))
            {
                return;
            }
            if (m_dtTable == null)
            {
                MessageBox.Show("출력할 작업지시서를 선택하여 주십시오.", "확인");
                return;
            }
            if (m_dtTable.Rows.Count == 0)
            {
                MessageBox.Show("출력할 작업지시서를 선택하여 주십시오.", "확인");
                return;
            }
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("출력할 작업지시서를 선택하여 주십시오.", "확인");
                return;
            }

            double dCnt = 0;
            // The selected count is the progress bar's maximum; the bar advances once per row,
            // whether or not the row was started.
            dCnt = double.Parse(dataGrid1.SelectedItems.Count.ToString());

            MjWpfForms.ProgressDialog progressDialog = new MjWpfForms.ProgressDialog();
            progressDialog.Show(Application.Current.MainWindow, "작업지시서 자료생성중..", dCnt);


            foreach (DataRowView rowView in dataGrid1.SelectedItems)
            {
                DataRow nRow = rowView.Row;
                // Only orders in state 0 are started; orders already started or finished are
                // printed without database changes.
                if (int.Parse(nRow["order_state"].ToString()) == 0)
                {
                    BatchPrintOrder(nRow);
                }
                progressDialog.Increase();
            }

            progressDialog.Close();

            // Runs after the loop, so rows just moved to state 1 are included in the printout.
            PrintOrder_Mast();

            if (chkBarcodePrintYn.IsChecked == true)
            {
                // Barcodes cover every selected row, including rows whose order was not started.
                PrintBacode_Mast();
            }

        }
        /// <summary>
        /// Copies each selected row's order_lot into a table with one lotno column, then prints
        /// that table.
        /// </summary>
        void PrintBacode_Mast()
        {
            System.Data.DataTable _table = null;

            _table = new System.Data.DataTable();

            var pkCol = new System.Data.DataColumn("lotno", typeof(string));
            pkCol.DefaultValue = DBNull.Value;
            _table.Columns.Add(pkCol);

            foreach (DataRowView rowView in dataGrid1.SelectedItems)
            {
                DataRow nRow = rowView.Row;

                DataRow row = _table.NewRow();
                row["lotno"] = nRow["order_lot"].ToString();

                _table.Rows.Add(row);


            }
            // With no selected rows, nothing is sent to the barcode printer.
            if (_table.Rows.Count > 0)
            {
                PrintBacode_Det(_table);
            }

        }
        /// <summary>
        /// Prints the lot table directly on the barcode printer named in the application settings,
        /// with no preview. The configured top and left offsets are added to the report's own
        /// margins, negative offsets are clamped to 0, and the label setting picks ProdBarcode for
        /// 0 and ProdBarcode_8 for any other value.
        /// </summary>
        void PrintBacode_Det(DataTable _dtTable)
        {
            //상단여백
            int nUpMargin = GMod.ConvertToInt(Properties.Settings.Default.Printer_BritetiaBrcode_UpMargin);
            //좌측여백
            int nLeftMargin = GMod.ConvertToInt(Properties.Settings.Default.Printer_BritetiaBrcode_LeftMargin);

            if (nUpMargin < 0)
                nUpMargin = 0;

            if (nLeftMargin < 0)
                nLeftMargin = 0;


            DevExpress.XtraReports.UI.XtraReport rpt = new DevExpress.XtraReports.UI.XtraReport();

            if (Properties.Settings.Default.Printer_BritetiaBrcode_Lable == 0)
            {
                rpt = new BaseClasses.Report.ProdBarcode(_dtTable);
                // The right and bottom margins become 0; e.g. a report left margin of 10 with an
                // offset of 5 becomes 15.
                rpt.Margins = new System.Drawing.Printing.Margins(rpt.Margins.Left + nLeftMargin, 0, rpt.Margins.Top + nUpMargin, 0);
                rpt.Print(Properties.Settings.Default.Printer_BritetiaBrcode);
            }

            else
            {
                rpt = new BaseClasses.Report.ProdBarcode_8(_dtTable);
                rpt.Margins = new System.Drawing.Printing.Margins(rpt.Margins.Left + nLeftMargin, 0, rpt.Margins.Top + nUpMargin, 0);
                rpt.Print(Properties.Settings.Default.Printer_BritetiaBrcode);
            }

        }


        /// <summary>
        /// Reloads the order's prod_order row by midx and acts only when it has no prod_result rows
        /// yet. It then inserts the first result row and sets the order to state 1, confirmed, with
        /// the current user as updater. The grid row changes to state 1 only after the database
        /// update succeeds, so PrintOrder_Mast sees it as printable.
        /// </summary>
        private void BatchPrintOrder(DataRow _nRow)
        {
            string sql = string.Empty;
            System.Data.DataTable dt = null;

            sql = "SELECT * FROM prod_order AS a";
            sql += " WHERE";
            sql = sql + " a.midx = " + _nRow["midx"].ToString();

            dt = GVar.Db.GetDataTable(sql, true, false);

            // A row no longer found in prod_order is skipped and keeps state 0 in the grid.
            if (dt == null)
            {
                return;
            }

            if (dt.Rows.Count == 0)
            {
                return;
            }

            sql = "SELECT COUNT(*) AS cnt FROM prod_result AS a WHERE a.order_midx = " + dt.Rows[0]["midx"].ToString();

            // An order that already has result rows is left unchanged; its grid row keeps state 0,
            // so it is not among the printed orders.
            if (int.Parse(GVar.Db.ExecuteScalar(sql, false)) == 0)
            {
                //지시생성시 공정진행현황테이블에 생성
                if (FirstProdResultSave(dt.Rows[0]))
                {
                    // If the insert succeeds but this update fails, the result row remains while
                    // the order stays in state 0.
                    CallaVel.DbObject.ProdOrderTable toData = new CallaVel.DbObject.ProdOrderTable(GVar.Db);
                    //작업지시서 상태를 시작으로 변경
                    dt.Rows[0]["order_state"] = 1;
                    dt.Rows[0]["confirm_yn"] = "Y";

                    dt.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

                    if (toData.UpdateRow(dt.Rows[0]))
                    {
                        _nRow["order_state"] = 1;
                        // AcceptChanges clears the row's modified state, so the grid table holds
                        // no pending change for it.
                        _nRow.AcceptChanges();
                    }
                }
            }
        }
        /// <summary>
        /// Builds a new prod_result row from the order row, copying order number, route, equipment,
        /// product code and quantity. It sets night_yn to 'N' and work_state to 0, links back
        /// through order_midx, and makes the current user both creator and updater; the return
        /// value tells whether the insert succeeded.
        /// </summary>
        private bool FirstProdResultSave(DataRow _nRow)
        {
            DataRow nRow = null;

            CallaVel.DbObject.ProdResultTable toData = new CallaVel.DbObject.ProdResultTable(GVar.Db);
            System.Data.DataTable dt = GVar.Db.GetEmptyDataTable(toData.TableName);

            nRow = toData.GetNewRow(dt);

            nRow["order_no"] = _nRow["order_no"];
            nRow["rout_code"] = _nRow["rout_code"];
            nRow["equip_code"] = _nRow["equip_code"];
            nRow["code"] = _nRow["code"];
            nRow["night_yn"] = "N";
            nRow["remark"] = "";
            nRow["order_qty"] = _nRow["order_qty"];
            nRow["work_state"] = 0;
            nRow["order_midx"] = _nRow["midx"];

            nRow["data_creator"] = GVar.LoginUser.UserCode;
            nRow["data_updater"] = GVar.LoginUser.UserCode;

            nRow.AcceptChanges();

            if (!toData.InsertRow(nRow, false))
            {
                return false;
            }
            return true;
        }

        private void PrintOrder_Mast()
        {
            // With no print queues on the local print server, a message is shown and no report is
            // built.
            var printServer01 = new PrintServer();
            if (printServer01.GetPrintQueues().Count() == 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str04062, J3Main.Properties.Resources.Str01055);
                return;
            }

            string sKey = string.Empty;

            #region sKey 값에 List에서 선택된 MIDX 를넣는다
            // Collects the midx of each selected order above state 0 into a comma list, skipping
            // repeats; e.g. selected rows 12 (state 1), 15 (state 0) and 18 (state 2) give
            // "12,18".
            foreach (DataRowView rowView in dataGrid1.SelectedItems)
            {
                DataRow nRow = rowView.Row;

                if (int.Parse(nRow["order_state"].ToString()) > 0)
                {
                    if (sKey == "")
                    {
                        sKey = nRow["midx"].ToString();
                    }
                    else if (!sKey.Split(',').Contains(nRow["midx"].ToString()))
                    {
                        sKey = (sKey + "," + nRow["midx"].ToString());
                    }
                }

            }
            #endregion
            // When no selected order is printable, nothing is shown.
            if (sKey == string.Empty)
            {
                return;
            }

            string[] mkkey = sKey.Split(',');

            PrintOrder_Det(mkkey);

        }

        /// <summary>
        /// Builds one ProdReportNew1 report on A4 for each key, creates its pages and appends them
        /// to a single composite report, keeping the order of the keys. The result is shown
        /// maximized in a preview with the open, save, document map and send options hidden.
        /// </summary>
        private void PrintOrder_Det(string[] _sOrdKey_key)
        {
            int nRow = _sOrdKey_key.Length;

            DevExpress.XtraReports.UI.XtraReport compositeRpt = new DevExpress.XtraReports.UI.XtraReport();

            DevExpress.XtraReports.UI.XtraReport[] rpt = new DevExpress.XtraReports.UI.XtraReport[nRow];

            MjWpfForms.ProgressDialog progressDialog = new MjWpfForms.ProgressDialog();
            progressDialog.Show(Owner, "작업지시서 출력중..", nRow);

            for (int i = 0; i < nRow; i++)
            {
                rpt[i] = new J3Main.BaseClasses.Report.ProdReportNew1(_sOrdKey_key[i], false);
                rpt[i].PrintingSystem.ContinuousPageNumbering = true;
                rpt[i].PaperKind = System.Drawing.Printing.PaperKind.A4;
                rpt[i].CreateDocument();

                // Only the generated pages are copied, so CreateDocument must run before this
                // line.
                compositeRpt.Pages.AddRange(rpt[i].Pages);
                progressDialog.Increase();
            }

            progressDialog.Close();

            compositeRpt.PrintingSystem.ContinuousPageNumbering = false;

            DevExpress.Xpf.Printing.DocumentPreviewWindow Preview = new DevExpress.Xpf.Printing.DocumentPreviewWindow()
            {
                Owner = Window.GetWindow(this)
            };

            // The preview's owner is the window hosting this control, so the dialog stays over it
            // until closed.
            MjXtraReportPreviewModel previewModel = new MjXtraReportPreviewModel(compositeRpt, Preview);

            previewModel.IsOpenButtonVisible = false;
            previewModel.IsSaveButtonVisible = false;
            previewModel.IsDocumentMapVisible = false;
            previewModel.IsSendVisible = false;

            Preview.Model = previewModel;
            Preview.WindowState = WindowState.Maximized;
            Preview.ShowDialog();

        }

        private void cmbEquip_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            if (cmbEquip.Items.Count == 0) return;

            // Saves the selection as an index and re-runs the query; the first selection made
            // while the combo is filled returns early.
            m_cfgForm.SetValue("cmbEquip", cmbEquip.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void cmbMkListYn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            if (cmbMkListYn.Items.Count == 0) return;

            // The saved index is read back directly into SelectedIndex on load.
            m_cfgForm.SetValue("cmbMkListYn", cmbMkListYn.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Fills the unbound state-name column from order_state: 0 shows the preparing label, 1 the
        /// started label and any other value the finished label. A null state leaves the text
        /// empty.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                if (e.Column == col_order_state_name)
                {
                    string value = string.Empty;
                    if (e.GetListSourceFieldValue("order_state") != DBNull.Value)
                    {
                        int cd = Convert.ToInt32(e.GetListSourceFieldValue("order_state"));
                        if (cd == 0)
                        {
                            value = "작업준비";
                        }
                        else if (cd == 1)
                        {
                            value = "작업시작";
                        }
                        else
                            value = "작업종료";
                    }
                    e.Value = value;
                }
            }
        }

        private void chkBarcodePrintYn_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so the saved text here is True or False; Window_Loaded
            // treats anything but False as checked.
            m_cfgForm.SetValue("chkBarcodePrintYn", chkBarcodePrintYn.IsChecked.ToString());

        }
    }
}

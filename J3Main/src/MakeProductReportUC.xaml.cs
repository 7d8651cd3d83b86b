/*
 * Shows manufacturing records for a date range, with optional office, storehouse and product
 * filters, in a grid with merged cells and total summaries. Loading restores saved settings, fills
 * the combos, picks the product search window from PC settings and prepares the grid. Pressing
 * query, directly or through a hot key or a filter or find event, builds SQL, loads a DataTable
 * and binds it to the grid. Each header row repeats once per detail line, so the custom summary
 * handler uses processedKeys to count each header once. The form settings and grid layout are
 * saved when the window closes.
 */
using System;
using System.Collections.Generic;
using System.Data;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

using DevExpress.Xpf.Grid;
using DevExpress.Utils;
using DevExpress.Data;

using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.Modules;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// 제조 상품 내역 조회
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class MakeProductReportUC : MdiChildCommon
    {
        #region 필드

        /// <summary>
        /// Holds the current query result; it is disposed and replaced on every refresh.
        /// </summary>
        private DataTable m_dtTable;
        private IConfigManager m_cfgForm, m_cfgGrid;

        private CustomersFindWindow.Params m_parm_cust;

        private int m_iMaxCnt;
        #endregion

        #region 생성자

        public MakeProductReportUC()
        {
            InitializeComponent();

            // The grid config is keyed by this form config's ID, so the form config must be loaded
            // first.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_iMaxCnt = 0;

            m_parm_cust = new CustomersFindWindow.Params("");
        }

        #endregion

        #region 이벤트 -> 윈도우

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before any combo or grid is set up.
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }

            // Index 0 of both combos is the ALL item; the office combo preselects the login user's
            // office, and the storehouse list is filled for that office.
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode), FillComboBoxUtil.TopItemType.ALL);

            m_parm_cust.IsAllowMultiSelect = true;
            m_parm_cust.Ocode = GVar.LoginUser.OfficeCode;
            m_parm_cust.BizMode = BizMode.SALE;

            // The first flag wins; otherwise the standard product window is used unless the
            // simplified flag is set. Stored values must parse as True or False, or Boolean.Parse
            // throws.
            if (Boolean.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params parm_product = new ProductDalvazoFindWindow.Params("");
                parm_product.IsAllowMultiSelect = true;
                parm_product.IsMultiQtyView = false;
                fbProduct.Parms = parm_product;
            }
            else if (!Boolean.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {

                ProductFindWindow.Params parm_product = new ProductFindWindow.Params("");
                parm_product.IsAllowMultiSelect = true;
                parm_product.IsMultiQtyView = false;

                fbProduct.Parms = parm_product;
            } else
            {
                ProductInformalFindWindow.Params parm_product = new ProductInformalFindWindow.Params("");
                parm_product.IsAllowMultiSelect = true;
                parm_product.IsMultiQtyView = false;
                fbProduct.Parms = parm_product;
            }
            // Moves the start date to the first day of its month, e.g. the 17th gets AddDays(-16)
            // and becomes the 1st.
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);
            // Moves the end date to the last day of its month, e.g. Mar 17 becomes Apr 17, minus
            // 17 days is Mar 31; Jan 31 becomes Feb 28, minus 28 days is Jan 31.
            dtpDate.SelectedDate2 = dtpDate.SelectedDate2.AddMonths(1).AddDays(-dtpDate.SelectedDate2.AddMonths(1).Day);

            // Restores the state that the expander events save, defaulting to collapsed.
            expander1.IsExpanded = Boolean.Parse(m_cfgForm.GetValue("expander1", false.ToString()));

            InitSpread();
        }

        /// <summary>
        /// 스프레드 초기화
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

            // Quantity columns use the quantity decimal setting and price or amount columns use
            // the amount setting.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("realmqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("badmqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("unitprice", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("total", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("psqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("psbadqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("recyleqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("psprice", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("psunitprice", GVar.ConfigDB.OptAmtDecNum);

            // psunitprice comes from detail lines, so a plain Sum is right for it. The
            // header-level columns repeat per detail row, so they use Custom summaries computed in
            // dataGrid1_CustomSummary.
            dataGrid1.AddTotalSummary("psunitprice", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("realmqty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("badmqty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("total", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Custom);

            // The merge helper gets midx and code1 as merge fields and an empty exclude list.
            dataview.CellMerge += new CellMergeEventHandler(BaseClasses.GridCellMergeHelper.HandleMutliCellMerge);

            List<string> mergeFields = new List<string>();
            mergeFields.Add("midx");
            mergeFields.Add("code1");


            List<string> excludeMergeFields = new List<string>();
            List<string> gridMergeFields = BaseClasses.GridCellMergeHelper.GetGridMergeFields(dataGrid1);
            BaseClasses.GridCellMergeHelper.SetMutliMergeFields(dataview, mergeFields, gridMergeFields, excludeMergeFields);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Permission is checked after rendering; without view or use rights the window closes
            // at once.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }

            dtpDate.Focus();
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:
                    // Hot keys work only without modifiers; Handled stops the key from reaching
                    // other controls.
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }

                    break;

                case Key.F7:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }

                    break;

                case Key.F8:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }

                    break;

                case Key.Escape:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }

                    break;
            }
        }

        #endregion

        #region 이벤트 -> 버튼

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs its own permission; without it the user gets an information message
            // and nothing prints.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            
            // Prints landscape, with the window title and the login user's office name in the
            // header.
            MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = this.Title;
            content.Header.LeftText = GVar.LoginUser.OfficeName;
            content.IsLandscape = true;

            dataGrid1.PrintDialog(content, false);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false, "");
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The query runs synchronously, so the wait cursor stays until RefreshSheet returns.
            this.Cursor = Cursors.Wait;
            RefreshSheet();
            this.Cursor = Cursors.Arrow;
        }
      
        #endregion

        #region 내부 메서드

        /// <summary>
        /// 스프레드 갱신
        /// </summary>
        private void RefreshSheet()
        {
            string sql;

            sql = GetSqlSelect();
            string where = string.Empty;

            where += string.Format(" AND m.dealdate BETWEEN '{0}' AND '{1}'", dtpDate.Text1, dtpDate.Text2);

            // SelectedIndex 0 is the ALL item, so only a specific office or storehouse adds a
            // filter.
            if (cmbOffice.SelectedIndex > 0) where += " AND m.ocode = " + cmbOffice.SelectedValue?.ToString();
            if (cmbStoreHouses.SelectedIndex > 0) where += " AND m.scode = " + cmbStoreHouses.SelectedValue?.ToString();
            // With no multi-selection, a positive numeric code filters by pcode; otherwise the
            // typed text filters by name, with quotes doubled. Int32.Parse throws if the code is
            // not numeric.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if(fbProduct.Code != string.Empty && Int32.Parse(fbProduct.Code) > 0) where += " AND m.pcode = " + fbProduct.Code;
                else if(fbProduct.Text != string.Empty) where += " AND pm.name LIKE '" + fbProduct.Text.Replace("'", "''") + "'";
            }
            else
            {
                where += string.Format(" AND m.pcode  {0}", fbProduct.ResultMutiCode);
            }

            if (where != string.Empty)
            {
                // Substring(4) drops the leading " AND", e.g. " AND m.ocode = 3" becomes " m.ocode
                // = 3" after WHERE.
                sql += " WHERE" + where.Substring(4);
            }

            sql += " ORDER BY m.dealdate, m.maketype ";


            if (m_dtTable != null)
            {
                // Disposes the old table before it is replaced.
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(sql);
            // Clears the shared summary keys before rebinding, so the new data's summaries start
            // empty.
            processedKeys.Clear();
            dataGrid1.ItemsSource = m_dtTable;

            // Focuses the grid only when rows came back, so an empty result leaves focus on the
            // filters.
            if (m_dtTable.Rows.Count > 0)
                dataGrid1.View.Focus();
        }

        /// <summary>
        /// 데이터 조회 SELECT SQL 구문 반환
        /// </summary>
        /// <returns>데이터 조회 SELECT SQL 구문 반환</returns>
        private string GetSqlSelect()
        {
            // LEFT JOIN keeps headers that have no detail lines, with null detail columns, and
            // repeats header columns once per detail line. The INNER JOINs drop headers whose
            // product or storehouse has no match. total, realmqty and psunitprice are computed in
            // SQL, e.g. qty 10, badqty 2, price 5 gives total 50 and realmqty 8.
            string sql = "SELECT"
                + " m.midx, m.maketype, "
                + " m.dealdate, m.scode, m.pcode, pm.code1, pm.code2, pm.name AS pname, pm.norm, m.qty, m.price as unitprice, "
                + " m.qty * m.price AS total,"
                + " m.badqty AS badmqty, m.qty - m.badqty AS realmqty,"
                + " d.pcode AS pscode, pd.code1 AS pscode1, pd.code2 AS pscode2, pd.name AS psname, pd.norm AS psnorm, d.qty AS psqty, d.badqty AS psbadqty, "
                + " d.recyleqty,  d.price as psprice, d.qty* d.price AS psunitprice, s.name AS sname"
                + " , m.midx + m.pcode AS mergekey"
                + " FROM makelist_m AS m"
                + " LEFT JOIN makelist_d AS d ON m.midx = d.midx"
                + " INNER JOIN product_m AS pm ON m.pcode = pm.code"
                + " LEFT JOIN product_m AS pd ON d.pcode = pd.code"
                + " INNER JOIN storehouses AS s ON m.scode = s.code";
            return sql;
        }


        private void searchManageBox_Query(object sender, EventArgs e)
        {
            // Raises the button's Click event rather than calling RefreshSheet, so the query goes
            // through btnQuery_Click and its cursor handling.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        private void cmbHideData_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means there was no previous selection, as when a combo is
            // first filled, so no query runs.
            if (e.RemovedItems.Count == 0) return;

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbOfficeCategory_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        #endregion

        /// <summary>
        ///  거래처 조회 후 이벤트
        /// </summary>
        /// <param name="sender">호출자</param>
        /// <param name="succ">성공 여부</param>
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            // Runs the query whether or not the find succeeded.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbOffice_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // Refills the storehouse combo for the chosen office; SelectedValue must parse as an
            // int.
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice.SelectedValue.ToString())), FillComboBoxUtil.TopItemType.ALL);
        }

        private void cmbStoreHouses_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }

        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            // Both expander handlers save the current state so it can be restored on load.
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void cmbMftType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Skips the first selection and an empty list, so nothing is saved or queried then.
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
                // With no selected value, the stored value (default "-1") is written back
                // unchanged.
                m_cfgForm.SetValue("cmbMftType", m_cfgForm.GetValue("cmbMftType", "-1"));
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // Any product find, successful or not, runs the query again.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbMkListYn_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Keys already counted in the current summary pass; it is shared by all Custom summary
        /// columns, so each key includes the field name.
        /// </summary>
        HashSet<string> processedKeys = new HashSet<string>();
        private void dataGrid1_CustomSummary(object sender, CustomSummaryEventArgs e)
        {
            // Only the grid's total summaries are computed here; group summaries return at once.
            if (!e.IsTotalSummary)
                return;

            GridSummaryItem item = e.Item as GridSummaryItem;


            if (e.SummaryProcess == CustomSummaryProcess.Start)
            {
                // Each summary pass starts again from zero with no keys counted.
                processedKeys.Clear();
                e.TotalValue = 0.0;
            }
            else if (e.SummaryProcess == CustomSummaryProcess.Calculate)
            {

                var row = e.Row as DataRowView;
                if (row == null) return;

                // Rows that share midx, pcode, column and qty count once. For example, header midx
                // 10, pcode 5, qty 100 with three detail lines gives "10_5_qty_100" three times,
                // and only the first adds 100.
                string key = string.Format("{0}_{1}_{2}_{3}",
                            row["midx"], row["pcode"], item.FieldName, row["qty"]);

                if (processedKeys.Contains(key)) return;
                processedKeys.Add(key);

                // Columns with no branch below, such as badmqty, use the grid's field value; null
                // counts as 0.
                double value = e.FieldValue == null ? 0.0 : (double)e.FieldValue;

                if (item.FieldName == "qty")
                {
                    // The direct (double) casts need these columns to arrive as double; DBNull
                    // counts as 0.
                    value = row["qty"] == DBNull.Value ? 0.0 : (double)row["qty"];
                }
                else if (item.FieldName == "realmqty")
                {
                    // realmqty is recomputed from qty minus badmqty, e.g. 10 and 2 give 8.
                    value = (row["qty"] == DBNull.Value ? 0.0 : (double)row["qty"]) - (row["badmqty"] == DBNull.Value ? 0.0 : (double)row["badmqty"]);
                }
                else if (item.FieldName == "total")
                {
                    value = row["total"] == DBNull.Value ? 0.0 : (double)row["total"];
                }

                // Adds to the running total, which started at 0.0 in the Start step.
                e.TotalValue = Convert.ToDouble(e.TotalValue) + value;
            }
        }
    }
}

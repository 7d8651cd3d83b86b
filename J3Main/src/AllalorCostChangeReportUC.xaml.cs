/*
 * Shows a report of product cost changes over a date range. It reads cost log rows of three kinds
 * (cost_type 0, 1 and 2) from allalor_pcost_log and puts each row's price into its own column
 * (price1, price2 or price3). It then joins the product and category names. Loading sets up the
 * product finder, the month range and the office list, and InitSpread formats the grid.
 * btnQuery_Click runs GetSqlSelect, which joins three GetSqlCostLog queries with UNION ALL, and
 * binds the result to dataGrid1. Picking a product, changing the office and pressing F5 all end in
 * that same query handler.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using J3Main.DbObject;
using J3Main.Modules;
using DevExpress.Xpf.Docking.Base;

namespace J3Main
{
    /// <summary>
    /// AllalorCostChangeReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class AllalorCostChangeReportUC : MdiChildCommon
    {
        /// <summary>
        /// Result of the last query, bound to dataGrid1. Each new query disposes it and replaces
        /// it.
        /// </summary>
        private System.Data.DataTable m_dtTable;
        /// <summary>
        /// Per-user settings for this form. Its ID is the key for the grid settings below.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        public AllalorCostChangeReportUC()
        {
            InitializeComponent();

            // The grid config is keyed by this form config's ID, so this line must run before the
            // next one.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before any of its controls are set
            // up.
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }

            // bool.Parse throws if the stored value is not True or False text. The flag picks
            // which product finder fbProduct opens. Both finders are set to multi-select and to
            // the login office.
            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow.Params prodParams = new ProductFindWindow.Params("");
                prodParams.IsAllowMultiSelect = true;
                prodParams.IsMultiQtyView = false;
                prodParams.Ocode = GVar.LoginUser.OfficeCode;
                fbProduct.Parms = prodParams;
            }
            else
            {
                ProductInformalFindWindow.Params informalParams = new ProductInformalFindWindow.Params("");
                informalParams.IsAllowMultiSelect = true;
                informalParams.IsMultiQtyView = false;
                informalParams.Ocode = GVar.LoginUser.OfficeCode;
                fbProduct.Parms = informalParams;
            }

            // 기간: 시작일은 해당 월 1일, 종료일은 해당 월 말일
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);
            // AddMonths then subtracting that date's day lands on the last day of SelectedDate2's
            // month. Example: on day 31, if the next month has 30 days, AddMonths gives its 30th,
            // and subtracting 30 days gives day 31 of the original month.
            DateTime nextMonth = dtpDate.SelectedDate2.AddMonths(1);
            dtpDate.SelectedDate2 = nextMonth.AddDays(-nextMonth.Day);

            // Both branches preselect the login office. They differ only in the second argument
            // passed to GetFillComboBoxData.
            if (GVar.ConfigDB.AddonOfficesDirector)
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            else
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);

            InitSpread();
        }

        private void InitSpread()
        {
            // Fills the combo editor of the creator column with employee items.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, default(MjDataGrid.CustomSummaryType));
            // Both price columns use the configured price decimal count, while price3 always shows
            // two decimals.
            dataGrid1.SetColumnTypeNumber("price1", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("price2", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("price3", 2, false, false, true, false);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The permission check runs after rendering. A user without view permission sees the
            // window close at once.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }

            dtpDate.Focus();
        }

        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            // Saves the form settings and then the grid layout, so the next opening restores both.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only unmodified keys are handled, so Ctrl+F5 and similar combinations pass through.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                return;

            switch (e.Key)
            {
                case Key.F5:
                    // Clicking through the button runs the same handler as a mouse click. Marking
                    // the key handled stops it from reaching other controls.
                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;
                case Key.F7:
                    ControlsUtil.PerformClick(btnPrint);
                    e.Handled = true;
                    break;
                case Key.F8:
                    ControlsUtil.PerformClick(btnExcel);
                    e.Handled = true;
                    break;
                case Key.Escape:
                    ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                    break;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs its own permission. Without it the user gets a message and nothing
            // prints.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            MjDataGridPrintContent printContent = new MjDataGridPrintContent();
            printContent.Header.Title = Title;
            printContent.Header.LeftText = GVar.LoginUser.OfficeName;
            // The print header carries the window title and the login office name, on a landscape
            // page.
            printContent.IsLandscape = true;

            dataGrid1.PrintDialog(printContent, false, null, true);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports dataGrid1 to Excel.
            GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true, false, false, "", "", false, null, false);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor stays until the table is bound and the empty-result notice has been
            // shown.
            this.Cursor = Cursors.Wait;

            string sql = GetSqlSelect();
            // Sorts by product code1, and within one product shows the newest change first.
            sql += " ORDER BY p.code1, a.data_created DESC";

            // The old table is disposed before it is replaced, so its resources are released.
            if (m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = GVar.Db.GetDataTable(sql, true, false);
            dataGrid1.ItemsSource = m_dtTable;

            // An empty result still replaces the grid contents and shows a brief floating notice.
            if (m_dtTable.Rows.Count == 0)
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);

            this.Cursor = Cursors.Arrow;
        }

        private string GetSqlSelect()
        {
            // Each of the three UNION ALL branches fills one price column and zeroes the other
            // two. A row therefore has at most one non-zero price, which tells its cost_type. Only
            // the cost_type 0 branch gets the office filter.
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT");
            sql.Append(" p.code1 AS pcode1, p.code2 AS pcode2, p.user_define1 AS style_no,");
            sql.Append(" pc.name AS pclassnm3, p.name AS pname, p.norm AS pnorm, a.data_created, a.part,");
            sql.Append(" a.price1, a.price2, a.price3, a.data_creator");
            sql.Append(" FROM(");
            sql.Append(GetSqlCostLog(0, "a.price AS price1, 0 AS price2, 0 AS price3", true));
            sql.Append(" UNION ALL");
            sql.Append(GetSqlCostLog(1, "0 AS price1, a.price AS price2, 0 AS price3", false));
            sql.Append(" UNION ALL");
            sql.Append(GetSqlCostLog(2, "0 AS price1, 0 AS price2, a.price AS price3", false));
            sql.Append(" ) AS a");
            // Inner joins drop log rows whose product or product category is not found.
            sql.Append(" INNER JOIN product_m AS p ON a.pcode = p.code");
            sql.Append(" INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code");
            return sql.ToString();
        }

        /// <summary>
        /// Builds one SELECT over allalor_pcost_log for a single cost_type, with _priceColumns
        /// placed as given. The date range covers both end days in full, from 00:00:00 to 23:59:59.
        /// </summary>
        private string GetSqlCostLog(int _costType, string _priceColumns, bool _isOfficeFilter)
        {
            string sql = " SELECT";
            sql += " a.part, a.pcode, " + _priceColumns + ",";
            sql += " a.data_created, a.data_creator";
            sql += " FROM allalor_pcost_log AS a";
            sql += " WHERE";
            if (_isOfficeFilter)
                sql += " a.ocode = " + ToSqlNumber(cmbOffice.SelectedValue) + " AND";
            sql += " a.cost_type = " + _costType;
            sql += string.Format(" AND a.data_created BETWEEN '{0:yyyy-MM-dd} 00:00:00' AND '{1:yyyy-MM-dd} 23:59:59'", dtpDate.SelectedDate1, dtpDate.SelectedDate2);

            // A multi-selection takes priority over the single code. With neither, no product
            // condition is added.
            if (string.IsNullOrEmpty(fbProduct.ResultMutiCode))
            {
                if (!string.IsNullOrEmpty(fbProduct.Code))
                    sql += " AND a.pcode = " + ToSqlNumber(fbProduct.Code);
            }
            else
            {
                // ResultMutiCode is appended right after "a.pcode", so it must supply both the
                // operator and the operand.
                sql += string.Format(" AND a.pcode {0}", fbProduct.ResultMutiCode);
            }

            return sql;
        }

        /// <summary>
        /// Returns the trimmed value as digits if it parses as a long, otherwise the text NULL. For
        /// example, " 42 " gives "42", while null, "" and "A1" give "NULL".
        /// </summary>
        private static string ToSqlNumber(object _value)
        {
            long number;
            if (_value != null && long.TryParse(_value.ToString().Trim(), out number))
                return number.ToString();
            return "NULL";
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // A successful product pick starts a query at once through the Click event.
            if (succ)
                btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            // The flag is read again on each focus, so fbProduct switches finder types if the
            // setting changed after the window loaded. The check compares Parms.ToString() with
            // each nested Params type name, and only a mismatch replaces the parameters.
            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params")
                {
                    ProductFindWindow.Params prodParams = new ProductFindWindow.Params("");
                    prodParams.IsAllowMultiSelect = true;
                    prodParams.IsMultiQtyView = false;
                    prodParams.Ocode = GVar.LoginUser.OfficeCode;
                    fbProduct.Parms = prodParams;
                }
            }
            else if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
            {
                ProductInformalFindWindow.Params informalParams = new ProductInformalFindWindow.Params("");
                informalParams.IsAllowMultiSelect = true;
                informalParams.IsMultiQtyView = false;
                informalParams.Ocode = GVar.LoginUser.OfficeCode;
                fbProduct.Parms = informalParams;
            }
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection that removes nothing, such as the first one made while filling the combo
            // box, does not trigger a query. An empty combo box does not either.
            if (e.RemovedItems.Count == 0 || cmbOffice.Items.Count == 0)
                return;

            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // Only supplies values for col_cost_type_name. All other unbound columns and set-data
            // calls are left alone.
            if (!e.IsGetData || e.Column != col_cost_type_name)
                return;

            string partName = string.Empty;
            object part = e.GetListSourceFieldValue("part");
            if (part != DBNull.Value)
            {
                // Maps part 0, 1 and 2 to their labels. Any other number, or DBNull, leaves the
                // cell empty. A part that is not an integer makes int.Parse throw.
                switch (int.Parse(part.ToString()))
                {
                    case 0:
                        partName = "상품관리(수동)";
                        break;
                    case 1:
                        partName = "발주등록(자동)";
                        break;
                    case 2:
                        partName = "입고처리(자동)";
                        break;
                }
            }

            e.Value = partName;
        }
    }
}

// SaleImmdTaxFindWindow: finds a directly entered tax invoice (sale_tax_m / buy_tax_m with immd_yn = 1) of one office
// for SaleImmdTaxManageUC (no file of the first commit defines it). The caller sets m_ocode, shows it, and on true reads
// ResultMasterIdx. The search is the date term (writedate) and a part of the customer name, with the invoice's totals.
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    public partial class SaleImmdTaxFindWindow : Window
    {
        /// <summary>사업장 코드 (호출하는 쪽이 정한다)</summary>
        public int m_ocode = -1;

        /// <summary>고른 계산서의 midx (고르지 않았으면 -1)</summary>
        public int ResultMasterIdx { get; private set; } = -1;

        private readonly BizMode m_bizMode;
        /// <summary>
        /// Both table names are fixed here from the business mode, and only these two literal names
        /// are ever joined into the query that DataQuery builds.
        /// </summary>
        private readonly string MST_TABLE_NAME;
        private readonly string DET_TABLE_NAME;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        public SaleImmdTaxFindWindow(BizMode _bizMode)
        {
            InitializeComponent();
            m_bizMode = _bizMode;
            // The same tables SaleImmdTaxManageUC keeps its invoices in.
            MST_TABLE_NAME = (_bizMode == BizMode.BUY) ? "buy_tax_m" : "sale_tax_m";
            DET_TABLE_NAME = (_bizMode == BizMode.BUY) ? "buy_tax_d" : "sale_tax_d";
            Title = (_bizMode == BizMode.BUY) ? "매입 계산서 찾기" : "매출 계산서 찾기";
            // The form config key joins the class name and the mode, for example
            // SaleImmdTaxFindWindow_SALE, so the buy and sale windows keep separate settings; the
            // grid config is keyed by that form config's id.
            m_cfgForm = GMod.GetUserConfig(GetType().Name + "_" + _bizMode.ToString(), 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the shared load step returns false, the window closes before the grid is styled
            // or queried.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
            // The term starts at the current month and the list is filled at once, so the first
            // results appear without pressing Query.
            dtpDate.ThisMonth();
            DataQuery();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // A key pressed with any modifier passes through untouched, so Shift+Enter or Ctrl+F5
            // reach the focused control instead.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
            switch (e.Key)
            {
                case Key.F5: DataQuery(); e.Handled = true; break;
                case Key.Enter: SelectFocused(); e.Handled = true; break;
                // Escape closes without setting DialogResult, so the caller gets no true result
                // and ResultMasterIdx stays -1.
                case Key.Escape: Close(); e.Handled = true; break;
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e) { DataQuery(); }
        private void btnOK_Click(object sender, RoutedEventArgs e) { SelectFocused(); }
        private void btnClose_Click(object sender, RoutedEventArgs e) { Close(); }
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e) { SelectFocused(); }

        private void DataQuery()
        {
            // Detail lines are LEFT JOINed and summed per master. IFNULL turns the NULL sums of a
            // master with no detail lines into 0, so such an invoice still lists with zero totals.
            string sql = "SELECT m.midx, m.writedate, c.comp_name, m.remarks"
                + ", IFNULL(SUM(d.sup_amt), 0) AS sup_amt, IFNULL(SUM(d.vat), 0) AS vat, IFNULL(SUM(d.sup_amt + d.vat), 0) AS tot_amt"
                + " FROM " + MST_TABLE_NAME + " AS m"
                + " LEFT JOIN customers AS c ON m.ccode = c.code"
                + " LEFT JOIN " + DET_TABLE_NAME + " AS d ON m.midx = d.midx"
                + " WHERE m.immd_yn = 1"
                + " AND m.writedate BETWEEN @date1 AND @date2";
            // With m_ocode left at -1 (or 0), no office filter is added and invoices of every
            // office are listed; @ocode is still passed but not referenced.
            if (m_ocode > 0) sql += " AND m.ocode = @ocode";
            // The name filter is wrapped in % on both sides, so typing abc matches any comp_name
            // that contains abc anywhere.
            if (txtCustomer.Text.Trim() != string.Empty) sql += " AND c.comp_name LIKE @comp_name";
            sql += " GROUP BY m.midx, m.writedate, c.comp_name, m.remarks ORDER BY m.writedate DESC, m.midx DESC";

            var parms = new System.Data.Common.DbParameter[]
            {
                GVar.Db.CreateDbParameter("@date1", dtpDate.SelectedDate1.Date),
                GVar.Db.CreateDbParameter("@date2", dtpDate.SelectedDate2.Date),
                GVar.Db.CreateDbParameter("@ocode", m_ocode),
                GVar.Db.CreateDbParameter("@comp_name", "%" + txtCustomer.Text.Trim() + "%"),
            };
            DataTable dt = GVar.Db.GetDataTable(sql, parms);
            // A failed query leaves the previous rows in the grid.
            if (dt == null) return;
            dataGrid1.ItemsSource = dt;
        }

        private void SelectFocused()
        {
            DataRowView rowView = dataGrid1.GetFocusedRow() as DataRowView;
            if (rowView == null) return;
            ResultMasterIdx = Convert.ToInt32(rowView["midx"]);
            // Setting DialogResult to true closes the dialog and is the caller's signal to read
            // ResultMasterIdx.
            DialogResult = true;
        }
    }
}

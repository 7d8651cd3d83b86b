// HanOrdHouseHoldManageUC: 가맹점 집품현황 — 로그인한 가맹점의 출고일 발주(sale_ord_m/d)를 상품별로 모아 발주수량과
// 출고수량을 보여 준다. 본사용 페이지단 화면(HanOrdHouseHoldAdminManageUC)의 상품별 합계를 그 가맹점 자신의 발주로 본다.
using System;
using System.Data;
using System.Data.Common;
using System.Windows;
using System.Windows.Input;
using MjLib;
using MjWpfControls;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    public partial class HanOrdHouseHoldManageUC : MdiChildCommon
    {
        private readonly IConfigManager m_cfgForm;
        private readonly IConfigManager m_cfgGrid;
        /// <summary>
        /// Replaced with a new result table on every refresh. The grid only displays it and nothing
        /// is written back.
        /// </summary>
        private DataTable m_dtTable;

        public HanOrdHouseHoldManageUC()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            PreviewKeyDown += Window_PreviewKeyDown;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (LoadedCommon(m_cfgForm) == false) { Close(); return; }
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true)) { Close(); return; }

            // The grid is read-only, with SUM summaries. The qty and out_tot_qty columns and their
            // totals use the configured quantity decimal places.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.SUM);
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("out_tot_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.AddTotalSummary("out_tot_qty", GVar.ConfigDB.OptQtyDecNum);
            // The delivery date starts at today and is queried at once, so the screen opens with
            // today's figures.
            dtpDate.SelectedDate = DateTime.Today;
            RefreshSheet();
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only unmodified keys are handled. F5, F7, F8 and Escape each click their button, so
            // the shortcuts run the same checks as the buttons.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
            switch (e.Key)
            {
                case Key.F5: ControlsUtil.PerformClick(btnQuery); e.Handled = true; break;
                case Key.F7: ControlsUtil.PerformClick(btnPrint); e.Handled = true; break;
                case Key.F8: ControlsUtil.PerformClick(btnExcel); e.Handled = true; break;
                case Key.Escape: ControlsUtil.PerformClick(btnClose); e.Handled = true; break;
            }
        }

        private void RefreshSheet()
        {
            // One row per product. For example, two order lines for the same product with qty 3
            // and 2 on the chosen date give one row with qty 5, and out_tot_qty is summed the same
            // way.
            string sql = "SELECT d.pcode, p.code1 AS pcode1, d.pname, d.pnorm, SUM(d.qty) AS qty, SUM(d.out_tot_qty) AS out_tot_qty";
            sql += " FROM sale_ord_m AS m";
            sql += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx";
            sql += " INNER JOIN product_m AS p ON d.pcode = p.code";
            // 가맹점 발주는 본사(사업장 1)에 가맹점의 거래처코드(ocustlink)로 들어 있다 (HanHeadOrderListReportUC와 같이)
            sql += " WHERE m.ccode = (SELECT a.ccode FROM ocustlink AS a WHERE a.ocode_to = @ocode LIMIT 1) AND m.ocode = 1 AND m.deliverydate = @deliverydate";
            sql += " GROUP BY d.pcode, p.code1, d.pname, d.pnorm";
            sql += " ORDER BY d.pname, d.pnorm";

            // @ocode is the logged-in user's office. If ocustlink has no row for it, the subquery
            // yields NULL, the ccode comparison matches nothing, and the grid is empty. An empty
            // date picker falls back to today, sent as a yyyy-MM-dd string.
            m_dtTable = GVar.Db.GetDataTable(sql, new DbParameter[] {
                GVar.Db.CreateDbParameter("@ocode", GVar.LoginUser.OfficeCode),
                GVar.Db.CreateDbParameter("@deliverydate", (dtpDate.SelectedDate ?? DateTime.Today).ToString("yyyy-MM-dd")) });
            dataGrid1.ItemsSource = m_dtTable;
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e) { RefreshSheet(); }

        private void btnClose_Click(object sender, RoutedEventArgs e) { Close(); }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false, "", false, false);
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the print permission. Without it an information message appears and
            // nothing is printed.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = Title;
            content.Header.LeftText = GVar.LoginUser.OfficeName;
            // The header date uses the same fallback to today as the query when the picker is
            // empty.
            content.Header.CenterText = string.Format("출고일 : {0:yyyy-MM-dd}", dtpDate.SelectedDate ?? DateTime.Today);
            dataGrid1.PrintDialog(content, false, null, true);
        }
    }
}

// ProdResultEditUC: 생산실적관리 (menu "생산계획 실적조회 수정", MainWindow.DcsAndAddonMenus mnuProdResultEditUC_Click; authority item
// ProdResultEditUC of AddonRegisterWindow.ProductionPlan). Written after its siblings ProdResultReportUC (the same result rows of a
// plan period) and the windows it opens: ProdResultPoorWindow (defects; it writes bad_qty itself) and
// ProdResultOutWindow (outsourcing split; the vendors and quantities it returns become out_ccode/out_qty).
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// 생산실적관리: 계획기간의 작업지시 실적을 읽어 생산수량/비고를 고치고, 불량/외주를 입력한다.
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class ProdResultEditUC : MdiChildCommon
    {
        /// <summary>
        /// Holds the rows of the last query. The grid is bound to it, so cell edits change these
        /// rows directly, and RefreshSheet disposes and replaces it on every query.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Per-user settings of this form: they hold the saved equipment choice and are passed to
        /// LoadedCommon and ClosingCommon.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid settings looked up by the form config's ID, so they can only be loaded after
        /// m_cfgForm is set.
        /// </summary>
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Every save in this class goes through this object's UpdateField.
        /// </summary>
        private CallaVel.DbObject.ProdResultTable m_dbObject;

        public ProdResultEditUC()
        {
            InitializeComponent();
            // The form config must be loaded first, because the grid config is found by its
            // GetID().
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_dbObject = new CallaVel.DbObject.ProdResultTable(GVar.Db);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the form closes and returns at once, so the date
            // range, the equipment list and the grid style are never set.
            if (LoadedCommon(m_cfgForm) == false)
            {
                Close();
                return;
            }

            // 이번 달 1일부터 말일까지
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);
            // Moves the end date to the last day of its month. For the 15th, AddMonths(1) gives
            // the 15th of the next month, and subtracting that Day of 15 lands on the last day of
            // the original month.
            dtpDate.SelectedDate2 = dtpDate.SelectedDate2.AddMonths(1).AddDays(-(dtpDate.SelectedDate2.AddMonths(1).Day));
            // Fills the equipment list with an ALL item on top and selects the value saved under
            // cmbEquip, or "0" when nothing was saved.
            FillComboBoxUtil.Fill(cmbEquip, EquipTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbEquip", "0"));

            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
            // The third argument is true only for prod_qty, the one of these four columns that
            // CellValueChanged saves.
            foreach (string col in new string[] { "order_qty", "prod_qty", "bad_qty", "out_qty" })
                dataGrid1.SetColumnTypeNumber(col, 0, col == "prod_qty", false, true, true);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The view-or-use check runs only after the content is rendered, and a failed check
            // closes the form.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
                Close();
        }

        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Any modifier key skips the shortcuts, so Ctrl+F5 or Shift+Escape fall through to
            // normal handling.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                return;
            switch (e.Key)
            {
                // PerformClick runs the button's own handler, so F5 queries, F8 exports and Escape
                // closes exactly as the buttons do. Setting Handled stops the key from reaching
                // the focused control.
                case Key.F5:
                    ControlsUtil.PerformClick(btnQuery);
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

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;
            RefreshSheet();
            Cursor = Cursors.Arrow;
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void cmbEquip_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A change with no removed item is the first selection, such as the one made while the
            // list is filled, so it does not overwrite the stored value.
            if (e.RemovedItems.Count == 0)
                return;
            m_cfgForm.SetValue("cmbEquip", Convert.ToString(cmbEquip.SelectedValue));
        }

        /// <summary>
        /// 계획기간(설비)의 작업지시 실적. plan_hour_s(계획시작 일시)는 시작일시가 비어 있는 실적을 고칠 때 ProdResultTable.UpdateField가 시작으로 쓴다.
        /// UpdateField는 data_updater(수정자: 고치는 사용자)를 쓰고 data_updated를 고친 시각으로 바꾼다.
        /// </summary>
        private void RefreshSheet()
        {
            // order_lot joins the order number and orderseq with _L, so order A with orderseq 3
            // gives A_L3.
            string sql = "SELECT r.midx, r.order_midx, a.order_no, CONCAT(a.order_no, '_L', a.orderseq) AS order_lot,";
            sql += " DATE_FORMAT(b.plandate, '%Y-%m-%d') AS plandate,";
            // Hour 9 and minute 5 are padded to 09:05:00 and appended to the plan date.
            sql += " CONCAT(DATE_FORMAT(b.plandate, '%Y-%m-%d'), ' ', LPAD(b.plan_hour, 2, '0'), ':', LPAD(b.plan_minute, 2, '0'), ':00') AS plan_hour_s,";
            sql += " e.equip_name, p.code1 AS pcode1, p.name AS pname, p.norm AS pnorm,";
            sql += " r.order_qty, r.prod_qty, r.bad_qty, r.out_qty, r.out_ccode, c.comp_name AS out_cname,";
            // data_updater is not a stored column: it is the @updater parameter, the logged-in
            // user's code, repeated in every row.
            sql += " r.start_dt, r.start_dtm, r.end_dt, r.end_dtm, r.work_state, r.stay_qty, r.los_weight, r.remark, r.data_updated, @updater AS data_updater";
            sql += " FROM prod_result AS r";
            // The INNER JOINs keep only results whose order, plan, product and equipment rows all
            // exist.
            sql += " INNER JOIN prod_order AS a ON r.order_midx = a.midx";
            sql += " INNER JOIN prodplan_mmdd AS b ON a.plan_midx = b.midx";
            sql += " INNER JOIN product_m AS p ON a.code = p.code";
            sql += " INNER JOIN equip AS e ON a.equip_code = e.equip_code";
            // The LEFT JOIN keeps results with no outsourcing vendor, and their out_cname comes
            // back null.
            sql += " LEFT JOIN customers AS c ON r.out_ccode = c.code";
            // BETWEEN includes both ends, and both parameters are passed with .Date, so the time
            // parts of the picked dates are dropped.
            sql += " WHERE b.plandate BETWEEN @date1 AND @date2";
            // Index 0 is the ALL item added on load, so the equipment filter is added only for a
            // real equipment choice.
            if (cmbEquip.SelectedIndex > 0)
                sql += " AND a.equip_code = @equip";
            sql += " ORDER BY a.order_no, a.orderseq, r.orderseq";

            if (m_dtTable != null)
                m_dtTable.Dispose();
            // @equip is always passed, even when the SQL has no equipment filter.
            m_dtTable = GVar.Db.GetDataTable(sql, new DbParameter[] {
                GVar.Db.CreateDbParameter("@date1", dtpDate.SelectedDate1.Date),
                GVar.Db.CreateDbParameter("@date2", dtpDate.SelectedDate2.Date),
                GVar.Db.CreateDbParameter("@equip", GMod.ConvertToInt(cmbEquip.SelectedValue)),
                GVar.Db.CreateDbParameter("@updater", GVar.LoginUser.UserCode) });
            // The grid is rebound before the empty check, so an empty or null result also clears
            // the rows shown.
            dataGrid1.ItemsSource = m_dtTable;

            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            else
                dataGrid1.View.Focus();
        }

        /// <summary>
        /// 생산수량/비고를 고치면 그 칸만 실적에 저장한다 (수정 권한).
        /// </summary>
        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Edits to any other column are neither written nor rolled back here.
            if (e.Column.FieldName != "prod_qty" && e.Column.FieldName != "remark")
                return;
            // The grid row is a DataRowView, and its Row is the row in m_dtTable.
            DataRow row = ((DataRowView)e.Row).Row;
            // Because of short-circuiting, UpdateField runs only when the user has edit authority.
            // Either failure rejects the change, which puts the cell back to its value before the
            // edit.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.EDIT, false, true, true) || !m_dbObject.UpdateField(row, e.Column.FieldName))
            {
                row.RejectChanges();
                return;
            }
            // AcceptChanges makes the saved value the row's new original, so a later RejectChanges
            // on this row will not undo it.
            row.AcceptChanges();
        }

        /// <summary>
        /// 불량수량은 불량 입력창, 외주수량은 외주분할창을 연다.
        /// </summary>
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only left double-clicks on a column while a data row is focused go on. A negative
            // FocusedRowHandle means no data row is focused.
            if (e.ChangedButton != MouseButton.Left || e.HitInfo.Column == null || dataview.FocusedRowHandle < 0)
                return;
            DataRow row = ((DataRowView)dataGrid1.GetRow(dataview.FocusedRowHandle)).Row;

            if (e.HitInfo.Column.FieldName == "bad_qty")
            {
                // The defect dialog opens without the edit check, and its result is not read here,
                // so this handler itself changes nothing in the row.
                new ProdResultPoorWindow(row) { Owner = Window.GetWindow(this) }.ShowDialog();
            }
            else if (e.HitInfo.Column.FieldName == "out_qty")
            {
                if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.EDIT, false, true, true))
                    return;
                // Edit authority is checked before the outsourcing dialog opens, and cancelling
                // the dialog leaves the row untouched.
                ProdResultOutWindow win = new ProdResultOutWindow(row) { Owner = Window.GetWindow(this) };
                if (win.ShowDialog() != true)
                    return;

                // 외주처리수량이 0이하인 줄은 빼고(창의 안내대로), 외주처는 첫 외주처, 외주수량은 합계.
                DataRow[] outRows = win.m_dtTable.Select("ccode <> -1 AND qty > 0");
                // If no line names a vendor with a positive quantity, nothing in the row is
                // changed.
                if (outRows.Length == 0)
                    return;
                // For two vendor lines with qty 30 and 20, out_qty becomes 50, and the first
                // line's vendor code and name become out_ccode and out_cname.
                row["out_qty"] = outRows.Sum(r => GMod.ConvertToInt(r["qty"]));
                row["out_ccode"] = outRows[0]["ccode"];
                row["out_cname"] = outRows[0]["cname"];
                // The second update runs only if the first succeeds. The in-memory edits are
                // accepted only when both report success; otherwise they are rejected, restoring
                // out_qty, out_ccode and out_cname in the row.
                if (m_dbObject.UpdateField(row, "out_qty") && m_dbObject.UpdateField(row, "out_cname"))
                    row.AcceptChanges();
                else
                    row.RejectChanges();
            }
        }
    }
}

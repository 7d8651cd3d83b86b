/*
 * Shows each account's summed debit and credit postings for one office over a chosen date range,
 * with a balance on the side the account carries. The constructor loads the user's form and grid
 * settings. Loading sets up the grid, fills the office combo and defaults the range to this month.
 * After rendering, the window checks view rights and closes if they are missing. A query builds
 * SQL from the range and the selected office, adds balance expression columns and binds the result
 * to the grid, which print, Excel export and office changes then use.
 */
using DevExpress.Xpf.Grid;
using MjLib;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.Modules;
using J3Main.DbObject;
using MjWpfControls;
using J3Main.Properties;
using MjLib.DB;

namespace J3Main {
    /// <summary>
    /// AcntMonthlyBalanceSheetUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class AcntMonthlyBalanceSheetUC : MdiChildCommon {
        #region Initialize

        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;

        public AcntMonthlyBalanceSheetUC() {
            InitializeComponent();

            //사용자 정보 설정 불러오기 DB
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            // Grid settings are keyed by the form settings' ID, so this lookup must come after the
            // form settings are loaded.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // A failed initialization closes the window at once, before any query can run.
            if (InitControls() == false) {				//컨트롤초기화
                this.Close();
                return;
            }
        }

        // 컨트롤 초기화
        private bool InitControls() {

            if (LoadedCommon(m_cfgForm) == false)			//폼로드 공통
                return false;

            InitSpread();

            // The combo starts on the logged-in user's office. Non-admin users cannot change it,
            // so their queries stay limited to that office.
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            if (GVar.LoginUser.IsAdmin == false)
                cmbOffice.IsEnabled = false;

            this.termDate.ThisMonth();

            return true;
        }

        // 스프레드 초기화
        private void InitSpread() {

            // The four amount columns get the configured number of decimals and a footer total.
            // The names must match the query columns and the two balance columns that RefreshSheet
            // adds.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, MjWpfControls.MjDataGrid.CustomSummaryType.None);

            dataGrid1.SetColumnTypeNumber("debit_balance", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("debit", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("credit", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("credit_balance", GVar.ConfigDB.OptAmtDecNum);

            dataGrid1.AddTotalSummary("debit_balance", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("debit", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("credit", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("credit_balance", GVar.ConfigDB.OptAmtDecNum);
        }

        
        private void Window_ContentRendered(object sender, EventArgs e) {
            // Rights are checked after rendering, not on load. Without VIEW_OR_USE rights the
            // window closes.
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true) == false) {
                this.Close();
                return;
            }
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e) {
            // Saves the form settings and the grid layout so the next opening restores them.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            // Each shortcut fires only with no modifier keys held. It is marked handled so no
            // other control also acts on it.
            switch (e.Key) {
                case Key.Escape:
                    if (Keyboard.Modifiers == ModifierKeys.None) {
                        btnClose.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (Keyboard.Modifiers == ModifierKeys.None) {
                        btnQuery.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F7:
                    if (Keyboard.Modifiers == ModifierKeys.None) {
                        btnPrint.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (Keyboard.Modifiers == ModifierKeys.None) {
                        btnExcel.PerformClick();
                        e.Handled = true;
                    }
                    break;
            }
        }

        #endregion

        //조회
        private void btnQuery_Click(object sender, RoutedEventArgs e) {
            RefreshSheet();
        }

        //조회
        private void RefreshSheet() {
            // Ranges longer than a year are refused with a message before any database work or
            // cursor change.
            if(termDate.IsMoreThenOneYear())
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_VIEW_OVER_YEAR, "");
                return;
            }

            this.Cursor = Cursors.Wait;

            StringBuilder strSb = new StringBuilder();

            // Joins voucher headers to their detail lines and accounts, plus the translated-name
            // join from AccountsTable. It sums debit and credit per account, sorted by category
            // and then account code.
            strSb.AppendFormat("SELECT a.cate_code, d.account_code, {0}.name AS account_name, a.balance_side"
                , AccountsTable.TransTblAlias("a"));
            strSb.Append(", SUM(d.dr_amt) AS debit, SUM(d.cr_amt) AS credit");
            
            strSb.Append(" FROM accountbook_m m");
            strSb.Append(" INNER JOIN accountbook_d d ON m.midx = d.midx");
            strSb.Append(" INNER JOIN accounts a ON d.account_code = a.code");
            strSb.Append(AccountsTable.TransTblJoin("accounts", "a"));
            strSb.Append(" INNER JOIN account_category c ON a.cate_code = c.code");

            // BETWEEN takes both bounds, so postings on the first and last day are included.
            strSb.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", termDate.Text1, termDate.Text2);
            strSb.AppendFormat(" AND m.ocode = {0}", cmbOffice.SelectedValue);
            strSb.Append(" GROUP BY a.cate_code, d.account_code, a.name, a.balance_side");
            strSb.Append(" ORDER BY a.cate_code, d.account_code");

            DataTable dt;
            string sql = strSb.ToString();
            dt = GVar.Db.GetDataTable(sql);

            foreach (DataRow row in dt.Rows)
            {
                // Shortens each account name through GetFitAccountName with a limit of 18 so it
                // fits the grid column.
                row["account_name"] = AccountsTable.GetFitAccountName(row["account_name"].ToString(), 18);
            }
            // A missing sum counts as 0, and only the account's own side gets a balance. For
            // example, balance_side 0 with debit 500 and credit 200 gives debit_balance 300 and a
            // null credit_balance.
            dt.Columns.Add("debit_balance", typeof(double), "IIF(balance_side = 0, ISNULL(debit, 0) - ISNULL(credit, 0), null)");
            dt.Columns.Add("credit_balance", typeof(double), "IIF(balance_side = 1, ISNULL(credit, 0) - ISNULL(debit, 0), null)");

            // Commits the name edits so the bound table has no rows pending as modified.
            dt.AcceptChanges();

            this.dataGrid1.ItemsSource = dt;
            // An empty result shows a floating notice. Otherwise focus moves into the grid view.
            if (dt.Rows.Count == 0)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }

            if (dt.Rows.Count > 0)
            {
                dataGrid1.View.Focus();
            }
            
            this.Cursor = Cursors.Arrow;
        }

        //인쇄
        private void btnPrint_Click(object sender, RoutedEventArgs e) {

            // Printing needs the print permission. Without it, the user only gets a message.
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true) == false){
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            MjDataGridPrintContent contents = new MjDataGridPrintContent();

            contents.Header.Title = this.Title;
            // Keeps the office text from two characters after "]". For example, "[01] Head"
            // becomes "Head".
            contents.Header.LeftText = this.cmbOffice.Text.Substring(this.cmbOffice.Text.IndexOf("]")+2);

            contents.IsLandscape = true;

            dataGrid1.PrintDialog(contents, false, null, true);
        }

        //엑셀
        private void btnExcel_Click(object sender, RoutedEventArgs e) {
            GMod.ExportToExcel(this.dataGrid1, false);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores events where nothing was removed or nothing was added, such as the first
            // selection while the combo is filled.
            if (e.RemovedItems.Count == 0 || e.AddedItems.Count == 0)
            {
                return;
            }

            // Requeries only when the added item's key equals the combo's current SelectedValue.
            if ((int)((e.AddedItems[0] as DataRowView)[this.cmbOffice.SelectedValuePath]) != (int)this.cmbOffice.SelectedValue) 
            {
                return;
            }

            this.btnQuery.PerformClick();
        }

    }
}

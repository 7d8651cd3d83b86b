/*
 * Shows transfer results for one selected bank account over a date range, fetched through
 * ModKookminBank. Loading fills the account combo box and sets the grid style. A query checks the
 * range and the account, loads that account's authentication info, requests the results and
 * converts the JSON reply into a DataTable. It then rewrites date, time, amount and bank-code
 * cells as display text and binds the table to the grid. F5, F7, F8 and Escape trigger the query,
 * print, Excel and close buttons, and closing saves the form settings and the grid layout.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using MjWpfForms;
using M = J3Main.Properties.Resources;
using MM = J3Main.Modules;
using J = J3Main.DbObject;
using MjWpfControls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using J3Main.Modules;
using J3Main.BaseClasses;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class KbTransResultReportUC : MdiChildCommon
    {
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        public KbTransResultReportUC()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid config is keyed by the form config's ID, so it must be created after
            // m_cfgForm.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If setup fails, the window closes right after loading.
            if (!InitControls())
            {
                Close();
                return;
            }
        }

        private bool InitControls()
        {
            if (!base.LoadedCommon(m_cfgForm))
            {
                return false;
            }

            MM.FillComboBoxUtil.Fill(cmbMyAccount, ModKookminBank.GetFillComboBoxData_MyAccount(), MM.FillComboBoxUtil.TopItemType.NONE);
            // An empty account list only shows a notice and the form stays open; any later query
            // then stops at the account check in RefreshSheet.
            if (cmbMyAccount.Items.Count == 0)
            {
                MsgBox.ShowInformation("등록된 국민은행 계좌가 없습니다.\r\n계좌관리에서 국민은행 계좌를 먼저 등록해 주세요.", "국민은행 바로ERP");
            }

            InitSpread();
            termDate.ToDay();

            return true;
        }

        private void InitSpread()
        {
            dataGrid.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.CHECKLIST, MjDataGrid.CustomSummaryType.None);
            dataGrid.SetColumnTypeNumber("trsacc_rqst_amt", GVar.ConfigDB.OptAmtDecNum);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Permission is checked once content has rendered, and a user without view or use
            // rights sees the window close.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, J.AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGrid.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:
                    // Only the bare key is handled, so combinations such as Shift+F5 pass through
                    // to other handlers.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnQuery); e.Handled = true; }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnPrint); e.Handled = true; }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnExcel); e.Handled = true; }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnClose); e.Handled = true; }
                    break;
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void RefreshSheet()
        {
            // A range longer than one year is refused before any account check or request.
            if (termDate.IsMoreThenOneYear())
            {
                MsgBox.ShowInformation(M.MSG_VIEW_OVER_YEAR);
                return;
            }

            // A missing selection or any value that converts to zero or less counts as no account
            // chosen.
            int myBankAcctSN = GMod.ConvertToInt(cmbMyAccount.SelectedValue?.ToString());
            if (myBankAcctSN <= 0)
            {
                FloatMsg.Show("계좌를 선택해 주세요.", this);
                return;
            }

            // If authentication info can't be loaded for the account, the query ends here without
            // touching the grid.
            if (!ModKookminBank.Instance.LoadAuthInfo(GVar.Db, myBankAcctSN))
            {
                return;
            }

            this.Cursor = Cursors.Wait;

            // "00" is sent when no inquiry division is selected.
            string getGubun = cmbInquiryDivision.SelectedValue?.ToString() ?? "00";
            // The request takes compact dates, so "YYYY-MM-DD" becomes "YYYYMMDD".
            string strtYmd = termDate.Text1.Replace("-", "");
            string endYmd = termDate.Text2.Replace("-", "");

            JObject res = ModKookminBank.Instance.SelectTransferResult(strtYmd, endYmd, getGubun);
            this.Cursor = Cursors.Arrow;
            if (res == null) return;

            string rtnCode = res["rtn_code"]?.ToString();
            // A non-empty code other than "0000" clears the grid, while a missing code is treated
            // as success.
            if (!string.IsNullOrEmpty(rtnCode) && rtnCode != "0000")
            {
                dataGrid.ItemsSource = null;
                return;
            }

            DataTable dt = ModKookminBank.ConvertRecToDataTable(res);
            // Cells are reformatted before binding, so the grid only ever shows the display
            // strings.
            FormatResultTable(dt);

            dataGrid.ItemsSource = dt;

            if (dt.Rows.Count == 0)
            {
                FloatMsg.Show(M.MSG_ROWS_ZERO, this);
            }
        }

        private void FormatResultTable(DataTable dt)
        {
            foreach (DataRow dr in dt.Rows)
            {
                FormatYmd(dr, "regi_ymd");
                FormatHms(dr, "regi_hms");
                FormatAmount(dr, "trsacc_rqst_amt");
                FormatBankCode(dr, "mnrcvbnkcd");
            }
        }

        /// <summary>
        /// Only 8-character values are reshaped, "YYYYMMDD" into "YYYY-MM-DD"; other values and
        /// absent columns are left alone.
        /// </summary>
        private static void FormatYmd(DataRow dr, string col)
        {
            if (!dr.Table.Columns.Contains(col)) return;
            string val = dr[col]?.ToString() ?? "";
            if (val.Length == 8)
            {
                dr[col] = val.Substring(0, 4) + "-" + val.Substring(4, 2) + "-" + val.Substring(6, 2);
            }
        }

        /// <summary>
        /// A 6-character value such as "143005" becomes "14:30:05"; any other length stays as it
        /// is.
        /// </summary>
        private static void FormatHms(DataRow dr, string col)
        {
            if (!dr.Table.Columns.Contains(col)) return;
            string val = dr[col]?.ToString() ?? "";
            if (val.Length == 6)
            {
                dr[col] = val.Substring(0, 2) + ":" + val.Substring(2, 2) + ":" + val.Substring(4, 2);
            }
        }

        /// <summary>
        /// The cell is replaced by grouped text with no decimals, e.g. "1234567" becomes
        /// "1,234,567"; values that don't parse are left unchanged.
        /// </summary>
        private static void FormatAmount(DataRow dr, string col)
        {
            if (!dr.Table.Columns.Contains(col)) return;
            decimal amt;
            if (decimal.TryParse(dr[col]?.ToString(), out amt))
            {
                dr[col] = amt.ToString("#,##0");
            }
        }

        /// <summary>
        /// A code gets the looked-up bank name appended, e.g. code "X" with name "N" becomes
        /// "X(N)"; empty codes and codes with no name stay as they are.
        /// </summary>
        private static void FormatBankCode(DataRow dr, string col)
        {
            if (!dr.Table.Columns.Contains(col)) return;
            string val = dr[col]?.ToString() ?? "";
            if (string.IsNullOrEmpty(val)) return;
            string bankName = J.BankTable.GetName(val, GVar.Db);
            if (!string.IsNullOrEmpty(bankName))
            {
                dr[col] = val + "(" + bankName + ")";
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing requires a separate print permission, and a denial shows a message and
            // stops.
            if (!GVar.Auth.GetValue("(GV)PrintYn", J.AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(M.Str11068);
                return;
            }
            MjDataGridPrintContent pc = new MjDataGridPrintContent();
            pc.Header.Title = this.Title;
            pc.Header.LeftText = GVar.LoginUser.OfficeName;
            // The header's center text is built from both ends of the current date range, not from
            // the range that was last queried.
            pc.Header.CenterText = string.Format(M.Str04019, termDate.Text1, termDate.Text2);
            dataGrid.PrintDialog(pc, false, null);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid, false);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnKbApproval_Click(object sender, RoutedEventArgs e)
        {
            // Opens an external web page in the system's default handler.
            System.Diagnostics.Process.Start("https://obiz.kbstar.com/quics?page=C066733");
        }
    }
}

// CashBookSaveUC: 금전출납전표 등록 (경비 입출 관리) — 기간의 금전출납(cashbook) 자료를 보여 주고 한 줄씩 넣고/고치고/지운다:
// 일자, 구분(0 현금, 1 카드, 2 은행)과 그 카드/통장, 계정(cashbook_accounts), 적요, 입금/출금 (CashBookTable). 홈택스
// 현금영수증 화면처럼 전표 번호(code)를 주면 그 전표의 날로 열어 그 줄을 고를 수 있게 한다 (RefreshSheet(code)).
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    public partial class CashBookSaveUC : MdiChildCommon
    {
        /// <summary>
        /// Table helper used for every insert, update and delete of a single voucher on this
        /// screen.
        /// </summary>
        private readonly CashBookTable m_dbObject = new CashBookTable(GVar.Db);
        private readonly IConfigManager m_cfgForm;
        private readonly IConfigManager m_cfgGrid;
        /// <summary>
        /// Voucher to open on load; -1 (the parameterless constructor) or any value of 0 or less
        /// opens the current month with empty inputs instead.
        /// </summary>
        private readonly int m_iStartCode;
        private DataTable m_dtTable;
        private int m_iEditCode = -1;        // 입력란에 올린 전표 (-1: 새 전표)

        public CashBookSaveUC() : this(-1) { }

        public CashBookSaveUC(int _code)
        {
            InitializeComponent();
            m_iStartCode = _code;
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // Hooked on PreviewKeyDown so the function keys reach the buttons before a focused
            // input can handle them.
            PreviewKeyDown += Window_PreviewKeyDown;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (LoadedCommon(m_cfgForm) == false) { Close(); return; }
            // If loading fails or the user lacks view/use authority, the screen closes before
            // anything is queried.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE)) { Close(); return; }

            // Only accounts with hidden = 0 are offered, ordered by section and then by name.
            FillComboBoxUtil.Fill(cmbAcnt, new FillComboBoxUtil.FillComboBoxData { TableName = "cashbook_accounts", ValueField = "code", DisplayField = "name", SqlWhere = "hidden = 0", SqlOrderBy = "section, name" });
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid1.SetColumnTypeNumber("income", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("outlay", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("income", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("outlay", GVar.ConfigDB.OptAmtDecNum);

            dtpDate.ThisMonth();
            // A starting voucher replaces this month's range with its own day (see
            // RefreshSheet(int)); otherwise the month is listed and the inputs start as a new
            // voucher.
            if (m_iStartCode > 0) RefreshSheet(m_iStartCode);
            else { RefreshSheet(); ClearInput(); }
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Any held modifier, such as Ctrl or Shift, lets the key pass through without a
            // shortcut.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
            switch (e.Key)
            {
                case Key.F2: ControlsUtil.PerformClick(btnSave); e.Handled = true; break;
                case Key.F4: ControlsUtil.PerformClick(btnDel); e.Handled = true; break;
                case Key.F5: ControlsUtil.PerformClick(btnQuery); e.Handled = true; break;
                case Key.F8: ControlsUtil.PerformClick(btnExcel); e.Handled = true; break;
                case Key.Escape: ControlsUtil.PerformClick(btnClose); e.Handled = true; break;
            }
        }

        private void RefreshSheet()
        {
            // sub_name takes the card name for ctype 1 and the bankbook name for ctype 2, because
            // each join also tests ctype; a cash line gets an empty name, and the LEFT JOINs keep
            // lines that have no match.
            string sql = "SELECT a.*, CASE a.ctype WHEN 0 THEN '현금' WHEN 1 THEN '카드' WHEN 2 THEN '은행' ELSE '' END AS ctype_name";
            sql += ", CASE a.ctype WHEN 1 THEN c.name WHEN 2 THEN b.name ELSE '' END AS sub_name, ac.name AS acnt_name";
            sql += " FROM cashbook AS a";
            sql += " LEFT JOIN credit_card AS c ON a.ctype = 1 AND a.subcode = c.nidx";
            sql += " LEFT JOIN bankbook AS b ON a.ctype = 2 AND a.subcode = b.nidx";
            sql += " LEFT JOIN cashbook_accounts AS ac ON a.acntcode = ac.code";
            // Only the login office's lines are read; both range ends are formatted as yyyy-MM-dd
            // and are included by BETWEEN.
            sql += string.Format(" WHERE a.ocode = {0} AND a.sdate BETWEEN '{1:yyyy-MM-dd}' AND '{2:yyyy-MM-dd}'", GVar.LoginUser.OfficeCode, dtpDate.SelectedDate1, dtpDate.SelectedDate2);
            sql += " ORDER BY a.sdate, a.code";

            m_dtTable = GVar.Db.GetDataTable(sql);
            // The key on code is what lets RefreshSheet(int) find a voucher with Rows.Find.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });
            dataGrid1.ItemsSource = m_dtTable;
        }

        /// <summary>
        /// 전표(_code)의 날로 다시 읽고 그 줄을 입력란에 올린다.
        /// </summary>
        public void RefreshSheet(int _code)
        {
            // If the voucher is missing, the range stays as it was; the later Find then fails and
            // the inputs are cleared.
            DataRow dr = GVar.Db.GetDataRow("SELECT sdate FROM cashbook WHERE code = " + _code);
            if (dr != null)
            {
                DateTime dt = Convert.ToDateTime(dr["sdate"]);
                // Both ends fall on the same day, so only that day's lines are listed.
                dtpDate.SelectedDate1 = dt;
                dtpDate.SelectedDate2 = dt;
            }
            RefreshSheet();

            DataRow row = m_dtTable.Rows.Find(_code);
            // The voucher reaches the inputs only by focusing its grid row, which runs the
            // focused-row handler; no direct fill happens here.
            if (row != null)
                dataGrid1.View.FocusedRowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTable.Rows.IndexOf(row));
            else
                ClearInput();
        }

        private void ClearInput()
        {
            // -1 makes the next save insert a new line instead of updating one.
            m_iEditCode = -1;
            dtpSdate.SelectedDate = DateTime.Today;
            cmbCtype.SelectedIndex = 0;
            txtDetail.Text = txtIncome.Text = txtOutlay.Text = string.Empty;
        }

        private void dataview_FocusedRowChanged(object sender, DevExpress.Xpf.Grid.FocusedRowChangedEventArgs e)
        {
            DataRowView drv = dataGrid1.GetFocusedRow() as DataRowView;
            if (drv == null) return;

            DataRow dr = drv.Row;
            m_iEditCode = GMod.ConvertToInt(dr["code"]);
            dtpSdate.SelectedDate = Convert.ToDateTime(dr["sdate"]);
            // A changed index raises cmbCtype_SelectionChanged, which refills cmbSubcode with
            // cards or bankbooks, so it has to come before subcode is set. The index relies on the
            // combo order 0 현금, 1 카드, 2 은행.
            cmbCtype.SelectedIndex = GMod.ConvertToInt(dr["ctype"]);
            cmbSubcode.SelectedValue = dr["subcode"];
            cmbAcnt.SelectedValue = dr["acntcode"];
            txtDetail.Text = dr["detail"].ToString();
            txtIncome.Text = dr["income"].ToString();
            txtOutlay.Text = dr["outlay"].ToString();
        }

        private void cmbCtype_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 카드는 신용카드, 은행은 통장을 고른다
            if (cmbCtype.SelectedIndex == 1)
                FillComboBoxUtil.Fill(cmbSubcode, CreditCardTable.GetFillComboBoxData());
            else if (cmbCtype.SelectedIndex == 2)
                FillComboBoxUtil.Fill(cmbSubcode, BankbookTable.GetFillComboBoxData());
            else
                cmbSubcode.ItemsSource = null;
            // The sub list can be used only for 카드 and 은행; a cash line has none.
            cmbSubcode.IsEnabled = cmbCtype.SelectedIndex > 0;
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e) { RefreshSheet(); }

        private void btnClose_Click(object sender, RoutedEventArgs e) { Close(); }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false, "", false, false);
        }

        private void btnNew_Click(object sender, RoutedEventArgs e) { ClearInput(); }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT)) return;

            double dIncome = GMod.ConvertToDouble(txtIncome.Text.Replace(",", ""));
            double dOutlay = GMod.ConvertToDouble(txtOutlay.Text.Replace(",", ""));
            // A line needs a date and at least one nonzero amount; income and outlay may both be
            // filled.
            if (dtpSdate.SelectedDate == null || (dIncome == 0 && dOutlay == 0))
            {
                MessageBox.Show("일자와 입금 또는 출금을 입력하세요.", Title);
                return;
            }
            // Card and bank lines must name their card or bankbook.
            if (cmbCtype.SelectedIndex > 0 && cmbSubcode.SelectedValue == null)
            {
                MessageBox.Show("카드/통장을 고르세요.", Title);
                return;
            }

            // Editing rereads the stored row. If that row no longer exists, the empty result table
            // supplies a new row and the save becomes an insert; for example, voucher 15 deleted
            // elsewhere is saved again as a new line.
            DataTable dt = m_iEditCode > 0 ? GVar.Db.GetDataTable("SELECT * FROM cashbook WHERE code = " + m_iEditCode) : GVar.Db.GetEmptyDataTable("cashbook");
            DataRow dr = m_iEditCode > 0 && dt.Rows.Count > 0 ? dt.Rows[0] : dt.NewRow();
            // Defaults are set only for new rows. Editing keeps stored fields such as transfer,
            // b_logcode and data_creator, including those on lines written by
            // CashBookBankMoveDialog.
            if (dr.RowState == DataRowState.Detached)
            {
                dr["ocode"] = GVar.LoginUser.OfficeCode;
                dr["uname"] = string.Empty;
                dr["cname"] = string.Empty;
                dr["transfer"] = 0;
                dr["profit_yn"] = 0;
                dr["input1_type"] = 0;
                dr["b_logcode"] = 0;
                dr["data_creator"] = GVar.LoginUser.UserCode;
                dt.Rows.Add(dr);
            }
            dr["sdate"] = dtpSdate.SelectedDate.Value.Date;
            dr["ctype"] = cmbCtype.SelectedIndex;
            // Cash lines are always saved with subcode 0.
            dr["subcode"] = cmbCtype.SelectedIndex > 0 ? GMod.ConvertToInt(cmbSubcode.SelectedValue) : 0;
            dr["acntcode"] = GMod.ConvertToInt(cmbAcnt.SelectedValue);
            dr["detail"] = txtDetail.Text;
            dr["income"] = dIncome;
            dr["outlay"] = dOutlay;
            dr["data_updater"] = GVar.LoginUser.UserCode;

            // A new row is Added after Rows.Add; a reread row is not, so it is updated.
            bool result = dr.RowState == DataRowState.Added ? m_dbObject.InsertRow(dr) : m_dbObject.UpdateRow(dr);
            if (!result)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this);
            RefreshSheet();
            // The list is reread and the inputs are reset, so the next save starts a new voucher.
            ClearInput();
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.DEL)) return;
            // Only a row loaded into the inputs can be deleted.
            if (m_iEditCode <= 0) { MessageBox.Show(Properties.Resources.MSG_DEL_SELECT); return; }
            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Title) == MessageBoxResult.No) return;

            // A failed delete returns without a message here and without rereading the list.
            if (!m_dbObject.DeleteRow(m_iEditCode.ToString())) return;
            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
            RefreshSheet();
            ClearInput();
        }
    }
}

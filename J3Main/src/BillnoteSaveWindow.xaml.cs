// 어음 등록/수정 창: 어음관리(billnotemanageuc, 기초어음), 어음찾기(billnotefindwindow)와 어음현황(BillnoteReportUC, 일반어음)이 연다.
// 형제 저장창(ProjectSaveWindow, BankbookSaveWindow)처럼 한 행을 읽어 화면에 옮기고, BillnoteTable로 검사·저장한다.
// 구분(billpart)은 호출측의 BizMode(매입 0, 매출 1), 기초어음(BillMode.BeginBill)은 billnote_begin에도 넣는다(InsertRow_Begin).
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    public partial class BillnoteSaveWindow : Window
    {
        /// <summary>
        /// Edits one bill-note row in a dialog. Loaded reads the row by code, or for a new note
        /// builds one with GetNewRow and gives it the prefilled code and amount, the part from
        /// m_BizMode, and the customer. RefreshData copies the row into the controls, and
        /// AssignData copies the controls back through TableBase.ChangedAssign. Save validates
        /// through BillnoteTable, stamps the user, inserts or updates, reports to CallerHandler,
        /// and then either closes or starts another blank row. Closing checks the row's state and
        /// asks before unsaved changes are dropped.
        /// </summary>
        private BillnoteTable m_dbObject;
        private DataTable m_dtTable;
        private IConfigManager m_cfgForm;
        private SaveMode m_saveMode;

        public string Code { get; set; }
        /// <summary>
        /// Set by the caller. It both shows the continue-save checkbox and allows the continue path
        /// after a save.
        /// </summary>
        public bool IsShowContinue { private get; set; }
        public SaveWindowDelegate CallerHandler { private get; set; } = null;

        /// <summary>
        /// These public fields are set by the caller before the window loads. SALE makes billpart
        /// 1; any other mode makes it 0.
        /// </summary>
        public BizMode m_BizMode = BizMode.BUY;
        public BillMode m_InputMode = BillMode.GeneralBill;
        public int m_ccode = 0;                 // 새 어음의 거래처 (찾기창에서 넘어옴)
        public string m_ccode_name = string.Empty;

        public BillnoteSaveWindow(SaveMode _saveMode)
        {
            InitializeComponent();
            m_saveMode = _saveMode;
            m_dbObject = new BillnoteTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            Code = string.Empty;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            FillComboBoxUtil.Fill(cmbBilltype, BillnoteTable.GetFillComboBoxData13(), FillComboBoxUtil.TopItemType.NONE);
            FillComboBoxUtil.Fill(cmbBillstat, BillnoteTable.GetFillComboBoxData14(), FillComboBoxUtil.TopItemType.NONE);
            FillComboBoxUtil.Fill(cmbBankcode, BankTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE);
            txtAmount.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;

            // The caller may fill txtCode and txtAmount before loading. They are saved here
            // because RefreshData will overwrite the controls from the row.
            string newCode = txtCode.Text;          // 찾기창이 찾던 번호로 미리 채운 새 어음번호
            string newAmount = txtAmount.Text;
            m_dtTable = GVar.Db.GetDataTable("SELECT * FROM " + BillnoteTable.BASE_TABLE + " WHERE code = @code",
                new[] { GVar.Db.CreateDbParameter("@code", m_saveMode == SaveMode.ADDNEW ? string.Empty : Code) });
            // A failed query closes the window in either mode. In edit mode, so does a code that
            // no longer exists.
            if (m_dtTable == null || (m_saveMode == SaveMode.EDIT && m_dtTable.Rows.Count == 0))
            {
                Close();
                return;
            }

            if (m_saveMode == SaveMode.ADDNEW)
            {
                Title += Properties.Resources.Str04012;
                DataRow dr = m_dbObject.GetNewRow(m_dtTable);
                dr["code"] = newCode;
                dr["billpart"] = (m_BizMode == BizMode.SALE) ? 1 : 0;
                dr["amount"] = GMod.ConvertToDouble(newAmount);
                dr["hidden"] = false;
                dr["dealdate"] = DateTime.Today;
                if (m_ccode > 0) dr["ccode"] = m_ccode;
                // AcceptChanges marks the defaulted row Unchanged, so these defaults alone do not
                // count as edits when Window_Closing checks the row state.
                dr.AcceptChanges();

                chkContinueSave.Visibility = IsShowContinue ? Visibility.Visible : Visibility.Hidden;
                // The last continue-save choice is restored from this window's settings.
                chkContinueSave.IsChecked = m_cfgForm.GetValue("chkContinueSave", false.ToString()) == true.ToString();
            }
            else
            {
                Title += Properties.Resources.Str04013;
                chkContinueSave.Visibility = Visibility.Hidden;
                // The code is the key the row was loaded by, so it cannot be edited once the note
                // exists.
                txtCode.IsReadOnly = true;
            }

            RefreshData();
            txtCode.Focus();
        }

        // 새 어음: 종류와 상태는 첫 항목부터
        private void SelectFirstItems()
        {
            if (cmbBilltype.SelectedIndex < 0 && cmbBilltype.Items.Count > 0) cmbBilltype.SelectedIndex = 0;
            if (cmbBillstat.SelectedIndex < 0 && cmbBillstat.Items.Count > 0) cmbBillstat.SelectedIndex = 0;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (!GVar.Auth.CheckAuth("BillnoteManageUC", AuthorityType.INPUT, false, true, true))
                Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // On any close other than a successful save, the controls are copied into the row
            // first so its state reflects the edits. Answering No keeps the window open.
            if (DialogResult != true && m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                AssignData();
                if (m_dtTable.Rows[0].RowState == DataRowState.Modified
                    && MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void RefreshData()
        {
            DataRow dr = m_dtTable.Rows[0];

            txtCode.Text = dr["code"].ToString();
            // DBNull becomes null so the combo shows no selection instead of failing to match a
            // value.
            cmbBilltype.SelectedValue = dr["billtype"] == DBNull.Value ? null : dr["billtype"];
            cmbBankcode.SelectedValue = dr["bankcode"] == DBNull.Value ? null : dr["bankcode"];
            txtAmount.Value = GMod.ConvertToDouble(dr["amount"]);
            txtPublisher.Text = dr["publisher"].ToString();
            dtpIssuedate.EditValue = GMod.ConvertToDateTime(dr["issuedate"]);
            dtpExpiredate.EditValue = GMod.ConvertToDateTime(dr["expiredate"]);
            txtBacksign.Text = dr["backsign"].ToString();
            if (dr["ccode"] != DBNull.Value)
            {
                // A new note from the finder uses the name it was handed; otherwise the name is
                // looked up from the customer code.
                if (m_saveMode == SaveMode.ADDNEW && m_ccode_name != string.Empty)
                    fbCustomer.SetTextCode(dr["ccode"].ToString(), m_ccode_name);
                else
                    fbCustomer.FindNameByCode(dr["ccode"].ToString(), GVar.Db);
            }
            else
            {
                fbCustomer.ClearTextAndCode();
            }
            dtpDealdate.EditValue = GMod.ConvertToDateTime(dr["dealdate"]);
            cmbBillstat.SelectedValue = dr["billstat"] == DBNull.Value ? null : dr["billstat"];
            txtRemarks.Text = dr["remarks"].ToString();
            chkHidden.IsChecked = GMod.ConvertToInt(dr["hidden"]) != 0;
            if (m_saveMode == SaveMode.ADDNEW)
                SelectFirstItems();
        }

        private void AssignData()
        {
            DataRow dr = m_dtTable.Rows[0];

            TableBase.ChangedAssign(dr, "code", txtCode.Text.Trim());
            TableBase.ChangedAssign(dr, "billtype", cmbBilltype.SelectedValue ?? DBNull.Value);
            TableBase.ChangedAssign(dr, "bankcode", cmbBankcode.SelectedValue ?? DBNull.Value);
            TableBase.ChangedAssign(dr, "amount", txtAmount.Value);
            TableBase.ChangedAssign(dr, "publisher", txtPublisher.Text);
            TableBase.ChangedAssign(dr, "issuedate", dtpIssuedate.GetSelectedDateDbNull());
            TableBase.ChangedAssign(dr, "expiredate", dtpExpiredate.GetSelectedDateDbNull());
            TableBase.ChangedAssign(dr, "backsign", txtBacksign.Text);
            // An empty customer box stores DBNull rather than a code of 0.
            TableBase.ChangedAssign(dr, "ccode", fbCustomer.Code == string.Empty ? (object)DBNull.Value : fbCustomer.GetCodeToInt());
            TableBase.ChangedAssign(dr, "dealdate", dtpDealdate.GetSelectedDateDbNull());
            TableBase.ChangedAssign(dr, "billstat", cmbBillstat.SelectedValue ?? DBNull.Value);
            TableBase.ChangedAssign(dr, "remarks", txtRemarks.Text);
            TableBase.ChangedAssign(dr, "hidden", chkHidden.IsChecked == true);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Moves focus to the button first, so any editor still holding typed input loses focus
            // before AssignData reads the controls.
            if (!btnSave.IsFocused)
                btnSave.Focus();

            AssignData();
            DataRow dr = m_dtTable.Rows[0];
            if (!m_dbObject.IsValidInput(m_saveMode, dr))
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                // Focus goes to the control bound to the failing field, if one is found and can
                // take focus.
                System.Windows.Controls.Control control = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (control != null && control.Focusable)
                    control.Focus();
                return;
            }

            // The updater is stamped on every save; the creator only on insert.
            dr["data_updater"] = GVar.LoginUser.UserCode;
            bool succ;
            if (m_saveMode == SaveMode.ADDNEW)
            {
                dr["data_creator"] = GVar.LoginUser.UserCode;
                // A beginning-balance note is saved through InsertRow_Begin; other new notes go
                // through InsertRow.
                succ = (m_InputMode == BillMode.BeginBill) ? m_dbObject.InsertRow_Begin(dr, true) : m_dbObject.InsertRow(dr, true);
            }
            else
            {
                succ = m_dbObject.UpdateRow(dr, true);
            }
            if (!succ)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            // Code is taken from the saved row, so the caller receives the key as stored.
            Code = dr["code"].ToString();
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);
            CallerHandler?.Invoke(Code, m_saveMode);

            if (chkContinueSave.IsChecked == true && m_saveMode == SaveMode.ADDNEW && IsShowContinue)
            {
                // 계속 입력: 같은 구분·종류로 빈 새 어음
                m_dtTable.Rows.Clear();
                DataRow nr = m_dbObject.GetNewRow(m_dtTable);
                nr["billpart"] = (m_BizMode == BizMode.SALE) ? 1 : 0;
                nr["hidden"] = false;
                nr["dealdate"] = DateTime.Today;
                nr.AcceptChanges();
                RefreshData();
                txtCode.Focus();
            }
            else
            {
                // Setting DialogResult closes the window, and Window_Closing skips the unsaved
                // prompt because DialogResult is true.
                DialogResult = true;
            }
        }

        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            // The choice is saved as soon as the box is clicked, whether or not a note is saved
            // afterwards.
            m_cfgForm.SetValue("chkContinueSave", (chkContinueSave.IsChecked == true).ToString());
        }
    }
}

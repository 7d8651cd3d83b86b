// CustomerContactSaveWindow: 거래처 담당자(customer_contact) 한 명을 등록/수정한다. 저장된 거래처(Ccode)면 DB에
// 넣고/고치고 새 담당자의 Seq를 돌려준다. 아직 저장 안 된 신규 거래처(Ccode "-1")면 DB에 쓰지 않고 입력한 행을
// CallHandlerNocode로 호출한 화면의 담당자 표에 넘긴다 (신규 등록: seq "-1", 수정: m_dtTable의 그 행을 고친다).
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    public partial class CustomerContactSaveWindow : Window
    {
        /// <summary>저장 방식: 기본(저장된 거래처), 신규 거래처의 담당자 등록(첫 등록/추가), 신규 거래처의 담당자 수정</summary>
        public enum SaveType { NOMAL_MODE, NEW_SAVEMODE, NEW_SAVEFIRSTMODE, NEW_UPDATEMODE }

        /// <summary>
        /// Loads one customer_contact row, shows its columns in the text boxes, and on save writes
        /// the edited text back into that same DataRow before saving it or handing it to a caller.
        /// Window_Loaded picks the row: in NEW_UPDATEMODE it comes from m_dtTable by Seq, otherwise
        /// from m_dbObject (the stored contact for EDIT, a fresh row for ADDNEW), and any failure
        /// closes the window. The caller must set Ccode, Seq, contactSaveMode, m_dtTable and the
        /// handlers before the window loads. btnSave_Click branches on contactSaveMode, and only
        /// NOMAL_MODE reaches InsertRow or UpdateRow.
        /// </summary>
        private readonly CustomerContactTable m_dbObject = new CustomerContactTable(GVar.Db);
        private readonly IConfigManager m_cfgForm;
        private readonly SaveMode m_saveMode;
        /// <summary>
        /// Set by Window_Loaded and written by btnSave_Click. In NEW_UPDATEMODE it is a row of the
        /// caller's m_dtTable, so the edits change that table directly.
        /// </summary>
        private DataRow m_dtRow;

        public string Ccode { get; set; }
        public string Seq { get; set; }
        /// <summary>신규 거래처의 담당자 표 (NEW_UPDATEMODE에서 고칠 행이 있는 표)</summary>
        public DataTable m_dtTable;
        /// <summary>연속 저장 때 저장한 담당자마다 부르는 화면 갱신 (이 창은 한 명을 저장하고 닫으므로 호출한 화면이 Seq로 갱신한다)</summary>
        public SaveWindowDelegate CallerHandler { private get; set; }
        public SaveNoCodeDelegate CallHandlerNocode { private get; set; }
        /// <summary>
        /// Read by both Window_Loaded and btnSave_Click; any value other than NOMAL_MODE skips the
        /// database write.
        /// </summary>
        public SaveType contactSaveMode = SaveType.NOMAL_MODE;

        public CustomerContactSaveWindow(SaveMode _saveMode)
        {
            InitializeComponent();
            m_saveMode = _saveMode;
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            // -1 means no stored customer and no contact until the caller assigns real values.
            Ccode = "-1";
            Seq = "-1";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }

            if (contactSaveMode == SaveType.NEW_UPDATEMODE)
            {
                // If several rows share the Seq, the last one wins; if none match, m_dtRow stays
                // null and the check below closes the window.
                foreach (DataRow dr in m_dtTable.Rows)
                    if (dr["seq"].ToString() == Seq) m_dtRow = dr;
            }
            else
            {
                DataTable dt;
                // ADDNEW loads with -1 keys and uses the table only for GetNewRow; EDIT loads the
                // one contact by Ccode and Seq, and an empty result leaves m_dtRow null.
                if (!m_dbObject.LoadDataTable(out dt, m_saveMode == SaveMode.EDIT ? Ccode : "-1", m_saveMode == SaveMode.EDIT ? Seq : "-1")) { Close(); return; }
                m_dtRow = m_saveMode == SaveMode.EDIT ? (dt.Rows.Count > 0 ? dt.Rows[0] : null) : m_dbObject.GetNewRow(dt);
            }
            if (m_dtRow == null) { Close(); return; }

            // ADDNEW gets one title suffix; every other SaveMode gets the edit suffix.
            Title += m_saveMode == SaveMode.ADDNEW ? Properties.Resources.Str04012 : Properties.Resources.Str04013;
            txtName.Text = m_dtRow["name"].ToString();
            txtDeptNm.Text = m_dtRow["dept_nm"].ToString();
            txtTitle.Text = m_dtRow["title"].ToString();
            txtDuty.Text = m_dtRow["duty"].ToString();
            txtTelno.Text = m_dtRow["telno"].ToString();
            txtHpno.Text = m_dtRow["hpno"].ToString();
            txtFaxno.Text = m_dtRow["faxno"].ToString();
            txtEmail.Text = m_dtRow["email"].ToString();
            txtTaxHpno.Text = m_dtRow["tax_hpno"].ToString();
            txtTaxEmail.Text = m_dtRow["tax_email"].ToString();
            txtRemarks.Text = m_dtRow["remarks"].ToString();
            txtName.Focus();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier keys runs the same handler as clicking Save.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Focus moves to the button before the text boxes are read.
            btnSave.Focus();

            TableBase.ChangedAssign(m_dtRow, "name", txtName.Text);
            TableBase.ChangedAssign(m_dtRow, "dept_nm", txtDeptNm.Text);
            TableBase.ChangedAssign(m_dtRow, "title", txtTitle.Text);
            TableBase.ChangedAssign(m_dtRow, "duty", txtDuty.Text);
            TableBase.ChangedAssign(m_dtRow, "telno", txtTelno.Text);
            TableBase.ChangedAssign(m_dtRow, "hpno", txtHpno.Text);
            TableBase.ChangedAssign(m_dtRow, "faxno", txtFaxno.Text);
            TableBase.ChangedAssign(m_dtRow, "email", txtEmail.Text);
            TableBase.ChangedAssign(m_dtRow, "tax_hpno", txtTaxHpno.Text);
            TableBase.ChangedAssign(m_dtRow, "tax_email", txtTaxEmail.Text);
            TableBase.ChangedAssign(m_dtRow, "remarks", txtRemarks.Text);

            // When IsValidInput rejects the row, nothing is saved and the window stays open.
            if (!m_dbObject.IsValidInput(m_saveMode, m_dtRow)) return;

            // 저장 안 된 신규 거래처: 호출한 화면의 표에만 넘긴다
            if (contactSaveMode != SaveType.NOMAL_MODE)
            {
                // NEW_UPDATEMODE passes the existing Seq so the caller can find its row; both add
                // modes pass -1.
                if (CallHandlerNocode != null)
                    CallHandlerNocode(m_dtRow, contactSaveMode == SaveType.NEW_UPDATEMODE ? Seq : "-1");
                DialogResult = true;
                return;
            }

            // Ccode and the updater are assigned only on the database path, after validation.
            TableBase.ChangedAssign(m_dtRow, "ccode", GMod.ConvertToInt(Ccode));
            TableBase.ChangedAssign(m_dtRow, "data_updater", GVar.LoginUser.UserCode);
            bool result;
            if (m_saveMode == SaveMode.ADDNEW)
            {
                TableBase.ChangedAssign(m_dtRow, "data_creator", GVar.LoginUser.UserCode);
                result = m_dbObject.InsertRow(m_dtRow, true);
            }
            else
            {
                result = m_dbObject.UpdateRow(m_dtRow, true);
            }

            if (!result)
            {
                // On failure the window stays open and keeps the user's input.
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            // Seq is read from the row after the save, so the caller receives the contact's seq.
            Seq = m_dtRow["seq"].ToString();
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner);
            DialogResult = true;
        }
    }
}

// ScheduleSaveWindow: adds or edits one schedule (table schedules) for ScheduleManageUC (no file of the first commit
// defines it). ScheduleManageUC gives the mode, the selected date and view, for a new one its use type (cmbCharge),
// and either the appointment (its "nidx" custom field) or, from the list, getNidx; the window returns true after a save,
// when the caller refreshes.
// Columns as ScheduleManageUC reads them: start_date, start_time, end_time, subject, note, type, cycle (0 none, 1 weekly,
// 2 monthly, 3 yearly, 4 every `period` months, 5 payment), period, hidden (closed), and the scope as ocode/charge_code
// (0/0 all, office/0 the office, charge_code = the user for personal use).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Windows;
using System.Windows.Input;
using DevExpress.XtraScheduler;
using MjLib;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    public partial class ScheduleSaveWindow : Window
    {
        /// <summary>
        /// Used only for a new entry: its date becomes the start date, and its time of day becomes
        /// the start hour when the view is not Month.
        /// </summary>
        public DateTime m_SelectedDate = DateTime.Today;
        /// <summary>
        /// In Month view the time of day in m_SelectedDate is ignored, so a new entry starts at
        /// 09:00 and ends at 10:00.
        /// </summary>
        public SchedulerViewType m_SchedulerViewType = SchedulerViewType.Month;
        /// <summary>새 일정의 용도구분 (0 전체공용, 1 사업장공용, 2 개인용): 스케줄 화면의 cmbCharge.SelectedValue</summary>
        public int m_Charge = 0;
        /// <summary>
        /// When editing, the appointment's "nidx" custom field is the key if getNidx is not
        /// positive; when adding, a non-empty Subject fills the title box.
        /// </summary>
        public Appointment m_apt;
        /// <summary>고칠 일정의 nidx (목록 화면에서 넘김; 0 이하이면 m_apt의 nidx)</summary>
        public int getNidx = -1;

        /// <summary>
        /// Decides whether Window_Loaded loads an existing row or fills defaults, and whether
        /// btnSave_Click runs UPDATE or INSERT.
        /// </summary>
        private readonly SaveMode m_saveMode;
        /// <summary>
        /// Set in Window_Loaded only in EDIT mode and used as the UPDATE key; stays -1 when adding.
        /// </summary>
        private int m_nidx = -1;

        /// <summary>
        /// The use-type items are keyed 0, 1 and 2, so cmbCharge.SelectedValue is that int key,
        /// which btnSave_Click casts back and maps to ocode/charge_code.
        /// </summary>
        public ScheduleSaveWindow(SaveMode _saveMode)
        {
            InitializeComponent();
            m_saveMode = _saveMode;

            var chargeItems = new List<KeyValuePair<int, string>>();
            chargeItems.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str04728));
            chargeItems.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str04729));
            chargeItems.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str04756));
            cmbCharge.ItemsSource = chargeItems;
            cmbCharge.DisplayMemberPath = "Value";
            cmbCharge.SelectedValuePath = "Key";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the query returns null the type list stays empty, but cmbType.Text can still take
            // a typed value, which is saved as is.
            DataTable types = GVar.Db.GetDataTable(SchedulesTable.GetFillComboBoxDataType().FullSql);
            if (types != null)
            {
                foreach (DataRow row in types.Rows) cmbType.Items.Add(row["type"].ToString());
            }

            if (m_saveMode == SaveMode.EDIT)
            {
                // A positive getNidx wins, then the appointment's "nidx" field, else -1; for
                // example getNidx -1 and a field of "12" gives 12.
                m_nidx = getNidx > 0 ? getNidx
                    : (m_apt != null && m_apt.CustomFields.ContainsKey("nidx") ? GMod.ConvertToInt(m_apt.CustomFields["nidx"].ToString()) : -1);
                // With no positive key the query is skipped and row stays null, so the user is
                // told to select an item and the window closes.
                DataRow row = m_nidx > 0 ? GVar.Db.GetDataRow("SELECT * FROM schedules WHERE nidx = " + m_nidx.ToString()) : null;
                if (row == null)
                {
                    MsgBox.ShowInformation(Properties.Resources.MSG_EDIT_SELECT);
                    Close();
                    return;
                }
                dtpStartDate.SelectedDate = Convert.ToDateTime(row["start_date"]);
                txtStartTime.Text = row["start_time"].ToString();
                txtEndTime.Text = row["end_time"].ToString();
                txtSubject.Text = row["subject"].ToString();
                txtNote.Text = row["note"].ToString();
                cmbType.Text = row["type"].ToString();
                // The stored cycle is used directly as the list index, so the cmbCycle items must
                // keep the same order as the stored numbers.
                cmbCycle.SelectedIndex = GMod.ConvertToInt(row["cycle"].ToString());
                txtPeriod.Text = row["period"].ToString();
                chkHidden.IsChecked = GMod.ConvertToInt(row["hidden"].ToString()) != 0;
                int ocode = GMod.ConvertToInt(row["ocode"].ToString());
                int charge = GMod.ConvertToInt(row["charge_code"].ToString());
                // A non-zero charge_code means personal (2), otherwise a non-zero ocode means
                // office (1), otherwise all (0); ocode 3 with charge_code 0 selects 1.
                cmbCharge.SelectedValue = charge != 0 ? 2 : (ocode != 0 ? 1 : 0);
            }
            else
            {
                // A new entry starts on the selected date; the day and week views also give the hour.
                dtpStartDate.SelectedDate = m_SelectedDate.Date;
                // A time of exactly midnight counts as no time, so that click still gets the
                // 09:00–10:00 default.
                bool hasTime = m_SchedulerViewType != SchedulerViewType.Month && m_SelectedDate.TimeOfDay != TimeSpan.Zero;
                txtStartTime.Text = hasTime ? m_SelectedDate.ToString("HH:mm") : "09:00";
                // The end is one hour after the start; a 23:30 start gives an end of 00:30 on the
                // same start date.
                txtEndTime.Text = hasTime ? m_SelectedDate.AddHours(1).ToString("HH:mm") : "10:00";
                if (m_apt != null && !string.IsNullOrEmpty(m_apt.Subject)) txtSubject.Text = m_apt.Subject;
                cmbCycle.SelectedIndex = 0;
                txtPeriod.Text = "0";
                // 스케줄 화면이 지금 보이는 용도구분 그대로 (설정으로 연 값이나 사용자가 바꾼 값)
                cmbCharge.SelectedValue = m_Charge;
            }
            txtSubject.Focus();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // With any modifier held, neither F2 nor Escape is handled here.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
            if (e.Key == Key.F2) { ControlsUtil.PerformClick(btnSave); e.Handled = true; }
            else if (e.Key == Key.Escape) { Close(); e.Handled = true; }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e) { Close(); }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (txtSubject.Text.Trim() == string.Empty)
            {
                MsgBox.ShowInformation("제목을 입력하여 주십시오.");
                txtSubject.Focus();
                return;
            }
            if (dtpStartDate.SelectedDate == null)
            {
                MsgBox.ShowInformation("일자를 입력하여 주십시오.");
                return;
            }
            TimeSpan startTime, endTime;
            // Unparsable text becomes 00:00 for the start and the start time for the end; both are
            // saved as "hh:mm", so "9:5" is stored as "09:05".
            if (!TimeSpan.TryParse(txtStartTime.Text, out startTime)) startTime = TimeSpan.Zero;
            if (!TimeSpan.TryParse(txtEndTime.Text, out endTime)) endTime = startTime;

            // Use type 0 stores ocode 0 and charge_code 0; type 1 stores the office code; type 2
            // stores both the office code and the user code.
            int charge = cmbCharge.SelectedValue == null ? 0 : (int)cmbCharge.SelectedValue;
            int ocode = charge == 0 ? 0 : GVar.LoginUser.OfficeCode;
            int chargeCode = charge == 2 ? GVar.LoginUser.UserCode : 0;

            // Math.Max turns a cycle index of -1 (nothing selected) into 0, and a non-numeric
            // period goes through GMod.ConvertToInt.
            var parms = new List<DbParameter>
            {
                GVar.Db.CreateDbParameter("@start_date", dtpStartDate.SelectedDate.Value.Date),
                GVar.Db.CreateDbParameter("@start_time", startTime.ToString(@"hh\:mm")),
                GVar.Db.CreateDbParameter("@end_time", endTime.ToString(@"hh\:mm")),
                GVar.Db.CreateDbParameter("@subject", txtSubject.Text.Trim()),
                GVar.Db.CreateDbParameter("@note", txtNote.Text),
                GVar.Db.CreateDbParameter("@type", cmbType.Text.Trim()),
                GVar.Db.CreateDbParameter("@cycle", Math.Max(0, cmbCycle.SelectedIndex)),
                GVar.Db.CreateDbParameter("@period", GMod.ConvertToInt(txtPeriod.Text)),
                GVar.Db.CreateDbParameter("@hidden", chkHidden.IsChecked == true ? 1 : 0),
                GVar.Db.CreateDbParameter("@ocode", ocode),
                GVar.Db.CreateDbParameter("@charge_code", chargeCode),
            };
            string sql;
            if (m_saveMode == SaveMode.EDIT)
            {
                sql = "UPDATE schedules SET start_date = @start_date, start_time = @start_time, end_time = @end_time"
                    + ", subject = @subject, note = @note, type = @type, cycle = @cycle, period = @period, hidden = @hidden"
                    + ", ocode = @ocode, charge_code = @charge_code WHERE nidx = @nidx";
                parms.Add(GVar.Db.CreateDbParameter("@nidx", m_nidx));
            }
            else
            {
                sql = "INSERT INTO schedules (start_date, start_time, end_time, subject, note, type, cycle, period, hidden, ocode, charge_code)"
                    + " VALUES (@start_date, @start_time, @end_time, @subject, @note, @type, @cycle, @period, @hidden, @ocode, @charge_code)";
            }
            // A negative result returns with the window still open; any other result sets
            // DialogResult to true, which closes the window and tells the caller to refresh.
            if (GVar.Db.ExecuteNonQuery(sql, parms.ToArray()) < 0) return;

            DialogResult = true;
        }
    }
}

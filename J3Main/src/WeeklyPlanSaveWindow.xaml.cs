/*
 * A dialog that edits the note of one weekly-plan row, identified by a charge code, a date string
 * and a row index. The note is stored in weeklyplan, or in weeklyplanadd when add is non-zero.
 * Save, by button or F2, requires non-empty text, then inserts or updates according to the
 * SaveMode passed in. Both paths first call DbSelect, which compares the stored note with the note
 * the dialog opened with and refuses the write if they differ. On success DialogResult becomes
 * true, which closes a modal dialog and skips the unsaved-changes prompt in Window_Closing.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.Modules;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// WeeklyPlanSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class WeeklyPlanSaveWindow : Window
    {
        private SaveMode m_saveMode;
        private int m_rowindex;
        private string m_dt;
        private int m_charge_code;
        /// <summary>
        /// The note as it was when the dialog opened. DbSelect expects to find this value in the
        /// database before any write.
        /// </summary>
        private string m_note;
        /// <summary>
        /// The text being saved, captured from txtBody when Save is pressed.
        /// </summary>
        private string new_note;
        public DateTime m_SelectedDate { get; set; }
        /// <summary>
        /// Zero selects table weeklyplan; any other value selects weeklyplanadd.
        /// </summary>
        private int m_add;

        private IConfigManager m_cfgForm;

        /// <summary>
        /// The result of the last DbSelect query.
        /// </summary>
        private System.Data.DataTable m_dtTable1 = null;

        public WeeklyPlanSaveWindow(SaveMode _savemode, int rowindex, string dt, int charge_code, string note, int add)
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_saveMode = _savemode;
            m_rowindex = rowindex;
            m_dt = dt;
            m_charge_code = charge_code;
            m_note = note;
            m_add = add;

            txtBody.Text = note;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }
            txtBody.Focus();
        }


        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The prompt appears only for an unsaved, changed note. Answering No cancels the close
            // and skips WindowClosingCommon, so the form settings are not saved.
            if (DialogResult != true && IsChanged() && MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE,
                    Properties.Resources.Str04011) == MessageBoxResult.No) { e.Cancel = true; return; }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }


        private bool IsChanged()
        {
            if (txtBody.IsModified) return true;
            return false;
        }


        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.F2:
                    if (e.KeyboardDevice.Modifiers != System.Windows.Input.ModifierKeys.None) break;
                    ControlsUtil.PerformClick(btnSave);
                    break;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
           
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!btnSave.IsFocused)
                btnSave.Focus();

            // Only an empty string is rejected; text made of whitespace alone is saved.
            if (txtBody.Text == string.Empty)
            {
                MsgBox.ShowExclamation(J3Main.Properties.Resources.Str04757, J3Main.Properties.Resources.Str04755);
            }
            else
            {
                new_note = txtBody.Text;
                bool succ = false;
                // A SaveMode other than these two leaves succ false, which shows the save-failure
                // message.
                switch (m_saveMode)
                {
                    case SaveMode.ADDNEW:   // 
                        succ = DbInsert();
                        break;
                    case SaveMode.EDIT:     // 
                        succ = DbUpdate();
                        break;
                }

                // On failure the method returns, so the dialog stays open with the text intact.
                if (succ) FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, false, 1000);
                else { MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL); return; }
                DialogResult = true;
            }

        }

        private bool DbInsert()
        {
            string strSql = null;
            if (m_add == 0)
            {
                // data_created holds the local time, formatted as yyyy-MM-dd HH:mm:ss.
                strSql = "INSERT INTO weeklyplan(`charge_code`, `plandate`, `planrow`, `note`, `data_created`)"
                       + " VALUES (" + m_charge_code.ToString() + ", '" + SqlText(m_dt) + "', " + m_rowindex.ToString() + ", '" + SqlText(new_note) + "', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "')";
            }
            else
            {
                strSql = "INSERT INTO weeklyplanadd(`charge_code`, `plandate`, `planrow`, `note`, `data_created`)"
                       + " VALUES (" + m_charge_code.ToString() + ", '" + SqlText(m_dt) + "', " + m_rowindex.ToString() + ", '" + SqlText(new_note) + "', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "')";
            }

            // The SQL is already built, but the conflict check runs before it is executed. A
            // stored note that differs from the opening note stops the insert with no write.
            if(!DbSelect()) { return false; }

            // Only a negative count counts as failure, so zero affected rows still returns true.
            if (GVar.Db.ExecuteNonQuery(strSql) < 0) return false;
            return true;
        }

        private bool DbUpdate()
        {
            string strSql = null;
            if (m_add == 0)
            {
                // SET writes the three key columns back with the same values the WHERE matches on,
                // so only the note actually changes.
                strSql = String.Format(
                                "UPDATE weeklyplan AS w SET w.charge_code = {0}, w.plandate = '{1}', w.planrow = {2}, w.note = '{3}'",
                               m_charge_code, SqlText(m_dt), m_rowindex, SqlText(new_note));
                strSql += string.Format(" WHERE w.charge_code = {0} AND w.plandate = '{1}' AND w.planrow = {2}", m_charge_code,
                               SqlText(m_dt), m_rowindex);
            }
            else
            {
                strSql = String.Format(
                                "UPDATE weeklyplanadd AS w SET w.charge_code = {0}, w.plandate = '{1}', w.planrow = {2}, w.note = '{3}'",
                               m_charge_code, SqlText(m_dt), m_rowindex, SqlText(new_note));
                strSql += string.Format(" WHERE w.charge_code = {0} AND w.plandate = '{1}' AND w.planrow = {2}", m_charge_code,
                               SqlText(m_dt), m_rowindex);
            }

            // As with insert, a stored note that changed since the dialog opened blocks the
            // update.
            if (!DbSelect()) { return false; }

            if (GVar.Db.ExecuteNonQuery(strSql) < 0) return false;
            return true;
        }

        private bool DbSelect()
        {
            string strSql = null;
            if (m_add == 0)
            {
                strSql = string.Format("Select note FROM weeklyplan WHERE charge_code = {0} AND plandate = '{1}' AND planrow = {2}", m_charge_code, SqlText(m_dt), m_rowindex);
            }
            else
            {
                strSql = string.Format("Select note FROM weeklyplanadd WHERE charge_code = {0} AND plandate = '{1}' AND planrow = {2}", m_charge_code, SqlText(m_dt), m_rowindex);
            }

            // The same three-column key as the writes selects the note of the target row.
            m_dtTable1 = GVar.Db.GetDataTable(strSql
                                            , true
                                            , false);

            // No stored row means nothing to conflict with. For an update, the statement then
            // affects zero rows and is still reported as a success.
            if (m_dtTable1.Rows.Count < 1)
            {   // 인서트
                return true;
            }

            // The first column of the first row, as a string, must equal the opening note. For
            // example, if it was "A" when opened and another user has since saved "B", an error is
            // shown and nothing is written.
            if (m_dtTable1.Rows[0].ItemArray[0].ToString() != m_note)
            {
                MsgBox.ShowError(J3Main.Properties.Resources.Str11008);
                this.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Doubles backslashes and single quotes for use inside a quoted SQL literal. For example,
        /// O'Neil\x becomes O''Neil\\x. Null input returns null, which the callers' concatenation
        /// and string.Format insert as empty text.
        /// </summary>
        private static string SqlText(string value)
        {
            if (value == null) return null;
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}

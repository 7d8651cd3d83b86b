/*
 * Adds or edits one workshift record (shift date and time, an employee code with its name, and
 * remarks) and keeps it as the single row of m_dtTable. On load the row is read by Code, or
 * created through m_dbObject in ADDNEW mode, and RefreshData copies it into the controls. Saving
 * runs AssignData to copy the controls back into the row, then IsValid, then DbInsert or DbUpdate,
 * and then notifies CallerHandler with the code and mode. In ADDNEW mode with the continue box
 * checked the window stays open with a fresh row; otherwise DialogResult is set to true. Closing
 * without a save asks for confirmation when the row has unsaved changes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using J3Main.DbObject;
using MjWpfForms;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// PosBWorkShiftSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosBWorkShiftSaveWindow : Window
    {
        #region Members
        /// <summary>
        /// Table helper used to create, validate, insert and update the workshift row.
        /// </summary>
        WorkShitfTable m_dbObject;
        System.Data.DataTable m_dtTable;
        IConfigManager m_cfgForm;
        /// <summary>
        /// Set once in the constructor; decides how the row is prepared on load and whether saving
        /// inserts or updates.
        /// </summary>
        SaveMode m_saveMode;

        #endregion

        #region Properties
        /// <summary>
        /// Record code, "-1" until the caller sets one for editing; DbInsert replaces it with the
        /// code of the inserted row.
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// Only matters in ADDNEW mode, where it makes the continue-saving box visible.
        /// </summary>
        public bool IsShowContinue { private get; set; }
        /// <summary>
        /// Called after every successful save with the current Code and mode.
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }
        #endregion

        #region Constructor

        public PosBWorkShiftSaveWindow(SaveMode _saveMode)
        {
            InitializeComponent();

            m_saveMode = _saveMode;
            m_dbObject = new WorkShitfTable(GVar.Db);

            // 폼의 지난번 설정값을 읽어 옮
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);

            Code = "-1";
        }
        #endregion

        #region EventHandlers

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            DevExpress.Xpf.Core.ThemeManager.SetThemeName(dtpShiftTime, "Default");
            DevExpress.Xpf.Core.ThemeManager.SetThemeName(fbRegu, "Default");

            txtRemarks.MaxLength = 100;

            // Any failure in loading closes the window before it is shown.
            if(!LoadDataTable(Code))
            {
                Close();
                return;
            }

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    Title += Properties.Resources.Str04012;
                    // The row added by GetNewRow is then read as Rows[0]; its shift time receives
                    // only the date part of the picker, with no time of day.
                    m_dbObject.GetNewRow(m_dtTable);
                    m_dtTable.Rows[0]["reguname"] = Properties.Resources.Str03961;
                    m_dtTable.Rows[0]["shifttime"] = dtpShiftTime.DateTime.Date.ToShortDateString();
                    m_dtTable.Rows[0].AcceptChanges(); // Added Row의 값을 업데이트된 RowState로 변경할때 필요함
                    break;

                case SaveMode.EDIT:
                    Title += Properties.Resources.Str04013;
                    break;
            }

            if (!RefreshData())
            {
                Close();
                return;
            }

            if (m_saveMode == SaveMode.ADDNEW && IsShowContinue)
            {
                chkContinueSave.Visibility = System.Windows.Visibility.Visible;
                // The setting is stored as the text of a bool; only the exact text of false leaves
                // the box unchecked, and any other stored text checks it.
                if (m_cfgForm.GetValue("chkContinueSave", false.ToString()) == false.ToString())
                {
                    chkContinueSave.IsChecked = false;
                }
                else
                {
                    chkContinueSave.IsChecked = true;
                }
            }
            else
            {
                chkContinueSave.Visibility = System.Windows.Visibility.Hidden;
            }

            //예외적으로 포커싱
            txtRemarks.Focus();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The conditions run left to right: AssignData is called only when the dialog was not
            // accepted and a row exists, and it copies the controls into the row before RowState
            // is read. If AssignData refuses the time, it shows its message, the question is
            // skipped and the window closes.
            if (DialogResult != true && m_dtTable != null && m_dtTable.Rows.Count > 0 && AssignData() && m_dtTable.Rows[0].RowState == System.Data.DataRowState.Modified)
            {
                // Answering No cancels the close and leaves the form open.
                if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Esc and F2 act only without modifier keys, as clicks on the close and save
                // buttons.
                case Key.Escape:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;

                case Key.F2:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnSave);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Window_Loaded 에서 Owner 소속의 컨트롤 갱신 코드를 넣으면 안되는 이유는
            // 이 정보창을 띄운 부모창이 아직 활성화되지 않은 상태여서 정지되어 보이기 때문입니다.
        }

        #endregion

        #region Methods

        #region Data Methods
        /// <summary>
        /// The parsed long goes into the query. In ADDNEW mode an empty result is accepted because
        /// the row is added afterwards, while EDIT needs an existing row.
        /// </summary>
        private bool LoadDataTable(string _code)
        {
            long lngCode;
            if (!long.TryParse(_code, out lngCode))
            {
                return false;
            }

            // The three left joins add the updater, creator and regu names for display; a code
            // with no matching employee yields a null name.
            string strSql = "select a.*, b.name AS data_updater_name, c.name AS data_creator_name, d.name as reguname from workshift a";
            strSql += " left join employees b on a.data_updater = b.code";
            strSql += " left join employees c on a.data_creator = c.code";
            strSql += " left join employees d on a.regucode = d.code";
            strSql += " where a.code = " + lngCode.ToString();
            m_dtTable = GVar.Db.GetDataTable(strSql, true, false);
            if (m_dtTable == null)
            {
                return false;
            }
            if (m_saveMode == SaveMode.EDIT && m_dtTable.Rows.Count == 0)
            {
                return false;
            }
            return true;
        }

        private bool RefreshData()
        {
            System.Data.DataRow dRow = m_dtTable.Rows[0];

            txtCode.Text = dRow["code"].ToString();
            // txtShiftTime shows the time of day of the stored value, for example 14:30:00 for a
            // shift at half past two in the afternoon, which is the HH:mm:ss form AssignData reads
            // back.
            dtpShiftTime.EditValue = GMod.ConvertToDateTime(dRow["shifttime"]);
            txtShiftTime.Text = dtpShiftTime.DateTime.TimeOfDay.ToString();
            fbRegu.SetTextCode(dRow["regucode"].ToString(), dRow["reguname"].ToString());
            txtRemarks.Text = dRow["remarks"].ToString();
            
            // Creation and update details belong only to a stored row, so for a new row those
            // boxes are not filled.
            if (m_saveMode != SaveMode.ADDNEW)
            {
                txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dRow["data_created"]);
                txtDataCreatorName.Text = dRow["data_creator_name"].ToString();
                txtDataCreator.Text = string.Format(" ({0})", dRow["data_creator"]);
                txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dRow["data_updated"]);
                txtDataUpdaterName.Text = dRow["data_updater_name"].ToString();
                txtDataUpdater.Text = string.Format(" ({0})", dRow["data_updater"]);
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the shift time from the picker's date and the time box, then writes shift time,
        /// regu code and remarks into the row. On a bad time it shows a message, focuses the box
        /// and returns false before touching the row.
        /// </summary>
        private bool AssignData()
        {
            string strDate;
            string strTime;
            DateTime dtShiftTime;
            int intPtr;

            // ParseExact below expects yyyy-MM-dd, so the date is written in that form with the
            // invariant culture.
            string strShiftDate = dtpShiftTime.DateTime.Date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            strTime = txtShiftTime.Text.ToString();
            // If the text holds a date before the time, as in "2024-01-05 14:30:00", the 9
            // characters from the last space are " 14:30:00" and Trim leaves the time; a text with
            // fewer than 8 characters after that space is left whole and refused below.
            intPtr = strTime.LastIndexOf(" ");
            if (intPtr > 0 && strTime.Length >= intPtr + 9)
            {
                strTime = strTime.Substring(intPtr, 9).Trim();
            }

            strDate = strShiftDate + " " + strTime;
            // A time that is not exactly HH:mm:ss is refused here.
            if (!DateTime.TryParseExact(strDate, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dtShiftTime))
            {
                MessageBox.Show("교대시간을 HH:mm:ss 형식으로 입력해 주십시오.");
                txtShiftTime.Focus();
                return false;
            }

            System.Data.DataRow dRow = m_dtTable.Rows[0];

            if (m_saveMode == SaveMode.ADDNEW)
            {
                // The code is cleared for a new row before it is inserted.
                TableBase.ChangedAssign(dRow, "code", DBNull.Value);
            }

            TableBase.ChangedAssign(dRow, "shifttime", dtShiftTime);

            // An empty employee code is stored as "0".
            string strReguCode = (fbRegu.Code.Equals(string.Empty)) ? "0" : fbRegu.Code;
            TableBase.ChangedAssign(dRow, "regucode", strReguCode);

            TableBase.ChangedAssign(dRow, "remarks", txtRemarks.Text);

            return true;
        }


        /// <summary>
        /// Focus is moved onto the save button, off whichever editor held it, before AssignData
        /// reads the controls.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            //예외적으로 포커싱
            if (btnSave.IsFocused == false)
            {
                btnSave.Focus();
            }

            // 입력값 읽기
            if (!AssignData())
            {
                return;
            }

            // 입력값 점검
            if (!IsValid())
            {
                return;
            }

            // 저장할 정보가 있을때 저장 수행
            {
                bool bSaveResult = false;
                switch (m_saveMode)
                {
                    case SaveMode.ADDNEW:
                        bSaveResult = DbInsert();
                        break;

                    case SaveMode.EDIT:
                        bSaveResult = DbUpdate();
                        break;
                }

                // A failed insert or update shows a message and stops here, so CallerHandler is
                // not called and the window stays open.
                if (bSaveResult == false)
                {
                    MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }
                
                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000); // 약 1초후에 사라짐
            }

            if (CallerHandler != null)
            {
                CallerHandler(Code, m_saveMode);
            }

            // Continuing applies only to new records; an edit, or an unchecked box, ends the
            // dialog with DialogResult true.
            if (chkContinueSave.IsChecked == true && m_saveMode == SaveMode.ADDNEW)
            {
                ContinueAddNew();
            }
            else
            {
                DialogResult = true;
            }
        }

        /// <summary>
        /// Resets the form for another new record: Code returns to "-1", the saved row is removed,
        /// and a fresh row with employee code 0 and the picker's current date takes its place.
        /// m_saveMode stays ADDNEW, so the next save inserts again.
        /// </summary>
        private void ContinueAddNew()
        {
            Code = "-1";
            m_dtTable.Rows.Clear();

            m_dbObject.GetNewRow(m_dtTable);
            m_dtTable.Rows[0]["regucode"] = 0;
                       
            m_dtTable.Rows[0]["reguname"] = Properties.Resources.Str03961;
            m_dtTable.Rows[0]["shifttime"] = dtpShiftTime.DateTime.Date.ToShortDateString();
            m_dtTable.Rows[0].AcceptChanges(); // Added Row의 값을 업데이트된 RowState로 변경할때 필요함

            if (!RefreshData())
            {
                Close();
                return;
            }

            //예외적으로 포커싱
            txtRemarks.Focus();
        }

        /// <summary>
        /// Validation is delegated to m_dbObject. On failure its message is shown only when it is
        /// non-empty, and focus moves to the control for the reported field when one is found and
        /// can take focus.
        /// </summary>
        private bool IsValid()
        {
            if (m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]) == false)
            {
                // 오류 원인이 출력되지 않았으면 출력한다.
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }

                // 문제의 필드가 있는 컨트롤이 포커스를 받을 수 있으면 포커스를 준다. (포커스를 받을 수 없는 경우도 있음)
                var ctrl = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (ctrl != null && ctrl.Focusable == true)
                {
                    ctrl.Focus();
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// A new row gets the logged-in user as both creator and updater; Code is then read from
        /// the row after the insert, so CallerHandler receives the new record's code.
        /// </summary>
        private bool DbInsert()
        {
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_creator_name"] = GVar.LoginUser.UserName;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            if (m_dbObject.InsertRowPlanB(m_dtTable.Rows[0], true) == false)
            {
                return false;
            }

            Code = m_dtTable.Rows[0]["code"].ToString();
            return true;
        }

        /// <summary>
        /// An update only restamps the updater; the creator fields stay as loaded.
        /// </summary>
        private bool DbUpdate()
        {
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            return m_dbObject.UpdateRow(m_dtTable.Rows[0], true);
        }

        #endregion

        #region Events

        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            // Stores the box state as bool text so the next ADDNEW load can restore it.
            m_cfgForm.SetValue("chkContinueSave", chkContinueSave.IsChecked.ToString());
        }

        #endregion

        #endregion
    }
}

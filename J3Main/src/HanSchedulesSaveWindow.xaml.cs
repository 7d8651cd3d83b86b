/*
 * Shows a dialog that adds or edits one row of han_schedules_ord_m and keeps that row in m_dtTable
 * at index 0. Nidx must be set before the window loads, because Window_Loaded passes it to
 * LoadDataTable. RefreshData copies the row into the controls, and AssignData copies the control
 * values back. Saving runs AssignData, IsValid and IsValidDataTime in that order, then DbInsert or
 * DbUpdate, and then notifies CallerHandler. After that the dialog either closes with DialogResult
 * true or resets for another add. Closing any other way prompts when the row's RowState is
 * Modified.
 */
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    // SaveWindowCommon 가 최대한 작업량을 줄여줄 수는 있지만, 상황에 맞는 예가 딱 맞지 않아서 
    // 일단 특별한 공통 처리는 사용하지 않고 작성하고, 소스의 공통화가 가능하면 다시 재작성하는 식으로 진행한다.
    public partial class HanSchedulesSaveWindow : Window
    {
        /// <summary>
        /// LoadDataTable needs this text to parse as an int, or the window closes. AssignData
        /// treats "-1" as "no key yet" for inserts.
        /// </summary>
        public string Nidx { get; set; }       // default는 -1
        HanSchedulesOrdMstTable m_dbObject;     // Global.db 접속
        /// <summary>
        /// Every method reads and writes only Rows[0], so the table must hold exactly one row once
        /// loading has finished.
        /// </summary>
        DataTable m_dtTable;
        IConfigManager m_cfgForm;	//컴포넌트의 기본 값및 사용자 변경 값을 load/save하는 역할
        SaveMode m_saveMode;

        public bool m_bCloseYn;

        /// <summary>
        /// Window_Loaded reads this only once, so it must be set before the window is shown.
        /// </summary>
        public bool IsShowContinue { private get; set; } // 계속 추가 표시 여부 (닫지 않고 다시 추가)
        /// <summary>
        /// Called after each successful save with the current Nidx, which after an insert is the
        /// newly assigned key.
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }

        public HanSchedulesSaveWindow(SaveMode _saveMode)
        {
            InitializeComponent();

            m_saveMode = _saveMode;
            m_dbObject = new HanSchedulesOrdMstTable(GVar.Db);
            // Settings are keyed by this class's name; the only value used here is the
            // chkContinueSave state.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_bCloseYn = false;
            Nidx = "-1";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }

            txtName.MaxLength = 100;
            txtRemarks.MaxLength = 100;
            cmbOtype.SelectedIndex = 0;
            // Closes when Nidx is not an integer, when the query returns null, or when EDIT finds
            // no row. ADDNEW accepts an empty result because GetNewRow supplies row 0 just below.
            if (LoadDataTable(Nidx) == false) { Close(); return; }

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    Title += Properties.Resources.Str04012;
                    m_dbObject.GetNewRow(m_dtTable);
                    // 시작과 종료의 디폴트 값은 월요일 00시로 함
                    m_dtTable.Rows[0]["start_day"] = 1;
                    m_dtTable.Rows[0]["end_day"] = 1;

                    m_dtTable.Rows[0]["start_time"] = "00:00";
                    m_dtTable.Rows[0]["end_time"] = "00:00";

                    // Accepting the defaults marks them as unchanged, so closing a new, untouched
                    // form does not raise the unsaved-changes prompt in Window_Closing.
                    m_dtTable.Rows[0].AcceptChanges();
                    break;
                case SaveMode.EDIT:
                    Title += Properties.Resources.Str04013;
                    break;
            }

            // 일자 콤보박스 초기화 
            SetCmbDay();

            // This must run after SetCmbDay, because SetCmbDay resets both day combos to index 0
            // and this step then selects the stored days.
            if (RefreshData() == false)
            {
                Close();
                return;
            }

            if (m_saveMode == SaveMode.ADDNEW && IsShowContinue == true)
            {
                chkContinueSave.Visibility = System.Windows.Visibility.Visible;
                // The setting is stored as bool text ("True"/"False"), so any stored value other
                // than "False" checks the box.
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
                chkContinueSave.Visibility = System.Windows.Visibility.Collapsed;
            }

            txtName.Focus();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // DialogResult becomes true only after a successful save, so this check skips the
            // prompt on a save-and-close.
            if (DialogResult != true && m_dtTable != null && m_dtTable.Rows.Count > 0)    // X로 닫을 때만 처리 
            {
                // Control values are first copied into the row so that its RowState can reflect
                // edits. Answering No cancels the close; answering Yes falls through to the common
                // closing step.
                if (AssignData() == true)
                {
                    if (m_dtTable.Rows[0].RowState == DataRowState.Modified)
                    {
                        if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No)
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                }
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 alone goes through a button click, so it follows the same focus-then-save path as
            // the mouse.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The INPUT permission is checked only after the content has rendered; without it the
            // window closes right away.
            if (GVar.Auth.CheckAuth("HanSchedulesManageUC", AuthorityType.INPUT, false, true, true) == false)
            {
                Close();
                return;
            }
        }

        #region DataTable, Data 로딩 및 리플레쉬
        #region LoadDataTable(string _nidx) - DataTable 로딩
        // DataTable 로딩
        private bool LoadDataTable(string _nidx)
        {
            int nidx;
            // Only text that parses as an int reaches the SQL string; any other value makes
            // loading fail.
            if (int.TryParse(_nidx, out nidx) == false) { return false; }

            // employees is joined twice, once for the updater name and once for the creator name.
            // LEFT JOIN keeps the schedule row even when a code has no matching employee.
            string sql = "SELECT a.*, b.name AS data_updater_name, c.name AS data_creator_name FROM han_schedules_ord_m AS a";
            sql += " LEFT JOIN employees AS b ON a.data_updater = b.code"; 
            sql += " LEFT JOIN employees AS c ON a.data_creator = c.code";
            sql += " WHERE a.nidx=" + nidx;

            m_dtTable = GVar.Db.GetDataTable(sql, true, false);
            if (m_dtTable == null) { return false; }
            if (m_saveMode == SaveMode.EDIT && m_dtTable.Rows.Count == 0)
            {
                MessageBox.Show("데이터가 존재하지 않습니다.", "확인");
                return false;
            }

            return true;
        }

        #endregion
        #region RefreshData() - m_dtTable의 데이터를 화면 컨트롤에 표시
        // m_dtTable의 데이터를 화면 컨트롤에 표시
        private bool RefreshData()
        {
            DataRow dr = m_dtTable.Rows[0];

            txtName.Text = dr["name"].ToString();

            // o_type is used directly as the combo index: 0 gives the weekday list and 1 the
            // day-of-month list. Changing the selection can rebuild both day combos through
            // cmbOtype_SelectionChanged, which is why the days are set after this line.
            cmbOtype.SelectedIndex = int.Parse(dr["o_type"].ToString());
            // Days are stored 1-based and combo indexes are 0-based; for example, start_day 3
            // becomes index 2, which is Wednesday in the weekday list.
            cmbStart_day.SelectedIndex = int.Parse(dr["start_day"].ToString()) - 1;

            // An empty stored time is shown as midnight.
            if(dr["start_time"].ToString() == "")
            { 
                txtStart_time.Text = "00:00";
            }
            else
            {
                txtStart_time.Text = dr["start_time"].ToString();
            }

            cmbEnd_day.SelectedIndex = int.Parse(dr["end_day"].ToString()) - 1;

            if (dr["end_time"].ToString() == "")
            {
                txtEnd_time.Text = "00:00";
            }
            else
            {
                txtEnd_time.Text = dr["end_time"].ToString();
            }

            txtRelease_day.Text = dr["release_day"].ToString();
            dtpClosing_date.EditValue = GMod.ConvertToDateTime(dr["closing_date"]);
            txtRemarks.Text = dr["remarks"].ToString();

            // The column must hold a bool value; the cast does not accept DBNull.
            chkManualOrderYn.IsChecked = (bool)(dr["manual_order_yn"]);


            // Audit fields exist only for rows already saved, so a new row leaves them blank.
            if (m_saveMode != SaveMode.ADDNEW)
            {
                txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dr["data_created"]);
                txtDataCreatorName.Text = dr["data_creator_name"].ToString();
                txtDataCreator.Text = string.Format(" ({0})", dr["data_creator"]);
                txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dr["data_updated"]);
                txtDataUpdaterName.Text = dr["data_updater_name"].ToString();
                txtDataUpdater.Text = string.Format(" ({0})", dr["data_updater"]);
            }

            return true;
        }

        #endregion
        #region AssignData() - 화면 컨트롤의 데이터를 m_dtTable에 다시 넣기
        // 화면 컨트롤의 데이터를 m_dtTable에 다시 넣기
        // false가 리턴되면 저장되지 않음
        private bool AssignData()
        {   
            DataRow dr = m_dtTable.Rows[0];

            if (m_saveMode == SaveMode.ADDNEW)
            {
                // DBNull leaves the key for the insert to assign; any other Nidx is written as an
                // explicit key.
                if (Nidx == "-1")
                {
                    TableBase.ChangedAssign(dr, "nidx", DBNull.Value);
                }
                else
                {
                    TableBase.ChangedAssign(dr, "nidx", int.Parse(Nidx));
                }
            }

            TableBase.ChangedAssign(dr, "name", txtName.Text);
            TableBase.ChangedAssign(dr, "o_type", cmbOtype.SelectedIndex);
            // The 0-based combo index is turned back into the stored 1-based day.
            TableBase.ChangedAssign(dr, "start_day", cmbStart_day.SelectedIndex + 1);
            // GetDealTime(1) reads the start editor and GetDealTime(2) the end editor, each
            // reduced to its time text.
            TableBase.ChangedAssign(dr, "start_time", GetDealTime(1));
            TableBase.ChangedAssign(dr, "end_day", cmbEnd_day.SelectedIndex + 1);
            TableBase.ChangedAssign(dr, "end_time", GetDealTime(2));
            TableBase.ChangedAssign(dr, "release_day", txtRelease_day.Value);
            TableBase.ChangedAssign(dr, "closing_date", dtpClosing_date.GetSelectedDateDbNull());
            TableBase.ChangedAssign(dr, "remarks", txtRemarks.Text);
            TableBase.ChangedAssign(dr, "manual_order_yn", chkManualOrderYn.IsChecked);


            return true;
        }

        #endregion
        #endregion

        #region 버튼 이벤트 핸들러
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (btnSave.IsFocused == false)
            {
                btnSave.Focus();    // 포커스를 주고 데이터가 컨트롤에 반영된 것이 확인된 다음 저장 작업 수행함
            }                       // 포커스 뺏기 이벤트가 있는 게 있을수 있으므로 오류 원인이 될 수 있다.

            // Any failed step returns and leaves the window open; the row keeps the values
            // assigned by AssignData.
            if (AssignData() == false) { return; }
            if (IsValid() == false) { return; }
            if (IsValidDataTime() == false) { return; }


            // 공통 InsertRow, UpdateRow를 사용할 수 없어서 밑에 Common으로 처리 불가능
            bool bSucc = false;
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    bSucc = DbInsert();
                    break;
                case SaveMode.EDIT:
                    bSucc = DbUpdate();
                    break;
            }

            if (bSucc == false)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);

            // 이 창 호출한 부모를 새로고침하여 추가 또는 수정된 내용을 다시 로딩한다.
            if (CallerHandler != null)
            {
                CallerHandler.Invoke(Nidx, m_saveMode);
            }

            // Only the add mode can continue. Otherwise setting DialogResult closes the dialog,
            // and Window_Closing then skips its prompt.
            if (chkContinueSave.IsChecked == true && m_saveMode == SaveMode.ADDNEW)
            {
                ContinueAddNew();
            }
            else
            {
                DialogResult = true;
            }
        }

        // 입력창 계속 추가할 수 있도록 초기화
        private void ContinueAddNew()
        {
            // Resetting Nidx makes the next AssignData write DBNull, so the following insert gets
            // a new key.
            Nidx = "-1";
            // When the previous type was 1, this selection change rebuilds the day combos back to
            // the weekday list.
            cmbOtype.SelectedIndex = 0;

            // The saved row is dropped before a new one is added so that Rows[0] is always the
            // fresh row.
            m_dtTable.Rows.Clear();
            m_dbObject.GetNewRow(m_dtTable);
            m_dtTable.Rows[0]["start_day"] = 1;
            m_dtTable.Rows[0]["end_day"] = 1;
            m_dtTable.Rows[0]["start_time"] = "00:00";
            m_dtTable.Rows[0]["end_time"] = "00:00";
            m_dtTable.Rows[0].AcceptChanges();
            if (RefreshData() == false) { Close(); return; }

            txtName.Focus();
        }
        #endregion

        #region 입력데이터 체크 함수
        // 데이터 유효성 체크
        private bool IsValid()
        {
            // On failure, the table object's message is shown if it has one, and focus moves to
            // the control mapped from the failing field name.
            if (m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]) == false)
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }

                Control ctrl = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (ctrl != null && ctrl.Focusable == true)
                {
                    ctrl.Focus();
                }

                return false;
            }

            return true;
        }

        // 시작일, 종료일, 시작시각, 종료시각 체크
        private bool IsValidDataTime()
        {
            int iType = cmbOtype.SelectedIndex;
            int iStartDay = cmbStart_day.SelectedIndex + 1;
            int iEndDay = cmbEnd_day.SelectedIndex + 1;
            string sStartTime = GetDealTime(1);
            string sEndTime = GetDealTime(2);
            TimeSpan dtStartTime = TimeSpan.Parse(sStartTime);
            TimeSpan dtEndTime = TimeSpan.Parse(sEndTime);

            // Only the day-of-month type forbids a start day after the end day. The weekly type
            // allows wrapping, for example Saturday to Monday.
            if (iType == 1)
            {
                if (iStartDay > iEndDay)
                {
                    MessageBox.Show("시작일이 종료일보다 클 수는 없습니다.", "확인");
                    return false;
                }
            }

            // On the same day the end must be strictly later than the start: Monday 09:00 to
            // Monday 09:00 is rejected, while Monday 09:00 to Monday 09:01 passes.
            if (iStartDay == iEndDay)
            {
                if (dtEndTime <= dtStartTime)
                {
                    MessageBox.Show("일자가 같은 경우\n[마감시각]이 [시작시각]보다 빠르거나 같을 수는 없습니다.", "확인");
                    return false;
                }
            }

            return true;
        }
        #endregion
        #region 디비에 Insert
        #region DbInsert() - 디비에 Insert 후 NIDX에 새로 부여된 NIDX를 할당
        // 디비에 Insert 후 NIDX에 새로 부여된 NIDX를 할당
        private bool DbInsert()
        {
            // insert 추가사항
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            // The joined name columns are filled too, so the row in memory carries creator and
            // updater names alongside the codes.
            m_dtTable.Rows[0]["data_creator_name"] = GVar.LoginUser.UserName;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            if (m_dbObject.InsertRow(m_dtTable.Rows[0], true) == false) { return false; }
            // InsertRow is relied on to write the generated key into the row; Nidx then hands that
            // key to CallerHandler.
            Nidx = m_dtTable.Rows[0]["nidx"].ToString();

            return true;
        }

        #endregion
        #endregion
        #region 디비에 Update
        #region DbUpdate() - 디비에 Update
        // 디비에 Update
        private bool DbUpdate()
        {
            // 수정 시 추가사항
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            // Only the updater fields change here; the creator columns keep their loaded values.
            return m_dbObject.UpdateRow(m_dtTable.Rows[0], true);
        }
        #endregion
        #endregion
        #region 추가 창 계속 추가 옵션
        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            // 사용자 설정에 저장 
            m_cfgForm.SetValue("chkContinueSave", chkContinueSave.IsChecked.ToString());
        }

        #endregion
        #region OType 선택 처리
        private void cmbOtype_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A first selection has no removed items, so no rebuild happens; Window_Loaded calls
            // SetCmbDay itself.
            if (e.RemovedItems.Count <= 0) { return; }

            SetCmbDay();
        }
        #endregion

        #region 일자 콤보박스 일자 설정
        // 월, 화, 수, 목, 금, 토, 일 또는 1일~31일 중 선택한 범위에 따른 콤보박스 데이터소스 처리
        private void SetCmbDay()
        {
            // Index 0 builds keys 1 to 7 for Monday to Sunday; any other index builds keys 1 to
            // 31. Both combos share the same list instance.
            if (cmbOtype.SelectedIndex == 0)
            {
                List<KeyValuePair<int, string>> lst = new List<KeyValuePair<int, string>>();
                lst.Add(new KeyValuePair<int, string>(1, "월요일"));
                lst.Add(new KeyValuePair<int, string>(2, "화요일"));
                lst.Add(new KeyValuePair<int, string>(3, "수요일"));
                lst.Add(new KeyValuePair<int, string>(4, "목요일"));
                lst.Add(new KeyValuePair<int, string>(5, "금요일"));
                lst.Add(new KeyValuePair<int, string>(6, "토요일"));
                lst.Add(new KeyValuePair<int, string>(7, "일요일"));

                cmbStart_day.ItemsSource = lst;
                // Both combos go back to their first entry, so switching the type discards the
                // days that were chosen.
                cmbStart_day.SelectedIndex = 0;
                cmbEnd_day.ItemsSource = lst;
                cmbEnd_day.SelectedIndex = 0;
            }
            else
            {
                List<KeyValuePair<int, string>> lst = new List<KeyValuePair<int, string>>();

                for (int i = 1; i < 32; i++)
                {
                    lst.Add(new KeyValuePair<int, string>(i, i.ToString() + "일"));
                }

                cmbStart_day.ItemsSource = lst;
                cmbStart_day.SelectedIndex = 0;
                cmbEnd_day.ItemsSource = lst;
                cmbEnd_day.SelectedIndex = 0;
            }
        }
        #endregion
        #region GetDealTime(int) - 시각체크
        // 시각 체크
        private string GetDealTime(int iType)
        {
            string sResult = string.Empty;

            if (iType == 1)
            {
                if (txtStart_time.EditValue != null)
                {
                    string sText = txtStart_time.Text.ToString();
                    // The editor text can hold a leading part separated by a space. Six characters
                    // from the last space are taken and trimmed; for example, "x 09:30" gives "
                    // 09:30", which becomes "09:30". Text with no space is returned whole.
                    int i = sText.LastIndexOf(" ");

                    if(i != -1)
                    {
                        sText = sText.Substring(i, 6).Trim();
                    }

                    sResult = sText;
                }
            }
            else
            {
                // Any iType other than 1 reads the end-time editor; an editor with a null
                // EditValue yields an empty string.
                if (txtEnd_time.EditValue != null)
                {
                    string sText = txtEnd_time.Text.ToString();
                    int i = sText.LastIndexOf(" ");

                    if (i != -1)
                    {
                        sText = sText.Substring(i, 6).Trim();
                    }

                    sResult = sText;
                }
            }

            return sResult;
        }
        #endregion

    }
}

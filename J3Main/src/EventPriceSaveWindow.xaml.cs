/*
 * A WPF dialog that adds or edits one event_price row and writes it back through EventPriceTable.
 * On load it reads the row for Nidx, or appends a blank row in add mode, and RefreshData copies
 * the row into the controls. On save, AssignData copies the controls back into the row, then
 * IsValid and IsValidCloseYn run, then DbInsert or DbUpdate. After a successful save the caller is
 * notified through CallerHandler, and the dialog either closes with DialogResult true or resets
 * for another entry. Every method works on m_dtTable.Rows[0], and Window_Closing uses that row's
 * RowState to detect unsaved edits.
 */
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    /// <summary>
    /// EventPriceSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class EventPriceSaveWindow : Window
    {
        /// <summary>
        /// Table helper that supplies the blank row, the input validation and the insert and update
        /// calls.
        /// </summary>
        EventPriceTable m_dbObject;
        /// <summary>
        /// Holds the single row being edited at index 0; it stays null until LoadDataTable
        /// succeeds.
        /// </summary>
        DataTable m_dtTable = null;
        /// <summary>
        /// Per-window user settings, passed to the common load and close helpers and used to
        /// remember the continue-save checkbox.
        /// </summary>
        IConfigManager m_cfgForm;
        #region PROPERTY
        /// <summary>
        /// Decides the title, whether the office combo is enabled, which database call runs and
        /// whether audit fields are shown; in VIEW neither insert nor update runs, so a save
        /// reports failure.
        /// </summary>
        SaveMode m_saveMode = SaveMode.VIEW;
        /// <summary>
        /// 저장할 등록정보
        /// </summary>
        public string Nidx { get; set; }
        /// <summary>
        /// 계속입력 버튼을 보여줄지 여부
        /// </summary>
        public bool IsShowContinue { private get; set; }
        /// <summary>
        /// 호출자 쪽에 있는 콜백핸들러
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }

        /// <summary>
        /// When not -1, Window_ContentRendered selects this office after the row has been shown,
        /// overriding the row's ocode.
        /// </summary>
        public int m_ocode;
        /// <summary>
        /// The hidden flag as loaded, compared with the checkbox at save time to detect a change
        /// from hidden to in use.
        /// </summary>
        public bool m_bCloseYn;
        #endregion

        #region 초기화, 윈도우 이벤트
        /// <summary>
        /// 생성자
        /// </summary>
        public EventPriceSaveWindow(SaveMode _saveMode)
        {
            InitializeComponent();

            m_saveMode = _saveMode;

            m_dbObject = new EventPriceTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);

            // "-1" still parses as an integer, so an unset Nidx does not make LoadDataTable fail.
            Nidx = "-1";
            m_ocode = -1;
            m_bCloseYn = false;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before any data is read.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            // Widens cdf_s and cdf_e to 50 and shows the two time boxes, limited to five
            // characters such as "00:00".
            if (GVar.ConfigDB.AddonAllalor == true)
            {
                GridLengthConverter gl = new GridLengthConverter();
                this.cdf_s.Width = (GridLength)gl.ConvertFromString("50");
                this.cdf_e.Width = (GridLength)gl.ConvertFromString("50");
                this.txtStart_time.MaxLength = 5;
                this.txtEnd_time.MaxLength = 5;
                this.txtStart_time.Visibility = Visibility.Visible;
                this.txtEnd_time.Visibility = Visibility.Visible;
            }

            this.txtName.MaxLength = 100;
            this.txtRemarks.MaxLength = 100;

            // This fails only when Nidx is not an integer or the query returns null; an empty
            // result passes here and is caught by RefreshData.
            if (LoadDataTable(Nidx) == false)
            {
                Close();
                return;
            }

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    this.Title += Properties.Resources.Str04012;
                    if (GVar.LoginUser.IsAdmin == false)
                    {
                        cmbOcode.IsEnabled = false;
                    }
                    else
                    {
                        cmbOcode.IsEnabled = true;
                    }
                    // Adds the blank row used for a new entry.
                    m_dbObject.GetNewRow(m_dtTable);

                    if (GVar.ConfigDB.AddonAllalor == true)
                    {
                        m_dtTable.Rows[0]["start_time"] = "00:00";
                        m_dtTable.Rows[0]["end_time"] = "00:00";
                    }

                    // Accepting the defaults marks the row Unchanged, so Window_Closing does not
                    // count the default times as user edits.
                    m_dtTable.Rows[0].AcceptChanges();
                    break;
                case SaveMode.EDIT:
                    this.Title += Properties.Resources.Str04013;
                    cmbOcode.IsEnabled = false;
                    break;
            }

            // Items are filled before RefreshData so that setting SelectedValue from the row's
            // ocode can find a matching item.
            InitComboBox();

            // Fails when the table has no row, for example in EDIT mode with a key that matches
            // nothing.
            if (RefreshData() == false)
            {
                Close();
                return;
            }

            // Only one of the two checkboxes is visible: continue-save in add mode when the caller
            // allows it, otherwise fix-price, whose state comes from the shared ConfigDB.
            if (m_saveMode == SaveMode.ADDNEW && IsShowContinue == true)
            {
                this.chkContinueSave.Visibility = Visibility.Visible;
                // The setting is compared as text, so any stored value other than "False" checks
                // the box.
                if (m_cfgForm.GetValue("chkContinueSave", false.ToString()) == false.ToString())
                {
                    this.chkContinueSave.IsChecked = false;
                }
                else
                {
                    this.chkContinueSave.IsChecked = true;
                }
                chkFixPrice.Visibility = Visibility.Hidden;
            }
            else
            {
                this.chkContinueSave.Visibility = Visibility.Hidden;
                chkFixPrice.Visibility = Visibility.Visible;
                if (GVar.ConfigDB.GetValue("chkFixPrice", false.ToString()) == false.ToString())
                {
                    this.chkFixPrice.IsChecked = false;
                }
                else
                {
                    this.chkFixPrice.IsChecked = true;
                }
            }

            txtName.Focus();
        }

        private void InitComboBox()
        {
            // 본사
            if (GVar.ConfigDB.AddonOfficesDirector == true)
            {
                // The second argument is 1 when AddonOfficesDirector is on and 0 otherwise; the
                // login user's office is passed as the initial selection.
                FillComboBoxUtil.Fill(cmbOcode, OfficesTable.GetFillComboBoxData(false, 1, ""),
                    FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOcode, OfficesTable.GetFillComboBoxData(false, 0, ""),
                    FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
        }

        /// <summary>
        /// 윈도우 닫히기 전 이벤트
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // editing 중이라면, 내용변경여부 체크
            if (DialogResult != true && m_dtTable != null && m_dtTable.Rows.Count > 0 && AssignData() == true)
            {
                // Only reached when the window is closing without a successful save; AssignData
                // has just written the control values into the row, so a Modified state means
                // there are edits to lose.
                if (m_dtTable.Rows[0].RowState == DataRowState.Modified)
                {
                    if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No)
                    {
                        // Cancelling keeps the window open and skips WindowClosingCommon.
                        e.Cancel = true;
                        return;
                    }
                }
            }

            // Runs on every close that is not cancelled.
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Unmodified F2 triggers the save button as if clicked; marking it handled stops the
            // key reaching the focused control.
            if (e.Key == System.Windows.Input.Key.F2 && e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
                return;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The permission check runs after the window has rendered, so a denied user sees the
            // window briefly before it closes.
            if (GVar.Auth.CheckAuth("EventPriceManageUC", AuthorityType.INPUT, false, true, true) == false)
            {
                Close();
                return;
            }

            // With AddonHanForYu on, any login office code other than 1 gets a notice and the
            // window closes.
            if (GVar.ConfigDB.AddonHanForYu == true && GVar.LoginUser.OfficeCode != 1)
            {
                MessageBox.Show("해당기능은 본사에서만 가능합니다.", "확인");
                Close();
                return;
            }

            // Applied after loading so it takes precedence over the office stored in the row.
            if (m_ocode != -1)
            {
                cmbOcode.SelectedValue = m_ocode;
            }
        }
        #endregion

        #region 버튼관련

        /// <summary>
        /// Joins employees twice to get the updater and creator names; the key is inserted into the
        /// query as the parsed integer, not as the raw string.
        /// </summary>
        private bool LoadDataTable(string _nidx)
        {
            int iNidx;
            if (int.TryParse(_nidx, out iNidx) == false)
            {
                return false;
            }

            string strQuery = "select a.*, b.name AS data_updater_name, c.name AS data_creator_name from event_price as a";
            strQuery += " left join employees as b on a.data_updater=b.code";
            strQuery += " left join employees as c on a.data_creator=c.code";
            strQuery += " where " + "a.nidx=" + iNidx;

            m_dtTable = GVar.Db.GetDataTable(strQuery, true, false);
            if (m_dtTable == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 데이터 내용을 새로고침
        /// </summary>
        private bool RefreshData()
        {
            // Returns false when there is no row to show.
            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
                return false;
            }

            DataRow dr = m_dtTable.Rows[0];

            this.cmbOcode.SelectedValue = dr["ocode"];
            this.txtName.Text = dr["name"].ToString();
            // The stored code is used as the item index, for example e_type 2 selects the third
            // item; AssignData writes SelectedIndex back, so the two stay symmetric.
            this.cmbBaseType.SelectedIndex = int.Parse(dr["e_base_price"].ToString());
            this.cmbType.SelectedIndex = int.Parse(dr["e_type"].ToString());
            this.dtpStartDate.EditValue = GMod.ConvertToDateTime(dr["start_date"]);
            this.dtpEndDate.EditValue = GMod.ConvertToDateTime(dr["end_date"]);
            this.txtPrice.Text = dr["e_price"].ToString();
            this.txtRemarks.Text = dr["remarks"].ToString();
            // The hidden value is cast to bool, so the column must hold a boolean; it is also
            // saved in m_bCloseYn for IsValidCloseYn.
            this.chkHideData.IsChecked = (bool)dr["hidden"];
            m_bCloseYn = (bool)dr["hidden"];

            // An empty time value is shown as "00:00".
            if (GVar.ConfigDB.AddonAllalor == true)
            {
                if (dr["start_time"].ToString() == "")
                {
                    this.txtStart_time.Text = "00:00";
                }
                else
                {
                    this.txtStart_time.Text = dr["start_time"].ToString();
                }

                if (dr["end_time"].ToString() == "")
                {
                    this.txtEnd_time.Text = "00:00";
                }
                else
                {
                    this.txtEnd_time.Text = dr["end_time"].ToString();
                }
            }

            // Audit fields are shown only for existing rows, with timestamps as yyyy-MM-dd
            // HH:mm:ss and codes in parentheses, e.g. " (12)".
            if (m_saveMode != SaveMode.ADDNEW)
            {
                this.txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dr["data_created"]);
                this.txtDataCreatorName.Text = dr["data_creator_name"].ToString();
                this.txtDataCreator.Text = string.Format(" ({0})", dr["data_creator"]);
                this.txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dr["data_updated"]);
                this.txtDataUpdaterName.Text = dr["data_updater_name"].ToString();
                this.txtDataUpdater.Text = string.Format(" ({0})", dr["data_updater"]);
            }

            this.chkAutoCustAdd.IsChecked = Convert.ToBoolean(dr["auto_custadd_yn"]);

            return true;
        }

        /// <summary>
        /// Always returns true; it requires a row at index 0.
        /// </summary>
        private bool AssignData()
        {
            DataRow dr = m_dtTable.Rows[0];
            if (m_saveMode == SaveMode.ADDNEW)
            {
                // A new entry with Nidx "-1" stores DBNull as the key; any other Nidx is parsed
                // and stored.
                if (Nidx == "-1")
                {
                    TableBase.ChangedAssign(dr, "nidx", DBNull.Value);
                }
                else
                {
                    TableBase.ChangedAssign(dr, "nidx", int.Parse(Nidx));
                }
            }

            TableBase.ChangedAssign(dr, "ocode", cmbOcode.SelectedValue);
            TableBase.ChangedAssign(dr, "name", this.txtName.Text);
            TableBase.ChangedAssign(dr, "e_base_price", this.cmbBaseType.SelectedIndex);
            TableBase.ChangedAssign(dr, "e_type", this.cmbType.SelectedIndex);
            TableBase.ChangedAssign(dr, "start_date", this.dtpStartDate.GetSelectedDateDbNull());
            TableBase.ChangedAssign(dr, "end_date", this.dtpEndDate.GetSelectedDateDbNull());
            TableBase.ChangedAssign(dr, "e_price", this.txtPrice.Value);
            TableBase.ChangedAssign(dr, "remarks", this.txtRemarks.Text);
            TableBase.ChangedAssign(dr, "hidden", this.chkHideData.IsChecked);

            // GetDealTime(1) reads the start box and any other argument reads the end box.
            if (GVar.ConfigDB.AddonAllalor == true)
            {
                TableBase.ChangedAssign(dr, "start_time", GetDealTime(1));
                TableBase.ChangedAssign(dr, "end_time", GetDealTime(2));
            }

            TableBase.ChangedAssign(dr, "auto_custadd_yn", chkAutoCustAdd.IsChecked);

            return true;
        }

        /// <summary>
        /// 저장 버튼 클릭
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Focus moves to the save button before the control values are read, which also covers
            // saves started by F2.
            if (btnSave.IsFocused == false)
            {
                btnSave.Focus();
            }

            if (AssignData() == false)
            {
                return;
            }

            // Order matters: values are copied first, then field validation, then the
            // hidden-to-in-use conflict check, and only then the database write.
            if (IsValid() == false)
            {
                return;
            }

            if (IsValidCloseYn() == false)
            {
                return;
            }

            bool bSaveSucc = false;
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW: bSaveSucc = DbInsert(); break;
                case SaveMode.EDIT: bSaveSucc = DbUpdate(); break;
            }

            // A failed save keeps the window open with the user's input intact.
            if (bSaveSucc == false)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            // Shows the success notice on the owner window for 1000 ms.
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);

            // 저장이 성공하면 호출자 쪽에 있는 창 새로고침 호출
            if(CallerHandler != null)
            {
                // After an insert, Nidx already holds the new key set by DbInsert.
                CallerHandler(Nidx, m_saveMode);
            }

            // Continue-save applies only to new entries; otherwise setting DialogResult closes the
            // window and skips the unsaved-changes prompt.
            if (this.chkContinueSave.IsChecked == true && m_saveMode == SaveMode.ADDNEW)
            {
                ContinueAddNew();
            }
            else
            {
                DialogResult = true;
            }
        }

        /// <summary>
        /// 계속 신규 입력
        /// </summary>
        void ContinueAddNew()
        {
            // Mirrors the ADDNEW setup in Window_Loaded; clearing rows first keeps the fresh row
            // at index 0, while the combo items and the checkbox states are kept.
            Nidx = "-1";
            m_dtTable.Rows.Clear();
            m_dbObject.GetNewRow(m_dtTable);
            if (GVar.ConfigDB.AddonAllalor == true)
            {
                m_dtTable.Rows[0]["start_time"] = "00:00";
                m_dtTable.Rows[0]["end_time"] = "00:00";
            }
            // Accepting here lets Window_Closing treat the fresh row as unedited.
            m_dtTable.Rows[0].AcceptChanges();

            if (GVar.LoginUser.IsAdmin == false)
            {
                cmbOcode.IsEnabled = false;
            }
            else
            {
                cmbOcode.IsEnabled = true;
            }

            if (RefreshData() == false)
            {
                Close();
                return;
            }

            txtName.Focus();
        }

        bool IsValid()
        {
            // On failure the table helper supplies the message and the name of the field at fault.
            if (m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]) == false)
            {
                // In EDIT mode, once chkFixPrice has been clicked, its Tag is non-null whether the
                // box is checked or not, and the failed validation is then ignored.
                if (m_saveMode == SaveMode.EDIT && chkFixPrice.Tag != null)
                {
                    return true;
                }

                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }
                // The control bound to the failing field is looked up by name and focused when it
                // can take focus.
                Control c1 = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (c1 != null && c1.Focusable == true)
                {
                    c1.Focus();
                }
                return false;
            }

            return true;
        }

        bool IsValidCloseYn()
        {
            // 기존 데이터가 숨김->사용으로 변경됐는지 조회
            string strWhere = string.Empty;
            string strAlert = string.Empty;
            DataTable dt = null;

            // Only runs when the row was loaded hidden and the box is now unchecked, i.e. the
            // event is being put back into use.
            if (m_bCloseYn == true)
            {
                if (chkHideData.IsChecked == false)
                {
                    int iNidx;
                    int iOcode;
                    // If the key or the selected office is not an integer, the check is skipped
                    // and saving goes on.
                    if (int.TryParse(Nidx, out iNidx) == false
                        || int.TryParse(Convert.ToString(cmbOcode.SelectedValue), out iOcode) == false)
                    {
                        return true;
                    }

                    // 새로운 데이터로 중복건이 있는지 확인
                    strWhere = "";
                    // Finds other visible events in the same office that share at least one
                    // product with this event, grouped so that each event appears once.
                    strWhere += "SELECT a.nidx, a.name";
                    strWhere += " FROM event_price AS a";
                    strWhere += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx";
                    strWhere += " WHERE";
                    strWhere += " a.nidx <> " + iNidx;
                    strWhere += " AND a.ocode = " + iOcode;
                    strWhere += " AND a.hidden = 0 ";
                    strWhere += " AND b.pcode IN ( ";
                    strWhere += " SELECT pcode ";
                    strWhere += " FROM event_x_product AS a ";
                    strWhere += " WHERE ";
                    strWhere += " a.nidx = " + iNidx;
                    strWhere += " ) ";
                    strWhere += " GROUP BY a.nidx, a.name ";

                    dt = GVar.Db.GetDataTable(strWhere, true, false);
                    if (dt == null)
                    {
                        // A failed query does not block the save.
                        return true;
                    }

                    if (dt.Rows.Count == 0)
                    {
                        return true;
                    }
                    else if (dt.Rows.Count >= 1)
                    {
                        // Shows the first conflicting name in brackets; with 3 rows, Str05813 is
                        // formatted with that name and 2 for the remaining ones.
                        strAlert = "[" + dt.Rows[0]["name"].ToString() + "]";

                        if (dt.Rows.Count > 1)
                        {
                            int iCnt = dt.Rows.Count;
                            iCnt -= 1;

                            string str = string.Format(Properties.Resources.Str05813, strAlert, iCnt);
                            strAlert = str;
                        }

                        MessageBox.Show(string.Format(Properties.Resources.Str05814, strAlert), Properties.Resources.Str01055);
                        // Returning false blocks the save.
                        return false;
                    }
                }
            }

            return true;
        }

        private bool DbInsert()
        {
            // For a new row, the creator and the updater are both the login user; the names are
            // set on the row as well as the codes.
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_creator_name"] = GVar.LoginUser.UserName;

            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            if (m_dbObject.InsertRow(m_dtTable.Rows[0], true) == false)
            {
                return false;
            }

            // The key is read back from the row after the insert so the caller gets it.
            Nidx = m_dtTable.Rows[0]["nidx"].ToString();

            return true;
        }

        private bool DbUpdate()
        {
            // An update records the login user only as the updater; the creator fields are left
            // unchanged.
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            return m_dbObject.UpdateRow(m_dtTable.Rows[0], true);
        }
        #endregion

        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            // Stored as "True" or "False" and read back when the window loads.
            m_cfgForm.SetValue("chkContinueSave", this.chkContinueSave.IsChecked.ToString());
        }

        /// <summary>
        /// Returns an empty string when the box has no value; an argument of 1 selects the start
        /// box and any other value selects the end box.
        /// </summary>
        private string GetDealTime(int iType)
        {
            string strResult = string.Empty;

            if (iType == 1)
            {
                if (txtStart_time.EditValue != null)
                {
                    string strTime = txtStart_time.Text.ToString();

                    // When the text has a space, six characters from the last space are taken and
                    // trimmed, e.g. "ab 09:30" gives " 09:30" and then "09:30".
                    int iPos = strTime.LastIndexOf(" ");
                    if (iPos != -1)
                    {
                        strTime = strTime.Substring(iPos, 6).Trim();
                    }

                    strResult = strTime;
                }
            }
            else
            {
                if (txtEnd_time.EditValue != null)
                {
                    string strTime = txtEnd_time.Text.ToString();

                    int iPos = strTime.LastIndexOf(" ");
                    if (iPos != -1)
                    {
                        strTime = strTime.Substring(iPos, 6).Trim();
                    }

                    strResult = strTime;
                }
            }

            return strResult;
        }

        private void chkFixPrice_Click(object sender, RoutedEventArgs e)
        {
            // Saved in the shared ConfigDB, and Tag is set so that IsValid knows the box was
            // clicked.
            GVar.ConfigDB.SetValue("chkFixPrice", chkFixPrice.IsChecked.ToString());
            chkFixPrice.Tag = chkFixPrice.IsChecked;
        }
    }
}

/*
 * A WPF dialog that creates or edits one employee row of the employees_pmb table. On load it loads
 * the row for Code into m_dtTable, adding a fresh accepted row in ADDNEW mode. It then fills the
 * office, department and authority-group combo boxes, enables or hides controls by the logged-in
 * user's role, and copies the row into the controls through RefreshData. Saving runs AssignData
 * (controls to row), then IsValid (code, password and table checks), then encrypts the ssn, and
 * finally inserts or updates through m_dbObject. After that it either closes with DialogResult
 * true or resets for another entry. Every handler reads and writes the single row
 * m_dtTable.Rows[0], and that row's Original version is used to spot changes and to restore
 * rejected choices.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DevExpress.Xpf.Core;

using J3Main.DbObject;
using J3Main.Modules;

using MjLib;

using MjWpfForms;

using MjWpfForms.ZipCode;
using J3Main.UserControls;
using System.Data.Common;

namespace J3Main
{
    public partial class PmbEmployeesSaveWindow : Window
    {
        /// <summary>
        /// Table helper that loads, validates, inserts and updates the employee row; the
        /// constructor excludes the ssn column from its validations.
        /// </summary>
        EmployeesPmbTable m_dbObject;
        /// <summary>
        /// Holds the row being edited; every method after a successful InitControls assumes Rows[0]
        /// exists.
        /// </summary>
        DataTable m_dtTable;
        /// <summary>
        /// Per-user settings for this window type, passed to the common load and close helpers and
        /// used to remember the continue-save checkbox.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Fixed at construction; decides between insert and update, the title suffix, and which
        /// controls are enabled.
        /// </summary>
        private SaveMode m_saveMode;
        /// <summary>
        /// When true, the office combo is disabled in every role branch so the office cannot be
        /// changed.
        /// </summary>
        private bool m_isCalledFindWindow;

        #region Properties
        /// <summary>
        /// Key handed to LoadDataTable; starts as "-1", is replaced with the stored code after a
        /// successful insert, and is compared with the logged-in user's code to apply self-edit
        /// rules.
        /// </summary>
        public string         Code                { get; set; }
        /// <summary>
        /// Optional prefill for the code box, applied at the end of InitControls; a non-empty value
        /// also turns off automatic code assignment.
        /// </summary>
        public string         UserCode            { get; set; }
        /// <summary>
        /// Optional prefill for the name box, applied after RefreshData so it overrides the loaded
        /// value.
        /// </summary>
        public string         UserName            { get; set; }
        /// <summary>
        /// Optional office prefill; the constructor sets -1, and that value means no prefill.
        /// </summary>
        public int            UserOffice          { get; set; }
        /// <summary>
        /// Invoked with the new code and mode after each insert made with continue-save checked,
        /// before the form resets.
        /// </summary>
        public SaveWindowDelegate CallerHandler   { private get; set; }
        /// <summary>
        /// Shows the continue-save checkbox, and only in ADDNEW mode.
        /// </summary>
        public bool           IsShowContinue      { private get; set; }
        /// <summary>
        /// Name of the field to focus first; "auth_user_group_name" maps straight to the authority
        /// combo instead of being looked up by field name.
        /// </summary>
        public string         FirstFocusFieldName { private get; set; }
        public string         sThemeName          { private get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Only stores settings and defaults here; the row itself is loaded later in Window_Loaded,
        /// so properties set after construction still take effect.
        /// </summary>
        public PmbEmployeesSaveWindow(SaveMode _saveMode = SaveMode.ADDNEW, bool _isCalledFindWindow = false)
        {
            InitializeComponent();

            m_saveMode         = _saveMode;
            m_isCalledFindWindow = _isCalledFindWindow;
            
            // The ssn value is left out of table validation; DataSave encrypts it just before
            // writing.
            m_dbObject         = new EmployeesPmbTable(GVar.Db);
            m_dbObject.SkipValidations = new string[] { "ssn" };
            m_cfgForm          = GMod.GetUserConfig( GetType().Name, 1 );

            Code               = "-1";
            UserOffice = -1;
        }
        #endregion

        #region Window Events Handler
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A false result closes the window before any data is shown.
            if(!InitControls() )
            {
                Close();
            }
            // Set only after InitControls, so combo selections made while loading do not trigger
            // the department refill in cmbOname_SelectionChanged.
            isCreated = true;
        }
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Runs after rendering; a user without INPUT authority on EmployeesManageUC has the
            // window closed at once.
            if (!GVar.Auth.CheckAuth("EmployeesManageUC", AuthorityType.INPUT, false, true, true))
            {
                Close();
                return;
            }
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 저장하지 않고 닫시겠습니까?
            if (DialogResult != true &&                                              // 저장을 하지 않았고
                AssignData()         &&                                              // 변경 내용을 읽어와서
                m_dtTable.Rows[0].RowState == DataRowState.Modified        &&        // 데이터가 수정된 상태이고
                MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011) ==
                    MessageBoxResult.No)
            {
                // Answering No keeps the window open; the common closing step below is then
                // skipped. The prompt appears only when the row is Modified, and a new row counts
                // as Modified too because it was accepted right after creation. Note that
                // AssignData in this condition also writes the current control values into the
                // row.
                e.Cancel = true;
                return;
            }
            // Reached when the close proceeds: after a save, when nothing was modified, or when
            // the user answered Yes.
            GMod.WindowClosingCommon(this, m_cfgForm);
        }
        #endregion

        #region Control Events Handler
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // F2 with no modifier keys clicks the save button, so it follows the same path as
            // clicking it.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick( btnSave );
                e.Handled = true;
            }
        }
        private void chkCodeAuto_Click(object sender, RoutedEventArgs e)
        {
            // When automatic code is checked, the box becomes read-only and empty. AssignData then
            // stores DBNull for the code, and IsValid skips the empty-code check because the box
            // is read-only.
            txtCode.IsReadOnly = (chkCodeAuto.IsChecked == true) ? true : false;
            if (txtCode.IsReadOnly) txtCode.Text = string.Empty;
        }
        private void cmbOname_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means an initial selection rather than a user change, so the
            // department list is left alone.
            if (e.RemovedItems.Count == 0) return;
            if (isCreated == false) return;

            // The cast throws if no office is selected. Only the department list is rebuilt here;
            // the row is not written until AssignData.
            int ocode = (int)cmbOname.SelectedValue;
            // 부서 세팅(m_dbObject 및 set updated X)
            FillComboBoxUtil.Fill( cmbDname, DepartTable.GetFillComboBoxData( ocode ), FillComboBoxUtil.TopItemType.NONE );
        }

        private void btnZipcode_Click(object sender, RoutedEventArgs e)
        {
            // 우편번호 찾기(최신버전에서는 지번, 도로명 주소 모두 검색가능)
            ZipCodeFinder.ShowDialog(txtZipcode, txtAddrM, txtAddrD);
        }
        private void txtZipcode_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter on a non-empty, edited zip code opens the search. Any other key, or Enter on
            // an empty or untouched box, falls through to the focus-moving helper.
            if (e.Key == Key.Return &&                       // 엔터가 눌렸고
                txtZipcode.Text != "" && txtZipcode.IsModified   // 그리고 우편번호 박스가 비어 있지 않으면
               )
            {
                // 우편번호 찾기
                ZipCodeFinder.ShowDialog(txtZipcode, txtAddrM, txtAddrD);
                e.Handled = true;
                return;
            }
            // When MyMoveFocus reports it acted on the key, the event is marked handled so the key
            // goes no further.
            if (ControlsUtil.MyMoveFocus(sender, e))
            {
                e.Handled = true;
                return;
            }
        }
        #endregion

        #region Controls Initialize
        bool isCreated = false;
        /// <summary>
        /// Returns false to make Window_Loaded close the window. The order matters: the row must be
        /// loaded before InitComboBox reads its ocode and before RefreshData copies it. The role
        /// rules run before RefreshData, and the caller's prefill values run last so they override
        /// loaded values.
        /// </summary>
        private bool InitControls()
        {
            // 1. 폼, 콘트롤 로딩
            if (GMod.WindowLoadedCommon(this, m_cfgForm ) == false) 
                return false;

            // A null sThemeName is not equal to "" and so also reaches SetThemeName.
            if (sThemeName != "")
            {
                ThemeManager.SetThemeName(this, sThemeName);
            }

            // 2. 디비 테이블 로딩
            if (m_dbObject.LoadDataTable(out m_dtTable, Code) == false) return false;

            // 3. 모드별 초기화
            switch (m_saveMode)
            {
            case SaveMode.ADDNEW:
                txtLoginPasswdView.Visibility = Visibility.Collapsed;
                txtLoginPasswdConfirmView.Visibility = Visibility.Collapsed;
                Title += Properties.Resources.Str04012;                            // 사원 신규 저장

                // m_dtTable에 New row 추가
                m_dbObject.GetNewRow(m_dtTable);
                // Accepting the fresh row makes later edits show as Modified, which Window_Closing
                // checks before prompting.
                m_dtTable.Rows[0].AcceptChanges();
                break;
            case SaveMode.EDIT:
                Title += Properties.Resources.Str04013;                            // 사원 정보 수정
                break;
            }
            InitComboBox();

             // 4. 모드에 따른 폼 및 콘트롤 수정
            SetControlAccordingToMode();
            // With Local navigation, Tab moves through the email control's own parts before it
            // leaves the control.
            emlEmail.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Local);

            // 계속 입력에 따른 처리
            if (m_saveMode == SaveMode.ADDNEW && IsShowContinue)
            {
                chkContinueSave.Visibility = Visibility.Visible;
                // The setting is stored as "True" or "False" via bool.ToString, with "False" as
                // the default when missing. Any stored value other than "False" checks the box.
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
                chkContinueSave.Visibility = Visibility.Collapsed;
            }

            // 6. 데이터 테이블의 내용으로 폼 UI 갱신
            if (!RefreshData())
                return false;

            // 포커스
            bool isFocused = false;
            // Focus priority: the requested field if it exists, is focusable and is enabled;
            // otherwise the name box, or the office combo when the name box is disabled.
            if (!string.IsNullOrWhiteSpace(FirstFocusFieldName))
            {
                Control ctrl;
                if (FirstFocusFieldName == "auth_user_group_name")
                {
                    ctrl = cmbAuthGroupCode;
                }
                else
                {
                    ctrl = ControlsUtil.GetControlByFieldName(FirstFocusFieldName, this);
                }
                if (ctrl != null && ctrl.Focusable && ctrl.IsEnabled)
                {
                    ctrl.Focus();
                    isFocused = true;
                }
            }
            if (!isFocused)
            {
                // The name box can be disabled by SetControlAccordingToMode, for example when all
                // controls are turned off for the account with user code 1 or for a regular
                // employee.
                if (txtName.IsEnabled == false)
                {
                    cmbOname.Focus();
                }
                else
                {
                    txtName.Focus();
                }
            }

            //사원코드 변경이고, 사원코드가 있으면 사원코드 세팅
            if (UserCode != null && UserCode != string.Empty)
            {
                // A supplied code must stay editable and not be cleared by auto numbering, so the
                // box is made writable and the checkbox unchecked.
                txtCode.Text = UserCode;
                txtCode.IsReadOnly = false;
                chkCodeAuto.IsChecked = false;
            }
            //직원명 변경이고, 직원명이 있으면 직원명 세팅
            if (UserName != null && UserName != string.Empty)
            {
                txtName.Text = UserName;
            }
            //직원이 속한 지점이 변경이고, 직원이 속한 지점값이 있으면 경우
            if ( UserOffice != -1)
            {
                // isCreated is still false here, so this selection does not refill the department
                // list.
                cmbOname.SelectedValue = UserOffice;
            }
            return true;
        }

        /// <summary>
        /// The office list is filled with argument 1 or 0 depending on AddonOfficesDirector.
        /// Departments are filled for the row's ocode, so the row must already be loaded; a DBNull
        /// ocode makes Convert.ToInt32 throw.
        /// </summary>
        private void InitComboBox()
        {
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(cmbOname, OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.NONE);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOname, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.NONE);
            }
            int ocode = Convert.ToInt32(m_dtTable.Rows[0]["ocode"]);

            FillComboBoxUtil.Fill(cmbAuthGroupCode, AuthorityUserGroupTable.GetFillComboBoxData(""), FillComboBoxUtil.TopItemType.NONE);
            FillComboBoxUtil.Fill(cmbDname, DepartTable.GetFillComboBoxData(ocode), FillComboBoxUtil.TopItemType.NONE);
        }
        #endregion

        #region Form and Controls Update
        /// <summary>
        /// Sets enablement by mode and role. In ADDNEW, only the office choice is limited, to
        /// admins. In EDIT, the code is locked and one branch applies, checked in this order: user
        /// code 1, then IsAdmin, then IsOfficeAdmin, then regular employee. Because the order is
        /// fixed, user code 1 never reaches the admin branches.
        /// </summary>
        private void SetControlAccordingToMode()
        {
            if (m_isCalledFindWindow)
                cmbOname.IsEnabled = false;

            // A user who is neither admin nor office admin cannot see the hidden checkbox and is
            // shown the login info label instead.
            if (!GVar.LoginUser.IsAdmin && !GVar.LoginUser.IsAdminOrOfficeAdmin)
            {
                chkHidden.Visibility = Visibility.Collapsed;
                lblLoginInfo.Visibility = Visibility.Visible;
            }

            if (m_saveMode == SaveMode.ADDNEW)
            {
                // Non-admins adding an employee keep the office the row was created with.
                if (!GVar.LoginUser.IsAdmin)
                    cmbOname.IsEnabled = false;
                return;
            }

            txtCode.IsEnabled = false;
            chkCodeAuto.Visibility = Visibility.Collapsed;
            // In EDIT mode the password label text is replaced with a different resource string.
            lblLoginPasswd.Content = Properties.Resources.Str00811;

            // 개인 정보 수정의 권한별 컨트롤 제한 (로그인 패스워드, 퇴사일, 숨김여부)
            if (GVar.LoginUser.UserCode == 1)                    // DB SU사용자
            {
                // When user code 1 edits the record with code "1", every control is disabled and
                // only office, mobile number, password boxes, save and close are re-enabled.
                // Editing any other record leaves all controls enabled.
                if (Code.Equals("1"))                            // SU 관리자 계정
                {
                    ControlsUtil.EnabledAllControls(this, false);   // 전체 컨트롤 비활성화
                    cmbOname.IsEnabled = true;                      // 회사, 핸드폰 번호, 로그인 패스워드, 저장닫기 버튼은
                    txtHpno.IsEnabled = true;                       // 활성화
                    txtLoginPasswd.IsEnabled = true;
                    txtLoginPasswdConfirm.IsEnabled = true;
                    btnSave.IsEnabled = true;
                    btnClose.IsEnabled = true;
                    // The blanket re-enable above would undo the find-window restriction, so it is
                    // applied again.
                    if (m_isCalledFindWindow)
                        cmbOname.IsEnabled = false;

                    // The password placeholder boxes stay enabled so focusing them can swap in the
                    // real password box.
                    txtLoginPasswdView.IsEnabled = true;
                    txtLoginPasswdConfirmView.IsEnabled = true;
                }
                return;
            }
            if (GVar.LoginUser.IsAdmin)                          // 관리자
            {
                SetAdminAuthControls(1);
                return;
            }
            if (GVar.LoginUser.IsOfficeAdmin)                    // 운영자
            {
                SetAdminAuthControls(2);
                return;
            }

            // 일반 사원
            ControlsUtil.EnabledAllControls(this, false);   // 자신의 개인정보 수정 시
            pnlLeavedate.Visibility = Visibility.Collapsed; // 숨김여부, 퇴사일을
            chkHidden.Visibility = Visibility.Collapsed;    // 표시하지 않고
            // Showing the old-password panel makes IsValidPasswd check the current password
            // against the database.
            pnlLoginPasswdOld.Visibility = Visibility.Visible;

            txtHpno.IsEnabled = true;                       // 핸드폰 번호, 로그인 패스워드,
            txtLoginPasswdOld.IsEnabled = true;             // 리셋버튼, 저장닫기 버튼은 활성화
            txtLoginPasswd.IsEnabled = true;
            txtLoginPasswdConfirm.IsEnabled = true;
            btnSave.IsEnabled = true;
            btnClose.IsEnabled = true;
            if (Code.Equals(GVar.LoginUser.UserCode.ToString()))
            {
                // The password reset button is offered only when the employee is editing their own
                // record.
                btnLoginPasswdReset.IsEnabled = true;
                btnLoginPasswdReset.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Shared by admin (1) and office admin (2). Editing one's own record hides leave date and
        /// the hidden flag, locks login id and group, and requires the old password. The reset
        /// button is shown whether or not the record is one's own. An office admin also cannot
        /// change the office.
        /// </summary>
        void SetAdminAuthControls(int authGroupCode)
        {
            if (Code.Equals(GVar.LoginUser.UserCode.ToString()))
            {
                pnlLeavedate.Visibility = Visibility.Collapsed;
                chkHidden.Visibility = Visibility.Collapsed;

                txtLoginId.IsEnabled = false;
                cmbAuthGroupCode.IsEnabled = false;
                pnlLoginPasswdOld.Visibility = Visibility.Visible;
                btnLoginPasswdReset.IsEnabled = true;
                btnLoginPasswdReset.Visibility = Visibility.Visible;
            }
            else 
            {
                btnLoginPasswdReset.IsEnabled = true;
                btnLoginPasswdReset.Visibility = Visibility.Visible;
            }

            if (authGroupCode == 2)
            {
                cmbOname.IsEnabled = false;
            }
        }
        private void txtLoginPasswdView_GotFocus(object sender, RoutedEventArgs e)
        {
            // In EDIT mode, focusing a placeholder hides both placeholders and moves focus to the
            // real password box.
            if (m_saveMode == SaveMode.EDIT)
            {
                txtLoginPasswdView.Visibility = Visibility.Collapsed;
                txtLoginPasswdConfirmView.Visibility = Visibility.Collapsed;
                txtLoginPasswd.Focus();
            }
        }

        private void txtLoginPasswd_LostFocus(object sender, RoutedEventArgs e)
        {
            if (m_saveMode == SaveMode.EDIT)
            {
                // When the password was left empty in EDIT mode, the placeholders come back, but
                // only if the stored chkpasswd is non-empty and differs from the fixed comparison
                // value; the confirm box is also cleared.
                if (txtLoginPasswd.Password == null || txtLoginPasswd.Password == "")
                {
                    if (m_dtTable.Rows[0]["chkpasswd"] != null && m_dtTable.Rows[0]["chkpasswd"].ToString() != "" 
                        && m_dtTable.Rows[0]["chkpasswd"].ToString() != "e3b2604c7e1c53bc5e0279492dab5b69c4db59497b87ad555968de9acb236f75")
                    {
                        txtLoginPasswdView.Visibility = Visibility.Visible;
                        txtLoginPasswdConfirmView.Visibility = Visibility.Visible;
                        txtLoginPasswdConfirm.Password = "";
                    }
                }
            }
        }
        /// <summary>
        /// DataTable의 값을 컨트롤에 출력
        /// </summary>
        private bool RefreshData()
        {
            try
            {
                // Any exception, such as a missing column or a DBNull hidden flag failing the
                // Boolean cast, is reported and returns false; both callers then close the window.
                DataRow dr = m_dtTable.Rows[0];

                txtCode.Text = dr["code"].ToString();
                txtName.Text = dr["name"].ToString();
                txtEmplNo.Text = dr["empl_no"].ToString();
                // Office is set before department. When isCreated is true, as in ContinueAddNew,
                // the office change refills the department list first, and the department is
                // selected from the new list.
                cmbOname.SelectedValue = dr["ocode"];
                cmbDname.SelectedValue = dr["deptcode"];
                dtpJoindate.EditValue = GMod.ConvertToDateTime(dr["joindate"]);
                dtpLeavedate.EditValue = GMod.ConvertToDateTime(dr["leavedate"]);
                // The column holds AES-encrypted text under GVar.CRYPT_KEY; DataSave encrypts the
                // box value back before writing.
                txtSsn.Text = Crypto.DecryptAES128(dr["ssn"].ToString(), GVar.CRYPT_KEY);

                emlEmail.address = dr["email"].ToString();
                txtTelno.Text = dr["telno"].ToString();
                txtHpno.Text = dr["hpno"].ToString();

                txtZipcode.Text = dr["zipcode"].ToString();
                txtAddrM.Text = dr["addr_m"].ToString();
                txtAddrD.Text = dr["addr_d"].ToString();

                txtRemarks.Text = dr["remarks"].ToString();
                txtLoginId.Text = dr["login_id"].ToString();
                // The group code is selected by its string form.
                cmbAuthGroupCode.SelectedValue = dr["auth_group_code"].ToString();
                chkHidden.IsChecked = (Boolean)dr["hidden"];

                // 데이터 생성 및 수정 관련
                if (m_saveMode != SaveMode.ADDNEW)
                {
                    // Audit fields exist only for stored rows, so they are filled only outside
                    // ADDNEW.
                    txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dr["data_created"]);
                    txtDataCreatorName.Text = dr["data_creator_name"].ToString();
                    txtDataCreator.Text = string.Format(" ({0})", dr["data_creator"]);
                    txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dr["data_updated"]);
                    txtDataUpdaterName.Text = dr["data_updater_name"].ToString();
                    txtDataUpdater.Text = string.Format(" ({0})", dr["data_updater"]);
                    // The same chkpasswd test as in txtLoginPasswd_LostFocus decides whether the
                    // placeholders cover the empty password boxes.
                    if (dr["chkpasswd"].ToString() != null && dr["chkpasswd"].ToString() != "" && !dr["chkpasswd"].ToString().Equals("e3b2604c7e1c53bc5e0279492dab5b69c4db59497b87ad555968de9acb236f75"))
                    {
                        txtLoginPasswdView.Visibility = Visibility.Visible;
                        txtLoginPasswdConfirmView.Visibility = Visibility.Visible;
                    }
                    
                }
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return false;
            }

            return true;
        }
        #endregion

        private void txtLoginPasswdOld_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Lets the helper move focus on navigation keys from the old password box.
            if (ControlsUtil.MyMoveFocus(sender, e))
            {
                e.Handled = true;
                return;
            }
        }

        private void txtLoginPasswd_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Lets the helper move focus on navigation keys from the new password box.
            if (ControlsUtil.MyMoveFocus(sender, e))
            {
                e.Handled = true;
                return;
            }
        }

        private void txtLoginPasswdConfirm_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Lets the helper move focus on navigation keys from the confirm box.
            if (ControlsUtil.MyMoveFocus(sender, e))
            {
                e.Handled = true;
                return;
            }
        }

        private void cmbAuthGroupCode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Initial fills (no removed items) are ignored, and user code 1 may choose any group.
            if (e.RemovedItems.Count == 0) return;
            if (GVar.LoginUser.UserCode == 1) return;

            // Throws if nothing is selected. An admin may not choose group "1", and an office
            // admin may not choose "1" or "2". A rejected choice is reset to the value the row was
            // loaded with, read from the Original row version.
            string selectedcode = cmbAuthGroupCode.SelectedValue.ToString();
            if (GVar.LoginUser.IsAdmin && selectedcode.Equals("1"))
            {
                // 운영자 그룹의 일반 관리자는 운영자 그룹을 선택할 수 없습니다. \n DB아이디로 로그인 해주십시요. 데이터가 이전 상태로 저장됩니다.
                MsgBox.ShowInformation(Properties.Resources.Str04501 + "\n" + Properties.Resources.Str04530 + "\n\n" + Properties.Resources.Str04498, GMod.GetApplicationProductName());
                cmbAuthGroupCode.SelectedValue = m_dtTable.Rows[0]["auth_group_code", DataRowVersion.Original].ToString();
            }
            else if (GVar.LoginUser.IsOfficeAdmin)
            {
                // 지점 그룹의 관리자는 운영자, 관리자 그룹을 선택할 수 없습니다. \n 일반사용자로 로그인 해주십시요. 데이터가 이전 상태로 저장됩니다.
                if (selectedcode.Equals("1") || selectedcode.Equals("2"))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04501 + "\n" + Properties.Resources.Str04529 + "\n\n" + Properties.Resources.Str04498, GMod.GetApplicationProductName());
                    cmbAuthGroupCode.SelectedValue = m_dtTable.Rows[0]["auth_group_code", DataRowVersion.Original].ToString();
                }
            }
        }

        private void btnLoginPasswdReset_Click(object sender, RoutedEventArgs e)
        {
            // After confirmation, the stored password is set directly in the database to the
            // database's SHA2 digest of an empty string.
            if (MsgBox.ShowYesNo(this, Properties.Resources.Str04532, GMod.GetApplicationProductName()) == MessageBoxResult.Yes)
            {
                int code;
                // A Code that is not an integer leaves code at 0; an UPDATE matching no row
                // returns 0 and shows the failure message.
                int.TryParse(Code, out code);
                string cmdSQl = "UPDATE employees_pmb SET ";
                cmdSQl += string.Format(" login_passwd = SHA2('', 256) WHERE code = {0}", code);
                if (GVar.Db.ExecuteNonQuery(cmdSQl) <= 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.MSG_SAVE_FAIL, GMod.GetApplicationProductName());
                }
                else
                {
                    // On success the placeholders are removed and both password boxes are cleared
                    // so a new password can be typed right away.
                    txtLoginPasswdView.Visibility = Visibility.Collapsed;
                    txtLoginPasswdConfirmView.Visibility = Visibility.Collapsed;
                    txtLoginPasswd.Password = "";
                    txtLoginPasswdConfirm.Password = "";

                    txtLoginPasswd.Focus();
                    FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner);
                }
            }
        }

        #region Save
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Both this button and F2 (through PerformClick) end up in DataSave.
            DataSave();
        }
        #endregion

        private void btnDepart_Click(object sender, RoutedEventArgs e)
        {
            // Opens department management for the currently selected office; the cast throws if no
            // office is selected.
            DepartManageWindow win = new DepartManageWindow((int)cmbOname.SelectedValue);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                // 부서 보여주기
                int ocode = (int)cmbOname.SelectedValue;
                // After the dialog returns true, the list is reloaded for the same office, and the
                // current department selection is passed so it can be kept.
                FillComboBoxUtil.Fill(cmbDname, DepartTable.GetFillComboBoxData(ocode), FillComboBoxUtil.TopItemType.NONE, cmbDname.SelectedValue);
            }
        }

        /// <summary>
        /// 컨트롤의 값을 DataTable에 대입
        /// </summary>
        /// <returns>실패시 false</returns>
        private bool AssignData()
        {
            try
            {
                // The code is written only in ADDNEW mode. An empty box is stored as DBNull, and
                // non-numeric text makes int.Parse throw, which is reported and returns false.
                DataRow dr = m_dtTable.Rows[0];

                if (m_saveMode == SaveMode.ADDNEW)
                {
                    if (txtCode.Text == string.Empty)
                    {
                        TableBase.ChangedAssign(dr, "code", DBNull.Value);
                    }
                    else
                    {
                        TableBase.ChangedAssign(dr, "code", int.Parse(txtCode.Text));
                    }
                }
                TableBase.ChangedAssign(dr, "name", txtName.Text);
                TableBase.ChangedAssign(dr, "empl_no", txtEmplNo.Text);
                TableBase.ChangedAssign(dr, "ocode", cmbOname.SelectedValue);
                TableBase.ChangedAssign(dr, "deptcode", cmbDname.SelectedValue);

                TableBase.ChangedAssign(dr, "joindate", dtpJoindate.GetSelectedDateDbNull());
                TableBase.ChangedAssign(dr, "leavedate", dtpLeavedate.GetSelectedDateDbNull());
                TableBase.ChangedAssign(dr, "ssn", txtSsn.Text);

                TableBase.ChangedAssign(dr, "email", emlEmail.address);
                TableBase.ChangedAssign(dr, "telno", txtTelno.Text);
                TableBase.ChangedAssign(dr, "hpno", txtHpno.Text);

                TableBase.ChangedAssign(dr, "zipcode", txtZipcode.Text);
                TableBase.ChangedAssign(dr, "addr_m", txtAddrM.Text);
                TableBase.ChangedAssign(dr, "addr_d", txtAddrD.Text);

                TableBase.ChangedAssign(dr, "remarks", txtRemarks.Text);
                TableBase.ChangedAssign(dr, "login_id", txtLoginId.Text);
                // The password box content is written as typed, even when empty; whatever happens
                // to it on save is up to m_dbObject.
                TableBase.ChangedAssign(dr, "login_passwd", txtLoginPasswd.Password);
                TableBase.ChangedAssign(dr, "auth_group_code", cmbAuthGroupCode.SelectedValue);
               
                // IsChecked is a nullable bool and is passed through unchanged.
                TableBase.ChangedAssign(dr, "hidden", chkHidden.IsChecked);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return false;
            }

            return true;
        }

        private bool IsValid()
        {
            // A code is required only when adding and when automatic code is off.
            if (m_saveMode == SaveMode.ADDNEW &&
                !txtCode.IsReadOnly &&
                ControlsUtil.IsEmptyControl(txtCode, Properties.Resources.Str00270))  // 코드
            {
                return false;
            }
            // 기존 패스워드 확인, 신규 패스워드, 패스워드 확인
            if(!IsValidPasswd())
            {
                return false;
            }

            // 1. 입력 폼 이상 체크
            if (!m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]))
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                    MsgBox.ShowInformation(m_dbObject.LastInvalidErrMessage);

                Control control = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (control != null && control.Focusable == true)
                    control.Focus();

                return false;
            }

            return true;
        }
        private bool IsValidPasswd()
        {
            // An employee without a login id needs no password checks.
            if (string.IsNullOrEmpty(txtLoginId.Text))
            {
                return true;
            }
            // In EDIT, an unchanged login id with both old and new password boxes empty passes,
            // which keeps the stored password. For example, an edit of the phone number alone
            // passes here.
            if (m_saveMode == SaveMode.EDIT
                && txtLoginId.Text.Equals(m_dtTable.Rows[0]["login_id", DataRowVersion.Original].ToString())
                && string.IsNullOrEmpty(txtLoginPasswdOld.Password)
                && string.IsNullOrEmpty(txtLoginPasswd.Password)
                )
            {
                return true;
            }
            // New and confirm must match; the message is built from a different resource string
            // for ADDNEW and for EDIT.
            if (!txtLoginPasswd.Password.Equals(txtLoginPasswdConfirm.Password))
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str04536
                        , (m_saveMode == SaveMode.ADDNEW ?
                            Properties.Resources.Str01689 :
                            Properties.Resources.Str04538)), GMod.GetApplicationProductName());
                txtLoginPasswd.Focus();
                return false;
            }
            // This check applies only when the old-password panel is shown; a new password equal
            // to the old one is rejected.
            if (pnlLoginPasswdOld.Visibility == Visibility.Visible
                && txtLoginPasswdOld.Password.Equals(txtLoginPasswd.Password))
            {
                // 신규 비밀번호가 기준 비밀번호와 일치합니다
                MsgBox.ShowInformation(Properties.Resources.Str04539, GMod.GetApplicationProductName());
                txtLoginPasswdConfirm.Focus();
                return false;
            }
            //기존 비밀번호 확인
            if (pnlLoginPasswdOld.Visibility == Visibility.Visible)
            {
                int code;
                int.TryParse(Code, out code);
                // Checks whether a row exists whose code matches and whose login_passwd equals the
                // SHA-256 hash of the typed old password. An unparsable Code gives 0, which leads
                // to the "wrong old password" message.
                string condition = string.Format("code = {0} AND login_passwd = '{1}'", code, Crypto.GetSHA256Hash(txtLoginPasswdOld.Password));
                bool b = GVar.Db.IsExistRow("employees_pmb", condition);
                if (!b)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04541, GMod.GetApplicationProductName());
                    txtLoginPasswdOld.Focus();
                    return false;
                }
            }

            // 패스워드 조합 확인
            if (!DataVerify.IsValidPassword(txtLoginPasswd.Password))
            {
                txtLoginPasswd.Focus();
                return false;
            }

            return true;
        }
        #region Continue Add New
        private void ContinueAddNew()
        {
            // Resets state for the next new employee: Code returns to "-1", the saved row is
            // replaced by a fresh accepted row, and the password boxes are cleared.
            Code = "-1";                    // 코드 초기화
            m_dtTable.Rows.Clear();         // 테이블 정리
            txtLoginPasswd.Clear();    // 패스워드 정리
            txtLoginPasswdConfirm.Clear();

            m_dbObject.GetNewRow(m_dtTable);
            m_dtTable.Rows[0].AcceptChanges();

            // 6. 데이터 테이블의 내용으로 폼 UI 갱신
            if (!RefreshData())
            {
                // A failed refresh closes the window, just as a failed load does.
                this.Close();
                return;
            }

            // 7. 약간의 UI 정리
            txtName.Focus();
        }
        #endregion

        #region Database Insert, Update
        private bool DbInsert()
        {
            // insert 전에 data_updater에 현재로그인 사용자 넣기.
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_creator", GVar.LoginUser.UserCode);
            // Creator and updater are both set to the logged-in user before the insert.
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_updater", GVar.LoginUser.UserCode);
            if (!m_dbObject.InsertRow(m_dtTable.Rows[0]))
            {
                return false;
            }

            // Code is read back from the row after InsertRow, so the callback and the
            // office-change check see the stored code.
            Code = m_dtTable.Rows[0]["code"].ToString();
            return true;
        }
        private bool DbUpdate()
        {
            // update 전에 data_updater에 현재로그인 사용자 넣기.
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_updater", GVar.LoginUser.UserCode);
            // Only the updater is stamped; creator fields keep their loaded values.
            return m_dbObject.UpdateRow(m_dtTable.Rows[0]);
        }
        #endregion
        private void DataSave()
        {
            // 버튼에 포커스가 없으면 포커스를 준다.
            // - EditValue에 대한 PropertyChanged는 포커스가 벗어 날 때 일어난다.
            // - 다른 비즈니스 로직이 컨트롤러의 프로퍼티 값을 체크할 때 최신 값을 유지하기 위해.
            if (!btnSave.IsFocused)
                btnSave.Focus();

            // This combination of database user and login id is refused before any data is
            // assigned.
            if (GVar.Db.DbUser == "mj" && txtLoginId.Text == "ADMIN")
            {
                MsgBox.ShowInformation(this, Properties.Resources.Str04534, GMod.GetApplicationProductName());
                return;
            }

            // Validation runs on the row, so the control values must be assigned first.
            if (!AssignData())
            {
                return;
            }
            if (!IsValid())
            {
                return;
            }
            // Encrypts only a non-empty value, taking the plain text from the box. An empty ssn
            // stays as written by AssignData.
            if (m_dtTable.Rows[0]["ssn"] != null && m_dtTable.Rows[0]["ssn"].ToString() != "")
            {
                m_dtTable.Rows[0]["ssn"] = Crypto.EncryptAES128(txtSsn.Text, GVar.CRYPT_KEY);
            }
            // 7. 저장
            bool b = false;
            switch (m_saveMode)
            {
            case SaveMode.ADDNEW:
                b = DbInsert();
                break;
            case SaveMode.EDIT:
                b = DbUpdate();
                break;
            }
            if (!b)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            // 8. 로그인 한 계정의 OCODE가 변경된 경우
            if (GVar.LoginUser.UserCode.ToString().Equals(txtCode.Text)
                && !m_dtTable.Rows[0]["ocode"].Equals(m_dtTable.Rows[0]["ocode", DataRowVersion.Original]))
            {
                MsgBox.ShowInformation(Properties.Resources.Str04535, GMod.GetApplicationProductName());
            }

            // 9. 저장한 결과 플로팅 메시지로 보여주기
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner);

            // 10. 추가 후 계속 하기
            if (chkContinueSave.IsChecked == true && m_saveMode == SaveMode.ADDNEW && IsShowContinue)
            {
                if (CallerHandler != null)
                    CallerHandler(Code, m_saveMode);
                ContinueAddNew();
            }
            else
            {
                DialogResult = true;
            }
          
        }
        // 계속 입력
        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            // Stored as "True" or "False"; InitControls reads it back the next time the window
            // opens.
            m_cfgForm.SetValue("chkContinueSave", chkContinueSave.IsChecked.ToString());
        }
    }
}

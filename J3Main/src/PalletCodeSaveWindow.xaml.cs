/*
 * Dialog that loads one pallet code row into a DataTable, shows its fields in text boxes, and
 * writes it back as an insert or update depending on the SaveMode given to the constructor.
 * Callers set Code and, optionally, AddNewDefaultText, IsShowContinue and CallerHandler after
 * construction; InitControls reads them when the window loads. Saving runs AssignData, IsValid and
 * then DbInsert or DbUpdate in that order, reports the saved code to CallerHandler, and either
 * closes with DialogResult true or, in continue mode, resets to a blank new row. Closing without
 * saving asks first when the row has been modified.
 */
#pragma warning disable SA1649
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using MjWpfControls;
using MjWpfForms;

using J3Main;
using J3Main.Modules;
using J3Main.DbObject;

namespace J3Main
{
    public partial class PalletCodeSaveWindow:Window
    {
        /// <summary>
        /// Limits the code box to four characters, so a typed code can be at most 9999.
        /// </summary>
        private const int CODE_MAX_LENGTH = 4;

        /*************************************************/
        #region 멤버 변수

        // 기본
        PalletCodeTable m_dbObject              = null;

        // 데이타
        System.Data.DataTable m_dtTable         = null;

        // INI 파일 관리자
        IConfigManager m_cfgForm                = null;

        // 이 폼의 Mode. 추가/수정
        SaveMode m_saveMode;

        #endregion

        /*************************************************/
        #region 생성자 및 속성

        // 현재 선택된(혹은 추가된) 코드
        public string Code           { get; set; }

        // 추가 시 기본텍스트 (코드설정때 사용)
        public string AddNewDefaultText { private get; set; }

        // 계속 추가 여부
        public bool IsShowContinue { private get; set; }

        // 호출했을때 사용할 핸들러
        public SaveWindowDelegate CallerHandler { private get; set; }

        public PalletCodeSaveWindow(SaveMode _saveMode, string _tableName)
        {
            InitializeComponent();

            m_saveMode = _saveMode;

            m_dbObject = new PalletCodeTable(GVar.Db);
            // The table name from the caller overrides whatever the PalletCodeTable object started
            // with, so SQL and insert/update target the caller's table.
            m_dbObject.TableName = _tableName;

            // 각 폼 IniFile 을 관리하기 위해
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            // The default before any object initializer runs; an edit caller overwrites it with
            // the real code, while add mode keeps -1 for the initial load.
            Code = "-1";
        }
        #endregion

        /*************************************************/
        #region 윈도우 화면

        /// <summary>
        /// 폼이 로딩되었을 때 호출된다.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                // Any failure in loading settings, reading data or showing the row closes the
                // dialog.
                Close();
            }
        }

        /// <summary>
        /// 폼이 화면에 그려진 후 호출된다. show 후 호출된다.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The INPUT right is checked against the manage view's name, not this window's, so
            // both screens share one permission entry.
            if (!GVar.Auth.CheckAuth(typeof(PalletCodeManageUC).Name, AuthorityType.INPUT, false, true))
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// 폼이 닫히기 전에 호출된다.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 수정이 된 상태에서 저장하지 않고 close일 경우 Cancel
            if (DialogResult != true && m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                // Pending text is pushed into the row first; the row was reset by AcceptChanges
                // after loading, so Modified here means the user really changed something. If
                // AssignData fails on a bad code, no prompt is shown.
                if (AssignData() && m_dtTable.Rows[0].RowState == System.Data.DataRowState.Modified)
                {
                    if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011) == MessageBoxResult.No)
                    {
                        // Answering No keeps the window open; a successful save sets DialogResult
                        // true and skips this prompt.
                        e.Cancel = true;
                        return;
                    }
                }
            }

            // 폼의 크기 등을 Ini 파일로 저장한다
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// 폼에서 키를 누를 때 필요한 동작을 처리한다.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // F2 saves only with no modifier keys, matching the add key in the manage view.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        /// <summary>
        /// 코드 자동 체크박스 클릭 처리기
        /// </summary>
        private void chkCodeAuto_Click(object sender, RoutedEventArgs e)
        {
            // Checking auto-code makes the code box read-only and clears it; an empty code then
            // becomes DBNull in AssignData and skips the empty check in IsValid.
            txtCode.IsReadOnly = chkCodeAuto.IsChecked.GetValueOrDefault();
            if (txtCode.IsReadOnly)
            {
                txtCode.Text = string.Empty;
            }
        }

        /// <summary>
        /// 저장버튼 클릭시
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            DataSave();
        }
        #endregion

        /*************************************************/
        #region 자료조회

        /// <summary>
        /// 처음 시작시 컨트롤에 대한 속성설정 
        /// </summary>
        private bool InitControls()
        {
            // 폼의 크기 설정 등을 처리한다.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                return false;
            }

            // Name and remarks are limited to 50 and 100 characters.
            txtCode.MaxLength = CODE_MAX_LENGTH;
            txtName.MaxLength = 50; 
            txtRemarks.MaxLength = 100; 

            // 자료를 읽어온다
            if (!LoadDataTable(Code))
            {
                return false;
            }

            // 각 모드별 처리
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    // 타이틀에 신규를 붙인다
                    Title += Properties.Resources.Str04012;
                    // A new row is added and, if a default name was given, filled in before the
                    // table is read back into the controls.
                    m_dbObject.GetNewRow(m_dtTable);
                    if (!string.IsNullOrEmpty(AddNewDefaultText))
                    {
                        m_dtTable.Rows[0]["name"] = AddNewDefaultText;
                    }
                    // AcceptChanges marks the fresh row Unchanged, so the Closing check only
                    // prompts after user edits.
                    m_dtTable.Rows[0].AcceptChanges();
                    break;
                case SaveMode.EDIT:
                    // 타이틀에 수정을 붙인다
                    Title += Properties.Resources.Str04013;
                    // The auto-code option is hidden in edit mode because the code cannot be
                    // changed there; AssignData writes code only when adding.
                    chkCodeAuto.Visibility = Visibility.Hidden;
                    break;
            }

            // 화면에 보여준다
            if (!RefreshData())
            {
                return false;
            }

            // 작성포커스 지정
            txtName.Focus();

            // 추가모드이면 계속저장 버튼을 화면에 보여준다
            if (m_saveMode == SaveMode.ADDNEW && IsShowContinue)
            {
                chkContinueSave.Visibility = Visibility.Visible;
                // The saved check state is stored as text; a missing setting defaults to "False",
                // so continue-save starts unchecked.
                if (m_cfgForm.GetValue("chkContinueSave", false.ToString()) == false.ToString())
                {
                    chkContinueSave.IsChecked = false;
                } else
                {
                    chkContinueSave.IsChecked = true;
                }
            } else
            {
                chkContinueSave.Visibility = Visibility.Hidden;
            }

            return true;
        }

        /// <summary>
        /// 자료를 읽어온다.
        /// </summary>
        private bool LoadDataTable(string _code)
        {
            string SQL = string.Empty;

            int nCode;
            int.TryParse(_code, out nCode);

            SQL += "SELECT a.*, b.name AS data_updater_name, c.name AS data_creator_name ";
            SQL += string.Format(" FROM {0} as a ", m_dbObject.TableName);
            SQL += " LEFT JOIN employees as b ON a.data_updater = b.code ";
            SQL += " LEFT JOIN employees as c ON a.data_creator = c.code ";
            // nCode is 0 when Code does not parse; the two LEFT JOINs add creator and updater
            // names even if no employee matches.
            SQL += " WHERE a.code = " + nCode; 

            // 수정될 가능성이 있으므로 ReadOnly=false 로 설정한다. default 는 ReadOnly이다.
            m_dtTable = GVar.Db.GetDataTable(SQL, true);
            if (m_dtTable == null)
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// 자료를 화면에 보여준다
        /// </summary>
        private bool RefreshData()
        {
            if (m_dtTable.Rows.Count == 0)
            {
                return false;
            }

            // Only the first row is ever shown or saved; every method here works on Rows[0].
            System.Data.DataRow R = m_dtTable.Rows[0];

            txtCode.Text = R["code"].ToString();
            txtName.Text = R["name"].ToString();
            txtRemarks.Text = R["remarks"].ToString();

            // 최종 입력정보를 표시한다
            if (m_saveMode != SaveMode.ADDNEW)
            {
                // Audit fields are shown only when editing, because a new row has no creation or
                // update record yet; dates are formatted as yyyy-MM-dd HH:mm:ss.
                txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", R["data_created"]);
                txtDataCreatorName.Text = R["data_creator_name"].ToString();
                txtDataCreator.Text = string.Format(" ({0})", R["data_creator"]);
                txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", R["data_updated"]);
                txtDataUpdaterName.Text = R["data_updater_name"].ToString();
                txtDataUpdater.Text = string.Format(" ({0})", R["data_updater"]);
            }

            return true;
        }
        #endregion

        /*************************************************/
        #region 저장 관련

        // 현재 자료를 저장을 하는 동작을 한다, 저장버튼을 누르는 것과 같은 효과
        private void DataSave()
        {
            // 버튼에 포커스를 줘서 아직 입력중인 다른 컨트롤의 텍스트가 assign 되도록 한다.
            if (!btnSave.IsFocused)
            {
                btnSave.Focus();
            }

            // 컨트롤의 현재 상태를 테이블에 assign 한다.
            if (!AssignData())
            {
                return;
            }

            // 처리
            if (!IsValid())
            {
                return;
            }

            // DB 최종 저장
            bool bRet = false;
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    bRet = DbInsert();
                    break;
                case SaveMode.EDIT:
                    bRet = DbUpdate();
                    break;
            }
            // Any failed insert or update shows the save-failed message and leaves the dialog open
            // with the entered values.
            if (!bRet)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner);

            // 호출했던 요청자에게 저장완료를 알려준다.
            if (CallerHandler != null)
            {
                // Code holds the saved key at this point (set by DbInsert in add mode), which the
                // manage view uses to fetch and show the row.
                CallerHandler(Code, m_saveMode);
            }

            // Continue-save applies only to adding; edits always close with DialogResult true.
            if (chkContinueSave.IsChecked == true && m_saveMode == SaveMode.ADDNEW)
            {
                ContinueAddNew();
            }
            else
            {
                // Close
                DialogResult = true;
            }
        }

        /// <summary>
        /// 계속 추가모드 실행
        /// </summary>
        private void ContinueAddNew()
        {
            // Resetting Code to -1 and clearing the rows returns the dialog to the same state as a
            // first add, without reloading from the database.
            Code = "-1";

            m_dtTable.Rows.Clear();
            m_dbObject.GetNewRow(m_dtTable);
            // As in InitControls, the new row is marked Unchanged so that closing without typing
            // asks nothing.
            m_dtTable.Rows[0].AcceptChanges();

            if (!RefreshData())
            {
                Close();
                return;
            }

            // 작성포커스 지정
            txtName.Focus();
        }

        #endregion

        /*************************************************/
        #region 컨트롤 - 데이타 변환

        private bool AssignData()
        {
            System.Data.DataRow R = m_dtTable.Rows[0];

            if (m_saveMode == SaveMode.ADDNEW)
            {
                // An empty code box stores DBNull, otherwise the text must parse as an integer;
                // e.g. "12a" shows the code label message, focuses the box and stops the save.
                if (txtCode.Text == string.Empty)
                {
                    TableBase.ChangedAssign(R, "code", DBNull.Value);
                }
                else
                {
                    int nCode;
                    if (!int.TryParse(txtCode.Text, out nCode))
                    {
                        MessageBox.Show(Properties.Resources.Str00270);
                        txtCode.Focus();
                        return false;
                    }
                    TableBase.ChangedAssign(R, "code", nCode);
                }
            }
            // Name and remarks are written in both modes; ChangedAssign is also what leaves the
            // row state for the Closing check.
            TableBase.ChangedAssign(R, "name", txtName.Text);
            TableBase.ChangedAssign(R, "remarks", txtRemarks.Text);

            return true;
        }

        /// <summary>
        ///  유효성 체크시 사용하는 코드
        /// </summary>
        private bool IsValid()
        {
            // The required-code check is skipped when the code box is read-only, i.e. when
            // auto-code is on.
            if (m_saveMode == SaveMode.ADDNEW && !txtCode.IsReadOnly)
            {
                if (ControlsUtil.IsEmptyControl(txtCode, Properties.Resources.Str00270))
                {
                    return false;
                }
            }

            // On failure the table object supplies both a message and the failing field name; the
            // matching control is found by that name and focused if possible.
            if (!m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]))
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }

                Control ctrl = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (ctrl != null && ctrl.Focusable)
                {
                    ctrl.Focus();
                }

                return false;
            }

            return true;
        }
        #endregion

        /*************************************************/
        #region DB 입력 및 수정

        /// <summary>
        ///  신규 자료를 DB에 입력한다
        /// </summary>
        private bool DbInsert()
        {
            // Creator and updater are both stamped with the logged-in user before insert; an
            // update stamps only the updater.
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_updater", GVar.LoginUser.UserCode);

            if (!m_dbObject.InsertRow(m_dtTable.Rows[0], true))
            {
                return false;
            }

            // Code is read back from the row after InsertRow returns, and this value is what
            // CallerHandler receives.
            Code = m_dtTable.Rows[0]["code"].ToString();

            return true;
        }

        /// <summary>
        /// 수정된 자료를 DB에 저장한다
        /// </summary>
        private bool DbUpdate()
        {
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_updater", GVar.LoginUser.UserCode);

            return m_dbObject.UpdateRow(m_dtTable.Rows[0], true);
        }

        /// <summary>
        /// 계속 입력 체크박스 체크 상태를 설정 파일에 저장한다
        /// </summary>
        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            // Stores the checkbox state as text on each click, so the next add dialog opens with
            // the same choice.
            m_cfgForm.SetValue("chkContinueSave", chkContinueSave.IsChecked.ToString());
        }
        #endregion
    }
}
#pragma warning restore SA1649

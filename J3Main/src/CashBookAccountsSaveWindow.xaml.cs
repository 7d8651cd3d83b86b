/*
 * Adds or edits one record of the cashbook_accounts table in a dialog. The Code property selects
 * the record, and "-1" marks a new entry. LoadDataTable reads the row together with the creator
 * and updater names, and Window_Loaded either builds a new row with any caller-supplied defaults
 * or keeps the loaded one. RefreshData fills the controls. On save, AssignData copies the controls
 * back, the row is validated, then inserted or updated, and CallerHandler is told the key and
 * mode. When "continue" is checked, ContinueAddNew resets the form for another new record instead
 * of closing.
 */
using System;
using System.Linq;
using System.Data;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main;
using System.ComponentModel;
using J3Main.DbObject;
using J3Main.Modules;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>출금계정 저장창.</summary>
    public partial class CashBookAccountsSaveWindow : Window
    {
        #region 속성.

        /// <summary>주키값.</summary>
        public string Code { get; set; }

        /// <summary>신규 저장 시, 기본 계정명</summary>
        public string AddNewDefaultText { private get; set; }

        /// <summary>
        /// Section index preselected for a new record; the default -1 leaves the section from the
        /// new-row template.
        /// </summary>
        public int AddNewDefaultSection { private get; set; } = -1;

        CashBookAccountsTable m_dbObject;
        DataTable m_dtTable;
        IConfigManager m_cfgForm;

        /// <summary>
        /// 신규 저장과, 수정 저장 구분.
        /// </summary>
        SaveMode m_saveMode;

        /// <summary>
        /// [마지막 입력]을 표시하고 있는가?
        /// </summary>
        public bool IsShowContinue { private get; set; }

        /// <summary>
        /// Invoked after every successful save with the saved key and mode, including each save in
        /// continue mode, when the window stays open.
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }

        #endregion

        #region 생성자.

        /// <summary>
        /// 출금계정 저장창.
        /// </summary>
        /// <param name="_saveMode">저장 방식</param>
        public CashBookAccountsSaveWindow(SaveMode _saveMode)
        {
            InitializeComponent();

            m_saveMode = _saveMode;
            m_dbObject = new CashBookAccountsTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            // "-1" is the key of a new record; a caller sets Code before showing the window to
            // edit an existing one.
            Code = "-1";
        }

        #endregion

        #region 윈도창 이벤트.
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            txtName.MaxLength = 50;
            txtRemarks.MaxLength = 100;

            // A non-numeric Code, a failed query, or an empty result in edit mode closes the
            // window.
            if (!LoadDataTable(Code))
            {
                Close();
                return;
            }

            // 신규 저장시, 임의 값들을 입력해 준다.
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    Title += J3Main.Properties.Resources.Str04012;  // 제목.
                    m_dbObject.GetNewRow(m_dtTable);          // 새 행 추가.

                    if (!string.IsNullOrEmpty(AddNewDefaultText))
                    {
                        m_dtTable.Rows[0]["name"] = AddNewDefaultText;
                    }

                    if (AddNewDefaultSection != -1)
                    {
                        m_dtTable.Rows[0]["section"] = AddNewDefaultSection;
                    }

                    // The defaults count as original values, so closing without touching anything
                    // gives no unsaved-changes prompt.
                    m_dtTable.Rows[0].AcceptChanges();
                    break;

                case SaveMode.EDIT:
                    Title += J3Main.Properties.Resources.Str04013;  // 제목.
                    break;

            }

            // 신규 입력시, 마지막 표시여부를 보여준다.
            if (m_saveMode == SaveMode.ADDNEW && IsShowContinue)
            {
                // The continue checkbox is offered only when adding, and starts checked.
                chkContinueSave.Visibility = Visibility.Visible;
                chkContinueSave.IsChecked = true;
            }
            else
            {
                chkContinueSave.Visibility = Visibility.Collapsed;
            }

            // 현재 정보테이블의 정보를, 폼 컨트롤에 표시.
            if (!RefreshData())
            { Close(); return; }

            txtName.Focus();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Authority is checked under the manage window's name, and INPUT is required, not just
            // viewing; without it the window closes.
            if (!GVar.Auth.CheckAuth("CashBookAccountsManageWindow", AuthorityType.INPUT, false, true, true))
            { Close(); return; }
        }

        /// <summary>
        /// 윈도창 닫을때(여부) 이벤트.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 저장 후 종료됐다면 확인을 생략.
            if (DialogResult != true)
            {
                // 저장되지 않고 종료하려 할 경우.
                if (m_dtTable != null && m_dtTable.Rows.Count > 0 && AssignData() && m_dtTable.Rows[0].RowState == DataRowState.Modified)
                    if (MsgBox.ShowYesNo(this, J3Main.Properties.Resources.MSG_NOT_SAVED_CLOSE, J3Main.Properties.Resources.Str04011) 
                        == MessageBoxResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
            }

            // 종료하려는 사용자설정 컨트롤 값들을, 사용자설정화일에 저장한다.
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // 저장단축키(F2).
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        #endregion

        #region 버튼 이벤트.

        #region [버튼]저장 클릭.
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!btnSave.IsFocused)
            {
                btnSave.Focus();
            }

            if (!AssignData())
            {
                return;
            }

            if (!IsValid())
            {
                return;
            }

            bool QryRtn = false;

            SaveMode mode = m_saveMode;
            switch (mode)
            {
                case SaveMode.ADDNEW:
                    QryRtn = DbInsert();
                    break;
                case SaveMode.EDIT:
                    QryRtn = DbUpdate();
                    break;
            }
            if (QryRtn == false)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, Owner);

            if (CallerHandler != null)
            {
                // Code already holds the key DbInsert read back, so the caller receives the new
                // record's key.
                CallerHandler(Code, m_saveMode);
            }

            if (chkContinueSave.IsChecked == true)
            {
                // The window stays open with a fresh blank row; m_saveMode stays ADDNEW, because
                // the checkbox is shown only in that mode.
                ContinueAddNew();
            }
            else
            {
                DialogResult = true;
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Resets to a new record, keeps the section the user last chose and clears the rest from
        /// the new-row template. AcceptChanges again stops the carried-over section from counting
        /// as an edit.
        /// </summary>
        private void ContinueAddNew()
        {
            Code = "-1";

            int prevSection = cmbSection.SelectedIndex;

            // 신규 저장시, 임의 값들을 입력해 준다.
            m_dtTable.Rows.Clear();
            m_dbObject.GetNewRow(m_dtTable);          // 새 행 추가.
            m_dtTable.Rows[0]["section"] = prevSection; 
            m_dtTable.Rows[0].AcceptChanges();

            // 현재 정보테이블의 정보를, 폼 컨트롤에 표시.
            if (!RefreshData())
            { Close(); return; }

            txtName.Focus();
        }

        #region 기타 기능 함수.

        /// <summary>
        /// 모든 입력값이 유효한지 확인.
        /// </summary>
        private bool IsValid()
        {
            if (!m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]))
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }

                Control ctrl = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (ctrl != null)
                {
                    if (ctrl.Focusable)
                    {
                        ctrl.Focus();
                    }
                }

                return false;
            }
            return true;
        }

        private bool LoadDataTable(string _code)
        {
            string qry;

            long codeValue;
            if (!long.TryParse(_code, out codeValue))
            { return false; }

            // Inner joins to employees for the creator and updater names. A record whose creator
            // or updater has no matching employee row returns nothing, and in edit mode that makes
            // loading fail.
            qry = "select a.*, b.name AS data_updater_name, c.name AS data_creator_name from cashbook_accounts a";
            qry += " inner join employees b on a.data_updater=b.code";
            qry += " inner join employees c on a.data_creator=c.code";
            qry += " where a.code=" + codeValue;

            m_dtTable = GVar.Db.GetDataTable(qry, true, false);
            if (m_dtTable == null)
            { return false; }

            // An empty result is accepted only in add mode, where Window_Loaded supplies the row.
            if (m_saveMode == SaveMode.EDIT && m_dtTable.Rows.Count == 0)
            { return false; }

            return true;
        }

        private bool RefreshData()
        {
            DataRow dr = m_dtTable.Rows[0];

            txtCode.Text = dr["code"].ToString();
            // The stored section value is used directly as a combo index, and AssignData writes
            // the index back, so the two must line up.
            cmbSection.SelectedIndex = Convert.ToSByte(dr["section"]);
            txtName.Text = dr["name"].ToString();
            txtRemarks.Text = dr["remarks"].ToString();
            // Both flag columns are cast straight to bool, so they must hold non-null values.
            chkProfitsYN.IsChecked = (bool)dr["profits_yn"];
            chkHideData.IsChecked = (bool)dr["hidden"];

            // The audit fields stay blank for a new record, because it has no creation or update
            // data yet.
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

        private bool AssignData()
        {
            DataRow dr = m_dtTable.Rows[0];

            // SelectedIndex is -1 when nothing is selected, and that value is then stored as the
            // section.
            TableBase.ChangedAssign(dr, "section", cmbSection.SelectedIndex);
            TableBase.ChangedAssign(dr, "name", txtName.Text);
            TableBase.ChangedAssign(dr, "remarks", txtRemarks.Text);
            TableBase.ChangedAssign(dr, "profits_yn", chkProfitsYN.IsChecked);
            TableBase.ChangedAssign(dr, "hidden", chkHideData.IsChecked);

            return true;
        }

        /// <summary> DB Insert </summary>
        private bool DbInsert()
        {
            // 데이터 작성자님의 코드를 저장.
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            // The names are filled as well, so the row matches the joined columns a loaded row
            // would have.
            m_dtTable.Rows[0]["data_creator_name"] = GVar.LoginUser.UserName;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            // 데이터 저장.
            if (!m_dbObject.InsertRow(m_dtTable.Rows[0]))
            {
                return false;
            }

            // 입력된 값의 키값을 가져오려면, 이코드 작성필요.
            Code = m_dtTable.Rows[0]["code"].ToString();

            return true;
        }

        /// <summary> DB Update </summary>
        private bool DbUpdate()
        {
            // 데이터 수정자님의 코드를 저장.
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            // 데이터 갱신.
            return m_dbObject.UpdateRow(m_dtTable.Rows[0]);
        }

        #endregion
    }
}

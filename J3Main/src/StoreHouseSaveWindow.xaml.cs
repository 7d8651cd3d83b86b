/*
 * Provides a dialog for adding or editing one storehouse record, working on a single-row DataTable
 * loaded by code. On load, the window queries the row, or creates a blank one for a new entry, and
 * copies it into the controls with RefreshData. On save or close, AssignData copies the controls
 * back into the row. Save then validates, inserts or updates through StoresHousesTable, and
 * notifies the caller through CallerHandler. The row's RowState is the shared state that drives
 * the unsaved-changes prompt, so every baseline row has AcceptChanges called before the user edits
 * it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using J3Main.Modules;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// StoreHouseSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class StoreHouseSaveWindow : Window
    {
        /// <summary>
        /// Applied to txtCode.MaxLength, so a typed code has at most four characters, for example
        /// 9999.
        /// </summary>
        private const int CODE_MAX_LENGTH = 4;

        /// <summary>
        /// Table helper that inserts, updates, creates blank rows and checks input for the
        /// storehouses table.
        /// </summary>
        StoreHousesTable m_dbObject;
        /// <summary>
        /// Always holds the single row being edited at Rows[0]. It is null until LoadDataTable
        /// runs, and Window_Closing checks for that.
        /// </summary>
        DataTable m_dtTable;
        /// <summary>
        /// Per-window settings keyed by this type's name. They hold the window layout and the
        /// remembered state of the continue-saving checkbox.
        /// </summary>
        MjLib.IConfigManager m_cfgForm;
        private SaveMode m_saveMode;
        /// <summary>
        /// When left at -1, DbInsert does not touch the table helper's Office_code. Any other value
        /// is pushed into Office_code just before the insert.
        /// </summary>
        public int m_ocode = -1;

        /// <summary>
        /// 신규 추가는 "-1"로 지정
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 계속 작성 체크박스를 보여줄지 여부
        /// </summary>
        public bool IsShowContinue { private get; set; }

        /// <summary>
        /// 최초로 포커스 받을 컨트롤 Field
        /// </summary>
        public string FirstFocusFieldName { private get; set; }

        /// <summary>
        /// 호출했던 컨트롤에게 폼이 닫혔음을 알림
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_saveMode">폼 작동 모드 : 새항목 추가, 항목수정</param>
        public StoreHouseSaveWindow(SaveMode _saveMode)
        {
            // The XAML controls must exist before any field setup below runs or any event handler
            // fires.
            InitializeComponent();

            m_saveMode = _saveMode;
            m_dbObject = new StoreHousesTable(GVar.Db);
            // Reading the type name through GetType gives each window class its own settings
            // section.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);

            // -1 matches the "new item" convention in the Code summary. For an add, LoadDataTable
            // queries code -1, which is expected to return no rows.
            Code = "-1";
            m_ocode = -1;
        }

        #region 폼 이벤트
        /// <summary>
        /// 폼 로딩
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 공통 폼 설정
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false) { this.Close(); return; }

            // 컨트롤 초기화
            txtCode.MaxLength = CODE_MAX_LENGTH;
            // These limits follow the text columns that AssignData writes the values into.
            txtName.MaxLength = 70;
            txtZipcode.MaxLength = 7;
            txtAddrM.MaxLength = 150;
            txtAddrD.MaxLength = 100;
            txtTelno.MaxLength = 20;
            txtFaxno.MaxLength = 20;
            txtHpno.MaxLength = 20;
            txtRemarks.MaxLength = 100;

            // Each addon flag shows its extra checkbox here. RefreshData and AssignData check the
            // same flags, so hidden controls never read or write their columns.
            if (GVar.ConfigDB.AddonJejoPro == true)
                this.chkGubunData.Visibility = Visibility.Visible;
            if (GVar.ConfigDB.AddonAllalor == true)
                this.chkKeepData.Visibility = Visibility.Visible;
            if (GVar.ConfigDB.AddonBritetiaCST == true)
                this.chkProdMakeYn.Visibility = Visibility.Visible;

            // The group combo is filled before LoadDataTable and RefreshData run, so RefreshData
            // can select the row's store_cate_code among existing items.
            if (GVar.ConfigDB.AddonStoreGroup == true)
            {
                this.dpStoreGroup.Visibility = Visibility.Visible;
                FillComboBoxUtil.Fill(cmbStoreCateGroup, StorehousesCategoryGroupTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, null);
            }

            // DataTable 로드
            if (LoadDataTable(Code) == false) { this.Close(); return; }

            // 모드에 따른 세팅
            switch (m_saveMode)
            {
                // For an add, a blank row is created in the empty result table.
                case SaveMode.ADDNEW:
                    {
                        Title += Properties.Resources.Str04012;
                        // AcceptChanges marks the blank row Unchanged. Without it, Window_Closing
                        // would see Added rather than Modified and never prompt, and the baseline
                        // for detecting edits would be lost.
                        m_dbObject.GetNewRow(m_dtTable);
                        m_dtTable.Rows[0].AcceptChanges();
                    }
                    break;
                // The code column of an existing record is not rewritten by AssignData. Hiding the
                // auto-code box therefore only removes a control that chkCodeAuto_Click would
                // ignore anyway.
                case SaveMode.EDIT:
                    {
                        Title += Properties.Resources.Str04013;
                        chkCodeAuto.Visibility = Visibility.Collapsed;
                    }
                    break;
            }

            // 전체 데이터 폼에 할당
            if (RefreshData() == false) { this.Close(); return; }

            // 계속 작성 체크박스 Visibility 설정
            if (this.m_saveMode == SaveMode.ADDNEW && this.IsShowContinue == true)
            {
                // The stored value is compared with the text "False", which is also the default.
                // Any other stored text leaves the box checked.
                this.chkContinueSave.Visibility = Visibility.Visible;
                if (m_cfgForm.GetValue(this.chkContinueSave.Name, false.ToString()) == false.ToString())
                    this.chkContinueSave.IsChecked = false;
                else
                    this.chkContinueSave.IsChecked = true;
            }
            else
                this.chkContinueSave.Visibility = Visibility.Collapsed;

            // 첫 Focus 설정
            bool isSetFocus = false;

            // FirstFocusFieldName lets the caller open the window at a specific field. The special
            // value "addr" maps to the main address box, and other names are looked up as data
            // field names.
            if (string.IsNullOrWhiteSpace(this.FirstFocusFieldName) == false)
            {
                Control ctl = null;

                if (this.FirstFocusFieldName == "addr")
                {
                    ctl = this.txtAddrM;
                }
                else
                {
                    ctl = ControlsUtil.GetControlByFieldName(this.FirstFocusFieldName, this);
                }

                // A missing or non-focusable control falls through to the txtName default below.
                if (ctl != null && ctl.Focusable == true)
                {
                    ctl.Focus();
                    isSetFocus = true;
                }
            }

            if (isSetFocus == false)
            {
                txtName.Focus();
            }
        }

        /// <summary>
        /// 폼이 닫히기 전
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A confirmed save sets DialogResult to true, so the prompt is skipped. A window
            // closed during loading before a row exists is also skipped.
            if (DialogResult != true && m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                // AssignData copies the controls into the row so that ChangedAssign can mark it
                // Modified only where values differ. If the add-mode code is not numeric,
                // AssignData shows its own message and returns false, and the window closes
                // without asking.
                if (AssignData() == true && m_dtTable.Rows[0].RowState == DataRowState.Modified)
                {
                    if (MjLib.MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011) == MessageBoxResult.No)
                    {
                        // Answering No cancels the close and also skips the common closing step,
                        // so window settings are saved only on an actual close.
                        e.Cancel = true;
                        return;
                    }
                }
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// 폼 함수키 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 = 저장
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                // F2 acts like clicking Save, but only when no modifier key is held. Marking the
                // key handled stops the focused control from also processing it.
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// 폼이 로딩되고 출력되기 직전
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 권위체크
            if (GVar.Auth.CheckAuth("StoreHouseManageUC",
                AuthorityType.INPUT, false, true, true) == false) { this.Close(); return; }
        }
        #endregion

        #region 기타 메서드
        /// <summary>
        /// 코드에 따른 DataTable 로드
        /// </summary>
        /// <param name="_code"></param>
        /// <returns></returns>
        private bool LoadDataTable(string _code)
        {
            // A non-numeric Code makes Window_Loaded close the window before any row exists.
            int codeValue;
            if (int.TryParse(_code, out codeValue) == false)
                return false;

            // 추가, 수정 모드에 상관 없이 항상 쿼리한다
            string strSql = "select a.*, b.name AS data_updater_name, c.name AS data_creator_name from storehouses a";
            // The two employee joins supply data_creator_name and data_updater_name, which
            // RefreshData shows next to the audit codes.
            strSql += " left join employees as b on a.data_updater=b.code";
            strSql += " left join employees as c on a.data_creator=c.code";
            // codeValue is the parsed integer, so only digits and an optional sign reach the query
            // text.
            strSql += " where a." + "code" + "=" + codeValue;

            m_dtTable = GVar.Db.GetDataTable(strSql, true);
            // Null means the query itself failed. An empty result is a failure only in edit mode.
            if (m_dtTable == null)
                return false;
            // In add mode, the table can be empty because Window_Loaded appends the blank row
            // afterwards.
            if (m_saveMode == SaveMode.EDIT && m_dtTable.Rows.Count == 0)
                return false;

            return true;
        }

        /// <summary>
        /// 폼 컨트롤에 데이터 할당
        /// 폼 로딩 시 사용됨
        /// </summary>
        private bool RefreshData()
        {
            // Assumes Rows[0] exists. Load and ContinueAddNew ensure this by creating a row for
            // new entries.
            DataRow row = m_dtTable.Rows[0];

            txtCode.Text = row["code"].ToString();
            txtName.Text = row["name"].ToString();            
            txtTelno.Text = row["telno"].ToString();
            txtFaxno.Text = row["faxno"].ToString();
            txtHpno.Text = row["hpno"].ToString();

            txtZipcode.Text = row["zipcode"].ToString();
            txtAddrM.Text = row["addr_m"].ToString();
            txtAddrD.Text = row["addr_d"].ToString();
            txtRemarks.Text = row["remarks"].ToString();

            chkHideData.IsChecked = (bool)row["hidden"];

            if (GVar.ConfigDB.AddonJejoPro == true)
                chkGubunData.IsChecked = (bool)row["gubun"];

            if (GVar.ConfigDB.AddonAllalor == true)
                chkKeepData.IsChecked = (bool)row["keep"];

            if (GVar.ConfigDB.AddonBritetiaCST == true)
                chkProdMakeYn.IsChecked = (bool)row["prodmakeyn"];

            if (GVar.ConfigDB.AddonStoreGroup == true)
            {
                // The stored group code is parsed to an int to match the combo's value type before
                // selecting it.
                this.cmbStoreCateGroup.SelectedValue = int.Parse(row["store_cate_code"].ToString());
            }

            // A new row has no creator or update history yet, so the audit fields stay blank. In
            // edit mode, each person is shown as a name followed by the code in brackets.
            if (m_saveMode != SaveMode.ADDNEW)
            {
                txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", row["data_created"]);
                txtDataCreatorName.Text = row["data_creator_name"].ToString();
                txtDataCreator.Text = string.Format(" ({0})", row["data_creator"]);
                txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", row["data_updated"]);
                txtDataUpdaterName.Text = row["data_updater_name"].ToString();
                txtDataUpdater.Text = string.Format(" ({0})", row["data_updater"]);
            }

            return true;
        }

        /// <summary>
        /// 폼 컨트롤 데이터를 DataTable에 할당
        /// </summary>
        /// <returns></returns>
        private bool AssignData()
        {
            // Every write goes through ChangedAssign, which is relied on to leave RowState
            // Unchanged when the value is the same. Window_Closing's prompt depends on this.
            DataRow row = m_dtTable.Rows[0];

            // 신규 등록 모드일 경우 코드 설정
            if (m_saveMode == SaveMode.ADDNEW)
            {
                int nCode;
                // An empty code is stored as DBNull, which is the auto-code case where chkCodeAuto
                // clears and locks the text. Any other non-numeric text is rejected and focus
                // returns to txtCode.
                if (txtCode.Text == string.Empty)
                    TableBase.ChangedAssign(row, "code", DBNull.Value);
                else if (int.TryParse(txtCode.Text, out nCode))
                    TableBase.ChangedAssign(row, "code", nCode);
                else
                {
                    MessageBox.Show(Properties.Resources.Str00270);
                    txtCode.Focus();
                    return false;
                }
            }
            TableBase.ChangedAssign(row, "name", txtName.Text);
            TableBase.ChangedAssign(row, "telno", txtTelno.Text);
            TableBase.ChangedAssign(row, "faxno", txtFaxno.Text);
            TableBase.ChangedAssign(row, "hpno", txtHpno.Text);

            TableBase.ChangedAssign(row, "zipcode", txtZipcode.Text);
            TableBase.ChangedAssign(row, "addr_m", txtAddrM.Text);
            TableBase.ChangedAssign(row, "addr_d", txtAddrD.Text);
            TableBase.ChangedAssign(row, "remarks", txtRemarks.Text);

            TableBase.ChangedAssign(row, "hidden", chkHideData.IsChecked);

            if (GVar.ConfigDB.AddonJejoPro == true)
                TableBase.ChangedAssign(row, "gubun", chkGubunData.IsChecked);

            if (GVar.ConfigDB.AddonAllalor == true)
                TableBase.ChangedAssign(row, "keep", chkKeepData.IsChecked);

            if (GVar.ConfigDB.AddonBritetiaCST == true)
                TableBase.ChangedAssign(row, "prodmakeyn", chkProdMakeYn.IsChecked);

            if (GVar.ConfigDB.AddonStoreGroup == true)
            {
                // SelectedValue is written as is, so if no group is selected, the column receives
                // whatever null value the combo reports.
                TableBase.ChangedAssign(row, "store_cate_code", this.cmbStoreCateGroup.SelectedValue);
            }

            return true;
        }
        #endregion

        #region 이벤트 메서드
        /// <summary>
        /// 저장
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus to the button first takes it off the field being edited. This also
            // happens when the click comes from F2 through PerformClick.
            if(btnSave.IsFocused == false)
                btnSave.Focus();

            // 폼 컨트롤 데이터를 DataTable에 할당
            if (AssignData() == false)
                return;

            // 컨트롤 검증
            if (IsValid() == false)
                return;

            // Db DataTable 수정
            bool isSucc = false;

            // The order matters: controls are copied into the row, then checked, then written.
            // Validation therefore sees the same values that will be saved.
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    {
                        isSucc = DbInsert();
                    }
                    break;
                case SaveMode.EDIT:
                    {
                        isSucc = DbUpdate();
                    }
                    break;
            }

            if (isSucc == false)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            // 주 폼에게 폼이 닫힘을 알림
            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner);
            // For an add, Code has just been refreshed by DbInsert. For an edit, it is the code
            // the caller passed in.
            if (this.CallerHandler != null)
                this.CallerHandler(Code, m_saveMode);

            // Continue-saving applies only to adds. The window stays open on a fresh blank row
            // instead of closing through DialogResult.
            if (chkContinueSave.IsChecked == true && m_saveMode == SaveMode.ADDNEW)
            {
                ContinueAddNew();
            }
            else
            {
                // Setting DialogResult closes the modal window, and Window_Closing then skips the
                // unsaved-changes prompt.
                DialogResult = true;
            }
        }

        /// <summary>
        /// 계속 작성할 경우
        /// </summary>
        private void ContinueAddNew()
        {
            // Resets the window to the same state as a fresh add. The saved row is discarded, and
            // a new blank row is accepted as the baseline for the close prompt.
            Code = "-1";

            m_dtTable.Rows.Clear();
            m_dbObject.GetNewRow(m_dtTable);
            m_dtTable.Rows[0].AcceptChanges();

            if (RefreshData() == false) { this.Close(); return; }

            txtName.Focus();
        }

        /// <summary>
        /// 컨트롤 검증
        /// 사용자가 잘못 입력한 컨트롤에 포커스를 이동시킨다
        /// </summary>
        /// <returns></returns>
        private bool IsValid()
        {
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    {
                        // The emptiness check applies only when the auto-code box is unchecked,
                        // because checking it makes txtCode read-only and empty.
                        if (txtCode.IsReadOnly == false && ControlsUtil.IsEmptyControl(txtCode, Properties.Resources.Str00270) == true) return false;
                    }
                    break;
                case SaveMode.EDIT:
                    {
                    }
                    break;
            }

            // - Db에서 검증
            if (m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]) == false)
            {
                // When table-level validation fails, its message is shown if there is one. Focus
                // moves to the control bound to the failing field name, if such a control exists
                // and can take focus.
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                Control ctl = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (ctl != null && ctl.Focusable == true) ctl.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// DB에 새로운 항목을 추가
        /// </summary>
        /// <returns></returns>
        private bool DbInsert()
        {
            // 자동 할당
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            // The name columns come from the joins rather than the storehouses table. They are set
            // here so the in-memory row shows the current user.
            m_dtTable.Rows[0]["data_creator_name"] = GVar.LoginUser.UserName;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            if (this.m_ocode != -1)
            {
                m_dbObject.Office_code = this.m_ocode;
            }
            // Insert
            if (m_dbObject.InsertRow(m_dtTable.Rows[0], true) == false)
                return false;

            // 코드 획득
            Code = m_dtTable.Rows[0]["code"].ToString();
            return true;
        }

        /// <summary>
        /// DB에 DataTable 항목을 수정
        /// </summary>
        /// <returns></returns>
        private bool DbUpdate()
        {
            // 자동 할당
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            // Only the updater is changed in an edit. The creator values loaded from the database
            // stay as they are.
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            // Update
            if (m_dbObject.UpdateRow(m_dtTable.Rows[0], true) == false)
                return false;
            return true;
        }

        /// <summary>
        /// 코드 자동 생성 체크박스
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkCodeAuto_Click(object sender, RoutedEventArgs e)
        {
            if (m_saveMode != SaveMode.ADDNEW)
                return;

            // Checking the box locks and empties txtCode, so AssignData stores DBNull for the
            // code. Unchecking the box unlocks the field but does not restore any earlier text.
            txtCode.IsReadOnly = (chkCodeAuto.IsChecked == true);
            if (txtCode.IsReadOnly == true) txtCode.Text = string.Empty;
        }

        /// <summary>
        /// 계속 입력 체크박스
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            // Saves the checkbox state immediately, so the next add window opens with the same
            // choice.
            m_cfgForm.SetValue(this.chkContinueSave.Name, this.chkContinueSave.IsChecked.ToString());
        }

        /// <summary>
        /// 우편번호 검색 화면 표시
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnZipCode_Click(object sender, RoutedEventArgs e)
        {
            // The finder is given the zipcode box and both address boxes, so it can fill them in
            // directly.
            MjWpfForms.ZipCode.ZipCodeFinder.ShowDialog(this.txtZipcode, this.txtAddrM, this.txtAddrD);
        }

        /// <summary>
        /// 우편번호 검색 > MjTxt 엔터키 처리
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtZipcode_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // [Enter] "Return" 동작대리
            if (e.Key == Key.Enter && this.txtZipcode.Text != string.Empty && this.txtZipcode.IsModified == true)
            {
                // Enter opens the finder only when the zipcode text is non-empty and has been
                // changed. Otherwise, Enter falls through to the normal focus-moving behaviour
                // below.
                e.Handled = true;

                MjWpfForms.ZipCode.ZipCodeFinder.ShowDialog(this.txtZipcode, this.txtAddrM, this.txtAddrD);
                return;
            }

            // MjTextBox 포커스 이동 처리
            if (ControlsUtil.MyMoveFocus(sender, e, true) == true)
            {
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// 체취장 지정
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkProdMakeYn_Click(object sender, RoutedEventArgs e)
        {
            // Allows only one storehouse to have prodmakeyn set. For example, while editing code
            // 12, the query skips code 12, so this record's own flag never blocks itself.
            if (this.chkProdMakeYn.IsChecked == true)
            {
                string strSql = string.Empty;
                string strValue = string.Empty;
                string code = this.txtCode.Text;
                int codeValue;

                strSql = "SELECT a.name FROM storehouses AS a";
                strSql += " WHERE";
                strSql += " a.prodmakeyn = 1"; // 체취장
                if (code != string.Empty && int.TryParse(code, out codeValue))
                {
                    strSql += " AND a.code <> " + codeValue;
                }
                // An empty result is treated as no conflict. Any other result is the name of the
                // storehouse that already holds the flag, and this box is unchecked again.
                strValue = GVar.Db.ExecuteScalar(strSql, false);
                if (strValue != string.Empty)
                {
                    MessageBox.Show("이미 창고명 : [" + strValue + "]에 설정되어 있습니다.", "확인");

                    this.chkProdMakeYn.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// 창고구분 관리 창 보여주기
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnStoreCateGroup_Click(object sender, RoutedEventArgs e)
        {
            StorehousesCategoryGroupManageWindow window = new StorehousesCategoryGroupManageWindow();
            window.Owner = this;
            // The group list is reloaded only when the management window returns true. The current
            // SelectedValue is passed in so the selection is kept if that group still exists.
            if (window.ShowDialog() == true)
            {
                FillComboBoxUtil.Fill(cmbStoreCateGroup, StorehousesCategoryGroupTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, this.cmbStoreCateGroup.SelectedValue);
            }
        }        
        #endregion
    }
}

/*
 * Shows a modal form that creates or edits one record of the wms_rack table. Window_Loaded loads
 * the row by Code into a one-row DataTable (or adds a blank row for a new record) and copies it
 * into the controls with RefreshData. Saving runs AssignData (controls to row), then IsValid, then
 * DbInsert or DbUpdate, depending on the SaveMode given to the constructor. On close, the same row
 * is used to detect unsaved edits. Code must be set before the window loads, because Window_Loaded
 * reads it to choose the row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// WmsRackSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class WmsRackSaveWindow : Window
    {
        /// <summary>
        /// Maximum length of the code text box; Window_Loaded applies it.
        /// </summary>
        private const int CODE_MAX_LENGTH = 6;

        private WmsRackTable m_dbObject = null;
        /// <summary>
        /// Holds exactly one working row; every method below reads or writes Rows[0].
        /// </summary>
        private DataTable m_dtTable = null;
        /// <summary>
        /// Per-window user settings; here they store the continue-save checkbox state between
        /// sessions.
        /// </summary>
        private IConfigManager m_cfgForm = null;
        private SaveMode m_saveMode = SaveMode.NONE;

        /// <summary>
        /// Record key as text; it must parse as a long, or the window closes on load. After a
        /// successful insert it holds the code read back from the saved row.
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// Only takes effect in ADDNEW mode; it decides whether chkContinueSave is shown.
        /// </summary>
        public bool IsShowContinue { private get; set; }    // 계속 등록 기능을 보여줄 지 여부
        /// <summary>
        /// Called after every successful save with the saved code and the mode, before the window
        /// closes or resets for the next entry.
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }

        public WmsRackSaveWindow(SaveMode _saveMode)
        {
            InitializeComponent();

            m_saveMode = _saveMode;
            m_dbObject = new WmsRackTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);

            // -1 is the default for a new record; for EDIT, the caller overwrites it before the
            // window is shown.
            Code = "-1";
        }

        /// <summary>
        /// 폼 로딩
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step reports failure, the window closes before any data is read.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false) { Close(); return; }

            txtCode.MaxLength = CODE_MAX_LENGTH;
            txtName.MaxLength = 70;
            txtR_bcode1.MaxLength = 50;
            txtR_bcode2.MaxLength = 50;
            txtR_bcode3.MaxLength = 50;

            // 콤보 리스트 채우기
            FillComboBoxUtil.Fill(cmbRack_cate1_code, ProductCategoryGroupTable.GetFillComboBoxData("wms_rack_category1"), FillComboBoxUtil.TopItemType.NONE);
            FillComboBoxUtil.Fill(cmbRack_cate2_code, ProductCategoryGroupTable.GetFillComboBoxData("wms_rack_category2"), FillComboBoxUtil.TopItemType.NONE);
            FillComboBoxUtil.Fill(cmbRack_cate3_code, ProductCategoryGroupTable.GetFillComboBoxData("wms_rack_category3"), FillComboBoxUtil.TopItemType.NONE);
            // The storehouse list preselects the logged-in user's storehouse.
            FillComboBoxUtil.Fill(cmbSname, StoreHousesTable.GetFillComboBoxData(0, ""), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);

            // 데이터 테이블 로딩
            if (!LoadDataTable(Code)) { Close(); return; }

            // 테이블 필드 할당
            switch (m_saveMode)
            {
                // The new row's scode is set to the user's storehouse, then AcceptChanges marks
                // the row Unchanged. Only later user edits can then make it Modified, which is
                // what Window_Closing checks.
                case SaveMode.ADDNEW:
                    Title += Properties.Resources.Str04012;
                    m_dbObject.GetNewRow(m_dtTable);
                    m_dtTable.Rows[0]["scode"] = GVar.LoginUser.StoreHouseCode;
                    m_dtTable.Rows[0].AcceptChanges();
                    break;
                case SaveMode.EDIT:
                    Title += Properties.Resources.Str04013;
                    // The existing code cannot be replaced, so the auto-code option is hidden.
                    chkCodeAuto.Visibility = Visibility.Collapsed;
                    break;
            }

            // 데이터를 컨트롤에 표시
            if (!RefreshData()) { Close(); return; }

            if (m_saveMode == SaveMode.ADDNEW &&
               IsShowContinue == true)
            {
                chkContinueSave.Visibility = Visibility.Visible;
                // The setting is stored as the text of a bool; anything other than "False" turns
                // the checkbox on.
                if (m_cfgForm.GetValue("chkContinueSave", false.ToString()) == false.ToString())
                    chkContinueSave.IsChecked = false;
                else chkContinueSave.IsChecked = true;
            }
            else
            {
                chkContinueSave.Visibility = Visibility.Collapsed;
            }

            txtName.Focus();
        }

        /// <summary>
        /// 폼 닫기 직전
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The conditions short-circuit in order. A successful save (DialogResult true) skips
            // the prompt. AssignData copies the current control values into the row so that
            // RowState shows real edits; if it fails on an invalid code, the window closes without
            // asking. Answering No cancels the close.
            if (DialogResult != true &&
                m_dtTable != null && m_dtTable.Rows.Count > 0 &&
                AssignData() &&
                m_dtTable.Rows[0].RowState == DataRowState.Modified &&
                MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No)
            {
                e.Cancel = true;
                return;
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Plain F2, with no modifier keys, acts as a click on the save button.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
                return;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Runs after the window is displayed and closes it if the input-authority check fails.
            if (GVar.Auth.CheckAuth("WmsRackManageUC", AuthorityType.INPUT, false, true, true) == false)
            {
                Close();
                return;
            }
        }

        private bool LoadDataTable(string _code)
        {
            // 코드는 숫자만 허용
            long code;
            // A non-numeric code makes loading fail, and Window_Loaded then closes the window.
            if (!long.TryParse(_code, out code)) return false;

            // 수정 시는 기본적으로 로딩한 데이터를 보여주고 수정한 다음 저장 버튼을 눌러야 함
            // 기본 쿼리 구성
            string strQuery = "select a.*, b.name AS data_updater_name, c.name AS data_creator_name from wms_rack a";
            // The two joins add creator and updater names for the display fields in RefreshData.
            strQuery += " left join employees as b on a.data_updater=b.code";
            strQuery += " left join employees as c on a.data_creator=c.code";

            // 코드로 조회하는 조건 추가
            strQuery += " where a.code=" + code;

            // The parsed long, not the raw string, is appended to the query. With code -1 in
            // ADDNEW mode, the result is kept mainly for its columns.
            m_dtTable = GVar.Db.GetDataTable(strQuery, true, false);

            if (m_dtTable == null) return false;
            // An empty result is accepted only for a new record; editing needs an existing row.
            if (m_saveMode == SaveMode.EDIT && m_dtTable.Rows.Count == 0) return false;

            return true;
        }

        /// <summary>
        /// DataTable --> Controls
        /// </summary>
        private bool RefreshData()
        {
            // Requires at least one row; in ADDNEW mode, GetNewRow has supplied it.
            DataRow drData = m_dtTable.Rows[0];

            txtCode.Text = drData["code"].ToString();
            txtName.Text = drData["name"].ToString();
            // The category columns are read as text and parsed to int, so they must hold integer
            // values.
            cmbRack_cate1_code.SelectedValue = int.Parse(drData["rack_cate1_code"].ToString());
            cmbRack_cate2_code.SelectedValue = int.Parse(drData["rack_cate2_code"].ToString());
            cmbRack_cate3_code.SelectedValue = int.Parse(drData["rack_cate3_code"].ToString());
            txtR_bcode1.Text = drData["r_bcode1"].ToString();
            txtR_bcode2.Text = drData["r_bcode2"].ToString();
            txtR_bcode3.Text = drData["r_bcode3"].ToString();
            txtRemarks.Text = drData["remarks"].ToString();
            // The direct cast requires the hidden column to contain a bool.
            chkHideData.IsChecked = (bool)drData["hidden"];

            // Only an existing record shows audit data. Its storehouse list is refilled with the
            // row's own scode preselected, which may differ from the user's storehouse.
            if (m_saveMode != SaveMode.ADDNEW)
            {
                FillComboBoxUtil.Fill(cmbSname, StoreHousesTable.GetFillComboBoxData(0, ""), FillComboBoxUtil.TopItemType.NONE, int.Parse(drData["scode"].ToString()));
                
                // Timestamps are shown as, for example, 2024-01-05 13:07:09 (year-month-day,
                // 24-hour time).
                txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", drData["data_created"]);
                txtDataCreatorName.Text = drData["data_creator_name"].ToString();
                txtDataCreator.Text = string.Format(" ({0})", drData["data_creator"]);
                txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", drData["data_updated"]);
                txtDataUpdaterName.Text = drData["data_updater_name"].ToString();
                txtDataUpdater.Text = string.Format(" ({0})", drData["data_updater"]);
            }
            else
            {
                // A new row already holds the user's storehouse code, set in Window_Loaded or
                // ContinueAddNew.
                cmbSname.SelectedValue = int.Parse(drData["scode"].ToString());

            }

            return true;
        }

        /// <summary>
        /// Controls --> DataTable
        /// 
        /// 테이블 데이터 -> 캐시 자동입력 : 변경 데이터(caching) 사용 함수 else 일반 사용 함수 
        /// 인서트, 업데이트 SAVE 모드에 따라 필요한 필드만 Assign 함
        /// </summary>
        private bool AssignData()
        {
            // Writes into the same row that Window_Closing inspects and that DbInsert or DbUpdate
            // sends.
            DataRow drData = m_dtTable.Rows[0];

            int nCode;
            // The code is written only for a new record. An empty box stores DBNull, for example
            // when chkCodeAuto has cleared it; "12" stores 12; "A1" shows a message, focuses the
            // box and stops the save. Without braces, both else branches belong to the inner if.
            if (m_saveMode == SaveMode.ADDNEW)
                if (txtCode.Text == string.Empty)
                    TableBase.ChangedAssign(drData, "code", System.DBNull.Value);
                else if (int.TryParse(txtCode.Text, out nCode))
                    TableBase.ChangedAssign(drData, "code", nCode);
                else
                {
                    MessageBox.Show(Properties.Resources.Str00270);
                    txtCode.Focus();
                    return false;
                }
            // The remaining fields are assigned in both modes; combo selections are passed as
            // their SelectedValue objects.
            TableBase.ChangedAssign(drData, "name", txtName.Text);
            TableBase.ChangedAssign(drData, "scode", cmbSname.SelectedValue);
            TableBase.ChangedAssign(drData, "rack_cate1_code", cmbRack_cate1_code.SelectedValue);
            TableBase.ChangedAssign(drData, "rack_cate2_code", cmbRack_cate2_code.SelectedValue);
            TableBase.ChangedAssign(drData, "rack_cate3_code", cmbRack_cate3_code.SelectedValue);
            TableBase.ChangedAssign(drData, "r_bcode1", txtR_bcode1.Text);
            TableBase.ChangedAssign(drData, "r_bcode2", txtR_bcode2.Text);
            TableBase.ChangedAssign(drData, "r_bcode3", txtR_bcode3.Text);
            TableBase.ChangedAssign(drData, "remarks", txtRemarks.Text);
            TableBase.ChangedAssign(drData, "hidden", chkHideData.IsChecked);

            return true;
        }

        /// <summary>
        /// 저장 버튼 클릭
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // btn 포커스
            if (!btnSave.IsFocused) btnSave.Focus();


            // 사용자가 입력한 폼 데이터 --> 데이터테이블
            if (!AssignData()) return;


            // 데이터 형식과 유효값 체크
            if (!IsValid()) return;


            // 저장(서버 전송)
            bool isSuccess = false;
            // Any other mode leaves isSuccess false, so the failure message is shown.
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    isSuccess = DbInsert();
                    break;
                case SaveMode.EDIT:
                    isSuccess = DbUpdate();
                    break;
            }

            if (!isSuccess)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }
            else
            {
                // Success is reported with a short floating message over the owner window rather
                // than a modal box.
                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);
            }

            // The caller is notified before any reset, so it receives the code just saved, not the
            // -1 that ContinueAddNew sets.
            if (CallerHandler != null)
                CallerHandler(this.Code, m_saveMode);

            // With continue-save on, the window stays open for another new record and DialogResult
            // is not set.
            if (chkContinueSave.IsChecked == true &&
                m_saveMode == SaveMode.ADDNEW)
            {
                ContinueAddNew();
                return;
            }

            // 폼 닫기
            DialogResult = true;
        }

        /// <summary>
        /// 신규 계속
        /// </summary>
        private void ContinueAddNew()
        {
            // Restores the state Window_Loaded builds for ADDNEW: Code -1, one fresh row with the
            // user's storehouse, accepted as Unchanged so that closing without edits does not
            // prompt.
            this.Code = "-1";
            m_dtTable.Rows.Clear();
            m_dbObject.GetNewRow(m_dtTable);
            m_dtTable.Rows[0]["scode"] = GVar.LoginUser.StoreHouseCode;
            m_dtTable.Rows[0].AcceptChanges();

            // 데이터를 컨트롤에 표시
            if (!RefreshData()) { Close(); return; }

            txtName.Focus();
        }

        /// <summary>
        /// 데이터 검증(유효성 검사) + UI 처리
        /// </summary>
        private bool IsValid()
        {
            // A read-only code box means the auto-code option is on, so an empty code is allowed
            // only then.
            if (m_saveMode == SaveMode.ADDNEW)
            {
                // 코드 필드
                if (txtCode.IsReadOnly == false && ControlsUtil.IsEmptyControl(txtCode, Properties.Resources.Str00270, true))
                    return false;
            }

            // 기타 필드
            if (!m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]))
            {
                // The table object reports the failing field and message. The message is shown
                // only if it is non-empty, and focus moves to the control matched to that field,
                // if one is found and can take focus.
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);

                Control control = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (control != null && control.Focusable == true)
                    control.Focus();

                return false;
            }

            return true;
        }

        private bool DbInsert()
        {
            // The name columns come from the employee joins, not wms_rack, and are filled here so
            // the row matches the loaded layout.
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_creator_name"] = GVar.LoginUser.UserName;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            if (m_dbObject.InsertRow(m_dtTable.Rows[0], true) == false) return false;

            // The code is read back from the row after InsertRow, so callers get whatever code the
            // row holds after the insert.
            Code = m_dtTable.Rows[0]["code"].ToString();

            return true;
        }

        private bool DbUpdate()
        {
            // Only updater fields change on edit; the creator fields keep their loaded values.
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            return m_dbObject.UpdateRow(m_dtTable.Rows[0], true);
        }

        private void chkCodeAuto_Click(object sender, RoutedEventArgs e)
        {
            // 신규가 아니면 무시
            if (m_saveMode != SaveMode.ADDNEW) return;

            // Checking auto-code locks and empties the box, so AssignData stores DBNull for the
            // code.
            txtCode.IsReadOnly = chkCodeAuto.IsChecked.GetValueOrDefault();
            if (txtCode.IsReadOnly == true) txtCode.Text = string.Empty;
        }

        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            // Saved as the checkbox's bool text, which Window_Loaded compares with "False".
            m_cfgForm.SetValue("chkContinueSave", chkContinueSave.IsChecked.ToString());
        }

        private void btnRack_cate1_code_Click(object sender, RoutedEventArgs e)
        {
            // Argument 0 opens category level 1; the other two buttons pass 1 and 2.
            bool? isSuccess = new WmsRackCategoryManageWindow(0) { Owner = this }.ShowDialog();
            // On a true dialog result, all three category lists are refilled and each keeps its
            // current selection, since the manage window may have changed any level.
            if (isSuccess == true)
            {
                // 그룹 추가했으면 콤보박스 업데이트
                FillComboBoxUtil.Fill(cmbRack_cate1_code, WmsRackCategoryTable.GetFillComboBoxData("wms_rack_category1"), FillComboBoxUtil.TopItemType.NONE, cmbRack_cate1_code.SelectedValue);
                FillComboBoxUtil.Fill(cmbRack_cate2_code, WmsRackCategoryTable.GetFillComboBoxData("wms_rack_category2"), FillComboBoxUtil.TopItemType.NONE, cmbRack_cate2_code.SelectedValue);
                FillComboBoxUtil.Fill(cmbRack_cate3_code, WmsRackCategoryTable.GetFillComboBoxData("wms_rack_category3"), FillComboBoxUtil.TopItemType.NONE, cmbRack_cate3_code.SelectedValue);
            }
        }

        private void btnRack_cate2_code_Click(object sender, RoutedEventArgs e)
        {
            // Same refresh as the level-1 button, opened for level 2.
            bool? isSuccess = new WmsRackCategoryManageWindow(1) { Owner = this }.ShowDialog();
            if (isSuccess == true)
            {
                // 그룹 추가했으면 콤보박스 업데이트
                FillComboBoxUtil.Fill(cmbRack_cate1_code, WmsRackCategoryTable.GetFillComboBoxData("wms_rack_category1"), FillComboBoxUtil.TopItemType.NONE, cmbRack_cate1_code.SelectedValue);
                FillComboBoxUtil.Fill(cmbRack_cate2_code, WmsRackCategoryTable.GetFillComboBoxData("wms_rack_category2"), FillComboBoxUtil.TopItemType.NONE, cmbRack_cate2_code.SelectedValue);
                FillComboBoxUtil.Fill(cmbRack_cate3_code, WmsRackCategoryTable.GetFillComboBoxData("wms_rack_category3"), FillComboBoxUtil.TopItemType.NONE, cmbRack_cate3_code.SelectedValue);
            }
        }

        private void btnRack_cate3_code_Click(object sender, RoutedEventArgs e)
        {
            // Same refresh as the level-1 button, opened for level 3.
            bool? isSuccess = new WmsRackCategoryManageWindow(2) { Owner = this }.ShowDialog();
            if (isSuccess == true)
            {
                // 그룹 추가했으면 콤보박스 업데이트
                FillComboBoxUtil.Fill(cmbRack_cate1_code, WmsRackCategoryTable.GetFillComboBoxData("wms_rack_category1"), FillComboBoxUtil.TopItemType.NONE, cmbRack_cate1_code.SelectedValue);
                FillComboBoxUtil.Fill(cmbRack_cate2_code, WmsRackCategoryTable.GetFillComboBoxData("wms_rack_category2"), FillComboBoxUtil.TopItemType.NONE, cmbRack_cate2_code.SelectedValue);
                FillComboBoxUtil.Fill(cmbRack_cate3_code, WmsRackCategoryTable.GetFillComboBoxData("wms_rack_category3"), FillComboBoxUtil.TopItemType.NONE, cmbRack_cate3_code.SelectedValue);
            }
        }

    }
}

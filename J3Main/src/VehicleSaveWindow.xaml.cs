using System;
using System.Collections.Concurrent;
using System.Data;
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// VehicleSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class VehicleSaveWindow : Window
    {
        /// <summary>
        /// 코드 최대 길이
        /// </summary>
        private const int CODE_MAX_LENGTH = 4;

        /// <summary>
        /// 현재 core db object
        /// </summary>
        private VehicleTable m_dbObject;


        /// <summary>
        /// 데이터가 있는 DataTable
        /// </summary>
        private DataTable m_dtTable;

        /// <summary>
        /// config를 다루는 객체 (XML로 config를 다룸)
        /// </summary>
        private IConfigManager m_cfgForm;

        
        /// <summary>
        /// 저장방식 값
        /// </summary>
        private SaveMode m_saveMode;


        /// <summary>
        /// 원래 코드번호
        /// </summary>
        public int m_ocode;

        /// <summary>
        /// 코드값
        /// EDIT 모드일 경우에 꼭 값을 가지고 있어야 된다
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 계속해서 입력 체크버튼이 보이는지 여부
        /// </summary>
        public bool IsShowContinue { private get; set; }

        /// <summary>
        /// 가장 처음 포커스가 주어지는 컨트롤의 이름
        /// </summary>
        /// <remarks>저장 또는 다른 곳에서 데이터 저장창을 호출할 때 미리 세팅해놓는다</remarks>
        public string FirstFocusFieldName { private get; set; }

        /// <summary>
        /// 입력시에 해당 핸들러가 호출됨
        /// 호출한 곳에서 핸들러를 이용해서 출력시조치를 취함(주로 FOCUSING)
        /// </summary>
        /// <remarks>호출한 곳에서 핸들러를 설정한다</remarks>
        public SaveWindowDelegate CallerHandler { private get; set; }

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_saveMode">저장방식 값</param>
        public VehicleSaveWindow(SaveMode _saveMode)
        {
            this.InitializeComponent();
            this.m_saveMode = _saveMode;
            this.m_dbObject = new VehicleTable(GVar.Db);
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);

            // "-1" is never a stored code, so for ADDNEW the query in LoadDataTable returns an
            // empty table whose schema GetNewRow can use.
            this.Code = "-1";
            this.m_ocode = -1;
        }


        /// <summary>
        /// 창 로딩시
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, this.m_cfgForm))
            {
                this.Close();
                return;
            }

            this.txtCode.MaxLength = CODE_MAX_LENGTH;
            this.txtType.MaxLength = 20;
            this.txtNum.MaxLength = 20;
            this.txtDistance.MaxLength = 12;
                                                            

            if (!this.LoadDataTable(this.Code))
            {
                this.Close();
                return;
            }

            // ADD SAVE시에는 값을 세팅해줘야 한다
            switch (this.m_saveMode)
            {
                case SaveMode.ADDNEW:
                this.Title += J3Main.Properties.Resources.Str04012;
                    this.m_dbObject.GetNewRow(this.m_dtTable);
                    // Accepting the freshly created row marks it Unchanged, so the Modified check
                    // on close only fires once the user has actually typed something into it.
                    this.m_dtTable.Rows[0].AcceptChanges();
                    break;

                case SaveMode.EDIT:
                this.Title += J3Main.Properties.Resources.Str04013;
                    break;
            }

            if (!this.RefreshData())
            {
                this.Close();
                return;
            }

            if (this.m_saveMode == SaveMode.ADDNEW)
            {
                if (this.IsShowContinue)
                {
                    this.chkContinueSave.Visibility = Visibility.Visible;

                    // The setting is stored as the text of a bool; any value other than "False"
                    // turns continued entry on.
                    if (this.m_cfgForm.GetValue("chkContinueSave", false.ToString()) == false.ToString())
                    {
                        this.chkContinueSave.IsChecked = false;
                    }
                    else
                    {
                        this.chkContinueSave.IsChecked = true;
                    }
                }
                else
                {
                    this.chkContinueSave.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                this.chkContinueSave.Visibility = Visibility.Collapsed;
            }


            // 가장 처음 포커스가 줘지는 컨트롤을 지정
            bool isSetFocus = false;
            if (!string.IsNullOrWhiteSpace(this.FirstFocusFieldName))
            {
                Control ctrl = ControlsUtil.GetControlByFieldName(this.FirstFocusFieldName, this);
                if (ctrl != null && ctrl.Focusable)
                {
                    ctrl.Focus();
                    isSetFocus = true;
                }
            }

            if (!isSetFocus)
            {
                this.txtType.Focus();
            }
        }


        /// <summary>
        /// 창 닫히는중
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.DialogResult != true && this.m_dtTable != null && this.m_dtTable.Rows.Count > 0)
            {
                // AssignData pushes the form into the row first, and ChangedAssign is what can
                // move RowState to Modified; the close is cancelled only when the row changed and
                // the user answers No.
                if (this.AssignData() && this.m_dtTable.Rows[0].RowState == DataRowState.Modified &&
                    MsgBox.ShowYesNo(this, J3Main.Properties.Resources.MSG_NOT_SAVED_CLOSE, J3Main.Properties.Resources.Str04011, false) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // 리소스 해제
            GMod.WindowClosingCommon(this, this.m_cfgForm);
        }


        /// <summary>
        /// 창 preview 키다운
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2 && (e.KeyboardDevice.Modifiers == ModifierKeys.None))
            {
                ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }
        }


        /// <summary>
        /// 창 모두 그리고 나서 입력 권한 확인
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The check runs after rendering, so the window is already visible when it closes on a
            // failed check; the name passed is the one this window checks under.
            if (!GVar.Auth.CheckAuth("StoreHouseManageUC", AuthorityType.INPUT, false, true, true))
            {
                this.Close();
                return;
            }

        }


        /// <summary>
        /// 수정하는 데이터테이블을 가져옴
        /// EDIT 이외에는 아무데이터도 가져오지 않음
        /// </summary>
        private bool LoadDataTable(string _code)
        {
            string sql;

            int code;
            // A Code that is not an integer fails here and Window_Loaded closes the window;
            // parsing to int also keeps the text out of the SQL.
            if (!int.TryParse(_code, out code))
            {
                return false;
            }

            sql = "SELECT a.*";
            sql += " FROM vehicle a";
            sql += " WHERE a.hidden = 0 AND a.code = " + code.ToString();

            // The table may come back with zero rows; RefreshData and AssignData index Rows[0], so
            // EDIT refuses a Code that names no code whose hidden flag is 0.
            this.m_dtTable = GVar.Db.GetDataTable(sql, true, false);
            if (this.m_dtTable == null)
            {
                return false;
            }
            if (this.m_saveMode == SaveMode.EDIT && this.m_dtTable.Rows.Count == 0)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// 데이터테이블 -> 폼 (ADD NEW이면 데이터테이블의 첫 번째 열은 새로 만들어진 열)
        /// </summary>
        private bool RefreshData()
        {
            // Rows[0] is the row read in EDIT or the row GetNewRow added in ADDNEW; LoadDataTable
            // refuses an empty table in EDIT.
            DataRow dr = this.m_dtTable.Rows[0];

            this.txtCode.Text = dr["code"].ToString();

            this.txtType.Text = dr["vehicle_type"].ToString();
            this.txtNum.Text = dr["number"].ToString();
            this.txtDistance.Text = dr["distance"].ToString();
            return true;

        }


        /// <summary>
        /// 폼 수정시에 데이터테이블 갱신
        /// 데이터테이블 <- 폼
        /// </summary>
        /// <returns></returns>
        private bool AssignData()
        {
            DataRow dr = this.m_dtTable.Rows[0];

            if (this.m_saveMode == SaveMode.ADDNEW)
            {
                // An empty code field is stored as DBNull instead of being parsed; text that is
                // not a number is refused.
                if (this.txtCode.Text == string.Empty)
                {
                    TableBase.ChangedAssign(dr, "code", DBNull.Value);
                }
                else
                {
                    int nCode;
                    if (!int.TryParse(this.txtCode.Text, out nCode))
                    {
                        MessageBox.Show(J3Main.Properties.Resources.Str00270);
                        this.txtCode.Focus();
                        return false;
                    }
                    TableBase.ChangedAssign(dr, "code", nCode);
                }
            }
            TableBase.ChangedAssign(dr, "vehicle_type", this.txtType.Text);
            TableBase.ChangedAssign(dr, "number", this.txtNum.Text);
            TableBase.ChangedAssign(dr, "distance", this.txtDistance.Text);

            return true;
        }


        /// <summary>
        /// 저장버튼 클릭시 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus to the button first takes it away from the text box being edited, so
            // that box's current text is in place before AssignData reads it.
            if (!this.btnSave.IsFocused)
            {
                this.btnSave.Focus();
            }

            if (!this.AssignData())
            {
                return;
            }

            if (!this.IsValid())
                return;

            bool result = false;

            switch (this.m_saveMode)
            {
                case SaveMode.ADDNEW:
                    result = this.DbInsert();
                    break;
                case SaveMode.EDIT:
                    result = this.DbUpdate();
                    break;
            }

            if (!result)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                return;
            }
            
            FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);

            if (this.CallerHandler != null)
            {
                // For ADDNEW, Code already holds the code DbInsert read back from the saved row,
                // so the caller gets the stored code and not "-1".
                this.CallerHandler(this.Code, this.m_saveMode);
            }

            // With continued entry the window stays open and the row is reset; DialogResult is
            // left unset, so a later close still goes through the unsaved-changes check.
            if (this.chkContinueSave.IsChecked == true && this.m_saveMode == SaveMode.ADDNEW)
            {
                this.ContinueAddNew();
                return;
            }

            this.DialogResult = true;
        }


        /// <summary>
        /// 계속입력
        /// </summary>
        private void ContinueAddNew()
        {
            this.Code = "-1";
            // The old row is cleared before a new one is made so that Rows[0] always refers to the
            // row being entered.
            this.m_dtTable.Rows.Clear();
            this.m_dbObject.GetNewRow(this.m_dtTable);
            // Same reason as in Window_Loaded: the new empty row must start Unchanged.
            this.m_dtTable.Rows[0].AcceptChanges();

            if (!this.RefreshData())
            {
                this.Close();
                return;
            }

            this.txtType.Focus();
        }


        /// <summary>
        /// 입력값 검증
        /// </summary>
        /// <returns></returns>
        private bool IsValid()
        {
            if (this.m_saveMode == SaveMode.ADDNEW )
            {
                // 코드를 직접 입력하는 경우 빈 값인지 검증
                if (!this.txtCode.IsReadOnly)
                {
                    // The empty check applies only when the code box is editable; when it is
                    // read-only, the code is left empty and goes to the database as DBNull.
                    if (ControlsUtil.IsEmptyControl(txtCode, J3Main.Properties.Resources.Str00270, true))
                        return false;
                }
            }

            if (!this.m_dbObject.IsValidInput(this.m_saveMode, this.m_dtTable.Rows[0]))
            {
                // The table object may leave the message empty; in that case no message box is
                // shown, but focus still moves to the field it names.
                if (this.m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    System.Windows.MessageBox.Show(this.m_dbObject.LastInvalidErrMessage);
                }

                Control ctrl = ControlsUtil.GetControlByFieldName(this.m_dbObject.LastInvalidErrField, this);
                if (ctrl != null && ctrl.Focusable)
                {
                    ctrl.Focus();
                }

                return false;
            }

            return true;
        }


        /// <summary>
        /// 새로운 코드 저장
        /// </summary>
        /// <returns></returns>
        private bool DbInsert()
        {
            if (!this.m_dbObject.InsertRow(this.m_dtTable.Rows[0], true))
            {
                return false;
            }

            // The code is read back from the row after the insert, so it reflects whatever
            // InsertRow left in the "code" column.
            this.Code = this.m_dtTable.Rows[0]["code"].ToString();

            return true;
        }


        /// <summary>
        /// 폼 수정
        /// </summary>
        /// <returns></returns>
        private bool DbUpdate()
        {
            return this.m_dbObject.UpdateRow(this.m_dtTable.Rows[0], true);
        }


        /// <summary>
        /// 코드자동채번 체크버튼
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkCodeAuto_Click(object sender, RoutedEventArgs e)
        {
            if (this.m_saveMode != SaveMode.ADDNEW)
            {
                return;
            }

            // Automatic numbering makes the code box read-only; its text is cleared so AssignData
            // writes DBNull and no code the user typed earlier.
            if (this.txtCode.IsReadOnly)
            {
                this.txtCode.Text = string.Empty;
            }
        }


        /// <summary>
        /// 계속해서 입력 체크박스
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool; for a two-state box it writes "True" or "False", which
            // is what Window_Loaded compares against.
            this.m_cfgForm.SetValue("chkContinueSave", this.chkContinueSave.IsChecked.ToString());
        }
    }
}

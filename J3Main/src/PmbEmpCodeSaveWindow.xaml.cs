using System;
using System.Data;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// PMB수불 > 담당자 코드 저장 창
    /// </summary>
    public partial class PmbEmpCodeSaveWindow : Window
    {
        /// <summary>
        /// 코드 최대 자리수
        /// </summary>
        private const int CODE_MAX_LENGTH = 4;

        /// <summary>
        /// 다른창에서 신규 코드의 경우 업체 코드를 전달할 때 사용
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 코드 구분별 DB객체
        /// </summary>
        private TableBase m_dbObject;
        /// <summary>
        /// 단위기관 DB객체
        /// </summary>
        private ProductUnitTable m_dbObject_Unit;

        /// <summary>
        /// 테이블 정보
        /// </summary>
        private DataTable m_dtTable;
        
        /// <summary>
        /// 설정 파일
        /// </summary>
        private IConfigManager m_cfgForm;
        
        /// <summary>
        /// 저장 모드
        /// </summary>
        private SaveMode m_saveMode;

        private EmpTotalCode m_EmpTotalCode;

        /// <summary>
        /// 계속 저장 표시 여부
        /// </summary>
        public bool IsShowContinue { private get; set; }

        /// <summary>
        /// 호출한 창으로 정보 전달용 Delegate (콜백 함수)
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }

        /// <summary>
        /// 테이블명
        /// </summary>
        private string m_TableName;

        /// <summary>
        /// 생성자
        /// </summary>
        public PmbEmpCodeSaveWindow(SaveMode _saveMode, EmpTotalCode _EmpTotalCode)
        {
            InitializeComponent();
            
            m_saveMode = _saveMode;
            m_EmpTotalCode = _EmpTotalCode;
            // The same table per kind of code as PmbEmpCodeManageWindow reads.
            switch (m_EmpTotalCode)
            {
                case EmpTotalCode.EMP_MANGE: m_dbObject = new PmbEmpCodeTable(GVar.Db); break;
                case EmpTotalCode.POSITION_MANAGE: m_dbObject = new PmbPositionCodeTable(GVar.Db); break;
                case EmpTotalCode.HIRE_MANAGE: m_dbObject = new PmbHireCodeTable(GVar.Db); break;
            }
            m_TableName = m_dbObject.TableName;
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            // "-1" marks a new record; LoadDataTable then queries code -1, which has no row, and
            // InitControls adds the blank row for new input.
            Code = "-1";
        }
        
        /// <summary>
        /// 창 로딩 준비
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When initialisation fails, the window closes before the user can work in it.
            if (!InitControls())
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// 창 로딩 후 초기화
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The INPUT permission check runs after the first render, so a user without it sees
            // the window briefly and then it closes.
            if (!GVar.Auth.CheckAuth("ProductMakerManageWindow", AuthorityType.INPUT))
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// 창 닫기 전 처리
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            //만일, 대화상자를 통해 OK 실행했으면 체크하지 않음
            if (DialogResult == true)
            {
                // After a confirmed OK there is nothing unsaved, so the unsaved-changes prompt is
                // skipped.
                return;
            }
            

            //변경내역 저장안하고 종료할 수 있음.
            //변경사항 확인 검사
            if (m_dtTable != null && m_dtTable.Rows.Count > 0 && AssignData()) // 4-1.화면 ==> 데이터 옮김
            {
                // This works as a dirty check because in ADDNEW mode the loaded row was accepted
                // in InitControls. Edits made since then mark it Modified, while a row with no
                // changes stays Unchanged.
                if (m_dtTable.Rows[0].RowState == DataRowState.Modified)
                {
                    // Answering No cancels the close. In that case the common closing routine
                    // (config save) does not run either.
                    if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE,
                            Properties.Resources.Str04011) == MessageBoxResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// 키 입력 처리
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only a bare F2 triggers save. Combinations such as Shift+F2 pass through to the
            // focused control.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        /// <summary>
        /// 코드 자동생성 변경
        /// </summary>
        private void chkCodeAuto_Click(object sender, RoutedEventArgs e)
        {
            // A null IsChecked (indeterminate state) counts as not checked, so the code stays
            // editable.
            txtCode.IsReadOnly = chkCodeAuto.IsChecked.GetValueOrDefault();

            if (txtCode.IsReadOnly)
            {
                // Clearing the text makes AssignData store DBNull for code, leaving the value to
                // be generated.
                txtCode.Text = string.Empty;
            }
        }

        /// <summary>
        /// 저장버튼
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            DataSave();           
        }

        /// <summary>
        /// 각 컨트롤 초기화 수행
        /// </summary>
        private bool InitControls()
        {
            //창 표시 및 종료 수행
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                return false;
            }

            //코드 길이
            txtCode.MaxLength = CODE_MAX_LENGTH;

            //이름 길이
            txtName.MaxLength = 50;
            txtRemarks.MaxLength = 100;

            // Code must still hold a numeric string here. LoadDataTable rejects anything
            // int.TryParse cannot read.
            if (!LoadDataTable(Code))
            {
                return false;
            }

            //신규 입력화면이 아닌 경우(수정 or 보기) 신규코드 생성 체크박스는 보여줄 필요 없음
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    this.Title += Properties.Resources.Str04012; //" - 신규 입력";
                    //초기값을 신규작성 값으로 인식시킴
                    m_dbObject.GetNewRow(m_dtTable);
                    m_dtTable.Rows[0].AcceptChanges();
                    break;
                case SaveMode.EDIT:
                    this.Title += Properties.Resources.Str04013; //" - 수정";
                    // The code of an existing record cannot be changed, so the auto-generate
                    // option is hidden.
                    chkCodeAuto.Visibility = Visibility.Hidden;
                    break;
            }

            if (!RefreshData())
            {
                return false;
            }

            //처음 포커스 이동 (이름 컨트롤)
            txtName.Focus();

            //계속 저장 컨트롤 설정
            if (m_saveMode == SaveMode.ADDNEW && IsShowContinue == true)
            {
                chkContinueSave.Visibility = Visibility.Visible;
                // The setting holds bool.ToString() text. Any stored value other than "False"
                // checks the box.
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
                chkContinueSave.Visibility = Visibility.Hidden;
            }
            return true;
        }

        /// <summary>
        /// DB에서 데이터 테이블 읽어옴
        /// </summary>
        private bool LoadDataTable(string _code)
        {
            int nCode;
            if (!int.TryParse(_code, out nCode))
            {
                return false;
            }

            string sSQL = string.Empty;
            sSQL += "SELECT a.*, b.name AS data_updater_name, c.name AS data_creator_name ";
            sSQL += " FROM " + m_TableName + " AS a";
            sSQL += " LEFT JOIN employees AS b ON a.data_updater = b.code ";
            sSQL += " LEFT JOIN employees AS c ON a.data_creator = c.code ";
            // nCode comes from int.TryParse, so only a number is placed into the WHERE clause.
            sSQL += " WHERE a.code = " + nCode;
            m_dtTable = GVar.Db.GetDataTable(sSQL);

            if (m_dtTable == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 데이터 화면에 표시 
        /// </summary>
        private bool RefreshData()
        {
            // This assumes the query returned at least one row. An empty table throws here.
            DataRow dr = m_dtTable.Rows[0];

            txtCode.Text = dr["code"].ToString();
            txtName.Text = dr["name"].ToString();
            txtRemarks.Text = dr["remarks"].ToString();


            // New entries have no creator or updater yet, so the audit fields stay empty.
            if (m_saveMode != SaveMode.ADDNEW)
            {
                txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dr["data_created"]);
                txtDataCreatorName.Text = dr["data_creator_name"].ToString();
                // The name and code are shown side by side. For example, creator code 12 is shown
                // as " (12)" after the name.
                txtDataCreator.Text = string.Format(" ({0})", dr["data_creator"]);
                txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dr["data_updated"]);
                txtDataUpdaterName.Text = dr["data_updater_name"].ToString();
                txtDataUpdater.Text = string.Format(" ({0})", dr["data_updater"]);
            }

            return true;
        }
        
        /// <summary>
        /// 저장 처리 함수 !!!
        /// </summary>
        private void DataSave()
        {
            //포커스 이동 (데이터 그리드 강제 Exit 처리)
            if (!btnSave.IsFocused)
            {
                // Moving focus to the save button makes the control being edited give up focus, so
                // its pending input is committed first.
                btnSave.Focus();
            }

            //자료의 내용이 비정상 검사
            if (!AssignData()) // 4-1.화면 ==> 데이터 옮김 
            {
                return;
            }

            //유효성 검사
            if (!IsValid()) // 4-2.저장하기 전에 유효성 검사
            {
                return;
            }

            bool result = m_saveMode == SaveMode.ADDNEW ? DbInsert() : DbUpdate();
            if (!result)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner);
            if (CallerHandler != null)
            {
                CallerHandler(Code, m_saveMode);
            }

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
        /// 계속 저장에서 호출
        /// </summary>
        private void ContinueAddNew()
        {
            Code = "-1";
            m_dtTable.Rows.Clear();
            m_dbObject.GetNewRow(m_dtTable);
            m_dtTable.Rows[0].AcceptChanges();

            //화면 초기화
            if (RefreshData() == false)
            {
                Close();
                return;
            }

            //신규 시에는 이름에 포커스
            txtName.Focus();
        }

        /// <summary>
        /// 데이터 옮겨주기 (Text -> Data)
        /// </summary>
        private bool AssignData()
        {
            DataRow dr = m_dtTable.Rows[0];
            // Only in ADDNEW mode is the code written back. In EDIT mode the row keeps its loaded
            // code.
            if (m_saveMode == SaveMode.ADDNEW) //신규 작성일때만 코드값 변경 가능
            {
                if (txtCode.Text == string.Empty)
                {
                    TableBase.ChangedAssign(dr, "code", DBNull.Value);
                }
                else
                {
                    // Text that is not a whole number is refused here. The 4-character limit keeps
                    // it within int range.
                    int nCode;
                    if (!int.TryParse(txtCode.Text, out nCode))
                    {
                        MessageBox.Show(Properties.Resources.Str00270);
                        txtCode.Focus();
                        return false;
                    }
                    TableBase.ChangedAssign(dr, "code", nCode);
                }

            }

            TableBase.ChangedAssign(dr, "name", txtName.Text);
            TableBase.ChangedAssign(dr, "remarks", txtRemarks.Text);
            return true;
        }

        /// <summary>
        /// 화면 데이터 유효성 검사
        /// </summary>
        private bool IsValid()
        {
            //번호수기입력시 입력 체크하기
            if (m_saveMode == SaveMode.ADDNEW && !txtCode.IsReadOnly)
            {
                if (ControlsUtil.IsEmptyControl(txtCode, Properties.Resources.Str00270))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// DB Insert
        /// </summary>
        private bool DbInsert()
        {
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_updater", GVar.LoginUser.UserCode);
            if (!m_dbObject.InsertRow(m_dtTable.Rows[0]))
            {
                return false;
            }
            // The inserted row's code is copied to Code so the caller can read which record was
            // added.
            Code = m_dtTable.Rows[0]["code"].ToString();
            return true;
        }

        /// <summary>
        /// DB Update
        /// </summary>
        private bool DbUpdate()
        {
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_updater", GVar.LoginUser.UserCode);
            return m_dbObject.UpdateRow(m_dtTable.Rows[0]);
        }

        /// <summary>
        /// 계속 저장 버튼
        /// </summary>
        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            // The stored text is "True" or "False". A null IsChecked would store an empty string,
            // which the loader also treats as checked.
            m_cfgForm.SetValue("chkContinueSave", chkContinueSave.IsChecked.ToString());
        }
    }
}

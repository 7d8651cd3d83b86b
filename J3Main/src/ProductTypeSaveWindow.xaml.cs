/*
 * Creates or edits one product type record in a dialog, working on a DataTable that holds a single
 * row. The constructor fixes the mode and sets Code to -1. On Loaded, InitControls loads the row
 * for Code, or adds a blank row for a new record, and RefreshData copies that row into the
 * controls. Saving runs AssignData to copy the controls back into the row, then IsValid, then
 * DbInsert or DbUpdate, then calls CallerHandler. The dialog then either closes or resets for
 * another new entry, and the image control's Tag carries the stored image name between loading,
 * picking and saving.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Controls;

using System.Data;
using MjLib;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjWpfForms;

using Windows = System.Windows;
using System.Drawing;

namespace J3Main
{
    public partial class ProductTypeSaveWindow : Window
    {
        /// <summary>
        /// Applied to txtCode in InitControls, so a typed code is at most four characters before
        /// AssignData parses it.
        /// </summary>
        private const int CODE_MAX_LENGTH = 4;

        /// <summary>
        /// Holds the record code as text; LoadDataTable parses it, DbInsert overwrites it with the
        /// inserted row's code, and CallerHandler receives it. A caller editing a record sets it
        /// after construction, since the constructor sets -1 and the load only runs on Loaded.
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// Only has an effect in ADDNEW mode, where it shows chkContinueSave.
        /// </summary>
        public bool IsShowContinue { private get; set; }
        /// <summary>
        /// Called after each successful save with Code and the mode, before the window closes or
        /// resets.
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }

        // 기본 정보
        private ProductTypeTable m_dbObject;
        /// <summary>
        /// Built by LoadDataTable; every other method reads or writes only Rows[0].
        /// </summary>
        private DataTable m_dtTable;

        // 창 정보 
        private MjLib.IConfigManager m_cfgForm;

        // 신규, 기존 등록 구별
        private SaveMode m_saveMode;

        /// <summary>
        /// Keeps the constructor light, with no database read; the row is loaded in Window_Loaded
        /// so that properties set between construction and showing, such as Code, are used.
        /// </summary>
        public ProductTypeSaveWindow(SaveMode _saveMode)
        {
            InitializeComponent();

            m_saveMode = _saveMode;

            // 기본정보 입력
            m_dbObject = new ProductTypeTable(GVar.Db);

            // 설정
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // Default for a new record: LoadDataTable queries code -1, and in ADDNEW mode an empty
            // result is accepted before a new row is added.
            this.Code = "-1";
        }
        #region Window_ event

        /// <summary>
        /// Any failure in setup, such as a failed settings load, a non-numeric Code or a missing
        /// EDIT row, closes the window at once.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!this.InitControls())
            {
                Close();
            }
        }

        /// <summary>
        /// Runs after the first render, so a failed permission check closes a window the user has
        /// already seen. EDIT needs edit authority and the other modes need input authority.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 권한 체크
            if (m_saveMode == SaveMode.EDIT)
            {
                if (!GVar.Auth.CheckAuth("ProductManageUC", AuthorityType.EDIT, false, true, true))
                {
                    Close();
                    return;
                }
            }
            else
            {
                if (!GVar.Auth.CheckAuth("ProductManageUC", AuthorityType.INPUT, false, true, true))
                {
                    Close();
                    return;
                }
            }

            // 추가 기능에서 본사및 총괄이 아닌경우
            if (GVar.ConfigDB.AddonHanForYu && GVar.LoginUser.OfficeCode != 1)
            {
                // With this add-on on, users whose office code is not 1 cannot use the dialog at
                // all.
                Windows.MessageBox.Show("상품등록/수정은 본사에서만 가능합니다.", "확인");
                Close();
                return;
            }
        }

        /// <summary>
        /// Skipped after a successful save, because DataSave sets DialogResult to true first.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 저장되지 않은 변경 확인
            if (this.DialogResult != true && m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                // Copies the controls into the row first so that RowState shows whether anything
                // differs from the loaded or freshly accepted values; if AssignData refuses the
                // code text, closing goes ahead without a prompt.
                if (AssignData() == true)
                {
                    if (m_dtTable.Rows[0].RowState == DataRowState.Modified)
                    {
                        // Choosing No cancels the close and leaves the dialog open; Yes discards
                        // the edits.
                        if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No)
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                }

            }

            // 창 설정 저장
            GMod.WindowClosingCommon(this, m_cfgForm);
        }
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.F2:
                    // F2 saves only with no modifier keys held, so key combinations that include
                    // F2 are left for other handlers.
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnSave);
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion

        #region Control_ event

        /// <summary>
        /// Checking auto code makes txtCode read-only and clears it; AssignData then writes DBNull
        /// as the code and IsValid skips the empty-code check.
        /// </summary>
        private void chkCodeAuto_Click(object sender, RoutedEventArgs e)
        {
            txtCode.IsReadOnly = chkCodeAuto.IsChecked.GetValueOrDefault();
            if (txtCode.IsReadOnly)
            {
                txtCode.Text = String.Empty;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            DataSave();
        }


        #endregion

        #region Method

        /// <summary>
        /// Returns false at the first failed step, and Window_Loaded then closes the window.
        /// </summary>
        private bool InitControls()
        {
            // 설정 불러오기
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                return false;
            }

            // 값 설정
            this.txtCode.MaxLength = CODE_MAX_LENGTH;

            this.txtName.MaxLength = 50;

            this.txtRemarks.MaxLength = 100;

            // 데이타 불러오기
            if (!LoadDataTable(this.Code))
            {
                return false;
            }


            // 신규 추가인지 체크
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    // 창 제목 설정
                    this.Title += Properties.Resources.Str04012;

                    // 새로운 데이타 생성
                    m_dbObject.GetNewRow(m_dtTable);

                    // Marks the blank row Unchanged, so the close check only sees it as Modified
                    // once AssignData writes different values into it.
                    m_dtTable.Rows[0].AcceptChanges();
                    break;


                case SaveMode.EDIT:
                    // 창 제목 설정
                    this.Title += Properties.Resources.Str04013;

                    // An existing record's code cannot be changed, so the auto-code choice is
                    // hidden.
                    this.chkCodeAuto.Visibility = Visibility.Collapsed;
                    break;
            }

            // 데이타 불러오기
            if (!this.RefreshData())
            {
                return false;
            }

            this.txtName.Focus();

            if (m_saveMode == SaveMode.ADDNEW && IsShowContinue)
            {
                this.chkContinueSave.Visibility = Visibility.Visible;

                // The setting is stored as the text of a bool; any value other than "False" checks
                // the box.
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
                this.chkContinueSave.Visibility = Visibility.Collapsed;
            }

            return true;
        }

        /// <summary>
        /// Parsing to int first means only a number is placed into the WHERE clause. In ADDNEW mode
        /// zero rows is a valid result, and in EDIT mode it is a failure.
        /// </summary>
        private bool LoadDataTable(string _code)
        {
            int code;
            if (!int.TryParse(_code, out code))
            {
                return false;
            }

            // 정보를 가져온다
            string sql = string.Empty;

            sql += "SELECT a.*, b.name AS data_updater_name, c.name AS data_creator_name " ;
            sql += ", a.color_code";    //색상코드
            sql += " FROM " + string.Format("{0} as a ", m_dbObject.TableName);
            sql += " LEFT JOIN employees as b ON a.data_updater = b.code ";
            sql += " LEFT JOIN employees as c ON a.data_creator = c.code ";
            sql += " WHERE a.code = " + code;

            m_dtTable = GVar.Db.GetDataTable(sql, true, false);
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
            // Assumes the table has exactly one row. It comes either from the query or from
            // GetNewRow for a new record. An EDIT on a code with no row stops in LoadDataTable.
            DataRow dr = m_dtTable.Rows[0];

            this.txtCode.Text = dr["code"].ToString();
            this.txtName.Text = dr["name"].ToString();
            this.txtRemarks.Text = dr["remarks"].ToString();
            // Passes the stored image name; the code argument is not used by Image_Fresh or
            // Image_Fresh_Local.
            this.Image_Fresh(img, dr["img"].ToString(), dr["code"].ToString());
            this.chkHalfProd.IsChecked = (GMod.ConvertToInt(dr["halfprod_yn"]) == 1);
            this.txtSort.Text = GMod.ConvertToInt(dr["sort"]).ToString();


            // A new row has no creation or update data yet, so those fields stay as laid out.
            if (m_saveMode != SaveMode.ADDNEW)
            {
                this.txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dr["data_created"]);
                this.txtDataCreatorName.Text = dr["data_creator_name"].ToString();
                this.txtDataCreator.Text = string.Format(" ({0})", dr["data_creator"]);

                this.txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dr["data_updated"]);
                this.txtDataUpdaterName.Text = dr["data_updater_name"].ToString();
                this.txtDataUpdater.Text = string.Format(" ({0})", dr["data_updater"]);
            }

            //색상 바인딩
            byte[] bytes = BitConverter.GetBytes((int)dr["color_code"]);
            System.Windows.Media.Color _color = new System.Windows.Media.Color();
            _color.A = bytes[0];
            _color.R = bytes[1];
            _color.G = bytes[2];
            _color.B = bytes[3];

            this.pceColer_code.Color = _color;

            return true;
        }

        //공용으로 사용할 이미지 불러오기 처리
        private void Image_Fresh(System.Windows.Controls.Image _img, string _data, string _code)
        {
            // An empty image name clears the picture and sets img.Tag null. Image_Save_Check turns
            // that into an empty string, so the stored value stays empty.
            if(_data == string.Empty)
            {
                _img.Source = null;
                _img.Tag = null;
                return;
            }

            Image_Fresh_Local(_img, _data, _code);
        }

        //로컬에 있는 이미지 불러오기
        private void Image_Fresh_Local(System.Windows.Controls.Image _img, string _data, string _code)
        {
            // The file path comes from ProductTable.GetImageUri, not from ProductTypeTable.
            Uri path = new Uri(ProductTable.GetImageUri(_data));
            // When the file is missing, Tag still keeps the name and no picture is shown, so
            // saving does not erase the stored image name.
            if (System.IO.File.Exists(path.LocalPath.ToString()) == false)   //그림파일체크
            {
                _img.Tag = _data;
                return;
            }

            System.Windows.Media.Imaging.BitmapImage _bi = new System.Windows.Media.Imaging.BitmapImage(path);

            _img.Source = _bi;
            _img.Tag = _data;
        }

        /// <summary>
        /// 정보 저장
        /// </summary>
        private void DataSave()
        {
            // 커밋을 위해 포커스 강제 이동
            if (!btnSave.IsFocused)
            {
                // Each step below reads the control values, so focus moves first.
                btnSave.Focus();
            }

            // 데이터 검증
            if (!AssignData())
            {
                return;
            }

            // Runs after AssignData because IsValidInput checks the row, not the controls.
            if (!IsValid())
            {
                return;
            }

            // SaveMode에 따른 저장
            bool ret = false;

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    ret = DbInsert();
                    break;

                case SaveMode.EDIT:
                    ret = DbUpdate();
                    break;
            }

            // On failure the window stays open with the user's input, so they can correct it and
            // save again.
            if (!ret)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }


            // 성공 메시지 출력
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);

            // 핸들러 처리
            if (this.CallerHandler != null)
            {
                this.CallerHandler(this.Code, m_saveMode);
            }

            // 창 닫기 or 계속 작업 처리
            bool isContinue = chkContinueSave.IsChecked.GetValueOrDefault();
            // Continuing only applies to new records; an edit always closes with DialogResult
            // true.
            if (isContinue == true && m_saveMode == SaveMode.ADDNEW)
            {
                ContinueAddNew();
            }
            else
            {
                // 창 닫기
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// 연속으로 데이타 입력 처리
        /// </summary>
        private void ContinueAddNew()
        {
            // Resets to -1 as the constructor does, since DbInsert had set Code to the saved
            // record's code.
            this.Code = "-1";

            // Replaces the saved row with a fresh one, accepted as in InitControls. The auto-code
            // and continue checkboxes keep their state.
            m_dtTable.Rows.Clear();
            m_dbObject.GetNewRow(m_dtTable);
            m_dtTable.Rows[0].AcceptChanges();

            if (!this.RefreshData())
            {
                this.Close();
                return;
            }


            this.txtName.Focus();

        }

        /// <summary>
        /// 변경된 정보를 가져오는 처리
        /// </summary>
        /// <returns></returns>
        private bool AssignData()
        {
            DataRow dr = m_dtTable.Rows[0];

            if (m_saveMode == SaveMode.ADDNEW)
            {
                if(this.txtCode.Text == string.Empty)
                {
                    // An empty code, including the cleared auto-code case, is written as DBNull
                    // rather than 0.
                    TableBase.ChangedAssign(dr, "code", DBNull.Value);
                }
                else
                {
                    // Input is limited to CODE_MAX_LENGTH (4) characters but is not otherwise
                    // checked before this point, so non-numeric text is refused here.
                    int nCode;
                    if (!int.TryParse(this.txtCode.Text, out nCode))
                    {
                        System.Windows.MessageBox.Show(Properties.Resources.Str00270);
                        this.txtCode.Focus();
                        return false;
                    }
                    TableBase.ChangedAssign(dr, "code", nCode);
                }
            }

            TableBase.ChangedAssign(dr, "name", this.txtName.Text);
            TableBase.ChangedAssign(dr, "remarks", this.txtRemarks.Text);
            TableBase.ChangedAssign(dr, "img", this.Image_Save_Check(this.img));

            // Writes the nullable bool from the checkbox; RefreshData reads this column back as an
            // int that equals 1 when checked.
            TableBase.ChangedAssign(dr, "halfprod_yn", this.chkHalfProd.IsChecked);
            TableBase.ChangedAssign(dr, "sort", GMod.ConvertToInt(txtSort.Text));
      
            //색상 저장
            int saveCode = BitConverter.ToInt32(new byte[] { pceColer_code.Color.A, pceColer_code.Color.R, pceColer_code.Color.G, pceColer_code.Color.B }, 0);
            TableBase.ChangedAssign(dr, "color_code", saveCode);

            return true;
        }

        //이미지 삭제 체크
        private string Image_Save_Check(System.Windows.Controls.Image _img)
        {
            string ret;
            // A null Tag and an empty Tag both give an empty string, so clearing the image by
            // either path stores an empty name.
            if (_img.Tag == null)
            {
                ret = string.Empty;
            }
            else
            {
                ret = _img.Tag.ToString();
            }

            return ret;
        }



        /// <summary>
        /// 컨트롤 값에 대한 검증 처리
        /// </summary>
        /// <returns></returns>
        private bool IsValid()
        {
            // 코드 검사
            if (m_saveMode == SaveMode.ADDNEW && !this.txtCode.IsReadOnly)
            {
                if (ControlsUtil.IsEmptyControl(txtCode, Properties.Resources.Str00270, true))
                {
                    return false;
                }
            }

            // DB table 검증 처리
            if (m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]) == false)
            {
                // 에러 메시지 출력
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    System.Windows.MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }

                // Moves focus to the control bound to the failing field when one is found and can
                // take focus.
                System.Windows.Controls.Control cont = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (cont != null)
                {
                    if (cont.Focusable == true)
                    {
                        cont.Focus();
                    }
                }


                return false;
            }
            return true;
        }

        /// <summary>
        /// 신규 입력 
        /// </summary>
        /// <returns></returns>
        private bool DbInsert()
        {
            // A new record records the logged-in user as both creator and last updater.
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_updater", GVar.LoginUser.UserCode);

            // 저장
            if (m_dbObject.InsertRow(m_dtTable.Rows[0], true) == false)
            {
                return false;
            }

            // Read back from the row after InsertRow, so the handler receives the code the row
            // holds after the insert, which may be set there when auto code left it DBNull.
            Code = m_dtTable.Rows[0]["code"].ToString();

            return true;
        }

        /// <summary>
        /// 갱신
        /// </summary>
        /// <returns></returns>
        private bool DbUpdate()
        {
            // Only the updater is set; the creator stays as loaded.
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_updater", GVar.LoginUser.UserCode);

            return m_dbObject.UpdateRow(m_dtTable.Rows[0], true);
        }

        #endregion

        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            // Stored as "True" or "False", the text InitControls compares against.
            m_cfgForm.SetValue("chkContinueSave", chkContinueSave.IsChecked.ToString());
        }

        private void btnImg_Click(object sender, RoutedEventArgs e)
        {
            Image_Serch(img);
        }

        //이미지 검색 처리
        private void Image_Serch(System.Windows.Controls.Image _img)
        {
            // When a picture is shown, the button opens the image file through the shell instead
            // of choosing a new one. Removing a picture goes through btnImgDel first.
            if (_img.Source != null)
            {
                String pickPath = String.Empty;
                String pickOption = "";
                System.Windows.Media.Imaging.BitmapImage _bi = (System.Windows.Media.Imaging.BitmapImage)_img.Source;
                if (_bi.ToString().Substring(0, 4) == "pack")
                {
                }
                else
                {
                    pickPath = _bi.UriSource.LocalPath;
                    if (System.IO.File.Exists(pickPath) == true)
                    {
                        System.Diagnostics.Process.Start(pickOption + pickPath);
                    }
                }
            }
            else
            {
                //새로 파일 가져오기
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.FileName = "Images";
                dlg.DefaultExt = ".jpg";
                dlg.Filter = "JPEG |*.jpg|GIF |*.gif|BMP |*.bmp|PNG |*.png|All files|*.*";

                if (dlg.ShowDialog() == true)
                {
                    string filepath = dlg.FileName;

                    System.Windows.Media.Imaging.BitmapImage _bm = new System.Windows.Media.Imaging.BitmapImage();

                    _bm.BeginInit();
                    _bm.UriSource = new Uri(filepath);
                    _bm.EndInit();
                    // Freezing makes the bitmap read-only once loaded.
                    _bm.Freeze();

                    _img.Source = _bm;

                    // The bitmap's string form becomes the Tag, which AssignData later saves as
                    // the img column.
                    _img.Tag = _bm.ToString();
                }
            }

        }

        private void btnImgDel_Click(object sender, RoutedEventArgs e)
        {
            // Clears the picture and sets an empty Tag, which Image_Save_Check turns into an empty
            // image name on save.
            img.Source = null;
            img.Tag = string.Empty;
        }


    }
}

/*
 * Edits a single daily-summary notice row, either a new one or an existing one picked by Nidx,
 * with an optional attached file. On load, the row is read into m_dtTable and copied into the text
 * boxes. On save, the text boxes are copied back into the row, the row is validated, and then it
 * is inserted or updated through m_dbObject. Attachments are cached in a local folder. A missing
 * cached copy is downloaded when the form is refreshed, and opening a cached copy asks for the
 * file password stored on the row. The one DataRow at m_dtTable.Rows[0] is the shared state that
 * every method reads and writes.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Policy;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;


using MjWpfForms;
using J3Main.DbObject;
using J3Main.BaseClasses;
using MjLib;
using System.Diagnostics.Eventing.Reader;
using System.Net.Http;
using Microsoft.Win32;

namespace J3Main
{
    public partial class MarsaDailySumNotcSaveWindow : Window
    {
        #region 객체선언

        /// <summary>
        /// Table helper used for new-row creation, validation, insert and update; its error field
        /// and message drive IsValid.
        /// </summary>
        private DbObject.BramezaDailySumTable m_dbObject;
        /// <summary>
        /// Always holds exactly one working row at index 0 after loading, and most methods index
        /// Rows[0] without checking.
        /// </summary>
        private DataTable m_dtTable;
        private IConfigManager m_cfgForm;
        private SaveMode m_saveMode;
        /// <summary>
        /// Office code that the caller sets before showing the window; it is written to the ocode
        /// column only on insert and stays -1 if never set.
        /// </summary>
        public int m_ocode;
        WaitDialog m_Wait = null;

        #endregion

        #region 생성자, Load, Closing, PreviewKeyDown

        /// <summary>
        /// Starts with Nidx "-1", so a caller editing an existing notice must set Nidx after
        /// construction and before the window loads.
        /// </summary>
        public MarsaDailySumNotcSaveWindow(SaveMode _saveMode)
        {
            InitializeComponent();
            
            m_saveMode = _saveMode;
            m_dbObject = new DbObject.BramezaDailySumTable(GVar.Db); 
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            Nidx = "-1";
            m_ocode = -1;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The common load step can refuse the window, for example on config problems, and then
            // nothing below runs.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            txtTitle.MaxLength = 100;

            // A non-numeric Nidx or a failed query closes the window before any fields are shown.
            if (!LoadDataTable(Nidx)) { Close(); return; }

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    this.Title += Properties.Resources.Str04012;
                    // For a new notice the query with nidx -1 supplies the column layout;
                    // GetNewRow adds the blank row the form will edit.
                    m_dbObject.GetNewRow(m_dtTable);
                    // Marks the blank row Unchanged, so that the closing check, which looks for
                    // Modified, only prompts once the user has typed something.
                    m_dtTable.Rows[0].AcceptChanges();
                    break;
                case SaveMode.EDIT:
                    this.Title += Properties.Resources.Str04013;
                    break;
            }
            if (!RefreshData()) { Close(); return; }

            if (m_saveMode == SaveMode.ADDNEW && IsShowContinue)
            {
                this.chkContinueSave.Visibility = Visibility.Visible;

                // The setting is stored as bool.ToString(), so anything other than "False",
                // including a missing key (defaulted to "False"), ends up checked only when it was
                // saved as "True".
                if (m_cfgForm.GetValue("chkContinueSave", false.ToString()) == false.ToString())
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
                // The all-offices option is only offered while adding, so in edit mode it stays
                // hidden.
                this.chkOfficeAll.Visibility = Visibility.Collapsed;
            }
            this.txtTitle.Focus();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A successful save sets DialogResult to true, which skips the unsaved-changes prompt.
            if (this.DialogResult != true && m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                // AssignData copies the current text into the row first, so RowState reflects what
                // the user has typed since the last load or AcceptChanges.
                if (AssignData() && m_dtTable.Rows[0].RowState == DataRowState.Modified)
                {
                    if (MjLib.MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No) { e.Cancel = true; return; } //작성중인 데이터가 저장되지 않았습니다. 창을 닫으시겠습니까? 
                }
            }
            // Runs on every close that was not cancelled, including closes after a refused load or
            // a failed permission check.
            GMod.WindowClosingCommon(this, m_cfgForm);
        }
        
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier keys goes through the button click path, so focus change,
            // validation and saving run exactly as for a mouse click.
            if (e.Key == Key.F2 && System.Windows.Input.Keyboard.Modifiers == ModifierKeys.None)
            {
                J3Main.Modules.ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Checks input rights under the manage screen's name after the window first renders;
            // without rights the window closes before any edit can be saved.
            if(!GVar.Auth.CheckAuth("MarsaDailySumNotcManageUC", AuthorityType.INPUT, false, true, true))
            {
                Close();
                return;
            }
        }

        #endregion

        #region 사용자 함수

        /// <summary>
        /// Text form of the notice key; it is parsed as an int in LoadDataTable and is replaced
        /// with the new key after a successful insert.
        /// </summary>
        public string Nidx { get; set; }

        public bool IsShowContinue { private get; set; }

        public string FirstFocusFieldName { private get; set; }

        /// <summary>
        /// Called after each successful save with the saved key and mode, so the caller can refresh
        /// its list.
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }

        private bool LoadDataTable(string _nidx)
        {
            string strSQL = string.Empty;
            int nNidx;

            if (!int.TryParse(_nidx, out nNidx)) return false;
           
            // addfile_back keeps the attachment path as loaded, and addfile_change starts at 0;
            // DbUpdate and the path buttons use these two to detect a replaced or cleared
            // attachment.
            strSQL  = "SELECT a.*, b.name AS data_updater_name, c.name AS data_creator_name ";
            strSQL += ", a.addfile AS addfile_back";
            strSQL += ", 0 AS addfile_change";
            strSQL += " FROM marsa_dailysum_notice a";
            strSQL += " LEFT JOIN employees as b on a.data_updater=b.code";
            strSQL += " LEFT JOIN employees as c on a.data_creator=c.code";
            // The key has been parsed to an int first, so only a number is appended to the SQL
            // text.
            strSQL += " WHERE a.nidx=" + nNidx.ToString();
            m_dtTable = GVar.Db.GetDataTable(strSQL, true, false);
            if (m_dtTable == null) return false;
            return true;
        }

        private bool RefreshData()
        {
            // Assumes the table has a row; an edit with a key that matches no row would fail here.
            DataRow row = m_dtTable.Rows[0];

            this.txtNidx.Text = row["nidx"].ToString();
            this.txtTitle.Text = row["title"].ToString();
            this.txtCont.Text = row["cont"].ToString();
            // A missing cached attachment is downloaded before its path is shown, so opening it
            // later can find the local copy.
            if (FileDownYn(row)) FileDownload(row);
            this.txtAddfile.Text = row["addfile"].ToString();
            // New rows have no audit values yet, so the creator and updater fields are only filled
            // in edit mode.
            if (m_saveMode != SaveMode.ADDNEW)
            {
                this.txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", row["data_created"]);
                this.txtDataCreatorName.Text = row["data_creator_name"].ToString();
                this.txtDataCreator.Text = string.Format(" ({0})", row["data_creator"]);

                this.txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", row["data_updated"]);
                this.txtDataUpdaterName.Text = row["data_updater_name"].ToString();
                this.txtDataUpdater.Text = string.Format(" ({0})", row["data_updater"]);
            }

            return true;
        }

        private bool AssignData()
        {
            DataRow row = m_dtTable.Rows[0];

            if (m_saveMode == SaveMode.ADDNEW)
            {
                // The key is only written back for new rows; an empty box becomes DBNull so the
                // insert can assign the key.
                if (this.txtNidx.Text == string.Empty) TableBase.ChangedAssign(row, "nidx", DBNull.Value);
                else TableBase.ChangedAssign(row, "nidx", int.Parse(this.txtNidx.Text));
            }

            TableBase.ChangedAssign(row, "title", this.txtTitle.Text);
            TableBase.ChangedAssign(row, "cont", this.txtCont.Text);
            TableBase.ChangedAssign(row, "addfile", this.txtAddfile.Text);

            return true;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus first makes pending control updates commit before AssignData reads the
            // text boxes.
            if (!this.btnSave.IsFocused) this.btnSave.Focus(); //포커스를 바꾸는 이유는 TextChanged와 같은 이벤트핸들러는 포커스를 잃을 때 실행되기 때문에.
            if (!AssignData()) return; // 폼에 입력된 값들을 dataRow에 할당
            if (!IsValid()) return; // 데이터 벨리데이션

            bool isSuccess = false;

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
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL); // 저장 실패 메시지
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000); // 저장 성공 메시지

            // After an insert, Nidx already holds the key that DbInsert read back, so the caller
            // receives the new notice's key.
            if (this.CallerHandler != null) CallerHandler(this.Nidx, this.m_saveMode);
            
            // With "continue" checked the window stays open and is reset for another new notice
            // instead of closing.
            if (this.chkContinueSave.IsChecked == true && m_saveMode == SaveMode.ADDNEW)
            {
                ContinueAddNew();
            }
            else
            {
                this.DialogResult = true; //window 닫히기.
            }
        }

        private void ContinueAddNew()
        {
            // Resets the state to match a fresh load: key -1 and a single blank, Unchanged row, so
            // the closing prompt and AssignData behave as for a new window.
            Nidx = "-1";
            m_dtTable.Rows.Clear();
            m_dbObject.GetNewRow(m_dtTable);
            m_dtTable.Rows[0].AcceptChanges();
            if (!RefreshData()) { Close(); return; }
            this.txtTitle.Focus();
        }

        private bool IsValid()
        {
            if (!m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]))
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                // Maps the column name reported by the table helper back to its control, so the
                // user lands on the field that failed.
                Control control = J3Main.Modules.ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (control != null && control.Focusable) control.Focus();
                return false;
            }
            return true;
        }

        private bool DbInsert()
        {
            int nCnt = 0;
            string sRtn = string.Empty;

            try
            {
                // Both creator and updater are set to the logged-in user, and the name columns are
                // filled so the row matches the joined query.
                m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
                m_dtTable.Rows[0]["data_creator_name"] = GVar.LoginUser.UserName;
                m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
                m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;
                m_dtTable.Rows[0]["ocode"] = this.m_ocode;

                // An attachment on a new notice requires a file password; a cancelled dialog
                // (null) or an empty entry aborts the insert with a failure.
                if (m_dtTable.Rows[0]["addfile"].ToString() != "")
                {
                    sRtn = MjWpfForms.InputBox.ShowPassword((MainWindow)(Application.Current.MainWindow), Properties.Resources.Str06359, "", "");
                    if (sRtn == null) return false;
                    if (sRtn == "") return false;
                    m_dtTable.Rows[0]["filepwd"] = sRtn;
                }

                if (!m_dbObject.InsertRow(m_dtTable.Rows[0], true)) return false;
                
                // Reads back the key that InsertRow placed on the row; it is used below and passed
                // to CallerHandler.
                Nidx = m_dtTable.Rows[0]["nidx"].ToString();
                
                if (this.chkOfficeAll.IsChecked == true)
                {
                    nCnt = GVar.Db.GetRowCount("offices", "", false);

                    // The notice becomes the head of its own group by storing its own key in
                    // noticegroup, and that is saved before the copies are made.
                    m_dtTable.Rows[0]["noticegroup"] = Nidx;
                    if (!m_dbObject.UpdateRow(m_dtTable.Rows[0], false))
                    {
                        MessageBox.Show(Properties.Resources.Str05306);
                        return false;
                    }

                    // With only one office there is nothing to copy, so the group insert runs only
                    // when the offices table has more than one row.
                    if (nCnt > 1 && !m_dbObject.InsertRowAllOffice(m_dtTable.Rows[0], false, false))
                    {
                        MessageBox.Show(Properties.Resources.Str05314);
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is reported through the common handler and counts as a failed
                // save, so btnSave_Click shows the failure message.
                GMod.ExceptionCommon(ex,true, "");
                return false;
            }
        }

        private bool DbUpdate()
        {
            string sPwd = string.Empty;

            // When the all-offices box is unchecked, the group link is cleared before the update.
            if (this.chkOfficeAll.IsChecked == false) m_dtTable.Rows[0]["noticegroup"] = DBNull.Value;


            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            // A new password is only asked for when the attachment path differs from the loaded
            // one; in that case addfile_change is set to 1 for the update.
            if (m_dtTable.Rows[0]["addfile"].ToString() != m_dtTable.Rows[0]["addfile_back"].ToString())
            {
                sPwd = MjWpfForms.InputBox.ShowPassword((MainWindow)(Application.Current.MainWindow), Properties.Resources.Str06359, "", "");
                if (sPwd == null) return false;
                if (sPwd == "") return false;
                m_dtTable.Rows[0]["filepwd"] = sPwd;
                m_dtTable.Rows[0]["addfile_change"] = 1;
            }

            return m_dbObject.UpdateRow(m_dtTable.Rows[0], true);
        }

        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            OpenFile();
        }

        private void btnFileOpen_Click(object sender, RoutedEventArgs e)
        {
            // A path that exists on this machine, such as a file just picked, is opened directly
            // with its associated program, without a password check.
            if (this.txtAddfile.Text.Length > 0 && File.Exists(this.txtAddfile.Text))
            {
                Process process = new Process();
                process.StartInfo.FileName = this.txtAddfile.Text;
                process.StartInfo.CreateNoWindow = false;
                process.StartInfo.UseShellExecute = true;
                process.Start();
                return;
            }

            if (this.txtAddfile.Text.Length > 0)
            {
                // Otherwise the attachment is assumed to be on the server, and the cached copy is
                // only opened after the stored file password is entered.
                if (!CheckFilePwd()) return;

                string sfilepath = this.txtAddfile.Text;
                // Takes the text after the last backslash; for "C:\docs\a.pdf" that is "a.pdf",
                // and with no backslash LastIndexOf gives -1, so the whole string is kept.
                string sfile = sfilepath.Substring(sfilepath.LastIndexOf("\\") + 1, sfilepath.Length - sfilepath.LastIndexOf("\\") - 1);
                // The cache name is the segment prefix plus the key, an underscore and the file
                // name; for nidx 12 and "a.pdf" that is the prefix followed by "12_a.pdf".
                sfile = J3Main.BaseClasses.ModFtpFile.GetSegmentName((int)FtpPositionType.MARSA_PARTOFFICE_DAILYSUMM, BizMode.BOTH) + m_dtTable.Rows[0]["nidx"].ToString() + "_" + sfile;
                string sLocalFile = m_sLocalFilePath + "\\" + sfile;

                if (!File.Exists(sLocalFile))
                {
                    MessageBox.Show("해당 파일을 찾을 수 없습니다.", "확인");
                    return;
                }

                Process process = new Process();
                process.StartInfo.FileName = sLocalFile;
                process.StartInfo.CreateNoWindow = false;
                process.StartInfo.UseShellExecute = true;
                process.Start();
            }
        }

        private void btnPathClear_Click(object sender, RoutedEventArgs e)
        {
            this.txtAddfile.Text = string.Empty;
            // Clearing the path sets the change flag so the update can tell that the attachment
            // was removed.
            m_dtTable.Rows[0]["addfile_change"] = 1;
        }

        private bool OpenFile()
        {
            string result = null;

            try
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

                // Cancelling the dialog leaves the current path and the change flag as they were.
                if (dlg.ShowDialog() != true) return false;

                if (!File.Exists(dlg.FileName))
                {
                    MjLib.MsgBox.ShowInformation(Properties.Resources.Str04393, "");
                    return false;
                }

                this.txtAddfile.Text = dlg.FileName;
                m_dtTable.Rows[0]["addfile_change"] = 1;
            }
            catch (Exception ex)
            {
                MjLib.MsgBox.ShowInformation(ex.Message, "");
                return false;
            }

            return true;
        }

        #endregion

        #region txtAddfile

        /// <summary>
        /// Cache folder under the application's base directory; FileDownYn and btnFileOpen build
        /// the same file names inside it.
        /// </summary>
        private string m_sLocalFilePath = AppDomain.CurrentDomain.BaseDirectory + "\\첨부파일";

        /// <summary>
        /// Download queue passed to ModFtpFile.Download; an empty string in a slot means nothing to
        /// fetch.
        /// </summary>
        private string[] m_DownFileName = new string[1];

        /// <summary>
        /// Decides whether the attachment must be fetched and fills m_DownFileName[0] with either
        /// the path to fetch or an empty string. If the file exists at the local path of the URI
        /// that GetImageUri gives, or the cached copy exists, nothing is queued. Only when both are
        /// missing is the path queued and true returned.
        /// </summary>
        private bool FileDownYn(DataRow _nRow)
        {
            bool getPath = false;
            string sfilepath = string.Empty;
            string sfile = string.Empty;
            string sMsg = string.Empty;
            string nidx = _nRow["nidx"].ToString();

            if (_nRow["addfile"].ToString() != "")
            {
                Uri uri = new Uri(J3Main.BaseClasses.ModFtpFile.GetImageUri(_nRow["addfile"].ToString()));
                if (File.Exists(uri.LocalPath.ToString()))
                {
                    m_DownFileName[0] = "";
                }
                else
                {
                    sfilepath = _nRow["addfile"].ToString();
                    sfile = sfilepath.Substring(sfilepath.LastIndexOf("\\") + 1, sfilepath.Length - sfilepath.LastIndexOf("\\") - 1);
                    sfile = J3Main.BaseClasses.ModFtpFile.GetSegmentName((int)FtpPositionType.MARSA_PARTOFFICE_DAILYSUMM, BizMode.BOTH) + nidx + "_" + sfile;
                    if (!File.Exists(m_sLocalFilePath + "\\" + sfile))
                    {
                        m_DownFileName[0] = sfilepath;
                        getPath = true;
                    }
                    else
                    {
                        m_DownFileName[0] = "";
                    }
                }
            }
            else
            {
                m_DownFileName[0] = "";
            }
            return getPath;
        }

        private void FileDownload(DataRow _nRow)
        {
            string nidx = _nRow["nidx"].ToString();

            string sMsg = string.Empty;
            int nMsgCnt = -1;

            // nMsgCnt starts at -1, so it ends up counting the files after the first. With this
            // one-slot queue it is 0 for one file, so the else branch adds its text after the
            // bracketed file name.
            for (int i = 0; i < m_DownFileName.Length; i++)
            {
                if (m_DownFileName[i] != "")
                {
                    if (sMsg == "")
                        sMsg = "[" + m_DownFileName[i].Substring(m_DownFileName[i].LastIndexOf("\\") + 1, m_DownFileName[i].Length - m_DownFileName[i].LastIndexOf("\\") - 1) + "]";
                    nMsgCnt++;
                }
            }

            if (nMsgCnt > 0)
                sMsg += string.Format(Properties.Resources.Str05968, nMsgCnt.ToString());
            else
                sMsg += Properties.Resources.Str05967;

            // The wait dialog is shown while the download runs on this thread and is closed as
            // soon as Download returns.
            m_Wait = new WaitDialog(this.Owner, sMsg);

            J3Main.BaseClasses.ModFtpFile.Download(m_DownFileName, nidx, (int)FtpPositionType.MARSA_PARTOFFICE_DAILYSUMM, BizMode.BOTH);

            if (m_Wait != null)
            {
                m_Wait.Close();
                m_Wait = null;
            }
        }

        #endregion


        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            // Saves the checkbox state as "True" or "False" at once, and Window_Loaded reads it
            // back the next time a new notice is added.
            this.m_cfgForm.SetValue("chkContinueSave", this.chkContinueSave.IsChecked.ToString());
        }

        private bool CheckFilePwd()
        {
            string sPwdValue = string.Empty;
            string sPwd = string.Empty;

            // No row or an empty stored password means there is nothing to check, and the file may
            // be opened.
            if (m_dtTable == null) return true;
            if (m_dtTable.Rows.Count == 0) return true;

            sPwdValue = m_dtTable.Rows[0]["filepwd"].ToString();
            if (sPwdValue == "") return true;

            // Allows three tries; a wrong or empty entry shows a message and asks again, and
            // cancelling the prompt stops at once with false.
            for (int i = 0; i < 3; i++)
            {
                sPwd = MjWpfForms.InputBox.ShowPassword((MainWindow)(Application.Current.MainWindow), Properties.Resources.Str06359, "", "");

                if (sPwd == null) return false;
                if (sPwd == string.Empty || sPwd != sPwdValue)
                    MessageBox.Show("비밀번호가 맞지 않습니다.");
                else
                    return true;
            };

            return false;
        }
    }
}

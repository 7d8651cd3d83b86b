/*
 * Lists the database files in one folder as checkboxes, zips the checked ones, and either keeps
 * the zip in a local backup folder or sends it to an FTP server. In a second mode it instead picks
 * a zip from that server for download. Window_Loaded fills the list, and btnStart_Click branches
 * on m_DataBackupType: the local branch calls FileCompression directly, while the server branch
 * logs the user in and then calls StartFtp. StartFtp checks the folder, the connection and the
 * usage limit, compresses, prunes old uploads, and hands the transfer to a BackgroundWorker.
 * FtpUtils events report progress back, and in import mode the window re-raises them to its owner.
 * The path fields are written by FileCompression and StartFtp and read by later steps, so that
 * call order must hold.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using System.Windows.Threading;
using MjWpfForms;
using MjLib;
using System.Data;

using J3Main.Modules;
using System.Linq;
using J3Main.Properties;
using MjWpfControls;


namespace J3Main
{
    /// <summary>
    ///  DataLCBackUpWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DataLCBackUpWindow : Window
    {
        /*FTP 설정 23.12.11 수정*/
        private List<string> fileList = new List<string>();
        /// <summary>
        /// Set by FileCompression to the backup folder plus "temp\". The trailing backslash lets
        /// file names be appended directly.
        /// </summary>
        private string pathTemp = string.Empty;            // 해당경로 내에 temp폴더 생성후 파일 임시보관
        private string ftpServerIP = "203.0.113.10";     
        private string ftpUserID = "backup_user";
        private string ftpPassword = "";
        private string ftpPort = "21";
        /// <summary>
        /// CheckMaxFileCount deletes the oldest server zip once this many already exist, before a
        /// new one is uploaded.
        /// </summary>
        private int max_backup_count = 5;                  // 파일 최대 압축횟수 클라이언트당
        /// <summary>
        /// Set in StartFtp to "BK/" plus the login ID. It is used for the connection check and for
        /// finding the usage-limit file.
        /// </summary>
        private string ftpPath = string.Empty;             // 다운받을 파일이 있는 서버폴더 ID
        /// <summary>
        /// ftpPath plus "/UTF8". Zips are uploaded to this folder and listed from it.
        /// </summary>
        private string ftpFULLPath = string.Empty;         // 다운받을 파일이 있는 서버폴더 ID / UTF
        /// <summary>
        /// The login ID. It is used to build server paths and to strip prefixes when parsing listed
        /// file names.
        /// </summary>
        private string clientID = string.Empty;            // 클라이언트 ID
        /// <summary>
        /// Decides in StartFtp, worker_DoWork and the FTP event handlers whether the window uploads
        /// its own zip or downloads a server file and forwards progress. A fresh window has
        /// DATABACKUP, the first value.
        /// </summary>
        public enum DataProcessType { DATABACKUP, DATAIMPORT };               
        /// <summary>
        /// Full path of the local zip. Its name is stamped only with month and day, so repeated
        /// backups on the same day to the same folder reuse one name.
        /// </summary>
        private string LocalBackUpName = string.Empty;     // 생성하려는 압축파일명
        /// <summary>
        /// Read by worker_DoWork in import mode as the download target. The caller sets it.
        /// </summary>
        public string downLoadPath = string.Empty;         // 다운로드 될 폴더
        private string utf8Folder = "UTF8";
        // 백업 ftp관련변수/////
        private string ftpGetFileName = string.Empty;      // F_TP에서 다운받을 파일명
        /// <summary>
        /// Despite its name, this is a local path: a timestamped copy of the zip that is uploaded
        /// and then deleted after a successful transfer.
        /// </summary>
        private string remoteFileName = string.Empty;
        
        // 로컬 하드디스크에 백업 유형
        public RetunBackupType m_DataBackupType = RetunBackupType.HARDBACKUP;

        /// <summary>
        /// Result of FtpUtils.GetRequest. FTPGetFileList, CheckMaxFileCount and GetLimitDate return
        /// early when it is false.
        /// </summary>
        private bool bConnection;
        private FtpUtils ftp;
        /// <summary>
        /// Reset in StartFtp and set by the worker and the finish handler. Public so the caller can
        /// read the outcome.
        /// </summary>
        public bool backupSuccess;
        public DataProcessType processType;
        private BackgroundWorker worker;

        /// <summary>
        /// Takes the database folder to list and the default backup folder. User configs load only
        /// for a logged-in user, so m_cfgForm and m_cfgGrid stay null otherwise. The FTP values are
        /// then written to settings and read back, and the stored password is decrypted with
        /// GVar.CRYPT_KEY before use.
        /// </summary>
        public DataLCBackUpWindow(string dbPath, string backupPath)
        {
            InitializeComponent();
            if (GVar.LoginUser != null)
            {
                // Window_Closing and InitControls use m_cfgForm behind the same LoginUser check,
                // so they never touch it while it is null.
                this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
                this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
            }

            /*231211 백업서버정보 변경*/
            ServerInfo server = GVar.ServerData.GetServerByName("백업FTP");
            // The host changes only when the named server entry exists and has a host; otherwise
            // the field's initial value is kept.
            if (server != null && !string.IsNullOrEmpty(server.host))
            {
                ftpServerIP = server.host;
            }

            // The text box and m_dbPath start equal. FileCompression later builds copy sources
            // from txtDBPath.Text.
            this.m_dbPath = this.txtDBPath.Text = dbPath;
            this.m_backupPath = backupPath;

            /*FTP 설정 사용 231211*/
            if (Settings.Default.Ftp_PassWord == "" || Settings.Default.Ftp_PassWord != "<ENCRYPTED_FTP_PASSWORD>")
            {
                // Both branches store the current IP, ID and port and save them, so settings
                // always follow the host chosen above. Only this branch also stores a freshly
                // encrypted password.
                Settings.Default.Ftp_PassWord = Crypto.EncryptAES128("<FTP_PASSWORD>", GVar.CRYPT_KEY);
                Settings.Default.Ftp_IP = ftpServerIP;
                Settings.Default.Ftp_ID = ftpUserID;
                Settings.Default.Ftp_Port = ftpPort;
                Settings.Default.Save();
            }
            else
            {
                Settings.Default.Ftp_IP = ftpServerIP;
                Settings.Default.Ftp_ID = ftpUserID;
                Settings.Default.Ftp_Port = ftpPort;
                Settings.Default.Save();
            }

            /*FTP 접속은 암호화 해서 접속*/
            ftpServerIP = Settings.Default.Ftp_IP;
            ftpUserID = Settings.Default.Ftp_ID;
            // Settings hold the password encrypted with AES-128 under GVar.CRYPT_KEY. It is
            // decrypted once below, so FtpUtils receives the decrypted value.
            ftpPassword = Settings.Default.Ftp_PassWord;
            if (ftpPassword == string.Empty) ftpPassword = "<ENCRYPTED_FTP_PASSWORD>";
            ftpPassword = Crypto.DecryptAES128(ftpPassword, GVar.CRYPT_KEY);
            ftpPort = Settings.Default.Ftp_Port;
        }

        private MjLib.IConfigManager m_cfgForm, m_cfgGrid;

        private string m_dbPath, m_backupPath;

        /// <summary>
        /// Closes the window when InitControls fails, for example when the database folder is
        /// missing or form state can't be restored.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                this.Close();
                return;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Saves form state only for a logged-in user, matching the constructor's config loading.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (GVar.LoginUser != null)
            {
                GMod.WindowClosingCommon(this, this.m_cfgForm);
            }
        }

        private void rBtnHardDisk_Click(object sender, RoutedEventArgs e)
        {
            this.m_DataBackupType = RetunBackupType.HARDBACKUP;
        }

        private void rBtnServer_Click(object sender, RoutedEventArgs e)
        {
            this.m_DataBackupType = RetunBackupType.SERVERBACKUP;
        }

        /// <summary>
        /// Restores form state first, then fills the file list, then ticks the radio button
        /// matching the current mode. It returns false as soon as either of the first two steps
        /// fails.
        /// </summary>
        private bool InitControls()
        {
            if (GVar.LoginUser != null)
            {
                // 폼 상태 불러오기
                if (!GMod.WindowLoadedCommon(this, this.m_cfgForm))
                {
                    return false;
                }
            }

            if (!this.DBInformaion())
            {
                return false;
            }

            if(this.m_DataBackupType == RetunBackupType.HARDBACKUP)
            {
                this.rBtnHardDisk.IsChecked = true;
            }
            else if(this.m_DataBackupType == RetunBackupType.SERVERBACKUP)
            {
                this.rBtnServer.IsChecked = true;
            }

            return true;
        }

        /// <summary>
        /// Fills lstAddonNew from m_dbPath and shows the backup folder and a file count. It returns
        /// false when the path is empty, the folder is missing, or any step throws.
        /// </summary>
        private bool DBInformaion()
        {

            try
            {
                if (this.m_dbPath.Length > 0 && Directory.Exists(this.m_dbPath))
                {
                    DirectoryInfo IOdi = new DirectoryInfo(this.m_dbPath);                 
                    // The list is cleared first, so calling this again doesn't duplicate entries.
                    this.lstAddonNew.Items.Clear();

                    foreach (FileInfo File in IOdi.GetFiles())
                    {
                        // This is a substring test, not an extension test: "main.mdb" and
                        // "mdb_copy.bak" both match.
                        if (File.Name.Contains("mdb"))
                        {
                            this.AddLog(File.Name);
                        }
                    }
                }
                else
                {
                    return false;
                }
                   

                this.txtBackupPath.Text = this.m_backupPath;

                this.lblDataCnt.Content = this.lstAddonNew.Items.Count + "개 데이터베이스 파일이 있습니다.";
                this.lstAddonNew.SelectedIndex = 0;
                this.lstAddonNew.ScrollIntoView(this.lstAddonNew.SelectedItem);
                this.lstAddonNew.Focus();
            }
            catch
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// Wraps a file name in a checkbox and appends it to the list. Names containing "post" in
        /// any case, such as "MyPost.mdb", start unchecked; all others start checked.
        /// </summary>
        private void AddLog(string logText)
        {
            CheckBox chk = new CheckBox();
            chk.Content = logText;

            if (!logText.ToLower().Contains("post"))
            {
                chk.IsChecked = true;
            }
            


            UpdateListboxUtil.AddListboxItem(this.lstAddonNew, chk);
            // Keeps the newest entry visible. The item just added is always the last one, so the
            // index is valid.
            this.lstAddonNew.ScrollIntoView(this.lstAddonNew.Items[this.lstAddonNew.Items.Count - 1]);

        }

        /// <summary>
        /// Lets the user pick an existing folder; the new-folder button is hidden. The chosen path
        /// goes into txtBackupPath, which FileCompression and btnStart_Click use as the backup
        /// folder.
        /// </summary>
        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            string _backupPath = string.Empty;
            try            
            {
                System.Windows.Forms.FolderBrowserDialog _dialog = new System.Windows.Forms.FolderBrowserDialog();
                _dialog.Description = "데이터베이스 백업경로설정";
                _dialog.ShowNewFolderButton = false;
                _dialog.ShowDialog();
                _backupPath = _dialog.SelectedPath;
                this.txtBackupPath.Text = _backupPath;
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
            }
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            
            // Local mode zips straight into the backup folder. Server mode needs a web login and
            // refuses demo users before StartFtp runs.
            if(this.m_DataBackupType == RetunBackupType.HARDBACKUP)
            {
                if (MsgBox.ShowYesNo(this, this.txtBackupPath.Text + "로 데이터를 백업하시겠습니까?" + "\n안전한 데이터 보관을 위하여 백업을 권장합니다.", ApplicationDetails.ProductName, false) == MessageBoxResult.Yes)
                {
                    /*압축에 성공하면*/
                    if (this.FileCompression())
                    {
                        // The last-used path is remembered only when the folder exists.
                        // FileCompression creates it, so this normally holds after a successful
                        // zip.
                        if (Directory.Exists(this.txtBackupPath.Text))
                        {
                            Properties.Settings.Default.HardBackupLastPath = this.txtBackupPath.Text;
                            Properties.Settings.Default.Save();
                        }

                        if (MsgBox.ShowYesNo(this, "백업이 완료되었습니다.\n" + "백업된 폴더를 지금 열어 확인 하시겠습니까?", ApplicationDetails.ProductName, false) == MessageBoxResult.Yes)
                        {
                            System.Diagnostics.Process.Start(this.txtBackupPath.Text);
                        }                    
                        
                        // For a window shown with ShowDialog, setting DialogResult closes it and
                        // returns true to the caller.
                        this.DialogResult = true; 
                    }
                }
            }
            else
            {                
                if (MsgBox.ShowYesNo(this, "데이터를 압축후 서버로 전송하시겠습니까?", ApplicationDetails.ProductName, false) == MessageBoxResult.Yes)
                {
                    // 데모유져 체크        
                    if (!GVar.License.IsDemoUser)
                    {

                        //웹실행.
                        LoginWebWindow dlg = new LoginWebWindow();
                        dlg.Owner = this;
                        if (dlg.ShowDialog() != true)
                        {
                            return;
                        }
                        // The login ID names the user's folder on the FTP server.
                        StartFtp(dlg.MembInfo.LoginID);
                        //웹실행 END.
                    }
                    else
                    {
                        MjLib.MsgBox.ShowInformation(this, "데모유저에게는 지원하지 않는 기능입니다.", MjLib.ApplicationDetails.ProductName);
                        return;
                    }
                }               
            }
            this.Focus();
        }

        /// <summary>
        /// Copies each checked file into a fresh temp folder, zips that folder into
        /// LocalBackUpName, and removes the temp folder. It returns false when the list is empty,
        /// nothing is checked, or any step throws; exceptions are reported through
        /// GMod.ExceptionCommon.
        /// </summary>
        private bool FileCompression()
        {
            try
            {
                if(this.lstAddonNew.Items.Count == 0)
                {
                    return false;
                }
                
                this.pathTemp = this.txtBackupPath.Text + "\\" + "temp\\";
                // With backup folder "D:\Bk", the name is "D:\Bk\DBS" plus four digits (month then
                // day), the product name and ".zip".
                this.LocalBackUpName = this.txtBackupPath.Text + "\\" + "DBS" + System.DateTime.Now.ToString("MMdd") + MjLib.ApplicationDetails.ProductName + ".zip";
                                              
                if (!Directory.Exists(this.pathTemp))
                {
                    Directory.CreateDirectory(this.pathTemp);
                }
                else
                {
                    // Clearing leftovers matters because File.Copy below doesn't overwrite, and a
                    // file left from an earlier run would make it throw.
                    Directory.Delete(this.pathTemp, true);
                    Directory.CreateDirectory(this.pathTemp);
                }

                if (!Directory.Exists(this.txtBackupPath.Text))
                {
                    Directory.CreateDirectory(this.txtBackupPath.Text);
                }

                // fileList holds the full temp paths of this run's copies. CompressFolder zips
                // only files found in it.
                fileList.Clear();               
                foreach (object o in lstAddonNew.Items)
                {
                    CheckBox info = (CheckBox)o;
                    if (info.IsChecked == true)
                    {
                        System.IO.File.Copy(this.txtDBPath.Text + "\\" + info.Content.ToString(), pathTemp + info.Content.ToString());
                        fileList.Add(pathTemp + info.Content.ToString());
                    }
                }
                // When nothing is checked, the empty temp folder remains until the next run clears
                // it.
                if (fileList.Count == 0) return false;              

                this.Cursor = System.Windows.Input.Cursors.Wait;
                //압축
                CreateSample(LocalBackUpName, pathTemp);

                if (Directory.Exists(this.pathTemp))
                {
                    Directory.Delete(this.pathTemp, true);
                }
            
                // 커서 원복
                this.Cursor = System.Windows.Input.Cursors.Arrow;

                return true;
            }
            catch (Exception ex)
            {
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                GMod.ExceptionCommon(ex, true);
                return false;
            }
        }

        private void chkAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (object o in lstAddonNew.Items)
            {
                CheckBox info = (CheckBox)o;
                info.IsChecked = this.chkAll.IsChecked;
            }
        }
        
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        // 압축230725
        public void CreateSample(string outPathname, string folderName)
        {
            ZipOutputStream ZipStream = new ZipOutputStream(File.Create(outPathname));

            // Level 6 sits in the middle of the 0 (store only) to 9 (best) range.
            ZipStream.SetLevel(6);  //0 - store only to 9 - means best compression

            int folderOffset = folderName.Length + (folderName.EndsWith("\\") ? 0 : 1);

            CompressFolder(folderName, ZipStream, folderOffset);

            ZipStream.IsStreamOwner = true;	// Makes the Close also Close the underlying stream
            ZipStream.Close();
        }

        /// <summary>
        /// Recursively adds every file under path that appears in fileList, using the same offset
        /// at each depth so nested entries keep their relative folder. Each call resets the
        /// progress bar to the range 0 to fileList.Count; in server mode the FTP size event later
        /// changes the maximum to the transfer size.
        /// </summary>
        private void CompressFolder(string path, ZipOutputStream zipStream, int folderOffset)
        {
            string[] files = Directory.GetFiles(path);

            // 로컬 압축 startMax
            UpdateProgressUtil.SetValue(this.m_totalProgressBar, 0);
            UpdateProgressUtil.SetMaximum(this.m_totalProgressBar, this.fileList.Count);
            
            foreach (string filename in files)
            {
                // This is an exact string match. It works because both sides are built from the
                // same pathTemp prefix.
                if (fileList.Contains(filename))
                {
                    FileInfo fi = new FileInfo(filename);
                    // Make the name in zip based on the folder
                    string entryName = filename.Substring(folderOffset);

                    // Remove drive from name
                    entryName = ZipEntry.CleanName(entryName);
                    ZipEntry newEntry = new ZipEntry(entryName);

                    // Can set size, and therefore compression method, but this is safe
                    newEntry.DateTime = fi.LastWriteTime;
                    newEntry.Size = fi.Length;

                    zipStream.PutNextEntry(newEntry);

                    // Zip the file in buffered chunks
                    // the "using" will close the stream even if an exception occurs
                    byte[] buffer = new byte[4096];
                    using (FileStream streamReader = File.OpenRead(filename))
                    {
                        StreamUtils.Copy(streamReader, zipStream, buffer);
                    }
                    zipStream.CloseEntry();
                }
            }

            // Subfolders are visited after the folder's own files.
            string[] folders = Directory.GetDirectories(path);
            foreach (string folder in folders)
            {
                CompressFolder(folder, zipStream, folderOffset);
            }
        }

        //파일 FTP를 이용한 백업
        public void StartFtp(string loginID)
        {
            this.backupSuccess = false;
            // A new FtpUtils per call means the handlers attached below are never added twice to
            // the same object.
            ftp = new FtpUtils(ftpServerIP, ftpUserID, ftpPassword, ftpPort);

            // For login "abc" this gives "BK/abc" and "BK/abc/UTF8".
            ftpPath = "BK/" + loginID;
            ftpFULLPath = "BK/" + loginID + "/" + utf8Folder;
            clientID = loginID;

            // 커서
            this.Cursor = System.Windows.Input.Cursors.Wait;

            string outMsg = "서버에 접속되어 있지 않습니다!";

            if (!ftp.CheckFtpDir(ftpPath, loginID + "/" + utf8Folder))
            {
                //사용자 폴더가 없으면 만들어 줌
                ftp.MakeDir(ftpFULLPath);
            }


            // GetRequest writes a reason into outMsg. "service" means the user isn't a subscriber
            // to the server backup; any other text is appended to the generic not-connected
            // message.
            this.bConnection = ftp.GetRequest(ftpPath, ref outMsg);

            //서버 접속여부 확인
            if (!bConnection)
            {
                if(outMsg == "service")
                {
                    outMsg = "죄송합니다. 서버백업 서비스 가입자가 아닙니다.\n전화 1500-0000 으로 문의하세요.";
                }
                else
                {
                    outMsg = "서버에 접속되어 있지 않습니다! " + outMsg;
                }
                

                // 커서 원복
                this.Cursor = System.Windows.Input.Cursors.Arrow;

                MsgBox.ShowInformation(this, outMsg, ApplicationDetails.ProductName);

                return;
            }

            // IsOverLimitDate shows its own message, so this branch only restores the cursor.
            if (!IsOverLimitDate())
            {
                // 커서 원복
                this.Cursor = System.Windows.Input.Cursors.Arrow;

                return;
            }

            if (this.processType == DataProcessType.DATABACKUP)
            {
                // 커서
                this.Cursor = System.Windows.Input.Cursors.Wait;

                // The wait dialog is closed on both the failure and the success path below.
                WaitDialog dlg = new WaitDialog(this, "데이터 압축중입니다. 잠시만 기다려주세요...");

                //압축은 보류 자료가 없는 경우에는 노 체크 됨
                if (!this.FileCompression())
                {
                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, 0);

                    // 커서 원복
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    dlg.Close();
                    return;
                }

                dlg.Close();

                //파일 갯수 제한
                if (!CheckMaxFileCount())
                {
                    // 커서 원복
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    return;
                }

                // With backup folder "D:\Bk" and client "abc", this gives "D:\Bk\abc_" plus the
                // eight-digit yyMMddHH stamp, the product name and ".zip". CheckMaxFileCount reads
                // that stamp back as eight characters after the client prefix.
                this.remoteFileName = this.txtBackupPath.Text + "\\" + this.clientID + "_" + System.DateTime.Now.ToString("yyMMddHH") + MjLib.ApplicationDetails.ProductName + ".zip";

                if (!System.IO.File.Exists(this.LocalBackUpName))
                {
                    // 커서 원복
                    this.Cursor = System.Windows.Input.Cursors.Arrow;

                    MjLib.MsgBox.ShowInformation(this, "[" + this.LocalBackUpName + "] 파일을 찾을 수 없습니다.", MjLib.ApplicationDetails.ProductName);

                    return;
                }
                 
                // The upload copy is taken from the zip FileCompression made. The backup stops
                // above when compression fails, so only a zip made in this run is sent.
                System.IO.File.Copy(this.LocalBackUpName, this.remoteFileName, true);

                ftp.ftpDNTotalSizeEvt += ftp_ftpDNTotalSizeEvt;
                ftp.ftpDNRcvSizeEvt += ftp_ftpDNRcvSizeEvt;
                ftp.ftpDNFinishEvt += ftp_ftpDNFinishEvt;

                

                worker = new BackgroundWorker();

                worker.WorkerReportsProgress = true;
                worker.WorkerSupportsCancellation = true;

                worker.DoWork += worker_DoWork;

                // RunWorkerAsync returns at once, so the cursor reset at the end runs before the
                // transfer finishes. Completion arrives through ftp_ftpDNFinishEvt.
                worker.RunWorkerAsync();
            }
            else
            {
                // FTPGetFileList fills ftpGetFileName with a listing entry that still carries the
                // "UTF8/" prefix, so worker_DoWork can prefix it with "BK/<clientID>/".
                this.ftpGetFileName = string.Empty;

                if (FTPGetFileList(ref ftpGetFileName))
                {
                    ftp.ftpDNTotalSizeEvt += ftp_ftpDNTotalSizeEvt;
                    ftp.ftpDNRcvSizeEvt += ftp_ftpDNRcvSizeEvt;
                    ftp.ftpDNFinishEvt += ftp_ftpDNFinishEvt;

                    worker = new BackgroundWorker();

                    worker.WorkerReportsProgress = true;
                    worker.WorkerSupportsCancellation = true;

                    worker.DoWork += worker_DoWork;

                    worker.RunWorkerAsync();
                }                
            }

            // 커서 원복
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        //FTP 다운로드 이벤트 설정
        public delegate void FTPDownloadTotalSizeHandle(long totalSize);
        /// <summary>
        /// These events re-raise the FtpUtils progress and finish events in import mode, so the
        /// window's owner can show download progress.
        /// </summary>
        public event FTPDownloadTotalSizeHandle ftpDNTotalSizeEvt;

        public delegate void FTPDownloadReceivedSizeHandle(int RcvSize);
        public event FTPDownloadReceivedSizeHandle ftpDNRcvSizeEvt;

        public delegate void FTPDownloadFinished(bool bSuccess);
        public event FTPDownloadFinished ftpDNFinishEvt;
        /// <summary>
        /// Total transfer size taken from the size event. The finish handler uses it to fill the
        /// bar on success.
        /// </summary>
        private int i_totalSize;
        /// <summary>
        /// FtpUtils may raise this off the UI thread, so every UI step goes through
        /// Dispatcher.Invoke. On a successful backup it disposes the worker, fills the bar,
        /// confirms, deletes the upload copy and closes the window; on failure it only reports and
        /// resets the bar. In import mode it stores the result and forwards it.
        /// </summary>
        void ftp_ftpDNFinishEvt(bool bSuccess)
        {
            if (this.processType == DataProcessType.DATABACKUP)
            {
                this.backupSuccess = bSuccess;

                if (backupSuccess)
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
                    {
                        worker.Dispose();
                        UpdateProgressUtil.SetValue(this.m_totalProgressBar, this.i_totalSize);

                        MsgBox.ShowInformation(this, "데이터 전송이 완료되었습니다.", ApplicationDetails.ProductName);

                    }));

                    #region 원격파일 삭제
                    // Only the timestamped upload copy is removed. The zip at LocalBackUpName
                    // stays in the backup folder.
                    if (File.Exists(remoteFileName))
                    {
                        File.Delete(remoteFileName);
                    }
                    #endregion

                    this.backupSuccess = true;
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
                    {
                        this.Close();

                    }));
                }
                else
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
                    {


                        MsgBox.ShowInformation(this, "데이터 전송이 실패하였습니다.", ApplicationDetails.ProductName);
                        UpdateProgressUtil.SetValue(this.m_totalProgressBar, 0);

                    }));
                }
            }
            else
            {
                this.backupSuccess = bSuccess;

                if (this.ftpDNFinishEvt != null)
                    this.ftpDNFinishEvt(this.backupSuccess);
            }
        }

        /// <summary>
        /// Runs on a worker thread and only calls FtpUtils, with no direct UI access. Progress and
        /// completion come back through the FtpUtils events.
        /// </summary>
        void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (ftp == null)
            {
                return;
            }

            if (this.processType == DataProcessType.DATABACKUP)
            {
                //ftpFULLPath에 ID/UTF8 이 포함되어 있음 주의
                this.backupSuccess = ftp.Upload(ftpFULLPath, this.remoteFileName, "", true);
            }
            else
            {
                backupSuccess = this.ftp.Download(downLoadPath, "BK/" + clientID + "/" + this.ftpGetFileName);
            }
        }
        /// <summary>
        /// Adds each received chunk to the bar's current value in backup mode, or forwards the
        /// chunk in import mode. Exceptions are swallowed, so a failed UI update can't reach
        /// FtpUtils.
        /// </summary>
        private void ftp_ftpDNRcvSizeEvt(int RcvSize)
        {
            try
            {
                if (this.processType == DataProcessType.DATABACKUP)
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
                    {

                        UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)this.m_totalProgressBar.Value + RcvSize);
                    }));
                }
                else
                {
                    if (this.ftpDNRcvSizeEvt != null)
                        this.ftpDNRcvSizeEvt(RcvSize);
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// The long total goes through a string into an int for the bar maximum and i_totalSize.
        /// </summary>
        private void ftp_ftpDNTotalSizeEvt(long totalSize)
        {
            try
            {
                if (this.processType == DataProcessType.DATABACKUP)
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
                    {

                        UpdateProgressUtil.SetMaximum(this.m_totalProgressBar, GMod.ConvertToInt(totalSize.ToString()));

                        this.i_totalSize = GMod.ConvertToInt(totalSize.ToString());
                    }));
                }
                else
                {
                    if (this.ftpDNTotalSizeEvt != null)
                        this.ftpDNTotalSizeEvt(totalSize);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Lists the client's UTF8 folder and builds a table of zip entries with name, date, size
        /// and the raw listing entry. With no rows it shows a message and leaves the name
        /// unchanged; with one row it picks that entry; with several it lets the user choose in
        /// DataListWindow. It returns false only when not connected.
        /// </summary>
        private bool FTPGetFileList(ref string ftpGetFileName)
        {
            if (!bConnection)
            {
                return false;
            }

            // 폴더에 파일리스트 가져오기
            string[] ftpFileList;
            bool DirExists = false;
            System.Data.DataTable dt = new System.Data.DataTable();
            DataColumn dc;
            dc = new DataColumn("name", typeof(string));
            dt.Columns.Add(dc);
            dc = new DataColumn("date", typeof(string));
            dt.Columns.Add(dc);
            dc = new DataColumn("size", typeof(string));
            dt.Columns.Add(dc);
            dc = new DataColumn("fullpath", typeof(string));
            dt.Columns.Add(dc);

            ftpFileList = ftp.GetFileList(this.ftpFULLPath, ref DirExists);

            // A missing folder or a null listing still returns true, leaving ftpGetFileName as it
            // was.
            if (ftpFileList == null || !DirExists)
            {
                return true;
            }            

            DateTime updateDate;
            foreach (string iFileList in ftpFileList)
            {
                //파일 확장자
                if (iFileList.Length > 4 && iFileList.Substring(iFileList.Length - 4, 4).ToUpper() == ".ZIP"

                    && ftpFileList.Contains<string>(iFileList) == true)
                {
                    
                    DataRow dr = dt.NewRow();
                    // "UTF8/abc_x.zip" is shown as "abc_x.zip"; fullpath keeps the prefixed form
                    // for the download path.
                    dr["name"] = iFileList.Replace(this.utf8Folder + "/", "");


                    updateDate = new DateTime();
                    // updateDate stays at the DateTime default when GetFilesInfo leaves it unset.
                    ftp.GetFilesInfo("BK/" + clientID + "/" + iFileList, ref updateDate);

                    dr["date"] = updateDate.ToString("yyyy-MM-dd HH시 mm분");


                    long size;
                    size = this.ftp.GetFileSize("BK/" + clientID + "/" + iFileList);
                    // The value returned by GetFileSize is shown with thousands separators and a
                    // "Kb" label.
                    dr["size"] = string.Format("{0:#,##0}", size) + " Kb";
                    dr["fullpath"] = iFileList;

                    dt.Rows.Add(dr);
                }
            }

            if (dt.Rows.Count == 0)
            {
                MjLib.MsgBox.ShowInformation(this, "서버에 보관된 파일이 없습니다.", MjLib.ApplicationDetails.ProductName);
            }
            else if (dt.Rows.Count == 1)
            {
                ftpGetFileName = dt.Rows[0]["fullpath"].ToString();
            }
            else
            {
                DataListWindow dlg = new DataListWindow();
                dlg.m_dtTable = dt;
                dlg.ShowDialog();
                ftpGetFileName = dlg.selectedfileName;
            }

            return true;
        }

        //서버에 압축된 파일을 업로드 할때 클라이언트 당 5개 이상의 파일이 있으면 가장 오래된 파일을 삭제 한다.
        private bool CheckMaxFileCount()
        {
            if (!bConnection)
            {
                return false;
            }

            try
            {
                string oldRemoteFileName = string.Empty;

                // 클라이언트 ID 폴더에 파일리스트 가져오기
                string[] ftpFileList;
                bool DirExists = false;

                ftpFileList = ftp.GetFileList(this.ftpFULLPath, ref DirExists);

                if (ftpFileList == null || !DirExists)
                {
                    return true;
                }

                string chkList;
                int iFileCount = 0;

                foreach (string iFileList in ftpFileList)
                {
                    if (iFileList.Length > 4 && iFileList.Substring(iFileList.Length - 4, 4).ToUpper() == ".ZIP"
                            && ftpFileList.Contains<string>(iFileList) == true)
                    {

                        chkList = "BK/" + this.clientID + "/" + iFileList;
                        iFileCount++;

                        // The first zip seen seeds the oldest candidate.
                        if (oldRemoteFileName == string.Empty)
                        {
                            oldRemoteFileName = chkList;
                        }
                        else
                        {
                            // oldRemoteFileName carries the "BK/<clientID>/" prefix and the
                            // listing entry doesn't, so different prefixes are stripped before
                            // taking the stamp.
                            var value = oldRemoteFileName.Replace("BK/" + this.clientID + "/" + this.utf8Folder + "/" + this.clientID + "_", "").Substring(0, 8);
                            var value2 = iFileList.Replace(this.utf8Folder + "/" + this.clientID + "_", "").Substring(0, 8);
                            
                            if (value.CompareTo(value2) > 0)
                            {
                                oldRemoteFileName = chkList;
                            }
                        }
                    }
                }

                if (oldRemoteFileName != string.Empty && iFileCount >= this.max_backup_count)
                {
                    ftp.DeleteFTP(oldRemoteFileName);
                }
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
                return false;
            }

            return true;
        }

        //사용기한체크
        private bool IsOverLimitDate()
        {        
            #region 사용기한 체크                        

            string limitDate = string.Empty;

            limitDate = GetLimitDate();

            //기한 확인용 현재시각은 네트워크 시간으로 가져옴
            DateTime dtCurrent = DateTimeUtil.GetNetworkTimeSafe(false);

            // An empty limitDate from GetLimitDate fails this parse, so a missing limit file also
            // stops the upload.
            if (!IsDate(limitDate) || !IsDate(dtCurrent.ToString()))
            {
                MsgBox.ShowInformation(this, "사용기한 정보를 알 수 없습니다. 문의전화: 1500-0000", ApplicationDetails.ProductName);
                return false;
            }

            System.DateTime limitdateD = System.DateTime.Parse(limitDate);

            TimeSpan diffDateTime = dtCurrent - limitdateD;

            // The limit parses as midnight at the start of its day, and Days stays 0 until 24
            // hours have passed. So the whole limit day is still allowed, and blocking starts at
            // the next midnight.
            if (diffDateTime.Days > 0)
            {
                MsgBox.ShowInformation(this, "사용기한이 지났습니다.\n" +
                                "사용기한은 " + limitdateD.ToString("yyyy년 MM월 dd일") + "까지 입니다.\n\n" +
                                "문의전화: 1500-0000", ApplicationDetails.ProductName);
                return false;
            }

            // This counts calendar days, so on the limit day itself the difference is 0 and the
            // warning shows.
            if (((limitdateD.Date - dtCurrent.Date).Days <= 10))
            {
                MsgBox.ShowInformation(this, "사용기한이 얼마남지 않았습니다.\n" +
                                "사용기한은 " + limitdateD.ToString("yyyy년 MM월 dd일") + "까지(기한 당일 사용가능) 입니다.\n\n" +
                                "문의전화: 1500-0000", ApplicationDetails.ProductName);
            }

            #endregion

            return true;
        }

        private bool IsDate(string date)
        {
            DateTime parseDate;

            if (DateTime.TryParse(date, out parseDate))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Scans the listing of BK/&lt;clientID&gt; for an entry of the form
        /// "&lt;clientID&gt;/date_YYMMDD.txt" and turns it into "20YY-MM-DD". It returns an empty
        /// string when not connected, when nothing matches, or on any exception.
        /// </summary>
        private string GetLimitDate()
        {
            if (!bConnection)
            {
                return string.Empty;
            }            

            string limitDate = string.Empty;
            bool DirExists = false;
            string[] filesInDir;

            try
            {
                // FTP 서버 폴더의 정보를 가져온다.
                filesInDir = ftp.GetFileList(this.ftpPath, ref DirExists);

                if (filesInDir == null || DirExists == false)
                    return limitDate;

                foreach (string fileName in filesInDir)
                {
                    // After the client ID is removed, "/date_YYMMDD.txt" remains. The Length > 6
                    // check keeps Substring(1, 5) in range before "date_" is tested.
                    if (fileName.Replace(clientID, "").Length > 6)
                    {
                        if (fileName.Contains(clientID) && fileName.Replace(clientID, "").Substring(1, 5) == "date_")
                        {
                            // "date_YYMMDD.txt" becomes "20YYMMDD". Inserting at index 4 and then
                            // at index 7 gives "20YY-MM-DD", which DateTime.Parse accepts.
                            limitDate = fileName.Replace(clientID + "/date_", "20").Replace(".txt", "");
                            limitDate = limitDate.Insert(4, "-").Insert(7, "-");
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
                return string.Empty;
            }

            return limitDate;
        }
    }
}

/*
 * Lets an operator, after entering a fixed password, pick a local file, compress it into a zip
 * beside the original and upload that zip over FTP to the as_files directory, with at most 20
 * uploads a day. Window_Loaded calls InitControls to show only the password panel and set the FTP
 * connection values; btnSel_Click then reveals the file panel, and OpenFile fills txtPath.
 * btnSend_Click checks the daily counter, names and builds the zip with CreateSample, and hands it
 * to AsFileUpload, which validates it, probes the server and starts a BackgroundWorker. The
 * outcome arrives through the FtpUtils finish event, whose handler updates the counter and closes
 * the window on success.
 */
#region ASFileUploadWindow

using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using J3Main.Modules;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// AS 파일 전송
    /// </summary>
    public partial class ASFileUploadWindow : Window
    {
        private string sTxtPathFileName = string.Empty;
        /// <summary>
        /// Generated zip name, set in btnSend_Click and passed to AsFileUpload, where it appears in
        /// the extension error message.
        /// </summary>
        private string sFileName = string.Empty;
        private string ftpPath = "as_files\\";
        /// <summary>
        /// Full path of the generated zip, in the same folder as the selected file; worker_DoWork
        /// reads this field rather than a parameter, so it must be set before the worker starts.
        /// </summary>
        private string sFilePath = string.Empty;

        /// <summary>
        /// Today's upload count read in btnSend_Click; the finish handler writes iCnt + 1 back, so
        /// the value must stay as read between send and completion.
        /// </summary>
        int iCnt = 0;
        /// <summary>
        /// Result of the last upload as reported by the finish event.
        /// </summary>
        bool backupSuccess = false;

        /// <summary>
        /// Created anew in each AsFileUpload call, so the finish handler is attached to a fresh
        /// instance every send; cleared to null when the server probe fails.
        /// </summary>
        private FtpUtils m_UtilFtp;

        private string m_sFtpServerIP = "";
        private string m_sFtpUserID = "";
        private string m_sFtpPassword = "";
        private string m_sFtpPort = "";
        /// <summary>
        /// Value the progress bar is set to when an upload succeeds.
        /// </summary>
        private int i_totalSize = 0;

        /// <summary>
        /// Runs the blocking upload off the UI thread; disposed by the finish handler on the UI
        /// thread.
        /// </summary>
        private System.ComponentModel.BackgroundWorker worker;

        public ASFileUploadWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 창 제어
        /// </summary>
        private bool InitControls()
        {
            // Start state: only the password panel and select button are visible; file, progress
            // and send controls appear after btnSel_Click accepts the password.
            dplFile.Visibility = Visibility.Hidden;
            dplProgress.Visibility = Visibility.Hidden;
            dplPassword.Visibility = Visibility.Visible;
            btnSel.Visibility = Visibility.Visible;
            btnSend.Visibility = Visibility.Hidden;   // 2020-10-19

            // The FTP host comes from the global web URL setting; the credentials and port 21 are
            // fixed here and used when AsFileUpload constructs FtpUtils.
            m_sFtpServerIP = GVar.WEB_WWW_RALNETIA_URL;
            m_sFtpUserID = "<FTP_USER_ID>";
            m_sFtpPassword = "<FTP_PASSWORD>";
            m_sFtpPort = "21";

            return true;
        }

        #region [이벤트]

        /// <summary>
        /// 창 로드완료시
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!this.InitControls())
            {
                this.Close();
                return;
            }
            // Focus goes to the password box so the user can type and press Enter, which
            // txtPassword_KeyDown turns into a click on btnSel.
            this.txtPassWord.Focus();
        }
        #endregion

        /// <summary>
        /// 버튼-> 파일보기 버튼 ->클릭시
        /// </summary>
        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            this.OpenFile();
        }

        /// <summary>
        /// 버튼-> 전송 ->클릭시
        /// </summary>
        private void btnSend_Click(object sender, RoutedEventArgs e)
        {
            // Per-send state is reset so a retry after a failure starts from scratch.
            this.sFilePath = string.Empty;
            this.sFileName = string.Empty;
            string sDate = string.Empty;
            string sCount = string.Empty;
            string sOfficeName = string.Empty;

            this.iCnt = 0;

            this.sTxtPathFileName = string.Empty;

            // OpenFile writes txtPath only after a successful selection, so empty text means
            // nothing was chosen.
            if (this.txtPath.Text == string.Empty)
            {
                MsgBox.ShowInformation("선택된 파일이 없습니다.");
                return;
            }

            sDate = DateTime.Now.ToString("yyyyMMdd");
            // Counter is stored as "yyyyMMdd|count". Example: if the stored date equals today and
            // the count part is 5, iCnt becomes 5; a date from an earlier day resets it to 0, and
            // a value without '|' leaves it at 0.
            sCount = GVar.ConfigDB.GetValue("AS파일전송횟수", "");
            if (sCount != string.Empty)
            {
                string[] sLines = sCount.Split('|');
                if (sLines.Length > 1)
                {
                    if (sLines[0] == sDate)
                    {
                        this.iCnt = GMod.ConvertToInt(sLines[1]);
                    }
                    else
                    {
                        this.iCnt = 0;
                    }
                }
            }
            // Only uploads reported successful by the finish handler increase the stored count, so
            // twenty of those today block further sends.
            if (this.iCnt >= 20)
            {
                MsgBox.ShowInformation("하루 최대 20회까지 전송 가능합니다.");
                return;
            }


            // The wait cursor stays on until an error path below or the finish handler resets it.
            this.Cursor = Cursors.Wait;

            // {날짜}_{사업장이름}_{제품이름}
            sOfficeName = GVar.ConfigDB.GetValue("mjmemberid", "").ToString();
            // Without a configured member id the office's company name is used; spaces and the
            // listed punctuation are removed so it fits in a file name, e.g. "My Shop!" becomes
            // "MyShop".
            if (sOfficeName == string.Empty)
            {
                sOfficeName = GVar.Db.ExecuteScalar(
                    "SELECT comp_name FROM office WHERE code = "
                    + GVar.LoginUser.OfficeCode);
                sOfficeName = sOfficeName.Trim().Replace(" ", "").Replace("'", "").Replace("!", "").Replace("@", "").Replace("#", "").Replace("$", "").Replace("%", "").Replace("^", "").Replace("*", "").Replace("~", "").Replace("`", "").Replace(".", "");
            }

            // Example: sent at 14:05:09 from office "MyShop", the name is the date, then
            // "_140509_MyShop_", then the product name and ".zip"; sends in different seconds get
            // different names.
            this.sFileName = string.Format("{0}_{1}_{2}.zip",
                DateTime.Now.ToString("yyyyMMdd_HHmmss"),
                sOfficeName,
                ApplicationDetails.ProductName);

            // The zip is written next to the selected file, so that folder must be writable.
            this.sFilePath = Path.Combine(Path.GetDirectoryName(this.txtPath.Text), this.sFileName);

            this.sTxtPathFileName = System.IO.Path.GetFileName(this.txtPath.Text);

            var waitDialog = new WaitDialog(this, "AS 파일 전송중입니다.. 잠시만 기다려주세요...");

            // Runs on the UI thread and must finish before the upload starts, since the upload
            // reads the zip from disk. An exception here resets the wait cursor and closes the
            // wait dialog.
            try
            {
                CreateSample(this.sFilePath, Path.GetDirectoryName(this.txtPath.Text), this.txtPath.Text);
            }
            catch (Exception err)
            {
                MsgBox.ShowInformation(this, "AS 파일 전송에 실패했습니다.\n" + err.Message);
                this.Cursor = Cursors.Arrow;
                waitDialog.Close();
                return;
            }

            // A true result only means the worker was started; the real outcome comes later
            // through m_UtilFtp_ftpDNFinishEvt, which also restores the cursor.
            if (!this.AsFileUpload(this.sFilePath, this.sFileName))
            {
                MsgBox.ShowInformation(this, "AS 파일 전송에 실패했습니다.");
                this.Cursor = Cursors.Arrow;
                waitDialog.Close();

                return;
            }

            // The wait dialog closes as soon as the upload is started, not when it ends.
            waitDialog.Close();
        }

        /// <summary>
        /// AS 파일 업로드 -> ok
        /// </summary>
        private bool AsFileUpload(string sFilePath, string sFileName)
        {
            // The name built in btnSend_Click ends in ".zip", so that path passes; the comparison
            // is case-sensitive.
            string extension = System.IO.Path.GetExtension(sFilePath);

            
            if (extension != ".zip")
            {
                MsgBox.ShowInformation(this, "파일 전송은 .zip 파일만 가능합니다.\n\n" + sFileName);
                this.Cursor = Cursors.Arrow;
                return false;
            }
            
            System.IO.FileInfo file = new System.IO.FileInfo(sFilePath);
            // Limit is 100,000,000 bytes; a file of exactly that size is still accepted.
            long lSize = 100000000;

            if ((file.Length > lSize) || (file.Length < 0) )
            {
                MsgBox.ShowInformation(this, "파일의 용량이 커서 전송할수 없습니다.\n용량제한 : 100MB");
                this.Cursor = Cursors.Arrow;
                return false;
            }

            this.m_UtilFtp = new FtpUtils(this.m_sFtpServerIP, this.m_sFtpUserID, this.m_sFtpPassword, this.m_sFtpPort);


            // Reset on every call; worker_DoWork uploads into this same directory.
            this.ftpPath = "as_files\\";


            string sErr = string.Empty;

            // 해당 서버의 디렉토리 있는지 검사
            if (!m_UtilFtp.GetRequest_NoService(ftpPath, ref sErr))
            {
                // On probe failure the error text from FtpUtils is shown, the instance dropped and
                // no worker started.
                this.Cursor = Cursors.Arrow;
                MsgBox.ShowInformation(this, "서버에 접속하지 못하였습니다.\n" + sErr, ApplicationDetails.ProductName);
                this.Cursor = Cursors.Arrow;
                this.m_UtilFtp = null;
                return false;
            }

            // The handler is attached before the worker starts, so a completion raised during
            // Upload reaches it.
            this.m_UtilFtp.ftpDNFinishEvt += m_UtilFtp_ftpDNFinishEvt;

            this.worker = new System.ComponentModel.BackgroundWorker();
            this.worker.WorkerReportsProgress = true;
            this.worker.WorkerSupportsCancellation = true;
            this.worker.DoWork += worker_DoWork;
            // RunWorkerAsync returns at once; DoWork runs on a thread-pool thread.
            this.worker.RunWorkerAsync();

            return true;
        }

        /// <summary>
        /// 워커 -> FTP 업로드
        /// </summary>
        private void worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Skips the upload if the instance has been cleared before the worker ran.
            if (m_UtilFtp == null) return;
            // Upload blocks this worker thread; its result is not returned here but raised through
            // ftpDNFinishEvt.
            m_UtilFtp.Upload(this.ftpPath, sFilePath, System.Text.Encoding.GetEncoding("euc-kr"));
        }

        /// <summary>
        /// FTP 업로드 완료 이벤트
        /// </summary>
        void m_UtilFtp_ftpDNFinishEvt(bool bSuccess)
        {
            // This can run off the UI thread, so every control access below goes through
            // Dispatcher.Invoke, which waits until the UI thread has run the action.
            this.backupSuccess = bSuccess;

            if (bSuccess)
            {
                this.backupSuccess = true;

                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        this.Cursor = Cursors.Arrow;
                        this.worker.Dispose();
                        UpdateProgressUtil.SetValue(this.m_totalProgressBar, this.i_totalSize);
                        // Example: with iCnt 4 this stores today's date plus "|5"; since iCnt was
                        // reset to 0 for a new day, the first success of a day stores "|1".
                        GVar.ConfigDB.SetValue("AS파일전송횟수", DateTime.Now.ToString("yyyyMMdd") + "|" + (iCnt + 1).ToString());
                        MsgBox.ShowInformation(this, "AS 파일 전송에 성공했습니다.", ApplicationDetails.ProductName);
                    })
                );
                this.backupSuccess = true;
                
                // Closing happens in a second Invoke, after the first action, including the
                // success message call, has finished.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        this.Close();
                    })
                );
            }
            else
            {
                // On failure the window stays open with the file still selected, so send can be
                // pressed again; the counter is not increased.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        this.Cursor = Cursors.Arrow;
                        this.worker.Dispose();
                        MsgBox.ShowInformation(this, "데이터 전송이 실패하였습니다.", ApplicationDetails.ProductName);
                        UpdateProgressUtil.SetValue(m_totalProgressBar, 0);
                    })
                );   // 2020-10-19
            }
        }

        /// <summary>
        /// 파일압축해서 파일저장하기 -> 파일압축 -> ok
        /// </summary>
        private void CreateSample(string outPathname, string folderName, string sFileName)
        {
            // Builds a zip at outPathname holding just the file sFileName; folderName decides how
            // much of that file's path is cut off to form its entry name.
            FileStream fsOut = File.Create(outPathname);
            ZipOutputStream zipStream = new ZipOutputStream(fsOut);

            // Level 6 on SharpZipLib's 0 to 9 deflate scale.
            zipStream.SetLevel(6); // 압축방법

            // Example: folder "C:\data" (length 7, no trailing backslash) gives offset 8, so
            // "C:\data\log.txt" becomes entry "log.txt"; a root folder "C:\" gives offset 3.
            int folderOffset = folderName.Length + (folderName.EndsWith("\\") ? 0 : 1);

            // one file choose.
            CompressFile(sFileName, zipStream, folderOffset);


            // With IsStreamOwner true, Close also closes fsOut, so the zip is complete on disk
            // before AsFileUpload reads its length.
            zipStream.IsStreamOwner = true; // false로 변경시 오류발생
            zipStream.Close();
        }

        /// <summary>
        /// 파일압축해서 파일저장하기 (폴더에 대하여 압축) -> ok
        /// </summary>
        private void CompressFolder(string path, ZipOutputStream zipStream, int folderOffset)
        {
            // Walks path and its subfolders recursively and adds only the file whose full path
            // equals txtPath.Text, naming the entry relative to folderOffset as CompressFile does.
            string[] files = Directory.GetFiles(path);

            // The progress bar is reset to 0 of 1 on every call, including each recursive one.
            UpdateProgressUtil.SetValue(this.m_totalProgressBar, 0);
            UpdateProgressUtil.SetMaximum(this.m_totalProgressBar, 1); // 디폴트 1개

            foreach (string filename in files)
            {
                // Exact string comparison, so a match needs txtPath.Text in the same form as the
                // paths Directory.GetFiles returns.
                if (this.txtPath.Text.Equals(filename))
                {
                    FileInfo fi = new FileInfo(filename);

                    string entryName = filename.Substring(folderOffset); // Makes the name in zip based on the folder
                    entryName = ZipEntry.CleanName(entryName); // Removes drive from name and fixes slash direction
                    ZipEntry newEntry = new ZipEntry(entryName);
                    newEntry.DateTime = fi.LastWriteTime; // Note the zip format stores 2 second granularity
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

            string[] folders = Directory.GetDirectories(path);
            foreach (string folder in folders)
            {
                this.CompressFolder(folder, zipStream, folderOffset);
            }
        }

        /// <summary>
        /// 파일압축해서 파일저장하기 (단일 파일에 대하여 압축) -> ok
        /// </summary>
        private void CompressFile(string filename, ZipOutputStream zipStream, int folderOffset)
        {
            // Adds one entry for filename, stamped with its last write time and length, and
            // streams its bytes into the zip in 4096-byte chunks.
            FileInfo fi = new FileInfo(filename);

            // Substring throws if folderOffset exceeds the path length; btnSend_Click passes the
            // file's own directory, so the offset lands at the start of the file name.
            string entryName = filename.Substring(folderOffset); // Makes the name in zip based on the folder
            entryName = ZipEntry.CleanName(entryName); // Removes drive from name and fixes slash direction

            ZipEntry newEntry = new ZipEntry(entryName);
            newEntry.DateTime = fi.LastWriteTime; // Note the zip format stores 2 second granularity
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


        #region [이벤트]

        /// <summary>
        /// ESC버튼 클릭시
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        # region [메소드]

        /// <summary>
        /// OpenDialog를 띄운다. -> ok
        /// </summary>
        private bool OpenFile()
        {
            // Returns true only when a file was chosen and exists; on cancel, a missing file or an
            // exception it returns false and txtPath keeps its previous text.
            try
            {
                Microsoft.Win32.OpenFileDialog oOpenFileDialog = new Microsoft.Win32.OpenFileDialog();

                oOpenFileDialog.Title = "AS 파일 선택"; // 창 이름 
                bool? result = oOpenFileDialog.ShowDialog();
                // ShowDialog yields null or false when the dialog is dismissed without a choice.
                if (result == false || result == null)
                {
                    return false;
                }
                if (!File.Exists(oOpenFileDialog.FileName))
                {
                    MsgBox.ShowInformation(this, "파일을 찾을 수 없습니다.", MjLib.ApplicationDetails.ProductName);
                    return false;
                }

                this.txtPath.Text = oOpenFileDialog.FileName;
            }
            catch (Exception err)
            {
                MsgBox.ShowInformation(err.Message);
                return false;
            }
            return true;
        }

        private void btnSel_Click(object sender, RoutedEventArgs e)
        {
            // The entered text must match a fixed value; on a match the password panel gives way
            // to the file and progress panels and the send button.
            if (this.txtPassWord.Password != "<ADMIN_PASSWORD>")
            {
                MsgBox.ShowInformation(this, "비밀번호가 일치하지 않습니다.", MjLib.ApplicationDetails.ProductName);
                return;
            }

            this.dplFile.Visibility = Visibility.Visible;
            this.dplProgress.Visibility = Visibility.Visible;
            this.dplPassword.Visibility = Visibility.Hidden;
            this.btnSel.Visibility = Visibility.Hidden;
            this.btnSend.Visibility = Visibility.Visible;

            this.txtPath.Focus();
        }

        private void txtPath_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }
        
        private void txtPassword_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter with a non-empty password acts as a click on btnSel; Enter on an empty box is
            // ignored and left unhandled.
            if (this.txtPassWord.Password != string.Empty)
            {
                if (e.Key == Key.Return)
                {
                    ControlsUtil.PerformClick(this.btnSel);
                    e.Handled = true;
                }
            }
        }

        #endregion

        #endregion
    }
}

#endregion

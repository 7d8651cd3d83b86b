/*
 * Restores the local database folder from a ZIP backup, either one the user picks on disk or one
 * downloaded from the server after a web login. The start button branches on the radio buttons:
 * local mode extracts the chosen archive straight into the DBS folder, while server mode opens a
 * login window and hands the download to a DataLCBackUpWindow. That window reports progress and
 * completion through three events, which this window marshals onto its dispatcher to drive one
 * progress bar. In auto mode the finish handler then extracts the downloaded file with the same
 * ExtractZipFile routine. ChangeContent rebuilds the guide text and layout whenever the mode or
 * path changes.
 */
using MjLib;
using MjWpfForms;
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression;
using System.Windows.Threading;
using J3Main.Modules;
using DevExpress.Xpf.Grid;
using Microsoft.Win32;
using MjLib.DB;

namespace J3Main
{
    /// <summary>
    /// DataLCDownWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DataLCDownWindow : Window
    {

        private IConfigManager m_cfgForm;

        /// <summary>
        /// Kept with a trailing backslash so that appending standardFile gives a file path, e.g.
        /// "c:\백업\" + "DBSDOWN.ZIP" → "c:\백업\DBSDOWN.ZIP".
        /// </summary>
        private string standardPath = @"c:\백업\";
        private string standardFile = @"DBSDOWN.ZIP";

        /// <summary>
        /// Holds the server transfer window from the start of a download until the finish handler
        /// closes it and sets it back to null.
        /// </summary>
        private DataLCBackUpWindow win = null;
 


        public DataLCDownWindow()
        {
            this.InitializeComponent();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            this.txtDBPath.Text = AppDomain.CurrentDomain.BaseDirectory + @"DBS\"; // 실행경로/DBS 의 폴더
            txtBackupPath.Text = standardPath;

            // Restores the last radio choice; missing keys default to server mode with automatic
            // replace, and when local mode is stored neither server sub-option is checked here.
            if (this.m_cfgForm != null)
            {
                if (this.m_cfgForm.GetValue("데이터복구위치", "rBtnServer") == "rBtnLocal")
                {
                    this.rBtnLocal.IsChecked = true;
                }
                else
                {
                    this.rBtnServer.IsChecked = true;
                    if (this.m_cfgForm.GetValue("서버복구형태", "rBtnAuto") == "rBtnDown")
                    {
                        this.rBtnDown.IsChecked = true;
                    }
                    else
                    {
                        this.rBtnAuto.IsChecked = true;
                    }
                }
            }

            // Runs after the radios are set so the guide text, enabled states and window height
            // match the restored mode.
            ChangeContent();
            
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        #region 이벤트(버튼, 기타 컨트롤)

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {

            // Three paths: local restore from a picked ZIP, server download only (rBtnDown), or
            // server download followed by replacement (any other server case); the local branch
            // always returns before the login step.
            if (rBtnLocal.IsChecked == true)
            { 
                // 기존DB를 지우고 기존DB를 덮어 씌운다.
                if (MsgBox.ShowYesNo(this, "현재 사용하는 데이터를 모두 삭제 후\n가져온 데이터로 교체 하시겠습니까?", ApplicationDetails.ProductName) == MessageBoxResult.Yes)
                {
                    var dlg = new Microsoft.Win32.OpenFileDialog();
                    dlg.DefaultExt = ".zip";
                    dlg.Filter = "DB압축파일|*.zip;";
                    dlg.InitialDirectory = this.txtBackupPath.Text;
                    dlg.Title = "가져올 데이터베이스 선택";

                    var result = dlg.ShowDialog();
                    // ShowDialog returns bool?, so cancel or null both abort without touching the
                    // data.
                    if (result != true) return;

                    if( !File.Exists(dlg.FileName))
                    {
                        MsgBox.ShowInformation("파일을 찾을 수 없습니다.","");
                        return;
                    }

                    // 대기창 (데이터가져오기)
                    WaitDialog win = new WaitDialog(this, "데이터 가져오는 중입니다. 잠시만 기다려주세요...");
                    this.Cursor = Cursors.Wait;

                    // The extraction runs synchronously on the UI thread, so the wait dialog and
                    // cursor only change once the call returns; an exception here closes the wait
                    // dialog, resets the cursor and is reported to the user.
                    try
                    {
                        ExtractZipFile(dlg.FileName, string.Empty, this.txtDBPath.Text); 
                    }
                    catch (Exception ex)
                    {
                        // win here is the local WaitDialog, which hides the DataLCBackUpWindow
                        // field of the same name inside this branch.
                        win.Close();
                        this.Cursor = Cursors.Arrow;
                        MsgBox.ShowInformation(this, ex.Message, "");
                        return;
                    }

                    win.Close();
                    this.Cursor = Cursors.Arrow;
                    MsgBox.ShowInformation(this, "가져오기가 완료되었습니다.", "");
                    this.Close();

                }
                return;
            }

            // Each server mode asks its own confirmation, and answering No in either one returns
            // before any login or transfer starts.
            if (this.rBtnDown.IsChecked == true)
            {
                if (MsgBox.ShowYesNo(this, "서버의 데이터를 하드디스크의 " + this.txtBackupPath.Text+"에 저장 하시겠습니까?", ApplicationDetails.ProductName) == MessageBoxResult.No)
                {
                    return;
                }
            }
            else
            {
                if (MsgBox.ShowYesNo(this, "현재 사용하는 데이터를 모두 삭제 후\n가져온 데이터로 교체 하시겠습니까?", ApplicationDetails.ProductName) == MessageBoxResult.No)
                {
                    return;
                }
            }

            LoginWebWindow loginWin = new LoginWebWindow();
            loginWin.Owner = this;


            var loginResult = loginWin.ShowDialog();

            // Only a login dialog that ended with true continues; its MembInfo supplies the ID
            // passed to StartFtp.
            if (loginResult != true)
            {
                return;
            }

            #region 실제 작업진행
            // The wait cursor stays until a finish-handler path sets it back to the arrow.
            this.Cursor = Cursors.Wait;

            win = new DataLCBackUpWindow(this.txtDBPath.Text, this.txtBackupPath.Text);

            win.processType = DataLCBackUpWindow.DataProcessType.DATAIMPORT;
            // Must equal the path the finish handler extracts from, since both are built as
            // txtBackupPath.Text + standardFile.
            win.downLoadPath = this.txtBackupPath.Text + standardFile;
            win.StartFtp(loginWin.MembInfo.LoginID);
            win.ftpDNRcvSizeEvt += new DataLCBackUpWindow.FTPDownloadReceivedSizeHandle(win_ftpDNRcvSizeEvt);
            win.ftpDNTotalSizeEvt += new DataLCBackUpWindow.FTPDownloadTotalSizeHandle(win_ftpDNTotalSizeEvt);
            win.ftpDNFinishEvt += new DataLCBackUpWindow.FTPDownloadFinished(win_ftpDNFinishEvt);

            loginWin.Close();
            #endregion

        }

        /// <summary>
        /// 데이터 백업경로 설정
        /// </summary>
        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            string strPath = string.Empty;

            try
            {
                System.Windows.Forms.FolderBrowserDialog folder = new System.Windows.Forms.FolderBrowserDialog();


                folder.Description = "데이터베이스 백업경로설정";
                folder.ShowNewFolderButton = false;

                // The dialog result is not checked; the selected path is read either way.
                folder.ShowDialog();  // 경로 선택후 OK
                strPath = folder.SelectedPath;

                // An empty selection leaves both the stored path and the text box unchanged.
                if (strPath != string.Empty)
                {
                    // Updates the field as well as the text box because ChangeContent builds its
                    // guide text from standardPath; e.g. picking "D:\data" stores "D:\data\", so
                    // downloads go to "D:\data\DBSDOWN.ZIP".
                    standardPath = this.txtBackupPath.Text = strPath + "\\";
                    ChangeContent();
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
            }
        }

        /// <summary>
        /// One handler for all four radios, told apart by control name: rBtnLocal and rBtnServer
        /// are stored under the location key, any other name under the server mode key.
        /// </summary>
        private void rBtn_Click(object sender, RoutedEventArgs e)
        {
            var obj = (RadioButton)sender;
            if (m_cfgForm != null)
            {
                if (obj.Name == "rBtnLocal" || obj.Name == "rBtnServer")
                {
                    m_cfgForm.SetValue("데이터복구위치", obj.Name);
                }
                else
                {
                    m_cfgForm.SetValue("서버복구형태", obj.Name);
                }
            }
            ChangeContent();
        }

        #endregion


        /// <summary>
        /// Receives the result of the server transfer; every path runs on the UI thread through
        /// Dispatcher.Invoke because it touches controls, the cursor and the window.
        /// </summary>
        void win_ftpDNFinishEvt(bool bSuccess)
        {
            if (bSuccess)
            {
                // 파일복원
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                    delegate
                    {
                       
                        // 모든 데이터 초기화 인지, 업데이트 인지 선택
                        if (rBtnAuto.IsChecked == true)
                        {
                            // In auto mode the progress window is closed before extraction starts;
                            // download-only mode skips extraction and goes straight to the
                            // completion message.
                            if (win != null)
                            {
                                win.Close(); // 진행창 닫기
                                win = null;
                            }

                            // 실제 압축 해제부분
                            try
                            {
                                // Extraction runs inside the dispatcher delegate, so the UI thread
                                // is busy until every entry is written; a failure reports the
                                // exception text and closes this window without the success
                                // message.
                                ExtractZipFile(this.txtBackupPath.Text + standardFile, string.Empty, this.txtDBPath.Text);  
                            }
                            catch (Exception ex)
                            {
                                this.Cursor = Cursors.Arrow;
                                MsgBox.ShowInformation(this, "데이터 가져오기를 실패하였습니다.\n" + ex.Message, ApplicationDetails.ProductName);
                                Close();
                                return;
                            }
                        }

                        this.Cursor = Cursors.Arrow;

                        MsgBox.ShowInformation(this, "데이터 가져오기가 완료되었습니다.", ApplicationDetails.ProductName);

                        Close();

                    }));
                return;
            }

            // Failure path: closes the transfer window if still open, restores the cursor, reports
            // the failure and closes this window.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                delegate
                {
                    if (win != null)
                    {
                        win.Close();
                        win = null;
                    }

                    this.Cursor = Cursors.Arrow;
                    MsgBox.ShowInformation(this, "데이터 가져오기를 실패하였습니다.", ApplicationDetails.ProductName);

                    Close();

                }));

        }

        //최대 사이즈
        void win_ftpDNTotalSizeEvt(long totalSize)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                delegate
                {
                    // The long size is passed as text to GMod.ConvertToInt to get an int maximum
                    // for the bar.
                    UpdateProgressUtil.SetMaximum(this.m_totalProgressBar, GMod.ConvertToInt(totalSize.ToString()));
                }));
        }

        void win_ftpDNRcvSizeEvt(int RcvSize)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                delegate
                {
                    // Adds each report to the current value, so the handler expects increments,
                    // not running totals; ExtractZipFile reuses it with 1 per written file.
                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)m_totalProgressBar.Value + RcvSize); // 값을 증가해서 Update
                }));
        }

        #region 압축 해제

        /// <summary>
        /// 압축 해제
        /// </summary>
        /// <param name="archiveFilenameIn">압축파일 경로</param>
        /// <param name="password">비밀번호</param>
        /// <param name="outFolder">압축을 풀 폴더</param>
        public void ExtractZipFile(string archiveFilenameIn, string password, string outFolder)
        {
            // Declared outside the try so the finally block can close the archive even when
            // opening or reading fails.
            ICSharpCode.SharpZipLib.Zip.ZipFile zf = null;

            try
            {
                FileStream fs = File.OpenRead(archiveFilenameIn);
                zf = new ICSharpCode.SharpZipLib.Zip.ZipFile(fs);
                if (!String.IsNullOrEmpty(password))
                {
                    // AES encrypted entries are handled automatically
                    zf.Password = password;
                }

                if (zf != null)
                {
                    // Calls the size handler directly with the entry count, so during extraction
                    // the bar counts entries; e.g. 12 entries set a maximum of 12 that reaches 12
                    // after 12 files are written, with directory entries and skipped paths adding
                    // nothing.
                    win_ftpDNTotalSizeEvt(zf.Count);  // 전체 항목 수를 최대값으로
                }

                // An empty outFolder means the current directory; the separator is appended so the
                // prefix check below cannot match a sibling folder, e.g. "C:\app\DBS2\x" does not
                // start with "C:\app\DBS\".
                String baseFolder = Path.GetFullPath(String.IsNullOrEmpty(outFolder) ? "." : outFolder);
                if (!baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    baseFolder += Path.DirectorySeparatorChar;

                foreach (ZipEntry zipEntry in zf)
                {
                    // Ignore directories
                    if (!zipEntry.IsFile)
                    {
                        continue;
                    }

                    String entryFileName = zipEntry.Name;

                    String fullZipToPath = Path.GetFullPath(Path.Combine(baseFolder, entryFileName));
                    // Entries whose resolved path leaves the target folder are skipped, e.g.
                    // "..\x.db" under "C:\app\DBS\" resolves to "C:\app\x.db" and is not written.
                    if (!fullZipToPath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    var buffer = new byte[4096];     // 4K is optimum
                    Stream zipStream = zf.GetInputStream(zipEntry);
                    String directoryName = Path.GetDirectoryName(fullZipToPath);
                    // Creates any subfolders named in the entry, e.g. "sub\a.db" creates "sub"
                    // under the target folder first.
                    if (directoryName.Length > 0)
                        Directory.CreateDirectory(directoryName);

                    // Unzip file in buffered chunks. This is just as fast as unpacking to a buffer the full size
                    // of the file, but does not waste memory.
                    // The "using" will close the stream even if an exception occurs.
                    using (FileStream streamWriter = File.Create(fullZipToPath))
                    {
                        StreamUtils.Copy(zipStream, streamWriter, buffer);
                    }


                    if (zf != null)
                    {
                        win_ftpDNRcvSizeEvt(1);
                    }


                }
            }
            finally
            {
                if (zf != null)
                {
                    // Setting IsStreamOwner before Close makes the archive also close the
                    // FileStream opened at the top, which is never closed on its own.
                    zf.IsStreamOwner = true; // Makes close also shut the underlying stream
                    zf.Close(); // Ensure we release resources
                }
            }
        }
        #endregion

        /// <summary>
        /// Builds the guide text for the current mode and adjusts the layout: local mode disables
        /// and hides the server options and uses a 110 top row with a 440 window height, server
        /// mode shows them with 170 and 500; the text always shows standardPath, not the text box.
        /// </summary>
        private void ChangeContent()
        {
            StringBuilder builder = new StringBuilder();

            if (rBtnLocal.IsChecked == true)
            {
                builder.AppendLine("※ 기존에 백업된 데이터로 교체를 합니다.");
                builder.AppendLine("");
                builder.Append(" 1. 가져올 경로 ");
                builder.Append(standardPath);
                builder.AppendLine(" 에 있는 압축백업 데이터를 선택하면 기존 데이터는 자동으로 교체됩니다.");
                builder.AppendLine(" 기존 데이터를 백업해 두시면 좀 더 안전합니다.");
                builder.AppendLine("");
                builder.AppendLine(" (주의) 데이터 교체 후 기존 데이터는 복구가 불가능합니다.");

                gbCare.Header = "하드디스크 데이터 복구 안내";

                lblPath.Content = "가져올 경로:";

                this.rBtnAuto.IsEnabled = false;
                this.rBtnDown.IsEnabled = false;
                this.dPnl1.Visibility = System.Windows.Visibility.Hidden;
                this.dPnl2.Visibility = System.Windows.Visibility.Hidden;
                this.rowTop.Height = new GridLength(110);
                this.Height = 440;

                
            }
            else
            {
                gbCare.Header = "서버 데이터 복구 안내";

                // The two server texts differ only in whether the existing data is replaced;
                // download-only tells the user to extract the file by hand.
                if (this.rBtnDown.IsChecked == true)
                {
                    builder.AppendLine("※ 서버에 저장된 데이터를 하드디스크로 내려받습니다.");
                    builder.AppendLine("");
                    builder.Append(" 1. 내려받은 데이터는 ");
                    builder.Append(standardPath + standardFile);
                    builder.AppendLine(" 에 저장되며, ");
                    builder.AppendLine(" 기존 데이터는 교체되지 않습니다.");
                    builder.AppendLine("");
                    builder.Append(" 교체를 원하시면 위 경로에서 파일을 찾아");
                    builder.AppendLine(" 사용하시는 프로그램의 데이터 폴더에 ");
                    builder.AppendLine(" 압축을 풀어주셔야 합니다.");
                }
                else
                {
                    builder.AppendLine("※ 서버에 저장된 데이터를 하드디스크로 내려받습니다.");
                    builder.AppendLine("");
                    builder.Append(" 1. 내려받은 데이터는 ");
                    builder.Append(standardPath + standardFile);
                    builder.AppendLine(" 에 저장되며,");
                    builder.AppendLine(" 기존 데이터는 자동으로 교체됩니다.");
                    builder.AppendLine(" 기존 데이터를 백업해 두시면 좀 더 안전합니다.");
                    builder.AppendLine("");
                    builder.AppendLine(" (주의) 데이터 교체 후 기존 데이터는 복구가 불가능합니다.");
                }

                lblPath.Content = "다운 경로:";

                this.rBtnAuto.IsEnabled = true;
                this.rBtnDown.IsEnabled = true;
                this.dPnl1.Visibility = System.Windows.Visibility.Visible;
                this.dPnl2.Visibility = System.Windows.Visibility.Visible;
                this.rowTop.Height = new GridLength(170);
                this.Height = 500;
            }

            lblMain.Content = builder.ToString();
        }


    }

}

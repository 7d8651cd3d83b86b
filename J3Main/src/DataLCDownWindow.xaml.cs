/*
 * Restores the database either from a zip file on the local disk or from a zip downloaded from the
 * server, which is optionally unpacked over the DBS folder beside the executable. The start button
 * drives both paths. The local path extracts at once, while the server path logs in, hands the
 * download to a DataLCBackUpWindow and continues in its finish callback. The same progress
 * handlers count downloaded bytes and extracted files. Before any overwrite the open database is
 * closed and a helper process is killed so the files are free, and m_extractFailed carries the
 * extraction result to the final message.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.Properties;
using System.Windows.Input;
using System.IO;
using System.Windows.Threading;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using System.Diagnostics;

namespace J3Main
{
    /// <summary>
    /// DataLCDownWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DataLCDownWindow : Window
    {
        public DataLCDownWindow()
        {
            InitializeComponent();
        }
        
        IConfigManager m_cfgForm;
        /// <summary>
        /// Folder for downloads and for the local file dialog; it always ends with a backslash, so
        /// standardFile can be appended directly.
        /// </summary>
        string standardPath = @"c:\백업\";
        string standardFile = @"DBSDOWN.ZIP";
        DataLCBackUpWindow win;
        /// <summary>
        /// Set by ExtractZipFile and read afterwards to choose between the success and failure
        /// message.
        /// </summary>
        bool m_extractFailed;
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            txtDBPath.Text = AppDomain.CurrentDomain.BaseDirectory + "DBS\\";
            txtBackupPath.Text = standardPath;

            if (m_cfgForm != null)
            {
                // With nothing saved, the defaults select server and automatic replace; the
                // download/auto choice is restored only when the server option is active.
                if (m_cfgForm.GetValue("데이터복구위치", "rBtnServer") == "rBtnLocal")
                {
                    rBtnLocal.IsChecked = true;
                }
                else
                {
                    rBtnServer.IsChecked = true;

                    if (m_cfgForm.GetValue("서버복구형태", "rBtnAuto") == "rBtnDown")
                    {
                        rBtnDown.IsChecked = true;                        
                    }
                    else
                    {
                        rBtnAuto.IsChecked = true;
                    }
                }
            }
            // Runs after the radio buttons are set so the guide text and layout match the restored
            // selection.
            ChangeContent();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            #region 로컬 복구
            if (rBtnLocal.IsChecked == true)
            {
                if (MsgBox.ShowYesNo(this, "현재 사용하는 데이터를 모두 삭제 후\n가져온 데이터로 교체 하시겠습니까?", ApplicationDetails.ProductName) == MessageBoxResult.Yes)
                {
                    Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

                    dlg.DefaultExt = ".zip";
                    dlg.Filter = "DB압축파일|*.zip;";
                    dlg.InitialDirectory = txtBackupPath.Text;
                    dlg.Title = "가져올 데이터베이스 선택";

                    if (dlg.ShowDialog() != true)
                        return;

                    if (!File.Exists(dlg.FileName))
                    {
                        MsgBox.ShowInformation("파일을 찾을 수 없습니다.");
                        return;
                    }

                    // The open database must be closed and released before the extraction
                    // overwrites its files in the DBS folder.
                    if (GVar.Db != null)
                    {
                        GVar.Db.CloseDB(true);
                        GVar.Db = null;
                    }

                    // Stops the helper process for the same reason, so its handles do not block
                    // the overwrite.
                    KillMJDataRepairHide();

                    WaitDialog dwait = new WaitDialog(this, "데이터 가져오는 중입니다. 잠시만 기다려주세요...");
                    this.Cursor = Cursors.Wait;
                    // Extraction runs on the UI thread, so this call blocks until all entries are
                    // written; the wait dialog and cursor only signal that.
                    ExtractZipFile(dlg.FileName, string.Empty, txtDBPath.Text);

                    dwait.Close();
                    this.Cursor = Cursors.Arrow;
                    // Reports the outcome that ExtractZipFile recorded, then closes this window.
                    MsgBox.ShowInformation(this, m_extractFailed ? "데이터 가져오기를 실패하였습니다." : "가져오기가 완료되었습니다.");
                    Close();
                }
            }
            #endregion
            #region 서버 복구
            else
            {
                #region 1. 서버복구 조건확인
                if (rBtnDown.IsChecked == true)
                {
                    // Download-only mode saves the zip without replacing data, so the helper
                    // process is left running.
                    if (MsgBox.ShowYesNo(this, "서버의 데이터를 하드디스크의 " + txtBackupPath.Text + "에 저장 하시겠습니까?", ApplicationDetails.ProductName) == MessageBoxResult.No)
                        return;
                }
                else
                {
                    if (MsgBox.ShowYesNo(this, "현재 사용하는 데이터를 모두 삭제 후\n가져온 데이터로 교체 하시겠습니까?", ApplicationDetails.ProductName) == MessageBoxResult.No)
                        return;

                    // 서버에서 자동 복원 시 다른 프로세스 정상동작 방해 하지 않도록 조건 처리
                    KillMJDataRepairHide();
                }

                // 로그인
                bool demouser = GVar.License.IsDemoUser;

                LoginWebWindow doLogin = new LoginWebWindow();
                doLogin.Owner = this;
                bool? loginResult = doLogin.ShowDialog();
                // A cancelled (null) or failed login ends the operation before anything is
                // downloaded.
                if (loginResult == null || loginResult == false) return;
                #endregion

                // The wait cursor stays until win_ftpDNFinishEvt resets it, on success or on
                // failure.
                this.Cursor = Cursors.Wait;

                win = new DataLCBackUpWindow(txtDBPath.Text, txtBackupPath.Text);
                win.processType = DataLCBackUpWindow.DataProcessType.DATAIMPORT;
                // With the default folder the download lands at c:\백업\DBSDOWN.ZIP, which the
                // finish handler extracts in automatic mode.
                win.downLoadPath = txtBackupPath.Text + standardFile;
                win.StartFtp(doLogin.MembInfo.LoginID);

                // Progress and completion arrive through these three events; the finish handler
                // decides whether to extract.
                win.ftpDNRcvSizeEvt += win_ftpDNRcvSizeEvt;
                win.ftpDNTotalSizeEvt += win_ftpDNTotalSizeEvt;
                win.ftpDNFinishEvt += win_ftpDNFinishEvt; 

                doLogin.Close();
            }
            #endregion
        }

        private void KillMJDataRepairHide()
        {
            try
            {
                Process[] _repairHide = Process.GetProcessesByName("MJDataRepairHide_j3MDB");

                // Every process with this exact name is killed. Any exception from the lookup or a
                // kill is swallowed so the restore continues, and it also skips the remaining
                // processes in the loop.
                if (_repairHide.Length > 0)
                {
                    foreach (var item in _repairHide)
                    {
                        item.Kill();
                    }
                }
            }
            catch { }
        }

        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            string strPath = string.Empty;
            try
            {
                System.Windows.Forms.FolderBrowserDialog f = new System.Windows.Forms.FolderBrowserDialog();
                f.Description = "데이터베이스 백업경로설정";
                f.ShowNewFolderButton = false;
                // The dialog result is not checked; a cancelled dialog leaves SelectedPath empty,
                // so the current path stays unchanged.
                f.ShowDialog();
                strPath = f.SelectedPath;

                if (strPath != string.Empty)
                {
                    // Example: choosing D:\Data sets both to D:\Data\, so a server download goes
                    // to D:\Data\DBSDOWN.ZIP.
                    standardPath = txtBackupPath.Text = strPath + "\\";
                    ChangeContent();
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        private void rBtn_Click(object sender, RoutedEventArgs e)
        {
            RadioButton target = (RadioButton)sender;

            if (m_cfgForm != null)
            {
                // The location buttons and the mode buttons are saved under separate keys, the
                // same keys Window_ContentRendered reads back.
                if (target.Name == "rBtnLocal" || target.Name == "rBtnServer")
                {
                    m_cfgForm.SetValue("데이터복구위치", target.Name);
                }
                else
                {
                    m_cfgForm.SetValue("서버복구형태", target.Name);
                }
            }
            ChangeContent();
        }

        private void win_ftpDNFinishEvt(bool bSuccess)
        {
            // Download callbacks may arrive off the UI thread, so each handler marshals its work
            // through Dispatcher.Invoke before touching controls or the database.
            if (bSuccess)
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                {
                    // Only automatic mode replaces data: it closes the database and the download
                    // window, then unpacks the downloaded zip into the DBS folder.
                    if (rBtnAuto.IsChecked == true)
                    {
                        if (GVar.Db != null)
                        {
                            GVar.Db.CloseDB(true);
                        }

                        if (win != null)
                        {
                            win.Close();
                            win = null;
                        }

                        ExtractZipFile(txtBackupPath.Text + standardFile, string.Empty, txtDBPath.Text);
                    }

                    this.Cursor = Cursors.Arrow;
                    // In download-only mode no extraction ran here, so the flag keeps its earlier
                    // value: false unless an extraction in this window failed.
                    MsgBox.ShowInformation(this, m_extractFailed ? "데이터 가져오기를 실패하였습니다." : "데이터 가져오기가 완료되었습니다.", ApplicationDetails.ProductName);
                    Close();
                }));
            }
            else
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                {
                    // On a failed download nothing is extracted; the download window is closed and
                    // a failure message is always shown.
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
        }

        private void win_ftpDNTotalSizeEvt(long totalSize)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                // Sets the progress maximum; ExtractZipFile also calls this with the archive entry
                // count.
                UpdateProgressUtil.SetMaximum(m_totalProgressBar, GMod.ConvertToInt(totalSize.ToString()));
            }));
        }

        private void win_ftpDNRcvSizeEvt(int RcvSize)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                // Adds to the current value rather than replacing it, so the handler serves both
                // downloaded byte chunks and the single-file steps of ExtractZipFile.
                UpdateProgressUtil.SetValue(m_totalProgressBar, (int)m_totalProgressBar.Value + RcvSize);
            }));
        }

        #region 체크박스 동적 처리로직
        /// <summary>
        /// Rebuilds the guide text, the path label and the window layout from the current radio
        /// selection and standardPath; called on load, on every radio click and after a path
        /// change.
        /// </summary>
        private void ChangeContent()
        {
            StringBuilder sb = new StringBuilder();
            if (rBtnLocal.IsChecked == true)
            {
                sb.AppendLine("※ 기존에 백업된 데이터로 교체를 합니다.");
                sb.AppendLine("");
                sb.Append(" 1. 가져올 경로 ");
                sb.Append(standardPath);
                sb.AppendLine(" 에 있는 압축백업 데이터를 선택하면 기존 데이터는 자동으로 교체됩니다.");
                sb.AppendLine(" 기존 데이터를 백업해 두시면 좀 더 안전합니다.");
                sb.AppendLine("");
                sb.AppendLine(" (주의) 데이터 교체 후 기존 데이터는 복구가 불가능합니다.");

                gbCare.Header = "하드디스크 데이터 복구 안내";
                lblPath.Content = "가져올 경로:";

                rBtnAuto.IsEnabled = false;
                rBtnDown.IsEnabled = false;

                dPnl1.Visibility = Visibility.Hidden;
                dPnl2.Visibility = Visibility.Hidden;
                // Local mode hides the server options and shrinks the window; the server branch
                // restores the larger row and window heights.
                rowTop.Height = new GridLength(110);
                this.Height = 440;
            }
            else
            {
                gbCare.Header = "서버 데이터 복구 안내";

                if (rBtnDown.IsChecked == true)
                {
                    sb.AppendLine("※ 서버에 저장된 데이터를 하드디스크로 내려받습니다.");
                    sb.AppendLine("");
                    sb.Append(" 1. 내려받은 데이터는 ");
                    sb.Append(standardPath + standardFile);
                    sb.AppendLine(" 에 저장되며, ");
                    sb.AppendLine(" 기존 데이터는 교체되지 않습니다.");
                    sb.AppendLine("");
                    sb.Append(" 교체를 원하시면 위 경로에서 파일을 찾아");
                    sb.AppendLine(" 사용하시는 프로그램의 데이터 폴더에 ");
                    sb.AppendLine(" 압축을 풀어주셔야 합니다.");
                }
                else
                {
                    sb.AppendLine("※ 서버에 저장된 데이터를 하드디스크로 내려받습니다.");
                    sb.AppendLine("");
                    sb.Append(" 1. 내려받은 데이터는 ");
                    sb.Append(standardPath + standardFile);
                    sb.AppendLine(" 에 저장되며,");
                    sb.AppendLine(" 기존 데이터는 자동으로 교체됩니다.");
                    sb.AppendLine(" 기존 데이터를 백업해 두시면 좀 더 안전합니다.");
                    sb.AppendLine("");
                    sb.AppendLine(" (주의) 데이터 교체 후 기존 데이터는 복구가 불가능합니다.");
                }
                lblPath.Content = "다운 경로:";

                rBtnAuto.IsEnabled = true;
                rBtnDown.IsEnabled = true;
                dPnl1.Visibility = Visibility.Visible;
                dPnl2.Visibility = Visibility.Visible;
                rowTop.Height = new GridLength(170);
                this.Height = 500;
            }

            lblMain.Content = sb.ToString();
        }
        #endregion

        public void ExtractZipFile(string archiveFilenameIn, string password, string outFolder)
        {
            ZipFile zf = null;
            // Reset on every call so the result reflects only this extraction.
            m_extractFailed = false;
            try
            {
                FileStream fs = File.OpenRead(archiveFilenameIn);
                zf = new ZipFile(fs);
                // A password is applied only when one is given.
                if (!String.IsNullOrEmpty(password))
                {
                    zf.Password = password;
                }

                if (zf != null)
                    win_ftpDNTotalSizeEvt(zf.Count);

                // An empty target falls back to the current directory. The trailing separator
                // keeps the prefix check below from accepting a sibling folder such as ...\DBS2
                // for ...\DBS.
                string outFolderFull = Path.GetFullPath(String.IsNullOrEmpty(outFolder) ? Directory.GetCurrentDirectory() : outFolder);
                if (!outFolderFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    outFolderFull += Path.DirectorySeparatorChar;

                foreach (ZipEntry zipEntry in zf)
                {
                    if (!zipEntry.IsFile)
                    {
                        continue;           // Ignore directories
                    }
                    String entryFileName = zipEntry.Name;

                    byte[] buffer = new byte[4096];
                    Stream zipStream = zf.GetInputStream(zipEntry);

                    // Combined with the raw outFolder, so for an empty target the path stays
                    // relative and resolves against the same current directory used above.
                    String fullZipToPath = Path.Combine(outFolder, entryFileName);
                    // Entries that resolve outside the target are skipped rather than written:
                    // ..\x.db under C:\App\DBS\ resolves to C:\App\x.db.
                    if (!Path.GetFullPath(fullZipToPath).StartsWith(outFolderFull, StringComparison.OrdinalIgnoreCase))
                    {
                        zipStream.Close();
                        continue;           // Ignore entries outside the output folder
                    }
                    string directoryName = Path.GetDirectoryName(fullZipToPath);

                    if (directoryName.Length > 0)
                        FileDir.CreateDirectoryIfNotExist(directoryName);
                    
                    // File.Create truncates any existing file, which is how the current database
                    // files get replaced.
                    using (FileStream streamWriter = File.Create(fullZipToPath))
                    {
                        StreamUtils.Copy(zipStream, streamWriter, buffer);

                    }

                    if (zf != null)
                        win_ftpDNRcvSizeEvt(1);
                }
            }
            catch (Exception e)
            {
                // A failure part-way leaves the files already written in place and marks the whole
                // run as failed.
                m_extractFailed = true;
                MessageBox.Show(e.Message);
            }
            finally
            {
                if (zf != null)
                {
                    // Makes Close also close the FileStream opened above, releasing the zip file.
                    zf.IsStreamOwner = true; 
                    zf.Close();
                }
            }
        }
    }
}

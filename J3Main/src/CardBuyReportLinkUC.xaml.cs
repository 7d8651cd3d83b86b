/*
 * A window lists the office's visible credit cards and the card transactions stored in
 * card_buy_log, and lets the user collect new transactions and link them to other books.
 * Collecting works card by card: a request is written to Junmun.txt in the CSA2 folder under the
 * application directory, csa.exe is run, and result.txt is parsed. Parsed rows whose usedate and
 * appnum are not yet stored are inserted, and the card's edate is moved forward. The payment,
 * cashbook and accounting buttons either cancel an existing link (linktype 0, 2 or 3) or open a
 * save window for the unlinked selected rows, then reload the log grid. On first render the code
 * compares a version file on a server with the local copy and, if the two differ, downloads and
 * unpacks a module archive.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Xml;
using System.Windows.Threading;
using System.Text;
using System.Threading;
using System.Diagnostics;
using MjLib;
using MjWpfForms;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using MjWpfControls;
using J3Main.Properties;
using J3Main.Modules;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;

namespace J3Main
{
    /// <summary>
    /// CardBuyReportLinkUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class CardBuyReportLinkUC : MdiChildCommon
    {
        /// <summary>
        /// Address of the server-side module version file; the constructor rebuilds it from the
        /// configured host, so this initial value is always replaced.
        /// </summary>
        private string m_sURL = "http://ralnetia.example/download/versions/csa_mj.ver";
        /// <summary>
        /// Helper built on the shared database connection; nothing else in this code calls it after
        /// construction.
        /// </summary>
        private ProjectTable m_dbObject;
        /// <summary>
        /// Cards loaded by Refresh_Sheet_Card, keyed on nidx so that Refresh_Sheet_CardLog can look
        /// rows up with Rows.Find.
        /// </summary>
        private DataTable m_dtCard;
        /// <summary>
        /// Rows currently bound to the log grid; replaced on each Refresh_Sheet_CardLog and copied
        /// into m_dtCMS before some refreshes.
        /// </summary>
        private DataTable m_dtCardLog;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        private string m_sCardCompName = string.Empty;
        /// <summary>
        /// Version text read from the server and from the local csa_mj.ver file; AutoModulUpdate
        /// compares the two as integers.
        /// </summary>
        private string m_sServerModulVer;
        private string m_sModulVer;
        /// <summary>
        /// When true, the cashbook and accounting handlers snapshot the current log rows into
        /// m_dtCMS before refreshing, so cmscode values can be carried over.
        /// </summary>
        private bool m_bCMS_Code;
        /// <summary>
        /// Set by SearchCardComp from keywords in the card name; the previous values stay when no
        /// keyword matches.
        /// </summary>
        private int m_iCardCompNum;
        /// <summary>
        /// Snapshot handed to Refresh_Sheet_CardLog; that method sets the field back to null at the
        /// end.
        /// </summary>
        private DataTable m_dtCMS;

        public CardBuyReportLinkUC()
        {
            InitializeComponent();
            
            // Form and grid settings are loaded per type name, and the grid settings are keyed by
            // the form config's ID, so both windows of this type share one layout.
            m_dbObject = new ProjectTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // Replaces the initial address with one built from the configured host, so every
            // version check goes to that host.
            m_sURL = "http://" + GVar.RALNETIA_URL + "/download/versions/csa_mj.ver";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A failed initialisation closes the window before it is ever used.
            if (!InitControls())
                Close();
        }

        /// <summary>
        /// Returns false only when the common load step fails. The remaining setup always runs and
        /// then returns true.
        /// </summary>
        private bool InitControls()
        {
            if (!LoadedCommon(m_cfgForm))
                return false;

            // The accounting button is hidden unless the accounting license is present, so
            // btnAcntBook_Click can only be reached on licensed installs.
            if (GVar.License.IsAcntLicensed)
            {
                btnAcntBook.Visibility = Visibility.Visible;
            }

            InitSpread();
            InitFormConfig();

            // Index 1 makes SelectCardLog add linkcode = 0, so the first listing shows only rows
            // not yet linked to any book.
            cmbUseType.SelectedIndex = 1;            

            return true;
        }

        /// <summary>
        /// Runs the external module updater found in the CSA2 folder and waits for it to exit. This
        /// blocks the UI thread for the whole run.
        /// </summary>
        private void AldisUpdater()
        {
            string sPath = string.Empty;
            sPath = AppDomain.CurrentDomain.BaseDirectory + "\\CSA2";
            sPath = sPath + "\\AldisUpdater.exe";
            // Without the updater there is nothing to run, so an information box is shown instead
            // of a wait dialog.
            if (!File.Exists(sPath))
            {
                MsgBox.ShowInformation("카드 모듈 업데이트 프로그램이 설치 되어 있지 않습니다.", "");
                return;
            }

            WaitDialog wait = new WaitDialog(this.Owner, Properties.Resources.Str04995);

            var startAldis = new ProcessStartInfo();

            startAldis.FileName = sPath;

            // 실행시키고 싶은 명령
            startAldis.Arguments = @"-p ralnetia -b 501,502,503,504,505,506,508,509,510,511,512,514,515,517";

            // Kept outside the try so the catch can release the process handle if starting or
            // waiting throws.
            Process aldis = null;
            try
            {
                aldis = Process.Start(startAldis);
                // Waits with no timeout, so a hung updater leaves the window frozen.
                aldis.WaitForExit();

                FloatMsg.Show(Properties.Resources.Str04997, this, false, 1000);
                wait.Close();
            }
            catch (Exception)
            {
                // Any failure to start or wait ends in the same message; the wait dialog is closed
                // on both paths so it never stays open.
                MsgBox.ShowInformation(Properties.Resources.Str05016, ""); 
                wait.Close();
                if (aldis != null)
                    aldis.Close();
            }
        }

        /// <summary>
        /// Called once from Window_ContentRendered. If the server's module version number differs
        /// from the local one, it runs ModulUpdate.
        /// </summary>
        private void AutoModulUpdate()
        {
            string sPath = AppDomain.CurrentDomain.BaseDirectory + "\\CSA2";

            //서버 버전 불러오기
            m_sServerModulVer = NetUtil.GetWebPostResult(m_sURL, string.Empty, Encoding.UTF8, Encoding.UTF8, true);

            //로컬 버전 불러오기
            if (File.Exists(sPath + "\\csa_mj.ver"))
            {
                // The local version is read with the system default code page; a missing file
                // counts as version 0.
                m_sModulVer = File.ReadAllText(sPath + "\\csa_mj.ver", Encoding.Default);
            }
            else
            {
                m_sModulVer = "0";
            }
            // Guards the null case so the Trim call in the comparison never sees null.
            if (m_sModulVer == null)
            {
                m_sModulVer = "0";
            }

            //버전 비교하여 업데이트
            if (GMod.ConvertToInt(m_sServerModulVer.Trim()) != GMod.ConvertToInt(m_sModulVer.Trim()))
            {
                // Any mismatch triggers an update, newer or older. For example, a server value of
                // "12" against a missing local file ("0") downloads the module.
                ModulUpdate();
            }
        }

        /// <summary>
        /// Downloads the module archive into the CSA2 folder and unpacks it in place. On success it
        /// records the server version as the current one.
        /// </summary>
        private void ModulUpdate()
        {
            MsgBox.ShowInformation("카드모듈 업데이트 파일을 다운로드 합니다. \r\n\r\n조회가 정상적으로 안될 경우 모듈 업데이트를 해주시기 바랍니다.", "");

            string sPath = string.Empty;
            sPath = AppDomain.CurrentDomain.BaseDirectory + "\\CSA2";

            WaitDialog wait = new WaitDialog(this.Owner, Properties.Resources.Str04995);
            try
            {               
                // The folder may not exist on a first install, and DownloadFile needs it before
                // writing CSA2.zip.
                FileDir.CreateDirectoryIfNotExist(sPath);
                System.Net.WebClient Client = new System.Net.WebClient();
                Client.DownloadFile(new Uri("https://www.ralnetia.example/download/module_update/csa/csa.zip"), sPath + "\\CSA2.zip");
                // Unpacks into the same CSA2 folder, overwriting files that already exist. No
                // password is given, so the archive is read as unencrypted.
                ExtractZipFile(sPath + "\\csa2.zip", string.Empty, sPath);
                // Only the in-memory version is updated here. The next AutoModulUpdate call reads
                // csa_mj.ver from disk again.
                m_sModulVer = m_sServerModulVer;

                FloatMsg.Show(Properties.Resources.Str04997, this, false, 1000);
                wait.Close();

            }
            catch (Exception ex)
            {
                // Download and extract failures share one message, and the exception text goes
                // only to the console.
                MsgBox.ShowInformation(Properties.Resources.Str05016, "");
                wait.Close();
                Console.WriteLine(ex.Message);
            }

        }

        /// <summary>
        /// Writes each file entry of a zip archive under outFolder and creates subfolders as
        /// needed. Directory entries are skipped, and any entry that resolves outside the output
        /// folder is skipped without error.
        /// </summary>
        public void ExtractZipFile(string archiveFilenameIn, string password, string outFolder)
        {
            ZipFile zipFile = null;
            try
            {
                // The archive stream is opened here and closed in the finally block through
                // zipFile.
                zipFile = new ZipFile(File.OpenRead(archiveFilenameIn));
                if (!string.IsNullOrEmpty(password))
                    zipFile.Password = password;

                // An empty outFolder means the current directory. The trailing separator is
                // appended so that a folder named CSA2x is not taken as lying inside CSA2 by the
                // prefix test below.
                string sBaseDir = Path.GetFullPath(string.IsNullOrEmpty(outFolder) ? "." : outFolder);
                if (!sBaseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    sBaseDir += Path.DirectorySeparatorChar;

                foreach (ZipEntry entry in zipFile)
                {
                    if (!entry.IsFile)
                        continue;

                    string sEntryName = entry.Name;
                    // GetFullPath collapses ".." parts of the entry name. For example, "../x.dll"
                    // under C:\app\CSA2 resolves to C:\app\x.dll, fails the StartsWith test and is
                    // skipped.
                    string sTargetPath = Path.GetFullPath(Path.Combine(outFolder, sEntryName));
                    if (!sTargetPath.StartsWith(sBaseDir, StringComparison.OrdinalIgnoreCase))
                        continue;

                    // A new 4 KB buffer per entry; StreamUtils.Copy moves the entry's bytes
                    // through it.
                    byte[] buffer = new byte[4096];
                    Stream zipStream = zipFile.GetInputStream(entry);

                    string sTargetDir = Path.GetDirectoryName(sTargetPath);
                    // Creates the entry's parent folders first, because File.Create does not
                    // create them.
                    if (sTargetDir.Length > 0)
                        Directory.CreateDirectory(sTargetDir);

                    // File.Create overwrites an existing file of the same name.
                    using (FileStream writer = File.Create(sTargetPath))
                    {
                        StreamUtils.Copy(zipStream, writer, buffer);
                    }
                }
            }
            finally
            {
                if (zipFile != null)
                {
                    // Setting IsStreamOwner makes Close also close the FileStream from
                    // File.OpenRead, so the archive file is not left locked.
                    zipFile.IsStreamOwner = true;
                    zipFile.Close();
                }
            }
        }

        /// <summary>
        /// Both grids use the view-only style with the shared grid config. useamt is shown with the
        /// configured number of decimal places.
        /// </summary>
        private void InitSpread()
        {
            dataGridCard.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None, true);
            dataGridCardLog.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None, true);

            dataGridCardLog.SetColumnTypeNumber("useamt", GVar.ConfigDB.OptAmtDecNum);
        }
        #region [이벤트 처리 ]
        /// <summary>
        /// Runs after the window is drawn. A user without view rights gets the window closed;
        /// otherwise the card list is loaded and then the module version is checked.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                Close();
                return;
            }

            // Raising Click reuses the refresh handler wired in the markup instead of calling the
            // loader directly.
            btnCardRefresh.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

            // Runs after the card list is requested, so a version check or download happens with
            // the cards already shown.
            AutoModulUpdate();
        }

        /// <summary>
        /// Saves form settings and both grid layouts every time the window closes.
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGridCard.MjSaveLayout();
            dataGridCardLog.MjSaveLayout();
        }

        /// <summary>
        /// Maps F5, F7 and F8 (with no modifiers) to query, print and Excel, and Esc to close.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    // If a grid cell editor is open, Esc is left unhandled so it cancels the edit
                    // instead of closing the window.
                    if (dataGridCard.View.ActiveEditor != null)
                        return;

                    if (dataGridCardLog.View.ActiveEditor != null)
                        return;

                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion

        #region [하단부 버튼 이벤트]
        /// <summary>
        /// Printing needs the print permission flag. It prints the log grid in landscape, titled
        /// with the window title and the office name.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.GetValue("(GV)PrintYn"))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent printContent = new MjDataGridPrintContent
            {
                Header =
                {
                    Title = Title,
                    LeftText = GVar.LoginUser.OfficeName
                },
                IsLandscape = true
            };

            dataGridCardLog.PrintDialog(printContent);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports the log grid only; the card grid is never exported.
            GMod.ExportToExcel(dataGridCardLog, false, "", false, false, false, true);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Handles the payment link for selected log rows. A row already linked as a payment
        /// (linktype 0) is offered for cancellation. A row linked in any other way stops the action
        /// with a message. Otherwise the unlinked rows with a non-zero amount go to
        /// CardRecvPaySaveWindow.
        /// </summary>
        private void btnPayProcess_Click(object sender, RoutedEventArgs e)
        {
            string sCodes = string.Empty;
            // VisibleRowCount checks that the grid has rows, not that any are selected; an empty
            // selection is caught later when no codes are collected.
            if (dataGridCardLog.VisibleRowCount <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04998);
                return;
            }


            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT))
                return;

            bool bCancel = false;
            // Only the first row that is cancelled or already linked is handled. The loop then
            // breaks and the method returns without opening the save window.
            foreach (var item in dataGridCardLog.SelectedItems)
            {
                DataRow drLog = ((DataRowView)item).Row;
                if (drLog["linktype"].ToString() == "0")
                {
                    // Answering No skips this row and moves on to the next selected item, so that
                    // row is not checked against the other link types.
                    if (MsgBox.ShowYesNo("등록된 처리 내역을 취소하시겠습니까?", "") != MessageBoxResult.Yes)
                        continue;

                    // Clearing linkcode and linktype returns the row to the unlinked state that
                    // the code collection below looks for. A return value of -1 is taken as
                    // failure and the delete is not offered.
                    string sQuery = "UPDATE card_buy_log SET linkcode = 0, linktype = NULL WHERE code = " + drLog["code"].ToString();
                    if (GVar.Db.ExecuteNonQuery(sQuery) == -1)
                        continue;

                    if (MsgBox.ShowYesNo("선택한 내역의 출금처리가 취소되었습니다. 출금내역도 삭제하시겠습니까?", "") == MessageBoxResult.Yes)
                    {
                        // linkcode holds the payment row's nidx for linktype 0, so this removes
                        // the linked payment.
                        sQuery = "DELETE FROM payment WHERE nidx = " + drLog["linkcode"].ToString();
                        if (GVar.Db.ExecuteNonQuery(sQuery) != -1)
                            MsgBox.ShowInformation("삭제되었습니다");
                    }
                    bCancel = true;
                    break;
                }

                // Any other non-empty linktype maps to a label: 1 receive, 2 expense, 3
                // accounting. The user is told to cancel through that button.
                if (!string.IsNullOrEmpty(drLog["linktype"].ToString()))
                {
                    string sType = string.Empty;
                    if (drLog["linktype"].ToString() == "1")
                        sType = "입금";
                    else if (drLog["linktype"].ToString() == "2")
                        sType = "경비";
                    else if (drLog["linktype"].ToString() == "3")
                        sType = "회계";

                    MsgBox.ShowInformation(string.Format("이미 {0}처리가 된 건입니다. 취소를 하고싶으시다면 {0}처리를 눌러주시기 바랍니다.", sType));
                    bCancel = true;
                    break;
                }
            }
            if (bCancel)
                return;

            // Builds a comma list of codes for unlinked rows with a non-zero amount. For example,
            // selected codes 7 (linked), 8 (amount 0) and 9 give "9".
            for (int i = 0; i < dataGridCardLog.SelectedItems.Count; i++)
            {
                DataRow dr = ((DataRowView)dataGridCardLog.SelectedItems[i]).Row;
                if (dr["linkcode"].ToString().Equals("0") && GMod.ConvertToDouble(dr["useamt"].ToString()) != 0)
                {
                    if (!string.IsNullOrEmpty(sCodes))
                        sCodes += ",";

                    sCodes += dr["code"].ToString();
                }
            }
            if (sCodes == "")
            {
                MsgBox.ShowInformation(Properties.Resources.Str05017);
                return;
            }

            // The stored table is checked again, because another user may have linked some of
            // these rows after this grid was loaded.
            if (GVar.Db.GetRowCount("card_buy_log", "code in (" + sCodes + ") AND linkcode <> 0", false) > 0)
            {
                MsgBox.ShowInformation("선택된 내역중에 이미 등록된 내역이 있습니다.\r\n재조회 후 등록 바랍니다.");
                return;
            }

            int nidx = 0;
            // Only the first selected card's nidx is passed on; if no card is selected, 0 is
            // passed.
            foreach (var item in dataGridCard.SelectedItems)
            {
                nidx = Convert.ToInt32(((DataRowView)item)["nidx"]);
                break;
            }

            // Mode 0 and BizMode.BOTH are passed to the shared card save window; the log grid is
            // reloaded only when it returns true.
            var wndRPW = new CardRecvPaySaveWindow(0, sCodes, nidx, BizMode.BOTH, false)
            {
                Owner = Owner
            };

            if (wndRPW.ShowDialog() == true)
                Refresh_Sheet_CardLog();
        }
        /// <summary>
        /// Does the same job as the payment handler for expense links (linktype 2 in the cashbook
        /// table). Rows here are collected without checking their amount.
        /// </summary>
        private void btnCashbookProcess_Click(object sender, RoutedEventArgs e)
        {
            string sCodes = string.Empty;

            if (dataGridCardLog.VisibleRowCount <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04998);
                return;
            }

            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT))
                return;

            bool bCancel = false;
            foreach (var item in dataGridCardLog.SelectedItems)
            {
                DataRow drLog = ((DataRowView)item).Row;
                if (drLog["linktype"].ToString() == "2")
                {
                    if (MsgBox.ShowYesNo("등록된 처리 내역을 취소하시겠습니까?", "") != MessageBoxResult.Yes)
                        continue;

                    string sQuery = "UPDATE card_buy_log SET linkcode = 0, linktype = NULL WHERE code = " + drLog["code"].ToString();
                    if (GVar.Db.ExecuteNonQuery(sQuery) == -1)
                        continue;

                    if (MsgBox.ShowYesNo("선택한 내역의 경비처리가 취소되었습니다. 경비내역도 삭제하시겠습니까?", "") == MessageBoxResult.Yes)
                    {
                        // For linktype 2, linkcode holds the cashbook row's code.
                        sQuery = "DELETE FROM cashbook WHERE code = " + drLog["linkcode"].ToString();
                        if (GVar.Db.ExecuteNonQuery(sQuery) != -1)
                            MsgBox.ShowInformation("삭제되었습니다");
                    }
                    bCancel = true;
                    break;
                }

                if (!string.IsNullOrEmpty(drLog["linktype"].ToString()))
                {
                    string sType = string.Empty;
                    if (drLog["linktype"].ToString() == "0")
                        sType = "출금";
                    else if (drLog["linktype"].ToString() == "1")
                        sType = "입금";
                    else if (drLog["linktype"].ToString() == "3")
                        sType = "회계";

                    MsgBox.ShowInformation(string.Format("이미 {0}처리가 된 건입니다. 취소를 하고싶으시다면 {0}처리를 눌러주시기 바랍니다.", sType));
                    bCancel = true;
                    break;
                }
            }
            if (bCancel)
                return;

            // Codes are joined with a trailing comma that is removed below. For example, "9,12,"
            // becomes "9,12".
            foreach (var item in dataGridCardLog.SelectedItems)
            {
                DataRow row = ((DataRowView)item).Row;
                if (row["linkcode"].ToString().Equals("0"))
                {
                    sCodes = sCodes + row["code"] + ",";
                }
            }
            if (sCodes != "")
            {
                sCodes = sCodes.Substring(0, sCodes.Length - 1);
            }
            else
            {
                MsgBox.ShowInformation(Properties.Resources.Str05017);
                return;
            }

            if (GVar.Db.GetRowCount("card_buy_log", "code in (" + sCodes + ") AND linkcode <> 0", false) > 0)
            {
                MsgBox.ShowInformation("선택된 내역중에 이미 등록된 내역이 있습니다.\r\n재조회 후 등록 바랍니다.");
                return;
            }

            int nidx = 0;
            foreach (var item in dataGridCard.SelectedItems)
            {
                nidx = Convert.ToInt32(((DataRowView)item)["nidx"]);
                break;
            }

            // Mode 2 with BizMode.BUY opens the save window for expenses.
            CardRecvPaySaveWindow wndRPW = new CardRecvPaySaveWindow(2, sCodes, nidx, BizMode.BUY, false)
            {
                Owner = Owner
            };

            if (wndRPW.ShowDialog() == true)
            {
                // With m_bCMS_Code set, a copy of the current rows is passed so
                // Refresh_Sheet_CardLog can carry cmscode values into the reloaded rows.
                if (m_bCMS_Code)
                {
                    m_dtCMS = m_dtCardLog.Copy();
                    Refresh_Sheet_CardLog(m_dtCMS);
                }
                else
                    Refresh_Sheet_CardLog();
            }
        }
        #endregion

        private void btnCreditCardLink_Click(object sender, RoutedEventArgs e)
        {
            // Opens the card management screen as an MDI child of the main window.
            MainWindow wndMain = (MainWindow)Application.Current.MainWindow;
            if (wndMain != null)
                wndMain.MdiChildShow(new CreditCardManageUC());
        }

        /// <summary>
        /// Reloads the card list with a wait cursor; the log grid is not refreshed here.
        /// </summary>
        private void btnBankBookRefresh_Click(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;

            Refresh_Sheet_Card();

            Cursor = Cursors.Arrow;
        }      

        /// <summary>
        /// Asks for confirmation and then runs the external updater, which blocks until it
        /// finishes.
        /// </summary>
        private void btnModulUpdate_Click(object sender, RoutedEventArgs e)
        {
            if (MsgBox.ShowYesNo("정말 최신 카드모듈로 업데이트 하시겠습니까?\r\n\r\n컴퓨터환경에 따라 수분의 시간이 소요될 수 있으며,\r\n업데이트 도중 다른 작업은 할 수 없습니다.\r\n\r\n(정상적인 조회를 위해선 최신모듈 필요)", Properties.Resources.Str01499) == MessageBoxResult.No)
            {
                return;
            }

            AldisUpdater();
        }

        private void cmbUseType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// The log query needs at least one loaded card. Refresh_Sheet_CardLog also needs a
        /// selected card.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            if (dataGridCard.VisibleRowCount <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05013);
                return;
            }

            Refresh_Sheet_CardLog();
        }

        /// <summary>
        /// Loads the office's cards that are not hidden and have biztype 0, ordered by name. It
        /// replaces m_dtCard and rebinds the card grid.
        /// </summary>
        private void Refresh_Sheet_Card()
        {
            string sQuery = string.Empty;

            if (m_dtCard != null)
                m_dtCard.Clear();
            // The grid is unbound first, so on a query error or an empty result it stays empty.
            dataGridCard.ItemsSource = null;

            sQuery += @"SELECT a.nidx, a.name, a.cardnumber, a.aType, a.loginType, a.abCert, a.abCertPass, a.abID, a.abPwd, a.uIDNum, a.sToMemo, a.drive, a.sbType, a.resultType, b.code AS cardcode, b.creditcomp";
            sQuery += @" FROM credit_card AS a";
            sQuery += @" LEFT JOIN cardtype AS b ON a.cardcode = b.nidx";
            sQuery += @" WHERE a.hidden = 0";
            // Filters by the logged-in user's office code, so each office sees only its own cards.
            sQuery += @" AND a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sQuery += @" AND a.biztype = 0";
            sQuery += @" ORDER BY a.name";
            try
            {
                m_dtCard = GVar.Db.GetDataTable(sQuery);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }
           

            if (m_dtCard.Rows.Count == 0)
                return;

            // The primary key on nidx is what Refresh_Sheet_CardLog relies on when it calls
            // m_dtCard.Rows.Find.
            GVar.Db.CreateTablePrimaryKey(m_dtCard, "nidx");
            dataGridCard.ItemsSource = m_dtCard; //데이타그리드 ItemSource 에 바인딩
                    
            dataGridCard.Focus();
        }
        
        /// <summary>
        /// Builds the request sent to csa.exe as a flat sequence of tags with no root element.
        /// Values come from the card row and the date picker. With bBackUpUse true, secret fields
        /// are replaced by ****** when their decrypted value is non-empty; that masked copy is only
        /// written to the backup log.
        /// </summary>
        private string CreateSendXML_Card(DataRow dr, bool bBackUpUse = false)
		{
            // Updates m_iCardCompNum and m_sCardCompName from the card name as a side effect.
            SearchCardComp(dr["name"].ToString());

            string sXML = string.Empty;           

            sXML = "";
            sXML += @"<sCode>102</sCode>";
            sXML += @"<sName>승인내역조회</sName>";
            sXML += @"<Idx>1</Idx>";
            sXML += @"<bType>B</bType>";
            sXML += @"<bCode>" + dr["cardcode"] + "</bCode>";
            sXML += @"<bName>" + dr["creditcomp"] + "</bName>";
            // Dashes are removed from the card number. For example, "1234-5678-9012-3456" is sent
            // as "1234567890123456".
            sXML += @"<aNumber>" + dr["cardnumber"].ToString().Replace("-", "") + "</aNumber>";
            sXML += @"<aType>" + dr["aType"] + "</aType>";
            sXML += @"<loginType>" + dr["loginType"] + "</loginType>";
            sXML += @"<abCert></abCert>";

            // loginType "0" sends an empty certificate password. Otherwise the stored abCertPass
            // value is sent without decryption, while abPwd and uIDNum below are decrypted with
            // the shared key.
            if (dr["loginType"].ToString() == "0")
            {
                sXML += @"<abCertPass></abCertPass>";
            }
            else
            {
                if (!bBackUpUse)
                {
                    sXML += @"<abCertPass>" + dr["abCertPass"].ToString() + "</abCertPass>";
                }
                else
                {
                    if (Crypto.DecryptAES128(dr["abCertPass"].ToString(), GVar.CRYPT_KEY) != "")
                    {
                        sXML += @"<abCertPass>******</abCertPass>";
                    }
                    else
                    {
                        sXML += @"<abCertPass></abCertPass>";
                    }
                }
            }

            sXML += @"<abID>" + dr["abID"] + "</abID>";
            if (!bBackUpUse)
            {
                sXML += @"<abPwd>" + Crypto.DecryptAES128(dr["abPwd"].ToString(), GVar.CRYPT_KEY) + "</abPwd>";
            }
            else
            {
                if (Crypto.DecryptAES128(dr["abPwd"].ToString(), GVar.CRYPT_KEY) != "")
                {
                    sXML += @"<abPwd>******</abPwd>";
                }
                else
                {
                    sXML += @"<abPwd></abPwd>";
                }
            }

            if (!bBackUpUse)
            {
                sXML += @"<uIDNum>" + Crypto.DecryptAES128(dr["uIDNum"].ToString(), GVar.CRYPT_KEY) + "</uIDNum>";
            }
            else
            {
                if (Crypto.DecryptAES128(dr["uIDNum"].ToString(), GVar.CRYPT_KEY) != "")
                {
                    sXML += @"<uIDNum>******</uIDNum>";
                }
                else
                {
                    sXML += @"<uIDNum></uIDNum>";
                }
            }
            // Start and end dates are sent without dashes, so "YYYY-MM-DD" becomes "YYYYMMDD".
            sXML += @"<sStartDate>" + dtpDate.Text1.ToString().Replace("-", "") + "</sStartDate>";
            sXML += @"<sEndDate>" + dtpDate.Text2.ToString().Replace("-", "") + "</sEndDate>";
            sXML += @"<fSkipOutput>1</fSkipOutput><fSkipInput>1</fSkipInput>";
            sXML += @"<projCode>ralnetia</projCode>";
            sXML += @"<projName>ralnetia</projName>";
            sXML += @"<userID>" + GVar.Db.DbUser + "</userID>";
            sXML += @"<sToMemo>" + dr["sToMemo"] + "</sToMemo>";
            sXML += @"<drive>" + dr["drive"] + "</drive>";
            sXML += @"<sbType>" + dr["sbType"] + "</sbType>";
            sXML += @"<resultType>1</resultType>";

            return sXML;
		}

        /// <summary>
        /// Collects transactions for each selected card. For each card it checks the date range,
        /// writes the request, runs csa.exe for up to 60 seconds, reads result.txt, inserts rows
        /// that are not yet stored and advances the card's edate. It then reloads the log grid.
        /// Error paths return at once, so cards after a failing one are not collected.
        /// </summary>
        private void Set_CardLog()
		{
            string sQuery = string.Empty;
			string sXML = string.Empty;
			string sXML_Backup = string.Empty;
            string sPath = string.Empty;
            string sFilePath = string.Empty;
            string sRunPath = string.Empty;
            string sResultPath = string.Empty;
            string sResultPath_Backup = string.Empty;
            DataTable dtbLog = null;
            string sStdate = string.Empty;
            string sEddate = string.Empty;
            string sMaxDate = string.Empty;

            if (dataGridCard.SelectedItems.Count <= 0)
            {
                MsgBox.ShowInformation("조회할 카드를 선택하세요.");
                return;
            }

            #region [조건검색 초기화]
            // Sets the filters to "all" and clears the merchant text. The duplicate check below
            // goes through SelectCardLog, and it must see every stored row in the range, linked or
            // not.
            if (cmbUseType.SelectedIndex != 0)
                cmbUseType.SelectedIndex = 0;

            if (txtFranname.Text != "")
                txtFranname.Text = "";
            #endregion

            // An end date after today is moved back to today before the range checks and the
            // request.
            if (System.Convert.ToDateTime(dtpDate.Text2) > System.Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd")))
                dtpDate.SelectedDate2 = DateTime.Now;

            sPath = AppDomain.CurrentDomain.BaseDirectory + "\\CSA2";

            dataGridCardLog.ItemsSource = null;

            if (m_dtCardLog != null) m_dtCardLog.Clear();

            if (dtbLog != null) dtbLog.Clear();

            // Code -1 is queried only to get card_buy_log's column layout; new rows from the
            // result are built from this table.
            dtbLog = GVar.Db.GetDataTable(SelectCardLog("-1"));

            foreach (var item in dataGridCard.SelectedItems)
            {

                DataRow card_row = ((DataRowView)item).Row;

                // The card's stored edate is read before collecting. It is compared with the new
                // end date below, so edate only moves forward.
                sMaxDate = GVar.Db.GetMaxData("credit_card", "edate", "nidx = " + card_row["nidx"], false);
                sStdate = string.Empty;
                sEddate = string.Empty;

                // 조회기간이 3개월 이상이면
                DateTime sEndDate = dtpDate.SelectedDate2;
                // The range may be at most three months from the start. For example, a start on
                // day 10 and an end three months later on day 11 gives a positive gap and stops
                // the whole collection.
                DateTime sMaxDate2 = dtpDate.SelectedDate1.AddMonths(3);

                
                TimeSpan duringDate = sEndDate - sMaxDate2;

                DateTime sEndMonth = dtpDate.SelectedDate2;
                // A range longer than one month only shows a warning; collection still goes ahead.
                DateTime sMaxMonth = dtpDate.SelectedDate1.AddMonths(1);
                TimeSpan duringMonth = sEndMonth - sMaxMonth;

                if (duringDate.TotalDays > 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str05008);
                    return;
                }
                else
                {
                    if (duringMonth.TotalDays > 0)
                        MsgBox.ShowInformation("카드마다 내역 조회 가능 기간이 다릅니다.\r\n\r\n1개월 이상 조회 시 카드에 따라 조회가 안 될 수도 있습니다.");
                }


                // Two versions of the request: the real one is written for csa.exe, the masked one
                // is kept for the backup log.
                sXML = CreateSendXML_Card(card_row, false);
                sXML_Backup = CreateSendXML_Card(card_row, true);

                sFilePath = sPath + "\\Junmun.txt";
                sRunPath = sPath + "\\csa.exe";
                sResultPath = sPath + "\\result.txt";

                // A leftover request file is deleted first. If it still exists, it is locked, and
                // the collection stops.
                if (File.Exists(sFilePath))
                {
                    File.Delete(sFilePath);

                    if (File.Exists(sFilePath))
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str05020);
                        return;
                    }
                }
                File.WriteAllText(sFilePath, sXML, Encoding.Default);
                // A stale result.txt must be removed, otherwise an old result would be parsed for
                // this card. If it cannot be removed, the new request is deleted too.
                if (File.Exists(sResultPath))
                {
                    File.Delete(sResultPath);
                    if (File.Exists(sResultPath))
                    {
                        File.Delete(sFilePath);
                        MsgBox.ShowInformation(Properties.Resources.Str05021);
                        return;
                    }
                }

                if (!File.Exists(sFilePath))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str05011);
                    return;
                }
                // Without csa.exe, the request just written is deleted so it is not left behind.
                if (!File.Exists(sRunPath))
                {
                    File.Delete(sFilePath);
                    MsgBox.ShowInformation(Properties.Resources.Str05022);
                    return;
                }

                WaitDialog wait = new WaitDialog(this.Owner, "카드자료 조회 중...");

                var start = new ProcessStartInfo();

                start.FileName = sRunPath;

                Process csa = null;
                try
                {
                    // csa.exe is started with no arguments. The request file is written before the
                    // start and the result file is read after the exit.
                    csa = Process.Start(start);

                    // Waits up to 60000 ms (60 s). On timeout the method returns; the finally
                    // block still deletes the request file.
                    if (!csa.WaitForExit(60000))
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str05010);
                        wait.Close();
                        return;
                    }
                    dataGridCardLog.Focus();
                }
                catch (Exception)
                {
                    // A failure to start or wait only releases the handle. Processing goes on to
                    // the result check, which reports a missing result.txt.
                    if(csa != null)
                        csa.Close();
                }
                finally
                {
                    // The request holds decrypted login values, and it is removed whether the run
                    // succeeds, times out or throws.
                    try { File.Delete(sFilePath); } catch (IOException) { }
                }

                wait.Close();

                if (!File.Exists(sResultPath))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str05010);
                    return;
                }

                // Holds the first six lines of an error result.
                string[] s = new string[6];
                string text = string.Empty;
                string line = string.Empty;
                using (StreamReader sr = new StreamReader(sResultPath, Encoding.Default))
                {
                    // Any non-empty line starting with "0" marks an error. The file is then read
                    // again from the top and its first six lines are shown. Code "-1400" in the
                    // second line shows only the third line. If no such line appears, line ends up
                    // holding the last line of the file.
                    while ((text = sr.ReadLine()) != null)
                    {
                        line = text;
                        if (line != "" && line.Substring(0, 1) == "0")
                        {
                            long i = 0;
                            using (StreamReader srs = new StreamReader(sResultPath, Encoding.Default))
                            {
                                while ((text = srs.ReadLine()) != null)
                                {
                                    line = text;
                                    s[i] = line;
                                    i++;
                                    // Stops after index 5, so at most six lines fill the array.
                                    if (i > 5)
                                        break;
                                }
                            }

                            if (s[1] == "-1400")
                            {

                                MsgBox.ShowInformation(s[2]);
                                return;
                            }
                            else
                            {
                                MsgBox.ShowInformation(string.Format("{0}\r\n{1}\r\n{2}\r\n{3}\r\n{4}\r\n{5}\r\n", s[0], s[1], s[2], s[3], s[4], s[5]));
                                return;
                            }
                        }
                    }
                }

                // Only the last line read is used. A LIST line is split into one chunk per LIST
                // element. Otherwise an MSG or DEBUG element is shown to the user.
                if (line.Contains("<LIST>"))
                {
                    string[] sr = System.Text.RegularExpressions.Regex.Split(line, "<LIST>");

                    if (sr.Length < 1)
                    {
                        MsgBox.ShowInformation("카드 조회결과가 형식에 맞지 않습니다.(result.txt)\r\n\r\n다음과 같은 경우 이 오류가 발생할 수 있습니다.\r\n\r\n" + " 1. 카드 사이트가 업데이트 된 경우: 이 컴퓨터에서 해당 카드 사이트에 로그인/로그아웃 후 재시도바랍니다.\r\n" + Properties.Resources.Str05023);
                    }

                    // sr[0] is the text before the first LIST tag. Each later piece gets its tag
                    // back. For example, "x<LIST>a<LIST>b" becomes "<LIST>a" and "<LIST>b".
                    string[] line2 = new string[sr.Length - 1];
                    for (int i = 0; i < sr.Length - 1; i++)
                    {
                        line2[i] = "<LIST>" + sr[i + 1];
                        // Special characters are fixed before LoadXml, because a bare "&" or "<"
                        // inside values would make the chunk invalid XML.
                        line2[i] = ReplaceSpecialChar(line2[i]);
                        // Cuts the last 9 characters, the length of "</OUTPUT>", which removes
                        // that closing tag when it ends the chunk.
                        if (line2[i].Contains("</OUTPUT>"))
                            line2[i] = line2[i].Substring(0, line2[i].Length - 9);

                        XmlDocument xmlDoc = new XmlDocument();
                        // With no resolver, loading does not fetch external resources referenced
                        // in the text.
                        xmlDoc.XmlResolver = null;

                        xmlDoc.LoadXml(line2[i]);

                        XmlNodeList c1 = xmlDoc.GetElementsByTagName("LIST");

                        sResultPath_Backup = sPath + "\\result_back.txt";

                        // The first chunk of a run copies the whole result.txt if no backup exists
                        // yet. Later chunks append a timestamp, the masked request and the chunk.
                        if (!File.Exists(sResultPath_Backup))
                        {
                            File.Copy(sResultPath, sResultPath_Backup);
                        }
                        else
                        {
                            string textBackup = string.Empty;
                            textBackup = "\r\n\r\n날짜: " + DateTime.Now.ToString("yy-MM-dd_hh:mm:ss") + "\r\n" + sXML_Backup + "\r\n" + sr[0] + line2[i];
                            File.AppendAllText(sResultPath_Backup, textBackup, Encoding.Default); ;
                        }

                        // A chunk whose first LIST element is empty has no transactions. It is
                        // skipped before any rows are built and before edate is updated.
                        if (c1[0].InnerText == "")
                            continue;
                        XmlNodeList c1_1 = xmlDoc.GetElementsByTagName("USEDATE");
                        XmlNodeList c1_2 = xmlDoc.GetElementsByTagName("USETIME");
                        XmlNodeList c1_3 = xmlDoc.GetElementsByTagName("USEDIS");
                        XmlNodeList c1_4 = xmlDoc.GetElementsByTagName("INSTRMMON");
                        XmlNodeList c1_5 = xmlDoc.GetElementsByTagName("USEAMT");
                        XmlNodeList c1_6 = xmlDoc.GetElementsByTagName("FRANNAME");
                        XmlNodeList c1_7 = xmlDoc.GetElementsByTagName("REGNUM");
                        XmlNodeList c1_8 = xmlDoc.GetElementsByTagName("TIP");
                        XmlNodeList c1_9 = xmlDoc.GetElementsByTagName("FXUSE");
                        XmlNodeList c1_10 = xmlDoc.GetElementsByTagName("PURDIS");
                        XmlNodeList c1_11 = xmlDoc.GetElementsByTagName("REQDATE");
                        XmlNodeList c1_12 = xmlDoc.GetElementsByTagName("REGNO");
                        XmlNodeList c1_13 = xmlDoc.GetElementsByTagName("SURTAX");
                        XmlNodeList c1_14 = xmlDoc.GetElementsByTagName("FXAMT");
                        XmlNodeList c1_15 = xmlDoc.GetElementsByTagName("FXKORAMT");
                        XmlNodeList c1_16 = xmlDoc.GetElementsByTagName("WORKKIND");
                        XmlNodeList c1_17 = xmlDoc.GetElementsByTagName("REGNUM2");
                        XmlNodeList c1_18 = xmlDoc.GetElementsByTagName("ADDR1");
                        XmlNodeList c1_19 = xmlDoc.GetElementsByTagName("ADDR2");
                        XmlNodeList c1_20 = xmlDoc.GetElementsByTagName("TEL");
                        XmlNodeList c1_21 = xmlDoc.GetElementsByTagName("FXNAME");
                        XmlNodeList c1_22 = xmlDoc.GetElementsByTagName("WORKCODE");
                        XmlNodeList c1_23 = xmlDoc.GetElementsByTagName("PRENAME");
                        XmlNodeList c1_24 = xmlDoc.GetElementsByTagName("FXCODE");
                        XmlNodeList c1_25 = xmlDoc.GetElementsByTagName("FXDATE");
                        XmlNodeList c1_26 = xmlDoc.GetElementsByTagName("APPNUM");
                        XmlNodeList c1_27 = xmlDoc.GetElementsByTagName("CARDNUM");
                        XmlNodeList c1_28 = xmlDoc.GetElementsByTagName("INSTRMNM");

                        // The tag lists are read in parallel by index k, so each tag must occur as
                        // often as USEDATE does.
                        for (int k = 0; k < c1_1.Count; k++)
                        {
                            DataRow drCardLog = dtbLog.NewRow();

                            // Eight digits become a dashed date. For example, "12345678" becomes
                            // "1234-56-78".
                            drCardLog["usedate"] = c1_1[k].InnerText.Substring(0, 4) + "-" + c1_1[k].InnerText.Substring(4, 2) + "-" + c1_1[k].InnerText.Substring(6, 2);
                            // Six digits become a time. For example, "093015" becomes "09:30:15".
                            drCardLog["usetime"] = c1_2[k].InnerText.Substring(0, 2) + ":" + c1_2[k].InnerText.Substring(2, 2) + ":" + c1_2[k].InnerText.Substring(4, 2);
                            drCardLog["usedis"] = c1_3[k].InnerText;
                            drCardLog["instrmmon"] = c1_4[k].InnerText;
                            // Thousands separators are removed before conversion. For example,
                            // "12,500" becomes 12500.
                            drCardLog["useamt"] = GMod.ConvertToDouble(c1_5[k].InnerText.Replace(",", ""));
                            drCardLog["franname"] = c1_6[k].InnerText.Replace(",", "");
                            drCardLog["regnum"] = c1_7[k].InnerText;
                            drCardLog["tip"] = GMod.ConvertToDouble(c1_8[k].InnerText.Replace(",", ""));
                            drCardLog["fxuse"] = c1_9[k].InnerText;
                            drCardLog["purdis"] = c1_10[k].InnerText;
                            // An empty request date gets a fixed fallback value, so
                            // InsertCardLog's 10-character substring still works.
                            drCardLog["reqdate"] = (c1_11[k].InnerText != string.Empty) ? c1_11[k].InnerText.Substring(0, 4) + "-" + c1_11[k].InnerText.Substring(4, 2) + "-" + c1_11[k].InnerText.Substring(6, 2) : "1900-01-01";
                            drCardLog["regno"] = c1_12[k].InnerText;
                            drCardLog["surtax"] = GMod.ConvertToDouble(c1_13[k].InnerText.Replace(",", ""));
                            drCardLog["fxamt"] = GMod.ConvertToDouble(c1_14[k].InnerText.Replace(",", ""));
                            drCardLog["fxkoramt"] = GMod.ConvertToDouble(c1_15[k].InnerText.Replace(",", ""));
                            drCardLog["workkind"] = c1_16[k].InnerText;
                            drCardLog["regnum2"] = c1_17[k].InnerText;
                            drCardLog["addr1"] = c1_18[k].InnerText;
                            drCardLog["addr2"] = c1_19[k].InnerText;
                            drCardLog["tel"] = c1_20[k].InnerText;
                            drCardLog["fxname"] = c1_21[k].InnerText;
                            drCardLog["workcode"] = GMod.ConvertToInt(c1_22[k].InnerText);
                            drCardLog["prename"] = c1_23[k].InnerText;
                            drCardLog["fxcode"] = GMod.ConvertToInt(c1_24[k].InnerText);
                            drCardLog["fxdate"] = c1_25[k].InnerText;
                            drCardLog["appnum"] = c1_26[k].InnerText;
                            drCardLog["cardnum"] = c1_27[k].InnerText;
                            drCardLog["instrmnm"] = GMod.ConvertToInt(c1_28[k].InnerText);

                            dtbLog.Rows.Add(drCardLog);
                        }

                        // dtbLog is cleared only after all chunks of a card, so rows from earlier
                        // chunks are checked again. They were inserted already and now appear in
                        // dtColl, so they are skipped.
                        if (dtbLog.Rows.Count > 0)
                        {
                            sStdate = dtpDate.Text1;
                            sEddate = dtpDate.Text2;

                            // Reads the stored rows for this card's number within the request
                            // range; these are the rows to test for duplicates.
                            DataTable dtColl = GVar.Db.GetDataTable(SelectCardLog("", card_row["name"].ToString(), card_row["cardnumber"].ToString(), sStdate, sEddate));
                            bool bIns = true;

                            foreach (DataRow dr in dtbLog.Rows)
                            {
                                bIns = true;
                                foreach (DataRow dritm in dtColl.Rows)
                                {
                                    // A row counts as already stored when both usedate and appnum
                                    // (compared as text) match a stored row.
                                    if (dr["usedate"].ToString() == dritm["usedate"].ToString()
                                        && dr["appnum"].ToString() == dritm["appnum"].ToString())
                                    {
                                        bIns = false;
                                        break;
                                    }
                                }
                                if (bIns)
                                    InsertCardLog(dr);
                            }
                        }

                        // sEddate is set only when rows were built. edate is moved only when the
                        // new end date is later than the stored one; otherwise continue skips the
                        // update for this chunk.
                        if (sEddate != "")
                        {
                            if( sMaxDate != "")
                            {
                                if ( Convert.ToDateTime(sMaxDate).CompareTo(System.Convert.ToDateTime(sEddate)) >= 0)
                                    continue;
                            }
                            sQuery = "UPDATE credit_card SET edate = '" + sEddate + "' WHERE nidx = " + card_row["nidx"];
                            //일최대조회일 수정
                            GVar.Db.ExecuteNonQuery(sQuery);
                        }
                    }
                    // Empties the template table before the next card, and waits half a second
                    // between card runs.
                    dtbLog.Clear();
                    Thread.Sleep(500);
                }
                else if (line.Contains("MSG"))
                {
                    // Cuts out the text between <MSG> and </MSG> and parses only that part, so the
                    // rest of the line cannot break LoadXml.
                    string[] line2 = System.Text.RegularExpressions.Regex.Split(line, "<MSG>");
                    line = "<MSG>" + line2[1];

                    line2 = System.Text.RegularExpressions.Regex.Split(line, "</MSG>");
                    line = line2[0] + "</MSG>";

                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;

                    xmlDoc.LoadXml(line);

                    XmlNodeList c3 = xmlDoc.GetElementsByTagName("MSG");

                    MsgBox.ShowInformation(c3[0].InnerText);
                }
                else if (line.Contains("DEBUG"))
                {
                    // The DEBUG branch keeps everything after the opening tag and shows the
                    // element's text.
                    string[] line2 = System.Text.RegularExpressions.Regex.Split(line, "<DEBUG>");
                    line = "<DEBUG>" + line2[1];

                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;

                    xmlDoc.LoadXml(line);

                    XmlNodeList c5 = xmlDoc.GetElementsByTagName("DEBUG");

                    MsgBox.ShowInformation(c5[0].InnerText);
                }
            }
            // Reloads the log grid for all selected cards with the current snapshot, which may be
            // null.
            Refresh_Sheet_CardLog(m_dtCMS);
		}

        /// <summary>
        /// Loads the log rows for the selected cards and the picked range. Each row's chk text is
        /// filled from its link, and the card name and formatted number are looked up. When
        /// m_bCMS_Code is set and _dtCMS is given, cmscode values are carried over from matching
        /// snapshot rows.
        /// </summary>
        private void Refresh_Sheet_CardLog(DataTable _dtCMS = null)
		{
            string sQuery = string.Empty;

            dataGridCardLog.ItemsSource = null;

            // Without a selected card, SelectCardLog would build no card filter, so the query is
            // refused.
            if (dataGridCard.SelectedItems.Count <= 0)
            {
                MsgBox.ShowInformation("조회할 카드를 선택해주세요.");
                return;
            }

            sQuery = SelectCardLog();

            try
            {
                m_dtCardLog = GVar.Db.GetDataTable(sQuery);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }
            

            if (m_dtCardLog == null)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
                return;
            }

            //m_dtCard 에 카드명과 카드번호 체크
            sQuery = "";
            // Two display columns are added on the client side; they are filled below from
            // m_dtCard.
            m_dtCardLog.Columns.Add("cardnm", typeof(string));
            m_dtCardLog.Columns.Add("cardnumber", typeof(string));
            Dictionary<string, string> dicCardnum = new Dictionary<string, string>();
            string sCardnumber = string.Empty;
            // Maps each dash-stripped card number to its nidx. On duplicate numbers the first card
            // wins.
            for (int i = 0; i < m_dtCard.Rows.Count; i++)
            {
                sCardnumber = m_dtCard.Rows[i]["cardnumber"].ToString().Replace("-", "").Trim();
                if (dicCardnum.ContainsKey(sCardnumber) == false)
                {
                    dicCardnum.Add(sCardnumber, m_dtCard.Rows[i]["nidx"].ToString());
                }
            }

            foreach (DataRow drCardLog in m_dtCardLog.Rows)
            {
                // For linked rows, chk gets a label with the linkcode. Types 0 and 1 add the
                // customer name of the payment or receive row; type 3 adds the customer of the
                // first account book detail (LIMIT 0, 1); type 2 has no name lookup; type 9 gets a
                // fixed label.
                if (GMod.ConvertToInt(drCardLog["linkcode"].ToString()) != 0)
                {
                    if (drCardLog["linktype"].ToString().Equals("0"))
                    {
                        drCardLog["chk"] = Properties.Resources.Str05000 + drCardLog["linkcode"] + ")";
                        sQuery = "SELECT b.comp_name FROM payment AS a INNER JOIN customers AS b ON (a.ccode = b.code)";
                        sQuery += " WHERE a.nidx = " + drCardLog["linkcode"];
                        drCardLog["chk"] += " - " + GVar.Db.ExecuteScalar(sQuery);
                    }
                    else if (drCardLog["linktype"].ToString().Equals("1"))
                    {
                        drCardLog["chk"] = Properties.Resources.Str05003 + drCardLog["linkcode"] + ")";
                        sQuery = "SELECT b.comp_name FROM receive AS a INNER JOIN customers AS b ON (a.ccode = b.code)";
                        sQuery += " WHERE a.nidx = " + drCardLog["linkcode"];
                        drCardLog["chk"] += " - " + GVar.Db.ExecuteScalar(sQuery);
                    }
                    else if (drCardLog["linktype"].ToString().Equals("2"))
                    {
                        drCardLog["chk"] = Properties.Resources.Str05001 + drCardLog["linkcode"] + ")";
                    }
                    else if (drCardLog["linktype"].ToString().Equals("3"))
                    {
                        drCardLog["chk"] = Properties.Resources.Str05002 + drCardLog["linkcode"] + ")";
                        sQuery = "SELECT c.comp_name FROM accountbook_d as a ";
                        sQuery += " INNER JOIN account_cust AS b ON a.ac_ccode = b.code";
                        sQuery += " INNER JOIN customers AS c ON b.ccode = c.code";
                        sQuery += " WHERE a.midx = " + drCardLog["linkcode"];
                        sQuery += " LIMIT 0, 1";
                        drCardLog["chk"] += " - " + GVar.Db.ExecuteScalar(sQuery);
                    }
                    else if (drCardLog["linktype"].ToString().Equals("9"))
                    {
                        drCardLog["chk"] = Properties.Resources.Str01498;
                    }
                }

                if (m_bCMS_Code && _dtCMS != null)
                {
                    // Only rows with bankcode "003" are matched, on equal dealdate, bkorder and
                    // number. When several snapshot rows match, the last one's cmscode is kept.
                    if (drCardLog["bankcode"].ToString() == "003")
                    {
                        foreach (DataRow dr in _dtCMS.Rows)
                        {
                            if (drCardLog["dealdate"].ToString().Equals(dr["dealdate"].ToString())
                                && drCardLog["bkorder"].ToString().Equals(dr["bkorder"].ToString())
                                && drCardLog["number"].ToString().Equals(dr["number"].ToString()))
                            {
                                drCardLog["cmscode"] = dr["cmscode"];
                            }
                        }
                    }
                }

                // Stored cardnum has no dashes, so it matches the stripped keys; Find works
                // through the primary key set in Refresh_Sheet_Card.
                if(dicCardnum.ContainsKey(drCardLog["cardnum"].ToString()))
                {
                    string sNidx = dicCardnum[drCardLog["cardnum"].ToString()];
                    DataRow drCard = m_dtCard.Rows.Find(sNidx);
                    drCardLog["cardnm"] = drCard["name"];
                    drCardLog["cardnumber"] = drCard["cardnumber"];
                }
            }

            dataGridCardLog.ItemsSource = m_dtCardLog;


            // The snapshot is used for one refresh only; clearing it keeps later refreshes from
            // reapplying old cmscode values.
            if (m_dtCMS != null)
                m_dtCMS = null;
		}

        /// <summary>
        /// Makes a result chunk parseable as XML. It rewrites the "&lt;주&gt;" marker to "(주)",
        /// removes every "&amp;", and escapes "&lt;" and "&gt;" found inside Gubun elements.
        /// </summary>
        private string ReplaceSpecialChar(string sXML)
        {
            string sRet = sXML;

            sRet = sRet.Replace("<주>", "(주)");

            // "&" is removed before the escaping below, so the "&lt;" and "&gt;" added later
            // survive.
            sRet = sRet.Replace("&", "");

            // Gubun 에 특수문자 체크
            int nFind, nEndFind;
            string sFind = string.Empty;
            string sLine = string.Empty;

            nFind = 0;
            nEndFind = 0;
            while (true)
            {
                bool bReplace = false;

                // The search restarts one character after the previous match, so each Gubun
                // element is visited once.
                nFind = sRet.IndexOf("<Gubun>", nFind + 1);
                if (nFind == -1)
                    break;

                nEndFind = sRet.IndexOf("</Gubun>", nFind + 1);

                // The text between the tags starts 7 characters after <Gubun>, which is that tag's
                // length. For example, "<Gubun>A<B</Gubun>" gives "A<B".
                sFind = sRet.Substring(nFind + 7, nEndFind - nFind - 7);
                if (sFind != "" && sFind.Contains("<"))
                {
                    sLine = sFind.Replace("<", "&lt;");
                    bReplace = true;
                }

                if (sLine != "" && sFind.Contains(">"))
                {
                    sLine = sLine.Replace(">", "&gt;");
                    bReplace = true;
                }

                if (bReplace == true)
                {
                    // Replaces every occurrence of the raw inner text in the whole string. For
                    // example, "A<B" becomes "A&lt;B".
                    sRet = sRet.Replace(sFind, sLine);
                }
            }

            return sRet;
        }
        #region [card_buy_log 처리]
        /// <summary>
        /// Prepares a value for a single-quoted SQL literal by doubling backslashes and single
        /// quotes. For example, "O'Neil" becomes "O''Neil". A null value gives an empty string.
        /// </summary>
        private static string SqlStr(object value)
        {
            if (value == null)
                return string.Empty;

            return value.ToString().Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Inserts one parsed row into card_buy_log. Text fields are quoted through SqlStr, numeric
        /// fields are written as they are with empty values replaced by 0, and the current user is
        /// recorded as both creator and updater.
        /// </summary>
        private void InsertCardLog(DataRow _dr)
        {
            string sQuery = string.Empty;
            
            sQuery = "INSERT INTO card_buy_log";
            sQuery += " (usedate, usetime, usedis, instrmmon, useamt, franname, regnum, tip, fxuse, purdis, reqdate, regno, surtax, fxamt, fxkoramt";
            sQuery += ", workkind, regnum2, addr1, addr2, tel, fxname, workcode, prename, fxcode, fxdate, appnum, cardnum, instrmnm, data_created, data_creator, data_updater)";
            sQuery += " VALUES ( ";
            // The first 10 characters keep the "YYYY-MM-DD" part of the date text set during
            // parsing.
            sQuery += "'" + SqlStr(_dr["usedate"].ToString().Substring(0, 10)) + "'";
            sQuery += ", '" + SqlStr(_dr["usetime"]) + "'";
            sQuery += ", '" + SqlStr(_dr["usedis"]) + "'";
            sQuery += ", '" + SqlStr(_dr["instrmmon"]) + "'";
            // useamt is written without quotes or an empty check; parsing always sets it through
            // ConvertToDouble.
            sQuery += ", " + _dr["useamt"];
            sQuery += ", '" + SqlStr(_dr["franname"]) + "'";
            sQuery += ", '" + SqlStr(_dr["regnum"]) + "'";
            sQuery += ", " + (_dr["tip"].ToString() == string.Empty ? 0 : _dr["tip"]);
            sQuery += ", '" + SqlStr(_dr["fxuse"]) + "'";
            sQuery += ", '" + SqlStr(_dr["purdis"]) + "'";
            sQuery += ", '" + SqlStr(_dr["reqdate"].ToString().Substring(0, 10)) + "'";
            sQuery += ", '" + SqlStr(_dr["regno"]) + "'";
            sQuery += ", " + (_dr["surtax"].ToString() == string.Empty ? 0 : _dr["surtax"]);
            sQuery += ", " + (_dr["fxamt"].ToString() == string.Empty ? 0 : _dr["fxamt"]);
            sQuery += ", " + (_dr["fxkoramt"].ToString() == string.Empty ? 0 : _dr["fxkoramt"]);
            sQuery += ", '" + SqlStr(_dr["workkind"]) + "'";
            sQuery += ", '" + SqlStr(_dr["regnum2"]) + "'";
            sQuery += ", '" + SqlStr(_dr["addr1"]) + "'";
            sQuery += ", '" + SqlStr(_dr["addr2"]) + "'";
            sQuery += ", '" + SqlStr(_dr["tel"]) + "'";
            sQuery += ", '" + SqlStr(_dr["fxname"]) + "'";
            sQuery += ", '" + SqlStr(_dr["workcode"]) + "'";
            sQuery += ", '" + SqlStr(_dr["prename"]) + "'";
            sQuery += ", " + (_dr["fxcode"].ToString() == string.Empty ? 0 : _dr["fxcode"]);
            sQuery += ", " + (_dr["fxdate"].ToString() == string.Empty ? 0 : _dr["fxdate"]);
            sQuery += ", '" + SqlStr(_dr["appnum"]) + "'";
            sQuery += ", '" + SqlStr(_dr["cardnum"]) + "'";
            sQuery += ", '" + SqlStr(_dr["instrmnm"]) + "'";
            // The creation time comes from the database clock, not the client's.
            sQuery += ", NOW()";
            sQuery += ", " + GVar.LoginUser.UserCode;
            sQuery += ", " + GVar.LoginUser.UserCode;
            sQuery += ")";

            GVar.Db.ExecuteNonQuery(sQuery);
        }

        /// <summary>
        /// Builds the log query. With _code it selects one row by code; otherwise it selects rows
        /// in the date range. The merchant filter, link-state combo and a card-number list come
        /// either from the selected cards or from the single number passed in.
        /// </summary>
        private string SelectCardLog(string _code = "", string _sNames = "", string _sNumbers = "", string _sDate = "", string _eDate = "")
        {
            string sQuery = string.Empty;
            string sNames = string.Empty;
            string sNumbers = string.Empty;
            string sStd = string.Empty;
            string sEdd = string.Empty;

            // Each selected card adds a quoted name and number followed by a comma; the trailing
            // comma is trimmed below.
            foreach (var item in dataGridCard.SelectedItems)
            {
                DataRow dr = ((DataRowView)item).Row;
                sNames = sNames + "'" + dr["name"] + "',";
                sNumbers = sNumbers + "'" + dr["cardnumber"] + "',";
            }

            if (_sNames == "")
            {
                if (sNames.Length > 0)
                    sNames = sNames.Substring(0, sNames.Length - 1);
            }
            else
            {
                sNames = "'" + _sNames + "'";
            }

            if (_sNumbers == "")
            {
                if (sNumbers.Length > 0)
                    sNumbers = sNumbers.Substring(0, sNumbers.Length - 1);
            }
            else
            {
                // A passed-in number replaces the selected-card list. Set_CardLog uses this to
                // limit the duplicate check to one card.
                sNumbers = "'" + _sNumbers + "'";
            }

            // When no start date is passed, both dates come from the picker, and any passed end
            // date is ignored.
            if (_sDate == "")
            {
                sStd = dtpDate.Text1;
                sEdd = dtpDate.Text2;
            }
            else
            {
                sStd = _sDate;
                sEdd = _eDate;
            }
            sQuery = "SELECT a.code, a.usedate, a.usetime, a.usedis, a.instrmmon, a.useamt, a.franname, a.regnum, a.tip, a.fxuse, a.purdis, reqdate, a.regno, a.surtax, a.fxamt, a.fxkoramt";
            // The empty chk column gives Refresh_Sheet_CardLog a place to write each row's link
            // status text.
            sQuery += ", a.workkind, a.regnum2, a.addr1, a.addr2, a.tel, a.fxname, a.workcode, a.prename, a.fxcode, a.fxdate, a.appnum, a.cardnum, a.instrmnm, a.linkcode, a.linktype, '' AS chk";
            sQuery += " FROM card_buy_log AS a";
            sQuery += " WHERE";

            if (_code != "") // 개별 조회
            {
                sQuery += " a.code = " + _code;
            }
            else // 리스트 조회
            {
                sQuery += " a.usedate BETWEEN '" + sStd + "' AND '" + sEdd + "'";
            }

            // The merchant text is matched anywhere in franname; an empty box adds no filter.
            if (txtFranname.Text != "")
                sQuery += " AND a.franname LIKE '%" + SqlStr(txtFranname.Text) + "%'";

            // Index 0 shows all rows, 1 only unlinked rows (linkcode 0), and 2 only linked rows.
            if (cmbUseType.SelectedIndex == 1)
            {
                sQuery += " AND a.linkcode = 0";
            }
            else if (cmbUseType.SelectedIndex == 2)
            {
                sQuery += " AND a.linkcode <> 0";
            }

            if(!string.IsNullOrEmpty(sNumbers))
            {
                // Dashes are removed so the list matches cardnum, which is stored without them.
                sNumbers = sNumbers.Replace("-", "");
                sQuery += " AND a.cardnum IN (" + sNumbers + ")";
            }

            sQuery += " ORDER BY a.usedate, a.usetime";

            return sQuery;
        }

        /// <summary>
        /// Handles the accounting link for exactly one selected row. A row with linktype 3 is
        /// offered for cancellation and deletion of its account book entry. Any other link stops
        /// with a message. An unlinked row opens CardAcntBookSaveWindow.
        /// </summary>
        private void btnAcntBook_Click(object sender, RoutedEventArgs e)
        {
            if (dataGridCardLog.VisibleRowCount <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04998);
                return;
            }

            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT))
                return;

            // More than one selected row is refused; the first selected item is taken below.
            if (dataGridCardLog.SelectedItems.Count > 1)
            {
                MsgBox.ShowInformation("회계 처리는 1건 씩 가능합니다.");
                return;
            }

            DataRow dr = null;
            foreach (var item in dataGridCardLog.SelectedItems)
            {
                dr = ((DataRowView)item).Row;
                break;
            }

            if (dr == null)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05005);
                return;
            }

            if (dr["linktype"].ToString() == "3")
            {
                if (MsgBox.ShowYesNo("등록된 처리 내역을 취소하시겠습니까?", "") == MessageBoxResult.Yes)
                {
                    string sQuery = "UPDATE card_buy_log SET linkcode = 0, linktype = NULL WHERE code = " + dr["code"].ToString();
                    if (GVar.Db.ExecuteNonQuery(sQuery) != -1
                        && MsgBox.ShowYesNo("선택한 내역의 회계처리가 취소되었습니다. 회계내역도 삭제하시겠습니까?", "") == MessageBoxResult.Yes)
                    {
                        // For linktype 3, linkcode holds the account book master's midx.
                        sQuery = "DELETE FROM accountbook_m WHERE midx = " + dr["linkcode"].ToString();
                        if (GVar.Db.ExecuteNonQuery(sQuery) != -1)
                            MsgBox.ShowInformation("삭제되었습니다");
                    }
                }
                return;
            }

            if (!string.IsNullOrEmpty(dr["linktype"].ToString()))
            {
                string sType = string.Empty;
                if (dr["linktype"].ToString() == "0")
                    sType = "출금";
                else if (dr["linktype"].ToString() == "1")
                    sType = "입금";
                else if (dr["linktype"].ToString() == "2")
                    sType = "경비";

                MsgBox.ShowInformation(string.Format("이미 {0}처리가 된 건입니다. 취소를 하고싶으시다면 {0}처리를 눌러주시기 바랍니다.", sType));
                return;
            }

            int nType = 0;
            string sCode = string.Empty;
            double dUseAmt = 0;
            double dFxKorAmt = 0;

            sCode = dr["code"].ToString();
            dUseAmt = 0;
            // dUseAmt stays 0, so nType is 1 only when useamt is negative. For example, -5000
            // gives 0 > -5000 and nType 1; 5000 gives nType 0.
            dFxKorAmt = GMod.ConvertToDouble(dr["useamt"]);

            // The row is checked again in the database, in case another user linked it after the
            // grid was loaded.
            if (GVar.Db.GetRowCount("card_buy_log", "code = " + sCode + " AND linkcode <> 0", false) > 0)
            {
                MsgBox.ShowInformation("선택된 내역중에 이미 등록된 내역이 있습니다.\r\n재조회 후 등록 바랍니다.");
                return;
            }

            if (dUseAmt > dFxKorAmt)
            {
                nType = 1;
            }
            else
            {
                nType = 0;
            }

            int nidx = 0;
            foreach (var item in dataGridCard.SelectedItems)
            {
                nidx = Convert.ToInt32(((DataRowView)item)["nidx"]);
                break;
            }

            var wndPW = new CardAcntBookSaveWindow(nType, sCode, nidx, false)
            {
                Owner = Owner
            };

            // After a successful save, the grid is reloaded the same way as in the cashbook
            // handler.
            if (wndPW.ShowDialog() == true)
            {
                if (m_bCMS_Code)
                {
                    m_dtCMS = m_dtCardLog.Copy();
                    Refresh_Sheet_CardLog(m_dtCMS);
                }
                else
                    Refresh_Sheet_CardLog();
            }   
        }

        #endregion
        /// <summary>
        /// Opens the options window with this form's config and reapplies the default date range
        /// only when it returns true.
        /// </summary>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            BankAccountLinkOptionWindow wndTaxMLK = new BankAccountLinkOptionWindow(m_cfgForm) { Owner = Owner };

            bool? bRet = wndTaxMLK.ShowDialog();

            if (bRet != true)
                return;

            this.InitFormConfig();
        }

        /// <summary>
        /// Reads the saved default period, stored as its numeric enum text, and applies it to the
        /// date picker. A missing or unparsable value falls back to TODAY.
        /// </summary>
        private void InitFormConfig()
        {
            string sKey = "기본검색기간1";
            TermSettingType enumDefaultTerm1 = TermSettingType.TODAY;

            string sValue = m_cfgForm.GetValue(sKey, enumDefaultTerm1.ToString("D"));

            TermSettingType enumDataTerm;
            if (Enum.TryParse(sValue, out enumDataTerm) == false)
                enumDataTerm = enumDefaultTerm1;

            GMod.ApplyTermSetting(enumDataTerm, dtpDate);
        }
        
        /// <summary>
        /// Sets a company number and label from the first keyword found in the card name, checked
        /// in the order written. When no keyword matches, the previous card's values stay.
        /// </summary>
        private void SearchCardComp(string sCardName)
        {
            if(sCardName.Contains("씨티") || sCardName.Contains("시티"))
            {
                m_iCardCompNum = 501;
                m_sCardCompName = "씨티카드";
            }
            else if (sCardName.Contains("국민"))
            {
                m_iCardCompNum = 502;
                m_sCardCompName = "국민카드";
            }
            else if (sCardName.Contains("BC") || sCardName.Contains("비씨") || sCardName.Contains("비시"))
            {
                m_iCardCompNum = 503;
                m_sCardCompName = "BC카드";
            }
            else if (sCardName.Contains("삼성"))
            {
                m_iCardCompNum = 504;
                m_sCardCompName = "삼성카드";
            }
            else if (sCardName.Contains("현대"))
            {
                m_iCardCompNum = 505;
                m_sCardCompName = "현대카드";
            }
            else if (sCardName.Contains("신한"))
            {
                m_iCardCompNum = 506;
                m_sCardCompName = "신한카드";
            }
            else if (sCardName.Contains("롯데"))
            {
                m_iCardCompNum = 508;
                m_sCardCompName = "롯데카드";
            }
            else if (sCardName.Contains("하나") || sCardName.Contains("SK"))
            {
                m_iCardCompNum = 509;
                m_sCardCompName = "하나SK카드";
            }
            else if (sCardName.Contains("수협"))
            {
                m_iCardCompNum = 510;
                m_sCardCompName = "수협카드";
            }
            else if (sCardName.Contains("우리"))
            {
                m_iCardCompNum = 511;
                m_sCardCompName = "우리카드";
            }
            else if (sCardName.Contains("광주"))
            {
                m_iCardCompNum = 512;
                m_sCardCompName = "광주카드";
            }
            else if (sCardName.Contains("농협"))
            {
                m_iCardCompNum = 514;
                m_sCardCompName = "농협카드";
            }
            else if (sCardName.Contains("제주"))
            {
                m_iCardCompNum = 515;
                m_sCardCompName = "제주카드";
            }
            else if (sCardName.Contains("전북"))
            {
                m_iCardCompNum = 517;
                m_sCardCompName = "전북카드";
            }
        }

        /// <summary>
        /// Runs the collection with a wait cursor and moves focus to the log grid afterwards.
        /// </summary>
        private void btnCollect_Click(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;

            Set_CardLog();

            Cursor = Cursors.Arrow;

            dataGridCardLog.Focus();
        }
    }
}

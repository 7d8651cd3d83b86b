/*
 * Collects card approval records and card sales settlement records through an external module kept
 * in the CSA2 folder, saves the new ones into card_log and card_sale_log, and lets the user link
 * selected records to receipt, expense or accounting entries or undo those links. After the form
 * renders and view permission is confirmed, a version number fetched from the server is compared
 * with the local csa_mj.ver, and a zip of the module is downloaded and extracted when they differ.
 * Collecting writes a request XML to Junmun.txt, runs csa.exe for up to 60 seconds, parses
 * result.txt, inserts rows not already saved, and then re-queries both grids. m_iTabMode, set by
 * the tab control, decides whether the action buttons work on dataGridLog (card_log, whose columns
 * are aliased with a trailing 1) or on dataGridCardLog (card_sale_log). Both queries take the date
 * range from dtpDate and the linked/unlinked filter from cmbUseType.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.Diagnostics;

using MjLib;
using MjWpfForms;
using MjWpfControls;

using J3Main.DbObject;
using J3Main.Modules;

using System.Xml;

using System.Text.RegularExpressions;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;

using DevExpress.Xpf.Grid;
using System.IO;
using System.Net;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class CardSaleReportLinkUC : MdiChildCommon
    {
        /// <summary>
        /// Created in the constructor over the global database connection.
        /// </summary>
        ProjectTable m_dbObject;
        /// <summary>
        /// m_dtCard is the table bound to dataGridLog and m_dtCardLog the one bound to
        /// dataGridCardLog; each refresh replaces them with a new query result and rewrites their
        /// chk columns before binding.
        /// </summary>
        DataTable m_dtCard, m_dtCardLog;

        /// <summary>
        /// Form settings are looked up by this type's name, and the grid settings are keyed by the
        /// form setting's ID, so both grids share one grid configuration.
        /// </summary>
        MjLib.IConfigManager m_cfgForm;
        MjLib.IConfigManager m_cfgGrid;

        /// <summary>
        /// The constructor replaces this initial value with an address built from
        /// GVar.RALNETIA_URL, so only the constructor's form is ever fetched.
        /// </summary>
        String m_sURL = "http://ralnetia.example/download/versions/csa_mj.ver";
        String m_sCardCompName = String.Empty;

        /// <summary>
        /// m_sServerModulVer holds the raw text fetched from m_sURL; m_sModulVer holds the local
        /// version text, and ModulUpdate copies the server value into it after a successful
        /// extraction.
        /// </summary>
        private string m_sServerModulVer;
        private string m_sModulVer;

        /// <summary>
        /// 0 while the first tab (approval details, dataGridLog) is selected and 1 for the second
        /// tab (sales settlements, dataGridCardLog); every action button branches on it.
        /// </summary>
        int m_iTabMode = 0;

        private DataTable m_dtCMS;

        /// <summary>
        /// Only prepares objects and settings; nothing is queried until the user presses query or
        /// collect.
        /// </summary>
        public CardSaleReportLinkUC()
        {
            InitializeComponent();

            m_dbObject = new ProjectTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // Rebuilt here because the address depends on GVar.RALNETIA_URL, which a field
            // initializer cannot read.
            m_sURL = "http://" + GVar.RALNETIA_URL + "/download/versions/csa_mj.ver";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A false result from InitControls closes the form before it is used.
            if (!this.InitControls())
                this.Close();
        }

        /// <summary>
        /// 컨트롤 초기화 작업
        /// </summary>
        private bool InitControls()
        {
            // When the shared load step fails, none of the grid or date setup runs and the caller
            // closes the form.
            if (!LoadedCommon(m_cfgForm))
                return false;

            // The accounting button is only made visible when the accounting license is present;
            // otherwise it keeps its XAML visibility.
            if (GVar.License.IsAcntLicensed)
                this.btnAcntBook.Visibility = System.Windows.Visibility.Visible;

            this.InitSpread();
            // Applies the stored default search period to dtpDate, which every query reads.
            this.InitFormConfig();

            // Index 1 makes both SelectCardLog and SelectCardSaleLog add "linkcode = 0", so the
            // form opens showing only unlinked records.
            cmbUseType.SelectedIndex = 1;

            return true;
        }

        /// <summary>
        /// Runs AldisUpdater.exe from the CSA2 folder and blocks until it exits; it is only reached
        /// from the module update button after the user confirms.
        /// </summary>
        private void AldisUpdater()
        {
            string _sFileFullName = String.Empty;
            _sFileFullName = AppDomain.CurrentDomain.BaseDirectory + "\\CSA2";
            _sFileFullName += "\\AldisUpdater.exe";

            // Without the updater executable the user only gets a "card module update program is
            // not installed" notice and no wait dialog is created.
            if (!File.Exists(_sFileFullName))
            {
                MsgBox.ShowInformation("카드 모듈 업데이트 프로그램이 설치 되어 있지 않습니다.", "");
                return;
            }

            // The wait dialog is created before the process starts and is closed on both the
            // success and the exception path.
            WaitDialog wait = new WaitDialog(this.Owner, J3Main.Properties.Resources.Str04995);

            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = _sFileFullName;
            // The argument string is passed to the updater exactly as written; nothing in this
            // class builds or changes it.
            startInfo.Arguments = "-p ralnetia -b 2,3,4,7,11,20,23,26,27,31,32,34,35,37,39,45,48,71,81,89";

            Process _process = null;
            try
            {
                _process = Process.Start(startInfo);
                // WaitForExit with no timeout keeps the UI thread blocked for as long as the
                // updater runs.
                _process.WaitForExit();
                
                FloatMsg.Show(J3Main.Properties.Resources.Str04997, this, false, 1000);
                wait.Close();
            }
            catch (Exception)
            {
                // Any exception, including Process.Start failing to launch the file, shows the
                // failure message instead of the success toast.
                MsgBox.ShowInformation(Properties.Resources.Str05016, "");
                wait.Close();
                if (_process != null)
                    _process.Close();
            }
        }

        /// <summary>
        /// Fetches the server version and compares it with the local csa_mj.ver, calling
        /// ModulUpdate when the two numbers differ.
        /// </summary>
        private void AutoModulUpdate()
        {
            string _sModul = System.AppDomain.CurrentDomain.BaseDirectory + "\\CSA2";
            m_sServerModulVer = NetUtil.GetWebPostResult(m_sURL);

            // A missing local version file counts as "0", so the first run on a machine updates
            // whenever the server reports a nonzero version.
            if (!File.Exists(_sModul + "\\csa_mj.ver"))
            {
                m_sModulVer = "0";
            }
            else
            {
                // The version file is read with the system default code page, the same encoding
                // used for the request and result files.
                m_sModulVer = File.ReadAllText(_sModul + "\\csa_mj.ver", Encoding.Default);
            }

            if (m_sModulVer == null)
                m_sModulVer = "0";

            // Both sides are trimmed and converted to integers, so "15\r\n" and "15" compare
            // equal; any difference triggers an update, e.g. server 15 against local 14, and also
            // server 14 against local 15.
            if (GMod.ConvertToInt(m_sServerModulVer.Trim()) != GMod.ConvertToInt(m_sModulVer.Trim()))
            {
                ModulUpdate();
            }
        }

        /// <summary>
        /// Tells the user an update is starting, downloads the module archive into CSA2 and
        /// extracts it there over the existing files.
        /// </summary>
        private void ModulUpdate()
        {
            string _sModul = string.Empty;
            MsgBox.ShowInformation("카드모듈 업데이트 파일을 다운로드 합니다. \r\n\r\n조회가 정상적으로 안될 경우 모듈 업데이트를 해주시기 바랍니다.", "");
            _sModul = AppDomain.CurrentDomain.BaseDirectory + "\\CSA2";

            WaitDialog wait = new WaitDialog(this.Owner, J3Main.Properties.Resources.Str04995);
            try
            {
                // The folder must exist before DownloadFile can write the archive into it.
                FileDir.CreateDirectoryIfNotExist(_sModul);

                WebClient _webClient = new WebClient();
                _webClient.DownloadFile(new Uri("https://www.ralnetia.example/download/module_update/csa/csa.zip"), _sModul + "\\CSA2.zip");
                // The archive is saved as "CSA2.zip" and opened as "csa2.zip"; Windows file names
                // are case-insensitive, so both refer to the same file.
                this.ExtractZipFile(_sModul + "\\csa2.zip", String.Empty, _sModul);
                // Only the in-memory version is updated here; the local csa_mj.ver file is not
                // written by this method.
                m_sModulVer = m_sServerModulVer;

                FloatMsg.Show(J3Main.Properties.Resources.Str04997, this, false, 1000);
                wait.Close();
            }
            catch (Exception _ex)
            {
                // Download, extraction and folder errors all end here with the failure message;
                // the exception text only goes to the console.
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str05016, "");
                wait.Close();
                Console.WriteLine(_ex.Message);
            }
        }


        /// <summary>
        /// 스프레드 초기화 작업
        /// </summary>
        private void InitSpread()
        {
            // Both grids use the view style with a count summary and the same grid configuration
            // object.
            dataGridLog.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.COUNT);
            dataGridCardLog.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.COUNT);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // A user without view-or-use permission has the form closed before any module version
            // check or download.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true))
            {
                this.Close();
                return;
            }

            // The automatic update runs on every opening of the form, so the version text is
            // fetched each time.
            AutoModulUpdate();
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the form settings and the layout of dataGridCardLog; the layout of dataGridLog
            // is not saved here.
            ClosingCommon(m_cfgForm);
            dataGridCardLog.MjSaveLayout();
        }

        /// <summary>
        /// 키워드 다운 이벤트
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F5 queries, F7 prints and F8 exports only when pressed without modifiers; Handled
            // stops the key from reaching the focused control.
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
                    // While a cell editor is open in dataGridCardLog, Escape is left unhandled so
                    // it reaches the editor instead of closing the form.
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
    
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // A separate print permission is checked before any print setup; users without it only
            // see a notice.
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            // Prints dataGridCardLog in landscape with the form title and the login office name in
            // the header, whichever tab is active.
            MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = Title;
            content.Header.LeftText = GVar.LoginUser.OfficeName;
            content.IsLandscape = true;
            dataGridCardLog.PrintDialog(content);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports dataGridCardLog regardless of the selected tab.
            GMod.ExportToExcel(dataGridCardLog);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            // Opens the card login dialog modally; its result is not used by this form.
            CardLoginWindow dlg = new CardLoginWindow();
            dlg.Owner = this.Owner;
            if (true == dlg.ShowDialog())
            {
            }
        }

        /// <summary>
        /// Links the selected rows to receipt entries (link type 1) or undoes an existing receipt
        /// link, on the grid chosen by m_iTabMode.
        /// </summary>
        private void btnReceiveProcess_Click(object sender, RoutedEventArgs e)
        {
            string _sCodeList = string.Empty;

            // On the approvals tab the link columns come from SelectCardLog's aliases linkcode1
            // and linktype1, and updates go to card_log.
            if (m_iTabMode == 0)
            {
                if (dataGridLog.VisibleRowCount <= 0)
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str04998);
                    return;
                }

                // Input permission is required for both creating and undoing links.
                if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true))
                    return;

                bool exit = false;
                // The first pass over the selection handles rows that are already linked before
                // any new link is built.
                foreach (DataRowView _drv in dataGridLog.SelectedItems)
                {
                    DataRow _dr = _drv.Row;
                    // Type 1 means a receipt link; the user may clear the link in card_log and
                    // then, separately, delete the receive row it pointed to.
                    if (_dr["linktype1"].ToString() == "1")
                    {
                        if (MsgBox.ShowYesNo("등록된 처리 내역을 취소하시겠습니까?") == MessageBoxResult.Yes)
                        {
                            string _query = string.Empty;
                            // ExecuteNonQuery returning -1 is treated as failure; any other row
                            // count lets the flow continue to the delete question.
                            _query = "UPDATE card_log SET linkcode = 0, linktype = NULL WHERE code = " + _dr["code"];
                            if (GVar.Db.ExecuteNonQuery(_query) != -1)
                            {
                                if (MsgBox.ShowYesNo("선택한 내역의 입금처리가 취소되었습니다. 입금내역도 삭제하시겠습니까?") == MessageBoxResult.Yes)
                                {
                                    // The receive row is found by nidx equal to the stored link
                                    // code.
                                    _query = "DELETE FROM receive WHERE nidx = " + _dr["linkcode1"];
                                    if (GVar.Db.ExecuteNonQuery(_query) != -1)
                                    {
                                        MsgBox.ShowInformation("삭제되었습니다");
                                    }
                                }
                                // After a successful undo the method stops without opening the
                                // save dialog, so each click undoes at most one receipt-linked
                                // row.
                                exit = true;
                                break;
                            }
                        }
                    }
                    else if (!String.IsNullOrEmpty(_dr["linktype1"].ToString()))
                    {
                        string _description = string.Empty;
                        // The type names are withdrawal (0), expense (2) and accounting (3); other
                        // values such as 9 leave the name empty in the message.
                        if (_dr["linktype1"].ToString() == "0")
                            _description = "출금";
                        else if (_dr["linktype1"].ToString() == "2")
                            _description = "경비";
                        else if (_dr["linktype1"].ToString() == "3")
                            _description = "회계";

                        MsgBox.ShowInformation(string.Format("이미 {0}처리가 된 건입니다. 취소를 하고싶으시다면 {0}처리를 눌러주시기 바랍니다.", _description));
                        exit = true;
                        break;
                    }
                }

                if (exit)
                    return;

                // The second pass collects only unlinked rows with a nonzero amount, e.g. codes 12
                // (5000), 15 (0) and 18 (3000) give "12, 18".
                foreach (DataRowView _drv in dataGridLog.SelectedItems)
                {
                    DataRow _dr = _drv.Row;
                    if (_dr["linkcode1"].ToString().Equals("0") && GMod.ConvertToDouble(_dr["authamt"].ToString()) != 0)
                    {
                        if (!string.IsNullOrEmpty(_sCodeList))
                            _sCodeList += ", ";
                        _sCodeList += _dr["code"];
                    }

                }
                // When every selected row is linked or has a zero amount, nothing is opened and a
                // notice is shown.
                if (_sCodeList == "")
                {
                    MsgBox.ShowInformation(Properties.Resources.Str05017);
                    return;
                }

                // Rechecks the database, since another user may have linked one of these rows
                // after the grid was loaded.
                if (GVar.Db.GetRowCount("card_log", "code in (" + _sCodeList + ") AND linkcode <> 0") > 0)
                {
                    MsgBox.ShowInformation("선택된 내역중에 이미 등록된 내역이 있습니다.\r\n재조회 후 등록 바랍니다.");
                    return;
                }

                // Mode 1 with the comma-separated code list; the final argument is true for
                // card_log rows here and false on the sales tab.
                CardRecvPaySaveWindow dialogRecv = new CardRecvPaySaveWindow(1, _sCodeList, 0,BizMode.BOTH, true);
                dialogRecv.Owner = this.Owner;

                // The grid is only re-queried when the dialog reports success.
                if (true == dialogRecv.ShowDialog())
                    Refresh_Sheet_Log();
            }
            else if (m_iTabMode == 1)
            {
                // On the sales tab the same steps run against card_sale_log, using
                // linkcode/linktype and the rcpscdamt amount.
                if (dataGridCardLog.VisibleRowCount <= 0)
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str04998);
                    return;
                }

                if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true))
                    return;

                bool exit = false;
                foreach (DataRowView _drv in dataGridCardLog.SelectedItems)
                {
                    DataRow _dr = _drv.Row;
                    if (_dr["linktype"].ToString() == "1")
                    {
                        if (MsgBox.ShowYesNo("등록된 처리 내역을 취소하시겠습니까?") == MessageBoxResult.Yes)
                        {
                            string _query = string.Empty;
                            _query = "UPDATE card_sale_log SET linkcode = 0, linktype = NULL WHERE code = " + _dr["code"];
                            if (GVar.Db.ExecuteNonQuery(_query) != -1)
                            {
                                if (MsgBox.ShowYesNo("선택한 내역의 입금처리가 취소되었습니다. 입금내역도 삭제하시겠습니까?") == MessageBoxResult.Yes)
                                {
                                    _query = "DELETE FROM receive WHERE nidx = " + _dr["linkcode"];
                                    if (GVar.Db.ExecuteNonQuery(_query) != -1)
                                    {
                                        MsgBox.ShowInformation("삭제되었습니다");
                                    }
                                }
                                exit = true;
                                break;
                            }
                        }
                        // On this tab a receipt-linked row ends the method after the undo prompt
                        // whether the user accepts or declines, so no new link is created in the
                        // same click.
                        return;
                    }
                    else if (!String.IsNullOrEmpty(_dr["linktype"].ToString()))
                    {
                        string _description = string.Empty;
                        if (_dr["linktype"].ToString() == "0")
                            _description = "출금";
                        else if (_dr["linktype"].ToString() == "2")
                            _description = "경비";
                        else if (_dr["linktype"].ToString() == "3")
                            _description = "회계";

                        MsgBox.ShowInformation(string.Format("이미 {0}처리가 된 건입니다. 취소를 하고싶으시다면 {0}처리를 눌러주시기 바랍니다.", _description));
                        exit = true;
                        break;
                    }
                }

                if (exit)
                    return;

                foreach (DataRowView _drv in dataGridCardLog.SelectedItems)
                {
                    DataRow _dr = _drv.Row;
                    // Rows with a zero settlement amount are left out of the code list.
                    if (_dr["linkcode"].ToString().Equals("0") && GMod.ConvertToDouble(_dr["rcpscdamt"].ToString()) != 0)
                    {
                        if (!string.IsNullOrEmpty(_sCodeList))
                            _sCodeList += ", ";
                        _sCodeList += _dr["code"];
                    }

                }
                if (_sCodeList == "")
                {
                    MsgBox.ShowInformation(Properties.Resources.Str05017);
                    return;
                }

                if (GVar.Db.GetRowCount("card_sale_log", "code in (" + _sCodeList + ") AND linkcode <> 0") > 0)
                {
                    MsgBox.ShowInformation("선택된 내역중에 이미 등록된 내역이 있습니다.\r\n재조회 후 등록 바랍니다.");
                    return;
                }

                // Same dialog and mode as the approvals tab, with false as the final argument.
                CardRecvPaySaveWindow dialogRecv = new CardRecvPaySaveWindow(1, _sCodeList, 0,BizMode.BOTH, false);
                dialogRecv.Owner = this.Owner;

                if (true == dialogRecv.ShowDialog())
                    Refresh_Sheet_CardLog();
            }
        }

        /// <summary>
        /// Links the selected rows to expense (cashbook) entries with link type 2, or undoes an
        /// existing expense link, on the grid chosen by m_iTabMode.
        /// </summary>
        private void btnCashbookProcess_Click(object sender, RoutedEventArgs e)
        {
            string _sCodeList = string.Empty;

            if (m_iTabMode == 0)
            {
                if (dataGridLog.VisibleRowCount <= 0)
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str04998);
                    return;
                }

                if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true))
                    return;

                bool exit = false;
                foreach (DataRowView _drv in dataGridLog.SelectedItems)
                {
                    DataRow _dr = _drv.Row;
                    // Type 2 means an expense link; undoing clears the card_log link and can
                    // delete the cashbook row.
                    if (_dr["linktype1"].ToString() == "2")
                    {
                        if (MsgBox.ShowYesNo("등록된 처리 내역을 취소하시겠습니까?") == MessageBoxResult.Yes)
                        {
                            string _query = string.Empty;
                            _query = "UPDATE card_log SET linkcode = 0, linktype = NULL WHERE code = " + _dr["code"];
                            if (GVar.Db.ExecuteNonQuery(_query) != -1)
                            {
                                if (MsgBox.ShowYesNo("선택한 내역의 경비처리가 취소되었습니다. 경비내역도 삭제하시겠습니까?") == MessageBoxResult.Yes)
                                {
                                    // Cashbook rows are matched by their code column, unlike
                                    // receive rows, which are matched by nidx.
                                    _query = "DELETE FROM cashbook WHERE code = " + _dr["linkcode1"];
                                    if (GVar.Db.ExecuteNonQuery(_query) != -1)
                                    {
                                        MsgBox.ShowInformation("삭제되었습니다");
                                    }
                                }
                                exit = true;
                                break;
                            }
                        }
                        // This branch returns whether or not the user accepted the undo, so only
                        // the first expense-linked selected row is considered.
                        return;
                    }
                    else if (!String.IsNullOrEmpty(_dr["linktype1"].ToString()))
                    {
                        string _description = string.Empty;
                        // Here the message names withdrawal (0), receipt (1) or accounting (3),
                        // since type 2 was handled above.
                        if (_dr["linktype1"].ToString() == "0")
                            _description = "출금";
                        else if (_dr["linktype1"].ToString() == "1")
                            _description = "입금";
                        else if (_dr["linktype1"].ToString() == "3")
                            _description = "회계";

                        MsgBox.ShowInformation(string.Format("이미 {0}처리가 된 건입니다. 취소를 하고싶으시다면 {0}처리를 눌러주시기 바랍니다.", _description));
                        exit = true;
                        break;
                    }
                }

                if (exit)
                    return;

                foreach (DataRowView _drv in dataGridLog.SelectedItems)
                {
                    DataRow _dr = _drv.Row;
                    // Unlike the receipt flow, zero-amount rows are accepted for expense links.
                    if (_dr["linkcode1"].ToString().Equals("0"))
                    {
                        // Each code gets a trailing comma that is trimmed afterwards, e.g.
                        // "12,15," becomes "12,15".
                        _sCodeList += _dr["code"] + ",";
                    }
                }
                if (_sCodeList != "")
                    _sCodeList = _sCodeList.Substring(0, _sCodeList.Length - 1);
                else
                {
                    MsgBox.ShowInformation(Properties.Resources.Str05017);
                    return;
                }

                if (GVar.Db.GetRowCount("card_log", "code in (" + _sCodeList + ") AND linkcode <> 0") > 0)
                {
                    MsgBox.ShowInformation("선택된 내역중에 이미 등록된 내역이 있습니다.\r\n재조회 후 등록 바랍니다.");
                    return;
                }


                // Mode 2 with BizMode.SALE; the final argument again tells the dialog the rows
                // came from card_log.
                CardRecvPaySaveWindow dialogPay = new CardRecvPaySaveWindow(2, _sCodeList, 0, BizMode.SALE, true);
                dialogPay.Owner = this.Owner;

                if (true == dialogPay.ShowDialog())
                    Refresh_Sheet_Log();
            }
            else if (m_iTabMode == 1)
            {
                if (dataGridCardLog.VisibleRowCount <= 0)
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str04998);
                    return;
                }

                if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true))
                    return;

                bool exit = false;
                foreach (DataRowView _drv in dataGridCardLog.SelectedItems)
                {
                    DataRow _dr = _drv.Row;
                    // On the sales tab a declined undo does not return, so the loop goes on to the
                    // next selected row.
                    if (_dr["linktype"].ToString() == "2")
                    {
                        if (MsgBox.ShowYesNo("등록된 처리 내역을 취소하시겠습니까?") == MessageBoxResult.Yes)
                        {
                            string _query = string.Empty;
                            _query = "UPDATE card_sale_log SET linkcode = 0, linktype = NULL WHERE code = " + _dr["code"];
                            if (GVar.Db.ExecuteNonQuery(_query) != -1)
                            {
                                if (MsgBox.ShowYesNo("선택한 내역의 경비처리가 취소되었습니다. 경비내역도 삭제하시겠습니까?") == MessageBoxResult.Yes)
                                {
                                    // The expense entry is looked up by the card_sale_log link
                                    // code.
                                    _query = "DELETE FROM cashbook WHERE code = " + _dr["linkcode"];
                                    if (GVar.Db.ExecuteNonQuery(_query) != -1)
                                    {
                                        MsgBox.ShowInformation("삭제되었습니다");
                                    }
                                }
                                exit = true;
                                break;
                            }
                        }
                    }
                    else if (!String.IsNullOrEmpty(_dr["linktype"].ToString()))
                    {
                        string _description = string.Empty;
                        if (_dr["linktype"].ToString() == "0")
                            _description = "출금";
                        else if (_dr["linktype"].ToString() == "1")
                            _description = "입금";
                        else if (_dr["linktype"].ToString() == "3")
                            _description = "회계";

                        MsgBox.ShowInformation(string.Format("이미 {0}처리가 된 건입니다. 취소를 하고싶으시다면 {0}처리를 눌러주시기 바랍니다.", _description));
                        exit = true;
                        break;
                    }
                }

                if (exit)
                    return;

                foreach (DataRowView _drv in dataGridCardLog.SelectedItems)
                {
                    DataRow _dr = _drv.Row;
                    if (_dr["linkcode"].ToString().Equals("0"))
                    {
                        _sCodeList += _dr["code"] + ",";
                    }
                }
                if (_sCodeList != "")
                    _sCodeList = _sCodeList.Substring(0, _sCodeList.Length - 1);
                else
                {
                    MsgBox.ShowInformation(Properties.Resources.Str05017);
                    return;
                }

                if (GVar.Db.GetRowCount("card_sale_log", "code in (" + _sCodeList + ") AND linkcode <> 0") > 0)
                {
                    MsgBox.ShowInformation("선택된 내역중에 이미 등록된 내역이 있습니다.\r\n재조회 후 등록 바랍니다.");
                    return;
                }


                // Same expense dialog with false as the final argument for card_sale_log rows.
                CardRecvPaySaveWindow dialogPay = new CardRecvPaySaveWindow(2, _sCodeList, 0,BizMode.SALE, false);
                dialogPay.Owner = this.Owner;

                if (true == dialogPay.ShowDialog())
                    Refresh_Sheet_CardLog();
            }
        }

        private void btnCreditCardLink_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindow)Application.Current.MainWindow).MdiChildShow(new CreditCardManageUC());
        }

        private void btnModulUpdate_Click(object sender, RoutedEventArgs e)
        {
            string _sModul = string.Empty;

            // Asks for confirmation because the update can take minutes and blocks other work;
            // answering No leaves everything unchanged.
            if (MsgBox.ShowYesNo("정말 최신 카드모듈로 업데이트 하시겠습니까?\r\n\r\n컴퓨터환경에 따라 수분의 시간이 소요될 수 있으며,\r\n업데이트 도중 다른 작업은 할 수 없습니다.\r\n\r\n(정상적인 조회를 위해선 최신모듈 필요)", J3Main.Properties.Resources.Str01499) == MessageBoxResult.No)
                return;

            // The manual button runs the external updater, not the zip download used by the
            // automatic check.
            AldisUpdater();
        }

        /// <summary>
        /// The combo's index is only read when a query is built, so changing it has no effect until
        /// the next query.
        /// </summary>
        private void cmbUseType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }





        /// <summary>
        /// 압축파일 관련
        /// </summary>
        public void ExtractZipFile(string archiveFilenameIn, string password, string outFolder)
        {
            // Extracts every file entry of the archive under outFolder; the finally block sets
            // IsStreamOwner before Close so the stream opened with File.OpenRead is released even
            // when extraction fails.
            ZipFile _zf = null;
            try
            {
                _zf = new ZipFile(File.OpenRead(archiveFilenameIn));

                // An empty password leaves the archive unencrypted from the reader's view;
                // ModulUpdate always passes an empty string.
                if (!String.IsNullOrEmpty(password))
                {
                    _zf.Password = password;     // AES encrypted entries are handled automatically
                }

                // The full target path ends with a separator so the prefix test cannot match a
                // sibling folder: base "C:\App\CSA2\" does not match "C:\App\CSA2old\x.dll".
                string baseFullPath = Path.GetFullPath(String.IsNullOrEmpty(outFolder) ? "." : outFolder);
                if (!baseFullPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    baseFullPath += Path.DirectorySeparatorChar;

                foreach (ZipEntry zipEntry in _zf)
                {
                    // Folder entries are skipped; the folders a file needs are created from its
                    // own path further down.
                    if (!zipEntry.IsFile)
                    {
                        continue;           // Ignore directories
                    }
                    String entryFileName = zipEntry.Name;

                    // A fresh 4 KB copy buffer is allocated for each entry.
                    byte[] buffer = new byte[4096];
                    Stream zipStream = _zf.GetInputStream(zipEntry);

                    String fullZipToPath = Path.Combine(outFolder, entryFileName);
                    // An entry whose resolved path leaves the target folder, such as "..\x.dll",
                    // throws and stops the extraction; files already written stay on disk.
                    if (!Path.GetFullPath(fullZipToPath).StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new InvalidDataException("Zip entry is outside the target folder: " + entryFileName);
                    }
                    string directoryName = Path.GetDirectoryName(fullZipToPath);
                    // Creates any nested folders named in the entry path before the file is
                    // written.
                    if (directoryName.Length > 0)
                        Directory.CreateDirectory(directoryName);

                    // The "using" will close the stream even if an exception occurs.
                    using (FileStream streamWriter = File.Create(fullZipToPath))
                    {
                        // Copies the entry's decompressed bytes into the new file, overwriting any
                        // existing file with that name.
                        StreamUtils.Copy(zipStream, streamWriter, buffer);
                    }
                }
            }
            finally
            {
                if (_zf != null)
                {
                    _zf.IsStreamOwner = true; // Makes close also shut the underlying stream
                    _zf.Close(); // Ensure we release resources
                }
            }
        }

        /// <summary>
        /// 카드내역을 조회 합니다.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Query only re-reads the saved tables; it never runs csa.exe, which happens only
            // through the collect button.
            this.Refresh_Sheet_Log();
            this.Refresh_Sheet_CardLog();
        }

        /// <summary>
        /// Builds the request sent to csa.exe as a flat run of tags with no enclosing root element;
        /// passing true produces the same request with an empty password, and that copy is the one
        /// written into the backup log.
        /// </summary>
        private string CreateSendXML_Crefia(bool bBackUpUse = false)
        {
            string _sXMLTag = string.Empty;

            #region 내역조회
            _sXMLTag = "";
            _sXMLTag += "<sCode>102</sCode>";
            _sXMLTag += "<sName>내역조회</sName>";
            _sXMLTag += "<Idx>1</Idx>";
            _sXMLTag += "<bType>B</bType>";
            _sXMLTag += "<bCode>933</bCode>";
            _sXMLTag += "<bName>여신금융협회</bName>";
            _sXMLTag += "<aNumber>1,3</aNumber>";
            _sXMLTag += "<aType>100</aType>";
            _sXMLTag += "<loginType>0</loginType>";
            _sXMLTag += "<aName></aName>";
            _sXMLTag += "<aOwner></aOwner>";
            _sXMLTag += "<abCert></abCert>";
            _sXMLTag += "<abCertPass></abCertPass>";
            // The login ID is read from the configuration database as stored, and the password is
            // decrypted with AES-128 using GVar.CRYPT_KEY.
            _sXMLTag += "<abID>" + GVar.ConfigDB.GetValue("여신금융협회ID") + "</abID>";
            _sXMLTag += "<abPwd>" + (bBackUpUse ? "" : MjLib.Crypto.DecryptAES128(GVar.ConfigDB.GetValue("여신금융협회PWD"), GVar.CRYPT_KEY)) + "</abPwd>";
            // Sends the login office's comp_sn with its dashes removed, e.g. "123-45-67890"
            // becomes "1234567890".
            _sXMLTag += "<uIDNum>" + GVar.Db.ExecuteScalar("SELECT comp_sn FROM offices WHERE code = " + GVar.LoginUser.OfficeCode).Replace("-", "") + "</uIDNum>";
            // The query range is taken from the same date control as the grid queries, with any
            // dashes stripped.
            _sXMLTag += "<sStartDate>" + this.dtpDate.Text1.ToString().Replace("-", "") + "</sStartDate>";
            _sXMLTag += "<sEndDate>" + this.dtpDate.Text2.ToString().Replace("-", "") + "</sEndDate>";
            _sXMLTag += "<fSkipOutput>1</fSkipOutput><fSkipInput>1</fSkipInput>";
            _sXMLTag += "<projCode>ralnetia</projCode>";
            _sXMLTag += "<projName>ralnetia</projName>";
            // The database user name is sent as the user ID.
            _sXMLTag += string.Format("<userID>{0}</userID>", GVar.Db.DbUser);
            _sXMLTag += "<resultType>1</resultType>";
            #endregion

            return _sXMLTag;
        }

        /// <summary>
        /// Runs the card module once and stores its results: it writes the request, starts csa.exe,
        /// checks result.txt for an error line, then parses the ACCT_RESULT (approvals), PAY_RESULT
        /// (settlements) and MSG sections of the file's last line, inserting rows not already saved
        /// and finally re-querying both grids.
        /// </summary>
        private void Set_CardLog()
        {
            string _sXMLTag = string.Empty;
            string _sXMLTagInput = string.Empty;

            string _sXMLZip = string.Empty;
            string _sModuldir = string.Empty;

            string _sJunmunPath, _sJunmunPath_back, _sResultPath, _sCsaExe, _sReadData, _sCutRef;
            string[] _linetest;
            string[] _cutr;
            string[] sLangth;

            _sResultPath = ""; _sJunmunPath = ""; _sJunmunPath_back = ""; _sCsaExe = ""; _sReadData = ""; _sCutRef = ""; _linetest = null;
            DataTable dt = null;
            DataTable _dt = null;

            _sModuldir = AppDomain.CurrentDomain.BaseDirectory + "\\CSA2";

            // The sales grid is unbound while the module runs and its results are parsed.
            this.dataGridCardLog.ItemsSource = null;

            if (m_dtCardLog != null)
                m_dtCardLog.Clear();
            if (dt != null)
                dt.Clear();
            if(_dt!=null)
                _dt.Clear();

            // Both tables are fetched with code -1 to get tables with the SELECT's column layout,
            // including aliases such as merno1; parsed rows are added to them before being
            // inserted.
            dt = GVar.Db.GetDataTable(SelectCardLog("-1"));
            _dt = GVar.Db.GetDataTable(SelectCardSaleLog("-1"));

            _sReadData = string.Empty;
            _sCutRef = string.Empty;

            // The first request goes to csa.exe; the second, with the password blank, is only
            // written into the backup log.
            _sXMLTag = CreateSendXML_Crefia();
            _sXMLTagInput = CreateSendXML_Crefia(true);

            // csa.exe is started with no arguments, so the request and the result pass only
            // through these two fixed files in CSA2.
            _sJunmunPath = _sModuldir + "\\Junmun.txt";
            _sResultPath = _sModuldir + "\\result.txt";

            // If the old request file still exists after deletion, the run stops with a message
            // instead of writing the new request.
            if (File.Exists(_sJunmunPath))
            {
                File.Delete(_sJunmunPath);
                if (File.Exists(_sJunmunPath))
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str05020);
                    return;
                }
            }
            // The request is written with the system default code page.
            File.WriteAllText(_sJunmunPath, _sXMLTag, Encoding.Default);

            // The stale result is removed before the run, so a result.txt found afterwards can
            // only come from this run.
            if (File.Exists(_sResultPath))
            {
                File.Delete(_sResultPath);
                if (File.Exists(_sResultPath))
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str05021);
                    return;
                }
            }

            if (!File.Exists(_sJunmunPath))
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str05011);
                return;
            }

            // The module executable must exist in CSA2; otherwise the user is told and nothing
            // runs.
            _sCsaExe = _sModuldir + "\\csa.exe";
            if (!File.Exists(_sCsaExe))
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str05022);
                return;
            }

            WaitDialog wait = new WaitDialog(this.Owner, "카드자료 조회 중...");

            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = _sCsaExe;

            Process _process = null;

            try
            {
                _process = Process.Start(startInfo);

                // Waits at most 60000 ms, i.e. 60 seconds; on timeout the user is told and parsing
                // is skipped.
                if (!_process.WaitForExit(60000))
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str05010);
                    wait.Close();
                    return;
                }

                this.dataGridCardLog.Focus();
            }
            catch (Exception)
            {
                // Exceptions from starting the module are swallowed; the missing-result check that
                // follows then reports the failure.
                if (_process != null)
                    _process.Close();
            }

            wait.Close();

            // No result file after the run means the module produced nothing, and the same message
            // as the timeout is shown.
            if (!File.Exists(_sResultPath)) 
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str05010);
                return;
            }

            // Holds the first six lines of the result file when it reports an error.
            _linetest = new string[6];
            String _line = String.Empty;
            String _znull = String.Empty;

            String[] MessageSlice;
            long icount; 
            string _readdatatemp_head = "";
            string _readdatatemp_foot = "";

            #region 라인으로 읽어오기
            // Reads the file line by line; when no line begins with "0", _znull ends holding the
            // last line read, and every section parse below works on that single line.
            using (StreamReader _sr = new StreamReader(_sResultPath, Encoding.Default))
            {
                while ((_line = _sr.ReadLine()) != null)
                {
                    _znull = _line;

                    // A nonempty line starting with "0" marks an error result; the whole file is
                    // reopened to collect its first six lines.
                    if (_znull != "" && _znull.Substring(0, 1) == "0")
                    {
                        icount = 0;
                        using (StreamReader sr = new StreamReader(_sResultPath, Encoding.Default))
                        {
                            while ((_line = sr.ReadLine()) != null)
                            {
                                _znull = _line;
                                _linetest[icount] = _znull;
                                icount++;

                                // The loop stops after six lines, so the array index never goes
                                // past 5; shorter files leave null slots that print as empty
                                // lines.
                                if (icount > 5) break;
                            }
                        }

                        // When the second line is "-1400" only the third line is shown; any other
                        // error shows all six lines, and in both cases nothing is saved.
                        if (_linetest[1] == "-1400")
                        {
                            MsgBox.ShowInformation(_linetest[2]);
                            return;
                        }
                        else
                        {
                            MsgBox.ShowInformation(String.Format("{0}\r\n{1}\r\n{2}\r\n{3}\r\n{4}\r\n{5}\r\n", _linetest[0],
                                _linetest[1], _linetest[2], _linetest[3], _linetest[4], _linetest[5]));
                            return;
                        }
                    }
                }
            }
            #endregion

            //XML로딩 => TAG로 구분해서 변수들에 담기
            XmlDocument _xd = new XmlDocument();
            #region 카드내역
            // Regex.Split on the bare tag name leaves the element body in piece 1:
            // "x<ACCT_RESULT><stcount>1</stcount></ACCT_RESULT>y" splits into "x<",
            // "><stcount>1</stcount></" and ">y", and the next line rebuilds
            // "<ACCT_RESULT><stcount>1</stcount></ACCT_RESULT>".
            if (_znull.Contains("<ACCT_RESULT>"))
            {
                _cutr = Regex.Split(_znull, "ACCT_RESULT");
                _sCutRef = "<ACCT_RESULT" + _cutr[1] + "ACCT_RESULT>";
                _xd.LoadXml(_sCutRef);
                // stcount gives the number of STDATA blocks, and the array is sized to hold one
                // string per block.
                sLangth = new string[Convert.ToInt32(_xd.GetElementsByTagName("stcount")[0].InnerText)];

                #region 카드내역 스트링 배열만큼 보내주기
                for (int i = 0; i < sLangth.Length; i++)
                {
                    // Splitting on "<STDATA>" puts block i in piece i+1, because piece 0 is the
                    // text before the first block; the tag is added back.
                    _cutr = Regex.Split(_sCutRef, "<STDATA>");
                    sLangth[i] = "<STDATA>" + _cutr[i + 1];

                    // The last block still carries the closing "</ACCT_RESULT>", which is 14
                    // characters long and is cut off before loading.
                    if (sLangth[i].Contains("</ACCT_RESULT>"))
                    {
                        sLangth[i] = sLangth[i].Substring(0, sLangth[i].Length - 14);
                    }

                    _xd.LoadXml(sLangth[i]);
                    // COUNT is the number of LIST entries in the block; the array gets one extra
                    // slot because piece 0 of the LIST split is the block header, so k runs from 1
                    // to COUNT.
                    MessageSlice = new string[Convert.ToInt32(_xd.GetElementsByTagName("COUNT")[0].InnerText) + 1];

                    #region 카드내역조회 - 데이터 돌림 반복확률
                    for (int k = 1; k <= MessageSlice.Length - 1; k++)
                    {
                        // Removes the 16-character "</DATA></STDATA>" tail so each LIST piece can
                        // be loaded as a standalone element.
                        if (sLangth[i].Contains("</DATA></STDATA>"))
                        {
                            sLangth[i] = sLangth[i].Substring(0, sLangth[i].Length - 16);
                        }

                        // Each iteration re-splits the block on "<LIST>" and takes entry k with
                        // its tag restored.
                        MessageSlice = Regex.Split(sLangth[i], "<LIST>");
                        MessageSlice[k] = "<LIST>" + MessageSlice[k];
                        // Special characters in the entry are rewritten before loading, since they
                        // would make LoadXml throw.
                        MessageSlice[k] = ReplaceSpecialChar(MessageSlice[k]);

                        _xd.LoadXml(MessageSlice[k]);
                        XmlNodeList _xlist = _xd.GetElementsByTagName("LIST");

                        #region 데이터 백UP
                        // On the first run the whole result file is copied to result_back.txt;
                        // later entries append a timestamp with a 12-hour clock (hh), the
                        // password-free request, the block and the entry.
                        _readdatatemp_head = _sModuldir + "\\result_back.txt";
                        if (!File.Exists(_readdatatemp_head))
                        {
                            File.Copy(_sResultPath, _readdatatemp_head);
                        }
                        else
                        {
                            _readdatatemp_foot = "";
                            _readdatatemp_foot = "\r\n\r\n" + "날짜: " + DateTime.Now.ToString("yy-MM-dd_hh:mm:ss") + "\r\n" + _sXMLTagInput + "\r\n" + sLangth[i] + MessageSlice[k];
                            File.AppendAllText(_readdatatemp_head, _readdatatemp_foot, System.Text.Encoding.Default);
                        }
                        #endregion

                        // Entries whose LIST element has no text are skipped without adding a row.
                        if (_xlist[0].InnerText != "")
                        {
                            XmlNodeList _xauthClassNm = _xd.GetElementsByTagName("authClassNm");
                            XmlNodeList _xtrnsDate = _xd.GetElementsByTagName("trnsDate");
                            XmlNodeList _xtrnsTime = _xd.GetElementsByTagName("trnsTime");
                            XmlNodeList _xcardNm = _xd.GetElementsByTagName("cardNm");
                            XmlNodeList _xaffiCardNm = _xd.GetElementsByTagName("affiCardNm");
                            XmlNodeList _xcardNo = _xd.GetElementsByTagName("cardNo");
                            XmlNodeList _xauthNo = _xd.GetElementsByTagName("authNo");
                            XmlNodeList _xauthAmt = _xd.GetElementsByTagName("authAmt");
                            XmlNodeList _xinsTrmNm = _xd.GetElementsByTagName("insTrmNm");
                            XmlNodeList _xmerNo = _xd.GetElementsByTagName("merNo");

                            // Only the first occurrence of each tag is read; the mixed-case column
                            // names still resolve because DataRow column lookup by name falls back
                            // to a case-insensitive match.
                            DataRow _dr = dt.NewRow();
                            _dr["authClassNm"] = _xauthClassNm[0].InnerText; 
                            _dr["trnsDate"] = _xtrnsDate[0].InnerText; 
                            _dr["trnsTime"] = _xtrnsTime[0].InnerText;
                            _dr["cardNm"] = _xcardNm[0].InnerText;
                            _dr["affiCardNm"] = _xaffiCardNm[0].InnerText;
                            _dr["cardNo"] = _xcardNo[0].InnerText;
                            _dr["authNo"] = _xauthNo[0].InnerText;
                            _dr["authAmt"] = _xauthAmt[0].InnerText;
                            _dr["insTrmNm"] = _xinsTrmNm[0].InnerText;
                            _dr["merNo1"] = _xmerNo[0].InnerText;
                            dt.Rows.Add(_dr);

                            if (dt.Rows.Count > 0)
                            {
                                string _text1 = dtpDate.Text1;
                                string _text2 = dtpDate.Text2;
                                // Saved approvals in the selected date range are re-read after
                                // each parsed entry, so rows inserted earlier in this loop are
                                // included in the check.
                                DataTable _dtSaved = GVar.Db.GetDataTable("SELECT a.authno, a.authamt FROM card_log AS a WHERE a.trnsdate BETWEEN @text1 AND @text2", new System.Data.Common.DbParameter[] { GVar.Db.CreateDbParameter("@text1", _text1), GVar.Db.CreateDbParameter("@text2", _text2) });


                                // A row is skipped when any saved row has the same approval number
                                // and amount as text, e.g. authno "12345678" with amount "15000"
                                // already stored; because dt keeps the earlier rows of this
                                // section, they are checked again and now match what was just
                                // inserted.
                                bool isinsert = true;
                                foreach(DataRow _nrow in dt.Rows)
                                {
                                    isinsert = true;
                                    foreach (DataRow _orow in _dtSaved.Rows)
                                    {
                                        if(_nrow["authamt"].ToString() == _orow["authamt"].ToString() && _nrow["authno"].ToString() == _orow["authno"].ToString())
                                        {
                                            isinsert = false;
                                            break;
                                        }
                                    }

                                    if (isinsert)
                                    {
                                        this.InsertCardLog(_nrow);
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                }
                #endregion
                // The scratch table is emptied after the approval section, and the UI thread then
                // pauses for 500 ms.
                dt.Clear();
                System.Threading.Thread.Sleep(500);
            }
            #endregion

            #region 카드매출내역
            // The settlement section is cut out the same way as the approval section.
            if (_znull.Contains("<PAY_RESULT>"))
            {
                _cutr = Regex.Split(_znull, "PAY_RESULT");
                _sCutRef = "<PAY_RESULT" + _cutr[1] + "PAY_RESULT>";
                _xd.LoadXml(_sCutRef);
                sLangth = new string[Convert.ToInt32(_xd.GetElementsByTagName("stcount")[0].InnerText)];

                #region 카드 매출내역 스트링 배열만큼 보내주기
                for (int i = 0; i < sLangth.Length; i++)
                {
                    _cutr = Regex.Split(_sCutRef, "<STDATA>");
                    sLangth[i] = "<STDATA>" + _cutr[i + 1];

                    if (sLangth[i].Contains("</PAY_RESULT>"))
                    {
                        // "</PAY_RESULT>" is 13 characters, one shorter than the approval closing
                        // tag.
                        sLangth[i] = sLangth[i].Substring(0, sLangth[i].Length - 13);
                    }

                    _xd.LoadXml(sLangth[i]);
                    XmlNodeList xCount_List = _xd.GetElementsByTagName("COUNT");

                    // A block with COUNT "0" ends the whole method, so the MSG section and the
                    // final grid refresh are skipped.
                    if (xCount_List[0].InnerText == "0")
                    {
                        MsgBox.ShowInformation("불러올 데이터가 없습니다.");
                        return;
                    }

                    // As in the approval section, one slot more than COUNT so that k can run from
                    // 1 to COUNT.
                    MessageSlice = new string[Convert.ToInt32(xCount_List[0].InnerText) + 1];

                    #region 카드매출 스트링 배열만큼 보내주기
                    for (int k = 1; k <= MessageSlice.Length - 1; k++)
                    {
                        if (sLangth[i].Contains("</DATA></STDATA>"))
                        {
                            sLangth[i] = sLangth[i].Substring(0, sLangth[i].Length - 16);
                        }
                        MessageSlice = Regex.Split(sLangth[i], "<LIST>");
                        MessageSlice[k] = "<LIST>" + MessageSlice[k];
                        MessageSlice[k] = ReplaceSpecialChar(MessageSlice[k]);
                        _xd.LoadXml(MessageSlice[k]);

                        XmlNodeList xLIST = _xd.GetElementsByTagName("LIST");

                        #region 데이터 백UP
                        // Same backup logging as in the approval section.
                        _readdatatemp_head = _sModuldir + "\\result_back.txt";
                        if (!File.Exists(_readdatatemp_head))
                        {
                            File.Copy(_sResultPath, _readdatatemp_head);
                        }
                        else
                        {
                            _readdatatemp_foot = "";
                            _readdatatemp_foot = "\r\n\r\n" + "날짜: " + DateTime.Now.ToString("yy-MM-dd_hh:mm:ss") + "\r\n" + _sXMLTagInput + "\r\n" + sLangth[i] + MessageSlice[k];
                            File.AppendAllText(_readdatatemp_head, _readdatatemp_foot, System.Text.Encoding.Default);
                        }
                        #endregion

                        if (xLIST[0].InnerText != "")
                        {
                            XmlNodeList _xpymDate = _xd.GetElementsByTagName("pymDate");
                            XmlNodeList _xcardco = _xd.GetElementsByTagName("cardco");
                            XmlNodeList _xmerNo = _xd.GetElementsByTagName("merno");
                            XmlNodeList _xstlbankcd = _xd.GetElementsByTagName("stlbankcd");
                            XmlNodeList _xstlacctno = _xd.GetElementsByTagName("stlacctno");
                            XmlNodeList _xpcacnt = _xd.GetElementsByTagName("pcacnt");
                            XmlNodeList _xpcaAmt = _xd.GetElementsByTagName("pcaAmt");
                            XmlNodeList _xrsvamt = _xd.GetElementsByTagName("rsvamt");
                            XmlNodeList _xetcamt = _xd.GetElementsByTagName("etcamt");
                            XmlNodeList _xrcpscdamt = _xd.GetElementsByTagName("rcpscdamt");

                            DataRow _dr = _dt.NewRow();
                            // The eight-character payment date gets dashes inserted, e.g.
                            // "12345678" becomes "1234-56-78", to match the stored pymdate form.
                            _dr["pymDate"] = (_xpymDate[0].InnerText.Substring(0, 4) + '-' + _xpymDate[0].InnerText.Substring(4, 2) + '-' + _xpymDate[0].InnerText.Substring(6, 2));
                            _dr["cardco"] = _xcardco[0].InnerText;
                            _dr["merno"] = _xmerNo[0].InnerText;
                            _dr["stlbankcd"] = _xstlbankcd[0].InnerText;
                            _dr["stlacctno"] = _xstlacctno[0].InnerText;
                            _dr["pcacnt"] = _xpcacnt[0].InnerText;
                            _dr["pcaAmt"] = _xpcaAmt[0].InnerText;
                            _dr["rsvamt"] = _xrsvamt[0].InnerText;
                            _dr["etcamt"] = _xetcamt[0].InnerText;
                            _dr["rcpscdamt"] = _xrcpscdamt[0].InnerText;
                            _dt.Rows.Add(_dr);

                            if (_dt.Rows.Count > 0)
                            {
                                string _text1 = dtpDate.Text1;
                                string _text2 = dtpDate.Text2;
                                // Saved settlements in the date range are re-read for every parsed
                                // entry.
                                DataTable _dt2 = GVar.Db.GetDataTable("SELECT a.pymdate, a.cardco, a.stlacctno, a.pcacnt, a.rcpscdamt FROM card_sale_log AS a WHERE a.pymdate BETWEEN @text1 AND @text2", new System.Data.Common.DbParameter[] { GVar.Db.CreateDbParameter("@text1", _text1), GVar.Db.CreateDbParameter("@text2", _text2) });

                                bool isinsert = true;
                                foreach (DataRow _nrow in _dt.Rows)
                                {
                                    isinsert = true;
                                    foreach (DataRow _orow in _dt2.Rows)
                                    {
                                        // A settlement counts as saved only when payment date,
                                        // card company, settlement account, count and paid amount
                                        // all match as text.
                                        if (_nrow["pymdate"].ToString() == _orow["pymdate"].ToString()
                                            && _nrow["cardco"].ToString() == _orow["cardco"].ToString()
                                            && _nrow["stlacctno"].ToString() == _orow["stlacctno"].ToString()
                                            && _nrow["pcacnt"].ToString() == _orow["pcacnt"].ToString()
                                            && _nrow["rcpscdamt"].ToString() == _orow["rcpscdamt"].ToString()
                                            )
                                        {
                                            isinsert = false;
                                            break;
                                        }
                                    }

                                    if (isinsert)
                                    {
                                        // Inserted rows only appear on screen after the grid
                                        // refresh at the end of the method.
                                        this.InsertCardSaleLog(_nrow);
                                    }
                                }
                            }
                            else
                            {
                                MsgBox.ShowInformation("불러올 데이터가 없습니다.");
                                return;
                            }
                        }
                    }
                    #endregion
                }
                #endregion

                // The scratch table is emptied after the settlement section, followed by another
                // 500 ms pause.
                _dt.Clear();
                System.Threading.Thread.Sleep(500);
            }
            #endregion

            #region 에러내역
            // Shows the text of the first MSG element on the last line, after cutting it out
            // between the first "<MSG>" and the following "</MSG>".
            if (_znull.Contains("<MSG>"))
            {
                _cutr = Regex.Split(_znull, "<MSG>");
                _znull = "<MSG>" + _cutr[1];
                _cutr = Regex.Split(_znull, "</MSG>");
                _znull = _cutr[0] + "</MSG>";
                _xd.LoadXml(_znull);

                MsgBox.ShowInformation(_xd.GetElementsByTagName("MSG")[0].InnerText);
            }
            #endregion

            // Both grids are re-queried so newly inserted rows appear with their link
            // descriptions.
            Refresh_Sheet_Log();
            Refresh_Sheet_CardLog();
        }

        /// <summary>
        /// Re-queries card_sale_log with the date range, the card company and bank filters and the
        /// link filter, then fills the chk column of each linked row with a description before
        /// binding it to dataGridCardLog.
        /// </summary>
        private void Refresh_Sheet_CardLog(DataTable _dtCMS = null)
        {
            string _sQuery = string.Empty;
            
            this.dataGridCardLog.ItemsSource = null;

            // No code is passed, so the date range is used, and the two text boxes narrow the card
            // company and settlement bank columns.
            _sQuery = SelectCardSaleLog(String.Empty, txtCardComp.Text, txtStlbankcd.Text);

            try
            {
                m_dtCardLog = GVar.Db.GetDataTable(_sQuery);
            }
            catch (Exception _ex)
            {
                // Query errors go to the shared exception handler and leave the grid unbound.
                GMod.ExceptionCommon(_ex, true);
                return;
            }

            if (m_dtCardLog == null)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
                return;
            }


            _sQuery = string.Empty;
            foreach (DataRow _dr in m_dtCardLog.Rows)
            {
                // Rows with link code 0 keep the empty chk text from the SELECT.
                if (GMod.ConvertToInt(_dr["linkcode"].ToString()) != 0)
                {
                    if (_dr["linktype"].ToString().Equals("0"))
                    {
                        // The description is a resource prefix, the link code and ")", with " - "
                        // and the customer name appended, e.g. prefix + "57) - " + name.
                        _dr["chk"] = J3Main.Properties.Resources.Str05000 + _dr["linkcode"] + ")";
                        _sQuery = "SELECT b.comp_name FROM payment AS a INNER JOIN customers AS b ON (a.ccode = b.code)";
                        _sQuery += " WHERE a.nidx = " + _dr["linkcode"];
                        // One extra query runs for every linked row, so the cost grows with the
                        // number of linked rows.
                        _dr["chk"] += " - " + GVar.Db.ExecuteScalar(_sQuery);
                    }
                    else if (_dr["linktype"].ToString().Equals("1"))
                    {
                        _dr["chk"] = J3Main.Properties.Resources.Str05003 + _dr["linkcode"] + ")";
                        _sQuery = "SELECT b.comp_name FROM receive AS a INNER JOIN customers AS b ON (a.ccode = b.code)";
                        _sQuery += " WHERE a.nidx = " + _dr["linkcode"];
                        _dr["chk"] += " - " + GVar.Db.ExecuteScalar(_sQuery);

                    }
                    else if (_dr["linktype"].ToString().Equals("2"))
                    {
                        // Expense links only show the code, with no customer lookup.
                        _dr["chk"] = J3Main.Properties.Resources.Str05001 + _dr["linkcode"] + ")";
                    }
                    else if (_dr["linktype"].ToString().Equals("3"))
                    {
                        // Accounting links take the customer of the first accountbook_d row for
                        // that master index through account_cust.
                        _dr["chk"] = J3Main.Properties.Resources.Str05002 + _dr["linkcode"] + ")";
                        _sQuery = "SELECT c.comp_name FROM accountbook_d as a ";
                        _sQuery += " INNER JOIN account_cust AS b ON a.ac_ccode = b.code";
                        _sQuery += " INNER JOIN customers AS c ON b.ccode = c.code";
                        _sQuery += " WHERE a.midx = " + _dr["linkcode"];
                        _sQuery += " LIMIT 0, 1";
                        _dr["chk"] += " - " + GVar.Db.ExecuteScalar(_sQuery);
                    }
                    else if (_dr["linktype"].ToString().Equals("9"))
                    {
                        // Type 9 shows a fixed resource text without the link code.
                        _dr["chk"] = J3Main.Properties.Resources.Str01498;
                    }
                }
            }

            // Binding happens after all chk values are written, so the grid shows the final text.
            this.dataGridCardLog.ItemsSource = m_dtCardLog;
        }

        /// <summary>
        /// Does the same for card_log and dataGridLog, using the aliased columns linkcode1,
        /// linktype1 and chk1.
        /// </summary>
        private void Refresh_Sheet_Log()
        {
            string _sQuery = string.Empty;
            this.dataGridLog.ItemsSource = null;

            // An empty code selects the date range path, where the use-type and approval-pairing
            // filters are applied.
            _sQuery = SelectCardLog(String.Empty);

            try
            {
                // Query errors go to the shared exception handler and leave dataGridLog unbound.
                m_dtCard = GVar.Db.GetDataTable(_sQuery);
            }
            catch (Exception _ex)
            {
                GMod.ExceptionCommon(_ex, true);
                return;
            }

            if (m_dtCard == null)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
                return;
            }


            _sQuery = string.Empty;
            foreach (DataRow _dr in m_dtCard.Rows)
            {
                if (GMod.ConvertToInt(_dr["linkcode1"].ToString()) != 0)
                {
                    if (_dr["linktype1"].ToString().Equals("0"))
                    {
                        _dr["chk1"] = J3Main.Properties.Resources.Str05000 + _dr["linkcode1"] + ")";
                        _sQuery = "SELECT b.comp_name FROM payment AS a INNER JOIN customers AS b ON (a.ccode = b.code)";
                        _sQuery += " WHERE a.nidx = " + _dr["linkcode1"];
                        _dr["chk1"] += " - " + GVar.Db.ExecuteScalar(_sQuery);
                    }
                    else if (_dr["linktype1"].ToString().Equals("1"))
                    {
                        _dr["chk1"] = J3Main.Properties.Resources.Str05003 + _dr["linkcode1"] + ")";
                        _sQuery = "SELECT b.comp_name FROM receive AS a INNER JOIN customers AS b ON (a.ccode = b.code)";
                        _sQuery += " WHERE a.nidx = " + _dr["linkcode1"];
                        _dr["chk1"] += " - " + GVar.Db.ExecuteScalar(_sQuery);

                    }
                    else if (_dr["linktype1"].ToString().Equals("2"))
                    {
                        _dr["chk1"] = J3Main.Properties.Resources.Str05001 + _dr["linkcode1"] + ")";
                    }
                    else if (_dr["linktype1"].ToString().Equals("3"))
                    {
                        _dr["chk1"] = J3Main.Properties.Resources.Str05002 + _dr["linkcode1"] + ")";
                        _sQuery = "SELECT c.comp_name FROM accountbook_d as a ";
                        _sQuery += " INNER JOIN account_cust AS b ON a.ac_ccode = b.code";
                        _sQuery += " INNER JOIN customers AS c ON b.ccode = c.code";
                        _sQuery += " WHERE a.midx = " + _dr["linkcode1"];
                        _sQuery += " LIMIT 0, 1";
                        _dr["chk1"] += " - " + GVar.Db.ExecuteScalar(_sQuery);
                    }
                    else if (_dr["linktype1"].ToString().Equals("9"))
                    {
                        _dr["chk1"] = J3Main.Properties.Resources.Str01498;
                    }
                }
            }

            this.dataGridLog.ItemsSource = m_dtCard;
        }

        #region 기타
        /// <summary>
        /// Makes a LIST fragment loadable as XML: the angle-bracketed "&lt;주&gt;" becomes "(주)" so
        /// it is not read as a tag, every "&amp;" is removed (so "A&amp;B" becomes "AB"), and
        /// "&lt;" and "&gt;" inside each Gubun element are escaped.
        /// </summary>
        private string ReplaceSpecialChar(string s)
        {
            string sXML = s;
            sXML = sXML.Replace("<주>", "(주)");
            sXML = sXML.Replace("&", "");

            int start;
            int end;
            string ss = string.Empty;
            string sss = string.Empty;
            start = 0;
            end = 0;
            //XML 데이터안에 들어있는 값 특수문자 치환을 위함
            while (true)
            {
                bool isSave = false;
                // Each search starts one character after the previous match, so the loop walks
                // through every Gubun element in order.
                start = sXML.IndexOf("<Gubun>", start + 1);

                if (start == -1)
                {
                    break;
                }
                else
                {
                    end = sXML.IndexOf("</Gubun>", start + 1);
                    // 7 is the length of "<Gubun>", so ss is the element's inner text, e.g. "a<b".
                    ss = sXML.Substring(start + 7, end - start - 7);
                    if (ss != "" && ss.Contains("<"))
                    {
                        // "a<b" becomes "a&lt;b".
                        sss = ss.Replace("<", "&lt;");
                        isSave = true;
                    }
                    if (sss != "" && ss.Contains(">"))
                    {
                        // ">" in the text is written as "&gt;".
                        sss = sss.Replace(">", "&gt;");
                        isSave = true;
                    }

                    if (isSave)
                    {
                        // String.Replace changes every occurrence of the raw text anywhere in the
                        // fragment, not only inside this element.
                        sXML = sXML.Replace(ss, sss);
                    }
                }
            }
            //XML 데이터안에 들어있는 값 특수문자 치환을 위함 - 끝

            return sXML;
        }

        /// <summary>
        /// Doubles backslashes first and single quotes second, so the quotes added by the second
        /// step are not affected by the first: "O'Neil\" becomes "O''Neil\\"; null and DBNull
        /// values become empty text.
        /// </summary>
        private static string EscapeSqlValue(object value)
        {
            return Convert.ToString(value).Replace("\\", "\\\\").Replace("'", "''");
        }
        #endregion

        /// <summary>
        /// Inserts one parsed approval as quoted text values, setting the creation time on the
        /// database with NOW() and both creator and updater to the login user.
        /// </summary>
        private void InsertCardLog(DataRow _dr)
        {
            string _query = string.Empty;

            _query = "INSERT INTO card_log";
            _query += " (authno, authclassnm, trnsdate, trnstime, cardnm, afficardnm, cardno, authamt, instrmnm, merno, data_created, data_creator, data_updater)";
            _query += " VALUES ( ";
            _query += "'" + EscapeSqlValue(_dr["authno"]) + "'";
            _query += ", '" + EscapeSqlValue(_dr["authclassnm"]) + "'";
            _query += ", '" + EscapeSqlValue(_dr["trnsdate"]) + "'";
            _query += ", '" + EscapeSqlValue(_dr["trnstime"]) + "'";
            _query += ", '" + EscapeSqlValue(_dr["cardnm"]) + "'";
            _query += ", '" + EscapeSqlValue(_dr["afficardnm"]) + "'";
            _query += ", '" + EscapeSqlValue(_dr["cardno"]) + "'";
            _query += ", '" + EscapeSqlValue(_dr["authamt"]) + "'";
            _query += ", '" + EscapeSqlValue(_dr["instrmnm"]) + "'";
            // The merchant number is read from the merno1 alias that SelectCardLog gives the
            // column.
            _query += ", '" + EscapeSqlValue(_dr["merno1"]) + "'";
            _query += ", NOW()";
            _query += ", " + GVar.LoginUser.UserCode;
            _query += ", " + GVar.LoginUser.UserCode;
            _query += ")";

            GVar.Db.ExecuteNonQuery(_query);
        }

        /// <summary>
        /// Inserts one parsed settlement the same way, with every value quoted as text.
        /// </summary>
        private void InsertCardSaleLog(DataRow _dr)
        {
            string _query = string.Empty;

            _query = "INSERT INTO card_sale_log";
            _query += " (pymdate, cardco, merno, stlbankcd, stlacctno, pcacnt, pcaamt, rsvamt, etcamt, rcpscdamt, data_created, data_creator, data_updater)";
            _query += " VALUES ( ";
            _query += "'" + EscapeSqlValue(_dr["pymdate"]) + "'";
            _query += ", '" + EscapeSqlValue(_dr["cardco"]) + "'";
            _query += ", '" + EscapeSqlValue(_dr["merno"]) + "'";
            _query += ", '" + EscapeSqlValue(_dr["stlbankcd"]) + "'";
            _query += ", '" + EscapeSqlValue(_dr["stlacctno"]) + "'";
            _query += ", '" + EscapeSqlValue(_dr["pcacnt"]) + "'";
            _query += ", '" + EscapeSqlValue(_dr["pcaamt"]) + "'";
            _query += ", '" + EscapeSqlValue(_dr["rsvamt"]) + "'";
            _query += ", '" + EscapeSqlValue(_dr["etcamt"]) + "'";
            _query += ", '" + EscapeSqlValue(_dr["rcpscdamt"]) + "'";
            _query += ", NOW()";
            _query += ", " + GVar.LoginUser.UserCode;
            _query += ", " + GVar.LoginUser.UserCode;
            _query += ")";

            GVar.Db.ExecuteNonQuery(_query);
        }

        /// <summary>
        /// Builds the card_log SELECT used by dataGridLog and by Set_CardLog's scratch table; a
        /// code selects that single row, otherwise the date range, the use-type filter and the
        /// optional approval pairing apply.
        /// </summary>
        private string SelectCardLog(string _code = "")
        {
            string _sQuery = string.Empty;

            // Link columns are aliased with a trailing 1, and chk1 starts empty so the refresh can
            // fill it in.
            _sQuery = "SELECT a.code, a.trnsdate, a.trnstime, a.authclassnm, a.cardnm, a.afficardnm, a.cardno, a.authno, a.authamt, a.instrmnm, a.merno as merno1, '' AS chk1, a.linkcode as linkcode1, a.linktype as linktype1, a.data_created, a.data_creator, a.data_updated, a.data_updater";
            _sQuery += " FROM card_log AS a";
            _sQuery += " WHERE";

            if (_code != "")
            {
                _sQuery += " a.code = " + _code;
            }
            else
            {
                // The date texts are placed into the query exactly as the date control returns
                // them.
                _sQuery += String.Format(" a.trnsdate BETWEEN '{0}' AND '{1}'", dtpDate.Text1, dtpDate.Text2);
                // Index 1 keeps unlinked rows and index 2 linked rows; any other index adds no
                // link filter.
                if (this.cmbUseType.SelectedIndex == 1)
                {
                    _sQuery += " AND a.linkcode = 0";
                }
                else if (this.cmbUseType.SelectedIndex == 2)
                {
                    _sQuery += " AND a.linkcode <> 0";
                }

                if (this.chkApprove.IsChecked == true)
                {
                    // Keeps one row per approval number that occurs an even number of times: an
                    // approval stored with its cancellation (2 rows) stays, while a lone approval
                    // (1 row) or three rows are dropped.
                    _sQuery += " GROUP BY a.authno";
                    _sQuery += " HAVING (COUNT(a.authno) % 2) = 0";
                }
            }

            return _sQuery;
        }

        /// <summary>
        /// Builds the card_sale_log SELECT; the card company, bank and use-type filters are
        /// appended after either the code or the date condition, and rows are ordered by payment
        /// date.
        /// </summary>
        private string SelectCardSaleLog(string _code = "", string _cardcomp = "",string _stlbankcd = "")
        {
            string _sQuery = string.Empty;
            string _sDesc = string.Empty;
            string _sTranscd = string.Empty;
            string _sOfficeDesc = string.Empty;

            _sQuery = "SELECT a.code, a.pymdate, a.cardco, a.merno, a.stlbankcd, a.stlacctno, a.pcacnt, a.pcaamt, a.rsvamt, a.etcamt, a.rcpscdamt, '' AS chk, a.linkcode, a.linktype, a.data_creator, a.data_updated, a.data_updater";
            _sQuery += " FROM card_sale_log AS a";
            _sQuery += " WHERE";

            if (_code != "")
            {
                _sQuery += " a.code = " + _code;
            }
            else
            {
                _sQuery += String.Format(" a.pymdate BETWEEN '{0}' AND '{1}'", dtpDate.Text1, dtpDate.Text2);
            }
            if(_cardcomp!="")
            {
                // Matches the card company as a substring; quotes are escaped, but "%" and "_"
                // typed by the user keep their LIKE meaning.
                _sQuery += " AND a.cardco LIKE '%" + EscapeSqlValue(_cardcomp) + "%'";
            }
            if(_stlbankcd!="")
            {
                _sQuery += " AND a.stlbankcd LIKE '%" + EscapeSqlValue(_stlbankcd) + "%'";
            }

            if (this.cmbUseType.SelectedIndex == 1)
            {
                _sQuery += " AND a.linkcode = 0";
            }
            else if (this.cmbUseType.SelectedIndex == 2)
            {
                _sQuery += " AND a.linkcode <> 0";
            }

            _sQuery += " ORDER BY a.pymdate";

            return _sQuery;
        }

    
        /// <summary>
        /// Opens the accounting entry dialog for exactly one selected row, or undoes an existing
        /// accounting link (type 3), on the grid chosen by m_iTabMode.
        /// </summary>
        private void btnAcntBook_Click(object sender, RoutedEventArgs e)
        {
            if (m_iTabMode == 0)
            {
                if (this.dataGridLog.VisibleRowCount <= 0)
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str04998);
                    return;
                }

                if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true))
                    return;

                // Accounting links are made one row at a time, so a multi-row selection is
                // rejected.
                if (this.dataGridLog.SelectedItems.Count > 1)
                {
                    MsgBox.ShowInformation("회계 처리는 1건 씩 가능합니다.");
                    return;
                }

                DataRow _dr = null;
                // Takes the first selected row; with nothing selected _dr stays null and the next
                // check reports it.
                foreach (DataRowView _drv in dataGridLog.SelectedItems)
                {
                    _dr = _drv.Row;
                    break;
                }

                if (_dr == null)
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str05005);
                    return;
                }

                // Rows whose approval class is "취소" (cancellation) cannot be linked to accounting.
                if(_dr["authclassnm"].ToString() == "취소")
                {
                    MsgBox.ShowInformation("취소내역은 회계처리할 수 없습니다.");
                    return;
                }

                if (_dr["linktype1"].ToString() == "3")
                {
                    if (MsgBox.ShowYesNo("등록된 처리 내역을 취소하시겠습니까?") == MessageBoxResult.Yes)
                    {
                        string _query = string.Empty;
                        _query = "UPDATE card_log SET linkcode = 0, linktype = NULL WHERE code = " + _dr["code"];
                        if (GVar.Db.ExecuteNonQuery(_query) != -1)
                        {
                            if (MsgBox.ShowYesNo("선택한 내역의 회계처리가 취소되었습니다. 회계내역도 삭제하시겠습니까?") == MessageBoxResult.Yes)
                            {
                                // The accounting master row is deleted by midx, the same index the
                                // grid refresh uses to look up the accounting customer.
                                _query = "DELETE FROM accountbook_m WHERE midx = " + _dr["linkcode1"];
                                if (GVar.Db.ExecuteNonQuery(_query) != -1)
                                {
                                    MsgBox.ShowInformation("삭제되었습니다");
                                }
                            }
                        }
                    }
                    // Returns after the undo prompt whatever the answer, so no new link is created
                    // in the same click.
                    return;
                }
                else if (!String.IsNullOrEmpty(_dr["linktype1"].ToString()))
                {
                    // Here the message names withdrawal (0), receipt (1) or expense (2).
                    string _description = string.Empty;
                    if (_dr["linktype1"].ToString() == "0")
                        _description = "출금";
                    else if (_dr["linktype1"].ToString() == "1")
                        _description = "입금";
                    else if (_dr["linktype1"].ToString() == "2")
                        _description = "경비";

                    MsgBox.ShowInformation(string.Format("이미 {0}처리가 된 건입니다. 취소를 하고싶으시다면 {0}처리를 눌러주시기 바랍니다.", _description));
                    return;
                }

                int int_recv_pay = 0;
                string _sFamilyName = string.Empty;
                string _sCode = String.Empty;

                double _dAmt = GMod.ConvertToDouble(_dr["authamt"]);
                double _dOutCost=0;


                string _sDate = _dr["trnsdate"].ToString();
                string _sCashbookYn = String.Empty;

                _sCode = _dr["code"].ToString();

                // Rechecks the database for a link added since the grid was loaded.
                if (GVar.Db.GetRowCount("card_log", "code = " + _sCode + " AND linkcode <> 0") > 0)
                {
                    MsgBox.ShowInformation("선택된 내역중에 이미 등록된 내역이 있습니다.\r\n재조회 후 등록 바랍니다.");
                    return;
                }

                // _dOutCost is always 0, so this reduces to the amount's sign: 15000 gives 1,
                // while 0 or -15000 gives 0.
                if (_dAmt > _dOutCost)
                {
                    int_recv_pay = 1;
                    _dAmt.ToString();
                }
                else
                {
                    int_recv_pay = 0;
                    _dOutCost.ToString();
                }



                // The first argument is the direction chosen above; true marks a card_log row.
                CardAcntBookSaveWindow dialog = new CardAcntBookSaveWindow(int_recv_pay, _sCode, 0,true);
                dialog.Owner = this.Owner;

                if (true == dialog.ShowDialog())
                    Refresh_Sheet_Log();
            }
            else if(m_iTabMode == 1)
            {

                if (this.dataGridCardLog.VisibleRowCount <= 0)
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str04998);
                    return;
                }

                if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true))
                    return;

                if (this.dataGridCardLog.SelectedItems.Count > 1)
                {
                    MsgBox.ShowInformation("회계 처리는 1건 씩 가능합니다.");
                    return;
                }

                DataRow _dr = null;
                foreach (DataRowView _drv in dataGridCardLog.SelectedItems)
                {
                    _dr = _drv.Row;
                    break;
                }

                if (_dr == null)
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str05005);
                    return;
                }

               
                // The sales tab has no cancellation check and goes straight to the link type.
                if (_dr["linktype"].ToString() == "3")
                {
                    if (MsgBox.ShowYesNo("등록된 처리 내역을 취소하시겠습니까?") == MessageBoxResult.Yes)
                    {
                        string _query = string.Empty;
                        _query = "UPDATE card_sale_log SET linkcode = 0, linktype = NULL WHERE code = " + _dr["code"];
                        if (GVar.Db.ExecuteNonQuery(_query) != -1)
                        {
                            if (MsgBox.ShowYesNo("선택한 내역의 회계처리가 취소되었습니다. 회계내역도 삭제하시겠습니까?") == MessageBoxResult.Yes)
                            {
                                _query = "DELETE FROM accountbook_m WHERE midx = " + _dr["linkcode"];
                                if (GVar.Db.ExecuteNonQuery(_query) != -1)
                                {
                                    MsgBox.ShowInformation("삭제되었습니다");
                                }
                            }
                        }
                    }
                    return;
                }
                else if (!String.IsNullOrEmpty(_dr["linktype"].ToString()))
                {
                    string _description = string.Empty;
                    if (_dr["linktype"].ToString() == "0")
                        _description = "출금";
                    else if (_dr["linktype"].ToString() == "1")
                        _description = "입금";
                    else if (_dr["linktype"].ToString() == "2")
                        _description = "경비";

                    MsgBox.ShowInformation(string.Format("이미 {0}처리가 된 건입니다. 취소를 하고싶으시다면 {0}처리를 눌러주시기 바랍니다.", _description));
                    return;
                }

                int int_recv_pay = 0;
                string _sFamilyName = string.Empty;
                string _sCode = String.Empty;

                // The direction is based on the paid amount rcpscdamt.
                double _dAmt = GMod.ConvertToDouble(_dr["rcpscdamt"]);
                double _dOutCost = 0;


                string _sDate = _dr["pymdate"].ToString();
                string _sCashbookYn = String.Empty;

                _sCode = _dr["code"].ToString();

                if (GVar.Db.GetRowCount("card_sale_log", "code = " + _sCode + " AND linkcode <> 0") > 0)
                {
                    MsgBox.ShowInformation("선택된 내역중에 이미 등록된 내역이 있습니다.\r\n재조회 후 등록 바랍니다.");
                    return;
                }

                if (_dAmt > _dOutCost)
                {
                    int_recv_pay = 1;
                    _dAmt.ToString();
                }
                else
                {
                    int_recv_pay = 0;
                    _dOutCost.ToString();
                }

                // false marks a card_sale_log row.
                CardAcntBookSaveWindow dialog = new CardAcntBookSaveWindow(int_recv_pay, _sCode,0,false);
                dialog.Owner = this.Owner;

                if (true == dialog.ShowDialog())
                    Refresh_Sheet_CardLog();
            }
        }

        private void InitFormConfig()
        {
            // The stored value is read with the numeric form of TODAY as its default;
            // Enum.TryParse accepts either a name or a number, and anything unparsable falls back
            // to TODAY.
            string cfgKey = "기본검색기간1";
            TermSettingType def = TermSettingType.TODAY;

            TermSettingType termSetting;
            if (Enum.TryParse<TermSettingType>(m_cfgForm.GetValue(cfgKey, def.ToString("D")), out termSetting) == false)
                termSetting = def;
            // The chosen period sets both ends of dtpDate before the first query.
            GMod.ApplyTermSetting(termSetting, this.dtpDate);
        }

        private void btnCollect_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor covers the whole synchronous collection, including module run,
            // parsing and inserts.
            this.Cursor = Cursors.Wait;
            Set_CardLog();
            this.Cursor = Cursors.Arrow;
            this.dataGridCardLog.Focus();
        }

        private void myTabCtrl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Ignores selection events where nothing was deselected, such as the first selection
            // when the tab control loads.
            if (e.RemovedItems.Count == 0)
                return;

            // Only indexes 0 and 1 change m_iTabMode; any other index leaves the previous mode in
            // place.
            switch(myTabCtrl.SelectedIndex)
            {
                
                case 0://통합매출 상세내역
                    m_iTabMode = 0;
                    
                        break;
                    
                    case 1://통합매출 내역 
                    m_iTabMode = 1;
                        break;
            }
        }

        /// <summary>
        /// Empty; the checkbox state is only read when SelectCardLog builds a query.
        /// </summary>
        private void chkApprove_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}

/*
 * Pulls account transaction history into bank_log and lets the user link the stored rows to
 * payment, receipt, cashbook, slip, shop and split-slip records. Window_Loaded runs InitControls,
 * and Window_ContentRendered checks view rights, loads the account grid through Refresh_Sheet_Bank
 * and runs AutoModulUpdate. btnQuery then calls Set_BankLog, which for each selected account
 * writes a request to CSA\Junmun.txt, runs csa.exe, parses result.txt, inserts new rows through
 * InsertBankLog and ends in Refresh_Sheet_BankLog; bank code 004 accounts take
 * Set_BankLog_KookminBaroErp instead when that addon is on. The linking buttons share one order of
 * steps: check the selection and INPUT rights, collect the codes of unlinked rows, recheck
 * bank_log for rows linked meanwhile, open a dialog, and on success call RefreshSheetRow.
 * m_dtBankLog is the table behind the log grid and is replaced on every reload, while m_dtCMS
 * carries cmscode values across a reload and is set back to null at its end.
 */
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class BankAccountLinkUC : MdiChildCommon
    {
        // 처리에 필요한 DB 접근처리 모듈
        private ProjectTable m_dbObject;

        // DB에서 넘겨받은 계좌 설정 정보
        private DataTable m_dtBank;

        // DB에서 넘겨받은 계좌 거래내역 정보
        private DataTable m_dtBankLog;

        // 일부 환경 정보를 설정 파일을 통해 처리
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings keyed by the form config ID; InitSpread hands it to both grids
        /// through SetMjStyle, and Window_Closing saves both layouts back.
        /// </summary>
        private IConfigManager m_cfgGrid;

        // 은행모듈 버전 정보 URL
        private string m_sURL = "http://ralnetia.example/download/versions/csa_mj.ver";
        /// <summary>
        /// Version text fetched from m_sURL by AutoModulUpdate; ModulUpdate copies it into
        /// m_sModulVer once a download and extraction have both finished.
        /// </summary>
        private string m_sServerModulVer;
        /// <summary>
        /// Local module version read from CSA\csa_mj.ver, or "0" when that file is missing. It is
        /// only ever compared with the server value as an integer.
        /// </summary>
        private string m_sModulVer;

        /// <summary>
        /// Set in InitControls from AddonCMSLink, before InitSpread reads it. When true,
        /// SelectBankLog joins bankbook and bank to return real cmscode, bankcode and submemo
        /// columns, Set_BankLog fills cmscode from the result XML for some bank codes, and every
        /// reload carries cmscode over through m_dtCMS.
        /// </summary>
        private bool m_bCMS_Code;

        /// <summary>
        /// Set by InitFormConfig from a form option. When true, SelectBankLog adds comp_name and
        /// linkccode from the link table, and the receive, pay, sale-return and buy-return handlers
        /// ask for batch confirmation, resolve a customer for each row and open the save dialog in
        /// mode 2 with m_dtBankLog.
        /// </summary>
        private bool m_bBankLinkUse;

        /// <summary>
        /// Records that, during one pass over the selection, the user already agreed to move a row
        /// to this office's account, so CheckBankCode stops asking for later rows with the same
        /// bankbook_code. Every caller sets it to false before and after its pass, so consent never
        /// outlives one button click.
        /// </summary>
        private bool m_bChangeBankCode;
        /// <summary>
        /// bankbook_code of the last row CheckBankCode looked at. A row with a different code
        /// clears m_bChangeBankCode, so the move question is asked again for each new account.
        /// </summary>
        private int m_iBankCode;
        /// <summary>
        /// Holds rows whose cmscode has to survive a reload. Set_BankLog appends parsed rows for
        /// CMS bank codes, linking handlers copy m_dtBankLog into it, and Refresh_Sheet_BankLog
        /// copies cmscode back onto rows with the same dealdate, bkorder and number before setting
        /// it to null.
        /// </summary>
        private DataTable m_dtCMS;

        // 쇼핑몰 연동처리 에러용 데이터소스
        private DataTable m_dtTable_Err;

        /// <summary>
        /// True only while the deferred fix-up posted by dataGridBankLog_SelectionChanged is
        /// running, so the SelectionChanged events raised by its own UnselectItem and Remove calls
        /// return at once instead of being handled again.
        /// </summary>
        private bool m_bInKbSelectGuard;

        /// <summary>
        /// Help page address that btnHelp_Click opens; nothing else reads or changes it.
        /// </summary>
        private string m_helpAddr = "http://ralnetia.example/manage/guide_view.php?code=63";

        /// <summary>
        /// Selection as it stood before the latest SelectionChanged, keeping only rows that are not
        /// settlement rows. Comparing against it tells which rows the current change added.
        /// </summary>
        private HashSet<DataRow> m_setPrevLogSel = new HashSet<DataRow>();

        /// <summary>
        /// Builds the DB helper and loads the per-user form and grid settings before any control is
        /// used. The grid settings are looked up by the form config's ID, so the form config has to
        /// be loaded first.
        /// </summary>
        public BankAccountLinkUC()
        {
            InitializeComponent();

            m_dbObject = new ProjectTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_dtTable_Err = null;

            // Replaces the field initializer's host with the configured GVar.RALNETIA_URL host;
            // AutoModulUpdate posts to this address to read the server module version.
            m_sURL = "http://" + GVar.RALNETIA_URL + "/download/versions/csa_mj.ver";
        }

        /// <summary>
        /// InitControls returns false when the common load fails or when the patch check for one DB
        /// user fails; the screen then closes before it is ever shown.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                Close();
                return;
            }
        }


        /// <summary>
        /// Applies feature flags, licenses and rights to the buttons and filter options, sets up
        /// both grids and the default filters, and builds the error table. m_bCMS_Code is set
        /// before InitSpread, which hides the cmscode column based on it. The method returns false
        /// only when LoadedCommon fails or the BankAccountLinkPatch check fails.
        /// </summary>
        private bool InitControls()
        {
            if (!LoadedCommon(m_cfgForm))
                return false;

            // AddonCMSLink drives both the CMS receive button and m_bCMS_Code, which later changes
            // the columns and joins of every log query.
            if (GVar.ConfigDB.AddonCMSLink == true)
            {
                m_bCMS_Code = true;
                btnCMSReceive.Visibility = Visibility.Visible;
            }
            else
            {
                m_bCMS_Code = false;
                btnCMSReceive.Visibility = Visibility.Collapsed;
            }

            // There is no else branch, so without the license the button keeps its visibility from
            // the XAML.
            if (GVar.License.IsAcntLicensed)
            {
                btnAcntBook.Visibility = Visibility.Visible;
            }

            // 쇼핑몰: 입금확인 수동 등록 버튼
            if (GVar.ConfigDB.AddonShopManage)
                btnSetChangeShopReceive.Visibility = Visibility.Visible;

            // The two cafe24 buttons need the addon flag and one of two RegisterID values;
            // SelectBankLog and Refresh_Sheet_BankLog test the same pair before adding or reading
            // the cafe24 columns.
            if (GVar.ConfigDB.AddonCafe24)
            {
                if (GVar.License.RegisterID == "zalbereltest" ||
                    GVar.License.RegisterID == "torrovik")
                {
                    btnSetChangeCafe24Receive.Visibility = Visibility.Visible;
                    btnSetChangeCafe24Cancel.Visibility = Visibility.Visible;
                }
            }

            // 입출금건 분리처리
            if (GVar.ConfigDB.AddonSplitReceivePayment)
            {
                btnMultiReceiveProcess.Visibility = Visibility.Visible;
                btnMultiPayProcess.Visibility = Visibility.Visible;
            }

            InitSpread();
            InitFormConfig();

            // Index 1 makes SelectBankLog add "linkcode = 0", so the screen opens listing unlinked
            // rows only; rdoBoth adds no save or pay condition.
            cmbUseType.SelectedIndex = 1;
            rdoBoth.IsChecked = true;

            // Counts how many of the two direction rights are missing; one or more disables the
            // "both" option, so the user can only query the direction they may see.
            int ietc = 0;

            // Without deposit view rights the receive option is disabled and payment is checked.
            // If both rights are missing the block below runs last and leaves rdoReceive checked,
            // and btnQuery_Click then refuses to query at all.
            if (!GVar.Auth.GetValue("BankAccountLinkUC_deposit", AuthorityType.VIEW_OR_USE, false, true))
            {
                rdoReceive.IsEnabled = false;
                rdoPayment.IsChecked = true;
                ietc++;
            }

            if (!GVar.Auth.GetValue("BankAccountLinkUC_withdraw", AuthorityType.VIEW_OR_USE, false, true))
            {
                rdoReceive.IsChecked = true;
                rdoPayment.IsEnabled = false;
                ietc++;
            }

            if (ietc > 0)
                rdoBoth.IsEnabled = false;

            // With one or more online bank licenses the external updater runs on every load and
            // blocks until it ends, before the account list is loaded.
            if (GVar.License.OnlineBankLicenseNum >= 1)
            {
                AldisUpdater();
                btnModulUpdate.Visibility = Visibility.Visible;
            }

            // For this one DB user the patch check must pass or the screen closes.
            if (GVar.Db.DbUser == "norsario_db")
            {
                if (!new BankAccountLinkPatch(GVar.Db).CheckPatch())
                    return false;
            }

            // Error table for the cafe24 cancel path: midx takes an order number and msg the
            // failure reason. SetErrDataTable fills it and ShowErrDataTable displays it.
            m_dtTable_Err = new DataTable();
            m_dtTable_Err.Columns.Add(new DataColumn("midx", typeof(string)));
            m_dtTable_Err.Columns.Add(new DataColumn("msg", typeof(string)));

            // The balance column is visible, and offered in the column chooser, only when
            // AddonGolf3434 is on and the user ID is ADMIN in any letter case. Set_BankLog and
            // InsertBankLog read and store balance only under the same flag.
            if (GVar.ConfigDB.AddonGolf3434)
            {
                if (GVar.LoginUser.UserID.ToUpper() == "ADMIN")
                {
                    dataGridBankLog.Columns["balance"].Visible = true;
                    dataGridBankLog.Columns["balance"].ShowInColumnChooser = true;
                }
                else
                {
                    dataGridBankLog.Columns["balance"].Visible = false;
                    dataGridBankLog.Columns["balance"].ShowInColumnChooser = false;
                }
            }
            else
            {
                dataGridBankLog.Columns["balance"].Visible = false;
                dataGridBankLog.Columns["balance"].ShowInColumnChooser = false;
            }

            return true;
        }

        /// <summary>
        /// Runs CSA\AldisUpdater.exe with a fixed argument list and blocks until it exits, with a
        /// wait dialog shown meanwhile. A missing exe only shows a message; a start or wait failure
        /// shows a failure message and closes the process handle. Called at load when licensed and
        /// from btnModulUpdate_Click.
        /// </summary>
        private void AldisUpdater()
        {
            string sPath = string.Empty;

            // 2021.07.16. Effective-Elevated CSA.zip 경로 수정
            sPath = AppDomain.CurrentDomain.BaseDirectory + @"\CSA";

            sPath += "\\" + "AldisUpdater.exe";

            // The operator binds as (!File.Exists(...)) == true, so this branch runs when the
            // updater is missing.
            if (!File.Exists(sPath) == true)
            {
                MsgBox.ShowInformation("은행 모듈 업데이트 프로그램이 설치 되어 있지 않습니다.", "");
                return;
            }

            // Both the success path and the catch path close this dialog.
            WaitDialog dlgWait = new WaitDialog(this.Owner, Properties.Resources.Str04995);
            
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = sPath;
            // The argument list is passed to the updater unchanged; nothing here reads or builds
            // its values.
            startInfo.Arguments = "-p ralnetia -b 2,3,4,7,11,20,23,26,27,31,32,34,35,37,39,45,48,71,81,89";


            Process process = null;

            try
            {
                process = Process.Start(startInfo);
                // WaitForExit has no timeout, so the screen stays blocked for as long as the
                // updater runs.
                process.WaitForExit();

                FloatMsg.Show(Properties.Resources.Str04997, this);
                dlgWait.Close();
            }
            catch (Exception)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05016, "");
                dlgWait.Close();

                if (process != null)
                {
                    process.Close();
                }
            }
        }

        /// <summary>
        /// Compares the server version at m_sURL with the local CSA\csa_mj.ver and calls
        /// ModulUpdate when their integer values differ, in either direction. Runs once from
        /// Window_ContentRendered, after the account list is loaded.
        /// </summary>
        private void AutoModulUpdate()
        {
            // 라이센스 검사
            if (GVar.License.OnlineBankLicenseNum == 0)
            {
                // Without any license there is no network request and no version check.
                return;
            }

            string sPath = String.Empty;
     
            // 2021.07.16. Effective-Elevated CSA.zip 경로 수정
            sPath = AppDomain.CurrentDomain.BaseDirectory + @"\CSA";

            // Posted with an empty body; the returned text is kept in the field so ModulUpdate can
            // record it after a successful update.
            m_sServerModulVer = NetUtil.GetWebPostResult(m_sURL, String.Empty,
                      			Encoding.UTF8, Encoding.UTF8, true, "");
        
            // A missing local file counts as version 0, so any nonzero server version leads to a
            // download.
            if (File.Exists(sPath + "\\csa_mj.ver") == false)
            {
                m_sModulVer = "0";
            }
            else
            {
                m_sModulVer = File.ReadAllText(sPath + "\\csa_mj.ver"
                            , Encoding.Default);
            }

            // Keeps the Trim call below from failing when the read gave null.
            if (m_sModulVer == null)
                m_sModulVer = "0";

            // Both values are trimmed and converted to integers, so "12\r\n" and "12" compare
            // equal; only a difference in value starts an update, and a lower server value starts
            // one too.
            if (GMod.ConvertToInt(m_sServerModulVer.Trim()) != GMod.ConvertToInt(m_sModulVer.Trim()))
            {
                ModulUpdate();
            }
        }

        /// <summary>
        /// Downloads the module archive into the CSA folder, extracts it over that folder with
        /// ExtractZipFile, and records the server version in m_sModulVer. Any failure shows a
        /// message and writes the exception text to the console without rethrowing. This method
        /// does not write csa_mj.ver itself.
        /// </summary>
        private void ModulUpdate()
        {
            string sPath = string.Empty;

            MsgBox.ShowInformation("은행모듈 업데이트 파일을 다운로드 합니다. \r\n\r\n" + "조회가 정상적으로 안될 경우 모듈 업데이트를 해주시기 바랍니다.", "");

            // 2021.07.16. Effective-Elevated CSA.zip 경로 수정
            sPath = AppDomain.CurrentDomain.BaseDirectory + @"\CSA";

            WaitDialog dlgWait = new WaitDialog(this.Owner, Properties.Resources.Str04995);

            try
            {
                // The download is saved as CSA.zip while extraction opens csa.zip; both names
                // reach the same file because Windows file names are case-insensitive by default.
                sPath += @"\CSA.zip";
                // CreateDirectory does nothing when the folder already exists, so the download
                // always has a target folder.
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + @"\CSA");

                WebClient client = new WebClient();

                client.DownloadFile("https://www.ralnetia.example/download/module_update/csa/csa.zip",
                    sPath);

                // An empty password means entries are read without one; extracted files overwrite
                // existing files of the same name in CSA.
                ExtractZipFile(AppDomain.CurrentDomain.BaseDirectory + @"\CSA\csa.zip", 
                    string.Empty, AppDomain.CurrentDomain.BaseDirectory + @"\CSA");

                // Set only after extraction finished, so a failed update leaves the old local
                // version in place.
                m_sModulVer = m_sServerModulVer;

                FloatMsg.Show(Properties.Resources.Str04997, this);
                dlgWait.Close();

            }
            catch (Exception e)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05016, "");
                dlgWait.Close();
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Applies the shared grid style and saved layout to both grids, formats the three amount
        /// columns with the configured number of decimals, and hides cmscode unless m_bCMS_Code is
        /// set.
        /// </summary>
        private void InitSpread()
        {
            dataGridBank.SetMjStyle(m_cfgGrid, this);
			dataGridBankLog.SetMjStyle(m_cfgGrid, this);

            dataGridBankLog.SetColumnTypeNumber("save", GVar.ConfigDB.OptAmtDecNum);
            dataGridBankLog.SetColumnTypeNumber("pay", GVar.ConfigDB.OptAmtDecNum);
            dataGridBankLog.SetColumnTypeNumber("balance", GVar.ConfigDB.OptAmtDecNum);
            dataGridBankLog.SetColumnHidden("cmscode", !m_bCMS_Code);
        }

        /// <summary>
        /// Runs after the window is first drawn: checks view rights and closes without them, loads
        /// the account list by raising the refresh button's Click, then runs the module version
        /// check, which may download and extract files while the screen waits.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 보기(사용) 권한 처리
            // 쓰기(입력/수정/삭제) 권한 처리
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                Close();
                return;
            }

            // Raising Click goes through btnBankBookRefresh_Click, which sets the wait cursor
            // around Refresh_Sheet_Bank.
            btnBankBookRefresh.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

            AutoModulUpdate();
        }

        /// <summary>
        /// Saves the form settings and both grid layouts so the next opening restores them.
        /// </summary>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGridBank.MjSaveLayout();
            dataGridBankLog.MjSaveLayout();
        }

        /// <summary>
        /// A preview handler, so these keys act even while a grid cell has focus. F5, F7, F8 and
        /// Esc act only with no modifier; F2, F3 and F4 act with any modifier held.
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
                    // 수정중인 셀이 있으면 ESC 키로 화면을 닫지 않음
                    if (dataGridBank.View.ActiveEditor != null)
                        return;
                    if (dataGridBankLog.View.ActiveEditor != null)
                        return;
                    // Reached only when neither grid has a cell editor open.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;

                // F2, F3 and F4 click the receive, pay and cashbook buttons; InitFormConfig shows
                // "(F2)" and "(F3)" in the captions only when m_bBankLinkUse is false.
                case Key.F2:
                    ControlsUtil.PerformClick(btnReceiveProcess);
                    e.Handled = true;
                    break;

                case Key.F3:
                    ControlsUtil.PerformClick(btnPayProcess);
                    e.Handled = true;
                    break;

                case Key.F4:
                    ControlsUtil.PerformClick(btnCashbookProcess);
                    e.Handled = true;
                    break;

			}
        }

        /// <summary>
        /// Prints only the log grid in landscape, with the screen title and office name in the
        /// header; needs the general print right.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // 권한확인
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = this.Title;
            content.Header.LeftText = GVar.LoginUser.OfficeName;
            content.IsLandscape = true;

            dataGridBankLog.PrintDialog(content);
        }

        /// <summary>
        /// Exports the log grid as shown, with its current filter and sort, through the shared
        /// Excel helper.
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGridBankLog);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Registers CMS receipts for the selected log rows. Unlinked deposit rows that have a
        /// cmscode are copied into a temporary table, each cmscode with dashes removed is matched
        /// to customers.cms_acntnumber, and the customer's code, name, balance and point fields are
        /// copied onto the row. The table then goes to BankbookCMSRecvSaveWindow. A cmscode without
        /// a matching customer stops the whole action before any dialog opens.
        /// </summary>
        private void btnCMSLink_Click(object sender, RoutedEventArgs e)
        {
            string sSaveCodes = string.Empty;
            string sCreditCodes = string.Empty;

            if (dataGridBankLog.VisibleRowCount <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04998, "");
                return;
            }

            // 입력/수정/삭제 권한 처리
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT))
            {
                return;
            }

            // CMS 등록시 임시로 사용되는 테이블 추가
            DataTable dtCMS = new DataTable();
            DataColumn dcItem = null;

            dcItem = new DataColumn("code", typeof(int));
            dtCMS.Columns.Add(dcItem);

            dcItem = new DataColumn("ccode", typeof(int));
            dtCMS.Columns.Add(dcItem);

            dcItem = new DataColumn("cmscode", typeof(string));
            dtCMS.Columns.Add(dcItem);

            dcItem = new DataColumn("bkname", typeof(string));
            dtCMS.Columns.Add(dcItem);

            dcItem = new DataColumn("number", typeof(string));
            dtCMS.Columns.Add(dcItem);

            dcItem = new DataColumn("dealdate", typeof(string));
            dtCMS.Columns.Add(dcItem);

            dcItem = new DataColumn("gubun", typeof(string));
            dtCMS.Columns.Add(dcItem);

            // amount is filled from the row's save value, so only deposits travel in this table.
            dcItem = new DataColumn("amount", typeof(double));
            dtCMS.Columns.Add(dcItem);

            dcItem = new DataColumn("bankbook_code", typeof(string));
            dtCMS.Columns.Add(dcItem);

            dcItem = new DataColumn("submemo", typeof(string));
            dtCMS.Columns.Add(dcItem);

            dcItem = new DataColumn("comp_name", typeof(string));
            dtCMS.Columns.Add(dcItem);

            // before_bal is filled from customers.cur_recvbl below; dc and cur_bal keep their
            // default 0 here.
            dcItem = new DataColumn("before_bal", typeof(double));
            dtCMS.Columns.Add(dcItem);

            dcItem = new DataColumn("dc", typeof(double));
            dcItem.DefaultValue = 0;
            dtCMS.Columns.Add(dcItem);

            dcItem = new DataColumn("cur_bal", typeof(double));
            dcItem.DefaultValue = 0;
            dtCMS.Columns.Add(dcItem);
            

            // pt_index and pt_cash default to 0 and are overwritten from the matched customer row.
            dcItem = new DataColumn("pt_index", typeof(int));
            dcItem.DefaultValue = 0;
            dtCMS.Columns.Add(dcItem);

            dcItem = new DataColumn("pt_cash", typeof(double));
            dcItem.DefaultValue = 0;
            dtCMS.Columns.Add(dcItem);

            // Reset so CheckBankCode asks the account-move question again for the first row of
            // this pass.
            m_bChangeBankCode = false;
            foreach (DataRowView drv in dataGridBankLog.SelectedItems)
			{
                DataRow dr = drv.Row;
				// Only rows with linkcode 0, a nonzero save amount and a non-empty cmscode
				// qualify; other selected rows are skipped without a message.
				if (dr["linkcode"].ToString().Equals("0")
                    && GMod.ConvertToDouble(dr["save"].ToString()) != 0
                    && dr["cmscode"].ToString() != "" )
				{
                    // May move the row to this office's account with the same number after asking;
                    // a refusal or a failed move cancels the whole action.
                    if (!CheckBankCode(dr))
                    {
                        MsgBox.ShowInformation("입금 처리가 취소되었습니다.", "");
                        m_bChangeBankCode = false;
                        return;
                    }

                    // The two lists grow together, quoted cmscodes for the customer lookup and
                    // numeric row codes for the already-linked check; two rows give e.g.
                    // '123','456' and 10,11.
                    if (sSaveCodes != "")
                    {
                        sSaveCodes += ",";
                        sCreditCodes += ",";
                    }

					// Dashes are removed before quoting so the value matches
					// REPLACE(cms_acntnumber, '-', '') in the customer query.
					sSaveCodes += "'" + GMod.CnvSQLData(dr["cmscode"].ToString().Replace("-", ""), false) + "'";
					sCreditCodes += dr["code"]?.ToString();

                    // CMS 등록시 임시로 사용되는 테이블 추가
                    DataRow drCMS = dtCMS.NewRow();
                    drCMS["code"] = dr["code"];
                    drCMS["cmscode"] = dr["cmscode"].ToString().Replace("-", "");
                    drCMS["bkname"] = dr["bkname"];
                    drCMS["number"] = dr["number"];
                    drCMS["dealdate"] = dr["dealdate"];
                    drCMS["gubun"] = dr["gubun"];
                    drCMS["amount"] = dr["save"];
                    drCMS["bankbook_code"] = dr["bankbook_code"];
                    drCMS["submemo"] = dr["submemo"];

                    dtCMS.Rows.Add(drCMS);
                }
			}

            m_bChangeBankCode = false;
            // dtCMS always exists here, so only the row count decides; a selection with no
            // qualifying rows ends with a message.
            if (dtCMS == null || dtCMS.Rows.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05019, "");
                return;
            }

            string sSql = string.Empty;
			// Checks the database rather than the grid, so rows linked from elsewhere since the
			// last query are caught and the user is asked to query again.
			if (GVar.Db.GetRowCount("bank_log", "code in (" 
                + sCreditCodes + ") AND linkcode <> 0", false) > 0)
			{
				MsgBox.ShowInformation("선택된 내역중에 이미 등록된 내역이 있습니다."
                    + "\r\n재조회 후 등록 바랍니다.", "");
				return;
			}

            sSql = "";
            // Grouping by code and the dash-free account number returns one row per customer and
            // account; when two customers share a CMS account number, the loop below takes
            // whichever comes first.
            sSql = "SELECT code AS ccode, REPLACE(cms_acntnumber, '-', '') AS cms_acntnumber";
            sSql += ", comp_name, cur_recvbl as before_bal, pt_index, pt_cash";
            sSql += " FROM customers WHERE REPLACE(cms_acntnumber, '-', '') in (" + sSaveCodes + ")";
            sSql += " GROUP BY code, REPLACE(cms_acntnumber, '-', '')";
            sSql += ", comp_name, cur_recvbl, pt_index, pt_cash";
            DataTable dtCMS_tmp = GVar.Db.GetDataTable(sSql);

            bool bIsExist= false;
            int i = 0;

            // With customer rows returned, each temp row is matched by its dash-free number.
            // bIsExist is reset after every match except the last row's, so after the loop it is
            // true only if every row matched. With no customer rows the loop is skipped, bIsExist
            // stays false and the generic message below is shown.
            if (dtCMS_tmp == null || dtCMS_tmp.Rows.Count > 0)
            {
                foreach (DataRow drCMS in dtCMS.Rows)
                {
                    foreach (DataRow drCMS_tmp in dtCMS_tmp.Rows)
                    {
                        if (drCMS_tmp["cms_acntnumber"].ToString().Equals(drCMS["cmscode"].ToString()))
                        {
                            drCMS["ccode"] = drCMS_tmp["ccode"];
                            drCMS["comp_name"] = drCMS_tmp["comp_name"];
                            drCMS["before_bal"] = drCMS_tmp["before_bal"];
                            drCMS["pt_index"] = drCMS_tmp["pt_index"];
                            drCMS["pt_cash"] = drCMS_tmp["pt_cash"];
                            bIsExist = true;
                            break;
                        }
                    }

                    // The first unmatched cmscode ends the action and its code is shown in the
                    // message.
                    if (!bIsExist)
                    {
                        MsgBox.ShowInformation("거래처에 등록된 CMS코드가 아닙니다. \r\n" + "CMS코드: " + drCMS["cmscode"].ToString(), "");
                        return;
                    }
                    else
                    {
                        if ((i < dtCMS.Rows.Count - 1))
                        {
                            bIsExist = false;
                        }
                        i++;
                    }
                }
            }

            if (!bIsExist)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05018, "");
                return;
            }

            // The dialog receives the filled temp table; nothing is written to bank_log by this
            // handler itself.
            var dlg = new BankbookCMSRecvSaveWindow(dtCMS);
            dlg.Owner = this.Owner;

            if (dlg.ShowDialog() == true)
            {
                // With m_bCMS_Code, RefreshSheetRow itself copies m_dtBankLog into m_dtCMS again
                // before reloading, so both branches reload with cmscode carried over and focus
                // returned to the last selected row.
                if (m_bCMS_Code)
                {
                    m_dtCMS = m_dtBankLog.Copy();
                    RefreshSheetRow(m_dtCMS);
                }
                else
                {
                    RefreshSheetRow();
                }
            }
            
        }

        /// <summary>
        /// Links selected deposit rows to receipts through BankbookRecvPaySaveWindow with type 1.
        /// With m_bBankLinkUse, each row first gets its customer: a row matching two or more
        /// customers asks the user to pick one, and a row with none opens the dialog in mode 1 for
        /// that row alone. The collected rows then open in mode 2 with m_dtBankLog, or in mode 0
        /// without the option. Cancelling any step stops the whole action.
        /// </summary>
        private void btnReceiveProcess_Click(object sender, RoutedEventArgs e)
        {
            string sCodes = string.Empty;

            if (dataGridBankLog.VisibleRowCount <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04998, "");
                return;
            }
            else if (m_bBankLinkUse) // 일괄처리 기능이용
            {
                // Asked before the rights check, and only when m_bBankLinkUse is on.
                if (MsgBox.ShowYesNo("일괄 처리하시겠습니까?", "", false) == MessageBoxResult.No)
                {
                    return;
                }
            }

            // 입력/수정/삭제 권한 처리
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT))
            {
                return;
            }

            BankbookRecvPaySaveWindow dlg;

            m_bChangeBankCode = false;
            foreach (DataRowView drv in dataGridBankLog.SelectedItems)
			{
                DataRow dr = drv.Row;

                // "2개이상" is the text SelectBankLog puts in comp_name when the link table counts
                // more than one entry for the row's gubun.
                if (m_bBankLinkUse && dr["comp_name"].ToString() == "2개이상")
                {
                    MsgBox.ShowInformation("연결된 거래처가 2개 이상입니다. 거래처를 선택해주세요", "");

                    var dlg2 = new BankBookAccountsLinkFindWindow(dr["gubun"].ToString());
                    dlg2.Owner = this.Owner;

                    if (dlg2.ShowDialog() == false)
                        return;

                    // The chosen customer goes into linkccode of the in-memory row only; mode 2
                    // below receives it through m_dtBankLog.
                    dr["linkccode"] = dlg2.ResultMasterIdx;
                }

                // An empty linkccode means the row's gubun has no customer link; the dialog opens
                // for this single row in mode 1, and cancelling it cancels the whole action.
                if (m_bBankLinkUse && dr["linkccode"].ToString() == "")
                {
                    // Type 1 matches the receipt dialog opened for the whole set below.
                    dlg = new BankbookRecvPaySaveWindow(1, dr["code"].ToString(), 1, null);
                    dlg.Owner = this.Owner;
                    if (dlg.ShowDialog() == false)
                    {
                        MsgBox.ShowInformation("거래처 연결이 취소되었습니다.", "");
                        return;
                    }
                }

                // Runs for every selected row, including rows that the condition below then skips
                // as linked or zero-amount.
                if (!CheckBankCode(dr))
                {
                    MsgBox.ShowInformation("입금 처리가 취소되었습니다.", "");
                    m_bChangeBankCode = false;
                    return;
                }

                // Only unlinked rows with a nonzero save amount are collected, comma-separated,
                // e.g. 10,11,15.
                if (dr["linkcode"].ToString().Equals("0")
                    && GMod.ConvertToDouble(dr["save"].ToString()) != 0)
				{
					if (!string.IsNullOrEmpty(sCodes))
						sCodes += ",";

                    sCodes += dr["code"].ToString();
				}
            }

            m_bChangeBankCode = false;
            if (sCodes == "")
			{
				MsgBox.ShowInformation(Properties.Resources.Str05017, "");
				return;
			}

            string sSql = string.Empty;
            // Guards against rows linked since the grid was loaded; a single hit stops the whole
            // set.
            if (GVar.Db.GetRowCount("bank_log", "code in (" + sCodes + ") AND linkcode <> 0", false) >  0)
            {
                MsgBox.ShowInformation("선택된 내역중에 이미 등록된 내역이 있습니다."
                + "\r\n재조회 후 등록 바랍니다.", "");
                return;
			}


            // Mode 2 receives all of m_dtBankLog, including the linkccode values chosen above;
            // mode 0 receives no table.
            if (m_bBankLinkUse)
            {
                dlg = new BankbookRecvPaySaveWindow(1, sCodes, 2, m_dtBankLog);
            }
            else
            {
                dlg = new BankbookRecvPaySaveWindow(1, sCodes, 0, null);
            }

            dlg.Owner = this.Owner;

            if (dlg.ShowDialog() == true)
            {
                if (m_bCMS_Code)
                {
                    m_dtCMS = m_dtBankLog.Copy();
                    RefreshSheetRow(m_dtCMS);
                }
                else
                {
                    RefreshSheetRow();
                }
            }
        }

        /// <summary>
        /// Same flow as btnReceiveProcess_Click for withdrawals: dialog type 0, rows need a nonzero
        /// pay amount, and the cancel message names withdrawal. With m_bBankLinkUse it resolves
        /// customers per row and opens mode 2 with m_dtBankLog; without it, mode 0.
        /// </summary>
        private void btnPayProcess_Click(object sender, RoutedEventArgs e)
        {
			string sCodes = string.Empty;

            if (dataGridBankLog.VisibleRowCount <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04998, "");
                return;
            }
            else if (m_bBankLinkUse) // 일괄처리 기능이용
            {
                if (MsgBox.ShowYesNo("일괄 처리하시겠습니까?", "", false) == MessageBoxResult.No)
                {
                    return;
                }
            }

            // 입력/수정/삭제 권한 처리
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT))
            {
                return;
            }

            BankbookRecvPaySaveWindow dlg;

            m_bChangeBankCode = false;
            foreach (DataRowView drv in dataGridBankLog.SelectedItems)
			{
                DataRow dr = drv.Row;

                if (m_bBankLinkUse && dr["comp_name"].ToString() == "2개이상")
                {
                    MsgBox.ShowInformation("연결된 거래처가 2개 이상입니다. 거래처를 선택해주세요", "");

                    var dlg2 = new BankBookAccountsLinkFindWindow(dr["gubun"].ToString());
                    dlg2.Owner = this.Owner;

                    if (dlg2.ShowDialog() == false)
                        return;

                    dr["linkccode"] = dlg2.ResultMasterIdx;
                }

                // The single-row dialog for a row without a customer link uses type 0 as well.
                if (m_bBankLinkUse && dr["linkccode"].ToString() == "")
                {
                    dlg = new BankbookRecvPaySaveWindow(0, dr["code"].ToString(), 1, null);
                    dlg.Owner = this.Owner;
                    if (dlg.ShowDialog() == false)
                    {
                        MsgBox.ShowInformation("거래처 연결이 취소되었습니다.", "");
                        return;
                    }
                }

                if (!CheckBankCode(dr))
                {
                    MsgBox.ShowInformation("출금 처리가 취소되었습니다.", "");
                    m_bChangeBankCode = false;
                    return;
                }

                // pay, not save, decides which selected rows are collected.
                if (dr["linkcode"].ToString().Equals("0")
                    && GMod.ConvertToDouble(dr["pay"].ToString()) != 0)
				{
					if (!string.IsNullOrEmpty(sCodes))
						sCodes += ",";

                    sCodes += dr["code"].ToString();
				}
			}

            m_bChangeBankCode = false;
            if (sCodes == "")
			{
				MsgBox.ShowInformation(Properties.Resources.Str05017, "");
				return;
			}

            string sSql = string.Empty;
            if (GVar.Db.GetRowCount("bank_log", "code in (" + sCodes + ") AND linkcode <> 0", false) > 0)
            {
                MsgBox.ShowInformation("선택된 내역중에 이미 등록된 내역이 있습니다."
                                    + "\r\n재조회 후 등록 바랍니다.", "");
                return;
			}


            if (m_bBankLinkUse)
            {
                dlg = new BankbookRecvPaySaveWindow(0, sCodes, 2, m_dtBankLog);
            }
            else
            {
                dlg = new BankbookRecvPaySaveWindow(0, sCodes, 0, null);
            }

            dlg.Owner = this.Owner;

            if (dlg.ShowDialog() == true)
            {
                if (m_bCMS_Code)
                {
                    m_dtCMS = m_dtBankLog.Copy();
                    RefreshSheetRow(m_dtCMS);
                }
                else
                {
                    RefreshSheetRow();
                }
            }
        }

        /// <summary>
        /// Links selected unlinked rows to the cashbook through type 2 of
        /// BankbookRecvPaySaveWindow. Unlike the receive and pay paths it takes rows of any amount
        /// and direction, does not call CheckBankCode, and ignores m_bBankLinkUse.
        /// </summary>
        private void btnCashbookProcess_Click(object sender, RoutedEventArgs e)
        {
			string sCodes = string.Empty;

            if (dataGridBankLog.VisibleRowCount <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04998, "");
                return;
            }

            // 입력/수정/삭제 권한 처리
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT))
            {
                return;
            }

            foreach (DataRowView drv in dataGridBankLog.SelectedItems)
			{
                DataRow dr = drv.Row;
				if (dr["linkcode"].ToString().Equals("0"))
				{
					// Builds a list with a trailing comma, e.g. "10,11,", which the block below
					// trims to "10,11".
					sCodes += dr["code"]?.ToString() + ",";
				}
			}

			if (sCodes != "")
			{
				sCodes = sCodes.Substring(0, sCodes.Length - 1);
			}
			else
			{
				MsgBox.ShowInformation(Properties.Resources.Str05017, "");
				return;
			}

            string sSql = string.Empty;
            if (GVar.Db.GetRowCount("bank_log", "code in (" + sCodes + ") AND linkcode <> 0", false) > 0)
            {
				MsgBox.ShowInformation("선택된 내역중에 이미 등록된 내역이 있습니다."
                                    + "\r\n재조회 후 등록 바랍니다.", "");
				return;
			}
			
            // Mode 0 with no table, whatever m_bBankLinkUse is.
            var dlg = new BankbookRecvPaySaveWindow(2, sCodes, 0, null);
            dlg.Owner = this.Owner;
            if (dlg.ShowDialog() == true)
            {
                if (m_bCMS_Code)
                {
                    m_dtCMS = m_dtBankLog.Copy();
                    RefreshSheetRow(m_dtCMS);
                }
                else
                {
                    RefreshSheetRow();
                }
            }
        }

        /// <summary>
        /// Opens the account management screen as another MDI child; the account list here is not
        /// reloaded when it closes.
        /// </summary>
        private void btnBookbankLink_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindow)Application.Current.MainWindow).MdiChildShow(new BankbookManageUC());
        }

        #region 계좌 연결

        /// <summary>
        /// Nothing happens on a click; SelectBankLog reads the radio buttons at the next query.
        /// </summary>
        private void rdo_Click(object sender, RoutedEventArgs e)
		{
        }

        /// <summary>
        /// Wait cursor around Refresh_Sheet_Bank, which handles its own query errors and returns
        /// normally.
        /// </summary>
        private void btnBankBookRefresh_Click(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;

            Refresh_Sheet_Bank();

            Cursor = Cursors.Arrow;
        }

        #endregion

        /// <summary>
        /// Manual run of the same AldisUpdater call made at load, after a confirmation that warns
        /// it may take minutes and block other work.
        /// </summary>
        private void btnModulUpdate_Click(object sender, RoutedEventArgs e)
        {
            if (MsgBox.ShowYesNo("정말 최신 은행모듈로 업데이트 하시겠습니까?\r\n\r\n컴퓨터환경에 따라 수분의 시간이 소요될 수 있으며,\r\n업데이트 도중 다른 작업은 할 수 없습니다.\r\n\r\n(정상적인 조회를 위해선 최신모듈 필요)", Properties.Resources.Str01499, false) == MessageBoxResult.No)
            {
                return;
            }

            AldisUpdater();     // 최신 은행 조회 업데이트 모듈 실행
        }

        /// <summary>
        /// Nothing happens on a change; SelectBankLog reads the selected index at the next query.
        /// </summary>
        private void cmbUseType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Extracts every file entry of the archive into outFolder, creating subfolders as needed
        /// and overwriting existing files of the same name; directory entries are skipped and a
        /// non-empty password is applied before reading. The finally block closes the archive and,
        /// because IsStreamOwner is set, the file stream with it, even when extraction fails
        /// partway.
        /// </summary>
        public void ExtractZipFile(string archiveFilenameIn, string password,
                        string outFolder)
        {
            ZipFile zf = null;
            try
            {
                // The stream is closed through zf in the finally block.
                FileStream fs = File.OpenRead(archiveFilenameIn);
                zf = new ZipFile(fs);
                if (!String.IsNullOrEmpty(password))
                {
                    zf.Password = password; // AES encrypted entries are handled automatically
                }
                foreach (ZipEntry zipEntry in zf)
                {
                    if (!zipEntry.IsFile)
                    {
                        continue;           // Ignore directories
                    }
                    String entryFileName = zipEntry.Name;

                    // A 4 KB buffer per entry for StreamUtils.Copy, which copies the entry in
                    // chunks of that size.
                    byte[] buffer = new byte[4096];
                    Stream zipStream = zf.GetInputStream(zipEntry);

                    // The entry name is combined with outFolder as stored in the archive, so names
                    // with folder parts land in subfolders.
                    String fullZipToPath = Path.Combine(outFolder, entryFileName);
                    string directoryName = Path.GetDirectoryName(fullZipToPath);
                    // File.Create does not create folders, so the entry's folder is created first.
                    if (directoryName.Length > 0)
                        Directory.CreateDirectory(directoryName);

                    // Unzip file in buffered chunks.
                    // The "using" will close the stream even if an exception occurs.
                    using (FileStream streamWriter = File.Create(fullZipToPath))
                    {
                        StreamUtils.Copy(zipStream, streamWriter, buffer);
                    }
                }
            }
            finally
            {
                if (zf != null)
                {
                    zf.IsStreamOwner = true; // Makes close also shut the underlying stream
                    zf.Close(); // Ensure we release resources
                }
            }
        }
        #region 계좌잔고 조회

        /// <summary>
        /// Refuses to run without at least one of the deposit or withdrawal view rights, or with an
        /// empty account grid. Otherwise it drops the CMS carry table and runs Set_BankLog under a
        /// wait cursor. F5 and the success path of btnBankMove_Click both come through here.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.GetValue("BankAccountLinkUC_deposit", AuthorityType.VIEW_OR_USE, false, true)
                    && !GVar.Auth.GetValue("BankAccountLinkUC_withdraw", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str03673, Properties.Resources.Str01477, Properties.Resources.Str00877), "");
                return;
            }

            if (dataGridBank.VisibleRowCount <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05013, "");
                return;
            }

            // Set_BankLog rebuilds m_dtCMS from the fresh results, so values left by an earlier
            // linking action must not be merged in.
            if (m_dtCMS != null)
                m_dtCMS = null; // CMS 등록자료 임시 테이블 초기화

            Cursor = Cursors.Wait;

            Set_BankLog();

            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Loads the active accounts of the user's office into dataGridBank, sorted by name and
        /// holder, with nidx as primary key. Hidden accounts are left out unless a form option is
        /// True. For one DB user, a user with any account assignments in this office (outside auth
        /// group 1) sees only the assigned accounts.
        /// </summary>
        private void Refresh_Sheet_Bank()
		{
            string sSql = string.Empty;

			if (m_dtBank != null)
				m_dtBank.Clear();

            dataGridBank.ItemsSource = null;

            // bool.Parse throws on any text other than True or False in any case; the default is
            // "False".
            bool bHidden = bool.Parse(m_cfgForm.GetValue("은행계좌관리_숨김계좌조회", "False"));

            // Counts the current user's rows in bankbook_x_employees for this office, excluding
            // employees with auth_group_code 1; a count above zero turns on the per-user filter
            // below.
            sSql = " SELECT COUNT(*) AS cnt";
            sSql += " FROM bankbook_x_employees AS a ";
            sSql += " INNER JOIN employees AS e ON a.ecode = e.code ";
            sSql += " WHERE e.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sSql += " AND a.ecode = " + GVar.LoginUser.UserCode.ToString();
            sSql += " AND e.auth_group_code <> 1";

            int iCnt = Convert.ToInt32(GVar.Db.ExecuteScalar(sSql));

            sSql = string.Empty;
            // The encrypted pwd, bpwd, idnum and ipwd columns and bid and part are loaded into the
            // grid rows because CreateSendXML builds the csa.exe request from these same rows.
            sSql += "SELECT a.nidx, a.name, a.acntnumber, a.accountholder, pwd, bid ,bpwd, idnum , ipwd, part ";
            sSql += ", a.bankcode, b.name AS bkname";
            sSql += ", a.atype";
            sSql += " FROM bankbook AS a";
            sSql += " INNER JOIN bank AS b ON (a.bankcode = b.code)";

            if (iCnt > 0 && GVar.Db.DbUser == "tordanex")
            {
                // GROUP BY nidx keeps one row per account even if the user is assigned to it
                // twice, so the join does not repeat accounts.
                sSql += " INNER JOIN (SELECT nidx FROM bankbook_x_employees WHERE ecode = " 
                                      + GVar.LoginUser.UserCode + " GROUP BY nidx) AS e ON a.nidx = e.nidx ";
            }

            sSql += "WHERE a.buse = 1";
            sSql += " AND a.ocode = " + GVar.LoginUser.OfficeCode.ToString();

            if (!bHidden)
                sSql += " AND a.hidden = 0";

            // Without an online bank license but with AddonKookminBaroErp, only bank code 004
            // accounts are listed; Set_BankLog sends those to Set_BankLog_KookminBaroErp.
            if (GVar.License.OnlineBankLicenseNum == 0 && GVar.ConfigDB.AddonKookminBaroErp)
                sSql += " AND b.code='004'";

            sSql += " ORDER BY a.name, a.accountholder";
            try
            {
                m_dtBank = GVar.Db.GetDataTable(sSql);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }

            // With no rows the grid stays empty (its source was set to null above), and
            // btnQuery_Click then refuses to run.
            if (m_dtBank.Rows.Count == 0) return;
            
            // nidx becomes the primary key of the account table.
            GVar.Db.CreateTablePrimaryKey(m_dtBank, 
                                new string[] { "nidx" });

            dataGridBank.ItemsSource = m_dtBank;
            dataGridBank.Focus();
        }

        #endregion

        /// <summary> csa.exe에 보낼 요청문 만들기 </summary>
        /// <returns> 만들어진 요청문 </returns>
        private string CreateSendXML(DataRow dr, bool bBackUpUse = false)
        {
            // Builds the flat tag sequence csa.exe reads from Junmun.txt for one account row: bank
            // and account identity, login data decrypted with GVar.CRYPT_KEY, the dtpDate range
            // and fixed flags. With bBackUpUse true no real secret is written: each secret tag
            // holds ****** when its decrypted value is non-empty and stays empty otherwise, giving
            // the copy Set_BankLog appends to result_back.txt.
            string sXML = string.Empty;

            #region [장비정보]

            sXML = "";
            sXML += "<sCode>102</sCode>"; 
            sXML += "<sName>내역조회</sName>";
            // The bank code passes through an integer, so leading zeros are dropped, and then
            // every "88" in the text becomes "26"; e.g. "088" becomes "26" and "004" becomes "4".
            sXML += "<bCode>" + GMod.ConvertToInt(dr["bankcode"]).ToString().Replace("88" , "26") + "</bCode>";
            sXML += "<bType>B</bType>";
            sXML += "<bName>" + dr["bkname"]?.ToString() + "</bName>";
            sXML += "<Idx>01</Idx>";
            // Dashes are removed from the account number.
            sXML += "<aNumber>" + dr["acntnumber"].ToString().Replace("-" , "") + "</aNumber>";

            // 로그인방식이 공인인증서일 경우에는 빈값 보내야 한다
            if (dr["part"].ToString() == "0")
            {
                // Only when part is "0" is a real account password sent; with bBackUpUse the value
                // is replaced by ****** or left empty.
                if (!bBackUpUse)
                {
                    sXML += "<aPwd>" + Crypto.DecryptAES128(dr["pwd"].ToString(), GVar.CRYPT_KEY) + "</aPwd>";
                }
                else
                {
                    if (Crypto.DecryptAES128(dr["pwd"].ToString(), GVar.CRYPT_KEY) != "")
                    {
                        sXML += "<aPwd>******</aPwd>";
                    }
                    else
                    {
                        sXML += "<aPwd></aPwd>";
                    }
                }
            }
            else
            {
                sXML += "<aPwd></aPwd>";
            }
            
            sXML += "<aType>" + dr["atype"]?.ToString() + "</aType>";
            sXML += "<aName>" + dr["bkname"]?.ToString() + "</aName>";
            sXML += "<aOwner>" + dr["accountholder"]?.ToString() + "</aOwner>";
            // 주민번호 보안 수정
            if (!bBackUpUse)
            {
                // The identity number is sent decrypted in the live request whatever part holds.
                sXML += "<uIDNum>" + Crypto.DecryptAES128(dr["idnum"].ToString(), GVar.CRYPT_KEY) + "</uIDNum>";
            }
            else
            {
                if (Crypto.DecryptAES128(dr["idnum"].ToString(), GVar.CRYPT_KEY) != "")
                {
                    sXML += "<uIDNum>******</uIDNum>";
                }
                else
                {
                    sXML += "<uIDNum></uIDNum>";
                }
            }

            // bid is sent as stored; only the password and identity fields go through decryption.
            sXML += "<abID>" + dr["bid"]?.ToString() + "</abID>";

            if (!bBackUpUse)
            {
                sXML += "<abPwd>" + Crypto.DecryptAES128(dr["bpwd"].ToString(), GVar.CRYPT_KEY) + "</abPwd>";
            }
            else
            {
                if (Crypto.DecryptAES128(dr["bpwd"].ToString(), GVar.CRYPT_KEY) != "")
                {
                    sXML += "<abPwd>******</abPwd>";
                }
                else
                {
                    sXML += "<abPwd></abPwd>";
                }
            }

            // loginType repeats part verbatim.
            sXML += string.Format("<loginType>{0}</loginType>",
                                  dr["part"].ToString());

            // The certificate tag is always empty.
            sXML += "<abCert></abCert>";

            // 일단 0이 보내지면 빈값 보냄
            if (dr["part"].ToString() == "0")
            {
                sXML += "<abCertPass></abCertPass>";
            }
            else
            {
                // Non-zero part: the certificate password ipwd is decrypted for the live request
                // and masked for the backup copy.
                if (!bBackUpUse)
                {
                    sXML += "<abCertPass>" + Crypto.DecryptAES128(dr["ipwd"].ToString(), GVar.CRYPT_KEY) + "</abCertPass>";
                }
                else
                {
                    if (Crypto.DecryptAES128(dr["ipwd"].ToString(), GVar.CRYPT_KEY) != "")
                    {
                        sXML += "<abCertPass>******</abCertPass>";
                    }
                    else
                    {
                        sXML += "<abCertPass></abCertPass>";
                    }
                }
            }

            // The picker text loses its dashes, so yyyy-MM-dd becomes yyyyMMdd in both date tags.
            sXML += "<sStartDate>" + dtpDate.Text1.ToString().Replace("-", "") + "</sStartDate>";
            sXML += "<sEndDate>" + dtpDate.Text2.ToString().Replace("-", "") + "</sEndDate>";

			// 입금건, 출금건 조전처리
			sXML += "<fSkipOutput>0</fSkipOutput><fSkipInput>0</fSkipInput>";
			
			// Fixed trailing tags, then the DB user name as userID.
			sXML += "<ADDITION1>1</ADDITION1>";
			sXML += "<projCode>ralnetia</projCode>";
			sXML += string.Format("<userID>{0}</userID>",
								 GVar.Db.DbUser);

            #endregion
            return sXML;
        }

		// 은행 거래내역 리스트
		private void Set_BankLog()
        {
            // Queries each selected account through csa.exe and stores the new transactions. For
            // every account it writes the CreateSendXML request to CSA\Junmun.txt, removes any old
            // result.txt, runs csa.exe and waits, then parses result.txt. Parsed rows are matched
            // with stored rows on dealdate and bkorder: matches only get a changed dealtime
            // written, the rest go through InsertBankLog, and bankbook.edate moves forward. An
            // error for one account returns at once, skipping the remaining accounts and the final
            // refresh.
            string sSql = string.Empty;
            string sSql2 = string.Empty;
            string sSql3 = string.Empty;
            string sPath = string.Empty;
            string sPath_send_xml = string.Empty;
            string sPath_csa = string.Empty;
            string sPath_exe = string.Empty;
            string sSDate = string.Empty;
            string sEDate = string.Empty;
            string sMaxDate = string.Empty;
            string sResult = string.Empty;
            string sResultXML = string.Empty;
            string sResultBak = string.Empty;
            string sBackupPathRes = string.Empty;

            // Filled below from SelectBankLog("-1") to get the log query's column set; it then
            // serves as the buffer for each account's parsed rows.
            DataTable dtgap = null;

            // 2022.02.24. Effective-Elevated CSA.zip 파일 경로 수정
            sPath = AppDomain.CurrentDomain.BaseDirectory + @"\CSA";

            // 계좌설정이 없으면 처리불가
            if (dataGridBank.SelectedItems.Count <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05009, "");
                return;
            }

            // With a cmbFindKey index above 0, or for two DB users, no bank query runs and only
            // the stored log is reloaded.
            if (cmbFindKey.SelectedIndex > 0 || GVar.Db.DbUser == "norsario_db" || GVar.Db.DbUser == "norsario")
            {
                Refresh_Sheet_BankLog();
                return;
            }

            // 쿼리조회
            dataGridBankLog.ItemsSource = null;

            // The old table is cleared now, so the grid shows nothing until the final refresh.
            if (m_dtBankLog != null)
            {
                m_dtBankLog.Clear();
            }
            if (dtgap != null)
            {
                dtgap.Clear();
            }

            // SelectBankLog with a code of -1 selects by a.code = -1, used here only for its
            // columns.
            dtgap = GVar.Db.GetDataTable(SelectBankLog("-1"));


            // 국민신공도 기존 누적이므로 레거시 국민조회도 타도록 통합
            if (GVar.ConfigDB.AddonKookminBaroErp)
            {
                // With AddonKookminBaroErp, bank code 004 accounts go to
                // Set_BankLog_KookminBaroErp and are skipped in the csa.exe loop below.
                bool iskookmin = false;

                bool isnot = false;
                foreach (DataRowView drv in dataGridBank.SelectedItems)
                {
                    if (drv.Row["bankcode"].ToString() != "004") isnot = true;                    
                    else iskookmin = true;                    
                }
                // 국민은 신공비용으로 배로만 조회
                if (iskookmin == true)
                { 
                    // That method refreshes the grid itself after each account that returned rows.
                    Set_BankLog_KookminBaroErp(dtgap);         
                }

                // 국민을 빼고 다른 계좌가 더 없음
                 if (isnot == false) return;

                // Clears what the other path left in dtgap so the csa.exe loop starts empty.
                dtgap.Clear();
            }

            // Accounts are processed in selection order, one csa.exe run each.
            foreach (DataRowView drv in dataGridBank.SelectedItems)
            {
                // 기존(기능제외) 누적이므로 레거시 국민으로 진입 안되게 통합
                if (GVar.ConfigDB.AddonKookminBaroErp && drv.Row["bankcode"].ToString() == "004") continue;
                DataRow dr = drv.Row;

                // 마지막 조회날짜
                sMaxDate = GVar.Db.GetMaxData("bankbook", "edate", "nidx = " + dr["nidx"]?.ToString());
                // sMaxDate was read before anything is stored, for the edate comparison at the end
                // of the loop.
                sSDate = "";
                sEDate = "";

                // 조회기간 체크
                TimeSpan tSpanDate = (dtpDate.SelectedDate2 - dtpDate.SelectedDate1.AddMonths(3));

                // The range may span at most three months: starting on the 10th of a month and
                // ending on the 15th three months later is 5 days over and stops the query. More
                // than one month only shows a notice. Both checks sit inside the loop, so the
                // notice repeats for each account and the hard limit returns before the first
                // account is queried.
                TimeSpan tSpanDate2 = (dtpDate.SelectedDate2 - dtpDate.SelectedDate1.AddMonths(1));
                if (tSpanDate.TotalDays > 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str05008, "");
                    return;
                }
                // 조회기간 공지 추가
                else if (tSpanDate2.TotalDays > 0)
                {
                    MsgBox.ShowInformation("은행 인터넷 뱅킹마다 입출금 내역 조회 가능 기간이 다릅니다.\r\n\r\n" + "1개월 이상 조회 시 은행에 따라 조회가 안 될 수도 있습니다.", "");
                }

                // CSA.exe에 보낼 요천문 만들기
                sSql = CreateSendXML(dr);
                // sSql is the live request written to Junmun.txt; sSql2 is the masked copy used
                // only in the backup log.
                sSql2 = CreateSendXML(dr, true);

                // 입력경로(Junmun.txt): CSA.exe에서 쿼리파일을 읽을 경로
                // 출력경로(result.txt): CSA.exe에서 쿼리결과를 출력할 경로

                // 입력경로(Junmun.txt) 삭제
                sPath_send_xml = sPath + @"\Junmun.txt";
                sPath_csa = sPath + @"\result.txt";
                if (File.Exists(sPath_send_xml))
                {
                    File.Delete(sPath_send_xml);

                    // Checked again after deleting; if the file is still there the query stops
                    // before writing over it.
                    if (File.Exists(sPath_send_xml))
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str05020, "");
                        return;
                    }
                }

                // 입력경로(Junmun.txt)에 조회 쿼리 저장(csa.exe에서 처리)
                File.WriteAllText(sPath_send_xml, sSql,
								   Encoding.Default);

                // 출력경로(result.txt) 삭제
                if (File.Exists(sPath_csa))
                {
                    // An old result would be read as this account's output, so it must be gone
                    // before csa.exe runs.
                    File.Delete(sPath_csa);

                    if (File.Exists(sPath_csa))
                    {
                        // The request just written is removed before stopping, since it holds
                        // decrypted login data.
                        File.Delete(sPath_send_xml);
                        MsgBox.ShowInformation(Properties.Resources.Str05021, "");
                        return;
                    }
                }

                // Confirms the request file was actually written.
                if (!File.Exists(sPath_send_xml))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str05011, "");
                    return;
                }

                sPath_exe = sPath + @"\csa.exe";

                // Without csa.exe the request is removed and the query stops.
                if (!File.Exists(sPath_exe))
                {
                    File.Delete(sPath_send_xml);
                    MsgBox.ShowInformation(Properties.Resources.Str05022, "");
                    return;
                }

                // The wait dialog spans the process run and is closed after the finally block in
                // every case.
                WaitDialog dlgWait = new WaitDialog(this.Owner, Properties.Resources.Str05012);

                // csa.exe 실행(csa.exe에서 입력경로의 쿼리 파일을 읽어 쿼리 실행한 후 출력경로에 조회 결과 출력함)
                ProcessStartInfo startInfo = new ProcessStartInfo();
                // No arguments are passed; the exchange runs only through the two files.
                startInfo.FileName = sPath_exe;
                Process process = null;

                try
                {
                    process = Process.Start(startInfo);
                    // Blocks with no timeout until csa.exe exits.
                    process.WaitForExit();
                    
                    dataGridBankLog.Focus();
                }
                catch (Exception)
                {
                    // A start failure is swallowed here; the missing result.txt check below then
                    // reports it.
                    if (process != null)
                    {
                        process.Close();
                    }
                }
                finally
                {
                    // The request holds decrypted passwords and the identity number, so it is
                    // deleted after every run; an IOException on that delete is ignored.
                    try { File.Delete(sPath_send_xml); } catch (IOException) { }
                }

                dlgWait.Close();


                // 출력경로(result.txt) 확인
                if (!File.Exists(sPath_csa))
                {
                    // No result file after the run stops all remaining accounts.
                    MsgBox.ShowInformation(Properties.Resources.Str05010, "");
                    return;
                }

                // csa.exe가 만든 출력오류를 읽어옴
                string[] ErrOut = new string[6];
                sResult = string.Empty;

                long icheck = 0;

                // Reads result.txt line by line; after the loop sResultXML holds the file's last
                // line. A non-empty line starting with "0" marks an error: the file is read again
                // from the start and its first six lines are shown.
                using (StreamReader reader = new StreamReader(sPath_csa, Encoding.Default))
                {
                    while ((sResult = reader.ReadLine()) != null)
                    {
                        sResultXML = sResult;

                        if (sResultXML != "")
                        {
                            if (sResultXML.Substring(0, 1) == "0")
                            {
                                icheck = 0;
                                using (var readererr = new StreamReader(sPath_csa, Encoding.Default))
                                {
                                    while ((sResult = readererr.ReadLine()) != null)
                                    {
                                        sResultXML = sResult;
                                        
                                        ErrOut[icheck] = sResultXML;
                                        icheck += 1;

                                        // icheck reaches 6 after the sixth line, the array size,
                                        // so reading stops before ErrOut is indexed past its end.
                                        if (icheck > 5)
                                        {
                                            break;
                                        }
                                    }
                                }

                                // When the second line is "-1400" only the third line is shown;
                                // any other error shows all six lines.
                                if (ErrOut[1] == "-1400")
                                {
                                    MsgBox.ShowInformation(ErrOut[2], "");
                                    return;
                                }
                                else
                                {
                                    MsgBox.ShowInformation(string.Format("{0}\r\n{1}\r\n{2}\r\n{3}\r\n{4}\r\n{5}\r\n",
                                                            ErrOut[0],
                                                            ErrOut[1],
                                                            ErrOut[2],
                                                            ErrOut[3],
                                                            ErrOut[4],
                                                            ErrOut[5]), "");
                                    return;
                                }
                            }
                        }
                    }
                }

                // Text before the first <TABLE> goes into sTable[0] for the backup log; only
                // sTable[1] is parsed.
                string[] sTable = Regex.Split(sResultXML, "<TABLE>");

                // Fewer than two parts means the last line had no <TABLE> at all.
                if (sTable.Length < 2)
                {
                    MsgBox.ShowInformation("계좌 조회결과가 형식에 맞지 않습니다.(result.txt)\r\n\r\n" +
                                                "다음과 같은 경우 이 오류가 발생할 수 있습니다.\r\n\r\n" +
                                                " 1. 은행 사이트가 업데이트 된 경우: 이 컴퓨터에서 해당 은행 사이트에 로그인/로그아웃 후 재시도바랍니다.\r\n" +
                                                Properties.Resources.Str05023, "");
                    return;
                }

                // Splitting removed the opening tag, so it is put back before ReplaceSpecialChar
                // cleans the values and the text is loaded.
                sResultXML = "<TABLE>";
                sResultXML += sTable[1];
                 sResultXML = ReplaceSpecialChar(sResultXML);


                XmlDocument docResult = new XmlDocument();
                // A null XmlResolver keeps LoadXml from resolving external resources.
                docResult.XmlResolver = null;

                // Malformed text makes LoadXml throw; nothing here catches it.
                docResult.LoadXml(sResultXML);

                XmlNodeList nlist_result = docResult.GetElementsByTagName("TABLE");

                
                // 백업을 위한 조회 결과를 저장하는 경로
                sBackupPathRes = sPath + @"\result_back.txt"; 

                // The first run copies result.txt whole; later runs append a block with a
                // timestamp, the masked request, the text before the table and the cleaned table.
                if (!File.Exists(sBackupPathRes))
                    File.Copy(sPath_csa, sBackupPathRes);
                else
                {
                    sResultBak = "";
                    sResultBak = "\r\n\r\n날짜: "+ DateTime.Now.ToString("yy-MM-dd_hh:mm:ss") +"\r\n" + sSql2 
                           + "\r\n" + sTable[0] + sResultXML; 

                    File.AppendAllText(sBackupPathRes, sResultBak, Encoding.Default);
                }

                // 정상적으로 조회가 안되거나 csa.exe 실행 후 파일만 만들어지고 데이터가 없을 경우 - 은행 모듈업데이트시 나타날 수 있는 에러
                if (nlist_result[0].InnerText == "")
                {
                    // Skips this account's insert, edate update and CMS copy, and moves to the
                    // next account without the 500 ms pause.
                    continue;
                }

                // The lists are parallel: index i of each is the i-th transaction. Order sets the
                // row count, so the other tags must occur at least as many times.
                XmlNodeList nlist_Gubun = docResult.GetElementsByTagName("Gubun");
                XmlNodeList nlist_Save = docResult.GetElementsByTagName("Save");
                XmlNodeList nlist_Pay = docResult.GetElementsByTagName("Pay");
                XmlNodeList nlist_Order = docResult.GetElementsByTagName("Order");
                XmlNodeList nlist_Date = docResult.GetElementsByTagName("Date");

                XmlNodeList nlist_Balance = docResult.GetElementsByTagName("Balance");  // 잔액 조회

                XmlNodeList nlist_Time = null;
                try
                {
                    nlist_Time = docResult.GetElementsByTagName("Time");
                }
                catch (Exception)
                {
                }

                XmlNodeList nlist_Addition = null;

                // The cmscode source depends on the bank: code 003 reads Addition2, and code 081
                // under two RegisterID values reads Gubun; otherwise nlist_Addition stays null and
                // cmscode is not filled.
                if (m_bCMS_Code)
                {
                    if (dr["bankcode"].ToString() == "003")
                    {
                        nlist_Addition = docResult.GetElementsByTagName("Addition2");
                    }
                    else if (GVar.License.RegisterID == "zendatro" || GVar.License.RegisterID == "zalberel1")
                    {
                        if (dr["bankcode"].ToString() == "081")
                        {
                            nlist_Addition = docResult.GetElementsByTagName("Gubun");
                        }
                    }
                }

                XmlNodeList nlist_Item = null;
                try
                {
                    nlist_Item = docResult.GetElementsByTagName("Item");
                }
                catch (Exception)
                {
                }

                XmlNodeList nlist_Where = null;

                try
                {
                    nlist_Where = docResult.GetElementsByTagName("Where");
                }
                catch (Exception)
                {
                }

                // 조회된 데이터가 없으면 다음 계좌조회
                if (nlist_Order.Count > 0 && (nlist_Date[0].InnerText.Trim().Equals("") || nlist_Date[0].InnerText.Trim().Equals("0")))
                    continue;

                // Holds the Gubun text under test for the 081 path.
                string cmsCode = string.Empty;
                // Each Order element makes one row. Amounts lose their thousands separators, so
                // "1,250,000" becomes 1250000; dealdate turns yyyyMMdd into yyyy-MM-dd; dealtime
                // turns HHmmss into HH:mm:ss, e.g. "143005" into "14:30:05", and is empty when
                // Time is missing or too short.
                for (int i = 0; i < nlist_Order.Count; i++)
                {
                    DataRow ndr = dtgap.NewRow();
                    ndr["gubun"] = nlist_Gubun[i].InnerText;
                    ndr["save"] = GMod.ConvertToDouble(nlist_Save[i].InnerText.Replace(",", ""));
                    ndr["pay"] = GMod.ConvertToDouble(nlist_Pay[i].InnerText.Replace(",", ""));
                    // 잔액 조회
                    if (GVar.ConfigDB.AddonGolf3434)
                    {
                        // Read only under AddonGolf3434, matching the balance column InsertBankLog
                        // writes under the same flag.
                        ndr["balance"] = GMod.ConvertToDouble(nlist_Balance[i].InnerText.Replace(",", ""));
                    }
                    ndr["bkorder"] = nlist_Order[i].InnerText;
                    ndr["dealdate"] = nlist_Date[i].InnerText.Substring(0, 4) + "-"
                                       + nlist_Date[i].InnerText.Substring(4, 2) + "-"
                                       + nlist_Date[i].InnerText.Substring(6, 2);

                    try
                    {
                        if (!string.IsNullOrEmpty(nlist_Time[i].InnerText))
                        {
                            ndr["dealtime"] = nlist_Time[i].InnerText.Substring(0, 2) + ":"
                                                + nlist_Time[i].InnerText.Substring(2, 2) + ":"
                                                + nlist_Time[i].InnerText.Substring(4, 2);
                        }
                        else
                        {
                            ndr["dealtime"] = "";
                        }
                    }
                    catch (Exception)
                    {
                        ndr["dealtime"] = "";
                    }

                    if (m_bCMS_Code)
                    {
                        // number is set only for CMS so Refresh_Sheet_BankLog can match rows on
                        // dealdate, bkorder and number when restoring cmscode.
                        ndr["number"] = dr["acntnumber"];

                        if ((nlist_Addition != null) && (nlist_Addition.Count != 0))
                        {
                            // For bank 081 under those RegisterIDs, the Gubun text becomes cmscode
                            // only when it is numeric after removing dashes, e.g. "123-45" is kept
                            // and a name is not; other banks take the Addition value as it is.
                            if (GVar.License.RegisterID == "zendatro" || GVar.License.RegisterID == "zalberel1")
                            {
                                if (dr["bankcode"].ToString() == "081")
                                {
                                    cmsCode = nlist_Addition[i].InnerText;
                                    if (cmsCode != "")
                                    {
                                        if (DataVerify.IsNumeric(cmsCode.Replace("-", "")))
                                        {
                                            ndr["cmscode"] = nlist_Addition[i].InnerText;
                                        }
                                        else
                                        {
                                            ndr["cmscode"] = "";
                                        }
                                    }
                                    else
                                    {
                                        ndr["cmscode"] = "";
                                    }
                                }
                                else
                                {
                                    ndr["cmscode"] = nlist_Addition[i].InnerText;
                                }
                            }
                            else
                            {
                                ndr["cmscode"] = nlist_Addition[i].InnerText;
                            }
                        }
                    }

                    // Item and Where become dealnote and position; an absent tag gives empty text.
                    ndr["dealnote"] = (nlist_Item != null) && (nlist_Item.Count != 0) ? nlist_Item[i].InnerText : "";
                    ndr["position"] = (nlist_Where != null) && (nlist_Where.Count != 0) ? nlist_Where[i].InnerText : "";
                    dtgap.Rows.Add(ndr);
                }

                // The first and last parsed rows are taken as the earliest and latest dates, which
                // holds only if csa.exe lists rows in date order.
                if (dtgap.Rows.Count > 0)
                {
                    sSDate = dtgap.Rows[0]["dealdate"].ToString();
                    sEDate = dtgap.Rows[dtgap.Rows.Count - 1]["dealdate"].ToString();
                    // Stored rows for this one account and window, without the gubun, use-type and
                    // direction filters, so a row hidden by the current filter still counts as
                    // stored.
                    DataTable dt2 = GVar.Db.GetDataTable(SelectBankLog("", dr["bkname"].ToString(), dr["acntnumber"].ToString(), sSDate, sEDate, false, false, false));

                    bool bInsert = true;

                    // A parsed row matches a stored row on dealdate and bkorder. On a match only a
                    // non-empty, different dealtime is written back; unmatched rows go to
                    // InsertBankLog, which also guards against duplicates through bank_log_key.
                    foreach (DataRow ndr in dtgap.Rows)
                    {
                        bInsert = true;
                        foreach (DataRow dr2 in dt2.Rows)
                        {
                            if (ndr["dealdate"].ToString() == dr2["dealdate"].ToString() &&
                                ndr["bkorder"].ToString() == dr2["bkorder"].ToString())
                            {
                                if (!string.IsNullOrEmpty(ndr["dealtime"].ToString())
                                    && ndr["dealtime"].ToString() != dr2["dealtime"].ToString())
                                {
                                    sSql3 = "";
                                    sSql3 = string.Format("UPDATE bank_log AS s SET s.dealtime = '{0}' WHERE s.code = {1}"
                                                          , ndr["dealtime"].ToString()
                                                          , dr2["code"].ToString());
                                    GVar.Db.ExecuteNonQuery(sSql3);

                                    // Updating the in-memory row too means a later parsed row
                                    // matching the same stored row sees the new time and is not
                                    // written again.
                                    dr2["dealtime"] = ndr["dealtime"].ToString();
                                }

                                bInsert = false;
                                break;
                            }
                        }

                        if (bInsert)
                            InsertBankLog(ndr, dr["bkname"].ToString(), dr["acntnumber"].ToString(), dr["nidx"].ToString());
                    }
                }
                // edate only moves forward: it is written when empty or earlier than the last
                // parsed date, e.g. stored edate at the 5th and last parsed date at the 8th writes
                // the 8th.
                if (sEDate != "")
                {
                    if (sMaxDate != "" && Convert.ToDateTime(sMaxDate).CompareTo(Convert.ToDateTime(sEDate)) >= 0)
                    { }  // 기존날짜가 더 크면 처리하지 않음
                    else
                    {
                        sSql = "UPDATE bankbook SET edate = '" + sEDate +
                                "' WHERE nidx = " + dr["nidx"]?.ToString();
                        GVar.Db.ExecuteNonQuery(sSql);
                    }
                }

                // For CMS bank codes, this account's parsed rows are appended to m_dtCMS, created
                // with dtgap's columns on first use, so Refresh_Sheet_BankLog can restore their
                // cmscode.
                if (m_bCMS_Code)
                {
                    if (dr["bankcode"].ToString() == "003")
                    {
                        if (m_dtCMS == null)
                            m_dtCMS = dtgap.Clone();

                        foreach (DataRow ndr in dtgap.Rows)
                            m_dtCMS.Rows.Add(ndr.ItemArray);
                    }
                    else
                    {
                        if (GVar.License.RegisterID == "zendatro" || GVar.License.RegisterID == "zalberel1")
                        {
                            if (dr["bankcode"].ToString() == "081")
                            {
                                if (m_dtCMS == null)
                                    m_dtCMS = dtgap.Clone();

                                foreach (DataRow ndr in dtgap.Rows)
                                    m_dtCMS.Rows.Add(ndr.ItemArray);
                            }
                        }
                    }
                }

                // Emptied for the next account; its rows already went to bank_log and, for CMS
                // banks, to m_dtCMS.
                dtgap.Clear();

                // Half-second pause before the next account's csa.exe run.
                Thread.Sleep(500);
            }

            // A single reload covers all accounts; it ends by setting m_dtCMS to null.
            Refresh_Sheet_BankLog(m_dtCMS);
        }


        /// <summary>
        /// Reloads m_dtBankLog with SelectBankLog under the current filters and builds the chk text
        /// of every linked row from its linktype, with extra queries for the linked customer, date,
        /// account or item. With m_bCMS_Code and a carry table, cmscode is copied from _dtCMS onto
        /// rows with the same dealdate, bkorder and number. Zero rows shows a notice and leaves the
        /// grid empty.
        /// </summary>
        private void Refresh_Sheet_BankLog(DataTable _dtCMS = null)
        {
            string sSql = string.Empty;
            dataGridBankLog.ItemsSource = null;

            sSql = SelectBankLog();
            
            try
            {
                m_dtBankLog = GVar.Db.GetDataTable(sSql);

            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }

            // This return also skips the final reset of m_dtCMS.
            if (m_dtBankLog.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
                return;
            }

            sSql = string.Empty;
            foreach (DataRow dr in m_dtBankLog.Rows)
            {
                // linkcode 0 means unlinked, and chk keeps the empty text from the query.
                if (GMod.ConvertToInt(dr["linkcode"].ToString()) != 0)
                {
                    // linktype 0 and 5 read the payment whose nidx is linkcode, giving prefix,
                    // link code, then customer name, code1 and date; the linked payment and its
                    // customer must exist, since Rows[0] is read directly.
                    if (dr["linktype"].ToString().Equals("0")
                        || dr["linktype"].ToString().Equals("5"))
                    {
                        dr["chk"] = Properties.Resources.Str05000
                                                 + dr["linkcode"]?.ToString() + ")";
                        // 출금 전표연결 거래처, 날짜 표시
                        {
                            sSql = "SELECT b.comp_name, a.dealdate";
                            sSql += ", b.code1";
                            sSql += " FROM payment AS a INNER JOIN customers AS b ON (a.ccode = b.code)";
                            sSql += " WHERE a.nidx = " + dr["linkcode"]?.ToString();
                            DataTable dtInfo = GVar.Db.GetDataTable(sSql);
                            // dr["chk"] 값이 null 에러 방지
                            dr["chk"] = dr["chk"]?.ToString()
                                                     + String.Format(" - {0}({1}) - {2}{3}",
                                                  dtInfo.Rows[0]["comp_name"],
                                                  dtInfo.Rows[0]["code1"].ToString(),
                                                                     Properties.Resources.Str00049,
                                                  DateTime.Parse(dtInfo.Rows[0]["dealdate"].ToString()).ToString("yyyy-MM-dd"));
                        }
                    }
                    else if (dr["linktype"].ToString().Equals("1")
                        || dr["linktype"].ToString().Equals("6"))
                    {
                        // linktype 1 and 6 build the same text from the receive table.
                        dr["chk"] = Properties.Resources.Str05003
                                                    + dr["linkcode"]?.ToString() + ")";

                        // 입금 전표연결 거래처, 날짜 표시
                        {
                            sSql = "SELECT b.comp_name, a.dealdate ";
                            sSql += ", b.code1";
                            sSql += " FROM receive AS a INNER JOIN customers AS b ON (a.ccode = b.code)";
                            sSql += " WHERE a.nidx = " + dr["linkcode"]?.ToString();
                            DataTable dtInfo = GVar.Db.GetDataTable(sSql);
                            // dr["chk"] 값이 null 에러 방지
                            dr["chk"] = dr["chk"]?.ToString()
                                                     + String.Format(" - {0}({1}) - {2}{3}",
                                                  dtInfo.Rows[0]["comp_name"],
                                                  dtInfo.Rows[0]["code1"].ToString(),
                                                                     Properties.Resources.Str00049,
                                                  DateTime.Parse(dtInfo.Rows[0]["dealdate"].ToString()).ToString("yyyy-MM-dd"));
                        }
                    }
                    else if (dr["linktype"].ToString().Equals("2"))
                    {
                        // linktype 2 appends the sdate of the linked cashbook row; that row must
                        // exist for DateTime.Parse.
                        dr["chk"] = Properties.Resources.Str05001
                                                 + dr["linkcode"]?.ToString() + ")";

                        // 현금출납 연결 날짜 표시
                        {
                            sSql = "SELECT s.sdate FROM cashbook AS s";
                            sSql += " WHERE";
                            sSql += " s.code = " + dr["linkcode"]?.ToString();
                            string sDate = GVar.Db.ExecuteScalar(sSql);
                            // dr["chk"] 값이 null 에러 방지
                            dr["chk"] = dr["chk"]?.ToString()
                                                     + String.Format(" - {0}{1}",
                                                                     Properties.Resources.Str00677,
                                                  DateTime.Parse(sDate).ToString("yyyy-MM-dd"));
                        }
                    }
                    else if (dr["linktype"].ToString().Equals("3"))
                    {
                        // 결의전표 구분
                        int iSlipType = 3;

                        // linktype 3: slip type 3 when save is not "0", 4 when it is. The first
                        // accountbook_d line of that type by seq supplies the account name and
                        // brief text; with none, only the prefix and link code are shown.
                        if (dr["save"].ToString() == "0")
                        {
                            iSlipType = 4;
                        }

                        // 입출금내역 전표에 연결되면 전표 내 적요 가져오도록
                        sSql = "SELECT b.name AS account_name, a.brief_cont FROM accountbook_d AS a";
                        sSql += " INNER JOIN accounts AS b ON a.account_code = b.code";
                        sSql += " WHERE a.midx = " + dr["linkcode"]?.ToString();
                        sSql += " AND a.slip_type = " + iSlipType.ToString();
                        sSql += " ORDER BY a.seq ASC LIMIT 1";

                        DataTable dtAccntbookD = GVar.Db.GetDataTable(sSql);

                        if (dtAccntbookD.Rows.Count > 0)
                        {
                            // 결의전표시 계정과목 및 적요 표시 
                            dr["chk"] = Properties.Resources.Str05002
                                                        + dtAccntbookD.Rows[0]["account_name"]?.ToString() + ", "
                                                        + dr["linkcode"]?.ToString() + ")";

                            dr["chk"] = dr["chk"]?.ToString()
                                                         + " - " + dtAccntbookD.Rows[0]["brief_cont"]?.ToString();
                        }
                        else
                        {
                            dr["chk"] = Properties.Resources.Str05002
                                                        + dr["linkcode"]?.ToString() + ")";
                        }
                    }
                    else if (dr["linktype"].ToString().Equals("4"))
                    {
                        // linktype 4 appends the s_name of the sale_ord_s row found by
                        // ExecuteScalar for this midx.
                        dr["chk"] = "입금확인("
                                                 + dr["linkcode"]?.ToString() + ")";

                        // 쇼핑 주문상품 표시
                        sSql = "SELECT a.s_name FROM sale_ord_s AS a ";
                        sSql += " WHERE a.midx = " + dr["linkcode"]?.ToString();
                        // dr["chk"] 값이 null 에러 방지
                        dr["chk"] = dr["chk"]?.ToString()
                                                 + " - " + GVar.Db.ExecuteScalar(sSql);
                    }
                    else if (dr["linktype"].ToString().Equals("7"))
                    {
                        // cafe24 입금 자료 표시내용 변경 (카페24주문번호 표시)
                        if (GVar.ConfigDB.AddonCafe24)
                        {
                            if (GVar.License.RegisterID == "zalbereltest" ||
                                GVar.License.RegisterID == "torrovik")
                            {
                                // cafe24_ordno exists only when SelectBankLog added it under the
                                // same addon and RegisterID check; otherwise linktype 7 rows keep
                                // an empty chk.
                                dr["chk"] = "카페24 주문번호[" + dr["cafe24_ordno"]?.ToString() + "] 입금처리";
                            }
                        }
                    }
                    else  if (dr["linktype"].ToString().Equals("9"))
                    {
                        // linktype 9 with linkcode -1 is the exclusion state UseTran sets.
                        dr["chk"] = Properties.Resources.Str01498;
                    }
                    else if (dr["linktype"].ToString().Equals("10"))
                    {
                        // linktype 10 and 11 are split links: linkcode names a bank_log_link
                        // group, each entry pointing at a payment (10) or receipt (11). The text
                        // lists every linked nidx, then the first record's customer and date, plus
                        // "외 N 건" for the rest; three links give e.g. "(12, 13, 14) - name(code) -
                        // date 외 2 건".
                        dr["chk"] = Properties.Resources.Str05000;

                        // 출금 전표연결 거래처, 날짜 표시
                        {
                            sSql = "SELECT a.nidx, b.comp_name, a.dealdate ";
                            sSql += ", b.code1";
                            sSql += " FROM payment AS a INNER JOIN customers AS b ON (a.ccode = b.code)";
                            sSql += " INNER JOIN bank_log_link AS bl ON a.nidx = bl.linkcode AND bl.linktype = 10 ";
                            sSql += " WHERE bl.nidx = " + dr["linkcode"]?.ToString();
                            DataTable dtInfo = GVar.Db.GetDataTable(sSql);
                            string sMidx = string.Empty;
                            if (dtInfo != null && dtInfo.Rows.Count > 0)
                            {
                                foreach (DataRow row in dtInfo.Rows)
                                {
                                    if (!string.IsNullOrEmpty(sMidx)) sMidx += ", ";

                                    sMidx += row["nidx"].ToString();
                                }

                                sMidx += ")";

                                dr["chk"] = dr["chk"]?.ToString() + sMidx;

                                // 대표
                                dr["chk"] = dr["chk"]?.ToString()
                                                         + String.Format(" - {0}({1}) - {2}{3}",
                                                  dtInfo.Rows[0]["comp_name"],
                                                  dtInfo.Rows[0]["code1"].ToString(),
                                                                         Properties.Resources.Str00049,
                                                  DateTime.Parse(dtInfo.Rows[0]["dealdate"].ToString()).ToString("yyyy-MM-dd"));

                                if (dtInfo.Rows.Count - 1 > 0)
                                {
                                    dr["chk"] = dr["chk"]?.ToString() + " 외 " + (dtInfo.Rows.Count - 1).ToString() + " 건";
                                }
                            }
                        }
                    }
                    else if (dr["linktype"].ToString().Equals("11"))
                    {
                        // Same as linktype 10, against the receive table.
                        dr["chk"] = Properties.Resources.Str05003;

                        // 입금 전표연결 거래처, 날짜 표시
                        {
                            sSql = "SELECT a.nidx, b.comp_name, a.dealdate ";
                            sSql += ", b.code1";
                            sSql += " FROM receive AS a INNER JOIN customers AS b ON (a.ccode = b.code)";
                            sSql += " INNER JOIN bank_log_link AS bl ON a.nidx = bl.linkcode AND bl.linktype = 11 ";
                            sSql += " WHERE bl.nidx = " + dr["linkcode"]?.ToString();
                            DataTable dtInfo = GVar.Db.GetDataTable(sSql);
                            string sMidx = string.Empty;
                            if (dtInfo != null && dtInfo.Rows.Count > 0)
                            {
                                foreach (DataRow row in dtInfo.Rows)
                                {
                                    if (!string.IsNullOrEmpty(sMidx)) sMidx += ", ";

                                    sMidx += row["nidx"].ToString();
                                }

                                sMidx += ")";

                                dr["chk"] = dr["chk"]?.ToString() + sMidx;

                                // 대표
                                dr["chk"] = dr["chk"]?.ToString()
                                                         + String.Format(" - {0}({1}) - {2}{3}",
                                                  dtInfo.Rows[0]["comp_name"],
                                                  dtInfo.Rows[0]["code1"].ToString(),
                                                                         Properties.Resources.Str00049,
                                                  DateTime.Parse(dtInfo.Rows[0]["dealdate"].ToString()).ToString("yyyy-MM-dd"));

                                if (dtInfo.Rows.Count - 1 > 0)
                                {
                                    dr["chk"] = dr["chk"]?.ToString() + " 외 " + (dtInfo.Rows.Count - 1).ToString() + " 건";
                                }
                            }
                        }
                    }

                }

                // Only CMS bank codes take cmscode back (003, or 081 for the two RegisterIDs);
                // bankcode exists in the row only because m_bCMS_Code added it. Every matching
                // carry row is applied, so the last match wins.
                if (m_bCMS_Code && _dtCMS != null)
                {
                    if (dr["bankcode"].ToString() == "003")
                    {
                        foreach (DataRow ndr in _dtCMS.Rows)
                        {
                            if (dr["dealdate"].ToString().Equals(ndr["dealdate"].ToString())
                                && dr["bkorder"].ToString().Equals(ndr["bkorder"].ToString())
                                && dr["number"].ToString().Equals(ndr["number"].ToString()))
                            {
                                dr["cmscode"] = ndr["cmscode"];
                            }
                        }
                    }
                    else
                    {
                        if (GVar.License.RegisterID == "zendatro" || GVar.License.RegisterID == "zalberel1")
                        {
                            if (dr["bankcode"].ToString() == "081")
                            {
                                foreach (DataRow ndr in _dtCMS.Rows)
                                {
                                    if (dr["dealdate"].ToString().Equals(ndr["dealdate"].ToString())
                                        && dr["bkorder"].ToString().Equals(ndr["bkorder"].ToString())
                                        && dr["number"].ToString().Equals(ndr["number"].ToString()))
                                    {
                                        dr["cmscode"] = ndr["cmscode"];
                                    }
                                }
                            }
                        }
                    }
                }

            }


            // code becomes the key, which UpdateBankCode's Select and the grid's row lookups use.
            GVar.Db.CreateTablePrimaryKey(m_dtBankLog, new string[] { "code" });
            dataGridBankLog.ItemsSource = m_dtBankLog;

            // The carry ends here; the next action has to copy m_dtBankLog again.
            if (m_dtCMS != null)
                m_dtCMS = null; // CMS 등록자료 임시 테이블 초기화
        }

        /// <summary> 신인터넷뱅킹 처리 결과 데이터 정제 </summary>
       private string ReplaceSpecialChar(string sXML)
	   {
			// Makes csa.exe output loadable as XML: "<주>" becomes "(주)", every & is dropped so
			// "A&B" becomes "AB", and < or > inside Gubun values are escaped. For example
			// <Gubun>A<B></Gubun> becomes <Gubun>A&lt;B&gt;</Gubun>.
			string tmpResult = sXML;

			// <주> -> (주)
			tmpResult = tmpResult.Replace("<주>", "(주)");

			// &는 빈문자열로 대체
			tmpResult = tmpResult.Replace("&", "");

			// <>가 있는 경우 &lt;&gt; 으로 대체
			// 접수은행명
			int iBeginIdx, iEndIdx;
			string sTag = string.Empty;
			string sTagValue = string.Empty;

			iBeginIdx = 0;
			iEndIdx = 0;
			while (true)
			{
				bool bFound = false;
				// Searching from iBeginIdx + 1 starts at 1 on the first pass and then just past
				// each found tag, so each Gubun is visited once; a Gubun at index 0 is not
				// reached, and the text passed in starts with <TABLE>.
				iBeginIdx = tmpResult.IndexOf("<Gubun>", iBeginIdx + 1);

				if (iBeginIdx == -1)
					break;

				iEndIdx = tmpResult.IndexOf("</Gubun>", iBeginIdx + 1);

				// 7 is the length of "<Gubun>", so this takes the text between the opening and
				// closing tags.
				sTagValue = tmpResult.Substring(iBeginIdx + 7, iEndIdx - iBeginIdx - 7);

				if (sTagValue != "" && sTagValue.Contains("<"))
				{
					sTag = sTagValue.Replace("<", "&lt;");
					bFound = true;
				}

				if (sTag != "" && sTagValue.Contains(">"))
				{
					sTag = sTag.Replace(">", "&gt;");
					bFound = true;
				}

                // Rebuilds sTag from sTagValue alone and so overrides the two steps above; this
                // matters because sTag keeps its value from the previous Gubun, and it also covers
                // a value that has only >.
                if (sTagValue != "")
				{
					if (sTagValue.Contains("<") || sTagValue.Contains(">"))
					{
						sTag = sTagValue.Replace("<", "&lt;").Replace(">", "&gt;");
						bFound = true;
					}
				}

				if (bFound)
				{
					// Replace changes every occurrence of the raw value in the whole text, not
					// only inside this tag; the escaped text has no < or >, so a later pass leaves
					// it alone.
					tmpResult = tmpResult.Replace(sTagValue, sTag);
				}
			}

			return tmpResult;
		}

        /// <summary> 신인터넷뱅킹 입금/출금 결과 저장 </summary>
        private void InsertBankLog(DataRow _dr, string _bkname, string _acntnumber, string _bankbookcode)
        {
            // Stores one parsed row after first claiming its key (account, date, order, time) in
            // bank_log_key. That insert runs silently, and zero or negative rows affected is taken
            // as a duplicate, so nothing else is written; a row is stored once even when the
            // callers' in-memory comparison missed a stored match.
            string sSql = string.Empty;

            // bank_log_key 테이블에 저장된 bank_log가 있으면 중복으로 입력을 막기 위해 종류함
            sSql = "INSERT INTO bank_log_key (bankbook_code, dealdate, bkorder, dealtime, data_created)";
            sSql += " VALUES (";
            sSql += "  " + _bankbookcode;
            sSql += ", '" + _dr["dealdate"].ToString() + "'";
            sSql += ", " + _dr["bkorder"].ToString();
            sSql += ", '" + _dr["dealtime"].ToString() + "'";
            sSql += ", NOW()";
            sSql += ")";

            // 실패시 중복으로 판단
            if (GVar.Db.ExecuteNonQuerySilent(sSql) <= 0)
                return;

            // 중복이 아니면 입력처리 하고 종료
            sSql = "INSERT INTO bank_log";
            // Both audit columns receive the current user; cmscode is always written, empty when
            // the row has none.
            sSql += " (bkname, number, dealdate, gubun, save, pay, bkorder, bankbook_code, data_created, data_creator, data_updater, dealtime, dealnote, position, cmscode";

            // 잔액 저장
            if (GVar.ConfigDB.AddonGolf3434)
            {
                // The balance column and its value are added together under the same flag, keeping
                // the column and value lists aligned.
                sSql += ", balance";
            }
            sSql += ")";

            sSql += " VALUES ( ";
            sSql += "  '" + _bkname + "'";
            sSql += ", '" + _acntnumber + "'";
            sSql += ", '" + _dr["dealdate"].ToString() + "'";
            sSql += ", '" + GMod.CnvSQLData(_dr["gubun"].ToString(), false) + "'";
            // Amounts and bkorder go in unquoted, as their ToString text.
            sSql += ", " + _dr["save"]?.ToString();
            sSql += ", " + _dr["pay"]?.ToString();
            sSql += ", " + _dr["bkorder"]?.ToString();
            sSql += ", " + _bankbookcode;
            sSql += ", NOW()";
            sSql += ", " + GVar.LoginUser.UserCode.ToString();
            sSql += ", " + GVar.LoginUser.UserCode.ToString();
            sSql += ", '" + _dr["dealtime"].ToString() + "'";
            sSql += ", '" + GMod.CnvSQLData(_dr["dealnote"].ToString(), false) + "'";
            sSql += ", '" + GMod.CnvSQLData(_dr["position"].ToString(), false) + "'";
            sSql += ", '" + GMod.CnvSQLData(_dr["cmscode"].ToString(), false) + "'";

            // 잔액 저장
            if (GVar.ConfigDB.AddonGolf3434)
            {
                sSql += ", " + _dr["balance"]?.ToString();
            }
            sSql += ")";
            GVar.Db.ExecuteNonQuery(sSql);
        }

		// 입금/출금 내역 조회 : Refresh_Sheet_BankLog
		private string SelectBankLog(string _code = "", string _sBknames = "", string _sNumbers = "", string _sDate = "", string _eDate = "",
            bool bGubun = true, bool bUseType = true, bool bRdoGubun = true)
		{
			// Builds the log query every reader uses. Without _code it filters by bank name and
			// dash-free account number (the selected accounts, or the one passed in) and a date
			// range from dtpDate or the passed dates; with _code it selects that single row.
			// bRdoGubun, bGubun and bUseType switch on the direction, gubun-text and link-state
			// filters, and the stored-row comparisons pass false for all three. Columns and joins
			// vary with m_bCMS_Code, m_bBankLinkUse and the addon flags.
			string sSql = string.Empty;
			string sBknames = string.Empty;
			string sNumbers = string.Empty;
			string sDate1 = string.Empty;
			string sDate2 = string.Empty;

			foreach (DataRowView drv in dataGridBank.SelectedItems)
            {
                DataRow dr = drv.Row;
				// Each selected account adds a quoted item and a comma, e.g. 'A','B', which is
				// trimmed below to 'A','B'.
				sBknames += "'" + dr["bkname"].ToString() + "',";
				sNumbers += "'" + dr["acntnumber"].ToString() + "',";
			}

			if (_sBknames == "")
			{
				if (sBknames.Length > 0)
				{
					sBknames = sBknames.Substring(0, sBknames.Length - 1);
				}
			}
			else
			{
				// A passed name replaces the whole selection; the same holds for a passed number
				// below.
				sBknames = "'" + _sBknames + "'";
			}

			if (_sNumbers == "")
			{
				if (sNumbers.Length > 0)
				{
					sNumbers = sNumbers.Substring(0, sNumbers.Length - 1);
				}
			}
			else
			{
				sNumbers = "'" + _sNumbers + "'";
			}

			if (_sDate == "")
			{
				sDate1 = dtpDate.Text1;
				sDate2 = dtpDate.Text2;
			}
			else
			{
				sDate1 = _sDate;
				sDate2 = _eDate;
			}

            sSql = "SELECT a.code, a.bkname, a.number, a.dealdate, a.gubun";
			sSql += ", a.save, a.pay, a.bkorder, a.linkcode, a.linktype, '' AS chk";
			sSql += ", a.bankbook_code";

            // dupcheck starts as '0'; btnDupDelete_Click sets '1' on linked duplicates.
            sSql += ", '0' AS dupcheck";

            if (m_bCMS_Code)
			{
			  	sSql += ", a.cmscode";
				sSql += ", c.code AS bankcode";
				sSql += ", b.name AS submemo";
			}
			else
			{
				sSql += ", '' AS cmscode";
			}

            if (m_bBankLinkUse)
            {
                // Yields the "2개이상" marker the linking handlers test for; l holds one row per
                // gubun from the link table along with its count cg.
                sSql += ", IF(l.cg > 1, '2개이상', c2.comp_name) AS comp_name, l.linkccode";
            }

			sSql += ", a.dealtime";
			sSql += ", a.dealnote";
			sSql += ", a.position";

            if (GVar.ConfigDB.AddonCafe24)
            {
                if (GVar.License.RegisterID == "zalbereltest" ||
                    GVar.License.RegisterID == "torrovik")
                {
                    sSql += ", IFNULL(c24.cafe24_ordno, '') AS cafe24_ordno,  a.cafe24_shop_no";
                }
            }

            // 잔액 조회
            if (GVar.ConfigDB.AddonGolf3434)
            {
                sSql += ", a.balance";
            }

			sSql += " FROM bank_log AS a";

            if (m_bCMS_Code)
            {
                sSql += " INNER JOIN bankbook AS b ON a.bankbook_code = b.nidx";
                sSql += " INNER JOIN bank AS c ON b.bankcode = c.code";
            }

            if (m_bBankLinkUse)
            {
                sSql += " LEFT JOIN (SELECT *, COUNT(gubun) AS cg FROM link GROUP BY gubun) AS l ON a.gubun = l.gubun";
                sSql += " LEFT JOIN customers AS c2 on l.linkccode = c2.code";
            }

            if (GVar.ConfigDB.AddonCafe24)
            {
                if (GVar.License.RegisterID == "zalbereltest" ||
                    GVar.License.RegisterID == "torrovik")
                {
                    sSql += " LEFT JOIN";
                    sSql += " (SELECT";
                    sSql += " a.code,";
                    sSql += " GROUP_CONCAT(a.cafe24_ordno ORDER BY a.cafe24_ordno ASC SEPARATOR ', ') AS cafe24_ordno";
                    sSql += " FROM bank_log_cafe24 AS a";
                    sSql += " GROUP BY a.code) AS c24 ON a.code = c24.code";
                }
            }

			sSql += " WHERE ";

            if (!string.IsNullOrEmpty(_code))
            {
                // With a code, the account and date filters are dropped and only the optional
                // filters follow.
                sSql += " a.code = " + _code;

                if (bRdoGubun)
                {
                    // The two radio checks are independent; with rdoBoth neither adds a condition.
                    if (rdoReceive.IsChecked == true)
                    {
                        sSql += " AND a.save <> 0";
                    }
                    if (rdoPayment.IsChecked == true)
                    {
                        sSql += " AND a.pay <> 0";
                    }
                }

                if (bGubun && txtGubun.Text.ToString() != string.Empty)
				{
					sSql += " AND a.gubun like '%" + GMod.CnvSQLData(txtGubun.Text, false) + "%'";
				}

				if (bUseType)
				{
					// Index 1 lists unlinked rows, 2 linked rows, 3 excluded rows (linktype 9,
					// linkcode -1); index 0 adds no condition.
					if (cmbUseType.SelectedIndex == 1)
					{
						sSql += " AND a.linkcode = 0";
					}
					else if (cmbUseType.SelectedIndex == 2)
					{
						sSql += " AND a.linkcode <> 0";
					}
                    else if (cmbUseType.SelectedIndex == 3)
                    {
                        sSql += " AND a.linktype = 9 AND a.linkcode = -1";
                    }
                }
            }
			else
			{
				sSql += " a.bkname in (" + sBknames +")";
				// Dashes are removed on both sides, so stored "123-45" matches selected "12345".
				sSql += " AND REPLACE(a.number, '-', '') in (" + sNumbers.Replace("-", "") +")";
				sSql += string.Format(" AND a.dealdate BETWEEN '{0}' AND '{1}'",
								      sDate1, sDate2);

                if (bRdoGubun)
                {
                    if (rdoReceive.IsChecked == true)
                    {
                        sSql += " AND a.save <> 0";
                    }
                    if (rdoPayment.IsChecked == true)
                    {
                        sSql += " AND a.pay <> 0";
                    }
                }

                if (bGubun && txtGubun.Text.ToString() != string.Empty)
				{
					sSql += " AND a.gubun like '%" + GMod.CnvSQLData(txtGubun.Text, false) + "%'";
				}

				if (bUseType)
				{
					if (cmbUseType.SelectedIndex == 1)
					{
						sSql += " AND a.linkcode = 0";
					}
					else if (cmbUseType.SelectedIndex == 2)
					{
						sSql += " AND a.linkcode <> 0";
					}
                    else if (cmbUseType.SelectedIndex == 3)
                    {
                        sSql += " AND a.linktype = 9 AND a.linkcode = -1";
                    }
                }
			}

            // Rows come out by date, bank name, account number and bank order number.
            sSql += " ORDER BY a.dealdate, a.bkname, a.number, a.bkorder";

			return sSql;
		}

		/// <summary>
		/// Opens CashBookBankMoveDialog for exactly one unlinked row. The larger of save and pay
		/// picks the direction (1 for save, 0 otherwise, ties included) and gives the amount. On
		/// success the query runs again through btnQuery.
		/// </summary>
		private void btnBankMove_Click(object sender, RoutedEventArgs e)
		{
            if (dataGridBankLog.VisibleRowCount <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04998, "");
                return;
            }

            // 입력/수정/삭제 권한 처리
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT))
            {
                return;
            }

            if (dataGridBankLog.SelectedItems.Count > 1)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05004, "");
                return;
            }

            DataRow dr = null;
			// Takes the single selected row; the check above allows at most one.
			foreach (DataRowView drv in dataGridBankLog.SelectedItems)
			{
				dr = drv.Row;
				break;
			}

			if (dr == null)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05005, "");
                return;
            }
			else if (dr["linkcode"].ToString() != "0")
			{
				MsgBox.ShowInformation(Properties.Resources.Str05006, "");
				return;
			}

			int bankCode = 0;
			string sAmount = string.Empty;
			string sCode = string.Empty;
            string sCodeBank = string.Empty;
            string sDate = string.Empty;
			string sGubun = string.Empty;

            sCode = dr["code"].ToString();
            sCodeBank = dr["bankbook_code"].ToString();

			double dAmount1 = GMod.ConvertToDouble(dr["save"]);
			double dAmount2 = GMod.ConvertToDouble(dr["pay"]);

			sDate = dr["dealdate"].ToString();
			sGubun = dr["gubun"].ToString();

			string sSql = string.Empty;
			if (GVar.Db.GetRowCount("bank_log", "code = " + sCode + " AND linkcode <> 0", false) > 0)
			{
				MsgBox.ShowInformation("선택된 내역중에 이미 등록된 내역이 있습니다."
					+ "\r\n재조회 후 등록 바랍니다.", "");
				return;
			}

			// E.g. save 50000 and pay 0 give bankCode 1 and "50000"; save 0 and pay 30000 give 0
			// and "30000".
			if (dAmount1 > dAmount2)
			{
				bankCode = 1;
				sAmount = dAmount1.ToString();
			}
			else
			{
				bankCode = 0;
				sAmount = dAmount2.ToString();
			}

            var dlg = new CashBookBankMoveDialog();
            dlg.Owner = this.Owner;
            dlg.SetBankCode(bankCode, sCodeBank, sAmount, sCode, sDate, sGubun);
            if (dlg.ShowDialog() == true)
			{
				btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
			}
		}

		/// <summary>
		/// Sends the selected rows to BankbookAcntBookSaveWindow as one batch; every row must be
		/// unlinked and of one direction. iType becomes 1 when save exceeds pay and 0 otherwise,
		/// and meeting the other direction stops with a message. The grid reloads when the dialog
		/// saves.
		/// </summary>
		private void btnAcntBook_Click(object sender, RoutedEventArgs e)
		{
            if (dataGridBankLog.VisibleRowCount <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04998, "");
                return;
            }

            // 입력/수정/삭제 권한 처리
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT))
            {
                return;
            }

            if (dataGridBankLog.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation("내역을 선택해주십시오.", "");
                return;
            }

			DataRow dr = null;
			string sCodes = string.Empty;

            double dCrebit, dDebit;
            // -1 until the first row sets it, so the first row never clashes.
            int iType = -1;

			string sSql = string.Empty;

			foreach (DataRowView drv in dataGridBankLog.SelectedItems)
            {
                dr = drv.Row;

                if (!string.IsNullOrEmpty(sCodes))
                    sCodes += ",";
                sCodes += dr["code"].ToString();

                dCrebit = GMod.ConvertToDouble(dr["save"]);
                dDebit = GMod.ConvertToDouble(dr["pay"]);

				// E.g. a deposit row then a withdrawal row: the first sets iType 1, the second
				// finds 1 and stops.
				if (dCrebit > dDebit)
				{
					if (iType == 0)
					{
						MsgBox.ShowInformation("입금건과 출금건이 모두 포함되어있습니다."
							+ "\r\n구분하여 선택해주십시오.", "");
						return;
					}

					iType = 1;
                }
				else
				{
					if (iType == 1)
					{
						MsgBox.ShowInformation("입금건과 출금건이 모두 포함되어있습니다."
							+ "\r\n구분하여 선택해주십시오.", "");
						return;
					}

					iType = 0;
                }

                // An already linked row anywhere in the selection stops the whole batch.
                if (dr == null)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str05005, "");
                    return;
                }
                else if (dr["linkcode"].ToString() != "0")
                {
                    MsgBox.ShowInformation(Properties.Resources.Str05006, "");
                    return;
                }
            }

            string sDate = dr["dealdate"].ToString();
			string sGubun = dr["gubun"].ToString();

			if (GVar.Db.GetRowCount("bank_log", "code IN (" + sCodes + ") AND linkcode <> 0", false) > 0)
			{
				MsgBox.ShowInformation("선택된 내역중에 이미 등록된 내역이 있습니다."
					+ "\r\n재조회 후 등록 바랍니다.", "");
				return;
			}

			// The screen's form config object is handed to the dialog together with the direction
			// and codes.
			var dlg = new BankbookAcntBookSaveWindow(iType, sCodes, m_cfgForm);
            dlg.Owner = this.Owner;
            if (dlg.ShowDialog() == true)
			{
				if (m_bCMS_Code)
				{
					m_dtCMS = m_dtBankLog.Copy();
					RefreshSheetRow(m_dtCMS);
				}
				else
				{
					RefreshSheetRow();
				}
			}
		}

        /// <summary>
        /// Finds duplicates among the rows currently loaded, not the whole table, by date, time,
        /// gubun, save, pay, bank name and bkorder. In each group of two or more: if any row is
        /// linked, all unlinked rows are deleted; if none is linked, the lowest code is kept and
        /// the rest deleted; if all are linked, nothing is deleted and the rows are marked with
        /// dupcheck "1". Deletes run one by one against bank_log.
        /// </summary>
        private void btnDupDelete_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtBankLog == null || m_dtBankLog.Rows.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04998, "");
                return;
            }

            // 입력/수정/삭제 권한 처리
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT))
            {
                return;
            }

            if (MsgBox.ShowYesNo("화면내의 조회결과를 대상으로 중복자료를 검색하여 삭제하는 기능입니다."
                                + "\r\n\r\n일자, 시간, 의뢰인/수취인, 입금액, 출금액, 은행, 계좌번호가"
                                + "\r\n모두 동일한 건 중 하나만 남기고 나머지를 삭제합니다."
                                + "\r\n(단, 이미 전표처리(연결)된 내역이 있으면 그 내역을 남기고,"
                                + "\r\n 전표처리(연결)된 내역이 없으면 가장 먼저 등록된 내역을 남깁니다."
                                + "\r\n 중복건이 모두 전표처리(연결)되어 있는 경우는 삭제하지 않고 빨간색으로 표시됩니다.)"
                                + "\r\n\r\n삭제된 자료는 복구할 수 없습니다. 정말 삭제하시겠습니까?", "", false) == MessageBoxResult.No)
            {
                return;
            }

            // 중복 판별 기준 키
            string[] keyColumns = new[]
            {
                "dealdate",    // 일자
                "dealtime",    // 시간
                "gubun",       // 의뢰인/수취인
                "save",        // 입금액
                "pay",         // 출금액
                "bkname",      // 은행
                "bkorder"      // 거래순번
            };

            // 키 → 행 리스트 매핑
            var groupDict = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<DataRow>>();

            // Each row's key is its key columns' text joined with |, e.g.
            // "d|t|NAME|10000|0|BANK|3|".
            foreach (DataRow row in m_dtBankLog.Rows)
            {
                string key = string.Empty;
                for (int i = 0; i < keyColumns.Length; i++)
                {
                    key += row[keyColumns[i]].ToString() + "|";
                }

                if (!groupDict.ContainsKey(key))
                    groupDict[key] = new System.Collections.Generic.List<DataRow>();

                groupDict[key].Add(row);
            }

            // 삭제 후보 리스트
            var deleteTargetList = new System.Collections.Generic.List<DataRow>();

            // 모두 연결된 중복 리스트
            var allLinkedDupList = new System.Collections.Generic.List<string>();

            foreach (var list in groupDict.Values)
            {
                // Groups of one are not duplicates.
                if (list.Count > 1)
                {
                    // code 기준 오름차순 정렬
                    list.Sort((a, b)
                        => GMod.ConvertToInt(a["code"].ToString())
                           .CompareTo(GMod.ConvertToInt(b["code"].ToString())));

                    // 그룹 내 전표연결 여부 판단
                    bool hasLinkedData = list.Exists(r => GMod.ConvertToInt(r["linkcode"].ToString()) != 0);

                    // Despite its name, allLinked is true when at least one row is unlinked; false
                    // means every row in the group is linked.
                    bool allLinked = list.Exists(r => GMod.ConvertToInt(r["linkcode"].ToString()) == 0);

                    if (allLinked == false)
                    {
                        foreach (DataRow r in list)
                        {
                            allLinkedDupList.Add(r["code"].ToString());
                        }
                        continue;
                    }

                    // The list is sorted by numeric code, so index 0 is the lowest code.
                    for (int i = 0; i < list.Count; i++)
                    {
                        DataRow row = list[i];

                        // 전표연결여부 확인 -> linkcode == 0 이 미연결
                        if (GMod.ConvertToInt(row["linkcode"].ToString()) == 0)
                        {
                            // 1. 연결된 내역이 없으면 작성 순서 상 첫번째 행을 남기고 나머지를 삭제 대상에 추가
                            // 2. 연결된 내역이 하나라도 있으면 미연결을 모두 삭제 대상에 추가
                             if ( hasLinkedData || i > 0)
                            {
                                // E.g. codes 5 (linked), 7 and 9 (unlinked): 7 and 9 are deleted.
                                // Codes 7 and 9, both unlinked: 9 is deleted and 7 kept.
                                deleteTargetList.Add(row);
                            }
                        }
                    }
                }
            }

            if (deleteTargetList.Count == 0 && allLinkedDupList.Count == 0)
            {
                MsgBox.ShowInformation("삭제할 중복자료가 없습니다.", "");
                return;
            }

            int iIct = 0;

            // 실제 삭제 수행
            if (deleteTargetList.Count > 0)
            {
                var progress = new ProgressDialog();
                progress.Show(this.Owner, "[중복삭제] 처리중...", deleteTargetList.Count);

                foreach (DataRow row in deleteTargetList)
                {
                    progress.Increase();

                    // A result of 0 or more counts as success, even when no row was deleted.
                    if (GVar.Db.ExecuteNonQuery("DELETE FROM bank_log WHERE code = "
                                               + row["code"].ToString()) >= 0)
                    {
                        iIct++;
                    }
                }

                progress.Close();

                if (m_bCMS_Code)
                {
                    m_dtCMS = m_dtBankLog.Copy();
                    Refresh_Sheet_BankLog(m_dtCMS);
                }
                else
                {
                    Refresh_Sheet_BankLog();
                }
            }
            
            // 중복표시 감지
            if (allLinkedDupList.Count > 0)
            {
                // The reload replaced m_dtBankLog, so linked duplicates are found again by code;
                // AcceptChanges leaves each marked row unchanged in state.
                foreach (DataRow row in m_dtBankLog.Rows)
                {
                    for (int i = 0; i < allLinkedDupList.Count; i++)
                    {
                        if (allLinkedDupList.Contains(row["code"].ToString()))
                        {
                            row["dupcheck"] = "1";
                            row.AcceptChanges();
                        }
                    }
                }
            }
            
            if (deleteTargetList.Count > 0)
            {
                FloatMsg.Show("※ 중복대상 " + deleteTargetList.Count.ToString() + "건 중 " + iIct.ToString() + "건 삭제되었습니다.", this);
            }

            if (allLinkedDupList.Count > 0)
            {
                MsgBox.ShowInformation("중복건이 모두 전표처리(연결)되어 있어 삭제하지 못한 의심내역을 빨간색으로 표시했습니다." + 
                                    "\r\n\r\n" + "전표가 중복으로 등록되지 않았는지 확인해주세요.", "");
            }
        }

        #region 처리제외
        #region 처리제외 등록

        /// <summary>
        /// Marks selected rows as excluded: only rows with empty linktype and linkcode 0 are
        /// counted and passed to UseTran with type 0, which sets linktype 9 and linkcode -1 in
        /// bank_log and in the grid row. The grid then reloads and the success count is shown.
        /// </summary>
        private void btnUse_Click(object sender, RoutedEventArgs e)
        {
            string sShowMsg = Properties.Resources.Str05028;

            // 입력/수정/삭제 권한 처리
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT))
            {
                return;
            }
                
            // 유효성검사
            if (UseValidCommon() == false) return;
                
            //체크상자 선택 확인
            if (UseValidCommonTran() == false)
            {
                MsgBox.ShowInformation("선택한 자료 중 [처리제외]를 할 자료가\n선택되지 않았습니다.", Properties.Resources.Str01055);
                return;
            }
                

            //항목저장 확인
            if (MsgBox.ShowYesNo(sShowMsg, Properties.Resources.Str01498, false) == MessageBoxResult.No)
                return;

            // 프로그래스바
            double dAllCount = 0;
            int iCount = 0;
            
            foreach (DataRowView drv in dataGridBankLog.SelectedItems)
            {
                DataRow dr = drv.Row;

                // Same condition as UseValidCommonTran, so the progress total equals the number of
                // rows attempted.
                if (dr["linktype"].ToString() == string.Empty && dr["linkcode"].ToString() == "0")
                {
                    dAllCount++;
                }
            }

            var pd = new ProgressDialog();

            pd.Show(Owner, "[처리제외] 처리중...", dAllCount);

            foreach (DataRowView drv in dataGridBankLog.SelectedItems)
            {
                DataRow dr = drv.Row;
                
                if (dr["linktype"].ToString() == string.Empty && dr["linkcode"].ToString() == "0")
                {
                    pd.Increase();
                    if ( UseTran(dr, 0) == true)
                        iCount++;
                }

            }

            // The reload happens before the progress dialog closes.
            RefreshSheetRow();
            pd.Close();
            
            FloatMsg.Show("※ 처리대상 " + dAllCount.ToString() + "건 중 " + iCount.ToString() + "건 성공", this);
        }


        /// <summary>
        /// True when at least one selected row has an empty linktype and linkcode 0.
        /// </summary>
        private bool UseValidCommonTran()
        {
            bool bresult = false;

            foreach (DataRowView drv in dataGridBankLog.SelectedItems)
            {
                DataRow dr = drv.Row;

                if (dr["linktype"].ToString() == string.Empty && dr["linkcode"].ToString() == "0")
                {
                    bresult = true;
                    break;
                }
            }

            return bresult;
        }
        #endregion

        #region 처리제외 해제

        /// <summary>
        /// Reverse of btnUse_Click: rows with linktype 9 and linkcode -1 go to UseTran with type 1,
        /// which clears linktype and sets linkcode 0.
        /// </summary>
        private void btnUseCancel_Click(object sender, RoutedEventArgs e)
        {
            string sShowMsg = Properties.Resources.Str05029;

            // 입력/수정/삭제 권한 처리
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT))
            {
                return;
            }

            // 유효성검사
            if (UseValidCommon() == false) return;

            //체크상자 선택 확인
            if (UseValidCommonCancel() == false)
            {
                MsgBox.ShowInformation("선택한 자료 중 [처리제외취소]를 할 자료가\n선택되지 않았습니다.", Properties.Resources.Str01055);
                return;
            }

            //항목저장 확인
            if (MsgBox.ShowYesNo(sShowMsg, "처리제외취소", false) == MessageBoxResult.No)
                return;  

            // 프로그래스바
            double dAllCount = 0;
            int iCount = 0;

            foreach (DataRowView drv in dataGridBankLog.SelectedItems)
            {
                DataRow dr = drv.Row;

                if (dr["linktype"].ToString() == "9" && dr["linkcode"].ToString() == "-1")
                {
                    dAllCount++;
                }
            }

            var pd = new ProgressDialog();

            pd.Show(Owner, "[처리제외취소] 처리중...", dAllCount);

            foreach (DataRowView drv in dataGridBankLog.SelectedItems)
            {
                DataRow dr = drv.Row;

                if (dr["linktype"].ToString() == "9" && dr["linkcode"].ToString() == "-1")
                {
                    pd.Increase();
                    if (UseTran(dr, 1) == true)
                        iCount++;
                }

            }
            RefreshSheetRow();
            pd.Close();

            FloatMsg.Show("※ 처리대상 " + dAllCount.ToString() + "건 중 " + iCount.ToString() + "건 성공", this);
        }


        /// <summary>
        /// True when at least one selected row is in the exclusion state.
        /// </summary>
        private bool UseValidCommonCancel()
        {
            bool bresult = false;
           
            foreach (DataRowView drv in dataGridBankLog.SelectedItems)
            {
                DataRow dr = drv.Row;

                if (dr["linktype"].ToString() == "9" && dr["linkcode"].ToString() == "-1")
                {
                    bresult = true;
                    break;
                }
            }

            return bresult;
        }
        #endregion

        /// <summary>
        /// Shared check for the exclusion buttons: a non-empty grid and a selection, each failing
        /// with its own message.
        /// </summary>
        private bool UseValidCommon()
        {
            if (dataGridBankLog.VisibleRowCount <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04998, Properties.Resources.Str01055);
                return false;
            }
            else if (dataGridBankLog.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation("처리할 자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Writes the exclusion state (type 0) or clears it (any other type) for one row, then
        /// mirrors the change into the grid row and accepts it so the row is left unchanged in
        /// state. Only a negative result from ExecuteNonQuery counts as failure; zero rows updated
        /// still counts as success.
        /// </summary>
        bool UseTran(DataRow _nRow, int _iType)
        {
            bool bSucc = true;

            string sql = string.Empty;
            if (_iType == 0)
                sql = "UPDATE bank_log SET linktype = 9, linkcode = -1 WHERE code = " + _nRow["code"].ToString();
            else
                sql = "UPDATE bank_log SET linktype = null, linkcode = 0 WHERE code = " + _nRow["code"].ToString();

            if (GVar.Db.ExecuteNonQuery(sql) < 0)
            {
                bSucc = false;
            }
            else
            {
                if (_iType == 0)
                {
                    _nRow["linktype"] = 9;
                    _nRow["linkcode"] = -1;
                    _nRow["chk"] = Properties.Resources.Str01498;
                }
                else
                {
                    _nRow["linktype"] = DBNull.Value;
                    _nRow["linkcode"] = 0;
                    _nRow["chk"] = string.Empty;
                }

                _nRow.AcceptChanges();
            }

            return bSucc;
        }
        #endregion

        /// <summary>
        /// After the option dialog saves, InitFormConfig reapplies the default term and the
        /// customer-link option; the grid is not queried again, so SelectBankLog adds or drops the
        /// link columns only at the next query.
        /// </summary>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new BankAccountLinkOptionWindow(m_cfgForm);
            dlg.Owner = this.Owner;

            if (dlg.ShowDialog() == true)
            {
                InitFormConfig();
            }
        }

        /// <summary>
        /// Applies the stored default search term to dtpDate, falling back to TODAY when the stored
        /// text does not parse, then sets m_bBankLinkUse along with the button captions and column
        /// visibility that go with it.
        /// </summary>
        private void InitFormConfig()
        {
            // 오늘, 1일(이번달), 3일, 5일, 7일, 15일, 1개월, 지난주(일-월-화-수-목-금-토), 3개월, 전달(1일~말일) - default:오늘
            TermSettingType eTermSetting;
            // The default handed to GetValue is TODAY's numeric text, which Enum.TryParse accepts.
            if (!Enum.TryParse(m_cfgForm.GetValue("기본검색기간1", ((int)TermSettingType.TODAY).ToString("D")), out eTermSetting))
                eTermSetting = TermSettingType.TODAY;
            GMod.ApplyTermSetting(eTermSetting, dtpDate);

            // bool.Parse throws on anything but True or False text; the default is "False".
            m_bBankLinkUse = bool.Parse(m_cfgForm.GetValue("의뢰인/수취인-거래처연결_사용여부", "False")); // 거래처연결 버튼 숨김 및 거래처연결 자동 처리
            if (m_bBankLinkUse)
            {
                txtReceiveProcess.Text = "입금전표 연결된 거래처로 자동등록";
                txtPayProcess.Text = "출금전표 연결된 거래처로 자동등록";

                btnNameCustMatch.Visibility = Visibility.Visible;
                col_comp_name.Visible = true;
            }
            else
            {
                txtReceiveProcess.Text = Properties.Resources.Str01493 + "(F2)";
                txtPayProcess.Text = Properties.Resources.Str01495 + "(F3)";

                btnNameCustMatch.Visibility = Visibility.Collapsed;
                col_comp_name.Visible = false;
            }
        }

        /// <summary>
        /// Opens the gubun-to-customer link manager; nothing is refreshed when it closes.
        /// </summary>
        private void btnNameCustMatch_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new BankBookAccountsLinkManageWindow();
            dlg.Owner = this.Owner;
            dlg.ShowDialog();
        }

        private void fbCustomer_AfterFind(object sender, bool succ)
        {
        }

        /// <summary>
        /// Starts IEXPLORE.EXE with m_helpAddr as its argument.
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("IEXPLORE.EXE", m_helpAddr);
        }

        /// <summary>
        /// Same pattern as btnPayProcess_Click with dialog type 6: rows need a nonzero pay amount,
        /// and m_bBankLinkUse selects mode 2 with m_dtBankLog or mode 0. It does not call
        /// CheckBankCode.
        /// </summary>
        private void btnSaleReturn_Click(object sender, RoutedEventArgs e)
        {
            string sCodes = string.Empty;

            if (dataGridBankLog.VisibleRowCount <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04998, "");
                return;
            }
            else if (m_bBankLinkUse) // 일괄처리 기능이용
            {
                if (MsgBox.ShowYesNo("일괄 처리하시겠습니까?", "", false) == MessageBoxResult.No)
                {
                    return;
                }
            }

            // 입력/수정/삭제 권한 처리
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT))
            {
                return;
            }

            BankbookRecvPaySaveWindow dlg;
           
            foreach (DataRowView drv in dataGridBankLog.SelectedItems)
            {
                DataRow dr = drv.Row;

                if (m_bBankLinkUse && dr["comp_name"].ToString() == "2개이상")
                {
                    MsgBox.ShowInformation("연결된 거래처가 2개 이상입니다. 거래처를 선택해주세요", "");

                    var dlg2 = new BankBookAccountsLinkFindWindow(dr["gubun"].ToString());
                    dlg2.Owner = this.Owner;

                    if (dlg2.ShowDialog() == false)
                        return;

                    dr["linkccode"] = dlg2.ResultMasterIdx;
                }

                if (m_bBankLinkUse && dr["linkccode"].ToString() == "")
                {
                    dlg = new BankbookRecvPaySaveWindow(0, dr["code"].ToString(), 1, null);
                    dlg.Owner = this.Owner;
                    if (dlg.ShowDialog() == false)
                    {
                        MsgBox.ShowInformation("거래처 연결이 취소되었습니다.", "");
                        return;
                    }
                }

                if (dr["linkcode"].ToString().Equals("0")
                    && GMod.ConvertToDouble(dr["pay"].ToString()) != 0)
				{
					if (!string.IsNullOrEmpty(sCodes))
						sCodes += ",";

                    sCodes += dr["code"].ToString();
                }
            }

            if (sCodes == "")
            {
                MsgBox.ShowInformation(Properties.Resources.Str05017, "");
                return;
            }

            string sSql = string.Empty;
            if (GVar.Db.GetRowCount("bank_log", "code in (" + sCodes + ") AND linkcode <> 0", false) > 0)
            {
                MsgBox.ShowInformation("선택된 내역중에 이미 등록된 내역이 있습니다."
                                       + "\r\n재조회 후 등록 바랍니다.", "");
                return;
            }

            if (m_bBankLinkUse)
            {
                dlg = new BankbookRecvPaySaveWindow(6, sCodes, 2, m_dtBankLog);
            }
            else
            {
                dlg = new BankbookRecvPaySaveWindow(6, sCodes, 0, null);
            }

            dlg.Owner = this.Owner;

            if (dlg.ShowDialog() == true)
            {
                if (m_bCMS_Code)
                {
                    m_dtCMS = m_dtBankLog.Copy();
                    RefreshSheetRow(m_dtCMS);
                }
                else
                {
                    RefreshSheetRow();
                }
            }
        }
        /// <summary>
        /// Works on exactly one row. A row already linked as a shop deposit (linktype 4) is, after
        /// confirmation, unlinked in bank_log, and the linked order's deposit fields and state are
        /// reset with a cancel line appended to s_order_his. Any other row opens
        /// BankBookSetChangeShopReceiveWindow with its save amount and code, and the grid reloads
        /// afterwards whatever the dialog returns.
        /// </summary>
        private void btnSetChangeShopReceive_Click(object sender, RoutedEventArgs e)
        {
            string sCode = string.Empty;
            int dAmount = 0;

            if (dataGridBankLog.VisibleRowCount <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04998, "");
                return;
            }

            if (dataGridBankLog.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation("쇼핑몰 입금확인을 매칭할 입금건을 선택해야 합니다.", "");
                return;
            }

            if (dataGridBankLog.SelectedItems.Count > 1)
            {
                MsgBox.ShowInformation("쇼핑몰 입금확인을 매칭할 입금건 1건만 선택해야 합니다.", "");
                return;
            }

            foreach (DataRowView drv in dataGridBankLog.SelectedItems)
            {
                DataRow dr = drv.Row;
                if (dr["save"].ToString() != string.Empty)
                {
                    // int.Parse throws on text with decimals such as "1000.5".
                    dAmount = int.Parse(dr["save"].ToString());
                    sCode = dr["code"].ToString();
                }

                // linktype 4 means the row is already matched to a shop order, so this button
                // undoes that match instead.
                if (dr["linktype"].ToString() == "4")
                {
                    if (MsgBox.ShowYesNo("쇼핑몰 입금확인을 취소 처리하시겠습니까?", "", false) == MessageBoxResult.No)
                    {
                        return;
                    }

                    // 입급 취소 처리
                    updateBankLog(dr["code"].ToString());

                    // The bank_log link is cleared first; the order reset below runs afterwards,
                    // and a failure there returns without reloading.
                    SaleOrderShopTable dbObject = new SaleOrderShopTable(GVar.Db);
                    string sSql = string.Empty;

                    // 연결된 주문 정보 조회
                    sSql = string.Format("SELECT * FROM sale_ord_s AS s INNER JOIN sale_ord_m AS m ON s.midx = m.midx WHERE s.midx = {0}", dr["linkcode"]);
                    DataTable dtDelivery = new DataTable();
                    dtDelivery = GVar.Db.GetDataTable(sSql);

                    DataRow drSale = dtDelivery.Rows[0];
                    string sOrder_his = drSale["s_order_his"].ToString();
                    // Appends a line such as "yyyyMMdd HHmmss 주문상태변경 -> 취소" to the order history
                    // text.
                    sOrder_his = sOrder_his + DateTime.Now.ToString("yyyyMMdd HHmmss") + " 주문상태변경 -> 취소\n";

                    // deposit, ordstate and deposit_price go to 0 and deposit_time to null, with
                    // the current user as updater, before UpdateRow writes the row.
                    TableBase.ChangedAssign(drSale, "deposit", 0);
                    TableBase.ChangedAssign(drSale, "ordstate", 0);
                    TableBase.ChangedAssign(drSale, "deposit_price", 0);
                    TableBase.ChangedAssign(drSale, "s_order_his", sOrder_his);
                    TableBase.ChangedAssign(drSale, "deposit_time", DBNull.Value);
                    TableBase.ChangedAssign(drSale, "data_updater", GVar.LoginUser.UserCode);
                    if (dbObject.UpdateRow(dtDelivery.Rows[0], true) == false)
                    {
                        return;
                    }

                    Refresh_Sheet_BankLog();
                    return;
                }
            }

            var dlg = new BankBookSetChangeShopReceiveWindow();
            dlg.Owner = this.Owner;
            dlg.ReceiveMoney = dAmount;
            dlg.m_code = sCode;
            // The dialog result is not checked; RefreshSheetRow runs in every case.
            bool? bResult = dlg.ShowDialog();
            RefreshSheetRow();
        }

        #region 5. 계정과목 연결(매입액 반품)
        /// <summary>
        /// Same pattern as btnReceiveProcess_Click with dialog type 5: rows need a nonzero save
        /// amount. The single-row dialog for a row without a customer link opens with type 0, and
        /// CheckBankCode is not called.
        /// </summary>
        private void btnBuyReturn_Click(object sender, RoutedEventArgs e)
        {
            string sCodes = string.Empty;

            if (dataGridBankLog.VisibleRowCount <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04998, "");
                return;
            }
            else if (m_bBankLinkUse) // 일괄처리 기능이용
            {
                if (MsgBox.ShowYesNo("일괄 처리하시겠습니까?", "", false) == MessageBoxResult.No)
                {
                    return;
                }
            }

            // 입력/수정/삭제 권한 처리
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT))
            {
                return;
            }

            BankbookRecvPaySaveWindow dlg;

            foreach (DataRowView drv in dataGridBankLog.SelectedItems)
            {
                DataRow dr = drv.Row;

                if (m_bBankLinkUse && dr["comp_name"].ToString() == "2개이상")
                {
                    MsgBox.ShowInformation("연결된 거래처가 2개 이상입니다. 거래처를 선택해주세요", "");

                    var dlg2 = new BankBookAccountsLinkFindWindow(dr["gubun"].ToString());
                    dlg2.Owner = this.Owner;

                    if (dlg2.ShowDialog() == false)
                        return;

                    dr["linkccode"] = dlg2.ResultMasterIdx;
                }

                if (m_bBankLinkUse && dr["linkccode"].ToString() == "")
                {
                    dlg = new BankbookRecvPaySaveWindow(0, dr["code"].ToString(), 1, null);
                    dlg.Owner = this.Owner;
                    if (dlg.ShowDialog() == false)
                    {
                        MsgBox.ShowInformation("거래처 연결이 취소되었습니다.", "");
                        return;
                    }
                }

                if (dr["linkcode"].ToString().Equals("0")
                    && GMod.ConvertToDouble(dr["save"].ToString()) != 0)
                {
                    if (!string.IsNullOrEmpty(sCodes))
                        sCodes += ",";

                    sCodes += dr["code"].ToString();
                }
            }

            if (sCodes == "")
            {
                MsgBox.ShowInformation(Properties.Resources.Str05017, "");
                return;
            }

            string sSql = string.Empty;
            if (GVar.Db.GetRowCount("bank_log", "code in (" + sCodes + ") AND linkcode <> 0", false) > 0)
            {
                MsgBox.ShowInformation("선택된 내역중에 이미 등록된 내역이 있습니다."
                                       + "\r\n재조회 후 등록 바랍니다.", "");
                return;
            }

            if (m_bBankLinkUse)
            {
                dlg = new BankbookRecvPaySaveWindow(5, sCodes, 2, m_dtBankLog);
            }
            else
            {
                dlg = new BankbookRecvPaySaveWindow(5, sCodes, 0, null);
            }

            dlg.Owner = this.Owner;

            if (dlg.ShowDialog() == true)
            {
                if (m_bCMS_Code)
                {
                    m_dtCMS = m_dtBankLog.Copy();
                    RefreshSheetRow(m_dtCMS);
                }
                else
                {
                    RefreshSheetRow();
                }
            }
        }
        #endregion

        /// <summary>
        /// For three DB users a copy puts only the focused cell's value on the clipboard and marks
        /// the event handled, replacing the grid's own copy; for everyone else the grid's copy
        /// runs.
        /// </summary>
        private void dataview_banklog_CopyingToClipboard(object sender, DevExpress.Xpf.Grid.CopyingToClipboardEventArgs e)
        {
            if (GVar.Db.DbUser.Equals("dallerex") || GVar.Db.DbUser.Contains("norsario") || 
                GVar.Db.DbUser.Contains("syveren"))
            {
                Clipboard.Clear();

                Clipboard.SetText(((LightweightCellEditor)dataview_banklog.GetCellElementByRowHandleAndColumn(
                                    dataview_banklog.FocusedRowHandle, dataview_banklog.FocusedColumn))
                                    .CellData.Value.ToString());
                
                e.Handled = true;
            }
        }

        /// <summary>
        /// Clears one row's link and records the updater; returns false when no row was updated.
        /// </summary>
        private bool updateBankLog(string _midx)
        {
            string sSql = string.Empty;

            // 연결코드 초기화
            sSql = "UPDATE bank_log SET linkcode = 0,  linktype = null ";
            sSql += ", data_updater = " + GVar.LoginUser.UserCode.ToString();
            sSql += " WHERE code = " + _midx;

            if (GVar.Db.ExecuteNonQuery(sSql) <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// Makes sure the row's bankbook_code is an active account of the logged-in office. If not,
        /// it asks once per run of same-code rows whether to move the row to this office's account
        /// with the same number and bank, and UpdateBankCode does the move in the DB and the grid.
        /// Returns false on refusal or a failed move, true when the account exists or was moved.
        /// </summary>
        private bool CheckBankCode(DataRow _dtRow)
        {
            // A new bankbook_code ends the earlier consent: rows with codes 5, 5, 8 ask once for 5
            // and again for 8.
            if (m_iBankCode != Convert.ToInt32(_dtRow["bankbook_code"]))
            {
                m_bChangeBankCode = false;
            }

            // 조회된 계좌가 존재하는지 체크
            string sSql = string.Empty;

            sSql = string.Format("SELECT * FROM bankbook AS b WHERE b.nidx = {0} AND b.buse = 1 AND b.ocode = {1}", _dtRow["bankbook_code"],
                GVar.LoginUser.OfficeCode);

            DataTable dt = GVar.Db.GetDataTable(sSql);

            // 해당 계좌코드가 존재하지 않음
            m_iBankCode = Convert.ToInt32(_dtRow["bankbook_code"]);
            // m_iBankCode was updated just above, before this test, so the next call compares
            // against this row's code.
            if (dt.Rows.Count <= 0)
            {
                if (m_bChangeBankCode == false)
                {
                    if (MsgBox.ShowYesNo("해당 내역의 계좌코드가 현재 로그인한 사업장에 존재하지 않습니다. 로그인한 사업장의 동일한 계좌번호의 계좌코드로 변경하시겠습니까?\n\n * 해당 내역의 계좌코드 : " + _dtRow["bankbook_code"], "", false) == MessageBoxResult.Yes)
                    {
                        m_bChangeBankCode = true;
                        if (!UpdateBankCode(_dtRow["bankbook_code"].ToString(), _dtRow["code"].ToString()))
                        {
                            MsgBox.ShowInformation("계좌코드 수정에 실패했습니다.", "");
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // 거래내역 업데이트
                    if (!UpdateBankCode(_dtRow["bankbook_code"].ToString(), _dtRow["code"].ToString()))
                    {
                        MsgBox.ShowInformation("계좌코드 수정에 실패했습니다.", "");
                        return false;
                    }    
                }
            }

            return true;
        }
        /// <summary>
        /// Finds an active account of the current office with the same acntnumber and bankcode as
        /// the old account, points the log row at it in bank_log, and updates bankbook_code and,
        /// when present, submemo in m_dtBankLog. Returns false when no such account exists or the
        /// update returns -1.
        /// </summary>
        private bool UpdateBankCode(string _bcode, string _code)
        {
            string sSql = string.Empty;

            sSql = "SELECT b.nidx, b.name";
            sSql += " FROM bankbook AS b";
            sSql += " INNER JOIN (";
            sSql += "   SELECT acntnumber, bankcode";
            sSql += "   FROM bankbook";
            sSql += string.Format("   WHERE nidx = {0}) AS c ON b.acntnumber = c.acntnumber AND b.bankcode = c.bankcode AND b.buse = 1", _bcode);
            sSql += string.Format(" AND b.ocode={0}", GVar.LoginUser.OfficeCode);
            
            // Uses whatever single row GetDataRow returns for the match.
            DataRow dr = GVar.Db.GetDataRow(sSql);

            if (dr == null)
                return false;

            string nidx = string.Empty;
            nidx = dr["nidx"].ToString();

            // 거래내역 업데이트
            sSql = string.Format("UPDATE bank_log SET bankbook_code = {0} WHERE code = {1}", nidx, _code);
            if (GVar.Db.ExecuteNonQuery(sSql) == -1)
                return false;

            // 변경할 줄 찾기
            DataRow[] drDelegation_Amount = null;
            // code is the primary key of m_dtBankLog, so at most one row comes back.
            drDelegation_Amount = m_dtBankLog.Select(string.Format("code={0}", _code));

            if (drDelegation_Amount != null && drDelegation_Amount.Length != 0)
            {
                // The grid row follows the DB so later steps of the same pass see the new account.
                drDelegation_Amount[0]["bankbook_code"] = dr["nidx"];

                if (m_dtBankLog.Columns.Contains("submemo"))
                    drDelegation_Amount[0]["submemo"] = dr["name"];

                // Accepting leaves the row unchanged in state after the edit.
                drDelegation_Amount[0].AcceptChanges();
            }

            return true;
        }

        /// <summary>
        /// Reloads the log grid after a linking action and moves focus back to the last selected
        /// row handle, or to the last row when that handle no longer exists. With m_bCMS_Code,
        /// m_dtBankLog is copied into m_dtCMS first so cmscode survives the reload.
        /// </summary>
        private void RefreshSheetRow(DataTable _dtCMS = null) // 전표처리(연결처리) 후 조회 라인 유지
        {
            int[] arrCode;
            // Read before the reload, which replaces the grid's source.
            arrCode = dataGridBankLog.GetSelectedRowHandles();

            if (m_bCMS_Code)
            {
                m_dtCMS = m_dtBankLog.Copy();
                Refresh_Sheet_BankLog(m_dtCMS);
            }
            else
            {
                Refresh_Sheet_BankLog();
            }

            // 행 선택 공백 제거 및 선택 부드럽게 개선
            if (dataGridBankLog.GetRow(arrCode[arrCode.Length - 1]) != null)
            {
                // The old handle still has a row after the reload, so focus returns to it.
                dataGridBankLog.View.FocusedRowHandle = arrCode[arrCode.Length - 1];
            }
            else
            {

                // Falls back to the last row index of the reloaded table.
                dataGridBankLog.View.FocusedRowHandle = m_dtBankLog.Rows.Count - 1;
            }
        }

        #region 카페24 주문건 입금/취소 처리 기능
        /// <summary>
        /// Collects the selected unlinked deposit rows and hands them to
        /// BankBookSetChangeCafe24ReceiveWindow; the grid reloads only when the dialog returns
        /// true.
        /// </summary>
        private void btnSetChangeCafe24Receive_Click(object sender, RoutedEventArgs e)
        {
            // 유효성검사
            if (Cafe24ValidCommon() == false)
                return;

            // 체크상자 선택 확인
            if (Cafe24ValidCommonProc() == false)
            {
                MsgBox.ShowInformation("선택한 자료 중 [카페24 입금]을 처리할 자료가\n선택되지 않았습니다.", Properties.Resources.Str01055);
                return;
            }

            List<DataRow> drList = new List<DataRow>();
            foreach (DataRowView drv in dataGridBankLog.SelectedItems)
            {
                DataRow dr = drv.Row;
                // 미처리 입금 항목만 추가
                if (dr["linkcode"].ToString() == "0"
                    && GMod.ConvertToDouble(dr["save"].ToString()) != 0)
                {
                    drList.Add(dr);
                }
            }

            var dlg = new BankBookSetChangeCafe24ReceiveWindow();
            dlg.Owner = this.Owner;
            dlg.m_RbankRow = drList;
            bool? bResult = dlg.ShowDialog();
            if (bResult == true)
            {
                RefreshSheetRow();
            }
        }
        /// <summary>
        /// 카페24 주 처리 SQL에 쓰이는 공통 유효성 검사-입금처리
        /// </summary>
        /// <returns></returns>
        private bool Cafe24ValidCommonProc()
        {
            // True when any selected row is unlinked with a nonzero save amount, the same test the
            // receive handler uses to collect rows.
            bool bresult = false;

            foreach (DataRowView drv in dataGridBankLog.SelectedItems)
            {
                DataRow dr = drv.Row;

                if (dr["linkcode"].ToString() == "0"
                    && GMod.ConvertToDouble(dr["save"].ToString()) != 0)
                {
                    bresult = true;
                    break;
                }
            }

            return bresult;
        }

        /// <summary>
        /// Undoes cafe24 deposit links for selected rows with linktype 7 and linkcode 9999, after
        /// two confirmations. It clears m_dtTable_Err, sends each distinct order number and shop
        /// pair to UpdateCafe24Status, which logs failures there, then clears every row's link
        /// through updateBankLog_Cafe24 whatever the order updates did, resetting the grid row in
        /// place without a reload. Failures open the error dialog; otherwise the success count is
        /// shown.
        /// </summary>
        private void btnSetChangeCafe24Cancel_Click(object sender, RoutedEventArgs e)
        {
            string sShowMsg = string.Concat(
                   "정말 선택한 자료에 한해\n",
                   "[카페24입금취소] 처리를 진행하시겠습니까?\n",
                   "※ 카페24입금 연동처리된 자료에 한해 처리됩니다.\n",
                   "   카페24주문상태에 따라 카페24주문상태는\n",
                   "   변경되지 않을수도 있습니다.");
            // 유효성검사
            if (Cafe24ValidCommon() == false)
                return;

            // 체크상자 선택 확인
            if (Cafe24ValidCommonCancel() == false)
            {
                MsgBox.ShowInformation("선택한 자료 중 [카페24 입금취소]를 할 자료가\n선택되지 않았습니다.", Properties.Resources.Str01055);
                return;
            }

            // 항목저장 확인
            if (MsgBox.ShowYesNo(sShowMsg, "카페24입금취소", false) == MessageBoxResult.No)
                return;

            sShowMsg = "※ 입금전표는 직접 삭제해야합니다.";
            if (MsgBox.ShowYesNo(sShowMsg, "카페24입금취소", false) == MessageBoxResult.No)
                return;

            // 기존의 에러로그 초기화
            m_dtTable_Err.Clear();

            // 프로그래스바
            double dAllCount = 0;
            int iCount = 0;

            // Counts the rows the final loop will try to unlink, for the progress total and the
            // result message.
            foreach (DataRowView drv in dataGridBankLog.SelectedItems)
            {
                DataRow dr = drv.Row;

                if (dr["linktype"].ToString() == "7" && dr["linkcode"].ToString() == "9999")
                {
                    dAllCount++;
                }
            }

            //카페24 주문건 상태 변경 처리
            HashSet<string> set = new HashSet<string>();
            // A cafe24_ordno such as "A, B" splits into A and B, each paired with the row's shop
            // number as "A,shop"; the HashSet drops pairs repeated across rows.
            foreach (DataRowView drv in dataGridBankLog.SelectedItems)
            {
                DataRow dr = drv.Row;

                if (dr["linktype"].ToString() == "7" && dr["linkcode"].ToString() == "9999")
                {
                    string dwCafe24_ordno = dr["cafe24_ordno"].ToString();
                    string shop_value = dr["cafe24_shop_no"].ToString();

                    string[] sOrd_No = dwCafe24_ordno.Split(',');
                    foreach (string odNo in sOrd_No)
                    {
                        string temp = odNo.Trim() + "," + shop_value;
                        set.Add(temp);
                    }
                }
            }

            // The progress total counts distinct order and shop pairs, not rows.
            int count = set.Count;
            ProgressDialog pdr = new ProgressDialog();

            pdr.Show(Owner, "[카페24입급취소] 처리중...", count);

            foreach (var item in set)
            {
                // Each pair is split back into order number and shop number for the request.
                pdr.Increase();
                string[] odData = item.Split(',');
                UpdateCafe24Status(odData[0], odData[1]);
            }
            pdr.Close();
            //카페24 주문건 상태 변경 처리 끝

            var pd = new ProgressDialog();

            pd.Show(Owner, "[은행연동계좌] 적용중...", dAllCount);
            // 프로그래스바 끝
            foreach (DataRowView drv in dataGridBankLog.SelectedItems)
            {
                DataRow dr = drv.Row;

                // Same condition as the counting loop above.
                if (dr["linktype"].ToString() == "7" && dr["linkcode"].ToString() == "9999")
                {
                    pd.Increase();

                    // 주문상태 변경이 되든 안되든 은행연동계좌 처리 연결 끊김 처리
                    if (updateBankLog_Cafe24(dr["code"].ToString()) == true)
                    {
                        iCount++;
                        // The grid row is reset to match bank_log so the list stays usable without
                        // querying again.
                        dr["cafe24_ordno"] = string.Empty;
                        dr["cafe24_shop_no"] = DBNull.Value;
                        dr["linktype"] = DBNull.Value;
                        dr["linkcode"] = 0;
                        dr["chk"] = string.Empty;
                    }
                }
            }
            pd.Close();

            // Any failed order update shows the error dialog in place of the count.
            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    ShowErrDataTable("실패건을 확인해보시길 바랍니다.");
                }
                else
                {
                    FloatMsg.Show("※ 처리대상 " + dAllCount.ToString() + "건 중 " + iCount.ToString() + "건 성공", this);
                }
            }
            else
            {
                FloatMsg.Show("※ 처리대상 " + dAllCount.ToString() + "건 중 " + iCount.ToString() + "건 성공", this);
            }
        }
        /// <summary>
        /// 카페24 주 처리 SQL에 쓰이는 공통 유효성 검사
        /// </summary>
        /// <returns></returns>
        private bool Cafe24ValidCommon()
        {
            // Shared check for the cafe24 buttons: a non-empty grid and a selection.
            if (dataGridBankLog.VisibleRowCount <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04998, Properties.Resources.Str01055);
                return false;
            }
            else if (dataGridBankLog.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation("처리할 자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }
        /// <summary>
        /// 카페24 주문건 처리에 쓰이는 sql 처리에 사용됨
        /// </summary>
        /// <returns></returns>
        private bool Cafe24ValidCommonCancel()
        {
            // True when at least one selected row is linktype 7 with linkcode 9999.
            bool bresult = false;

            foreach (DataRowView drv in dataGridBankLog.SelectedItems)
            {
                DataRow dr = drv.Row;

                if (dr["linktype"].ToString() == "7" && dr["linkcode"].ToString() == "9999")
                {
                    bresult = true;
                    break;
                }
            }

            return bresult;
        }

        /// <summary>
        /// Adds one failure row; midx carries the order number.
        /// </summary>
        private void SetErrDataTable(string _sOrd_no, string _sMsg)
        {
            DataRow row = m_dtTable_Err.NewRow();
            row["midx"] = _sOrd_no;
            row["msg"] = _sMsg;

            m_dtTable_Err.Rows.Add(row);
        }

        /// <summary>
        /// Opens SLinkerErrDialog with 10 as its argument, the error table and the summary message.
        /// </summary>
        private void ShowErrDataTable(string _sMsg)
        {
            var dlg = new SLinkerErrDialog(10);
            dlg.m_dtTable = m_dtTable_Err;
            dlg.m_TotalMsg = _sMsg;
            dlg.Owner = this.Owner;
            dlg.ShowDialog();
        }

        /// <summary>
        /// Removes the bank_log_cafe24 rows for this code, then clears linkcode, linktype and
        /// cafe24_shop_no with the current user as updater; success depends only on the UPDATE
        /// touching a row.
        /// </summary>
        bool updateBankLog_Cafe24(string _midx)
        {
            string sSql = string.Empty;

            sSql = "DELETE FROM bank_log_cafe24";
            sSql += " WHERE";
            sSql += " CODE = " + _midx;
            // The delete runs silently and its result is ignored.
            GVar.Db.ExecuteNonQuerySilent(sSql);

            // 연결코드 초기화
            sSql = "UPDATE bank_log SET linkcode = 0, linktype = null, cafe24_shop_no = null";
            sSql += ", data_updater = " + GVar.LoginUser.UserCode.ToString();
            sSql += " WHERE code = " + _midx;

            // Zero rows updated counts as failure.
            if (GVar.Db.ExecuteNonQuery(sSql) <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// Logs in to the shop's integration and asks ModCafe24 to update the order's payment with
        /// 9 as the status argument; a failed login or update adds an error row and returns.
        /// int.Parse of the shop number throws on non-numeric text.
        /// </summary>
        private void UpdateCafe24Status(string _sOrd_No, string _sShop_No)
        {
            string sErrMsg = string.Empty;
            
            if (!ModCafe24.Instance.RequestLoginCafe24(GVar.Db, int.Parse(_sShop_No), false))
            {
                //실패로그 작성
                SetErrDataTable(_sOrd_No, "카폐24 연동 토큰값이 올바르지 않습니다.");
                return;
            }
            // sErrMsg carries the detailed reason into the error table.
            if (!ModCafe24.Instance.Cafe24OrderUpdatePayments(out sErrMsg,
                                    9,
                                    _sShop_No,
                                    _sOrd_No,
                                    false))
            {
                //실패로그 작성(상세이유)
                SetErrDataTable(_sOrd_No, sErrMsg);
                return;
            }
        }

        #endregion
        /// <summary>
        /// For each selected bank code 004 account, loads its auth info through ModKookminBank,
        /// fetches history for the dtpDate range, maps the rows into _dt, and stores new ones as
        /// Set_BankLog does: match on dealdate and bkorder, write a changed dealtime, insert the
        /// rest through InsertBankLog, and move bankbook.edate forward. bkorder is a per-day
        /// counter made here, so the API has to return each day's rows together. The grid reloads
        /// after every account that returned rows.
        /// </summary>
        private void Set_BankLog_KookminBaroErp(DataTable _dt)
        {
            foreach (DataRowView drv in dataGridBank.SelectedItems)
            {
                DataRow dr = drv.Row;
                if (dr["bankcode"].ToString() != "004") continue;

                // _dt is the buffer handed in by Set_BankLog, cleared for each account.
                _dt.Clear();

                // 국민은행 신공유틸에 계좌정보 전달
                int nidx = GMod.ConvertToInt(dr["nidx"]);
                // nidx is passed so ModKookminBank loads this account's stored auth info.
                bool ret = ModKookminBank.Instance.LoadAuthInfo(GVar.Db, nidx, -1);
                // An account whose auth info fails to load is skipped without a message.
                if (!ret) continue;

                string banknum = dr["acntnumber"].ToString().Replace("-", "");

                DataTable dtRet = ModKookminBank.Instance.GetDataTable_AccountHistory(
                    banknum,
                    dtpDate.Text1.ToString().Replace("-", ""),
                    dtpDate.Text2.ToString().Replace("-", ""),
                    "1",
                    "");

                if (dtRet == null) continue;

                int iSeq = 0;
                string sDate = string.Empty;
                for (int i = 0; i < dtRet.Rows.Count; i++)
                {
                    // Api로 조회한 데이터 각 컬럼에 맞게 매핑 후 다음 DataTable Row 에 삽입
                    DataRow dr1 = dtRet.Rows[i];
                    DataRow ndr = _dt.NewRow();

                    string _dealdate = dr1["tran_ymd"].ToString();
                    // A new date restarts the counter: rows dated d1, d1, d2, d2, d2 get bkorder
                    // 1, 2, 1, 2, 3.
                    if (sDate != _dealdate) iSeq = 0;

                    iSeq += 1;
                    ndr["number"] = banknum;
                    ndr["gubun"] = dr1["rqstr"];
                    ndr["save"] = GMod.ConvertToDouble(dr1["mrv_amt"]);
                    ndr["pay"] = GMod.ConvertToDouble(dr1["drwot_amt"]);
                    ndr["bkorder"] = iSeq; // 일자별 순번
                    // dealdate keeps the API's tran_ymd text; the ParseExact calls below require
                    // it to be yyyy-MM-dd.
                    ndr["dealdate"] = _dealdate;
                    // dealtime keeps the tran_ttm text without reformatting.
                    ndr["dealtime"] = dr1["tran_ttm"].ToString();
                    ndr["dealnote"] = dr1["sumry_nm"];
                    ndr["position"] = dr1["trd_code"];

                    _dt.Rows.Add(ndr);

                    sDate = _dealdate;
                }

                // 국민은행 계좌는 하나하나 처리해야 업데이트 등이 되기에 건건이 업데이트
                if (_dt.Rows.Count != 0)
                {
                    // Taking the minimum and maximum dates bounds the stored-row lookup whatever
                    // order the rows arrive in.
                    DateTime dtMin = _dt.AsEnumerable()
                   .Min(row => DateTime.ParseExact(row.Field<string>("dealdate").Trim(),
                                                   "yyyy-MM-dd",
                                                   null));

                    // 가장 늦은 날짜값 추출
                    DateTime dtMax = _dt.AsEnumerable()
                                   .Max(row => DateTime.ParseExact(row.Field<string>("dealdate").Trim(),
                                                                   "yyyy-MM-dd",
                                                                   null));

                    string sDate1 = dtMin.ToString("yyyy-MM-dd");
                    string sDate2 = dtMax.ToString("yyyy-MM-dd");

                    // 조회된 기간의 기존 저장 내역
                    DataTable dt2 = GVar.Db.GetDataTable(SelectBankLog("", dr["bkname"].ToString(), dr["acntnumber"].ToString(), sDate1, sDate2, false, false, false));

                    string sSql = string.Empty;
                    // Same matching rule as Set_BankLog, but only the DB row's time is updated.
                    bool bInsert = true;

                    foreach (DataRow ndr in _dt.Rows)
                    {
                        bInsert = true;
                        foreach (DataRow dr2 in dt2.Rows)
                        {
                            if (ndr["dealdate"].ToString() == dr2["dealdate"].ToString() && ndr["bkorder"].ToString() == dr2["bkorder"].ToString())
                            {
                                if (!string.IsNullOrEmpty(ndr["dealtime"].ToString())
                                    && ndr["dealtime"].ToString() != dr2["dealtime"].ToString())
                                {
                                    sSql = "";
                                    sSql = string.Format("UPDATE bank_log AS s SET s.dealtime = '{0}' WHERE s.code = {1}"
                                                          , ndr["dealtime"].ToString()
                                                          , dr2["code"].ToString());
                                    GVar.Db.ExecuteNonQuery(sSql);
                                }

                                bInsert = false;
                                break;
                            }
                        }

                        if (bInsert)
                            InsertBankLog(ndr, dr["bkname"].ToString(), dr["acntnumber"].ToString(), dr["nidx"].ToString());
                    }

                    // 계좌 edate 날짜 기준이 있으면 최대일과 비교 후 update
                    string sMaxdate = GVar.Db.GetMaxData("bankbook", "edate", "nidx = " + dr["nidx"]?.ToString());
                    // edate only moves forward: it is written when empty or earlier than the
                    // latest parsed date.
                    if (sMaxdate != "" && Convert.ToDateTime(sMaxdate).CompareTo(Convert.ToDateTime(sDate2)) >= 0)
                    { }  // 기존날짜가 더 크면 처리하지 않음
                    else
                    {
                        sSql = "UPDATE bankbook SET edate = '" + sDate2 +
                                "' WHERE nidx = " + dr["nidx"]?.ToString();
                        GVar.Db.ExecuteNonQuery(sSql);
                    }

                    // Reloads inside the loop, once per account with data; the reload sets m_dtCMS
                    // to null.
                    Refresh_Sheet_BankLog(m_dtCMS);
                }
            }
        }

        /// <summary>
        /// A settlement row is one whose trimmed dealnote is exactly "연계입금"; a table without
        /// dealnote never has one.
        /// </summary>
        private static bool IsKbSettleRow(DataRowView _drv)
        {
            if (!_drv.Row.Table.Columns.Contains("dealnote"))
                return false;

            // A null cell gives empty text.
            string sNote = _drv["dealnote"]?.ToString().Trim() ?? "";
            return sNote == "연계입금";
        }
        /// <summary>
        /// Under AddonKookminBaroErp, keeps settlement rows out of the selection. It compares the
        /// current selection with m_setPrevLogSel to find added rows, and a Refresh action or more
        /// than one added row counts as a rebuild. The fix-up runs later through
        /// Dispatcher.BeginInvoke with m_bInKbSelectGuard set; a single direct pick of a settlement
        /// row also shows a notice.
        /// </summary>
        private void dataGridBankLog_SelectionChanged(object sender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs e)
        {
            if (m_bInKbSelectGuard)
            {
                return;
            }

            if (!GVar.ConfigDB.AddonKookminBaroErp)
            {
                return;
            }

            // Rows currently selected, gathered in the loop below along with the settlement rows
            // among them.
            HashSet<DataRow> setCurSel = new HashSet<DataRow>();
            // 계정조정('연계입금' 정산 익월 선입금) 내역을 선택하면 해당 행만 선택 해제
            List<DataRowView> blocked = new List<DataRowView>();
            foreach (object o in dataGridBankLog.SelectedItems)
            {
                DataRowView drv = o as DataRowView;
                if (drv != null)
                {
                    setCurSel.Add(drv.Row);
                    if (IsKbSettleRow(drv))
                    {
                        blocked.Add(drv);
                    }
                }
            }

            // No settlement row is selected, so the selection is only remembered.
            if (blocked.Count == 0)
            {
                m_setPrevLogSel = setCurSel;
                return;
            }

            // 직전 선택 대비 이번 변경으로 '추가'된 행
            List<DataRow> newlyAdded = setCurSel.Where(r => !m_setPrevLogSel.Contains(r)).ToList();

            // 클릭/정렬/컬럼 선택 등으로 컬렉션이 재구성되는 경우
            bool reset = e.Action == System.ComponentModel.CollectionChangeAction.Refresh || newlyAdded.Count > 1;

            // 추가된 행이 전부 차단대상(정산 행)인지
            bool addedAllBlocked = newlyAdded.Count > 0 && newlyAdded.All(r => blocked.Any(b => ReferenceEquals(b.Row, r)));
            // 재구성이면서 추가된 행이 모두 정산 행이면 전체 선택 해제
            bool unselectAll = reset && addedAllBlocked && m_setPrevLogSel.Count > 0;

            // '이전 선택'은 정상 행만 저장 => 정산 행을 한번 선택하다가 해제했다가를 반복해도 계속 막히도록
            m_setPrevLogSel = new HashSet<DataRow>();
            // E.g. A and B selected, then a click selects only settlement row S: the action is
            // Refresh, S is the only added row, and the previous selection is not empty, so
            // unselectAll clears everything and the remembered selection stays empty.
            if (!unselectAll)
            {
                foreach (DataRow r in setCurSel)
                {
                    if (!blocked.Any(b => ReferenceEquals(b.Row, r))) m_setPrevLogSel.Add(r);
                }
            }

            // 내부 SelectedItems를 직접 건드리면 ArgumentOutOfRangeException 발생하던 것
            // SelectionChanged 처리 중이 아닌 시점으로 미루어 변경
            Dispatcher.BeginInvoke((Action)(() =>
            {
                // Set before any change so the SelectionChanged events raised below return at
                // once.
                m_bInKbSelectGuard = true;
                try
                {
                    if (unselectAll)
                    {
                        dataGridBankLog.UnselectAll();
                        return;
                    }

                    // 화면에 보이는 정산 행이 이미 선택되어 있으면 해제
                    for (int i = 0; i < dataGridBankLog.VisibleRowCount; i++)
                    {
                        // The first pass unselects visible settlement rows by row handle; the
                        // second pass removes any that are still in SelectedItems.
                        DataRowView drv = dataGridBankLog.GetRow(i) as DataRowView;
                        if (drv != null && IsKbSettleRow(drv))
                        {
                            dataGridBankLog.UnselectItem(i);
                        }
                    }

                    // 일부 포함되면 정산 행만 제거
                    List<DataRowView> settleSel = new List<DataRowView>();
                    foreach (object o in dataGridBankLog.SelectedItems)
                    {
                        DataRowView drv = o as DataRowView;
                        if (drv != null && IsKbSettleRow(drv))
                        {
                            settleSel.Add(drv);
                        }
                    }
                    // Removing from a separate list avoids changing SelectedItems while it is
                    // being enumerated.
                    foreach (DataRowView drv in settleSel)
                    {
                        dataGridBankLog.SelectedItems.Remove(drv);
                    }
                }
                finally
                {
                    m_bInKbSelectGuard = false;
                }
            }), System.Windows.Threading.DispatcherPriority.Background);

            // 재구성이 아닌 단일 선택으로 정산 행이 추가된 경우 안내
            if (!reset && newlyAdded.Any(r => blocked.Any(b => ReferenceEquals(b.Row, r))))
            {
                // A rebuild is corrected without a notice; only a single direct pick of a
                // settlement row shows one.
                MjWpfForms.FloatMsg.Show("연계입금(정산) 내역은 선택할 수 없습니다.", this);
            }
        }

        /// <summary>
        /// 분할 입출금건 처리
        /// 선택한 입금/출금 내역 1건을 분할 전표로 등록한다.
        /// </summary>
        private void btnMultiProcess_Click(object sender, RoutedEventArgs e)
        {
            // Handles both split buttons: the button name picks deposit (linktype 11, save column)
            // or withdrawal (linktype 10, pay column). Exactly one row must be selected; it must
            // pass CheckBankCode, be unlinked with a nonzero amount in that column, and carry no
            // type 10 or 11 link in bank_log. BankbookRecvPayMultiSaveWindow opens with -1 as its
            // third argument, and the grid reloads when the dialog returns true or reports bSaved.
            string sCodes = string.Empty;
            string sTranType = string.Empty;       // 처리타입(입금 / 출금)
            int iLinkType = 0;                     // LinkType(입금 11 / 출금 10)
            string sRecvPayType = string.Empty;

            if (dataGridBankLog.VisibleRowCount <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04998, "");
                return;
            }
            else if (m_bBankLinkUse) // 일괄처리 기능이용
            {
                if (MsgBox.ShowYesNo("정말 처리하시겠습니까?", "", false) == MessageBoxResult.No)
                {
                    return;
                }
            }

            // 1. 선택된 버튼에 따른 처리
            var button = sender as Button;
            if (button != null)
            {
                // Any button other than btnMultiReceiveProcess is handled as the withdrawal
                // button.
                if (button.Name == "btnMultiReceiveProcess")
                {
                    sTranType = Properties.Resources.Str00803;
                    iLinkType = 11;
                    sRecvPayType = "save";
                }
                else
                {
                    sTranType = Properties.Resources.Str00804;
                    iLinkType = 10;
                    sRecvPayType = "pay";
                }
            }

            // 2. 선택된 자료 검증
            if (dataGridBankLog.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation("처리할 내역이 선택되지 않았습니다.", "");
                return;
            }
            else if (dataGridBankLog.SelectedItems.Count != 1)
            {
                MsgBox.ShowInformation($"분할 {sTranType} 처리는 1건씩 처리 가능합니다.", "");
                return;
            }

            // 입력/수정/삭제 권한 처리
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT))
            {
                return;
            }

            m_bChangeBankCode = false;
            
            if (dataGridBankLog.SelectedItem != null)
            {
                DataRow dr = ((DataRowView)dataGridBankLog.SelectedItem).Row;

                // The cancel message names deposit for both buttons.
                if (!CheckBankCode(dr))
                {
                    MsgBox.ShowInformation("입금 처리가 취소되었습니다.", "");
                    m_bChangeBankCode = false;
                    return;
                }

                if (dr["linkcode"].ToString().Equals("0")
                    && GMod.ConvertToDouble(dr[sRecvPayType].ToString()) != 0)
                {
                    if (!string.IsNullOrEmpty(sCodes))
                        sCodes += ",";

                    sCodes += dr["code"].ToString();
                }
            }

            m_bChangeBankCode = false;
            if (sCodes == "")
            {
                MsgBox.ShowInformation(Properties.Resources.Str05017, "");
                return;
            }

            string sSql = string.Empty;
            // Unlike the other handlers, this check counts only links of type 10 or 11.
            if (GVar.Db.GetRowCount("bank_log", "code in (" + sCodes
                                                + ") AND linkcode <> 0 AND linktype in (10, 11)", false) > 0)
            {
                MsgBox.ShowInformation("이미 등록된 내역이 있습니다."
                                       + "\r\n재조회 후 등록 바랍니다.", "");
                return;
            }
            
            if (button != null)
            {
                if (button.Name == "btnMultiReceiveProcess")
                {
                    sTranType = Properties.Resources.Str00803;
                }
                else
                {
                    sTranType = Properties.Resources.Str00804;
                }
            }

            // The linktype chosen above tells the dialog which direction to save.
            var dlg = new BankbookRecvPayMultiSaveWindow(iLinkType, sCodes, -1);
            dlg.Owner = Owner;
            // The grid also reloads when the dialog reports bSaved without returning true.
            if (dlg.ShowDialog() == true || dlg.bSaved)
            {
                RefreshSheetRow();
            }
        }
    }
}

/*
 * Builds the main window's menu layer and hosts child screens as docked tabs. LoadToolbarMenuAlias
 * walks the menu tree and records a caption for each visible leaf. SetMenuItemsAuth hides leaves
 * the logged-in user may not view, then collapses parents left with nothing visible.
 * CopyMenuToTreeView mirrors the visible menu into the left tree view; it and the alias step skip
 * items that are not visible, so they reflect whatever hiding has already run. MdiChildShow puts a
 * child control into a DevExpress DocumentPanel keyed "TypeName_ControlName", and
 * GetPanelByTagName and MdiChildClose find panels by that same key. DoWindowContentRendered runs
 * the startup work, and DoWindowClosing confirms the exit, closes tabs and other windows, and
 * saves the window layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Threading;
using DevExpress.Xpf.Docking;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using J3Main.Modules;
using MjLib;


namespace J3Main
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        #region << 일반 프로시져 >>

        //. ==========================================================
        //. 프로시져명 : LoadToolbarMenuAlias
        //. 프로시져 기능 : 메뉴별로 보여지는 Caption(alias) 등록
        //. ==========================================================
        private void LoadToolbarMenuAlias(ItemCollection _items)
        {
            MenuItem mnu = null;
            string MenuTitle = string.Empty;

            // Each entry is cast to Control, so the collection is expected to hold only controls
            // such as menu items and separators.
            foreach (Control c in _items)
            {
                mnu = c as MenuItem;

                // Separators and hidden entries are skipped, and a hidden submenu is not descended
                // into, so only visible leaves get a caption.
                if (mnu == null || c.Visibility != Visibility.Visible)
                {
                    continue;
                }

                // Submenus recurse and are not recorded themselves, so only leaf menu names end up
                // in the alias table.
                if (mnu.HasItems)
                {
                    LoadToolbarMenuAlias(mnu.Items);
                }
                else
                {
                    // Reset for each leaf so that a name with no matching case records an empty
                    // caption rather than the previous leaf's caption.
                    MenuTitle = string.Empty;

                    // The match is on the menu's x:Name; the regions below only group the cases by
                    // menu section.
                    switch (mnu.Name)
                    {
                        #region << 기초자료 >>
                        case "mnuOfficeManage":
                            MenuTitle = J3Main.Properties.Resources.Str01333;
                            break;
                        case "mnuEmployeeManage":
                            MenuTitle = J3Main.Properties.Resources.Str06552;
                            break;
                        case "mnuStoreHouseManage":
                            MenuTitle = J3Main.Properties.Resources.Str06553;
                            break;
                        case "mnuCustomerManage":
                            MenuTitle = J3Main.Properties.Resources.Str00705;
                            break;
                        case "mnuProdManage":
                            MenuTitle = J3Main.Properties.Resources.Str02991;
                            break;
                        case "mnuCustomerXProdct":
                            MenuTitle = J3Main.Properties.Resources.Str06554;
                            break;
                        case "mnuCustomerXProdctCategory":
                            MenuTitle = J3Main.Properties.Resources.Str06555;
                            break;
                        case "mnuStockBeginManage":
                            MenuTitle = J3Main.Properties.Resources.Str01342;
                            break;
                        case "mnuMultiPriceManage":
                            MenuTitle = J3Main.Properties.Resources.Str00944;
                            break;
                        case "mnuProductCategoryDcManage":
                            MenuTitle = J3Main.Properties.Resources.Str06557;
                            break;
                        case "mnuAuthoritySetManage":
                            MenuTitle = J3Main.Properties.Resources.Str00776;
                            break;
                        case "mnuSpecialpriceBuyingManage":
                            MenuTitle = J3Main.Properties.Resources.Str06556;
                            break;
                        case "mnuSpecialpriceSellingManage":
                            MenuTitle = J3Main.Properties.Resources.Str06558;
                            break;
                        case "mnuSpecialpriceProductBuyingManage":
                            MenuTitle = J3Main.Properties.Resources.Str06586;
                            break;
                        case "mnuSpecialpriceProductSellingManage":
                            MenuTitle = J3Main.Properties.Resources.Str06587;
                            break;
                        case "mnuSpecialDcBuyingManage":
                            MenuTitle = J3Main.Properties.Resources.Str06593;
                            break;
                        case "mnuSpecialDcSellingManage":
                            MenuTitle = J3Main.Properties.Resources.Str06590;
                            break;
                        case "mnuSpecialDcProductBuyingManage":
                            MenuTitle = J3Main.Properties.Resources.Str06597;
                            break;
                        case "mnuSpecialDcProductSellingManage":
                            MenuTitle = J3Main.Properties.Resources.Str06594;
                            break;
                        case "mnuBankbookManage":
                            MenuTitle = J3Main.Properties.Resources.Str06591;
                            break;
                        case "mnuCreditCardManage":
                            MenuTitle = J3Main.Properties.Resources.Str02436;
                            break;

                        case "mnuLoginPasswdChangeWindow":
                            MenuTitle = J3Main.Properties.Resources.Str06595;
                            break;
                        #endregion

                        #region << 매입집계 >>
                        case "mnuBuyManage":
                            MenuTitle = J3Main.Properties.Resources.Str03907;
                            break;
                        case "mnuBuySave":
                            MenuTitle = J3Main.Properties.Resources.Str05528;
                            break;
                        case "mnuPaySave":
                            MenuTitle = J3Main.Properties.Resources.Str00749;
                            break;
                        case "mnuBuyOrderSave":
                            MenuTitle = J3Main.Properties.Resources.Str06592;
                            break;
                        case "mnuBuyTaxManage":
                            MenuTitle = J3Main.Properties.Resources.Str06600;
                            break;
                        case "mnuBuyImmdTaxManage":
                            MenuTitle = J3Main.Properties.Resources.Str06599;
                            break;
                        case "mnuBuyTaxReport":
                            MenuTitle = J3Main.Properties.Resources.Str06596;
                            break;
                        case "mnuTaxReportTotal_Buy":
                            MenuTitle = J3Main.Properties.Resources.Str06598;
                            break;
                        case "mnuBuyCustomerLedgerReport":
                            MenuTitle = J3Main.Properties.Resources.Str06601;
                            break;
                        case "mnuBuyCustomerBalanceReport":
                            MenuTitle = J3Main.Properties.Resources.Str06588;
                            break;
                        case "mnuBuyCustomerLedgerInformality":
                            MenuTitle = J3Main.Properties.Resources.Str06589;
                            break;
                        case "mnuBuyAnalysisGraph":
                            MenuTitle = J3Main.Properties.Resources.Str06603;
                            break;
                        case "mnuBuyBillnoteReport":
                            MenuTitle = J3Main.Properties.Resources.Str06606;
                            break;
                        case "mnuBankbookTransferSaveUC":
                            MenuTitle = J3Main.Properties.Resources.Str06605;
                            break;
                        case "mnuBankbookTransferAdminSaveUC":
                            MenuTitle = J3Main.Properties.Resources.Str06604;
                            break;
                        #endregion

                        #region << 매출집계 >>
                        case "mnuEstimateSave":
                            MenuTitle = J3Main.Properties.Resources.Str00211;
                            break;
                        case "mnuSaleManage":
                            MenuTitle = J3Main.Properties.Resources.Str00005;
                            break;
                        case "mnuSaleSave":
                            MenuTitle = J3Main.Properties.Resources.Str02247;
                            break;
                        case "mnuRecvSave":
                            MenuTitle = J3Main.Properties.Resources.Str00744;
                            break;
                        case "mnuSaleOrderSave":
                            // When the AddonBelnenor option is on, this entry gets a fixed caption in
                            // place of the resource string.
                            if (GVar.ConfigDB.AddonBelnenor)
                            {
                                // A fixed Korean caption is used here, so this entry does not
                                // follow the language resources while the option is on.
                                MenuTitle = "수주 등록 [문짝]";
                            }
                            else
                            {
                                MenuTitle = J3Main.Properties.Resources.Str06612;
                            }
                            break;
                        case "mnuOrderBalance":
                            MenuTitle = J3Main.Properties.Resources.Str06607;
                            break;
                        case "mnuSaleOrderRemaining":
                            MenuTitle = J3Main.Properties.Resources.Str06602;
                            break;
                        case "mnuSaleOrderImport":
                            MenuTitle = J3Main.Properties.Resources.Str06577;
                            break;
                        case "mnuReceiptPrint":
                            MenuTitle = J3Main.Properties.Resources.Str01969;
                            break;
                        case "mnuBillPrint":
                            MenuTitle = J3Main.Properties.Resources.Str00011;
                            break;
                        case "mnuSaleTaxManage":
                            MenuTitle = J3Main.Properties.Resources.Str06609;
                            break;
                        case "mnuSaleImmdTaxManage":
                            MenuTitle = J3Main.Properties.Resources.Str06611;
                            break;
                        case "mnuSaleTaxReport":
                            MenuTitle = J3Main.Properties.Resources.Str06610;
                            break;
                        case "mnuTaxReportTotal_Sale":
                            MenuTitle = J3Main.Properties.Resources.Str06608;
                            break;

                        case "mnuPOSWindow":
                            // A literal caption that is the same in every language.
                            MenuTitle = "POS";
                            break;

                        case "mnuSaleCustomerLedgerReport":
                            MenuTitle = J3Main.Properties.Resources.Str06613;
                            break;
                        case "mnuSaleCustomerBalanceReport":
                            MenuTitle = J3Main.Properties.Resources.Str06621;
                            break;
                        case "mnuSaleCustomerLedgerInformality":
                            MenuTitle = J3Main.Properties.Resources.Str06620;
                            break;
                        case "mnuSaleAnalysisGraph":
                            MenuTitle = J3Main.Properties.Resources.Str06615;
                            break;
                        case "mnuSaleBillnoteReport":
                            MenuTitle = J3Main.Properties.Resources.Str06622;
                            break;
                        case "mnuPointReport":
                            MenuTitle = J3Main.Properties.Resources.Str06614;
                            break;
                        #endregion

                        #region << 재고집계 >>
                        case "mnuStockMove":
                            MenuTitle = J3Main.Properties.Resources.Str03840;
                            break;
                        case "mnuStockMovePlan":
                            MenuTitle = J3Main.Properties.Resources.Str06616;
                            break;
                        case "mnuStockCheck":
                            MenuTitle = J3Main.Properties.Resources.Str01352;
                            break;
                        case "mnuStockDaily":
                            MenuTitle = J3Main.Properties.Resources.Str06617;
                            break;
                        case "mnuStockFinal":
                            MenuTitle = J3Main.Properties.Resources.Str01364;
                            break;
                        case "mnuProductIO":
                            MenuTitle = J3Main.Properties.Resources.Str06618;
                            break;
                        case "mnuStockSafe":
                            MenuTitle = J3Main.Properties.Resources.Str06619;
                            break;
                        #endregion

                        #region << 회계관리 >>
                        case "mnuAcntManage":
                            MenuTitle = J3Main.Properties.Resources.Str00800;
                            break;
                        case "mnuAcntBookManage":
                            MenuTitle = J3Main.Properties.Resources.Str01147;
                            break;
                        case "mnuAcntBookSave":
                            MenuTitle = J3Main.Properties.Resources.Str06623;
                            break;
                        case "mnuAcntTotalTrialBalance":
                            MenuTitle = J3Main.Properties.Resources.Str06624;
                            break;
                        case "mnuCashBookSave":
                            MenuTitle = J3Main.Properties.Resources.Str03739;
                            break;
                        #endregion

                        #region << 기타 >>

                        case "mnuSendMessage":
                            MenuTitle = J3Main.Properties.Resources.Str00045;
                            break;
                        case "mnuSchedules":
                            MenuTitle = J3Main.Properties.Resources.Str06570;
                            break;
                        case "mnuDataRepair":
                            MenuTitle = J3Main.Properties.Resources.Str06573;
                            break;
                        case "mnuVideoLecture":
                            MenuTitle = J3Main.Properties.Resources.Str09333;
                            break;
                        case "mnuClose":
                            MenuTitle = J3Main.Properties.Resources.Str04042;
                            break;
                        case "mnuDailySumReport":
                            MenuTitle = J3Main.Properties.Resources.Str00676;
                            break;
                        case "mnuOfficeXProdctCategory":
                            MenuTitle = J3Main.Properties.Resources.Str06572;
                            break;
                        #endregion
                        // Unmatched names fall through with an empty caption but are still
                        // recorded below.
                        default:
                            break;
                    }
                    // Each visible leaf gets an entry keyed by its Name, including those whose
                    // caption stayed empty.
                    menuItemsALias.Add(mnu.Name, MenuTitle);

                }
            }
        }

        /// <summary>
        /// Recursive. Each submenu call passes its own MenuItem as _parentItem, so the empty-parent
        /// check at the end only runs for real submenus; when a non-MenuItem parent is passed, that
        /// check is skipped.
        /// </summary>
        void SetMenuItemsAuth(ItemCollection _items, Object _parentItem)
        {
            MenuItem mnu;

            // Entries are taken as object and cast with "as", so separators and other non-menu
            // entries are skipped here without error.
            foreach (var mnuObject in _items)
            {
                //. 메뉴 자식들 반복루핑
                mnu = mnuObject as MenuItem;
                if (mnu == null)
                {
                    continue;
                }

                // Children are processed first, and a child call can collapse its own parent item.
                // The parent level's visibility scan below then sees that item as hidden, so empty
                // branches collapse from the bottom up.
                if (mnu.HasItems)
                {
                    SetMenuItemsAuth(mnu.Items, mnu);
                }
                else
                {
                    // Leaves without a Tag are never checked and keep their current visibility.
                    if (mnu.Tag == null)
                    {
                        continue;
                    }

                    // The Tag string is the authority key passed to GVar.Auth.
                    switch (mnu.Tag.ToString())
                    {
                        #region << 기타 메뉴들 >>
                        // These tags are exempt from the authority check, so such leaves always
                        // stay visible.
                        case "OptionsWindow":
                            break;
                        case "": // 반복문인 경우
                            break;
                        #endregion
                        default:
                            // Leaves without view-or-use rights are collapsed rather than
                            // disabled, which takes them out of every later visibility-based step.
                            if (!GVar.Auth.GetValue(mnu.Tag.ToString(), DbObject.AuthorityType.VIEW_OR_USE, false, true))
                            {
                                mnu.Visibility = Visibility.Collapsed;
                            }
                            break;
                    }
                }
            }

            // This runs on every recursive call, not only the top one; collapsing an already
            // collapsed item again has no effect.
            if (GVar.Auth.IsShowBuyPrice == false)
            {
                // 손익계산서 메뉴 숨김 처리
                mnuProfitReport.Visibility = Visibility.Collapsed;
            }

            //검색하면서 메뉴 통째로 보여주고 숨길필요가 있는 항목들을 찾는다.
            //예를 들면: 설정과 Separator
            //항목밑의 메뉴들 모두 가려진 경우
            if (_parentItem is MenuItem)
            {
                // IsVisible records whether any child menu item is still visible. ctlSeparator
                // holds the last separator or visible menu item seen, which lets the loop detect
                // two separators with only hidden items between them.
                bool IsVisible = false;
                Control ctlSeparator = null;
                foreach (Control c in _items)
                {
                    // 분리선을 이어서 나온 경우는 숨겨준다. 이전것을 기억하면서 가자.
                    if (c is Separator)
                    {
                        // Example: [A visible, Sep1, B hidden, Sep2, C visible]. After A,
                        // ctlSeparator is A. Sep1 becomes ctlSeparator, B is skipped, and Sep2
                        // follows a separator, so it is collapsed, leaving A, Sep1, C. Separators
                        // at the start or end of the list are left as they are.
                        if (ctlSeparator != null && ctlSeparator is Separator && c is Separator)
                        {
                            c.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            ctlSeparator = c;
                        }
                    }
                    else
                    {
                        mnu = c as MenuItem;
                        //메뉴가 보이면 설정으로 IsVisible 으로 설정해준다.
                        if (mnu != null && mnu.Visibility == Visibility.Visible)
                        {
                            // One visible child keeps the parent visible. If no child is visible,
                            // the parent MenuItem itself is collapsed after the loop.
                            IsVisible = true;
                            ctlSeparator = c;
                        }
                    }
                }

                //모든 메뉴가 보이지 않은 경우..
                if (IsVisible == false)
                {
                    //부모 항목 자체를 Visibility false 처뤼
                    ((MenuItem)_parentItem).Visibility = Visibility.Collapsed;
                }
            }
        }

        private void RefreshStatus()
        {
            // Records the process bitness in GVar.is64Bit; the closing code reads that value to
            // decide on the POS sync step.
            GVar.is64Bit = Environment.Is64BitProcess;
            // Only the text after the last dot of the host is shown. For example, "a.b.c" becomes
            // "c", and a host without a dot is shown whole.
            int i = GVar.Db.DbHost.LastIndexOf('.');
            string host = GVar.Db.DbHost;
            if (i >= 0)
            {
                host = host.Substring(i + 1);
            }

            if (GVar.is64Bit)
            {
                // Both branches produce the same label shape, "ERP DB <host> v:<number>
                // [<bitness>]", and differ only in the bitness suffix.
                txtHost.Text = string.Format("ERP DB {0} v:{1}", host, 133.ToString() + " [64비트]");
            }
            else
            {
                txtHost.Text = string.Format("ERP DB {0} v:{1}", host, 133) + " [32비트]";
            }

            txtDbUser.Text = GVar.Db.DbUser;

            txtLicenseNum.Visibility = Visibility.Visible;
            // The licence count is followed by a resource suffix string.
            txtLicenseNum.Text= GVar.License.UserLicenseNum.ToString() + J3Main.Properties.Resources.Str03215;

            // Shown as "[code] id".
            txtLoginID.Text = string.Format("[{0}] {1}", GVar.LoginUser.UserCode, GVar.LoginUser.UserID);
            txtLoginName.Text = GVar.LoginUser.UserName;
        }

        public void RefreshRegistedDesign()
        {
            // Demo users get a resource prefix before the office name. Other users see the office
            // name, or a resource fallback when the name is empty.
            if (GVar.License.IsDemoUser) txtCompanyName.Text = Properties.Resources.Str06569 + GVar.LoginUser.OfficeName;
            else
            {
                txtCompanyName.Text = GVar.LoginUser.OfficeName;
                if(txtCompanyName.Text == string.Empty)
                {
                    txtCompanyName.Text = Properties.Resources.Str06571;
                }
            }
        }

        private void ShowRegistrationWindow(int _appID)
        {
            // The helper executable is looked up in the application's base folder. If it is
            // missing, only a message is shown and the registration window does not open.
            if (System.IO.File.Exists(AppDomain.CurrentDomain.BaseDirectory + "AppAssistNet.exe"))
            {
                // The parameter string looks like "/inst;p=<appID>;e=<this exe's file name>".
                string strParam = string.Format("/inst;p={0};e={1}", _appID, System.IO.Path.GetFileName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName));
                // Process.Start does not wait for the helper to exit, so the modal registration
                // window below opens while the helper runs.
                System.Diagnostics.Process.Start(AppDomain.CurrentDomain.BaseDirectory + "AppAssistNet.exe", strParam);
            }
            else
            {
                MessageBox.Show(Properties.Resources.Str06581, Properties.Resources.Str01055);
                return;
            }
            // The dialog is owned by the main window and gets the same app ID that was passed to
            // the helper.
            RegistrationWindow win = new RegistrationWindow();
            win.m_iAppid = _appID;
            win.Owner = this;
            win.ShowDialog();
        }
        #endregion << 공용 프로시져 >>


        #region ▩ Control Event ▩

        private void DoWindowContentRendered()
        {
            // The PC setting is stored as text and compared with true.ToString(); the reminder is
            // on by default when the key is absent.
            if (GVar.ConfigPC.GetValue("스케줄관리_시작시알림", true.ToString()) == true.ToString())
            {
                CheckSchedules();
            }

            // Point saving runs only for two specific database user names. A false result only
            // shows a message, and startup continues.
            if(GVar.Db.DbUser == "customer0001" || GVar.Db.DbUser == "customer0002")
            {
                if (calcSavePoint() == false)
                {
                    MsgBox.ShowInformation("포인트 적립 작업에 실패했습니다.", "");
                }
            }

            // The start screens are a semicolon-separated list of menu names, with the
            // daily/weekly report as the default. For example, "mnuA;;mnuB" yields three entries,
            // and the empty middle one is skipped.
            string strStartUC = GVar.ConfigPC.GetValue("프로그램시작화면", "mnuDailyWeeklyReport");
            string[] arStartUC = strStartUC.Split(';'); 
            for (int i = 0; i < arStartUC.Length; i++)
            {
                if (arStartUC[i] == string.Empty)
                {
                    continue;
                }

                // For this database user, the first entry is forced to the daily/weekly report and
                // any later copies of it are cleared, so that screen opens exactly once and first.
                if (GVar.Db.DbUser == "vendor0001")
                {
                    // 관리 계정으로 강제 입력
                    if (i == 0)
                    {
                        if (arStartUC[i] != "mnuDailyWeeklyReport")
                        {
                            arStartUC[i] = "mnuDailyWeeklyReport";
                        }
                    }
                    else
                    {
                        if (arStartUC[i] == "mnuDailyWeeklyReport")
                            arStartUC[i] = string.Empty;
                    }
                }

                // 일상 주간보고는 권한이 없는 계정은 실행 못하게 합니다.
                if (arStartUC[i] == "mnuDailyWeeklyReport" && !GVar.Auth.CheckAuth("DailyWeeklyReportUC"))
                {
                    arStartUC[i] = "";
                }

                // POS 실행 중지.
                if (arStartUC[i] == "mnuPOSWindow" && !GVar.License.IsPosLicensed)
                {
                    arStartUC[i] = "";
                }


                if (arStartUC[i] != string.Empty)
                {
                    // With an empty layout the menu is clicked at once; otherwise the click is
                    // deferred by a one-shot 100 ms dispatcher timer.
                    if (!dockManager.LayoutRoot.HasVisibleItems)
                    {
                        MenuClickByName(arStartUC[i]);
                    }
                    else
                    {
                        // The menu name is copied to a local because the timer callback runs after
                        // the loop has finished; reading arStartUC[i] there would use the final i,
                        // which is past the end of the array.
                        string startMenuName = arStartUC[i];
                        DispatcherTimer timer = new DispatcherTimer();
                        timer.Interval = TimeSpan.FromMilliseconds(100);
                        timer.Start();
                        timer.Tick += delegate (object sender2, EventArgs args)
                        {
                            // The timer is stopped on its first tick, so each deferred entry is
                            // opened once.
                            timer.Stop();
                            MenuClickByName(startMenuName);
                        };
                    }
                }
            }

            // The quick menu window is shown only for the Korean UI setting and when it has not
            // been turned off. It is sized from the left panel width minus 10 and the window
            // height minus 255.
            if (Properties.Settings.Default.Language == "ko-KR" && !Properties.Settings.Default.QuickMenuSkip)
            {
                double LeftLenth = this.expLeftMenu.ActualWidth - 10;
                double Height255 = this.ActualHeight - 255;


                QuickMenuWindow quickMenu = new QuickMenuWindow(LeftLenth, Height255);
                quickMenu.Show();
            }

            // The timer is set only for licensed agency users who are not on a demo licence.
            if (GVar.License.bWelrarioAgencyYn && !GVar.License.IsDemoUser)
            {
                SetWelrarioTimer();
            }
        }

        /// <summary>
        /// Returning false cancels the close. The Korean UI path shows the backup dialog, unless a
        /// forced exit skips it. Other languages ask Yes/No, again skipped on a forced exit. Every
        /// path that closes the child windows cancels if CloseAllWindows refuses.
        /// </summary>
        public bool DoWindowClosing()
        {
            if (Properties.Settings.Default.Language == "ko-KR" && !Properties.Settings.Default.AppQuitSkip)
            {
                if (!m_isForceExit)
                {
                    MsgBackupWindow win = new MsgBackupWindow();
                    win.Owner = this;
                    // The backup dialog can ask the main window to close its windows while the
                    // dialog is still open; the result of that request is ignored.
                    win.CloseAllWindows += CloseWindowsFromBackupWindow;
                    win.ShowDialog();
                    // EXIT closes everything, and CANCEL aborts. Any other button choice goes
                    // straight on to saving settings without calling CloseAllWindows here.
                    if (win.m_SelectedButton == RetunBackupType.EXIT)
                    {
                        if (LoadingDialog != null)
                        {
                            LoadingDialog.Close();
                        }

                        if (!CloseAllWindows())
                        {
                            return false;
                        }
                    }
                    else if (win.m_SelectedButton == RetunBackupType.CANCEL)
                    {
                        return false;
                    }
                }
                else
                {
                    if (LoadingDialog != null)
                    {
                        LoadingDialog.Close();
                    }

                    if (!CloseAllWindows())
                    {
                        return false;
                    }
                }
            }
            else
            {
                if (!m_isForceExit)
                {
                    if (MsgBox.ShowYesNo(J3Main.Properties.Resources.Str04044, J3Main.Properties.Resources.Str04042, true) == MessageBoxResult.No)
                    {
                        return false;
                    }
                }

                if (LoadingDialog != null)
                {
                    LoadingDialog.Close();
                }

                if (!CloseAllWindows())
                {
                    return false;
                }
            }

            // Layout is saved only after the closing steps succeeded, so a cancelled exit saves
            // nothing.
            m_cfgForm.SetValue("expLeftMenu.IsExpanded", expLeftMenu.IsExpanded.ToString());

            // Size and position are saved only for a non-maximized window, so the stored normal
            // bounds are not overwritten with maximized ones.
            if (WindowState != WindowState.Maximized)
            {
                m_cfgForm.SetValue("WindowHeight", ActualHeight.ToString());
                m_cfgForm.SetValue("WindowWidth", ActualWidth.ToString());
                m_cfgForm.SetValue("WindowLeft", Left.ToString());
                m_cfgForm.SetValue("WindowTop", Top.ToString());
            }

            // The settings backup runs last, after the layout values have been written.
            mainSettingsBackupManager.Backup();

            return true;
        }

        /// <summary>
        /// 백업 창에서 호출하는 window closing 체크하는 메소드.
        /// </summary>
        private void CloseWindowsFromBackupWindow()
        {
            // The return value is ignored because the backup window only asks for the close and
            // does not cancel on failure.
            CloseAllWindows();
        }

        private bool CloseAllWindows()
        {
            // Each document tab is closed through the dock controller. The first tab that refuses
            // stops the method with false, leaving later tabs and all other windows open.
            foreach (BaseLayoutItem item in DevExpress.Xpf.Docking.DockLayoutManagerExtension.GetItems(dockManager))
            {
                if (item is DocumentPanel)
                {
                    if (!dockManager.DockController.Close(item))
                    {
                        return false;
                    }
                }
            }

            foreach (Window win in Application.Current.Windows)
            {
                // Every window whose type differs from the main window is closed, except one whose
                // Tag is "MsgBackupWindow", so the backup dialog that triggered this survives.
                if (win.GetType() != this.GetType())
                {
                    if (win.Tag == null)
                    {
                        win.Close();
                    }

                    //. 백업창을 제외한 나머지를 닫습니다. 
                    if (win.Tag == null || win.Tag.ToString() != "MsgBackupWindow")
                    {
                        win.Close();
                    }
                }
            }

            // The POS sync shutdown runs only when the option is on and the process is 64-bit, as
            // recorded in RefreshStatus.
            if (GVar.ConfigDB.Opt64BitSyncPosUseYn && GVar.is64Bit)
            {
                ((App)Application.Current).SycnPosClosing();
            }

            return true;
        }

        private void ShowLoadingDialog()
        {
        }

        [Obsolete("사용 중단 되었으니, ControlsUtil.PerformClick()을 사용해주세요.")]
        private void PerformClick(MenuItem _mnu)
        {
            // Raises the menu's Click routed event directly, as if the user had clicked it.
            _mnu.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
        }

        /// <summary>
        /// Closes any open loading dialog, then forwards with single-instance mode and appending at
        /// the end of the tab group.
        /// </summary>
        public MdiChildCommon MdiChildShow(MdiChildCommon _control)
        {
            if (LoadingDialog != null)
            {
                LoadingDialog.Close();
            }

            ShowLoadingDialog();
            
            return MdiChildShow(_control, false, false);
        }
        /// <summary>
        /// Same as the one-argument overload, but the caller chooses whether a second tab of the
        /// same screen may open.
        /// </summary>
        public MdiChildCommon MdiChildShow(MdiChildCommon _control, bool _allowMultiInstance)
        {
            if (LoadingDialog != null)
            {
                LoadingDialog.Close();
            }

            ShowLoadingDialog();

            return MdiChildShow(_control, _allowMultiInstance, false);
        }
        /// <summary>
        /// Returns the control that is actually shown. That may be an existing instance instead of
        /// _control, so callers should use the return value.
        /// </summary>
        public MdiChildCommon MdiChildShow(MdiChildCommon _control, bool _allowMultiInstance, bool _isInsertTab)
        {
            // For this registered ID, a call made before the window is loaded is deferred to
            // Loaded priority. While one deferred call is pending, further calls return their
            // control without showing it, and the deferred call is dropped if the window is still
            // not ready when it runs.
            if (GVar.License.RegisterID == "testuser0001")
            {
                if (!this.IsLoaded || dockManager == null)
                {
                    if (_mdiShowPending)
                    {
                        return _control;
                    }

                    _mdiShowPending = true;
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() =>
                    {
                        _mdiShowPending = false;

                        if (!this.IsLoaded || dockManager == null)
                        {
                            return;
                        }

                        MdiChildShow(_control, _allowMultiInstance, _isInsertTab);
                    }));

                    return _control;
                }
            }

            try
            {
                DocumentGroup docGroup = null;

                // 페이지의 Key 이름. 여러 개 인스턴스를 생성하지 않고서, MdiChild 를 반복해서 재사용하기 위한 관리 TAG입니다. 이 값은 TAP 페이지에 표시되는 글자가 아닌 고유값입니다. TAP 글자는 다국어 처리를 위해서 TITLE 프로퍼티에 저장할 수 있도록 x:static 으로 설정합니다.
                string strPanelTag = String.Format("{0}_{1}", _control.GetType().Name, _control.Name);

                // Items the dock manager keeps in DecomposedItems are dropped before the lookups
                // below.
                if (dockManager.DecomposedItems.Count > 0)
                {
                    dockManager.DecomposedItems.Clear();
                }

                if (dockManager.LayoutRoot.HasVisibleItems)
                {
                    try
                    {
                        // The new tab goes into the group of the active item, or into the named
                        // base group when nothing is active. If the active item's parent is not a
                        // DocumentGroup, the cast throws and the catch falls back to the base
                        // group.
                        if (dockManager.DockController.ActiveItem == null)
                        {
                            docGroup = dockManager.GetItem("BaseDocumentGroup") as DocumentGroup;
                        }
                        else
                        {
                            docGroup = (DocumentGroup)dockManager.DockController.ActiveItem.Parent;
                        }
                    }
                    catch
                    {
                        docGroup = dockManager.GetItem("BaseDocumentGroup") as DocumentGroup;
                    }
                }

                // The base group is created on first use. It keeps the content of every tab cached
                // and shows close buttons on the active tab and the header.
                if (docGroup == null)
                {
                    docGroup = new DocumentGroup();
                    docGroup.Name = "BaseDocumentGroup";
                    docGroup.TabContentCacheMode = DevExpress.Xpf.Core.TabContentCacheMode.CacheAllTabs;
                    docGroup.ClosePageButtonShowMode = ClosePageButtonShowMode.InActiveTabPageAndTabControlHeader;

                    dockManager.LayoutRoot.Add(docGroup);
                }

                DocumentPanel docPanel;

                if (!_allowMultiInstance)
                {
                    // In single-instance mode, an existing panel with the same key is activated
                    // and its content is returned; the _control passed in is then not shown.
                    docPanel = dockManager.GetItem(strPanelTag) as DocumentPanel;
                    if (docPanel != null)
                    {
                        dockManager.DockController.Activate(docPanel);
                        if (LoadingDialog != null)
                        {
                            LoadingDialog.Close();
                        }

                        return docPanel.Content as MdiChildCommon;
                    }
                }

                // With multiple instances allowed, several panels can carry the same key name.
                docPanel = new DocumentPanel();
                docPanel.Content = _control;
                docPanel.Name = strPanelTag;
                docPanel.Caption = _control.Title;

                if (!_isInsertTab)
                {
                    docGroup.Add(docPanel);
                }
                else
                {
                    //삽입하는 경우. 선택된 TAP의 다음에 삽입합니다.
                    docGroup.Insert(docGroup.SelectedTabIndex + 1, docPanel);
                }

                // 생성된 MdiChildCommon 의 주요 항목을 Set 하고, 초기의 Only DB 등을 수행합니다.
                _control.SetPanel(docPanel, this);

                dockManager.DockController.Activate(docPanel);

            }
            catch (Exception ex)
            {
                // Exceptions are reported through the common handler and _control is still
                // returned, even if it was never placed in a panel.
                GMod.ExceptionCommon(ex, true);
            }

            return _control;
        }

        public void MenuClickByName(string _menuName)
        {
            // The lookup uses the menu's x:Name within this window's name scope.
            MenuItem mnu = this.FindName(_menuName) as MenuItem;

            if (mnu == null)
            {
                // An unknown name shows an information message that includes the name.
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str06580 + "\n" + _menuName);
                return;
            }

            // Menus hidden by SetMenuItemsAuth or by licensing are ignored without a message, so
            // they cannot be opened through this method.
            if (mnu.Visibility != System.Windows.Visibility.Visible)
            {
                return;
            }

            ControlsUtil.PerformClick(mnu);
        }

        /// <summary>
        /// 유저컨트롤의 Name을 이용하여 TAP 위치를 정하는 Tag명을 얻어내서 유저컨트롤을 찾아냅니다.
        /// 해당 ID를 PageTag 로 가진 PANEL이 없으면 NULL 을 리턴합니다.
        /// </summary>
        /// <param name="_newUC"></param>
        /// <returns></returns>
        public MdiChildCommon GetPanelByTagName(MdiChildCommon _newUC, bool _bAct = true)
        {
            // Only the type and Name of _newUC matter; it does not need to be the instance that is
            // shown.
            return GetPanelByTagName(String.Format("{0}_{1}", _newUC.GetType().Name, _newUC.Name), _bAct);
        }

        public MdiChildCommon GetPanelByTagName(string _sControlKeyName, bool _bAct = true)
        {
            MdiChildCommon mdiChild = null;

            // Returns null when no panel has this key. Otherwise the panel is activated when _bAct
            // is true, and its Control is returned as MdiChildCommon.
            DocumentPanel docPanel = dockManager.GetItem(_sControlKeyName) as DocumentPanel;
            if (docPanel != null)
            {
                if (_bAct)
                {
                    dockManager.DockController.Activate(docPanel);
                }

                mdiChild = (MdiChildCommon)docPanel.Control;
            }
            else
            {
                mdiChild = null;
            }

            return mdiChild;
        }

        /// <summary>
        /// 유저컨트롤의 Name을 이용하여 TAP 위치를 정하여 해당 탭을 닫음니다.
        /// </summary>
        /// <param name="_newUC"></param>
        public void MdiChildClose(MdiChildCommon _newUC)
        {
            // Builds the same "TypeName_Name" key as MdiChildShow.
            MdiChildClose(String.Format("{0}_{1}", _newUC.GetType().Name, _newUC.Name));
        }

        public void MdiChildClose(string _ucKeyName)
        {
            // Looked up without activation, so the tab is not brought forward just to be closed.
            // Nothing happens when no panel has this key.
            MdiChildCommon mdiChild = GetPanelByTagName(_ucKeyName, false);
            if (mdiChild != null)
            {
                mdiChild.Close();
            }
        }

        #endregion ---------------------------------------------------

        #region ▩ 시스템 프로시져 ▩

        private void CheckSchedules()
        {
            string strQuery = string.Empty;
            string strQueryWhere = string.Empty;

            DataTable dt = null;    //. 최종 Display 용 Table.

            //가져오기 쿼리
            strQuery = "SELECT *";
            strQuery += " FROM schedules";
            strQuery += string.Format(" WHERE ((start_date = '{0:yyyy-MM-dd}'", System.DateTime.Today.ToString("yyyy-MM-dd"));
            strQuery += " OR cycle > 0)";
            strQuery += string.Format(" OR (start_date = '{0:yyyy-MM-dd}' AND cycle = 0 ))", System.DateTime.Today.ToString("yyyy-MM-dd"));
            strQuery += " AND cycle <> 4";

            //담당자와 사업장 만 가져오기 위해서 WHERE 문을 추가합니다.             
            strQueryWhere = " AND (charge_code = " + GVar.LoginUser.UserCode + " OR ( charge_code = 0 AND (ocode = " + GVar.LoginUser.OfficeCode + " OR ocode = 0)))";

            //숨긴 이벤트는 빼자.
            strQueryWhere += " AND hidden = 0";

            strQuery += strQueryWhere;


            strQuery += " ORDER BY ocode, charge_code, start_date, start_time";

            try
            {
                // Cycle-4 rows are looked up only when the first query returned a table, and the
                // matching ones are appended to that same table.
                dt = GVar.Db.GetDataTable(strQuery);

                if (dt != null)
                {
                    //수정한 후의 cycle4 가져오기
                    strQuery = " SELECT *";
                    // Cycle-4 rows that have started by today are checked one by one below,
                    // against today, using a repeat period counted in months.
                    strQuery += " FROM schedules WHERE cycle = 4 ";
                    strQuery += string.Format(" AND start_date <= '{0:yyyy-MM-dd}'", System.DateTime.Today.ToString("yyyy-MM-dd"));
                    strQuery += strQueryWhere;

                    DataTable dtCycleFour = GVar.Db.GetDataTable(strQuery);
                    if (dtCycleFour.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtCycleFour.Rows)
                        {
                            DateTime startDate = DateTime.Parse(dr["start_date"].ToString());

                            // Dates are compared through their short-date text, so only the
                            // calendar day matters and the time of day is ignored.
                            if (startDate.Date.ToShortDateString() == System.DateTime.Today.ToShortDateString())
                            {
                                dr["start_date"] = startDate;

                                // The row belongs to another table, so its values are copied in
                                // through ItemArray. Both queries select every column of
                                // schedules, so the column layouts match.
                                dt.Rows.Add(dr.ItemArray);
                            }
                            else
                            {
                                DateTime today = DateTime.Today;
                                // m is the whole-month distance between the start month and this
                                // month. Example: start on the 15th, period 3, and today the 15th
                                // three months later, gives m = 3 and 3 % 3 = 0, so start + 3
                                // months equals today and the row is added.
                                int m = (today.Year - startDate.Year) * 12 + today.Month - startDate.Month;
                                int p = int.Parse(dr["period"].ToString());

                                // A zero period is skipped before the modulo. A start on the 31st
                                // lands on the 30th in a 30-day month through AddMonths, so the
                                // row then matches on the 30th.
                                if (m > 0 && p != 0 && m % p == 0)
                                {
                                    DateTime afterDay = startDate.AddMonths(m);
                                    if (afterDay.Date.ToShortDateString() == System.DateTime.Today.ToShortDateString())
                                    {
                                        // The copied row carries this occurrence's date instead of
                                        // the original start date.
                                        dr["start_date"] = afterDay;

                                        dt.Rows.Add(dr.ItemArray);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A query or parse failure is reported and no reminder window is shown.
                GMod.ExceptionCommon(ex, true);
                return;
            }

            //dt가 없으면 표시하지 않음.
            if (dt != null && dt.Rows.Count > 0)
            {
                TodaySchedulesWindow win = new TodaySchedulesWindow();
                win.m_SchedulesTable = dt;

                // The window decides by itself whether anything needs showing; if not, it is never
                // displayed.
                if (win.GetIsNeedShow())
                {
                    win.Owner = Window.GetWindow(this);
                    win.ShowDialog();
                }
            }
        }
        #endregion

        #region ▩ TreeViewMenu ▩

        private void LoadTreeViewMenu()
        {
            // 트리뷰 한번 넓히기
            expLeftMenu.IsExpanded = m_cfgForm.GetValue("expLeftMenu.IsExpanded", "True") == "True";

            // The tree is built from the menu as it stands at this moment, so items hidden before
            // this call do not appear in it.
            CopyMenuToTreeView(mainMenu.Items, null);
            SetTreeViewItemsCustomHidden();
        }

        private void CopyMenuToTreeView(ItemCollection _items, TreeViewItem _parentTrvItem)
        {
            MenuItem mnu;
            foreach (var mnuObject in _items)
            {
                //. 메뉴 자식들 반복루핑
                mnu = mnuObject as MenuItem;
                // Hidden menus and the close menu are not copied.
                if (mnu == null
                    || mnu.Visibility != System.Windows.Visibility.Visible
                    || mnu.Name == "mnuClose")
                {
                    continue;
                }

                // The item is added before its children are copied, so the recursive call can
                // attach them to it.
                TreeViewItem trvItem = CreateTreeViewItem(mnu);

                if (_parentTrvItem == null)
                {
                    trvMenu.Items.Add(trvItem);
                }
                else
                {
                    _parentTrvItem.Items.Add(trvItem);
                }

                if (mnu.HasItems)
                {
                    CopyMenuToTreeView(mnu.Items, trvItem);

                    // A branch that ended up with no copied children, because all of them were
                    // hidden or skipped, is removed again.
                    if (!trvItem.HasItems)
                    {
                        if (_parentTrvItem == null)
                        {
                            trvMenu.Items.Remove(trvItem);
                        }
                        else
                        {
                            _parentTrvItem.Items.Remove(trvItem);
                        }
                    }
                    else
                    {
                        // Expanded 이벤트는 저장만 하고,
                        // 로드는 기본 메뉴 리로드와 함께 이벤트를 타도록 했다
                        // 왜냐하면, 처음 LoadMenu를 하면, 화면에서 size가 바뀌지만 않으면 제대로 표시가 안되기 때문이다.

                        trvItem.IsExpanded = m_cfgForm.GetValue(trvItem.Name + "_IsExpanded_", "False") == "True";

                        trvItem.Expanded += new RoutedEventHandler(treeViewItem_Expanded);
                        trvItem.Collapsed += new RoutedEventHandler(treeViewItem_Collapsed);
                    }
                }
                else
                {
                    // Only leaves get the click handler; branches just expand and collapse.
                    trvItem.MouseLeftButtonUp += new MouseButtonEventHandler(treeViewItem_MouseLeftButtonUp);
                }
            }
        }
        #endregion
    }
}

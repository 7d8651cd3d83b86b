/*
 * Drives the application's main window. Once loaded, it applies the DevExpress theme and runs the
 * authority pass over the main menu. It then mirrors the still-visible menu items into a left-hand
 * tree view and customises the dock manager's context menu. Screens are MdiChildCommon controls
 * hosted as DocumentPanels in that dock manager under a "<TypeName>_<Name>" key, which
 * MdiChildShow, GetPanelByTagName and MdiChildClose all build the same way. A per-user config
 * object from the constructor stores pane and tree-node state, and m_isFinishLoadedEvent separates
 * the loading pass from later user changes. A database-reopen handler retires the old server
 * connection and repeats the license user check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Data;
using Newtonsoft.Json;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking;
using System.ComponentModel;
using MjLib;
using MjLib.DB;
using J3Main.Modules;
using J3Main.Properties;
using MjWpfControls;
using MjWpfForms;
using System.Speech.Synthesis;
using System.Speech.AudioFormat;
using System.Xml.Linq;

namespace J3Main
{
    public partial class PmbMainWindow : Window
    {
        /// <summary>
        /// Per-user settings store for this window, obtained in the constructor under the key
        /// PmbMainWindow. It is read during loading and written when tree nodes expand or collapse
        /// and when the window closes. It is also handed to the toolbar and tree option dialogs,
        /// which edit it themselves. The keys used in this class are "expLeftMenu.IsExpanded",
        /// "&lt;treeItemName&gt;_IsExpanded_" and "TreeViewMenu_HiddenItems", all holding strings.
        /// </summary>
        IConfigManager m_cfgForm = null;
        public bool m_isForceExit = false;

        //메뉴를 변경하면 꼭 PmbAuthorityUC.cs에 ListAuthority에 추가 해주세요.

        Dictionary<string, string> menuItemsALias = new Dictionary<string, string>();

        #region ===== MDI-Child Manage =====
        /// <summary>
        /// The order matters: authority hides menu items first, then the tree and toolbar copy only
        /// what is still visible.
        /// </summary>
        private void DoWindowLoaded()
        {
            // The theme is set on the window before any menu, tree or dock content is built, so
            // the DevExpress controls created afterwards are already under the "MetropolisLight"
            // theme rather than being restyled later.
            DevExpress.Xpf.Core.ThemeManager.SetThemeName(this, "MetropolisLight");

            InitAppMenu();
            SetAuthority();
            LoadTreeViewMenu();
            LoadToolbarMenu();
            LoadUserLogoImage();

            // Runs last because it only touches the dock manager's context menus and depends on
            // nothing the menu, tree or toolbar steps produce.
            CustomDockLayoutManager();
        }

        /// <summary>
        /// Runs whenever the database connection opens. An OldConnectionID above zero means a
        /// dropped connection was reopened, so the old server-side connection is killed and the new
        /// one is recorded before any license check.
        /// </summary>
        private void Db_DbOpend(object sender, MjLib.DB.Database.DbOpendEventArgs e)
        {
            //연결이 끊어졌던 것이면
            if(e.OldConnectionID > 0) { 
                // Only reached when the event reports a previous connection ID above zero. A first
                // open arrives with zero, so it never kills or registers anything and never runs
                // the license check. With OldConnectionID 42, for example, connection 42 is killed
                // on the server before the new connection is listed.
                GVar.ConnectMng.KillConnection(e.OldConnectionID);
                // Registration happens before the guard below, so every reconnect re-registers its
                // new connection even when a license check from an earlier reconnect is still
                // running and the rest of this handler is skipped.
                GVar.ConnectMng.InsertConnectionList();

                // This guard keeps a second reconnect from starting a new license check while one
                // is already running, because CheckLicenseUserCount receives this window and may
                // block on it.
                if (isCheckingLicenseUserCount) return;

                // The flag is raised before the check starts, so a reconnect event that arrives
                // while CheckLicenseUserCount is still working returns at the guard instead of
                // starting a second check against the same window.
                isCheckingLicenseUserCount = true;

                //라이센스 사용자 검사.
                if(GVar.ConnectMng.CheckLicenseUserCount(this) == false)
                    return;

                isCheckingLicenseUserCount = false;
            }            
        }

        void InitAppMenu()
        {
        }
        
        /// <summary>
        /// Must run only once per window. Each call adds another removal action to the same
        /// customisation collection, and the actions are applied whenever one of the dock manager's
        /// context menus is built.
        /// </summary>
        private void CustomDockLayoutManager()
        {
            // ContextMenuCustomizations is the dock manager's own collection, so adding to it
            // changes the menus directly without reassigning anything.
            BarManagerActionCollection actions = dockManager.ContextMenuCustomizations;
            
            RemoveBarItemAndLinkAction removePinTab = new RemoveBarItemAndLinkAction();
            // The action finds its target by this item name, so the string must match the dock
            // manager's built-in pin-tab item name exactly.
            removePinTab.ItemName = "MenuItemPinTab";
            // Removes the pin-tab item from the dock manager's context menus.
            actions.Add(removePinTab);
        }
        
        private void LoadUserLogoImage()
        {
        }

        /// <summary>
        ///     현재 윈도우의 타이틀을 설정한다.
        /// </summary>
        private void SetTitle()
        {
            // The version fills placeholder {1} of the title format, and the product name from
            // GMod fills {0}.
            var appVer = GVar.AppVer;
            var title = GMod.GetApplicationProductName();

            //pda 제한에 의해 PDA EA사용가능
            string addTitle = string.Empty;
            // Appended only when PDA licenses exist. Str06563 receives the count as {0}.
            if(GVar.License.PdaLicenseNum > 0)
                addTitle += string.Format(J3Main.Properties.Resources.Str06563, GVar.License.PdaLicenseNum);

            //pos 제한에 의해 자사카드 출시
            string posLimitDispTitle = string.Empty;
            // The card label is chosen only when OpenSeeIDUse is on. OpenSeeIDType 1 selects
            // Str06562, and every other type value selects Str06566. With the setting off,
            // placeholder {3} receives an empty string, so the title shows nothing there.
            if (J3Main.Properties.Settings.Default.OpenSeeIDUse)
            {
                if (J3Main.Properties.Settings.Default.OpenSeeIDType == 1)
                            posLimitDispTitle = J3Main.Properties.Resources.Str06562;   //자사카드 미출시
                        else
                            posLimitDispTitle = J3Main.Properties.Resources.Str06566; //J3 NICE 카드 출시
                
            }
            
            // The OS caption combines the name MyPC reports for the detected OS with the Str06567
            // suffix on a 64-bit OS. A 32-bit system gets the bare name only.
            var osCaption = MyPC.GetOSName(GVar.MyPC.OS);
            if (GVar.MyPC.Is64bitOS) osCaption += J3Main.Properties.Resources.Str06567;
            

            // Str06585 must have placeholders {0} to {4} in this order.
            this.Title = string.Format(J3Main.Properties.Resources.Str06585, /*{0} // */title
                                    , /*{1} // */appVer
                                    , /*{2} // */addTitle
                                    , /*{3} // */posLimitDispTitle
                                    , /*{4} // */osCaption);
        }

        /// <summary>
        /// 현재 계정의 메뉴권한에 맞게 메뉴를 보이거나 숨긴다.
        /// </summary>
        private void SetAuthority()
        {
            // Admins skip SetMenuItemsAuth, so every menu item keeps its XAML visibility.
            if(GVar.LoginUser.IsAdminOrOfficeAdmin) return; //관리자

            SetMenuItemsAuth(mainMenu.Items, mainMenu);
        }
        #endregion



        #region ===== 툴바메뉴 =====
        /// <summary>
        /// Shared by every reconnect event on this window. It starts false, so the first reconnect
        /// that reaches the license section always runs CheckLicenseUserCount.
        /// </summary>
        bool isCheckingLicenseUserCount = false;

        private void LoadToolbarMenu()
        {
        }

        public string MakeDefaultShowItemList()
        {
            return string.Empty;
        }




        private void MakeToolbarButton(ItemCollection _items, string _btnName)
        {

            
        }

        /// <summary>
        /// Builds a toolbar button that mirrors a menu item. The button is named "btn" plus the
        /// menu name and carries the menu item's Tag unchanged. Its content is a StackPanel holding
        /// a 32x32 icon derived from the menu's 16-pixel icon, then one or two text lines. The
        /// label comes from GetTolBarItemName first, then the alias map, then the menu header.
        /// </summary>
        private Button CreateToolbarButton(MenuItem _item)
        {
            Button btn = new Button();
            btn.Name = "btn" + _item.Name;
            btn.Tag = _item.Tag;
           
            StackPanel stackPanel = new StackPanel();
            string icoName = string.Empty;
            string icoTopFolderName = string.Empty;
            // Reads the icon folder from the last two parts of the source URI, for example
            // ".../Images/Acnt/x_16.png" gives folder "Acnt", while ".../Images/x_16.png" gives no
            // folder.
            if (_item.Icon != null)
            {
                // Expects the menu Icon to be an Image whose source string contains at least one
                // "/", because both the last part and the one before it are read. The file name is
                // taken from the last part and the subfolder from the second last.
                string[] imageFolders = ((Image)_item.Icon).Source.ToString().Split('/');
                icoName = imageFolders[imageFolders.Length - 1];    //대차대조표_16.png
                if (imageFolders[imageFolders.Length - 2] != "Images")
                    icoTopFolderName = imageFolders[imageFolders.Length - 2];
                else
                    icoTopFolderName = string.Empty;                
            }
            //아이콘사이즈가 달라서 고정으로 32로 바꿈
            if (icoName != string.Empty)
            {
                // Replaces every "16" in the file name, not just the size suffix, so "a16_16.png"
                // becomes "a32_32.png".
                icoName = icoName.Replace("16", "32");
            }
            Image img = null;
            Uri imgSource = null;
            // An empty icon name means the menu item had no Icon. In that case imgSource stays
            // null and the generic menu icon is used below.
            if (icoName != string.Empty)
            {
                if (icoTopFolderName != string.Empty)
                {
                    // The rebuilt path is relative and rooted at /Images, so only the folder and
                    // file name survive from the original source. For example, a source ending in
                    // "/Images/Acnt/x_16.png" becomes "/Images/Acnt/x_32.png", and a source ending
                    // in "/Images/x_16.png" becomes "/Images/x_32.png".
                    icoTopFolderName = "/Images/" + icoTopFolderName + "/";
                    imgSource = new Uri(icoTopFolderName + icoName, UriKind.Relative);
                }
                else
                {
                    imgSource = new Uri("/Images/" + icoName, UriKind.Relative);
                }
            }

            // An Image is always created here, and only its source varies. Every button therefore
            // has a picture, unlike a tree item, which is built separately in CreateTreeViewItem.
            img = new Image();
            if (imgSource != null)
            {
                img.Source = new BitmapImage(imgSource);
            }
            else
            {
                // Fallback picture used for any menu item that had no Icon, before the fixed
                // overrides for mnuClose and mnuRemote are applied.
                img.Source = new BitmapImage(new Uri("/Images/메뉴1_32.png", UriKind.Relative));
            }
            // The fixed names mnuClose and mnuRemote override any icon chosen above.
            if (_item.Name == "mnuClose")
            {
                img.Source = new BitmapImage(new Uri("/Images/종료_32.png", UriKind.Relative));
            }

            if (_item.Name == "mnuRemote")
            {
                img.Source = new BitmapImage(new Uri("/Images/원격지원_32.png", UriKind.Relative));
            }

            img.VerticalAlignment = VerticalAlignment.Center; 
            img.Width = 32;
            img.Height = 32;

            // The two strings are filled by one of the two branches below. The second line stays
            // empty for single-word labels and for fixed labels without a line break.
            string firstLineText = string.Empty;
            string secondLineText = string.Empty;

            TextBlock textBlock = new TextBlock();
            textBlock.HorizontalAlignment = HorizontalAlignment.Center;
            TextBlock sTextBlock = new TextBlock();
            sTextBlock.HorizontalAlignment = HorizontalAlignment.Center;

            // A fixed toolbar label is split on line breaks and keeps the first two non-empty
            // lines. Otherwise the alias or header is split on spaces: the first word goes on line
            // one and the remaining words are joined with no spaces on line two. For example, "A B
            // C" gives "A" and "BC".
            firstLineText = GetTolBarItemName(_item.Name);

            // The alias map is consulted only for names that GetTolBarItemName does not list. For
            // example, mnuSaleSave is in both tables, so its button shows Tol03554 and its alias
            // Str02247 is not used for the label. mnuPOSWindow appears only in the alias map, so
            // its button reads "POS". mnuClose is also missing from GetTolBarItemName, so its
            // button uses the Str04042 alias.
            if (firstLineText == string.Empty)
            {
                // An alias entry holding an empty string counts as absent. LoadToolbarMenuAlias
                // stores such entries for names it has no case for, and those names fall through
                // to the header.
                if (menuItemsALias.ContainsKey(_item.Name) && menuItemsALias[_item.Name] != string.Empty)
                {
                    firstLineText = menuItemsALias[_item.Name];
                }
                else
                {
                    // Header.ToString() is used as the label text, so a non-string header shows
                    // its type name.
                    firstLineText = _item.Header.ToString();
                }

                // Splitting on single spaces keeps empty entries for repeated spaces. They add
                // nothing when concatenated, so "A  B" still gives "A" and "B". A label without
                // spaces stays entirely on the first line.
                string[] strAry = firstLineText.Split(' ');
                for (int i = 0; i < strAry.Length; i++)
                {
                    if (i == 0)
                    {
                        if (strAry.Length == 1)
                        {
                            firstLineText = strAry[i];
                        }
                        else
                        {
                            firstLineText = strAry[i];
                        }
                    }
                    else
                    {
                        secondLineText += strAry[i];
                    }
                }
            }
            else
            {
                // Splitting on both '\r' and '\n' turns a Windows line break into an empty entry
                // between the two parts, and the empty-entry test below skips it. For example,
                // "A\r\nB\r\nC" gives "A" and "B", and "C" is dropped because only two lines are
                // kept.
                string[] strAry = firstLineText.Split('\n', '\r');
                firstLineText = string.Empty;
                for (int i = 0; i < strAry.Length; i++)
                {
                    if (strAry[i].ToString() != string.Empty)
                    {
                        if (firstLineText == string.Empty)
                        {
                            firstLineText = strAry[i];
                        }
                        else if (secondLineText == string.Empty)
                        {
                            secondLineText = strAry[i];
                        }
                    }


                }
            }
            textBlock.Text = firstLineText;
            sTextBlock.Text = secondLineText;

            stackPanel.Children.Add(img);
            stackPanel.Children.Add(textBlock);
            // The second TextBlock joins the panel only when it has text, so one-line labels end
            // up with just the icon and one text block.
            if (secondLineText != string.Empty)
            {
                stackPanel.Children.Add(sTextBlock);
            }              
            btn.Content = stackPanel;
            return btn;
        }

        /// <summary>
        /// Maps a menu item name to its fixed toolbar label from the resources. An unlisted name
        /// returns string.Empty, which CreateToolbarButton takes as the signal to fall back to the
        /// alias map or the menu header. A label returned here may contain line breaks, which
        /// CreateToolbarButton turns into the button's two text lines.
        /// </summary>
        private string GetTolBarItemName(string _sItem)
        {
            string rtn = string.Empty;
            switch (_sItem)
            {
                // Cases match the menu items' x:Name values exactly and case-sensitively. Renaming
                // a menu item without updating this switch makes its button fall back to the alias
                // or header text.
                case "mnuOfficeManage":
                    rtn = J3Main.Properties.Resources.Tol00309;
                    break;
                case "mnuEmployeeManage":
                    rtn = J3Main.Properties.Resources.Tol00777;
                    break;
                case "mnuStoreHouseManage":
                    rtn = J3Main.Properties.Resources.Tol03325;
                    break;
                case "mnuCustomerManage":
                    rtn = J3Main.Properties.Resources.Tol03523;
                    break;
                case "mnuCustomerManage2":
                    rtn = J3Main.Properties.Resources.Tol01491;
                    break;
                // mnuProdManage is the one case here using a Str resource, Str02991, which is also
                // the alias LoadToolbarMenuAlias stores for it. The button label and the alias
                // preview therefore show the same text.
                case "mnuProdManage":
                    rtn = J3Main.Properties.Resources.Str02991;
                    break;
                case "mnuAuthoritySetManage":
                    rtn = J3Main.Properties.Resources.Tol03521;
                    break;
                case "mnuOfficeXProdct":
                    rtn = J3Main.Properties.Resources.Tol01915;
                    break;
                case "mnuOfficeXProdctCategory":
                    rtn = J3Main.Properties.Resources.Tol01909;
                    break;
                case "mnuCustomerXProdct":
                    rtn = J3Main.Properties.Resources.Tol01805;
                    break;
                case "mnuCustomerXProdctCategory":
                    rtn = J3Main.Properties.Resources.Tol01809;
                    break;
                case "mnuStockBeginManage":
                    rtn = J3Main.Properties.Resources.Tol01300;
                    break;
                case "mnuMultiPriceManage":
                    rtn = J3Main.Properties.Resources.Tol01869;
                    break;
                case "mnuEventPriceManage":
                    rtn = J3Main.Properties.Resources.Tol02587;
                    break;
                case "mnuSpecialpriceBuyingManage":
                    rtn = J3Main.Properties.Resources.Tol03524;
                    break;
                case "mnuSpecialpriceSellingManage":
                    rtn = J3Main.Properties.Resources.Tol03525;
                    break;
                case "mnuSpecialpriceProductBuyingManage":
                    rtn = J3Main.Properties.Resources.Tol03532;
                    break;
                case "mnuSpecialpriceProductSellingManage":
                    rtn = J3Main.Properties.Resources.Tol03530;
                    break;
                case "mnuProductCategoryDcManage":
                    rtn = J3Main.Properties.Resources.Tol01933;
                    break;
                case "mnuSpecialDcBuyingManage":
                    rtn = J3Main.Properties.Resources.Tol03529;
                    break;
                case "mnuSpecialDcSellingManage":
                    rtn = J3Main.Properties.Resources.Tol03527;
                    break;
                case "mnuSpecialDcProductBuyingManage":
                    rtn = J3Main.Properties.Resources.Tol03531;
                    break;
                case "mnuSpecialDcProductSellingManage":
                    rtn = J3Main.Properties.Resources.Tol03539;
                    break;
                case "mnuCustPriceCondition":
                    rtn = J3Main.Properties.Resources.Tol02514;
                    break;
                case "mnuBankbookManage":
                    rtn = J3Main.Properties.Resources.Tol02350;
                    break;
                case "mnuCreditCardManage":
                    rtn = J3Main.Properties.Resources.Tol02495;
                    break;
                case "mnuBillnoteManage":
                    rtn = J3Main.Properties.Resources.Tol02409;
                    break;
                case "mnuProjectManage":
                    rtn = J3Main.Properties.Resources.Tol02339;
                    break;
                case "mnuBarCodePrintManage":
                    rtn = J3Main.Properties.Resources.Tol00225;
                    break;
                case "mnuPdaDataSendReceive":
                    rtn = J3Main.Properties.Resources.Tol03541;
                    break;
                case "mnuSecurityManage":
                    rtn = J3Main.Properties.Resources.Tol01012;
                    break;
                case "mnuOptions":
                    rtn = J3Main.Properties.Resources.Tol00340;
                    break;
                case "mnuLoginPasswdChangeWindow":
                    rtn = J3Main.Properties.Resources.Tol00809;
                    break;
                case "mnuLoginOtherID":
                    rtn = J3Main.Properties.Resources.Tol00234;
                    break;

                // This switch and the one in LoadToolbarMenuAlias are separate tables with
                // different resources for many of the same names, such as mnuBuySave. A menu item
                // added to the window needs a case in each table where a label is wanted.
                case "mnuBuyManage":
                    rtn = J3Main.Properties.Resources.Tol03534;
                    break;
                case "mnuBuySave":
                    rtn = J3Main.Properties.Resources.Tol03537;
                    break;
                case "mnuBuyChangePriceWindow":
                    rtn = J3Main.Properties.Resources.Tol03533;
                    break;
                case "mnuPaySave":
                    rtn = J3Main.Properties.Resources.Tol03535;
                    break;
                case "mnuBuyImport":
                    rtn = J3Main.Properties.Resources.Tol03536;
                    break;
                case "mnuBuyTaxManage":
                    rtn = J3Main.Properties.Resources.Tol02446;
                    break;
                case "mnuBuyImmdTaxManage":
                    rtn = J3Main.Properties.Resources.Tol03538;
                    break;
                case "mnuBuyTaxReport":
                    rtn = J3Main.Properties.Resources.Tol03542;
                    break;
                case "mnuTaxReportTotal_Buy":
                    rtn = J3Main.Properties.Resources.Tol06598;
                    break;
                case "mnuBuyTypeReport":
                    rtn = J3Main.Properties.Resources.Tol03547;
                    break;
                case "mnuBuyCustomerLedgerReport":
                    rtn = J3Main.Properties.Resources.Tol03546;
                    break;
                case "mnuBuyCustomerBalanceReport":
                    rtn = J3Main.Properties.Resources.Tol03548;
                    break;
                case "mnuBuyCustomerLedgerInformality":
                    rtn = J3Main.Properties.Resources.Tol03544;
                    break;
                case "mnuBuyAnalysisGraph":
                    rtn = J3Main.Properties.Resources.Tol03545;
                    break;
                case "mnuMonthTermBuyReport":
                    rtn = J3Main.Properties.Resources.Tol03552;
                    break;
                case "mnuBuyProductSetReport":
                    rtn = J3Main.Properties.Resources.Tol03550;
                    break;
                case "mnuPayReport":
                    rtn = J3Main.Properties.Resources.Tol03549;
                    break;
                case "mnuBuyBillnoteReport":
                    rtn = J3Main.Properties.Resources.Tol03553;
                    break;
                case "mnuBankbookTransferSaveUC":
                    rtn = J3Main.Properties.Resources.Tol01536;
                    break;
                case "mnuBankbookTransferAdminSaveUC":
                    rtn = J3Main.Properties.Resources.Tol01510;
                    break;

                case "mnuEstimateSave":
                    rtn = J3Main.Properties.Resources.Tol00252;
                    break;
                case "mnuSaleManage":
                    rtn = J3Main.Properties.Resources.Tol03556;
                    break;
                case "mnuSaleSave":
                    rtn = J3Main.Properties.Resources.Tol03554;
                    break;
                case "mnuSaleChangePriceWindow":
                    rtn = J3Main.Properties.Resources.Tol00371;
                    break;
                case "mnuProductWasteManageUC":
                    rtn = J3Main.Properties.Resources.Tol01934;
                    break;
                case "mnuRecvSave":
                    rtn = J3Main.Properties.Resources.Tol03555;
                    break;
                case "mnuRecvPaySlipManage":
                    rtn = J3Main.Properties.Resources.Tol03201;
                    break;
                case "mnuSaleImport":
                    rtn = J3Main.Properties.Resources.Tol03558;
                    break;
                case "mnuASListSave":
                    rtn = J3Main.Properties.Resources.Tol01464;
                    break;
                case "mnuReceiptPrint":
                    rtn = J3Main.Properties.Resources.Tol01950;
                    break;
                case "mnuBillPrint":
                    rtn = J3Main.Properties.Resources.Tol03559;
                    break;
                case "mnuSaleTaxManage":
                    rtn = J3Main.Properties.Resources.Tol03236;
                    break;
                case "mnuReceiveTaxManage":
                    rtn = J3Main.Properties.Resources.Tol03121;
                    break;
                case "mnuSaleImmdTaxManage":
                    rtn = J3Main.Properties.Resources.Tol03561;
                    break;
                case "mnuSaleTaxReport":
                    rtn = J3Main.Properties.Resources.Tol03562;
                    break;
                case "mnuTaxReportTotal_Sale":
                    rtn = J3Main.Properties.Resources.Tol06608;
                    break;
                case "mnuETaxV3Manage":
                    rtn = J3Main.Properties.Resources.Tol03560;
                    break;
                case "mnuPOSReportWindow":
                    rtn = J3Main.Properties.Resources.Tol03563;
                    break;
                case "mnuPOSCustomerChangeUC":
                    rtn = J3Main.Properties.Resources.Tol00889;
                    break;
                case "mnuSaleTypeReport":
                    rtn = J3Main.Properties.Resources.Tol02174;
                    break;
                case "mnuSaleCustomerLedgerReport":
                    rtn = J3Main.Properties.Resources.Tol03565;
                    break;
                case "mnuSaleCustomerBalanceReport":
                    rtn = J3Main.Properties.Resources.Tol02190;
                    break;
                case "mnuSaleCustomerLedgerInformality":
                    rtn = J3Main.Properties.Resources.Tol03566;
                    break;
                case "mnuSaleAnalysisGraph":
                    rtn = J3Main.Properties.Resources.Tol03567;
                    break;
                case "mnuMonthTermSaleReport":
                    rtn = J3Main.Properties.Resources.Tol02250;
                    break;
                case "mnuProductReleaseReport":
                    rtn = J3Main.Properties.Resources.Tol02304;
                    break;
                case "mnuProductCustomerReport":
                    rtn = J3Main.Properties.Resources.Tol02319;
                    break;
                case "mnuNonDealCustomerReport":
                    rtn = J3Main.Properties.Resources.Tol02264;
                    break;
                case "mnuNonDealProductReport":
                    rtn = J3Main.Properties.Resources.Tol02255;
                    break;
                case "mnuSaleProductSetReport":
                    rtn = J3Main.Properties.Resources.Tol02320;
                    break;
                case "mnuPointReport":
                    rtn = J3Main.Properties.Resources.Tol03568;
                    break;
                case "mnuRecvReport":
                    rtn = J3Main.Properties.Resources.Tol03571;
                    break;
                case "mnuSaleBillnoteReport":
                    rtn = J3Main.Properties.Resources.Tol03569;
                    break;

                case "mnuDailySumReport":
                    rtn = J3Main.Properties.Resources.Tol00676;
                    break;
                case "mnuDailyWeeklyReport":
                    rtn = J3Main.Properties.Resources.Tol01839;
                    break;
                case "mnuFundAccountsReport":
                    rtn = J3Main.Properties.Resources.Tol00794;
                    break;
                case "mnuCashTellerReport":
                    rtn = J3Main.Properties.Resources.Tol03576;
                    break;
                case "mnuBankStatementReport":
                    rtn = J3Main.Properties.Resources.Tol03575;
                    break;
                case "mnuBuySaleCombineReport":
                    rtn = J3Main.Properties.Resources.Tol02136;
                    break;
                case "mnuProfitReport":
                    rtn = J3Main.Properties.Resources.Tol03120;
                    break;
                case "mnuCustLastPriceReport":
                    rtn = J3Main.Properties.Resources.Tol01621;
                    break;

                case "mnuSaleOrderSave":
                    rtn = J3Main.Properties.Resources.Tol03574;
                    break;
                case "mnuSaleOrderImport":
                    rtn = J3Main.Properties.Resources.Tol03581;
                    break;
                case "mnuSaleOrderDaily":
                    rtn = J3Main.Properties.Resources.Tol03579;
                    break;
                case "mnuSaleOrderProduct":
                    rtn = J3Main.Properties.Resources.Tol03578;
                    break;
                case "mnuBuyOrderSave":
                    rtn = J3Main.Properties.Resources.Tol03582;
                    break;
                case "mnuBuyOrderImport":
                    rtn = J3Main.Properties.Resources.Tol03577;
                    break;
                case "mnuBuyOrderDaily":
                    rtn = J3Main.Properties.Resources.Tol03583;
                    break;
                case "mnuBuyOrderProduct":
                    rtn = J3Main.Properties.Resources.Tol03587;
                    break;
                case "mnuOrderBalance":
                    rtn = J3Main.Properties.Resources.Tol03584;
                    break;
                case "mnuSaleOrderRemaining":
                    rtn = J3Main.Properties.Resources.Tol02340;
                    break;
                case "mnuBuyOrderLIstReportUC":
                    rtn = J3Main.Properties.Resources.Tol03585;
                    break;
                case "mnuSaleOrderLIstReportUC":
                    rtn = J3Main.Properties.Resources.Tol03586;
                    break;
                case "mnuOrderBuyReportUC":
                    rtn = J3Main.Properties.Resources.Tol02287;
                    break;
                case "mnuOrderNoticeManageUC":
                    rtn = J3Main.Properties.Resources.Tol01922;
                    break;
                case "mnuBuySaleOrderTypeReportUC_BUY":
                    rtn = J3Main.Properties.Resources.Tol03592;
                    break;
                case "mnuBuySaleOrderTypeReportUC_SALE":
                    rtn = J3Main.Properties.Resources.Tol03590;
                    break;

                case "mnuStockMove":
                    rtn = J3Main.Properties.Resources.Tol03588;
                    break;
                case "mnuStockMovePlan":
                    rtn = J3Main.Properties.Resources.Tol03591;
                    break;
                case "mnuStockMoveImport":
                    rtn = J3Main.Properties.Resources.Tol01067;
                    break;
                case "mnuStockMoveReceipt":
                    rtn = J3Main.Properties.Resources.Tol03594;
                    break;
                case "mnuStockCheck":
                    rtn = J3Main.Properties.Resources.Tol03593;
                    break;
                case "mnuStockCheckImport":
                    rtn = J3Main.Properties.Resources.Tol09003;
                    break;
                case "mnuStockDaily":
                    rtn = J3Main.Properties.Resources.Tol01425;
                    break;
                case "mnuStockFinal":
                    rtn = J3Main.Properties.Resources.Tol01385;
                    break;
                case "mnuStockToday":
                    rtn = J3Main.Properties.Resources.Tol01451;
                    break;
                case "mnuProductIO":
                    rtn = J3Main.Properties.Resources.Tol01303;
                    break;
                case "mnuStockSafe":
                    rtn = J3Main.Properties.Resources.Tol03595;
                    break;

                case "mnuAcntManage":
                    rtn = J3Main.Properties.Resources.Tol03598;
                    break;
                case "mnuAcntYearlyBs":
                    rtn = J3Main.Properties.Resources.Tol01190;
                    break;
                case "mnuAcntYearlyIs":
                    rtn = J3Main.Properties.Resources.Tol01219;
                    break;
                case "mnuAcntYearlyCust":
                    rtn = J3Main.Properties.Resources.Tol03596;
                    break;
                case "mnuAcntBoltup":
                    rtn = J3Main.Properties.Resources.Tol01108;
                    break;
                case "mnuAcntBookManage":
                    rtn = J3Main.Properties.Resources.Tol01129;
                    break;
                case "mnuAcntBookSave":
                    rtn = J3Main.Properties.Resources.Tol01145;
                    break;
                case "mnuAcntBookImport":
                    rtn = J3Main.Properties.Resources.Tol00682;
                    break;
                case "mnuAcntDailyBalanceSheet":
                    rtn = J3Main.Properties.Resources.Tol01161;
                    break;
                case "mnuAcntMonthlyBalanceSheet":
                    rtn = J3Main.Properties.Resources.Tol01162;
                    break;
                case "mnuAcntAccountLedger":
                    rtn = J3Main.Properties.Resources.Tol01094;
                    break;
                case "mnuAcntCustomerLedger":
                    rtn = J3Main.Properties.Resources.Tol01152;
                    break;
                case "mnuAcntGeneralLedger":
                    rtn = J3Main.Properties.Resources.Tol01176;
                    break;
                case "mnuAcntCashTeller":
                    rtn = J3Main.Properties.Resources.Tol01151;
                    break;
                case "mnuAcntTotalTrialBalance":
                    rtn = J3Main.Properties.Resources.Tol01182;
                    break;
                case "mnuAcntBalanceSheet":
                    rtn = J3Main.Properties.Resources.Tol01101;
                    break;
                case "mnuAcntIncomeStatement":
                    rtn = J3Main.Properties.Resources.Tol01184;
                    break;
                case "mnuBankAccountLink":
                    rtn = J3Main.Properties.Resources.Tol01477;
                    break;
                case "mnuCashBookSave":
                    rtn = J3Main.Properties.Resources.Tol01277;
                    break;

                case "mnuSendMessage":
                    rtn = J3Main.Properties.Resources.Tol00045;
                    break;
                case "mnuSchedules":
                    rtn = J3Main.Properties.Resources.Tol03601;
                    break;
                case "mnuDataRepair":
                    rtn = J3Main.Properties.Resources.Tol01327;
                    break;
                case "mnuClosingBooks":
                    rtn = J3Main.Properties.Resources.Tol00186;
                    break;
                case "mnuDataBoltUp":
                    rtn = J3Main.Properties.Resources.Tol03602;
                    break;
                case "mnuProfitCalc":
                    rtn = J3Main.Properties.Resources.Tol03106;
                    break;
                case "mnuDataClear":
                    rtn = J3Main.Properties.Resources.Tol01283;
                    break;
                case "mnuDataClearPart":
                    rtn = J3Main.Properties.Resources.Tol03603;
                    break;
                case "mnuEditedLog":
                    rtn = J3Main.Properties.Resources.Tol00750;
                    break;
                case "mnuDataBackUp":
                    rtn = J3Main.Properties.Resources.Tol03604;
                    break;
                case "mnuDataRestore":
                    rtn = J3Main.Properties.Resources.Tol03613;
                    break;
                case "mnuOffLine":
                    rtn = J3Main.Properties.Resources.Tol03616;
                    break;
                case "mnuOffLineStart":
                    rtn = J3Main.Properties.Resources.Tol03612;
                    break;
                case "mnuNewVerUpdate":
                    rtn = J3Main.Properties.Resources.Tol03614;
                    break;
                case "mnuRequest":
                    rtn = J3Main.Properties.Resources.Tol03611;
                    break;
                case "mnuUseAfter":
                    rtn = J3Main.Properties.Resources.Tol03615;
                    break;
                case "mnuHomepage":
                    rtn = J3Main.Properties.Resources.Tol03617;
                    break;
                case "mnuAsFileUpload":
                    rtn = J3Main.Properties.Resources.Tol03619;
                    break;

                case "mnuWelrarioNoticeBoardManage":
                    rtn = J3Main.Properties.Resources.Tol03279;
                    break;
                case "mnuShopMallManageUC":
                    rtn = J3Main.Properties.Resources.Tol01803;
                    break;
                case "mnuOpenMarketLiteManage":
                    rtn = J3Main.Properties.Resources.Tol03649;
                    break;
                case "mnuSLinkerProdcutManage":
                    rtn = J3Main.Properties.Resources.Tol02991;
                    break;
                case "mnuSLinkerOrderManage":
                    rtn = J3Main.Properties.Resources.Tol03274;
                    break;

                case "mnuRegRoot":
                    rtn = J3Main.Properties.Resources.Tol03208;
                    break;
                case "mnuRegBaseWindow":
                    rtn = J3Main.Properties.Resources.Tol03618;
                    break;
                case "mnuRegNetWorkWindow":
                    rtn = J3Main.Properties.Resources.Tol03624;
                    break;
                case "mnuRegNetWorkManageWindow":
                    rtn = J3Main.Properties.Resources.Tol03623;
                    break;
                case "mnuRegPdaWindow":
                    rtn = J3Main.Properties.Resources.Tol03621;
                    break;
                case "mnuRegPosWindow":
                    rtn = J3Main.Properties.Resources.Tol03625;
                    break;
                case "mnuRegAcntWindow":
                    rtn = J3Main.Properties.Resources.Tol03622;
                    break;
            }
            // Reached with string.Empty for any name without a case, including mnuClose, mnuRemote
            // and mnuPOSWindow.
            return rtn;
        }


        private void ShowToolbarButton(string[] _showItemList)
        {
        }

        /// <summary>
        /// ToolbarMenu에 메뉴항목들에 대한 이름들을 Dictionary에 등록할때 사용하는 메서드. (user.cfg의 ToolbarMenu_ShowItems에 들어갈 이름의 미리보기 용도.)
        /// </summary>
        /// <param name="_items"></param>
        private void LoadToolbarMenuAlias(ItemCollection _items)
        {
            // Walks a menu level recursively and records one alias per visible leaf MenuItem in
            // menuItemsALias. The map is later handed to MainToolbarCustomWindow and consulted by
            // CreateToolbarButton.
            MenuItem item = null;
            // The foreach casts every element to Control, so a non-Control entry in the collection
            // would throw. Separators pass the cast but are not MenuItems, so the `as` test below
            // skips them.
            foreach (Control control in _items)
            {
                item = control as MenuItem;
                // Only visible leaf items are registered, so hidden menus get no alias.
                if (item != null && control.Visibility == System.Windows.Visibility.Visible)
                {
                    if (item.HasItems)
                    {
                        // A visible parent passes only its own children down. Parents themselves
                        // never get an alias, and a hidden parent's whole subtree is skipped even
                        // if its children are marked visible.
                        LoadToolbarMenuAlias(item.Items);
                    }
                    else
                    {
                        string toolbarMenuName = string.Empty;
                        // Labels in this switch come from Str resources, while GetTolBarItemName
                        // uses mostly Tol resources for the same names. The two lookups are
                        // independent, so changing one never changes the other.
                        switch (item.Name)
                        {
                            case "mnuOfficeManage":
                                toolbarMenuName = J3Main.Properties.Resources.Str01333;
                                break;
                            case "mnuEmployeeManage":
                                toolbarMenuName = J3Main.Properties.Resources.Str06552;
                                break;
                            case "mnuStoreHouseManage":
                                toolbarMenuName = J3Main.Properties.Resources.Str06553;
                                break;


                            case "mnuCustomerManage":
                                toolbarMenuName = J3Main.Properties.Resources.Str00705;
                                break;
                            

                            case "mnuProdManage":
                                toolbarMenuName = J3Main.Properties.Resources.Str02991;
                                break;

                            case "mnuCustomerXProdct":
                                toolbarMenuName = J3Main.Properties.Resources.Str06554;
                                break;
                            case "mnuCustomerXProdctCategory":
                                toolbarMenuName = J3Main.Properties.Resources.Str06555;
                                break;
                            case "mnuStockBeginManage":
                                toolbarMenuName = J3Main.Properties.Resources.Str01342;
                                break;
                            case "mnuMultiPriceManage":
                                toolbarMenuName = J3Main.Properties.Resources.Str00944;
                                break;
                            case "mnuProductCategoryDcManage":
                                toolbarMenuName = J3Main.Properties.Resources.Str06557;
                                break;

                            case "mnuAuthoritySetManage":
                                toolbarMenuName = J3Main.Properties.Resources.Str00776;
                                break;
                            case "mnuSpecialpriceBuyingManage":
                                toolbarMenuName = J3Main.Properties.Resources.Str06556;
                                break;
                            case "mnuSpecialpriceSellingManage":
                                toolbarMenuName = J3Main.Properties.Resources.Str06558;
                                break;
                            case "mnuSpecialpriceProductBuyingManage":
                                toolbarMenuName = J3Main.Properties.Resources.Str06586;
                                break;
                            case "mnuSpecialpriceProductSellingManage":
                                toolbarMenuName = J3Main.Properties.Resources.Str06587;
                                break;
                            case "mnuSpecialDcBuyingManage":
                                toolbarMenuName = J3Main.Properties.Resources.Str06593;
                                break;
                            case "mnuSpecialDcSellingManage":
                                toolbarMenuName = J3Main.Properties.Resources.Str06590;
                                break;
                            case "mnuSpecialDcProductBuyingManage":
                                toolbarMenuName = J3Main.Properties.Resources.Str06597;
                                break;
                            case "mnuSpecialDcProductSellingManage":
                                toolbarMenuName = J3Main.Properties.Resources.Str06594;
                                break;
                            case "mnuBankbookManage":
                                toolbarMenuName = J3Main.Properties.Resources.Str06591;
                                break;
                            case "mnuCreditCardManage":
                                toolbarMenuName = J3Main.Properties.Resources.Str02436;
                                break;

                            case "mnuLoginPasswdChangeWindow":
                                toolbarMenuName = J3Main.Properties.Resources.Str06595;
                                break;

                            case "mnuBuyManage":
                                toolbarMenuName = J3Main.Properties.Resources.Str03907;
                                break;
                            case "mnuBuySave":
                                toolbarMenuName = J3Main.Properties.Resources.Str05528;
                                break;
                            case "mnuPaySave":
                                toolbarMenuName = J3Main.Properties.Resources.Str00749;
                                break;
                            case "mnuBuyOrderSave":
                                toolbarMenuName = J3Main.Properties.Resources.Str06592;
                                break;
                            
                            case "mnuBuyTaxManage":
                                toolbarMenuName = J3Main.Properties.Resources.Str06600;
                                break;
                            case "mnuBuyImmdTaxManage":
                                toolbarMenuName = J3Main.Properties.Resources.Str06599;
                                break;
                            case "mnuBuyTaxReport":
                                toolbarMenuName = J3Main.Properties.Resources.Str06596;
                                break;
                            case "mnuTaxReportTotal_Buy":
                                toolbarMenuName = J3Main.Properties.Resources.Str06598;
                                break;
                            case "mnuBuyCustomerLedgerReport":
                                toolbarMenuName = J3Main.Properties.Resources.Str06601;
                                break;
                            case "mnuBuyCustomerBalanceReport":
                                toolbarMenuName = J3Main.Properties.Resources.Str06588;
                                break;
                            case "mnuBuyCustomerLedgerInformality":
                                toolbarMenuName = J3Main.Properties.Resources.Str06589;
                                break;
                            case "mnuBuyAnalysisGraph":
                                toolbarMenuName = J3Main.Properties.Resources.Str06603;
                                break;
                            case "mnuBuyBillnoteReport":
                                toolbarMenuName = J3Main.Properties.Resources.Str06606;
                                break;
                            
                            case "mnuBankbookTransferSaveUC":
                                toolbarMenuName = J3Main.Properties.Resources.Str06605;
                                break;
                            case "mnuBankbookTransferAdminSaveUC":
                                toolbarMenuName = J3Main.Properties.Resources.Str06604;
                                break;




                            case "mnuEstimateSave":
                                toolbarMenuName = J3Main.Properties.Resources.Str00211;
                                break;
                            case "mnuSaleManage":
                                toolbarMenuName = J3Main.Properties.Resources.Str00005;
                                break;
                            case "mnuSaleSave":
                                toolbarMenuName = J3Main.Properties.Resources.Str02247;
                                break;
                            case "mnuRecvSave":
                                toolbarMenuName = J3Main.Properties.Resources.Str00744;
                                break;
                            case "mnuSaleOrderSave":
                                toolbarMenuName = J3Main.Properties.Resources.Str06612;
                                break;
                            case "mnuOrderBalance":
                                toolbarMenuName = J3Main.Properties.Resources.Str06607;
                                break;
                            case "mnuSaleOrderRemaining":
                                toolbarMenuName = J3Main.Properties.Resources.Str06602;
                                break;

                            case "mnuReceiptPrint":
                                toolbarMenuName = J3Main.Properties.Resources.Str01969;
                                break;

                            case "mnuBillPrint":
                                toolbarMenuName = J3Main.Properties.Resources.Str00011;
                                break;
                            case "mnuSaleTaxManage":
                                toolbarMenuName = J3Main.Properties.Resources.Str06609;
                                break;
                            case "mnuSaleImmdTaxManage":
                                toolbarMenuName = J3Main.Properties.Resources.Str06611;
                                break;
                            case "mnuSaleTaxReport":
                                toolbarMenuName = J3Main.Properties.Resources.Str06610;
                                break;
                            case "mnuTaxReportTotal_Sale":
                                toolbarMenuName = J3Main.Properties.Resources.Str06608;
                                break;
                            case "mnuPOSWindow":
                                // A literal rather than a resource, so the POS alias reads the
                                // same in every language, and the POS toolbar button shows it as a
                                // single line.
                                toolbarMenuName = "POS";
                                break;
                            case "mnuSaleCustomerLedgerReport":
                                toolbarMenuName = J3Main.Properties.Resources.Str06613;
                                break;
                            case "mnuSaleCustomerBalanceReport":
                                toolbarMenuName = J3Main.Properties.Resources.Str06621;
                                break;
                            case "mnuSaleCustomerLedgerInformality":
                                toolbarMenuName = J3Main.Properties.Resources.Str06620;
                                break;
                            case "mnuSaleAnalysisGraph":
                                toolbarMenuName = J3Main.Properties.Resources.Str06615;
                                break;

                            case "mnuSaleBillnoteReport":
                                toolbarMenuName = J3Main.Properties.Resources.Str06622;
                                break;
                            case "mnuPointReport":
                                toolbarMenuName = J3Main.Properties.Resources.Str06614;
                                break;

                            case "mnuStockMove":
                                toolbarMenuName = J3Main.Properties.Resources.Str03840;
                                break;
                            case "mnuStockMovePlan":
                                toolbarMenuName = J3Main.Properties.Resources.Str06616;
                                break;
                            case "mnuStockCheck":
                                toolbarMenuName = J3Main.Properties.Resources.Str01352;
                                break;
                            case "mnuStockDaily":
                                toolbarMenuName = J3Main.Properties.Resources.Str06617;
                                break;
                            case "mnuStockFinal":
                                toolbarMenuName = J3Main.Properties.Resources.Str01364;
                                break;
                            case "mnuProductIO":
                                toolbarMenuName = J3Main.Properties.Resources.Str06618;
                                // Once set, isCheckingLicenseUserCount is reset only when
                                // CheckLicenseUserCount returns true, so after a failed check no
                                // later reconnect reaches the license check again.
                                break;
                            case "mnuStockSafe":
                                toolbarMenuName = J3Main.Properties.Resources.Str06619;
                                break;

                            case "mnuAcntManage":
                                toolbarMenuName = J3Main.Properties.Resources.Str00800;
                                break;
                            case "mnuAcntBookManage":
                                toolbarMenuName = J3Main.Properties.Resources.Str01147;
                                break;
                            case "mnuAcntBookSave":
                                toolbarMenuName = J3Main.Properties.Resources.Str06623;
                                break;
                            
                            case "mnuAcntTotalTrialBalance":
                                toolbarMenuName = J3Main.Properties.Resources.Str06624;
                                break;

                            case "mnuCashBookSave":
                                toolbarMenuName = J3Main.Properties.Resources.Str03739;
                                break;
                            case "mnuSendMessage":
                                toolbarMenuName = J3Main.Properties.Resources.Str00045;
                                break;
                            case "mnuSchedules":
                                toolbarMenuName = J3Main.Properties.Resources.Str06570;
                                break;
                            case "mnuDataRepair":
                                toolbarMenuName = J3Main.Properties.Resources.Str06573;
                                break;

                                //기타
                            case "mnuClose":
                                // mnuClose is left out of the tree view but still gets an alias
                                // here. CreateToolbarButton also gives it a dedicated icon, so it
                                // can appear as a toolbar button.
                                toolbarMenuName = J3Main.Properties.Resources.Str04042;
                                break;
                            case "mnuDailySumReport":
                                toolbarMenuName = J3Main.Properties.Resources.Str00676;
                                break;

                            case "mnuOfficeXProdctCategory":
                                toolbarMenuName = J3Main.Properties.Resources.Str06572;
                                break;
                            case "mnuSaleOrderImport":
                                toolbarMenuName = J3Main.Properties.Resources.Str06577;
                                break;


                        }

                        // Dictionary.Add throws on a duplicate name, so a second load without
                        // clearing menuItemsALias fails. Names without a case map to an empty
                        // string, which CreateToolbarButton treats as no alias.
                        menuItemsALias.Add(item.Name, toolbarMenuName);
                    }
                }
            }
        }
        #endregion

        #region ===== Menu =====
        /// <param name="_items">초기시작=this.mainMenu.Items</param>
        /// <param name="_parentItem">초기시작=this.mainMenu</param>
        private void SetMenuItemsAuth(ItemCollection _items, object _parentItem)
        {
            
        }
        #endregion



        #region ===== MDI Control =====
        /// <summary>
        /// 화면에 포함된 컨트롤들이 렌더링이 다 끝나는 이벤트.
        /// </summary>
        /// <hdate>2014-04-08</hdate>
        private void DoWindowContentRendered()
        {
        }

        /// <summary>
        /// 프로그램 종료 이벤트
        /// </summary>
        /// <hdate>2014-04-08</hdate>
        public bool DoWindowClosing()
        {
            // Saving the expander state here pairs with the read in LoadTreeViewMenu, which
            // defaults to "True".
            m_cfgForm.SetValue("expLeftMenu.IsExpanded", expLeftMenu.IsExpanded.ToString());
            

            // Always returns true in this body, so Window_Closing never cancels. The setting
            // written above is therefore saved on every close, before the window goes away.
            return true;
        }

        /// <summary>
        /// Delegates to CloseAllWindows and discards its bool. If a document panel refuses to
        /// close, the remaining panels and windows stay open and the caller is not told. Windows
        /// tagged "MsgBackupWindow" are kept open in either case.
        /// </summary>
        private void CloseWindowsFromBackupWindow()
        {
            CloseAllWindows();
        }

        private bool CloseAllWindows()
        {
            // Stops at the first document panel whose close is refused and returns false. In that
            // case the panels closed so far stay closed and no other window is touched.
            foreach (BaseLayoutItem item in dockManager.GetItems())
            {
                // GetItems returns every layout item, including groups and non-document panels.
                // Only DocumentPanel instances are closed here, and the other items are left in
                // the layout.
                var DocPanel = item as DocumentPanel;
                if (DocPanel != null)
                {
                    if (!dockManager.DockController.Close(DocPanel))
                    {
                        return false;
                    }
                }                
            }

            // Closes every other window except those tagged "MsgBackupWindow". A null Tag closes
            // the window, and the second null check is always true.
            foreach (Window childForm in Application.Current.Windows)
            {
                // Compares by type, so any other PmbMainWindow instance is kept as well.
                if (childForm.GetType() != this.GetType())
                    if (childForm.Tag == null)
                        childForm.Close();
                    else if(childForm.Tag !=null && (childForm.Tag.ToString() != "MsgBackupWindow"))
                        childForm.Close();
            }

            // True only once every document panel has agreed to close and the pass over the other
            // windows has finished.
            return true;
        }
        #endregion
        /// <summary>
        /// Goes through the one-argument MdiChildShow, which disallows multiple instances. A second
        /// click therefore activates the existing "PmbEmployeesManageUC_&lt;Name&gt;" tab, and the
        /// new control created here is discarded.
        /// </summary>
        private void mnuPmbBaseManage_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon frm = new PmbEmployeesManageUC();
            MdiChildShow(frm);
        }

        private void ShowLoadingDialog()
        {
           
        }

       
        /// <summary>
        /// ※ 사용 중단 되었으니, ControlsUtil.PerformClick()을 사용해주세요.
        /// </summary>
        [Obsolete("사용 중단 되었으니, ControlsUtil.PerformClick()을 사용해주세요.")]
        private void PerformClick(MenuItem _mnu)
        {
            // Raises only the routed Click event and ignores the item's Visibility. A caller must
            // check visibility itself, as MenuClickByName does before its own click.
            _mnu.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
        }
        
        #region ===== TabControl Manage =====
        /// <summary>
        /// Overloads close any existing loading dialog before showing a new one, so only one
        /// LoadingDialog is live at a time.
        /// </summary>
        public MdiChildCommon MdiChildShow(MdiChildCommon _control)
        {
            // Dev Express 에서 위치 원할하지 않게 그려지는 부분이 있어서, 임시 코드
            if (LoadingDialog != null)
            
                LoadingDialog.Close();

            //로딩 팝업창 표시
            ShowLoadingDialog();
            //차일드폼 보여주기.
            return MdiChildShow(_control, false, false);
        }

        /// <summary>
        /// Same flow as the single-argument overload, but the caller chooses _allowMultiInstance.
        /// With true, the existing-panel lookup is skipped and each call adds another panel for the
        /// control.
        /// </summary>
        public MdiChildCommon MdiChildShow(MdiChildCommon _control, bool _allowMultiInstance)
        {
            // Dev Express 에서 위치 원할하지 않게 그려지는 부분이 있어서, 임시 코드
            if (LoadingDialog != null)
            
                LoadingDialog.Close();

            ShowLoadingDialog();
            //차일드폼 보여주기.
            return MdiChildShow(_control, _allowMultiInstance, false);
        }

        /// <summary>
        /// 차일드 폼을 보여준다.
        /// </summary>
        /// <param name="_control">차일드폼</param>
        /// <param name="_allowMultiInstance">다른폼에서도 차일드폼을 새로 띄울 수 있다.</param>
        /// <param name="_isInsertTab">현재 선택된 탭 다음 위치에 차일드폼을 넣는다.</param>
        public MdiChildCommon MdiChildShow(MdiChildCommon _control, bool _allowMultiInstance, bool _isInsertTab)
        {
            // Everything from choosing the group to activating the panel sits in one try block. A
            // failure at any step is reported through GMod.ExceptionCommon rather than propagated
            // to the menu handler that called this.
            try
            {
                DocumentGroup docGroup = null;
                // The panel key is "<TypeName>_<Name>", for example "PmbEmployeesManageUC_" when
                // Name is empty. GetPanelByTagName and MdiChildClose build the same key, so
                // single-instance lookup depends on these two parts staying identical.
                string controlKeyName = string.Format("{0}_{1}", _control.GetType().Name, _control.Name);


                //분리창 제거
                if (dockManager.DecomposedItems.Count > 0)
                {
                    dockManager.DecomposedItems.Clear();
                }

                //도킹매니저내에 활성화된 DocumentPanel이 있으면 해당그룹을 구해둠.
                if (dockManager.LayoutRoot.HasVisibleItems)
                {
                    try
                    {
                        // With no active item, the base group is looked up by name. That lookup
                        // returns null if no group with that name is in the layout, and the
                        // creation step below handles that case.
                        if (dockManager.DockController.ActiveItem == null)
                        {
                            docGroup = dockManager.GetItem("BaseDocumentGroup") as DocumentGroup;
                        }
                        else
                        {
                            // The cast throws if the active item's parent is not a DocumentGroup.
                            // The catch then falls back to the base group by name.
                            docGroup = (DocumentGroup)dockManager.DockController.ActiveItem.Parent;

                        }
                    }
                    catch
                    {
                        docGroup = dockManager.GetItem("BaseDocumentGroup") as DocumentGroup;
                    }
                }

                // A null here means no visible items, or no base group was found. A new group
                // named "BaseDocumentGroup" is created so that later fallback lookups by that name
                // succeed.
                if (docGroup == null)
                {
                    docGroup = new DocumentGroup();
                    docGroup.Name = "BaseDocumentGroup";
                    // The cache and close-button modes apply only to a group created here. A group
                    // reached through the active item or by name keeps whatever settings it
                    // already has.
                    docGroup.TabContentCacheMode = DevExpress.Xpf.Core.TabContentCacheMode.CacheTabsOnSelecting;
                    docGroup.ClosePageButtonShowMode = ClosePageButtonShowMode.InActiveTabPageAndTabControlHeader;
                    dockManager.LayoutRoot.Add(docGroup);
                }

                //다중화면허용이 아니라면 이미 오픈된 폼이 있으면 그곳을 리턴.
                if (!_allowMultiInstance)
                {
                    // When multiple instances are not allowed, the existing panel is reused and
                    // the new _control is discarded. The caller then gets the already open
                    // instance, not the object it passed in.
                    DocumentPanel ucHost = dockManager.GetItem(controlKeyName) as DocumentPanel;
                    if (ucHost != null)
                    {
                        dockManager.DockController.Activate(ucHost);
                        // The loading dialog opened by the outer overloads is also closed on this
                        // early return, where an existing panel is reused.
                        if (LoadingDialog != null)
                            LoadingDialog.Close();                                 
                        return ucHost.Content as MdiChildCommon;
                    }
                }

                DocumentPanel dp = new DocumentPanel();
                dp.Content = _control;
                dp.Name = controlKeyName;                
                // The caption is copied from Title once, when the panel is created. A later change
                // to the control's Title is not reflected on the tab by this method.
                dp.Caption = _control.Title;
                if (!_isInsertTab)
                {
                    // Without insertion, the panel becomes the last tab of the chosen group, which
                    // is either the active item's group or the base group.
                    docGroup.Add(dp);
                }
                else
                {                    
                    // Inserts right after the selected tab. With SelectedTabIndex = 2, the new
                    // panel lands at index 3.
                    docGroup.Insert(docGroup.SelectedTabIndex + 1,dp);
                    
                }
                // SetPanel runs after the panel joins a group and before activation.
                _control.SetPanel(dp, this);

                // Activating the new panel makes it the dock controller's active item. The next
                // MdiChildShow call therefore places its panel in this panel's group.
                dockManager.DockController.Activate(dp);

                

            }
            catch (Exception ex)
            {
                // On any exception, the unopened _control is still returned, so callers cannot
                // tell success from failure by the return value.
                GMod.ExceptionCommon(ex, true);
            }

            // On success this is the same object that was placed in the new panel. Only the
            // single-instance reuse path returns a different object.
            return _control;
        }

        /// <summary>
        /// 메뉴 항목 이름으로 메뉴 항목을 실행함 - 클릭시 처리와 동일함
        /// </summary>
        /// <param name="_menuName"></param>
        public void MenuClickByName(string _menuName)
        {
            // FindName searches this window's name scope, so only named menu items declared with
            // this window resolve. Any other name, or an element that is not a MenuItem, yields
            // null.
            var mnu = this.FindName(_menuName) as MenuItem;
            
            if (mnu == null)
            {
                // The message shows Str06580 with the unknown name on the next line, then the
                // method returns without clicking anything.
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str06580 + "\n" + _menuName);
                return;
            }
            // Hidden, meaning unauthorized, menus are silently ignored. Only an unknown name shows
            // a message.
            if (mnu.Visibility != System.Windows.Visibility.Visible)
                return;

            ControlsUtil.PerformClick(mnu);
        }

        public MdiChildCommon GetPanelByTagName(MdiChildCommon _newUC, bool _bAct = true)
        {
            // Builds the same "<TypeName>_<Name>" key as MdiChildShow. The passed object serves
            // only as a source of that key, so a fresh instance of the same type and Name finds
            // the already open panel.
            return GetPanelByTagName(string.Format("{0}_{1}", _newUC.GetType().Name, _newUC.Name), _bAct);
        }
        /// <summary>
        /// ucKeyName에 해당하는 컨트롤 찾아 옴.
        /// </summary>
        /// <param name="_sControlKeyName"></param>
        /// <param name="_bAct"></param>
        /// <returns></returns>
        public MdiChildCommon GetPanelByTagName(string _sControlKeyName, bool _bAct = true)
        {
            MdiChildCommon rtn = null;
            // The lookup is by the panel's Name. An item with that name that is not a
            // DocumentPanel gives null through the `as` cast, and null is returned.
            DocumentPanel ucHost = dockManager.GetItem(_sControlKeyName) as DocumentPanel;
            if (ucHost != null)
            {
                // Activation is the default. MdiChildClose passes false so the lookup does not
                // bring the tab forward.
                if (_bAct)
                    dockManager.DockController.Activate(ucHost);

                // Uses Control, while MdiChildShow returns Content. Both are expected to hold the
                // same MdiChildCommon.
                rtn = (MdiChildCommon)ucHost.Control;
            
            }
            else
            { 
                rtn = null;
            }

            return rtn;
        }

        public void MdiChildClose(MdiChildCommon _newUC)
        {
            // The key is derived the same way as in MdiChildShow. A control whose Name differs
            // from the open one's, even of the same type, closes nothing.
            MdiChildClose(string.Format("{0}_{1}", _newUC.GetType().Name, _newUC.Name));
        }

        public void MdiChildClose(string _ucKeyName)
        {
            MdiChildCommon frm = GetPanelByTagName(_ucKeyName, false);

            // Closing goes through the child so its own close logic runs. The activate flag is
            // false, so a tab being closed is not brought to the front first.
            if(frm != null)
                frm.Close();
        }
        #endregion




        /// <summary>
        /// 일정관리
        /// </summary>
        private void CheckSchedules()
        {
            // Queries today's relevant schedule rows for the logged-in user and shows them in
            // TodaySchedulesWindow, but only if there are rows and that window agrees to be shown.
            string sql = string.Empty;
            DataTable drs = null;

            // The WHERE clause takes rows dated today or with cycle above 0, assigned to this user
            // or unassigned within this office or office 0, and not hidden. The second start_date
            // test with cycle = 0 adds nothing beyond the first.
            sql = " SELECT * FROM schedules";
            sql += string.Format(" WHERE ((start_date = '{0:yyyy-MM-dd}'", DateTime.Today.ToString("yyyy-MM-dd"));
            sql += " OR cycle > 0)";

            sql += string.Format(" OR (start_date = '{0:yyyy-MM-dd}' AND cycle = 0 ))", DateTime.Today.ToString("yyyy-MM-dd"));
            // The user and office codes are written into the SQL text as numbers. For example,
            // user 7 in office 3 produces "charge_code = 7 OR ( charge_code = 0 AND (ocode = 3 OR
            // ocode = 0))", which admits the user's own rows plus unassigned rows of office 3 or
            // office 0.
            sql += " AND (charge_code = " + GVar.LoginUser.UserCode.ToString() + " OR ( charge_code = 0 AND (ocode = " + GVar.LoginUser.OfficeCode.ToString() + " OR ocode = 0)))";
            sql += " AND hidden = 0";
            // Office 0 rows sort before the user's office, and within an office unassigned rows
            // (charge_code 0) come before assigned ones, each ordered by start date and time.
            sql += " ORDER BY ocode, charge_code, start_date, start_time";
            // start_date is compared as a 'yyyy-MM-dd' string, and the date is preformatted with
            // ToString, so the {0:yyyy-MM-dd} format specifier receives a string and passes it
            // through unchanged. For example, today becomes '2024-03-05'.
            try
            {
                // A query failure is reported through GMod.ExceptionCommon, and the method returns
                // before any dialog is created. drs is only read after a successful fetch.
                drs = GVar.Db.GetDataTable(sql);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
                return;
            }

            // The dialog opens only when rows exist and the window itself reports that it needs to
            // show. An empty result never creates the window.
            if (drs.Rows.Count > 0)
            {
                TodaySchedulesWindow frm = new TodaySchedulesWindow();
                // The table is handed over through the public field before GetIsNeedShow is
                // called, so that call already sees the fetched rows.
                frm.m_SchedulesTable = drs;

                if (frm.GetIsNeedShow())
                {
                    // Window.GetWindow on a window returns that window itself, so the schedule
                    // dialog is owned by this main window. ShowDialog then blocks until it is
                    // closed.
                    frm.Owner = Window.GetWindow(this);
                    frm.ShowDialog();
                }
            }
        }

        #region ===== 왼쪽 메뉴 트리뷰 =====
        /// <summary>
        /// 트리뷰에 메뉴 구성 채우기
        /// </summary>
        private void LoadTreeViewMenu()
        {
            // Any stored value other than the exact string "True" collapses the left pane. A
            // missing key defaults to "True", so a new user starts with the pane expanded. The
            // value written on closing comes from bool.ToString, which gives "True" or "False".
            expLeftMenu.IsExpanded = m_cfgForm.GetValue("expLeftMenu.IsExpanded", "True") == "True";

            //트리뷰가 매칭되는 메뉴를 검색하기 위해 메뉴의 Name값을 트리뷰의 Tag값으로 설정함
            CopyMenuToTreeView(mainMenu.Items, null);

            //각 트리뷰 항목의 숨김여부 - 사용자 설정에 따라 숨김
            SetTreeViewItemsCustomHidden();
        }
        /// <summary>
        /// Recursively copies a menu level into the tree. A null parent means the new nodes go
        /// straight into trvMenu as top-level items, and otherwise they go under _parentTrvItem.
        /// </summary>
        private void CopyMenuToTreeView(ItemCollection _items, TreeViewItem _parentTrvItem)
        {
            MenuItem mnu;
            // Items are enumerated as object and filtered with `as`, so separators and other
            // non-MenuItem entries are silently skipped instead of throwing.
            foreach(var ctrl in _items)
            {
                mnu = ctrl as MenuItem;
                // Only visible menu items are copied, so this must run after SetAuthority has
                // hidden unauthorized items. mnuClose is always left out of the tree.
                if(mnu != null && mnu.Visibility == System.Windows.Visibility.Visible && mnu.Name != "mnuClose") 
                {
                    // The node is added before its children are copied. The emptiness test below
                    // can only judge it after the recursive call has filled it.
                    var trvMnu = CreateTreeViewItem(mnu);
                    if(_parentTrvItem == null)
                        trvMenu.Items.Add(trvMnu);
                    else
                        _parentTrvItem.Items.Add(trvMnu);

                    if (mnu.HasItems)
                    {
                        CopyMenuToTreeView(mnu.Items, trvMnu);

                        //하부 메뉴가 없으면 지워줌.
                        if (!trvMnu.HasItems)
                        {
                            // A submenu whose children were all filtered out leaves no folder
                            // node. For example, a parent holding only mnuClose, or only hidden
                            // items, is removed again from whichever collection it was added to.
                            if (_parentTrvItem == null)
                                trvMenu.Items.Remove(trvMnu);
                            else
                                _parentTrvItem.Items.Remove(trvMnu);
                        }
                        else
                        {
                            // Restoring IsExpanded happens before the handlers are attached. The
                            // Expanded and Collapsed handlers also ignore events until loading
                            // finishes, so this restore is not saved back.
                            trvMnu.IsExpanded = m_cfgForm.GetValue(trvMnu.Name + "_IsExpanded_", "False") == "True";
                            trvMnu.Expanded += treeViewItem_Expanded;
                            trvMnu.Collapsed += treeViewItem_Collapsed;
                        }
                    }
                    else
                    {
                        // Only leaf items get click handling. Tag carries the menu name that
                        // FindName resolves on click.
                        trvMnu.MouseLeftButtonUp += treeViewItem_MouseLeftButtonUp;
                    }
                }
            }
        }
        /// <summary>
        ///     트리뷰메뉴 항목 생성하기.
        /// </summary>
        /// <param name="_menu"></param>
        /// <returns></returns>
        private TreeViewItem CreateTreeViewItem(MenuItem _menu)
        {
            // The node name is "trv" plus the menu name, and every stored tree setting is keyed by
            // it. For example, mnuSaleSave becomes "trvmnuSaleSave", its expansion key is
            // "trvmnuSaleSave_IsExpanded_", and that name is what the hidden-items list must
            // contain.
            var rtnTrv = new TreeViewItem() { Name = "trv" + _menu.Name };
            var sp = new StackPanel();
            sp.Orientation = System.Windows.Controls.Orientation.Horizontal;

            //이미지
            Image img = null;
            Uri imgSource = null;
            // Parents always get the closed-folder icon, even when the menu item has an icon of
            // its own. Only leaf items use or replace their menu icon.
            if(_menu.HasItems)
                imgSource = new Uri("/Images/폴더_닫힘_16.png", UriKind.Relative);                
            else if (_menu.Icon == null)
            {
                // A header match selects this icon, so renaming the header changes the picture.
                if (_menu.Header.ToString() == "★원격지원")
                {
                    imgSource = new Uri(@"/Images/원격지원_16.png", UriKind.Relative);
                }
                else
                {
                    imgSource = new Uri(@"/Images/메뉴1_16.png", UriKind.Relative);
                }
            }
            else
            {
                // Expects Icon to be an Image. Any other icon type leaves tempRes null, so the
                // BitmapFrame access below cannot run.
                var tempRes = _menu.Icon as System.Windows.Controls.Image;
                // Rebuilds the icon URI from the decoder's string form, which assumes the menu
                // icon is an Image whose Source is a BitmapFrame.
                imgSource = new Uri(((BitmapFrame)tempRes.Source).Decoder.ToString());                
            }

            if(imgSource != null)
            {
                img = new Image();
                // The tree icon is always shown at 16x16, whatever the source bitmap's pixel size.
                img.Source = new BitmapImage(imgSource);
                img.Width = 16;
                img.Height = 16;
            }

            //텍스트
            var lbl = new Label();
            // The Label receives the menu's Header object as is, so a string header shows the same
            // text as the menu item.
            lbl.Content = _menu.Header;

            if(img != null)        //이미지가 없는 것도 있네..
                sp.Children.Add(img);
            sp.Children.Add(lbl);

            rtnTrv.Header = sp;
            rtnTrv.Tag = _menu.Name;

            return rtnTrv;
        }

        /// <summary>
        /// 설정에 저장된 숨김여부 데이터에 의해 메뉴항목의 숨김 여부 설정
        /// </summary>
        private void SetTreeViewItemsCustomHidden()
        {
            // The setting is a comma-separated list of tree item names, for example
            // "trvmnuSaleSave,trvmnuBuySave". Entries must match exactly: a space after the comma
            // would make " trvmnuBuySave" match nothing.
            string hiddenItems = m_cfgForm.GetValue("TreeViewMenu_HiddenItems", string.Empty);
            // Before loading finishes, an empty setting means nothing to hide, so the pass is
            // skipped. After loading it still runs, so items hidden earlier are shown again when
            // the list is cleared.
            if (hiddenItems == string.Empty && !m_isFinishLoadedEvent)
            {
                return;
            }
            // Splitting an empty string gives one empty entry, which matches no item name, so
            // every item is set visible.
            string[] arHidden = hiddenItems.Split(',');

            // Starts at the top-level nodes of trvMenu, and the overload below descends into every
            // level from there.
            SetTreeViewItemsCustomHidden(trvMenu.Items, arHidden);
        }

        /// <summary>
        /// Applies the hidden flag to every node at every depth. Each node is set hidden when its
        /// name is listed and visible otherwise, so removing a name from the list shows that node
        /// again on the next pass.
        /// </summary>
        private void SetTreeViewItemsCustomHidden(ItemCollection _parentItems, string[] _hiddenItems)
        {
            // Children are handled before their parent, so each child's state is set before the
            // parent's own.
            foreach (TreeViewItem item in _parentItems)
            {
                // Recursion happens first, so a parent's own hidden state is applied after all of
                // its descendants have been processed.
                if (item.HasItems)
                    SetTreeViewItemsCustomHidden(item.Items, _hiddenItems);

                // Matches on the generated TreeViewItem name "trv" + menu name, not on the Tag
                // that holds the menu name.
                if(_hiddenItems.Contains(item.Name))
                    SetTreeViewItemHidden(item, true);
                else 
                    SetTreeViewItemHidden(item, false);
            }
        }

        void SetTreeViewItemHidden(TreeViewItem _item, bool _isHidden)
        {
        }
        #endregion

        #region ===== Event =====
        public PmbMainWindow()
        {
            // InitializeComponent creates the named XAML elements that the rest of this class
            // uses, such as mainMenu, trvMenu, expLeftMenu, mainToolBar and dockManager. It must
            // run before any of them is touched.
            InitializeComponent();

            //화면상에 보이는 alt로 단축키 만드는 문자열 없애려면 이걸 써줘야함. 이전버전에 하던방식대로 구성.
            EventManager.RegisterClassHandler(typeof(UIElement), AccessKeyManager.AccessKeyPressedEvent, new AccessKeyPressedEventHandler(OnAccessKeyPressed));
            // The config object must exist before Loaded, because DoWindowLoaded and the tree code
            // read it right away.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
        }

        private static void OnAccessKeyPressed(object sender, AccessKeyPressedEventArgs e)
        {
            // Swallows access-key presses made without Alt that have no scope or target. This
            // keeps plain letter keys from firing menu access keys. It is registered for all
            // UIElements, not just this window.
            if (!e.Handled && e.Scope == null && e.Target == null && (Keyboard.Modifiers & ModifierKeys.Alt) != ModifierKeys.Alt)
            {
                // For example, pressing "S" alone in an area with no access-key scope is swallowed
                // here, while Alt+S passes the modifier test and is left to the menu's normal
                // access-key handling.
                e.Target = null;
                e.Handled = true;
            }
        }
        bool m_isFinishLoadedEvent = false;
        /// <summary>
        /// Static, so one loading dialog reference is shared by every PmbMainWindow instance and is
        /// reachable from other code. The MdiChildShow overloads close it before showing a screen
        /// and again when an existing panel is reused.
        /// </summary>
        public static WaitDialog LoadingDialog = null;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            // The splash screen is closed before building menus, so it does not remain over the
            // window.
            if(DevExpress.Xpf.Core.DXSplashScreen.IsActive) DevExpress.Xpf.Core.DXSplashScreen.Close();

            // Builds theme, menus, tree and dock customisation in the fixed order described on
            // DoWindowLoaded. Expansion changes made while this runs are not saved, because the
            // loaded flag is still false.
            DoWindowLoaded();

            // Set only after DoWindowLoaded, which both SaveTreeViewItemExpanded and
            // SetTreeViewItemsCustomHidden rely on to tell initial setup from user actions.
            m_isFinishLoadedEvent = true;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // ContentRendered fires after the window's content has first been rendered, which is
            // later than Loaded.
            DoWindowContentRendered();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling is driven only by DoWindowClosing's return value. When it returns true
            // the close proceeds with no further work in this handler.
            if (!DoWindowClosing())
            {
                e.Cancel = true;
                return;
            }
           
        }

        private void Window_Activated(object sender, EventArgs e)
        {
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        private void dockManager_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void dockManager_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// The tunnelling preview event reaches the toolbar before its buttons, so a right-click
        /// anywhere on the toolbar opens the customisation dialog modally. It receives the config,
        /// the full menu, the current toolbar items and the alias map. e.Handled is not set, so the
        /// press continues to route after the dialog closes.
        /// </summary>
        private void mainToolBar_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            //툴바에 있는 메뉴들만 따로 보여지도록
            if (new MainToolbarCustomWindow(m_cfgForm, mainMenu.Items, mainToolBar.Items, menuItemsALias)
            {
                Owner = this,
                CallerHandler = new SaveWindowDelegate(this.SaveWindowHandler)
            }.ShowDialog() == true)
            {
                // The toolbar is rebuilt only when the dialog returns true, and also from
                // SaveWindowHandler when the dialog saves through its callback.
                LoadToolbarMenu();
                // Refresh makes the toolbar re-read its item collection after LoadToolbarMenu, so
                // the new layout shows without reopening the window.
                mainToolBar.Items.Refresh();
            }
        }

        /// <summary>
        /// Matches the SaveWindowDelegate signature. Both arguments are ignored, and any save from
        /// the dialog simply rebuilds and refreshes the toolbar.
        /// </summary>
        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            LoadToolbarMenu();
            mainToolBar.Items.Refresh();
        }

        #region ===== 왼쪽 메뉴 트리뷰 =====
        /// <summary>
        /// Attached only to leaf nodes in CopyMenuToTreeView. A single mouse-up on a leaf therefore
        /// runs the matching menu item's Click handlers as if it had been chosen from the main
        /// menu.
        /// </summary>
        private void treeViewItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
           
            TreeViewItem item = sender as TreeViewItem;
            if (item == null) return;
            // Folder nodes are ignored, so a click on a parent only expands or collapses it and
            // never fires a menu action.
            if (item.HasItems) return;

            //메뉴항목 찾기
            var meun = this.FindName(item.Tag.ToString()) as MenuItem;
            // The Tag holds the MenuItem name, set in CreateTreeViewItem. The click is raised
            // directly, which bypasses the Visibility check in MenuClickByName.
            if (meun == null) return;

            // Raising Click on the found MenuItem runs the same handlers the main menu uses, such
            // as mnuPmbBaseManage_Click, so tree and menu share one code path for opening screens.
            meun.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
        }
        private void treeViewItem_Expanded(object sender, RoutedEventArgs e)
        {
            // Expanded is a bubbling event. Expanding a child node also runs this handler on each
            // ancestor that has it attached, and sender is then that ancestor.
            SaveTreeViewItemExpanded(sender as TreeViewItem);
        }
        private void treeViewItem_Collapsed(object sender, RoutedEventArgs e)
        {
            SaveTreeViewItemExpanded(sender as TreeViewItem);
        }
        /// <summary>
        /// Each call saves only the sender's own current state. When a child's event bubbles up,
        /// the ancestors simply rewrite the value they already hold, for example "True" for an open
        /// parent.
        /// </summary>
        private void SaveTreeViewItemExpanded(TreeViewItem item)
        {
            if (item == null) return;
            //초기에 발생하는 이벤트들 제거
            if (!m_isFinishLoadedEvent) return;

            
            // Written as "True" or "False" under "<treeItemName>_IsExpanded_". CopyMenuToTreeView
            // reads the same key back with a "False" default, so a node never toggled starts
            // collapsed.
            m_cfgForm.SetValue(item.Name + "_IsExpanded_", item.IsExpanded.ToString());
        }
        private void btnMenuOption_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns a nullable bool. Both false and null, such as closing the dialog
            // with the window button, leave the tree untouched.
            if (new MainTreeViewOptionWindow(m_cfgForm, trvMenu)
            {
                Owner = this
            }.ShowDialog() != true) return;

            // Hidden state is reapplied only on OK, because the option window edits the same
            // config.
            SetTreeViewItemsCustomHidden();
        }

        private void chkHiddenMenuView_Click(object sender, RoutedEventArgs e)
        {
            // This runs after loading, so m_isFinishLoadedEvent is true and the hidden-items pass
            // runs even when the stored list is empty, showing every node again.
            SetTreeViewItemsCustomHidden();
        }
        #endregion
        #endregion
    }
}

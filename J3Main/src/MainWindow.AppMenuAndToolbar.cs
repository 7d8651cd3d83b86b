/*
 * Sets up the main window's menus, title bar, logo and toolbar. InitAppMenu shows or collapses
 * menu items based on PC and database configuration flags, the login user and the database account
 * name. SetAuthority then narrows visibility by permission for users who are not admins.
 * LoadToolbarMenu reads a semicolon-separated list of button tokens from the form configuration,
 * writing a default list on first use, clears the toolbar and rebuilds it by searching the menu
 * tree for each token. Because only menu items that are currently Visible become buttons, menu
 * visibility must be settled before the toolbar is built. The logo image and the logo background
 * colour are loaded separately, from configuration and from the offices table.
 */
using System;
using System.IO;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.Properties;

namespace J3Main
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// 앱 메뉴 초기화 함수(메인어플 전용)
        /// </summary>
        private void InitAppMenu()
        {
            // A stored value of "0", which is also the default when the key is absent, shows the
            // buy and sale management menus; any other value collapses both.
            if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
            {
                this.mnuBuyManage.Visibility = Visibility.Visible;
                this.mnuSaleManage.Visibility = Visibility.Visible;
            }
            else
            {
                this.mnuBuyManage.Visibility = Visibility.Collapsed;
                this.mnuSaleManage.Visibility = Visibility.Collapsed;
            }

            // 서버등록메뉴 숨김
            this.mnuRegBaseWindow.Visibility = Visibility.Collapsed;
            // These server registration menus and their separators are collapsed unconditionally,
            // while the POS registration menu is forced visible just below.
            this.sep_RegBase.Visibility = Visibility.Collapsed;
            this.mnuRegNetWorkWindow.Visibility = Visibility.Collapsed;
            this.mnuRegNetWorkManageWindow.Visibility = Visibility.Collapsed;
            this.sep_RegNetWork.Visibility = Visibility.Collapsed;
            this.mnuRegPdaWindow.Visibility = Visibility.Collapsed;
            this.sep_RegPda.Visibility = Visibility.Collapsed;

            // POS 서버 등록 메뉴 무조건 보이기
            this.mnuRegPosWindow.Visibility = Visibility.Visible;

            this.mnuDataRestore.Visibility = Visibility.Collapsed;
            this.mnuAsFileUpload.Visibility = Visibility.Collapsed;
            this.sep_AsFileUpload.Visibility = Visibility.Collapsed;

            // The addon checks here only ever set items Visible, so when a flag is false those
            // items keep whatever visibility they had before this method ran.
            if (GVar.ConfigDB.AddonWeblink == true)
            {
                // 은행계좌입금등록(거래) 메뉴
                this.mnuBankbookTransferSaveUC.Visibility = Visibility.Visible;
                // The admin variant of the bankbook transfer menu needs both the addon flag and an
                // admin login.
                if (GVar.LoginUser.IsAdmin == true)
                {
                    this.mnuBankbookTransferAdminSaveUC.Visibility = Visibility.Visible;
                }

                // 거래처별 거래이력 조회 메뉴
                this.mnuDistributionHistoryReport.Visibility = Visibility.Visible;

                // 매출월별집계표 리포트 메뉴
                this.mnuSaleMonthlyReport.Visibility = Visibility.Visible;
            }

            // The second customer menu is shown and all six Excel import menus are collapsed
            // together under this addon.
            if (GVar.ConfigDB.AddonToolSmart == true)
            {
                this.mnuCustomerManage2.Visibility = Visibility.Visible;

                this.mnuBuyImport.Visibility = Visibility.Collapsed;
                this.mnuSaleImport.Visibility = Visibility.Collapsed;
                this.mnuSaleOrderImport.Visibility = Visibility.Collapsed;
                this.mnuBuyOrderImport.Visibility = Visibility.Collapsed;
                this.mnuStockMoveImport.Visibility = Visibility.Collapsed;
                this.mnuAcntBookImport.Visibility = Visibility.Collapsed;
            }

            // 매출등급별거래현황 보고서 리포트 메뉴
            if (GVar.ConfigDB.AddonWeblink == true)
            {
                this.stSaleOrderTypeReportUC.Visibility = Visibility.Visible;
                this.mnuBuySaleOrderTypeReportUC_BUY.Visibility = Visibility.Visible;
                this.mnuBuySaleOrderTypeReportUC_SALE.Visibility = Visibility.Visible;
            }

            // Matching is an exact string compare on the database account name, so each account
            // that should see the menu must appear in the list; "user_dev" appears in both lists.
            if (GVar.Db.DbUser == "user_a01" || GVar.Db.DbUser == "user_a02" ||
                GVar.Db.DbUser == "user_dev" || GVar.Db.DbUser == "user_a03")
            {
                // 특정 계정에서만 보이게 함
                this.mnuProdQuick.Visibility = Visibility.Visible;
            }

            if (GVar.Db.DbUser == "user_b01" || GVar.Db.DbUser == "user_b02" ||
                GVar.Db.DbUser == "user_dev" || GVar.Db.DbUser == "user_b03")
            {
                this.mnuCustom14596Report.Visibility = Visibility.Visible;
            }

            // This is the only branch in the method that hides the data-clear menu, and it applies
            // only to this one account.
            if (GVar.Db.DbUser == "user_main")
            {
                // 데이터초기화 메뉴 감추기
                this.mnuDataClear.Visibility = Visibility.Collapsed;
            }

            // Both receivable/payment import menus depend on the same AddonRecvExcel flag.
            if (GVar.ConfigDB.AddonRecvExcel == true)
            {
                this.mnuRecvPayImport.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonRecvExcel == true)
            {
                this.mnuRecvPayImport2.Visibility = Visibility.Visible;
            }

            // 오픈마트매출등록 메뉴는 특정 계정에서만 보임
            if (GVar.Db.DbUser == "user_c01" || GVar.Db.DbUser == "user_c02" ||
                GVar.Db.DbUser == "user_c03")
            {
                this.mnuOpenMarketSaleImport.Visibility = Visibility.Visible;
            }

            // This needs both the addon and office code 1; other offices keep the item's prior
            // visibility.
            if (GVar.ConfigDB.AddonOneFood == true && GVar.LoginUser.OfficeCode == 1)
                this.mnuOfficeXProdctFee.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Removes the pin-tab command, matched by its item name, from the DevExpress dock
        /// manager's context menus.
        /// </summary>
        private void CustomDockLayoutManager()
        {
            /// DockLayoutManager 탭 고정(TabPinning) 메뉴 제거
            dockManager.ContextMenuCustomizations.Add(new DevExpress.Xpf.Bars.RemoveBarItemAndLinkAction() { ItemName = "MenuItemPinTab" });
        }

        /// <summary>
        /// 사용자 로고 변경
        /// </summary>
        private void LoadUserLogoImage()
        {
            // The last applied path is cached in imgLogo.Tag, so an unchanged setting skips
            // reloading. On the first call Tag is null and counts as empty, so an empty configured
            // path returns early without assigning any image.
            string logoFilePath = m_cfgForm.GetValue("메인창_아이콘경로", string.Empty);
            string tempValue = imgLogo.Tag == null ? string.Empty : imgLogo.Tag.ToString();

            if (logoFilePath == tempValue)
            {
                //변경된 사항이 없으면 pass
                return;
            }

            // Tag keeps the configured path, not the fallback path, so later calls compare against
            // the configuration value.
            imgLogo.Tag = logoFilePath;
            // An empty path or a file that does not exist falls back to the bundled default logo
            // resource.
            if (logoFilePath == string.Empty || !File.Exists(logoFilePath))
            {
                logoFilePath = @"/Images/galbelio_로고_32.png";
            }

            BitmapImage myBitmapImage = new BitmapImage();

            try
            {
                myBitmapImage.BeginInit();
                // RelativeOrAbsolute lets one code path accept both an absolute file path and the
                // relative resource path of the default image.
                myBitmapImage.UriSource = new Uri(logoFilePath, UriKind.RelativeOrAbsolute);
                myBitmapImage.EndInit();
                // Freezing makes the bitmap read-only and shareable across threads.
                myBitmapImage.Freeze();
                imgLogo.Source = myBitmapImage;
            }
            catch (Exception)
            {
                //설정이 손상될 경우, 원상복가 시켜줌
                System.Windows.MessageBox.Show(Properties.Resources.Str06584);
                // If a file exists but cannot be loaded, the default logo is used. Tag still holds
                // the failing path, so the next call with the same setting returns early instead
                // of retrying.
                myBitmapImage = null;
                myBitmapImage = new BitmapImage();
                logoFilePath = @"/Images/galbelio_로고_32.png";
                myBitmapImage.BeginInit();
                myBitmapImage.UriSource = new Uri(logoFilePath, UriKind.RelativeOrAbsolute);
                myBitmapImage.EndInit();
                myBitmapImage.Freeze();
                imgLogo.Source = myBitmapImage;
            }
        }

        /// <summary>
        /// 타이틀바 설정
        /// </summary>
        private void SetTitle()
        {
            // Each optional part (PDA, POS, 64-bit suffix) stays an empty string when it does not
            // apply. The parts are then passed in the order name, version, PDA, POS, OS to the
            // resource format string.
            string appVer = GVar.AppVer;
            string name = GMod.GetApplicationProductName();

            string pda = string.Empty;
            // The PDA text is included only when the licence count is positive.
            if (GVar.License.PdaLicenseNum > 0)
            {
                // PDA 라이선스 : #대 
                pda += string.Format( Properties.Resources.Str06563, GVar.License.PdaLicenseNum);
            }

            string pos = string.Empty;
            if (Settings.Default.OpenSeeIDUse == true)
            {
                // Type 1 selects one POS label and any other type selects the other; neither is
                // added unless OpenSeeIDUse is true.
                if (Settings.Default.OpenSeeIDType == 1)
                {
                    pos += Properties.Resources.Str06562;
                }
                else
                {
                    pos += Properties.Resources.Str06566;
                }
            }

            string OSName = MyPC.GetOSName(GVar.MyPC.OS);
            /// OS명 예) Microsoft Windows 10 Enterprise 64비트
            if (GVar.MyPC.Is64bitOS == true)
            {
                OSName += Properties.Resources.Str06567;
            }

            this.Title = string.Format(Properties.Resources.Str06585, 
                name, appVer, pda, pos, OSName);
        }

        /// <summary>
        /// 각 메뉴별로 사용자 권한을 확인하여, 해당 메뉴의 visible 상태를 결정한다.
        /// 사용자가 어드민 또는 오피스관리자인 경우는 처리하지 않음.
        /// </summary>
        private void SetAuthority()
        {
            // Admins and office admins skip permission filtering and keep the visibility set by
            // InitAppMenu.
            if (GVar.LoginUser.IsAdminOrOfficeAdmin)
                return;

            // Admin 계정 외에는 모두 권한 체크를 해야 하므로, 권한 체크를 전체 메뉴에 적용한다.
            SetMenuItemsAuth(mainMenu.Items, mainMenu);
        }


        /// <summary>
        /// 로고 소속별 색상 변경
        /// </summary>
        private void LoadOfficeLogoColor()
        {

            string sql = string.Empty;
            sql = " SELECT color_code ";
            sql += " FROM offices ";
            // Reads the colour code of the login user's office, looked up by its numeric office
            // code.
            sql += string.Format(" WHERE code = {0} ", GVar.LoginUser.OfficeCode);

            DataTable dt = GVar.Db.GetDataTable(sql, true, false);

            // A null table or no matching row falls back to LightSkyBlue.
            if (dt != null && dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["color_code"].ToString() == "0")
                {
                    spLogo.Background = System.Windows.Media.Brushes.LightSkyBlue;
                }
                else
                {
                    // The column must hold a boxed 32-bit int for this cast. BitConverter uses
                    // machine byte order; on little-endian 0x112233FF gives bytes FF,33,22,11, so
                    // A=FF, R=33, G=22, B=11, i.e. #FF332211.
                    byte[] colorCode = BitConverter.GetBytes((int)dt.Rows[0]["color_code"]);
                    System.Windows.Media.Color color = new System.Windows.Media.Color();
                    color.A = colorCode[0];
                    color.R = colorCode[1];
                    color.G = colorCode[2];
                    color.B = colorCode[3];
                    // Color.ToString yields "#AARRGGBB", so opaque white also falls back to
                    // LightSkyBlue.
                    if (color.ToString().Equals("#FFFFFFFF"))
                    {
                        spLogo.Background = System.Windows.Media.Brushes.LightSkyBlue;
                    }
                    else
                    {
                        System.Windows.Media.Brush brush = new System.Windows.Media.SolidColorBrush(color);
                        spLogo.Background = brush;
                    }
                }

            }
            else
            {
                spLogo.Background = System.Windows.Media.Brushes.LightSkyBlue;
            }

        }

        /// <summary>
        /// 툴바메뉴 구성 로딩
        /// </summary>
        private void LoadToolbarMenu()
        {
            // 툴바 메뉴 표시 리스트 (';'로 Seperator 구분)
            string showItems = m_cfgForm.GetValue("ToolbarMenu_ShowItems", string.Empty);

            // 메뉴 별칭 리스트를 로딩
            if (menuItemsALias.Count <= 0)
            {
                // The alias dictionary is filled from the menu tree only once, while it is still
                // empty.
                LoadToolbarMenuAlias(mainMenu.Items);
            }

            // With no saved setting, the default list is built, trimmed and saved back, so later
            // loads read it from configuration.
            if (showItems.Length <= 0)
            {
                // 처음 로그인 했을 때 config 세팅 값이 없는 경우 기본적으로 보여줄 아이템들 설정 
                showItems = MakeDefaultShowItemList();
                // Drops a single trailing ';' if the last character is one, e.g. "a;b;" becomes
                // "a;b". The default list is never empty, so the Substring calls stay in range.
                showItems = showItems.Substring(0, showItems.Length - 1) + showItems.Substring(showItems.Length - 1, 1).Replace(";", "");
                m_cfgForm.SetValue("ToolbarMenu_ShowItems", showItems);
            }

            // RemoveEmptyEntries discards empty segments such as those produced by ";;".
            string[] yestArr = showItems.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

            // Clearing first lets this method be called again without duplicating buttons.
            if (mainToolBar.Items.Count > 0)
                mainToolBar.Items.Clear();

            /// 툴바 버튼을 제작하여 표시한다
            for (int i = 0; i < yestArr.Length; i++)
            {
                // Buttons are added in the order of the saved tokens, and each token triggers a
                // search of the whole menu tree.
                MakeToolbarButton(mainMenu.Items, yestArr[i]);
            }

            /// 표시가 활성화된 툴바 버튼을 보여준다
            ShowToolbarButton(yestArr);
        }

        /// <summary>
        /// 최초 설정 시 보여줄 아이템 설정1
        /// </summary>
        /// <returns></returns>
        public string MakeDefaultShowItemList()
        {
            // Tokens have the form "btn" plus a menu item's Name, with "separator" marking group
            // breaks, e.g. "btnmnuCustomerManage;btnmnuProdManage;separator;...". The final token
            // has no trailing ';'.
            string items = string.Empty;

            // 1번 라인
            items = "btn" + this.mnuCustomerManage.Name + ";btn" + this.mnuProdManage.Name + ";" + "separator;";
            // 2번 라인 
            items += "btn" + this.mnuBuyManage.Name + ";btn" + this.mnuBuySave.Name + ";btn" + this.mnuSaleManage.Name + ";btn" + this.mnuSaleSave.Name + ";btn" + this.mnuPOSWindow.Name + ";separator;btn" + this.mnuAcntBookSave.Name + ";btn" + this.mnuCashBookSave.Name + ";separator;";
            // 3번 라인
            items += "btn" + this.mnuSaleCustomerLedgerReport.Name + ";btn" + this.mnuStockDaily.Name + ";btn" + this.mnuDailySumReport.Name + ";btn" + this.mnuSaleAnalysisGraph.Name + ";separator;";
            // 4번 라인
            items += "btn" + this.mnuSchedules.Name + ";btn" + this.mnuSendMessage.Name + ";btn" + this.mnuVideoLecture.Name + ";separator;btn" + this.mnuClose.Name;

            return items;
        }

        /// <summary>
        /// 툴바 버튼 생성 함수
        /// </summary>
        /// <param name="_items">메뉴 아이템</param>
        /// <param name="_btnName">생성할 툴바 버튼 명</param>
        private void MakeToolbarButton(ItemCollection _items, string _btnName)
        {
            // Depth-first search of the menu tree for the leaf whose "btn"+Name equals the token;
            // a "separator" token is handled before any search.
            MenuItem main_item = null;

            // 라인을 구분짓는 separator 면 separator 생성 후 return
            if (_btnName == "separator")
            {
                Separator separator = new Separator();
                // The separator is a 1-pixel grey bar as tall as the toolbar.
                separator.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(112, 112, 112));
                separator.Width = 1;
                separator.Height = mainToolBar.Height;
                mainToolBar.Items.Add(separator);
                return;
            }

            // Entries that are not MenuItems, such as menu separators, are ignored by the cast.
            foreach (object _tempItems in _items)
            {
                main_item = _tempItems as MenuItem;
                if (main_item != null)
                {
                    // Visible 속성은 권한별로 설정된다. 유의하여 개발할 것.
                    if ( ((System.Windows.FrameworkElement)_tempItems).Visibility == Visibility.Visible)
                    {
                        // Items that have children are only searched through, never turned into
                        // buttons. A collapsed parent hides its whole subtree from the toolbar.
                        if (main_item.HasItems == true)
                        {
                            MakeToolbarButton(main_item.Items, _btnName);
                        }
                        else if ("btn" + main_item.Name == _btnName)
                        {
                            Button btn = CreateToolbarButton(main_item);
                            mainToolBar.Items.Add(btn);
                            // Every toolbar button shares one click handler; CreateToolbarButton
                            // copies the menu item's Tag onto the button.
                            btn.Click += MainToolBarItem_Click;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 툴바 버튼 생성
        /// </summary>
        /// <param name="_item">메뉴 아이템</param>
        /// <returns>생성된 버튼</returns>
        private Button CreateToolbarButton(MenuItem _item)
        {
            Button btn = new Button();
            // The button name follows the same token format, so it lines up with the saved
            // configuration entries.
            btn.Name = "btn" + _item.Name;
            btn.Tag = _item.Tag;

            // ToolbarMenu용 이미지는 별도로 만들어서 제공한다.
            System.Windows.Controls.StackPanel panel = new System.Windows.Controls.StackPanel();
            string fileName = string.Empty;
            string dirName = string.Empty;
            if (_item.Icon != null)
            {
                ImageSource imgSource = ((System.Windows.Controls.Image)_item.Icon).Source;
                // The icon is cast to Image and its source URI is split on '/'. The last segment
                // is the file name and the one before it is the folder; any folder other than
                // "Images" is kept as a subfolder.
                string[] iconTag = ((System.Windows.Controls.Image)_item.Icon).Source.ToString().Split('/');

                fileName = iconTag[iconTag.Length - 1];

                // 이미지 경로가 Images 폴더가 아닌 경우 처리함,,,(파일명과 하위 폴더명을 추출함)
                if (iconTag[iconTag.Length - 2] != "Images")
                {
                    dirName = iconTag[iconTag.Length - 2];
                }

                // Toolbar는 기본 32x32 크기이다. 16을 32로 바꾸는 작업 추가.
            }
            if (fileName != string.Empty)
            {
                // Every "16" in the file name becomes "32", e.g. "order_16.png" in subfolder
                // "Sales" gives "/Images/Sales/order_32.png".
                fileName = fileName.Replace("16", "32");
            }

            // 설정된 경로의 파일이 없는 경우 Default 이미지 적용
            Uri _imgPath = null;
            System.Windows.Controls.Image btnImg = null;

            // 이미지 경로가 Images 폴더가 아닌 경우 처리함
            if (fileName != string.Empty)
            {
                if (dirName != string.Empty)
                {
                    dirName = "/Images/" + dirName + "/";
                    _imgPath = new Uri(dirName + fileName, UriKind.Relative);
                }
                else
                {
                    _imgPath = new Uri("/Images/" + fileName, UriKind.Relative);
                }
            }

            btnImg = new System.Windows.Controls.Image();
            // A menu item without an icon gets the generic 32-pixel menu image.
            if (_imgPath != null)
            {
                btnImg.Source = new BitmapImage(_imgPath);
            }
            else
            {
                // Default 이미지
                btnImg.Source = new BitmapImage(new Uri("/Images/메뉴1_32.png", UriKind.Relative));
            }

            // The close and remote-support buttons always use their own images, overriding any
            // derived icon.
            if (_item.Name == "mnuClose")
            {
                // 종료 메뉴 Default 이미지
                btnImg.Source = new BitmapImage(new Uri("/Images/종료_32.png", UriKind.Relative));
            }

            if (_item.Name == "mnuRemote")
            {
                // 원격지원 메뉴 Default 이미지
                btnImg.Source = new BitmapImage(new Uri("/Images/원격지원_32.png", UriKind.Relative));
            }

            btnImg.VerticalAlignment = VerticalAlignment.Center;
            btnImg.Width = 32;
            btnImg.Height = 32;

            string btnText = string.Empty;
            string btnText2 = string.Empty;
            TextBlock textBlock1 = new TextBlock();
            textBlock1.HorizontalAlignment = HorizontalAlignment.Center;
            TextBlock textBlock2 = new TextBlock();
            textBlock2.HorizontalAlignment = HorizontalAlignment.Center;

            // Text from GetTolBarItemName is split on line breaks below. Otherwise the alias
            // dictionary entry is used if it is non-empty, and the menu Header is used last.
            btnText = GetTolBarItemName(_item.Name);
            if (btnText == string.Empty) 
            {
                if (menuItemsALias.ContainsKey(_item.Name) && menuItemsALias[_item.Name] != string.Empty)
                {
                    // 사전 정보에 해당 버튼 명에 대한 별칭 정보가 있는 경우
                    btnText = menuItemsALias[_item.Name];
                }
                else
                {
                    btnText = _item.Header.ToString();
                }

                // 텍스트 공백 구분으로 2줄 표현 가능
                string[] tempStr = btnText.Split(' ');
                for (int i = 0; i < tempStr.Length; i++)
                {
                    if (i == 0)
                    {
                        // 단일 텍스트 처리도 txt1 으로 함
                        if (tempStr.Length == 1)
                        {
                            btnText = tempStr[i];
                        }
                        else
                        {
                            btnText = tempStr[i];
                        }
                    }
                    else
                    {
                        // 2번째 텍스트는 구분자 없이 이어붙임
                        btnText2 += tempStr[i];
                    }
                }
            }
            else
            {
                // 버튼 텍스트에 개행처리가 되어 있는 경우(자세한 사항은 LoadToolbarMenuAlias 부분 코멘트 참조)
                string[] tempStr = btnText.Split(new char[] { '\r', '\n' } );
                btnText = string.Empty;
                for (int i = 0; i < tempStr.Length; i++)
                {
                    if (tempStr[i].ToString() != string.Empty)
                    {
                        if (btnText == string.Empty)
                        {
                            btnText = tempStr[i];
                        }
                        else if (btnText2 == string.Empty)
                        {
                            btnText2 = tempStr[i];
                        }
                    }
                }
            }

            textBlock1.Text = btnText;
            textBlock2.Text = btnText2;

            panel.Children.Add(btnImg);
            panel.Children.Add(textBlock1);
            // The second TextBlock is added only when it has text, so single-line buttons carry no
            // empty row.
            if (btnText2 != string.Empty)
            {
                panel.Children.Add(textBlock2);
            }

            btn.Content = panel;

            return btn;
        }
    }
}

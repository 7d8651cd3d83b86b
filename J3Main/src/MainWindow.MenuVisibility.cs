/*
 * Builds the main window's tree-view copies of menu items, marks the ones a user chose to hide,
 * and polls a remote board count on a timer to pop up a notice window. It also decides which menus
 * are shown or enabled from add-on flags, tenant database users, the login office and
 * authorization checks, and once a day moves pending customer points in the database.
 * CreateTreeViewItem gives every tree item a header made of a StackPanel holding an optional Image
 * and a Label; SetTreeViewItemHidden relies on that shape to find the label it recolors and tags.
 * The timer handler stops the timer while it works and restarts it afterwards, so ticks never
 * overlap. calcSavePoint uses a stored date as a once-a-day guard and puts the old date back when
 * an update fails, so the next call retries.
 */
namespace J3Main
{
    using MjWpfForms;
    using System;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Mirrors one menu item as a tree item: Name is "trv" plus the menu name, Tag is the bare
        /// menu name, and the header is a horizontal panel with a 16x16 icon and a label showing
        /// the same Header object. The icon depends on the item: any item with children gets the
        /// folder image, a leaf with no icon gets one of two fixed images chosen by its header
        /// text, and a leaf with an icon reuses that icon's image source.
        /// </summary>
        private TreeViewItem CreateTreeViewItem(MenuItem _menu)
        {
            var trvMenuItem = new TreeViewItem { Name = "trv" + _menu.Name };

            var pnl = new StackPanel();
            pnl.Orientation = Orientation.Horizontal;

            Image imgIcon = null;
            Uri uri = null;
            if (_menu.HasItems)
            {
                uri = new Uri(@"/Images/폴더_닫힘_16.png", UriKind.Relative);
            }
            else if (_menu.Icon == null)
            {
                if (_menu.Header.ToString() == "★원격지원")
                {
                    uri = new Uri(@"/Images/원격지원_16.png", UriKind.Relative);
                }
                else
                {
                    uri = new Uri(@"/Images/메뉴1_16.png", UriKind.Relative);
                }
            }
            else
            {
                // Assumes Icon is an Image whose Source is a BitmapFrame; any other icon type
                // throws InvalidCastException here. The decoder's string form is passed to Uri as
                // an absolute URI and loaded again as a new BitmapImage.
                uri = new Uri(((BitmapFrame)((Image)_menu.Icon).Source).Decoder.ToString());
            }

            if (uri != null)
            {
                imgIcon = new Image();
                imgIcon.Source = new BitmapImage(uri);
                imgIcon.Width = 16;
                imgIcon.Height = 16;
            }

            var lblMenuHeader = new Label();
            lblMenuHeader.Content = _menu.Header;

            if (imgIcon != null)
            {
                pnl.Children.Add(imgIcon);
            }

            pnl.Children.Add(lblMenuHeader);
            trvMenuItem.Header = pnl;

            // Tag keeps the bare menu name while Name carries the "trv" prefix; the hidden-item
            // list is matched against Name, so stored entries must include the prefix.
            trvMenuItem.Tag = _menu.Name;

            return trvMenuItem;
        }


        /// <summary>
        /// Reads the comma-separated list of hidden item names from the form config and applies it
        /// to the whole tree. It returns early only when the list is empty and the loaded event has
        /// not finished yet; after loading, an empty list still runs, so every item is reset to its
        /// shown state. An empty string splits into one empty entry, which matches no item because
        /// every Name starts with "trv".
        /// </summary>
        private void SetTreeViewItemsCustomHidden()
        {
            var menuHiddenString = this.m_cfgForm.GetValue("TreeViewMenu_HiddenItems", string.Empty);

            if (menuHiddenString == string.Empty && this.m_isFinishLoadedEvent == false)
                return;
            var hiddenItems = menuHiddenString.Split(',');
            this.SetTreeViewItemsCustomHidden(this.trvMenu.Items, hiddenItems);
        }

        /// <summary>
        /// Walks depth-first, handling an item's children before the item itself, and gives every
        /// item either the hidden or the shown state, so names dropped from the list are undone on
        /// the next call. The foreach casts each entry to TreeViewItem, so a collection holding
        /// anything else throws. Matching is exact and case-sensitive with no trimming: from "trvA,
        /// trvB" the second entry is " trvB" and matches nothing.
        /// </summary>
        private void SetTreeViewItemsCustomHidden(ItemCollection _parentItems, string[] _hiddenItems)
        {
            foreach (TreeViewItem item in _parentItems)
            {
                if (item.HasItems == true)
                {
                    this.SetTreeViewItemsCustomHidden(item.Items, _hiddenItems);
                }
                if (_hiddenItems.Contains(item.Name))
                {
                    this.SetTreeViewItemHidden(item, true);
                }
                else
                {
                    this.SetTreeViewItemHidden(item, false);
                }
            }
        }

        /// <summary>
        /// The hidden mark lives on the header label: red foreground and Tag "D". A marked item
        /// stays visible only while chkHiddenMenuView is checked, otherwise it collapses. Unmarking
        /// clears the local foreground so the styled or inherited value comes back. Items whose
        /// header is not a StackPanel with a Label are left untouched.
        /// </summary>
        private void SetTreeViewItemHidden(TreeViewItem _item, bool _isHidden)
        {
            var pnl = _item.Header as StackPanel;
            if (pnl == null) return;
            var lblHeader = pnl.Children.OfType<Label>().FirstOrDefault();
            if (lblHeader == null) return;
            if (_isHidden == true)
            {
                lblHeader.Foreground = Brushes.Red;
                lblHeader.Tag = "D";
                // IsChecked is a nullable bool, so an indeterminate check box counts as unchecked
                // here.
                if (chkHiddenMenuView.IsChecked == true)
                {
                    _item.Visibility = Visibility.Visible;
                }
                else
                {
                    _item.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                lblHeader.ClearValue(Label.ForegroundProperty);
                lblHeader.Tag = null;
                _item.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// The DispatcherTimer raises Tick on the UI thread every 10 seconds.
        /// </summary>
        private void SetWelrarioTimer()
        {
            m_tmr = new System.Windows.Threading.DispatcherTimer();
            m_tmr.Interval = TimeSpan.FromMilliseconds(10000);
            m_tmr.Tick += tmr_Tick;
            m_tmr.Start();
        }
        /// <summary>
        /// The timer is stopped while GetWelrarioBoardCnt makes its blocking web call on the UI
        /// thread, and restarted at the end, so the next 10 seconds count from the end of this
        /// work. A stored count of -1 means no baseline yet: the first tick only records the count.
        /// Later ticks notify only when the count grows; a smaller count just lowers the baseline.
        /// Example: baseline 5, fetch 7 gives a notice and baseline 7; fetch 6 sets baseline 6; a
        /// later 7 notifies again.
        /// </summary>
        void tmr_Tick(object sender, EventArgs e)
        {
            m_tmr.Stop();

            if (m_lWelrarioCnt == -1)
            {
                m_lWelrarioCnt = GetWelrarioBoardCnt();
            }
            else
            {
                var lcnt = GetWelrarioBoardCnt();

                if (m_lWelrarioCnt < lcnt)
                {
                    m_lWelrarioCnt = lcnt;
                    WelrarioNoticeCalling();
                }
                else
                {
                    m_lWelrarioCnt = lcnt;
                }
            }

            m_tmr.Start();
        }

        /// <summary>
        /// Shows the notice only when every open window is one of the four listed types; with any
        /// other window open it flashes a wait dialog for a second and returns without the notice.
        /// The flag starts true, so with no windows listed at all the notice proceeds. The count
        /// was already updated by tmr_Tick, so a skipped notice is not shown again until the count
        /// rises once more.
        /// </summary>
        private void WelrarioNoticeCalling()
        {
            bool IsNotOtherWin = true;
            foreach (Window win in Application.Current.Windows)
            {
                if (win.GetType() == typeof(WelrarioNoticeBoardWindow)
                    || win.GetType() == typeof(MainWindow)
                    || win.GetType() == typeof(PosWindow)
                    || win.GetType() == typeof(PosViewWindow))
                    IsNotOtherWin = true;
                else
                {
                    IsNotOtherWin = false;
                    break;
                }
            }

            if (IsNotOtherWin == false)
            {
                var wDlg = new WaitDialog(this, Properties.Resources.Str06582);

                // Thread.Sleep blocks the dispatcher thread for one second, so input and timer
                // ticks wait until it ends.
                Thread.Sleep(1000);
                wDlg.Close();

                return;
            }

            // An already open notice window is refreshed through SetResult, restored from
            // minimized and brought to the front; otherwise a new one is created with this
            // window's owner as its owner.
            var win1 = Modules.ControlsUtil.GetExistWindow(typeof(WelrarioNoticeBoardWindow)) as WelrarioNoticeBoardWindow;

            if (win1 != null)
            {
                WaitDialog wDlg = new WaitDialog(this, Properties.Resources.Str06582);

                Thread.Sleep(1000);
                win1.SetResult();
                win1.WindowState = WindowState.Normal;
                win1.Focus();
                win1.Activate();
                wDlg.Close();
            }
            else
            {
                var wnd = new WelrarioNoticeBoardWindow
                {
                    Owner = this.Owner
                };
                wnd.Show();
                wnd.Activate();
            }
        }

        /// <summary>
        /// Posts an empty body to the board count endpoint and parses the reply as a long. An empty
        /// reply gives 0, and so does any exception, including a non-numeric or overflowing reply,
        /// because cnt is only assigned after a successful parse. In tmr_Tick a 0 from a failed
        /// call becomes the new baseline, so the next successful nonzero count is treated as an
        /// increase.
        /// </summary>
        private long GetWelrarioBoardCnt()
        {
            long cnt = 0;
            try
            {
                var result = Modules.NetUtil.GetWebPostResult("http://" + GVar.SHOP2_RALNETIA_URL + "/sk/board_cnt.php", "", Encoding.UTF8, Encoding.UTF8, false, "");
                if (result == "")
                {
                    cnt = 0;
                }
                else
                {
                    cnt = long.Parse(result);
                }
            }
            catch (Exception)
            {
                return cnt;
            }
            return cnt;
        }

        #region 총판 관련 기능 제어 -----------------------
        /// <summary>
        /// Most branches only set Visible or IsEnabled when a condition holds and leave the item's
        /// declared state otherwise; only some branches set both states explicitly. A second call
        /// after flags change therefore does not hide items an earlier call showed, except in those
        /// explicit branches. Besides menus, it can show a message box, calls
        /// MainImageChange(true), and with AddonHanForYu writes config values.
        /// </summary>
        private void CheckTotalMenu()
        {
            this.mnuEventPriceManage.Visibility = System.Windows.Visibility.Visible;

            #region 쇼핑몰/플러스
            // Any one of the four shop add-ons makes the whole shop group visible; the checks
            // below then enable or collapse single entries. Example: with only AddonShopLinker on,
            // the group shows, the OpenMarketLite entry is collapsed, and the ShopLinker root is
            // enabled only for the office set in config.
            if (GVar.ConfigDB.AddonShopManage || GVar.ConfigDB.AddonShopLinker || GVar.ConfigDB.AddonOpenMarketLite || GVar.ConfigDB.AddonMjOpenMarket)
            {
                this.mnuMallManageRoot.Visibility = Visibility.Visible;
                this.mnuShopMallManageUC.Visibility = Visibility.Visible;
                this.mnuOpenMarketLiteManage.Visibility = Visibility.Visible;
                this.mnuShopLinkerRoot.Visibility = Visibility.Visible;
                this.mnuSLinkerProdcutManage.Visibility = Visibility.Visible;
                this.mnuSLinkerOrderManage.Visibility = Visibility.Visible;
                this.mnuMjOpenMarketManage.Visibility = Visibility.Visible;
            }

            // 쇼핑몰 열기
            if (GVar.ConfigDB.AddonShopManage)
            {
                this.mnuShopMallManageUC.IsEnabled = true;
            }
            // 오픈마켓 Lite 열기
            if (GVar.ConfigDB.AddonOpenMarketLite == false)
            {
                if (GVar.ConfigDB.AddonShopLinker == true)
                {
                    this.mnuOpenMarketLiteManage.Visibility = Visibility.Collapsed;
                }
            }
            if (GVar.ConfigDB.AddonOpenMarketLite == true)
            {
                this.mnuOpenMarketLiteManage.IsEnabled = true;
            }
            // 샵 링커 열기
            if (GVar.ConfigDB.AddonShopLinker == true)
            {
                // The login office code, as text, must equal the stored value, which defaults to
                // "1" when the key is unset.
                if (GVar.ConfigDB.GetValue("샵링커관할사업장", "1") == GVar.LoginUser.OfficeCode.ToString())
                {
                    this.mnuShopLinkerRoot.IsEnabled = true;
                }
            }
            // 오픈마켓 J3 열기
            if (GVar.ConfigDB.AddonMjOpenMarket == false)
            {
                this.mnuMjOpenMarketManage.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.mnuMjOpenMarketManage.IsEnabled = true;
            }
            #endregion

            #region 포인트관리
            if (GVar.ConfigDB.AddonPointManage)
            {
                this.sprPoint.Visibility = Visibility.Visible;
                this.mnuPointReport.Visibility = Visibility.Visible;
            }
            #endregion

            #region 홈택스신고자료_추가
            // The report item shows only when the add-on is on or the user is a demo user, the
            // user has view or use authority for it, and both the UI language is ko-KR and the
            // country option is KR; every other combination collapses it.
            bool isHometaxTotalUse = false;
            if ((GVar.ConfigDB.AddonHomeTax == true) || (GVar.License.IsDemoUser == true))
            {
                if (GVar.Auth.CheckAuth("HomeTaxReportUC", DbObject.AuthorityType.VIEW_OR_USE) == true)
                {
                    if (Properties.Settings.Default.Language == "ko-KR" && GVar.ConfigDB.OptCountry == "KR")
                    {
                        this.mnuHomeTaxReport_Buy.Visibility = Visibility.Visible;
                        isHometaxTotalUse = true;
                    }
                }
            }
            if (isHometaxTotalUse == false)
            {
                this.mnuHomeTaxReport_Buy.Visibility = Visibility.Collapsed;
            }
            #endregion

            if (GVar.ConfigDB.AddonJejoPro == true && GVar.ConfigDB.AddonBelnenor == false)
            {
                this.mnuMakeRoot.Visibility = Visibility.Visible;
            }

            this.MainImageChange(true);

            if (GVar.Db.DbUser == "tenant01_" || GVar.Db.DbUser == "tenant02" || GVar.ConfigDB.AddonWeblink == true)
            {
                this.mnuCompReceAmt.Visibility = Visibility.Visible;
                this.mnuReceivableTrackingUC.Visibility = Visibility.Visible;
                this.mnuVehicleManageUC.Visibility = Visibility.Visible;
            }

            #region 온라인뱅킹
            // The bank link item and its separator collapse only when OnlineBankLicenseNum is zero
            // or less and AddonKookminBaroErp is off; otherwise they keep their declared state.
            if (GVar.License.OnlineBankLicenseNum <= 0 && GVar.ConfigDB.AddonKookminBaroErp == false)
            {
                this.mnuBankAccountLink.Visibility = Visibility.Collapsed;
                this.mnuBankAccountLinkLine.Visibility = Visibility.Collapsed;
            }
            #endregion

            #region 고도몰5
            if (GVar.ConfigDB.AddonGodo5 == true)
            {
                this.mnuGodo5ManageRoot.Visibility = Visibility.Visible;
            }
            #endregion

            if (GVar.ConfigDB.AddonAllalor)
            {
                this.mnuAllalorDailySalesGraph.Visibility = Visibility.Visible;
                this.mnuSaleOrdCopyManageUC.Visibility = Visibility.Visible;
                this.mnuAllalorManageRoot.Visibility = Visibility.Visible;

                if (GVar.License.RegisterID == "registertest01")
                {
                    this.mnuAllalorManageRoot.Visibility = Visibility.Visible;
                }

                this.mnuBuyOrderSave_Foreign.Visibility = Visibility.Visible;
                this.mnuAllalorCostChangeReportUC.Visibility = Visibility.Visible;
            }
            if (GVar.ConfigDB.AddonWeblink == true || GVar.Db.DbUser == "tenant02" || GVar.Db.DbUser == "tenant01")
            {
                if (GVar.LoginUser.IsAdmin == true || GVar.Auth.CheckAuth("mnuASManagement", DbObject.AuthorityType.VIEW_OR_USE) == true)
                {
                    this.mnuASManagement.Visibility = Visibility.Visible;
                }
            }

            if (GVar.ConfigDB.AddonSaleTaxBatchYn == true)
            {
                this.mnuSaleTaxBatchManage.Visibility = Visibility.Visible;
            }

            // Any of the four delivery add-ons shows the order invoice item. Inside that,
            // AddonZalletra563Yn shows its four items and takes precedence over
            // AddonSaleInvoiceYn, which otherwise shows only the sale invoice item; neither inner
            // branch runs without a delivery add-on.
            if (GVar.ConfigDB.AddonDeliveryilogen == true || GVar.ConfigDB.AddonDeliveryCj == true
                || GVar.ConfigDB.AddonDeliveryObrora == true || GVar.ConfigDB.AddonDeliveryHanjin == true)
            {
                this.mnuOrderInvoiceOutputManageUC.Visibility = Visibility.Visible;

                if (GVar.ConfigDB.AddonZalletra563Yn == true)
                {
                    this.mnuSaleInvoiceOutputManageUC.Visibility = Visibility.Visible;
                    this.mnuZalletraSaleInvoiceOutPutManageUC.Visibility = Visibility.Visible;
                    this.mnuZalletraSaleDeilCalManageUC.Visibility = Visibility.Visible;
                    this.mnuZalletraSaleDeliveryListManageUC.Visibility = Visibility.Visible;
                }
                else if (GVar.ConfigDB.AddonSaleInvoiceYn == true)
                {
                    this.mnuSaleInvoiceOutputManageUC.Visibility = Visibility.Visible;
                }
            }

            // 시스템 시간을 사용하는 기능은 붙은 유저중 PC시간을 잘못 설정한 경우.
            if (DateTime.Now.ToShortDateString() != DateTime.Now.ToString("yyyy-MM-dd"))
            {
                // The test compares formats, not clocks: it fires whenever the current culture's
                // short date pattern renders differently from yyyy-MM-dd, and the message includes
                // today's date in that pattern.
                MessageBox.Show(string.Format(Properties.Resources.Str09172, DateTime.Now.ToString("yyyy-MM-dd")), "Windows System Date");
            }

            if (GVar.Db.DbUser == "tenant03" || GVar.Db.DbUser == "tenant04" || GVar.Db.DbUser == "tenant05" || GVar.Db.DbUser == "tenant06")
            {
                this.mnuSaleBuyTotalReport.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonSerialManager == true)
            {
                this.mnuSerialManage.Visibility = Visibility.Visible;
                this.mnuSearchSerial.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonExpirationDate == true)
            {
                this.mnuExpirationdateManage.Visibility = Visibility.Visible;
                this.mnuSearchExpirationdate.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonCopyCustomer == true)
            {
                this.mnuCopyCustomer.Visibility = Visibility.Visible;
            }


            if (GVar.ConfigDB.AddonExpirationDate2 == true)
            {
                this.mnuExpirDate.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonStockraising == true)
            {
                this.mnuStockRaisingManage.Visibility = Visibility.Visible;
                this.mnuStockRaisingHistory.Visibility = Visibility.Visible;
            }

            // 묶음할인 기능은 필요없는 사업장에서 눈에 보이지 않도록 AddonBundleDisCount 로 제어.
            if (GVar.ConfigDB.AddonBundleDisCount == true)
            {
                this.mnuBundleDisCountManage.Visibility = Visibility.Visible;
            }
            else
            {
                this.mnuBundleDisCountManage.Visibility = Visibility.Collapsed;
            }

            // Equals is called on DbUser itself, so a null DbUser throws here, unlike the ==
            // comparisons elsewhere in this method.
            if (GVar.Db.DbUser.Equals("tenant07") || GVar.Db.DbUser.Equals("tenant08") || GVar.Db.DbUser.Equals("tenant09"))
            {
                this.mnuProdManage_dalvazo.Visibility = Visibility.Visible;
                this.mnuProdManage_dalvazo_Separator.Visibility = Visibility.Visible;
            }
            else
            {
                this.mnuProdManage_dalvazo.Visibility = Visibility.Collapsed;
                this.mnuProdManage_dalvazo_Separator.Visibility = Visibility.Collapsed;
            }

            if (GVar.ConfigDB.AddonIxradex == true)
            {
                this.mnuIxradexDeliveryListManageUC.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonMelsavia == true)
            {
                this.mnuMelsaviaDeliveryListManageUC.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonMarsaYn == true)
            {
                this.mnuBramezaRoot.Visibility = Visibility.Visible;
                this.mnuBramezaOptimizeManage.Visibility = Visibility.Visible;
                this.sep_stay.Visibility = Visibility.Visible;
                this.mnuBramezaSaleStayImportUC.Visibility = Visibility.Visible;
                this.mnuBramezaSaleDeilCalManageUC.Visibility = Visibility.Visible;
                this.mnuBramezaSaleDeliveryListManageUC.Visibility = Visibility.Visible;
                this.mnuBramezaSaleInvoiceOutPutManageUC.Visibility = Visibility.Visible;
            }

            // Each card report link shows only with its add-on plus the ko-KR language and KR
            // country; the flag is reset before the second check so the two links are decided
            // independently. The shared separator collapses only when both add-ons are off, so
            // with an add-on on but another language it stays.
            bool isCardReportTotalUse = false;
            if (GVar.ConfigDB.AddonCardBuyReport == true)
            {
                if (Properties.Settings.Default.Language == "ko-KR" && GVar.ConfigDB.OptCountry == "KR")
                {
                    this.mnuCardBuyReportLink.Visibility = Visibility.Visible;
                    isCardReportTotalUse = true;
                }
            }
            if (isCardReportTotalUse == false)
            {
                this.mnuCardBuyReportLink.Visibility = Visibility.Collapsed;
            }

            isCardReportTotalUse = false;
            if (GVar.ConfigDB.AddonCardSaleReport == true)
            {
                if (Properties.Settings.Default.Language == "ko-KR" && GVar.ConfigDB.OptCountry == "KR")
                {
                    this.mnuCardSaleReportLink.Visibility = Visibility.Visible;
                    isCardReportTotalUse = true;
                }
            }

            if (isCardReportTotalUse == false)
            {
                this.mnuCardSaleReportLink.Visibility = Visibility.Collapsed;
            }

            if (GVar.ConfigDB.AddonCardBuyReport == false && GVar.ConfigDB.AddonCardSaleReport == false)
            {
                this.mnuCardReportLinkLine.Visibility = Visibility.Collapsed;
            }

            if (GVar.ConfigDB.AddonCafe24 == true)
            {
                this.mnuCafe24ManageRoot.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonXoehdYn == true)
            {
                this.mnuCashBookTotalReport.Visibility = Visibility.Visible;
            }
            else
            {
                this.mnuCashBookTotalReport.Visibility = Visibility.Collapsed;
            }

            if (GVar.ConfigDB.AddonRenlevik == true)
            {
                this.mnuRenlevikStdCdInfoService.Visibility = Visibility.Visible;
                this.mnuRenlevikManage.Visibility = Visibility.Visible;
                this.mnuRenlevikStockBeginManage.Visibility = Visibility.Visible;
                this.mnuRenlevikStockCheck.Visibility = Visibility.Visible;
                this.mnuRenlevikStockManage.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonExpriation == true)
            {
                this.mnuExpriationStockEditManageUC.Visibility = Visibility.Visible;
                this.mnuExpriationStockReportUC.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonLotManage == true)
            {
                this.mnuMjLotStockEditManageUC.Visibility = Visibility.Visible;
                this.mnuMjLotStockReportUC.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonGarmelin == true)
            {
                this.mnuGarmelinSalePinkingManageUC.Visibility = Visibility.Visible;
            }

            if ((GVar.ConfigDB.AddonWeblink == true) && (GVar.LoginUser.IsAdmin == true))
            {
                this.mnuBatchSaleDelWebLinkWindow.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonBelnenor == true)
            {
                // 문, 틀 판매등록 메뉴 보이게
                this.mnuSaleOrderSave_Frame.Visibility = Visibility.Visible;
                this.mnuSaleOrderSave_Door.Visibility = Visibility.Visible;
                this.mnuBelnenorRoot.Visibility = Visibility.Visible;
            }

            // AddonCID_DCS alone is enough; AddonCID_Centrex also needs one of the two listed
            // tenant users.
            if (GVar.ConfigDB.AddonCID_DCS == true || (GVar.ConfigDB.AddonCID_Centrex == true && (GVar.Db.DbUser == "tenant10" || GVar.Db.DbUser == "tenant11")))
            {
                this.mnuCallHistoryReportUC.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonAskjay == true)
            {
                this.mnuShipAskOrdListManageUC.Visibility = Visibility.Visible;
            }

            // Each of the three items follows the user's view or use authority, with both states
            // set explicitly.
            if (GVar.ConfigDB.AddonChltmdans == true)
            {
                if (GVar.Auth.CheckAuth("LorsarixPinkingOrderReportUC", DbObject.AuthorityType.VIEW_OR_USE) == false)
                {
                    this.mnuLorsarixPinkingOrderReportUC.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.mnuLorsarixPinkingOrderReportUC.Visibility = Visibility.Visible;
                }

                if (GVar.Auth.CheckAuth("LorsarixStockShortageReportUC", DbObject.AuthorityType.VIEW_OR_USE) == false)
                {
                    this.mnuLorsarixStockShortageReportUC.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.mnuLorsarixStockShortageReportUC.Visibility = Visibility.Visible;
                }

                if (GVar.Auth.CheckAuth("SaleRequestManageUC", DbObject.AuthorityType.VIEW_OR_USE) == false)
                {
                    this.mnuSaleRequestUC.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.mnuSaleRequestUC.Visibility = Visibility.Visible;
                }
            }

            #region Amaranth10
            if (GVar.Db.DbUser == "tenant12" || GVar.Db.DbUser == "tenant13")
            {
                this.mnuAmaranth10.Visibility = Visibility.Visible;
            }
            #endregion

            if (GVar.ConfigDB.AddonPeldeZoOrder == true)
            {
                this.mnuPeldeZoOrderManageUC.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonHanForYu == true)
            {
                // Also writes config values for the login office, not only menu visibility.
                this.InitVisibilityHanForYu();
            }
            if (GVar.ConfigDB.AddonChatAccount == true)
            {
                this.sep_Weblink_Order.Visibility = Visibility.Visible;
                this.mnuWeblinkOrderRoot.Visibility = Visibility.Visible;
            }

            #region 고객별 품목별 비고 사용
            if (GVar.ConfigDB.AddonCustomerProductBigo == true)
            {
                this.mnuCustomerProductBigoManageUC.Visibility = Visibility.Visible;
            }
            #endregion

            #region DC일괄생성
            if (GVar.Db.DbUser == "tenant14" || GVar.Db.DbUser == "tenant15" || GVar.Db.DbUser == "tenant08")
            {
                this.mnuSaleDcBatchManage.Visibility = Visibility.Visible;
            }
            #endregion

            #region 체크반품
            if (GVar.Db.DbUser == "tenant16" || GVar.Db.DbUser == "tenant17")
            {
                this.mnuSaleInspectionManage.Visibility = Visibility.Visible;
            }
            #endregion

            #region MES 연동
            if (GVar.ConfigDB.AddonMesLink == true)
            {
                this.mnuMesLinkManageUC.Visibility = Visibility.Visible;
            }
            else
            {
                this.mnuMesLinkManageUC.Visibility = Visibility.Collapsed;
            }
            #endregion

            if (GVar.ConfigDB.AddonGoldentr == true)
            {
                this.mnuGoldenOrdInvoiceOutputManageUC.Visibility = Visibility.Visible;
                this.mnuGoldenOrdDeilCalManageUC.Visibility = Visibility.Visible;
                this.mnuGoldenInspectionManageUC.Visibility = Visibility.Visible;
                this.mnuGoldenStockCheckUserManageUC.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonJHService == true)
            {
                this.mnuJhProductImportQuirkUC.Visibility = Visibility.Visible;
                this.mnuJhProductQtyQuirkUC.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonSollazo == true)
            {
                this.mnuSollazoOrderManageUC.Visibility = Visibility.Visible;
            }

            // Within AddonGoldentr, the stock final item follows the user's authority, with both
            // states set explicitly.
            if (GVar.ConfigDB.AddonGoldentr == true)
            {
                if (GVar.Auth.CheckAuth("GoldenStockFinalReportUC", DbObject.AuthorityType.VIEW_OR_USE) == false)
                {
                    this.mnuGoldenStockFinal.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.mnuGoldenStockFinal.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Once per calendar day moves pending points (savepoint_back) into savepoint on receive
        /// rows and adds each customer's total to customers.cur_pt; returns false only when an
        /// update changed no rows. The window runs from N+2 days ago to N days ago, inclusive
        /// through BETWEEN, with N read from config (default "3"): for N=3 it covers the days 5, 4
        /// and 3 days back. Moved rows have savepoint_back set to 0, so later overlapping runs skip
        /// them.
        /// </summary>
        private bool calcSavePoint()
        {
            var oldCalcDate = GVar.ConfigDB.GetValue("쇼핑몰_포인트적립계산일", "");

            if (oldCalcDate != DateTime.Now.ToString("yyyy-MM-dd"))
            {
                // The guard date is stored before the updates so a second call the same day skips;
                // it is put back on failure so the next call retries.
                GVar.ConfigDB.SetValue("쇼핑몰_포인트적립계산일", DateTime.Now.ToString("yyyy-MM-dd"));
                // Convert.ToInt32 throws FormatException if the stored day count is not numeric,
                // after the guard date has already been written.
                var date2String = DateTime.Now.AddDays(-1 * (Convert.ToInt32(GVar.ConfigDB.GetValue("쇼핑몰_포인트적립일", "3")) + 2)).ToString("yyyy-MM-dd");
                var date4String = DateTime.Now.AddDays(-1 * Convert.ToInt32(GVar.ConfigDB.GetValue("쇼핑몰_포인트적립일", "3"))).ToString("yyyy-MM-dd");

                #region 매출건 처리
                // Sales pass: receive rows linked to a sale, filtered by the sale's dealdate
                // rather than the receive row's.
                var sql5 = string.Empty;
                sql5 = "SELECT COUNT(*) AS cnt";
                sql5 +=  " FROM receive AS r";
                sql5 += " INNER JOIN sale_m AS s ON r.dealidx = s.midx";
                sql5 +=  string.Format(" WHERE s.dealdate BETWEEN '{0}' AND '{1}' AND r.savepoint_back <> 0", date2String, date4String);
                // ExecuteScalar's result is compared as text, so the update runs only when the
                // count is anything other than "0".
                if (GVar.Db.ExecuteScalar(sql5, false) != "0")
                {
                    // 미계산 포인트 적립 내역 지급
                    sql5 = "UPDATE receive AS r";
                    sql5 +=  " INNER JOIN sale_m AS s ON r.dealidx = s.midx";
                    sql5 +=  " INNER JOIN customers AS c ON r.ccode = c.code";
                    // The derived table sums pending points per customer first, because a MySQL
                    // multi-table UPDATE changes each matched customer row once even when several
                    // receive rows join to it; adding pc.pt applies the full total once.
                    sql5 +=  string.Format(" INNER JOIN (SELECT r2.ccode, SUM(r2.savepoint_back) AS pt FROM receive AS r2 INNER JOIN sale_m AS s2 ON r2.dealidx = s2.midx WHERE s2.dealdate BETWEEN '{0}' AND '{1}' AND r2.savepoint_back <> 0 GROUP BY r2.ccode) AS pc ON pc.ccode = r.ccode", date2String, date4String);
                    sql5 += " SET r.savepoint = r.savepoint_back,";
                    sql5 +=  " r.savepoint_back = 0,";
                    sql5 +=  " c.cur_pt = c.cur_pt + pc.pt,";
                    // Assigning the column to itself keeps its value, which in MySQL stops an ON
                    // UPDATE timestamp from refreshing if the column has one.
                    sql5 +=  " c.data_updated = c.data_updated";
                    sql5 +=  string.Format(" WHERE s.dealdate BETWEEN '{0}' AND '{1}' AND r.savepoint_back <> 0", date2String, date4String);
                    // Zero or fewer affected rows counts as failure: the old guard date is
                    // restored and the deposit pass is skipped.
                    if (GVar.Db.ExecuteNonQuerySilent(sql5) <= 0)
                    {
                        GVar.ConfigDB.SetValue("쇼핑몰_포인트적립계산일", oldCalcDate);
                        return false;
                    }
                }
                #endregion
                #region 입금건 처리
                // Deposit pass: receive rows with no linked deal (dealidx null or 0), filtered by
                // their own dealdate.
                sql5 = "SELECT COUNT(*) AS cnt";
                sql5 +=  " FROM receive AS r";
                sql5 += string.Format(" WHERE IFNULL(r.dealidx, 0) = 0 AND r.dealdate BETWEEN '{0}' AND '{1}' AND r.savepoint_back <> 0", date2String, date4String);
                // With no pending deposit rows the method succeeds here and the new guard date
                // stays.
                if (GVar.Db.ExecuteScalar(sql5, false) == "0")
                {
                    return true;
                }

                // 미계산 포인트 적립 내역 지급
                sql5 = "UPDATE receive AS r";
                sql5 +=  " INNER JOIN customers AS c ON r.ccode = c.code";
                sql5 += string.Format(" INNER JOIN (SELECT r2.ccode, SUM(r2.savepoint_back) AS pt FROM receive AS r2 WHERE IFNULL(r2.dealidx, 0) = 0 AND r2.dealdate BETWEEN '{0}' AND '{1}' AND r2.savepoint_back <> 0 GROUP BY r2.ccode) AS pc ON pc.ccode = r.ccode", date2String, date4String);
                sql5 += " SET r.savepoint = r.savepoint_back,";
                sql5 +=  " r.savepoint_back = 0,";
                sql5 +=  " c.cur_pt = c.cur_pt + pc.pt,";
                sql5 +=  " c.data_updated = c.data_updated";
                sql5 += string.Format(" WHERE IFNULL(r.dealidx, 0) = 0 AND r.dealdate BETWEEN '{0}' AND '{1}' AND r.savepoint_back <> 0", date2String, date4String);
                // On failure only the guard date is restored; the sales pass already applied
                // stays, and its rows now hold savepoint_back 0, so the retry does not add them
                // again.
                if (GVar.Db.ExecuteNonQuerySilent(sql5) <= 0)
                {
                    GVar.ConfigDB.SetValue("쇼핑몰_포인트적립계산일", oldCalcDate);
                    return false;
                }
                #endregion
            }

            return true;
        }

        /// <summary>
        /// Writes "True" or "False", from whether the login office code is 1, into four config keys
        /// on every call, then shows the four HanForYu menu items and separators.
        /// </summary>
        private void InitVisibilityHanForYu()
        {
            string value = (GVar.LoginUser.OfficeCode == 1).ToString();
            GVar.ConfigDB.SetValue("상품모든사업장적용(일반)", value);
            GVar.ConfigDB.SetValue("상품모든사업장적용(다중)", value);
            GVar.ConfigDB.SetValue("상품모든사업장적용(세트)_1", value);
            GVar.ConfigDB.SetValue("상품모든사업장적용(세트)_2", value);

            this.sep_Han_Base.Visibility = Visibility.Visible;
            this.mnuHanBaseRoot.Visibility = Visibility.Visible;
            this.sep_Han_Order.Visibility = Visibility.Visible;
            this.mnuHanOrderRoot.Visibility = Visibility.Visible;
        }
        #endregion -----------------------------------------------------------------------------
    }
}

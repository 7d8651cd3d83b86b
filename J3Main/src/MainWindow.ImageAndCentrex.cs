/*
 * Runs a set of main-window actions: menu clicks that open MDI child screens or dialogs, global
 * Ctrl shortcuts, the background image and colour behind the docking area, and caller-ID handling.
 * Background choices are kept in Properties.Settings.Default, so each image or colour handler
 * saves the setting first and then calls MainImageChange, which rebuilds imgBrush and dockPanel
 * from what was saved. Caller-ID numbers reach CIDManager from the test button, from the hosted
 * ActiveX call-event control set up by CentrexLogin, and from UDP datagrams on PORT_NUM. SenderUDP
 * passes a number to other machines. ReceiverUDP binds a socket, and Receive keeps listening by
 * calling StartListening again for each datagram.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using MjLib;
using MjLib.DB;
using J3Main.BaseClasses;
using J3Main.Modules;
using MjWpfControls;
using System.Windows.Threading;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using DevExpress.Xpf.Docking;
using Microsoft.Win32;
using System.Windows.Forms.Integration;
using AxLGUBASEOPENAPILib;
using DevExpress.Xpf.Grid;
using System.Windows.Ink;
using MjWpfForms.ZipCode;
using System.ComponentModel;
using System.Media;
using DevExpress.Xpf.Editors;
using System.Data.SqlClient;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Media.Effects;
using System.Collections.Concurrent;
using ICSharpCode.SharpZipLib.Zip;
using System.Data.Common;
using DevExpress.XtraScheduler;
using System.Data.SqlTypes;
using MjLib.Email;
using WpfAnimatedGif;
using ICSharpCode.SharpZipLib.Core;
using System.Windows.Interop;

namespace J3Main
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    /// 
    
    public partial class MainWindow : Window
    {
        private void mnuMakeOrdBelnenorDoorManageUC_Click(object sender, RoutedEventArgs e)
        {
            // Like the other one-line menu handlers here, this builds a new control instance on
            // every click and passes it to MdiChildShow, which places it in the MDI area. The
            // BelnenorMakeType argument picks between the door and frame variants of the same
            // control.
            MdiChildCommon ctrl = new MakeOrdBelnenorManageUC(BelnenorMakeType.DOOR); MdiChildShow(ctrl);
        }

        private void mnuMakeOrdBelnenorResultDoorManageUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon ctrl = new MakeOrdBelnenorResultDoorManageUC(); MdiChildShow(ctrl);
        }

        private void mnuMakeOrdBelnenorFrameManageUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon ctrl = new MakeOrdBelnenorManageUC(BelnenorMakeType.FRAME); MdiChildShow(ctrl);
        }

        private void mnuMakeOrdBelnenorResultFrameManageUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon ctrl = new MakeOrdBelnenorResultFrameManageUC(); MdiChildShow(ctrl);
        }

        private void mnuMakeSlipBelnenorManage_NORMAL_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon ctrl = new MakeSlipBelnenorManageUC(); MdiChildShow(ctrl);
        }

        private void mnuMakeOrdBelnenorReleaseList_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon ctrl = new MakeOrdBelnenorReleaseList(); MdiChildShow(ctrl);
        }

        #region 가격리스트 수정창 자동 열기 클릭시
        /// <summary>
        /// 가격리스트 자동 열기 클릭 시
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuOrderChangePriceWindow_Click(object sender, RoutedEventArgs e)
        {
            // The user must confirm first. Answering No leaves every open window untouched.
            if (MsgBox.ShowYesNo(Properties.Resources.Str06627 + "\n\n" + Properties.Resources.Str06547)== MessageBoxResult.No)
            {
                return;
            }

            // All open windows must close before the price-change dialog opens. If CloseAllWindows
            // reports false, for example because one of them refused to close, the action stops
            // here.
            if (CloseAllWindows() == false)
            {
                return;
            }


            BizMode mode;

            // The mode is chosen by which menu item raised the event. Any sender other than the
            // sale item, including null, gives BizMode.BUY.
            if (sender == this.mnuOrderChangePriceWindow_Sale)
            {
                mode = BizMode.SALE;
            }
            else
            {
                mode = BizMode.BUY;
            }

            // The dialog is opened with ShowDialog, so it is modal and the main window stays
            // blocked until it closes.
            new OrderChangePriceWindow(mode) { Owner = this }.ShowDialog();
        }
        #endregion

        /// <summary>
        /// AS리스트 저장 클릭시
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuASListSave_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon ctrl = new ASListSaveUC(); MdiChildShow(ctrl);
        }

        /// <summary>
        /// 보증금 연동
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuBankAccountLink_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon ctrl = new BankAccountLinkUC(); MdiChildShow(ctrl);
        }

        /// <summary>
        /// 사이버팩토리 게시판 쓰기
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuWelrarioNoticeBoardManage_Click(object sender, RoutedEventArgs e)
        {
            // Demo users and licenses without the agency flag get no response at all; the click is
            // silently ignored.
            if (GVar.License.IsDemoUser == true) return;

            if (GVar.License.bWelrarioAgencyYn == false) return;

            // Only one board window is kept. If one already exists, it is restored from the
            // minimised state and brought to the front instead of creating a second one.
            WelrarioNoticeBoardWindow winBiz = ControlsUtil.GetExistWindow(typeof(WelrarioNoticeBoardWindow)) as WelrarioNoticeBoardWindow;

            if (winBiz != null)
            {
                winBiz.WindowState = System.Windows.WindowState.Normal;
                winBiz.Activate();
                return;
            }
            WelrarioNoticeBoardWindow OpenWindow = new WelrarioNoticeBoardWindow();
            // The owner is set to this window's own Owner, not to the main window itself.
            OpenWindow.Owner = this.Owner;
            OpenWindow.Show();
            OpenWindow.Activate();
        }

        /// <summary>
        /// 쇼핑몰 상품관리
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuShopMallManageUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon ctrl = new ShopMallManageUC(); MdiChildShow(ctrl);
        }

        /// <summary>
        /// 사이트 마켓라이트 ADMIN PAGE로 이동
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuOpenMarketLiteManage_Click(object sender, RoutedEventArgs e)
        {
            string sUrl = string.Empty;

            // The database user and the login password are sent as query parameters.
            // Uri.EscapeDataString percent-encodes characters such as '&' or '=' so they cannot
            // split the query. A null value becomes an empty parameter.
            sUrl = "https://ord.vendor.example/otms/cs_login.php?mid=" + Uri.EscapeDataString(GVar.Db.DbUser ?? string.Empty) + "&pw=" + Uri.EscapeDataString(GVar.License.sLoginPass ?? string.Empty);
            // The page is opened in a separate browser process started by executable name, not in
            // the default browser.
            System.Diagnostics.Process.Start("IEXPLORE.EXE", sUrl);
        }


        /// <summary>
        /// 슬루션 링커 상품 관리 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuSLinkerProdcutManage_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon ctrl = new SLinkerProdcutManageUC(); MdiChildShow(ctrl);
        }

        /// <summary>
        /// 슬루션 링커 주문관리
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuSLinkerOrderManage_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon ctrl = new SLinkerOrderManageUC(); MdiChildShow(ctrl);
        }

        /// <summary>
        /// 고도몰5 상품 수집
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuGodo5ProdcutManageUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon ctrl = new Godo5ProdcutManageUC(); MdiChildShow(ctrl);
        }

        /// <summary>
        /// 고도몰5 주문 수집
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuGodo5OrderManageUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon ctrl = new Godo5OrderManageUC(); MdiChildShow(ctrl);
        }

        /// <summary>
        /// 고도몰5 송장번호 출력
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuGodo5InvoiceOutputManageUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon ctrl = new Godo5InvoiceOutputManageUC(); MdiChildShow(ctrl);
        }


        /// <summary>
        /// 카페24 상품 관리
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuCafe24ProductManageUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon ctrl = new Cafe24ProductManageUC(); MdiChildShow(ctrl);
        }

        private void mnuCafe24OrderManageUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon ctrl = new Cafe24OrderManageUC(); MdiChildShow(ctrl);
        }

        private void mnuCafe24InvoiceOutputManageUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon ctrl = new Cafe24InvoiceOutputManageUC(); MdiChildShow(ctrl);
        }
        private void mnuBankbookTransferSaveUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon ctrl = new BankbookTransferSaveUC(); MdiChildShow(ctrl);
        }
        private void mnuBankbookTransferAdminSaveUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon ctrl = new BankbookTransferAdminSaveUC(); MdiChildShow(ctrl);
        }

        private void mnuStorehouseRacksManage_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon ctrl = new StorehouseRacksManageUC(); MdiChildShow(ctrl);
        }

        private void mnuCardBuyReportLink_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon ctrl = new CardBuyReportLinkUC(); MdiChildShow(ctrl);
        }

        private void mnuCardSaleReportLink_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon ctrl = new CardSaleReportLinkUC(); MdiChildShow(ctrl);
        }

        /// <summary>
        /// 메인화면에 단축키 추가 확인 및 등록
        /// </summary>
        private void CheckPosList()
        {
            bool bFindPosWindow = false;
            string sTbMenu = m_cfgForm.GetValue("ToolbarMenu_ShowItems", string.Empty);
            // ToolbarMenu_ShowItems is a semicolon-separated list of toolbar item names, and empty
            // entries are skipped.
            foreach (string item in sTbMenu.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (item.ToString() == "btnmnuPOSWindow")
                {
                    bFindPosWindow = true;
                    break;
                }
            }
            // When the POS button is missing, it and a separator are put in front of the list. For
            // example, "a;b" becomes "btnmnuPOSWindow;separator;a;b", and an empty setting becomes
            // "btnmnuPOSWindow;separator;". Once the button is present, later calls leave the
            // setting unchanged.
            if (bFindPosWindow == false)
            {
                sTbMenu = "btnmnuPOSWindow;" + "separator;" + sTbMenu;
                m_cfgForm.SetValue("ToolbarMenu_ShowItems", sTbMenu);
            }
        }

        private void btnSeeIDTest_Click(object sender, RoutedEventArgs e)
        {
            // Only a completely empty box is rejected. Whitespace-only input passes this check and
            // is trimmed to an empty string further down.
            if (txtSeeIDTelNum.Text == "") return;

            // This branch runs when the DCS add-on is on, or when the Centrex add-on is on and the
            // database user is one of two specific accounts. It always returns, so the weblink
            // broadcast further down never runs for these setups.
            if (GVar.ConfigDB.AddonCID_DCS || (GVar.ConfigDB.AddonCID_Centrex && (GVar.Db.DbUser == "customer01" || GVar.Db.DbUser == "customer02")))
            {
                if (GVar.ConfigDB.AddonCID_DCS)
                {
                    // For three specific database users on DCS, the number goes through the DCS
                    // input path and is also forwarded with SenderUDP_DCS. All other DCS users get
                    // only the plain local input.
                    if (GVar.Db.DbUser == "customer01" || GVar.Db.DbUser == "customer03"||GVar.Db.DbUser == "customer02")
                    {
                        CIDManager.InputSeeID_DCS(txtSeeIDTelNum.Text.Trim(), 0, false);
                        SenderUDP_DCS(txtSeeIDTelNum.Text.Trim());
                    }
                    else
                    {
                        CIDManager.InputSeeID(txtSeeIDTelNum.Text.Trim(), 0, false);
                    }
                }
                else
                {
                    CIDManager.InputSeeID(txtSeeIDTelNum.Text.Trim(), 0, false);
                }
                return;
            }
            else
            {
                // The caller-ID list is created lazily, and the panel is marked as opened, so that
                // InputSeeID has a list to add to even when the caller-ID window has never been
                // opened.
                if (CIDManager.CIDList == null)
                {
                    CIDManager.CIDList = new List<CIDManager.ListViewLog>();
                    CIDManager.bSeeIDOpened = true;
                }
                // The second entry of the test-type combo simulates the other call direction. It
                // sets CIDManager.m_bSendRCID and passes true as the third argument, while every
                // other selection passes false.
                if (cmbCidTestType.SelectedIndex == 1)
                {
                    CIDManager.m_bSendRCID = true;
                    CIDManager.InputSeeID(txtSeeIDTelNum.Text.Trim(), 0, true);
                }
                else
                {
                    CIDManager.InputSeeID(txtSeeIDTelNum.Text.Trim(), 0, false);
                }


                // With the weblink add-on on, the test number is also sent to other machines over
                // UDP, so they see the same simulated call.
                if (GVar.ConfigDB.AddonWeblink)
                {
                    SenderUDP(txtSeeIDTelNum.Text.Trim());
                }
            }
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Modifiers must be exactly Control. Ctrl+Shift+S or Ctrl+Alt+S does not match, and no
            // branch below matches either. Except for Ctrl+F12, the handlers below leave e.Handled
            // unset, so the key event keeps routing to the focused control.
            if (Keyboard.Modifiers == ModifierKeys.Control && System.Windows.Input.Key.S == e.Key)
            {
                mnuSaleSave_Click(null, null);
                return;
            }
            // Ctrl+C, F, H, I, J, K, N, Q, U and V are passed through untouched. Copy, paste and
            // find therefore still reach the focused editor.
            if (Keyboard.Modifiers == ModifierKeys.Control && Key.C == e.Key)
                return;

            if (Keyboard.Modifiers == ModifierKeys.Control && Key.F == e.Key)
                return;

            if (Keyboard.Modifiers == ModifierKeys.Control && Key.H == e.Key)
                return;

            if (Keyboard.Modifiers == ModifierKeys.Control && Key.I == e.Key)
                return;

            if (Keyboard.Modifiers == ModifierKeys.Control && Key.J == e.Key)
                return;

            if (Keyboard.Modifiers == ModifierKeys.Control && Key.K == e.Key)
                return;

            if (Keyboard.Modifiers == ModifierKeys.Control && Key.N == e.Key)
                return;

            if (Keyboard.Modifiers == ModifierKeys.Control && Key.Q == e.Key)
                return;

            if (Keyboard.Modifiers == ModifierKeys.Control && Key.U == e.Key)
                return;

            if (Keyboard.Modifiers == ModifierKeys.Control && Key.V == e.Key)
                return;

            if (Keyboard.Modifiers == ModifierKeys.Control && Key.E == e.Key)
            {
                mnuEstimateSave_Click(null, null);
                return;
            }
            if (Keyboard.Modifiers == ModifierKeys.Control && Key.R == e.Key)
            {
                mnuRecvSave_Click(null, null);
                return;
            }
            if (Keyboard.Modifiers == ModifierKeys.Control && Key.D == e.Key)
            {
                mnuSaleOrderSave_Click(null, null);
                return;
            }
            if (Keyboard.Modifiers == ModifierKeys.Control && Key.G == e.Key)
            {
                mnuReceiptPrint_Click(null, null);
                return;
            }
            if (Keyboard.Modifiers == ModifierKeys.Control && Key.L == e.Key)
            {
                mnuBillPrint_Click(null, null);
                return;
            }

            if (Keyboard.Modifiers == ModifierKeys.Control && Key.T == e.Key)
            {
                mnuSaleTaxManage_Click(null, null);
                return;
            }

            if (Keyboard.Modifiers == ModifierKeys.Control && Key.M == e.Key)
            {
                mnuTaxReportTotal_Buy_Click(null, null);
                return;
            }

            if (Keyboard.Modifiers == ModifierKeys.Control && Key.B == e.Key)
            {
                mnuBuySave_Click(null, null);
                return;
            }
            if (Keyboard.Modifiers == ModifierKeys.Control && Key.P == e.Key)
            {
                mnuPaySave_Click(null, null);
                return;
            }
            if (Keyboard.Modifiers == ModifierKeys.Control && Key.O == e.Key)
            {
                mnuRecvPaySlipManage_Click(null, null);
                return;
            }
            if (Keyboard.Modifiers == ModifierKeys.Control && Key.W == e.Key)
            {
                mnuBuyOrderSave_Click(null, null);
                return;
            }
            // Only Ctrl+F12 marks the event handled, which stops the key from reaching the focused
            // control once the login switch has been triggered.
            if (Keyboard.Modifiers == ModifierKeys.Control && System.Windows.Input.Key.F12 == e.Key)
            {
                mnuLoginOtherID_Click(null, null);
                e.Handled = true;
                return;
            }
        }

        private void PosCustomerChangeUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon ctrl = new PosCustomerChangeUC(); MdiChildShow(ctrl);
        }

        private void mnuImageChange_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.DefaultExt = ".jpg";
            dlg.Filter = "Pictures (*.png;*.bmp;*.jpg;*.gif;)|*.png;*.bmp;*.jpg;*.gif";
            bool? result = dlg.ShowDialog();

            // A null result is treated like Cancel.
            if (result == false || result == null)
            {
                return;
            }

            if (System.IO.File.Exists(dlg.FileName) == false)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04393);
                return;
            }

            // MainWindowBackgroundImgClear set to true means a background image should be shown;
            // MainImageChange clears the brush when it is false. The chosen path is saved before
            // the redraw, because MainImageChange reads it back from settings.
            Properties.Settings.Default.MainWindowBackgroundImgClear = true;
            Properties.Settings.Default.MainWindowBackgroundImg = dlg.FileName;
            Properties.Settings.Default.Save();
            MainImageChange(false);
        }

        private void mnuImageClear_Click(object sender, RoutedEventArgs e)
        {
            // The flag is persisted as false, so MainImageChange also keeps the image cleared on
            // later calls, for example at startup, until an image is chosen again.
            imgBrush.ImageSource = null;
            Properties.Settings.Default.MainWindowBackgroundImgClear = false;
            Properties.Settings.Default.Save();
        }

        private void mnuImageNomal_Click(object sender, RoutedEventArgs e)
        {
            // Showing the image with an empty path makes MainImageChange fall back to the image
            // captured from the brush on its first call.
            Properties.Settings.Default.MainWindowBackgroundImgClear = true;
            Properties.Settings.Default.MainWindowBackgroundImg = string.Empty;
            Properties.Settings.Default.Save();
            MainImageChange(false);
        }

        private void dockManager_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Only the first layout item is inspected. The loop either finds it active and
                // stops, or stops at the second item, so the context menu appears only when the
                // first docked item is the active one.
                DevExpress.Xpf.Docking.BaseLayoutItem[] items = DockLayoutManagerExtension.GetItems(dockManager);
                int i = 0;
                bool bWindowShow = false;
                foreach (var item in items)
                {
                    if (i == 0 && item.IsActive == true)
                    {
                        bWindowShow = true;
                        break;
                    }
                    else if (i > 0)
                    {
                        break;
                    }

                    i += 1;
                }
                if (bWindowShow)
                {
                    // The menu is opened by code at the mouse position. Every path that hides it
                    // also sets IsEnabled false and collapses it, so these three properties have
                    // to be restored together here.
                    dockManager.ContextMenu.IsEnabled = true;
                    dockManager.ContextMenu.PlacementTarget = dockManager;
                    dockManager.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
                    dockManager.ContextMenu.IsOpen = true;
                    dockManager.ContextMenu.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    dockManager.ContextMenu.IsEnabled = false;
                    dockManager.ContextMenu.IsOpen = false;
                    dockManager.ContextMenu.Visibility = System.Windows.Visibility.Collapsed;
                }                
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
            }
        }

        private void dockManager_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (dockManager.ContextMenu.IsOpen == true)
            {
                dockManager.ContextMenu.IsEnabled = false;
                dockManager.ContextMenu.IsOpen = false;
                dockManager.ContextMenu.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void mnuImageMenuClose_Click(object sender, RoutedEventArgs e)
        {
            dockManager.ContextMenu.IsEnabled = false;
            dockManager.ContextMenu.IsOpen = false;
            dockManager.ContextMenu.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void mnuImageTile_Click(object sender, RoutedEventArgs e)
        {
            // The two menu items act as radio buttons. Checking Tile unchecks None, and clicking
            // an already-checked Tile re-checks it, because the click toggled it off.
            if (mnuImageTile.IsChecked)
            {
                mnuImageNone.IsChecked = false;
            }
            else
            {
                mnuImageTile.IsChecked = true;
            }

            // The saved value is cast straight to System.Windows.Media.TileMode, where 4 is Tile
            // and 0 is None.
            Properties.Settings.Default.MainWindowBackgroundTileMode = 4;
            Properties.Settings.Default.Save();

            MainImageChange();
        }

        private void mnuImageNone_Click(object sender, RoutedEventArgs e)
        {
            if (mnuImageNone.IsChecked)
            {
                mnuImageTile.IsChecked = false;
            }
            else
            {
                mnuImageNone.IsChecked = true;
            }

            Properties.Settings.Default.MainWindowBackgroundTileMode = 0;
            Properties.Settings.Default.Save();

            MainImageChange();
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // In None mode the image is drawn once at a fixed pixel size, so its viewport must be
            // re-centred whenever the docking area changes size. In Tile mode the viewport stays
            // anchored at the origin.
            if (imgBrush.TileMode == TileMode.None)
            {
                imgBrush.Viewport = new System.Windows.Rect((dockManager.ActualWidth - dImgBrushWidth) / 2, (dockManager.ActualHeight - dImgBrushHeight) / 2, dImgBrushWidth, dImgBrushHeight);
            }

            // 최대화 상태에서 처음 Window Size 변경시 이전 Window 상태로 변경
            if (WindowState == WindowState.Normal && this.isMaximized == true && this.isStarted == true)
            {
                this.Height = double.Parse(this.m_cfgForm.GetValue("WindowHeight", "700"));
                this.Width = double.Parse(this.m_cfgForm.GetValue("WindowWidth", "1024"));
                this.Left = double.Parse(this.m_cfgForm.GetValue("WindowLeft", this.Left.ToString()));
                this.Top = double.Parse(this.m_cfgForm.GetValue("WindowTop", this.Top.ToString()));
                this.isMaximized = false;
                this.isStarted = false;
            }
            else if (WindowState == WindowState.Maximized)
            {
                this.isMaximized = true;
            }
        }

        private void mnuImageColorChange_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.ColorDialog colorDlg = new System.Windows.Forms.ColorDialog();
                if (colorDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // A named colour is stored by its name. For any other colour,
                    // System.Drawing.Color.Name gives the ARGB hex digits, such as "ff1e90ff", so
                    // "#ff1e90ff" is stored. BrushConverter later reads that back as #AARRGGBB.
                    if (colorDlg.Color.IsNamedColor)
                    {
                        Properties.Settings.Default.MainWindowBackgroundColor = colorDlg.Color.Name.ToString();
                    }
                    else
                    {
                        Properties.Settings.Default.MainWindowBackgroundColor = "#" + colorDlg.Color.Name.ToString();
                    }

                    Properties.Settings.Default.Save();

                    // When a tiled image is showing, the new colour is saved but not applied,
                    // because the tiles cover the panel. Tile mode in MainImageChange also resets
                    // the panel to the default colour.
                    if (imgBrush.TileMode == System.Windows.Media.TileMode.Tile && Properties.Settings.Default.MainWindowBackgroundImgClear == true)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str06628, "");
                        return;
                    }
                    dockPanel.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(colorDlg.Color.A, colorDlg.Color.R, colorDlg.Color.G, colorDlg.Color.B));
                }
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
            }
        }

        private void mnuImageNomalColor_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The default brush's ToString gives its colour in #AARRGGBB form, which
                // MainImageChange can convert back into a brush.
                Properties.Settings.Default.MainWindowBackgroundColor = nomalDockPanelColor.ToString();
                Properties.Settings.Default.Save();

                if (imgBrush.TileMode == System.Windows.Media.TileMode.Tile && Properties.Settings.Default.MainWindowBackgroundImgClear == true)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str06628, "");
                    return;
                }

                System.Windows.Media.BrushConverter converter = new System.Windows.Media.BrushConverter();
                dockPanel.Background = nomalDockPanelColor;
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
            }
        }

        private void MainImageChange(bool bFirstImageChange = false)
        {
            try
            {
                // The first call must pass true. It captures the image that the brush has before
                // any setting is applied, and that image is the fallback when no custom file is
                // available. Later calls rely on mainImageSource having been set this way.
                if (bFirstImageChange)
                {
                    mainImageSource = imgBrush.ImageSource;
                    if (Properties.Settings.Default.MainWindowBackgroundTileMode == 0)
                    {
                        mnuImageNone.IsChecked = true;
                        mnuImageTile.IsChecked = false;
                    }
                }

                bool bImgFileFind = false;
                bool bImgMode = false;
                string sImage = string.Empty;

                // A false flag means an image should not be shown at all. The brush is emptied and
                // the tile mode, viewport and panel colour are left as they are.
                if (Properties.Settings.Default.MainWindowBackgroundImgClear == false)
                {
                    imgBrush.ImageSource = null;
                    return;
                }

                // At startup, tiled mode with no custom path keeps the brush exactly as it was
                // initialised.
                if (bFirstImageChange == true && Properties.Settings.Default.MainWindowBackgroundTileMode == 4 && Properties.Settings.Default.MainWindowBackgroundImg == string.Empty)
                {
                    return;
                }

                if (Properties.Settings.Default.MainWindowBackgroundImg != string.Empty)
                {
                    if (System.IO.File.Exists(Properties.Settings.Default.MainWindowBackgroundImg) == true)
                    {
                        bImgFileFind = true;
                        sImage = Properties.Settings.Default.MainWindowBackgroundImg;
                    }
                }


                // An empty or missing path fails this check too, because File.Exists returns false
                // for an empty string, so the loaded image is only used when the file is actually
                // there.
                if (System.IO.File.Exists(sImage) == true)
                {
                    bImgMode = true;
                }

                BitmapImage ImgRead = new BitmapImage();

                if (bImgMode)
                {
                    ImgRead.BeginInit();
                    ImgRead.UriSource = new Uri(sImage, UriKind.RelativeOrAbsolute);
                    // OnLoad reads the whole image at EndInit, so the file is not held open after
                    // loading and can be changed or deleted.
                    ImgRead.CacheOption = BitmapCacheOption.OnLoad;
                    ImgRead.EndInit();
                }


                imgBrush.Stretch = Stretch.Fill;
                imgBrush.TileMode = (TileMode)Properties.Settings.Default.MainWindowBackgroundTileMode;
                imgBrush.ViewportUnits = BrushMappingMode.Absolute;

                // The pixel size of the file sets the viewport size. DelayCreation reads the
                // header without decoding the full image. Without a file, a fixed 341×208 is used.
                if (bImgFileFind)
                {
                    BitmapFrame imgInfo = BitmapFrame.Create(new Uri(sImage), BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);
                    dImgBrushWidth = GMod.ConvertToDouble(imgInfo.PixelWidth.ToString());
                    dImgBrushHeight = GMod.ConvertToDouble(imgInfo.PixelHeight.ToString());
                }
                else
                {
                    dImgBrushWidth = 341;
                    dImgBrushHeight = 208;
                }

                if (imgBrush.TileMode == System.Windows.Media.TileMode.Tile)
                {
                    dockPanel.Background = nomalDockPanelColor;
                    // Tiles are laid out at the image's own pixel size, starting at the top-left.
                    // The custom colour is replaced by the default one, because the tiles cover
                    // the panel.
                    imgBrush.Viewport = new System.Windows.Rect(0, 0, dImgBrushWidth, dImgBrushHeight);
                }
                else
                {
                    // The saved colour string is applied in None mode, where the panel shows
                    // around the single image. An empty setting keeps the current panel
                    // background.
                    if (Properties.Settings.Default.MainWindowBackgroundColor != string.Empty)
                    {
                        string colorString = Properties.Settings.Default.MainWindowBackgroundColor; // 가져올 때는 문자열로 가져옵니다.

                        SolidColorBrush brush = (SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFromString(colorString); // 문자열을 SolidColorBrush로 변환합니다. 
                        dockPanel.Background = brush;

                    }
                    // The image is centred in the docking area. For a 1000×600 area and a 341×208
                    // image, the viewport is (329.5, 196, 341, 208).
                    imgBrush.Viewport = new System.Windows.Rect((dockManager.ActualWidth - dImgBrushWidth) / 2, (dockManager.ActualHeight - dImgBrushHeight) / 2, dImgBrushWidth, dImgBrushHeight);
                }

                if (bImgMode)
                {
                    imgBrush.ImageSource = ImgRead;
                }
                else
                {
                    imgBrush.ImageSource = mainImageSource;
                }
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
            }
        }

        private void mnuBuySaleOrderTypeReportUC_BUY_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon ctrl = new BuySaleOrderTypeReportUC(BizMode.BUY); MdiChildShow(ctrl);
        }

        private void mnuBuySaleOrderTypeReportUC_SALE_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon ctrl = new BuySaleOrderTypeReportUC(BizMode.SALE); MdiChildShow(ctrl);
        }

        /// <summary>
        /// 시리얼포트 열기
        /// </summary>
        private void InitSerialPort()
        {
            ModSerialBarcode.OpenPortSerial();
        }

        /// <summary>
        /// 시리얼 포트 닫기
        /// </summary>
        private void CloseComPort()
        {
            ModSerialBarcode.ClosePortSerial();
        }

        public void CentrexLogin()
        {
            // The stored password is encrypted and is decrypted with the application key. The raw
            // and decrypted forms are both checked below, so an empty setting, or one that
            // decrypts to empty, skips the login.
            string sPwd = Crypto.DecryptAES128(Properties.Settings.Default.LoginPW_Centrex, GVar.CRYPT_KEY);
            string sLoginPW = Properties.Settings.Default.LoginPW_Centrex;
            string sLoginID = Properties.Settings.Default.LoginID_Centrex;
            string sServerIP = Properties.Settings.Default.DcsIP_Centrex;


            if (sLoginID == "" || sPwd == "" || sLoginPW == "") return;

            // The ActiveX control is created and hosted only once. It is wrapped in a
            // WindowsFormsHost and added to a WPF grid, and its four events are subscribed only
            // here. Calling this method again reuses the control, so the handlers are not attached
            // twice.
            if (axLGUBaseOpenApi1 == null)
            {
                if (m_host == null)
                {
                    m_host = new System.Windows.Forms.Integration.WindowsFormsHost();
                }

                axLGUBaseOpenApi1 = new AxLGUBASEOPENAPILib.AxLGUBaseOpenApi();
                axLGUBaseOpenApi1.SendLoginResultEvent += new AxLGUBASEOPENAPILib._DLGUBaseOpenApiEvents_SendLoginResultEventEventHandler(axLGUBaseOpenApi1_SendLoginResultEvent);
                axLGUBaseOpenApi1.SendRingEvent += new AxLGUBASEOPENAPILib._DLGUBaseOpenApiEvents_SendRingEventEventHandler(axLGUBaseOpenApi1_SendRingEvent);
                axLGUBaseOpenApi1.SendChannelListEvent += new AxLGUBASEOPENAPILib._DLGUBaseOpenApiEvents_SendChannelListEventEventHandler(axLGUBaseOpenApi1_SendChannelListEvent);
                axLGUBaseOpenApi1.SendChannelOutEvent += new AxLGUBASEOPENAPILib._DLGUBaseOpenApiEvents_SendChannelOutEventEventHandler(axLGUBaseOpenApi1_SendChannelOutEvent);

                m_host.Child = axLGUBaseOpenApi1;
                gdAxLGUBASEOPENAPI.Children.Add(m_host);
            }

            // An existing connection is dropped first, so calling this again starts a fresh login
            // with the current settings.
            if (axLGUBaseOpenApi1.IsConnected())
            {
                axLGUBaseOpenApi1.DisconnectServer();
            }

            //서버 로그인 요청
            if (!axLGUBaseOpenApi1.LoginServer(sLoginID, sPwd, sServerIP))
            {
                // When the login request fails, the saved status is set to "Off Line" and the user
                // sees an error dialog.
                Properties.Settings.Default.CentrexStatus = "Off Line";
                Properties.Settings.Default.Save();
                MsgBox.ShowError("LG U+ 로그인 실패!\r\n\r\n아이디와 비밀번호를 확인바랍니다.", "로그인 실패(Centrex)");
                return;
            }
        }


        private void SenderUDP(string sMsg)
        {
            // For two specific database users, the number is sent directly to every address in the
            // semicolon-separated DCS receiver list. Everyone else gets a single broadcast on the
            // local network.
            if (GVar.Db.DbUser == "customer01"|| GVar.Db.DbUser == "customer02")
            {
                m_UDP_SENDER = new UdpClient();

                string[] aryIp = Properties.Settings.Default.OpenSeeIDReceiveIPList_DCS.Split(';');
                // Each address is sent in its own try block, so one bad entry does not stop the
                // rest. For example, a trailing ';' leaves an empty entry, IPAddress.Parse throws
                // on it, and the exception is swallowed.
                for (int i = 0; i < aryIp.Length; i++)
                {
                    try
                    {
                        IPEndPoint endPoint_Sender = new IPEndPoint(IPAddress.Parse(aryIp[i].ToString()), PORT_NUM);

                        m_UDP_SENDER.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);

                        // The number is sent as UTF-8 bytes, which Receive decodes the same way.
                        // Sender and receiver must stay on the same encoding and on PORT_NUM.
                        Byte[] sendBytes = Encoding.UTF8.GetBytes(sMsg);

                        m_UDP_SENDER.Send(sendBytes, sendBytes.Length, endPoint_Sender);
                    }
                    catch (Exception ex)
                    {
                    }
                }

                m_UDP_SENDER.Close();
            }
            else
            {

                // A new UdpClient is created for each call and closed right after sending, so
                // nothing stays open between sends.
                m_UDP_SENDER = new UdpClient();

                IPEndPoint endPoint_Sender = new IPEndPoint(IPAddress.Broadcast, PORT_NUM);

                m_UDP_SENDER.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);

                Byte[] sendBytes = Encoding.UTF8.GetBytes(sMsg);

                m_UDP_SENDER.Send(sendBytes, sendBytes.Length, endPoint_Sender);

                m_UDP_SENDER.Close();
            }
        }

        /// <summary>
        /// 인바운드에서 메시지 수신 처리
        /// </summary>
        public void ReceiverUDP()
        {
            // Receiving is opt-in. When broadcast receiving is off, no socket is bound and nothing
            // is received.
            if (Properties.Settings.Default.OpenSeeIDReceiveBroadcast == false)
            {
                return;
            }

            //로컬 IP 찾기
            IPHostEntry host;
            host = Dns.GetHostEntry(Dns.GetHostName());
            // The first IPv4 address of this host is stored, so that Receive can drop datagrams
            // this machine sent itself. On a host with several IPv4 addresses, only the first one
            // is used for that check.
            foreach (IPAddress ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    m_MyIP_Local = ip.ToString();
                    break;
                }
            }

            // Calling this again closes the previous socket before binding a new one, so only one
            // receiver on this port is open in this window.
            if (m_UDP_RECEIVER != null)
            {
                m_UDP_RECEIVER.Close();
            }

            m_UDP_RECEIVER = new UdpClient();

            IPEndPoint endPoint_Receiver = new IPEndPoint(IPAddress.Any, PORT_NUM);

            // ReuseAddress must be set before Bind to take effect. Binding IPAddress.Any accepts
            // datagrams on every interface.
            m_UDP_RECEIVER.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);

            m_UDP_RECEIVER.ExclusiveAddressUse = false;
            m_UDP_RECEIVER.Client.Bind(endPoint_Receiver);

            StartListening();
        }

        private void StartListening()
        {
            ar_ = m_UDP_RECEIVER.BeginReceive(Receive, new object());
        }

        /// <summary>
        /// This runs as the asynchronous callback, on a thread-pool thread rather than the UI
        /// thread, so CIDManager.InputSeeID is also called from that thread.
        /// </summary>
        private void Receive(IAsyncResult ar)
        {
            try
            {
                if (m_UDP_RECEIVER != null)
                {
                    IPEndPoint ip = new IPEndPoint(IPAddress.Any, PORT_NUM);
                    // EndReceive fills ip with the sender's endpoint, replacing the Any
                    // placeholder.
                    Byte[] receiveBytes = m_UDP_RECEIVER.EndReceive(ar, ref ip);
                    string receiveString = Encoding.UTF8.GetString(receiveBytes);

                    // Listening starts again before the number is processed, so a slow InputSeeID
                    // does not delay the next datagram. If an exception is thrown before this
                    // line, for example after the socket was closed, the loop stops until
                    // ReceiverUDP runs again.
                    StartListening();

                    // The endpoint string has the form "address:port", and the part before the
                    // first ':' is compared with the local IPv4 address, so datagrams sent by this
                    // machine are ignored.
                    if (ip.ToString().Split(':')[0].ToString() != m_MyIP_Local)
                    {
                        CIDManager.InputSeeID(receiveString, 0, false);
                    }
                }
            }
            catch (System.Net.Sockets.SocketException sockEx)
            {
                WriteLog_Centrex(string.Format("SocketException : {0}", sockEx.Message));
            }
            catch (Exception ex)
            {

                WriteLog_Centrex(string.Format("Exception : {0}", ex.Message));
            }
        }

        private void WriteLog_Centrex(string sLog)
        {
            StringBuilder sbLog = new StringBuilder();

            sbLog.AppendLine(string.Format("{0:yyyy-MM-dd HH:mm:ss}", System.DateTime.Now) + " " + sLog);

            // Logs go to Log\CID\Centrex under the application folder, with one file per day named
            // log_yyyy-MM-dd and no extension. Each line starts with a timestamp.
            string sLogPath = System.AppDomain.CurrentDomain.BaseDirectory + "\\Log\\CID\\Centrex";
            if (System.IO.Directory.Exists(sLogPath) == false)
            {
                System.IO.Directory.CreateDirectory(sLogPath);
            }

            string sLogFile = sLogPath + "\\" + "log_" + string.Format("{0:yyyy-MM-dd}", System.DateTime.Now);

            // A failed write is swallowed, so logging never throws back into the receive callback.
            try
            {
                System.IO.File.AppendAllText(sLogFile, sbLog.ToString());
            }
            catch (Exception exLog)
            { }//에러여도 그냥패스
        }


        /// <summary>
        /// The caller supplies the dictionary and keeps ownership of it. The first pipe-separated
        /// token is stored under "EVENT". Each later token must have the form key:value, and only
        /// the text between the first and second ':' is kept as the value. The method returns false
        /// on any exception, and entries added before the failure stay in the dictionary.
        /// </summary>
        private bool ParseMsg(Dictionary<string, string> list, string msg)
        {
            bool bResult = false;
            try
            {
                string[] arrMsg = msg.Split('|');

                list.Add("EVENT", arrMsg[0].ToString());

                string[] variable;
                int iCount = 0;
                // For two specific database users, every token is parsed. For everyone else the
                // last token is skipped, such as the empty one after a trailing '|'. For example,
                // "RING|A:1|B:2|" gives EVENT=RING, A=1 and B=2. Parsed in full, the trailing
                // empty token has no ':' and the method returns false.
                if (GVar.Db.DbUser == "customer01" || GVar.Db.DbUser == "customer02")
                {
                    iCount = arrMsg.Length;
                }
                else
                {
                    iCount = arrMsg.Length - 1;
                }

                for (int i = 1; i < iCount; i++)
                {

                    variable = arrMsg[i].ToString().Split(':');

                    // A repeated key makes Dictionary.Add throw, and so does a token without ':',
                    // because variable[1] does not exist. Either case ends the parse with false.
                    list.Add(variable[0], variable[1].ToString());
                }

                bResult = true;
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
            }
            return bResult;
        }

    }
}

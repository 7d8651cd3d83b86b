/*
 * Runs a customer-facing POS display that shows a grid of sale detail rows, total, balance and
 * point fields, an office logo and rotating advertising images, with callers pushing data in
 * through the public Sync and Update methods. The window content is scaled to fill the client
 * area: its natural size is measured once, and every resize stores new factors in one
 * ScaleTransform that is set as the content's LayoutTransform. A 3-second DispatcherTimer steps
 * through the image files found in m_Path, rescanning the folder after each full pass, and when
 * the folder has no images it alternates two built-in pictures instead. InitFormConfig lays out
 * the panels from user config, Settings.Default and GVar.ConfigDB. A window-message hook blocks
 * moving and title-bar double-clicks while POS_WindowFix is set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Properties;
using MjLib;
using MjWpfControls;

namespace J3Main
{
    public partial class PosViewWindow
    {
        /// <summary>
        /// Unscaled content size measured by CaptureBaseSizeOnce; while either value is zero or
        /// less, ChangeSize does nothing.
        /// </summary>
        double orginalWidth;
        double originalHeight;

        /// <summary>
        /// One transform is reused; ChangeSize updates its factors and reassigns it to the content
        /// on every resize.
        /// </summary>
        ScaleTransform m_scale = new ScaleTransform();

        /// <summary>
        /// Set only once a positive size has been measured, so an early zero measurement is retried
        /// on the next call.
        /// </summary>
        bool _baseSizeCaptured;
        /// <summary>
        /// Guard that keeps ApplyScaleToClient from running nested inside itself.
        /// </summary>
        bool _isApplyingScale;

        IConfigManager m_cfgForm = null;
        IConfigManager m_cfgGrid = null;

        DataTable m_dtTableDet       = null;
        DataRow   m_dtRowOffices     = null;

        List<String> adverList = new List<string>();

        /// <summary>
        /// When adverList has files, the index of the next file to show; when it is empty, a 0/1
        /// toggle between the two packaged images.
        /// </summary>
        int    m_ImageType = 0;
        string m_Path      = System.Windows.Forms.Application.StartupPath + "/Images/포스광고이미지";
        string m_Path_Logo = System.Windows.Forms.Application.StartupPath + "/Images/포스사용자로고이미지";

        DispatcherTimer m_tmr       = null;
        Uri             m_imgUrl    = null; 

        /// <summary>
        /// True while GetImgFileList rebuilds adverList; tmr_Tick and SetAdver return early while
        /// it is set.
        /// </summary>
        bool m_bFindingFile = false;

        public PosViewWindow()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            // The grid config is looked up by the form config's ID, so the form config must be
            // loaded first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            orginalWidth = 0;
            originalHeight = 0;

            m_dtTableDet = null;
            m_ImageType  = 0;

            // Scanned here so Window_Loaded can show the first image at once; m_tmr is still null
            // at this point, so GetImgFileList skips its Stop and Start calls.
            GetImgFileList();
        }

        private void GetImgFileList()
        {
            m_bFindingFile = true;

            if (m_tmr != null)
                m_tmr.Stop();
            
            //폴더가 없으면 만든다.
            if (!Directory.Exists(m_Path))
                Directory.CreateDirectory(m_Path);

            // GetFiles returns full paths, and those paths are stored and later used directly as
            // image URIs.
            string[] arrImg = Directory.GetFiles(m_Path);
            adverList.Clear();


            //이미지 파일만 추가를 한다.
            foreach (string fileCount in arrImg)
            {
                string fileName = System.IO.Path.GetFileName(fileCount);

                // Matching uses EndsWith on the lowered name, so only files whose name ends with
                // one of these extensions are taken.
                if (fileName.ToLower().EndsWith(".jpg") || fileName.ToLower().EndsWith(".bmp") || fileName.ToLower().EndsWith(".gif") || fileName.ToLower().EndsWith(".png"))
                {
                    // Keeps adverList free of duplicate paths.
                    if(adverList.Contains(fileCount) == false)
                          adverList.Add(fileCount);
                }
            }

            m_bFindingFile = false;

            if (m_tmr != null)
                m_tmr.Start();
        }

        #region Formater

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load routine rejects the window, it closes before any of the setup
            // below runs.
            if (! GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            if (m_cfgForm.GetValue("WindowState", "") == "Maximized")
                WindowState = System.Windows.WindowState.Maximized;

            // The base size is measured first, then scaling is queued at Loaded priority so it
            // runs once layout has given the window a real client size.
            CaptureBaseSizeOnce();
            Dispatcher.BeginInvoke(new Action(ApplyScaleToClient), System.Windows.Threading.DispatcherPriority.Loaded);

            InitSpread();
            InitFormConfig();

            // Creates m_tmr, which Window_Closing later stops.
            SetTimer();

            SetFormStyle();

            // Shows the first file immediately instead of waiting 3 seconds; SetAdver advances the
            // index, so the first tick shows the next file.
            if (adverList.Count > 0)
                SetAdver();

            this.Focus();
        }

        private void InitSpread()
        {
            dataGrid.FontSize = 18;

            dataGrid.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

            // Quantity and price use their own decimal settings, while the four amount columns and
            // the three total text fields all share OptAmtDecNum.
            this.dataGrid.SetColumnTypeNumber("qty",      GVar.ConfigDB.OptQtyDecNum,   true, false, true, false);
            this.dataGrid.SetColumnTypeNumber("price",    GVar.ConfigDB.OptPriceDecNum, true, false, true, false);
            this.dataGrid.SetColumnTypeNumber("sup_amt",  GVar.ConfigDB.OptAmtDecNum,   true, false, true, false);
            this.dataGrid.SetColumnTypeNumber("vat",      GVar.ConfigDB.OptAmtDecNum,   true, false, true, false);
            this.dataGrid.SetColumnTypeNumber("dc",       GVar.ConfigDB.OptAmtDecNum,   true, false, true, false);
            this.dataGrid.SetColumnTypeNumber("tot_amt",  GVar.ConfigDB.OptAmtDecNum,   true, false, true, false);

            txtTot.DecimalPlaces     = GVar.ConfigDB.OptAmtDecNum;
            txtBalance.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtBalnLast.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Stopped before closing so no tick swaps images on a closing window.
            m_tmr.Stop();

            // PosViewWindow 닫힐 때 WindowsState = Maximized 값은 저장 
            if (WindowState == System.Windows.WindowState.Maximized)
                m_cfgForm.SetValue("WindowState", "Maximized");
            else
                m_cfgForm.SetValue("WindowState", "");

            GMod.WindowClosingCommon(this, m_cfgForm);

            // "그리드의 컬럼폭 저장" 컨트롤 사용여부는 GridControl 의 AllowSaveColumnsLayout 값으로 결정한다.
            // 명시적 저장이며 형식은 사용자설정의 폼에서 저장한다.
            dataGrid.MjSaveLayout();
        }

        #endregion

        #region CustEvent
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        #region CustMethods

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Each resize recomputes the scale from the current client area rather than from the
            // new window size in the event args.
            ApplyScaleToClient();
        }

        void ChangeSize(double width, double height)
        {
            // Prevents division by zero before the base size is known.
            if (orginalWidth <= 0 || originalHeight <= 0)
                return;

            // Example: base 800x600 and target 1198x898 give ScaleX 1.4975 and ScaleY about
            // 1.4967; the two axes scale independently, so content can stretch.
            m_scale.ScaleX = width / orginalWidth;
            m_scale.ScaleY = height / originalHeight;

            ((FrameworkElement)Content).LayoutTransform = m_scale;
        }

        #endregion

        /// <summary>
        /// Field order matches the Win32 RECT that GetClientRect fills in.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [DllImport("user32.dll", SetLastError = true)]
        static extern bool GetClientRect(IntPtr hWnd, out RECT lpRect); 

        /// <summary>
        /// Measuring with an infinite constraint yields the content's natural size, and the
        /// transform is set to identity meanwhile so an already applied scale does not enter the
        /// result.
        /// </summary>
        private void CaptureBaseSizeOnce()
        {
            if (_baseSizeCaptured)
                return;

            var fe = Content as FrameworkElement;
            if (fe == null)
                return;

            // 현재 transform 영향 없이 "원본 크기" 측정
            var old = fe.LayoutTransform;
            fe.LayoutTransform = Transform.Identity;

            fe.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            orginalWidth = fe.DesiredSize.Width;
            originalHeight = fe.DesiredSize.Height;

            fe.LayoutTransform = old;

            // A zero measurement, such as before the content has been laid out, leaves the flag
            // false so the next call tries again.
            _baseSizeCaptured = (orginalWidth > 0 && originalHeight > 0);
        }

        private void ApplyScaleToClient()
        {
            if (_isApplyingScale) return;
            _isApplyingScale = true;
            try
            {
                CaptureBaseSizeOnce();

                var client = GetClientSizeInDips();

                // 스케일러블 컨테이너가 client 꽉 채우는 구조이므로,
                // scaleW/H가 거의 1 근처로 떨어지면서 오차만 남는다.
                // "조금 덜 크게" 계산해서 테두리 밖으로 튀는 문제 방지.
                double targetW = Math.Max(0, client.Width - 2);
                double targetH = Math.Max(0, client.Height - 2);

                ChangeSize(targetW, targetH);
            }
            finally
            {
                _isApplyingScale = false;
            }
        }

        /// <summary>
        /// GetClientRect gives the client area in device pixels without border and title bar,
        /// unlike ActualWidth and ActualHeight, which are only the fallback when there is no handle
        /// or the call fails; raw pixels are returned when no composition target exists.
        /// </summary>
        private Size GetClientSizeInDips()
        {
            var hwnd = new WindowInteropHelper(this).Handle;
            if (hwnd == IntPtr.Zero)
                return new Size(ActualWidth, ActualHeight);

            RECT r;
            if (!GetClientRect(hwnd, out r))
                return new Size(ActualWidth, ActualHeight);

            double pxW = Math.Max(0, r.Right - r.Left);
            double pxH = Math.Max(0, r.Bottom - r.Top);

            var src = PresentationSource.FromVisual(this);
            if (src?.CompositionTarget == null)
                return new Size(pxW, pxH);

            // 핵심: TransformFromDevice (px -> DIP)
            Matrix m = src.CompositionTarget.TransformFromDevice;
            // Example: at 144 DPI the matrix scales by 96/144, so 1800x1350 pixels become 1200x900
            // DIPs.
            Point pt = m.Transform(new Point(pxW, pxH));
            return new Size(pt.X, pt.Y);
        }

        private void SetTimer()
        {
            m_tmr          = new DispatcherTimer();
            // Each tick shows the next image, so every image stays on screen for 3 seconds.
            m_tmr.Interval = TimeSpan.FromSeconds(3);
            m_tmr.Tick     += tmr_Tick;
            m_tmr.Start();
        }

        private void tmr_Tick(object sender, EventArgs e)
        {
            // 이미지 파일 목록 불러오는중
            if (m_bFindingFile)
                return;

            m_imgUrl = null;

            // With no files, the two packaged images alternate and the folder is rescanned on
            // every tick, so files added later are picked up on the next tick.
            if (adverList.Count == 0)
            {
                if(m_ImageType == 0)
                {
                    m_imgUrl = new Uri("/Images/POS_View01.png", UriKind.Relative);
                    m_ImageType = 1;
                }
                else
                {
                    m_imgUrl = new Uri("/Images/POS_View02.png", UriKind.Relative);
                    m_ImageType = 0;
                }

                // BitmapSource에 Uri 할당
                img_Advert.Source = new BitmapImage(m_imgUrl);

                GetImgFileList();

                return;
            }

            SetAdver();
        }

        private void SetAdver()
        {
            if (m_bFindingFile)
                return;

            // Resets an index left past the end after a rescan shrank the list.
            if (m_ImageType >= adverList.Count)
                m_ImageType = 0;

            //파일이 있는지 체크한다.
            if (File.Exists(adverList[m_ImageType]))
            {
                BitmapImage img = new BitmapImage();

                img.BeginInit();
                img.UriSource = new Uri(adverList[m_ImageType], UriKind.RelativeOrAbsolute);
                // OnLoad decodes the whole image at EndInit, so the file is not kept open while
                // the image is displayed.
                img.CacheOption = BitmapCacheOption.OnLoad;
                img.EndInit();
                img_Advert.Source = img;

                
            }

            //이미지 순서를 바꾼다.
            if (adverList.Count - 1 == m_ImageType)
            {
                m_ImageType = 0;
                GetImgFileList();
            }
            else
                m_ImageType++;
        }

        public void InitFormConfig()
        {
            //일괄 DC 적용방식에 따라서 DC란을 그리드에 보여준다.
            if (GVar.ConfigDB.GetValue("일괄DC적용방식", "0").ToString() == "0")
            {
                dataGrid.Columns.GetColumnByFieldName("dc").Visible          = true;
                dataGrid.Columns.GetColumnByFieldName("dc").ShowInColumnChooser = true;
            }
            else
            {
                dataGrid.Columns.GetColumnByFieldName("dc").Visible          = false;
                dataGrid.Columns.GetColumnByFieldName("dc").ShowInColumnChooser = false;
            }

            // The POS options are read from the config saved under the "PosSetUpWindow" name.
            IConfigManager m_Posfg = GMod.GetUserConfig("PosSetUpWindow");

            //미수금 감추기가 체크되어 있지 않은 경우
            if (m_Posfg.GetValue("POS_미수금숨김", false.ToString()) == false.ToString())
            {
                //총계를 크게 보여주고, 미수금액은 감춘다.
                if (Settings.Default.POS_PosDisplay_Misu == false)
                {
                    dcp_Baln.Visibility = Visibility.Collapsed;
                    lab_Tot.FontSize    = 40;
                    txtTot.FontSize     = 40;
                    txtTot.Height       = 75;
                }
                else
                {
                    dcp_Baln.Visibility = Visibility.Visible;
                    lab_Tot.FontSize    = 25;
                    txtTot.FontSize     = 25;
                    txtTot.Height       = 40;
                }
            }
            else
            {
                dcp_Baln.Visibility = Visibility.Collapsed;
                lab_Tot.FontSize    = 40;
                txtTot.FontSize     = 40;
                txtTot.Height       = 75;
            }

            //사용자 로고를 가져올건지 판단한다.
            if (Settings.Default.POS_UserLogo == true)
            {
                Uri baseUri = new Uri("pack://application:,,,/Images/POS_MAIN_bg2.png");

                BaseLogo.ImageSource = new BitmapImage(baseUri);
                dpLogo.IsEnabled     = true;
                LoadLogoImage();
            }
            else
            {
                Uri baseUri = new Uri("pack://application:,,,/Images/POS_MAIN_bg.png");

                BaseLogo.ImageSource = new BitmapImage(baseUri);
                UserLogo.ImageSource = null;
                dpLogo.IsEnabled = false;
            }

            // 포인트 관리가 아닌 경우 포인트를 숨김 처리한다.
            if (GVar.ConfigDB.AddonPointManage == false)
            {
                lab_Point.Visibility = Visibility.Collapsed;
                txtPoint.Visibility = Visibility.Collapsed;

                // The total spans 3 grid columns when the point fields are hidden and 1 column
                // when they are shown, leaving room for them beside it.
                txtTot.SetValue(Grid.ColumnSpanProperty, 3);
            }
            else
            {
                //포인트 관리를 체크하고 있는 경우 고객 표시 화면 포인트 표시 여부를 판단한다.
                if (m_Posfg.GetValue("POS_고객표시화면포인트표시", false.ToString()) == false.ToString())
                {
                    lab_Point.Visibility = Visibility.Collapsed;
                    txtPoint.Visibility = Visibility.Collapsed;

                    txtTot.SetValue(Grid.ColumnSpanProperty, 3);

                    //총액, 미수금, 전미수금, 포인트 라벨 table 에서 벗어난 경우 발생하는 문제 개선 (총액, 미수금, 전미수금만 있을 경우)
                    if (Settings.Default.POS_PosDisplay_Misu == false)
                    {
                        dcp_Baln.Visibility = Visibility.Collapsed;
                        lab_Tot.FontSize    = 35;
                        txtTot.FontSize     = 35;
                        txtTot.Height       = 75;
                    }
                    else
                    {
                        dcp_Baln.Visibility = Visibility.Visible;
                        lab_Tot.FontSize    = 25;
                        txtTot.FontSize     = 25;
                        txtTot.Height       = 40;
                    }
                }
                else
                {
                    lab_Point.Visibility    = Visibility.Visible;
                    txtPoint.Visibility     = Visibility.Visible;

                    txtTot.SetValue(Grid.ColumnSpanProperty, 1);

                    //총액, 미수금, 전미수금, 포인트 라벨 table 에서 벗어난 경우 발생하는 문제 개선
                    if (Settings.Default.POS_PosDisplay_Misu == false)
                    {
                        dcp_Baln.Visibility = Visibility.Collapsed;
                        lab_Tot.FontSize    = 35;
                        txtTot.FontSize     = 35;
                        txtTot.Height       = 75;

                        lab_Point.FontSize = 35;
                        txtPoint.FontSize = 35;
                        txtPoint.Height = 75;

                        txtPoint.VerticalContentAlignment = VerticalAlignment.Center;
                        txtTot.VerticalContentAlignment   = VerticalAlignment.Center;
                    }
                    else
                    {
                        dcp_Baln.Visibility = Visibility.Visible;
                        lab_Tot.FontSize    = 25;
                        txtTot.FontSize     = 25;
                        txtTot.Height       = 40;
                        
                        lab_Point.FontSize = 25;
                        txtPoint.FontSize  = 25;
                        txtPoint.Height    = 40;
                        
                        txtPoint.VerticalContentAlignment = VerticalAlignment.Center;
                        txtTot.VerticalContentAlignment   = VerticalAlignment.Center;
                    }
                    
                }
            }

            // With ads shown, the grid and bottom panel span 10 columns and the ad panel 5; with
            // ads hidden, the grid and bottom panel take all 15.
            if (m_Posfg.GetValue("POS_고객표시화면광고숨김", false.ToString()) == false.ToString())
            {
                //그리드는 2칸을 사용 합니다.
                dcp_Grid.SetValue(Grid.ColumnSpanProperty, 10);
                //광와고는 1칸을 사용합니다.
                dcp_Ad.SetValue(Grid.ColumnSpanProperty, 5);
                //광와고 표시
                dcp_Ad.Visibility = Visibility.Visible;
                dpBottom.SetValue(Grid.ColumnSpanProperty, 10);
            }
            else
            {
                dcp_Grid.SetValue(Grid.ColumnSpanProperty, 15);
                dcp_Ad.Visibility = Visibility.Collapsed;
                dpBottom.SetValue(Grid.ColumnSpanProperty, 15);
            }
        }
        
        private void LoadLogoImage()
        {
            #region 로고이미지
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // The office row is selected by the logged-in user's office code; a DBNull logo_img1
            // is passed on as null.
            sb.Append(String.Format("SELECT a.* FROM offices AS a where code = {0}", GVar.LoginUser.OfficeCode));

            m_dtRowOffices = GVar.Db.GetDataRow(sb.ToString());

            TableBase.BlobToImageBrush(m_dtRowOffices["logo_img1"] == DBNull.Value ? null : (byte[])m_dtRowOffices["logo_img1"], UserLogo);

            #endregion
        }

        #region CustomEvent + CustomMethod
        public void TableSync(DataTable _dtTable)
        {
            // The grid is bound to the caller's DataTable itself, and the primary key on "seq" is
            // set on that same table.
            m_dtTableDet = null;
            m_dtTableDet = _dtTable;
            GVar.Db.CreateTablePrimaryKey(m_dtTableDet, new string[] { "seq" });

            dataGrid.ItemsSource = m_dtTableDet;
        }

        public void CustNameSync(string _sCust)
        {
            lab_CustName.Content = _sCust;
        }

        /// <summary>
        /// 0 sets txtTot, 1 sets txtBalance, 2 sets txtBalnLast; any other value is ignored.
        /// </summary>
        public void TextSync(int _iType, string _sText)
        {
            if (_iType == 0)
                txtTot.Text = _sText;
            else if (_iType == 1)
                txtBalance.Text = _sText;
            else if (_iType == 2)
                txtBalnLast.Text = _sText;
        }

        public void UpdateDisplayPoint(string _sPoint)
        {
            txtPoint.Text = _sPoint;
        }
        #endregion

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            // The hook is added in SourceInitialized because the window handle exists from that
            // point on.
            IntPtr handle = (new WindowInteropHelper(this)).Handle;

            HwndSource.FromHwnd(handle).AddHook(new HwndSourceHook(WndProc));
        }

        const int WM_SYSCOMMAND = 0x0112;
        const int SC_MOVE = 0xF010;

        const int WM_NCLBUTTONDBLCLK = 0xA3;

        /// <summary>
        /// Setting handled to true stops default processing, so with POS_WindowFix on, a
        /// double-click on the title bar does not maximize or restore, and a system move command
        /// does not move the window.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WM_NCLBUTTONDBLCLK:
                    if (Settings.Default.POS_WindowFix == true)
                    {
                        handled = true;
                    }
                break;

                case WM_SYSCOMMAND:
                    // The low four bits of wParam are masked off so variants of the move command
                    // still match SC_MOVE; for example 0xF012 masks to 0xF010.
                    int command = wParam.ToInt32() & 0xfff0;
                    if (command == SC_MOVE)
                    {
                        if (Settings.Default.POS_WindowFix == true)
                        {
                            handled = true;
                        }
                    }
                break;
            }
            return IntPtr.Zero;
        }

        public void SetFormStyle()
        {
            // A fixed window uses the ToolWindow style; otherwise it uses a normal single border.
            if (Settings.Default.POS_WindowFix == true)
            {
                this.WindowStyle = System.Windows.WindowStyle.ToolWindow;
            }
            else
            {
                this.WindowStyle = System.Windows.WindowStyle.SingleBorderWindow;
            }
        }

        private void DockPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {     
        }
    }
}

/*
 * Shows up to six product pictures from a data row in a DevExpress layout control, putting a
 * bundled placeholder image in any slot whose picture is empty or cannot be found. Refresh reads
 * two config flags. One picks between the pic1..pic6 columns and the pic1_add..pic6_add columns,
 * and the other decides whether missing files may be fetched into a per-product local folder.
 * GetBitMap turns each slot into a bitmap by trying the given path, then a local cache folder,
 * then a download, and finally the placeholder. ImageContainer opens a clicked picture in its
 * associated program when the picture does not come from a pack URI.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.LayoutControl;
using DevExpress.Xpf.Scheduler;
using J3Main.BaseClasses;
using J3Main.DbObject;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// ImageCalleryWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ImageCalleryWindow : System.Windows.Controls.UserControl
    {
        string m_sLocalFilePath = AppDomain.CurrentDomain.BaseDirectory + "\\이미지파일";
        string m_sLocalFilePathBrinelix = AppDomain.CurrentDomain.BaseDirectory + "\\Amazon";
        /// <summary>
        /// Loaded from config on every Refresh and forced to false whenever m_bProdViewLoacl is
        /// true, so download mode and the *_add columns never combine.
        /// </summary>
        bool m_bImageFtp = false;
        /// <summary>
        /// When true, Refresh reads the pic1_add..pic6_add columns instead of pic1..pic6.
        /// </summary>
        bool m_bProdViewLoacl = false;
        
        public ImageCalleryWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// If the new width is infinite, the stored original width becomes NaN; any finite width
        /// clears the stored height instead, so only one dimension of MaximizedElementOriginalSize
        /// stays fixed.
        /// </summary>
        void layoutImagesItemsSizeChanged(object sender, ValueChangedEventArgs<Size> e)
        {
            Size maximizedOriginalSize = layoutImages.MaximizedElementOriginalSize;
            if (double.IsInfinity(e.NewValue.Width))
                maximizedOriginalSize.Width = Double.NaN;
            else
                maximizedOriginalSize.Height = Double.NaN;
            // Size is a struct, so the edited copy has to be assigned back or the control keeps
            // its old value.
            layoutImages.MaximizedElementOriginalSize = maximizedOriginalSize;
        }

        private void LayoutImages_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Before any row is chosen the gallery already shows six placeholders, matching the
            // six cells Refresh fills later.
            Refresh_Clear();
        }

        public void Refresh_Clear()
        {
            layoutImages.ItemsSource = null;
            
            List<BitmapImage> bitmaps = new List<BitmapImage>();
            for (int i = 0; i < 6; i++)
            {
                bitmaps.Add(new BitmapImage(new Uri("/Images/galbelio_로고_32.png", UriKind.Relative)));
            }

            layoutImages.ItemsSource = bitmaps;
        }
        
        public void Refresh(DataRow _nRow)
        {
            // Boolean.Parse accepts only "True" or "False" in any letter case, so any other stored
            // config text throws FormatException; a missing key falls back to "False".
            m_bImageFtp = Boolean.Parse(GVar.ConfigDB.GetValue("상품이미지웹공유", "False"));
            m_bProdViewLoacl = Boolean.Parse(GVar.ConfigDB.GetValue("상품추가이미지표기", "False"));

            // Example: if both config flags are "True", m_bImageFtp ends as false, so GetBitMap
            // never downloads unless the add-on flag is set.
            if (m_bProdViewLoacl)
            {
                m_bImageFtp = false;
            }

            layoutImages.ItemsSource = null;
            List<BitmapImage> bitmaps = new List<BitmapImage>();

            string sLocalFile = "";
            
            if(m_bProdViewLoacl == false)
            { 
                // An empty column gives the placeholder; DBNull.ToString() is also empty, so null
                // columns do too. Otherwise ProductTable.GetImageUri builds the URI string and
                // GetBitMap resolves it with the row's code and slot number.
                if(_nRow["pic1"].ToString() == "")
                {
                    bitmaps.Add(new BitmapImage(new Uri("/Images/galbelio_로고_32.png", UriKind.Relative)));
                }
                else
                {
                    // The Uri constructor is given no UriKind, so the string from GetImageUri must
                    // be an absolute URI or a UriFormatException is thrown.
                    Uri mediaImg = new Uri(ProductTable.GetImageUri(sLocalFile + _nRow["pic1"].ToString()));
                    bitmaps.Add(GetBitMap(mediaImg, _nRow["code"].ToString(), 1));
                }

                if (_nRow["pic2"].ToString() == "")
                {
                    bitmaps.Add(new BitmapImage(new Uri("/Images/galbelio_로고_32.png", UriKind.Relative)));
                }
                else
                {
                    Uri mediaImg = new Uri(ProductTable.GetImageUri(sLocalFile + _nRow["pic2"].ToString()));
                    bitmaps.Add(GetBitMap(mediaImg, _nRow["code"].ToString(), 2));
                }

                if (_nRow["pic3"].ToString() == "")
                {
                    bitmaps.Add(new BitmapImage(new Uri("/Images/galbelio_로고_32.png", UriKind.Relative)));
                }
                else
                {
                    Uri mediaImg = new Uri(ProductTable.GetImageUri(sLocalFile + _nRow["pic3"].ToString()));
                    bitmaps.Add(GetBitMap(mediaImg, _nRow["code"].ToString(), 3));
                }

                if (_nRow["pic4"].ToString() == "")
                {
                    bitmaps.Add(new BitmapImage(new Uri("/Images/galbelio_로고_32.png", UriKind.Relative)));
                }
                else
                {
                    Uri mediaImg = new Uri(ProductTable.GetImageUri(sLocalFile + _nRow["pic4"].ToString()));
                    bitmaps.Add(GetBitMap(mediaImg, _nRow["code"].ToString(), 4));
                }

                if (_nRow["pic5"].ToString() == "")
                {
                    bitmaps.Add(new BitmapImage(new Uri("/Images/galbelio_로고_32.png", UriKind.Relative)));
                }
                else
                {
                    Uri mediaImg = new Uri(ProductTable.GetImageUri(sLocalFile + _nRow["pic5"].ToString()));
                    bitmaps.Add(GetBitMap(mediaImg, _nRow["code"].ToString(), 5));
                }

                if (_nRow["pic6"].ToString() == "")
                {
                    bitmaps.Add(new BitmapImage(new Uri("/Images/galbelio_로고_32.png", UriKind.Relative)));
                }
                else
                {
                    Uri mediaImg = new Uri(ProductTable.GetImageUri(sLocalFile + _nRow["pic6"].ToString()));
                    bitmaps.Add(GetBitMap(mediaImg, _nRow["code"].ToString(), 6));
                }
            }
            else
            {
                // Same six-slot pattern over the *_add columns. Entries are added in slot order 1
                // to 6, so a gallery position always matches its column number.
                if (_nRow["pic1_add"].ToString() == "")
                {
                    bitmaps.Add(new BitmapImage(new Uri("/Images/galbelio_로고_32.png", UriKind.Relative)));
                }
                else
                {
                    Uri mediaImg = new Uri(ProductTable.GetImageUri(sLocalFile + _nRow["pic1_add"].ToString()));
                    bitmaps.Add(GetBitMap(mediaImg, _nRow["code"].ToString(), 1));
                }

                if (_nRow["pic2_add"].ToString() == "")
                {
                    bitmaps.Add(new BitmapImage(new Uri("/Images/galbelio_로고_32.png", UriKind.Relative)));
                }
                else
                {
                    Uri mediaImg = new Uri(ProductTable.GetImageUri(sLocalFile + _nRow["pic2_add"].ToString()));
                    bitmaps.Add(GetBitMap(mediaImg, _nRow["code"].ToString(), 2));
                }

                if (_nRow["pic3_add"].ToString() == "")
                {
                    bitmaps.Add(new BitmapImage(new Uri("/Images/galbelio_로고_32.png", UriKind.Relative)));
                }
                else
                {
                    Uri mediaImg = new Uri(ProductTable.GetImageUri(sLocalFile + _nRow["pic3_add"].ToString()));
                    bitmaps.Add(GetBitMap(mediaImg, _nRow["code"].ToString(), 3));
                }

                if (_nRow["pic4_add"].ToString() == "")
                {
                    bitmaps.Add(new BitmapImage(new Uri("/Images/galbelio_로고_32.png", UriKind.Relative)));
                }
                else
                {
                    Uri mediaImg = new Uri(ProductTable.GetImageUri(sLocalFile + _nRow["pic4_add"].ToString()));
                    bitmaps.Add(GetBitMap(mediaImg, _nRow["code"].ToString(), 4));
                }

                if (_nRow["pic5_add"].ToString() == "")
                {
                    bitmaps.Add(new BitmapImage(new Uri("/Images/galbelio_로고_32.png", UriKind.Relative)));
                }
                else
                {
                    Uri mediaImg = new Uri(ProductTable.GetImageUri(sLocalFile + _nRow["pic5_add"].ToString()));
                    bitmaps.Add(GetBitMap(mediaImg, _nRow["code"].ToString(), 5));
                }

                if (_nRow["pic6_add"].ToString() == "")
                {
                    bitmaps.Add(new BitmapImage(new Uri("/Images/galbelio_로고_32.png", UriKind.Relative)));
                }
                else
                {
                    Uri mediaImg = new Uri(ProductTable.GetImageUri(sLocalFile + _nRow["pic6_add"].ToString()));
                    bitmaps.Add(GetBitMap(mediaImg, _nRow["code"].ToString(), 6));
                }
            }
            
            // The list always holds exactly six bitmaps, one per slot, whether each is a
            // placeholder or a loaded picture.
            layoutImages.ItemsSource = bitmaps;
        }

        /// <summary>
        /// Picks a mode in priority order: the add-on flag, then m_bImageFtp, then plain local
        /// loading. In every mode an existing file at _Uri.LocalPath is loaded directly, and every
        /// path ends in a bitmap, so the result is never null.
        /// </summary>
        private BitmapImage GetBitMap(Uri _Uri, string _sCode, int _iType)
        {
            if (GVar.ConfigDB.AddonBrinelix1937Yn)
            { 
                if (File.Exists(_Uri.LocalPath.ToString()))
                {
                    return new BitmapImage(_Uri);
                }
                else
                {
                    string sFileName = _Uri.ToString().Substring(_Uri.ToString().LastIndexOf('/') + 1, _Uri.ToString().Length - _Uri.ToString().LastIndexOf('/') - 1);
                    if (File.Exists(m_sLocalFilePathBrinelix + "\\" + _sCode + "\\" + sFileName))
                    {
                        return ModProdImage.BitmapFromUri(new Uri(m_sLocalFilePathBrinelix + "\\" + _sCode + "\\" + sFileName));
                    }
                    else
                    { 
                        WaitDialog splashWindow = new WaitDialog(System.Windows.Application.Current.MainWindow, "[" + sFileName + Properties.Resources.Str04600);
                        if(splashWindow != null) {
                            splashWindow.Close();
                            splashWindow = null;
                        }

                        if(File.Exists(m_sLocalFilePathBrinelix + "\\" + _sCode + "\\" + sFileName))
                        {
                            return ModProdImage.BitmapFromUri(new Uri(m_sLocalFilePathBrinelix + "\\" + _sCode + "\\" + sFileName));
                        }
                        else
                        { 
                            return new BitmapImage(new Uri("/Images/galbelio_로고_32.png", UriKind.Relative));
                        }
                    }
                }
            }
            else if (m_bImageFtp)
            {
                if (File.Exists(_Uri.LocalPath.ToString()))
                {
                    return new BitmapImage(_Uri);
                }
                else
                {
                    // Same last-segment extraction as in the add-on branch.
                    string sFileName = _Uri.ToString().Substring(_Uri.ToString().LastIndexOf('/') + 1, _Uri.ToString().Length - _Uri.ToString().LastIndexOf('/') - 1);
                    // Uses a cached copy from an earlier download when one exists, which avoids a
                    // second download.
                    if (File.Exists(m_sLocalFilePath + "\\" + _sCode + "\\" + sFileName))
                    {
                        return ModProdImage.BitmapFromUri(new Uri(m_sLocalFilePath + "\\" + _sCode + "\\" + sFileName));
                    }
                    else
                    {
                        //로컬 없으면 FTP에서 로컬경로에 넣는다.
                        WaitDialog splashWindow = new WaitDialog(System.Windows.Application.Current.MainWindow, "[" + sFileName + Properties.Resources.Str04600);
                        // The download runs synchronously while the wait dialog is open. The
                        // dialog is closed only after the call returns, so a throwing download
                        // leaves it open.
                        ModProdImage.Download(_Uri.ToString(), _sCode);
                        if(splashWindow != null) {
                            splashWindow.Close();
                            splashWindow = null;
                        }
                        
                        // The cache path is checked again after the download, so a failed
                        // download, or one that saved elsewhere, falls back to the placeholder.
                        if (File.Exists(m_sLocalFilePath + "\\" + _sCode + "\\" + sFileName))
                        {
                            return ModProdImage.BitmapFromUri(new Uri(m_sLocalFilePath + "\\" + _sCode + "\\" + sFileName));
                        }
                        else
                        {
                            return new BitmapImage(new Uri("/Images/galbelio_로고_32.png", UriKind.Relative));
                        }
                    }
                }
            }
            else
            {
                // Plain mode never downloads: a picture missing from its local path always shows
                // as the placeholder.
                if (File.Exists(_Uri.LocalPath.ToString()))
                {
                    return new BitmapImage(_Uri);
                }
                else
                {
                    return new BitmapImage(new Uri("/Images/galbelio_로고_32.png", UriKind.Relative));
                }
            }
        }

    }

    /// <summary>
    /// Content control that, on left-button release, opens the underlying picture file with the
    /// shell.
    /// </summary>
    public class ImageContainer : ContentControlBase
    {
        protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            string ffile  = String.Empty;
            string sBlank = "";

            // Both casts assume the mouse target is an Image whose Source is a BitmapImage; any
            // other element or source type throws InvalidCastException.
            Image imgProd = (Image)e.MouseDevice.Target;
            if (imgProd.Source == null) return;
            BitmapImage bitmapImage = (BitmapImage)imgProd.Source;
            // Only images whose URI text does not start with "pack" are opened. Text shorter than
            // four characters makes Substring throw.
            if (bitmapImage.ToString().Substring(0, 4) != "pack")
            {
                ffile = bitmapImage.UriSource.LocalPath;
                if (File.Exists(ffile))
                {
                    // Process.Start with a file path opens it through the shell association, so
                    // the system's default viewer shows the picture.
                    System.Diagnostics.Process.Start(sBlank + ffile);
                }
            }
        }
    }

}

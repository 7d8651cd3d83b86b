/*
 * Lets the user choose print options: paper type, printer, margins, seal printing, seal image and
 * size, VAT type, and the Bigo check box. The values are kept in a per-user config named after the
 * class and the BizMode passed in. Window_Loaded fills the lists and then loads the stored values
 * into the controls, and Window_Closing writes the controls back whatever the dialog result.
 * Callers read the values afterwards through GetOptions, which reads the config rather than the
 * controls. F7 or the print button closes the dialog with a true result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;
using MjLib;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// Interaction logic for RecvPayPintOptionDialog.xaml
    /// </summary>
    public partial class RecvPayPintOptionDialog : Window
    {
        private BizMode m_bizMode;
        private IConfigManager m_cfgForm;
        private OptionWindowHelper m_helper;

        public RecvPayPintOptionDialog(BizMode _bizMode)
        {
            InitializeComponent();

            this.m_bizMode = _bizMode;
            // Each BizMode gets its own config: the class name, then "_", then the mode value.
            string sConfigName = this.GetType().Name + string.Format("_{0}", this.m_bizMode);
            m_cfgForm = GMod.GetUserConfig(sConfigName);
            m_helper = new OptionWindowHelper(m_cfgForm);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before the controls are filled.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            this.InitControls();
            // The lists must be filled before LoadSettings so that the stored selections can match
            // an item.
            this.LoadSettings();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            // Settings are saved on every close, including a cancel, so GetOptions called
            // afterwards returns what the controls last held.
            this.SaveSettings();
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            
            // Only F7 with no modifier keys prints; F7 with any modifier passes through.
            if (e.Key == System.Windows.Input.Key.F7)
            {
                if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                {
                    ControlsUtil.PerformClick(this.btnPrint);
                    e.Handled = true;
                }
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window, which runs Window_Closing and saves the
            // settings.
            this.DialogResult = true;
        }

        private void btnAddSeal_Click(object sender, RoutedEventArgs e)
        {
            // The seal pop-up decides first. Cancelling it leaves the seal as it is, and a delete
            // request clears the image, after which the file picker still opens.
            SealSavePopUpWindow formPop = new SealSavePopUpWindow(0);
            formPop.Owner = this;
            formPop.ShowDialog();

            if (formPop.DialogResult == false)
            {
                return;
            }

            if (formPop.m_DelYn)
            {
                DbObject.TableBase.BlobToImage(null, this.imgSeal);
                this.imgSeal.Source = null;
            }

            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.FileName = "Images";
            dlg.DefaultExt = ".gif";
            dlg.Filter = "Pictures (*.jpg;*.gif;*.png;*.bmp)|*.jpg;*.gif;*png;*bmp";

            if (dlg.ShowDialog() == true)
            {
                string zFile = dlg.FileName;
                // The file is read with a limit of 1024 * 16 = 16384 bytes. A null result shows
                // the message returned through zEMsg and keeps the current seal.
                long zMaxPicByte = 1024 * 16;
                string zEMsg;
                byte[] bytes = FileDir.ReadFileAllBytes(zFile, out zEMsg, zMaxPicByte);
                if (bytes == null)
                {
                    MessageBox.Show(zEMsg);
                    return;
                }

                BitmapImage imgSrc = new BitmapImage();
                imgSrc.BeginInit();
                // The image is loaded from the file path. GetSealImgUri later saves the image
                // source's string form, and LoadSeal turns that string back into a Uri.
                imgSrc.UriSource = new Uri(zFile);
                imgSrc.EndInit();
                imgSrc.Freeze();
                this.imgSeal.Source = imgSrc;
            }
        }

        private void InitControls()
        {
            //  인쇄양식을 리스트업 해둔다.
            List<KeyValuePair<int, string>> oList = new List<KeyValuePair<int, string>>();
            oList.Add(new KeyValuePair<int, string>(0, "『A4 반장 일반』양식지"));
            this.cmbPaperType.DisplayMemberPath = "Value";
            this.cmbPaperType.SelectedValuePath = "Key";
            // ToList gives the combo box a copy, so clearing oList below for the VAT list does not
            // empty the paper list.
            this.cmbPaperType.ItemsSource = oList.ToList();

            //  프린터 목록을 리스트업 해둔다.
            foreach (string sPrinter in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
            {
                this.cmbPrinter.Items.Add(sPrinter);
            }

            //  세액종류를 리스트업 해둔다.
            oList.Clear();
            oList.Add(new KeyValuePair<int, string>(0, "면세"));
            oList.Add(new KeyValuePair<int, string>(1, "별도"));
            oList.Add(new KeyValuePair<int, string>(2, "포함"));
            this.cmbVatType.DisplayMemberPath = "Value";
            this.cmbVatType.SelectedValuePath = "Key";
            // The keys 0, 1 and 2 are the values stored in the config, and LoadSettings defaults
            // to 0.
            this.cmbVatType.ItemsSource = oList.ToList();
        }

        private void LoadSettings()
        {
            // The helper was built on m_cfgForm, so its combo box and check box values sit in the
            // same config as the plain keys read here.
            m_helper.LoadSettingComboBox(this.cmbPaperType, "입출금전표인쇄_인쇄양식", "0");

            string sPrinter = m_cfgForm.GetValue("입출금전표인쇄_프린터", "");
            // When no printer is stored and GMod.DrivePrintYn() is true, the full name of the
            // local default print queue is used; with no default queue this gives an empty string.
            if (string.IsNullOrEmpty(sPrinter) && GMod.DrivePrintYn())
            {
                //  저장된 프린터가 없는데 드라이버를 사용하는 경우엔 기본 프린터를 가져온다.
                System.Printing.LocalPrintServer oServer = new System.Printing.LocalPrintServer();
                sPrinter = oServer.DefaultPrintQueue?.FullName ?? string.Empty;
            }
            this.cmbPrinter.SelectedValue = sPrinter;

            this.txtUpMargin.Text = m_cfgForm.GetValue("입출금전표인쇄_위쪽여백", "0");
            this.txtLeftMargin.Text = m_cfgForm.GetValue("입출금전표인쇄_왼쪽여백", "0");
            this.m_helper.LoadSettingCheckBox(this.chkPrintSeal, "입출금전표인쇄_도장인쇄", false);

            string sSealImgUri = m_cfgForm.GetValue("입출금전표인쇄_도장", "");
            // LoadSeal runs only when a non-empty seal string is stored.
            if (!string.IsNullOrEmpty(sSealImgUri))
            {
                this.LoadSeal(sSealImgUri);
            }
            // The seal size defaults to "1.8" when nothing is stored.
            this.txtSealSize.Text = m_cfgForm.GetValue("입출금전표인쇄_도장사이즈", "1.8");
            
            this.m_helper.LoadSettingComboBox(this.cmbVatType, "입출금전표인쇄_세액종류", "0");

            this.m_helper.LoadSettingCheckBox(this.chkPrintBigo, "입출금전표인쇄_비고인쇄", false);
        }

        private void SaveSettings()
        {            
            this.m_helper.SaveSettingComboBox(this.cmbPaperType, "입출금전표인쇄_인쇄양식");
            this.m_helper.SaveSettingComboBox(this.cmbPrinter, "입출금전표인쇄_프린터");
            this.m_cfgForm.SetValue("입출금전표인쇄_위쪽여백", this.txtUpMargin.Text);
            this.m_cfgForm.SetValue("입출금전표인쇄_왼쪽여백", this.txtLeftMargin.Text);
            this.m_helper.SaveSettingCheckBox(this.chkPrintSeal, "입출금전표인쇄_도장인쇄");
            // With no seal image, an empty string is stored, and the next LoadSettings skips it.
            this.m_cfgForm.SetValue("입출금전표인쇄_도장", this.GetSealImgUri());
            this.m_cfgForm.SetValue("입출금전표인쇄_도장사이즈", this.txtSealSize.Text);
            this.m_helper.SaveSettingComboBox(this.cmbVatType, "입출금전표인쇄_세액종류");
            this.m_helper.SaveSettingCheckBox(this.chkPrintBigo, "입출금전표인쇄_비고인쇄");
        }

        private void LoadSeal(string _uriString)
        {
            // Null, empty, or any string of 7 characters or fewer clears the image instead of
            // building a Uri.
            if (_uriString == string.Empty || _uriString == null || _uriString.Length <= 7)
            {
                this.imgSeal.Source = null;
                return;
            }

            try
            {
                BitmapImage img = new BitmapImage(new Uri(_uriString));
                this.imgSeal.Source = img;
            }
            catch (Exception ex)
            {
                // A bad URI or an unreadable image goes to GMod.ExceptionCommon, and the previous
                // image source stays in place.
                GMod.ExceptionCommon(ex, true);
            }            
        }

        private string GetSealImgUri()
        {
            if (this.imgSeal.Source == null)
            {
                return string.Empty;
            }
            return this.imgSeal.Source.ToString();
        }

        /// <summary>
        /// Reads the saved config, not the controls, so the values reflect the last SaveSettings.
        /// The keys drop the shared prefix, the boolean entries default to false's string form, and
        /// the other defaults match LoadSettings.
        /// </summary>
        public Dictionary<string, string> GetOptions()
        {
            Dictionary<string, string> options = new Dictionary<string, string>();
            options.Add("인쇄양식", m_cfgForm.GetValue("입출금전표인쇄_인쇄양식", "0"));
            options.Add("프린터", m_cfgForm.GetValue("입출금전표인쇄_프린터", ""));
            options.Add("왼쪽여백", m_cfgForm.GetValue("입출금전표인쇄_왼쪽여백", "0"));
            options.Add("위쪽여백", m_cfgForm.GetValue("입출금전표인쇄_위쪽여백", "0"));
            options.Add("도장인쇄", m_cfgForm.GetValue("입출금전표인쇄_도장인쇄", (false).ToString()));
            options.Add("도장", m_cfgForm.GetValue("입출금전표인쇄_도장", ""));
            options.Add("도장사이즈", m_cfgForm.GetValue("입출금전표인쇄_도장사이즈", "1.8"));
            options.Add("세액종류", m_cfgForm.GetValue("입출금전표인쇄_세액종류", "0"));
            options.Add("비고인쇄", m_cfgForm.GetValue("입출금전표인쇄_비고인쇄", (false).ToString()));

            return options;
        }
    }
}

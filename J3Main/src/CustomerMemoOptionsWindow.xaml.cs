/*
 * Lets the user choose how customer memos are printed, either through a serial port or through an
 * installed printer, and keeps that choice in application settings. On load, the shared window
 * check runs first. If it fails, the window closes; otherwise InitControls fills the port,
 * baud-rate and printer lists and then calls LoadSettings, so the stored values are applied after
 * the lists exist. Each radio button array maps a checked button to its position, and that index
 * is the integer stored in settings. Saving through the button or F2 sets DialogResult, which lets
 * the close skip its prompt, while the test print button saves port and rate and prints a sample
 * on its own.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;


using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// CustomerMemoOptionsWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomerMemoOptionsWindow : Window
    {
        /// <summary>
        /// Passed to the shared load and close routines of GMod; nothing else in this window reads
        /// it.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Order matters: SaveSettings stores the index of the checked button as
        /// CustomerMemo_PrintType, and LoadSettings treats 0 as the serial button and any other
        /// value as the printer button.
        /// </summary>
        RadioButton[] m_RadioPrintType;                  // 205.09.02:시리얼 라디오버튼 배열
        /// <summary>
        /// Uses the same index scheme for CustomerMemo_CC_Type: index 0 is radioSType1 and index 1
        /// is radioSType2.
        /// </summary>
        RadioButton[] m_RadioSType;
        public CustomerMemoOptionsWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();
            m_cfgForm = _cfgForm;
            m_RadioPrintType = new RadioButton[] { radioPrintType1, radioPrintType2 };
            m_RadioSType = new RadioButton[] { radioSType1, radioSType2 };
        }

        #region event Handler

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the shared check fails, the window closes before any list is filled or any
            // setting is read.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            InitControls();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //저장하지 않고 닫을 때 확인 메시지를 보여준다
            if (!(this.DialogResult == true)
                &&
                MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, "", false) == MessageBoxResult.No)
            {
                // Answering No keeps the window open. The prompt appears whenever DialogResult is
                // not true, even if nothing was edited.
                e.Cancel = true;
                return;
            }

            // Runs only when the close goes ahead, whether after a save or after the user confirms
            // losing changes.
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only a bare F2 saves, so F2 with Shift, Ctrl or Alt passes through. Handled stops
            // the key from reaching the focused control.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                Modules.ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        #endregion

        #region 버튼(save, cancel)
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // When saving fails, the window stays open and DialogResult stays unset.
            if (!SaveSettings()) return;

            // Shown over the owner because setting DialogResult next closes this window.
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);

            // Setting DialogResult closes the modal window and makes Window_Closing skip its
            // confirmation.
            this.DialogResult = true;
        }
        #endregion

        /// <summary>
        /// The lists must be filled before LoadSettings runs, so the stored printer name can be
        /// selected as an existing item. It returns true in every case.
        /// </summary>
        private bool InitControls()
        {
            #region 205.09.02:시리얼 통신 인터페이스 관련 로직

            //시리얼포트 콤보에 목록 추가
            cmbSPort.Items.Clear();
            // The port list is fixed at COM1 to COM9 and is not read from the system.
            cmbSPort.Items.Add("COM1");
            cmbSPort.Items.Add("COM2");
            cmbSPort.Items.Add("COM3");
            cmbSPort.Items.Add("COM4");
            cmbSPort.Items.Add("COM5");
            cmbSPort.Items.Add("COM6");
            cmbSPort.Items.Add("COM7");
            cmbSPort.Items.Add("COM8");
            cmbSPort.Items.Add("COM9");
            //보드레이트 콤보에 목록 추가
            cmbBPS.Items.Clear();
            cmbBPS.Items.Add("75");
            cmbBPS.Items.Add("110");
            cmbBPS.Items.Add("134");
            cmbBPS.Items.Add("150");
            cmbBPS.Items.Add("300");
            cmbBPS.Items.Add("600");
            cmbBPS.Items.Add("1200");
            cmbBPS.Items.Add("1800");
            cmbBPS.Items.Add("2400");
            cmbBPS.Items.Add("4800");
            cmbBPS.Items.Add("7200");
            cmbBPS.Items.Add("9600");
            cmbBPS.Items.Add("14400");
            cmbBPS.Items.Add("19200");
            cmbBPS.Items.Add("38400");
            cmbBPS.Items.Add("57600");
            cmbBPS.Items.Add("115200");
            cmbBPS.Items.Add("128000");

            //설치된 프린터 목록 가져오기
            foreach (String sprinter in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
            {
                cmbPrinter.Items.Add(sprinter);
            }

            #endregion 

            LoadSettings();

            return true;
        }

        /// <summary>
        /// Reads the stored settings into the controls. A print type of 0 selects serial and any
        /// other value selects the printer mode.
        /// </summary>
        private void LoadSettings()
        {

            #region 205.09.02:시리얼 통신 인터페이스 관련 로직
            //프린터 선택 라디오버튼
            if (Properties.Settings.Default.CustomerMemo_PrintType == 0)
            {
                radioPrintType1.IsChecked = true;
            }
            else
            {
                radioPrintType2.IsChecked = true;
            }

            // This visibility block is the same as the one in radioPrintType_Click, so the two
            // must change together. Both branches collapse the scanner radio buttons.
            if (radioPrintType1.IsChecked == true)           //시리얼타입
            {
                radioSType1.Visibility = System.Windows.Visibility.Collapsed;
                radioSType2.Visibility = System.Windows.Visibility.Collapsed;
                cmbSPort.Visibility = System.Windows.Visibility.Visible;
                cmbBPS.Visibility = System.Windows.Visibility.Visible;
                btnTestPrint.Visibility = System.Windows.Visibility.Visible;
                lbSPort.Visibility = System.Windows.Visibility.Visible;
                lbBPS.Visibility = System.Windows.Visibility.Visible;
                lbPrinter.Visibility = System.Windows.Visibility.Collapsed;
                cmbPrinter.Visibility = System.Windows.Visibility.Collapsed;
            }
            else                                                         //일반 프린터 타입
            {
                radioSType1.Visibility = System.Windows.Visibility.Collapsed;
                radioSType2.Visibility = System.Windows.Visibility.Collapsed;
                cmbSPort.Visibility = System.Windows.Visibility.Collapsed;
                cmbBPS.Visibility = System.Windows.Visibility.Collapsed;
                btnTestPrint.Visibility = System.Windows.Visibility.Collapsed;
                lbSPort.Visibility = System.Windows.Visibility.Collapsed;
                lbBPS.Visibility = System.Windows.Visibility.Collapsed;
                lbPrinter.Visibility = System.Windows.Visibility.Visible;
                cmbPrinter.Visibility = System.Windows.Visibility.Visible;
            }

            //바코드 스캐너 라디오버튼
            if (Properties.Settings.Default.CustomerMemo_CC_Type == 0)
            {
                // A CC type of 0 checks the first button and any other value checks the second.
                // The state is loaded and saved even though the buttons stay collapsed.
                radioSType1.IsChecked = true;
            }
            else
            {
                radioSType2.IsChecked = true;
            }

            // The stored strings go into the combo text as they are.
            cmbSPort.Text = Properties.Settings.Default.CustomerMemo_ComPort;
            cmbBPS.Text = Properties.Settings.Default.CustomerMemo_Rate;

            string sPrinterName = string.Empty;
            // When the printer setting is empty, the fallback is the default print queue name, but
            // only if GMod.DrivePrintYn() is true; otherwise the fallback is an empty string.
            if (GMod.DrivePrintYn() == true)
            {
                sPrinterName = new System.Printing.LocalPrintServer().DefaultPrintQueue?.FullName ?? string.Empty;
            }
            if (Properties.Settings.Default.CustomerMemo_Printer == "")
            {
                cmbPrinter.SelectedItem = sPrinterName;
            }
            else
            {
                cmbPrinter.SelectedItem = Properties.Settings.Default.CustomerMemo_Printer;
            }

            #endregion 

        }

        private bool IsValid()
        {
            // The validation hook accepts everything, so SaveSettings always goes on to write.
            return true;
        }

        private bool SaveSettings()
        {
            //validation
            if (!IsValid()) return false;

            #region 205.09.02:시리얼 통신 인터페이스 관련 로직

            // Stores the index of the first checked button. If none is checked, the old setting is
            // left unchanged.
            for (int i = 0; i < m_RadioPrintType.Length; ++i)
            {
                if (m_RadioPrintType[i].IsChecked == true)
                {
                    Properties.Settings.Default.CustomerMemo_PrintType = i;
                    break;
                }
            }

            for (int i = 0; i < m_RadioSType.Length; ++i)
            {
                if (m_RadioSType[i].IsChecked == true)
                {
                    Properties.Settings.Default.CustomerMemo_CC_Type = i;
                    break;
                }
            }

            // Values come from the combo text, so the port, rate and printer are all saved
            // whichever print mode is selected.
            Properties.Settings.Default.CustomerMemo_ComPort = cmbSPort.Text.ToString();
            Properties.Settings.Default.CustomerMemo_Rate = cmbBPS.Text.ToString();
            Properties.Settings.Default.CustomerMemo_Printer = cmbPrinter.Text.ToString();

            // A single Save writes all the changed settings to storage at once.
            Properties.Settings.Default.Save();

            #endregion 

            return true;
        }

        #region 205.09.02:시리얼 통신 인터페이스 관련 로직

        /// <summary>
        /// Shows only the controls that belong to the chosen print mode: port, rate and test button
        /// for serial, the printer list for the printer mode.
        /// </summary>
        private void radioPrintType_Click(object sender, RoutedEventArgs e)
        {

            if (radioPrintType1.IsChecked == true)           //시리얼타입
            {
                radioSType1.Visibility = System.Windows.Visibility.Collapsed;
                radioSType2.Visibility = System.Windows.Visibility.Collapsed;
                cmbSPort.Visibility = System.Windows.Visibility.Visible;
                cmbBPS.Visibility = System.Windows.Visibility.Visible;
                btnTestPrint.Visibility = System.Windows.Visibility.Visible;
                lbSPort.Visibility = System.Windows.Visibility.Visible;
                lbBPS.Visibility = System.Windows.Visibility.Visible;
                lbPrinter.Visibility = System.Windows.Visibility.Collapsed;
                cmbPrinter.Visibility = System.Windows.Visibility.Collapsed;
            }
            else                                                         //일반 프린터 타입
            {
                radioSType1.Visibility = System.Windows.Visibility.Collapsed;
                radioSType2.Visibility = System.Windows.Visibility.Collapsed;
                cmbSPort.Visibility = System.Windows.Visibility.Collapsed;
                cmbBPS.Visibility = System.Windows.Visibility.Collapsed;
                btnTestPrint.Visibility = System.Windows.Visibility.Collapsed;
                lbSPort.Visibility = System.Windows.Visibility.Collapsed;
                lbBPS.Visibility = System.Windows.Visibility.Collapsed;
                lbPrinter.Visibility = System.Windows.Visibility.Visible;
                cmbPrinter.Visibility = System.Windows.Visibility.Visible;
            }

        }

        /// <summary>
        /// 영수증 출력 POS 테스트 출력
        /// </summary>
        private void btnTestPrint_Click(object sender, RoutedEventArgs e)
        {
            //저장
            Properties.Settings.Default.CustomerMemo_ComPort = cmbSPort.Text.ToString();
            // These are written and saved before the port opens, so they stay stored even if the
            // dialog is later closed without saving.
            Properties.Settings.Default.CustomerMemo_Rate = cmbBPS.Text.ToString();
            Properties.Settings.Default.Save();

            // The sample is sent only when the port opens; ClosePortSerial below runs in either
            // case.
            if (BaseClasses.ModSerialPrint.OpenPortSerial(true, 1) == true)
            {
                BaseClasses.ModSerialPrint.PrintInit();

                BaseClasses.ModSerialPrint.PrintDrawText(" ".PadLeft(41, ' '), true, true); //첫줄 개행 제거

                // A one-character string padded to 41 gives a rule of 41 dashes.
                BaseClasses.ModSerialPrint.PrintDrawText("-".PadLeft(41, '-'), false, false);
                BaseClasses.ModSerialPrint.PrintDrawText(Properties.Resources.Str05362, false, false);
                BaseClasses.ModSerialPrint.PrintDrawText(Properties.Resources.Str05363 + " " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), false, false);
                BaseClasses.ModSerialPrint.PrintDrawText(Properties.Resources.Str05360, false, false);
                BaseClasses.ModSerialPrint.PrintDrawText(Properties.Resources.Str05364 + " " + cmbSPort.Text.ToString(), false, false);
                BaseClasses.ModSerialPrint.PrintDrawText(Properties.Resources.Str05361 + " " + cmbBPS.Text.ToString(), false, false);
                BaseClasses.ModSerialPrint.PrintDrawText("-".PadLeft(41, '-'), false, false);

                // Six blank lines end the sample slip.
                for (int i = 0; i < 6; ++i)
                {
                    BaseClasses.ModSerialPrint.PrintDrawText(" ", false, false);
                }

                BaseClasses.ModSerialPrint.PrintEnd();
            }
            BaseClasses.ModSerialPrint.ClosePortSerial();

        }
        #endregion

    }
}

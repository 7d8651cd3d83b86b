/*
 * Edits the serial barcode port, scale barcode, balance code and same-barcode search window
 * options. LoadSettings copies each stored value into its control and keeps a snapshot in the
 * control's Tag. IsChanged compares each Tag with the control's current state. LoadSettings must
 * therefore run before IsChanged or Save, because both cast those Tags. Save writes most values to
 * Properties.Settings but writes the same-barcode flag to the injected config manager, then closes
 * or reopens the serial port depending on the old and new serial-use setting.
 */
using System.Windows;
using System.Windows.Controls;
using J3Main;
using J3Main.BaseClasses;
using MjLib;
using MjWpfControls;

namespace J3Main.UserControls.Preferences
{
    /// <summary>
    /// PrefPanel_19_PC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class PrefPanel_19_PC : System.Windows.Controls.UserControl, J3Main.BaseClasses.IPreferences
    {
        /// <summary>
        /// Injected config store; in this panel it holds only the same-barcode search window flag.
        /// </summary>
        private MjLib.IConfigManager m_configFile;
        /// <summary>
        /// Serial-use setting as it stood at LoadSettings; Save uses it to detect a switch from on
        /// to off, which closes the port.
        /// </summary>
        bool bOrginSerialUse;

        public PrefPanel_19_PC(MjLib.IConfigManager _configFile)
        {
            InitializeComponent();
            m_configFile = _configFile;
        }

        #region ValidityChecker 구현
        /// <summary>
        /// Always reports valid; no field is checked.
        /// </summary>
        public bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Compares each control with the snapshot LoadSettings put in its Tag and returns true at
        /// the first difference. Combo boxes are compared by SelectedIndex rather than text, so a
        /// list position that stays the same counts as unchanged.
        /// </summary>
        public bool IsChanged()
        {
            // 시리얼 바코드
            if ((bool)chkSerialBCode.Tag != (bool)chkSerialBCode.IsChecked)
            {
                return true;
            }
            if (int.Parse(cmbPortName.Tag.ToString()) != cmbPortName.SelectedIndex)
            {
                return true;
            }
            if (int.Parse(cmbBaudRate.Tag.ToString()) != cmbBaudRate.SelectedIndex)
            {
                return true;
            }
            if (int.Parse(cmbDataBits.Tag.ToString()) != cmbDataBits.SelectedIndex)
            {
                return true;
            }
            if (int.Parse(cmbParity.Tag.ToString()) != cmbParity.SelectedIndex)
            {
                return true;
            }
            if (int.Parse(cmbStopBits.Tag.ToString()) != cmbStopBits.SelectedIndex)
            {
                return true;
            }

            if ((bool)chkScaleBacode.Tag != (bool)chkScaleBacode.IsChecked)
            {
                return true;
            }
            // The text box snapshot is the text itself, so any edit, even whitespace, counts as a
            // change.
            if (txtBalanceCode.Tag.ToString() != txtBalanceCode.Text)
            {
                return true;
            }

            //동일바코드
            if ((bool)chkSameBarcode.Tag != (bool)chkSameBarcode.IsChecked)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region IPreferences 구현
        /// <summary>
        /// Writes every field to Properties.Settings from the controls' text rather than their
        /// indexes, then persists them all with one Settings.Save call.
        /// </summary>
        public void Save()
        {
            Properties.Settings.Default.SerialUse = (bool)chkSerialBCode.IsChecked;
            Properties.Settings.Default.SerialPortName = cmbPortName.Text;
            Properties.Settings.Default.SerialBaudRate = GMod.ConvertToInt(cmbBaudRate.Text);
            Properties.Settings.Default.SerialDataBits = GMod.ConvertToInt(cmbDataBits.Text);
            Properties.Settings.Default.SerialParity = cmbParity.Text;
            Properties.Settings.Default.SerialStopBits = GMod.ConvertToDouble(cmbStopBits.Text);
            Properties.Settings.Default.BScaleBarcode = (bool)chkScaleBacode.IsChecked;
            Properties.Settings.Default.SBalanceCode = txtBalanceCode.Text;

            //동일바코드상품검색창
            if ((bool)chkSameBarcode.Tag != (bool)chkSameBarcode.IsChecked)
                m_configFile.SetValue("동일바코드상품검색창", ((bool)chkSameBarcode.IsChecked).ToString());

            // After saving, the port is handled by case: on before and off now closes it; checked
            // now opens it on every save, even if nothing changed; off before and after does
            // nothing.
            Properties.Settings.Default.Save();

            // 시리얼 포트 재설정.
            if (bOrginSerialUse == true && (bool)chkSerialBCode.IsChecked == false)
            {
                // 사용하다가 사용안함으로 할 경우.
                ModSerialBarcode.ClosePortSerial();
            }
            else if ((bool)chkSerialBCode.IsChecked == true)
            {
                //다시 연결하기.
                ModSerialBarcode.OpenPortSerial();                
            }
        }

        /// <summary>
        /// Fills each control from storage and records the loaded state in Tag for IsChanged.
        /// Checkboxes store a bool, and combo boxes store the SelectedIndex that results from
        /// assigning Text.
        /// </summary>
        public void LoadSettings()
        {
            // 시리얼 바코드
            chkSerialBCode.IsChecked = Properties.Settings.Default.SerialUse;
            chkSerialBCode.Tag = chkSerialBCode.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkSerialBCode, false);
            bOrginSerialUse = Properties.Settings.Default.SerialUse;

            cmbPortName.Text = Properties.Settings.Default.SerialPortName;
            // The Tag records whatever SelectedIndex the text assignment produced, so later
            // comparisons are by list position.
            cmbPortName.Tag = cmbPortName.SelectedIndex;
            PrefPanelHelper.DisplayDefaultIndicator(cmbPortName, "COM3", true);

            cmbBaudRate.Text = Properties.Settings.Default.SerialBaudRate.ToString();
            cmbBaudRate.Tag = cmbBaudRate.SelectedIndex;
            PrefPanelHelper.DisplayDefaultIndicator(cmbBaudRate, "9600", true);

            cmbDataBits.Text = Properties.Settings.Default.SerialDataBits.ToString();
            cmbDataBits.Tag = cmbDataBits.SelectedIndex;
            PrefPanelHelper.DisplayDefaultIndicator(cmbDataBits, "8", true);

            cmbParity.Text = Properties.Settings.Default.SerialParity;
            cmbParity.Tag = cmbParity.SelectedIndex;
            PrefPanelHelper.DisplayDefaultIndicator(cmbParity, "None", true);

            cmbStopBits.Text = Properties.Settings.Default.SerialStopBits.ToString();
            cmbStopBits.Tag = cmbStopBits.SelectedIndex;
            PrefPanelHelper.DisplayDefaultIndicator(cmbStopBits, "1", true);

            chkScaleBacode.IsChecked = Properties.Settings.Default.BScaleBarcode;
            chkScaleBacode.Tag = chkScaleBacode.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkScaleBacode, false);

            txtBalanceCode.Text = Properties.Settings.Default.SBalanceCode;
            txtBalanceCode.Tag = txtBalanceCode.Text;

            //동일바코드상품검색창
            string _IsSameCheck1 = m_configFile.GetValue("동일바코드상품검색창", "False");

            // Only the exact string "True" checks the box; "False", which is the default passed to
            // GetValue, or any other spelling leaves it unchecked. Save writes bool.ToString,
            // which is "True" or "False", so the value round-trips.
            chkSameBarcode.IsChecked = _IsSameCheck1 == "True" ? true : false;
            chkSameBarcode.Tag = chkSameBarcode.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkSameBarcode, false);
        }
        #endregion

        /// <summary>
        /// Only shows an information message from resources, titled with the application product
        /// name; it changes no setting.
        /// </summary>
        private void btnScaleBacode_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str06366, GMod.GetApplicationProductName());
        }
    }
}

/*
 * Shows a small input dialog that asks for one value, in one of three modes chosen by the caller:
 * SEARCH takes an integer count, SAVE takes a number or a combo choice, and MARSA takes a number.
 * The caller constructs the window and may set the public M_DefMType and M_iDefMType fields before
 * it loads, since Window_Loaded reads them to pick the titles and the visible input panel. On OK,
 * btnOk_Click checks and parses that input into MultiNumber or SaveDate, sets DialogResult to true
 * and closes. The caller then reads ResultBox_MultiNumber or ResultBox_SaveDate.
 */
using MjLib;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.Modules;
using MjWpfControls;

namespace J3Main
{
    /// <summary>
    /// MultiPricePopUpWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MultiPricePopUpWindow : Window
    {
        private IConfigManager m_cfgForm;

        /// <summary>
        /// Selects the mode. It drives the titles and visible panels in Window_Loaded, the parsing
        /// in btnOk_Click and the Enter handling in txtCnt_KeyDown.
        /// </summary>
        public enum MultPriceType
        {
            SEARCH, 
            SAVE, 
            MARSA
        }

        public MultPriceType m_MultPriceType { get; set; }

        /// <summary>
        /// When true in SAVE mode, the value comes from cmbDefMType instead of a text box. It is
        /// read at load and on OK, so it must be set before the window is shown.
        /// </summary>
        public bool M_DefMType;
        /// <summary>
        /// The combo index preselected at load, for every mode.
        /// </summary>
        public int M_iDefMType;
        
        private int MultiNumber;
        public int ResultBox_MultiNumber
        {
            get { return MultiNumber; }
        }

        /// <summary>
        /// Holds the SAVE or MARSA result. In combo mode this is the selected index as a double, so
        /// index 2 yields 2.0.
        /// </summary>
        private double SaveDate;
        public double ResultBox_SaveDate
        {
            get { return SaveDate; }
        }

        /// <summary>
        /// Picks txtNum (true) or txtCnt (false) as the text input in SAVE and MARSA modes.
        /// </summary>
        private bool m_bNumericType;

        public MultiPricePopUpWindow(MultPriceType _MultPriceType, Boolean bNumericType = false)
        {
            InitializeComponent();
            this.m_MultPriceType = _MultPriceType;
            // The config object is keyed by this window's type name and is handed to the shared
            // load and close helpers.
            this.m_cfgForm = J3Main.GMod.GetUserConfig(this.GetType().Name, 1);
            this.M_DefMType = false;
            this.M_iDefMType = 0;
            this.m_bNumericType = bNumericType;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared setup fails, the window closes before any mode setup runs.
            if (!J3Main.GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            switch(m_MultPriceType)
            {
                case MultPriceType.SEARCH:
                    this.title1.Content = J3Main.Properties.Resources.Str01887;
                    this.title2.Content = J3Main.Properties.Resources.Str01888;

                    txtCnt.AcceptInputType = MjTextBoxInputType.IntOnly;
                    this.dck_txt.Visibility = Visibility.Visible;
                    this.dck_num.Visibility = Visibility.Hidden;
                    break;
                case MultPriceType.SAVE:
                    this.title1.Content = J3Main.Properties.Resources.Str05286;
                    this.title2.Content = J3Main.Properties.Resources.Str05288;
                    // Text mode shows either the decimal box or the plain text box, depending on
                    // the constructor's numeric flag. The combo is hidden in both cases.
                    if (this.M_DefMType == false)
                    {
                        if (m_bNumericType == true)
                        {
                            dck_txt.Visibility = Visibility.Hidden;
                            dck_num.Visibility = Visibility.Visible;
                            // The decimal places come from the price option in the global config.
                            txtNum.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
                        }
                        else
                        {
                            this.dck_txt.Visibility = Visibility.Visible;
                            this.dck_num.Visibility = Visibility.Hidden;
                        }
                        this.dck_combo.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        this.dck_txt.Visibility = Visibility.Hidden;
                        this.dck_combo.Visibility = Visibility.Visible;
                    }
                    break;
                case MultPriceType.MARSA:
                    this.Title = "단가수정";
                    this.title1.Content = "변경할 단가를 입력하여 주십시오.";
                    this.title2.Content = string.Empty;
                    // The decimal box is always shown here, whatever the numeric flag.
                    dck_txt.Visibility = Visibility.Hidden;
                    dck_num.Visibility = Visibility.Visible;
                    txtNum.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
                    this.dck_combo.Visibility = Visibility.Hidden;
                    break;
            }

            // Runs in every mode, even when the combo is hidden.
            cmbDefMType.SelectedIndex = this.M_iDefMType;
            if (this.m_MultPriceType == MultPriceType.MARSA)
                this.txtNum.Focus();
            else
                txtCnt.Focus();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            J3Main.GMod.WindowClosingCommon(this, m_cfgForm);
        }        

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Only emptiness is checked here. Parsing happens further down, where SAVE text
            // input that is not a number shows the warning instead of being stored.
            if (this.M_DefMType == false)
            {
                if(m_bNumericType==false)
                {
                    if (txtCnt.Text == "")
                    {
                        MessageBox.Show(J3Main.Properties.Resources.Str05287, J3Main.Properties.Resources.Str01055);
                        return;
                    }
                }
                else
                {
                    if (txtNum.Text == "")
                    {
                        MessageBox.Show(J3Main.Properties.Resources.Str05287, J3Main.Properties.Resources.Str01055);
                        return;
                    }
                }
            }
            else
            {
                if (cmbDefMType.SelectedIndex == -1)
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str05289, J3Main.Properties.Resources.Str01055);
                    return;
                }
            }

            switch(m_MultPriceType)
            {
                case MultPriceType.SEARCH:
                    // Only the Enter path in txtCnt_KeyDown applies the 0 to 254 range check. A
                    // click reaches this line with just the emptiness check done.
                    MultiNumber = Int32.Parse(txtCnt.Text);

                    break;
                case MultPriceType.SAVE:
                    if (this.M_DefMType == false)
                    {
                        if(m_bNumericType==false)
                        {
                            double dValue;
                            if (!Double.TryParse(txtCnt.Text, out dValue))
                            {
                                MessageBox.Show(J3Main.Properties.Resources.Str05287, J3Main.Properties.Resources.Str01055);
                                return;
                            }
                            SaveDate = dValue;
                        }
                        else
                        {
                            SaveDate = Double.Parse(txtNum.Text);
                        }
                        
                    }
                    else
                    {
                        // Stores the combo position rather than typed text.
                        SaveDate = this.cmbDefMType.SelectedIndex;
                    }

                    break;

                case MultPriceType.MARSA:
                    // Picks the source box by the numeric flag, not by which panel Window_Loaded
                    // made visible.
                    if (m_bNumericType == false)
                    {
                        SaveDate = Double.Parse(txtCnt.Text);
                    }
                    else
                    {
                        SaveDate = Double.Parse(txtNum.Text);
                    }

                    break;
            }

            // Setting DialogResult lets the caller read the ResultBox properties only after a
            // confirmed OK.
            DialogResult = true;
            Close();
        }

        private void txtCnt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                switch (m_MultPriceType)
                {
                    case MultPriceType.SEARCH:
                        int cnt;
                        // Accepts only integers from 0 to 254. For example, "254" clicks OK, while
                        // "255" or "abc" shows the warning and keeps focus in the box.
                        if (Int32.TryParse(txtCnt.Text, out cnt) && (cnt < 255) && (cnt > -1))
                        {
                            // Marking the key handled stops the Return from reaching other
                            // handlers once OK has been triggered.
                            ControlsUtil.PerformClick(btnOk);
                            e.Handled = true;
                        }
                        else
                        {
                            MessageBox.Show(J3Main.Properties.Resources.Str05285);
                            txtCnt.Focus();
                        }

                        break;
                    case MultPriceType.SAVE:
                        // SAVE leaves all validation to btnOk_Click.
                        ControlsUtil.PerformClick(btnOk);
                        e.Handled = true;

                        break;
                    case MultPriceType.MARSA:
                        ControlsUtil.PerformClick(btnOk);
                        e.Handled = true;
                        break;
                }

            }
        }
    }
}

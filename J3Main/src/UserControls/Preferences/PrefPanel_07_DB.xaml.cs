/*
 * Edits VAT rounding and VAT rate options against an Options store passed in by the caller.
 * LoadSettings copies the stored values into radio groups, the rate box and checkboxes. IsValid
 * and IsChanged compare the controls with the store, and Save writes only the values that differ,
 * updating the cached option property when the write succeeds. LoadSettings must run before
 * IsChanged or Save, because it builds the radio arrays and puts the loaded one-won flag into
 * chkOneRate.Tag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using Options = CallaVel.DbObject.Options;

namespace J3Main.UserControls.Preferences
{
    /// <summary>
    /// Preferences 부가세반올림 Panel
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class PrefPanel_07_DB : UserControl, IPreferences
    {
        /// <summary>
        /// Options store read and written by every settings method; it is shared with the caller
        /// that passed it in.
        /// </summary>
        private Options m_configDB;
        /// <summary>
        /// Three-button groups built in LoadSettings; the checked index maps straight to a stored
        /// rounding type, e.g. the third button is index 2.
        /// </summary>
        private RadioButton[] m_radioButtons1;
        private RadioButton[] m_radioTaxOneButtons1;
        private RadioButton[] m_radioAmtOneButtons1;


        public PrefPanel_07_DB(Options _configDB)
        {
            InitializeComponent();
            m_configDB = _configDB;

            // The one-won rounding panel stays hidden unless the database user is one of these
            // three values.
            if (GVar.Db.DbUser == "clienta_" || GVar.Db.DbUser == "clientb" || GVar.Db.DbUser == "clientc")
            {
                pnlOneRate_Main.Visibility = Visibility.Visible;
            }
        }

        #region 반올림 처리
        public bool IsValid()
        {
            // The rate is checked only when it differs from the stored value, so an untouched rate
            // always passes, even for the shared user.
            if (Convert.ToDouble(txtVatRate.Value) != m_configDB.OptVatPercent)
            {
                if (GVar.Db.DbUser == "shareduser")
                {
                    // Tells the user that the shared database cannot change the VAT rate setting.
                    MsgBox.ShowInformation("공용DB는 부가세율 설정을 변경 할 수 없습니다.");
                    return false;
                }
                // Accepted range is 0 to 99 inclusive; for example 100 or -1 shows the resource
                // message and blocks the dialog.
                if (Convert.ToDouble(txtVatRate.Value) < 0 || Convert.ToDouble(txtVatRate.Value) > 99)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str07011);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Used to keep track of any changes made on the Prefs Window.
        /// </summary>
        public bool IsChanged()
        {
            if (ControlsUtil.GetRadioButtonCheckedIndex(m_radioButtons1) != m_configDB.OptTaxRoundType)
                return true;

            if (Convert.ToDouble(txtVatRate.Value) != m_configDB.OptVatPercent)
                return true;

            #region 원단위 부가세 관련
            // Tag holds the checked state captured at load, so toggling twice back to the original
            // counts as unchanged.
            if ((bool)chkOneRate.Tag != chkOneRate.IsChecked)
                return true;

            if (ControlsUtil.GetRadioButtonCheckedIndex(m_radioAmtOneButtons1) != m_configDB.OptAmtOneRoundType)
                return true;

            if (ControlsUtil.GetRadioButtonCheckedIndex(m_radioTaxOneButtons1) != m_configDB.OptTaxOneRoundType)
                return true;
            #endregion

            // IsChecked is a nullable bool; a null state never equals either side of the
            // comparison, so it counts as a change.
            if (chkVattypeFix.IsChecked != (m_configDB.OptVatTypeFix == 1))
                return true;

            return false;
        }

        /// <summary>
        /// Executes when the DialogResult is true
        /// </summary>
        public void Save()
        {
            #region 부가세 반올림
            int newValue;
            newValue = ControlsUtil.GetRadioButtonCheckedIndex(m_radioButtons1);

            if (newValue != m_configDB.OptTaxRoundType)
            {
                // The index is stored as text, e.g. 2 becomes "2"; the cached property is updated
                // only when SetValue reports success, so a failed write still shows as a change.
                if (m_configDB.SetValue("부가세반올림처리", newValue + ""))
                {
                    m_configDB.OptTaxRoundType = newValue;
                }
            }
            #endregion

            #region 부가세율
            double newVatPercent;
            newVatPercent = Convert.ToDouble(txtVatRate.Value);

            if (newVatPercent != m_configDB.OptVatPercent)
            {
                if (m_configDB.SetValue("부가세율", newVatPercent+""))
                {
                    m_configDB.OptVatPercent = newVatPercent;
                    MsgBox.ShowInformation(Properties.Resources.Str07014);
                }
            }
            #endregion

            #region 원단위 부가세 관련
            //원단위 금액처리 여부
            if ((bool)chkOneRate.Tag != chkOneRate.IsChecked)
            {
                // Concatenation turns true into "True", which matches the "True" comparison in
                // LoadSettings.
                m_configDB.SetValue("원단위금액처리여부", chkOneRate.IsChecked + "");
            }

            //공급가 원단위 반올림 
            newValue = ControlsUtil.GetRadioButtonCheckedIndex(m_radioAmtOneButtons1);
            if (newValue != m_configDB.OptAmtOneRoundType)
            {
                if (m_configDB.SetValue("공급가액원단위반올림처리", newValue + ""))
                {
                    m_configDB.OptAmtOneRoundType = newValue;
                }
            }

            //부가세 원단위 반올림 
            newValue = ControlsUtil.GetRadioButtonCheckedIndex(m_radioTaxOneButtons1);
            if (newValue != m_configDB.OptTaxOneRoundType)
            {
                if (m_configDB.SetValue("부가세원단위반올림처리", newValue + ""))
                {
                    m_configDB.OptTaxOneRoundType = newValue;
                }
            }
            #endregion

            //부가세 고정
            if (chkVattypeFix.IsChecked != (m_configDB.OptVatTypeFix == 1))
            {
                if (m_configDB.SetValue("부가세구분고정", (chkVattypeFix.IsChecked == true) ? "1" : "0"))
                {
                    // Convert.ToInt32 gives 1 for checked and 0 for unchecked, matching the
                    // "1"/"0" text just written.
                    m_configDB.OptVatTypeFix = Convert.ToInt32(chkVattypeFix.IsChecked);
                }
            }
        }

        public void LoadSettings()
        {
            m_radioButtons1 = new RadioButton[] { radioButton11, radioButton12, radioButton13 };
            ControlsUtil.SetRadioButtonCheckedIndex(m_radioButtons1, m_configDB.OptTaxRoundType);
            // The first button of each group is marked as the default choice.
            PrefPanelHelper.DisplayDefaultIndicator(radioButton11, true);

            txtVatRate.Text = m_configDB.OptVatPercent.ToString();
            // Only administrators get the rate box enabled here.
            if (GVar.LoginUser.IsAdmin)
            {
                txtVatRate.IsEnabled = true;
            }

            // The rate panel appears only when the language setting is not ko-KR.
            if (Properties.Settings.Default.Language != "ko-KR")
            {
                pnlVatRate.Visibility = Visibility.Visible;
            }

            #region 원단위 부가세
            //원단위 금액처리
            chkOneRate.IsChecked = (m_configDB.GetValue("원단위금액처리여부", "False") == "True");
            chkOneRate.Tag = chkOneRate.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkOneRate, false);

            // Applied once here so the sub panel matches the loaded checkbox before any click.
            SetOneRateChk();

            //공급가
            m_radioAmtOneButtons1 = new RadioButton[] { radioOneSupButton11, radioOneSupButton12, radioOneSupButton13 };
            ControlsUtil.SetRadioButtonCheckedIndex(m_radioAmtOneButtons1, m_configDB.OptAmtOneRoundType);
            PrefPanelHelper.DisplayDefaultIndicator(radioOneSupButton11, true);

            //부가세
            m_radioTaxOneButtons1 = new RadioButton[] { radioOneVatButton11, radioOneVatButton12, radioOneVatButton13 };
            ControlsUtil.SetRadioButtonCheckedIndex(m_radioTaxOneButtons1, m_configDB.OptTaxOneRoundType);
            PrefPanelHelper.DisplayDefaultIndicator(radioOneVatButton11, true);
            #endregion

            //부가세 구분 고정
            chkVattypeFix.IsChecked = (GVar.ConfigDB.GetValue("부가세구분고정", "0").ToString() == "1");
        }
        #endregion

        private void chkOneRate_Click(object sender, RoutedEventArgs e)
        {
            SetOneRateChk();
        }

        /// <summary>
        /// Enables the sub rounding groups only while the one-won box is checked; an unchecked or
        /// null state disables them.
        /// </summary>
        private void SetOneRateChk()
        {
            if (chkOneRate.IsChecked == true)
            {
                pnlOneRate_Sub.IsEnabled = true;
            }
            else
            {
                pnlOneRate_Sub.IsEnabled = false;
            }
        }

        private void btnVattypeFix_Click(object sender, RoutedEventArgs e)
        {
            // Tells the user the fixed VAT type applies only to the purchase/sales entry and
            // customer edit windows.
            MsgBox.ShowInformation("매입/매출 등록, 거래처 수정창만 해당됩니다.");
        }
    }
}

/*
 * Preferences panel for the round type, the round place and two multi-price options. The round
 * type and round place are parsed from stored keys into private fields. Those fields are the
 * baseline for IsChanged and Save and are updated after each successful write. The round type is
 * the index of the checked button among four radio buttons, and their array is built in
 * LoadSettings, so LoadSettings must run before IsChanged or Save. The multi-price discount box is
 * shown only for four specific database users, but it is loaded and saved for everyone.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using Options = CallaVel.DbObject.Options;

namespace J3Main.UserControls.Preferences
{
    [DesignTimeVisible(false)]
    public partial class PrefPanel_10_DB : UserControl, IPreferences
    {
        private Options m_configDB;

        /// <summary>
        /// The position of the checked button is the round type. This array stays null until
        /// LoadSettings runs.
        /// </summary>
        private RadioButton[] m_radioButtons1;

        /// <summary>
        /// The last loaded or saved values, and 0 when the stored text does not parse.
        /// </summary>
        private int m_iRoundType = 0;
        private int m_iRoundPlace = 0;


        public PrefPanel_10_DB(Options _configDB)
        {
            InitializeComponent();

            m_configDB = _configDB;
        }

        public bool IsValid()
        {
            if (cmbRoundPlace.SelectedIndex == -1)
            {
                MessageBox.Show(Properties.Resources.Str06377);
                return false;
            }
            return true;
        }

        public bool IsChanged()
        {
            // The checked-button index is compared with the cached int rather than with the
            // Options object.
            if (ControlsUtil.GetRadioButtonCheckedIndex(m_radioButtons1) != m_iRoundType) return true;
            if (cmbRoundPlace.SelectedIndex != m_iRoundPlace) return true;

            // 20160614 다중단가/거래처할인율 결합기능 설정 추가
            if (chkMultiDC.IsChecked != m_configDB.OptUseMultiPriceAndBatchDC) return true;

            // 20161026 , 기준원가, 기준이익금 설정값을 업로드하여 원가계산방식에 따라 전표금액이 변경될경우 
            // 다른원가계산방식으로 변경하지 못하도록 기능추가
            if ((bool)chkSetChangePrice.Tag != chkSetChangePrice.IsChecked) return true;

            return false;
        }

        public void Save()
        {
            int iSaveType = ControlsUtil.GetRadioButtonCheckedIndex(m_radioButtons1);
            if (iSaveType != m_iRoundType)
            {
                // Stored as index text; for example, the third button writes "2".
                if (m_configDB.SetValue("원단위처리", iSaveType.ToString()))
                    m_iRoundType = iSaveType;
            }

            // 20161026 , 기준원가, 기준이익금 설정값을 업로드하여 원가계산방식에 따라 전표금액이 변경될경우 
            // 다른원가계산방식으로 변경하지 못하도록 기능추가
            if ((bool)chkSetChangePrice.Tag != chkSetChangePrice.IsChecked)
            {
                // Stored as "True" or "False", and the SetValue result is ignored.
                m_configDB.SetValue("다중단가계산기준변경제한", chkSetChangePrice.IsChecked.ToString());
            }

            if (cmbRoundPlace.SelectedIndex != m_iRoundPlace)
            {
                if (m_configDB.SetValue("원단위자리수", cmbRoundPlace.SelectedIndex.ToString()))
                    m_iRoundPlace = cmbRoundPlace.SelectedIndex;
            }
            
            // 20160614 다중단가/거래처할인율 결합기능 설정 추가
            if (chkMultiDC.IsChecked != m_configDB.OptUseMultiPriceAndBatchDC)
            {
                if (m_configDB.SetValue("다중단가거래처할인", chkMultiDC.IsChecked == true ? "1" : "0"))
                {
                    m_configDB.OptUseMultiPriceAndBatchDC = (bool)chkMultiDC.IsChecked;
                }
            }
        }

        public void LoadSettings()
        {
            // 20161026 , 기준원가, 기준이익금 설정값을 업로드하여 원가계산방식에 따라 전표금액이 변경될경우 
            // 다른원가계산방식으로 변경하지 못하도록 기능추가
            chkSetChangePrice.IsChecked = m_configDB.GetValue("다중단가계산기준변경제한", "False") == "True";
            chkSetChangePrice.Tag = chkSetChangePrice.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkSetChangePrice, false);

            m_radioButtons1 = new RadioButton[] { 
                radioButton11, radioButton12, radioButton13, radioButton14 };

            // Non-numeric text falls back to 0, which selects the first radio button.
            if (!int.TryParse(m_configDB.GetValue("원단위처리", "0"), out m_iRoundType))
                m_iRoundType = 0;

            ControlsUtil.SetRadioButtonCheckedIndex(m_radioButtons1, m_iRoundType);
            PrefPanelHelper.DisplayDefaultIndicator(radioButton11, true);

            if (!int.TryParse(m_configDB.GetValue("원단위자리수", "0"), out m_iRoundPlace))
                m_iRoundPlace = 0;

            cmbRoundPlace.SelectedIndex = m_iRoundPlace;
            PrefPanelHelper.DisplayDefaultIndicator(cmbRoundPlace, 0);

            // 20160614 다중단가/거래처할인율 결합기능 설정 추가
            if (GVar.Db.DbUser.Equals("demo_user01") || GVar.Db.DbUser.Equals("demo_user02")
                || GVar.Db.DbUser.Equals("demo_user03") || GVar.Db.DbUser.Equals("demo_user04"))
                chkMultiDC.Visibility = Visibility.Visible;
            else
                chkMultiDC.Visibility = Visibility.Collapsed;

            // Loaded even when hidden, so a stored value still takes part in IsChanged and Save.
            chkMultiDC.IsChecked = m_configDB.OptUseMultiPriceAndBatchDC;
            PrefPanelHelper.DisplayDefaultIndicator(chkMultiDC, true);
        }
    }
}

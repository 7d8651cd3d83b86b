/*
 * Edits discount-related preferences through radio button groups and combo boxes, reading and
 * writing them via the shared Options object. The constructor shows or hides parts of the panel
 * based on the database user and add-on flags. LoadSettings builds the radio arrays and selects
 * controls from Options properties or from raw keys read with GetValue, caching some values in
 * fields. IsChanged and Save compare the controls with those properties and fields, so
 * LoadSettings must run before either of them. Save writes each changed value with SetValue and
 * updates the cache only when that call returns true.
 */
using System.Windows;
using System.Windows.Controls;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.DbObject;
using MjLib;
using Options = CallaVel.DbObject.Options;

// 프리퍼런스 할인관련 입니다..

namespace J3Main.UserControls.Preferences
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class PrefPanel_06_DB : UserControl, IPreferences
    {
        Options m_configDB;

        /// <summary>
        /// Radio groups built in LoadSettings. For each group, the index returned by
        /// GetRadioButtonCheckedIndex is the integer stored for its setting.
        /// </summary>
        RadioButton[] m_radioButtons2;
        RadioButton[] m_radioButtons3;
        RadioButton[] m_radioButtons4;
        RadioButton[] m_radioButtons5;
        /// <summary>
        /// m_iRoundType, m_iRoundPlace and m_iDecRoundType hold values loaded from raw keys.
        /// IsChanged and Save compare the controls with these fields, and Save updates them after a
        /// successful write.
        /// </summary>
        int m_iRoundType;
        int m_iRoundPlace;
        int m_iDecRoundType;
        int m_iDecStandard;
        RadioButton[] m_radioDCRate;

        public PrefPanel_06_DB(Options _configDB)
        { 
            InitializeComponent();
            m_configDB = _configDB;

            // spDc is made visible only for the listed database users or when AddonDcApplyAmtType
            // is set; otherwise its visibility is left unchanged here.
            if ( GVar.Db.DbUser == "sample_user_a" || GVar.Db.DbUser == "sample_user_b" || GVar.Db.DbUser == "sample_user_c" || GVar.Db.DbUser == "sample_user_d" || GVar.Db.DbUser == "sample_user_e" || GVar.Db.DbUser == "sample_user_f" || GVar.ConfigDB.AddonDcApplyAmtType )
            {
                spDc.Visibility = Visibility.Visible;
            }

            // AddonAllalor swaps the fixed DC title label for an editable text box, and exactly
            // one of the two is visible.
            if ( GVar.ConfigDB.AddonAllalor )
            {
                lab_dctitle.Visibility = Visibility.Collapsed;
                txt_dctitle.Visibility = Visibility.Visible;
            }
            else
            {
                lab_dctitle.Visibility = Visibility.Visible;
                txt_dctitle.Visibility = Visibility.Collapsed;
            }
        }

        public bool IsValid()
        {
            return true;
        }

        public bool IsChanged()
        {
            // Each check returns on the first difference. The radio arrays used here are null
            // until LoadSettings assigns them.
            if (radioButton12.IsChecked.Value != m_configDB.OptUseSpecialDc) return true;
            if (ControlsUtil.GetRadioButtonCheckedIndex(m_radioButtons2) != m_configDB.OptSpecialDcInputType) return true;
            if (ControlsUtil.GetRadioButtonCheckedIndex(m_radioButtons3) != m_configDB.OptDcApplyAmtType) return true;
            if (ControlsUtil.GetRadioButtonCheckedIndex(m_radioDCRate) != m_configDB.OptDcRateType ) return true;

            if (ControlsUtil.GetRadioButtonCheckedIndex(m_radioButtons4) != m_iRoundType) return true;
            if (cmbRoundPlace.SelectedIndex != m_iRoundPlace ) return true;

            if (ControlsUtil.GetRadioButtonCheckedIndex(m_radioButtons5) != m_iDecRoundType ) return true;
            if (cmbDecStandard.SelectedIndex != m_configDB.OptDecStandard ) return true;

            if (radioButton15.IsChecked.Value != m_configDB.OptUseCustDcToPrice) return true;

            return false;
        }

        public void Save()
        {
            // Each setting is written only when it differs, and its cached value is updated only
            // if SetValue returns true, so a failed write keeps IsChanged reporting that setting
            // as changed.
            bool val1 = radioButton12.IsChecked.Value;
            if (val1 != m_configDB.OptUseSpecialDc)
            {
                if (m_configDB.SetValue("특별DC사용", val1 ? "1" : "0"))
                    m_configDB.OptUseSpecialDc = val1;
            }

            int nValue = ControlsUtil.GetRadioButtonCheckedIndex(m_radioButtons2);
            if (nValue != m_configDB.OptSpecialDcInputType)
            {
                if (m_configDB.SetValue("전표DC입력방식", nValue.ToString()))
                    m_configDB.OptSpecialDcInputType = nValue;
            }

            nValue = ControlsUtil.GetRadioButtonCheckedIndex(m_radioButtons3);
            if (nValue != m_configDB.OptDcApplyAmtType)
            {
                if (m_configDB.SetValue("DC계산금액필드", nValue.ToString()))
                    m_configDB.OptDcApplyAmtType = nValue;
            }

            nValue = ControlsUtil.GetRadioButtonCheckedIndex(m_radioDCRate);
            if (nValue != m_configDB.OptDcRateType)
            {
                if (m_configDB.SetValue("퍼센트DC기준금액", nValue.ToString()))
                    m_configDB.OptDcRateType = nValue;
            }

            nValue = ControlsUtil.GetRadioButtonCheckedIndex(m_radioButtons4);
            if (nValue != m_iRoundType)
            {
                if (m_configDB.SetValue("할인원단위처리", nValue.ToString()))
                    m_iRoundType = nValue;
            }

            // The combo's SelectedIndex is itself the value stored for the rounding place.
            if (cmbRoundPlace.SelectedIndex != m_iRoundPlace)
            {
                if (m_configDB.SetValue("할인원단위자리수", cmbRoundPlace.SelectedIndex.ToString()))
                    m_iRoundPlace = cmbRoundPlace.SelectedIndex;
            }

            nValue = ControlsUtil.GetRadioButtonCheckedIndex(m_radioButtons5);
            if (nValue != m_iDecRoundType)
            {
                if (m_configDB.SetValue("할인소수점처리", nValue.ToString()))
                    m_iDecRoundType = nValue;
            }

            if (cmbDecStandard.SelectedIndex != m_configDB.OptDecStandard)
            {
                if (m_configDB.SetValue("할인원단위기준설정", cmbDecStandard.SelectedIndex.ToString()))
                    m_configDB.OptDecStandard = cmbDecStandard.SelectedIndex;
            }

            bool bCustDc = radioButton15.IsChecked.Value;
            if (bCustDc != m_configDB.OptUseCustDcToPrice)
            {
                if (m_configDB.SetValue("일괄DC적용방식", bCustDc ? "1" : "0"))
                    m_configDB.OptUseCustDcToPrice = bCustDc;
            }
        }

        public void LoadSettings()
        {
            // 특별 DC 사용
            if (m_configDB.OptUseSpecialDc)
                radioButton12.IsChecked = true;
            else
                radioButton11.IsChecked = true;
            PrefPanelHelper.DisplayDefaultIndicator(radioButton12, true);

            // 전표DC입력방식
            m_radioButtons2 = new RadioButton[] { radioButton21, radioButton22 };
            ControlsUtil.SetRadioButtonCheckedIndex(m_radioButtons2, m_configDB.OptSpecialDcInputType);
            PrefPanelHelper.DisplayDefaultIndicator(radioButton21, true);

            // DC금액(계산) 필드
            m_radioButtons3 = new RadioButton[] { radioButton31, radioButton32 };
            ControlsUtil.SetRadioButtonCheckedIndex(m_radioButtons3, m_configDB.OptDcApplyAmtType);
            PrefPanelHelper.DisplayDefaultIndicator(radioButton31, true);

            // 퍼센트 DC 가격설정
            m_radioDCRate = new RadioButton[] { radioDCRate1, radioDCRate2 };
            ControlsUtil.SetRadioButtonCheckedIndex(m_radioDCRate, m_configDB.OptDcRateType);
            PrefPanelHelper.DisplayDefaultIndicator(radioDCRate1, true);

            // 할인원단위설정 사용 여부
            {
                int nValue;
                // The rounding panel stays visible only when the add-on value parses to exactly
                // 714733. The default "0" passed to GetValue, or any unparsable or different
                // value, hides it.
                if (!int.TryParse(m_configDB.GetValue("addon_할인원단위설정", "0"), out nValue) || nValue != 714733)
                {
                    pnlDcRoundUpdown.Visibility = System.Windows.Visibility.Collapsed;
                }
            }

            // 할인원단위처리
            m_radioButtons4 = new RadioButton[] { radioButton41, radioButton42, radioButton43, radioButton44 };
            int nResult;
            // A value that fails to parse gives 0. A stored "2" gives m_iRoundType 2, which Save
            // later compares against.
            if (int.TryParse(m_configDB.GetValue("할인원단위처리", "0"), out nResult))
                m_iRoundType = nResult;
            else
                m_iRoundType = 0;
            ControlsUtil.SetRadioButtonCheckedIndex(m_radioButtons4, m_iRoundType);
            PrefPanelHelper.DisplayDefaultIndicator(radioButton41, true);

            // 할인원단위자리수
            if (int.TryParse(m_configDB.GetValue("할인원단위자리수", "0"), out nResult))
                m_iRoundPlace = nResult;
            else
                m_iRoundPlace = 0;
            cmbRoundPlace.SelectedIndex = m_iRoundPlace;
            PrefPanelHelper.DisplayDefaultIndicator(cmbRoundPlace, 0);

            // 할인소수점처리
            m_radioButtons5 = new RadioButton[] { radioButton51, radioButton52, radioButton53, radioButton54 };
            // Decimal handling defaults to 1 rather than 0, and its default indicator sits on
            // radioButton52, the second button of the group.
            if (int.TryParse(m_configDB.GetValue("할인소수점처리", "1"), out nResult))
                m_iDecRoundType = nResult;
            else
                m_iDecRoundType = 1; // 기본값 : 1
            ControlsUtil.SetRadioButtonCheckedIndex(m_radioButtons5, m_iDecRoundType);
            PrefPanelHelper.DisplayDefaultIndicator(radioButton52, true);

            // 할인원단위기준설정
            if (int.TryParse(m_configDB.GetValue("할인원단위기준설정", "0"), out nResult))
                m_iDecStandard = nResult;
            else
                m_iDecStandard = 0; // 기본값 : 0
            cmbDecStandard.SelectedIndex = m_iDecStandard;
            PrefPanelHelper.DisplayDefaultIndicator(cmbDecStandard, 0);

            // A true OptUseCustDcToPrice checks radioButton15 and false checks radioButton14.
            // IsChanged and Save read only radioButton15.
            if (m_configDB.OptUseCustDcToPrice)
            {
                radioButton15.IsChecked = true;

            }
            else
            {
                radioButton14.IsChecked = true;
            }
                
            PrefPanelHelper.DisplayDefaultIndicator(radioButton14, true);
            
        }
    }
}

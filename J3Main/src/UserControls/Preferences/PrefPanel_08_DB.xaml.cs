/*
 * Edits add-on dependent options: set product handling, box management, offline mode, serial and
 * lot tracking, expiration handling and lot-number shipping. Each add-on group is loaded, compared
 * and saved only when its add-on flag is on. Offline mode is the exception: it lives in the local
 * application settings rather than the Options store, and it is always compared and saved. Turning
 * on lot usage forces automatic serial registration on and writes it to the store at once, both
 * during load and on click, without waiting for Save.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using J3Main.BaseClasses;
using J3Main.DbObject;
using Options = CallaVel.DbObject.Options;

namespace J3Main.UserControls.Preferences
{
    /// <summary>
    /// Preferences 환경설정/소모품 관리 Panel
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class PrefPanel_08_DB : UserControl, IPreferences
    {

        /// <summary>
        /// Options store passed in by the caller; the serial, expiration and lot checks read from
        /// GVar.ConfigDB instead.
        /// </summary>
        private Options m_configDB;
        public PrefPanel_08_DB(Options _configDB)
        {
            InitializeComponent();
            m_configDB = _configDB;
        }

        /// <summary>
        /// Nothing on this panel is validated, so it never blocks the dialog.
        /// </summary>
        public bool IsValid()
        {
            return true;
        }

        public bool IsChanged()
        {
            // Settings of an add-on that is off are skipped, so their hidden checkboxes never
            // count as changes.
            if (m_configDB.AddonProductSet)
            {
                if (chkProdSetType.IsChecked != (m_configDB.ProductSetType == 1))
                    return true;
            }

            if (m_configDB.AddonBoxManage2)
            {
                if (chkProdSetType_BoxManage2.IsChecked != (m_configDB.ProductSetType_BoxManage2 == 1))
                    return true;
            }

            //오프라인
            if (chkOffLineMode.IsChecked != (Properties.Settings.Default.OffLineUse == true))
                return true;

            //시리얼
            if (m_configDB.AddonSerialManager)
            {
                // Each flag is stored as "1" or "0"; a missing key defaults to "0", which means
                // unchecked.
                if (chkSerialType.IsChecked != (GVar.ConfigDB.GetValue("시리얼_재고관리", "0").ToString() == "1"))
                    return true;

                if (chkAutoSerial.IsChecked != (GVar.ConfigDB.GetValue("시리얼_자동등록", "0").ToString() == "1"))
                    return true;

                if (chkLotType.IsChecked != (GVar.ConfigDB.GetValue("로트_기능사용", "0").ToString() == "1"))
                    return true;
            }

            //소비기한
            if (GVar.ConfigDB.AddonExpriation)
            {
                if (chkExpriationAuto.IsChecked != (GVar.ConfigDB.GetValue("소비기한_자동출고", "0").ToString() == "1"))
                    return true;

                if (chkExpriationManualHide.IsChecked != (GVar.ConfigDB.GetValue("소비기한_수동입력숨김", "0").ToString() == "1"))
                    return true;
            }

            //로트번호
            if (GVar.ConfigDB.AddonLotManage)
            {
                if (chkLotCodeAuto.IsChecked != (GVar.ConfigDB.GetValue("로트번호_자동출고", "0").ToString() == "1"))
                    return true;
            }

            return false;
        }

        public void Save()
        {
            //세트상품
            if (m_configDB.AddonProductSet)
            {
                if (chkProdSetType.IsChecked != (m_configDB.ProductSetType == 1))
                {
                    // Written only when the box differs from the cached type, and the cached value
                    // changes only if SetValue succeeds; Convert.ToInt32 maps checked to 1 and
                    // unchecked to 0.
                    if (m_configDB.SetValue("세트상품처리방식", chkProdSetType.IsChecked == true ? "1" : "0"))
                    {
                        m_configDB.ProductSetType = Convert.ToInt32(chkProdSetType.IsChecked);
                    }
                }
            }
            if (m_configDB.AddonBoxManage2)
            {
                if (chkProdSetType_BoxManage2.IsChecked != (m_configDB.ProductSetType_BoxManage2 == 1))
                {
                    if (m_configDB.SetValue("세트상품처리방식_신박스관리", chkProdSetType_BoxManage2.IsChecked == true ? "1" : "0"))
                    {
                        m_configDB.ProductSetType_BoxManage2 = Convert.ToInt32(chkProdSetType_BoxManage2.IsChecked);
                    }
                }
            }

            //오프라인
            Properties.Settings.Default.OffLineUse = chkOffLineMode.IsChecked == true;
            // Unchecking offline mode also turns off automatic sync; checking it leaves that
            // setting as it was.
            if (chkOffLineMode.IsChecked == false) { Properties.Settings.Default.OffLineAutoSync = false; }
            // Persists the local user settings, which happens on every Save whether anything
            // changed or not.
            Properties.Settings.Default.Save();


            //시리얼
            if (m_configDB.AddonSerialManager)
                m_configDB.SetValue("시리얼_재고관리", chkSerialType.IsChecked == true ? "1" : "0");
            // Unlike the set-product options, these flags are written on every Save while the
            // add-on is on, with no comparison to the stored value.
            if (m_configDB.AddonSerialManager)
                m_configDB.SetValue("시리얼_자동등록", chkAutoSerial.IsChecked == true ? "1" : "0");
            if (m_configDB.AddonSerialManager)
                m_configDB.SetValue("로트_기능사용", chkLotType.IsChecked == true ? "1" : "0");


            // The two expiration flags are also written unconditionally.
            if (GVar.ConfigDB.AddonExpriation)
            {
                m_configDB.SetValue("소비기한_자동출고", chkExpriationAuto.IsChecked == true ? "1" : "0");
                m_configDB.SetValue("소비기한_수동입력숨김", chkExpriationManualHide.IsChecked == true ? "1" : "0");
            }

            if (GVar.ConfigDB.AddonLotManage)
                m_configDB.SetValue("로트번호_자동출고", chkLotCodeAuto.IsChecked == true ? "1" : "0");

        }

        public void LoadSettings()
        {
            //세트
            if (m_configDB.AddonProductSet)
            {
                chkProdSetType.IsChecked = (m_configDB.ProductSetType == 1);
                // The box is enabled only when the add-on is present.
                chkProdSetType.IsEnabled = true;
                PrefPanelHelper.DisplayDefaultIndicator(chkProdSetType, false);
            }

            if (m_configDB.AddonBoxManage2)
            {
                chkProdSetType_BoxManage2.IsChecked = (m_configDB.ProductSetType_BoxManage2 == 1);
                chkProdSetType_BoxManage2.IsEnabled = true; 
                PrefPanelHelper.DisplayDefaultIndicator(chkProdSetType_BoxManage2, false);

                // The box-management checkbox is made visible only with the multi-set add-on,
                // though it is loaded whenever box management is on.
                if (GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                {
                    chkProdSetType_BoxManage2.Visibility = Visibility.Visible;
                }
            }
            

            //오프라인
            if (GVar.ConfigDB.GetValue("오프라인_테스트", "") == "1")
            {
                pnlOff.Visibility = Visibility.Visible;
                chkOffLineMode.IsChecked = Properties.Settings.Default.OffLineUse;
                PrefPanelHelper.DisplayDefaultIndicator(chkOffLineMode, false);
            }


            //시리얼
            if (GVar.ConfigDB.AddonSerialManager)
            {
                chkSerialType.Visibility = Visibility.Visible;
                chkSerialType.IsChecked = (GVar.ConfigDB.GetValue("시리얼_재고관리", "0").ToString() == "1");
                chkAutoSerial.Visibility = Visibility.Visible;
                chkAutoSerial.IsChecked = (GVar.ConfigDB.GetValue("시리얼_자동등록", "0").ToString() == "1");
                chkLotType.Visibility = Visibility.Visible;
                chkLotType.IsChecked = (GVar.ConfigDB.GetValue("로트_기능사용", "0").ToString() == "1");
                // Lot usage requires automatic serial registration, so that box is forced on,
                // locked and written straight to the store; opening the panel can therefore change
                // stored data.
                if (chkLotType.IsChecked == true)
                {
                    chkAutoSerial.IsEnabled = false;
                    chkAutoSerial.IsChecked = true;
                    m_configDB.SetValue("시리얼_자동등록", chkAutoSerial.IsChecked == true ?"1" : "0");
                }


            }

            // 소비기한
            if (GVar.ConfigDB.AddonExpriation)
            {
                // Expiration options are shown and loaded from the store only when the add-on is
                // on.
                chkExpriationAuto.Visibility = Visibility.Visible;
                chkExpriationAuto.IsChecked = (GVar.ConfigDB.GetValue("소비기한_자동출고", "0").ToString() == "1");
                PrefPanelHelper.DisplayDefaultIndicator(chkExpriationAuto, false);

                chkExpriationManualHide.Visibility = Visibility.Visible;
                chkExpriationManualHide.IsChecked = (GVar.ConfigDB.GetValue("소비기한_수동입력숨김", "0").ToString() == "1");
                PrefPanelHelper.DisplayDefaultIndicator(chkExpriationManualHide, false);
            }

            // 로트번호
            if (GVar.ConfigDB.AddonLotManage)
            {
                chkLotCodeAuto.Visibility = Visibility.Visible;
                chkLotCodeAuto.IsChecked = (GVar.ConfigDB.GetValue("로트번호_자동출고", "0").ToString() == "1");
                PrefPanelHelper.DisplayDefaultIndicator(chkLotCodeAuto, false);
            }
        }

        /// <summary>
        /// Checking lot usage forces automatic serial registration on and stores it immediately;
        /// unchecking only unlocks that box and leaves it checked until the user clears it.
        /// </summary>
        private void chkLotType_Click(object sender, RoutedEventArgs e)
        {
            if (chkLotType.IsChecked == true)
            {
                chkAutoSerial.IsEnabled = false;
                chkAutoSerial.IsChecked = true;
                m_configDB.SetValue("시리얼_자동등록", chkAutoSerial.IsChecked == true ? "1" : "0");
            }
            else
            {
                chkAutoSerial.IsEnabled = true;
            }
        }
    }
}

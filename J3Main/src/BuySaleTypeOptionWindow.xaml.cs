/*
 * Options dialog for the sales-by-type report, holding one on/off setting per check box.
 * OptionWindowHelper, built from the passed config manager, loads each box in Window_Loaded and
 * writes it back in SaveSettings under the same key. IsChanged compares each box with its Tag to
 * decide whether saving or a close warning is needed. The same add-on flag and database-user test
 * appear in the load, save and change-check paths, so a conditional box is only read, written and
 * compared together.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Windows.Input;

using MjLib;
using J3Main.BaseClasses;
using J3Main.Modules;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class BuySaleTypeOptionWindow : Window
    {
        /// <summary>
        /// Kept so Window_Closing can pass it to GMod.WindowClosingCommon.
        /// </summary>
        private IConfigManager m_cfgForm = null;
        private OptionWindowHelper m_helper = null;

        /// <summary>
        /// The title and the two view check boxes get a resource suffix appended to the text set in
        /// XAML; a null Content yields just the suffix.
        /// </summary>
        public BuySaleTypeOptionWindow(IConfigManager cfgForm)
        {
            InitializeComponent();
            this.m_cfgForm = cfgForm;
            m_helper = new OptionWindowHelper(cfgForm);
            this.Title = this.Title + "(" + Properties.Resources.Str12002 + ")";
            chkViewMe.Content = chkViewMe.Content?.ToString() + "(" + Properties.Resources.Str12001 + ")";
            chkViewAdmin.Content = chkViewAdmin.Content?.ToString() + "(" + Properties.Resources.Str12001 + ")";
        }

        /// <summary>
        /// LoadSettings must run before CheckOption, because CheckOption reads the loaded IsChecked
        /// values of the view boxes.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                chkSpecialUpdate.Visibility = Visibility.Visible;
                GridLengthConverter gridLengthConverter = new GridLengthConverter();
                // With the add-on enabled, the row holding chkSpecialUpdate is given a 1* star
                // height alongside the now-visible box.
                row_Brameza.Height = (GridLength)gridLengthConverter.ConvertFromString("1*");
            }

            LoadSettings();
            CheckOption();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // A close after a successful save has DialogResult true and skips the prompt;
            // otherwise unsaved edits ask, and No cancels the close.
            if (DialogResult != true && IsChanged())
            {
                if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, "", false) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// Keys loaded here must match the keys in SaveSettings, and so must the extra
        /// GVar.ConfigDB argument the two view boxes pass.
        /// </summary>
        private void LoadSettings()
        {
            m_helper.LoadSettingCheckBox(chkCustHidden, "유형별매출현황_관리안함업체제외", false);
            m_helper.LoadSettingCheckBox(chkViewMe, "유형별매출현황_내가등록한자료만보기", false, GVar.ConfigDB);
            m_helper.LoadSettingCheckBox(chkViewAdmin, "유형별매출현황_관리자 제외", false, GVar.ConfigDB);
            m_helper.LoadSettingCheckBox(chkShareView, "유형별매출현황_타사업장처리내역포함", false);
            m_helper.LoadSettingCheckBox(chkSubTotalExportToXlsx, "유형별매출현황_엑셀전환시소계색상적용", false);
            m_helper.LoadSettingCheckBox(chkSelectAllofStore, "유형별매출현황_전체창고로추가", false);
            m_helper.LoadSettingCheckBox(chkAddrView, "유형별매출현황_주소나누기", false);
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                m_helper.LoadSettingCheckBox(chkSpecialUpdate, "유형별매출현황_수정특수기능사용", false);
            }
            // chkEvtaVikEditNoMsg is loaded only for three specific database users; for any other
            // user it is collapsed and never loaded or saved.
            if (GVar.Db.DbUser.Equals("welnenia9999") || GVar.Db.DbUser.Equals("evtavik2007") || GVar.Db.DbUser.Equals("dalvalia"))
            {
                m_helper.LoadSettingCheckBox(chkEvtaVikEditNoMsg, "유형별매출현황_전표수정시묻지않음", false);
            }
            else
            {
                chkEvtaVikEditNoMsg.Visibility = Visibility.Collapsed;
            }
        }

        #region << Button Events >>

        /// <summary>
        /// An unchanged form shows an information message and stays open instead of saving.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            }

            if (!SaveSettings()) return;

            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            DialogResult = true;
        }
        #endregion

        #region << User Define >>

        #region IsValid
        private bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Writes each box back in the same order and under the same conditions as LoadSettings;
        /// returns false only if IsValid fails, which currently never happens.
        /// </summary>
        private bool SaveSettings()
        {
            if (!this.IsValid()) return false;
            m_helper.SaveSettingCheckBox(chkCustHidden, "유형별매출현황_관리안함업체제외");
            m_helper.SaveSettingCheckBox(chkViewMe, "유형별매출현황_내가등록한자료만보기", GVar.ConfigDB);
            m_helper.SaveSettingCheckBox(chkViewAdmin, "유형별매출현황_관리자 제외", GVar.ConfigDB);
            m_helper.SaveSettingCheckBox(chkShareView, "유형별매출현황_타사업장처리내역포함");
            m_helper.SaveSettingCheckBox(chkSubTotalExportToXlsx, "유형별매출현황_엑셀전환시소계색상적용");
            m_helper.SaveSettingCheckBox(chkSelectAllofStore, "유형별매출현황_전체창고로추가");
            m_helper.SaveSettingCheckBox(chkAddrView, "유형별매출현황_주소나누기");
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                m_helper.SaveSettingCheckBox(chkSpecialUpdate, "유형별매출현황_수정특수기능사용");
            }
            if (GVar.Db.DbUser.Equals("welnenia9999") || GVar.Db.DbUser.Equals("evtavik2007") || GVar.Db.DbUser.Equals("dalvalia"))
            {
                m_helper.SaveSettingCheckBox(chkEvtaVikEditNoMsg, "유형별매출현황_전표수정시묻지않음");
            }
            return true;
        }
        #endregion

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier keys acts as the save button; Ctrl+F2 or Shift+F2 pass through.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Each Tag is unboxed as bool, so a box whose Tag is null throws here. A null IsChecked
        /// differs from any bool and counts as a change.
        /// </summary>
        private bool IsChanged()
        {
            if ((bool)chkCustHidden.Tag != chkCustHidden.IsChecked) return true;

            if ((bool)chkViewMe.Tag != chkViewMe.IsChecked) return true;

            if ((bool)chkViewAdmin.Tag != chkViewAdmin.IsChecked) return true;

            if ((bool)chkShareView.Tag != chkShareView.IsChecked) return true;

            if ((bool)chkSubTotalExportToXlsx.Tag != chkSubTotalExportToXlsx.IsChecked) return true;

            if ((bool)chkSelectAllofStore.Tag != chkSelectAllofStore.IsChecked) return true;

            if ((bool)chkAddrView.Tag != chkAddrView.IsChecked) return true;

            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if ((bool)chkSpecialUpdate.Tag != chkSpecialUpdate.IsChecked) return true;
            }
            if (GVar.Db.DbUser.Equals("welnenia9999") || GVar.Db.DbUser.Equals("evtavik2007") || GVar.Db.DbUser.Equals("dalvalia"))
            {
                if ((bool)chkEvtaVikEditNoMsg.Tag != chkEvtaVikEditNoMsg.IsChecked) return true;
            }

            return false;
        }

        #region 관리자가 아닐 경우
        private void CheckOption()
        {
            // 관리자 아닐 경우 숨김처리
            if (!GVar.LoginUser.IsAdmin)
            {
                chkViewMe.Visibility = Visibility.Hidden;
                chkViewAdmin.Visibility = Visibility.Hidden;
            }
            // Applies only to non-admins with "view mine only" on, unless "exclude admin" is on
            // and the user is an office admin. Example: a non-admin, non-office-admin with
            // chkViewMe on gets chkShareView disabled.
            if (
            chkViewMe.IsChecked == true
            && !GVar.LoginUser.IsAdmin
            && !(chkViewAdmin.IsChecked == true && GVar.LoginUser.IsOfficeAdmin))
            {
                chkShareView.IsEnabled = false;
                // An already unchecked box needs no write, so the method returns after disabling
                // it.
                if (chkShareView.IsChecked == false) return;
                chkShareView.IsChecked = false;

                // 경고 표시가 아니므로 기본 색상으로 표시
                chkShareView.Foreground = System.Windows.Media.Brushes.Black;
                // Saved at once rather than on the save button, so the forced off value persists
                // even if the dialog is closed without saving.
                m_helper.SaveSettingCheckBox(chkShareView, "유형별매출현황_타사업장처리내역포함");
            }
        }
        #endregion

        private void btnQ_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str10118, GMod.GetApplicationProductName());
        }

        private void btnStore_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("창고검색조건의 기본값을 전체창고로 설정하는 기능입니다.", "도움말");
        }

        private void btnAddrHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("주소와 번지 칼럼을 나눠서 보여주는 설정입니다.", "도움말");
        }
        #endregion
    }
}

/*
 * Options dialog for the POS slip search, opened with the caller's config store. LoadSettings
 * loads each option into its control through OptionWindowHelper. IsChanged compares each control
 * with the value the helper left in its Tag. SaveSettings writes the options back through the
 * helper under the same keys. The hidden-product copy option is shown, loaded, compared and saved
 * only when GVar.ConfigDB.AddonZalletra563Yn is set.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using J3Main.Modules;
using J3Main.DbObject;


using MjLib;
using MjWpfForms;

// 기초자료-포스- 전표검색 창 - 옵션
// 기초자료- 포스- 전표검색 창

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class PosSaleFindOptionWindow : Window
    {
        IConfigManager m_cfgForm;
        /// <summary>
        /// Reads settings into controls, writes them back to m_cfgForm, and keeps the loaded value
        /// in each control's Tag, which IsChanged casts.
        /// </summary>
        OptionWindowHelper m_helper;

        public PosSaleFindOptionWindow(IConfigManager cfgForm)
        {
            InitializeComponent();
            m_cfgForm = cfgForm;
            m_helper = new OptionWindowHelper(cfgForm);
        }

        #region Window Common Function : Loaded,Closing,KeyDown

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls runs first, so the optional checkbox is made visible before its setting
            // is loaded.
            this.InitControls();
            this.LoadSettings();
        }

        private void InitControls()
        {
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                this.chkHideProdCopyNo.Visibility = System.Windows.Visibility.Visible;
            }
        }

        // 설정 불러오기
        private void LoadSettings()
        {
            #region - 포스전표 검색시 기본커서 콤보박스 목록 -
            // Keys 0 and 1 match the combo box indexes, and the combo's setting is stored as an
            // index defaulting to "0".
            var _cursorList = new List<KeyValuePair<int, string>>();

            _cursorList.Add(new KeyValuePair<int, string>(0, "기간(날짜)"));
            _cursorList.Add(new KeyValuePair<int, string>(1, "거래번호/비고"));

            this.cmbDefaultCursor.ItemsSource = _cursorList;
            this.cmbDefaultCursor.DisplayMemberPath = "Value";
            this.cmbDefaultCursor.SelectedValuePath = "Key";
            #endregion

            #region - 포스전표 검색시 기본커서  -
            m_helper.LoadSettingCheckBox(this.chkDefaultCursor, "포스전표검색_기본커서사용여부", false);
            m_helper.LoadSettingComboBoxIndex(this.cmbDefaultCursor, "포스전표검색_기본커서위치", "0");


            // The enabled state is set once from the loaded value, because the Checked and
            // Unchecked handlers below are attached only after loading.
            this.cmbDefaultCursor.IsEnabled = this.chkDefaultCursor.IsChecked == true;
            this.chkDefaultCursor.Checked += (s,e) =>
            { 
                this.cmbDefaultCursor.IsEnabled = true;
            };
            this.chkDefaultCursor.Unchecked += (s, e) =>
            {
                this.cmbDefaultCursor.IsEnabled = false;
            };

            #endregion

            #region - 기본거래처 공란 처리 -
            m_helper.LoadSettingCheckBox(this.chk_EmptyCustomer, "판매전표검색_기본거래처공란", false);
            #endregion

            #region - 19.03.14 추가 : 판매복사 -

            m_helper.LoadSettingCheckBox(this.chk_CopyNowPrice, "판매전표검색_판매복사시현재단가로복사", false);
            // The optional setting is loaded only with the add-on enabled. Without it, this
            // checkbox's Tag is never set, so IsChanged must skip it under the same condition.
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                m_helper.LoadSettingCheckBox(this.chkHideProdCopyNo, "판매전표검색_판매복사시숨김상품복사안함", false);
            }

            #region - 21.03.04 추가 : 담당자기본값으로 로그인사용자를 선택적으로 처리할 수 있도록 정비 -

            m_helper.LoadSettingCheckBox(this.chkDefaultCharge, "판매전표검색_기본값담당자직원", false);
            #endregion

            #endregion
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
           
        }

        // Event Window : KeyDown
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        #endregion

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // When nothing differs from the loaded values, an information message appears, and the
            // dialog stays open without writing.
            if (!this.IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813, "");
                return;
            }

            if (!this.SaveSettings())
            {
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner);
            // SaveSettings always returns true here, so a detected change always ends with
            // DialogResult true.
            this.DialogResult = true;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {

        }

        #region - 설정 저장하기 -
        private bool IsChanged()
        {
            // Tag holds the value loaded in LoadSettings. Casting it means each control compared
            // here must have gone through a LoadSetting call first.
            if ((bool)this.chk_EmptyCustomer.Tag != this.chk_EmptyCustomer.IsChecked)
            {
                return true;
            }

            if ((bool)this.chk_CopyNowPrice.Tag != this.chk_CopyNowPrice.IsChecked)
            {
                return true;
            }

            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                if ((bool)this.chkHideProdCopyNo.Tag != this.chkHideProdCopyNo.IsChecked)
                {
                    return true;
                }
            }

            #region - 담당자기본값으로 로그인사용자를 선택적으로 처리할 수 있도록 정비 -

            if ((bool)this.chkDefaultCharge.Tag != this.chkDefaultCharge.IsChecked)
            {
                return true;
            }

            #endregion

            if ((bool)this.chkDefaultCursor.Tag != this.chkDefaultCursor.IsChecked)
            {
                return true;
            }

            // The combo is compared by index, in the same form it is loaded and saved.
            if ((int)this.cmbDefaultCursor.Tag != this.cmbDefaultCursor.SelectedIndex)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Every option is written, including those left unchanged, using the keys LoadSettings
        /// reads.
        /// </summary>
        private bool SaveSettings()
        {
            m_helper.SaveSettingCheckBox(this.chk_EmptyCustomer, "판매전표검색_기본거래처공란");

            m_helper.SaveSettingCheckBox(this.chk_CopyNowPrice, "판매전표검색_판매복사시현재단가로복사");
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                m_helper.SaveSettingCheckBox(this.chkHideProdCopyNo, "판매전표검색_판매복사시숨김상품복사안함");
            }

            #region - 담당자기본값으로 로그인사용자를 선택적으로 처리할 수 있도록 정비 -

            m_helper.SaveSettingCheckBox(this.chkDefaultCharge, "판매전표검색_기본값담당자직원");

            #endregion

            m_helper.SaveSettingCheckBox(this.chkDefaultCursor, "포스전표검색_기본커서사용여부");
            m_helper.SaveSettingComboBoxIndex(this.cmbDefaultCursor, "포스전표검색_기본커서위치");

            return true;
        }
        #endregion

        private void btnDefaultCharge_Click(object sender, RoutedEventArgs e)
        {
            // Shows a fixed explanation of the default-charge option under the application's
            // product name.
            MsgBox.ShowInformation("로그인사용자를 기준으로  처리한 판매자료를 우선적으로 검색하는기능입니다", GMod.GetApplicationProductName());
        }

        // object : chkDefaultCharge, MouseMove
        private void chkDefaultCharge_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#21545");
        }
    }
}

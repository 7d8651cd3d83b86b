/*
 * Preferences panel for the special-price options. LoadSettings copies values from the shared
 * Options object into two radio buttons, a type combo box and several check boxes; IsValid and
 * IsChanged check the edited state, and Save writes only the values that differ. Four settings are
 * compared against cached Options properties, and those properties are updated only when SetValue
 * succeeds. The five edit-related check boxes instead keep their loaded value in Tag as the
 * baseline, so LoadSettings must run before IsChanged or Save, because both unbox each Tag as
 * bool. The three dependent edit boxes are enabled only for an administrator whose main edit box
 * is checked.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using J3Main.BaseClasses;
using J3Main.DbObject;
using Options = CallaVel.DbObject.Options;

namespace J3Main.UserControls.Preferences
{
    [DesignTimeVisible(false)]
    public partial class PrefPanel_03_DB : UserControl, IPreferences
    {
        /// <summary>
        /// Shared options object, read in LoadSettings and written in Save; its cached Opt
        /// properties are the baseline for four of the settings.
        /// </summary>
        private Options m_configDB;


        /// <summary>
        /// Only stores the options; the controls stay unfilled until LoadSettings is called.
        /// </summary>
        public PrefPanel_03_DB(Options _configDB)
        {
            InitializeComponent();

            m_configDB = _configDB;
        }

        public bool IsValid()
        {
            // SelectedIndex -1 means no type is chosen; returning false stops the save.
            if (cmbType.SelectedIndex == -1)
            {
                MessageBox.Show(Properties.Resources.Str06373);
                return false;
            }
            return true;
        }

        public bool IsChanged()
        {
            // Each side here is a nullable check state compared with a bool, so a null state
            // always counts as changed.
            if (radioButton2.IsChecked != m_configDB.OptUseSpecialPrice)
                return true;
            if (cmbType.SelectedIndex != m_configDB.OptSpecialPriceType)
                return true;

            // 20160614 특별단가/거래처할인율 결합기능 설정(기존 설정과 거래처할인율간 관계는 사라진다 하여 별도로 설정되어야 함)
            if (chkCombineBatchDc.IsChecked != m_configDB.OptUseSpPriceAndBatchDC)
                return true;

            // 20170217 특별단가 적용기간 메세지 설정
            if (chkCombineTermMsgDc.IsChecked != m_configDB.OptUseSpPriceTermMsgDC) return true;

            // These boxes count only for admins, as in Save, so a non-admin's panel never reports
            // them as changed.
            if (GVar.LoginUser.IsAdmin)
            {
                // 20160707 전표단가 수정시 특별단가 적용안함 설정
                if ((bool)chkSpecialPriceEdit.Tag != chkSpecialPriceEdit.IsChecked) return true;
                if ((bool)chkSaleSpecialPriceEdit.Tag != chkSaleSpecialPriceEdit.IsChecked) return true;
                if ((bool)chkEstimateSpecialPriceEdit.Tag != chkEstimateSpecialPriceEdit.IsChecked) return true;
                if ((bool)chkSaleOrderSpecialPriceEdit.Tag != chkSaleOrderSpecialPriceEdit.IsChecked) return true;
            }

            // 20200312 전표단가 수정시 단가타입 특별단가로 지정 설정
            if ((bool)chkSpecialPriceTypeSet.Tag != chkSpecialPriceTypeSet.IsChecked) return true;

            return false;
        }

        public void Save()
        {
            // Reading radioButton2 alone is enough because LoadSettings always checks exactly one
            // of the pair; radioButton1 selected gives false.
            bool bSave = (bool)radioButton2.IsChecked;
            if (bSave != m_configDB.OptUseSpecialPrice)
            {
                // Stored as "1" or "0". The cached flag changes only when SetValue reports
                // success, so after a failed write IsChanged keeps reporting the difference.
                if (m_configDB.SetValue("특별단가사용", bSave ? "1" : "0"))
                    m_configDB.OptUseSpecialPrice = bSave;
            }

            if (cmbType.SelectedIndex != m_configDB.OptSpecialPriceType)
            {
                // The index itself is stored as text; for example, index 2 is written as "2".
                if (m_configDB.SetValue("특별단가적용방식", cmbType.SelectedIndex.ToString()))
                    m_configDB.OptSpecialPriceType = cmbType.SelectedIndex;
            }

            // 20160614 특별단가/거래처할인율 결합기능 설정(기존 설정과 거래처할인율간 관계는 사라진다 하여 별도로 설정되어야 함)
            if (chkCombineBatchDc.IsChecked != m_configDB.OptUseSpPriceAndBatchDC)
            {
                if (m_configDB.SetValue("특별단가거래처할인", chkCombineBatchDc.IsChecked == true ? "1" : "0"))
                {
                    m_configDB.OptUseSpPriceAndBatchDC = (bool)chkCombineBatchDc.IsChecked;
                }
            }

            // 20170217 특별단가 적용기간 메세지 설정
            if (chkCombineTermMsgDc.IsChecked != m_configDB.OptUseSpPriceTermMsgDC)
            {
                // If the type combo moved away from index 2, cmbType_SelectionChanged has already
                // unchecked this box, so a previously enabled setting is saved as "0".
                if (m_configDB.SetValue("특별단가적용기간메세지", chkCombineTermMsgDc.IsChecked == true ? "1" : "0"))
                {
                    m_configDB.OptUseSpPriceTermMsgDC = (bool)chkCombineTermMsgDc.IsChecked;
                }
            }

            // Unlike the settings above, these are written with the nullable bool's ToString,
            // which gives "True" or "False" to match LoadSettings' comparison with "True". The
            // SetValue result is ignored here.
            if (GVar.LoginUser.IsAdmin)
            {
                // 20160707 전표단가 수정시 특별단가 적용안함 설정
                if ((bool)chkSpecialPriceEdit.Tag != chkSpecialPriceEdit.IsChecked)
                    m_configDB.SetValue("전표단가수정시특별단가적용안함", chkSpecialPriceEdit.IsChecked.ToString());
                if ((bool)chkSaleSpecialPriceEdit.Tag != chkSaleSpecialPriceEdit.IsChecked)
                    m_configDB.SetValue("전표단가수정시특별단가적용안함_전표", chkSaleSpecialPriceEdit.IsChecked.ToString());
                if ((bool)chkEstimateSpecialPriceEdit.Tag != chkEstimateSpecialPriceEdit.IsChecked)
                    m_configDB.SetValue("전표단가수정시특별단가적용안함_견적서", chkEstimateSpecialPriceEdit.IsChecked.ToString());
                if ((bool)chkSaleOrderSpecialPriceEdit.Tag != chkSaleOrderSpecialPriceEdit.IsChecked)
                    m_configDB.SetValue("전표단가수정시특별단가적용안함_수발주", chkSaleOrderSpecialPriceEdit.IsChecked.ToString());
            }

            // 20200312 전표단가 수정시 단가타입 특별단가로 지정 여부     
            if ((bool)chkSpecialPriceTypeSet.Tag != chkSpecialPriceTypeSet.IsChecked)
                m_configDB.SetValue("전표단가수정시단가타입특별단가로지정", chkSpecialPriceTypeSet.IsChecked.ToString());
        }

        public void LoadSettings()
        {
            // Exactly one radio button ends up checked, which Save relies on.
            if (m_configDB.OptUseSpecialPrice)
                radioButton2.IsChecked = true;
            else
                radioButton1.IsChecked = true;
            PrefPanelHelper.DisplayDefaultIndicator(radioButton2, true);

            cmbType.SelectedIndex = m_configDB.OptSpecialPriceType;
            PrefPanelHelper.DisplayDefaultIndicator(cmbType, 0);

            chkCombineBatchDc.IsChecked = m_configDB.OptUseSpPriceAndBatchDC;
            PrefPanelHelper.DisplayDefaultIndicator(chkCombineBatchDc, false);

            chkCombineTermMsgDc.IsChecked = m_configDB.OptUseSpPriceTermMsgDC;
            PrefPanelHelper.DisplayDefaultIndicator(chkCombineTermMsgDc, false);

            // Shows the term-message box for a loaded index of 2, matching what
            // cmbType_SelectionChanged does when the user picks it.
            if (cmbType.SelectedIndex == 2)
                chkCombineTermMsgDc.Visibility = Visibility.Visible;

            // Non-admins can see the main edit box but cannot change it.
            if (!GVar.LoginUser.IsAdmin)
            {
                chkSpecialPriceEdit.IsEnabled = false;
            }

            // 20160707 전표단가 수정시 특별단가 적용안함 설정
            chkSpecialPriceEdit.IsChecked = m_configDB.GetValue("전표단가수정시특별단가적용안함", "False") == "True";
            // Tag holds the loaded value as the baseline that IsChanged and Save compare against.
            chkSpecialPriceEdit.Tag = chkSpecialPriceEdit.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkSpecialPriceEdit, false);

            // 20200312
            chkSpecialPriceTypeSet.IsChecked = m_configDB.GetValue("전표단가수정시단가타입특별단가로지정", "True") == "True";
            chkSpecialPriceTypeSet.Tag = chkSpecialPriceTypeSet.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkSpecialPriceTypeSet, true);

            // This box's default follows the main edit box when its key is absent; for example,
            // main box True with no stored key gives True. The other two dependent boxes default
            // to False.
            chkSaleSpecialPriceEdit.IsChecked = m_configDB.GetValue("전표단가수정시특별단가적용안함_전표", (bool)chkSpecialPriceEdit.IsChecked == true ? "True" : "False") == "True";
            chkSaleSpecialPriceEdit.Tag = chkSaleSpecialPriceEdit.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkSaleSpecialPriceEdit, false);
            chkEstimateSpecialPriceEdit.IsChecked = m_configDB.GetValue("전표단가수정시특별단가적용안함_견적서", "False") == "True";
            chkEstimateSpecialPriceEdit.Tag = chkEstimateSpecialPriceEdit.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkEstimateSpecialPriceEdit, false);
            chkSaleOrderSpecialPriceEdit.IsChecked = m_configDB.GetValue("전표단가수정시특별단가적용안함_수발주", "False") == "True";
            chkSaleOrderSpecialPriceEdit.Tag = chkSaleOrderSpecialPriceEdit.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkSaleOrderSpecialPriceEdit, false);
            // Enabled only for an admin whose main box is checked. chkSpecialPriceEdit_Click keeps
            // this in step after the panel loads.
            var bEdit = false;
            if (GVar.LoginUser.IsAdmin)
                bEdit = (bool)chkSpecialPriceEdit.IsChecked;

            chkSaleSpecialPriceEdit.IsEnabled = bEdit;
            chkEstimateSpecialPriceEdit.IsEnabled = bEdit;
            chkSaleOrderSpecialPriceEdit.IsEnabled = bEdit;
        }

        private void cmbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Collapsing also unchecks the box, so a hidden option is not left switched on.
            if (cmbType.SelectedIndex == 2)
            {
                chkCombineTermMsgDc.Visibility = Visibility.Visible;
            }
            else
            {
                chkCombineTermMsgDc.Visibility = Visibility.Collapsed;
                chkCombineTermMsgDc.IsChecked = false;
            }
        }

        private void btnSpecialPriceEdit_Click(object sender, RoutedEventArgs e)
        {
            // Opens the help page through the shell's default handler.
            System.Diagnostics.Process.Start("http://help.example/manage/guide_view.php?code=76");
        }

        private void btnSpecialPriceTypeSet_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://help.example/manage/guide_view.php?code=86");
        }

        /// <summary>
        /// Only reachable by admins, because LoadSettings disables this box otherwise. It changes
        /// only whether the dependent boxes are editable, not their checked values.
        /// </summary>
        private void chkSpecialPriceEdit_Click(object sender, RoutedEventArgs e)
        {
            var bEdit = (bool)chkSpecialPriceEdit.IsChecked == true;
            chkSaleSpecialPriceEdit.IsEnabled = bEdit;
            chkEstimateSpecialPriceEdit.IsEnabled = bEdit;
            chkSaleOrderSpecialPriceEdit.IsEnabled = bEdit;
        }
    }
}

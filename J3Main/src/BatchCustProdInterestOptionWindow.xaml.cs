/*
 * Edits two on/off settings that choose which grids an Excel export includes, stored in the config
 * manager under fixed keys. Loading fills both checkboxes and a parallel isChecked array from the
 * config, defaulting to true, and each checkbox click updates its array slot and marks the window
 * modified. Saving writes both values back and closes with DialogResult true, while closing any
 * other way after a change asks before discarding it. GetCheckValue hands the caller the array
 * itself rather than a copy.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using J3Main.Modules;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using System.Printing;
using J3Main.BaseClasses;
using NAudio;
using DevExpress.Xpf.Charts;
using System.Runtime.CompilerServices;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]

    public partial class BatchCustProdInterestOptionWindow : Window
    {
        #region private variables
        /// <summary>
        /// Index 0 mirrors chkDatagrid1 and index 1 chkDatagrid2; after a click it holds the
        /// on-screen state even if that state was never saved.
        /// </summary>
        bool[] isChecked = new bool[2];
        IConfigManager m_cfgForm;
        bool isModified = false;

        OptionWindowHelper m_helper;

        #endregion
        #region constructors

        public BatchCustProdInterestOptionWindow(IConfigManager cfgForm)
        {
            InitializeComponent();
            this.m_cfgForm = cfgForm;
            m_helper = new OptionWindowHelper(this.m_cfgForm);
            this.Title = this.Title + "(" + Properties.Resources.Str12002 + ")";
        }
        #endregion
        #region __________ Event Method __________

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_helper.LoadSettingCheckBox(chkDatagrid1, "발주퀵관심상품일괄_엑셀_기간내매출내역", true, null);
            m_helper.LoadSettingCheckBox(chkDatagrid2, "발주퀵관심상품일괄_엑셀_검색거래처관심상품", true, null);

            // Read separately from the checkbox load with the same default; bool.Parse throws if a
            // stored value is anything other than true or false text.
            isChecked[0] = bool.Parse(m_cfgForm.GetValue("발주퀵관심상품일괄_엑셀_기간내매출내역", "True"));
            isChecked[1] = bool.Parse(m_cfgForm.GetValue("발주퀵관심상품일괄_엑셀_검색거래처관심상품", "True"));
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A successful save sets DialogResult to true, so the unsaved-changes prompt is
            // skipped for that close.
            if (this.DialogResult != true)
            {
                if (isModified)
                {
                    if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, GMod.GetApplicationProductName(), false) == MessageBoxResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                }

            }
        }
        #endregion

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Both boxes unchecked is refused before anything is written, so this window never
            // stores both settings as false.
            if (this.chkDatagrid1.IsChecked == false && this.chkDatagrid2.IsChecked == false)
            {
                MsgBox.ShowInformation("환경설정에서 엑셀 내보내기 설정을 하나 이상 선택해야 엑셀 내보내기가 가능합니다.", "");
                return;
            }
            // Stored as the text of the nullable bool, such as True or False, which is what
            // bool.Parse reads back on the next load.
            m_cfgForm.SetValue("발주퀵관심상품일괄_엑셀_기간내매출내역", this.chkDatagrid1.IsChecked.ToString());
            m_cfgForm.SetValue("발주퀵관심상품일괄_엑셀_검색거래처관심상품", this.chkDatagrid2.IsChecked.ToString());

            this.isModified = false;

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);

            this.DialogResult = true;
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.F2 && e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
            {
                Modules.ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }
        }
        public bool[] GetCheckValue()
        {
            return isChecked;
        }

        private void chkDatagrid1_Click(object sender, RoutedEventArgs e)
        {
            this.isChecked[0] = ((CheckBox)sender).IsChecked.Value;
            this.isModified = true;
        }

        private void chkDatagrid2_Click(object sender, RoutedEventArgs e)
        {
            this.isChecked[1] = ((CheckBox)sender).IsChecked.Value;
            this.isModified = true;
        }
    }
}

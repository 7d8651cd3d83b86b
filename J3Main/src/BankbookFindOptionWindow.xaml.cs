/*
 * Loads, compares and saves a set of search options: default cursor use and position, a search
 * limit box, space ignoring and sort type. LoadSettings fills the controls through
 * OptionWindowHelper. IsChanged compares each control with the baseline kept in its Tag.
 * SaveSettings writes the controls back under the same keys. Saving, by button or F2, ends the
 * dialog with DialogResult true; any other close with changes asks the user first.
 */
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// BankbookFindOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BankbookFindOptionWindow
    {
        private OptionWindowHelper m_helper;
        private IConfigManager m_cfgForm;

        public BankbookFindOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();

            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before any control is filled.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            if (!InitControls())
            {
                return;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // A saved close has DialogResult true and skips the prompt; answering No cancels the
            // close and also skips WindowClosingCommon.
            if (DialogResult != true && IsChanged())
            {
                if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier keys acts as the Save button, and Handled stops the key from
            // reaching the focused control.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // When nothing differs from the loaded values, an information message is shown and the
            // window stays open.
            if (!IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            }

            if (!SaveSettings())
            {
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false);

            // On a window shown with ShowDialog this closes it, and Window_Closing then skips the
            // unsaved-changes prompt.
            DialogResult = true;
        }

        private bool InitControls()
        {
            LoadSettings();

            return true;
        }

        private void LoadSettings()
        {
            // The combo gets a single entry with key 0, and its ItemsSource is set before the
            // stored index is applied.
            List<KeyValuePair<Int32, String>> lstCursorPos = new List<KeyValuePair<int, string>>();

            lstCursorPos.Add(new KeyValuePair<int, string>(0, "검색창"));

            cmbAddSearch.ItemsSource = lstCursorPos;
            m_helper.LoadSettingComboBoxIndex(cmbAddSearch, "기본커서위치");
            m_helper.LoadSettingCheckBox(chkAddSearch, "기본커서사용여부");
            // The position combo is editable only while the checkbox is checked;
            // chkAddSearch_Click keeps the two in step afterwards.
            cmbAddSearch.IsEnabled = chkAddSearch.IsChecked.Value;

            searchLimitBox.Setting(m_cfgForm);

            // Keeps the limit box's state right after Setting, as the baseline for IsChanged.
            searchLimitBox.Tag = new searchLimitBoxTag()
            {
                bIsChecked = searchLimitBox.IsChecked,
                iValue = searchLimitBox.Value
            };

            m_helper.LoadSettingCheckBox(chkCheckSpace, "검색시공백무시");

            m_helper.LoadSettingComboBoxIndex(cmbSortType, "통장검색_정렬방법");

        }


        /// <summary>
        /// Returns true at the first control that differs from its Tag, in order: cursor use,
        /// cursor position, search limit, space ignoring, sort type. Each Tag is unboxed directly,
        /// so it must already hold a value of the cast type.
        /// </summary>
        private Boolean IsChanged()
        {
            #region 기본 커서 사용

            if ((Boolean)chkAddSearch.Tag != chkAddSearch.IsChecked)
            {
                return true;
            }

            #endregion

            #region 기본 커서 여부

            if ((Int32)cmbAddSearch.Tag != cmbAddSearch.SelectedIndex)
            {
                return true;
            }

            #endregion

            searchLimitBoxTag m_SearchTag = (searchLimitBoxTag)searchLimitBox.Tag;

            if (m_SearchTag.bIsChecked != searchLimitBox.IsChecked)
            {
                return true;
            }

            if (m_SearchTag.iValue != searchLimitBox.Value)
            {
                return true;
            }

            #region 공백무시 여부
            if ((Boolean)chkCheckSpace.Tag != chkCheckSpace.IsChecked)
            {
                return true;
            }
            #endregion

            #region 정렬 방법
            if ((Int32)cmbSortType.Tag != cmbSortType.SelectedIndex)
            {
                return true;
            }
            #endregion



            return false;
        }

        private Boolean IsValid()
        {


            return true;
        }

        private Boolean SaveSettings()
        {
            // A failed check returns false before any setting is written, and btnSave_Click then
            // leaves the window open.
            if (!IsValid())
            {
                return false;
            }
            m_helper.SaveSettingCheckBox(chkAddSearch, "기본커서사용여부");
            m_helper.SaveSettingComboBoxIndex(cmbAddSearch, "기본커서위치");
            m_helper.SaveSettingCheckBox(chkCheckSpace, "검색시공백무시");
            m_helper.SaveSettingComboBoxIndex(cmbSortType, "통장검색_정렬방법");

            return true;
        }

        private void chkAddSearch_Click(object sender, RoutedEventArgs e)
        {
            cmbAddSearch.IsEnabled = chkAddSearch.IsChecked.Value;
        }

        private class searchLimitBoxTag
        {
            public Boolean bIsChecked { get; set; }

            public Decimal iValue { get; set; }
        }
    }
}

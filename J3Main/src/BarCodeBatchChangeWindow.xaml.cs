/*
 * Edits a single stored setting, the selected barcode number, through the config manager. On load,
 * the stored value becomes the combo box index and is also kept in the combo's Tag as a baseline,
 * so change detection compares Tag with the current index. Saving (by button or F2) writes the
 * index back and closes with DialogResult true. Closing any other way prompts first if the
 * selection differs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjWpfControls;
using MjWpfForms;
using J3Main.Modules;
using DevExpress.Xpf.Grid;
using MjLib;
using DevExpress.Xpf.Charts;
using J3Main.BaseClasses;
using System.Data;
using MjLib.DB;
using MjWpfForms.ZipCode;
using Oracle.ManagedDataAccess.Client;



namespace J3Main
{
    /// <summary>
    /// BarCodeBatchChangeWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BarCodeBatchChangeWindow : Window
    {
        OptionWindowHelper m_helper;
        IConfigManager m_cfgForm;

        public BarCodeBatchChangeWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();
            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
        }

        #region 윈도우 이벤트 핸들러

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load routine fails, the window closes before LoadSettings runs, so the
            // combo is never filled.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            InitControls();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A successful save sets DialogResult to true, which skips the prompt; answering No
            // cancels the close before the common closing routine runs.
            if (this.DialogResult != true)
            {
                if (IsChanged())
                    if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, "", false) == MessageBoxResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only plain F2 saves, routed through the button so the same click handler and checks
            // run.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        #endregion

        #region 이벤트 핸들러
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // An unchanged selection only shows a message and leaves the dialog open.
            if (!IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813, "");
                return;
            }
            if (!this.SaveSettings())
                return;
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            this.DialogResult = true;
        }

        #endregion

        #region 내부 함수
        bool InitControls()
        {
            LoadSettings();
            return true;
        }

        void LoadSettings()
        {
            // A missing value defaults to "0", giving index 0, while a non-numeric stored value
            // makes Int32.Parse throw.
            cmbBcode.SelectedIndex = Int32.Parse (m_cfgForm.GetValue("바코드인쇄_바코드번호", "0"));            
            cmbBcode.Tag = cmbBcode.SelectedIndex;
        }

        bool IsChanged()
        {
            // Tag is an object, so both sides are compared as strings; loading 2 and then picking
            // 3 gives "2" != "3", which returns true.
            if (cmbBcode.Tag.ToString() != cmbBcode.SelectedIndex.ToString())
                return true;
            return false;
        }



        bool IsValid()
        {
            return true;
        }

        bool SaveSettings()
        {
            if (!IsValid())
                return false;
            // The index is written as a string, the same form LoadSettings parses back.
            m_cfgForm.SetValue("바코드인쇄_바코드번호", cmbBcode.SelectedIndex.ToString());
            return true;
        }

        #endregion
    }
}

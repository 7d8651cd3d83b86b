/*
 * Options dialog for the stock-move screen: it sets which main-grid columns take tab stops and
 * whether other offices' records are shown, using OptionWindowHelper to load and save. After the
 * common load check, InitControls hides quantity columns per GVar flags, builds the tab-stop table
 * and loads the stored values. Saving, by button or F2, writes only when IsChanged finds a
 * difference. Closing without a saved result asks before discarding changes.
 */
using MjLib;
using MjLib.DB;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.Properties;
using System.Runtime.Caching;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// StockMoveOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class StockMoveOptionWindow : Window
    {
        /// <summary>
        /// One helper is used by both load and save, so the same setting keys pair up.
        /// </summary>
        OptionWindowHelper m_helper;

        IConfigManager m_cfgForm;
        /// <summary>
        /// Filled by the helper; IsChanged reads the state of its first row.
        /// </summary>
        DataTable m_dtTableTabStop;

        public StockMoveOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();

            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;

            this.Title += "(" + J3Main.Properties.Resources.Str12002 + ")";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the common load step fails, the window closes before InitControls runs.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            InitControls();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // DialogResult = true 의 경우 MsgBox 창 때문에 오동작 하여 예외처리.
            if (DialogResult != true)
            {
                // 저장하지 않고 값이 변경된 경우
                if (IsChanged() && MsgBox.ShowYesNo(this, J3Main.Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
                {
                    // Answering No to the discard prompt keeps the window open and skips the
                    // common closing step.
                    e.Cancel = true;
                    return;
                }
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 without modifiers acts as Save; marking it handled stops further key processing.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
                return;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With nothing changed, an information message is shown and nothing is written.
            if (!IsChanged())
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str00813);
                return;
            }

            if (!SaveSettings())
            {
                return;
            }

            MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, Owner);
            // Setting DialogResult to true closes the dialog, and Window_Closing then skips the
            // unsaved prompt.
            DialogResult = true;
        }

        private bool InitControls()
        {
            // DataGrid
            dataGrid1.SetColumnHidden("qty_box", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("qty_bowl", !GVar.IsBowlUse);
            // The each column follows the box flag, not a flag of its own.
            dataGrid1.SetColumnHidden("qty_ea", !GVar.IsBoxUse); // 박스 사용 시 낱개 사용

            m_dtTableTabStop = new DataTable();
            // The table has to be set up here before LoadSettings fills it.
            m_helper.InitColumnTabStop(dataGrid1, m_dtTableTabStop);

            LoadSettings();

            return true;
        }

        private void LoadSettings()
        {
            // These keys must match the ones in SaveSettings; "pname;qty" is passed as the column
            // default.
            m_helper.LoadSettingColumnTabStop(dataGrid1, m_dtTableTabStop, "StockMove_MainGrid_TabStop", "pname;qty");
            m_helper.LoadSettingCheckBox(chkAllOffice, "재고이동_타사업장내역보기", false);
        }

        private bool IsChanged()
        {
            // Needs at least one row in the table; a modified first row means the tab-stop choices
            // changed.
            if (m_dtTableTabStop.Rows[0].RowState == DataRowState.Modified)
            {
                return true;
            }
            else if ((bool)chkAllOffice.Tag != chkAllOffice.IsChecked)
            {
                return true;
            }

            return false;
        }

        private bool IsValid()
        {
            // Always returns true, so SaveSettings never stops here.
            return true;
        }

        private bool SaveSettings()
        {
            if (!IsValid())
            {
                return false;
            }

            m_helper.SaveSettingColumnTabStop(m_dtTableTabStop, "StockMove_MainGrid_TabStop");
            m_helper.SaveSettingCheckBox(chkAllOffice, "재고이동_타사업장내역보기");

            return true;
        }
    }
}

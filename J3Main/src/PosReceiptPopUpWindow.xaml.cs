/*
 * A small dialog lets the user choose a receipt format from a combo box. The combo is filled from
 * the receipt table and preset to the "POS_영수증양식" value in the PosSetUpWindow user config. OK puts
 * the selected value into Result_iReceive and closes with DialogResult true.
 */
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using OpenNETCF.Desktop.Communication;

namespace J3Main
{
    /// <summary>
    /// PosReceiptPopUpWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosReceiptPopUpWindow : Window
    {
        IConfigManager m_cfgForm;        
        /// <summary>
        /// The chosen receipt type; it is set only by OK.
        /// </summary>
        int iReceive;
        bool _bSelectionChanged = false;

        public int Result_iReceive
        {
            get { return iReceive; }
        }

        int _iSelectReceiptType;

        public PosReceiptPopUpWindow()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            Modules.FillComboBoxUtil.Fill(cmbReceiptType, DbObject.ReceiptTable.GetFillComboBoxData2(), Modules.FillComboBoxUtil.TopItemType.NONE, null);
            // The saved choice defaults to "1" when the setting is absent.
            cmbReceiptType.SelectedValue = GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_영수증양식", "1");
            // If the saved value matches no item, the setting is reset to "1" and applied again.
            if (cmbReceiptType.SelectedValue == null )
            {
                GMod.GetUserConfig("PosSetUpWindow").SetValue("POS_영수증양식", "1");
                cmbReceiptType.SelectedValue = GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_영수증양식", "1");
            }

            _iSelectReceiptType = GMod.ConvertToInt(cmbReceiptType.SelectedValue);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Reads the combo's current selection at OK time, not the value captured at load.
            iReceive =  int.Parse(cmbReceiptType.SelectedValue.ToString());
            this.DialogResult = true;
            this.Close();       
        }

        private void cmbReceiptType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}

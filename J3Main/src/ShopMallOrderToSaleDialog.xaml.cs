/*
 * Dialog that asks for a date, a date type and a storehouse, then returns them in ResultDate,
 * ResultDateType and ResultStorehouseCode when OK is pressed. The caller sets the public fields
 * after construction but before the window loads, because Window_Loaded and InitControls read them
 * to pick the title, labels and panels. OK runs SaveSettings, which first calls IsValid and closes
 * with DialogResult true only when both pass. Changing the date type by hand stores its index in
 * the per-form user config, and InitControls restores it on the next open.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using MjLib;
using J3Main.Modules;
using DevExpress.Xpf.Editors.Settings;

namespace J3Main
{
    /// <summary>
    /// ShopMallOrderToSaleDialog.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ShopMallOrderToSaleDialog : Window
    {
        /// <summary>
        /// Config for this form, keyed by the class name; it holds the saved date type index.
        /// </summary>
        IConfigManager m_cfgForm = null;
        /// <summary>
        /// Stays null when the constructor hides the radio buttons, and then InitControls checks
        /// rdoDateType1 directly.
        /// </summary>
        RadioButton[] m_rdoDateTypes;

        /// <summary>
        /// A value of -1 makes InitControls use the logged-in user's office and storehouse codes.
        /// </summary>
        public int m_iOcode { get; set; }
        public int m_iScode { get; set; }
        public bool m_bOrdYn;
        public bool m_bCafe24Yn;
        public bool m_bShowStoreHouse;
        public bool m_bInspectionYn;

        /// <summary>
        /// These are only set by SaveSettings, so they hold meaningful values only after
        /// DialogResult is true.
        /// </summary>
        public DateTime ResultDate { get; private set; }
        public int ResultStorehouseCode { get; private set; }
        public int ResultDateType { get; private set; }
        public ShopMallOrderToSaleDialog(bool _bCafe24Yn = false, bool _bShowStoreHouses = true, bool _bShowRadioButtons = true)
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_bCafe24Yn = _bCafe24Yn;
            if (_bShowRadioButtons)
            {
                if (m_bCafe24Yn)
                {
                    // The third date type exists only in Cafe24 mode, so the saved index can run
                    // from 0 to 2 here but only from 0 to 1 otherwise.
                    m_rdoDateTypes = new RadioButton[] { rdoDateType1, rdoDateType2, rdoDateType3 };
                }
                else
                {
                    m_rdoDateTypes = new RadioButton[] { rdoDateType1, rdoDateType2 };
                }
            }
            else
            {
                rdoDateType1.Visibility = Visibility.Collapsed;
                rdoDateType2.Visibility = Visibility.Collapsed;
                rdoDateType3.Visibility = Visibility.Collapsed;

                labDate.Content = "확정일자";

                lblOpen.Visibility = Visibility.Collapsed;
                lblClose.Visibility = Visibility.Collapsed;
            }
            m_bShowStoreHouse = _bShowStoreHouses;
            m_iOcode = -1;
            m_iScode = -1;
            m_bOrdYn = false;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            // InitControls runs after this block, so its storehouse-hidden branch can overwrite
            // the title and date label set here.
            if (m_bOrdYn)
            {
                Title = "주문처리";

                labDate.Content = J3Main.Properties.Resources.Str00147;
                stp_Houses.Visibility = Visibility.Collapsed;
            }
            if (m_bInspectionYn)
            {
                Title = "매입처리";
            }

            InitControls();
            btnOK.Focus();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (m_bCafe24Yn)
            {
                this.Width = 550;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (!SaveSettings()) return;

            DialogResult = true;
        }

        private bool InitControls()
        {
            int iOfficeCode;
            int iStorehouseCode;

            // A -1 code is the default set by the constructor and means the caller supplied none.
            if (m_iOcode != -1) 
                iOfficeCode = m_iOcode;
            else
                iOfficeCode = GVar.LoginUser.OfficeCode;
            if (m_iScode != -1)
                iStorehouseCode = m_iScode;
            else
                iStorehouseCode = GVar.LoginUser.StoreHouseCode;

            dtpDate.ToDay();

            Int32 iDateTypeIndex = Convert.ToInt32(m_cfgForm.GetValue("일자옵션Index", "0"));
            // Only a saved index of exactly 1 is restored. Any other value, including 0 or 2,
            // checks rdoDateType1.
            if (m_rdoDateTypes != null && (iDateTypeIndex >= 1 && iDateTypeIndex <= 1))
            {
                ControlsUtil.SetRadioButtonCheckedIndex(m_rdoDateTypes, iDateTypeIndex);
            }
            else
            {
                ControlsUtil.SetRadioButtonCheckedIndex(new RadioButton[] { rdoDateType1 }, 0);
            }

            // The storehouse list is drawn from the resolved office, and iStorehouseCode is
            // preselected. The cast in SaveSettings depends on some item being selected.
            FillComboBoxUtil.Fill(cmbStoreHouses
                , DbObject.StoreHousesTable.GetFillComboBoxData(iOfficeCode)
                , FillComboBoxUtil.TopItemType.NONE
                , iStorehouseCode);

            if (m_bCafe24Yn)
            {
                rdoDateType3.Visibility = Visibility.Visible;
            }

            // Runs last, so its title "출고요청처리" takes precedence over those set in Window_Loaded.
            if (!m_bShowStoreHouse)
            {
                stp_Houses.Visibility = Visibility.Collapsed;
                labDate.Content = "요청일자:";
                Title = "출고요청처리";
            }

            return true;
        }

        private bool IsValid()
        {
            // The closing-date check applies only to the first date type. For example, if the last
            // closing date is the 31st, picking the 31st is rejected and so is any earlier day.
            if (rdoDateType1.IsChecked == true)
                if (dtpDate.DateTime.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
                {
                    MsgBox.ShowInformation(string.Format(J3Main.Properties.Resources.Str04017, J3Main.Modules.DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate)), "");
                    return false;
                }

            return true;
        }

        private bool SaveSettings()
        {
            if (!IsValid()) 
                return false;

            ResultDate = dtpDate.DateTime;
            ResultStorehouseCode = (int)cmbStoreHouses.SelectedValue;

            // If no radio button is checked, ResultDateType keeps its previous value, which starts
            // at 0.
            if (rdoDateType1.IsChecked == true)
            {
                ResultDateType = 0;
            }
            else if (rdoDateType2.IsChecked == true)
            {
                ResultDateType = 1;
            }
            else if (rdoDateType3.IsChecked == true)
            {
                ResultDateType = 2;
            }

            return true;
        }

        private void rdoDateTypes_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rdoSender = sender as RadioButton;
            if (rdoSender == null) return;

            // Only the first date type uses the picked date, so the picker is disabled for the
            // others. ResultDate is still read from it.
            if (rdoSender.Name == "rdoDateType1")
            {
                dtpDate.IsEnabled = true;
            }
            else
            {
                dtpDate.IsEnabled = false;
            }

            // Checks made by InitControls happen before the window is active, so restoring the
            // saved choice does not write it back to config.
            if (IsActive) // 콤보 선택을 바꿔서 저장할 경우만
                m_cfgForm.SetValue("일자옵션Index", ControlsUtil.GetRadioButtonCheckedIndex(m_rdoDateTypes).ToString());
        }
    }
}

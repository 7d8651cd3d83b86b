/*
 * A modal dialog that gathers options for making a production order from a sales order row: a
 * date, whether that date is typed in or taken from the order, a storehouse, and whether to jump
 * to the work-order screen. The constructor loads the per-form config and keeps the master row.
 * Window_Loaded runs the common load step and then fills the controls from the saved config. OK
 * runs IsValid, copies the control values into the Result properties through SaveSettings, and
 * only then sets DialogResult. The radio handler and SaveSettings write the user's choices back to
 * the config.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjWpfForms;
using J3Main.Modules;
using MjWpfControls;
using System.Data;
using J3Main.DbObject;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// SaleOrdToMakeOrdBelnenorDialog.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleOrdToMakeOrdBelnenorDialog : Window
    {
        IConfigManager m_cfgForm;

        /// <summary>저장한 일자</summary>
        public DateTime ResultDate { get; private set; }

        /// <summary>
        /// Set to 0 when the first radio (editable date) is chosen and 1 when the order date is
        /// taken.
        /// </summary>
        public int ResultDateType { get; private set; }

        /// <summary> 저장여부 </summary>
        public bool ResultJumpToMake { get; private set; }

        /// <summary> 입력창고코드 </summary>
        public int ResultStorehouseCode { get; private set; }

        RadioButton[] m_rdoDateTypes;
        DataRow      m_masterRow;

        /// <summary>
        /// The row must hold "ocode" as an int and "orddate" as a DateTime, since both are cast
        /// directly.
        /// </summary>
        public SaleOrdToMakeOrdBelnenorDialog(DataRow _mastRow)
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_rdoDateTypes = new RadioButton[] { rdoDateType1, rdoDateType2 };
            m_masterRow = _mastRow;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before any control is filled.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }
            
            InitControls();

            btnOK.Focus();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (!SaveSettings()) return;
            this.DialogResult = true;
        }

        #region Method

        private bool InitControls()
        {
            dtpDate.ToDay();

            int index = Convert.ToInt32(m_cfgForm.GetValue("일자옵션Index", "0"));
            // The range test admits only index 1. A saved "0", or any other value, leaves the
            // designer's default radio checked, while a saved "1" checks rdoDateType2.
            if (index >= 1 && index <= 1) 
            {
                ControlsUtil.SetRadioButtonCheckedIndex(m_rdoDateTypes, index);
            }

            // Storehouses are filtered by the order's ocode, and the logged-in user's storehouse
            // is passed as the item to select.
            FillComboBoxUtil.Fill(cmbStoreHouses,
                StoreHousesTable.GetFillComboBoxData((int)m_masterRow["ocode"], ""),
                FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);

            chkJumpToMake.IsChecked = m_cfgForm.GetValue("작업지시화면으로이동", "False") == "True";

            return true;
        }

        private bool IsValid()
        {
            if (rdoDateType1.IsChecked == true)
            {
                // A date equal to the last closing date counts as closed, so it is rejected along
                // with every earlier date.
                if (dtpDate.DateTime.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
                {
                    MsgBox.ShowInformation(
                        String.Format(Properties.Resources.Str04017, DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate)), "");
                    return false;
                }
            }

            return true;
        }

        private bool SaveSettings()
        {
            if (!IsValid()) return false;

            ResultDate = dtpDate.DateTime;
            ResultJumpToMake = chkJumpToMake.IsChecked.Value;
            if (rdoDateType1.IsChecked == true)
            {
                ResultDateType = 0;
            }
            else
            {
                ResultDateType = 1;
            }
            // The cast needs the combo to hold a selected int value.
            ResultStorehouseCode = (int)cmbStoreHouses.SelectedValue;


            // Only the jump flag is stored here, because the date option index is stored by the
            // radio handler.
            m_cfgForm.SetValue("작업지시화면으로이동", chkJumpToMake.IsChecked.ToString());

            return true;
        }

        #endregion

        private void rdoDateTypes_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rdo= sender as RadioButton;
            if (rdo == null) return;

            if (rdo.Name == "rdoDateType1")
            {
                dtpDate.IsEnabled = true;
            }
            else
            {
                // Taking the order date disables the editor, since IsValid skips the
                // closing-period check for this option.
                dtpDate.DateTime = (DateTime)m_masterRow["orddate"];
                dtpDate.IsEnabled = false;
            }

            // Config is written only while the window is active, so checks made before activation
            // do not overwrite the saved index.
            if (IsActive)
                m_cfgForm.SetValue("일자옵션Index", ControlsUtil.GetRadioButtonCheckedIndex(m_rdoDateTypes).ToString());
        }
    }
}

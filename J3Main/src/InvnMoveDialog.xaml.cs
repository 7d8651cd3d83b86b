/*
 * Collects the settings for a stock move between store houses from a master row: a date, source
 * and destination store-house codes, a date-option index and two flags. The caller reads them from
 * the Result properties after OK. The constructor stores the row and loads this form's config, and
 * Window_Loaded runs the shared load check before filling the controls from saved config. OK runs
 * validation, copies the control values into the Result properties, saves the checkbox states and
 * sets DialogResult. The date radio buttons set the picker to today or to the row's deliverydate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Editors;
using System.Windows.Controls.Primitives;
using MjLib;
using DevExpress.Xpf.Grid;
using J3Main.Properties;
using MjLib.DB;
using MjWpfControls;
using Newtonsoft.Json;

using MjWpfForms;
using DevExpress.Xpf.Grid.TreeList;
using System.Windows.Media.TextFormatting;
using J3Main.Modules;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// InvnMoveDialog.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class InvnMoveDialog : Window
    {
        /// <summary>
        /// Per-form config keyed by this class's type name; InitControls reads it, and the checkbox
        /// and radio handlers write it so choices carry over to the next opening.
        /// </summary>
        MjLib.IConfigManager m_cfgForm;
        DataRow m_masterRow;
        /// <summary>
        /// The position in this array is the index saved under "일자옵션Index": 0 is rdoDateType1
        /// (today), 1 is rdoDateType2 (delivery date).
        /// </summary>
        RadioButton[] m_rdoDateTypes;

        /// <summary>
        /// Set only by SaveSettings after IsValid passes, so the caller should read these only when
        /// DialogResult is true.
        /// </summary>
        public DateTime ResultDate { get; private set; }
        public bool ResultJumpToMove { get; private set; }
        public int ResultScodeOut { get; private set; }
        public int ResultScodeIn { get; private set; }
        public int ResultRdoDateTypes { get; private set; }
        public bool ResultInvnMovePlan { get; private set; }

        public InvnMoveDialog(DataRow _mastRow)
        {
            SetInitDialog(_mastRow);
        }
        void SetInitDialog(DataRow _mastRow)
        {
            // Must run first because rdoDateType1 and rdoDateType2 used below are created by it.
            InitializeComponent();

            m_masterRow = _mastRow;

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);

            m_rdoDateTypes = new RadioButton[] { rdoDateType1, rdoDateType2 };
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the shared load routine fails, the dialog closes before any control is filled.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            InitControls();
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (SaveSettings() == false) return;

            this.DialogResult = true;
        }

        bool InitControls()
        {
            // Default "0" selects the today option when nothing has been saved yet.
            int iDateTypesIndex = Convert.ToInt32(m_cfgForm.GetValue("일자옵션Index", "0"));
            J3Main.Modules.ControlsUtil.SetRadioButtonCheckedIndex(m_rdoDateTypes, iDateTypesIndex);

            chkJumpToMove.IsChecked = (m_cfgForm.GetValue("창고이동화면으로이동", "False") == "True");
            // Both combos get the same list for the master row's ocode, with the logged-in user's
            // store-house code passed as the fourth argument.
            FillComboBoxUtil.Fill(cmbStoreHouses_out, StoreHousesTable.GetFillComboBoxData((int)m_masterRow["ocode"], ""), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);
            FillComboBoxUtil.Fill(cmbStoreHouses_in, StoreHousesTable.GetFillComboBoxData((int)m_masterRow["ocode"], ""), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);

            chkInvnMovePlanWork.IsChecked = (m_cfgForm.GetValue("chkInvnMovePlanWork", "False") == "True");

            return true;
        }

        bool IsValid()
        {
            // A move dated on or before the last closing date is refused; e.g. closing date the
            // 31st and a move dated the 31st gives a compare result of 0, so it is rejected.
            if (dtpDate.DateTime.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str04017, DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate)), "");
                return false;
            }

            // Values are compared as strings, so the same store house picked on both sides is
            // refused.
            if (cmbStoreHouses_out.SelectedValue.ToString() == cmbStoreHouses_in.SelectedValue.ToString())
            {
                MessageBox.Show(Properties.Resources.Str04984, GMod.GetApplicationProductName());
                return false;
            }

            return true;
        }



        bool SaveSettings()
        {
            if (IsValid() == false) return false;

            this.ResultDate = dtpDate.DateTime;
            this.ResultScodeOut = (int)cmbStoreHouses_out.SelectedValue;
            this.ResultScodeIn = (int)cmbStoreHouses_in.SelectedValue;
            this.ResultJumpToMove = chkJumpToMove.IsChecked.Value;
            this.ResultInvnMovePlan = chkInvnMovePlanWork.IsChecked.Value;
            // Stores the checked position within m_rdoDateTypes, 0 or 1.
            this.ResultRdoDateTypes = int.Parse(J3Main.Modules.ControlsUtil.GetRadioButtonCheckedIndex(m_rdoDateTypes).ToString());

            // The checkbox states are written again at OK; the date option index is written only
            // by the Checked handler.
            m_cfgForm.SetValue("창고이동화면으로이동", chkJumpToMove.IsChecked.ToString());
            m_cfgForm.SetValue("chkInvnMovePlanWork", chkInvnMovePlanWork.IsChecked.ToString());

            return true;
        }
        #region RadioDate

        private void rdoDateTypes_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rdo = sender as RadioButton;
            if (rdo == null) return;

            switch (rdo.Name)
            {
                case "rdoDateType1":
                    dtpDate.ToDay();
                    break;
                case "rdoDateType2":
                    // The master row's deliverydate is cast directly, so it must hold a date when
                    // this option is chosen.
                    dtpDate.DateTime = (DateTime)m_masterRow["deliverydate"];
                    break;
                default:
                    dtpDate.ToDay();
                    break;
            }

            // The index is saved only while the window is active, so a check made while it is not
            // active is not written back.
            if (this.IsActive == true)
            {
                m_cfgForm.SetValue("일자옵션Index", J3Main.Modules.ControlsUtil.GetRadioButtonCheckedIndex(m_rdoDateTypes).ToString());
            }
        }

        private void chkJumpToMove_Click(object sender, RoutedEventArgs e)
        {
            // Saved on every click, so the choice persists even when the dialog is cancelled.
            m_cfgForm.SetValue("창고이동화면으로이동", chkJumpToMove.IsChecked.ToString());
        }

        private void chkInvnMovePlanWork_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkInvnMovePlanWork", chkInvnMovePlanWork.IsChecked.ToString());
        }
    }
}
#endregion

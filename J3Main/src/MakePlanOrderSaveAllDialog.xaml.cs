/*
 * Collects the settings for saving plan orders in bulk: request date, supply storehouse, order
 * type, material issue type and the two BOM selections. The caller passes a BOM mode and a master
 * row, shows the dialog and, when DialogResult is true, reads the Result properties. The
 * constructor shows or hides rows by mode. Window_Loaded restores the saved layout and then fills
 * the controls, and the OK button copies the control values into the properties before closing.
 */
using System;
using System.Security.Cryptography;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using MjLib;

using MjWpfControls;

using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjWpfForms;

namespace J3Main {
    /// <summary>
    /// MakePlanOrderSaveAllDialog.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MakePlanOrderSaveAllDialog : Window {
        IConfigManager m_cfgForm;

        public DateTime ResultDate { get; private set; } //의뢰요구일
        public int ResultStorehouseCode { get; private set; } //공급대상창고
        public int ResultMakeType { get; private set; }
        public int ResultOrderType { get; private set; }
        public int ResultMftTypeCode { get; private set; } //자재 출고구분
        public int ResultBomType { get; private set; }
        public int ResultBomType_Seq { get; private set; }

        BomMode m_BomMode;
        /// <summary>
        /// Supplies the ocode used to filter the storehouse list, so it must hold an int under that
        /// column.
        /// </summary>
        DataRow m_masterRow;

        public MakePlanOrderSaveAllDialog(BomMode _BomMode, DataRow _mastRow) {
            SetInitDialog(_BomMode, _mastRow);
        }

        void SetInitDialog(BomMode _BomMode, DataRow _mastRow) {
            InitializeComponent();

            m_BomMode = _BomMode;
            m_masterRow = _mastRow;

            // The key joins the type name and the mode name, e.g.
            // "MakePlanOrderSaveAllDialog_JEONG", so settings saved for one mode do not affect
            // another.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _BomMode.ToString(), 1);

            // Every mode other than JEONG hides the make-type and material issue rows, with no
            // warning.
            switch(m_BomMode) {
            case BomMode.JEONG:
                stp_MakeType.Visibility = Visibility.Visible;
                stp_MftType.Visibility = Visibility.Visible;
                break;

            default:
                stp_MakeType.Visibility = Visibility.Collapsed;
                stp_MftType.Visibility = Visibility.Collapsed;
                break;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // If the common load step fails, the window closes before any combo is filled.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) {
                Close();
                return;
            }

            InitControls();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// DialogResult is set only after SaveSettings succeeds; setting it closes the modal dialog
        /// and tells the caller the Result values are ready.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e) {
            if (SaveSettings() == false)
                return;

            DialogResult = true;
        }

        bool InitControls() {
            dtpOrdDate.ToDay();

            // Storehouses are filtered by the master row's ocode, and the logged-in user's
            // storehouse is preselected.
            FillComboBoxUtil.Fill(
                cmbStoreHouses,
                StoreHousesTable.GetFillComboBoxData((int)m_masterRow["ocode"], ""),
                FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);

            FillComboBoxUtil.Fill(
                cmbMftType,
                MakeFtMstTable.GetFillComboBoxData(),
                FillComboBoxUtil.TopItemType.NONE, null);

            FillComboBoxUtil.Fill(
                cmbBomType,
                BomListTable.GetFillBoxList(),
                FillComboBoxUtil.TopItemType.NONE, null);

            FillComboBoxUtil.Fill(
                cmbBomType_Seq,
                BomListSeqTable.GetFillComboBoxData(m_BomMode),
                FillComboBoxUtil.TopItemType.NONE, null);

            // Default choices are the first order type and the first make type, and the latter
            // makes SaveSettings store issue code 1.
            rdoOrderType1.IsChecked = true;
            rdoMakeType1.IsChecked = true;

            return true;
        }

        /// <summary>
        /// Returns true unconditionally, so SaveSettings always goes on to read the controls.
        /// </summary>
        bool IsValid() {
            return true;
        }

        bool SaveSettings() {
            if (IsValid() == false)
                return false;

            ResultDate = dtpOrdDate.DateTime;
            // The direct casts require each combo to have a selected value boxed as int, while the
            // BOM type is parsed from its text, so any value whose text is an integer works there.
            ResultStorehouseCode = (int)cmbStoreHouses.SelectedValue;
            ResultMftTypeCode = (int)cmbMftType.SelectedValue;
            ResultBomType = int.Parse(cmbBomType.SelectedValue.ToString());
            ResultBomType_Seq = (int)cmbBomType_Seq.SelectedValue;

            // The first make type overrides the combo, so a selected issue code of 3 is saved as
            // 1; rdoMakeTypes_Checked disables the combo in that case.
            if (rdoMakeType1.IsChecked == true) {
                ResultMftTypeCode = 1;
            }

            // If neither order radio is checked, ResultOrderType keeps its previous value.
            if (rdoOrderType1.IsChecked == true) {
                ResultOrderType = 0;
            } else if (rdoOrderType2.IsChecked == true) {
                ResultOrderType = 1;
            }

            return true;
        }

        /// <summary>
        /// Passes only when exactly one storehouse row matches ResultStorehouseCode and its gubun
        /// flag is true; otherwise it asks the user to choose an outsourcing storehouse and returns
        /// false.
        /// </summary>
        bool CheckIsStoreOrderType() {
            bool result = false;
            string strQuery = string.Empty;
            DataTable dt = null;

            strQuery = "SELECT a.gubun FROM storehouses AS a WHERE a.code = " + this.ResultStorehouseCode.ToString();
            dt = GVar.Db.GetDataTable(strQuery, true, false);
            if (dt != null && dt.Rows.Count == 1) {
                if ((bool)dt.Rows[0]["gubun"]) {
                    result = true;
                }
            }

            if (result == false) {
                MessageBox.Show("외주생산인 경우 외주창고를 선택하여 주십시오.", "확인");
            }
            return result;
        }

        private void rdoMakeTypes_Checked(object sender, RoutedEventArgs e) {
            RadioButton rdo = sender as RadioButton;

            if (rdo == null)
                return;

            // Matches on the control name, so renaming rdoMakeType1 in the XAML changes which
            // button disables the issue combo.
            if (rdo.Name == "rdoMakeType1") {
                cmbMftType.IsEnabled = false; //주문생산의 경우 기본코드로 지정 한다.
            } else {
                cmbMftType.IsEnabled = true;
            }
        }

        private void rdoOrderType_Checked(object sender, RoutedEventArgs e) {

        }
    }
}

/*
 * Collects the options for turning a sales order into a production order and hands them back
 * through read-only Result properties that the caller reads once DialogResult is true. The
 * constructor takes the BOM mode, which shows the make-type and manufacturing-type panels only for
 * CoopSale. It also takes the master row, whose "ocode" and "orddate" columns are used. On load,
 * InitControls fills the combo boxes and restores saved options from the per-form config. OK runs
 * IsValid and then SaveSettings, which copies the control values into the Result properties and
 * stores the jump option. The date radio handler also stores the chosen date option.
 */
namespace J3Main
{
    using DevExpress.Xpf.Printing;
    using MjLib;
    using MjWpfControls;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Markup;
    using J3Main.Modules;
    using J3Main.DbObject;

    /// <summary>
    /// SaleOrdToMakeOrdDialog.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleOrdToMakeOrdDialog : Window
    {
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Array order defines the index stored under "일자옵션Index": rdoDateType1 is index 0 and
        /// rdoDateType2 is index 1.
        /// </summary>
        private RadioButton[] m_rdoDateTypes;
        /// <summary>
        /// Supplies "ocode" for the storehouse list and "orddate" for the second date option.
        /// </summary>
        private DataRow m_masterRow;
        private BomMode m_BomMode;
        
        public DateTime ResultDate { get; private set; }

        /// <summary>
        /// 0 when the first date radio is checked, 1 otherwise.
        /// </summary>
        public int ResultDateType { get; private set; }

        public bool ResultJumpToMake { get; private set; }

        public int ResultStorehouseCode { get; private set; }

        public int ResultMakeType { get; private set; }

        public int ResultOrderType { get; private set; }
    
        public int ResultMftTypeCode { get; private set; }

        public int ResultBomType { get; private set; }
        public int ResultBomType_Seq { get; private set; }

        public SaleOrdToMakeOrdDialog(BomMode _BomMode, DataRow _mastRow)
        {            
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1); //구버전이 1이라서 호환을 위해서 

            m_rdoDateTypes = new RadioButton[] { rdoDateType1, rdoDateType2 };
            m_masterRow = _mastRow;
            m_BomMode = _BomMode;
            // In other modes the panels are only hidden; their combo boxes are still filled and
            // still read by SaveSettings.
            if (m_BomMode == BomMode.CoopSale)
            {
                stp_MakeType.Visibility = Visibility.Visible;
                stp_MftType.Visibility = Visibility.Visible;
            }
            else
            {
                stp_MakeType.Visibility = Visibility.Collapsed;
                stp_MftType.Visibility = Visibility.Collapsed;
            }
        
        }

        #region 윈도우 이벤트

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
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
            // There is no unsaved-changes check, so closing always proceeds.
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (!SaveSettings())
                return;
            this.DialogResult = true;
        }

        #endregion

        #region Init

        private bool InitControls()
        {
            // The date starts at today; under the second date option it is replaced with the order
            // date.
            this.dtpDate.ToDay();

            //날짜 옵션 복원
            int dateTypeIndex = Convert.ToInt32(m_cfgForm.GetValue("일자옵션Index", "0"));
            // Only a stored index of 1 is applied; 0 or any other number leaves the radio buttons
            // as set in the markup.
            if (dateTypeIndex >= 1 && dateTypeIndex <= 1)
            {
                ControlsUtil.SetRadioButtonCheckedIndex(m_rdoDateTypes, dateTypeIndex);
            }
            // Storehouses are filtered by the master row's "ocode", and the login user's
            // storehouse is preselected.
            FillComboBoxUtil.Fill(cmbStoreHouses,
                                    StoreHousesTable.GetFillComboBoxData((int)m_masterRow["ocode"], ""),
                                    FillComboBoxUtil.TopItemType.NONE,
                                    GVar.LoginUser.StoreHouseCode);
            FillComboBoxUtil.Fill(cmbMftType,
                                   MakeFtMstTable.GetFillComboBoxData(),
                                   FillComboBoxUtil.TopItemType.NONE);
            FillComboBoxUtil.Fill(cmbBomType,
                                  BomListTable.GetFillBoxList(),
                                  FillComboBoxUtil.TopItemType.NONE);
            FillComboBoxUtil.Fill(cmbBomType_Seq,
                                  BomListSeqTable.GetFillComboBoxData(m_BomMode),
                                  FillComboBoxUtil.TopItemType.NONE);
            // Order type and make type are not restored and always start on their first option.
            rdoOrderType1.IsChecked = true;
            rdoMakeType1.IsChecked = true;

            // The value is stored as "True" or "False" text by SaveSettings; any other stored text
            // leaves the box unchecked.
            chkJumpToMake.IsChecked = (m_cfgForm.GetValue("작업지시화면으로이동", "False") == "True");

            return true;
        }

        private bool IsValid()
        {
            // Only a user-chosen date is checked against closing; the order-date option skips the
            // check.
            if (rdoDateType1.IsChecked == true)
            {
                // CompareTo returning 0 also fails, so a date equal to the last closing date is
                // rejected as well as any earlier one.
                if (this.dtpDate.DateTime.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
                {
                    MsgBox.ShowInformation(string.Format(Properties.Resources.Str04017, DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate)), "");
                    return false;
                }
            }
            return true;
        }

        private bool SaveSettings()
        {
            if (!IsValid()) return false;
            // Under the order-date option, the box already holds "orddate", so that is what is
            // returned.
            ResultDate = dtpDate.DateTime;

            ResultJumpToMake = (bool)chkJumpToMake.IsChecked;

            if (rdoDateType1.IsChecked == true)
            {
                ResultDateType = 0;
            }
            else
            {
                ResultDateType = 1;
            }

            this.ResultStorehouseCode = (int)cmbStoreHouses.SelectedValue;

            this.ResultMftTypeCode = (int)cmbMftType.SelectedValue;
            this.ResultBomType = int.Parse(cmbBomType.SelectedValue.ToString());
            this.ResultBomType_Seq = (int)cmbBomType_Seq.SelectedValue;

            // This runs after the combo value is read, so the first make type forces
            // ResultMftTypeCode to 1 and overrides the combo.
            if (rdoMakeType1.IsChecked == true)
            {
                ResultMftTypeCode = 1;
            }
            // If neither order radio is checked, ResultOrderType keeps its earlier value.
            if (rdoOrderType1.IsChecked == true)
            {
                ResultOrderType = 0;
            }
            else if (rdoOrderType2.IsChecked == true)
            {
                ResultOrderType = 1;
            }

            // A null IsChecked would be stored as empty text, which reads back as unchecked.
            m_cfgForm.SetValue("작업지시화면으로이동", chkJumpToMake.IsChecked.ToString());

            return true;
        }

        #endregion

        #region 이벤트 핸들러

        private void rdoDateTypes_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rdoSender = sender as RadioButton;
            if (rdoSender == null) return;

            // Choosing the order date copies "orddate" into the date box and disables the box.
            if (rdoSender.Name == "rdoDateType1") //원본 <-> 사용자설정
            {
                this.dtpDate.IsEnabled = true;
            }
            else
            {
                this.dtpDate.DateTime = (DateTime)m_masterRow["orddate"];
                this.dtpDate.IsEnabled = false;
            }

            // The option is only saved while the window is active, so checks made while it is
            // inactive are not written.
            if (this.IsActive)
                m_cfgForm.SetValue("일자옵션Index", ControlsUtil.GetRadioButtonCheckedIndex(m_rdoDateTypes).ToString());
        }

        private void rdoOrderType_Checked(object sender, RoutedEventArgs e)
        {

        }


        private void rdoMakeTypes_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rdoSender = sender as RadioButton;
            if (rdoSender == null) return;

            // The combo is disabled for the first make type because SaveSettings replaces its
            // value with 1 in that case.
            if (rdoSender.Name == "rdoMakeType1")
            {
                cmbMftType.IsEnabled = false;
            }
            else
            {
                cmbMftType.IsEnabled = true;
            }

        }

        #endregion 이벤트 핸들러
    }
}

/*
 * Collects the options for processing all deliveries of an order at once: processing date, whether
 * to create a sale or purchase slip, whether to bundle slips by customer, whether to jump to the
 * sale screen, the storehouse with an optional WMS rack and case, the employees and a print type.
 * Each constructor runs SetInitDialog first; the Loaded handler then calls InitControls, which
 * restores saved choices and shows or hides controls based on addon flags. OK runs SaveSettings,
 * which validates through IsValid, copies control values into the Result properties and lets the
 * caller read them once DialogResult is true. The checkbox and radio handlers save choices to the
 * form's config as the user changes them.
 */
using DevExpress.Xpf.Editors;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    /// <summary>
    /// SaleOrderSaveDeliveryAllDialog.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleOrderSaveDeliveryAllDialog : Window
    {
        /// <summary>
        /// Per-user config scoped to this type and the business mode, so BUY and SALE keep separate
        /// saved choices.
        /// </summary>
        private IConfigManager m_cfgForm;
        private BizMode m_bizMode;
        private DataRow m_masterRow;
        /// <summary>
        /// The order of the array defines the saved date-option index: 0 is today, 1 the order's
        /// delivery date, 2 tomorrow.
        /// </summary>
        private RadioButton[] m_rdoDateTypes;
        /// <summary>
        /// When true, InitControls hides the jump-to-sale checkbox; the first constructor leaves it
        /// false, so the checkbox stays visible there.
        /// </summary>
        private bool m_bResultJumpToSaleCollapsed;
        private bool m_bExportToSaleVisible;
        /// <summary>
        /// Set only by the constructor that takes no mode; InitControls then hides the slip
        /// checkboxes and replaces the date label, notice text and title with bulk-shipment
        /// wording.
        /// </summary>
        private bool m_bCallByHan;
        /// <summary>
        /// Set in Window_Loaded for two specific database users; InitControls then lets
        /// m_bUseCustScode decide whether the storehouse panel is shown.
        /// </summary>
        private bool m_bUseStoreHousePlace;

        /// <summary>
        /// Filled only by SaveSettings; the caller should read these after DialogResult is true.
        /// The rack, employee and print-type values stay 0 when their addon is off.
        /// </summary>
        public DateTime ResultDate { get; private set; }
        public bool ResultIsExportSale { get; private set; }
        public bool ResultIsBindSale { get; private set; }
        public int ResultStorehouseCode { get; private set; }
        public int ResultBrinelixPrintType { get; private set; }
        public bool ResultJumpToSale { get; private set; }
        public int ResultEmp { get; private set; }
        public int ResultEmp_Cp { get; private set; }
        public int ResultRcodeCode { get; private set; }
        public int ResultRCcodeCode { get; private set; }
        public int ResultRdoDateTypes { get; private set; }

        /// <summary>
        /// Set by the caller before the window loads, because InitControls reads it in the Loaded
        /// handler to hide the storehouse panel.
        /// </summary>
        public bool m_bUseCustScode { get; set; }


        /// <summary>
        /// 매출분납처리
        /// </summary>
        /// <param name="_bizMode"></param>
        /// <param name="_mastRow"></param>
        /// <param name="_isExportToSaleAll">True:매출전표저장, fale:매입으로 처리.</param>
        public SaleOrderSaveDeliveryAllDialog(BizMode _bizMode, DataRow _mastRow, string _sScode = "", string _sSname = "", bool _isExportToSaleAll = true)
        {
            // Hides the employee panel for this mode, but InitControls shows it again when
            // AddonCp2201Yn is on.
            SetInitDialog(_bizMode, _mastRow, _sScode, _sSname);

            stp_employee.Visibility = Visibility.Collapsed;

            if (_isExportToSaleAll == true)
            {
                Title = Properties.Resources.Str13046;
                rname.Content = Properties.Resources.Str13047;
            }
            else
            {
                Title = Properties.Resources.Str00499;
                rname.Content = Properties.Resources.Str00500;
            }

            // The export checkbox is always available here; the jump checkbox also stays visible
            // because m_bResultJumpToSaleCollapsed keeps its default of false.
            m_bExportToSaleVisible = true;
        }

        /// <summary>
        /// 매입분납처리
        /// </summary>
        /// <param name="_bizMode"></param>
        /// <param name="_mastRow"></param>
        /// <param name="_bResultJumpToSaleVisible"></param>
        /// <param name="_sScode"></param>
        /// <param name="_sSname"></param>
        /// <param name="_bExportToSaleVisible"></param>
        public SaleOrderSaveDeliveryAllDialog(BizMode _bizMode, DataRow _mastRow, bool _bResultJumpToSaleVisible, string _sScode = "", string _sSname = "", bool _bExportToSaleVisible = true)
        {
            SetInitDialog(_bizMode, _mastRow, _sScode, _sSname);
            // The argument is stored as-is, so passing true collapses the jump-to-sale checkbox.
            m_bResultJumpToSaleCollapsed = _bResultJumpToSaleVisible;
            m_bExportToSaleVisible = _bExportToSaleVisible;
            stp_employee.Visibility = Visibility.Visible;
        }

        public SaleOrderSaveDeliveryAllDialog(DataRow _mastRow, string _sScode = "", string _sSname = "")
        {
            // Fixed to SALE mode with the jump and export checkboxes hidden; the title and labels
            // are changed later in InitControls, so any text set here would be overwritten.
            SetInitDialog(BizMode.SALE, _mastRow, _sScode, _sSname);
            m_bResultJumpToSaleCollapsed = true;
            m_bExportToSaleVisible = false;
            m_bCallByHan = true;
            stp_employee.Visibility = Visibility.Visible;
        }

        /////////////////////////////////////////////////////////////////////////////////////////
        private void SetInitDialog(BizMode _bizMode, DataRow _mastRow, string _sScode = "", string _sSname = "")
        {
            // Runs first in every constructor, so the named XAML controls exist before the
            // constructors touch them.
            InitializeComponent();

            m_bizMode = _bizMode;
            m_masterRow = _mastRow;
            // The config key combines the type name and the mode, for example the type name
            // followed by "_SALE".
            m_cfgForm = GMod.GetUserConfig(GetType().Name + "_" + _bizMode.ToString(), 1);
            m_rdoDateTypes = new RadioButton[] { rdoDateType1, rdoDateType2, rdoDateType3 };

            switch (m_bizMode)
            {
                case BizMode.BUY:
                    chkExportToSale.Content = Properties.Resources.Str04251;
                    groupboxSale.Header = Properties.Resources.Str02084;
                    chkJumpToSale.Content = Properties.Resources.Str04249;
                    break;

                case BizMode.SALE:
                    break;

                // An unsupported mode only shows a message, and setup continues with the SALE
                // texts from the XAML.
                default:
                    MessageBox.Show(Properties.Resources.Str04250);
                    break;
            }

            // 주문서의 담당자 정보를 가져옴.
            if (GVar.ConfigDB.AddonCp2201Yn == true && _sScode != string.Empty)
            {
                fbEmployee.SetTextCode(_sScode, _sSname);
            }
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load routine fails, the dialog closes before any controls are filled.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }
            if (GVar.Db.DbUser == "dbuser_a" || GVar.Db.DbUser == "dbuser_b")
            {
                m_bUseStoreHousePlace = true;
            }

            // Runs after m_bUseStoreHousePlace is set, because InitControls reads that flag at its
            // end.
            InitControls();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // A failed validation keeps the dialog open with no Result values changed.
            if (SaveSettings() == false)
            {
                // 저장 오류
                return;
            }

            DialogResult = true;
        }

        ///////////////////////////////////////////////////////////////////
        // private 메서드

        private bool InitControls()
        {
            // The third date option is shown only for three registration IDs; IsValid adds extra
            // confirmations for the same IDs.
            if (GVar.License.RegisterID == "customer_a" || GVar.License.RegisterID == "customer_b" || GVar.License.RegisterID == "customer_c")
            {
                rdoDateType3.Visibility = Visibility.Visible;
            }
            // Restores the last chosen date option. Checking the radio button raises
            // rdoDateTypes_Checked, which sets dtpDate to the matching date.
            int n = Convert.ToInt32(m_cfgForm.GetValue("일자옵션Index", "0"));
            ControlsUtil.SetRadioButtonCheckedIndex(m_rdoDateTypes, n);

            if (m_bExportToSaleVisible == false)
            {
                chkExportToSale.Visibility = Visibility.Collapsed;
            }

            // Missing config values fall back to these defaults: export on, jump off, bundle off.
            chkExportToSale.IsChecked = m_cfgForm.GetValue("매출전표자동생성", "True") == "True";
            chkJumpToSale.IsChecked = m_cfgForm.GetValue("매출화면으로이동", "False") == "True";
            chkBindSale.IsChecked = m_cfgForm.GetValue("매출전표자동생성_동일거래처묶기", "False") == "True";

            // Bundling only applies when a slip is created, so it is cleared and hidden when
            // export is off.
            if (chkExportToSale.IsChecked == false)
            {
                chkBindSale.IsChecked = false;
                chkBindSale.Visibility = Visibility.Collapsed;
            }

            // [입출고처]
            if (GVar.ConfigDB.AddonAllalor == true)
            {
                if (m_bizMode == BizMode.SALE)
                {
                    bool bFlag = true;
                    if (m_masterRow["out_stock"] != null)
                    {
                        // A DBNull value gives an empty string here, so a null column falls
                        // through to the user's storehouse.
                        if (m_masterRow["out_stock"].ToString() != "")
                        {
                            J3Main.Modules.FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData((int)m_masterRow["ocode"]), FillComboBoxUtil.TopItemType.NONE, GMod.ConvertToInt(m_masterRow["out_stock"].ToString()));
                            bFlag = false;
                        }
                    }
                    if (bFlag)
                    {
                        J3Main.Modules.FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData((int)m_masterRow["ocode"]), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);
                    }
                }
                else
                {
                    J3Main.Modules.FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData((int)m_masterRow["ocode"]), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);
                }
            }
            else
            {
                J3Main.Modules.FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData((int)m_masterRow["ocode"]), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);
            }

            // The rack list depends on the selected storehouse and the rack-case list on the
            // selected rack. The SelectionChanged handlers skip the first selection, so these
            // lists are filled here directly.
            if (GVar.ConfigDB.AddonWms == true)
            {
                stcRack.Visibility = Visibility.Visible;

                J3Main.Modules.FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData((int)cmbStoreHouses.SelectedValue), FillComboBoxUtil.TopItemType.NONE);
                if (cmbRack.SelectedValue != null) J3Main.Modules.FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData((int)cmbRack.SelectedValue), FillComboBoxUtil.TopItemType.NONE);
            }

            if (m_bResultJumpToSaleCollapsed == true)
            {
                chkJumpToSale.Visibility = Visibility.Collapsed;
            }
            if (GVar.ConfigDB.AddonCp2201Yn == true)
            {
                stp_employee.Visibility = Visibility.Visible;
                imgEmployee_Cp.Visibility = Visibility.Visible;
                lblEmployee_Cp.Visibility = Visibility.Visible;
                fbEmployee_Cp.Visibility = Visibility.Visible;
            }
            if (GVar.ConfigDB.AddonBrinelix1937Yn == true)
            {
                // [1/2] : 하이퍼 반품 처리 분기 
                stpChangeBrinelixPrintType.Visibility = Visibility.Visible;
                // The print-type options come from code dictionary 240101; SaveSettings parses the
                // selected value as an int.
                J3Main.Modules.FillComboBoxUtil.Fill(cmbChangeBrinelixPrintType, GMod.GetCodeDictionary_Dt(240101), FillComboBoxUtil.TopItemType.NONE);
            }

            // This override runs after the Title and label assignments made earlier, so the
            // bulk-shipment texts take effect.
            if (m_bCallByHan == true)
            {
                chkExportToSale.Visibility = Visibility.Collapsed;
                chkBindSale.Visibility = Visibility.Collapsed;
                chkJumpToSale.Visibility = Visibility.Collapsed;
                rdoDateType2.Content = "출고예정일";

                rname.Content = "※ 주문내역의 배분수량을 모두 출고 처리합니다.";
                Title = "일괄출고 처리";
            }

            // The storehouse panel is hidden only when both m_bUseStoreHousePlace and
            // m_bUseCustScode are true.
            if (m_bUseStoreHousePlace == true)
            {
                if (m_bUseCustScode == true)
                {
                    stcStoreHouse.Visibility = Visibility.Collapsed;
                }
                else
                {
                    stcStoreHouse.Visibility = Visibility.Visible;
                }
            }
            else
            {
                stcStoreHouse.Visibility = Visibility.Visible;
            }
            return true;
        }

        private bool IsValid()
        {
            // The date must be strictly after the last closing date; a date equal to the closing
            // date is rejected too.
            if (dtpDate.DateTime.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str04017, DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate)), "");
                return false;
            }

            if (GVar.License.RegisterID == "customer_a" || GVar.License.RegisterID == "customer_b" || GVar.License.RegisterID == "customer_c")
            {
                // Maps the checked index to a label for the confirmation text; any other index
                // leaves the label empty.
                string rtnVal = ControlsUtil.GetRadioButtonCheckedIndex(m_rdoDateTypes).ToString();
                string rtnString = string.Empty;
                if (rtnVal == "0")
                {   //오늘일자
                    rtnString = "오늘일자";
                }
                else if (rtnVal == "1")
                {   //납품일자
                    rtnString = "납품일자";
                }
                else if (rtnVal == "2")
                {   // 오늘일자 +1일
                    rtnString = "오늘일자 + 1";
                }
                // Two confirmations follow in order, one for the date basis and one for the actual
                // date; answering No to either cancels the save.
                if (MsgBox.ShowYesNo("처리일자 기준을[" + rtnString + "]로 선택하셨습니다." + "\n" + "완납처리를 진행하시겠습니까?", "일자확인", false) == MessageBoxResult.No)
                {
                    return false;
                }
                if (MsgBox.ShowYesNo("처리일자가 [" + dtpDate.DateTime.ToString("yyyy-MM-dd") + "] 입니다." + "\n" + "정말 완납처리를 진행하시겠습니까?", "일자확인", false) == MessageBoxResult.No)
                {
                    return false;
                }
            }
            return true;
        }


        private bool SaveSettings()
        {
            if (IsValid() == false)
            {
                return false;
            }

            // Assumes the date validated above and a storehouse selected in the combo box.
            ResultDate = dtpDate.DateTime;
            ResultIsExportSale = chkExportToSale.IsChecked.Value;
            ResultStorehouseCode = (int)cmbStoreHouses.SelectedValue;
            ResultJumpToSale = chkJumpToSale.IsChecked.Value;
            ResultIsBindSale = chkBindSale.IsChecked.Value;
            if (GVar.ConfigDB.AddonWms == true)
            {
                // A missing rack or rack-case selection is reported as 0.
                ResultRcodeCode = cmbRack.SelectedValue == null ? 0 : (int)cmbRack.SelectedValue;
                ResultRCcodeCode = cmbRackCase.SelectedValue == null ? 0 : (int)cmbRackCase.SelectedValue;
            }

            ResultEmp = fbEmployee.GetCodeToInt(0);
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                ResultEmp_Cp = fbEmployee_Cp.GetCodeToInt(0);
            }

            if (GVar.ConfigDB.AddonBrinelix1937Yn)
            {
                // [2/2] : 하이퍼 반품 처리 분기 
                ResultBrinelixPrintType = int.Parse(cmbChangeBrinelixPrintType.SelectedValue.ToString());
            }


            // The checked index is stored as 0, 1 or 2 in m_rdoDateTypes order.
            ResultRdoDateTypes = int.Parse(ControlsUtil.GetRadioButtonCheckedIndex(m_rdoDateTypes).ToString());

            // Saves the three checkbox states again here; the date-option index is saved by
            // rdoDateTypes_Checked instead.
            m_cfgForm.SetValue("매출전표자동생성", chkExportToSale.IsChecked.ToString());
            m_cfgForm.SetValue("매출화면으로이동", chkJumpToSale.IsChecked.ToString());
            m_cfgForm.SetValue("매출전표자동생성_동일거래처묶기", chkBindSale.IsChecked.ToString());

            return true;
        }

        private void rdoDateTypes_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rdo = sender as RadioButton;

            if (rdo == null)
            {
                return;
            }

            // The sender is matched by control name, so renaming a radio button in XAML sends it
            // to the fallback of today.
            if (rdo.Name == "rdoDateType1")
            {
                dtpDate.ToDay();
            }
            else if (rdo.Name == "rdoDateType2")
            {
                // The order row's deliverydate must hold a DateTime, because the cast does not
                // accept DBNull.
                dtpDate.DateTime = (DateTime)m_masterRow["deliverydate"];
            }
            else if (rdo.Name == "rdoDateType3")
            {
                dtpDate.DateTime = DateTime.Today.AddDays(1);
            }
            else
            {
                dtpDate.ToDay();
            }
            // The index is saved only while the window is active, so checks raised when it is not
            // active do not rewrite the stored index.
            if (IsActive)
            {
                m_cfgForm.SetValue("일자옵션Index", ControlsUtil.GetRadioButtonCheckedIndex(m_rdoDateTypes).ToString());
            }
        }

        private void chkExportToSale_Click(object sender, RoutedEventArgs e)
        {
            // Unchecking asks for confirmation. Answering No re-checks the box, which raises the
            // Checked handler and shows the group again, and skips saving.
            if (chkExportToSale.IsChecked == false && MsgBox.ShowYesNo(String.Format(Properties.Resources.Str04253 + "\n\n" + Properties.Resources.Str04252, chkExportToSale.Content), "", false) == MessageBoxResult.No)
            {
                chkExportToSale.IsChecked = true;
                return;
            }

            m_cfgForm.SetValue("매출전표자동생성", chkExportToSale.IsChecked.ToString());
        }

        private void chkExportToSale_Checked(object sender, RoutedEventArgs e)
        {
            // If this handler runs before groupboxSale is assigned, it returns without changing
            // visibility.
            if (groupboxSale == null)
            {
                return;
            }
            groupboxSale.Visibility = Visibility.Visible;
            chkBindSale.Visibility = Visibility.Visible;
        }

        private void chkExportToSale_Unchecked(object sender, RoutedEventArgs e)
        {
            if (groupboxSale == null)
            {
                return;
            }

            groupboxSale.Visibility = Visibility.Collapsed;
            // Clearing bundling here keeps the bundle result false whenever export is off.
            chkBindSale.IsChecked = false;
            chkBindSale.Visibility = Visibility.Collapsed;
        }

        private void chkJumpToSale_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("매출화면으로이동", chkJumpToSale.IsChecked.ToString());
        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No removed items means this is the first selection after a fill, and InitControls
            // already filled the rack lists then.
            if (e.RemovedItems.Count == 0) return;

            // Without the WMS addon the rack controls are not used.
            if (GVar.ConfigDB.AddonWms == false) return;

            // 창고
            SetRackCom();
        }

        private void SetRackCom()
        {
            // Refills the racks for the new storehouse, then refreshes the rack cases from the
            // rack now selected.
            if (cmbStoreHouses.SelectedValue != null) J3Main.Modules.FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData((int)cmbStoreHouses.SelectedValue), FillComboBoxUtil.TopItemType.NONE);

            SetRackCaseCom();
        }

        private void cmbRack_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The same first-selection and addon checks as the storehouse handler apply here.
            if (e.RemovedItems.Count == 0) return;

            if (GVar.ConfigDB.AddonWms == false) return;

            // 랙
            SetRackCaseCom();
        }

        private void SetRackCaseCom()
        {
            // When no rack is selected, the rack-case list keeps its previous items.
            if (cmbRack.SelectedValue != null) J3Main.Modules.FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData((int)cmbRack.SelectedValue), FillComboBoxUtil.TopItemType.NONE);
        }

        private void chkBindSale_Click(object sender, RoutedEventArgs e)
        {
            // Bundling is saved on every click, including when unchecking export clears it.
            m_cfgForm.SetValue("매출전표자동생성_동일거래처묶기", chkBindSale.IsChecked.ToString());
        }
    }
}

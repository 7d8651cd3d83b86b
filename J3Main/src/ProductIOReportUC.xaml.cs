/*
 * Sets up a window that reports stock and receipts/issues per product. The constructor loads
 * per-user form and grid settings. On load, InitControls fills the filter lists, restores saved
 * checkbox, sort and view choices, applies office permissions and builds the grid, and the window
 * closes if that setup fails. The query, print and Excel buttons act on dataGrid1, and the F5, F7
 * and F8 keys trigger them. On closing, the expander state and sort choice are written back to the
 * form settings before the common closing step and the grid layout save.
 */
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// ProductIOReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
	[DesignTimeVisible(false)]
    public partial class ProductIOReportUC : MdiChildCommon
    {
        /// <summary>
        /// 재고와 수불현황
        /// </summary>
        public ProductIOReportUC()
        {
            InitializeComponent();

            // Form settings are keyed by the class's type name, and grid settings by the form
            // settings' ID, so the form settings must load first.
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // Starting value only; InitControls recomputes this flag from the PC setting when the
            // window loads.
            m_bRealProdCalYn  = false;
            m_sCalcCol = "cost_amt";
            m_sCalcCol_Stock = "price";
            m_bRefresh = false;

        }

        DataTable m_dtTable;
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        int buttonIndex = 0;    // 나의상위ui에서 불러온 쿼리버튼 값에 대한 초기화 변수 (초기화 값-기본조회값은 해당 날짜 정렬)
        DataTable GetPreQtySQL_Dt = null;
        DataTable GetInOutQtySQL_Dt = null;
        bool m_bRealProdCalYn;  // 실시간 원가대기 (매출시 상품실시간 매입가로 대체)
        string m_sCalcCol;
        string m_sCalcCol_Stock;
        bool m_bRefresh;
        string m_ocode;
        string m_scode;
        bool m_bIsSubTotalTextAdd;
        bool m_bUseCancelShowOnlySubTotal;

        /// <summary>
        /// Storehouse code a caller can set before the window loads. InitControls preselects it
        /// only when it is positive, differs from the user's own storehouse and the add-on flag is
        /// off.
        /// </summary>
        public int param_scode { get; set; }

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // When InitControls returns false, such as when the common load step fails, the window
            // closes at once.
            if (!InitControls())
                Close();
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // The comparison is on strings with "False" as the default, so a collapsed expander
            // with no saved value causes no write.
            if (expander1.IsExpanded.ToString() != m_cfgForm.GetValue("expander1.IsExpanded", false.ToString()))
                m_cfgForm.SetValue("expander1.IsExpanded", expander1.IsExpanded.ToString());

            // The sort choice is saved on every close, and InitControls reads it back under the
            // same key.
            m_cfgForm.SetValue("productIOorderby", buttonIndex.ToString());

            // The common closing step runs before the grid layout is saved.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Keys act only with no modifier held, so Ctrl+F5 and similar pass through.
                // Routing through the button click keeps the print permission check in effect.
                case Key.F5: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnQuery); break;
                case Key.F7: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnPrint); break;
                case Key.F8: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnExcel); break;
                default: break;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Print permission is checked first; without it an information message is shown and
            // nothing prints.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent printInfo = new MjDataGridPrintContent();
            printInfo.Header.Title = Title;
            printInfo.Header.LeftText = GVar.LoginUser.OfficeName;
            // The centre header joins the picker's date range with the shown text of the office
            // and storehouse lists, so it matches what the user sees on screen.
            printInfo.Header.CenterText = Properties.Resources.Str04903 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString() + ", " + cmbOffice.Text + ", " + cmbStoreHouses.Text + ")";
            printInfo.IsLandscape = true;
            dataGrid1.PrintDialog(printInfo);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// A query from the search box takes the same path as the query button.
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            ControlsUtil.PerformClick(btnQuery);
        }

        string display_format = string.Empty;
        string checkTime1 = string.Empty;
        string checkTime2 = string.Empty;

        /// <summary>
        /// 컨트롤을 초기화 한다.
        /// </summary>
        private bool InitControls()
        {
            // If the common load step fails, setup stops here and returns false, which the Loaded
            // handler turns into Close.
            if (!LoadedCommon(m_cfgForm))
                return false;

            // The match is exact, so stored values such as "true" leave the flag off.
            if (GVar.ConfigPC.GetValue("실시간원가표시", "False") == "True")
                m_bRealProdCalYn = true;
            else
                m_bRealProdCalYn = false;

           

            if (m_bRealProdCalYn)
            {
                // The panel is only made visible here and is never hidden by this code.
                dck_RealWon.Visibility = Visibility.Visible;
            }

            // Each filter list gets an ALL item on top so that no filter is applied by default.
            cmbProductCategory.Fill(ProductCategoryTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL);
            cmbProductGroup1.Fill(ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), FillComboBoxUtil.TopItemType.ALL);
            cmbProductGroup2.Fill(ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), FillComboBoxUtil.TopItemType.ALL);
            cmbCustomerCategory.Fill(CustomerCategoryTable.GetFillComboBoxData("customer_category"), FillComboBoxUtil.TopItemType.ALL);
            cmbCustomerCategory2.Fill(CustomerCategoryTable.GetFillComboBoxData("customer_category2"), FillComboBoxUtil.TopItemType.ALL);
            cmbCustomerCategory3.Fill(CustomerCategoryTable.GetFillComboBoxData("customer_category3"), FillComboBoxUtil.TopItemType.ALL);

            // With the Soltelio add-on the office list is not filtered by director or position and
            // no office is preselected. The current-stock button stays visible only in this
            // branch.
            if (GVar.ConfigDB.AddonSoltelio)
            {
                cmbOffice.Fill(OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL);

                // In this branch the storehouse list is limited to the user's office and no item
                // is preselected.
                cmbStoreHouses.Fill(StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""), FillComboBoxUtil.TopItemType.ALL);
            }
            else
            {
                btnCurStock.Visibility = Visibility.Collapsed;

                // The director flag changes the second argument from 0 to 1. Both calls preselect
                // the user's own office.
                if (GVar.ConfigDB.AddonOfficesDirector)
                    cmbOffice.Fill(OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
                else
                    cmbOffice.Fill(OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);

                // Example: a param_scode of 0 preselects the user's storehouse, as does a value
                // equal to it; 7 while the user's storehouse is 3 preselects 7.
                if (param_scode > 0 && param_scode != GVar.LoginUser.StoreHouseCode)
                {
                    cmbStoreHouses.Fill(StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""), FillComboBoxUtil.TopItemType.ALL, param_scode);
                }
                else
                {
                    cmbStoreHouses.Fill(StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);
                }
            }
            // Keys 0, 1 and 2 mean all, receipts only and issues only. The saved value is applied
            // as a list position, so the order of the items must stay as it is. Int32.Parse throws
            // on non-numeric stored text.
            List<KeyValuePair<int, string>> inOutItems = new List<KeyValuePair<int, string>>();
            inOutItems.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));
            inOutItems.Add(new KeyValuePair<int, string>(1, "입고만 보기"));
            inOutItems.Add(new KeyValuePair<int, string>(2, "출고만 보기"));
            cmbInOutView.ItemsSource = inOutItems;
            cmbInOutView.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("수불현황_입출고보기설정", "0"));

            // The lock applies only to non-admin users where more than one office exists and the
            // user lacks all-office stock view. The office list is then fixed on the preselected
            // office.
            if (!GVar.LoginUser.IsAdmin && OfficesTable.GetCountAll(GVar.Db, false) > 1 && !GVar.Auth.AllOfficeStockView)
            {
                // The explanation appears on each load until the user answers Yes, which stores
                // False and stops it from showing again.
                if (Boolean.Parse(GVar.ConfigPC.GetValue("재고조회 권한설명", true.ToString())))
                {
                    if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04904, GVar.LoginUser.UserName), Properties.Resources.Str04901) == MessageBoxResult.Yes)
                        GVar.ConfigPC.SetValue("재고조회 권한설명", false.ToString());
                }

                cmbOffice.IsEnabled = false;
            }

            // Each box defaults to unchecked. Boolean.Parse throws on stored text that is neither
            // true nor false.
            chkNoBuyVat.IsChecked = Boolean.Parse(m_cfgForm.GetValue("수불현황_매입단가_부가세제외", false.ToString()));
            chkNoSaleVat.IsChecked = Boolean.Parse(m_cfgForm.GetValue("수불현황_매출단가_부가세제외", false.ToString()));
            chkNoStockView.IsChecked = Boolean.Parse(m_cfgForm.GetValue("수불현황_비재고_포함", false.ToString()));
            chkShowSname.IsChecked = Boolean.Parse(m_cfgForm.GetValue("수불현황_창고보기", false.ToString()));
            // Date order is checked as the default. It stays checked when the saved index is
            // outside 0–4.
            radioOrdDate.IsChecked = true;


            // The grid is built after the filter controls are filled.
            InitSpread();

            // The customer finder allows multiple selection and is limited to the user's office.
            var pCustomerParams = new CustomersFindWindow.Params("");
            pCustomerParams.IsAllowMultiSelect = true;
            pCustomerParams.Ocode = GVar.LoginUser.OfficeCode;
            fbCustomersBuy.Parms = pCustomerParams;

            // The product finder is chosen by PC setting: the Dalvazo search window takes priority
            // over the informal window, and the standard window is the fallback. All three get the
            // same multi-select, box and set options.
            if (Boolean.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                var pProductParams = new ProductDalvazoFindWindow.Params("");
                pProductParams.IsShowBoxData = true;
                pProductParams.IsShowSetData = true;
                pProductParams.IsAllowMultiSelect = true;
                pProductParams.IsMultiQtyView = false;
                pProductParams.IsStockReportYn = true;//재고창에서 호출 합니다.
                fbProduct.Parms = pProductParams;
            }
            else
            {
                if (Boolean.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {
                    var pProductParams = new ProductInformalFindWindow.Params("");
                    pProductParams.IsShowBoxData = true;
                    pProductParams.IsShowSetData = true;
                    pProductParams.IsAllowMultiSelect = true;
                    pProductParams.IsMultiQtyView = false;
                    pProductParams.IsStockReportYn = true;//재고창에서 호출 합니다.

                    fbProduct.Parms = pProductParams;
                }
                else
                {
                    var pProductParams = new ProductFindWindow.Params("");
                    pProductParams.IsShowBoxData = true;
                    pProductParams.IsShowSetData = true;
                    pProductParams.IsAllowMultiSelect = true;
                    pProductParams.IsMultiQtyView = false;
                    pProductParams.IsStockReportYn = true;//재고창에서 호출 합니다.
                    fbProduct.Parms = pProductParams;
                }
            }

            expander1.IsExpanded = m_cfgForm.GetValue("expander1.IsExpanded", "False") == "True";

            //저장되어진 정렬값 불러오기
            buttonIndex = Int32.Parse(m_cfgForm.GetValue("productIOorderby", "0"));
            // Example: a stored "3" checks time order plus the creation-time option, "4" checks
            // time order plus the edit-time option, and "2" checks time order alone.
            switch (buttonIndex)
            {
                case 0:
                    radioOrdDate.IsChecked = true;
                    break;
                case 1:
                    radioOrdIO.IsChecked = true;
                    break;
                case 2:
                    radioOrdTime.IsChecked = true;
                    break;
                case 3:
                    radioOrdTime.IsChecked = true;
                    rbtnCreateTime.IsChecked = true;
                    break;
                case 4:
                    radioOrdTime.IsChecked = true;
                    rbtnEditTime.IsChecked = true;
                    break;
            }


            // The four options are restored one by one in this order. rdoAddVat defaults to True,
            // so it is checked when nothing has been saved.
            if (m_cfgForm.GetValue("rdoFiFo", false.ToString()) == true.ToString())
            {
                rdoFiFo.IsChecked = true;
            }
            if (m_cfgForm.GetValue("rdoMoveAvg", false.ToString()) == true.ToString())
            {
                rdoMoveAvg.IsChecked = true;
            }
            if (m_cfgForm.GetValue("rdoAddVat", true.ToString()) == true.ToString())
            {
                rdoAddVat.IsChecked = true;
            }
            if (m_cfgForm.GetValue("rdoAddNoVat", false.ToString()) == true.ToString())
            {
                rdoAddNoVat.IsChecked = true;
            }

            // The charge code panel is shown only for these two database user names.
            if (GVar.Db.DbUser == "cyridex" || GVar.Db.DbUser == "dalvalia")
            {
                dpChargeCode.Visibility = Visibility.Visible;
            }

            //택배/가상 표시
            var minOutInView = new List<KeyValuePair<int, string>>();
            // Two choices with keys 0 and 1; the saved position is applied below.
            minOutInView.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05645));
            minOutInView.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05646));
            CmbUserType.ItemsSource = minOutInView;

            // Int32.Parse throws if the stored value is not numeric.
            CmbUserType.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("CmbUserType", "0").ToString());

            return true;
        }
    }
}

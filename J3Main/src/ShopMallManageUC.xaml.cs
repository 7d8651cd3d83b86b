/*
 * A docked MDI child screen for shop mall management, with customer, product, order and invoice
 * grids. The constructor creates the database table objects and the per-user configuration for the
 * form, its four grids and three find-setup windows. ContentRendered closes the screen when the
 * view check fails, and Loaded runs InitControls, which fills the office and member-level combos
 * and then sets up the controls, spreads and docked find panel. Toolbar buttons and function keys
 * lead to the same *Main routines, and Closing saves grid layouts, the find windows and the
 * invoice panel height.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Collections.Generic;

using MjLib;       //nUtil, nVariable, nUtil_VisualBasic, nMessages
using MjLib.DB;    //nAccess, nSqlClient, nMySql
using MjWpfForms;  //nWpfMessageBox, nWpfFileDialog

using J3Main.Modules;
using J3Main.DbObject;
using J3Main.BaseClasses;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class ShopMallManageUC : J3Main.MdiChildCommon
    {
        #region 모듈 변수 선언...
        /// <summary>
        /// The constructor builds these four table objects on the shared GVar.Db connection, and
        /// the order master object is opened in BizMode.SALE.
        /// </summary>
        private ProductTable m_dbObject_Prod;
        private CustomersTable m_dbObject_Cust;
        private SaleOrderMstTable m_dbObject_Ord;
        private SaleOrderShopTable m_dbObject_SaveOrd;
        private DataTable m_dtTable_Cust;
        private DataTable m_dtTable_Prod;
        private DataTable m_dtTable_Ord;
        private DataTable m_dtTable_Invoice;

        private DataTable m_dtTable_InvoiceExcel;
        private DataTable m_dtTable_InvoiceExcel_Import;
        private DataTable m_dtTable_OrdPrint;
        private DataTable m_dtTable_ProdOrdPrint;
        private DataTable m_dtTableOrdMst;
        private DataTable m_dtTableOrdDet;
        private DataRow   m_dtRowOrdMst;
        private DataTable m_dtTableOrdSub;
        /// <summary>
        /// Set to null in the constructor and replaced during InitControls by a Copy() of the
        /// ModShopLinker empty error table, so rows added here stay out of the table that call
        /// returns.
        /// </summary>
        private DataTable m_dtTable_Err;
        private DataTable m_dtTableRecTemp;

        private String    m_sShopCardCode;
        private String    m_sShopCardText;
        private Double    m_dShopCardFee;
        private String    m_sShopVirtualCode;
        private String    m_sShopVirtualText;
        private Double    m_dShopVirtualFee;
        private String    m_sShopTransCode;
        private String    m_sShopTransText;
        private Double    m_dShopTransFee;

        private String m_CustH = String.Empty;
        private String m_ProdH = String.Empty;

        private bool m_bWebOpenYn;
        private bool m_bNoPayExportYn; //입금확인 되지 않으면 배송처리 방지

        private DataTable m_dtTable_OCustLink;
        private MjWpfForms.FindSetupWindow m_FindSetupWindow_Cust;
        private MjWpfForms.FindSetupWindow m_FindSetupWindow_Prod;
        private MjWpfForms.FindSetupWindow m_FindSetupWindow_Ord;

        /// <summary>
        /// Slots 0 to 3 hold the Cust, Prod, Ord and Invoice1 grid settings, in that order, as
        /// filled in the constructor.
        /// </summary>
        private IConfigManager[] m_cfgGrids = new IConfigManager[4];
        private IConfigManager   m_cfgForm;

        //송장쌓기에서 송장번호,이름,택배사코드를 바꿀 컬럼번호
        private int m_fromIndex;
        private int m_toIndex;

        private const int m_Last_Invoice_Ver = 14; //소스수정하면 반드시 버전 올릴것

        private bool m_bDeliveryUpdateYn;
        private bool m_bOpenNetYn;

        // 주문서 관리자 시작
        private bool m_bPointExprie;
        // 주문서 관리자 끝

        #endregion

        #region 폼 콘트롤 이벤트...
        public ShopMallManageUC()
        {
            InitializeComponent();

            m_dbObject_Cust = new CustomersTable(GVar.Db);
            m_dbObject_Prod = new ProductTable(GVar.Db);
            m_dbObject_Ord = new SaleOrderMstTable(GVar.Db, BizMode.SALE);
            m_dbObject_SaveOrd = new SaleOrderShopTable(GVar.Db);

            // The form config is keyed by the class name, and its GetID() prefixes every grid and
            // find-setup key below, so it must be created before them.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrids[0] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Cust");
            m_cfgGrids[1] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Prod");
            m_cfgGrids[2] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Ord");
            m_cfgGrids[3] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Invoice1");

            // Each find window gets its own config entry through the _FindSetupCust,
            // _FindSetupProd and _FindSetupOrd suffixes, so saved find settings stay separate per
            // grid.
            m_FindSetupWindow_Cust = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetupCust", 1));
            m_FindSetupWindow_Prod = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetupProd", 1));
            m_FindSetupWindow_Ord = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetupOrd", 1));

            m_dtTable_Err = null;
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // When the view/use authority check fails, the screen closes right after it first
            // renders.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close(); return;
            }
        }

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls returns false only when LoadedCommon fails, and in that case the screen
            // closes instead of showing half-initialised controls.
            if (!InitControls())
                Close();
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Dock and common form settings are saved first, then each grid layout, and the find
            // windows are closed.
            CloseDockSetting();

            ClosingCommon(m_cfgForm);

            dataGrid_Cust.MjSaveLayout();
            dataGrid_Prod.MjSaveLayout();
            dataGrid_Ord.MjSaveLayout();
            dataGrid_Invoice1.MjSaveLayout();

            m_FindSetupWindow_Cust.Close();
            m_FindSetupWindow_Prod.Close();
            m_FindSetupWindow_Ord.Close();
            // The invoice row height is stored as text under the "rdf_Invoice1" key of the form
            // config.
            m_cfgForm.SetValue("rdf_Invoice1", rdf_Invoice1.Height.ToString());
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.F3:
                    // Each shortcut fires only with no modifier held, so combinations such as
                    // Ctrl+F5 are ignored here, and PerformClick runs the button's own click
                    // handler.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnEdit);
                    break;
                case System.Windows.Input.Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnDel);
                    break;
                case System.Windows.Input.Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnQuery);
                    break;
                case System.Windows.Input.Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnPrint);
                    break;
                case System.Windows.Input.Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnExcel);
                    break;
                case System.Windows.Input.Key.F9:
                    // F9 and F10 also need AddonShopOrderManageYn, the same flag under which
                    // InitControls shows the two order print buttons.
                    if (GVar.ConfigDB.AddonShopOrderManageYn && e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnOrderPrint);
                    break;
                case System.Windows.Input.Key.F10:
                    if (GVar.ConfigDB.AddonShopOrderManageYn && e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnProdOrderPrint);
                    break;
                case System.Windows.Input.Key.F2:
                    // F2 is limited to two specific database user names, and it triggers
                    // btnOrdFunction only while the order state combo is on index 1.
                    if (GVar.Db.DbUser == "shopuser01" || GVar.Db.DbUser == "shopuser02") //특정 쇼핑몰 계정만 F2 사용 가능
                    {
                        if (cmbOrdState.SelectedIndex == 1 && e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnOrdFunction); }
                    }
                    break;
            }
        }
        #endregion

        #region 폼 이벤트들 처리...
        /// <summary>
        /// Returns false only if LoadedCommon fails, and true after every later step has run.
        /// </summary>
        private bool InitControls()
        {
            //하위 사용컨트롤 초기화 (콤보 박스 마스터 초기화 포함)
            if (!LoadedCommon(m_cfgForm))
                return false;

            // 송장 (+)
            InvoiceUpdate();

            // 사무소 선택
            if (GVar.ConfigDB.AddonShopOrderManageYn == true)
            {
                // With the order-manage addon the office list gets an ALL top item and the login
                // user's office preselected, and the factory and order print controls are made
                // visible.
                FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.ALL,
                                      GVar.LoginUser.OfficeCode);
                // 공장선택버튼, 공장선택 보이기
                this.btnFactoryOption.Visibility = Visibility.Visible;
                this.spFactory.Visibility = Visibility.Visible;

                // 주문출력 버튼 보이기
                this.btnOrderPrint.Visibility = Visibility.Visible;
                this.spOrderPrint.Visibility = Visibility.Visible;
                this.btnProdOrderPrint.Visibility = Visibility.Visible;
            }
            else
            {
                // Without that addon there is no ALL item, and AddonOfficesDirector switches the
                // second GetFillComboBoxData argument from 0 to 1.
                if (GVar.ConfigDB.AddonOfficesDirector == true)
                    FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 1, ""),
                                          FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
                else
                    FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""),
                                     FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }

            // Keys are added in ascending order from 0, so a list index equals the member level,
            // and levels 2 and up all show the same "(회원)" label.
            List<KeyValuePair<int, string>> cmb_MbLv = new List<KeyValuePair<int, string>>();
            cmb_MbLv.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));
            cmb_MbLv.Add(new KeyValuePair<int, string>(1, "(비회원)"));
            cmb_MbLv.Add(new KeyValuePair<int, string>(2, "(회원)"));
            cmb_MbLv.Add(new KeyValuePair<int, string>(3, "(회원)"));
            cmb_MbLv.Add(new KeyValuePair<int, string>(4, "(회원)"));
            cmb_MbLv.Add(new KeyValuePair<int, string>(5, "(회원)"));

            // Three specific database user names get levels 6 to 10, which makes 11 entries
            // instead of 6.
            if (GVar.Db.DbUser == "shopuser03" || GVar.Db.DbUser == "shopuser04" || GVar.Db.DbUser == "shopuser05") //특정 쇼핑몰 아이디일 경우, 회원등급 6~10까지 추가
            {
                cmb_MbLv.Add(new KeyValuePair<int, string>(6, "(회원)"));
                cmb_MbLv.Add(new KeyValuePair<int, string>(7, "(회원)"));
                cmb_MbLv.Add(new KeyValuePair<int, string>(8, "(회원)"));
                cmb_MbLv.Add(new KeyValuePair<int, string>(9, "(회원)"));
                cmb_MbLv.Add(new KeyValuePair<int, string>(10, "(회원)"));
            }

            cmbMb_Lv.ItemsSource = cmb_MbLv;
            // The saved selection is read with a default of "0" and used directly as the list
            // index, for example "3" selects level 3, and int.Parse throws if the stored text
            // isn't a number.
            cmbMb_Lv.SelectedIndex = int.Parse(m_cfgForm.GetValue("쇼핑몰관리_회원권한", "0").ToString());

            // Non-admin users can't change the office, so it stays on the login user's office
            // chosen by the fill above.
            if (!GVar.LoginUser.IsAdmin)
                cmbOffice.IsEnabled = false;
            
            InitControls_Main();
            InitSpread_Main();
            dockFindSetting();
            // The copy is taken last, after the main controls, spreads and find dock are
            // initialised.
            m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();
            return true;
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            PrintMain();
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            ExcelMain();
        }

        private void btnQuery_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            // The wait cursor stays on for the whole synchronous refresh and is set back to the
            // arrow when RefreshSheetMain returns.
            this.Cursor = System.Windows.Input.Cursors.Wait;
            RefreshSheetMain();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void btnEdit_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            DataEditMain();
        }

        private void btnDel_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            DataDelMain();
        }
        #endregion

    }
}

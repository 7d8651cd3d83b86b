/*
 * Shows sales orders or purchase orders in a grid and lets the user print the grid, export it to
 * Excel and choose a courier for shipping labels. The constructor sets everything that depends on
 * the BUY/sale mode: table names, title, master/detail DB objects and saved form and grid
 * settings. The Loaded event runs InitControls, which fills the combo boxes, hides or shows
 * columns and panels according to add-on flags, and restores saved checkbox and selection
 * settings. If any step fails, the form closes. On close, the screen settings, checkbox states and
 * grid layout are saved. F5, F7 and F8 trigger the query, print and Excel buttons.
 */
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using J3Main.Properties;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;


namespace J3Main
{
    /// <summary><para> 수주/발주 송장출력 </para></summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class OrderInvoiceOutputManageUC : MdiChildCommon, IComponentConnector
    {





        #region -> Private 속성

        private System.Data.DataTable m_dtTable = null;                                // DataTable

        private string m_TableName_Sub = string.Empty;                                // 실제 사용하는 테이블 명 (BuyOrder_Det 사용 할때 수량 0 이상만 보여짐)
        /// <summary>
        /// Set once in the constructor. BUY selects the buy_ord tables and every other mode selects
        /// the sale_ord tables. The mode is also passed to the DB objects and the customer finder,
        /// and it decides whether the shipper columns appear.
        /// </summary>
        private BizMode m_BizMode;                                                    // 매입매출 모드

        private string m_TableName_M;                                                // 매입/매출 mst table명
        private string m_TableName_D;                                                // 매입/매출 det table명
        #endregion

        #region -> 환경정보

        private MjLib.IConfigManager m_cfgForm;                                        // 환경정보가 들어있음 (화면정보)
        /// <summary>
        /// Grid settings are found through m_cfgForm's ID, so this field can only be filled after
        /// m_cfgForm. InitSpread passes it to SetMjStyle.
        /// </summary>
        private MjLib.IConfigManager m_cfgGrid;
        #endregion

        #region -> ProjectManage params 뿌려줌

        /// <summary>
        /// Created only when the project-management add-on is on. Otherwise it stays null and the
        /// project panel is hidden.
        /// </summary>
        private ProjectFindWindow.Params m_parm;                                      // 프로젝트 기본 파라미터(원가센타) 사용됨

        #endregion

        #region -> CustomerManage params 뿌려줌

        /// <summary>
        /// Built in InitControls with the login office code, multi-select enabled and the current
        /// BizMode, then attached to the customer finder box.
        /// </summary>
        private CustomersFindWindow.Params m_CustParams;
        #endregion

        #region -> 부가옵션 속성

        /// <summary>
        /// 현재 대택선택에 해당하는 배송업체를 찾아옵니다.
        /// </summary>
        private DeliveryCompany SelectedDeliveryCompany
        {
            // Returns NONE when nothing is selected, for example when no courier add-on is enabled
            // and the list is empty. It also returns NONE when the selected item's Tag is not a
            // DeliveryCompany.
            get
            {
                // Every item is a ComboBoxItem whose Tag holds the courier enum. The 'as' cast
                // yields null instead of throwing for any other item type.
                ComboBoxItem item = this.cmbDeliveryType.SelectedItem as ComboBoxItem;
                if (item != null && item.Tag is DeliveryCompany)
                {
                    return (DeliveryCompany)item.Tag;
                }

                return DeliveryCompany.NONE;
                
            }
        }


        #endregion

        #region -> 기본 필드 변수
        private int m_iOcode;                                                           // 사업장코드
        private string m_sInvoiceCompanySno;
        private string m_sPartner_key = string.Empty;
        private string m_sApi_key = string.Empty;

        private bool m_bAutoInvoicePrint = false;
        private string m_sPrintinvoice;

        /// <summary>
        /// Reset to null in the constructor. InitControls replaces it with a copy of the empty
        /// ShopLinker error table, so rows added here do not change the table that
        /// GetSLErrEmptyTable returned.
        /// </summary>
        private System.Data.DataTable m_dtTable_Err = null;
        #endregion

        #region -> ADO변수

        /// <summary>
        /// Both DB objects get the same BizMode, so master and detail always refer to the same buy
        /// or sale table pair.
        /// </summary>
        private J3Main.DbObject.SaleOrderMstTable m_dbMst;
        private J3Main.DbObject.SaleOrderDetTable m_dbDet;
        #endregion

        #region -> 구분 체크박스 배열


        /// <summary>
        /// Filled in InitControls in the order chkOutType1, chkOutType2, chkOutType3. Index i is
        /// saved under the key "chkOutType"+i. For example, chkOutType1's state is stored under
        /// "chkOutType0".
        /// </summary>
        private System.Windows.Controls.CheckBox[] m_chkOutTypes;        // 체크박스구분
        #endregion

        #region -> 택배 변수


        private System.Data.DataTable m_dtTable_CjKey = null;
        private System.Data.DataTable m_dtTable_Cj_Base = null;
        private System.Data.DataTable m_dtTable_Exp = null;

        private int m_iChkExp = -1;
        private string m_sOldMidx = string.Empty;

        private string m_sSQL = string.Empty;

        #endregion




        private bool m_IsReRefreshSheet;





        #region -> 생성자 : OrderInvoiceOutputManageUC (IsPop = false)
        /// <summary>
        /// 폼의 생성자.
        /// 폼에서 사용되는 필드를 초기화합니다.
        /// </summary>
        public OrderInvoiceOutputManageUC(BizMode _bizmode)
        {
            // Creates the XAML controls before Title and Name are set below.
            InitializeComponent();

            m_dtTable_Err = null;

            // Stores the mode and tests it in one expression. Any mode other than BUY falls
            // through to the sale_ord tables.
            if ((m_BizMode = _bizmode) == BizMode.BUY)
            {
                m_TableName_M = "buy_ord_m";                                        // M Table 설정
                m_TableName_D = "buy_ord_d";                                        // D Table 설정
                m_TableName_Sub = "buy_ord_sd";                                      // buy_ord_d는 수량이 0이 아닌 것만 보여짐
                this.Title = "발주(매입발주) 송장출력";
            }
            else
            {
                m_TableName_M = "sale_ord_m";                                       // M Table 설정
                m_TableName_D = "sale_ord_d";
                m_TableName_Sub = "sale_ord_sd";
                this.Title = "수주(매출주문) 송장출력";
            }
            // The control name becomes the enum's text, for example "BUY". Two open instances of
            // different modes therefore get different names.
            this.Name = m_BizMode.ToString();

            m_dbMst = new DbObject.SaleOrderMstTable(GVar.Db, m_BizMode);
            m_dbDet = new DbObject.SaleOrderDetTable(GVar.Db, m_BizMode, BelnenorMakeType.BASIC);

            // 폼의 기본환경정보를 로드합니다.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);            // configManager 구하기
            // Must run after m_cfgForm is loaded, because the grid settings are keyed by that form
            // configuration's ID.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

        }
        #endregion

        #region -> 사용자 정의 함수 : InitControls, FormClosing
        #region 폼이 로드되면 이 폼에서 사용하는 콘트롤들을 초기화합니다.
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls returns false only when LoadedCommon fails. Later steps in it either
            // succeed or throw.
            if (!InitControls())
            {
                this.Close();                                                // 어떤 이유에 의해서든지 초기화에 실패하면 폼을 닫습니다.
            }
        }
        #endregion

        #region MdiChiildCommon_FormClosing : 환경정보 저장
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // 화면정보 저장
            base.ClosingCommon(m_cfgForm);

            // 폼 환경 설정 정보 저장
            if (IsExistChecked())
            {
                for (int _in = 0; _in < m_chkOutTypes.Length; _in++)
                {
                    // IsChecked is a nullable bool, so ToString gives "True" or "False".
                    // InitControls restores a box as checked only when the saved text equals
                    // "True".
                    m_cfgForm.SetValue("chkOutType" + _in.ToString(), m_chkOutTypes[_in].IsChecked.ToString());
                }
            }

            // Saves the grid layout after the form settings, using the grid's own mechanism.
            this.dataGrid1.MjSaveLayout();
            // 그리드 환경 설정 정보 저장
        }
        #endregion

        #region MdiChiildCommon_PreviewKeyDown : PreviewKeyDown 일때
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:
                    // Each shortcut works only with no modifier keys. For example, Ctrl+F5 or
                    // Shift+F7 is ignored.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(btnQuery);
                    break;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(btnPrint);
                    break;

                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(btnExcel);
                    break;
            }
        }
        #endregion
        #endregion

        #region 조회 관련 이벤트
        #region 출력 이벤트 : btnPrint_Click

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing stops here with an information message when the user lacks the print
            // permission.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }
       

            // 출력인쇄물 구성
            MjWpfControls.MjDataGridPrintContent mpm = new MjWpfControls.MjDataGridPrintContent();
            mpm.Header.Title = this.Title;
            mpm.Header.LeftText = GVar.LoginUser.OfficeName;
            // The header is built as label, start date, " ~ ", end date, then an optional customer
            // part, then " )". Both dates use the short date format of the current culture.
            mpm.Header.CenterText = Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString();
            // The customer name is added only when a customer code has been chosen in the finder.
            if (fbCustomersBuy.Code != string.Empty)
                mpm.Header.CenterText += Properties.Resources.Str05450 + " " + fbCustomersBuy.Text;
            mpm.Header.CenterText += " )";
            // Prints in landscape so the wide order grid fits across the page.
            mpm.IsLandscape = true;

            // 그리드 출력
            this.dataGrid1.PrintDialog(mpm);
        }
        #endregion

        #region 조회 Excel 버튼 이벤트

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid's current contents to Excel.
            GMod.ExportToExcel(dataGrid1);
        }
        #endregion

        #region 조회 버튼 이벤트
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Reloads the grid through RefreshSheet with both flags false and an empty string. F5
            // and the search box also reach this path by clicking this button.
            RefreshSheet(false, false, "");
        }
        #endregion

        #region 닫기 버튼 및 이벤트
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region 엔터키 입력 처리
        /// <summary>
        /// Pressing Enter in the search box clicks the query button, so it runs exactly the same
        /// code as a manual query.
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion
        #endregion

        #region -> 폼 초기화 : InitControls
        private bool InitControls()
        {
         


            // 공통적으로 쓰이는 폼로드 및 폼닫기 부분
            if (!LoadedCommon(m_cfgForm))
                return false;


            // 콤보박스 셋업
            if (GVar.ConfigDB.AddonGodo5)
            {
                // The Godo5 key combo is filled only when that add-on is enabled and has no "all"
                // top item.
                FillComboBoxUtil.Fill(this.cmbGodo5_Key, Godo5KeyTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, null);
            }


            // The list is rebuilt from scratch, so only couriers whose add-on flag is on are
            // offered, in the fixed order iLogen, CJ, OBRORA, HANJIN.
            this.cmbDeliveryType.Items.Clear();

            // 배송업체 표시하기
            if (GVar.ConfigDB.AddonDeliveryilogen)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = "로젠택배";
                item.Tag = DeliveryCompany.iLogen;
                this.cmbDeliveryType.Items.Add(item);
            }

            if (GVar.ConfigDB.AddonDeliveryCj)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = "CJ택배";
                item.Tag = DeliveryCompany.CJ;
                this.cmbDeliveryType.Items.Add(item);
            }

            if (GVar.ConfigDB.AddonDeliveryObrora)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = "롯데택배";
                item.Tag = DeliveryCompany.OBRORA;
                this.cmbDeliveryType.Items.Add(item);
            }

            if (GVar.ConfigDB.AddonDeliveryHanjin)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = "한진택배";
                item.Tag = DeliveryCompany.HANJIN;
                this.cmbDeliveryType.Items.Add(item);
            }

            // One courier: the dock is shown with the item preselected and the combo locked. Two
            // or more: the first item is preselected and the user may change it. None: the dock is
            // hidden and SelectedDeliveryCompany returns NONE.
            if (this.cmbDeliveryType.Items.Count == 0)
            {
                this.dck_DeliveryType.Visibility = Visibility.Collapsed;
            }
            else if (this.cmbDeliveryType.Items.Count == 1)
            {
                this.dck_DeliveryType.Visibility = Visibility.Visible;
                this.cmbDeliveryType.SelectedIndex = 0;
                this.cmbDeliveryType.IsEnabled = false;
            }
            else
            {
                this.dck_DeliveryType.Visibility = Visibility.Visible;
                this.cmbDeliveryType.SelectedIndex = 0;
                this.cmbDeliveryType.IsEnabled = true;
            }


            // 그리드 헤더에 보여질 콤보박스 셋업
            InitSpread();

            // 상품 카테고리 셋업
            FillComboBoxUtil.Fill(this.cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, null);
            // Both product group combos restore their last value from the form settings. They
            // default to "-1" when nothing was saved.
            FillComboBoxUtil.Fill(this.cmbProductGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str02258, m_cfgForm.GetValue("일자별주문현황_상품그룹1", "-1"));
            FillComboBoxUtil.Fill(this.cmbProductGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str02259, m_cfgForm.GetValue("일자별주문현황_상품그룹2", "-1"));

            // 구분 체크박스 배열
            m_chkOutTypes = new CheckBox[] { chkOutType1, chkOutType2, chkOutType3 };
            // Each checkbox's default is its current XAML state, so an unsaved key leaves the box
            // unchanged.
            for (int i = 0; i < m_chkOutTypes.Length; i++)
                m_chkOutTypes[i].IsChecked = (m_cfgForm.GetValue("chkOutType" + i.ToString(), m_chkOutTypes[i].IsChecked.ToString()) == "True");

            // '한 줄만 선택' 

            if (m_cfgForm.GetValue("chkShowRectangle", false.ToString()) == false.ToString())
            {
                // When the saved value is "False" or missing, the grid allows multiple rows and
                // keeps the selection on clicks outside the checkbox column. Any other saved value
                // switches to single-row selection.
                this.chkShowRectangle.IsChecked = false;
                this.dataGrid1.SelectionMode = MultiSelectMode.MultipleRow;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
            }
            else
            {
                this.chkShowRectangle.IsChecked = true;
                this.dataGrid1.SelectionMode = MultiSelectMode.Row;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
            }

            // 기간구분
            List<KeyValuePair<int, string>> comboPairs = new System.Collections.Generic.List<KeyValuePair<int, string>>();
            // Keys 0 and 1 are the two period types. The saved index below selects one of them.
            comboPairs.Add(new System.Collections.Generic.KeyValuePair<int, string>(0, Properties.Resources.Str00493));
            comboPairs.Add(new System.Collections.Generic.KeyValuePair<int, string>(1, Properties.Resources.Str00494));
            this.cmbType.ItemsSource = comboPairs;
            // int.Parse throws on a saved value that is not a number. A value other than 0 or 1
            // gives an index with no matching item.
            this.cmbType.SelectedIndex = int.Parse(m_cfgForm.GetValue("일자별주문현황_기간구분", "0"));

            // 기본일자 셋업 
            

            dtpDate.ToDay();
            // After ToDay, the start is moved to exactly one day before the current moment. The
            // end date keeps the value ToDay gave it.
            dtpDate.SelectedDate1 = DateTime.Now.AddDays(-1);

            // 조회조건 컨트롤
            m_CustParams = new CustomersFindWindow.Params("");
            // Customer search is limited to the login office and the current buy or sale mode, and
            // allows several customers to be picked.
            m_CustParams.Ocode = GVar.LoginUser.OfficeCode;
            m_CustParams.IsAllowMultiSelect = true;
            m_CustParams.BizMode = m_BizMode;
            fbCustomersBuy.Parms = m_CustParams;


            #region -> 프로젝트 관리

            // 프로젝트 관리가 없는 경우
            if (!GVar.ConfigDB.AddonProjectManage)
            {
                // The project panel is hidden, so m_parm is never created in this case.
                this.pnlFbProject.Visibility = Visibility.Collapsed;
            }
            // 프로젝트 관리가 있는 경우
            else
            {
                // Project search is limited to the login office code.
                m_parm = new ProjectFindWindow.Params("");
                m_parm.Ocode = GVar.LoginUser.OfficeCode;
                fbProject.Parms = m_parm;
                this.pnlFbProject.Visibility = Visibility.Visible;
            }

            #endregion -< 프로젝트 관리


            #region -> 상품 코파스 조회창 OR 기본창 OR 약식창

            // The Dalvazo product finder takes precedence over the short finder. When neither PC
            // setting is "True", the standard finder is used.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // bool.Parse accepts only "True" or "False" in any letter case and throws for any
                // other stored text. Every finder variant gets multi-select on and multi-quantity
                // view off.
                ProductDalvazoFindWindow.Params parm = new ProductDalvazoFindWindow.Params("");
                parm.IsAllowMultiSelect = true;
                parm.IsMultiQtyView = false;
                this.fbProduct.Parms = parm;
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductInformalFindWindow.Params parm = new ProductInformalFindWindow.Params("");
                parm.IsAllowMultiSelect = true;
                parm.IsMultiQtyView = false;
                this.fbProduct.Parms = parm;
            }
            else
            {
                ProductFindWindow.Params parm = new ProductFindWindow.Params("");
                parm.IsAllowMultiSelect = true;
                parm.IsMultiQtyView = false;
                this.fbProduct.Parms = parm;
            }

            #endregion

            // Runs after all combos and finders are set up, so it works on fully prepared
            // controls.
            InitFormConfig();

            // Prepares an empty table with the ShopLinker error layout for this form's error rows.
            m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();
            
            // Reaching this line means every step completed without exception.
            return true;


        }
        #region 그리드 초기화 : InitSpread()

        private void InitSpread()
        {
            // Applies the style and saved grid settings first. The column-by-column adjustments
            // below then run on top of them.
            this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
          

            // Quantity, price and amount columns use the decimal places from the DB settings.
            // Shipping charge, box quantity and piece quantity are fixed at 0 decimals.
            this.dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);

            this.dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);

            this.dataGrid1.SetColumnTypeNumber("delivery_qty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid1.SetColumnTypeNumber("cancel_qty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid1.SetColumnTypeNumber("non_qty", GVar.ConfigDB.OptQtyDecNum);


            this.dataGrid1.SetColumnTypeNumber("shipcharge", 0);
            this.dataGrid1.SetColumnTypeNumber("box_qty", 0);                 // 상자 수량
            this.dataGrid1.SetColumnTypeNumber("pce_qty", 0);                 // 개 수량
       
            if (GVar.ConfigDB.AddonProjectManage)
            {

                // The construction column is shown, printed and listed in the column chooser only
                // with the project add-on, matching the project panel in InitControls.
                this.dataGrid1.Columns["const_name"].Visible = true;
                this.dataGrid1.Columns["const_name"].AllowPrinting = true;
                this.dataGrid1.Columns["const_name"].ShowInColumnChooser = true;
            }
            else
            {
                this.dataGrid1.Columns["const_name"].Visible = false;
                this.dataGrid1.Columns["const_name"].AllowPrinting = false;
                this.dataGrid1.Columns["const_name"].ShowInColumnChooser = false;
            }

            // 박스사용시
            if (GVar.IsBoxUse)
            {
                // The box and piece quantity columns appear only when box units are in use.
                this.dataGrid1.SetColumnHidden("box_qty", false);
                this.dataGrid1.SetColumnHidden("pce_qty", false);
            }
            else
            {
                this.dataGrid1.SetColumnHidden("box_qty", true);
                this.dataGrid1.SetColumnHidden("pce_qty", true);
            }

            // 등록자 & 수정자 코드 & 명칭
            this.cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            // Creator and updater columns each get the same employee list for display.
            this.cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            if (GVar.ConfigDB.AddonDeliveryCj)
            {
                // With the CJ add-on on, argument 0 feeds the FrtDvCD column combo and argument 1
                // feeds the BoxTypeCd column combo.
                this.cmbColFrtDvCD.ItemsSource = SetComboBox_Cj(0);
                this.cmbColBoxTypeCd.ItemsSource = SetComboBox_Cj(1);
            }
            else
            {
                // Without the CJ add-on, its three invoice columns are hidden.
                this.dataGrid1.Columns.GetColumnByFieldName("invoiceno_frt_dv_cd").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("invoiceno_box_type_cd").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("invoiceno_trace").Visible = false;
            }
            // 보내주신분 주소 및 연락처 사용여부
            if (GVar.ConfigDB.AddonBeng9292 && m_BizMode == BizMode.SALE)
            {
                // 사용시
                this.dataGrid1.Columns.GetColumnByFieldName("shipper").Visible = true;
                // The shipper name, address and phone columns appear only when the Beng9292 add-on
                // is on and the mode is SALE. BUY mode never shows them.
                this.dataGrid1.Columns.GetColumnByFieldName("shipper").ShowInColumnChooser = true;
                this.dataGrid1.Columns.GetColumnByFieldName("ship_addr").Visible = true;
                this.dataGrid1.Columns.GetColumnByFieldName("ship_addr").ShowInColumnChooser = true;
                this.dataGrid1.Columns.GetColumnByFieldName("ship_phone").Visible = true;
                this.dataGrid1.Columns.GetColumnByFieldName("ship_phone").ShowInColumnChooser = true;

                // 내품고객코드1은 뺌.
                this.dataGrid1.Columns.GetColumnByFieldName("invoiceno_det_moto").Visible = false;

                // invoiceno_det_moto and invoiceno_det_moto1 swap roles, so exactly one of the two
                // is visible in either branch.
                this.dataGrid1.Columns.GetColumnByFieldName("invoiceno_det_moto1").Visible = true;

            }
            else
            {
                // 미사용시
                this.dataGrid1.Columns.GetColumnByFieldName("shipper").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("shipper").ShowInColumnChooser = false;
                this.dataGrid1.Columns.GetColumnByFieldName("ship_addr").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("ship_addr").ShowInColumnChooser = false;
                this.dataGrid1.Columns.GetColumnByFieldName("ship_phone").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("ship_phone").ShowInColumnChooser = false;

                // 내품고객코드1은 보임.
                this.dataGrid1.Columns.GetColumnByFieldName("invoiceno_det_moto").Visible = true;
                // Without the shipper columns, the original invoiceno_det_moto column is shown and
                // its variant is hidden.
                this.dataGrid1.Columns.GetColumnByFieldName("invoiceno_det_moto1").Visible = false;

            }

            // 배경화면 설정
            ControlsUtil.SetDocumentPanelBackground(this.backPanel, m_BizMode, true);


      
        }
        #endregion


        #endregion


    }
}

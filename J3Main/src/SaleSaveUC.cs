/*
 * Sets up the entry screen for a purchase or sale slip. The constructor chooses the master,
 * detail, payment and order table names, the lock mode, the cache keys and the user config from
 * the BizMode, and it turns on add-on panels. Window_Loaded runs the shared load step,
 * InitControls, category setup and the first data refresh in that order, and it closes the control
 * as soon as any step reports failure. InitControls sets captions, visibility, search-window
 * parameters and hidden columns from add-on flags, permissions and saved form values.
 * SendDataChangedMsg lets other code flag an open instance for a refresh through NeedRefreshState.
 */
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfForms;
using Newtonsoft.Json;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

namespace J3Main
{
    /// <summary>
    /// SaleSaveUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleSaveUC : MdiChildCommon
    {
        #region Constructor; MST, CACHE KEY DEFINE
        double[] m_total = new double[10];
        double[] m_boxqty = new double[3];
        bool m_bHandleCmbVattype = true;
        int m_detailPanelTabIndex = -1;
        GridLength m_oldGridLen = new GridLength(1, GridUnitType.Star);
        bool[] m_isAsked = new bool[2];
        int[] m_iTmpPcode = new int[] { -1 };
        List<int> intermediate_list = new List<int>();
        string m_iPercentPrice = string.Empty;
        public string Udi = string.Empty;
        bool UdiUpdateMode = true;
        string m_getSerialNo = "";
        int _lastFoundRowIndex = -1;
        List<string> m_ListLimitQtyCheckResult = new List<string>();
        string[] m_checkSumViewUpdateFields = new string[] { "pname", "qty", "box_qty", "bowl_qty", "pce_qty", "price", "sup_amt", "vat", "dc", "tot_amt", "tax_type" };
        /// <summary>
        /// Starts as true, but the constructor replaces it with the result of a permission check.
        /// InitControls then copies it into whichever product search window it configures.
        /// </summary>
        bool m_bIsAllowProdAddNew = true;

        public int SelectedOcodeToMstOcode { get; set; } = -1; // 거래처 본점 아이디
        /// <summary>
        /// Keeps the requested master index and first active detail sequence for Window_Loaded to
        /// use, and resets the closed, read-only and tax-issued state. Any BizMode other than BUY
        /// falls into the SALE branch here. InitControls, however, rejects every mode except BUY
        /// and SALE.
        /// </summary>
        public SaleSaveUC(BizMode _bizMode, int _masterIndex, int _activeDetailSeq)
        {
            InitializeComponent();

            this.MasterIndex = _masterIndex;
            m_firstActiveSeq = _activeDetailSeq;

            m_isClosedData = false;
            m_isClosedPastDay = false;
            m_isClosedPastDay_MarsaYn = false;
            m_isReadOnlyAuth = false;
            m_taxIssuedType = TaxIssuedType.NONE;

            // The quantity columns are grouped as box, bowl, piece and then total quantity. The
            // add-on columns are serial and expiration date.
            m_qtyColumns = new GridColumn[] { col_box_qty, col_bowl_qty, col_pce_qty, col_qty };
            m_AddonColumns = new GridColumn[] { col_serial, col_expiration_date };
            m_bizMode = _bizMode;

            // The two modes differ in table names and lock mode. The payment table is "payment"
            // for BUY and "receive" for SALE. Only the BUY config key gets a mode suffix, so SALE
            // keeps the unsuffixed key.
            if (BizMode.BUY == m_bizMode)
            {
                Title = J3Main.Properties.Resources.Str03537;
                this.Name = BizMode.BUY.ToString();
                MST_TABLE_NAME = "buy_m";
                DET_TABLE_NAME = "buy_d";
                PAY_TABLE_NAME = "payment";
                m_ConfigKey1 = "전거래수량입력_" + BizMode.BUY.ToString();

                ORD_MST_TABLE_NAME = "buy_ord_m";
                ORD_DET_TABLE_NAME = "buy_ord_d";
                m_dbLock = new CustomerLockTable(GVar.Db, LockMode.BUY);
                m_bOptLock = GVar.ConfigDB.OptCustLock_Buy;
            }
            else
            {
                Title = J3Main.Properties.Resources.Str03554;
                this.Name = BizMode.SALE.ToString();
                MST_TABLE_NAME = "sale_m";
                DET_TABLE_NAME = "sale_d";
                PAY_TABLE_NAME = "receive";
                m_ConfigKey1 = "전거래수량입력";

                ORD_MST_TABLE_NAME = "sale_ord_m";
                ORD_DET_TABLE_NAME = "sale_ord_d";
                m_dbLock = new CustomerLockTable(GVar.Db, LockMode.SALE);
                m_bOptLock = GVar.ConfigDB.OptCustLock_Sale;
            }

            // Example: in BUY mode this gives "SaleSaveUC.BUY.EmptyTblMst" and
            // "SaleSaveUC.BUY.EmptyTblDet". Purchase and sale screens therefore never share a
            // cached empty table.
            m_mstCacheKey = string.Format("{0}.{1}.{2}", this.GetType().Name, _bizMode, "EmptyTblMst");
            m_detCacheKey = string.Format("{0}.{1}.{2}", this.GetType().Name, _bizMode, "EmptyTblDet");

            m_dbMst = new SaleMstTable(GVar.Db, m_bizMode);
            m_dbDet = new SaleDetTable(GVar.Db, m_bizMode);
            // The form config key follows the same "type_mode" pattern, for example
            // "SaleSaveUC_SALE". The grid config is keyed by that form config's ID, so each mode
            // keeps its own layout.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bizMode.ToString());
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // Starts with no pending refresh. SendDataChangedMsg later writes a state value here
            // on an open instance.
            NeedRefreshState = 0;

            // The web-link add-on adds a customer info panel to the right-hand panel in both
            // modes. The three inspection buttons and their border appear only in SALE mode.
            if (GVar.ConfigDB.AddonWeblink)
            {
                ucSaleCustomerInfoPanel = new CallaVel.SaleCustomerInfoPanel(this.m_bizMode);
                this.rightPanel.Children.Add(ucSaleCustomerInfoPanel);
                this.rightPanel.Visibility = Visibility.Visible;
                this.btnFindCustom1.Visibility = Visibility.Visible;//웹거래처검색버튼
                this.btnChangePriceType.Visibility = Visibility.Visible;//출고가변경
                if (m_bizMode == BizMode.SALE)
                {
                    this.btnWebLinkInspectionQtyCopy.Visibility = Visibility.Visible;
                    this.btnWebLinkInspectionQty.Visibility = Visibility.Visible;
                    this.btnWebLinkInspectionPrice.Visibility = Visibility.Visible;
                    this.brd_WebLink.Visibility = Visibility.Visible;
                }
            }
            // The singleton module is assigned only when the Renlevik add-on is on. Without it
            // this constructor leaves the field untouched.
            if (GVar.ConfigDB.AddonRenlevik)
            {
                m_modmdeq = ModRenlevik.Instance; 
            }

            //#4357) [시스템보완] 애드온 - 판매화면에서 버튼 추가 
            if (GVar.ConfigDB.AddonSaleOutResult && m_bizMode == BizMode.SALE)
            {
                pnlSaleOut.Visibility = Visibility.Visible;
            }

            //창고장 위치
            m_dbProdXStore = new OfficeXProductXStorehouse(GVar.Db);
            // Storehouse placement is switched on only for these two exact database user names.
            // Every other user keeps the field's existing value.
            if (GVar.Db.DbUser == "demo_user1" || GVar.Db.DbUser == "demo_user2")
            {
                m_bUseStoreHousePlace = true;
            }

            // This reads the VIEW_OR_USE authority for the current mode. The result decides
            // whether the product search windows may create new products.
            m_bIsAllowProdAddNew = GVar.Auth.CheckAuth("SaleSaveUC_AllowProdAddNew", 
                m_bizMode.ToString(), AuthorityType.VIEW_OR_USE, true, true);

            // The fee table object is created only with the OneFood add-on. Without it the field
            // is not set here.
            if (GVar.ConfigDB.AddonOneFood)
            {
                m_dbFee = new OfficeXProductFeeTable(GVar.Db);
            }
        }

        /// <summary>
        /// UserControl 초기화 부분
        /// </summary>
        /// <param name="args">
        /// 매입관리/판매관리 -> args["Action"]: ActionType.바로가기, args["Idx"] :index
        /// 매입등록/판매등록     -> args["Action"]: ActionType.판매등록/매입등록, args["Bcode"] :거래처코드
        /// 매입(입고)대기    -> args["Action"]: ActionType.입고대기, args["BMaster"]: 입고대기 table
        /// 판매등록           -> args["Action"]: ActionType.판매등록, args["dsMain"] :dataset args["dsSub"] :dataset
        /// </param>
        public void SetArgs(Dictionary<string, object> args)
        {
            // The dictionary is stored by reference and not copied. Changes the caller makes to it
            // afterwards are seen by this control.
            m_args = args;
        }

        /// <summary>
        /// Builds the tag in the same "type_mode" form as the config key, for example
        /// "SaleSaveUC_BUY", and looks it up in the main window. If no panel has that tag, or the
        /// panel is not a SaleSaveUC, the call does nothing.
        /// </summary>
        public static void SendDataChangedMsg(BizMode _bizMode, int _state)
        {
            string tag = string.Format("{0}_{1}", typeof(SaleSaveUC).Name, _bizMode.ToString());
            SaleSaveUC ctrlMain = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(tag) as SaleSaveUC;
            if (ctrlMain == null)
                return;

            ctrlMain.NeedRefreshState = _state;
        }

        /// <summary>
        /// The steps run in a fixed order: the common load with the form config, then control
        /// setup, then categories, then the data refresh. A failure in the load, control setup or
        /// refresh closes the control and skips the remaining steps.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!this.LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }

            if (!InitControls())
            {
                this.Close();
                return;
            }

            this.InitCategory();

            // The constructor's values are copied to locals, and the fields are reset to -1 before
            // the refresh. The requested slip and detail row are therefore passed to
            // RefreshDataTable explicitly and used only this once.
            int nMasterIdx = MasterIndex;
            int nFirstActiveSqe = m_firstActiveSeq;

            MasterIndex = -1;
            m_firstActiveSeq = -1;

            if (!RefreshDataTable(nMasterIdx, nFirstActiveSqe))
            {
                this.Close();
                return;
            }

            // The saved text defaults to "False". bool.Parse accepts only true/false text in any
            // letter case and throws on anything else.
            expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", false.ToString()));
            ExpanderPannel();
        }
        /// <summary>
        /// Returns false only when the BizMode is neither BUY nor SALE, after showing a message.
        /// Every other path configures the controls and returns true.
        /// </summary>
        private bool InitControls()
        {
            // bAllalor2023 is set only for purchases with the Allalor add-on. In SALE mode it
            // keeps its existing value.
            if (GVar.ConfigDB.AddonAllalor)
            {
                if(m_bizMode == BizMode.BUY)
                {
                    bAllalor2023 = true;
                }
            }

            //지점선택 UI 추가
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                // The office combo is filled without a top item and preselects the login user's
                // office. The customer and product search setup below casts its SelectedValue to
                // int, so this fill must happen first.
                this.dck_SelOffice.Visibility = Visibility.Visible;
                FillComboBoxUtil.Fill(cmbOffice, J3Main.DbObject.OfficesTable.GetFillComboBoxData(false), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
                // Without the per-office slip permission, the user stays locked to the preselected
                // login office.
                if (GVar.Auth.IsEnabledOfficeSlipSaleBuyYn == false)
                {
                    cmbOffice.IsEnabled = false;
                }
            }

            txtTradeNum.MaxLength = 30;
            txtRemarks.MaxLength = 100;
            // BUY relabels the receipt and balance captions, the management link and the print
            // caption, and hides sale-only controls. SALE keeps the captions from the layout and
            // only shows the Soltelio buttons. Any other mode stops here.
            switch (m_bizMode)
            {
                case BizMode.BUY:
                    ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.BUY, true);
                    this.lblRecvAmtCaption.Content = J3Main.Properties.Resources.Str01501;
                    this.lblRecvDcCaption.Content = J3Main.Properties.Resources.Str04223;
                    this.lblRecvTotCaption.Content = J3Main.Properties.Resources.Str02153;
                    this.lblBalanceCaption.Content = J3Main.Properties.Resources.Str04208;
                    this.lblPreBalaCaption.Content = J3Main.Properties.Resources.Str04317;
                    this.txtManageWin.Text = J3Main.Properties.Resources.Str03907;
                    this.imgManageWin.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Images/매입관리_32.png", UriKind.Relative));
                    this.txtPayCaption.Text = J3Main.Properties.Resources.Str00804;
                    this.pnlReceiptYn.Visibility = Visibility.Collapsed;
                    this.dockTradeNum.Visibility = Visibility.Collapsed;
                    this.btnCalcProfit.Visibility = Visibility.Collapsed;
                    this.mnuLinkWin3.Header = J3Main.Properties.Resources.Str04320;//원장 경유 내역
                    this.mnuLinkWin4.Header = J3Main.Properties.Resources.Str04319;//판매등록 경유 내역
                    this.mnuLinkWin5.Visibility = Visibility.Collapsed;//매입예정(입고대기) 경유 내역
                    this.btnReturnInfo.Visibility = Visibility.Collapsed;
                    this.txtCopyToOfficeCaption.Text = J3Main.Properties.Resources.Str04242;//지점 발주 선택
                    this.txtPrintDeal.Text = J3Main.Properties.Resources.Str04318;//매입거래명세서인쇄
                    //지점 발주
                    this.col_office_copy_count_display.Header = J3Main.Properties.Resources.Str04242;//발주횟수
                    break;
                case BizMode.SALE:
                    if (GVar.ConfigDB.AddonSoltelio)
                    {
                        this.btnAutoBuy.Visibility = Visibility.Visible;
                        this.btnFactoryReferral.Visibility = Visibility.Visible;
                        this.btncargoinvoice.Visibility = Visibility.Visible;
                        this.btnFactoryReferral_del.Visibility = Visibility.Visible;
                        this.btncargoinvoice_del.Visibility = Visibility.Visible;
                    }
                    break;
                default:
                    System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str04210 + m_bizMode.ToString() + ")");
                    return false;
            }

            // Without project management the project panel is collapsed. Otherwise the project
            // search may add new projects and must search by customer. The Ppipipe4112 block at
            // the end checks this visibility.
            if (!GVar.ConfigDB.AddonProjectManage)
            {
                this.pnlProject.Visibility = Visibility.Collapsed;
            }
            else
            {
                var fbProjectParms = new ProjectFindWindow.Params("");
                fbProjectParms.IsAllowAddNew = true;
                fbProjectParms.IsMustCustomerSearch = true;
                fbProject.Parms = fbProjectParms;
            }

            // The accounting panel is shown only when the accounting DB license is present.
            if (!GVar.License.IsAcntDbLicensed)
            {
                this.pnlAcnt.Visibility = Visibility.Collapsed;
            }

            // The ToolSmart add-on hides the copy, multi-edit, customer-change, product-filter,
            // price-list and price-info buttons.
            if (GVar.ConfigDB.AddonToolSmart)
            {
                this.btnCopy.Visibility = Visibility.Collapsed;//거래복사
                this.btnMultiEdit.Visibility = Visibility.Collapsed;//여러건수정
                this.btnCustChange.Visibility = Visibility.Collapsed;//거래처변경
                this.btnProdFilter.Visibility = Visibility.Collapsed;////상품필터
                this.btnPriceList.Visibility = Visibility.Collapsed;////지방대/단가표
                this.btnPriceInfo.Visibility = Visibility.Collapsed;////단가정보
            }
            if (GVar.ConfigDB.AddonRenlevik && m_bizMode == BizMode.SALE)
            {
                this.btnRenlevikInfo.Visibility = Visibility.Visible;////의뢰조회(실시간-의료기기)
            }

            if (GVar.ConfigDB.AddonRowMove)//1319
            {
                this.pnlRowMove.Visibility = Visibility.Visible;
            }

            //[#3352] CP2201 (3칸정사이즈, 5칸 병합) 다 못입력했을 경우 Line수 조정
            //여러칸으로 병합되므로 화면에서 isVisibleChanged 이벤트발생 않음 코드에서 수동조정
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                // GridLengthConverter turns "450" and "170" into fixed pixel lengths, not star
                // sizes. These sizes give the memo area room when the CP2201 layout is on.
                GridLengthConverter gl = new GridLengthConverter();
                this.cdf_Cp2201.Width = (GridLength)gl.ConvertFromString("450");
                this.cdH_Cp2201.Height = (GridLength)gl.ConvertFromString("170");

                this.dck_Memo.Visibility = Visibility.Visible;
            }

            // Customer search is limited to the current mode. With MarsaYn it is also limited to
            // the office selected in the combo. It may always create a new customer.
            var fbCustomerParms = new CustomersFindWindow.Params("");
            fbCustomerParms.BizMode = m_bizMode;

            //지사별 고객 리스트 필터 원기본설정
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                fbCustomerParms.Ocode = (int)cmbOffice.SelectedValue;
            }

            fbCustomerParms.IsAllowAddNew = true; //4418)[판매] 새로운 거래처를 생성할 필요가 있을 경우를 대비해에...++-
            fbCustomer.Parms = fbCustomerParms;

            // Only one product search window is chosen. The Dalvazo search has priority over the
            // informal one, and the normal ProductFindWindow is the fallback. All three get the
            // same permission, Allalor flag, office and BizMode settings.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                var fbParms = new ProductDalvazoFindWindow.Params("");
                fbParms.IsAllowProdAddNew = m_bIsAllowProdAddNew;
                if (GVar.ConfigDB.AddonAllalor)
                {
                    fbParms.IsAllalorProdSerch = true;
                }
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    fbParms.Ocode = (int)cmbOffice.SelectedValue;
                }
                else
                    fbParms.Ocode = (m_dtRowCust == null || (bool)m_dtRowCust["custshare"]) ? GVar.LoginUser.OfficeCode : (int)m_dtRowCust["ocode"];
                fbParms.BizMode = m_bizMode;
                fbProduct.Parms = fbParms;
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                var fbParms = new ProductInformalFindWindow.Params("");
                fbParms.IsAllowProdAddNew = m_bIsAllowProdAddNew;
                if (GVar.ConfigDB.AddonAllalor)
                {
                    fbParms.IsAllalorProdSerch = true;
                }
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    fbParms.Ocode = (int)cmbOffice.SelectedValue;
                }
                else
                    fbParms.Ocode = (m_dtRowCust == null || (bool)m_dtRowCust["custshare"]) ? GVar.LoginUser.OfficeCode : (int)m_dtRowCust["ocode"];
                fbParms.BizMode = m_bizMode;
                fbProduct.Parms = fbParms;
            }
            else
            {
                var fbParms = new ProductFindWindow.Params("");
                fbParms.IsAllowProdAddNew = m_bIsAllowProdAddNew;
                if (GVar.ConfigDB.AddonAllalor)
                {
                    fbParms.IsAllalorProdSerch = true;
                }
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    fbParms.Ocode = (int)cmbOffice.SelectedValue;
                }
                else
                    fbParms.Ocode = (m_dtRowCust == null || (bool)m_dtRowCust["custshare"]) ? GVar.LoginUser.OfficeCode : (int)m_dtRowCust["ocode"];
                fbParms.BizMode = m_bizMode;
                fbProduct.Parms = fbParms;
            }

            // Fills the multi-price combo with the price list for the current mode.
            MultpriceTable.GetFillComboBoxMultiPrice(cmbMultiPrice, m_bizMode);

            //과거 매입,판매 찾기 권한체크
            if (GVar.Auth.CheckAuth("BuySaleSearchSlip", AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                btnFind.IsEnabled = false;
            }
            else
            {
                btnFind.IsEnabled = true;
            }

            //[상품타입순 사용을 위해 기본값 추가]
            if (GVar.ConfigDB.AddonMelsavia == true)
            {
                // Appended after the items defined in the layout, so this sort option always takes
                // the last index.
                cmbSort.Items.Add("상품타입순");
            }

            // The saved sort index refers to the items in cmbSort, so the Melsavia item has to be
            // added before this line. Otherwise a saved index that points at that item could be
            // out of range.
            cmbSort.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("cmbSort", "0"));
            // The grid and the saved form layout are set up after the sort index is restored and
            // before the per-permission column hiding below. The hiding below therefore works on
            // the columns InitSpread has already created.
            InitSpread();
            InitFormConfig(true);

            // A user who may not see purchase prices in BUY mode loses every price and amount
            // column and all totals. With the TalraVio add-on this applies only in read-only mode.
            // In SALE mode only the cost and profit columns are hidden, because sale prices stay
            // visible.
            if (GVar.Auth.IsShowBuyPrice == false)
            {
                if (BizMode.BUY == m_bizMode)
                {
                    if (GVar.ConfigDB.AddonToolSmart == false || m_isReadOnlyAuth)
                    {
                        this.dataGrid1.SetColumnHidden("price", true);
                        this.dataGrid1.SetColumnHidden("sup_amt", true);
                        this.dataGrid1.SetColumnHidden("vat", true);
                        this.dataGrid1.SetColumnHidden("dc", true);
                        this.dataGrid1.SetColumnHidden("tot_amt", true);
                        this.dataGrid1.SetColumnHidden("buyprice", true);
                        this.dataGrid1.SetColumnHidden("cost_self", true);
                        // The box price column is hidden only when the BoxPrice add-on is on.
                        if (GVar.ConfigDB.AddonBoxPrice) { this.dataGrid1.SetColumnHidden("box_price", true); }
                        this.dataGrid1.SetColumnHidden("buy_profit_rate", true);

                        this.txtTotSupl.Visibility = Visibility.Hidden;
                        this.txtTotVat.Visibility = Visibility.Hidden;
                        this.txtTotDc.Visibility = Visibility.Hidden;
                        this.txtTotAmt.Visibility = Visibility.Hidden;
                        this.txtTotAmtTaxation.Visibility = Visibility.Hidden;
                        this.txtTotAmtTaxFree.Visibility = Visibility.Hidden;
                        this.txtRecvAmt.Visibility = Visibility.Hidden;
                        this.txtRecvDc.Visibility = Visibility.Hidden;
                        this.txtRecvTot.Visibility = Visibility.Hidden;
                        this.lblBalanceCaption.Visibility = Visibility.Hidden;
                        this.txtBalance.Visibility = Visibility.Hidden;
                        this.lblPreBalaCaption.Visibility = Visibility.Hidden;
                        this.txtPreBala.Visibility = Visibility.Hidden;
                        // Tells the user that purchase prices are hidden, in this branch only.
                        FloatMsg.Show(J3Main.Properties.Resources.Str04213, this);
                    }
                }
                else if (m_bizMode == BizMode.SALE)
                {
                    this.dataGrid1.SetColumnHidden("buyprice", true);
                    this.dataGrid1.SetColumnHidden("cost_self", true);
                    this.dataGrid1.SetColumnHidden("buy_profit_rate", true);
                    this.dataGrid1.SetColumnHidden("cost_amt", true);
                    this.dataGrid1.SetColumnHidden("profit_rate", true);
                }
            }

            // When bowls are in use, the bowl tooltips win even if boxes are also in use.
            // Otherwise the box tooltips apply. With neither in use the tooltips stay unchanged.
            if (GVar.IsBoxUse || GVar.IsBowlUse)//1012
            {
                if (GVar.IsBowlUse)
                {
                    this.txtTotQty.ToolTip = J3Main.Properties.Resources.Str04324;
                    this.txtStock.ToolTip = J3Main.Properties.Resources.Str04322;
                }
                else
                {
                    this.txtTotQty.ToolTip = J3Main.Properties.Resources.Str04323;
                    this.txtStock.ToolTip = J3Main.Properties.Resources.Str04321;
                }
            }
            // Each add-on column is either hidden or offered in the column chooser. The user can
            // then show it without changing code.
            if (!GVar.ConfigDB.AddonSerialManager)
            {
                this.dataGrid1.SetColumnHidden("serialno", true);
            }
            else
            {
                this.dataGrid1.Columns.GetColumnByFieldName("serialno").ShowInColumnChooser = true;
            }
            if (!GVar.ConfigDB.AddonExpirationDate)
            {
                this.dataGrid1.SetColumnHidden("expiration_date", true);
            }
            else
            {
                this.dataGrid1.Columns.GetColumnByFieldName("expiration_date").ShowInColumnChooser = true;
            }

            //커서포커스처리 
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                ChkCursorP.Visibility = Visibility.Visible;
                // The box is unchecked only when the saved value is exactly "False". Any other
                // text, including "false" in lower case, leaves it checked.
                if (m_cfgForm.GetValue("ChkCursorP", false.ToString()) == false.ToString())
                    ChkCursorP.IsChecked = false;
                else
                    ChkCursorP.IsChecked = true;

                dckGrid_Sum.Visibility = Visibility.Visible;
                // A fixed height of 75 gives room for the summary grid that MarsaYn shows.
                rowSub.Height = new GridLength(75);
            }
            if (GVar.ConfigDB.AddonExpirationDate2)
            {
                btnExpriyDate.Visibility = Visibility.Visible;
            }
            // A config value of "1" fixes the VAT type so the user cannot change it. Any other
            // value, including the default "0", leaves the combo editable.
            if (GVar.ConfigDB.GetValue("부가세구분고정", "0").ToString() == "1")
            {
                cmbVattype.IsEnabled = false;
            }

            if (!GVar.Auth.IsVisibleCustBuyInfo)
            {
                this.dataGrid1.SetColumnHidden("cust_buy_name", true);
            }
            //현황 상태 IF
            if (GVar.ConfigDB.AddonHanForYu)
            {
                // The confirmed/unconfirmed state panel appears only for sales, only when the
                // login office code is 1, and only with the HanForYu add-on.
                if (m_bizMode == BizMode.SALE)
                {
                    if (GVar.LoginUser.OfficeCode == 1)
                    {
                        stp_DecideState.Visibility = Visibility.Visible;//이름을 보고 확정 됐는지 미확정 됐는지 구별가능하게해준다
                    }
                }
            }
            // 주문 조회 패널
            if (GVar.Db.DbUser == "demo_user3" || GVar.Db.DbUser == "demo_user4" || GVar.Db.DbUser.Contains("demo_user5"))
            {
                // The order lookup panel is shown for these database users. The sum area then
                // moves to grid column 3 with a span of 1, which leaves room for that panel.
                dck_Order.Visibility = Visibility.Visible;//output.cs에서 L2705 관련
                Grid.SetColumn(dck_sum, 3);
                Grid.SetColumnSpan(dck_sum, 1);

                cmbDateType.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("cmbSelOrderFindDateType", "0"));

                string key1 = "기본검색기간1";
                TermSettingType defaultType = TermSettingType.ONE_MONTH;
                TermSettingType old1;
                // The default is written in "D" form, that is, as the enum's numeric value.
                // Enum.TryParse accepts names and numbers, and it also accepts numbers the enum
                // does not define. Only text that cannot be parsed falls back to ONE_MONTH before
                // the term dates are applied.
                if (!Enum.TryParse<TermSettingType>(m_cfgForm.GetValue(key1, defaultType.ToString("D")), out old1))
                {
                    old1 = defaultType;
                }

                GMod.ApplyTermSetting(old1, termDate);

            }
            // 내일날짜 버튼 보이기
            if (GVar.Db.DbUser == "demo_user6" || GVar.Db.DbUser == "demo_user7" || GVar.Db.DbUser == "demo_user8" || GVar.Db.DbUser.Contains("demo_user9"))
            {
                // The tomorrow button is set in both branches. It is visible only for the listed
                // database users and collapsed for everyone else.
                btnTomorrow.Visibility = Visibility.Visible;
            }
            else
            {
                btnTomorrow.Visibility = Visibility.Collapsed;
            }

            //거래처별 원가 계산 ODATA 관련
            if(GVar.ConfigDB.AddonDravelor && m_bizMode == BizMode.SALE)
            {
                // The margin button needs three things: the Dravelor add-on, SALE mode, and the
                // manual cost change setting being true. That setting defaults to
                // GVar.IsDefaultCostSelfValue, and bool.Parse throws on any text that is not a
                // boolean.
                if(bool.Parse(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString())))
                {
                    btnCalcMargin.Visibility = Visibility.Visible;
                }
            }

            if (GVar.ConfigDB.AddonPpipipe4112)
            {
                // Makes the remarks box a 48-pixel multi-line field with scroll bars.
                this.txtRemarks.Height = 48;
                this.txtRemarks.AcceptsReturn = true;
                this.txtRemarks.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                this.txtRemarks.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                // This relies on the earlier project-manage check. It docks the project panel to
                // the top only when that panel was left visible.
                if (this.pnlProject.Visibility == Visibility.Visible)
                {
                    DockPanel.SetDock(pnlProject, Dock.Top);
                    this.pnlProject.Margin = new Thickness(0, 0, 0, 0);
                }
            }

            // Reaching this point means the mode was BUY or SALE and every control has been
            // configured.
            return true;
        }
        #endregion
    }
}

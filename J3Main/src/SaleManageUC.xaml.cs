/*
 * Builds and sets up a document panel for managing buy or sale slips, with one class serving both
 * modes. The constructor picks the master, detail and payment table names, the customer lock
 * table, the lock option and the per-mode form and grid settings from the BizMode it is given. On
 * load, Window_Loaded makes sure a Params object exists, then runs LoadedCommon and InitControls
 * in that order, and closes the panel if either returns false. InitControls sets visibility,
 * enabled state and starting values from configuration add-ons, licenses and the user's authority.
 * The static SendDataChangedMsg lets other screens flag an open panel of a given mode through
 * NeedRefreshState.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Grid;
using DevExpress.XtraPrinting;

using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjLib.DB;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// SaleSaveUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleManageUC : MdiChildCommon
    {
        #region 변수들...
        /// <summary>
        /// Set only in the constructor: buy_m, buy_d and payment in BUY mode, and sale_m, sale_d
        /// and receive otherwise.
        /// </summary>
        private readonly string MST_TABLE_NAME;
        private readonly string DET_TABLE_NAME;
        private readonly string PAY_TABLE_NAME;

        /// <summary>
        /// Both table objects are built in the constructor for the same mode as the panel.
        /// </summary>
        private J3Main.DbObject.SaleMstTable m_dbMst;
        private J3Main.DbObject.SaleDetTable m_dbDet;
        private DataTable m_dtTableMain = null;
        private DataTable m_dtTableSum = null;
        private DataRow m_dtRowCust = null;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        private BizMode m_bizMode;
        private int m_oldSumCCode;
        private int m_oldSumGCode;
        private int m_oldSumMidx;
        private DateTime m_oldSumDate;
        private DateTime m_oldSumMonth;
        private int m_oldSumYear;

        /// <summary>
        /// Both start as true in the constructor.
        /// </summary>
        private bool m_isFirstActivate;
        private bool m_isFirstQuery;
        private bool m_bCostSelfYn;

        /// <summary>화면이 Activate 될 때 초기화할 것들</summary>
        private Params m_initParm = null;

        /// <summary>현재 작업중인 영업소 정보</summary>
        private DataRow m_dtRowOffice = null;

        /// <summary>
        /// 새 거래처 등록시 영업소 전표번호를 초기화한다.
        /// </summary>
        private bool m_DoNewSlipNo;
        
        // 읽기 전용인지 체크
        private bool m_isReadOnlyAuth = false;
        // 마감된 데이타 이지 체크
        private bool m_isClosedData = false;
        /// <summary>
        /// 영수증 여부
        /// </summary>
        private bool m_isReceipt = false;

        private DataRow m_dtRowMst; // 거래내역, 거래내용, 품목단가

        /// <summary>
        /// The lock table is built with the LockMode that matches the panel's mode, and m_bOptLock
        /// copies the customer-lock option for that mode from the database configuration.
        /// </summary>
        private string m_LockUuid;
        private CustomerLockTable m_dbLock;
        private bool m_bOptLock;

        /// <summary>세금계산서 발행상태 체크</summary>
        private TaxIssuedType m_taxIssuedType;

        private bool m_bHandleCmbVattype = true;
        /// <summary>
        /// Two flags, both false when created.
        /// </summary>
        private bool[] m_isAsked = new bool[2];
        #endregion

        #region IsSlip|NeedRefreshState
        /// <summary>
        /// FormMain에서 전표의 Activate시에 자료의 갱신이 필요로 하는지 체크하여 확인한다.
        /// </summary>
        public int NeedRefreshState
        {
            // Zero means no refresh is pending. SendDataChangedMsg writes only while the value is
            // zero, so a later message never overwrites a nonzero state that is already set.
            get;
            set;
        }
        #endregion 

        #region 생성자...
        public SaleManageUC(BizMode _bizMode)
        {
            InitializeComponent();

            m_bizMode = _bizMode;
            // Every mode other than BUY takes the sale branch here. Only InitControls rejects
            // other modes, through its default case.
            if (m_bizMode == BizMode.BUY)
            {
                this.Title = Properties.Resources.Str03534;
                this.Name = BizMode.BUY.ToString();
                this.MST_TABLE_NAME = "buy_m";
                this.DET_TABLE_NAME = "buy_d";
                this.PAY_TABLE_NAME = "payment";

                m_dbLock = new CustomerLockTable(GVar.Db, LockMode.BUY);
                m_bOptLock = GVar.ConfigDB.OptCustLock_Buy;
            }
            else
            {
                this.Title = Properties.Resources.Str03556;
                this.Name = BizMode.SALE.ToString();
                this.MST_TABLE_NAME = "sale_m";
                this.DET_TABLE_NAME = "sale_d";
                this.PAY_TABLE_NAME = "receive";

                m_dbLock = new CustomerLockTable(GVar.Db, LockMode.SALE);
                m_bOptLock = GVar.ConfigDB.OptCustLock_Sale;
            }
            // The tax issue state starts at NONE for every new panel.
            m_taxIssuedType = TaxIssuedType.NONE;
            m_dbMst = new SaleMstTable(GVar.Db, m_bizMode);
            m_dbDet = new SaleDetTable(GVar.Db, m_bizMode);
            // The config key joins the type name and the mode, for example SaleManageUC_BUY, so
            // buy and sale panels keep separate form settings. The grid settings are keyed by the
            // form config's ID.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bizMode.ToString(), 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_isFirstActivate = true;
            m_isFirstQuery = true;
            this.NeedRefreshState = 0;
            this.m_isReadOnlyAuth = false;      // 조회권한이 없을때는 체크할 필요가 없어서 끔
            this.m_isClosedData = false;
        }
        /// <summary>
        /// Stores the caller's parameters for InitControls, which reads DealYearMonth and
        /// CustomerCode from them.
        /// </summary>
        public SaleManageUC(BizMode _bizMode, Params _pa)
            : this(_bizMode)
        {
            m_initParm = _pa;
        }
        #endregion

        #region SendDataChangedMsg : 전표 데이타 변경 메시지
        /// <summary>
        /// Finds the open panel whose tag name is the type name and mode joined by an underscore.
        /// If no such panel is open, the message is dropped.
        /// </summary>
        public static void SendDataChangedMsg(BizMode _bizMode, int _state)
        {
            string tagName = string.Format("{0}_{1}", typeof(SaleManageUC).Name, _bizMode.ToString());
            var found = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName(tagName, false) as SaleManageUC;
            if (found == null)
            {
                return;
            }
            if (found.NeedRefreshState == 0)
            {
                found.NeedRefreshState = _state;
            }
        }
        #endregion

        #region 윈도우 이벤트 핸들러...
        /// <summary>
        /// A default Params is created when none was passed, so InitControls can read its fields
        /// without a null check.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_initParm == null)
            {
                m_initParm = new Params();
            }
            if (!LoadedCommon( m_cfgForm))
            {
                this.Close();
                return;
            }
            if (!InitControls())
            {
                this.Close();
                return;
            }
        }

        private bool InitControls()
        {
            #region 지사인 경우
            // In the office add-on the office combo is filled and preselected with the login
            // user's office. The finder setups below cast its SelectedValue to int, so this fill
            // has to happen first.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                this.dck_SelOffice.Visibility = Visibility.Visible;
                FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
                // Without this authority the office stays fixed at the preselected value.
                if (!GVar.Auth.IsEnabledOfficeSlipSaleBuyYn)
                {
                    this.cmbOffice.IsEnabled = false;
                }
            }
            #endregion

            switch (m_bizMode)
            {
                case BizMode.BUY:
                    {
                        ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.BUY, true);
                        this.lblBalanceCaption.Content = Properties.Resources.Str04208;
                        this.txtPayCaption.Text = Properties.Resources.Str00804;
                        btnPrintDeal.Visibility = Visibility.Collapsed;
                        // Swaps one resource text for another inside the existing caption instead
                        // of setting a whole new caption.
                        this.txtCopyToOfficeCaption.Text = this.txtCopyToOfficeCaption.Text.Replace(Properties.Resources.Str01296, Properties.Resources.Str01295);
                        col_office_copy_count_display.Header = Properties.Resources.Str04242;
                    }
                    break;
                case BizMode.SALE:
                    {
                        #region 추가 버튼...
                        if (GVar.ConfigDB.AddonSoltelio)
                        {
                            this.btnAutoBuy.Visibility = Visibility.Visible;
                            this.btnFactoryReferral.Visibility = Visibility.Visible;
                            this.btncargoinvoice.Visibility = Visibility.Visible;
                            this.btnFactoryReferral_del.Visibility = Visibility.Visible;
                            this.btncargoinvoice_del.Visibility = Visibility.Visible;
                        }
                        #endregion
                    }
                    break;

                // An unexpected mode shows a message and returns false, and Window_Loaded then
                // closes the panel.
                default:
                    {
                        MessageBox.Show(Properties.Resources.Str04210 + m_bizMode.ToString() + ")");
                        return false;
                    }
            }

            // Users with this authority get their saved index back, with 3 used when the setting
            // is missing or not a number. Others are forced to index 1 with the combo disabled.
            if (GVar.Auth.GetValue("SaleSaveUC_ShowSum", m_bizMode.ToString(), AuthorityType.VIEW_OR_USE, false, true))
            {
                int selectedIdx;
                if (!int.TryParse(m_cfgForm.GetValue("집계숨김설정Index", "3"), out selectedIdx))
                {
                    selectedIdx = 3;
                }
                this.cmbHideSumType.SelectedIndex = selectedIdx;
            }
            else
            {
                this.cmbHideSumType.SelectedIndex = 1;
                this.cmbHideSumType.IsEnabled = false;
            }

            int selIdx = 0;
            // If parsing fails, TryParse leaves selIdx at 0, so the first date kind is used.
            Int32.TryParse(m_cfgForm.GetValue("cmbDateKind.SelectedIndex", "0"), out selIdx);
            // An empty DealYearMonth opens at the current month. A 10-character value in the
            // yyyy-MM-dd form selects date kind 1, puts its first seven characters (yyyy-MM) on
            // the button and sets that day in the picker. Any other value is treated as yyyy-MM:
            // it selects kind 0 and is parsed as the first day of that month. DateTime.Parse
            // throws if the value fits neither form.
            if (m_initParm.DealYearMonth == string.Empty)
            {
                this.cmbDateKind.SelectedIndex = selIdx;
                this.btnDate.Content = DateTime.Today.ToString("yyyy-MM");
                this.dtpDate.ToDay();
            }
            else
            {
                if (m_initParm.DealYearMonth.Length == 10)  // yyyy-MM-dd 형식인지 체크
                {
                    this.cmbDateKind.SelectedIndex = 1;
                    this.btnDate.Content = m_initParm.DealYearMonth.Substring(0, 7);
                    this.dtpDate.DateTime = DateTime.Parse(m_initParm.DealYearMonth);
                }
                else
                {
                    this.cmbDateKind.SelectedIndex = 0;
                    this.btnDate.Content = m_initParm.DealYearMonth;
                    this.dtpDate.DateTime = DateTime.Parse(m_initParm.DealYearMonth + "-01");
                }
            }

            // The customer finder is limited to the panel's mode and, with the office add-on, to
            // the selected office. It also allows adding a new customer.
            CustomersFindWindow.Params fp = new CustomersFindWindow.Params("");
            fp.BizMode = m_bizMode;
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                fp.Ocode = (int)this.cmbOffice.SelectedValue;
            }
            fp.IsAllowAddNew = true;
            this.fbCustomer.Parms = fp;
            // A customer code of 0 means no customer was passed in, so the finder stays empty.
            if (m_initParm.CustomerCode != 0)
            {
                this.fbCustomer.SetTextCode(m_initParm.CustomerCode, m_initParm.CustomerName);
            }

            //현장 제외
            if (!GVar.ConfigDB.AddonProjectManage)
            {
                pnlProject.Visibility = Visibility.Collapsed;
            }
            else
            {
                // The project finder requires a customer. When one is already set, its code is
                // passed in, with 0 used if the code does not parse.
                ProjectFindWindow.Params pp = new ProjectFindWindow.Params("");
                pp.IsMustCustomerSearch = true;
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    pp.Ocode = (int)this.cmbOffice.SelectedValue;
                }
                this.fbProject.Parms = pp;
                if (fbCustomer.Code != string.Empty)
                {
                    ((ProjectFindWindow.Params)this.fbProject.Parms).CCode = this.fbCustomer.GetCodeToInt(0);
                }
            }

            // This hides the accounting button by the DB license. The IsAcntLicensed block near
            // the end runs later and sets this button's visibility again.
            if ( !GVar.License.IsAcntDbLicensed)
            {
                btnSaleToAcnt.Visibility = Visibility.Collapsed;
            }

            if (GVar.ConfigDB.AddonToolSmart)
            {
                btnCopy.Visibility = Visibility.Collapsed;
                btnProdFilter.Visibility = Visibility.Collapsed;
            }

            // Slip search is available only with this authority. Both branches set IsEnabled
            // explicitly.
            if (!GVar.Auth.CheckAuth("BuySaleSearchSlip", AuthorityType.VIEW_OR_USE, false, true, false))
            {
                this.btnFind.IsEnabled = false;
            }
            else
            {
                this.btnFind.IsEnabled = true;
            }

            //---------------------------------
            // 입력모드로 결정
            EnabledCustomerInfo(false);
            // Grid setup and form config run after customer entry is disabled and before the
            // column hiding below, which acts on dataGrid1's columns.
            InitSpread();
            InitFormConfig();

            //판매가/매입가/이익률/평균원가/판매가2 ( 이 판매가2는 의료기핸드폰부품 이라는 업종인데 필요없을꺼 같아서 뺐습니다. ) 에 대한 권한 체크 및 컬럼에대한 체크설정
            if (!GVar.Auth.IsShowBuyPrice)
            {
                // In BUY mode, users who may not see buy prices lose the price and amount columns,
                // the balance display and any sum type other than 1, and they get a short floating
                // notice. In SALE mode the buy price, profit rate and cost columns are hidden
                // instead.
                if (m_bizMode == BizMode.BUY)
                {
                    dataGrid1.SetColumnHidden("price", true);
                    dataGrid1.SetColumnHidden("sup_amt", true);
                    dataGrid1.SetColumnHidden("vat", true);
                    dataGrid1.SetColumnHidden("dc", true);
                    dataGrid1.SetColumnHidden("tot_amt", true);
                    if (GVar.ConfigDB.AddonBoxPrice)
                    {
                        dataGrid1.SetColumnHidden("box_price", true);
                    }
                    if (this.cmbHideSumType.SelectedIndex != 1)
                    {
                        this.cmbHideSumType.SelectedIndex = 1;
                    }
                    this.cmbHideSumType.IsEnabled = false;
                    this.lblBalanceCaption.Visibility = Visibility.Hidden;
                    this.txtBalance.Visibility = Visibility.Hidden;
                    MjWpfForms.FloatMsg.Show(Properties.Resources.Str04213, this, false, 1000);
                }
                else
                {
                    dataGrid1.SetColumnHidden("buyprice", true);
                    dataGrid1.SetColumnHidden("buy_profit_rate", true);
                    dataGrid1.SetColumnHidden("cost_amt", true);
                    dataGrid1.SetColumnHidden("cost_self", true);
                }
            }

            if (!GVar.Auth.IsVisibleCustBuyInfo)
            {
                dataGrid1.SetColumnHidden("cust_buy_name", true);
            }

            #region 업체 공유시 영업소에서 매입/매출관리에서 결제 권한을 설정할수있다.
            // Without the office add-on, a preset customer is looked up by its integer code. If it
            // belongs to another office and is not marked as shared, payment is disabled for any
            // non-admin user. For admin, payment is disabled only when the database user is one of
            // the three names listed.
            if (!GVar.ConfigDB.AddonMarsaYn)
            {
                if (this.fbCustomer.Code != "")
                {
                    var custrow = GVar.Db.GetDataRow(string.Format("SELECT ocode, custshare FROM customers WHERE code = {0}", this.fbCustomer.GetCodeToInt(0)));
                    if (custrow != null && GVar.LoginUser.OfficeCode != int.Parse(custrow["ocode"].ToString()) && (bool)custrow["custshare"] == false)
                    {
                        if (GVar.LoginUser.UserID.ToLower() != "admin")
                        {
                            this.btnPay.IsEnabled = false;
                        }
                        else if (GVar.LoginUser.UserID.ToLower() == "admin")
                        {
                            if (GVar.Db.DbUser == "dbuser01" || GVar.Db.DbUser == "dbuser02" || GVar.Db.DbUser == "dbuser03")
                            {
                                this.btnPay.IsEnabled = false;
                            }
                        }
                    }
                }
            }
            #endregion
            
            // 회계 라이센스가 있고 권한이 있으면 ' 회계전송 ' 버튼을 보이게 함.
            if (GVar.License.IsAcntLicensed)
            {
                // When the accounting license is present, this authority check sets the button's
                // visibility last and overrides the earlier DB-license result.
                if (GVar.Auth.GetValue("AcntAddYn", AuthorityType.VIEW_OR_USE, false, true))
                {
                    this.btnSaleToAcnt.Visibility = Visibility.Visible;
                }
                else
                {
                    this.btnSaleToAcnt.Visibility = Visibility.Collapsed;
                }
            }

            // Reaching this point means every mode-specific setup succeeded, so Window_Loaded
            // keeps the panel open.
            return true;
        }
        #endregion
    }
}

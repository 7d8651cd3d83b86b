/*
 * Sets up and loads a sales POS window. The constructor creates the sale master and detail table
 * objects, loads the per-user form and grid settings and reads a permission for adding new
 * products. Window_Loaded then runs the common load check, fills the store-house and rack combos,
 * restores the window size and calls InitControls and RefreshDataTable. After that it applies
 * permission limits and start-up steps for the payment terminal. InitControls sets up the customer
 * finder and the grid and reads the base customer code, which InitBaseCustomer_View later shows or
 * asks the user to choose. A false result from the common check, InitControls or RefreshDataTable
 * closes the window and stops loading.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Interop;
using System.Windows.Forms;                 //SaveFileDialog 등 윈폼참조
using System.ComponentModel;                //canceldloaded
using System.Data;
using System.Net.Sockets;
using MjLib;
using MjWpfControls;
using MjWpfForms.ZipCode;                    //우편번호 검색
using DevExpress.Xpf.Core;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using DevExpress.Xpf.Grid;
using OpenNETCF.Desktop.Communication;
using MjWpfForms;
using MjLib.Email;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace J3Main
{
    /// <summary>
    /// 매출POS 매출화면
    /// </summary>
    public partial class PosWindow : Window
    {
        #region 전역변수
        /// <summary>
        /// Readonly, so only the constructor can set these; it assigns the sale master and sale
        /// detail table names.
        /// </summary>
        readonly string MST_TABLE_NAME;
        readonly string DET_TABLE_NAME;

        private SaleMstTable m_dbMst;
        private SaleDetTable m_dbDet;

        private DataTable m_dtTableMst;

        private DataTable m_dtTableDet;

        private DataRow m_dtRowMst;

        private DataRow m_dtRowCust;

        private DataRow m_dtRowOffices;

        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;

        double[] m_total = new double[6];

        /// <summary>
        /// The constructor stores the requested master index here. Window_Loaded copies it aside
        /// and resets this to -1 before loading it through RefreshDataTable.
        /// </summary>
        public int MasterIndex { get; private set; }

        private bool m_isNewMaster = false;

        private bool m_isRefreshMaster = false;

        private bool m_isRefreshEmptyChecker = false;

        private string m_sMidx;

        /// <summary>
        /// Set in the constructor right after InitializeComponent, so these hold the size from the
        /// window markup before any maximize or resize.
        /// </summary>
        private double orginalWidth;

        private double originalHeight;

        private ScaleTransform m_scale = new ScaleTransform();

        private DataTable m_prodFindedTable = null;

        private int m_iReceiveType;

        private bool m_isClosedData;

        private bool m_bRecved;

        private int m_iRecvState;

        private bool m_bSplitPrice = false;

        private bool m_bPointUseYn = false;

        private int m_iPointIndex = 0;

        /// <summary>
        /// Base customer code as text; an empty value makes InitBaseCustomer_View prompt the user
        /// to choose one.
        /// </summary>
        private string m_sBaseCcode;

        private string m_sCurrentCcode;

        private bool m_bStoreHousesSaveYn = false;

        private int m_iPosCloseType = 0;

        private int m_itaxIssuedType;

        private bool m_DcFieldUse = false;

        private int m_iInputPath = 10; //2:입력기, 3:보류K

        private PosViewWindow m_WinView;

        /// <summary>
        /// Sized to 27 entries in the constructor.
        /// </summary>
        private string[] m_sHotKey;

        private bool m_bHotKeyYn = false;

        //납품처 추가 신규
        private bool m_bCredit = false;

        private bool bSortChanged = false;

        #region 함수키 사용을 위한 핫키 함수 4개(카드결제, 현금결제, 전체삭제, 신규전표)
        private bool bHotKeyUseYn = false;
        private int mIBeforeMast = -1;
        private int mIBeforeReceiptType = -1;
        #endregion

        #region 생산이력
        private string m_sProdUuid;
        #endregion
        #region 전표 UUID
        private bool m_bRackSaveYn;
        private double m_dScalePrice;
        /// <summary>
        /// Built from the folder the application started from, plus a relative images folder.
        /// </summary>
        private string m_Path_Logo = System.Windows.Forms.Application.StartupPath +
                                       "/Images/포스사용자로고이미지";

        //생협정보 구분
        private bool m_bUseProject = false;

        //오피스관련
        bool m_bIsOfficeCustomerBalanceShow;
        /// <summary>
        /// When the AddonUniqueSilver option is on, the constructor sets this to the login user's
        /// office code. InitBaseCustomer_View replaces it with the base customer's office code.
        /// </summary>
        int m_iOcode;
        //거래처변경시 오피스 코드를 가지고 있는다.
        //POS창에서 거래처 코드변경시 자동으로 원래오피스 코드로 돌아가지 않도록 한다.

        private bool m_bIsFirstCursorCustomer = false;

        private bool m_bIsTaxRefundState;

        private double m_dReturnPrice;

        private bool m_bIsAllowProdAddNew = true;

        string tb_url = "http://127.0.0.1:8090/";
        string cb = "callback=jsonp12345678983543342";

        string m_sPassPortNumber = "";
        string m_sPassPortCountry = "";
        string m_sPassPortName = "";

        /// <summary>
        /// 면세품목과 과세품목 합계 금액의 배열
        /// </summary>
        double[] m_dTaxPriceTotalList = new double[2];
        #endregion

        #region 택스리펀드
        private DataTable m_dtOfficeTaxRefund;

        string m_taxRefund_AgreeNO = "";
        int m_taxRefund_Code = -1;
        #endregion

        private MjWpfForms.ProgressDialog progWin = null;

        //ojt 사용
        bool bInsertTable = false; //편집모드에서 행추가인지 판단하는 ToggleButton 변수

        //재고갱신여부
        /// <summary>
        /// 재고갱신여부 실시간으로 판단하고 갱신할수있는 클래스 List<string> , 호출은 함수이용하여 호출
        /// </summary>
        private List<string> m_ListLimitQtyCheckResult = new List<string>();

        private bool bGlobal;
        #endregion
        #region 창이동 Override
        /// <summary>
        /// Standard Win32 message values: WM_SYSCOMMAND (0x0112), SC_MOVE (0xF010) and
        /// WM_NCLBUTTONDBLCLK (0x00A3), which is a double-click in the title-bar area.
        /// </summary>
        const int WM_SYSCOMMAND = 274;
        const int SC_MOVE = 61456;
        const int WM_NCLBUTTONDBLCLK = 163;



        #endregion
        /// <summary>
        /// 매출 POS 매출화면
        /// </summary>
        public PosWindow(int _masterIndex)
        {
            // Must run before Width and Height are read below, so that the size set in the markup
            // is the one captured.
            InitializeComponent();

            MasterIndex = _masterIndex;
            m_isClosedData = false;
            m_itaxIssuedType = 0;
            m_iReceiveType = 0;

            MST_TABLE_NAME = "sale_m";
            DET_TABLE_NAME = "sale_d";

            m_dbMst = new SaleMstTable(GVar.Db, BizMode.SALE);
            m_dbDet = new SaleDetTable(GVar.Db, BizMode.SALE);

            // The form settings are keyed by the runtime class name. The grid settings are keyed
            // by the form settings' ID, so the form settings must be loaded first.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_sBaseCcode = "";

            orginalWidth = this.Width;
            originalHeight = this.Height;
            //this is just initializing
            m_sHotKey = new string[27];
            m_bHotKeyYn = false;

            //오피스용
            if (GVar.ConfigDB.AddonUniqueSilver)
            {
                m_iOcode = GVar.LoginUser.OfficeCode;
            }

            // The result of the permission check decides the flag in both branches, so its default
            // value of true never survives the constructor.
            if (GVar.Auth.CheckAuth("SaleSaveUC_AllowProdAddNew", BizMode.SALE.ToString(), AuthorityType.VIEW_OR_USE, true, true))
            {
                m_bIsAllowProdAddNew = true;
            }
            else
            {
                m_bIsAllowProdAddNew = false;
            }
        }

        #region 포스화면

        /// <summary>
        /// 윈도우 로드된 직후
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load check fails, the window closes and none of the setup below runs.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            if (Properties.Settings.Default.POS_PosDisplay)
            {
                PosViewDisPlay();
            }

            m_bStoreHousesSaveYn = false;
            m_bRackSaveYn = false;

            // Stock and point fields start at zero in both the visible box and its hidden password
            // box. PosViewSync sends the point value to slot 7 of the customer view.
            txtStock.Text = "0";
            txtStockBack.Password = "0";

            txtPoint.Text = "0";
            PosViewSync(7, "0");
            txtPointBack.Password = "0";

            m_bPointUseYn = GVar.ConfigDB.AddonPointManage;

            //창고
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""),
                FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);


            // With WMS on, the rack dock takes the place of the phone dock, and the rack combo
            // lists the racks for the login user's store house.
            if (GVar.ConfigDB.AddonWms)
            {
                dck_Rack.Visibility = Visibility.Visible;
                dck_Tel.Visibility = Visibility.Collapsed;

                FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(GVar.LoginUser.StoreHouseCode),
                    FillComboBoxUtil.TopItemType.NONE);
            }


            // For admins the flag is true only when OptFixUserStore is on and OptFixUserStoreAdmin
            // is off; for other users it equals OptFixUserStore. For example, a non-admin with
            // OptFixUserStore on gets true, and an admin with both options on gets false.
            bool canChangeHouse = false;
            if (GVar.LoginUser.IsAdmin || GVar.LoginUser.IsAdminOrOfficeAdmin)
            {
                if (GVar.ConfigDB.OptFixUserStore && !GVar.ConfigDB.OptFixUserStoreAdmin)
                    canChangeHouse = true;
            }
            else
            {
                canChangeHouse = GVar.ConfigDB.OptFixUserStore;
            }
            // A true flag disables the store-house combo, and also the rack combo under WMS; a
            // false flag enables them.
            if (canChangeHouse)
            {
                cmbStoreHouses.IsEnabled = false;

                if (GVar.ConfigDB.AddonWms)
                {
                    cmbRack.IsEnabled = false;
                }
            }
            else
            {
                cmbStoreHouses.IsEnabled = true;
                if (GVar.ConfigDB.AddonWms)
                {
                    cmbRack.IsEnabled = true;
                }
            }

            // Restores the saved maximized state. When the window is maximized, ChangeSize is then
            // given the current actual size.
            if (m_cfgForm.GetValue("WindowState", "") == "Maximized")
            {
                WindowState = WindowState.Maximized;
            }

            if (WindowState == WindowState.Maximized)
            {
                ChangeSize(ActualWidth,
                            ActualHeight);
            }

            // Subscribed only after the initial sizing above, and before controls and data are
            // loaded.
            this.SizeChanged += Window_SizeChanged;
            if (!InitControls())
            {
                Close();
                return;
            }

            // The requested index is kept in midx because MasterIndex is reset to -1 before
            // RefreshDataTable(midx) loads it.
            int midx = MasterIndex;
            MasterIndex = -1;
            if (!RefreshDataTable(midx))
            {
                Close();
                return;
            }

            //워크쉡 시작하기
            InitWorkShift();

            // The cursor starts in the customer finder or in the product input box, depending on
            // m_bIsFirstCursorCustomer.
            if (m_bIsFirstCursorCustomer)
            {
                fbCustomer.Focus();
            }
            else
            {
                txtInput.Focus();
            }
            LoadHotKey();


            //디자인 초기 셋팅
            SetFormStyle();

            // The customer finder is disabled when the smart-tool add-on and the customer search
            // limit are both on.
            if (GVar.ConfigDB.AddonToolSmart && GVar.Auth.CustomerSearchLimit)
            {
                fbCustomer.IsEnabled = false;
            }

            if (Properties.Settings.Default.BScaleBarcode)
            {
                Title += Properties.Resources.Str06927;
            }

            SetGlobalMode();

            //니스본을 처음구동하면 6074에러나는 버그 있음. 그래서 니스본을 다시 구동하도록
            if (Properties.Settings.Default.POS_Van == 6)
            {
                ModNice_Dongle.RESTART();
            }

            //kis과 이지콜 표준포스연동프로그램에서는 전표단말기 번호를 사용하지 않기에 처리 X
            if (Properties.Settings.Default.POS_Van == 1 && Properties.Settings.Default.POS_TerminalNo != "" && Properties.Settings.Default.POS_KSNETRequestYN)
            {
                // Builds a key from the terminal number, left-padded with spaces to 10 characters,
                // then "/", then the office business number with hyphens removed. For example,
                // terminal "1234" and number "123-45-67890" give "      1234/1234567890". If the
                // stored request value differs, the office information is requested again, and a
                // failure shows the returned error text.
                String sCompNo = string.Empty;
                sCompNo = GVar.Db.ExecuteScalar("SELECT comp_sn FROM offices WHERE code = " + GVar.LoginUser.OfficeCode, false);
                sCompNo = sCompNo.Replace("-", "");

                if (Properties.Settings.Default.POS_KSNETRequest != Properties.Settings.Default.POS_TerminalNo.PadLeft(10, ' ') + "/" + sCompNo)
                {
                    //오피스정보 요청
                    string errorMsg = string.Empty;
                    if (!ModVan.VanOfficeNoRequest(false, ref errorMsg))
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str09127 + "\n\n" + errorMsg, GMod.GetApplicationProductName());
                    }
                }
            }


            //택스리펀드 사용시 이지카드가 실행중이 아니면 실행한다.
            if (GVar.ConfigDB.AddonTaxRefund && Properties.Settings.Default.POS_Van == 3 && !UsedEasyCard())
            {
                System.Diagnostics.Process.Start(@"C:\kicc\EasyCardK\EzStart.exe");
            }

            // The limit flags turn off the date checkbox and the new-sale buttons. The cash
            // button's enabled state follows PosMoneyYn directly.
            if (GVar.Auth.PosDataChangeLimit)
            {
                chkDate.IsEnabled = false;
            }

            if (GVar.Auth.PosNewSaleLimit)
            {
                btnNewSale.IsEnabled = false;
                btnNewSale_BestPay.IsEnabled = false;
            }

            btnPosMoney.IsEnabled = GVar.Auth.PosMoneyYn;

            // m_bUseProject is set only for the two database user names listed here.
            if (GVar.Db.DbUser.Equals("project_user_a") || GVar.Db.DbUser.Equals("project_user_b"))
            {
                m_bUseProject = true;
            }


            // In project mode, the customer title labels are hidden. The project finder may add
            // new entries, requires a customer search and is given the current customer code. In
            // other modes the project controls are hidden.
            if (GVar.ConfigDB.AddonProjectManage && m_bUseProject)
            {
                LabelCustTitle.Visibility = System.Windows.Visibility.Collapsed;
                LabelCustTitle2.Visibility = System.Windows.Visibility.Collapsed;

                ProjectFindWindow.Params parms = new ProjectFindWindow.Params("");
                parms.IsAllowAddNew = true;
                parms.IsMustCustomerSearch = true;

                parms.CCode = fbCustomer.GetCodeToInt();
                fbProject.Parms = parms;
            }
            else
            {
                cmbCustProject.Visibility = System.Windows.Visibility.Collapsed;
                fbProject.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Returns true when at least one process with the name below is running, and false when
        /// none is.
        /// </summary>
        private bool UsedTheBestPayPos()
        {
            if (System.Diagnostics.Process.GetProcessesByName("VtrApp").Length < 1)
            {
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// If no server process with the name below is running, the executable is started through
        /// the shell with the "runas" verb, which asks for elevation. A Win32Exception, such as a
        /// declined elevation prompt, makes the result false. The result is true when the process
        /// is already running or starts without that exception.
        /// </summary>
        private bool UsedTheBestPayPosLocalServer()
        {
            bool result = true;
            if (System.Diagnostics.Process.GetProcessesByName("VtrRestServer").Length < 1)
            {
                System.Diagnostics.ProcessStartInfo proc = new System.Diagnostics.ProcessStartInfo
                {
                    FileName = @"C:\Hanuriit\VtrRestServer.exe",
                    Verb = "runas",
                    UseShellExecute = true
                };
                try
                {
                    System.Diagnostics.Process.Start(proc);
                }
                catch (Exception e) when (e is System.ComponentModel.Win32Exception)
                {
                    Console.WriteLine("관리자 권한 실행이 거부되었습니다.");
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// 컨트롤들 초기화
        /// </summary>
        private bool InitControls()
        {
            //거래처 검색창
            CustomersFindWindow.Params parms = new CustomersFindWindow.Params("");
            parms.IsAllowAddNew = true;
            parms.BizMode = BizMode.SALE;
            fbCustomer.Parms = parms;

            InitSpread();

            //기본거래처 불러오기
            InitBaseCustomer();
            //기본 POS설정 불러오기
            InitFormConfig();

            return true;
        }

        /// <summary>
        /// 기본 거래처 불로오기
        /// </summary>
        private void InitBaseCustomer()
        {
            string ccode = "";
            //기본거래처 불러오기
            ccode = J3Main.DbObject.CustomersTable.GetPosBaseCCode();
            m_sBaseCcode = ccode;
            m_sCurrentCcode = ccode;
        }

        /// <summary>
        /// 기본거래처 화면에 표시
        /// </summary>
        private void InitBaseCustomer_View()
        {
            string ccode = "";

            if (m_sBaseCcode == "")
            {
                if (MsgBox.ShowYesNo(this, Properties.Resources.Str06928,
                    Properties.Resources.Str06932, false) == MessageBoxResult.Yes)
                {
                    ccode = BaseCustSearch();
                    if (ccode != "")
                    {
                        // The setting key ends in the office code, so each office keeps its own
                        // base customer; for office 3 the key is "POS_CCODE_3".
                        GMod.GetUserConfig("PosSetUpWindow", 1).SetValue("POS_CCODE_" + GVar.LoginUser.OfficeCode.ToString(), ccode);
                        GVar.ConfigDB.SetValue("POS_CCODE_" + GVar.LoginUser.OfficeCode.ToString(), ccode);
                    }
                }

                m_sBaseCcode = ccode;
                m_sCurrentCcode = ccode;

                // int.Parse is called only when the code is not empty. The code came from the
                // "code" column of the selected row.
                if (m_sBaseCcode != "")
                {
                    // The user option decides whether the finder shows the company name or its
                    // alias; if the option is unset, the default "False" selects the alias.
                    if (bool.Parse(GMod.GetUserConfig("CustomersFindWindow", 1).GetValue("거래처검색_상호명보기", false.ToString())))
                    {
                        fbCustomer.SetTextCode(m_sBaseCcode,
                            GVar.Db.ExecuteScalar("SELECT comp_name FROM customers WHERE code = " + int.Parse(m_sBaseCcode), false));
                    }
                    else
                    {
                        fbCustomer.SetTextCode(m_sBaseCcode,
                            GVar.Db.ExecuteScalar("SELECT comp_alias FROM customers WHERE code = " + int.Parse(m_sBaseCcode), false));
                    }

                    RefreshCustomerInfo(fbCustomer.GetCodeToInt());
                }
            }
            else
            {
                // Any exception here is caught and ignored, so the phone label and m_iOcode keep
                // their earlier values.
                try
                {
                    string tel;
                    tel = GVar.Db.ExecuteScalar(string.Format(@"SELECT c.telno FROM customers AS c WHERE c.code = {0}", GMod.ConvertToInt(m_sBaseCcode)), false);
                    if (!String.IsNullOrEmpty(tel))
                    {
                        LbTel.Content = tel;
                    }
                    else
                    {
                        LbTel.Content = "";
                    }
                    //사용자별 전표 넘버 차별화를 위해 OCODE 값을 수정
                    if (GVar.ConfigDB.AddonUniqueSilver)
                    {
                        m_iOcode = J3Main.DbObject.CustomersTable.GetOcode(GVar.Db, GMod.ConvertToInt(m_sBaseCcode));
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// 기본 거래처 검색창
        /// </summary>
        /// <returns></returns>
        private string BaseCustSearch()
        {
            string ccode = "";

            J3Main.DbObject.CustomersTable.DataFind dataFind = new J3Main.DbObject.CustomersTable.DataFind();
            CustomersFindWindow.Params parms = new CustomersFindWindow.Params(string.Empty);
            parms.IsAllowAddNew = true;
            parms.Ocode = GVar.LoginUser.OfficeCode;
            parms.BizMode = BizMode.SALE;
            parms.IsAllowAddNew = true;

            DataRow dtRow = TableBase.ShowFindWindow(dataFind, parms, Window.GetWindow(this));

            if (dtRow != null)
            {
                ccode = dtRow["code"].ToString();
            }

            return ccode;
        }

        #endregion
    }
}

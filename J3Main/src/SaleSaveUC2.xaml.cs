/*
 * Code-behind for a ledger-style screen that records either purchases or sales, depending on the
 * BizMode passed to the constructor. The constructor picks the master, detail and payment table
 * names, the lock mode and the config keys for that mode, then turns on optional features from the
 * ConfigDB add-on flags and the database user name. Window_Loaded then runs the setup steps in a
 * fixed order and closes the screen if any of them fails. The static SendDataChangedMsg finds an
 * open instance by its panel tag and sets its NeedRefreshState.
 */
#region

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using DevExpress.Xpf.Grid;
using MjLib;
using J3Main.BaseClasses;
using J3Main.DbObject;
using DevExpress.Xpf.Core;

#endregion

namespace J3Main
{
    /// <summary>
    ///     SaleUC2.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleSaveUC2
    {
        #region MEMBER VARIABLES

        private int m_detailPanelTabIndex = -1;
        private GridLength m_oldGridLen = new GridLength(1d, GridUnitType.Star);
        /// <summary>
        /// Holds two flags, all false at construction.
        /// </summary>
        private bool[] m_isAsked = new bool[2];
        /// <summary>
        /// Single-element array whose element starts at -1.
        /// </summary>
        private int[] m_iTmpPcode = new int[] { -1 };
        private List<int> intermediate_list = new List<int>();
        private string m_iPercentPrice = string.Empty;
        private string m_getSerialNo = "";

        private string animal_sale_category = "0";
        private string animal_trace_id = string.Empty;
        private string animal_trace_pw = string.Empty;
        private string animal_autno_no = string.Empty;
        private string animal_farm_id_no = string.Empty;
        private string animal_office_comp_sn = string.Empty;
        public string Animal_No = string.Empty;
        public string Animal_buy_midx = string.Empty;
        public string Animal_buy_seq = string.Empty;

        public string sel_pname = "";
        public string Udi = string.Empty;
        private bool UdiUpdateMode = true;
        private int _lastFoundRowIndex = -1;

        public int SelectedOcodeToMstOcode { get; set; } = -1;

        private List<string> m_ListLimitQtyCheckResult = new List<string>();
        /// <summary>
        /// Grid field names listed in display order: name, the four quantity columns, price, supply
        /// amount, VAT, discount, total and tax type.
        /// </summary>
        private string[] m_checkSumViewUpdateFields = new string[] { "pname", "qty", "box_qty", "bowl_qty", "pce_qty", "price", "sup_amt", "vat", "dc", "tot_amt", "tax_type" };
        private string m_lastChkCurBoxQty = string.Empty;
        private bool m_bIsAllowProdAddNew = true;

        #endregion MEMBER VARIABLES

        private bool m_bHandleCmbVattype = true;

        #region CONSTRUCTORS

        /// <summary>
        /// Everything that depends on the mode is chosen here, so one class serves both the BUY
        /// screen and the SALE screen.
        /// </summary>
        public SaleSaveUC2(BizMode _bizMode)
        {
            InitializeComponent();
            m_isReadOnlyAuth = false;

            // Quantity columns are kept in this order: box, bowl, piece, then total qty.
            m_qtyColumns = new[] { col_box_qty, col_bowl_qty, col_pce_qty, col_qty };
            m_AddonColumns = new[] { col_serial, col_expiration_date };
            m_sPrevDate = DateTime.Today;
            m_iLastRefreshMidx = -1;

            m_bizMode = _bizMode;
            _ucBizMode = _bizMode;
            // Only BUY is tested for, so any other BizMode value gets the sale tables (sale_m,
            // sale_d, receive) and the SALE lock mode.
            if (m_bizMode == BizMode.BUY)
            {
                Title = "장부식 " + Properties.Resources.Str03537;
                // Name takes the mode's text, so a BUY instance is named "BUY".
                Name = BizMode.BUY.ToString();
                MST_TABLE_NAME = "buy_m";
                DET_TABLE_NAME = "buy_d";
                PAY_TABLE_NAME = "payment";
                m_ConfigKey1 = ("전거래수량입력_" + BizMode.BUY); // config key
                lblPreBalaCaption.Content = Properties.Resources.Str08002;
                m_dbLock = new CustomerLockTable(GVar.Db, LockMode.BUY);
                m_bOptLock = GVar.ConfigDB.OptCustLock_Buy;
            }
            else
            {
                Title = "장부식 " + Properties.Resources.Str03554;
                Name = BizMode.SALE.ToString();
                MST_TABLE_NAME = "sale_m";
                DET_TABLE_NAME = "sale_d";
                PAY_TABLE_NAME = "receive";
                m_ConfigKey1 = "전거래수량입력"; // config key
                m_dbLock = new CustomerLockTable(GVar.Db, LockMode.SALE);
                m_bOptLock = GVar.ConfigDB.OptCustLock_Sale;
            }

            // These must come after the branch above, because both table wrappers take m_bizMode.
            m_dbMst = new SaleMstTable(GVar.Db, m_bizMode);
            m_dbDet = new SaleDetTable(GVar.Db, m_bizMode);

            // The mode is part of each key, so buy and sale screens keep separate form and grid
            // settings; for example the grid key for a sale screen is "SaleSaveUC2_SALE".
            m_cfgForm = GMod.GetUserConfig("SaleSaveUC_" + (_bizMode.ToString()), 1);
            m_cfgGrid = GMod.GetUserGridConfig(GetType().Name + "_" + _bizMode);

            // Starts at 0; SendDataChangedMsg is the shown way to change this value from outside.
            NeedRefreshState = 0;

            // 웹링크연동해서 거래이력 및 직전거래정산서 보기 기능 추가
            if (GVar.ConfigDB.AddonWeblink)
            {
                ucSaleCustomerInfoPanel = new CallaVel.SaleCustomerInfoPanel(m_bizMode);
                rightPanel.Children.Add(ucSaleCustomerInfoPanel);
                rightPanel.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                btnAnimalTrace.Visibility = System.Windows.Visibility.Visible;
                m_dtTable_Err = null;
            }

            m_isFirstQuery = true;

            if (GVar.ConfigDB.AddonRenlevik)
            {
                m_modmdeq = ModRenlevik.Instance;
            }

            // Contains does a substring match, so any DB user name that includes one of these
            // three strings shows the label-print buttons.
            if (GVar.Db.DbUser.Contains("labeluser01") || GVar.Db.DbUser.Contains("labeluser02") || GVar.Db.DbUser.Contains("labeluser03"))
            {

                btnPrintLabel.Visibility = System.Windows.Visibility.Visible;
                btnPrintLabelSettings.Visibility = System.Windows.Visibility.Visible;
            }

            // CID 연동을 위한 기능 추가
            if (GVar.ConfigDB.AddonCID_DCS || (GVar.ConfigDB.AddonCID_Centrex && (GVar.Db.DbUser == "ciduser01" || GVar.Db.DbUser == "ciduser02")))
            {
                lblTelNo1.MouseLeftButtonDown += LabelClickToCall_MouseLeftButtonUp;
                lblTelNo1.Cursor = System.Windows.Input.Cursors.Hand;
                lblHpNo.MouseLeftButtonDown += LabelClickToCall_MouseLeftButtonUp;                
                lblHpNo.Cursor = System.Windows.Input.Cursors.Hand;
            }

            // With this add-on on, the office code is fixed to the logged-in user's office.
            if (GVar.ConfigDB.AddonUniqueSilver)
            {
                m_bUniqueYn = true;
                m_iOcode = GVar.LoginUser.OfficeCode;
            }

            m_dbProdXStore = new OfficeXProductXStorehouse(GVar.Db);

            // 창고소분류에 따른 위치조회
            if (GVar.Db.DbUser == "placeuser01" || GVar.Db.DbUser == "placeuser02")
            {
                m_bUseStoreHousePlace = true;
            }



            // The permission is read once here, when the screen is built, and kept in a field.
            m_bIsAllowProdAddNew = GVar.Auth.CheckAuth("SaleSaveUC_AllowProdAddNew", m_bizMode.ToString(), J3Main.DbObject.AuthorityType.VIEW_OR_USE, true, true, false);


            if (GVar.ConfigDB.AddonOneFood)
            {
                m_dbFee = new OfficeXProductFeeTable(GVar.Db);
            }


        }
        #endregion CONSTRUCTORS

        #region OTHER METHODS

        /// <summary>
        ///     외부에서 다른 화면 변경에 의한 자동갱신 목적으로 실행함
        /// </summary>
        public void SetArgs(Dictionary<string, object> args)
        {
            m_args = args;
        }

        /// <summary>
        /// 변경상태,데이터업데이트 메시지를 보내면 새로고침 됨.
        /// </summary>
        /// <param name="_bizMode"></param>
        /// <param name="_state"></param>
        public static void SendDataChangedMsg(BizMode _bizMode, int _state)
        {
            // Builds the tag from the type name and the mode, for example "SaleSaveUC2_SALE" or
            // "SaleSaveUC2_BUY". The cast returns null if the panel found is not a SaleSaveUC2.
            var panelName = $"{typeof(SaleSaveUC2).Name}_{_bizMode.ToString()}";
            var panel = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName(panelName, false) as SaleSaveUC2;

            // When no matching panel is open, the message is dropped and nothing else happens.
            if (panel == null)
            {
                return;
            }

            // This method only sets the flag and starts no refresh itself.
            panel.NeedRefreshState = _state;
        }

        #endregion OTHER METHODS



        /// <summary> Grid 안에 ColumnChooserControl가 들어 있으면 얻어옵니다. </summary>
        private ColumnChooserControl FindColumnChooserControl(DependencyObject parent)
        {
            // Walks the visual tree depth-first in child order and returns the first match. It
            // returns null if the subtree has none, or if it has not been built yet.
            int childrenCnt = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCnt; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                ColumnChooserControl control = child as ColumnChooserControl;

                if (control != null)
                {
                    return control;
                }
                else
                {
                    ColumnChooserControl allControl = FindColumnChooserControl(child);

                    if (allControl != null)
                    {
                        return allControl;
                    }
                }
            }

            return null;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Grid Control에 콜럼 셀렉터 가져와서 pname 콜럼 안보이도록 처리
            var colChooserControl = FindColumnChooserControl(dataGrid1);

            if (colChooserControl != null)
            {
                // Grid Control에 품목 콜럼을 가져와서 콜럼 셀렉터에 pname 콜럼을 감춥니다.
                var serialItem = dataGrid1.Columns["pname"];
                if (serialItem != null)
                {
                    colChooserControl.Columns.Remove(serialItem);
                }
            }

            // Makes sure m_initParm is set, so the MasterIdx and ActiveDetailSeq reads below work
            // when no parameters were supplied.
            if (m_initParm == null)
            {
                m_initParm = new Params();
            }
            // Each setup step that returns false closes the screen and stops here, so later steps
            // never run on a half-initialised form.
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }

            if (!InitControls())
            {
                Close();
                return;
            }

            InitCategory();



            // Loads the requested master record and detail row. If the load fails, the screen
            // closes instead of showing an empty form.
            if (!RefreshDataTable(m_initParm.MasterIdx, m_initParm.ActiveDetailSeq, -1))
            {
                Close();
                return;
            }

            SetDateDivision();
            // The expander state is read from the form config, with "False" passed as the default.
            // bool.Parse accepts only "true" or "false", in any letter case.
            expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", "False"));
            // Runs after the expander state has been set from config.
            ExpanderPannel();
            DataGridSorting();
        }
    }
}

/*
 * A POS payment dialog that takes a sale as cash or bankbook, as card or simple pay, or as
 * cash-receipt approval, depending on the CashPayType given to the constructor. Callers set public
 * members such as m_iCcode, m_bMisuSave, m_bComPlex, m_bCredit and m_isSimplePay between
 * construction and showing, because Window_Loaded reads them. Window_Loaded restores user
 * settings, loads the sale and receipt tables, shows the group for the pay type and adds a fresh
 * row. It attaches the van radio handlers only after restoring their saved state.
 * Window_PreviewKeyDown maps F5–F7 to buttons and swallows card-approve keystrokes while an
 * approval is busy; Window_Closing stops the rearm timer and detaches handlers.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using MjWpfControls;
using MjWpfForms;
using MjLib;
using System.Data.SqlClient;
using J3Main.Modules;
using System.Net.Sockets;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Caching;
using FluentFTP;
using Newtonsoft.Json;
using J3Main.DbObject;
using J3Main.UserControls;
using NAudio.Wave;
using ZXing.QrCode.Internal;
using System.Drawing.Imaging;
using static J3Main.DbObject.CustomersTable;

namespace J3Main
{
    public partial class PosCashPayWindow : Window
    {
        /// <summary>
        /// Built over GVar.Db in the constructor; Window_Loaded asks it for a new row in m_dtTable.
        /// </summary>
        private J3Main.DbObject.RecvPayTable m_dbObject = null;
        /// <summary>
        /// Receives one new row in Window_Loaded, which is then marked unchanged with
        /// AcceptChanges.
        /// </summary>
        private System.Data.DataTable m_dtTable = null;
        /// <summary>
        /// Per-window user settings keyed by this class's type name; stores the rdoVan1/rdoVan2
        /// choice and the change-money edit flag between sessions.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm = null;

        private System.Data.DataTable m_dtTableSale = null;
        private System.Data.DataTable m_dtTableReceipt = null;
        /// <summary>
        /// Fixed at construction; decides which groups are visible, which control gets focus, and
        /// what F5–F7 do.
        /// </summary>
        private CashPayType m_CashPayType;

        private bool m_bCalc = false;
        /// <summary>
        /// While true, F7, or Enter/Space with focus in the card approve button, is swallowed by
        /// Window_PreviewKeyDown before the key switch runs.
        /// </summary>
        private bool m_isCardApproveProcessing;
        /// <summary>
        /// Has the same effect as m_isCardApproveProcessing on approval keystrokes: while set, they
        /// are swallowed instead of reaching btnApprove_Card.
        /// </summary>
        private bool m_cardApproveWaitForFreshInput;
        /// <summary>
        /// Stopped, and its Tick handler removed, in Window_Closing when it exists.
        /// </summary>
        private DispatcherTimer m_cardApproveRearmTimer;
        /// <summary>
        /// Set to DateTime.UtcNow on every approval keystroke that is swallowed while approval is
        /// busy, waiting, or auto-repeating.
        /// </summary>
        private DateTime m_cardApproveLastInputUtc = DateTime.MinValue;
        private bool m_cardApproveIdleCheckQueued;
        /// <summary>
        /// Starts at -1; Window_Loaded loads data by this index unless m_bMisuSave is set, in which
        /// case m_iCcode is used instead.
        /// </summary>
        public int ResultMasterIdx { get; set; }
        bool m_bTaxYn = true;
        /// <summary>
        /// Filled from PointEditTable.GetPointType for m_iCcode only when point management is on,
        /// otherwise 0.
        /// </summary>
        int m_iPointIndex = 0;
        bool m_bPointUseYn = false;
        public string m_sTaxRefundPrice { get; set; } = "0";
        /// <summary>
        /// Holds two totals, both starting at zero.
        /// </summary>
        public double[] m_dTaxPriceTotalList { get; set; } = new double[2] { 0.0, 0.0 };
        /// <summary>
        /// Composite format string chosen from OptAmtDecNum; stays null when that setting is
        /// outside 0–4.
        /// </summary>
        string m_decimal = null;
        public string m_sTaxRefund_Name { get; set; } = "";
        public string m_sTaxRefund_PassPort { get; set; } = "";
        public string m_sTaxRefund_Country { get; set; } = "";
        double m_dNoTax = 0;
        double m_dPVat = 0;
        /// <summary>
        /// True unless the stored POS_할인금액계산 value is exactly "False"; a missing key defaults to
        /// "False".
        /// </summary>
        bool m_bAutoDc = false;
        string tb_url = "http://127.0.0.1:8090/";
        string cb = "callback=jsonp12345678983543342";
        /// <summary>
        /// False at the start of Window_Loaded and set true only after the receipt type combobox
        /// has been filled and its selection restored.
        /// </summary>
        bool m_bPassSetting = false;
        int m_iPayType = 1;
        public string m_sProdList { get; set; } = "";
        public string m_sProdListTotal { get; set; } = "";
        public bool m_bMisuSave { get; set; }
        /// <summary>
        /// Customer code, -1 by default; used for the point type, as the load index in misu mode,
        /// for customer info and for the office code lookup.
        /// </summary>
        public int m_iCcode { get; set; }
        public bool m_bComPlex { get; set; }
        public bool m_bCredit { get; set; }
        public int m_ProjectCode { get; set; }
        public bool m_bUseTRS { get; set; }
        public int m_taxRefund_Code = -1;
        double m_fPreUsePoint = 0;
        public bool m_bIsCheckRdo1 = false;
        public bool m_bIsCheckRdo2 = false;
        bool m_isEditChangeMoney = false;
        DataRow m_dtRowCust;
        /// <summary>
        /// Loaded only when the UniqueSilver addon is on; otherwise it stays 0.
        /// </summary>
        int m_iOcode = 0;
        private string m_taxRefund_AgreeNO = "";
        public bool m_bTaxRefundResult = true;
        public bool? m_bTaxTRS = false;
        public bool m_isFirstRefundComplex { get; set; }
        bool m_isTaxRefund = false;
        public bool m_isSimplePay { get; set; }
        bool _bSelectionChanged;
        int _iSelectReceiptType;
        #region 생성자

        public PosCashPayWindow(CashPayType _CashPayType)
        {
            // Runs first so the named XAML controls exist before any later code touches them.
            this.InitializeComponent();           

            m_CashPayType = _CashPayType;
            
            // 업무 초기화...
            m_dbObject = new J3Main.DbObject.RecvPayTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);

            ResultMasterIdx = -1;
            m_iCcode = -1;
            m_bTaxYn = true;
            m_bMisuSave = false;
            m_bCalc = false;

            m_bComPlex = false;

            m_dNoTax = 0;
            m_dPVat = 0;
            m_bCredit = false;

            // Picks the amount format from the configured decimal count; for example, with 1 the
            // string is "{0:#,##0.0}", so 1234.56 shows as "1,234.6".
            switch (GVar.ConfigDB.OptAmtDecNum)
            {
                case 0:
                    m_decimal = "{0:#,##0}";
                    break;
                case 1:
                    m_decimal = "{0:#,##0.0}";
                    break;
                case 2:
                    m_decimal = "{0:#,##0.#0}";
                    break;
                case 3:
                    m_decimal = "{0:#,##0.##0}";
                    break;
                case 4:
                    m_decimal = "{0:#,##0.###0}";
                    break;
            }
        }

        #endregion //생성자

        #region Methods

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            int iMIdx = -1;
            // The shared load step may refuse the window, and the window then closes before any
            // state is touched.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close(); return;
            }

            m_iPayType = 1;
            m_bPassSetting = false;

            DevExpress.Xpf.Core.ThemeManager.SetThemeName(fbCRCard, "Default");
            DevExpress.Xpf.Core.ThemeManager.SetThemeName(fbBankbook, "Default");
            

            //적립금
            m_bPointUseYn = GVar.ConfigDB.AddonPointManage; //적립금사용
            // The point type is queried only with the point addon on; m_iCcode must already be set
            // by the caller at this point.
            if (m_bPointUseYn == true)
                m_iPointIndex = J3Main.DbObject.PointEditTable.GetPointType(GVar.Db, m_iCcode);
            else
                m_iPointIndex = 0;

            cmbCardDiv.SelectedIndex = 0;
            // In misu (credit save) mode the data is loaded by the customer code rather than by
            // the sale master index.
            if (m_bMisuSave == true)
                iMIdx = m_iCcode;
            else
                iMIdx = this.ResultMasterIdx;

            // The credit button is hidden when paying on credit, in complex payment, or in misu
            // mode; a credit limit permission further disables it.
            if (m_bCredit == true)
            {
                btnCredit.Visibility = Visibility.Collapsed;
            }
            else // 일반적인 결제방법
            {
                if (m_bComPlex == true)
                {
                    // 복합결제 = 외상결제가 보이지 않도록
                    btnCredit.Visibility = Visibility.Collapsed;
                }
                else
                {
                    // 외상방식으로 바뀌면 콤플렉스 방식말고는 외상결제 못하게끔.
                    if (m_bMisuSave == true)
                        btnCredit.Visibility = Visibility.Collapsed;
                }
            }

            if (GVar.Auth.PosCreditLimit)
            {
                btnCredit.IsEnabled = false;
            }

            FillComboBoxUtil.Fill(cmbReceiptType, J3Main.DbObject.ReceiptTable.GetFillComboBoxData2(),
                    FillComboBoxUtil.TopItemType.NONE, null);
            // Card payments keep their own receipt format setting. If the stored value matches no
            // combobox item, SelectedValue stays null, so the setting is reset to "1" and applied
            // again.
            if (m_CashPayType == CashPayType.CARD)
            {
                cmbReceiptType.SelectedValue = GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_영수증양식_CARD", "1");

                if (cmbReceiptType.SelectedValue == null)
                {
                    GMod.GetUserConfig("PosSetUpWindow").SetValue("POS_영수증양식_CARD", "1");
                    cmbReceiptType.SelectedValue = GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_영수증양식_CARD", "1");
                }
            }
            else
            {
                cmbReceiptType.SelectedValue = GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_영수증양식", "1");

                if (cmbReceiptType.SelectedValue == null)
                {
                    GMod.GetUserConfig("PosSetUpWindow").SetValue("POS_영수증양식", "1");
                    cmbReceiptType.SelectedValue = GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_영수증양식", "1");
                }
            }

            m_bPassSetting = true;

            SetNoticeState();

            // Compared against the text "False", so any other stored value enables automatic
            // discount calculation.
            if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_할인금액계산", false.ToString()) == false.ToString())
            {
                m_bAutoDc = false;
            }
            else
            {
                m_bAutoDc = true;
            }

            // Only the exact text "True" checks the ask-print-count box; anything else leaves it
            // unchecked.
            if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_인쇄매수매번묻기", false.ToString()) == true.ToString())
            {
                chkReceiptNumAskYn_Pay.IsChecked = true;
            }
            else
            {
                chkReceiptNumAskYn_Pay.IsChecked = false;
            }

            if (m_CashPayType == CashPayType.CARD)
            {
                ChkOpenCD_Pay.Visibility = Visibility.Collapsed;
            }
            if (!Properties.Settings.Default.POS_OpenCD_Auto)
            {
                ChkOpenCD_Pay.IsChecked = false;
            }
            else
            {
                ChkOpenCD_Pay.IsChecked = true;
            }


            // Every amount box uses the same configured decimal count, so entered values round the
            // same way as the m_decimal display format.
            txtTot.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtCashReceipt.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtDc.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtChange.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtApprove.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtCashTax.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;

            txtCardReceipt.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtCardApprove.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtCardTax.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtDcCard.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtAmount.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;

            // The print port selector needs both the multi-port setting and the Zalletra563 addon.
            if (Properties.Settings.Default.POS_OpenMultiPort && GVar.ConfigDB.AddonZalletra563Yn )
            {
                printPort.Visibility = Visibility.Visible;
                printPortSel.Visibility = Visibility.Visible;
            }
            else
            {
                printPort.Visibility = Visibility.Collapsed;
                printPortSel.Visibility = Visibility.Collapsed;
            }

            if (m_isSimplePay)
            {
                ImgCard.Source = new BitmapImage(new Uri("/Images/thebestpay/POS_간편결제아이콘.png", UriKind.Relative));
                lbCard.Content = "간편결제";
            }
            
            // Sale and receipt data must load before the groups are arranged; on failure the
            // window closes.
            if (LoadDataTable(iMIdx) == false)
            {
                this.Close(); return;
            }
            switch (m_CashPayType)
            {
                case CashPayType.CASH:
                    this.Title = this.Title + " - 『현금/통장』";
                    Grp_Cash.Visibility = Visibility.Visible;
                    Grp_CashReceipt.Visibility = Visibility.Visible;
                    Grp_Card.Visibility = Visibility.Collapsed;
                    txtCashReceipt.IsEnabled = false;
                    Grp_Bankbook.Visibility = Visibility.Visible;
                    break;
                case CashPayType.CARD:
                    if (m_isSimplePay)
                    {
                        this.Title = this.Title + " - 『간편결제』";
                    }
                    else if (Properties.Settings.Default.POS_Van == 11)
                    {
                        this.Title = this.Title + " - 『카드/간편결제』";
                    }
                    else
                    {
                        this.Title = this.Title + " - 『카드』";
                    }
                    Grp_Cash.Visibility = Visibility.Collapsed;
                    Grp_CashReceipt.Visibility = Visibility.Collapsed;
                    Grp_Card.Visibility = Visibility.Visible;

                    if (Properties.Settings.Default.POS_Van == 11)
                    {
                        Grp_Card.Header = "카드/간편결제";
                    }
                    // The card lookup is limited to the login office and sale mode, and allows
                    // adding a new card from the picker.
                    CreditCardFindWindow.Params p = new CreditCardFindWindow.Params(string.Empty);
                    p.Ocode = GVar.LoginUser.OfficeCode;
                    p.BizMode = BizMode.SALE;
                    p.IsAllowAddNew = true;
                    fbCRCard.Parms = p;


                    txtCashReceipt.IsEnabled = true;
                    break;
                case CashPayType.RECEIPT:
                    this.Title = this.Title + " - 『현금 영수증 승인』";
                    Grp_Cash.Visibility = Visibility.Collapsed;
                    Grp_CashReceipt.Visibility = Visibility.Visible;
                    Grp_Card.Visibility = Visibility.Collapsed;
                    txtCashReceipt.IsEnabled = false;
                    Grp_Bankbook.Visibility = Visibility.Visible;
                    break;
            }


            // Creates the working row and accepts it, so the new row starts in the Unchanged
            // state.
            m_dbObject.GetNewRow(m_dtTable);
            m_dtTable.Rows[0].AcceptChanges();

            if (RefreshData() == false)
            {
                this.Close(); return;
            }



            // Without the outside lock, the saved van choice is restored first and then overridden
            // by the default approval method when that option is on: 0 selects rdoVan1, 1 selects
            // rdoVan2, and any other value leaves both unchecked.
            if (Properties.Settings.Default.POS_OutsideLock == false)
            {
                if (m_cfgForm.GetValue("rdoVan1", false.ToString()) == true.ToString())
                {
                    rdoVan1.IsChecked = true;
                }
                if (m_cfgForm.GetValue("rdoVan2", false.ToString()) == true.ToString())
                {
                    rdoVan2.IsChecked = true;
                }

                if (bool.Parse(GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_카드결제_승인방식_기본값_사용여부", false.ToString())))
                {
                    Int32 iValue = GMod.ConvertToInt(GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_카드결제_승인방식_기본값", "0"));

                    rdoVan1.IsChecked = (iValue == 0);
                    rdoVan2.IsChecked = (iValue == 1);
                }
            }
            else
            {
                // The outside lock forces the first approval method and saves that choice, so the
                // next load restores the same state.
                rdoVan2.IsEnabled = false;
                rdoVan1.IsChecked = true;
                m_cfgForm.SetValue("rdoVan1", "True");
                m_cfgForm.SetValue("rdoVan2", "False");
            }

            // Van 14 runs after the lock branch, so it forces rdoVan2 even when the lock had
            // chosen rdoVan1.
            if (Properties.Settings.Default.POS_Van == 14)
            {
                rdoVan2.IsChecked = true;
                rdoVan1.IsEnabled = false;   
                rdoVan1.IsChecked = false;                
            }

            if (m_CashPayType == CashPayType.CARD)
            {                
                // For misu card payments, a stored tax type of "0" applies the taxed calculation;
                // every other value applies the tax-free calculation.
                if (m_bMisuSave == true)
                {

                    if (GMod.GetUserConfig("PosSetUpWindow").GetValue("pos_misu_taxtype", "1").Equals("0") == true)
                    {
                        rdoCardTaxType1.IsChecked = true;
                        rdoCardTaxType2.IsChecked = false;
                        m_bTaxYn = true;
                        this.CalTax(false);
                    }
                    else
                    {
                        rdoCardTaxType1.IsChecked = false;
                        rdoCardTaxType2.IsChecked = true;
                        m_bTaxYn = false;
                        this.CalNoTax(false);
                    }
                }


                if (GVar.ConfigDB.AddonZalletra563Yn)
                {
                    btnCredit.Visibility = Visibility.Collapsed;
                    btnRcpt1.Visibility = Visibility.Collapsed;
                }
                // Refreshes the card group display after the tax type and addon visibility changes
                // above.
                SetCardDisPlay();
            }

            // Payments coming from complex payment cannot print their own receipt, so both receipt
            // buttons are disabled and the receipt group is hidden.
            if (m_bComPlex == true)
            {
                // 복합결제에서 넘어왔을 경우 영수증 버튼 비활성화
                btnRcpt0.IsEnabled = false;
                btnRcpt1.IsEnabled = false;
                Grp_Receipt.Visibility = Visibility.Collapsed;
            }
            SetPointView();

            MakeMoneyBtn();


            // Focus goes to the amount box of the group being shown.
            if (m_CashPayType == CashPayType.CASH || m_CashPayType == CashPayType.RECEIPT)
            {
                txtTot.Focus();
            }
            else if (m_CashPayType == CashPayType.CARD)
            {
                txtCardReceipt.Focus();
            }

            // With the second approval method, the last used card is restored only if a
            // credit_card row still has both that nidx and that name. Otherwise the first eligible
            // card is chosen, and an exception leaves the card as it is.
            if (m_CashPayType == CashPayType.CARD && rdoVan2.IsChecked == true)
            {
                
                try
                {
                    // 나이스 단말기 카드목록 선택 기능 추가
                    string cardName = GMod.GetUserConfig("PosCashPayWindow").GetValue("POSCashPayWindow_CardName", "");
                    string cnidx = GMod.GetUserConfig("PosCashPayWindow").GetValue("POSCashPayWindow_CardCode", "");
                    if (string.IsNullOrEmpty(cnidx))
                    {
                        SetFirstCard();
                    }
                    else
                    {


                        // The code goes through ConvertToInt and quotes in the name are doubled
                        // before both are placed in the filter text.
                        string sNameWhere = string.Format("nidx = {0} AND name = '{1}'", GMod.ConvertToInt(cnidx), cardName.Replace("'", "''"));
                        int iCnt = GVar.Db.GetRowCount("credit_card", sNameWhere);

                        if (iCnt > 0)
                        {
                            fbCRCard.SetTextCode(cnidx, cardName);
                        }
                        else
                        {
                            SetFirstCard();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }

            // Attached only now, so the IsChecked changes made above during restore do not run
            // these handlers; Window_Closing detaches them.
            rdoVan1.Checked += rdoVan1_Checked;
            rdoVan2.Checked += rdoVan2_Checked;

            // Hidden by default; only the branch below shows the change-money option.
            dkChangeMoney.Visibility = Visibility.Collapsed;
            // The change-money direct-entry option appears only with the Zalletra563 addon or for the
            // two listed DB users; everyone else gets the computed change with editing off.
            if (GVar.ConfigDB.AddonZalletra563Yn || GVar.Db.DbUser.Equals("demo_user1") || GVar.Db.DbUser.Equals("demo_user2"))
            {
                dkChangeMoney.Visibility = Visibility.Visible;
                // Direct entry of change is on unless the stored setting is exactly "False", and
                // txtChange is editable only in that mode.
                if (m_cfgForm.GetValue("POS_거스름돈직접입력", false.ToString()) == false.ToString())
                {
                    rdoChangeMoneyEdit.IsChecked = false;
                    m_isEditChangeMoney = false;

                }
                else
                {
                    rdoChangeMoneyEdit.IsChecked = true;
                    m_isEditChangeMoney = true;
                }

                if (m_isEditChangeMoney)
                {
                    txtChange.IsEnabled = true;
                }
                else
                {
                    txtChange.IsEnabled = false;
                }
            }
            // With this permission, both discount boxes are disabled and restyled to the basic POS
            // style.
            if (GVar.Auth.IsPosRecvDC)
            {
                txtDcCard.IsEnabled = false;
                txtDc.IsEnabled = false;
                txtDc.Style = (Style)FindResource("TextBox_PosStyle_Basic");
                txtDcCard.Style = (Style)FindResource("TextBox_PosStyle_Basic");
            }
            RefreshCustomerInfo(m_iCcode);

            if(GVar.ConfigDB.AddonUniqueSilver)
            {
                m_iOcode = J3Main.DbObject.CustomersTable.GetOcode(GVar.Db, m_iCcode);
            }
            // Tax refund is offered only with the tax refund addon on van 3.
            Grp_TaxRefund.Visibility = Visibility.Collapsed;

            if (GVar.ConfigDB.AddonTaxRefund && Properties.Settings.Default.POS_Van == 3)
            {
                Grp_TaxRefund.Visibility = Visibility.Visible;
            }
            if (m_isSimplePay)
            {
                Grp_Card.Header = "간편결제";
                dpVan_Parent.Visibility = Visibility.Collapsed;
            }
            // Simple pay always uses the first approval method and saves that choice. Because the
            // handlers were attached at 460, checking rdoVan1 here raises rdoVan1_Checked if it
            // was not already checked, and the card display is refreshed again.
            if (m_isSimplePay)
            {
                rdoVan1.IsChecked = true;
                m_cfgForm.SetValue("rdoVan1", rdoVan1.IsChecked.ToString());
                if (rdoVan1.IsChecked == true)
                {
                    m_cfgForm.SetValue("rdoVan2", "False");
                }
                else
                {
                    m_cfgForm.SetValue("rdoVan2", "True");
                }
                SetCardDisPlay();

            }
        }
        /// <summary>
        /// Picks the lowest-nidx visible card of the login office whose biztype is not 0 and puts
        /// it in fbCRCard, with nidx as the code and the name as the text. When no card qualifies,
        /// the control is left unchanged.
        /// </summary>
        private void SetFirstCard()
        {
            string sSql = "";

            sSql = " select ";
            sSql += " a.nidx,  ";
            sSql += " case when a.biztype = 0 then '지불' else '입금' end as bizname, ";
            sSql += " a.name, ";
            sSql += " a.cardnumber, ";
            sSql += " CONCAT(FORMAT(a.fee,4),'%') as fee,";
            sSql += " a.setday, ";
            sSql += " a.remarks, ";
            sSql += " a.hidden, ";
            sSql += " a.data_created, ";
            sSql += " a.data_creator, ";
            sSql += " a.data_updated, ";
            sSql += " a.data_updater ";
            sSql += " from  ";
            sSql += " credit_card as a  ";

            sSql += " WHERE ";
            sSql += string.Format("  a.hidden = 0 AND a.ocode = {0} AND a.biztype <> 0", GVar.LoginUser.OfficeCode);
            
            sSql += " ORDER BY a.nidx";
            // Cuts the query to a single row using the database helper's own limit syntax.
            sSql = GVar.Db.MakeSqlLimit(sSql, 1);


            //카드목록 가져오기
            System.Data.DataTable sTable = GVar.Db.GetDataTable(sSql);

            if (sTable != null && sTable.Rows.Count > 0)
            {
                string cardname = sTable.Rows[0]["name"].ToString();
                // Holds the card's nidx, which becomes the code passed to SetTextCode.
                string name = sTable.Rows[0]["nidx"].ToString();
                fbCRCard.SetTextCode(name, cardname);
            }
        }
        /// <summary>
        /// Shows the change amount only when the dialog ended with success, change is positive and
        /// the setting is exactly "True". It then stops the rearm timer, saves window state and
        /// detaches the handlers added at load.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 창 닫히는 경우 잔돈계산 메시지가 나오도록
            if (DialogResult == true && txtChange.Value > 0)
            {
                string sRestTot = GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_거스름돈메시지표시", false.ToString());
                if (sRestTot == true.ToString())
                {
                    MjLib.MsgBox.ShowInformation("거스름돈: " + this.txtChange.Text, "");
                }
            }

            if (m_cardApproveRearmTimer != null)
            {
                m_cardApproveRearmTimer.Stop();
                m_cardApproveRearmTimer.Tick -= CardApproveRearmTimer_Tick;
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
            rdoVan1.Checked -= rdoVan1_Checked;
            rdoVan2.Checked -= rdoVan2_Checked;
            txtCashReceipt.TextChanged -= txtCashReceipt_TextChanged;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keys are ignored while another window is active, so this window's shortcuts do not
            // fire.
            if (this.IsActive == false)
                return;

            // The busy-approval guard runs before the switch, so a swallowed F7 never reaches the
            // card approve button.
            if (m_CashPayType == CashPayType.CARD &&
                (e.Key == Key.F7
                 || (((e.Key == Key.Return) || (e.Key == Key.Enter) || (e.Key == Key.Space)) &&
                     btnApprove_Card.IsKeyboardFocusWithin == true)))
            {
                // 카드 승인 진행 중이거나 다음 입력을 기다리는 중, 또는 키 반복 입력은 무시한다.
                if (m_isCardApproveProcessing == true
                    || m_cardApproveWaitForFreshInput == true
                    || e.IsRepeat == true)
                {
                    m_cardApproveLastInputUtc = DateTime.UtcNow;
                    e.Handled = true;
                    return;
                }
            }

            // Shortcuts with any modifier return without being handled. F5 prints a cash or card
            // receipt, F6 approves a cash receipt, and F7 takes cash or approves the card; cases
            // that match no pay type fall through unhandled.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        return;

                    if (m_CashPayType == CashPayType.CASH)
                    {
                        ControlsUtil.PerformClick(btnRcpt0); e.Handled = true; return;
                    }
                    else if (m_CashPayType == CashPayType.CARD)
                    {
                        ControlsUtil.PerformClick(btnRcpt1); e.Handled = true; return;
                    }
                    break;
                case Key.F6:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        return;

                    if (m_CashPayType == CashPayType.CASH || m_CashPayType == CashPayType.RECEIPT)
                    {
                        ControlsUtil.PerformClick(btnApprove_Cash); e.Handled = true; return;
                    }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        return;

                    if (m_CashPayType == CashPayType.CASH)
                    {
                        ControlsUtil.PerformClick(btnCash); e.Handled = true; return;
                    }
                    else if (m_CashPayType == CashPayType.CARD)
                    {
                        ControlsUtil.PerformClick(btnApprove_Card); e.Handled = true; return;
                    }

                    break;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shows or hides all five point panels together, by the point addon flag set during load.
        /// </summary>
        private void SetPointView()
        {
            if (m_bPointUseYn == true)
            {
                dcp_CashPoint1.Visibility = Visibility.Visible;
                dcp_CashPoint2.Visibility = Visibility.Visible;
                dcp_CardPoint1.Visibility = Visibility.Visible;
                dcp_CardPoint2.Visibility = Visibility.Visible;
                dcp_CardPoint3.Visibility = Visibility.Visible;
            }
            else
            {
                dcp_CashPoint1.Visibility = Visibility.Collapsed;
                dcp_CashPoint2.Visibility = Visibility.Collapsed;
                dcp_CardPoint1.Visibility = Visibility.Collapsed;
                dcp_CardPoint2.Visibility = Visibility.Collapsed;
                dcp_CardPoint3.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Loads sale data and then receipt data, and stops at the first failure; Window_Loaded
        /// closes the window on false.
        /// </summary>
        private bool LoadDataTable(int _midx)
        {
            if (LoadDataSale(_midx) == false)
            {
                return false;
            }
            if (this.LoadDataReceipt() == false)
            {
                return false;
            }
            
            return true;
        }
        #endregion //Methods
    }
}

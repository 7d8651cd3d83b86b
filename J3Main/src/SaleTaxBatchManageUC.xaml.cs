/*
 * Sets up a screen that lists sale tax records for batch output, using a SaleTaxTable object and
 * per-user form and grid settings. The constructor creates the database and settings objects and
 * sets default flags before the control is shown. Window_Loaded then reads the saved form settings
 * back into the filter, numbering and option controls. Set_Form and InitSpread run only after
 * every control has its starting value. The many private fields hold print, issue and e-tax
 * options that other methods of this partial class share.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Printing;
using System.Windows.Controls.Primitives;
using MjLib;
using System.Security.Cryptography;
using OpenNETCF.Desktop.Communication;
using ICSharpCode.SharpZipLib.Zip;
using DevExpress.Xpf.Editors.Settings;
using J3Main.DbObject;
using System.Speech.Synthesis;
using System.Windows.Documents;
using System.Net.Mail;
using WpfAnimatedGif;
using System.Web;
using J3Main.BaseClasses;
using Label = System.Windows.Controls.Label;

namespace J3Main
{
    /// <summary>
    /// SaleTaxBatchManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class SaleTaxBatchManageUC : MdiChildCommon
    {
        /// <summary>
        /// Starts at -1 in the constructor, and nothing in this code changes it.
        /// </summary>
        private int m_key_code;
        /// <summary>
        /// Created in the constructor on the shared GVar.Db connection.
        /// </summary>
        private J3Main.DbObject.SaleTaxTable m_dbObject;
        private DataTable m_dtTable;
        private DataTable m_dtTable_Select;
        private DataTable m_dtTable_Select_Back;
        private DataTable m_dtTable_Print = null;
        private DataTable m_dtTable_From;
        private DataTable m_dtTable_To;
        /// <summary>
        /// Keyed by this type's name with 1 as the second argument; every saved control state
        /// restored in Window_Loaded is read from it.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm;
        /// <summary>
        /// Looked up by m_cfgForm's ID, so the form settings must exist before this one can be
        /// fetched.
        /// </summary>
        private MjLib.IConfigManager m_cfgGrid;

        /// <summary>
        /// Set to 1 on load together with rdoPrintVat_Base, and m_printvat_before starts equal to
        /// it.
        /// </summary>
        private int m_printvat;
        private int m_printvat_before;
        /// <summary>
        /// Set to 1 on load together with rdoVatType_In, and m_vattype_before starts equal to it.
        /// </summary>
        private int m_vattype;
        private int m_vattype_before;
        private string m_sPrnno;
        private string m_sPrnno_Succ;

        private int m_iCard_yn;
        private int m_iRecveid_yn;
        private bool m_bWritedate_yn;
        private DateTime m_dWritedate;
        private bool m_bDealdate_yn;
        private DateTime m_dDealdate;
        private bool m_bchkSMS;
        private bool m_bchkSeal;
        private int m_iSealKInd;
        private bool m_bchkFreeTaxForm;
        private bool m_bchkSkipPreview;
        private bool m_bchkPrnSerial;
        private bool m_bchkPrnBookNo;
        private bool m_bchkZeroTaxForm;
        private bool m_bchkCPPrn;
        private bool m_bchkDamDang;
        private bool m_bchkDamDangConfirmation;
        private bool m_bchk_Phone;
        private bool m_bchkTaxZero;
        private bool m_bchkPrintBigo;
        private bool m_bchkUseSaleBigo;
        private bool m_bchkEtaxType;
        private int m_iPaperStyle;
        private Double m_dFontSize;
        private Double m_dUpMargin;
        private Double m_dLeftMargin;
        private int m_iPrintDateType;

        private int m_iDealDateType;
        private bool m_bDetDateExcept;
        private bool m_bBigoBankbookYn;
        private string m_sBankAccount;
        private bool m_bTaxKindChange;
        private string m_sTaxCngReason;
        private string m_sTaxCngAPPV;
        private string m_sTaxCngDate;
        private string m_sOriginTaxtype;
        private string m_midx_change;
        private string m_sTaxSn;
        private string m_sBookNo;
        private string m_sIsueNo;
        private string m_sOcode_Hide;
        private string m_sCcode_Hide;
        private int m_PrnCnt;
        private bool b_BottomMjView;

        private bool m_bETaxLogin;

        private string m_uuid = string.Empty;
        private string m_Title_Name = string.Empty;

        private CustomersFindWindow.Params m_parm_cust;
        /// <summary>
        /// Fixed at three entries each, allocated when the control is created.
        /// </summary>
        private string[] m_sEtaxMast = new string[3];
        private string[] m_sEtaxDet = new string[3];

        private bool m_bProjectUseYn;
        private bool m_bProjectView;

        private string m_sOcode;
        private bool m_ChangeOcodeSearchYn;

        private bool m_bSelectEtax;
        private bool m_bSelectEtaxMast;
        private bool m_bSelectEtaxDet;

        private bool m_bSmsQuesion;
        private bool m_bNameQuesion;
        private bool m_bEmailQuesion;
        private bool m_bSelectSumViewYn;

        private DataTable[] m_dtTable_Print_email;

        /// <summary>
        /// AMARANTH 사번 사용
        /// </summary>
        J3Main.BaseClasses.modAmaranth10 m_ModAmaranth10;

        private string s_SubComp = string.Empty;
        private string sIssueTime;

        private bool m_bSingleCust_yn;

	    public SaleTaxBatchManageUC()
	    {
            // bool.Parse accepts only "True" or "False" in any letter case, and the default is
            // "False"; any other stored text makes the constructor throw.
            b_BottomMjView = bool.Parse(GVar.ConfigDB.GetValue("엠제이광고표시안함", "False"));
            // This runs before InitializeComponent, so the value is already set before any control
            // exists.
            m_key_code = -1;
            InitializeComponent();
            m_dbObject = new J3Main.DbObject.SaleTaxTable(GVar.Db);
            // Form settings are fetched before grid settings because the grid lookup needs their
            // ID.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_bProjectUseYn = false;
            m_bProjectView = false;
            m_ChangeOcodeSearchYn = true;
            m_sOcode = "";
            m_bSelectEtax = false;
            m_bSelectEtaxMast = false;
            m_bSelectEtaxDet = false;
            m_bSelectSumViewYn = true;

            m_parm_cust = new CustomersFindWindow.Params("");

            // Called after InitializeComponent and the settings objects exist, so it can use both.
            InitEtaxMail();

            // Assigned only for these two database users; for any other user m_ModAmaranth10 stays
            // null.
            if (GVar.Db.DbUser == "dbuser01" || GVar.Db.DbUser == "dbuser02")
            {
                m_ModAmaranth10 = J3Main.BaseClasses.modAmaranth10.Instance;
            }
	    }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails with these settings, the control closes and none of
            // the setup below runs.
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }
   
            m_bProjectUseYn = false;

            // The customer finder is limited to the logged-in user's office and the SALE mode
            // before it is handed to fbCustomers.
            m_parm_cust.Ocode = GVar.LoginUser.OfficeCode;
            m_parm_cust.BizMode = BizMode.SALE;
            fbCustomers.Parms = m_parm_cust;

            if(m_bProjectUseYn == true)
            {
                ProjectFindWindow.Params parm_proj = new ProjectFindWindow.Params("");
                parm_proj.IsAllowAddNew = false;
                parm_proj.CCode = -1;

                fbProject.Parms = parm_proj;
                fbProject.Visibility = Visibility.Visible;
                chkProject.Visibility = Visibility.Visible;
            }

            // AddDays(1 - Day) moves the start date to the first of its month; for example, on the
            // 17th it adds -16 days. The time of day is kept.
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);
            dtpDate.SelectedDate2 = DateTime.Now;
            dtpDealDate.ToDay();
            
            // Each category combo is filled from its own table and gets a top item from resources;
            // it preselects the saved value, or "-1" when nothing is saved.
            FillComboBoxUtil.Fill(cmbGroup1, J3Main.DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category"), J3Main.Properties.Resources.Str01661, m_cfgForm.GetValue("cmbGroup1", "-1"));
            FillComboBoxUtil.Fill(cmbGroup2, J3Main.DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category2"), J3Main.Properties.Resources.Str01663, m_cfgForm.GetValue("cmbGroup2", "-1"));
            FillComboBoxUtil.Fill(cmbGroup3, J3Main.DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category3"), J3Main.Properties.Resources.Str01664, m_cfgForm.GetValue("cmbGroup3", "-1"));

            // m_sOcode is "" after the constructor, so the login user's office is preselected
            // unless something else has set m_sOcode. The second argument is 1 or 0 depending on
            // AddonOfficesDirector.
            if(m_sOcode != "")
            {
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    FillComboBoxUtil.Fill(cmbOffice, J3Main.DbObject.OfficesTable.GetFillComboBoxData(false, 1, ""), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, m_sOcode);
                }
                else
                {
                    FillComboBoxUtil.Fill(cmbOffice, J3Main.DbObject.OfficesTable.GetFillComboBoxData(false, 0, ""), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, m_sOcode);
                }
            }
            else
            {
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    FillComboBoxUtil.Fill(cmbOffice, J3Main.DbObject.OfficesTable.GetFillComboBoxData(false, 1, ""), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
                }
                else
                {
                    FillComboBoxUtil.Fill(cmbOffice, J3Main.DbObject.OfficesTable.GetFillComboBoxData(false, 0, ""), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
                }
            }

            List<KeyValuePair<int, string>> listitems2 = new List<KeyValuePair<int, string>>();
            listitems2.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str05645));
            listitems2.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str05646));	// '위탁사
            CmbUserType.ItemsSource = listitems2;
            // The saved index defaults to "0" and is read with int.Parse, so stored text that is
            // not a number throws here instead of falling back.
            CmbUserType.SelectedIndex = int.Parse(m_cfgForm.GetValue("CmbUserType", "0").ToString());

            // Booleans are saved as their ToString text and compared exactly, so only the stored
            // text "True" checks this button.
            if (m_cfgForm.GetValue("rdoRePrn_Take", false.ToString()) == true.ToString())
            {
                rdoRePrn_Take.IsChecked = true;
            }
            if (m_cfgForm.GetValue("rdoRePrn_Stand", false.ToString()) == true.ToString())
            {
                rdoRePrn_Stand.IsChecked = true;
            }
            // A missing or "False" setting means manual numbering, and SetStartSerial is called
            // only in that case.
            if (m_cfgForm.GetValue("chkAutoSn", false.ToString()) == false.ToString())
            {
                chkAutoSn.IsChecked = false;
                SetStartSerial();
            }
            else
            {
                chkAutoSn.IsChecked = true;
            }
            // The serial, book and issue number boxes can be edited only while automatic numbering
            // is off.
            txtTaxSn.IsEnabled = !chkAutoSn.IsChecked.GetValueOrDefault();
            txtBookNo.IsEnabled = !chkAutoSn.IsChecked.GetValueOrDefault();
            txtIsueNo.IsEnabled = !chkAutoSn.IsChecked.GetValueOrDefault();

            // The VAT type and print mode always start at 1 here, whatever was saved; the _before
            // copies start equal to them.
            rdoVatType_In.IsChecked = true;
            m_vattype = 1;
            m_vattype_before = 1;
            rdoPrintVat_Base.IsChecked = true;
            m_printvat = 1;
            m_printvat_before = 1;

            // Any stored value other than the exact text "False" checks the box; the three
            // checkboxes below follow the same rule.
            if (m_cfgForm.GetValue("chkNoCompNo", false.ToString()) == false.ToString())
            {
                chkNoCompNo.IsChecked = false;
            }
            else
            {
                chkNoCompNo.IsChecked = true;
            }
            if (m_cfgForm.GetValue("chkNoMinus", false.ToString()) == false.ToString())
            {
                chkNoMinus.IsChecked = false;
            }
            else
            {
                chkNoMinus.IsChecked = true;
            }
            if (m_cfgForm.GetValue("chkNoZero", false.ToString()) == false.ToString())
            {
                chkNoZero.IsChecked = false;
            }
            else
            {
                chkNoZero.IsChecked = true;
            }
            if (m_cfgForm.GetValue("chkNoDCYn", false.ToString()) == false.ToString())
            {
                chkNoDCYn.IsChecked = false;
            }
            else
            {
                chkNoDCYn.IsChecked = true;
            }

            // Restores the saved product name text, or empty when none is saved.
            txtProd.Text = m_cfgForm.GetValue("발행상품명", "");

            int iTemp = 0;
            // When the stored text is not a number, the index falls back to 0; the three combos
            // below use the same pattern.
            if (!int.TryParse(m_cfgForm.GetValue("결제구분", "0"), out iTemp))
            {
                iTemp = 0;
            }
            cmbCardType.SelectedIndex = iTemp;

            iTemp = 0;
            if (!int.TryParse(m_cfgForm.GetValue("발행구분", "0"), out iTemp))
            {
                iTemp = 0;
            }
            cmbPublishType.SelectedIndex = iTemp;

            iTemp = 0;
            if (!int.TryParse(m_cfgForm.GetValue("정렬구분_P", "0"), out iTemp))
            {
                iTemp = 0;
            }
            cmbOrderType_p.SelectedIndex = iTemp;

            iTemp = 0;
            if (!int.TryParse(m_cfgForm.GetValue("정렬차순_P", "0"), out iTemp))
            {
                iTemp = 0;
            }
            cmbOrderIng_p.SelectedIndex = iTemp;
            
            // Uses bool.Parse, so saved text other than "True" or "False" throws.
            expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", false.ToString()));

            // Tax type filter choices are keyed -1, 0, 1, 2, 3 and 5; no entry uses key 4.
            List<KeyValuePair<int, string>> listitems = new List<KeyValuePair<int, string>>();

            listitems.Add(new KeyValuePair<int, string>(-1, J3Main.Properties.Resources.Str00428));    // '전체
            listitems.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str00396));    // '영세율
            
            listitems.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str02435));    // '과세분
            listitems.Add(new KeyValuePair<int, string>(2, J3Main.Properties.Resources.Str08041));    // '계산서
            listitems.Add(new KeyValuePair<int, string>(3, J3Main.Properties.Resources.Str08042));    // '신용카드

            listitems.Add(new KeyValuePair<int, string>(5, J3Main.Properties.Resources.Str14089));    // 현금영수증

            // With Value as the display path and Key as the selected value path, SelectedValue
            // returns the int code, for example -1 for the first entry.
            cmbTaxptype_Take.ItemsSource = listitems;
            cmbTaxptype_Take.DisplayMemberPath = "Value";
            cmbTaxptype_Take.SelectedValuePath = "Key";

            // Runs last, after every control above has its restored value.
            Set_Form();
            InitSpread();
        }
    }
}

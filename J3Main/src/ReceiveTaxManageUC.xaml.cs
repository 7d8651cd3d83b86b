/*
 * Runs a screen that lists sales tax-invoice rows in two grids and restores its filter and option
 * controls from per-user saved settings. The constructor builds the SaleTaxTable data object,
 * loads one form config and two grid configs, and resets the selection flags. Window_Loaded runs
 * the shared load check, sets up the customer finder, snaps the date range to whole months,
 * restores the combos and radios from m_cfgForm, then calls Set_Form and InitSpread.
 * ContentRendered checks view authority and can run SetResultNoFirst once. Closing writes the
 * config and both grid layouts back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Data;
using System.Linq;

using MjLib;
using MjWpfControls;
using MjWpfForms;

using J3Main.Modules;
using J3Main.UserControls;
using J3Main.DbObject;
using J3Main.BaseClasses;
using DevExpress.Data;
using DevExpress.Xpf.Grid;

namespace J3Main {
    /// <summary>
    /// ReceiveTaxManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class ReceiveTaxManageUC : MdiChildCommon {
        int m_key_code;
        string m_uuid = string.Empty;
        int m_ReceiveNO = -1;
        int m_ReceiveUpdateNo = -1;

        string m_Title_Name = string.Empty;


        SaleTaxTable m_dbObject;

        DataTable m_dtTable;
        DataTable m_dtTable_Select;
        DataTable m_dtTable_Select_Back;
        DataTable m_dtTable_Print;
        DataTable m_dtTable_From;
        DataTable m_dtTable_To;

        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        IConfigManager m_cfgGridMail;

        int m_vattype;
        int m_vattype_before;

        string m_sPrnno;
        string m_sPrnno_Succ;

        string s_SubComp = string.Empty;

        bool m_bPrnSum;

        int m_iCard_yn;
        int m_iRecveid_yn;

        bool m_bWritedate_yn;
        DateTime m_dWritedate;

        bool m_bDealdate_yn;
        DateTime m_dDealdate;

        bool m_bchkSMS = false;
        bool m_bchkSeal;
        int m_iSealKInd;
        bool m_bchkFreeTaxForm;
        bool m_bchkSkipPreview;
        bool m_bchkPrnSerial;
        bool m_bchkPrnBookNo;
        bool m_bchkZeroTaxForm;
        bool m_bchkCPPrn;
        bool m_bchkDamDang;
        bool m_bchkDamDangConfirmation;
        bool m_bchk_Phone;
        bool m_bchkTaxZero;
        bool m_bchkPrintBigo;
        bool m_bchkEtaxType;
        int m_iPaperStyle;
        int m_iPaperStyle_Email;

        double m_dFontSize;
        double m_dUpMargin;
        double m_dLeftMargin;
        int m_iPrintDateType;
        int m_iDealDateType;
        bool m_bDetDateExcept;
        bool m_bBigoBankbookYn;
        string m_sBankAccount;

        bool m_bTaxKindChange = false;
        string m_sTaxCngReason;
        string m_sTaxCngAPPV;
        string m_sTaxCngDate;
        string m_sOriginTaxtype;
        string m_midx_change;
        string m_sTaxSn;
        string m_sBookNo;
        string m_sIsueNo;

        string[] m_sEtaxMast = new string[3];
        string[] m_sEtaxDet = new string[3];

        string m_sOcode_Hide;
        string m_sCcode_Hide;

        int m_PrnCnt;

        string m_sOcode;
        bool m_ChangeOcodeSearchYn;
        string m_sWhere;
        string m_sCheckCondition;

        bool m_bSelectEtax = false;
        bool m_bSelectEtaxMast = false;
        bool m_bSelectEtaxDet = false;

        bool b_BottomMjView;
        bool m_HiddenZipCode;
        int m_iTaxclassification;
        bool m_bSmsQuesion;
        bool m_bNameQuesion;
        bool m_bEmailQuesion;
        bool m_bSelectSumViewYn;
        bool m_bSetResultFirstYn;
        CustomersFindWindow.Params m_parm_cust;
        bool m_Ismail;
        modAmaranth10 m_ModAmaranth10;
        string sIssueTime;
        bool m_bSingleCust_yn;

        public ReceiveTaxManageUC() {
            // bool.Parse accepts only "True" or "False" in any letter case, so a malformed stored
            // value throws here and the control is never built. A missing key falls back to
            // "False".
            b_BottomMjView = bool.Parse(GVar.ConfigDB.GetValue("엠제이광고표시안함", "False"));
            m_key_code = -1;
            m_ReceiveNO = -1;
            m_ReceiveUpdateNo = -1;

            // Every named control used later, starting with the calls below, exists only after
            // this call.
            InitializeComponent();

            m_dbObject = new SaleTaxTable(GVar.Db);

            // The form config's ID is the key for both grid configs. The mail grid adds a fixed
            // suffix so that its layout is stored apart from the main grid's.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_cfgGridMail = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_mail_cust_user_grid");

            m_ChangeOcodeSearchYn = true;
            m_sOcode = "";
            m_sWhere = "";
            m_sCheckCondition = "";

            m_bSelectEtax = false;
            m_bSelectEtaxMast = false;
            m_bSelectEtaxDet = false;
			
			m_bSelectSumViewYn = true;
            m_bSetResultFirstYn = false;

            // A blank params object is created here; Window_Loaded fills in the office code and
            // business mode before giving it to the customer finder.
            m_parm_cust = new CustomersFindWindow.Params("");

            InitEtaxMail();

            // m_ModAmaranth10 is assigned only when the database user matches one of these two
            // names, so for every other login it stays null.
            if ((GVar.Db.DbUser == "dbuser_a") || (GVar.Db.DbUser == "dbuser_b")) {
                m_ModAmaranth10 = modAmaranth10.Instance;
            }
        }

        /// <summary>
        /// The shared load step gets the form config. If it reports failure, the window closes
        /// before any control is filled.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            if (!LoadedCommon(m_cfgForm)) {
                Close();
                return;
            }

            m_parm_cust.Ocode = GVar.LoginUser.OfficeCode;
            m_parm_cust.BizMode = BizMode.SALE;
            fbCustomers.Parms = m_parm_cust;

            // Moves the start date to the first of its month. For example, the 17th gives
            // AddDays(1 - 17) = AddDays(-16), which lands on the 1st.
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);
            // Moves the end date to the last day of its month by going one month ahead and then
            // back by that date's day number. 17 March becomes 17 April minus 17 days, which is 31
            // March. 31 January becomes 28 February minus 28 days, which is 31 January.
            dtpDate.SelectedDate2 = dtpDate.SelectedDate2.AddMonths(1).AddDays(-dtpDate.SelectedDate2.AddMonths(1).Day);

            // Each category combo gets its list, a top entry from resources and the saved
            // selection. The default "-1" is used when nothing was stored.
            FillComboBoxUtil.Fill(this.cmbGroup1, CustomerCategoryTable.GetFillComboBoxData("customer_category"), Properties.Resources.Str01661, m_cfgForm.GetValue("cmbGroup1", "-1"));
            FillComboBoxUtil.Fill(this.cmbGroup2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), Properties.Resources.Str01663, m_cfgForm.GetValue("cmbGroup2", "-1"));
            FillComboBoxUtil.Fill(this.cmbGroup3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), Properties.Resources.Str01664, m_cfgForm.GetValue("cmbGroup3", "-1"));

            // A non-empty m_sOcode is preselected in the office combo; otherwise the login user's
            // office is. In both branches, the AddonOfficesDirector setting only decides whether 1
            // or 0 is passed to GetFillComboBoxData.
            if (m_sOcode != "") {
                if (GVar.ConfigDB.AddonOfficesDirector) {
                    FillComboBoxUtil.Fill(
                                            this.cmbOffice,
                                            OfficesTable.GetFillComboBoxData(false, 1),
                                            FillComboBoxUtil.TopItemType.NONE,
                                            m_sOcode);
                }
                else {
                    FillComboBoxUtil.Fill(
                                            this.cmbOffice,
                                            OfficesTable.GetFillComboBoxData(false, 0),
                                            FillComboBoxUtil.TopItemType.NONE,
                                            m_sOcode);
                }
            }
            else {
                if (GVar.ConfigDB.AddonOfficesDirector) {
                    FillComboBoxUtil.Fill(
                                            this.cmbOffice,
                                            OfficesTable.GetFillComboBoxData(false, 1),
                                            FillComboBoxUtil.TopItemType.NONE,
                                            GVar.LoginUser.OfficeCode);
                }
                else {
                    FillComboBoxUtil.Fill(
                                            this.cmbOffice,
                                            OfficesTable.GetFillComboBoxData(false, 0),
                                            FillComboBoxUtil.TopItemType.NONE,
                                            GVar.LoginUser.OfficeCode);
                }
            }

            // Builds a two-entry list with keys 0 and 1. The saved index then picks an entry, and
            // int.Parse throws if the stored text is not a number.
            List<KeyValuePair<int, string>> items_card = new List<KeyValuePair<int, string>>();
            items_card.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05645));
            items_card.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05646));
            this.CmbUserType.ItemsSource = items_card;
            this.CmbUserType.SelectedIndex = int.Parse(m_cfgForm.GetValue("CmbUserType", "0").ToString());

            cmb0Skip.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmb0Skip", "0").ToString());

            // Each reprint radio is checked only when its saved text is exactly "True". If neither
            // is, the XAML default stays.
            if (m_cfgForm.GetValue("rdoRePrn_Take", bool.FalseString) == bool.TrueString) {
                rdoRePrn_Take.IsChecked = true;
            }

            if (m_cfgForm.GetValue("rdoRePrn_Stand", bool.FalseString) == bool.TrueString) {
                rdoRePrn_Stand.IsChecked = true;
            }

            // With automatic numbering off, which is the default when nothing is saved,
            // SetStartSerial fills in the starting numbers.
            if (m_cfgForm.GetValue("chkAutoSn", bool.FalseString) == bool.FalseString) {
                chkAutoSn.IsChecked = false;

                SetStartSerial();
            }
            else {
                chkAutoSn.IsChecked = true;
            }

            // IsChecked was set in either branch just above, so the cast cannot meet a null. The
            // three manual number boxes can be edited only while automatic numbering is off.
            txtTaxSn.IsEnabled = !(bool)chkAutoSn.IsChecked;
            txtBookNo.IsEnabled = !(bool)chkAutoSn.IsChecked;
            txtIsueNo.IsEnabled = !(bool)chkAutoSn.IsChecked;

            // The VAT type is not taken from saved settings. Every load sets the empty radio and
            // sets both the current and previous VAT type to 1.
            rdoVatType_Empty.IsChecked = true;
            m_vattype = 1;
            m_vattype_before = 1;
            int nPublish = 0;
            // If the saved text is not an integer, TryParse leaves nPublish at 0 and the first
            // entry is chosen.
            if (!int.TryParse(m_cfgForm.GetValue("발행구분", "0"), out nPublish))
                nPublish = 0;
            this.cmbPublishType.SelectedIndex = nPublish;
            // When both saved values are "True", the sum view wins because it is tested first.
            // When neither is, the XAML default stays.
            if (m_cfgForm.GetValue("rdoGrid_Sum", bool.FalseString) == bool.TrueString) {
                rdoGrid_Sum.IsChecked = true;
            } else if (m_cfgForm.GetValue("rdoGrid_Detail", bool.FalseString) == bool.TrueString) {
                rdoGrid_Detail.IsChecked = true;
            }

            // bool.Parse is strict here too: any saved text other than True or False throws.
            expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", bool.FalseString));

            // The keys run -1, 0, 1, 2, 3 and 5, with no 4. Because SelectedValuePath is "Key",
            // SelectedValue returns these ints rather than the display text.
            List<KeyValuePair<int, string>> publish_ = new List<KeyValuePair<int, string>>();
            publish_.Add(new KeyValuePair<int, string>(-1, Properties.Resources.Str00428));
            publish_.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00396));
            publish_.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str02435));
            publish_.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str08041));
            publish_.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str08042));
            publish_.Add(new KeyValuePair<int, string>(5, Properties.Resources.Str14089));
            cmbTaxptype_Take.ItemsSource = publish_;
            cmbTaxptype_Take.DisplayMemberPath = "Value";
            this.cmbTaxptype_Take.SelectedValuePath = "Key";

            // Both combos are bound to the same list instance, so they always offer the same
            // entries.
            this.cmbTaxptype_Stand.ItemsSource = publish_;
            this.cmbTaxptype_Stand.DisplayMemberPath = "Value";
            this.cmbTaxptype_Stand.SelectedValuePath = "Key";

            // Set_Form runs after every combo and radio above has been restored, and the grids are
            // configured last.
            Set_Form();

            InitSpread();
        }

        /// <summary>
        /// Gives both grids the same saved style config and right-aligned number columns. Sums on
        /// quantity use the quantity decimal setting, and sums on amounts use the price decimal
        /// setting.
        /// </summary>
        private void InitSpread() {
            // [Set.4] from ~ 에 들어갈 데이터그리드의 속성 수정

            this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.MULTI_SELECT, MjDataGrid.CustomSummaryType.None);
            // Each call loads its own copy of the employee list, so the creator and updater
            // columns share no item source.
            this.cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            this.cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // Only the main grid formats "dc" as a number. The selection grid formats the other
            // five columns but not this one.
            this.dataGrid1.SetColumnTypeNumber("qty", 0, true, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("price", 0, true, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("sup_amt", 0, true, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("vat", 0, true, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("dc", 0, true, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("tot_amt", 0, true, false, true, false);

            // Sum
            this.dataGrid1.AddGroupSummary("qty", GVar.ConfigDB.OptQtyDecNum, false, SummaryItemType.Sum);
            this.dataGrid1.AddGroupSummary("sup_amt", GVar.ConfigDB.OptPriceDecNum, false, SummaryItemType.Sum);
            this.dataGrid1.AddGroupSummary("vat", GVar.ConfigDB.OptPriceDecNum, false, SummaryItemType.Sum);
            this.dataGrid1.AddGroupSummary("tot_amt", GVar.ConfigDB.OptPriceDecNum, false, SummaryItemType.Sum);

            this.dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);
            this.dataGrid1.AddTotalSummary("sup_amt", GVar.ConfigDB.OptPriceDecNum, SummaryItemType.Sum);
            this.dataGrid1.AddTotalSummary("vat", GVar.ConfigDB.OptPriceDecNum, SummaryItemType.Sum);
            this.dataGrid1.AddTotalSummary("tot_amt", GVar.ConfigDB.OptPriceDecNum, SummaryItemType.Sum);

            // Sum_
            this.dataGrid1_Select.AddGroupSummary("qty", GVar.ConfigDB.OptQtyDecNum, false, SummaryItemType.Sum);
            this.dataGrid1_Select.AddGroupSummary("sup_amt", GVar.ConfigDB.OptPriceDecNum, false, SummaryItemType.Sum);
            this.dataGrid1_Select.AddGroupSummary("vat", GVar.ConfigDB.OptPriceDecNum, false, SummaryItemType.Sum);
            this.dataGrid1_Select.AddGroupSummary("tot_amt", GVar.ConfigDB.OptPriceDecNum, false, SummaryItemType.Sum);

            this.dataGrid1_Select.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);
            this.dataGrid1_Select.AddTotalSummary("sup_amt", GVar.ConfigDB.OptPriceDecNum, SummaryItemType.Sum);
            this.dataGrid1_Select.AddTotalSummary("vat", GVar.ConfigDB.OptPriceDecNum, SummaryItemType.Sum);
            this.dataGrid1_Select.AddTotalSummary("tot_amt", GVar.ConfigDB.OptPriceDecNum, SummaryItemType.Sum);

            this.dataGrid1_Select.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.MULTI_SELECT, MjDataGrid.CustomSummaryType.None);

            this.dataGrid1_Select.SetColumnTypeNumber("qty", 0, true, false, true, false);
            this.dataGrid1_Select.SetColumnTypeNumber("price", 0, true, false, true, false);
            this.dataGrid1_Select.SetColumnTypeNumber("sup_amt", 0, true, false, true, false);
            this.dataGrid1_Select.SetColumnTypeNumber("vat", 0, true, false, true, false);
            this.dataGrid1_Select.SetColumnTypeNumber("tot_amt", 0, true, false, true, false);

        }

        /// <summary>
        /// Authority is checked after the window first renders. Without view or use rights it
        /// closes before taking focus or running any deferred work.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e) {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true)) {
                Close();
                return;
            }
            this.dtpDate.Focus();

            // The constructor sets this flag to false. When it has been set to true,
            // SetResultNoFirst runs on this render and the flag is cleared, so later renders do
            // not run it again.
            if (m_bSetResultFirstYn)
            {
                SetResultNoFirst(); //차후에 결과감
                m_bSetResultFirstYn = false;
            }
        }

        /// <summary>
        /// Saves the form settings first, then each grid's layout. The close is never cancelled
        /// here.
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e) {
            ClosingCommon(m_cfgForm);
            this.dataGrid1.MjSaveLayout();
            this.dataGrid1_Select.MjSaveLayout();
        }

        /// <summary>
        /// F5, F7, F8 and F9 each click a toolbar button only when no modifier is held, and they
        /// mark the key as handled so it goes no further. With Ctrl or Shift held, the key passes
        /// through untouched.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            switch (e.Key) {
                case System.Windows.Input.Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(this.btnQuery);
                        e.Handled = true;
                    }
                    break;
                case System.Windows.Input.Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(this.btnPrint);
                        e.Handled = true;
                    }
                    break;
                case System.Windows.Input.Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(this.btnExcel);
                        e.Handled = true;
                    }
                    break;
                case System.Windows.Input.Key.F9:   // 테이블 설정
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(this.btnSetupPrint);
                        e.Handled = true;
                    }
                    break;

                // Escape clicks close but is not marked handled, so the key keeps routing to other
                // handlers after the click.
                case System.Windows.Input.Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(this.btnClose);
                    }
                    break;
            }
        }
    }
}

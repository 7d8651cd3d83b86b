/*
 * Edits one receipt (SALE, table receive) or payment (BUY, table payment) in a window that can
 * widen into a split view, where several records sharing a complexnum are listed in dataGrid1.
 * Window_Loaded reads user options, loads the record into m_dtTable through LoadDataTable and
 * shows it with RefreshData. Edits go back into that row through AssignData. Saving runs
 * AssignData, IsValid and Save_YN, then DbInsert or DbUpdate, then Save_After for balances, bill
 * notes, card entries and accounting. m_dtTable_Copy holds the loaded row and replaces m_dtTable
 * when a save fails.
 */
namespace CallaVel
{
    using DevExpress.Xpf.Grid;
    using CallaVel.BaseClasses;
    using CallaVel.DbObject;
    using CallaVel.Properties;
    using MjLib;
    using MjWpfControls;
    using MjWpfForms;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using J3Main;
    using J3Main.BaseClasses;
    using J3Main.DbObject;
    using J3Main.Modules;
    using J3Main.UserControls;

    public partial class RecvPaySaveWindow_modeless : Window
    {
        // 멤버변수
        private IConfigManager m_cfgForm;
        const int CODE_MAX_LENGTH = 4;

        // 멤버변수
        private RecvPayTable m_dbObject;
        /// <summary>
        /// Holds the single record being edited. Row 0 is read by RefreshData and written by
        /// AssignData, DbInsert and DbUpdate. Its RowState tells Window_Closing whether anything
        /// changed. The Original version of dealtype tells the save paths whether the payment type
        /// was switched, which turns an update into delete plus insert.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Copy of the record as loaded in EDIT, or as first built with its defaults in ADDNEW. The
        /// btnSave_Click failure paths copy it back into m_dtTable, and Save_YN compares its
        /// billnote_code with the bill note now chosen.
        /// </summary>
        private DataTable m_dtTable_Copy;
        /// <summary>
        /// Rows of the split shown in dataGrid1, keyed by nidx. Null means no split table exists;
        /// zero rows means the split has been emptied. SetTotalDisPlay, FindDealTotalByDealNum and
        /// dtpDealdate_EditValueChanged choose button and customer states from this null or
        /// row-count test.
        /// </summary>
        private DataTable m_dtTable_Complex;

        /// <summary>
        /// Grid layout settings keyed by the id of m_cfgForm, so the grid and the window share one
        /// config owner; InitSpread hands them to dataGrid1.
        /// </summary>
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// ADDNEW or EDIT. ChangeUpdateMode and ChangeNewMode switch it while the window stays
        /// open, so branches that test it see the mode at the time of the call, not the mode the
        /// window was opened with.
        /// </summary>
        private SaveMode m_saveMode;
        /// <summary>
        /// Project finder settings. Created in Window_Loaded when project management is on, and
        /// each use in this class sits behind m_bProjectUseYn, so it is not touched when that
        /// add-on is off.
        /// </summary>
        private ProjectFindWindow.Params m_parm_Project;

        /// <summary>
        /// Key of the current record as text; "-1" means not stored yet. DbInsert replaces it with
        /// the new key, ContinueAddNew and ComplexNew reset it to "-1", and choosing a split row
        /// sets it before that row is reloaded.
        /// </summary>
        public string Nidx { get; set; }
        /// <summary>
        /// When true and the window is in ADDNEW, the continue-save and keep-data boxes are shown,
        /// and a successful btnSave_Click resets the form through ContinueAddNew instead of
        /// closing.
        /// </summary>
        public bool IsShowContinue { private get; set; }
        /// <summary>
        /// Called with Nidx and the save mode after a save: after every successful split save, and
        /// after a normal save when the mode is ADDNEW.
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }
        /// <summary>
        /// Called with the key of a split row after DataDelete has removed it from the database and
        /// the grid.
        /// </summary>
        public SaveWindowDelegate DeleteHandler { private get; set; }

        /// <summary>
        /// Bill-note finder settings. Office and BizMode are set in Window_Loaded; the customer
        /// code and name follow the chosen customer, and txtAmount_TextChanged passes the current
        /// amount, so the finder works with the record's customer and amount.
        /// </summary>
        private BillnoteFindWindow.Params m_parm_bill = new BillnoteFindWindow.Params("");

        /// <summary>
        /// SALE or BUY. It picks MainTable (receive or payment), the labels, the balance column
        /// (cur_recvbl or cur_arrear), the slip tables (sale_m/sale_d or buy_m/buy_d) and the
        /// sales-only columns and steps.
        /// </summary>
        private BizMode m_BizMode;
        /// <summary>
        /// Set by Display_Setting from the dealtype code: 0 cash, 1 card, 2 bank book, 3 bill note,
        /// any other code OTHER. RefreshData and AssignData use it to decide which of fee, expire
        /// date and sub-account codes belong to the record.
        /// </summary>
        private PaymentType m_PaymentType;
        /// <summary>
        /// The stored record's amount + dc + usepoint. Get_cur adds it back in EDIT before taking
        /// off the new total; Set_OldValue sets it to 0 when the customer has changed, so nothing
        /// is added back to the new customer.
        /// </summary>
        private double m_fOldTot;
        /// <summary>
        /// The stored record's usepoint − savepoint. When the customer changes in EDIT, Save_After
        /// gives this amount back to the old customer's cur_pt, and with per-office balances to the
        /// office balance as well.
        /// </summary>
        private double m_fOldPoint;
        /// <summary>
        /// Linked slip number as shown after loading. IsValid checks the slip against the customer
        /// again only when txtSaleNum differs from this value or the customer has changed.
        /// </summary>
        private string m_sOldDealNo;
        /// <summary>
        /// Deal date as loaded into the window. IsValid refuses a save when it lies on or before
        /// the last closing date, and ReFreshSaleData may put it back when a slip link is removed.
        /// </summary>
        private DateTime m_dOldDealdate;

        /// <summary>
        /// Customer code as loaded, empty in ADDNEW. EDIT code compares it with fbCustomers.Code to
        /// find out whether the customer was changed and so whether the old customer's balance and
        /// points must be given back.
        /// </summary>
        private string m_ccode;
        /// <summary>
        /// The stored record's total. Before_Customers_Update adds it back to the old customer's
        /// balance, and GetRecvPayPrice adds it to the current balance to show the balance before
        /// this record.
        /// </summary>
        private double m_Total;
        /// <summary>
        /// Point type of the customer from PointEditTable. Value 1 enables txtSavepoint and makes
        /// SetSavePoint use the customer's cash and card rates; any other value gives rate 0.
        /// </summary>
        private int m_iPointIndex;

        /// <summary>
        /// "receive" for SALE and "payment" for BUY, set in the constructor and concatenated into
        /// each query that reads or writes the record table.
        /// </summary>
        private string MainTable = string.Empty;
        /// <summary>
        /// Read in Window_Loaded from user config. When true, IsValid saves a future-dated record
        /// without asking first.
        /// </summary>
        private bool m_bNotPopupOnFuture = false;
        /// <summary>
        /// Set by the caller before the window loads. True means m_SaleBuyCode is a slip key; false
        /// means it is a customer key. SetTotalDisPlay also uses it to open split entry for a
        /// linked sale in EDIT.
        /// </summary>
        public bool m_bSaleYn = false;
        /// <summary>
        /// Key passed in by the caller; -1 or 0 means nothing was passed. Window_Loaded hands it to
        /// SetResult once and then sets it to -1.
        /// </summary>
        public int m_SaleBuyCode { get; set; }
        /// <summary>
        /// Project to preselect once the customer is set. FindCust and SetResult look it up by code
        /// and then reset it to -1 so it applies once.
        /// </summary>
        public int m_ProjectCode { get; set; }
        /// <summary>
        /// Copied from AddonPointManage in Window_Loaded. It gates the point controls,
        /// SetPointIndex and the saved-point calculation.
        /// </summary>
        private bool m_bPointUseYn = false;
        /// <summary>
        /// Copied from AddonProjectManage in Window_Loaded. It gates the project finder and the
        /// customer-project link check in IsValid.
        /// </summary>
        private bool m_bProjectUseYn = false;
        /// <summary>
        /// RecvPayManageUC_BUY or RecvPayManageUC_SALE. It is the authority key for CheckAuth; with
        /// the underscore removed it names the user config that holds the close-prompt and
        /// bill-note auto-save options.
        /// </summary>
        private string m_Title_Name = string.Empty;
        /// <summary>
        /// Key (midx) of the linked sales or purchase slip, -1 when none. A value other than -1
        /// locks the customer, makes FindDealTotalByDealNum load the slip price, and makes saves
        /// refresh the slip panel and maybe publish a receipt.
        /// </summary>
        private int m_iMasterIndex = -1;
        /// <summary>
        /// Set by RefreshData when the loaded record has a slip link. The next EDIT pass of
        /// GetRecvPayPrice clears it instead of overwriting the amount with the slip price.
        /// </summary>
        private bool m_NoSetDealPriceYn = false;
        /// <summary>
        /// Split number shared by all rows of a split; empty when the record is not split. Set by
        /// CheckComplex, CheckResult or ComplexNumCreate, and cleared when the last split row is
        /// deleted.
        /// </summary>
        private string m_sComplexNum = "";
        /// <summary>
        /// Becomes true near the end of Window_Loaded; nothing in this class sets it back to false
        /// afterwards. dataGrid1_CurrentItemChanged ignores selections while it is false.
        /// </summary>
        private bool m_bComplexSelectYn = false;
        /// <summary>
        /// Keeps the key passed in by the caller after m_SaleBuyCode is reset to -1. Window_Closing
        /// compares the customer code with it as one of the signs that data was entered.
        /// </summary>
        private int tempcode = -1;

        /// <summary>
        /// Set by btnMoveMain_Click. When true, Window_Closing skips AssignData and the
        /// unsaved-changes question.
        /// </summary>
        private bool m_bCloseCompulsoin = false;
        /// <summary>
        /// When true, ReFreshSaleData calls SetComPlexAmount so the proposed amount is what the
        /// slip still lacks after the earlier split rows.
        /// </summary>
        private bool m_bComplexAmountYn = false;

        /// <summary>
        /// ISSUED when a SALE record in EDIT has a tax number. It blocks btnSave_Click,
        /// btnComplexSave_Click and btnComplexDelete_Click, and Window_Closing then closes without
        /// asking.
        /// </summary>
        private ReceiveTaxType m_ReceiveTaxType = ReceiveTaxType.NONE;

        /// <summary>
        /// Past-day permission read by SetToDay. Without it, CheckChangeDayYn refuses deal dates
        /// before m_DtToday.
        /// </summary>
        private bool m_bPastDayInputYn = false;
        /// <summary>
        /// Date read from the database by SetToDay, used as today for the past-day permission
        /// check.
        /// </summary>
        private DateTime m_DtToday;

        /// <summary>
        /// Raised by RefreshData around the line that writes the loaded date;
        /// dtpDealdate_EditValueChanged returns at once while it is true.
        /// </summary>
        private bool m_bNoDateEvent = false;
        /// <summary>
        /// Toggled by btnViewLedger_Click; it only selects which arrow image is shown.
        /// </summary>
        private bool m_bViewLedgerYn = false;
        private bool m_bComplexChangeYn = false;

        /// <summary>
        /// Date handed in by the caller for a new record. A default DateTime means none was passed.
        /// It is applied to the date picker once and then reset to the default.
        /// </summary>
        public DateTime m_bDealdateParam = new DateTime();

        /// <summary>
        /// Amount of the stored record. Save_After removes the card receivable entry built from
        /// this amount and m_fOldFee before adding a new entry, then stores the new values here.
        /// </summary>
        private double m_fOldAmount = 0d;
        /// <summary>
        /// Card fee of the stored record, paired with m_fOldAmount when the old card receivable
        /// entry is removed.
        /// </summary>
        private double m_fOldFee = 0d;
        /// <summary>
        /// Office the record belongs to. Under the shared-office options it is written into ocode
        /// and scopes the finders, bank-book queries and split queries; otherwise AssignData may
        /// set it from the customer.
        /// </summary>
        private int m_iOcode = -1;

        /// <summary>
        /// True when the office passed in differs from the login office under the shared-office
        /// options. Display_Setting then disables bill-note choice when AddonMarsaYn is on.
        /// </summary>
        private bool m_bNoPromissoryYn = false;
        /// <summary>
        /// Set after a normal save just before Close, so Window_Closing does not ask about unsaved
        /// changes for that close.
        /// </summary>
        private bool m_bDialogResult = false;

        /// <summary>
        /// Reread from user config each time a bill note is found. When true, choosing a bill note
        /// saves a new record at once through AutoSaveTrans.
        /// </summary>
        private bool m_bNoteAutoSave = true;
        /// <summary>
        /// True while a save replaces the record because its payment type changed. DataDeleteTotal
        /// then skips the delete log, Save_After skips giving the old total back, and SetAccount
        /// receives the flag.
        /// </summary>
        private bool m_bDealTypeChangeYn = false;
        /// <summary>
        /// Outcome of the last DeleteRow. The save paths stop when it is false, since the old
        /// record would otherwise be kept next to a new one.
        /// </summary>
        private bool m_bDeleteRowSuccYn = false;
        /// <summary>
        /// User option read in Window_Loaded. When true, Window_Closing closes without the
        /// unsaved-changes question.
        /// </summary>
        private bool m_bNoCancelMsgYn = false;
        /// <summary>
        /// User option read in Window_Loaded. When true, IsValid asks for confirmation before
        /// saving a record dated before today.
        /// </summary>
        private bool m_bShowPopupOnPast = false;
        /// <summary>
        /// User config for RecvPayManageUC plus the BizMode name; its id names the config that
        /// holds the past-date question option.
        /// </summary>
        private IConfigManager m_cfgSetting;

        /// <summary>
        /// Set from AddonUniqueSilver in the constructor. When true, CustomersAfterSucc and
        /// FindCust take the office from the chosen customer.
        /// </summary>
        private bool m_bUniqueYn = false;
        /// <summary>
        /// Created in the constructor for two specific database users; btnSave_Click checks the
        /// same two names before showing its error table after a save.
        /// </summary>
        private modAmaranth10 m_ModAmaranth10;

        /// <summary>
        /// Whether the loaded SALE record has a tax bill. RefreshData sets ISSUED when taxno is not
        /// empty and NONE otherwise; SetTotalDisPlay sets NONE for a new record.
        /// </summary>
        private enum ReceiveTaxType
        {
            NONE = 0,
            ISSUED = 1
        }

        /// <summary>
        /// Sets up what does not need loaded controls' data: office, flags, labels and MainTable by
        /// BizMode, and the user configs. The record itself is loaded later in Window_Loaded.
        /// </summary>
        public RecvPaySaveWindow_modeless(SaveMode _saveMode, BizMode _bizMode, int _iOcode = -1)
        {
            InitializeComponent();
            // The office defaults to the login office. With the shared-office options it can come
            // from the caller, and a different office blocks bill-note payments.
            this.m_iOcode = GVar.LoginUser.OfficeCode;
            this.m_bNoPromissoryYn = false;

            if (GVar.ConfigDB.AddonMarsaYn || GVar.ConfigDB.AddonCustShare)
            {
                if (_iOcode == -1)
                {
                    this.m_iOcode = GVar.LoginUser.OfficeCode;
                }
                else
                {
                    this.m_iOcode = _iOcode;
                }

                if (this.m_iOcode != GVar.LoginUser.OfficeCode)
                {
                    this.m_bNoPromissoryYn = true;
                }
            }

            m_BizMode = _bizMode;
            m_saveMode = _saveMode;
            m_PaymentType = PaymentType.CASH;
            m_fOldTot = 0;
            m_fOldPoint = 0;
            m_iMasterIndex = -1;
            m_NoSetDealPriceYn = false;
            m_sComplexNum = "";
            m_bComplexSelectYn = false;
            m_bCloseCompulsoin = false;
            m_bComplexAmountYn = false;
            m_ReceiveTaxType = ReceiveTaxType.NONE;
            m_bPastDayInputYn = false;
            m_bNoteAutoSave = true;

            // Only BUY and SALE are handled. Any other BizMode leaves MainTable empty and the
            // labels as designed, and the later queries are built without a table name.
            switch (m_BizMode)
            {
                case BizMode.BUY:
                    ControlsUtil.SetDocumentPanelBackground(this.basePnl, BizMode.BUY);
                    m_Title_Name = "RecvPayManageUC_BUY";
                    MainTable = "payment";
                    this.labBefore.Content = Properties.Resources.Str08002;
                    this.labTotal.Content = Properties.Resources.Str08004;
                    this.labAmount.Content = Properties.Resources.Str08006;
                    this.labPresent.Content = Properties.Resources.Str08008;
                    this.grbDeal.Header = Properties.Resources.Str06180;
                    this.chkBaseDay.Content = Properties.Resources.Str06174;
                    this.chkPrevBaln.Content = Properties.Resources.Str06178;
                    this.chkIncludeSale.Content = Properties.Resources.Str09288;
                    this.labDealdate.Content = Properties.Resources.Str08010;
                    this.labFindSale.Content = Properties.Resources.Str05034;
                    this.labDc.Content = Properties.Resources.Str06181;
                    this.labBankbook.Content = Properties.Resources.Str06175;
                    this.chkKeepDate.Content = Properties.Resources.Str12006;
                    break;

                case BizMode.SALE:
                    ControlsUtil.SetDocumentPanelBackground(this.basePnl, BizMode.SALE);
                    m_Title_Name = "RecvPayManageUC_SALE";
                    MainTable = "receive";
                    this.labBefore.Content = Properties.Resources.Str00095;
                    this.labTotal.Content = Properties.Resources.Str03194;
                    this.labAmount.Content = Properties.Resources.Str00051;
                    this.labPresent.Content = Properties.Resources.Str03198;
                    this.grbDeal.Header = Properties.Resources.Str00897;
                    this.chkBaseDay.Content = Properties.Resources.Str03196;
                    this.chkPrevBaln.Content = Properties.Resources.Str03197;
                    this.chkIncludeSale.Content = Properties.Resources.Str09287;
                    this.labDealdate.Content = Properties.Resources.Str08011;
                    this.labFindSale.Content = Properties.Resources.Str01514;
                    this.labDc.Content = Properties.Resources.Str00073;
                    this.labBankbook.Content = Properties.Resources.Str03192;
                    this.chkKeepDate.Content = Properties.Resources.Str12005;
                    break;
            }
            // m_cfgForm is keyed by this class's type name, and its id keys the grid settings, so
            // both belong to the same form entry.
            m_dbObject = new RecvPayTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_cfgSetting = GMod.GetUserConfig("RecvPayManageUC" + m_BizMode.ToString(), 1);
            // "-1" means no stored record. In ADDNEW, LoadDataTable then returns an empty table
            // with the record's columns, and Window_Loaded adds a new row to it.
            this.Nidx = "-1";
            // Two specific database user names get the m_ModAmaranth10 instance; any other user
            // leaves it null, and btnSave_Click uses it only under the same test.
            if (GVar.Db.DbUser == "zendatro" || GVar.Db.DbUser == "jalrotor")
            {
                m_ModAmaranth10 = modAmaranth10.Instance;
            }

            if (GVar.ConfigDB.AddonUniqueSilver)
            {
                m_bUniqueYn = true;
            }
        }

        #region 이벤트

        /// <summary>
        /// Order matters here: finder parameters and combo items are set before LoadDataTable and
        /// RefreshData fill the controls, the split view and closing-date lock come after, and the
        /// stored amount and fee are read from the boxes at the very end.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.txtRemarks.MaxLength = 100;

            // Both add-on flags are copied first, because SetToDay, the point controls and the
            // project finder below depend on them.
            m_bPointUseYn = GVar.ConfigDB.AddonPointManage;
            m_bProjectUseYn = GVar.ConfigDB.AddonProjectManage;
            // 컨트롤 초기화
            SetToDay();

            // Saved points start disabled; SetPointIndex enables them later for a customer whose
            // point type is 1.
            if (m_bPointUseYn)
            {
                m_iPointIndex = 0;
                this.txtSavepoint.IsEnabled = false;
            }

            if (m_bProjectUseYn)
            {
                // The project finder may add new projects and requires a customer search first;
                // its office follows the same shared-office rule as the other finders.
                m_parm_Project = new ProjectFindWindow.Params("");
                if (GVar.ConfigDB.AddonMarsaYn || GVar.ConfigDB.AddonCustShare)
                {
                    m_parm_Project.Ocode = this.m_iOcode;
                }
                else
                {
                    m_parm_Project.Ocode = GVar.LoginUser.OfficeCode;
                }

                m_parm_Project.IsAllowAddNew = true;
                m_parm_Project.IsMustCustomerSearch = true;

                this.fbProject.Parms = m_parm_Project;
                this.pnlFbProject.Visibility = Visibility.Visible;
            }

            // When the shared load step returns false the window closes before any data is read or
            // any finder is set up.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                // 창 닫기
                this.Close();
                return;
            }
            // 비지니스 규칙에 따라, 콤보 박스 아이템 구성 하기
            FillComboBoxUtil.Fill(cmbDealType, RecvPayTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE);

            // Each finder gets the same office: m_iOcode under the shared-office options,
            // otherwise the login office. The customer and card finders also get the BizMode.
            CustomersFindWindow.Params Cparams = new CustomersFindWindow.Params("");
            if (GVar.ConfigDB.AddonMarsaYn || GVar.ConfigDB.AddonCustShare)
            {
                Cparams.Ocode = this.m_iOcode;
            }
            else
            {
                Cparams.Ocode = GVar.LoginUser.OfficeCode;
            }
            Cparams.BizMode = m_BizMode;
            this.fbCustomers.Parms = Cparams;

            CreditCardFindWindow.Params Crparams = new CreditCardFindWindow.Params("");
            if (GVar.ConfigDB.AddonMarsaYn|| GVar.ConfigDB.AddonCustShare)
            {
                Crparams.Ocode = this.m_iOcode;
            }
            else
            {
                Crparams.Ocode = GVar.LoginUser.OfficeCode;
            }

            Crparams.BizMode = m_BizMode;
            Crparams.IsAllowAddNew = true;
            this.fbCRCard.Parms = Crparams;

            if (GVar.ConfigDB.AddonMarsaYn || GVar.ConfigDB.AddonCustShare)
            {
                m_parm_bill.Ocode = this.m_iOcode;
            }
            else
            {
                m_parm_bill.Ocode = GVar.LoginUser.OfficeCode;
            }

            // Sales limit the bill-note finder to SALE notes; purchases may pick from both sides
            // (BizMode.BOTH), since a received note can be paid out.
            if (m_BizMode == BizMode.SALE)
            {
                m_parm_bill.BizMode = m_BizMode;
            }
            else
            {
                m_parm_bill.BizMode = BizMode.BOTH;
            }

            // The bank-book finder may add new accounts and uses the same office rule as the other
            // finders.
            BankbookFindWindow.Params Bparams = new BankbookFindWindow.Params("");

            if (GVar.ConfigDB.AddonMarsaYn || GVar.ConfigDB.AddonCustShare)
            {
                Bparams.Ocode = this.m_iOcode;
            }
            else
            {
                Bparams.Ocode = GVar.LoginUser.OfficeCode;
            }
            Bparams.IsAllowAddNew = true;
            this.fbBankbook.Parms = Bparams;

            this.fbBNote.Parms = m_parm_bill;

            // All amount boxes use the configured decimal count, so values shown and values read
            // back through Value agree.
            this.txtAmount.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            this.txtDc.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            this.txtBefore.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            this.txtTotal.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            this.txtPresent.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            this.txtDealPrice.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            FillComboBoxUtil.Fill(this.cmbUsersType, RecvPayTable.GetFillComboBoxDataUsersType(m_BizMode), FillComboBoxUtil.TopItemType.NONE);
            // Options are kept in m_cfgForm as the strings "True" and "False"; any stored value
            // other than "False" counts as checked.
            if (m_cfgForm.GetValue("chkKeepData", false.ToString()) == false.ToString())
            {
                this.chkKeepData.IsChecked = false;
            }
            else
            {
                this.chkKeepData.IsChecked = true;
            }
            // 전표 TALBE 정보 얻기
            if (LoadDataTable(Nidx) == false)
            {
                // 창닫기
                this.Close();
                return;
            }

            // The start field comes from config, default "0": 0 focuses the customer, 1 the
            // payment type, anything else the amount. int.Parse throws if the stored value is not
            // a number.
            this.cmbStartLocation.SelectedIndex = int.Parse(m_cfgForm.GetValue("시작위치", "0"));
            if (this.cmbStartLocation.SelectedIndex == 0)
            {
                this.fbCustomers.Focus();
            }
            else if (this.cmbStartLocation.SelectedIndex == 1)
            {
                this.cmbDealType.Focus();
            }
            else
            {
                this.txtAmount.Focus();
            }

            switch (m_saveMode)
            {
                // A new record gets a fresh row dated today, with the payment type, input path,
                // empty customer and the default employee and project names.
                case SaveMode.ADDNEW:
                    switch (m_BizMode)
                    {
                        case BizMode.BUY:
                            Title = Title.Replace(Properties.Resources.Str01513, Properties.Resources.Str00749);
                            break;

                        case BizMode.SALE:
                            Title = Title.Replace(Properties.Resources.Str01513, Properties.Resources.Str00744);
                            break;
                    }
                    Title = Title + Properties.Resources.Str04012;
                    m_dbObject.GetNewRow(m_dtTable);
                    // The date is written as invariant yyyy-MM-dd text; RefreshData turns it back
                    // into a date for the picker.
                    this.m_dtTable.Rows[0]["dealdate"] = DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                    // With the fixed payment type option on, the type stored in config is
                    // restored; otherwise cash (0) is selected. The row then takes the combo's
                    // value.
                    if (m_cfgForm.GetValue("chkDealTypeFix", false.ToString()) == true.ToString())
                    {
                        this.cmbDealType.SelectedValue = m_cfgForm.GetValue("cmbDealType", "0");
                    }
                    else
                    {
                        this.cmbDealType.SelectedValue = 0;
                    }

                    this.m_dtTable.Rows[0]["dealtype"] = this.cmbDealType.SelectedValue;
                    this.m_dtTable.Rows[0]["input_type"] = DataInputPath.BASIC;
                    this.m_dtTable.Rows[0]["ccode"] = DBNull.Value;
                    this.m_dtTable.Rows[0]["charge_code"] = 0;
                    this.m_dtTable.Rows[0]["charge_name"] = Properties.Resources.Str00396;
                    this.m_dtTable.Rows[0]["gcode"] = 0;
                    this.m_dtTable.Rows[0]["const_name"] = Properties.Resources.Str00396;

                    // AcceptChanges makes these defaults the row's Original values, so
                    // AssignData's dealtype comparison and the close check see only what the user
                    // changes afterwards.
                    m_dtTable.Rows[0].AcceptChanges();

                    // The copy is taken after the defaults are accepted, so a failed save goes
                    // back to this blank record rather than to an empty table.
                    m_dtTable_Copy = m_dtTable.Copy();

                    // Bill note (type 3) as the restored fixed type enables the bill-note finder
                    // at once.
                    if (int.Parse(this.cmbDealType.SelectedValue.ToString()) == 3)
                    {
                        this.fbBNote.IsEnabled = true;
                    }

                    break;

                case SaveMode.EDIT:
                    switch (m_BizMode)
                    {
                        case BizMode.BUY:
                            Title = Title.Replace(Properties.Resources.Str01513, Properties.Resources.Str00749);
                            break;

                        case BizMode.SALE:
                            Title = Title.Replace(Properties.Resources.Str01513, Properties.Resources.Str00744);
                            break;
                    }
                    Title = Title + Properties.Resources.Str04013;
                    break;
            }
            // The continue-save option applies only to a new record opened with IsShowContinue; in
            // every other case both boxes are hidden.
            if (m_saveMode == SaveMode.ADDNEW && IsShowContinue == true)
            {
                if (m_cfgForm.GetValue("chkContinueSave", false.ToString()) == false.ToString())
                {
                    this.chkContinueSave.IsChecked = false;
                }
                else
                {
                    this.chkContinueSave.IsChecked = true;
                }
                this.chkKeepData.Visibility = Visibility.Visible;
            }
            else
            {
                this.chkContinueSave.Visibility = Visibility.Hidden;
                this.chkKeepData.Visibility = Visibility.Hidden;
            }

            // The future-date option comes from a config with a fixed name; the past-date option
            // from the config named by m_cfgSetting's id.
            m_bNotPopupOnFuture = bool.Parse(GMod.GetUserConfig("RecvPaySaveWindow", 1).GetValue("입출금전표_미래일자팝업제외", false.ToString()));

            m_bShowPopupOnPast = bool.Parse(GMod.GetUserConfig(m_cfgSetting.GetID().ToString(), 1).GetValue("입출금전표_과거일자팝업표시", false.ToString()));

            // 전표정보 보이기
            if (RefreshData() == false)
            {
                // 창닫기
                this.Close();
                return;
            }

            // The balance and fixed-type options are restored after RefreshData, so the first
            // balance lookup does not yet see them.
            if (m_cfgForm.GetValue("chkBaseDay", false.ToString()) == false.ToString())
            {
                this.chkBaseDay.IsChecked = false;
            }
            else
            {
                this.chkBaseDay.IsChecked = true;
            }

            if (m_cfgForm.GetValue("chkPrevBaln", false.ToString()) == false.ToString())
            {
                this.chkPrevBaln.IsChecked = false;
            }
            else
            {
                this.chkPrevBaln.IsChecked = true;
            }

            if (m_cfgForm.GetValue("chkDealTypeFix", false.ToString()) == false.ToString())
            {
                this.chkDealTypeFix.IsChecked = false;
            }
            else
            {
                this.chkDealTypeFix.IsChecked = true;
            }

            //컨트롤 탭
            ControlsUtil.SetTabStop(this.dtpDealdate, true, KeyboardNavigationMode.Once);

            // Each skip option removes its fields from tab order. The matching click handlers near
            // the end store the choice and toggle the same fields.
            if (m_cfgForm.GetValue("chkAmountSkip", false.ToString()) == false.ToString())
            {
                this.chkAmountSkip.IsChecked = false;
                this.txtAmount.IsTabStop = true;
            }
            else
            {
                this.chkAmountSkip.IsChecked = true;
                this.txtAmount.IsTabStop = false;
            }

            if (m_cfgForm.GetValue("chkDcSkip", false.ToString()) == false.ToString())
            {
                this.chkDcSkip.IsChecked = false;
                this.txtDc.IsTabStop = true;
                this.txtDc_rate.IsTabStop = true;
            }
            else
            {
                this.chkDcSkip.IsChecked = true;
                this.txtDc.IsTabStop = false;
                this.txtDc_rate.IsTabStop = false;
            }

            if (m_cfgForm.GetValue("chkRemarksSkip", false.ToString()) == false.ToString())
            {
                this.chkRemarksSkip.IsChecked = false;
                this.txtRemarks.IsTabStop = true;
            }
            else
            {
                this.chkRemarksSkip.IsChecked = true;
                this.txtRemarks.IsTabStop = false;
            }

            if (m_cfgForm.GetValue("chkUsersTypeSkip", false.ToString()) == false.ToString())
            {
                this.chkUsersTypeSkip.IsChecked = false;
                ControlsUtil.SetTabStop(this.cmbUsersType, true, KeyboardNavigationMode.Once);
            }
            else
            {
                this.chkUsersTypeSkip.IsChecked = true;
                ControlsUtil.SetTabStop(this.cmbUsersType, false, KeyboardNavigationMode.Once);
            }

            if (m_cfgForm.GetValue("chkNoneSkip", false.ToString()) == false.ToString())
            {
                this.chkNoneSkip.IsChecked = false;
                this.txtDealNum.IsTabStop = true;
                this.txtSaleNum.IsTabStop = true;
            }
            else
            {
                this.chkNoneSkip.IsChecked = true;
                this.txtDealNum.IsTabStop = false;
                this.txtSaleNum.IsTabStop = false;
            }

            if (m_cfgForm.GetValue("chkOffsetSkip", false.ToString()) == false.ToString())
            {
                this.chkOffsetSkip.IsChecked = false;
                this.btnOffset.IsTabStop = true;
                this.txtOffset.IsTabStop = true;
            }
            else
            {
                this.chkOffsetSkip.IsChecked = true;
                this.btnOffset.IsTabStop = false;
                this.txtOffset.IsTabStop = false;
            }

            if (m_cfgForm.GetValue("chkEmployeesSkip", false.ToString()) == false.ToString())
            {
                this.chkEmployeesSkip.IsChecked = false;
                this.fbEmployees.IsTabStop = true;
            }
            else
            {
                this.chkEmployeesSkip.IsChecked = true;
                this.fbEmployees.IsTabStop = false;
            }

            if (m_cfgForm.GetValue("chkIncludeSale", false.ToString()) == false.ToString())
            {
                this.chkIncludeSale.IsChecked = false;
            }
            else
            {
                this.chkIncludeSale.IsChecked = true;
            }

            // In EDIT the previous-balance and include-sale boxes and their help button are
            // hidden; GetRecvPayPrice uses those boxes only when proposing the amount of a new
            // record.
            if (m_saveMode == SaveMode.EDIT)
            {
                this.chkPrevBaln.Visibility = Visibility.Hidden;
                this.chkIncludeSale.Visibility = Visibility.Hidden;
                this.btnCate.Visibility = Visibility.Hidden;
            }
            else
            {
                this.chkPrevBaln.Visibility = Visibility.Visible;
                this.chkIncludeSale.Visibility = Visibility.Visible;
                this.btnCate.Visibility = Visibility.Visible;
            }

            // Point buttons appear only for sales with point management, and the amount-skip box
            // is hidden in that case.
            if (m_bPointUseYn)
            {
                if (m_BizMode == BizMode.SALE)
                {
                    this.chkAmountSkip.Visibility = Visibility.Hidden;
                    this.btnPoint.Visibility = Visibility.Visible;
                    this.txtSavepoint.Visibility = Visibility.Visible;
                }
                else
                {
                    this.chkAmountSkip.Visibility = Visibility.Visible;
                    this.btnPoint.Visibility = Visibility.Hidden;
                    this.txtSavepoint.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                this.chkAmountSkip.Visibility = Visibility.Visible;
                this.btnPoint.Visibility = Visibility.Hidden;
                this.txtSavepoint.Visibility = Visibility.Hidden;
            }

            // A slip key passed in opens the window on that slip's payments; it is then reset so
            // it is used only once.
            if (this.m_SaleBuyCode != -1 && this.m_SaleBuyCode != 0)
            {
                // The key is kept in tempcode before m_SaleBuyCode is cleared, so Window_Closing
                // can still compare against it.
                tempcode = this.m_SaleBuyCode;
                this.SetResult(this.m_SaleBuyCode, this.m_bSaleYn);
                this.m_SaleBuyCode = -1;
                // The ledger button appears only when the window was opened with a key.
                this.btnMoveMain.Visibility = Visibility.Visible;
            }
            else
            {
                // Without a key, a new record may take the caller's date and opens in the single
                // view.
                if (m_saveMode == SaveMode.ADDNEW)
                {
                    // A default DateTime (0001-01-01) means no date was passed in.
                    if (m_bDealdateParam.ToString("yyyy-MM-dd") != "0001-01-01")
                    {
                        this.dtpDealdate.EditValue = m_bDealdateParam;
                        m_bDealdateParam = new DateTime();
                    }

                    ComplexView(false);
                }
                else
                {
                    // EDIT opens in split view when the stored record has a complexnum;
                    // CheckComplex also stores that number in m_sComplexNum.
                    if (CheckComplex(Nidx) == true)
                    {
                        ComplexView(true);
                    }
                    else
                    {
                        ComplexView(false);
                    }
                }
                this.btnMoveMain.Visibility = Visibility.Hidden;
            }

            // The grid is styled after the view is chosen and before split rows are bound to it.
            InitSpread();

            // Split rows are loaded only in EDIT. With more than one row, the grid focus moves to
            // the row of the current record.
            if (m_saveMode == SaveMode.EDIT)
            {
                LoadDataComplexTable();

                if (m_dtTable_Complex != null)
                {
                    if (m_dtTable_Complex.Rows.Count > 1)
                    {
                        MoveComplexSelectRow();
                    }
                }
            }

            m_bComplexSelectYn = true;

            // A record dated on or before the last closing date opens read-only for saving.
            if (DateTime.Compare(dtpDealdate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                this.btnSave.IsEnabled = false;
                this.lblClosingCaption.Visibility = Visibility.Visible;
                this.dtpDealdate.IsEnabled = false;
            }

            // Sets the split and save buttons from m_dtTable_Complex and may open split entry for
            // a linked sale whose price and paid amount differ.
            SetTotalDisPlay();

            // Locks or unlocks the payment type combo from the fixed-type box restored above.
            Setting_DealTypeFix();

            // For a new record, presets a bank book or card when the selected payment type needs
            // one.
            AutoBankcode();

            AutoCardcode();

            // The amount and card fee at load time are kept for that removal, so they must be read
            // before any edit.
            this.m_fOldAmount = double.Parse(this.txtAmount.Text);
            this.m_fOldFee = double.Parse(this.txtChargeCard.Text);

            // The close-prompt option lives in the config named by the title key without its
            // underscore.
            m_bNoCancelMsgYn = bool.Parse(GMod.GetUserConfig(m_Title_Name.Replace("_", ""), 1).GetValue("입출금전표_닫기확인메시지생략", "False"));

            // Print is offered only for a stored sale. When btnMoveMain's visibility equals the
            // window's own, print gets a left margin of 5.
            if (m_BizMode == BizMode.SALE && m_saveMode == SaveMode.EDIT)
            {
                this.btnPrint.Visibility = Visibility.Visible;
                if (this.btnMoveMain.Visibility == this.Visibility)
                {
                    this.btnPrint.Margin = new Thickness(5, 0, 0, 0);
                }
            }
            else
            {
                this.btnPrint.Visibility = Visibility.Hidden;
            }
            // In EDIT the balances are read again with the options restored above, the present
            // balance is shown, and the fixed-type box is checked.
            if (m_saveMode == SaveMode.EDIT)
            {
                this.GetRecvPayPrice(fbCustomers.Code);
                this.DispPresent(GMod.ConvertToDouble(txtTotal.Text));
                this.chkDealTypeFix.IsChecked = true;
            }
        }

        /// <summary>
        /// Chooses which controls can be used from the save mode, the slip link and the split rows.
        /// For a linked sale in EDIT whose price and paid amount differ it clicks the split buttons
        /// itself, which can start a new split row.
        /// </summary>
        private void SetTotalDisPlay()
        {
            switch (m_saveMode)
            {
                // A new record enables the payment type, hides the tax-bill panel and shows the
                // start-location choice; the bill-note finder is enabled only for type 3.
                case SaveMode.ADDNEW:
                    if (int.Parse(this.cmbDealType.SelectedValue.ToString()) == 3)
                    {
                        this.fbBNote.IsEnabled = true;
                    }
                    else
                    {
                        this.fbBNote.IsEnabled = false;
                    }
                    this.cmbDealType.IsEnabled = true;
                    this.chkDealTypeFix.IsEnabled = true;
                    this.dcp_Taxbill.Visibility = Visibility.Hidden;
                    this.dcp_StartLocation.Visibility = Visibility.Visible;
                    m_ReceiveTaxType = ReceiveTaxType.NONE;
                    break;

                case SaveMode.EDIT:
                    // In EDIT the tax-bill panel replaces the start-location choice for sales;
                    // purchases keep the panels as they were.
                    if (m_BizMode == BizMode.SALE)   // 매출입금 세계산
                    {
                        this.dcp_Taxbill.Visibility = Visibility.Visible;
                        this.dcp_StartLocation.Visibility = Visibility.Hidden;
                    }
                    break;
            }

            // The fixed-type option disables the payment type combo here, after the ADDNEW branch
            // above enabled it.
            if (m_cfgForm.GetValue("chkDealTypeFix", false.ToString()) == true.ToString())
            {
                this.cmbDealType.IsEnabled = false;
            }

            this.btnFindSaleNum.IsEnabled = true;
            this.btnFindSaleCancel.IsEnabled = true;
            // A linked slip keeps the customer locked; -1 leaves it open. The split cases below
            // may lock it again.
            if (m_iMasterIndex == -1)
            {
                this.fbCustomers.IsEnabled = true;
            }
            else
            {
                this.fbCustomers.IsEnabled = false;
            }

            // With no split table the window works as a single-record editor: split buttons off,
            // save and split view on.
            if (m_dtTable_Complex == null)
            {
                this.btnComplexNew.IsEnabled = false;
                this.btnComplexDelete.IsEnabled = false;
                this.btnSaveView.IsEnabled = true;
                this.fbCustomers.IsEnabled = true;
                this.btnSave.IsEnabled = true;

                // The price and amount are compared exactly. For example, slip price 50000 and
                // paid amount 30000 differ, so split view opens and a new split row starts for the
                // rest.
                if (m_bSaleYn && m_saveMode == SaveMode.EDIT)
                {
                    double m_dealprice = double.Parse(this.txtDealPrice.Text.ToString());
                    double m_amount = double.Parse(this.txtAmount.Text.ToString());
                    if (m_dealprice != m_amount)
                    {
                        this.btnSaveView.Visibility = Visibility.Visible;
                        this.btnComplexNew.IsEnabled = true;
                        // For a linked slip whose price differs from the paid amount, split entry
                        // opens and a new split row starts at once.
                        ControlsUtil.PerformClick(this.btnSaveView);
                        ControlsUtil.PerformClick(this.btnComplexNew);
                        return;
                    }
                }
            }
            else
            {
                // No split rows means normal saving. With one or more split rows, saving goes
                // through the split buttons and the customer is locked.
                if (m_dtTable_Complex.Rows.Count == 0)
                {
                    this.btnComplexNew.IsEnabled = false;
                    this.btnComplexDelete.IsEnabled = false;
                    this.btnSaveView.IsEnabled = true;
                    this.fbCustomers.IsEnabled = true;
                    this.btnSave.IsEnabled = true;
                    return;
                }
                else if (m_dtTable_Complex.Rows.Count == 1)
                {
                    // A single split row still disables normal save; from here on, saving goes
                    // through the split buttons.
                    this.btnComplexNew.IsEnabled = true;
                    this.btnComplexDelete.IsEnabled = true;
                    this.btnSaveView.IsEnabled = false;
                    this.fbCustomers.IsEnabled = false;
                    this.btnSave.IsEnabled = false;
                    return;
                }
                else if (m_dtTable_Complex.Rows.Count > 1)
                {
                    this.btnComplexNew.IsEnabled = true;
                    this.btnComplexDelete.IsEnabled = true;
                    this.btnSaveView.IsEnabled = false;
                    this.fbCustomers.IsEnabled = false;
                    this.btnSave.IsEnabled = false;

                    if (m_bSaleYn && m_saveMode == SaveMode.EDIT)
                    {
                        double m_dealprice = double.Parse(this.txtDealPrice.Text.ToString());
                        // With several split rows, their total sum is compared with the slip
                        // price. For example, rows of 30000 and 15000 against a price of 50000 sum
                        // to 45000, so a new split row is started.
                        double m_amount = double.Parse(m_dtTable_Complex.Compute("Sum(total)", "").ToString());
                        if (m_dealprice != m_amount)
                        {
                            this.btnSaveView.Visibility = Visibility.Visible;
                            this.btnComplexNew.IsEnabled = true;
                            ControlsUtil.PerformClick(this.btnSaveView);
                            ControlsUtil.PerformClick(this.btnComplexNew);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the grid style and shows amount, dc and total as numbers with the configured
        /// decimals, each with a footer total.
        /// </summary>
        private void InitSpread()
        {
            // 컨트롤 초기화 코드 넣기
            dataGrid1.SetMjStyle(m_cfgGrid, this,
                MjDataGrid.MjDataGridStyle.NORMAL
                , MjDataGrid.CustomSummaryType.None);

            dataGrid1.SetColumnTypeNumber("amount", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("total", GVar.ConfigDB.OptAmtDecNum);

            dataGrid1.AddTotalSummary("amount", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("dc", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("total", GVar.ConfigDB.OptAmtDecNum);
        }

        /// <summary>
        /// Without input or edit rights the window saves its layout and closes with no question.
        /// Otherwise it copies the fields into the row and may ask before unsaved changes are lost.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    if (GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.INPUT, false, true, false) == false)
                    {
                        GMod.WindowClosingCommon(this, m_cfgForm);
                        return;
                    }
                    break;

                case SaveMode.EDIT:
                    if (GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.EDIT, false, true, false) == false)
                    {
                        GMod.WindowClosingCommon(this, m_cfgForm);
                        return;
                    }
                    break;
            }
            // An empty m_sComplexNum means this record is not part of a split.
            if (this.m_sComplexNum == "")
            {
                // A forced close, a close after a normal save, or a missing row skips the check.
                if (m_bCloseCompulsoin == false && m_bDialogResult == false && m_dtTable != null && m_dtTable.Rows.Count > 0)
                {
                    // AssignData writes the current fields into row 0, so its RowState reflects
                    // every edit made since loading.
                    if (AssignData() == true)
                    {
                        // The unsaved-changes prompt appears only when the row has changed and the
                        // customer, amount or discount differs from the start values. An issued
                        // tax bill, or the user option to skip the prompt, closes without asking.
                        if (m_dtTable.Rows[0].RowState == DataRowState.Modified)
                        {
                            // With no key passed in, tempcode is -1, so this test is true and any
                            // modified row leads on to the question. For example, opened with key
                            // 15 and the customer still 15, a changed remark with amount and
                            // discount both 0 closes without asking.
                            if (fbCustomers.Code != tempcode.ToString() || this.txtAmount.Value != 0 || this.txtDc.Value != 0)
                            {
                                if (m_ReceiveTaxType != ReceiveTaxType.ISSUED && m_bNoCancelMsgYn == false && MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No)
                                {
                                    e.Cancel = true;
                                    return;
                                }
                            }
                        }
                    }
                }

                // Saves the window layout and config on every close that gets past the question.
                GMod.WindowClosingCommon(this, m_cfgForm);
            }
            else
            {
                // A split record uses the same check before closing.
                if (m_bCloseCompulsoin == false && m_bDialogResult == false && m_dtTable != null && m_dtTable.Rows.Count > 0)
                {
                    if (AssignData() == true)
                    {
                        if (m_dtTable.Rows[0].RowState == DataRowState.Modified)
                        {
                            if (fbCustomers.Code.ToString() != tempcode.ToString() || this.txtAmount.Value != 0 || this.txtDc.Value != 0)
                            {
                                if (m_ReceiveTaxType != ReceiveTaxType.ISSUED && m_bNoCancelMsgYn == false && MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No)
                                {
                                    e.Cancel = true;
                                    return;
                                }
                            }
                        }
                    }
                }

                // The layout is saved before the split number may be cleared below.
                GMod.WindowClosingCommon(this, m_cfgForm);
                // When only one split row is left, the window leaves no one-row group behind and
                // clears the split number on close.
                if (m_dtTable_Complex.Rows.Count == 1)
                {
                    this.DeleteComplexNum();
                }
            }
        }

        /// <summary>
        /// The owner is activated first so focus goes back to it; Window_Closing still decides
        /// whether the close goes ahead.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Window owner = this.Owner;
            if (owner != null)
            {
                owner.Activate();
            }
            this.Close();
        }

        #endregion 이벤트

        #region RefreshDisplay && LoadDataTable

        /// <summary>
        /// Builds one SELECT over MainTable joined to the customer and lookup tables, with extra
        /// columns for SALE. It returns false on a failed query, or in EDIT when no row matches; in
        /// ADDNEW an empty result is expected.
        /// </summary>
        private bool LoadDataTable(string _code)
        {
            string strQry = "select ";
            strQry = strQry + " m.nidx, m.dealdate, ";
            strQry = strQry + " m.ocode, m.ccode, c.comp_alias, c.comp_name, ";
            strQry = strQry + " m.amount, m.total, m.dc, m.dealtype, ";
            strQry = strQry + " m.fee, m.subcode, m.submemo, ";
            strQry = strQry + " m.expiredate, m.charge_code, ";
            strQry = strQry + " e3.name as charge_name, m.remarks, ";
            strQry = strQry + " m.dealidx, m.input_type, ";
            strQry = strQry + " m.billnote_code, bi.code as billnote_name, ";
            strQry = strQry + " m.card_code, cc.name as card_name, ";
            strQry = strQry + " m.bankbook_code, bb.name as bank_name, ";
            strQry = strQry + " m.`savepoint`, ";
            strQry = strQry + " m.usepoint, ";
            // oldtot is the whole amount this record took off the balance, and oldpoint is its net
            // point change. For example, amount 9000 + dc 1000 + usepoint 500 gives oldtot 10500,
            // and usepoint 500 − savepoint 200 gives oldpoint 300.
            strQry = strQry + " m.amount + m.dc + m.usepoint as oldtot, ";
            strQry = strQry + " m.usepoint - m.`savepoint` as oldpoint, ";
            strQry = strQry + " m.gcode, ct.const_name as const_name, ";
            strQry = strQry + " m.accountbook_code,";

            // These columns exist only in the receive table, so they are read for sales only.
            if (m_BizMode == BizMode.SALE)
            {
                strQry = strQry + " m.ret_pair_nidx,";
                strQry = strQry + " m.approvaltype,";
                strQry = strQry + " m.changemoney,";
            }

            strQry = strQry + " m.data_creator, e2.name as data_creator_name, ";
            strQry = strQry + " m.data_updater, e1.name as data_updater_name, ";
            strQry = strQry + " m.data_updated, m.data_created,";
            // The two balances are netted against each other. For example, cur_arrear 30000 and
            // cur_recvbl 5000 give cur_arrear 25000 and cur_recvbl −25000.
            strQry = strQry + " c.cur_arrear - c.cur_recvbl as cur_arrear, c.cur_recvbl - c.cur_arrear  as cur_recvbl, m.taxno, m.userstype";
            strQry = strQry + " ,m.b_logcode";
            if (m_BizMode == BizMode.SALE)
            {
                strQry = strQry + ", m.bf_recvbl_back, m.cancel_flag, m.pos_close_key";
            }

            strQry = strQry + " , m.dealnum_recv";
            if (m_BizMode == BizMode.SALE)
            {
                strQry = strQry + " , m.depositor_name";
            }
            strQry = strQry + " from " + MainTable + " m ";
            // The inner join to customers drops a record whose customer row is missing, so EDIT
            // then gets no row and returns false.
            strQry = strQry + " inner join customers c on m.ccode = c.code ";
            strQry = strQry + " left join employees e1 on m.data_updater = e1.code ";
            strQry = strQry + " left join employees e2 on m.data_creator = e2.code ";
            strQry = strQry + " left join employees e3 on m.charge_code = e3.code ";
            strQry = strQry + " LEFT JOIN billnote bi ON m.billnote_code = bi.code ";
            strQry = strQry + " LEFT JOIN credit_card cc on m.card_code = cc.nidx ";
            strQry = strQry + " LEFT JOIN bankbook bb on m.bankbook_code = bb.nidx ";
            strQry = strQry + " LEFT JOIN constrt ct ON m.gcode = ct.code ";

            // int.Parse turns the key into a number before it goes into the query. A key that is
            // not a number throws FormatException.
            strQry = strQry + " where m.nidx = " + int.Parse(_code).ToString();

            m_dtTable = GVar.Db.GetDataTable(strQry);
            if (m_dtTable == null)
            {
                return false;
            }
            else
            {
                // In EDIT the copy is the stored record. ADDNEW takes its copy in Window_Loaded
                // after the defaults are set.
                if (m_saveMode == SaveMode.EDIT)
                {
                    m_dtTable_Copy = m_dtTable.Copy();
                }
            }
            if (m_saveMode == SaveMode.EDIT && m_dtTable.Rows.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills the controls from row 0 and sets state that depends on the record: customer,
        /// finders, points, tax-bill label and slip link. It returns true at the end, and callers
        /// close the window on false.
        /// </summary>
        private bool RefreshData()
        {
            // Row 0 must already exist; in ADDNEW callers add a new row before calling.
            DataRow dr = m_dtTable.Rows[0];

            // The flag stops dtpDealdate_EditValueChanged from running the closing-date check and
            // the balance reload while the date is set from the record.
            m_bNoDateEvent = true;
            this.dtpDealdate.EditValue = GMod.ConvertToDateTime(dr["dealdate"]);
            m_bNoDateEvent = false;
            // The loaded date is kept for IsValid and for ReFreshSaleData.
            m_dOldDealdate = dtpDealdate.DateTime;

            // A dealtype marked hidden is added back to the combo so older records still show
            // their type.
            DataRow drCodeDictionary = GVar.Db.GetDataRow(string.Format("SELECT * FROM code_dictionary WHERE cate_code = 6 and code = {0}", int.Parse(dr["dealtype"].ToString())));
            if (drCodeDictionary != null && drCodeDictionary["hidden"].ToString() == "True")
            {
                AddItemToComboBox(drCodeDictionary["code"].ToString(), drCodeDictionary["name"].ToString());
            }

            // Selecting the type can raise cmbDealType_SelectionChanged; Display_Setting is also
            // called directly so the groups match the type either way.
            this.cmbDealType.SelectedValue = int.Parse(dr["dealtype"].ToString());
            Display_Setting();
            // Stored records show their customer and set the project filter and point type from
            // it; a new record clears the customer.
            if (m_saveMode != SaveMode.ADDNEW)
            {
                this.fbCustomers.SetTextCode(dr["ccode"].ToString(), dr["comp_name"].ToString());

                this.m_ccode = dr["ccode"].ToString();
                if (m_bProjectUseYn)
                {
                    m_parm_Project.CCode = int.Parse(m_ccode);
                    this.fbProject.Parms = m_parm_Project;
                }
                // The point type decides whether txtSavepoint can be edited for this customer.
                SetPointIndex();
            }
            else
            {
                this.fbCustomers.SetTextCode(DBNull.Value, DBNull.Value);
                this.m_ccode = string.Empty;
            }
            if (m_saveMode == SaveMode.ADDNEW)
            {
                this.fbEmployees.ClearTextAndCode();
            }
            else
            {
                this.fbEmployees.SetTextCode(dr["charge_code"].ToString(), dr["charge_name"].ToString());
            }
            if (m_saveMode == SaveMode.ADDNEW)
            {
                this.fbProject.ClearTextAndCode();
            }
            else
            {
                this.fbProject.SetTextCode(dr["gcode"].ToString(), dr["const_name"].ToString());
            }

            this.txtAmount.Text = dr["amount"].ToString();
            this.txtDc.Text = dr["dc"].ToString();
            this.txtSavepoint.Text = dr["savepoint"].ToString();
            this.txtUsepoint.Text = dr["usepoint"].ToString();
            this.txtTotal.Text = dr["total"].ToString();
            // These three keep the stored values so balances and points can be given back when the
            // record is changed, moved or replaced.
            m_Total = double.Parse(dr["total"].ToString());
            m_fOldTot = double.Parse(dr["oldtot"].ToString());
            m_fOldPoint = double.Parse(dr["oldpoint"].ToString());
            this.cmbUsersType.SelectedValue = dr["userstype"].ToString();
            // Purchases show the net arrear and sales the net receivable from the loaded row.
            switch (m_BizMode)
            {
                case BizMode.BUY:
                    this.txtPresent.Text = dr["cur_arrear"].ToString();
                    break;

                case BizMode.SALE:
                    this.txtPresent.Text = dr["cur_recvbl"].ToString();
                    break;
            }
            this.txtRemarks.Text = dr["remarks"].ToString();

            this.txtSaleNum.Text = dr["dealidx"].ToString();
            // The slip number as shown is kept, so IsValid checks the slip again only after it
            // changes.
            m_sOldDealNo = txtSaleNum.Text;

            // The depositor name exists only for sales; purchases hide its panel.
            if (m_BizMode == BizMode.SALE)
            {
                this.txtDepositorName.Text = dr["depositor_name"].ToString();
            }
            else
            {
                this.dpDepositorName.Visibility = Visibility.Hidden;
            }

            if (m_saveMode != SaveMode.ADDNEW)
            {
                this.fbCRCard.SetTextCode(dr["card_code"].ToString(), dr["card_name"].ToString());
                // CRCard_Validate sets fee and pay date from the card's current rate. For card
                // payments both are written over below with the stored fee and expire date.
                this.CRCard_Validate(dr["card_code"].ToString());
            }
            else
            {
                this.fbCRCard.SetTextCode(DBNull.Value, DBNull.Value);
            }

            if (m_saveMode != SaveMode.ADDNEW)
            {
                this.fbBankbook.SetTextCode(dr["bankbook_code"].ToString(), dr["bank_name"].ToString());
            }
            else
            {
                this.fbBankbook.SetTextCode(DBNull.Value, DBNull.Value);
            }

            if (m_saveMode != SaveMode.ADDNEW)
            {
                this.fbBNote.SetTextCode(dr["billnote_code"].ToString(), dr["billnote_name"].ToString());

                // Bill-note details are loaded only when the record has a bill-note code.
                if (dr["billnote_code"].ToString() != string.Empty)
                {
                    BillNote_Validate(dr["billnote_code"].ToString());
                }
            }
            else
            {
                this.fbBNote.SetTextCode(DBNull.Value, DBNull.Value);
            }

            // Fee and expire date share columns: card reads both, bank book reads the fee, and
            // every other type except OTHER, cash included, reads the expire date.
            if (m_PaymentType == PaymentType.CREDIT_CARD)
            {
                this.txtChargeCard.Text = dr["fee"].ToString();
                this.dtpPaydate.EditValue = GMod.ConvertToDateTime(dr["expiredate"]);
            }
            else if (m_PaymentType == PaymentType.BANK_BOOK)
            {
                this.txtChargeBank.Text = dr["fee"].ToString();
            }
            else if (m_PaymentType != PaymentType.OTHER)
            {
                this.dtpPaydate.EditValue = GMod.ConvertToDateTime(dr["expiredate"]);
            }

            // Creator and updater details exist only for stored records.
            if (m_saveMode != SaveMode.ADDNEW)
            {
                this.txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dr["data_created"]);
                this.txtDataCreatorName.Text = dr["data_creator_name"].ToString();
                this.txtDataCreator.Text = string.Format(" ({0})", dr["data_creator"]);
                this.txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dr["data_updated"]);
                this.txtDataUpdaterName.Text = dr["data_updater_name"].ToString();
                this.txtDataUpdater.Text = string.Format(" ({0})", dr["data_updater"]);
            }

            // An empty dealidx means no slip link and keeps slip search open; otherwise the slip
            // key is kept and slip search is locked.
            if (dr["dealidx"].ToString() == "")
            {
                m_iMasterIndex = -1;
                this.btnFindSaleNum.IsEnabled = true;
                this.btnFindSaleCancel.IsEnabled = true;
            }
            else
            {
                this.btnFindSaleNum.IsEnabled = false;
                this.btnFindSaleCancel.IsEnabled = false;
                m_iMasterIndex = int.Parse(dr["dealidx"].ToString());
                // Marks that the stored amount must survive the next price lookup.
                m_NoSetDealPriceYn = true;
            }

            // Tax-bill state is shown for stored sales only; an issued tax bill blocks saving and
            // deleting.
            if (m_BizMode == BizMode.SALE && m_saveMode == SaveMode.EDIT)
            {
                if (dr["taxno"].ToString() != "")
                {
                    this.lblTaxBillYn.Content = Properties.Resources.Str04188;
                    this.lblTaxBillYn.Foreground = Brushes.Blue;
                    m_ReceiveTaxType = ReceiveTaxType.ISSUED;
                }
                else
                {
                    this.lblTaxBillYn.Content = Properties.Resources.Str00022;
                    this.lblTaxBillYn.Foreground = Brushes.Red;
                    m_ReceiveTaxType = ReceiveTaxType.NONE;
                }
            }

            // Stored amount and fee are read again with ConvertToDouble; Window_Loaded reads them
            // once more from the boxes at its end.
            this.m_fOldAmount = GMod.ConvertToDouble(dr["amount"].ToString());
            this.m_fOldFee = GMod.ConvertToDouble(dr["fee"].ToString());

            // Loads the slip price for a linked record, or shows 0 and unlocks the customer when
            // there is no link.
            FindDealTotalByDealNum();

            return true;
        }

        #endregion RefreshDisplay && LoadDataTable

        #region AssignData

        /// <summary>
        /// Used for the bill-note codes, split numbers and customer name written into SQL text
        /// below.
        /// </summary>
        private static string EscapeSql(string _value)
        {
            if (_value == null) return string.Empty;
            // Backslashes and single quotes are doubled so the value stays inside a quoted SQL
            // string. Null becomes an empty string.
            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Returns whether a bill-note payment may be saved. The counts come from two left joins,
        /// so a note in two receive rows and no payment rows gives rec_cnt 2 and pay_cnt 0.
        /// </summary>
        public Boolean Save_YN(string _sBillnoteCode)
        {
            // Only the fourth payment-type item, the bill note, is checked. An unchanged bill-note
            // code is allowed without asking again.
            if (this.cmbDealType.SelectedIndex != 3) return true;

            if (m_dtTable_Copy.Rows[0]["billnote_code"].ToString() == this.fbBNote.Code) return true;

            string strQry = string.Empty;

            strQry = " SELECT a.billpart, a.billstat, count(b.billnote_code) AS rec_cnt, count(c.billnote_code) AS pay_cnt";
            strQry += " FROM billnote AS a";
            strQry += " LEFT JOIN receive AS b ON a.code = b.billnote_code";
            strQry += " LEFT JOIN payment AS c ON a.code = c.billnote_code";
            strQry += " WHERE a.code = '" + EscapeSql(_sBillnoteCode) + "'";
            strQry += " GROUP BY a.billpart, a.billstat";

            // dt.Rows is read straight away, so a null table from GetDataTable would throw here.
            DataTable dt = GVar.Db.GetDataTable(strQry);

            // A code with no billnote row has no earlier use to warn about.
            if (dt.Rows.Count == 0) return true;

            int rec_cnt = Convert.ToInt32(dt.Rows[0]["rec_cnt"]);
            int pay_cnt = Convert.ToInt32(dt.Rows[0]["pay_cnt"]);

            string strMsg3 = "동일한 어음번호로 등록된 내역이 존재합니다. 그래도 등록하시겠습니까?";

            // Purchases count uses in payment and sales count uses in receive. Only a use on the
            // same side asks the user to confirm.
            switch (m_BizMode)
            {
                case BizMode.BUY:
                    if (pay_cnt > 0) return MessageBox.Show(strMsg3, Properties.Resources.Str01052, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
                    break;

                case BizMode.SALE:
                    if (rec_cnt > 0) return MessageBox.Show(strMsg3, Properties.Resources.Str01052, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
                    break;
            }

            return true;
        }

        /// <summary>
        /// Copies each control into row 0 through TableBase.ChangedAssign and returns true at the
        /// end. Callers run it before IsValid and before any RowState test.
        /// </summary>
        private bool AssignData()
        {
            bool l_Modified = false;
            DataRow dr = m_dtTable.Rows[0];

            // The row state is read before the balance is written, so an informational balance
            // write alone does not count as an edit.
            if (dr.RowState == DataRowState.Modified)
            {
                l_Modified = true;
            }
            // The balance after this record, worked out by Get_cur, goes into the balance column
            // of the record's side.
            if (fbCustomers.Code != "")
            {
                switch (m_BizMode)
                {
                    case BizMode.BUY:
                        TableBase.ChangedAssign(dr, "cur_arrear", Get_cur(fbCustomers.Code));
                        break;

                    case BizMode.SALE:
                        TableBase.ChangedAssign(dr, "cur_recvbl", Get_cur(fbCustomers.Code));
                        break;
                }
                // The balance column is informational, so an unmodified row is accepted again and
                // the prompt on close is not triggered.
                if (l_Modified == false)
                {
                    m_dtTable.Rows[0].AcceptChanges();
                }
            }
            // A stored record keeps its key in the row.
            if (m_saveMode != SaveMode.ADDNEW)
            {
                TableBase.ChangedAssign(dr, "nidx", Nidx);
            }

            // Under the shared-office options the office is always m_iOcode; otherwise a new
            // record keeps whatever its new row holds.
            if (GVar.ConfigDB.AddonMarsaYn || GVar.ConfigDB.AddonCustShare)
            {
                TableBase.ChangedAssign(dr, "ocode", this.m_iOcode);
            }
            else
            {
                if (m_saveMode != SaveMode.ADDNEW)
                {
                    // Without the shared-office options, the office follows the customer, and it
                    // is looked up again only when the customer has changed.
                    if (!dr["ccode"].ToString().Equals(this.fbCustomers.Code))
                    {
                        this.m_iOcode = this.GetCustomerOcode(this.fbCustomers.Code);
                        TableBase.ChangedAssign(dr, "ocode", this.m_iOcode);
                    }
                }
            }

            // The date, customer and project follow. An empty customer stores null, and no project
            // stores 0, matching the new-row defaults.
            TableBase.ChangedAssign(dr, "dealdate", dtpDealdate.EditValue);
            if (fbCustomers.Code != "")
            {
                TableBase.ChangedAssign(dr, "ccode", fbCustomers.Code);
            }
            else
            {
                TableBase.ChangedAssign(dr, "ccode", DBNull.Value);
            }
            if (this.fbProject.Code != "")
            {
                TableBase.ChangedAssign(dr, "gcode", this.fbProject.Code);
            }
            else
            {
                TableBase.ChangedAssign(dr, "gcode", 0);
            }
            // Writing the type first lets the next test compare the Original and Current type.
            TableBase.ChangedAssign(dr, "dealtype", this.cmbDealType.SelectedValue);
            // When the payment type changes, the card, bank-book and bill-note fields of the old
            // type are cleared first, so only the new type's values are stored.
            if (dr["dealtype", DataRowVersion.Original].ToString() != dr["dealtype", DataRowVersion.Current].ToString())
            {
                TableBase.ChangedAssign(dr, "submemo", "");
                TableBase.ChangedAssign(dr, "subcode", "");
                TableBase.ChangedAssign(dr, "card_code", DBNull.Value);
                TableBase.ChangedAssign(dr, "bankbook_code", DBNull.Value);
                TableBase.ChangedAssign(dr, "billnote_code", DBNull.Value);
                TableBase.ChangedAssign(dr, "expiredate", DBNull.Value);
            }
            // Amount, dc, points and total are stored from the boxes' numeric Value, not their
            // text.
            TableBase.ChangedAssign(dr, "amount", this.txtAmount.Value);
            TableBase.ChangedAssign(dr, "dc", this.txtDc.Value);
            TableBase.ChangedAssign(dr, "savepoint", this.txtSavepoint.Value);
            TableBase.ChangedAssign(dr, "usepoint", this.txtUsepoint.Value);
            TableBase.ChangedAssign(dr, "total", this.txtTotal.Value);

            // Card payments store the card fee, the card as both card_code and subcode, its name
            // as submemo, and the pay date as expiredate.
            if (m_PaymentType == PaymentType.CREDIT_CARD)
            {
                TableBase.ChangedAssign(dr, "fee", this.txtChargeCard.Value);
                if (fbCRCard.Code != "")
                {
                    TableBase.ChangedAssign(dr, "card_code", this.fbCRCard.Code);
                    TableBase.ChangedAssign(dr, "subcode", this.fbCRCard.Code);
                    TableBase.ChangedAssign(dr, "submemo", this.fbCRCard.Text);
                }
                else
                {
                    TableBase.ChangedAssign(dr, "card_code", DBNull.Value);
                }
                TableBase.ChangedAssign(dr, "expiredate", dtpPaydate.EditValue);
            }
            else if (m_PaymentType == PaymentType.BANK_BOOK)
            {
                // Bank-book payments store the bank fee and the account as bankbook_code and
                // subcode; no expire date is written here.
                TableBase.ChangedAssign(dr, "fee", this.txtChargeBank.Value);
                if (this.fbBankbook.Code != "")
                {
                    TableBase.ChangedAssign(dr, "bankbook_code", this.fbBankbook.Code);
                    TableBase.ChangedAssign(dr, "subcode", this.fbBankbook.Code);
                    TableBase.ChangedAssign(dr, "submemo", this.fbBankbook.Text);
                }
                else
                {
                    TableBase.ChangedAssign(dr, "bankbook_code", DBNull.Value);
                }
            }
            else if (m_PaymentType != PaymentType.OTHER)
            {
                // Cash also takes this branch, so a cash record stores a null bill note and
                // whatever the bill-note expire box holds.
                if (this.fbBNote.Code != "")
                {
                    TableBase.ChangedAssign(dr, "billnote_code", this.fbBNote.Code);
                    TableBase.ChangedAssign(dr, "subcode", this.fbBNote.Code);
                    TableBase.ChangedAssign(dr, "submemo", this.fbBNote.Text);
                }
                else
                {
                    TableBase.ChangedAssign(dr, "billnote_code", DBNull.Value);
                }
                // An empty expire-date box stores null.
                if (this.txtBNote_expiredate.Text == "")
                {
                    TableBase.ChangedAssign(dr, "expiredate", DBNull.Value);
                }
                else
                {
                    // The bill-note text box holds the expire date as a string from the database;
                    // it is parsed back here.
                    TableBase.ChangedAssign(dr, "expiredate", Convert.ToDateTime(this.txtBNote_expiredate.Text.ToString()));
                }
            }
            // No employee chosen stores 0, matching the new-row default.
            if (fbEmployees.Code != "")
            {
                TableBase.ChangedAssign(dr, "charge_code", fbEmployees.Code);
            }
            else
            {
                TableBase.ChangedAssign(dr, "charge_code", 0);
            }
            TableBase.ChangedAssign(dr, "remarks", this.txtRemarks.Text);
            // An empty slip number stores null, which RefreshData reads as no link.
            if (this.txtSaleNum.Text != "")
            {
                TableBase.ChangedAssign(dr, "dealidx", this.txtSaleNum.Text);
            }
            else
            {
                TableBase.ChangedAssign(dr, "dealidx", DBNull.Value);
            }
            // The users type is stored as the combo's displayed text.
            TableBase.ChangedAssign(dr, "userstype", this.cmbUsersType.Text);

            if (m_BizMode == BizMode.SALE)
            {
                TableBase.ChangedAssign(dr, "depositor_name", this.txtDepositorName.Text);
            }

            return true;
        }

        #endregion AssignData

        #region DataUpdate

        /// <summary>
        /// Runs the full save: checks, replacing the record when its type changed, insert or
        /// update, Save_After, and then either a reset for the next entry or a refresh of open
        /// panels followed by close.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Focus moves off the field being edited before its value is read.
            if (btnSave.IsFocused == false)
            {
                btnSave.Focus();
            }

            if (m_ReceiveTaxType == ReceiveTaxType.ISSUED)
            {
                // A record with an issued tax bill cannot be saved. The row is reset from the
                // loaded copy so the next attempt starts from stored values.
                m_dtTable = m_dtTable_Copy.Copy();
                MsgBox.ShowInformation(Properties.Resources.Str06172, "");
                return;
            }

            // For certain database users, one matched by exact name and two by part of the name, a
            // date other than today needs confirmation first.
            if (GVar.Db.DbUser.Equals("zenrerix2015") || GVar.Db.DbUser.Contains("dalvalia") || GVar.Db.DbUser.Contains("norsario"))
            {
                if (this.dtpDealdate.DateTime != DateTime.Today)
                {
                    if (MessageBox.Show("입금일자가 오늘이 아닙니다. 저장하시겠습니까?", Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    {
                        GMod.RenderedFocus(this, this.dtpDealdate);
                        return;
                    }
                }

            }

            // AssignData returns true at its end, so this branch is reached only if that changes.
            if (AssignData() == false)
            {
                // Each failure path restores m_dtTable from m_dtTable_Copy, so no half-assigned
                // row reaches a later save.
                m_dtTable = m_dtTable_Copy.Copy();
                return;
            }

            if (IsValid() == false)
            {
                m_dtTable = m_dtTable_Copy.Copy();
                return;
            }

            // The bill-note duplicate check runs after validation, so the user is asked only about
            // an otherwise valid record.
            if (Save_YN(this.fbBNote.Code.ToString()) == false)
            {
                this.m_dtTable = this.m_dtTable_Copy.Copy();
                return;
            }

            if (m_saveMode == SaveMode.EDIT)
            {
                // The change log is written from the assigned row before anything in the database
                // changes.
                m_dbObject.WriteLog(m_dtTable, m_BizMode, 0, -1);

                // When the payment type changes in EDIT, the old record is first deleted through
                // DeleteRow. That reverses its balance, bill note and points; the record is then
                // inserted again as new.
                if (m_dtTable.Rows[0]["dealtype", DataRowVersion.Original].ToString() != m_dtTable.Rows[0]["dealtype", DataRowVersion.Current].ToString())
                {
                    this.m_bDealTypeChangeYn = true;
                    DeleteRow();
                    if (this.m_bDeleteRowSuccYn == false)
                    {
                        this.m_bDealTypeChangeYn = false;
                        m_dtTable = m_dtTable_Copy.Copy();
                        return;
                    }
                }
            }

            bool bSucc = false;
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    // A new record is inserted; DbInsert puts its key into Nidx.
                    bSucc = DbInsert();
                    break;

                case SaveMode.EDIT:
                    /*
                     * 입금을 가입금으로 수정 시 DB에 맞추기 위해 ADDMEW로 저장
                     * 기존 Row는 지워야 하기 때문에 DeleteRow 미리 실행
                     */
                    if (m_dtTable.Rows[0]["dealtype", DataRowVersion.Original].ToString() != m_dtTable.Rows[0]["dealtype", DataRowVersion.Current].ToString())
                    {
                        // The new row gets a new nidx, so UpdateDeatype runs after the insert.
                        bSucc = DbInsert();

                        m_dbObject.UpdateDeatype(m_dtTable.Rows[0], m_BizMode);
                    }
                    else
                    {
                        // An unchanged type is a plain update of the same row.
                        bSucc = DbUpdate();
                    }
                    break;
            }
            // On failure the type-change flag is cleared, the row is reset from the copy and a
            // message is shown.
            if (bSucc == false)
            {
                this.m_bDealTypeChangeYn = false;
                m_dtTable = m_dtTable_Copy.Copy();
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            // Save_After runs after the insert or update because it uses the saved Nidx and the
            // final row values.
            Save_After();
            this.m_bDealTypeChangeYn = false;

            // Only the two database users set up in the constructor show the error table.
            if (GVar.Db.DbUser == "zendatro" || GVar.Db.DbUser == "jalrotor")
            {
                m_ModAmaranth10.ShowErrDataTable(Owner);
            }

            // The success message is shown over the owner window.
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            // The caller hears about new records only; an edit is not reported here.
            if (m_saveMode == SaveMode.ADDNEW && CallerHandler != null)
            {
                CallerHandler(Nidx, m_saveMode);
            }

            // In continue mode the form resets instead of closing, and the panels below are not
            // refreshed.
            if (m_saveMode == SaveMode.ADDNEW && IsShowContinue == true)
            {
                ContinueAddNew();
            }
            else
            {
                // With this PC option at "0", the default, the open slip panel is refreshed for
                // the linked slip.
                if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
                {
                    string tagname = "SaleSaveUC_" + m_BizMode.ToString();
                    SaleSaveUC m_uc = null;
                    m_uc = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName(tagname, true) as SaleSaveUC;

                    if (m_uc != null)
                    {
                        if (m_iMasterIndex != -1)
                        {
                            m_uc.RefreshDataTable(m_iMasterIndex, -1);
                        }
                    }
                }

                // The ledger panel for the mode is refreshed for the customer and brought forward
                // when it is open.
                MdiChildCommon panel = null;
                if (m_BizMode == BizMode.SALE)
                {
                    panel = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName("RecvPayManageUC_SALE");
                }
                else
                {
                    panel = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName("RecvPayManageUC_BUY");
                }

                if (panel != null)
                {
                    ((RecvPayManageUC)panel).RefreshDataTable(int.Parse(this.fbCustomers.Code.ToString()));
                    ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(panel);
                }

                // Marks the save so Window_Closing does not ask about unsaved changes.
                m_bDialogResult = true;
                this.Close();
            }
        }

        /// <summary>
        /// Resets the form to a new blank record after a save, carrying the date, payment type and
        /// card or bank book, and with keep-data the customer and project. The old row is cleared,
        /// so the values are read from it first.
        /// </summary>
        private void ContinueAddNew()
        {
            int l_idealtype = 0;
            string l_subcode = string.Empty;
            string l_submemo = string.Empty;
            DateTime l_dealdate = DateTime.Today;
            DateTime l_expiredate = DateTime.Today;
            string l_ccode_str = string.Empty;
            string l_ccode_name = string.Empty;
            string l_gcode_str = string.Empty;
            string l_gcode_name = string.Empty;

            // Customer and project are taken from the finders before RefreshData clears them.
            l_ccode_str = this.fbCustomers.Code;
            l_ccode_name = this.fbCustomers.Text;

            if (m_bProjectUseYn)
            {
                l_gcode_str = this.fbProject.Code;
                l_gcode_name = this.fbProject.Text;
            }

            l_idealtype = int.Parse(this.m_dtTable.Rows[0]["dealtype"].ToString());
            l_dealdate = (DateTime)this.m_dtTable.Rows[0]["dealdate"];

            l_subcode = this.m_dtTable.Rows[0]["subcode"].ToString();
            l_submemo = this.m_dtTable.Rows[0]["submemo"].ToString();

            // Only card payments (type 1) carry their expire date over; an empty value keeps
            // today.
            if (l_idealtype == 1)
            {
                if (this.m_dtTable.Rows[0]["expiredate"].ToString() != "")
                {
                    l_expiredate = (DateTime)this.m_dtTable.Rows[0]["expiredate"];
                }
            }

            // The previous balance and key are cleared, and the slip link is dropped.
            this.txtBefore.Text = "0";
            this.Nidx = "-1";
            this.m_iMasterIndex = -1;
            // The same DataTable gets a fresh row in place of the saved one.
            this.m_dtTable.Rows.Clear();
            this.m_dbObject.GetNewRow(this.m_dtTable);
            // The type is selected before the row takes it, so row and combo agree.
            this.cmbDealType.SelectedValue = l_idealtype;
            this.m_dtTable.Rows[0]["dealdate"] = l_dealdate;
            this.m_dtTable.Rows[0]["dealtype"] = this.cmbDealType.SelectedValue;
            this.m_dtTable.Rows[0]["input_type"] = DataInputPath.BASIC;
            this.m_dtTable.Rows[0]["ccode"] = DBNull.Value;
            this.txtOffset.Text = "";
            this.btnOffset.IsEnabled = false;
            this.m_dtTable.Rows[0]["charge_code"] = 0;
            this.m_dtTable.Rows[0]["charge_name"] = Properties.Resources.Str00396;
            this.m_dtTable.Rows[0]["gcode"] = 0;
            this.m_dtTable.Rows[0]["const_name"] = Properties.Resources.Str00396;

            this.txtBNote_Amount.Text = "";
            this.txtBNote_expiredate.Text = "";
            this.txtBNote_Publisher.Text = "";
            this.txtBNote_Remarks.Text = "";

            // Card (1) and bank book (2) keep their account on the new row, so repeated entries
            // need not pick it again.
            if (l_idealtype == 1)
            {
                this.m_dtTable.Rows[0]["subcode"] = l_subcode;
                this.m_dtTable.Rows[0]["submemo"] = l_submemo;
                this.m_dtTable.Rows[0]["card_code"] = l_subcode;
                this.m_dtTable.Rows[0]["expiredate"] = l_expiredate;
                this.fbCRCard.SetTextCode(l_subcode, l_submemo);
            }
            else if (l_idealtype == 2)
            {
                this.m_dtTable.Rows[0]["subcode"] = l_subcode;
                this.m_dtTable.Rows[0]["submemo"] = l_submemo;
                this.m_dtTable.Rows[0]["bankbook_code"] = l_subcode;
                this.fbBankbook.SetTextCode(l_subcode, l_submemo);
            }

            // The defaults become the Original values, so only later edits count as changes.
            m_dtTable.Rows[0].AcceptChanges();

            if (RefreshData() == false)
            {
                // 창닫기
                this.Close();
                return;
            }

            // RefreshData clears the card and bank-book finders for a new record, so the carried
            // account is set on them again.
            if (l_idealtype == 1)
            {
                this.fbCRCard.SetTextCode(l_subcode, l_submemo);
            }
            else if (l_idealtype == 2)
            {
                this.fbBankbook.SetTextCode(l_subcode, l_submemo);
            }

            Setting_DealTypeFix();

            AutoBankcode();

            AutoCardcode();

            // With keep-data and a customer, the customer is set again and focus goes to the
            // amount; otherwise focus goes to the customer.
            if (chkKeepData.IsChecked == true)
            {
                if (l_ccode_str != "")
                {
                    this.fbCustomers.SetTextCode(l_ccode_str, l_ccode_name);
                    this.CustomersAfterSucc();

                    if (m_bProjectUseYn)
                    {
                        if (l_gcode_str != "")
                        {
                            this.fbProject.SetTextCode(l_gcode_str, l_gcode_name);
                        }
                    }
                    GMod.RenderedFocus(this, this.txtAmount);
                }
                else
                {
                    GMod.RenderedFocus(this, this.fbCustomers);
                }
            }
            else
            {
                GMod.RenderedFocus(this, this.fbCustomers);
            }
        }

        /// <summary>
        /// Applies effects of a save outside the record: reversal for the old customer when it
        /// changed in EDIT, bill-note owner or status, card receivable entries for sales,
        /// accounting entries, and receipt publishing for the linked slip when that option is on.
        /// </summary>
        private void Save_After()
        {
            string strQry = string.Empty;
            // Type, customer and bill note are read from the saved row; the customer code must be
            // a number.
            int idealtype = int.Parse(this.m_dtTable.Rows[0]["dealtype"].ToString());
            int i_ccode = int.Parse(this.m_dtTable.Rows[0]["ccode"].ToString());
            string s_billnote = this.m_dtTable.Rows[0]["billnote_code"].ToString();
            // In EDIT, only a changed customer needs work here; the new customer's balance is
            // handled by the record save itself.
            if (m_saveMode == SaveMode.EDIT)
            {
                // When the customer changes in EDIT, the old customer's balance gets the old total
                // back and their points get the old point change back.
                if (m_ccode != this.fbCustomers.Code)
                {
                    // After a payment-type change, DeleteRow has already given the old total back.
                    if (m_Total != 0 && m_bDealTypeChangeYn == false)
                    {
                        if (Before_Customers_Update() == false)
                        {
                            MessageBox.Show(Properties.Resources.Str06184);
                        }

                        // With per-office balances, the office balance of the old customer gets
                        // the old total back as well.
                        if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                        {
                            switch(this.m_BizMode)
                            {
                                case BizMode.BUY:
                                    OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, GMod.ConvertToInt(this.m_ccode), this.m_iOcode, "arrear", this.m_Total);
                                    break;
                                case BizMode.SALE:
                                    OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, GMod.ConvertToInt(this.m_ccode), this.m_iOcode, "recvbl", this.m_Total);
                                    break;
                            } 
                        }
                    }
                    // A non-zero point change of the stored record goes back to the old customer,
                    // and with per-office balances to the office point balance too.
                    if (m_fOldPoint != 0)
                    {
                        if (Before_Customers_Update_Point() == false)
                        {
                            MessageBox.Show(Properties.Resources.Str06185);
                        }

                        if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                        {
                            OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, GMod.ConvertToInt(this.m_ccode), this.m_iOcode, "pt", this.m_fOldPoint);
                        }
                    }
                    if (idealtype == 3)
                    {
                        strQry = string.Empty;
                        strQry = " update billnote set";
                        // A bill note moved to another customer must have its owner changed along
                        // with it.
                        strQry = strQry + " ccode = " + int.Parse(this.fbCustomers.Code).ToString();
                        strQry = strQry + " where";
                        strQry = strQry + " code = '" + EscapeSql(s_billnote) + "'";

                        if (GVar.Db.ExecuteNonQuery(strQry) <= 0)
                        {
                            MessageBox.Show(Properties.Resources.Str06183, Properties.Resources.Str01055);
                        }
                    }
                }
            }
            else
            {
                // A new bill-note payment: a sale dates the note with the deal date; a purchase
                // marks it paid out (billstat 2).
                if (idealtype == 3)
                {
                    if (m_BizMode == BizMode.SALE)
                    {
                        strQry = string.Empty;
                        strQry = " update billnote set";
                        // The date is written as yyyy-MM-dd text.
                        strQry = strQry + " dealdate = '" + this.dtpDealdate.DateTime.ToString("yyyy-MM-dd") + "'";
                        strQry = strQry + " where";
                        strQry = strQry + " code = '" + EscapeSql(s_billnote) + "'";

                        if (GVar.Db.ExecuteNonQuery(strQry) <= 0)
                        {
                            MessageBox.Show(Properties.Resources.Str06183, Properties.Resources.Str01055);
                        }
                    }
                    else
                    {
                        strQry = string.Empty;
                        strQry = " select billpart from billnote";
                        strQry = strQry + " where";
                        strQry = strQry + " code = '" + EscapeSql(s_billnote) + "'";

                        // With billpart 0 only the status and out date are written; otherwise the
                        // recipient name and amount are recorded as well.
                        if (int.Parse(GVar.Db.GetDataTable(strQry).Rows[0]["billpart"].ToString()) == 0)
                        {
                            strQry = string.Empty;
                            strQry = " update billnote set";
                            strQry += "  billstat = 2";
                            strQry = strQry + " , outdate = '" + this.dtpDealdate.DateTime.ToString("yyyy-MM-dd") + "'";
                            strQry = strQry + " where";
                            strQry = strQry + " code = '" + EscapeSql(s_billnote) + "'";

                            if (GVar.Db.ExecuteNonQuery(strQry) <= 0)
                            {
                                MessageBox.Show(Properties.Resources.Str06183, Properties.Resources.Str01055);
                            }
                        }
                        else
                        {
                            strQry = string.Empty;
                            strQry = " update billnote set";
                            strQry += "  billstat = 2";
                            strQry = strQry + " , outdate = '" + this.dtpDealdate.DateTime.ToString("yyyy-MM-dd") + "'";
                            strQry = strQry + " ,outbigo = '" + EscapeSql(this.fbCustomers.Text) + "'";
                            // The out amount is the record total. For example, amount 9000, dc
                            // 1000 and usepoint 500 write 10500.
                            strQry = strQry + " , outamount = " + GMod.ConvertToDouble(this.txtTotal.Text).ToString();
                            strQry = strQry + " where";
                            strQry = strQry + " code = '" + EscapeSql(s_billnote) + "'";

                            if (GVar.Db.ExecuteNonQuery(strQry) <= 0)
                            {
                                MessageBox.Show(Properties.Resources.Str06183, Properties.Resources.Str01055);
                            }
                        }
                    }
                }
            }

            // Card receivable entries are kept for sales only, and only for card payments (type
            // 1).
            if (m_BizMode == BizMode.SALE)
            {
                RecvPayTable mModso = new RecvPayTable(GVar.Db);

                if (idealtype == 1)  // 카드
                {
                    if (m_saveMode == SaveMode.ADDNEW)  // 저장 모드
                    {
                        // A new record's entry is keyed by the new Nidx and uses the pay date,
                        // amount, fee and card.
                        mModso.AutoCRCardRecvAddNew(int.Parse(Nidx), this.dtpPaydate.DateTime, double.Parse(this.txtAmount.Text), double.Parse(this.txtChargeCard.Text), this.fbCRCard.Code, this.fbCRCard.Text);
                    }
                    else if (m_saveMode == SaveMode.EDIT) // 수정모드
                    {
                        // The card receivable entry built from the old amount and fee is removed
                        // before a new one is added from the current values.
                        mModso.AutoCRCardRecvDel(int.Parse(Nidx), this.m_fOldAmount, this.m_fOldFee);
                        mModso.AutoCRCardRecvAddNew(int.Parse(Nidx), this.dtpPaydate.DateTime, double.Parse(this.txtAmount.Text), double.Parse(this.txtChargeCard.Text), this.fbCRCard.Code, this.fbCRCard.Text);
                        // The current values become the old ones, so a later save in the same
                        // window removes the right entry.
                        this.m_fOldAmount = double.Parse(this.txtAmount.Text);
                        this.m_fOldFee = double.Parse(this.txtChargeCard.Text);
                    }
                }
            }

            // Accounting entries are written after balances, bill notes and card entries have been
            // updated.
            m_dbObject.SetAccount(GVar.Db, m_dtTable, m_BizMode, m_saveMode, -1, m_bDealTypeChangeYn);

            // The users-type list is loaded again after the save.
            FillComboBoxUtil.Fill(this.cmbUsersType, RecvPayTable.GetFillComboBoxDataUsersType(m_BizMode), FillComboBoxUtil.TopItemType.NONE);

            // When the receipt option for the slip panel is "True", the panel is found or opened
            // and a receipt is published for the linked slip. The PC option picks SaleSaveUC or
            // SaleSaveUC2.
            if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
            {
                if (GMod.GetUserConfig("SaleSaveUC_" + m_BizMode.ToString(), 1).GetValue("입금등록시내부발행", false.ToString()) == "True")
                {
                    string tagname = "SaleSaveUC_" + m_BizMode.ToString();
                    SaleSaveUC m_uc = null;
                    m_uc = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName(tagname, true) as SaleSaveUC;

                    if (m_uc == null)
                    {
                        m_uc = new SaleSaveUC(m_BizMode, m_iMasterIndex);
                        ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(m_uc, false, true);
                    }

                    if (m_iMasterIndex != -1)
                    {
                        m_uc.ReceiptPublish(m_iMasterIndex);

                        SaleManageUC.SendDataChangedMsg(m_BizMode, 1);
                    }
                }
            }
            else
            {
                if (GMod.GetUserConfig("SaleSaveUC_" + m_BizMode.ToString(), 1).GetValue("입금등록시내부발행", false.ToString()) == "True")
                {
                    string tagname = "SaleSaveUC2_" + m_BizMode.ToString();
                    SaleSaveUC2 m_uc = null;
                    m_uc = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName(tagname, true) as SaleSaveUC2;

                    if (m_uc == null)
                    {
                        m_uc = new SaleSaveUC2(m_BizMode, m_iMasterIndex);
                        ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(m_uc, false, true);
                    }

                    if (m_iMasterIndex != -1)
                    {
                        m_uc.ReceiptPublish(m_iMasterIndex);
                        m_uc.RefreshSheetKeep(m_iMasterIndex, false);

                        SaleManageUC.SendDataChangedMsg(m_BizMode, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Checks in order and stops at the first failure, usually focusing the field: table rules,
        /// old and new date against closing, past-day right, future or past date questions, project
        /// link, zero amount, account for the type, and the linked slip's customer.
        /// </summary>
        private bool IsValid()
        {
            string StrMsg = string.Empty;

            // The table's own rules come first; their message and field name come from m_dbObject.
            if (m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]) == false)
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }
                // The failing field name is mapped to the control bound to it, which gets focus if
                // it can.
                Control Ctrl = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (Ctrl != null && Ctrl.Focusable == true)
                {
                    GMod.RenderedFocus(this, Ctrl);
                }
                return false;
            }

            // Both the stored date and the new date must be after the last closing date, so a
            // closed period cannot be edited or moved into.
            if (DateTime.Compare(m_dOldDealdate, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                StrMsg = string.Format(Properties.Resources.Str05031, GVar.ConfigDB.LastClosingDate);
                MessageBox.Show(StrMsg, Properties.Resources.Str01055);
                GMod.RenderedFocus(this, dtpDealdate);
                return false;
            }

            if (DateTime.Compare(this.dtpDealdate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                StrMsg = string.Format(Properties.Resources.Str05031, GVar.ConfigDB.LastClosingDate);
                MessageBox.Show(StrMsg, Properties.Resources.Str01055);
                GMod.RenderedFocus(this, dtpDealdate);
                return false;
            }

            // Without the past-day permission, dates before the server's today are rejected.
            if (CheckChangeDayYn() == false)
            {
                // The refusal text depends on mode and side; there are four messages in all.
                switch (m_saveMode)
                {
                    case SaveMode.ADDNEW:
                        if (m_BizMode == BizMode.SALE)
                        {
                            StrMsg = Properties.Resources.Str05032;
                        }
                        else
                        {
                            StrMsg = Properties.Resources.Str05053;
                        }

                        break;

                    case SaveMode.EDIT:
                        if (m_BizMode == BizMode.SALE)
                        {
                            StrMsg = Properties.Resources.Str06196;
                        }
                        else
                        {
                            StrMsg = Properties.Resources.Str06190;
                        }

                        break;
                }

                MessageBox.Show(StrMsg, Properties.Resources.Str05033);
                return false;
            }

            // Future dates ask for confirmation unless the user option turns this off; past dates
            // ask only when that option is on.
            if (this.dtpDealdate.DateTime > DateTime.Today && this.m_bNotPopupOnFuture == false)
            {
                if (MessageBox.Show(Properties.Resources.Str06186, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                {
                    GMod.RenderedFocus(this, dtpDealdate);
                    return false;
                }
            }

            if (this.dtpDealdate.DateTime < DateTime.Today && m_bShowPopupOnPast)
            {
                if (MessageBox.Show(Properties.Resources.Str14046, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                {
                    GMod.RenderedFocus(this, dtpDealdate);
                    return false;
                }
            }

            // The project check applies only with a customer and a real project; code 0 or empty
            // skips it.
            if (m_bProjectUseYn)
            {
                // A project must be linked to the chosen customer in customer_x_constrt.
                if (this.fbCustomers.Code.ToString() != "" && fbProject.Code.ToString() != "0" && fbProject.Code.ToString() != "")
                {
                    string s_sql = string.Empty;
                    s_sql = "select count(*) AS cnt from constrt as a inner join customer_x_constrt as b on a.code = b.gcode ";
                    s_sql = s_sql + " where ";
                    s_sql = s_sql + " b.ccode = " + int.Parse(this.fbCustomers.Code).ToString();
                    s_sql = s_sql + " and b.gcode = " + int.Parse(fbProject.Code).ToString();
                    if (GVar.Db.ExecuteScalar(s_sql) == "0")
                    {
                        MessageBox.Show(Properties.Resources.Str06187, Properties.Resources.Str01055);
                        GMod.RenderedFocus(this, fbProject);
                        return false;
                    }
                }
            }

            // A record with neither an amount nor a discount can still be saved after the user
            // confirms.
            if (this.txtAmount.Value == 0 && this.txtDc.Value == 0)
            {
                StrMsg = Properties.Resources.Str06189;
                if (m_BizMode == BizMode.SALE)
                {
                    StrMsg = Properties.Resources.Str06188;
                }
                else
                {
                    StrMsg = Properties.Resources.Str06191;
                }
                if (MessageBox.Show(StrMsg, Properties.Resources.Str04808, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                {
                    GMod.RenderedFocus(this, this.txtAmount);
                    return false;
                }
            }

            // Card, bank-book and bill-note payments each need their account chosen; cash and
            // other types need none.
            int d = int.Parse(this.cmbDealType.SelectedValue.ToString());
            if (d == 1)
            {
                if (this.fbCRCard.Code == "")
                {
                    MessageBox.Show(Properties.Resources.Str06195, Properties.Resources.Str04808);
                    GMod.RenderedFocus(this, this.fbCRCard);
                    return false;
                }
            }
            else if (d == 2)
            {
                if (this.fbBankbook.Code == "")
                {
                    MessageBox.Show(Properties.Resources.Str06192, Properties.Resources.Str04808);
                    GMod.RenderedFocus(this, this.fbBankbook);
                    return false;
                }
            }
            else if (d == 3)
            {
                if (this.fbBNote.Code == "")
                {
                    MessageBox.Show(Properties.Resources.Str06194, Properties.Resources.Str04808);
                    GMod.RenderedFocus(this, this.fbBNote);
                    return false;
                }
            }
            // Sales check the slip in sale_m and purchases in buy_m; in both, the slip must belong
            // to the customer.
            if (m_BizMode == BizMode.SALE)
            {
                if (this.txtSaleNum.Text != "")
                {
                    // The linked slip is checked only when its number or the customer changed, and
                    // it must belong to that customer.
                    if (m_sOldDealNo != txtSaleNum.Text || m_ccode != this.fbCustomers.Code)
                    {
                        string s_sql = string.Empty;
                        s_sql = " select * from sale_m ";
                        s_sql = s_sql + " where midx = " + int.Parse(this.txtSaleNum.Text).ToString();
                        s_sql = s_sql + " and ccode = " + int.Parse(this.fbCustomers.Code).ToString();

                        if (GVar.Db.GetDataTable(s_sql).Rows.Count == 0)
                        {
                            MessageBox.Show(Properties.Resources.Str06217 + "\n" + "\n" + Properties.Resources.Str06215 + "\n" + "\n" + Properties.Resources.Str06214, Properties.Resources.Str06193);
                            GMod.RenderedFocus(this, txtSaleNum);
                            return false;
                        }
                    }
                }
            }
            else
            {
                if (this.txtSaleNum.Text != "")
                {
                    if (m_sOldDealNo != txtSaleNum.Text || m_ccode != this.fbCustomers.Code)
                    {
                        string s_sql = string.Empty;
                        s_sql = " select * from buy_m ";
                        s_sql = s_sql + " where midx = " + int.Parse(this.txtSaleNum.Text).ToString();
                        s_sql = s_sql + " and ccode = " + int.Parse(this.fbCustomers.Code).ToString();

                        if (GVar.Db.GetDataTable(s_sql).Rows.Count == 0)
                        {
                            MessageBox.Show(Properties.Resources.Str06218 + "\n" + "\n" + Properties.Resources.Str06219 + "\n" + "\n" + Properties.Resources.Str06216, Properties.Resources.Str06193);
                            GMod.RenderedFocus(this, txtSaleNum);
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Stamps the login user as both creator and updater before the insert.
        /// </summary>
        private bool DbInsert()
        {
            DataRow dr = m_dtTable.Rows[0];

            dr["data_creator"] = GVar.LoginUser.UserCode;
            dr["data_creator_name"] = GVar.LoginUser.UserName;
            dr["data_updater"] = GVar.LoginUser.UserCode;
            dr["data_updater_name"] = GVar.LoginUser.UserName;

            // InsertRow_Biz is expected to fill nidx in the row, which the next line reads.
            if (!m_dbObject.InsertRow_Biz(dr, true, m_BizMode))
            {
                return false;
            }

            // After an insert, Nidx holds the new key so callers and split handling refer to the
            // saved row.
            Nidx = dr["nidx"].ToString();

            return true;
        }

        /// <summary>
        /// Stamps only the updater; the creator stays as stored.
        /// </summary>
        private bool DbUpdate()
        {
            DataRow dr = m_dtTable.Rows[0];

            dr["data_updater"] = GVar.LoginUser.UserCode;
            dr["data_updater_name"] = GVar.LoginUser.UserName;

            return m_dbObject.UpdateRow_Biz(dr, true, m_BizMode);
        }

        #endregion DataUpdate

        #region 기타 이벤트
        /// <summary>
        /// Each option handler writes the box state straight into m_cfgForm, so it applies to the
        /// next opening.
        /// </summary>
        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkContinueSave", this.chkContinueSave.IsChecked.ToString());
        }

        private void chkKeepData_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkKeepData", this.chkKeepData.IsChecked.ToString());
        }

        /// <summary>
        /// The saved point depends on the card or cash rate, so it is recomputed before the groups
        /// switch.
        /// </summary>
        private void cmbDealType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetSavePoint();
            Display_Setting();
        }

        /// <summary>
        /// Shows the group for the chosen payment type and sets m_PaymentType. Card and bank book
        /// also try to preset an account.
        /// </summary>
        private void Display_Setting()
        {
            switch (int.Parse(this.cmbDealType.SelectedValue.ToString()))
            {
                case 0:
                    m_PaymentType = PaymentType.CASH;
                    this.grbCRCard.Visibility = Visibility.Hidden;
                    this.grbBankbook.Visibility = Visibility.Hidden;
                    this.grbBNote.Visibility = Visibility.Hidden;
                    break;

                case 1:
                    m_PaymentType = PaymentType.CREDIT_CARD;
                    this.grbCRCard.Visibility = Visibility.Visible;
                    this.grbBankbook.Visibility = Visibility.Hidden;
                    this.grbBNote.Visibility = Visibility.Hidden;
                    AutoCardcode();
                    break;

                case 2:
                    m_PaymentType = PaymentType.BANK_BOOK;
                    this.grbCRCard.Visibility = Visibility.Hidden;
                    this.grbBankbook.Visibility = Visibility.Visible;
                    this.grbBNote.Visibility = Visibility.Hidden;
                    AutoBankcode();
                    break;

                case 3:
                    m_PaymentType = PaymentType.BILL_NOTE;
                    this.grbCRCard.Visibility = Visibility.Hidden;
                    this.grbBankbook.Visibility = Visibility.Hidden;
                    this.grbBNote.Visibility = Visibility.Visible;
                    // A bill note can be picked only once a customer is chosen, because the finder
                    // filters by customer.
                    if (this.fbCustomers.Code.ToString() != "")
                    {
                        this.fbBNote.IsEnabled = true;
                    }
                    else
                    {
                        this.fbBNote.IsEnabled = false;
                    }
                    break;

                default:
                    m_PaymentType = PaymentType.OTHER;
                    this.grbCRCard.Visibility = Visibility.Hidden;
                    this.grbBankbook.Visibility = Visibility.Hidden;
                    this.grbBNote.Visibility = Visibility.Hidden;
                    break;
            }

            // Header and colour are reset first, so a red warning from an earlier type does not
            // remain.
            this.grbBNote.Header = Properties.Resources.Str03191;
            this.grbBNote.Foreground = Brushes.Black;

            if (GVar.ConfigDB.AddonMarsaYn && int.Parse(this.cmbDealType.SelectedValue.ToString()) == 3)
            {
                // Bill notes of another office cannot be chosen; the group header turns red to say
                // so.
                if (this.m_bNoPromissoryYn)
                {
                    this.fbBNote.IsEnabled = false;
                    this.grbBNote.Header += " [타사업장 어음 입/출금은 불가합니다.]";
                    this.grbBNote.Foreground = Brushes.Red;
                }
            }
        }

        /// <summary>
        /// A failed customer search clears everything taken from the customer: point type, transfer
        /// info, balances, employee, CEO name, project and the bill-note filter.
        /// </summary>
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            if (succ == true)
            {
                CustomersAfterSucc();
            }
            else
            {
                if (m_bPointUseYn)
                {
                    m_iPointIndex = 0;
                }
                this.btnOffset.IsEnabled = false;
                this.txtOffset.Text = "";
                this.txtBefore.Text = "0";
                this.txtPresent.Text = "0";
                this.fbEmployees.SetTextCode("", "");
                this.labCustCeoName.Content = "";
                if (m_bProjectUseYn)
                {
                    m_parm_Project.CCode = 0;
                    this.fbProject.Parms = m_parm_Project;
                    this.fbProject.ClearTextAndCode();
                }
                m_parm_bill.M_Ccode = 0;
                m_parm_bill.M_Ccode_name = "";
                this.fbBNote.IsEnabled = false;
            }
        }

        /// <summary>
        /// Order matters: balances and total first, then the bill-note filter, point type, project,
        /// saved point and default bank book.
        /// </summary>
        private void CustomersAfterSucc()
        {
            // With AddonUniqueSilver the office comes from the customer before any balance is
            // read.
            if (m_bUniqueYn)
            {
                this.m_iOcode = this.GetCustomerOcode(this.fbCustomers.Code);
            }

            this.GetRecvPayPrice(this.fbCustomers.Code);
            DispTotal();
            // int.Parse needs a numeric customer code here.
            m_parm_bill.M_Ccode = int.Parse(this.fbCustomers.Code);
            m_parm_bill.M_Ccode_name = this.fbCustomers.Text;
            this.fbBNote.IsEnabled = true;
            if (m_bPointUseYn)
            {
                SetPointIndex();
            }
            if (m_bProjectUseYn)
            {
                m_parm_Project.CCode = int.Parse(this.fbCustomers.Code);
                this.fbProject.Parms = m_parm_Project;
                this.fbProject.ClearTextAndCode();
            }
            SetSavePoint();
            // A bank book set earlier by AutoBankcode is replaced when the customer has a default
            // account.
            SetBaseBankCode();
        }

        /// <summary>
        /// 거래처 기본거래통장 자동 설정
        /// </summary>
        private void SetBaseBankCode()
        {
            string l_sql = string.Empty;
            string l_sBankCode;
            DataTable l_DataTable = null;

            // The customer's default account is looked up for the record's side.
            if (fbCustomers.Code != "")
            {
                l_sql = "";
                l_sql = "SELECT";
                l_sql += " ifnull(a.bankbook_code_sale,'') as bankbook_code_sale";
                l_sql += " ,ifnull(a.bankbook_code_buy,'') as bankbook_code_buy";
                l_sql += " FROM customers AS a";
                l_sql = l_sql + " WHERE code = " + int.Parse(fbCustomers.Code).ToString();

                l_DataTable = GVar.Db.GetDataTable(l_sql);

                if (l_DataTable == null)
                {
                    return;
                }
                else
                {
                    if (l_DataTable.Rows.Count > 0)
                    {
                        if (m_BizMode == BizMode.SALE)
                        {
                            l_sBankCode = l_DataTable.Rows[0]["bankbook_code_sale"].ToString();
                        }
                        else
                        {
                            l_sBankCode = l_DataTable.Rows[0]["bankbook_code_buy"].ToString();
                        }

                        // An empty code (null becomes '' in the query) means the customer has no
                        // default account.
                        if (l_sBankCode == "")
                        {
                            return;
                        }
                        else
                        {
                            l_DataTable = null;

                            // The account is used only while it is visible (hidden = 0); the code
                            // is not escaped or parsed before it goes into the query.
                            l_sql = "SELECT nidx, name FROM bankbook WHERE nidx = " + l_sBankCode;
                            l_sql += " AND hidden = 0";

                            l_DataTable = GVar.Db.GetDataTable(l_sql);

                            if (l_DataTable != null && l_DataTable.Rows.Count == 1)
                            {
                                fbBankbook.SetTextCode(l_DataTable.Rows[0]["nidx"].ToString(), l_DataTable.Rows[0]["name"].ToString());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Asks PointEditTable for the customer's point type; int.Parse needs a customer code, so
        /// callers run it after a customer is set.
        /// </summary>
        private void SetPointIndex()
        {
            if (m_bPointUseYn == true)
            {
                m_iPointIndex = PointEditTable.GetPointType(GVar.Db, int.Parse(this.fbCustomers.Code.ToString()));
                if (m_iPointIndex == 1)
                {
                    this.txtSavepoint.IsEnabled = true;
                }
                else
                {
                    this.txtSavepoint.IsEnabled = false;
                }
            }
            else
            {
                m_iPointIndex = 0;
                this.txtSavepoint.IsEnabled = false;
            }
        }

        /// <summary>
        /// Reads the customer row, fills CEO name, transfer info and employee, works out the
        /// balance (as of the deal date with the base-day option, otherwise current), and then sets
        /// txtBefore and perhaps txtAmount by mode, slip link and options.
        /// </summary>
        private void GetRecvPayPrice(string _code)
        {
            string strQry = string.Empty;
            double _totalmisu = 0d;
            string l_transferinfo = string.Empty;

            // An empty code becomes -1 so the query matches no customer instead of failing to
            // parse.
            if (_code == "")
            {
                _code = "-1";
            }

            strQry = "SELECT a.cur_arrear, a.cur_recvbl, a.biztype, a.remarks, a.memo";
            strQry += " , a.charge_code, e1.name as charge_name, a.ceo_name";
            strQry += " , IFNULL(b.name,'') AS bankname";
            strQry += " , a.cust_bankbook, a.cust_accountholder";
            strQry += " , a.dealtype ";
            strQry += " FROM";
            strQry += " (customers as a";
            strQry += " LEFT JOIN employees e1 ON a.charge_code = e1.code)";
            strQry += " LEFT JOIN bank AS b ON a.cust_bankcode = b.code";
            strQry = strQry + " WHERE a.code = " + int.Parse(_code).ToString();

            DataTable dt = GVar.Db.GetDataTable(strQry);
            // A missing customer gives balance 0 and clears the CEO name.
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];

                if (dr["ceo_name"].ToString() != "")
                {
                    this.labCustCeoName.Content = Properties.Resources.Str00324 + " " + dr["ceo_name"].ToString();
                }
                else
                {
                    this.labCustCeoName.Content = "";
                }

                // The transfer-info button is enabled only for biztype 2.
                if (dr["biztype"].ToString() == "2") //개인사업자이면.
                {
                    this.btnOffset.IsEnabled = true;
                }
                else
                {
                    this.btnOffset.IsEnabled = false;
                }

                if (dr["bankname"].ToString() != "")
                {
                    l_transferinfo = dr["bankname"].ToString();
                }

                // The transfer text is bank name, account and holder, joined by single spaces; any
                // empty part is left out.
                if (l_transferinfo == "")
                {
                    if (dr["cust_bankbook"].ToString() != "")
                    {
                        l_transferinfo = dr["cust_bankbook"].ToString();
                    }
                }
                else
                {
                    if (dr["cust_bankbook"].ToString() != "")
                    {
                        l_transferinfo = l_transferinfo + " " + dr["cust_bankbook"].ToString();
                    }
                }

                if (l_transferinfo == "")
                {
                    if (dr["cust_accountholder"].ToString() != "")
                    {
                        l_transferinfo = dr["cust_accountholder"].ToString();
                    }
                }
                else
                {
                    if (dr["cust_accountholder"].ToString() != "")
                    {
                        l_transferinfo = l_transferinfo + " " + dr["cust_accountholder"].ToString();
                    }
                }

                txtOffset.Text = l_transferinfo;
                // The customer's employee is used only when none is chosen yet.
                if (this.fbEmployees.Code == "")
                {
                    this.fbEmployees.SetTextCode(dr["charge_code"].ToString(), dr["charge_name"].ToString());
                }

                double mArrear = double.Parse(dr["cur_arrear"].ToString());
                double mRecvbl = double.Parse(dr["cur_recvbl"].ToString());

                // With the base-day option, the balance is computed as of the chosen deal date.
                if (this.chkBaseDay.IsChecked == true)
                {
                    if (m_saveMode == SaveMode.EDIT)
                    {
                        // In EDIT this record's own key is passed, so the balance as of the deal
                        // date is computed without this record.
                        _totalmisu = CustomersTable.GetCurnBalance(GVar.Db, int.Parse(_code), m_BizMode, this.dtpDealdate.DateTime, false, 0, false, this.Nidx);
                    }
                    else
                    {
                        _totalmisu = CustomersTable.GetCurnBalance(GVar.Db, int.Parse(_code), m_BizMode, this.dtpDealdate.DateTime, false, 0, false, "-1");
                    }
                }
                else
                {
                    // Without it, the customer's current balance is used.
                    _totalmisu = CustomersTable.GetCurnBalance(int.Parse(_code), m_BizMode);
                }

                if (m_saveMode == SaveMode.ADDNEW)
                {
                    if (GMod.ConvertToInt(dr["dealtype"]) > 0)
                    {
                        if (m_cfgForm.GetValue("chkDealTypeFix", false.ToString()) == false.ToString())
                        {
                            if (CodeDciotionaryTable.GetNameOrCode(GVar.Db, 6, dr["dealtype"].ToString(), false, true) == "")
                            {
                                this.cmbDealType.SelectedValue = m_cfgForm.GetValue("cmbDealType", "0");
                            }
                            else
                            {
                                // The customer's stored dealtype is one above the combo code. For
                                // example, a stored 3 selects combo value 2. This only runs when
                                // the stored value is above 0 and is a known code; otherwise the
                                // saved fixed type is used.
                                this.cmbDealType.SelectedValue = GMod.ConvertToInt(dr["dealtype"]) - 1;
                            }

                            // cmbDealType_SelectionChanged 가실행 되는 시점이 늦어 호출이 끝난 후 실행되도록
                            this.Dispatcher.BeginInvoke(
                                new Action(() => this.cmbDealType_SelectionChanged(this.cmbDealType, null))
                            );
                        }
                    }
                }
            }
            else
            {
                _totalmisu = 0;
                this.labCustCeoName.Content = "";
            }

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    // For a new record the balance is shown as before. With no slip link, the
                    // previous-balance option proposes the whole balance as the amount; without it
                    // the amount is 0.
                    this.txtBefore.Text = _totalmisu.ToString();
                    if (m_iMasterIndex == -1)
                    {
                        if (this.chkPrevBaln.IsChecked == true)
                        {
                            this.txtAmount.Text = this.txtBefore.Text;
                        }
                        else
                        {
                            this.txtAmount.Text = "0";
                        }
                    }
                    else
                    {
                        if (this.chkPrevBaln.IsChecked == true)
                        {
                            // With a slip link, the previous-balance and include-sale options
                            // together propose the whole balance; otherwise the slip price, or its
                            // remainder in split mode.
                            if (this.chkIncludeSale.IsChecked == true)
                            {
                                this.txtAmount.Text = this.txtBefore.Text;
                            }
                            else
                            {
                                if (m_dtTable_Complex == null)
                                {
                                    this.txtAmount.Text = this.txtDealPrice.Text;
                                }
                                else
                                {
                                    // With a linked slip in split mode, the amount proposed is
                                    // only what the earlier split rows have not yet covered.
                                    this.txtAmount.Text = (Convert.ToDouble(this.txtDealPrice.Text) - Convert.ToDouble(m_dtTable_Complex.Compute("SUM(total)", ""))).ToString();
                                }
                            }
                        }
                        else
                        {
                            if (m_dtTable_Complex == null)
                            {
                                this.txtAmount.Text = this.txtDealPrice.Text;
                            }
                            else
                            {
                                this.txtAmount.Text = (Convert.ToDouble(this.txtDealPrice.Text) - Convert.ToDouble(m_dtTable_Complex.Compute("SUM(total)", ""))).ToString();
                            }
                        }
                    }
                    break;

                case SaveMode.EDIT:

                    // A changed customer in EDIT: this record has not touched the new customer's
                    // balance, so the total box is cleared and nothing is added back.
                    if (fbCustomers.Code != m_ccode)
                    {
                        this.txtTotal.Text = "0";
                        if (this.chkBaseDay.IsChecked == true)
                        {
                            this.txtBefore.Text = _totalmisu.ToString();
                        }
                        else
                        {
                            // txtTotal was set to "0" just above, so the earlier balance here
                            // equals the new customer's balance with nothing added back.
                            this.txtBefore.Text = (_totalmisu + double.Parse(this.txtTotal.Text.ToString())).ToString();
                        }
                    }
                    else
                    {
                        // With the base-day option the balance as of the deal date already leaves
                        // this record out, since its key was passed. For example, 40000 with
                        // stored total 10500 shows 40000; without the option it shows 40000 +
                        // 10500 = 50500.
                        if (this.chkBaseDay.IsChecked == true)
                        {
                            this.txtBefore.Text = _totalmisu.ToString();
                        }
                        else
                        {
                            // Without the base-day option, the current balance already includes
                            // this record, so its total is added back to show the balance before
                            // it.
                            this.txtBefore.Text = (_totalmisu + m_Total).ToString();
                        }
                    }
                    // For a linked record in EDIT, later price lookups set the amount to the slip
                    // price.
                    if (m_iMasterIndex != -1)
                    {
                        // The first call after loading a linked record keeps the stored amount;
                        // later calls replace it with the slip price.
                        if (m_NoSetDealPriceYn == true)
                        {
                            m_NoSetDealPriceYn = false;
                        }
                        else
                        {
                            this.txtAmount.Text = this.txtDealPrice.Text;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Each amount change updates the saved point, total and present balance, and passes the
        /// amount to the bill-note finder.
        /// </summary>
        private void txtAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetSavePoint();
            DispTotal_Sub();
            m_parm_bill.M_Amount = this.txtAmount.Value.ToString();
        }

        /// <summary>
        /// Computes the saved point from the amount and the customer's rates, for sales with point
        /// management. Purchases, or sales without it, leave txtSavepoint unchanged.
        /// </summary>
        private void SetSavePoint()
        {
            double _nSaveRate = 0;  // 적립율
            double _nCardSaveRate = 0;  // 카드 적립율

            // A customer whose point type is not 1 gets rates of 0, so its saved point becomes 0.
            if (m_iPointIndex == 1)  // 적립하는 거래처
            {
                if (this.fbCustomers.Code.ToString() != "")
                {
                    PointEditTable.GetCustomerPointRate(GVar.Db, int.Parse(this.fbCustomers.Code.ToString()), out _nSaveRate, out _nCardSaveRate);
                }
                else
                {
                    _nSaveRate = 0;
                    _nCardSaveRate = 0;
                }
            }
            else
            {
                _nSaveRate = 0;
                _nCardSaveRate = 0;
            }

            if (m_BizMode == BizMode.SALE && m_bPointUseYn)
            {
                double _Amount;

                // An empty box or a lone minus sign while typing counts as 0, so double.Parse does
                // not throw.
                if (this.txtAmount.Text == "")
                {
                    _Amount = 0;
                }
                else
                {
                    if (this.txtAmount.Text.ToString() != "-")
                    {
                        _Amount = double.Parse(this.txtAmount.Text.ToString());
                    }
                    else
                    {
                        _Amount = 0;
                    }
                }

                if (this.cmbDealType.SelectedValue.ToString() == "1")
                {
                    // Points are rounded to a whole number. For example, 12345 at 2% gives 246.9,
                    // shown as 247. Card payments (type "1") use the card rate; every other type
                    // uses the cash rate.
                    this.txtSavepoint.Text = Math.Round(_Amount * (_nCardSaveRate / 100)).ToString();
                }
                else
                {
                    this.txtSavepoint.Text = Math.Round(_Amount * (_nSaveRate / 100)).ToString();
                }
            }
        }

        private void txtDc_TextChanged(object sender, TextChangedEventArgs e)
        {
            DispTotal_Sub();
        }

        /// <summary>
        /// Recomputes the total and present balance from the boxes. The null checks cover text
        /// events raised before every box exists.
        /// </summary>
        private void DispTotal_Sub()
        {
            double _total = 0d;
            if (this.txtAmount != null && this.txtDc != null && this.txtPresent != null && this.txtUsepoint != null)
            {
                // The total counts the discount and used points as paid. For example, 9000 + 1000
                // + 500 = 10500.
                _total = double.Parse(this.txtAmount.Value.ToString()) + double.Parse(this.txtDc.Value.ToString()) + double.Parse(this.txtUsepoint.Value.ToString());
                this.txtTotal.Text = _total.ToString();
                DispPresent(_total);
            }
        }

        /// <summary>
        /// Same total as DispTotal_Sub; in EDIT with a changed customer it also clears the old
        /// values through Set_OldValue.
        /// </summary>
        private void DispTotal()
        {
            double _total = 0d;
            if (this.txtAmount != null && this.txtDc != null && this.txtPresent != null && this.txtUsepoint != null)
            {
                _total = double.Parse(this.txtAmount.Value.ToString()) + double.Parse(this.txtDc.Value.ToString()) + double.Parse(this.txtUsepoint.Value.ToString());
                this.txtTotal.Text = _total.ToString();
                DispPresent(_total);
                if (m_saveMode == SaveMode.EDIT && m_ccode != fbCustomers.Code)
                {
                    this.Set_OldValue();
                }
            }
        }

        /// <summary>
        /// Reads oldtot and oldpoint of the stored record again. They are kept when the customer is
        /// unchanged in EDIT; otherwise both become 0, so Get_cur adds nothing back to the new
        /// customer.
        /// </summary>
        private void Set_OldValue()
        {
            string strQry;
            string _ccode = fbCustomers.Code;

            strQry = " select amount + dc + usepoint as oldtot, usepoint - `savepoint` as oldpoint from " + MainTable;
            strQry = strQry + " WHERE nidx = " + int.Parse(this.Nidx).ToString();

            DataTable dt = GVar.Db.GetDataTable(strQry);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                if (m_saveMode == SaveMode.EDIT && m_ccode == _ccode)
                {
                    m_fOldTot = double.Parse(dr["oldtot"].ToString());
                    m_fOldPoint = double.Parse(dr["oldpoint"].ToString());
                }
                else
                {
                    m_fOldTot = 0d;
                    m_fOldPoint = 0d;
                }
            }
            else
            {
                m_fOldTot = 0d;
                m_fOldPoint = 0d;
            }
        }

        /// <summary>
        /// The present balance is refreshed whenever the total or the earlier balance changes.
        /// </summary>
        private void DispPresent(double _tot)
        {
            // The present balance is the earlier balance minus this total. For example, 30000 −
            // 10500 = 19500.
            this.txtPresent.Text = (double.Parse(this.txtBefore.Value.ToString()) - _tot).ToString();
        }

        /// <summary>
        /// Card fee and pay date are worked out for sales only; purchases keep what was typed.
        /// </summary>
        private void fbCRCard_AfterFind(object sender, bool succ)
        {
            if (m_BizMode == BizMode.SALE)
            {
                CRCard_Validate(this.fbCRCard.Code);
            }
        }

        /// <summary>
        /// Looks up the card's fee rate and settle days, shows them, and sets fee and pay date from
        /// the current amount.
        /// </summary>
        private void CRCard_Validate(string _code)
        {
            string strQry = string.Empty;

            double _card_rate = 0;
            double _nTotal = 0;
            double _day = 0;
            double _result = 0;

            _nTotal = double.Parse(this.txtAmount.Value.ToString());

            // An empty code becomes -1, which matches no card and falls to the zero branch.
            if (_code == "")
            {
                _code = "-1";
            }

            strQry = " SELECT a.fee, a.setday, CONCAT('(',a.fee,'%)') as fee_name, concat('(',a.setday,'일후)') as setday_name, ";
            strQry = strQry + " date_add(sysdate(),interval a.setday day) as paydate FROM credit_card as a";
            strQry = strQry + " WHERE a.nidx = " + int.Parse(_code).ToString();

            DataTable dt = GVar.Db.GetDataTable(strQry);

            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];

                _card_rate = double.Parse(dr["fee"].ToString());
                _day = int.Parse(dr["setday"].ToString());
                this.labCharge.Content = dr["fee_name"].ToString();
                this.labPaydate.Content = dr["setday_name"].ToString();

                // The card fee is not rounded. For example, 100000 at 2.5% gives 2500.
                _result = _nTotal * (_card_rate / 100);

                this.txtChargeCard.Text = _result.ToString();
                // The pay date comes from the database clock plus the card's setday, not from the
                // deal date.
                this.dtpPaydate.EditValue = GMod.ConvertToDateTime(dr["paydate"]);
            }
            else
            {
                // No card: rate shown as 0%, fee 0 and no pay date.
                this.labCharge.Content = "(0%)";
                this.labPaydate.Content = Properties.Resources.Str03188;
                this.txtChargeCard.Text = "0";
                this.dtpPaydate.EditValue = null;
            }
        }

        /// <summary>
        /// Starts the calculator from a fixed Windows path. Disposing the Process object after
        /// Start does not end the calculator.
        /// </summary>
        private void btnCalculator_Click(object sender, RoutedEventArgs e)
        {
            using (Process myProcess = new Process())
            {
                myProcess.StartInfo.FileName = @"C:\Windows\System32\" + "calc.exe";
                myProcess.Start();
            }
        }

        /// <summary>
        /// A found bill note fills its details and may save at once; a failed search clears the
        /// details.
        /// </summary>
        private void fbBNote_AfterFind(object sender, bool succ)
        {
            if (succ == true)
            {
                BillNote_Validate(this.fbBNote.Code);
                // The option to save straight away when a bill note is chosen is read each time,
                // so a change to it applies without reopening.
                m_bNoteAutoSave = bool.Parse(GMod.GetUserConfig(m_Title_Name.Replace("_", ""), 1).GetValue("입출금전표_어음선택시바로저장", "True"));
                if (m_bNoteAutoSave)
                {
                    AutoSaveTrans();
                }
            }
            else
            {
                this.txtBNote_Amount.Text = "";
                this.txtBNote_expiredate.Text = "";
                this.txtBNote_Publisher.Text = "";
                this.txtBNote_Remarks.Text = "";
            }
        }

        /// <summary>
        /// Only new records save on their own; in EDIT the user saves.
        /// </summary>
        private void AutoSaveTrans()
        {
            if (m_saveMode == SaveMode.ADDNEW)
            {
                // In split mode btnSave is disabled, so the automatic save goes through the split
                // save instead.
                if (this.btnSave.IsEnabled)
                {
                    ControlsUtil.PerformClick(this.btnSave);
                }
                else
                {
                    ControlsUtil.PerformClick(this.btnComplexSave);
                }
            }
        }

        /// <summary>
        /// Fills the bill-note boxes. The expire date is cast to text in SQL, and AssignData parses
        /// it back. No match leaves the boxes unchanged.
        /// </summary>
        private void BillNote_Validate(string _code)
        {
            string strQry = "";

            strQry = " select amount, publisher, cast(expiredate as char) as expiredate, remarks from billnote ";
            strQry = strQry + " WHERE code = '" + EscapeSql(_code) + "'";

            DataTable dt = GVar.Db.GetDataTable(strQry);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];

                this.txtBNote_Amount.Text = dr["amount"].ToString();
                this.txtBNote_expiredate.Text = dr["expiredate"].ToString();
                this.txtBNote_Publisher.Text = dr["publisher"].ToString();
                this.txtBNote_Remarks.Text = dr["remarks"].ToString();
            }
        }

        /// <summary>
        /// Returns the balance after this record as text; a missing customer returns "0".
        /// </summary>
        private string Get_cur(string _ccode)
        {
            string strQry;
            double _cur = 0d;

            strQry = " SELECT cur_arrear, cur_recvbl FROM customers ";
            strQry = strQry + " WHERE code = " + int.Parse(_ccode).ToString();

            DataTable dt = GVar.Db.GetDataTable(strQry);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];

                switch (m_saveMode)
                {
                    case SaveMode.ADDNEW:
                        switch (m_BizMode)
                        {
                            case BizMode.BUY:
                                // A new record has not touched the balance yet, so only the new
                                // total is taken off. For example, 50000 − 12000 = 38000.
                                _cur = double.Parse(dr["cur_arrear"].ToString()) - double.Parse(this.txtTotal.Value.ToString());
                                break;

                            case BizMode.SALE:
                                _cur = double.Parse(dr["cur_recvbl"].ToString()) - double.Parse(this.txtTotal.Value.ToString());
                                break;
                        }
                        break;

                    case SaveMode.EDIT:
                        switch (m_BizMode)
                        {
                            case BizMode.BUY:
                                // The stored balance already has this record's old total taken
                                // off, so the old total is added back before the new one is taken
                                // off. For example, 50000 + 10500 − 12000 = 48500.
                                _cur = double.Parse(dr["cur_arrear"].ToString()) + m_fOldTot - double.Parse(this.txtTotal.Value.ToString());
                                break;

                            case BizMode.SALE:
                                _cur = double.Parse(dr["cur_recvbl"].ToString()) + m_fOldTot - double.Parse(this.txtTotal.Value.ToString());
                                break;
                        }
                        break;
                }
            }

            return _cur.ToString();
        }

        /// <summary>
        /// Adds m_Total back to the old customer's balance. Assigning data_updated to itself leaves
        /// that column as it was, and zero affected rows counts as failure.
        /// </summary>
        private bool Before_Customers_Update()
        {
            string strQry = string.Empty;
            if (m_BizMode == BizMode.BUY)
            {
                strQry = "UPDATE customers SET "
                + " cur_arrear = cur_arrear + " + m_Total.ToString() + " , data_updated = data_updated"
                + " where"
                + " code = " + m_ccode
                ;
            }
            else if (m_BizMode == BizMode.SALE)
            {
                strQry = "UPDATE customers SET "
                + " cur_recvbl = cur_recvbl + " + m_Total.ToString() + " , data_updated = data_updated"
                + " where"
                + " code = " + m_ccode
                ;
            }
            if (strQry != string.Empty)
            {
                if (GVar.Db.ExecuteNonQuery(strQry) <= 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Gives m_fOldPoint back to the old customer's cur_pt; with shop management the shop point
        /// is synced afterwards.
        /// </summary>
        private bool Before_Customers_Update_Point()
        {
            string strQry = string.Empty;

            strQry = "UPDATE customers SET "
                    + " cur_pt = cur_pt + " + m_fOldPoint.ToString() + " , data_updated = data_updated"
                    + " where"
                    + " code = " + m_ccode
                    ;

            if (strQry != string.Empty)
            {
                if (GVar.Db.ExecuteNonQuery(strQry) <= 0)
                {
                    return false;
                }
                if (GVar.ConfigDB.AddonShopManage)
                {
                    CustomerShopTable.SetShopCurPoint(GVar.Db, m_ccode);
                }
            }
            return true;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 saves only while btnSave is enabled, so closed dates and split mode stay blocked.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                if (this.btnSave.IsEnabled)
                {
                    ControlsUtil.PerformClick(this.btnSave);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Stores the option and reloads the balance for the chosen customer with it.
        /// </summary>
        private void chkBaseDay_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkBaseDay", this.chkBaseDay.IsChecked.ToString());
            if (this.fbCustomers.Code != "")
            {
                this.GetRecvPayPrice(this.fbCustomers.Code);
                this.DispPresent(GMod.ConvertToDouble(this.txtTotal.Text));
            }
        }

        /// <summary>
        /// Stores both the fixed flag and the current type, so the type is restored when the window
        /// next opens a new record.
        /// </summary>
        private void chkDealTypeFix_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkDealTypeFix", this.chkDealTypeFix.IsChecked.ToString());
            m_cfgForm.SetValue("cmbDealType", this.cmbDealType.SelectedValue.ToString());

            Setting_DealTypeFix();
        }

        /// <summary>
        /// The combo is locked while the fixed-type box is checked.
        /// </summary>
        private void Setting_DealTypeFix()
        {
            if (this.chkDealTypeFix.IsChecked == true)
            {
                this.cmbDealType.IsEnabled = false;
            }
            else
            {
                this.cmbDealType.IsEnabled = true;
            }
        }

        /// <summary>
        /// Rights are checked again after rendering with the message flag on, closing the window
        /// without rights; the width then follows the split state.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    if (GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.INPUT, false, true, true) == false)
                    {
                        this.Close();
                        return;
                    }

                    break;

                case SaveMode.EDIT:
                    if (GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.EDIT, false, true, true) == false)
                    {
                        this.Close();
                        return;
                    }

                    break;
            }

            // The split grid needs the wider window.
            if (this.m_sComplexNum == "")
            {
                this.Width = 580;
            }
            else
            {
                this.Width = 1035;
            }
        }

        private void txtDc_rate_TextChanged(object sender, TextChangedEventArgs e)
        {
            double m_dtotal = 0d;
            double m_drate = 0d;
            double m_ddc = 0d;

            double m_dAmount = 0d;
            double m_dCTotal = 0d;

            // m_dCTotal starts as the amount box and m_dAmount as the total box.
            m_dCTotal = double.Parse(this.txtAmount.Value.ToString());

            m_drate = double.Parse(this.txtDc_rate.Value.ToString());
            m_dAmount = double.Parse(this.txtTotal.Value.ToString());

            if (GVar.ConfigDB.OptDcRateType == 0) // 0: 공급가 기준(환경설정 할인율 계산)
            {
                if (m_dCTotal != 0 && m_drate != 0)
                {
                    // In NORMAL mode the discount is a share of the amount and the amount is kept.
                    // For example, 10000 at 10% gives dc 1000. When the amount or the rate is 0,
                    // dc is written as 0.
                    m_ddc = m_dCTotal * (m_drate / 100);
                }
                txtDc.Text = m_ddc.ToString();
            }
            else
            {
                // In the other mode the discount is a share of the total, and the amount becomes
                // total − dc. For example, total 10000 at 10% gives dc 1000 and amount 9000.
                // Writing txtAmount raises its TextChanged and the total is recomputed.
                if (m_dAmount != 0)
                {
                    if (m_drate == 0)
                    {
                        m_ddc = 0d;
                    }
                    else
                    {
                        m_ddc = m_dAmount * (m_drate / 100);
                    }
                    m_dCTotal = m_dAmount - m_ddc;
                }
                // With a total of 0, the amount is written back unchanged and dc becomes 0.
                this.txtAmount.Text = m_dCTotal.ToString();
                this.txtDc.Text = m_ddc.ToString();
            }
        }

        /// <summary>
        /// Opens the point window with customer, amount, point type and current points. On OK the
        /// saved and used points are copied back; the total is recomputed either way.
        /// </summary>
        private void btnPoint_Click(object sender, RoutedEventArgs e)
        {
            if (this.fbCustomers.Code == "")
            {
                MessageBox.Show(Properties.Resources.Str06167, Properties.Resources.Str01055);
                return;
            }

            RecvPayPointWindow wndPoint = new RecvPayPointWindow();

            wndPoint.Ccode = int.Parse(this.fbCustomers.Code);
            wndPoint.m_dAmount = double.Parse(this.txtAmount.Text.ToString());
            wndPoint.m_iPointIndex = m_iPointIndex;
            wndPoint.txtSave_Point.Text = this.txtSavepoint.Text;
            wndPoint.txtUse_Point.Text = this.txtUsepoint.Text;

            // In EDIT the stored saved point is passed with thousands separators removed.
            if (m_saveMode != SaveMode.ADDNEW)
            {
                wndPoint.m_dPreSavePoint = GMod.ConvertToDouble(this.txtSavepoint.Text.Replace(",", ""));
            }

            // Card payments ask the point window for the card rate; other types use the cash rate.
            if (this.cmbDealType.SelectedValue.ToString() == "1")
            {
                wndPoint.m_bCashSaveYn = false;
            }
            else
            {
                wndPoint.m_bCashSaveYn = true;
            }
            wndPoint.txtPrev_Point.Text = CustomersTable.GetCurnPoint(int.Parse(this.fbCustomers.Code)).ToString();
            wndPoint.Owner = this.Owner;

            if (wndPoint.ShowDialog() == true)
            {
                txtSavepoint.Text = wndPoint.txtSave_Point.Text;
                txtUsepoint.Text = wndPoint.txtUse_Point.Text;
            }
            this.DispTotal_Sub();
        }

        /// <summary>
        /// Picks a slip to link. A slip that already has a receipt or payment is refused; otherwise
        /// ReFreshSaleData links it.
        /// </summary>
        private void btnFindSaleNum_Click(object sender, RoutedEventArgs e)
        {
            SaleFindWindow wndSale = new SaleFindWindow(m_BizMode);
            wndSale.txtDealListNum.Text = this.txtDealNum.Text;
            if (this.fbCustomers.Code != "")
            {
                wndSale.fbCustomer.SetTextCode(this.fbCustomers.Code, this.fbCustomers.Text);
                wndSale.fbCustomer.IsEnabled = false;
            }
            wndSale.Owner = this.Owner;
            if (wndSale.ShowDialog() == true)
            {
                if (wndSale.ResultMasterIdx > 0)
                {
                    // Any row with this dealidx means the slip is already paid by another record.
                    DataTable dt = CheckDataTable(wndSale.ResultMasterIdx).Copy();
                    if (dt == null || dt.Rows.Count == 0)
                    {
                        ReFreshSaleData(wndSale.ResultMasterIdx);
                    }
                    else
                    {
                        if (m_BizMode == BizMode.SALE)
                        {
                            MessageBox.Show(Properties.Resources.Str05054, Properties.Resources.Str01055);
                            return;
                        }
                        else if (m_BizMode == BizMode.BUY)
                        {
                            MessageBox.Show(Properties.Resources.Str05052, Properties.Resources.Str01055);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Links the record to slip _masterIndex, or unlinks it when no slip row comes back, as
        /// with -1. Linking sets customer, optional date, price, point type, balance and amount.
        /// </summary>
        private bool ReFreshSaleData(int _masterIndex)
        {
            DataTable dt = null;
            DataRow dr = null;
            StringBuilder sb = new StringBuilder();
            sb.Append("select s.*, c.comp_name, c.comp_alias ");
            if (m_BizMode == BizMode.SALE)
            {
                sb.Append(" from sale_m as s");
            }
            else
            {
                sb.Append(" from buy_m as s");
            }
            sb.Append(" inner join customers as c on s.ccode = c.code");
            sb.AppendFormat(" where s.midx = {0}", _masterIndex);
            // With AddonMelsavia, sales slips still in sign-up (signup_ing not 0) are not found.
            if (GVar.ConfigDB.AddonMelsavia && m_BizMode == BizMode.SALE)
            {
                sb.Append(" AND s.signup_ing = 0");
            }

            string strQry = sb.ToString();
            dt = GVar.Db.GetDataTable(strQry);
            if (dt == null)
            {
                return false;
            }
            // No matching slip unlinks the record. A Melsavia sale that is still being processed
            // also gives no row.
            if (dt.Rows.Count == 0)
            {
                m_iMasterIndex = -1;
                this.txtDealNum.Text = "";
                this.txtSaleNum.Text = "";
                FindDealTotalByDealNum();
                // With this PC option "True", unlinking puts the date back to the loaded one.
                if (GVar.ConfigPC.GetValue("입출금전표일자", "False") == "True")
                {
                    this.dtpDealdate.EditValue = GMod.ConvertToDateTime(m_dOldDealdate);
                }
                if (this.txtSaleNum.Text != "")
                {
                    MessageBox.Show(string.Format(Properties.Resources.Str04066, _masterIndex));
                }
                else if (GVar.ConfigDB.AddonMelsavia && m_BizMode == BizMode.SALE && _masterIndex != -1)
                {
                    MessageBox.Show("전표를 찾을 수 없거나 매출처리중이여서 가져올 수 없습니다.");
                }
                return false;
            }
            else
            {
                dr = dt.Rows[0];

                try
                {
                    // A slip of a different customer than the one already entered is refused.
                    if (!string.IsNullOrEmpty(this.fbCustomers.Code) && !this.fbCustomers.Code.Equals(dr["ccode"].ToString()))
                    {
                        MsgBox.ShowError("입력된 거래처와 전표에 등록 된 거래처 코드가 서로 다릅니다", "");
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    Console.Write(ex.Message.ToString());
                }

                // The slip is accepted: its key, number and customer fill the form.
                m_iMasterIndex = _masterIndex;
                this.txtDealNum.Text = dr["dealnum"].ToString();
                this.txtSaleNum.Text = dr["midx"].ToString();
                this.fbCustomers.SetTextCode(dr["ccode"], dr["comp_name"]);
                // With the same PC option, the date follows the slip.
                if (GVar.ConfigPC.GetValue("입출금전표일자", "False") == "True")
                {
                    this.dtpDealdate.EditValue = GMod.ConvertToDateTime(dr["dealdate"]);
                }
                FindDealTotalByDealNum();
                SetPointIndex();
                GetRecvPayPrice(this.fbCustomers.Code);
                // In split mode the amount becomes what the slip still lacks.
                if (m_bComplexAmountYn == true)
                {
                    SetComPlexAmount();
                }
                DispTotal();
                m_parm_bill.M_Ccode = int.Parse(this.fbCustomers.Code);
                m_parm_bill.M_Ccode_name = this.fbCustomers.Text;
                this.fbBNote.IsEnabled = true;
                SetSavePoint();
                return true;
            }
        }

        /// <summary>
        /// Shows the linked slip's price, or 0 with no link, and decides whether the customer may
        /// be changed.
        /// </summary>
        private void FindDealTotalByDealNum()
        {
            if (this.m_iMasterIndex == -1)
            {
                this.txtDealPrice.Text = "0";
                if (m_dtTable_Complex == null)
                {
                    this.fbCustomers.IsEnabled = true;
                }
                else
                {
                    // More than one split row keeps the customer locked even without a slip.
                    if (m_dtTable_Complex.Rows.Count > 1)
                    {
                        this.fbCustomers.IsEnabled = false;
                    }
                    else
                    {
                        this.fbCustomers.IsEnabled = true;
                    }
                }
                this.dcpDealMisu.Visibility = Visibility.Hidden;
                this.chkPrevBaln.Visibility = Visibility.Visible;
                this.btnCate.Visibility = Visibility.Visible;
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("select sum(s.tot_amt) as Total_amt ");
                if (m_BizMode == BizMode.SALE)
                {
                    sb.Append(" from sale_d as s");
                }
                else
                {
                    sb.Append(" from buy_d as s");
                }
                // The master key is an int, so it goes into the query as a number.
                sb.AppendFormat(" where s.midx = {0}", this.m_iMasterIndex);

                string strQry = sb.ToString();
                DataTable dt;
                dt = GVar.Db.GetDataTable(strQry);
                if (dt == null)
                {
                    return;
                }
                else
                {
                    if (dt.Rows.Count == 0)
                    {
                        return;
                    }
                    // The slip price is the sum of tot_amt over its detail lines.
                    this.txtDealPrice.Text = dt.Rows[0]["Total_amt"].ToString();
                    // A slip price locks the customer and shows the unpaid-slip panel.
                    this.fbCustomers.IsEnabled = false;
                    this.dcpDealMisu.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Refuses a date in a closed period, re-enables save by split state, and with the base-day
        /// option reloads the balance for the new date.
        /// </summary>
        private void dtpDealdate_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (this.dtpDealdate.EditValue == null)
            {
                return;
            }

            if (m_bNoDateEvent == true)
            {
                return;
            }

            if (DateTime.Compare(this.dtpDealdate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str06171, GVar.ConfigDB.LastClosingDate), "");
                // The handler is detached while the old date is put back, so the revert does not
                // enter this method again.
                this.dtpDealdate.EditValueChanged -= dtpDealdate_EditValueChanged;
                this.dtpDealdate.EditValue = (DateTime)e.OldValue;
                this.dtpDealdate.EditValueChanged += dtpDealdate_EditValueChanged;
                return;
            }
            // Save is re-enabled unless split rows exist, which save through the split buttons.
            if (this.m_dtTable_Complex == null)
            {
                this.btnSave.IsEnabled = true;
            }
            else
            {
                if (m_dtTable_Complex.Rows.Count > 0)
                {
                    this.btnSave.IsEnabled = false;
                }
                else
                {
                    this.btnSave.IsEnabled = true;
                }
            }
            this.lblClosingCaption.Visibility = Visibility.Hidden;

            if (this.chkBaseDay.IsChecked == true)
            {
                this.GetRecvPayPrice(this.fbCustomers.Code);
                this.DispPresent(GMod.ConvertToDouble(this.txtTotal.Text));
            }
        }

        /// <summary>
        /// Opens the transfer-slip window for the customer. Afterwards a new record reloads the
        /// customer, and a stored record reloads itself through ComplexEdit.
        /// </summary>
        private void btnOffset_Click(object sender, RoutedEventArgs e)
        {
            RecvPaySlipSaveWindow wnd = new RecvPaySlipSaveWindow(SaveMode.ADDNEW);

            wnd.Owner = this.Owner;
            wnd.IsShowContinue = false;
            wnd.chkContinueSave.IsChecked = false;
            wnd.btnFind.Visibility = Visibility.Visible;
            wnd.btnNew.Visibility = Visibility.Visible;
            if (this.fbCustomers.Code != "")
            {
                wnd.m_sCcode = this.fbCustomers.Code;
                wnd.m_sCName = this.fbCustomers.Text;
            }
            if (wnd.ShowDialog() == true)
            {
                if (m_saveMode == SaveMode.ADDNEW)
                {
                    if (this.fbCustomers.Code != "")
                    {
                        this.FindCust(int.Parse(this.fbCustomers.Code.ToString()));
                    }
                }
                else
                {
                    this.ComplexEdit();
                }
            }
        }

        /// <summary>
        /// Stores the option and proposes the amount again for the chosen customer.
        /// </summary>
        private void chkPrevBaln_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkPrevBaln", this.chkPrevBaln.IsChecked.ToString());
            if (this.fbCustomers.Code.ToString() != "")
            {
                this.GetRecvPayPrice(this.fbCustomers.Code);
                this.DispPresent(GMod.ConvertToDouble(this.txtTotal.Text));
            }
        }

        /// <summary>
        /// Key -1 matches no slip, so this unlinks the record.
        /// </summary>
        private void btnFindSaleCancel_Click(object sender, RoutedEventArgs e)
        {
            ReFreshSaleData(-1);
        }

        /// <summary>
        /// Opens or brings forward the ledger panel for the customer; a new panel is created when
        /// none is open.
        /// </summary>
        private void btnMoveMain_Click(object sender, RoutedEventArgs e)
        {
            if (this.fbCustomers.Code == "")
            {
                MessageBox.Show(Properties.Resources.Str06167, Properties.Resources.Str01055);
                return;
            }
            // Moving to the ledger closes the window without the unsaved-changes prompt.
            m_bCloseCompulsoin = true;
            MdiChildCommon panel = null;
            if (m_BizMode == BizMode.SALE)
            {
                panel = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName("RecvPayManageUC_SALE");
            }
            else
            {
                panel = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName("RecvPayManageUC_BUY");
            }

            if (panel != null)
            {
                ((RecvPayManageUC)panel).RefreshDataTable(int.Parse(this.fbCustomers.Code.ToString()));
                ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(panel);
            }
            else
            {
                RecvPayManageUC m_RecvPayManageUC = new RecvPayManageUC(m_BizMode, int.Parse(this.fbCustomers.Code.ToString()), false);
                ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(m_RecvPayManageUC);
            }
        }

        /// <summary>
        /// Reads the database date and the past-day right for the record's side.
        /// </summary>
        private void SetToDay()
        {
            // The local time is used only if the database date query returns no table.
            DateTime _DT = System.DateTime.Now;
            string strQry = string.Empty;
            DataTable dt = null;
            strQry = "SELECT CURDATE() as today";
            dt = GVar.Db.GetDataTable(strQry);
            if (dt != null)
            {
                // CURDATE has no time part, so the comparison in CheckChangeDayYn works on whole
                // days.
                _DT = (DateTime)dt.Rows[0]["today"];
            }
            m_DtToday = _DT;

            if (m_BizMode == BizMode.BUY)
            {
                m_bPastDayInputYn = GVar.Auth.CheckAuth("RecvPayPastDay_BUY", AuthorityType.VIEW_OR_USE, false, true, false);
            }
            else
            {
                m_bPastDayInputYn = GVar.Auth.CheckAuth("RecvPayPastDay_SALE", AuthorityType.VIEW_OR_USE, false, true, false);
            }
        }

        /// <summary>
        /// Without the past-day right, a date one day before m_DtToday fails; today or later
        /// passes. With the right every date passes.
        /// </summary>
        private bool CheckChangeDayYn()
        {
            bool _Blos = true;
            if (m_bPastDayInputYn == false)
            {
                // m_DtToday is the database date from SetToDay, so the local clock does not
                // decide.
                if (dtpDealdate.DateTime < m_DtToday)
                {
                    _Blos = false;
                }
            }
            return _Blos;
        }

        /// <summary>
        /// Needs a split table with rows and no issued tax bill. After deleting, a cleared split
        /// starts a new record; otherwise the buttons are set again.
        /// </summary>
        private void btnComplexDelete_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTable_Complex == null)
            {
                MessageBox.Show(Properties.Resources.Str06170, Properties.Resources.Str01055);
                return;
            }
            else
            {
                if (m_dtTable_Complex.Rows.Count == 0)
                {
                    MessageBox.Show(Properties.Resources.Str06169, Properties.Resources.Str01055);
                    return;
                }
            }

            if (m_ReceiveTaxType == ReceiveTaxType.ISSUED)
            {
                MsgBox.ShowInformation(Properties.Resources.Str06168, "");
                return;
            }

            this.DataDelete(this.dataGrid1.View.FocusedRowHandle);

            if (m_dtTable_Complex == null)
            {
                this.ComplexNew();
            }
            else
            {
                this.SetTotalDisPlay();
            }
        }

        /// <summary>
        /// Returns the key of a grid row, or null for a negative handle or a row that is not a
        /// DataRowView.
        /// </summary>
        private string GetRowKey(int _rowHandle)
        {
            if (_rowHandle < 0) return null;
            DataRowView drV = dataGrid1.GetRow(_rowHandle) as DataRowView;
            if (drV == null) return null;

            return drV.Row[m_dbObject.KeyField].ToString();
        }

        /// <summary>
        /// Deletes one split row and reverses it in order: bill-note state, log, customer balance,
        /// office balance, the row, the bill note itself, points and office points.
        /// </summary>
        private bool DataDelete(int _rowHandle)
        {
            int mPosNidx = 0;
            bool mPosYn = false;
            string _nidx = GetRowKey(_rowHandle);
            string strMsg;

            if (_nidx == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return false;
            }

            // The grid handle is turned into a table index, because grid order and table order can
            // differ.
            DataRow dr = m_dtTable_Complex.Rows[this.dataGrid1.GetListIndexByRowHandle(_rowHandle)];
            // Split rows with an issued tax bill cannot be deleted.
            if (dr["taxno"].ToString() != "")
            {
                MsgBox.ShowInformation(Properties.Resources.Str06168, "");
                return false;
            }

            int _ccode = int.Parse(dr["ccode"].ToString());
            double _total = double.Parse(dr["total"].ToString());
            int _idealtype = int.Parse(dr["dealtype"].ToString());
            string _sbillnote = dr["billnote_code"].ToString();
            double _dsavepoint = double.Parse(dr["savepoint"].ToString());
            double _dusepoint = double.Parse(dr["usepoint"].ToString());

            // The row's office is used only with per-office balances; otherwise -1 is passed.
            int l_iOcode = -1;
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                l_iOcode = GMod.ConvertToInt(dr["ocode"]);
            }

            strMsg = Properties.Resources.Str06162;
            switch (m_BizMode)
            {
                case BizMode.BUY:
                    strMsg = Properties.Resources.Str06154;
                    break;

                case BizMode.SALE:
                    strMsg = Properties.Resources.Str06158;
                    break;
            }

            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, strMsg, false) == MessageBoxResult.No)
            {
                return false;
            }

            // The bill note's state is changed back before the row is deleted, and the bill note
            // itself is removed only after the delete succeeds.
            if (_idealtype == 3)
            {
                if (RecvPayTable.Before_BillNote_Update(m_BizMode, _sbillnote, _nidx, out mPosNidx, out mPosYn) == false)
                {
                    return false;
                }
            }

            if (m_bDealTypeChangeYn == false)
            {
                this.m_dbObject.WriteLog(null, m_BizMode, 2, int.Parse(_nidx), 0);
            }

            // The row's total goes back onto the customer's balance before the row is removed; a
            // failed update stops the delete.
            if (this.Before_Customers_Update_Complex(_ccode, _total) == false)
            {
                return false;
            }

            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                switch (m_BizMode)
                {
                    case BizMode.BUY:
                        OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, _ccode, l_iOcode, "arrear", _total);
                        break;
                    case BizMode.SALE:
                        OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, _ccode, l_iOcode, "recvbl", _total);
                        break;
                }
            }

            if (this.m_dbObject.DeleteRow_Biz(_nidx, false, m_BizMode, true, 0, false) == false)
            {
                return false;
            }

            if (_idealtype == 3)
            {
                if (mPosNidx > 0)
                {
                    RecvPayTable.DelBillNote(_sbillnote, mPosNidx, mPosYn);
                }
            }

            // Deleting gives back used points and takes back saved ones. For example, usepoint 500
            // − savepoint 200 adds 300 to cur_pt.
            double dAddpt = _dusepoint - _dsavepoint;
            if (dAddpt != 0)
            {
                if (this.Before_Customers_CurnPoint(_ccode, dAddpt) == false)
                {
                    return false;
                }
            }

            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                if (dAddpt != 0)
                {
                    OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, _ccode, l_iOcode, "pt", dAddpt);
                }
            }

            //메시지 보이기
            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);

            // The row leaves the local table after the database work succeeds.
            GVar.Db.DataRowDelete(m_dtTable_Complex, _nidx);

            this.dataGrid1.View.Focus();
            // The caller hears about each deleted split row.
            if (this.DeleteHandler != null)
            {
                this.DeleteHandler(_nidx, m_saveMode);
            }

            // When the last split row is gone, the split number is cleared in the database and the
            // window leaves split mode.
            if (this.m_dtTable_Complex.Rows.Count == 0)
            {
                this.DeleteComplexNum();
                this.m_sComplexNum = "";
                this.m_dtTable_Complex = null;
            }
            this.m_bComplexChangeYn = true;
            return true;
        }

        /// <summary>
        /// Adds a split row's total back to the customer's balance on the record's side; zero
        /// affected rows counts as failure.
        /// </summary>
        private bool Before_Customers_Update_Complex(int _ccode, double _total)
        {
            string strQry = string.Empty;
            if (m_BizMode == BizMode.BUY)
            {
                strQry = "UPDATE customers SET "
                + " cur_arrear = cur_arrear + " + _total.ToString() + " , data_updated = data_updated"
                + " where"
                + " code = " + _ccode.ToString()
                ;
            }
            else if (m_BizMode == BizMode.SALE)
            {
                strQry = "UPDATE customers SET "
                + " cur_recvbl = cur_recvbl + " + _total.ToString() + " , data_updated = data_updated"
                + " where"
                + " code = " + _ccode.ToString()
                ;
            }
            if (strQry != string.Empty)
            {
                if (GVar.Db.ExecuteNonQuery(strQry) <= 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Adds the point change to cur_pt; with shop management the shop point is synced
        /// afterwards.
        /// </summary>
        private bool Before_Customers_CurnPoint(int _ccode, double _dAddpt)
        {
            string strQry = string.Empty;

            strQry = "UPDATE customers SET "
                    + " cur_pt " + " = cur_pt " + " + " + _dAddpt.ToString() + " , data_updated = data_updated"
                    + " where"
                    + " code = " + _ccode.ToString()
                    ;

            if (strQry != string.Empty)
            {
                if (GVar.Db.ExecuteNonQuery(strQry) <= 0)
                {
                    return false;
                }
                if (GVar.ConfigDB.AddonShopManage)
                {
                    CustomerShopTable.SetShopCurPoint(GVar.Db, _ccode.ToString());
                }
            }
            return true;
        }

        /// <summary>
        /// Clears complexnum on every row of the split in the office in use; the update's result is
        /// not checked.
        /// </summary>
        private void DeleteComplexNum()
        {
            string strQry = string.Empty;

            strQry = "";
            if (m_BizMode == BizMode.SALE)
            {
                strQry = " update receive set";
            }
            else
            {
                strQry = " update payment set";
            }
            strQry += " complexnum = '' ";
            strQry += " where ";
            strQry = strQry + " complexnum = '" + EscapeSql(m_sComplexNum) + "'";
            if (GVar.ConfigDB.AddonMarsaYn || GVar.ConfigDB.AddonCustShare)
            {
                strQry = strQry + " and ocode = " + this.m_iOcode.ToString();
            }
            else
            {
                strQry = strQry + " and ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }
            // The split number is cleared only for rows of this office.
            GVar.Db.ExecuteNonQuery(strQry);
        }

        /// <summary>
        /// In EDIT the current record gets a split number and is added to the grid before the split
        /// view opens.
        /// </summary>
        private void btnSaveView_Click(object sender, RoutedEventArgs e)
        {
            if (m_saveMode == SaveMode.EDIT)
            {
                this.ComplexNumCreate();
                this.RefreshSheetRow();
            }
            this.ComplexView(true);
            this.SetTotalDisPlay();
        }

        /// <summary>
        /// Resizes the window and grid columns: split view is 1035 wide with main and side at 2 :
        /// 1.5; single view is 580 with the side at 0.
        /// </summary>
        private void ComplexView(bool _ComplexYN)
        {
            GridLengthConverter gc = new GridLengthConverter();
            if (_ComplexYN == true)
            {
                this.Width = 1035;
                this.Cdf_Main.Width = (GridLength)gc.ConvertFromString("2*");
                this.Cdf_Sub.Width = (GridLength)gc.ConvertFromString("1.5*");
                this.dcp_MoveMain.Visibility = Visibility.Visible;
                this.btnSaveView.Visibility = Visibility.Hidden;
                // The keep-date option is restored each time the split view opens.
                if (m_cfgForm.GetValue("chkKeepDate", false.ToString()) == false.ToString())
                {
                    this.chkKeepDate.IsChecked = false;
                }
                else
                {
                    this.chkKeepDate.IsChecked = true;
                }
            }
            else
            {
                this.Width = 580;
                this.Cdf_Main.Width = (GridLength)gc.ConvertFromString("1*");
                this.Cdf_Sub.Width = (GridLength)gc.ConvertFromString("0");
                this.dcp_MoveMain.Visibility = Visibility.Hidden;
                this.btnSaveView.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Reads the record's complexnum into m_sComplexNum. A failed query or missing row returns
        /// true without changing it.
        /// </summary>
        private bool CheckComplex(string _Nidx)
        {
            string strQry = string.Empty;
            DataTable dt = null;
            strQry = "select a.complexnum from " + MainTable + " as a where a.nidx = " + int.Parse(_Nidx).ToString();
            dt = GVar.Db.GetDataTable(strQry);
            if (dt == null)
            {
                return true;
            }
            else
            {
                if (dt.Rows.Count == 0)
                {
                    return true;
                }
            }
            m_sComplexNum = dt.Rows[0]["complexnum"].ToString();
            if (m_sComplexNum == "")
            {
                return false;
            }
            return true;
        }

        private void LoadDataComplexTable()
        {
            string strQry = string.Empty;

            // No split number means nothing to load.
            if (m_sComplexNum == "")
            {
                return;
            }

            strQry = "";
            strQry = " select a.nidx, a.total, b.name as dealname, a.ccode, a.amount, a.dc, a.dealtype, a.billnote_code, a.savepoint, a.usepoint, a.taxno, a.ocode from " + MainTable + " as a ";
            // The join to the translated code_dictionary (category 6) adds the type name; rows
            // whose type has no entry are left out.
            strQry = strQry + " inner JOIN " + GMod.GetTransTable("code_dictionary") + " b ON (a.dealtype = b.code AND b.cate_code = 6" + GMod.GetTransWhr("b") + ") ";
            strQry = strQry + " where ";
            strQry = strQry + " a.complexnum = '" + EscapeSql(m_sComplexNum) + "'";
            if (GVar.ConfigDB.AddonMarsaYn || GVar.ConfigDB.AddonCustShare)
            {
                strQry = strQry + " and a.ocode = " + this.m_iOcode.ToString();
            }
            else
            {
                strQry = strQry + " and a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }
            strQry += " order by a.nidx, a.dealdate, a.dealtype ";
            // The old table is disposed before the new one replaces it.
            if (m_dtTable_Complex != null)
            {
                m_dtTable_Complex.Dispose();
            }
            m_dtTable_Complex = GVar.Db.GetDataTable(strQry);
            // The table is keyed by nidx so rows can be found, deleted and overwritten by key.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Complex, new string[] { "nidx" });
            this.dataGrid1.ItemsSource = m_dtTable_Complex;
        }

        /// <summary>
        /// Saves like btnSave_Click but keeps the window open. Afterwards the record joins the
        /// split, its grid row is added or refreshed, and the row is accepted so later checks
        /// compare against it.
        /// </summary>
        private void btnComplexSave_Click(object sender, RoutedEventArgs e)
        {
            if (m_ReceiveTaxType == ReceiveTaxType.ISSUED)
            {
                MsgBox.ShowInformation(Properties.Resources.Str06172, "");
                return;
            }

            if (AssignData() == false) return;
            if (IsValid() == false) return;

            // 변경데이터 로그 작성
            if (m_saveMode == SaveMode.EDIT)
            {
                this.m_dbObject.WriteLog(m_dtTable, m_BizMode, 0, -1);

                if (m_dtTable.Rows[0]["dealtype", DataRowVersion.Original].ToString() != m_dtTable.Rows[0]["dealtype", DataRowVersion.Current].ToString())
                {
                    this.m_bDealTypeChangeYn = true;
                    DeleteRow();
                    if (this.m_bDeleteRowSuccYn == false)
                    {
                        this.m_bDealTypeChangeYn = false;
                        return;
                    }
                }
            }

            bool bSucc = false;
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    bSucc = DbInsert();
                    break;

                case SaveMode.EDIT:
                    /*
                     * 입금을 가입금으로 수정 시 DB에 맞추기 위해 ADDMEW로 저장
                     * 기존 Row는 지워야 하기 때문에 DeleteRow 미리 실행
                     */
                    if (m_dtTable.Rows[0]["dealtype", DataRowVersion.Original].ToString() != m_dtTable.Rows[0]["dealtype", DataRowVersion.Current].ToString())
                    {
                        // The old key is kept so the grid row can be moved to the new key after
                        // the insert.
                        string l_sOldNidx = this.Nidx;
                        bSucc = DbInsert();

                        m_dbObject.UpdateDeatype(m_dtTable.Rows[0], m_BizMode);

                        if (m_dtTable_Complex != null)
                        {
                            // A payment-type change gave the record a new nidx, so the grid row
                            // holding the old key takes the new key.
                            DataRow[] l_drComplex = m_dtTable_Complex.Select("nidx = " + int.Parse(l_sOldNidx).ToString());
                            if (l_drComplex.Length > 0)
                            {
                                l_drComplex[0]["nidx"] = m_dtTable.Rows[0]["nidx"];
                            }
                        }
                    }
                    else
                    {
                        bSucc = DbUpdate();
                    }
                    break;
            }
            if (bSucc == false)
            {
                this.m_bDealTypeChangeYn = false;
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            this.m_bComplexChangeYn = true;

            Save_After();
            this.m_bDealTypeChangeYn = false;

            // The record joins the split after Save_After; the first saved row creates the number.
            ComplexNumCreate();

            if (this.CallerHandler != null)
            {
                this.CallerHandler(Nidx, m_saveMode);
            }
            // The grid row is added or refreshed from the database.
            RefreshSheetRow();
            // Accepting the row makes the saved values the new baseline for the close check.
            m_dtTable.Rows[0].AcceptChanges();
            SetTotalDisPlay();

            // Open slip and ledger panels are refreshed as in a normal save.
            if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
            {
                string tagname = "SaleSaveUC_" + m_BizMode.ToString();

                SaleSaveUC m_uc = null;
                m_uc = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName(tagname, true) as SaleSaveUC;

                if (m_uc != null)
                {
                    if (m_iMasterIndex != -1)
                    {
                        m_uc.RefreshDataTable(m_iMasterIndex, -1);
                    }
                }
            }

            MdiChildCommon panel = null;
            if (m_BizMode == BizMode.SALE)
            {
                panel = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName("RecvPayManageUC_SALE");
            }
            else
            {
                panel = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName("RecvPayManageUC_BUY");
            }
            if (panel != null)
            {
                ((RecvPayManageUC)panel).RefreshDataTable(int.Parse(this.fbCustomers.Code.ToString()));
                ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(panel);
            }
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
        }

        /// <summary>
        /// Creates the split number when none exists and writes it onto the current record.
        /// </summary>
        private void ComplexNumCreate()
        {
            if (this.m_sComplexNum == "")
            {
                // The split number is made once, from the first saved row, and every later row of
                // the split reuses it.
                this.m_sComplexNum = this.m_dbObject.GetDealNum(GVar.Db, m_dtTable.Rows[0], m_BizMode);
            }
            this.m_dbObject.UpdateDealNum(GVar.Db, m_dtTable.Rows[0], m_BizMode, this.m_sComplexNum);
        }

        private void btnComplexNew_Click(object sender, RoutedEventArgs e)
        {
            ComplexNew();
        }

        /// <summary>
        /// Starts a new split row for the same customer or slip. It does nothing in ADDNEW; in EDIT
        /// it switches to ADDNEW, builds a new row and fills the customer or slip.
        /// </summary>
        private void ComplexNew()
        {
            if (m_saveMode == SaveMode.ADDNEW)
            {
                return;
            }

            // The customer and slip link are read before the row is cleared, so the new split row
            // can inherit them.
            int nCcode = int.Parse(m_dtTable.Rows[0]["ccode"].ToString());
            int nIdx = -1;
            if (m_dtTable.Rows[0]["dealidx"].ToString() != "")
            {
                nIdx = int.Parse(m_dtTable.Rows[0]["dealidx"].ToString());
            }

            ChangeNewMode();

            this.Nidx = "-1";
            this.m_iMasterIndex = -1;
            this.m_dtTable.Rows.Clear();
            this.m_dbObject.GetNewRow(m_dtTable);
            // The fixed-type option decides whether the new row gets the stored type or cash.
            if (m_cfgForm.GetValue("chkDealTypeFix", false.ToString()) == false.ToString())
            {
                this.chkDealTypeFix.IsChecked = false;
                this.cmbDealType.SelectedValue = 0;
            }
            else
            {
                this.chkDealTypeFix.IsChecked = true;
                this.cmbDealType.SelectedValue = m_cfgForm.GetValue("cmbDealType", "0");
            }
            // With keep-date, the new row takes the shown date; otherwise today.
            if (this.chkKeepDate.IsChecked == true)
            {
                this.m_dtTable.Rows[0]["dealdate"] = dtpDealdate.DateTime;
            }
            else
            {
                this.m_dtTable.Rows[0]["dealdate"] = DateTime.Today;
            }
            this.m_dtTable.Rows[0]["dealtype"] = this.cmbDealType.SelectedValue;
            this.m_dtTable.Rows[0]["input_type"] = DataInputPath.BASIC;
            this.m_dtTable.Rows[0]["ccode"] = DBNull.Value;
            this.txtOffset.Text = "";
            this.btnOffset.IsEnabled = false;
            this.m_dtTable.Rows[0]["charge_code"] = 0;
            this.m_dtTable.Rows[0]["charge_name"] = Properties.Resources.Str00396;
            this.m_dtTable.Rows[0]["gcode"] = 0;
            this.m_dtTable.Rows[0]["const_name"] = Properties.Resources.Str00396;

            this.txtBNote_Amount.Text = "";
            this.txtBNote_expiredate.Text = "";
            this.txtBNote_Publisher.Text = "";
            this.txtBNote_Remarks.Text = "";

            if (RefreshData() == false)
            {
                // 창닫기
                this.Close();
                return;
            }

            Setting_DealTypeFix();
            AutoBankcode();
            AutoCardcode();

            // No slip: only the customer is carried over.
            if (nIdx == -1)
            {
                FindCust(nCcode);
            }
            else
            {
                // The flag is set only around ReFreshSaleData, so the amount becomes the slip's
                // remaining unpaid part.
                m_bComplexAmountYn = true;
                ReFreshSaleData(nIdx);
                m_bComplexAmountYn = false;
            }

            SetTotalDisPlay();
            m_dtTable.Rows[0].AcceptChanges();
        }

        private void SetComPlexAmount()
        {
            double _tot = 0d;
            double _result = 0d;
            // double.Parse needs a number in the price box; FindDealTotalByDealNum fills it.
            double _dealprice = double.Parse(this.txtDealPrice.Text.ToString());

            if (m_dtTable_Complex != null)
            {
                if (m_dtTable_Complex.Rows.Count > 0)
                {
                    _tot = double.Parse(m_dtTable_Complex.Compute("Sum(total)", "").ToString());
                }
            }
            // The remaining part of the slip is its price minus the split rows already saved. For
            // example, 50000 − 30000 = 20000. A zero or overpaid remainder shows 0.
            _result = _dealprice - _tot;
            if (_result > 0d)
            {
                this.txtAmount.Text = _result.ToString();
            }
            else
            {
                this.txtAmount.Text = "0";
            }
        }

        /// <summary>
        /// Focuses the grid row for Nidx, using the table index as row handle; no match leaves
        /// focus as it was.
        /// </summary>
        private void MoveComplexSelectRow()
        {
            for (int idx = 0; idx < m_dtTable_Complex.Rows.Count; idx++)
            {
                if (m_dtTable_Complex.Rows[idx]["nidx"].ToString() == this.Nidx)
                {
                    this.dataGrid1.View.FocusedRowHandle = idx;
                    return;
                }
            }
        }

        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Only item changes raised by a routed event switch the record; others are ignored.
            if (e.RoutedEvent == null)
            {
                return;
            }

            // The flag stays false until loading ends, so focusing the first row while loading
            // does not reload the record.
            if (m_bComplexSelectYn == false)
            {
                return;
            }

            string _complexnidx;

            DataRowView drv = e.NewItem as DataRowView;
            if (drv != null && drv.Row["nidx"].ToString() != "")
            {
                _complexnidx = drv.Row["nidx"].ToString();
            }
            else
            {
                _complexnidx = "";
            }

            if (_complexnidx == "")
            {
                return;
            }
            this.Nidx = _complexnidx;
            // In ADDNEW a chosen row switches the window to EDIT for that record.
            if (m_saveMode == SaveMode.ADDNEW)
            {
                ChangeUpdateMode();
            }
            else
            {
                ComplexEdit();
            }
        }

        /// <summary>
        /// Reloads the record for Nidx, its balances, and locks the payment type.
        /// </summary>
        private void ComplexEdit()
        {
            m_dtTable = null;
            if (LoadDataTable(Nidx) == false)
            {
                // 창닫기
                this.Close();
                return;
            }

            // 전표정보 보이기
            if (RefreshData() == false)
            {
                // 창닫기
                this.Close();
                return;
            }
            GetRecvPayPrice(this.fbCustomers.Code);

            this.chkDealTypeFix.IsChecked = true;
            Setting_DealTypeFix();
        }

        /// <summary>
        /// Reads the saved row and adds it to the split grid, creating the table when needed; in
        /// EDIT an existing row is overwritten.
        /// </summary>
        private void RefreshSheetRow()
        {
            string strQry = string.Empty;
            strQry = "";
            strQry = " select a.nidx, a.total, b.name as dealname, a.ccode, a.amount, a.dc, a.dealtype, a.billnote_code, a.savepoint, a.usepoint, a.taxno ";
            strQry += ", a.ocode";
            strQry += " , dealnum_recv";
            if (m_BizMode == BizMode.SALE)
            {
                strQry += ", bf_recvbl_back, cancel_flag, pos_close_key,ret_pair_nidx ,approvaltype, changemoney";
            }
            strQry = strQry + " from " + MainTable + " as a ";
            strQry = strQry + " inner JOIN " + GMod.GetTransTable("code_dictionary") + " b ON (a.dealtype = b.code AND b.cate_code = 6" + GMod.GetTransWhr("b") + ") ";
            strQry = strQry + " where ";
            strQry = strQry + " a.nidx = " + int.Parse(Nidx).ToString();
            strQry += " order by a.nidx, a.dealdate, a.dealtype ";

            DataRow dr = GVar.Db.GetDataRow(strQry);
            if (dr == null)
            {
                return;
            }

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    if (m_dtTable_Complex == null)
                    {
                        ComplexVirtual();
                    }
                    m_dtTable_Complex.ImportRow(dr);

                    // The newly added row becomes the grid selection.
                    this.dataGrid1.SelectedItem = this.dataGrid1.GetRowByListIndex(m_dtTable_Complex.Rows.Count - 1);
                    break;

                case SaveMode.EDIT:
                    if (m_dtTable_Complex == null)
                    {
                        ComplexVirtual();
                        m_dtTable_Complex.ImportRow(dr);
                        this.dataGrid1.SelectedItem = this.dataGrid1.GetRowByListIndex(m_dtTable_Complex.Rows.Count - 1);
                    }
                    else
                    {
                        // A row already in the grid is overwritten with fresh values instead of
                        // being added twice.
                        GVar.Db.DataRowOverwrite(dr, m_dtTable_Complex);
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds an empty split table with the grid's columns and binds it.
        /// </summary>
        private void ComplexVirtual()
        {
            string strQry = string.Empty;
            strQry = "";
            strQry = " select a.nidx, a.total, b.name as dealname, a.ccode, a.amount, a.dc, a.dealtype, a.billnote_code, a.savepoint, a.usepoint, a.taxno, a.ocode from " + MainTable + " as a ";
            strQry = strQry + " inner JOIN " + GMod.GetTransTable("code_dictionary") + " b ON (a.dealtype = b.code AND b.cate_code = 6" + GMod.GetTransWhr("b") + ") ";
            strQry = strQry + " where ";
            // nidx -1 matches no row, so this returns an empty table with the split-grid columns.
            strQry += " a.nidx = -1";
            strQry += " order by a.nidx, a.dealdate, a.dealtype ";
            if (m_dtTable_Complex != null)
            {
                this.m_dtTable_Complex.Dispose();
            }
            // The key on nidx lets later rows be found, overwritten and deleted by key.
            m_dtTable_Complex = GVar.Db.GetDataTable(strQry);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Complex, new string[] { "nidx" });
            this.dataGrid1.ItemsSource = m_dtTable_Complex;
        }

        /// <summary>
        /// Handles the key passed by the caller. A slip key links the slip unless a payment already
        /// exists for it, in which case that payment opens. A customer key sets the customer for a
        /// new record.
        /// </summary>
        private void SetResult(int m_key, bool m_SaleYN)
        {
            if (m_BizMode == BizMode.SALE)
            {
                if (m_SaleYN)
                {
                    // A slip that already has a payment opens that payment instead of linking.
                    if (CheckResult(m_key) == false)
                    {
                        this.txtSaleNum.Text = m_key.ToString();
                        this.ReFreshSaleData(m_key);
                        if (m_bProjectUseYn)
                        {
                            this.m_parm_Project.CCode = int.Parse(this.fbCustomers.Code);
                            this.fbProject.Parms = m_parm_Project;
                            this.fbProject.ClearTextAndCode();
                            if (this.m_ProjectCode != -1)
                            {
                                this.fbProject.FindNameByCode(this.m_ProjectCode.ToString(), GVar.Db);
                                this.m_ProjectCode = -1;
                            }
                        }
                        this.SetBaseBankCode();
                    }
                }
                else
                {
                    // A customer key: single view, optional caller date, the customer and its
                    // default bank book.
                    ComplexView(false);
                    if (m_bDealdateParam.ToString("yyyy-MM-dd") != "0001-01-01")
                    {
                        this.dtpDealdate.EditValue = m_bDealdateParam;
                        m_bDealdateParam = new DateTime();
                    }

                    FindCust(m_key);
                    this.SetBaseBankCode();
                }
            }
            else if (m_BizMode == BizMode.BUY)
            {
                if (m_SaleYN)
                {
                    if (CheckResult(m_key) == false)
                    {
                        this.txtSaleNum.Text = m_key.ToString();
                        this.ReFreshSaleData(m_key);
                        this.SetBaseBankCode();
                    }
                }
                else
                {
                    ComplexView(false);
                    if (m_bDealdateParam.ToString("yyyy-MM-dd") != "0001-01-01")
                    {
                        this.dtpDealdate.EditValue = m_bDealdateParam;
                        m_bDealdateParam = new DateTime();
                    }
                    FindCust(m_key);
                    this.SetBaseBankCode();
                }
            }
        }

        /// <summary>
        /// Returns false when the slip has no payment yet. Otherwise it opens the first payment row
        /// in EDIT, in split view when there are several.
        /// </summary>
        private bool CheckResult(int _iKey)
        {
            DataTable dt = CheckDataTable(_iKey).Copy();
            if (dt == null)
            {
                m_sComplexNum = "";
                ComplexView(false);
                return false;
            }
            if (dt.Rows.Count == 0)
            {
                m_sComplexNum = "";
                ComplexView(false);
                return false;
            }
            else if (dt.Rows.Count > 1)
            {
                // More than one payment for the slip means a split, opened on its first row.
                Nidx = dt.Rows[0]["nidx"].ToString();
                m_sComplexNum = dt.Rows[0]["complexnum"].ToString();
                ComplexView(true);
            }
            else
            {
                Nidx = dt.Rows[0]["nidx"].ToString();
                m_sComplexNum = "";
                ComplexView(false);
            }
            ChangeUpdateMode();
            return true;
        }

        /// <summary>
        /// Lists payments or receipts whose dealidx is the slip key.
        /// </summary>
        private DataTable CheckDataTable(int _iKey)
        {
            string strQry = string.Empty;
            strQry = "";
            strQry = "select a.nidx, a.complexnum from ";
            if (m_BizMode == BizMode.SALE)
            {
                strQry += " receive as a";
            }
            else if (m_BizMode == BizMode.BUY)
            {
                strQry += " payment as a";
            }
            strQry += " where";
            strQry = strQry + " a.dealidx  = " + _iKey.ToString();
            return GVar.Db.GetDataTable(strQry);
        }

        /// <summary>
        /// Switches to EDIT and reloads the record; the title's new-record word is swapped for the
        /// edit word.
        /// </summary>
        private void ChangeUpdateMode()
        {
            m_dtTable = null;
            m_saveMode = SaveMode.EDIT;
            if (LoadDataTable(Nidx) == false)
            {
                this.Close();
                return;
            }

            // The title word swap depends on the title still holding the new-record word.
            this.Title = this.Title.Replace(Properties.Resources.Str06198, Properties.Resources.Str06197);
            this.chkContinueSave.Visibility = Visibility.Hidden;
            this.chkKeepData.Visibility = Visibility.Hidden;
            dcp_Taxbill.Visibility = Visibility.Visible;
            this.dcp_StartLocation.Visibility = Visibility.Hidden;
            if (RefreshData() == false)
            {
                this.Close();
                return;
            }
            GetRecvPayPrice(this.fbCustomers.Code);

            this.chkDealTypeFix.IsChecked = true;
            Setting_DealTypeFix();
        }

        /// <summary>
        /// Switches to ADDNEW and unlocks the payment type; already ADDNEW does nothing.
        /// </summary>
        private void ChangeNewMode()
        {
            if (m_saveMode == SaveMode.ADDNEW)
            {
                return;
            }

            m_saveMode = SaveMode.ADDNEW;
            this.Title = this.Title.Replace(Properties.Resources.Str06197, Properties.Resources.Str06198);
            this.fbBNote.IsEnabled = false;

            this.cmbDealType.IsEnabled = true;
            this.chkDealTypeFix.IsEnabled = true;
        }

        /// <summary>
        /// Sets the customer by code and runs what a found customer needs; a missing code shows a
        /// message.
        /// </summary>
        private void FindCust(int _ikey)
        {
            string strQry = "  SELECT code, comp_name, comp_alias, biztype FROM customers ";

            strQry = strQry + " WHERE code = " + _ikey.ToString();

            DataTable dt = GVar.Db.GetDataTable(strQry);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];

                string _ccode = dr["code"].ToString();
                string _comp_name = dr["comp_name"].ToString();
                // int.Parse needs biztype to be a number; the value is not used after this.
                int _biztype = int.Parse(dr["biztype"].ToString());

                this.fbCustomers.SetTextCode(_ccode, _comp_name);
                if (m_bProjectUseYn)
                {
                    this.m_parm_Project.CCode = int.Parse(this.fbCustomers.Code);
                    this.fbProject.Parms = m_parm_Project;
                    this.fbProject.ClearTextAndCode();
                    if (this.m_ProjectCode != -1)
                    {
                        this.fbProject.FindNameByCode(this.m_ProjectCode.ToString(), GVar.Db);
                        this.m_ProjectCode = -1;
                    }
                }

                // With AddonUniqueSilver the office comes from the customer before the balance is
                // read.
                if (m_bUniqueYn)
                {
                    this.m_iOcode = CustomersTable.GetOcode(GVar.Db, GMod.ConvertToInt(_ccode));
                }

                SetPointIndex();
                GetRecvPayPrice(_ccode);
                DispTotal();
                m_parm_bill.M_Ccode = int.Parse(_ccode);
                m_parm_bill.M_Ccode_name = this.fbCustomers.Text;
                this.fbBNote.IsEnabled = true;
                SetSavePoint();
            }
            else
            {
                MessageBox.Show(Properties.Resources.Str06199, Properties.Resources.Str01055);
            }
        }

        /// <summary>
        /// A left double-click opens the focused split row, the same as a selection change.
        /// </summary>
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            string _complexnidx = GetRowKey(dataGrid1.View.FocusedRowHandle);

            if (_complexnidx == null)
            {
                return;
            }
            if (_complexnidx == "")
            {
                return;
            }
            this.Nidx = _complexnidx;
            if (m_saveMode == SaveMode.ADDNEW)
            {
                ChangeUpdateMode();
            }
            else
            {
                ComplexEdit();
            }
        }

        private void AutoBankcode()
        {
            string strQry = string.Empty;
            int intCount = 0;

            DataTable _DataTable = null;
            // Only bank-book payments on new records get an automatic account. The customer's
            // default account comes first, then the office's only account, then its single fixed
            // account.
            if (int.Parse(this.cmbDealType.SelectedValue.ToString()) != 2)
            {
                return;
            }
            if (m_saveMode == SaveMode.ADDNEW)
            {
                if (this.fbCustomers.Code != "")
                {
                    this.SetBaseBankCode();
                    if (fbBankbook.Code != "")
                    {
                        return;
                    }
                }

                // The office for counting and picking accounts follows the shared-office options.
                if (GVar.ConfigDB.AddonMarsaYn || GVar.ConfigDB.AddonCustShare)
                {
                    strQry = "SELECT COUNT(*) AS cnt FROM bankbook WHERE ocode = " + this.m_iOcode.ToString();
                }
                else
                {
                    strQry = "SELECT COUNT(*) AS cnt FROM bankbook WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString();
                }
                strQry += " AND hidden = 0";
                intCount = GMod.ConvertToInt(GVar.Db.ExecuteScalar(strQry).ToString());
                // Exactly one visible account is chosen straight away.
                if (intCount == 1)
                {
                    if (GVar.ConfigDB.AddonMarsaYn || GVar.ConfigDB.AddonCustShare)
                    {
                        strQry = "SELECT nidx, name FROM bankbook WHERE ocode = " + this.m_iOcode.ToString();
                    }
                    else
                    {
                        strQry = "SELECT nidx, name FROM bankbook WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString();
                    }
                    strQry += " AND hidden = 0";
                    _DataTable = GVar.Db.GetDataTable(strQry);

                    if (_DataTable != null && _DataTable.Rows.Count == 1)
                    {
                        fbBankbook.SetTextCode(_DataTable.Rows[0]["nidx"].ToString(), _DataTable.Rows[0]["name"].ToString());
                        return;
                    }
                }
                else if (intCount > 1)
                {
                    if (GVar.ConfigDB.AddonMarsaYn || GVar.ConfigDB.AddonCustShare)
                    {
                        strQry = "SELECT nidx, name FROM bankbook WHERE ocode = " + this.m_iOcode.ToString();
                    }
                    else
                    {
                        strQry = "SELECT nidx, name FROM bankbook WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString();
                    }
                    // With several accounts, one marked fixyn is chosen if it is the only one.
                    strQry += " AND fixyn = 1";
                    strQry += " AND hidden = 0";
                    _DataTable = GVar.Db.GetDataTable(strQry);

                    if (_DataTable != null)
                    {
                        if (_DataTable.Rows.Count == 1)
                        {
                            fbBankbook.SetTextCode(_DataTable.Rows[0]["nidx"].ToString(), _DataTable.Rows[0]["name"].ToString());
                            return;
                        }
                        else
                        {

                            // When not exactly one fixed account exists, all visible accounts are
                            // read again, and one is set only if exactly one comes back.
                            if (GVar.ConfigDB.AddonMarsaYn || GVar.ConfigDB.AddonCustShare)
                            {
                                strQry = "SELECT nidx, name FROM bankbook WHERE ocode = " + this.m_iOcode.ToString();
                            }
                            else
                            {
                                strQry = "SELECT nidx, name FROM bankbook WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString();
                            }
                            strQry += " AND hidden = 0";
                            _DataTable = GVar.Db.GetDataTable(strQry);

                            if (_DataTable != null && _DataTable.Rows.Count == 1)
                            {
                                fbBankbook.SetTextCode(_DataTable.Rows[0]["nidx"].ToString(), _DataTable.Rows[0]["name"].ToString());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the option and takes the amount out of tab order or puts it back.
        /// </summary>
        private void chkAmountSkip_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkAmountSkip", this.chkAmountSkip.IsChecked.ToString());
            if (this.chkAmountSkip.IsChecked == true)
            {
                this.txtAmount.IsTabStop = false;
            }
            else
            {
                this.txtAmount.IsTabStop = true;
            }
        }

        /// <summary>
        /// The rate box follows the discount box.
        /// </summary>
        private void chkDcSkip_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkDcSkip", this.chkDcSkip.IsChecked.ToString());
            if (this.chkDcSkip.IsChecked == true)
            {
                this.txtDc.IsTabStop = false;
                this.txtDc_rate.IsTabStop = false;
            }
            else
            {
                this.txtDc.IsTabStop = true;
                this.txtDc_rate.IsTabStop = true;
            }
        }

        private void chkRemarksSkip_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkRemarksSkip", this.chkRemarksSkip.IsChecked.ToString());
            if (this.chkRemarksSkip.IsChecked == true)
            {
                this.txtRemarks.IsTabStop = false;
            }
            else
            {
                this.txtRemarks.IsTabStop = true;
            }
        }

        private void chkUsersTypeSkip_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkUsersTypeSkip", this.chkUsersTypeSkip.IsChecked.ToString());
            if (this.chkUsersTypeSkip.IsChecked == true)
            {
                ControlsUtil.SetTabStop(this.cmbUsersType, false, KeyboardNavigationMode.Once);
            }
            else
            {
                ControlsUtil.SetTabStop(this.cmbUsersType, true, KeyboardNavigationMode.Once);
            }
        }

        /// <summary>
        /// The slip number boxes share one skip option.
        /// </summary>
        private void chkNoneSkip_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkNoneSkip", this.chkNoneSkip.IsChecked.ToString());
            if (this.chkNoneSkip.IsChecked == true)
            {
                this.txtDealNum.IsTabStop = false;
                this.txtSaleNum.IsTabStop = false;
            }
            else
            {
                this.txtDealNum.IsTabStop = true;
                this.txtSaleNum.IsTabStop = true;
            }
        }

        private void chkOffsetSkip_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkOffsetSkip", this.chkOffsetSkip.IsChecked.ToString());
            if (this.chkOffsetSkip.IsChecked == true)
            {
                this.btnOffset.IsTabStop = false;
                this.txtOffset.IsTabStop = false;
            }
            else
            {
                this.btnOffset.IsTabStop = true;
                this.txtOffset.IsTabStop = true;
            }
        }

        private void chkEmployeesSkip_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkEmployeesSkip", this.chkEmployeesSkip.IsChecked.ToString());
            if (this.chkEmployeesSkip.IsChecked == true)
            {
                this.fbEmployees.IsTabStop = false;
            }
            else
            {
                this.fbEmployees.IsTabStop = true;
            }
        }

        /// <summary>
        /// Only the arrow image and the flag change here.
        /// </summary>
        private void btnViewLedger_Click(object sender, RoutedEventArgs e)
        {
            if (m_bViewLedgerYn == false)
            {
                imgLedger.Source = new BitmapImage(new Uri(@"/Images/화살표_좌_32.png", UriKind.Relative));
                m_bViewLedgerYn = true;
            }
            else
            {
                imgLedger.Source = new BitmapImage(new Uri(@"/Images/화살표_우_32.png", UriKind.Relative));
                m_bViewLedgerYn = false;
            }
        }

        /// <summary>
        /// Also writes the date into row 0 right away: the shown date when kept, otherwise today.
        /// </summary>
        private void chkKeepDate_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkKeepDate", this.chkKeepDate.IsChecked.ToString());
            if (this.chkKeepDate.IsChecked == true)
            {
                this.m_dtTable.Rows[0]["dealdate"] = dtpDealdate.DateTime;
            }
            else
            {
                this.m_dtTable.Rows[0]["dealdate"] = DateTime.Today;
            }
        }

        /// <summary>
        /// Later selections store the start field for the next opening.
        /// </summary>
        private void cmbStartLocation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first selection made while loading has no removed item and is not written back
            // to the config.
            if (e.RemovedItems.Count == 0) return;
            this.m_cfgForm.SetValue("시작위치", cmbStartLocation.SelectedIndex.ToString());
        }

        /// <summary>
        /// Stores the option and proposes the amount again for the chosen customer.
        /// </summary>
        private void chkIncludeSale_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkIncludeSale", this.chkIncludeSale.IsChecked.ToString());
            if (this.fbCustomers.Code.ToString() != "")
            {
                this.GetRecvPayPrice(this.fbCustomers.Code);
                this.DispPresent(GMod.ConvertToDouble(this.txtTotal.Text));
            }
        }

        /// <summary>
        /// Shows a fixed help message about the previous-balance and include-sale options.
        /// </summary>
        private void btnCate_Click(object sender, RoutedEventArgs e)
        {
            string strMsg = string.Empty;
            strMsg = "매입/매출전표가 연결되어 있는 경우\n";
            strMsg += " * [전미수자동입금등록]와 [매출 연동건 포함] 체크 시 입금액에 전미수가 입력됩니다.\n\n";
            strMsg += "매입/매출전표가 연결되어있지 않는 경우\n";
            strMsg += " * [전미수자동입금등록] 체크 시 입금액에 전미수가 입력됩니다.";
            MsgBox.ShowInformation(strMsg, "");
        }

        /// <summary>
        /// Empty or 0 code returns 0; a missing customer also returns 0.
        /// </summary>
        private int GetCustomerOcode(string _ccode)
        {
            if (string.IsNullOrEmpty(_ccode) || int.Parse(_ccode) == 0)
            {
                return 0;
            }

            string l_strSQL = string.Empty;
            int l_iOcode = 0;

            l_strSQL = string.Format("SELECT ocode FROM customers WHERE code = {0}", int.Parse(_ccode));

            DataRow dr = GVar.Db.GetDataRow(l_strSQL);
            if (dr != null)
            {
                l_iOcode = int.Parse(dr["ocode"].ToString());
            }

            return l_iOcode;
        }

        /// <summary>
        /// Removes the stored record before it is inserted again with a new type. Original values
        /// are used, so the stored customer, total and points are reversed. It sets
        /// m_bDeleteRowSuccYn.
        /// </summary>
        private void DeleteRow()
        {
            bool bSucc = false;
            this.m_bDeleteRowSuccYn = false;

            string _nidx;
            string _ccode;
            string _ptotal;
            string _dealtype;
            string _billnote;
            string strMsg = string.Empty;
            string _savepoint;
            string _usepoint;
            string _b_logcode;
            string _ocode = "-1";

            switch (m_BizMode)
            {
                case BizMode.BUY:
                    strMsg = Properties.Resources.Str06154;
                    break;

                case BizMode.SALE:
                    strMsg = Properties.Resources.Str06158;
                    break;
            }

            // Without edit rights nothing is deleted and the flag stays false.
            if (GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.EDIT, false, true, true) == false)
            {
                return;
            }

            // Records in a closed period cannot be removed.
            if (DateTime.Compare(DateTime.Parse(m_dtTable.Rows[0]["dealdate"].ToString()), GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MessageBox.Show(string.Format(Properties.Resources.Str06160, GVar.ConfigDB.LastClosingDate), Properties.Resources.Str01055);
                return;
            }
            if (m_BizMode == BizMode.SALE)
            {
                // A sale with taxno "1" cannot be removed.
                if (m_dtTable.Rows[0]["taxno"].ToString() == "1")
                {
                    MessageBox.Show(Properties.Resources.Str06161 + "\n" + "\n" + Properties.Resources.Str06155 + "\n" + "\n" + Properties.Resources.Str06159, Properties.Resources.Str01055);
                    return;
                }
            }

            // nidx and b_logcode are read current; the others come from the Original version, the
            // values in the database.
            _nidx = string.Format("{0}", m_dtTable.Rows[0]["nidx"].ToString());
            _ccode = string.Format("{0}", m_dtTable.Rows[0]["ccode", DataRowVersion.Original].ToString());
            _ptotal = string.Format("{0}", m_dtTable.Rows[0]["total", DataRowVersion.Original].ToString());
            _dealtype = string.Format("{0}", m_dtTable.Rows[0]["dealtype", DataRowVersion.Original].ToString());
            _billnote = string.Format("{0}", m_dtTable.Rows[0]["billnote_code", DataRowVersion.Original].ToString());
            _savepoint = string.Format("{0}", m_dtTable.Rows[0]["savepoint", DataRowVersion.Original].ToString());
            _usepoint = string.Format("{0}", m_dtTable.Rows[0]["usepoint", DataRowVersion.Original].ToString());
            _b_logcode = string.Format("{0}", m_dtTable.Rows[0]["b_logcode"].ToString());

            // The office is passed only with per-office balances; otherwise "-1".
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                _ocode = string.Format("{0}", m_dtTable.Rows[0]["ocode"].ToString());
            }

            if (DataDeleteTotal(_nidx, int.Parse(_ccode), double.Parse(_ptotal), int.Parse(_dealtype), _billnote, double.Parse(_savepoint), double.Parse(_usepoint), int.Parse(_b_logcode), int.Parse(_ocode)) == false)
            {
                bSucc = false;
            }
            else
            {
                bSucc = true;
            }

            this.m_bDeleteRowSuccYn = bSucc;
            if (bSucc == true)
            {
                // Card report add-ons unlink card log rows that pointed to the removed record.
                if (GVar.ConfigDB.AddonCardBuyReport)
                {
                    string s_sql = string.Empty;
                    switch (m_BizMode)
                    {
                        case BizMode.BUY:
                            // Card log rows linked to the deleted record are unlinked.
                            s_sql = "UPDATE card_buy_log SET linkcode = 0, linktype = NULL WHERE linkcode = " + _nidx + " AND linktype = 0";
                            GVar.Db.ExecuteScalar(s_sql, false);
                            break;
                        default:
                            break;
                    }
                }
                if (GVar.ConfigDB.AddonCardSaleReport)
                {
                    string s_sql = string.Empty;
                    switch (m_BizMode)
                    {
                        case BizMode.SALE:
                            s_sql = "UPDATE card_sale_log SET linkcode = 0, linktype = NULL WHERE linkcode = " + _nidx + " AND linktype = 1";
                            GVar.Db.ExecuteScalar(s_sql, false);
                            s_sql = "UPDATE card_log SET linkcode = 0, linktype = NULL WHERE linkcode = " + _nidx + " AND linktype = 1";
                            GVar.Db.ExecuteScalar(s_sql, false);
                            break;
                    }
                }
            }
            else
            {
                //메시지 보이기
                FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this, false, 1000);
            }
        }

        /// <summary>
        /// Same reversal as DataDelete for the main record: bill-note state, log, balance, delete,
        /// bill note, points and office balances.
        /// </summary>
        private bool DataDeleteTotal(string _nidx, int _ccode, double _total, int _idealtype, string _sbillnote, double _dsavepoint, double _dusepoint, int _b_logcode = 0, int _ocode = -1)
        {
            double dAddpt = 0d;
            int mPosNidx = 0;
            bool mPosYn = false;

            if (_idealtype == 3)
            {
                if (RecvPayTable.Before_BillNote_Update(m_BizMode, _sbillnote, _nidx, out mPosNidx, out mPosYn) == false)
                {
                    return false;
                }
            }

            // A type change skips the delete log, since WriteLog already recorded the edit.
            if (m_bDealTypeChangeYn == false)
            {
                this.m_dbObject.WriteLog(null, m_BizMode, 2, int.Parse(_nidx), 0);
            }

            if (this.Before_Customers_Update(_ccode, _total) == false)
            {
                return false;
            }

            if (this.m_dbObject.DeleteRow_Biz(_nidx, false, m_BizMode, true, _b_logcode) == false)
            {
                return false;
            }

            if (_idealtype == 3)
            {
                if (mPosNidx > 0)
                {
                    RecvPayTable.DelBillNote(_sbillnote, mPosNidx, mPosYn);
                }
            }

            // For example, usepoint 500 and savepoint 200 give 300 back to cur_pt.
            dAddpt = _dusepoint - _dsavepoint;
            if (dAddpt != 0)
            {
                if (this.Before_Customers_CurnPoint(_ccode, dAddpt) == false)
                {
                    return false;
                }
            }

            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                switch (m_BizMode)
                {
                    case BizMode.BUY:
                        OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, _ccode, _ocode, "arrear", _total);
                        break;
                    case BizMode.SALE:
                        OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, _ccode, _ocode, "recvbl", _total);
                        break;
                }
                if (dAddpt != 0)
                {
                    OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, _ccode, _ocode, "pt", dAddpt);
                }
            }

            return true;
        }

        /// <summary>
        /// Adds the total back to the customer's balance on the record's side; zero affected rows
        /// counts as failure.
        /// </summary>
        private bool Before_Customers_Update(int _ccode, double _total)
        {
            string strQry = string.Empty;
            if (m_BizMode == BizMode.BUY)
            {
                strQry = "UPDATE customers SET "
                + " cur_arrear = cur_arrear + " + _total.ToString() + ", data_updated = data_updated"
                + " where"
                + " code = " + _ccode.ToString()
                ;
            }
            else if (m_BizMode == BizMode.SALE)
            {
                strQry = "UPDATE customers SET "
                + " cur_recvbl = cur_recvbl + " + _total.ToString() + ", data_updated = data_updated"
                + " where"
                + " code = " + _ccode.ToString()
                ;
            }
            if (strQry != string.Empty)
            {
                if (GVar.Db.ExecuteNonQuery(strQry) <= 0)
                {
                    return false;
                }
            }
            return true;
        }

        private void AutoCardcode()
        {
            string strQry = string.Empty;

            DataTable _DataTable = null;

            // A card is preset only when the login office has exactly one visible card.
            if (int.Parse(this.cmbDealType.SelectedValue.ToString()) != 1)
            {
                return;
            }
            if (m_saveMode == SaveMode.ADDNEW)
            {
                // Cards are counted in the login office even under the shared-office options.
                strQry = "SELECT COUNT(*) AS cnt FROM credit_card WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString();
                strQry += " AND hidden = 0";
                if (GMod.ConvertToInt(GVar.Db.ExecuteScalar(strQry).ToString()) == 1)
                {
                    strQry = "SELECT nidx, name FROM credit_card WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString();
                    strQry += " AND hidden = 0";
                    _DataTable = GVar.Db.GetDataTable(strQry);

                    if (_DataTable != null && _DataTable.Rows.Count == 1)
                    {
                        fbCRCard.SetTextCode(_DataTable.Rows[0]["nidx"].ToString(), _DataTable.Rows[0]["name"].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Adds a code/name item to the combo's table; a combo without a DataView source is left
        /// alone.
        /// </summary>
        private void AddItemToComboBox(string _code, string _value)
        {
            DataView dv = this.cmbDealType.ItemsSource as DataView;
            if (dv == null) return;

            DataTable dt = dv.Table;

            DataRow newRow = dt.NewRow();

            newRow["code"] = _code;
            newRow["name"] = _value;

            dt.Rows.Add(newRow);

            // The list is re-sorted by code so the added item takes its place in code order.
            dt.DefaultView.Sort = "code ASC";
        }
        #endregion 기타 이벤트

        /// <summary>
        /// Prints a receipt: office details by m_iOcode, customer name, date, remarks, and the
        /// amount split by the chosen tax option.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            RecvPayPintOptionDialog dialog = new RecvPayPintOptionDialog(this.m_BizMode);

            dialog.Owner = this.Owner;
            
            if (dialog.ShowDialog() == true)
            {
                string strSQL = "SELECT *";
                strSQL += " FROM offices AS o";
                strSQL += string.Format(" WHERE o.code = {0}", this.m_iOcode);

                DataRow drOffice = GVar.Db.GetDataRow(strSQL);

                // The options come from the dialog; the tax option key is read below.
                Dictionary<string, string> dicOptions = dialog.GetOptions();

                PrintPreviewWindow previewWindow = new PrintPreviewWindow(true);
                previewWindow.Owner = this.Owner;
                previewWindow.m_bPrintBack = true;

                RecvPayPrintData printData = new RecvPayPrintData();
                printData.ToCompName = this.fbCustomers.Text;
                printData.FromCompName = drOffice["comp_name"].ToString();
                printData.FromCompSN = drOffice["comp_sn"].ToString();
                printData.FromCeoName = drOffice["ceo_name"].ToString();
                printData.FromCompAddress = string.Format("{0} {1}", drOffice["addr_m"], drOffice["addr_d"]);
                printData.FromBizStatus = drOffice["biz_status"].ToString();
                printData.FromBizItem = drOffice["biz_item"].ToString();
                printData.DealDate = this.dtpDealdate.DateTime;
                printData.Detail = this.txtRemarks.Text;

                double dbAmount = GMod.ConvertToDouble(this.txtAmount.Text);
                // Option 0 is tax-free, 1 adds VAT on top, and 2 treats the amount as VAT
                // included.
                int nOption = GMod.ConvertToInt(dicOptions["세액종류"]);

                double dbTAX = 0;
                double dbNonTaxAmount = 0;
                double dbChangeAmount = 0;
                double dbVat = 0;
                double dbTotalAmount = 0;

                switch (nOption)
                {
                    case 0:
                        //면세
                        FnPrice.GetPriceVatTotalByAmount(dbAmount, dbAmount, 0, 1, 0, 0, TaxType.FREE_TAX, TaxCalculateType.NO_TAX
                                                        , out dbTAX, out dbChangeAmount, out dbVat, out dbTotalAmount);
                        break;

                    case 1:
                        //VAT별도
                        FnPrice.GetPriceVatTotalByAmount(dbAmount, dbAmount, 0, 1, 0, 0, TaxType.NORMAL_TAX, TaxCalculateType.ADD_TAX
                                                        , out dbTAX, out dbChangeAmount, out dbVat, out dbTotalAmount);
                        break;

                    case 2:
                        //VAT포함
                        FnPrice.GetPriceAmtVatByTotal(dbAmount, 1, TaxType.NORMAL_TAX, TaxCalculateType.INCLUDE
                                                                , out dbTAX, out dbNonTaxAmount, out dbVat);
                        // For a VAT-included amount, the amount is split into supply value and
                        // VAT, and the total is their sum.
                        dbTAX = dbNonTaxAmount;
                        dbTotalAmount = dbNonTaxAmount + dbVat;
                        break;
                }
                // printData.Amount takes dbTAX; in case 2 that is the supply value.
                printData.Amount = dbTAX;
                printData.Vat = dbVat;
                printData.TotalAmount = dbTotalAmount;

                RecvPayPrint print = new RecvPayPrint();

                print.Print(previewWindow, printData, dicOptions);
                
                previewWindow.ShowDialog();
            }
        }
    }
}

/*
 * Edits the livestock trace details for one buy or sale slip line in a modal WPF dialog, covering
 * six kinds of animal product. Window_Loaded finds the product kind through GetAnimalType and
 * picks one of three loaders. The loader reads the slip line, joined with its customer, product
 * and any trace record, into the single-row m_dtTable. InitControls, InitComboBox and RefreshData
 * then copy that row into the controls. On save, AssignData writes the controls back into the same
 * row, IsValid checks it, and the row is either handed back through am_dt_table (ADDNEW) or
 * written through one of three table objects (EDIT). Many handlers read and change animal_type,
 * BizType, m_saveMode and Rows[0], so the order of steps in Window_Loaded matters.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using MjLib;
using J3Main.Modules;
using MjWpfForms;
using MjWpfControls;
using J3Main.DbObject;

namespace J3Main
{
    public partial class AnimalNumberSaveWindow : System.Windows.Window
    {
        private const int CODE_MAX_LENGTH = 4;

        /// <summary>
        /// Table object for cattle, pig and the imported kinds. IsValid uses its IsValidInput for
        /// every kind, DbInsert inserts only through it, and DbUpdate uses it for kinds 1, 2, 5 and
        /// 6.
        /// </summary>
        private J3Main.DbObject.AnimalTraceBuyTable m_dbObject;
        /// <summary>
        /// Used only by DbUpdate, when animal_type is 3.
        /// </summary>
        private J3Main.DbObject.AnimalTradeBuyTable m_dbObject_chicken;
        /// <summary>
        /// Used only by DbUpdate, when animal_type is 4.
        /// </summary>
        private J3Main.DbObject.AnimalEggTradeBuyTable m_dbObject_egg;
        private J3Main.DbObject.SaleMstTable m_dbMst;
        private J3Main.DbObject.SaleDetTable m_dbDet;

        /// <summary>
        /// Single-row working table filled by one of the three loaders. Nearly every method reads
        /// or writes Rows[0], so a loader must have run before InitComboBox's full path,
        /// RefreshData, LoadCustomers, LoadProduct or any save step. Window_Closing treats a null
        /// table as not loaded.
        /// </summary>
        private DataTable m_dtTable;
        private DataRow m_dtRow;
        /// <summary>
        /// Per-user window settings keyed by this class's runtime name. They are passed to
        /// GMod.WindowLoadedCommon on load and to GMod.WindowClosingCommon on close.
        /// </summary>
        private IConfigManager m_cfgForm;

        /// <summary>
        /// Set only by an ADDNEW save. The caller receives the filled working table here and does
        /// the insert itself, because nothing is written to the database in that mode.
        /// </summary>
        public DataTable am_dt_table { get; set; }
        /// <summary>
        /// Product code that decides the kind and the product data. "0" or empty means no product
        /// yet. fbProduct_AfterFind replaces it with the code the user picks. Most queries pass it
        /// through ToSqlNumber, while LoadProduct quotes it as text.
        /// </summary>
        public string pcode { get; set; }
        /// <summary>
        /// Starts as "-1" until the caller sets it. It is passed to the product editor from
        /// Window_Loaded and returned to CallerHandler after an EDIT save.
        /// </summary>
        public string Code { get; set; }
        public string Midx { get; set; }
        public string Seq { get; set; }
        /// <summary>
        /// Slip master index, paired with Slip_Seq. EDIT loads always filter on both. In ADDNEW, an
        /// empty value switches the cattle/pig and egg loaders to a fixed placeholder filter
        /// instead.
        /// </summary>
        public string Slip_Midx { get; set; }
        public string Slip_Seq { get; set; }
        /// <summary>
        /// Customer code. LoadCustomers reads the customer by it, and AssignData stores it as the
        /// row's refno.
        /// </summary>
        public string Ccode { get; set; }

        public string ispig { get; set; }
        /// <summary>
        /// Trace number supplied by the caller. For cattle and pig it is shown as given. For egg
        /// and imported kinds a trace number already stored in the row takes precedence, and for
        /// chicken/duck only this value is shown.
        /// </summary>
        public string AnimalNo { get; set; }

        /// <summary>
        /// Becomes 1 after the first ADDNEW call of InitComboBox and never changes again, so only
        /// that first call takes the path that fills the option lists and returns early.
        /// </summary>
        public int cnt = 0;
        /// <summary>
        /// Product kind as an int. 0 means unresolved and makes Window_Loaded close. GetAnimalType
        /// sets it, and LoadAnimalCategory may set it earlier in EDIT mode.
        /// </summary>
        public int animal_type = 0;
        /// <summary>
        /// Quantity supplied by the caller. RefreshData shows it in txtQty, showing "0" when it is
        /// zero.
        /// </summary>
        public double m_qty { get; set; }

        /// <summary>
        /// Buy or sale side. It selects the slip and trace tables, the date label, which controls
        /// are locked and the slip_type and dealtype codes. An EDIT save of a return whose flag is
        /// unchanged flips it.
        /// </summary>
        public BizMode BizType { get; set; }
        /// <summary>
        /// Return flag given by the caller, as "Y" or "N". LoadDataTable treats null as "N".
        /// btnSave_Click compares it with the row's return_yn after AssignData to detect a change.
        /// </summary>
        public string returnYn { get; set; }

        public bool IsShowContinue { private get; set; }
        /// <summary>
        /// Name of the field to focus after load. "addr" is mapped by hand to txtAddrM; any other
        /// name is resolved through ControlsUtil.GetControlByFieldName.
        /// </summary>
        public string FirstFocusFieldName { private get; set; }
        /// <summary>
        /// Set together with LastInvalidErrField by IsValidCaseMaxLength when a value is longer
        /// than its limit.
        /// </summary>
        public string LastInvalidErrMessage { get; protected set; }
        public string LastInvalidErrField { get; protected set; }
        /// <summary>
        /// Called after a successful EDIT save with Code and the save mode in force at that point.
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }

        /// <summary>
        /// Current mode. LoadProduct switches it to ADDNEW, and so does a successful trace delete
        /// in btnSave_Click. Later saves and validation then follow the new mode.
        /// </summary>
        private SaveMode m_saveMode = SaveMode.NONE;
        /// <summary>
        /// True only for the save that follows a return-flag change. While it is set, DbInsert
        /// clears midx.
        /// </summary>
        public bool IsRetuynUpdate = false;
        /// <summary>
        /// Tells the caller that the quantity was changed from the one shown at load.
        /// </summary>
        public bool IsChangeQty = false;

        /// <summary>
        /// Quantity shown when RefreshData finished. AssignData compares the current txtQty value
        /// against it.
        /// </summary>
        public double m_OldQty = 0;
        /// <summary>
        /// Holds the changed quantity. It is set only when txtQty differs from m_OldQty.
        /// </summary>
        public double m_NewQty = 0;
        public int m_ocode = 0;
        /// <summary>
        /// Guard shared by the six egg grade handlers. It is true only while one handler is zeroing
        /// the other boxes, so their handlers return without acting.
        /// </summary>
        private bool m_bIsEggChanging = false;


        /* ==============================================

        animal_type 1.소 2.돼지 3.닭&오리 4.계란 5.소 수입축산물 6.돼지 수입축산물
        Slip_Midx 전표 MIDX
        Slip_Seq 전표 SEQ
        Ccode 거래처코드

        ===============================================*/



        public AnimalNumberSaveWindow(SaveMode _saveMode)
        {
            // Must run first so the named controls exist before any handler or loader touches
            // them.
            InitializeComponent();

            m_saveMode = _saveMode;

            // All three table objects share GVar.Db. DbUpdate chooses among them by animal_type.
            m_dbObject = new J3Main.DbObject.AnimalTraceBuyTable(GVar.Db);
            m_dbObject_chicken = new J3Main.DbObject.AnimalTradeBuyTable(GVar.Db);
            m_dbObject_egg = new J3Main.DbObject.AnimalEggTradeBuyTable(GVar.Db);
            // The settings key is the runtime class name, so window position and size are stored
            // per dialog class and user.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);

            // Code and Midx start at "-1" until the caller assigns them before showing the window.
            Code = "-1";
            Midx = "-1";
        }

        /// <summary>
        /// Runs the whole load sequence: window setup, product check, radio defaults, kind lookup,
        /// kind loader, InitControls, mode setup, RefreshData, then focus. Each failing step closes
        /// the window.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //창위치/크기 조정
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                // A failed window setup closes the window before any database work is done.
                this.Close();
                return;
            }
            // The click handler is called directly because setting IsChecked in code does not
            // raise Click. This applies the collapsed layout at once.
            chkShowProductCustomer.IsChecked = true;
            chkShowProductCustomer_Click(this, null);
            // The caller's trace number is shown first. RefreshData replaces it with the stored
            // number only when AnimalNo is empty.
            txtAnimalNo.Text = AnimalNo;
            // Quantities show two decimal places; egg counts and weights are still parsed from
            // txtQty's text.
            txtQty.DecimalPlaces = 2;


            // A missing product code opens the product editor first; cancelling it ends this
            // dialog with DialogResult false before any data is loaded.
            if (pcode == "0" || pcode == string.Empty)
            {
                // The editor is opened with Code, not pcode. When it is accepted, loading
                // continues with the same pcode as before.
                if (new ProductSaveWindow(SaveMode.EDIT) { Owner = this, Code = Code }.ShowDialog() != true)
                {
                    this.DialogResult = false;
                    return;
                }
            }

            if (m_saveMode == SaveMode.ADDNEW)
            {
                // ADDNEW starts on cow as a default only; GetAnimalType below sets the real kind
                // radio.
                radOptCow.IsChecked = true;
            }
            else if (m_saveMode == SaveMode.EDIT)
            {
                // EDIT first sets the kind radio from the product's category name. GetAnimalType
                // below still sets it again from product_m.
                LoadAnimalCategory();
            }


            // GetAnimalType reads product_m for pcode and checks the matching top radio button, so
            // it must run after the ADDNEW/EDIT radio defaults above or it would be overridden.
            animal_type = GetAnimalType();
            // Kind 0 has already shown a message inside GetAnimalType, so the window closes
            // without another prompt.
            if (animal_type == 0)
            {
                this.Close();
                return;
            }


            // Kinds 1, 2, 5 and 6 share LoadDataTable. Kinds 3 and 4 have their own loaders, which
            // return different column sets.
            if (animal_type <= 2)
            {
                if (!LoadDataTable(Code, returnYn))
                {
                    this.Close();
                    return;
                }
            }
            else if (animal_type == 3)
            {
                if (!LoadChickenDuckDataTable(Code, returnYn))
                {
                    this.Close();
                    return;
                }
            }
            else if (animal_type == 4)
            {
                if (!LoadEggDataTable(Code, returnYn))
                {
                    this.Close();
                    return;
                }
            }
            else if (animal_type >= 5)
            {
                if (!LoadDataTable(Code, returnYn))
                {
                    this.Close();
                    return;
                }
            }

            if (!InitControls()) this.Close();

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    // Title gets a mode suffix taken from the resources: one string for a new
                    // record and another for an edit.
                    this.Title += Properties.Resources.Str04012;
                    // The new row is accepted at once so its RowState starts as Unchanged;
                    // Window_Closing asks before discarding only when the row is Modified.
                    m_dbObject.GetNewRow(m_dtTable);
                    m_dtTable.Rows[0].AcceptChanges();

                    // Copies the customer named by Ccode into Rows[0] and fills the kind's lists.
                    // It needs m_dtTable loaded first and reads the customer row without checking
                    // the count.
                    LoadCustomers();

                    /* ==============================================
                     * 부모리스트 상품정보가 있을경우 품목정보를 불러옵니다.
                     * ===============================================*/
                    if (int.Parse(pcode) > 0)
                    {
                        // LoadProduct writes the product fields into the row, sets the mode to
                        // ADDNEW, which it already is here, and runs InitComboBox for the
                        // product's kind.
                        LoadProduct();
                    }
                    break;
                case SaveMode.EDIT:
                    this.Title += Properties.Resources.Str04013;
                    break;
            }

            // RefreshData returns false when the row has no part_cd, and the window then closes.
            if (!RefreshData())
            {
                this.Close();
                return;
            }

            // 대상 구분 필드와 포커스 이동
            bool focusReady = false;
            if (!String.IsNullOrWhiteSpace(FirstFocusFieldName))
            {
                Control ctl;
                // The address box is mapped by hand because "addr" is not resolved through the
                // field-name lookup.
                if (FirstFocusFieldName == "addr") ctl = txtAddrM;
                else ctl = ControlsUtil.GetControlByFieldName(FirstFocusFieldName, this);

                // Only a focusable control takes focus. focusReady then stops the product finder
                // setup below.
                if (ctl != null && ctl.Focusable)
                {
                    ctl.Focus();
                    focusReady = true;
                }
            }

            // Only when no requested field took focus and there is no product yet does the product
            // search box open its finder immediately.
            if (!focusReady && pcode == "0")
            {
                // Repeats the finder choice InitControls already made, using the same two PC
                // settings. The first setting selects the Dalvazo finder; otherwise the second
                // selects the informal finder over the standard one.
                if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
                {
                    var FBparms = new ProductDalvazoFindWindow.Params("");
                    FBparms.IsAllowMultiSelect = false;
                    FBparms.IsAllowAddNew = true;
                    FBparms.IsAllowProdAddNew = false;
                    FBparms.IsShowBoxData = false;
                    FBparms.IsShowSetData = false;
                    FBparms.IsMultiQtyView = false;
                    fbProduct.Parms = FBparms;
                }
                else
                {
                    if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                    {
                        var FBparms = new ProductFindWindow.Params("");
                        FBparms.IsAllowMultiSelect = false;
                        FBparms.IsAllowAddNew = true;
                        FBparms.IsAllowProdAddNew = false;
                        FBparms.IsShowBoxData = false;
                        FBparms.IsShowSetData = false;
                        FBparms.IsMultiQtyView = false;
                        fbProduct.Parms = FBparms;
                    }
                    else
                    {
                        var FBparms = new ProductInformalFindWindow.Params("");
                        FBparms.IsAllowMultiSelect = false;
                        FBparms.IsAllowAddNew = true;
                        FBparms.IsAllowProdAddNew = false;
                        FBparms.IsShowBoxData = false;
                        FBparms.IsShowSetData = false;
                        FBparms.IsMultiQtyView = false;
                        fbProduct.Parms = FBparms;
                    }
                }
                // A null KeyEventArgs makes fbProduct_PreviewKeyDown return at once, so this call
                // does not open the finder by itself.
                fbProduct_PreviewKeyDown(sender, null);
                // In ADDNEW the first InitComboBox call, made from InitControls, took the
                // option-list path. This second call fills the category list and the lists for the
                // current kind.
                InitComboBox();
            }
        }
        /// <summary>
        /// Repeats the window-position setup and selects which product finder the search box uses,
        /// following the same two PC settings as Window_Loaded.
        /// </summary>
        private bool InitControls()
        {
            //창위치/크기 조정
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) return false;

            // Same three-way finder choice as in Window_Loaded. bool.Parse accepts only "true" or
            // "false" in any letter case, so any other stored value throws.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                var FBparms = new ProductDalvazoFindWindow.Params("");
                FBparms.IsAllowMultiSelect = false;
                FBparms.IsAllowAddNew = true;
                FBparms.IsAllowProdAddNew = false;
                FBparms.IsShowBoxData = false;
                FBparms.IsShowSetData = false;
                FBparms.IsMultiQtyView = false;
                fbProduct.Parms = FBparms;
            }
            else
            {
                if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {
                    var FBparms = new ProductFindWindow.Params("");
                    FBparms.IsAllowMultiSelect = false;
                    FBparms.IsAllowAddNew = true;
                    FBparms.IsAllowProdAddNew = false;
                    FBparms.IsShowBoxData = false;
                    FBparms.IsShowSetData = false;
                    FBparms.IsMultiQtyView = false;
                    fbProduct.Parms = FBparms;
                }
                else
                {
                    var FBparms = new ProductInformalFindWindow.Params("");
                    FBparms.IsAllowMultiSelect = false;
                    FBparms.IsAllowAddNew = true;
                    FBparms.IsAllowProdAddNew = false;
                    FBparms.IsShowBoxData = false;
                    FBparms.IsShowSetData = false;
                    FBparms.IsMultiQtyView = false;
                    fbProduct.Parms = FBparms;
                }
            }
            // Its full path reads m_dtTable.Rows[0], so InitControls must run after a loader has
            // filled the table.
            InitComboBox();
            return true;
        }

        #region "Event method -----------------------------------------------------------------------------------"

        /// <summary>
        /// Window position and size are saved through WindowClosingCommon only when the close goes
        /// ahead.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // With no loaded table the close is cancelled outright, which also keeps Rows[0] below
            // from being read on a null table.
            if (m_dtTable == null) { e.Cancel = true; return; }

            // Asks only when the dialog was not accepted and the single edited row has pending
            // changes; answering No keeps the window open.
            if ((this.DialogResult != true) &&
                (m_dtTable.Rows[0].RowState == DataRowState.Modified) &&
                (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011) == MessageBoxResult.No))
            {
                e.Cancel = true;
                return;
            }

            //창위치/크기 조정
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// Handling F2 in the window's preview phase catches it before a focused child control can
        /// use it.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // F2 with no modifier acts as the Save button; with Ctrl, Shift or Alt held it passes
            // through.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {

        }
        #endregion

        /// <summary>
        /// Fills the code-table combo boxes. The first ADDNEW call (cnt == 0) fills only the option
        /// lists and returns; later calls fill the category, lot, place and per-kind lists.
        /// </summary>
        private void InitComboBox()
        {
            // itemnum_all, itemnum_exceptall and itemnum_noneall give names to the values 0, 1 and
            // 2 passed as the third argument of GetFillComboBoxData.
            int itemnum_all = 0;
            int itemnum_exceptall = 1;
            int itemnum_noneall = 2;
            // m_A to m_F are the kind numbers 1 to 6 as text. The branches below compare them with
            // animal_type.ToString().
            string m_A = "1";
            string m_B = "2";
            string m_C = "3";
            string m_D = "4";
            string m_E = "5";
            string m_F = "6";

            // Passed as the second argument of most option-list fills below.
            int int_value1_No_Exists = -1;


            // The date label and editability follow the side. On a sale the date, return,
            // lot-type, butchery and grade inputs are all locked.
            if (BizType == BizMode.BUY)
            {
                dtpPlandateName.Content = "매입일자 :";
                dtpPlandate.IsEnabled = true;
            }
            else
            {
                dtpPlandateName.Content = "매출일자 :";
                dtpPlandate.IsEnabled = false;
                cmbReturnYn.IsEnabled = false;
                cmbAnimalLotType.IsEnabled = false;
                txtButCheryNo.IsEnabled = false;
                cmbGrade_Cd.IsEnabled = false;
            }

            // cnt counts calls, so the early-return branch runs once per window in ADDNEW mode.
            if (m_saveMode == SaveMode.ADDNEW && cnt == 0)
            {
                // The buy side fills every option list up front, whatever the kind. The full path
                // of later calls refills some of them per kind.
                if (BizType == BizMode.BUY)
                {
                    /* ==============================================
                     * (코드표) animal_trace_option 테이블 콤보박스--시작
                     * ===============================================*/
                    // 매입구분
                    FillComboBoxUtil.Fill(cmbReturn_Yn, AnimalTraceBuyTable.GetFillComboBoxData("return_yn", -1, 0, ""), FillComboBoxUtil.TopItemType.NONE);

                    // 처리구분
                    FillComboBoxUtil.Fill(cmbType_Nm, AnimalTraceBuyTable.GetFillComboBoxData("type_nm", int_value1_No_Exists, itemnum_exceptall, ""), FillComboBoxUtil.TopItemType.NONE);

                    // 식품구분
                    FillComboBoxUtil.Fill(cmbEgg_Use, AnimalTraceBuyTable.GetFillComboBoxData("egg_use", int_value1_No_Exists, itemnum_exceptall, ""), FillComboBoxUtil.TopItemType.NONE);

                    // 등급코드
                    FillComboBoxUtil.Fill(cmbGrade, AnimalTraceBuyTable.GetFillComboBoxData("grade", int_value1_No_Exists, itemnum_exceptall, ""), FillComboBoxUtil.TopItemType.NONE);

                    // 배송여부코드
                    FillComboBoxUtil.Fill(cmbdelivery_yn, AnimalTraceBuyTable.GetFillComboBoxData("delivery_yn", int_value1_No_Exists, itemnum_exceptall, ""), FillComboBoxUtil.TopItemType.NONE);

                    // 운송방법코드
                    FillComboBoxUtil.Fill(cmbdel_way, AnimalTraceBuyTable.GetFillComboBoxData("del_way", int_value1_No_Exists, itemnum_exceptall, ""), FillComboBoxUtil.TopItemType.NONE);

                    // 농장형태코드
                    FillComboBoxUtil.Fill(cmbFarm_Yn, AnimalTraceBuyTable.GetFillComboBoxData("Farm_Yn", int_value1_No_Exists, itemnum_exceptall, ""), FillComboBoxUtil.TopItemType.NONE);

                    // 지역구분코드
                    FillComboBoxUtil.Fill(cmbPlace_nm, AnimalTraceBuyTable.GetFillComboBoxData("place_nm(chicken)", int_value1_No_Exists, itemnum_exceptall, ""), FillComboBoxUtil.TopItemType.NONE);

                    // 경영구분코드
                    FillComboBoxUtil.Fill(cmbCorp_Type, AnimalTraceBuyTable.GetFillComboBoxData("corp_type", int_value1_No_Exists, itemnum_exceptall, ""), FillComboBoxUtil.TopItemType.NONE);

                    // 수출입구분
                    FillComboBoxUtil.Fill(cmbProductSe_Income_Cattle, AnimalTraceBuyTable.GetFillComboBoxData("return_yn", int_value1_No_Exists, itemnum_noneall, ""), FillComboBoxUtil.TopItemType.NONE);

                    // 면허구분
                    FillComboBoxUtil.Fill(cmbregnCode_Income_Cattle, AnimalTraceBuyTable.GetFillComboBoxData("deal_tyep", int_value1_No_Exists, itemnum_noneall, ""), FillComboBoxUtil.TopItemType.NONE);

                }
                else if (BizType == BizMode.SALE)
                {
                    /* ==============================================
                     * (코드표) animal_trace_option 테이블 콤보박스--시작
                     * cmbReturn_Yn.
                     * ===============================================*/
                    FillComboBoxUtil.Fill(cmbReturn_Yn, AnimalTraceBuyTable.GetFillComboBoxData("sale_return_yn", -1, 0, ""), FillComboBoxUtil.TopItemType.NONE);
                }
                /* ==============================================
                  * (코드표) animal_trace_option 테이블 콤보박스--끝
                  * ===============================================*/

                cnt = cnt + 1;
                // Returning here skips the category and per-kind fills. They happen on the next
                // call, from LoadProduct or from the end of Window_Loaded.
                return;
            }

            /* ==============================================
             * (코드표) animal_category 테이블 콤보박스--시작
             * ===============================================*/
            FillComboBoxUtil.Fill(cmbAnimalTypeM, AnimalTraceBuyTable.GetFillComboBoxData_AnimalCategory(0, null, false), FillComboBoxUtil.TopItemType.UNKNOWN);

            /* ==============================================
              * (코드표) animal_category 테이블 콤보박스--끝
              * ===============================================*/

            if ((BizType == BizMode.BUY && returnYn == "N") || (BizType == BizMode.SALE && returnYn == "Y"))
            {
                /* ==============================================
                 * (코드표) animal_trace_option 테이블 콤보박스--시작
                 * ===============================================*/
                FillComboBoxUtil.Fill(cmbReturn_Yn, AnimalTraceBuyTable.GetFillComboBoxData("return_yn", -1, 0, ""), FillComboBoxUtil.TopItemType.NONE);
                /* ==============================================
                 * (코드표) animal_trace_option 테이블 콤보박스--끝
                 * ===============================================*/
            }
            else
            {
                /* ==============================================
                 * (코드표) animal_trace_option 테이블 콤보박스--시작
                 * ===============================================*/

                FillComboBoxUtil.Fill(cmbReturn_Yn, AnimalTraceBuyTable.GetFillComboBoxData("sale_return_yn", -1, 0, ""), FillComboBoxUtil.TopItemType.NONE);
                /* ==============================================
                 * (코드표) animal_trace_option 테이블 콤보박스--끝
                 * ===============================================*/
            }

            // The grade list is filled for every kind and every side, although the sale side keeps
            // the combo disabled.
            FillComboBoxUtil.Fill(cmbGrade_Cd, AnimalTraceBuyTable.GetFillComboBoxData("grade_cd", -1, 0, ""), FillComboBoxUtil.TopItemType.NONE);

            // The egg loader can put "0" in the row's animal_type, which gives a filter of "-1"
            // for the lot and place lists.
            string animalFilter;
            // The row's animal_type is stored 1-based; the filter value passed to the lot and
            // place lists is one less, e.g. 2 gives "1".
            animalFilter = (int.Parse(m_dtTable.Rows[0]["animal_type"].ToString()) - 1).ToString();

            // Cattle and pig fill only the place list for the current side: the in-place list for
            // a buy and the out-place list for a sale.
            if (animal_type.ToString() == m_A) // 소 quantity
            {
                radOptCattle.IsChecked = true;
                // Cattle hides the processing row and leaves its combo on the first item.
                cmbintype_nm.SelectedIndex = 0;
                dck_Intype_nm.Visibility = Visibility.Collapsed;
                FillComboBoxUtil.Fill(cmbAnimalLotType, AnimalTraceBuyTable.GetFillComboBoxData("lot_type", 0, itemnum_all, animalFilter), FillComboBoxUtil.TopItemType.NONE);
                if (BizType == BizMode.BUY)
                {
                    OutPlace_nm.Visibility = Visibility.Collapsed;
                    InPlace_nm.Visibility = Visibility.Visible;
                    FillComboBoxUtil.Fill(cmbinplace_nm, AnimalTraceBuyTable.GetFillComboBoxData("place_nm", int_value1_No_Exists, itemnum_all, animalFilter), FillComboBoxUtil.TopItemType.NONE);
                }
                else if (BizType == BizMode.SALE)
                {
                    InPlace_nm.Visibility = Visibility.Collapsed;
                    OutPlace_nm.Visibility = Visibility.Visible;
                    FillComboBoxUtil.Fill(cmboutplace_nm, AnimalTraceBuyTable.GetFillComboBoxData("place_nm", int_value1_No_Exists, itemnum_all, animalFilter), FillComboBoxUtil.TopItemType.NONE);
                }
            }
            else if (animal_type.ToString() == m_B) // 돼지 quantity
            {
                // Pig shows the processing row and fills its list only on the buy side.
                radOptPig.IsChecked = true;
                FillComboBoxUtil.Fill(cmbAnimalLotType, AnimalTraceBuyTable.GetFillComboBoxData("lot_type", 0, itemnum_all, animalFilter), FillComboBoxUtil.TopItemType.NONE);
                if (BizType == BizMode.BUY)
                {
                    dck_Intype_nm.Visibility = Visibility.Visible;
                    OutPlace_nm.Visibility = Visibility.Collapsed;
                    FillComboBoxUtil.Fill(cmbintype_nm, AnimalTraceBuyTable.GetFillComboBoxData("type_nm", int_value1_No_Exists, 0, ""), FillComboBoxUtil.TopItemType.NONE);
                    FillComboBoxUtil.Fill(cmbinplace_nm, AnimalTraceBuyTable.GetFillComboBoxData("place_nm", int_value1_No_Exists, itemnum_all, animalFilter), FillComboBoxUtil.TopItemType.NONE);
                }
                else if (BizType == BizMode.SALE)
                {
                    dck_Intype_nm.Visibility = Visibility.Collapsed;
                    InPlace_nm.Visibility = Visibility.Collapsed;
                    FillComboBoxUtil.Fill(cmboutplace_nm, AnimalTraceBuyTable.GetFillComboBoxData("place_nm", int_value1_No_Exists, itemnum_all, animalFilter), FillComboBoxUtil.TopItemType.NONE);
                }
            }
            else
            {
                // Any kind other than cattle or pig turns to the "기타" choice and locks the in/out
                // place and processing combos at their first item.
                radOptBoth.IsChecked = true;
                cmbintype_nm.SelectedIndex = 0;
                cmbintype_nm.IsEnabled = false;
                cmbinplace_nm.SelectedIndex = 0;
                cmbinplace_nm.IsEnabled = false;
                cmboutplace_nm.IsEnabled = false;
                cmboutplace_nm.SelectedIndex = 0;
            }

            // Chicken/duck and egg lists are filled with itemnum_exceptall, while the cattle/pig
            // lot and place lists use itemnum_all.
            if (animal_type.ToString() == m_C) // 닭오리 quantity
            {
                FillComboBoxUtil.Fill(cmbType_Nm, AnimalTraceBuyTable.GetFillComboBoxData("type_nm", int_value1_No_Exists, itemnum_exceptall, ""), FillComboBoxUtil.TopItemType.NONE);
                FillComboBoxUtil.Fill(cmbPlace_nm, AnimalTraceBuyTable.GetFillComboBoxData("place_nm(chicken)", int_value1_No_Exists, itemnum_exceptall, ""), FillComboBoxUtil.TopItemType.NONE);
                FillComboBoxUtil.Fill(cmbCorp_Type, AnimalTraceBuyTable.GetFillComboBoxData("corp_type", int_value1_No_Exists, itemnum_exceptall, ""), FillComboBoxUtil.TopItemType.NONE);
            }
            else if (animal_type.ToString() == m_D) // 계란 quantity
            {

                FillComboBoxUtil.Fill(cmbEgg_Use, AnimalTraceBuyTable.GetFillComboBoxData("egg_use", int_value1_No_Exists, itemnum_exceptall, ""), FillComboBoxUtil.TopItemType.NONE);
                FillComboBoxUtil.Fill(cmbGrade, AnimalTraceBuyTable.GetFillComboBoxData("grade", int_value1_No_Exists, itemnum_exceptall, ""), FillComboBoxUtil.TopItemType.NONE);
                FillComboBoxUtil.Fill(cmbdelivery_yn, AnimalTraceBuyTable.GetFillComboBoxData("delivery_yn", int_value1_No_Exists, itemnum_exceptall, ""), FillComboBoxUtil.TopItemType.NONE);
                FillComboBoxUtil.Fill(cmbdel_way, AnimalTraceBuyTable.GetFillComboBoxData("del_way", int_value1_No_Exists, itemnum_exceptall, ""), FillComboBoxUtil.TopItemType.NONE);
                FillComboBoxUtil.Fill(cmbFarm_Yn, AnimalTraceBuyTable.GetFillComboBoxData("farm_yn", int_value1_No_Exists, itemnum_exceptall, ""), FillComboBoxUtil.TopItemType.NONE);
                // For eggs cmbPlace_nm is filled from the "cust_type" list rather than
                // "place_nm(chicken)". RefreshData looks up the egg place index in the same list.
                FillComboBoxUtil.Fill(cmbPlace_nm, AnimalTraceBuyTable.GetFillComboBoxData("cust_type", int_value1_No_Exists, itemnum_exceptall, ""), FillComboBoxUtil.TopItemType.NONE);
                FillComboBoxUtil.Fill(cmbCorp_Type, AnimalTraceBuyTable.GetFillComboBoxData("corp_type", int_value1_No_Exists, itemnum_exceptall, ""), FillComboBoxUtil.TopItemType.NONE);
            }
            else if (animal_type.ToString() == m_E) // 소수입축산물 quantity
            {
                // Kinds 5 and 6 fill the two imported combos from the same two lists. RefreshData
                // then picks their items from the row's productse and rtngudse.
                FillComboBoxUtil.Fill(cmbProductSe_Income_Cattle, AnimalTraceBuyTable.GetFillComboBoxData("deal_type", int_value1_No_Exists, itemnum_noneall, ""), FillComboBoxUtil.TopItemType.NONE);
                FillComboBoxUtil.Fill(cmbregnCode_Income_Cattle, AnimalTraceBuyTable.GetFillComboBoxData("return_yn", int_value1_No_Exists, itemnum_noneall, ""), FillComboBoxUtil.TopItemType.NONE);
            }
            else if (animal_type.ToString() == m_F) // 돼지수입축산물 quantity
            {
                FillComboBoxUtil.Fill(cmbProductSe_Income_Cattle, AnimalTraceBuyTable.GetFillComboBoxData("deal_type", int_value1_No_Exists, itemnum_noneall, ""), FillComboBoxUtil.TopItemType.NONE);
                FillComboBoxUtil.Fill(cmbregnCode_Income_Cattle, AnimalTraceBuyTable.GetFillComboBoxData("return_yn", int_value1_No_Exists, itemnum_noneall, ""), FillComboBoxUtil.TopItemType.NONE);
            }

            /* ==============================================
            * (품목정보) product_m 테이블 콤보박스--시작
            * cmbEnterUnit.
            * ===============================================*/
            FillComboBoxUtil.Fill(cmbEnterUnit, ProductTable.GetFillComboBoxDataUnit(), FillComboBoxUtil.TopItemType.NONE);
            /* ==============================================
             * (품목정보) product_m 테이블 콤보박스--끝
             * ===============================================*/
        }

        /// <summary>
        /// Keeps a value only if it parses as a whole long number, otherwise yields an empty
        /// string; values put straight into SQL text go through here.
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            long number;
            // Parsing and printing the number again keeps only an optional sign and digits, so "
            // 12 " gives "12" and "12a" gives "". With an empty result the caller's SQL has
            // nothing after its operator.
            return long.TryParse(value, out number) ? number.ToString() : string.Empty;
        }

        /// <summary>
        /// Loads the one slip line joined with its customer, product and any trace record already
        /// saved. A return reverses the trace table: a buy return reads the sale trace tables and a
        /// sale return the buy trace tables, while the slip tables follow BizType.
        /// </summary>
        private bool LoadDataTable(string _code, string _returnYn)
        {
            string sql = string.Empty;
            string master = string.Empty;
            string detail = string.Empty;
            string slipMaster = string.Empty;
            string slipDetail = string.Empty;

            // A null return flag counts as "N".
            if (_returnYn == null)
            {
                // Replaces null only; any value other than "N", including "", is then treated like
                // "Y" when the tables are chosen.
                _returnYn = "N";
            }

            if (BizType == BizMode.BUY)
            {
                if (_returnYn == "N")
                {
                    master = "animal_trace_buy_m";
                    detail = "animal_trace_buy_d";
                }
                else
                {
                    master = "animal_trace_sale_m";
                    detail = "animal_trace_sale_d";
                }
                slipMaster = "buy_m";
                slipDetail = "buy_d";
            }
            else
            {
                if (_returnYn == "N")
                {
                    master = "animal_trace_sale_m";
                    detail = "animal_trace_sale_d";
                }
                else
                {
                    master = "animal_trace_buy_m";
                    detail = "animal_trace_buy_d";
                }
                slipMaster = "sale_m";
                slipDetail = "sale_d";
            }

            sql = string.Empty;
            // The column aliases must match the names that RefreshData, AssignData, IsValid and
            // the table objects read from Rows[0]. Renaming one here breaks those readers.
            sql += " SELECT S.midx AS slip_midx, ";
            sql += " SD.seq AS slip_seq, ";
            sql += " AM.midx , ";
            sql += " AT.seq, ";
            // ocode and scode are constant 1 in every loader.
            sql += " 1 AS ocode, ";
            sql += " 1 AS scode, ";
            sql += " C.code as ccode, ";
            sql += " C.comp_name as corp_nm, ";
            sql += " SD.pname, ";
            sql += " SD.pcode, ";
            sql += " SD.pnorm, ";
            // The product code is selected twice: as pcode and as code. fbProduct and LoadProduct
            // use the code column.
            sql += " SD.pcode as code, ";
            sql += " SD.qty, ";
            sql += " AT.lot_no, ";
            sql += " AT.lot_type, ";
            sql += " AT.animal_no, ";
            sql += " AT.but_chery_no, ";
            sql += " AC.name AS part_nm, ";
            sql += " AT.grade_cd, ";
            sql += " AT.slip_midx, ";
            sql += " AT.slip_seq, ";
            sql += " AC2.code AS parent_code2, AC2.parent_code AS parent_code1 , ";
            sql += " AM.refno, ";
            sql += " PM.prod_wt, ";
            sql += " PM.unit, ";
            // The stored flag is looked up as value1 in animal_trace_option and its num1 comes
            // back. With no trace record the value is empty, and RefreshData turns the result into
            // "N" or "Y" for domestic kinds.
            sql += " (SELECT num1 FROM animal_trace_option AS ao WHERE ao.code = 'return_yn' AND ao.value1 =AM.return_yn) AS return_yn, ";
            sql += " AM.totWeight, ";
            sql += " C.type_nm, ";
            sql += " PM.animal_code, ";
            sql += " PM.animal_code AS part_cd, ";
            sql += " AM.part_type, ";
            sql += " C.telno as corp_tel, ";
            sql += " C.addr_m as corp_Addr, ";
            sql += " C.addr_d, ";
            sql += " C.ceo_name as corp_owner_nm, ";
            sql += " C.place_nm, ";
            sql += " C.comp_sn as corp_no, ";
            // animal_type is derived from the product's category code: above 266 gives "2",
            // otherwise "1".
            sql += " if (PM.animal_code > 266,'2','1') AS animal_type, ";
            // New records take today's date; edited ones take the slip's deal date, both as
            // yyyyMMdd for RefreshData.
            if (m_saveMode == SaveMode.ADDNEW)
            {
                sql += " DATE_FORMAT(NOW(), '%Y%m%d') AS ymd ,";
            }
            else if (m_saveMode == SaveMode.EDIT)
            {
                sql += " DATE_FORMAT(S.dealdate,'%Y%m%d') AS ymd, ";
            }
            sql += " AT.weight, ";
            sql += " C.code as refno, ";
            sql += " PM.code as pcode, ";
            sql += " AT.del, ";
            sql += " AT.send_yn, ";
            sql += " AT.slip_type, ";
            sql += " AT.data_created, ";
            sql += " AT.data_creator, ";
            sql += " AT.data_sended, ";
            sql += " AT.data_sender, ";
            // The constant in animal is 0 here, 3 in the egg loader and 2 in the chicken/duck
            // loader. LoadProduct overwrites it with the product's kind.
            sql += " 0 as animal ";
            sql += " ,AT.delng_chitno ";
            sql += " ,AT.bcnc_manageno ";
            sql += " ,AT.rtngudse ";
            sql += " ,AT.sn ";
            sql += " ,AT.productse ";
            sql += " ,AT.delng_boxqy ";

            // Only the sale side selects AT.process_no. The buy side puts an empty text column
            // under the same name, so RefreshData can read process_no on either side.
            if (BizType == BizMode.SALE)
            {
                sql += ", AT.process_no ";
            }
            else
            {
                sql += ", '' as process_no ";
            }

            // The table names placed in the text come only from the fixed strings chosen above.
            sql = sql + " FROM   " + slipMaster + " AS S ";
            sql = sql + " INNER JOIN " + slipDetail + " AS SD ";
            sql += " ON S.midx = SD.midx ";
            sql += " INNER JOIN customers AS C ";
            sql += " ON S.ccode = C.code ";
            sql += " INNER JOIN product_m AS PM ";
            sql += " ON SD.pcode = PM.code ";
            // The trace detail is LEFT joined, so a slip line without a trace record still returns
            // one row, with null trace columns.
            sql = sql + " LEFT JOIN " + detail + " AS AT ";
            sql += " ON S.midx = AT.slip_midx AND SD.seq = AT.slip_seq";
            // The trace master is reached through the detail's midx, so it is null whenever the
            // detail is missing.
            sql = sql + " LEFT JOIN " + master + " AS AM ";
            sql += " ON AT.midx = AM.midx ";
            sql += " LEFT JOIN animal_category AS AC ON PM.animal_code = AC.code ";
            sql += " LEFT JOIN animal_category AS AC2 ON AC.parent_code = AC2.code ";

            if (m_saveMode == SaveMode.EDIT)
            {
                // EDIT needs Slip_Midx and Slip_Seq to be numeric text; otherwise ToSqlNumber
                // leaves the comparisons without values.
                sql = sql + " WHERE  S.midx = " + ToSqlNumber(Slip_Midx);
                sql = sql + " AND SD.SEQ = " + ToSqlNumber(Slip_Seq);
            }
            else if (m_saveMode == SaveMode.ADDNEW)
            {
                if (!string.IsNullOrEmpty(Slip_Midx))
                {
                    sql = sql + " WHERE  S.midx = " + ToSqlNumber(Slip_Midx);
                    sql = sql + " AND SD.SEQ = " + ToSqlNumber(Slip_Seq);
                }
                else
                {
                    // With no slip given the filter asks for trace midx 1 and seq 1; the LEFT JOIN
                    // columns then decide whether any row comes back.
                    sql += "WHERE AT.midx = 1  AND AT.seq = 1 ";
                }
            }

            m_dtTable = GVar.Db.GetDataTable(sql, true);

            // Only a null table counts as failure; an empty result passes here, and RefreshData
            // then reads Rows[0].
            if (m_dtTable == null) return false;

            return true;
        }

        /// <summary>
        /// Same shape as LoadDataTable for eggs, reading the egg trade table of the current side;
        /// no return reversal is applied here and return_yn is always 'N'.
        /// </summary>
        private bool LoadEggDataTable(string _code, string _returnYn)
        {
            string sql = string.Empty;
            string trace = string.Empty;
            string master = string.Empty;
            string detail = string.Empty;

            if (BizType == BizMode.BUY)
            {
                // Eggs use one trade table per side. Unlike LoadDataTable, the return flag plays
                // no part in the choice.
                trace = "animal_egg_trade_buy";
                master = "buy_m";
                detail = "buy_d";
            }
            else if (BizType == BizMode.SALE)
            {
                trace = "animal_egg_trade_sale";
                master = "sale_m";
                detail = "sale_d";
            }

            sql = string.Empty;
            // Unlike LoadDataTable, this row has no lot, butchery, process or type_nm columns. It
            // adds the customer's farm data and the egg grade counts, which RefreshData reads for
            // kind 4.
            sql += " SELECT S.midx AS slip_midx ";
            sql += " ,SD.seq AS slip_seq ";
            sql += " ,1 AS ocode ";
            sql += " ,1 AS scode ";
            sql += " ,AT.midx";
            sql += " ,'N' as part_type";
            sql += " , C.code AS ccode ";
            sql += " ,C.comp_name AS corp_nm ";
            sql += " ,SD.pname ";
            sql += " ,SD.pcode ";
            sql += " ,SD.pnorm ";
            sql += " ,SD.pcode AS code ";
            sql += " ,SD.qty ";
            sql += " ,AC2.code AS parent_code2 ";
            sql += " ,AC2.parent_code AS parent_code1 ";
            sql += " ,PM.prod_wt ";
            sql += " ,PM.unit ";
            sql += " ,PM.animal_code ";
            sql += " ,PM.animal_code AS part_cd ";
            sql += " ,C.telno AS corp_tel ";
            sql += " ,C.addr_m AS corp_Addr ";
            sql += " ,C.addr_d ";
            sql += " ,C.ceo_name AS corp_owner_nm ";
            sql += " ,C.place_nm ";
            // Because this is the constant 'N', RefreshData turns it into "Y" for eggs: the value
            // is not empty and not "1".
            sql += " ,'N' as return_yn ";
            sql += " ,C.comp_sn AS corp_no ";
            // Egg category codes above 358 map to "4", anything else to "0".
            sql += " ,if (PM.animal_code > 358,'4','0') AS animal_type, ";
            if (m_saveMode == SaveMode.ADDNEW)
            {
                sql += " DATE_FORMAT(NOW(), '%Y%m%d') AS ymd ,";
            }
            else if (m_saveMode == SaveMode.EDIT)
            {
                sql += " DATE_FORMAT(S.dealdate,'%Y%m%d') AS ymd, ";
            }
            sql += " C.code as refno, ";
            sql += " C.place_nm2, ";
            sql += " C.corp_type, ";
            sql += " C.farm_check, ";
            sql += " C.farm_no, ";
            sql += " C.auth_no, ";
            sql += " PM.code as pcode, ";
            sql += " AT.animal_no ";
            sql += " ,AT.dealtype";
            sql += " ,AT.dealdate";
            sql += " ,AT.egg_use";
            sql += " ,AT.spawn_date";
            sql += " ,AT.king_egg";
            sql += " ,AT.special_egg";
            sql += " ,AT.big_egg";
            sql += " ,AT.middle_egg";
            sql += " ,AT.small_egg";
            sql += " ,AT.etc";
            sql += " ,AT.grade_cd";
            sql += " ,AT.delivery_yn";
            sql += " ,AT.shelf_life";
            sql += " ,AT.del_way";
            sql += " ,AT.del_etc";
            sql += " ,AT.report_no";
            sql += " ,AT.send_yn, ";
            sql += " AT.slip_type, ";
            sql += " AT.data_creator, ";
            sql += " AT.data_sender, ";
            sql += " 3 as animal ";

            sql = sql + " FROM   " + master + " AS S ";
            sql = sql + " INNER JOIN " + detail + " AS SD ";
            sql += " ON S.midx = SD.midx ";
            sql += " INNER JOIN customers AS C ";
            sql += " ON S.ccode = C.code ";
            sql += " INNER JOIN product_m AS PM ";
            sql += " ON SD.pcode = PM.code ";
            sql = sql + " LEFT JOIN " + trace + " AS AT ";
            sql += " ON S.midx = AT.slip_midx AND SD.seq = AT.slip_seq";
            sql += " LEFT JOIN animal_category AS AC ON PM.animal_code = AC.code ";
            sql += " LEFT JOIN animal_category AS AC2 ON AC.parent_code = AC2.code ";

            if (m_saveMode == SaveMode.EDIT)
            {
                sql = sql + " WHERE  S.midx = " + ToSqlNumber(Slip_Midx);
                sql = sql + " AND SD.SEQ = " + ToSqlNumber(Slip_Seq);
            }
            else if (m_saveMode == SaveMode.ADDNEW)
            {
                if (!string.IsNullOrEmpty(Slip_Midx))
                {
                    sql = sql + " WHERE  S.midx = " + ToSqlNumber(Slip_Midx);
                    sql = sql + " AND SD.SEQ = " + ToSqlNumber(Slip_Seq);
                }
                else
                {
                    // Unlike the cattle/pig placeholder, this filter tests only AT.midx, not the
                    // seq.
                    sql += "WHERE AT.midx = 1 ";
                }
            }

            m_dtTable = GVar.Db.GetDataTable(sql, true);

            if (m_dtTable == null) return false;

            return true;
        }

        /// <summary>
        /// Chicken/duck counterpart of the egg loader over the animal trade table.
        /// </summary>
        private bool LoadChickenDuckDataTable(string _code, string _returnYn)
        {
            string sql = string.Empty;
            string trace = string.Empty;
            string master = string.Empty;
            string detail = string.Empty;

            if (BizType == BizMode.BUY)
            {
                // Chicken/duck uses one trade table per side, again without any return reversal.
                trace = "animal_trade_buy";
                master = "buy_m";
                detail = "buy_d";
            }
            else if (BizType == BizMode.SALE)
            {
                trace = "animal_trade_sale";
                master = "sale_m";
                detail = "sale_d";
            }

            sql = string.Empty;
            sql += " SELECT S.midx AS slip_midx ";
            sql += " ,SD.seq AS slip_seq ";
            sql += " ,1 AS ocode ";
            sql += " ,1 AS scode ";
            sql += " ,AT.midx";
            sql += " ,'N' as part_type";
            sql += " , C.code AS ccode ";
            sql += " ,C.comp_name AS corp_nm ";
            sql += " ,SD.pname ";
            sql += " ,SD.pcode ";
            sql += " ,SD.pnorm ";
            sql += " ,SD.pcode AS code ";
            sql += " ,SD.qty ";
            sql += " ,AC2.code AS parent_code2 ";
            sql += " ,AC2.parent_code AS parent_code1 ";
            sql += " ,PM.prod_wt ";
            sql += " ,PM.unit ";

            // dealtype and weight also appear again further down the same column list.
            sql += " ,AT.dealtype ";
            sql += " ,AT.weight ";
            sql += " ,PM.animal_code ";
            sql += " ,PM.animal_code AS part_cd ";
            sql += " ,C.telno AS corp_tel ";
            sql += " ,C.addr_m AS corp_Addr ";
            sql += " ,C.addr_d ";
            sql += " ,C.ceo_name AS corp_owner_nm ";
            sql += " ,C.place_nm ";
            sql += " ,'N' as return_yn ";
            sql += " ,C.comp_sn AS corp_no ";
            // Codes below 358 map to "3", otherwise "0".
            sql += " ,if (PM.animal_code < 358,'3','0') AS animal_type, ";
            if (m_saveMode == SaveMode.ADDNEW)
            {
                sql += " DATE_FORMAT(NOW(), '%Y%m%d') AS ymd ,";
            }
            else if (m_saveMode == SaveMode.EDIT)
            {
                sql += " DATE_FORMAT(S.dealdate,'%Y%m%d') AS ymd, ";
            }
            sql += " C.code as refno, ";
            sql += " C.place_nm2, ";
            sql += " C.corp_type, ";
            sql += " C.farm_check, ";
            sql += " C.farm_no, ";
            sql += " C.auth_no, ";
            sql += " PM.code as pcode, ";
            sql += " AT.animal_no, ";
            sql += " AT.type_nm, ";
            sql += " AT.dealtype, ";
            sql += " AT.dealdate, ";
            sql += " AT.weight, ";
            sql += " AT.del, ";
            sql += " AT.send_yn, ";
            sql += " AT.slip_type, ";
            sql += " AT.data_creator, ";
            sql += " AT.data_sender, ";
            sql += " 2 as animal ";

            sql = sql + " FROM   " + master + " AS S ";
            sql = sql + " INNER JOIN " + detail + " AS SD ";
            sql += " ON S.midx = SD.midx ";
            sql += " INNER JOIN customers AS C ";
            sql += " ON S.ccode = C.code ";
            sql += " INNER JOIN product_m AS PM ";
            sql += " ON SD.pcode = PM.code ";
            sql = sql + " LEFT JOIN " + trace + " AS AT ";
            sql += " ON S.midx = AT.slip_midx AND SD.seq = AT.slip_seq";
            sql += " LEFT JOIN animal_category AS AC ON PM.animal_code = AC.code ";
            sql += " LEFT JOIN animal_category AS AC2 ON AC.parent_code = AC2.code ";

            if (m_saveMode == SaveMode.EDIT)
            {
                sql = sql + " WHERE  S.midx = " + ToSqlNumber(Slip_Midx);
                sql = sql + " AND SD.SEQ = " + ToSqlNumber(Slip_Seq);
            }
            else if (m_saveMode == SaveMode.ADDNEW)
            {
                // In ADDNEW both branches use the same filter, so the slip index is not applied to
                // chicken/duck rows.
                if (!string.IsNullOrEmpty(Slip_Midx))
                {
                    sql += "WHERE AT.midx = 1";
                }
                else
                {
                    sql += "WHERE AT.midx = 1";
                }
            }

            m_dtTable = GVar.Db.GetDataTable(sql, true);

            if (m_dtTable == null) return false;

            return true;
        }



        /// <summary>
        /// Copies the first loaded row into the controls and fixes up return_yn. Returns false when
        /// part_cd is empty, which also covers a LEFT JOIN with no product category.
        /// </summary>
        private bool RefreshData()
        {
            // Local kind numbers used by the branches below. Kind 6 has no constant and falls to
            // the final else.
            const int int_value1_COW = 1;
            const int int_value1_PIG = 2;
            const int int_value1_DUCK = 3;
            const int int_value1_EGG = 4;
            const int int_value1_Income = 5;

            DataRow dr = m_dtTable.Rows[0];
            if (dr["part_cd"].ToString() == "")
            {
                return false;
            }

            // The unit combo is reset to its first item here, then set from the row's unit text
            // further down.
            cmbEnterUnit.SelectedIndex = 0;
            // A part code of 0 or DB null clears the category chain; otherwise the three category
            // combos are set top-down and each DropDownClosed handler is called to refill the next
            // level before it is chosen.
            if (dr["part_cd"] == DBNull.Value || dr["part_cd"].ToString() == "0")
            {
                cmbAnimalTypeM.SelectedValue = -1;
                cmbAnimalTypeM_DropDownClosed(this, null);
            }
            else
            {
                // parent_code1 and parent_code2 must be numeric text here; int.Parse throws on an
                // empty value from the LEFT JOIN.
                cmbAnimalTypeM.SelectedValue = int.Parse(dr["parent_code1"].ToString());
                cmbAnimalTypeM_DropDownClosed(this, null);
                cmbAnimalTypeD1.SelectedValue = int.Parse(dr["parent_code2"].ToString());
                cmbAnimalTypeD1_DropDownClosed(this, null);
                cmbAnimalTypeD2.SelectedValue = int.Parse((String.IsNullOrEmpty(dr["part_cd"].ToString()) ? "0" : dr["part_cd"].ToString()));
            }

            // For domestic kinds (below 5) the stored flag becomes "N" or "Y": empty or "1" gives
            // "N", anything else "Y". Imported kinds default an empty flag to "1" and keep other
            // values.
            if (String.IsNullOrEmpty(dr["return_yn"].ToString()))
            {
                if (animal_type < int_value1_Income)
                {
                    dr["return_yn"] = "N";
                }
                else
                {
                    dr["return_yn"] = "1";
                }
            }
            else
            {
                if (animal_type < int_value1_Income)
                {
                    if (dr["return_yn"].ToString() == "1")
                    {
                        dr["return_yn"] = "N";
                    }
                    else
                    {
                        dr["return_yn"] = "Y";
                    }
                }
            }

            cmbEnterUnit.Text = dr["unit"].ToString();
            // Must follow the return_yn rewrite above, because the index is looked up from the
            // rewritten "N"/"Y" (or imported) value.
            cmbReturn_Yn.SelectedIndex = J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("return_yn", dr["return_yn"].ToString(), 0);

            // Eggs skip the type_nm lookup, since the egg loader returns no type_nm column.
            if (BizType == BizMode.BUY && animal_type != int_value1_EGG)
            {
                cmbintype_nm.SelectedIndex = J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("type_nm", dr["type_nm"].ToString(), 0);
            }
            // The out-place combo is set for every kind, whatever the side, from the customer's
            // place_nm.
            cmboutplace_nm.SelectedIndex = J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("place_nm", dr["place_nm"].ToString(), 0);

            // part_type codes: empty or "0" is none, "T" meat, "P" butchery; any other value, such
            // as "N", leaves the radio buttons as they are.
            var partType = String.IsNullOrEmpty(dr["part_type"].ToString()) ? "0" : dr["part_type"].ToString();
            switch (partType)
            {
                case "0":
                    radOptNull.IsChecked = true;
                    break;
                case "T":
                    radOptMeat.IsChecked = true;
                    break;
                case "P":
                    radOptButch.IsChecked = true;
                    break;
            }

            if (m_saveMode == SaveMode.ADDNEW)
            {
                // New records show today's date, matching the ymd column the loader filled with
                // NOW().
                dtpPlandate.EditValue = DateTime.Today.ToString("yyyy-MM-dd");
            }
            else
            {
                // ParseExact throws if ymd is not exactly eight digits yyyyMMdd.
                dtpPlandate.EditValue = DateTime.ParseExact(dr["ymd"].ToString(), "yyyyMMdd", null).ToString("yyyy-MM-dd");
            }

            txtPname.Text = dr["pname"].ToString();
            fbProduct.SetTextCode(dr["code"].ToString(), dr["pname"].ToString());
            txtPnorm.Text = dr["pnorm"].ToString();
            txtCompName.Text = dr["corp_nm"].ToString();
            txtCorpNo.Text = dr["corp_no"].ToString();
            txtCeoName.Text = dr["corp_owner_nm"].ToString();
            txtTelNo.Text = dr["corp_tel"].ToString();
            txtAddress.Text = dr["corp_Addr"].ToString();

            // A caller-supplied AnimalNo wins; the stored number fills the box only when AnimalNo
            // is empty. A null AnimalNo matches neither branch and leaves the box as Window_Loaded
            // set it.
            if (AnimalNo == string.Empty)
            {
                if (dr["animal_no"] == DBNull.Value || dr["animal_no"].ToString() == string.Empty)
                {
                    txtAnimalNo.Text = string.Empty;
                }
                else
                {
                    txtAnimalNo.Text = dr["animal_no"].ToString();
                }
            }


            // Stays 0 for every kind other than cattle and pig.
            int lotTypeIndex = 0;

            if (animal_type == int_value1_COW)
            {
                // Cattle shows the lot number and the unit weight. The butchery box is left as it
                // is.
                txtLotNo.Text = dr["lot_no"].ToString();

                // A product weight of 0 shows as 1, so the total weight (qty times weight) does
                // not collapse to 0.
                if (double.Parse(dr["prod_wt"].ToString()) == 0)
                {
                    txtWeight.Text = "1";
                }
                else
                {
                    txtWeight.Text = dr["prod_wt"].ToString();
                }

                if (dr["place_nm"] != null)
                {
                    cmbinplace_nm.SelectedIndex =
                        J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("place_nm",
                            dr["place_nm"].ToString(), 0);
                }

                if (dr["type_nm"] != null)
                {
                    cmbintype_nm.SelectedIndex =
                        J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("type_nm", dr["type_nm"].ToString(), 0);
                }

                // On a sale the stored process number is shown, or "0" when it is empty.
                if (BizType == BizMode.SALE)
                {
                    if (dr["process_no"].ToString() != "")
                    {
                        txtProcessNo.Text = dr["process_no"].ToString();
                    }
                    else
                    {
                        txtProcessNo.Text = "0";
                    }
                }

                // The lot-type index found is shifted down by one and kept at 0 or above; index 0
                // shows the trace-number box and other indexes show the lot-number box.
                lotTypeIndex =
                    J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("lot_type", dr["lot_type"].ToString(), 0) -
                    1;

                cmbAnimalLotType.SelectedIndex = ((lotTypeIndex < 0) ? 0 : lotTypeIndex);

                if (cmbAnimalLotType.SelectedIndex == 0)
                {
                    dpAnimalNo.Visibility = Visibility.Visible;
                    dpLotNo.Visibility = Visibility.Collapsed;
                }
                else
                {
                    dpAnimalNo.Visibility = Visibility.Collapsed;
                    dpLotNo.Visibility = Visibility.Visible;
                }
            }
            else if (animal_type == int_value1_PIG)
            {
                // Pig shows both the butchery and the lot numbers. The weight, place, processing
                // and lot-type handling match cattle, plus the grade combo.
                txtButCheryNo.Text = dr["but_chery_no"].ToString();
                txtLotNo.Text = dr["lot_no"].ToString();

                if (double.Parse(dr["prod_wt"].ToString()) == 0)
                {
                    txtWeight.Text = "1";
                }
                else
                {
                    txtWeight.Text = dr["prod_wt"].ToString();
                }

                if (dr["grade_cd"] != null)
                {

                    cmbGrade_Cd.SelectedIndex =
                        J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("grade_cd", dr["grade_cd"].ToString(), 0);
                }

                if (dr["place_nm"] != null)
                {
                    cmbinplace_nm.SelectedIndex =
                        J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("place_nm",
                            dr["place_nm"].ToString(), 0);
                }

                if (dr["type_nm"] != null)
                {
                    cmbintype_nm.SelectedIndex =
                        J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("type_nm", dr["type_nm"].ToString(), 0);
                }

                lotTypeIndex =
                    J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("lot_type", dr["lot_type"].ToString(), 0) -
                    1;

                cmbAnimalLotType.SelectedIndex = ((lotTypeIndex < 0) ? 0 : lotTypeIndex);

                if (cmbAnimalLotType.SelectedIndex == 0)
                {
                    dpAnimalNo.Visibility = Visibility.Visible;
                    dpLotNo.Visibility = Visibility.Collapsed;
                }
                else
                {
                    dpAnimalNo.Visibility = Visibility.Collapsed;
                    dpLotNo.Visibility = Visibility.Visible;
                }
            }
            else if (animal_type == int_value1_DUCK)
            {
                // Only a non-empty AnimalNo fills the chicken box. The stored animal_no is not
                // shown for this kind.
                if (AnimalNo != string.Empty)
                {
                    txtChickenAnimal_No.Text = AnimalNo;
                }

                // The last argument of GetIndexComboBoxData differs by kind: 0 for cattle/pig
                // lists, 1 for chicken/duck and egg, 2 for imported lists.
                cmbType_Nm.SelectedIndex = J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("type_nm", dr["type_nm"].ToString(), 1);
                cmbCorp_Type.SelectedIndex = J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("corp_type", dr["corp_type"].ToString(), 1);
                // The customer's place name is looked up in the chicken-specific place list, not
                // in the cattle/pig one.
                cmbPlace_nm.SelectedIndex = J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("place_nm(chicken)", dr["place_nm"].ToString(), 1);
                txtAuth_no.Text = dr["auth_no"].ToString();
                txtfarm_id_no.Text = dr["farm_no"].ToString();
                cmbFarm_Yn.SelectedIndex = J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("farm_yn", dr["farm_check"].ToString(), 1);
            }
            else if (animal_type == int_value1_EGG)
            {
                // For eggs a stored trace number wins over AnimalNo. When AnimalNo is empty
                // nothing is set here, and the egg box keeps whatever it had.
                if (AnimalNo != string.Empty)
                {
                    if (dr["animal_no"] == DBNull.Value || dr["animal_no"].ToString() == string.Empty)
                    {
                        txtEggAnimalNo.Text = AnimalNo;
                    }
                    else
                    {
                        txtEggAnimalNo.Text = dr["animal_no"].ToString();
                    }
                }

                // The egg place uses the customer's place_nm2 with the cust_type list, the same
                // list InitComboBox fills for eggs.
                cmbPlace_nm.SelectedIndex = J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("cust_type", dr["place_nm2"].ToString(), 1);
                txtKing_Egg.Text = dr["king_egg"].ToString();
                txtSpecial_Egg.Text = dr["special_egg"].ToString();
                txtBig_Egg.Text = dr["big_egg"].ToString();
                txtMiddle_Egg.Text = dr["middle_egg"].ToString();
                txtSmall_Egg.Text = dr["small_egg"].ToString();
                txtEtc.Text = dr["etc"].ToString();
                txtDel_ect.Text = dr["del_etc"].ToString();
                txtReport_no.Text = dr["report_no"].ToString();
                txtAuth_no.Text = dr["auth_no"].ToString();
                txtfarm_id_no.Text = dr["farm_no"].ToString();
                cmbFarm_Yn.SelectedIndex = J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("farm_yn", dr["farm_check"].ToString(), 1);
                cmbEgg_Use.SelectedIndex = J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("egg_use", dr["egg_use"].ToString(), 1);
                // The egg grade goes into cmbGrade, not the cattle/pig cmbGrade_Cd.
                cmbGrade.SelectedIndex = J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("grade", dr["grade_cd"].ToString(), 1);
                cmbdelivery_yn.SelectedIndex = J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("delivery_yn", dr["delivery_yn"].ToString(), 1);
                cmbdel_way.SelectedIndex = J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("del_way", dr["del_way"].ToString(), 1);

                // The transport-note box appears only when a transport method other than the first
                // item is chosen.
                if (cmbdel_way.SelectedIndex > 0)
                {
                    txtDel_ect.Visibility = Visibility.Visible;
                }
                else
                {
                    txtDel_ect.Visibility = Visibility.Collapsed;
                }

                if (m_saveMode == SaveMode.ADDNEW)
                {
                    dtpspawn_date.EditValue = DateTime.Today.ToString("yyyy-MM-dd");
                    dtpShelf_life.EditValue = DateTime.Today.ToString("yyyy-MM-dd");
                }
                else
                {
                    // Stored spawn and shelf dates must be exact yyyyMMdd text. An EDIT row
                    // without an egg record has empty values, and ParseExact then throws.
                    dtpspawn_date.EditValue = DateTime.ParseExact(dr["spawn_date"].ToString(), "yyyyMMdd", null).ToString("yyyy-MM-dd");
                    dtpShelf_life.EditValue = DateTime.ParseExact(dr["shelf_life"].ToString(), "yyyyMMdd", null).ToString("yyyy-MM-dd");
                }
            }
            else if (animal_type == int_value1_Income)
            {
                if (AnimalNo != string.Empty)
                {
                    if (dr["animal_no"] == DBNull.Value || dr["animal_no"].ToString() == string.Empty)
                    {
                        txtdistbIdntfcNo_Income_Cattle.Text = AnimalNo;
                    }
                    else
                    {
                        txtdistbIdntfcNo_Income_Cattle.Text = dr["animal_no"].ToString();
                    }

                }

                // Kind 5 picks the imported product and return codes with 2 as the last lookup
                // argument. It also shows the traded weight and the partner management number.
                cmbProductSe_Income_Cattle.SelectedIndex = J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("deal_type", dr["productse"].ToString(), 2);
                cmbregnCode_Income_Cattle.SelectedIndex = J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("return_yn", dr["rtngudse"].ToString(), 2);

                txtdelngWt_Income_Cattle.Text = dr["weight"].ToString();
                txtbcncManageNo_Income_Cattle.Text = dr["bcnc_manageno"].ToString();

            }
            else
            {
                if (AnimalNo != string.Empty)
                {
                    if (dr["animal_no"] == DBNull.Value || dr["animal_no"].ToString() == string.Empty)
                    {
                        txtdistbIdntfcNo_Income_Cattle.Text = AnimalNo;
                    }
                    else
                    {
                        txtdistbIdntfcNo_Income_Cattle.Text = dr["animal_no"].ToString();
                    }

                }

                cmbProductSe_Income_Cattle.SelectedIndex = J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("deal_type", dr["productse"].ToString(), 2);
                cmbregnCode_Income_Cattle.SelectedIndex = J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("return_yn", dr["rtngudse"].ToString(), 2);

                txtdelngWt_Income_Cattle.Text = dr["weight"].ToString();


            }



            // m_qty decides the quantity shown: zero shows "0", anything else shows m_qty. The NaN
            // case falls to the last branch, which uses the slip quantity with its sign removed,
            // e.g. -3 shows 3.
            if (m_qty == 0)
            {
                txtQty.Text = "0";
            }
            else if (m_qty != 0)
            {
                txtQty.Text = m_qty.ToString();
            }
            else
            {
                if (double.Parse(dr["qty"].ToString()) < 0)
                {
                    txtQty.Text = (double.Parse(dr["qty"].ToString()) * -1).ToString();
                }
                else
                {
                    txtQty.Text = dr["qty"].ToString();
                }
            }

            // The starting quantity is kept so AssignData can tell whether the user changed it.
            m_OldQty = double.Parse(txtQty.Text);

            return true;
        }

        /// <summary>
        /// Writes the control values into the row through ChangedAssign and then into the
        /// kind-specific fields; returns false when a required choice is missing.
        /// </summary>
        private bool AssignData()
        {
            // Every value goes through TableBase.ChangedAssign onto the same Rows[0] that the
            // loader filled and RefreshData displayed.
            DataRow dr = m_dtTable.Rows[0];

            TableBase.ChangedAssign(dr, "return_yn", cmbReturn_Yn.SelectedValue);
            // refno takes the caller's customer code, replacing the column the loader selected
            // under that name.
            TableBase.ChangedAssign(dr, "refno", Ccode);
            // ymd is built from the date picker's DateTime as yyyyMMdd, the same format the
            // loaders return.
            TableBase.ChangedAssign(dr, "ymd", dtpPlandate.DateTime.ToString("yyyyMMdd"));
            TableBase.ChangedAssign(dr, "pname", txtPname.Text);
            TableBase.ChangedAssign(dr, "pnorm", txtPnorm.Text);
            TableBase.ChangedAssign(dr, "prod_wt", txtWeight.Text);
            // qty is stored as the box text. The comparison below parses it again and throws if it
            // is not a number.
            TableBase.ChangedAssign(dr, "qty", txtQty.Text);

            // A changed quantity sets IsChangeQty and m_NewQty for the caller; once set, the flag
            // stays true.
            if (m_OldQty != double.Parse(txtQty.Text))
            {
                IsChangeQty = true;
                m_NewQty = double.Parse(txtQty.Text);
            }

            // A null or "-1" top category clears animal_code and part_type. Otherwise animal_code
            // takes the detailed category from cmbAnimalTypeD2.
            if (cmbAnimalTypeM.SelectedValue == null || cmbAnimalTypeM.SelectedValue.ToString() == "-1")
            {
                TableBase.ChangedAssign(dr, "animal_code", DBNull.Value);
                TableBase.ChangedAssign(dr, "part_type", DBNull.Value);
            }
            else
            {
                TableBase.ChangedAssign(dr, "animal_code", cmbAnimalTypeD2.SelectedValue);
                // The nested conditional maps the none radio to "N", meat to "T" and anything else
                // to "P".
                TableBase.ChangedAssign(dr, "part_type", (radOptNull.IsChecked == true) ? ("N") : (radOptMeat.IsChecked == true) ? ("T") : ("P"));
            }

            TableBase.ChangedAssign(dr, "corp_nm", txtCompName.Text);
            // Dashes are removed from the business number before it is stored, so 123-45-67890
            // becomes 1234567890.
            TableBase.ChangedAssign(dr, "corp_no", txtCorpNo.Text.Replace("-", ""));
            TableBase.ChangedAssign(dr, "corp_owner_nm", txtCeoName.Text);
            TableBase.ChangedAssign(dr, "corp_tel", txtTelNo.Text);
            TableBase.ChangedAssign(dr, "corp_Addr", txtAddress.Text);

            // The logged-in user is recorded as creator; DbInsert writes the same value again
            // before inserting.
            TableBase.ChangedAssign(dr, "data_creator", GVar.LoginUser.UserCode);

            // If no kind radio is checked, blAssign stays false and the save stops without a
            // message.
            bool blAssign = false;

            // Imported cattle goes through the cattle/pig path, which then overwrites the imported
            // fields; imported pig has a separate path.
            if (radOptCow.IsChecked == true || radOpt_Income_Cattle.IsChecked == true)
            {
                blAssign = IsCheckedRadCowPig(dr);
            }
            else if (radOptPig.IsChecked == true)
            {
                blAssign = IsCheckedRadCowPig(dr);
            }
            else if (radOptChickenDuck.IsChecked == true)
            {
                blAssign = IsCheckedRadChickenDuck(dr);
            }
            else if (radOptEgg.IsChecked == true)
            {
                blAssign = IsCheckedRadEgg(dr);
            }
            else if (radOpt_Income_Pig.IsChecked == true)
            {
                blAssign = IsCheckedRadIn_Cattle(dr);
            }
            return blAssign;
        }

        /// <summary>
        /// Fills the cattle/pig trace fields. Place and processing codes come from the "value"
        /// column at the selected index of each combo's source table, so the selected index must
        /// point into that table.
        /// </summary>
        private bool IsCheckedRadCowPig(DataRow dtRow)
        {
            if (BizType == BizMode.BUY)
            {
                // The cast needs FillComboBoxUtil to have set a DataView as ItemsSource. A
                // SelectedIndex of -1, meaning nothing selected, makes the Rows lookup throw.
                TableBase.ChangedAssign(dtRow, "type_nm", ((DataView)cmbintype_nm.ItemsSource).Table.Rows[cmbintype_nm.SelectedIndex]["value"].ToString());
                TableBase.ChangedAssign(dtRow, "place_nm", ((DataView)cmbinplace_nm.ItemsSource).Table.Rows[cmbinplace_nm.SelectedIndex]["value"].ToString());
                // slip_type is "2" for a buy and "12" for a sale, as in every kind-specific assign
                // method.
                TableBase.ChangedAssign(dtRow, "slip_type", "2");
            }
            else if (BizType == BizMode.SALE)
            {
                // A sale writes the out-place code and the process number. The processing code
                // (type_nm) is not written on the sale side.
                TableBase.ChangedAssign(dtRow, "place_nm", ((DataView)cmboutplace_nm.ItemsSource).Table.Rows[cmboutplace_nm.SelectedIndex]["value"].ToString());
                TableBase.ChangedAssign(dtRow, "slip_type", "12");
                TableBase.ChangedAssign(dtRow, "process_no", txtProcessNo.Text);
            }

            TableBase.ChangedAssign(dtRow, "return_yn", cmbReturn_Yn.SelectedValue);
            // The lot type, trace, lot and butchery numbers are taken from their boxes whether or
            // not those boxes are visible.
            TableBase.ChangedAssign(dtRow, "lot_type", cmbAnimalLotType.SelectedValue);
            TableBase.ChangedAssign(dtRow, "animal_no", txtAnimalNo.Text);
            TableBase.ChangedAssign(dtRow, "lot_no", txtLotNo.Text);
            TableBase.ChangedAssign(dtRow, "but_chery_no", txtButCheryNo.Text);
            // Domestic kinds take the total weight from the computed box; imported ones take it
            // from the imported weight box.
            if (animal_type < 5)
            {
                TableBase.ChangedAssign(dtRow, "totWeight", txtTotWeight.Text);
            }
            else
            {
                TableBase.ChangedAssign(dtRow, "totWeight", txtdelngWt_Income_Cattle.Text);
            }
            // weight is set from the total weight box even when the imported branch below
            // overwrites it.
            TableBase.ChangedAssign(dtRow, "weight", txtTotWeight.Text);
            // grade_cd comes from the cattle/pig grade combo, which is read even on the sale side
            // where it is disabled.
            TableBase.ChangedAssign(dtRow, "grade_cd", cmbGrade_Cd.SelectedValue);

            // animal_type is "1" only when the top category combo is on its second item; every
            // other selection writes "2".
            TableBase.ChangedAssign(dtRow, "animal_type", (cmbAnimalTypeM.SelectedIndex == 1) ? "1" : "2");

            // part_nm below needs the detailed category, so a missing one stops the save here.
            if (cmbAnimalTypeD2.SelectedValue == null)
            {
                MessageBox.Show("종류구분은 필수항목입니다.");
                return false;
            }

            // part_nm runs one query per save to fetch the name of the chosen detailed category.
            TableBase.ChangedAssign(dtRow, "part_nm", part_nm(cmbAnimalTypeD2.SelectedValue.ToString()));

            // Both branches write the same part_cd. They differ only in part_type, which is forced
            // to "N" when there is no top category.
            if (cmbAnimalTypeM.SelectedValue == null || cmbAnimalTypeM.SelectedValue.ToString() == "-1")
            {
                TableBase.ChangedAssign(dtRow, "part_cd", cmbAnimalTypeD2.SelectedValue);
                TableBase.ChangedAssign(dtRow, "part_type", "N");
            }
            else
            {
                TableBase.ChangedAssign(dtRow, "part_cd", cmbAnimalTypeD2.SelectedValue);
                TableBase.ChangedAssign(dtRow, "part_type", (radOptNull.IsChecked == true) ? ("N") : (radOptMeat.IsChecked == true) ? ("T") : ("P"));
            }

            // Imported cattle rewrites return_yn, part_type, weights and trace number with fixed
            // or imported values over those set above.
            if (radOpt_Income_Cattle.IsChecked == true)
            {
                TableBase.ChangedAssign(dtRow, "return_yn", "N");
                TableBase.ChangedAssign(dtRow, "part_type", "N");
                TableBase.ChangedAssign(dtRow, "sn", "1");
                TableBase.ChangedAssign(dtRow, "weight", txtdelngWt_Income_Cattle.Text);
                TableBase.ChangedAssign(dtRow, "totweight", txtdelngWt_Income_Cattle.Text);
                TableBase.ChangedAssign(dtRow, "bcnc_manageno", txtbcncManageNo_Income_Cattle.Text);
                TableBase.ChangedAssign(dtRow, "animal_no", txtdistbIdntfcNo_Income_Cattle.Text);
                TableBase.ChangedAssign(dtRow, "rtngudse", 1);
                TableBase.ChangedAssign(dtRow, "productse", 1);
                TableBase.ChangedAssign(dtRow, "delng_boxqy", 0);
                TableBase.ChangedAssign(dtRow, "delng_chitno", "");
            }
            else
            {
                TableBase.ChangedAssign(dtRow, "delng_chitno", "");
                TableBase.ChangedAssign(dtRow, "bcnc_manageno", "");
                TableBase.ChangedAssign(dtRow, "rtngudse", 1);
                TableBase.ChangedAssign(dtRow, "sn", 1);
                TableBase.ChangedAssign(dtRow, "productse", 1);
                TableBase.ChangedAssign(dtRow, "delng_boxqy", 0);
            }

            return true;
        }

        /// <summary>
        /// Writes the chicken/duck fields. The trace number comes from txtChickenAnimal_No, not the
        /// cattle/pig box, and a processing choice is required.
        /// </summary>
        private bool IsCheckedRadChickenDuck(DataRow dtRow)
        {
            TableBase.ChangedAssign(dtRow, "animal_no", txtChickenAnimal_No.Text); //옵션 이력번호


            // The first processing item counts as not chosen and blocks the save.
            if (cmbType_Nm.SelectedIndex == 0)
            {
                MessageBox.Show("처리구분을 등록해야합니다.");
                return false;
            }
            else
            {
                TableBase.ChangedAssign(dtRow, "type_nm", cmbType_Nm.SelectedValue); //콤보박스 처리구분
            }

            // dealdate takes the same plan date that AssignData stored as ymd.
            TableBase.ChangedAssign(dtRow, "dealdate", dtpPlandate.DateTime.ToString("yyyyMMdd")); //입고일자
            // weight here is the unit weight box, not the total weight used on the cattle/pig
            // path.
            TableBase.ChangedAssign(dtRow, "weight", txtWeight.Text);

            if (BizType == BizMode.BUY)
            {
                // The deal type code is fixed by side: 261001 for a buy, 261002 for a sale.
                TableBase.ChangedAssign(dtRow, "dealtype", "261001"); //코드번호 예) 매입 : 261001, 매출 : 261002
                TableBase.ChangedAssign(dtRow, "slip_type", "2");
            }
            else
            {
                TableBase.ChangedAssign(dtRow, "dealtype", "261002"); //코드번호 예) 매입 : 261001, 매출 : 261002
                TableBase.ChangedAssign(dtRow, "slip_type", "12");
            }

            return true;

        }

        /// <summary>
        /// Writes the egg fields. Unlike the cattle/pig path, it has no required-choice check and
        /// always returns true.
        /// </summary>
        private bool IsCheckedRadEgg(DataRow dtRow)
        {
            if (BizType == BizMode.BUY)
            {
                // Egg deal type codes: 309001 buy, 309002 sale.
                TableBase.ChangedAssign(dtRow, "dealtype", "309001");
                TableBase.ChangedAssign(dtRow, "slip_type", "2");
            }
            else
            {
                TableBase.ChangedAssign(dtRow, "dealtype", "309002");
                TableBase.ChangedAssign(dtRow, "slip_type", "12");
            }

            // This date is taken by parsing the date box text with Convert.ToDateTime, which
            // follows the current culture, unlike the DateTime property used for the other dates.
            TableBase.ChangedAssign(dtRow, "dealdate", Convert.ToDateTime(dtpPlandate.Text).ToString("yyyyMMdd")); //입고일자
            TableBase.ChangedAssign(dtRow, "animal_no", txtEggAnimalNo.Text);
            TableBase.ChangedAssign(dtRow, "egg_use", cmbEgg_Use.SelectedValue);
            // The spawn date and shelf life are taken from the pickers' DateTime values as
            // yyyyMMdd.
            TableBase.ChangedAssign(dtRow, "spawn_date", dtpspawn_date.DateTime.ToString("yyyyMMdd"));
            // An empty count saves as 0; any other non-integer text makes int.Parse throw.
            TableBase.ChangedAssign(dtRow, "king_egg", (String.IsNullOrEmpty(txtKing_Egg.Text) ? 0 : int.Parse(txtKing_Egg.Text)));
            TableBase.ChangedAssign(dtRow, "special_egg", (String.IsNullOrEmpty(txtSpecial_Egg.Text) ? 0 : int.Parse(txtSpecial_Egg.Text)));
            TableBase.ChangedAssign(dtRow, "big_egg", (String.IsNullOrEmpty(txtBig_Egg.Text) ? 0 : int.Parse(txtBig_Egg.Text)));
            TableBase.ChangedAssign(dtRow, "middle_egg", (String.IsNullOrEmpty(txtMiddle_Egg.Text) ? 0 : int.Parse(txtMiddle_Egg.Text)));
            TableBase.ChangedAssign(dtRow, "small_egg", (String.IsNullOrEmpty(txtSmall_Egg.Text) ? 0 : int.Parse(txtSmall_Egg.Text)));
            TableBase.ChangedAssign(dtRow, "etc", (String.IsNullOrEmpty(txtEtc.Text) ? 0 : int.Parse(txtEtc.Text)));
            // The egg grade comes from cmbGrade, filled from the "grade" list.
            TableBase.ChangedAssign(dtRow, "grade_cd", cmbGrade.SelectedValue);
            TableBase.ChangedAssign(dtRow, "delivery_yn", cmbdelivery_yn.SelectedValue);
            TableBase.ChangedAssign(dtRow, "shelf_life", dtpShelf_life.DateTime.ToString("yyyyMMdd"));

            // The transport method and its note are both stored, even when the note box is hidden.
            TableBase.ChangedAssign(dtRow, "del_way", cmbdel_way.SelectedValue);
            TableBase.ChangedAssign(dtRow, "del_etc", txtDel_ect.Text);
            TableBase.ChangedAssign(dtRow, "report_no", txtReport_no.Text);
            return true;
        }

        /// <summary>
        /// Imported pig writes only the slip type, the two imported codes and part_type "N". The
        /// trace number and weight boxes are not written on this path.
        /// </summary>
        private bool IsCheckedRadIn_Cattle(DataRow dtRow)
        {
            if (BizType == BizMode.BUY)
            {
                TableBase.ChangedAssign(dtRow, "slip_type", "2");
            }
            else if (BizType == BizMode.SALE)
            {
                TableBase.ChangedAssign(dtRow, "slip_type", "12");
            }

            // Both imported codes come from the "value" column of the selected row in each combo's
            // source table.
            TableBase.ChangedAssign(dtRow, "productse", ((DataView)cmbProductSe_Income_Cattle.ItemsSource).Table.Rows[cmbProductSe_Income_Cattle.SelectedIndex]["value"].ToString());
            TableBase.ChangedAssign(dtRow, "rtngudse", ((DataView)cmbregnCode_Income_Cattle.ItemsSource).Table.Rows[cmbregnCode_Income_Cattle.SelectedIndex]["value"].ToString());
            TableBase.ChangedAssign(dtRow, "part_type", "N");
            return true;
        }


        /// <summary>
        /// Save sequence: commit any open editor, copy the controls into the row, validate, then
        /// hand the row back (ADDNEW) or write it (EDIT).
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {



            // Moving focus to the button first commits any text still in an editor before
            // AssignData reads it.
            if (!btnSave.IsFocused)
            {
                btnSave.Focus();         //-- CellEditor에 남아있는 Text Data 등록 처리
            }

            // AssignData shows its own message when a required choice is missing, and none when no
            // kind radio is checked.
            if (!AssignData())
            {
                return;
            }

            // IsValid comes after AssignData because most of its checks read the row, such as
            // send_yn, animal_type and animal_no.
            if (!IsValid()) return;



            // In ADDNEW nothing is written here; the filled table goes back to the caller through
            // am_dt_table.
            if (m_saveMode == SaveMode.ADDNEW)
            {
                am_dt_table = m_dtTable;
                this.DialogResult = true;
            }
            else if (m_saveMode == SaveMode.EDIT)
            {
                bool blSaved = false;

                // The comparison at the next step uses return_yn as AssignData left it, the return
                // combo's selected value, against the caller's returnYn.
                if (animal_type <= 2)
                {
                    // If the return flag changed, the old trace record is deleted and a successful
                    // delete turns the edit into an insert. IsRetuynUpdate makes DbInsert clear
                    // midx so a new master record is made.
                    if (returnYn != m_dtTable.Rows[0]["return_yn"].ToString())
                    {
                        AnimalTraceBuyTable Trace = new AnimalTraceBuyTable(GVar.Db);
                        // The delete receives the slip keys and the caller's original returnYn,
                        // not the newly chosen flag.
                        if (Trace.AnimalTrace_Delete(BizType, m_dtTable.Rows[0]["slip_midx"].ToString(), m_dtTable.Rows[0]["slip_seq"].ToString(), returnYn) == true)
                        {
                            m_saveMode = SaveMode.ADDNEW;
                        }
                        // IsRetuynUpdate is set even when the delete fails. The mode then stays
                        // EDIT and DbUpdate runs.
                        IsRetuynUpdate = true;
                    }
                    else
                    {
                        // A return with an unchanged flag is saved with the opposite BizType, the
                        // same reversal LoadDataTable uses when picking tables. BizType stays
                        // flipped after this.
                        if (returnYn == "Y")
                        {
                            if (BizType == BizMode.BUY)
                            {
                                BizType = BizMode.SALE;
                            }
                            else if (BizType == BizMode.SALE)
                            {
                                BizType = BizMode.BUY;
                            }
                        }
                    }

                    // ADDNEW is reached here only after a successful delete just above.
                    switch (m_saveMode)
                    {
                        case SaveMode.ADDNEW: blSaved = DbInsert(BizType); break;
                        case SaveMode.EDIT: blSaved = DbUpdate(BizType); break;
                    }

                    // The flag is reset after the save so later saves do not clear midx again.
                    IsRetuynUpdate = false;
                }
                else
                {
                    // Kinds above 2 always update; DbUpdate picks the table object by animal_type.
                    blSaved = DbUpdate(BizType);
                }

                if (!blSaved)
                {
                    // On failure the window stays open with its data, so the user can try the save
                    // again.
                    MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }

                // The success message floats over the owner window, because this dialog closes
                // right after it.
                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false);

                // The caller gets Code and the final save mode, which is ADDNEW after a return
                // flag change.
                if (CallerHandler != null)
                {
                    CallerHandler(Code, m_saveMode);
                }

                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Checks the edited row before saving. A record already sent (send_yn "Y") can never be
        /// saved again here.
        /// </summary>
        private bool IsValid()
        {
            if (m_dtTable.Rows[0]["send_yn"].ToString() == "Y")
            {
                MsgBox.ShowExclamation("이미 신고한 이력입니다.");
                return false;
            }

            // Only cow is checked here for a trace or lot number. Pig and the imported kinds rely
            // on the row checks below.
            if (radOptCow.IsChecked == true)
            {
                // Lot type index 0 needs a trace number and index 1 needs a lot number; other
                // indexes require neither.
                if (cmbAnimalLotType.SelectedIndex == 0)
                {
                    if (txtAnimalNo.Text == "")
                    {
                        MessageBox.Show("이력번호는 필수항목입니다.");
                        return false;
                    }
                }
                else
                {
                    if (cmbAnimalLotType.SelectedIndex == 1)
                    {
                        if (txtLotNo.Text == "")
                        {
                            MessageBox.Show("묶음번호는 필수항목입니다.");
                            return false;
                        }
                    }
                }
            }
            else if (radOptChickenDuck.IsChecked == true)
            {
                // Chicken/duck checks its own trace box, the one IsCheckedRadChickenDuck copies
                // into animal_no.
                if (txtChickenAnimal_No.Text == "")
                {
                    MessageBox.Show("이력번호는 필수항목입니다.");
                    return false;
                }

            }
            else if (radOptEgg.IsChecked == true)
            {
                if (txtEggAnimalNo.Text == "")
                {
                    MessageBox.Show("이력번호는 필수항목입니다.");
                    return false;
                }
            }

            // The first item of the top category combo counts as no category chosen.
            if (cmbAnimalTypeM.SelectedIndex == 0)
            {
                MessageBox.Show("종류구분은 필수항목입니다.");
                return false;
            }

            // Trace-number length limits are the same in both save modes: 12 characters for
            // cattle/pig, 15 for chicken/duck and egg; other types are not length-checked here.
            if (m_saveMode == SaveMode.ADDNEW)
            {
                // The length limit follows the row's animal_type column, set by the loader or by
                // LoadProduct, not the animal_type field.
                if (m_dtTable.Rows[0]["animal_type"].ToString() == "1" || m_dtTable.Rows[0]["animal_type"].ToString() == "2")
                {
                    if (!IsValidCaseMaxLength("이력번호", "animal_no", m_dtTable.Rows[0], 12))
                    {
                        return false;
                    }
                }
                else if (m_dtTable.Rows[0]["animal_type"].ToString() == "3")
                {
                    if (!IsValidCaseMaxLength("이력번호", "animal_no", m_dtTable.Rows[0], 15))
                    {
                        return false;
                    }
                }
                else if (m_dtTable.Rows[0]["animal_type"].ToString() == "4")
                {
                    if (!IsValidCaseMaxLength("이력번호", "animal_no", m_dtTable.Rows[0], 15))
                    {
                        return false;
                    }
                }
            }
            else if (m_saveMode == SaveMode.EDIT)
            {
                if (m_dtTable.Rows[0]["animal_type"].ToString() == "1" || m_dtTable.Rows[0]["animal_type"].ToString() == "2")
                {
                    if (!IsValidCaseMaxLength("이력번호", "animal_no", m_dtTable.Rows[0], 12))
                    {
                        return false;
                    }
                }
                else if (m_dtTable.Rows[0]["animal_type"].ToString() == "3")
                {
                    if (!IsValidCaseMaxLength("이력번호", "animal_no", m_dtTable.Rows[0], 15))
                    {
                        return false;
                    }
                }
                else if (m_dtTable.Rows[0]["animal_type"].ToString() == "4")
                {
                    if (!IsValidCaseMaxLength("이력번호", "animal_no", m_dtTable.Rows[0], 15))
                    {
                        return false;
                    }
                }
            }

            // The table object's own checks run last; its message and field are used to show the
            // error and move focus to the field.
            if (!m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]))
            {
                // An empty message skips the box, but focus still moves to the reported field.
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }

                Control control = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (control != null && control.Focusable)
                {
                    control.Focus();
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the category name for a code, or an empty string when no row is found or the
        /// code is not numeric.
        /// </summary>
        private string part_nm(string code)
        {
            String sql = string.Empty;

            /* ==============================================
             * animal_category 테이블에서 부위명을 조회합니다.
             * ===============================================*/

            sql = "SELECT name FROM animal_category WHERE CODE = " + ToSqlNumber(code);

            DataRow dr = GVar.Db.GetDataRow(sql);

            if (dr == null) return "";

            // dr[0] is the name column, the only column the query selects.
            return dr[0].ToString();
        }

        /// <summary>
        /// Inserts through the cattle/pig table object only; the bizMode argument is unused and
        /// BizType is passed instead.
        /// </summary>
        private bool DbInsert(BizMode bizMode)
        {
            // data_creator is written directly into the row here, not through ChangedAssign.
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            if (IsRetuynUpdate == true)
            {
                m_dtTable.Rows[0]["midx"] = DBNull.Value;
            }
            if (!m_dbObject.InsertRow(m_dtTable.Rows[0], BizType, true))
                return false;

            return true;

        }

        /// <summary>
        /// Chooses the table object by animal_type: kinds 1–2 and 5 or more use the cattle/pig
        /// object, 3 the chicken object and 4 the egg object. BizType is passed to each.
        /// </summary>
        private bool DbUpdate(BizMode bizMode)
        {
            if (animal_type <= 2)
            {
                return m_dbObject.UpdateRow(m_dtTable.Rows[0], BizType, true);
            }
            else if (animal_type == 3)
            {
                return m_dbObject_chicken.UpdateRow(m_dtTable.Rows[0], BizType, true);
            }
            else if (animal_type == 4)
            {
                return m_dbObject_egg.UpdateRow(m_dtTable.Rows[0], BizType, true);
            }
            else
            {
                return m_dbObject.UpdateRow(m_dtTable.Rows[0], BizType, true);
            }
        }

        private void chkCodeAuto_Click(object sender, RoutedEventArgs e)
        {
        }

        private void cmbAnimalTypeD1_DropDownClosed(object sender, EventArgs e)
        {
            /* ==============================================
            * animal_category 테이블 콤보박스--시작
            * cmbAnimalTypeD2.
            * ===============================================*/
            cmbAnimalTypeD2.ItemsSource = null;
            // The detail list is cleared first so it never shows parts from a previous middle
            // category, and is refilled only when a middle category is chosen.
            if (cmbAnimalTypeD1.SelectedValue != null)
            {
                // The detail combo is disabled while it is refilled. Nothing in this handler
                // enables it again, so its value is then set from code.
                cmbAnimalTypeD2.IsEnabled = false;
                FillComboBoxUtil.Fill(cmbAnimalTypeD2, AnimalTraceBuyTable.GetFillComboBoxData_AnimalCategory(2, cmbAnimalTypeD1.SelectedValue, false), FillComboBoxUtil.TopItemType.NONE);
            }
            /* ==============================================
             * animal_category 테이블 콤보박스--끝
             * ===============================================*/
        }

        /// <summary>
        /// Changing the middle category refills the detail list just like closing its drop-down.
        /// </summary>
        private void cmbAnimalTypeD1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            cmbAnimalTypeD1_DropDownClosed(this, null);
        }

        private void cmbintype_nm_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void cmbinplace_nm_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void cmboutplace_nm_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Cattle choice: the in-processing combo is locked at its first item and both place lists
        /// are filled with filter "0".
        /// </summary>
        private void radOptCattle_Checked(object sender, RoutedEventArgs e)
        {
            cmbintype_nm.SelectedIndex = 0;
            cmbintype_nm.IsEnabled = false;
            cmbinplace_nm.IsEnabled = true;
            cmbinplace_nm.ItemsSource = null;
            cmboutplace_nm.IsEnabled = true;
            FillComboBoxUtil.Fill(cmbinplace_nm, AnimalTraceBuyTable.GetFillComboBoxData("place_nm", -1, 0, "0"), FillComboBoxUtil.TopItemType.NONE);
            FillComboBoxUtil.Fill(cmboutplace_nm, AnimalTraceBuyTable.GetFillComboBoxData("place_nm", -1, 0, "0"), FillComboBoxUtil.TopItemType.NONE);
            // Setting radOptCow when it was unchecked raises radOptCow_Checked, which sets the
            // place and info row visibility again.
            radOptCow.IsChecked = true;

            // Only the cattle/pig info group stays visible; the chicken, egg and imported groups
            // collapse.
            gbAnimal_Info.Visibility = Visibility.Visible;
            gbChickenDugInfo.Visibility = Visibility.Collapsed;
            gbEggInfo.Visibility = Visibility.Collapsed;
            dpCorp_Type.Visibility = Visibility.Collapsed;
            dp_Place_nm.Visibility = Visibility.Collapsed;
            dp_auth_no.Visibility = Visibility.Collapsed;
            dp_farm_id_no.Visibility = Visibility.Collapsed;
            dp_Farm_Yn.Visibility = Visibility.Collapsed;

            gbIncomeCattleInfo.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Pig choice: in-processing is enabled and the place lists are filled with filter "1", so
        /// cattle and pig see different places.
        /// </summary>
        private void radOptPig_Checked(object sender, RoutedEventArgs e)
        {
            cmbintype_nm.IsEnabled = true;
            cmbinplace_nm.IsEnabled = true;
            cmboutplace_nm.IsEnabled = true;
            FillComboBoxUtil.Fill(cmbintype_nm, AnimalTraceBuyTable.GetFillComboBoxData("type_nm", -1, 0, ""), FillComboBoxUtil.TopItemType.NONE);
            FillComboBoxUtil.Fill(cmbinplace_nm, AnimalTraceBuyTable.GetFillComboBoxData("place_nm", -1, 0, "1"), FillComboBoxUtil.TopItemType.NONE);
            FillComboBoxUtil.Fill(cmboutplace_nm, AnimalTraceBuyTable.GetFillComboBoxData("place_nm", -1, 0, "1"), FillComboBoxUtil.TopItemType.NONE);
            radOptPig.IsChecked = true;

            gbAnimal_Info.Visibility = Visibility.Visible;
            gbChickenDugInfo.Visibility = Visibility.Collapsed;
            gbEggInfo.Visibility = Visibility.Collapsed;

            dpCorp_Type.Visibility = Visibility.Collapsed;
            dp_Place_nm.Visibility = Visibility.Collapsed;
            dp_auth_no.Visibility = Visibility.Collapsed;
            dp_farm_id_no.Visibility = Visibility.Collapsed;
            dp_Farm_Yn.Visibility = Visibility.Collapsed;

            gbIncomeCattleInfo.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Same lock-down as the final else branch of InitComboBox: the processing and place combos
        /// go to their first item and are disabled.
        /// </summary>
        private void radOptBoth_Checked(object sender, RoutedEventArgs e)
        {
            cmbintype_nm.SelectedIndex = 0;
            cmbintype_nm.IsEnabled = false;
            cmbinplace_nm.SelectedIndex = 0;
            cmbinplace_nm.IsEnabled = false;
            cmboutplace_nm.IsEnabled = false;
            cmboutplace_nm.SelectedIndex = 0;
        }

        /// <summary>
        /// After a search popup is accepted the three category levels are filled with the popup's
        /// codes preselected and the two lower levels are locked.
        /// </summary>
        private void btnAnimalCateGroup_Click(object sender, RoutedEventArgs e)
        {
            // The popup opens in search mode, and its three result codes feed the three category
            // levels.
            AnimalCategoryPopUpWindow animal = new AnimalCategoryPopUpWindow(AnimalCategoryPopUpWindow.ProductType.SEARCH);
            animal.Owner = this;

            var res = animal.ShowDialog();

            if (res == true)    /* 상품분류(대,중,소)와 종류구분 규격에 그룹코드값을 전달*/
            {
                FillComboBoxUtil.Fill(cmbAnimalTypeM, AnimalTraceBuyTable.GetFillComboBoxData_AnimalCategory(0, null, false), FillComboBoxUtil.TopItemType.UNKNOWN, animal.Code_Result);
                FillComboBoxUtil.Fill(cmbAnimalTypeD1, AnimalTraceBuyTable.GetFillComboBoxData_AnimalCategory(1, animal.Code_Result, false), FillComboBoxUtil.TopItemType.NONE, animal.Code2_Result);
                FillComboBoxUtil.Fill(cmbAnimalTypeD2, AnimalTraceBuyTable.GetFillComboBoxData_AnimalCategory(2, animal.Code2_Result, false), FillComboBoxUtil.TopItemType.NONE, animal.Code2_Sub_Result);
                // The two lower levels are locked because their values now come from the popup.
                cmbAnimalTypeD1.IsEnabled = false;
                cmbAnimalTypeD2.IsEnabled = false;

                // The third top category item enables meat/butchery and defaults to meat; any
                // other item forces no part type.
                if (cmbAnimalTypeM.SelectedIndex == 2)
                {
                    radOptNull.IsEnabled = false;
                    radOptMeat.IsChecked = true;
                    radOptMeat.IsEnabled = true;
                    radOptButch.IsEnabled = true;
                }
                else
                {
                    radOptNull.IsChecked = true;
                    radOptMeat.IsEnabled = false;
                    radOptButch.IsEnabled = false;
                }

            }

        }

        /* ==============================================
        * animal_category테이블에서 계층구조 콤보박스 표시
        * ===============================================*/
        private void cmbAnimalTypeM_DropDownClosed(object sender, EventArgs e)
        {
            // The part-type row is hidden on every call; radOptCow_Checked is what shows it again.
            dPAniamlType3.Visibility = Visibility.Hidden;

            // Index 0 counts as no category. Both lower levels are emptied and locked, part type
            // is forced to none, and the processing and place combos are locked at their first
            // item.
            if (cmbAnimalTypeM.SelectedIndex == 0)
            {
                cmbAnimalTypeD1.ItemsSource = null;
                cmbAnimalTypeD2.ItemsSource = null;
                cmbAnimalTypeD1.IsEnabled = false;
                cmbAnimalTypeD2.IsEnabled = false;
                radOptNull.IsChecked = true;
                radOptMeat.IsEnabled = false;
                radOptButch.IsEnabled = false;

                cmbintype_nm.SelectedIndex = 0;
                cmbintype_nm.IsEnabled = false;
                cmbinplace_nm.SelectedIndex = 0;
                cmbinplace_nm.IsEnabled = false;
                cmboutplace_nm.IsEnabled = false;
                cmboutplace_nm.SelectedIndex = 0;

                dck_butchery.Visibility = Visibility.Collapsed;
                dck_process.Visibility = Visibility.Collapsed;
            }
            else
            {
                cmbAnimalTypeD1.IsEnabled = false;
                cmbAnimalTypeD1.ItemsSource = null;

                // Top item 2 allows meat or butchery and shows the grade and butchery rows. Its
                // lists use filter "1", the same filter radOptPig_Checked uses.
                if (cmbAnimalTypeM.SelectedIndex == 2)
                {
                    radOptNull.IsEnabled = false;
                    radOptMeat.IsChecked = true;
                    radOptMeat.IsEnabled = true;
                    radOptButch.IsEnabled = true;

                    dck_GradeCd.Visibility = Visibility.Visible;

                    dck_GradeCd.Visibility = Visibility.Visible;
                    // This category forces the return combo to its second item.
                    cmbReturn_Yn.SelectedIndex = 1;
                    dck_butchery.Visibility = Visibility.Visible;
                    dck_process.Visibility = Visibility.Collapsed;

                    dck_GradeCd.Visibility = Visibility.Visible;


                    cmbintype_nm.IsEnabled = true;
                    cmbinplace_nm.IsEnabled = true;
                    cmboutplace_nm.IsEnabled = true;

                    if (BizType == BizMode.BUY)
                    {
                        // Here the second argument is 0, where most other fills of these lists
                        // pass -1.
                        FillComboBoxUtil.Fill(cmbintype_nm, AnimalTraceBuyTable.GetFillComboBoxData("type_nm", 0, 0, ""), FillComboBoxUtil.TopItemType.NONE);
                        dck_Intype_nm.Visibility = Visibility.Visible;
                        FillComboBoxUtil.Fill(cmbinplace_nm, AnimalTraceBuyTable.GetFillComboBoxData("place_nm", 0, 0, "1"), FillComboBoxUtil.TopItemType.NONE);
                        InPlace_nm.Visibility = Visibility.Visible;
                    }
                    else if (BizType == BizMode.SALE)
                    {
                        FillComboBoxUtil.Fill(cmboutplace_nm, AnimalTraceBuyTable.GetFillComboBoxData("place_nm", 0, 0, "1"), FillComboBoxUtil.TopItemType.NONE);
                        OutPlace_nm.Visibility = Visibility.Visible;
                    }

                    FillComboBoxUtil.Fill(cmbAnimalLotType, AnimalTraceBuyTable.GetFillComboBoxData("lot_type", 0, 0, "1"), FillComboBoxUtil.TopItemType.NONE);
                }
                else
                {
                    // Other top categories use filter "0", as radOptCattle_Checked does. They
                    // reset the grade to its first item and hide the butchery and processing rows.
                    radOptNull.IsChecked = true;
                    radOptMeat.IsEnabled = false;
                    radOptButch.IsEnabled = false;
                    dck_GradeCd.Visibility = Visibility.Collapsed;
                    cmbGrade_Cd.SelectedIndex = 0;

                    dck_butchery.Visibility = Visibility.Collapsed;
                    dck_Intype_nm.Visibility = Visibility.Collapsed;

                    /* ==============================================
                    * (코드표) animal_trace_option 테이블 콤보박스--시작
                    * animal_trace_option
                    * ===============================================*/
                    cmbintype_nm.SelectedIndex = 0;
                    cmbintype_nm.IsEnabled = false;
                    cmbinplace_nm.IsEnabled = true;
                    cmbinplace_nm.ItemsSource = null;
                    cmboutplace_nm.IsEnabled = true;
                    if (BizType == BizMode.BUY)
                    {
                        FillComboBoxUtil.Fill(cmbintype_nm, AnimalTraceBuyTable.GetFillComboBoxData("type_nm", -1, 0, ""), FillComboBoxUtil.TopItemType.NONE);
                        dck_Intype_nm.Visibility = Visibility.Collapsed;
                        FillComboBoxUtil.Fill(cmbinplace_nm, AnimalTraceBuyTable.GetFillComboBoxData("place_nm", 0, 0, "0"), FillComboBoxUtil.TopItemType.NONE);
                    }
                    else if (BizType == BizMode.SALE)
                    {
                        FillComboBoxUtil.Fill(cmboutplace_nm, AnimalTraceBuyTable.GetFillComboBoxData("place_nm", 0, 0, "0"), FillComboBoxUtil.TopItemType.NONE);
                        // On a sale the process-number row appears only in this branch.
                        dck_process.Visibility = Visibility.Visible;
                    }
                    FillComboBoxUtil.Fill(cmbAnimalLotType, AnimalTraceBuyTable.GetFillComboBoxData("lot_type", 0, 0, "0"), FillComboBoxUtil.TopItemType.NONE);
                    /* ==============================================
                     * (코드표) animal_trace_option 테이블 콤보박스--끝
                     * ===============================================*/
                }

                // The middle category list is refilled last for the chosen top category; the
                // detail list stays empty until a middle category is chosen.
                FillComboBoxUtil.Fill(cmbAnimalTypeD1, AnimalTraceBuyTable.GetFillComboBoxData_AnimalCategory(1, cmbAnimalTypeM.SelectedValue, false), FillComboBoxUtil.TopItemType.NONE);
            }
        }

        private void cmbReturn_Yn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void cmbGrade_Cd_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void cmbAnimalLotType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Keeps total weight equal to quantity times unit weight, e.g. 3 × 2.5 = 7.5. It skips
        /// while controls are still null during load or while either box is empty; non-numeric text
        /// makes double.Parse throw.
        /// </summary>
        private void txtWeight_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtTotWeight == null) return;
            if (txtQty == null || txtQty.Text == "") { return; }
            if (txtWeight == null || txtWeight.Text == "") { return; }

            double qty = double.Parse(txtQty.Text);
            double weight = double.Parse(txtWeight.Text);
            double totWeight = qty * weight;
            // The product uses the default ToString, so 3 × 2.5 shows as 7.5 in the current
            // culture's format.
            txtTotWeight.Text = totWeight.ToString();
        }

        /// <summary>
        /// Index 0 shows the trace-number box and index 1 the lot-number box; other indexes leave
        /// the visibility as it was.
        /// </summary>
        private void cmbAnimalLotType_DropDownClosed(object sender, EventArgs e)
        {

            if (cmbAnimalLotType.SelectedIndex == 0)
            {
                dpAnimalNo.Visibility = Visibility.Visible;
                dpLotNo.Visibility = Visibility.Collapsed;
            }
            else if (cmbAnimalLotType.SelectedIndex == 1)
            {
                dpLotNo.Visibility = Visibility.Visible;
                dpAnimalNo.Visibility = Visibility.Collapsed;
            }

        }

        private void cmbEnterUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Swaps the finder parameters when the PC setting no longer matches the current type; the
        /// type is recognized by its ToString name.
        /// </summary>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // The default ToString of a nested class gives "Namespace.Outer+Inner", and these
                // strings compare against that form.
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    // Parameters swapped here leave IsAllowAddNew and IsAllowProdAddNew at their
                    // defaults, unlike the setup in InitControls.
                    var FBparms = new ProductDalvazoFindWindow.Params("");
                    FBparms.IsAllowMultiSelect = false;
                    FBparms.IsShowBoxData = false;
                    FBparms.IsShowSetData = false;
                    FBparms.IsMultiQtyView = false;
                    fbProduct.Parms = FBparms;
                }
            }
            else
            {
                if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {

                    if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                    {
                        var FBparms = new ProductFindWindow.Params("");
                        FBparms.IsAllowMultiSelect = false;
                        FBparms.IsShowBoxData = false;
                        FBparms.IsShowSetData = false;
                        FBparms.IsMultiQtyView = false;
                        fbProduct.Parms = FBparms;
                    }
                }
                else
                {
                    if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                    {
                        var FBparms = new ProductInformalFindWindow.Params("");
                        FBparms.IsAllowMultiSelect = false;
                        FBparms.IsShowBoxData = false;
                        FBparms.IsShowSetData = false;
                        FBparms.IsMultiQtyView = false;
                        fbProduct.Parms = FBparms;
                    }
                }
            }
        }

        /// <summary>
        /// A finder result with an empty code is ignored; otherwise the product is reloaded.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            if ((sender as UserControls.FindBox).Code != null)
            {
                // pcode is replaced before the empty test, so an empty pick clears pcode and
                // stops.
                pcode = (sender as UserControls.FindBox).Code;

                if (pcode == string.Empty)
                {
                    return;
                }

                // LoadProduct switches the window to ADDNEW and reloads the kind and lists for the
                // new product.
                LoadProduct();
            }
        }


        /// <summary>
        /// Loads the chosen product and requires its livestock data. A missing product, part type
        /// "0" or missing category codes send the user to the product editor and reload; declining
        /// or cancelling closes the dialog with false.
        /// </summary>
        private void LoadProduct()
        {
            string sql = string.Empty;

            // The query reads product_m with its category chain: part_cd is the product's own
            // category, parent_code2 its parent and parent_code1 the top level.
            sql = @" SELECT pm.CODE, pm.name, pm.norm, pm.prod_wt, pm.part_type, animal_code as part_cd , ac2.code AS parent_code2, ac2.parent_code AS parent_code1, 
                            pm.animal_type
                    FROM product_m AS pm LEFT JOIN animal_category AS ac ON pm.animal_code = ac.code LEFT JOIN animal_category AS ac2 ON ac.parent_code = ac2.code ";

            // Single quotes are doubled because pcode is placed inside a quoted SQL literal.
            sql += string.Format(" WHERE pm.code ='{0}' ", (pcode ?? string.Empty).Replace("'", "''"));

            DataTable dt = GVar.Db.GetDataTable(sql, true);

            if (dt.Rows.Count < 1)
            {
                // This editor opens with code "0" and with this window's owner as its owner,
                // unlike the two editors below.
                if (new ProductSaveWindow(SaveMode.EDIT) { Code = "0", Owner = this.Owner }.ShowDialog() != true)
                {
                    this.DialogResult = false;
                    return;
                }
                else
                {
                    // After the editor the same query is repeated; pcode is unchanged, so an
                    // editor that created a different code still leaves dt empty here.
                    dt = GVar.Db.GetDataTable(sql, true);
                }
            }

            if (dt.Rows[0]["part_type"].ToString() == "0")
            {
                if (MsgBox.ShowYesNo("품목정보의 축산물 정보를 등록해야합니다. \n 축산물정보를 등록하시겠습니까?", "품목등록", true) == MessageBoxResult.No)
                {
                    this.DialogResult = false;
                    return;
                }
                else
                {
                    // The editor opens on this product's code. When it is accepted, the same query
                    // is read again.
                    if (new ProductSaveWindow(SaveMode.EDIT) { Code = dt.Rows[0]["code"].ToString(), Owner = this }.ShowDialog() != true)
                    {
                        this.DialogResult = false;
                        return;
                    }
                    else
                    {
                        dt = GVar.Db.GetDataTable(sql, true);
                    }

                }
            }

            // All three category codes must be present. Any empty one asks whether to edit the
            // product and closes the dialog on No.
            if (dt.Rows[0]["part_cd"].ToString() == string.Empty || dt.Rows[0]["parent_code1"].ToString() == string.Empty || dt.Rows[0]["parent_code2"].ToString() == string.Empty)
            {
                if (MsgBox.ShowYesNo("품목정보의 부위코드를 등록해야합니다. \n 부위코드를 등록하시겠습니까?", "품목등록", true) == MessageBoxResult.No)
                {
                    this.DialogResult = false;
                    return;
                }
                else
                {
                    if (new ProductSaveWindow(SaveMode.EDIT) { Code = dt.Rows[0]["code"].ToString(), Owner = this }.ShowDialog() != true)
                    {
                        this.DialogResult = false;
                        return;
                    }
                    else
                    {
                        dt = GVar.Db.GetDataTable(sql, true);
                    }

                }
            }


            // Choosing a product always turns this window into an insert.
            m_saveMode = SaveMode.ADDNEW;

            txtPnorm.Text = dt.Rows[0]["norm"].ToString();
            // Same weight rule as RefreshData: a "0" product weight shows as "1".
            if (dt.Rows[0]["prod_wt"].ToString() != "0")
            {
                txtWeight.Text = dt.Rows[0]["prod_wt"].ToString();
            }
            else
            {
                txtWeight.Text = "1";
            }


            // Product fields are written straight into the row, not through ChangedAssign.
            m_dtTable.Rows[0]["code"] = dt.Rows[0]["code"].ToString();
            m_dtTable.Rows[0]["pnorm"] = dt.Rows[0]["norm"].ToString();
            m_dtTable.Rows[0]["pname"] = dt.Rows[0]["name"].ToString();
            txtPname.Text = dt.Rows[0]["name"].ToString();

            m_dtTable.Rows[0]["part_type"] = dt.Rows[0]["part_type"].ToString();
            m_dtTable.Rows[0]["part_cd"] = dt.Rows[0]["part_cd"].ToString();
            m_dtTable.Rows[0]["parent_code1"] = dt.Rows[0]["parent_code1"].ToString();
            m_dtTable.Rows[0]["parent_code2"] = dt.Rows[0]["parent_code2"].ToString();
            m_dtTable.Rows[0]["animal_type"] = dt.Rows[0]["animal_type"].ToString();
            // "animal" is given the product's animal_type as well, overwriting the constant the
            // loader put there.
            m_dtTable.Rows[0]["animal"] = dt.Rows[0]["animal_type"].ToString();

            // Reads product_m again by the new pcode and checks the radio for the new kind. A
            // result of 0 stops here, leaving the combos unchanged.
            animal_type = GetAnimalType();

            if (animal_type == 0)
                return;

            // Fills the lists for the new kind, reading the row's animal_type that was set just
            // above.
            InitComboBox();

            var partType = String.IsNullOrEmpty(dt.Rows[0]["part_type"].ToString()) ? "0" : dt.Rows[0]["part_type"].ToString();
            switch (partType)
            {
                case "0":
                    radOptNull.IsChecked = true;
                    break;
                case "T":
                    radOptMeat.IsChecked = true;
                    break;
                case "P":
                    radOptButch.IsChecked = true;
                    break;
            }


            // Same top-down category selection as RefreshData, using the product's codes instead
            // of the loaded row's.
            if (dt.Rows[0]["part_cd"] == DBNull.Value || dt.Rows[0]["part_cd"].ToString() == "0")
            {
                cmbAnimalTypeM.SelectedValue = -1;
                cmbAnimalTypeM_DropDownClosed(this, null);
            }
            else
            {
                cmbAnimalTypeM.SelectedValue = int.Parse(dt.Rows[0]["parent_code1"].ToString());
                cmbAnimalTypeM_DropDownClosed(this, null);
                cmbAnimalTypeD1.SelectedValue = int.Parse(dt.Rows[0]["parent_code2"].ToString());
                cmbAnimalTypeD1_DropDownClosed(this, null);
                cmbAnimalTypeD2.SelectedValue = int.Parse((String.IsNullOrEmpty(dt.Rows[0]["part_cd"].ToString()) ? "0" : dt.Rows[0]["part_cd"].ToString()));
            }
        }


        /// <summary>
        /// Sets the kind from the category's cate1_name text; names outside the four listed leave
        /// animal_type unchanged. Rows[0] is read without a row-count check.
        /// </summary>
        private void LoadAnimalCategory()
        {
            string sql = string.Empty;

            // The inner query yields the product's category code only when it is not null; with no
            // match the outer query returns no rows. && is MySQL's logical AND.
            sql = " SELECT cate1_name FROM animal_category WHERE CODE = (SELECT animal_code from product_m WHERE code =" + ToSqlNumber(pcode) + "  && animal_code IS NOT null) ";

            DataTable dt = GVar.Db.GetDataTable(sql, true);

            if (dt.Rows[0]["cate1_name"].ToString() == "소")
            {
                radOptCow.IsChecked = true;
                animal_type = 1;
            }
            else if (dt.Rows[0]["cate1_name"].ToString() == "돼지")
            {
                radOptPig.IsChecked = true;
                animal_type = 2;
            }
            else if (dt.Rows[0]["cate1_name"].ToString() == "닭&오리")
            {
                radOptChickenDuck.IsChecked = true;
                animal_type = 3;
            }
            else if (dt.Rows[0]["cate1_name"].ToString() == "계란")
            {
                radOptEgg.IsChecked = true;
                animal_type = 4;
            }
        }

        /// <summary>
        /// Copies the customer's name, number, owner, phone and address into the row, then prepares
        /// kind-specific lists. The lists are skipped when there is no trace record yet and the
        /// customer's animal_type is "0".
        /// </summary>
        private void LoadCustomers()
        {
            int Int_No_Exist = 0;
            int Int_No_Exist_1 = -1;
            string animal_type_form = string.Empty;
            string customerSql = string.Empty;

            customerSql = @" SELECT C.code, C.comp_name, C.ceo_name, C.telno , C.addr_m, C.comp_sn , C.type_nm, C.place_nm, C.animal_type 
                    , C.place_nm2, C.farm_check, C.farm_no, C.auth_no 
                    FROM customers AS C ";

            // Ccode goes through ToSqlNumber, so a non-numeric code leaves the condition without a
            // value.
            customerSql += string.Format(" WHERE C.CODE = {0} ", ToSqlNumber(Ccode));

            DataTable customerTable = GVar.Db.GetDataTable(customerSql, true);

            // customerTable.Rows[0] is read without a row-count check.
            m_dtTable.Rows[0]["corp_nm"] = customerTable.Rows[0]["comp_name"].ToString();
            m_dtTable.Rows[0]["corp_no"] = customerTable.Rows[0]["comp_sn"].ToString();
            m_dtTable.Rows[0]["corp_owner_nm"] = customerTable.Rows[0]["ceo_name"].ToString();
            m_dtTable.Rows[0]["corp_tel"] = customerTable.Rows[0]["telno"].ToString();
            m_dtTable.Rows[0]["corp_Addr"] = customerTable.Rows[0]["addr_m"].ToString();

            if (m_dtTable.Rows[0]["midx"].ToString() != string.Empty)
            {
                // An existing trace record (midx set) takes its filter from the row's own
                // animal_type; otherwise it comes from the customer's, both minus one.
                animal_type_form = (Int32.Parse(m_dtTable.Rows[0]["animal_type"].ToString()) - 1).ToString();
            }
            else
            {
                if (customerTable.Rows[0]["animal_type"].ToString() != "0")
                {
                    animal_type_form = (Int32.Parse(customerTable.Rows[0]["animal_type"].ToString()) - 1).ToString();
                }
                else
                {
                    return;
                }
            }

            // The switch uses the animal_type field from GetAnimalType, while animal_type_form
            // comes from the row or the customer. Kinds 5 and 6 match no case.
            switch (animal_type)
            {
                case 1:
                    {
                        // Cattle copies the customer's processing and place names into the row.
                        // RefreshData, which runs after this in ADDNEW, then picks the combo items
                        // from them.
                        m_dtTable.Rows[0]["type_nm"] = customerTable.Rows[0]["type_nm"].ToString();
                        m_dtTable.Rows[0]["place_nm"] = customerTable.Rows[0]["place_nm"].ToString();

                        radOptCattle.IsChecked = true;
                        cmbintype_nm.SelectedIndex = 0;
                        dck_Intype_nm.Visibility = Visibility.Collapsed;

                        FillComboBoxUtil.Fill(cmbAnimalLotType, AnimalTraceBuyTable.GetFillComboBoxData("lot_type", 0, Int_No_Exist, animal_type_form), FillComboBoxUtil.TopItemType.NONE);
                        if (BizType == BizMode.BUY)
                        {
                            OutPlace_nm.Visibility = Visibility.Collapsed;
                            FillComboBoxUtil.Fill(cmbinplace_nm, AnimalTraceBuyTable.GetFillComboBoxData("place_nm", Int_No_Exist_1, Int_No_Exist, animal_type_form), FillComboBoxUtil.TopItemType.NONE);

                        }
                        else if (BizType == BizMode.SALE)
                        {
                            InPlace_nm.Visibility = Visibility.Collapsed;
                            FillComboBoxUtil.Fill(cmboutplace_nm, AnimalTraceBuyTable.GetFillComboBoxData("place_nm", Int_No_Exist_1, Int_No_Exist, animal_type_form), FillComboBoxUtil.TopItemType.NONE);
                        }
                        break;
                    }
                case 2:
                    {

                        radOptPig.IsChecked = true;
                        FillComboBoxUtil.Fill(cmbAnimalLotType, AnimalTraceBuyTable.GetFillComboBoxData("lot_type", 0, Int_No_Exist, animal_type_form), FillComboBoxUtil.TopItemType.NONE);
                        if (BizType == BizMode.BUY)
                        {
                            dck_Intype_nm.Visibility = Visibility.Visible;
                            OutPlace_nm.Visibility = Visibility.Collapsed;
                            FillComboBoxUtil.Fill(cmbintype_nm, AnimalTraceBuyTable.GetFillComboBoxData("type_nm", Int_No_Exist_1, 0, ""), FillComboBoxUtil.TopItemType.NONE);
                            FillComboBoxUtil.Fill(cmbinplace_nm, AnimalTraceBuyTable.GetFillComboBoxData("place_nm", Int_No_Exist_1, Int_No_Exist, animal_type_form), FillComboBoxUtil.TopItemType.NONE);
                        }
                        else if (BizType == BizMode.SALE)
                        {
                            dck_Intype_nm.Visibility = Visibility.Collapsed;
                            InPlace_nm.Visibility = Visibility.Collapsed;
                            FillComboBoxUtil.Fill(cmboutplace_nm, AnimalTraceBuyTable.GetFillComboBoxData("place_nm", Int_No_Exist_1, Int_No_Exist, animal_type_form), FillComboBoxUtil.TopItemType.NONE);
                        }
                        break;
                    }
                case 3:
                case 4:
                    {
                        // Chicken/duck and egg lists use 1 as the third argument instead of 0.
                        Int_No_Exist = 1;

                        if (animal_type == 3)
                        {
                            radOptChickenDuck.IsChecked = true;
                            // The caller's trace number goes straight into the box for this kind.
                            txtChickenAnimal_No.Text = AnimalNo;
                        }
                        else
                        {
                            radOptEgg.IsChecked = true;
                            txtEggAnimalNo.Text = AnimalNo;
                        }

                        /* ==============================================
                        * (코드표) animal_trace_option 테이블 콤보박스--시작
                        * animal_trace_option
                        * ===============================================*/
                        if (BizType == BizMode.BUY)
                        {
                            dpType_Nm.Visibility = Visibility.Visible;
                            FillComboBoxUtil.Fill(cmbType_Nm, AnimalTraceBuyTable.GetFillComboBoxData("type_nm", Int_No_Exist_1, 0, ""), FillComboBoxUtil.TopItemType.NONE);
                            /* ==============================================
                             * (코드표) animal_trace_option 테이블 콤보박스--끝
                             * ===============================================*/
                        }
                        else if (BizType == BizMode.SALE)
                        {
                            dpType_Nm.Visibility = Visibility.Collapsed;
                        }

                        FillComboBoxUtil.Fill(cmbPlace_nm, AnimalTraceBuyTable.GetFillComboBoxData("place_nm(chicken)", Int_No_Exist_1, Int_No_Exist, ""), FillComboBoxUtil.TopItemType.NONE);
                        FillComboBoxUtil.Fill(cmbCorp_Type, AnimalTraceBuyTable.GetFillComboBoxData("corp_type", Int_No_Exist_1, Int_No_Exist, ""), FillComboBoxUtil.TopItemType.NONE);
                        FillComboBoxUtil.Fill(cmbFarm_Yn, AnimalTraceBuyTable.GetFillComboBoxData("farm_yn", Int_No_Exist_1, Int_No_Exist, ""), FillComboBoxUtil.TopItemType.NONE);


                        // Farm, auth and place data are copied from the customer into the row for
                        // RefreshData to display.
                        m_dtTable.Rows[0]["place_nm2"] = customerTable.Rows[0]["place_nm2"].ToString();
                        m_dtTable.Rows[0]["farm_check"] = customerTable.Rows[0]["farm_check"].ToString();
                        m_dtTable.Rows[0]["farm_no"] = customerTable.Rows[0]["farm_no"].ToString();
                        m_dtTable.Rows[0]["auth_no"] = customerTable.Rows[0]["auth_no"].ToString();
                        break;
                    }
            }
        }


        private void chkShowProductCustomer_Click(object sender, RoutedEventArgs e)
        {
            // Checked hides the category rows and customer box; unchecking shows them again except
            // the part-type row, which the animal handlers control.
            if (chkShowProductCustomer.IsChecked == true)
            {
                dPAnimalType.Visibility = Visibility.Collapsed;
                dPAnimalType2.Visibility = Visibility.Collapsed;
                dPAniamlType3.Visibility = Visibility.Collapsed;
                gBCustomers.Visibility = Visibility.Collapsed;
            }
            else if (chkShowProductCustomer.IsChecked == false)
            {
                dPAnimalType.Visibility = Visibility.Visible;
                dPAnimalType2.Visibility = Visibility.Visible;
                gBCustomers.Visibility = Visibility.Visible;
            }
        }

        private void radOptMeat_Checked(object sender, RoutedEventArgs e)
        {
            // Meat selects the highlighted label image, butchery the default one.
            img_butchery.Source = new BitmapImage(new Uri(@"/Images/라벨_강조.png", UriKind.Relative));
        }

        private void radOptButch_Checked(object sender, RoutedEventArgs e)
        {
            img_butchery.Source = new BitmapImage(new Uri(@"/Images/라벨_기본.png", UriKind.Relative));
        }

        /// <summary>
        /// Enter on the product box raises a Click event on it so the finder opens; a null event,
        /// as sent from Window_Loaded, does nothing.
        /// </summary>
        private void fbProduct_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e == null) return;

            if (e.Key == Key.Return)
            {
                fbProduct.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            }

        }

        /// <summary>
        /// The part-type row follows the hide checkbox: it is hidden when the box is checked and
        /// shown otherwise.
        /// </summary>
        private void radOptCow_Checked(object sender, RoutedEventArgs e)
        {
            if (chkShowProductCustomer.IsChecked == true)
            {
                dPAniamlType3.Visibility = Visibility.Collapsed;
            }
            else
            {
                dPAniamlType3.Visibility = Visibility.Visible;
            }
            // Only the place row for the current side is shown. The other row is not hidden here.
            if (BizType == BizMode.BUY)
            {
                InPlace_nm.Visibility = Visibility.Visible;
            }
            else
            {
                OutPlace_nm.Visibility = Visibility.Visible;
            }

            gbAnimal_Info.Visibility = Visibility.Visible;
            gbChickenDugInfo.Visibility = Visibility.Collapsed;
            gbEggInfo.Visibility = Visibility.Collapsed;

            dp_auth_no.Visibility = Visibility.Collapsed;
            dp_farm_id_no.Visibility = Visibility.Collapsed;
            dp_Farm_Yn.Visibility = Visibility.Collapsed;
            dpCorp_Type.Visibility = Visibility.Collapsed;
            dp_Place_nm.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the chicken/duck info, auth number, corp type and place rows. Hides the cattle,
        /// egg and imported groups and the farm fields.
        /// </summary>
        private void radOptChickenDuck_Checked(object sender, RoutedEventArgs e)
        {
            InPlace_nm.Visibility = Visibility.Collapsed;
            OutPlace_nm.Visibility = Visibility.Collapsed;
            dPAniamlType3.Visibility = Visibility.Collapsed;

            gbAnimal_Info.Visibility = Visibility.Collapsed;
            gbEggInfo.Visibility = Visibility.Collapsed;
            gbChickenDugInfo.Visibility = Visibility.Visible;

            dp_auth_no.Visibility = Visibility.Visible;
            dp_farm_id_no.Visibility = Visibility.Collapsed;
            dp_Farm_Yn.Visibility = Visibility.Collapsed;

            dpCorp_Type.Visibility = Visibility.Visible;
            dp_Place_nm.Visibility = Visibility.Visible;
            dPAniamlType3.Visibility = Visibility.Collapsed;
            gbIncomeCattleInfo.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Eggs show the farm id, auth and farm-type rows but hide the corp type and place rows.
        /// </summary>
        private void radOptEgg_Checked(object sender, RoutedEventArgs e)
        {
            InPlace_nm.Visibility = Visibility.Collapsed;
            OutPlace_nm.Visibility = Visibility.Collapsed;
            dPAniamlType3.Visibility = Visibility.Collapsed;
            gbAnimal_Info.Visibility = Visibility.Collapsed;
            gbChickenDugInfo.Visibility = Visibility.Collapsed;
            gbEggInfo.Visibility = Visibility.Visible;

            dp_farm_id_no.Visibility = Visibility.Visible;
            dp_auth_no.Visibility = Visibility.Visible;
            dp_Farm_Yn.Visibility = Visibility.Visible;

            dpCorp_Type.Visibility = Visibility.Collapsed;
            dp_Place_nm.Visibility = Visibility.Collapsed;

            gbIncomeCattleInfo.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 문자 길이제한
        /// </summary>
        /// <param name="_title">필드이름</param>
        /// <param name="_field">필드명</param>
        /// <param name="_dtRow">DataRow형</param>
        /// <param name="_maxlength">최대길이</param> 
        /// <returns></returns>
        protected bool IsValidCaseMaxLength(string _title, string _field, DataRow _dtRow, int _maxlength)
        {
            // Null or empty passes. Length is counted in UTF-16 characters, so a 13-character
            // trace number fails a limit of 12.
            if (_dtRow[_field] == DBNull.Value || _dtRow[_field].ToString() == string.Empty) return true;

            int len = _dtRow[_field].ToString().Length;
            if (len > _maxlength)
            {
                // The message comes from a resource format that takes the title, the limit and the
                // actual length.
                LastInvalidErrMessage = string.Format(Properties.Resources.Str03963, _title, _maxlength, len);
                LastInvalidErrField = _field;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the product's kind (1 cow, 2 pig, 3 chicken/duck, 4 egg, 5 imported cattle,
        /// anything else imported pig), checks the matching top radio button and runs its handler.
        /// An empty or "0" kind shows a message and returns 0, which closes the caller.
        /// </summary>
        private int GetAnimalType()
        {
            int animalType = 0;

            string sql = string.Empty;
            // GetDataRow's result is used without a null check, so a product code with no row
            // fails here.
            sql = @"SELECT animal_type FROM product_m WHERE CODE =" + ToSqlNumber(pcode);


            DataRow productRow = GVar.Db.GetDataRow(sql);

            if (productRow["animal_type"].ToString() == string.Empty || productRow["animal_type"].ToString() == "0")
            {
                MessageBox.Show("등록되지 않은 축산물입니다.");
                animalType = 0;
                return animalType;
            }
            else if (productRow["animal_type"].ToString() == "1")
            {
                animalType = 1;
                // Each branch unchecks the other five radios and calls the kind's Checked handler
                // directly. This applies the layout even when the radio was already checked, since
                // that raises no Checked event.
                radOptEgg.IsChecked = false;
                radOptChickenDuck.IsChecked = false;
                radOptCow.IsChecked = true;
                radOptPig.IsChecked = false;
                radOpt_Income_Cattle.IsChecked = false;
                radOpt_Income_Pig.IsChecked = false;

                radOptCattle_Checked(this, null);
            }
            else if (productRow["animal_type"].ToString() == "2")
            {
                animalType = 2;
                radOptEgg.IsChecked = false;
                radOptChickenDuck.IsChecked = false;
                radOptCow.IsChecked = false;
                radOptPig.IsChecked = true;
                radOpt_Income_Cattle.IsChecked = false;
                radOpt_Income_Pig.IsChecked = false;

                radOptPig_Checked(this, null);
            }
            else if (productRow["animal_type"].ToString() == "3")
            {
                animalType = 3;
                radOptCow.IsChecked = false;
                radOptEgg.IsChecked = false;
                radOptChickenDuck.IsChecked = true;
                radOptPig.IsChecked = false;
                radOpt_Income_Cattle.IsChecked = false;
                radOpt_Income_Pig.IsChecked = false;

                radOptChickenDuck_Checked(this, null);
            }
            else if (productRow["animal_type"].ToString() == "4")
            {
                animalType = 4;
                radOptChickenDuck.IsChecked = false;
                radOptCow.IsChecked = false;
                radOptEgg.IsChecked = true;
                radOptPig.IsChecked = false;
                radOpt_Income_Cattle.IsChecked = false;
                radOpt_Income_Pig.IsChecked = false;

                radOptEgg_Checked(this, null);
            }
            else if (productRow["animal_type"].ToString() == "5") // 소수입축산물
            {
                animalType = 5;
                radOptChickenDuck.IsChecked = false;
                radOptCow.IsChecked = false;
                radOptEgg.IsChecked = false;
                radOptPig.IsChecked = false;
                radOpt_Income_Cattle.IsChecked = true;
                radOpt_Income_Pig.IsChecked = false;

                radOpt_Income_Cattle_Checked(this, null);
            }
            else // 돼지수입축산물
            {
                // Any value other than the five above, including non-numeric text, becomes kind 6.
                animalType = 6;
                radOptChickenDuck.IsChecked = false;
                radOptCow.IsChecked = false;
                radOptEgg.IsChecked = false;
                radOptPig.IsChecked = false;
                radOpt_Income_Cattle.IsChecked = false;
                radOpt_Income_Pig.IsChecked = true;

                radOpt_Income_Pig_Checked(this, null);
            }

            return animalType;
        }

        private void cmbdel_way_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void cmbdel_way_DropDownClosed(object sender, EventArgs e)
        {
            // Only the second transport item shows the note fields; other indexes leave them as
            // they are.
            if (cmbdel_way.SelectedIndex == 0)
            {
                dpDel_ect.Visibility = Visibility.Collapsed;
                txtDel_ect.Visibility = Visibility.Collapsed;
            }
            else if (cmbdel_way.SelectedIndex == 1)
            {
                dpDel_ect.Visibility = Visibility.Visible;
                txtDel_ect.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Both imported kinds show only the imported group and hide every other kind-specific row.
        /// </summary>
        private void radOpt_Income_Cattle_Checked(object sender, RoutedEventArgs e)
        {
            InPlace_nm.Visibility = Visibility.Collapsed;
            OutPlace_nm.Visibility = Visibility.Collapsed;
            dPAniamlType3.Visibility = Visibility.Collapsed;

            gbAnimal_Info.Visibility = Visibility.Collapsed;
            gbChickenDugInfo.Visibility = Visibility.Collapsed;
            gbEggInfo.Visibility = Visibility.Collapsed;

            dp_farm_id_no.Visibility = Visibility.Collapsed;
            dp_auth_no.Visibility = Visibility.Collapsed;
            dp_Farm_Yn.Visibility = Visibility.Collapsed;
            dpCorp_Type.Visibility = Visibility.Collapsed;
            dp_Place_nm.Visibility = Visibility.Collapsed;

            gbIncomeCattleInfo.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Same layout as imported cattle; the difference shows only in which save path AssignData
        /// takes.
        /// </summary>
        private void radOpt_Income_Pig_Checked(object sender, RoutedEventArgs e)
        {
            InPlace_nm.Visibility = Visibility.Collapsed;
            OutPlace_nm.Visibility = Visibility.Collapsed;
            dPAniamlType3.Visibility = Visibility.Collapsed;

            gbAnimal_Info.Visibility = Visibility.Collapsed;
            gbChickenDugInfo.Visibility = Visibility.Collapsed;
            gbEggInfo.Visibility = Visibility.Collapsed;

            dp_farm_id_no.Visibility = Visibility.Collapsed;
            dp_auth_no.Visibility = Visibility.Collapsed;
            dp_Farm_Yn.Visibility = Visibility.Collapsed;
            dpCorp_Type.Visibility = Visibility.Collapsed;
            dp_Place_nm.Visibility = Visibility.Collapsed;

            gbIncomeCattleInfo.Visibility = Visibility.Visible;
        }


        /// <summary>
        /// No control is wired to this handler; the egg boxes use the TryParse handlers below.
        /// </summary>
        private void txtKing_Egg_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtKing_Egg.Text == string.Empty)
            {
                txtKing_Egg.Text = "0";
            }
            if (txtSpecial_Egg.Text == string.Empty)
            {
                txtSpecial_Egg.Text = "0";
            }

            if (txtMiddle_Egg.Text == string.Empty)
            {
                txtMiddle_Egg.Text = "0";
            }

            if (txtBig_Egg.Text == string.Empty)
            {
                txtBig_Egg.Text = "0";
            }

            if (txtSmall_Egg.Text == string.Empty)
            {
                txtSmall_Egg.Text = "0";
            }

            if (txtEtc.Text == string.Empty)
            {
                txtEtc.Text = "0";
            }

            double eggQty = double.Parse(txtQty.Text);
            eggQty = double.Parse(txtKing_Egg.Text) + double.Parse(txtSpecial_Egg.Text) + double.Parse(txtBig_Egg.Text) + double.Parse(txtMiddle_Egg.Text) + double.Parse(txtSmall_Egg.Text) + double.Parse(txtEtc.Text);
            txtQty.Text = eggQty.ToString();
        }

        /// <summary>
        /// Each grade box keeps at most one grade: a valid integer zeroes the other five, and the
        /// quantity becomes their sum, e.g. 30 large eggs gives a quantity of 30. While zeroing,
        /// m_bIsEggChanging keeps the other handlers from zeroing this box in turn.
        /// </summary>
        private void txtKing_Egg_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            int gradeCount = 0;

            // Text that is not an integer, such as an empty box while typing, leaves the other
            // boxes and the quantity as they are.
            if (!m_bIsEggChanging && Int32.TryParse(txtKing_Egg.Text, out gradeCount))
            {
                m_bIsEggChanging = true;
                txtSpecial_Egg.Text = "0";
                txtMiddle_Egg.Text = "0";
                txtBig_Egg.Text = "0";
                txtSmall_Egg.Text = "0";
                txtEtc.Text = "0";
                m_bIsEggChanging = false;

                SetEggQty();
            }
        }

        private void txtSpecial_Egg_TextChanged(object sender, TextChangedEventArgs e)
        {
            int gradeCount = 0;

            // Same pattern as the king grade box: a valid count zeroes the five other boxes and
            // recomputes the quantity.
            if (!m_bIsEggChanging && Int32.TryParse(txtSpecial_Egg.Text, out gradeCount))
            {
                m_bIsEggChanging = true;
                txtKing_Egg.Text = "0";
                txtMiddle_Egg.Text = "0";
                txtBig_Egg.Text = "0";
                txtSmall_Egg.Text = "0";
                txtEtc.Text = "0";
                m_bIsEggChanging = false;

                SetEggQty();
            }
        }

        private void txtBig_Egg_TextChanged(object sender, TextChangedEventArgs e)
        {
            int gradeCount = 0;

            // Same pattern for the large grade; the flag stops the zeroed boxes from running their
            // own reset.
            if (!m_bIsEggChanging && Int32.TryParse(txtBig_Egg.Text, out gradeCount))
            {
                m_bIsEggChanging = true;
                txtKing_Egg.Text = "0";
                txtMiddle_Egg.Text = "0";
                txtSpecial_Egg.Text = "0";
                txtSmall_Egg.Text = "0";
                txtEtc.Text = "0";
                m_bIsEggChanging = false;

                SetEggQty();
            }
        }

        private void txtMiddle_Egg_TextChanged(object sender, TextChangedEventArgs e)
        {
            int gradeCount = 0;

            // Same pattern for the medium grade, so at most one grade box holds a non-zero count.
            if (!m_bIsEggChanging && Int32.TryParse(txtMiddle_Egg.Text, out gradeCount))
            {
                m_bIsEggChanging = true;
                txtKing_Egg.Text = "0";
                txtSpecial_Egg.Text = "0";
                txtBig_Egg.Text = "0";
                txtSmall_Egg.Text = "0";
                txtEtc.Text = "0";
                m_bIsEggChanging = false;

                SetEggQty();
            }
        }

        private void txtSmall_Egg_TextChanged(object sender, TextChangedEventArgs e)
        {
            int gradeCount = 0;

            // Same pattern for the small grade.
            if (!m_bIsEggChanging && Int32.TryParse(txtSmall_Egg.Text, out gradeCount))
            {
                m_bIsEggChanging = true;
                txtKing_Egg.Text = "0";
                txtMiddle_Egg.Text = "0";
                txtBig_Egg.Text = "0";
                txtSpecial_Egg.Text = "0";
                txtEtc.Text = "0";
                m_bIsEggChanging = false;

                SetEggQty();
            }
        }

        private void txtEtc_TextChanged(object sender, TextChangedEventArgs e)
        {
            int gradeCount = 0;

            // Same pattern for the other-grade box, which AssignData saves as etc.
            if (!m_bIsEggChanging && Int32.TryParse(txtEtc.Text, out gradeCount))
            {
                m_bIsEggChanging = true;
                txtKing_Egg.Text = "0";
                txtMiddle_Egg.Text = "0";
                txtBig_Egg.Text = "0";
                txtSmall_Egg.Text = "0";
                txtSpecial_Egg.Text = "0";
                m_bIsEggChanging = false;

                SetEggQty();
            }
        }

        /// <summary>
        /// Quantity is the sum of the six grade counts; the first parse of txtQty only makes bad
        /// text in it throw.
        /// </summary>
        public void SetEggQty()
        {
            double eggQty = double.Parse(txtQty.Text);
            eggQty = double.Parse(txtKing_Egg.Text) + double.Parse(txtSpecial_Egg.Text) + double.Parse(txtBig_Egg.Text) + double.Parse(txtMiddle_Egg.Text) + double.Parse(txtSmall_Egg.Text) + double.Parse(txtEtc.Text);
            // Writing txtQty replaces any quantity typed by hand, so the saved quantity follows
            // the grade counts.
            txtQty.Text = eggQty.ToString();
        }
    }
}

/*
 * Provides the window for adding or editing one customer record, with tabs for contacts, shop
 * data, event prices and other sections that appear only when their add-on options are on. The
 * constructor fixes the save mode, creates the table objects and shows option-dependent controls.
 * Window_Loaded then fills the controls through InitControls and loads the event-price data, and
 * it closes the window if either step fails. Window_ContentRendered checks the user's authority.
 * Window_Closing asks for confirmation while unsaved changes remain, and it saves grid layouts
 * only when the close goes ahead. Most handlers share row 0 of m_dtTable, m_saveMode and the
 * isCreated and isSuccess flags.
 */
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// 거래처 관리 입력창. 관리자를 위한 거래처 관리(추가,수정,취소) 창
    /// </summary>
    public partial class CustomersSaveWindow : Window
    {




        #region 인터넷 입금 처리 시스템
        #endregion

        #region 지정저장소 관련 필드
        /// <summary>
        /// Local folder for customer images, built from the application's base directory plus a
        /// fixed subfolder name.
        /// </summary>
        private string m_sLocalFilePath = System.AppDomain.CurrentDomain.BaseDirectory + @"\이미지파일(거래처)";             // 거래처 이미지를 저장할 로컬 폴더 경로
        #endregion

        #region 인터넷 반품 수량 처리 시스템
        #endregion



        /// <summary>
        /// Holds three download file names; every entry starts as null.
        /// </summary>
        string[] m_DownFileName = new string[3];

        #region 재조이용 LGU API Object
        #endregion


        #region 의료기기 -- Renlevik
        #endregion

        #region - 상점관리 연동
        /// <summary>
        /// 상점 코드 저장
        /// </summary>
        #endregion

        #region 매출거래처 생성창에서 대리점 정보 설정
        #endregion

        private int mGetOcode = 1;

        #region 행사가격설정




        #endregion

        #region CID DCS 옵션 (지재권)
        /// <summary>
        /// Phone number a caller can set before the window loads; Window_Loaded copies it into the
        /// mobile-number box only when the CID_DCS add-on is on and the value is not empty.
        /// </summary>
        public string m_sCIDTelNo = string.Empty;
        #endregion

        /// <summary>
        /// 재조 도면 개별화를 위한 문서관리코드 필요한 경우 재조(LGU) -> 재조(온오프라인 동시제공)으로 이동해서 등록해야 합니다.
        /// </summary>

        /// <summary>
        /// RIGHT_STORE_HOUSE_NAME이 아니라, LEFT_STORE_HOUSE_NAME을 출력해야 하는 거래처
        /// </summary>

        #region 화면

        public CustomersSaveWindow(SaveMode _saveMode = SaveMode.ADDNEW, bool _isCalledFindWindow = false)
        {
            // Must run first, because the lines below change the visibility of controls declared
            // in XAML.
            InitializeComponent();

            // The save mode decides which authority ContentRendered checks, whether the
            // event-customer tab is shown, and how the company alias is refreshed.
            m_saveMode = _saveMode;
            m_isCalledFindWindow = _isCalledFindWindow;

            // Table object for the main customer row that m_dtTable holds.
            m_dbObject = new DbObject.CustomersTable(GVar.Db);
            // Puts the comp_sn column in SkipValidations, so the customer table object leaves that
            // column out of the checks it applies.
            m_dbObject.SkipValidations = new string[] { "comp_sn" };
            // Contact and shop table objects are created whatever the options are, unlike the
            // web-link objects below.
            m_dbObject2 = new DbObject.CustomerContactTable(GVar.Db);
            m_dbObject_Shop = new DbObject.CustomerShopTable(GVar.Db);

            // Window_Closing treats a true value here as a pending change when the web-link add-on
            // is on, even if the main row is unmodified.
            m_bWebLink = false;

            // The web-link and limit table objects exist only when this add-on is on, so any code
            // that uses them must test the same option first.
            if (GVar.ConfigDB.AddonWeblink)
            {
                tbWeblink.Visibility = Visibility.Visible;
                m_dbObject_WebLink = new DbObject.CustomerLinkTable(GVar.Db);//입금
                dcp_Weblink_Pay.Visibility = Visibility.Visible;
                dcp_Weblink_Access.Visibility = Visibility.Visible;

                tbWeblink_limit.Visibility = Visibility.Visible;
                m_dbObject_WebLimit = new DbObject.CustomerLimitTable(GVar.Db);//제한
            }

            if (GVar.ConfigDB.AddonHanForYu)
            {
                dck_HanDeliveryCode.Visibility = Visibility.Visible;
                dck_HanDeliverySeq.Visibility = Visibility.Visible;
                dck_HanDeposit.Visibility= Visibility.Visible;            
            }

            // The grid configuration is keyed by the form configuration's ID, so the form
            // configuration has to be loaded first.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());


            // Unless a caller changes it before the window loads, this value is what Window_Loaded
            // passes to LoadEventDataTable.
            Code = "-1";
            m_isEditContact = false;
            addTelNo = new AddTelNo();

            // Resolves the customer-management screen's type by name and loads that screen's user
            // configuration; SetDefaultSettlementDay reads its default day from it.
            Type pType = Type.GetType("J3Main.CustomersManageUC");
            m_cfgForm2 = GMod.GetUserConfig(pType.Name);


            m_bImageFtp = false;
            // bool.Parse accepts only "True" or "False", in any letter case, and throws
            // FormatException on any other stored text; the default "False" is used when the
            // setting is absent.
            m_bImageFtp = bool.Parse(GVar.ConfigDB.GetValue("거래처이미지웹공유", "False"));

            m_modmdeq = J3Main.BaseClasses.ModRenlevik.Instance;

            addEmail1 = new AddEmail1();
            addEmail2 = new AddEmail2();

            m_dbObject_Event = new J3Main.DbObject.EventPriceTable(GVar.Db);
            // The tab for adding event customers is offered only while creating a new customer.
            if (m_saveMode == SaveMode.ADDNEW)
            {
                tbEventCustomerAdd.Visibility = Visibility.Visible;
            }
            else
            {
                tbEventCustomerAdd.Visibility = Visibility.Collapsed;
            }

            m_dbObject_Event_Cust = new DbObject.Event_X_CustomerTable(GVar.Db);
        }
        /// <summary>
        /// Lets a caller pre-fill the telephone box, for example before showing the window for a
        /// number it already has.
        /// </summary>
        public void SetTelNo(string sTelNo)
        {
            txtTelno.Text = sTelNo; 
        }
        #endregion


        #region 이벤트 처리기(Event handlers)

        /// <summary>
        /// Runs once the window is loaded; everything below depends on InitControls having filled
        /// the controls and the data tables.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls에서는 컨트롤을 초기화하는 데 필요한 데이터만 가져온다
            // 예외는 부득이한 경우 컨트롤 셋팅에서 데이터를 가져오기도 함

            if (!InitControls())
            {
                // This extra notice appears only with the Renlevik add-on; the window closes
                // whenever InitControls fails.
                if (GVar.ConfigDB.AddonRenlevik)
                {
                    MsgBox.ShowError("의료기기 옵션 사용중일 경우, 오류 메시지를 개발자에게 보여주세요.");
                }

                this.Close();
                return;
            }

            // Set only after InitControls succeeds, so a window closed because of a failed
            // initialisation skips every unsaved-change prompt and layout save in Window_Closing.
            isCreated = true;
            if (GVar.ConfigDB.AddonRenlevik)
            {
                tbRenlevik.Visibility = Visibility.Visible;
            }
            // The tab appears when the add-on is on or when the connected database user is one of
            // three fixed names.
            if (GVar.ConfigDB.AddonZalletra563Yn || GVar.Db.DbUser.Equals("testuser_a") || GVar.Db.DbUser.Equals("customer_b") || GVar.Db.DbUser.Equals("customer_c"))
            {
                tbZalletra563.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonAllalor)
            {
                chkForeign_allalor.Visibility = Visibility.Visible;
            }

            // This is the only place the store-house-place flag becomes true; the last step of
            // this method hides the store panel when it is still false.
            if (GVar.Db.DbUser == "customer_d" ||
                GVar.Db.DbUser == "customer_e")
            {
                m_bUseStoreHousePlace = true;
            }

            // Any one of the four delivery add-ons is enough to show the delivery check box.
            if (GVar.ConfigDB.AddonDeliveryCj ||         //CJ대한통운
                    GVar.ConfigDB.AddonDeliveryilogen ||    //ilogen대한통운
                    GVar.ConfigDB.AddonDeliveryObrora ||     //롯데로지스
                    GVar.ConfigDB.AddonDeliveryHanjin)     //한진 택배)
            {
                chkDeliveryCheck.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonBrinelix1937Yn || GVar.Db.DbUser=="customer_f" || GVar.Db.DbUser=="customer_g")
            {
                dpOrderTime.Visibility = Visibility.Visible;
            }


            // The window closes when the event-price table does not load.
            if (!LoadEventDataTable(Code))
            {
                this.Close();
                return;
            }


            // Runs after InitControls, so a non-empty CID number replaces any mobile number the
            // controls were loaded with.
            if (GVar.ConfigDB.AddonCID_DCS && m_sCIDTelNo.ToString() != string.Empty)
            {
                txtHpno.Text = m_sCIDTelNo; 
            }

            // Uses Contains rather than Equals, so every database user name that includes this
            // text matches.
            if (GVar.Db.DbUser.Contains("customer_h"))
            {
                ChkRecCafe24_Yn.Visibility = Visibility.Visible;
            }

            if (!m_bUseStoreHousePlace)
            {
                dpCustStore.Visibility = Visibility.Collapsed;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Adding needs INPUT authority and editing needs EDIT authority on the
            // customer-management screen; Close does not leave this method, so the Ocode block
            // below still runs after a failed check.
            if (m_saveMode == SaveMode.ADDNEW)
            {
                if (!GVar.Auth.CheckAuth("CustomersManageUC", AuthorityType.INPUT))
                    this.Close();
            }
            else
            {
                if (!GVar.Auth.CheckAuth("CustomersManageUC", AuthorityType.EDIT))
                    this.Close();
            }

            // When a positive Ocode was supplied, it selects that code and refills the store-house
            // list for it, keeping the current store-house selection when it is still present.
            if (Ocode > 0)
            {
                cmbOcode.SelectedValue = Ocode;
                FillComboBoxUtil.Fill(cmbScode, DbObject.StoreHousesTable.GetFillComboBoxData(Ocode, ""),
                                        FillComboBoxUtil.TopItemType.NONE, cmbScode.SelectedValue);
            }
        }




        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Nothing was loaded, so there is nothing to confirm or save.
            if (!isCreated)
                return;
            //인터넷입금 처리시스템인 경우에만 추가 고려해야할 사항 존재함
            if (GVar.ConfigDB.AddonWeblink)
            {
                // AssignData runs only when the dialog was not accepted, and it copies the control
                // values into row 0 before the row state is read. For example, if the user edits
                // the name and presses the close button, the row becomes Modified and the prompt
                // appears; answering No keeps the window open. If AssignData returns false, the
                // prompt is skipped.
                if (DialogResult != true &&
                    AssignData() &&
                    (m_dtTable.Rows[0].RowState == DataRowState.Modified || m_bWebLink) &&
                    MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }
            else
            {

                // Same check as above without the web-link flag: only a modified row 0 triggers
                // the prompt.
                if (DialogResult != true &&
                AssignData() &&
                m_dtTable.Rows[0].RowState == DataRowState.Modified &&
                MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }


            // Applies only to a new customer that has not been saved: any contact row entered so
            // far, even one, triggers the prompt.
            if (!isSuccess && m_saveMode == SaveMode.ADDNEW && m_dtTable2.Rows.Count > 0 &&
                MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No)
            {
                e.Cancel = true;
                 return;
            }

            //상점
            if (DialogResult != true &&
                GVar.ConfigDB.AddonShopManage && //호텔 상점관리 사용
                BizType != BizMode.BUY && //매입거래처는 제외
                m_dtTable_Shop.Rows[0].RowState == DataRowState.Modified &&
                MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No)
            {
                // Reached when the shop add-on is on, the customer is not purchase-only, row 0 of
                // the shop table is modified, and the user answered No; the check reads Rows[0]
                // directly, so the shop table must hold a row in that case.
                e.Cancel = true;
                return;
            }


               
            //행사가격 설정 처리
            if (!isSuccess && m_saveMode == SaveMode.ADDNEW && m_dtTable_EventCust != null && m_dtTable_EventCust.Rows.Count > 1 &&
                MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No)
            {
                // Needs more than one event-customer row: a table with one row closes without
                // asking, and one with two rows prompts.
                e.Cancel = true;
                return;
            }

  
            // Every cancel above returns early, so the common closing work and the layout saves
            // below run only when the window really closes.
            GMod.WindowClosingCommon(this, m_cfgForm);

            dataGrid1.MjSaveLayout();
            dataGrid_Web.MjSaveLayout();

            if (GVar.ConfigDB.AddonModuSign)
            {
                dataGrid_ModuSign.MjSaveLayout();
                // Setting DialogResult here lets the caller see a successful result even though
                // the window was closed rather than saved.
                if (m_bDocIdReYn)
                {
                    this.DialogResult = true;
                }
            }
        }

        /// <summary>
        /// F2 with no modifier key acts like clicking Save; with Ctrl, Shift or Alt held it is left
        /// to the focused control.
        /// </summary>
        void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers != 0)
                        break;
                    ControlsUtil.PerformClick(btnSave);
                    e.Handled = true;
                    break;

                case Key.H:
                    // Only the left Ctrl key is checked, so Right Ctrl+H does not toggle the
                    // hidden flag.
                    if (Keyboard.IsKeyDown(Key.LeftCtrl))
                    {
                        chkHidden.IsChecked = !chkHidden.IsChecked;
                        e.Handled = true;
                    }
                    break;

                case Key.LeftCtrl:
                    {
                        // Pressing left Ctrl adds "(H)" to the check box caption to show the
                        // shortcut; the Contains test stops key auto-repeat from adding it again
                        // and again.
                        if (!chkHidden.Content.ToString().Contains("(H)"))
                            chkHidden.Content += "(H)";
                    }
                    break;
            }
        }

        void Window_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftCtrl)
            {
                // Releasing left Ctrl puts back the caption from resources, which removes the
                // "(H)" hint.
                if (chkHidden.Content.ToString().Contains("(H)"))
                    chkHidden.Content = Properties.Resources.Str00395;
            }
        }

        private void chkCode1Auto_Click(object sender, RoutedEventArgs e)
        {
            // While automatic numbering is checked, the code box is read-only and emptied;
            // unchecking it only makes the box editable again.
            txtCode1.IsReadOnly = (bool)chkCode1Auto.IsChecked;

            if (txtCode1.IsReadOnly)
            {
                txtCode1.Text = String.Empty;
            }
        }

        private void txtCompName_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Runs only when the company name was changed. For a new customer, the alias is always
            // rebuilt from the name. For an existing customer, it is rebuilt only if the alias box
            // is empty; otherwise the box is reset to the alias stored in row 0, which also
            // discards any alias typed here.
            if (txtCompName.IsModified)
            {
                if (m_saveMode == SaveMode.ADDNEW)
                    txtCompAlias.Text = ElvevanFunc.GetCompNameAlias(txtCompName.Text);
                else
                {
                    if (string.IsNullOrEmpty(txtCompAlias.Text))
                    {
                        txtCompAlias.Text = ElvevanFunc.GetCompNameAlias(txtCompName.Text);
                    }
                    else
                    {
                        txtCompAlias.Text = m_dtTable.Rows[0]["comp_alias"].ToString();
                    }
                }
            }
        }

        #region H300

        private void cmbBiztype_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 is purchase, 1 is sale and 2 is both; each branch sets the panel colour and
            // the visible account groups to match.
            switch (cmbBiztype.SelectedIndex)
            {
                case 0: // 매입처
                    ControlsUtil.SetDocumentPanelBackground(basePnl, BizMode.BUY, true);
                    GrpBuy.Visibility = Visibility.Visible;
                    GrpSale.Visibility = Visibility.Hidden;
                    GrpAcntBuy.Visibility = Visibility.Visible;
                    GrpAcntSale.Visibility = Visibility.Collapsed;
                    #region  상점
                    tbShop.Visibility = Visibility.Collapsed;
                    // Hiding a tab that is currently selected would leave its content on screen,
                    // so the first tab is selected instead.
                    if (tbShop.IsSelected)
                    {
                        TbaControl1.SelectedIndex = 0;
                    }
                    #endregion
                    #region  포인트
                    tbPoint.Visibility = Visibility.Collapsed;
                    if (tbPoint.IsSelected)
                    {
                        TbaControl1.SelectedIndex = 0;
                    }
                    #endregion
                    #region 재조
                    if (m_bJejoOptionYn)
                    {
                        chkMakeType.IsEnabled = true;
                        // In edit mode, the stored make-type value is restored; the cast requires
                        // a non-null boolean in the maketype column.
                        if (m_saveMode == SaveMode.EDIT)
                            chkMakeType.IsChecked = (bool)m_dtTable.Rows[0]["maketype"];
                    }

                    #endregion

                    #region 무역거래 정보 표시
                    if (GVar.ConfigDB.AddonAllalor)
                        tbAllalor.Visibility = Visibility.Visible;
                    #endregion

                    #region 동물추적제
                    // The purchase and sale branches both show the animal-trace tab, and the
                    // purchase-and-sale branch leaves it as it was.
                    if (GVar.ConfigDB.AddonAnimalTrace)
                        tbAnimalTrace.Visibility = Visibility.Visible;

                    #endregion
                    break;

                case 1: // 매출처
                    ControlsUtil.SetDocumentPanelBackground(basePnl, BizMode.SALE, true);
                    GrpBuy.Visibility = Visibility.Collapsed;
                    GrpSale.Visibility = Visibility.Visible;
                    GrpAcntBuy.Visibility = Visibility.Collapsed;
                    GrpAcntSale.Visibility = Visibility.Visible;
                    #region 상점
                    if (GVar.ConfigDB.AddonShopManage)
                    {
                        tbShop.Visibility = Visibility.Visible;

                        if (GVar.ConfigDB.AddYummy5987)
                        {
                            dck_PayBox1.Visibility = Visibility.Visible;
                            dck_PayBox2.Visibility = Visibility.Visible;
                        }
                    }
                    #endregion

                    #region 재조
                    if (m_bJejoOptionYn)
                    {
                        // A sale-only customer cannot keep the make-type flag, so it is cleared
                        // and locked.
                        chkMakeType.IsEnabled = false;
                        chkMakeType.IsChecked = false;
                    }

                    #endregion

                    #region 무역거래 정보 표시
                    if (GVar.ConfigDB.AddonAllalor)
                        tbAllalor.Visibility = Visibility.Collapsed;
                    #endregion

                    #region 동물추적제
                    if (GVar.ConfigDB.AddonAnimalTrace)
                        tbAnimalTrace.Visibility = Visibility.Visible;
                    #endregion
                    break;

                case 2: // 매입매출처
                    ControlsUtil.SetDocumentPanelBackground(basePnl, BizMode.BOTH, true);
                    GrpBuy.Visibility = Visibility.Visible;
                    GrpSale.Visibility = Visibility.Visible;
                    GrpAcntBuy.Visibility = Visibility.Visible;
                    GrpAcntSale.Visibility = Visibility.Visible;
                    #region 상점
                    if (GVar.ConfigDB.AddonShopManage)
                    {
                        tbShop.Visibility = Visibility.Visible;

                        if (GVar.ConfigDB.AddYummy5987)
                        {
                            dck_PayBox1.Visibility = Visibility.Visible;
                            dck_PayBox2.Visibility = Visibility.Visible;
                        }
                    }
                    #endregion

                    #region 재조
                    if (m_bJejoOptionYn)
                    {
                        chkMakeType.IsEnabled = true;
                        if (m_saveMode == SaveMode.EDIT)
                            chkMakeType.IsChecked = (bool)m_dtTable.Rows[0]["maketype"];
                    }

                    #endregion

                    #region 무역거래 정보 표시
                    if (GVar.ConfigDB.AddonAllalor)
                        tbAllalor.Visibility = Visibility.Visible;
                    #endregion
                    break;
            }
        }

        #region 본사 대리점 설정
        private void cmbOcode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means this is the first selection, not a change by the user,
            // so nothing is reset.
            if (e.RemovedItems.Count == 0)
                return;

            if (!GVar.ConfigDB.AddonMarsaYn)
            {
                
                // Limits both charge-person finders to employees of the newly selected Ocode
                // unless the Marsa add-on is on.
                EmployeesFindWindow.Params parms = new EmployeesFindWindow.Params("");
                parms.Ocode = (int)cmbOcode.SelectedValue;
                fbCharge.Parms = parms;
                fbCharge2.Parms = parms;
            }

            // Refills the store-house list for the new Ocode with no selection carried over,
            // because store houses belong to a single Ocode.
            FillComboBoxUtil.Fill(cmbScode, DbObject.StoreHousesTable.GetFillComboBoxData((int.Parse(cmbOcode.SelectedValue.ToString())), ""),
                                        FillComboBoxUtil.TopItemType.NONE, null);
        }
        #endregion

        private void txtZipcode_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter on a non-empty zip code that was edited opens the finder, which fills the zip
            // code and both address boxes; otherwise the key may move focus.
            if (e.Key == Key.Return && txtZipcode.Text != String.Empty && txtZipcode.IsModified)
            {
                MjWpfForms.ZipCode.ZipCodeFinder.ShowDialog(this.txtZipcode, this.txtAddrM, this.txtAddrD);
                e.Handled = true;
                return;
            }

            if (ControlsUtil.MyMoveFocus(sender, e))
            {
                e.Handled = true;
                return;
            }
        }

        private void btnZipcode_Click(object sender, RoutedEventArgs e)
        {
            MjWpfForms.ZipCode.ZipCodeFinder.ShowDialog(this.txtZipcode, this.txtAddrM, this.txtAddrD);
        }

        private void SetDefaultSettlementDay()
        {
            // The default applies only for three fixed database user names; for every other user,
            // the settlement day is left as loaded.
            if (GVar.Db.DbUser != "customer_i" && GVar.Db.DbUser != "customer_j" && GVar.Db.DbUser != "customer_k")
                return;

            int val;
            // A stored value that is not a number falls back to 10; for example, "abc" gives 10
            // and "25" gives 25. The value is not range-checked here.
            if (Int32.TryParse(m_cfgForm2.GetValue("거래처관리설정_결제일기본값", "10"), out val) == false)
            {
                val = 10;
            }

            // Writes the value to both the data row and the text box, so AssignData and the screen
            // stay in step.
            m_dtTable.Rows[0]["settlement_day"] = val;
            txtSettlementDay.Text = val.ToString();
        }


        private void txtSettlementDay_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // The 0 to 31 check is skipped for three fixed database user names.
            if (GVar.Db.DbUser.Equals("customer_l") || GVar.Db.DbUser.Equals("customer_m") || GVar.Db.DbUser.Equals("testuser_n") )
                return;
                     
            // Outside 0 to 31, for example 32, the value is reset to 0 and focus stays here
            // because the focus change is marked handled.
            if (txtSettlementDay.Value < 0 || txtSettlementDay.Value > 31)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05186);

                txtSettlementDay.Text = "0";
                txtSettlementDay.Focus();
                txtSettlementDay.SelectAll();
           
                e.Handled = true;
            }
        }
        private void txtLoginPasswdConfirm_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (ControlsUtil.MyMoveFocus(sender, e))
            {
                e.Handled = true;
                return;
            }
        }
        #endregion


        #region 버튼

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // All validation and saving of the customer happen in DataSave.
            DataSave();
        }



        #endregion

        #region 75프로에서연락저장

        /// <summary>
        /// The contact buttons work on the contacts grid through DataAdd, DataEdit and DataDelete.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            DataAdd();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            DataEdit();
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            DataDelete();
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the contacts grid opens the selected contact for editing, just as a
            // double-click does.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnEdit);
                e.Handled = true;
            }
        }


        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click starts an edit.
            if (e.ChangedButton != MouseButton.Left)
                return;

            ControlsUtil.PerformClick(btnEdit);
        }

        #endregion
        #region 정보용버튼

        private void btnCustCateAdd_Click(object sender, RoutedEventArgs e)
        {
            // Opens the first category list for management; the combo is refilled only when that
            // window returns true, and the current selection is kept when still present.
            if (new CustomerCategoryManageWindow(0) { Owner = this, m_cmbCateEnable = false }.ShowDialog() == true)
            {
                FillComboBoxUtil.Fill(cmbCustCateCode, CustomerCategoryTable.GetFillComboBoxData("customer_category"),
                    FillComboBoxUtil.TopItemType.NONE, 
                    cmbCustCateCode.SelectedValue);
            }
        }

        private void btnCustCate2Add_Click(object sender, RoutedEventArgs e)
        {
            // Same as above for the second category list.
            if (new CustomerCategoryManageWindow(1) { Owner = this, m_cmbCateEnable = false }.ShowDialog() == true)
            {
                FillComboBoxUtil.Fill(cmbCustCate2Code, CustomerCategoryTable.GetFillComboBoxData("customer_category2"),
                    FillComboBoxUtil.TopItemType.NONE, 
                    cmbCustCate2Code.SelectedValue);
            }
        }
        private void btnCustCate3Add_Click(object sender, RoutedEventArgs e)
        {
            // Same as above for the third category list.
            if (new CustomerCategoryManageWindow(2) { Owner = this, m_cmbCateEnable = false }.ShowDialog() == true)
            {
                FillComboBoxUtil.Fill(cmbCustCate3Code, CustomerCategoryTable.GetFillComboBoxData("customer_category3"),
                    FillComboBoxUtil.TopItemType.NONE, 
                    cmbCustCate3Code.SelectedValue);
            }
        }


        private void btnCustCateCode_Click(object sender, RoutedEventArgs e)
        {
            // The buttons from here down only show help text built from resource strings, with the
            // product name as the title.
            MsgBox.ShowInformation(Properties.Resources.Str05183 + "\n\n" + Properties.Resources.Str05184, GMod.GetApplicationProductName());
        }

        private void btnBeginRecvbl_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str05187 + "\n\n" + Properties.Resources.Str05192, GMod.GetApplicationProductName());
        }

        private void btnSaleDcrate_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str05188 + "\n\n" + Properties.Resources.Str05189, GMod.GetApplicationProductName());
        }

        private void btnLimitAmt_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str05181, GMod.GetApplicationProductName());
        }

        private void btnPrintRecvbl_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str05180 + "\n\n" + Properties.Resources.Str05204 + "\n\n" + Properties.Resources.Str05193 + "\n" + Properties.Resources.Str05200 + "\n" + Properties.Resources.Str05199, GMod.GetApplicationProductName());
        }

        private void btnSettlementDay_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str05205, GMod.GetApplicationProductName());
        }

        private void btnBeginArrear_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str05198 + "\n\n" + Properties.Resources.Str05201, GMod.GetApplicationProductName());
        }

        private void btnBuyDcrate_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str05203 + "\n\n" + Properties.Resources.Str05189, GMod.GetApplicationProductName());
        }

        #endregion

        #endregion
    }
}

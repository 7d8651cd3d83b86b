/*
 * Configures a purchase-or-sale slip entry screen's controls when it opens, based on the business
 * mode (BUY or SALE), the license, the database user name, addon flags and option values in the
 * shared configuration, and the user's authorities, and restores choices saved in the form's own
 * settings. Flags chosen from the user and license come first, then the optional office picker and
 * extra customer labels. A switch on the mode follows: BUY sets its own captions and then jumps
 * into the SALE case, so both modes run the same shared setup. Any other mode shows a message and
 * returns false before that setup. The office combo must be filled before its selected value is
 * read, and the grid is initialised before its columns are hidden or relabelled.
 */
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using System;
using System.ComponentModel;
using System.Data;
using System.Media;
using System.Speech.Synthesis;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using System.Printing;
using DevExpress.Xpf.Editors.Settings;
using Microsoft.Win32;
using MjWpfForms;
using ZXing;
using ZXing.Common;
using System.Drawing.Printing;
using NAudio.Wave;
using System.Windows.Interop;

namespace J3Main
{
	/// <summary>
	/// SaleSaveUC2.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class SaleSaveUC2 : J3Main.MdiChildCommon
	{
		/// <summary>
		/// Returns false only for a business mode other than BUY or SALE, after showing a message;
		/// otherwise it returns true once every control has been set.
		/// </summary>
		private System.Boolean InitControls()
        {
            // Reset first so the flag reflects only the current database user; later it adds an
            // extra sort entry and shows the sort-update controls.
            m_bAldarixYn = false;
            if (GVar.Db.DbUser == "customer01")
            {
                m_bAldarixYn = true;
            }

            // Both outcomes are assigned explicitly, so the flag is recomputed from the license on
            // every call; when true it reveals an extra dock panel.
            if (GVar.License.RegisterID == "customer02" || GVar.License.RegisterID == "customer03" || GVar.License.RegisterID == "customer04")
            {
                m_bLorroza2020 = true;
            }
            else
            {
                m_bLorroza2020 = false;
            }

            if (m_bLorroza2020 == true)
            {
                dck_lorroza2020.Visibility = System.Windows.Visibility.Visible;
            }


            // This flag is only ever set to true here, and only in BUY mode with the addon on; in
            // any other case this method leaves whatever value it already had.
            if (GVar.ConfigDB.AddonAllalor == true && m_bizMode == BizMode.BUY)
            {
                bAllalor2023 = true;
            }


            // The office combo is filled here, with the login user's office preselected, before
            // the mode switch, because the customer and product search setup later casts
            // cmbOffice.SelectedValue to int whenever this same addon is on.
            if (GVar.ConfigDB.AddonMarsaYn== true)
            {
                this.dck_SelOffice.Visibility = System.Windows.Visibility.Visible;
                // Filled with no top item, so the combo holds only real offices and its selected
                // value is expected to be an office code rather than a placeholder.
                FillComboBoxUtil.Fill(this.cmbOffice, J3Main.DbObject.OfficesTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);

                //개별 오피스별 권한 처리
                if (GVar.Auth.IsEnabledOfficeSlipSaleBuyYn == false)
                {
                    // The combo stays filled and shows the user's own office, but the user cannot
                    // switch offices without this authority.
                    cmbOffice.IsEnabled = false;
                }

            }


            //초기화
            int nTrashInt_Checker = -1;
            // Declared outside the switch because it is only assigned inside the SALE case, which
            // BUY also reaches through its goto.
            CustomersFindWindow.Params tParam;

            if (GVar.ConfigDB.AddonJugaram2014 == true)
            {
                // Each configured label name gets " :" appended, for example a stored name "Color"
                // becomes "Color :", while a missing or empty name falls back to a fixed default
                // label.
                String sJug2 = "";
                String sJug3 = "";

                dck_Jug1.Visibility = System.Windows.Visibility.Visible;
                dck_Jug2.Visibility = System.Windows.Visibility.Visible;
                dck_Jug3.Visibility = System.Windows.Visibility.Visible;

                // GetValue returns String.Empty when the key is absent, which is what the
                // empty-string checks below rely on.
                sJug2 = GVar.ConfigDB.GetValue("거래처추가항목명칭_1", String.Empty);
                sJug3 = GVar.ConfigDB.GetValue("거래처추가항목명칭_2", String.Empty);

                if (sJug2 == "")
                {
                    sJug2 = "추가항목1 :";
                }
                else
                {
                    sJug2 = sJug2 + " :";
                }

                if (sJug3 == "")
                {
                    sJug3 = "추가항목2 :";
                }
                else
                {
                    sJug3 = sJug3 + " :";
                }

                this.labJug2.Content = sJug2;
                this.labJug3.Content = sJug3;

            }

            // The case order matters: BUY jumps to SALE with goto after its captions, so purchase
            // slips get all the shared setup, while default returns before any shared setup runs.
            switch (m_bizMode)
            {
                case BizMode.BUY:
                    // Only the purchase-specific captions, menu headers and hidden buttons are set
                    // here; everything else is common to both modes.
                    ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.BUY);
                    lblBalanceCaption.Content = Properties.Resources.Str04208;                     //남은 금액 :
                    txtPayCaption.Text = Properties.Resources.Str00804;                            //출금
                    btnCalcProfit.Visibility = Visibility.Collapsed;
                    mnuLinkWin3.Header = Properties.Resources.Str04320;                            //반품내역 보기
                    mnuLinkWin4.Header = Properties.Resources.Str04319;                            //구매 정산내역 보기
                    mnuLinkWin5.Visibility = Visibility.Collapsed;
                    btnReturnInfo.Visibility = Visibility.Collapsed;

                    txtCopyToOfficeCaption.Text = Properties.Resources.Str04242;       //자동 복사 지점
                    txtPrintDeal.Text = Properties.Resources.Str04318;                  //구매목록
                    this.col_office_copy_count_display.Header = Properties.Resources.Str04242;     //자동 복사 지점
                    goto case BizMode.SALE;
                default:
                    //Unknown Mode
                    MessageBox.Show(Properties.Resources.Str04210 + m_bizMode.ToString() + ")");
                    return false;
                case BizMode.SALE:
                    //Sum hide by upgrader
                    if (GVar.Auth.GetValue("SaleSaveUC_ShowSum", m_bizMode.ToString(), AuthorityType.VIEW_OR_USE, false, true))
                    {
                        if (int.TryParse(m_cfgForm.GetValue("집계숨김설정Index", "3"), out nTrashInt_Checker) == false)
                            nTrashInt_Checker = 3;

                        cmbHideSumType.SelectedIndex = nTrashInt_Checker;
                    }
                    else
                    {
                        cmbHideSumType.SelectedIndex = 1;
                        cmbHideSumType.IsEnabled = false;
                    }

                    //Date kind
                    nTrashInt_Checker = 0;
                    // TryParse writes 0 to the output on failure, and negative saved values are
                    // clamped to 0, so the date kind index is never below zero.
                    int.TryParse(m_cfgForm.GetValue("cmbDateKind.SelectedIndex", "0"), out nTrashInt_Checker);
                    if (nTrashInt_Checker < 0)
                        nTrashInt_Checker = 0;

                    // An empty initial year-month uses the saved date kind with the current month
                    // and today. A 10-character value in yyyy-MM-dd form switches to day mode and
                    // shows its first seven characters as the month. Any other value is treated as
                    // yyyy-MM and parsed as the first day of that month by appending "-01".
                    if (m_initParm.DealYearMonth == string.Empty)
                    {
                        cmbDateKind.SelectedIndex = nTrashInt_Checker;
                        btnDate.Content = System.DateTime.Today.ToString("yyyy-MM");
                        dtpDate.ToDay();
                    }
                    else if (m_initParm.DealYearMonth.Length == 10)
                    {
                        //Day
                        cmbDateKind.SelectedIndex = 1;
                        btnDate.Content = m_initParm.DealYearMonth.Substring(0, 7);
                        // DateTime.Parse throws a FormatException if the passed value is not a
                        // valid date, so callers must supply a well-formed string.
                        dtpDate.DateTime = System.DateTime.Parse(m_initParm.DealYearMonth);
                    }
                    else
                    {
                        cmbDateKind.SelectedIndex = 0;
                        btnDate.Content = m_initParm.DealYearMonth;
                        dtpDate.DateTime = System.DateTime.Parse(m_initParm.DealYearMonth + "-01");
                    }
                    
                    //Remove acnt info by upgrader
                    if (!GVar.License.IsAcntDbLicensed)
                    {
                        // The account-link button hidden here can be shown again further down,
                        // where the accounting license check runs later and decides its final
                        // visibility.
                        btnSaleToAcnt.Visibility = Visibility.Collapsed;
                        dataGrid1.SetColumnHidden("acntname", true);
                    }

                    //Hide copy popup by upgrader
                    if (GVar.ConfigDB.AddonToolSmart == true)
                    {
                        // 툴람라이브러리 버전일경우 복사버튼 및 단가변경 숨김
                        btnCopy.Visibility = Visibility.Collapsed;
                        btnMultiEdit.Visibility = Visibility.Collapsed;
                        btnCustChange.Visibility = Visibility.Collapsed;
                        btnProdFilter.Visibility = Visibility.Collapsed;
                        btnPriceList.Visibility = Visibility.Collapsed;
                        btnPriceInfo.Visibility = Visibility.Collapsed;
                        if (m_bizMode == BizMode.SALE && GVar.LoginUser.IsAdmin)
                        {
                            pnlTodayLog.Visibility = Visibility.Visible;
                        }
                    }

                    /// <summary>
                    /// 동물이력관리시 데이터그리드 출력 구분처리
                    /// </summary>
                    #region 동물이력관리시 데이터그리드 출력 구분처리
                    if (GVar.ConfigDB.AddonAnimalTrace == true)
                    {
                        this.btnAnimalInfo.Visibility = System.Windows.Visibility.Visible;
                        this.btnPanelOption.Visibility = System.Windows.Visibility.Visible;
                        //매출이면 상품번호를 클릭못하게 막음 => 매출이면 상품을 제외하고 이력번호만 입력하거나 할수 있도록 한다.
                        if (m_bizMode == BizMode.SALE)
                        {
                            // On sales slips this column is kept off the edit form, while its grid
                            // visibility is decided later in the column-hiding block.
                            this.col_animal_no.EditFormVisible = false;
                        }

                        m_dtTable_Err = new DataTable();
                        DataColumn dc1 = new DataColumn("midx", typeof(Int32));
                        m_dtTable_Err.Columns.Add(dc1);

                        dc1 = new DataColumn("seq", typeof(Int32));
                        m_dtTable_Err.Columns.Add(dc1);

                        dc1 = new DataColumn("pname", typeof(string));
                        m_dtTable_Err.Columns.Add(dc1);

                        dc1 = new DataColumn("animal_no", typeof(string));
                        m_dtTable_Err.Columns.Add(dc1);

                        dc1 = new DataColumn("part_nm", typeof(string));
                        m_dtTable_Err.Columns.Add(dc1);

                        dc1 = new DataColumn("msg", typeof(string));
                        m_dtTable_Err.Columns.Add(dc1);
                    }
                    #endregion
                    /// <summary>
                    /// 의료기기시 데이터그리드 출력 구분처리
                    /// </summary>
                    #region 의료기기시 데이터그리드 출력 구분처리
                    if (GVar.ConfigDB.AddonRenlevik == true && m_bizMode == BizMode.SALE)
                    {
                        this.btnRenlevikInfo.Visibility = System.Windows.Visibility.Visible;
                        this.btnPanelOption.Visibility = System.Windows.Visibility.Visible;

                        // A missing key defaults to the formal label, so the button reads formal
                        // unless the stored value is something other than that label, in which
                        // case it reads test.
                        if (GVar.ConfigDB.GetValue("의료기기_테스트", "정식") == "정식")
                        {
                            this.btnRenlevikTest.Content = "정식";
                        }
                        else
                        {
                            this.btnRenlevikTest.Content = "테스트";
                        }
                    }
                    else if (GVar.ConfigDB.AddonRenlevik == true)
                    {
                        this.btnPanelOption.Visibility = System.Windows.Visibility.Visible;

                        if (GVar.ConfigDB.GetValue("의료기기_테스트", "정식") == "정식")
                        {
                            this.btnRenlevikTest.Content = "정식";
                        }
                        else
                        {
                            this.btnRenlevikTest.Content = "테스트";
                        }

                    }
                    #endregion
                    /// <summary>
                    /// 시리얼매니저시 데이터그리드 출력 구분처리
                    /// </summary>
                    #region 시리얼매니저시 데이터그리드 출력 구분처리
                    if (GVar.ConfigDB.AddonSerialManager == true)
                    {
                        // Together with the info buttons above, any of these addons makes the
                        // shared option panel visible.
                        this.btnSerialInfo.Visibility = System.Windows.Visibility.Visible;
                        this.btnPanelOption.Visibility = System.Windows.Visibility.Visible;
                    }
                    #endregion
                    //Show row mover
                    if (GVar.ConfigDB.AddonRowMove == true)
                    {
                        pnlRowMove.Visibility = System.Windows.Visibility.Visible;
                    }

                    //Apply customer find window params
                    tParam = new CustomersFindWindow.Params(string.Empty);
                    tParam.BizMode = m_bizMode;
                    //해당 오피스의 거래처만 출력하도록함.
                    if (GVar.ConfigDB.AddonMarsaYn == true)
                    {
                        // The (int) cast requires the office combo filled above to have a selected
                        // value, which holds because both steps depend on the same addon flag.
                        tParam.Ocode = (int)cmbOffice.SelectedValue;
                    }
                    tParam.IsAllowAddNew = true;
                    fbCustomer.Parms = tParam;

                    // A customer code of 0 means no preset customer; any other code is shown in
                    // the customer box together with its name.
                    if (m_initParm.CustomerCode != 0)
                    {
                        fbCustomer.SetTextCode(m_initParm.CustomerCode, m_initParm.CustomerName);
                    }


                    //Use dalvazo window
                    if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", bool.FalseString)) == true)
                    {
                        // Each of the three branches sets the same options: add-new permission,
                        // the code-hiding flag when that addon is on, the office filter and the
                        // mode. Each uses its own window's parameter type, so a new option has to
                        // be added in all three.
                        ProductDalvazoFindWindow.Params tParam2 = new ProductDalvazoFindWindow.Params(string.Empty);
                        tParam2.IsAllowProdAddNew = m_bIsAllowProdAddNew;
                        if (GVar.ConfigDB.AddonAllalor == true)
                        {
                            tParam2.IsAllalorProdSerch = true; //품목코드를 숨기는 조건.
                        }
                        if (GVar.ConfigDB.AddonMarsaYn == true)
                        {
                            tParam2.Ocode = (int)cmbOffice.SelectedValue;
                        }
                        tParam2.BizMode = m_bizMode;
                        fbProduct.Parms = tParam2;
                    }
                    else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", bool.FalseString)) == false)
                    {
                        ProductFindWindow.Params tParam2 = new ProductFindWindow.Params(string.Empty);
                        tParam2.IsAllowProdAddNew = m_bIsAllowProdAddNew;
                        if(GVar.ConfigDB.AddonAllalor == true)
                        {   
                            tParam2.IsAllalorProdSerch = true; //품목코드를 숨기는 조건.
                        }
                        if (GVar.ConfigDB.AddonMarsaYn == true)
                        {
                            tParam2.Ocode = (int)cmbOffice.SelectedValue;
                        }
                        tParam2.BizMode = m_bizMode;
                        fbProduct.Parms = tParam2;
                    }
                    else
                    {
                        ProductInformalFindWindow.Params tParam2 = new ProductInformalFindWindow.Params(string.Empty);
                        tParam2.IsAllowProdAddNew = m_bIsAllowProdAddNew;
                        if (GVar.ConfigDB.AddonAllalor == true)
                        {
                            tParam2.IsAllalorProdSerch = true; //품목코드를 숨기는 조건.
                        }
                        if (GVar.ConfigDB.AddonMarsaYn == true)
                        {
                            tParam2.Ocode = (int)cmbOffice.SelectedValue;
                        }
                        tParam2.BizMode = m_bizMode;
                        fbProduct.Parms = tParam2;
                    }

                    // Fills the multi-price combo for the current mode, so purchase and sale slips
                    // can offer different price lists.
                    MultpriceTable.GetFillComboBoxMultiPrice(cmbMultiPrice, m_bizMode);

                    // Both outcomes are assigned, so the find button's state always follows the
                    // current authority rather than its previous value.
                    if (!GVar.Auth.CheckAuth("BuySaleSearchSlip", AuthorityType.VIEW_OR_USE, false, true, false))
                    {
                        btnFind.IsEnabled = false;
                    }
                    else
                    {
                        btnFind.IsEnabled = true;
                    }

                    // Clearing first keeps the list from growing if this method runs again. The
                    // six fixed entries always sit at indexes 0 to 5, and the optional entries are
                    // appended after them.
                    cmbSort.Items.Clear();
                    cmbSort.Items.Add(Properties.Resources.Str00117);              //임의순

                    cmbSort.Items.Add(Properties.Resources.Str00116 + "," + Properties.Resources.Str00086);   //추가한 순서순,상품명순
                    cmbSort.Items.Add(Properties.Resources.Str00116 + "," + Properties.Resources.Str00083);   //추가한 순서순,입고량 많은순
                    cmbSort.Items.Add(Properties.Resources.Str00116 + "," + Properties.Resources.Str00081);   //추가한 순서순,판매량 많은순
                    cmbSort.Items.Add(Properties.Resources.Str00116 + "," + Properties.Resources.Str00085);   //추가한 순서순,판매입고경산 순
                    cmbSort.Items.Add(Properties.Resources.Str00116 + "," + Properties.Resources.Str00106);   //추가한 순서순,관리코드순

                    // The optional entries shift each other: with both flags on, the extra
                    // custom-order entry is index 6 and the product-type entry is index 7; with
                    // only the second flag on, the product-type entry is index 6.
                    if (m_bAldarixYn)
                    {
                        cmbSort.Items.Add("임의순번순");
                        sepSortUpdate.Visibility = System.Windows.Visibility.Visible;
                        btnSortUpdate.Visibility = System.Windows.Visibility.Visible;
                    }
                    if (GVar.ConfigDB.AddonMelsavia)
                    {
                        cmbSort.Items.Add("상품타입순");
                    }

                    //마지막에 사용했던 정렬 방식으로
                    cmbSort.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbSort", "0"));

                    // The grid is set up and the form configuration applied before the
                    // column-hiding steps below, so those steps act on the columns as these two
                    // calls leave them.
                    InitSpread();
                    InitFormConfig(true);



                    //Hide buy costs by upgrader
                    if (GVar.Auth.IsShowBuyPrice == false)
                    {
                        if (m_bizMode == BizMode.BUY && (!GVar.ConfigDB.AddonToolSmart || m_isReadOnlyAuth == true))
                        {
                            dataGrid1.SetColumnHidden("price", true);
                            dataGrid1.SetColumnHidden("sup_amt", true);
                            dataGrid1.SetColumnHidden("vat", true);
                            dataGrid1.SetColumnHidden("dc", true);
                            dataGrid1.SetColumnHidden("tot_amt", true);
                            dataGrid1.SetColumnHidden("buyprice", true);
                            dataGrid1.SetColumnHidden("cost_self", true);
                            // The box price column is hidden only when its addon is on.
                            if (GVar.ConfigDB.AddonBoxPrice)
                            {
                                dataGrid1.SetColumnHidden("box_price", true);
                            }
                            dataGrid1.SetColumnHidden("buy_profit_rate", true);
                            //당월금액 숨김
                            if (cmbHideSumType.SelectedIndex != 1)
                            {
                                // Forcing index 1 matches the setting used earlier when the
                                // show-sum authority is missing, so purchase amounts are also kept
                                // out of the totals.
                                cmbHideSumType.SelectedIndex = 1;
                            }
                            //권한에 따라 사용제한 처리
                            cmbHideSumType.IsEnabled = false;

                            lblBalanceCaption.Visibility = Visibility.Hidden;
                            txtBalance.Visibility = Visibility.Hidden;
                            lblPreBalaCaption.Visibility = Visibility.Hidden;
                            txtPreBala.Visibility = Visibility.Hidden;

                            MjWpfForms.FloatMsg.Show(Properties.Resources.Str04213, this, false, 1000); //전표 수정, 생성 권한이 없습니다. \n\n 프로그램 관리자에 문의하십시오.
                        }
                        else
                        {
                            dataGrid1.SetColumnHidden("buyprice", true);
                            dataGrid1.SetColumnHidden("cost_self", true);
                            dataGrid1.SetColumnHidden("buy_profit_rate", true);
                            dataGrid1.SetColumnHidden("cost_amt", true);
                            dataGrid1.SetColumnHidden("profit_rate", true);
                        }
                    }

                    // When both unit options are on, the bowl tooltip wins because it is checked
                    // first.
                    if (GVar.IsBoxUse == true || GVar.IsBowlUse == true)
                    {
                        if (GVar.IsBowlUse == true)
                        {
                            txtStock.ToolTip = Properties.Resources.Str04322;
                        }
                        else
                        {
                            txtStock.ToolTip = Properties.Resources.Str04321;
                        }
                    }
                    //Remove serial column by upgrader
                    if (GVar.ConfigDB.AddonSerialManager == false)
                    {
                        dataGrid1.SetColumnHidden("serialno", true);
                    }
                    else
                    {
                        dataGrid1.Columns.GetColumnByFieldName("serialno").ShowInColumnChooser = true;
                    }

                    //Remove expiration date column by upgrader
                    if (GVar.ConfigDB.AddonExpirationDate == false)
                    {
                        dataGrid1.SetColumnHidden("expiration_date", true);
                    }
                    else
                    {
                        dataGrid1.Columns.GetColumnByFieldName("expiration_date").ShowInColumnChooser = true;
                    }

                    //Hide stock number
                    if (GVar.ConfigDB.AddonStockraising == false)
                    {
                        dataGrid1.SetColumnHidden("stockno", true);
                    }
                    else
                    {
                        dataGrid1.Columns.GetColumnByFieldName("stockno").ShowInColumnChooser = true;
                    }

                    //Remove animal supply column by upgrader
                    if (GVar.ConfigDB.AddonAnimalTrace == false)
                    {
                        dataGrid1.SetColumnHidden("animal_no", true);
                        dataGrid1.SetColumnHidden("refno", true);

                        dataGrid1.SetColumnHidden("part_type", true);
                        dataGrid1.SetColumnHidden("return_yn", true);
                        dataGrid1.SetColumnHidden("ymd", true);
                        dataGrid1.SetColumnHidden("corp_no", true);
                        dataGrid1.SetColumnHidden("corp_nm", true);
                        dataGrid1.SetColumnHidden("corp_owner_nm", true);
                        dataGrid1.SetColumnHidden("corp_tel", true);
                        dataGrid1.SetColumnHidden("corp_Addr", true);
                        dataGrid1.SetColumnHidden("place_name", true);
                        dataGrid1.SetColumnHidden("type_name", true);
                        dataGrid1.SetColumnHidden("lot_type", true);
                        dataGrid1.SetColumnHidden("lot_no", true);
                        dataGrid1.SetColumnHidden("but_chery_no", true);
                        dataGrid1.SetColumnHidden("part_cd", true);
                        dataGrid1.SetColumnHidden("part_nm", true);
                        dataGrid1.SetColumnHidden("weight", true);
                        dataGrid1.SetColumnHidden("grade_cd", true);
                        dataGrid1.SetColumnHidden("place_nm", true);
                        dataGrid1.SetColumnHidden("type_nm", true);
                        dataGrid1.SetColumnHidden("send_yn", true);
                    }
                    else
                    {
                        dataGrid1.SetColumnHidden("refno", true);
                        dataGrid1.SetColumnHidden("weight", true);
                        this.col_animal_no.Visible = true;

                        //일단 숨김
                        dataGrid1.Columns.GetColumnByFieldName("refno").ShowInColumnChooser = false;
                        dataGrid1.Columns.GetColumnByFieldName("part_type").ShowInColumnChooser = false;
                        dataGrid1.Columns.GetColumnByFieldName("return_yn").ShowInColumnChooser = false;
                        dataGrid1.Columns.GetColumnByFieldName("type_name").ShowInColumnChooser = false;
                        dataGrid1.Columns.GetColumnByFieldName("lot_type").ShowInColumnChooser = false;
                        dataGrid1.Columns.GetColumnByFieldName("lot_no").ShowInColumnChooser = false;
                        dataGrid1.Columns.GetColumnByFieldName("but_chery_no").ShowInColumnChooser = false;
                        dataGrid1.Columns.GetColumnByFieldName("part_cd").ShowInColumnChooser = false;
                        dataGrid1.Columns.GetColumnByFieldName("part_nm").ShowInColumnChooser = false;
                        dataGrid1.Columns.GetColumnByFieldName("weight").ShowInColumnChooser = false;
                        dataGrid1.Columns.GetColumnByFieldName("grade_cd").ShowInColumnChooser = false;
                        dataGrid1.Columns.GetColumnByFieldName("type_nm").ShowInColumnChooser = false;

                        dataGrid1.Columns.GetColumnByFieldName("ymd").ShowInColumnChooser = false;
                        dataGrid1.Columns.GetColumnByFieldName("corp_no").ShowInColumnChooser = false;
                        dataGrid1.Columns.GetColumnByFieldName("corp_nm").ShowInColumnChooser = false;
                        dataGrid1.Columns.GetColumnByFieldName("corp_owner_nm").ShowInColumnChooser = false;
                        dataGrid1.Columns.GetColumnByFieldName("corp_tel").ShowInColumnChooser = false;
                        dataGrid1.Columns.GetColumnByFieldName("corp_Addr").ShowInColumnChooser = false;
                        dataGrid1.Columns.GetColumnByFieldName("place_name").ShowInColumnChooser = false;
                        dataGrid1.Columns.GetColumnByFieldName("place_nm").ShowInColumnChooser = false;
                        dataGrid1.Columns.GetColumnByFieldName("send_yn").ShowInColumnChooser = false;

                        // On purchase slips the animal number column stays visible, and the
                        // company, place, type and date column headers are relabelled to describe
                        // the outbound source.
                        if (m_bizMode == BizMode.BUY)
                        {
                            //발골번호는 보임
                            col_corp_no.Header = "반출처사업자등록번호";
                            col_corp_nm.Header = "반출처 상호";
                            col_corp_owner_nm.Header = "반출처 대표명";
                            col_corp_tel.Header = "반출처연락처";
                            col_corp_Addr.Header = "반출처주소";
                            col_place_name.Header = "반출처 유형";
                            col_type_name.Header = "매입구분";
                            col_ymd.Header = "매입일자";
                        }
                        else if (m_bizMode == BizMode.SALE)
                        {
                            //발골번호는 숨김
                            dataGrid1.SetColumnHidden("animal_no", true);

                            col_corp_no.Header = "매입처사업자등록번호";
                            col_corp_nm.Header = "매입처 상호";
                            col_corp_owner_nm.Header = "매입처 대표명";
                            col_corp_tel.Header = "매입처연락처";
                            col_corp_Addr.Header = "매입처주소";
                            col_place_name.Header = "매입처 유형";
                            col_ymd.Header = "반출일자";

                            //로트번호/이력번호/소고기는 미숨김
                            dataGrid1.SetColumnHidden("lot_no", true);
                            dataGrid1.SetColumnHidden("type_name", true);
                            dataGrid1.SetColumnHidden("type_nm", true);
                        }
                    }

                    //Show cursor option and sum panel
                    if (GVar.ConfigDB.AddonMarsaYn == true)
                    {
                        this.ChkCursorP.Visibility = System.Windows.Visibility.Visible;
                        // The saved value is compared against the text False, so a missing key,
                        // which defaults to that text, leaves the box unchecked, and any other
                        // stored text checks it.
                        if (m_cfgForm.GetValue("ChkCursorP", false.ToString()) == false.ToString())
                        {
                            ChkCursorP.IsChecked = false;
                        }
                        else
                        {
                            ChkCursorP.IsChecked = true;
                        }
                        dckGrid_Sum.Visibility = System.Windows.Visibility.Visible;                       
                        // The sub row is given a fixed 75-pixel height so the sum panel shown
                        // above has room.
                        rowSub.Height = new GridLength(75);
                    }
                    
                    

                    //CP2201
                    if (GVar.ConfigDB.AddonCp2201Yn == true)
                    {
                        // GridLengthConverter turns the plain numbers into pixel lengths, giving a
                        // 450-pixel-wide column and a 160-pixel-high row for the memo dock shown
                        // below.
                        GridLengthConverter tGConv = new GridLengthConverter();
                        cdf_Cp2201.Width = (GridLength)tGConv.ConvertFromString("450");
                        cdH_Cp2201.Height = (GridLength)tGConv.ConvertFromString("160");

                        dck_Memo.Visibility = System.Windows.Visibility.Visible;
                    }
                    //임목관리 - 임목추가
                    if (GVar.ConfigDB.AddonExpirationDate2 == true)
                    {
                        btnExpriyDate.Visibility = System.Windows.Visibility.Visible;
                    }

                    //Product search panel type
                    if (GVar.ConfigDB.AddonRenlevik == true)
                    {
                        // Type 0 shows the product search panel and type 1 the barcode lookup
                        // panel; any other value leaves both panels as they were.
                        if (m_fbboxType == 0)
                        {
                            sp_Product.Visibility = System.Windows.Visibility.Visible;
                            sp_Product_find.Visibility = System.Windows.Visibility.Collapsed;
                            lbProductType.Content = Properties.Resources.Str00069;
                        }
                        else if (m_fbboxType == 1)
                        {
                            sp_Product.Visibility = System.Windows.Visibility.Collapsed;
                            sp_Product_find.Visibility = System.Windows.Visibility.Visible;
                            lbProductType.Content = "바코드 조회";
                        }
                    }

                    //Set tax hiding
                    if (GVar.ConfigDB.GetValue("부가세구분고정", "0").ToString() == "1")
                    {
                        //부가세구분 고정이면.
                        cmbVattype.IsEnabled = false;
                    }

                    //Hide customer buy info by upgrader
                    if (!GVar.Auth.IsVisibleCustBuyInfo)
                    {
                        dataGrid1.SetColumnHidden("cust_buy_name", true);
                    }

                    //Optional sort toggle button
                    if (GVar.Db.DbUser.Contains("customer05") == true || GVar.Db.DbUser.Equals("customer06") == true || GVar.ConfigDB.AddonZalrenex || GVar.Db.DbUser.Equals("customer07") == true)
                    {
                        this.chkSortByDatacreated.Visibility = System.Windows.Visibility.Visible;
                        if (m_cfgForm.GetValue("장부식_처리시간순정렬", false.ToString()) == false.ToString())
                        {
                            chkSortByDatacreated.IsChecked = false;
                            cmbSort.IsEnabled = true;
                        }
                        else
                        {
                            chkSortByDatacreated.IsChecked = true;
                            //정렬선택 비활성
                            cmbSort.IsEnabled = true;
                        }
                    }
                    //Disable acnt interaction by upgrader
                    if (GVar.License.IsAcntLicensed)
                    {
                        if (GVar.Auth.GetValue("AcntAddYn", AuthorityType.VIEW_OR_USE, false, true))
                        {
                            btnSaleToAcnt.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            btnSaleToAcnt.Visibility = Visibility.Collapsed;
                        }
                    }
                    //Tomorrow day by user
                    if (GVar.Db.DbUser == "customer08" 
                        || GVar.Db.DbUser == "customer09"
                        ||GVar.Db.DbUser=="customer10"
                        ||GVar.Db.DbUser.Contains("customer11"))
                    {
                        btnTomorrow.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        btnTomorrow.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    //DataGrid column by user
                    if (m_bizMode == BizMode.BUY)
                    {
                        dataGrid1.SetColumnHidden("issue_dttime", true);                        
                    }

                    break;
            }

            // Outside the mode switch, but only for sales slips; when the config key is missing,
            // the default comes from the global value's ToString, and bool.Parse throws if the
            // stored text is not True or False.
            if (GVar.ConfigDB.AddonDravelor == true && m_bizMode == BizMode.SALE)
            {
                if (bool.Parse(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString())) == true)
                {
                    btnCalcMargin.Visibility = System.Windows.Visibility.Visible;
                }
            }
            // Turns the remarks box into a 48-pixel-high multi-line field that accepts Enter and
            // always shows a vertical scroll bar.
            if (GVar.ConfigDB.AddonPpipipe4112)
            {
                txtRemarks.Height = 48;
                txtRemarks.AcceptsReturn = true;
                txtRemarks.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                txtRemarks.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            }

            // Reached only from BUY and SALE, because the default case returns false inside the
            // switch.
            return true;
        }
	}
}

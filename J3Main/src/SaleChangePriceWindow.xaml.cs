/*
 * Reprices slip lines (sale or purchase, depending on the BizMode passed in) that fall in a date
 * range, filtered by customer, product, warehouse and office. btnOK_Click picks one of three
 * paths. The rule-based path runs IsValid, then LoadSales, then ChangeSalesPrice, which uses
 * CalcAmount, UpdateSaleDet and UpdateSaleMst. The AddonGarmelin path derives prices from the
 * purchase price and the customer's rate. The grid path lists zero-price lines by product and
 * writes the typed prices with direct SQL, also adjusting customer receivables. Rule-based runs
 * are logged to a daily file, and the form's options are saved on closing and restored in
 * InitControls.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

namespace J3Main
{
    /// <summary>
    /// SaleChangePriceWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleChangePriceWindow : Window
    {
        /// <summary>자료를 변경할 설정을 불러옵니다.</summary>
        private IConfigManager m_cfgForm;

        /// <summary>거래처를 선택할 수 있는 라디오버튼 컨트롤 배열</summary>
        private System.Windows.Controls.RadioButton[] m_rdoCustTypes;

        /// <summary>상품을 선택할 수 있는 라디오버튼 컨트롤 배열</summary>
        private System.Windows.Controls.RadioButton[] m_rdoProdTypes;

        /// <summary>변경형식을 선택할 수 있는 라디오버튼 컨트롤 배열</summary>
        private System.Windows.Controls.RadioButton[] m_rdoPriceTypes;

        /// <summary>매입 매출 구분</summary>
        private BizMode m_bizMode;

        /// <summary>매출/매입 마스터 DB 클래스 변수</summary>
        private SaleMstTable m_dbSaleMst;

        /// <summary>매출/매입 상세 DB 클래스 변수</summary>
        private SaleDetTable m_dbSaleDet;

        /// <summary>피벗 그리드 용 데이터 테이블</summary>
        private System.Data.DataTable m_dtTableMain;

        /// <summary>피벗 그리드 용 고객 데이터 테이블</summary>
        private System.Data.DataTable m_dtTableCust;

        /// <summary>로그 기록 파일 경로</summary>
        private string m_sLogFilePath;

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_bizMode"> 매입 매출 구분</param>
        public SaleChangePriceWindow(BizMode _bizMode)
        {
            InitializeComponent();
            m_bizMode = _bizMode;
            // Both table objects are built for the same BizMode, so their TableName values point
            // LoadSales at the matching master and detail tables.
            m_dbSaleMst = new SaleMstTable(GVar.Db, m_bizMode);
            m_dbSaleDet = new SaleDetTable(GVar.Db, m_bizMode);
            // The key joins the type name and the BizMode, so sale and purchase windows each keep
            // their own saved options.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bizMode.ToString());
        }

        /// <summary>
        /// 창을 닫을 때 발생하는 이벤트를 처리합니다.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //변경형식
            m_cfgForm.SetValue("PriceTypeIndex", ControlsUtil.GetRadioButtonCheckedIndex(m_rdoPriceTypes).ToString());
            //증감률
            m_cfgForm.SetValue("PricePercent", txtPercent.Value.ToString());
            //오늘포함시 알림
            m_cfgForm.SetValue("오늘포함시알림", chkTodayMsg.IsChecked.ToString());
            //오늘아닐시 알림
            m_cfgForm.SetValue("오늘아닐시알림", chkNotTodayMsg.IsChecked.ToString());
            //거래처별 특별단가 저장
            m_cfgForm.SetValue("특별단가저장", chkSaveSpecialPrice.IsChecked.ToString());
            //거래처별 기초단가 저장
            m_cfgForm.SetValue("기초단가저장", chkSaveBasicPrice.IsChecked.ToString());

            // The option keys written above must match the names InitControls reads back. The
            // common closing step runs after them and receives the same config object.
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// 창이 열릴 때 발생하는 이벤트를 처리합니다.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before InitControls, so no combo
            // boxes are filled and no log path is set.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }
            InitControls();
        }

        /// <summary>
        /// 조회화면 NEW 하기전에 발생하는 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The authority check runs after rendering, once InitControls has filled the form;
            // without view-or-use authority for this mode the window closes at once.
            if (GVar.Auth.CheckAuth(this.GetType().Name, m_bizMode.ToString(), AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                this.Close();
                return;
            }
        }

        /// <summary>
        /// 적용 버튼 이벤트 처리
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Dispatch rules: the rate-based path needs AddonGarmelin, sale mode and
            // chkCustPriceRateYn checked. Otherwise rdoProdType4 selects the grid path, and any
            // other product choice uses DataUpdateMain. Without the addon only the last two
            // choices exist.
            if (GVar.ConfigDB.AddonGarmelin)
            {
                if (m_bizMode == BizMode.SALE)
                {
                    if (chkCustPriceRateYn.IsChecked == true)
                    {
                        GarmelinDataUpdate();
                    }
                    else if (rdoProdType4.IsChecked == true)
                    {
                        changeSelectedPrice();
                    }
                    else
                    {
                        DataUpdateMain();
                    }
                }
                else
                {
                    if (rdoProdType4.IsChecked == true)
                    {
                        changeSelectedPrice();
                    }
                    else
                    {
                        DataUpdateMain();
                    }
                }
            }
            else
            {
                if (rdoProdType4.IsChecked == true)
                {
                    changeSelectedPrice();
                }
                else
                {
                    DataUpdateMain();
                }
            }
        }

        #region 품목 라디오 체크 이벤트 핸들러
        /// <summary>품목 분류 찾기 팝업 클릭 이벤트</summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void btnProdCateFind_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow window = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            window.Owner = this;
            bool? dlgRet = window.ShowDialog();

            if (dlgRet == true)
            {
                // Only a confirmed popup changes the category; cancelling leaves the current
                // selection.
                cmbProdCate.SelectedValue = window.Code2_Sub_Result;
            }
        }

        #endregion 품목 라디오 체크 이벤트 핸들러
        #region 컨트롤 초기화
        /// <summary>
        /// 컨트롤 초기화
        /// </summary>
        /// <returns>초기화 성공하였으면 true. 실패하였으면 false</returns>
        private bool InitControls()
        {
            /*******************
            * 로그 초기화
            *******************/
            // 로그를 기록할 폴더가 없으면 폴더를 만든다.  
            string logFolderPath = System.AppDomain.CurrentDomain.BaseDirectory + @"Log";
            // The folder sits under the application base directory and is created on first use, so
            // File.AppendAllText in WriteLog never targets a missing folder.
            FileDir.CreateDirectoryIfNotExist(logFolderPath);

            // One file per mode and per day; the date is taken when the window loads, so every run
            // from this window writes to that day's file.
            m_sLogFilePath = logFolderPath + @"\" + (m_bizMode == BizMode.BUY ? Properties.Resources.Str01035 : Properties.Resources.Str01036) + "전표단가일괄변경_Log_" + DateTime.Now.ToString("yyyy-MM-dd") + ".dat";

            /*******************
            * 컨트롤 초기화
            *******************/
            if (m_bizMode == BizMode.BUY)
            {
                Title = Properties.Resources.Str03533;
                // Only purchase mode changes the title and background; sale mode keeps the
                // defaults.
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
            }

            //날짜
            termDate.ToDay();  // 기간 "오늘"로 설정

            #region 거래처 라디오 체크 관련
            // The order of this array defines the indexes that ControlsUtil returns; rdoCustType2
            // is a named customer and rdoCustType3 is customer categories.
            m_rdoCustTypes = new System.Windows.Controls.RadioButton[] { rdoCustType1, rdoCustType2, rdoCustType3 };
            CustomersFindWindow.Params param = new CustomersFindWindow.Params("");
            param.BizMode = m_bizMode;
            param.Ocode = GVar.LoginUser.OfficeCode;
            param.IsAllowMultiSelect = true;
            // Multi-select means fbCustomer can return ResultMutiCode, which the queries append
            // directly after m.ccode in place of a single code.
            fbCustomer.Parms = param;
            // 고객대분류
            FillComboBoxUtil.Fill(cmbCustCate1, CustomerCategoryTable.GetFillComboBoxData("customer_category"), Properties.Resources.Str04118);
            // 고객중분류
            FillComboBoxUtil.Fill(cmbCustCate2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), Properties.Resources.Str04121);
            // 고객소분류
            FillComboBoxUtil.Fill(cmbCustCate3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), Properties.Resources.Str04120);
            #endregion

            #region 품목 라디오 체크 관련
            // Index 3, rdoProdType4, is the grid mode that btnOK_Click routes to
            // changeSelectedPrice.
            m_rdoProdTypes = new System.Windows.Controls.RadioButton[] { rdoProdType1, rdoProdType2, rdoProdType3, rdoProdType4 };

            // 품목 콤보박스에 값을 넣어 준다.
            FillComboBoxUtil.Fill(cmbProdCate, ProductCategoryTable.GetFillComboBoxData(true, -1), Properties.Resources.Str04119);  // 품목 대분류
            FillComboBoxUtil.Fill(cmbProdGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str04117);  // 그룹coloring
            FillComboBoxUtil.Fill(cmbProdGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str04154);   // 그룹coloring1
            #endregion

            #region 변경형식 라디오 체크 관련
            // Index meaning follows the switch in ChangeSalesPrice: 0 direct price, 1 percent, 2
            // customer multi price, 3 base price, 4 plus or minus amount, 5 special price, 6 price
            // policy. The same index is saved on closing.
            m_rdoPriceTypes = new System.Windows.Controls.RadioButton[] { rdoPriceType1, rdoPriceType2, rdoPriceType3, rdoPriceType4, rdoPriceType5, rdoPriceType6, rdoPriceType7 };
            int iPriceTypeIndex;
            // Only indexes 1 to 6 are applied. A stored 0, text that does not parse, or 7 leaves
            // the default button from the form.
            if (int.TryParse(m_cfgForm.GetValue("PriceTypeIndex", "0"), out iPriceTypeIndex) && iPriceTypeIndex > 0 && iPriceTypeIndex < m_rdoPriceTypes.Length)
            {
                ControlsUtil.SetRadioButtonCheckedIndex(m_rdoPriceTypes, iPriceTypeIndex);
            }
            // When special prices are turned off, a restored index 5 is forced back to 0. TryParse
            // sets iPriceTypeIndex to 0 even when it fails, so this test is never misled by a bad
            // value.
            if (GVar.ConfigDB.OptUseSpecialPrice == false && iPriceTypeIndex == 5)
            {
                ControlsUtil.SetRadioButtonCheckedIndex(m_rdoPriceTypes, 0);
            }

            // The number of decimals allowed for a direct price follows the shop's price setting.
            txtPrice.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;

            int iPercent;
            // The default "100" and an actual 100 are both skipped, so the percent box keeps its
            // own default. Any other whole number, such as 10 or -5, is put back.
            if (int.TryParse(m_cfgForm.GetValue("PricePercent", "100"), out iPercent) && iPercent != 100)
            {
                txtPercent.Text = iPercent.ToString();
            }
            #endregion

            //오늘포함시 알림
            chkTodayMsg.IsChecked = m_cfgForm.GetValue("오늘포함시알림", "False") == "True";

            //오늘아닐시 알림
            chkNotTodayMsg.IsChecked = m_cfgForm.GetValue("오늘아닐시알림", "False") == "True";

            // 거래처별 특별단가 저장 여부
            chkSaveSpecialPrice.IsChecked = m_cfgForm.GetValue("특별단가저장", "False") == "True";

            // 거래처별 기초단가 저장 여부
            chkSaveBasicPrice.IsChecked = m_cfgForm.GetValue("기초단가저장", "False") == "True";

            // The grid mode button is shown only when the database user name is one of the four
            // literals listed here.
            if (GVar.Db.DbUser == "user0001" || GVar.Db.DbUser == "user0002" || GVar.Db.DbUser == "user0003" || GVar.Db.DbUser == "user0004")
            {
                rdoProdType4.Visibility = Visibility.Visible;
            }

            // Shows the grid box or the price-rule box to match the restored product choice, the
            // same way the rdoProdType click handlers do.
            if (rdoProdType4.IsChecked == true)
            {
                gbPriceChangeGrid.Visibility = Visibility.Visible;
                gbPriceChange.Visibility = Visibility.Collapsed;
            }
            else
            {
                gbPriceChangeGrid.Visibility = Visibility.Collapsed;
                gbPriceChange.Visibility = Visibility.Visible;
            }
            // The rate checkbox only appears for sale mode with AddonGarmelin, which matches the
            // only case in which btnOK_Click reads it.
            if (GVar.ConfigDB.AddonGarmelin && m_bizMode == BizMode.SALE)
            {
                chkCustPriceRateYn.Visibility = Visibility.Visible;
            }
            // The top ALL item sits at index 0, so the later tests use SelectedIndex > 0 to mean
            // that one warehouse is chosen.
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""), FillComboBoxUtil.TopItemType.ALL);
            // Always returns true, and Window_Loaded ignores the result.
            return true;
        }
        #endregion 컨트롤 초기화

        #region 내부조정 함수 DataUpdateMain() : 운영구분대로 거래명세 자료 변경
        /// <summary>
        /// 운영구분대로 거래명세 자료 변경
        /// </summary>
        /// <returns>거래명세 자료 변경에 성공하였으면 true. 실패하였으면 false</returns>
        private bool DataUpdateMain()
        {
            if (!IsValid()) // 컨트롤 입력 유효성 검사
                return false;

            System.Data.DataTable dtSaleM, dtSaleD;
            // LoadSales returns false when nothing matches or the user declines the confirmation;
            // in both cases nothing has been logged yet.
            if (!LoadSales(out dtSaleM, out dtSaleD)) // 조건에 맞는 전표 불러오기
                return false;

            // The start block is written before any row changes, so the log shows the conditions
            // even if the run stops part way through.
            WriteStartLog(); // 로그 시작

            // 전표 단가 변경
            int cnt = ChangeSalesPrice(dtSaleM, dtSaleD);

            WriteLog("-------------------------------");
            // The two summary lines compare lines loaded with lines actually repriced; lines whose
            // price did not change are counted only in the first.
            WriteLog(string.Format(Properties.Resources.Str04155, dtSaleD.Rows.Count));
            WriteLog(string.Format(Properties.Resources.Str04167, cnt));
            WriteLog("-------------------------------");

            // The closing message repeats the same two numbers, loaded then changed.
            MsgBox.ShowInformation(string.Format(Properties.Resources.Str04169, dtSaleD.Rows.Count, cnt));

            return true;
        }
        /// <summary>
        /// 조회 조건에 대한 로그 글을 파일에 쓴다.
        /// </summary>
        private void WriteStartLog()
        {
            // Records who ran the change, the database user, the date range and each chosen scope,
            // so a later reader can see why lines changed.
            WriteLog("[START]");
            WriteLog("-------------------------------");
            WriteLog(string.Format(Properties.Resources.Str04170, GVar.LoginUser.UserID, GVar.LoginUser.UserName));
            WriteLog(string.Format("C/S ID: {0}", GVar.Db.DbUser));
            WriteLog(string.Format(Properties.Resources.Str04171, termDate.Text1, termDate.Text2));

            // 거래처
            string sTargetCust = ControlsUtil.GetRadioButtonCheckedText(m_rdoCustTypes);
            // Only the named-customer and category choices add detail to the radio button text;
            // "all" is logged as its label alone.
            if (rdoCustType2.IsChecked == true)
            {
                if (fbCustomer.ResultMutiCode != string.Empty)
                {
                    // When several customers were picked, the customer text is logged with the
                    // multi-code text that LoadSales appends to its WHERE clause.
                    sTargetCust += string.Format(" {0} ({1})", fbCustomer.Text, fbCustomer.ResultMutiCode);
                }
                else
                {
                    sTargetCust += string.Format(" [{0}] {1}", fbCustomer.Code, fbCustomer.Text);
                }
            }
            else if (rdoCustType3.IsChecked == true)
            {
                // Category text is logged even for combos left at their top item, so unused levels
                // appear with that item's text.
                sTargetCust += string.Format(" {0}, {1}, {2}", cmbCustCate1.Text, cmbCustCate2.Text, cmbCustCate3.Text);
            }
            WriteLog(string.Format(Properties.Resources.Str04159, sTargetCust));

            // 상품
            string sTargetProd = ControlsUtil.GetRadioButtonCheckedText(m_rdoProdTypes);
            if (rdoProdType2.IsChecked == true)
            {
                sTargetProd += string.Format(" [{0}] {1}", fbProduct.Code, fbProduct.Text);
            }
            else if (rdoProdType3.IsChecked == true)
            {
                sTargetProd += string.Format(" {0}, {1}, {2}", cmbProdCate.Text, cmbProdGroup1.Text, cmbProdGroup2.Text);
            }
            WriteLog(string.Format(Properties.Resources.Str04156, sTargetProd));

            if (cmbStoreHouses.SelectedIndex > 0)
            {
                // The sTargetProd variable is reused here for the warehouse name; the product line
                // has already been written above.
                sTargetProd = StoreHousesTable.GetName(cmbStoreHouses.SelectedValue.ToString());
            }
            else
            {
                sTargetProd = "전체 창고";
            }
            WriteLog(string.Format("[창고] {0}", sTargetProd));
            // 단가변경
            string sPrice = ControlsUtil.GetRadioButtonCheckedText(m_rdoPriceTypes);
            if (rdoPriceType1.IsChecked == true)
            {
                sPrice += txtPrice.Text;
            }
            else if (rdoPriceType2.IsChecked == true)
            {
                sPrice += txtPercent.Text + "%";
            }
            else if (rdoPriceType5.IsChecked == true)
            {
                // A plus sign is added only for positive amounts, because negative ones already
                // carry their minus; for example, 50 logs as "+50" and -50 as "-50".
                if (txtPlusMinus.Value > 0)
                {
                    sPrice += "+";
                }
                sPrice += txtPlusMinus.Text;
            }
            WriteLog(string.Format(Properties.Resources.Str04157, sPrice));

            WriteLog(Properties.Resources.Str04158);
            // Each save option is logged as its checked state (True, False or empty) followed by
            // the checkbox caption.
            WriteLog(string.Format("  ({0}) {1}", chkSaveSpecialPrice.IsChecked, chkSaveSpecialPrice.Content));
            WriteLog(string.Format("  ({0}) {1}", chkSaveBasicPrice.IsChecked, chkSaveBasicPrice.Content));

            WriteLog("-------------------------------");
        }

        /// <summary>
        /// 컨트롤 입력 유효성 검사
        /// </summary>
        /// <returns>유효성 검사 통과. 실패하였으면 false</returns>
        private bool IsValid()
        {
            // 마감일보다 전표일자가 이전이면 수정불가
            if (termDate.SelectedDate1 <= GVar.ConfigDB.LastClosingDate)
            {
                // A start date on or before the last closing date is refused, because those slips
                // are closed.
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str04160, DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate)));
                return false;
            }

            if (chkTodayMsg.IsChecked == true)
            {
                // With this option checked, any range that contains today is refused, for example
                // yesterday to tomorrow.
                if (termDate.SelectedDate1 <= DateTime.Today && termDate.SelectedDate2 >= DateTime.Today)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04163);
                    termDate.Focus();
                    return false;
                }
            }

            if (chkNotTodayMsg.IsChecked == true)
            {
                // With this option checked, only a range that starts and ends today is accepted.
                if (!(termDate.SelectedDate1 == DateTime.Today && termDate.SelectedDate2 == DateTime.Today))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str09309);
                    termDate.Focus();
                    return false;
                }
            }

            // 거래처 선택 체크 확인
            if (rdoCustType2.IsChecked == true)
            {
                // A named customer must have a code; an empty finder stops the run here.
                if (fbCustomer.Code == string.Empty)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04056);
                    fbCustomer.Focus();
                    return false;
                }
            }
            else if (rdoCustType3.IsChecked == true)
            {
                // At least one customer category level must be chosen; index 0 is the top item and
                // -1 is no choice.
                if (cmbCustCate1.SelectedIndex <= 0 && cmbCustCate2.SelectedIndex <= 0 && cmbCustCate3.SelectedIndex <= 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04161);
                    cmbCustCate1.Focus();
                    return false;
                }
            }

            // 품목 선택 체크 확인
            if (rdoProdType2.IsChecked == true)
            {
                if (fbProduct.Code == string.Empty)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04164);
                    fbProduct.Focus();
                    return false;
                }
            }
            else if (rdoProdType3.IsChecked == true)
            {
                // The same rule as for customer categories: at least one of the three product
                // levels must be chosen.
                if (cmbProdCate.SelectedIndex <= 0 && cmbProdGroup1.SelectedIndex <= 0 && cmbProdGroup2.SelectedIndex <= 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04168);
                    cmbProdCate.Focus();
                    return false;
                }
            }

            // 변경형식 체크 확인
            int iPriceType = ControlsUtil.GetRadioButtonCheckedIndex(m_rdoPriceTypes);

            // Index 2, 3 and 6 have no input box and need no check here; their prices come from
            // the database.
            switch (iPriceType)
            {
                case 0:
                    //단가 직접 변경은 품목을 지정한 경우에만 가능
                    if (rdoProdType2.IsChecked == false)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04162);
                        return false;
                    }

                    //단가 0원변경 체크여부
                    if (txtPrice.Value == 0 && MsgBox.ShowYesNo(Properties.Resources.Str04165, "", false) == MessageBoxResult.No)
                    {
                        // A zero price is still allowed, but only after the user confirms it.
                        txtPrice.Focus();
                        return false;
                    }

                    break;

                case 1:
                    // A 0 percent would leave every price unchanged, so it is refused. Negative
                    // percentages lower prices.
                    if (txtPercent.Value == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04166);
                        txtPercent.Focus();
                        return false;
                    }
                    break;
                case 4:
                    // A zero amount would change nothing, so it is refused.
                    if (txtPlusMinus.Value == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str09209);
                        txtPlusMinus.Focus();
                        return false;
                    }
                    break;
                case 5:
                    // Index 5 can still arrive here, for example when the user clicks that button
                    // after loading, so the special price setting is checked again.
                    if (GVar.ConfigDB.OptUseSpecialPrice == false)
                    {
                        System.Windows.MessageBox.Show("특별단가 기능을 사용하지 않습니다.");
                        return false;
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// 조건에 맞는 전표 불러오기
        /// </summary>
        /// <param name="_dtSaleM">전표 마스터 테이블</param>
        /// <param name="_dtSaleD">전표 상세 테이블</param>
        /// <returns>불러오기가 성공하였으면 true. 실패하였으면 false</returns>
        private bool LoadSales(out System.Data.DataTable _dtSaleM, out System.Data.DataTable _dtSaleD)
        {
            System.Text.StringBuilder sbQry = new System.Text.StringBuilder();

            _dtSaleM = null;
            _dtSaleD = null;

            int iPriceType = ControlsUtil.GetRadioButtonCheckedIndex(m_rdoPriceTypes);
            string sPrice;
            string sPriceNo;
            string sDcRate;

            // Column names differ by mode: the product's price column for base prices, and the
            // customer's price number and discount rate columns for the master query.
            if (m_bizMode == BizMode.BUY)
            {
                sPrice = "buyprice";
                sPriceNo = "buy_price_no";
                sDcRate = "buy_dcrate";
            }
            else
            {
                sPrice = "saleprice";
                sPriceNo = "sale_price_no";
                sDcRate = "sale_dcrate";
            }

            // FROM 절
            sbQry.Clear();
            sbQry.AppendFormat(" FROM {0} AS m", m_dbSaleMst.TableName);
            sbQry.AppendFormat(" INNER JOIN {0} AS d ON m.midx = d.midx", m_dbSaleDet.TableName);
            sbQry.Append(" INNER JOIN customers AS c ON m.ccode = c.code");
            // product_m is joined whenever box prices are on, because CalcAmount needs packqty and
            // bowlpackqty, and also for the category filter, which reads pm columns.
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                sbQry.Append(" INNER JOIN product_m AS pm ON d.pcode = pm.code");
            }
            else
            {
                if (rdoProdType3.IsChecked == true)
                {
                    sbQry.Append(" INNER JOIN product_m AS pm ON d.pcode = pm.code");
                }
            }

            if (rdoProdType3.IsChecked == true && cmbProdCate.SelectedIndex > 0)
            {
                // product_category is joined only for a chosen top category; this relies on pm
                // having been joined above, which the rdoProdType3 test guarantees.
                sbQry.Append(" INNER JOIN product_category AS pc ON pm.prod_cate_code = pc.code");
            }
            // The product_d row for the slip's office supplies the base, purchase and sale prices.
            // Being an inner join, it also drops lines whose product has no row for that office.
            sbQry.Append(" INNER JOIN product_d AS pd ON d.pcode = pd.pcode AND m.ocode = pd.ocode");
            string sFrom = sbQry.ToString();

            // WHERE 절
            sbQry.Clear();
            // The dates are the text of the date control. Only slips of the user's office and
            // lines with slip_type 0 are repriced.
            sbQry.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", termDate.Text1, termDate.Text2);
            sbQry.AppendFormat(" AND m.ocode = {0}", GVar.LoginUser.OfficeCode);
            sbQry.Append(" AND d.slip_type = 0");

            // 거래처 지정이 라디오버튼 "거래처"인지 "거래처 대/중/소분류"인 경우
            if (rdoCustType2.IsChecked == true)
            {
                if (fbCustomer.ResultMutiCode != string.Empty)
                {
                    // ResultMutiCode is appended directly after m.ccode, so it must carry its own
                    // operator and list.
                    sbQry.AppendFormat(" AND m.ccode {0}", fbCustomer.ResultMutiCode);
                }
                else
                {
                    sbQry.AppendFormat(" AND m.ccode = {0}", fbCustomer.GetCodeToInt());
                }
            }
            else if (rdoCustType3.IsChecked == true)
            {
                // Each category level narrows the customers independently; unchosen levels add
                // nothing.
                if (cmbCustCate1.SelectedIndex > 0) sbQry.AppendFormat(" AND c.cust_cate_code = {0}", cmbCustCate1.SelectedValue);
                if (cmbCustCate2.SelectedIndex > 0) sbQry.AppendFormat(" AND c.cust_cate2_code = {0}", cmbCustCate2.SelectedValue);
                if (cmbCustCate3.SelectedIndex > 0) sbQry.AppendFormat(" AND c.cust_cate3_code = {0}", cmbCustCate3.SelectedValue);
            }

            // 품목 지정이 라디오버튼 "품목"인지 "품목 대/중/소분류"인 경우
            if (rdoProdType2.IsChecked == true)
            {
                sbQry.AppendFormat(" AND d.pcode = {0}", fbProduct.GetCodeToInt());
            }
            else if (rdoProdType3.IsChecked == true)
            {
                // The top product category matches by code2 prefix, so lower categories under it
                // are included.
                if (cmbProdCate.SelectedIndex > 0) sbQry.AppendFormat(" AND pc.code2 LIKE '{0}%'", cmbProdCate.SelectedValue);
                if (cmbProdGroup1.SelectedIndex > 0) sbQry.AppendFormat(" AND pm.prod_cate_code2 = {0}", cmbProdGroup1.SelectedValue);
                if (cmbProdGroup2.SelectedIndex > 0) sbQry.AppendFormat(" AND pm.prod_cate_code3 = {0}", cmbProdGroup2.SelectedValue);
            }
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                sbQry.AppendFormat(" AND d.scode = {0}", cmbStoreHouses.SelectedValue);
            }
            if (GVar.ConfigDB.AddonMelsavia && m_bizMode != BizMode.BUY)
            {
                // With AddonMelsavia in sale mode, slips whose signup_ing is not 0 are left out.
                sbQry.Append(" AND m.signup_ing = 0");
            }
            string sWhere = sbQry.ToString();

            // 원 자료 가져오기
            sbQry.Clear();
            sbQry.Append("SELECT d.*");
            sbQry.Append(", m.ocode ");
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                sbQry.Append(", pm.packqty, pm.bowlpackqty");
            }

            // 기초단가, 최종매입단가를 가져올 필요가 있다면 가져 온다.
            if (iPriceType == 2 || iPriceType == 6)
            {
                // The multi price (2) and price policy (6) paths need all three product prices
                // from product_d.
                sbQry.Append(", pd.buyprice, pd.saleprice, pd.baseprice");
            }
            else if (iPriceType == 3)
            {
                // The base price path (3) needs only the mode's own price, read as basic_price.
                sbQry.AppendFormat(", pd.{0} AS basic_price", sPrice);
            }
            sbQry.Append(sFrom);
            sbQry.Append(sWhere);
            //전표번호, 순번 순으로 정렬
            sbQry.Append(" ORDER BY d.midx, d.seq");

            _dtSaleD = GVar.Db.GetDataTable(sbQry.ToString(), true, false);
            // No matching lines stops the run with a message before anything is written.
            if (_dtSaleD == null || _dtSaleD.Rows.Count < 1)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04172);
                return false;
            }

            // The user confirms using the line count; declining returns false with nothing
            // changed.
            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04173, _dtSaleD.Rows.Count), "", false) == MessageBoxResult.No)
            {
                return false;
            }

            // 전표 마스터 자료 가져오기
            sbQry.Clear();
            sbQry.Append(" SELECT * FROM");
            sbQry.Append(" (");
            // The inner query reuses the same FROM and WHERE text so it covers exactly the slips
            // just loaded. Grouping gives one row per slip, carrying the customer's code, VAT
            // type, price_no and dcrate.
            sbQry.Append(" SELECT");
            sbQry.Append(" m.midx AS distinct_midx");
            sbQry.Append(", c.code, c.vattype");
            sbQry.AppendFormat(", c.{0} AS price_no", sPriceNo);
            sbQry.AppendFormat(", c.{0} AS dcrate", sDcRate);
            sbQry.Append(sFrom);
            sbQry.Append(sWhere);
            sbQry.AppendFormat(" GROUP BY m.midx, c.code, c.vattype, c.{0}, c.{1}", sPriceNo, sDcRate);
            sbQry.Append(") AS a");
            // Joining back to the master table adds every master column, such as ccode, dealdate
            // and ocode, which CalcAmount and the price lookups read.
            sbQry.AppendFormat(" INNER JOIN {0} AS m ON a.distinct_midx = m.midx", m_dbSaleMst.TableName);

            _dtSaleM = GVar.Db.GetDataTable(sbQry.ToString(), true, false);
            // The midx key lets ChangeSalesPrice find each line's master with Rows.Find.
            GVar.Db.CreateTablePrimaryKey(_dtSaleM, "midx");

            return true;
        }

        /// <summary>
        /// 전표 단가 변경. 전표 합계금액 등을 재계산하고 DB에 저장한다.
        /// </summary>
        /// <param name="_dtSaleM">전표 마스터 테이블</param>
        /// <param name="_dtSaleD">전표 상세 테이블</param>
        /// <returns>변경된 전표 개수. 실패하였으면 -1</returns>
        private int ChangeSalesPrice(System.Data.DataTable _dtSaleM, System.Data.DataTable _dtSaleD)
        {
            int cnt = 0;
            bool bUpdatedMaster = false;

            // 진행 대화 상자 띄우기
            ProgressDialog progDlg = new ProgressDialog();
            // The progress bar counts detail lines, and Increase is called once per line.
            progDlg.Show(this, Properties.Resources.Str04175, _dtSaleD.Rows.Count);

            // 로그 헤더 쓰기
            WriteLog(string.Format("{0}\t{1}\t{2}\t{3}", Properties.Resources.Str00116, Properties.Resources.Str00117, Properties.Resources.Str06637, Properties.Resources.Str06638));

            // The index is read once, so every line in a run follows the same price rule.
            int iPriceType = ControlsUtil.GetRadioButtonCheckedIndex(m_rdoPriceTypes);

            System.Data.DataRow dtRowSaleMPrev = null;
            foreach (System.Data.DataRow dtRowSaleD in _dtSaleD.Rows)
            {
                progDlg.Increase();

                // 이전 전표번호와 현재 전표번호가 다를 때에는 거래명세 마스터를 변경시킨다
                if (dtRowSaleMPrev == null || dtRowSaleMPrev["midx"] != dtRowSaleD["midx"])
                {
                    // Before another master row is fetched, the one held so far is saved, but only
                    // if at least one of its lines was changed.
                    if (dtRowSaleMPrev != null && bUpdatedMaster)
                    {
                        UpdateSaleMst(dtRowSaleMPrev);
                    }

                    // A line whose master is not found is skipped with no price change;
                    // bUpdatedMaster has already been reset.
                    dtRowSaleMPrev = _dtSaleM.Rows.Find(dtRowSaleD["midx"]);
                    bUpdatedMaster = false;

                    if (dtRowSaleMPrev == null)
                    {
                        continue;
                    }
                }

                double dSrcPrice = (double)dtRowSaleD["price"];
                // Starting from the old price means a rule that finds nothing leaves the line
                // unchanged, and it is then not saved.
                double dDestPrice = dSrcPrice;

                switch (iPriceType)
                {
                    case 0: // 단가
                        dDestPrice = (double)txtPrice.Value;
                        // Each case passes a price kind and a note to ProductTable.inputPriceType:
                        // 0 with a text for direct, percent and amount changes, 1 for base, 2 for
                        // special, 3 for multi and 4 for event prices.
                        ProductTable.inputPriceType(dtRowSaleD, 0, "일괄변경");
                        break;
                    case 1: // 증감률
                        // Example: price 1000 with 10 gives 1000 × 110 / 100 = 1100; with -15 it
                        // gives 850. The result is then passed through FnPrice.GetRoundedPrice for
                        // this mode.
                        dDestPrice = dSrcPrice * (100 + (double)txtPercent.Value) / 100;
                        dDestPrice = FnPrice.GetRoundedPrice(GVar.Db, dDestPrice, m_bizMode, "");
                        if (txtPercent.Value > 0)
                        {
                            // The note carries the size of the change; a decrease is written as a
                            // positive number with 인하, for example -15 gives "15% 인하(일괄변경)".
                            ProductTable.inputPriceType(dtRowSaleD, 0, txtPercent.Value.ToString() + "% 인상(일괄변경)");
                        }
                        else if (txtPercent.Value < 0)
                        {
                            ProductTable.inputPriceType(dtRowSaleD, 0, (txtPercent.Value * -1).ToString() + "% 인하(일괄변경)");
                        }
                        else
                        {
                            ProductTable.inputPriceType(dtRowSaleD, 0, "일괄변경");
                        }
                        break;
                    case 2: // 거래처 멀티단가
                        int iPriceNo = (int)dtRowSaleMPrev["price_no"];

                        // A customer without a price number, that is 0, keeps the old price but is
                        // still marked with kind 3 below.
                        if (iPriceNo > 0)
                        {
                            int iOcode = (int)dtRowSaleMPrev["ocode"];
                            int iPcode = (int)dtRowSaleD["pcode"];
                            double dBuyPrice = (double)dtRowSaleD["buyprice"];
                            double dSalePrice = (double)dtRowSaleD["saleprice"];
                            double dBasePrice = (double)dtRowSaleD["baseprice"];

                            double dDestPriceNew = FnPrice.GetMultiPrice(GVar.Db, iPcode,
                                iPriceNo, m_bizMode, iOcode, dBuyPrice, dSalePrice, dBasePrice);

                            // A result of -1 means no multi price was found, so the line keeps its
                            // old price.
                            if (dDestPriceNew != -1)
                            {
                                dDestPrice = dDestPriceNew;
                            }
                        }
                        // When g_iMPriceSelection is 1, the office-wide multi price number is
                        // recorded instead of the customer's own.
                        if (GVar.ConfigDB.g_iMPriceSelection == 1) //사업장별
                        {
                            ProductTable.inputPriceType(dtRowSaleD, 3, "일괄변경", GVar.ConfigDB.g_iMultiPriceNo, m_bizMode);
                        }
                        else //거래처별
                        {
                            ProductTable.inputPriceType(dtRowSaleD, 3, "일괄변경", iPriceNo, m_bizMode);
                        }
                        break;
                    case 3: // 기초단가
                        // basic_price is the product_d column for this office and mode, loaded
                        // only for index 3.
                        dDestPrice = (double)dtRowSaleD["basic_price"];
                        ProductTable.inputPriceType(dtRowSaleD, 1, "일괄변경");
                        break;
                    case 4:
                        // Example: price 1000 with -50 gives 950 and with 120 gives 1120; the
                        // result is rounded the same way as the percent path.
                        dDestPrice = dSrcPrice + (double)txtPlusMinus.Value;
                        dDestPrice = FnPrice.GetRoundedPrice(GVar.Db, dDestPrice, m_bizMode, "");
                        if (txtPlusMinus.Value > 0)
                        {
                            ProductTable.inputPriceType(dtRowSaleD, 0, txtPlusMinus.Value.ToString() + "원 인상(일괄변경)");
                        }
                        else if (txtPlusMinus.Value < 0)
                        {
                            ProductTable.inputPriceType(dtRowSaleD, 0, (txtPlusMinus.Value * -1).ToString() + "원 인하(일괄변경)");
                        }
                        else
                        {
                            ProductTable.inputPriceType(dtRowSaleD, 0, "일괄변경");
                        }
                        break;
                    case 5: // 특별단가
                        if (GVar.ConfigDB.OptUseSpecialPrice)
                        {
                            // 특별단가를 가져온다.
                            if (FnPrice.GetSpecialPrice(GVar.Db, (int)dtRowSaleD["pcode"], (int)dtRowSaleMPrev["ccode"], m_bizMode, (DateTime)dtRowSaleMPrev["dealdate"]) != -1)
                            {
                                dDestPrice = FnPrice.GetSpecialPrice(GVar.Db, (int)dtRowSaleD["pcode"], (int)dtRowSaleMPrev["ccode"], m_bizMode, (DateTime)dtRowSaleMPrev["dealdate"]);
                            }
                        }
                        // The special kind is recorded even when no special price was found.
                        ProductTable.inputPriceType(dtRowSaleD, 2, "일괄변경");
                        break;
                    case 6: // 단가정책
                        int iCustPriceNo = (int)dtRowSaleMPrev["price_no"];
                        int iCcode = (int)dtRowSaleMPrev["ccode"];
                        int iOcodePolicy = (int)dtRowSaleMPrev["ocode"];
                        int iPcodePolicy = (int)dtRowSaleD["pcode"];
                        double dBuyPriceCustPrice = (double)dtRowSaleD["buyprice"];
                        double dSalePriceCustPrice = (double)dtRowSaleD["saleprice"];
                        double dBasePriceCustPrice = (double)dtRowSaleD["baseprice"];

                        // The customer price is looked up with the slip's own date, so date-bound
                        // prices follow when the slip was made.
                        double destPrice = FnPrice.GetCustPrice(GVar.Db, iPcodePolicy, iCcode,
                            m_bizMode, iOcodePolicy, (DateTime)dtRowSaleMPrev["dealdate"],
                            iCustPriceNo, dBuyPriceCustPrice, dSalePriceCustPrice, dBasePriceCustPrice);
                        if (destPrice != -1)
                        {
                            dDestPrice = destPrice;
                        }
                        // FnPrice.LastPriceKind is set by the GetCustPrice call just above, so it
                        // must be read right after that call. Its value picks the kind recorded
                        // for the line.
                        switch (FnPrice.LastPriceKind)
                        {
                            case FnPrice.PriceKind.EVENT:
                                ProductTable.inputPriceType(dtRowSaleD, 4, "일괄변경", iCustPriceNo, m_bizMode);
                                break;
                            case FnPrice.PriceKind.MULTI:
                                if (GVar.ConfigDB.g_iMPriceSelection == 1) //사업장별
                                {
                                    ProductTable.inputPriceType(dtRowSaleD, 3, "일괄변경", GVar.ConfigDB.g_iMultiPriceNo, m_bizMode);
                                }
                                else //거래처별
                                {
                                    ProductTable.inputPriceType(dtRowSaleD, 3, "일괄변경", iCustPriceNo, m_bizMode);
                                }
                                break;
                            case FnPrice.PriceKind.SPECIAL:
                                ProductTable.inputPriceType(dtRowSaleD, 2, "일괄변경", iCustPriceNo, m_bizMode);
                                break;
                            case FnPrice.PriceKind.DEFAULT:
                                ProductTable.inputPriceType(dtRowSaleD, 1, "일괄변경", iCustPriceNo, m_bizMode);
                                break;
                        }
                        break;
                }
                // Only changed prices lead to a recalculation and a save; an unchanged line still
                // counts as loaded but not as changed.
                if (dSrcPrice != dDestPrice)
                {
                    dtRowSaleD["price"] = dDestPrice;

                    // The log line and the count are added only when both steps succeed; since
                    // CalcAmount always returns true, UpdateSaleDet decides.
                    if (CalcAmount(dtRowSaleMPrev, dtRowSaleD) && UpdateSaleDet(dtRowSaleMPrev, dtRowSaleD))
                    {
                        bUpdatedMaster = true;
                        WriteLog(string.Format("{0}\t{1}\t{2}\t{3}", dtRowSaleD["midx"], dtRowSaleD["seq"], dSrcPrice, dDestPrice));
                        cnt++;
                    }
                }
            }
            progDlg.Close();

            // 거래명세 마스터 UPDATE
            if (dtRowSaleMPrev != null && bUpdatedMaster)
            {
                // The loop saves a master only when it moves to another one, so the last master
                // must be saved here after the loop ends.
                UpdateSaleMst(dtRowSaleMPrev);
            }

            return cnt;
        }

        /// <summary>
        /// 전표 금액 재계산하여 DATAROW 객체 갱신. 단가 변경 후에 호출 필요.
        /// </summary>
        /// <param name="_rowSaleM">변경할 전표 마스터 DATAROW 객체</param>
        /// <param name="_rowSaleD">변경할 전표 상세 DATAROW 객체</param>
        /// <returns>금액 재계산에 성공하였으면 true. 실패하였으면 false</returns>
        private bool CalcAmount(System.Data.DataRow _rowSaleM, System.Data.DataRow _rowSaleD)
        {
            double dblSupAmt = 0, dblVat = 0, dblTotAmt = 0, dblDc = 0;
            double dblPrice = (double)_rowSaleD["price"], dblBoxPrice = 0, dblBoxQty = 0, dblBowlQty = 0, dblPceQty = 0;
            int iPackqty = 0, iBowlPackqty = 0;

            // With box prices on, the box, bowl and piece quantities and the pack sizes are read
            // from the line; they are used only in the box total below.
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                dblBoxPrice = (double)_rowSaleD["box_price"];
                dblBoxQty = (double)_rowSaleD["box_qty"];
                dblBowlQty = (double)_rowSaleD["bowl_qty"];
                dblPceQty = (double)_rowSaleD["pce_qty"];
                iPackqty = (int)_rowSaleD["packqty"];
                iBowlPackqty = (int)_rowSaleD["bowlpackqty"];
            }

            // A zero price skips every calculation, so supply amount, VAT, discount and total are
            // all written as 0.
            if (dblPrice != 0)
            {
                int iCcode = (int)_rowSaleM["ccode"];
                int iPcode = (int)_rowSaleD["pcode"];
                double dblQty = (double)_rowSaleD["qty"];
                double dblTot = 0;

                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    double dblCostBowl = 0, dblCostPce = 0;

                    if (iPackqty > 0)
                    {
                        // The box price is the unit price times the pieces per box, rounded to the
                        // amount decimals; for example, 500 × 12 = 6000. Without a pack size the
                        // box price equals the unit price.
                        dblBoxPrice = Math.Round((dblPrice * iPackqty), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        dblBoxPrice = dblPrice;
                    }

                    double dblCostBox = dblBoxQty * dblBoxPrice;
                    dblCostBowl = iBowlPackqty * dblBowlQty * dblPrice;
                    dblCostPce = dblPceQty * dblPrice;

                    // Example: 2 boxes at 6000, 1 bowl of 3 pieces and 4 single pieces at 500 give
                    // 12000 + 1500 + 2000 = 15500.
                    dblTot = Math.Round(dblCostBox + dblCostBowl + dblCostPce, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                }
                else
                {
                    // Without box prices, the total is quantity times price; for example, 3 × 1100
                    // = 3300, rounded away from zero to the amount decimals.
                    dblTot = Math.Round(dblQty * dblPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                }

                // The line's tax type and the customer's VAT calculation type (vattype from the
                // master query) decide how the total splits into supply amount and VAT.
                TaxType taxType = (TaxType)Convert.ToSByte(_rowSaleD["tax_type"]);
                TaxCalculateType vatType = (TaxCalculateType)Convert.ToSByte(_rowSaleM["vattype"]);

                // A first split without discount gives dblTotAmt, which the discount lookup below
                // needs as input.
                FnPrice.GetAmtVatTot(dblTot, taxType, vatType, out dblSupAmt, out dblVat, out dblTotAmt, 0, m_bizMode);

                bool IsDiscount = false;

                double tmp_dc;

                // The discount depends on the slip date, customer, product, the customer's dcrate
                // from the master query, quantity, price and the undiscounted total.
                tmp_dc = FnPrice.GetAllDiscount(GVar.Db, m_bizMode, (DateTime)_rowSaleM["dealdate"],
                    iCcode, iPcode, (double)_rowSaleM["dcrate"], dblQty, dblPrice, IsDiscount, dblTotAmt, out bool noPay);

                // When noPay is set, the discount is left at 0 and the first split stands.
                if (noPay == false)
                {
                    dblDc = tmp_dc;
                    if (dblDc != 0)
                    {
                        // The split is redone only for a nonzero discount, passing the discount
                        // into the same calculation.
                        FnPrice.GetAmtVatTot(dblTot, taxType, vatType, out dblSupAmt, out dblVat, out dblTotAmt, dblDc, m_bizMode);
                    }
                }
            }

            if (GVar.ConfigDB.AddonBoxPrice)
            {
                // The recalculated box price is written back so the saved line matches its new
                // unit price.
                _rowSaleD["box_price"] = dblBoxPrice;
            }

            _rowSaleD["sup_amt"] = dblSupAmt;
            _rowSaleD["vat"] = dblVat;
            _rowSaleD["dc"] = dblDc;
            _rowSaleD["tot_amt"] = dblTotAmt;

            // Always returns true, so callers cannot tell a failed calculation from a good one.
            return true;
        }

        /// <summary>
        /// 거래명세 마스터 UPDATE
        /// </summary>
        /// <param name="_dtRowMst">거래명세 마스터 데이터 로우</param>
        /// <returns>UPDATE에 성공하였으면 true. 실패하였으면 false</returns>
        private bool UpdateSaleMst(System.Data.DataRow _dtRowMst)
        {
            // The updater code is assigned through TableBase.ChangedAssign before the update, and
            // the timestamp flag is passed to UpdateField. Callers ignore the result.
            DbObject.TableBase.ChangedAssign(_dtRowMst, "data_updater", GVar.LoginUser.UserCode);

            if (m_dbSaleMst.UpdateField(_dtRowMst, "data_updated", true) == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 거래명세 상세 UPDATE
        /// </summary>
        /// <param name="_rowSaleM">거래명세 마스터 데이터 로우</param>
        /// <param name="_rowSaleD">거래명세 상세 데이터 로우</param>
        /// <returns>UPDATE에 성공하였으면 true. 실패하였으면 false</returns>
        private bool UpdateSaleDet(System.Data.DataRow _rowSaleM, System.Data.DataRow _rowSaleD)
        {
            // The updater is set on the detail row before it is saved, so the update records the
            // current user.
            _rowSaleD["data_updater"] = GVar.LoginUser.UserCode;

            //단가변경
            if (chkSaveSpecialPrice.IsChecked == true)
            {
                // With AddonMarsaYn, a zero price is not marked as special; otherwise every saved
                // line is marked when the option is checked.
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    if ((double)_rowSaleD["price"] != 0)  //단가가 0이 아닌경우
                        ProductTable.inputPriceType(_rowSaleD, 2, "일괄변경");
                }
                else
                    ProductTable.inputPriceType(_rowSaleD, 2, "일괄변경");
            }

            if (chkSaveBasicPrice.IsChecked == true)
            {
                ProductTable.inputPriceType(_rowSaleD, 1, "일괄변경");
            }

            // 거래명세 상세 UPDATE
            if (m_dbSaleDet.UpdateRow(_rowSaleD, _rowSaleM, true, DataInputPath.BASIC_PRICE_CHANGE) == false)
            {
                // If the detail update fails, the special and base prices are not saved and the
                // line is not counted.
                return false;
            }

            double dblPrice = (double)_rowSaleD["price"];
            int iPcode = (int)_rowSaleD["pcode"];
            int iCcode = (int)_rowSaleM["ccode"];

            // The special price is stored for the slip's customer and product after the line is
            // saved; with AddonMarsaYn, zero prices are skipped again.
            if (chkSaveSpecialPrice.IsChecked == true)
            {
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    if (dblPrice != 0)  //단가가 0이 아닌경우
                        SpecialpriceTable.SaveSpecialPrice(GVar.Db, dblPrice, iPcode, iCcode, m_bizMode);
                }
                else
                    SpecialpriceTable.SaveSpecialPrice(GVar.Db, dblPrice, iPcode, iCcode, m_bizMode);

            }

            if (chkSaveBasicPrice.IsChecked == true)
            {
                // The base price is stored per product and mode, so the last line saved for a
                // product sets its base price.
                ProductTable.SaveBasePrice(GVar.Db, dblPrice, iPcode, m_bizMode);
            }

            return true;
        }

        /// <summary>
        /// 로그 기록 파일에 로그 쓰기
        /// </summary>
        /// <param name="msg">로그 글</param>
        private void WriteLog(string msg)
        {
            // Each entry starts with the time of day and a tab and ends with a line break; the
            // daily file name carries the date.
            string sWrite = string.Format("{0}\t{1}{2}", DateTime.Now.ToString("HH:mm:ss"), msg, Environment.NewLine);
            try
            {
                // AppendAllText creates the file if needed. On an error, each failed line shows
                // its own message box and the run continues.
                System.IO.File.AppendAllText(m_sLogFilePath, sWrite);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }
        #endregion 내부조정 함수 DataUpdateMain() : 운영구분대로 거래명세 자료 변경

        #region 거래처별 단가변경
        // 전표 조회
        private void RefreshSheet(int _midx = -1)
        {
            System.Text.StringBuilder bufStr = new System.Text.StringBuilder();

            // The price column starts at 0 for the user to fill in. midx is a comma-separated list
            // of the slips involved, later used in an IN clause, and ori_price is the lowest
            // current price.
            bufStr.Append("SELECT m.ccode, p.code AS pcode, p.code1, p.name AS pname, p.norm AS pnorm, p.unit AS unit, 0 as price,");
            bufStr.Append(" GROUP_CONCAT(DISTINCT m.midx ORDER BY m.midx ASC) AS midx, SUM(IFNULL(d.taxno, 0)) AS taxno, SUM(m.receipt_yn) AS receipt,");
            bufStr.Append(" SUM(d.tot_amt) AS sum_price, SUM(d.qty) AS sum_qty, MIN(d.price) AS ori_price");
            bufStr.Append(" FROM sale_m AS m");
            bufStr.Append(" INNER JOIN sale_d AS d ON m.midx = d.midx");
            bufStr.Append(" INNER JOIN product_m AS p ON d.pcode = p.code");
            bufStr.Append(" INNER JOIN product_d AS pd ON p.code = pd.pcode");
            bufStr.Append(" INNER JOIN customers AS c ON m.ccode = c.code");
            // Only zero-price lines are listed, and the query always reads the sale tables.
            bufStr.AppendFormat(" WHERE d.price = 0 AND m.dealdate BETWEEN '{0}' AND '{1}'", termDate.Text1, termDate.Text2);
            // Both the slip and the product's office row must belong to the user's office.
            bufStr.AppendFormat(" AND m.ocode = {0} AND pd.ocode = {0}", GVar.LoginUser.OfficeCode);

            // 거래처 조건
            if (rdoCustType2.IsChecked == true)
            {
                // Unlike LoadSales, an empty customer finder adds no customer filter here, so all
                // customers in the range are listed.
                if (fbCustomer.ResultMutiCode != string.Empty)
                {
                    bufStr.AppendFormat(" AND m.ccode {0}", fbCustomer.ResultMutiCode);
                }
                else if (fbCustomer.Code != string.Empty)
                {
                    bufStr.AppendFormat(" AND m.ccode = {0}", fbCustomer.GetCodeToInt());
                }
            }
            else if (rdoCustType3.IsChecked == true)
            {
                if (cmbCustCate1.SelectedIndex != 0)
                    bufStr.AppendFormat(" AND c.cust_cate_code = {0}", cmbCustCate1.SelectedValue);
                if (cmbCustCate2.SelectedIndex != 0)
                    bufStr.AppendFormat(" AND c.cust_cate2_code = {0}", cmbCustCate2.SelectedValue);
                if (cmbCustCate3.SelectedIndex != 0)
                    bufStr.AppendFormat(" AND c.cust_cate3_code = {0}", cmbCustCate3.SelectedValue);
            }

            // Grouping by product gives one grid row per product, with quantities and amounts
            // summed over all matching customers.
            bufStr.Append(" GROUP BY p.code");

            string sQry = bufStr.ToString();

            m_dtTableMain = GVar.Db.GetDataTable(sQry);
            if (m_dtTableMain == null)
            {
                return;
            }
            // The DataTable itself becomes the ItemsSource, which changeSelectedPrice later casts
            // back.
            dataGrid1.ItemsSource = m_dtTableMain;

            // Appending to the GROUP BY gives one row per product and customer, which UpdateDetail
            // uses to adjust each customer's receivable.
            bufStr.Append(" , m.ccode");

            sQry = bufStr.ToString();

            m_dtTableCust = GVar.Db.GetDataTable(sQry);
        }
        #endregion

        #region 선택항목 단가변경
        /// <summary>
        /// Product choices 1 to 3 show the price-rule box and hide the grid and its refresh button;
        /// rdoProdType4 does the opposite.
        /// </summary>
        private void rdoProdType1_Click(object sender, RoutedEventArgs e)
        {
            gbPriceChange.Visibility = Visibility.Visible;
            gbPriceChangeGrid.Visibility = Visibility.Collapsed;
            btnRefresh.Visibility = Visibility.Collapsed;
        }

        private void rdoProdType2_Click(object sender, RoutedEventArgs e)
        {
            gbPriceChange.Visibility = Visibility.Visible;
            gbPriceChangeGrid.Visibility = Visibility.Collapsed;
            btnRefresh.Visibility = Visibility.Collapsed;
        }

        private void rdoProdType3_Click(object sender, RoutedEventArgs e)
        {
            gbPriceChange.Visibility = Visibility.Visible;
            gbPriceChangeGrid.Visibility = Visibility.Collapsed;
            btnRefresh.Visibility = Visibility.Collapsed;
        }

        private void rdoProdType4_Click(object sender, RoutedEventArgs e)
        {
            gbPriceChange.Visibility = Visibility.Collapsed;
            gbPriceChangeGrid.Visibility = Visibility.Visible;
            btnRefresh.Visibility = Visibility.Visible;
        }
        private void changeSelectedPrice()
        {
            int iCcode = fbCustomer.GetCodeToInt();
            // With a named customer chosen, a missing code stops the save before any row is read.
            if (rdoCustType2.IsChecked == true && iCcode == 0)
            {
                MsgBox.ShowInformation("거래처를 입력해주시기 바랍니다.");
                return;
            }
            // If a customer radio button or the mouse-leave handler has cleared the grid, the
            // source is null and nothing is saved.
            System.Data.DataTable _dtTable = (System.Data.DataTable)dataGrid1.ItemsSource;
            if (_dtTable == null)
            {
                return;
            }

            foreach (System.Data.DataRow row in _dtTable.Rows)
            {
                int iPcode = (int)row["pcode"];
                int iPrice = Convert.ToInt32(row["price"]);
                // Rows left at price 0 are skipped, so only the products the user priced are
                // written.
                if (iPrice != 0)
                    // DB 업데이트
                    if (UpdateDetail(row) == false)
                    {
                        // On failure the row's typed price is reverted, so the grid shows what was
                        // not saved.
                        row.RejectChanges();
                    }
            }
            // The message is shown even when some rows failed or none were priced.
            MsgBox.ShowInformation("단가가 수정되었습니다.");
        }
        private bool UpdateDetail(System.Data.DataRow _dtRow)
        {
            System.Text.StringBuilder bufStr = new System.Text.StringBuilder();

            bufStr.Append("UPDATE sale_d ");
            bufStr.Append(" SET");
            bufStr.AppendFormat(" price = {0},", _dtRow["price"]);
            // The tax rule here is fixed: tax type 0 puts the whole amount in sup_amt with no VAT,
            // and other types split 10/11 and 1/11. Example: qty 2 at 1100 gives tot 2200, sup
            // 2000 and VAT 200.
            bufStr.AppendFormat(" sup_amt = IF(tax_type=0, ROUND((qty * {0})), ROUND((qty * {0}) * (10/11))),", _dtRow["price"]);
            bufStr.AppendFormat(" vat = IF(tax_type=0, 0, ROUND((qty * {0}) * (1/11))),", _dtRow["price"]);
            bufStr.AppendFormat(" tot_amt = qty * {0},", _dtRow["price"]);
            bufStr.Append(" data_updated = NOW(),");
            bufStr.AppendFormat(" data_updater = {0}", GVar.LoginUser.UserCode);
            // The WHERE repeats price = 0, so lines repriced by an earlier save are not changed
            // again.
            bufStr.AppendFormat(" WHERE midx IN({0}) AND pcode = {1} AND price = 0", _dtRow["midx"], _dtRow["pcode"]);

            string sQry = bufStr.ToString();
            // Zero rows changed counts as failure, for example when another save has already
            // priced these lines.
            if (GVar.Db.ExecuteNonQuery(sQry) <= 0)
            {
                return false;
            }

            bufStr.Clear();
            bufStr.Append("UPDATE sale_m ");
            bufStr.Append(" SET");
            bufStr.Append(" data_updated = NOW(),");
            bufStr.AppendFormat(" data_updater = {0}", GVar.LoginUser.UserCode);
            // Only the timestamp and updater of the affected slips change; the master totals are
            // not recalculated here.
            bufStr.AppendFormat(" WHERE midx IN({0})", _dtRow["midx"]);

            sQry = bufStr.ToString();
            if (GVar.Db.ExecuteNonQuery(sQry) <= 0)
            {
                return false;
            }

            // Uses the per-customer rows from the last refresh, so a product's receivable change
            // is split by customer.
            var image = m_dtTableCust.Select("pcode = " + _dtRow["pcode"].ToString());
            foreach (var child in image)
            {
                bufStr.Clear();
                bufStr.Append("UPDATE customers ");
                bufStr.Append(" SET");
                // The receivable drops by the old amount and rises by price times quantity; for
                // example, an old sum of 0, a price of 1100 and 2 units raise it by 2200.
                bufStr.AppendFormat(" cur_recvbl = cur_recvbl - {0} + {1},", child["sum_price"], Math.Round((Convert.ToInt32(_dtRow["price"]) * Convert.ToDouble(child["sum_qty"]))));
                bufStr.Append(" data_updated = NOW(),");
                bufStr.AppendFormat(" data_updater = {0}", GVar.LoginUser.UserCode);
                bufStr.AppendFormat(" WHERE code = {0}", child["ccode"]);

                sQry = bufStr.ToString();
                if (GVar.Db.ExecuteNonQuery(sQry) <= 0)
                {
                    return false;
                }
                if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                {
                    // The balance is old minus new, here 0 - 2200 = -2200; it is passed negated,
                    // so the office balance also rises by 2200.
                    double dblBalance = GMod.ConvertToDouble(child["sum_price"]) - Math.Round((Convert.ToInt32(_dtRow["price"]) * Convert.ToDouble(child["sum_qty"])));
                    OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, GMod.ConvertToInt(child["ccode"]), GVar.LoginUser.OfficeCode, "recvbl", -dblBalance);
                }
            }

            return true;
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        /// <summary>
        /// Changing the customer scope clears the grid, so prices cannot be saved against rows read
        /// under another scope.
        /// </summary>
        private void rdoCustType1_Click(object sender, RoutedEventArgs e)
        {
            dataGrid1.ItemsSource = null;
        }

        private void rdoCustType2_Click(object sender, RoutedEventArgs e)
        {
            dataGrid1.ItemsSource = null;
        }

        private void rdoCustType3_Click(object sender, RoutedEventArgs e)
        {
            dataGrid1.ItemsSource = null;
        }

        private void fbCustomer_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Leaving the finder with no customer chosen also clears the grid, for the same
            // reason.
            if (rdoCustType2.IsChecked == true && fbCustomer.GetCodeToInt() == 0)
            {
                dataGrid1.ItemsSource = null;
            }
        }

        #endregion
        private void chkCustPriceRateYn_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox does nothing without AddonGarmelin, since the rate path only exists
            // with it.
            if (GVar.ConfigDB.AddonGarmelin == false)
            {
                return;
            }
            SetScreen();
        }

        private void SetScreen()
        {
            // In rate mode the product and price panels are disabled, because the rate path uses
            // neither the product filters nor the price rules.
            if (chkCustPriceRateYn.IsChecked == true)
            {
                stp_prod.IsEnabled = false;
                stp_price.IsEnabled = false;
            }
            else
            {
                stp_prod.IsEnabled = true;
                stp_price.IsEnabled = true;
            }

        }

        private bool GarmelinDataUpdate()
        {
            if (GVar.ConfigDB.AddonGarmelin == false)
            {
                return false;
            }

            if (!IsValid_Garmelin()) // 컨트롤 입력 유효성 검사
                return false;
            System.Data.DataTable dtTempCateGoryM;
            // Without product categories marked for the rate, the run stops with a message before
            // any slips are read.
            if (!IsSetCateGory_Garmelin(out dtTempCateGoryM))
            {
                System.Windows.MessageBox.Show("농산물 이익률 계산을 적용할 대분류가 설정되지 않았습니다.\n확인후 다시 시도하여 주십시오.", "확인");
                return false;
            }

            System.Data.DataTable dtSaleM, dtSaleD;
            // After loading and confirmation, the same start log is written as in the rule-based
            // path.
            if (!LoadSales_Garmelin(out dtSaleM, out dtSaleD)) // 조건에 맞는 전표 불러오기
                return false;

            WriteStartLog(); // 로그 시작

            // 전표 단가 변경
            int cnt = ChangeSalesPrice_Garmelin(dtSaleM, dtSaleD, dtTempCateGoryM);

            WriteLog("-------------------------------");
            WriteLog(string.Format(Properties.Resources.Str04155, dtSaleD.Rows.Count));
            WriteLog(string.Format(Properties.Resources.Str04167, cnt));
            WriteLog("-------------------------------");

            MsgBox.ShowInformation(string.Format(Properties.Resources.Str04169, dtSaleD.Rows.Count, cnt));

            return true;
        }

        private bool IsValid_Garmelin()
        {
            // 마감일보다 전표일자가 이전이면 수정불가
            if (termDate.SelectedDate1 <= GVar.ConfigDB.LastClosingDate)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str04160, DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate)));
                return false;
            }

            if (chkTodayMsg.IsChecked == true)
            {
                if (termDate.SelectedDate1 <= DateTime.Today && termDate.SelectedDate2 >= DateTime.Today)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04163);
                    termDate.Focus();
                    return false;
                }
            }

            // 거래처 선택 체크 확인
            if (rdoCustType2.IsChecked == true)
            {
                if (fbCustomer.Code == string.Empty)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04056);
                    fbCustomer.Focus();
                    return false;
                }
            }
            else if (rdoCustType3.IsChecked == true)
            {
                if (cmbCustCate1.SelectedIndex <= 0 && cmbCustCate2.SelectedIndex <= 0 && cmbCustCate3.SelectedIndex <= 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04161);
                    cmbCustCate1.Focus();
                    return false;
                }
            }

            return true;
        }
        private bool IsSetCateGory_Garmelin(out System.Data.DataTable _dtCateGoryM)
        {
            _dtCateGoryM = null;
            string sWhere = string.Empty;

            // Products are included whose level-2 category shares its first three code2 characters
            // with a level-0 category flagged custpriceyn = 1.
            sWhere = "SELECT a.code, a.name AS pname";
            sWhere = sWhere + " FROM product_m AS a";
            sWhere = sWhere + " INNER JOIN";
            sWhere = sWhere + " (SELECT * FROM product_category AS pc";
            sWhere = sWhere + " WHERE";
            sWhere = sWhere + " pc.lv = 2";
            sWhere = sWhere + " AND LEFT(pc.code2, 3) IN";
            sWhere = sWhere + " (";
            sWhere = sWhere + " SELECT LEFT(code2, 3)";
            sWhere = sWhere + " FROM product_category AS pc";
            sWhere = sWhere + " WHERE";
            sWhere = sWhere + " pc.lv = 0";
            sWhere = sWhere + " AND pc.custpriceyn = 1";
            sWhere = sWhere + " GROUP BY LEFT(code2, 3)";
            sWhere = sWhere + " )) as pc ON a.prod_cate_code = pc.code";

            _dtCateGoryM = GVar.Db.GetDataTable(sWhere);
            if (_dtCateGoryM == null)
            {
                return false;
            }
            // An empty result means no category is flagged, and GarmelinDataUpdate stops with its
            // message.
            if (_dtCateGoryM.Rows.Count == 0)
            {
                return false;
            }

            System.Data.DataColumn col_buyprice = new System.Data.DataColumn("buy_price", typeof(double));
            col_buyprice.DefaultValue = 0;
            _dtCateGoryM.Columns.Add(col_buyprice);

            System.Data.DataColumn col_saleprice = new System.Data.DataColumn("sale_price", typeof(double));
            col_saleprice.DefaultValue = 0;
            _dtCateGoryM.Columns.Add(col_saleprice);

            return true;
        }

        private bool LoadSales_Garmelin(out System.Data.DataTable _dtSaleM, out System.Data.DataTable _dtSaleD)
        {
            System.Text.StringBuilder sbQry = new System.Text.StringBuilder();

            _dtSaleM = null;
            _dtSaleD = null;

            string sPriceNo;
            string sDcRate;

            // The rate path needs only the customer's price number and discount columns; prices
            // come from purchase slips instead.
            if (m_bizMode == BizMode.BUY)
            {
                sPriceNo = "buy_price_no";
                sDcRate = "buy_dcrate";
            }
            else
            {
                sPriceNo = "sale_price_no";
                sDcRate = "sale_dcrate";
            }

            // FROM 절
            sbQry.Clear();
            sbQry.AppendFormat(" FROM {0} AS m", m_dbSaleMst.TableName);
            sbQry.AppendFormat(" INNER JOIN {0} AS d ON m.midx = d.midx", m_dbSaleDet.TableName);
            sbQry.Append(" INNER JOIN customers AS c ON m.ccode = c.code");
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                sbQry.Append(" INNER JOIN product_m AS pm ON d.pcode = pm.code");
            }

            sbQry.Append(" INNER JOIN product_d AS pd ON d.pcode = pd.pcode AND m.ocode = pd.ocode");
            // Restricts lines to the same flagged-category products as IsSetCateGory_Garmelin.
            // Grouping by product keeps each product once, so the join does not repeat lines.
            sbQry.Append(" INNER JOIN (SELECT a.code");
            sbQry.Append(" FROM product_m AS a");
            sbQry.Append(" INNER JOIN");
            sbQry.Append(" (SELECT * FROM product_category AS pc");
            sbQry.Append(" WHERE");
            sbQry.Append(" pc.lv = 2");
            sbQry.Append(" AND LEFT(pc.code2, 3) IN");
            sbQry.Append(" (");
            sbQry.Append(" SELECT LEFT(code2, 3)");
            sbQry.Append(" FROM product_category AS pc");
            sbQry.Append(" WHERE");
            sbQry.Append(" pc.lv = 0");
            sbQry.Append(" AND pc.custpriceyn = 1");
            sbQry.Append(" GROUP BY LEFT(code2, 3)");
            sbQry.Append(" )) as pc ON a.prod_cate_code = pc.code");
            sbQry.Append(" GROUP BY a.code) AS cp on d.pcode = cp.code");
            string sFrom = sbQry.ToString();

            // WHERE 절
            sbQry.Clear();
            sbQry.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", termDate.Text1, termDate.Text2);
            sbQry.AppendFormat(" AND m.ocode = {0}", GVar.LoginUser.OfficeCode);
            sbQry.Append(" AND d.slip_type = 0");
            // Customers with a rate of 0 or less are left out, so each loaded line has a positive
            // rate for CalGarmelinPrice.
            sbQry.Append(" AND c.custpricerate > 0");

            // 거래처 지정이 라디오버튼 "거래처"인지 "거래처 대/중/소분류"인 경우
            if (rdoCustType2.IsChecked == true)
            {
                if (fbCustomer.ResultMutiCode != string.Empty)
                {
                    sbQry.AppendFormat(" AND m.ccode {0}", fbCustomer.ResultMutiCode);
                }
                else
                {
                    sbQry.AppendFormat(" AND m.ccode = {0}", fbCustomer.GetCodeToInt());
                }
            }
            else if (rdoCustType3.IsChecked == true)
            {
                if (cmbCustCate1.SelectedIndex > 0) sbQry.AppendFormat(" AND c.cust_cate_code = {0}", cmbCustCate1.SelectedValue);
                if (cmbCustCate2.SelectedIndex > 0) sbQry.AppendFormat(" AND c.cust_cate2_code = {0}", cmbCustCate2.SelectedValue);
                if (cmbCustCate3.SelectedIndex > 0) sbQry.AppendFormat(" AND c.cust_cate3_code = {0}", cmbCustCate3.SelectedValue);
            }

            string sWhere = sbQry.ToString();

            // 원 자료 가져오기
            sbQry.Clear();
            // ocode and dealdate are selected for the purchase lookup, and custpricerate for the
            // margin; these sit on the detail row, not only on the master.
            sbQry.Append("SELECT m.ocode, m.dealdate, d.*, c.custpricerate");
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                sbQry.Append(", pm.packqty, pm.bowlpackqty");
            }

            sbQry.Append(sFrom);
            sbQry.Append(sWhere);
            //전표번호, 순번 순으로 정렬
            sbQry.Append(" ORDER BY d.midx, d.seq");

            _dtSaleD = GVar.Db.GetDataTable(sbQry.ToString(), true, false);
            if (_dtSaleD == null || _dtSaleD.Rows.Count < 1)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04172);
                return false;
            }

            // The extra line warns that lines without a purchase price that day will be skipped,
            // which CalGarmelinPrice does.
            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04173 + "\n※최종매입가 정보가 없는경우 제외될수도 있습니다.", _dtSaleD.Rows.Count), "", false) == MessageBoxResult.No)
            {
                return false;
            }

            // 전표 마스터 자료 가져오기
            sbQry.Clear();
            // The same master query as in LoadSales, built from this path's FROM and WHERE, so
            // each loaded line has its master.
            sbQry.Append(" SELECT * FROM");
            sbQry.Append(" (");
            sbQry.Append(" SELECT");
            sbQry.Append(" m.midx AS distinct_midx");
            sbQry.Append(", c.code, c.vattype");
            sbQry.AppendFormat(", c.{0} AS price_no", sPriceNo);
            sbQry.AppendFormat(", c.{0} AS dcrate", sDcRate);
            sbQry.Append(sFrom);
            sbQry.Append(sWhere);
            sbQry.AppendFormat(" GROUP BY m.midx, c.code, c.vattype, c.{0}, c.{1}", sPriceNo, sDcRate);
            sbQry.Append(") AS a");
            sbQry.AppendFormat(" INNER JOIN {0} AS m ON a.distinct_midx = m.midx", m_dbSaleMst.TableName);

            _dtSaleM = GVar.Db.GetDataTable(sbQry.ToString(), true, false);
            GVar.Db.CreateTablePrimaryKey(_dtSaleM, "midx");

            return true;
        }
        private int ChangeSalesPrice_Garmelin(System.Data.DataTable _dtSaleM, System.Data.DataTable _dtSaleD, System.Data.DataTable _dtCateGoryM)
        {
            int cnt = 0;
            bool bUpdatedMaster = false;

            // 진행 대화 상자 띄우기
            ProgressDialog progDlg = new ProgressDialog();
            progDlg.Show(this, Properties.Resources.Str04175, _dtSaleD.Rows.Count);

            // 로그 헤더 쓰기
            WriteLog(string.Format("{0}\t{1}\t{2}\t{3}", Properties.Resources.Str00116, Properties.Resources.Str00117, Properties.Resources.Str06637, Properties.Resources.Str06638));

            System.Data.DataRow dtRowSaleMPrev = null;
            foreach (System.Data.DataRow dtRowSaleD in _dtSaleD.Rows)
            {
                progDlg.Increase();

                // 이전 전표번호와 현재 전표번호가 다를 때에는 거래명세 마스터를 변경시킨다
                if (dtRowSaleMPrev == null || dtRowSaleMPrev["midx"] != dtRowSaleD["midx"])
                {
                    if (dtRowSaleMPrev != null && bUpdatedMaster)
                    {
                        UpdateSaleMst(dtRowSaleMPrev);
                    }

                    dtRowSaleMPrev = _dtSaleM.Rows.Find(dtRowSaleD["midx"]);
                    bUpdatedMaster = false;

                    if (dtRowSaleMPrev == null)
                    {
                        continue;
                    }
                }

                double dSrcPrice = (double)dtRowSaleD["price"];
                // The new price starts at 0 and is kept only when CalGarmelinPrice returns true.
                double dDestPrice = 0;

                // The product is looked up in the category table by pcode; a product not found
                // there is skipped.
                var result = _dtCateGoryM.Select(" code = " + dtRowSaleD["pcode"].ToString());
                if (result.Length > 0)
                {
                    if (CalGarmelinPrice(dtRowSaleD, result[0], out dDestPrice) == true)
                    {
                        if (dSrcPrice != dDestPrice)
                        {
                            dtRowSaleD["price"] = dDestPrice;

                            if (CalcAmount(dtRowSaleMPrev, dtRowSaleD) && UpdateSaleDet(dtRowSaleMPrev, dtRowSaleD))
                            {
                                bUpdatedMaster = true;
                                WriteLog(string.Format("{0}\t{1}\t{2}\t{3}", dtRowSaleD["midx"], dtRowSaleD["seq"], dSrcPrice, dDestPrice));
                                cnt++;
                            }
                        }
                    }
                }
            }
            progDlg.Close();

            // 거래명세 마스터 UPDATE
            if (dtRowSaleMPrev != null && bUpdatedMaster)
            {
                UpdateSaleMst(dtRowSaleMPrev);
            }

            return cnt;
        }
        private bool CalGarmelinPrice(System.Data.DataRow _dSaleRow, System.Data.DataRow _dBaseRow, out double _dPrice)
        {
            _dPrice = 0;
            string sWhere = string.Empty;
            System.Data.DataTable dtTemp = null;

            // The highest purchase price for this product, office and exact slip date is used;
            // IFNULL makes it 0 when there was no purchase that day.
            sWhere = "SELECT IFNULL(MAX(bd.price),0) AS price";
            sWhere = sWhere + " FROM buy_d AS bd";
            sWhere = sWhere + " INNER JOIN buy_m AS bm ON bd.midx = bm.midx";
            sWhere = sWhere + " WHERE";
            sWhere = sWhere + " bd.pcode = " + _dSaleRow["pcode"].ToString();
            sWhere = sWhere + " AND bm.ocode = " + _dSaleRow["ocode"].ToString();
            sWhere = sWhere + " AND bm.dealdate = '" + Convert.ToDateTime(_dSaleRow["dealdate"].ToString()).ToString("yyyy-MM-dd") + "'";

            dtTemp = GVar.Db.GetDataTable(sWhere);
            if (dtTemp == null)
            {
                return false;
            }
            if (dtTemp.Rows.Count == 0)
            {
                return false;
            }
            // A zero purchase price returns false, and the line keeps its price.
            if (GMod.ConvertToDouble(dtTemp.Rows[0]["price"].ToString()) == 0)
            {
                return false;
            }

            _dPrice = AddPercentageToValue((double)dtTemp.Rows[0]["price"], (double)_dSaleRow["custpricerate"]);
            if (_dPrice != 0)
            {
                // The price is rounded up to the next 10; for example, 1428.57 becomes 143 × 10 =
                // 1430, and an exact 1250 stays 1250.
                int value = (int)Math.Ceiling(_dPrice / 10) * 10;
                _dPrice = double.Parse(value.ToString());
            }
            return true;
        }
        private double AddPercentageToValue(double value, double percentage)
        {
            double dbPercent = 0;
            // 100 % 에서 뺀다.
            //DC 는 마진율을 차감하여야한다.

            dbPercent = (100 - percentage) / 100;

            // The rate is a margin on the selling price, so cost is divided by (100 - rate) / 100.
            // Example: 1000 at 30 gives 1000 / 0.7 = 1428.57, and 1428.57 × 0.7 gives back the
            // cost of 1000.
            return value / dbPercent;
        }
    }
}

/*
 * Bulk-changes the lines of purchase or sales slips inside a date range: matching lines get either
 * a replacement product or a new storehouse. The constructor picks the BUY or sale tables and a
 * per-mode form settings file. Window_Loaded restores saved options and Window_Closing writes them
 * back. On OK, DataUpdateMain runs a fixed sequence: IsValid, then LoadSales (builds one shared
 * FROM/WHERE for a detail query and a per-master query), then ChangeSalesPrice, which rewrites
 * each detail row, recalculates amounts through CalcAmount and saves through
 * UpdateSaleDet/UpdateSaleMst. Every step is appended to a daily log file.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// SaleChangeProductWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleChangeProductWindow : Window
    {
        /// <summary>
        /// Form settings store keyed by window type and BizMode; InitControls reads the price type
        /// and check box options from it, and Window_Closing writes the same keys back, so the two
        /// key lists must stay in step.
        /// </summary>
        private IConfigManager m_cfgForm;

        // 메뉴속성을 구하는 방법 : BizMode(매입/매출)
        private BizMode m_bizMode;

        // 고객구분에 대한 컨트롤 배열
        private RadioButton[] m_rdoCustTypes;

        // 상품구분에 대한 컨트롤 배열
        private RadioButton[] m_rdoProdTypes;

        // 단가적용에 대한 컨트롤 배열
        private RadioButton[] m_rdoPriceTypes;

        // 변경구분에 대한 컨트롤 배열
        private RadioButton[] m_rdoChgTypes;

        // DB 접속
        private SaleMstTable m_dbSaleMst = null;
        /// <summary>
        /// Both table objects are built for the same BizMode in the constructor, so master and
        /// detail updates always target the matching purchase or sales pair.
        /// </summary>
        private SaleDetTable m_dbSaleDet = null;

        // 로그 파일 경로
        private string m_sLogFilePath = string.Empty;

        /// <summary>
        /// 다이얼로그 생성자
        /// </summary>
        public SaleChangeProductWindow(BizMode _bizMode)
        {
            InitializeComponent();

            // m_bizMode must be assigned before the table objects below, because they are
            // constructed with it.
            m_bizMode = _bizMode; // 매입/매출
            m_dbSaleMst = new SaleMstTable(GVar.Db, m_bizMode);
            m_dbSaleDet = new SaleDetTable(GVar.Db, m_bizMode);

            // 폼설정파일(타입명_매입매출.txt)을 읽어온다.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bizMode.ToString(), 1);
        }

        #region Window_Closing

        /// <summary>
        /// 윈도우_폭파
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // DO : 폼설정파일에 폼 설정값을 저장함
            m_cfgForm.SetValue("PriceTypeIndex", ControlsUtil.GetRadioButtonCheckedIndex(m_rdoPriceTypes).ToString());
            // Saved as the bool? text, so "True" only when checked; InitControls compares against
            // exactly "True" when restoring.
            m_cfgForm.SetValue("오늘포함시알림", chkTodayMsg.IsChecked.ToString());
            m_cfgForm.SetValue("특별단가저장", chkSaveSpecialPrice.IsChecked.ToString());
            m_cfgForm.SetValue("기초단가저장", chkSaveBasicPrice.IsChecked.ToString());

            // Runs after the custom keys are set, so GMod.WindowClosingCommon receives a store
            // that already holds this window's options.
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        #endregion

        #region Window_Loaded

        /// <summary>
        /// 윈도우_로딩
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the common load step fails, the window closes before InitControls runs, so the
            // radio button arrays and log path stay unset.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            InitControls();
        }

        #endregion

        #region Window_ContentRendered

        /// <summary>
        /// 윈도우_컨텐츠_랜더됨
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 원격 DB 접속 후 처리할 구문 작성
            if (!GVar.Auth.CheckAuth(this.GetType().Name, m_bizMode.ToString(), AuthorityType.VIEW_OR_USE, false, true, true))
            {
                // The permission check runs only after the content has rendered; without view/use
                // rights the window closes before any slip can be touched.
                Close();
                return;
            }
        }

        #endregion

        #region btnOK_Click

        /// <summary>
        /// 버튼_확인_클릭시
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The boolean result is ignored; every failure path inside has already shown its own
            // message.
            DataUpdateMain();
        }

        #endregion

        #region btnProdCateFind_Click

        private void btnProdCateFind_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow dlg = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            dlg.Owner = this;
            if (dlg.ShowDialog() == true)
            {
                // The combo is only updated when the dialog returns true; cancelling keeps the
                // current product category selection.
                cmbProdCate.SelectedValue = dlg.Code2_Sub_Result;
            }
        }

        #endregion

        #region InitControls

        private bool InitControls()
        {
            // The log folder sits under the application base directory and is created on first
            // use, so WriteLog can append without checking for it.
            var sLogFilePath = AppDomain.CurrentDomain.BaseDirectory + "Log";
            FileDir.CreateDirectoryIfNotExist(sLogFilePath);
            // The date stamp in the name gives one log file per day per mode; every run on the
            // same day appends to the same file.
            m_sLogFilePath = sLogFilePath + "\\" + (m_bizMode == BizMode.BUY ? Properties.Resources.Str01035 : Properties.Resources.Str01036) + "전표상품일괄변경_Log_" + DateTime.Now.ToString("yyyy-MM-dd") + ".dat";

            // Only BUY changes the title and panel colour; the sale mode keeps the appearance
            // defined in XAML.
            if (m_bizMode == BizMode.BUY)
            {
                Title = Properties.Resources.Str09279;
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
            }

            termDate.ToDay();

            // 고객구분
            m_rdoCustTypes = new RadioButton[] { rdoCustType1, rdoCustType2, rdoCustType3 };
            // The customer finder is scoped to the login office and mode and allows multi-select,
            // which is why WriteStartLog and LoadSales check ResultMutiCode before falling back to
            // the single Code.
            CustomersFindWindow.Params fndParams = new CustomersFindWindow.Params("");
            fndParams.BizMode = m_bizMode;
            fndParams.Ocode = GVar.LoginUser.OfficeCode;
            fndParams.IsAllowMultiSelect = true; // 체크박스 다중선택 가능
            fbCustomer.Parms = fndParams;
            FillComboBoxUtil.Fill(cmbCustCate1, CustomerCategoryTable.GetFillComboBoxData("customer_category"), Properties.Resources.Str04118, null);
            FillComboBoxUtil.Fill(cmbCustCate2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), Properties.Resources.Str04121, null);
            FillComboBoxUtil.Fill(cmbCustCate3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), Properties.Resources.Str04120, null);

            // 상품구분
            m_rdoProdTypes = new RadioButton[] { rdoProdType1, rdoProdType2, rdoProdType3 };
            // Each category combo gets a leading placeholder item, so SelectedIndex 0 means "no
            // filter" throughout IsValid and LoadSales.
            FillComboBoxUtil.Fill(cmbProdCate, ProductCategoryTable.GetFillComboBoxData(true, -1), Properties.Resources.Str04119, null);
            FillComboBoxUtil.Fill(cmbProdGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str04117, null);
            FillComboBoxUtil.Fill(cmbProdGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str04154, null);

            // 단가적용
            m_rdoPriceTypes = new RadioButton[] { rdoPriceType1, rdoPriceType2 };
            int iIndex;
            // Only a parsed index above 0 and inside the array is applied; 0, garbage or an
            // out-of-range value leaves the price radio buttons as the XAML sets them.
            if (int.TryParse(m_cfgForm.GetValue("PriceTypeIndex", "0"), out iIndex) && iIndex > 0 && iIndex < m_rdoPriceTypes.Length)
            {
                ControlsUtil.SetRadioButtonCheckedIndex(m_rdoPriceTypes, iIndex);
            }

            // Any stored text other than exactly "True", including a missing key, leaves the box
            // unchecked.
            chkTodayMsg.IsChecked = m_cfgForm.GetValue("오늘포함시알림", "False") == "True" ? true : false;
            chkSaveSpecialPrice.IsChecked = m_cfgForm.GetValue("특별단가저장", "False") == "True" ? true : false;
            chkSaveBasicPrice.IsChecked = m_cfgForm.GetValue("기초단가저장", "False") == "True" ? true : false;

            // The storehouse list is limited to the login office, and its first entry is treated
            // as unselected by IsValid's SelectedIndex<1 check.
            FillComboBoxUtil.Fill(cmbStoreHouses, DbObject.StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""), "", null);

            // 변경구분 배열
            m_rdoChgTypes = new RadioButton[] { rdoChgType1, rdoChgType2 };

            // Always returns true; the result is not used by Window_Loaded.
            return true;
        }

        #endregion

        #region DataUpdateMain

        /// <summary>
        /// 자료_변경_메인
        /// </summary>
        private bool DataUpdateMain()
        {
            // DO : 입력된 면수에 대해 유효성을 검사한다.
            if (false == IsValid())
            {
                // Nothing is logged or queried when validation fails; IsValid has already shown
                // the message and moved focus.
                return false;
            }

            // DO : 전표일자/전표번호/품목명 등으로 조건을 걸어서 데이터 테이블을 만든다.
            DataTable dtSaleM = null;
            // Both tables are filled by LoadSales; a false return covers no matching rows as well
            // as the user answering No to the confirmation.
            DataTable dtSaleD = null;
            if (LoadSales(out dtSaleM, out dtSaleD) == false)
            {
                return false;
            }

            // The start block is written only after the user confirms, so cancelled runs leave no
            // log entry.
            WriteStartLog();

            // DO : 전표 단가 변경
            int iCount = ChangeSalesPrice(dtSaleM, dtSaleD);
            
            // The summary block shows the number of detail rows read against the number actually
            // changed. Rows skipped because they already hold the replacement product, or whose
            // update failed, are in the first count but not the second.
            WriteLog("-------------------------------");
            WriteLog(String.Format(Properties.Resources.Str04155, dtSaleD.Rows.Count)); // 총 {0:n0}건의 전표상세를 조회했습니다.
            WriteLog(String.Format(Properties.Resources.Str09277, iCount)); // 총 {0:n0} 건의 상품을 변경했습니다.
            WriteLog("-------------------------------");
            // The price-change summary resource is reused with its count label swapped at run
            // time, so the Replace target must match the resource text exactly or the label stays
            // unchanged.
            MsgBox.ShowInformation(String.Format(Properties.Resources.Str04169.Replace("단가 변경 건수", "상품 변경 건수"), dtSaleD.Rows.Count, iCount)); // 총 {0:n0}건의 전표상세를 조회했으며,{1:n0}건의 단가를 변경했습니다.

            return true;
        }

        #endregion

        #region WriteStartLog

        /// <summary>
        /// Records who ran the change, the database user, the date range and every filter and
        /// option in effect, so each later line can be traced back to its settings.
        /// </summary>
        private void WriteStartLog()
        {
            WriteLog("[START]");
            WriteLog("-------------------------------");
            WriteLog(String.Format(Properties.Resources.Str04170, GVar.LoginUser.UserID, GVar.LoginUser.UserName)); // 로그인 아이디: {0}  사용자명: {1}
            WriteLog(String.Format("C/S ID: {0}", GVar.Db.DbUser));
            WriteLog(String.Format(Properties.Resources.Str04171, termDate.Text1, termDate.Text2)); // 전표일자: {0} ~ {1}

            string sValue = ControlsUtil.GetRadioButtonCheckedText(m_rdoCustTypes);
            if (rdoCustType2.IsChecked == true)
            {
                // A multi-select result is logged as the finder text plus the multi-code fragment;
                // otherwise the single code and name are logged.
                if (fbCustomer.ResultMutiCode != string.Empty)
                {
                    sValue += string.Format(" {0} ({1})", fbCustomer.Text, fbCustomer.ResultMutiCode);
                }
                else
                {
                    sValue += string.Format(" [{0}] {1}", fbCustomer.Code, fbCustomer.Text);
                }
            }
            else if (rdoCustType3.IsChecked == true)
            {
                // The combo text is logged even for categories left at the placeholder, so unused
                // filters show up as placeholder text.
                sValue += string.Format(" {0}, {1}, {2}", cmbCustCate1.Text, cmbCustCate2.Text, cmbCustCate3.Text);
            }
            WriteLog(String.Format(Properties.Resources.Str04159, sValue)); // 고객구분: {0}

            sValue = ControlsUtil.GetRadioButtonCheckedText(m_rdoProdTypes);
            if (rdoProdType2.IsChecked == true)
            {
                sValue += string.Format(" [{0}] {1}", fbProduct.Code, fbProduct.Text);
            }
            else if (rdoProdType3.IsChecked == true)
            {
                sValue += string.Format(" {0}, {1}, {2}", cmbProdCate.Text, cmbProdGroup1.Text, cmbProdGroup2.Text);
            }
            WriteLog(String.Format(Properties.Resources.Str04156, sValue)); // 상품구분: {0}

            // 대체 상품
            sValue = String.Format(" {0} [{1}] {2}", Properties.Resources.Str09268, fbChgProduct.Code, fbChgProduct.Text);
            WriteLog(String.Format(Properties.Resources.Str09272, sValue)); // 변경구분: {0}

            sValue = ControlsUtil.GetRadioButtonCheckedText(m_rdoPriceTypes);
            WriteLog(String.Format(Properties.Resources.Str04157, sValue)); // 단가적용: {0}

            WriteLog(Properties.Resources.Str04158); // 단가저장 옵션
            // Each option prints its bool? state in parentheses before the check box caption.
            WriteLog(String.Format("  ({0}) {1}", chkSaveSpecialPrice.IsChecked, chkSaveSpecialPrice.Content));
            WriteLog(String.Format("  ({0}) {1}", chkSaveBasicPrice.IsChecked, chkSaveBasicPrice.Content));
            WriteLog("-------------------------------");
        }

        #endregion

        #region IsValid

        /// <summary>
        /// 온효성_검증
        /// </summary>
        private bool IsValid()
        {
            // 마감일 이전이면 수정 유무 확인
            if (termDate.SelectedDate1.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
            {
                // The start date must fall strictly after the last closing date. For example, with
                // closing on the 31st, a range starting on the 31st is rejected and one starting
                // on the 1st of the next month passes.
                MsgBox.ShowInformation(String.Format(Properties.Resources.Str04160, DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate))); // '{0}' 이전 전표는 변경할 수 없습니다.
                return false;
            }

            // 오늘 미포함
            if (chkTodayMsg.IsChecked == true)
            {
                // The range contains today when start ≤ today ≤ end; for example,
                // yesterday-to-tomorrow is blocked while the box is checked.
                if (termDate.SelectedDate1.CompareTo(DateTime.Today) <= 0 && termDate.SelectedDate2.CompareTo(DateTime.Today) >= 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04163); // 금일이 포함된 전표는 변경할 수 없습니다.
                    termDate.Focus();
                    return false;
                }
            }

            // A selected customer or customer category is required only for the matching radio
            // choice; the first customer option applies no filter and needs nothing.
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
                // At least one of the three category combos must be past its placeholder; any
                // single one is enough.
                if (cmbCustCate1.SelectedIndex <= 0 && cmbCustCate2.SelectedIndex <= 0 && cmbCustCate3.SelectedIndex <= 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04161);
                    cmbCustCate1.Focus();
                    return false;
                }
            }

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
                if (cmbProdCate.SelectedIndex <= 0 && cmbProdGroup1.SelectedIndex <= 0 && cmbProdGroup2.SelectedIndex <= 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04168);
                    cmbProdCate.Focus();
                    return false;
                }
            }

            // Index 0 is the replacement-product mode and index 1 the storehouse mode; LoadSales
            // and ChangeSalesPrice branch on the same indexes.
            if (ControlsUtil.GetRadioButtonCheckedIndex(m_rdoChgTypes) == 0)
            {
                if (fbChgProduct.Code == string.Empty)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str09267); // 대체상품이 선택되지 않았습니다.
                    fbChgProduct.Focus();
                    return false;
                }

                // Rejects a replacement equal to the product picked as the search filter.
                if (fbProduct.Code == fbChgProduct.Code)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04164); // 상품코드가 입력되지 않았습니다.
                    fbChgProduct.Focus();
                    return false;
                }
            }
            else if (ControlsUtil.GetRadioButtonCheckedIndex(m_rdoChgTypes) == 1)
            {
                // Index 0 is the first storehouse entry, filled with an empty placeholder text, so
                // a real choice starts at index 1.
                if (cmbStoreHouses.SelectedIndex<1)
                {
                    MsgBox.ShowInformation("창고가 선택되지 않았습니다.");
                    cmbStoreHouses.Focus();
                    return false;
                }
            }

            return true;
        }
        #endregion

        #region 전표 데이터 로드

        /// <summary>
        /// 전표(매입매출) 데이터를 가져온다.
        /// </summary>
        /// <param name="_dtSaleM"></param>
        /// <param name="_dtSaleD"></param>
        /// <returns></returns>
        private bool LoadSales(out DataTable _dtSaleM, out DataTable _dtSaleD)
        {
            StringBuilder sb = new StringBuilder();
            _dtSaleM = null;
            _dtSaleD = null;
            // Index 1 means the basic-price mode, which makes the detail query also fetch
            // product_d price columns for ChangeSalesPrice case 1.
            int iPrice = ControlsUtil.GetRadioButtonCheckedIndex(m_rdoPriceTypes);

            string sCol_Price, sCol_PriceNo, sCol_Dcrate;
            // The customer price level and discount rate columns differ by mode; sCol_Price also
            // picks which product_d price becomes basic_price.
            if (m_bizMode == BizMode.BUY)
            {
                sCol_Price = "buyprice";
                sCol_PriceNo = "buy_price_no";
                sCol_Dcrate = "buy_dcrate";
            }
            else
            {
                sCol_Price = "saleprice";
                sCol_PriceNo = "sale_price_no";
                sCol_Dcrate = "sale_dcrate";
            }

            #region LEFT FROM JOIN ON

            sb.Clear();

            string sLeft = string.Empty;
            // Every optional INNER JOIN below ends with its own ")", so one extra "(" is prepended
            // for each one used. With box prices off and product type 3 with a category, sLeft is
            // "((", giving five opening parentheses for the five joins d, c, pm, pc, pd.
            if (GVar.ConfigDB.AddonBoxPrice || rdoProdType3.IsChecked == true)
            {
                sLeft += "(";
            }

            if (rdoProdType3.IsChecked == true && cmbProdCate.SelectedIndex > 0) // 상품분류
            {
                sLeft += "(";
            }

            sb.AppendFormat(" FROM " + sLeft + @"((({0} AS m", m_dbSaleMst.TableName);
            sb.AppendFormat(" INNER JOIN {0} AS d ON m.midx = d.midx)", m_dbSaleDet.TableName);
            sb.Append(" INNER JOIN customers AS c ON m.ccode = c.code)");

            // product_m is joined once if either box-price columns or product category filters
            // need it; the else-if avoids joining it twice.
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                sb.Append(" INNER JOIN product_m AS pm ON d.pcode = pm.code)");
            }
            else if (rdoProdType3.IsChecked == true)
            {
                sb.Append(" INNER JOIN product_m AS pm ON d.pcode = pm.code)");
            }

            if (rdoProdType3.IsChecked == true && cmbProdCate.SelectedIndex > 0) // 상품분류
            {
                sb.Append(" INNER JOIN product_category AS pc ON pm.prod_cate_code = pc.code)");
            }

            // product_d is joined on office only; the pd.pcode condition in the WHERE picks which
            // product's row it is, and that row supplies the prices read in basic-price mode.
            sb.Append(" INNER JOIN product_d AS pd ON m.ocode = pd.ocode)");

            string sFromJoinOn = sb.ToString();
            #endregion

            #region WHERE

            sb.Clear();
            // Dates and codes are written directly into the SQL text, and only posted lines
            // (slip_type 0) of the login office qualify.
            sb.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", termDate.Text1, termDate.Text2); // 거래일자
            sb.AppendFormat(" AND m.ocode = {0}", GVar.LoginUser.OfficeCode);
            sb.Append(" AND d.slip_type = 0");

            if (rdoCustType2.IsChecked == true)
            {
                if (fbCustomer.ResultMutiCode != string.Empty)
                {
                    // ResultMutiCode is appended straight after the column, so it must carry its
                    // own comparison operator and value list.
                    sb.AppendFormat(" AND m.ccode {0}", fbCustomer.ResultMutiCode); // 대표거래처
                }
                else
                {
                    sb.AppendFormat(" AND m.ccode = {0}", fbCustomer.Code); // 대표거래처
                }
            }
            else if (rdoCustType3.IsChecked == true)
            {
                if (cmbCustCate1.SelectedIndex > 0) // 고객분류
                {
                    sb.AppendFormat(" AND c.cust_cate_code = {0}", cmbCustCate1.SelectedValue);
                }

                if (cmbCustCate2.SelectedIndex > 0) // 고객분류2
                {
                    sb.AppendFormat(" AND c.cust_cate2_code = {0}", cmbCustCate2.SelectedValue);
                }

                if (cmbCustCate3.SelectedIndex > 0) // 고객분류3
                {
                    sb.AppendFormat(" AND c.cust_cate3_code = {0}", cmbCustCate3.SelectedValue);
                }
            }

            if (rdoProdType2.IsChecked == true)
            {
                sb.AppendFormat(" AND d.pcode = {0}", fbProduct.Code); // 상품코드
            }
            else if (rdoProdType3.IsChecked == true)
            {
                if (cmbProdCate.SelectedIndex > 0) // 상품분류
                {
                    // A prefix match on code2, so the selected category and every code2 beginning
                    // with it qualify.
                    sb.AppendFormat(" AND pc.code2 LIKE '{0}%'", cmbProdCate.SelectedValue);
                }

                if (cmbProdGroup1.SelectedIndex > 0)
                {
                    sb.AppendFormat(" AND pm.prod_cate_code2 = {0}", cmbProdGroup1.SelectedValue);
                }

                if (cmbProdGroup2.SelectedIndex > 0)
                {
                    sb.AppendFormat(" AND pm.prod_cate_code3 = {0}", cmbProdGroup2.SelectedValue);
                }
            }

            // 변경구분이 대체품목일 경우,
            if (ControlsUtil.GetRadioButtonCheckedIndex(m_rdoChgTypes) == 0)
            {
                sb.AppendFormat(" AND pd.pcode = {0}", fbChgProduct.Code);
            }
            else if (ControlsUtil.GetRadioButtonCheckedIndex(m_rdoChgTypes) == 1)
            {
                sb.AppendFormat(" AND pd.pcode = {0}", 1);
            }

            // sFromJoinOn and sWhere are reused unchanged by both queries below, so the master set
            // always covers exactly the masters of the detail rows.
            string sWhere = sb.ToString();
            #endregion

            #region 전표상세 가져오기

            sb.Clear();
            sb.Append("SELECT d.*");

            if (GVar.ConfigDB.AddonBoxPrice)
            {
                sb.Append(", pm.packqty, pm.bowlpackqty"); // 한박스당 총입수, 한그릇당 총입수
            }
            if (iPrice == 1)
            {
                sb.Append(", pd.buyprice, pd.saleprice, pd.baseprice ");
                sb.AppendFormat(", pd.{0} AS basic_price", sCol_Price);
            }
            sb.Append(sFromJoinOn);
            sb.Append(sWhere);
            // The midx ordering is required: ChangeSalesPrice groups consecutive rows by midx and
            // flushes the master row when midx changes.
            sb.Append(" ORDER BY d.midx, d.seq");
            _dtSaleD = GVar.Db.GetDataTable(sb.ToString(), true, false);

            if (_dtSaleD == null || _dtSaleD.Rows.Count < 1)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04172); // 검색 데이터가 없습니다.
                return false;
            }

            // The count shown is of detail rows; answering No returns false before the master
            // query runs.
            if (MsgBox.ShowYesNo(String.Format(Properties.Resources.Str09276, _dtSaleD.Rows.Count)) == MessageBoxResult.No) // 총 {0:n0}건의 전표가 조회되었습니다. 진행하시겠습니까?
            {
                return false;
            }

            // The inner query returns one row per master with the customer code, VAT type, price
            // level and discount rate. It is joined back to the full master row so each result
            // carries both master columns and the customer values CalcAmount and ChangeSalesPrice
            // need.
            sb.Clear();
            sb.Append(" SELECT * FROM");
            sb.Append(" (");
            sb.Append(" SELECT");
            sb.Append(" m.midx AS distinct_midx"); // m이 등장하면 주 테이블에서의 마스터를 의미한다.
            sb.Append(", c.code, c.vattype");
            sb.AppendFormat(", c.{0} AS price_no, c.{1} AS dcrate", sCol_PriceNo, sCol_Dcrate);
            sb.Append(sFromJoinOn);
            sb.Append(sWhere);
            sb.AppendFormat(" GROUP BY m.midx, c.code, c.vattype, c.{0}, c.{1}", sCol_PriceNo, sCol_Dcrate);
            sb.Append(")");
            sb.Append(" AS a");
            sb.AppendFormat(" INNER JOIN {0} AS m ON a.distinct_midx = m.midx", m_dbSaleMst.TableName);

            _dtSaleM = GVar.Db.GetDataTable(sb.ToString(), true, false);
            // The key on midx lets ChangeSalesPrice find each detail's master with Rows.Find.
            GVar.Db.CreateTablePrimaryKey(_dtSaleM, "midx");
            return true;

            #endregion
        }

        #endregion

        #region ChangeSalesPrice

        /// <summary>
        /// 전표 단가 변경
        /// </summary>
        /// <param name="_dtSaleM"></param>
        /// <param name="_dtSaleD"></param>
        /// <returns></returns>
        private int ChangeSalesPrice(DataTable _dtSaleM, DataTable _dtSaleD)
        {
            // iCount counts only rows that reach the end of the loop body; every continue skips
            // it.
            int iCount = 0;
            // Becomes true only when a replacement-mode row is saved, so the master stamp is
            // written only in that mode and only for masters with at least one saved line.
            bool bMstUpdated = false; // 한 마스터전표에서 상세전표가 하나라도 업데이트되었음을 의미
            string sChgBarcode = string.Empty; // 변경상품 바코드

            // 진행율을 초기화 한다.
            ProgressDialog pd = new ProgressDialog();
            pd.Show(this, Properties.Resources.Str09273, _dtSaleD.Rows.Count);

            WriteLog(String.Format("{0}\t{1}\t{2}\t{3}\t{4}", Properties.Resources.Str00116, Properties.Resources.Str00117, Properties.Resources.Str09274, Properties.Resources.Str06637, Properties.Resources.Str06638)); // 전표일자, 전표번호, 품목코드, 기존단가, 변경단가

            int iPrice = ControlsUtil.GetRadioButtonCheckedIndex(m_rdoPriceTypes);
            DataRow rowSaleM = null;
            foreach (DataRow rowSaleD in _dtSaleD.Rows)
            {
                // The progress bar advances for every detail row, including skipped ones, so it
                // always reaches the total passed to Show.
                pd.Increase();

                // A change of midx marks the end of the previous master's lines; that master is
                // written before the next one is looked up, relying on the midx ordering from
                // LoadSales.
                if (rowSaleM == null || !rowSaleM["midx"].Equals(rowSaleD["midx"]))
                {
                    if (rowSaleM != null && bMstUpdated == true)
                    {
                        UpdateSaleMst(rowSaleM);
                    }

                    rowSaleM = _dtSaleM.Rows.Find(rowSaleD["midx"]);
                    bMstUpdated = false;

                    // A detail whose master is missing is skipped; each following row with the
                    // same midx repeats the lookup and is skipped too.
                    if (rowSaleM == null)
                    {
                        continue;
                    }
                }

                // The original price is kept for the comparison and the log line, before any
                // column of the row is overwritten.
                double dPrice = (double)rowSaleD["price"];

                // 변경구분 = 대체품목일 경우,
                if (ControlsUtil.GetRadioButtonCheckedIndex(m_rdoChgTypes) == 0)
                {
                    // The original product code is read before the overwrite below; lines already
                    // holding the replacement product are skipped and not counted.
                    int iPcode = (int)rowSaleD["pcode"];
                    int iChgPcode = Convert.ToInt32(fbChgProduct.Code);
                    if (iPcode == iChgPcode)
                    {
                        continue;
                    }

                    // DO : 변경품목 정보 → 변경품목 규격
                    sChgBarcode = LoadChgProduct(iChgPcode);

                    // 대체품목으로 변경
                    rowSaleD["pcode"] = iChgPcode;
                    rowSaleD["pname"] = fbChgProduct.Text;
                    rowSaleD["pnorm"] = sChgBarcode;

                    double dChgPrice = dPrice;

                    switch (iPrice)
                    {
                        // Keeping the slip price means dChgPrice equals dPrice, so the amount
                        // recalculation below is skipped.
                        case 0: // 전표단가유지
                            dChgPrice = (double)rowSaleD["price"];
                            break;

                        case 1: // 기본단가적용
                            // A customer price level above 0 asks FnPrice.GetMultiPrice for that
                            // level's price. Level 0 falls back to basic_price, which is the
                            // replacement product's product_d price for this mode, selected in
                            // LoadSales.
                            int iPriceNo = (int)rowSaleM["price_no"];
                            if (iPriceNo > 0)
                            {
                                int iOcode = (int)rowSaleM["ocode"];
                                // pcode was overwritten above, so this is the replacement product
                                // code.
                                int iChgPcode2 = (int)rowSaleD["pcode"];
                                double dBuyPrice = (double)rowSaleD["buyprice"];
                                double dSalePrice = (double)rowSaleD["saleprice"];
                                double dBasePrice = (double)rowSaleD["baseprice"];
                                dChgPrice = DbObject.FnPrice.GetMultiPrice(GVar.Db, iChgPcode2, iPriceNo, m_bizMode, iOcode, dBuyPrice, dSalePrice, dBasePrice);
                            }
                            else
                            {
                                dChgPrice = (double)rowSaleD["basic_price"];
                            }
                            break;
                    }

                    // 단가가 같지 않을 경우, 단가 최신화
                    if (dPrice != dChgPrice)
                    {
                        rowSaleD["price"] = dChgPrice;

                        // 단가가 바뀌었으므로 금액(박스단가 포함)을 다시 계산
                        if (CalcAmount(rowSaleM, rowSaleD) == false)
                        {
                            continue;
                        }
                    }

                    // DO : 해당 라인의 전표상세 업데이트
                    if (UpdateSaleDet(rowSaleM, rowSaleD) == false)
                    {
                        continue;
                    }

                    bMstUpdated = true;
                    // The columns follow the header written at 588: master id, line seq, original
                    // product code, old price, new price.
                    WriteLog(String.Format("{0}\t{1}\t{2}\t{3}\t{4}", rowSaleD["midx"], rowSaleD["seq"], iPcode, dPrice, dChgPrice));
                } 
                else if (ControlsUtil.GetRadioButtonCheckedIndex(m_rdoChgTypes) == 1)
                {
                    // Storehouse mode replaces only scode; price and amounts stay untouched, and
                    // the master update flag is not set here.
                    int iCcode = (int)rowSaleD["scode"];
                    int iChgScode = Convert.ToInt32(cmbStoreHouses.SelectedValue);
                    rowSaleD["scode"] = iChgScode;

                    // DO : 해당 라인의 전표상세 업데이트
                    if (UpdateSaleDet(rowSaleM, rowSaleD) == false)
                    {
                        continue;
                    }
                }
                iCount++;
            }

            pd.Close();

            // Flushes the last master, since the loop only writes a master when the next midx
            // appears.
            if (rowSaleM != null && bMstUpdated == true)
            {
                UpdateSaleMst(rowSaleM);
            }

            return iCount;
        }

        #endregion

        #region 부가세 금액 계산

        /// <summary>
        /// 전표상세의 공급가액, 부가세, 합계, 에누리액을 계산한다.
        /// </summary>
        /// <param name="_rowSaleM"></param>
        /// <param name="_rowSaleD"></param>
        /// <returns></returns>
        private bool CalcAmount(DataRow _rowSaleM, DataRow _rowSaleD)
        {
            double dSup = 0;
            double dVat = 0;
            double dTot = 0;
            double dDc = 0;
            // The caller has already stored the new price in the row, so the calculation always
            // uses the updated value.
            double dPrice = (double)_rowSaleD["price"];

            double dBoxPrice = 0;
            double dBoxQty = 0;
            double dBowlQty = 0;
            double dPceQty = 0;
            int iPackQty = 0;
            int iBowlPackQty = 0;
            // Box-price columns exist only when the box-price addon is on, because LoadSales
            // selects packqty and bowlpackqty only then.
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                dBoxPrice = (double)_rowSaleD["box_price"];
                dBoxQty = (double)_rowSaleD["box_qty"];
                dBowlQty = (double)_rowSaleD["bowl_qty"];
                dPceQty = (double)_rowSaleD["pce_qty"];
                iPackQty = (int)_rowSaleD["packqty"];
                iBowlPackQty = (int)_rowSaleD["bowlpackqty"];
            }

            // A zero price leaves supply, VAT, discount and total at 0, and those zeros are still
            // written at the end.
            if (dPrice != 0) // 합계액 = 단가 * 수량
            {
                int iCcode = (int)_rowSaleM["ccode"];
                int iPcode = (int)_rowSaleD["pcode"];
                double dQty = (double)_rowSaleD["qty"];

                double dAmt = 0;
                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    double dAmtBox = 0;
                    double dAmtBowl = 0;
                    double dAmtPce = 0;
                    if (iPackQty > 0)
                    {
                        // Box price is unit price times pack quantity, rounded away from zero to
                        // the configured decimals. With price 1000, packqty 10, 2 boxes,
                        // bowlpackqty 3 with 1 bowl and 5 pieces, the sum is 20000+3000+5000 =
                        // 28000.
                        dBoxPrice = Math.Round(dPrice * iPackQty, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        dBoxPrice = dPrice;
                    }
                    dAmtBox = dBoxQty * dBoxPrice;
                    dAmtBowl = iBowlPackQty * dBowlQty * dPrice;
                    dAmtPce = dPceQty * dPrice;
                    dAmt = Math.Round(dAmtBox + dAmtBowl + dAmtPce, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                }
                else
                {
                    // Without box prices the amount is quantity times price; for example 3 ×
                    // 1200.5 = 3601.5 rounds to 3602 at 0 decimals.
                    dAmt = Math.Round(dQty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                }

                TaxType taxType = (TaxType)Convert.ToSByte(_rowSaleD["tax_type"]); // 기본값은 DbDefine.MyTaxType으로 입력해야 한다.
                TaxCalculateType taxCalType = (TaxCalculateType)Convert.ToSByte(_rowSaleM["vattype"]);
                // The first split into supply, VAT and total uses no discount; it supplies dTot,
                // which the discount lookup needs.
                DbObject.FnPrice.GetAmtVatTot(dAmt, taxType, taxCalType, out dSup, out dVat, out dTot, 0, m_bizMode);

                bool bNoDcSave = false;
                // bNoDcSave goes in as false and comes back from GetAllDiscount; when it returns
                // true, the discount is dropped and the undiscounted split stays.
                double dDcrate = DbObject.FnPrice.GetAllDiscount(GVar.Db, m_bizMode, (DateTime)_rowSaleM["dealdate"], iCcode, iPcode, (double)_rowSaleM["dcrate"], dQty, dPrice, bNoDcSave, dTot, out bNoDcSave, false);

                if (bNoDcSave == false)
                {
                    dDc = dDcrate;
                    if (dDc != 0)
                    {
                        // A non-zero discount triggers a second split of the same amount with the
                        // discount applied, replacing the first figures.
                        DbObject.FnPrice.GetAmtVatTot(dAmt, taxType, taxCalType, out dSup, out dVat, out dTot, dDc, m_bizMode);                        
                    }
                }
            }

            if (GVar.ConfigDB.AddonBoxPrice)
            {
                // The recomputed box price is written back only in box mode, where the column
                // exists.
                _rowSaleD["box_price"] = dBoxPrice;
            }
            _rowSaleD["sup_amt"] = dSup;
            _rowSaleD["vat"] = dVat;
            _rowSaleD["dc"] = dDc;
            _rowSaleD["tot_amt"] = dTot;

            // Always returns true, so the failure branch in ChangeSalesPrice is never taken.
            return true;
        }

        #endregion

        #region 전표 마스터 업데이트

        /// <summary>
        /// 전표 마스터 정보의 data_updater와 data_updated 컬럼을 업데이트한다.
        /// </summary>
        /// <param name="_dtRowMst"></param>
        /// <returns></returns>
        private bool UpdateSaleMst(DataRow _dtRowMst)
        {
            // Sets the updater through TableBase.ChangedAssign before the update; callers ignore
            // the returned bool.
            TableBase.ChangedAssign(_dtRowMst, "data_updater", GVar.LoginUser.UserCode);
            if (false == m_dbSaleMst.UpdateField(_dtRowMst, "data_updated", true, false))
            {
                return false;
            }

            return true;
        }

        #endregion

        #region 전표 상세 업데이트

        /// <summary>
        /// 전표 상세정보의 모든 컬럼을 업데이트한다.
        /// </summary>
        /// <param name="_rowSaleM"></param>
        /// <param name="_rowSaleD"></param>
        /// <returns></returns>
        private bool UpdateSaleDet(DataRow _rowSaleM, DataRow _rowSaleD)
        {
            _rowSaleD["data_updater"] = GVar.LoginUser.UserCode;
            // The master row is passed along with the detail and the input path BASIC_PROD_CHANGE.
            // If this update fails, no special or basic price is saved and the caller skips the
            // row without counting it.
            if (false == m_dbSaleDet.UpdateRow(_rowSaleD, _rowSaleM, true, DataInputPath.BASIC_PROD_CHANGE))
            {
                return false;
            }

            #region 단가 돌려막기 작업 진행

            double dPrice = (double)_rowSaleD["price"];
            int iPcode = (int)_rowSaleD["pcode"];
            int iCcode = (int)_rowSaleM["ccode"];

            // 특별단가 저장
            if (chkSaveSpecialPrice.IsChecked == true)
            {
                // With the Marsa addon on, a zero price is not saved as a special price; without
                // it, any price, zero included, is saved for this customer and product.
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    if (dPrice != 0)
                    {
                        DbObject.SpecialpriceTable.SaveSpecialPrice(GVar.Db, dPrice, iPcode, iCcode, m_bizMode);
                    }
                }
                else
                {
                    DbObject.SpecialpriceTable.SaveSpecialPrice(GVar.Db, dPrice, iPcode, iCcode, m_bizMode);
                }
            }

            // 기초단가 저장
            if (chkSaveBasicPrice.IsChecked == true)
            {
                // The basic price is saved for the product as now on the line, which in
                // replacement mode is the replacement product, whatever the price.
                DbObject.ProductTable.SaveBasePrice(GVar.Db, dPrice, iPcode, m_bizMode);
            }
            #endregion

            return true;
        }

        #endregion

        #region 로그 저장

        /// <summary>
        /// 실행 폴더의 Log 폴더에 있는 일자별 로그 파일에 시각과 함께 한 줄을 추가한다.
        /// </summary>
        /// <param name="msg"></param>
        private void WriteLog(string msg)
        {
            // Each line is prefixed with the time of day and a tab, so entries line up with the
            // tab-separated columns.
            string s = String.Concat(DateTime.Now.ToString("HH:mm:ss"), "\t", msg, Environment.NewLine);
            
            try
            {
                File.AppendAllText(m_sLogFilePath, s);
            }
            catch (Exception ex)
            {
                // A failed write shows the exception text for that one line; the run carries on
                // and later lines are still attempted.
                MsgBox.ShowInformation(ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Returns the norm column of the given product_m row, or an empty string when no row
        /// matches.
        /// </summary>
        private string LoadChgProduct(int _pcode)
        {
            DataTable dt = null;

            string sSql = string.Empty;
            sSql = @"SELECT m.* FROM product_m AS m";
            sSql += " WHERE";
            sSql += " m.code = " + _pcode.ToString();
            
            // The code is an int, so the concatenated condition holds only digits.
            dt = GVar.Db.GetDataTable(sSql, true, false);
            if (dt == null || dt.Rows.Count == 0)
                return string.Empty;

            return dt.Rows[0]["norm"].ToString();
        }
    }
}

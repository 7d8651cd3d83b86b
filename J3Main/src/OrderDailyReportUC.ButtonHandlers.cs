/*
 * Handles the toolbar, shortcut keys and load-time setup of a date-range order report screen. The
 * F5, F7 and F8 keys are routed through the query, print and Excel buttons, and the search box's
 * query request also goes through the query button, so every query path ends in
 * RefreshSheet(false). InitControls reads saved per-form values from m_cfgForm, plus global
 * ConfigDB, license, login and database-user state, to decide which grid, panels and columns are
 * visible and to restore combo box and check box choices. It also records the starting
 * last-delivery-date flag in m_bLastDealdate, which btnOption_Click later compares against to
 * decide whether a new query is needed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;

using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using J3Main.Properties;

using System.Windows.Media;
using System.Windows.Markup;

using DevExpress.XtraPrinting;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace J3Main
{
    /// <summary>
    /// Interaction logic for OrderDailyReportUC.xaml
    /// </summary>
    public partial class OrderDailyReportUC : MdiChildCommon
    {
        #region PreviewKeyDown - 단축키 등록

        /// <summary>
        /// Runs in the preview (tunneling) phase, so these keys are seen before the focused child
        /// control handles them. A key fires its button only when no modifier is held; Shift+F5,
        /// for example, reaches break and does nothing here. The handler returns after the click
        /// without setting e.Handled.
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:    // 조회
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        { ControlsUtil.PerformClick(btnQuery); return; }
                        break;
                    }
                case Key.F7:    // 인쇄
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        { ControlsUtil.PerformClick(btnPrint); return; }
                        break;
                    }
                case Key.F8:    // 엑셀
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        { ControlsUtil.PerformClick(btnExcel); return; }
                        break;
                    }
            }
        }

        #endregion

        #region 인쇄

        /// <summary>
        /// 인쇄 
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // The print permission check comes first; when it fails the user only sees the message
            // and no print content is built.
            if (GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent PrintContent = new MjDataGridPrintContent();

            PrintContent.Header.Title = Title;
            PrintContent.Header.LeftText = GVar.LoginUser.OfficeName;
            // The center header is assembled in three steps: the label with the start date, " ~ "
            // and the end date, then an optional customer part, then a closing " )" that is always
            // appended last.
            PrintContent.Header.CenterText = Properties.Resources.Str04545 + " "
                                            + dtpDate.SelectedDate1.ToShortDateString()
                                            + " ~ "
                                            + dtpDate.SelectedDate2.ToShortDateString();

            // The customer part is added only when the customer box holds a code, and it uses the
            // box's displayed text rather than that code.
            if (fbCustomersBuy.Code != string.Empty)
            {
                PrintContent.Header.CenterText += Properties.Resources.Str05450 + " " + fbCustomersBuy.Text;
            }

            PrintContent.Header.CenterText += " )";
            PrintContent.IsLandscape = true;

            // The grid's own print dialog receives the assembled header together with the
            // landscape setting made just above.
            dataGrid1.PrintDialog(PrintContent);
        }

        #endregion

        #region 엑셀

        /// <summary>
        /// 플레이오토 '구매'상품 사용여부 판단하기
        /// </summary>
        private bool IsUsePlayAutoSku()
        {
            // Because == binds tighter than && and && tighter than ?:, this is true only when the
            // PlayAuto add-on is on and the setting equals "0". The setting is read with a default
            // of "0", so when it is missing the result depends on the add-on alone.
            return GVar.ConfigDB.AddonPlayAuto && GVar.ConfigDB.GetValue("플레이오토연동솔루션", "0") == "0" ? true : false;
        }

        /// <summary>
        /// 전용 양식 엑셀로 반출
        /// </summary>
        private void btnExcelValremex_Click(object sender, RoutedEventArgs e)
        {
            // RefreshSheet_Excel fills the export grid using sSQL_Excel right before the export,
            // so the file is built from dataGrid_excel after that refresh, not from dataGrid1.
            RefreshSheet_Excel(sSQL_Excel);
            GMod.ExportToExcel(dataGrid_excel);
        }
        /// <summary>
        /// 엑셀 
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports dataGrid1 as it stands; nothing is requeried first.
            GMod.ExportToExcel(dataGrid1);
        }

        #endregion

        #region 조회, 닫기, 옵션

        /// <summary>
        /// 조회
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The button, F5 and the search box all arrive here, so a change to how a query starts
            // belongs in RefreshSheet.
            RefreshSheet(false);
        }

        /// <summary>
        /// 닫기
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 옵션 창을 띄우고 최종납품일자 표기가 바뀌면 다시 조회
        /// </summary>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The window is given m_cfgForm, and after it is accepted the flag is read back from
            // m_cfgForm. Setting Owner ties the modal dialog to the window that hosts this
            // control.
            OrderDailyOptionWindow optionWindow = new OrderDailyOptionWindow(m_cfgForm, true);
            optionWindow.Owner = Window.GetWindow(this);

            // ShowDialog returns a nullable bool; only an explicit true goes on, while false or
            // null leaves both the flag and the grid unchanged.
            if (optionWindow.ShowDialog() == true)
            {
                // bool.Parse accepts only "True" or "False" in any letter case and throws
                // FormatException for other text. The value is compared with the m_bLastDealdate
                // baseline set in InitControls, so accepting the dialog without changing this
                // setting causes no query.
                bool bLastDealdate = bool.Parse(m_cfgForm.GetValue("일자별주문현황_최종납품일자표기", "False").ToString());
                if (bLastDealdate != m_bLastDealdate)
                {
                    // The field is updated before RefreshSheet runs, so the stored baseline
                    // already holds the new value when the requery starts.
                    m_bLastDealdate = bLastDealdate;
                    RefreshSheet(false);
                }
            }
        }

        /// <summary>
        /// 검색 상자에서 조회 요청 시
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            // Goes through the query button instead of calling RefreshSheet directly, so the
            // search box follows the same path as a click and F5.
            ControlsUtil.PerformClick(btnQuery);
        }

        #endregion

        #region FormLoad - 폼 로드 시

/// <summary>
/// 폼 로드 후 실행될 명령들
/// </summary>
/// <history></history>
/// 2013-10-01                ==> m_BizMode에 따른 컨트롤 바꾸기 
/// </summary>
private 
    bool InitControls()
{
    // If the shared load step fails, the method returns false at once and none of the controls
    // below are set up.
    if (LoadedCommon(m_cfgForm) == false) return false;

    int nIdx = 0;

    // In this order mode the alternate grid and its four receiving buttons replace dataGrid1, and
    // the receiving-status filter appears. The five keys 0 to 4 match their list positions, so the
    // saved index selects the same entry; int.Parse throws on a non-numeric saved value.
    if (m_bAllalor_OrderYn == true)
    {
        // 그리드 변경.
        dataGrid1_Allalor.Visibility = Visibility.Visible;
        dataGrid1.Visibility = Visibility.Collapsed;
        btnQtyCheck_Allalor.Visibility = Visibility.Visible;
        btnReceiving_Allalor.Visibility = Visibility.Visible;
        btnReceivingReturn_Allalor.Visibility = Visibility.Visible;
        btnReceivingChange_Allalor.Visibility = Visibility.Visible;

        dckOutStay.Visibility = Visibility.Visible;

        List<KeyValuePair<int, string>> orders = new List<KeyValuePair<int, string>>();
        orders.Add(new KeyValuePair<int, string>(0, "전체"));
        orders.Add(new KeyValuePair<int, string>(1, "미처리"));
        orders.Add(new KeyValuePair<int, string>(2, "수량체크"));
        orders.Add(new KeyValuePair<int, string>(3, "입고준비"));
        orders.Add(new KeyValuePair<int, string>(4, "입고완료"));
        this.cmbOutStayType.ItemsSource = orders;
        this.cmbOutStayType.SelectedIndex = int.Parse(m_cfgForm.GetValue("일자별주문현황_입고여부", "0").ToString());
    }

    // Installations whose license registration ID is in this list switch on the m_bTalderio815Yn
    // features, but only in sales mode. Buy mode keeps whatever value the flag already had.
    if (GVar.License.RegisterID == "tenanta" || GVar.License.RegisterID == "tenantb" || GVar.License.RegisterID == "tenantc" || GVar.License.RegisterID == "tenantd" || GVar.License.RegisterID == "tenante")
    {
        // This can only turn the flag on, and only in sales mode; nothing in this method turns it
        // off.
        if (m_BizMode == BizMode.SALE) { m_bTalderio815Yn = true; }
    }
    
    // With the flag on, the order-request panel, its print button and the sort panel are shown and
    // the unit-omission check box is restored. The unit-omission row stays hidden for "tenanta",
    // although its check box value is still restored.
    if (m_bTalderio815Yn == true)
    {
        spOrderRequest.Visibility = Visibility.Visible;
        btnOrderRequestPrint.Visibility = Visibility.Visible;
        OrderByDockPanel.Visibility = Visibility.Visible;
        if (GVar.License.RegisterID != "tenanta")
        {
            dck_NoUnitYn.Visibility = System.Windows.Visibility.Visible;
        }
        
        chkNoUnitYn.IsChecked = bool.Parse(m_cfgForm.GetValue("일자별주문현황_주문요청서단위생략", bool.FalseString));
    }
    else
    {
        // 이 컬럼은 전용 기능에서만 보여주고 그외에는 보이지 않도록 변경...
        dataGrid1.SetColumnHidden("color_code", true);
        dataGrid1.SetColumnHidden("color_display", true);
    }

    // This must run after the m_bAllalor_OrderYn and m_bTalderio815Yn visibility changes above. It sets
    // up whichever of dataGrid1 and dataGrid1_Allalor the branch chose.
    if (m_bAllalor_OrderYn == true) { InitSpread_Allalor(); } else { InitSpread(); }

    FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL);

    FillComboBoxUtil.Fill(cmbProductGroup1, J3Main.DbObject.ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str02258, m_cfgForm.GetValue("일자별주문현황_상품그룹1", "-1"));
    FillComboBoxUtil.Fill(cmbProductGroup2, J3Main.DbObject.ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str02259, m_cfgForm.GetValue("일자별주문현황_상품그룹2", "-1"));
    // The subtotal-only box is restored with bool.Parse and a default of "False", so a saved value
    // other than True or False throws.
    checkbox1.IsChecked = bool.Parse(m_cfgForm.GetValue("일자별주문현황_소계만", "False"));

    List<KeyValuePair<int, string>> orders1 = new List<KeyValuePair<int, string>>();
    orders1.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00493));
    orders1.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00494));
    this.cmbType.ItemsSource = orders1;
    // Two period-type entries with keys 0 and 1; the saved index picks between them.
    this.cmbType.SelectedIndex = int.Parse(m_cfgForm.GetValue("일자별주문현황_기간구분", "0").ToString());

    // 여기는 무조건 해야됨, 지우지 마세요
    if (GVar.ConfigDB.AddonShopManage == true)
    {
        DpShopInputType.Visibility = Visibility.Visible;

        // The shop input-type filter is filled only with the shop-management add-on; otherwise its
        // panel is collapsed and cmbInputTypeShop is not filled.
        List<KeyValuePair<int, string>> orders2 = new List<KeyValuePair<int, string>>();
        orders2.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));
        orders2.Add(new KeyValuePair<int, string>(1, "쇼핑몰 주문건 제외"));
        orders2.Add(new KeyValuePair<int, string>(2, "쇼핑몰 주문건"));
        this.cmbInputTypeShop.ItemsSource = orders2;
        this.cmbInputTypeShop.SelectedIndex = int.Parse(m_cfgForm.GetValue("쇼핑몰자료검색입력구분_일자별", "0").ToString());
    }
    else
    {
        DpShopInputType.Visibility = Visibility.Collapsed;
    }

    // 웹링크인 경우 화면 달력 날짜 설정
    if (GVar.ConfigDB.AddonWeblink == true)
    {
        // With the web-link add-on and no start date in m_sStockDaily_From, the default range is
        // used, as when the add-on is off. Otherwise both ends come from m_sStockDaily_From and
        // m_sStockDaily_To, and Convert.ToDateTime throws FormatException on text it cannot parse.
        if (m_sStockDaily_From == string.Empty)
        {
            this.dtpDate.ToDay();
            // After ToDay, the start date is moved back one day from the current time; run on the
            // 10th of a month, the start becomes the 9th.
            this.dtpDate.SelectedDate1 = DateTime.Now.AddDays(-1);
        }
        else
        {
            this.dtpDate.SelectedDate1 = System.Convert.ToDateTime(m_sStockDaily_From);
            this.dtpDate.SelectedDate2 = System.Convert.ToDateTime(m_sStockDaily_To);
        }
    }
    else
    {
        this.dtpDate.ToDay();
        this.dtpDate.SelectedDate1 = DateTime.Now.AddDays(-1);
    }

    // The main customer finder follows this screen's m_BizMode, allows picking several customers
    // and carries the login office code.
    m_CustParams = new CustomersFindWindow.Params("");
    m_CustParams.Ocode = GVar.LoginUser.OfficeCode;
    m_CustParams.IsAllowMultiSelect = true;
    m_CustParams.BizMode = m_BizMode;
    fbCustomersBuy.Parms = m_CustParams;

    if (GVar.ConfigDB.AddonProjectManage == true)
    {
        // The project finder is configured and shown only with the project add-on; otherwise its
        // panel is collapsed.
        m_parm = new ProjectFindWindow.Params("");
        m_parm.Ocode = GVar.LoginUser.OfficeCode;

        fbProject.Parms = m_parm;
        pnlFbProject.Visibility = System.Windows.Visibility.Visible;
    }
    else
    {
        pnlFbProject.Visibility = System.Windows.Visibility.Collapsed;
    }

    if (GVar.ConfigDB.AddonWeblink == true)
    {
        // The delivery-employee finder is only ever made visible here; without the web-link add-on
        // its visibility is left untouched.
        dpfbEmployees_delivery.Visibility = System.Windows.Visibility.Visible;
    }

    // The three out-type boxes are saved under keys chkOutType0 to chkOutType2, zero-based while
    // the control names run 1 to 3. Each box's current state is passed as the default, and only
    // the exact string "True" checks it; a box whose IsChecked is null passes an empty default
    // string and so ends unchecked when nothing is saved.
    m_chkOutTypes = new CheckBox[3] { chkOutType1, chkOutType2, chkOutType3, };

    for (nIdx = 0; nIdx < m_chkOutTypes.Length; nIdx += 1)
    {
        m_chkOutTypes[nIdx].IsChecked = m_cfgForm.GetValue("chkOutType" + nIdx.ToString(), m_chkOutTypes[nIdx].IsChecked.ToString()) == bool.TrueString;
    }

    // Product search window priority: the Dalvazo search setting wins first. Otherwise the full
    // ProductFindWindow is used unless the informal-search setting is "True". All three allow
    // multi-select.
    if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
    {
        // 코파스 상품 검색 창 지정 가능
        ProductDalvazoFindWindow.Params parm = new ProductDalvazoFindWindow.Params("");
        parm.IsAllowMultiSelect = true;
        parm.IsMultiQtyView = false;
        fbProduct.Parms = parm;
    }
    else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
    {
        ProductFindWindow.Params parm = new ProductFindWindow.Params("");
        parm.IsAllowMultiSelect = true;
        parm.IsMultiQtyView = false;
        fbProduct.Parms = parm;
    }
    else
    {
        ProductInformalFindWindow.Params parm = new ProductInformalFindWindow.Params("");
        parm.IsAllowMultiSelect = true;
        parm.IsMultiQtyView = false;
        fbProduct.Parms = parm;
    }

    // The three customer category combos are filled from three category kinds, with no top item
    // and no saved selection.
    FillComboBoxUtil.Fill(cmbCustomerCategory, CustomerCategoryTable.GetFillComboBoxData("customer_category"));
    FillComboBoxUtil.Fill(cmbCustomerCategory2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"));
    FillComboBoxUtil.Fill(cmbCustomerCategory3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"));

    List<KeyValuePair<int, string>> orders3 = new List<KeyValuePair<int, string>>();
    orders3.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00478));
    orders3.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05646));
    cmbUserType.ItemsSource = orders3;
    // Two user-type entries with keys 0 and 1; Int32.Parse throws on a non-numeric saved value.
    cmbUserType.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("CmbUserType", "0").ToString());

    if (GVar.ConfigDB.AddonCp2201Yn == true)
    {
        // With the Cp2201 add-on the progress sort option, find setup, progress-status and
        // combo-note filters and the progress combo are shown and restored.
        chkOrderProg.Visibility = Visibility.Visible;
        chkOrderProg.IsChecked = bool.Parse(m_cfgForm.GetValue("일자별주문현황_진행순정렬", "False"));

        dckFindSetup.Visibility = Visibility.Visible;               // 찾기설정
        stpCpDelStatus.Visibility = Visibility.Visible;             // 진행상태, 조건식 조각
        stpCpComboBigo.Visibility = Visibility.Visible;             // 조합비고
        dckCpProgress.Visibility = Visibility.Visible;              // 진행
        FillComboBoxUtil.Fill
        (
            cmbCpProgress,
            GetFillComboBoxData_Progress(),
            FillComboBoxUtil.TopItemType.ALL,
            m_cfgForm.GetValue("일자별주문현황_진행", "-1")
        );                                                          // 진행
        // Seven status boxes are saved under chkCpDelStatus0 to chkCpDelStatus6 and the eight
        // combo-note boxes below under chkCpComboBigo0 to chkCpComboBigo7, restored by the same
        // exact "True" rule as the out-type boxes.
        m_chkCpDelStatusTypes = new CheckBox[7] {                   // 진행상태
            chkCpDelStatus1, chkCpDelStatus2, chkCpDelStatus3, chkCpDelStatus4, chkCpDelStatus5, chkCpDelStatus6, chkCpDelStatus7, };
        for (nIdx = 0; nIdx < m_chkCpDelStatusTypes.Length; nIdx += 1)
        {
            m_chkCpDelStatusTypes[nIdx].IsChecked = m_cfgForm.GetValue("chkCpDelStatus" + nIdx.ToString(), m_chkCpDelStatusTypes[nIdx].IsChecked.ToString()) == bool.TrueString;
        }
        m_chkCpComboBigoType = new CheckBox[8] {                   // 조합비고
            chkCpComboBigo1, chkCpComboBigo2, chkCpComboBigo3, chkCpComboBigo4, chkCpComboBigo5, chkCpComboBigo6, chkCpComboBigo7, chkCpComboBigo8, };
        for (nIdx = 0; nIdx < m_chkCpComboBigoType.Length; nIdx += 1)
        {
            m_chkCpComboBigoType[nIdx].IsChecked = m_cfgForm.GetValue("chkCpComboBigo" + nIdx.ToString(), m_chkCpComboBigoType[nIdx].IsChecked.ToString()) == bool.TrueString;
        }
        
        // 조합 비고 판매, 구매에 따라 색상 변경
        {
            // One brush is chosen by business mode and frozen, which makes it read-only so the two
            // "All" check boxes can share the same instance.
            Brush colorCombo = null;
            BrushConverter converter = new System.Windows.Media.BrushConverter();

            if (m_BizMode == BizMode.SALE)
            {
                colorCombo = (Brush)converter.ConvertFrom("#FF67A0CE");
                colorCombo.Freeze();
            }
            else
            {
                colorCombo = (Brush)converter.ConvertFrom("#FFC1770F");
                colorCombo.Freeze();
            }

            chkCpComboBigoAll.Foreground = chkCpDelStatusAll.Foreground = colorCombo;
        }
    }

    //찾기 설정 폼 초기화
    m_FindSetupWindow.AddA("d.pname", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE, true);  // 품명
    // Both name fields use LIKE matching and are added before LoadRecentSetting is called. The
    // owner comes from this control's Owner, not from Window.GetWindow as in btnOption_Click.
    m_FindSetupWindow.AddA("d.pnorm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE, true);  // 모델명
    m_FindSetupWindow.LoadRecentSetting();
    m_FindSetupWindow.Owner = this.Owner;

    ArrayList lstSearchItem = new ArrayList();
    // Nine search fields, the consignee and shipping ones from m. and the product name from d.,
    // are each created with false; the list order is the order handed to searchManageBox.Setting.
    lstSearchItem.Add(new SearchManageBox.SearchItem("m.consignee_name", Properties.Resources.Str02295, false));
    lstSearchItem.Add(new SearchManageBox.SearchItem("m.consignee_telno", Properties.Resources.Str02294, false));
    lstSearchItem.Add(new SearchManageBox.SearchItem("m.consignee_hpno", Properties.Resources.Str02299, false));
    lstSearchItem.Add(new SearchManageBox.SearchItem("m.consignee_zipcode", Properties.Resources.Str02083, false));
    lstSearchItem.Add(new SearchManageBox.SearchItem("m.consignee_addr_m", Properties.Resources.Str03689, false));
    lstSearchItem.Add(new SearchManageBox.SearchItem("m.consignee_addr_d", Properties.Resources.Str03691, false));
    lstSearchItem.Add(new SearchManageBox.SearchItem("m.transport_msg", Properties.Resources.Str00522, false));
    lstSearchItem.Add(new SearchManageBox.SearchItem("m.tracking_number", Properties.Resources.Str02297, false));
    lstSearchItem.Add(new SearchManageBox.SearchItem("d.pname", Properties.Resources.Str00086, false));

    searchManageBox.Setting(lstSearchItem, 2, m_cfgForm);

    if (GVar.ConfigDB.AddonAllalor == true)
    {
        dck_KeepQty.Visibility = Visibility.Visible;
        // Unlike the check box arrays, chkKeepQty ends checked when nothing is saved, because the
        // default passed is "True".
        if (m_cfgForm.GetValue("chkKeepQty", bool.TrueString) == bool.TrueString)
        { chkKeepQty.IsChecked = true; }
        else
        { chkKeepQty.IsChecked = false; }
    }

    // 전용 엑셀 양식 (시트 및 데이터그리드)
    // 판매일 때만 활성화
    if (GVar.ConfigDB.AddonZalrenex == true && m_BizMode == BizMode.SALE)
    {
        btnExcelValremex.Visibility = Visibility.Visible;
        // The Zalrenex export layout applies only in sales mode. The data view style is swapped and
        // then dataGrid1 is refreshed so the new style takes effect.
        dataview.Style = (Style)FindResource("MjDataGrid_EditableMultiRow2Style");
        dck_ValremexExcel.Visibility = Visibility.Visible;
        dataGrid1.RefreshData();
    }

    if (GVar.ConfigDB.AddonAllalor == true)
    {
        // This second block for the same add-on restores the return filter and the completion-date
        // flag after the grid has been set up.
        cmbReturnAllalor.SelectedIndex = int.Parse(m_cfgForm.GetValue("일자별주문현황_자료구분", "0").ToString());
        chkDealdateAllalor.IsChecked = bool.Parse(m_cfgForm.GetValue("일자별주문현황_완납처리일자표기", "False").ToString());
    }
    
    // Baseline for btnOption_Click; it must be read here so that later comparison starts from the
    // saved value.
    m_bLastDealdate = bool.Parse(m_cfgForm.GetValue("일자별주문현황_최종납품일자표기", "False").ToString());

    // 만약 '거래처별 열람권'을 가지고 있지 않다면 '거래처 담당자(xxx) 관련 컨트롤들을 숨긴다.
    if (GVar.Auth.IsVisibleCustBuyInfo == false)
    {
        // Without customer-buy viewing rights, both the filter panel and the cust_buy_name grid
        // column are hidden.
        dplCustBuy.Visibility = System.Windows.Visibility.Collapsed;
        dataGrid1.SetColumnHidden("cust_buy_name", true);
    }

    // 정렬 기준
    if (m_bTalderio815Yn == true)
    {
        // Sort keys 0 to 2 are offered whenever the flag is on, and key 3 only for two
        // registration IDs; the saved "정렬기준" index is restored with int.Parse.
        List<KeyValuePair<int, string>> orderBy = new List<KeyValuePair<int, string>>();
        orderBy.Add(new KeyValuePair<int, string>(0, "기본"));
        orderBy.Add(new KeyValuePair<int, string>(1, "색상"));
        orderBy.Add(new KeyValuePair<int, string>(2, "적재위치"));
        if (GVar.License.RegisterID == "tenanta" || GVar.License.RegisterID == "tenante")
        {
            orderBy.Add(new KeyValuePair<int, string>(3, "관리코드"));
        }
        
        cmbOrderBy.ItemsSource = orderBy;
        cmbOrderBy.SelectedIndex = int.Parse(m_cfgForm.GetValue("정렬기준", "0"));
    }

    if (GVar.Db.DbUser.Equals("dbusera") && m_BizMode == BizMode.SALE)
    {
        // The bom_order_yn column is shown and listed in the column chooser only for the "dbusera"
        // database user in sales mode; in every other case it is hidden and left out of the
        // chooser, so a user cannot bring it back.
        dataGrid1.Columns.GetColumnByFieldName("bom_order_yn").Visible = true;
        dataGrid1.Columns.GetColumnByFieldName("bom_order_yn").ShowInColumnChooser = true;

        spBomOrder.Visibility = Visibility.Visible;
        m_chkBomOrder = new CheckBox[2] { chkBomOrder1, chkBomOrder2, };
        for (nIdx = 0; nIdx < m_chkBomOrder.Length; nIdx += 1)
        {
            // The two BOM boxes are saved under chkBomOrder0 and chkBomOrder1 and follow the same
            // exact "True" rule as the other check box arrays.
            m_chkBomOrder[nIdx].IsChecked = m_cfgForm.GetValue("chkBomOrder" + nIdx.ToString(), m_chkBomOrder[nIdx].IsChecked.ToString()) == bool.TrueString;
        }
    }
    else
    {
        dataGrid1.Columns.GetColumnByFieldName("bom_order_yn").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("bom_order_yn").ShowInColumnChooser = false;

        spBomOrder.Visibility = Visibility.Collapsed;
    }
    // 쇼핑몰 주문 승인 처리
    if (GVar.ConfigDB.AddonGoldentr == true && m_BizMode == BizMode.SALE)
    {
        // The PlayAuto-only box is only made visible here and is never collapsed by this method.
        chkOnlyPlayAuto.Visibility = Visibility.Visible;
    }

    // 쇼핑몰 주문상태
    if (GVar.ConfigDB.AddonShopManage == true && m_BizMode == BizMode.SALE)
    {
        dpShopOrdState.Visibility = Visibility.Visible;
        // Unlike the other saved indexes, this one goes through GMod.ConvertToInt rather than
        // int.Parse.
        cmbShopOrdState.SelectedIndex = GMod.ConvertToInt(m_cfgForm.GetValue("쇼핑몰_주문상태", "0"));
    }

    // 구매 거래처 설정
    CustomersFindWindow.Params paramsCustomerOfBuy = new CustomersFindWindow.Params("");
    // The second customer finder is fixed to BizMode.BUY whatever m_BizMode is, unlike
    // fbCustomersBuy, which follows the screen's mode.
    paramsCustomerOfBuy.Ocode = GVar.LoginUser.OfficeCode;
    paramsCustomerOfBuy.BizMode = BizMode.BUY;
    paramsCustomerOfBuy.IsAllowMultiSelect = true;

    fbCustomersBuy2.Parms = paramsCustomerOfBuy;


    // Returning true tells the caller that every step above has run.
    return true;
}
#endregion
    }
}

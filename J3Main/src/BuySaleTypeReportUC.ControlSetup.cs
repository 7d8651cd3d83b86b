/*
 * Sets up the filter controls and result grids of the buy/sale type report screen before its first
 * query. The work runs in one fixed order. First the shared LoadedCommon step runs. Then combos
 * are filled from database tables and restored from per-form settings held in m_cfgForm. Next, the
 * customer, buyer, project, employee and product finders are built from the office that ends up
 * selected. Last, grid columns, cell merging and panels are shown or hidden from add-on flags,
 * permissions, license state and saved options. The finder parameters and flags it sets, such as
 * m_bTalderio815Yn and mIsSearchMainBuyer, are kept in fields for the rest of the class to use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Threading;
using MjLib;
using MjWpfControls;
using DevExpress.Data;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using System.Windows.Media.Effects;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Input.Manipulations;
using DevExpress.Utils;
using MjWpfForms.ZipCode;
using J3Main.DbObject;
using J3Main.UserControls;
using J3Main.Modules;
using System.Data;
using J3Main.BaseClasses;
using Newtonsoft.Json;
using System.Configuration;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// BuySaleTypeReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BuySaleTypeReportUC : MdiChildCommon
    {
        #region <<<  Init,Fini >>>

        /// <summary>
        /// Returns false only when LoadedCommon fails, and in that case nothing else here runs.
        /// Otherwise it returns true once every step below has finished. Many steps read saved text
        /// through m_cfgForm with bool.Parse or int.Parse, which throw if the stored text is not a
        /// valid boolean or integer.
        /// </summary>
        private bool InitControls()
        {            
            // LoadedCommon receives the same form config that every later GetValue call reads
            // from, so it has to succeed before any control is touched.
            if (!LoadedCommon(m_cfgForm)) return false;

            m_bAllalor_2022 = false;

            // The year combo is filled only when both the Allalor add-on and the m_bAllalor_2022
            // flag are on. Index 0 is the placeholder entry with key "0".
            if (GVar.ConfigDB.AddonAllalor && m_bAllalor_2022)
            {
                var listAllalor = new List<KeyValuePair<string, string>>();
                listAllalor.Add(new KeyValuePair<string, string>("0", "[선택]"));
                listAllalor.Add(new KeyValuePair<string, string>("1", "1년"));
                listAllalor.Add(new KeyValuePair<string, string>("2", "2년"));
                listAllalor.Add(new KeyValuePair<string, string>("3", "3년"));

                cmbYearAllalor.ItemsSource = listAllalor;
                cmbYearAllalor.SelectedIndex = 0;
            }

            // m_bTalderio815Yn is set only for these register IDs, and only in sale mode. In buy
            // mode it keeps whatever value it already had.
            if (GVar.License.RegisterID == "sellanex" ||
                GVar.License.RegisterID == "sampletest01" ||
                GVar.License.RegisterID == "sampleshop02")
            {
                if (m_bizMode == BizMode.SALE)
                {
                    m_bTalderio815Yn = true;
                }
            }

            tab8.Visibility = Visibility.Visible;   // [물품명별] 탭
            tab9.Visibility = Visibility.Visible;   // [제조사별] 탭

            // With the flag on, the order request panel and its print button are shown. The
            // no-unit checkbox is made visible for every listed ID except "sellanex", but its
            // checked state is restored from settings in both cases, with a default of False.
            if (m_bTalderio815Yn)
            {
                spOrderRequest.Visibility = Visibility.Visible;
                btnOrderRequestPrint.Visibility = Visibility.Visible;

                if (GVar.License.RegisterID != "sellanex")
                {
                    chkNoUnitYn.Visibility = Visibility.Visible;
                }
                chkNoUnitYn.IsChecked = bool.Parse(m_cfgForm.GetValue("유형별매출현황_주문요청서단위생략", false.ToString()));
            }

            // The sum type combos are read further down (cmbSumType1, 3, 4, 6, 8 and 9), so this
            // fill and InitFormConfig run ahead of those checks.
            FillComboSumType();

            InitSpread();
            InitFormConfig();
            m_bcmbReturnRefresh = true;
            m_bcmbSlipTypeRefresh = true;

            // Appends the sale or buy label, with a leading space, to every tab header; a header
            // "X" becomes "X label". Because += appends, running this twice on the same tabs would
            // add the label twice.
            string bizName = " " + (m_bizMode == BizMode.SALE ? Properties.Resources.Str01035 : Properties.Resources.Str01036);
            foreach (TabItem item in myTabCtrl.Items)
                item.Header += bizName;

            // The customer finder parameters start with an empty string and are completed further
            // down, once cmbOffice has a selection.
            m_parm_cust = new CustomersFindWindow.Params("");

            // Only the product category combo gets an ALL top entry; the group and customer
            // category combos are filled without a top-item argument.
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL);
            FillComboBoxUtil.Fill(cmbProductGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"));
            FillComboBoxUtil.Fill(cmbProductGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"));
            FillComboBoxUtil.Fill(cmbCustomerCategory, CustomerCategoryTable.GetFillComboBoxData("customer_category"));
            FillComboBoxUtil.Fill(cmbCustomerCategory2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"));
            FillComboBoxUtil.Fill(cmbCustomerCategory3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"));
            // With the offices-director add-on, the office list is built with the arguments false
            // and 1; otherwise defaults are used. Both variants put ALL on top and preselect the
            // login user's office.
            if (GVar.ConfigDB.AddonOfficesDirector)
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            else
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            FillComboBoxUtil.Fill(cmbProductMaker, ProductCategoryGroupTable.GetFillComboBoxData("product_maker"), FillComboBoxUtil.TopItemType.ALL);
            // Storehouses are limited to the login user's office and preselect the user's own
            // storehouse. The saved option checked next can replace that with index 0, the ALL
            // entry.
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);
            if (GVar.ConfigDB.AddonBrinelix1937Yn)
            {
                dckChangeBrinelixPrintType.Visibility = Visibility.Visible;
                FillComboBoxUtil.Fill(cmbChangeBrinelixPrintType, GMod.GetCodeDictionary_Dt((int)CodeType.BrinelixPrintGubun), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("유형별매출현황_출력차수", "-1"));
            }
            if (bool.Parse(m_cfgForm.GetValue("유형별매출현황_전체창고로추가", false.ToString())) == true)
            {
                cmbStoreHouses.SelectedIndex = 0;
            }

            if ((GVar.Db.DbUser == "user0001") || (GVar.Db.DbUser == "user0002") || (GVar.Db.DbUser == "user0003"))
            {
                if (GVar.Auth.GetValue("CustCateBuySaleTypeView", J3Main.DbObject.AuthorityType.VIEW_OR_USE))
                {
                    DataRow dr_emp = GVar.Db.GetDataRow(String.Format("SELECT e.cust_category2 FROM employees AS e WHERE e.code = {0}", GVar.LoginUser.UserCode));
                }
            }

            // Order matters here. Non-admins first lose the office combo, then the office
            // permission enables it again, so the permission overrides the admin check. The
            // multi-office combo repeats the same pair below.
            if (!GVar.LoginUser.IsAdmin)
                cmbOffice.IsEnabled = false;

            if (GVar.Auth.IsEnabledOfficeComboBox)
                cmbOffice.IsEnabled = true;

            if (GVar.ConfigDB.AddonMarsaYn == true)
            {
                chkOfficeMutil.Visibility = Visibility.Visible;
                cmbOfficeMutil.Visibility = Visibility.Visible;
                // Unlike cmbOffice, the multi-office combo has no ALL entry. SetOfficeState is
                // called after the saved checkbox state is restored, so it sees that restored
                // state.
                FillComboBoxUtil.Fill(cmbOfficeMutil, OfficesTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
                if (!GVar.LoginUser.IsAdmin)
                    cmbOfficeMutil.IsEnabled = false;
                if (GVar.Auth.IsEnabledOfficeComboBox)
                    cmbOfficeMutil.IsEnabled = true;
                chkOfficeMutil.IsChecked = bool.Parse(m_cfgForm.GetValue("유형별매출현황_다중사업장사용", false.ToString()));
                SetOfficeState();
            }
            // 콤보 박스 담당자
            List<KeyValuePair<int, string>> comboList = new List<KeyValuePair<int, string>>();
            // Keys 0 to 4 exist in every configuration. At most one add-on adds key 5, checked in
            // this order: shop order management, Cp2201, web link. The branch that adds key 5 also
            // widens the combo to 90.
            comboList.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str02132));
            comboList.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str04983));
            comboList.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str04982));
            comboList.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str09132 + ":"));
            comboList.Add(new KeyValuePair<int, string>(4, Properties.Resources.Str05646));
            if (GVar.ConfigDB.AddonShopOrderManageYn)
            {
                comboList.Add(new KeyValuePair<int, string>(5, Properties.Resources.Str00480));
                CmbUserType.Width = 90;
            }
            else if (GVar.ConfigDB.AddonCp2201Yn)
            {
                comboList.Add(new KeyValuePair<int, string>(5, "담당자1:"));   // 담당자1
                CmbUserType.Width = 90;
            }
            else if (GVar.ConfigDB.AddonWeblink)  // 웹 링크일 경우만 되도록.
            {
                comboList.Add(new KeyValuePair<int, string>(5, "추가담당자:"));   // 추가담당자
                CmbUserType.Width = 90;
            }
            CmbUserType.ItemsSource = comboList;
            // The saved user type index is applied once the list exists. Later code compares
            // SelectedIndex with 5 to decide the web-link charge combo's visibility and the
            // employee finder's office code.
            CmbUserType.SelectedIndex = int.Parse(m_cfgForm.GetValue("유형별매출현황_담당자구분", "0"));

            if (GVar.ConfigDB.AddonWeblink)
            {   // 현재는 추가담당자 항목이 보이는 조건으로 되어 있음.

                var wlComboList = new List<KeyValuePair<int, string>>();

                // Reads eight charge names, keys 1 to 8, from the database config. A missing name
                // falls back to the default text plus the number, so i = 3 gives "담당자3". The combo
                // keys match i.
                for (int i = 1; i <= 8; i++)
                {
                    string chargeName = GVar.ConfigDB.GetValue("거래처담당자명칭_" + i, "담당자"+i);
                    wlComboList.Add(new KeyValuePair<int, string>(i, chargeName));
                }
                cmbWlChargeType.ItemsSource = wlComboList;
                cmbWlChargeType.SelectedIndex = int.Parse(m_cfgForm.GetValue("유형별매출현황_대성활어담당자", "0"));
                // The charge combo is visible only while user type index 5 is selected. In this
                // branch that entry is the web-link one only if no earlier add-on already claimed
                // key 5.
                cmbWlChargeType.Visibility = CmbUserType.SelectedIndex == 5 ? Visibility.Visible : Visibility.Collapsed;
            }
            if (CmbUserType.SelectedIndex == 0)
            {
                // With user type 0, dataGrid1 and dataGrid4 get the same header. Otherwise only
                // dataGrid4 is relabelled, using the resource text with its colon stripped, and
                // dataGrid1 keeps its current header.
                dataGrid1.Columns["charge_name"].Header = Properties.Resources.Str01665;
                dataGrid4.Columns["charge_name"].Header = Properties.Resources.Str01665;
            }
            else
            {
                dataGrid4.Columns["charge_name"].Header = Properties.Resources.Str02257.Replace(":", "");
            }
            // 적재 위치
            InitLoadPlace(cmbOffice.SelectedValue, cmbStoreHouses.SelectedValue);

            // 상품 검색바
            ArrayList list = new ArrayList();
            // Each search item pairs a query column expression (aliases c, sd, p) with its display
            // label. sd.remarks is offered in both modes but with a different label for sale and
            // buy.
            list.Add(new SearchManageBox.SearchItem("c.addr_m", Properties.Resources.Str05083));
            list.Add(new SearchManageBox.SearchItem("c.addr_d", Properties.Resources.Str05084));
            list.Add(new SearchManageBox.SearchItem("sd.pname", Properties.Resources.Str00086));
            list.Add(new SearchManageBox.SearchItem("sd.pnorm", Properties.Resources.Str00083));
            if (m_bizMode == BizMode.SALE)
            {
                list.Add(new SearchManageBox.SearchItem("sd.remarks", Properties.Resources.Str01956));  // 비고
            }
            else
            {
                list.Add(new SearchManageBox.SearchItem("sd.remarks", Properties.Resources.Str05085));  // 물품비고
            }
            list.Add(new SearchManageBox.SearchItem("p.remarks", Properties.Resources.Str00106));   // 제품비고
            list.Add(new SearchManageBox.SearchItem("p.code2", Properties.Resources.Str00085));
            // The list is handed over together with m_cfgForm, so the search box can work with the
            // same form settings as the rest of the screen.
            searchManageBox.Setting(list, 2, m_cfgForm);

            List<KeyValuePair<int, string>> comboReturn = new List<KeyValuePair<int, string>>();
            // The return filter keys run 0 to 2. Its saved index is applied right after the list
            // is bound, because SelectedIndex needs the items in place.
            comboReturn.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05460));
            comboReturn.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05468));
            comboReturn.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str05461));

            cmbReturn.ItemsSource = comboReturn;
            cmbReturn.SelectedIndex = int.Parse(m_cfgForm.GetValue("유형별매출현황_반품구분", "0"));

            // The statement-print filter is filled only if the combo is already visible at this
            // point. When it is hidden, it gets no items and its saved index is not applied.
            if (cmbRecvPrn1.Visibility == Visibility.Visible)
            {
                List<KeyValuePair<int, string>> comboRecvPrn1 = new List<KeyValuePair<int, string>>();
                comboRecvPrn1.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05474));
                comboRecvPrn1.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05464));
                comboRecvPrn1.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str05469));

                cmbRecvPrn1.ItemsSource = comboRecvPrn1;
                cmbRecvPrn1.SelectedIndex = int.Parse(m_cfgForm.GetValue("유형별매출현황_명세표발행구분", "0"));
            }

            List<KeyValuePair<int, string>> comboRecvPrn2 = new List<KeyValuePair<int, string>>();
            // The invoice-print and VAT-type filters are always filled, and each restores its own
            // saved index, defaulting to 0.
            comboRecvPrn2.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05473));
            comboRecvPrn2.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05464));
            comboRecvPrn2.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str05469));

            cmbRecvPrn2.ItemsSource = comboRecvPrn2;
            cmbRecvPrn2.SelectedIndex = int.Parse(m_cfgForm.GetValue("유형별매출현황_계산서발행구분", "0"));

            List<KeyValuePair<int, string>> comboVatl = new List<KeyValuePair<int, string>>();
            comboVatl.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05470));
            comboVatl.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05472));
            comboVatl.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str05462));
            comboVatl.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str05463));
            cmbProdVat.ItemsSource = comboVatl;
            cmbProdVat.SelectedIndex = int.Parse(m_cfgForm.GetValue("유형별매출현황_과면세구분", "0"));

            // Order-by combos are filled here because cmbOrderBy1 is read further down to decide
            // whether the second order panel is shown.
            FillComboOrderBy();

            // 금액구분
            List<KeyValuePair<int, string>> comboAmount = new List<KeyValuePair<int, string>>();
            comboAmount.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05086));
            comboAmount.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05087));
            comboAmount.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str05093));
            comboAmount.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str01044));
            cmbAmount.ItemsSource = comboAmount;
            // The amount and VAT combos start at index 0. Only the VAT index is later replaced by
            // its saved value; the amount combo stays at 0.
            cmbAmount.SelectedIndex = 0;

            List<KeyValuePair<int, string>> comboVat = new List<KeyValuePair<int, string>>();
            comboVat.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05471));
            comboVat.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05465));
            comboVat.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str05466));
            cmbVatYN.ItemsSource = comboVat;
            cmbVatYN.SelectedIndex = 0;

            if (GVar.Db.DbUser == "user0004" || GVar.Db.DbUser == "user0005" || GVar.Db.DbUser == "user0001")  // 임시로 추가함.
            {
                // The order number field is shown only for the listed database users and otherwise
                // keeps its current visibility.
                cmbiOrderno.Visibility = Visibility.Visible;
            }

            // 매출구분
            DataTable dt = GMod.GetCodeDictionary((int)CodeType.SlipType).Copy();
            DataRow nDr = dt.NewRow();
            nDr["code"] = -1;
            nDr["name"] = Properties.Resources.Str05467;
            dt.Rows.InsertAt(nDr, 0);
            cmbSlipType.ItemsSource = dt.DefaultView;
            cmbSlipType.SelectedIndex = 0;

            // 거래처 그리드 속성 설정
            m_parm_cust.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
            m_parm_cust.BizMode = m_bizMode;
            m_parm_cust.IsAllowMultiSelect = true;
            fbCustomers.Parms = m_parm_cust;

            // The second customer finder always searches in buy mode, whatever m_bizMode is, and
            // uses the same office and multi-select setting.
            CustomersFindWindow.Params cparam = new CustomersFindWindow.Params("");
            cparam.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
            cparam.BizMode = BizMode.BUY;
            cparam.IsAllowMultiSelect = true;
            fbCustomersBuy.Parms = cparam;

            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                // The project finder and its panel exist only with the project add-on; otherwise
                // the panel is collapsed and m_parm_project is left unchanged.
                m_parm_project = new ProjectFindWindow.Params("");
                m_parm_project.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
                m_parm_project.IsAllowMultiSelect = true;
                fbProject.Parms = m_parm_project;
                pnlFbProject.Visibility = Visibility.Visible;
            }
            else
                pnlFbProject.Visibility = Visibility.Collapsed;

            // The employee finder gets office code -1 in two cases: with the massage add-on, and
            // with shop-order management at office 1 while user type 5 is selected. Every other
            // case uses the selected office. All cases allow multi-select.
            if (GVar.ConfigDB.AddonMarsaYn == true)
            {
                // 마사지사 - 시술자는 부서없으므로 전체 부서에서 검색되도록함.
                m_parm_emp = new EmployeesFindWindow.Params("");
                m_parm_emp.Ocode = -1;
                m_parm_emp.IsAllowMultiSelect = true;
                fbEmployees.Parms = m_parm_emp;

            }
            else if (GVar.ConfigDB.AddonShopOrderManageYn == true && GVar.LoginUser.OfficeCode == 1)
            {   // #1. 쇼핑몰 주문관리 추가조회구분이 기타인 경우 비고로 검색 가능하도록 함.
                if (CmbUserType.SelectedIndex == 5)
                {
                    m_parm_emp = new EmployeesFindWindow.Params("");
                    m_parm_emp.Ocode = -1;
                    m_parm_emp.IsAllowMultiSelect = true;
                    fbEmployees.Parms = m_parm_emp;
                }
                else
                {
                    m_parm_emp = new EmployeesFindWindow.Params("");
                    m_parm_emp.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
                    m_parm_emp.IsAllowMultiSelect = true;
                    fbEmployees.Parms = m_parm_emp;
                }
            }
            else
            {
                m_parm_emp = new EmployeesFindWindow.Params("");
                m_parm_emp.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
                m_parm_emp.IsAllowMultiSelect = true;
                fbEmployees.Parms = m_parm_emp;
            }

            // A PC-level setting picks one of three product finders. The Dalvazo setting is checked
            // first and takes precedence over the informal finder setting.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                // All three product finder variants enable multi-select and turn multi-quantity
                // view off; only the parameter type differs.
                ProductDalvazoFindWindow.Params param = new ProductDalvazoFindWindow.Params("");
                param.IsAllowMultiSelect = true;
                param.IsMultiQtyView = false;
                fbProduct.Parms = param;
            }
            else
            {
                // With the first setting off, the informal finder is used only when its setting
                // reads True; otherwise the standard product finder is used.
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
                {
                    ProductFindWindow.Params param = new ProductFindWindow.Params("");
                    param.IsAllowMultiSelect = true;
                    param.IsMultiQtyView = false;
                    fbProduct.Parms = param;
                }
                else
                {
                    ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params("");
                    param.IsAllowMultiSelect = true;
                    param.IsMultiQtyView = false;
                    fbProduct.Parms = param;
                }
            }

            // 기타 속성들
            chkSubTotalHide1.IsChecked = bool.Parse(m_cfgForm.GetValue("유형별매출현황_일자별소계생략", false.ToString()));
            // Each of these checkboxes is restored from its own saved key, defaulting to False.
            // bool.Parse accepts only True or False, ignoring case.
            chkSubTotalHide2.IsChecked = bool.Parse(m_cfgForm.GetValue("유형별매출현황_상품별소계생략", false.ToString()));
            chkSubTotalHide4.IsChecked = bool.Parse(m_cfgForm.GetValue("유형별매출현황_담당별업체집계소계생략", false.ToString()));
            chkSubTotalHide6.IsChecked = bool.Parse(m_cfgForm.GetValue("유형별매출현황_소분류별소계생략", false.ToString()));
            chkSubTotalHide8.IsChecked = bool.Parse(m_cfgForm.GetValue("유형별매출현황_거래처분류별소계생략", false.ToString()));
            chkBoxManualYn.IsChecked = bool.Parse(m_cfgForm.GetValue("유형별매출현황_박스수동계산", false.ToString()));
            chkShowHiddinStoreHouseYn.IsChecked = bool.Parse(m_cfgForm.GetValue("유형별매출현황_숨김창고조회안함", false.ToString()));
            chkShowZero.IsChecked = bool.Parse(m_cfgForm.GetValue("금액0만보기", false.ToString()));

            chkShowImage.IsChecked = bool.Parse(m_cfgForm.GetValue("이미지보기", false.ToString()));
            // With images off, the image row and both splitter rows collapse to height 0. With
            // images on they get 125, 10 and 10, converted from text into GridLength values.
            if (chkShowImage.IsChecked == false)
            {
                cdf_image.Height = (GridLength)m_glc.ConvertFromString("0");
                cdf_Splitter1.Height = (GridLength)m_glc.ConvertFromString("0");
                cdf_Splitter2.Height = (GridLength)m_glc.ConvertFromString("0");
            }
            else
            {
                cdf_image.Height = (GridLength)m_glc.ConvertFromString("125");
                cdf_Splitter1.Height = (GridLength)m_glc.ConvertFromString("10");
                cdf_Splitter2.Height = (GridLength)m_glc.ConvertFromString("10");
            }

            chkTradeStop.IsChecked = bool.Parse(m_cfgForm.GetValue("거래중지숨김", false.ToString()));
            chkAllProduct.IsChecked = bool.Parse(m_cfgForm.GetValue("전체상품보기", false.ToString()));
            radioPrice.IsChecked = true;
            radioQty.IsChecked = true;
            radioPrice11.IsChecked = true;
            // radioPrice12 is checked only with the BJ add-on; the other radios above are checked
            // on every run.
            if (GVar.ConfigDB.AddonBJ)
            {  // 해당 애드온 사용 시 수량 선택이 유지 되록... 
                radioPrice12.IsChecked = true;
            }

            // 상세화면에 구매단가를 표시할 수있는 권한이 있는지
            if (GVar.Auth.IsShowBuyPrice == true && cmbSumType6.SelectedIndex != 2 && GMod.ConvertToInt(cmbSlipType.SelectedValue) == 11)
            {
                dataGrid6.SetColumnHidden("buyprice", false);
            }
            else
            {
                dataGrid6.SetColumnHidden("buyprice", true);
            }
            if (GVar.Auth.IsShowBuyPrice == true && cmbSumType8.SelectedIndex != 2 && GMod.ConvertToInt(cmbSlipType.SelectedValue) == 11)
            {
                dataGrid9.SetColumnHidden("buyprice", false);
            }
            else
            {
                dataGrid9.SetColumnHidden("buyprice", true);
            }
            if (GVar.Auth.IsShowBuyPrice == true && cmbSumType9.SelectedIndex != 2 && GMod.ConvertToInt(cmbSlipType.SelectedValue) == 11)
            {
                dataGrid10.SetColumnHidden("buyprice", false);
            }
            else
            {
                dataGrid10.SetColumnHidden("buyprice", true);
            }

            // The date type index is restored from its own key. Both department combos load the
            // departments of the selected office, each with ALL on top.
            cmbDateType.SelectedIndex = int.Parse(m_cfgForm.GetValue("날짜검색Type", "0"));
            FillComboBoxUtil.Fill(cmbDname, DepartTable.GetFillComboBoxData(int.Parse(cmbOffice.SelectedValue.ToString())), FillComboBoxUtil.TopItemType.ALL);
            FillComboBoxUtil.Fill(cmbDname5, DepartTable.GetFillComboBoxData(int.Parse(cmbOffice.SelectedValue.ToString())), FillComboBoxUtil.TopItemType.ALL);

            // The setting is compared as text against "False". Any other stored text, including
            // "True", checks the box and shows the jqty and storehouse columns of dataGrid2.
            if (m_cfgForm.GetValue("유형별매출현황_상품별재고조회", false.ToString()) == false.ToString())
            {
                chkStockHide.IsChecked = false;
                dataGrid2.Columns["jqty"].Visible = false;
                dataGrid2.Columns["storehouse"].Visible = false;
            }
            else
            {
                chkStockHide.IsChecked = true;
                dataGrid2.Columns["jqty"].Visible = true;
                dataGrid2.Columns["storehouse"].Visible = true;
            }

            // Unlike most options here, grouping by norm defaults to True when nothing is saved.
            chkGroupbyNorm.IsChecked = bool.Parse(m_cfgForm.GetValue("유형별매출현황_상품집계_규격별집계", true.ToString())); // 일자별조회에는 필요없음.

            if (GVar.ConfigDB.AddonAllalor)
            {
                chkSubTProd.Visibility = Visibility.Visible;
                // Shown only with the Allalor add-on. The subtotal-by-product option uses the same
                // text comparison: anything but "False" checks it.
                if (m_cfgForm.GetValue("유형별매출현황_상품명으로소계[무토]", false.ToString()) == false.ToString())
                {
                    chkSubTProd.IsChecked = false;
                }
                else
                {
                    chkSubTProd.IsChecked = true;
                }
            }

            // The department panels are toggled only while the first tab is selected. Sum type
            // values 1 and 6 show them and every other value collapses them. With another tab
            // selected they keep their existing visibility.
            if (myTabCtrl.SelectedIndex == 0)
            {
                switch (GMod.ConvertToInt(cmbSumType1.SelectedValue))
                {
                    case 1://전표별
                    case 6://일자별&전표별
                        dpDname1.Visibility = Visibility.Visible;
                        dpDname2.Visibility = Visibility.Visible;
                        break;
                    default:
                        dpDname1.Visibility = Visibility.Collapsed;
                        dpDname2.Visibility = Visibility.Collapsed;
                        break;
                }
            }

            if (GVar.ConfigDB.AddonSaleDelivery == true)
            {
                dpConsignee.Visibility = Visibility.Visible;
            }

            // The saved slip type and VAT indexes are applied only now, after the buy price checks
            // have already run against the inserted -1 row.
            cmbSlipType.SelectedIndex = int.Parse(m_cfgForm.GetValue("유형별매출현황_매출구분", "0"));
            cmbVatYN.SelectedIndex = int.Parse(m_cfgForm.GetValue("유형별매출현황_부가세구분", "0"));

            // [구매처품목보여주기 사용여부 체크]
            if (GVar.Auth.IsVisibleCustBuyInfo == false)
            {
                // Without permission to view buyer info, the buyer panel and the cust_buy_name
                // columns of dataGrid1 and dataGrid2 are hidden. Later steps here set Visible on
                // those same columns again from saved options.
                dplCustBuy.Visibility = Visibility.Collapsed;
                dataGrid1.SetColumnHidden("cust_buy_name", true);   //[업체별상세정보]탭 
                dataGrid2.SetColumnHidden("cust_buy_name", true);   // [일자별상세정보] 탭
            }

            // #. btnExportJson 관련은, 개발 시 테스트용으로 사용하던 항목.
            if (GVar.Db.DbUser == "user0006" || GVar.Db.DbUser == "user0007")
            {
                // The JSON export button and its panel are shown only for the two listed database
                // users.
                btnExportJson.Visibility = Visibility.Visible;
                spExportJson.Visibility = Visibility.Visible;
            }

            // 쇼핑몰자료 검색입력구분
            // shop_save_type : 0:일반, [201020 기준]1:전자상거래구분코드, 2:외부자료구분코드, 3:자체쇼핑몰, 4:카페24, 5:고도몰5, 6:샵링커, 7:mj오픈마켓
            if (m_bizMode == BizMode.SALE)
            {   // 매출일 때만
                // The shop input filter appears only in sale mode, and only when at least one of
                // the listed shop add-ons is on. Index 0 is the general entry, 1 excludes shop
                // orders and 2 keeps only shop orders.
                if (GVar.ConfigDB.AddonShopManage || GVar.ConfigDB.AddonCafe24 || GVar.ConfigDB.AddonGodo5 || GVar.ConfigDB.AddonShopLinker || GVar.ConfigDB.AddonMjOpenMarket)
                {   // 쇼핑몰 프로그램이 사용 중일 때만.
                    DpShopInputType.Visibility = Visibility.Visible;

                    var shopSaveTypeList = new List<KeyValuePair<int, string>>();
                    shopSaveTypeList.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));
                    shopSaveTypeList.Add(new KeyValuePair<int, string>(1, "쇼핑몰 주문건 제외"));
                    shopSaveTypeList.Add(new KeyValuePair<int, string>(2, "쇼핑몰 주문건"));

                    cmbInputTypeShop.ItemsSource = shopSaveTypeList;
                    cmbInputTypeShop.SelectedIndex = int.Parse(m_cfgForm.GetValue("유형별매출현황_쇼핑몰자료검색입력구분", "0").ToString());
                }
                else {
                    DpShopInputType.Visibility = Visibility.Collapsed;
                }
            }
            else {
                DpShopInputType.Visibility = Visibility.Collapsed;
            }
            // #. 내용, '[업체별상세정보]'탭에서 주매입처를 조회하도록 설정.
            chkSearchMainBuyer.IsChecked = bool.Parse(m_cfgForm.GetValue("유형별매출현황_주매입처조회", false.ToString()));

            // mIsSearchMainBuyer and the dataGrid1 buyer column both follow the stored main-buyer
            // setting, compared as text against "True".
            if (m_cfgForm.GetValue("유형별매출현황_주매입처조회", true.ToString()) == true.ToString())
            {
                this.mIsSearchMainBuyer = true;
                this.dataGrid1.Columns["cust_buy_name"].Visible = true;  // 업체별상세정보 - 구매처명
            }
            else
            {
                this.mIsSearchMainBuyer = false;
                this.dataGrid1.Columns["cust_buy_name"].Visible = false;  // 업체별상세정보 - 구매처명
            }

            if (cmbOrderBy1.SelectedIndex == 1)  //거래처별로 정렬순서 사용할 때는 전표구분별 일때 일자별 정렬순서 설정을 사용할수 없음.
            {
                // The choice of which panel to show depends on FillComboOrderBy having run above.
                OrderBy2DockPanel.Visibility = Visibility.Collapsed;
            }
            else
            {
                OrderBy2DockPanel.Visibility = Visibility.Visible;
            }

            chkReturn.IsChecked = bool.Parse(m_cfgForm.GetValue("유형별매출현황_일자별전표구분별정렬", false.ToString()));

            if (GVar.ConfigDB.AddonWeblink)
                cmbPriceNo.ItemsSource = MultiPriceNameTable.GetGridComboBoxItemsName(GVar.Db, (int)this.m_bizMode);

            #region [ 회계연동사용 X일 때 ]
            if (GVar.License.IsAcntLicensed == false)
            {// ERP_PRO + ERP_ISSUE 라이선스에 회계연동 라이선스가 있어야 보임
                // [업체별상세정보]탭의 '회계연동' 컬럼
                dataGrid1.SetColumnHidden("acntname", true);
                // [일자별상세정보]탭의 '회계연동' 컬럼 
                dataGrid2.SetColumnHidden("acntname", true);
            }
            #endregion

            chkStockShow4.IsChecked = bool.Parse(m_cfgForm.GetValue("유형별매출현황_담당자별_상품별_최종재고조회", false.ToString()));

            // The stock columns of dataGrid4 are shown, and offered in the column chooser, only
            // when the saved option is on and cmbSumType4 is at index 2. Otherwise both columns
            // are hidden and removed from the chooser, so users cannot add them back.
            if (chkStockShow4.IsChecked == true && cmbSumType4.SelectedIndex == 2)
            {
                this.dataGrid4.Columns["jqty"].Visible = true;
                this.dataGrid4.Columns["storehouse"].Visible = true;
                this.dataGrid4.Columns["jqty"].ShowInColumnChooser = true;
                this.dataGrid4.Columns["storehouse"].ShowInColumnChooser = true;
            }
            else
            {
                this.dataGrid4.Columns["jqty"].Visible = false;
                this.dataGrid4.Columns["storehouse"].Visible = false;
                this.dataGrid4.Columns["jqty"].ShowInColumnChooser = false;
                this.dataGrid4.Columns["storehouse"].ShowInColumnChooser = false;
            }

            #region [ 하위 항목 열병합 [원플] ]
            if (GVar.ConfigDB.AddonOneFood == false)
            {
                // The merge handler is attached with +=, so each call attaches one more copy. The
                // merge field list is built only when the first sum type's value is 0.
                this.dataview.CellMerge += J3Main.BaseClasses.GridCellMergeHelper.HandleCellMerge;
                if (GMod.ConvertToInt(this.cmbSumType1.SelectedValue) == 0) // [일자별 조회]만 해당
                {
                    List<string> fields = new List<string>();
                    // 일자별 탭에서 같은 일자에 동일한 판매처의 전표를 상위항목으로 병합한다.  [뷰쿼리에서 그룹핑] 
                    // - 간혹 '일자', '판매처'만 같고 같은 전표가 아닌 경우가 있을 수 있으니, 다른 이슈가 없으면 조건 추가할만한 부분은 ccode1 고객코드 조건 추가함
                    fields.Add("ccode1");

                    // ccode1 is added first, then every dataGrid1 column that allows cell merging,
                    // except dealdate and any field already in the list. For example, if columns A
                    // and ccode1 allow merging, the list becomes ccode1, A.
                    for (int i = 0; i < this.dataGrid1.Columns.Count; i++)
                    {   // 열병합 설정된 항목만. ==> 추후 기준 변경 요청시 기준 수정하면 됨.
                        var item = this.dataGrid1.Columns[i];
                        if (item.AllowCellMerge == true)
                        {   // '일자' 항목 열병합은 제외함.
                            if (item.FieldName != "dealdate" && fields.Contains(item.FieldName) == false)
                            {
                                fields.Add(item.FieldName);
                            }
                        }
                    }

                    this.dataview.SetMergeFields(fields);
                }
            }
            #endregion

            #region [ 하위 항목 열병합 (ver.3) ]
            // Unlike the block above, this handler is attached regardless of add-ons, while merge
            // fields are set only when cmbSumType6 is at index 4.
            this.dataview6.CellMerge += J3Main.BaseClasses.GridCellMergeHelper.HandleMutliCellMerge;
            if (this.cmbSumType6.SelectedIndex == 4)
            {   // 물품명별, 대분류별-중분류별
                List<string> fields = new List<string>();   // 중분류별
                // '중분류별' 탭에서 '물품명별 조회', '제품명 + 규격별 조회'시 동일한 중분류별로만 병합한다.  [뷰쿼리에서 그룹핑] 
                fields.Add("name");
                fields.Add("norm");

                // [대분류별] 
                List<string> sub_fields = new List<string>();
                sub_fields.Add("prod_cate_code");
                sub_fields.Add("prod_cate_name");

                // '중분류별' 탭에서 물품명별/제품+규격별 조회 시 뷰쿼리에 그룹핑하는 항목을 제외한 그룹핑 소계항목(전표번호, 주매입처 등)을 [subFields]에 담아서 처리합니다. 
                var subFields = J3Main.BaseClasses.GridCellMergeHelper.GetGridMergeFields(this.dataGrid6); // 대분류별

                // The main merge fields are name and norm. The fields derived from dataGrid6 go
                // second and the category code and name third, so merging runs within the same
                // name and norm group.
                this.dataview6.SetMutliMergeFields(fields, subFields, sub_fields);  // 소분류별, 대분류별
            }
            #endregion

            // [일자별 탭] 프로젝트 정보후 표기 여부
            chkShowProjectInfo1.IsChecked = bool.Parse(m_cfgForm.GetValue("유형별매출현황_일자별_프로젝트정보표기", false.ToString()));
            // Sum type value 5 shows the project-info panel. The checkbox itself is restored from
            // settings whether or not the panel is visible; the same applies to the second tab
            // below.
            if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == 5)  // 프로젝트별 선택시
                dpShowProjectInfo1.Visibility = Visibility.Visible;
            else
                dpShowProjectInfo1.Visibility = Visibility.Collapsed;

            // [업체별 탭] 프로젝트 정보후 표기 여부
            chkShowProjectInfo2.IsChecked = bool.Parse(m_cfgForm.GetValue("유형별매출현황_업체별_프로젝트정보표기", false.ToString()));
            if (GMod.ConvertToInt(cmbSumType3.SelectedValue) == 5)  // 프로젝트별 선택시
                dpShowProjectInfo2.Visibility = Visibility.Visible;
            else
                dpShowProjectInfo2.Visibility = Visibility.Collapsed;

            #region [ 출차지 NULL뷰 쿼리 ]
            // oname keeps its current visibility and is offered in the column chooser only when
            // cmbSumType1 is at index 0. At any other index it is hidden and removed from the
            // chooser.
            if (this.cmbSumType1.SelectedIndex == 0)
                dataGrid1.Columns["oname"].ShowInColumnChooser = true;   // [일자별상세정보] - 출차지
            else
            {
                dataGrid1.Columns["oname"].Visible = false;
                dataGrid1.Columns["oname"].ShowInColumnChooser = false;
            }
            #endregion

            #region [ 상품별 탭 - 주매입처조회 ]

            this.chkViewBuycustname.IsChecked = bool.Parse(m_cfgForm.GetValue("유형별매출현황_상품별_주매입처조회", false.ToString()));
            // IsChecked is a nullable bool, so comparing with true turns an indeterminate state
            // into a hidden column.
            this.dataGrid2.Columns["cust_buy_name"].Visible = (this.chkViewBuycustname.IsChecked == true);

            #endregion

            #region [ 상품별 탭 - 적재위치조회 ]

            // Only the load-place checkbox state is restored here; this method toggles no column
            // from it.
            this.chkViewLoadplace.IsChecked = bool.Parse(m_cfgForm.GetValue("유형별매출현황_상품별_적재위치조회", false.ToString()));
            #endregion

            // Reached only after LoadedCommon succeeded and every step above ran without throwing.
            return true;
        }
        
        #endregion
    }
}

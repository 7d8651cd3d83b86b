/*
 * Sets up the search panel of a report control before its first query. It fills the filter, sort
 * and grouping combo boxes, restores the user's last choices from the form settings object
 * m_cfgForm, and prepares the parameter objects given to the customer, employee, project and
 * product finder boxes. InitControls runs the whole sequence and returns false only when
 * LoadedCommon fails, in which case nothing else is set up. Which entries and panels appear
 * depends on add-on switches in GVar.ConfigDB, PC settings in GVar.ConfigPC, the login user's
 * rights and office, and m_bizMode. FillComboOrderBy must run before InitControls reads
 * cmbOrderBy1's restored index to show or hide the secondary sort panel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using MjLib;

using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.UserControls;
using J3Main.Modules;

using DevExpress.Xpf.Grid;
using J3Main.Properties;
using MjWpfControls;

namespace J3Main.ZALRORIA
{
    public partial class JegoTypeReportUC : MdiChildCommon
    {
        #region 초기화 함수==========================================================

        /// <summary>
        /// Returns false at once if the common load step fails, and true once every control has
        /// been set up. Saved settings are read with bool.Parse and int.Parse, which throw if a
        /// stored value is not "True"/"False" (in any case) or an integer, so a damaged setting
        /// stops initialisation with an exception.
        /// </summary>
        bool InitControls()
        {
            // Everything below reads m_cfgForm, so the common load has to succeed first. A false
            // result leaves every combo box and finder parameter unset.
            if (LoadedCommon(m_cfgForm) == false) return false;

            // InitSpread and InitFormConfig run before any control is restored from m_cfgForm, so
            // the grid and form settings exist when later steps touch them.
            InitSpread();
            InitFormConfig();

            // Each default is written as false.ToString(), which is "False", so a key that has
            // never been saved parses to an unchecked box.
            chkOverpriceExp.IsChecked = bool.Parse(m_cfgForm.GetValue("과부족금액0제외", false.ToString()));
            chkRankYn.IsChecked = bool.Parse(m_cfgForm.GetValue("랭킹보기", false.ToString()));
            txtRankQty.Text = m_cfgForm.GetValue("랭킹건수", "10");

            // The customer finder parameters live in a field. They are created here but only
            // completed and attached to fbCustomers once cmbOffice has a selected value further
            // down.
            m_parm_cust = new CustomersFindWindow.Params("");                        

            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, null);
            FillComboBoxUtil.Fill(cmbProductGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), null);
            FillComboBoxUtil.Fill(cmbProductGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), null);

            FillComboBoxUtil.Fill(cmbCustomerCategory, CustomerCategoryTable.GetFillComboBoxData("customer_category"), null);
            FillComboBoxUtil.Fill(cmbCustomerCategory2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), null);
            FillComboBoxUtil.Fill(cmbCustomerCategory3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), null);

            if (GVar.ConfigDB.AddonOfficesDirector == true)
            {
                // The two branches differ only in the second argument passed to
                // OfficesTable.GetFillComboBoxData. In both, the login user's office is passed as
                // the value to select.
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            
            FillComboBoxUtil.Fill(cmbProductMaker, ProductCategoryGroupTable.GetFillComboBoxData("product_maker"), FillComboBoxUtil.TopItemType.ALL);
            // The storehouse list is built for the login user's office, not for whatever cmbOffice
            // later shows, with the user's own storehouse passed as the value to select.
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);
            // When this saved option is on, index 0 replaces the storehouse preselection with the
            // first entry in the list.
            if (bool.Parse(m_cfgForm.GetValue("유형별매출현황_전체창고로추가", false.ToString())) == true)
                cmbStoreHouses.SelectedIndex = 0;

            if (GVar.Db.DbUser == "client_a" || GVar.Db.DbUser == "client_b" || GVar.Db.DbUser == "client_c")
            {
                if (GVar.Auth.GetValue("CustCateBuySaleTypeView", AuthorityType.VIEW_OR_USE, false, false) == true)
                {
                    var tmp1 = GVar.Db.ExecuteScalar(string.Format(
                        "SELECT e.cust_category2 FROM employees AS e WHERE e.code = {0}", GVar.LoginUser.UserCode));
                }
            }

            // The order matters: non-admins lose the office combo first, and the authority check
            // below can then turn it back on whatever IsAdmin says.
            if (GVar.LoginUser.IsAdmin == false)
                cmbOffice.IsEnabled = false;

            //2019-06-14 관리자가 아닌데 이기능 버튼을 체크할 경우 on 할 수 있게
            if(GVar.Auth.IsEnabledOfficeComboBox==true)
            {
                cmbOffice.IsEnabled = true;
            }

            //담당자
            var UserTypeItem = new List<KeyValuePair<int, string>>();
            UserTypeItem.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str02132));//전체
            UserTypeItem.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str04983));//영업담당자
            UserTypeItem.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str04982));//영업장소등록담당자
            UserTypeItem.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str09132 + ":"));//입력담당자
            UserTypeItem.Add(new KeyValuePair<int, string>(4, Properties.Resources.Str05646));//인수담당자

            if (GVar.ConfigDB.AddonShopOrderManageYn == true)
            {
                UserTypeItem.Add(new KeyValuePair<int, string>(5, Properties.Resources.Str00480));//판촉담당자
                // The combo is widened to 90 in both branches that add a sixth entry.
                CmbUserType.Width = 90;
            }
            else if (GVar.ConfigDB.AddonCp2201Yn == true)
            {
                // Key 5 gets a literal label here instead of a resource string. When neither
                // add-on is on, the list ends at key 4.
                UserTypeItem.Add(new KeyValuePair<int, string>(5, "담당자1:"));
                CmbUserType.Width = 90;
            }

            CmbUserType.ItemsSource = UserTypeItem;
            // The saved index is restored only after the optional sixth entry has been added. In
            // the AddonShopOrderManageYn case, a saved 5 can therefore select the promotion-staff
            // entry.
            CmbUserType.SelectedIndex = int.Parse(m_cfgForm.GetValue("유형별매출현황_담당자구분", "0"));

            // 상품/거래처 검색조건 콤보박스
            var arrItem = new ArrayList();
            // Each search item pairs a column expression (alias plus column name) with its display
            // text. searchManageBox then receives the list together with m_cfgForm.
            arrItem.Add(new SearchManageBox.SearchItem("c.addr_m", Properties.Resources.Str05083, false));// 주소(구분된번지)
            arrItem.Add(new SearchManageBox.SearchItem("c.addr_d", Properties.Resources.Str05084, false));// 주소(상세정보)            
            arrItem.Add(new SearchManageBox.SearchItem("sd.pname", Properties.Resources.Str00086, false));// 상품명
            arrItem.Add(new SearchManageBox.SearchItem("sd.pnorm", Properties.Resources.Str00083, false));// 규격
            // Both branches search the same column, sd.remarks. Only the label changes with
            // m_bizMode.
            if (m_bizMode == BizMode.SALE)
                arrItem.Add(new SearchManageBox.SearchItem("sd.remarks", Properties.Resources.Str01956, false));// 적요(전표)
            else
                arrItem.Add(new SearchManageBox.SearchItem("sd.remarks", Properties.Resources.Str05085, false));// 적요(입고)
            arrItem.Add(new SearchManageBox.SearchItem("p.remarks", Properties.Resources.Str00106, false));// 상품설명 11
            arrItem.Add(new SearchManageBox.SearchItem("p.code2", Properties.Resources.Str00085, false));// 상품바코드 12
            searchManageBox.Setting(arrItem, 2, m_cfgForm);

            // 반품구분
            var cmbSource2 = new List<KeyValuePair<int, string>>();
            cmbSource2.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05460));// 반품 포함
            cmbSource2.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05468));// 반품 만
            cmbSource2.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str05461));// 반품 제외하고            
            this.cmbReturn.ItemsSource = cmbSource2;
            this.cmbReturn.SelectedIndex = int.Parse(m_cfgForm.GetValue("유형별매출현황_반품구분", "0"));

            // 명세표발행구분 (매출)
            if (cmbRecvPrn1.Visibility == Visibility.Visible)
            {
                var cmbSource4 = new List<KeyValuePair<int, string>>();
                cmbSource4.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05474));// 발행여부 전체
                cmbSource4.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05464));// 발행된 것만
                cmbSource4.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str05469));// 발행되지 않은 것
                this.cmbRecvPrn1.ItemsSource = cmbSource4;
                this.cmbRecvPrn1.SelectedIndex = int.Parse(m_cfgForm.GetValue("유형별매출현황_명세표발행구분", "0"));
            }

            // 명세표발행구분  (계산서)
            var cmbSource5 = new List<KeyValuePair<int, string>>();
            cmbSource5.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05473));// 발행여부 전체
            cmbSource5.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05464));// 발행된 것만
            cmbSource5.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str05469));// 발행되지 않은 것
            this.cmbRecvPrn2.ItemsSource = cmbSource5;
            this.cmbRecvPrn2.SelectedIndex = int.Parse(m_cfgForm.GetValue("유형별매출현황_계산서발행구분", "0"));
            
            // 과면세구분
            var cmbSource7 = new List<KeyValuePair<int, string>>();
            cmbSource7.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05470));// 과 + 면 세
            cmbSource7.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05472));// 영세만
            cmbSource7.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str05462));// 과세만
            cmbSource7.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str05463));//면세만
            this.cmbProdVat.ItemsSource = cmbSource7;
            this.cmbProdVat.SelectedIndex = int.Parse(m_cfgForm.GetValue("유형별매출현황_과면세구분", "0"));

            //합계 타입 콤보박스
            FillComboSumType();

            // 정렬구분
            FillComboOrderBy();

            // 금액구분
            var cmbSource12 = new List<KeyValuePair<int, string>>();
            cmbSource12.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05086));// 매입금액
            cmbSource12.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05087));// 출고금액
            cmbSource12.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str05093));// 마진금액
            cmbSource12.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str01044));// 부가세
            this.cmbAmount.ItemsSource = cmbSource12;
            // The amount type always starts at the first entry and is never restored from
            // settings, unlike most combos here.
            this.cmbAmount.SelectedIndex = 0;

            // 부가세구분
            var cmbSource13 = new List<KeyValuePair<int, string>>();
            cmbSource13.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05471));// 전체
            cmbSource13.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05465));// 부가세 있음
            cmbSource13.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str05466));// 부가세 없음
            this.cmbVatYN.ItemsSource = cmbSource13;
            this.cmbVatYN.SelectedIndex = 0;

            // 매출구분                    
            var dtCodeSale = GMod.GetCodeDictionary(23).Copy(); // 매출구분
            // The extra row is inserted at position 0 with code -1 and a resource label, so it
            // comes before every real code.
            var drNew = dtCodeSale.NewRow(); drNew["code"] = -1; drNew["name"] = Properties.Resources.Str05467; dtCodeSale.Rows.InsertAt(drNew, 0);
            this.cmbSlipType.ItemsSource = dtCodeSale.DefaultView;
            this.cmbSlipType.SelectedIndex = 0;

            // int.Parse on SelectedValue.ToString() needs cmbOffice to have a selection at this
            // point. A null SelectedValue would throw a NullReferenceException.
            m_parm_cust.Ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());
            m_parm_cust.BizMode = m_bizMode;
            m_parm_cust.IsAllowMultiSelect = true;
            // Customer search follows m_bizMode, allows multiple selection and is limited to the
            // office selected at this moment.
            fbCustomers.Parms = m_parm_cust;

            //20180327 매출 담당자 거래처로 조회 가능
            var m_parm_cust2 = new CustomersFindWindow.Params("");
            m_parm_cust2.Ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());
            m_parm_cust2.BizMode = BizMode.BUY;
            fbCustomersBuy.Parms = m_parm_cust2;

            // The project finder and its panel appear only with the project add-on. Without it,
            // m_parm_project is not created here.
            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                m_parm_project = new ProjectFindWindow.Params("");
                m_parm_project.Ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());
                m_parm_project.IsAllowMultiSelect = true;
                fbProject.Parms = m_parm_project;
                pnlFbProject.Visibility = Visibility.Visible;
            }
            else
            {
                pnlFbProject.Visibility = Visibility.Collapsed;
            }

            if (GVar.ConfigDB.AddonMarsaYn == true)
            {
                // With this add-on the employee search uses Ocode -1 instead of the selected
                // office, the same value the promotion-staff case below uses to ignore the office.
                m_parm_emp = new EmployeesFindWindow.Params("");
                m_parm_emp.Ocode = -1;
                fbEmployees.Parms = m_parm_emp;
            }
            else if (GVar.ConfigDB.AddonShopOrderManageYn == true)
            {
                if(GVar.LoginUser.OfficeCode ==1 )
                {
                    //판촉담당자구분시 오피스코드 상관없이 진행
                    if (CmbUserType.SelectedIndex == 5)
                    {
                        m_parm_emp = new EmployeesFindWindow.Params("");
                        m_parm_emp.Ocode = -1;
                        fbEmployees.Parms = m_parm_emp;
                    }
                    else
                    {
                        m_parm_emp = new EmployeesFindWindow.Params("");
                        m_parm_emp.Ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());
                        fbEmployees.Parms = m_parm_emp;
                    }
                }
                else
                {
                    m_parm_emp = new EmployeesFindWindow.Params("");
                    m_parm_emp.Ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());
                    fbEmployees.Parms = m_parm_emp;
                }
                
                
            }
            else
            {
                // Without either add-on, the employee search is limited to the office currently
                // selected in cmbOffice.
                m_parm_emp = new EmployeesFindWindow.Params("");
                m_parm_emp.Ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());
                fbEmployees.Parms = m_parm_emp;
            }

            //2015-09-03 조건변경
            if ((bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true))
            {
                var m_parm_prod = new ProductDalvazoFindWindow.Params("");
                m_parm_prod.IsAllowMultiSelect = true;
                m_parm_prod.IsMultiQtyView = false;
                fbProduct.Parms = m_parm_prod;
            }
            else if ((bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false))
            {
                var m_parm_prod = new ProductFindWindow.Params("");
                m_parm_prod.IsAllowMultiSelect = true;
                m_parm_prod.IsMultiQtyView = false;
                fbProduct.Parms = m_parm_prod;
            }
            else
            {
                var m_parm_prod = new ProductInformalFindWindow.Params("");
                m_parm_prod.IsAllowMultiSelect = true;
                m_parm_prod.IsMultiQtyView = false;
                fbProduct.Parms = m_parm_prod;
            }

            chkSubTotalHide2.IsChecked = bool.Parse(m_cfgForm.GetValue("유형별매출현황_상품별소계생략", false.ToString()));
            chkSubTotalHide4.IsChecked = bool.Parse(m_cfgForm.GetValue("유형별매출현황_담당별업체집계소계생략", false.ToString()));
            chkBoxManualYn.IsChecked = bool.Parse(m_cfgForm.GetValue("유형별매출현황_박스수동계산", false.ToString()));
            chkShowHiddinStoreHouseYn.IsChecked = bool.Parse(m_cfgForm.GetValue("유형별매출현황_숨김창고조회안함", false.ToString()));
            chkShowImage.IsChecked = bool.Parse(m_cfgForm.GetValue("이미지보기", "False"));
            // IsChecked was just set from bool.Parse, so it is never null here. "False" collapses
            // the image row and both splitter rows to height 0.
            if (chkShowImage.IsChecked == false)
            {
                // Splitter 창 높이 변경
                cdf_image.Height = (GridLength)m_glc.ConvertFromString("0");
                cdf_Splitter1.Height = (GridLength)m_glc.ConvertFromString("0");
                cdf_Splitter2.Height = (GridLength)m_glc.ConvertFromString("0");
            }
            else
            {
                // The strings are turned into GridLength values by m_glc. With the image on, the
                // image row is 125 high and each splitter row 10.
                cdf_image.Height = (GridLength)m_glc.ConvertFromString("125");
                cdf_Splitter1.Height = (GridLength)m_glc.ConvertFromString("10");
                cdf_Splitter2.Height = (GridLength)m_glc.ConvertFromString("10");
            }

            chkTradeStop.IsChecked = bool.Parse(m_cfgForm.GetValue("거래중지숨김", false.ToString()));

            //2018-01-22 단가 1가 , 라디오탭 1차,2차 함께사용
            radioPrice11.IsChecked = true;

            cmbDateType.SelectedIndex = int.Parse(m_cfgForm.GetValue("날짜검색Type", "0"));//0:거래일, 1:출고일,2:입고일, 3:입금일

            if (GVar.ConfigDB.AddonAllalor == true)
            {
                chkSubTProd.Visibility = Visibility.Visible;
                // This compares the raw string to "False". A missing key returns "False" and
                // leaves the box unchecked, and any other stored text checks it.
                if (m_cfgForm.GetValue("유형별매출현황_상품명으로소계[무토]", false.ToString()) == "False")
                {
                    chkSubTProd.IsChecked = false;
                }
                else
                {
                    chkSubTProd.IsChecked = true;
                }
            }

            // 이전 콤보상태를 설정
            cmbSlipType.SelectedIndex = int.Parse(m_cfgForm.GetValue("유형별매출현황_매출구분", "0"));
            cmbVatYN.SelectedIndex = int.Parse(m_cfgForm.GetValue("유형별매출현황_부가세구분", "0"));

            if (m_bizMode == BizMode.SALE)
            {
                // The shop input-type filter is shown only in SALE mode and only when at least one
                // of these five shop add-ons is on. In every other case it is collapsed and its
                // items are not filled.
                if (GVar.ConfigDB.AddonShopManage == true || GVar.ConfigDB.AddonCafe24 == true ||
                    GVar.ConfigDB.AddonGodo5 == true || GVar.ConfigDB.AddonShopLinker == true ||
                    GVar.ConfigDB.AddonMjOpenMarket == true)
                {
                    DpShopInputType.Visibility = Visibility.Visible;

                    var dtShopInputType = new List<KeyValuePair<int, string>>();
                    dtShopInputType.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));// 전체
                    dtShopInputType.Add(new KeyValuePair<int, string>(1, "쇼핑몰 주문건 제외"));// 쇼핑몰 주문건 제외
                    dtShopInputType.Add(new KeyValuePair<int, string>(2, "쇼핑몰 주문건"));// 쇼핑몰 주문건
                    cmbInputTypeShop.ItemsSource = dtShopInputType;
                    // The keys are 0 = all, 1 = shop orders left out, 2 = only shop orders, so the
                    // saved index is also the key.
                    cmbInputTypeShop.SelectedIndex = int.Parse(m_cfgForm.GetValue("유형별매출현황_쇼핑몰자료검색입력구분", "0").ToString());
                }
                else
                {
                    DpShopInputType.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                DpShopInputType.Visibility = Visibility.Collapsed;
            }

            chkSearchMainBuyer.IsChecked = bool.Parse(m_cfgForm.GetValue("유형별매출현황_주매입처조회", false.ToString()));

            // 2018-03-29 주매입처 조회한 결과만 조회되도록
            mIsSearchMainBuyer = m_cfgForm.GetValue("유형별매출현황_주매입처조회", true.ToString()) == true.ToString() ? true : false;

            // cmbOrderBy1 was restored inside FillComboOrderBy. Index 1, sort by customer, hides
            // the secondary sort panel; 0 (date) and 2 (product) show it.
            if (cmbOrderBy1.SelectedIndex == 1)
            {
                this.OrderBy2DockPanel.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.OrderBy2DockPanel.Visibility = Visibility.Visible;
            }

            chkReturn.IsChecked = bool.Parse(m_cfgForm.GetValue("유형별매출현황_일자별전표구분별정렬", false.ToString()));
            chkStockShow4.IsChecked = bool.Parse(m_cfgForm.GetValue("유형별매출현황_담당자별_상품별_최종재고조회", false.ToString()));

            // Cell-merge decisions in the grid view are passed to the shared
            // GridCellMergeHelper.HandleCellMerge handler.
            dataview.CellMerge += new CellMergeEventHandler(GridCellMergeHelper.HandleCellMerge);            

            return true;
        }


        /// <summary>
        /// Fills the primary sort combo and the product, customer, category and secondary date sort
        /// combos, restoring each index from m_cfgForm. A missing key falls back to "0", the first
        /// entry. cmbOrderBy1 is read by InitControls straight after this call.
        /// </summary>
        void FillComboOrderBy()
        {
            // 정렬구분
            var cmbSource8 = new List<KeyValuePair<int, string>>();
            cmbSource8.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str02441));// 일자순
            cmbSource8.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05479));// 거래처별
            cmbSource8.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str13042));// 상품별
            this.cmbOrderBy1.ItemsSource = cmbSource8;
            // Keys 0 = date, 1 = customer, 2 = product. InitControls checks this index for 1 to
            // decide whether OrderBy2DockPanel is shown.
            this.cmbOrderBy1.SelectedIndex = int.Parse(m_cfgForm.GetValue("유형별매출현황_일자별정렬구분", "0"));

            // 상품별정렬구분
            var cmbSource9 = new List<KeyValuePair<int, string>>();
            cmbSource9.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00908));// 상품코드
            cmbSource9.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05094));//  상품명
            this.cmbOrderBy2.ItemsSource = cmbSource9;
            this.cmbOrderBy2.SelectedIndex = int.Parse(m_cfgForm.GetValue("유형별매출현황_상품별정렬구분", "0"));

            // 업체별정렬구분
            var cmbSource10 = new List<KeyValuePair<int, string>>();
            cmbSource10.Add(new KeyValuePair<int, string>(0,Properties.Resources.Str05095));//  거래처명
            cmbSource10.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00909));// 거래처코드
            this.cmbOrderBy3.ItemsSource = cmbSource10;
            this.cmbOrderBy3.SelectedIndex = int.Parse(m_cfgForm.GetValue("유형별매출현황_업체별정렬구분", "0"));

            // 거래처분류별 매출정렬구분
            var cmbSource14 = new List<KeyValuePair<int, string>>();
            cmbSource14.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str03448));// 매출액
            cmbSource14.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00909));// 거래처코드
            // One list object, cmbSource14, is used as ItemsSource by four combos. They share the
            // same two entries (sales amount, customer code), and each keeps its own selection
            // under its own settings key.
            this.cmbOrderBy7.ItemsSource = cmbSource14;
            this.cmbOrderBy7.SelectedIndex = int.Parse(m_cfgForm.GetValue("유형별매출현황_거래처분류별매출정렬구분", "0"));

            // 소분류별 정렬구분
            this.cmbOrderBy6.ItemsSource = cmbSource14;
            this.cmbOrderBy6.SelectedIndex = int.Parse(m_cfgForm.GetValue("유형별매출현황_소분류별정렬구분", "0"));

            // 대분류별 정렬구분
            this.cmbOrderBy8.ItemsSource = cmbSource14;
            this.cmbOrderBy8.SelectedIndex = int.Parse(m_cfgForm.GetValue("유형별매출현황_대분류별정렬구분", "0"));

            // 중분류별 정렬구분
            this.cmbOrderBy9.ItemsSource = cmbSource14;
            this.cmbOrderBy9.SelectedIndex = int.Parse(m_cfgForm.GetValue("유형별매출현황_중분류별정렬구분", "0"));

            // 일자별 2차 정렬구분
            var cmbSource16 = new List<KeyValuePair<int, string>>();
            // The secondary date sort has five entries, from 0 = not set to 4 = customer category.
            // A saved index is restored as it stands, so it refers to these positions.
            cmbSource16.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str08124));// 미지정 
            cmbSource16.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00908)); // 상품코드
            cmbSource16.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str05479)); // 거래처별
            cmbSource16.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str05094));// 상품명
            cmbSource16.Add(new KeyValuePair<int, string>(4, Properties.Resources.Str14087));// 거래처 분류
            cmbOrderBy1_2.ItemsSource = cmbSource16;
            cmbOrderBy1_2.SelectedIndex = int.Parse(m_cfgForm.GetValue("유형별매출현황_일자별2차정렬구분", "0"));
        }
        #endregion
    }
}

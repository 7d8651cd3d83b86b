/*
 * Prepares the product entry window when it loads. It sizes the scroll area to the screen, then
 * shows, hides or fills controls according to license, add-on and database-user settings. It loads
 * the product row for the current save mode and seeds defaults for a new record or clears
 * identifiers for a copy. It then loads the related grids, picks the first focused control and
 * relabels user-defined fields. The order matters: combos are filled before LoadDataTable so the
 * new-record defaults can read their SelectedValue, and the window closes early if the common
 * setup, the data load or RefreshData fails.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors.Settings;

using MjLib;
using MjLib.DB;
using DevExpress.Xpf.Grid;

using DevExpress.Xpf.Editors;
using System.Windows.Data;

using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using Newtonsoft.Json;
using Amazon;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// SaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductSaveWindow : Window
    {
        /// <summary>
        /// Handles the window's Loaded event and runs the whole setup in one pass. Any of three
        /// checks (GMod.WindowLoadedCommon, LoadDataTable, RefreshData) can close the window and
        /// return, and code after that check is then skipped. The EDIT case also closes the window
        /// when Code is "1".
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //작업 환경 내 스크린 size 가져오기
            int iScreenHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;

            // Forms.Screen.FromHandle needs a Win32 handle, so the WPF window's handle is taken
            // from WindowInteropHelper to find the monitor the window is on.
            System.Windows.Interop.WindowInteropHelper wih = new System.Windows.Interop.WindowInteropHelper(this);
            var screen = System.Windows.Forms.Screen.FromHandle(wih.Handle);

            if (screen != null)
            {
                iScreenHeight = screen.Bounds.Height;
            }

            // Only short screens shrink the scroll viewer. For example, a 900-pixel screen gives
            // svMain.Height = 900 * 0.7 = 630, while a 1080-pixel screen leaves the XAML height as
            // it is.
            if (iScreenHeight <= 960)
            {
                // 1024 * 768 사이즈 
                svMain.Height = iScreenHeight * 0.7;
            }

            // Three fixed registration IDs turn on m_bNongga2020. Besides the tab below, this flag
            // decides whether LoadProductPriceCom runs near the end of this method.
            if (GVar.License.RegisterID == "customer01" || GVar.License.RegisterID == "testlicense01" || GVar.License.RegisterID == "customer02")
            {
                m_bNongga2020 = true;
            }
            else
            {
                m_bNongga2020 = false;
            }

            if (m_bNongga2020)
            {
                tabPriceCom.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                tabPriceCom.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (GVar.License.IsPosLicensed)
            {
                chkPosMain.Visibility = Visibility.Visible;
            }
            else
            {
                chkPosMain.Visibility = Visibility.Collapsed;
            }

            // m_bBritetiaCstYn keeps this add-on flag so the MaxLength setup and the new-record CST
            // defaults further down can test it.
            m_bBritetiaCstYn = GVar.ConfigDB.AddonBritetiaCST;
            if (GVar.ConfigDB.AddonBritetiaCST == true)
            {
                tabBritetia.Visibility = Visibility.Visible;
            }
            else
            {
                tabBritetia.Visibility = Visibility.Collapsed;
            }

            // Requires both the add-on flag and a mapping setting equal to "slinkercode". When the
            // setting is missing, the default "code1" fails the test and the panel stays in its
            // XAML state.
            if (GVar.ConfigDB.AddonShopLinker == true &&
                GVar.ConfigDB.GetValue("샵링커매핑상품필드", "code1") == "slinkercode")
            {
                dpSlinker.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonGodo5 == true)
            {
                dpGodo5.Visibility = Visibility.Visible;
            }

            // bool.Parse accepts only "True" or "False", ignoring case. A missing key falls back
            // to "False", but any other stored text throws FormatException and stops the load.
            m_bImageFtp = bool.Parse(GVar.ConfigDB.GetValue("상품이미지웹공유", "False"));
            m_bProdViewLoacl = bool.Parse(GVar.ConfigDB.GetValue("상품추가이미지표기", "False"));

            // When the local extra-image display is on, it takes precedence. Web image sharing is
            // forced off and the additional-image panel replaces the normal image panel.
            if (m_bProdViewLoacl == true)
            {
                m_bImageFtp = false;
                dpImage.Visibility = Visibility.Collapsed;
                dpImage_Add.Visibility = Visibility.Visible;// 추가이미지
            }
            else
            {
                dpImage.Visibility = Visibility.Visible;
                dpImage_Add.Visibility = Visibility.Collapsed;
            }

            //포인트
            m_bPointUseYn = GVar.ConfigDB.AddonPointManage;

            // The point-rate field is shown whenever the point add-on is on. It becomes read-only
            // only for users whose auth carries PointEditLimit.
            if (m_bPointUseYn == true)
            {
                dcp_PointRate.Visibility = Visibility.Visible;

                if (GVar.Auth.PointEditLimit)
                {
                    txtPointRate.IsEnabled = false;
                }
            }
            //박스관리
            m_bBoxUseYn = GVar.ConfigDB.AddonBoxManage2;

            // The box button is collapsed only when the box add-on is off. Otherwise it keeps its
            // XAML visibility.
            if (m_bBoxUseYn == false)
            {
                btnBox.Visibility = Visibility.Collapsed;
            }

            m_bJejoOptionYn = GVar.ConfigDB.AddonJejoPro;
            if (m_bJejoOptionYn)
            {
                tbJejo.Visibility = Visibility.Visible;

                // Filled here, before LoadDataTable, so the ADDNEW branch can copy
                // cmbProdType.SelectedValue into prod_type.
                FillComboBoxUtil.Fill(cmbProdType
                                      , ProductTypeTable.GetFillComboBoxData()
                                      , FillComboBoxUtil.TopItemType.NONE, null);
            }
            else
            {
                tbJejo.Visibility = Visibility.Collapsed;
            }

            // The buy panel needs both the agency license flag and the
            // ModValsaLin_Function.GetValsaLinProdBuyYn result to be true.
            if (GVar.License.bWelrarioAgencyYn && ModValsaLin_Function.GetValsaLinProdBuyYn())
            {
                dock_buy_sg.Visibility = Visibility.Visible;
            }

            //▣ 엑셀파일 솔루션에서 상품 등록 기능
            m_bAllalorOptionYn = GVar.ConfigDB.AddonAllalor;
            if (m_bAllalorOptionYn)
            {
                tbAllalor.Visibility = Visibility.Visible;
                dpCafe24_Allalor.Visibility = Visibility.Visible;
                txtCafe24_code2_allalor.MaxLength = 50;
            }
            else
            {
                tbAllalor.Visibility = Visibility.Collapsed;
            }

            //▣ 신 박스관리 단가계산
            m_bBoxAutoCalYn = bool.Parse(GVar.ConfigDB.GetValue("신박스단가자동계산여부", "False"));

            // The norm text box shares its row with dck_Cp2201. It is narrowed to 226 when that
            // dock is shown and otherwise spans 468.
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                txtNorm.Width = 226;

                dck_Cp2201.Visibility = Visibility.Visible;
            }
            else
            {
                txtNorm.Width = 468;
            }

            //축산물이력제solution
            m_bAnimalOptionYn = GVar.ConfigDB.AddonAnimalTrace;
            if (m_bAnimalOptionYn)
            {
                tbAnimal.Visibility = Visibility.Visible;

                // Both animal-category combos get an UNKNOWN top item. The second call passes
                // extra arguments to GetFillComboBoxData_AnimalCategory for the origin list.
                FillComboBoxUtil.Fill(cmbAnimalTypeM
                                      , AnimalTraceBuyTable.GetFillComboBoxData_AnimalCategory(0)
                                      , FillComboBoxUtil.TopItemType.UNKNOWN, null);
                FillComboBoxUtil.Fill(cmbOriginAnimalTypeD1
                                      , AnimalTraceBuyTable.GetFillComboBoxData_AnimalCategory(0, null, true)
                                      , FillComboBoxUtil.TopItemType.UNKNOWN, null);
            }
            else
            {
                tbAnimal.Visibility = Visibility.Collapsed;
            }

            if (GVar.ConfigDB.AddonRenlevik)
            {
                tbRenlevik.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonExpriation == true)
            {
                tbExpriation.Visibility = Visibility.Visible;
            }
            else
            {
                tbExpriation.Visibility = Visibility.Collapsed;
            }

            if (GVar.ConfigDB.AddonLotManage == true)
            {
                chkMj_lot_yn.Visibility = Visibility.Visible;
            }

            // Both Melsavia controls are shown under the same flag. They sit in two separate
            // blocks.
            if (GVar.ConfigDB.AddonMelsavia == true)
            {
                chkNopicking.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonMelsavia == true)
            {
                dpPackageCode.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonZalletra563Yn == true)
            {
                chkNoPos.Visibility = Visibility.Visible;

                chkZalletraDelType.Visibility = Visibility.Visible;
                dplZalletraVolume.Visibility = Visibility.Visible;

                chkZalletraFreezeType.Visibility = Visibility.Visible;
                dplZalletraFreezePrice.Visibility = Visibility.Visible;

                dplZalletraPackPrice.Visibility = Visibility.Visible;
                dplZalletraQtyPrice.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonBelnenor == true)
            {
                tbBelnenor.Visibility = Visibility.Visible;
            }

            // These checks compare the connected database user name, not the license. A user can
            // match both this block and the next one, for example "shopuser01".
            if (GVar.Db.DbUser == "devuser01" || GVar.Db.DbUser == "shopuser01")
            {
                cmbiQtySetOver.Visibility = Visibility.Visible;
            }

            if (GVar.Db.DbUser == "shopuser01" || GVar.Db.DbUser == "shopuser02")
            {
                dpYammy.Visibility = Visibility.Visible;
                chkPSoldout.Content = "상품숨기기";
                cmbiOnlyVisitAndErrand.Visibility = Visibility.Visible;
            }
            else if (GVar.Db.DbUser == "shopuser03" || GVar.Db.DbUser == "shopuser04")
            {
                // For the second pair of database users, the panel is given a fixed height of 30,
                // the cdf_2 row is collapsed to zero pixels, and two type checkboxes are hidden.
                dpYammy.Visibility = Visibility.Visible;

                dpYammy.Height = 30;
                cdf_2.Height = new GridLength(0, GridUnitType.Pixel);

                chkPType6.Visibility = Visibility.Collapsed;
                chkPType7.Visibility = Visibility.Collapsed;

                string strResult = string.Empty;
                string strQuery = string.Empty;

                // Reads a custom caption for the fifth type checkbox. If ExecuteScalar returns an
                // empty string, the checkbox falls back to a built-in caption.
                strQuery = "SELECT config_val FROM user_config WHERE menu_name='shop_config_shop' AND config_key='type5_rep_txt'";
                strResult = GVar.Db.ExecuteScalar(strQuery);
                chkPType5.Content = (strResult != string.Empty) ? strResult : "추가유형";
            }

            // Runs the shared window setup with m_cfgForm. If it fails, the window closes before
            // any field limits, combos or data are set. The visibility changes above have already
            // been applied by then.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                txtCp2201_lot.MaxLength = 100;
            }

            // Fixes input lengths for the core fields, for example six characters for both code
            // boxes. The barcode box uses the class constant BARCODE_MAX_LENGTH.
            txtCode.MaxLength = 6;
            txtCode1.MaxLength = 6;
            txtPce_bcode1.MaxLength = BARCODE_MAX_LENGTH;
            txtCode2.MaxLength = 30;
            txtName.MaxLength = 100;
            txtNorm.MaxLength = 100;
            txtRemarks1.MaxLength = 100;
            txtColor_name.MaxLength = 50;
            txtEord_stop_reason.MaxLength = 100;
            txtUserDefine1.MaxLength = 200;
            txtUserDefine2.MaxLength = 200;
            txtUserDefine3.MaxLength = 200;
            txtUserDefine4.MaxLength = 200;
            txtUserDefine5.MaxLength = 200;
            txtUserDefine6.MaxLength = 200;
            txtUserDefine7.MaxLength = 200;
            txtUserDefine8.MaxLength = 200;
            txtUserDefine9.MaxLength = 200;
            txtUserDefine10.MaxLength = 200;

            txtSlinkercode.MaxLength = 50;
            txtGodo5_code.MaxLength = 50;
            txtCafe24_code.MaxLength = 50;


            // C.S.T AddOn 사용여부
            if (m_bBritetiaCstYn)
            {
                txtcst_mix.MaxLength = 50;
                txtcst_angle_norm.MaxLength = 100;
            }

            if (GVar.ConfigDB.AddonPlayAuto)
            {
                txtPlayAutoCode.MaxLength = 50;
                txtManageCode.MaxLength = 50;
            }

            //▣ Begin / 상품수정 화면에서 오픈마켓 상품코드 데이터
            if (GVar.ConfigDB.AddonMjOpenMarket)
            {
                tbOpenMarket.Visibility = Visibility.Visible;

                txtNaverPcode.MaxLength = 50;
                txtNaverOPcode.MaxLength = 50;
                txtGmarketPcode.MaxLength = 50;
                txtGmarketOPcode.MaxLength = 50;
                txt11stPcode.MaxLength = 50;
                txt11stOPcode.MaxLength = 50;
                txtInterparkPcode.MaxLength = 50;
                txtInterparkOPcode.MaxLength = 50;
                txtWmpPcode.MaxLength = 50;
                txtWmpOPcode.MaxLength = 50;
                txtCpPcode.MaxLength = 50;
                txtCpOPcode.MaxLength = 50;

                // Holds the twelve market code boxes in a fixed order, a product-code box followed
                // by its option-code box for each market, so other code can address them by index.
                txtOpenArray = new MjWpfControls.MjTextBox[12] { txtNaverPcode, txtNaverOPcode, txtGmarketPcode, txtGmarketOPcode, txt11stPcode, txt11stOPcode, txtInterparkPcode, txtInterparkOPcode, txtWmpPcode, txtWmpOPcode, txtCpPcode, txtCpOPcode };

                // The loop below uses cmbOpenmarket[i] for the i-th entry of i_Site. The order of
                // i_Site therefore has to match these three assignments.
                cmbOpenmarket[0] = cmbN_store_name;
                cmbOpenmarket[1] = cmb11st_store_name;
                cmbOpenmarket[2] = cmbCoupang_store_name;

                System.Data.DataTable result = null;
                string strQuery = string.Empty;

                // Runs one om_sitekey query per site code in i_Site and either binds that site's
                // store list or locks that site's grid.
                for (int i = 0; i < i_Site.Length; i++)
                {
                    strQuery = " SELECT code, store_name";
                    strQuery += " FROM om_sitekey";
                    strQuery += " WHERE omcode = " + i_Site[i].ToString();

                    // The site code is joined into the SQL text as a number. An empty result is
                    // handled as a newly joined office with no stores yet.
                    result = GVar.Db.GetDataTable(strQuery, true, false);

                    //▣ 판매처 추가 반영에 따른 인덱스 에러 처리
                    if (result.Rows.Count > 0)
                    {
                        //▣ STEP 1 / storeListMap 바인딩(판매처 이름 표출)
                        List<StoreItem> lst = new List<StoreItem>();
                        foreach (DataRow dr in result.Rows)
                        {
                            // The code column is converted with GMod.ConvertToInt. The combo's
                            // ValueMember is set to key_code, so the selected value is that
                            // integer.
                            lst.Add(new StoreItem() { key_code = GMod.ConvertToInt(dr["code"].ToString()), store_name = dr["store_name"].ToString() });
                        }
                        // storeListMap gets an entry for the site in both branches. Later lookups
                        // by site code therefore find a list, which is empty when no stores exist.
                        storeListMap[i_Site[i]] = lst;
                        cmbOpenmarket[i].ItemsSource = lst;
                        cmbOpenmarket[i].DisplayMember = "store_name";
                        cmbOpenmarket[i].ValueMember = "key_code";

                        //▣ STEP3 / [grid view] 듀얼모드 컬럼 판단
                        bool bSiteDualChk = OmSiteKeyTable.SiteDualChk(i_Site[i], GVar.LoginUser.OfficeCode); //듀얼모드체크
                        switch (i_Site[i])
                        {
                            //▣ 듀얼모드 미사용 사업장은 해당 컬럼 숨김
                            case 1:
                                this.colN_store_name.Visible = bSiteDualChk;
                                break;
                            case 3:
                                this.col11st_store_name.Visible = bSiteDualChk;
                                break;
                            case 6:
                                this.colCoupang_store_name.Visible = bSiteDualChk;
                                break;
                        }
                    }
                    else  //▣ 신규사업장 가입시 판매처 바인딩 처리
                    {
                        // With no stores, the site gets an empty list and its grid is disabled for
                        // site codes 1, 3 and 6. Other codes only get the empty list.
                        storeListMap[i_Site[i]] = new List<StoreItem>();  //▣ 스토어 리스트 초기화
                        switch (i_Site[i])
                        {
                            //▣ 그리드 잠금처리
                            case 1:
                                this.dataGrid_Naver.IsEnabled = false;
                                break;
                            case 3:
                                this.dataGrid_11st.IsEnabled = false;
                                break;
                            case 6:
                                this.dataGrid_Coupang.IsEnabled = false;
                                break;
                        }
                    }
                }
            }
            else
            {
                tbOpenMarket.Visibility = Visibility.Collapsed;
            }
            //▣ End / 상품수정 화면에서 오픈마켓 상품코드 데이터

            if (GVar.ConfigDB.AddonSoltelio)
            {
                // This add-on swaps four captions for resource strings, allows two decimal places
                // for weight, and shows the stock group with a warehouse combo instead of the
                // load-place group.
                lblMaker_name.Content = Properties.Resources.Str05949;
                lblRemarks1.Content = Properties.Resources.Str05950;
                lblColor_name.Content = Properties.Resources.Str05951;
                lblCode2.Content = Properties.Resources.Str04215;

                txtProdWt.DecimalPlaces = 2;  //소수점둘째짜리까지 입력가능토록

                gbStock.Visibility = Visibility.Visible;
                gbLoadPlace.Visibility = Visibility.Collapsed;
                FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""), FillComboBoxUtil.TopItemType.UNKNOWN, null);

                dtpInDate.Visibility = Visibility.Visible;
                // The inbound date picker is shown but skipped by Tab navigation.
                dtpInDate.IsTabStop = false;

                txtCode2.Width = 140;
            }
            else
            {
                gbStock.Visibility = Visibility.Collapsed;
                gbLoadPlace.Visibility = Visibility.Visible;
                chkDistribute.Visibility = Visibility.Collapsed;
            }

            // SearchLimit1Category(0) is passed as the fourth argument of the category fill, where
            // the other fills pass null.
            int Search_Limit1_Code = SearchLimit1Category(0);

            // These combos must be filled before the save-mode switch, because ADDNEW copies their
            // SelectedValue into the new row.
            FillComboBoxUtil.Fill(cmbProd_cate_code
                                 , ProductCategoryTable.GetFillComboBoxData_AllPCategory(true)
                                 , FillComboBoxUtil.TopItemType.NONE, Search_Limit1_Code);
            FillComboBoxUtil.Fill(cmbProdCateGroup1
                                 , ProductCategoryGroupTable.GetFillComboBoxData("product_category2")
                                 , FillComboBoxUtil.TopItemType.NONE, null);
            FillComboBoxUtil.Fill(cmbProdCateGroup2
                                 , ProductCategoryGroupTable.GetFillComboBoxData("product_category3")
                                 , FillComboBoxUtil.TopItemType.NONE, null);
            FillComboBoxUtil.Fill(cmbMaker
                                 , ProductMakerTable.GetFillComboBoxData()
                                 , FillComboBoxUtil.TopItemType.NONE, null);
            if (GVar.ConfigDB.AddonMelsavia)
            {
                FillComboBoxUtil.Fill(cmbPackageType
                                     , ProductPackageTypeTable.GetFillComboBoxData()
                                     , FillComboBoxUtil.TopItemType.NONE, null);
            }

            FillComboBoxUtil.Fill(cmbUnit
                                 , ProductTable.GetFillComboBoxDataUnit()
                                 , FillComboBoxUtil.TopItemType.NONE, null);
            // The accept-code combo is filled only under this add-on. The ADDNEW branch reads it
            // under the same flag.
            if (GVar.ConfigDB.AddonBelnenor)
            {
                FillComboBoxUtil.Fill(cmbAccept_code, ProductTable.GetFillComboBoxDataAccept(), FillComboBoxUtil.TopItemType.NONE, null);
            }
            if (GVar.ConfigDB.AddonBrinelix1937Yn || GVar.Db.DbUser == "orderuser01")
            {
                dpOrderTime.Visibility = Visibility.Visible;
            }

            //▣ 온라인 주문시 박스관리전표 전용 주문
            if (GVar.ConfigDB.GetValue("ON주문시박스관리", "0") == "1")
            {
                dpEordBoxOnlyOrd.Visibility = Visibility.Visible;
            }

            //▣ AddOn 상품분류 항목
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                dpMarsaProdPart.Visibility = Visibility.Visible;
                FillComboBoxUtil.Fill(cmbMarsaProdPart
                                     , BramezaProdPartMTable.GetFillComboBoxData()
                                     , FillComboBoxUtil.TopItemType.NONE, null);

                dpLinkPcode.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonGoldentr)
            {
                dpCjBox.Visibility = Visibility.Visible;
                dplInvPackQty.Visibility = Visibility.Visible;
            }

            //▣ AddOn 상품 판매일 경우 마진율 사용
            if (GVar.ConfigDB.AddonSollazo == true)
            {
                dplSollazo.Visibility = Visibility.Visible;
            }

            // When code editing is allowed, the auto-code checkbox defaults to checked if no form
            // setting exists. txtCode1 is editable only while auto is unchecked. Without the
            // setting, txtCode1 is always disabled.
            if (bool.Parse(GVar.ConfigDB.GetValue("상품코드수정허용", "False")))
            {
                chkCode1Auto.Visibility = Visibility.Visible;

                if (m_cfgForm.GetValue("chkCode1Auto", true.ToString()) == false.ToString())
                    chkCode1Auto.IsChecked = false;
                else
                    chkCode1Auto.IsChecked = true;

                txtCode1.IsEnabled = (chkCode1Auto.IsChecked != true);
            }
            else
            {
                txtCode1.IsEnabled = false;
            }

            // Form settings are stored as bool strings. Only the exact text of false.ToString()
            // leaves the box unchecked, and any other stored value checks it.
            if (m_cfgForm.GetValue("chkBCodeSkip", false.ToString()) == false.ToString())
                chkBCodeSkip.IsChecked = false;
            else
                chkBCodeSkip.IsChecked = true;

            // Auto barcode and barcode skip exclude each other: with auto on, the skip box and the
            // barcode text box are disabled. For example, a stored "True" checks auto and disables
            // both.
            if (m_cfgForm.GetValue("chkBcodeAuto", false.ToString()) == false.ToString())
            {
                chkBcodeAuto.IsChecked = false;
                chkBCodeSkip.IsEnabled = true;
            }
            else
            {
                chkBcodeAuto.IsChecked = true;
                chkBCodeSkip.IsEnabled = false;      //▣ 바코드 자동 사용시 chkBCodeSkip컨트롤을 사용할수 없도록 IsEnabled를 False 시킨다.
            }
            txtPce_bcode1.IsEnabled = (chkBcodeAuto.IsChecked != true);

            if (m_cfgForm.GetValue("chkBCodeChkDGT", false.ToString()) == false.ToString())
                chkBCodeChkDGT.IsChecked = false;
            else
                chkBCodeChkDGT.IsChecked = true;

            // The add-on branch wins over the general setting. It checks all-office only for
            // office 1 and locks the box for every office.
            if (GVar.ConfigDB.AddonHanForYu == true)
            {
                chkAllOffice.IsChecked = (GVar.LoginUser.OfficeCode == 1);
                chkAllOffice.IsEnabled = false;
            }
            else if (GVar.ConfigDB.GetValue("상품모든사업장적용(일반)", false.ToString()) == false.ToString())
            {
                chkAllOffice.IsChecked = false;
            }
            else
            {
                chkAllOffice.IsChecked = true;
            }

            CautionView(); //▣ 상품에 주의 입력 항목

            if (m_cfgForm.GetValue("chkKeepData", false.ToString()) == false.ToString())
                chkKeepData.IsChecked = false;
            else
                chkKeepData.IsChecked = true;

            if (GVar.Auth.IsShowBuyPrice == false)
                chkHidePrice.Visibility = Visibility.Collapsed;

            if (GVar.License.IsAcntLicensed)
                tabAcnt.Visibility = Visibility.Visible;
            else
                tabAcnt.Visibility = Visibility.Collapsed;

            if (GVar.ConfigDB.AddonSerialManager == false)
                chkBUseSerial.Visibility = Visibility.Collapsed;

            if (GVar.Auth.IsVisibleCustBuyInfo == false)
            {
                dataGrid_Cust.IsEnabled = false;    //▣ 구입거래처 그리드 비활성 표시
            }

            // Called before LoadDataTable, so whatever it sets up is in place before the row is
            // loaded.
            InitTypeNumber();

            // Loads the row for Code into m_dtTable. If that fails, the window closes and no
            // save-mode handling runs.
            if (LoadDataTable(Code) == false)
            {
                this.Close();
                return;
            }

            // Each save mode appends its own resource text to the title and then adjusts the
            // loaded row and the office controls.
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    Title += Properties.Resources.Str04012;

                    // GetNewRow populates m_dtTable, and the defaults below are written into
                    // Rows[0], starting with the login office.
                    m_dbObject.GetNewRow(m_dtTable);
                    m_dtTable.Rows[0]["ocode"] = (int)GVar.LoginUser.OfficeCode;
                    // Cate_code of -1 means no category was supplied. The category is then taken
                    // from SearchLimit1Category applied to Cate_code_temp.
                    if (Cate_code != -1)
                    {
                        m_dtTable.Rows[0]["prod_cate_code"] = Cate_code;
                    }
                    else
                    {
                        m_dtTable.Rows[0]["prod_cate_code"] = SearchLimit1Category(Cate_code_temp);
                    }
                    // These SelectedValue reads depend on the combos filled before LoadDataTable.
                    // An empty combo would store a null SelectedValue.
                    m_dtTable.Rows[0]["prod_cate_code2"] = cmbProdCateGroup1.SelectedValue;
                    m_dtTable.Rows[0]["prod_cate_code3"] = cmbProdCateGroup2.SelectedValue;
                    m_dtTable.Rows[0]["maker_code"] = cmbMaker.SelectedValue;
                    m_dtTable.Rows[0]["sale_charge_code"] = 0;
                    m_dtTable.Rows[0]["sale_charge_name"] = Properties.Resources.Str00396;
                    m_dtTable.Rows[0]["stock_mng_yn"] = true;
                    // 자동처리 여부는 스키마 기본값(1)대로
                    m_dtTable.Rows[0]["boru_saleauto"] = true;
                    m_dtTable.Rows[0]["boru_buyauto"] = true;
                    m_dtTable.Rows[0]["box_saleauto"] = true;
                    m_dtTable.Rows[0]["box_buyauto"] = true;
                    // Set-product auto flags are written only when either of these two add-ons is
                    // on.
                    if (GVar.ConfigDB.AddonProductSet || GVar.ConfigDB.AddonMarsaYn)
                    {
                        m_dtTable.Rows[0]["set_saleauto"] = true;
                        m_dtTable.Rows[0]["set_buyauto"] = true;
                    }

                    // The VAT type comes from the ProductManageUC user config and defaults to "0"
                    // for this add-on and "1" otherwise. int.Parse throws if the stored value is
                    // not numeric.
                    if (GVar.ConfigDB.AddonSoltelio == true)
                    {
                        m_dtTable.Rows[0]["tax_yn"] = int.Parse(GMod.GetUserConfig("ProductManageUC", 1).GetValue("상품관리설정_VAT구분", "0").ToString());
                    }
                    else
                    {
                        //▣ 상품관리설정_VAT구분 설정값을 숫자형으로 가져온다
                        m_dtTable.Rows[0]["tax_yn"] = int.Parse(GMod.GetUserConfig("ProductManageUC", 1).GetValue("상품관리설정_VAT구분", "1").ToString());
                    }

                    // New products start with fixed sales and purchase account codes and
                    // resource-based account names.
                    m_dtTable.Rows[0]["acnt_code_sale"] = "40100";
                    m_dtTable.Rows[0]["acnt_code_buy"] = "14600";
                    m_dtTable.Rows[0]["acnt_name_sale"] = Properties.Resources.Str05952;
                    m_dtTable.Rows[0]["acnt_name_buy"] = Properties.Resources.Str01433;
                    m_dtTable.Rows[0]["acnt_tax_non"] = 0;

                    // prod_type is seeded from cmbProdType, which was filled only when the same
                    // flag was set.
                    if (m_bJejoOptionYn)
                    {
                        m_dtTable.Rows[0]["prod_type"] = cmbProdType.SelectedValue;
                    }

                    //▣ CST AddOn 기능
                    if (m_bBritetiaCstYn)
                    {
                        m_dtTable.Rows[0]["cst_produce_yn"] = "1";
                        m_dtTable.Rows[0]["cst_cutting_yn"] = "1";
                        m_dtTable.Rows[0]["cst_oneshot_yn"] = "0";
                    }

                    if (GVar.ConfigDB.AddonBelnenor)
                    {
                        m_dtTable.Rows[0]["accept_code"] = cmbAccept_code.SelectedValue;
                    }

                    if (GVar.ConfigDB.AddonMarsaYn)
                    {
                        m_dtTable.Rows[0]["marsa_prod_part"] = cmbMarsaProdPart.SelectedValue;
                    }

                    // AcceptChanges commits the defaults as the row's original values. The row
                    // state returns to Unchanged, so only edits made after this point count as
                    // changes.
                    m_dtTable.Rows[0].AcceptChanges();

                    //신규등록에서 모든사업장적용 설정을 숨기는 처리
                    if (GVar.LoginUser.OfficeCode == 1) //본사사업장만 보이도록 하자
                    {
                        chkAllOffice.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        chkAllOffice.Visibility = Visibility.Collapsed;
                    }

                    // A new product has no history yet, so the edit-log button is hidden.
                    btnProductEditLog.Visibility = Visibility.Collapsed;

                    // Order-time limits start disabled, with an empty stored value and a full-day
                    // 00:00 to 24:00 range in the text boxes.
                    if (GVar.ConfigDB.AddonBrinelix1937Yn || GVar.Db.DbUser == "orderuser01")
                    {
                        m_dtTable.Rows[0]["online_prod_ordertime_yn"] = 0;
                        m_dtTable.Rows[0]["online_prod_ordertime"] = "";
                        chkOrderTime.IsChecked = false;
                        txtOrderStart.Text = "00:00";
                        txtOrderEnd.Text = "24:00";
                    }

                    break;
                // In EDIT mode, auto-code is hidden and all-office is shown. All-office is locked
                // for branch offices unless the add-on and the admin flag both apply.
                case SaveMode.EDIT:
                    Title += Properties.Resources.Str04013;
                    chkCodeAuto.Visibility = Visibility.Collapsed;
                    chkAllOffice.Visibility = Visibility.Visible;

                    if (GVar.LoginUser.OfficeCode != 1)
                        chkAllOffice.IsEnabled = false;

                    //▣ 대표관리자는 본사가 아니어도 수정할 수 있도록 처리
                    if (GVar.ConfigDB.AddonWoorimart && GVar.LoginUser.IsAdmin == true)
                    {
                        chkAllOffice.IsEnabled = true;
                    }


                    // m_saveMode is already EDIT here, so this closes the window whenever the
                    // product code is "1".
                    if (m_saveMode == SaveMode.EDIT && Code == "1")
                    {
                        this.Close();
                        return;
                    }
                    break;
                // COPY keeps the loaded row but clears its identifiers.
                case SaveMode.COPY:
                    Title += Properties.Resources.Str05953;

                    // CopyCode saves the source product's code before the copy's codes are
                    // cleared.
                    CopyCode = m_dtTable.Rows[0]["code"].ToString();
                    m_dtTable.Rows[0]["code1"] = string.Empty;
                    m_dtTable.Rows[0]["boru_code"] = DBNull.Value;
                    m_dtTable.Rows[0]["box_code"] = DBNull.Value;
                    txtCode1.Text = string.Empty;

                    // Accepting here makes the cleared fields part of the baseline, the same way
                    // as the ADDNEW defaults.
                    m_dtTable.Rows[0].AcceptChanges();

                    chkAllOffice.Visibility = Visibility.Collapsed;

                    if (GVar.LoginUser.OfficeCode != 1)
                    {
                        chkAllOffice.IsEnabled = false;
                    }

                    //▣ Begin / 상품정보 > 바코드 활용 / 복사의 경우 유전자식별번호 필드 처리
                    if (GVar.ConfigDB.AddonRenlevik)
                    {
                        // The device-identifier fields are reset. Text columns become empty, flag
                        // columns 0, and key and quantity columns DBNull.
                        m_dtTable.Rows[0]["udi_di"] = string.Empty;
                        m_dtTable.Rows[0]["meddevitemseq"] = DBNull.Value;
                        m_dtTable.Rows[0]["seq"] = DBNull.Value;
                        m_dtTable.Rows[0]["udidiseq"] = DBNull.Value;
                        m_dtTable.Rows[0]["entpname"] = string.Empty;
                        m_dtTable.Rows[0]["cobtypename"] = string.Empty;
                        m_dtTable.Rows[0]["itemname"] = string.Empty;
                        m_dtTable.Rows[0]["typename"] = string.Empty;
                        m_dtTable.Rows[0]["brandname"] = string.Empty;
                        m_dtTable.Rows[0]["permitno"] = string.Empty;
                        m_dtTable.Rows[0]["meaclassno"] = string.Empty;
                        m_dtTable.Rows[0]["grade"] = string.Empty;
                        m_dtTable.Rows[0]["uselotno"] = 0;
                        m_dtTable.Rows[0]["useitemseq"] = 0;
                        m_dtTable.Rows[0]["usemanufym"] = 0;
                        m_dtTable.Rows[0]["usetimelimit"] = 0;
                        m_dtTable.Rows[0]["packquantity"] = DBNull.Value;
                        m_dtTable.Rows[0]["usersterilizationyn"] = 0;
                        m_dtTable.Rows[0]["kityn"] = 0;
                        m_dtTable.Rows[0]["rcpersalarycode"] = string.Empty;
                        m_dtTable.Rows[0]["adtstadd"] = string.Empty;
                        m_dtTable.Rows[0]["mxcprc"] = string.Empty;
                        m_dtTable.Rows[0]["beforeadtstadd"] = string.Empty;
                        m_dtTable.Rows[0]["beforemxcprc"] = string.Empty;
                    }
                    //▣ End / 상품정보 > 바코드 활용 / 복사의 경우 유전자식별번호 필드 처리

                    break;
            }

            // chkOnlyCurOffice appears only for new records. The COPY mode leaves it in its XAML
            // state.
            if (m_saveMode == SaveMode.ADDNEW) //최초 입력모드인 경우만 표시
            {
                chkOnlyCurOffice.Visibility = Visibility.Visible;

                #region ▣ 1) 신규 / 복사 등록일때 판매탭의 모든사업장적용이 체크되지 않은 상태라면 무조건 현사업장만 체크된 상태로 만들어주기

                #region 1-1) 모든 사업장 적용에 체크 됐으면, 현 사업장 파트는 체크 해제되도록 강제 조정

                // When all-office applies, the current-office-only box is forced unchecked and
                // locked, so the two options cannot both be on.
                if (GVar.ConfigDB.GetValue("상품모든사업장적용(일반)", false.ToString()) == true.ToString()
                    || GVar.ConfigDB.AddonHanForYu == true)
                {
                    chkOnlyCurOffice.IsChecked = false;
                    chkOnlyCurOffice.IsEnabled = false;   //강제 지정된 조건(체크된 상태)이 독립된 상황에서 사용자가 독자적으로 조정 불가 목적
                }
                #endregion

                #region 1-2) 현 사업장 파트의 체크 유무에 따라 기능의 적용과 해제를 결정 지어준다.
                else
                {
                    // Otherwise the default comes from the setting, and only an exact
                    // true.ToString() value checks it.
                    chkOnlyCurOffice.IsChecked = (GVar.ConfigDB.GetValue("상품등록시현사업장에만단가적용", false.ToString()) == true.ToString());
                }
                #endregion

                #endregion
            }

            // The grid setup and the buy-customer and place tables load after the mode switch, so
            // they see the prepared m_dtTable.
            InitSpread();
            LoadCustBuyTable();
            LoadPplaceTable();

            if (GVar.ConfigDB.AddonBeng9292)
            {
                LoadExceptTable();
            }

            // 상품장비 불러오기
            if (GVar.ConfigDB.AddonBritetiaCST)
            {
                LoadEquipTable();
            }

            if (GVar.ConfigDB.AddonShopManage == true)
            {
                tbShop.Visibility = Visibility.Visible;

                //▣ Begin / 수정된 샵 유형 리포트 타이틀 표시
                chkPType1.Content = ProductTable.GetShopTypeRepName(1);
                chkPType2.Content = ProductTable.GetShopTypeRepName(2);
                chkPType3.Content = ProductTable.GetShopTypeRepName(3);
                chkPType4.Content = ProductTable.GetShopTypeRepName(4);
                //▣ End / 수정된 샵 유형 리포트 타이틀 표시
            }
            else
            {
                tbShop.Visibility = Visibility.Collapsed;
            }

            // The shop option, add and relation tables load only when the shop add-on is on, after
            // the shop type captions are set above.
            if (GVar.ConfigDB.AddonShopManage == true)
            {
                LoadProductOpTable();
                LoadProductAddTable();
                LoadShopProdRelTable();
            }

            if (m_bNongga2020)
            {
                LoadProductPriceCom();
            }

            // The continue-save and keep-data options appear only in ADDNEW or COPY mode when
            // IsShowContinue is true. Continue-save's checked state is restored from the form
            // setting.
            if ((m_saveMode == SaveMode.ADDNEW && IsShowContinue == true) || (m_saveMode == SaveMode.COPY && IsShowContinue == true))
            {
                chkContinueSave.Visibility = Visibility.Visible;
                if (m_cfgForm.GetValue("chkContinueSave", false.ToString()) == false.ToString())
                    chkContinueSave.IsChecked = false;
                else
                    chkContinueSave.IsChecked = true;

                chkKeepData.Visibility = Visibility.Visible;
            }
            else
            {
                chkContinueSave.Visibility = Visibility.Collapsed;
                chkKeepData.Visibility = Visibility.Collapsed;
            }

            if (GVar.ConfigDB.AddonMarsaYn)
            {
                LoadProdLink(Code);
            }

            // RefreshData runs after all tables are loaded. If it fails, the window closes before
            // the focus and label setup.
            if (RefreshData() == false)
            {
                this.Close();
                return;
            }

            //▣ RENLEVIK DATA GRID 바인딩 처리
            if (GVar.ConfigDB.AddonRenlevik)
            {
                LoadRenlevikRcpersalaryTable();
            }

            //▣ 상품수정창 저장후 상점리스트 그리드 재갱신
            if (GVar.ConfigDB.AddonShopManage == true)
            {
                LoadShopTable();
            }

            //▣ 최초 포커스 컨트롤 세팅
            bool bAlreadySetFocusControl = false;
            // FirstFocusFieldName chooses the starting control. A few names map to fixed controls,
            // and the rest are resolved with ControlsUtil.GetControlByFieldName.
            if (!string.IsNullOrWhiteSpace(FirstFocusFieldName))
            {
                Control control = null;
                if (FirstFocusFieldName == "pclassnm3") control = cmbProd_cate_code;
                else if (FirstFocusFieldName == "prod_cate_name2") control = cmbProdCateGroup1;
                else if (FirstFocusFieldName == "prod_cate_name3") control = cmbProdCateGroup2;
                else if (FirstFocusFieldName == "maker_code_name") control = cmbMaker;
                else if (FirstFocusFieldName == "color_name") control = txtColor_name;
                else if (FirstFocusFieldName == "color_display") control = pceColer_code;
                else if (FirstFocusFieldName == "remarks") control = txtRemarks1;
                else if (FirstFocusFieldName == "tax_name") control = cmbTaxYn;
                else if (FirstFocusFieldName == "pce_bcode1") control = txtPce_bcode1;
                else if (FirstFocusFieldName == "saleprice")
                {
                    // When the pack quantity or bowl pack quantity is above zero, focus goes to
                    // the display price field, but only if its dock is visible. For example, with
                    // packqty 10 and dock_sale2 collapsed, control stays null and focus falls back
                    // to txtName.
                    if (Double.Parse(txtPackqty.Value.ToString()) > 0 || Double.Parse(txtBowlpackqty.Value.ToString()) > 0)
                    {
                        if (dock_sale2.Visibility == Visibility.Visible)
                        {
                            control = txtSalePrice_Display;
                        }
                    }
                    else
                    {
                        control = ControlsUtil.GetControlByFieldName(FirstFocusFieldName, this);
                    }
                }
                else if (FirstFocusFieldName == "buyprice")
                {
                    // Works like the sale price case, with a second choice: the hidden-price
                    // display box is used when dock_buy2 is not visible.
                    if (Double.Parse(txtPackqty.Value.ToString()) > 0 || Double.Parse(txtBowlpackqty.Value.ToString()) > 0)
                    {
                        if (dock_buy2.Visibility == Visibility.Visible)
                        {
                            control = txtBuyPrice_Display;
                        }
                        else if (txtBuyPrice_Display_Hide.Visibility == Visibility.Visible)
                        {
                            control = txtBuyPrice_Display_Hide;
                        }
                    }
                    else
                    {
                        control = ControlsUtil.GetControlByFieldName(FirstFocusFieldName, this);
                    }
                }
                else control = ControlsUtil.GetControlByFieldName(FirstFocusFieldName, this);

                // Focus is applied only to a found, focusable control. Otherwise the flag stays
                // false so txtName gets focus later.
                if (control != null && control.Focusable)
                {
                    control.Focus();
                    bAlreadySetFocusControl = true;
                }
            }

            //▣ 입고 필드에서 입고 유형에 따라서 입고 필드에 글씨가 변하는 것 처리
            ChangeIsBowlUse();

            //▣ Begin / 상품추가항목 사용자명칭 표시 처리
            int iMaxLabelLength = 0;
            // Labels 1 to 10 take their captions from config with ":" appended, and an empty
            // setting keeps the XAML caption. The longest setting is tracked for the width
            // adjustment.
            for (int i = 1; i <= 10; i++)
            {
                var lbl = (Label)this.FindName("lblUserDefine" + i.ToString());
                string sUserDefineLabel = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i.ToString(), "");

                if (iMaxLabelLength < sUserDefineLabel.Length) iMaxLabelLength = sUserDefineLabel.Length;

                if (sUserDefineLabel != string.Empty) lbl.Content = sUserDefineLabel + ":";
            }

            // Labels are widened at 14 pixels per character only when the longest caption exceeds
            // 5 characters. For example, a 7-character caption gives 7 * 14 = 98.
            if (iMaxLabelLength > 5)    //길이 5글자 초과시 길게 처리변경
            {
                for (int i = 1; i <= 8; i++)
                {
                    var lbl = (Label)this.FindName("lblUserDefine" + i.ToString());
                    lbl.Width = iMaxLabelLength * 14;
                }
            }

            //▣ End / 상품추가항목 사용자명칭 표시 처리
            if (!bAlreadySetFocusControl)
            {
                txtName.Focus();
            }

            //▣ 연동 모드 초기화
            WelrarioModeChange();

            //▣ 수정창 수정될 경우 변경된 필드 세팅
            if (m_saveMode == SaveMode.EDIT)
            {
                // In EDIT mode, the GetConfigValueResult snapshot is taken after all loading and
                // mode setup, so it holds the values as first shown.
                dtConfigBefore = GetConfigValueResult();
            }

            //오픈마켓 Table Binding / 오픈마켓 계정 두개 등록 가능하도록
            if (GVar.ConfigDB.AddonMjOpenMarket)
            {
                LoadOmProductTable();
            }

            // Franchise visibility depends on four fixed database user names.
            if (GVar.Db.DbUser.Equals("orderuser02") || GVar.Db.DbUser.Equals("orderuser01") || GVar.Db.DbUser.Equals("orderuser03") || GVar.Db.DbUser.Equals("testuser01"))
            {
                chkFranchise.Visibility = Visibility.Visible;
            }
            else
            {
                chkFranchise.Visibility = Visibility.Collapsed;
            }

            //▣ 추가설정 옵션 사용
            if (GVar.ConfigDB.AddonWeblink)
            {
                chkFish_use_yn.Visibility = Visibility.Visible;
            }

            //▣ AddOn 상품 판매일 경우 오토익스큘루젼여부
            if (GVar.ConfigDB.AddonLebj6307 == true)
            {
                // This checkbox needs both the add-on and one of two registration IDs.
                if (GVar.License.RegisterID == "customer03" ||
                    GVar.License.RegisterID == "testlicense01")
                {
                    chkLebj_autoexclyn.Visibility = Visibility.Visible;
                }
            }

            // The norm group tab and its combo are set up only for new records.
            if (GVar.ConfigDB.AddonNormGroupManage == true && m_saveMode == SaveMode.ADDNEW)
            {
                tbNormGroupManage.Visibility = Visibility.Visible;
                InitNormGroupComboBox();
            }

            //▣ 라벨 수정 / 상품명, 상품코드, 상품과목, 원장, 공개단가.
            if (GVar.ConfigDB.AddonJHService == true)
            {
                this.lblName.Content = "판매상품명";
                this.lblPce_bcode1.Content = "판매상품코드";
                this.lblProd_cate_code2.Content = "상품과목";
                this.lblProd_cate_code3.Content = "원장";
                this.lblSalePrice.Content = "판매단가";
            }


            //▣ 추가설정 표시
            expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("상품_추가설정_표시", false.ToString()));



            //▣ Begin / 플레이오토 AddOn
            if (GVar.ConfigDB.AddonPlayAuto == true && GVar.ConfigDB.GetValue("플레이오토연동솔루션", "0") == "0")
            {
                // The office code is joined into the count query. The flag is only ever set to
                // true here, never reset.
                if (GMod.ConvertToInt(GVar.Db.ExecuteScalarObject("select count(*) as cnt from playauto20_key where ocode=" + GVar.LoginUser.OfficeCode)) > 0)
                {
                    m_bExistsPlayAutoKey = true;
                }

                tbPlayAuto.Visibility = Visibility.Visible;
                LoadPlayAutoProductTable();
            }
            //▣ End / 플레이오토 AddOn

            //▣ Begin / 카페24 AddOn
            if (GVar.ConfigDB.AddonCafe24)
            {
                // Uses the same pattern: a key count for the login office sets m_bExistsCafe24Key,
                // then the tab is shown and its product table is loaded.
                if (GMod.ConvertToInt(GVar.Db.ExecuteScalarObject("select count(*) as cnt from cafe24_key where ocode=" + GVar.LoginUser.OfficeCode)) > 0)
                {
                    m_bExistsCafe24Key = true;
                }

                tbCafe24.Visibility = Visibility.Visible;
                LoadCafe24ProductTable();
            }
            //▣ End / 카페24 AddOn
        }
    }
}

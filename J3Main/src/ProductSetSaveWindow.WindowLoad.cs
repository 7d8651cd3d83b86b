/*
 * Prepares the product-set window when it loads, in one fixed order. It sizes the scroll area to
 * the current screen and turns many controls on or off from license, config and database-user
 * checks. When the open-market add-ons are on in mode 2, it loads each marketplace's stores into a
 * combo and into storeListMap. It then runs the shared window setup, sets field limits and combo
 * lists, and restores checkbox states saved per form and per m_iMode. Next it loads the record,
 * the set grid and the side tables, and applies defaults for the save mode. Three steps
 * (WindowLoadedCommon, LoadDataTable, RefreshData) close the window on failure, and the later
 * steps then never run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input.StylusPlugIns;
using System.Windows.Media.Animation;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using MjWpfForms.ZipCode;
using DevExpress.Xpf.Grid;
using System.ComponentModel;
using System.Windows.Interop;
using MjLib.DB;
namespace J3Main
{
    /// <summary>
    /// ProductSetSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductSetSaveWindow
    {
        #region ▒▒▒▒▒ Event handlers ▒▒▒▒▒        
        /// <summary>
        /// Runs every setup step in a fixed order, because later steps read flags, combo selections
        /// and grid contents that earlier steps set.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 화면 높이 영향 받지 않게 조절.
            int defaultval = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            // WindowInteropHelper supplies the window handle, so Screen.FromHandle measures the
            // monitor the window is on, not only the primary screen.
            var interop = new WindowInteropHelper(this);
            var chkscreen = System.Windows.Forms.Screen.FromHandle(interop.Handle);
            if (chkscreen != null)
            {
                defaultval = chkscreen.Bounds.Height;
            }
            // Only screens 960 pixels tall or less shrink the scroll viewer; for example 900 × 0.7
            // gives 630. Taller screens keep the height set in XAML.
            if (defaultval <= 960) { // 해상도가 낮을경우
                this.svMain.Height = defaultval * 0.7;
            }

            // The POS checkbox is hidden rather than collapsed when unlicensed, so it still takes
            // up its layout space.
            if (GVar.License.IsPosLicensed)
                this.chkPosMain.Visibility = Visibility.Visible;
            else
                this.chkPosMain.Visibility = Visibility.Hidden;

            // slinker 매핑필드 체크
            if ((GVar.ConfigDB.AddonShopLinker) &&
            (GVar.ConfigDB.GetValue("샵링커매핑상품필드", "code1") == "slinkercode"))
            {
                // The panel shows only when the add-on flag is on and the mapping-field config
                // equals "slinkercode"; the default "code1" keeps it hidden.
                dpSlinker.Visibility = Visibility.Visible;
            }
            if (GVar.ConfigDB.AddonGodo5)
            {
                dpGodo5.Visibility = Visibility.Visible;
            }
            if (GVar.ConfigDB.AddonPlayAuto)
            {
                dpMasterCode.Visibility = Visibility.Visible;
                dpManageCode.Visibility = Visibility.Visible;
            }

            // Boolean.Parse accepts only "True" or "False" in any case, so any other stored text
            // throws and stops the load.
            m_bImageFtp = Boolean.Parse(GVar.ConfigDB.GetValue("상품이미지웹공유", "False"));
            m_bProdViewLoacl = Boolean.Parse(GVar.ConfigDB.GetValue("상품추가이미지표기", "False"));
            // When additional image display is on, web image sharing is forced off whatever its
            // own config says, and the two image panels and the maker selector swap visibility.
            if (m_bProdViewLoacl)
            {
                m_bImageFtp = false;
                dpImage.Visibility = Visibility.Hidden;
                dpImage_Add.Visibility = Visibility.Visible;
                this.setMaker.Visibility = Visibility.Hidden;
            }
            else
            {
                dpImage.Visibility = Visibility.Visible;
                dpImage_Add.Visibility = Visibility.Hidden;
                this.setMaker.Visibility = Visibility.Visible;
            }
            // m_bJejoOptionYn is also read by InitTypeNumber and by the ADDNEW defaults, so it
            // must be set before either runs.
            m_bJejoOptionYn = GVar.ConfigDB.AddonJejoPro;
            if (m_bJejoOptionYn)
            {
                tbJejo.Visibility = Visibility.Visible;
                // cmbProdType is filled only here, so the prod_type default written later for a
                // new record comes from this list.
                FillComboBoxUtil.Fill(cmbProdType, ProductTypeTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, null);
            }
            else            
                tbJejo.Visibility = Visibility.Hidden;            

            // m_bBoxAutoCalYn is read further down: in mode 2, when it is true, the saved sale/buy
            // auto checkbox states are not restored.
            m_bBoxAutoCalYn = Boolean.Parse(GVar.ConfigDB.GetValue("신박스단가자동계산여부", "False"));
            // txtNorm narrows from 468 to 226 so the extra panel shown beside it fits.
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                txtNorm.Width = 226;
                dck_Jalvinix.Visibility = Visibility.Visible;
            }
            else
                txtNorm.Width = 468;

            // Two separate checks on the same flag: one shows the no-picking checkbox, the other
            // shows the package-code panel.
            if (GVar.ConfigDB.AddonMelsavia)
                this.chkNopicking.Visibility = Visibility.Visible;
            if (GVar.ConfigDB.AddonMelsavia)
                this.dpPackageCode.Visibility = Visibility.Visible;
                      
            
            // 생선및청과물 사용여부 체크
            if (GVar.ConfigDB.AddonWeblink)
                chkFish_use_yn.Visibility = Visibility.Visible;            

            if (GVar.ConfigDB.AddonLebj6307)
            {
                // Even with the add-on on, the checkbox shows only for the two register IDs
                // listed.
                if (GVar.License.RegisterID == "alrovex" || GVar.License.RegisterID == "user_h08")
                    chkValvoza_autoexclyn.Visibility = Visibility.Visible;
            }

            // All the add-on's weight, volume, freeze, pack and quantity-price fields become
            // visible together; their decimal places are set later in InitTypeNumber.
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                dpProd_wt.Visibility = Visibility.Visible;
                chkZalletraDelType.Visibility = Visibility.Visible;
                dplZalletraVolume.Visibility = Visibility.Visible;
                chkZalletraFreezeType.Visibility = Visibility.Visible;
                dplZalletraFreezePrice.Visibility = Visibility.Visible;
                dplZalletraPackPrice.Visibility = Visibility.Visible;
                dplZalletraQtyPrice.Visibility = Visibility.Visible;
            }

            // These two options depend on the database user name, not on a config flag.
            if (GVar.Db.DbUser == "user_a01" || GVar.Db.DbUser == "user_b02" )
                cmbiQtySetOver.Visibility = Visibility.Visible;
            if (GVar.Db.DbUser == "user_b02" || GVar.Db.DbUser == "user_c03")
                cmbiOnlyVisitAndErrand.Visibility = Visibility.Visible;

            // 오픈마켓옵션명 처리
            if ((GVar.ConfigDB.AddonMjOpenMarket) && (GVar.ConfigDB.AddonBoxManage2) && (m_iMode == 2))
            {
                // cmbOpenmarket is filled in the same order as i_Site, because the loop below uses
                // one index i for both arrays.
                tbOpenMarket.Visibility = Visibility.Visible;
                cmbOpenmarket[0] = cmbN_store_name;
                cmbOpenmarket[1] = cmb11st_store_name;
                cmbOpenmarket[2] = cmbCoupang_store_name;
                                
                DataTable stDt = null;
                string sSql = string.Empty;

                // One query per marketplace number; the number is an int, so it is concatenated
                // straight into the WHERE clause.
                for (int i = 0; i < i_Site.Length; i++)
                {
                    sSql = " SELECT code, store_name";
                    sSql += " FROM om_sitekey";
                    sSql += " WHERE omcode = " + i_Site[i].ToString();
                    stDt = GVar.Db.GetDataTable(sSql);
                    
                    // Each om_sitekey row becomes a StoreItem whose key_code is "code" converted
                    // through GMod.ConvertToInt and whose store_name is copied as text.
                    if (stDt.Rows.Count > 0)
                    {
                        List<StoreItem> lstStore = new List<StoreItem>();
                        foreach (DataRow dr in stDt.Rows)
                        {
                            lstStore.Add(new StoreItem
                            {
                                key_code = GMod.ConvertToInt(dr["code"].ToString()),
                                store_name = dr["store_name"].ToString(),
                            });
                        }
                        // storeListMap and the combo's ItemsSource share the same list, and the
                        // combo shows store_name while binding key_code.
                        storeListMap[i_Site[i]] = lstStore;
                        ((this.cmbOpenmarket[i]).ItemsSource) = lstStore;
                        (this.cmbOpenmarket[i]).DisplayMember = "store_name";
                        (this.cmbOpenmarket[i]).ValueMember = "key_code";

                        // SiteDualChk, given the marketplace number and the login office, decides
                        // whether that marketplace's store-name column is visible. Cases 1, 3 and
                        // 6 match the StoreIndex values.
                        bool bVisibleYN = OmSiteKeyTable.SiteDualChk(i_Site[i], GVar.LoginUser.OfficeCode);
                        switch (i_Site[i])
                        {
                            case 1: this.colN_store_name.Visible = bVisibleYN; break;
                            case 3: this.col11st_store_name.Visible = bVisibleYN; break;
                            case 6: this.colCoupang_store_name.Visible = bVisibleYN; break;
                        }
                    }
                    else
                    {
                        // With no store rows, an empty list is still stored, so every marketplace
                        // number ends up with a key in storeListMap, and that marketplace's grid
                        // is disabled.
                        storeListMap[i_Site[i]] = new List<StoreItem> { };
                        switch (i_Site[i])
                        {
                            case 1: dataGrid_Naver.IsEnabled = false; break;
                            case 3: dataGrid_11st.IsEnabled = false; break;
                            case 6: dataGrid_Coupang.IsEnabled = false; break;
                        }
                    }
                }

                // Called only after the loop, so every marketplace number already has an entry in
                // storeListMap.
                LoadOmProductTable();
            }
            else
                tbOpenMarket.Visibility = Visibility.Hidden;

            if (GVar.ConfigDB.AddonSollazo)
                dplBelvedor.Visibility = Visibility.Visible;
            
            // When the shared load step fails, the window closes and nothing below runs. This
            // includes LoadDataTable and all the default values.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            // The lot text box allows up to 100 characters when that add-on is on.
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                txtJalvinix_lot.MaxLength = 100;
            }

            // 포인트 관련
            if (GVar.ConfigDB.AddonPointManage)
            {
                this.dcp_PointRate.Visibility = Visibility.Visible;
                // With the point add-on, users under the PointEditLimit permission see the rate
                // but cannot edit it.
                if (GVar.Auth.PointEditLimit) txtPointRate.IsEnabled = false;
            }


            // m_bAllalorOptionYn must be set here, before InitTypeNumber, which reads it. The CBM
            // box gets 5 decimal places only under this add-on.
            m_bAllalorOptionYn = GVar.ConfigDB.AddonAllalor;
            if (m_bAllalorOptionYn)
            {
                tbAllalor.Visibility = Visibility.Visible;
                txtGoods_Cbm.DecimalPlaces = 5;
            }
            else
                tbAllalor.Visibility = Visibility.Hidden;

            txtCode.MaxLength = 6;  // 코드 최대 6    
            txtCode1.MaxLength = 6;  // 코드1 최대 6    
            // Barcode-like fields share BARCODE_MAX_LENGTH, while the other text fields use fixed
            // limits.
            txtPce_bcode1.MaxLength = BARCODE_MAX_LENGTH;  // 바코드 최대 길이

            txtCode2.MaxLength = 30; // 코드 최대 size 30
            txtName.MaxLength = 100; // 상품명 최대 size 100
            txtNorm.MaxLength = 100; // 규격 최대 size 100
            txtRemarks1.MaxLength = 100; // 비고 최대 size 100
            txtColor_name.MaxLength = BARCODE_MAX_LENGTH; // 색상명 size
            txtEord_stop_reason.MaxLength = 100; // 임시품절사유명 size 100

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
            txtSlinkercode.MaxLength = BARCODE_MAX_LENGTH;  // 샵링커 코드 최대 길이
            txtGodo5_code.MaxLength = BARCODE_MAX_LENGTH;  // 고도몰5 코드 최대 길이
            txtMasterCode.MaxLength = BARCODE_MAX_LENGTH;  // 마스터코드 최대 길이
            txtManageCode.MaxLength = 30;  // 관리코드 최대 30

            // The ADDNEW branch reads SelectedValue from these combos as its category and maker
            // defaults, so they must be filled before that switch. TopItemType.NONE adds no extra
            // top entry.
            FillComboBoxUtil.Fill(cmbProd_cate_code, ProductTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, null);
            FillComboBoxUtil.Fill(cmbProdCateGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), FillComboBoxUtil.TopItemType.NONE, null);
            FillComboBoxUtil.Fill(cmbProdCateGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), FillComboBoxUtil.TopItemType.NONE, null);
            FillComboBoxUtil.Fill(cmbUnit, ProductTable.GetFillComboBoxDataUnit(), FillComboBoxUtil.TopItemType.NONE, null);


            FillComboBoxUtil.Fill(cmbMaker, ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, null);
            
            // The package-type combo is filled only when its panel was made visible above.
            if(GVar.ConfigDB.AddonMelsavia)
                FillComboBoxUtil.Fill(cmbPackageType, ProductPackageTypeTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, null);

            // 사실적으로는 널 체크를 해야하나 특정업체 요구(바꾸고싶으면 콘픽가 체크하기.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                dpBramezaProdPart.Visibility = Visibility.Visible;
                FillComboBoxUtil.Fill(cmbBramezaProdPart, BramezaProdPartMTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, null);

            }            

            // The customer finder starts limited to the login office and to BUY mode.
            var param = new CustomersFindWindow.Params("");
            param.Ocode = GVar.LoginUser.OfficeCode;
            param.BizMode = BizMode.BUY;
            fbCustomer.Parms = param;

            // When code editing is allowed, the saved chkCode1Auto state is read first, and
            // txtCode1 stays editable only while auto numbering is unchecked. When code editing is
            // not allowed, txtCode1 is always disabled.
            if (bool.Parse(GVar.ConfigDB.GetValue("상품코드수정허용", "False")))
            {
                this.chkCode1Auto.Visibility = Visibility.Visible;
                if (m_cfgForm.GetValue("chkCode1Auto", true.ToString()) == false.ToString())
                    this.chkCode1Auto.IsChecked = false;
                else
                    this.chkCode1Auto.IsChecked = true;
                
                this.chkCode1Auto.IsChecked = true;
                this.txtCode1.IsEnabled = !((bool)this.chkCode1Auto.IsChecked);
            }
            else
                this.txtCode1.IsEnabled = false;
            // Form settings are stored under keys ending in "_" plus m_iMode, so each mode keeps
            // its own checkbox states. A missing key defaults to "False", and any stored text
            // other than "False" counts as checked.
            if (m_cfgForm.GetValue("chkBCodeSkip_" + m_iMode.ToString(), false.ToString()) == false.ToString())
                this.chkBCodeSkip.IsChecked = false;
            else
                this.chkBCodeSkip.IsChecked = true;
            // Auto barcode and manual entry exclude each other. When auto is checked, both the
            // skip option and the barcode text box are disabled.
            if (m_cfgForm.GetValue("chkBcodeAuto_" + m_iMode.ToString(), false.ToString()) == false.ToString())
            {
                this.chkBcodeAuto.IsChecked = false;
                this.chkBCodeSkip.IsEnabled = true;
            }
            else
            {
                this.chkBcodeAuto.IsChecked = true;
                this.chkBCodeSkip.IsEnabled = false;
            }
            this.txtPce_bcode1.IsEnabled = !((bool)this.chkBcodeAuto.IsChecked);

            if (m_cfgForm.GetValue("chkBCodeChkDGT_" + m_iMode.ToString(), false.ToString()) == false.ToString())
                this.chkBCodeChkDGT.IsChecked = false;
            else
                this.chkBCodeChkDGT.IsChecked = true;

            //모든 사업장 체크
            if (GVar.ConfigDB.AddonHanForYu) // 모든 사업장 체크 상태가 기본값
            {
                chkAllOffice.IsChecked = true;
                chkAllOffice.IsEnabled = false;
            }
            else if (GVar.ConfigDB.GetValue("상품모든사업장적용(세트)_" + m_iMode.ToString(), false.ToString()) == false.ToString())
            {
                // Outside that add-on, the all-office default comes from the global config key
                // with the mode suffix, not from the per-form settings.
                chkAllOffice.IsChecked = false;
            }
            else
            {
                chkAllOffice.IsChecked = true;
            }
                // The keep-data state is restored here, but the box is shown only further down,
                // for ADDNEW windows that allow continued saving.
                if (m_cfgForm.GetValue("chkKeepData_" + m_iMode.ToString(), false.ToString()) == false.ToString())
                    this.chkKeepData.IsChecked = false;
                else
                    this.chkKeepData.IsChecked = true;

            if (!GVar.Auth.IsShowBuyPrice)
                this.chkHidePrice.Visibility = Visibility.Hidden;

            // In mode 2 with automatic box pricing, the sale/buy auto checkboxes keep their XAML
            // state. In every other case a missing setting defaults to "True", so they start
            // checked.
            if (m_iMode == 2)
            {
                if (!m_bBoxAutoCalYn)
                {
                    if (m_cfgForm.GetValue("chkSaleAuto_" + m_iMode.ToString(), true.ToString()) == false.ToString())
                        this.chkSaleAuto.IsChecked = false;
                    else
                        this.chkSaleAuto.IsChecked = true;

                    if (m_cfgForm.GetValue("chkBuyAuto_" + m_iMode.ToString(), true.ToString()) == false.ToString())
                        this.chkBuyAuto.IsChecked = false;
                    else
                        this.chkBuyAuto.IsChecked = true;
                }
            }
            else
            {
                if (m_cfgForm.GetValue("chkSaleAuto_" + m_iMode.ToString(), true.ToString()) == false.ToString())
                    this.chkSaleAuto.IsChecked = false;
                else
                    this.chkSaleAuto.IsChecked = true;
                if (m_cfgForm.GetValue("chkBuyAuto_" + m_iMode.ToString(), true.ToString()) == false.ToString())
                    this.chkBuyAuto.IsChecked = false;
                else
                    this.chkBuyAuto.IsChecked = true;
            }            

            if (GVar.License.IsAcntLicensed)
                this.tabAcnt.Visibility = Visibility.Visible;
            else
                this.tabAcnt.Visibility = Visibility.Hidden;

            // For the database users listed, m_bsf5408 is set and its panel shown; no other path
            // sets the flag here.
            if (GVar.Db.DbUser == "user_d04" || GVar.Db.DbUser == "qualenor" || GVar.Db.DbUser == "user_e05" || GVar.Db.DbUser == "user_f06" || GVar.Db.DbUser == "user_g07")
            {
                m_bsf5408 = true;
                dplsf5408.Visibility = Visibility.Visible;
            }

            // 주문관리를 제외하고 매입처 차종/차량번호 조회 금지
            if (!GVar.Auth.IsVisibleCustBuyInfo)
                dataGrid_Cust.IsEnabled = false;

            // Runs after the add-on flags above are set, because the decimal places it applies
            // depend on them.
            InitTypeNumber();

            // Loads the record for Code. On failure the window closes before any grid or default
            // is touched.
            if (!LoadDataTable(Code))
            {
                Close();
                return;
            }

            // Grid styling comes before Search_ProductSet or SetProdAuto fills the set grid.
            InitSpread();
            // Only with the add-on, a new record that has a non-empty m_sSetProd_Add is filled by
            // SetProdAuto. Every other path searches the existing set by Code.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (m_saveMode == SaveMode.ADDNEW)
                {
                    if (m_sSetProd_Add != "")
                        SetProdAuto();
                    else
                        Search_ProductSet(Code);
                }
                else
                    Search_ProductSet(Code);
            }
            else
                Search_ProductSet(Code);

            FindSaleBuyRecord(Code);

            LoadCustBuyTable();
            LoadPplaceTable();

            //================================================================================================================
            // 개별 제외기간 설정
            if (GVar.ConfigDB.AddonZalrenex)
                LoadExceptTable();
            //================================================================================================================

            switch (m_saveMode)
            {
                // The new row gets its defaults on Rows[0], and AcceptChanges then marks that row
                // Unchanged, so these defaults count as the starting state rather than as edits.
                case SaveMode.ADDNEW:
                    Title += Properties.Resources.Str04012;
                    m_dbObject.GetNewRow(m_dtTable);
                    m_dtTable.Rows[0]["ocode"] = GVar.LoginUser.OfficeCode;
                    m_dtTable.Rows[0]["set_yn"] = 1;
                    if (Cate_code != -1)
                        m_dtTable.Rows[0]["prod_cate_code"] = Cate_code;
                    else
                        m_dtTable.Rows[0]["prod_cate_code"] = cmbProd_cate_code.SelectedValue;
                    m_dtTable.Rows[0]["prod_cate_code2"] = cmbProdCateGroup1.SelectedValue;
                    m_dtTable.Rows[0]["prod_cate_code3"] = cmbProdCateGroup2.SelectedValue;
                    m_dtTable.Rows[0]["maker_code"] = cmbMaker.SelectedValue;
                    m_dtTable.Rows[0]["stock_mng_yn"] = false;
                    // 자동처리 여부는 스키마 기본값(1)대로
                    m_dtTable.Rows[0]["boru_saleauto"] = true;
                    m_dtTable.Rows[0]["boru_buyauto"] = true;
                    m_dtTable.Rows[0]["box_saleauto"] = true;
                    m_dtTable.Rows[0]["box_buyauto"] = true;
                    // Set-level auto flags are written only when one of these two add-ons is on;
                    // otherwise those columns keep whatever GetNewRow gave them.
                    if (GVar.ConfigDB.AddonProductSet || GVar.ConfigDB.AddonMarsaYn)
                    {
                        m_dtTable.Rows[0]["set_saleauto"] = true;
                        m_dtTable.Rows[0]["set_buyauto"] = true;
                    }
                    // The VAT type comes from the product-management user config, defaulting to
                    // "1". int.Parse throws if the stored value is not an integer.
                    m_dtTable.Rows[0]["tax_yn"] = int.Parse(GMod.GetUserConfig("ProductManageUC", 1).GetValue("상품관리설정_VAT구분", "1").ToString());
                    // New sets get fixed sale and buy account codes, and their names come from
                    // resources.
                    m_dtTable.Rows[0]["acnt_code_sale"] = "40100";
                    m_dtTable.Rows[0]["acnt_code_buy"] = "14600";
                    m_dtTable.Rows[0]["acnt_name_sale"] = Properties.Resources.Str05952;
                    m_dtTable.Rows[0]["acnt_name_buy"] = Properties.Resources.Str01433;
                    m_dtTable.Rows[0]["acnt_tax_non"] = 0;
                    if (m_bJejoOptionYn)
                        m_dtTable.Rows[0]["prod_type"] = cmbProdType.SelectedValue;
                    if (GVar.ConfigDB.AddonMarsaYn)
                        m_dtTable.Rows[0]["brameza_prod_part"] = cmbBramezaProdPart.SelectedValue;
                    // The unit is fixed to the set unit text, whatever is selected in cmbUnit.
                    m_dtTable.Rows[0]["unit"] = "세트";
                    m_dtTable.Rows[0].AcceptChanges();

                    // All-office apply and the edit-log button make sense only for an existing
                    // record, so they are hidden for new ones.
                    chkAllOffice.Visibility = Visibility.Hidden;                        // 전사적용
                    btnProductEditLog.Visibility = Visibility.Hidden;                   // 감사로그

                    break;
                case SaveMode.EDIT:

                    // All-office apply is shown but locked for any office other than 1. The check
                    // after it re-enables it for admins under that add-on, so its order matters.
                    Title += Properties.Resources.Str04013;
                    chkCodeAuto.Visibility = Visibility.Hidden;
                    chkAllOffice.Visibility = Visibility.Visible;
                    if (GVar.LoginUser.OfficeCode != 1)
                    {
                        chkAllOffice.IsEnabled = false;
                    }
                    if (GVar.ConfigDB.AddonRenmero && GVar.LoginUser.IsAdmin)
                    {
                        chkAllOffice.IsEnabled = true;
                    }
                    break;
                case SaveMode.COPY:
                    Title += Properties.Resources.Str05953;
                    // COPY keeps the source code in CopyCode, then clears code1 in both the row
                    // and the text box, so the copy does not reuse the source's code1.
                    CopyCode = m_dtTable.Rows[0]["code"].ToString();
                    m_dtTable.Rows[0]["code1"] = string.Empty;
                    txtCode1.Text = string.Empty;
                    m_dtTable.Rows[0].AcceptChanges();
                    chkAllOffice.Visibility = Visibility.Hidden;
                    break;

                // VIEW only hides the save button; other inputs stay as set above.
                case SaveMode.VIEW:
                    Title += " - 『" + Properties.Resources.Str00877 + "』";
                    btnSave.Visibility = Visibility.Hidden;
                    break;
            }

            if (GVar.ConfigDB.AddonShopManage)
            {
                tbShop.Visibility = Visibility.Visible;
                // The four shop-type checkbox captions come from ProductTable for type numbers 1
                // to 4.
                chkPType1.Content = J3Main.DbObject.ProductTable.GetShopTypeRepName(1);
                chkPType2.Content = J3Main.DbObject.ProductTable.GetShopTypeRepName(2);
                chkPType3.Content = J3Main.DbObject.ProductTable.GetShopTypeRepName(3);
                chkPType4.Content = J3Main.DbObject.ProductTable.GetShopTypeRepName(4);
            }
            else
                tbShop.Visibility = Visibility.Hidden;
            // BEG 2024.12.10 코드관리 요청
            if (GVar.ConfigDB.AddonShopManage)
            {
                // These three tables load only with the shop-management add-on, before
                // RefreshData.
                LoadProductOpTable();
                LoadProductAddTable();
                LoadShopProdRelTable();
            }
            // END 2024.12.10 코드관리 요청

            if ((m_saveMode == SaveMode.ADDNEW) && IsShowContinue)
            {
                // Continue-save and keep-data are offered only when adding with IsShowContinue
                // set; the saved continue-save state is then restored with the mode suffix.
                chkContinueSave.Visibility = Visibility.Visible;
                if (m_cfgForm.GetValue("chkContinueSave_" + m_iMode.ToString(), false.ToString()) == false.ToString())
                    this.chkContinueSave.IsChecked = false;
                else
                    this.chkContinueSave.IsChecked = true;

                chkKeepData.Visibility = Visibility.Visible;
            }
            else
            {
                chkContinueSave.Visibility = Visibility.Hidden;
                chkKeepData.Visibility = Visibility.Hidden;
            }

            // When the refresh fails, the window closes; LoadShopTable and the steps after it run
            // only on success.
            if (!RefreshData())
            {
                Close();
                return;
            }

            // 20220124 요청
            if (GVar.ConfigDB.AddonShopManage)
            {
                LoadShopTable();
            }

            txtName.Focus();

            // Mode 2 hides delete and clears continue-save even if a saved state checked it. It
            // also makes the name column editable with the norm column's cell style.
            if (m_iMode == 2)
            {
                btnDel.Visibility = Visibility.Hidden;
                chkContinueSave.Visibility = Visibility.Hidden;
                chkContinueSave.IsChecked = false;
                this.col_name.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                this.col_name.CellStyle = this.col_norm.CellStyle;
            }

            
            // Label widths follow the longest configured name among all ten. For example, names of
            // 3 and 7 characters give 7, which is over 5, so the widths become 7 × 14 = 98.
            int maxLabelLen = 0;
            for (int i = 1; i <= 10; i++)
            {
                Label f = (Label)this.FindName("lblUserDefine" + i.ToString());
                var val = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i.ToString(), "");
                if (maxLabelLen < val.Length)
                    maxLabelLen = val.Length;
                // An empty configured name leaves the XAML label text as it is; a non-empty one
                // gets a trailing colon.
                if (val != string.Empty)
                {
                    val+= ":"; 
                    f.Content = val;
                }
            }
            if (maxLabelLen > 5)
            {
                // The widened width is applied to labels 1 to 8.
                for (int i = 1; i <= 8; i++)
                {
                    Label f = (Label)this.FindName("lblUserDefine" + i.ToString());
                    f.Width = maxLabelLen * 14;
                }
            }
            

            // 재고조정을 위한 상품세트 목록 검사 배열셋팅
            m_sCheck = new string[dataGrid.VisibleRowCount];
            // One child_pcode is stored per visible row, by row index. It is taken after all the
            // loads above, so it reflects the set as it was first shown.
            for (int i = 0; i < m_sCheck.Length; i++)
                m_sCheck[i] = dataGrid.GetCellValue(i, "child_pcode").ToString();

            // 유저그룹 기반의 상품세트형 구성 수정 가능 여부 컨트롤이 추가됨에 따라서 수정할 수 없는 권한일 경우에는 막는다.
            if (m_bProductSetChange == false && GVar.Auth.CheckAuth("ProductSet_Change") == false)
            {
                // The set grid and delete are locked only when m_bProductSetChange is false and
                // the user also lacks ProductSet_Change; either one of them is enough to keep
                // editing.
                dataGrid.IsEnabled = false;
                lbProductSetWarning.Visibility = Visibility.Visible;
                btnDel.IsEnabled = false;
            }

            // 아래 작동을 위한 코드담아놓기
            if (m_saveMode == SaveMode.EDIT)
                dtConfigBefore = GetConfigValueResult();            
        }

        /// <summary>
        /// Applies decimal places from the global config to the price, quantity and weight boxes.
        /// It is called once from Window_Loaded, after the add-on flags it reads are set.
        /// </summary>
        private void InitTypeNumber()
        {
            txtSalePrice.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtBuyPrice.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            if (m_bAllalorOptionYn)
            {
                txtProd_wt.DecimalPlaces = 3;
                txtGoods_Buyprice.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
                txtGoods_Volume.DecimalPlaces = 2;
                txtGoods_Ratio.DecimalPlaces = 2;
                dcp_temp1.Visibility = Visibility.Visible;
                dcp_temp2.Visibility = Visibility.Visible;
                txtMoqqty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
                txtProduct_period_mt.DecimalPlaces = 1;
            }
            if (m_bJejoOptionYn)
            {
                txtMakePirce.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            }
            // This block runs after the other add-on's block. When both add-ons are on, txtProd_wt
            // ends up with OptWgtDecNum instead of 3.
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                txtProd_wt.DecimalPlaces = GVar.ConfigDB.OptWgtDecNum;
                txtZalletraVolume.DecimalPlaces = GVar.ConfigDB.OptWgtDecNum;
                txtZalletraFreezePrice.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
                txtZalletraPackPrice.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
                txtZalletraQtyBase.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
                txtZalletraQtyPrice.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            }

            // The order min/max quantity boxes get the quantity precision whatever add-ons are on.
            txtOrderMinQty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
            txtOrderMaxQty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
        }

        /// <summary>
        /// Styles the grids with the shared grid config and sets number formats per column;
        /// Window_Loaded calls it after LoadDataTable and before the set grid is filled.
        /// </summary>
        private void InitSpread()
        {
            dataGrid.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
            dataGrid.SetColumnTypeNumber("child_qty", GVar.ConfigDB.OptQtyDecNum);
            // Only the unit-price columns pass the extra true flag; the quantity and total columns
            // do not.
            dataGrid.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid.SetColumnTypeNumber("buytotal", GVar.ConfigDB.OptQtyDecNum);
            dataGrid.SetColumnTypeNumber("saletotal", GVar.ConfigDB.OptQtyDecNum);

            // Tab moves through the name and child_qty columns of the set grid.
            m_gridTabStops = "name;child_qty".Split(';');

            dataGrid_Op.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
            // The option and add-on grids format saleprice with the amount precision and show seq
            // with no decimals.
            dataGrid_Op.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_Op.SetColumnTypeNumber("seq", 0);

            dataGrid_Add.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
            dataGrid_Add.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_Add.SetColumnTypeNumber("seq", 0);

            // The customer grid is only styled; no number formats are set for it.
            dataGrid_Cust.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
        }

        #endregion        
        //==========================================================================================================

    }
}

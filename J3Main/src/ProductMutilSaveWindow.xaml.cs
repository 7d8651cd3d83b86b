/*
 * Configures a product editing window from license, add-on and user configuration flags, and
 * guards its opening and closing. The constructor stores the grid passed in, creates the product
 * table helpers and loads the per-form and per-grid user settings. Window_Loaded then shows or
 * hides panels and tabs, fills combo boxes, limits text lengths, prepares the three detail grids
 * and finally takes a configuration snapshot. Window_ContentRendered rechecks edit authority and
 * office, and may close the window at once. Window_Closing asks about unsaved input, then compares
 * a second snapshot with the first and logs any difference.
 */
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Input;
using Key = System.Windows.Input.Key;
using TabItem = System.Windows.Controls.TabItem;
using CheckBox = System.Windows.Controls.CheckBox;
using ColumnDefinition = System.Windows.Controls.ColumnDefinition;
using Grid = System.Windows.Controls.Grid;

namespace J3Main
{
    /// <summary>
    /// 상품 일괄적용 창
    /// </summary>
    public partial class ProductMutilSaveWindow : Window
    {
        /// <summary>
        /// Read only in Window_Loaded, where it works with the product-set or Marsa add-on to
        /// decide whether the automatic sale and buy price panels show. The caller must therefore
        /// set it after construction and before the window loads.
        /// </summary>
        public bool IsOnlySet { get; set; }

        /// <summary>
        /// Local image folder, built by joining the application base directory, a backslash and a
        /// fixed folder name.
        /// </summary>
        private string m_sLocalFilePath = AppDomain.CurrentDomain.BaseDirectory + "\\이미지파일";
        /// <summary>
        /// These three arrays each have six slots. The constructor fills only m_iChangeImage, so
        /// the two name arrays start with null entries.
        /// </summary>
        private string[] m_DownFileName = new string[6];
        private int[] m_iChangeImage = new int[6];
        private string[] m_DownFileBrinelixName = new string[6];

        #region 생성자 : ProductMutilSaveWindow(DevExpress.Xpf.Grid.GridControl _grid)
        /// <summary>
        /// 생성자
        /// </summary>
        public ProductMutilSaveWindow(GridControl _grid)
        {
            // InitializeComponent must run first so the XAML-named controls exist. The constructor
            // itself touches only fields, so all control setup waits for Window_Loaded.
            InitializeComponent();
            
            m_Grid = _grid;
            m_dbObject = new ProductTable(GVar.Db);
            m_dbObject_Product_Buy = new ProductBuyTable(GVar.Db);
            m_dbObject_Product_Load = new ProductLoadTable(GVar.Db);
            m_dbObject_Product_Optimum = new ProductLoadTable(GVar.Db);
            m_dbObject_Product_Shop = new ProductShopTable(GVar.Db);
            // The form config is looked up by the runtime type name, and its ID then keys the grid
            // config, so the second call depends on the first. InitSpread later applies m_cfgGrid
            // to all three detail grids.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_bBuyTouch = false;
            m_bLoadTouch = false;
            m_bOptimumTouch = false;
            m_bSetYn = false;

            // Image sharing starts off and is turned on only in Window_Loaded, from configuration.
            m_bImageFtp = false;
            // 변화 없음
            m_iChangeImage[0] = 0;
            m_iChangeImage[1] = 0;
            m_iChangeImage[2] = 0;
            m_iChangeImage[3] = 0;
            m_iChangeImage[4] = 0;
            m_iChangeImage[5] = 0;


        }
        #endregion
        #region Window_Loaded : 윈도우 로드 이벤트
        /// <summary>
        /// 윈도우 로드 이벤트
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The common load routine can refuse the window. In that case the window is closed and
            // nothing below runs, so no control is set up for a refused window.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }
            // The Allalor flag read here is reused further down to show its two panels. The
            // image-sharing value read next goes through bool.Parse, which accepts only true or
            // false text in any letter case and throws FormatException for anything else, so a
            // malformed setting stops the load.
            m_bAllalorOptionYn = GVar.ConfigDB.AddonAllalor;
            //상품이미지웹공유 공유ON
            m_bImageFtp = bool.Parse(GVar.ConfigDB.GetValue("상품이미지웹공유", bool.FalseString));
            // 메인POS가 아니면 생산일자등 출력하지 않도록
            if (GVar.License.IsPosLicensed)
            {
                dck_MainPos.Visibility = Visibility.Visible;
            }
            else
            {
                dck_MainPos.Visibility = Visibility.Collapsed;
            }
            // 상점관리 모듈 경우 전시코드 출력
            if (GVar.ConfigDB.AddonShopManage)
            {
                dck_Shop.Visibility = Visibility.Visible;
            }
            else
            {
                dck_Shop.Visibility = Visibility.Collapsed;
            }

            // The panel is shown only when the setting is exactly the string "1". There is no else
            // branch, so otherwise the XAML visibility stands.
            if (GVar.ConfigDB.GetValue("ON주문시박스관리", "0") == "1")
            {
                dpEordBoxOnlyOrd.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonPointManage)
            {
                dcp_PointRate.Visibility = Visibility.Visible;

                // With the point add-on on, the rate panel is shown. A user whose point editing is
                // limited sees the checkbox and rate box disabled rather than hidden.
                if (GVar.Auth.PointEditLimit)
                {
                    chk_Point.IsEnabled = false;
                    txtPointRate.IsEnabled = false;
                }
            }

            if (m_bAllalorOptionYn)
            {
                dck_Allalor.Visibility = Visibility.Visible;
                dck_Allalor_2.Visibility = Visibility.Visible;
            }
            if (GVar.ConfigDB.AddonMelsavia)
            {
                dck_Melsavia.Visibility = Visibility.Visible;
                dck_Melsavia_2.Visibility = Visibility.Visible;
                dck_Melsavia_3.Visibility = Visibility.Visible;

                // The package type list is filled only under this add-on, so cmbPackageType stays
                // empty otherwise.
                FillComboBoxUtil.Fill(cmbPackageType, ProductPackageTypeTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE);
            }

            if (GVar.ConfigDB.AddonWeblink)
            {
                dpFish_use_yn.Visibility = Visibility.Visible;
            }

            // 텍스트 확장시 레이아웃 확장 안됨.
            // 우선 DataBase Size 알아야 제대로된 제한 가능하지 않나 싶다.
            // 일단 편집폼의 갯수를 기준으로 제한한다.
            txtNorm.MaxLength = 100;
            txtRemarks1.MaxLength = 100;
            txtColor_name.MaxLength = BARCODE_MAX_LENGTH; // 바코드번호(barcode)와 동일하게 최대 50자로 제한. (그리드검색 성능 개선 목적)
            txtEord_stop_reason.MaxLength = 100;

            // 새로운 DataBase 에서는 NVARCHAR(200) 이다.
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
            txtCode2.MaxLength = 30;
            txtName.MaxLength = 100;

            // Each list is filled with no extra top item, so the first entry is a real value. The
            // two category group lists are fetched by the string key passed in.
            FillComboBoxUtil.Fill(cmbProd_cate_code, ProductTable.GetFillComboBoxData()
                                , FillComboBoxUtil.TopItemType.NONE);
            FillComboBoxUtil.Fill(cmbProdCateGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2")
                                , FillComboBoxUtil.TopItemType.NONE);
            FillComboBoxUtil.Fill(cmbProdCateGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3")
                                , FillComboBoxUtil.TopItemType.NONE);
            FillComboBoxUtil.Fill(cmbMaker, ProductMakerTable.GetFillComboBoxData()
                                , FillComboBoxUtil.TopItemType.NONE);
            FillComboBoxUtil.Fill(cmbUnit, ProductTable.GetFillComboBoxDataUnit()
                                    , FillComboBoxUtil.TopItemType.NONE);
            // HanForYu forces all-office application and locks the box. Otherwise the stored
            // setting is compared with "False" exactly. A stored "False" unchecks the box, while
            // any other text checks it, including "false" in lower case or "True".
            if (GVar.ConfigDB.AddonHanForYu)
            {
                chkAllOffice.IsChecked = true;
                chkAllOffice.IsEnabled = false;
            }
            else
            {
                if (GVar.ConfigDB.GetValue("상품모든사업장적용(다중)", bool.FalseString) == bool.FalseString)
                {
                    chkAllOffice.IsChecked = false;
                }
                else
                {
                    chkAllOffice.IsChecked = true;
                }
            }

            // This runs after the branch above, so a user outside office code 1 keeps whatever
            // checked state was chosen but cannot change it.
            if( GVar.LoginUser.OfficeCode != 1)
            {
                chkAllOffice.IsEnabled = false;
            }

            // 회계모듈
            if (GVar.License.IsAcntLicensed)
            {
                tabAcnt.Visibility = Visibility.Visible;
            }
            else
            {
                tabAcnt.Visibility = Visibility.Collapsed;
            }
            // 회계모듈

            if (GVar.ConfigDB.AddonBritetiaCST)
            {
                tabBritetia.Visibility = Visibility.Collapsed;
            }
            else
            {
                tabBritetia.Visibility = Visibility.Collapsed;
            }


            // 분배사업장 수수료
            if (!GVar.ConfigDB.AddonSoltelio)
            {
                // There is no else branch, so with Soltelio on the panel keeps its XAML
                // visibility.
                dck_Distribute.Visibility = Visibility.Collapsed;
            }
            // 분배사업장 수수료

            if (GVar.ConfigDB.AddonExpriation)
            {
                tbExpriation.Visibility = Visibility.Visible;
            }
            else
            {
                tbExpriation.Visibility = Visibility.Collapsed;
            }

            // 로트관리 탭을 보이게한다.
            if (GVar.ConfigDB.AddonLotManage)
            {
                tbLotCode.Visibility = Visibility.Visible;
            }
            else
            {
                tbLotCode.Visibility = Visibility.Collapsed;
            }
            // 로트관리 탭을 보이게한다.

            // 상점관리 일때 보이게한다
            if (GVar.ConfigDB.AddonShopManage)
            {
                tbShop.Visibility = Visibility.Visible;
            }
            else
            {
                tbShop.Visibility = Visibility.Collapsed;
            }
            // 상점관리 일때 보이게한다


            // 주문가능 시간
            if (GVar.ConfigDB.AddonBrinelix1937Yn || GVar.Db.DbUser == "dbuser01")
            {
                // The order-time fields show either when the add-on is on or when the database
                // connection uses that particular user name.
                dpOrderTimeYn.Visibility = Visibility.Visible;
                dpOrderTime.Visibility = Visibility.Visible;
            }
            // 주문가능 시간

            // 상품부위
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                dpBramezaProdPart.Visibility = Visibility.Visible;
                // The body-part list is filled only when its panel is shown.
                FillComboBoxUtil.Fill(cmbBramezaProdPart, BramezaProdPartMTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE);
            }
            // 상품부위

            // 추가필드
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                dpZalletra_del_type.Visibility = Visibility.Visible;
                dpZalletra_prod_volume.Visibility = Visibility.Visible;
                dpZalletra_freeze_type.Visibility = Visibility.Visible;
                dpZalletra_freeze_price.Visibility = Visibility.Visible;
            }
            // 추가필드

            // 금액 반올림옵션
            cmbPrice_Decimals.Items.Add(Properties.Resources.Str03387);
            cmbPrice_Decimals.Items.Add(Properties.Resources.Str03390);
            // The order of these three items matters. The stored rounding setting, default "0", is
            // used next as a plain index into them, so "0" selects the first item added.
            cmbPrice_Decimals.Items.Add(Properties.Resources.Str03389);

            // 반올림 처리 값
            cmbPrice_Decimals.SelectedIndex = GMod.ConvertToInt(GVar.ConfigDB.GetValue("단가계산_소수점처리", "0"));

            // InitSpread must run before the three Load calls so the grids are styled, and their
            // quantity columns typed, before data arrives.
            InitSpread();
            LoadCustBuyTable();
            LoadPplaceTable();
            LoadOptimumTable();

            // Defaults the tax selection to the second item.
            cmbTaxYn.SelectedIndex = 1;

            fbEmployees.SetTextCode(0, Properties.Resources.Str00396);
            InitTypeNumber();

            // Appends to the XAML title instead of replacing it.
            this.Title += Properties.Resources.Str05194; // (일괄)

            // 인근사업장복사모듈에서 본사에서 일괄등록시 편의를 위해 보이도록 처리

            chkAllOffice.Visibility = Visibility.Visible;

            // dtConfigBefore is taken at the end of setup. Window_Closing takes a second result of
            // the same call and logs the differences between the two.
            ChangeIsBowlUse();
            dtConfigBefore = GetConfigValueResult();

            if (GVar.ConfigDB.AddonJejoPro)
            {
                // The production tab and its product-type list appear only under the JejoPro
                // add-on.
                tbMake.Visibility = Visibility.Visible;
                FillComboBoxUtil.Fill(cmbProdType, ProductTypeTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE);
            }
            else
            {
                tbMake.Visibility = Visibility.Collapsed;

            }
            //묶음금액더하기
            if (GVar.ConfigDB.AddonProductSet || GVar.ConfigDB.AddonMarsaYn)
            {
                // IsOnlySet matters only when one of the two add-ons is on. Without them, both
                // auto-price panels are hidden whatever its value.
                if (IsOnlySet)
                {
                    dpSaleAuto.Visibility = Visibility.Visible;
                    dpBuyAuto.Visibility = Visibility.Visible;
                }
                else
                {
                    dpSaleAuto.Visibility = Visibility.Collapsed;
                    dpBuyAuto.Visibility = Visibility.Collapsed;
                }

            }
            else
            {
                dpSaleAuto.Visibility = Visibility.Collapsed;
                dpBuyAuto.Visibility = Visibility.Collapsed;
            }
            //묶음금액더하기

            txtNorm.Focus();
        }
        #endregion
        /// <summary>
        /// 사입,볼,라인 박스 관리 체크
        /// </summary>
        private void ChangeIsBowlUse()
        {
            // Bowl use switches the buy and sale price grids between four and six columns. The
            // count checks mean columns are added only when four exist and removed only when six
            // exist, so calling this twice does not stack columns.
            ColumnDefinition col1 = new ColumnDefinition();
            col1.Width = new GridLength(35, GridUnitType.Pixel);
            ColumnDefinition col2 = new ColumnDefinition();
            col2.Width = new GridLength(1, GridUnitType.Star);
            // 볼 관리 체크
            if (GVar.IsBowlUse == true)
            {
                // The bowl field takes the row's first column, so the box field moves to column 1
                // with a small left margin.
                this.dplBowl.Visibility = Visibility.Visible;
                Grid.SetColumn(this.dplBox, 1);
                Grid.SetColumnSpan(this.dplBox, 1);
                this.dplBox.Margin = new Thickness(5, 0, 0, 0);

                this.dplBuyPriceBowl.Visibility = Visibility.Visible;
                this.dplBuyPriceBowltxt.Visibility = Visibility.Visible;
                this.dplSalePriceBowl.Visibility = Visibility.Visible;
                this.dplSalePriceBowltxt.Visibility = Visibility.Visible;

                if (grd_buy.ColumnDefinitions.Count == 4)
                {
                    grd_buy.ColumnDefinitions.Add(col1);
                    grd_buy.ColumnDefinitions.Add(col2);
                }
                // The bowl price fields sit in the new middle pair of columns, which pushes the
                // box price pair to columns 4 and 5.
                Grid.SetColumn(this.dplBuyPriceBowl, 2);
                Grid.SetColumn(this.dplBuyPriceBowltxt, 3);
                Grid.SetColumn(this.dplBuyPriceBox, 4);
                Grid.SetColumn(this.dplBuyPriceBoxTxt, 5);

                // Fresh definitions are created for grd_Sale because a ColumnDefinition already
                // added to grd_buy cannot be added to a second Grid, and WPF throws if it is
                // reused.
                col1 = new ColumnDefinition();
                col1.Width = new GridLength(35, GridUnitType.Pixel);
                col2 = new ColumnDefinition();
                col2.Width = new GridLength(1, GridUnitType.Star);
                if (grd_Sale.ColumnDefinitions.Count == 4)
                {
                    grd_Sale.ColumnDefinitions.Add(col1);
                    grd_Sale.ColumnDefinitions.Add(col2);
                }
                Grid.SetColumn(this.dplSalePriceBowl, 2);
                Grid.SetColumn(this.dplSalePriceBowltxt, 3);
                Grid.SetColumn(this.dplSalePriceBox, 4);
                Grid.SetColumn(this.dplSalePriceBoxTxt, 5);
            }
            else
            {
                this.dplBowl.Visibility = Visibility.Collapsed;
                // Without bowls, the box field starts at column 0 and spans both columns of the
                // row.
                Grid.SetColumn(this.dplBox, 0);
                Grid.SetColumnSpan(this.dplBox, 2);
                this.dplBox.Margin = new Thickness(0, 0, 0, 0);

                this.dplBuyPriceBowl.Visibility = Visibility.Collapsed;
                this.dplBuyPriceBowltxt.Visibility = Visibility.Collapsed;
                this.dplSalePriceBowl.Visibility = Visibility.Collapsed;
                this.dplSalePriceBowltxt.Visibility = Visibility.Collapsed;

                if (grd_buy.ColumnDefinitions.Count == 6)
                {
                    // The second RemoveAt sees shifted indexes. Starting from columns 0-5,
                    // RemoveAt(2) leaves 0,1,3,4,5, and RemoveAt(3) then drops original column 4,
                    // leaving 0,1,3,5.
                    grd_buy.ColumnDefinitions.RemoveAt(2);
                    grd_buy.ColumnDefinitions.RemoveAt(3);
                }
                Grid.SetColumn(this.dplBuyPriceBox, 2);
                Grid.SetColumn(this.dplBuyPriceBoxTxt, 3);
                // Widths are reassigned on all four remaining columns so the 35-pixel and star
                // pattern holds, whichever definitions survived the removal.
                this.grd_buy.ColumnDefinitions[0].Width = new GridLength(35, GridUnitType.Pixel);
                this.grd_buy.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
                this.grd_buy.ColumnDefinitions[2].Width = new GridLength(35, GridUnitType.Pixel);
                this.grd_buy.ColumnDefinitions[3].Width = new GridLength(1, GridUnitType.Star);

                if (grd_Sale.ColumnDefinitions.Count == 6)
                {
                    grd_Sale.ColumnDefinitions.RemoveAt(2);
                    grd_Sale.ColumnDefinitions.RemoveAt(3);
                }
                Grid.SetColumn(this.dplSalePriceBox, 2);
                Grid.SetColumn(this.dplSalePriceBoxTxt, 3);
                this.grd_Sale.ColumnDefinitions[0].Width = new GridLength(35, GridUnitType.Pixel);
                this.grd_Sale.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
                this.grd_Sale.ColumnDefinitions[2].Width = new GridLength(35, GridUnitType.Pixel);
                this.grd_Sale.ColumnDefinitions[3].Width = new GridLength(1, GridUnitType.Star);
            }
        }

        #region InitTypeNumber : 숫자 설정
        /// <summary>
        /// Decimal places come from three configuration settings. Prices use the price setting,
        /// weight and volume use the weight setting, and order quantities use the quantity setting.
        /// </summary>
        private void InitTypeNumber()
        {
            txtSalePrice.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum; //소숫점 설정이 가능하도록 설정 값 추가
            txtSalePrice_Display.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum; //소숫점 설정이 가능하도록 설정 값 추가
            txtSalePrice_Box.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum; //소숫점 설정이 가능하도록 설정 값 추가

            txtBuyPrice.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum; //소숫점 설정이 가능하도록 설정 값 추가
            txtBuyPrice_Display.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum; //소숫점 설정이 가능하도록 설정 값 추가
            txtBuyPrice_Box.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum; //소숫점 설정이 가능하도록 설정 값 추가

            txtBasePirce.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum; //소숫점 설정이 가능하도록 설정 값 추가

            txtProd_wt.DecimalPlaces = GVar.ConfigDB.OptWgtDecNum; //소숫점 설정이 가능하도록 설정 값 추가

            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                txtZalletra_prod_volume.DecimalPlaces = GVar.ConfigDB.OptWgtDecNum; //소숫점 설정이 가능하도록 설정 값 추가
                txtZalletra_freeze_price.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum; //소숫점 설정이 가능하도록 설정 값 추가
            }
            // The three percentage boxes start at 100 rather than empty.
            txtSalePrice_Pct.Text = "100";
            txtBuyPrice_Pct.Text = "100";
            txtBasePrice_Pct.Text = "100";


            txtOrderMinQty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
            txtOrderMaxQty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
        }
        #endregion
        #region Window_Closing : 윈도우 닫기 이벤트
        /// <summary>
        /// 윈도우 닫기 이벤트
        /// </summary>        
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // DialogResult stays null or false unless a save set it to true, so the prompt appears
            // only when closing without a save and only when IsCheckYn reports input. Answering No
            // cancels the close and skips the logging and the common closing below.
            if (DialogResult != true && IsCheckYn() == true)
            {
                if (MsgBox.ShowYesNo(Properties.Resources.Str05185, Properties.Resources.Str04011) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }
            DataTable dt;
            // A second snapshot is compared with the one taken at the end of Window_Loaded, with 0
            // and the login office code passed along. Only a non-null, non-empty result is written
            // to the change log.
            dtConfigAfter = GetConfigValueResult();
            dt = J3Main.DbObject.ProductTable.CompareBeforeAfter(dtConfigBefore, dtConfigAfter, 0, GVar.LoginUser.OfficeCode);
            if (dt != null && dt.Rows.Count > 0)
            {
                J3Main.DbObject.ProductTable.WriteUpdatedConfigLog(dt, 0);
            }
            // The common closing routine runs last, after logging, on every close that is not
            // cancelled.
            GMod.WindowClosingCommon(this, m_cfgForm);
        }
        #endregion
        #region Window_PreviewKeyDown : 윈도우 키 다운 이벤트
        /// <summary>
        /// 윈도우 키 다운 이벤트
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            // PreviewKeyDown tunnels from the window before the focused control handles the key,
            // so F2 saves from any field. F2 with Ctrl or Shift falls through, and Handled stops a
            // plain F2 from reaching the control.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
                return;
            }


        }
        #endregion
        #region Window_ContentRendered : 화면 출현 완료시 이벤트
        /// <summary>
        /// 화면 출현 완료시 이벤트
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The edit-authority check waits until the content is rendered. Failing it closes the
            // window, which still runs Window_Closing.
            if (GVar.Auth.CheckAuth("ProductManageUC", AuthorityType.EDIT, false, true, true) == false)
            {
                this.Close();
                return;
            }
            // 본사에서만 가능
            if (GVar.ConfigDB.AddonHanForYu)
            {
                // 대화상자 출력
                if (GVar.LoginUser.OfficeCode != 1)
                {
                    // Under HanForYu, only office code 1 may continue. Every other office gets a
                    // message box and the window closes.
                    System.Windows.MessageBox.Show("상품등록/수정은 본사에서만 가능합니다.", "확인");
                    this.Close();
                    return;
                }
            }

        }
        #endregion
        #region btnClose_Click : 닫기 버튼 클릭
        /// <summary>
        /// 닫기 버튼
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Window_Closing() 에서 처리
        }
        #endregion
        #region InitSpread : 스프레드 초기화
        /// <summary>
        /// 스프레드 초기화
        /// </summary>
        private void InitSpread()
        {
            // All three detail grids share the one grid config loaded in the constructor.
            dataGrid_Cust.SetMjStyle(m_cfgGrid, this);
            dataGrid_Load.SetMjStyle(m_cfgGrid, this);
            dataGrid_Optimum.SetMjStyle(m_cfgGrid, this);

            dataGrid_Optimum.SetColumnTypeNumber("min_optimum_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid_Optimum.SetColumnTypeNumber("max_optimum_qty", GVar.ConfigDB.OptQtyDecNum);
            // The barcode checkbox captions are relabelled only when box use is on.
            if (GVar.IsBoxUse == true)
            {
                CheckBox[] arrChk = { chk_SPce_bcode1, chk_SPce_bcode2, chk_SPce_bcode3, chk_SPce_bcode4, chk_SPce_bcode5, chk_SPce_bcode6 };
                int cntChkPce = 1;
                int cntChkBox = 1;
                int cntChkBowl = 1;
                for (int i = 0; i < 6; i++)
                {
                    // Each barcode slot reads its type from configuration with default i/3, so
                    // slots 1-3 default to 0 and slots 4-6 to 1. Separate counters number the
                    // captions within each type: types 0,0,1,0,1,1 give 낱개바코드1, 낱개바코드2, 박스바코드1,
                    // 낱개바코드3, 박스바코드2, 박스바코드3. A type outside 0-2 leaves the caption as it was.
                    if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드" + (i + 1).ToString() + "타입", ((i / 3)).ToString())) == 0)
                    {
                        arrChk[i].Content = "낱개바코드" + cntChkPce;
                        cntChkPce++;
                    }
                    else if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드" + (i + 1).ToString() + "타입", ((i / 3)).ToString())) == 1)
                    {
                        arrChk[i].Content = "박스바코드" + cntChkBox;
                        cntChkBox++;
                    }
                    else if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드" + (i + 1).ToString() + "타입", ((i / 3)).ToString())) == 2)
                    {
                        arrChk[i].Content = "볼바코드" + cntChkBowl;
                        cntChkBowl++;
                    }
                }
            }
        }
        #endregion  
    }
}

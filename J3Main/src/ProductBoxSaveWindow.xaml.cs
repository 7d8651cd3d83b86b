using DevExpress.Utils;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// ProductBoxSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductBoxSaveWindow : Window
    {
        /// <summary>
        /// Six-character input cap shared by the two primary code boxes, txtBoruCode and
        /// txtBoxCode, and applied in Window_Loaded.
        /// </summary>
        private const int CODE_MAX_LENGTH = 6;
        /// <summary>
        /// Input cap for the two code1 boxes; when code1 is left empty with auto-numbering on,
        /// GetNextCode1_* fills it from GetNewCode.
        /// </summary>
        private const int CODE1_MAX_LENGTH = 6;
        /// <summary>
        /// Input cap for the first piece-barcode box on each side; the second and third barcode
        /// boxes get no cap here.
        /// </summary>
        private const int BARCODE_MAX_LENGTH = 50;
        /// <summary>
        /// Each side has its own ProductTable helper, so the LastInvalidErrCode,
        /// LastInvalidErrMessage and LastInvalidErrField left by IsValidInput on one side do not
        /// overwrite the other side's.
        /// </summary>
        private J3Main.DbObject.ProductTable m_dbObject_ProductBoru = null;
        private J3Main.DbObject.ProductTable m_dbObject_ProductBox = null;
        /// <summary>
        /// Single-row tables that hold the Boru and Box records; row 0 is filled into the controls
        /// by RefreshData_* and written back by AssignData_*. They stay null until LoadDataTable_*
        /// runs.
        /// </summary>
        public DataTable m_dtTable_ProductBoru = null;
        public DataTable m_dtTable_ProductBox = null;
        /// <summary>
        /// Per-user settings store for this window, keyed by the type name; checkbox states are
        /// saved and read as the strings produced by bool.ToString(), "True" or "False".
        /// </summary>
        private IConfigManager m_cfgForm = null;
        /// <summary>
        /// Per-side mode: ADDNEW until Window_Loaded finds a non-empty code in the loaded row, then
        /// EDIT. Only ADDNEW lets AssignData write the code column and lets the save and code-auto
        /// checkboxes toggle anything.
        /// </summary>
        private SaveMode m_saveMode_Boru = SaveMode.ADDNEW;
        private SaveMode m_saveMode_Box = SaveMode.ADDNEW;
        /// <summary>
        /// Per-unit prices set by the opener. They seed buyprice and saleprice on a freshly built
        /// row, and the auto-calculation multiplies them by the quantity; for example, m_dSalePrice
        /// 1,500 with a quantity of 10 gives a sale price of "15,000".
        /// </summary>
        public double m_dBuyPrice = 0;
        public double m_dSalePrice = 0;
        // 데이터 변경 유무 확인하여 저장 여부 결정한다.
        private Boolean SaveChangeYn = false;

        // 신규, 수정 유무. 부모창에서 넘어옴
        public SaveMode m_saveMode = SaveMode.ADDNEW;
        // 평단/재고 자동계산 관련
        private bool m_bAllalorOptionYn = false;
        /// <summary>
        /// From the "신박스단가자동계산여부" setting. When true, the four auto-price checkboxes are taken from
        /// the row's boru_/box_ saleauto and buyauto columns and written back on save, and price
        /// boxes with auto on are disabled. When false, the checkboxes come from the form settings.
        /// </summary>
        private bool m_bBoxAutoCalYn = false;

        /// <summary>
        /// 상품코드
        /// 신규등록 시 부모창에서 "" 문자열로 넘긴다.
        /// </summary>
        public String Code { get; set; }
        /// <summary>
        /// 복사등록 시 복사한 원본의 상품코드
        /// </summary>
        public String CopyCode { get; set; }

        private J3Main.DbObject.ProductLoadTable m_dbObject_Product_Load = null;
        /// <summary>
        /// Load-place table built by LoadPplaceTable for new records. If it already holds rows, the
        /// second call reuses the same instance, so for two new sides both grids can end up bound
        /// to one DataTable. The _Bowl and _Box fields hold the table that each grid is actually
        /// bound to.
        /// </summary>
        public DataTable m_dtTable_Product_Loadplace = null;
        public DataTable m_dtTable_Product_Loadplace_Bowl = null;
        public DataTable m_dtTable_Product_Loadplace_Box = null;

        // 초기 조회 후 적재위치 변경이 일어났는지 체크
        public bool m_bLoadTouch = false;
        // Set while the buy-price boxes are written from code, so their change handlers stay quiet.
        private bool m_bBuyPriceSync = false;
        #region 박스관련
        // 박스단가 자동계산에 필요한 변수
        public DataTable dtBeforeBoru = null;
        /// <summary>
        /// Snapshots of the two tables, taken on the first save attempt after the auto flags are
        /// set but before user input is assigned; retries do not replace them because of the null
        /// check.
        /// </summary>
        public DataTable dtBeforeBox = null;
        #endregion

        #region Function
        /// <summary>
        /// Constructor
        /// </summary>
        public ProductBoxSaveWindow()
        {
            // Must run before any field touches a named control, since those fields are created by
            // InitializeComponent.
            InitializeComponent();

            // Both helpers use the global database connection; they differ only in the validation
            // state each one keeps.
            m_dbObject_ProductBoru = new J3Main.DbObject.ProductTable(GVar.Db);
            m_dbObject_ProductBox = new J3Main.DbObject.ProductTable(GVar.Db);
            // The settings key is the runtime type name, so checkbox settings persist per window
            // type and per user.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // Default code "-1": it parses as a number, so if the opener never sets Code, the load
            // subqueries look up product -1 instead of failing the parse and closing the window.
            Code = "-1";
            SaveChangeYn = false;
            this.m_bLoadTouch = false;
        }

        /// <summary>
        /// Form 로딩 이벤트 함수
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The shared loading routine can reject the window; it is then closed before any data
            // is loaded.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            // 평단/재고 자동계산 관련
            m_bBoxAutoCalYn = Boolean.Parse(GVar.ConfigDB.GetValue("신박스단가자동계산여부", "False"));
            // Read before the loads below, because LoadDataTable_* use it to decide whether the
            // option columns join the query.
            m_bAllalorOptionYn = GVar.ConfigDB.AddonAllalor;
            #region Boru 세팅
            // 단위 설정
            FillComboBoxUtil.Fill(
                cmbBoruUnit,
                ProductTable.GetFillComboBoxDataUnit(),
                FillComboBoxUtil.TopItemType.NONE, null);

            // 입력글자수 제한
            txtBoruCode.MaxLength = CODE_MAX_LENGTH;
            // The other text limits (30 for code2, 100 for name and norm) are fixed here rather
            // than taken from constants.
            txtBoruCode1.MaxLength = CODE1_MAX_LENGTH;
            txtBoruPce_bcode1.MaxLength = BARCODE_MAX_LENGTH;
            txtBoruCode2.MaxLength = 30;
            txtBoruName.MaxLength = 100;
            txtBoruNorm.MaxLength = 100;

            // 상품코드(시스템관리)-> 상품코드 직접입력 사용 
            // xml 혹은 db 에 체크되어 있다면 상품코드2 입력가능하게 한다.

            if (bool.Parse(GVar.ConfigDB.GetValue("상품코드수정허용", "False")))
            {
                // The code1 auto checkbox only appears when the system setting allows editing
                // product codes; otherwise code1 cannot be typed at all.
                this.chkBoruCode1Auto.Visibility = Visibility.Visible;
                if (m_cfgForm.GetValue("chkBoruCode1Auto", true.ToString()) == false.ToString())
                {
                    this.chkBoruCode1Auto.IsChecked = false;
                }
                else
                {
                    this.chkBoruCode1Auto.IsChecked = true;
                }
                this.chkBoruCode1Auto.IsChecked = true;
                // code1 is typeable only while its auto checkbox is unchecked; this rule is
                // applied again after EnabledAllControls, which would otherwise enable the box.
                this.txtBoruCode1.IsEnabled = !this.chkBoruCode1Auto.IsChecked.GetValueOrDefault();
            }
            else
            {
                // Without the code-edit setting, code1 stays disabled, so its value can come only
                // from the loaded row or from GetNextCode1_Boru.
                this.txtBoruCode1.IsEnabled = false;
            }

            // 상품바코드 건너뛰기 체크
            if (m_cfgForm.GetValue("chkBoruBCodeSkip", false.ToString()) == false.ToString())
            {
                // The skip flag only changes the tab order of the first piece-barcode box (see
                // chkBoruBCodeSkip_Click); it does not change what gets saved.
                this.chkBoruBCodeSkip.IsChecked = false;
            }
            else
            {
                this.chkBoruBCodeSkip.IsChecked = true;
            }

            // 상품바코드 자동생성 체크
            if (m_cfgForm.GetValue("chkBoruBcodeAuto", false.ToString()) == false.ToString())
            {
                this.chkBoruBcodeAuto.IsChecked = false;
                this.chkBoruBCodeSkip.IsEnabled = true;
            }
            else
            {
                this.chkBoruBcodeAuto.IsChecked = true;
                this.chkBoruBCodeSkip.IsEnabled = false;
            }
            // The barcode box is editable only when auto-generation is off, matching the rule
            // enforced later in chkBoruBcodeAuto_Click.
            this.txtBoruPce_bcode1.IsEnabled = !this.chkBoruBcodeAuto.IsChecked.GetValueOrDefault();

            // 상품바코드 체크디지트 사용여부
            if (m_cfgForm.GetValue("chkBoruBCodeChkDGT", false.ToString()) == false.ToString())
            {
                // The check-digit flag is only copied into the row's bacodedgt column by
                // GetNextBcode_Boru at save time.
                this.chkBoruBCodeChkDGT.IsChecked = false;
            }
            else
            {
                this.chkBoruBCodeChkDGT.IsChecked = true;
            }

            if (m_cfgForm.GetValue("chkBoruBCodeSkip", false.ToString()) == false.ToString())
            {
                this.chkBoruBCodeSkip.IsChecked = false;
            }
            else
            {
                this.chkBoruBCodeSkip.IsChecked = true;
            }

            // 박스 단가 자동계산; 자동계산 옵션이 없을 경우 설정파일에서 불러옴
            if (!m_bBoxAutoCalYn)
            {
                // 판매가 자동계산 
                if (m_cfgForm.GetValue("chkBoruSaleAuto", true.ToString()) == false.ToString())
                {
                    // This block loads the four auto-price checkboxes from settings only when the
                    // config-driven auto calculation is off; when it is on, RefreshData_*
                    // overwrite them from the row.
                    this.chkBoruSaleAuto.IsChecked = false;
                }
                else
                {
                    this.chkBoruSaleAuto.IsChecked = true;
                }

                // 매입가 자동계산 
                if (m_cfgForm.GetValue("chkBoruBuyAuto", true.ToString()) == false.ToString())
                {
                    // A missing setting defaults to "True", so buy-price auto-calculation starts
                    // on for a new user.
                    this.chkBoruBuyAuto.IsChecked = false;
                }
                else
                {
                    this.chkBoruBuyAuto.IsChecked = true;
                }

                // 판매가 자동계산 
                if (m_cfgForm.GetValue("chkBoxSaleAuto", true.ToString()) == false.ToString())
                {
                    // The Box sale and buy flags are loaded here and again in the Box section,
                    // which reads them whatever m_bBoxAutoCalYn is.
                    this.chkBoxSaleAuto.IsChecked = false;
                }
                else
                {
                    this.chkBoxSaleAuto.IsChecked = true;
                }

                // 매입가 자동계산 
                if (m_cfgForm.GetValue("chkBoxBuyAuto", true.ToString()) == false.ToString())
                {
                    this.chkBoxBuyAuto.IsChecked = false;
                }
                else
                {
                    this.chkBoxBuyAuto.IsChecked = true;
                }
            }


            // 매입가보기 체크 
            if (!GVar.Auth.IsShowBuyPrice)
            {
                // Users without permission to view buy prices never see the hide toggle;
                // SetShowBuyPrice then forces the hidden view for them.
                chkHidePrice.Visibility = Visibility.Collapsed;
            }

            // Price decimal places must be set before RefreshData_* put values into the price
            // boxes.
            InitTypeNumber();

            #endregion // 낱개, 묶음,박스 체크박스 로드

            #region Box 세팅
            // The Box section repeats the Boru setup against the Box controls and the same
            // settings keys with Box in their names.
            FillComboBoxUtil.Fill(
                this.cmbBoxUnit,
                ProductTable.GetFillComboBoxDataUnit(),
                FillComboBoxUtil.TopItemType.NONE, null);

            txtBoxCode.MaxLength = CODE_MAX_LENGTH;
            txtBoxCode1.MaxLength = CODE1_MAX_LENGTH;
            txtBoxPce_bcode1.MaxLength = BARCODE_MAX_LENGTH;
            txtBoxCode2.MaxLength = 30;
            txtBoxName.MaxLength = 100;
            txtBoxNorm.MaxLength = 100;

            // 상품바코드(시스템관리)-> 상품바코드 직접입력 사용 
            // xml 혹은 db 에 체크되어 있다면 상품코드2 입력가능하게 한다.
            if (bool.Parse(GVar.ConfigDB.GetValue("상품코드수정허용", "False")))
            {
                // Same rule as the Boru side: the Box code1 auto checkbox is only visible when the
                // code-edit setting allows it.
                this.chkBoxCode1Auto.Visibility = Visibility.Visible;
                if (m_cfgForm.GetValue("chkBoxCode1Auto", true.ToString()) == false.ToString())
                {
                    this.chkBoxCode1Auto.IsChecked = false;
                }
                else
                {
                    this.chkBoxCode1Auto.IsChecked = true;
                }
                this.chkBoxCode1Auto.IsChecked = true;
                // code1 is typeable only when its auto checkbox is unchecked.
                this.txtBoxCode1.IsEnabled = !this.chkBoxCode1Auto.IsChecked.GetValueOrDefault();
            }
            else
            {
                this.txtBoxCode1.IsEnabled = false;
            }

            // 상품바코드 건너뛰기 체크
            if (m_cfgForm.GetValue("chkBoxBCodeSkip", false.ToString()) == false.ToString())
            {
                this.chkBoxBCodeSkip.IsChecked = false;
            }
            else
            {
                this.chkBoxBCodeSkip.IsChecked = true;
            }

            // 상품바코드 자동생성 체크
            if (m_cfgForm.GetValue("chkBoxBcodeAuto", false.ToString()) == false.ToString())
            {
                // Barcode auto-generation off leaves the skip checkbox free; on, it locks skip.
                this.chkBoxBcodeAuto.IsChecked = false;
                this.chkBoxBCodeSkip.IsEnabled = true;
            }
            else
            {
                this.chkBoxBcodeAuto.IsChecked = true;
                this.chkBoxBCodeSkip.IsEnabled = false;
            }
            // The first Box piece-barcode box is editable only when auto-generation is off.
            this.txtBoxPce_bcode1.IsEnabled = !this.chkBoxBcodeAuto.IsChecked.GetValueOrDefault();

            // 상품바코드 체크디지트 사용여부
            if (m_cfgForm.GetValue("chkBoxBCodeChkDGT", false.ToString()) == false.ToString())
            {
                this.chkBoxBCodeChkDGT.IsChecked = false;
            }
            else
            {
                this.chkBoxBCodeChkDGT.IsChecked = true;
            }

            if (m_cfgForm.GetValue("chkBoxBCodeSkip", false.ToString()) == false.ToString())
            {
                this.chkBoxBCodeSkip.IsChecked = false;
            }
            else
            {
                this.chkBoxBCodeSkip.IsChecked = true;
            }

            // 판매가 자동계산 
            if (m_cfgForm.GetValue("chkBoxSaleAuto", true.ToString()) == false.ToString())
            {
                // Unlike the Boru flags, the Box sale flag is loaded from settings here without
                // the m_bBoxAutoCalYn condition.
                this.chkBoxSaleAuto.IsChecked = false;
            }
            else
            {
                this.chkBoxSaleAuto.IsChecked = true;
            }

            // 매입가 자동계산 
            if (m_cfgForm.GetValue("chkBoxBuyAuto", true.ToString()) == false.ToString())
            {
                this.chkBoxBuyAuto.IsChecked = false;
            }
            else
            {
                this.chkBoxBuyAuto.IsChecked = true;
            }

            #endregion // 낱개, 묶음, 박스 체크박스 로드

            #region Product_Loadplace 세팅
            // True when a side's record already exists; after the controls are filled it triggers
            // a recalculation of auto prices (when enabled) for that side. It is reset before the
            // Box side is processed.
            bool bLoadPlaceOnlyBox = false;
            // 적재위치 불러오기 체크
            if (m_cfgForm.GetValue("chkBoruLoadPlaceAuto", true.ToString()) == false.ToString())
            {
                // The settings keys "chkBoruLoadPlaceAuto" and "chkBoxLoadPlaceAuto" differ from
                // the checkbox names; the click handlers at the end of the class write the same
                // keys.
                this.chkBoruLoadplace.IsChecked = false;
            }
            else
            {
                this.chkBoruLoadplace.IsChecked = true;
            }

            if (m_cfgForm.GetValue("chkBoxLoadPlaceAuto", true.ToString()) == false.ToString())
            {
                this.chkBoxLoadplace.IsChecked = false;
            }
            else
            {
                this.chkBoxLoadplace.IsChecked = true;
            }
            #endregion

            #region Load2bowlproduct
            //▶▶▶▶▶▶▶▶  상품테이블 데이터 로드   ◀◀◀◀◀◀◀◀
            if (!LoadDataTable_Boru(Code)) { Close(); return; }

            // No rows means the product has no linked Boru record (or Code is "-1"), so a new
            // record is started from defaults.
            if (m_dtTable_ProductBoru.Rows.Count < 1)
            {
                // GetNewRow must add the row that Rows[0] refers to in the lines that follow.
                m_dbObject_ProductBoru.GetNewRow(m_dtTable_ProductBoru);
                m_dtTable_ProductBoru.Rows[0]["ocode"] = GVar.LoginUser.OfficeCode;
                // A new Boru record starts with quantity 1, so auto prices initially equal the
                // per-unit prices.
                m_dtTable_ProductBoru.Rows[0]["boru_qty"] = 1;
                m_dtTable_ProductBoru.Rows[0]["buyprice"] = m_dBuyPrice;
                m_dtTable_ProductBoru.Rows[0]["saleprice"] = m_dSalePrice;

                // 신규 상품일 때 계정코드 임시저장
                m_dtTable_ProductBoru.Rows[0]["acnt_code_sale"] = "40100";
                // Default sale and buy account codes, filled in only for a new record.
                m_dtTable_ProductBoru.Rows[0]["acnt_code_buy"] = "14600";

                // New-record path: it fills the grid from the opened product's load places (or
                // from blank rows when the load-place checkbox is off) and sets m_bLoadTouch.
                LoadPplaceTable(true);
                // Accepting here turns the defaults into the row's original values instead of
                // pending edits, so they are not reported as changes of their own.
                m_dtTable_ProductBoru.Rows[0].AcceptChanges();
            }
            else
            {
                // Existing-record path: the load-place grid is filled from the Boru record's own
                // code instead of the opened product's code.
                bLoadPlaceOnlyBox = true;
                LoadPplaceTable_Bowl();
            }

            #region 저장버튼 컨트롤
            // 저장버튼 활성화
            if (m_dtTable_ProductBoru.Rows[0]["code"].ToString() == string.Empty)
            {
                // A row with no code is new: saving this side stays off until the user ticks
                // chkSaveBoruYn.
                m_saveMode_Boru = SaveMode.ADDNEW;
                this.chkSaveBoruYn.IsChecked = false;
            }
            else
            {
                // An existing record is always saved: the auto-number and save checkboxes are
                // hidden, and saving is forced on.
                m_saveMode_Boru = SaveMode.EDIT;
                this.chkBoruCodeAuto.Visibility = Visibility.Collapsed;
                this.chkSaveBoruYn.Visibility = Visibility.Collapsed;
                this.chkSaveBoruYn.IsChecked = true;
            }
            if (this.chkSaveBoruYn.IsChecked.GetValueOrDefault() == true)
            {
                // Enables the whole Boru group, then restores the code1 and barcode rules that
                // EnabledAllControls overrides.
                ControlsUtil.EnabledAllControls(this.grd1, true);
                this.txtBoruCode1.IsEnabled = !this.chkBoruCode1Auto.IsChecked.GetValueOrDefault();
                this.txtBoruPce_bcode1.IsEnabled = !this.chkBoruBcodeAuto.IsChecked.GetValueOrDefault();
            }
            else
            {
                ControlsUtil.EnabledAllControls(this.grd1, false);
                // The load-place grid is disabled separately, which suggests EnabledAllControls
                // does not reach it.
                this.dataGrid_Load_Bowl.IsEnabled = false;
            }
            #endregion

            //▶▶▶▶▶▶▶▶  화면에 테이블 데이터 출력   ◀◀◀◀◀◀◀◀      
            if (!RefreshData_Boru()) { Close(); return; }

            //박스단가자동 계산시
            if (bLoadPlaceOnlyBox && m_bBoxAutoCalYn)
            {
                // Runs only for an existing record when config auto calculation is on; it runs
                // after RefreshData_Boru so the quantity box already holds the loaded value.
                BoruAutoCal();
            }

            #endregion

            #region Load2boxproduct
            // Reset so the Box side decides on its own whether it is an existing record.
            bLoadPlaceOnlyBox = false;
            //▶▶▶▶▶▶▶▶  상품테이블 데이터 로드   ◀◀◀◀◀◀◀◀
            if (!LoadDataTable_Box(Code)) { Close(); return; }

            // Same fallback as the Boru side: no linked Box record means a new row with defaults,
            // box_qty 1.
            if (m_dtTable_ProductBox.Rows.Count < 1)
            {
                m_dbObject_ProductBox.GetNewRow(m_dtTable_ProductBox);
                m_dtTable_ProductBox.Rows[0]["ocode"] = GVar.LoginUser.OfficeCode;
                m_dtTable_ProductBox.Rows[0]["box_qty"] = 1;
                m_dtTable_ProductBox.Rows[0]["buyprice"] = m_dBuyPrice;
                m_dtTable_ProductBox.Rows[0]["saleprice"] = m_dSalePrice;

                // 신규 상품일 때 계정코드 임시저장
                m_dtTable_ProductBox.Rows[0]["acnt_code_sale"] = "40100";
                // Default account codes for a new Box record.
                m_dtTable_ProductBox.Rows[0]["acnt_code_buy"] = "14600";

                LoadPplaceTable(false);
                // Commits the defaults as the original values of the new Box row.
                m_dtTable_ProductBox.Rows[0].AcceptChanges();
            }
            else
            {
                bLoadPlaceOnlyBox = true;
                LoadPplaceTable_Box();
            }

            #region 저장버튼 컨트롤
            // 저장버튼 활성화
            if (m_dtTable_ProductBox.Rows[0]["code"].ToString() == string.Empty)
            {
                // New Box record: saving starts off and is enabled by chkSaveBoxYn.
                m_saveMode_Box = SaveMode.ADDNEW;
                this.chkSaveBoxYn.IsChecked = false;
            }
            else
            {
                // Existing Box record: saving is forced on and the checkboxes are hidden.
                m_saveMode_Box = SaveMode.EDIT;
                this.chkBoxCodeAuto.Visibility = Visibility.Collapsed;
                this.chkSaveBoxYn.Visibility = Visibility.Collapsed;
                this.chkSaveBoxYn.IsChecked = true;
            }
            if (this.chkSaveBoxYn.IsChecked.GetValueOrDefault() == true)
            {
                ControlsUtil.EnabledAllControls(this.grd2, true);
                this.txtBoxCode1.IsEnabled = !this.chkBoxCode1Auto.IsChecked.GetValueOrDefault();
                this.txtBoxPce_bcode1.IsEnabled = !this.chkBoxBcodeAuto.IsChecked.GetValueOrDefault();
            }
            else
            {
                // Disabling the Box group also disables its load-place grid explicitly.
                ControlsUtil.EnabledAllControls(this.grd2, false);
                this.dataGrid_Load_Box.IsEnabled = false;
            }
            #endregion

            //▶▶▶▶▶▶▶▶  화면에 테이블 데이터 출력   ◀◀◀◀◀◀◀◀      
            if (!RefreshData_Box()) { Close(); return; }

            //박스단가자동 계산시
            if (bLoadPlaceOnlyBox && m_bBoxAutoCalYn)
            {
                // Recalculates Box auto prices for an existing record after its quantity is shown.
                BoxAutoCal();
            }

            #endregion
            // Initial focus goes to the Boru name box, even when the Boru side is disabled.
            txtBoruName.Focus();

            // 평단/재고 자동계산 관련
            if (m_bBoxAutoCalYn)
            {
                // Applies the price-box enabling rules for the auto checkboxes that RefreshData_*
                // just loaded from the rows.
                SetPriceEnabel();
            }
        }

        /// <summary>
        /// All four price boxes use the decimal places from the shared database config, so the two
        /// sides always show prices the same way.
        /// </summary>
        private void InitTypeNumber()
        {
            txtBoruSalePrice.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtBoruBuyPrice.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtBoxSalePrice.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtBoxBuyPrice.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
        }
        /// <summary>
        /// Form 닫기 이벤트 함수
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Shared closing routine that receives the settings store written by the click
            // handlers.
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// Form KeyDown 이벤트 함수
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 without modifiers acts as the save button; PreviewKeyDown catches it from any
            // focused control, and Handled stops it from reaching that control.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Form ContentRendered 이벤트 함수
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Permission is checked after the content is rendered. EDIT mode needs EDIT authority;
            // ADDNEW, COPY and any other mode need INPUT authority; failing either closes the
            // window.
            if (m_saveMode == SaveMode.EDIT) // 수정
            {
                if (!GVar.Auth.CheckAuth("ProductManageUC", AuthorityType.EDIT, false, true, true))
                {
                    Close(); return;
                }
            }
            else if (!GVar.Auth.CheckAuth("ProductManageUC", AuthorityType.INPUT, false, true, true)) //입력 
            {
                Close(); return;
            }
            // With this add-on, only office code 1 may register or edit products; other offices
            // get a message and the window closes.
            if (GVar.ConfigDB.AddonHanForYu)
            {
                if (GVar.LoginUser.OfficeCode != 1)
                {
                    MessageBox.Show("상품등록/수정은 본사에서만 가능합니다.","확인");
                    Close(); return;
                }
            }
            // Applies the show/hide buy-price layout once permissions have passed.
            SetShowBuyPrice();
         
        }


        /// <summary>
        /// Close
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 테이블 어뎁터와 데이타셋으로 상품 정보를 가져온다.
        /// </summary>
        /// <param name="_code"></param>
        /// <returns></returns>
        public bool LoadDataTable_Boru(string _code)
        {
            // Loop counter used only for the extra barcode columns.
            int i = 0;
            // Loads only once: if the table is already set, the method returns true without
            // querying again.
            if (m_dtTable_ProductBoru == null)
            {
                long nCode;
                // A non-numeric code makes the load fail, and Window_Loaded then closes the
                // window.
                if (!long.TryParse(_code, out nCode)) { return false; }

                string strQuery = "select";

                // Master columns come from product_m (alias a), office-specific price columns from
                // product_d (alias b), and updater, creator, sales-rep and supplier names from the
                // joins.
                strQuery += " a.code, a.code1, a.code2, a.prod_cate_code, a.prod_cate_code2,";
                strQuery += " a.prod_cate_code3, a.name, a.norm, a.pce_bcode1, a.pce_bcode2,";
                strQuery += " a.pce_bcode3, a.box_bcode1, a.box_bcode2, a.box_bcode3, a.tax_yn,";
                strQuery += " a.packqty, a.unit, a.stock_mng_yn, a.set_yn, a.hidden, a.remarks,";
                strQuery += " a.cust_buy_code, a.pic1, a.pic2, a.pic3, a.pic4, a.pic5, a.pic6,";
                strQuery += " a.pic1_add, a.pic2_add, a.pic3_add, a.pic4_add, a.pic5_add, a.pic6_add,";
                strQuery += " a.color_code, a.color_name, a.maker_code, a.maker_name, a.prod_wt,";
                strQuery += " a.eord_hidden, a.eord_stop_yn, a.eord_stop_reason, a.user_define1,";
                strQuery += " a.user_define2, a.user_define3, a.user_define4, a.user_define5, a.user_define6, a.user_define7,";
                strQuery += " a.user_define8, a.user_define9, a.user_define10, a.boru_code, a.boru_qty, a.box_code, a.box_qty, a.boru_x_box_yn, a.pos_main_yn,";
                strQuery += " b.pcode, b.ocode, b.buyprice, b.saleprice, b.baseprice, ";
                strQuery += " b.sale_charge_code, ";
                strQuery += " b.pointrate, b.cust_buy_code_d, b.data_updated, b.data_updater, ";
                strQuery += " c.name AS data_updater_name, d.name AS data_creator_name, f.comp_name as cust_buy_name, e.name as sale_charge_name, ";
                // Constant zero columns that reserve the autocode, autobacode and bacodedgt slots
                // in the row; GetNextCode1_Boru and GetNextBcode_Boru set them to 1 when
                // auto-numbering or check digits apply.
                strQuery += " 0 as autocode, 0 as autobacode, 0 as bacodedgt";
                strQuery += " ,b.acnt_code_sale, b.acnt_code_buy, b.acnt_tax_non ";
                // Optional columns depend on add-on flags, so any code reading slinkercode,
                // prod_type and the other optional columns must test the same flags, or the column
                // will be missing from the DataTable.
                if (GVar.ConfigDB.AddonShopLinker)
                {
                    strQuery += " , a.slinkercode, a.code1 as code1_back, a.slinkercode as slinkercode_back";
                }
                if (GVar.ConfigDB.AddonJejoPro)
                {
                    strQuery += " , a.prod_type";
                }

                // Adds buyprice_sg only when the license flag and the helper check are both true.
                if (GVar.License.bWelrarioAgencyYn && J3Main.BaseClasses.ModValsaLin_Function.GetValsaLinProdBuyYn())
                {
                    strQuery += " , b.buyprice_sg";
                }

                // 추가 옵션 필드
                if (m_bAllalorOptionYn)
                {
                    strQuery += " , a.goods_kr, a.goods_eng, a.goods_color, a.goods_size, a.goods_origin, a.goods_cbm";
                    strQuery += " , b.goods_buyprice, a.goods_zerostock, a.goods_volume, a.goods_cbm_s, a.goods_hscode, a.goods_stype";
                    strQuery += " , a.goods_saletype";

                    strQuery += " , a.ver_name, a.growth_rate, a.moqqty, a.product_period_mt";

                    strQuery += " , a.pinking_except";
                    strQuery += " , a.ordersum_except";
                    strQuery += " , a.cafe24_code2_allalor";
                    strQuery += " , a.ccc_except";
                    strQuery += " , a.goods_ratio";
                }

                if (GVar.ConfigDB.AddonSollazo)
                {
                    strQuery += " , a.extranum1, a.extranum2";
                }

                if (GVar.ConfigDB.AddonMelsavia)
                {
                    strQuery += " , a.nopicking, a.pce_bcode3_qty, a.package_code";
                }

                if (GVar.ConfigDB.AddonZalletra563Yn)
                {
                    strQuery += " , a.nosearch_pos";
                    strQuery += " , a.zalletra_del_type, a.zalletra_prod_volume, a.zalletra_freeze_type, a.zalletra_freeze_price, a.zalletra_pack_price";
                    strQuery += " , a.zalletra_qty_base, a.zalletra_qty_price";
                }
                if (GVar.ConfigDB.AddonGodo5)
                {
                    strQuery += " , a.godo5_code, a.godo5_code as godo5_code_back";
                }

                // 단가 자동계산 체크 여부
                strQuery += " , a.boru_saleauto, a.boru_buyauto, a.box_saleauto, a.box_buyauto";

                // 세트단가 사용
                if(GVar.ConfigDB.AddonProductSet || GVar.ConfigDB.AddonMarsaYn)
                {
                    strQuery += " , a.set_saleauto, a.set_buyauto";
                }

                if (GVar.ConfigDB.AddonJejoPro)
                {
                    strQuery += " , b.makeprice";
                }

                if (GVar.ConfigDB.AddonCp2201Yn)
                {
                    strQuery += " , a.jalvinix_lot";
                }

                if (GVar.ConfigDB.AddonBritetiaCST)
                {
                    strQuery += " , a.cst_mix, a.cst_mix_color, a.cst_min_safe_qty, a.cst_max_safe_qty";
                    strQuery += " , a.cst_angle_norm, a.cst_angle_qty, a.cst_angle_per_qty, a.cst_produce_yn, a.cst_cutting_yn, a.cst_oneshot_yn";
                    strQuery += " , a.cst_pack_qty, a.cst_pack_box_qty";
                    strQuery += " , a.cst_cycle_time, a.cst_cycle_rate";
                    strQuery += " , a.cst_dipping_length, a.cst_thickness, a.cst_cutting_length, a.cst_standard_weight";
                    strQuery += " , a.cst_qpp, a.cst_preheat_t, a.cst_preheat_c, a.cst_dipping_t";
                    strQuery += " , a.cst_dipping_c, a.cst_dipping_s, a.cst_dry_t, a.cst_dry_c";
                    strQuery += " , a.cst_cool_t, a.cst_cool_c, a.cst_release_t, a.cst_release_c, a.cst_release_r";
                    strQuery += " , a.cst_division_qty";
                    strQuery += " , a.cst_safe_update";

                }

                if (GVar.ConfigDB.AddonExpriation)
                {
                    strQuery += " , a.expriation_yn, a.expriation_type, a.expriation_day";
                }

                if (GVar.ConfigDB.AddonLotManage)
                {
                    strQuery += " , a.mj_lot_yn";
                }

                // 의료기기 라이선스 사용시
                if (GVar.ConfigDB.AddonRenlevik)
                {
                    strQuery += ", a.udi_di, a.meddevitemseq, a.seq, a.udidiseq, a.entpname, a.cobtypename, a.itemname, a.typename, a.brandname, a.permitno, a.meaclassno, a.grade, a.uselotno, a.useitemseq, a.usemanufym, a.usetimelimit, a.packquantity, a.usersterilizationyn, a.kityn";
                    strQuery += ", rcpersalarycode";
                    strQuery += ", a.beforeadtstadd, a.beforemxcprc, a.adtstadd, a.mxcprc";
                }

                if (GVar.ConfigDB.AddonGarmelin)
                {
                    strQuery += ", a.custpricerate";
                }

                // 추가 바코드 필드
                if (GVar.ConfigDB.AddonAllalor)
                {
                    // Runs for i = 4 through 20, which is 17 passes of 3 columns each (pce_bcode4,
                    // box_bcode4, bowl_bcode4 up to the 20 versions), 51 extra barcode columns in
                    // all.
                    for (i = 4; i < 21; i++)
                    {
                        strQuery += " , a.pce_bcode" + i.ToString();
                        strQuery += " , a.box_bcode" + i.ToString();
                        strQuery += " , a.bowl_bcode" + i.ToString();
                    }
                }
                // 플레이오토
                if (GVar.ConfigDB.AddonPlayAuto)
                {
                    strQuery += ", a.pt_pmcode, a.pt_pdcode";
                }

                //웹링크
                if (GVar.ConfigDB.AddonWeblink)
                {
                    strQuery += " , a.fish_use_yn";
                }

                // These two online-order columns are always selected on the Boru side; the Box
                // query does not include them.
                strQuery += ", a.eord_Infinite_stock";

                strQuery += ", a.eord_is_box_only_ord";

                if (GVar.ConfigDB.AddonLebj6307)
                {
                    // This column is only added for two specific registration IDs under the add-on
                    // flag.
                    if (GVar.License.RegisterID == "valvoza6307" || GVar.License.RegisterID == "zalbereltest")
                    {
                        strQuery += ", a.valvoza_autoexclyn ";
                    }
                }


                // The nested joins: the inner join needs a product_d row for the product, while
                // the left joins leave name columns null when no matching employee or customer
                // exists.
                strQuery += " from (((((product_m as a";
                strQuery += " inner join product_d as b on a.code = b.pcode)";
                strQuery += " left join employees as c on a.data_updater=c.code)";
                strQuery += " left join employees as d on a.data_creator=d.code)";
                strQuery += " left join employees as e on b.sale_charge_code = e.code)";
                strQuery += " left join customers as f on b.cust_buy_code_d = f.code)";
                // The subquery loads the record named in the opened product's boru_code, not the
                // opened product itself. For example, if product 1001 has boru_code 1002, row 0
                // becomes product 1002; if boru_code is null or 1001 does not exist, no rows come
                // back.
                strQuery += " where a.code = (select boru_code from product_m as boru where code = " + nCode.ToString() + ")";
                // Restricts the price detail to the logged-in office, so the same product can load
                // with other prices in another office.
                strQuery += " and b.ocode = " + GVar.LoginUser.OfficeCode.ToString();


                // A null result means the query failed; the caller then closes the window.
                m_dtTable_ProductBoru = GVar.Db.GetDataTable(strQuery, true, false);

                if (m_dtTable_ProductBoru == null) { return false; }
            }

            return true;
        }

        /// <summary>
        /// 테이블 어뎁터와 데이타셋으로 상품 정보를 가져온다.
        /// </summary>
        /// <param name="_code"></param>
        /// <returns></returns>
        public bool LoadDataTable_Box(string _code)
        {
            // Same structure as LoadDataTable_Boru, but it also selects data_creator and
            // data_created, omits the two online-order columns, and follows box_code instead of
            // boru_code.
            int i = 0;
            if (m_dtTable_ProductBox == null)
            {
                long nCode;
                // A non-numeric code fails the load and the window closes.
                if (!long.TryParse(_code, out nCode)) { return false; }

                string strQuery = "select";

                strQuery += " a.code, a.code1, a.code2, a.prod_cate_code, a.prod_cate_code2,";
                strQuery += " a.prod_cate_code3, a.name, a.norm, a.pce_bcode1, a.pce_bcode2,";
                strQuery += " a.pce_bcode3, a.box_bcode1, a.box_bcode2, a.box_bcode3, a.tax_yn,";
                strQuery += " a.packqty, a.unit, a.stock_mng_yn, a.set_yn, a.hidden, a.remarks,";
                strQuery += " a.cust_buy_code, a.pic1, a.pic2, a.pic3, a.pic4, a.pic5, a.pic6,";
                strQuery += " a.pic1_add, a.pic2_add, a.pic3_add, a.pic4_add, a.pic5_add, a.pic6_add,";
                strQuery += " a.color_code, a.color_name, a.maker_code, a.maker_name, a.prod_wt,";
                strQuery += " a.eord_hidden, a.eord_stop_yn, a.eord_stop_reason, a.user_define1,";
                strQuery += " a.user_define2, a.user_define3, a.user_define4, a.user_define5, a.user_define6, a.user_define7,";
                strQuery += " a.user_define8, a.user_define9, a.user_define10, a.boru_code, a.boru_qty, a.box_code, a.box_qty, a.boru_x_box_yn, a.pos_main_yn,";
                strQuery += " b.pcode, b.ocode, b.buyprice, b.saleprice, b.baseprice, ";
                strQuery += " b.sale_charge_code, ";
                strQuery += " b.pointrate, b.cust_buy_code_d, b.data_updated, b.data_updater, ";
                strQuery += " c.name AS data_updater_name, d.name AS data_creator_name, f.comp_name as cust_buy_name, e.name as sale_charge_name, ";
                // Placeholder flag columns that GetNextCode1_Box and GetNextBcode_Box fill before
                // validation.
                strQuery += " 0 as autocode, 0 as autobacode, 0 as bacodedgt,";
                strQuery += " a.data_creator, a.data_created";
                strQuery += " ,b.acnt_code_sale, b.acnt_code_buy, b.acnt_tax_non ";
                if (GVar.ConfigDB.AddonShopLinker)
                {
                    strQuery += " , a.slinkercode, a.code1 as code1_back, a.slinkercode as slinkercode_back";
                }
                if (GVar.ConfigDB.AddonJejoPro)
                {
                    strQuery += " , a.prod_type";
                }

                if (GVar.License.bWelrarioAgencyYn && J3Main.BaseClasses.ModValsaLin_Function.GetValsaLinProdBuyYn())
                {
                    strQuery += " , b.buyprice_sg";
                }

                // 추가 옵션 필드
                if (m_bAllalorOptionYn)
                {
                    strQuery += " , a.goods_kr, a.goods_eng, a.goods_color, a.goods_size, a.goods_origin, a.goods_cbm";
                    strQuery += " , b.goods_buyprice, a.goods_zerostock, a.goods_volume, a.goods_cbm_s, a.goods_hscode, a.goods_stype";
                    strQuery += " , a.goods_saletype";

                    strQuery += " , a.ver_name, a.growth_rate, a.moqqty, a.product_period_mt";

                    strQuery += " , a.pinking_except";
                    strQuery += " , a.ordersum_except";
                    strQuery += " , a.cafe24_code2_allalor";
                    strQuery += " , a.ccc_except";
                    strQuery += " , a.goods_ratio";
                }

                if (GVar.ConfigDB.AddonSollazo)
                {
                    strQuery += " , a.extranum1, a.extranum2";
                }

                if (GVar.ConfigDB.AddonMelsavia)
                {
                    strQuery += " , a.nopicking, a.pce_bcode3_qty, a.package_code";
                }

                if (GVar.ConfigDB.AddonZalletra563Yn)
                {
                    strQuery += " , a.nosearch_pos";
                    strQuery += " , a.zalletra_del_type, a.zalletra_prod_volume, a.zalletra_freeze_type, a.zalletra_freeze_price, a.zalletra_pack_price";
                    strQuery += " , a.zalletra_qty_base, a.zalletra_qty_price";
                }
                if (GVar.ConfigDB.AddonGodo5)
                {
                    strQuery += " , a.godo5_code, a.godo5_code as godo5_code_back";
                }

                // 단가 자동계산 체크 여부
                strQuery += " , a.boru_saleauto, a.boru_buyauto, a.box_saleauto, a.box_buyauto";

                // 세트단가 사용
                if (GVar.ConfigDB.AddonProductSet || GVar.ConfigDB.AddonMarsaYn)
                {
                    strQuery += " , a.set_saleauto, a.set_buyauto";
                }

                if (GVar.ConfigDB.AddonJejoPro)
                {
                    strQuery += " , b.makeprice";
                }

                if (GVar.ConfigDB.AddonCp2201Yn)
                {
                    strQuery += " , a.jalvinix_lot";
                }

                if (GVar.ConfigDB.AddonBritetiaCST)
                {
                    strQuery += " , a.cst_mix, a.cst_mix_color, a.cst_min_safe_qty, a.cst_max_safe_qty";
                    strQuery += " , a.cst_angle_norm, a.cst_angle_qty, a.cst_angle_per_qty, a.cst_produce_yn, a.cst_cutting_yn, a.cst_oneshot_yn";
                    strQuery += " , a.cst_pack_qty, a.cst_pack_box_qty";
                    strQuery += " , a.cst_cycle_time, a.cst_cycle_rate";
                    strQuery += " , a.cst_dipping_length, a.cst_thickness, a.cst_cutting_length, a.cst_standard_weight";
                    strQuery += " , a.cst_qpp, a.cst_preheat_t, a.cst_preheat_c, a.cst_dipping_t";
                    strQuery += " , a.cst_dipping_c, a.cst_dipping_s, a.cst_dry_t, a.cst_dry_c";
                    strQuery += " , a.cst_cool_t, a.cst_cool_c, a.cst_release_t, a.cst_release_c, a.cst_release_r";
                    strQuery += " , a.cst_division_qty";
                    strQuery += " , a.cst_safe_update";

                }

                if (GVar.ConfigDB.AddonExpriation)
                {
                    strQuery += " , a.expriation_yn, a.expriation_type, a.expriation_day";
                }

                if (GVar.ConfigDB.AddonLotManage)
                {
                    strQuery += " , a.mj_lot_yn";
                }

                // 의료기기 라이선스 사용시
                if (GVar.ConfigDB.AddonRenlevik)
                {
                    strQuery += ", a.udi_di, a.meddevitemseq, a.seq, a.udidiseq, a.entpname, a.cobtypename, a.itemname, a.typename, a.brandname, a.permitno, a.meaclassno, a.grade, a.uselotno, a.useitemseq, a.usemanufym, a.usetimelimit, a.packquantity, a.usersterilizationyn, a.kityn";
                    strQuery += ", rcpersalarycode";
                    strQuery += ", a.beforeadtstadd, a.beforemxcprc, a.adtstadd, a.mxcprc";
                }

                if (GVar.ConfigDB.AddonGarmelin)
                {
                    strQuery += ", a.custpricerate";
                }

                // 추가 바코드 필드
                if (GVar.ConfigDB.AddonAllalor)
                {
                    // Adds the same 51 extra barcode columns as the Boru query (indexes 4 to 20).
                    for (i = 4; i < 21; i++)
                    {
                        strQuery += " , a.pce_bcode" + i.ToString();
                        strQuery += " , a.box_bcode" + i.ToString();
                        strQuery += " , a.bowl_bcode" + i.ToString();
                    }
                }
                // 플레이오토
                if (GVar.ConfigDB.AddonPlayAuto)
                {
                    strQuery += ", a.pt_pmcode, a.pt_pdcode";
                }

                //웹링크
                if (GVar.ConfigDB.AddonWeblink)
                {
                    strQuery += " , a.fish_use_yn";
                }
                
                if (GVar.ConfigDB.AddonLebj6307)
                {
                    if (GVar.License.RegisterID == "valvoza6307" || GVar.License.RegisterID == "zalbereltest")
                    {
                        strQuery += ", a.valvoza_autoexclyn ";
                    }
                }


                strQuery += " from (((((product_m as a";
                strQuery += " inner join product_d as b on a.code = b.pcode)";
                strQuery += " left join employees as c on a.data_updater=c.code)";
                strQuery += " left join employees as d on a.data_creator=d.code)";
                strQuery += " left join employees as e on b.sale_charge_code = e.code)";
                strQuery += " left join customers as f on b.cust_buy_code_d = f.code)";
                // Loads the record named by the opened product's box_code; if it is null, the
                // result is empty and Window_Loaded builds a new row.
                strQuery += " where a.code = (select box_code from product_m as box where code = " + nCode.ToString() + ")";
                strQuery += " and b.ocode = " + GVar.LoginUser.OfficeCode.ToString();


                // A null table here means the query failed, and Window_Loaded closes the window.
                m_dtTable_ProductBox = GVar.Db.GetDataTable(strQuery, true, false);

                if (m_dtTable_ProductBox == null) { return false; }
            }

            return true;
        }

        /// <summary>
        /// 화면에 테이블 정보를 출력한다.
        /// </summary>
        private bool RefreshData_Boru()
        {
            // Needs row 0 to exist; Window_Loaded makes sure of this by adding a new row when the
            // query returned none.
            DataRow dr = m_dtTable_ProductBoru.Rows[0];

            this.txtBoruCode.Text = dr["code"].ToString();
            this.txtBoruCode1.Text = dr["code1"].ToString();
            // In copy mode code1 is blanked so the copy does not reuse the source's code1; at save
            // time it is then generated (if auto is on) or must be typed.
            if (m_saveMode == SaveMode.COPY)
            {
                this.txtBoruCode1.Text = string.Empty;
            }
            this.txtBoruCode2.Text = dr["code2"].ToString();
            this.txtBoruName.Text = dr["name"].ToString();
            this.txtBoruNorm.Text = dr["norm"].ToString();
            this.cmbBoruUnit.Text = dr["unit"].ToString();
            this.txtBoruPce_bcode1.Text = dr["pce_bcode1"].ToString();
            this.txtBoruPce_bcode2.Text = dr["pce_bcode2"].ToString();
            this.txtBoruPce_bcode3.Text = dr["pce_bcode3"].ToString();
            this.txtBoruBox_bcode1.Text = dr["box_bcode1"].ToString();
            this.txtBoruBox_bcode2.Text = dr["box_bcode2"].ToString();
            this.txtBoruBox_bcode3.Text = dr["box_bcode3"].ToString();
            this.txtBoruqty.Text = dr["boru_qty"].ToString();
            // The flag silences both buy-price change handlers while the loaded value is written,
            // so loading a price never triggers the edit-permission check.
            m_bBuyPriceSync = true;
            this.txtBoruBuyPrice.Text = dr["buyprice"].ToString();
            this.txtBoruBuyPrice_Hide.Password = dr["buyprice"].ToString();
            m_bBuyPriceSync = false;
            this.txtBoruSalePrice.Text = dr["saleprice"].ToString();
            this.txtPointRate.Text = dr["pointrate"].ToString();

            // Only under config auto calculation are the checkbox states taken from the record,
            // overwriting what the form settings loaded.
            if (m_bBoxAutoCalYn)
            {
                chkBoruSaleAuto.IsChecked = (bool)dr["boru_saleauto"];
                chkBoruBuyAuto.IsChecked = (bool)dr["boru_buyauto"];
            }
            
            return true;
        }

        /// <summary>
        /// 화면에 테이블 정보를 출력한다.
        /// </summary>
        private bool RefreshData_Box()
        {
            // Box counterpart of RefreshData_Boru; it relies on Window_Loaded having put a row at
            // index 0.
            DataRow dr = m_dtTable_ProductBox.Rows[0];

            this.txtBoxCode.Text = dr["code"].ToString();
            this.txtBoxCode1.Text = dr["code1"].ToString();
            // Copy mode clears the Box code1 as well, for the same reason as the Boru side.
            if (m_saveMode == SaveMode.COPY)
            {
                this.txtBoxCode1.Text = string.Empty;
            }
            this.txtBoxCode2.Text = dr["code2"].ToString();
            this.txtBoxName.Text = dr["name"].ToString();
            this.txtBoxNorm.Text = dr["norm"].ToString();
            this.cmbBoxUnit.Text = dr["unit"].ToString();
            this.txtBoxPce_bcode1.Text = dr["pce_bcode1"].ToString();
            this.txtBoxPce_bcode2.Text = dr["pce_bcode2"].ToString();
            this.txtBoxPce_bcode3.Text = dr["pce_bcode3"].ToString();
            this.txtBoxBox_bcode1.Text = dr["box_bcode1"].ToString();
            this.txtBoxBox_bcode2.Text = dr["box_bcode2"].ToString();
            this.txtBoxBox_bcode3.Text = dr["box_bcode3"].ToString();
            this.txtBoxqty.Text = dr["box_qty"].ToString();
            // Guards the Box buy-price pair while the loaded value is written.
            m_bBuyPriceSync = true;
            this.txtBoxBuyPrice.Text = dr["buyprice"].ToString();
            this.txtBoxBuyPrice_Hide.Password = dr["buyprice"].ToString();
            m_bBuyPriceSync = false;
            this.txtBoxSalePrice.Text = dr["saleprice"].ToString();
            this.txtPointRate_Box.Text = dr["pointrate"].ToString();

            // Loads the Box auto-price checkboxes from the row under config auto calculation.
            if (m_bBoxAutoCalYn)
            {
                chkBoxSaleAuto.IsChecked = (bool)dr["box_saleauto"];
                chkBoxBuyAuto.IsChecked = (bool)dr["box_buyauto"];
            }

            return true;
        }

        /// <summary>
        /// 화면에 입력 내용을 테이블에 할당 한다.
        /// </summary>
        private bool AssignData_Boru()
        {
            // Copies the controls into row 0 through TableBase.ChangedAssign; its bool result is
            // used at the unit field to detect that the unit actually changed.
            DataRow dr = m_dtTable_ProductBoru.Rows[0];

            // The primary code is written only for a new record; for EDIT the row keeps its loaded
            // key.
            if (m_saveMode_Boru == SaveMode.ADDNEW)
            {
                // An empty code box becomes DBNull. Otherwise the text is parsed as an int, so a
                // value the box accepts but int.Parse rejects raises an exception.
                if ((this.txtBoruCode.Text == string.Empty) || (this.txtBoruCode.Text == ""))
                {
                    TableBase.ChangedAssign(dr, "code", DBNull.Value);
                }
                else
                {
                    TableBase.ChangedAssign(dr, "code", int.Parse(this.txtBoruCode.Text));
                }
            }
            TableBase.ChangedAssign(dr, "ocode", GVar.LoginUser.OfficeCode);
            TableBase.ChangedAssign(dr, "code1", this.txtBoruCode1.Text);
            TableBase.ChangedAssign(dr, "code2", this.txtBoruCode2.Text);
            TableBase.ChangedAssign(dr, "name", this.txtBoruName.Text);
            TableBase.ChangedAssign(dr, "norm", this.txtBoruNorm.Text);
            // Only when the unit text changed does UnitAdd get called; if it reports a new unit,
            // the combo is refilled with the current selection kept.
            if (TableBase.ChangedAssign(dr, "unit", this.cmbBoruUnit.Text))
            {
                if (ProductUnitTable.UnitAdd(this.cmbBoruUnit.Text))
                {
                    FillComboBoxUtil.Fill(
                        cmbBoruUnit,
                        ProductTable.GetFillComboBoxDataUnit(),
                        FillComboBoxUtil.TopItemType.NONE, cmbBoruUnit.SelectedValue);
                }
            }

            TableBase.ChangedAssign(dr, "pce_bcode1", this.txtBoruPce_bcode1.Text);
            TableBase.ChangedAssign(dr, "pce_bcode2", this.txtBoruPce_bcode2.Text);
            TableBase.ChangedAssign(dr, "pce_bcode3", this.txtBoruPce_bcode3.Text);
            TableBase.ChangedAssign(dr, "box_bcode1", this.txtBoruBox_bcode1.Text);
            TableBase.ChangedAssign(dr, "box_bcode2", this.txtBoruBox_bcode2.Text);
            TableBase.ChangedAssign(dr, "box_bcode3", this.txtBoruBox_bcode3.Text);
            // Quantity and prices are taken from the editors' numeric Value rather than their
            // text, so the display formatting is not stored.
            TableBase.ChangedAssign(dr, "boru_qty", this.txtBoruqty.Value);
            TableBase.ChangedAssign(dr, "buyprice", this.txtBoruBuyPrice.Value);
            TableBase.ChangedAssign(dr, "saleprice", this.txtBoruSalePrice.Value);
            // set_yn 2 marks both records with the same product type; the inline comment lists 0
            // and 1 as the other values.
            TableBase.ChangedAssign(dr, "set_yn", 2);        // 상품구분 (낱박스), <기본:0 세트:1 낱박:2>
            // The Boru record stores boru_x_box_yn false, while AssignData_Box stores true for the
            // Box record.
            TableBase.ChangedAssign(dr, "boru_x_box_yn", false);  // 1bowl1box 사용여부 <기본:true 다름:false>
            TableBase.ChangedAssign(dr, "pointrate", this.txtPointRate.Text);

            // The auto flags are written back only under config auto calculation, matching where
            // RefreshData_Boru reads them.
            if (m_bBoxAutoCalYn)
            {
                TableBase.ChangedAssign(dr, "boru_saleauto", this.chkBoruSaleAuto.IsChecked);
                TableBase.ChangedAssign(dr, "boru_buyauto", this.chkBoruBuyAuto.IsChecked);
            }

            return true;
        }


        /// <summary>
        /// 화면에 입력 내용을 테이블에 할당 한다.
        /// </summary>
        private bool AssignData_Box()
        {
            // Box counterpart of AssignData_Boru; the differences are box_qty, boru_x_box_yn true,
            // and the txtPointRate_Box source.
            DataRow dr = m_dtTable_ProductBox.Rows[0];

            // Only a new Box record gets its code from the text box; an empty box becomes DBNull.
            if (m_saveMode_Box == SaveMode.ADDNEW)
            {
                if ((this.txtBoxCode.Text == string.Empty) || (this.txtBoxCode.Text == ""))
                {
                    TableBase.ChangedAssign(dr, "code", DBNull.Value);
                }
                else
                {
                    TableBase.ChangedAssign(dr, "code", int.Parse(this.txtBoxCode.Text));
                }
            }
            TableBase.ChangedAssign(dr, "ocode", GVar.LoginUser.OfficeCode);
            TableBase.ChangedAssign(dr, "code1", this.txtBoxCode1.Text);
            TableBase.ChangedAssign(dr, "code2", this.txtBoxCode2.Text);
            TableBase.ChangedAssign(dr, "name", this.txtBoxName.Text);
            TableBase.ChangedAssign(dr, "norm", this.txtBoxNorm.Text);
            // A changed Box unit may register a new unit, and then the combo is refilled with its
            // selection kept.
            if (TableBase.ChangedAssign(dr, "unit", this.cmbBoxUnit.Text))
            {
                if (ProductUnitTable.UnitAdd(this.cmbBoxUnit.Text))
                {
                    FillComboBoxUtil.Fill(
                        cmbBoxUnit,
                        ProductTable.GetFillComboBoxDataUnit(),
                        FillComboBoxUtil.TopItemType.NONE, cmbBoxUnit.SelectedValue);
                }
            }

            TableBase.ChangedAssign(dr, "pce_bcode1", this.txtBoxPce_bcode1.Text);
            TableBase.ChangedAssign(dr, "pce_bcode2", this.txtBoxPce_bcode2.Text);
            TableBase.ChangedAssign(dr, "pce_bcode3", this.txtBoxPce_bcode3.Text);
            TableBase.ChangedAssign(dr, "box_bcode1", this.txtBoxBox_bcode1.Text);
            TableBase.ChangedAssign(dr, "box_bcode2", this.txtBoxBox_bcode2.Text);
            TableBase.ChangedAssign(dr, "box_bcode3", this.txtBoxBox_bcode3.Text);
            TableBase.ChangedAssign(dr, "box_qty", this.txtBoxqty.Value);
            TableBase.ChangedAssign(dr, "buyprice", this.txtBoxBuyPrice.Value);
            TableBase.ChangedAssign(dr, "saleprice", this.txtBoxSalePrice.Value);
            TableBase.ChangedAssign(dr, "set_yn", 2);        // 상품구분 (낱박스), <기본:0 세트:1 낱박:2>
            // The Box record is stored with boru_x_box_yn true.
            TableBase.ChangedAssign(dr, "boru_x_box_yn", true);  // 1bowl1box 사용여부 <기본:true 다름:false>
            TableBase.ChangedAssign(dr, "pointrate", this.txtPointRate_Box.Text);

            // The Box auto flags are saved only when config auto calculation is on.
            if (m_bBoxAutoCalYn)
            {
                TableBase.ChangedAssign(dr, "box_saleauto", this.chkBoxSaleAuto.IsChecked);
                TableBase.ChangedAssign(dr, "box_buyauto", this.chkBoxBuyAuto.IsChecked);
            }

            return true;
        }

        /// <summary>
        /// 저장버튼 이벤트 함수
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The Boru side is checked first; if it fails validation, the Box side is not checked
            // and the dialog stays open.
            if (this.chkSaveBoruYn.IsChecked == true)
            {
                if (!CheckSaveBoru())
                {
                    return;
                }
            }
            // The Box side is checked only for a ticked save box; an unticked new side is left out
            // of the save entirely.
            if (this.chkSaveBoxYn.IsChecked == true)
            {
                if (!CheckSaveBox())
                {
                    return;
                }
            }

            // Neither check sets DialogResult itself; it depends on SaveChangeYn, which only the
            // IsValid_* success paths set.
            if (SaveChangeYn) //데이터 값이 변화된 경우에만 저장처리한다.
            {
                // Setting DialogResult to true closes the modal window and returns true to
                // ShowDialog.
                DialogResult = true;
            }
            else // 변경된 상품정보가 없으면 사용자에게 알린다.
            {
                // Both sides either unticked or reported unmodified: the user is told nothing
                // changed and the window stays open.
                MessageBox.Show(J3Main.Properties.Resources.Str05842);
            }
        }

        private bool CheckSaveBoru()
        {

            // Order matters: code1 and barcode flags are filled first, and GetNextCode1_Boru may
            // write a generated code1 into the text box that AssignData_Boru then copies into the
            // row.
            GetNextCode1_Boru();
            GetNextBcode_Boru();
            // Commits the flag writes, so they become part of the row's original values before the
            // user input is assigned over it.
            m_dtTable_ProductBoru.AcceptChanges();

            // The snapshot is taken only the first time, so after a failed attempt it still
            // reflects the state before the user input of that first attempt.
            if (dtBeforeBoru == null)
            {
                dtBeforeBoru = m_dtTable_ProductBoru.Copy();
                dtBeforeBoru.AcceptChanges();
            }
            //▶▶▶▶▶▶▶▶  입력값 테이블에 할당   ◀◀◀◀◀◀◀◀        
            if (!AssignData_Boru()) return false;

            //▶▶▶▶▶▶▶▶  입력값 체크   ◀◀◀◀◀◀◀◀
            if (!IsValid_Boru()) return false;

            // After validation passes, the row is accepted, so it carries no pending changes once
            // this method returns.
            m_dtTable_ProductBoru.AcceptChanges();

            return true;
        }

        private bool CheckSaveBox()
        {

            // Same sequence for the Box side: auto flags, accept, one-time snapshot, assign,
            // validate, accept.
            GetNextCode1_Box();
            GetNextBcode_Box();
            m_dtTable_ProductBox.AcceptChanges();

            // The Box snapshot is also taken only once per window.
            if (dtBeforeBox == null)
            {
                dtBeforeBox = m_dtTable_ProductBox.Copy();
                dtBeforeBox.AcceptChanges();
            }
            //▶▶▶▶▶▶▶▶  입력값 테이블에 할당   ◀◀◀◀◀◀◀◀        
            if (!AssignData_Box()) return false;

            //▶▶▶▶▶▶▶▶  입력값 체크   ◀◀◀◀◀◀◀◀
            if (!IsValid_Box()) return false;

            m_dtTable_ProductBox.AcceptChanges();

            return true;
        }

        /// <summary>
        /// 입력 데이터를 체크한다.
        /// </summary>
        /// <returns></returns>
        private bool IsValid_Boru()
        {
            // Returns false to block the save, or true both for a valid change and for an
            // unmodified record, which is skipped without setting SaveChangeYn.
            bool bValid = false;

            if (m_saveMode_Boru == SaveMode.ADDNEW)
            {
                // A typed code must be present only when the code box is editable, that is, when
                // chkBoruCodeAuto has not made it read-only.
                if (!this.txtBoruCode.IsReadOnly)
                {
                    if (ControlsUtil.IsEmptyControl(this.txtBoruCode, J3Main.Properties.Resources.Str05843, true))
                        return false;
                }
            }

            // IsValidInput sets LastInvalidErrCode, LastInvalidErrMessage and LastInvalidErrField
            // on the helper, which the branches below read.
            bValid = m_dbObject_ProductBoru.IsValidInput(m_saveMode_Boru, m_dtTable_ProductBoru.Rows[0]);

            // 적재위치 변경이 있으면 저장 대상이다.
            if (m_bLoadTouch && m_dbObject_ProductBoru.LastInvalidErrCode == TableBase.InvalidErrorType.NOT_MODIFIED)
            {
                // A load-place edit makes an otherwise unmodified record count as a valid change,
                // so it sets SaveChangeYn and gets saved.
                bValid = true;
            }

            //show error message
            if (!bValid)
            {
                // Unmodified without load-place edits: the method returns true so the other side
                // can still be checked, but SaveChangeYn stays as it was.
                if (m_dbObject_ProductBoru.LastInvalidErrCode == TableBase.InvalidErrorType.NOT_MODIFIED
                    && m_dtTable_ProductBoru != null)
                {
                    return true;
                }

                // The message is shown only when the helper supplied one; the offending field's
                // control is still focused either way.
                if (m_dbObject_ProductBoru.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject_ProductBoru.LastInvalidErrMessage);
                }

                // The failing field name is mapped to a control in this window so the user lands
                // on the field that needs fixing.
                Control invalidControl = ControlsUtil.GetControlByFieldName(m_dbObject_ProductBoru.LastInvalidErrField, this);
                if (invalidControl != null)
                {
                    if (invalidControl.Focusable == true)
                    {
                        invalidControl.Focus();
                    }
                }
                return false;
            }

            // Reached only on a real change, or when the record is unmodified but load places
            // changed.
            SaveChangeYn = true;
            return true;
        }

        /// <summary>
        /// 입력 데이터를 체크한다.
        /// </summary>
        /// <returns></returns>
        private bool IsValid_Box()
        {
            // Same outcome rules as IsValid_Boru, applied with the Box helper and controls.
            bool bValid = false;

            if (m_saveMode_Box == SaveMode.ADDNEW)
            {
                // The Box code is required only when the user can type it.
                if (!this.txtBoxCode.IsReadOnly)
                {
                    if (ControlsUtil.IsEmptyControl(this.txtBoxCode, J3Main.Properties.Resources.Str05844, true))
                        return false;
                }
            }

            bValid = m_dbObject_ProductBox.IsValidInput(m_saveMode_Box, m_dtTable_ProductBox.Rows[0]);

            // 적재위치 변경이 있으면 저장 대상이다.
            if (m_bLoadTouch && m_dbObject_ProductBox.LastInvalidErrCode == TableBase.InvalidErrorType.NOT_MODIFIED)
            {
                // Load-place changes turn an unmodified Box record into a valid change.
                bValid = true;
            }

            //show error message
            if (!bValid)
            {
                // An unmodified Box record is skipped without blocking the save.
                if (m_dbObject_ProductBox.LastInvalidErrCode == TableBase.InvalidErrorType.NOT_MODIFIED
                    && m_dtTable_ProductBox != null)
                {
                    return true;
                }

                if (m_dbObject_ProductBox.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject_ProductBox.LastInvalidErrMessage);
                }

                // Focuses the Box control tied to the failing field, if it can take focus.
                Control invalidControl = ControlsUtil.GetControlByFieldName(m_dbObject_ProductBox.LastInvalidErrField, this);
                if (invalidControl != null)
                {
                    if (invalidControl.Focusable == true)
                    {
                        invalidControl.Focus();
                    }
                }
                return false;
            }

            SaveChangeYn = true;
            return true;
        }
        #endregion

        #region 이벤트 정의
        /// <summary>
        /// 상품코드 자동순번 체크 클릭시
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkBoruCodeAuto_Click(object sender, RoutedEventArgs e)
        {
            // Only a new record can switch between typed and automatic codes. Checking clears and
            // locks the box, so AssignData_Boru stores DBNull for the code.
            if (m_saveMode_Boru == SaveMode.ADDNEW)
            {
                if (chkBoruCodeAuto.IsChecked.GetValueOrDefault())
                {
                    this.txtBoruCode.IsReadOnly = true;
                    this.txtBoruCode.Text = string.Empty;
                }
                else
                {
                    this.txtBoruCode.IsReadOnly = false;
                }
            }
        }

        /// <summary>
        /// 상품바코드 생성버튼 클릭시
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBcode_Click(object sender, RoutedEventArgs e)
        {
            // The barcode popup is prefilled with the six current barcode values; its results
            // replace the boxes only when it closes with true.
            ProductPopUpBarcodeWindow popupForm = new ProductPopUpBarcodeWindow();
            popupForm.txtSBox_bcode1.Text = this.txtBoruBox_bcode1.Text;
            popupForm.txtSBox_bcode2.Text = this.txtBoruBox_bcode2.Text;
            popupForm.txtSBox_bcode3.Text = this.txtBoruBox_bcode3.Text;
            popupForm.txtSPce_bcode1.Text = this.txtBoruPce_bcode1.Text;
            popupForm.txtSPce_bcode2.Text = this.txtBoruPce_bcode2.Text;
            popupForm.txtSPce_bcode3.Text = this.txtBoruPce_bcode3.Text;
            // The popup's owner is this window's owner, not this window itself.
            popupForm.Owner = this.Owner;

            if (popupForm.ShowDialog() == true)
            {
                this.txtBoruBox_bcode1.Text = popupForm.ResultBox_bcode1;
                this.txtBoruBox_bcode2.Text = popupForm.ResultBox_bcode2;
                this.txtBoruBox_bcode3.Text = popupForm.ResultBox_bcode3;
                this.txtBoruPce_bcode1.Text = popupForm.ResultPce_bcode1;
                this.txtBoruPce_bcode2.Text = popupForm.ResultPce_bcode2;
                this.txtBoruPce_bcode3.Text = popupForm.ResultPce_bcode3;
            }
        }

        /// <summary>
        /// 상품바코드 자동생성 체크
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkBoruBcodeAuto_Click(object sender, RoutedEventArgs e)
        {
            // 상품바코드 자동생성 체크
            m_cfgForm.SetValue("chkBoruBcodeAuto", this.chkBoruBcodeAuto.IsChecked.ToString());
            // Turning auto-generation on forces skip on and locks it; the typed barcode is cleared
            // only for new records, so an existing record keeps its barcode.
            if (this.chkBoruBcodeAuto.IsChecked == true)
            {
                this.chkBoruBCodeSkip.IsChecked = true;
                this.chkBoruBCodeSkip.IsEnabled = false;
                this.txtBoruPce_bcode1.IsEnabled = !this.chkBoruBcodeAuto.IsChecked.GetValueOrDefault();
                if (this.txtBoruPce_bcode1.IsEnabled == false && m_saveMode_Boru == SaveMode.ADDNEW)
                {
                    this.txtBoruPce_bcode1.Text = string.Empty;
                }
            }
            else
            {
                // Turning auto-generation off releases skip and unticks it, then enables the
                // barcode box again.
                this.chkBoruBCodeSkip.IsChecked = false;
                this.chkBoruBCodeSkip.IsEnabled = true;
                this.txtBoruPce_bcode1.IsEnabled = !this.chkBoruBcodeAuto.IsChecked.GetValueOrDefault();
            }

            // Skip is saved after the auto toggle has changed it, so the stored setting matches
            // what the user now sees.
            m_cfgForm.SetValue("chkBoruBCodeSkip", this.chkBoruBCodeSkip.IsChecked.ToString());
        }

        /// <summary>
        /// Skipping takes the first piece-barcode box out of the tab order without disabling it;
        /// the state is saved before the change is applied.
        /// </summary>
        private void chkBoruBCodeSkip_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkBoruBCodeSkip", this.chkBoruBCodeSkip.IsChecked.ToString());
            if (this.chkBoruBCodeSkip.IsChecked == true)
            {
                this.txtBoruPce_bcode1.IsTabStop = false;
            }
            else
            {
                this.txtBoruPce_bcode1.IsTabStop = true;
            }
        }

        private void chkBoruBCodeChkDGT_Click(object sender, RoutedEventArgs e)
        {
            // The check-digit choice is only saved here; it reaches the row at save time through
            // GetNextBcode_Boru.
            m_cfgForm.SetValue("chkBoruBCodeChkDGT", this.chkBoruBCodeChkDGT.IsChecked.ToString());
        }

        /// <summary>
        /// Marks the row for automatic barcode assignment (autobacode 1) only when auto is on and
        /// the barcode box is empty; a typed barcode is kept.
        /// </summary>
        private void GetNextBcode_Boru()
        {
            DataRow dr = m_dtTable_ProductBoru.Rows[0];

            if (chkBoruBcodeAuto.IsChecked == true)
            {
                if ((txtBoruPce_bcode1.Text == string.Empty) || (txtBoruPce_bcode1.Text == ""))
                {
                    dr["autobacode"] = 1; //자동부여
                }
            }

            // Check-digit use is recorded whether or not the barcode is generated.
            if (chkBoruBCodeChkDGT.IsChecked == true)
            {
                dr["bacodedgt"] = 1; //자동부여
            }
        }

        /// <summary>
        /// With code1 auto on and the box empty, it fetches a new code from the helper, shows it,
        /// and marks autocode 1. A code1 that is already filled is kept.
        /// </summary>
        private void GetNextCode1_Boru()
        {
            DataRow dr = m_dtTable_ProductBoru.Rows[0];

            if (chkBoruCode1Auto.IsChecked == true)
            {
                if ((txtBoruCode1.Text == string.Empty) || (txtBoruCode1.Text == ""))
                {
                    // The code goes into the text box, not the row, because AssignData_Boru copies
                    // code1 from the box afterwards.
                    txtBoruCode1.Text = m_dbObject_ProductBoru.GetNewCode();
                    dr["autocode"] = 1;
                }
            }
        }

        /// <summary>
        /// 매입가 TEXT 수정되었을때
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtBoruBuyPrice_TextChanged(object sender, TextChangedEventArgs e)
        {
            // 매입가 수정시 권한 체크.
            if (txtBoruBuyPrice_Hide == null || m_bBuyPriceSync)
                return;

            // Runs only for user edits: the null check covers events raised before the hidden box
            // exists, and the sync flag covers values written from code.
            if (!GVar.Auth.IsEditBuyPrice)
            {
                MessageBox.Show("매입가 수정권한이 없습니다.");
                // Without buy-price edit permission, the visible box is reset from the hidden box,
                // which still holds the last accepted value.
                txtBoruBuyPrice.Text = txtBoruBuyPrice_Hide.Password;
                return;
            }

            if (txtBoruBuyPrice_Hide != null && txtBoruBuyPrice != null)
            {
                // Mirrors an accepted edit into the hidden box so both views of the buy price stay
                // equal.
                txtBoruBuyPrice_Hide.Password = txtBoruBuyPrice.Text;
            }
        }

        private void txtBoruBuyPrice_Hide_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Ignores writes made by code, including the resets below and the mirrored writes from
            // the loaders and auto-calculation.
            if (m_bBuyPriceSync)
                return;
            // 매입가 수정시 권한 체크.
            if (!GVar.Auth.IsEditBuyPrice)
            {
                MessageBox.Show("매입가 수정권한이 없습니다.");
                // Restores the hidden box from the visible one, which still holds the last
                // accepted value.
                m_bBuyPriceSync = true;
                txtBoruBuyPrice_Hide.Password = txtBoruBuyPrice.Text;
                m_bBuyPriceSync = false;
                return;
            }

            if (txtBoruBuyPrice_Hide != null && txtBoruBuyPrice != null)
            {
                // Mirrors an accepted hidden-box edit into the visible box.
                txtBoruBuyPrice.Text = txtBoruBuyPrice_Hide.Password;
            }
        }

        /// <summary>
        /// 입수가 수정될때
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtBoruqty_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty quantity counts as 0, which makes the auto prices 0; non-numeric text makes
            // double.Parse throw.
            double inqty = 0;
            if (txtBoruqty.Text != "")
            {
                inqty = double.Parse(txtBoruqty.Text);
            }

            if (txtBoruBuyPrice != null && txtBoruBuyPrice_Hide != null && txtBoruSalePrice != null)
            {
                if (chkBoruSaleAuto.IsChecked == true)
                {
                    // The "#,##0" format groups thousands and drops decimals with rounding; for
                    // example 3 × 1,250.4 = 3,751.2 is shown as "3,751".
                    txtBoruSalePrice.Text = (inqty * m_dSalePrice).ToString("#,##0");
                }
                if (chkBoruBuyAuto.IsChecked == true)
                {
                    // Both buy-price boxes are written under the sync flag, so this automatic
                    // update does not go through the edit-permission check.
                    m_bBuyPriceSync = true;
                    txtBoruBuyPrice.Text = (inqty * m_dBuyPrice).ToString("#,##0");
                    txtBoruBuyPrice_Hide.Password = (inqty * m_dBuyPrice).ToString("#,##0");
                    m_bBuyPriceSync = false;
                }
            }
        }

        /// <summary>
        /// 상품코드1 자동생성 체크 클릭시
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkBoruCode1Auto_Click(object sender, RoutedEventArgs e)
        {
            // 상품코드1 자동생성 체크
            m_cfgForm.SetValue("chkBoruCode1Auto", this.chkBoruCode1Auto.IsChecked.ToString());

            // Checking auto clears the typed code1 only for new records and disables the box;
            // unchecking enables it again.
            if (this.chkBoruCode1Auto.IsChecked == true)
            {
                this.txtBoruCode1.IsEnabled = !this.chkBoruCode1Auto.IsChecked.GetValueOrDefault();
                if (this.txtBoruCode1.IsEnabled == false && m_saveMode_Boru == SaveMode.ADDNEW)
                {
                    this.txtBoruCode1.Text = string.Empty;
                }
            }
            else
            {
                this.txtBoruCode1.IsEnabled = !this.chkBoruCode1Auto.IsChecked.GetValueOrDefault();
            }
        }

        /// <summary>
        /// 일괄가격변경 실행
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBoruMultiPirce_Click(object sender, RoutedEventArgs e)
        {
            // The batch price button only shows a resource message here.
            MessageBox.Show(J3Main.Properties.Resources.Str05845);
        }

        /// <summary>
        /// 상품바코드 건너뛰기 체크
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkBoruBCodeSkip_Click_1(object sender, RoutedEventArgs e)
        {
            // Same behaviour as chkBoruBCodeSkip_Click: it saves the skip state and sets the
            // barcode box's tab stop to match.
            m_cfgForm.SetValue("chkBoruBCodeSkip", this.chkBoruBCodeSkip.IsChecked.ToString());

            if (this.chkBoruBCodeSkip.IsChecked == true)
            {
                this.txtBoruPce_bcode1.IsTabStop = false;
            }
            else
            {
                this.txtBoruPce_bcode1.IsTabStop = true;
            }
        }

        /// <summary>
        /// 묶음 상품 저장 여부 체크
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkSaveBoruYn_Click(object sender, RoutedEventArgs e)
        {
            // Only a new record can be switched in or out of saving; an existing record has this
            // checkbox hidden and saving forced on.
            if (m_saveMode_Boru == SaveMode.ADDNEW)
            {
                if (this.chkSaveBoruYn.IsChecked == true)
                {
                    ControlsUtil.EnabledAllControls(this.grd1, true);
                    // After enabling the group, code1 and the barcode box get their own auto rules
                    // back.
                    this.txtBoruCode1.IsEnabled = !this.chkBoruCode1Auto.IsChecked.GetValueOrDefault();
                    this.txtBoruPce_bcode1.IsEnabled = !this.chkBoruBcodeAuto.IsChecked.GetValueOrDefault();
                    this.dataGrid_Load_Bowl.IsEnabled = true;
                }
                else
                {
                    ControlsUtil.EnabledAllControls(this.grd1, false);
                    this.dataGrid_Load_Bowl.IsEnabled = false;
                }
            }
        }


        /// <summary>
        /// 상품코드 자동순번 체크 클릭시
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkBoxCodeAuto_Click(object sender, RoutedEventArgs e)
        {
            // For a new Box record, auto-numbering clears and locks the code box, so
            // AssignData_Box stores DBNull for the code.
            if (m_saveMode_Box == SaveMode.ADDNEW)
            {
                if (chkBoxCodeAuto.IsChecked.GetValueOrDefault())
                {
                    this.txtBoxCode.IsReadOnly = true;
                    this.txtBoxCode.Text = string.Empty;
                }
                else
                {
                    this.txtBoxCode.IsReadOnly = false;
                }
            }
        }

        /// <summary>
        /// Box skip: saves the state and takes the first Box piece-barcode box in or out of the tab
        /// order.
        /// </summary>
        private void chkBoxBCodeSkip_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkBoxBCodeSkip", this.chkBoxBCodeSkip.IsChecked.ToString());
            if (this.chkBoxBCodeSkip.IsChecked == true)
            {
                this.txtBoxPce_bcode1.IsTabStop = false;
            }
            else
            {
                this.txtBoxPce_bcode1.IsTabStop = true;
            }
        }

        /// <summary>
        /// Sets autobacode on the Box row when auto is on and the barcode box is empty, and sets
        /// bacodedgt when check digits are on.
        /// </summary>
        private void GetNextBcode_Box()
        {
            DataRow dr = m_dtTable_ProductBox.Rows[0];

            if (chkBoxBcodeAuto.IsChecked == true)
            {
                if ((txtBoxPce_bcode1.Text == string.Empty) || (txtBoxPce_bcode1.Text == ""))
                {
                    dr["autobacode"] = 1; //자동부여
                }
            }

            if (chkBoxBCodeChkDGT.IsChecked == true)
            {
                dr["bacodedgt"] = 1; //자동부여
            }
        }

        /// <summary>
        /// Fills an empty Box code1 from GetNewCode when its auto checkbox is on, and marks
        /// autocode 1 in the row.
        /// </summary>
        private void GetNextCode1_Box()
        {
            DataRow dr = m_dtTable_ProductBox.Rows[0];

            if (chkBoxCode1Auto.IsChecked == true)
            {
                if ((txtBoxCode1.Text == string.Empty) || (txtBoxCode1.Text == ""))
                {
                    txtBoxCode1.Text = m_dbObject_ProductBox.GetNewCode();
                    dr["autocode"] = 1;
                }
            }
        }

        /// <summary>
        /// Box code1 auto toggle: saves the state, disables the box when checked and clears it for
        /// new records only.
        /// </summary>
        private void chkBoxCode1Auto_Click(object sender, RoutedEventArgs e)
        {
            // 상품코드1 자동생성 체크
            m_cfgForm.SetValue("chkBoxCode1Auto", this.chkBoxCode1Auto.IsChecked.ToString());

            if (this.chkBoxCode1Auto.IsChecked == true)
            {
                this.txtBoxCode1.IsEnabled = !this.chkBoxCode1Auto.IsChecked.GetValueOrDefault();
                if (this.txtBoxCode1.IsEnabled == false && m_saveMode_Box == SaveMode.ADDNEW)
                {
                    this.txtBoxCode1.Text = string.Empty;
                }
            }
            else
            {
                this.txtBoxCode1.IsEnabled = !this.chkBoxCode1Auto.IsChecked.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Box barcode auto toggle: checking forces and locks skip and clears the barcode for new
        /// records; the skip state is saved last.
        /// </summary>
        private void chkBoxBcodeAuto_Click(object sender, RoutedEventArgs e)
        {
            // 상품바코드 자동생성 체크
            m_cfgForm.SetValue("chkBoxBcodeAuto", this.chkBoxBcodeAuto.IsChecked.ToString());
            if (this.chkBoxBcodeAuto.IsChecked == true)
            {
                this.chkBoxBCodeSkip.IsChecked = true;
                this.chkBoxBCodeSkip.IsEnabled = false;
                this.txtBoxPce_bcode1.IsEnabled = !this.chkBoxBcodeAuto.IsChecked.GetValueOrDefault();
                if (this.txtBoxPce_bcode1.IsEnabled == false && m_saveMode_Box == SaveMode.ADDNEW)
                {
                    this.txtBoxPce_bcode1.Text = string.Empty;
                }
            }
            else
            {
                this.chkBoxBCodeSkip.IsChecked = false;
                this.chkBoxBCodeSkip.IsEnabled = true;
                this.txtBoxPce_bcode1.IsEnabled = !this.chkBoxBcodeAuto.IsChecked.GetValueOrDefault();
            }

            m_cfgForm.SetValue("chkBoxBCodeSkip", this.chkBoxBCodeSkip.IsChecked.ToString());
        }

        private void chkBoxBCodeChkDGT_Click(object sender, RoutedEventArgs e)
        {
            // Saves the Box check-digit choice; GetNextBcode_Box reads the checkbox at save time.
            m_cfgForm.SetValue("chkBoxBCodeChkDGT", this.chkBoxBCodeChkDGT.IsChecked.ToString());
        }

        /// <summary>
        /// Box quantity change: an empty quantity counts as 0, and each auto-checked price becomes
        /// quantity × per-unit price in "#,##0" form, e.g. 24 × 500 = "12,000".
        /// </summary>
        private void txtBoxqty_TextChanged(object sender, TextChangedEventArgs e)
        {
            double inqty = 0;
            if (txtBoxqty.Text != "")
            {
                inqty = double.Parse(txtBoxqty.Text);
            }

            if (txtBoxBuyPrice != null && txtBoxBuyPrice_Hide != null && txtBoxSalePrice != null)
            {
                if (chkBoxSaleAuto.IsChecked == true)
                {
                    txtBoxSalePrice.Text = (inqty * m_dSalePrice).ToString("#,##0");
                }

                if (chkBoxBuyAuto.IsChecked == true)
                {
                    // The sync flag keeps the mirrored Box buy-price writes from going through the
                    // permission check.
                    m_bBuyPriceSync = true;
                    txtBoxBuyPrice.Text = (inqty * m_dBuyPrice).ToString("#,##0");
                    txtBoxBuyPrice_Hide.Password = (inqty * m_dBuyPrice).ToString("#,##0");
                    m_bBuyPriceSync = false;
                }
            }

        }
        /// <summary>
        /// Box barcode popup: same prefill and copy-back as the Boru one, applied only when the
        /// popup returns true.
        /// </summary>
        private void btnBoxBcode_Click(object sender, RoutedEventArgs e)
        {
            ProductPopUpBarcodeWindow popupForm = new ProductPopUpBarcodeWindow();
            popupForm.txtSBox_bcode1.Text = this.txtBoxBox_bcode1.Text;
            popupForm.txtSBox_bcode2.Text = this.txtBoxBox_bcode2.Text;
            popupForm.txtSBox_bcode3.Text = this.txtBoxBox_bcode3.Text;
            popupForm.txtSPce_bcode1.Text = this.txtBoxPce_bcode1.Text;
            popupForm.txtSPce_bcode2.Text = this.txtBoxPce_bcode2.Text;
            popupForm.txtSPce_bcode3.Text = this.txtBoxPce_bcode3.Text;
            popupForm.Owner = this.Owner;

            if (popupForm.ShowDialog() == true)
            {
                this.txtBoxBox_bcode1.Text = popupForm.ResultBox_bcode1;
                this.txtBoxBox_bcode2.Text = popupForm.ResultBox_bcode2;
                this.txtBoxBox_bcode3.Text = popupForm.ResultBox_bcode3;
                this.txtBoxPce_bcode1.Text = popupForm.ResultPce_bcode1;
                this.txtBoxPce_bcode2.Text = popupForm.ResultPce_bcode2;
                this.txtBoxPce_bcode3.Text = popupForm.ResultPce_bcode3;
            }
        }
        private void btnBoxMultiPirce_Click(object sender, RoutedEventArgs e)
        {
            // Same resource message as the Boru batch price button.
            MessageBox.Show(J3Main.Properties.Resources.Str05845);
        }

        private void txtBoxBuyPrice_TextChanged(object sender, TextChangedEventArgs e)
        {
            // 매입가 수정시 권한 체크.
            if (txtBoxBuyPrice_Hide == null || m_bBuyPriceSync)
                return;

            // Without edit permission, the visible Box buy price is reset from the hidden box.
            if (!GVar.Auth.IsEditBuyPrice)
            {
                MessageBox.Show("매입가 수정권한이 없습니다.");
                this.txtBoxBuyPrice.Text = this.txtBoxBuyPrice_Hide.Password;
                return;
            }

            if (txtBoxBuyPrice_Hide != null && txtBoxBuyPrice != null)
            {
                // Mirrors an accepted visible edit into the hidden Box box.
                txtBoxBuyPrice_Hide.Password = txtBoxBuyPrice.Text;
            }
        }

        private void txtBoxBuyPrice_Hide_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (m_bBuyPriceSync)
                return;
            // 매입가 수정시 권한 체크.
            if (!GVar.Auth.IsEditBuyPrice)
            {
                MessageBox.Show("매입가 수정권한이 없습니다.");
                // The reset of the hidden box runs under the sync flag, so this handler does not
                // react to its own write.
                m_bBuyPriceSync = true;
                this.txtBoxBuyPrice_Hide.Password = this.txtBoxBuyPrice.Text;
                m_bBuyPriceSync = false;
                return;
            }

            if (txtBoxBuyPrice_Hide != null && txtBoxBuyPrice != null)
            {
                txtBoxBuyPrice.Text = txtBoxBuyPrice_Hide.Password;
            }
        }

        /// <summary>
        /// Switches a new Box record in or out of saving by enabling or disabling its group and
        /// grid.
        /// </summary>
        private void chkSaveBoxYn_Click(object sender, RoutedEventArgs e)
        {
            if (m_saveMode_Box == SaveMode.ADDNEW)
            {
                if (this.chkSaveBoxYn.IsChecked == true)
                {
                    ControlsUtil.EnabledAllControls(this.grd2, true);
                    this.txtBoxCode1.IsEnabled = !this.chkBoxCode1Auto.IsChecked.GetValueOrDefault();
                    this.txtBoxPce_bcode1.IsEnabled = !this.chkBoxBcodeAuto.IsChecked.GetValueOrDefault();
                    this.dataGrid_Load_Box.IsEnabled = true;
                }
                else
                {
                    ControlsUtil.EnabledAllControls(this.grd2, false);
                    this.dataGrid_Load_Box.IsEnabled = false;
                }
            }
        }

        private void chkBoruSaleAuto_Click(object sender, RoutedEventArgs e)
        {
            // The state is always saved; recalculation and price-box enabling happen only under
            // config auto calculation.
            m_cfgForm.SetValue("chkBoruSaleAuto", this.chkBoruSaleAuto.IsChecked.ToString());

            if (m_bBoxAutoCalYn)
            {
                SetPriceEnabel();
                BoruAutoCal();
            }

        }

        private void chkBoruBuyAuto_Click(object sender, RoutedEventArgs e)
        {
            // Saves the Boru buy auto flag, then refreshes the enabled state and prices when
            // config auto calculation is on.
            m_cfgForm.SetValue("chkBoruBuyAuto", this.chkBoruBuyAuto.IsChecked.ToString());

            if (m_bBoxAutoCalYn)
            {
                SetPriceEnabel();
                BoruAutoCal();
            }
        }

        private void chkBoxSaleAuto_Click(object sender, RoutedEventArgs e)
        {
            // Box sale auto toggle: same save-then-recalculate pattern, using BoxAutoCal.
            m_cfgForm.SetValue("chkBoxSaleAuto", this.chkBoxSaleAuto.IsChecked.ToString());

            if (m_bBoxAutoCalYn)
            {
                SetPriceEnabel();
                BoxAutoCal();
            }
        }

        private void chkBoxBuyAuto_Click(object sender, RoutedEventArgs e)
        {
            // Box buy auto toggle: saves the flag and recalculates the Box prices under config
            // auto calculation.
            m_cfgForm.SetValue("chkBoxBuyAuto", this.chkBoxBuyAuto.IsChecked.ToString());

            if (m_bBoxAutoCalYn)
            {
                SetPriceEnabel();
                BoxAutoCal();
            }
        }

        private void chkHidePrice_Click(object sender, RoutedEventArgs e)
        {
            // The setting must be written first, because SetShowBuyPrice reads the stored value,
            // not the checkbox.
            m_cfgForm.SetValue("chkHidePrice", this.chkHidePrice.IsChecked.ToString());

            SetShowBuyPrice();
        }

        /// <summary>
        /// Shows either the plain or the hidden buy-price panels for both sides together. Without
        /// view permission, the hidden panels are always used; otherwise the stored "chkHidePrice"
        /// setting decides, and a missing setting means visible.
        /// </summary>
        private void SetShowBuyPrice()
        {
            // 매입가 보기 권한이 없으면 항상 숨긴다
            if (!GVar.Auth.IsShowBuyPrice)
            {
                this.chkHidePrice.IsChecked = true;
                dock_Borubuy_hide.Visibility = Visibility.Visible;
                dock_Borubuy.Visibility = Visibility.Collapsed;
                dock_Boxbuy_hide.Visibility = Visibility.Visible;
                dock_Boxbuy.Visibility = Visibility.Collapsed;
            }
            else
            {

                if (m_cfgForm.GetValue("chkHidePrice", false.ToString()) == false.ToString())
                {
                    this.chkHidePrice.IsChecked = false;
                    dock_Borubuy_hide.Visibility = Visibility.Collapsed;
                    dock_Borubuy.Visibility = Visibility.Visible;
                    dock_Boxbuy_hide.Visibility = Visibility.Collapsed;
                    dock_Boxbuy.Visibility = Visibility.Visible;
                }
                else
                {
                    this.chkHidePrice.IsChecked = true;
                    dock_Borubuy_hide.Visibility = Visibility.Visible;
                    dock_Borubuy.Visibility = Visibility.Collapsed;
                    dock_Boxbuy_hide.Visibility = Visibility.Visible;
                    dock_Boxbuy.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Opens the unit manager. On OK the unit list is refilled with the current selection kept,
        /// and a non-zero Code_Result is selected.
        /// </summary>
        private void btnBoxUnit_Click(object sender, RoutedEventArgs e)
        {
            ProductMakerManageWindow m_dialogMakerForm = new ProductMakerManageWindow(ProductMakerOrUnit.UNIT_MANAGE, false);
            m_dialogMakerForm.Owner = this;
            if (m_dialogMakerForm.ShowDialog() == true)
            {
                FillComboBoxUtil.Fill(
                    cmbBoxUnit,
                    ProductTable.GetFillComboBoxDataUnit(),
                    FillComboBoxUtil.TopItemType.NONE, cmbBoxUnit.SelectedValue);

                // 단순선택만 한경우(m_dialogMakerForm.Code_Result=0) 입력창은 그대로 유지시킨다.
                if (m_dialogMakerForm.Code_Result != 0)
                {
                    // 선택한 값을 바로 Set 시킨다.
                    cmbBoxUnit.SelectedValue = m_dialogMakerForm.Code_Result;
                }
            }
        }

        private void btnBoruUnit_Click(object sender, RoutedEventArgs e)
        {
            // Boru counterpart of btnBoxUnit_Click: it refreshes cmbBoruUnit after the unit
            // manager closes with OK.
            ProductMakerManageWindow m_dialogMakerForm = new ProductMakerManageWindow(ProductMakerOrUnit.UNIT_MANAGE, false);
            m_dialogMakerForm.Owner = this;
            if (m_dialogMakerForm.ShowDialog() == true)
            {
                FillComboBoxUtil.Fill(
                    cmbBoruUnit,
                    ProductTable.GetFillComboBoxDataUnit(),
                    FillComboBoxUtil.TopItemType.NONE, cmbBoruUnit.SelectedValue);

                // 단순선택만 한경우(m_dialogMakerForm.Code_Result=0) 입력창은 그대로 유지시킨다.
                if (m_dialogMakerForm.Code_Result != 0)
                {
                    // 선택한 값을 바로 Set 시킨다.
                    cmbBoruUnit.SelectedValue = m_dialogMakerForm.Code_Result;
                }
            }
        }

        /// <summary>
        /// Disables each price box whose auto checkbox is ticked and enables it otherwise. Only the
        /// visible buy-price boxes are affected; the hidden password boxes are not.
        /// </summary>
        private void SetPriceEnabel()
        {
            //수동으로 설정할 수 있는 것들. 보루
            if (this.chkBoruSaleAuto.IsChecked == true)
            {
                this.txtBoruSalePrice.IsEnabled = false;
            }
            else
            {
                this.txtBoruSalePrice.IsEnabled = true;
            }

            if (this.chkBoruBuyAuto.IsChecked == true)
            {
                this.txtBoruBuyPrice.IsEnabled = false;
            }
            else
            {
                this.txtBoruBuyPrice.IsEnabled = true;
            }

            //원박스
            if (this.chkBoxSaleAuto.IsChecked == true)
            {
                this.txtBoxSalePrice.IsEnabled = false;
            }
            else
            {
                this.txtBoxSalePrice.IsEnabled = true;
            }

            if (this.chkBoxBuyAuto.IsChecked == true)
            {
                this.txtBoxBuyPrice.IsEnabled = false;
            }
            else
            {
                this.txtBoxBuyPrice.IsEnabled = true;
            }
        }

        /// <summary>
        /// Same calculation as txtBoruqty_TextChanged, but it runs only while the Boru side is set
        /// to save, so a new record left unsaved keeps its prices.
        /// </summary>
        private void BoruAutoCal()
        {
            if (chkSaveBoruYn.IsChecked == true) //묶음 사용 여부
            {
                double inqty = 0;
                if (txtBoruqty.Text != "")
                {
                    inqty = double.Parse(txtBoruqty.Text);
                }

                // The null checks match the quantity handler; by the time this runs after load,
                // the controls exist.
                if (txtBoruBuyPrice != null && txtBoruBuyPrice_Hide != null && txtBoruSalePrice != null)
                {
                    if (this.chkBoruSaleAuto.IsChecked == true)
                    {
                        txtBoruSalePrice.Text = (inqty * m_dSalePrice).ToString("#,##0");
                    }

                    if (this.chkBoruBuyAuto.IsChecked == true)
                    {
                        m_bBuyPriceSync = true;
                        txtBoruBuyPrice.Text = (inqty * m_dBuyPrice).ToString("#,##0");
                        txtBoruBuyPrice_Hide.Password = (inqty * m_dBuyPrice).ToString("#,##0");
                        m_bBuyPriceSync = false;
                    }
                }
            }

        }

        /// <summary>
        /// Box counterpart of BoruAutoCal: it recalculates the auto-checked prices from txtBoxqty,
        /// but only while chkSaveBoxYn is ticked.
        /// </summary>
        private void BoxAutoCal()
        {
            if (chkSaveBoxYn.IsChecked == true) //박스 사용 여부
            {
                double inqty = 0;
                if (txtBoxqty.Text != "")
                {
                    inqty = double.Parse(txtBoxqty.Text);
                }

                if (txtBoxBuyPrice != null && txtBoxBuyPrice_Hide != null && txtBoxSalePrice != null)
                {
                    if (this.chkBoxSaleAuto.IsChecked == true)
                    {
                        txtBoxSalePrice.Text = (inqty * m_dSalePrice).ToString("#,##0");
                    }

                    if (this.chkBoxBuyAuto.IsChecked == true)
                    {
                        m_bBuyPriceSync = true;
                        txtBoxBuyPrice.Text = (inqty * m_dBuyPrice).ToString("#,##0");
                        txtBoxBuyPrice_Hide.Password = (inqty * m_dBuyPrice).ToString("#,##0");
                        m_bBuyPriceSync = false;
                    }
                }
            }
        }

        /// <summary>
        /// Selecting all right away could be undone while the editor is still being shown, so
        /// BeginInvoke defers SelectAll until the dispatcher has finished the current work.
        /// </summary>
        private void tableView_Load_ShownEditor(object sender, EditorEventArgs e)
        {
            // 편집기가 생성된 직후 BeginInvoke로 지연시켜 전체 선택한다.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        /// <summary>
        /// Reacts only after the window has loaded and only when the column change came from Enter.
        /// It checks the Box grid and moves the Box view to the next cell when the new column
        /// cannot be edited.
        /// </summary>
        private void dataGrid_Load_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (!this.IsLoaded)
                return;

            if (Keyboard.IsKeyDown(Key.Return) == false && dataGrid_Load_Box.IsEnterKeyPressed == false)
                return;

            // 편집 불가 컬럼은 건너뛰고 다음 셀로 이동한다.
            if (!IsTabStopColumn_Load(e.NewColumn.FieldName))
            {
                tableView_Load_Box.MoveNextCell();
            }
        }

        /// <summary>
        /// Returns false for an unknown field or for a column whose AllowEditing is
        /// DefaultBoolean.False; True and Default both count as editable.
        /// </summary>
        private bool IsTabStopColumn_Load(String _fieldName)
        {
            bool result = true;

            if (this.dataGrid_Load_Box.Columns[_fieldName] == null)
                return false;

            if ((DefaultBoolean)this.dataGrid_Load_Box.Columns[_fieldName].GetValue(GridColumn.AllowEditingProperty) == DefaultBoolean.False)
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Load-place setup for a new record on either side. It uses the opened product's Code as
        /// the template source, or "-1" when that side's load-place checkbox is off, which yields
        /// one blank row per storehouse.
        /// </summary>
        private void LoadPplaceTable(bool IsBowl)
        {
            string sQry;
            string strCode = Code;
            if (IsBowl && chkBoruLoadplace.IsChecked == false)
            {
                strCode = "-1";
            }

            if (!IsBowl && chkBoxLoadplace.IsChecked == false)
            {
                strCode = "-1";
            }

            // 신규등록인 경우 -1값을 넘겨서 비어있는 테이블을 리턴한다.
            sQry = LoadPplaceTableSQL(strCode);

            // The first call loads the table and keys it by scode. A later call reuses it when it
            // already has rows, so both sides can share one DataTable instance.
            if (m_dtTable_Product_Loadplace == null || m_dtTable_Product_Loadplace.Rows.Count < 1)
            {
                m_dtTable_Product_Loadplace = GVar.Db.GetDataTable(sQry, true, false);
                GVar.Db.CreateTablePrimaryKey(m_dtTable_Product_Loadplace, new[] { "scode" });
            }

            if (IsBowl)
            {
                if (chkBoruLoadplace.IsChecked == false)
                {
                    // With the checkbox off, the table is reloaded from the "-1" query; this
                    // reload does not get the scode primary key.
                    m_dtTable_Product_Loadplace = GVar.Db.GetDataTable(sQry, true, false);
                }
                dataGrid_Load_Bowl.ItemsSource = m_dtTable_Product_Loadplace;
                m_dtTable_Product_Loadplace_Bowl = m_dtTable_Product_Loadplace;

                // Set for every new record, so IsValid_* treat load places as changed even when
                // the user never edits the grid.
                m_bLoadTouch = true;
            }
            else
            {
                if (chkBoxLoadplace.IsChecked == false)
                {
                    m_dtTable_Product_Loadplace = GVar.Db.GetDataTable(sQry, true, false);
                }
                dataGrid_Load_Box.ItemsSource = m_dtTable_Product_Loadplace;
                m_dtTable_Product_Loadplace_Box = m_dtTable_Product_Loadplace;

                m_bLoadTouch = true;
            }

            // 복사 모드일때만 원본 상품의 적재위치가 있으면 변경으로 본다.
            if (m_saveMode == SaveMode.COPY)
            {
                // The DataTable filter matches rows copied from the source product; Code must be
                // numeric here, or Select raises an expression error.
                if (m_dtTable_Product_Loadplace.Select("pcode = " + Code).Length > 0)
                {
                    m_bLoadTouch = true;
                }
            }

            // Adds every distinct load-place name in the database to this side's dropdown.
            // Items.Add appends without checking what is already there.
            DataTable dtloadplace = GVar.Db.GetDataTable("SELECT loadplace FROM product_loadplace GROUP BY loadplace", true, false);
            if (dtloadplace.Rows.Count > 0)
            {
                foreach (DataRow loadplace in dtloadplace.Rows)
                {
                    if (IsBowl)
                    {
                        if (loadplace["loadplace"] != DBNull.Value)
                        {
                            cmbLoadPlace_Bowl.Items.Add(loadplace["loadplace"].ToString());
                        }
                    }
                    else
                    {
                        if (loadplace["loadplace"] != DBNull.Value)
                        {
                            cmbLoadPlace_Box.Items.Add(loadplace["loadplace"].ToString());
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Load-place setup for an existing Boru record: it uses the record's own code, or "-1"
        /// when the code is missing. Unlike LoadPplaceTable, it does not set m_bLoadTouch except in
        /// copy mode.
        /// </summary>
        private void LoadPplaceTable_Bowl()
        {
            string sQry;
            string strCode;
            if (m_dtTable_ProductBoru.Rows.Count < 1 || m_dtTable_ProductBoru.Rows[0]["code"].ToString() == "")
            {
                strCode = "-1";
            }
            else
            {
                strCode = m_dtTable_ProductBoru.Rows[0]["code"].ToString();
            }

            // 신규등록인 경우 -1값을 넘겨서 비어있는 테이블을 리턴한다.
            sQry = LoadPplaceTableSQL(strCode);

            // Loads and keys the table only when it is not loaded yet or is empty.
            if (m_dtTable_Product_Loadplace_Bowl == null || m_dtTable_Product_Loadplace_Bowl.Rows.Count < 1)
            {
                m_dtTable_Product_Loadplace_Bowl = GVar.Db.GetDataTable(sQry, true, false);
                GVar.Db.CreateTablePrimaryKey(m_dtTable_Product_Loadplace_Bowl, new[] { "scode" });
            }

            dataGrid_Load_Bowl.ItemsSource = m_dtTable_Product_Loadplace_Bowl;

            // 복사 모드일때만 원본 상품의 적재위치가 있으면 변경으로 본다.
            if (m_saveMode == SaveMode.COPY)
            {
                // In copy mode, rows whose pcode equals the opened product's code count as a
                // load-place change.
                if (m_dtTable_Product_Loadplace_Bowl.Select("pcode = " + Code).Length > 0)
                {
                    m_bLoadTouch = true;
                }
            }

            // Fills the Boru dropdown with every distinct load-place name in the database.
            DataTable dtloadplace = GVar.Db.GetDataTable("SELECT loadplace FROM product_loadplace GROUP BY loadplace", true, false);
            if (dtloadplace.Rows.Count > 0)
            {
                foreach (DataRow loadplace in dtloadplace.Rows)
                {
                    if (loadplace["loadplace"] != DBNull.Value)
                    {
                        cmbLoadPlace_Bowl.Items.Add(loadplace["loadplace"].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Box counterpart of LoadPplaceTable_Bowl: it binds the Box grid to the existing Box
        /// record's own load places.
        /// </summary>
        private void LoadPplaceTable_Box()
        {
            string sQry;
            string strCode;

            if (m_dtTable_ProductBox.Rows.Count < 1 || m_dtTable_ProductBox.Rows[0]["code"].ToString() == "")
            {
                strCode = "-1";
            }
            else
            {
                strCode = m_dtTable_ProductBox.Rows[0]["code"].ToString();
            }

            // 신규등록인 경우 -1값을 넘겨서 비어있는 테이블을 리턴한다.
            sQry = LoadPplaceTableSQL(strCode);

            // Loads the Box table only if it is not already loaded with rows, and keys it by
            // scode.
            if (m_dtTable_Product_Loadplace_Box == null || m_dtTable_Product_Loadplace_Box.Rows.Count < 1)
            {
                m_dtTable_Product_Loadplace_Box = GVar.Db.GetDataTable(sQry, true, false);
                GVar.Db.CreateTablePrimaryKey(m_dtTable_Product_Loadplace_Box, new[] { "scode" });
            }

            dataGrid_Load_Box.ItemsSource = m_dtTable_Product_Loadplace_Box;

            // 복사 모드일때만 원본 상품의 적재위치가 있으면 변경으로 본다.
            if (m_saveMode == SaveMode.COPY)
            {
                // In copy mode, load places carried over from the opened product mark the Box side
                // as changed.
                if (m_dtTable_Product_Loadplace_Box.Select("pcode = " + Code).Length > 0)
                {
                    m_bLoadTouch = true;
                }
            }

            // Adds every distinct load-place name to the Box dropdown.
            DataTable dtloadplace = GVar.Db.GetDataTable("SELECT loadplace FROM product_loadplace GROUP BY loadplace", true, false);
            if (dtloadplace.Rows.Count > 0)
            {
                foreach (DataRow loadplace in dtloadplace.Rows)
                {
                    if (loadplace["loadplace"] != DBNull.Value)
                    {
                        cmbLoadPlace_Box.Items.Add(loadplace["loadplace"].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Builds one row for every storehouse linked to the user's office, ordered by scode, with
        /// the product's load place left-joined. Storehouses without an entry get pcode -1 and an
        /// empty loadplace, and their min and max quantities come back null. A non-numeric code
        /// becomes -1. For example, if the office has storehouses 1 and 2 and the product has a
        /// load place only in 2, two rows come back and row 1 has pcode -1.
        /// </summary>
        private string LoadPplaceTableSQL(string _code)
        {
            long nCode;
            if (!long.TryParse(_code, out nCode)) { nCode = -1; }

            string sQry = " select "
                        + " a.ocode, ifnull(c.pcode, -1) as pcode, a.scode, b.name as sname,  "
                        + " ifnull(c.loadplace,'') as loadplace, "
                        + " c.min_optimum_qty as min_optimum_qty, "
                        + " c.max_optimum_qty as max_optimum_qty "
                        + " from office_x_storehouse as a "
                        + " inner join storehouses as b on a.scode = b.code "
                        + " left join product_loadplace as c on  "
                        + " a.ocode = c.ocode  "
                        + " and a.scode = c.scode  "
                        + " and c.pcode = " + nCode.ToString() + " where "
                        + " a.ocode = " + GVar.LoginUser.OfficeCode.ToString()
                        + " order by a.scode ";
            // The returned query embeds the parsed number and the office code directly in the SQL
            // text.
            return sQry;
        }

        /// <summary>
        /// When a cell is cleared to DBNull, the column type's non-null default from
        /// GetDbNotNullValue is written into the row instead. Only a real change marks m_bLoadTouch
        /// and adds the value to the dropdown list.
        /// </summary>
        private void tableView_Load_Box_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // 모두 지우면 널로 변하면서 그리드뷰가 사라지므로 기본값으로 채운다.

            object newValueParam = e.Value;
            var dataRow = ((DataRowView)e.Row).Row;

            if (newValueParam == System.DBNull.Value)
            {
                newValueParam = GVar.Db.GetDbNotNullValue(m_dtTable_Product_Loadplace_Box.Columns[e.Column.FieldName].DataType);
                dataRow[e.Column.FieldName] = newValueParam;
            }

            // The reference check catches the same boxed object, and Equals catches equal values,
            // so re-entering the old value does not count as a change.
            if ((e.OldValue == newValueParam) || e.OldValue.Equals(newValueParam))
            {
                return;
            }

            // A newly typed load place is added to the dropdown so later rows can pick it.
            if (!this.cmbLoadPlace_Box.Items.Contains(newValueParam))
            {
                this.cmbLoadPlace_Box.Items.Add(newValueParam);
            }

            // This flag lets IsValid_* save the record even when none of its product fields
            // changed.
            m_bLoadTouch = true;
        }

        /// <summary>
        /// Boru-grid counterpart of tableView_Load_Box_CellValueChanged; the default value is taken
        /// from the Bowl table's column type.
        /// </summary>
        private void tableView_Load_Bowl_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // 모두 지우면 널로 변하면서 그리드뷰가 사라지므로 기본값으로 채운다.

            object newValueParam = e.Value;
            var dataRow = ((DataRowView)e.Row).Row;

            if (newValueParam == System.DBNull.Value)
            {
                // Writes the type default into the row so the cell never holds DBNull.
                newValueParam = GVar.Db.GetDbNotNullValue(m_dtTable_Product_Loadplace_Bowl.Columns[e.Column.FieldName].DataType);
                dataRow[e.Column.FieldName] = newValueParam;
            }

            if ((e.OldValue == newValueParam) || e.OldValue.Equals(newValueParam))
            {
                return;
            }

            // Adds a newly typed load place to the Boru dropdown.
            if (!this.cmbLoadPlace_Bowl.Items.Contains(newValueParam))
            {
                this.cmbLoadPlace_Bowl.Items.Add(newValueParam);
            }

            // Marks the load places as changed so saving can go ahead without product edits.
            m_bLoadTouch = true;
        }

        private void chkBoruLoadplace_Click(object sender, RoutedEventArgs e)
        {
            // Only saves the setting; it takes effect the next time Window_Loaded runs
            // LoadPplaceTable.
            m_cfgForm.SetValue("chkBoruLoadPlaceAuto", this.chkBoruLoadplace.IsChecked.ToString());
        }

        private void chkBoxLoadplace_Click(object sender, RoutedEventArgs e)
        {
            // Saves the Box load-place choice, which LoadPplaceTable reads from the checkbox on
            // the next load.
            m_cfgForm.SetValue("chkBoxLoadPlaceAuto", this.chkBoxLoadplace.IsChecked.ToString());
        }
    }
    #endregion
}

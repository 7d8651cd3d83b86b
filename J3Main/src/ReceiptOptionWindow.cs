using System.Windows;
using System.Windows.Media;
using Microsoft.Win32;
using MjLib;
using J3Main.Properties;
using System.Printing;
using J3Main;
using System.Data;
using System.Windows.Controls;
using J3Main.BaseClasses;
using MjLib.DB;
using System.Windows.Forms;

namespace J3Main
{
    /// <summary>
    /// ReceiptOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ReceiptOptionWindow : Window
    {
        IConfigManager m_cfgForm;
        ReceiptManageUC.Mode m_PublishMode;
        bool m_IsPublished;
        #region 프로퍼티 선언부분

        public int PrintPapaerType { get; set; }
        public int EmailPapaerType { get; set; }
        public double marginX { get; set; }
        public double marginY { get; set; }
        public string PrinterName { get; set; }
        public bool IsPrintSeal { get; set; }
        public string Seal { get; set; }
        public string OfficeSeal { get; set; }
        public double SealSize { get; set; }
        public int SealKind { get; set; }

        public bool IsVatInclude { get; set; }
        public int PrintSheetCount { get; set; }
        public bool IsContinuePrint { get; set; }
        public bool IsSkipPreview { get; set; }
        public bool IsUseNotice { get; set; }
        public string Notice { get; set; }
        public bool IsPrintBankbook { get; set; }
        public string Bankbook { get; set; }
        public string MultiBankBook { get; set; }
        public int BankbookFontSize { get; set; }
        public bool IsCustBankBook { get; set; }
        public int CustBankType { get; set; }
        public string Unit { get; set; }
        public bool UnitCust { get; set; }
        public int PrintA4HalfPaperUpDown { get; set; }
        public bool IsPrintA4HalfIssueDateTime { get; set; }
        public bool IsLastPageUseNoticeView { get; set; }
        public string ReceiptTypeTitle { get; set; }
        public string IxtatixNotice { get; set; }
        public bool IsShowZeroAmount { get; set; }
        public bool IsSumAmt { get; set; }
        public bool IsSumAmtEach { get; set; }
        public bool IsA4HalfPrintBankBook { get; set; }
        // 세로 출력시 전달일자 인쇄 여부
        public bool IsPrintIssueDate { get; set; }
        public bool IsPrintIssueDay { get; set; }
        // 자유날짜 인쇄
        public bool IsFreeIssueDate { get; set; }
        public string FreeIssueDate { get; set; }
        // 전표번호 출력여부
        public bool IsPrintDealNum { get; set; }
        // 전표번호 제일 앞에 지사코드 넣어서 출력
        public int Office { get; set; }
        public bool IsLoginOffice { get; set; }
        public bool IsPrintCustCode2 { get; set; }
        public bool IsPrintCustMemo { get; set; }
        public bool IsPrintCustMemoTo { get; set; }
        public bool IsPrintFromInfo { get; set; }
        public bool IsPrintFromCharge { get; set; }
        public int PrintCharge { get; set; }
        public bool IsPrintFromTel { get; set; }
        public int PrintFromTel { get; set; }
        public int PrintFromTelLoc { get; set; }
        // 출력글자크기
        public double ToFontSize { get; set; }
        public double FromFontSize { get; set; }
        public double CompSnFontSize { get; set; }
        public bool IsPrintToCharge { get; set; }
        public bool IsPrintToTel { get; set; }
        public int PrintToTel { get; set; }
        public int PrintToTelLoc { get; set; }
        public bool IsPrintSlipBigo { get; set; }
        public int PrintSlipBigo { get; set; }
        public bool IsPrintZeroAmount { get; set; }
        public bool IsPrintZeroQty { get; set; }
        public bool IsPrintRcptBold { get; set; }
        public bool IsProjectNameView { get; set; }
        public int ProjectNamePoint { get; set; }
        public bool IsProjectMail { get; set; }
        // 프로젝트정보 출력여부
        public bool IsProjectInfoView { get; set; }
        // 프로젝트주소 출력여부
        public bool IsProjectAddrView { get; set; }
        // 과세/면세구분 출력여부
        public bool IsVatTypeView { get; set; }
        // 주의사항 내용색상 선택
        public System.Windows.Media.Color NoticeColor { get; set; }
        // 물건표에만 주의사항 넣기
        public bool IsUseNote_Brameza { get; set; }
        // 거래처 메모 글자 크기 설정
        public double CustMemoFontSize { get; set; }
        // 거래처 메모 규격 슬립매무시
        public bool Is42LineDotYn { get; set; }
        // 규격,비고 글자크기 작게처리
        public bool SlipBigoFontSizeYn { get; set; }
        // 비고 글자크기
        public int SlipBigoFontSize { get; set; }
        // 품목출력-	순번 출력
        public bool IsPrintDealSeq { get; set; }
        // 품목출력-	판매일자 출력
        public bool IsPrintDealdate { get; set; }
        // 품목출력-	바코드 출력
        public bool IsPrintBarcode { get; set; }
        // 바코드 바구니형으로 출력
        public int PrintBarcodeType { get; set; }
        // 바구니형으로 출력 할때의 5행 6행에 표기되는 내용
        public int PrintBarcodeNo { get; set; }
        // 품목출력-	규격 분리
        public bool IsProdSplitNorm { get; set; }
        // 거래처 품목 별칭 출력
        public bool IsUseCustProdName { get; set; }
        // 품목출력-	규격 문자 최대길이
        public double NormLen { get; set; }
        // 품명 길이 자동조절
        public double ProdNameFontSize { get; set; }
        // 수량,단가,공급가액 길이 자동조절
        public int PriceAmtFontSize { get; set; }
        // 주의사항 길이 자동조절
        public int NoticeFontSize { get; set; }
        public int BottomFontSize { get; set; }
        //품목출력-	2번째줄  규격 문자 최대길이
        public int NormLen2 { get; set; }
        //품목출력-	재고출력
        public bool IsNormContainStock { get; set; }
        //품목출력-	출발지 규격 출력
        public bool IsPrintFromNorm { get; set; }
        //품목출력-	도착지 규격 출력
        public bool IsPrintToNorm { get; set; }
        //품목출력-	규격 출력 좌우 분리
        public bool IsPrintNormSideRemarks { get; set; }
        public bool IsPrintSameNorm { get; set; }
        // 반품처리 출력
        public bool IsReturnColor { get; set; }
        //품목출력-	단가 출력
        public bool IsPrintPrice { get; set; }
        //품목출력-	공급가액 출력
        public bool IsPrintAmount { get; set; }
        //품목출력-	부가세액 출력
        public bool IsPrintVat { get; set; }
        public bool IsAddVat { get; set; }
        public bool IsPriceADDVat { get; set; }
        public bool IsPrintVatRemarks { get; set; }
        public int PrintVatRemarksType { get; set; }
        public int PrintVatRemarksType1 { get; set; }
        //품목출력-전잔금 누계 표시
        public bool IsDcChangeTotal { get; set; }
        //품목출력-수량 누계 표시
        public bool IsPrintQntSum { get; set; }

        public bool IsPrintReceive { get; set; }
        public bool IsPrintReceiveDealDate { get; set; }
        public bool IsReceiveDealType { get; set; }
        public bool IsSliptypeView { get; set; }
        public bool IsPrintUnit_Recipt { get; set; }
        public bool IsSlipTypeSort { get; set; }
        public bool IsPrintReceiveToday { get; set; }
        public bool IsPrintReceiveBigoPoint { get; set; }
        public string PrintReceiveColor { get; set; }
        //N/A품목 수량출력
        public bool IsBoxQtyView { get; set; }
        public bool IsReceiveDC { get; set; }
        //< 반려전표 2줄출력, 정상전표 1줄출력>
        public bool IsTwoLn { get; set; }
        // Pcs,CS단위 수정
        public bool IsQtyUnit { get; set; }
        public int PrevSalePrice { get; set; }


        // 사원별-거래처별로 출력
        public bool IsAllPntDealdate { get; set; }

        public bool IsProdLot_Cp2201 { get; set; }

        // 재고마이너스 표시
        public bool IsCurrentQtyMinus { get; set; }

        public bool IsAllDealdate { get; set; }

        public bool IsNormToRcpersalarycode { get; set; }

        public bool IsPrintUnit { get; set; }

        // 출고증 Optionㅇㅔ서 세팅된 값을 Report로 전달
        public bool IsPrintTotalAmount { get; set; }
        public int PrintTotalAmountType { get; set; }
        public bool IsPrintSupplyPriceVat { get; set; }
        public bool IsPrintReceivable { get; set; }
        public bool IsPrintBeforeReceivable { get; set; }
        public bool IsShowLastReceivable { get; set; }
        public int PrintlastReceivbleType { get; set; }
        public bool IsAutoCostOffset { get; set; }
        public int AutoCostOffsetType { get; set; }
        public bool IsReceivableContainReceive { get; set; }
        public bool IsPrintPoint { get; set; }

        public int IsReceivableType { get; set; }

        public bool IsReCal { get; set; }

        public bool IsCustAbbreviation1 { get; set; }
        public bool IsCustAbbreviation2 { get; set; }

        public bool IsToolSmartOrder { get; set; }
        public bool IsBoxZeroView { get; set; }
        public bool IsBowlZeroView { get; set; }
        public bool IsPceZeroView { get; set; }

        public bool IsBigoYN { get; set; }

        public BizMode IsBizMode { get; set; }
        /// <summary>장비 명세표로 열 때 (미수, 포인트, 입금 항목을 숨김); 여는 쪽이 정한다.</summary>
        public bool IsEquipment { get; set; }

        public bool IsSlipBigo { get; set; }

        public bool IsAskPrintNotice { get; set; }

        public bool IsReturnProduct { get; set; }

        public bool IsDcRed { get; set; }
        public bool IsDayofweek { get; set; }

        public int IsPrintCustCode2Supplier { get; set; }
        public bool IsQntSumZeroView { get; set; }
        public bool IsAutoFontSize { get; set; }
        public bool IsTaxProductMark { get; set; }
        // 지사에서 출력시 다른 지사 발주 표시
        public bool IsPrintAllCharge { get; set; }

        public int ReturnColorType { get; set; }

        public bool UseWatermark { get; set; }
        public int WatermarkPrintTarget { get; set; }

        #endregion

        #region 생성자 및 멤버변수 선언

        string m_helpAddr = "http://help.example/manage/guide_view.php?code=67";
        string m_helpBankAddr = "http://help.example/manage/guide_view.php?code=69";

        public ReceiptOptionWindow(int _iOcode = -1, bool _bComHidden = false)
        {
            // InitializeComponent must run first so the XAML controls exist before
            // LoadReceiptOptions fills them from the saved settings.
            InitializeComponent();
            FillIndexCombos();
            // Settings are keyed by this class's type name, so renaming the class points it at a
            // different stored configuration and the saved options would no longer be found.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);

            // The helper wraps the same configuration object, so it must be created after
            // m_cfgForm is set and before options are loaded through it.
            m_helper = new OptionWindowHelper(m_cfgForm);

            m_bComHidden = _bComHidden;

            // In this constructor the options load before the office code below is resolved, so
            // any office-dependent loading sees m_iOcode still at its default of 0.
            LoadReceiptOptions();

            // Set after loading, so whatever the load produced for the business mode is always
            // replaced by SALE.
            IsBizMode = BizMode.SALE;

            m_iOcode = _iOcode;
            // -1 is the "no office given" value; it falls back to the logged-in user's office, so
            // callers never need to pass an explicit code for their own office.
            if (m_iOcode == -1)
            {
                m_iOcode = GVar.LoginUser.OfficeCode;
            }
        }

        private string m_title
        {
            get;
            set;
        }
        /// <summary>
        /// Used when opening from receipt management; the publish mode and published flag are kept
        /// so the dialog can behave according to how the receipt is being issued.
        /// </summary>
        public ReceiptOptionWindow(ReceiptManageUC.Mode _mode, bool _isPublished, bool _stockMove = false, int _iOcode = -1)
        {
            InitializeComponent();
            FillIndexCombos();
            m_PublishMode = _mode;
            m_IsPublished = _isPublished;
            // Same per-class settings key as the other constructor, so both entry points read and
            // write one shared set of options.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);

            // The default title is replaced only when the dialog is opened for stock movement.
            m_title = Properties.Resources.Str01969;
            if(_stockMove)
            {
                // Only set on the stock-move path; otherwise it keeps its default of false.
                m_StockMove = _stockMove;
                m_title = Properties.Resources.Str05432;
            }

            m_helper = new OptionWindowHelper(m_cfgForm);
            
            // Here the office code is resolved before LoadReceiptOptions runs, so loading can
            // already use the real office; moving this below the load would change that.
            m_iOcode = _iOcode;
            if (m_iOcode == -1)
            {
                m_iOcode = GVar.LoginUser.OfficeCode;
            }

            LoadReceiptOptions();

            // As in the other constructor, the business mode is forced to SALE after loading.
            IsBizMode = BizMode.SALE;
        }

        #endregion

        /// <summary>
        /// The combos whose options are loaded and saved by index get the items their readers switch on (the code-built
        /// view leaves them empty, so loading selected nothing and saving wrote -1). Texts are those the code's comments
        /// give (ReceiptPrint.RcptA: 전화/휴대전화/팩스/담당자, 거래처 담당자/입력자; ReceiptPrint: 위만/아래만/모두;
        /// ReceiptManageUC.ReceivableData: 미수금/전일미수금/전일잔고), the field the print reads, or the size (index + 10);
        /// items whose texts are not in the sources have none.
        /// </summary>
        private void FillIndexCombos()
        {
            string[] tel = { "전화", "휴대전화", "팩스", "담당자" };
            string[] halves = { "모두", "위만", "아래만" };
            string[] fontSizes = { "10", "11", "12", "13" };    // the print adds 10 to the index (3, the default, prints at 13)
            Items(cmbPrintFromTel, tel);
            Items(cmbPrintToTel, tel);
            Items(cmbPrintCharge, "거래처 담당자", "입력자");
            foreach (System.Windows.Controls.ItemsControl font in new System.Windows.Controls.ItemsControl[] {
                cmbFromFontSize, cmbToFontSize, cmbCompSnFontSize, cmbBankbookFontSize, cmbCustMemoFont, cmbSlipBigoFont })
                Items(font, fontSizes);
            Items(cmbPrintA4HalfPaperUpDown, halves);
            Items(cmbWatermarkTarget, halves);
            Items(cmbPrintCustCode2Supplier, "모두", "위만");
            Items(cmbPrintBarcodeNo, "pce_bcode1", "pce_bcode2", "pce_bcode3", "box_bcode1", "box_bcode2", "box_bcode3");
            Items(cmbReceivableType, "미수금", "전일미수금(??원+???원)", "전일잔고(??원)");
            Items(cmbCustBankType, "bankbook_code_sale", "cms_acntnumber");       // 0 the sales bank book, 1 the CMS account
            Items(cmbAutoCostOffsetType, null, "autocostoffset_yn");             // 1 reads the customer's offset flag
            Items(cmbPrintTotalAmountType, null, null, null);                    // 0 first page, 1 last page, else every page
            Items(cmbLastReceivableType, null, null);                            // 0 current balance, else as of the slip date
            Items(cmbProjectNamePoint, null, null);
            Items(cmbPrevSalePrice, null, null);                                 // not 0: the change is marked
            Items(cmbReturnColorType, null, null, null);
            // 바코드종류 0-3 (ReceiptManageUC.ProductLines.cs:187-231) before the view's own item, 4 (규격 바코드 용량포함형)
            InsertItems(cmbPrintBarcodeType, 0, "규격바코드", "제조사 바코드", "단품 바코드", "제조사+공급사바코드");
            cmbBacodeLabel.Content = "규격 바코드 용량포함형";
            // 비고유형1 0-7 (ReceiptManageUC.ProductLines.cs:304-337) around the view's 3, 4, 6 and 7: the field the print reads
            InsertItems(cmbPrintRemarksType1, 0, "remarks", "prod_remarks", "prod_loadplace");
            InsertItems(cmbPrintRemarksType1, 5, "maker_name");
        }

        private static void InsertItems(System.Windows.Controls.ItemsControl _combo, int _index, params string[] _texts)
        {
            foreach (string text in _texts)
                _combo.Items.Insert(_index++, new System.Windows.Controls.ComboBoxItem { Content = text });
        }

        private static void Items(System.Windows.Controls.ItemsControl _combo, params string[] _texts)
        {
            InsertItems(_combo, _combo.Items.Count, _texts);
        }


        /// <summary>
        /// Selects the seal output option used when the dialog serves stock movement instead of
        /// sales.
        /// </summary>
        private bool m_StockMove;    //재품이동시 봉인출력값 옵션

        private System.Data.DataTable m_dtReceiptType;
        public ReceiptOptionWindow.Result m_Result;
        /// <summary>
        /// Holds the office code; -1 on input is never kept, because both constructors replace it
        /// with the login user's office.
        /// </summary>
        public int m_iOcode;
        
        OptionWindowHelper m_helper;

        /// <summary>
        /// Public and writable after construction.
        /// </summary>
        public bool m_bComHidden = false;
    }

}

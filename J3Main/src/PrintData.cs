// 명세표 인쇄 자료: one slip as the receipt screens (ReceiptManageUC, StockMoveReceiptUC, SaleOrderSaveUC,
// the invoice output screens) hand it to ReceiptPrint, which draws it into PrintPreviewWindow. Written from
// those callers (the first commit has no file of it): the members they set and read, and the constructors
// they call.
using System.Collections.Generic;
using System.Windows.Media;
using J3Main.BaseClasses;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// 전표 하나의 인쇄 자료 (공급자, 공급받는자, 품목, 합계와 전표 머리)
    /// </summary>
    public class PrintData
    {
        public int PageCount { get; }
        public FromInfo From { get; }
        public ToInfo To { get; }
        public List<ProductInfo> ProductList { get; }
        public TotalInfo Total { get; }
        public string DealdateFrom { get; }
        public string DealdateTo { get; }
        public string DealnumFrom { get; }
        public string DealnumTo { get; }
        public string ChargeName { get; }
        public string SlipBigo { get; }
        /// <summary>부가세 표시 구분: -1 표시 안 함, 0 면세, 1 별도, 2 포함, 3 영세</summary>
        public int VatType { get; }
        /// <summary>미수금 인쇄 구분 (전표의 print_recvbl)</summary>
        public int iPrintReceivableType { get; }
        /// <summary>사인이미지 등록번호 (sign_img.nidx, "0" 사인 없음)</summary>
        public string Sign_nidx { get; }
        /// <summary>명세표 인쇄 횟수 (receipt_print_cnt)</summary>
        public int Print_Cnt { get; }
        public Color NoticeColor { get; }
        public string Notice { get; }
        /// <summary>양식만 인쇄 (자료 없는 빈 양식)</summary>
        public bool OnlyPrintForm { get; }
        public int Midx { get; }
        /// <summary>입금액 글자색 (명세표 옵션의 입금액색상)</summary>
        public Color ReceiveTxtColor { get; }
        /// <summary>명세표 옵션에서 고른 여러 계좌의 은행, 계좌번호, 예금주</summary>
        public string MultiBankAccountFullInfo { get; }

        /// <param name="_options">명세표 인쇄 옵션 (입금액색상, 다중계좌번호)</param>
        /// <param name="_key">전표를 묶은 키 (midx 또는 거래처코드); the callers keep it, no form prints it</param>
        /// <param name="_pageCount">이 전표가 차지하는 페이지 수</param>
        /// <param name="_printRecvbl">미수금 인쇄 구분</param>
        /// <param name="_reserve1">passed empty by every caller and read by no form</param>
        /// <param name="_reserve2">passed 0 by every caller and read by no form</param>
        /// <param name="isWebCustomer">true only for ReceiptManageUC's form-only print (no slip data): only the form is drawn</param>
        public PrintData(ReceiptOptionWindow _options, string _key, int _pageCount, FromInfo _from, ToInfo _to, List<ProductInfo> _productList, TotalInfo _total,
            string _dealdateFrom, string _dealdateTo, string _dealnumFrom, string _dealnumTo, string _chargeName, string _slipBigo,
            int _vatType = -1, int _printRecvbl = 0, string _signNidx = "0", string _reserve1 = "", int _printCnt = 0, Color _noticeColor = default(Color),
            string _notice = "", double _reserve2 = 0, bool isWebCustomer = false, int _midx = 0)
        {
            PageCount = _pageCount;
            From = _from;
            To = _to;
            ProductList = _productList;
            Total = _total;
            DealdateFrom = _dealdateFrom;
            DealdateTo = _dealdateTo;
            DealnumFrom = _dealnumFrom;
            DealnumTo = _dealnumTo;
            ChargeName = _chargeName;
            SlipBigo = _slipBigo;
            VatType = _vatType;
            iPrintReceivableType = _printRecvbl;
            Sign_nidx = _signNidx;
            Print_Cnt = _printCnt;
            NoticeColor = _noticeColor;
            Notice = _notice;
            OnlyPrintForm = isWebCustomer;
            Midx = _midx;

            // 입금액색상 is kept as the decimal text of an Int32 whose bytes are A, R, G, B (ReceiptOptionWindow).
            ReceiveTxtColor = Colors.Black;
            if (!string.IsNullOrEmpty(_options.PrintReceiveColor))
            {
                byte[] bytes = System.BitConverter.GetBytes(System.Convert.ToInt32(_options.PrintReceiveColor));
                ReceiveTxtColor = Color.FromArgb(bytes[0], bytes[1], bytes[2], bytes[3]);
            }
            // 다중계좌번호 is a comma-separated list of bankbook nidx values.
            MultiBankAccountFullInfo = string.IsNullOrEmpty(_options.MultiBankBook) ? string.Empty : BankbookTable.GetFullData(_options.MultiBankBook, GVar.Db);
        }
    }

    /// <summary>
    /// 공급자 정보
    /// </summary>
    public class FromInfo
    {
        public string CompSn = string.Empty, CompName = string.Empty, CeoName = string.Empty, AddrM = string.Empty, AddrD = string.Empty;
        public string BizStats = string.Empty, BizItem = string.Empty, Telno = string.Empty, Faxno = string.Empty, Hpno = string.Empty, Email = string.Empty;
        /// <summary>전화, 팩스 등을 묶은 인쇄용 연락처</summary>
        public string PrintTel = string.Empty;
        public string Charge_name = string.Empty, Charge_hp_no = string.Empty, Creator_name = string.Empty, Creator_hp_no = string.Empty;
    }

    /// <summary>
    /// 공급받는자(거래처) 정보
    /// </summary>
    public class ToInfo
    {
        public string Code = string.Empty, Code1 = string.Empty, Code2 = string.Empty, CompSn = string.Empty, CompName = string.Empty, CompAlias = string.Empty;
        public string CeoName = string.Empty, AddrM = string.Empty, AddrD = string.Empty, BizStats = string.Empty, BizItem = string.Empty;
        public string Telno = string.Empty, Faxno = string.Empty, Hpno = string.Empty, Email = string.Empty, PrintTel = string.Empty;
        public BizMode Biztype;
        public string CustRemarks = string.Empty, CustMemo2 = string.Empty, CustBankBook = string.Empty;
        public string CustUserDefine1 = string.Empty, CustUserDefine2 = string.Empty, CustUserDefine3 = string.Empty;
        /// <summary>거래처 부가세 계산 방식 (TaxCalculateType)</summary>
        public int Cust_VATType;
        /// <summary>1: 금액을 인쇄하지 않는 거래처</summary>
        public int NoPrintAmt;
        /// <summary>현장(프로젝트)</summary>
        public string ConstName = string.Empty, ConstCustChargeName = string.Empty, ConstHpNo = string.Empty, ConstFaxNo = string.Empty, ConstEmail = string.Empty, ConstRemarks = string.Empty;
        public string Charge_name = string.Empty, Charge_hp_no = string.Empty, Creator_name = string.Empty, Creator_hp_no = string.Empty;
    }

    /// <summary>
    /// 품목 한 줄
    /// </summary>
    public class ProductInfo
    {
        public int Code;
        public string Dealdate = string.Empty, Barcode = string.Empty, Name = string.Empty, Norm = string.Empty, Unit = string.Empty;
        public double Qty, Price, Amount, Vat, Dc, BoxQty, PceQty, BowlQty, Box_Price, CurrentQty;
        /// <summary>비고란에 찍을 값 (옵션에서 고른 적요, 상품비고, 적재위치...)</summary>
        public string Remarks = string.Empty;
        /// <summary>상품비고</summary>
        public string PRemarks = string.Empty;
        /// <summary>상품 바코드 (바코드 그림용)</summary>
        public string Barcode_Only = string.Empty, VatBarcode = string.Empty;
        public string Lot_Cp2201 = string.Empty;
        /// <summary>전표 상세의 비고, 현장명</summary>
        public string DetRemarks = string.Empty, DetConstName = string.Empty;
        public string LoadPlace = string.Empty, CustProductBigo = string.Empty;
        /// <summary>사용자정의 1..10, 시리얼, 색상, 이력번호, 등급, 급여코드, 제조사 (사용자 양식 명세표에 찍는 값)</summary>
        public string UserDefine1 = string.Empty, UserDefine2 = string.Empty, UserDefine3 = string.Empty, UserDefine4 = string.Empty, UserDefine5 = string.Empty,
            UserDefine6 = string.Empty, UserDefine7 = string.Empty, UserDefine8 = string.Empty, UserDefine9 = string.Empty, UserDefine10 = string.Empty;
        public string SerialNo = string.Empty, ColorName = string.Empty, AnimalTrace = string.Empty, Grade = string.Empty, SalaryCode = string.Empty, Production = string.Empty;
        public double PrePrice, PackQty, BowlPackQty;
        /// <summary>상세 전표구분 (slip_type)</summary>
        public double DetSlipType;
        public int Tax_type;

        /// <summary>
        /// 명세표 품목 (ReceiptManageUC, BramezaSaleInvoiceOutPutManageUC).
        /// </summary>
        public ProductInfo(int _code, string _dealdate, string _barcode, string _name, string _norm, string _unit, double _qty, double _price, double _amount,
            double _vat, double _dc, string _remarks, string _pRemarks, double _boxQty, double _pceQty, double _bowlQty, string _userDefine1, string _barcodeOnly,
            string _serialNo, double _boxPrice, string _lotCp2201, string _userDefine2, string _userDefine3, string _userDefine4, string _userDefine5,
            string _userDefine6, string _userDefine7, string _userDefine8, string _userDefine9, string _userDefine10, string _reserve, string _detRemarks,
            string _colorName, string _detConstName, string _loadPlace, double _prePrice, string _animalTrace, string _grade, string _salaryCode,
            double _detSlipType, string _vatBarcode, int _taxType, double _currentQty, string _production, double _packQty, double _bowlPackQty, string _custProductBigo)
        {
            Code = _code; Dealdate = _dealdate; Barcode = _barcode; Name = _name; Norm = _norm; Unit = _unit;
            Qty = _qty; Price = _price; Amount = _amount; Vat = _vat; Dc = _dc; Remarks = _remarks; PRemarks = _pRemarks;
            BoxQty = _boxQty; PceQty = _pceQty; BowlQty = _bowlQty; Barcode_Only = _barcodeOnly; Box_Price = _boxPrice; Lot_Cp2201 = _lotCp2201;
            DetRemarks = _detRemarks; DetConstName = _detConstName; LoadPlace = _loadPlace; DetSlipType = _detSlipType; VatBarcode = _vatBarcode;
            Tax_type = _taxType; CurrentQty = _currentQty; CustProductBigo = _custProductBigo;
            UserDefine1 = _userDefine1; UserDefine2 = _userDefine2; UserDefine3 = _userDefine3; UserDefine4 = _userDefine4; UserDefine5 = _userDefine5;
            UserDefine6 = _userDefine6; UserDefine7 = _userDefine7; UserDefine8 = _userDefine8; UserDefine9 = _userDefine9; UserDefine10 = _userDefine10;
            SerialNo = _serialNo; ColorName = _colorName; AnimalTrace = _animalTrace; Grade = _grade; SalaryCode = _salaryCode; Production = _production;
            PrePrice = _prePrice; PackQty = _packQty; BowlPackQty = _bowlPackQty;
        }

        /// <summary>
        /// 출고명세표 품목 (StockMoveReceiptUC): no prices.
        /// </summary>
        public ProductInfo(int _code, string _dealdate, string _barcode, string _name, string _norm, string _unit, double _qty, double _boxQty, double _pceQty,
            double _bowlQty, string _remarks, string _pRemarks, string _barcodeOnly, string _userDefine1, string _userDefine2, string _userDefine3, string _userDefine4,
            string _userDefine5, string _userDefine6, string _userDefine7, string _userDefine8, string _userDefine9, string _userDefine10, string _loadPlace)
        {
            Code = _code; Dealdate = _dealdate; Barcode = _barcode; Name = _name; Norm = _norm; Unit = _unit;
            Qty = _qty; BoxQty = _boxQty; PceQty = _pceQty; BowlQty = _bowlQty; Remarks = _remarks; PRemarks = _pRemarks;
            Barcode_Only = _barcodeOnly; LoadPlace = _loadPlace;
            UserDefine1 = _userDefine1; UserDefine2 = _userDefine2; UserDefine3 = _userDefine3; UserDefine4 = _userDefine4; UserDefine5 = _userDefine5;
            UserDefine6 = _userDefine6; UserDefine7 = _userDefine7; UserDefine8 = _userDefine8; UserDefine9 = _userDefine9; UserDefine10 = _userDefine10;
        }
    }

    /// <summary>
    /// 전표 합계
    /// </summary>
    public class TotalInfo
    {
        public double Qty, BoxQty, PceQty, BowlQty, Amount, Vat, Dc;
        /// <summary>면세/과세 합계</summary>
        public double Tot_TaxN, Tot_TaxN_SupAmt, Tot_TaxY, Tot_TaxY_SupAmt, Tot_TaxY_Vat;
        /// <summary>전미수, 미수</summary>
        public double BeforeRecvbl, Recvbl;
        /// <summary>입금</summary>
        public double ReceiveAmount, ReceiveDC, ReceiveTotal, ReceiveTotal_OffSet;
        /// <summary>포인트</summary>
        public double SavePoint, UsePoint, CurPont;
        /// <summary>입금 자료 번호 (receive.nidx); Compnidx: 묶인 입금이 모두 한 번호인지; Nidxs: 입금 번호 목록</summary>
        public double Nidx;
        public bool Compnidx;
        public string Nidxs;
        /// <summary>할인, 수량합계, 입금 줄을 이미 찍었는지 (한 문서에 한 번)</summary>
        public bool IsPrintDc, IsPrintQty, IsPrintReceive;
    }
}

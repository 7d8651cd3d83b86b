namespace J3Main.BaseClasses
{
    /// <summary>
    /// Implementers are expected to report IsValid and IsChanged before Save is called;
    /// LoadSettings fills the state from storage.
    /// </summary>
    interface IPreferences
    {
        bool IsValid();
        bool IsChanged();
        void Save();

        void LoadSettings();
    }
}

namespace J3Main
{
    /// <summary>
    /// The numbers are explicit and have gaps, and CARDLOG (81) is declared after 98 and 99, so
    /// declaration order does not follow numeric order; add new entries with unused numbers and
    /// never renumber existing ones.
    /// </summary>
    public enum DataInputPath
    {
        NONE = 0,
        BASIC = 1,
        OFFLINE_BASIC = 2,
        POS = 10,
        OFFLINE_POS = 11,
        PDA_L = 20,
        PDA_R = 21,
        EXCEL = 30,
        BASIC_MOVE = 39, // 매출/발주/재고 정보 위치변경
        BASIC_COPY = 40,
        ORDER_EXPORT = 41,
        ESTIMATE_EXPORT = 42,
        SALE_EXPORT = 43,
        ORDER_SUB_DETAIL_TO_SALE = 44, // 수주 하위상세 → 매출 (이 프로그램에서 쓰는 곳은 없고 조회만 한다: 비어 있던 번호)
        ORDER_DETAIL_TO_SALE = 45,
        ONLINE_ORDER_AUTO_SALE = 46,
        SALE_AUTO_BUY = 47,
        TAX_AUTO_SALE = 48,
        /// <summary>
        /// 49 marks orders that came in through chat input, as distinct from WEB_ORDER (70) and the
        /// shop import paths.
        /// </summary>
        CHAT_INPUT_ORDER = 49, // 카카오톡 채팅입력으로 생성된 발주
        ACNT_AUTO_PC = 50,
        ACNT_AUTO_BUY = 51,
        ACNT_AUTO_SALE = 52,
        ACNT_AUTO_PAY = 53,
        ACNT_AUTO_RECV = 54,
        ACNT_AUTO_TAX_BUY = 55,
        ACNT_AUTO_TAX_SALE = 56,
        ACNT_AUTO_CLOSING = 57,
        ACNT_AUTO_SMART_WEP = 58,
        SMART_WEP = 60,
        ANDROID_APP = 61,
        API = 62,// API 받아 온 자료
        WEB_ORDER = 70,
        WEB_ORDER_EXCEL = 71,
        BANKBOOKLOG = 80,
        ORDERSHOP = 98, // 오더샵 자료
        PRODUCTNEWORDER = 99, // 품목신규등록자료
        CARDLOG = 81, // 카드전표
        WASTESAVE = 90, // 폐기등록
        BRAMEZA_EXCEL = 91, // 액셀 주문입력
        BASIC_CUST_CHANGE = 101, // 거래처 일괄 변경
        BASIC_DATE_CHANGE = 102, // 매출/매입일자 일괄 변경
        BASIC_COMBINE = 103, // 거래처 자료 통합
        BASIC_RECEIPT_SEP = 104, // 회수 분리
        BASIC_FIND = 105, // 자료찾기
        BASIC_PRICE_CHANGE = 106, // 거래가 일괄 변경
        BASIC_PROD_CHANGE = 107, // 품목 일괄 변경
        BASIC_MULTI_CHANGE = 108, // 다중 변경
        BASIC_MANAGE = 109, // 매출/발주/재고 자료 정리
        BASIC_OFFICE = 110, // 매출/발주 전도 관리
        BASIC_MULTI_OFFICE = 111, // 다중 매출/발주 전도
        POS_ROLLBACK = 112, // 전표거꾸로보기
        POS_COPY_ROLLBACK = 113, // 전표복사
        POS_SELF = 114, // 자가소비
        PDA_SEND_ROLLBACK = 115,// 재전송
        /// <summary>
        /// Values from 101 upward are bulk-edit and slip tools, as opposed to the lower entry
        /// channels.
        /// </summary>
        ACNT_BASIC = 116, // 회계전표

        ACNT_SAVE = 117, // 회계전표저장
        BRAMEZA_SPEC  = 118, // 직수주 자료
        PLAYAUTO_ORDER = 119, // 주문 자료
        CAFE24_ORDER = 120, // 카페24 주문 자료
        GODO5_ORDER = 121, // 고도몰5 주문 자료
        BRAMEZA_STAY = 122, // 임시저장 매출/매입 자료
        SLINKER_ORDER = 123, // 스포류 주문 자료
        OM_ORDER = 124, // 오픈마켓 주문 자료
        SALE_DC_BATCH = 125, // 매출 DC 일괄
        BASIC_RECEIPT_DET = 126, // 매출자료 이체,

        BRAMEZA_DIRECT_STAY = 127, // 직수주 디비 직접 입력 임시 확정 매출 매입
        DATA_OUTPUT_PRINT = 128 // 피킹/송장 출력으로 만든 전표 (이 프로그램에서 쓰는 곳은 없고 조회만 한다: 다음 번호)
    }

    public enum EmpTotalCode
    {
        EMP_MANGE = 0,
        POSITION_MANAGE = 1,
        HIRE_MANAGE = 2
    }

    /// <summary>
    /// The values are implicit (CS=0, LOCAL=1, OFFLINE=2), so inserting a member shifts every value
    /// after it.
    /// </summary>
    public enum AppKinds
	{
		CS,
		LOCAL,
		OFFLINE,
	}

    /// <summary>
    /// None of the chat enums starting at 1 has a zero member, so an uninitialised field holds 0,
    /// which is not a named value.
    /// </summary>
    public enum ChatAliasSource
    {
        Manual = 1,
        Initial = 2,
        Learned = 3,
    }
    public enum ChatCloseReason
    {
        IdleTimeout = 1,
        ConsultClosed = 2,
        MaxTimeout = 3,
        CloseTime = 4,
        Manual = 5,
    }
    public enum ChatLineAction
    {
        New = 1,
        Change = 2,
        Cancel = 3,
    }
    public enum ChatLineOrigin
    {
        AiExtracted = 1,
        ReviewerAdded = 2,
    }
    /// <summary>
    /// Pending is 0, so a default-initialised value reads as Pending.
    /// </summary>
    public enum ChatMapStatus
    {
        Pending = 0,
        AutoMapped = 1,
        Failed = 2,
        ManualMapped = 3,
    }
    public enum ChatMessageSource
    {
        Webhook = 1,
        Polling = 2,
    }
    public enum ChatPersonType
    {
        Customer = 1,
        Counselor = 2,
        Bot = 3,
        Other = 9,
    }
    public enum ChatRegisterType
    {
        Auto = 1,
        Manual = 2,
    }
    public enum ChatRegistrationStatus
    {
        Pending = 0,
        Success = 1,
        Failed = 2,
        Cancelled = 3,
    }
    public enum ChatReviewAction
    {
        CustomerSet = 1,
        ProductSet = 2,
        LineModified = 3,
        LineAdded = 4,
        LineDeleted = 5,
        Excluded = 6,
        OrderRegistered = 7,
        OrderCancelled = 8,
        QuantityModified = 9,
    }
    public enum ChatSessionCategory
    {
        Order = 1,
        OrderChange = 2,
        Inquiry = 3,
        Greeting = 4,
        Smalltalk = 5,
        Complaint = 6,
        Other = 9,
    }
    /// <summary>
    /// Statuses are spaced by 10 so new states can slot in between, as Registering (65) does
    /// between ReviewRequired and Registered; the gaps leave room for numeric comparisons on
    /// progress.
    /// </summary>
    public enum ChatSessionStatus
    {
        Collecting = 10,
        AnalysisPending = 20,
        Analyzing = 30,
        NotOrder = 40,
        OrderDetected = 50,
        ReviewRequired = 60,
        Registering = 65,
        Registered = 70,
        Excluded = 80,
        Failed = 90,
    }

    /// <summary>
    /// Implicit values start at 0 in declaration order, so reordering changes their numbers.
    /// </summary>
    public enum LockMode 
    { 
		BUY, 
        SALE, 
        BUY_ORD,
        SALE_ORD 
    }

    public enum BizMode { 
        BUY, 
        SALE, 
        BOTH 
    }

    /// <summary>
    /// None is 0, the default for an unassigned value.
    /// </summary>
    public enum AccountBookType
    {
        None,
        PaymentVoucher,
        DepositSlip,
        Debit,
        Credit,
        CloseDr,
        CloseCr,
    }
    public enum AccountCustType
    {
        None,
        Normal,
        Bankbook,
        CreditCard,
    }
    public enum AccountDrCrType
    {
        Debit,
        Credit
    }
    public enum BelnenorMakeType
    {
        BASIC = 0,
        DOOR = 1,
        FRAME = 2
    }

    public enum TermSettingType
    {
        NONE = 0,
        TODAY = 1,
        FROM_YESTERDAY = 2,
        ONE_MONTH = 3,
        THIS_MONTH = 4,
        LAST_MONTH = 5
    }

    public enum MakeType
    {
        NORMAL = 0,
        OUT = 1,
    }

    public enum BomMode
    {
        JEONG = 0,
        YEO = 1,
        CoopSale = 2    // SaleOrdToMakeOrdDialog: 생산구분·생산처 입력을 보이는 모드
    }

    public enum BomType
    {
        BOM = 0,
        SET = 1,
        BOX = 2
    }

    /// <summary>
    /// These rely on implicit values from 0; reordering the members changes their numbers.
    /// </summary>
    /// <summary>
    /// receipt_d.bigfontyn: POS 영수증 줄의 큰 글씨 (PosReceiptPrint).
    /// </summary>
    public enum EmBigFontYn { NO, YES, YES_FONTGROUP1, YES_FONTGROUP2, YES_FONTGROUP3 };
    public enum TaxType { FREE_TAX, NORMAL_TAX, ZERO_TAX };
    public enum TaxCalculateType { NO_TAX, INCLUDE, ADD_TAX, ZERO_TAX };
    public enum RoundUpDownMethod { NONE, ROUND, ROUNDUP, ROUNDDOWN };

    public enum PaymentType
    { 
        CASH = 0, 
        CREDIT_CARD = 1, 
        BANK_BOOK = 2, 
        BILL_NOTE = 3, 
        SET_OFF = 4,
        OTHER = 5
    }
}

// CommonDefine: shared J3Main enums and constants the first commit lacks, written from their callers
// (values as the callers' SQL, combo boxes and comments give them).
namespace J3Main
{
    /// <summary>
    /// ProductTable.GetAllPrices 배열의 위치
    /// </summary>
    public enum BpPrice
    {
        BUY,
        BASE,
        LAST,
    }

    /// <summary>
    /// 상품 대조 방법 (cmbProdCmpType의 순서)
    /// </summary>
    public enum ProdCompType
    {
        /// <summary> 상품코드 </summary>
        PRODUCTCODE = 0,
        /// <summary> 바코드 </summary>
        PCE_CODE = 1,
        /// <summary> 상품명+규격 </summary>
        PRODUCTNAME_NORM = 2,
        /// <summary> 바코드+상품코드 </summary>
        BARCODEANDPROD_CODE = 3,
        /// <summary> 매칭 상품 </summary>
        MATCH_SYNC = 4,
    }

    /// <summary>
    /// 세금계산서 card_yn (0: 일반, 1: 카드, 2: 현금영수증)
    /// </summary>
    public enum TaxCardType
    {
        GENERAL = 0,
        CARD = 1,
        CASH = 2,
    }

    /// <summary>
    /// 세금계산서 recved_yn (0: 청구, 1: 영수)
    /// </summary>
    public enum TaxRigthType
    {
        RECV = 0,
        REC = 1,
    }

    /// <summary>
    /// 세금계산서 tax_type (0: 면세, 1: 과세, 2: 영세)
    /// </summary>
    public enum TaxTypeEnum
    {
        NOTAX = 0,
        SALE = 1,
        ZERO = 2,
    }

    public static class ConfigValue
    {
        /// <summary>저장 전 행의 키</summary>
        public const int DB_DEFAULT_ID = -1;
        public const int MDICHILD_RESULT_OK = 1;
        public const int MDICHILD_RESULT_CANCEL = 0;
    }

    /// <summary>
    /// 주문서(sale_ord_m/d)·거래처 컬럼 이름
    /// </summary>
    public static class ConstantField
    {
        public const string C_CCODE = "ccode";
        public const string C_CODE = "code";
        public const string C_CONSIGNEE_ADDR_D = "consignee_addr_d";
        public const string C_CONSIGNEE_ADDR_M = "consignee_addr_m";
        public const string C_CONSIGNEE_HPNO = "consignee_hpno";
        public const string C_CONSIGNEE_NAME = "consignee_name";
        public const string C_CONSIGNEE_TELNO = "consignee_telno";
        public const string C_CONSIGNEE_ZIPCODE = "consignee_zipcode";
        public const string C_DATA_CREATOR = "data_creator";
        public const string C_DATA_UPDATED = "data_updated";
        public const string C_DATA_UPDATER = "data_updater";
        public const string C_DC = "dc";
        public const string C_DELIVERYDATE = "deliverydate";
        public const string C_ETC_PRICE = "etc_price";
        public const string C_FREIGHT_TERM = "freight_term";
        public const string C_INPUT_TYPE = "input_type";
        public const string C_NAME = "name";
        public const string C_OCODE = "ocode";
        public const string C_ORDDATE = "orddate";
        public const string C_ORDSTATE = "ordstate";
        public const string C_OUT_TOT_QTY = "out_tot_qty";
        public const string C_PURCHASETYPE_ALLALOR = "purchasetype_allalor";
        public const string C_QTY = "qty";
        public const string C_REMARKS = "remarks";
        public const string C_RETURNCODE_ALLALOR = "returncode_allalor";
        public const string C_RETURNYN_ALLALOR = "returnyn_allalor";
        public const string C_ROUTE = "route";
        public const string C_SUP_AMT = "sup_amt";
        public const string C_TRACKING_NUMBER = "tracking_number";
        public const string C_TRADESTOP_YN = "tradestop_yn";
        public const string C_TRANSPORT_MSG = "transport_msg";
        public const string C_VAT = "vat";
    }

    /// <summary>
    /// Categories of code_dictionary (cate_code) as GMod.GetCodeDictionary / GetCodeDictionaryBizMode /
    /// GetCodeDictionary_Dt take them; the numbers are the ones the other screens pass for the same
    /// combo (e.g. cmbColTaxType 4, cmbColInputType 7, cmbColSlipType 23 "매출구분", 28 BOM구분,
    /// 29 생산유형, cmbChangeBrinelixPrintType 240101).
    /// </summary>
    public enum CodeType
    {
        TaxType = 4,
        InputType = 7,
        SlipType = 23,
        BomType = 28,
        MakeType = 29,
        BrinelixPrintGubun = 240101
    }

    /// <summary>
    /// Program codes (app_code of the log tables; code_dictionary cate_code 25 "등록프로그램", as the
    /// patches insert them). This program writes MAIN_CS (53) in its logs.
    /// </summary>
    public enum ProgramCode
    {
        POS = 47,
        ACCOUNTBOOK = 48,
        MAIN = 52,
        MAIN_CS = 53,
        PDA_REALTIME = 83,
        PDA_LOCAL = 84,
        MAIN_S = 90
    }

    /// <summary>
    /// Open-market codes (om_sitekey.omcode) as text, for the stock push's switch: 1 스마트스토어 (Naver),
    /// 3 11번가, 6 쿠팡 (the values OMInvoiceManageUC_New writes with those site names).
    /// </summary>
    public static class MCode_OpenMarket
    {
        public const string StoreCode = "1";
        public const string ElevenCode = "3";
        public const string CoupangWINGCode = "6";
    }

    /// <summary>
    /// Open-market keys: CODE = om_category.code, numbered in the order AddonRegisterWindow.OpenMarketNaver inserts the
    /// categories (1 스마트스토어, 2 G마켓/옥션, 3 11번가, 4 인터파크, 5 위메프, 6 쿠팡); the same numbers as
    /// om_sitekey.omcode (MCode_OpenMarket).
    /// </summary>
    public static class OMKey
    {
        public enum CODE
        {
            NAVER = 1,
            ESM = 2,
            ELEVEN_ST = 3,
            INTERPARK = 4,
            WEMAKEPRICE = 5,
            COUPANG = 6
        }
    }

    /// <summary>Shared codes the screens name under Common.</summary>
    public static class Common
    {
        /// <summary>
        /// customers.pt_index: 0 none; 1 POINT — the customer's own cash/card point rates (RecvPayPointWindow
        /// edits them); 2 CARD_PAYMENT — the other kind (the customer edit log labels pt_index 2 상품별), for
        /// which the point window shows its message and no rates.
        /// </summary>
        public enum POINTTYPE
        {
            NONE = 0,
            POINT = 1,
            CARD_PAYMENT = 2
        }
    }

    /// <summary>Screen-state codes shared between screens.</summary>
    public static class AppConfig
    {
        /// <summary>
        /// An open screen's NeedRefreshState: Already (0) nothing pending; NeedRefresh (2) another screen changed
        /// its data, so it reloads when it is shown next (the value StockMoveReceiptUC, SaleTaxManageUC and
        /// SaleSaveUC write).
        /// </summary>
        public enum RefreshState
        {
            Already = 0,
            NeedRefresh = 2
        }
    }
}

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
}

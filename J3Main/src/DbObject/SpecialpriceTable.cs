// SpecialpriceTable: table special_price (a customer's own price for a product), written from its
// callers; the shared work is in SpecialPriceDcTableBase.
using J3Main.BaseClasses;
using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>
    /// table : special_price
    /// </summary>
    class SpecialpriceTable : SpecialPriceDcTableBase
    {
        public SpecialpriceTable(Database _db)
            : base(_db, "special_price", "price", FnPrice.EmptyChecker.CheckTables.SpecialPrice)
        { }

        /// <summary>
        /// 전표 등에서 정한 단가를 거래처의 특별단가로 저장한다 (기간을 주면 기간도).
        /// </summary>
        /// <returns>새로 넣거나 바뀌었으면 true</returns>
        public static bool SaveSpecialPrice(Database _db, double _price, int _pcode, int _ccode, BizMode _bizMode, object _startDate = null, object _endDate = null)
        {
            return SaveValue(_db, "special_price", "price", FnPrice.EmptyChecker.CheckTables.SpecialPrice, _price, _pcode, _ccode, _bizMode, _startDate, _endDate);
        }
    }
}

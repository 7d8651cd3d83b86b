// SpecialDcTable: table special_dc (a customer's own discount rate for a product), written from its
// callers; the shared work is in SpecialPriceDcTableBase.
using J3Main.BaseClasses;
using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>
    /// table : special_dc
    /// </summary>
    class SpecialDcTable : SpecialPriceDcTableBase
    {
        public SpecialDcTable(Database _db)
            : base(_db, "special_dc", "dc", FnPrice.EmptyChecker.CheckTables.SpecialDc)
        { }

        /// <summary>
        /// 전표에서 정한 할인율을 거래처의 특별할인으로 저장한다.
        /// </summary>
        /// <returns>새로 넣거나 바뀌었으면 true</returns>
        public static bool SaveSpecialDc(Database _db, double _dc, int _pcode, int _ccode, BizMode _bizMode)
        {
            return SaveValue(_db, "special_dc", "dc", FnPrice.EmptyChecker.CheckTables.SpecialDc, _dc, _pcode, _ccode, _bizMode, null, null);
        }
    }
}

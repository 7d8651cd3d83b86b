using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>
    /// 발주함 장바구니(스케쥴 수주 임시) 상세: Han 애드온이 만드는 han_sale_imsi_d, Obtedor 장바구니와 같은 모양
    /// </summary>
    class HanSaleImsiDetTable : ObtedorSaleImsiDetTable
    {
        public HanSaleImsiDetTable(Database _db) : base(_db, "han_sale_imsi_d") { }
    }
}

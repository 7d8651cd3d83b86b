using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>
    /// 반품신청서: Han 애드온이 만드는 han_sale_rtn, Obtedor 반품신청서와 같은 모양
    /// </summary>
    class HanSaleRtnTable : ObtedorSaleRtnTable
    {
        public HanSaleRtnTable(Database _db) : base(_db, "han_sale_rtn")
        {

        }
    }
}

using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>
    /// 가맹점별 품목(발주단가, 최소발주수량): Han 애드온이 만드는 han_customer_x_product, Obtedor 것과 같은 모양
    /// </summary>
    class HanCustomerXProductTable : ObtedorCustomerXProductTable
    {
        public HanCustomerXProductTable(Database _db) : base(_db, "han_customer_x_product") { }
    }
}

namespace J3Main
{
    /// <summary>
    /// 매출 전표 관리
    /// </summary>
    public partial class SaleOrderSaveUC : MdiChildCommon
    {
    }
}

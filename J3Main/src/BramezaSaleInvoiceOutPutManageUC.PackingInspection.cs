// 송장검수 state of BramezaSaleInvoiceOutPutManageUC's invoice rows (inspection_type): the class's
// grid combo names it and no file declared it; 0 not done, 1 done, as the class's SQL tests it.
namespace J3Main
{
    public partial class BramezaSaleInvoiceOutPutManageUC : MdiChildCommon
    {
        private enum PackingInspection : sbyte
        {
            NOT_DONE = 0,
            DONE = 1
        }
    }
}

namespace J3Main
{
    /// <summary>
    /// 인쇄용 공통 정의. Written from its caller (CustomerLedgerReportUC: the isSubTotal column of a ledger row, where
    /// 1 marks a per-customer subtotal row and 2 the grand total row, as the report screens set it); the first commit
    /// has no file of it.
    /// </summary>
    public static class PrintModule
    {
        public enum SubtotaVar
        {
            Sub = 1,
            Total = 2
        }
    }
}

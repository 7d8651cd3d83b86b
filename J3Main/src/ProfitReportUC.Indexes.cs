// ProfitReportUC's index names, which ProfitReportUC.ControlEvents reads (written from its callers): the slots of
// the saved per-slip column arrays (as ProfitReportUC.ControlSetup fills them) and the cmbType groupings it tests.
namespace J3Main
{
    public partial class ProfitReportUC
    {
        /// <summary>Slots of m_bColVisibleArray / m_iColVisibleIndexArray.</summary>
        enum ColumnIndex { COLUMN_remarks = 0, COLUMN_remarks_det = 1, COLUMN_const_name = 2, COLUMN_cust_buy_name = 3 }

        /// <summary>cmbType positions: 0 per slip (customer detail), 10 per month (where the monthly expense rows go).</summary>
        enum ComboboxGroupByIndex { CUSTOMER_DETAIL = 0, CASHBOOK = 10 }
    }
}

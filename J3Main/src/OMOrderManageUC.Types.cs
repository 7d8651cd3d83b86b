// Codes OMOrderManageUC names and no file declared for it, with the values its tables hold:
// freight_term as the sale tables' column comment gives it (운임조건 {0:미정, 1:선불, 2:착불}),
// om_sitekey.sync_type 0 (the marketplace's own amounts, as OMOrderManageUC.SaleTransfer/.6 read it) and the
// point rate kinds GetSavePoint tells apart (0 the cash rate, any other the card rate).
namespace J3Main
{
    public partial class OMOrderManageUC : MdiChildCommon
    {
        private enum FreightTerm { NONE = 0, BEFORE_CODE = 1, AFTER_CODE = 2 }

        private enum eSyncType { Monthly = 0 }

        private enum CustSavePointRule { FIRST = 0, THIRD = 2 }
    }
}

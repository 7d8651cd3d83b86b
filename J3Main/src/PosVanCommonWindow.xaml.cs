// PosVanCommonWindow's constructor and state, which its fragments and the payment windows that open it use (no file of
// the first commit has them): the payment kind, the request the caller sets, the VAN company of this POS
// (Settings.Default.POS_Van, as GVar.eVanType) and the vanin/vanout tables the request rows go to.
using System.Data;
using System.Windows;
using J3Main.DbObject;

namespace J3Main
{
    public partial class PosVanCommonWindow : Window
    {
        // Set by the caller before ShowDialog.
        public DataTable m_dtTable;
        public bool m_bMisuSave;
        public int ResultMasterIdx;
        public int m_iCcode;
        public VanRequestType m_VanType;
        public double m_dNoTax;
        public string m_sKakaoBarcode;
        public bool m_IsHalbu;
        public bool m_isSelfPos;
        public int m_iSelfPosType;

        private readonly PosCashPayWindow.CashPayType m_CashPayType;
        private readonly int m_iVanType;
        private readonly VanInDataTable m_dbVanIn;
        private readonly VanOutDataTable m_dbVanOut;

        // Texts of the BestPay method-choice prompt (PosVanCommonWindow.KakaoPay.cs).
        private string m_sBestPaySelectTitle;
        private string m_sBestPaySelectBtn1;
        private string m_sBestPaySelectBtn2;

        private bool _isProcessing;
        /// <summary>Cancel is allowed until a request to the terminal is under way.</summary>
        private bool m_EnableCancel = true;
        private bool m_isVanInOutDeleted;

        public PosVanCommonWindow(PosCashPayWindow.CashPayType _payType)
        {
            InitializeComponent();

            m_CashPayType = _payType;
            m_iVanType = global::J3Main.Properties.Settings.Default.POS_Van;
            m_dbVanIn = new VanInDataTable(GVar.Db);
            m_dbVanOut = new VanOutDataTable(GVar.Db);
        }
    }
}

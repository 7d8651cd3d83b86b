namespace J3Main
{
    using System.Windows;

    /// <summary>
    /// ReceiptOptionWindow.xaml의 상호 작용 논리
    /// </summary>
    public partial class ReceiptOptionWindow : Window
    {
        public enum cmbFormType
        {
            A4HALF = 0,
            A4HALF_LINE = 1,
            A4HALF_BIGO = 2,
            A4HALF_BIGO_LINE = 3,
            A4HALF_7 = 12,
            A4HALF_LINE_7 = 13,
            A4HALF_SUM_LINE = 15,
            A4HALF_XOEHD = 20,
            /// <summary>
            /// Takes 21 implicitly, one past A4HALF_XOEHD; inserting a member above it would shift
            /// this value.
            /// </summary>
            A4HALF_LINE_XOEHD,
            /// <summary>
            /// Written sums give 4 through 11 for A442 to CHUKSAN. Together with the literal
            /// values, every form number from 0 to 23 is used exactly once, so a new form needs 24
            /// or higher.
            /// </summary>
            A442 = 2 + 2,
            A442_LINE = 3 + 2,

            A421 = 4 + 2,
            A421_LINE = 5 + 2,

            // 영수증 양식
            RCPT_A = 6 + 2, 
            RCPT_B = 7 + 2,    

            SOLTELIO = 8 + 2,
            CHUKSAN = 9 + 2,
            CHUKSAN_LINE_7 = 18,
            HASSTUDIO = 22,
            IXRADEX_DELIVERY_LIST = 23,

            DOT_10 = 14,            
            INVOICE1 = 16,
            BARCODE = 17,            
            ESTIMATE = 19,
            
        }
        
        /// <summary>
        /// The layout of a custom form (receipt_custom.r_type % 100) in the custom-form charge and 42-line rules;
        /// the values are not in the sources, so the members are numbered in the order the rules name them.
        /// </summary>
        public enum ReceiptType { ProductLst, Normal, BoardLst, NormalNoPrice, BoardLstNoPrice }

        /// <summary>The built-in A4 half-page forms (the ones printing the phone positions, ChukSan's header too).</summary>
        private static readonly cmbFormType[] HalfPageFormTypes =
        {
            cmbFormType.A4HALF, cmbFormType.A4HALF_LINE, cmbFormType.A4HALF_BIGO, cmbFormType.A4HALF_BIGO_LINE,
            cmbFormType.A4HALF_7, cmbFormType.A4HALF_LINE_7, cmbFormType.CHUKSAN, cmbFormType.CHUKSAN_LINE_7,
        };

        private enum TABINDEX
        {
            /// <summary>
            /// Evaluates to 2; BOTTOM is 3.
            /// </summary>
            CENTER = 1 + 1,
            BOTTOM = 2 + 1,
        }

        public enum Result
        {
            PUBLISH = 0,
            PUBLISH_PRINT = 1,
            PUBLISH_CANCEL = 2,
            EMAIL_SEND = 3,
        }        
    }
}

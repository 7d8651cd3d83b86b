/*
 * Declares a private key-value holder and an enumeration inside the partial report class; the
 * enumeration's members are numbered from zero in the order written.
 */
using System.Windows;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{
    public partial class EstimateReport_New : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Only code inside this report class can use this type, and both properties start out
        /// null.
        /// </summary>
        class StringPair
        {
            public string key { get; set; }
            public string value { get; set; }
        }

        /// <summary>
        /// Moving or inserting a member shifts every later value: NO is 0, TOT_AMT is 10 and
        /// user_define10 is 25.
        /// </summary>
        public enum CellIndex
        {
            NO, PNAME, NORM, UNIT, QTY, PACKQTY, DC, PRICE, SUP_AMT, VAT, TOT_AMT,
            REMARKS, PCODE2, pce_bcode1, maker_name, PCODE1, user_define1, user_define2, user_define3,
            user_define4, user_define5, user_define6, user_define7, user_define8, user_define9, user_define10
        }
    }
}

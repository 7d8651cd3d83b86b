/*
 * Declares an enum nested in the partial report class that gives twelve named entries consecutive
 * integer values from 0 to 11, so code can refer to these positions by name rather than by number.
 */
using DevExpress.Xpf.DocumentViewer;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.BarCode;
using DevExpress.XtraReports.Parameters;
using System.Security.Cryptography;
using System.Windows;

namespace J3Main.BaseClasses.Report
{
    public partial class BuyOrdeReportr : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Each value is set explicitly, so reordering the members does not change the integer any
        /// entry stands for.
        /// </summary>
        public enum CellIndex
        {
            NO = 0,
            PNAME = 1,
            NORM = 2,
            UNIT = 3,
            QTY = 4,
            PRICE = 5,
            SUP_AMT = 6,
            VAT = 7,
            TOT_AMT = 8,
            REMARKS = 9,
            MAKER_NAME = 10,
            PCODE2 = 11,
        }

    }
}

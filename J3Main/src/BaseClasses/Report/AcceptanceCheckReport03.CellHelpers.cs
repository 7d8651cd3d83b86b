/*
 * Writes values into named cells of the report: a paired Y/N cell set gets one filled and one
 * empty square, and a text cell gets a number with thousands separators and at most one decimal.
 */
using System;
using DevExpress.XtraReports.UI;
using MjLib;

namespace J3Main.BaseClasses.Report
{
    public partial class AcceptanceCheckReport03 : DevExpress.XtraReports.UI.XtraReport
    {
        private void SetCheckBox(string sCheckBox, bool bChkY)
        {
            XRTableCell oChkY = (XRTableCell)FindControl(sCheckBox + "Y", true);
            XRTableCell oChkN = (XRTableCell)FindControl(sCheckBox + "N", true);

            // Exactly one of the pair is filled, so the answer never shows as both or neither.
            if ( bChkY )
            {
                oChkY.Text = "■";
                oChkN.Text = "□";
            }
            else
            {
                oChkY.Text = "□";
                oChkN.Text = "■";
            }


           
        }

        private void SetTextBox(string sTextBox, string sValue)
        {
            XRTableCell txt = (XRTableCell)FindControl(sTextBox, true);
            // A converted value of 1234.56 prints as "1,234.6", and zero prints as an empty cell.
            txt.Text = String.Format("{0:#,###.#}", GMod.ConvertToDouble(sValue));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

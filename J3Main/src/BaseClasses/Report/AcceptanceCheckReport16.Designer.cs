using System;

namespace J3Main.BaseClasses.Report
{
    partial class AcceptanceCheckReport16
    {
        #region Designer generated code

        void SetCheckBox(string sCheckBox, bool bChkY)
        {
            var oCellY = (DevExpress.XtraReports.UI.XRTableCell)this.FindControl(sCheckBox + "Y", true);
            var oCellN = (DevExpress.XtraReports.UI.XRTableCell)this.FindControl(sCheckBox + "N", true);

            if (bChkY)
            {
                oCellY.Text = "■";
                oCellN.Text = "□";
            }
            else
            {
                oCellY.Text = "□";
                oCellN.Text = "■";
            }
        }

        void SetTextBox(string sTextBox, string sValue)
        {
            var oCell = (DevExpress.XtraReports.UI.XRTableCell)this.FindControl(sTextBox, true);
            oCell.Text = String.Format("{0:#,###.#}", GMod.ConvertToDouble(sValue));
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}

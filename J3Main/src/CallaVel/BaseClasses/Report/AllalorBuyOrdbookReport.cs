/*
 * Builds a DevExpress report over the table held in m_dtTable. SetDetail points the report at that
 * table and binds each detail cell to one of its columns. SetPageFooter writes the totals held in
 * the sum fields into the footer cells as plain text. Those fields are not computed here, so the
 * footer shows whatever they hold when SetPageFooter is called.
 */
using System.Windows;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.DocumentViewer;
using DevExpress.XtraReports.UI;

namespace CallaVel.BaseClasses.Report {
    public partial class AllalorBuyOrdbookReport : DevExpress.XtraReports.UI.XtraReport {

        private void SetDetail()
        {
            // This has to be set before the bindings below, because each binding is made against
            // this.DataSource.
            this.DataSource = m_dtTable;
            // Style number and name both take mergepoint1 into Tag, while color takes mergepoint2,
            // so the two groups can hold different keys.
            this.d_style_no.DataBindings.Add("Tag", this.DataSource, "mergepoint1");
            this.d_pname.DataBindings.Add("Tag", this.DataSource, "mergepoint1");
            this.d_color.DataBindings.Add("Tag", this.DataSource, "mergepoint2");

            this.d_style_no.DataBindings.Add("Text", this.DataSource, "style_no");
            this.d_pname.DataBindings.Add("Text", this.DataSource, "pname");
            this.d_color.DataBindings.Add("Text", this.DataSource, "color_name");
            // With "#,###.####" a zero renders as empty text, 1234.5 as "1,234.5" and 0.25 as
            // ".25", so a blank cell in these columns means zero.
            this.d_110.DataBindings.Add("Text", this.DataSource, "t110", "{0:#,###.####}");
            this.d_120.DataBindings.Add("Text", this.DataSource, "t120", "{0:#,###.####}");
            this.d_130.DataBindings.Add("Text", this.DataSource, "t130", "{0:#,###.####}");
            this.d_140.DataBindings.Add("Text", this.DataSource, "t140", "{0:#,###.####}");
            this.d_150.DataBindings.Add("Text", this.DataSource, "t150", "{0:#,###.####}");
            this.d_160.DataBindings.Add("Text", this.DataSource, "t160", "{0:#,###.####}");
            this.d_170.DataBindings.Add("Text", this.DataSource, "t170", "{0:#,###.####}");
            this.d_180.DataBindings.Add("Text", this.DataSource, "t180", "{0:#,###.####}");
            this.d_190.DataBindings.Add("Text", this.DataSource, "t190", "{0:#,###.####}");
            this.d_200.DataBindings.Add("Text", this.DataSource, "t200", "{0:#,###.####}");
            this.d_210.DataBindings.Add("Text", this.DataSource, "t210", "{0:#,###.####}");

            // "#,##0.####" keeps a leading digit, so 0 shows as "0" and 0.25 as "0.25".
            this.d_qty.DataBindings.Add("Text", this.DataSource, "sumqty", "{0:#,##0.####}");
            this.d_price.DataBindings.Add("Text", this.DataSource, "price", "{0:#,##0.####}");
            this.d_sup_amt.DataBindings.Add("Text", this.DataSource, "sup_amt", "{0:#,##0.####}");

            this.d_box.DataBindings.Add("Text", this.DataSource, "packqty", "{0:#,##0.####}");
        }
        private void SetPageFooter() {
            // Totals are formatted once into fixed text rather than bound, so later changes to the
            // sums or the data are not reflected.
            this.d_110_total.Text = string.Format("{0:#,##0.####}",m_d_110_Sum);
            this.d_120_total.Text = string.Format("{0:#,##0.####}",m_d_120_Sum);
            this.d_130_total.Text = string.Format("{0:#,##0.####}",m_d_130_Sum);
            this.d_140_total.Text = string.Format("{0:#,##0.####}",m_d_140_Sum);
            this.d_150_total.Text = string.Format("{0:#,##0.####}",m_d_150_Sum);
            this.d_160_total.Text = string.Format("{0:#,##0.####}",m_d_160_Sum);
            this.d_170_total.Text = string.Format("{0:#,##0.####}",m_d_170_Sum);
            this.d_180_total.Text = string.Format("{0:#,##0.####}",m_d_180_Sum);
            this.d_190_total.Text = string.Format("{0:#,##0.####}",m_d_190_Sum);
            this.d_200_total.Text = string.Format("{0:#,##0.####}",m_d_200_Sum);
            this.d_210_total.Text = string.Format("{0:#,##0.####}",m_d_210_Sum);
            this.d_qty_total.Text = string.Format("{0:#,##0.####}",m_dQty_Sum);
            this.d_sup_amt_total.Text = string.Format("{0:#,##0.####}",m_dSup_Amt_Sum);
        }

        protected override void Dispose(bool disposing) {
            // components is null when the designer created no components, so it is checked before
            // being disposed.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

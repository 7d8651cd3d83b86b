/*
 * Sets up a report's detail table and print-time behaviour: it resizes detail rows to fit a
 * requested count per page and picks text wrapping, shows a blank picture on one counted row, and
 * keeps hyphens in table cells from breaking lines. The report-level BeforePrint resets the shared
 * row counter that the picture handler reads and advances.
 */
using System;
using System.Drawing;
using DevExpress.XtraReports.UI;
using System.Drawing.Printing;
namespace J3Main.BaseClasses.Report {
    public partial class BuyOrdeReportr : DevExpress.XtraReports.UI.XtraReport {
		#region == Method ===========================
        private void SetFixedProdLine(int _pageRow = 0) {
            d_pname.CanGrow = false;
            d_pname.TextTrimming = System.Drawing.StringTrimming.EllipsisCharacter;
            d_pcode2.CanGrow = false;
            d_pcode2.TextTrimming = System.Drawing.StringTrimming.EllipsisCharacter;
            xrTable_RF.KeepTogether = true;
            // Rescales so that _pageRow rows fill the height of 20 current rows; for example,
            // height 10 and _pageRow 40 gives 5.
            float totalHeight = xrTable_D.HeightF * 20;
            xrTable_D.HeightF = totalHeight / _pageRow;
            double fontsize = xrTable_D.Font.Size;
            double cellHeight = xrTable_D.HeightF;
            double rowHeight = fontsize * 3.8;  // 3,8은 팬트크기의 약 4배와 유사치
            // With font 9, rowHeight is 34.2, so a cell of 50 holds one line and the name wraps.
            if ((int)Math.Floor(cellHeight / rowHeight) == 1) {
                d_pname.WordWrap = true;
            } else {
                d_pname.WordWrap = false;
            }
        }
		#endregion

		private void d_PicBlank_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e) {
			// The counter is zero on the first row, so the picture can never show there.
			if (m_iCountRow == m_iDetailRow && m_iCountRow != 0) {
				d_PicBlank.Visible = true;
			} else {
				d_PicBlank.Visible = false;
			}
			// The counter is advanced after the check, so each detail row sees its own index,
			// starting at zero.
			m_iCountRow++;
		}

        private void BuyOrdeReportr_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e) {
            // The counter is reset here so that it restarts every time the report prints.
            m_iCountRow = 0;
        }

        private void d_norm_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e) {
            XRTableCell cell = sender as XRTableCell;
            if (cell != null && cell.Text != null) {
                cell.Text = cell.Text.Replace("-", "‑"); // non-breaking hyphen (U+2011)
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

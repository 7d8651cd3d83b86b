/*
 * Loads one stored door inspection record for an order line and writes it into this DevExpress
 * report's table cells. RefreshReport builds a query keyed on the midx and seq of m_drDet, passing
 * both through SqlNumber, and fetches one row. It then fills the header cells from that row and
 * from the caller's m_drMst and m_drDet rows. Pass/fail flags go to SetCheckBox, which marks a
 * pair of Y/N cells, and measurements go to SetTextBox as formatted numbers. Cells are looked up
 * by name at run time, so m_drMst and m_drDet must be set and every named cell must exist before
 * RefreshReport runs.
 */
using DevExpress.XtraReports.UI;
using System;
using System.Globalization;
using System.Data;

namespace J3Main.BaseClasses.Report
{
    public partial class MakeOrdBelnenorResultDoorReport : XtraReport
    {
        /// <summary>
        /// Fills the inspection sheet for the order line held in m_drDet. Item, spec, model,
        /// quantity and order date come from the caller's rows; the rest comes from the query
        /// result.
        /// </summary>
        private void RefreshReport()
        {
            string strQuery = string.Empty;

            // Columns ending in _f, _r or _j are read in matching groups below, and each one must
            // have a partner cell named the same way.
            strQuery = "SELECT f.midx, f.seq, f.indate, f.incondition, f.remarks, f.scanresults, f.cut_check_yn, f.cut_code, f.cut_look_f, f.cut_look_r, f.cut_look_j,";
            strQuery = strQuery + " f.cut_size1_breadth_f, f.cut_size1_breadth_r, f.cut_size1_breadth_j, f.cut_size1_length_f, f.cut_size1_length_r, f.cut_size1_length_j,";
            strQuery = strQuery + " f.cut_size2_breadth_f, f.cut_size2_breadth_r, f.cut_size2_breadth_j, f.cut_size2_length_f, f.cut_size2_length_r, f.cut_size2_length_j,";
            strQuery = strQuery + " f.bend_way_f, f.bend_way_r, f.bend_way_j, f.assem_look_f, f.assem_look_r, f.assem_look_j, f.assem_way_f, f.assem_way_r, f.assem_way_j,";
            strQuery = strQuery + " f.assem_size1_breadth, f.assem_size1_breadth_j, f.assem_size1_length, f.assem_size1_length_j, f.assem_size1_thickness, f.assem_size1_thickness_j,";
            strQuery = strQuery + " f.assem_size2_breadth, f.assem_size2_breadth_j, f.assem_size2_length, f.assem_size2_length_j, f.assem_size2_thickness, f.assem_size2_thickness_j,";
            strQuery = strQuery + " f.assem_line, f.assem_line_j, f.heat_look, f.heat_look_j,";
            strQuery = strQuery + " m.orddate, d.pname, d.pnorm, d.qty,";
            strQuery = strQuery + " c.comp_name";
            strQuery = strQuery + " FROM makescan_belnenor_door AS f";
            strQuery = strQuery + " INNER JOIN sale_ord_m AS m ON f.midx=m.midx";
            strQuery = strQuery + " INNER JOIN sale_ord_d AS d ON m.midx=d.midx";
            strQuery = strQuery + " INNER JOIN customers AS c ON m.ccode=c.code";
            // Both keys pass through SqlNumber, so only a plain number or the word NULL reaches
            // the SQL text. A key that is not numeric gives "= NULL", which matches no row.
            strQuery = strQuery + " WHERE f.midx = " + SqlNumber(m_drDet["midx"]);  // 주문번호
            strQuery = strQuery + " AND f.seq = " + SqlNumber(m_drDet["seq"]);  // 품번순번

            System.Data.DataRow drResult = GVar.Db.GetDataRow(strQuery);
            // When no row comes back, nothing is filled and the cells keep their design-time text.
            if (drResult != null)
            {
                // Only indate and comp_name are taken from the query here. Item, model, spec and
                // quantity come from m_drDet, and the order date comes from m_drMst, so those two
                // rows must hold these columns.
                cInDate.Text = Convert.ToDateTime(drResult["indate"]).ToString("yyyy-MM-dd");
                cCname.Text = drResult["comp_name"].ToString();
                cPname.Text = m_drDet["pname"].ToString();
                cModel.Text = m_drDet["belnenor_door_norm"].ToString();
                cNorm.Text = m_drDet["pnorm"].ToString();
                cQty.Text = m_drDet["qty"].ToString();
                cOrdDate.Text = Convert.ToDateTime(m_drMst["orddate"]).ToString("yyyy-MM-dd");

                // Each flag is cast straight to bool, so a DBNull in any of these columns throws
                // InvalidCastException and stops the fill partway.
                SetCheckBox("cCut_Look_f", (bool)drResult["cut_look_f"]); 
                SetCheckBox("cCut_Look_r", (bool)drResult["cut_look_r"]); 
                SetCheckBox("cCut_Look_j", (bool)drResult["cut_look_j"]); 

                // Measured values are shown as text and their pass flag as a Y/N pair. Size1 and
                // Size2 use the same breadth and length layout.
                SetTextBox("cCut_Size1_Breadth_f", drResult["cut_size1_breadth_f"].ToString());
                SetTextBox("cCut_Size1_Breadth_r", drResult["cut_size1_breadth_r"].ToString());
                SetCheckBox("cCut_Size1_Breadth_j", (bool)drResult["cut_size1_breadth_j"]); 
                SetTextBox("cCut_Size1_Length_f", drResult["cut_size1_length_f"].ToString());
                SetTextBox("cCut_Size1_Length_r", drResult["cut_size1_length_r"].ToString());
                SetCheckBox("cCut_Size1_Length_j", (bool)drResult["cut_size1_length_j"]); 

                SetTextBox("cCut_Size2_Breadth_f", drResult["cut_size2_breadth_f"].ToString());
                SetTextBox("cCut_Size2_Breadth_r", drResult["cut_size2_breadth_r"].ToString());
                SetCheckBox("cCut_Size2_Breadth_j", (bool)drResult["cut_size2_breadth_j"]); 
                SetTextBox("cCut_Size2_Length_f", drResult["cut_size2_length_f"].ToString());
                SetTextBox("cCut_Size2_Length_r", drResult["cut_size2_length_r"].ToString());
                SetCheckBox("cCut_Size2_Length_j", (bool)drResult["cut_size2_length_j"]); 

                SetCheckBox("cBend_Way_f", (bool)drResult["bend_way_f"]); 
                SetCheckBox("cBend_Way_r", (bool)drResult["bend_way_r"]); 
                SetCheckBox("cBend_Way_j", (bool)drResult["bend_way_j"]); 
                SetCheckBox("cAssem_Look_f", (bool)drResult["assem_look_f"]); 
                SetCheckBox("cAssem_Look_r", (bool)drResult["assem_look_r"]); 
                SetCheckBox("cAssem_Look_j", (bool)drResult["assem_look_j"]); 
                SetCheckBox("cAssem_Way_f", (bool)drResult["assem_way_f"]); 
                SetCheckBox("cAssem_Way_r", (bool)drResult["assem_way_r"]); 
                SetCheckBox("cAssem_Way_j", (bool)drResult["assem_way_j"]); 

                // Assembly sizes have one measured value per dimension with no _f or _r split,
                // plus a thickness that the cut sizes lack.
                SetTextBox("cAssem_Size1_Breadth", drResult["assem_size1_breadth"].ToString());
                SetCheckBox("cAssem_Size1_Breadth_j", (bool)drResult["assem_size1_breadth_j"]); 
                SetTextBox("cAssem_Size1_Length", drResult["assem_size1_length"].ToString());
                SetCheckBox("cAssem_Size1_Length_j", (bool)drResult["assem_size1_length_j"]); 
                SetTextBox("cAssem_Size1_Thickness", drResult["assem_size1_thickness"].ToString());
                SetCheckBox("cAssem_Size1_Thickness_j", (bool)drResult["assem_size1_thickness_j"]);

                SetTextBox("cAssem_Size2_Breadth", drResult["assem_size2_breadth"].ToString());
                SetCheckBox("cAssem_Size2_Breadth_j", (bool)drResult["assem_size2_breadth_j"]); 
                SetTextBox("cAssem_Size2_Length", drResult["assem_size2_length"].ToString());
                SetCheckBox("cAssem_Size2_Length_j", (bool)drResult["assem_size2_length_j"]); 
                SetTextBox("cAssem_Size2_Thickness", drResult["assem_size2_thickness"].ToString());
                SetCheckBox("cAssem_Size2_Thickness_j", (bool)drResult["assem_size2_thickness_j"]);

                SetTextBox("cAssem_Line", drResult["assem_line"].ToString());
                SetCheckBox("cAssem_Line_j", (bool)drResult["assem_line_j"]); 

                SetCheckBox("cHeat_Look", (bool)drResult["heat_look"]); 
                SetCheckBox("cHeat_Look_j", (bool)drResult["heat_look_j"]); 
            }
        }

        /// <summary>
        /// Turns a key into SQL number text. For example, "1,234" parses as 1234 and is written as
        /// "1234". Null or non-numeric input gives "NULL".
        /// </summary>
        private static string SqlNumber(object oValue)
        {
            // The null-conditional keeps a null value from throwing. A null string then fails
            // TryParse.
            string sValue = oValue?.ToString();
            decimal dValue;

            // The invariant culture fixes the decimal point and thousands separator, so the result
            // does not change with the machine's locale.
            if (decimal.TryParse(sValue, NumberStyles.Number, CultureInfo.InvariantCulture, out dValue))
                return dValue.ToString(CultureInfo.InvariantCulture);

            return "NULL";
        }

        /// <summary>
        /// Marks one of two cells named sCheckBox plus "Y" and sCheckBox plus "N". For example,
        /// "cCut_Look_f" with true fills cCut_Look_fY and clears cCut_Look_fN.
        /// </summary>
        private void SetCheckBox(string sCheckBox, bool bChkY)
        {
            // The true argument searches nested controls. The cast assumes both cells exist and
            // are table cells.
            DevExpress.XtraReports.UI.XRTableCell cCheckY = (DevExpress.XtraReports.UI.XRTableCell)base.FindControl(sCheckBox + "Y", true);
            DevExpress.XtraReports.UI.XRTableCell cCheckN = (DevExpress.XtraReports.UI.XRTableCell)base.FindControl(sCheckBox + "N", true);

            // Exactly one of the pair is always filled, so the sheet never shows both or neither
            // marked.
            if (bChkY)
            {
                cCheckY.Text = "■";
                cCheckN.Text = "□";
            }
            else
            {
                cCheckY.Text = "□";
                cCheckN.Text = "■";
            }
        }

        /// <summary>
        /// Writes a value into the named cell as a number with thousands separators and at most one
        /// decimal place.
        /// </summary>
        private void SetTextBox(string sTextBox, string sValue)
        {
            DevExpress.XtraReports.UI.XRTableCell sTxt = (DevExpress.XtraReports.UI.XRTableCell)base.FindControl(sTextBox, true);

            // With "#,###.#", 1234.56 prints as "1,234.6", and a zero prints as an empty cell
            // because every digit is optional. String.Format uses the current culture here, unlike
            // SqlNumber.
            sTxt.Text = String.Format("{0:#,###.#}", GMod.ConvertToDouble(sValue));
        }

        /// <summary>
        /// This is the usual designer dispose pattern. The components container is released only on
        /// an explicit dispose, and then the base report cleans up its own resources.
        /// </summary>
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

/*
 * Builds the size grid of the purchase order report from the quantity table m_dtTable_qty. SetSize
 * projects that table onto the pgroup column plus eighteen size columns (tfree and t100 to t260),
 * and merges rows whose nineteen values all match into one row. It then replaces every size value
 * of rows in one named group with entries from Apparel, and fills up to five printed grid lines.
 * The first line is attached through DataBindings to the derived table, while lines two to five
 * copy text straight from rows 1 to 4. Dispose releases the designer's component container.
 */
#pragma warning disable 1591

#pragma warning restore 1591
namespace J3Main.BaseClasses.Report
{
    using System;
    using System.Data;
    using System.Drawing;
        using System.Linq; 
        using System.Windows; 
        using DevExpress.Xpf.Core;     
    using DevExpress.XtraReports.UI;

    public partial class AllalorPurchaseOrderReport : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Reads m_dtTable_qty and Apparel and writes the grid controls d_pgroupN, d_free_normN and
        /// normN_xxx for N from 1 to 5, so every one of these must exist before the call. Rows past
        /// the fifth distinct row are never shown, and the method returns early as soon as a grid
        /// line has no row to fill it.
        /// </summary>
        private void SetSize()
        {
            DataTable dt = new DataTable();
            // ToTable with distinct set to false keeps every row of the default view, so its
            // filter and sort still apply, but only these nineteen columns remain, in this order.
            // Because of that order, column index 0 is pgroup, index 1 is tfree and indexes 2 to
            // 18 are t100 to t260. The loop further down depends on these indexes.
            dt = m_dtTable_qty.DefaultView.ToTable(false, new string[] { "pgroup", "tfree", "t100"
                                                   , "t110", "t120", "t130"
                                                  ,"t140","t150","t160"
                                                ,"t170","t180","t190"
                                                , "t200", "t210", "t220"
                                                , "t230", "t240", "t250"
                                                , "t260" });
            DataTable m_Loadqty = new DataTable();
            // Grouping on all nineteen values acts as a distinct: three source rows with the same
            // pgroup and identical sizes become one row. Rows that differ in any single size
            // column stay separate. Groups keep the order in which each key first appears.
            // Field<string> requires these columns to hold strings, and CopyToDataTable throws
            // InvalidOperationException when the view is empty, so nothing below runs on an empty
            // source.
            m_Loadqty = dt.AsEnumerable()
                .GroupBy(row => new

                {
                    pgroup = row.Field<string>("pgroup"),
                    free = row.Field<string>("tfree"),
                    norm_100 = row.Field<string>("t100"),
                    norm_110 = row.Field<string>("t110")
,
                    norm_120 = row.Field<string>("t120"),
                    norm_130 = row.Field<string>("t130"),
                    norm_140 = row.Field<string>("t140")
,
                    norm_150 = row.Field<string>("t150"),
                    norm_160 = row.Field<string>("t160"),
                    norm_170 = row.Field<string>("t170")
,
                    norm_180 = row.Field<string>("t180"),
                    norm_190 = row.Field<string>("t190"),
                    norm_200 = row.Field<string>("t200")
,
                    norm_210 = row.Field<string>("t210"),
                    norm_220 = row.Field<string>("t220"),
                    norm_230 = row.Field<string>("t230")
,
                    norm_240 = row.Field<string>("t240"),
                    norm_250 = row.Field<string>("t250"),
                    norm_260 = row.Field<string>("t260")
                }).Select(g =>
                {
                    // The row is created from dt, so the table that CopyToDataTable builds has the
                    // same nineteen-column schema as the projection.
                    var r = dt.NewRow();

                    // Copies each part of the group key back into the column it came from. The
                    // result row therefore matches the first source row of the group exactly.
                    r["pgroup"] = g.Key.pgroup;
                    r["tfree"] = g.Key.free;
                    r["t100"] = g.Key.norm_100;
                    r["t110"] = g.Key.norm_110;
                    r["t120"] = g.Key.norm_120;
                    r["t130"] = g.Key.norm_130;
                    r["t140"] = g.Key.norm_140;
                    r["t150"] = g.Key.norm_150;
                    r["t160"] = g.Key.norm_160;
                    r["t170"] = g.Key.norm_170;
                    r["t180"] = g.Key.norm_180;
                    r["t190"] = g.Key.norm_190;
                    r["t200"] = g.Key.norm_200;
                    r["t210"] = g.Key.norm_210;
                    r["t220"] = g.Key.norm_220;
                    r["t230"] = g.Key.norm_230;
                    r["t240"] = g.Key.norm_240;
                    r["t250"] = g.Key.norm_250;
                    r["t260"] = g.Key.norm_260; 

                    return r;
                }).CopyToDataTable();



           
            
                // Runs before any binding or text assignment, so the replaced values are the ones
                // that get printed and measured for font size.
                foreach (DataRow row in m_Loadqty.Rows)
                {
                    // Matches pgroup by exact string comparison with this literal. A value that
                    // differs in spacing or in the slash is not replaced.
                    if (row["pgroup"].ToString() == "어패럴/도복")
                    {
                        // The loop writes column indexes 1 to 18, which are tfree through t260,
                        // and leaves pgroup untouched. Apparel[i] goes to column i + 1; for
                        // example, Apparel[0] fills tfree and Apparel[17] fills t260. Apparel must
                        // therefore hold at least 18 entries.
                        for (int i = 0; i < 18; i++)
                        {
                            row[i + 1] = Apparel[i];
                        }
                    }

                }
            


                d_pgroup1.DataBindings.Add("Text", m_Loadqty, "pgroup");
                d_free_norm1.DataBindings.Add("Text", m_Loadqty, "tfree");
                norm1_100.DataBindings.Add("Text", m_Loadqty, "t100");
                norm1_110.DataBindings.Add("Text", m_Loadqty, "t110");
                norm1_120.DataBindings.Add("Text", m_Loadqty, "t120");

            if (m_Loadqty.Rows[0]["t130"].ToString().Length > 10)
            {
                norm1_130.Font = new Font("맑은 고딕", 4);
            }
            else
            {
                norm1_130.Font = new Font("맑은 고딕", 6);
            }

            // The font is set before the binding is added. Only t130, t230 and t240 get this
            // length check; all other cells keep their designed font.
            norm1_130.DataBindings.Add("Text", m_Loadqty, "t130");              
                norm1_140.DataBindings.Add("Text", m_Loadqty, "t140");
                norm1_150.DataBindings.Add("Text", m_Loadqty, "t150");
                norm1_160.DataBindings.Add("Text", m_Loadqty, "t160");
                norm1_170.DataBindings.Add("Text", m_Loadqty, "t170");
                norm1_180.DataBindings.Add("Text", m_Loadqty, "t180");
                norm1_190.DataBindings.Add("Text", m_Loadqty, "t190");
                norm1_200.DataBindings.Add("Text", m_Loadqty, "t200");
                norm1_210.DataBindings.Add("Text", m_Loadqty, "t210");
                norm1_220.DataBindings.Add("Text", m_Loadqty, "t220");

            // The t230 cell uses the same rule with the same 10-character limit as t130.
            if (m_Loadqty.Rows[0]["t230"].ToString().Length > 10)
            {
                norm1_230.Font = new Font("맑은 고딕", 4);
            }
            else
            {
                norm1_230.Font = new Font("맑은 고딕", 6);
            }
                norm1_230.DataBindings.Add("Text", m_Loadqty, "t230");
          

            // The t240 cell uses the same rule again, still judged on row 0.
            if (m_Loadqty.Rows[0]["t240"].ToString().Length > 10)
            {
                norm1_240.Font = new Font("맑은 고딕", 4);
            }
            else
            {
                norm1_240.Font = new Font("맑은 고딕", 6);
            }
                norm1_240.DataBindings.Add("Text", m_Loadqty, "t240");
             
                norm1_250.DataBindings.Add("Text", m_Loadqty, "t250");
                norm1_260.DataBindings.Add("Text", m_Loadqty, "t260");


            if (m_Loadqty.Rows.Count < 2)
                return;
            else
            {
                d_pgroup2.Text = m_Loadqty.Rows[1]["pgroup"].ToString();
                d_free_norm2.Text = m_Loadqty.Rows[1]["tfree"].ToString();
                norm2_100.Text = m_Loadqty.Rows[1]["t100"].ToString();
                norm2_110.Text = m_Loadqty.Rows[1]["t110"].ToString();
                norm2_120.Text = m_Loadqty.Rows[1]["t120"].ToString();

                if (m_Loadqty.Rows[1]["t130"].ToString().Length > 10)
                {
                    norm2_130.Font = new Font("맑은 고딕", 4);
                }
                else
                {
                    norm2_130.Font = new Font("맑은 고딕", 6);
                }
                norm2_130.Text = m_Loadqty.Rows[1]["t130"].ToString();

                norm2_140.Text = m_Loadqty.Rows[1]["t140"].ToString();
                norm2_150.Text = m_Loadqty.Rows[1]["t150"].ToString();
                norm2_160.Text = m_Loadqty.Rows[1]["t160"].ToString();
                norm2_170.Text = m_Loadqty.Rows[1]["t170"].ToString();
                norm2_180.Text = m_Loadqty.Rows[1]["t180"].ToString();
                norm2_190.Text = m_Loadqty.Rows[1]["t190"].ToString();
                norm2_200.Text = m_Loadqty.Rows[1]["t200"].ToString();
                norm2_210.Text = m_Loadqty.Rows[1]["t210"].ToString();
                norm2_220.Text = m_Loadqty.Rows[1]["t220"].ToString();


                if (m_Loadqty.Rows[1]["t230"].ToString().Length > 10)
                {
                    norm2_230.Font = new Font("맑은 고딕", 4);
                }
                else
                {
                    norm2_230.Font = new Font("맑은 고딕", 6);
                }
                norm2_230.Text = m_Loadqty.Rows[1]["t230"].ToString();


                if (m_Loadqty.Rows[1]["t240"].ToString().Length > 10)
                {
                    norm2_240.Font = new Font("맑은 고딕", 4);
                }
                else
                {
                    norm2_240.Font = new Font("맑은 고딕", 6);
                }
                norm2_240.Text = m_Loadqty.Rows[1]["t240"].ToString();

                norm2_250.Text = m_Loadqty.Rows[1]["t250"].ToString();
                norm2_260.Text = m_Loadqty.Rows[1]["t260"].ToString();
            }

            if (m_Loadqty.Rows.Count < 3)
                return;
            else
            {
                d_pgroup3.Text = m_Loadqty.Rows[2]["pgroup"].ToString();
                d_free_norm3.Text = m_Loadqty.Rows[2]["tfree"].ToString();
                norm3_100.Text = m_Loadqty.Rows[2]["t100"].ToString();
                norm3_110.Text = m_Loadqty.Rows[2]["t110"].ToString();
                norm3_120.Text = m_Loadqty.Rows[2]["t120"].ToString();
                if (m_Loadqty.Rows[2]["t130"].ToString().Length > 10)
                {
                    norm3_130.Font = new Font("맑은 고딕", 4);
                }
                else
                {
                    norm3_130.Font = new Font("맑은 고딕", 6);
                }
                norm3_130.Text = m_Loadqty.Rows[2]["t130"].ToString();

                norm3_140.Text = m_Loadqty.Rows[2]["t140"].ToString();
                norm3_150.Text = m_Loadqty.Rows[2]["t150"].ToString();
                norm3_160.Text = m_Loadqty.Rows[2]["t160"].ToString();
                norm3_170.Text = m_Loadqty.Rows[2]["t170"].ToString();
                norm3_180.Text = m_Loadqty.Rows[2]["t180"].ToString();
                norm3_190.Text = m_Loadqty.Rows[2]["t190"].ToString();
                norm3_200.Text = m_Loadqty.Rows[2]["t200"].ToString();
                norm3_210.Text = m_Loadqty.Rows[2]["t210"].ToString();
                norm3_220.Text = m_Loadqty.Rows[2]["t220"].ToString();


                if (m_Loadqty.Rows[2]["t230"].ToString().Length > 10)
                {
                    norm3_230.Font = new Font("맑은 고딕", 4);
                }
                else
                {
                    norm3_230.Font = new Font("맑은 고딕", 6);
                }


                norm3_230.Text = m_Loadqty.Rows[2]["t230"].ToString();
                if (m_Loadqty.Rows[2]["t240"].ToString().Length > 10)
                {
                    norm3_240.Font = new Font("맑은 고딕", 4) ;
                }
                else
                {
                    norm3_240.Font = new Font("맑은 고딕", 6);
                }
                
                norm3_240.Text = m_Loadqty.Rows[2]["t240"].ToString();
                norm3_250.Text = m_Loadqty.Rows[2]["t250"].ToString();
                norm3_260.Text = m_Loadqty.Rows[2]["t260"].ToString();
            }

            if (m_Loadqty.Rows.Count < 4)
                return;

            else
            {
                d_pgroup4.Text = m_Loadqty.Rows[3]["pgroup"].ToString();
                d_free_norm4.Text = m_Loadqty.Rows[3]["tfree"].ToString();
                norm4_100.Text = m_Loadqty.Rows[3]["t100"].ToString();
                norm4_110.Text = m_Loadqty.Rows[3]["t110"].ToString();
                norm4_120.Text = m_Loadqty.Rows[3]["t120"].ToString();

                if (m_Loadqty.Rows[3]["t130"].ToString().Length > 10)
                {
                    norm4_130.Font = new Font("맑은 고딕", 4);
                }
                else
                {
                    norm4_130.Font = new Font("맑은 고딕", 6);
                }
                norm4_130.Text = m_Loadqty.Rows[3]["t130"].ToString();

                norm4_140.Text = m_Loadqty.Rows[3]["t140"].ToString();
                norm4_150.Text = m_Loadqty.Rows[3]["t150"].ToString();
                norm4_160.Text = m_Loadqty.Rows[3]["t160"].ToString();
                norm4_170.Text = m_Loadqty.Rows[3]["t170"].ToString();
                norm4_180.Text = m_Loadqty.Rows[3]["t180"].ToString();
                norm4_190.Text = m_Loadqty.Rows[3]["t190"].ToString();
                norm4_200.Text = m_Loadqty.Rows[3]["t200"].ToString();
                norm4_210.Text = m_Loadqty.Rows[3]["t210"].ToString();
                norm4_220.Text = m_Loadqty.Rows[3]["t220"].ToString();
                

                if (m_Loadqty.Rows[3]["t230"].ToString().Length > 10)
                {
                    norm4_230.Font = new Font("맑은 고딕", 4);
                }
                else
                {
                    norm4_230.Font = new Font("맑은 고딕", 6);
                }
                norm4_230.Text = m_Loadqty.Rows[3]["t230"].ToString();
                if (m_Loadqty.Rows[3]["t240"].ToString().Length > 10)
                {
                    norm4_240.Font = new Font("맑은 고딕", 4);
                }
                else
                {
                    norm4_240.Font = new Font("맑은 고딕", 6);
                }
                
                norm4_240.Text = m_Loadqty.Rows[3]["t240"].ToString();
                norm4_250.Text = m_Loadqty.Rows[3]["t250"].ToString();
                norm4_260.Text = m_Loadqty.Rows[3]["t260"].ToString();
            }

            if (m_Loadqty.Rows.Count < 5)
                return;
            else
            {
                d_pgroup5.Text = m_Loadqty.Rows[4]["pgroup"].ToString();
                d_free_norm5.Text = m_Loadqty.Rows[4]["tfree"].ToString();
                norm5_100.Text = m_Loadqty.Rows[4]["t100"].ToString();
                norm5_110.Text = m_Loadqty.Rows[4]["t110"].ToString();
                norm5_120.Text = m_Loadqty.Rows[4]["t120"].ToString();
                if (m_Loadqty.Rows[4]["t130"].ToString().Length > 10)
                {
                    norm5_130.Font = new Font("맑은 고딕", 4);
                }
                else
                {
                    norm5_130.Font = new Font("맑은 고딕", 6);
                }
                norm5_130.Text = m_Loadqty.Rows[4]["t130"].ToString();

                norm5_140.Text = m_Loadqty.Rows[4]["t140"].ToString();
                norm5_150.Text = m_Loadqty.Rows[4]["t150"].ToString();
                norm5_160.Text = m_Loadqty.Rows[4]["t160"].ToString();
                norm5_170.Text = m_Loadqty.Rows[4]["t170"].ToString();
                norm5_180.Text = m_Loadqty.Rows[4]["t180"].ToString();
                norm5_190.Text = m_Loadqty.Rows[4]["t190"].ToString();
                norm5_200.Text = m_Loadqty.Rows[4]["t200"].ToString();
                norm5_210.Text = m_Loadqty.Rows[4]["t210"].ToString();
                norm5_220.Text = m_Loadqty.Rows[4]["t220"].ToString();

                if (m_Loadqty.Rows[4]["t230"].ToString().Length > 10)
                {
                    norm5_230.Font = new Font("맑은 고딕", 4);
                }
                else
                {
                    norm5_230.Font = new Font("맑은 고딕", 6);
                }
                norm5_230.Text = m_Loadqty.Rows[4]["t230"].ToString();
                if (m_Loadqty.Rows[4]["t240"].ToString().Length > 10)
                {
                    norm5_240.Font = new Font("맑은 고딕", 4);
                }
                else
                {
                    norm5_240.Font = new Font("맑은 고딕", 6);
                }
                norm5_240.Text = m_Loadqty.Rows[4]["t240"].ToString();
                norm5_250.Text = m_Loadqty.Rows[4]["t250"].ToString();
                norm5_260.Text = m_Loadqty.Rows[4]["t260"].ToString();
            }
               

        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when called from Dispose and when it is not null,
            // because a report without designer components has no container. base.Dispose runs in
            // every case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

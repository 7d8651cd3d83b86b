using System;
using System.Linq;
using DevExpress.XtraPrinting;
using System.Drawing;
using System.Data;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{
    public partial class AllalorPurchaseOrderReport_eng : DevExpress.XtraReports.UI.XtraReport
    {
        private void SetPageFooter()
        {
            d_free_total.Text = string.Format("{0:#,##0.####}", m_d_free_Total);
            d_100_total.Text = string.Format("{0:#,##0.####}", m_d_100_Total);
            d_110_total.Text = string.Format("{0:#,##0.####}", m_d_110_Total);
            d_120_total.Text = string.Format("{0:#,##0.####}", m_d_120_Total);
            d_130_total.Text = string.Format("{0:#,##0.####}", m_d_130_Total);
            d_140_total.Text = string.Format("{0:#,##0.####}", m_d_140_Total);
            d_150_total.Text = string.Format("{0:#,##0.####}", m_d_150_Total);
            d_160_total.Text = string.Format("{0:#,##0.####}", m_d_160_Total);
            d_170_total.Text = string.Format("{0:#,##0.####}", m_d_170_Total);
            d_180_total.Text = string.Format("{0:#,##0.####}", m_d_180_Total);
            d_190_total.Text = string.Format("{0:#,##0.####}", m_d_190_Total);
            d_200_total.Text = string.Format("{0:#,##0.####}", m_d_200_Total);
            d_210_total.Text = string.Format("{0:#,##0.####}", m_d_210_Total);
            d_220_total.Text = string.Format("{0:#,##0.####}", m_d_220_Total);
            d_230_total.Text = string.Format("{0:#,##0.####}", m_d_230_Total);
            d_240_total.Text = string.Format("{0:#,##0.####}", m_d_240_Total);
            d_250_total.Text = string.Format("{0:#,##0.####}", m_d_250_Total);
            d_260_total.Text = string.Format("{0:#,##0.####}", m_d_260_Total);
            
            d_qty_total.Text = string.Format("{0:#,##0.####}", m_d1_Qty_Sum + m_d2_Qty_Sum + m_d3_Qty_Sum + m_d4_Qty_Sum + m_d5_Qty_Sum);
            d_sup_amt_total.Text = string.Format("{0:#,##0.#### } ", (m_d1Sup_Amt_Sum + m_d2Sup_Amt_Sum + m_d3Sup_Amt_Sum + m_d4Sup_Amt_Sum + m_d5Sup_Amt_Sum));
            d_price_total.Text = string.Format("{0:#,##0.#### } ", Math.Round(double.Parse(d_sup_amt_total.Text)));  
        }
        private void SetSize()
        {
            System.Data.DataTable dt = new DataTable();

            dt = m_dtTable_qty.DefaultView.ToTable(false, "pgroup", "tfree", "t100", "t110", "t120", "t130", "t140", "t150", "t160", "t170", "t180", "t190",
                                            "t200", "t210", "t220", "t230", "t240", "t250", "t260");
            DataTable dt_arrange = DataTableExtensions.CopyToDataTable(dt.AsEnumerable().GroupBy(row => new
            {
                pgroup = row.Field<string>("pgroup"),
                tfree = row.Field<string>("tfree"),
                t100 = row.Field<string>("t100"),
                t110 = row.Field<string>("t110"),
                t120 = row.Field<string>("t120"),
                t130 = row.Field<string>("t130"),
                t140 = row.Field<string>("t140"),
                t150 = row.Field<string>("t150"),
                t160 = row.Field<string>("t160"),
                t170 = row.Field<string>("t170"),
                t180 = row.Field<string>("t180"),
                t190 = row.Field<string>("t190"),
                t200 = row.Field<string>("t200"),
                t210 = row.Field<string>("t210"),
                t220 = row.Field<string>("t220"),
                t230 = row.Field<string>("t230"),
                t240 = row.Field<string>("t240"),
                t250 = row.Field<string>("t250"),
                t260 = row.Field<string>("t260")
            }).Select(g =>
            {
                var row = dt.NewRow();
                row["pgroup"] = g.Key.pgroup;
                row["tfree"] = g.Key.tfree;
                row["t100"] = g.Key.t100;
                row["t110"] = g.Key.t110;
                row["t120"] = g.Key.t120;
                row["t130"] = g.Key.t130;
                row["t140"] = g.Key.t140;
                row["t150"] = g.Key.t150;
                row["t160"] = g.Key.t160;
                row["t170"] = g.Key.t170;
                row["t180"] = g.Key.t180;
                row["t190"] = g.Key.t190;
                row["t200"] = g.Key.t200;
                row["t210"] = g.Key.t210;
                row["t220"] = g.Key.t220;
                row["t230"] = g.Key.t230;
                row["t240"] = g.Key.t240;
                row["t250"] = g.Key.t250;
                row["t260"] = g.Key.t260;
                return row;
            }));

            foreach (DataRow dr in dt_arrange.Rows)
            {
                if (dr["pgroup"].ToString() == "Apparel/Uniform")
                {
                    for (int i = 0; i < 18; i++)
                    {
                        dr[i + 1] = Apparel[i];
                    }
                }
            }


            this.d_pgroup1.DataBindings.Add("Text", dt_arrange, "pgroup");
            this.d_free_norm1.DataBindings.Add("Text", dt_arrange, "tfree");
            this.norm1_100.DataBindings.Add("Text", dt_arrange, "t100");
            this.norm1_110.DataBindings.Add("Text", dt_arrange, "t110");
            this.norm1_120.DataBindings.Add("Text", dt_arrange, "t120");

            if (dt_arrange.Rows[0]["t130"].ToString().Length > 10)
                this.norm1_130.Font = new Font("맑은 고딕", 4);
            else
                this.norm1_130.Font = new Font("맑은 고딕", 6);

            this.norm1_130.DataBindings.Add("Text", dt_arrange, "t130");
            this.norm1_140.DataBindings.Add("Text", dt_arrange, "t140");
            this.norm1_150.DataBindings.Add("Text", dt_arrange, "t150");
            this.norm1_160.DataBindings.Add("Text", dt_arrange, "t160");
            this.norm1_170.DataBindings.Add("Text", dt_arrange, "t170");
            this.norm1_180.DataBindings.Add("Text", dt_arrange, "t180");
            this.norm1_190.DataBindings.Add("Text", dt_arrange, "t190");
            this.norm1_200.DataBindings.Add("Text", dt_arrange, "t200");
            this.norm1_210.DataBindings.Add("Text", dt_arrange, "t210");
            this.norm1_220.DataBindings.Add("Text", dt_arrange, "t220");

            if (dt_arrange.Rows[0]["t230"].ToString().Length > 10)
                this.norm1_230.Font = new Font("맑은 고딕", 4);
            else
                this.norm1_230.Font = new Font("맑은 고딕", 6);
            this.norm1_230.DataBindings.Add("Text", dt_arrange, "t230");

            if (dt_arrange.Rows[0]["t240"].ToString().Length > 10)
                this.norm1_240.Font = new Font("맑은 고딕", 4);
            else
                this.norm1_240.Font = new Font("맑은 고딕", 6);
            this.norm1_240.DataBindings.Add("Text", dt_arrange, "t240");

            this.norm1_250.DataBindings.Add("Text", dt_arrange, "t250");
            this.norm1_260.DataBindings.Add("Text", dt_arrange, "t260");

            if (dt_arrange.Rows.Count < 2) return;
            this.d_pgroup2.Text = dt_arrange.Rows[1]["pgroup"].ToString();
            this.d_free_norm2.Text = dt_arrange.Rows[1]["tfree"].ToString();
            this.norm2_100.Text = dt_arrange.Rows[1]["t100"].ToString();
            this.norm2_110.Text = dt_arrange.Rows[1]["t110"].ToString();
            this.norm2_120.Text = dt_arrange.Rows[1]["t120"].ToString();

            if (dt_arrange.Rows[1]["t130"].ToString().Length > 10)
                this.norm2_130.Font = new Font("맑은 고딕", 4);
            else
                this.norm2_130.Font = new Font("맑은 고딕", 6);

            this.norm2_130.Text = dt_arrange.Rows[1]["t130"].ToString();
            this.norm2_140.Text = dt_arrange.Rows[1]["t140"].ToString();
            this.norm2_150.Text = dt_arrange.Rows[1]["t150"].ToString();
            this.norm2_160.Text = dt_arrange.Rows[1]["t160"].ToString();
            this.norm2_170.Text = dt_arrange.Rows[1]["t170"].ToString();
            this.norm2_180.Text = dt_arrange.Rows[1]["t180"].ToString();
            this.norm2_190.Text = dt_arrange.Rows[1]["t190"].ToString();
            this.norm2_200.Text = dt_arrange.Rows[1]["t200"].ToString();
            this.norm2_210.Text = dt_arrange.Rows[1]["t210"].ToString();
            this.norm2_220.Text = dt_arrange.Rows[1]["t220"].ToString();

            if (dt_arrange.Rows[1]["t230"].ToString().Length > 10)              
                this.norm2_230.Font =new Font("맑은 고딕", 4);                
            else
                this.norm2_230.Font = new Font("맑은 고딕", 6);
            this.norm2_230.Text = dt_arrange.Rows[1]["t230"].ToString();

            if (dt_arrange.Rows[1]["t240"].ToString().Length > 10)
                this.norm2_240.Font = new Font("맑은 고딕", 4);
            else
                this.norm2_240.Font = new Font("맑은 고딕", 6);

            this.norm2_240.Text = dt_arrange.Rows[1]["t240"].ToString();
            this.norm2_250.Text = dt_arrange.Rows[1]["t250"].ToString();
            this.norm2_260.Text = dt_arrange.Rows[1]["t260"].ToString();

            if (dt_arrange.Rows.Count < 3) return;
            this.d_pgroup3.Text = dt_arrange.Rows[2]["pgroup"].ToString();
            this.d_free_norm3.Text = dt_arrange.Rows[2]["tfree"].ToString();
            this.norm3_100.Text = dt_arrange.Rows[2]["t100"].ToString();
            this.norm3_110.Text = dt_arrange.Rows[2]["t110"].ToString();
            this.norm3_120.Text = dt_arrange.Rows[2]["t120"].ToString();

            if (dt_arrange.Rows[2]["t130"].ToString().Length > 10)
                this.norm3_130.Font = new Font("맑은 고딕", 4);
            else
                this.norm3_130.Font = new Font("맑은 고딕", 6); ;
            this.norm3_130.Text = dt_arrange.Rows[2]["t130"].ToString();

            this.norm3_140.Text = dt_arrange.Rows[2]["t140"].ToString();
            this.norm3_150.Text = dt_arrange.Rows[2]["t150"].ToString();
            this.norm3_160.Text = dt_arrange.Rows[2]["t160"].ToString();
            this.norm3_170.Text = dt_arrange.Rows[2]["t170"].ToString();
            this.norm3_180.Text = dt_arrange.Rows[2]["t180"].ToString();
            this.norm3_190.Text = dt_arrange.Rows[2]["t190"].ToString();
            this.norm3_200.Text = dt_arrange.Rows[2]["t200"].ToString();
            this.norm3_210.Text = dt_arrange.Rows[2]["t210"].ToString();
            this.norm3_220.Text = dt_arrange.Rows[2]["t220"].ToString();
            if (dt_arrange.Rows[2]["t230"].ToString().Length > 10)
                this.norm3_230.Font = new Font("맑은 고딕", 4);
            else
                this.norm3_230.Font = new Font("맑은 고딕", 6);
            this.norm3_230.Text = dt_arrange.Rows[2]["t230"].ToString();

            if (dt_arrange.Rows[2]["t240"].ToString().Length > 10)
                this.norm3_240.Font = new Font("맑은 고딕", 4);
            else
                this.norm3_240.Font = new Font("맑은 고딕", 6);
            this.norm3_240.Text = dt_arrange.Rows[2]["t240"].ToString();

            this.norm3_250.Text = dt_arrange.Rows[2]["t250"].ToString();
            this.norm3_260.Text = dt_arrange.Rows[2]["t260"].ToString();

            if (dt_arrange.Rows.Count < 4) return;
            this.d_pgroup4.Text = dt_arrange.Rows[3]["pgroup"].ToString();
            this.d_free_norm4.Text = dt_arrange.Rows[3]["tfree"].ToString();
            this.norm4_100.Text = dt_arrange.Rows[3]["t100"].ToString();
            this.norm4_110.Text = dt_arrange.Rows[3]["t110"].ToString();
            this.norm4_120.Text = dt_arrange.Rows[3]["t120"].ToString();

            if (dt_arrange.Rows[3]["t130"].ToString().Length > 10)
                this.norm4_130.Font = new Font("맑은 고딕", 4);
            else
                this.norm4_130.Font = new Font("맑은 고딕", 6);
            this.norm4_130.Text = dt_arrange.Rows[3]["t130"].ToString();

            this.norm4_140.Text = dt_arrange.Rows[3]["t140"].ToString();
            this.norm4_150.Text = dt_arrange.Rows[3]["t150"].ToString();
            this.norm4_160.Text = dt_arrange.Rows[3]["t160"].ToString();
            this.norm4_170.Text = dt_arrange.Rows[3]["t170"].ToString();
            this.norm4_180.Text = dt_arrange.Rows[3]["t180"].ToString();
            this.norm4_190.Text = dt_arrange.Rows[3]["t190"].ToString();
            this.norm4_200.Text = dt_arrange.Rows[3]["t200"].ToString();
            this.norm4_210.Text = dt_arrange.Rows[3]["t210"].ToString();
            this.norm4_220.Text = dt_arrange.Rows[3]["t220"].ToString();

            if (dt_arrange.Rows[3]["t230"].ToString().Length > 10)
                this.norm4_230.Font = new Font("맑은 고딕", 4);
            else
                this.norm4_230.Font = new Font("맑은 고딕", 6);
            this.norm4_230.Text = dt_arrange.Rows[3]["t230"].ToString();
            if (dt_arrange.Rows[3]["t240"].ToString().Length > 10)
                this.norm4_240.Font = new Font("맑은 고딕", 4);
            else
                this.norm4_240.Font = new Font("맑은 고딕", 6);
            this.norm4_240.Text = dt_arrange.Rows[3]["t240"].ToString();
            this.norm4_250.Text = dt_arrange.Rows[3]["t250"].ToString();
            this.norm4_260.Text = dt_arrange.Rows[3]["t260"].ToString();

            if (dt_arrange.Rows.Count < 5) return;
            this.d_pgroup5.Text = dt_arrange.Rows[4]["pgroup"].ToString();
            this.d_free_norm5.Text = dt_arrange.Rows[4]["tfree"].ToString();
            this.norm5_100.Text = dt_arrange.Rows[4]["t100"].ToString();
            this.norm5_110.Text = dt_arrange.Rows[4]["t110"].ToString();
            this.norm5_120.Text = dt_arrange.Rows[4]["t120"].ToString();

            if (dt_arrange.Rows[4]["t130"].ToString().Length > 10)
                this.norm5_130.Font = new Font("맑은 고딕", 4);
            else
                this.norm5_130.Font = new Font("맑은 고딕", 6);
            this.norm5_130.Text = dt_arrange.Rows[4]["t130"].ToString();
            this.norm5_140.Text = dt_arrange.Rows[4]["t140"].ToString();
            this.norm5_150.Text = dt_arrange.Rows[4]["t150"].ToString();
            this.norm5_160.Text = dt_arrange.Rows[4]["t160"].ToString();
            this.norm5_170.Text = dt_arrange.Rows[4]["t170"].ToString();
            this.norm5_180.Text = dt_arrange.Rows[4]["t180"].ToString();
            this.norm5_190.Text = dt_arrange.Rows[4]["t190"].ToString();
            this.norm5_200.Text = dt_arrange.Rows[4]["t200"].ToString();
            this.norm5_210.Text = dt_arrange.Rows[4]["t210"].ToString();
            this.norm5_220.Text = dt_arrange.Rows[4]["t220"].ToString();

            if (dt_arrange.Rows[4]["t230"].ToString().Length > 10)
                this.norm5_230.Font = new Font("맑은 고딕", 4);                
            else 
                this.norm5_230.Font = new Font("맑은 고딕", 6);
            this.norm5_230.Text = dt_arrange.Rows[4]["t230"].ToString();

            if (dt_arrange.Rows[4]["t240"].ToString().Length > 10)
                this.norm5_240.Font = new Font("맑은 고딕", 4);
            else
                this.norm5_240.Font = new Font("맑은 고딕", 6);
            this.norm5_240.Text = dt_arrange.Rows[4]["t240"].ToString();

            this.norm5_250.Text = dt_arrange.Rows[4]["t250"].ToString();
            this.norm5_260.Text = dt_arrange.Rows[4]["t260"].ToString();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}

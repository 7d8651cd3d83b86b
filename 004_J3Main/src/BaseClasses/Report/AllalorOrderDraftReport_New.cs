using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{
    public partial class AllalorOrderDraftReport_New : XtraReport
    {
        private DataTable m_dtTable;
        private int m_iMidx;
        private double m_dQty_Sum;
        private double m_dSup_Amt_Sum;
        private double m_dVat_Sum;
        private double m_dbox_Sum;
        private double m_dTot_Amt_Sum;

        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
        private XRTable xrTable3;
        private XRTableRow xrTableRow5;
        private XRTableCell d_style_no;
        private XRTableCell d_qty;
        private XRTableCell d_sup_amt;
        private XRTableCell d_tot_amt;
        private XRPageInfo xrPageInfo1;
        private XRTable xrTable1;
        private XRTableRow xrTableRow1;
        private XRTableCell Cell_Title;
        private XRTable xrTable6;
        private XRTableRow xrTableRow10;
        private XRTableCell xrTableCell12;
        private XRTableCell rh_TotalSum;
        private XRTableCell d_pname;
        private XRTableCell d_pnorm;
        private XRTableCell d_price;
        private XRTableCell d_vat;
        private XRTableCell d_box;
        private XRControlStyle xrControlStyle1;
        private XRControlStyle xrControlStyle2;
        private XRTableCell xrTableCell2;
        private XRTable xrTable12;
        private XRTableRow xrTableRow23;
        private XRTableCell xrTableCell22;
        private XRTable xrTable19;
        private XRTableRow xrTableRow7;
        private XRTableCell xrTableCell8;
        private XRTable xrTable20;
        private XRTableRow xrTableRow8;
        private XRTableCell xrTableCell6;
        private XRTable xrTable21;
        private XRTableRow xrTableRow2;
        private XRTableCell xrTableCell15;
        private XRTable xrTable22;
        private XRTableRow xrTableRow3;
        private XRTableCell xrTableCell18;
        private XRPictureBox xrPictureBox1;
        private XRTable xrTable11;
        private XRTableRow xrTableRow22;
        private XRTableCell xrTableCell16;
        private XRTable xrTable2;
        private XRTableRow xrTableRow4;
        private XRTableCell xrTableCell9;
        private XRTableCell rh_C_comp_name;
        private XRTable xrTable13;
        private XRTableRow xrTableRow24;
        private XRTableCell xrTableCell10;
        private XRTableCell rh_C_addr;
        private XRTable xrTable14;
        private XRTableRow xrTableRow25;
        private XRTableCell xrTableCell34;
        private XRTableCell rh_C_Telno;
        private XRTable xrTable15;
        private XRTableRow xrTableRow26;
        private XRTableCell xrTableCell40;
        private XRTableCell rh_C_faxno;
        private XRTable xrTable16;
        private XRTableRow xrTableRow27;
        private XRTableCell xrTableCell11;
        private XRTableCell rh_C_email;
        private XRTable xrTable17;
        private XRTableRow xrTableRow28;
        private XRTableCell xrTableCell13;
        private XRTableCell rh_C_charge;
        private XRTable xrTable7;
        private XRTableRow xrTableRow6;
        private XRTableCell xrTableCell14;
        private XRTable xrTable18;
        private XRTableRow xrTableRow11;
        private XRTableCell xrTableCell17;
        private XRTableCell rh_invoiceno_moto;
        private XRTable xrTable8;
        private XRTableRow xrTableRow12;
        private XRTableCell xrTableCell19;
        private XRTableCell rh_Deliverydate;
        private XRTable xrTable9;
        private XRTableRow xrTableRow14;
        private XRTableCell xrTableCell20;
        private XRTableCell rh_Orddate;
        private XRTable xrTable10;
        private XRTableRow xrTableRow15;
        private XRTableCell xrTableCell21;
        private XRTableCell rh_payment_allalor;
        private XRTable xrTable23;
        private XRTableRow xrTableRow29;
        private XRTableCell xrTableCell23;
        private XRTableCell rh_forwarding_allalor;
        private GroupHeaderBand GroupHeader1;
        private XRTable xrTable4;
        private XRTableRow xrTableRow9;
        private XRTableCell xrTableCell1;
        private XRTableCell xrTableCell46;
        private XRTableCell xrTableCell55;
        private XRTableCell xrTableCell3;
        private XRTableCell xrTableCell52;
        private XRTableCell xrTableCell4;
        private XRTableCell xrTableCell53;
        private XRTableCell xrTableCell5;
        private XRTableCell xrTableCell54;
        private GroupFooterBand GroupFooter1;
        private XRTable xrTable5;
        private XRTableRow xrTableRow13;
        private XRTableCell xrTableCell28;
        private XRTableCell xrTableCell41;
        private XRTableCell xrTableCell44;
        private XRTableCell d_qty_total;
        private XRTableCell xrTableCell57;
        private XRTableCell d_sup_amt_total;
        private XRTableCell d_vat_total;
        private XRTableCell d_tot_amt_total;
        private XRTableCell d_box_total;
        private ReportFooterBand ReportFooter;
        private XRTable xrTable24;
        private XRTableRow xrTableRow16;
        private XRTableCell xrTableCell7;
        private XRTableCell xrTableCell24;
        private XRTableRow xrTableRow17;
        private XRTableCell xrTableCell25;
        private XRTableCell rh_packaging_allalor;
        private XRTableRow xrTableRow18;
        private XRTableCell xrTableCell27;
        private XRTableCell xrTableCell29;
        private XRTableRow xrTableRow19;
        private XRTableCell xrTableCell30;
        private XRTableCell rh_period_allalor;
        private XRTableRow xrTableRow20;
        private XRTableCell xrTableCell32;
        private XRTableCell rh_volume_allalor;
        private XRTableRow xrTableRow21;
        private XRTableCell xrTableCell35;
        private XRTableCell rh_quality_allalor;
        private XRTableRow xrTableRow30;
        private XRTableCell xrTableCell37;
        private XRTableCell rh_faulty_allalor;
        private XRTable xrTable25;
        private XRTableRow xrTableRow31;
        private XRTableCell xrTableCell39;
        private XRTable xrTable26;
        private XRTableRow xrTableRow32;
        private XRTableCell xrTableCell42;
        private XRTable xrTable27;
        private XRTableRow xrTableRow33;
        private XRTableCell xrTableCell43;
        private XRTable xrTable28;
        private XRTableRow xrTableRow34;
        private XRTableCell xrTableCell45;
        private XRTableRow xrTableRow35;
        private XRTableCell xrTableCell50;
        private XRTableCell xrTableCell31_LeftLine;
        private XRTableCell xrTableCell26_RightLine;
        private XRTableCell xrTableCell26_LeftLine;
        private XRTableCell xrTableCell31_RightLine;
        private XRTableCell xrTableCell26;
        private XRTableCell xrTableCell31;
        private XRTableCell xrTableCell33;
        private XRTableCell xrTableCell36;
        private XRTableCell xrTableCell38;
        private XRTableCell xrTableCell47;
        private XRTableRow xrTableRow36;
        private XRTableCell xrTableCell48;
        private XRTableCell xrTableCell49;
        private XRTableCell xrTableCell51;
        private XRTableCell xrTableCell56;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Takes the midx of the order to print. The order of the calls below matters: SetSummary
        /// must run before SetPageHeader, because the header shows the grand total read from
        /// m_dTot_Amt_Sum.
        /// </summary>
        public AllalorOrderDraftReport_New(int _iMidx)
        {
            InitializeComponent();

            m_iMidx = _iMidx;

            // Set after InitializeComponent so this gray shading of the column heading and term
            // label cells overrides the designer colours.
            xrTableCell1.BackColor = System.Drawing.Color.FromArgb(222, 222, 222);
            xrTableCell46.BackColor = System.Drawing.Color.FromArgb(222, 222, 222);
            xrTableCell55.BackColor = System.Drawing.Color.FromArgb(222, 222, 222);
            xrTableCell3.BackColor = System.Drawing.Color.FromArgb(222, 222, 222);
            xrTableCell52.BackColor = System.Drawing.Color.FromArgb(222, 222, 222);
            xrTableCell4.BackColor = System.Drawing.Color.FromArgb(222, 222, 222);
            xrTableCell53.BackColor = System.Drawing.Color.FromArgb(222, 222, 222);
            xrTableCell5.BackColor = System.Drawing.Color.FromArgb(222, 222, 222);
            xrTableCell54.BackColor = System.Drawing.Color.FromArgb(222, 222, 222);
            xrTableCell7.BackColor = System.Drawing.Color.FromArgb(222, 222, 222);
            xrTableCell24.BackColor = System.Drawing.Color.FromArgb(222, 222, 222);
            xrTableCell27.BackColor = System.Drawing.Color.FromArgb(222, 222, 222);
            xrTableCell29.BackColor = System.Drawing.Color.FromArgb(222, 222, 222);

            // ClearData runs on both paths so the design-time placeholder texts in the header
            // fields never appear on the printed page.
            if (SetDataTable())
            {
                ClearData();
                SetSummary();

                SetPageHeader();
                SetDetail();
                SetPageFooter();
            }
            else
            {
                ClearData();
            }
        }

        private bool SetDataTable()
        {
            string sSQL = string.Empty;
            sSQL = "";
            sSQL = "SELECT";
            sSQL += " a.orddate, a.deliverydate, a.remarks,";
            sSQL += " a.invoiceno_moto, c.payment_allalor, c.forwarding_allalor, c.packaging_allalor, c.period_allalor,";
            sSQL += " c.volume_allalor, c.quality_allalor, c.faulty_allalor,";
            sSQL += " b.box_qty, b.style_no, c.faxno AS c_faxno,";
            sSQL += " c.code1 AS c_code1 , c.comp_name AS c_comp_name, c.comp_alias AS c_comp_alias, c.comp_sn AS c_comp_sn,";
            sSQL += " c.zipcode AS c_zipcode, c.addr_m AS c_addr_m, c.addr_d AS c_addr_d, c.telno AS c_telno,";
            sSQL += " c.telno2 AS c_telno2, c.telno3 AS c_telno3, c.telno4 AS c_telno4, c.hpno AS c_hpno, c.ceo_name AS c_ceo_name, c.email AS c_email,";
            sSQL += " o.comp_name AS o_comp_name, o.ceo_name AS o_ceo_name, o.comp_sn AS o_comp_sn, o.zipcode AS o_zipcode,";
            sSQL += " o.addr_m AS o_addr_m, o.addr_d AS o_addr_d, o.biz_status AS o_biz_status, o.biz_item AS o_biz_item,";
            sSQL += " o.telno1 AS o_telno1, o.telno2 AS o_telno2, o.faxno AS o_faxno, o.hpno AS o_hpno,";
            sSQL += " p.code1, b.pname, b.pnorm, b.qty, b.price, b.sup_amt, b.vat, b.tot_amt, p.goods_cbm, p.goods_cbm_s, b.remarks AS b_remarks, p.packqty";
            // price_new starts as 0.0 in every row so that the column always exists. The loop
            // below overwrites it from user_define2 where possible.
            sSQL += " , p.user_define2, 0.0 AS price_new";
            sSQL += " FROM buy_ord_m AS a";
            // Because these are inner joins, a line whose customer, office or product row is
            // missing is left out. If nothing matches, the report prints with an empty header.
            sSQL += " INNER JOIN buy_ord_d AS b ON a.midx = b.midx";
            sSQL += " INNER JOIN offices AS o ON a.ocode = o.code";
            sSQL += " INNER JOIN customers AS c ON a.ccode = c.code";
            sSQL += " INNER JOIN product_m AS p ON b.pcode = p.code";
            sSQL += " WHERE";
            sSQL += " a.midx = " + m_iMidx.ToString();
            // b.seq fixes the order of the detail lines, and row 0 is the row SetPageHeader reads
            // from.
            sSQL += " ORDER BY b.seq";

            m_dtTable = GVar.Db.GetDataTable(sSQL, true, false);

            // A null result and an empty result are treated the same: the fields are cleared and
            // nothing is bound or summed.
            if (m_dtTable == null)
            {
                return false;
            }
            else if (m_dtTable.Rows.Count == 0)
            {
                return false;
            }

            for (int xy = 0; xy < m_dtTable.Rows.Count; xy++)
            {
                DataRow rTable = m_dtTable.Rows[xy];

                // price_new is replaced only when user_define2 is non-empty and
                // GMod.IsValidateNumber accepts it. Otherwise it stays 0.0 and the price column
                // prints "0". For example, a user_define2 of "1250.5" prints as "1,250.5".
                if (rTable["user_define2"].ToString() != "" && GMod.IsValidateNumber(rTable["user_define2"].ToString()))
                {
                    rTable["price_new"] = double.Parse(rTable["user_define2"].ToString());
                }
            }

            return true;
        }

        /// <summary>
        /// Adds to the running fields, which start at zero, so it must run only once per instance.
        /// double.Parse uses the current culture, and a null in qty, sup_amt, vat, tot_amt or
        /// packqty becomes "" and throws.
        /// </summary>
        private void SetSummary()
        {
            for (int x = 0; x < m_dtTable.Rows.Count; x++)
            {
                m_dQty_Sum += double.Parse(m_dtTable.Rows[x]["qty"].ToString());
                m_dSup_Amt_Sum += double.Parse(m_dtTable.Rows[x]["sup_amt"].ToString());
                m_dVat_Sum += double.Parse(m_dtTable.Rows[x]["vat"].ToString());
                m_dTot_Amt_Sum += double.Parse(m_dtTable.Rows[x]["tot_amt"].ToString());
                // The box count and its total come from the product's packqty.
                m_dbox_Sum += double.Parse(m_dtTable.Rows[x]["packqty"].ToString());
            }
        }

        private void ClearData()
        {
            rh_C_comp_name.Text = "";
            rh_C_addr.Text = "";
            rh_C_Telno.Text = "";
            rh_C_faxno.Text = "";
            rh_C_email.Text = "";
            rh_C_charge.Text = "";

            rh_invoiceno_moto.Text = "";
            rh_Deliverydate.Text = "";
            rh_Orddate.Text = "";
            rh_payment_allalor.Text = "";
            rh_forwarding_allalor.Text = "";

            rh_packaging_allalor.Text = "";
            rh_period_allalor.Text = "";
            rh_volume_allalor.Text = "";
            rh_quality_allalor.Text = "";
            rh_faulty_allalor.Text = "";
        }

        private void SetPageHeader()
        {
            // Every row belongs to the same order, so the header and term columns are read from
            // the first row only.
            DataRow rTable = m_dtTable.Rows[0];

            rh_C_comp_name.Text = rTable["c_comp_name"].ToString();         // 발주회사명
            // If addr_d is empty, the address keeps a trailing space.
            rh_C_addr.Text = rTable["c_addr_m"].ToString() + " " +
                             rTable["c_addr_d"].ToString();                 // 발주회사 주소
            rh_C_Telno.Text = rTable["c_telno"].ToString();                 // 발주회사 전화번호
            rh_C_faxno.Text = rTable["c_faxno"].ToString();                 // 발주회사 팩스번호
            rh_C_email.Text = rTable["c_email"].ToString();                 // 발주회사 이메일
            rh_C_charge.Text = rTable["c_ceo_name"].ToString();             // 발주회사 담당자

            rh_invoiceno_moto.Text = rTable["invoiceno_moto"].ToString();
            // A null orddate or deliverydate becomes "" and makes Convert.ToDateTime throw. The
            // printed form is always yyyy-MM-dd, whatever the source format.
            rh_Orddate.Text = Convert.ToDateTime(rTable["orddate"].ToString()).ToString("yyyy-MM-dd");  // 주문일 ( 발행일자 )
            rh_Deliverydate.Text = Convert.ToDateTime(rTable["deliverydate"].ToString()).ToString("yyyy-MM-dd"); // 요구납기일

            rh_payment_allalor.Text = rTable["payment_allalor"].ToString();
            rh_forwarding_allalor.Text = rTable["forwarding_allalor"].ToString();
            rh_packaging_allalor.Text = rTable["packaging_allalor"].ToString();
            rh_period_allalor.Text = rTable["period_allalor"].ToString();
            rh_volume_allalor.Text = rTable["volume_allalor"].ToString();
            rh_quality_allalor.Text = rTable["quality_allalor"].ToString();
            rh_faulty_allalor.Text = rTable["faulty_allalor"].ToString();

            // Allows up to five decimals, one more than the footer totals. For example, 1234567.5
            // prints as "￦1,234,567.5".
            rh_TotalSum.Text = "￦" + string.Format("{0:#,##0.#####}", m_dTot_Amt_Sum);
        }

        private void SetDetail()
        {
            // The detail band repeats once for each row of m_dtTable. The binding field names
            // below must match the column names and aliases in the query in SetDataTable.
            this.DataSource = m_dtTable;

            d_style_no.DataBindings.Add("Text", this.DataSource, "style_no");
            d_pname.DataBindings.Add("Text", this.DataSource, "pname");
            d_pnorm.DataBindings.Add("Text", this.DataSource, "pnorm");
            // "#,##0.####" shows at most four decimals and drops trailing zeros. For example,
            // 12.34567 prints as "12.3457" and 3.0 prints as "3".
            d_qty.DataBindings.Add("Text", this.DataSource, "qty", "{0:#,##0.####}");
            // The unit price column shows price_new, taken from the product's user_define2, not
            // b.price.
            d_price.DataBindings.Add("Text", this.DataSource, "price_new", "{0:#,##0.####}");
            d_sup_amt.DataBindings.Add("Text", this.DataSource, "sup_amt", "{0:#,##0.####}");
            d_vat.DataBindings.Add("Text", this.DataSource, "vat", "{0:#,##0.####}");
            d_tot_amt.DataBindings.Add("Text", this.DataSource, "tot_amt", "{0:#,##0.####}");
            d_box.DataBindings.Add("Text", this.DataSource, "packqty", "{0:#,##0.####}");
        }

        /// <summary>
        /// Writes the footer totals from the sums built in SetSummary, with the same format as the
        /// detail cells so the columns line up.
        /// </summary>
        private void SetPageFooter()
        {
            d_qty_total.Text = string.Format("{0:#,##0.####}", m_dQty_Sum);
            d_sup_amt_total.Text = string.Format("{0:#,##0.####}", m_dSup_Amt_Sum);
            d_vat_total.Text = string.Format("{0:#,##0.####}", m_dVat_Sum);
            d_tot_amt_total.Text = string.Format("{0:#,##0.####}", m_dTot_Amt_Sum);
            d_box_total.Text = string.Format("{0:#,##0.####}", m_dbox_Sum);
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

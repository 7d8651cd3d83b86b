using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using DevExpress.XtraReports.UI;

using DevExpress.Data;

namespace J3Main.BaseClasses.Report
{
    public partial class AllalorOrderDraftReport_2023 : DevExpress.XtraReports.UI.XtraReport
    {

		private System.ComponentModel.IContainer components = null;  // 필수 오브젝트입니다.

		DataTable m_dtTable = null;
		int m_iMidx = 0;

		DevExpress.XtraReports.UI.DetailBand Detail;
		DevExpress.XtraReports.UI.TopMarginBand TopMargin;
		DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
		DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
		private DevExpress.XtraReports.UI.XRTable xrTable3;
		private DevExpress.XtraReports.UI.XRTableRow xrTableRow5;
		private DevExpress.XtraReports.UI.XRTableCell d_style_no;
		private DevExpress.XtraReports.UI.XRTableCell d_qty;
		private DevExpress.XtraReports.UI.XRTableCell d_sup_amt;
		private DevExpress.XtraReports.UI.XRTableCell d_tot_amt;
		private DevExpress.XtraReports.UI.XRPageInfo xrPageInfo1;
		private DevExpress.XtraReports.UI.XRTable xrTable1;
		private DevExpress.XtraReports.UI.XRTableRow xrTableRow1;
		private DevExpress.XtraReports.UI.XRTableCell Cell_Title;
		private DevExpress.XtraReports.UI.XRTable xrTable6;
		private DevExpress.XtraReports.UI.XRTableRow xrTableRow10;
		private DevExpress.XtraReports.UI.XRTableCell xrTableCell12;
		private DevExpress.XtraReports.UI.XRTableCell rh_TotalSum;
		private DevExpress.XtraReports.UI.XRTableCell d_pname;
		private DevExpress.XtraReports.UI.XRTableCell d_pnorm;
		private DevExpress.XtraReports.UI.XRTableCell d_price;
		private DevExpress.XtraReports.UI.XRTableCell d_vat;
		private DevExpress.XtraReports.UI.XRControlStyle xrControlStyle1;
		private DevExpress.XtraReports.UI.XRControlStyle xrControlStyle2;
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
        private XRTable xrTable31;
        private XRTableRow xrTableRow39;
        private XRTableCell xrTableCell59;
        private XRTable xrTable29;
        private XRTableRow xrTableRow37;
        private XRTableCell xrTableCell54;
        private XRTable xrTable30;
        private XRTableRow xrTableRow38;
        private XRTableCell xrTableCell58;


        double m_dQty_Sum = 0.0;
		double m_dSup_Amt_Sum = 0.0;
		double m_dVat_Sum = 0.0;
		double m_dbox_Sum = 0.0;
		double m_dTot_Amt_Sum = 0.0;

		/// <summary>
		/// Builds the draft for one order id. All data is loaded and the cells are filled here, so
		/// the report is complete once constructed.
		/// </summary>
		public AllalorOrderDraftReport_2023(int _iMidx)
		{
			InitializeComponent();

			m_iMidx = _iMidx;

            // These colours are set after InitializeComponent so they override whatever the
            // designer assigned to the column-heading cells.
            this.xrTableCell1.BackColor = Color.FromArgb(222, 222, 222);
            this.xrTableCell46.BackColor = Color.FromArgb(222, 222, 222);
            this.xrTableCell55.BackColor = Color.FromArgb(222, 222, 222);
            this.xrTableCell3.BackColor = Color.FromArgb(222, 222, 222);
            this.xrTableCell52.BackColor = Color.FromArgb(222, 222, 222);
            this.xrTableCell4.BackColor = Color.FromArgb(222, 222, 222);
            this.xrTableCell53.BackColor = Color.FromArgb(222, 222, 222);
            this.xrTableCell5.BackColor = Color.FromArgb(222, 222, 222);
            this.xrTableCell7.BackColor = Color.FromArgb(222, 222, 222);
            this.xrTableCell24.BackColor = Color.FromArgb(222, 222, 222);
            this.xrTableCell27.BackColor = Color.FromArgb(222, 222, 222);
            this.xrTableCell29.BackColor = Color.FromArgb(222, 222, 222);

            // ClearData runs on both paths so the header cells never show designer text.
            // SetSummary must come before SetPageHeader and SetPageFooter, which print its totals.
            // On failure no data source is set and the report prints with blank fields.
            if (SetDataTable() == true)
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

		/// <summary>
		/// Loads the order's lines and derives price_new. Returns false when the query gives null
		/// or no rows, and the caller then skips all filling.
		/// </summary>
		private bool SetDataTable()
		{
            string strSql = string.Empty;

            strSql = "";
            strSql = "SELECT";
            strSql += " a.orddate, a.deliverydate, a.remarks,";
            strSql += " a.invoiceno_moto, c.payment_allalor, c.forwarding_allalor, c.packaging_allalor, c.period_allalor,";
            strSql += " c.volume_allalor, c.quality_allalor, c.faulty_allalor,";
            strSql += " b.box_qty, b.style_no, c.faxno AS c_faxno,";
            strSql += " c.code1 AS c_code1 , c.comp_name AS c_comp_name, c.comp_alias AS c_comp_alias, c.comp_sn AS c_comp_sn,";
            strSql += " c.zipcode AS c_zipcode, c.addr_m AS c_addr_m, c.addr_d AS c_addr_d, c.telno AS c_telno,";
            strSql += " c.telno2 AS c_telno2, c.telno3 AS c_telno3, c.telno4 AS c_telno4, c.hpno AS c_hpno, c.ceo_name AS c_ceo_name, c.email AS c_email,";
            strSql += " o.comp_name AS o_comp_name, o.ceo_name AS o_ceo_name, o.comp_sn AS o_comp_sn, o.zipcode AS o_zipcode,";
            strSql += " o.addr_m AS o_addr_m, o.addr_d AS o_addr_d, o.biz_status AS o_biz_status, o.biz_item AS o_biz_item,";
            strSql += " o.telno1 AS o_telno1, o.telno2 AS o_telno2, o.faxno AS o_faxno, o.hpno AS o_hpno,";
            strSql += " p.code1, b.pname, b.pnorm, b.qty, b.price, b.sup_amt, b.vat, b.tot_amt, p.goods_cbm, p.goods_cbm_s, b.remarks AS b_remarks, p.packqty";
            // Each row gets a price_new column starting at 0 for the loop below to overwrite. A
            // row whose user_define2 is empty or not a valid number keeps 0, and that 0 is the
            // unit price printed.
            strSql += " , p.user_define2, 0.0 AS price_new";
            strSql += " FROM buy_ord_m AS a";
            // Inner joins drop any line whose office, customer or product code has no match. An
            // order where every line drops out returns no rows and takes the failure path.
            strSql += " INNER JOIN buy_ord_d AS b ON a.midx = b.midx";
            strSql += " INNER JOIN offices AS o ON a.ocode = o.code";
            strSql += " INNER JOIN customers AS c ON a.ccode = c.code";
            strSql += " INNER JOIN product_m AS p ON b.pcode = p.code";
            strSql += " WHERE";
            // The id is an int, so only digits are added to the statement.
            strSql += " a.midx = " + m_iMidx.ToString();
            // Rows come back in line-entry order. Every row repeats the same order, office and
            // customer columns because all share one midx, so the header can read any row and uses
            // the first.
            strSql += " ORDER BY b.seq"; 

            m_dtTable = GVar.Db.GetDataTable(strSql, true, false);
			if (m_dtTable == null)
			{
				return false;
			}

			if (m_dtTable.Rows.Count == 0)
			{
				return false;
			}

            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow row = m_dtTable.Rows[i];

                // The empty check runs first, so a blank product field keeps 0 without reaching
                // the number check. Only the displayed price changes; sup_amt, vat and tot_amt
                // stay as stored.
                if (row["user_define2"].ToString() != "" && GMod.IsValidateNumber(row["user_define2"].ToString()) == true)
                    row["price_new"] = double.Parse(row["user_define2"].ToString());
            }

			return true;
		}

		/// <summary>
		/// Adds into the running fields without resetting them, so it must run only once per
		/// instance. Totals are sums of the stored line amounts, not recomputed from price_new. For
		/// example, lines with tot_amt 1000 and 2500.5 give 3500.5.
		/// </summary>
		void SetSummary()
		{
			for(int i = 0; i < m_dtTable.Rows.Count; i++)
			{
				// A null column becomes an empty string here, and double.Parse throws
				// FormatException on it.
				m_dQty_Sum += double.Parse(m_dtTable.Rows[i]["qty"].ToString());
				m_dSup_Amt_Sum += double.Parse(m_dtTable.Rows[i]["sup_amt"].ToString());
				m_dVat_Sum += double.Parse(m_dtTable.Rows[i]["vat"].ToString());
				m_dTot_Amt_Sum += double.Parse(m_dtTable.Rows[i]["tot_amt"].ToString());
			}
		}

		/// <summary>
		/// Blanks only the supplier and terms cells. The totals and the grand-total cell are filled
		/// later and are not reset here.
		/// </summary>
		void ClearData()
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

		/// <summary>
		/// Fills the supplier, terms and grand-total cells from the first row.
		/// </summary>
		void SetPageHeader()
		{
			DataRow row = m_dtTable.Rows[0];

            rh_C_comp_name.Text = row["c_comp_name"].ToString();
            // The main and detail address parts are joined with one space. If the detail part is
            // empty, a trailing space is left.
            rh_C_addr.Text = row["c_addr_m"].ToString() + " " + row["c_addr_d"].ToString();
            rh_C_Telno.Text = row["c_telno"].ToString();
            rh_C_faxno.Text = row["c_faxno"].ToString();
            rh_C_email.Text = row["c_email"].ToString();
            rh_C_charge.Text = row["c_ceo_name"].ToString();
            rh_invoiceno_moto.Text = row["invoiceno_moto"].ToString();
            // The date goes through its string form. A null date becomes an empty string, and
            // Convert.ToDateTime throws FormatException on it.
            rh_Orddate.Text = Convert.ToDateTime(row["orddate"].ToString()).ToString("yyyy-MM-dd");
            rh_Deliverydate.Text = Convert.ToDateTime(row["deliverydate"].ToString()).ToString("yyyy-MM-dd");
            rh_payment_allalor.Text = row["payment_allalor"].ToString();
            rh_forwarding_allalor.Text = row["forwarding_allalor"].ToString();
            rh_packaging_allalor.Text = row["packaging_allalor"].ToString();
            rh_period_allalor.Text = row["period_allalor"].ToString();
            rh_volume_allalor.Text = row["volume_allalor"].ToString();
            rh_quality_allalor.Text = row["quality_allalor"].ToString();
            rh_faulty_allalor.Text = row["faulty_allalor"].ToString();

            // The header keeps up to five decimals while the footer keeps four. For example,
            // 1234567.5 prints as "￦1,234,567.5", and 10.123456 prints as "10.12346" here but
            // "10.1235" in the footer.
            rh_TotalSum.Text = "￦" + String.Format("{0:#,##0.#####}", m_dTot_Amt_Sum);
		}

		void SetDetail()
        {

            // The data source is set before the bindings because each binding names it. The detail
            // band then repeats once per row, in the query's seq order.
            this.DataSource = m_dtTable;


            d_style_no.DataBindings.Add("Text", DataSource, "style_no");
            d_pname.DataBindings.Add("Text", DataSource, "pname");
            d_pnorm.DataBindings.Add("Text", DataSource, "pnorm");
            d_qty.DataBindings.Add("Text", DataSource, "qty", "{0:#,##0.####}");
            // The price cell shows price_new, the value derived from user_define2, not the stored
            // b.price.
            d_price.DataBindings.Add("Text", DataSource, "price_new", "{0:#,##0.####}");
            d_sup_amt.DataBindings.Add("Text", DataSource, "sup_amt", "{0:#,##0.####}");
            d_vat.DataBindings.Add("Text", DataSource, "vat", "{0:#,##0.####}");
            d_tot_amt.DataBindings.Add("Text", DataSource, "tot_amt", "{0:#,##0.####}");
        }

		/// <summary>
		/// Prints the totals from SetSummary with up to four decimals and thousands separators,
		/// e.g. 3500.5 as "3,500.5".
		/// </summary>
		void SetPageFooter()
		{
            d_qty_total.Text = string.Format("{0:#,##0.####}", m_dQty_Sum);
            d_sup_amt_total.Text = string.Format("{0:#,##0.####}", m_dSup_Amt_Sum);
            d_vat_total.Text = string.Format("{0:#,##0.####}", m_dVat_Sum);
            d_tot_amt_total.Text = string.Format("{0:#,##0.####}", m_dTot_Amt_Sum);
		}

        /// <summary>
        /// The designer container is disposed only on explicit disposal, before the base report
        /// releases its own resources.
        /// </summary>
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

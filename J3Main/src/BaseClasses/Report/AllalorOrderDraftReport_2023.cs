/*
 * Builds a printable purchase-order draft for one order. The constructor loads the order's lines,
 * together with customer, office and product columns, into m_dtTable. It then adds up the stored
 * amounts into running sums, writes the header and terms cells, and binds the detail cells to the
 * table so the report engine prints one detail band per line. m_dtTable is the shared state:
 * SetDataTable fills it, and SetSummary, SetPageHeader and SetDetail read it, so loading must come
 * first. SetPageHeader and SetPageFooter read the sums that SetSummary writes. InitializeComponent
 * builds every band, table and cell in code, and must run before any cell is touched.
 */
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

		/// <summary>
		/// Dispose releases this container only when it is non-null. Nothing in the constructor or
		/// InitializeComponent assigns it, so Dispose's null check skips it here.
		/// </summary>
		private System.ComponentModel.IContainer components = null;  // 필수 오브젝트입니다.

		/// <summary>
		/// Stays null if the query returns null, and holds an empty table if the query returns no
		/// rows. In both cases the constructor skips every method that reads it.
		/// </summary>
		DataTable m_dtTable = null;
		/// <summary>
		/// The order id. It is set once in the constructor and written into the WHERE clause as a
		/// number.
		/// </summary>
		int m_iMidx = 0;

		DevExpress.XtraReports.UI.DetailBand Detail;
		DevExpress.XtraReports.UI.TopMarginBand TopMargin;
		DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
		DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
		private DevExpress.XtraReports.UI.XRTable xrTable3;
		private DevExpress.XtraReports.UI.XRTableRow xrTableRow5;
		/// <summary>
		/// The d_ cells without a _total suffix never have their Text assigned directly. Their text
		/// comes from the data bindings added in SetDetail, so each printed detail band shows its
		/// own row's values.
		/// </summary>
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
		/// <summary>
		/// Filled once by SetPageHeader from m_dTot_Amt_Sum, with the ￦ sign in front of the
		/// number.
		/// </summary>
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
        /// <summary>
        /// The four _total cells get plain text from SetPageFooter rather than bindings. They
        /// therefore show whole-order sums, even though the cells around them belong to the table
        /// layout.
        /// </summary>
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


        /// <summary>
        /// These sums start at 0 and only SetSummary adds to them. On the failure path they stay 0,
        /// and no method prints them.
        /// </summary>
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
			// Must run first because it creates every cell. The colour assignments and fill
			// methods below would throw NullReferenceException on a cell that does not exist yet.
			InitializeComponent();

			// Stored before SetDataTable runs, because SetDataTable reads it to build the WHERE
			// clause.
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
				// SetDetail reads only m_dtTable and SetPageFooter reads only the sums, so these
				// two can run in either order.
				SetDetail();
				SetPageFooter();
			}
			else
			{
				// m_dtTable may be null here. No call that reads it may be added to this branch.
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
            // Each appended fragment begins with a space so the pieces join into one statement. A
            // new fragment needs the same leading space, or two words will run together.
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
            // Joining buy_ord_d on midx gives one result row per buy_ord_d line of the order. The
            // other three joins add their columns to each row, and a code that matched several
            // rows in one of those tables would repeat the line.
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

            // This is the only assignment to m_dtTable. Whatever it returns is what every later
            // method reads.
            m_dtTable = GVar.Db.GetDataTable(strSql, true, false);
			if (m_dtTable == null)
			{
				return false;
			}

			if (m_dtTable.Rows.Count == 0)
			{
				return false;
			}

            // The loop edits the DataTable in place, so SetDetail's price_new binding sees the new
            // values. No method here writes the table back. For example, a user_define2 of
            // "1200.5" that GMod.IsValidateNumber accepts becomes a price_new of 1200.5.
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow row = m_dtTable.Rows[i];

                // The empty check runs first, so a blank product field keeps 0 without reaching
                // the number check. Only the displayed price changes; sup_amt, vat and tot_amt
                // stay as stored.
                if (row["user_define2"].ToString() != "" && GMod.IsValidateNumber(row["user_define2"].ToString()) == true)
                    row["price_new"] = double.Parse(row["user_define2"].ToString());
            }

			// Reaching this point means the table has at least one row and every row's price_new
			// has been set.
			return true;
		}

		/// <summary>
		/// Adds into the running fields without resetting them, so it must run only once per
		/// instance. Totals are sums of the stored line amounts, not recomputed from price_new. For
		/// example, lines with tot_amt 1000 and 2500.5 give 3500.5.
		/// </summary>
		void SetSummary()
		{
			// The loop walks every row in the table's seq order and adds each row's four stored
			// amounts.
			for(int i = 0; i < m_dtTable.Rows.Count; i++)
			{
				// A null column becomes an empty string here, and double.Parse throws
				// FormatException on it.
				m_dQty_Sum += double.Parse(m_dtTable.Rows[i]["qty"].ToString());
				// sup_amt, vat and tot_amt are summed separately. The totals therefore satisfy
				// sup_amt plus vat equals tot_amt only when every row does; nothing here enforces
				// it.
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
			// Rows[0] exists because this runs only after SetDataTable returned true, which
			// requires at least one row.
			DataRow row = m_dtTable.Rows[0];

            rh_C_comp_name.Text = row["c_comp_name"].ToString();
            // The main and detail address parts are joined with one space. If the detail part is
            // empty, a trailing space is left.
            rh_C_addr.Text = row["c_addr_m"].ToString() + " " + row["c_addr_d"].ToString();
            rh_C_Telno.Text = row["c_telno"].ToString();
            rh_C_faxno.Text = row["c_faxno"].ToString();
            rh_C_email.Text = row["c_email"].ToString();
            // The rh_C_charge cell is filled from c_ceo_name, the customer's ceo_name column. The
            // query has no other column feeding it.
            rh_C_charge.Text = row["c_ceo_name"].ToString();
            rh_invoiceno_moto.Text = row["invoiceno_moto"].ToString();
            // The date goes through its string form. A null date becomes an empty string, and
            // Convert.ToDateTime throws FormatException on it.
            rh_Orddate.Text = Convert.ToDateTime(row["orddate"].ToString()).ToString("yyyy-MM-dd");
            // If orddate above throws, this cell and every later header cell keep the blank text
            // from ClearData. The exception also leaves the constructor, so SetDetail and
            // SetPageFooter never run.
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

		/// <summary>
		/// Must run once, after SetDataTable succeeds, because each binding names a column of
		/// m_dtTable by its string name. Renaming a column in the query without changing it here
		/// leaves that cell unbound.
		/// </summary>
		void SetDetail()
        {

            // The data source is set before the bindings because each binding names it. The detail
            // band then repeats once per row, in the query's seq order.
            this.DataSource = m_dtTable;


            // These three text columns are bound without a format string, so each prints the
            // column's text as it is.
            d_style_no.DataBindings.Add("Text", DataSource, "style_no");
            d_pname.DataBindings.Add("Text", DataSource, "pname");
            d_pnorm.DataBindings.Add("Text", DataSource, "pnorm");
            // The pattern keeps up to four decimals and adds thousands separators. For example,
            // 1234.56789 prints as "1,234.5679" and 12 prints as "12".
            d_qty.DataBindings.Add("Text", DataSource, "qty", "{0:#,##0.####}");
            // The price cell shows price_new, the value derived from user_define2, not the stored
            // b.price.
            d_price.DataBindings.Add("Text", DataSource, "price_new", "{0:#,##0.####}");
            // These amounts come from the stored row values, so a printed price times qty need not
            // equal sup_amt. For example, a row whose user_define2 is blank shows a price of 0
            // next to a stored sup_amt of 5000.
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
            // Uses the same pattern as the detail bindings, so a total is rounded the same way as
            // its column. In double, 0.1 plus 0.2 adds up to 0.30000000000000004, but it prints as
            // "0.3".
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
            // The base call runs whether or not disposing is true, so the report's own resources
            // are released on both paths.
            base.Dispose(disposing);
        }


		/// <summary>
		/// 보고서 화면 구성: 밴드와 코드가 쓰는 컨트롤을 만들고 이름을 붙임 (이 클래스의 디자이너 파일이 없어 코드로 작성).
		/// </summary>
		private void InitializeComponent()
		{
			this.Detail = new DetailBand() { Name = "Detail" };
			this.TopMargin = new TopMarginBand() { Name = "TopMargin" };
			this.BottomMargin = new BottomMarginBand() { Name = "BottomMargin" };
			this.ReportHeader = new ReportHeaderBand() { Name = "ReportHeader" };
			this.xrTable3 = new XRTable() { Name = "xrTable3" };
			this.xrTableRow5 = new XRTableRow() { Name = "xrTableRow5" };
			this.d_style_no = new XRTableCell() { Name = "d_style_no" };
			this.d_qty = new XRTableCell() { Name = "d_qty" };
			this.d_sup_amt = new XRTableCell() { Name = "d_sup_amt" };
			this.d_tot_amt = new XRTableCell() { Name = "d_tot_amt" };
			this.xrPageInfo1 = new XRPageInfo() { Name = "xrPageInfo1" };
			this.xrTable1 = new XRTable() { Name = "xrTable1" };
			this.xrTableRow1 = new XRTableRow() { Name = "xrTableRow1" };
			this.Cell_Title = new XRTableCell() { Name = "Cell_Title" };
			this.xrTable6 = new XRTable() { Name = "xrTable6" };
			this.xrTableRow10 = new XRTableRow() { Name = "xrTableRow10" };
			this.xrTableCell12 = new XRTableCell() { Name = "xrTableCell12" };
			this.rh_TotalSum = new XRTableCell() { Name = "rh_TotalSum" };
			this.d_pname = new XRTableCell() { Name = "d_pname" };
			this.d_pnorm = new XRTableCell() { Name = "d_pnorm" };
			this.d_price = new XRTableCell() { Name = "d_price" };
			this.d_vat = new XRTableCell() { Name = "d_vat" };
			this.xrControlStyle1 = new XRControlStyle() { Name = "xrControlStyle1" };
			this.xrControlStyle2 = new XRControlStyle() { Name = "xrControlStyle2" };
			this.xrTableCell2 = new XRTableCell() { Name = "xrTableCell2" };
			this.xrTable12 = new XRTable() { Name = "xrTable12" };
			this.xrTableRow23 = new XRTableRow() { Name = "xrTableRow23" };
			this.xrTableCell22 = new XRTableCell() { Name = "xrTableCell22" };
			this.xrTable19 = new XRTable() { Name = "xrTable19" };
			this.xrTableRow7 = new XRTableRow() { Name = "xrTableRow7" };
			this.xrTableCell8 = new XRTableCell() { Name = "xrTableCell8" };
			this.xrTable20 = new XRTable() { Name = "xrTable20" };
			this.xrTableRow8 = new XRTableRow() { Name = "xrTableRow8" };
			this.xrTableCell6 = new XRTableCell() { Name = "xrTableCell6" };
			this.xrTable21 = new XRTable() { Name = "xrTable21" };
			this.xrTableRow2 = new XRTableRow() { Name = "xrTableRow2" };
			this.xrTableCell15 = new XRTableCell() { Name = "xrTableCell15" };
			this.xrTable22 = new XRTable() { Name = "xrTable22" };
			this.xrTableRow3 = new XRTableRow() { Name = "xrTableRow3" };
			this.xrTableCell18 = new XRTableCell() { Name = "xrTableCell18" };
			this.xrPictureBox1 = new XRPictureBox() { Name = "xrPictureBox1" };
			this.xrTable11 = new XRTable() { Name = "xrTable11" };
			this.xrTableRow22 = new XRTableRow() { Name = "xrTableRow22" };
			this.xrTableCell16 = new XRTableCell() { Name = "xrTableCell16" };
			this.xrTable2 = new XRTable() { Name = "xrTable2" };
			this.xrTableRow4 = new XRTableRow() { Name = "xrTableRow4" };
			this.xrTableCell9 = new XRTableCell() { Name = "xrTableCell9" };
			this.rh_C_comp_name = new XRTableCell() { Name = "rh_C_comp_name" };
			this.xrTable13 = new XRTable() { Name = "xrTable13" };
			this.xrTableRow24 = new XRTableRow() { Name = "xrTableRow24" };
			this.xrTableCell10 = new XRTableCell() { Name = "xrTableCell10" };
			this.rh_C_addr = new XRTableCell() { Name = "rh_C_addr" };
			this.xrTable14 = new XRTable() { Name = "xrTable14" };
			this.xrTableRow25 = new XRTableRow() { Name = "xrTableRow25" };
			this.xrTableCell34 = new XRTableCell() { Name = "xrTableCell34" };
			this.rh_C_Telno = new XRTableCell() { Name = "rh_C_Telno" };
			this.xrTable15 = new XRTable() { Name = "xrTable15" };
			this.xrTableRow26 = new XRTableRow() { Name = "xrTableRow26" };
			this.xrTableCell40 = new XRTableCell() { Name = "xrTableCell40" };
			this.rh_C_faxno = new XRTableCell() { Name = "rh_C_faxno" };
			this.xrTable16 = new XRTable() { Name = "xrTable16" };
			this.xrTableRow27 = new XRTableRow() { Name = "xrTableRow27" };
			this.xrTableCell11 = new XRTableCell() { Name = "xrTableCell11" };
			this.rh_C_email = new XRTableCell() { Name = "rh_C_email" };
			this.xrTable17 = new XRTable() { Name = "xrTable17" };
			this.xrTableRow28 = new XRTableRow() { Name = "xrTableRow28" };
			this.xrTableCell13 = new XRTableCell() { Name = "xrTableCell13" };
			this.rh_C_charge = new XRTableCell() { Name = "rh_C_charge" };
			this.xrTable7 = new XRTable() { Name = "xrTable7" };
			this.xrTableRow6 = new XRTableRow() { Name = "xrTableRow6" };
			this.xrTableCell14 = new XRTableCell() { Name = "xrTableCell14" };
			this.xrTable18 = new XRTable() { Name = "xrTable18" };
			this.xrTableRow11 = new XRTableRow() { Name = "xrTableRow11" };
			this.xrTableCell17 = new XRTableCell() { Name = "xrTableCell17" };
			this.rh_invoiceno_moto = new XRTableCell() { Name = "rh_invoiceno_moto" };
			this.xrTable8 = new XRTable() { Name = "xrTable8" };
			this.xrTableRow12 = new XRTableRow() { Name = "xrTableRow12" };
			this.xrTableCell19 = new XRTableCell() { Name = "xrTableCell19" };
			this.rh_Deliverydate = new XRTableCell() { Name = "rh_Deliverydate" };
			this.xrTable9 = new XRTable() { Name = "xrTable9" };
			this.xrTableRow14 = new XRTableRow() { Name = "xrTableRow14" };
			this.xrTableCell20 = new XRTableCell() { Name = "xrTableCell20" };
			this.rh_Orddate = new XRTableCell() { Name = "rh_Orddate" };
			this.xrTable10 = new XRTable() { Name = "xrTable10" };
			this.xrTableRow15 = new XRTableRow() { Name = "xrTableRow15" };
			this.xrTableCell21 = new XRTableCell() { Name = "xrTableCell21" };
			this.rh_payment_allalor = new XRTableCell() { Name = "rh_payment_allalor" };
			this.xrTable23 = new XRTable() { Name = "xrTable23" };
			this.xrTableRow29 = new XRTableRow() { Name = "xrTableRow29" };
			this.xrTableCell23 = new XRTableCell() { Name = "xrTableCell23" };
			this.rh_forwarding_allalor = new XRTableCell() { Name = "rh_forwarding_allalor" };
			this.GroupHeader1 = new GroupHeaderBand() { Name = "GroupHeader1" };
			this.xrTable4 = new XRTable() { Name = "xrTable4" };
			this.xrTableRow9 = new XRTableRow() { Name = "xrTableRow9" };
			this.xrTableCell1 = new XRTableCell() { Name = "xrTableCell1" };
			this.xrTableCell46 = new XRTableCell() { Name = "xrTableCell46" };
			this.xrTableCell55 = new XRTableCell() { Name = "xrTableCell55" };
			this.xrTableCell3 = new XRTableCell() { Name = "xrTableCell3" };
			this.xrTableCell52 = new XRTableCell() { Name = "xrTableCell52" };
			this.xrTableCell4 = new XRTableCell() { Name = "xrTableCell4" };
			this.xrTableCell53 = new XRTableCell() { Name = "xrTableCell53" };
			this.xrTableCell5 = new XRTableCell() { Name = "xrTableCell5" };
			this.GroupFooter1 = new GroupFooterBand() { Name = "GroupFooter1" };
			this.xrTable5 = new XRTable() { Name = "xrTable5" };
			this.xrTableRow13 = new XRTableRow() { Name = "xrTableRow13" };
			this.xrTableCell28 = new XRTableCell() { Name = "xrTableCell28" };
			this.xrTableCell41 = new XRTableCell() { Name = "xrTableCell41" };
			this.xrTableCell44 = new XRTableCell() { Name = "xrTableCell44" };
			this.d_qty_total = new XRTableCell() { Name = "d_qty_total" };
			this.xrTableCell57 = new XRTableCell() { Name = "xrTableCell57" };
			this.d_sup_amt_total = new XRTableCell() { Name = "d_sup_amt_total" };
			this.d_vat_total = new XRTableCell() { Name = "d_vat_total" };
			this.d_tot_amt_total = new XRTableCell() { Name = "d_tot_amt_total" };
			this.ReportFooter = new ReportFooterBand() { Name = "ReportFooter" };
			this.xrTable24 = new XRTable() { Name = "xrTable24" };
			this.xrTableRow16 = new XRTableRow() { Name = "xrTableRow16" };
			this.xrTableCell7 = new XRTableCell() { Name = "xrTableCell7" };
			this.xrTableCell24 = new XRTableCell() { Name = "xrTableCell24" };
			this.xrTableRow17 = new XRTableRow() { Name = "xrTableRow17" };
			this.xrTableCell25 = new XRTableCell() { Name = "xrTableCell25" };
			this.rh_packaging_allalor = new XRTableCell() { Name = "rh_packaging_allalor" };
			this.xrTableRow18 = new XRTableRow() { Name = "xrTableRow18" };
			this.xrTableCell27 = new XRTableCell() { Name = "xrTableCell27" };
			this.xrTableCell29 = new XRTableCell() { Name = "xrTableCell29" };
			this.xrTableRow19 = new XRTableRow() { Name = "xrTableRow19" };
			this.xrTableCell30 = new XRTableCell() { Name = "xrTableCell30" };
			this.rh_period_allalor = new XRTableCell() { Name = "rh_period_allalor" };
			this.xrTableRow20 = new XRTableRow() { Name = "xrTableRow20" };
			this.xrTableCell32 = new XRTableCell() { Name = "xrTableCell32" };
			this.rh_volume_allalor = new XRTableCell() { Name = "rh_volume_allalor" };
			this.xrTableRow21 = new XRTableRow() { Name = "xrTableRow21" };
			this.xrTableCell35 = new XRTableCell() { Name = "xrTableCell35" };
			this.rh_quality_allalor = new XRTableCell() { Name = "rh_quality_allalor" };
			this.xrTableRow30 = new XRTableRow() { Name = "xrTableRow30" };
			this.xrTableCell37 = new XRTableCell() { Name = "xrTableCell37" };
			this.rh_faulty_allalor = new XRTableCell() { Name = "rh_faulty_allalor" };
			this.xrTable25 = new XRTable() { Name = "xrTable25" };
			this.xrTableRow31 = new XRTableRow() { Name = "xrTableRow31" };
			this.xrTableCell39 = new XRTableCell() { Name = "xrTableCell39" };
			this.xrTable26 = new XRTable() { Name = "xrTable26" };
			this.xrTableRow32 = new XRTableRow() { Name = "xrTableRow32" };
			this.xrTableCell42 = new XRTableCell() { Name = "xrTableCell42" };
			this.xrTable27 = new XRTable() { Name = "xrTable27" };
			this.xrTableRow33 = new XRTableRow() { Name = "xrTableRow33" };
			this.xrTableCell43 = new XRTableCell() { Name = "xrTableCell43" };
			this.xrTable28 = new XRTable() { Name = "xrTable28" };
			this.xrTableRow34 = new XRTableRow() { Name = "xrTableRow34" };
			this.xrTableCell45 = new XRTableCell() { Name = "xrTableCell45" };
			this.xrTableRow35 = new XRTableRow() { Name = "xrTableRow35" };
			this.xrTableCell50 = new XRTableCell() { Name = "xrTableCell50" };
			this.xrTableCell31_LeftLine = new XRTableCell() { Name = "xrTableCell31_LeftLine" };
			this.xrTableCell26_RightLine = new XRTableCell() { Name = "xrTableCell26_RightLine" };
			this.xrTableCell26_LeftLine = new XRTableCell() { Name = "xrTableCell26_LeftLine" };
			this.xrTableCell31_RightLine = new XRTableCell() { Name = "xrTableCell31_RightLine" };
			this.xrTableCell26 = new XRTableCell() { Name = "xrTableCell26" };
			this.xrTableCell31 = new XRTableCell() { Name = "xrTableCell31" };
			this.xrTableCell33 = new XRTableCell() { Name = "xrTableCell33" };
			this.xrTableCell36 = new XRTableCell() { Name = "xrTableCell36" };
			this.xrTableCell38 = new XRTableCell() { Name = "xrTableCell38" };
			this.xrTableCell47 = new XRTableCell() { Name = "xrTableCell47" };
			this.xrTableRow36 = new XRTableRow() { Name = "xrTableRow36" };
			this.xrTableCell48 = new XRTableCell() { Name = "xrTableCell48" };
			this.xrTableCell49 = new XRTableCell() { Name = "xrTableCell49" };
			this.xrTableCell51 = new XRTableCell() { Name = "xrTableCell51" };
			this.xrTableCell56 = new XRTableCell() { Name = "xrTableCell56" };
			this.xrTable31 = new XRTable() { Name = "xrTable31" };
			this.xrTableRow39 = new XRTableRow() { Name = "xrTableRow39" };
			this.xrTableCell59 = new XRTableCell() { Name = "xrTableCell59" };
			this.xrTable29 = new XRTable() { Name = "xrTable29" };
			this.xrTableRow37 = new XRTableRow() { Name = "xrTableRow37" };
			this.xrTableCell54 = new XRTableCell() { Name = "xrTableCell54" };
			this.xrTable30 = new XRTable() { Name = "xrTable30" };
			this.xrTableRow38 = new XRTableRow() { Name = "xrTableRow38" };
			this.xrTableCell58 = new XRTableCell() { Name = "xrTableCell58" };
			this.xrTableRow5.Cells.AddRange(new XRTableCell[] { this.d_style_no, this.d_qty, this.d_sup_amt, this.d_tot_amt });
			this.xrTableRow1.Cells.AddRange(new XRTableCell[] { this.Cell_Title });
			this.xrTableRow10.Cells.AddRange(new XRTableCell[] { this.xrTableCell12, this.rh_TotalSum, this.d_pname, this.d_pnorm, this.d_price, this.d_vat, this.xrTableCell2 });
			this.xrTableRow23.Cells.AddRange(new XRTableCell[] { this.xrTableCell22 });
			this.xrTableRow7.Cells.AddRange(new XRTableCell[] { this.xrTableCell8 });
			this.xrTableRow8.Cells.AddRange(new XRTableCell[] { this.xrTableCell6 });
			this.xrTableRow2.Cells.AddRange(new XRTableCell[] { this.xrTableCell15 });
			this.xrTableRow3.Cells.AddRange(new XRTableCell[] { this.xrTableCell18 });
			this.xrTableRow22.Cells.AddRange(new XRTableCell[] { this.xrTableCell16 });
			this.xrTableRow4.Cells.AddRange(new XRTableCell[] { this.xrTableCell9, this.rh_C_comp_name });
			this.xrTableRow24.Cells.AddRange(new XRTableCell[] { this.xrTableCell10, this.rh_C_addr });
			this.xrTableRow25.Cells.AddRange(new XRTableCell[] { this.xrTableCell34, this.rh_C_Telno });
			this.xrTableRow26.Cells.AddRange(new XRTableCell[] { this.xrTableCell40, this.rh_C_faxno });
			this.xrTableRow27.Cells.AddRange(new XRTableCell[] { this.xrTableCell11, this.rh_C_email });
			this.xrTableRow28.Cells.AddRange(new XRTableCell[] { this.xrTableCell13, this.rh_C_charge });
			this.xrTableRow6.Cells.AddRange(new XRTableCell[] { this.xrTableCell14 });
			this.xrTableRow11.Cells.AddRange(new XRTableCell[] { this.xrTableCell17, this.rh_invoiceno_moto });
			this.xrTableRow12.Cells.AddRange(new XRTableCell[] { this.xrTableCell19, this.rh_Deliverydate });
			this.xrTableRow14.Cells.AddRange(new XRTableCell[] { this.xrTableCell20, this.rh_Orddate });
			this.xrTableRow15.Cells.AddRange(new XRTableCell[] { this.xrTableCell21, this.rh_payment_allalor });
			this.xrTableRow29.Cells.AddRange(new XRTableCell[] { this.xrTableCell23, this.rh_forwarding_allalor });
			this.xrTableRow9.Cells.AddRange(new XRTableCell[] { this.xrTableCell1, this.xrTableCell46, this.xrTableCell55, this.xrTableCell3, this.xrTableCell52, this.xrTableCell4, this.xrTableCell53, this.xrTableCell5 });
			this.xrTableRow13.Cells.AddRange(new XRTableCell[] { this.xrTableCell28, this.xrTableCell41, this.xrTableCell44, this.d_qty_total, this.xrTableCell57, this.d_sup_amt_total, this.d_vat_total, this.d_tot_amt_total });
			this.xrTableRow16.Cells.AddRange(new XRTableCell[] { this.xrTableCell7, this.xrTableCell24 });
			this.xrTableRow17.Cells.AddRange(new XRTableCell[] { this.xrTableCell25, this.rh_packaging_allalor });
			this.xrTableRow18.Cells.AddRange(new XRTableCell[] { this.xrTableCell27, this.xrTableCell29 });
			this.xrTableRow19.Cells.AddRange(new XRTableCell[] { this.xrTableCell30, this.rh_period_allalor });
			this.xrTableRow20.Cells.AddRange(new XRTableCell[] { this.xrTableCell32, this.rh_volume_allalor });
			this.xrTableRow21.Cells.AddRange(new XRTableCell[] { this.xrTableCell35, this.rh_quality_allalor });
			this.xrTableRow30.Cells.AddRange(new XRTableCell[] { this.xrTableCell37, this.rh_faulty_allalor });
			this.xrTableRow31.Cells.AddRange(new XRTableCell[] { this.xrTableCell39 });
			this.xrTableRow32.Cells.AddRange(new XRTableCell[] { this.xrTableCell42 });
			this.xrTableRow33.Cells.AddRange(new XRTableCell[] { this.xrTableCell43 });
			this.xrTableRow34.Cells.AddRange(new XRTableCell[] { this.xrTableCell45 });
			this.xrTableRow35.Cells.AddRange(new XRTableCell[] { this.xrTableCell50, this.xrTableCell31_LeftLine, this.xrTableCell26_RightLine, this.xrTableCell26_LeftLine, this.xrTableCell31_RightLine, this.xrTableCell26, this.xrTableCell31, this.xrTableCell33, this.xrTableCell36, this.xrTableCell38, this.xrTableCell47 });
			this.xrTableRow36.Cells.AddRange(new XRTableCell[] { this.xrTableCell48, this.xrTableCell49, this.xrTableCell51, this.xrTableCell56 });
			this.xrTableRow39.Cells.AddRange(new XRTableCell[] { this.xrTableCell59 });
			this.xrTableRow37.Cells.AddRange(new XRTableCell[] { this.xrTableCell54 });
			this.xrTableRow38.Cells.AddRange(new XRTableCell[] { this.xrTableCell58 });
			this.xrTable3.Rows.AddRange(new XRTableRow[] { this.xrTableRow5 });
			this.xrTable1.Rows.AddRange(new XRTableRow[] { this.xrTableRow1 });
			this.xrTable6.Rows.AddRange(new XRTableRow[] { this.xrTableRow10 });
			this.xrTable12.Rows.AddRange(new XRTableRow[] { this.xrTableRow23 });
			this.xrTable19.Rows.AddRange(new XRTableRow[] { this.xrTableRow7 });
			this.xrTable20.Rows.AddRange(new XRTableRow[] { this.xrTableRow8 });
			this.xrTable21.Rows.AddRange(new XRTableRow[] { this.xrTableRow2 });
			this.xrTable22.Rows.AddRange(new XRTableRow[] { this.xrTableRow3 });
			this.xrTable11.Rows.AddRange(new XRTableRow[] { this.xrTableRow22 });
			this.xrTable2.Rows.AddRange(new XRTableRow[] { this.xrTableRow4 });
			this.xrTable13.Rows.AddRange(new XRTableRow[] { this.xrTableRow24 });
			this.xrTable14.Rows.AddRange(new XRTableRow[] { this.xrTableRow25 });
			this.xrTable15.Rows.AddRange(new XRTableRow[] { this.xrTableRow26 });
			this.xrTable16.Rows.AddRange(new XRTableRow[] { this.xrTableRow27 });
			this.xrTable17.Rows.AddRange(new XRTableRow[] { this.xrTableRow28 });
			this.xrTable7.Rows.AddRange(new XRTableRow[] { this.xrTableRow6 });
			this.xrTable18.Rows.AddRange(new XRTableRow[] { this.xrTableRow11 });
			this.xrTable8.Rows.AddRange(new XRTableRow[] { this.xrTableRow12 });
			this.xrTable9.Rows.AddRange(new XRTableRow[] { this.xrTableRow14 });
			this.xrTable10.Rows.AddRange(new XRTableRow[] { this.xrTableRow15 });
			this.xrTable23.Rows.AddRange(new XRTableRow[] { this.xrTableRow29 });
			this.xrTable4.Rows.AddRange(new XRTableRow[] { this.xrTableRow9 });
			this.xrTable5.Rows.AddRange(new XRTableRow[] { this.xrTableRow13 });
			this.xrTable24.Rows.AddRange(new XRTableRow[] { this.xrTableRow16, this.xrTableRow17, this.xrTableRow18, this.xrTableRow19, this.xrTableRow20, this.xrTableRow21, this.xrTableRow30 });
			this.xrTable25.Rows.AddRange(new XRTableRow[] { this.xrTableRow31 });
			this.xrTable26.Rows.AddRange(new XRTableRow[] { this.xrTableRow32 });
			this.xrTable27.Rows.AddRange(new XRTableRow[] { this.xrTableRow33 });
			this.xrTable28.Rows.AddRange(new XRTableRow[] { this.xrTableRow34, this.xrTableRow35, this.xrTableRow36 });
			this.xrTable31.Rows.AddRange(new XRTableRow[] { this.xrTableRow39 });
			this.xrTable29.Rows.AddRange(new XRTableRow[] { this.xrTableRow37 });
			this.xrTable30.Rows.AddRange(new XRTableRow[] { this.xrTableRow38 });
			this.Detail.Controls.AddRange(new XRControl[] { this.xrTable3, this.xrPageInfo1, this.xrTable1, this.xrTable6, this.xrTable12, this.xrTable19, this.xrTable20, this.xrTable21, this.xrTable22, this.xrPictureBox1, this.xrTable11, this.xrTable7, this.xrTable4, this.xrTable5, this.xrTable25, this.xrTable26, this.xrTable27, this.xrTable28, this.xrTable31, this.xrTable29, this.xrTable30 });
			this.ReportHeader.Controls.AddRange(new XRControl[] { this.xrTable2, this.xrTable13, this.xrTable14, this.xrTable15, this.xrTable16, this.xrTable17, this.xrTable18, this.xrTable8, this.xrTable9, this.xrTable10, this.xrTable23, this.xrTable24 });
			this.Bands.AddRange(new Band[] { this.TopMargin, this.ReportHeader, this.GroupHeader1, this.Detail, this.GroupFooter1, this.ReportFooter, this.BottomMargin });
			this.StyleSheet.AddRange(new XRControlStyle[] { this.xrControlStyle1, this.xrControlStyle2 });
		}
    }
}

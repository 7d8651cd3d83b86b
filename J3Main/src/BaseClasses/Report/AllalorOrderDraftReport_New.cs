/*
 * Prints an order draft for one order. The constructor loads the order's lines, with their
 * customer, office and product columns, into a DataTable. It fills the header cells from the first
 * row, binds the detail cells to the table, and writes the column totals. SetSummary gathers the
 * sums once, before any text is set, because the header grand total and the footer totals both
 * read them. When the query gives null or no rows, only the header text fields are blanked and
 * nothing is bound, so the page shows its fixed cells with empty values. InitializeComponent
 * builds the band and control tree and must run before any cell is touched.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{
    public partial class AllalorOrderDraftReport_New : XtraReport
    {
        /// <summary>
        /// Holds the query result. After SetDataTable returns true, it also becomes the report's
        /// DataSource, so each row is one detail line and row 0 feeds the header.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// The order key. It is set once in the constructor and then concatenated into the WHERE
        /// clause of the query.
        /// </summary>
        private int m_iMidx;
        /// <summary>
        /// The running totals start at 0 and only SetSummary adds to them; SetPageHeader and
        /// SetPageFooter just read them. For example, two lines with qty 3 and 2.5 leave m_dQty_Sum
        /// at 5.5, which the footer prints as "5.5".
        /// </summary>
        private double m_dQty_Sum;
        private double m_dSup_Amt_Sum;
        private double m_dVat_Sum;
        private double m_dbox_Sum;
        private double m_dTot_Amt_Sum;

        /// <summary>
        /// The bands are created in InitializeComponent and registered in the order TopMargin,
        /// ReportHeader, GroupHeader1, Detail, GroupFooter1, ReportFooter, BottomMargin.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
        private XRTable xrTable3;
        private XRTableRow xrTableRow5;
        /// <summary>
        /// Cells named d_ with no suffix are bound per row in SetDetail. The d_..._total cells are
        /// instead written once as plain text in SetPageFooter.
        /// </summary>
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
        /// <summary>
        /// The only header cell holding a computed value. SetPageHeader fills it from
        /// m_dTot_Amt_Sum, and it is not among the cells ClearData blanks.
        /// </summary>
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
        /// <summary>
        /// Each rh_C_ cell is filled from row 0 in SetPageHeader and blanked in ClearData. The cell
        /// before it in the same row is never written by code.
        /// </summary>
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
        /// <summary>
        /// These cells receive the formatted sums in SetPageFooter; nothing binds them to the data
        /// source.
        /// </summary>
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
        /// <summary>
        /// This cell sits in xrTable24, which InitializeComponent places in the ReportHeader band
        /// together with the customer and order-date tables.
        /// </summary>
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
        /// <summary>
        /// Dispose releases this container only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Takes the midx of the order to print. The order of the calls below matters: SetSummary
        /// must run before SetPageHeader, because the header shows the grand total read from
        /// m_dTot_Amt_Sum.
        /// </summary>
        public AllalorOrderDraftReport_New(int _iMidx)
        {
            // This must run first, because every control field that the later steps write is null
            // until it has been created.
            InitializeComponent();

            // Stored before SetDataTable runs, because the query text is built from it.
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
                // SetDetail sets the DataSource. SetPageFooter reads only the sums, so it does not
                // depend on the binding.
                SetDetail();
                SetPageFooter();
            }
            else
            {
                // On this path the DataSource is never set and no bindings are added, so the
                // detail band has no rows and the total cells keep the text InitializeComponent
                // left them with.
                ClearData();
            }
        }

        /// <summary>
        /// Runs the query for m_iMidx, keeps the result in m_dtTable and rewrites price_new in
        /// place. It returns true only when at least one row came back, and the constructor uses
        /// that to choose between filling and only clearing.
        /// </summary>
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
            // The c_ and o_ aliases keep the same-named customer and office columns apart.
            // SetPageHeader and SetDetail look columns up by these exact names, so renaming one
            // here breaks the lookup there.
            sSQL += " p.code1, b.pname, b.pnorm, b.qty, b.price, b.sup_amt, b.vat, b.tot_amt, p.goods_cbm, p.goods_cbm_s, b.remarks AS b_remarks, p.packqty";
            // price_new starts as 0.0 in every row so that the column always exists. The loop
            // below overwrites it from user_define2 where possible.
            sSQL += " , p.user_define2, 0.0 AS price_new";
            // Each output row is one buy_ord_d line joined to its buy_ord_m row through midx, so
            // every header column repeats on every row.
            sSQL += " FROM buy_ord_m AS a";
            // Because these are inner joins, a line whose customer, office or product row is
            // missing is left out. If nothing matches, the report prints with an empty header.
            sSQL += " INNER JOIN buy_ord_d AS b ON a.midx = b.midx";
            sSQL += " INNER JOIN offices AS o ON a.ocode = o.code";
            sSQL += " INNER JOIN customers AS c ON a.ccode = c.code";
            sSQL += " INNER JOIN product_m AS p ON b.pcode = p.code";
            sSQL += " WHERE";
            // The key is appended as decimal text. For midx 1024 the clause reads "a.midx = 1024".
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

            // The rows are edited before the table is bound in SetDetail, so the detail band sees
            // the rewritten price_new values.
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
            // This walks every row once. For lines with tot_amt 1100 and 2200, m_dTot_Amt_Sum ends
            // at 3300, which the header prints as "￦3,300" and the footer as "3,300".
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

        /// <summary>
        /// Sets all sixteen rh_ text fields to empty strings. rh_TotalSum, the detail cells and the
        /// total cells are left untouched.
        /// </summary>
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

        /// <summary>
        /// Copies the header values from row 0. It needs at least one row, which the true return of
        /// SetDataTable guarantees, and it needs SetSummary to have run for the grand total.
        /// </summary>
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
            // The contact cell shows the customer's ceo_name column.
            rh_C_charge.Text = rTable["c_ceo_name"].ToString();             // 발주회사 담당자

            // A DBNull in any of these columns prints as an empty string, because DBNull.ToString
            // returns "".
            rh_invoiceno_moto.Text = rTable["invoiceno_moto"].ToString();
            // A null orddate or deliverydate becomes "" and makes Convert.ToDateTime throw. The
            // printed form is always yyyy-MM-dd, whatever the source format.
            rh_Orddate.Text = Convert.ToDateTime(rTable["orddate"].ToString()).ToString("yyyy-MM-dd");  // 주문일 ( 발행일자 )
            rh_Deliverydate.Text = Convert.ToDateTime(rTable["deliverydate"].ToString()).ToString("yyyy-MM-dd"); // 요구납기일

            // The term texts are copied exactly as stored, with no trimming or formatting.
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

        /// <summary>
        /// Binds the detail cells by column name to the table that SetDataTable filled. It must run
        /// only after that table exists, and only once, or each cell gets a second Text binding.
        /// </summary>
        private void SetDetail()
        {
            // The detail band repeats once for each row of m_dtTable. The binding field names
            // below must match the column names and aliases in the query in SetDataTable.
            this.DataSource = m_dtTable;

            // The text columns have no format string, so they print exactly as the data source
            // gives them.
            d_style_no.DataBindings.Add("Text", this.DataSource, "style_no");
            d_pname.DataBindings.Add("Text", this.DataSource, "pname");
            d_pnorm.DataBindings.Add("Text", this.DataSource, "pnorm");
            // "#,##0.####" shows at most four decimals and drops trailing zeros. For example,
            // 12.34567 prints as "12.3457" and 3.0 prints as "3".
            d_qty.DataBindings.Add("Text", this.DataSource, "qty", "{0:#,##0.####}");
            // The unit price column shows price_new, taken from the product's user_define2, not
            // b.price.
            d_price.DataBindings.Add("Text", this.DataSource, "price_new", "{0:#,##0.####}");
            // For example, a sup_amt of 1234567.891 prints as "1,234,567.891", and a vat of 100
            // prints as "100".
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
            // For example, an m_dSup_Amt_Sum of 12345.678912 prints as "12,345.6789", rounded to
            // four decimals.
            d_qty_total.Text = string.Format("{0:#,##0.####}", m_dQty_Sum);
            d_sup_amt_total.Text = string.Format("{0:#,##0.####}", m_dSup_Amt_Sum);
            d_vat_total.Text = string.Format("{0:#,##0.####}", m_dVat_Sum);
            d_tot_amt_total.Text = string.Format("{0:#,##0.####}", m_dTot_Amt_Sum);
            d_box_total.Text = string.Format("{0:#,##0.####}", m_dbox_Sum);
        }

        /// <summary>
        /// When disposing is true it releases the components container first, then it always calls
        /// base.Dispose with the same flag.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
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
            this.d_box = new XRTableCell() { Name = "d_box" };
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
            this.xrTableCell54 = new XRTableCell() { Name = "xrTableCell54" };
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
            this.d_box_total = new XRTableCell() { Name = "d_box_total" };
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
            this.xrTableRow5.Cells.AddRange(new XRTableCell[] { this.d_style_no, this.d_qty, this.d_sup_amt, this.d_tot_amt });
            this.xrTableRow1.Cells.AddRange(new XRTableCell[] { this.Cell_Title });
            this.xrTableRow10.Cells.AddRange(new XRTableCell[] { this.xrTableCell12, this.rh_TotalSum, this.d_pname, this.d_pnorm, this.d_price, this.d_vat, this.d_box, this.xrTableCell2 });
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
            this.xrTableRow9.Cells.AddRange(new XRTableCell[] { this.xrTableCell1, this.xrTableCell46, this.xrTableCell55, this.xrTableCell3, this.xrTableCell52, this.xrTableCell4, this.xrTableCell53, this.xrTableCell5, this.xrTableCell54 });
            this.xrTableRow13.Cells.AddRange(new XRTableCell[] { this.xrTableCell28, this.xrTableCell41, this.xrTableCell44, this.d_qty_total, this.xrTableCell57, this.d_sup_amt_total, this.d_vat_total, this.d_tot_amt_total, this.d_box_total });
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
            this.Detail.Controls.AddRange(new XRControl[] { this.xrTable3, this.xrPageInfo1, this.xrTable1, this.xrTable6, this.xrTable12, this.xrTable19, this.xrTable20, this.xrTable21, this.xrTable22, this.xrPictureBox1, this.xrTable11, this.xrTable7, this.xrTable4, this.xrTable5, this.xrTable25, this.xrTable26, this.xrTable27, this.xrTable28 });
            this.ReportHeader.Controls.AddRange(new XRControl[] { this.xrTable2, this.xrTable13, this.xrTable14, this.xrTable15, this.xrTable16, this.xrTable17, this.xrTable18, this.xrTable8, this.xrTable9, this.xrTable10, this.xrTable23, this.xrTable24 });
            this.Bands.AddRange(new Band[] { this.TopMargin, this.ReportHeader, this.GroupHeader1, this.Detail, this.GroupFooter1, this.ReportFooter, this.BottomMargin });
            this.StyleSheet.AddRange(new XRControlStyle[] { this.xrControlStyle1, this.xrControlStyle2 });
        }
    }
}

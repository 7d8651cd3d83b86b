/*
 * Turns a product-line table, an office row, a totals object and print options into a printable
 * trade statement. The constructor copies the detail table and adds a row number, a weight total
 * and a tax mark to each row. It can fold VAT into the line amounts, and it pads the table with
 * blank rows to whole pages. It then writes the supplier and buyer text into the page header and
 * binds the detail cells to the padded table. Last, it writes the totals, the bank account and the
 * notices into the report footer. All steps share m_dtTableDet, and every step after padding
 * expects that table to hold at least one row.
 */
using System;
using System.Drawing;
using System.Data;
using System.Data.SqlClient;

using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;


namespace J3Main.BaseClasses.Report
{
    /// <summary>
    /// A trade statement on A4 with a supplier/buyer header, 18-row pages of product lines, and a
    /// report footer with totals, balances, bank account and notices.
    /// </summary>
    public class ReceiptReport_soltelio : XtraReport
    {
        #region Variable

        /// <summary>
        /// The working copy of the detail rows. FillDetailEmpty assigns back the same object it was
        /// given, and SetDetail binds it as the report's DataSource.
        /// </summary>
        private DataTable m_dtTableDet = null;

        /// <summary>
        /// Supplier data. Only SetPageHeader reads it, using columns such as comp_name, comp_sn and
        /// addr_m/addr_d.
        /// </summary>
        DataRow m_officeRow = null;

        /// <summary>
        /// Source of every footer figure: Amount, Vat, BeforeRecvbl and Recvbl. None of these is
        /// recalculated from the detail rows.
        /// </summary>
        private TotalInfo m_totalInfo;

        /// <summary>
        /// Printed in the report footer only when the options turn the bankbook on.
        /// </summary>
        string m_sBankAccount = null;

        /// <summary>
        /// Print options that the data, header and footer steps read. A null value throws a
        /// NullReferenceException at the first IsAddVat check.
        /// </summary>
        ReceiptOptionWindow m_receiptOptions = null;

        string m_sBigo = null;

        #endregion

        /// <summary>
        /// The detail table must hold at least one row, plus the columns read below (seq, qty,
        /// prod_wt, distr_yn, tax_type, sup_amt, vat and the header/customer columns), or indexing
        /// throws.
        /// </summary>
        public ReceiptReport_soltelio(DataRow officeRow, DataTable dtTableDet, TotalInfo totalInfo, ReceiptOptionWindow _option, string sBankAccount )
        {
            // Creates the bands and cells that every later step writes into, so it must run first.
            InitializeComponent();
            m_officeRow = officeRow;
            // The table is copied so that the added columns, the removed trailing row, the padding
            // rows and the VAT-adjusted amounts never reach the caller's table.
            m_dtTableDet = dtTableDet.Copy();
            m_receiptOptions = _option;
            m_totalInfo = totalInfo;
            m_sBankAccount = sBankAccount;

            // Order matters here. The extra columns and row numbers are added before padding, so
            // blank rows get a null "no" and print empty. The header reads Rows[0] and the
            // bindings use the table, so both must come after padding.
            ClearData();
            SetDetailData();
            // 18 rows per page fits the layout. The header is 281.87 high, 18 detail rows at 33
            // each make 594, and the report footer is 191.21, for 1067.08 in total. The page gives
            // 1169 - 48 - 49 = 1072.
            FillDetailEmpty(m_dtTableDet, 18) ;

            SetPageHeader();
            // The bindings are added once per instance. Calling SetDetail a second time would add
            // a second binding to each cell.
            SetDetail();
            SetPageFooter();
        }

        /// <summary>
        /// Adds the row number, weight total and tax-mark columns to every row, and optionally
        /// folds VAT into the line amount.
        /// </summary>
        private void SetDetailData()
        {

            // Adding these columns throws if the incoming table already has a column with the same
            // name.
            DataColumn dataColumn = new DataColumn("no", typeof(System.Int32));
            m_dtTableDet.Columns.Add(dataColumn);

            dataColumn = new DataColumn("prod_wt_sum", typeof(System.Double));
            m_dtTableDet.Columns.Add(dataColumn);

            dataColumn = new DataColumn("vat_mark", typeof(System.String));
            m_dtTableDet.Columns.Add(dataColumn);

            int noCnt = 0;
            foreach (DataRow dtTableDetRow in m_dtTableDet.Rows)
            {
                // Numbering runs before the trailing row is removed. Since that row is last, the
                // kept rows still read 1..n.
                dtTableDetRow["no"] = ++noCnt;

                // For example, qty 3 and prod_wt 12.5 give 37.5. Both values pass through their
                // string form before conversion.
                dtTableDetRow["prod_wt_sum"] = GMod.ConvertToDouble(dtTableDetRow["qty"].ToString()) * GMod.ConvertToDouble(dtTableDetRow["prod_wt"].ToString());

                // The combined case is tested first. tax_type 0 alone gives "☆", distr_yn "1"
                // alone gives "#", and a row with neither keeps a null mark.
                if (dtTableDetRow["distr_yn"].ToString() == "1" && GMod.ConvertToInt(dtTableDetRow["tax_type"].ToString()) == 0)
                {
                    dtTableDetRow["vat_mark"] = "☆#";
                }
                else if (GMod.ConvertToInt(dtTableDetRow["tax_type"].ToString()) == 0)
                {
                    dtTableDetRow["vat_mark"] = "☆";
                }
                else if (dtTableDetRow["distr_yn"].ToString() == "1")
                {
                    dtTableDetRow["vat_mark"] = "#";
                }
            }

            // With IsAddVat, each line amount is shown VAT-inclusive, e.g. 10000 + 1000 = 11000.
            // The footer totals come from m_totalInfo and are not affected.
            if (m_receiptOptions.IsAddVat)
            {
                // This loop runs before padding, so only real rows are changed. It also covers the
                // trailing row that FillDetailEmpty may remove afterwards.
                foreach (DataRow dtTableDetRow in m_dtTableDet.Rows)
                {
                    // Both operands go through GMod.ConvertToDouble, and the sum is written back
                    // over the original sup_amt value in the copy.
                    dtTableDetRow["sup_amt"] = GMod.ConvertToDouble(dtTableDetRow["sup_amt"]) + GMod.ConvertToDouble(dtTableDetRow["vat"]);
                }
            }
        }

        /// <summary>
        /// The table passed in replaces m_dtTableDet, and the rows are removed and appended in
        /// place.
        /// </summary>
        private void FillDetailEmpty(object dDataSource, int PageRow)
        {

            m_dtTableDet = (DataTable)dDataSource;
            // A last row whose seq is "0" or empty is dropped before padding. The table needs at
            // least one row here, because an empty table throws at this index.
            if ((m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["seq"].ToString() == "0") || (m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["seq"].ToString() == ""))
            {
                // Only the single last row is examined and removed. Earlier rows whose seq is "0"
                // stay.
                m_dtTableDet.Rows.RemoveAt(m_dtTableDet.Rows.Count - 1);
            }

            if ((m_dtTableDet.Rows.Count % PageRow) != 0)
            {
                // Blank rows are all nulls. A primary key or a non-nullable column would reject
                // them, so both constraints are lifted first.
                m_dtTableDet.PrimaryKey = null;

                for (int i = 0; i < m_dtTableDet.Columns.Count; i++)
                {
                    m_dtTableDet.Columns[i].AllowDBNull = true;
                }

                // Pads up to the next multiple of PageRow. For example, 20 rows become 36 (16
                // blanks), and 18 rows stay 18.
                while ((m_dtTableDet.Rows.Count % PageRow) != 0)
                {
                    // A new row takes each column's DefaultValue, which is DBNull unless a default
                    // was set, so the bound cells of padded rows print empty.
                    DataRow dtRow = m_dtTableDet.NewRow();
                    m_dtTableDet.Rows.Add(dtRow);
                }
            }
        }

        /// <summary>
        /// Blanks the header text cells, including the sample text the designer puts in ph_outdate
        /// and ph_faxno. SetPageHeader then overwrites the cells that have data.
        /// </summary>
        private void ClearData()
        {
            ph_const_name.Text = "";

            ph_comp_sn.Text = "";
            ph_ceo_name.Text = "";
            ph_biz_status.Text = "";
            ph_biz_item.Text = "";
            ph_telno.Text = "";
            ph_faxno.Text = "";
            ph_addr.Text = "";

            ph_comp_sn2.Text = "";
            ph_ceo_name2.Text = "";
            ph_biz_status2.Text = "";
            ph_biz_item2.Text = "";
            ph_telno2.Text = "";
            ph_faxno2.Text = "";
            ph_addr2.Text = "";

            ph_const_name.Text = "";
            ph_const_telno.Text = "";
            ph_const_faxno.Text = "";

            ph_outdate.Text = "";
        }

        /// <summary>
        /// Fills the supplier block from the office row, the buyer block from the first detail row,
        /// and sizes the optional seal.
        /// </summary>
        private void SetPageHeader()
        {
            // The printed date is the moment of printing, not a date taken from the data.
            ph_outdate.Text = J3Main.Properties.Resources.Str00677 + DateTime.Now.ToString("yyyy-MM-dd");

            // Buyer and delivery details are taken from the first detail row only, so every row is
            // expected to carry the same customer.
            ph_const_name.Text = m_dtTableDet.Rows[0]["const_name"].ToString();
            // The delivery phone cell reads the const_hpno column.
            ph_const_telno.Text = m_dtTableDet.Rows[0]["const_hpno"].ToString();
            ph_const_faxno.Text = m_dtTableDet.Rows[0]["const_faxno"].ToString();

            // The supplier block is filled entirely from the office row. The buyer block below
            // reads the same-named comp_name column from the detail row instead.
            ph_comp_name.Text = m_officeRow["comp_name"].ToString() ;
            ph_comp_sn.Text = m_officeRow["comp_sn"].ToString();
            ph_ceo_name.Text = m_officeRow["ceo_name"].ToString();
            ph_biz_status.Text = m_officeRow["biz_status"].ToString();
            ph_biz_item.Text = m_officeRow["biz_item"].ToString();
            ph_telno.Text = m_officeRow["telno1"].ToString();
            ph_faxno.Text = m_officeRow["faxno"].ToString();
            // The two address parts are joined with no separator.
            ph_addr.Text = m_officeRow["addr_m"].ToString() + m_officeRow["addr_d"].ToString();

            ph_comp_name2.Text = m_dtTableDet.Rows[0]["comp_name"].ToString();
            ph_comp_sn2.Text = m_dtTableDet.Rows[0]["cust_comp_sn"].ToString();
            ph_ceo_name2.Text = m_dtTableDet.Rows[0]["cust_ceo_name"].ToString();
            ph_biz_status2.Text = m_dtTableDet.Rows[0]["cust_biz_status"].ToString();
            ph_biz_item2.Text = m_dtTableDet.Rows[0]["cust_biz_item"].ToString();
            ph_telno2.Text = m_dtTableDet.Rows[0]["cust_telno"].ToString();
            ph_faxno2.Text = m_dtTableDet.Rows[0]["cust_faxno"].ToString();
            ph_addr2.Text = m_dtTableDet.Rows[0]["cust_addr_m"].ToString() + m_dtTableDet.Rows[0]["cust_addr_d"].ToString();

            // Starts empty. When IsPrintSeal is false the picture is never touched and keeps its
            // designer placement with no image.
            string stamp = string.Empty;
            if (m_receiptOptions.IsPrintSeal)
            {
                // SealKind 0 selects OfficeSeal, and any other value selects Seal.
                if (m_receiptOptions.SealKind == 0)
                {
                    stamp = m_receiptOptions.OfficeSeal;
                }
                else
                {
                    stamp = m_receiptOptions.Seal;
                }

                // If the chosen seal path is empty, the picture keeps its designer size and
                // position and gets no image.
                if (stamp != "")
                {
                    double size = m_receiptOptions.SealSize;
                    // The chosen seal value is used directly as the picture's image location.
                    PicSeal.ImageUrl = stamp;
                    // SealSize is scaled by 10 before the millimetre conversion, so a size of 2.5
                    // is passed as 25.
                    size = PrintPreviewWindow.Mm2Pixel(size * 10);
                    // Width and height are set to the same value, so the seal is always square.
                    // StretchImage scales the image to fit it.
                    PicSeal.WidthF = (float)size;
                    PicSeal.HeightF = (float)size;
                    // This places the seal's right edge at the table's centre line. With a width
                    // of 730 and a size of 70, the left edge is 365 - 70 = 295.
                    PicSeal.LeftF = xrTable1.WidthF / 2 - PicSeal.WidthF;
                }
            }
        }

        /// <summary>
        /// Binds each detail cell's Text to one column of m_dtTableDet, so the detail band repeats
        /// once per row, padded rows included.
        /// </summary>
        private void SetDetail()
        {
            this.DataSource = m_dtTableDet;

            // Padded rows have a null "no", so this cell is blank on those rows.
            d_no.DataBindings.Add("Text", this.DataSource, "no");
            d_vat_mark.DataBindings.Add("Text", this.DataSource, "vat_mark");
            d_pname.DataBindings.Add("Text", this.DataSource, "pname");
            d_pnorm.DataBindings.Add("Text", this.DataSource, "pnorm");
            d_color_name.DataBindings.Add("Text", this.DataSource, "color_name");
            // Shows up to five decimals with thousands separators and no trailing zeros, e.g.
            // 1234.5 prints as "1,234.5" and 3 prints as "3".
            d_qty.DataBindings.Add("Text", this.DataSource, "qty", "{0:#,##0.#####}");
            d_price.DataBindings.Add("Text", this.DataSource, "price", "{0:#,##0.#####}");
            d_sup_amt.DataBindings.Add("Text", this.DataSource, "sup_amt", "{0:#,##0.#####}");
            // The cell named d_sname shows the prod_loadplace column.
            d_sname.DataBindings.Add("Text", this.DataSource, "prod_loadplace");
            d_maker_name.DataBindings.Add("Text", this.DataSource, "maker_name");
            // Weight always shows two decimals, e.g. 12.5 prints as "12.50".
            d_prod_wt.DataBindings.Add("Text", this.DataSource, "prod_wt", "{0:#,##0.00}");
            // The unit has no format string, so it prints as the raw column text.
            d_prod_unit.DataBindings.Add("Text", this.DataSource, "prod_unit");
        }

        /// <summary>
        /// Fills the report footer, which prints once after the last detail row. It reads only
        /// m_totalInfo and the options, never the detail table.
        /// </summary>
        private void SetPageFooter()
        {
            // For example, an Amount of 1234567.8 prints as "1,234,567.8".
            rf_amount.Text = string.Format("{0:#,##0.#####}", m_totalInfo.Amount);
            // The total always adds Vat to Amount, whatever IsAddVat is set to.
            rf_total.Text = string.Format("{0:#,##0.#####}", m_totalInfo.Amount + m_totalInfo.Vat);
            // The previous and current balances use the same format as the amounts, so a whole
            // number prints with no decimals.
            rf_BeforeRecvbl.Text = string.Format("{0:#,##0.#####}", m_totalInfo.BeforeRecvbl);
            rf_Recvbl.Text = string.Format("{0:#,##0.#####}", m_totalInfo.Recvbl);

            // The bank account and the bigo notice fill only when their options are on. Otherwise
            // the cells stay blank.
            if (m_receiptOptions.IsPrintBankbook)
            {
                // The account text is printed exactly as the caller passed it.
                rf_BankAccount.Text = m_sBankAccount;
            }

            if (m_receiptOptions.IsUseNotice)
            {
                // Notice is printed into a cell that the designer sets with CanGrow false, so long
                // text is not given extra height.
                rf_bigo.Text = m_receiptOptions.Notice;
            }

            // This notice is set on every print, independent of IsUseNotice.
            rf_notice.Text = m_receiptOptions.IxtatixNotice;
        }

        #region Designer

        /// <summary>
        /// InitializeComponent never creates this container, so Dispose skips it and calls only the
        /// base.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DetailBand Detail;
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private PageHeaderBand PageHeader;
        /// <summary>
        /// The page-header table. Its width (about 730) is also used to place the seal in
        /// SetPageHeader.
        /// </summary>
        private XRTable xrTable1;
        private XRTableRow xrTableRow1;
        private XRTableCell xrTableCell1;
        private XRTableCell xrTableCell11;
        private XRTableCell xrTableCell7;
        private XRTableCell xrTableCell2;
        private XRTableCell xrTableCell4;
        private XRTableCell xrTableCell5;
        /// <summary>
        /// Buyer-side header cells are filled from Rows[0] of the detail table. The ones ending in
        /// 2 hold buyer data, and the ones without it hold supplier data.
        /// </summary>
        private XRTableCell ph_const_name;
        private XRTableRow xrTableRow5;
        private XRTableCell ph_outdate1;
        private XRTableCell xrTableCell51;
        private XRTableCell xrTableCell52;
        private XRTableCell xrTableCell53;
        private XRTableCell xrTableCell54;
        private XRTableCell ph_const_telno;
        private XRTableRow xrTableRow9;
        private XRTableCell ph_outdate12;
        private XRTableCell xrTableCell92;
        private XRTableCell xrTableCell93;
        private XRTableCell xrTableCell94;
        private XRTableCell xrTableCell95;
        private XRTableCell xrTableCell96;
        private XRTableCell xrTableCell97;
        private XRTableCell xrTableCell98;
        private XRTableCell ph_const_faxno;
        private XRTableRow xrTableRow8;
        private XRTableCell xrTableCell78;
        private XRTableCell xrTableCell79;
        private XRTableCell ph_comp_sn;
        private XRTableCell xrTableCell84;
        private XRTableCell xrTableCell85;
        private XRTableCell ph_comp_sn2;
        private XRTableRow xrTableRow7;
        private XRTableCell xrTableCell67;
        private XRTableCell xrTableCell68;
        private XRTableCell ph_ceo_name;
        private XRTableCell xrTableCell73;
        private XRTableCell xrTableCell74;
        private XRTableCell ph_comp_name2;
        private XRTableCell xrTableCell76;
        private XRTableCell ph_ceo_name2;
        private XRTableRow xrTableRow6;
        private XRTableCell xrTableCell56;
        private XRTableCell xrTableCell57;
        private XRTableCell ph_addr;
        private XRTableCell xrTableCell62;
        private XRTableCell xrTableCell63;
        private XRTableCell ph_addr2;
        private XRTableRow xrTableRow4;
        private XRTableCell xrTableCell34;
        private XRTableCell xrTableCell35;
        private XRTableCell ph_biz_item;
        private XRTableCell xrTableCell40;
        private XRTableCell xrTableCell41;
        private XRTableCell ph_biz_status2;
        private XRTableCell xrTableCell43;
        private XRTableCell ph_biz_item2;
        private XRTableRow xrTableRow3;
        private XRTableCell xrTableCell23;
        private XRTableCell xrTableCell24;
        private XRTableCell ph_faxno;
        private XRTableCell xrTableCell29;
        private XRTableCell xrTableCell30;
        private XRTableCell ph_telno2;
        private XRTableCell xrTableCell32;
        private XRTableCell ph_faxno2;
        private XRTableRow xrTableRow2;
        private XRTableCell xrTableCell12;
        private XRTableCell xrTableCell13;
        private XRTableCell xrTableCell15;
        private XRTableCell xrTableCell17;
        private XRTableCell xrTableCell18;
        private XRTableCell xrTableCell19;
        private XRTableCell xrTableCell20;
        private XRTableCell xrTableCell21;
        private XRTableCell xrTableCell22;
        private XRTableCell xrTableCell102;
        private XRTableCell xrTableCell104;
        private XRTableCell xrTableCell106;
        private XRTableCell xrTableCell107;
        private XRTableCell ph_comp_name;
        private XRTableCell ph_biz_status;
        private XRTableCell ph_telno;
        private XRTable xrTable2;
        private XRTableRow xrTableRow32;
        /// <summary>
        /// The detail cells, in row order: number, tax mark, name, spec, color, weight, unit, qty,
        /// price, amount, load place and maker.
        /// </summary>
        private XRTableCell d_no;
        private XRTableCell d_pname;
        private XRTableCell d_pnorm;
        private XRTableCell d_color_name;
        private XRTableCell d_qty;
        private XRTableCell d_price;
        private XRTableCell d_sup_amt;
        private XRTableCell d_sname;
        /// <summary>
        /// Set to print with NotWithReportFooter, so it does not appear on the page that carries
        /// the report footer.
        /// </summary>
        private PageFooterBand PageFooter;
        private XRTableCell ph_outdate;
        /// <summary>
        /// Holds the rf_ cells that SetPageFooter fills. Its table is 191.21 high.
        /// </summary>
        private ReportFooterBand ReportFooter;
        private XRTable xrTable3;
        private XRTableRow xrTableRow13;
        private XRTableCell rf_bigo;
        private XRTableRow xrTableRow14;
        private XRTableCell rf_Recvbl;
        private XRTableCell d_maker_name;
        private XRTableCell xrTableCell16;
        private XRTableCell rf_BeforeRecvbl;
        private XRTableCell xrTableCell14;
        private XRTableCell rf_amount;
        private XRTableCell xrTableCell10;
        private XRTableCell rf_total;
        private XRTableCell xrTableCell9;
        private XRTable xrTable4;
        private XRTableRow xrTableRow10;
        private XRTableCell pf_BankAccount;
        private XRTableRow xrTableRow11;
        private XRTableCell xrTableCell26;
        private XRTableCell pf_BeforeRecvbl;
        private XRTableCell xrTableCell28;
        private XRTableCell pf_amount;
        private XRTableCell xrTableCell33;
        private XRTableCell pf_total;
        private XRTableCell xrTableCell37;
        private XRTableCell pf_Recvbl;
        private XRTableRow xrTableRow15;
        private XRTableCell pf_bigo;
        private XRTableRow xrTableRow12;
        private XRTableCell rf_BankAccount;
        private XRTableRow xrTableRow16;
        private XRTableCell pf_notice;
        private XRTableRow xrTableRow17;
        private XRTableCell rf_notice;
        private XRTableCell d_prod_unit;
        private XRTableCell xrTableCell6;
        private XRTableCell d_prod_wt;
        private XRTableCell d_vat_mark;
        /// <summary>
        /// Placed at (295, 100) at 70×70 in the header band. SetPageHeader resizes and moves it
        /// only when a seal path is chosen.
        /// </summary>
        private XRPictureBox PicSeal;

        /// <summary>
        /// Standard designer disposal: it releases the component container when disposing, then
        /// lets the base report release its bands.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is null here, so the body is skipped.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base call runs whether or not disposing is true.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds every band and cell. The A4 page is 827 wide with left and right margins of 54
        /// and 41, which leaves 732 for the 730-wide tables.
        /// </summary>
        private void InitializeComponent()
        {
            this.Detail = new DetailBand();
            this.xrTable2 = new XRTable();
            this.xrTableRow32 = new XRTableRow();
            this.d_no = new XRTableCell();
            this.d_vat_mark = new XRTableCell();
            this.d_pname = new XRTableCell();
            this.d_pnorm = new XRTableCell();
            this.d_color_name = new XRTableCell();
            this.d_prod_wt = new XRTableCell();
            this.d_prod_unit = new XRTableCell();
            this.d_qty = new XRTableCell();
            this.d_price = new XRTableCell();
            this.d_sup_amt = new XRTableCell();
            this.d_sname = new XRTableCell();
            this.d_maker_name = new XRTableCell();
            this.TopMargin = new TopMarginBand();
            this.BottomMargin = new BottomMarginBand();
            this.PageHeader = new PageHeaderBand();
            this.xrTable1 = new XRTable();
            this.xrTableRow1 = new XRTableRow();
            this.xrTableCell1 = new XRTableCell();
            this.xrTableCell11 = new XRTableCell();
            this.xrTableCell7 = new XRTableCell();
            this.xrTableCell2 = new XRTableCell();
            this.xrTableCell4 = new XRTableCell();
            this.xrTableCell5 = new XRTableCell();
            this.ph_const_name = new XRTableCell();
            this.xrTableRow5 = new XRTableRow();
            this.ph_outdate1 = new XRTableCell();
            this.xrTableCell51 = new XRTableCell();
            this.xrTableCell52 = new XRTableCell();
            this.xrTableCell53 = new XRTableCell();
            this.xrTableCell54 = new XRTableCell();
            this.ph_const_telno = new XRTableCell();
            this.xrTableRow9 = new XRTableRow();
            this.ph_outdate = new XRTableCell();
            this.ph_outdate12 = new XRTableCell();
            this.xrTableCell92 = new XRTableCell();
            this.xrTableCell102 = new XRTableCell();
            this.xrTableCell93 = new XRTableCell();
            this.xrTableCell94 = new XRTableCell();
            this.xrTableCell95 = new XRTableCell();
            this.xrTableCell96 = new XRTableCell();
            this.xrTableCell97 = new XRTableCell();
            this.xrTableCell98 = new XRTableCell();
            this.ph_const_faxno = new XRTableCell();
            this.xrTableRow8 = new XRTableRow();
            this.xrTableCell78 = new XRTableCell();
            this.xrTableCell79 = new XRTableCell();
            this.ph_comp_sn = new XRTableCell();
            this.xrTableCell84 = new XRTableCell();
            this.xrTableCell85 = new XRTableCell();
            this.ph_comp_sn2 = new XRTableCell();
            this.xrTableRow7 = new XRTableRow();
            this.xrTableCell67 = new XRTableCell();
            this.xrTableCell68 = new XRTableCell();
            this.ph_comp_name = new XRTableCell();
            this.xrTableCell104 = new XRTableCell();
            this.ph_ceo_name = new XRTableCell();
            this.xrTableCell73 = new XRTableCell();
            this.xrTableCell74 = new XRTableCell();
            this.ph_comp_name2 = new XRTableCell();
            this.xrTableCell76 = new XRTableCell();
            this.ph_ceo_name2 = new XRTableCell();
            this.xrTableRow6 = new XRTableRow();
            this.xrTableCell56 = new XRTableCell();
            this.xrTableCell57 = new XRTableCell();
            this.ph_addr = new XRTableCell();
            this.xrTableCell62 = new XRTableCell();
            this.xrTableCell63 = new XRTableCell();
            this.ph_addr2 = new XRTableCell();
            this.xrTableRow4 = new XRTableRow();
            this.xrTableCell34 = new XRTableCell();
            this.xrTableCell35 = new XRTableCell();
            this.ph_biz_status = new XRTableCell();
            this.xrTableCell106 = new XRTableCell();
            this.ph_biz_item = new XRTableCell();
            this.xrTableCell40 = new XRTableCell();
            this.xrTableCell41 = new XRTableCell();
            this.ph_biz_status2 = new XRTableCell();
            this.xrTableCell43 = new XRTableCell();
            this.ph_biz_item2 = new XRTableCell();
            this.xrTableRow3 = new XRTableRow();
            this.xrTableCell23 = new XRTableCell();
            this.xrTableCell24 = new XRTableCell();
            this.ph_telno = new XRTableCell();
            this.xrTableCell107 = new XRTableCell();
            this.ph_faxno = new XRTableCell();
            this.xrTableCell29 = new XRTableCell();
            this.xrTableCell30 = new XRTableCell();
            this.ph_telno2 = new XRTableCell();
            this.xrTableCell32 = new XRTableCell();
            this.ph_faxno2 = new XRTableCell();
            this.xrTableRow2 = new XRTableRow();
            this.xrTableCell12 = new XRTableCell();
            this.xrTableCell13 = new XRTableCell();
            this.xrTableCell15 = new XRTableCell();
            this.xrTableCell17 = new XRTableCell();
            this.xrTableCell6 = new XRTableCell();
            this.xrTableCell18 = new XRTableCell();
            this.xrTableCell19 = new XRTableCell();
            this.xrTableCell20 = new XRTableCell();
            this.xrTableCell21 = new XRTableCell();
            this.xrTableCell22 = new XRTableCell();
            this.PageFooter = new PageFooterBand();
            this.xrTable4 = new XRTable();
            this.xrTableRow10 = new XRTableRow();
            this.pf_BankAccount = new XRTableCell();
            this.xrTableRow15 = new XRTableRow();
            this.pf_bigo = new XRTableCell();
            this.xrTableRow11 = new XRTableRow();
            this.xrTableCell26 = new XRTableCell();
            this.pf_BeforeRecvbl = new XRTableCell();
            this.xrTableCell28 = new XRTableCell();
            this.pf_amount = new XRTableCell();
            this.xrTableCell33 = new XRTableCell();
            this.pf_total = new XRTableCell();
            this.xrTableCell37 = new XRTableCell();
            this.pf_Recvbl = new XRTableCell();
            this.xrTableRow16 = new XRTableRow();
            this.pf_notice = new XRTableCell();
            this.ReportFooter = new ReportFooterBand();
            this.xrTable3 = new XRTable();
            this.xrTableRow12 = new XRTableRow();
            this.rf_BankAccount = new XRTableCell();
            this.xrTableRow13 = new XRTableRow();
            this.rf_bigo = new XRTableCell();
            this.xrTableRow14 = new XRTableRow();
            this.xrTableCell16 = new XRTableCell();
            this.rf_BeforeRecvbl = new XRTableCell();
            this.xrTableCell14 = new XRTableCell();
            this.rf_amount = new XRTableCell();
            this.xrTableCell10 = new XRTableCell();
            this.rf_total = new XRTableCell();
            this.xrTableCell9 = new XRTableCell();
            this.rf_Recvbl = new XRTableCell();
            this.xrTableRow17 = new XRTableRow();
            this.rf_notice = new XRTableCell();
            this.PicSeal = new XRPictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();

            this.Detail.Controls.AddRange(new XRControl[] { this.xrTable2 });
            this.Detail.Dpi = 100F;
            this.Detail.HeightF = 33F;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            this.Detail.TextAlignment = TextAlignment.TopLeft;

            this.xrTable2.Dpi = 100F;
            this.xrTable2.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTable2.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrTable2.Name = "xrTable2";
            this.xrTable2.Rows.AddRange(new XRTableRow[] { this.xrTableRow32 });
            this.xrTable2.SizeF = new SizeF(730.0001F, 33F);
            this.xrTable2.StylePriority.UseFont = false;
            this.xrTable2.StylePriority.UseTextAlignment = false;
            this.xrTable2.TextAlignment = TextAlignment.MiddleLeft;

            this.xrTableRow32.Cells.AddRange(new XRTableCell[] { this.d_no, this.d_vat_mark, this.d_pname, this.d_pnorm, this.d_color_name, this.d_prod_wt, this.d_prod_unit, this.d_qty, this.d_price, this.d_sup_amt, this.d_sname, this.d_maker_name });
            this.xrTableRow32.Dpi = 100F;
            this.xrTableRow32.Name = "xrTableRow32";
            this.xrTableRow32.Weight = 0.4200251193132494D;

            this.d_no.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.d_no.CanGrow = false;
            this.d_no.Dpi = 100F;
            this.d_no.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.d_no.Name = "d_no";
            this.d_no.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            this.d_no.StylePriority.UseBorders = false;
            this.d_no.StylePriority.UseFont = false;
            this.d_no.StylePriority.UsePadding = false;
            this.d_no.StylePriority.UseTextAlignment = false;
            this.d_no.TextAlignment = TextAlignment.MiddleCenter;
            this.d_no.Weight = 0.4115953480977824D;

            this.d_vat_mark.Borders = BorderSide.Bottom;
            this.d_vat_mark.CanGrow = false;
            this.d_vat_mark.Dpi = 100F;
            this.d_vat_mark.Font = new Font("맑은 고딕", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.d_vat_mark.Name = "d_vat_mark";
            this.d_vat_mark.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.d_vat_mark.StylePriority.UseBorders = false;
            this.d_vat_mark.StylePriority.UseFont = false;
            this.d_vat_mark.StylePriority.UsePadding = false;
            this.d_vat_mark.StylePriority.UseTextAlignment = false;
            this.d_vat_mark.TextAlignment = TextAlignment.MiddleRight;
            this.d_vat_mark.Weight = 0.2782463617959633D;

            this.d_pname.Borders = BorderSide.Right | BorderSide.Bottom;
            this.d_pname.CanGrow = false;
            this.d_pname.Dpi = 100F;
            this.d_pname.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.d_pname.Name = "d_pname";
            this.d_pname.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.d_pname.StylePriority.UseBorders = false;
            this.d_pname.StylePriority.UseFont = false;
            this.d_pname.StylePriority.UsePadding = false;
            this.d_pname.StylePriority.UseTextAlignment = false;
            this.d_pname.TextAlignment = TextAlignment.MiddleLeft;
            this.d_pname.Weight = 1.017785414214957D;

            this.d_pnorm.Borders = BorderSide.Right | BorderSide.Bottom;
            this.d_pnorm.CanGrow = false;
            this.d_pnorm.Dpi = 100F;
            this.d_pnorm.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.d_pnorm.Name = "d_pnorm";
            this.d_pnorm.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.d_pnorm.StylePriority.UseBorders = false;
            this.d_pnorm.StylePriority.UseFont = false;
            this.d_pnorm.StylePriority.UsePadding = false;
            this.d_pnorm.StylePriority.UseTextAlignment = false;
            this.d_pnorm.TextAlignment = TextAlignment.MiddleCenter;
            this.d_pnorm.Weight = 0.7659724866212835D;

            this.d_color_name.Borders = BorderSide.Right | BorderSide.Bottom;
            this.d_color_name.CanGrow = false;
            this.d_color_name.Dpi = 100F;
            this.d_color_name.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.d_color_name.Name = "d_color_name";
            this.d_color_name.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.d_color_name.StylePriority.UseBorders = false;
            this.d_color_name.StylePriority.UseFont = false;
            this.d_color_name.StylePriority.UsePadding = false;
            this.d_color_name.StylePriority.UseTextAlignment = false;
            this.d_color_name.TextAlignment = TextAlignment.MiddleCenter;
            this.d_color_name.Weight = 0.6956159310771024D;

            this.d_prod_wt.Borders = BorderSide.Bottom;
            this.d_prod_wt.CanGrow = false;
            this.d_prod_wt.Dpi = 100F;
            this.d_prod_wt.Font = new Font("맑은 고딕", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.d_prod_wt.Name = "d_prod_wt";
            this.d_prod_wt.Padding = new PaddingInfo(0, 2, 0, 0, 100F);
            this.d_prod_wt.StylePriority.UseBorders = false;
            this.d_prod_wt.StylePriority.UseFont = false;
            this.d_prod_wt.StylePriority.UsePadding = false;
            this.d_prod_wt.StylePriority.UseTextAlignment = false;
            this.d_prod_wt.TextAlignment = TextAlignment.MiddleRight;
            this.d_prod_wt.Weight = 0.34780794476348864D;

            this.d_prod_unit.Borders = BorderSide.Right | BorderSide.Bottom;
            this.d_prod_unit.CanGrow = false;
            this.d_prod_unit.Dpi = 100F;
            this.d_prod_unit.Font = new Font("맑은 고딕", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.d_prod_unit.Name = "d_prod_unit";
            this.d_prod_unit.Padding = new PaddingInfo(0, 4, 0, 0, 100F);
            this.d_prod_unit.StylePriority.UseBorders = false;
            this.d_prod_unit.StylePriority.UseFont = false;
            this.d_prod_unit.StylePriority.UsePadding = false;
            this.d_prod_unit.StylePriority.UseTextAlignment = false;
            this.d_prod_unit.TextAlignment = TextAlignment.MiddleRight;
            this.d_prod_unit.Weight = 0.19874694083128D;

            this.d_qty.Borders = BorderSide.Right | BorderSide.Bottom;
            this.d_qty.CanGrow = false;
            this.d_qty.Dpi = 100F;
            this.d_qty.Font = new Font("맑은 고딕", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.d_qty.Name = "d_qty";
            this.d_qty.Padding = new PaddingInfo(0, 4, 0, 0, 100F);
            this.d_qty.StylePriority.UseBorders = false;
            this.d_qty.StylePriority.UseFont = false;
            this.d_qty.StylePriority.UsePadding = false;
            this.d_qty.StylePriority.UseTextAlignment = false;
            this.d_qty.TextAlignment = TextAlignment.MiddleRight;
            this.d_qty.Weight = 0.5051495818819661D;

            this.d_price.Borders = BorderSide.Right | BorderSide.Bottom;
            this.d_price.CanGrow = false;
            this.d_price.Dpi = 100F;
            this.d_price.Font = new Font("맑은 고딕", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.d_price.Name = "d_price";
            this.d_price.Padding = new PaddingInfo(0, 4, 0, 0, 100F);
            this.d_price.StylePriority.UseBorders = false;
            this.d_price.StylePriority.UseFont = false;
            this.d_price.StylePriority.UsePadding = false;
            this.d_price.StylePriority.UseTextAlignment = false;
            this.d_price.TextAlignment = TextAlignment.MiddleRight;
            this.d_price.Weight = 0.6956158874766746D;

            this.d_sup_amt.Borders = BorderSide.Right | BorderSide.Bottom;
            this.d_sup_amt.CanGrow = false;
            this.d_sup_amt.Dpi = 100F;
            this.d_sup_amt.Font = new Font("맑은 고딕", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.d_sup_amt.Name = "d_sup_amt";
            this.d_sup_amt.Padding = new PaddingInfo(0, 4, 0, 0, 100F);
            this.d_sup_amt.StylePriority.UseBorders = false;
            this.d_sup_amt.StylePriority.UseFont = false;
            this.d_sup_amt.StylePriority.UsePadding = false;
            this.d_sup_amt.StylePriority.UseTextAlignment = false;
            this.d_sup_amt.TextAlignment = TextAlignment.MiddleRight;
            this.d_sup_amt.Weight = 0.7949895708391069D;

            this.d_sname.Borders = BorderSide.Right | BorderSide.Bottom;
            this.d_sname.CanGrow = false;
            this.d_sname.Dpi = 100F;
            this.d_sname.Font = new Font("맑은 고딕", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.d_sname.Name = "d_sname";
            this.d_sname.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            this.d_sname.StylePriority.UseBorders = false;
            this.d_sname.StylePriority.UseFont = false;
            this.d_sname.StylePriority.UsePadding = false;
            this.d_sname.StylePriority.UseTextAlignment = false;
            this.d_sname.TextAlignment = TextAlignment.MiddleCenter;
            this.d_sname.Weight = 0.8446764530807102D;

            this.d_maker_name.Borders = BorderSide.Right | BorderSide.Bottom;
            this.d_maker_name.CanGrow = false;
            this.d_maker_name.Dpi = 100F;
            this.d_maker_name.Font = new Font("맑은 고딕", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.d_maker_name.Name = "d_maker_name";
            this.d_maker_name.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            this.d_maker_name.StylePriority.UseBorders = false;
            this.d_maker_name.StylePriority.UseFont = false;
            this.d_maker_name.StylePriority.UsePadding = false;
            this.d_maker_name.StylePriority.UseTextAlignment = false;
            this.d_maker_name.TextAlignment = TextAlignment.MiddleCenter;
            this.d_maker_name.Weight = 0.69807934810863D;

            this.TopMargin.Dpi = 100F;
            this.TopMargin.HeightF = 48F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            this.TopMargin.TextAlignment = TextAlignment.TopLeft;

            this.BottomMargin.Dpi = 100F;
            this.BottomMargin.HeightF = 49F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            this.BottomMargin.TextAlignment = TextAlignment.TopLeft;

            this.PageHeader.Controls.AddRange(new XRControl[] { this.xrTable1, this.PicSeal });
            this.PageHeader.Dpi = 100F;
            this.PageHeader.HeightF = 281.87F;
            this.PageHeader.Name = "PageHeader";

            this.xrTable1.Dpi = 100F;
            this.xrTable1.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTable1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrTable1.Name = "xrTable1";
            this.xrTable1.Rows.AddRange(new XRTableRow[] { this.xrTableRow1, this.xrTableRow5, this.xrTableRow9, this.xrTableRow8, this.xrTableRow7, this.xrTableRow6, this.xrTableRow4, this.xrTableRow3, this.xrTableRow2 });
            this.xrTable1.SizeF = new SizeF(730.0001F, 281.87F);
            this.xrTable1.StylePriority.UseFont = false;
            this.xrTable1.StylePriority.UseTextAlignment = false;
            this.xrTable1.TextAlignment = TextAlignment.MiddleLeft;

            this.xrTableRow1.Cells.AddRange(new XRTableCell[] { this.xrTableCell1, this.xrTableCell11, this.xrTableCell7, this.xrTableCell2, this.xrTableCell4, this.xrTableCell5, this.ph_const_name });
            this.xrTableRow1.Dpi = 100F;
            this.xrTableRow1.Name = "xrTableRow1";
            this.xrTableRow1.Weight = 0.3473479358316321D;

            this.xrTableCell1.Dpi = 100F;
            this.xrTableCell1.Name = "xrTableCell1";
            this.xrTableCell1.Weight = 1D;

            this.xrTableCell11.Dpi = 100F;
            this.xrTableCell11.Name = "xrTableCell11";
            this.xrTableCell11.Weight = 0.7602738550443873D;

            this.xrTableCell7.Dpi = 100F;
            this.xrTableCell7.Name = "xrTableCell7";
            this.xrTableCell7.Weight = 0.7602738704280477D;

            this.xrTableCell2.Borders = BorderSide.All;
            this.xrTableCell2.Dpi = 100F;
            this.xrTableCell2.Font = new Font("맑은 고딕", 15.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell2.Name = "xrTableCell2";
            this.xrTableCell2.RowSpan = 2;
            this.xrTableCell2.StylePriority.UseBorders = false;
            this.xrTableCell2.StylePriority.UseFont = false;
            this.xrTableCell2.StylePriority.UseTextAlignment = false;
            this.xrTableCell2.Text = "거래명세표";
            this.xrTableCell2.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell2.Weight = 3.2311634625543943D;

            this.xrTableCell4.Borders = BorderSide.Right;
            this.xrTableCell4.Dpi = 100F;
            this.xrTableCell4.Name = "xrTableCell4";
            this.xrTableCell4.StylePriority.UseBorders = false;
            this.xrTableCell4.Weight = 0.7602738894343214D;

            this.xrTableCell5.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell5.Dpi = 100F;
            this.xrTableCell5.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell5.Name = "xrTableCell5";
            this.xrTableCell5.RowSpan = 3;
            this.xrTableCell5.StylePriority.UseBorders = false;
            this.xrTableCell5.StylePriority.UseFont = false;
            this.xrTableCell5.StylePriority.UseTextAlignment = false;
            this.xrTableCell5.Text = "화물";
            this.xrTableCell5.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell5.Weight = 0.7602738184531899D;

            this.ph_const_name.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_const_name.CanGrow = false;
            this.ph_const_name.Dpi = 100F;
            this.ph_const_name.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_const_name.Name = "ph_const_name";
            this.ph_const_name.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_const_name.StylePriority.UseBorders = false;
            this.ph_const_name.StylePriority.UseFont = false;
            this.ph_const_name.StylePriority.UsePadding = false;
            this.ph_const_name.StylePriority.UseTextAlignment = false;
            this.ph_const_name.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_const_name.Weight = 1.9777411040856592D;

            this.xrTableRow5.Cells.AddRange(new XRTableCell[] { this.ph_outdate1, this.xrTableCell51, this.xrTableCell52, this.xrTableCell53, this.xrTableCell54, this.ph_const_telno });
            this.xrTableRow5.Dpi = 100F;
            this.xrTableRow5.Name = "xrTableRow5";
            this.xrTableRow5.Weight = 0.3473479522415083D;

            this.ph_outdate1.CanGrow = false;
            this.ph_outdate1.Dpi = 100F;
            this.ph_outdate1.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.ph_outdate1.Name = "ph_outdate1";
            this.ph_outdate1.StylePriority.UseFont = false;
            this.ph_outdate1.StylePriority.UseTextAlignment = false;
            this.ph_outdate1.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_outdate1.Weight = 2.520547725472435D;

            this.xrTableCell51.Borders = BorderSide.All;
            this.xrTableCell51.Dpi = 100F;
            this.xrTableCell51.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell51.Name = "xrTableCell51";
            this.xrTableCell51.StylePriority.UseBorders = false;
            this.xrTableCell51.StylePriority.UseFont = false;
            this.xrTableCell51.StylePriority.UseTextAlignment = false;
            this.xrTableCell51.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell51.Weight = 3.2311634625543943D;

            this.xrTableCell52.Borders = BorderSide.Right;
            this.xrTableCell52.Dpi = 100F;
            this.xrTableCell52.Name = "xrTableCell52";
            this.xrTableCell52.StylePriority.UseBorders = false;
            this.xrTableCell52.Weight = 0.7602738894343214D;

            this.xrTableCell53.Dpi = 100F;
            this.xrTableCell53.Name = "xrTableCell53";
            this.xrTableCell53.StylePriority.UseTextAlignment = false;
            this.xrTableCell53.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell53.Weight = 0.7602738184531899D;

            this.xrTableCell54.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell54.Dpi = 100F;
            this.xrTableCell54.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell54.Name = "xrTableCell54";
            this.xrTableCell54.StylePriority.UseBorders = false;
            this.xrTableCell54.StylePriority.UseFont = false;
            this.xrTableCell54.StylePriority.UseTextAlignment = false;
            this.xrTableCell54.Text = "전화";
            this.xrTableCell54.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell54.Weight = 0.950342265032664D;

            this.ph_const_telno.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_const_telno.CanGrow = false;
            this.ph_const_telno.Dpi = 100F;
            this.ph_const_telno.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_const_telno.Name = "ph_const_telno";
            this.ph_const_telno.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_const_telno.StylePriority.UseBorders = false;
            this.ph_const_telno.StylePriority.UseFont = false;
            this.ph_const_telno.StylePriority.UsePadding = false;
            this.ph_const_telno.StylePriority.UseTextAlignment = false;
            this.ph_const_telno.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_const_telno.Weight = 1.0273988390529953D;

            this.xrTableRow9.Cells.AddRange(new XRTableCell[] { this.ph_outdate, this.ph_outdate12, this.xrTableCell92, this.xrTableCell102, this.xrTableCell93, this.xrTableCell94, this.xrTableCell95, this.xrTableCell96, this.xrTableCell97, this.xrTableCell98, this.ph_const_faxno });
            this.xrTableRow9.Dpi = 100F;
            this.xrTableRow9.Name = "xrTableRow9";
            this.xrTableRow9.Weight = 0.347347940103113D;

            this.ph_outdate.Borders = BorderSide.Left | BorderSide.Top | BorderSide.Right;
            this.ph_outdate.Dpi = 100F;
            this.ph_outdate.Font = new Font("맑은 고딕", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.ph_outdate.Name = "ph_outdate";
            this.ph_outdate.Padding = new PaddingInfo(3, 0, 0, 0, 100F);
            this.ph_outdate.StylePriority.UseBorders = false;
            this.ph_outdate.StylePriority.UseFont = false;
            this.ph_outdate.StylePriority.UsePadding = false;
            this.ph_outdate.StylePriority.UseTextAlignment = false;
            this.ph_outdate.Text = "일자 : 2018-04-18";
            this.ph_outdate.TextAlignment = TextAlignment.MiddleLeft;
            this.ph_outdate.Weight = 1.7602740430198254D;

            this.ph_outdate12.Borders = BorderSide.None;
            this.ph_outdate12.Dpi = 100F;
            this.ph_outdate12.Font = new Font("굴림체", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.ph_outdate12.Name = "ph_outdate12";
            this.ph_outdate12.Padding = new PaddingInfo(3, 0, 0, 0, 100F);
            this.ph_outdate12.StylePriority.UseBorders = false;
            this.ph_outdate12.StylePriority.UseFont = false;
            this.ph_outdate12.StylePriority.UsePadding = false;
            this.ph_outdate12.StylePriority.UseTextAlignment = false;
            this.ph_outdate12.TextAlignment = TextAlignment.MiddleLeft;
            this.ph_outdate12.Weight = 0.7602736824526097D;

            this.xrTableCell92.Dpi = 100F;
            this.xrTableCell92.Name = "xrTableCell92";
            this.xrTableCell92.Weight = 0.6335615571836879D;

            this.xrTableCell102.Dpi = 100F;
            this.xrTableCell102.Name = "xrTableCell102";
            this.xrTableCell102.Weight = 0.38013694037508583D;

            this.xrTableCell93.Dpi = 100F;
            this.xrTableCell93.Name = "xrTableCell93";
            this.xrTableCell93.Weight = 0.506848811960181D;

            this.xrTableCell94.Dpi = 100F;
            this.xrTableCell94.Name = "xrTableCell94";
            this.xrTableCell94.Weight = 0.6969176871710926D;

            this.xrTableCell95.Dpi = 100F;
            this.xrTableCell95.Name = "xrTableCell95";
            this.xrTableCell95.Weight = 1.013698465864347D;

            this.xrTableCell96.Borders = BorderSide.Right;
            this.xrTableCell96.Dpi = 100F;
            this.xrTableCell96.Name = "xrTableCell96";
            this.xrTableCell96.StylePriority.UseBorders = false;
            this.xrTableCell96.Weight = 0.7602738894343214D;

            this.xrTableCell97.Dpi = 100F;
            this.xrTableCell97.Name = "xrTableCell97";
            this.xrTableCell97.Weight = 0.7602738184531899D;

            this.xrTableCell98.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell98.Dpi = 100F;
            this.xrTableCell98.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell98.Name = "xrTableCell98";
            this.xrTableCell98.StylePriority.UseBorders = false;
            this.xrTableCell98.StylePriority.UseFont = false;
            this.xrTableCell98.StylePriority.UseTextAlignment = false;
            this.xrTableCell98.Text = "팩스";
            this.xrTableCell98.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell98.Weight = 0.950342265032664D;

            this.ph_const_faxno.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_const_faxno.CanGrow = false;
            this.ph_const_faxno.Dpi = 100F;
            this.ph_const_faxno.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_const_faxno.Name = "ph_const_faxno";
            this.ph_const_faxno.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_const_faxno.StylePriority.UseBorders = false;
            this.ph_const_faxno.StylePriority.UseFont = false;
            this.ph_const_faxno.StylePriority.UsePadding = false;
            this.ph_const_faxno.StylePriority.UseTextAlignment = false;
            this.ph_const_faxno.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_const_faxno.Weight = 1.0273988390529953D;

            this.xrTableRow8.Cells.AddRange(new XRTableCell[] { this.xrTableCell78, this.xrTableCell79, this.ph_comp_sn, this.xrTableCell84, this.xrTableCell85, this.ph_comp_sn2 });
            this.xrTableRow8.Dpi = 100F;
            this.xrTableRow8.Name = "xrTableRow8";
            this.xrTableRow8.Weight = 0.38184089887323114D;

            this.xrTableCell78.Borders = BorderSide.Left | BorderSide.Top | BorderSide.Right;
            this.xrTableCell78.CanGrow = false;
            this.xrTableCell78.Dpi = 100F;
            this.xrTableCell78.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell78.Name = "xrTableCell78";
            this.xrTableCell78.RowSpan = 5;
            this.xrTableCell78.StylePriority.UseBorders = false;
            this.xrTableCell78.StylePriority.UseFont = false;
            this.xrTableCell78.StylePriority.UseTextAlignment = false;
            this.xrTableCell78.Text = "공급자";
            this.xrTableCell78.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell78.Weight = 1D;

            this.xrTableCell79.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell79.CanGrow = false;
            this.xrTableCell79.Dpi = 100F;
            this.xrTableCell79.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell79.Name = "xrTableCell79";
            this.xrTableCell79.StylePriority.UseBorders = false;
            this.xrTableCell79.StylePriority.UseFont = false;
            this.xrTableCell79.StylePriority.UseTextAlignment = false;
            this.xrTableCell79.Text = "등록번호";
            this.xrTableCell79.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell79.Weight = 0.7602739517182059D;

            this.ph_comp_sn.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_comp_sn.CanGrow = false;
            this.ph_comp_sn.Dpi = 100F;
            this.ph_comp_sn.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_comp_sn.Name = "ph_comp_sn";
            this.ph_comp_sn.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_comp_sn.StylePriority.UseBorders = false;
            this.ph_comp_sn.StylePriority.UseFont = false;
            this.ph_comp_sn.StylePriority.UsePadding = false;
            this.ph_comp_sn.StylePriority.UseTextAlignment = false;
            this.ph_comp_sn.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_comp_sn.Weight = 2.9777383837490015D;

            this.xrTableCell84.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell84.CanGrow = false;
            this.xrTableCell84.Dpi = 100F;
            this.xrTableCell84.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell84.Name = "xrTableCell84";
            this.xrTableCell84.RowSpan = 5;
            this.xrTableCell84.StylePriority.UseBorders = false;
            this.xrTableCell84.StylePriority.UseFont = false;
            this.xrTableCell84.StylePriority.UseTextAlignment = false;
            this.xrTableCell84.Text = "공급받는자";
            this.xrTableCell84.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell84.Weight = 1.0136984658643473D;

            this.xrTableCell85.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell85.CanGrow = false;
            this.xrTableCell85.Dpi = 100F;
            this.xrTableCell85.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell85.Name = "xrTableCell85";
            this.xrTableCell85.StylePriority.UseBorders = false;
            this.xrTableCell85.StylePriority.UseFont = false;
            this.xrTableCell85.StylePriority.UseTextAlignment = false;
            this.xrTableCell85.Text = "등록번호";
            this.xrTableCell85.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell85.Weight = 0.7602738894343215D;

            this.ph_comp_sn2.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_comp_sn2.CanGrow = false;
            this.ph_comp_sn2.Dpi = 100F;
            this.ph_comp_sn2.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_comp_sn2.Name = "ph_comp_sn2";
            this.ph_comp_sn2.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_comp_sn2.StylePriority.UseBorders = false;
            this.ph_comp_sn2.StylePriority.UseFont = false;
            this.ph_comp_sn2.StylePriority.UsePadding = false;
            this.ph_comp_sn2.StylePriority.UseTextAlignment = false;
            this.ph_comp_sn2.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_comp_sn2.Weight = 2.738015309234124D;

            this.xrTableRow7.Cells.AddRange(new XRTableCell[] { this.xrTableCell67, this.xrTableCell68, this.ph_comp_name, this.xrTableCell104, this.ph_ceo_name, this.xrTableCell73, this.xrTableCell74, this.ph_comp_name2, this.xrTableCell76, this.ph_ceo_name2 });
            this.xrTableRow7.Dpi = 100F;
            this.xrTableRow7.Name = "xrTableRow7";
            this.xrTableRow7.Weight = 0.445481032505491D;

            this.xrTableCell67.CanGrow = false;
            this.xrTableCell67.Dpi = 100F;
            this.xrTableCell67.Name = "xrTableCell67";
            this.xrTableCell67.Weight = 1D;

            this.xrTableCell68.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell68.CanGrow = false;
            this.xrTableCell68.Dpi = 100F;
            this.xrTableCell68.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell68.Name = "xrTableCell68";
            this.xrTableCell68.StylePriority.UseBorders = false;
            this.xrTableCell68.StylePriority.UseFont = false;
            this.xrTableCell68.StylePriority.UseTextAlignment = false;
            this.xrTableCell68.Text = "상호";
            this.xrTableCell68.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell68.Weight = 0.7602735650229311D;

            this.ph_comp_name.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_comp_name.CanGrow = false;
            this.ph_comp_name.Dpi = 100F;
            this.ph_comp_name.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_comp_name.Name = "ph_comp_name";
            this.ph_comp_name.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_comp_name.StylePriority.UseBorders = false;
            this.ph_comp_name.StylePriority.UseFont = false;
            this.ph_comp_name.StylePriority.UsePadding = false;
            this.ph_comp_name.StylePriority.UseTextAlignment = false;
            this.ph_comp_name.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_comp_name.Weight = 1.3938353792748266D;

            this.xrTableCell104.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell104.CanGrow = false;
            this.xrTableCell104.Dpi = 100F;
            this.xrTableCell104.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell104.Name = "xrTableCell104";
            this.xrTableCell104.StylePriority.UseBorders = false;
            this.xrTableCell104.StylePriority.UseFont = false;
            this.xrTableCell104.StylePriority.UseTextAlignment = false;
            this.xrTableCell104.Text = "성명";
            this.xrTableCell104.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell104.Weight = 0.3801369403750859D;

            this.ph_ceo_name.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_ceo_name.CanGrow = false;
            this.ph_ceo_name.Dpi = 100F;
            this.ph_ceo_name.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_ceo_name.Name = "ph_ceo_name";
            this.ph_ceo_name.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_ceo_name.StylePriority.UseBorders = false;
            this.ph_ceo_name.StylePriority.UseFont = false;
            this.ph_ceo_name.StylePriority.UsePadding = false;
            this.ph_ceo_name.StylePriority.UseTextAlignment = false;
            this.ph_ceo_name.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_ceo_name.Weight = 1.2037676108801878D;

            this.xrTableCell73.CanGrow = false;
            this.xrTableCell73.Dpi = 100F;
            this.xrTableCell73.Name = "xrTableCell73";
            this.xrTableCell73.Text = "xrTableCell73";
            this.xrTableCell73.Weight = 1.0136980791690724D;

            this.xrTableCell74.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell74.CanGrow = false;
            this.xrTableCell74.Dpi = 100F;
            this.xrTableCell74.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell74.Name = "xrTableCell74";
            this.xrTableCell74.StylePriority.UseBorders = false;
            this.xrTableCell74.StylePriority.UseFont = false;
            this.xrTableCell74.StylePriority.UseTextAlignment = false;
            this.xrTableCell74.Text = "상호";
            this.xrTableCell74.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell74.Weight = 0.7602738894343214D;

            this.ph_comp_name2.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_comp_name2.CanGrow = false;
            this.ph_comp_name2.Dpi = 100F;
            this.ph_comp_name2.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_comp_name2.Name = "ph_comp_name2";
            this.ph_comp_name2.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_comp_name2.StylePriority.UseBorders = false;
            this.ph_comp_name2.StylePriority.UseFont = false;
            this.ph_comp_name2.StylePriority.UsePadding = false;
            this.ph_comp_name2.StylePriority.UseTextAlignment = false;
            this.ph_comp_name2.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_comp_name2.Weight = 1.2354449718719693D;

            this.xrTableCell76.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell76.CanGrow = false;
            this.xrTableCell76.Dpi = 100F;
            this.xrTableCell76.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell76.Name = "xrTableCell76";
            this.xrTableCell76.StylePriority.UseBorders = false;
            this.xrTableCell76.StylePriority.UseFont = false;
            this.xrTableCell76.StylePriority.UseTextAlignment = false;
            this.xrTableCell76.Text = "성명";
            this.xrTableCell76.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell76.Weight = 0.47517115995079434D;

            this.ph_ceo_name2.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_ceo_name2.CanGrow = false;
            this.ph_ceo_name2.Dpi = 100F;
            this.ph_ceo_name2.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_ceo_name2.Name = "ph_ceo_name2";
            this.ph_ceo_name2.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_ceo_name2.StylePriority.UseBorders = false;
            this.ph_ceo_name2.StylePriority.UseFont = false;
            this.ph_ceo_name2.StylePriority.UsePadding = false;
            this.ph_ceo_name2.StylePriority.UseTextAlignment = false;
            this.ph_ceo_name2.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_ceo_name2.Weight = 1.0273984040208115D;

            this.xrTableRow6.Cells.AddRange(new XRTableCell[] { this.xrTableCell56, this.xrTableCell57, this.ph_addr, this.xrTableCell62, this.xrTableCell63, this.ph_addr2 });
            this.xrTableRow6.Dpi = 100F;
            this.xrTableRow6.Name = "xrTableRow6";
            this.xrTableRow6.Weight = 0.4454810318647914D;

            this.xrTableCell56.CanGrow = false;
            this.xrTableCell56.Dpi = 100F;
            this.xrTableCell56.Name = "xrTableCell56";
            this.xrTableCell56.Weight = 1D;

            this.xrTableCell57.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell57.CanGrow = false;
            this.xrTableCell57.Dpi = 100F;
            this.xrTableCell57.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell57.Name = "xrTableCell57";
            this.xrTableCell57.StylePriority.UseBorders = false;
            this.xrTableCell57.StylePriority.UseFont = false;
            this.xrTableCell57.StylePriority.UseTextAlignment = false;
            this.xrTableCell57.Text = "주소";
            this.xrTableCell57.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell57.Weight = 0.7602739517182059D;

            this.ph_addr.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_addr.CanGrow = false;
            this.ph_addr.Dpi = 100F;
            this.ph_addr.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_addr.Name = "ph_addr";
            this.ph_addr.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_addr.StylePriority.UseBorders = false;
            this.ph_addr.StylePriority.UseFont = false;
            this.ph_addr.StylePriority.UsePadding = false;
            this.ph_addr.StylePriority.UseTextAlignment = false;
            this.ph_addr.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_addr.Weight = 2.977739157139551D;

            this.xrTableCell62.CanGrow = false;
            this.xrTableCell62.Dpi = 100F;
            this.xrTableCell62.Name = "xrTableCell62";
            this.xrTableCell62.Text = "xrTableCell62";
            this.xrTableCell62.Weight = 1.0136992392548962D;

            this.xrTableCell63.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell63.CanGrow = false;
            this.xrTableCell63.Dpi = 100F;
            this.xrTableCell63.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell63.Name = "xrTableCell63";
            this.xrTableCell63.StylePriority.UseBorders = false;
            this.xrTableCell63.StylePriority.UseFont = false;
            this.xrTableCell63.StylePriority.UseTextAlignment = false;
            this.xrTableCell63.Text = "주소";
            this.xrTableCell63.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell63.Weight = 0.7602738894343215D;

            this.ph_addr2.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_addr2.CanGrow = false;
            this.ph_addr2.Dpi = 100F;
            this.ph_addr2.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_addr2.Name = "ph_addr2";
            this.ph_addr2.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_addr2.StylePriority.UseBorders = false;
            this.ph_addr2.StylePriority.UseFont = false;
            this.ph_addr2.StylePriority.UsePadding = false;
            this.ph_addr2.StylePriority.UseTextAlignment = false;
            this.ph_addr2.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_addr2.Weight = 2.7380137624530256D;

            this.xrTableRow4.Cells.AddRange(new XRTableCell[] { this.xrTableCell34, this.xrTableCell35, this.ph_biz_status, this.xrTableCell106, this.ph_biz_item, this.xrTableCell40, this.xrTableCell41, this.ph_biz_status2, this.xrTableCell43, this.ph_biz_item2 });
            this.xrTableRow4.Dpi = 100F;
            this.xrTableRow4.Name = "xrTableRow4";
            this.xrTableRow4.Weight = 0.4454810412231478D;

            this.xrTableCell34.CanGrow = false;
            this.xrTableCell34.Dpi = 100F;
            this.xrTableCell34.Name = "xrTableCell34";
            this.xrTableCell34.Weight = 1D;

            this.xrTableCell35.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell35.CanGrow = false;
            this.xrTableCell35.Dpi = 100F;
            this.xrTableCell35.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell35.Name = "xrTableCell35";
            this.xrTableCell35.StylePriority.UseBorders = false;
            this.xrTableCell35.StylePriority.UseFont = false;
            this.xrTableCell35.StylePriority.UseTextAlignment = false;
            this.xrTableCell35.Text = "업태";
            this.xrTableCell35.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell35.Weight = 0.7602738550443873D;

            this.ph_biz_status.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_biz_status.CanGrow = false;
            this.ph_biz_status.Dpi = 100F;
            this.ph_biz_status.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_biz_status.Name = "ph_biz_status";
            this.ph_biz_status.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_biz_status.StylePriority.UseBorders = false;
            this.ph_biz_status.StylePriority.UseFont = false;
            this.ph_biz_status.StylePriority.UsePadding = false;
            this.ph_biz_status.StylePriority.UseTextAlignment = false;
            this.ph_biz_status.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_biz_status.Weight = 1.393835475948645D;

            this.xrTableCell106.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell106.CanGrow = false;
            this.xrTableCell106.Dpi = 100F;
            this.xrTableCell106.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell106.Name = "xrTableCell106";
            this.xrTableCell106.StylePriority.UseBorders = false;
            this.xrTableCell106.StylePriority.UseFont = false;
            this.xrTableCell106.StylePriority.UseTextAlignment = false;
            this.xrTableCell106.Text = "종목";
            this.xrTableCell106.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell106.Weight = 0.3801369403750858D;

            this.ph_biz_item.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_biz_item.CanGrow = false;
            this.ph_biz_item.Dpi = 100F;
            this.ph_biz_item.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_biz_item.Name = "ph_biz_item";
            this.ph_biz_item.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_biz_item.StylePriority.UseBorders = false;
            this.ph_biz_item.StylePriority.UseFont = false;
            this.ph_biz_item.StylePriority.UsePadding = false;
            this.ph_biz_item.StylePriority.UseTextAlignment = false;
            this.ph_biz_item.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_biz_item.Weight = 1.2037668374896389D;

            this.xrTableCell40.CanGrow = false;
            this.xrTableCell40.Dpi = 100F;
            this.xrTableCell40.Name = "xrTableCell40";
            this.xrTableCell40.Text = "xrTableCell40";
            this.xrTableCell40.Weight = 1.013698465864347D;

            this.xrTableCell41.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell41.CanGrow = false;
            this.xrTableCell41.Dpi = 100F;
            this.xrTableCell41.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell41.Name = "xrTableCell41";
            this.xrTableCell41.StylePriority.UseBorders = false;
            this.xrTableCell41.StylePriority.UseFont = false;
            this.xrTableCell41.StylePriority.UseTextAlignment = false;
            this.xrTableCell41.Text = "업태";
            this.xrTableCell41.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell41.Weight = 0.7602738894343215D;

            this.ph_biz_status2.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_biz_status2.CanGrow = false;
            this.ph_biz_status2.Dpi = 100F;
            this.ph_biz_status2.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_biz_status2.Name = "ph_biz_status2";
            this.ph_biz_status2.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_biz_status2.StylePriority.UseBorders = false;
            this.ph_biz_status2.StylePriority.UseFont = false;
            this.ph_biz_status2.StylePriority.UsePadding = false;
            this.ph_biz_status2.StylePriority.UseTextAlignment = false;
            this.ph_biz_status2.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_biz_status2.Weight = 1.2354449718719693D;

            this.xrTableCell43.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell43.CanGrow = false;
            this.xrTableCell43.Dpi = 100F;
            this.xrTableCell43.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell43.Name = "xrTableCell43";
            this.xrTableCell43.StylePriority.UseBorders = false;
            this.xrTableCell43.StylePriority.UseFont = false;
            this.xrTableCell43.StylePriority.UseTextAlignment = false;
            this.xrTableCell43.Text = "종목";
            this.xrTableCell43.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell43.Weight = 0.4751711599507943D;

            this.ph_biz_item2.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_biz_item2.CanGrow = false;
            this.ph_biz_item2.Dpi = 100F;
            this.ph_biz_item2.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_biz_item2.Name = "ph_biz_item2";
            this.ph_biz_item2.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_biz_item2.StylePriority.UseBorders = false;
            this.ph_biz_item2.StylePriority.UseFont = false;
            this.ph_biz_item2.StylePriority.UsePadding = false;
            this.ph_biz_item2.StylePriority.UseTextAlignment = false;
            this.ph_biz_item2.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_biz_item2.Weight = 1.0273984040208115D;

            this.xrTableRow3.Cells.AddRange(new XRTableCell[] { this.xrTableCell23, this.xrTableCell24, this.ph_telno, this.xrTableCell107, this.ph_faxno, this.xrTableCell29, this.xrTableCell30, this.ph_telno2, this.xrTableCell32, this.ph_faxno2 });
            this.xrTableRow3.Dpi = 100F;
            this.xrTableRow3.Name = "xrTableRow3";
            this.xrTableRow3.Weight = 0.3818408934751507D;

            this.xrTableCell23.CanGrow = false;
            this.xrTableCell23.Dpi = 100F;
            this.xrTableCell23.Name = "xrTableCell23";
            this.xrTableCell23.Weight = 1D;

            this.xrTableCell24.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell24.CanGrow = false;
            this.xrTableCell24.Dpi = 100F;
            this.xrTableCell24.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell24.Name = "xrTableCell24";
            this.xrTableCell24.StylePriority.UseBorders = false;
            this.xrTableCell24.StylePriority.UseFont = false;
            this.xrTableCell24.StylePriority.UseTextAlignment = false;
            this.xrTableCell24.Text = "전화";
            this.xrTableCell24.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell24.Weight = 0.7602738550443873D;

            this.ph_telno.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_telno.CanGrow = false;
            this.ph_telno.Dpi = 100F;
            this.ph_telno.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_telno.Name = "ph_telno";
            this.ph_telno.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_telno.StylePriority.UseBorders = false;
            this.ph_telno.StylePriority.UseFont = false;
            this.ph_telno.StylePriority.UsePadding = false;
            this.ph_telno.StylePriority.UseTextAlignment = false;
            this.ph_telno.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_telno.Weight = 1.393835475948645D;

            this.xrTableCell107.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell107.CanGrow = false;
            this.xrTableCell107.Dpi = 100F;
            this.xrTableCell107.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell107.Name = "xrTableCell107";
            this.xrTableCell107.StylePriority.UseBorders = false;
            this.xrTableCell107.StylePriority.UseFont = false;
            this.xrTableCell107.StylePriority.UseTextAlignment = false;
            this.xrTableCell107.Text = "팩스";
            this.xrTableCell107.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell107.Weight = 0.3801369403750858D;

            this.ph_faxno.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_faxno.CanGrow = false;
            this.ph_faxno.Dpi = 100F;
            this.ph_faxno.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_faxno.Name = "ph_faxno";
            this.ph_faxno.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_faxno.StylePriority.UseBorders = false;
            this.ph_faxno.StylePriority.UseFont = false;
            this.ph_faxno.StylePriority.UsePadding = false;
            this.ph_faxno.StylePriority.UseTextAlignment = false;
            this.ph_faxno.Text = "000-000-0000";
            this.ph_faxno.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_faxno.Weight = 1.2037664507943642D;

            this.xrTableCell29.CanGrow = false;
            this.xrTableCell29.Dpi = 100F;
            this.xrTableCell29.Name = "xrTableCell29";
            this.xrTableCell29.Text = "xrTableCell29";
            this.xrTableCell29.Weight = 1.0137000126454454D;

            this.xrTableCell30.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell30.CanGrow = false;
            this.xrTableCell30.Dpi = 100F;
            this.xrTableCell30.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell30.Name = "xrTableCell30";
            this.xrTableCell30.StylePriority.UseBorders = false;
            this.xrTableCell30.StylePriority.UseFont = false;
            this.xrTableCell30.StylePriority.UseTextAlignment = false;
            this.xrTableCell30.Text = "전화";
            this.xrTableCell30.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell30.Weight = 0.7602738894343214D;

            this.ph_telno2.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_telno2.CanGrow = false;
            this.ph_telno2.Dpi = 100F;
            this.ph_telno2.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_telno2.Name = "ph_telno2";
            this.ph_telno2.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_telno2.StylePriority.UseBorders = false;
            this.ph_telno2.StylePriority.UseFont = false;
            this.ph_telno2.StylePriority.UsePadding = false;
            this.ph_telno2.StylePriority.UseTextAlignment = false;
            this.ph_telno2.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_telno2.Weight = 1.235443425090871D;

            this.xrTableCell32.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell32.CanGrow = false;
            this.xrTableCell32.Dpi = 100F;
            this.xrTableCell32.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell32.Name = "xrTableCell32";
            this.xrTableCell32.StylePriority.UseBorders = false;
            this.xrTableCell32.StylePriority.UseFont = false;
            this.xrTableCell32.StylePriority.UseTextAlignment = false;
            this.xrTableCell32.Text = "팩스";
            this.xrTableCell32.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell32.Weight = 0.47517115995079395D;

            this.ph_faxno2.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_faxno2.CanGrow = false;
            this.ph_faxno2.Dpi = 100F;
            this.ph_faxno2.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_faxno2.Name = "ph_faxno2";
            this.ph_faxno2.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_faxno2.StylePriority.UseBorders = false;
            this.ph_faxno2.StylePriority.UseFont = false;
            this.ph_faxno2.StylePriority.UsePadding = false;
            this.ph_faxno2.StylePriority.UseTextAlignment = false;
            this.ph_faxno2.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_faxno2.Weight = 1.027398790716086D;

            this.xrTableRow2.Cells.AddRange(new XRTableCell[] { this.xrTableCell12, this.xrTableCell13, this.xrTableCell15, this.xrTableCell17, this.xrTableCell6, this.xrTableCell18, this.xrTableCell19, this.xrTableCell20, this.xrTableCell21, this.xrTableCell22 });
            this.xrTableRow2.Dpi = 100F;
            this.xrTableRow2.Name = "xrTableRow2";
            this.xrTableRow2.Weight = 0.44548092355709434D;

            this.xrTableCell12.Borders = BorderSide.All;
            this.xrTableCell12.CanGrow = false;
            this.xrTableCell12.Dpi = 100F;
            this.xrTableCell12.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell12.Name = "xrTableCell12";
            this.xrTableCell12.StylePriority.UseBorders = false;
            this.xrTableCell12.StylePriority.UseFont = false;
            this.xrTableCell12.StylePriority.UseTextAlignment = false;
            this.xrTableCell12.Text = "번호";
            this.xrTableCell12.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell12.Weight = 0.5248288949181301D;

            this.xrTableCell13.Borders = BorderSide.Top | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell13.CanGrow = false;
            this.xrTableCell13.Dpi = 100F;
            this.xrTableCell13.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell13.Name = "xrTableCell13";
            this.xrTableCell13.StylePriority.UseBorders = false;
            this.xrTableCell13.StylePriority.UseFont = false;
            this.xrTableCell13.StylePriority.UseTextAlignment = false;
            this.xrTableCell13.Text = "상품명";
            this.xrTableCell13.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell13.Weight = 1.65258185347244D;

            this.xrTableCell15.Borders = BorderSide.Top | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell15.CanGrow = false;
            this.xrTableCell15.Dpi = 100F;
            this.xrTableCell15.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell15.Name = "xrTableCell15";
            this.xrTableCell15.StylePriority.UseBorders = false;
            this.xrTableCell15.StylePriority.UseFont = false;
            this.xrTableCell15.StylePriority.UseTextAlignment = false;
            this.xrTableCell15.Text = "규격";
            this.xrTableCell15.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell15.Weight = 0.9766984859286437D;

            this.xrTableCell17.Borders = BorderSide.Top | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell17.CanGrow = false;
            this.xrTableCell17.Dpi = 100F;
            this.xrTableCell17.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell17.Name = "xrTableCell17";
            this.xrTableCell17.StylePriority.UseBorders = false;
            this.xrTableCell17.StylePriority.UseFont = false;
            this.xrTableCell17.StylePriority.UseTextAlignment = false;
            this.xrTableCell17.Text = "임의규격";
            this.xrTableCell17.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell17.Weight = 0.886986182857667D;

            this.xrTableCell6.Borders = BorderSide.Top | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell6.Dpi = 100F;
            this.xrTableCell6.Font = new Font("맑은 고딕", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell6.Name = "xrTableCell6";
            this.xrTableCell6.StylePriority.UseBorders = false;
            this.xrTableCell6.StylePriority.UseFont = false;
            this.xrTableCell6.StylePriority.UseTextAlignment = false;
            this.xrTableCell6.Text = "무게";
            this.xrTableCell6.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell6.Weight = 0.6969180809949601D;

            this.xrTableCell18.Borders = BorderSide.Top | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell18.CanGrow = false;
            this.xrTableCell18.Dpi = 100F;
            this.xrTableCell18.Font = new Font("맑은 고딕", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell18.Name = "xrTableCell18";
            this.xrTableCell18.StylePriority.UseBorders = false;
            this.xrTableCell18.StylePriority.UseFont = false;
            this.xrTableCell18.StylePriority.UseTextAlignment = false;
            this.xrTableCell18.Text = "수량";
            this.xrTableCell18.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell18.Weight = 0.6441202549832522D;

            this.xrTableCell19.Borders = BorderSide.Top | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell19.CanGrow = false;
            this.xrTableCell19.Dpi = 100F;
            this.xrTableCell19.Font = new Font("맑은 고딕", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell19.Multiline = true;
            this.xrTableCell19.Name = "xrTableCell19";
            this.xrTableCell19.StylePriority.UseBorders = false;
            this.xrTableCell19.StylePriority.UseFont = false;
            this.xrTableCell19.StylePriority.UseTextAlignment = false;
            this.xrTableCell19.Text = "단가";
            this.xrTableCell19.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell19.Weight = 0.8869861486757534D;

            this.xrTableCell20.Borders = BorderSide.Top | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell20.CanGrow = false;
            this.xrTableCell20.Dpi = 100F;
            this.xrTableCell20.Font = new Font("맑은 고딕", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell20.Multiline = true;
            this.xrTableCell20.Name = "xrTableCell20";
            this.xrTableCell20.StylePriority.UseBorders = false;
            this.xrTableCell20.StylePriority.UseFont = false;
            this.xrTableCell20.StylePriority.UseTextAlignment = false;
            this.xrTableCell20.Text = "공급가액";
            this.xrTableCell20.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell20.Weight = 1.0136984819467814D;

            this.xrTableCell21.Borders = BorderSide.Top | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell21.CanGrow = false;
            this.xrTableCell21.Dpi = 100F;
            this.xrTableCell21.Font = new Font("맑은 고딕", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell21.Name = "xrTableCell21";
            this.xrTableCell21.StylePriority.UseBorders = false;
            this.xrTableCell21.StylePriority.UseFont = false;
            this.xrTableCell21.StylePriority.UseTextAlignment = false;
            this.xrTableCell21.Text = "창고";
            this.xrTableCell21.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell21.Weight = 1.0770546209479146D;

            this.xrTableCell22.Borders = BorderSide.Top | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell22.CanGrow = false;
            this.xrTableCell22.Dpi = 100F;
            this.xrTableCell22.Font = new Font("맑은 고딕", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell22.Name = "xrTableCell22";
            this.xrTableCell22.StylePriority.UseBorders = false;
            this.xrTableCell22.StylePriority.UseFont = false;
            this.xrTableCell22.StylePriority.UseTextAlignment = false;
            this.xrTableCell22.Text = "원산지";
            this.xrTableCell22.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell22.Weight = 0.8901269952744583D;

            this.PageFooter.Controls.AddRange(new XRControl[] { this.xrTable4 });
            this.PageFooter.Dpi = 100F;
            this.PageFooter.HeightF = 191F;
            this.PageFooter.Name = "PageFooter";
            this.PageFooter.PrintOn = PrintOnPages.NotWithReportFooter;

            this.xrTable4.Dpi = 100F;
            this.xrTable4.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTable4.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrTable4.Name = "xrTable4";
            this.xrTable4.Rows.AddRange(new XRTableRow[] { this.xrTableRow10, this.xrTableRow15, this.xrTableRow11, this.xrTableRow16 });
            this.xrTable4.SizeF = new SizeF(730.0002F, 191F);
            this.xrTable4.StylePriority.UseFont = false;
            this.xrTable4.StylePriority.UseTextAlignment = false;
            this.xrTable4.TextAlignment = TextAlignment.MiddleLeft;

            this.xrTableRow10.Cells.AddRange(new XRTableCell[] { this.pf_BankAccount });
            this.xrTableRow10.Dpi = 100F;
            this.xrTableRow10.Name = "xrTableRow10";
            this.xrTableRow10.Weight = 0.362937957901429D;

            this.pf_BankAccount.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.pf_BankAccount.CanGrow = false;
            this.pf_BankAccount.Dpi = 100F;
            this.pf_BankAccount.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.pf_BankAccount.Name = "pf_BankAccount";
            this.pf_BankAccount.StylePriority.UseBorders = false;
            this.pf_BankAccount.StylePriority.UseFont = false;
            this.pf_BankAccount.StylePriority.UseTextAlignment = false;
            this.pf_BankAccount.TextAlignment = TextAlignment.MiddleCenter;
            this.pf_BankAccount.Weight = 1.9777407173903854D;

            this.xrTableRow15.Cells.AddRange(new XRTableCell[] { this.pf_bigo });
            this.xrTableRow15.Dpi = 100F;
            this.xrTableRow15.Name = "xrTableRow15";
            this.xrTableRow15.Weight = 1.088813937174449D;

            this.pf_bigo.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.pf_bigo.Dpi = 100F;
            this.pf_bigo.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.pf_bigo.Multiline = true;
            this.pf_bigo.Name = "pf_bigo";
            this.pf_bigo.Padding = new PaddingInfo(5, 0, 0, 0, 100F);
            this.pf_bigo.StylePriority.UseBorders = false;
            this.pf_bigo.StylePriority.UseFont = false;
            this.pf_bigo.StylePriority.UsePadding = false;
            this.pf_bigo.StylePriority.UseTextAlignment = false;
            this.pf_bigo.TextAlignment = TextAlignment.MiddleCenter;
            this.pf_bigo.Weight = 1.9777407173903854D;

            this.xrTableRow11.Cells.AddRange(new XRTableCell[] { this.xrTableCell26, this.pf_BeforeRecvbl, this.xrTableCell28, this.pf_amount, this.xrTableCell33, this.pf_total, this.xrTableCell37, this.pf_Recvbl });
            this.xrTableRow11.Dpi = 100F;
            this.xrTableRow11.Name = "xrTableRow11";
            this.xrTableRow11.Weight = 0.4234275988253891D;

            this.xrTableCell26.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell26.Dpi = 100F;
            this.xrTableCell26.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell26.Name = "xrTableCell26";
            this.xrTableCell26.StylePriority.UseBorders = false;
            this.xrTableCell26.StylePriority.UseFont = false;
            this.xrTableCell26.StylePriority.UseTextAlignment = false;
            this.xrTableCell26.Text = "전일잔액";
            this.xrTableCell26.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell26.Weight = 0.24721758967379817D;

            this.pf_BeforeRecvbl.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.pf_BeforeRecvbl.CanGrow = false;
            this.pf_BeforeRecvbl.Dpi = 100F;
            this.pf_BeforeRecvbl.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.pf_BeforeRecvbl.Name = "pf_BeforeRecvbl";
            this.pf_BeforeRecvbl.StylePriority.UseBorders = false;
            this.pf_BeforeRecvbl.StylePriority.UseFont = false;
            this.pf_BeforeRecvbl.StylePriority.UseTextAlignment = false;
            this.pf_BeforeRecvbl.TextAlignment = TextAlignment.MiddleCenter;
            this.pf_BeforeRecvbl.Weight = 0.24721758967379817D;

            this.xrTableCell28.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell28.Dpi = 100F;
            this.xrTableCell28.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell28.Name = "xrTableCell28";
            this.xrTableCell28.StylePriority.UseBorders = false;
            this.xrTableCell28.StylePriority.UseFont = false;
            this.xrTableCell28.StylePriority.UseTextAlignment = false;
            this.xrTableCell28.Text = "공급가액";
            this.xrTableCell28.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell28.Weight = 0.24721758967379817D;

            this.pf_amount.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.pf_amount.CanGrow = false;
            this.pf_amount.Dpi = 100F;
            this.pf_amount.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.pf_amount.Name = "pf_amount";
            this.pf_amount.StylePriority.UseBorders = false;
            this.pf_amount.StylePriority.UseFont = false;
            this.pf_amount.StylePriority.UseTextAlignment = false;
            this.pf_amount.TextAlignment = TextAlignment.MiddleCenter;
            this.pf_amount.Weight = 0.24721758967379817D;

            this.xrTableCell33.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell33.Dpi = 100F;
            this.xrTableCell33.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell33.Name = "xrTableCell33";
            this.xrTableCell33.StylePriority.UseBorders = false;
            this.xrTableCell33.StylePriority.UseFont = false;
            this.xrTableCell33.StylePriority.UseTextAlignment = false;
            this.xrTableCell33.Text = "결재금액";
            this.xrTableCell33.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell33.Weight = 0.24721758967379817D;

            this.pf_total.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.pf_total.CanGrow = false;
            this.pf_total.Dpi = 100F;
            this.pf_total.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.pf_total.Name = "pf_total";
            this.pf_total.StylePriority.UseBorders = false;
            this.pf_total.StylePriority.UseFont = false;
            this.pf_total.StylePriority.UseTextAlignment = false;
            this.pf_total.TextAlignment = TextAlignment.MiddleCenter;
            this.pf_total.Weight = 0.24721758967379817D;

            this.xrTableCell37.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell37.Dpi = 100F;
            this.xrTableCell37.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell37.Name = "xrTableCell37";
            this.xrTableCell37.StylePriority.UseBorders = false;
            this.xrTableCell37.StylePriority.UseFont = false;
            this.xrTableCell37.StylePriority.UseTextAlignment = false;
            this.xrTableCell37.Text = "금일잔액";
            this.xrTableCell37.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell37.Weight = 0.24721758967379817D;

            this.pf_Recvbl.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.pf_Recvbl.CanGrow = false;
            this.pf_Recvbl.Dpi = 100F;
            this.pf_Recvbl.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.pf_Recvbl.Name = "pf_Recvbl";
            this.pf_Recvbl.StylePriority.UseBorders = false;
            this.pf_Recvbl.StylePriority.UseFont = false;
            this.pf_Recvbl.StylePriority.UseTextAlignment = false;
            this.pf_Recvbl.TextAlignment = TextAlignment.MiddleCenter;
            this.pf_Recvbl.Weight = 0.24721758967379817D;

            this.xrTableRow16.Cells.AddRange(new XRTableCell[] { this.pf_notice });
            this.xrTableRow16.Dpi = 100F;
            this.xrTableRow16.Name = "xrTableRow16";
            this.xrTableRow16.Weight = 0.4355255308923715D;

            this.pf_notice.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.pf_notice.Dpi = 100F;
            this.pf_notice.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.pf_notice.Name = "pf_notice";
            this.pf_notice.StylePriority.UseBorders = false;
            this.pf_notice.StylePriority.UseFont = false;
            this.pf_notice.StylePriority.UseTextAlignment = false;
            this.pf_notice.TextAlignment = TextAlignment.MiddleCenter;
            this.pf_notice.Weight = 1.9777407173903856D;

            this.ReportFooter.Controls.AddRange(new XRControl[] { this.xrTable3 });
            this.ReportFooter.Dpi = 100F;
            this.ReportFooter.HeightF = 191.21F;
            this.ReportFooter.Name = "ReportFooter";

            this.xrTable3.Dpi = 100F;
            this.xrTable3.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTable3.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrTable3.Name = "xrTable3";
            this.xrTable3.Rows.AddRange(new XRTableRow[] { this.xrTableRow12, this.xrTableRow13, this.xrTableRow14, this.xrTableRow17 });
            this.xrTable3.SizeF = new SizeF(730.0002F, 191.21F);
            this.xrTable3.StylePriority.UseFont = false;
            this.xrTable3.StylePriority.UseTextAlignment = false;
            this.xrTable3.TextAlignment = TextAlignment.MiddleLeft;

            this.xrTableRow12.Cells.AddRange(new XRTableCell[] { this.rf_BankAccount });
            this.xrTableRow12.Dpi = 100F;
            this.xrTableRow12.Name = "xrTableRow12";
            this.xrTableRow12.Weight = 0.36547851740168147D;

            this.rf_BankAccount.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.rf_BankAccount.Dpi = 100F;
            this.rf_BankAccount.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.rf_BankAccount.Name = "rf_BankAccount";
            this.rf_BankAccount.StylePriority.UseBorders = false;
            this.rf_BankAccount.StylePriority.UseFont = false;
            this.rf_BankAccount.StylePriority.UseTextAlignment = false;
            this.rf_BankAccount.TextAlignment = TextAlignment.MiddleCenter;
            this.rf_BankAccount.Weight = 1.9777407173903854D;

            this.xrTableRow13.Cells.AddRange(new XRTableCell[] { this.rf_bigo });
            this.xrTableRow13.Dpi = 100F;
            this.xrTableRow13.Name = "xrTableRow13";
            this.xrTableRow13.Weight = 1.088813990036698D;

            this.rf_bigo.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.rf_bigo.CanGrow = false;
            this.rf_bigo.Dpi = 100F;
            this.rf_bigo.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.rf_bigo.Name = "rf_bigo";
            this.rf_bigo.StylePriority.UseBorders = false;
            this.rf_bigo.StylePriority.UseFont = false;
            this.rf_bigo.StylePriority.UseTextAlignment = false;
            this.rf_bigo.TextAlignment = TextAlignment.MiddleCenter;
            this.rf_bigo.Weight = 1.9777407173903854D;

            this.xrTableRow14.Cells.AddRange(new XRTableCell[] { this.xrTableCell16, this.rf_BeforeRecvbl, this.xrTableCell14, this.rf_amount, this.xrTableCell10, this.rf_total, this.xrTableCell9, this.rf_Recvbl });
            this.xrTableRow14.Dpi = 100F;
            this.xrTableRow14.Name = "xrTableRow14";
            this.xrTableRow14.Weight = 0.42342762824598734D;

            this.xrTableCell16.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell16.Dpi = 100F;
            this.xrTableCell16.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell16.Name = "xrTableCell16";
            this.xrTableCell16.StylePriority.UseBorders = false;
            this.xrTableCell16.StylePriority.UseFont = false;
            this.xrTableCell16.StylePriority.UseTextAlignment = false;
            this.xrTableCell16.Text = "전일잔액";
            this.xrTableCell16.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell16.Weight = 0.24721758967379817D;

            this.rf_BeforeRecvbl.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.rf_BeforeRecvbl.CanGrow = false;
            this.rf_BeforeRecvbl.Dpi = 100F;
            this.rf_BeforeRecvbl.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.rf_BeforeRecvbl.Name = "rf_BeforeRecvbl";
            this.rf_BeforeRecvbl.StylePriority.UseBorders = false;
            this.rf_BeforeRecvbl.StylePriority.UseFont = false;
            this.rf_BeforeRecvbl.StylePriority.UseTextAlignment = false;
            this.rf_BeforeRecvbl.TextAlignment = TextAlignment.MiddleCenter;
            this.rf_BeforeRecvbl.Weight = 0.24721758967379817D;

            this.xrTableCell14.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell14.Dpi = 100F;
            this.xrTableCell14.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell14.Name = "xrTableCell14";
            this.xrTableCell14.StylePriority.UseBorders = false;
            this.xrTableCell14.StylePriority.UseFont = false;
            this.xrTableCell14.StylePriority.UseTextAlignment = false;
            this.xrTableCell14.Text = "공급가액";
            this.xrTableCell14.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell14.Weight = 0.24721758967379817D;

            this.rf_amount.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.rf_amount.CanGrow = false;
            this.rf_amount.Dpi = 100F;
            this.rf_amount.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.rf_amount.Name = "rf_amount";
            this.rf_amount.StylePriority.UseBorders = false;
            this.rf_amount.StylePriority.UseFont = false;
            this.rf_amount.StylePriority.UseTextAlignment = false;
            this.rf_amount.TextAlignment = TextAlignment.MiddleCenter;
            this.rf_amount.Weight = 0.24721758967379817D;

            this.xrTableCell10.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell10.Dpi = 100F;
            this.xrTableCell10.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell10.Name = "xrTableCell10";
            this.xrTableCell10.StylePriority.UseBorders = false;
            this.xrTableCell10.StylePriority.UseFont = false;
            this.xrTableCell10.StylePriority.UseTextAlignment = false;
            this.xrTableCell10.Text = "결재금액";
            this.xrTableCell10.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell10.Weight = 0.24721758967379817D;

            this.rf_total.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.rf_total.CanGrow = false;
            this.rf_total.Dpi = 100F;
            this.rf_total.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.rf_total.Name = "rf_total";
            this.rf_total.StylePriority.UseBorders = false;
            this.rf_total.StylePriority.UseFont = false;
            this.rf_total.StylePriority.UseTextAlignment = false;
            this.rf_total.TextAlignment = TextAlignment.MiddleCenter;
            this.rf_total.Weight = 0.24721758967379817D;

            this.xrTableCell9.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell9.Dpi = 100F;
            this.xrTableCell9.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell9.Name = "xrTableCell9";
            this.xrTableCell9.StylePriority.UseBorders = false;
            this.xrTableCell9.StylePriority.UseFont = false;
            this.xrTableCell9.StylePriority.UseTextAlignment = false;
            this.xrTableCell9.Text = "금일잔액";
            this.xrTableCell9.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell9.Weight = 0.24721758967379817D;

            this.rf_Recvbl.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.rf_Recvbl.CanGrow = false;
            this.rf_Recvbl.Dpi = 100F;
            this.rf_Recvbl.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.rf_Recvbl.Name = "rf_Recvbl";
            this.rf_Recvbl.StylePriority.UseBorders = false;
            this.rf_Recvbl.StylePriority.UseFont = false;
            this.rf_Recvbl.StylePriority.UseTextAlignment = false;
            this.rf_Recvbl.TextAlignment = TextAlignment.MiddleCenter;
            this.rf_Recvbl.Weight = 0.24721758967379817D;

            this.xrTableRow17.Cells.AddRange(new XRTableCell[] { this.rf_notice });
            this.xrTableRow17.Dpi = 100F;
            this.xrTableRow17.Name = "xrTableRow17";
            this.xrTableRow17.Weight = 0.43552556044043794D;

            this.rf_notice.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.rf_notice.Dpi = 100F;
            this.rf_notice.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.rf_notice.Name = "rf_notice";
            this.rf_notice.StylePriority.UseBorders = false;
            this.rf_notice.StylePriority.UseFont = false;
            this.rf_notice.StylePriority.UseTextAlignment = false;
            this.rf_notice.TextAlignment = TextAlignment.MiddleCenter;
            this.rf_notice.Weight = 1.9777407173903856D;

            this.PicSeal.BackColor = Color.Transparent;
            this.PicSeal.BorderDashStyle = BorderDashStyle.Solid;
            this.PicSeal.Dpi = 100F;
            this.PicSeal.LocationFloat = new DevExpress.Utils.PointFloat(295F, 100F);
            this.PicSeal.Name = "PicSeal";
            this.PicSeal.SizeF = new SizeF(70F, 70F);
            this.PicSeal.Sizing = ImageSizeMode.StretchImage;

            this.Bands.AddRange(new Band[] { this.Detail, this.TopMargin, this.BottomMargin, this.PageHeader, this.PageFooter, this.ReportFooter });
            this.Font = new Font("굴림체", 18F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.Margins = new System.Drawing.Printing.Margins(54, 41, 48, 49);
            this.PageHeight = 1169;
            this.PageWidth = 827;
            this.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Version = "15.2";
            ((System.ComponentModel.ISupportInitialize)(this.xrTable2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #endregion
    }
}

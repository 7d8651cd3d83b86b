/*
 * Builds a DevExpress XtraReport that prints one purchase order, chosen by the integer key passed
 * to the constructor. The constructor first creates every band, table, row and cell in
 * InitializeComponent and wires them together. It then stores the key and calls SetDataTable. If
 * that returns true, it runs ClearData, SetSummary, SetPageHeader, SetDetail and SetPageFooter in
 * that order; otherwise it runs ClearData alone. SetMainTable builds one SQL select over buy_ord_m
 * and its joined employee, constrt, customer and office rows, and keeps the result in m_dtTable.
 * The size label arrays and running totals are instance fields, so every step the constructor
 * calls can reach them.
 */
using System.ComponentModel;
using System.Data;
using System.Text;

using DevExpress.XtraPrinting;

using MjLib;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{    
    public partial class AllalorPurchaseOrderReport_eng : DevExpress.XtraReports.UI.XtraReport
    {
        #region private parameters
        /// <summary>
        /// The size label arrays each hold 18 entries, one per size column of the grid: FREE and
        /// then 100 through 260 in steps of 10. Keep every array at 18 entries and in column order,
        /// because position i fills column i. An empty string leaves that column header blank.
        /// </summary>
        private string[] Apparel = { "FREE", "5XS (100)", "CS  (110)", "3XS (120)", "CM (120~130)", "2XS (130)", "CL  (140)", "S   (150)", "M   (160)", "M   (165)", "L    (170)", "XL  (180)", "2XL (190)", "3XL (200)", "3XL (200~210)", "4XL (210)", "5XL (220)", "" };
        /// <summary>
        /// Shoe sizes run from 230 to 310 in steps of 5. All 18 slots are used, so the last grid
        /// column is labelled 310, not 260.
        /// </summary>
        private string[] ACC = { "FREE", "230", "235", "240", "245", "250", "255", "260", "265", "270", "275", "280", "285", "290", "295", "300", "305", "310" };
        /// <summary>
        /// Belt lengths use only the first 14 columns. The last four stay blank.
        /// </summary>
        private string[] Belt = { "FREE", "160", "170", "180", "200", "220", "240", "250", "260", "270", "280", "300", "320", "340", "", "", "", "" };
        /// <summary>
        /// This array mixes letter sizes, numbered sizes and two age-group entries. The last two
        /// columns stay blank.
        /// </summary>
        private string[] Protector = { "FREE", "2XS", "XS", "S", "M", "L", "XL", "0 (2XS)", "1 (XS)", "2 (S)", "3 (M)", "4 (L)", "5 (XL)", "6 (2XL)", "Senior (성인용)", "Junior (학생용)", "", "" };
        /// <summary>
        /// Only the FREE column is labelled for this group. The other 17 headers print empty.
        /// </summary>
        private string[] Martial = { "FREE", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
        #endregion

        #region public parameters
        /// <summary>
        /// This is the order key. SetMainTable uses it in the where clause on buy_ord_m.midx.
        /// </summary>
        int m_iMidx;        
        #endregion
        #region private parameters
        /// <summary>
        /// Holds the single-order result of SetMainTable, which disposes and replaces it on each
        /// call. It is null before the first load, and again after a load where GetDataTable
        /// returned null.
        /// </summary>
        private DataTable m_dtTable;
        private DataTable m_dtTable_size;
        private DataTable m_dtTable_qty;
        private DataTable m_sizeTable;
        /// <summary>
        /// d_size and d_itmes are used as the names stand. They are kept apart from the per-size
        /// cells below.
        /// </summary>
        private int d_size;
        private int d_itmes;
        /// <summary>
        /// These three arrays are public although they sit in the private region, so code outside
        /// the class can read or replace them. They have no initializer, so each stays null until
        /// something assigns it.
        /// </summary>
        public string[] m_d_pname;
        public string[] m_d_pnorm;
        public string[] m_d_pgroup; 
        #endregion

        /// <summary>
        /// These are running totals, one per size column, from FREE through 260. They match the
        /// d_*_total footer cells, so the column set here must stay in step with the detail grid.
        /// </summary>
        private double m_d_free_Total;
        private double m_d_100_Total;
        private double m_d_110_Total;
        private double m_d_120_Total;
        private double m_d_130_Total;
        private double m_d_140_Total;
        private double m_d_150_Total;
        private double m_d_160_Total;
        private double m_d_170_Total;
        private double m_d_180_Total;
        private double m_d_190_Total;
        private double m_d_200_Total;
        private double m_d_210_Total;
        private double m_d_220_Total;
        private double m_d_230_Total;
        private double m_d_240_Total;
        private double m_d_250_Total;
        private double m_d_260_Total;
        /// <summary>
        /// These are five running quantity sums, numbered like the five norm rows of the grid, and
        /// they start at zero. The amount sums below get no initializer and start at zero because
        /// that is the default for a double field.
        /// </summary>
        private double m_d1_Qty_Sum=0;
        private double m_d2_Qty_Sum=0;
        private double m_d3_Qty_Sum=0;
        private double m_d4_Qty_Sum=0;
        private double m_d5_Qty_Sum=0;
        private double m_d1Sup_Amt_Sum;
        private double m_d2Sup_Amt_Sum;
        private double m_d3Sup_Amt_Sum;
        private double m_d4Sup_Amt_Sum;
        private double m_d5Sup_Amt_Sum;
        /// <summary>
        /// This is the grand amount over the whole order.
        /// </summary>
        private double m_dTot_Amt_Sum;

        private IContainer components;
        /// <summary>
        /// InitializeComponent puts xrTable23, xrTable5, xrTable13 and xrTable6 into ReportHeader
        /// and every other table, label, picture box and page info into Detail. PageHeader,
        /// GroupFooter1 and ReportFooter are added to the report with no controls.
        /// </summary>
        private DetailBand Detail;
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private ReportHeaderBand ReportHeader;
        private XRTable xrTable1;
        private XRTableRow xrTableRow1;
        private XRTableCell xrTableCell1;
        private XRTableCell xrTableCell3;
        private XRPictureBox xrPictureBox1;
        private XRLabel xrLabel2;
        /// <summary>
        /// xrTable17 has one row of eight cells: d_style_no, d_pname, d_color and d_pgroup, then
        /// only the d_free, d_100, d_110 and d_220 quantities. The other size cells of the same
        /// line are in other tables: d_120 to d_210 in xrTable30 and d_230 to d_260 in xrTable11.
        /// Moving one of these tables means moving its partners too.
        /// </summary>
        private XRTable xrTable17;
        private XRTableRow xrTableRow25;
        private XRTableCell d_style_no;
        private XRTableCell d_pname;
        private XRTableCell d_color;
        private XRTableCell d_pgroup;
        private XRTableCell d_free;
        private XRTableCell d_100;
        private XRTableCell d_110;
        private XRTableCell d_220;
        private ReportFooterBand ReportFooter;
        private GroupFooterBand GroupFooter1;
        private XRTable xrTable29;
        private XRTableRow xrTableRow37;
        private XRTableCell xrTableCell118;
        /// <summary>
        /// The total cells are split the same way. xrTable29 holds d_pnorm_total, d_free_total
        /// through d_210_total, and then d_230_total. d_220_total and d_240_total to d_260_total
        /// sit in xrTableRow4, next to the invoice cells.
        /// </summary>
        private XRTableCell d_pnorm_total;
        private XRTableCell d_free_total;
        private XRTableCell d_100_total;
        private XRTableCell d_110_total;
        private XRTableCell d_120_total;
        private XRTableCell d_130_total;
        private XRTableCell d_140_total;
        private XRTableCell d_150_total;
        private XRTableCell d_160_total;
        private XRTableCell d_170_total;
        private XRTableCell d_180_total;
        private XRTableCell d_190_total;
        private XRTableCell d_200_total;
        private XRTableCell d_210_total;
        private XRTableCell d_230_total;
        /// <summary>
        /// xrTable30's single row holds xrTableCell128 and rh_TotalSum followed by the ten detail
        /// cells d_120 to d_210, so one table mixes a grand total with per-size quantities.
        /// </summary>
        private XRTable xrTable30;
        private XRTableRow xrTableRow38;
        private XRTableCell xrTableCell128;
        private XRTableCell rh_TotalSum;
        private XRTableCell d_120;
        private XRTableCell d_130;
        private XRTableCell d_140;
        private XRTableCell d_150;
        private XRTableCell d_160;
        private XRTableCell d_170;
        private XRTableCell d_180;
        private XRTableCell d_190;
        private XRTableCell d_200;
        private XRTableCell d_210;
        private XRPageInfo xrPageInfo1;
        /// <summary>
        /// xrTable23 is the only five-row table in ReportHeader. Each row has four cells, and the
        /// third one is the rh_*_allalor cell whose name matches a supplier-term column selected in
        /// SetMainTable.
        /// </summary>
        private XRTable xrTable23;
        private XRTableRow xrTableRow35;
        private XRTableCell xrTableCell14;
        private XRTableCell xrTableCell18;
        private XRTableCell rh_packaging_allalor;
        private XRTableCell xrTableCell42;
        private XRTableRow xrTableRow39;
        private XRTableCell xrTableCell16;
        private XRTableCell xrTableCell33;
        private XRTableCell rh_period_allalor;
        private XRTableCell xrTableCell83;
        private XRTableRow xrTableRow40;
        private XRTableCell xrTableCell29;
        private XRTableCell xrTableCell39;
        private XRTableCell rh_volume_allalor;
        private XRTableCell xrTableCell86;
        private XRTableRow xrTableRow41;
        private XRTableCell xrTableCell32;
        private XRTableCell xrTableCell82;
        private XRTableCell rh_quality_allalor;
        private XRTableCell xrTableCell93;
        private XRTableRow xrTableRow42;
        private XRTableCell xrTableCell91;
        private XRTableCell xrTableCell85;
        private XRTableCell rh_faulty_allalor;
        private XRTableCell xrTableCell94;
        /// <summary>
        /// xrTable2 has one row of 17 cells. d_sup_amt is the third cell and d_sup_amt_total is the
        /// seventh; all the others are numbered xrTableCell cells.
        /// </summary>
        private XRTable xrTable2;
        private XRTableRow xrTableRow2;
        private XRTableCell xrTableCell4;
        private XRTableCell xrTableCell64;
        private XRTableCell d_sup_amt;
        private XRTableCell xrTableCell67;
        private XRTableCell xrTableCell70;
        private XRTableCell xrTableCell66;
        private XRTableCell d_sup_amt_total;
        private XRTableCell xrTableCell71;
        private XRTableCell xrTableCell76;
        private XRTableCell xrTableCell72;
        private XRTableCell xrTableCell77;
        private XRTableCell xrTableCell73;
        private XRTableCell xrTableCell78;
        private XRTableCell xrTableCell74;
        private XRTableCell xrTableCell79;
        private XRTableCell xrTableCell75;
        private XRTableCell xrTableCell80;
        /// <summary>
        /// xrTable11's row has eight cells: xrTableCell88, then d_230, d_240, d_250, d_260,
        /// d_sum_qty, d_buyprice and xrTableCell2.
        /// </summary>
        private XRTable xrTable11;
        private XRTableRow xrTableRow19;
        private XRTableCell xrTableCell88;
        private PageHeaderBand PageHeader;
        private XRTableCell d_230;
        private XRTableCell d_240;
        private XRTableCell d_250;
        private XRTableCell d_260;
        private XRTableCell d_sum_qty;
        private XRTableCell d_buyprice;
        private XRTableCell xrTableCell2;
        /// <summary>
        /// xrTable19, xrTable18 and xrTable16 are one-row tables with four cells each. In each row
        /// a caption cell (an xrTableCell or charCust) alternates with a named d_ value cell, so
        /// the value cells are always the second and fourth.
        /// </summary>
        private XRTable xrTable19;
        private XRTableRow xrTableRow13;
        private XRTableCell xrTableCell31;
        private XRTableCell d_telno;
        private XRTableCell xrTableCell35;
        private XRTableCell d_email;
        private XRTable xrTable18;
        private XRTableRow xrTableRow12;
        private XRTableCell xrTableCell24;
        private XRTableCell d_address;
        private XRTableCell xrTableCell26;
        private XRTableCell d_hpno;
        private XRTable xrTable16;
        private XRTableRow xrTableRow11;
        private XRTableCell charCust;
        private XRTableCell d_cname;
        private XRTableCell xrTableCell38;
        private XRTableCell d_charge;
        private XRTable xrTable10;
        private XRTableRow xrTableRow8;
        private XRTableCell xrTableCell21;
        /// <summary>
        /// xrTableRow9 is added to xrTable15 but receives no cells in InitializeComponent.
        /// </summary>
        private XRTable xrTable15;
        private XRTableRow xrTableRow9;
        private XRTable xrTable7;
        private XRTableRow xrTableRow14;
        private XRTableCell xrTableCell53;
        private XRTableCell d_price_total;
        private XRTable xrTable5;
        private XRTableRow xrTableRow5;
        private XRTableCell xrTableCell45;
        private XRTableCell rh_Orddate1;
        /// <summary>
        /// xrTable5's rows appear in the order passed to AddRange: xrTableRow5 (order date), then
        /// xrTableRow7 (delivery date), then xrTableRow6 (office name). Their numbering does not
        /// set their position.
        /// </summary>
        private XRTableRow xrTableRow7;
        private XRTableCell xrTableCell49;
        private XRTableCell rh_Deliverydate1;
        private XRTableRow xrTableRow6;
        private XRTableCell xrTableCell47;
        private XRTableCell rh_O_comp_name1;
        /// <summary>
        /// xrTable4 sits in Detail. Its row has eight cells: xrTableCell43, rh_invoiceno_moto1,
        /// d_vat_total, the four size totals d_220, d_240, d_250 and d_260, and d_qty_total.
        /// </summary>
        private XRTable xrTable4;
        private XRTableRow xrTableRow4;
        private XRTableCell xrTableCell43;
        private XRTableCell rh_invoiceno_moto1;
        private XRTableCell d_vat_total;
        private XRTableCell d_220_total;
        private XRTableCell d_240_total;
        private XRTableCell d_250_total;
        private XRTableCell d_260_total;
        private XRTableCell d_qty_total;
        private XRTable xrTable24;
        private XRTableRow xrTableRow31;
        private XRTableCell xrTableCell269;
        private XRTableCell xrTableCell270;
        private XRTableCell xrTableCell271;
        /// <summary>
        /// xrTable22 holds the five norm rows. Row n has 19 cells: d_pgroupN, d_free_normN, then
        /// normN_100 through normN_260 in steps of 10. That gives 18 size cells per row, the same
        /// count as each size label array, and every cell in row n carries the number n.
        /// </summary>
        private XRTable xrTable22;
        private XRTableRow xrTableRow26;
        private XRTableCell d_pgroup1;
        private XRTableCell d_free_norm1;
        private XRTableCell norm1_100;
        private XRTableCell norm1_110;
        private XRTableCell norm1_120;
        private XRTableCell norm1_130;
        private XRTableCell norm1_140;
        private XRTableCell norm1_150;
        private XRTableCell norm1_160;
        private XRTableCell norm1_170;
        private XRTableCell norm1_180;
        private XRTableCell norm1_190;
        private XRTableCell norm1_200;
        private XRTableCell norm1_210;
        private XRTableCell norm1_220;
        private XRTableCell norm1_230;
        private XRTableCell norm1_240;
        private XRTableCell norm1_250;
        private XRTableCell norm1_260;
        private XRTableRow xrTableRow27;
        private XRTableCell d_pgroup2;
        private XRTableCell d_free_norm2;
        private XRTableCell norm2_100;
        private XRTableCell norm2_110;
        private XRTableCell norm2_120;
        private XRTableCell norm2_130;
        private XRTableCell norm2_140;
        private XRTableCell norm2_150;
        private XRTableCell norm2_160;
        private XRTableCell norm2_170;
        private XRTableCell norm2_180;
        private XRTableCell norm2_190;
        private XRTableCell norm2_200;
        private XRTableCell norm2_210;
        private XRTableCell norm2_220;
        private XRTableCell norm2_230;
        private XRTableCell norm2_240;
        private XRTableCell norm2_250;
        private XRTableCell norm2_260;
        private XRTableRow xrTableRow28;
        private XRTableCell d_pgroup3;
        private XRTableCell d_free_norm3;
        private XRTableCell norm3_100;
        private XRTableCell norm3_110;
        private XRTableCell norm3_120;
        private XRTableCell norm3_130;
        private XRTableCell norm3_140;
        private XRTableCell norm3_150;
        private XRTableCell norm3_160;
        private XRTableCell norm3_170;
        private XRTableCell norm3_180;
        private XRTableCell norm3_190;
        private XRTableCell norm3_200;
        private XRTableCell norm3_210;
        private XRTableCell norm3_220;
        private XRTableCell norm3_230;
        private XRTableCell norm3_240;
        private XRTableCell norm3_250;
        private XRTableCell norm3_260;
        private XRTableRow xrTableRow29;
        private XRTableCell d_pgroup4;
        private XRTableCell d_free_norm4;
        private XRTableCell norm4_100;
        private XRTableCell norm4_110;
        private XRTableCell norm4_120;
        private XRTableCell norm4_130;
        private XRTableCell norm4_140;
        private XRTableCell norm4_150;
        private XRTableCell norm4_160;
        private XRTableCell norm4_170;
        private XRTableCell norm4_180;
        private XRTableCell norm4_190;
        private XRTableCell norm4_200;
        private XRTableCell norm4_210;
        private XRTableCell norm4_220;
        private XRTableCell norm4_230;
        private XRTableCell norm4_240;
        private XRTableCell norm4_250;
        private XRTableCell norm4_260;
        private XRTableRow xrTableRow30;
        private XRTableCell d_pgroup5;
        private XRTableCell d_free_norm5;
        private XRTableCell norm5_100;
        private XRTableCell norm5_110;
        private XRTableCell norm5_120;
        private XRTableCell norm5_130;
        private XRTableCell norm5_140;
        private XRTableCell norm5_150;
        private XRTableCell norm5_160;
        private XRTableCell norm5_170;
        private XRTableCell norm5_180;
        private XRTableCell norm5_190;
        private XRTableCell norm5_200;
        private XRTableCell norm5_210;
        private XRTableCell norm5_220;
        private XRTableCell norm5_230;
        private XRTableCell norm5_240;
        private XRTableCell norm5_250;
        private XRTableCell norm5_260;
        private XRTable xrTable12;
        private XRTableRow xrTableRow20;
        private XRTableCell xrTableCell20;
        private XRTableCell xrTableCell81;
        private XRTableCell xrTableCell84;
        private XRTable xrTable21;
        private XRTableRow xrTableRow24;
        private XRTableCell xrTableCell96;
        private XRTable xrTable14;
        private XRTableRow xrTableRow22;
        private XRTableCell xrTableCell92;
        /// <summary>
        /// xrTable13 is a 12-cell row in ReportHeader that holds rh_invoiceno_moto, rh_Orddate,
        /// rh_Deliverydate and rh_O_comp_name. The similarly named cells ending in 1 are separate
        /// controls in xrTable5 and xrTable4, so one value can have two places to print.
        /// </summary>
        private XRTable xrTable13;
        private XRTableRow xrTableRow21;
        private XRTableCell xrTableCell87;
        private XRTableCell xrTableCell89;
        private XRTableCell xrTableCell9;
        private XRTableCell xrTableCell10;
        private XRTableCell xrTableCell11;
        private XRTableCell rh_invoiceno_moto;
        private XRTableCell rh_Orddate;
        private XRTableCell rh_Deliverydate;
        private XRTableCell rh_O_comp_name;
        private XRTableCell xrTableCell15;
        private XRTableCell xrTableCell25;
        private XRTableCell xrTableCell37;
        private XRTable xrTable8;
        private XRTableRow xrTableRow15;
        private XRTableCell xrTableCell5;
        private XRTableCell xrTableCell40;
        private XRTable xrTable20;
        private XRTableRow xrTableRow17;
        private XRTableCell xrTableCell41;
        private XRTableCell xrTableCell36;
        private XRTableCell xrTableCell19;
        private XRTableCell xrTableCell34;
        private XRTableCell xrTableCell17;
        private XRTableCell xrTableCell30;
        private XRTableCell xrTableCell12;
        private XRTableCell xrTableCell27;
        private XRTableCell xrTableCell13;
        private XRTableCell xrTableCell28;
        /// <summary>
        /// xrTable6 is the last ReportHeader table. Its three cells put rh_Memo in the middle,
        /// between xrTableCell23 and xrTableCell22.
        /// </summary>
        private XRTable xrTable6;
        private XRTableRow xrTableRow10;
        private XRTableCell xrTableCell23;
        private XRTableCell rh_Memo;
        private XRTableCell xrTableCell22;
        /// <summary>
        /// The three labels are placed directly in the Detail band, outside any table, along with
        /// xrLabel2 and xrPictureBox1.
        /// </summary>
        private XRLabel xrLabel4;
        private XRLabel xrLabel1;
        private XRLabel xrLabel3;

        /// <summary>
        /// The argument is the order key. It is stored before any query runs because the data
        /// loading depends on it.
        /// </summary>
        public AllalorPurchaseOrderReport_eng(int _iMidx)
            : base()
        {
            // The layout must be built before the Set* methods run. Those methods write into the
            // cells and bands created here.
            this.InitializeComponent();
            m_iMidx = _iMidx;          

            // data set
            if (true == SetDataTable())
            {
                // ClearData runs before the sections are filled. SetSummary comes before the
                // header and detail, so the totals are ready when the later sections use them.
                ClearData();
                SetSummary();
                SetPageHeader();
                SetDetail();
                // When SetDataTable returns false, the else branch below runs ClearData alone. The
                // layout is still built, but none of the Set* steps here run.
                SetPageFooter();
            }
            else
                ClearData();
        }

        /// <summary>
        /// This method loads one purchase order, together with its supplier, office and staff
        /// names, into m_dtTable. It returns false only when the query yields no table. If the
        /// order exists but a join partner is missing, the result is an empty table and the method
        /// still returns true.
        /// </summary>
        private bool SetMainTable()
        {
            // Each appended piece starts with a comma or a space, so the pieces join without an
            // added separator. For example, with m_iMidx = 42 the text ends "... INNER JOIN
            // employees e ON c.charge_code = e.code where s.midx=42".
            StringBuilder sb = new StringBuilder();

            sb.Append("select s.*");
            // Three separate employee joins are needed. They supply the updater, the creator and
            // the person in charge of the order.
            sb.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");
            // e3 is joined on s.charge_code, and its name comes back as charge_name.
            sb.Append(", e3.name AS charge_name");
            // const_name is reached through s.gcode and the constrt join.
            sb.Append(", g.const_name");
            // The attachment column is read three times: as itself, as a second copy, and next to
            // a constant 0 column. The later two give the caller a baseline and a change flag
            // without touching the stored row.
            sb.Append(", s.attachment_moto");
            sb.Append(", s.attachment_moto AS attachment_moto_back");
            sb.Append(", 0 AS attachment_moto_change");
            sb.Append(", s.print_moto_yn");
            // The alias keeps the office name apart from c.comp_name, selected on the next line.
            // Without it, both would be returned under the column name comp_name.
            sb.Append(", o.comp_name AS o_comp_name");
            // The c columns belong to the supplier (customers). ename is the supplier's own person
            // in charge, which is a different person from charge_name on the order.
            sb.Append(",  c.comp_alias, c.comp_name, c.charge_code, c.telno, c.email, c.hpno, e.name as ename");
            sb.Append(", c.addr_m ");
            // s.* already returns remarks under its own name, so the same value also comes back as
            // b_remarks.
            sb.Append(", s.remarks as b_remarks ");
            // These five supplier terms feed the rh_*_allalor cells that print packaging, delivery
            // period, volume, quality and faulty-goods terms.
            sb.Append(", c.packaging_allalor, c.period_allalor ");
            sb.Append(", c.volume_allalor, c.quality_allalor, c.faulty_allalor ");

            // buy_ord_m is aliased s. Every join below except the last keys on a column of s.
            sb.Append(" from buy_ord_m s ");

            // Every join is an inner join. An order drops out entirely if any one of these is
            // missing: its updater, its creator, the person in charge, the constrt code, the
            // supplier, the office, or the supplier's person in charge.
            sb.Append(" inner join employees e1 on s.data_updater=e1.code");
            sb.Append(" inner join employees e2 on s.data_creator=e2.code");
            sb.Append(" inner join employees e3 on s.charge_code=e3.code");
            sb.Append(" inner join constrt g on s.gcode=g.code");
            sb.Append(" inner join customers c on s.ccode=c.code");
            sb.Append(" inner join offices o on s.ocode=o.code");
            // This join's ON clause reads c.charge_code, so it has to stay after the customers
            // join that introduces c. Placed earlier, c would not yet be known to the query.
            sb.Append(" INNER JOIN employees e ON c.charge_code = e.code");

            // m_iMidx is an int, so the formatted value can only be a number. An order key of 0 or
            // a negative value simply matches no row.
            sb.AppendFormat(" where s.midx={0}", m_iMidx);

            // strSelect is the complete query text that is passed unchanged to GetDataTable.
            string strSelect = sb.ToString();
            // Any table from an earlier call is disposed first. Repeated loads then do not keep
            // two tables alive.
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
                // The field is cleared right after Dispose. If GetDataTable then throws, m_dtTable
                // is null rather than a reference to a disposed table.
                m_dtTable = null;
            }

            // GVar.Db.GetDataTable is called with the arguments true and false, and those are kept
            // as given.
            m_dtTable = GVar.Db.GetDataTable(strSelect, true, false);
            if (m_dtTable == null)
                return false;
            return true;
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
            this.xrTable1 = new XRTable() { Name = "xrTable1" };
            this.xrTableRow1 = new XRTableRow() { Name = "xrTableRow1" };
            this.xrTableCell1 = new XRTableCell() { Name = "xrTableCell1" };
            this.xrTableCell3 = new XRTableCell() { Name = "xrTableCell3" };
            this.xrPictureBox1 = new XRPictureBox() { Name = "xrPictureBox1" };
            this.xrLabel2 = new XRLabel() { Name = "xrLabel2" };
            this.xrTable17 = new XRTable() { Name = "xrTable17" };
            this.xrTableRow25 = new XRTableRow() { Name = "xrTableRow25" };
            this.d_style_no = new XRTableCell() { Name = "d_style_no" };
            this.d_pname = new XRTableCell() { Name = "d_pname" };
            this.d_color = new XRTableCell() { Name = "d_color" };
            this.d_pgroup = new XRTableCell() { Name = "d_pgroup" };
            this.d_free = new XRTableCell() { Name = "d_free" };
            this.d_100 = new XRTableCell() { Name = "d_100" };
            this.d_110 = new XRTableCell() { Name = "d_110" };
            this.d_220 = new XRTableCell() { Name = "d_220" };
            this.ReportFooter = new ReportFooterBand() { Name = "ReportFooter" };
            this.GroupFooter1 = new GroupFooterBand() { Name = "GroupFooter1" };
            this.xrTable29 = new XRTable() { Name = "xrTable29" };
            this.xrTableRow37 = new XRTableRow() { Name = "xrTableRow37" };
            this.xrTableCell118 = new XRTableCell() { Name = "xrTableCell118" };
            this.d_pnorm_total = new XRTableCell() { Name = "d_pnorm_total" };
            this.d_free_total = new XRTableCell() { Name = "d_free_total" };
            this.d_100_total = new XRTableCell() { Name = "d_100_total" };
            this.d_110_total = new XRTableCell() { Name = "d_110_total" };
            this.d_120_total = new XRTableCell() { Name = "d_120_total" };
            this.d_130_total = new XRTableCell() { Name = "d_130_total" };
            this.d_140_total = new XRTableCell() { Name = "d_140_total" };
            this.d_150_total = new XRTableCell() { Name = "d_150_total" };
            this.d_160_total = new XRTableCell() { Name = "d_160_total" };
            this.d_170_total = new XRTableCell() { Name = "d_170_total" };
            this.d_180_total = new XRTableCell() { Name = "d_180_total" };
            this.d_190_total = new XRTableCell() { Name = "d_190_total" };
            this.d_200_total = new XRTableCell() { Name = "d_200_total" };
            this.d_210_total = new XRTableCell() { Name = "d_210_total" };
            this.d_230_total = new XRTableCell() { Name = "d_230_total" };
            this.xrTable30 = new XRTable() { Name = "xrTable30" };
            this.xrTableRow38 = new XRTableRow() { Name = "xrTableRow38" };
            this.xrTableCell128 = new XRTableCell() { Name = "xrTableCell128" };
            this.rh_TotalSum = new XRTableCell() { Name = "rh_TotalSum" };
            this.d_120 = new XRTableCell() { Name = "d_120" };
            this.d_130 = new XRTableCell() { Name = "d_130" };
            this.d_140 = new XRTableCell() { Name = "d_140" };
            this.d_150 = new XRTableCell() { Name = "d_150" };
            this.d_160 = new XRTableCell() { Name = "d_160" };
            this.d_170 = new XRTableCell() { Name = "d_170" };
            this.d_180 = new XRTableCell() { Name = "d_180" };
            this.d_190 = new XRTableCell() { Name = "d_190" };
            this.d_200 = new XRTableCell() { Name = "d_200" };
            this.d_210 = new XRTableCell() { Name = "d_210" };
            this.xrPageInfo1 = new XRPageInfo() { Name = "xrPageInfo1" };
            this.xrTable23 = new XRTable() { Name = "xrTable23" };
            this.xrTableRow35 = new XRTableRow() { Name = "xrTableRow35" };
            this.xrTableCell14 = new XRTableCell() { Name = "xrTableCell14" };
            this.xrTableCell18 = new XRTableCell() { Name = "xrTableCell18" };
            this.rh_packaging_allalor = new XRTableCell() { Name = "rh_packaging_allalor" };
            this.xrTableCell42 = new XRTableCell() { Name = "xrTableCell42" };
            this.xrTableRow39 = new XRTableRow() { Name = "xrTableRow39" };
            this.xrTableCell16 = new XRTableCell() { Name = "xrTableCell16" };
            this.xrTableCell33 = new XRTableCell() { Name = "xrTableCell33" };
            this.rh_period_allalor = new XRTableCell() { Name = "rh_period_allalor" };
            this.xrTableCell83 = new XRTableCell() { Name = "xrTableCell83" };
            this.xrTableRow40 = new XRTableRow() { Name = "xrTableRow40" };
            this.xrTableCell29 = new XRTableCell() { Name = "xrTableCell29" };
            this.xrTableCell39 = new XRTableCell() { Name = "xrTableCell39" };
            this.rh_volume_allalor = new XRTableCell() { Name = "rh_volume_allalor" };
            this.xrTableCell86 = new XRTableCell() { Name = "xrTableCell86" };
            this.xrTableRow41 = new XRTableRow() { Name = "xrTableRow41" };
            this.xrTableCell32 = new XRTableCell() { Name = "xrTableCell32" };
            this.xrTableCell82 = new XRTableCell() { Name = "xrTableCell82" };
            this.rh_quality_allalor = new XRTableCell() { Name = "rh_quality_allalor" };
            this.xrTableCell93 = new XRTableCell() { Name = "xrTableCell93" };
            this.xrTableRow42 = new XRTableRow() { Name = "xrTableRow42" };
            this.xrTableCell91 = new XRTableCell() { Name = "xrTableCell91" };
            this.xrTableCell85 = new XRTableCell() { Name = "xrTableCell85" };
            this.rh_faulty_allalor = new XRTableCell() { Name = "rh_faulty_allalor" };
            this.xrTableCell94 = new XRTableCell() { Name = "xrTableCell94" };
            this.xrTable2 = new XRTable() { Name = "xrTable2" };
            this.xrTableRow2 = new XRTableRow() { Name = "xrTableRow2" };
            this.xrTableCell4 = new XRTableCell() { Name = "xrTableCell4" };
            this.xrTableCell64 = new XRTableCell() { Name = "xrTableCell64" };
            this.d_sup_amt = new XRTableCell() { Name = "d_sup_amt" };
            this.xrTableCell67 = new XRTableCell() { Name = "xrTableCell67" };
            this.xrTableCell70 = new XRTableCell() { Name = "xrTableCell70" };
            this.xrTableCell66 = new XRTableCell() { Name = "xrTableCell66" };
            this.d_sup_amt_total = new XRTableCell() { Name = "d_sup_amt_total" };
            this.xrTableCell71 = new XRTableCell() { Name = "xrTableCell71" };
            this.xrTableCell76 = new XRTableCell() { Name = "xrTableCell76" };
            this.xrTableCell72 = new XRTableCell() { Name = "xrTableCell72" };
            this.xrTableCell77 = new XRTableCell() { Name = "xrTableCell77" };
            this.xrTableCell73 = new XRTableCell() { Name = "xrTableCell73" };
            this.xrTableCell78 = new XRTableCell() { Name = "xrTableCell78" };
            this.xrTableCell74 = new XRTableCell() { Name = "xrTableCell74" };
            this.xrTableCell79 = new XRTableCell() { Name = "xrTableCell79" };
            this.xrTableCell75 = new XRTableCell() { Name = "xrTableCell75" };
            this.xrTableCell80 = new XRTableCell() { Name = "xrTableCell80" };
            this.xrTable11 = new XRTable() { Name = "xrTable11" };
            this.xrTableRow19 = new XRTableRow() { Name = "xrTableRow19" };
            this.xrTableCell88 = new XRTableCell() { Name = "xrTableCell88" };
            this.PageHeader = new PageHeaderBand() { Name = "PageHeader" };
            this.d_230 = new XRTableCell() { Name = "d_230" };
            this.d_240 = new XRTableCell() { Name = "d_240" };
            this.d_250 = new XRTableCell() { Name = "d_250" };
            this.d_260 = new XRTableCell() { Name = "d_260" };
            this.d_sum_qty = new XRTableCell() { Name = "d_sum_qty" };
            this.d_buyprice = new XRTableCell() { Name = "d_buyprice" };
            this.xrTableCell2 = new XRTableCell() { Name = "xrTableCell2" };
            this.xrTable19 = new XRTable() { Name = "xrTable19" };
            this.xrTableRow13 = new XRTableRow() { Name = "xrTableRow13" };
            this.xrTableCell31 = new XRTableCell() { Name = "xrTableCell31" };
            this.d_telno = new XRTableCell() { Name = "d_telno" };
            this.xrTableCell35 = new XRTableCell() { Name = "xrTableCell35" };
            this.d_email = new XRTableCell() { Name = "d_email" };
            this.xrTable18 = new XRTable() { Name = "xrTable18" };
            this.xrTableRow12 = new XRTableRow() { Name = "xrTableRow12" };
            this.xrTableCell24 = new XRTableCell() { Name = "xrTableCell24" };
            this.d_address = new XRTableCell() { Name = "d_address" };
            this.xrTableCell26 = new XRTableCell() { Name = "xrTableCell26" };
            this.d_hpno = new XRTableCell() { Name = "d_hpno" };
            this.xrTable16 = new XRTable() { Name = "xrTable16" };
            this.xrTableRow11 = new XRTableRow() { Name = "xrTableRow11" };
            this.charCust = new XRTableCell() { Name = "charCust" };
            this.d_cname = new XRTableCell() { Name = "d_cname" };
            this.xrTableCell38 = new XRTableCell() { Name = "xrTableCell38" };
            this.d_charge = new XRTableCell() { Name = "d_charge" };
            this.xrTable10 = new XRTable() { Name = "xrTable10" };
            this.xrTableRow8 = new XRTableRow() { Name = "xrTableRow8" };
            this.xrTableCell21 = new XRTableCell() { Name = "xrTableCell21" };
            this.xrTable15 = new XRTable() { Name = "xrTable15" };
            this.xrTableRow9 = new XRTableRow() { Name = "xrTableRow9" };
            this.xrTable7 = new XRTable() { Name = "xrTable7" };
            this.xrTableRow14 = new XRTableRow() { Name = "xrTableRow14" };
            this.xrTableCell53 = new XRTableCell() { Name = "xrTableCell53" };
            this.d_price_total = new XRTableCell() { Name = "d_price_total" };
            this.xrTable5 = new XRTable() { Name = "xrTable5" };
            this.xrTableRow5 = new XRTableRow() { Name = "xrTableRow5" };
            this.xrTableCell45 = new XRTableCell() { Name = "xrTableCell45" };
            this.rh_Orddate1 = new XRTableCell() { Name = "rh_Orddate1" };
            this.xrTableRow7 = new XRTableRow() { Name = "xrTableRow7" };
            this.xrTableCell49 = new XRTableCell() { Name = "xrTableCell49" };
            this.rh_Deliverydate1 = new XRTableCell() { Name = "rh_Deliverydate1" };
            this.xrTableRow6 = new XRTableRow() { Name = "xrTableRow6" };
            this.xrTableCell47 = new XRTableCell() { Name = "xrTableCell47" };
            this.rh_O_comp_name1 = new XRTableCell() { Name = "rh_O_comp_name1" };
            this.xrTable4 = new XRTable() { Name = "xrTable4" };
            this.xrTableRow4 = new XRTableRow() { Name = "xrTableRow4" };
            this.xrTableCell43 = new XRTableCell() { Name = "xrTableCell43" };
            this.rh_invoiceno_moto1 = new XRTableCell() { Name = "rh_invoiceno_moto1" };
            this.d_vat_total = new XRTableCell() { Name = "d_vat_total" };
            this.d_220_total = new XRTableCell() { Name = "d_220_total" };
            this.d_240_total = new XRTableCell() { Name = "d_240_total" };
            this.d_250_total = new XRTableCell() { Name = "d_250_total" };
            this.d_260_total = new XRTableCell() { Name = "d_260_total" };
            this.d_qty_total = new XRTableCell() { Name = "d_qty_total" };
            this.xrTable24 = new XRTable() { Name = "xrTable24" };
            this.xrTableRow31 = new XRTableRow() { Name = "xrTableRow31" };
            this.xrTableCell269 = new XRTableCell() { Name = "xrTableCell269" };
            this.xrTableCell270 = new XRTableCell() { Name = "xrTableCell270" };
            this.xrTableCell271 = new XRTableCell() { Name = "xrTableCell271" };
            this.xrTable22 = new XRTable() { Name = "xrTable22" };
            this.xrTableRow26 = new XRTableRow() { Name = "xrTableRow26" };
            this.d_pgroup1 = new XRTableCell() { Name = "d_pgroup1" };
            this.d_free_norm1 = new XRTableCell() { Name = "d_free_norm1" };
            this.norm1_100 = new XRTableCell() { Name = "norm1_100" };
            this.norm1_110 = new XRTableCell() { Name = "norm1_110" };
            this.norm1_120 = new XRTableCell() { Name = "norm1_120" };
            this.norm1_130 = new XRTableCell() { Name = "norm1_130" };
            this.norm1_140 = new XRTableCell() { Name = "norm1_140" };
            this.norm1_150 = new XRTableCell() { Name = "norm1_150" };
            this.norm1_160 = new XRTableCell() { Name = "norm1_160" };
            this.norm1_170 = new XRTableCell() { Name = "norm1_170" };
            this.norm1_180 = new XRTableCell() { Name = "norm1_180" };
            this.norm1_190 = new XRTableCell() { Name = "norm1_190" };
            this.norm1_200 = new XRTableCell() { Name = "norm1_200" };
            this.norm1_210 = new XRTableCell() { Name = "norm1_210" };
            this.norm1_220 = new XRTableCell() { Name = "norm1_220" };
            this.norm1_230 = new XRTableCell() { Name = "norm1_230" };
            this.norm1_240 = new XRTableCell() { Name = "norm1_240" };
            this.norm1_250 = new XRTableCell() { Name = "norm1_250" };
            this.norm1_260 = new XRTableCell() { Name = "norm1_260" };
            this.xrTableRow27 = new XRTableRow() { Name = "xrTableRow27" };
            this.d_pgroup2 = new XRTableCell() { Name = "d_pgroup2" };
            this.d_free_norm2 = new XRTableCell() { Name = "d_free_norm2" };
            this.norm2_100 = new XRTableCell() { Name = "norm2_100" };
            this.norm2_110 = new XRTableCell() { Name = "norm2_110" };
            this.norm2_120 = new XRTableCell() { Name = "norm2_120" };
            this.norm2_130 = new XRTableCell() { Name = "norm2_130" };
            this.norm2_140 = new XRTableCell() { Name = "norm2_140" };
            this.norm2_150 = new XRTableCell() { Name = "norm2_150" };
            this.norm2_160 = new XRTableCell() { Name = "norm2_160" };
            this.norm2_170 = new XRTableCell() { Name = "norm2_170" };
            this.norm2_180 = new XRTableCell() { Name = "norm2_180" };
            this.norm2_190 = new XRTableCell() { Name = "norm2_190" };
            this.norm2_200 = new XRTableCell() { Name = "norm2_200" };
            this.norm2_210 = new XRTableCell() { Name = "norm2_210" };
            this.norm2_220 = new XRTableCell() { Name = "norm2_220" };
            this.norm2_230 = new XRTableCell() { Name = "norm2_230" };
            this.norm2_240 = new XRTableCell() { Name = "norm2_240" };
            this.norm2_250 = new XRTableCell() { Name = "norm2_250" };
            this.norm2_260 = new XRTableCell() { Name = "norm2_260" };
            this.xrTableRow28 = new XRTableRow() { Name = "xrTableRow28" };
            this.d_pgroup3 = new XRTableCell() { Name = "d_pgroup3" };
            this.d_free_norm3 = new XRTableCell() { Name = "d_free_norm3" };
            this.norm3_100 = new XRTableCell() { Name = "norm3_100" };
            this.norm3_110 = new XRTableCell() { Name = "norm3_110" };
            this.norm3_120 = new XRTableCell() { Name = "norm3_120" };
            this.norm3_130 = new XRTableCell() { Name = "norm3_130" };
            this.norm3_140 = new XRTableCell() { Name = "norm3_140" };
            this.norm3_150 = new XRTableCell() { Name = "norm3_150" };
            this.norm3_160 = new XRTableCell() { Name = "norm3_160" };
            this.norm3_170 = new XRTableCell() { Name = "norm3_170" };
            this.norm3_180 = new XRTableCell() { Name = "norm3_180" };
            this.norm3_190 = new XRTableCell() { Name = "norm3_190" };
            this.norm3_200 = new XRTableCell() { Name = "norm3_200" };
            this.norm3_210 = new XRTableCell() { Name = "norm3_210" };
            this.norm3_220 = new XRTableCell() { Name = "norm3_220" };
            this.norm3_230 = new XRTableCell() { Name = "norm3_230" };
            this.norm3_240 = new XRTableCell() { Name = "norm3_240" };
            this.norm3_250 = new XRTableCell() { Name = "norm3_250" };
            this.norm3_260 = new XRTableCell() { Name = "norm3_260" };
            this.xrTableRow29 = new XRTableRow() { Name = "xrTableRow29" };
            this.d_pgroup4 = new XRTableCell() { Name = "d_pgroup4" };
            this.d_free_norm4 = new XRTableCell() { Name = "d_free_norm4" };
            this.norm4_100 = new XRTableCell() { Name = "norm4_100" };
            this.norm4_110 = new XRTableCell() { Name = "norm4_110" };
            this.norm4_120 = new XRTableCell() { Name = "norm4_120" };
            this.norm4_130 = new XRTableCell() { Name = "norm4_130" };
            this.norm4_140 = new XRTableCell() { Name = "norm4_140" };
            this.norm4_150 = new XRTableCell() { Name = "norm4_150" };
            this.norm4_160 = new XRTableCell() { Name = "norm4_160" };
            this.norm4_170 = new XRTableCell() { Name = "norm4_170" };
            this.norm4_180 = new XRTableCell() { Name = "norm4_180" };
            this.norm4_190 = new XRTableCell() { Name = "norm4_190" };
            this.norm4_200 = new XRTableCell() { Name = "norm4_200" };
            this.norm4_210 = new XRTableCell() { Name = "norm4_210" };
            this.norm4_220 = new XRTableCell() { Name = "norm4_220" };
            this.norm4_230 = new XRTableCell() { Name = "norm4_230" };
            this.norm4_240 = new XRTableCell() { Name = "norm4_240" };
            this.norm4_250 = new XRTableCell() { Name = "norm4_250" };
            this.norm4_260 = new XRTableCell() { Name = "norm4_260" };
            this.xrTableRow30 = new XRTableRow() { Name = "xrTableRow30" };
            this.d_pgroup5 = new XRTableCell() { Name = "d_pgroup5" };
            this.d_free_norm5 = new XRTableCell() { Name = "d_free_norm5" };
            this.norm5_100 = new XRTableCell() { Name = "norm5_100" };
            this.norm5_110 = new XRTableCell() { Name = "norm5_110" };
            this.norm5_120 = new XRTableCell() { Name = "norm5_120" };
            this.norm5_130 = new XRTableCell() { Name = "norm5_130" };
            this.norm5_140 = new XRTableCell() { Name = "norm5_140" };
            this.norm5_150 = new XRTableCell() { Name = "norm5_150" };
            this.norm5_160 = new XRTableCell() { Name = "norm5_160" };
            this.norm5_170 = new XRTableCell() { Name = "norm5_170" };
            this.norm5_180 = new XRTableCell() { Name = "norm5_180" };
            this.norm5_190 = new XRTableCell() { Name = "norm5_190" };
            this.norm5_200 = new XRTableCell() { Name = "norm5_200" };
            this.norm5_210 = new XRTableCell() { Name = "norm5_210" };
            this.norm5_220 = new XRTableCell() { Name = "norm5_220" };
            this.norm5_230 = new XRTableCell() { Name = "norm5_230" };
            this.norm5_240 = new XRTableCell() { Name = "norm5_240" };
            this.norm5_250 = new XRTableCell() { Name = "norm5_250" };
            this.norm5_260 = new XRTableCell() { Name = "norm5_260" };
            this.xrTable12 = new XRTable() { Name = "xrTable12" };
            this.xrTableRow20 = new XRTableRow() { Name = "xrTableRow20" };
            this.xrTableCell20 = new XRTableCell() { Name = "xrTableCell20" };
            this.xrTableCell81 = new XRTableCell() { Name = "xrTableCell81" };
            this.xrTableCell84 = new XRTableCell() { Name = "xrTableCell84" };
            this.xrTable21 = new XRTable() { Name = "xrTable21" };
            this.xrTableRow24 = new XRTableRow() { Name = "xrTableRow24" };
            this.xrTableCell96 = new XRTableCell() { Name = "xrTableCell96" };
            this.xrTable14 = new XRTable() { Name = "xrTable14" };
            this.xrTableRow22 = new XRTableRow() { Name = "xrTableRow22" };
            this.xrTableCell92 = new XRTableCell() { Name = "xrTableCell92" };
            this.xrTable13 = new XRTable() { Name = "xrTable13" };
            this.xrTableRow21 = new XRTableRow() { Name = "xrTableRow21" };
            this.xrTableCell87 = new XRTableCell() { Name = "xrTableCell87" };
            this.xrTableCell89 = new XRTableCell() { Name = "xrTableCell89" };
            this.xrTableCell9 = new XRTableCell() { Name = "xrTableCell9" };
            this.xrTableCell10 = new XRTableCell() { Name = "xrTableCell10" };
            this.xrTableCell11 = new XRTableCell() { Name = "xrTableCell11" };
            this.rh_invoiceno_moto = new XRTableCell() { Name = "rh_invoiceno_moto" };
            this.rh_Orddate = new XRTableCell() { Name = "rh_Orddate" };
            this.rh_Deliverydate = new XRTableCell() { Name = "rh_Deliverydate" };
            this.rh_O_comp_name = new XRTableCell() { Name = "rh_O_comp_name" };
            this.xrTableCell15 = new XRTableCell() { Name = "xrTableCell15" };
            this.xrTableCell25 = new XRTableCell() { Name = "xrTableCell25" };
            this.xrTableCell37 = new XRTableCell() { Name = "xrTableCell37" };
            this.xrTable8 = new XRTable() { Name = "xrTable8" };
            this.xrTableRow15 = new XRTableRow() { Name = "xrTableRow15" };
            this.xrTableCell5 = new XRTableCell() { Name = "xrTableCell5" };
            this.xrTableCell40 = new XRTableCell() { Name = "xrTableCell40" };
            this.xrTable20 = new XRTable() { Name = "xrTable20" };
            this.xrTableRow17 = new XRTableRow() { Name = "xrTableRow17" };
            this.xrTableCell41 = new XRTableCell() { Name = "xrTableCell41" };
            this.xrTableCell36 = new XRTableCell() { Name = "xrTableCell36" };
            this.xrTableCell19 = new XRTableCell() { Name = "xrTableCell19" };
            this.xrTableCell34 = new XRTableCell() { Name = "xrTableCell34" };
            this.xrTableCell17 = new XRTableCell() { Name = "xrTableCell17" };
            this.xrTableCell30 = new XRTableCell() { Name = "xrTableCell30" };
            this.xrTableCell12 = new XRTableCell() { Name = "xrTableCell12" };
            this.xrTableCell27 = new XRTableCell() { Name = "xrTableCell27" };
            this.xrTableCell13 = new XRTableCell() { Name = "xrTableCell13" };
            this.xrTableCell28 = new XRTableCell() { Name = "xrTableCell28" };
            this.xrTable6 = new XRTable() { Name = "xrTable6" };
            this.xrTableRow10 = new XRTableRow() { Name = "xrTableRow10" };
            this.xrTableCell23 = new XRTableCell() { Name = "xrTableCell23" };
            this.rh_Memo = new XRTableCell() { Name = "rh_Memo" };
            this.xrTableCell22 = new XRTableCell() { Name = "xrTableCell22" };
            this.xrLabel4 = new XRLabel() { Name = "xrLabel4" };
            this.xrLabel1 = new XRLabel() { Name = "xrLabel1" };
            this.xrLabel3 = new XRLabel() { Name = "xrLabel3" };
            this.xrTableRow1.Cells.AddRange(new XRTableCell[] { this.xrTableCell1, this.xrTableCell3 });
            this.xrTableRow25.Cells.AddRange(new XRTableCell[] { this.d_style_no, this.d_pname, this.d_color, this.d_pgroup, this.d_free, this.d_100, this.d_110, this.d_220 });
            this.xrTableRow37.Cells.AddRange(new XRTableCell[] { this.xrTableCell118, this.d_pnorm_total, this.d_free_total, this.d_100_total, this.d_110_total, this.d_120_total, this.d_130_total, this.d_140_total, this.d_150_total, this.d_160_total, this.d_170_total, this.d_180_total, this.d_190_total, this.d_200_total, this.d_210_total, this.d_230_total });
            this.xrTableRow38.Cells.AddRange(new XRTableCell[] { this.xrTableCell128, this.rh_TotalSum, this.d_120, this.d_130, this.d_140, this.d_150, this.d_160, this.d_170, this.d_180, this.d_190, this.d_200, this.d_210 });
            this.xrTableRow35.Cells.AddRange(new XRTableCell[] { this.xrTableCell14, this.xrTableCell18, this.rh_packaging_allalor, this.xrTableCell42 });
            this.xrTableRow39.Cells.AddRange(new XRTableCell[] { this.xrTableCell16, this.xrTableCell33, this.rh_period_allalor, this.xrTableCell83 });
            this.xrTableRow40.Cells.AddRange(new XRTableCell[] { this.xrTableCell29, this.xrTableCell39, this.rh_volume_allalor, this.xrTableCell86 });
            this.xrTableRow41.Cells.AddRange(new XRTableCell[] { this.xrTableCell32, this.xrTableCell82, this.rh_quality_allalor, this.xrTableCell93 });
            this.xrTableRow42.Cells.AddRange(new XRTableCell[] { this.xrTableCell91, this.xrTableCell85, this.rh_faulty_allalor, this.xrTableCell94 });
            this.xrTableRow2.Cells.AddRange(new XRTableCell[] { this.xrTableCell4, this.xrTableCell64, this.d_sup_amt, this.xrTableCell67, this.xrTableCell70, this.xrTableCell66, this.d_sup_amt_total, this.xrTableCell71, this.xrTableCell76, this.xrTableCell72, this.xrTableCell77, this.xrTableCell73, this.xrTableCell78, this.xrTableCell74, this.xrTableCell79, this.xrTableCell75, this.xrTableCell80 });
            this.xrTableRow19.Cells.AddRange(new XRTableCell[] { this.xrTableCell88, this.d_230, this.d_240, this.d_250, this.d_260, this.d_sum_qty, this.d_buyprice, this.xrTableCell2 });
            this.xrTableRow13.Cells.AddRange(new XRTableCell[] { this.xrTableCell31, this.d_telno, this.xrTableCell35, this.d_email });
            this.xrTableRow12.Cells.AddRange(new XRTableCell[] { this.xrTableCell24, this.d_address, this.xrTableCell26, this.d_hpno });
            this.xrTableRow11.Cells.AddRange(new XRTableCell[] { this.charCust, this.d_cname, this.xrTableCell38, this.d_charge });
            this.xrTableRow8.Cells.AddRange(new XRTableCell[] { this.xrTableCell21 });
            this.xrTableRow14.Cells.AddRange(new XRTableCell[] { this.xrTableCell53, this.d_price_total });
            this.xrTableRow5.Cells.AddRange(new XRTableCell[] { this.xrTableCell45, this.rh_Orddate1 });
            this.xrTableRow7.Cells.AddRange(new XRTableCell[] { this.xrTableCell49, this.rh_Deliverydate1 });
            this.xrTableRow6.Cells.AddRange(new XRTableCell[] { this.xrTableCell47, this.rh_O_comp_name1 });
            this.xrTableRow4.Cells.AddRange(new XRTableCell[] { this.xrTableCell43, this.rh_invoiceno_moto1, this.d_vat_total, this.d_220_total, this.d_240_total, this.d_250_total, this.d_260_total, this.d_qty_total });
            this.xrTableRow31.Cells.AddRange(new XRTableCell[] { this.xrTableCell269, this.xrTableCell270, this.xrTableCell271 });
            this.xrTableRow26.Cells.AddRange(new XRTableCell[] { this.d_pgroup1, this.d_free_norm1, this.norm1_100, this.norm1_110, this.norm1_120, this.norm1_130, this.norm1_140, this.norm1_150, this.norm1_160, this.norm1_170, this.norm1_180, this.norm1_190, this.norm1_200, this.norm1_210, this.norm1_220, this.norm1_230, this.norm1_240, this.norm1_250, this.norm1_260 });
            this.xrTableRow27.Cells.AddRange(new XRTableCell[] { this.d_pgroup2, this.d_free_norm2, this.norm2_100, this.norm2_110, this.norm2_120, this.norm2_130, this.norm2_140, this.norm2_150, this.norm2_160, this.norm2_170, this.norm2_180, this.norm2_190, this.norm2_200, this.norm2_210, this.norm2_220, this.norm2_230, this.norm2_240, this.norm2_250, this.norm2_260 });
            this.xrTableRow28.Cells.AddRange(new XRTableCell[] { this.d_pgroup3, this.d_free_norm3, this.norm3_100, this.norm3_110, this.norm3_120, this.norm3_130, this.norm3_140, this.norm3_150, this.norm3_160, this.norm3_170, this.norm3_180, this.norm3_190, this.norm3_200, this.norm3_210, this.norm3_220, this.norm3_230, this.norm3_240, this.norm3_250, this.norm3_260 });
            this.xrTableRow29.Cells.AddRange(new XRTableCell[] { this.d_pgroup4, this.d_free_norm4, this.norm4_100, this.norm4_110, this.norm4_120, this.norm4_130, this.norm4_140, this.norm4_150, this.norm4_160, this.norm4_170, this.norm4_180, this.norm4_190, this.norm4_200, this.norm4_210, this.norm4_220, this.norm4_230, this.norm4_240, this.norm4_250, this.norm4_260 });
            this.xrTableRow30.Cells.AddRange(new XRTableCell[] { this.d_pgroup5, this.d_free_norm5, this.norm5_100, this.norm5_110, this.norm5_120, this.norm5_130, this.norm5_140, this.norm5_150, this.norm5_160, this.norm5_170, this.norm5_180, this.norm5_190, this.norm5_200, this.norm5_210, this.norm5_220, this.norm5_230, this.norm5_240, this.norm5_250, this.norm5_260 });
            this.xrTableRow20.Cells.AddRange(new XRTableCell[] { this.xrTableCell20, this.xrTableCell81, this.xrTableCell84 });
            this.xrTableRow24.Cells.AddRange(new XRTableCell[] { this.xrTableCell96 });
            this.xrTableRow22.Cells.AddRange(new XRTableCell[] { this.xrTableCell92 });
            this.xrTableRow21.Cells.AddRange(new XRTableCell[] { this.xrTableCell87, this.xrTableCell89, this.xrTableCell9, this.xrTableCell10, this.xrTableCell11, this.rh_invoiceno_moto, this.rh_Orddate, this.rh_Deliverydate, this.rh_O_comp_name, this.xrTableCell15, this.xrTableCell25, this.xrTableCell37 });
            this.xrTableRow15.Cells.AddRange(new XRTableCell[] { this.xrTableCell5, this.xrTableCell40 });
            this.xrTableRow17.Cells.AddRange(new XRTableCell[] { this.xrTableCell41, this.xrTableCell36, this.xrTableCell19, this.xrTableCell34, this.xrTableCell17, this.xrTableCell30, this.xrTableCell12, this.xrTableCell27, this.xrTableCell13, this.xrTableCell28 });
            this.xrTableRow10.Cells.AddRange(new XRTableCell[] { this.xrTableCell23, this.rh_Memo, this.xrTableCell22 });
            this.xrTable1.Rows.AddRange(new XRTableRow[] { this.xrTableRow1 });
            this.xrTable17.Rows.AddRange(new XRTableRow[] { this.xrTableRow25 });
            this.xrTable29.Rows.AddRange(new XRTableRow[] { this.xrTableRow37 });
            this.xrTable30.Rows.AddRange(new XRTableRow[] { this.xrTableRow38 });
            this.xrTable23.Rows.AddRange(new XRTableRow[] { this.xrTableRow35, this.xrTableRow39, this.xrTableRow40, this.xrTableRow41, this.xrTableRow42 });
            this.xrTable2.Rows.AddRange(new XRTableRow[] { this.xrTableRow2 });
            this.xrTable11.Rows.AddRange(new XRTableRow[] { this.xrTableRow19 });
            this.xrTable19.Rows.AddRange(new XRTableRow[] { this.xrTableRow13 });
            this.xrTable18.Rows.AddRange(new XRTableRow[] { this.xrTableRow12 });
            this.xrTable16.Rows.AddRange(new XRTableRow[] { this.xrTableRow11 });
            this.xrTable10.Rows.AddRange(new XRTableRow[] { this.xrTableRow8 });
            this.xrTable15.Rows.AddRange(new XRTableRow[] { this.xrTableRow9 });
            this.xrTable7.Rows.AddRange(new XRTableRow[] { this.xrTableRow14 });
            this.xrTable5.Rows.AddRange(new XRTableRow[] { this.xrTableRow5, this.xrTableRow7, this.xrTableRow6 });
            this.xrTable4.Rows.AddRange(new XRTableRow[] { this.xrTableRow4 });
            this.xrTable24.Rows.AddRange(new XRTableRow[] { this.xrTableRow31 });
            this.xrTable22.Rows.AddRange(new XRTableRow[] { this.xrTableRow26, this.xrTableRow27, this.xrTableRow28, this.xrTableRow29, this.xrTableRow30 });
            this.xrTable12.Rows.AddRange(new XRTableRow[] { this.xrTableRow20 });
            this.xrTable21.Rows.AddRange(new XRTableRow[] { this.xrTableRow24 });
            this.xrTable14.Rows.AddRange(new XRTableRow[] { this.xrTableRow22 });
            this.xrTable13.Rows.AddRange(new XRTableRow[] { this.xrTableRow21 });
            this.xrTable8.Rows.AddRange(new XRTableRow[] { this.xrTableRow15 });
            this.xrTable20.Rows.AddRange(new XRTableRow[] { this.xrTableRow17 });
            this.xrTable6.Rows.AddRange(new XRTableRow[] { this.xrTableRow10 });
            this.Detail.Controls.AddRange(new XRControl[] { this.xrTable1, this.xrPictureBox1, this.xrLabel2, this.xrTable17, this.xrTable29, this.xrTable30, this.xrPageInfo1, this.xrTable2, this.xrTable11, this.xrTable19, this.xrTable18, this.xrTable16, this.xrTable10, this.xrTable15, this.xrTable7, this.xrTable4, this.xrTable24, this.xrTable22, this.xrTable12, this.xrTable21, this.xrTable14, this.xrTable8, this.xrTable20, this.xrLabel4, this.xrLabel1, this.xrLabel3 });
            this.ReportHeader.Controls.AddRange(new XRControl[] { this.xrTable23, this.xrTable5, this.xrTable13, this.xrTable6 });
            this.Bands.AddRange(new Band[] { this.TopMargin, this.ReportHeader, this.PageHeader, this.Detail, this.GroupFooter1, this.ReportFooter, this.BottomMargin });
        }
    }
}

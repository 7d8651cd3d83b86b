/*
 * Builds a DevExpress purchase-order report for one buy_ord_m row, chosen by the midx passed to
 * the constructor. The constructor creates every band, table, row and cell in code, stores the
 * key, and calls SetDataTable. That single query pivots the order's detail quantities into a free
 * column plus seventeen size columns per product name, and repeats the order header, supplier
 * contacts and supplier terms on each row. The result, capped at five rows, goes into
 * m_dtTable_qty, and the constructor checks it before running the Set* steps. The layout offers
 * five per-line cell rows and five per-line sum pairs to match. SetMainTable reads the same header
 * fields alone into m_dtTable through a separate query built from the same select list.
 */
using System.Data;
using System.ComponentModel;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{
    public partial class AllalorPurchaseOrderReport : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Header result of SetMainTable. It is disposed and replaced on each call.
        /// </summary>
        private System.Data.DataTable m_dtTable;
        private System.Data.DataTable m_dtTable_size;
        /// <summary>
        /// Pivoted detail rows from SetDataTable, cut to five rows.
        /// </summary>
        private System.Data.DataTable m_dtTable_qty;
        private System.Data.DataTable m_sizeTable;

        /* Apparel */
        string[] Apparel = { "FREE", "5XS (100)", "CS  (110)", "3XS (120)", "CM (120~130)",
                              "2XS (130)", "CL  (140)", "S   (150)", "M   (160)", "M   (165)",
                              "L    (170)", "XL  (180)", "2XL (190)", "3XL (200)", "3XL (200~210)",
                              "4XL (210)", "5XL (220)", ""};
        /// <summary>
        /// Holds 18 entries, the same count as the free column plus d100..d260.
        /// </summary>
        string[] ACC = { "FREE", "230", "235", "240", "245",
                              "250", "255", "260", "265", "270",
                              "275", "280", "285", "290", "295",
                              "300", "305", "310" };

        /// <summary>
        /// Holds 18 entries, the same as the other size lists. Empty entries fill the slots past
        /// the last size.
        /// </summary>
        string[] Belt = { "FREE", "160", "170", "180", "200",
                              "220", "240", "250", "260", "270",
                              "280", "300", "320", "340", "",
                              "", "", "" };

        /// <summary>
        /// Holds 18 entries, the same as the other size lists.
        /// </summary>
        string[] Protector = { "FREE", "2XS", "XS", "S", "M",
                              "L", "XL", "0 (2XS)", "1 (XS)", "2 (S)",
                              "3 (M)", "4 (L)", "5 (XL)", "6 (2XL)", "Senior (성인용)",
                              "Junior (학생용)", "", ""};

        /// <summary>
        /// Holds 18 entries. Only slot 0 has a name.
        /// </summary>
        string[] Martial = { "FREE", "", "", "", "",
                              "", "", "", "", "",
                              "", "", "", "", "",
                              "", "", "" };
        int d_size = 0;
        int d_itmes = 0;

        /// <summary>
        /// buy_ord_m.midx of the order being printed. Both queries filter on it.
        /// </summary>
        private int m_iMidx;

        public string[] m_d_pname = null;
        public string[] m_d_pnorm = null;
        public string[] m_d_pgroup = null;
        /// <summary>
        /// Holds one running total per size column: free, then 100 to 260 in steps of 10, making 18
        /// fields. The suffixes follow the d-column names, not the actual sizes.
        /// </summary>
        private double m_d_free_Total = 0;

        /// <summary>
        /// Matches query column d100, which holds the quantity for category seq 1, since 100 + (1 -
        /// 1) * 10 = 100.
        /// </summary>
        private double m_d_100_Total = 0;
        private double m_d_110_Total = 0;
        private double m_d_120_Total = 0;

        private double m_d_130_Total = 0;
        private double m_d_140_Total = 0;
        private double m_d_150_Total = 0;

        private double m_d_160_Total = 0;
        private double m_d_170_Total = 0;
        private double m_d_180_Total = 0;

        private double m_d_190_Total = 0;
        /// <summary>
        /// Matches query column d200, the column for seq 11: 100 + (11 - 1) * 10 = 200.
        /// </summary>
        private double m_d_200_Total = 0;
        private double m_d_210_Total = 0;

        private double m_d_220_Total = 0;
        private double m_d_230_Total = 0;
        private double m_d_240_Total = 0;

        private double m_d_250_Total = 0;
        /// <summary>
        /// Last of the 18 totals. d260 comes from the loop's final pass, i = 17, because 100 + 16 *
        /// 10 = 260.
        /// </summary>
        private double m_d_260_Total = 0;

        /// <summary>
        /// Holds one quantity sum per printed line, five lines at most.
        /// </summary>
        private double m_d1_Qty_Sum = 0;
        private double m_d2_Qty_Sum = 0;
        private double m_d3_Qty_Sum = 0;
        private double m_d4_Qty_Sum = 0;
        private double m_d5_Qty_Sum = 0;

        /// <summary>
        /// Holds one amount sum per printed line, five lines at most.
        /// </summary>
        private double m_d1Sup_Amt_Sum = 0;
        private double m_d2Sup_Amt_Sum = 0;
        private double m_d3Sup_Amt_Sum = 0;
        private double m_d4Sup_Amt_Sum = 0;
        private double m_d5Sup_Amt_Sum = 0;

        private double m_dTot_Amt_Sum = 0;

        /// <summary>
        /// InitializeComponent places 24 tables and controls in Detail, among them every size cell
        /// and the five per-line rows. ReportHeader gets only xrTable23, xrTable5, xrTable13 and
        /// xrTable6. Bands are added in the order TopMargin, ReportHeader, PageHeader, Detail,
        /// GroupFooter1, ReportFooter, BottomMargin.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
        private DevExpress.XtraReports.UI.XRTable xrTable1;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell3;
        private DevExpress.XtraReports.UI.XRPictureBox xrPictureBox1;
        private DevExpress.XtraReports.UI.XRLabel xrLabel2;
        private DevExpress.XtraReports.UI.XRLabel xrLabel3;
        private DevExpress.XtraReports.UI.XRTable xrTable17;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow25;
        /// <summary>
        /// InitializeComponent puts d_style_no, d_pname, d_color, d_pgroup, d_free, d_100, d_110
        /// and d_220 in xrTableRow25. The other size cells sit in xrTableRow38 (d_120 to d_210) and
        /// xrTableRow19 (d_230 to d_260), so the size columns do not form one contiguous row.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell d_style_no;
        private DevExpress.XtraReports.UI.XRTableCell d_pname;
        private DevExpress.XtraReports.UI.XRTableCell d_color;
        private DevExpress.XtraReports.UI.XRTableCell d_pgroup;
        private DevExpress.XtraReports.UI.XRTableCell d_free;
        private DevExpress.XtraReports.UI.XRTableCell d_100;
        private DevExpress.XtraReports.UI.XRTableCell d_110;
        private DevExpress.XtraReports.UI.XRTableCell d_220;
        /// <summary>
        /// Added to the report's bands, but InitializeComponent places no controls in it. The same
        /// holds for GroupFooter1, PageHeader and both margin bands.
        /// </summary>
        private DevExpress.XtraReports.UI.ReportFooterBand ReportFooter;
        private DevExpress.XtraReports.UI.GroupFooterBand GroupFooter1;
        private DevExpress.XtraReports.UI.XRTable xrTable29;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow37;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell118;
        private DevExpress.XtraReports.UI.XRTableCell d_pnorm_total;
        /// <summary>
        /// xrTableRow37 holds d_free_total through d_210_total and then d_230_total. d_220_total
        /// and d_240_total to d_260_total sit in xrTableRow4 instead, next to rh_invoiceno_moto1,
        /// d_vat_total and d_qty_total.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell d_free_total;
        private DevExpress.XtraReports.UI.XRTableCell d_100_total;
        private DevExpress.XtraReports.UI.XRTableCell d_110_total;
        private DevExpress.XtraReports.UI.XRTableCell d_120_total;
        private DevExpress.XtraReports.UI.XRTableCell d_130_total;
        private DevExpress.XtraReports.UI.XRTableCell d_140_total;
        private DevExpress.XtraReports.UI.XRTableCell d_150_total;
        private DevExpress.XtraReports.UI.XRTableCell d_160_total;
        private DevExpress.XtraReports.UI.XRTableCell d_170_total;
        private DevExpress.XtraReports.UI.XRTableCell d_180_total;
        private DevExpress.XtraReports.UI.XRTableCell d_190_total;
        private DevExpress.XtraReports.UI.XRTableCell d_200_total;
        private DevExpress.XtraReports.UI.XRTableCell d_210_total;
        private DevExpress.XtraReports.UI.XRTableCell d_230_total;
        /// <summary>
        /// The single row of xrTable30 combines rh_TotalSum with the detail size cells d_120 to
        /// d_210.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable xrTable30;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow38;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell128;
        private DevExpress.XtraReports.UI.XRTableCell rh_TotalSum;
        private DevExpress.XtraReports.UI.XRTableCell d_120;
        private DevExpress.XtraReports.UI.XRTableCell d_130;
        private DevExpress.XtraReports.UI.XRTableCell d_140;
        private DevExpress.XtraReports.UI.XRTableCell d_150;
        private DevExpress.XtraReports.UI.XRTableCell d_160;
        private DevExpress.XtraReports.UI.XRTableCell d_170;
        private DevExpress.XtraReports.UI.XRTableCell d_180;
        private DevExpress.XtraReports.UI.XRTableCell d_190;
        private DevExpress.XtraReports.UI.XRTableCell d_200;
        private DevExpress.XtraReports.UI.XRTableCell d_210;
        private DevExpress.XtraReports.UI.XRPageInfo xrPageInfo1;
        /// <summary>
        /// xrTable23 sits in ReportHeader and stacks five rows: xrTableRow35, then xrTableRow39 to
        /// xrTableRow42. In each row, one rh_*_allalor cell is the third of four cells. The five
        /// suffixes match the supplier-term columns that both queries select from customers.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable xrTable23;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow35;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell14;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell18;
        private DevExpress.XtraReports.UI.XRTableCell rh_packaging_allalor;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell42;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow39;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell16;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell33;
        private DevExpress.XtraReports.UI.XRTableCell rh_period_allalor;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell83;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow40;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell29;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell39;
        private DevExpress.XtraReports.UI.XRTableCell rh_volume_allalor;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell86;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow41;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell32;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell82;
        private DevExpress.XtraReports.UI.XRTableCell rh_quality_allalor;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell93;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow42;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell91;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell85;
        private DevExpress.XtraReports.UI.XRTableCell rh_faulty_allalor;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell94;
        /// <summary>
        /// The single row of xrTable2 has 17 cells, with d_sup_amt in third place and
        /// d_sup_amt_total in seventh. All the others are plain xrTableCell entries.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable xrTable2;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow2;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell4;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell64;
        private DevExpress.XtraReports.UI.XRTableCell d_sup_amt;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell67;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell70;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell66;
        private DevExpress.XtraReports.UI.XRTableCell d_sup_amt_total;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell71;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell76;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell72;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell77;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell73;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell78;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell74;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell79;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell75;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell80;
        private DevExpress.XtraReports.UI.XRTable xrTable11;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow19;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell88;
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.XRTableCell d_230;
        private DevExpress.XtraReports.UI.XRTableCell d_240;
        private DevExpress.XtraReports.UI.XRTableCell d_250;
        private DevExpress.XtraReports.UI.XRTableCell d_260;
        private DevExpress.XtraReports.UI.XRTableCell d_sum_qty;
        private DevExpress.XtraReports.UI.XRTableCell d_buyprice;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell2;
        private DevExpress.XtraReports.UI.XRTable xrTable19;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow13;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell31;
        private DevExpress.XtraReports.UI.XRTableCell d_telno;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell35;
        private DevExpress.XtraReports.UI.XRTableCell d_email;
        private DevExpress.XtraReports.UI.XRTable xrTable18;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow12;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell24;
        private DevExpress.XtraReports.UI.XRTableCell d_address;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell26;
        private DevExpress.XtraReports.UI.XRTableCell d_hpno;
        /// <summary>
        /// xrTable16, xrTable18 and xrTable19 each hold one row of four cells, alternating a non-d_
        /// cell with a d_ cell. Those value cells are d_cname and d_charge, d_address and d_hpno,
        /// and d_telno and d_email.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable xrTable16;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow11;
        private DevExpress.XtraReports.UI.XRTableCell charCust;
        private DevExpress.XtraReports.UI.XRTableCell d_cname;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell38;
        private DevExpress.XtraReports.UI.XRTableCell d_charge;
        private DevExpress.XtraReports.UI.XRTable xrTable10;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow8;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell21;
        private DevExpress.XtraReports.UI.XRTable xrTable15;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow9;
        private DevExpress.XtraReports.UI.XRTable xrTable7;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow14;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell53;
        private DevExpress.XtraReports.UI.XRTableCell d_price_total;
        /// <summary>
        /// xrTable5 sits in ReportHeader and stacks xrTableRow5, xrTableRow7 and then xrTableRow6.
        /// The row holding rh_Deliverydate1 therefore comes before the one holding rh_O_comp_name1,
        /// despite their numbering.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable xrTable5;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow5;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell45;
        private DevExpress.XtraReports.UI.XRTableCell rh_Orddate1;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow7;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell49;
        private DevExpress.XtraReports.UI.XRTableCell rh_Deliverydate1;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow6;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell47;
        private DevExpress.XtraReports.UI.XRTableCell rh_O_comp_name1;
        /// <summary>
        /// xrTable4 lies in Detail, so rh_invoiceno_moto1 is in a different band from
        /// rh_invoiceno_moto, which xrTable13 places in ReportHeader.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable xrTable4;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow4;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell43;
        private DevExpress.XtraReports.UI.XRTableCell rh_invoiceno_moto1;
        private DevExpress.XtraReports.UI.XRTableCell d_vat_total;
        private DevExpress.XtraReports.UI.XRTableCell d_220_total;
        private DevExpress.XtraReports.UI.XRTableCell d_240_total;
        private DevExpress.XtraReports.UI.XRTableCell d_250_total;
        private DevExpress.XtraReports.UI.XRTableCell d_260_total;
        private DevExpress.XtraReports.UI.XRTableCell d_qty_total;
        private DevExpress.XtraReports.UI.XRTable xrTable24;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow31;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell269;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell270;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell271;
        private DevExpress.XtraReports.UI.XRTable xrTable22;
        /// <summary>
        /// First of the five rows, xrTableRow26 through xrTableRow30, that InitializeComponent
        /// stacks in xrTable22. Each row has 19 cells in the same order: d_pgroupN, d_free_normN,
        /// then normN_100 to normN_260. That is the order of free and d100..d260 in one query row.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow26;
        private DevExpress.XtraReports.UI.XRTableCell d_pgroup1;
        private DevExpress.XtraReports.UI.XRTableCell d_free_norm1;
        private DevExpress.XtraReports.UI.XRTableCell norm1_100;
        private DevExpress.XtraReports.UI.XRTableCell norm1_110;
        private DevExpress.XtraReports.UI.XRTableCell norm1_120;
        private DevExpress.XtraReports.UI.XRTableCell norm1_130;
        private DevExpress.XtraReports.UI.XRTableCell norm1_140;
        private DevExpress.XtraReports.UI.XRTableCell norm1_150;
        private DevExpress.XtraReports.UI.XRTableCell norm1_160;
        private DevExpress.XtraReports.UI.XRTableCell norm1_170;
        private DevExpress.XtraReports.UI.XRTableCell norm1_180;
        private DevExpress.XtraReports.UI.XRTableCell norm1_190;
        private DevExpress.XtraReports.UI.XRTableCell norm1_200;
        private DevExpress.XtraReports.UI.XRTableCell norm1_210;
        private DevExpress.XtraReports.UI.XRTableCell norm1_220;
        private DevExpress.XtraReports.UI.XRTableCell norm1_230;
        private DevExpress.XtraReports.UI.XRTableCell norm1_240;
        private DevExpress.XtraReports.UI.XRTableCell norm1_250;
        private DevExpress.XtraReports.UI.XRTableCell norm1_260;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow27;
        private DevExpress.XtraReports.UI.XRTableCell d_pgroup2;
        private DevExpress.XtraReports.UI.XRTableCell d_free_norm2;
        private DevExpress.XtraReports.UI.XRTableCell norm2_100;
        private DevExpress.XtraReports.UI.XRTableCell norm2_110;
        private DevExpress.XtraReports.UI.XRTableCell norm2_120;
        private DevExpress.XtraReports.UI.XRTableCell norm2_130;
        private DevExpress.XtraReports.UI.XRTableCell norm2_140;
        private DevExpress.XtraReports.UI.XRTableCell norm2_150;
        private DevExpress.XtraReports.UI.XRTableCell norm2_160;
        private DevExpress.XtraReports.UI.XRTableCell norm2_170;
        private DevExpress.XtraReports.UI.XRTableCell norm2_180;
        private DevExpress.XtraReports.UI.XRTableCell norm2_190;
        private DevExpress.XtraReports.UI.XRTableCell norm2_200;
        private DevExpress.XtraReports.UI.XRTableCell norm2_210;
        private DevExpress.XtraReports.UI.XRTableCell norm2_220;
        private DevExpress.XtraReports.UI.XRTableCell norm2_230;
        private DevExpress.XtraReports.UI.XRTableCell norm2_240;
        private DevExpress.XtraReports.UI.XRTableCell norm2_250;
        private DevExpress.XtraReports.UI.XRTableCell norm2_260;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow28;
        private DevExpress.XtraReports.UI.XRTableCell d_pgroup3;
        private DevExpress.XtraReports.UI.XRTableCell d_free_norm3;
        private DevExpress.XtraReports.UI.XRTableCell norm3_100;
        private DevExpress.XtraReports.UI.XRTableCell norm3_110;
        private DevExpress.XtraReports.UI.XRTableCell norm3_120;
        private DevExpress.XtraReports.UI.XRTableCell norm3_130;
        private DevExpress.XtraReports.UI.XRTableCell norm3_140;
        private DevExpress.XtraReports.UI.XRTableCell norm3_150;
        private DevExpress.XtraReports.UI.XRTableCell norm3_160;
        private DevExpress.XtraReports.UI.XRTableCell norm3_170;
        private DevExpress.XtraReports.UI.XRTableCell norm3_180;
        private DevExpress.XtraReports.UI.XRTableCell norm3_190;
        private DevExpress.XtraReports.UI.XRTableCell norm3_200;
        private DevExpress.XtraReports.UI.XRTableCell norm3_210;
        private DevExpress.XtraReports.UI.XRTableCell norm3_220;
        private DevExpress.XtraReports.UI.XRTableCell norm3_230;
        private DevExpress.XtraReports.UI.XRTableCell norm3_240;
        private DevExpress.XtraReports.UI.XRTableCell norm3_250;
        private DevExpress.XtraReports.UI.XRTableCell norm3_260;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow29;
        private DevExpress.XtraReports.UI.XRTableCell d_pgroup4;
        private DevExpress.XtraReports.UI.XRTableCell d_free_norm4;
        private DevExpress.XtraReports.UI.XRTableCell norm4_100;
        private DevExpress.XtraReports.UI.XRTableCell norm4_110;
        private DevExpress.XtraReports.UI.XRTableCell norm4_120;
        private DevExpress.XtraReports.UI.XRTableCell norm4_130;
        private DevExpress.XtraReports.UI.XRTableCell norm4_140;
        private DevExpress.XtraReports.UI.XRTableCell norm4_150;
        private DevExpress.XtraReports.UI.XRTableCell norm4_160;
        private DevExpress.XtraReports.UI.XRTableCell norm4_170;
        private DevExpress.XtraReports.UI.XRTableCell norm4_180;
        private DevExpress.XtraReports.UI.XRTableCell norm4_190;
        private DevExpress.XtraReports.UI.XRTableCell norm4_200;
        private DevExpress.XtraReports.UI.XRTableCell norm4_210;
        private DevExpress.XtraReports.UI.XRTableCell norm4_220;
        private DevExpress.XtraReports.UI.XRTableCell norm4_230;
        private DevExpress.XtraReports.UI.XRTableCell norm4_240;
        private DevExpress.XtraReports.UI.XRTableCell norm4_250;
        private DevExpress.XtraReports.UI.XRTableCell norm4_260;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow30;
        private DevExpress.XtraReports.UI.XRTableCell d_pgroup5;
        private DevExpress.XtraReports.UI.XRTableCell d_free_norm5;
        private DevExpress.XtraReports.UI.XRTableCell norm5_100;
        private DevExpress.XtraReports.UI.XRTableCell norm5_110;
        private DevExpress.XtraReports.UI.XRTableCell norm5_120;
        private DevExpress.XtraReports.UI.XRTableCell norm5_130;
        private DevExpress.XtraReports.UI.XRTableCell norm5_140;
        private DevExpress.XtraReports.UI.XRTableCell norm5_150;
        private DevExpress.XtraReports.UI.XRTableCell norm5_160;
        private DevExpress.XtraReports.UI.XRTableCell norm5_170;
        private DevExpress.XtraReports.UI.XRTableCell norm5_180;
        private DevExpress.XtraReports.UI.XRTableCell norm5_190;
        private DevExpress.XtraReports.UI.XRTableCell norm5_200;
        private DevExpress.XtraReports.UI.XRTableCell norm5_210;
        private DevExpress.XtraReports.UI.XRTableCell norm5_220;
        private DevExpress.XtraReports.UI.XRTableCell norm5_230;
        private DevExpress.XtraReports.UI.XRTableCell norm5_240;
        private DevExpress.XtraReports.UI.XRTableCell norm5_250;
        private DevExpress.XtraReports.UI.XRTableCell norm5_260;
        private DevExpress.XtraReports.UI.XRTable xrTable12;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow20;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell20;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell81;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell84;
        private DevExpress.XtraReports.UI.XRTable xrTable21;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow24;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell96;
        private DevExpress.XtraReports.UI.XRTable xrTable14;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow22;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell92;
        /// <summary>
        /// The single row of xrTable13 has 12 cells. rh_invoiceno_moto, rh_Orddate, rh_Deliverydate
        /// and rh_O_comp_name sit at positions six to nine.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable xrTable13;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow21;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell87;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell89;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell9;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell10;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell11;
        private DevExpress.XtraReports.UI.XRTableCell rh_invoiceno_moto;
        private DevExpress.XtraReports.UI.XRTableCell rh_Orddate;
        private DevExpress.XtraReports.UI.XRTableCell rh_Deliverydate;
        private DevExpress.XtraReports.UI.XRTableCell rh_O_comp_name;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell15;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell25;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell37;
        private DevExpress.XtraReports.UI.XRTable xrTable8;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow15;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell5;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell40;
        private DevExpress.XtraReports.UI.XRTable xrTable20;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow17;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell41;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell36;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell19;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell34;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell17;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell30;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell12;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell27;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell13;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell28;
        /// <summary>
        /// xrTable6 is the fourth table in ReportHeader, and rh_Memo is the middle one of its three
        /// cells.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable xrTable6;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow10;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell23;
        private DevExpress.XtraReports.UI.XRTableCell rh_Memo;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell22;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds the report for one order header. The order matters: InitializeComponent must run
        /// first so the designer cells exist before any Set* step writes to them. SetDataTable runs
        /// before anything else, and the Set* steps run only when it finds at least one line.
        /// ClearData runs on both paths, so a failed or empty load still resets the report.
        /// </summary>
        public AllalorPurchaseOrderReport( int _iMidx)
        {
            // InitializeComponent only creates, names and nests the controls. It sets no text,
            // size or position, so no cell holds any text when it returns.
            this.InitializeComponent();
            // Must be stored before SetDataTable runs, because that query writes m_iMidx into its
            // WHERE clause. Left at its default of 0, the query would filter on midx 0.
            m_iMidx = _iMidx;

            // On the false path m_dtTable_qty may be null or empty, since either one makes
            // SetDataTable fail. The else branch must not assume it holds rows.
            if (SetDataTable() == true)
            {
                ClearData();
                SetSummary();
                SetPageHeader();
                SetDetail();
                SetPageFooter();
            }
            else
            { ClearData(); };
        }


        /// <summary>
        /// Loads the order header with its staff names, supplier contacts and supplier terms into
        /// m_dtTable. Returns false only when the query yields null. An empty result still returns
        /// true.
        /// </summary>
        bool SetMainTable()
        {
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
            // s.* already returns every buy_ord_m column, so the s. columns listed later come back
            // a second time, some under an alias.
            sbSql.Append("select s.*");
            // e1 and e2 are two separate joins to employees, one for each code column, so each
            // resolved name gets its own alias.
            sbSql.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");
            sbSql.Append(", e3.name AS charge_name");
            sbSql.Append(", g.const_name");
            sbSql.Append(", s.attachment_moto");
            sbSql.Append(", s.attachment_moto AS attachment_moto_back");
            // attachment_moto_change always starts at 0. attachment_moto_back is a second copy of
            // attachment_moto.
            sbSql.Append(", 0 AS attachment_moto_change");
            sbSql.Append(", s.print_moto_yn");
            // The alias keeps the office name apart from c.comp_name, the customer name, which the
            // next select line returns without an alias.
            sbSql.Append(", o.comp_name AS o_comp_name");

            // The e join below matches c.charge_code, the customer's charge employee, which is a
            // different person from e3, the order's charge employee.
            sbSql.Append(",  c.comp_alias, c.comp_name, c.charge_code, c.telno, c.email, c.hpno, e.name as ename");

            sbSql.Append(", c.addr_m ");
            // Gives the header remarks a second name; s.* has already returned the same column as
            // remarks.
            sbSql.Append(", s.remarks as b_remarks ");

            // These supplier-term columns come from the customers row joined on s.ccode, not from
            // the order. Every order of the same customer therefore shows the same terms.
            sbSql.Append(", c.packaging_allalor, c.period_allalor ");
            sbSql.Append(", c.volume_allalor, c.quality_allalor, c.faulty_allalor ");
           
                sbSql.Append(" from buy_ord_m s ");
                // Every join here is inner. If the updater, creator or charge code, gcode, ccode
                // or ocode finds no match, the header row is dropped, and m_dtTable comes back
                // with no rows rather than with blank fields.
                sbSql.Append(" inner join employees e1 on s.data_updater=e1.code");
                sbSql.Append(" inner join employees e2 on s.data_creator=e2.code");
                sbSql.Append(" inner join employees e3 on s.charge_code=e3.code");
                sbSql.Append(" inner join constrt g on s.gcode=g.code");
                sbSql.Append(" inner join customers c on s.ccode=c.code");
                sbSql.Append(" inner join offices o on s.ocode=o.code");

                // The customer's charge code must also match an employees row, or the header drops
                // out in the same way.
                sbSql.Append(" INNER JOIN employees e ON c.charge_code = e.code");
           

            // Filters on the header key, so at most the one order m_iMidx is loaded.
            sbSql.AppendFormat(" where s.midx={0}", m_iMidx);

            string strQuery = sbSql.ToString();

            // The old table is disposed before it is replaced, so a repeat call does not leave the
            // earlier DataTable undisposed.
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
                m_dtTable = null;
            }

            // The previous table was released just above, so after this line m_dtTable holds only
            // this call's result or null.
            m_dtTable = GVar.Db.GetDataTable(strQuery, true, false);

            // Only a null result fails here. A header with no matching row still returns true.
            if (m_dtTable == null)
            { return false; }

            return true;
        }

        /// <summary>
        /// Loads the detail lines of order m_iMidx as one pivoted row per product name. Each size
        /// becomes a column: free for category seq 0, then d100..d260 for seq 1..17. Returns false
        /// when the query yields null or no rows, and the constructor then skips every Set* step.
        /// </summary>
        private bool SetDataTable()
        {
            // Built by plain string concatenation in this order: the outer select list with both
            // loops, then derived table d wrapping t, then the header joins and the final
            // grouping.
            string strQuery = string.Empty;

            /* 품명별 */
            strQuery += " SELECT ";
            // Across the md copies of one row, only the copy whose name equals d.pnorm and whose
            // seq is 0 adds d.qty. Every other copy adds 0, so this column is not inflated by the
            // join.
            strQuery += " SUM( CASE WHEN d.pnorm = md.name AND md.seq = 0 THEN d.qty ELSE 0 END ) free ";
            // index holds the column suffix for the loop below. On entry to each pass it equals 90
            // + 10 * i, for example 100 when i = 1.
            int index = 100;
            // Runs i from 1 to 17. Raising the bound adds columns past d260, which have no
            // matching cells or totals fields above.
            for (int i = 1; i < 18; i++)
            {
                // Each pass adds the column for category seq i, named d + (100 + (i - 1) * 10).
                // For example, i = 1 gives d100, i = 3 gives d120 and i = 17 gives d260. With
                // free, that makes 18 size columns.
                strQuery += ", SUM( CASE WHEN d.pnorm = md.name AND md.seq =" + i.ToString() + " THEN d.qty ELSE 0 END ) d" + index.ToString();
                // Advancing index after the append sets up the next pass. Moving the step before
                // the append would make the first column d110 instead of d100.
                index += 10;
            }
            // price is a weighted average, not a single line price. For example, 3 at 10000 plus 1
            // at 12000 gives 42000 / 4 = 10500. The md join multiplies both sums by the same entry
            // count, so the ratio holds as long as all rows of one pname share a category. dSum
            // and supamt are selected as 0 here.
            strQuery += " , d.midx, d.pname  , d.pgroup, d.color_name,  0 as dSum, 0 as supamt, d.style_no, SUM(d.sum_price)/SUM(d.qty) AS price ";
            // These are merge keys built from the product fields. For example, style A1, name
            // Jersey and colour Red give "A1_Jersey" and "A1_Jersey_Red".
            strQuery += " , CONCAT(d.style_no, '_', d.pname) AS mergepoint1 ";
            strQuery += " , CONCAT(d.style_no, '_', d.pname, '_', d.color_name) AS mergepoint2 ";
            // This repeats SetMainTable's header select list, so each pivoted row also carries the
            // order header, supplier contacts and supplier terms. Keep the two lists in step when
            // a header column changes.
            strQuery += " , s.*, e1.name AS data_updater_name, e2.name AS data_creator_name, e3.name AS charge_name, g.const_name, s.attachment_moto, s.attachment_moto AS attachment_moto_back, 0 AS attachment_moto_change, s.print_moto_yn, o.comp_name AS o_comp_name, c.comp_alias, c.comp_name, c.charge_code, c.telno, c.email, c.hpno, e.name AS ename, c.addr_m, s.remarks AS b_remarks, c.packaging_allalor, c.period_allalor, c.volume_allalor, c.quality_allalor, c.faulty_allalor ";
            // tfree is the size name for seq 0 of the row's category. It is the label for the free
            // column.
            strQuery += " , (SELECT name FROM allalor_order_category_d WHERE order_cate = md.order_cate AND seq = 0 ) AS tfree";

            /* 노말 목록 */
            index = 100;
            // index was reset to 100 just above, so this loop's suffixes repeat those of the d
            // loop. Without the reset, the t columns would start at t270, the value the first loop
            // leaves behind (100 + 17 * 10).
            for (int i = 1; i < 18; i++)
            {
                // t100..t260 use the same seq-to-suffix rule as d100..d260, so t150 holds the size
                // name counted in d150. A seq with no entry in the category gives NULL.
                // (order_cate, seq) must be unique, or the scalar subquery returns more than one
                // row.
                strQuery += " , (SELECT name FROM allalor_order_category_d WHERE order_cate = md.order_cate AND seq = " + i.ToString() + " ) AS t" + index.ToString();
                index += 10;
            }

            // Opens derived table d, the middle level, which wraps the innermost table t.
            strQuery += " FROM( ";
            // This level regroups by pgroup, pname, norm and pcode. Rows that differ only in price
            // merge here, with qty and sum_price summed. t.price then shows just one of those
            // prices, which is why the outer query rebuilds price from the sums.
            strQuery += " SELECT t.midx, t.pname, t.pcode , t.norm AS pnorm, t.pgroup, t.color_name ,sum(t.qty) as qty , t.price , t.style_no , sum(t.sum_price) as sum_price , t.order_cate ";
            // Opens derived table t, the innermost level and the only one that reads buy_ord_d
            // directly.
            strQuery += " FROM( ";
            // sum_price is the sum of qty*price per group, for example 2 at 15000 plus 1 at 15000
            // gives 45000. Every price level is kept as its own row until the next level up.
            strQuery += " SELECT a.midx, a.pname, p.color_name, p.norm, sum(a.qty) as qty , a.pcode , a.price , sum(a.qty*a.price) as sum_price ";
            strQuery += " , case when a.style_no = '' then '' ELSE a.style_no END AS style_no ";
            // mc.name, the order category master's name, becomes pgroup. oc.order_cate is carried
            // up so that the outer md join can reach the category's size entries.
            strQuery += " , mc.name as pgroup , oc.order_cate ";
            strQuery += " FROM buy_ord_d AS a ";
            // These joins are inner too. A detail line whose product has no product_m row, whose
            // product category is missing, or whose category has no allalor_order_category_m row
            // never reaches the pivot.
            strQuery += " INNER JOIN product_m p ON a.pcode = p.code ";
            strQuery += " INNER JOIN product_category oc ON p.prod_cate_code = oc.code ";
            strQuery += " INNER JOIN allalor_order_category_m mc ON oc.order_cate = mc.order_cate ";
            // m_iMidx is an int, so it is written into the SQL as plain digits.
            strQuery += " WHERE a.midx = " + m_iMidx.ToString() + " ";
            strQuery += " GROUP BY pname, pnorm , pcode, price";
            strQuery += " ) AS t ";
            strQuery += " GROUP BY t.pgroup, t.pname, t.norm, t.pcode ";
            strQuery += " ORDER BY t.pname, t.norm DESC ";
            strQuery += " ) AS d ";

            // These are inner joins. If the header, any of its employees, the constrt row, the
            // customer, the office or the customer's charge employee is missing, every line drops
            // out. SetDataTable then returns false.
            strQuery += " INNER join buy_ord_m AS s ON d.midx = s.midx ";
            // This join repeats every d row once for each entry of its order category. The CASE in
            // the size columns keeps only the entry whose name equals the row's norm. If no entry
            // name equals the norm, that quantity appears in no size column. If one name sits at
            // two seqs, the quantity is counted in both columns.
            strQuery += " INNER JOIN allalor_order_category_d AS md  on d.order_cate = md.order_cate ";

            // These header joins repeat SetMainTable's. They apply to each pivoted row, so every
            // output row carries the same header values.
            strQuery += " INNER JOIN employees e1 ON s.data_updater = e1.code ";
            strQuery += " INNER JOIN employees e2 ON s.data_creator = e2.code ";
            strQuery += " INNER JOIN employees e3 ON s.charge_code = e3.code ";
            strQuery += " INNER JOIN constrt g ON s.gcode = g.code ";
            strQuery += " INNER JOIN customers c ON s.ccode = c.code ";
            strQuery += " INNER JOIN offices o ON s.ocode = o.code ";

            strQuery += " INNER JOIN employees e ON c.charge_code = e.code ";
            // Produces one output row per pname. Every norm of that name is folded into the size
            // columns of the same row.
            strQuery += " GROUP BY d.pname ";

            // The 5 matches the five per-line cell sets declared above (d_pgroup1..5 with
            // norm1_..norm5_) and the five per-line sums m_d1..m_d5.
            m_dtTable_qty = GetFirstNRows(GVar.Db.GetDataTable(strQuery, true, false), 5);

            // The null test must come before the Rows.Count test below, which would throw on a
            // null table.
            if (m_dtTable_qty == null)
            { return false; }
            // An order with no detail lines counts as a failed load, and the same applies to a
            // null result above.
            if (m_dtTable_qty.Rows.Count == 0)
            { return false; }
            // Reaching this line means the table is non-null and has at least one pivoted row;
            // after the cut it has at most five.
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
            this.xrLabel3 = new XRLabel() { Name = "xrLabel3" };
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
            this.Detail.Controls.AddRange(new XRControl[] { this.xrTable1, this.xrPictureBox1, this.xrLabel2, this.xrLabel3, this.xrTable17, this.xrTable29, this.xrTable30, this.xrPageInfo1, this.xrTable2, this.xrTable11, this.xrTable19, this.xrTable18, this.xrTable16, this.xrTable10, this.xrTable15, this.xrTable7, this.xrTable4, this.xrTable24, this.xrTable22, this.xrTable12, this.xrTable21, this.xrTable14, this.xrTable8, this.xrTable20 });
            this.ReportHeader.Controls.AddRange(new XRControl[] { this.xrTable23, this.xrTable5, this.xrTable13, this.xrTable6 });
            this.Bands.AddRange(new Band[] { this.TopMargin, this.ReportHeader, this.PageHeader, this.Detail, this.GroupFooter1, this.ReportFooter, this.BottomMargin });
        }
    }
}

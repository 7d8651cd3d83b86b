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
        private XRTableRow xrTableRow7;
        private XRTableCell xrTableCell49;
        private XRTableCell rh_Deliverydate1;
        private XRTableRow xrTableRow6;
        private XRTableCell xrTableCell47;
        private XRTableCell rh_O_comp_name1;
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
        private XRTable xrTable6;
        private XRTableRow xrTableRow10;
        private XRTableCell xrTableCell23;
        private XRTableCell rh_Memo;
        private XRTableCell xrTableCell22;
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
            StringBuilder sb = new StringBuilder();

            sb.Append("select s.*");
            // Three separate employee joins are needed. They supply the updater, the creator and
            // the person in charge of the order.
            sb.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");
            sb.Append(", e3.name AS charge_name");
            sb.Append(", g.const_name");
            // The attachment column is read three times: as itself, as a second copy, and next to
            // a constant 0 column. The later two give the caller a baseline and a change flag
            // without touching the stored row.
            sb.Append(", s.attachment_moto");
            sb.Append(", s.attachment_moto AS attachment_moto_back");
            sb.Append(", 0 AS attachment_moto_change");
            sb.Append(", s.print_moto_yn");
            sb.Append(", o.comp_name AS o_comp_name");
            // The c columns belong to the supplier (customers). ename is the supplier's own person
            // in charge, which is a different person from charge_name on the order.
            sb.Append(",  c.comp_alias, c.comp_name, c.charge_code, c.telno, c.email, c.hpno, e.name as ename");
            sb.Append(", c.addr_m ");
            sb.Append(", s.remarks as b_remarks ");
            // These five supplier terms feed the rh_*_allalor cells that print packaging, delivery
            // period, volume, quality and faulty-goods terms.
            sb.Append(", c.packaging_allalor, c.period_allalor ");
            sb.Append(", c.volume_allalor, c.quality_allalor, c.faulty_allalor ");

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
            sb.Append(" INNER JOIN employees e ON c.charge_code = e.code");

            // m_iMidx is an int, so the formatted value can only be a number. An order key of 0 or
            // a negative value simply matches no row.
            sb.AppendFormat(" where s.midx={0}", m_iMidx);

            string strSelect = sb.ToString();
            // Any table from an earlier call is disposed first. Repeated loads then do not keep
            // two tables alive.
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
                m_dtTable = null;
            }

            // GVar.Db.GetDataTable is called with the arguments true and false, and those are kept
            // as given.
            m_dtTable = GVar.Db.GetDataTable(strSelect, true, false);
            if (m_dtTable == null)
                return false;
            return true;
        }
    }
}

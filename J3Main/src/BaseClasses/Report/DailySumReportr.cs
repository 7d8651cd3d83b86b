/*
 * Builds a printable daily summary report with up to four table sections, one each for buy, sale,
 * income and outlay rows, backed by four DataTables. It adds date and office header labels, a
 * footer and a block of cash, bank and arrears summary labels. Each constructor does all of its
 * setup in a fixed order. It initializes the designer layout, stores the tables and widths, and
 * optionally shrinks the tables for portrait printing. It then sizes and fills the cells, sets
 * header texts, hides sections according to sType, and sets fonts, row heights and margins from
 * the Items settings dictionary. Items is kept in m_Items because later steps such as
 * SetPageMargins read it after the constructor has stored it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{
    public partial class DailySumReportr : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Print grid widths passed by the caller. Only the second constructor sets
        /// m_PrintGridWidth2 to m_PrintGridWidth4, so after the first constructor they keep their
        /// default of 0.
        /// </summary>
        private Double m_PrintGridWidth;
        private Double m_PrintGridWidth2;
        private Double m_PrintGridWidth3;
        private Double m_PrintGridWidth4;
        /// <summary>
        /// Per-column widths supplied by the caller. The first constructor assigns only
        /// m_CellWidth, so m_CellWidth2 to m_CellWidth4 stay null when it is used.
        /// </summary>
        private Double[] m_CellWidth;
        private Double[] m_CellWidth2;
        private Double[] m_CellWidth3;
        private Double[] m_CellWidth4;
        /// <summary>
        /// Table width taken from buyTable_H after the optional portrait shrink and before the
        /// cell-sizing calls run.
        /// </summary>
        private float m_xrTableWidth;


        /// <summary>
        /// Source rows for the four sections. They are held as fields so that methods called after
        /// the constructor can reach them.
        /// </summary>
        DataTable saleDatatable;
        DataTable buyDatatable;
        DataTable incomeDatatable;
        DataTable outlayDatatable;

        /// <summary>
        /// Settings dictionary keyed by Korean setting names. The values are cast straight to bool
        /// or parsed, so each key read here must be present with a value of the matching type, or
        /// the cast or lookup throws.
        /// </summary>
        Dictionary<string, object> m_Items;

        private IContainer components;
        private DetailBand Detail;
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private ReportHeaderBand ReportHeader;
        private XRTable buyTable_D;
        private XRTableRow xrTbRow;
        private XRTableCell d_cname;
        private XRTableCell d_sale;
        private XRTableCell d_dc;
        private XRTableCell d_cash;
        private XRTableCell d_bank;
        private XRTableCell d_card;
        private XRTableCell d_bill;
        private XRTableCell d_totrecv;
        private XRTableCell d_sangge;
        private XRLabel lblDate;
        private XRLabel xrLabel1;
        private XRLabel lblOffices;
        private DetailReportBand buyTable_Report;
        private DetailBand Detail1;
        private DetailReportBand saleTable_Report;
        private DetailBand Detail2;
        private XRTable saleTable_D;
        private XRTableRow xrTableRow3;
        private XRTableCell d_cname2;
        private XRTableCell d_sale2;
        private XRTableCell d_dc2;
        private XRTableCell d_cash2;
        private XRTableCell d_bank2;
        private XRTableCell d_card2;
        private XRTableCell d_bill2;
        private XRTableCell d_totrecv2;
        private XRTableCell d_sangge2;
        private XRLabel xrLabel5;
        private XRLabel xrLabel4;
        private XRLabel xrLabel3;
        private XRLabel xrLabel2;
        private XRPanel xrPanel1;
        private XRLabel txtAllCash;
        private XRLabel txtAllBank;
        private XRLabel txtAllUnpaid;
        private XRLabel txtAllArrear;
        private XRLabel txtLastdayCash;
        private XRLabel txtLastdayBank;
        private XRLabel txtLastdayUnpaid;
        private XRLabel txtLastdayArrear;
        private XRLabel txtThedayUnpaid;
        private XRLabel txtThedayArrear;
        private XRLabel txtThedayBank;
        private XRLabel txtThedayCash;
        private XRLabel xrLabel10;
        private XRLabel xrLabel11;
        private XRLabel xrLabel12;
        private XRLabel xrLabel13;
        private XRLabel xrLabel6;
        private XRLabel xrLabel7;
        private XRLabel xrLabel8;
        private XRLabel xrLabel9;
        private DetailReportBand incomeTable_Report;
        private DetailBand Detail3;
        private XRTable xrTable2;
        private XRTableRow xrTableRow5;
        private XRTableCell income_acntname;
        private XRTableCell income_cash;
        private XRTableCell income_bank;
        private XRTableCell income_card;
        private XRTableCell income_tot;
        private DetailReportBand outlayTable_Report;
        private DetailBand Detail4;
        private XRTable xrTable3;
        private XRTableRow xrTableRow6;
        private XRTableCell outlay_acntname;
        private XRTableCell outlay_cash;
        private XRTableCell outlay_bank;
        private XRTableCell outlay_card;
        private XRTableCell outlay_tot;
        private XRTableCell income_2_d;
        private XRTableCell outlay_2_d;
        private GroupFooterBand GroupFooter1;
        private PageFooterBand PageFooter;
        private XRLabel txtPrintDate;
        private XRPageInfo xrPageInfo1;
        private XRPanel xrPanel2;
        private GroupFooterBand GroupFooter2;
        private XRPanel xrPanel3;
        private XRPanel xrPanel4;
        private XRCrossBandBox xrCrossBandBox1;
        private XRTableCell outlay_1_d;
        private XRTableCell income_1_d;
        private PageHeaderBand PageHeader;
        private XRLabel lblPHOffices;
        private XRLabel xrLabel14;
        private XRLabel lblPHDate;
        private GroupHeaderBand GroupHeader2;
        private XRTable saleTable_H;
        private XRTableRow xrTableRow2;
        private XRTableCell ph_cname2;
        private XRTableCell ph_sale2;
        private XRTableCell ph_dc2;
        private XRTableCell ph_cash2;
        private XRTableCell ph_bank2;
        private XRTableCell ph_card2;
        private XRTableCell ph_bill2;
        private XRTableCell ph_totrecv2;
        private XRTableCell ph_sangge2;
        private GroupHeaderBand GroupHeader1;
        private XRTable buyTable_H;
        private XRTableRow xrTableRow1;
        private XRTableCell ph_cname;
        private XRTableCell ph_sale;
        private XRTableCell ph_dc;
        private XRTableCell ph_cash;
        private XRTableCell ph_bank;
        private XRTableCell ph_card;
        private XRTableCell ph_bill;
        private XRTableCell ph_totrecv;
        private XRTableCell ph_sangge;
        private GroupHeaderBand GroupHeader3;
        private XRTable xrTable1;
        private XRTableRow xrTableRow4;
        private XRTableCell income_acntname_H;
        private XRTableCell income_1;
        private XRTableCell income_cash_H;
        private XRTableCell income_bank_H;
        private XRTableCell income_card_H;
        private XRTableCell income_tot_H;
        private XRTableCell income_2;
        private GroupHeaderBand GroupHeader4;
        private XRTable xrTable4;
        private XRTableRow xrTableRow7;
        private XRTableCell outlay_acntname_H;
        private XRTableCell outlay_1;
        private XRTableCell outlay_cash_H;
        private XRTableCell outlay_bank_H;
        private XRTableCell outlay_card_H;
        private XRTableCell outlay_tot_H;
        private XRTableCell outlay_2_H;

        /// <summary>
        /// Eight numeric column names of the sale data. They are listed in the same order as the
        /// eight entries of saleDetailName, so index i of one array pairs with index i of the
        /// other.
        /// </summary>
        string[] salenumericColumn
            = new string[] { "sumtot", "sumdc", "cash", "bank", "credit", "bill", "totrecv", "sangge" };
        /// <summary>
        /// Names of the eight numeric detail cells of the sale row, leaving out d_cname. The order
        /// matches salenumericColumn.
        /// </summary>
        string[] saleDetailName = new string[] {"d_sale",
                "d_dc",
                "d_cash",
                "d_bank",
                "d_card",
                "d_bill",
                "d_totrecv",
                "d_sangge"
            };
        /// <summary>
        /// Numeric columns of the income section, with the total last.
        /// </summary>
        string[] incomeNumericColumn
            = new string[] { "income_cash", "income_bank", "income_card", "income_tot" };

        /// <summary>
        /// Numeric columns of the outlay section, in the same cash, bank, card, total order as the
        /// income columns.
        /// </summary>
        string[] outlayNumericColumn
            = new string[] { "outlay_cash", "outlay_bank", "outlay_card", "outlay_tot" };


        /// <summary>
        /// Per-column flags for the four tables. Each buy and sale array has nine slots, one per
        /// cell in a buyTable_D or saleTable_D row; the income and outlay arrays have six slots.
        /// </summary>
        bool[] m_DeleteColumn = new bool[9];
        bool[] m_DeleteColumn2 = new bool[9];
        bool[] m_DeleteColumn3 = new bool[6];
        bool[] m_DeleteColumn4 = new bool[6];
        /// <summary>
        /// Key arrays sized to match the flag arrays of the same table.
        /// </summary>
        string[] sItemsKey = new string[9];
        string[] sItemsKey2 = new string[9];
        string[] sItemsKey3 = new string[6];
        string[] sItemsKey4 = new string[6];
        /// <summary>
        /// Header (_H) and detail (_D) cell slots per table, sized like the matching flag and key
        /// arrays so that the same index refers to the same column.
        /// </summary>
        XRTableCell[] xRTableCellKey_H = new XRTableCell[9];
        XRTableCell[] xRTableCellKey_H2 = new XRTableCell[9];
        XRTableCell[] xRTableCellKey_H3 = new XRTableCell[6];
        XRTableCell[] xRTableCellKey_H4 = new XRTableCell[6];
        XRTableCell[] xRTableCellKey_D = new XRTableCell[9];
        XRTableCell[] xRTableCellKey_D2 = new XRTableCell[9];
        XRTableCell[] xRTableCellKey_D3 = new XRTableCell[6];
        XRTableCell[] xRTableCellKey_D4 = new XRTableCell[6];

        /// <summary>
        /// Class constructor.
        /// </summary>
        public DailySumReportr(
            DataTable _buyDatatable, DataTable _saleDatatable, DataTable _incomeDatatable, DataTable _outlayDatatable,
            double[] CellWidth, string _date, double printGridWidth, string officeName, string[] txt, Dictionary<string, object> Items, string sType)
        {
            

            // Must run first, because every control referenced below is created here.
            InitializeComponent();



            // Runs before any sizing, so the key arrays are ready when SetCellSize and SetDetail
            // run.
            SetKeyValue();

            //데이터세팅
            this.buyDatatable = _buyDatatable;
            this.saleDatatable = _saleDatatable;

            this.incomeDatatable = _incomeDatatable;
            this.outlayDatatable = _outlayDatatable;

            this.m_PrintGridWidth = printGridWidth;

            //화면에서 세로인쇄 체크시 박스크기 조정
            if ((bool)Items["일계표(일반)_세로인쇄"])
            {
                // In portrait mode every section table and the cross-band box shrink to 69% of
                // their designed width. For example, a 1000-unit table becomes 690 units wide.
                // Items is read directly here because m_Items is not assigned until later.
                this.buyTable_H.WidthF = this.buyTable_H.WidthF * 0.69f;
                this.saleTable_H.WidthF = this.saleTable_H.WidthF * 0.69f;
                this.xrTable1.WidthF = this.xrTable1.WidthF * 0.69f;
                this.xrTable2.WidthF = this.xrTable2.WidthF * 0.69f;
                this.xrTable4.WidthF = this.xrTable4.WidthF * 0.69f;
                this.xrTable3.WidthF = this.xrTable3.WidthF * 0.69f;
                this.xrCrossBandBox1.WidthF = this.xrCrossBandBox1.WidthF * 0.69f;
            }


            // Captured after the shrink, so in portrait mode the width stored here is the reduced
            // one.
            this.m_xrTableWidth = this.buyTable_H.WidthF;
            this.m_CellWidth = CellWidth;
            this.m_Items = Items;
            // SetCellSize runs both before and after SetDetail, bracketing the detail setup with
            // the same sizing pass.
            SetCellSize();
            SetDetail();
            SetCellSize();

            //파라미터
            lblDate.Text = _date;
            lblOffices.Text = officeName;

            lblPHDate.Text = _date;
            lblPHOffices.Text = officeName;
            SetPageFooter(txt);

            // The printed date is the moment the report object is built, formatted yyyy.MM.dd and
            // inserted into a resource format string.
            txtPrintDate.Text = string.Format(J3Main.Properties.Resources.Str03663, DateTime.Now.ToString("yyyy.MM.dd"));

            //화면에서 세로인쇄 체크시 레이아웃 조정
            if ((bool)m_Items["일계표(일반)_세로인쇄"])
            {
                // Switches the page to portrait and narrows the page. The header labels are set to
                // a width of 756, and the three panels to 757, so they fit the narrower page.
                this.Landscape = false;
                m_xrTableWidth = this.buyTable_H.WidthF*0.69f;
                this.PageWidth = 806;  //A4

                // Only the width changes here; each label keeps its designed height.
                ChangexrLabelSizeF(this.lblDate);
                ChangexrLabelSizeF(this.xrLabel1);
                ChangexrLabelSizeF(this.txtPrintDate);
                ChangexrLabelSizeF(this.lblPHDate);
                ChangexrLabelSizeF(this.xrLabel14);
                this.xrPanel2.SizeF = new SizeF(757f, 24.5098f);
                this.xrPanel1.SizeF = new SizeF(757f, 136.0294f);
                this.xrPanel3.SizeF = new SizeF(757f, 1f);

            }

            //일계표 판매/매입/입금/출금 리포트만 출력
            if (sType == "saleonly")
            {
                // With "saleonly", only the sale section and GroupFooter2 stay visible; "buyonly"
                // mirrors this for the buy section. Any other sType, including null, keeps all
                // four sections and hides only GroupFooter2.
                this.buyTable_Report.Visible = false;
                this.incomeTable_Report.Visible = false;
                this.outlayTable_Report.Visible = false;
                this.GroupFooter1.Visible = false;
            }
            else if (sType == "buyonly")
            {
                this.saleTable_Report.Visible = false;
                this.incomeTable_Report.Visible = false;
                this.outlayTable_Report.Visible = false;
                this.GroupFooter1.Visible = false;
            }
            else
            {
                this.GroupFooter2.Visible = false;
            }



            int fontsize;

            // The font size setting is converted to an int, which drives both the detail cell font
            // and the row height chosen below.
            fontsize = GMod.ConvertToInt(m_Items["일계표(일반)인쇄_폰트크기"].ToString());

            // The BeforePrint handler is attached once per report instance.
            this.BeforePrint += DailySumReportr_BeforePrint;

            //폰트적용
            foreach (XRTableCell tableCell in new XRTableCell[] 
            { d_cname, d_sale, d_dc, d_cash, d_bank, d_card, d_bill, d_totrecv, d_sangge  
                ,d_cname2, d_sale2, d_dc2, d_cash2, d_bank2, d_card2, d_bill2, d_totrecv2, d_sangge2
                ,income_acntname, income_1_d, income_cash, income_bank, income_card, income_tot, income_2_d
                ,outlay_acntname, outlay_1_d, outlay_cash, outlay_bank, outlay_card, outlay_tot, outlay_2_d
            })
            {
                // Only the 32 detail cells get the configured font: nine buy cells, nine sale
                // cells, seven income cells and seven outlay cells. Header cells keep their
                // designed font.
                tableCell.Font = new Font("맑은 고딕", fontsize, FontStyle.Regular);
            }

            // Row height follows the font size. For example, size 9 gives 25 and size 12 gives 28.
            // Any size outside 7 to 12, such as 6 or 14, falls back to 30.
            float rowHeight = 30;
            switch (fontsize)
            {
                case 7: rowHeight = 18; break;
                case 8: rowHeight = 22; break;
                case 9: rowHeight = 25; break;
                case 10: rowHeight = 26; break;
                case 11: rowHeight = 27; break;
                case 12: rowHeight = 28; break;
                default: rowHeight = 30; break;
            }

            // Each detail band is set to the same height as its table, so rows print without extra
            // gaps. Detail1 holds the buy table, Detail2 the sale table, Detail3 income (xrTable2)
            // and Detail4 outlay (xrTable3).
            this.Detail1.HeightF = buyTable_D.HeightF = rowHeight;
            this.Detail2.HeightF = saleTable_D.HeightF = rowHeight;

            this.Detail3.HeightF = xrTable2.HeightF = rowHeight;
            this.Detail4.HeightF = xrTable3.HeightF = rowHeight;

            // Margins are set last and read m_Items, which by now has been assigned.
            SetPageMargins();
        }

        /// <summary>
        /// Same flow as the first constructor, but with separate column widths and grid widths for
        /// each of the four sections, handled by SetCellSize2 and SetDetail2. It also adds two
        /// options read from Items: hiding the bottom summary labels and switching the first column
        /// headers to abbreviated-name captions.
        /// </summary>
        public DailySumReportr(
           DataTable _buyDatatable, DataTable _saleDatatable, DataTable _incomeDatatable, DataTable _outlayDatatable,
           double[] CellWidth, double[] CellWidth2, double[] CellWidth3, double[] CellWidth4, string _date, double printGridWidth, double printGridWidth2, double printGridWidth3, double printGridWidth4, string officeName, string[] txt, Dictionary<string, object> Items, string sType)
        {
            // The order of setup steps matches the first constructor. InitializeComponent runs
            // before anything touches a control.
            InitializeComponent();

            SetKeyValue();

            this.buyDatatable = _buyDatatable;
            this.saleDatatable = _saleDatatable;

            this.incomeDatatable = _incomeDatatable;
            this.outlayDatatable = _outlayDatatable;

            this.m_PrintGridWidth = printGridWidth;
            this.m_PrintGridWidth2 = printGridWidth2;
            this.m_PrintGridWidth3 = printGridWidth3;
            this.m_PrintGridWidth4 = printGridWidth4;
            //화면에서 세로인쇄 체크시 박스크기 조정
            if ((bool)Items["일계표(일반)_세로인쇄"])
            {
                this.buyTable_H.WidthF = this.buyTable_H.WidthF * 0.69f;
                this.saleTable_H.WidthF = this.saleTable_H.WidthF * 0.69f;
                this.xrTable1.WidthF = this.xrTable1.WidthF * 0.69f;
                this.xrTable2.WidthF = this.xrTable2.WidthF * 0.69f;
                this.xrTable4.WidthF = this.xrTable4.WidthF * 0.69f;
                this.xrTable3.WidthF = this.xrTable3.WidthF * 0.69f;
                this.xrCrossBandBox1.WidthF = this.xrCrossBandBox1.WidthF * 0.69f;
            }

            this.m_xrTableWidth = this.buyTable_H.WidthF;
            this.m_CellWidth = CellWidth;
            this.m_CellWidth2 = CellWidth2;
            this.m_CellWidth3 = CellWidth3;
            this.m_CellWidth4 = CellWidth4;
            this.m_Items = Items;
            // The second-constructor counterparts of the sizing and detail calls, in the same
            // before-and-after order.
            SetCellSize2();
            SetDetail2();
            SetCellSize2();

            //파라미터
            lblDate.Text = _date;
            lblOffices.Text = officeName;

            lblPHDate.Text = _date;
            lblPHOffices.Text = officeName;
            SetPageFooter(txt);

            txtPrintDate.Text = string.Format(J3Main.Properties.Resources.Str03663, DateTime.Now.ToString("yyyy.MM.dd"));

            //화면에서 세로인쇄 체크시 레이아웃 조정
            if ((bool)m_Items["일계표(일반)_세로인쇄"])
            {
                this.Landscape = false;
                m_xrTableWidth = this.buyTable_H.WidthF * 0.69f;
                this.PageWidth = 806;   //A4

                ChangexrLabelSizeF(this.lblDate);
                ChangexrLabelSizeF(this.xrLabel1);
                ChangexrLabelSizeF(this.txtPrintDate);
                ChangexrLabelSizeF(this.lblPHDate);
                ChangexrLabelSizeF(this.xrLabel14);
                this.xrPanel2.SizeF = new SizeF(757f, 24.5098f);
                this.xrPanel1.SizeF = new SizeF(757f, 136.0294f);
                this.xrPanel3.SizeF = new SizeF(757f, 1f);
            }



            //일계표 판매/매입/입금/출금 리포트만 출력
            if (sType == "saleonly")
            {
                this.buyTable_Report.Visible = false;
                this.incomeTable_Report.Visible = false;
                this.outlayTable_Report.Visible = false;
                this.GroupFooter1.Visible = false;
            }
            else if (sType == "buyonly")
            {
                this.saleTable_Report.Visible = false;
                this.incomeTable_Report.Visible = false;
                this.outlayTable_Report.Visible = false;
                this.GroupFooter1.Visible = false;
            }
            else
            {
                this.GroupFooter2.Visible = false;
            }

            //하단영역
            if ((bool)Items["일계표_하단인쇄"] == false) {
                xrLabel2.Visible = false;
                xrLabel3.Visible = false;
                xrLabel4.Visible = false;
                xrLabel5.Visible = false;
                xrLabel6.Visible = false;
                xrLabel7.Visible = false;
                xrLabel8.Visible = false;
                xrLabel9.Visible = false;
                xrLabel10.Visible = false;
                xrLabel11.Visible = false;
                xrLabel12.Visible = false;
                xrLabel13.Visible = false;

                txtThedayArrear.Visible = false;
                txtThedayBank.Visible = false;
                txtThedayCash.Visible = false;
                txtThedayUnpaid.Visible = false;
                txtLastdayArrear.Visible = false;
                txtLastdayBank.Visible = false;
                txtLastdayCash.Visible = false;
                txtLastdayUnpaid.Visible = false;
                txtAllArrear.Visible = false;
                txtAllBank.Visible = false;
                txtAllCash.Visible = false;
                txtAllUnpaid.Visible = false;
            }


            //약칭 매입/매출처
            if ((bool)Items["일계표_매입/매출처약칭사용"])
            {
                // Replaces only the header captions of the first buy and sale columns. Detail cell
                // content is left unchanged.
                ph_cname.Text = "매입처(약칭)";
                ph_cname2.Text = "매출처(약칭)";
            }

            int fontsize;

            fontsize = GMod.ConvertToInt(m_Items["일계표(일반)인쇄_폰트크기"].ToString());

            this.BeforePrint += DailySumReportr_BeforePrint;

            //폰트적용
            foreach (XRTableCell tableCell in new XRTableCell[] 
            { d_cname, d_sale, d_dc, d_cash, d_bank, d_card, d_bill, d_totrecv, d_sangge  
                ,d_cname2, d_sale2, d_dc2, d_cash2, d_bank2, d_card2, d_bill2, d_totrecv2, d_sangge2
                ,income_acntname, income_1_d, income_cash, income_bank, income_card, income_tot, income_2_d
                ,outlay_acntname, outlay_1_d, outlay_cash, outlay_bank, outlay_card, outlay_tot, outlay_2_d
            })
            {
                tableCell.Font = new Font("맑은 고딕", fontsize, FontStyle.Regular);
            }

            float rowHeight = 30;
            switch (fontsize)
            {
                case 7: rowHeight = 18; break;
                case 8: rowHeight = 22; break;
                case 9: rowHeight = 25; break;
                case 10: rowHeight = 26; break;
                case 11: rowHeight = 27; break;
                case 12: rowHeight = 28; break;
                default: rowHeight = 30; break;
            }

            this.Detail1.HeightF = buyTable_D.HeightF = rowHeight;
            this.Detail2.HeightF = saleTable_D.HeightF = rowHeight;

            this.Detail3.HeightF = xrTable2.HeightF = rowHeight;
            this.Detail4.HeightF = xrTable3.HeightF = rowHeight;

            SetPageMargins();
        }

        /// <summary>
        /// Applies custom margins only when the margin-use flag in m_Items is true; otherwise the
        /// designed margins stay in place. The four margin values are parsed as millimetres and
        /// converted to report units with GetDpi.
        /// </summary>
        void SetPageMargins()
        {
            //인쇄설정 마진 사용시 마진 조정
            if ((bool)m_Items["일계표(일반)인쇄설정_마진_사용여부"])
            {
                // double.Parse follows the current culture, and any value that cannot be parsed
                // throws FormatException.
                double dLeft = double.Parse(m_Items["일계표(일반)인쇄설정_마진_왼쪽"].ToString());
                double dRight = double.Parse(m_Items["일계표(일반)인쇄설정_마진_오른쪽"].ToString());
                double dTop = double.Parse(m_Items["일계표(일반)인쇄설정_마진_위쪽"].ToString());
                double dBottom = double.Parse(m_Items["일계표(일반)인쇄설정_마진_아래쪽"].ToString());

                double dpi = GetDpi();

                // Millimetres become inches (divide by 25.4) and then units (multiply by dpi),
                // truncated toward zero. For example, 10 mm gives 10 / 25.4 * 103 = 40.55, stored
                // as 40.
                int top = (int)((dTop / 25.4) * dpi);
                int bottom = (int)((dBottom / 25.4) * dpi);
                int Left = (int)((dLeft / 25.4) * dpi);
                int Right = (int)((dRight / 25.4) * dpi);

                // Margins takes its arguments in left, right, top, bottom order, which is why the
                // locals are passed in that sequence.
                base.Margins = new System.Drawing.Printing.Margins(Left, Right, top, bottom);
            }
        }

        /// <summary>
        /// Supplies the dots-per-inch factor used by SetPageMargins. The value returned is 103 in
        /// both paths.
        /// </summary>
        public double GetDpi()
        {
            // Looks up the WPF presentation source of the application's main window; its result
            // does not change the value returned.
            System.Windows.PresentationSource source = System.Windows.PresentationSource.FromVisual(System.Windows.Application.Current.MainWindow);
            if ((source != null) && (source.CompositionTarget != null))
            {
                return 103d;
            }
            return 103d;
        }


        private void ChangexrLabelSizeF(XRLabel xrLabel)
        {
            // Keeps the label's height and sets its width to 756, matching the portrait page
            // layout.
            xrLabel.SizeF = new SizeF(756f, xrLabel.SizeF.Height);
        }

        private void ChangeXRLineLocationF(XRLine xrLine)
        {
            // Moves the line to x = 756 at the top of its container.
            xrLine.LocationFloat = new DevExpress.Utils.PointFloat(756f, 0f);
        }

        private void ChangeXRLineSize(XRLine xrLine)
        {
            // Gives the line a fixed size of 756 by 2.
            xrLine.SizeF = new SizeF(756f, 2f);
        }
    }
}

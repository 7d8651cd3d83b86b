/*
 * Builds a printed A4 order sheet with DevExpress XtraReports from an order master row, a detail
 * table, an office row, a customer row and caller-supplied shipping and bank text. The constructor
 * stores these in fields, then runs InitData, SetHeader, SetDetail and SetBottom in that order.
 * InitData queries GVar.Db for two contact rows that the SetHeader path (SetOrder and SetDelivery)
 * prints. SetDetail copies the detail rows into a new table, pads it to twenty rows and binds the
 * Detail band cells and footer totals to it. SetBottom writes the shipping text into the report
 * footer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows; 

namespace J3Main.BaseClasses.Report {
    using System.Drawing.Printing;
    using DevExpress.XtraReports.UI;

    /// <summary>
    /// Summary description for PrineLorSaleOrdReport.
    /// </summary>
    public class PrineLorSaleOrdReport : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Must provide midx, orddate and deliverydate, and must not be null, because SetHeader
        /// reads it without a check.
        /// </summary>
        public DataRow m_DataRowMst;
        /// <summary>
        /// Read only by SetDetail, which copies the qualifying rows into its own table, so the
        /// report never binds to this table directly.
        /// </summary>
        public DataTable m_DataTablePrintData;
        /// <summary>
        /// May be null, in which case the issuing office labels print blank.
        /// </summary>
        public DataRow m_DataRowOffice;
        /// <summary>
        /// May be null, in which case the ordering customer labels print blank and the contact
        /// lookups use -1.
        /// </summary>
        public DataRow m_DataRowCustomer;

        /// <summary>
        /// Loaded in InitData from customer_contact, and null when the lookup returns no row.
        /// </summary>
        public DataRow m_DataRowCusContact;                 // 발주처 담당자
        /// <summary>
        /// Loaded in InitData from employees, and null when the lookup returns no row.
        /// </summary>
        public DataRow m_DataRowCustCharg_Detail;           // 발주처 담당자 상세

        /// <summary>
        /// Disposed in Dispose only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;

        // Shipping Datas
        private string m_ShippingName = "";
        /// <summary>
        /// The shipping fields are consumed only by SetBottom, which overwrites the designer
        /// placeholder text in the footer labels with them.
        /// </summary>
        private string m_ShippingTel = "";
        private string m_ShippingAddress = "";
        private string m_ShippingMemo = "";
        /// <summary>
        /// Unlike the shipping fields, the bank text is printed in the issuing office block by
        /// SetDelivery, not in the footer.
        /// </summary>
        private string m_Banks = "";

        /// <summary>
        /// The shipping strings and the bank text are copied into fields and printed as-is by
        /// SetBottom and SetDelivery. _printCopyTable must contain the seq, pname, pnorm, qty,
        /// price, sup_amt, vat, tot_amt and data_created columns.
        /// </summary>
        public PrineLorSaleOrdReport(DataRow _dtRowMst, DataTable _printCopyTable, DataRow _dtRowOffice, DataRow _dtRowCust, string _fbcust2Name, string _tel, string _address, string _memo, string _banks) {
            // Must run first, because the Set* methods below write into controls created here.
            InitializeComponent();

            // Data Set
            m_DataRowMst = _dtRowMst;               // 주문 Mst Data
            m_DataTablePrintData = _printCopyTable; // 주문 Detail Data
            m_DataRowOffice = _dtRowOffice;         // 수신처
            m_DataRowCustomer = _dtRowCust;         // 발주처

            // These assignments must precede the Set* calls below, which read the fields rather
            // than the constructor arguments.
            m_ShippingName = _fbcust2Name;
            m_ShippingTel = _tel;
            m_ShippingAddress = _address;
            m_ShippingMemo = _memo;
            m_Banks = _banks;

            // 데이터 가져오기
            InitData();

            // 상단 부분 셋팅
            SetHeader();

            // 주문 부분 셋팅
            SetDetail();

            // 하단 부분 셋팅
            SetBottom();
        }

        #region // InitData(); : 발주처 담당자 정보 가져오기
        /// <summary>
        /// This runs before SetHeader because SetOrder and SetDelivery read the two rows loaded
        /// here.
        /// </summary>
        private void InitData() {
            // One string is reused for both queries. Each query is built and run before the next
            // String.Format overwrites it.
            String sqlstr = "";
            // Stays -1 when no customer row is given. The lookup still runs with -1, and SetOrder
            // and SetDelivery treat a missing result row as blank text.
            int custCode = -1;
            // Holds the customer's charge_code, which selects an employees row rather than a
            // customer_contact row.
            int customderPersonCode = -1;

            #region // 발주처 정보 가져오기
            // Without this check the two column reads below would throw on a missing customer.
            if (m_DataRowCustomer != null) {
                // Both codes are converted to int before being formatted into the query text, so
                // each WHERE clause compares against a plain number.
                custCode = GMod.ConvertToInt(m_DataRowCustomer["code"]);
                customderPersonCode = GMod.ConvertToInt(m_DataRowCustomer["charge_code"]);
            }

            // 발주처 담당자 정보
            sqlstr = String.Format("SELECT * FROM customer_contact AS c WHERE c.ccode = {0}", custCode);
            // The contact is looked up by the customer code. The first row returned becomes the
            // contact shown beside the ordering customer.
            m_DataRowCusContact = GVar.Db.GetDataRow(sqlstr);
            // 발주처 담당자 상세정보
            sqlstr = String.Format("SELECT s.name, s.hpno, s.telno FROM employees AS s WHERE s.code = {0}", customderPersonCode);
            // This row comes from employees, keyed by the customer's charge_code. SetDelivery
            // prints it as the issuing office's contact, not the customer's.
            m_DataRowCustCharg_Detail = GVar.Db.GetDataRow(sqlstr);
            #endregion
        }
        #endregion


        #region // SetHeader();      : 상단 부분 셋팅
        /// <summary>
        /// Reads m_DataRowMst with no null check. A missing midx, orddate or deliverydate column
        /// makes the indexer throw before any label is set.
        /// </summary>
        private void SetHeader() {
            // 문서번호
            if (m_DataRowMst["midx"].ToString().Equals("-1")) {
                // An order number of -1 prints only the prefix, with no number.
                lblMidx.Text = "주문번호 : No.";
            } else {
                // For example, a midx of 1234 prints as "주문번호 : No.1234".
                lblMidx.Text = String.Format("주문번호 : No.{0}", m_DataRowMst["midx"].ToString());
            }
            // DateTime.Parse throws when orddate or deliverydate is empty or unparseable. Both are
            // required in m_DataRowMst.
            xrLabel_ordDate.Text = String.Format("주문일자 : {0}", DateTime.Parse(m_DataRowMst["orddate"].ToString()).ToString("yyyy-MM-dd"));
            // Formatting with "yyyy-MM-dd" drops any time part that the stored value carries.
            xrLabel_DeliveryDate.Text = String.Format("납품일자 : {0}", DateTime.Parse(m_DataRowMst["deliverydate"].ToString()).ToString("yyyy-MM-dd"));

            // 발주처
            SetOrder();
            // 납품처
            SetDelivery();
        }
        #endregion

        #region // SetOrder();       : 발주처정보 셋팅하기
        /// <summary>
        /// Fills the labels in the left header cell (xrTableCell1), which ReportHeader prints once
        /// at the top of the report.
        /// </summary>
        private void SetOrder() {
            if (m_DataRowCustomer != null) {
                // Each field goes through ToString, so DBNull columns print as empty text.
                xrLabel_Customer.Text = String.Format("{0}", m_DataRowCustomer["comp_name"].ToString());
                xrLabel_OrderName.Text = String.Format("대표 : {0}", m_DataRowCustomer["ceo_name"].ToString());
                // The main and detail address parts are joined with one space. If the detail part
                // is empty, the result ends in a trailing space.
                xrLabel_Address.Text = String.Format("{0} {1}", m_DataRowCustomer["addr_m"].ToString(), m_DataRowCustomer["addr_d"].ToString());
            } else {
                // These fallbacks keep the "대표 : " prefix so the layout matches the filled case.
                xrLabel_Customer.Text = "";
                // The blank case rewrites the designer default text, so each label ends up with
                // the same text whether or not the constructor sets it.
                xrLabel_OrderName.Text = "대표 : ";
                xrLabel_Address.Text = "";
            }

            // A null contact row leaves the label blank instead of throwing.
            if (m_DataRowCusContact != null) {
                // Name and mobile number are joined by one space. With both columns empty, the
                // label holds a single space.
                xrLabel_CustTel.Text = String.Format("{0} {1}", m_DataRowCusContact["name"].ToString(), m_DataRowCusContact["hpno"].ToString());
            } else {
                xrLabel_CustTel.Text = "";
            }
        }
        #endregion
        #region // SetDelivery();    : 수신처 정보 셋팅하기
        /// <summary>
        /// Fills the labels in the right header cell (xrTableCell2), beside the customer block that
        /// SetOrder fills.
        /// </summary>
        private void SetDelivery() {
            if (m_DataRowOffice != null) {
                xrLabel_Office.Text = String.Format("{0}", m_DataRowOffice["comp_name"].ToString());
                // comp_sn is printed next to the "사 업 자" title label (xrLabel1) in the same cell.
                xrLabel_OfficeNumber.Text = String.Format("{0}", m_DataRowOffice["comp_sn"].ToString());
                xrLabel_OfficeName.Text = String.Format("대표 : {0}", m_DataRowOffice["ceo_name"].ToString());
                xrLabel_OfficeAddress.Text = String.Format("{0} {1}", m_DataRowOffice["addr_m"].ToString(), m_DataRowOffice["addr_d"].ToString());
            } else {
                xrLabel_Office.Text = "";
                xrLabel_OfficeNumber.Text = "";
                xrLabel_OfficeName.Text = "대표 : ";
                xrLabel_OfficeAddress.Text = "";
            }

            // Only the name and mobile number are shown, and telno is read but not printed.
            if (m_DataRowCustCharg_Detail != null) {
                // This row comes from the employees lookup in InitData, so the name and mobile
                // number belong to the customer's charge_code person.
                xrLabel_OfficeTel.Text = String.Format("{0} {1}", m_DataRowCustCharg_Detail["name"].ToString(), m_DataRowCustCharg_Detail["hpno"].ToString());
            } else {
                xrLabel_OfficeTel.Text = "";
            }

            // The bank text is printed as passed in, with no null check. A null value formats to
            // an empty string.
            xrLabel_OfficeBank.Text = String.Format("{0}", m_Banks);
        }
        #endregion

        #region // SetDetail();      : Detail 입력하기
        /// <summary>
        /// The new table renames several source columns: seq becomes index, qty becomes qnt,
        /// sup_amt becomes amount, vat becomes tax and tot_amt becomes total. The bindings below
        /// use the new names, so a renamed column here must be renamed there too.
        /// </summary>
        private void SetDetail() {
            DataTable dt = new DataTable();
            // One variable is reused for every column. Each column object is created anew and
            // added immediately, so the reuse does not share columns.
            DataColumn FieldColumn = null;

            // 주문서 번호
            FieldColumn = new DataColumn("index", typeof(string)); dt.Columns.Add(FieldColumn);
            // 상품명
            FieldColumn = new DataColumn("pname", typeof(string)); dt.Columns.Add(FieldColumn);
            // 제품규격
            FieldColumn = new DataColumn("pnorm", typeof(string)); dt.Columns.Add(FieldColumn);
            // 수량
            FieldColumn = new DataColumn("qnt", typeof(double)); dt.Columns.Add(FieldColumn);
            // 단가
            FieldColumn = new DataColumn("price", typeof(double)); dt.Columns.Add(FieldColumn);
            // 공급가액
            FieldColumn = new DataColumn("amount", typeof(double)); dt.Columns.Add(FieldColumn);
            // 부가세
            FieldColumn = new DataColumn("tax", typeof(double)); dt.Columns.Add(FieldColumn);
            // 금액합계
            FieldColumn = new DataColumn("total", typeof(double)); dt.Columns.Add(FieldColumn);

            // 가져온 Data 다시 Source 넣기
            foreach (DataRow _dtRowData in m_DataTablePrintData.Rows) {
                // Source rows with an empty data_created are skipped entirely. They neither print
                // nor count toward the row count used for padding, and never reach the page
                // totals.
                if (string.IsNullOrEmpty(_dtRowData["data_created"].ToString()))
                    continue;

                // NewRow takes the schema of dt, not of the source table, so only the eight
                // columns declared above exist on item.
                DataRow item = dt.NewRow();
                // The seq value is printed as text in the NO column, so it is not renumbered after
                // skipped rows.
                item["index"] = _dtRowData["seq"].ToString();
                // Text columns go through ToString, so a DBNull product name or specification
                // becomes an empty string rather than DBNull.
                item["pname"] = _dtRowData["pname"].ToString();
                item["pnorm"] = _dtRowData["pnorm"].ToString();
                // Double.Parse throws on an empty or non-numeric value and uses the current
                // culture. Every row that passes the data_created check must therefore carry
                // parseable qty, price, sup_amt, vat and tot_amt.
                item["qnt"] = Double.Parse(_dtRowData["qty"].ToString());
                // A value such as "1,500" parses under cultures that use a comma as the group
                // separator but fails under cultures that use it as the decimal mark.
                item["price"] = Double.Parse(_dtRowData["price"].ToString());
                item["amount"] = Double.Parse(_dtRowData["sup_amt"].ToString());
                item["tax"] = Double.Parse(_dtRowData["vat"].ToString());
                item["total"] = Double.Parse(_dtRowData["tot_amt"].ToString());
                // Rows are added in source order, so the printed order follows
                // m_DataTablePrintData.Rows after the skipped rows are removed.
                dt.Rows.Add(item);
            }
            // Pads the table to twenty rows so the grid always fills the same space on the page.
            // For example, 5 real items get 15 blank rows added. Blank rows hold DBNull in every
            // column, so their bound cells print empty. With twenty or more items nothing is
            // added, and the Detail band continues onto later pages.
            if (dt.Rows.Count < 20) {
                // For example, 0 qualifying rows give a loopCount of 20, and 19 rows give 1. The
                // condition prevents a negative count when there are more than twenty rows.
                int loopCount = 20 - dt.Rows.Count;

                for (int i = 0; i < loopCount; i++) {
                    DataRow item = dt.NewRow();
                    // Each blank row is added without values, so every column keeps its default of
                    // DBNull.
                    dt.Rows.Add(item);
                }
            }

            // DataSource is assigned before the bindings below, which reference it. The report
            // then iterates the rebuilt table, not m_DataTablePrintData.
            DataSource = dt;
            // Each binding takes the column name from dt, and each bound cell prints once for
            // every row of dt, including the padding rows.
            d_No.DataBindings.Add("Text", DataSource, "index");
            d_Pname.DataBindings.Add("Text", DataSource, "pname");
            d_Pnorm.DataBindings.Add("Text", DataSource, "pnorm");
            // "{0:#,##0.####}" groups thousands and keeps up to four decimals. For example, 1234.5
            // prints "1,234.5", 3 prints "3" and 0.12345 rounds to "0.1235".
            d_Qnt.DataBindings.Add("Text", DataSource, "qnt", "{0:#,##0.####}");
            // Price, amount and tax share the quantity format, so a whole-number price such as
            // 15000 prints as "15,000" with no decimal point.
            d_Price.DataBindings.Add("Text", DataSource, "price", "{0:#,##0.####}");
            d_Amount.DataBindings.Add("Text", DataSource, "amount", "{0:#,##0.####}");
            d_Tax.DataBindings.Add("Text", DataSource, "tax", "{0:#,##0.####}");
            d_Total.DataBindings.Add("Text", DataSource, "total", "{0:#,##0.####}");

            // 합계에 대한 필드 데이터 바인딩
            pf_Qnt.DataBindings.Add("Text", DataSource, "qnt", "{0:#,##0.#####}");
            // pf_Qnt and pf_Total carry summaries that run over the whole report, so the footer shows
            // the order totals. Amount, price and tax have no footer total.
            pf_Total.DataBindings.Add("Text", DataSource, "total", "{0:#,##0.#####}");

            // 두줄이상안되게
            d_Pname.CanGrow = false;
            // With CanGrow off, the product name and specification cells keep a fixed height. Long
            // text is clipped rather than stretching the row, so the padded rows keep a uniform
            // height.
            d_Pnorm.CanGrow = false;
        }
        #endregion
        #region // SetBottom();      : 하단 부분 셋팅
        /// <summary>
        /// The labels written here live in ReportFooter, so this text prints once, after the last
        /// detail row and below the totals table.
        /// </summary>
        private void SetBottom() {
            // 받는사람
            memo_receiver.Text = String.Format("{0}", m_ShippingName);
            // 연락처
            memo_tel.Text = String.Format("{0}", m_ShippingTel);
            // 주소
            memo_Address.Text = String.Format("{0}", m_ShippingAddress);
            // 메모
            memo_memo.Text = String.Format("{0}", m_ShippingMemo);
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer component container is disposed here. The data rows and tables are
            // owned by the caller.
            if (disposing && (components != null))
            {
                // components is the designer container. The report bands and controls are released
                // by base.Dispose.
                components.Dispose();
            }
            // Runs whether or not disposing is true, so the base report can release its own
            // resources in both cases.
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrineLorSaleOrdReport));
            DevExpress.XtraReports.UI.XRSummary xrSummary1 = new DevExpress.XtraReports.UI.XRSummary();
            DevExpress.XtraReports.UI.XRSummary xrSummary2 = new DevExpress.XtraReports.UI.XRSummary();
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.xrTable5 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow5 = new DevExpress.XtraReports.UI.XRTableRow();
            this.d_No = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_Pname = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_Pnorm = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_Qnt = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_Price = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_Amount = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_Tax = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_Total = new DevExpress.XtraReports.UI.XRTableCell();
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            this.xrTable2 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow6 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell5 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell6 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell7 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell8 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell9 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell10 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell11 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell12 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTable1 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow2 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrLabel_CustTel_title = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel_CustNumber_title = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel_Customer_title = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel_Address = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel_CustTel = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel_AddressTitle = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel_OrderName = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel_CustNumber = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel_Customer = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel_ordDate = new DevExpress.XtraReports.UI.XRLabel();
            this.xrTableCell2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrLabel6 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel2 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel_Office_title = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel_OfficeBank = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel_OfficeTel = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel_OfficeAddress = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel4 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel_OfficeName = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel_OfficeNumber = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel_Office = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel_DeliveryDate = new DevExpress.XtraReports.UI.XRLabel();
            this.xrTable_PH1 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow1 = new DevExpress.XtraReports.UI.XRTableRow();
            this.ph_Title_Report = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrPictureBox1 = new DevExpress.XtraReports.UI.XRPictureBox();
            this.lbl_Title_Report = new DevExpress.XtraReports.UI.XRLabel();
            this.lblMidx = new DevExpress.XtraReports.UI.XRLabel();
            this.memo_memo = new DevExpress.XtraReports.UI.XRLabel();
            this.memo_Address = new DevExpress.XtraReports.UI.XRLabel();
            this.memo_tel = new DevExpress.XtraReports.UI.XRLabel();
            this.memo_receiver = new DevExpress.XtraReports.UI.XRLabel();
            this.xrTable_PF = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow10 = new DevExpress.XtraReports.UI.XRTableRow();
            this.pf_No = new DevExpress.XtraReports.UI.XRTableCell();
            this.합계 = new DevExpress.XtraReports.UI.XRTableCell();
            this.pf_Pnorm = new DevExpress.XtraReports.UI.XRTableCell();
            this.pf_Qnt = new DevExpress.XtraReports.UI.XRTableCell();
            this.pf_Price = new DevExpress.XtraReports.UI.XRTableCell();
            this.pf_Amount = new DevExpress.XtraReports.UI.XRTableCell();
            this.pf_Tax = new DevExpress.XtraReports.UI.XRTableCell();
            this.pf_Total = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow13 = new DevExpress.XtraReports.UI.XRTableRow();
            this.pf_Title_Memo = new DevExpress.XtraReports.UI.XRTableCell();
            this.pf_Remarks = new DevExpress.XtraReports.UI.XRTableCell();
            this.ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
            this.ReportFooter = new DevExpress.XtraReports.UI.ReportFooterBand();
            this.xrLabel5 = new DevExpress.XtraReports.UI.XRLabel();
            this.memo_Address_title = new DevExpress.XtraReports.UI.XRLabel();
            this.memo_tel_title = new DevExpress.XtraReports.UI.XRLabel();
            this.memo_receiver_title = new DevExpress.XtraReports.UI.XRLabel();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable_PH1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable_PF)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrTable5});
            this.Detail.Dpi = 100F;
            this.Detail.DrillDownExpanded = false;
            this.Detail.HeightF = 30F;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.Detail.SnapLinePadding = new DevExpress.XtraPrinting.PaddingInfo(10, 10, 10, 0, 100F);
            this.Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrTable5
            // 
            this.xrTable5.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTable5.Dpi = 100F;
            this.xrTable5.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrTable5.Name = "xrTable5";
            this.xrTable5.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow5});
            this.xrTable5.SizeF = new System.Drawing.SizeF(715.6851F, 30F);
            this.xrTable5.StylePriority.UseBorders = false;
            // 
            // xrTableRow5
            // 
            this.xrTableRow5.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.d_No,
            this.d_Pname,
            this.d_Pnorm,
            this.d_Qnt,
            this.d_Price,
            this.d_Amount,
            this.d_Tax,
            this.d_Total});
            this.xrTableRow5.Dpi = 100F;
            this.xrTableRow5.Name = "xrTableRow5";
            this.xrTableRow5.Weight = 0.75;
            // 
            // d_No
            // 
            this.d_No.Dpi = 100F;
            this.d_No.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.d_No.Name = "d_No";
            this.d_No.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.d_No.StylePriority.UseFont = false;
            this.d_No.StylePriority.UsePadding = false;
            this.d_No.StylePriority.UseTextAlignment = false;
            this.d_No.Text = "1";
            this.d_No.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.d_No.Weight = 0.13608066773051183;
            // 
            // d_Pname
            // 
            this.d_Pname.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.d_Pname.Dpi = 100F;
            this.d_Pname.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.d_Pname.Name = "d_Pname";
            this.d_Pname.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.d_Pname.StylePriority.UseBorders = false;
            this.d_Pname.StylePriority.UseFont = false;
            this.d_Pname.StylePriority.UsePadding = false;
            this.d_Pname.StylePriority.UseTextAlignment = false;
            this.d_Pname.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.d_Pname.Weight = 0.5816820120796269;
            // 
            // d_Pnorm
            // 
            this.d_Pnorm.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.d_Pnorm.Dpi = 100F;
            this.d_Pnorm.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.d_Pnorm.Name = "d_Pnorm";
            this.d_Pnorm.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.d_Pnorm.StylePriority.UseBorders = false;
            this.d_Pnorm.StylePriority.UseFont = false;
            this.d_Pnorm.StylePriority.UsePadding = false;
            this.d_Pnorm.StylePriority.UseTextAlignment = false;
            this.d_Pnorm.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.d_Pnorm.Weight = 0.581669269840822;
            // 
            // d_Qnt
            // 
            this.d_Qnt.Dpi = 100F;
            this.d_Qnt.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.d_Qnt.Name = "d_Qnt";
            this.d_Qnt.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_Qnt.StylePriority.UseFont = false;
            this.d_Qnt.StylePriority.UsePadding = false;
            this.d_Qnt.StylePriority.UseTextAlignment = false;
            this.d_Qnt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_Qnt.Weight = 0.14953840146712916;
            this.d_Qnt.WordWrap = false;
            // 
            // d_Price
            // 
            this.d_Price.Dpi = 100F;
            this.d_Price.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.d_Price.Name = "d_Price";
            this.d_Price.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_Price.StylePriority.UseFont = false;
            this.d_Price.StylePriority.UsePadding = false;
            this.d_Price.StylePriority.UseTextAlignment = false;
            this.d_Price.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_Price.Weight = 0.31408315792567665;
            this.d_Price.WordWrap = false;
            // 
            // d_Amount
            // 
            this.d_Amount.Dpi = 100F;
            this.d_Amount.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.d_Amount.Name = "d_Amount";
            this.d_Amount.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_Amount.StylePriority.UseFont = false;
            this.d_Amount.StylePriority.UsePadding = false;
            this.d_Amount.StylePriority.UseTextAlignment = false;
            this.d_Amount.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_Amount.Weight = 0.3140831708857674;
            this.d_Amount.WordWrap = false;
            // 
            // d_Tax
            // 
            this.d_Tax.Dpi = 100F;
            this.d_Tax.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.d_Tax.Name = "d_Tax";
            this.d_Tax.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_Tax.StylePriority.UseFont = false;
            this.d_Tax.StylePriority.UsePadding = false;
            this.d_Tax.StylePriority.UseTextAlignment = false;
            this.d_Tax.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_Tax.Weight = 0.3140831687711264;
            this.d_Tax.WordWrap = false;
            // 
            // d_Total
            // 
            this.d_Total.Dpi = 100F;
            this.d_Total.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.d_Total.Name = "d_Total";
            this.d_Total.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_Total.StylePriority.UseFont = false;
            this.d_Total.StylePriority.UsePadding = false;
            this.d_Total.StylePriority.UseTextAlignment = false;
            this.d_Total.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_Total.Weight = 0.31408320046870775;
            this.d_Total.WordWrap = false;
            // 
            // TopMargin
            // 
            this.TopMargin.Dpi = 100F;
            this.TopMargin.HeightF = 49F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // BottomMargin
            // 
            this.BottomMargin.Dpi = 100F;
            this.BottomMargin.HeightF = 60F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // PageHeader
            // 
            this.PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrTable2});
            this.PageHeader.Dpi = 100F;
            this.PageHeader.HeightF = 30F;
            this.PageHeader.Name = "PageHeader";
            // 
            // xrTable2
            // 
            this.xrTable2.Dpi = 100F;
            this.xrTable2.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrTable2.Name = "xrTable2";
            this.xrTable2.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow6});
            this.xrTable2.SizeF = new System.Drawing.SizeF(715.6945F, 30F);
            // 
            // xrTableRow6
            // 
            this.xrTableRow6.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableRow6.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell5,
            this.xrTableCell6,
            this.xrTableCell7,
            this.xrTableCell8,
            this.xrTableCell9,
            this.xrTableCell10,
            this.xrTableCell11,
            this.xrTableCell12});
            this.xrTableRow6.Dpi = 100F;
            this.xrTableRow6.Name = "xrTableRow6";
            this.xrTableRow6.StylePriority.UseBorders = false;
            this.xrTableRow6.Weight = 0.2653390685918443;
            // 
            // xrTableCell5
            // 
            this.xrTableCell5.Dpi = 100F;
            this.xrTableCell5.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell5.Name = "xrTableCell5";
            this.xrTableCell5.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.xrTableCell5.StylePriority.UseFont = false;
            this.xrTableCell5.StylePriority.UsePadding = false;
            this.xrTableCell5.StylePriority.UseTextAlignment = false;
            this.xrTableCell5.Text = "NO";
            this.xrTableCell5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell5.Weight = 0.15090434634919653;
            // 
            // xrTableCell6
            // 
            this.xrTableCell6.Dpi = 100F;
            this.xrTableCell6.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell6.Name = "xrTableCell6";
            this.xrTableCell6.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell6.StylePriority.UseFont = false;
            this.xrTableCell6.StylePriority.UsePadding = false;
            this.xrTableCell6.StylePriority.UseTextAlignment = false;
            this.xrTableCell6.Text = "상품명";
            this.xrTableCell6.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell6.Weight = 0.6450276036481873;
            // 
            // xrTableCell7
            // 
            this.xrTableCell7.Dpi = 100F;
            this.xrTableCell7.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell7.Name = "xrTableCell7";
            this.xrTableCell7.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell7.StylePriority.UseFont = false;
            this.xrTableCell7.StylePriority.UsePadding = false;
            this.xrTableCell7.StylePriority.UseTextAlignment = false;
            this.xrTableCell7.Text = "규격";
            this.xrTableCell7.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell7.Weight = 0.6450276120952104;
            // 
            // xrTableCell8
            // 
            this.xrTableCell8.Dpi = 100F;
            this.xrTableCell8.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell8.Name = "xrTableCell8";
            this.xrTableCell8.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell8.StylePriority.UseFont = false;
            this.xrTableCell8.StylePriority.UsePadding = false;
            this.xrTableCell8.StylePriority.UseTextAlignment = false;
            this.xrTableCell8.Text = "수량";
            this.xrTableCell8.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell8.Weight = 0.16584009721762452;
            // 
            // xrTableCell9
            // 
            this.xrTableCell9.Dpi = 100F;
            this.xrTableCell9.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell9.Name = "xrTableCell9";
            this.xrTableCell9.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell9.StylePriority.UseFont = false;
            this.xrTableCell9.StylePriority.UsePadding = false;
            this.xrTableCell9.StylePriority.UseTextAlignment = false;
            this.xrTableCell9.Text = "단가";
            this.xrTableCell9.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell9.Weight = 0.3482930814128851;
            // 
            // xrTableCell10
            // 
            this.xrTableCell10.Dpi = 100F;
            this.xrTableCell10.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell10.Name = "xrTableCell10";
            this.xrTableCell10.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell10.StylePriority.UseFont = false;
            this.xrTableCell10.StylePriority.UsePadding = false;
            this.xrTableCell10.StylePriority.UseTextAlignment = false;
            this.xrTableCell10.Text = "공급가액";
            this.xrTableCell10.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell10.Weight = 0.34829307341768523;
            // 
            // xrTableCell11
            // 
            this.xrTableCell11.Dpi = 100F;
            this.xrTableCell11.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell11.Name = "xrTableCell11";
            this.xrTableCell11.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell11.StylePriority.UseFont = false;
            this.xrTableCell11.StylePriority.UsePadding = false;
            this.xrTableCell11.StylePriority.UseTextAlignment = false;
            this.xrTableCell11.Text = "부가세";
            this.xrTableCell11.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell11.Weight = 0.3482930771893737;
            // 
            // xrTableCell12
            // 
            this.xrTableCell12.Dpi = 100F;
            this.xrTableCell12.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell12.Name = "xrTableCell12";
            this.xrTableCell12.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell12.StylePriority.UseFont = false;
            this.xrTableCell12.StylePriority.UsePadding = false;
            this.xrTableCell12.StylePriority.UseTextAlignment = false;
            this.xrTableCell12.Text = "합계금액";
            this.xrTableCell12.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell12.Weight = 0.3483384856668667;
            // 
            // xrTable1
            // 
            this.xrTable1.Dpi = 100F;
            this.xrTable1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 70.09722F);
            this.xrTable1.Name = "xrTable1";
            this.xrTable1.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow2});
            this.xrTable1.SizeF = new System.Drawing.SizeF(715.6851F, 212.1628F);
            // 
            // xrTableRow2
            // 
            this.xrTableRow2.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableRow2.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell1,
            this.xrTableCell2});
            this.xrTableRow2.Dpi = 100F;
            this.xrTableRow2.Name = "xrTableRow2";
            this.xrTableRow2.StylePriority.UseBorders = false;
            this.xrTableRow2.Weight = 2.070280173870573;
            // 
            // xrTableCell1
            // 
            this.xrTableCell1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLabel_CustTel_title,
            this.xrLabel_CustNumber_title,
            this.xrLabel_Customer_title,
            this.xrLabel_Address,
            this.xrLabel_CustTel,
            this.xrLabel_AddressTitle,
            this.xrLabel_OrderName,
            this.xrLabel_CustNumber,
            this.xrLabel_Customer,
            this.xrLabel_ordDate});
            this.xrTableCell1.Dpi = 100F;
            this.xrTableCell1.Font = new System.Drawing.Font("Times New Roman", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell1.Name = "xrTableCell1";
            this.xrTableCell1.StylePriority.UseFont = false;
            this.xrTableCell1.StylePriority.UseTextAlignment = false;
            this.xrTableCell1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell1.Weight = 1.5006599580280569;
            // 
            // xrLabel_CustTel_title
            // 
            this.xrLabel_CustTel_title.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel_CustTel_title.CanGrow = false;
            this.xrLabel_CustTel_title.Dpi = 100F;
            this.xrLabel_CustTel_title.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel_CustTel_title.LocationFloat = new DevExpress.Utils.PointFloat(1.999996F, 150.83F);
            this.xrLabel_CustTel_title.Name = "xrLabel_CustTel_title";
            this.xrLabel_CustTel_title.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel_CustTel_title.SizeF = new System.Drawing.SizeF(66.00002F, 18.75F);
            this.xrLabel_CustTel_title.StylePriority.UseBorders = false;
            this.xrLabel_CustTel_title.StylePriority.UseFont = false;
            this.xrLabel_CustTel_title.StylePriority.UsePadding = false;
            this.xrLabel_CustTel_title.StylePriority.UseTextAlignment = false;
            this.xrLabel_CustTel_title.Text = "담 당 자 : ";
            this.xrLabel_CustTel_title.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel_CustNumber_title
            // 
            this.xrLabel_CustNumber_title.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel_CustNumber_title.CanGrow = false;
            this.xrLabel_CustNumber_title.Dpi = 100F;
            this.xrLabel_CustNumber_title.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel_CustNumber_title.LocationFloat = new DevExpress.Utils.PointFloat(1.999996F, 80.62304F);
            this.xrLabel_CustNumber_title.Name = "xrLabel_CustNumber_title";
            this.xrLabel_CustNumber_title.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel_CustNumber_title.SizeF = new System.Drawing.SizeF(66.00004F, 18.75002F);
            this.xrLabel_CustNumber_title.StylePriority.UseBorders = false;
            this.xrLabel_CustNumber_title.StylePriority.UseFont = false;
            this.xrLabel_CustNumber_title.StylePriority.UsePadding = false;
            this.xrLabel_CustNumber_title.StylePriority.UseTextAlignment = false;
            this.xrLabel_CustNumber_title.Text = "사 업 자 : ";
            this.xrLabel_CustNumber_title.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel_Customer_title
            // 
            this.xrLabel_Customer_title.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel_Customer_title.CanGrow = false;
            this.xrLabel_Customer_title.Dpi = 100F;
            this.xrLabel_Customer_title.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel_Customer_title.LocationFloat = new DevExpress.Utils.PointFloat(2F, 50.86113F);
            this.xrLabel_Customer_title.Name = "xrLabel_Customer_title";
            this.xrLabel_Customer_title.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel_Customer_title.SizeF = new System.Drawing.SizeF(66.00003F, 18.75F);
            this.xrLabel_Customer_title.StylePriority.UseBorders = false;
            this.xrLabel_Customer_title.StylePriority.UseFont = false;
            this.xrLabel_Customer_title.StylePriority.UsePadding = false;
            this.xrLabel_Customer_title.StylePriority.UseTextAlignment = false;
            this.xrLabel_Customer_title.Text = "주 문 처 : ";
            this.xrLabel_Customer_title.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel_Address
            // 
            this.xrLabel_Address.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel_Address.CanGrow = false;
            this.xrLabel_Address.Dpi = 100F;
            this.xrLabel_Address.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel_Address.LocationFloat = new DevExpress.Utils.PointFloat(69F, 110.129F);
            this.xrLabel_Address.Name = "xrLabel_Address";
            this.xrLabel_Address.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel_Address.SizeF = new System.Drawing.SizeF(282F, 37.5F);
            this.xrLabel_Address.StylePriority.UseBorders = false;
            this.xrLabel_Address.StylePriority.UseFont = false;
            this.xrLabel_Address.StylePriority.UseTextAlignment = false;
            this.xrLabel_Address.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrLabel_CustTel
            // 
            this.xrLabel_CustTel.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel_CustTel.CanGrow = false;
            this.xrLabel_CustTel.Dpi = 100F;
            this.xrLabel_CustTel.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel_CustTel.LocationFloat = new DevExpress.Utils.PointFloat(69.99999F, 150.83F);
            this.xrLabel_CustTel.Name = "xrLabel_CustTel";
            this.xrLabel_CustTel.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel_CustTel.SizeF = new System.Drawing.SizeF(234F, 18.75002F);
            this.xrLabel_CustTel.StylePriority.UseBorders = false;
            this.xrLabel_CustTel.StylePriority.UseFont = false;
            this.xrLabel_CustTel.StylePriority.UseTextAlignment = false;
            this.xrLabel_CustTel.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel_AddressTitle
            // 
            this.xrLabel_AddressTitle.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel_AddressTitle.CanGrow = false;
            this.xrLabel_AddressTitle.Dpi = 100F;
            this.xrLabel_AddressTitle.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel_AddressTitle.LocationFloat = new DevExpress.Utils.PointFloat(1.999996F, 110.129F);
            this.xrLabel_AddressTitle.Name = "xrLabel_AddressTitle";
            this.xrLabel_AddressTitle.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel_AddressTitle.SizeF = new System.Drawing.SizeF(66.00002F, 18.75002F);
            this.xrLabel_AddressTitle.StylePriority.UseBorders = false;
            this.xrLabel_AddressTitle.StylePriority.UseFont = false;
            this.xrLabel_AddressTitle.StylePriority.UsePadding = false;
            this.xrLabel_AddressTitle.StylePriority.UseTextAlignment = false;
            this.xrLabel_AddressTitle.Text = "주     소 : ";
            this.xrLabel_AddressTitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel_OrderName
            // 
            this.xrLabel_OrderName.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel_OrderName.CanGrow = false;
            this.xrLabel_OrderName.Dpi = 100F;
            this.xrLabel_OrderName.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel_OrderName.LocationFloat = new DevExpress.Utils.PointFloat(185.4915F, 80.62304F);
            this.xrLabel_OrderName.Name = "xrLabel_OrderName";
            this.xrLabel_OrderName.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel_OrderName.SizeF = new System.Drawing.SizeF(146.9709F, 18.75F);
            this.xrLabel_OrderName.StylePriority.UseBorders = false;
            this.xrLabel_OrderName.StylePriority.UseFont = false;
            this.xrLabel_OrderName.StylePriority.UseTextAlignment = false;
            this.xrLabel_OrderName.Text = "대표 : ";
            this.xrLabel_OrderName.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel_CustNumber
            // 
            this.xrLabel_CustNumber.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel_CustNumber.CanGrow = false;
            this.xrLabel_CustNumber.Dpi = 100F;
            this.xrLabel_CustNumber.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel_CustNumber.LocationFloat = new DevExpress.Utils.PointFloat(69F, 80.62311F);
            this.xrLabel_CustNumber.Name = "xrLabel_CustNumber";
            this.xrLabel_CustNumber.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel_CustNumber.SizeF = new System.Drawing.SizeF(109.4915F, 18.75F);
            this.xrLabel_CustNumber.StylePriority.UseBorders = false;
            this.xrLabel_CustNumber.StylePriority.UseFont = false;
            this.xrLabel_CustNumber.StylePriority.UseTextAlignment = false;
            this.xrLabel_CustNumber.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel_Customer
            // 
            this.xrLabel_Customer.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel_Customer.CanGrow = false;
            this.xrLabel_Customer.Dpi = 100F;
            this.xrLabel_Customer.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel_Customer.LocationFloat = new DevExpress.Utils.PointFloat(70F, 50.86111F);
            this.xrLabel_Customer.Name = "xrLabel_Customer";
            this.xrLabel_Customer.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel_Customer.SizeF = new System.Drawing.SizeF(256.4624F, 18.75F);
            this.xrLabel_Customer.StylePriority.UseBorders = false;
            this.xrLabel_Customer.StylePriority.UseFont = false;
            this.xrLabel_Customer.StylePriority.UseTextAlignment = false;
            this.xrLabel_Customer.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel_ordDate
            // 
            this.xrLabel_ordDate.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel_ordDate.CanGrow = false;
            this.xrLabel_ordDate.Dpi = 100F;
            this.xrLabel_ordDate.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel_ordDate.LocationFloat = new DevExpress.Utils.PointFloat(7.999965F, 10F);
            this.xrLabel_ordDate.Name = "xrLabel_ordDate";
            this.xrLabel_ordDate.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel_ordDate.SizeF = new System.Drawing.SizeF(146.9709F, 18.75F);
            this.xrLabel_ordDate.StylePriority.UseBorders = false;
            this.xrLabel_ordDate.StylePriority.UseFont = false;
            this.xrLabel_ordDate.StylePriority.UseTextAlignment = false;
            this.xrLabel_ordDate.Text = "주문일자 : ";
            this.xrLabel_ordDate.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrTableCell2
            // 
            this.xrTableCell2.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLabel6,
            this.xrLabel2,
            this.xrLabel1,
            this.xrLabel_Office_title,
            this.xrLabel_OfficeBank,
            this.xrLabel_OfficeTel,
            this.xrLabel_OfficeAddress,
            this.xrLabel4,
            this.xrLabel_OfficeName,
            this.xrLabel_OfficeNumber,
            this.xrLabel_Office,
            this.xrLabel_DeliveryDate});
            this.xrTableCell2.Dpi = 100F;
            this.xrTableCell2.Font = new System.Drawing.Font("Times New Roman", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell2.Name = "xrTableCell2";
            this.xrTableCell2.StylePriority.UseFont = false;
            this.xrTableCell2.StylePriority.UseTextAlignment = false;
            this.xrTableCell2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell2.Weight = 1.4993399257545015;
            // 
            // xrLabel6
            // 
            this.xrLabel6.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel6.CanGrow = false;
            this.xrLabel6.Dpi = 100F;
            this.xrLabel6.Font = new System.Drawing.Font("맑은 고딕", 9.25F);
            this.xrLabel6.LocationFloat = new DevExpress.Utils.PointFloat(1.000012F, 172.4128F);
            this.xrLabel6.Name = "xrLabel6";
            this.xrLabel6.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 2, 0, 0, 100F);
            this.xrLabel6.SizeF = new System.Drawing.SizeF(63.97092F, 18.75002F);
            this.xrLabel6.StylePriority.UseBorders = false;
            this.xrLabel6.StylePriority.UseFont = false;
            this.xrLabel6.StylePriority.UsePadding = false;
            this.xrLabel6.StylePriority.UseTextAlignment = false;
            this.xrLabel6.Text = "은행계좌 :";
            this.xrLabel6.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel2
            // 
            this.xrLabel2.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel2.CanGrow = false;
            this.xrLabel2.Dpi = 100F;
            this.xrLabel2.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel2.LocationFloat = new DevExpress.Utils.PointFloat(0.9999956F, 150.8295F);
            this.xrLabel2.Name = "xrLabel2";
            this.xrLabel2.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel2.SizeF = new System.Drawing.SizeF(63.97092F, 18.75002F);
            this.xrLabel2.StylePriority.UseBorders = false;
            this.xrLabel2.StylePriority.UseFont = false;
            this.xrLabel2.StylePriority.UseTextAlignment = false;
            this.xrLabel2.Text = "담 당 자 : ";
            this.xrLabel2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel1
            // 
            this.xrLabel1.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel1.CanGrow = false;
            this.xrLabel1.Dpi = 100F;
            this.xrLabel1.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel1.LocationFloat = new DevExpress.Utils.PointFloat(1.000031F, 80.62309F);
            this.xrLabel1.Name = "xrLabel1";
            this.xrLabel1.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel1.SizeF = new System.Drawing.SizeF(63.97086F, 18.75F);
            this.xrLabel1.StylePriority.UseBorders = false;
            this.xrLabel1.StylePriority.UseFont = false;
            this.xrLabel1.StylePriority.UseTextAlignment = false;
            this.xrLabel1.Text = "사 업 자 : ";
            this.xrLabel1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel_Office_title
            // 
            this.xrLabel_Office_title.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel_Office_title.CanGrow = false;
            this.xrLabel_Office_title.Dpi = 100F;
            this.xrLabel_Office_title.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel_Office_title.LocationFloat = new DevExpress.Utils.PointFloat(1.000031F, 50.86111F);
            this.xrLabel_Office_title.Name = "xrLabel_Office_title";
            this.xrLabel_Office_title.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel_Office_title.SizeF = new System.Drawing.SizeF(63.97079F, 18.75001F);
            this.xrLabel_Office_title.StylePriority.UseBorders = false;
            this.xrLabel_Office_title.StylePriority.UseFont = false;
            this.xrLabel_Office_title.StylePriority.UseTextAlignment = false;
            this.xrLabel_Office_title.Text = "수 신 처 : ";
            this.xrLabel_Office_title.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel_OfficeBank
            // 
            this.xrLabel_OfficeBank.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel_OfficeBank.CanGrow = false;
            this.xrLabel_OfficeBank.Dpi = 100F;
            this.xrLabel_OfficeBank.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel_OfficeBank.LocationFloat = new DevExpress.Utils.PointFloat(66.97089F, 172.4128F);
            this.xrLabel_OfficeBank.Name = "xrLabel_OfficeBank";
            this.xrLabel_OfficeBank.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel_OfficeBank.SizeF = new System.Drawing.SizeF(287.2983F, 36.75002F);
            this.xrLabel_OfficeBank.StylePriority.UseBorders = false;
            this.xrLabel_OfficeBank.StylePriority.UseFont = false;
            this.xrLabel_OfficeBank.StylePriority.UseTextAlignment = false;
            this.xrLabel_OfficeBank.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrLabel_OfficeTel
            // 
            this.xrLabel_OfficeTel.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel_OfficeTel.CanGrow = false;
            this.xrLabel_OfficeTel.Dpi = 100F;
            this.xrLabel_OfficeTel.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel_OfficeTel.LocationFloat = new DevExpress.Utils.PointFloat(66.97082F, 150.8295F);
            this.xrLabel_OfficeTel.Name = "xrLabel_OfficeTel";
            this.xrLabel_OfficeTel.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel_OfficeTel.SizeF = new System.Drawing.SizeF(287.2983F, 18.75002F);
            this.xrLabel_OfficeTel.StylePriority.UseBorders = false;
            this.xrLabel_OfficeTel.StylePriority.UseFont = false;
            this.xrLabel_OfficeTel.StylePriority.UseTextAlignment = false;
            this.xrLabel_OfficeTel.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel_OfficeAddress
            // 
            this.xrLabel_OfficeAddress.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel_OfficeAddress.CanGrow = false;
            this.xrLabel_OfficeAddress.Dpi = 100F;
            this.xrLabel_OfficeAddress.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel_OfficeAddress.LocationFloat = new DevExpress.Utils.PointFloat(66.97089F, 110.129F);
            this.xrLabel_OfficeAddress.Name = "xrLabel_OfficeAddress";
            this.xrLabel_OfficeAddress.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel_OfficeAddress.SizeF = new System.Drawing.SizeF(283.15F, 37.5F);
            this.xrLabel_OfficeAddress.StylePriority.UseBorders = false;
            this.xrLabel_OfficeAddress.StylePriority.UseFont = false;
            this.xrLabel_OfficeAddress.StylePriority.UseTextAlignment = false;
            this.xrLabel_OfficeAddress.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrLabel4
            // 
            this.xrLabel4.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel4.CanGrow = false;
            this.xrLabel4.Dpi = 100F;
            this.xrLabel4.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel4.LocationFloat = new DevExpress.Utils.PointFloat(1.000031F, 110.129F);
            this.xrLabel4.Name = "xrLabel4";
            this.xrLabel4.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel4.SizeF = new System.Drawing.SizeF(63.97089F, 18.75002F);
            this.xrLabel4.StylePriority.UseBorders = false;
            this.xrLabel4.StylePriority.UseFont = false;
            this.xrLabel4.StylePriority.UseTextAlignment = false;
            this.xrLabel4.Text = "주     소 : ";
            this.xrLabel4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel_OfficeName
            // 
            this.xrLabel_OfficeName.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel_OfficeName.CanGrow = false;
            this.xrLabel_OfficeName.Dpi = 100F;
            this.xrLabel_OfficeName.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel_OfficeName.LocationFloat = new DevExpress.Utils.PointFloat(187.4942F, 80.62302F);
            this.xrLabel_OfficeName.Name = "xrLabel_OfficeName";
            this.xrLabel_OfficeName.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel_OfficeName.SizeF = new System.Drawing.SizeF(146.9709F, 18.75F);
            this.xrLabel_OfficeName.StylePriority.UseBorders = false;
            this.xrLabel_OfficeName.StylePriority.UseFont = false;
            this.xrLabel_OfficeName.StylePriority.UseTextAlignment = false;
            this.xrLabel_OfficeName.Text = "대표 : ";
            this.xrLabel_OfficeName.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel_OfficeNumber
            // 
            this.xrLabel_OfficeNumber.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel_OfficeNumber.CanGrow = false;
            this.xrLabel_OfficeNumber.Dpi = 100F;
            this.xrLabel_OfficeNumber.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel_OfficeNumber.LocationFloat = new DevExpress.Utils.PointFloat(66.97089F, 80.62304F);
            this.xrLabel_OfficeNumber.Name = "xrLabel_OfficeNumber";
            this.xrLabel_OfficeNumber.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel_OfficeNumber.SizeF = new System.Drawing.SizeF(109.4915F, 18.75002F);
            this.xrLabel_OfficeNumber.StylePriority.UseBorders = false;
            this.xrLabel_OfficeNumber.StylePriority.UseFont = false;
            this.xrLabel_OfficeNumber.StylePriority.UseTextAlignment = false;
            this.xrLabel_OfficeNumber.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel_Office
            // 
            this.xrLabel_Office.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel_Office.CanGrow = false;
            this.xrLabel_Office.Dpi = 100F;
            this.xrLabel_Office.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel_Office.LocationFloat = new DevExpress.Utils.PointFloat(66.97083F, 50.86112F);
            this.xrLabel_Office.Name = "xrLabel_Office";
            this.xrLabel_Office.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel_Office.SizeF = new System.Drawing.SizeF(146.9709F, 18.75F);
            this.xrLabel_Office.StylePriority.UseBorders = false;
            this.xrLabel_Office.StylePriority.UseFont = false;
            this.xrLabel_Office.StylePriority.UseTextAlignment = false;
            this.xrLabel_Office.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel_DeliveryDate
            // 
            this.xrLabel_DeliveryDate.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel_DeliveryDate.CanGrow = false;
            this.xrLabel_DeliveryDate.Dpi = 100F;
            this.xrLabel_DeliveryDate.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel_DeliveryDate.LocationFloat = new DevExpress.Utils.PointFloat(200.7144F, 10.00001F);
            this.xrLabel_DeliveryDate.Name = "xrLabel_DeliveryDate";
            this.xrLabel_DeliveryDate.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel_DeliveryDate.SizeF = new System.Drawing.SizeF(146.9709F, 18.75F);
            this.xrLabel_DeliveryDate.StylePriority.UseBorders = false;
            this.xrLabel_DeliveryDate.StylePriority.UseFont = false;
            this.xrLabel_DeliveryDate.StylePriority.UseTextAlignment = false;
            this.xrLabel_DeliveryDate.Text = "납품일자 : ";
            this.xrLabel_DeliveryDate.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrTable_PH1
            // 
            this.xrTable_PH1.Dpi = 100F;
            this.xrTable_PH1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrTable_PH1.Name = "xrTable_PH1";
            this.xrTable_PH1.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow1});
            this.xrTable_PH1.SizeF = new System.Drawing.SizeF(715.6852F, 70F);
            // 
            // xrTableRow1
            // 
            this.xrTableRow1.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Right)));
            this.xrTableRow1.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.ph_Title_Report});
            this.xrTableRow1.Dpi = 100F;
            this.xrTableRow1.Name = "xrTableRow1";
            this.xrTableRow1.StylePriority.UseBorders = false;
            this.xrTableRow1.Weight = 1.859778199866198;
            // 
            // ph_Title_Report
            // 
            this.ph_Title_Report.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrPictureBox1,
            this.lbl_Title_Report,
            this.lblMidx});
            this.ph_Title_Report.Dpi = 100F;
            this.ph_Title_Report.Font = new System.Drawing.Font("Times New Roman", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ph_Title_Report.Name = "ph_Title_Report";
            this.ph_Title_Report.StylePriority.UseFont = false;
            this.ph_Title_Report.StylePriority.UseTextAlignment = false;
            this.ph_Title_Report.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_Title_Report.Weight = 2.999999755859375;
            // 
            // xrPictureBox1
            // 
            this.xrPictureBox1.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrPictureBox1.Dpi = 100F;
            this.xrPictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("xrPictureBox1.Image")));
            this.xrPictureBox1.ImageAlignment = DevExpress.XtraPrinting.ImageAlignment.MiddleLeft;
            this.xrPictureBox1.LocationFloat = new DevExpress.Utils.PointFloat(557.2692F, 2F);
            this.xrPictureBox1.Name = "xrPictureBox1";
            this.xrPictureBox1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrPictureBox1.SizeF = new System.Drawing.SizeF(155F, 65F);
            this.xrPictureBox1.Sizing = DevExpress.XtraPrinting.ImageSizeMode.StretchImage;
            this.xrPictureBox1.StylePriority.UseBorders = false;
            this.xrPictureBox1.StylePriority.UsePadding = false;
            // 
            // lbl_Title_Report
            // 
            this.lbl_Title_Report.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.lbl_Title_Report.CanGrow = false;
            this.lbl_Title_Report.Dpi = 100F;
            this.lbl_Title_Report.Font = new System.Drawing.Font("맑은 고딕", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_Title_Report.LocationFloat = new DevExpress.Utils.PointFloat(185.4914F, 11.49304F);
            this.lbl_Title_Report.Name = "lbl_Title_Report";
            this.lbl_Title_Report.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.lbl_Title_Report.SizeF = new System.Drawing.SizeF(365.0743F, 52.75F);
            this.lbl_Title_Report.StylePriority.UseBorders = false;
            this.lbl_Title_Report.StylePriority.UseFont = false;
            this.lbl_Title_Report.StylePriority.UseTextAlignment = false;
            this.lbl_Title_Report.Text = "주문서";
            this.lbl_Title_Report.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomCenter;
            // 
            // lblMidx
            // 
            this.lblMidx.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.lblMidx.CanGrow = false;
            this.lblMidx.Dpi = 100F;
            this.lblMidx.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMidx.LocationFloat = new DevExpress.Utils.PointFloat(7.999974F, 44.49305F);
            this.lblMidx.Name = "lblMidx";
            this.lblMidx.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.lblMidx.SizeF = new System.Drawing.SizeF(146.9709F, 18.75F);
            this.lblMidx.StylePriority.UseBorders = false;
            this.lblMidx.StylePriority.UseFont = false;
            this.lblMidx.StylePriority.UseTextAlignment = false;
            this.lblMidx.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // memo_memo
            // 
            this.memo_memo.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.memo_memo.CanGrow = false;
            this.memo_memo.Dpi = 100F;
            this.memo_memo.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.memo_memo.LocationFloat = new DevExpress.Utils.PointFloat(114F, 105.25F);
            this.memo_memo.Name = "memo_memo";
            this.memo_memo.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.memo_memo.SizeF = new System.Drawing.SizeF(591.6853F, 18.75F);
            this.memo_memo.StylePriority.UseBorders = false;
            this.memo_memo.StylePriority.UseFont = false;
            this.memo_memo.StylePriority.UseTextAlignment = false;
            this.memo_memo.Text = "메모사항 : (배송정보)에 배송메모 입력칸";
            this.memo_memo.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // memo_Address
            // 
            this.memo_Address.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.memo_Address.CanGrow = false;
            this.memo_Address.Dpi = 100F;
            this.memo_Address.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.memo_Address.LocationFloat = new DevExpress.Utils.PointFloat(114F, 81.55687F);
            this.memo_Address.Name = "memo_Address";
            this.memo_Address.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.memo_Address.SizeF = new System.Drawing.SizeF(591.6854F, 18.75001F);
            this.memo_Address.StylePriority.UseBorders = false;
            this.memo_Address.StylePriority.UseFont = false;
            this.memo_Address.StylePriority.UseTextAlignment = false;
            this.memo_Address.Text = "주소 : (배송정보)에 주소 입력칸";
            this.memo_Address.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // memo_tel
            // 
            this.memo_tel.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.memo_tel.CanGrow = false;
            this.memo_tel.Dpi = 100F;
            this.memo_tel.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.memo_tel.LocationFloat = new DevExpress.Utils.PointFloat(113.9999F, 58.32145F);
            this.memo_tel.Name = "memo_tel";
            this.memo_tel.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.memo_tel.SizeF = new System.Drawing.SizeF(591.9999F, 18.75F);
            this.memo_tel.StylePriority.UseBorders = false;
            this.memo_tel.StylePriority.UseFont = false;
            this.memo_tel.StylePriority.UseTextAlignment = false;
            this.memo_tel.Text = "(배송정보)에 전화번호, 휴대전화";
            this.memo_tel.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // memo_receiver
            // 
            this.memo_receiver.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.memo_receiver.CanGrow = false;
            this.memo_receiver.Dpi = 100F;
            this.memo_receiver.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.memo_receiver.LocationFloat = new DevExpress.Utils.PointFloat(113.7379F, 35.38086F);
            this.memo_receiver.Name = "memo_receiver";
            this.memo_receiver.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.memo_receiver.SizeF = new System.Drawing.SizeF(592.262F, 18.75F);
            this.memo_receiver.StylePriority.UseBorders = false;
            this.memo_receiver.StylePriority.UseFont = false;
            this.memo_receiver.StylePriority.UseTextAlignment = false;
            this.memo_receiver.Text = "(배송정보)에 받는사람 입력칸";
            this.memo_receiver.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // xrTable_PF
            // 
            this.xrTable_PF.Dpi = 100F;
            this.xrTable_PF.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrTable_PF.Name = "xrTable_PF";
            this.xrTable_PF.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow10,
            this.xrTableRow13});
            this.xrTable_PF.SizeF = new System.Drawing.SizeF(715.6945F, 130F);
            // 
            // xrTableRow10
            // 
            this.xrTableRow10.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.pf_No,
            this.합계,
            this.pf_Pnorm,
            this.pf_Qnt,
            this.pf_Price,
            this.pf_Amount,
            this.pf_Tax,
            this.pf_Total});
            this.xrTableRow10.Dpi = 100F;
            this.xrTableRow10.Name = "xrTableRow10";
            this.xrTableRow10.Weight = 0.8359301352093036;
            // 
            // pf_No
            // 
            this.pf_No.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.pf_No.Dpi = 100F;
            this.pf_No.Name = "pf_No";
            this.pf_No.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.pf_No.StylePriority.UseBorders = false;
            this.pf_No.StylePriority.UsePadding = false;
            this.pf_No.StylePriority.UseTextAlignment = false;
            this.pf_No.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.pf_No.Weight = 0.15069478314177717;
            // 
            // 합계
            // 
            this.합계.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.합계.Dpi = 100F;
            this.합계.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.합계.Name = "합계";
            this.합계.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.합계.StylePriority.UseBorders = false;
            this.합계.StylePriority.UseFont = false;
            this.합계.StylePriority.UsePadding = false;
            this.합계.StylePriority.UseTextAlignment = false;
            this.합계.Text = "합계";
            this.합계.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.합계.Weight = 0.644136554410152;
            // 
            // pf_Pnorm
            // 
            this.pf_Pnorm.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.pf_Pnorm.Dpi = 100F;
            this.pf_Pnorm.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.pf_Pnorm.Name = "pf_Pnorm";
            this.pf_Pnorm.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.pf_Pnorm.StylePriority.UseBorders = false;
            this.pf_Pnorm.StylePriority.UseFont = false;
            this.pf_Pnorm.StylePriority.UsePadding = false;
            this.pf_Pnorm.StylePriority.UseTextAlignment = false;
            this.pf_Pnorm.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.pf_Pnorm.Weight = 0.6441365384419557;
            // 
            // pf_Qnt
            // 
            this.pf_Qnt.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.pf_Qnt.Dpi = 100F;
            this.pf_Qnt.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.pf_Qnt.Name = "pf_Qnt";
            this.pf_Qnt.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.pf_Qnt.StylePriority.UseBorders = false;
            this.pf_Qnt.StylePriority.UseFont = false;
            this.pf_Qnt.StylePriority.UsePadding = false;
            this.pf_Qnt.StylePriority.UseTextAlignment = false;
            xrSummary1.FormatString = "{0:#,#}";
            xrSummary1.Running = DevExpress.XtraReports.UI.SummaryRunning.Report;
            this.pf_Qnt.Summary = xrSummary1;
            this.pf_Qnt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.pf_Qnt.Weight = 0.16559683776708378;
            // 
            // pf_Price
            // 
            this.pf_Price.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.pf_Price.Dpi = 100F;
            this.pf_Price.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.pf_Price.Name = "pf_Price";
            this.pf_Price.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.pf_Price.StylePriority.UseBorders = false;
            this.pf_Price.StylePriority.UseFont = false;
            this.pf_Price.StylePriority.UsePadding = false;
            this.pf_Price.StylePriority.UseTextAlignment = false;
            this.pf_Price.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.pf_Price.Weight = 0.3478119381401371;
            // 
            // pf_Amount
            // 
            this.pf_Amount.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.pf_Amount.Dpi = 100F;
            this.pf_Amount.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.pf_Amount.Name = "pf_Amount";
            this.pf_Amount.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.pf_Amount.StylePriority.UseBorders = false;
            this.pf_Amount.StylePriority.UseFont = false;
            this.pf_Amount.StylePriority.UsePadding = false;
            this.pf_Amount.StylePriority.UseTextAlignment = false;
            this.pf_Amount.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.pf_Amount.Weight = 0.3478119461242346;
            // 
            // pf_Tax
            // 
            this.pf_Tax.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.pf_Tax.Dpi = 100F;
            this.pf_Tax.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.pf_Tax.Name = "pf_Tax";
            this.pf_Tax.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.pf_Tax.StylePriority.UseBorders = false;
            this.pf_Tax.StylePriority.UseFont = false;
            this.pf_Tax.StylePriority.UsePadding = false;
            this.pf_Tax.StylePriority.UseTextAlignment = false;
            this.pf_Tax.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.pf_Tax.Weight = 0.34781194613827954;
            // 
            // pf_Total
            // 
            this.pf_Total.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.pf_Total.CanGrow = false;
            this.pf_Total.Dpi = 100F;
            this.pf_Total.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.pf_Total.Name = "pf_Total";
            this.pf_Total.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.pf_Total.StylePriority.UseBorders = false;
            this.pf_Total.StylePriority.UseFont = false;
            this.pf_Total.StylePriority.UsePadding = false;
            this.pf_Total.StylePriority.UseTextAlignment = false;
            xrSummary2.FormatString = "{0:#,#}";
            xrSummary2.Running = DevExpress.XtraReports.UI.SummaryRunning.Report;
            this.pf_Total.Summary = xrSummary2;
            this.pf_Total.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.pf_Total.Weight = 0.34785331485712584;
            this.pf_Total.WordWrap = false;
            // 
            // xrTableRow13
            // 
            this.xrTableRow13.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.pf_Title_Memo,
            this.pf_Remarks});
            this.xrTableRow13.Dpi = 100F;
            this.xrTableRow13.Name = "xrTableRow13";
            this.xrTableRow13.Weight = 2.7864339869770016;
            // 
            // pf_Title_Memo
            // 
            this.pf_Title_Memo.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.pf_Title_Memo.Dpi = 100F;
            this.pf_Title_Memo.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pf_Title_Memo.Multiline = true;
            this.pf_Title_Memo.Name = "pf_Title_Memo";
            this.pf_Title_Memo.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.pf_Title_Memo.RowSpan = 2;
            this.pf_Title_Memo.StylePriority.UseBorders = false;
            this.pf_Title_Memo.StylePriority.UseFont = false;
            this.pf_Title_Memo.StylePriority.UsePadding = false;
            this.pf_Title_Memo.StylePriority.UseTextAlignment = false;
            this.pf_Title_Memo.Text = "메\r\n\r\n모";
            this.pf_Title_Memo.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.pf_Title_Memo.Weight = 0.1506285017049645;
            // 
            // pf_Remarks
            // 
            this.pf_Remarks.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.pf_Remarks.CanGrow = false;
            this.pf_Remarks.Dpi = 100F;
            this.pf_Remarks.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pf_Remarks.Multiline = true;
            this.pf_Remarks.Name = "pf_Remarks";
            this.pf_Remarks.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 2, 0, 100F);
            this.pf_Remarks.RowSpan = 2;
            this.pf_Remarks.StylePriority.UseBorders = false;
            this.pf_Remarks.StylePriority.UseFont = false;
            this.pf_Remarks.StylePriority.UsePadding = false;
            this.pf_Remarks.StylePriority.UseTextAlignment = false;
            this.pf_Remarks.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.pf_Remarks.Weight = 2.8452253573157815;
            this.pf_Remarks.WordWrap = false;
            // 
            // ReportHeader
            // 
            this.ReportHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrTable_PH1,
            this.xrTable1});
            this.ReportHeader.Dpi = 100F;
            this.ReportHeader.HeightF = 297.3711F;
            this.ReportHeader.Name = "ReportHeader";
            // 
            // ReportFooter
            // 
            this.ReportFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLabel5,
            this.memo_Address_title,
            this.memo_tel_title,
            this.memo_receiver_title,
            this.xrTable_PF,
            this.memo_receiver,
            this.memo_tel,
            this.memo_Address,
            this.memo_memo});
            this.ReportFooter.Dpi = 100F;
            this.ReportFooter.HeightF = 130F;
            this.ReportFooter.Name = "ReportFooter";
            // 
            // xrLabel5
            // 
            this.xrLabel5.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel5.CanGrow = false;
            this.xrLabel5.Dpi = 100F;
            this.xrLabel5.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel5.LocationFloat = new DevExpress.Utils.PointFloat(45.99998F, 105.25F);
            this.xrLabel5.Name = "xrLabel5";
            this.xrLabel5.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrLabel5.SizeF = new System.Drawing.SizeF(67.73796F, 18.75001F);
            this.xrLabel5.StylePriority.UseBorders = false;
            this.xrLabel5.StylePriority.UseFont = false;
            this.xrLabel5.StylePriority.UsePadding = false;
            this.xrLabel5.StylePriority.UseTextAlignment = false;
            this.xrLabel5.Text = "배송메모 : ";
            this.xrLabel5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // memo_Address_title
            // 
            this.memo_Address_title.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.memo_Address_title.CanGrow = false;
            this.memo_Address_title.Dpi = 100F;
            this.memo_Address_title.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.memo_Address_title.LocationFloat = new DevExpress.Utils.PointFloat(45.99998F, 81.55689F);
            this.memo_Address_title.Name = "memo_Address_title";
            this.memo_Address_title.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.memo_Address_title.SizeF = new System.Drawing.SizeF(67.73796F, 18.75001F);
            this.memo_Address_title.StylePriority.UseBorders = false;
            this.memo_Address_title.StylePriority.UseFont = false;
            this.memo_Address_title.StylePriority.UsePadding = false;
            this.memo_Address_title.StylePriority.UseTextAlignment = false;
            this.memo_Address_title.Text = "배송주소 : ";
            this.memo_Address_title.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // memo_tel_title
            // 
            this.memo_tel_title.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.memo_tel_title.CanGrow = false;
            this.memo_tel_title.Dpi = 100F;
            this.memo_tel_title.Font = new System.Drawing.Font("맑은 고딕", 9.15F);
            this.memo_tel_title.LocationFloat = new DevExpress.Utils.PointFloat(45.98416F, 58.32146F);
            this.memo_tel_title.Name = "memo_tel_title";
            this.memo_tel_title.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.memo_tel_title.SizeF = new System.Drawing.SizeF(67.73798F, 18.75F);
            this.memo_tel_title.StylePriority.UseBorders = false;
            this.memo_tel_title.StylePriority.UseFont = false;
            this.memo_tel_title.StylePriority.UsePadding = false;
            this.memo_tel_title.StylePriority.UseTextAlignment = false;
            this.memo_tel_title.Text = "연  락  처 : ";
            this.memo_tel_title.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // memo_receiver_title
            // 
            this.memo_receiver_title.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.memo_receiver_title.CanGrow = false;
            this.memo_receiver_title.Dpi = 100F;
            this.memo_receiver_title.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.memo_receiver_title.LocationFloat = new DevExpress.Utils.PointFloat(45.99998F, 35.38086F);
            this.memo_receiver_title.Name = "memo_receiver_title";
            this.memo_receiver_title.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.memo_receiver_title.SizeF = new System.Drawing.SizeF(67.73794F, 18.75F);
            this.memo_receiver_title.StylePriority.UseBorders = false;
            this.memo_receiver_title.StylePriority.UseFont = false;
            this.memo_receiver_title.StylePriority.UsePadding = false;
            this.memo_receiver_title.StylePriority.UseTextAlignment = false;
            this.memo_receiver_title.Text = "받는사람 : ";
            this.memo_receiver_title.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // PrineLorSaleOrdReport
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.TopMargin,
            this.BottomMargin,
            this.PageHeader,
            this.ReportHeader,
            this.ReportFooter});
            this.ExportOptions.Html.ExportMode = DevExpress.XtraPrinting.HtmlExportMode.SingleFilePageByPage;
            this.ExportOptions.Image.ExportMode = DevExpress.XtraPrinting.ImageExportMode.SingleFilePageByPage;
            this.ExportOptions.MailMessage.ExportMode = DevExpress.XtraPrinting.HtmlExportMode.SingleFilePageByPage;
            this.ExportOptions.Mht.ExportMode = DevExpress.XtraPrinting.HtmlExportMode.SingleFilePageByPage;
            this.ExportOptions.Xlsx.ExportMode = DevExpress.XtraPrinting.XlsxExportMode.SingleFilePageByPage;
            this.Margins = new System.Drawing.Printing.Margins(51, 46, 49, 60);
            this.PageHeight = 1169;
            this.PageWidth = 827;
            this.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Version = "15.2";
            ((System.ComponentModel.ISupportInitialize)(this.xrTable5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable_PH1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable_PF)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion

        /// <summary>
        /// Repeats xrTable5 once for each row of the table that SetDetail assigns to DataSource.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        /// <summary>
        /// Holds xrTable2 with the fixed column titles. These print at the top of every page, so
        /// they head the continued rows when the list runs past one page.
        /// </summary>
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.XRTable xrTable_PH1;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow1;
        private DevExpress.XtraReports.UI.XRTableCell ph_Title_Report;
        /// <summary>
        /// Text set only by SetHeader. The designer leaves it empty.
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel lblMidx;
        private DevExpress.XtraReports.UI.XRLabel lbl_Title_Report;
        /// <summary>
        /// Sits in ReportFooter, so the totals row and memo row print once, after all detail rows.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable xrTable_PF;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow10;
        /// <summary>
        /// Carries a report-wide running summary over the total column, paired with the pf_Total
        /// binding in SetDetail.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell pf_Total;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow13;
        private DevExpress.XtraReports.UI.XRTableCell pf_Title_Memo;
        /// <summary>
        /// Spans two rows and has CanGrow off. Nothing in the shown code sets its text, so it
        /// prints whatever is assigned to it elsewhere.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell pf_Remarks;
        private DevExpress.XtraReports.UI.XRTable xrTable1;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow2;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell2;
        /// <summary>
        /// Sized for two lines with CanGrow off. A long joined address is clipped at that height
        /// rather than enlarging the header.
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel xrLabel_Address;
        private DevExpress.XtraReports.UI.XRLabel xrLabel_CustTel;
        private DevExpress.XtraReports.UI.XRLabel xrLabel_AddressTitle;
        private DevExpress.XtraReports.UI.XRLabel xrLabel_OrderName;
        private DevExpress.XtraReports.UI.XRLabel xrLabel_CustNumber;
        private DevExpress.XtraReports.UI.XRLabel xrLabel_Customer;
        private DevExpress.XtraReports.UI.XRLabel xrLabel_DeliveryDate;
        private DevExpress.XtraReports.UI.XRLabel xrLabel_ordDate;
        /// <summary>
        /// Sized for about two lines at the bottom of the office cell. Longer bank text is clipped,
        /// since CanGrow is off.
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel xrLabel_OfficeBank;
        private DevExpress.XtraReports.UI.XRLabel xrLabel_OfficeTel;
        private DevExpress.XtraReports.UI.XRLabel xrLabel_OfficeAddress;
        private DevExpress.XtraReports.UI.XRLabel xrLabel4;
        private DevExpress.XtraReports.UI.XRLabel xrLabel_OfficeName;
        private DevExpress.XtraReports.UI.XRLabel xrLabel_OfficeNumber;
        private DevExpress.XtraReports.UI.XRLabel xrLabel_Office;
        private DevExpress.XtraReports.UI.XRTable xrTable5;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow5;
        private DevExpress.XtraReports.UI.XRTableCell d_No;
        private DevExpress.XtraReports.UI.XRTableCell d_Pname;
        private DevExpress.XtraReports.UI.XRTableCell d_Pnorm;
        private DevExpress.XtraReports.UI.XRTableCell d_Qnt;
        private DevExpress.XtraReports.UI.XRTableCell d_Price;
        private DevExpress.XtraReports.UI.XRTableCell d_Amount;
        private DevExpress.XtraReports.UI.XRTableCell d_Tax;
        private DevExpress.XtraReports.UI.XRTableCell d_Total;
        private DevExpress.XtraReports.UI.XRTableCell pf_No;
        /// <summary>
        /// A static "합계" caption in the totals row, placed under the product name column.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell 합계;
        private DevExpress.XtraReports.UI.XRTableCell pf_Pnorm;
        /// <summary>
        /// Sums qnt across the whole report through xrSummary1, so the footer shows the quantity
        /// total for all printed rows.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell pf_Qnt;
        private DevExpress.XtraReports.UI.XRTableCell pf_Price;
        private DevExpress.XtraReports.UI.XRTableCell pf_Amount;
        private DevExpress.XtraReports.UI.XRTableCell pf_Tax;
        /// <summary>
        /// These four labels start with placeholder text from the designer, which SetBottom always
        /// replaces.
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel memo_memo;
        private DevExpress.XtraReports.UI.XRLabel memo_Address;
        private DevExpress.XtraReports.UI.XRLabel memo_tel;
        private DevExpress.XtraReports.UI.XRLabel memo_receiver;
        private DevExpress.XtraReports.UI.XRTable xrTable2;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow6;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell5;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell6;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell7;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell8;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell9;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell10;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell11;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell12;
        /// <summary>
        /// Prints once at the start: the title table with the logo and order number, then the
        /// two-cell customer and office table.
        /// </summary>
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
        private DevExpress.XtraReports.UI.ReportFooterBand ReportFooter;
        private DevExpress.XtraReports.UI.XRLabel xrLabel_CustTel_title;
        private DevExpress.XtraReports.UI.XRLabel xrLabel_CustNumber_title;
        private DevExpress.XtraReports.UI.XRLabel xrLabel_Customer_title;
        private DevExpress.XtraReports.UI.XRLabel xrLabel1;
        private DevExpress.XtraReports.UI.XRLabel xrLabel_Office_title;
        private DevExpress.XtraReports.UI.XRLabel xrLabel2;
        private DevExpress.XtraReports.UI.XRLabel memo_receiver_title;
        private DevExpress.XtraReports.UI.XRLabel xrLabel5;
        private DevExpress.XtraReports.UI.XRLabel memo_Address_title;
        private DevExpress.XtraReports.UI.XRLabel memo_tel_title;
        /// <summary>
        /// Loads its image from the report's resources in InitializeComponent and stretches it into
        /// a 155 by 65 box at the right of the title row.
        /// </summary>
        private DevExpress.XtraReports.UI.XRPictureBox xrPictureBox1;
        /// <summary>
        /// A static "은행계좌 :" caption beside xrLabel_OfficeBank, which SetDelivery fills.
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel xrLabel6;
    }
}

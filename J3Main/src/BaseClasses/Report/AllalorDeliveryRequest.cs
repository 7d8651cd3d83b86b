/*
 * Builds a printable report from a caller-supplied DataTable of line items. The constructor runs
 * four steps in order: it blanks the header fields, totals the qty column, fills the two company
 * blocks from database lookups keyed by the first row, and binds the item rows. The items are
 * grouped under invoiceno_cnt.
 */
using System;
using System.Data;
using System.Drawing;
using System.Globalization;

using DevExpress.XtraEditors;
using DevExpress.XtraReports.Parameters;

using MjLib;

namespace J3Main.BaseClasses.Report
{
    /// <summary>
    /// 납품 요청서 보고서입니다.
    /// </summary>
    public partial class AllalorDeliveryRequest : DevExpress.XtraReports.UI.XtraReport 
    {
        #region Fields...

        /// <summary>
        /// Source rows for the whole report. The header lookups read only row 0, while the detail
        /// band and the grand total use every row.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Running grand total of qty. It starts at 0 and is only ever added to, so it holds the
        /// right value only because SetSummary runs once per instance.
        /// </summary>
        private double m_dQty_Sum;

        #endregion

        #region Constructors...

        public AllalorDeliveryRequest(DataTable _dt)
        {
            InitializeComponent();

            m_dtTable = _dt;

            // Header and footer cells get an explicit RGB grey, and the group header cells a light
            // blue, set in code rather than relying on the designer colours.
            xrTableCell1.BackColor = Color.FromArgb(222, 222, 222);
            xrTableCell10.BackColor = Color.FromArgb(222, 222, 222);
            xrTableCell2.BackColor = Color.FromArgb(222, 222, 222);
            xrTableCell3.BackColor = Color.FromArgb(222, 222, 222);
            xrTableCell43.BackColor = Color.FromArgb(222, 222, 222);
            xrTableCell44.BackColor = Color.FromArgb(222, 222, 222);

            xrTableCell48.BackColor = Color.FromArgb(222, 222, 222);
            xrTableCell49.BackColor = Color.FromArgb(222, 222, 222);
            xrTableCell50.BackColor = Color.FromArgb(222, 222, 222);
            xrTableCell51.BackColor = Color.FromArgb(222, 222, 222);
            qty_sum.BackColor = Color.FromArgb(222, 222, 222);
            xrTableCell53.BackColor = Color.FromArgb(222, 222, 222);

            xrTableCell45.BackColor = Color.FromArgb(221, 232, 244);
            invoiceno_cnt.BackColor = Color.FromArgb(221, 232, 244);
            group_qty2.BackColor = Color.FromArgb(221, 232, 244);
            xrTableCell6.BackColor = Color.FromArgb(221, 232, 244);

            // ClearData must run before SetPageHeader: any lookup that finds no single row leaves
            // its fields empty instead of showing text from the designer.
            ClearData();
            SetSummary();
            SetPageHeader();
            SetDetail();
        }

        #endregion

        #region Methods...

        /// <summary>
        /// 화면 데이터를 모두 clear 한다.
        /// </summary>
        private void ClearData()
        {
            rh_C_comp_name.Text = "";
            rh_C_addr.Text = "";
            rh_C_Telno.Text = "";
            rh_C_faxno.Text = "";
            rh_C_email.Text = "";
            rh_C_charge.Text = "";
            rh_O_comp_name.Text = "";
            rh_O_addr.Text = "";
            rh_O_Telno.Text = "";
            rh_O_faxno.Text = "";
            rh_O_email.Text = "";
            rh_O_charge.Text = "";
            rh_memo.Text = "";
        }

        private void SetSummary()
        {
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                // Every row must hold a parseable qty. A DBNull value, which ToString turns into
                // "", or any other non-numeric text makes double.Parse throw, and the report is
                // never built.
                m_dQty_Sum += double.Parse(m_dtTable.Rows[i]["qty"].ToString());
            }
            // The total is written as fixed text, not as a report summary. For example, 1234.5
            // prints as "1,234.5" and 0 prints as "0".
            qty_sum.Text = String.Format("{0:#,##0.####}", m_dQty_Sum);
        }

        /// <summary>
        /// 숫자 코드 값을 SQL 조건에 쓸 수 있는 문자열로 변환한다.
        /// </summary>
        private static string ToSqlNumber(object _value)
        {
            decimal pValue;
            // Accepts grouping separators in the invariant culture, so "1,234" becomes "1234".
            // Null or unparsable input becomes the SQL literal NULL; "a.code = NULL" matches no
            // row, so that block stays blank.
            if (_value != null && decimal.TryParse(_value.ToString(), NumberStyles.Number, CultureInfo.InvariantCulture, out pValue))
                return pValue.ToString(CultureInfo.InvariantCulture);
            return "NULL";
        }

        /// <summary>
        /// pageheader에 보여지는 컨트롤 세팅
        /// </summary>
        private void SetPageHeader()
        {
            string pSql = string.Empty;
            DataTable pdtCustomers = null;
            DataTable pdtOffices = null;

            // The codes come from the first row only, and an empty table throws here. All rows are
            // assumed to share one ccode and one ocode.
            DataRow pRow = m_dtTable.Rows[0];

            pSql = "SELECT";
            pSql += " a.comp_name, a.comp_alias, a.zipcode, a.addr_m, a.addr_d,";
            pSql += " a.hpno, a.faxno, a.email, a.charge_code, a.ceo_name, b.name AS ename, a.telno";
            pSql += " FROM customers AS a";
            // The INNER JOIN drops a customer whose charge_code has no matching employee, which
            // again leaves the customer block blank.
            pSql += " INNER JOIN employees AS b ON a.charge_code = b.code";
            pSql += " WHERE a.code = " + ToSqlNumber(pRow["ccode"]);

            pdtCustomers = GVar.Db.GetDataTable(pSql, true, false);

            pSql = "SELECT";
            pSql += " a.comp_name, a.zipcode, a.addr_m, a.addr_d, a.hpno, a.faxno, a.email, a.telno1";
            pSql += " FROM offices AS a";
            pSql += " WHERE a.code = " + ToSqlNumber(pRow["ocode"]);

            pdtOffices = GVar.Db.GetDataTable(pSql, true, false);

            // Only exactly one match fills the fields; zero or several matches keep the blanks set
            // by ClearData. rh_C_charge shows ceo_name, while rh_O_charge takes the employee name
            // from this customer query, not from offices.
            if (pdtCustomers != null && pdtCustomers.Rows.Count == 1)
            {
                rh_C_comp_name.Text = pdtCustomers.Rows[0]["comp_name"].ToString();                
                rh_C_addr.Text = pdtCustomers.Rows[0]["addr_m"].ToString() + " " + pdtCustomers.Rows[0]["addr_d"].ToString();
                rh_C_Telno.Text = pdtCustomers.Rows[0]["telno"].ToString();
                rh_C_faxno.Text = pdtCustomers.Rows[0]["faxno"].ToString();
                rh_C_email.Text = pdtCustomers.Rows[0]["email"].ToString();
                rh_C_charge.Text = pdtCustomers.Rows[0]["ceo_name"].ToString();
                rh_O_charge.Text = pdtCustomers.Rows[0]["ename"].ToString();
            }
            if (pdtOffices != null && pdtOffices.Rows.Count == 1)
            {
                rh_O_comp_name.Text = pdtOffices.Rows[0]["comp_name"].ToString();
                rh_O_addr.Text = pdtOffices.Rows[0]["addr_m"].ToString() + " " + pdtOffices.Rows[0]["addr_d"].ToString();
                rh_O_Telno.Text = pdtOffices.Rows[0]["telno1"].ToString();
                rh_O_faxno.Text = pdtOffices.Rows[0]["faxno"].ToString();
                rh_O_email.Text = pdtOffices.Rows[0]["email"].ToString();
            }
        }
        
        /// <summary>
        /// detailreport band에 보여지는 컨트롤 세팅
        /// </summary>
        private void SetDetail()
        {
            #region Column 객체 Databinding
            DetailReport.DataSource = m_dtTable;
            vendor.DataBindings.Add("Text", m_dtTable, "vendor");
            invoiceno_moto.DataBindings.Add("Text", m_dtTable, "invoiceno_moto");
            pname.DataBindings.Add("Text", m_dtTable, "pname");
            pnorm.DataBindings.Add("Text", m_dtTable, "pnorm");
            qty.DataBindings.Add("Text", m_dtTable, "qty", "{0:#,##0.#####}");
            deliverydate.DataBindings.Add("Text", m_dtTable, "deliverydate_print");

            // This is added after the designer's own GroupField, so grouping by invoiceno_cnt, in
            // descending order, applies at the second grouping level.
            DevExpress.XtraReports.UI.GroupField groupField = new 
                DevExpress.XtraReports.UI.GroupField("invoiceno_cnt", DevExpress.XtraReports.UI.XRColumnSortOrder.Descending);
            GroupHeader1.GroupFields.Add(groupField);

            invoiceno_cnt.DataBindings.Add("Text", m_dtTable, "invoiceno_cnt");
            // group_qty's summary runs per group, so its value restarts at each invoiceno_cnt
            // group. It uses the same five-decimal format as the detail qty cell.
            group_qty.DataBindings.Add("Text", m_dtTable, "qty", "{0:#,##0.#####}");
            #endregion
        }

        #endregion
    }
}

/*
 * Builds a printable cargo invoice from a supplier row, a customer row and a table of item lines,
 * on top of the report layout defined in the designer half of this class. The constructor takes a
 * copy of the item table, adds a running number and a per-line total weight to each row, then pads
 * the table with blank rows to a multiple of 20. It then fills the header cells from the two rows
 * and a database lookup, binds the detail cells to the table's columns, and binds the
 * report-footer totals. The header and detail setup read row 0 of the table, so the table needs at
 * least one real row at that point.
 */
using System;
using System.Data;
using System.Drawing.Printing;
using System.Globalization;
using System.Speech.Synthesis;
using System.Windows;
using DevExpress.XtraReports.UI;
using J3Main;
using J3Main.Properties;
using MessageBox = System.Windows.MessageBox;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using SaveFileDialog = Microsoft.Win32.SaveFileDialog;


namespace J3Main.BaseClasses.Report {
    public partial class cargoinvoice : DevExpress.XtraReports.UI.XtraReport {
        DataRow m_officeRow = null;
        DataRow m_dtRowCust = null;
        public DataTable m_dtTableDet = null;

        string m_sBigo = null;
        bool m_bReissue = false;
        /// <summary>
        /// The call order matters: the derived columns are filled before padding, so the blank rows
        /// added later show no number or unit. The header and binding steps run after the final
        /// table is in place.
        /// </summary>
        public cargoinvoice(DataRow officeRow, DataRow dtRowCust, DataTable dtTableDet, string sBigo, string sMidx, bool bReissue = false)  {
            InitializeComponent();

            // Copy takes the structure and the rows, so the added columns and padding rows never
            // reach the caller's table.
            m_dtTableDet = dtTableDet.Copy();
            m_officeRow = officeRow;
            m_dtRowCust = dtRowCust;
            m_bReissue = bReissue;
            m_sBigo = sBigo;

            ClearData();

            SetDetailData();
            FillDetailEmpty(m_dtTableDet, 20);

            SetPageHeader(sMidx);
            SetDetail();
            SetPageFooter(sMidx);
        }

        private void SetDetailData()  {
            var col = new DataColumn("no", typeof(System.Int32));
            m_dtTableDet.Columns.Add(col);
            col = new DataColumn("prod_unit", typeof(System.String));
            m_dtTableDet.Columns.Add(col);
            col = new DataColumn("prod_wt_sum", typeof(System.Double));
            m_dtTableDet.Columns.Add(col);

            var i = 0;
            foreach(DataRow dr in m_dtTableDet.Rows)   {
                i++;
                dr["no"] = i;
                // Total weight is quantity times unit weight, for example qty 3 and prod_wt 2.5
                // give 7.5.
                dr["prod_wt_sum"] = GMod.ConvertToDouble(dr["qty"].ToString()) * GMod.ConvertToDouble(dr["prod_wt"].ToString());
                dr["prod_unit"] = "KG";
            }
        }

        private void FillDetailEmpty(Object dDataSource, int PageRow)  {
            m_dtTableDet = (DataTable)dDataSource;
            // A last row whose seq is "0" or empty is dropped before padding, so it is neither
            // printed nor counted.
            if (m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["seq"].ToString() == "0" || m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["seq"].ToString() == "") {
                m_dtTableDet.Rows.RemoveAt(m_dtTableDet.Rows.Count - 1);
            }
            // The table is padded with empty rows up to the next multiple of PageRow. With 23 rows
            // and PageRow 20, 23 % 20 = 3, so 17 rows are added to make 40.
            if (m_dtTableDet.Rows.Count % PageRow != 0) {
                // Empty rows carry DBNull in every column, so the key and the non-null constraints
                // are relaxed before any row is added.
                m_dtTableDet.PrimaryKey = null;	// key가 걸려있으면 dbnull 때문에 add에러 발생
                for (int i = 0; i < m_dtTableDet.Columns.Count; i++)
                    m_dtTableDet.Columns[i].AllowDBNull = true;	//for db null
                while (m_dtTableDet.Rows.Count % PageRow != 0) {
                    DataRow drEmpty = m_dtTableDet.NewRow();
                    m_dtTableDet.Rows.Add(drEmpty);
                }
            }
        }

        /// <summary>
        /// Clears the sample texts set at design time, so fields with no data print blank.
        /// </summary>
        private void ClearData() {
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

            pf_cargoinvoiceno.Text = "";
            rf_cargoinvoiceno.Text = "";
        }
        private void SetPageHeader(string _sMidx)  {
            // A reissue shows the dealdate of the first line; a new issue shows today's date.
            if (m_bReissue)
                ph_outdate.Text = Resources.Str00677 + " " + string.Format("{0:yyyy-MM-dd}", m_dtTableDet.Rows[0]["dealdate"]);
            else
                ph_outdate.Text = Resources.Str00677 + " " + DateTime.Now.ToString("yyyy-MM-dd");

            decimal dGcode;
            // If gcode does not parse, TryParse leaves dGcode at 0. The invariant culture keeps
            // the number in the query text free of culture-specific separators.
            decimal.TryParse(m_dtTableDet.Rows[0]["gcode"].ToString(), NumberStyles.Number, CultureInfo.InvariantCulture, out dGcode);
            DataRow dr = GVar.Db.GetDataRow("SELECT const_name, hpno, faxno FROM constrt WHERE code = " + dGcode.ToString(CultureInfo.InvariantCulture));
            ph_const_name.Text = dr["const_name"].ToString();
            ph_const_telno.Text = dr["hpno"].ToString();
            ph_const_faxno.Text = dr["faxno"].ToString();

            ph_comp_name.Text = m_officeRow["comp_name"].ToString();
            ph_comp_sn.Text = m_officeRow["comp_sn"].ToString();
            ph_ceo_name.Text = m_officeRow["ceo_name"].ToString();
            ph_biz_status.Text = m_officeRow["biz_status"].ToString();
            ph_biz_item.Text = m_officeRow["biz_item"].ToString();
            ph_telno.Text = m_officeRow["telno1"].ToString();
            ph_faxno.Text = m_officeRow["faxno"].ToString();
            // The main and detail address parts are joined with no separator between them.
            ph_addr.Text = m_officeRow["addr_m"].ToString() + m_officeRow["addr_d"].ToString();

            ph_comp_name2.Text = m_dtRowCust["comp_name"].ToString();
            ph_comp_sn2.Text = m_dtRowCust["comp_sn"].ToString();
            ph_ceo_name2.Text = m_dtRowCust["ceo_name"].ToString();
            ph_biz_status2.Text = m_dtRowCust["biz_status"].ToString();
            ph_biz_item2.Text = m_dtRowCust["biz_item"].ToString();
            ph_telno2.Text = m_dtRowCust["telno"].ToString();
            ph_faxno2.Text = m_dtRowCust["faxno"].ToString();
            ph_addr2.Text = m_dtRowCust["addr_m"].ToString() + m_dtRowCust["addr_d"].ToString();
        }

        private void SetDetail()  {
            // Each detail band instance prints one table row, including the padded blank rows.
            this.DataSource = m_dtTableDet;
            d_no.DataBindings.Add("Text", DataSource, "no");
            d_pname.DataBindings.Add("Text", DataSource, "pname");
            d_pnorm.DataBindings.Add("Text", DataSource, "pnorm");
            d_color_name.DataBindings.Add("Text", DataSource, "color_name");
            d_qty.DataBindings.Add("Text", DataSource, "qty", "{0:#,##0.#####}");
            d_pcode2.DataBindings.Add("Text", DataSource, "pcode2");
            d_sname.DataBindings.Add("Text", DataSource, "sname");
            d_maker_name.DataBindings.Add("Text", DataSource, "maker_name");
            d_prod_wt.DataBindings.Add("Text", DataSource, "prod_wt", "{0:#,##0.00}");
            d_prod_wt_sum.DataBindings.Add("Text", DataSource, "prod_wt_sum", "{0:#,##0.00}");
            d_prod_unit.DataBindings.Add("Text", DataSource, "prod_unit");
            d_prod_unit2.DataBindings.Add("Text", DataSource, "prod_unit");
        }
        private void SetPageFooter(string _sMidx)  {
            // The designer gives these cells report-wide summaries that ignore nulls, so the blank
            // padding rows add nothing to the totals.
            rf_total_qty.DataBindings.Add("Text", DataSource, "qty", "{0:#,##0.#####}");
            rf_total_wt.DataBindings.Add("Text", DataSource, "prod_wt_sum", "{0:#,##0.00}");

            rf_bigo.Text = m_sBigo;
            pf_bigo.Text = m_sBigo;

            // An id shorter than eight characters is zero-filled, so "123" prints as "00000123"; a
            // longer id is printed unchanged.
            pf_cargoinvoiceno.Text = _sMidx.PadLeft(8, '0');
            rf_cargoinvoiceno.Text = _sMidx.PadLeft(8, '0');
        }
    }
}

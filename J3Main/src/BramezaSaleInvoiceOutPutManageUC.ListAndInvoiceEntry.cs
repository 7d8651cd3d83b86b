/*
 * Loads invoice-output headers into a grid from a search built on the screen's filter controls,
 * and lets the user edit, check and open those rows. RefreshSheet builds one MySQL query, loads
 * the result into m_dtTable keyed by midx, and binds it to dataGrid1. The query joins a filtered
 * header subquery to subqueries for a product summary, a quantity total, the stay-sale input type
 * and optional bundle data. Cell edits go through dataview_CellValueChanged, which uses
 * GetInvoiceEdiYn to block changes once an invoice number is in cj_invoice, commits the row
 * locally and passes listed fields to ChangeFrtAndBox. Double-clicking a row either opens the
 * linked sale voucher screen or passes the row's stay-sale rows to BramezaProcInvoiceWindow
 * through SaveInvoice.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using System.Data;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Properties;
using DevExpress.Xpf.Core;

namespace J3Main
{
    /// <summary>
    /// MarsaSaleInvoiceOutPutManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BramezaSaleInvoiceOutPutManageUC : MdiChildCommon
    {
        #region 메소드

        /// <summary>
        /// 기본 조회 등록화면 갱신
        /// </summary>
        private void RefreshSheet(bool isSkipMsgBox = false, bool _bConfirmYn = false, string _sMidx = "")
        {
            string sSQL = string.Empty;
            // SetConfirmSpread runs before the query, so the invoice-number column's editability
            // and the grid theme follow _bConfirmYn even when the query later fails.
            SetConfirmSpread(_bConfirmYn);

            sSQL = "SELECT";
            sSQL += " a.midx,";
            sSQL += " DATE_FORMAT(a.dealdate, '%Y-%m-%d') AS dealdate,";
            sSQL += " cust.comp_name, ";
            sSQL += " cust.comp_alias, ";
            sSQL += " a.ccode,";
            sSQL += " cust.code2 AS ccode2,";
            sSQL += " cust.code1 AS ccode1,";
            sSQL += " a.invoiceno_det_moto, 0 qtycheck,";
            sSQL += " a.invoiceno_frt_dv_cd, a.invoiceno_box_type_cd,";
            sSQL += " a.invoiceprinter, a.shipprinter, a.invoiceprinter_date, a.shipprinter_date, a.invoice_cancel_date,";
            sSQL += " a.consignee_name, a.consignee_zipcode, a.consignee_addr_m,";
            sSQL += " a.consignee_addr_d, a.consignee_telno, a.consignee_hpno, a.consignee_address, a.transport_msg,";
            sSQL += " a.shipcharge, a.p_clsfcd, a.inspection_type, IFNULL(a.midx_sale,0) AS midx_sale, b.pname, c.qty";
            sSQL += " , 0 AS s_type";
            sSQL += ", IFNULL(d.playauto_invoice, '') AS playauto_invoice";
            sSQL += ", d.bundle_no";
            sSQL += ", a.data_creator";
            // is_direct_stay is 1 only when the largest input_type of the row's linked stay-sale
            // records equals 127, and 0 otherwise; the number is formatted into the SQL text.
            sSQL += string.Format(", IF (e.input_type <> {0}, 0, 1) AS is_direct_stay", 127);
            sSQL += ", a.data_created";
            sSQL += ", a.inspection_date";
            sSQL += " FROM";
            //작업지시서머리
            sSQL += " (";
            // Subquery a holds one row per header in marsa_sale_invoiceno_m that passes the
            // filters; the inner join to customers drops headers whose ccode has no customer row.
            sSQL += " SELECT";
            sSQL += " m.dealdate, m.midx, m.ccode, m.ocode,";
            sSQL += " m.consignee_name, m.consignee_zipcode, m.consignee_addr_m,";
            sSQL += " m.consignee_addr_d, m.consignee_telno, m.consignee_hpno, m.transport_msg,";
            sSQL += " m.invoiceno_det_moto, m.invoiceno_frt_dv_cd, m.invoiceno_box_type_cd,";
            sSQL += " m.invoiceprinter, m.shipprinter, m.invoiceprinter_date, m.shipprinter_date,";
            sSQL += " m.invoice_cancel_date, m.inspection_type, m.shipcharge, m.p_clsfcd,";
            sSQL += " CONCAT(m.consignee_addr_m, ' ', m.consignee_addr_d) AS consignee_address, m.midx_sale";
            sSQL += " , m.data_creator";
            sSQL += ", m.data_created";
            sSQL += ", m.inspection_date";
            sSQL += " FROM marsa_sale_invoiceno_m AS m";
            sSQL += " INNER JOIN customers AS c ON m.ccode = c.code";
            sSQL += " WHERE ";
            sSQL += " 1 = 1";
            // An empty _sMidx means a search driven by the filter controls; any other value
            // replaces every filter with "m.midx = value" in each subquery, so RefreshSheet(false,
            // false, "123") reloads only header 123.
            if (_sMidx == "") 
            {
                sSQL += " AND m.dealdate";
                // BETWEEN includes both ends, so a range from the first to the last day of a month
                // includes both of those days.
                sSQL += string.Format(" BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                // A non-empty ResultMutiCode is appended straight after "m.ccode", so it must
                // carry its own operator and value list; otherwise a non-empty Code gives an
                // equality test, and with both empty there is no customer filter.
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null)
                    {
                        sSQL += string.Format(" AND m.ccode = {0}", fbCustomersBuy.Code);
                    }
                }
                else
                {
                    sSQL += string.Format(" AND m.ccode {0}", fbCustomersBuy.ResultMutiCode);
                }

                // Index 0 applies no EDI filter, index 1 keeps headers with an empty invoice
                // number, and index 2 keeps headers that have one.
                if (cmbEdiType.SelectedIndex == 1)
                {
                    sSQL += " AND m.invoiceno_det_moto = ''";
                }
                else if (cmbEdiType.SelectedIndex == 2)
                {
                    sSQL += " AND m.invoiceno_det_moto <> ''";
                }
                if (!searchManageBox.IsEmpty())
                {
                    // The search box returns a raw condition that is wrapped in parentheses, so an
                    // OR inside it cannot escape the chain of AND conditions.
                    sSQL += " AND (" + searchManageBox.GetSQL() + ")";
                }

                // Index 1 keeps inspection_type 1, any higher index keeps inspection_type 0, and
                // index 0 applies no filter.
                if (cmbInspectionType.SelectedIndex > 0)
                {
                    sSQL += " AND m.inspection_type = ";

                    if (cmbInspectionType.SelectedIndex == 1)
                    {
                        sSQL += "1";
                    }
                    else
                    {
                        sSQL += "0";
                    }
                }

                // Index 1 keeps headers already linked to a sale (midx_sale > 0), any higher index
                // keeps unlinked ones (NULL or 0), and index 0 applies no filter.
                if (cmbIsSaleType.SelectedIndex > 0)
                {
                    if (cmbIsSaleType.SelectedIndex == 1)
                    {
                        sSQL += " AND m.midx_sale > 0";
                    }
                    else
                    {
                        sSQL += " AND (m.midx_sale IS NULL OR m.midx_sale = 0)";
                    }
                }

                // 작성자 조건 추가
                if (!string.IsNullOrEmpty(fbEmployees.ResultMutiCode))
                {
                    // The creator filter follows the customer pattern: a multi-code string carries
                    // its own operator, and a single code gives an equality test.
                    sSQL += " AND m.data_creator " + fbEmployees.ResultMutiCode;
                }
                else if (!string.IsNullOrEmpty(fbEmployees.Code))
                {
                    sSQL += " AND m.data_creator = " + fbEmployees.Code;
                }
            }
            else
            {
                sSQL += " AND m.midx  = " + _sMidx;
            }
            // The inspection, sale-type and creator filters appear only in subquery a, but every
            // other subquery is inner-joined on midx, so headers those filters remove still drop
            // out of the result.
            sSQL += " ) AS a";
            sSQL += " INNER JOIN";
            // Subquery b turns each header's detail lines into one text: per product it sums the
            // quantity as "name norm (qty)" and joins the entries in name order with ", ". For
            // example, two lines of one product with qty 2 and 3 become a single "name norm (5)".
            sSQL += " (SELECT";
            sSQL += " a.midx,";
            sSQL += " GROUP_CONCAT(CONCAT(a.pname, ' ', a.pnorm, ' ', '(', a.total_qty, ')') ORDER BY a.pname SEPARATOR ', ') AS pname";
            sSQL += " FROM(";
            sSQL += " SELECT";
            sSQL += " b.midx, p.name AS pname, p.norm AS pnorm, SUM(b.qty) AS total_qty";
            sSQL += " FROM";
            sSQL += " (SELECT m.midx";
            sSQL += " FROM marsa_sale_invoiceno_m AS m";
            sSQL += " INNER JOIN customers AS c ON m.ccode = c.code";
            sSQL += " WHERE ";
            sSQL += " 1 = 1";
            if (_sMidx == "") 
            {
                sSQL += " AND m.dealdate";
                sSQL += string.Format(" BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);      
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null)
                    {
                        sSQL += string.Format(" AND m.ccode = {0}", fbCustomersBuy.Code);
                    }
                }
                else
                {
                    sSQL += string.Format(" AND m.ccode {0}", fbCustomersBuy.ResultMutiCode);
                }

                if (cmbEdiType.SelectedIndex == 1)
                {
                    sSQL += " AND m.invoiceno_det_moto = ''";
                }
                else if (cmbEdiType.SelectedIndex == 2)
                {
                    sSQL += " AND m.invoiceno_det_moto <> ''";
                }
                if (!searchManageBox.IsEmpty())
                {
                    sSQL += " AND (" + searchManageBox.GetSQL() + ")";
                }
            }
            else
            {
                sSQL += " AND m.midx  = " + _sMidx;
            }
            sSQL += " GROUP BY m.midx";
            sSQL += " ) AS a";
            sSQL += " INNER JOIN marsa_sale_invoiceno_d AS b ON a.midx = b.midx";
            sSQL += " INNER JOIN product_m AS p ON b.pcode = p.code";
            // The product-name filter tests the detail lines' own pname and pnorm, while the
            // displayed names come from product_m. Because b is inner-joined, headers with no
            // matching line disappear, and pname then lists only the matching products.
            if (txtPname.Text.Length > 0)
            {
                sSQL += " WHERE (b.pname LIKE '%" + EscapeSql(txtPname.Text) + "%' OR b.pnorm LIKE '%" + EscapeSql(txtPname.Text) + "%')";
            }
            sSQL += " GROUP BY b.midx, p.name, p.norm";
            sSQL += " ) AS a";
            sSQL += " GROUP BY a.midx) AS b ON a.midx = b.midx";
            sSQL += " INNER JOIN";
            // Subquery c totals qty over all detail lines of each header and ignores the
            // product-name filter, so c.qty can exceed the quantities shown in pname.
            sSQL += " (SELECT b.midx, SUM(b.qty) AS qty";
            sSQL += " FROM";
            sSQL += " (SELECT m.midx";
            sSQL += " FROM marsa_sale_invoiceno_m AS m";
            sSQL += " INNER JOIN customers AS c ON m.ccode = c.code";
            sSQL += " WHERE ";
            sSQL += " 1 = 1";
            if (_sMidx == "") 
            {
                sSQL += " AND m.dealdate";
                sSQL += string.Format(" BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null)
                    {
                        sSQL += string.Format(" AND m.ccode = {0}", fbCustomersBuy.Code);
                    }
                }
                else
                {
                    sSQL += string.Format(" AND m.ccode {0}", fbCustomersBuy.ResultMutiCode);
                }

                if (cmbEdiType.SelectedIndex == 1)
                {
                    sSQL += " AND m.invoiceno_det_moto = ''";
                }
                else if (cmbEdiType.SelectedIndex == 2)
                {
                    sSQL += " AND m.invoiceno_det_moto <> ''";
                }
                if (!searchManageBox.IsEmpty())
                {
                    sSQL += " AND (" + searchManageBox.GetSQL() + ")";
                }
            }
            else
            {
                sSQL += " AND m.midx  = " + _sMidx;
            }
            sSQL += " GROUP BY m.midx";
            sSQL += " ) AS a";
            sSQL += " INNER JOIN marsa_sale_invoiceno_d AS b ON a.midx = b.midx";
            sSQL += " GROUP BY b.midx) AS c ON a.midx = c.midx";

            // 원거래명세 대기매출테이블과 묶어줌
            sSQL += " INNER JOIN (";
            // Subquery e links stay-sale records to headers through marsa_sale_invoiceno_sd and
            // keeps the largest input_type; because it is inner-joined, headers with no linked
            // stay-sale record are never listed.
            sSQL += " SELECT m.midx, MAX(mss.input_type) AS input_type";
            sSQL += " FROM marsa_sale_stay AS mss";
            sSQL += " INNER JOIN marsa_sale_invoiceno_sd AS sd ON mss.midx = sd.smidx";
            sSQL += " INNER JOIN marsa_sale_invoiceno_m AS m ON m.midx = sd.midx";
            sSQL += " WHERE ";
            sSQL += " 1 = 1";
            if (_sMidx == "") 
            {
                sSQL += " AND m.dealdate";
                sSQL += string.Format(" BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null)
                    {
                        sSQL += string.Format(" AND m.ccode = {0}", fbCustomersBuy.Code);
                    }
                }
                else
                {
                    sSQL += string.Format(" AND m.ccode {0}", fbCustomersBuy.ResultMutiCode);
                }

                if (cmbEdiType.SelectedIndex == 1)
                {
                    sSQL += " AND m.invoiceno_det_moto = ''";
                }
                else if (cmbEdiType.SelectedIndex == 2)
                {
                    sSQL += " AND m.invoiceno_det_moto <> ''";
                }
                if (!searchManageBox.IsEmpty())
                {
                    sSQL += " AND (" + searchManageBox.GetSQL() + ")";
                }
            }
            else
            {
                sSQL += " AND m.midx  = " + _sMidx;
            }
            sSQL += " GROUP BY m.midx";
            sSQL += " ) AS e ON a.midx = e.midx";

            // customers is joined again as cust to supply the name, alias and code columns shown
            // in the grid.
            sSQL += " INNER JOIN customers AS cust ON a.ccode = cust.code";

            // This is a left join, so headers without bundle data still appear, and IFNULL turns
            // their missing playauto_invoice into an empty string. The grouping is by midx and
            // mk_invoice, so a header whose stay rows carry different mk_invoice values yields one
            // d row per value.
            sSQL += " LEFT JOIN (";
            sSQL += " SELECT m.midx, mss.mk_invoice AS playauto_invoice";
            sSQL += " , GROUP_CONCAT(ss.bundle_no SEPARATOR ',') AS bundle_no";
            sSQL += " FROM marsa_sale_stay AS mss";
            sSQL += " INNER JOIN playauto20_marsa_ss AS ss ON mss.midx = ss.midx";
            sSQL += " INNER JOIN playauto20_key AS k ON ss.pt_kcode = k.code";
            sSQL += " INNER JOIN marsa_sale_invoiceno_sd AS sd ON mss.midx = sd.smidx";
            sSQL += " INNER JOIN marsa_sale_invoiceno_m AS m ON sd.midx = m.midx";
            sSQL += " INNER JOIN customers AS c ON m.ccode = c.code";
            sSQL += " WHERE";
            sSQL += " 1 = 1";
            if (_sMidx == "") 
            {
                sSQL += " AND m.dealdate";
                sSQL += string.Format(" BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null)
                    {
                        sSQL += string.Format(" AND m.ccode = {0}", fbCustomersBuy.Code);
                    }
                }
                else
                {
                    sSQL += string.Format(" AND m.ccode {0}", fbCustomersBuy.ResultMutiCode);
                }

                if (cmbEdiType.SelectedIndex == 1)
                {
                    sSQL += " AND m.invoiceno_det_moto = ''";
                }
                else if (cmbEdiType.SelectedIndex == 2)
                {
                    sSQL += " AND m.invoiceno_det_moto <> ''";
                }
                if (!searchManageBox.IsEmpty())
                {
                    sSQL += " AND (" + searchManageBox.GetSQL() + ")";
                }
            }
            else
            {
                sSQL += " AND m.midx  = " + _sMidx;
            }
            sSQL += " GROUP BY m.midx, mss.mk_invoice";
            sSQL += ") AS d ON a.midx = d.midx";
            
            //정렬
            if (cmbOrderBy.SelectedIndex == 1)
            {
                sSQL += " ORDER BY";
                sSQL += " b.pname ,a.p_clsfcd";
            }

            // On a failed query the exception goes to GMod.ExceptionCommon and the method returns
            // before rebinding, so the grid keeps the rows it already had.
            try
            {
                m_dtTable = GVar.Db.GetDataTable(sSQL, true); 
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }

            this.Cursor = Cursors.Arrow;
            // Marking every loaded row as Unchanged makes the fetched values the baseline against
            // which later edits are measured.
            m_dtTable.AcceptChanges();
            //기본키 설정 (신규품목 추가용)
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "midx" });
            this.dataGrid1.ItemsSource = this.m_dtTable;
            // Grouping the user applied earlier is removed each time new data is bound.
            this.dataGrid1.ClearGrouping();

            if (m_dtTable.Rows.Count > 0)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_VIEW_SUCC, false, 1000);
            }
            else
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, false, 1000);
            }
        }

        /// <summary>
        /// SQL 문자열 값 이스케이프
        /// </summary>
        private static string EscapeSql(string _sValue)
        {
            // A null value gives an empty string. Backslashes are doubled and single quotes
            // doubled, so O'Neil\ becomes O''Neil\\. LIKE wildcards % and _ are left as they are
            // and still act as wildcards.
            if (_sValue == null) { return string.Empty; }
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// 확정 체크시
        /// </summary>
        private void SetConfirmSpread(bool _bYn)
        {
            // True makes invoiceno_det_moto editable, gives it the midx column's cell style and
            // uses the VS2010 theme. False locks the column, gives it the shipprinter column's
            // style and uses the Default theme. All three columns must exist in the grid.
            if (_bYn)
            {
                dataGrid1.Columns.GetColumnByFieldName("invoiceno_det_moto").AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                dataGrid1.Columns.GetColumnByFieldName("invoiceno_det_moto").CellStyle = dataGrid1.Columns.GetColumnByFieldName("midx").CellStyle;
                ThemeManager.SetThemeName(dataGrid1, "VS2010");
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("invoiceno_det_moto").AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGrid1.Columns.GetColumnByFieldName("invoiceno_det_moto").CellStyle = dataGrid1.Columns.GetColumnByFieldName("shipprinter").CellStyle;
                ThemeManager.SetThemeName(dataGrid1, "Default");
            }
        }

        /// <summary>
        /// 창 활성화시 권한체크
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // If the screen's view-or-use permission check fails when the content first renders,
            // the window closes before focus moves to the date picker.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true))
            {
                this.Close();
                return;
            }

            dtpDate.Focus();
        }

        /// <summary>
        /// Fills the unbound column col_midx_sale_name from midx_sale: DBNull gives an empty
        /// string, 0 gives the unprocessed label and any other number the processed label.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                if (e.Column == col_midx_sale_name)
                {
                    string midx_sale_name = string.Empty;

                    if (e.GetListSourceFieldValue("midx_sale") != DBNull.Value)
                    {
                        if (Convert.ToInt32(e.GetListSourceFieldValue("midx_sale")) == 0)
                        {
                            midx_sale_name = "미처리";
                        }
                        else
                        {
                            midx_sale_name = "처리";
                        }
                    }
                    e.Value = midx_sale_name;
                }
            }
        }

        #endregion

        #region 컨트롤 이벤트

        /// <summary>
        /// 데이터 그리드 컬럼 Changed 이벤트
        /// </summary>
        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            //기존값과 변경값이 같으면 이 메서드를 종료합니다.
            if (e.OldValue == e.Value || e.OldValue.Equals(e.Value)) { return; }

            
            // bIsQt becomes true for every accepted edit in the branches below, while bIsQtModal
            // is never changed here; both are passed to ChangeFrtAndBox.
            bool bIsQt = false;
            bool bIsQtModal = false;
            DataRowView drView = dataGrid1.GetRow(e.RowHandle) as DataRowView;
            // dr is the DataRow behind the edited grid row; a rejected edit writes OldValue back
            // into it and returns before the row is committed.
            DataRow dr = ((DataRowView)e.Row).Row;

            // For the invoice number itself the old value is checked, because the new value has
            // already replaced it in the row; an old number found in cj_invoice cannot be
            // replaced.
            if (e.Column.FieldName == "invoiceno_det_moto")
            {
                if (e.OldValue.ToString() != "" && GetInvoiceEdiYn(e.OldValue.ToString()))
                {
                    MessageBox.Show("이미 EDI전송한 송장번호입니다.\n\nEDI전송된 송장자료는 수정이 불가 합니다.", "확인");
                    dr[e.Column.FieldName] = e.OldValue; // 원래값 되돌림
                    return;
                }
                else
                {
                    bIsQt = true;
                }
                
            }
            else if (e.Column.FieldName == "shipcharge")
            {
                // The freight, box, printer and ship-printer branches all check the invoice number
                // currently in the row and reject the edit if that number is already in
                // cj_invoice.
                if (dr["invoiceno_det_moto"].ToString() != "" && GetInvoiceEdiYn(dr["invoiceno_det_moto"].ToString()))
                {
                    MessageBox.Show("이미 EDI전송한 송장번호입니다.\n\nEDI전송된 송장자료는 수정이 불가 합니다.", "확인");
                    dr[e.Column.FieldName] = e.OldValue; // 원래값 되돌림
                    return;
                }
                else
                {
                    bIsQt = true;
                }
            }
            else if (e.Column.FieldName == "invoiceno_frt_dv_cd")
            {
                if (dr["invoiceno_det_moto"].ToString() != "" && GetInvoiceEdiYn(dr["invoiceno_det_moto"].ToString()))
                {
                    MessageBox.Show("이미 EDI전송한 송장번호입니다.\n\nEDI전송된 송장자료는 수정이 불가 합니다.", "확인");
                    dr[e.Column.FieldName] = e.OldValue; // 원래값 되돌림
                    return;
                }
                else
                {
                    bIsQt = true;
                }
            }
            else if (e.Column.FieldName == "invoiceno_box_type_cd")
            {
                if (dr["invoiceno_det_moto"].ToString() != "" && GetInvoiceEdiYn(dr["invoiceno_det_moto"].ToString()))
                {
                    MessageBox.Show("이미 EDI전송한 송장번호입니다.\n\nEDI전송된 송장자료는 수정이 불가 합니다.", "확인");
                    dr[e.Column.FieldName] = e.OldValue; // 원래값 되돌림
                    return;
                }
                else
                {
                    bIsQt = true;
                }
            }
            else if (e.Column.FieldName == "invoiceprinter")
            {
                if (dr["invoiceno_det_moto"].ToString() != "" && GetInvoiceEdiYn(dr["invoiceno_det_moto"].ToString()))
                {
                    MessageBox.Show("이미 EDI전송한 송장번호입니다.\n\nEDI전송된 송장자료는 수정이 불가 합니다.", "확인");
                    dr[e.Column.FieldName] = e.OldValue; // 원래값 되돌림
                    return;
                }
                else
                {
                    bIsQt = true;
                }
            }
            else if (e.Column.FieldName == "shipprinter")
            {
                if (dr["invoiceno_det_moto"].ToString() != "" && GetInvoiceEdiYn(dr["invoiceno_det_moto"].ToString()))
                {
                    MessageBox.Show("이미 EDI전송한 송장번호입니다.\n\nEDI전송된 송장자료는 수정이 불가 합니다.", "확인");
                    dr[e.Column.FieldName] = e.OldValue; // 원래값 되돌림
                    return;
                }
                else
                {
                    bIsQt = true;
                }
            }
            else if (e.Column.FieldName == "inspection_type")
            {
                // Once midx_sale is not "0" the row is linked to a sale and inspection, phone, zip
                // code and address edits are rejected; the query's IFNULL makes unlinked rows read
                // "0".
                if (dr["midx_sale"].ToString() != "0")
                {
                    MsgBox.ShowInformation("매출처리 된 자료는 변경할 수 없습니다.");
                    dr[e.Column.FieldName] = e.OldValue; // 원래값 되돌림
                    return;
                }

                // A new value of 1 asks to confirm marking inspection complete, and any other
                // value asks to confirm marking it incomplete; answering No restores the old
                // value.
                int iChk = GMod.ConvertToInt(e.Value);
                string sMsg = string.Empty;
                if (iChk == 1)
                {
                    sMsg = "정말 패킹검수여부를 완료로 변경하시겠습니까?\n수동변경 시 검수자료가 남지 않습니다.";
                }
                else 
                {
                    sMsg = "정말 패킹검수여부를 미완료로 변경하시겠습니까?";
                }

                if (MsgBox.ShowYesNo(sMsg, "", false) == MessageBoxResult.No)
                {
                    dr[e.Column.FieldName] = e.OldValue; // 원래값 되돌림
                    return;
                }
                bIsQt = true;
            }
            else if (e.Column.FieldName == "consignee_telno" ||
                e.Column.FieldName == "consignee_hpno")
            {
                if (dr["midx_sale"].ToString() != "0")
                {
                    MsgBox.ShowInformation("매출처리 된 자료는 변경할 수 없습니다.");
                    dr[e.Column.FieldName] = e.OldValue; // 원래값 되돌림
                    return;
                }

                // Empty numbers are rejected. Dashes are stripped and the remaining length must be
                // 9 to 12: "010-1234-5678" becomes 11 characters and passes, while "02-123-456"
                // becomes 8 and is rejected. The stored value keeps its dashes.
                string sTel = e.Value.ToString();
                if (string.IsNullOrEmpty(sTel))
                {
                    MsgBox.ShowInformation("빈값을 넣을 수 없습니다.");
                    dr[e.Column.FieldName] = e.OldValue; // 원래값 되돌림
                    return;
                }
                sTel = sTel.Replace("-", "");
                if (sTel.Length < 9 || sTel.Length > 12)
                {
                    MsgBox.ShowInformation("정확한 번호를 입력해주세요.");
                    dr[e.Column.FieldName] = e.OldValue; // 원래값 되돌림
                    return;
                }
                bIsQt = true;
            }
            else if (e.Column.FieldName == "consignee_zipcode" ||
                e.Column.FieldName == "consignee_address")
            {
                if (dr["midx_sale"].ToString() != "0")
                {
                    MsgBox.ShowInformation("매출처리 된 자료는 변경할 수 없습니다.");
                    dr[e.Column.FieldName] = e.OldValue; // 원래값 되돌림
                    return;
                }

                // Zip code and address edits only have to be non-empty; no format is checked.
                if (string.IsNullOrEmpty(e.Value.ToString()))
                {
                    MsgBox.ShowInformation("빈값을 넣을 수 없습니다.");
                    dr[e.Column.FieldName] = e.OldValue; // 원래값 되돌림
                    return;
                }
                bIsQt = true;
            }

            //변경 fail 방지를 위함
            if (dr.RowState == DataRowState.Unchanged && dr.HasVersion(DataRowVersion.Proposed))
            { dr.EndEdit(); }

            // The row is committed only in the DataTable here, so it stays Unchanged and the next
            // edit compares against this value; nothing is written to the database at this point.
            dr.AcceptChanges();


            // Only fields listed in m_changeFields go on to ChangeFrtAndBox with the row and the
            // two flags; other accepted edits end after the local commit.
            if (m_changeFields.Contains(e.Column.FieldName))
            {
                ChangeFrtAndBox(dr, e.Column.FieldName, bIsQt, bIsQtModal);
            }
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // In the WPF MouseButton enum, 0 is the left button, so only left-button double-clicks
            // are handled.
            if (e.ChangedButton != 0) { return; }

            // A double-click on the sale-status column opens the linked sale voucher, and only
            // when midx_sale is not "0"; a double-click on any other column opens invoice
            // processing for the row.
            if (dataGrid1.CurrentColumn.FieldName == "midx_sale_name")
            {
                DataRowView drView = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
                if (drView.Row["midx_sale"].ToString() != "0")
                {
                    string sCurrIdx = drView.Row["midx_sale"].ToString();

                    // The PC setting with its default "0" picks SaleSaveUC, and any other value
                    // picks SaleSaveUC2. An open panel found by its tag name is reloaded with the
                    // sale index; if none is open, a new one is created and shown.
                    if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0") // 새로 지정 0 / 새로운화면지정 1
                    {
                        #region 구버전
                        SaleSaveUC uc = null;
                        uc = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleSaveUC_SALE", true) as SaleSaveUC;
                        // 없으면 새로 생성
                        if (uc == null)
                        {
                            uc = new SaleSaveUC(BizMode.SALE, int.Parse(sCurrIdx));
                            ((MainWindow)Application.Current.MainWindow).MdiChildShow(uc, false);
                        }
                        else
                        {
                            uc.RefreshDataTable(int.Parse(sCurrIdx));
                        }
                        #endregion
                    }
                    else
                    {
                        #region 신버전
                        SaleSaveUC2 uc = null;
                        uc = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleSaveUC2_SALE", true) as SaleSaveUC2;
                        // 없으면 새로 생성
                        if (uc == null)
                        {
                            uc = new SaleSaveUC2(BizMode.SALE, int.Parse(sCurrIdx));
                            ((MainWindow)Application.Current.MainWindow).MdiChildShow(uc, false);
                        }
                        else
                        {
                            uc.RefreshDataTable(int.Parse(sCurrIdx));
                        }
                        #endregion
                    }
                }
            }
            else // 더블클릭시 출고등록 팝업을 띄운다
            {
                DataRowView drView = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
                int iMidx = GMod.ConvertToInt(drView.Row["midx"]);

                SaveInvoice(iMidx);
            }
        }

        /// <summary>
        /// Loads the stay-sale records linked to one header through marsa_sale_invoiceno_sd and
        /// hands them to BramezaProcInvoiceWindow. A null or empty result shows the same message
        /// and stops, and more than one record sets isMulti.
        /// </summary>
        private void SaveInvoice(int _midxs)
        {
            string sSQL = string.Empty;

            // 대기매출 자료 가져옴
            sSQL += "SELECT s.*";
            sSQL += " FROM marsa_sale_stay AS s";
            sSQL += " INNER JOIN (";
            sSQL += " SELECT sd.smidx";
            sSQL += " FROM marsa_sale_invoiceno_sd AS sd";
            sSQL += " WHERE";
            // The IN list holds the single midx passed in; GROUP BY sd.smidx makes each linked
            // stay-sale record appear only once in the join.
            sSQL += string.Format(" sd.midx IN ({0})", _midxs);
            sSQL += " GROUP BY sd.smidx";
            sSQL += ") AS sd ON s.midx = sd.smidx";

            DataTable dt = GVar.Db.GetDataTable(sSQL, true);

            if (dt == null)
            {
                MessageBox.Show("대기매출자료를 가져오지 못하였습니다.", "확인");
                return;
            }

            if (dt.Rows.Count == 0)
            {
                MessageBox.Show("대기매출자료를 가져오지 못하였습니다.", "확인");
                return;
            }

            bool isMulti = false;
            if (dt.Rows.Count > 1)
            {
                isMulti = true;
            }

            BramezaProcInvoiceWindow frm = new BramezaProcInvoiceWindow(dt, isMulti);
            frm.Owner = this.Owner;

            // Only a true dialog result triggers a reload. RefreshSheet runs with its defaults, so
            // it repeats the filter search and locks the invoice-number column again.
            if (frm.ShowDialog() == true)
            {
                this.Cursor = Cursors.Wait;
                RefreshSheet();
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Counts cj_invoice rows whose invc_no equals the given number, with the value escaped
        /// into a quoted literal; a count of "0" returns false and any other count returns true.
        /// </summary>
        private bool GetInvoiceEdiYn(string _sInvoice)
        {
            string sSQL = string.Empty;
            sSQL = "SELECT COUNT(*) AS cnt FROM cj_invoice AS a";
            sSQL += " WHERE";
            sSQL += " a.invc_no = '" + EscapeSql(_sInvoice) + "'";

            if (int.Parse(GVar.Db.ExecuteScalar(sSQL)) == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
            
        }

        #endregion
    }


}

/*
 * Lists order-detail lines for invoice output by building one MySQL query from the screen's filter
 * controls and the company's add-on flags, then binding the result to dataGrid1. RefreshSheet
 * first switches the grid between view and confirm layouts through SetConfirmSpread, then stores
 * the query without its ORDER BY in m_sSQL and the rows in m_dtTable, which the grid shares as its
 * ItemsSource. Filter and finder events clear the grid or save combo choices to the form config,
 * so stale results are not left under new criteria. Grid edits go through
 * dataview_CellValueChanged, which blocks edits on rows that already carry a tracking number when
 * the add-on that joins sale_ord_d_invoice is on (the invoice add-on below).
 */
using MjLib;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// OrderInvoiceOutputManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OrderInvoiceOutputManageUC : J3Main.MdiChildCommon
    {
        /// <summary>
        /// Builds a two-column code/name lookup table: type 0 gives freight terms (1 prepaid, 2
        /// collect, 3 credit) and any other type gives box sizes 1 to 5, from extra-small to
        /// extra-large.
        /// </summary>
        private DataTable SetComboBox_Cj(int _iType)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("code", typeof(int)));
            dt.Columns.Add(new DataColumn("name", typeof(string)));
            if (_iType == 0)
            {
                DataRow row0 = dt.NewRow();
                row0["code"] = 1;
                row0["name"] = "선불";
                dt.Rows.Add(row0);

                DataRow row1 = dt.NewRow();
                row1["code"] = 2;
                row1["name"] = "착불";

                dt.Rows.Add(row1);

                DataRow row2 = dt.NewRow();
                row2["code"] = 3;
                row2["name"] = "신용";
                dt.Rows.Add(row2);
            }
            else       //2번째는 무조건
            {
                DataRow row0 = dt.NewRow();
                row0["code"] = 1;
                row0["name"] = "극소";
                dt.Rows.Add(row0);

                DataRow row1 = dt.NewRow();
                row1["code"] = 2;
                row1["name"] = "소";

                dt.Rows.Add(row1);
                DataRow row2 = dt.NewRow();
                row2["code"] = 3;
                row2["name"] = "중";
                dt.Rows.Add(row2);
                DataRow row3 = dt.NewRow();
                row3["code"] = 4;
                row3["name"] = "대";
                dt.Rows.Add(row3);
                DataRow row4 = dt.NewRow();
                row4["code"] = 5;
                row4["name"] = "특대";
                dt.Rows.Add(row4);
            }
            // Marks every added row Unchanged, so a grid bound to this table does not see them as
            // pending inserts.
            dt.AcceptChanges();

            return dt;
        }

        /// <summary>
        /// Doubles backslashes and single quotes so user text stays inside a single-quoted MySQL
        /// literal; null becomes an empty string, so callers can pass a TextBox value unchecked.
        /// </summary>
        private static string EscapeSqlText(string _sText)
        {
            if (_sText == null) return string.Empty;
            return _sText.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Rebuilds the grid from the database; when _sMidx is given, every screen filter is
        /// ignored and only that order's lines are fetched, and _bConfirmYn picks the grid layout.
        /// </summary>
        private void RefreshSheet(bool isSkipMsgBox = false, bool _bConfirmYn = false, string _sMidx = "")
        {
            SetConfirmSpread(_bConfirmYn);

            string sSQL = string.Empty;

            string sProj1 = "";

            // Each optional join below closes one parenthesis, so one opening parenthesis is
            // counted here per condition that adds such a join; if the two sets of conditions fall
            // out of step, the FROM clause is unbalanced.
            if (GVar.ConfigDB.AddonProjectManage) sProj1 += "(";
            if (cmbProductGroup1.SelectedIndex > 0) sProj1 += "(";
            if (cmbProductGroup2.SelectedIndex > 0) sProj1 += "(";

            // Clears the binding before the query, so a failed query leaves an empty grid rather
            // than old rows.
            dataGrid1.ItemsSource = null;
            m_dtTable = null;

            this.Cursor = Cursors.Wait;

            //날짜, 주문명칭, 거래처명칭, 거래처구분, 상품명칭, 규격, 수량, 단가, 현재고
            sSQL = " SELECT DATE_FORMAT(m.orddate, '%Y-%m-%d') as orddate, m.deliverydate, m.midx, d.seq, m.route, m.ordstate";
            sSQL += ", c.comp_name, c.comp_alias, m.remarks as master_remarks, e.name as ord_charge_name, d.pname, d.pnorm";
            sSQL += ", m.ccode, c.code2 AS ccode2";
            sSQL += ", c.code1 AS ccode1";
            // non_qty is the quantity not yet shipped and remain_amt is its value: qty 10,
            // out_tot_qty 4 and price 500 give non_qty 6 and remain_amt 3000.
            sSQL += " , d.qty, d.delivery_qty, d.cancel_qty, d.delay_qty, d.keep_qty, d.qty - d.out_tot_qty as non_qty, d.price, d.tot_amt, (d.qty - out_tot_qty) * price AS remain_amt, d.remarks AS detail_remarks, pd.loadplace";
            if (GVar.ConfigDB.AddonZalrenex)
            {
                sSQL += " , oi.consignee AS consignee_name, oi.con_phone1 AS consignee_telno, oi.con_phone2 AS consignee_hpno, oi.con_addr AS consignee_address";
                sSQL += " , oi.remarks AS transport_msg, oi.tracking_num AS tracking_number, cd.name as freight_term_name";
                // Splits the trimmed consignee address at its last space: the count given to
                // SUBSTRING_INDEX equals the number of spaces, so "Seoul Gangnam 12" gives "Seoul
                // Gangnam" as consignee_addr_m and "12" as consignee_addr_d.
                sSQL += " , oi.con_zipcode AS consignee_zipcode, SUBSTRING_INDEX(TRIM(oi.con_addr), ' ', LENGTH(TRIM(oi.con_addr)) - LENGTH(REPLACE(TRIM(oi.con_addr), ' ', ''))) AS consignee_addr_m, SUBSTRING_INDEX(TRIM(oi.con_addr), ' ', -1) AS consignee_addr_d, oi.caltype AS freight_term ";
                sSQL += " , oi.shipper, oi.ship_addr, oi.ship_phone ";
                // Formats a 12-character invoice number in groups of four, so "123456789012"
                // becomes "1234-5678-9012"; an empty value is passed through unchanged.
                sSQL += " , d.invoiceno_det_moto, IF(d.invoiceno_det_moto='', d.invoiceno_det_moto, CONCAT(SUBSTR(d.invoiceno_det_moto, 1, 4),'-', SUBSTR(d.invoiceno_det_moto, 5, 4),'-', SUBSTR(d.invoiceno_det_moto, 9, 4))) AS invoiceno_det_moto1";
            }
            else
            {
                sSQL += " , m.consignee_name, m.consignee_telno, m.consignee_hpno, CONCAT(m.consignee_zipcode, ' ', m.consignee_addr_m, ' ', m.consignee_addr_d) as consignee_address";
                sSQL += " , m.transport_msg, m.tracking_number, cd.name as freight_term_name";
                sSQL += " , m.consignee_zipcode, m.consignee_addr_m, m.consignee_addr_d, m.freight_term ";
                sSQL += " , d.invoiceno_det_moto";
            }
            sSQL += " , m.ocode, p.code as pcode, p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, pd.buyprice AS buy_price, pd.saleprice AS sale_price";
            if (GVar.ConfigDB.AddonProjectManage)
            {
                sSQL += ", g.const_name";
            }
            sSQL += ", d.box_qty, d.pce_qty";
            sSQL += ", d.data_created, d.data_creator, d.data_updated, d.data_updater";
            sSQL += ", d.input_type";
            sSQL += ", p.unit";
            sSQL += ", '1' as invoicenum";
            if (GVar.ConfigDB.AddonZalrenex) //배송비
            {
                // Uses the stored charge from the joined cj_invoice row when one exists; otherwise
                // it maps the line's box-type code to a fixed amount, and any unlisted code gets
                // the same amount as code 1.
                sSQL += ", IFNULL(ci.shipcharge, CASE d.invoiceno_box_type_cd WHEN 1 THEN 2200 WHEN 2 THEN 2700 WHEN 3 THEN 3250 WHEN 4 THEN 4700 WHEN 5 THEN 0 ELSE 2200 END) AS shipcharge";
            }
            else
            {
                // The configured charges may contain thousands separators; these are stripped so
                // "2,650" goes into the SQL as the numeric literal 2650.
                string sFC0 = GVar.ConfigDB.GetValue("기본배송비(미정)", "2,650").Replace(",", "");
                string sFC1 = GVar.ConfigDB.GetValue("기본배송비(선불)", "2,650").Replace(",", "");
                // freight_term 2 always gives a charge of 0, and any term other than 0, 1 or 2
                // gives NULL because the CASE has no ELSE.
                sSQL += string.Format(", CASE m.freight_term WHEN 0 THEN {0} WHEN 1 THEN {1} WHEN 2 THEN 0 END as shipcharge", sFC0, sFC1);
            }
            if (GVar.ConfigDB.AddonDeliveryCj)
            {
                sSQL += ", d.invoiceno_frt_dv_cd, d.invoiceno_box_type_cd";
            }
            if (GVar.ConfigDB.AddonDeliveryObrora)
            {
                sSQL += ", d.invoiceno_fareSctCd, d.invoiceno_oxTypCd";
            }
            if (GVar.ConfigDB.AddonDeliveryHanjin)
            {
                sSQL += ", d.invoiceno_payTypCd, d.invoiceno_boxTypCd";
            }

            // qtycheck is a constant 0 column, so every row starts with the same value in that
            // field.
            sSQL += ", 0 qtycheck";

            if (GVar.ConfigDB.AddonGodo5 && m_BizMode == BizMode.SALE)
            {
                sSQL += ", d.godo5_orderno_mast, d.godo5_orderno_det, d.godo5_key_c";
            }

            if (GVar.ConfigDB.AddonCafe24 && GVar.ConfigDB.AddonAllalor && m_BizMode == BizMode.SALE)
            {
                sSQL += ", d.cafe24_orderno_mast, d.cafe24_orderno_det, d.cafe24_key_c";
            }

            // Turns the order state code into its display label; -1 is a draft, and codes 0 to 3
            // run from request to arrival.
            sSQL += ", CASE m.ordstate WHEN -1 THEN '작성' WHEN 0 THEN '신청'";
            sSQL += " WHEN 1 THEN '접수'WHEN 2 THEN '배송'WHEN 3 THEN '도착'";
            sSQL += " END as ordstatename";

            if (GVar.ConfigDB.AddonAllalor)
            {
                sSQL += ", m.out_stock";
            }

            if (GVar.ConfigDB.AddonZalrenex)
            {
                sSQL += ", oi.midx AS oi_midx";
            }

            // Seven base joins each close one of these seven parentheses; the conditional joins
            // close the ones counted in sProj1.
            sSQL += " FROM " + sProj1 + "(((((((" + m_TableName_M + " AS m";
            sSQL += " INNER JOIN " + m_TableName_D + " AS d ON (m.midx = d.midx))";
            sSQL += " INNER JOIN customers AS c ON (m.ccode = c.code))";
            sSQL += " INNER JOIN employees AS e ON (m.charge_code = e.code))";
            sSQL += " INNER JOIN product_m AS p ON (d.pcode = p.code))";
            // Product detail is joined only for the logged-in user's office, so a product with no
            // product_d row for that office drops out of the result.
            sSQL += " INNER JOIN product_d AS pd ON (pd.pcode = d.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            sSQL += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS cd ON (cd.cate_code = 16 AND cd.code = m.freight_term" + GMod.GetTransWhr("cd") + "))";
            sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sSQL += " INNER JOIN product_category2 AS pc2 ON (p.prod_cate_code2 = pc2.code))";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sSQL += " INNER JOIN product_category3 AS pc3 ON (p.prod_cate_code3 = pc3.code))";
            }
            if (GVar.ConfigDB.AddonProjectManage)
            {
                sSQL += " LEFT JOIN constrt AS g ON (m.gcode = g.code))";
            }
            // These LEFT JOINs add no closing parenthesis, so they are not counted in sProj1;
            // lines with no invoice or cj_invoice row are still kept.
            if (GVar.ConfigDB.AddonZalrenex)
            {
                sSQL += " LEFT JOIN sale_ord_d_invoice AS oi ON (d.midx = oi.sdmidx AND d.seq = oi.sdseq)";
                sSQL += " LEFT JOIN cj_invoice AS ci ON (ci.invc_no = oi.tracking_num)";
            }
            sSQL += " WHERE ";
            sSQL += " m.ocode = " + GVar.LoginUser.OfficeCode.ToString();

            // The date, customer, product, memo, consignee, state and out-type filters apply only
            // when no single order is requested.
            if (_sMidx == "")
            {
                if (cmbType.SelectedIndex == 0)
                {
                    sSQL += " AND m.orddate";
                }
                else
                {
                    sSQL += " AND m.deliverydate";
                }

                // cmbType index 0 filters on order date and any other index filters on delivery
                // date; the ORDER BY below makes the same choice.
                sSQL += string.Format(" BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

                // The multi-select result is used in place of the single code; it is appended
                // right after the column, so it has to carry its own operator and operand.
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

                // The customer-charge employee filter applies only when no customer is chosen, so
                // a chosen customer takes priority over the employee.
                if (fbCustomersBuy.Code == string.Empty)
                {
                    if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                    {
                        if (fbEmployees_cust.Code != string.Empty)
                        {
                            sSQL += " AND (c.charge_code = " + fbEmployees_cust.Code + " OR c.charge_code2 = " + fbEmployees_cust.Code + ")";
                        }
                    }
                }

                if (fbProject.Code != string.Empty)
                {
                    sSQL += " AND m.gcode = " + fbProject.Code;
                }

                if (fbEmployees_ord.Code != string.Empty)
                {
                    sSQL += " AND m.charge_code = " + fbEmployees_ord.Code;
                }

                // A positive product code wins over the name, category and group filters; those
                // apply only when no product code is set.
                if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    //상품
                    if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    {
                        // fbProduct.Code has to be numeric, because it is parsed before this
                        // comparison.
                        sSQL += " AND p.code = " + fbProduct.Code;
                    }
                    else
                    {
                        if (fbProduct.Text != string.Empty)
                        {
                            // No wildcards are added, so this matches names equal to the typed
                            // text unless the user types % or _ themselves.
                            sSQL += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                        }

                        //분류
                        if (cmbProductCategory.SelectedIndex > 0)
                        {
                            // Prefix match: selects every category whose code2 starts with the
                            // chosen value, including its sub-categories.
                            sSQL += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                        }
                        //그룹1
                        if (cmbProductGroup1.SelectedIndex > 0)
                        {
                            // pc2 exists only because the same SelectedIndex > 0 test added its
                            // join above; the two conditions must stay identical.
                            sSQL += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                        }
                        //그룹2
                        if (cmbProductGroup2.SelectedIndex > 0)
                        {
                            sSQL += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                        }
                    }
                }
                else
                {
                    sSQL += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);
                }

                if (txtMemo.Text != string.Empty)
                {
                    sSQL += " AND m.remarks LIKE '%" + EscapeSqlText(txtMemo.Text) + "%'";
                }

                if (txtConsignee_name.Text != string.Empty)
                {
                    sSQL += " AND m.consignee_name LIKE '%" + EscapeSqlText(txtConsignee_name.Text) + "%'";
                }

                // Index 0 means all states; other indexes map to ordstate by subtracting 2, so
                // index 1 gives -1 (draft) and index 3 gives 1.
                if (cmbOrdState.SelectedIndex > 0)
                {
                    sSQL += string.Format(" AND m.ordstate = {0}", cmbOrdState.SelectedIndex - 2);
                }

                if (GVar.ConfigDB.AddonAllalor)
                {
                    sSQL += " AND c.cust_cate_code <> 2";
                }

                // When every out-type box is checked, no condition is added, because together they
                // are meant to cover every line.
                int iCount = GetCheckedCount();
                if (iCount < m_chkOutTypes.Length)
                {
                    bool bTrue = false;

                    // With one box checked the result is " AND cond"; with two or more it is " AND
                    // ( c1 OR c2 )", so the OR terms cannot bind to the rest of the WHERE clause.
                    if (iCount > 0)
                    {
                        sSQL += " AND";
                    }

                    if (iCount > 1)
                    {
                        sSQL += " (";
                    }

                    // bTrue records that a term has already been written, so each later term is
                    // preceded by OR.
                    if (chkOutType1.IsChecked == true)
                    {
                        bTrue = true;
                        sSQL += " (ABS(d.qty) > ABS(d.out_tot_qty) OR d.qty = 0)";
                    }

                    if (chkOutType2.IsChecked == true)
                    {
                        if (bTrue)
                        {
                            sSQL += " OR ";
                        }
                        else
                        {
                            bTrue = true;
                        }

                        sSQL += " (ABS(d.qty) <= ABS(d.out_tot_qty) AND d.delivery_qty <> 0)";
                    }

                    if (chkOutType3.IsChecked == true)
                    {
                        if (bTrue)
                        {
                            sSQL += " OR ";
                        }
                        else
                        {
                            bTrue = true;
                        }

                        sSQL += " d.cancel_qty <> 0";
                    }

                    if (iCount > 1)
                    {
                        sSQL += ")";
                    }
                }
            }
            else
            {
                // Used when a single order is reloaded: only the office and the order index are
                // filtered.
                sSQL += " AND m.midx  = " + _sMidx;
            }

            // m_sSQL is saved before the ORDER BY is added, so it holds the filtered query without
            // ordering.
            m_sSQL = sSQL;

            // With the invoice add-on, rows of the same order line are kept next to each other and
            // then grouped by consignee and shipper address.
            if (GVar.ConfigDB.AddonZalrenex)
            {
                if (cmbType.SelectedIndex == 0)
                {
                    sSQL += " ORDER BY m.orddate, oi.sdmidx, oi.sdseq, m.midx, oi.con_addr, oi.ship_addr, d.seq";
                }
                else
                {
                    sSQL += " ORDER BY m.deliverydate, oi.sdmidx, oi.sdseq, m.midx, oi.con_addr, oi.ship_addr, d.seq";
                }
            }
            else
            {
                if (cmbType.SelectedIndex == 0)
                {
                    sSQL += " ORDER BY m.orddate, m.midx, d.seq";
                }
                else
                {
                    sSQL += " ORDER BY m.deliverydate, m.midx, d.seq";
                }
            }

            try
            {
                // On failure the error is reported and the method returns with m_dtTable null and
                // the grid unbound.
                m_dtTable = GVar.Db.GetDataTable(sSQL, true, false);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true, "");
                return;
            }

            this.Cursor = Cursors.Arrow;

            dataGrid1.ItemsSource = m_dtTable;

            // Shows a one-second floating message saying whether any rows were found.
            if (m_dtTable.Rows.Count > 0)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC, false, 1000);
            }
            else
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
            }

            // Clears the flag once a refresh with the invoice add-on has completed.
            if (GVar.ConfigDB.AddonZalrenex)
            {
                m_IsReRefreshSheet = false;
            }
        }

        /// <summary>
        /// Counts the boxes in m_chkOutTypes whose IsChecked is true; an indeterminate (null) box
        /// counts as unchecked.
        /// </summary>
        private int GetCheckedCount()
        {
            int iCount = 0;
            for (int i = 0; i < m_chkOutTypes.Length; i++)
            {
                if (m_chkOutTypes[i].IsChecked == true)
                {
                    iCount++;
                }
            }
            return iCount;
        }

        /// <summary>
        /// Returns true at the first checked box in m_chkOutTypes; an empty array gives false.
        /// </summary>
        private bool IsExistChecked()
        {
            for (int i = 0; i < m_chkOutTypes.Length; i++)
            {
                if (m_chkOutTypes[i].IsChecked == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Confirm mode hides invoicenum, makes invoiceno_det_moto editable with midx's cell style
        /// and applies the VS2010 theme; view mode clears the two search boxes and restores the
        /// read-only look.
        /// </summary>
        private void SetConfirmSpread(bool _bYn)
        {
            if (_bYn == true)
            {
                //그리드 셋팅
                dataGrid1.Columns.GetColumnByFieldName("invoicenum").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("invoiceno_det_moto").AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                // Reuses another column's style object, so that style must already be set on the
                // source column.
                dataGrid1.Columns.GetColumnByFieldName("invoiceno_det_moto").CellStyle = dataGrid1.Columns.GetColumnByFieldName("midx").CellStyle;

                DevExpress.Xpf.Core.ThemeManager.SetThemeName(dataGrid1, "VS2010");
            }
            else
            {
                //조회
                txtSearchInvoice.Text = "";
                txtSearchProd.Text = "";

                //그리드 셋팅
                dataGrid1.Columns.GetColumnByFieldName("invoicenum").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("invoiceno_det_moto").AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGrid1.Columns.GetColumnByFieldName("invoiceno_det_moto").CellStyle = dataGrid1.Columns.GetColumnByFieldName("invoicenum").CellStyle;

                DevExpress.Xpf.Core.ThemeManager.SetThemeName(dataGrid1, "Default");
            }
        }
        /// <summary>
        /// Runs the first query once the window is shown, but only in sales mode and only after the
        /// view-or-use permission check; otherwise the window closes before any query runs.
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            if (m_BizMode != BizMode.SALE)
            {
                MessageBox.Show("수주(매출주문)자료만 송장출력기능을 사용 할 수 있습니다.\n\n확인 후 다시 시도하여 주십시오.", "확인");
                Close();
                return;
            }

            // The permission key combines the control's type name with the business mode.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, m_BizMode.ToString(), DbObject.AuthorityType.VIEW_OR_USE, false, true, true))//권한
            {
                this.Close();
                return;
            }

            RefreshSheet();
            dtpDate.Focus();
        }

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
        }

        private void cmbProductGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips events where no earlier item was removed, such as the first selection, so only
            // a user's change is saved.
            if (e.RemovedItems.Count == 0) return;

            if (cmbProductGroup1.SelectedValue != null)
            {
                m_cfgForm.SetValue("일자별주문현황_상품그룹1", cmbProductGroup1.SelectedValue.ToString());
            }
            else
            {
                // Writes the stored value back (default "-1"), so a cleared selection leaves the
                // saved setting as it was.
                m_cfgForm.SetValue("일자별주문현황_상품그룹1", m_cfgForm.GetValue("일자별주문현황_상품그룹1", "-1"));
            }
        }

        private void cmbProductGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            if (cmbProductGroup2.SelectedValue != null)
            {
                m_cfgForm.SetValue("일자별주문현황_상품그룹2", cmbProductGroup2.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("일자별주문현황_상품그룹2", m_cfgForm.GetValue("일자별주문현황_상품그룹2", "-1"));
            }
        }

        private void cmbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // Saves the period type by index; 0 is order date and the other index is delivery
            // date, as used in RefreshSheet.
            m_cfgForm.SetValue("일자별주문현황_기간구분", cmbType.SelectedIndex.ToString());
        }

        //돋보기 버튼
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // Opens the category picker in search mode; a confirmed choice selects that category
            // and clears the grid, so old rows are not shown under the new filter.
            ProductCategoryPopUpWindow win = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            win.Owner = this.Owner;
            if (win.ShowDialog() == true)
            {
                cmbProductCategory.SelectedValue = win.Code2_Sub_Result;
                dataGrid1.ItemsSource = null;
            }
        }

        private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicks on the editable invoice, freight, box and shipper columns return
            // early, so in-cell editing does not open the order screen.
            if (dataGrid1.CurrentColumn == col_invoicenum || dataGrid1.CurrentColumn == col_invoiceno_det_moto) return;
            if (dataGrid1.CurrentColumn == col_invoiceno_frt_dv_cd || dataGrid1.CurrentColumn == col_invoiceno_box_type_cd) return;
            if (dataGrid1.CurrentColumn == col_shipper || dataGrid1.CurrentColumn == col_ship_addr || dataGrid1.CurrentColumn == col_ship_phone) return;
            if (e.ChangedButton != MouseButton.Left) return;

            // Reads the focused row; rows without a midx have no order to open.
            DataRowView drc = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            if (drc == null) return;

            if (drc["midx"].ToString() == string.Empty) return;

            string ssTagName = string.Empty;
            if (m_BizMode == BizMode.BUY)
            {
                ssTagName = "SaleOrderSaveUC_BUY";
            }
            else if (m_BizMode == BizMode.SALE)
            {
                ssTagName = "SaleOrderSaveUC_SALE";
            }

            if (drc != null)
            {
                SaleOrderSaveUC uc = null;

                // Reuses an open order panel for this business mode by its tag name and reloads it
                // with the chosen order; only when none is open is a new panel created and shown.
                uc = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(ssTagName, true) as SaleOrderSaveUC;
                if (uc == null)
                {
                    uc = new SaleOrderSaveUC(m_BizMode, int.Parse(drc["midx"].ToString()), 0, 0);
                    ((MainWindow)Application.Current.MainWindow).MdiChildShow(uc);
                }
                else
                {
                    uc.RefreshDataTable(int.Parse(drc["midx"].ToString()), false);
                }
            }
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // A new product choice clears the grid, so results no longer match the filter are
            // removed.
            dataGrid1.ItemsSource = null;
        }
        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
            // With project management on, a customer change clears the project box and limits its
            // finder to the selected customer.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                fbProject.ClearTextAndCode();
                m_parm.CCode = fbCustomersBuy.GetCodeToInt(0);
                fbProject.Parms = m_parm;
            }
        }

        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            // Picks the product finder from PC settings: the first setting wins, then the
            // short-form setting, else the standard finder. Parms is swapped only when it holds
            // one of the other two kinds, matched by the default ToString type name, so parameters
            // of the chosen kind are kept.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductDalvazoFindWindow.Params p = new ProductDalvazoFindWindow.Params("");
                    p.IsAllowMultiSelect = true;
                    p.IsMultiQtyView = false;
                    fbProduct.Parms = p;
                }
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductInformalFindWindow.Params p = new ProductInformalFindWindow.Params("");
                    p.IsAllowMultiSelect = true;
                    p.IsMultiQtyView = false;
                    fbProduct.Parms = p;
                }
            }
            else
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductFindWindow.Params p = new ProductFindWindow.Params("");
                    p.IsAllowMultiSelect = true;
                    p.IsMultiQtyView = false;
                    fbProduct.Parms = p;
                }
            }
        }

        private void dataview_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // Ignores edits that leave the value unchanged, so an unchanged cell triggers no
            // follow-up update.
            var editValue = e.Value;
            DataRow dr = ((DataRowView)e.Row).Row as DataRow;

            if (e.OldValue == editValue || e.OldValue.Equals(editValue)) return;

            // Commits a pending proposed value on a row still marked Unchanged, so the handlers
            // below read the new value.
            if (dr.RowState == DataRowState.Unchanged && dr.HasVersion(DataRowVersion.Proposed))
            {
                dr.EndEdit();
            }

            if (GVar.ConfigDB.AddonZalrenex)
            {
                // With the invoice add-on, only lines with no tracking number can be edited:
                // freight or box changes go to ChangeFrtAndBox and shipper fields go to ChangeInfo
                // with the column name.
                if (string.IsNullOrEmpty(dr["tracking_number"].ToString()))
                {
                    if (e.Column.FieldName == "invoiceno_frt_dv_cd")
                    {
                        ChangeFrtAndBox(dr);
                    }
                    else if (e.Column.FieldName == "invoiceno_box_type_cd")
                    {
                        ChangeFrtAndBox(dr);
                    }
                    else if (e.Column.FieldName == "shipper")
                    {
                        ChangeInfo(dr, "shipper");
                    }
                    else if (e.Column.FieldName == "ship_addr")
                    {
                        ChangeInfo(dr, "ship_addr");
                    }
                    else if (e.Column.FieldName == "ship_phone")
                    {
                        ChangeInfo(dr, "ship_phone");
                    }
                }
                else
                {
                    // Shows a message that lines with a generated invoice number cannot be
                    // changed, and RejectChanges restores the row's original values.
                    MjLib.MsgBox.ShowInformation("송장번호가 생성된 내역은 수정할 수 없습니다.", "");
                    dr.RejectChanges();
                }
            }
            else
            {
                // Without the invoice add-on, only freight and box edits are followed up, and only
                // when this delivery add-on flag is on.
                if (GVar.ConfigDB.AddonDeliveryCj)
                {
                    if (e.Column.FieldName == "invoiceno_frt_dv_cd")
                    {
                        ChangeFrtAndBox(dr);
                    }
                    else if (e.Column.FieldName == "invoiceno_box_type_cd")
                    {
                        ChangeFrtAndBox(dr);
                    }
                }
            }
        }
    }
}

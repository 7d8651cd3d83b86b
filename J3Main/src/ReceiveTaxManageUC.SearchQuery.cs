/*
 * Rebuilds one of two grids when the query button is pressed. In reissue mode, already-issued
 * invoice headers and lines from sale_tax_m/sale_tax_d go into dataGrid1. In unissued mode,
 * unbilled receive rows go into dataGrid1_Select, either summed per customer and tax kind or as
 * detail rows. Every query is built as SQL text from the same filter controls, with ToSqlNumber
 * and ToSqlText formatting the values. m_key_code, when not -1, narrows a query to one key and is
 * reset to -1 by the query builder that uses it. SetNotTaxCommodWhere must run before the unissued
 * queries because they splice in the m_sWhere it builds.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using MjLib;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjWpfForms;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;

namespace J3Main
{
    public partial class ReceiveTaxManageUC : MdiChildCommon
    {
        #region 공급받는자 별 계산서 교부내역 조회

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The flag is re-read on every click so that the remarks column built in
            // GetSqlSelect_Sum_New follows the current PC setting; when the key is absent, the
            // default "False" parses to false.
            m_bBigoBankbookYn = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_계좌표기", false.ToString()));

            // 재발행이면
            if (true == rdoRePrn_Take.IsChecked)
            {
                if (m_dtTable != null)
                {
                    m_dtTable = null;
                }
                // The grid is detached and its selection emptied before the reload, so no selected
                // row still points into the previous table while the new one is fetched.
                dataGrid1.ItemsSource = null;
                dataGrid1.SelectedItems.Clear();

                // The query runs synchronously on the UI thread, so the wait cursor covers the
                // whole fetch and is set back to the arrow afterwards.
                Cursor = Cursors.Wait;
                RefreshSheet_Take();
                Cursor = Cursors.Arrow;
            }

            // 미발행이면
            if (true == rdoRePrn_Stand.IsChecked)
            {
                // The detail view groups by comp_name_real and the sum view adds no grouping.
                // Clearing it first keeps a group column left over from the detail view from being
                // applied to the sum layout.
                dataGrid1_Select.ClearGrouping();

                if (m_dtTable_Select != null)
                {
                    m_dtTable_Select = null;
                }
                dataGrid1_Select.ItemsSource = null;
                dataGrid1_Select.SelectedItems.Clear();

                // 면세 품목이 하나라도 있으면 발행후 다시 수정해서 따로 발행해야 하므로 m_sWhere에 해당 영수증 키값을 제외하는 조건 셋팅
                SetNotTaxCommodWhere();

                Cursor = Cursors.Wait;
                // The two layout radios are tested separately. If neither is checked, no table is
                // loaded, but ReCalcVat still runs on whatever dataGrid1_Select holds.
                if (true == rdoGrid_Sum.IsChecked) // 계산서용
                {
                    RefreshSheet_Sum_New();
                }
                if (true == rdoGrid_Detail.IsChecked) // 거래명세표용
                {
                    RefreshSheet_Detail_New();
                }
                // This runs after the Refresh method, which has already called FirstCalcVat and
                // SelectSumView on the new rows.
                ReCalcVat();
                Cursor = Cursors.Arrow;
            }
        }

        // 면세 품목이 하나라도 있으면 발행후 다시 수정해서 따로 발행해야 하므로 m_sWhere에 해당 영수증 키값을 제외하는 조건 셋팅
        private void SetNotTaxCommodWhere()
        {
            // Builds an exclusion for receive rows whose sale has a sale_d line with a non-null
            // taxno. It sets m_sWhere and also fills m_sCheckCondition with the matching keys.
            string sWhere = "";

            string sCheck = "";
            DataTable dtTable = null;

            // Finds unbilled receive rows (taxno null, ret_pair_nidx 0) whose deal in sale_m has
            // at least one sale_d line carrying a taxno. The GROUP BY at the end folds several
            // such lines into one nidx.
            sCheck += " SELECT a_sub1.nidx FROM (((receive AS a_sub1 ";
            sCheck += " INNER JOIN customers AS c_sub1 ON a_sub1.ccode = c_sub1.code) ";
            sCheck += " INNER JOIN sale_m as s_sub1 on s_sub1.midx = a_sub1.dealidx) ";
            sCheck += " INNER JOIN sale_d as d_sub1 on (s_sub1.midx = d_sub1.midx and d_sub1.taxno is not null)) ";
            sCheck += " WHERE ";
            sCheck += " a_sub1.taxno IS NULL ";
            sCheck += " AND a_sub1.ret_pair_nidx = 0 ";

            // -1 means the filters come from the screen controls; any other value limits the check
            // to that single receive key. This method does not reset m_key_code, so the query
            // builder that runs next still sees the same key.
            if (m_key_code == -1)
            {
                if (cmbOffice.SelectedValue != null)
                {
                    sCheck += string.Format(" AND a_sub1.ocode = {0}", ToSqlNumber(cmbOffice.SelectedValue));
                }

                // The dates are compared as quoted text with BETWEEN, so both ends of the range
                // are included.
                sCheck += string.Format(" and a_sub1.dealdate between '{0}' and '{1}'", ToSqlText(dtpDate.Text1), ToSqlText(dtpDate.Text2));

                // Index 0 filters on the first charge column and index 1 on the second; any other
                // index adds no employee condition.
                if (CmbUserType.SelectedIndex == 0)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sCheck += string.Format(" and c_sub1.charge_code = {0}", ToSqlNumber(fbEmployees.Code));
                    }
                }
                else if (CmbUserType.SelectedIndex == 1)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sCheck += string.Format(" and c_sub1.charge_code2 = {0}", ToSqlNumber(fbEmployees.Code));
                    }
                }

                if (fbCustomers.Code != "" && fbCustomers.Code != null)
                {
                    sCheck += string.Format(" and c_sub1.code = {0}", ToSqlNumber(fbCustomers.Code));
                }

                // Index 0 of each group combo is treated as "all", so only a later item adds a
                // category condition.
                if (cmbGroup1.SelectedIndex > 0)
                {
                    sCheck += string.Format(" AND c_sub1.cust_cate_code = {0}", ToSqlNumber(cmbGroup1.SelectedValue));
                }
                if (cmbGroup2.SelectedIndex > 0)
                {
                    sCheck += string.Format(" AND c_sub1.cust_cate2_code = {0}", ToSqlNumber(cmbGroup2.SelectedValue));
                }
                if (cmbGroup3.SelectedIndex > 0)
                {
                    sCheck += string.Format(" AND c_sub1.cust_cate3_code = {0}", ToSqlNumber(cmbGroup3.SelectedValue));
                }

                // The vattype codes match the CASE labels used in the queries: 1 and 2 are
                // taxable, 0 is exempt and 3 is zero-rated.
                if (rdoVat_Tax.IsChecked == true)
                {
                    sCheck += string.Format(" and c_sub1.vattype in (1,2)");
                }
                if (rdoVat_Free.IsChecked == true)
                {
                    sCheck += string.Format(" and c_sub1.vattype = 0");
                }
                if (rdoVat_Zero.IsChecked == true)
                {
                    sCheck += string.Format(" and c_sub1.vattype = 3");
                }
            }
            else
            {
                sCheck += string.Format(" AND a_sub1.nidx = {0}", m_key_code);
            }

            // The GROUP BY text is kept in a variable so that the Replace further down can find it
            // and insert a correlation condition just before it.
            string SearchColumnName = " group by a_sub1.nidx";
            sCheck += SearchColumnName;

            // This runs as a standalone query only to learn whether any such receipts exist; the
            // same text is then reused as a subquery.
            dtTable = GVar.Db.GetDataTable(sCheck, false, false);

            // The key list is emptied on every call and refilled only when matching rows come
            // back.
            m_sCheckCondition = string.Empty;
            if (dtTable != null && dtTable.Rows.Count > 0)
            {
                sWhere += " and not exists ( ";
                // The standalone query becomes a correlated NOT EXISTS subquery. For example "...
                // AND a_sub1.ret_pair_nidx = 0 group by a_sub1.nidx" becomes "... AND
                // a_sub1.ret_pair_nidx = 0 AND a_sub1.nidx = a.nidx group by a_sub1.nidx". The
                // outer query must alias receive as a, as both subqueries in GetSqlSelect_Sum_New
                // do.
                sWhere += sCheck.Replace(SearchColumnName, (" AND a_sub1.nidx = a.nidx " + SearchColumnName));
                sWhere += ")";

                this.m_sWhere = sWhere;

                // Joins the keys with commas and adds none after the last one: keys 12 and 15 give
                // "12,15".
                for (int i = 0; i < dtTable.Rows.Count; i++)
                {
                    DataRow tempRow = dtTable.Rows[i];
                    if (i == dtTable.Rows.Count - 1)
                    {
                        this.m_sCheckCondition += string.Format("{0}", tempRow["nidx"].ToString());
                    }
                    else
                    {
                        this.m_sCheckCondition += string.Format("{0},", tempRow["nidx"].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// 세금계산서 조회 쿼리 구하기(방식 : 순차조회)
        /// </summary>
        private string GetSqlSelect_Take()
        {
            string sWhere = string.Empty;
            string sql = "";

            // @RNUM is a MySQL session variable used as a row counter, reset to 0 by the
            // cross-joined "(select @RNUM:=0)" added below. mkey is unique per row, and
            // RefreshSheet_Take makes it the table's primary key.
            sql = " select @RNUM:=@RNUM + 1 as mkey , a.* from ";
            sql += " (select  ";
            sql += " c.code, c.code1, c.comp_sn, c.comp_name, ";
            sql += " CASE c.vattype WHEN 0 THEN '안함' WHEN 1 THEN '포함' WHEN 2 THEN '별도' ELSE '영세' END AS vattype, ";
            sql += " a.writedate as prndate, a.midx AS prnsn, b.seq, ";
            sql += " b.dealdate, b.pname, b.pnorm, b.unit, a.immd_yn, ";
            sql += " b.qty, b.price, b.sup_amt, b.vat, b.sup_amt + b.vat as tot_amt, ";
            sql += " a.card_yn as cashtype, a.remarks, b.remarks as remarks_det, a.etax_srvc_no, a.etax_appv_no, ";
            sql += " CASE a.card_yn WHEN 0 THEN '일반' WHEN 1 THEN '신용카드' WHEN 2 THEN '현금영수증' END as cardyn, ";
            // An empty service number is labelled paper ('일반') and anything else electronic
            // ('전자'). The publish-type filter further down tests the same column.
            sql += " CASE a.etax_srvc_no WHEN '' THEN '일반' ELSE '전자' END as publishtype,";
            sql += " a.ocode, c.charge_code, c.charge_code2, a.ccode, c.cust_cate_code, ";
            sql += " c.cust_cate2_code, c.cust_cate3_code, a.tax_type, ";
            sql += " a.data_created, a.data_creator, a.data_updated, a.data_updater ";
            sql += " , c.ceo_name, c.email";
            sql += " , CONCAT(c.zipcode, c.addr_m, c.addr_d) as addr, c.biz_status, c.biz_item";
            sql += " , c.taxptype";
            sql += " , CASE c.taxptype WHEN 0 THEN '미지정' WHEN 1 THEN '종이발행' WHEN 2 THEN '이메일발행' WHEN 3 THEN '국세청전송' WHEN 5 THEN '역발행' END AS taxptypenm";
            sql += " , c.comp_alias ";
            sql += " from sale_tax_m a ";
            sql += " inner join sale_tax_d b on a.midx = b.midx ";
            sql += " inner join customers c on a.ccode = c.code ";

            // These are the same screen filters as in the unissued queries, but they test the
            // invoice header: writedate instead of dealdate, and tax_type instead of the
            // customer's vattype.
            if (m_key_code == -1)
            {
                if (cmbOffice.SelectedValue != null)
                {
                    sWhere += string.Format(" AND a.ocode = {0}", ToSqlNumber(cmbOffice.SelectedValue));
                }

                sWhere += string.Format(" and a.writedate between '{0}' and '{1}'", ToSqlText(dtpDate.Text1), ToSqlText(dtpDate.Text2));

                if (CmbUserType.SelectedIndex == 0)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sWhere += string.Format(" and c.charge_code = {0}", ToSqlNumber(fbEmployees.Code));
                    }
                }
                else if (CmbUserType.SelectedIndex == 1)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sWhere += string.Format(" and c.charge_code2 = {0}", ToSqlNumber(fbEmployees.Code));
                    }
                }

                // 담당자별 접근에 따른 권한 체크
                // 전체 거래처 조회 권한이 없으면 본인 담당 거래처만 조회한다.
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    if (!GVar.Auth.IsEnabledTotalCustomerYn)
                    {
                        sWhere += string.Format(" and c.charge_code = {0}", ToSqlNumber(GVar.LoginUser.UserCode));
                    }
                }
                else
                {
                    if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", DbObject.AuthorityType.VIEW_OR_USE, false, true))
                    {
                        sWhere += string.Format(" and c.charge_code = {0}", ToSqlNumber(GVar.LoginUser.UserCode));
                    }
                }

                if (fbCustomers.Code != "" && fbCustomers.Code != null)
                {
                    sWhere += string.Format(" and a.ccode = {0}", ToSqlNumber(fbCustomers.Code));
                }

                if (cmbGroup1.SelectedIndex > 0)
                {
                    sWhere += string.Format(" AND c.cust_cate_code = {0}", ToSqlNumber(cmbGroup1.SelectedValue));
                }
                if (cmbGroup2.SelectedIndex > 0)
                {
                    sWhere += string.Format(" AND c.cust_cate2_code = {0}", ToSqlNumber(cmbGroup2.SelectedValue));
                }
                if (cmbGroup3.SelectedIndex > 0)
                {
                    sWhere += string.Format(" AND c.cust_cate3_code = {0}", ToSqlNumber(cmbGroup3.SelectedValue));
                }

                if (cmbTaxptype_Take.SelectedIndex > 0)
                {
                    sWhere += string.Format(" AND c.taxptype = {0}", ToSqlNumber(cmbTaxptype_Take.SelectedValue));
                }

                // tax_type uses its own codes: 1 taxable, 0 exempt, 2 zero-rated. These differ
                // from the customer vattype codes used in the unissued queries.
                if (rdoVat_Tax.IsChecked == true)
                {
                    sWhere += string.Format(" and a.tax_type = 1");
                }
                if (rdoVat_Free.IsChecked == true)
                {
                    sWhere += string.Format(" and a.tax_type = 0");
                }
                if (rdoVat_Zero.IsChecked == true)
                {
                    sWhere += string.Format(" and a.tax_type = 2");
                }
                // Index 0 shows all, 1 only paper invoices (empty service number) and 2 only
                // electronic ones.
                if (cmbPublishType.SelectedIndex > 0)
                {
                    if (cmbPublishType.SelectedIndex == 1)
                    {
                        sWhere += string.Format(" and a.etax_srvc_no = ''");
                    }
                    else if (cmbPublishType.SelectedIndex == 2)
                    {
                        sWhere += string.Format(" and a.etax_srvc_no <> ''");
                    }
                }
                // Only headers with immd_yn = 2 are listed in date mode; the single-key branch
                // does not apply this condition.
                sWhere += string.Format(" and a.immd_yn = 2");
            }
            else
            {
                sWhere += string.Format(" AND a.midx = {0}", m_key_code);
            }

            // Every appended fragment starts with a four-character " AND" or " and", so
            // Substring(4) drops the first connector. For example " AND a.ocode = 1 and ..."
            // becomes " WHERE a.ocode = 1 and ...". Both branches always append at least one
            // condition.
            if (sWhere != string.Empty)
            {
                sql += " WHERE" + sWhere.Substring(4);
            }

            sql += " ) a, (select @RNUM:=0) AS b ";

            // These are the inner query's column aliases: prndate is writedate and prnsn is the
            // header midx.
            sql += " ORDER BY a.ccode, a.prndate, a.prnsn";

            // A pending single key is used once and then cleared, so the next click goes back to
            // the screen filters; in date mode m_ReceiveUpdateNo is cleared instead.
            if(m_key_code != -1)
            {
                m_key_code = -1;
            }
            else
            {
                m_ReceiveUpdateNo = -1;
            }

            return sql;
        }


        private void RefreshSheet_Take()
        {
            string sql = GetSqlSelect_Take();

            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }

            // The previous table was disposed just above, and the new one replaces it as the grid
            // source.
            m_dtTable = GVar.Db.GetDataTable(sql, true, false);
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "mkey" });
            dataGrid1.ItemsSource = m_dtTable;
            dataGrid1.ClearGrouping();

            // Rows are grouped by invoice number (prnsn) and fully expanded unless grouping is
            // hidden or the result is empty.
            if (chkHideGroup.IsChecked == false && m_dtTable.Rows.Count > 0)
            {
                dataGrid1.Columns["prnsn"].GroupIndex = 0;
                dataGrid1.ExpandAllGroups();
            }

            // No Data
            if (m_dtTable.Rows.Count == 0)
            {
                // An empty result only produces a brief floating notice, and the grid stays bound
                // to the empty table.
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }
        }

        #endregion

        #region 공급받는자 별 계산서 교부내역 조회_계좌표기  (계산서/거래명세표) - 미발행내역 조회 [S]

        private void RefreshSheet_Sum_New()
        {
            // m_bPrnSum records that the unissued grid now holds summed rows;
            // RefreshSheet_Detail_New sets it to false.
            m_bPrnSum = true;
            string sql = GetSqlSelect_Sum_New();
            // The builder's statement ends with its GROUP BY list, so the ORDER BY can be appended
            // directly.
            sql += " ORDER BY a.comp_name, a.ccode, a.tax_yn";

            if (m_dtTable_Select != null)
            {
                m_dtTable_Select.Dispose();
            }

            m_dtTable_Select = GVar.Db.GetDataTable(sql, true, false);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Select, new string[] { "mkey" });
            dataGrid1_Select.ItemsSource = m_dtTable_Select;

            // No Data
            if (m_dtTable_Select.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }

            // FirstCalcVat runs before SelectSumView, so any earlier slip assignment is put back
            // onto rows that already have their computed values.
            FirstCalcVat();

            // 미발행내역에서 전표지정을 했던 거래처인지 확인후 전표지정된 상태로 그리드 셋팅
            SelectSumView();
        }

        /// <summary>
        /// 공급받는자 별 계산서 교부내역 조회 쿼리 구하기(계좌표기 계산서)
        /// </summary>
        private string GetSqlSelect_Sum_New()
        {
            string sWhere = string.Empty;
            string sSabuptel = string.Empty;

            // 지사 계좌번호 읽기
            MjLib.IConfigManager configPC = GVar.ConfigPC;
            string configname = "세금계산서인쇄_계좌번호_";
            int officeCode = GVar.LoginUser.OfficeCode;
            // The key combines the prefix, the logged-in user's office code and "_1"; office 3
            // reads "세금계산서인쇄_계좌번호_3_1". The office chosen in cmbOffice is not used here.
            sSabuptel = configPC.GetValue(configname + officeCode.ToString() + "_1", "");

            if (sSabuptel != "")
            {
                sSabuptel = "계좌번호 : " + sSabuptel;
            }

            sWhere = "";
            // Despite its name, sWhere holds the whole SELECT statement that is returned.
            sWhere = " SELECT ";
            sWhere += " @RNUM:=@RNUM + 1 AS mkey, ";
            sWhere += " a.ocode, ";
            sWhere += " a.ccode AS code, a.code1, a.comp_sn, a.comp_name, a.tax_yn, ";
            sWhere += " CASE a.tax_yn WHEN 0 THEN '면세' WHEN 1 THEN '과세' ELSE '영세' END AS tax_name, ";
            sWhere += " '' AS pnorm, ";
            // Each output row covers one customer and tax kind, and dealdate shows the latest deal
            // month as 'YYYY-MM'.
            sWhere += " DATE_FORMAT(max(a.dealdate), '%Y-%m') AS dealdate, ";
            // cnt is the number of receipts in the group minus one. Four receipts for one customer
            // give "<name>(입금분) 외 3건", and a single receipt gives just the name.
            sWhere += " CASE b.cnt WHEN 0 THEN a.pname ELSE CONCAT(a.pname,' 외 ',b.cnt,'건') END AS pname,"; // 실제 상호
            // Summed rows have no single item, so the item fields are emptied and qty and price
            // are zero.
            sWhere += " '' AS unit, 0 AS qty, 0 AS price, ";
            sWhere += " SUM(a.sup_amt) AS sup_amt, ";
            sWhere += " SUM(a.vat) AS vat, ";
            sWhere += " SUM(a.tot_amt) AS tot_amt, ";
            // The same three sums are returned a second time under the _back names.
            sWhere += " SUM(a.sup_amt) AS sup_amt_back, ";
            sWhere += " SUM(a.vat) AS vat_back, ";
            sWhere += " SUM(a.tot_amt) AS tot_amt_back ";
            sWhere += " , '' as gcode, '' as const_name ";

            // The remarks column carries the account text only when the print flag is on and the
            // office has an account number configured.
            if (m_bBigoBankbookYn)
            {
                if (sSabuptel == "")
                {
                    sWhere += " , '' as remarks";
                }
                else
                {
                    // ToSqlText doubles any quote in the configured text, so it cannot end the SQL
                    // literal early.
                    sWhere += " , '" + ToSqlText(sSabuptel) + "' as remarks";
                }
            }
            else
            {
                sWhere += " , '' as remarks";
            }
            sWhere += " , '' as remarks_det";
            // The displayed name joins the code and company name, for example code1 "A01" and name
            // "Shop" give "[A01] Shop". RefreshSheet_Detail_New groups on this column.
            sWhere += " , CONCAT('[',a.code1,']',' ',a.comp_name) AS comp_name_real";

            sWhere += " , a.ceo_name, a.email";
            sWhere += " , a.vattype ";
            sWhere += " , a.addr, a.biz_status, a.biz_item";
            sWhere += " , a.taxptype, a.taxptypenm";
            sWhere += " , a.comp_alias ";
            

            sWhere += " FROM ( ";
            sWhere += " SELECT ";
            // The inner query turns each unbilled receipt into one line: the amount is both price
            // and supply value, vat is 0 and the total equals the amount.
            sWhere += " a.nidx, a.dealdate, a.ccode, c.code1, c.comp_sn, c.comp_name, a.ocode, ";
            sWhere += " CONCAT(c.comp_name,'(입금분)') AS pname, '' AS pnorm, 1 AS qty, ";
            sWhere += " a.amount AS price, a.amount AS sup_amt, 0 AS vat, 0 AS dc, a.amount AS tot_amt, ";
            // This maps vattype to tax_yn: 1 and 2 become 1 (taxable), 3 becomes 2 (zero-rated),
            // and other values, such as 0 (exempt), pass through.
            sWhere += " CASE c.vattype WHEN 1 THEN 1 WHEN 2 THEN 1 WHEN 3 THEN 2 ELSE c.vattype END AS tax_yn ";
            sWhere += " , CASE c.vattype WHEN 0 THEN '안함' WHEN 1 THEN '포함' WHEN 2 THEN '별도' ELSE '영세' END AS vattype ";
            sWhere += " , c.ceo_name, c.email";
            sWhere += " , CONCAT(c.zipcode, c.addr_m, c.addr_d) as addr, c.biz_status, c.biz_item";
            sWhere += " , c.taxptype ";
            sWhere += " , CASE c.taxptype WHEN 0 THEN '미지정' WHEN 1 THEN '종이발행' WHEN 2 THEN '이메일발행' WHEN 3 THEN '국세청전송' WHEN 5 THEN '역발행' END AS taxptypenm";
            sWhere += " , c.comp_alias ";
            sWhere += " FROM receive AS a ";
            sWhere += " INNER JOIN customers AS c ON a.ccode = c.code ";
            sWhere += " WHERE a.taxno IS NULL ";
            sWhere += " AND a.ret_pair_nidx = 0 "; //반품결재 제외
            sWhere += " AND a.dealtype <> 1 "; //사고결재 제외
            // Only approval types 0 and 4 are listed, on top of the exclusions for returned and
            // accident settlements.
            sWhere += " AND a.approvaltype IN (0, 4) ";

            // This splices in the NOT EXISTS built by SetNotTaxCommodWhere. It correlates on
            // a.nidx, which here is the receive alias.
            sWhere += this.m_sWhere;

            if (m_key_code == -1)
            {
                if (cmbOffice.SelectedValue != null)
                {
                    sWhere += string.Format(" AND a.ocode = {0}", ToSqlNumber(cmbOffice.SelectedValue));
                }

                sWhere += string.Format(" and a.dealdate between '{0}' and '{1}'", ToSqlText(dtpDate.Text1), ToSqlText(dtpDate.Text2));

                if (CmbUserType.SelectedIndex == 0)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sWhere += string.Format(" and c.charge_code = {0}", ToSqlNumber(fbEmployees.Code));
                    }
                }
                else if (CmbUserType.SelectedIndex == 1)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sWhere += string.Format(" and c.charge_code2 = {0}", ToSqlNumber(fbEmployees.Code));
                    }
                }

                // 담당자별 접근에 따른 권한 체크
                // 전체 거래처 조회 권한이 없으면 본인 담당 거래처만 조회한다.
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    if (!GVar.Auth.IsEnabledTotalCustomerYn)
                    {
                        sWhere += string.Format(" and c.charge_code = {0}", ToSqlNumber(GVar.LoginUser.UserCode));
                    }
                }
                else
                {
                    if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", DbObject.AuthorityType.VIEW_OR_USE, false, true))
                    {
                        sWhere += string.Format(" and c.charge_code = {0}", ToSqlNumber(GVar.LoginUser.UserCode));
                    }
                }

                if (fbCustomers.Code != "" && fbCustomers.Code != null)
                {
                    sWhere += string.Format(" and c.code = {0}", ToSqlNumber(fbCustomers.Code));
                }

                if (cmbGroup1.SelectedIndex > 0)
                {
                    sWhere += string.Format(" AND c.cust_cate_code = {0}", ToSqlNumber(cmbGroup1.SelectedValue));
                }
                if (cmbGroup2.SelectedIndex > 0)
                {
                    sWhere += string.Format(" AND c.cust_cate2_code = {0}", ToSqlNumber(cmbGroup2.SelectedValue));
                }
                if (cmbGroup3.SelectedIndex > 0)
                {
                    sWhere += string.Format(" AND c.cust_cate3_code = {0}", ToSqlNumber(cmbGroup3.SelectedValue));
                }

                if (cmbTaxptype_Stand.SelectedIndex > 0)
                {
                    sWhere += string.Format(" AND c.taxptype = {0}", ToSqlNumber(cmbTaxptype_Stand.SelectedValue));
                }

                // Customers with taxptype 4 are always excluded, in date mode and in single-key
                // mode alike.
                sWhere += " AND c.taxptype <> 4";

                if (rdoVat_Tax.IsChecked == true)
                {
                    sWhere += string.Format(" and c.vattype in (1, 2)");
                }
                if (rdoVat_Free.IsChecked == true)
                {
                    sWhere += string.Format(" and c.vattype = 0");
                }
                if (rdoVat_Zero.IsChecked == true)
                {
                    sWhere += string.Format(" and c.vattype = 3");
                }
            }
            else
            {
                sWhere += string.Format(" AND a.nidx = {0}", m_key_code);

                sWhere += " AND c.taxptype <> 4";
            }

            // Subquery b counts receipts per customer and tax kind. It repeats every filter of
            // subquery a, so that cnt matches the number of receipt rows a has for each group.
            sWhere += " ) a, ";
            sWhere += " (SELECT a.ccode, ";
            sWhere += " CASE c.vattype WHEN 1 THEN 1 WHEN 2 THEN 1 WHEN 3 THEN 2 ELSE c.vattype END AS tax_yn, ";
            // COUNT(*) - 1 is the number of receipts beyond the first, and it feeds the "외 N건"
            // suffix.
            sWhere += " DATE_FORMAT(MAX(a.dealdate), '%Y-%m') AS dealdate, COUNT(*) - 1 AS cnt ";
            sWhere += " FROM receive AS a ";
            sWhere += " INNER JOIN customers AS c ON a.ccode = c.code ";
            sWhere += " WHERE a.taxno IS NULL AND a.ret_pair_nidx = 0 "; //반품결재 제외
            sWhere += " AND a.dealtype <> 1 "; //사고결재 제외
            sWhere += " AND a.approvaltype IN (0, 4) ";

            // The NOT EXISTS is repeated here so that receipts excluded from a are also left out
            // of b's count.
            sWhere += this.m_sWhere;

            if (m_key_code == -1)
            {
                if (cmbOffice.SelectedValue != null)
                {
                    sWhere += string.Format(" AND a.ocode = {0}", ToSqlNumber(cmbOffice.SelectedValue));
                }

                sWhere += string.Format(" and a.dealdate between '{0}' and '{1}'", ToSqlText(dtpDate.Text1), ToSqlText(dtpDate.Text2));

                if (CmbUserType.SelectedIndex == 0)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sWhere += string.Format(" and c.charge_code = {0}", ToSqlNumber(fbEmployees.Code));
                    }
                }
                else if (CmbUserType.SelectedIndex == 1)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sWhere += string.Format(" and c.charge_code2 = {0}", ToSqlNumber(fbEmployees.Code));
                    }
                }

                // 담당자별 접근에 따른 권한 체크
                // 전체 거래처 조회 권한이 없으면 본인 담당 거래처만 조회한다.
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    if (!GVar.Auth.IsEnabledTotalCustomerYn)
                    {
                        sWhere += string.Format(" and c.charge_code = {0}", ToSqlNumber(GVar.LoginUser.UserCode));
                    }
                }
                else
                {
                    if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", DbObject.AuthorityType.VIEW_OR_USE, false, true))
                    {
                        sWhere += string.Format(" and c.charge_code = {0}", ToSqlNumber(GVar.LoginUser.UserCode));
                    }
                }

                if (fbCustomers.Code != "" && fbCustomers.Code != null)
                {
                    sWhere += string.Format(" and c.code = {0}", ToSqlNumber(fbCustomers.Code));
                }

                if (cmbGroup1.SelectedIndex > 0)
                {
                    sWhere += string.Format(" AND c.cust_cate_code = {0}", ToSqlNumber(cmbGroup1.SelectedValue));
                }
                if (cmbGroup2.SelectedIndex > 0)
                {
                    sWhere += string.Format(" AND c.cust_cate2_code = {0}", ToSqlNumber(cmbGroup2.SelectedValue));
                }
                if (cmbGroup3.SelectedIndex > 0)
                {
                    sWhere += string.Format(" AND c.cust_cate3_code = {0}", ToSqlNumber(cmbGroup3.SelectedValue));
                }

                if (cmbTaxptype_Stand.SelectedIndex > 0)
                {
                    sWhere += string.Format(" AND c.taxptype = {0}", ToSqlNumber(cmbTaxptype_Stand.SelectedValue));
                }

                sWhere += " AND c.taxptype <> 4";

                if (rdoVat_Tax.IsChecked == true)
                {
                    sWhere += string.Format(" and c.vattype in (1, 2)");
                }
                if (rdoVat_Free.IsChecked == true)
                {
                    sWhere += string.Format(" and c.vattype = 0");
                }
                if (rdoVat_Zero.IsChecked == true)
                {
                    sWhere += string.Format(" and c.vattype = 3");
                }
            }
            else
            {
                sWhere += string.Format(" AND a.nidx = {0}", m_key_code);

                sWhere += " AND c.taxptype <> 4";
            }

            // The GROUP BY repeats the same CASE expression as tax_yn, so the a.tax_yn = b.tax_yn
            // join below lines up the groups.
            sWhere += " GROUP BY a.ccode, CASE c.vattype WHEN 1 THEN 1 WHEN 2 THEN 1 WHEN 3 THEN 2 ELSE c.vattype END ";
            sWhere += " ) b, ( ";
            // This cross join resets @RNUM to 0 for the mkey numbering in the outer SELECT.
            sWhere += " SELECT @RNUM:=0) AS c ";
            sWhere += " WHERE a.ccode = b.ccode ";
            sWhere += " AND a.tax_yn = b.tax_yn ";
            // pname is built from the company name alone, so for a given customer the extra
            // grouping columns do not split a customer and tax kind into more than one row.
            sWhere += " GROUP BY a.ccode, a.code1, a.comp_sn, a.comp_name, a.tax_yn, b.cnt, a.ocode, a.pname"; // 실제 상호

            sWhere += " , a.ceo_name, a.email";
            sWhere += " ,a.addr, a.biz_status, a.biz_item";
            sWhere += " , a.taxptype, a.taxptypenm";
            sWhere += " , a.vattype";

            // This clears the pending key the same way GetSqlSelect_Take does. m_key_code is read
            // by SetNotTaxCommodWhere first and reset only here.
            if (m_key_code != -1)
            {
                m_key_code = -1;
            }
            else
            {
                m_ReceiveUpdateNo = -1;
            }

            return sWhere;
        }

        private void RefreshSheet_Detail_New()
        {
            // false marks the unissued grid as holding detail rows.
            m_bPrnSum = false;
            string sql = GetSqlSelect_Detail_New();
            // Ordering by name, code, tax kind, date and key keeps each customer's receipts
            // contiguous and in date order within their group.
            sql += " ORDER BY a.comp_name, a.code, a.tax_yn, a.dealdate, a.nidx";

            if (m_dtTable_Select != null)
            {
                m_dtTable_Select.Dispose();
            }
            
            m_dtTable_Select = GVar.Db.GetDataTable(sql, false, false);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Select, new string[] { "mkey" });
            dataGrid1_Select.ItemsSource = m_dtTable_Select;

            // Rows are grouped by the displayed company name only when there is at least one row,
            // and every group is expanded.
            if (m_dtTable_Select.Rows.Count > 0)
            {
                dataGrid1_Select.Columns["comp_name_real"].GroupIndex = 0; // 실제 상호
                dataGrid1_Select.ExpandAllGroups();
            }

            // No Data
            if (m_dtTable_Select.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }

            // FirstCalcVat and SelectSumView run in the same order as in the sum view.
            FirstCalcVat();

            // 미발행내역에서 전표지정을 했던 거래처인지 확인후 전표지정된 상태로 그리드 셋팅
            SelectSumView();
        }

        #endregion

        // 숫자 조건값을 SQL 숫자 리터럴로 변환 (숫자가 아니면 NULL)
        private static string ToSqlNumber(object value)
        {
            // The value is parsed with the invariant culture and NumberStyles.Number, so " 1,234 "
            // becomes "1234". Null or non-numeric input returns "NULL"; a condition such as "=
            // NULL" is never true in SQL, so that filter matches no rows.
            decimal number;
            if (value != null && decimal.TryParse(value.ToString(), NumberStyles.Number, CultureInfo.InvariantCulture, out number))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }
            return "NULL";
        }

        // 문자 조건값의 따옴표/역슬래시 이스케이프
        private static string ToSqlText(string value)
        {
            // Backslashes are doubled and single quotes are doubled, so O'Ne\il becomes O''Ne\\il
            // inside a quoted literal. A null value becomes an empty string.
            return value == null ? string.Empty : value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}

/*
 * Loads the sale or purchase slip lines for the chosen customer and period, or for one slip, into
 * the main grid, and keeps the customer information panel and balance in step with the customer
 * finder. RefreshSheet builds one SQL query whose columns, joins and filters depend on the
 * business mode and the enabled add-ons. It stores the result in m_dtTableMain, which
 * RefreshSheetWeblink and GetSelectedSeqs then read through the primary key that RefreshSheet
 * sets. The finder event handlers go through RefreshCustomerInfo, which always starts with
 * ClearCustomerInfo. That call releases the customer lock that the previous refresh acquired.
 */
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;

namespace J3Main
{
    using FluentFTP;
    using Newtonsoft.Json.Linq;

    public partial class SaleManageUC : MdiChildCommon
    {
        /// <summary>
        /// A _midx above zero loads that one slip regardless of the customer box; the default -1
        /// loads the selected customer's lines for the date range.
        /// </summary>
        private void RefreshSheet(int _midx = -1)
        {
            // With no customer and no slip number there is nothing to filter on, so the grid is
            // left as it is.
            if (this.fbCustomer.Text == string.Empty && _midx == -1) return;

            StringBuilder sb = new StringBuilder();
            sb.Append(@"select m.dealdate, m.dealnum, m.receipt_yn, m.ocode, m.ccode, m.acnt_stat, m.remarks AS m_remarks");
            if (m_bizMode == BizMode.SALE)
            {
                // Only these database users get the receipt print count column; all other sale
                // users get no such column.
                if (GVar.Db.DbUser == "tenant_a" || GVar.Db.DbUser == "tenant_b")
                {
                    sb.Append(", m.receipt_print_cnt");
                }
            }
            sb.Append(", d.slip_type");
            // When the slip type's dictionary name equals the fixed literal, the title of the
            // current business mode is shown in its place; any other name passes through.
            sb.AppendFormat(", if(c23.name = '일반', '{0}', c23.name) AS slip_typename", GVar.BizModeTitle[(int)m_bizMode]);
            sb.Append(", d.scode, d.charge_code, d.gcode");
            sb.Append(", d.pcode, d.pname, d.pnorm, d.box_qty, d.bowl_qty, d.pce_qty, d.qty");
            sb.Append(", d.price, d.sup_amt, d.vat, d.dc, d.tot_amt");
            sb.Append(", d.tax_type, d.remarks, d.taxno, d.cost_amt, d.midx, d.seq");
            sb.Append(", d.input_type, d.data_created, d.data_creator, d.data_updated, d.data_updater");
            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                sb.Append(", d.consignee_name, d.consignee_zipcode, d.consignee_addr_m, d.consignee_addr_d, d.consignee_telno, d.consignee_hpno, d.transport_msg, d.tracking_number");
                sb.Append(", d.freight_term");
                if (GVar.Db.DbUser == "tenant_c" || GVar.Db.DbUser == "tenant_d" || GVar.Db.DbUser == "tenant_e")
                {
                    sb.Append(", orderno");
                }
            }
            
            //제품 정보
            sb.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty, p.bowlpackqty, p.unit, p.prod_wt, k.name AS maker_name");

            sb.Append(", c.comp_name as cust_buy_name");
            //pd 정보
            if (m_bizMode == BizMode.SALE)
                sb.Append(", pd.buyprice, d.cost_self AS cost_self");
            else
                sb.Append(", pd.buyprice,  0 AS cost_self");

            sb.Append(" , pd.saleprice ");
            sb.Append(", e.name AS charge_name");
            sb.Append(", s.name as sname");
            sb.Append(", g.const_name");
            //"사전거래관리"
            if (GVar.ConfigDB.AddonSoltelio)
            {
                // A placeholder of 0 that the per-row count loop after the query overwrites with
                // the real count.
                sb.Append(", 0 AS autobuy_yn");
                sb.Append(", p.prod_wt, p.color_name");
                sb.Append(", l.qty as jqty");
                if (m_bizMode == BizMode.SALE)
                {
                    sb.Append(", pd.cust_buy_code_d");
                    sb.Append(", d.factoryreferralno");
                    sb.Append(", d.cargoinvoiceno");
                }
            }
            //영업팀-손님
            if (GVar.ConfigDB.AddonSaleOutResult && m_bizMode == BizMode.SALE)
            {
                // An empty or NULL sale_out match yields an empty string; any matched row shows
                // the fixed confirmation label.
                sb.Append(", CASE IFNULL(o.midx,'') WHEN '' THEN '' ELSE '출고확정' END AS saleoutresult");
                sb.Append(", o.data_created AS saleoutresult_date");
            }

            //"셋트단가관리"
            if (GVar.ConfigDB.AddonBoxPrice)
                sb.Append(", d.box_price");

            // GODO5
            if (GVar.ConfigDB.AddonGodo5 && GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
            {
                sb.Append(", d.godo5_orderno_mast, d.godo5_orderno_det");
            }
            // Cafe24
            if (GVar.ConfigDB.AddonCafe24 && GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
            {
                sb.Append(", d.cafe24_orderno_mast, d.cafe24_orderno_det");
            }

            sb.Append(", p.set_yn");

            if (GVar.ConfigDB.AddonWeblink)
            {
                sb.Append(", d.fish_qty");
                if (m_bizMode == BizMode.SALE)
                {
                    sb.Append(", d.inspection_qty, d.inspection_price, d.lossrate");
                }
            }

            if (GVar.ConfigDB.AddonAllalor)
            {
                sb.Append(", d.dc_bigo");
                sb.Append(", d.out_sync_yn_allalor");
            }

            sb.Append(", c2.vattype , p.tax_yn, pd.baseprice ");

            //마감을 위한 연결키. 발주라서 출발은 발주쪽
            sb.Append(", d.origin_midx , d.origin_seq ");
            sb.Append(", d.pricetype ");

            sb.Append(", d.origin_slip_type ");

            if (m_bizMode == BizMode.BUY)
            {
                sb.Append(", c2.buy_price_no AS price_no");
            }
            else
            {
                sb.Append(", c2.sale_price_no AS price_no");
            }

            //unit_det 세분화된 단위명
            sb.Append(", CASE WHEN d.unit_det <> '' THEN d.unit_det ELSE p.unit END AS unit_det");

            //"의료기기"
            if (GVar.ConfigDB.AddonRenlevik)
            {
                //의료기기(매입)
                if (m_bizMode == BizMode.BUY)
                {
                    // The purchase branch fills most medical-device supply columns with constants,
                    // while the sale branch reads them from sale_d_udi and uses aggregates that
                    // depend on the GROUP BY appended later.
                    sb.Append(", '매입' AS transfer_yn");
                    sb.Append(", us.udi, '0' AS suplyqty, '' AS mdeqsuply");
                    sb.Append(", p.meddevItemSeq, p.seq AS mdeqseq, p.udiDiSeq");
                    sb.Append(", 1 AS suplyFlagCode, 1 AS suplyTypeCode");
                    sb.Append(", 'False' AS isdiffdvyfg");
                    sb.Append(", '' AS dvyfgplacebcnccode, '0' AS indvdlzsuplyqty");
                    sb.Append(", '' AS dvyfgPlaceBcncName");
                    sb.Append(", p.itemname, p.typename, p.brandname, p.permitno, p.meaclassno, p.grade, p.packquantity, p.rcpersalarycode");
                    sb.Append(", us.lotno, us.itemseq, us.manufym, us.timelimit");
                    sb.Append(", '' AS bcnccode");
                    sb.Append(", p.udi_di");
                    sb.Append(", m.ocode, m.dealdate");
                }
                else
                {
                    sb.Append(", transfer_yn");
                    sb.Append(", sdu.udi, '0' AS suplyqty, '' AS mdeqsuply");
                    sb.Append(", p.meddevItemSeq, p.seq AS mdeqseq, p.udiDiSeq");
                    sb.Append(", IFNULL(sdu.suplyflagcode, 1) AS suplyFlagCode, IFNULL(sdu.suplytypecode, 1) AS suplyTypeCode");
                    sb.Append(", CASE WHEN sdu.isdiffdvyfg = '1' THEN 'true' WHEN sdu.isdiffdvyfg = '0' THEN 'false' ELSE 'false' END AS isdiffdvyfg");
                    sb.Append(", IFNULL(sdu.dvyfgplacebcnccode, '') AS dvyfgplacebcnccode, sdu.indvdlzsuplyqty");
                    sb.Append(", IFNULL(c3.comp_name,'') AS dvyfgPlaceBcncName");
                    sb.Append(", p.itemname, p.typename, p.brandname, p.permitno, p.meaclassno, p.grade, p.packquantity, p.rcpersalarycode");
                    sb.Append(", us.lotno, us.itemseq, us.manufym, us.timelimit");
                    // udi_count is the highest udi_seq minus one; the MIN and MAX of transfer_yn
                    // show whether every joined UDI row has the same transfer state, with -1 when
                    // none joined.
                    sb.Append(", c3.bcnccode, MAX(sdu.udi_seq) - 1 AS udi_count, IFNULL(MAX(sdu.transfer_yn), -1) AS transfer_yn_MAX, IFNULL(MIN(sdu.transfer_yn), -1) AS transfer_yn_MIN");
                    sb.Append(", p.udi_di");
                    sb.Append(", m.ocode, m.dealdate");
                }

            }
            #region "출고후 처리공정" 사무실매출 카운트 구하기
            sb.Append(", d.office_copy_count");
            // A count of 0 shows blank and 1 shows a circle mark; any larger count is shown as the
            // number itself.
            sb.Append(", CASE WHEN d.office_copy_count = '0' THEN '' WHEN d.office_copy_count = '1' THEN '○' ELSE d.office_copy_count END AS office_copy_count_display");
            #endregion


            //품목별 유통기한 관리
            if (GVar.ConfigDB.AddonExpriation)
            {
                sb.Append(", d.expriation_date, p.expriation_yn, p.expriation_type, p.expriation_day");
                if (m_bizMode == BizMode.BUY)
                {
                    sb.Append(", d.expriation_midx");
                }
            }

            //LOT관리
            if (GVar.ConfigDB.AddonLotManage)
            {
                sb.Append(", d.lot_code, p.mj_lot_yn");
                if (m_bizMode == BizMode.BUY)
                {
                    sb.Append(", d.mj_lot_midx");
                }
            }
            sb.Append(", pc2.name AS product_category2_name, pc3.name AS product_category3_name");

            sb.AppendFormat(" from {0} m", MST_TABLE_NAME);
            sb.AppendFormat(" inner join {0} d on m.midx = d.midx", DET_TABLE_NAME);
            // Inner joins drop detail lines that have no matching row in any joined table, such as
            // product, storehouse, employee, project, maker or category.
            sb.Append(" inner JOIN " + GMod.GetTransTable("code_dictionary") + " c23 on (d.slip_type=c23.code and c23.cate_code=23" + GMod.GetTransWhr("c23") + ")");
            sb.Append(" inner join product_m p on d.pcode=p.code");
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                // With the multi-office add-on, product prices come from the office chosen in the
                // combo; otherwise they come from the login user's office.
                sb.AppendFormat(" inner join product_d pd on p.code=pd.pcode and pd.ocode={0}", (int)cmbOffice.SelectedValue);
            }
            else
            {
                sb.AppendFormat(" inner join product_d pd on (p.code=pd.pcode and pd.ocode={0})", GVar.LoginUser.OfficeCode);
            }
            sb.Append(" inner join employees e on d.charge_code=e.code");
            sb.Append(" inner join storehouses s on d.scode=s.code");
            sb.Append(" inner join constrt g on d.gcode=g.code");
            sb.Append(" inner join product_maker k on p.maker_code=k.code");
            sb.Append(" inner join product_category2 pc2 on p.prod_cate_code2=pc2.code");
            sb.Append(" inner join product_category3 pc3 on p.prod_cate_code3=pc3.code");
            //"사전거래관리"
            if (GVar.ConfigDB.AddonSoltelio)
            {
                // An inner join here also drops lines that have no current stock row for that
                // office, storehouse and product.
                sb.Append(" inner join stock_current l on l.ocode = m.ocode and l.scode = d.scode and l.pcode = d.pcode");
            }
            //"vattype"
            sb.Append(" inner join customers c2 on m.ccode = c2.code ");
            // A left join keeps lines whose product has no buying customer; cust_buy_name is then
            // NULL.
            sb.Append(" left join customers c on pd.cust_buy_code_d = c.code");
            //영업팀-손님
            if (GVar.ConfigDB.AddonSaleOutResult && m_bizMode == BizMode.SALE)
            {
                sb.Append(" LEFT JOIN sale_out AS o ON d.midx = o.midx AND d.seq = o.seq");
            }
            if (GVar.ConfigDB.AddonRenlevik)
            {
                // 매입
                if (m_bizMode == BizMode.BUY)
                {
                    sb.Append(" LEFT JOIN udi_stock us ON us.link_key_mast = d.midx AND us.link_key_det = d.seq");
                }
                else
                {
                    // One detail line can match several sale_d_udi rows, so this join is what
                    // makes the GROUP BY on midx and seq necessary.
                    sb.Append(" LEFT JOIN sale_d_udi sdu ON sdu.midx = d.midx AND sdu.seq = d.seq");
                    sb.Append(" LEFT JOIN udi_stock us ON us.midx = sdu.udi_midx");
                    sb.Append(" LEFT JOIN customers c3 ON sdu.dvyfgplacebcnccode = c3.bcnccode AND c3.bcnccode != ''");
                }
            }

            //--------------------------------

            if (_midx > 0)
            {
                // A _midx of 0 or another non-positive value other than -1 passes the guard at the
                // top yet takes the date and customer branch below.
                sb.AppendFormat(" WHERE m.midx = {0}", _midx);
            }
            else
            {
                // A 10-character initial value is a full yyyy-MM-dd day and is used only on the
                // first query, because m_isFirstQuery is cleared before the query runs.
                if (m_isFirstQuery && m_initParm.DealYearMonth.Length == 10)
                    sb.AppendFormat(" WHERE m.dealdate = '{0}'", m_initParm.DealYearMonth);
                else
                    sb.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", GetDateText1(), GetDateText2());
                // Both branches above end with a WHERE clause, so this and the following office
                // and weblink filters can begin with AND.
                sb.AppendFormat(" AND m.ccode = {0}", fbCustomer.GetCodeToInt());
                if (fbProject.Code != string.Empty)
                {
                    sb.AppendFormat(" AND d.gcode = {0}", fbProject.GetCodeToInt());
                }
            }

            //--------------------------------

            if (GVar.ConfigDB.AddonMarsaYn)
                sb.AppendFormat(" AND m.ocode = {0}", (int)cmbOffice.SelectedValue);
            else if (!GVar.ConfigDB.OptCustomerOfficeShare && m_dtRowCust != null && !(bool)m_dtRowCust["custshare"])
                sb.AppendFormat(" AND m.ocode = {0}", GVar.LoginUser.OfficeCode);

            // Weblink users flagged as limited see only the lines they are in charge of.
            if (GVar.ConfigDB.AddonWeblink && GVar.LoginUser.IsWeblinkLimitYn)
            {
                sb.AppendFormat(" AND d.charge_code = {0}", GVar.LoginUser.UserCode);
            }

            //의료기기
            if (GVar.ConfigDB.AddonRenlevik)
            {
                // Grouping by detail key collapses the extra rows from the UDI joins back to one
                // row per line; the other listed columns are added to the grouping.
                sb.Append(" GROUP BY d.midx, d.seq");
                //의료기기(매입)
                if (m_bizMode == BizMode.BUY)
                {
                    sb.Append(", us.udi, p.meddevItemSeq, p.seq, p.udiDiSeq");
                    sb.Append(", us.lotno, us.itemseq, us.manufym, us.timelimit, p.udi_di");
                }
                else
                {
                    sb.Append(", transfer_yn, sdu.udi");
                    sb.Append(", sdu.suplyflagcode, sdu.suplytypecode");
                    sb.Append(", CASE WHEN sdu.isdiffdvyfg = '1' THEN 'true' WHEN sdu.isdiffdvyfg = '0' THEN 'false' ELSE 'false' END");
                    sb.Append(", sdu.dvyfgplacebcnccode, sdu.indvdlzsuplyqty, c3.comp_name");
                    sb.Append(", us.lotno, us.itemseq, us.manufym, us.timelimit");
                }
            }

            // Lines come out by date and then by slip order, and the grid's move to the last row
            // afterwards lands on the newest line.
            sb.Append(" ORDER BY m.dealdate, d.midx, d.seq");

            string strSQL = sb.ToString();
            // The flag is cleared before the query, so even a failed query will not reuse the
            // initial deal date.
            m_isFirstQuery = false;
            //전표 전체 조회
            m_dtTableMain = GVar.Db.GetDataTable(strSQL, true, false);
            // A null table means the query failed; the grid keeps its previous source.
            if (m_dtTableMain == null) return;

            //"사전거래관리" 사전매입/매출 유무
            if (GVar.ConfigDB.AddonSoltelio)
            {
                // Runs one count query per row, so the cost grows with the number of lines; sale
                // rows count links as source and purchase rows as destination.
                foreach (DataRow row in m_dtTableMain.Rows)
                {
                    if (m_bizMode == BizMode.SALE)
                    {
                        //매출
                        row["autobuy_yn"] = GVar.Db.GetRowCount("sale_buy_sd", string.Format("midx = {0} AND seq = {1}", row["midx"], row["seq"]), false);
                    }
                    else
                    {
                        //매입
                        row["autobuy_yn"] = GVar.Db.GetRowCount("sale_buy_sd", string.Format("dest_midx = {0} AND dest_seq = {1}", row["midx"], row["seq"]), false);
                    }
                }
            }

            // After loading one slip, the customer box, info panel and date pickers follow the
            // slip's first row.
            if (_midx > 0 && m_dtTableMain.Rows.Count > 0)
            {
                this.fbCustomer.FindNameByCode(m_dtTableMain.Rows[0]["ccode"].ToString(), GVar.Db);
                // Passing false keeps the rows just loaded, because ClearCustomerInfo(false)
                // leaves m_dtTableMain untouched.
                RefreshCustomerInfo(fbCustomer.GetCodeToInt(), false);
                // The month button shows yyyy-MM, the same form GetDateText1 and GetDate1 later
                // extend with -01.
                this.btnDate.Content = ((DateTime)m_dtTableMain.Rows[0]["dealdate"]).ToString("yyyy-MM");
                // The tag is "R" only while the date is assigned and null again right after, so
                // code that reads it can tell this assignment apart.
                this.dtpDate.Tag = "R";
                this.dtpDate.DateTime = (DateTime)m_dtTableMain.Rows[0]["dealdate"];
                this.dtpDate.Tag = null;
            }

            // The two-column key of slip number and line sequence is what RefreshSheetWeblink's
            // Rows.Find relies on.
            GVar.Db.CreateTablePrimaryKey(m_dtTableMain, new string[] { m_dbDet.KeyField, m_dbDet.KeyField2 });
            this.dataGrid1.ItemsSource = m_dtTableMain;

            if (GVar.ConfigDB.AddonWeblink && m_bizMode == BizMode.SALE)
            {
                // These columns are added after the grid is bound and before RefreshSheetWeblink
                // fills them; they are not part of the SQL result.
                m_dtTableMain.Columns.Add("check_qnt", typeof(double));
                m_dtTableMain.Columns.Add("check_bigo", typeof(string));
                m_dtTableMain.Columns.Add("checker", typeof(int));
            }

            // An empty result shows a floating message and skips the weblink fill and the grid
            // positioning, so RefreshSheetWeblink never receives an empty slip list.
            if (m_dtTableMain.Rows.Count == 0)
            {
                FloatMsg.Show( Properties.Resources.MSG_ROWS_ZERO, this, false);
                return;
            }

            if (GVar.ConfigDB.AddonWeblink && col_check_qnt.Visible)
                RefreshSheetWeblink();

            this.dataGrid1.ExpandAllGroups();
            this.dataGrid1.View.MoveLastRow();
            this.dataGrid1.View.Focus();
        }
        
        /// <summary>
        /// Copies inspection quantity, note and checker from linked sale order lines onto the
        /// loaded lines; it needs m_dtTableMain keyed by midx and seq and already holding the check
        /// columns.
        /// </summary>
        private void RefreshSheetWeblink(int _midx = -1)
        {
            DataView dv = new DataView(m_dtTableMain);
            // Passing true takes distinct values, so a slip with many lines appears once, e.g.
            // lines of slips 7, 7 and 9 give "7,9".
            var dtDistinctMidx = dv.ToTable(true, "midx");
            string midx_list = string.Join(",",
                                dtDistinctMidx.AsEnumerable()
                                .Select(x => x.Field<int>("midx").ToString())
                                .ToArray());

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT sd.dest_midx, sd.dest_seq, d.pcode, d.check_qnt, d.check_bigo, d.checker");
            sb.Append(" FROM sale_ord_d d");
            sb.Append(" INNER JOIN sale_ord_sd sd ON d.midx = sd.midx AND d.seq = sd.seq");
            // Order lines are matched by the sale slip they were turned into (dest_midx and
            // dest_seq), not by their own keys.
            sb.AppendFormat(" WHERE sd.dest_midx IN ({0})" , midx_list);
            sb.Append(" AND d.check_qnt <> 0");

            DataTable dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null) return;
            foreach (DataRow row in dt.Rows)
            {
                // The key values are given in the same order as the primary key set in
                // RefreshSheet: slip number, then sequence.
                DataRow sdRow = m_dtTableMain.Rows.Find(new object[] { row["dest_midx"], row["dest_seq"] });
                if (sdRow != null)
                {
                    // The product codes must also agree, so a link row pointing at a line with a
                    // different product is ignored.
                    if ((int)sdRow["pcode"] == (int)row["pcode"])
                    {
                        sdRow["check_qnt"] = row["check_qnt"];
                        sdRow["check_bigo"] = row["check_bigo"];
                        sdRow["checker"] = row["checker"];
                    }
                }
            }
            dt.Dispose();
        }

        /// <summary>
        /// Returns null when nothing is selected; otherwise an array with one row per selected item
        /// holding the detail key and second key.
        /// </summary>
        private int[,] GetSelectedSeqs()
        {
            if (this.dataGrid1.SelectedItems.Count == 0) return null;

            int[,] rc = new int[this.dataGrid1.SelectedItems.Count, 2];
            int index = -1;

            foreach (DataRowView row in this.dataGrid1.SelectedItems)
            {
                // Rows whose second key is not positive are skipped, so their slots stay at the
                // end as zero pairs; e.g. three selected rows with one such row fill slots 0 and
                // 1, and slot 2 stays {0,0}.
                if ((int)row[m_dbDet.KeyField2] > 0)
                {
                    index++;
                    rc[index, 0] = (int)row[m_dbDet.KeyField];
                    rc[index, 1] = (int)row[m_dbDet.KeyField2];
                }
            }

            return rc;
        }

        /// <summary>
        /// Index 0 is month mode, where the button holds yyyy-MM and -01 makes it the first day; in
        /// any other mode the date picker gives a single day used as both range ends.
        /// </summary>
        private string GetDateText1()
        {
            if (this.cmbDateKind.SelectedIndex == 0)
            {
                return this.btnDate.Content.ToString() + "-01";
            }
            else
            {
                return this.dtpDate.DateText;
            }
        }

        /// <summary>
        /// Parses the same text as GetDateText1, so the two start values agree.
        /// </summary>
        private DateTime GetDate1()
        {
            if (this.cmbDateKind.SelectedIndex == 0)
            {
                return DateTime.Parse(this.btnDate.Content.ToString() + "-01");
            }
            else
            {
                return this.dtpDate.DateTime;
            }
        }

        private string GetDateText2()
        {
            if (this.cmbDateKind.SelectedIndex == 0)
            {
                // Turns the month into its last day, e.g. February of a leap year ends on the
                // 29th; together with GetDateText1 this covers the whole month in the BETWEEN
                // clause.
                return DateTimeUtil.LastDayOfMonth(DateTime.Parse(this.btnDate.Content.ToString() + "-01")).ToString("yyyy-MM-dd");
            }
            else
            {
                return this.dtpDate.DateText;
            }
        }

        /// <summary>
        /// Gives the same end day as GetDateText2, but as a DateTime.
        /// </summary>
        private DateTime GetDate2()
        {
            if (this.cmbDateKind.SelectedIndex == 0)
            {
                return DateTimeUtil.LastDayOfMonth(DateTime.Parse(this.btnDate.Content.ToString() + "-01"));
            }
            else
            {
                return this.dtpDate.DateTime;
            }
        }


        /// <summary>
        /// Runs after a customer lookup, successful or not; succ tells which.
        /// </summary>
        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            //"프로젝트 관리"
            if (GVar.ConfigDB.AddonProjectManage)
            {
                ((ProjectFindWindow.Params)fbProject.Parms).CCode = fbCustomer.GetCodeToInt();
                // The project finder is narrowed to the new customer and emptied before the
                // success check, so a failed lookup also leaves no project selected.
                fbProject.ClearTextAndCode();
            }

            if (!succ)
            {
                // On failure, true also empties the loaded lines, so no rows of the old customer
                // remain on screen.
                ClearCustomerInfo(true);
                return;
            }
            RefreshCustomerInfo(fbCustomer.GetCodeToInt(), true);
            //업체알림
            if (GVar.ConfigDB.AddonWeblink && GVar.LoginUser.WeblinkNotiYn)
            {
                // The notice dialog is modal, so the grid refresh below waits until the user
                // closes it.
                var noticeWindow = new CustomerNoticeWindow(fbCustomer.Code);
                noticeWindow.Owner = this.Owner;
                noticeWindow.ShowDialog();
            }

            DoRefreshSheet(true, -1);
        }

        private void fbCustomer_ReTryEnterKeyDown(object sender, int extra1)
        {
            // Pressing Enter again on the same customer re-runs the query without another lookup.
            DoRefreshSheet(true, -1);
        }

        private void fbProject_AfterFind(object sender, bool succ)
        {
            // A failed project lookup leaves the current lines as they are.
            if (!succ) return;
            DoRefreshSheet(true, -1);
        }

        /// <summary>
        /// Clears the panel, loads the customer row into m_dtRowCust and the text boxes, sets
        /// balance and office controls, and then acquires the customer lock; _isClearDetail is
        /// passed on to ClearCustomerInfo.
        /// </summary>
        private void RefreshCustomerInfo(int _customerCode, bool _isClearDetail)
        {
            ClearCustomerInfo(_isClearDetail);
            // With no customer, only the balance is refreshed; RefreshBalance then shows either
            // nothing or a total over the office.
            if (_customerCode <= 0)
            {
                RefreshBalance();
                return;
            }

            StringBuilder sb = new StringBuilder();
            // Only the first character of memo is fetched, enough to tell whether a memo exists.
            sb.Append("select c.code, c.comp_alias, c.charge_code, c.charge_code2, c.ceo_name, c.comp_sn, c.telno, c.hpno, c.faxno, c.tradestop_yn, c.vattype, c.limit_amt, limit_amt_off_yn, LEFT(c.memo, 1) AS `memo`");
            if (m_bizMode == BizMode.BUY)
            {
                // The same aliases hold the purchase or sale price level, discount rate and
                // balance, so the code below reads them without checking the mode.
                sb.Append(", c.buy_price_no AS price_no, c.buy_dcrate AS dcrate, c.cur_arrear AS cur_baln");
            }
            else
            {
                sb.Append(", c.sale_price_no AS price_no, c.sale_dcrate AS dcrate, c.cur_recvbl AS cur_baln");
            }
            

            if (GVar.ConfigDB.AddonMarsaYn)
            {
                sb.Append(", c.ocode");
            }
            sb.Append(", e1.name AS charge_name");
            if(GVar.ConfigDB.AddonHanForYu)
            {
                sb.Append(", c.han_deposit_amt");
            }
            sb.Append(", c.custshare");
            sb.Append(" from customers c");
            sb.Append(" left join employees e1 on c.charge_code = e1.code");
            sb.AppendFormat(" where c.code = {0}", _customerCode);

            string strSQL = sb.ToString();

            DataTable dtTable = GVar.Db.GetDataTable(strSQL, true, false);
            // A failed query returns before the lock is acquired, leaving the panel cleared.
            if (dtTable == null) return;

            // Reads the first row of the result for this code.
            m_dtRowCust = dtTable.Rows[0];

            this.txtCeoName.Text = m_dtRowCust["ceo_name"].ToString();
            this.txtTelNo1.Text = m_dtRowCust["telno"].ToString();
            this.txtHpNo.Text = m_dtRowCust["hpno"].ToString();
            this.txtFaxNo.Text = m_dtRowCust["faxno"].ToString();
            this.txtCharge.Text = m_dtRowCust["charge_name"].ToString();
            this.txtMultiPriceName.Text = MultiPriceNameTable.GetMultiPriceName(GVar.Db, this.m_bizMode, (int)m_dtRowCust["price_no"]);
            this.txtDcRate.Text = m_dtRowCust["dcrate"].ToString();
            // The stored VAT type number is used directly as the combo index.
            this.cmbVattype.SelectedIndex = (Convert.ToInt32(m_dtRowCust["vattype"]));
            EnabledCustomerInfo(true);

            // Index 1 of the sum-type combo hides totals, and then the balance label stays blank.
            if (cmbHideSumType.SelectedIndex != 1)
            {
                //출고유형별 거래처당 미수금액 인식오류로 수정함
                double value;
                // With the option on, the balance comes from RepairListTable.LastValue; otherwise
                // from the customer's stored receivable (sale) or arrear (purchase).
                if (GVar.ConfigDB.OptRealBalanceYn) // 기초잔액 포함
                {
                    value = RepairListTable.LastValue(_customerCode, m_bizMode);
                }
                else
                {
                    value = (double)m_dtRowCust["cur_baln"];
                }
                // The format groups thousands and keeps up to five decimals, e.g. 1234567.5 shows
                // as 1,234,567.5 and 1000 shows as 1,000.
                this.txtBalance.Content = string.Format("{0:#,##0.#####}", value);
            }

            SetIndicateCustMemo(m_dtRowCust["memo"].ToString() != string.Empty);
            RefreshCustomerMemoWindow(false, _customerCode, m_dtRowCust["comp_alias"].ToString());

            if (GVar.ConfigDB.AddonMarsaYn)
            {
                // The flag is true only while the office combo is set from the customer's office
                // and false again right after.
                m_DoNewSlipNo = true;
                this.cmbOffice.SelectedValue = (int)m_dtRowCust["ocode"];
                m_DoNewSlipNo = false;

                SetOfficeSel();
            }
          
            // The copy-to-office button is enabled only when more than one office exists and a
            // linked customer is found; ClearCustomerInfo has already disabled it.
            if (OfficesTable.GetCountAll(GVar.Db) > 1)
            {
                int ocode, ccode;
                string ccodename;
                int _office2 = GVar.LoginUser.OfficeCode;
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    _office2 = (int)this.cmbOffice.SelectedValue;
                }
                if (SaleOfficeCopyDialog.GetLinkOCode(GVar.Db, m_bizMode, _office2, _customerCode, out ocode, out ccode, out ccodename))
                {
                    btnCopyToOffie.IsEnabled = true;
                }
            }
            // The lock is taken last, after every step that can return early, and the next
            // ClearCustomerInfo call releases it.
            CustLockAcqurie();
        }

        private void ClearCustomerInfo(bool _isClearDetail)
        {
            // Releases the lock taken by the last RefreshCustomerInfo before the customer row is
            // dropped.
            CustReleaseLock();
            m_dtRowCust = null;

            this.txtCeoName.Text = string.Empty;
            this.txtTelNo1.Text = string.Empty;
            this.txtHpNo.Text = string.Empty;
            this.txtFaxNo.Text = string.Empty;
            SetIndicateCustMemo(false);
            this.txtCharge.Text = string.Empty;
            this.txtMultiPriceName.Text = string.Empty;
            // The discount rate resets to "0" rather than blank, and the VAT combo to -1, meaning
            // no selection.
            this.txtDcRate.Text = "0";
            this.txtBalance.Content = string.Empty;
            this.cmbVattype.SelectedIndex = -1;

            ClearSumGridAll();
            if (_isClearDetail)
            {
                // Only the rows are removed; the table, its columns and its primary key stay, so
                // the grid stays bound to the same table.
                if (m_dtTableMain != null) m_dtTableMain.Clear();
            }
            btnCopyToOffie.IsEnabled = false;
        }

        /// <summary>
        /// Shows a balance for the selected customer, or a summed balance for the office when no
        /// customer is chosen and the form setting allows it.
        /// </summary>
        private void RefreshBalance()
        {
            if (this.cmbHideSumType.SelectedIndex == 1) return;

            // With no customer and the form setting at its default "True", the office-wide total
            // is not computed.
            if (this.fbCustomer.Code == string.Empty && m_cfgForm.GetValue("전체거래처집계생략", "True") == "True") return;

            StringBuilder sb = new StringBuilder();
            sb.Append(@"SELECT");
            if (m_bizMode == BizMode.BUY)
            {
                sb.Append(" SUM(c.cur_arrear) AS cur_baln");
            }
            else
            {
                sb.Append(" SUM(c.cur_recvbl) AS cur_baln");
            }
            sb.Append(" FROM customers c");
            if (this.fbCustomer.Code != string.Empty)
            {
                sb.AppendFormat(" WHERE c.code = {0}", this.fbCustomer.GetCodeToInt());
            }
            else
            {
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    sb.AppendFormat(" WHERE c.ocode = {0}", (int)cmbOffice.SelectedValue);
                }
                else
                {
                    sb.AppendFormat(" WHERE c.ocode = {0}", GVar.LoginUser.OfficeCode);
                }
            }
            string strSQL = sb.ToString();
            object value = GVar.Db.ExecuteScalarObject(strSQL);
            // SUM over no matching customers gives NULL, and then the label keeps its previous
            // text.
            if (value == null || value == DBNull.Value) return;
            if (this.fbCustomer.Code != string.Empty)
            {
                // For one customer the query result only confirms a balance exists; the label
                // shows RepairListTable.LastValue instead of the summed value.
                this.txtBalance.Content = string.Format("{0:#,##0.#####}", RepairListTable.LastValue(this.fbCustomer.GetCodeToInt(), m_bizMode));
            }
            else
            {
                this.txtBalance.Content = string.Format("{0:#,##0.#####}", value);
            }
        }
    }
}

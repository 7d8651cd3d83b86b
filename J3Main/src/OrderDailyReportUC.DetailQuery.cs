/*
 * Builds, runs and shows the detail list of the order daily report. RefreshSheet_Det first checks
 * that the search options are usable. It then puts together one MySQL-style SELECT from add-on
 * flags, database-user checks and the filter controls, loads the result into m_dtTable, and binds
 * it to dataGrid1 with subtotal rows, conditional colouring and column visibility. The statement
 * is built in pieces: sSql holds the columns and joins, sSql1 the WHERE conditions, sSubSql the
 * shipment, delivery-status and order-state conditions, and sSql2 one opening parenthesis for each
 * optional join. EscapeSqlText prepares typed text for quoted literals. m_dtTable and, in some
 * configurations, m_sOrderRequest are form state written here.
 */
using System.Windows.Controls;
using System.ComponentModel;
using System;
using System.Data;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using System.Windows.Threading;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.ConditionalFormatting;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraEditors.DXErrorProvider;
using FluentFTP;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjLib.DB;
using MjLib.Email;
using MjWpfControls;
using MjWpfForms;
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Scheduler.Reporting;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OpenNETCF.Desktop.Communication;
using DevExpress.Xpf.Editors;
using Font = System.Drawing.Font;
using Image = System.Windows.Controls.Image;
using Forms = System.Windows.Forms;
using DataGrid = DevExpress.Xpf.Grid.DataControlBase;
using MjWpfForms.ZipCode;
using DevExpress.Xpf.DocumentViewer;
using DevExpress.XtraEditors;
using DevExpress.XtraScheduler;
using WpfAnimatedGif;
using System.Windows.Controls.Primitives;

namespace J3Main
{
	/// <summary>
	/// OrderDailyReportUC.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class OrderDailyReportUC : MdiChildCommon
	{
		/// <summary>
        /// 검색: 상세 목록에 대한 자료 갱신
		/// </summary>
		/// <param name="isSkipMsgBox"></param>
		private void RefreshSheet_Det(bool isSkipMsgBox)
		{
			// Stops before any SQL is built when IsExistChecked reports no usable shipment-state
			// selection; the grid and m_dtTable are left as they were because they are cleared
			// only further down.
			if (!IsExistChecked())
			{
				MsgBox.ShowInformation(Properties.Resources.Str04268);
				return;
			}
			
			// For this one database user in sale mode, the order-placed (bom_order_yn) filter
			// further down needs at least one of its check boxes, so the search stops here when
			// IsExistBomChecked is false.
			if (m_BizMode == BizMode.SALE && GVar.Db.DbUser == "welvotro" && !IsExistBomChecked())
			{
				MsgBox.ShowInformation("발주여부 조건이 선택되지 않았습니다.");
				return;
			}

			// i is declared here and reused later as the loop counter over the delivery-status and
			// combo-remark check box arrays.
			int i = 0;
			string sSql  = string.Empty;
			string sSql1 = string.Empty;
			string sSql2 = string.Empty;

			// Each optional join below ends with ")" and needs a matching "(" at the front of the
			// FROM clause. sSql2 collects one "(" for every optional join, under exactly the same
			// condition that later appends that join. Changing one condition without the other
			// leaves the parentheses unbalanced and the query fails.
			if (GVar.ConfigDB.AddonProjectManage) sSql2 += "(";
			if (cmbProductGroup1.SelectedIndex > 0) sSql2 += "(";
			if (cmbProductGroup2.SelectedIndex > 0) sSql2 += "(";
            if (GVar.ConfigDB.AddonWeblink) sSql2 += "(";
            // Same condition pair as the sd join further down: ToolSmart in sale mode, otherwise
            // Allalor in sale mode with chkDealdateAllalor checked. Only one of the two sd joins
            // is ever added, so at most one "(" is counted for it.
            if (GVar.ConfigDB.AddonToolSmart && (m_BizMode == BizMode.SALE))
			{
				sSql2 += "(";
			}
            else if (GVar.ConfigDB.AddonAllalor && (m_BizMode == BizMode.SALE) && chkDealdateAllalor.IsChecked == true)
            {
                sSql2 += "(";
            }

			// Clears the grid and the table before querying, so a failed query or an early return
			// leaves an empty grid rather than stale rows.
			dataGrid1.ItemsSource = null;
			m_dtTable = null;

			// The wait cursor is set back to Arrow on both exits after the query: in the catch
			// block and right after a successful load.
			Cursor = Cursors.Wait;
			int nScode;
			// nScode is the storehouse whose current stock fills jqty. With the form option
			// "기본창고_재고보기" on and "재고보기_창고구분" at "0", the login user's own storehouse is used;
			// every other setting uses the first cached storehouse of the user's office.
			if (m_cfgForm2.GetValue("기본창고_재고보기", "False") == "True")
			{
				if (m_cfgForm2.GetValue("재고보기_창고구분", "0") == "0")
				{ // 유저 디폴트 창고
					nScode = GVar.LoginUser.StoreHouseCode;
				}
				else
				{ // 사무실별 첫 창고
					nScode = StoreHousesTable.GetFirstDataInCache(GVar.Db, GVar.LoginUser.OfficeCode);
				}
			}
			else
			{ // 사무실별 첫 창고
				nScode = StoreHousesTable.GetFirstDataInCache(GVar.Db, GVar.LoginUser.OfficeCode);
			}

			// 주문서번호, 주문서순번, 일자, 거래처 코드, 거래처명, 거래처alias, 출하처리, 부가세여부, 납품일, 납품순번, 
			// 제품코드, 제품명, 규격, 수량, 출하수량, 비고, 단가, 공급가, 부가세, 소계, 청구단가, 청구금액, 미출하수량, 상태, 자료등록일, 자료등록자, 사용자비고, 창고코드, 창고이름, 창고현품수량
			sSql = " SELECT DATE_FORMAT(m.orddate, '%Y-%m-%d') as orddate, m.deliverydate, m.midx, d.seq, m.route, m.ordstate";
			// Columns shared by every mode; the aliases (orddate, midx, comp_name, ...) are the
			// grid field names used later for subtotal grouping and filtering.
			sSql += ", c.comp_name, c.comp_alias, m.remarks as master_remarks, e.name as ord_charge_name, d.pcode, d.pname, d.pnorm";
			sSql += ", m.ccode, c.code2 AS ccode2";
			sSql += ", c.code1 AS ccode1";
			// non_qty and remain_amt are computed in SQL from out_tot_qty. For example qty 10,
			// out_tot_qty 4 and price 1500 give non_qty 6 and remain_amt 9000. Without storehouse
			// places, loadplace comes from product_d; with them it is selected later from
			// product_loadplace.
			if (m_bUseStoreHousePlace)
			{
				sSql += " , d.qty, d.delivery_qty, d.cancel_qty, d.delay_qty, d.keep_qty, d.qty - d.out_tot_qty as non_qty, d.price, d.tot_amt, (d.qty - out_tot_qty) * price AS remain_amt, d.remarks AS detail_remarks";
            }
			else
			{
				sSql += " , d.qty, d.delivery_qty, d.cancel_qty, d.delay_qty, d.keep_qty, d.qty - d.out_tot_qty as non_qty, d.price, d.tot_amt, (d.qty - out_tot_qty) * price AS remain_amt, d.remarks AS detail_remarks, pd.loadplace";
			}

			// For this add-on in sale mode, each consignee field takes the order master's value
			// and falls back to the sale_ord_d_invoice row (alias i) when the master value is an
			// empty string. An invoice row that is NULL through the LEFT JOIN yields NULL in the
			// fallback.
			if (GVar.ConfigDB.AddonZalrenex && (m_BizMode == BizMode.SALE))
            {
                sSql += ", IF(m.consignee_name = '', i.consignee, m.consignee_name) AS consignee_name";
                sSql += ", IF(m.consignee_telno = '', i.con_phone1, m.consignee_telno) AS consignee_telno";
                sSql += ", IF(m.consignee_hpno = '', i.con_phone2, m.consignee_hpno) AS consignee_hpno";
                // Builds one address line: when the master parts are used, the zip code is put in
                // front only when it is not empty; otherwise the invoice address is used, again
                // with the invoice zip code in front only when that one is not empty.
                sSql += ", IF(CONCAT(m.consignee_zipcode, ' ', m.consignee_addr_m, ' ', m.consignee_addr_d) = '', IF(i.con_zipcode = '', i.con_addr, CONCAT(i.con_zipcode, ' ', i.con_addr)), IF(m.consignee_zipcode = '', CONCAT(m.consignee_addr_m, ' ', m.consignee_addr_d), CONCAT(m.consignee_zipcode, ' ', m.consignee_addr_m, ' ', m.consignee_addr_d))) AS consignee_address";
                sSql += ", IF(m.transport_msg = '', i.remarks, m.transport_msg) AS transport_msg";
                sSql += ", IF(m.tracking_number = '', i.tracking_num, m.tracking_number) AS tracking_number";
                sSql += ", i.shipper, i.ship_addr, i.ship_phone";
                sSql += ", IF(m.consignee_zipcode = '', i.con_zipcode, m.consignee_zipcode) AS consignee_zipcode";
                sSql += ", IF (CONCAT(m.consignee_addr_m, m.consignee_addr_d) <> '', CONCAT(m.consignee_addr_m, ' ', m.consignee_addr_d), '') AS consignee_addr";
            }
			else if (GVar.ConfigDB.AddonOrdProdDelivery) 
            {
                // With per-line delivery data, consignee fields come from the delivery table
                // joined as op on midx and seq, so each detail line can carry its own consignee.
                sSql += " , op.consignee_name, op.consignee_telno, op.consignee_hpno, CONCAT(op.consignee_zipcode, ' ', op.consignee_addr_m, ' ', op.consignee_addr_d) as consignee_address";
                sSql += " , op.transport_msg, op.tracking_number";
                sSql += " , op.consignee_zipcode, CONCAT(op.consignee_addr_m, ' ', op.consignee_addr_d) as consignee_addr";

            }
            else
            {
                sSql += " , m.consignee_name, m.consignee_telno, m.consignee_hpno, CONCAT(m.consignee_zipcode, ' ', m.consignee_addr_m, ' ', m.consignee_addr_d) as consignee_address";
                sSql += " , m.transport_msg, m.tracking_number";
				sSql += ", m.consignee_zipcode, CONCAT(m.consignee_addr_m, ' ', m.consignee_addr_d) AS consignee_addr";
			}
            // freight_term_name comes from the code_dictionary join (alias cd). buy_price and
            // sale_price are the office-specific prices from product_d.
            sSql += ", cd.name as freight_term_name, p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, pd.buyprice AS buy_price, pd.saleprice AS sale_price";

            if (GVar.ConfigDB.AddonProjectManage)
            {
                sSql += ", g.const_name";
            }
            sSql += ", d.box_qty, d.pce_qty";
            sSql += ", d.data_created, d.data_creator, d.data_updated, d.data_updater";
            sSql += ", d.input_type";
            sSql += ", pmk.name AS maker_name";

            if (GVar.ConfigDB.AddonWeblink)
            {
                sSql += ", e_delivery.name AS charge_name_delivery";
            }

            // For ToolSmart in sale mode, dealdate is the latest deal date per detail line from
            // the sd subquery, and tools_returned shows 'O' for any nonzero m.tools_returned and a
            // blank otherwise.
            if (GVar.ConfigDB.AddonToolSmart && (m_BizMode == BizMode.SALE))
            {
                sSql += ", sd.max_dealdate as dealdate";
                sSql += ", IF(m.tools_returned = 0, ' ', 'O') AS tools_returned, m.tools_return_user";
                sSql += ", d.sup_amt, d.vat";
            }
            else
            {
                if (GVar.ConfigDB.AddonAllalor && (m_BizMode == BizMode.SALE) && chkDealdateAllalor.IsChecked == true)
                {
                    sSql += ", sd.max_dealdate as dealdate";
                }
                sSql += ", d.sup_amt, d.vat";
            }

            // last_dealdate comes from the sd_last join; when the flag is off, the column is
            // hidden in the grid after loading.
            if (m_bLastDealdate)
            {
                sSql += ", sd_last.last_dealdate";
            }

            if (IsUsePlayAutoSku())
            {
                // sale_cd and sku_cd come from the plto subquery; the same IsUsePlayAutoSku() test
                // hides both grid columns when it is false.
                sSql += ", plto.sale_cd, plto.sku_cd";
            }
            sSql += ", p.unit";
            sSql += ", ce.name AS cust_charge_name, ce2.name AS cust_charge2_name, cc.name AS cust_cate_name, cc2.name AS cust_cate2_name, cc3.name AS cust_cate3_name";
            // jqty is the stock of the product in storehouse nScode. IFNULL turns a missing stock
            // row from the LEFT JOIN into 0 instead of NULL.
            sSql += ", IFNULL(sc.qty, 0) as jqty";
            if (GVar.ConfigDB.AddonAllalor)
            {
                sSql += ", d.invoiceno_cnt, m.invoiceno_moto, m.ocode, DATE_FORMAT(m.deliverydate, '%Y-%m-%d') AS deliverydate_print, d.midx_cnt, d.seq_cnt, m.invoiceno_moto";
                // midx_cnt_yn reduces midx_cnt to a flag: 0 stays 0, and any other value,
                // including a negative one, becomes 1.
                sSql += ", case when d.midx_cnt = 0 THEN 0 ELSE 1 END midx_cnt_yn";
            }
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                // A progress value of '미지정' is shown as an empty text; the ORDER BY for
                // chkOrderProg uses the same CASE, so those lines sort first.
                sSql += ", m.dealtime, d.out_tot_qty, CASE WHEN d.progress = '미지정' then '' ELSE d.progress END AS progress";

                // The numeric cp_del_status is turned into a label. The same number is the index
                // of the matching check box in m_chkCpDelStatusTypes, used by the filter further
                // down; a value outside the listed ones gives NULL.
                sSql += ", CASE WHEN m.cp_del_status = 0 then ''";
                sSql += " WHEN m.cp_del_status = 1 THEN '재고'";
                sSql += " WHEN m.cp_del_status = 2 THEN '혼합'";
                sSql += " WHEN m.cp_del_status = 3 THEN '비재고'";
                sSql += " WHEN m.cp_del_status = 4 THEN '준비완료'";
                sSql += " WHEN m.cp_del_status = 5 THEN '이동완료'";
                sSql += " WHEN m.cp_del_status = 6 THEN '관련없음'";
                sSql += " END AS cp_del_status_name";

                // Like cp_del_status, cp_combobigo runs from 0 to 7 and lines up by index with
                // m_chkCpComboBigoType, which drives the combo-remark filter.
                sSql += ", CASE WHEN m.cp_combobigo = 0 then '오전배송'";
                sSql += " WHEN m.cp_combobigo = 1 THEN '오후배송'";
                sSql += " WHEN m.cp_combobigo = 2 THEN '금일배송'";
                sSql += " WHEN m.cp_combobigo = 3 THEN '사직내사'";
                sSql += " WHEN m.cp_combobigo = 4 THEN '명장내사'";
                sSql += " WHEN m.cp_combobigo = 5 THEN '일정미정'";
                sSql += " WHEN m.cp_combobigo = 6 THEN '사직퀵'";
                sSql += " WHEN m.cp_combobigo = 7 THEN '명장퀵'";
                sSql += " END AS cp_combobigo_name";

                sSql += ", d.remarks2 AS detail_remarks2";
            }

            // out_tot_qty and out_zero_qty are also read by the shipment-state conditions built
            // into sSubSql.
            sSql += ", d.out_tot_qty, d.out_zero_qty";

            if (GVar.ConfigDB.AddonAllalor && (m_BizMode == BizMode.SALE))
            {
                sSql += ", d.godo5_orderno_mast";
                // 반품사유코드
                sSql += ", d.returndetail_bigo, rc.name AS returncode_allalor_name"; 
            }

            if (GVar.ConfigDB.AddonCafe24 && GVar.ConfigDB.AddonAllalor && (m_BizMode == BizMode.SALE))
            {
                sSql += ", d.cafe24_orderno_mast";
            }

            if (GVar.ConfigDB.AddonAllalor && (m_BizMode == BizMode.SALE))
            {
                sSql += " , d.picking_num";
            }
            if (GVar.ConfigDB.AddonWeblink)
            {
                sSql += " , d.fish_qty";
            }

            if (GVar.ConfigDB.AddonAllalor)
            {
                sSql += " , d.dc_bigo";
                sSql += " , d.etc_price, d.etc_bigo, c.foreign_allalor";
                sSql += " , d.printname_allalor";
            }

            // Three database users get the wrapping state and the delivery D-day columns when
            // m_BizMode is not 0.
            if (GVar.Db.DbUser.Equals("dranoro") || GVar.Db.DbUser.Equals("talbeto") || GVar.Db.DbUser.Equals("garmemex"))
            {
                if (m_BizMode != 0)
                {
                    sSql += ", case when d.wrap_state = 0 then '' when d.wrap_state = 1 then '포장' when d.wrap_state = 2 then '미결' end as wrap_state2";
                    // Dday counts days from deliverydate to today. A delivery date 3 days ago
                    // gives "D+3" and Dday2 3; one 2 days ahead gives "D-2" (CONCAT of 'D' and -2)
                    // and Dday2 -2; a delivery date of today gives NULL in both.
                    sSql += ", case when TIMESTAMPDIFF(DAY,m.deliverydate, CURDATE()) > 0 then CONCAT('D+',TIMESTAMPDIFF(DAY,m.deliverydate, CURDATE())) when TIMESTAMPDIFF(DAY,m.deliverydate, CURDATE()) < 0 then CONCAT('D',TIMESTAMPDIFF(DAY,m.deliverydate, CURDATE())) end AS Dday";
                    sSql += ", case when TIMESTAMPDIFF(DAY,m.deliverydate, CURDATE()) > 0 then TIMESTAMPDIFF(DAY,m.deliverydate, CURDATE()) when TIMESTAMPDIFF(DAY,m.deliverydate, CURDATE()) < 0 then TIMESTAMPDIFF(DAY,m.deliverydate, CURDATE()) end AS Dday2";
                }
            }

            sSql += " , c2.comp_alias AS cust_buy_name";

            sSql += " , p.packqty, p.bowlpackqty";
            sSql += " , p.remarks as prod_remarks";

            sSql += ", box_bcode1";
            sSql += ", box_bcode2, box_bcode3, pce_bcode2, pce_bcode3";

            // For auto buy orders with m_BizMode 0, sale_ord_cname comes from the c3 join. Its "("
            // is counted here, next to the column, rather than with the other counters.
            if (GVar.ConfigDB.AddonAutoBuyOrder && m_BizMode == 0)
            {
                sSql += ", c3.comp_name AS sale_ord_cname";
                sSql2 += "(";
            }

            if (GVar.Db.DbUser == "weblink" || GVar.Db.DbUser == "dorredex" || GVar.Db.DbUser == "obvevan")
            {
                sSql += ", d.out_tot_qty, d.out_zero_qty";
            }

            sSql += ", p.color_code";

            if (m_BizMode == BizMode.SALE && GVar.Db.DbUser == "welvotro")
            {
                // bom_order_yn is shown as a label; only the value 1 reads as 발주완료, and any other
                // value reads as 미발주.
                sSql += ", CASE WHEN d.bom_order_yn = 1 THEN '발주완료' ELSE '미발주' END AS bom_order_yn";
            }
            if (GVar.ConfigDB.AddonGoldentr && m_BizMode == BizMode.SALE)
            {
                sSql += ", CASE WHEN m.insp_yn=1 THEN '검수완료' ELSE '미검수' END AS insp_yn";
                sSql += ", CASE WHEN d.insp_det_yn=1 THEN '검수완료' ELSE '미검수' END AS insp_det_yn";
                sSql += ", d.insp_qty";
            }
            //[지정매출처] 제품 판매사용자정의필드
            sSql += " , p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5";
            sSql += " , p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
            
            sSql += " , c.telno, c.hpno";
            sSql += ", CONCAT(c.addr_m, ' ', c.addr_d) as addr";
            sSql += " , p.color_name";

            if (GVar.ConfigDB.AddonShopManage && m_BizMode == BizMode.SALE)
            {
                // WHEN branches are tried in order, so a cancelled shop order (s.ord_cancel = 1)
                // gets the Str00488 label whatever its deposit and ordstate; a deposited order
                // whose ordstate is outside 0 to 3 gets an empty text.
                sSql += ", CASE WHEN s.ord_cancel = 1 THEN '" + Properties.Resources.Str00488 + "'";
                sSql += " WHEN s.deposit = 0 THEN '" + Properties.Resources.Str03277 + "'";
                sSql += " WHEN s.deposit = 1 AND m.ordstate = 0 THEN '" + Properties.Resources.Str00803 + "'";
                sSql += " WHEN s.deposit = 1 AND m.ordstate = 1 THEN '" + Properties.Resources.Str03280 + "'";
                sSql += " WHEN s.deposit = 1 AND m.ordstate = 2 THEN '" + Properties.Resources.Str03276 + "'";
                sSql += " WHEN s.deposit = 1 AND m.ordstate = 3 THEN '" + Properties.Resources.Str03275 + "'";
                sSql += " ELSE '' END AS shop_ordstate_name";

            }

            // With storehouse places, loadplace comes from product_loadplace for the customer's
            // storehouse and sname from storehouses; both joins are added near the end of the FROM
            // clause.
            if (m_bUseStoreHousePlace)
            {
                sSql += ", pl.loadplace, sh.name AS sname";
            }

            // Parenthesis counters for the remaining optional joins (i, op, pt, s, sd_last, plto).
            // Each mirrors the condition of its join below and must be kept in step with it.
            if (GVar.ConfigDB.AddonZalrenex && (m_BizMode == BizMode.SALE))
            {
                sSql2 += "(";
            }

            if (GVar.ConfigDB.AddonOrdProdDelivery)
            {
                sSql2 += "(";
            }

            if (GVar.ConfigDB.AddonGoldentr && (m_BizMode == BizMode.SALE) && chkOnlyPlayAuto.IsChecked == true)
            {
                sSql2 += "(";
            }

            if (GVar.ConfigDB.AddonShopManage && (m_BizMode == BizMode.SALE))
            {
                sSql2 += "(";
            }

            if (m_bLastDealdate)
            {
                sSql2 += "(";
            }

            if (IsUsePlayAutoSku())
            {
                sSql2 += "(";
            }

            // The fixed prefix covers the joins that are always added. 15 parentheses match d, c,
            // e, p, pd, pmk, cd, sc, pc, ce, ce2, cc, cc2, cc3 and c2; with storehouse places, sh
            // and pl add two more, giving 17.
            if (m_bUseStoreHousePlace)
            {
                sSql += " FROM " + sSql2 + "(((((((((((((((((" + m_TableName_M + " AS m";
            }
            else
            {
                sSql += " FROM " + sSql2 + "(((((((((((((((" + m_TableName_M + " AS m";
            }
			// This first join closes the innermost parenthesis; every later join closes one more,
			// so the nesting unwinds one level per join.
			sSql += " INNER JOIN " + m_TableName_D + " AS d ON (m.midx = d.midx))";

            if (GVar.ConfigDB.AddonGoldentr && (m_BizMode == BizMode.SALE) && chkOnlyPlayAuto.IsChecked == true)
            {
                // Keeps only orders that have rows in playauto20_ord_m; grouping that table by
                // midx gives one row per order, so detail lines are not duplicated by the INNER
                // JOIN.
                sSql += " INNER JOIN (select midx from playauto20_ord_m group by midx) AS pt ON (m.midx = pt.midx))";
            }

            if (GVar.ConfigDB.AddonZalrenex && (m_BizMode == BizMode.SALE))
            {
                // LEFT JOIN, so a detail line without an invoice row stays in the result, with the
                // i columns NULL.
                sSql += " LEFT JOIN sale_ord_d_invoice AS i ON (i.sdmidx = d.midx AND i.sdseq = d.seq))";
            }

            sSql += " INNER JOIN customers AS c ON (m.ccode = c.code))";
			sSql += " INNER JOIN employees AS e ON (m.charge_code = e.code))";
			sSql += " INNER JOIN product_m AS p ON (d.pcode = p.code))";
			// product_d is matched for the login user's office only; because the join is INNER, a
			// product without a product_d row for this office drops its order lines from the
			// result.
			sSql += " INNER JOIN product_d AS pd ON (pd.pcode = d.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode + "))";
			sSql += " INNER JOIN product_maker as pmk on (p.maker_code = pmk.code))";
			// The table name and the extra ON condition come from GMod.GetTransTable and
			// GMod.GetTransWhr, which choose the code_dictionary source for the alias cd.
			sSql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS cd ON (cd.cate_code = 16 AND cd.code = m.freight_term" + GMod.GetTransWhr("cd") + "))";
            // 재고 현재고
            if (GVar.ConfigDB.AddonWms)
            {
                // 지정 창고 기준으로 재고를 집계한다.
                sSql += " LEFT JOIN (SELECT a.pcode, a.ocode, a.scode, SUM(a.qty) AS qty FROM stock_current AS a";
                // With the WMS add-on, stock_current can hold several rows for one product and
                // storehouse; the subquery sums them into one row per pcode, ocode and scode, so
                // the join adds at most one row per detail line.
                sSql += " WHERE";
                sSql += " a.scode = " + nScode;
                sSql += " GROUP BY a.pcode, a.ocode, a.scode) AS sc ON (p.code = sc.pcode AND sc.ocode = " + GVar.LoginUser.OfficeCode;
                sSql += " AND sc.scode = " + nScode + "))";
            }
            else
            {
                // Without WMS, stock_current is joined directly for the same office and storehouse
                // nScode.
                sSql += " LEFT JOIN stock_current AS sc ON (p.code = sc.pcode AND sc.ocode = " + GVar.LoginUser.OfficeCode;
                sSql += " AND sc.scode = " + nScode + "))";
            }

            // These joins are INNER, so an order whose customer, employee or category codes have
            // no matching row is left out of the list.
            sSql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
			sSql += " INNER JOIN employees AS ce ON (c.charge_code = ce.code))";
			sSql += " INNER JOIN employees AS ce2 ON (c.charge_code2 = ce2.code))";
			sSql += " INNER JOIN customer_category AS cc ON (cc.code = c.cust_cate_code))";
			sSql += " INNER JOIN customer_category2 AS cc2 ON (cc2.code = c.cust_cate2_code))";
			sSql += " INNER JOIN customer_category3 AS cc3 ON (cc3.code = c.cust_cate3_code))";

			// 제품분류2
			if (cmbProductGroup1.SelectedIndex > 0)
			{
				// The pc2 alias exists only when a product group 2 is chosen; the pc2.code
				// condition in the WHERE part is added under the same SelectedIndex > 0 test and
				// would fail without this join.
				sSql += " INNER JOIN product_category2 AS pc2 ON (p.prod_cate_code2 = pc2.code))";
			}

			// 제품분류3
			if (cmbProductGroup2.SelectedIndex > 0)
			{
				sSql += " INNER JOIN product_category3 AS pc3 ON (p.prod_cate_code3 = pc3.code))";
			}

            if (GVar.ConfigDB.AddonWeblink)
            {
                sSql += " INNER JOIN employees AS e_delivery ON (m.charge_code_delivery = e_delivery.code))";
            }

            if (GVar.ConfigDB.AddonToolSmart && (m_BizMode == BizMode.SALE))
			{
				// The latest deal date per detail line is taken over every row of m_TableName_Sub
				// for that line, with no date or office restriction.
				sSql += string.Format(" LEFT JOIN (SELECT midx, seq, MAX(dealdate) AS max_dealdate FROM {0} GROUP BY midx, seq) AS sd ON (sd.midx = d.midx AND sd.seq = d.seq))", m_TableName_Sub);
			}
			else if (GVar.ConfigDB.AddonAllalor && (m_BizMode == BizMode.SALE) && chkDealdateAllalor.IsChecked == true)
			{
				// This version limits the aggregation to orders of the login office in the
				// selected date range, on orddate or deliverydate according to cmbType.
				// Placeholder {5} is the date column and {3} and {4} are the range ends.
				sSql += string.Format(" LEFT JOIN (SELECT sd.midx, sd.seq, MAX(sd.dealdate) AS max_dealdate FROM {0} AS m INNER JOIN {1} AS d ON (m.midx = d.midx) INNER JOIN {2} AS sd ON (d.midx = sd.midx AND d.seq = sd.seq) WHERE m.ocode = " + GVar.LoginUser.OfficeCode + " AND m.{5} BETWEEN '{3:yyyy-MM-dd}' AND '{4:yyyy-MM-dd}' GROUP BY midx, seq) AS sd ON (sd.midx = d.midx AND sd.seq = d.seq))", m_TableName_M, m_TableName_D, m_TableName_Sub, dtpDate.Text1, dtpDate.Text2, cmbType.SelectedIndex == 0 ? "orddate" : "deliverydate");
			}

			// Only rows of m_TableName_Sub with dealtype 0 count, and the master date is filtered
			// on the same orddate or deliverydate choice and range as the main query.
			if (m_bLastDealdate)
			{
				// 주문일자 또는 납품일자를 기준으로 최종 출고한 날짜를 조회한다
				sSql += string.Format(" LEFT JOIN (SELECT sd.midx, sd.seq, MAX(sd.dealdate) AS last_dealdate FROM {0} AS sm INNER JOIN {1} AS sd ON (sm.midx = sd.midx) WHERE sd.dealtype = 0 AND sm.{2} BETWEEN '{3:yyyy-MM-dd}' AND '{4:yyyy-MM-dd}' GROUP BY sd.midx, sd.seq) AS sd_last ON (sd_last.midx = d.midx AND sd_last.seq = d.seq))", m_TableName_M, m_TableName_Sub, cmbType.SelectedIndex == 0 ? "orddate" : "deliverydate", dtpDate.Text1, dtpDate.Text2);
			}

			// The plto subquery picks one sale_cd and sku_cd per product from the PlayAuto links
			// of the login office.
			if (IsUsePlayAutoSku())
			{
				// 플레이오토 연동
				sSql += " LEFT JOIN (SELECT t.pcode, RTRIM(SUBSTRING(t.k, 25, 100)) AS sale_cd, SUBSTRING(t.k, 125) AS sku_cd FROM (";
				// The key puts a 14-character timestamp first, then the key code padded to 10
				// characters, then sale_cd padded to 100, then sku_cd. MIN therefore picks the
				// earliest-created link, and the outer SUBSTRING reads sale_cd from position 25
				// (14 + 10 + 1) for 100 characters and sku_cd from position 125 onward.
				sSql += " SELECT l.pcode, MIN(CONCAT(DATE_FORMAT(l.data_created, '%Y%m%d%H%i%s'), LPAD(l.pt_kcode, 10, '0'), RPAD(l.sale_cd, 100, ' '), l.sku_cd)) AS k";
				sSql += " FROM playauto20_prod_link AS l";
				// Only links whose playauto20_key belongs to the login user's office are
				// considered.
				sSql += " INNER JOIN playauto20_key AS pk ON (pk.code = l.pt_kcode AND pk.ocode = " + GVar.LoginUser.OfficeCode + ")";
				sSql += " GROUP BY l.pcode) AS t) AS plto ON (plto.pcode = d.pcode))";
			}

			if (GVar.ConfigDB.AddonProjectManage)
			{
				// LEFT JOIN, so orders without a project code keep their rows, with const_name
				// NULL.
				sSql += " LEFT JOIN constrt AS g ON (m.gcode = g.code))";
			}

            // c2 is the purchase customer set on product_d; LEFT JOIN keeps lines whose product
            // has none, with cust_buy_name NULL.
            sSql += " LEFT JOIN customers AS c2 ON (pd.cust_buy_code_d = c2.code))";

            // 반품사유코드
            if (GVar.ConfigDB.AddonAllalor && (m_BizMode == BizMode.SALE))
            {
                // This join has no closing parenthesis, so no "(" is counted for it. It is INNER,
                // so lines whose returncode_allalor has no category row are excluded.
                sSql += " INNER JOIN allalor_return_category AS rc ON d.returncode_allalor = rc.code";
            }

			if (GVar.ConfigDB.AddonOrdProdDelivery)
            {
                // DELIV_TABLE_NAME supplies the per-line delivery data read by the op consignee
                // columns.
                sSql += string.Format(" LEFT JOIN {0} AS op ON (d.midx=op.midx AND d.seq=op.seq))", DELIV_TABLE_NAME);
            }

            if (GVar.ConfigDB.AddonAutoBuyOrder && m_BizMode == 0)
            {
                // c3 supplies sale_ord_cname; LEFT JOIN keeps lines with no sale_ord_ccode match.
                sSql += " LEFT JOIN customers AS c3 ON (c3.code = d.sale_ord_ccode))";
            }

            if (m_bUseStoreHousePlace)
            {
                // The storehouse is taken from the customer (c.scode), not from nScode. The load
                // place is looked up for that storehouse and the order's office.
                sSql += " INNER JOIN storehouses AS sh ON (c.scode = sh.code))";
                sSql += " LEFT JOIN product_loadplace AS pl ON (pl.pcode = p.code AND pl.scode = c.scode AND pl.ocode = m.ocode))";
            }

            if (GVar.ConfigDB.AddonShopManage && m_BizMode == BizMode.SALE)
            {
                // sale_ord_s supplies the shop deposit and cancel flags used by shop_ordstate_name
                // and the shop state filter; LEFT JOIN keeps orders without a shop row.
                sSql += " LEFT JOIN sale_ord_s AS s ON (m.midx = s.midx))";
            }
            
            // The WHERE keyword goes into sSql here, while the conditions go into sSql1. sSql1
            // starts without "AND", so its first condition must be the office condition.
            sSql += " WHERE ";
            if (!GVar.ConfigDB.AddonUniqueSilver)
            {
                // Normally only orders of the login user's office are listed.
                sSql1 = " m.ocode = " + GVar.LoginUser.OfficeCode;
            }
            else
            {
                // With AddonUniqueSilver, orders of other offices are also listed when their
                // customer is marked custshare = 1.
                sSql1 += string.Format("( m.ocode = {0} OR (m.ocode <> {0} AND c.custshare = 1))", GVar.LoginUser.OfficeCode);
            }

            // 조회 조건
            if (cmbType.SelectedIndex == 0)
			{
				// The date column is chosen by cmbType (0 orddate, otherwise deliverydate); the
				// BETWEEN that follows completes the condition with the dtpDate range in
				// yyyy-MM-dd form.
				sSql1 += " AND m.orddate";
			}
			else
			{
				sSql1 += " AND m.deliverydate";
			}

            // 조회 기간
            sSql1 += string.Format(" BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

			// 구매처
			if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
            {
				// A single chosen customer is used only when no multi-selection exists. long.Parse
				// throws on a code that is not numeric.
				if (fbCustomersBuy.Code != string.Empty && fbCustomersBuy.Code != null)
                {
                    sSql1 += string.Format(" AND m.ccode = {0}", long.Parse(fbCustomersBuy.Code));
                }
			}
            else
            {
                // ResultMutiCode is appended right after the column name, so it has to carry its
                // own operator and value list.
                sSql1 += string.Format(" AND m.ccode {0}", fbCustomersBuy.ResultMutiCode);
            }

            // 거래처 담당자(영업/내근)
            if (fbCustomersBuy.Code == string.Empty)
			{
				if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
				{
					if (fbEmployees_cust.Code != string.Empty)
					{
						if (cmbUserType.SelectedIndex == 0)
						{   // 영업담당
							// cmbUserType index 0 filters on the customer's first charge code; any
							// other index filters on charge_code2.
							sSql1 += " AND c.charge_code = " + long.Parse(fbEmployees_cust.Code);
						}
						else
						{
							sSql1 += " AND c.charge_code2 = " + long.Parse(fbEmployees_cust.Code);
						}
					}
				}
			}

            // 권한: "타담당자거래처조회"
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                // With AddonMarsaYn, a user without IsEnabledTotalCustomerYn sees only customers
                // whose first charge code is their own.
                if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                {
                    sSql1 += " AND c.charge_code = " + GVar.LoginUser.UserCode;
                }
            }
            else
            {
                // Otherwise, without the "(GV)OtherCustCharge_3CS" right, customers where the user
                // is either charge employee are shown.
                if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE))
                {
                    sSql1 += " AND (c.charge_code = " + GVar.LoginUser.UserCode;
                    sSql1 += " OR c.charge_code2 = " + GVar.LoginUser.UserCode + ")";
                }
            }

            // 거래처분류
            if (cmbCustomerCategory.SelectedItems.Count > 0)
            {
                // FillComboBoxUtil.GetComboBoxEditString supplies the operator and list for the
                // selected categories, which is appended after the column; the same is done for
                // categories 2 and 3.
                sSql1 += string.Format(" AND c.cust_cate_code {0} ", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory, false));
            }

            if (cmbCustomerCategory2.SelectedItems.Count > 0)
            {
                sSql1 += string.Format(" AND c.cust_cate2_code {0} ", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory2, false));
            }

            if (cmbCustomerCategory3.SelectedItems.Count > 0)
            {
                sSql1 += string.Format(" AND c.cust_cate3_code {0} ", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory3, false));
            }
            
			// 납품담당
			if (fbEmployees_delivery.Code != string.Empty)
			{
				// The three employee filters (delivery, project, order charge) are independent and
				// combine with AND.
				sSql1 += " AND m.charge_code_delivery = " + long.Parse(fbEmployees_delivery.Code);
			}

			// 프로젝트
			if (fbProject.Code != string.Empty)
			{
				sSql1 += " AND m.gcode = " + long.Parse(fbProject.Code);
			}

			// 주문담당
			if (fbEmployees_ord.Code != string.Empty)
			{
				sSql1 += " AND m.charge_code = " + long.Parse(fbEmployees_ord.Code);
			}

			if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
			{
				// An exact product code wins over the name and category filters. int.Parse throws
				// on a code that is not numeric, and a code of 0 falls through to the text
				// filters.
				if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
				{
					sSql1 += " AND p.code = " + fbProduct.Code;
				}
				else
				{
					if (fbProduct.Text != string.Empty)
					{
						// No wildcards are added, so the name must match as typed unless the user
						// types % or _ themselves; EscapeSqlText leaves both as they are.
						sSql1 += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
					}
					if (cmbProductCategory.SelectedIndex > 0)
					{
						// Category codes are matched by prefix, so choosing a category also takes
						// in every code2 that starts with it.
						sSql1 += " AND pc.code2 LIKE '" + EscapeSqlText(cmbProductCategory.SelectedValue?.ToString()) + "%'";
					}

					// 제품분류2
					if (cmbProductGroup1.SelectedIndex > 0)
					{
						// The selected value is inserted without quotes or escaping; the pc2 and
						// pc3 joins above exist only under these same SelectedIndex tests.
						sSql1 += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
					}

					// 제품분류3
					if (cmbProductGroup2.SelectedIndex > 0)
					{
						sSql1 += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
					}
				}
			}
			else
			{
				// As with customers, the multi-selection fragment carries its own operator.
				sSql1 += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);
			}

            if (GVar.ConfigDB.AddonAllalor)
            {
                if (txtMemo.Text != string.Empty)
                {
                    // With Allalor, the memo box searches order remarks, consignee name, order
                    // number and midx_cnt_sync together, as a substring match on each.
                    sSql1 += " AND (m.remarks LIKE '%" + EscapeSqlText(txtMemo.Text) + "%'";
                    sSql1 += " OR m.consignee_name LIKE '%" + EscapeSqlText(txtMemo.Text) + "%'";
                    sSql1 += " OR m.midx LIKE '%" + EscapeSqlText(txtMemo.Text) + "%'";
                    sSql1 += " OR d.midx_cnt_sync LIKE '%" + EscapeSqlText(txtMemo.Text) + "%'";
                    sSql1 += " )";
                }
            }
            else
            {
                if (txtMemo.Text != string.Empty)
                {
                    sSql1 += " AND m.remarks LIKE '%" + EscapeSqlText(txtMemo.Text) + "%'";
                }
            }

            // 찾기 컨트롤
            if (GVar.ConfigDB.AddonCp2201Yn && txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                // The find text is applied only when at least one field is selected in
                // m_FindSetupWindow; GetSQL supplies the condition, wrapped in parentheses so its
                // ORs stay together.
                sSql1 += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false, false) + ")";
            }

            // 조건컨트롤
            if (searchManageBox.IsEmpty() == false)
            {
                // The condition box's SQL is also wrapped in parentheses before being joined with
                // AND.
                sSql1 += " AND (" + searchManageBox.GetSQL() + ")";
            }
						
            if (GVar.ConfigDB.AddonAllalor)
            {
                if (txtInvoiceno_Moto.Text != string.Empty)
                {
                    sSql1 += " AND m.invoiceno_moto LIKE '%" + EscapeSqlText(txtInvoiceno_Moto.Text) + "%'";
                }

                // Index 0 adds no return filter; index 1 keeps non-return orders (returnyn_allalor
                // 0) and index 2 return orders (1).
                if (cmbReturnAllalor.SelectedIndex == 1)// 사양
                {
                    sSql1 += " AND m.returnyn_allalor = 0";
                }
                else if (cmbReturnAllalor.SelectedIndex == 2)// 반품
                {
                    sSql1 += " AND m.returnyn_allalor = 1";
                }
            }
			
			// "출고현황" -- 상세
			int nOutTypeCount = GetCheckedCount();
			StringBuilder sSubSql = new StringBuilder();
			// When every shipment-state box is checked, no condition is added. Otherwise the
			// checked states are joined with OR, and the parentheses are added only when more than
			// one is checked, e.g. two boxes give " AND (A OR B)".
			if (nOutTypeCount < m_chkOutTypes.Length)
			{
				bool bFlag = false;
				sSubSql.Append(" AND ");
				if (nOutTypeCount > 1)
				{
					sSubSql.Append("(");
				}

                // The user config "수량0개완납처리" changes how lines with quantity 0 are classed. With
                // it TRUE, such a line is unshipped while out_zero_qty is 0 and fully shipped once
                // out_zero_qty is above 0; with it off, every quantity-0 line counts as unshipped.
                if (GMod.GetUserConfig("SaleOrderSaveUC_" + m_BizMode.ToString()).GetValue("수량0개완납처리", "FALSE").ToUpper() == "TRUE")
                {
                    if (chkOutType1.IsChecked == true)
                    { // 미출고                                
                        bFlag = true;
                        // Example: qty 10 with out_tot_qty 4 is unshipped (10 > 4). qty 0 with
                        // out_zero_qty 0 is unshipped, and qty 0 with out_zero_qty 2 is not.
                        sSubSql.Append("(ABS(d.qty) > ABS(d.out_tot_qty) OR (ABS(d.qty) = 0 and ABS(d.out_zero_qty) = 0))");
                    }
                    if (chkOutType2.IsChecked == true)
                    { // 출고 완납
                        if (bFlag)
                        {
                            sSubSql.Append(" OR ");
                        }
                        else
                        {
                            bFlag = true;
                        }

                        // AND binds tighter than OR, so this reads (|qty| <= |out_tot_qty| and
                        // delivery_qty not 0) or (qty 0 with out_zero_qty above 0).
                        sSubSql.Append("(ABS(d.qty) <= ABS(d.out_tot_qty) AND d.delivery_qty <> 0 OR (ABS(d.qty) = 0 and ABS(d.out_zero_qty) > 0))");
                    }
                    if (chkOutType3.IsChecked == true)
                    { // 출고 취소
                        if (bFlag)
                        {
                            sSubSql.Append(" OR ");
                        }
                        else
                        {
                            bFlag = true;
                        }

                        sSubSql.Append("d.cancel_qty <> 0");
                    }
                }
                else
                {
                    if (chkOutType1.IsChecked == true)
                    { // 미출고                                
                        bFlag = true;
                        // Without the setting, any line with qty 0 matches the unshipped state,
                        // whatever its out_zero_qty.
                        sSubSql.Append("(ABS(d.qty) > ABS(d.out_tot_qty) OR d.qty = 0)");
                    }
                    if (chkOutType2.IsChecked == true)
                    { // 출고 완납
                        if (bFlag)
                        {
                            sSubSql.Append(" OR ");
                        }
                        else
                        {
                            bFlag = true;
                        }

                        sSubSql.Append("(ABS(d.qty) <= ABS(d.out_tot_qty) AND d.delivery_qty <> 0)");
                    }
                    if (chkOutType3.IsChecked == true)
                    { // 출고 취소
                        if (bFlag)
                        {
                            sSubSql.Append(" OR ");
                        }
                        else
                        {
                            bFlag = true;
                        }

                        sSubSql.Append("d.cancel_qty <> 0");
                    }
                }

                if (nOutTypeCount > 1)
				{
					sSubSql.Append(")");
				}
			}

			if (chkValremexExcel.IsChecked == true)
			{ // 주문서반영(엑셀)
				sSql1 += " AND m.input_type = 71";
			}

            if (GVar.ConfigDB.AddonShopManage && cmbInputTypeShop.SelectedIndex != 0)
            {// 0:모두
                if (cmbInputTypeShop.SelectedIndex == 1)// 쇼핑몰이 아닌것
                {
                    // input_type 98 marks shop orders here: index 1 excludes them and any other
                    // nonzero index keeps only them.
                    sSql1 += " AND m.input_type <> 98";
                }
                else // 쇼핑몰
                {
                    sSql1 += " AND m.input_type = 98";
                }
            }

            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                // 진행상태
                if (cmbCpProgress.SelectedIndex > 0)
                {
                    // The selected progress text is escaped and compared exactly with d.progress.
                    sSql1 += " AND d.progress = '" + EscapeSqlText(cmbCpProgress.SelectedValue.ToString()) + "'";
                }

                // 상품출고준비
                int nCount = GetCheckedCpDelStatusCount();
                // As with shipment states, no condition is added when every delivery-status box is
                // checked, and parentheses are used only for two or more checked boxes.
                if (nCount < this.m_chkCpDelStatusTypes.Length)
                {
                    bool flag = false;
                    if (nCount > 0)
                    {
                        sSubSql.Append(" AND ");
                    }

                    if (nCount > 1)
                    {
                        sSubSql.Append("(");
                    }

                    for (i = 0; i < this.m_chkCpDelStatusTypes.Length; ++i)
                    {
                        if (this.m_chkCpDelStatusTypes[i].IsChecked == true)
                        {
                            if (flag)
                            {
                                sSubSql.Append(" OR ");
                            }
                            else
                            {
                                flag = true;
                            }
                            // The loop index is the status value, so the check boxes must stay in
                            // the same order as the cp_del_status codes 0 to 6.
                            sSubSql.Append(string.Format("m.cp_del_status = {0}", i));
                        }
                    }

                    if (nCount > 1)
                    {
                        sSubSql.Append(")");
                    }
                }
                // Same pattern for the combo remark: the index of each checked box is used as the
                // cp_combobigo value.
                int nComboBigoCount = GetCheckedCpComboBigoCount();
                if (nComboBigoCount < m_chkCpComboBigoType.Length)
                {
                    bool flag = false;
                    if (nComboBigoCount > 0)
                    {
                        sSubSql.Append(" AND ");
                    }

                    if (nComboBigoCount > 1)
                    {
                        sSubSql.Append("(");
                    }

                    for (i = 0; i < this.m_chkCpComboBigoType.Length; ++i)
                    {
                        if (this.m_chkCpComboBigoType[i].IsChecked == true)
                        {
                            if (flag)
                            {
                                sSubSql.Append(" OR ");
                            }
                            else
                            {
                                flag = true;
                            }
                            //오전, 오후, 금일, 사직내사, 명장내사, 일정미정, 사직퀵, 명장퀵
                            sSubSql.Append(string.Format("m.cp_combobigo = {0}", i));
                        }
                    }

                    if (nComboBigoCount > 1)
                    {
                        sSubSql.Append(")");
                    }
                }
            } // End Cp2201Yn

            // 발주여부
            if (m_BizMode == BizMode.SALE && GVar.Db.DbUser == "welvotro")
            {
                int nBomOrderCount = GetBomCheckedCount();
                // Added only for a partial selection (some but not all boxes checked).
                // chkBomOrder1 checked filters bom_order_yn = 0; otherwise the filter is
                // bom_order_yn = 1.
                if (nBomOrderCount < m_chkBomOrder.Length && nBomOrderCount > 0)
                {
                    sSubSql.Append(" AND ");
                    if (chkBomOrder1.IsChecked == true)
                    {
                        sSubSql.Append(" d.bom_order_yn = 0");
                    }
                    else
                    {
                        sSubSql.Append(" d.bom_order_yn = 1");
                    }
                }
            }

            #region 콤보박스 영업 주문 상태	// 0:전체, 1:입력중, 2:주문약속, 3:외주작업의뢰, 4:재고파악, 5:입고파악, 6.생산완료, 7.가공완료, 8.조정완료, 9.출고준비, 10.출하완료, 11.주문취소, 99:절판

            if (cmbOrdState.SelectedIndex > 0)
            {
                // Index 0 means all states. Any other index is shifted by 2 to give the stored
                // ordstate, e.g. index 3 filters ordstate = 1 and index 1 filters ordstate = -1.
                sSubSql.AppendFormat(" AND m.ordstate = {0}", cmbOrdState.SelectedIndex - 2);
            }
            #endregion

            #region 쇼핑몰 주문 상태
            if (GVar.ConfigDB.AddonShopManage && m_BizMode == BizMode.SALE)
            {

                switch (cmbShopOrdState.SelectedIndex)// 0: 전체, 1: 발주 준비 중, 2:주문 접수, 3. 주문 확인, 4. 출고 중, 5. 출하 완료, 6. 취소
                {
                    case 1:
                        // Each case repeats the same rules as the shop_ordstate_name CASE, so a
                        // filtered row shows the matching label; index 0 and any other index add
                        // nothing.
                        sSql1 += " AND s.ord_cancel = 0";
                        sSql1 += " AND s.deposit = 0";
                        break;
                    case 2:
                        sSql1 += " AND s.ord_cancel = 0";
                        sSql1 += " AND s.deposit = 1";
                        sSql1 += " AND m.ordstate = 0";
                        break;
                    case 3:
                        sSql1 += " AND s.ord_cancel = 0";
                        sSql1 += " AND s.deposit = 1";
                        sSql1 += " AND m.ordstate = 1";
                        break;
                    case 4:
                        sSql1 += " AND s.ord_cancel = 0";
                        sSql1 += " AND s.deposit = 1";
                        sSql1 += " AND m.ordstate = 2";
                        break;
                    case 5:
                        sSql1 += " AND s.ord_cancel = 0";
                        sSql1 += " AND s.deposit = 1";
                        sSql1 += " AND m.ordstate = 3";
                        break;
                    case 6:
                        sSql1 += " AND s.ord_cancel = 1"; // 주문취소
                        break;
                }

            }
            #endregion

            // Filters on the purchase customer of product_d, with the single code used only when
            // there is no multi-selection.
            if (string.IsNullOrEmpty(fbCustomersBuy2.ResultMutiCode))
            {
                if (!string.IsNullOrEmpty(fbCustomersBuy2.Code))
                {
                    sSql1 += string.Format(" AND pd.cust_buy_code_d = {0}", long.Parse(fbCustomersBuy2.Code));
                }
            }
            else
            {
                sSql1 += " AND pd.cust_buy_code_d " + fbCustomersBuy2.ResultMutiCode;
            }

            // The final WHERE part is sSql1 followed by sSubSql, since sSubSql fragments each
            // begin with " AND ".
            sSql += sSql1;
            if (m_bTalderio815Yn || GVar.ConfigDB.AddonAllalor)
            {
                // Keeps the full WHERE conditions, without the WHERE keyword and without ORDER BY,
                // in m_sOrderRequest for these configurations.
                m_sOrderRequest = sSql1 + sSubSql.ToString();
            }
            sSql += sSubSql.ToString();

            // 정렬순
            if (GVar.ConfigDB.AddonCp2201Yn && chkOrderProg.IsChecked == true)
            {
                // Sorting by the displayed progress puts '미지정' lines (shown blank) first, then
                // sorts by product name.
                sSql += " ORDER BY CASE WHEN d.progress = '미지정' then '' ELSE d.progress END, d.pname";
            }
            else if (GVar.ConfigDB.AddonCp2201Yn)
            {
                if (cmbType.SelectedIndex == 0) // 조회시 구분 : 0:주문일자, 1:납품일자
                {
                    sSql += " ORDER BY m.orddate, m.data_created, m.ccode, d.data_created";
                }
                else
                {
                    sSql += " ORDER BY m.deliverydate, m.dealtime, m.midx, d.seq";
                }
            }
            else if (m_bTalderio815Yn && GVar.License.RegisterID != "sellanex")
            {
                // An index of -1 (nothing selected) is treated like index 0, the default sort.
                if (cmbOrderBy.SelectedIndex == 0 || cmbOrderBy.SelectedIndex == -1)
                { // 기본 정렬순
                    if (cmbType.SelectedIndex == 0)
                    { // 조회시 구분 : 0:주문일자, 1:납품일자
                        sSql += " ORDER BY m.orddate, m.midx, d.seq";
                    }
                    else
                    {
                        sSql += " ORDER BY m.deliverydate, m.midx, d.seq";
                    }
                }
                else if (cmbOrderBy.SelectedIndex == 1)
                { // 색상별
                    if (cmbType.SelectedIndex == 0)
                    { // 조회시 구분 : 0:주문일자, 1:납품일자
                        sSql += " ORDER BY m.orddate, m.midx, c.code, p.color_code, d.seq";
                    }
                    else
                    {
                        sSql += " ORDER BY m.deliverydate, m.midx, pc.code, p.color_code, d.seq";
                    }
                }
                else if (cmbOrderBy.SelectedIndex == 2)
                { // 거래처별
                    if (cmbType.SelectedIndex == 0)
                    {
                        if (m_bUseStoreHousePlace)
                        {
                            sSql += " ORDER BY m.orddate, m.midx, c.code, pl.loadplace,  d.seq";
                        }
                        else
                        {
                            sSql += " ORDER BY m.orddate, m.midx, c.code, pd.loadplace,  d.seq";
                        }
                        // 조회시 구분 : 0:주문일자, 1:납품일자
                    }
                    else
                    {
                        if (m_bUseStoreHousePlace)
                        {
                            sSql += " ORDER BY m.deliverydate, m.midx, c.code, pl.loadplace, d.seq";
                        }
                        else
                        {
                            sSql += " ORDER BY m.deliverydate, m.midx, c.code, pd.loadplace, d.seq";
                        }
                    }
                }
                else if (cmbOrderBy.SelectedIndex == 3)
                { // A/S별
                    if (cmbType.SelectedIndex == 0)
                    { // 조회시 구분 : 0:주문일자, 1:납품일자
                        // pcode2 is the select-list alias of p.code2, which MySQL accepts in ORDER
                        // BY.
                        sSql += " ORDER BY m.orddate, m.midx, pcode2, d.seq";
                    }
                    else
                    {
                        sSql += " ORDER BY m.deliverydate, m.midx, pcode2, d.seq";
                    }
                }
            }
            else if (m_bTalderio815Yn && GVar.License.RegisterID == "sellanex")
            {
                // For this license RegisterID the same sort choices add p.name before d.seq, so
                // lines within one order are also ordered by product name.
                if (cmbOrderBy.SelectedIndex == 0 || cmbOrderBy.SelectedIndex == -1)
                { // 기본 정렬순
                    if (cmbType.SelectedIndex == 0)
                    { // 조회시 구분 : 0:주문일자, 1:납품일자
                        sSql += " ORDER BY m.orddate, m.midx, d.seq";
                    }
                    else
                    {
                        sSql += " ORDER BY m.deliverydate, m.midx, d.seq";
                    }
                }
                else if (cmbOrderBy.SelectedIndex == 1)
                { // 색상별
                    if (cmbType.SelectedIndex == 0)
                    { // 조회시 구분 : 0:주문일자, 1:납품일자
                        sSql += " ORDER BY m.orddate, m.midx, p.color_code, p.name, d.seq";
                    }
                    else
                    {
                        sSql += " ORDER BY m.deliverydate, m.midx, p.color_code, p.name, d.seq";
                    }
                }
                else if (cmbOrderBy.SelectedIndex == 2)
                { // 거래처별
                    if (cmbType.SelectedIndex == 0)
                    { // 조회시 구분 : 0:주문일자, 1:납품일자
                        if (m_bUseStoreHousePlace)
                        {
                            sSql += " ORDER BY m.orddate, m.midx, pl.loadplace, p.name, d.seq";
                        }
                        else
                        {
                            sSql += " ORDER BY m.orddate, m.midx, pd.loadplace, p.name, d.seq";
                        }
                    }
                    else
                    {
                        if (m_bUseStoreHousePlace)
                        {
                            sSql += " ORDER BY m.deliverydate, m.midx, pl.loadplace, p.name, d.seq";
                        }
                        else
                        {
                            sSql += " ORDER BY m.deliverydate, m.midx, pd.loadplace, p.name, d.seq";
                        }
                    }
                }
                else if (cmbOrderBy.SelectedIndex == 3)
                { // A/S별
                    if (cmbType.SelectedIndex == 0)
                    { // 조회시 구분 : 0:주문일자, 1:납품일자
                        sSql += " ORDER BY m.orddate, m.midx, pcode2, p.name, d.seq";
                    }
                    else
                    {
                        sSql += " ORDER BY m.deliverydate, m.midx, pcode2, p.name, d.seq";
                    }
                }
            }
            else
            {
                // The default sort groups lines by date, then order number, then line sequence.
                if (cmbType.SelectedIndex == 0)
                {
                    sSql += " ORDER BY m.orddate, m.midx, d.seq";
                }
                else
                {
                    sSql += " ORDER BY m.deliverydate, m.midx, d.seq";
                }
            }

            try
            {
                // Any exception restores the cursor, is passed to GMod.ExceptionCommon and ends
                // the refresh with an empty grid.
                m_dtTable = GVar.Db.GetDataTable(sSql);
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Arrow;
                GMod.ExceptionCommon(ex);
                return;
            }

			if (GVar.ConfigDB.AddonZalrenex && (m_BizMode == BizMode.SALE))
			{
				// The same SQL is kept in sSQL_Excel and passed to RefreshSheet_Excel, so the
				// Excel data matches the listed rows.
				sSQL_Excel = sSql;
				RefreshSheet_Excel(sSQL_Excel);
			}

			Cursor = Cursors.Arrow;

			// Nothing is bound for an empty result: ItemsSource stays null from the clearing at
			// the top.
			if (m_dtTable.Rows.Count == 0)
			{
				FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
				return;
			}

            // 납기 경과일 강조
            if (GVar.Db.DbUser.Equals("dranoro") || GVar.Db.DbUser.Equals("talbeto") || !GVar.Db.DbUser.Equals("garmemex"))
            {
                // Paints Dday2 values above zero red, that is, lines whose delivery date is
                // already past. Dday2 is only selected for the users tested at the Dday columns.
                FormatCondition fc0 = new FormatCondition()
                {
                    ValueRule = ConditionRule.Greater,
                    Value1 = 0,
                    FieldName = "Dday2",
                    Format = new DevExpress.Xpf.Core.ConditionalFormatting.Format() { Foreground = System.Windows.Media.Brushes.Red }
                };
                dataview.AddFormatCondition(fc0);
            }
            
            if (GVar.ConfigDB.AddonAllalor)
            { // 판매가능수량
                // keepqty is not selected in SQL; the column is added only when missing, so a
                // table refilled later keeps a single keepqty column.
                if (m_dtTable.Columns.IndexOf("keepqty") == -1)
                {
                    DataColumn column = new DataColumn()
                    {
                        ColumnName = "keepqty",
                        DataType = typeof(double)
                    };
                    m_dtTable.Columns.Add(column);
                }

                // RefreshSheetStock_Allalor runs only when the keepqty grid column is visible and
                // chkKeepQty is checked.
                if (col_keepqty.Visible && chkKeepQty.IsChecked == true) RefreshSheetStock_Allalor();
            }
            // Extra columns are added to m_dtTable before it is bound, so the grid sees them on
            // the first binding.
            AddDeliveryInfoColumnsDetail(m_dtTable);
            // Column visibility follows the same flags that decided whether these columns were
            // selected.
            dataGrid1.SetColumnHidden("last_dealdate", !m_bLastDealdate);
            dataGrid1.SetColumnHidden("sale_cd", !IsUsePlayAutoSku());
            dataGrid1.SetColumnHidden("sku_cd", !IsUsePlayAutoSku());
            
            dataGrid1.ItemsSource = m_dtTable;

            if (m_dtTable.Rows.Count > 0)
            {
                // Subtotal rows are added unless the form option "일자별주문현황_소계숨김" is true;
                // bool.Parse throws if the stored text is not a boolean.
                if (!bool.Parse(m_cfgForm.GetValue("일자별주문현황_소계숨김", false.ToString())))
                {
                    // 소계표시
                    string[] saSumCol = null;
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        // Sum columns: Weblink adds fish_qty and Goldentr in sale mode adds
                        // insp_qty; both are selected only under those same conditions.
                        saSumCol = new string[] { "box_qty", "pce_qty", "qty", "delivery_qty", "cancel_qty", "non_qty", "tot_amt", "remain_amt", "sup_amt", "vat" , "fish_qty" };
                    }
                    else if (GVar.ConfigDB.AddonGoldentr && m_BizMode == BizMode.SALE)
                    {
                        saSumCol = new string[] { "box_qty", "pce_qty", "qty", "delivery_qty", "cancel_qty", "non_qty", "tot_amt", "remain_amt", "sup_amt", "vat", "insp_qty" };
                    }
                    else
                    {
                        saSumCol = new string[] { "box_qty", "pce_qty", "qty", "delivery_qty", "cancel_qty", "non_qty", "tot_amt", "remain_amt", "sup_amt", "vat" };
                    }
                  
                    // Subtotals are grouped by order date, delivery date, customer name and order
                    // number; the label Str04549 and the orddate column are passed with them.
                    string[] saGroupKey = new string[] { "orddate", "deliverydate", "comp_name", "midx" };

                    // [계]를 직접 하드코딩하지 않아도 될 수 있도록 수정함
                    dataGrid1.AddSubTotalRowMutliIndicate(m_dtTable, saGroupKey, saSumCol, Properties.Resources.Str04549, "orddate");

                    if (checkbox1.IsChecked == true)
                    {
                        // The filter keeps only rows whose orddate text ends with "계]", so with
                        // checkbox1 checked only those rows remain visible.
                        dataGrid1.FilterString = "[orddate] Like '%계]'";
                    }
                    else
                    {
                        dataGrid1.FilterString = string.Empty;
                    }
                }

                FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC);
            }

            // When "일자별주문현황_조회시마지막줄이동" is true, the grid moves to the last row after loading.
            if (bool.Parse(m_cfgForm.GetValue("일자별주문현황_조회시마지막줄이동", false.ToString())))
            {
                dataGrid1.View.MoveLastRow();
            }

		}

		/// <summary>
		/// SQL 문자열 리터럴에 넣을 값의 특수문자를 이스케이프한다.
		/// </summary>
		private static string EscapeSqlText(string value)
		{
			// A null value becomes an empty string, so callers can pass text or
			// SelectedValue?.ToString() without checking for null first.
			if (value == null)
			{
				return string.Empty;
			}
			// Backslashes are doubled and single quotes are doubled, so the text stays inside its
			// quoted literal; for example O'Neil\ becomes O''Neil\\. % and _ are left as they are
			// and still act as LIKE wildcards.
			return value.Replace("\\", "\\\\").Replace("'", "''");
		}
	}
}

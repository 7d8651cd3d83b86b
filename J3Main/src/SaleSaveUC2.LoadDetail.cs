/*
 * Builds and runs the detail query for the slip screen, then fills in the resulting table before
 * binding it to dataGrid1. LoadDetail assembles one SELECT whose columns, joins, filters, grouping
 * and ordering depend on m_bizMode, the add-on flags in GVar.ConfigDB, the database user name and
 * form settings, and the result replaces m_dtTableDet. Follow-up queries then fill blank
 * placeholder columns by matching rows on midx, seq and pcode. These cover tax issue time,
 * supplier alias, serials, expiration dates, livestock numbers and animal trace data. Finally a
 * primary key and extra columns are added, refresh helpers run, and every row's pcode is collected
 * into m_iTmpPcode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.ComponentModel;
using System.Timers;
using System.Runtime;

using MjWpfForms;
using MjWpfControls;
using MjLib;
using MjLib.DB;
using J3Main;
using OpenNETCF.Desktop.Communication;
using DevExpress.Xpf.Grid;
using DevExpress.Mvvm.UI;
using DevExpress.Mvvm;
using Newtonsoft.Json;
using System.Net.Http;
using J3Main.DbObject;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using System.Windows.Threading;
using System.Printing;
using System.Security.Policy;
using System.Windows.Media.Effects;


namespace J3Main
{
	/// <summary>
	/// SaleSaveUC2.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class SaleSaveUC2 : MdiChildCommon, IComponentConnector, IStyleConnector
	{
		/// <summary>
		/// Loads detail rows either for one slip (_midx above zero) or for the selected customer
		/// over the date range. The default -1, and any value of zero or below, takes the range
		/// path. Returns false only when the main query yields no table; every step after that
		/// check assumes m_dtTableDet is non-null.
		/// </summary>
		private bool LoadDetail(int _midx = -1){
			StringBuilder strSql = new StringBuilder();
			strSql.Clear();
			// Master columns come first. m.midx itself is not listed, because d.midx carries the
			// same value through the inner join on midx.
			strSql.Append("select m.dealdate, m.dealseq, m.dealnum, m.receipt_yn, m.receipt_date, m.ocode, m.ccode, m.acnt_stat, m.remarks AS m_remarks");
			if (m_bizMode == BizMode.SALE)
			{
				// receipt_print_cnt is selected only for these two database users in sale mode, so
				// the column exists in the loaded table only in that case.
				if (GVar.Db.DbUser == "dbuser01" || GVar.Db.DbUser == "dbuser02")
					strSql.Append(", m.receipt_print_cnt");
			}
			// Detail columns shared by buy and sale tables; the d alias is whichever table
			// DET_TABLE_NAME names in the FROM clause below.
			strSql.Append(", d.midx,d.seq,d.slip_type,d.pcode,d.pname,d.pnorm,d.qty,d.price,d.sup_amt,d.vat,d.dc,d.tot_amt,d.tax_type,d.scode,d.charge_code"
					+ ", d.gcode,d.box_qty,d.pce_qty,d.cost_amt,d.remarks,d.input_type,d.savepoint,d.taxno,d.origin_midx,d.origin_seq,d.data_created"
					+ ", d.data_creator,d.data_updated,d.data_updater,d.bowl_qty,d.consignee_name,d.consignee_zipcode,d.consignee_addr_m,d.consignee_addr_d"
					+ ", d.consignee_telno,d.consignee_hpno,d.transport_msg,d.freight_term,d.tracking_number,d.percentprice,d.pricetype");
			if (m_bizMode == BizMode.SALE)
			{
				// Backflush and self-cost columns exist only in sale mode. Buy-mode rows get
				// cost_self solely from the constant further down.
				strSql.Append(", d.cost_amt_backf,d.cost_amt_backf_novat,d.cost_amt_backa,d.cost_amt_backa_novat,d.cost_self");
			}
			strSql.Append(",d.origin_slip_type");
			if (GVar.Db.DbUser == "dbuser03" || GVar.Db.DbUser == "dbuser04" || GVar.Db.DbUser == "dbuser05")
			{
				strSql.Append(", d.orderno");
			}
			if (GVar.ConfigDB.AddonBoxPrice)
			{
				strSql.Append(", d.box_price");
			}
			if (GVar.ConfigDB.AddonCp2201Yn)
			{
				strSql.Append(", d.charge_code_cp");
			}
			if (GVar.ConfigDB.AddonWms)
			{
				strSql.Append(", d.rcode");
				strSql.Append(", d.rccode");
			}
			if (GVar.ConfigDB.AddonGodo5 && GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
			{
				strSql.Append(", d.godo5_orderno_mast, d.godo5_orderno_det");
			}
			if (GVar.ConfigDB.AddonCafe24 && GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
			{
				strSql.Append(", d.cafe24_orderno_mast, d.cafe24_orderno_det");
			}
			if (GVar.ConfigDB.AddonWeblink)
			{
				strSql.Append(", d.fish_qty");
			}
			if (GVar.ConfigDB.AddonAllalor)
			{
				strSql.Append(", d.dc_bigo");
				strSql.Append(", d.out_sync_yn_allalor");
			}
			if (GVar.ConfigDB.AddonShopOrderManageYn)
			{
				strSql.Append(", d.shop_charge_code");
			}

			// Product master (p), per-office product (pd) and maker (k) values come through the
			// inner joins added after the column list.
			strSql.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty, p.tax_yn, k.name AS maker_name, p.stock_mng_yn");
			strSql.Append(", p.pce_bcode2, p.pce_bcode3, p.box_bcode2, p.box_bcode3");
			// Takes the detail's own unit when it is non-empty, otherwise the product's unit.
			// Example: d.unit_det '' and p.unit 'EA' give 'EA'. A NULL d.unit_det also falls to
			// p.unit, because NULL <> '' is not true in SQL.
			strSql.Append(", case when d.unit_det <> '' then d.unit_det ELSE p.unit END AS unit_det");
			if (GVar.ConfigDB.AddonRenlevik)
			{
				strSql.Append(", p.pce_bcode2, p.pce_bcode3");
			}
			
			strSql.Append(", p.remarks AS prod_remarks, p.prod_wt, pd.buyprice, pd.baseprice, p.color_code, p.color_name");
			strSql.Append(", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10");
			strSql.Append(", e.name AS charge_name");
			strSql.Append(", s.name AS sname");
			strSql.Append(", g.const_name");
			strSql.Append(", pd.saleprice");
			if (GVar.License.IsAcntDbLicensed)
				strSql.Append(", ac.name AS acntname");
			//입고위치
			if (GVar.ConfigDB.OptLoadplaceByStore)
				strSql.Append(", pl.loadplace");
			else strSql.Append(", pd.loadplace");
			// Constant placeholder columns make the table carry serialno and serial_qnt, so the
			// serial pass further down can assign them by name. Assigning a column that does not
			// exist in a DataRow throws.
			if (GVar.ConfigDB.AddonSerialManager)
				strSql.Append(", '' AS serialno, 0 AS serial_qnt");
			// Placeholder filled later by the expiration-date pass, which reads serial_m rows of
			// type 1.
			if (GVar.ConfigDB.AddonExpirationDate)
				strSql.Append(", '' AS expiration_date");
			// Placeholder filled later by the stock-raising pass with one stock number or a first
			// number plus a count.
			if (GVar.ConfigDB.AddonStockraising)
				strSql.Append(", '' AS stockno");
			if (GVar.ConfigDB.AddonAnimalTrace)
			{
				// Blank and zero placeholders for every animal-trace field, later overwritten from
				// GetAnimalTable, GetChickenTable and GetEggTable rows that match on slip_midx,
				// slip_seq and pcode.
				strSql.Append(", 0 AS total  , p.animal_type   ");
				strSql.Append(", '' AS refno     , '' as part_type ");
				strSql.Append(", '' as ymd     , '' as return_yn ");
				strSql.Append(", '' as corp_no ,'' as corp_nm  ");
				strSql.Append(",'' as corp_owner_nm,'' as corp_tel ");
				strSql.Append(", '' as corp_Addr, '' as place_nm ");
				strSql.Append(", '' as place_name, '' as type_name ");
				strSql.Append(", '' as type_nm, 0.0 as totWeight ");
				strSql.Append(", '' as lot_type, '' as lot_no ");
				strSql.Append(", '' as animal_no, '' as but_chery_no ");
				strSql.Append(", '' as part_cd, '' as part_nm ");
				strSql.Append(", 0.0 as weight, '' as grade_cd , '' as send_yn , '' as animal_type ");
				strSql.Append(", '' as slip_type, '' as slip_midx , '' as slip_seq");
				strSql.Append(", '' as a_midx, '' as a_seq ");
				strSql.Append(", '' as delng_chitno ");
				strSql.Append(", '' as bcnc_manageno ");
				strSql.Append(", 1 as rtngudse ");
				strSql.Append(", 1 as sn ");
				strSql.Append(", 1 as productse ");
				strSql.Append(", 0 as delng_boxqy ");
			}
			if (GVar.ConfigDB.AddonSaleOutResult && m_bizMode == BizMode.SALE)
			{
				// Depends on the LEFT JOIN to sale_out added below. A line with a matching
				// sale_out row shows '출고확정' and its creation time; other lines get '' and a NULL
				// date.
				strSql.Append(", CASE IFNULL(o.midx,'') WHEN '' THEN '' ELSE '출고확정' END AS saleoutresult");
				strSql.Append(", o.data_created AS saleoutresult_date");
			}
			if (GVar.ConfigDB.AddonCp2201Yn)
			{
				strSql.Append(", p.cp2201_lot");
				// e1 is a second employees join on d.charge_code_cp, added in the join section
				// under the same flag.
				strSql.Append(", e1.name AS charge_name_cp");
			}
			if (GVar.ConfigDB.AddonMarsaYn)
			{
				strSql.Append(", '등록' AS pallet");
			}
			if (GVar.ConfigDB.AddonWms)
			{
				// r and rc come from inner joins on the WMS rack tables, so lines whose rack or
				// rack case has no match are dropped.
				strSql.Append(", r.name AS rname");
				strSql.Append(", rc.name AS rcname");
			}

			
			//220927 출고단가 표시 스위치 생성
			if(m_bizMode == BizMode.SALE)
			{
				// The setting is read with GVar.IsDefaultCostSelfValue as its default.
				// Boolean.Parse accepts "True"/"False" in any case and throws on any other text.
				var personalCostSelfSetting = GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString());
				if (Boolean.Parse(personalCostSelfSetting))
				{
					strSql.Append(", d.cost_self AS cost_self");
				}
				else
				{
					// cost_self가 일단 들어가지는 않음
					strSql.Append(", 0 AS cost_self");
				}
			}
			else
			{
				// Buy mode always carries a zero cost_self, whatever the setting is.
				strSql.Append(", 0 AS cost_self");
			}



			strSql.Append(", d.origin_slip_type AS origin_slip_type");
			// Both columns start empty. cust_buy_name is filled by the product-supplier lookup and
			// issue_dttime by the tax-invoice lookup further down.
			strSql.Append(" ,'' AS cust_buy_name");	// 거래처명 추가
			strSql.Append(" ,'' AS issue_dttime");  // 전자 세금계산서 전송 시간 추가
			strSql.Append(" , p.set_yn");


			//의료기기 플래그 추가
			if (GVar.ConfigDB.AddonRenlevik)
			{
				// In buy mode the UDI values come straight from udi_stock joined by midx and seq,
				// and the supply codes are constants.
				if (m_bizMode == BizMode.BUY)
				{
					strSql.Append(", '매입' AS transfer_yn");
					strSql.Append(", us.udi, '0' AS suplyqty, '' AS mdeqsuply");                               // 매입: 전송, 판매: 피전송
					strSql.Append(", p.meddevItemSeq, p.seq AS mdeqseq, p.udiDiSeq");
					strSql.Append(", 1 AS suplyFlagCode, 1 AS suplyTypeCode");
					strSql.Append(", 'False' AS isdiffdvyfg");
					strSql.Append(", '' AS dvyfgplacebcnccode, '0' AS indvdlzsuplyqty");
					strSql.Append(", '' AS dvyfgPlaceBcncName");
					strSql.Append(", p.itemname, p.typename, p.brandname, p.permitno, p.meaclassno, p.grade, p.packquantity, p.rcpersalarycode");
					strSql.Append(", us.lotno, us.itemseq, us.manufym, us.timelimit");
					strSql.Append(", '' AS bcnccode");
					strSql.Append(", p.udi_di");
				}
				else
				{
					// In sale mode the values come from the sdu derived table. When a line has no
					// sdu row, suplyTypeCode becomes -1, and the pass after loading replaces that
					// with the customer's code.
					strSql.Append(", CAST(transfer_yn AS CHAR) AS transfer_yn");
					strSql.Append(", sdu.udi, '0' AS suplyqty, '' AS mdeqsuply");                               // 매입: 전송, 판매: 피전송
					strSql.Append(", p.meddevItemSeq, p.seq AS mdeqseq, p.udiDiSeq");
					strSql.Append(", IFNULL(sdu.suplyflagcode, 1) AS suplyFlagCode, IFNULL(sdu.suplytypecode, -1) AS suplyTypeCode");
					strSql.Append(", CASE WHEN sdu.isdiffdvyfg = '1' THEN 'true' WHEN sdu.isdiffdvyfg = '0' THEN 'false' ELSE 'false' END AS isdiffdvyfg");
					strSql.Append(", IFNULL(sdu.dvyfgplacebcnccode, '') AS dvyfgplacebcnccode, sdu.indvdlzsuplyqty");
					strSql.Append(", IFNULL(c.comp_name,'') AS dvyfgPlaceBcncName");
					strSql.Append(", p.itemname, p.typename, p.brandname, p.permitno, p.meaclassno, p.grade, p.packquantity, p.rcpersalarycode");
					strSql.Append(", us.lotno, us.itemseq, us.manufym, us.timelimit");
					// udi_count is the largest udi_seq minus one; for example, max_udi_seq 4 gives
					// 3. The transfer_yn MAX/MIN pair falls back to -1 and is compared after
					// loading to detect partly sent lines. These aggregates require the GROUP BY
					// added below.
					strSql.Append(", c.bcnccode, MAX(sdu.max_udi_seq) - 1 AS udi_count, IFNULL(MAX(sdu.max_transfer_yn), -1) AS transfer_yn_MAX, IFNULL(MIN(sdu.min_transfer_yn), -1) AS transfer_yn_MIN");
					strSql.Append(", p.udi_di");
				}
			}


			
			// Text copies of the date and slip number prefixed with an underscore; for example,
			// midx 123 becomes '_123'.
			strSql.Append(", CONCAT('_', m.dealdate) as dealdate_real");
			strSql.Append(", CONCAT('_', m.midx) as midx_real");
			

			if (GVar.ConfigDB.AddonExpriation)
			{
				strSql.Append(", d.expriation_date, p.expriation_yn, p.expriation_type, p.expriation_day");
				if (m_bizMode == BizMode.BUY)
				{
					strSql.Append(", d.expriation_midx");
				}
			}

			if (GVar.ConfigDB.AddonLotManage)
			{
				strSql.Append(", d.lot_code, p.mj_lot_yn");
				if (m_bizMode == BizMode.BUY)
				{
					strSql.Append(", d.mj_lot_midx");
				}
			}

			if (GVar.ConfigDB.AddonAnimalTrace)
			{
				strSql.Append(", d.animal_no");
				if (m_bizMode == BizMode.BUY)
				{
					strSql.Append(", d.animal_midx");
				}
			}

			// 우리몰 프로그램 추가사항

			if (GVar.ConfigDB.AddonBelnenor) // 우리몰 옵션
			{
				strSql.Append(", p.lot_yn");

				if (m_bizMode == BizMode.BUY)
				{
					strSql.Append(", d.lot_seq, d.lot_num, d.lot_num_real, d.lot_midx");
				}
			}

			// The three class-name columns stay blank; nothing in this method writes them.
			strSql.Append(",p.prod_cate_code, '' AS pclassnm1, '' AS pclassnm2, '' AS pclassnm3");

			//20210331 세금계산서 작성일자 보기 설정 추가
			if (m_bizMode == BizMode.SALE && m_cfgForm.GetValue("세금계산서작성일자조회", "False") == "True")
			{
				// Exactly the same condition adds the sale_tax_m join below, so the two checks
				// must change together or the stm alias will be unknown.
				strSql.Append(" ,stm.writedate");
			}

			// 병원 프로그램 추가사항
			if (GVar.ConfigDB.AddonBrinelix1937Yn)
			{
				strSql.Append(" , d.brinelix_print_type");
			}

			if (GVar.ConfigDB.AddonBoxManage2)
			{
				strSql.Append(" , p.boru_qty AS n_boru_qty, p.box_qty AS n_box_qty");
			}





			// 재고수량
			if (GVar.Db.DbUser.Equals("dbuser06") || GVar.Db.DbUser.Equals("dbuser07") || GVar.Db.DbUser.Equals("dbuser08"))
			{
				// Zero when the product has no row in the bb stock subquery. That subquery only
				// covers storehouses linked to office 1.
				strSql.Append(", IFNULL(bb.qty, 0) AS stock_qty");
			}
			




			// 전표 출력 숫자 표시
			strSql.Append(", d.office_copy_count");
			// Turns the copy count into a display mark: '0' gives '', '1' gives '○', and any other
			// value shows itself, so 3 shows '3'.
			strSql.Append(", CASE WHEN d.office_copy_count = '0' THEN '' WHEN d.office_copy_count = '1' THEN '○' ELSE d.office_copy_count END AS office_copy_count_display");



			// 전자송장 연동여부 체크
			if (GVar.Db.DbUser.Equals("dbuser05") || GVar.Db.DbUser.Equals("dbuser09"))
			{				
				if (m_bizMode == BizMode.SALE)
				{
					strSql.Append(" , d.receipt_yn AS receipt_d_yn");	// 전표별 전자송장 연동여부
				}
			}

			if (GVar.ConfigDB.AddonHanForYu && m_bizMode == BizMode.SALE)
			{
				strSql.Append(" , d.han_eventdc_name");
			}

			// 업체별 품목비고
			if (GVar.ConfigDB.AddonCustomerProductBigo)
				strSql.Append(", d.cust_product_bigo");


			// 입금관리 - 입금확인/입금대기 체크
			if (GVar.ConfigDB.AddonHanForYu && m_bizMode == BizMode.SALE && GVar.LoginUser.OfficeCode == 1)
			{
				strSql.Append(" , m.decide_state");
			}

			if (GVar.Db.DbUser.Equals("dbuser10") || GVar.Db.DbUser.Equals("dbuser11") || GVar.Db.DbUser.Equals("dbuser12"))
			{
				if (m_bizMode == BizMode.SALE)
				{
					strSql.Append(", d.cashreceipt");
				}
			}
			if (m_bUniqueYn)
			{
				// Example: ocode 2 with office name X gives "(2)X". Uses the offices join added
				// under the same flag.
				strSql.Append(", CONCAT('(', m.ocode, ')', of.comp_name) AS officename ");
			}

			if (GVar.IsBowlUse)
			{
				strSql.Append(", p.bowl_bcode1, p.bowl_bcode2, p.bowl_bcode3");
			}
			strSql.Append(", m.bizmoa_code");

			strSql.Append(", pc2.name AS product_category2_name, pc3.name AS product_category3_name");
			if (GVar.ConfigDB.AddonMelsavia)
			{
				strSql.Append(", p.package_code, ppt.name AS package_name, ppt.sortorder");
			}

			// The master and detail table names are fields, so the same text serves both buy and
			// sale slips. The inner joins that follow drop any detail line whose product,
			// per-office product row, employee, storehouse, constrt, maker or category has no
			// match.
			strSql.AppendFormat(" from {0} m", MST_TABLE_NAME);
			strSql.AppendFormat(" inner join {0} d on m.midx=d.midx", DET_TABLE_NAME);
			strSql.Append(" inner join product_m p on d.pcode=p.code");
			if (GVar.ConfigDB.AddonMarsaYn)
			{
				// The per-office product row is chosen in this order: the office combo when the
				// Marsa add-on is on, else m_iOcode for unique mode, else the login office. The
				// tax and supplier lookups below repeat this precedence.
				strSql.AppendFormat(" inner join product_d pd on (p.code=pd.pcode and pd.ocode={0})", (int)cmbOffice.SelectedValue);
			}
			else if (m_bUniqueYn)
			{
				strSql.AppendFormat(" inner join product_d pd on (p.code=pd.pcode and pd.ocode={0})", m_iOcode);
			}
			else
			{
				strSql.AppendFormat(" inner join product_d pd on (p.code=pd.pcode and pd.ocode={0})", GVar.LoginUser.OfficeCode);
			}
			strSql.Append(" inner join employees e on d.charge_code=e.code");
			strSql.Append(" inner join storehouses s on d.scode=s.code");
			strSql.Append(" inner join constrt g on d.gcode=g.code");
			strSql.Append(" inner join product_maker k on p.maker_code=k.code");
			strSql.Append(" inner join product_category2 pc2 on p.prod_cate_code2=pc2.code");
			strSql.Append(" inner join product_category3 pc3 on p.prod_cate_code3=pc3.code");
			if (GVar.ConfigDB.AddonCp2201Yn)
			{
				strSql.Append(" inner join employees e1 on d.charge_code_cp=e1.code");
			}
			if (GVar.License.IsAcntDbLicensed)
				strSql.AppendFormat(" inner join accounts ac on pd.{0}=ac.code", (m_bizMode == BizMode.BUY) ? "acnt_code_buy" : "acnt_code_sale");
			if (GVar.ConfigDB.AddonWms)
			{
				strSql.Append(" inner join wms_rack r on d.rcode = r.code");
				strSql.Append(" inner join wms_rack_case rc on d.rccode = rc.code");
			}
			if (m_bUniqueYn)
			{
				strSql.Append(" INNER JOIN offices AS of ON m.ocode = of.code ");
			}
			if (GVar.ConfigDB.AddonSaleOutResult && m_bizMode == BizMode.SALE)
			{
				strSql.Append(" LEFT JOIN sale_out AS o ON d.midx = o.midx AND d.seq = o.seq");
			}
			if (GVar.ConfigDB.AddonRenlevik)
			{
				if (m_bizMode == BizMode.BUY)
				{
					strSql.Append(" LEFT JOIN udi_stock us ON us.link_key_mast = d.midx AND us.link_key_det = d.seq");
				}
				else
				{
					// For each detail line (midx, seq), sdu keeps the sale_d_udi row whose udi_seq
					// equals that line's minimum. It adds the line's maximum udi_seq and the
					// maximum and minimum transfer_yn.
					strSql.Append(" LEFT JOIN (" +
						"   SELECT s1.*, s2.max_udi_seq, s2.max_transfer_yn, s2.min_transfer_yn" +
						"   FROM sale_d_udi s1" +
						"   INNER JOIN (" +
						"     SELECT midx, seq, MIN(udi_seq) AS min_udi_seq, MAX(udi_seq) AS max_udi_seq, MAX(transfer_yn) AS max_transfer_yn, MIN(transfer_yn) AS min_transfer_yn" +
						"     FROM sale_d_udi" +
						"     GROUP BY midx, seq" +
						"   ) s2 ON s1.midx = s2.midx AND s1.seq = s2.seq AND s1.udi_seq = s2.min_udi_seq" +
						" ) AS sdu ON sdu.midx = d.midx AND sdu.seq = d.seq ");
					// For each udi_stock midx, us keeps the row with the lowest itemseq. It is
					// linked through sdu.udi_midx, so it is NULL whenever sdu is.
					strSql.Append(" LEFT JOIN (" +
						"    SELECT u1.*" +
						"    FROM udi_stock u1" +
						"    INNER JOIN(" +
						"      SELECT midx, MIN(itemseq) AS min_itemseq" +
						"      FROM udi_stock" +
						"      GROUP BY midx" +
						"    ) u2 ON u1.midx = u2.midx AND u1.itemseq = u2.min_itemseq" +
						"  ) AS us ON us.midx = sdu.udi_midx ");
					// The bcnccode != '' condition keeps a blank delivery-place code from matching
					// customers that have no code.
					strSql.Append(" LEFT JOIN customers c ON sdu.dvyfgplacebcnccode = c.bcnccode AND c.bcnccode != ''");
				}
			}

			//20210331 세금계산서 작성일자 보기 설정 추가
			if (m_bizMode == BizMode.SALE && m_cfgForm.GetValue("세금계산서작성일자조회", "False") == "True")
			{
				strSql.Append(" LEFT JOIN sale_tax_m AS stm ON d.taxno = stm.midx");
			}

			// 재고수량
			if (GVar.Db.DbUser.Equals("dbuser06") || GVar.Db.DbUser.Equals("dbuser07") || GVar.Db.DbUser.Equals("dbuser08"))
			{
				// Current stock restricted to storehouses mapped to office 1 and joined by product
				// code only, feeding stock_qty.
				strSql.Append(" LEFT JOIN ");
				strSql.Append(" (");
				strSql.Append(" SELECT sc.pcode, sc.qty, sc.ocode, sc.scode");
				strSql.Append(" FROM stock_current AS sc");
				strSql.Append(" INNER JOIN office_x_storehouse AS oxs ON sc.ocode = oxs.ocode AND sc.scode = oxs.scode");
				strSql.Append(" WHERE");
				strSql.Append(" oxs.ocode = 1");
				strSql.Append(" ) AS bb ON bb.pcode = p.code");
			}

			//입고위치
			if (GVar.ConfigDB.OptLoadplaceByStore)
				strSql.Append(string.Format(" LEFT JOIN product_loadplace AS pl ON (d.scode = pl.scode AND d.pcode = pl.pcode AND {0} = pl.ocode)", GVar.LoginUser.OfficeCode));
			if (GVar.ConfigDB.AddonMelsavia)
				strSql.Append(" INNER JOIN product_package_type AS ppt ON p.package_code = ppt.code");

			if (_midx > 0)
			{
				// A single-slip load ignores the date range and the customer filter.
				strSql.AppendFormat(" WHERE m.midx = {0}", _midx);
			}
			else
			{
				// Only on the first load, and only when DealYearMonth is exactly 10 characters, is
				// one date matched. Every other range load uses GetDateText1 through GetDateText2.
				if (m_isFirstQuery && m_initParm.DealYearMonth.Length == 10)
				{
					strSql.AppendFormat(" WHERE m.dealdate = '{0}'", m_initParm.DealYearMonth);
				}
				else
				{
					strSql.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", GetDateText1(), GetDateText2());
				}

				// Customer filter for the range path only.
				strSql.AppendFormat(" AND m.ccode = {0}", fbCustomer.GetCodeToInt());
			}
			//거래처 추가
			if (GVar.ConfigDB.AddonMarsaYn)
			{
				// Appended with AND after either WHERE branch, so it also narrows single-slip
				// loads.
				strSql.AppendFormat(" AND m.ocode = {0}", (int)cmbOffice.SelectedValue);
			}
			else
			{
				// The login-office filter applies only when office sharing is off, a customer row
				// is loaded, and its custshare flag is false.
				if (!GVar.ConfigDB.OptCustomerOfficeShare && m_dtRowCust != null && !(bool)m_dtRowCust["custshare"]) strSql.AppendFormat(" AND m.ocode = {0}", GVar.LoginUser.OfficeCode);
			}

			if (GVar.ConfigDB.AddonRenlevik)
			{
				// Collapses the UDI joins to one row per detail line, which the MAX/MIN aggregates
				// in the sale select need. The extra listed columns are the non-aggregated UDI and
				// product fields.
				strSql.Append(" GROUP BY d.midx, d.seq");
				if (m_bizMode == BizMode.BUY)
				{
					strSql.Append(", us.udi, p.meddevItemSeq, p.seq, p.udiDiSeq");
					strSql.Append(", us.lotno, us.itemseq, us.manufym, us.timelimit, p.udi_di");
				}
				else
				{
					strSql.Append(", transfer_yn, sdu.udi");
					strSql.Append(", sdu.suplyflagcode, sdu.suplytypecode");
					strSql.Append(", CASE WHEN sdu.isdiffdvyfg = '1' THEN 'true' WHEN sdu.isdiffdvyfg = '0' THEN 'false' ELSE 'false' END");
					strSql.Append(", sdu.dvyfgplacebcnccode, sdu.indvdlzsuplyqty, c.comp_name");
					strSql.Append(", us.lotno, us.itemseq, us.manufym, us.timelimit");
				}
			}
			// Creation-order sorting overrides the combo. Otherwise rows group by date and slip,
			// then by the cmbSort choice.
			if (chkSortByDatacreated.IsChecked == true)
			{
				strSql.Append(" order by d.data_created, d.midx, d.seq");
			}
			else
			{
				strSql.Append(" order by m.dealdate, m.midx");
				// Index 0 and any index without a case fall to seq order alone. Indexes 1 to 5
				// sort by name and spec, spec, code1, code2 or product remarks, each ending in
				// seq.
				switch (cmbSort.SelectedIndex)
				{
					case 1:
						strSql.Append(", d.pname, d.pnorm, d.seq");
						break;
					case 2:
						strSql.Append(", d.pnorm, d.seq");
						break;
					case 3:
						strSql.Append(", p.code1, d.seq");
						break;
					case 4:
						strSql.Append(", p.code2, d.seq");
						break;
					case 5:
						strSql.Append(", p.remarks, d.seq");
						break;
					case 6:
						if (GVar.ConfigDB.AddonMelsavia)
						{
							strSql.Append(", ppt.sortorder, d.seq");
						}
						else
						{
							// Without the Melsavia option, index 6 sorts by seq_line in descending
							// order. Index 7 always uses ppt, which is joined only when Melsavia
							// is on.
							strSql.Append(", d.seq_line DESC, d.seq");
						}
						break;
					case 7:
						strSql.Append(", ppt.sortorder, d.seq");
						break;
					default:
						strSql.Append(", d.seq");
						break;
				}
			}

			string strCmd = strSql.ToString();
			// The previous table is disposed before being replaced.
			if (m_dtTableDet != null) m_dtTableDet.Dispose();
			m_dtTableDet = GVar.Db.GetDataTable(strCmd, true, false);
			// Cleared even when the query fails, so every later load uses the date range.
			m_isFirstQuery = false;
			if (m_dtTableDet == null)
			{
				return false;
			}
			//출고단위 MAX - 1 ~  MIN 두개가 다르면 부분전송으로 업데이트

			if (GVar.ConfigDB.AddonRenlevik && (m_bizMode == BizMode.SALE))
			{
				// A customer row's suplyTypeCode replaces the -1 fallback. A line whose
				// transfer_yn maximum and minimum differ is relabelled '부분전송'; for example, MAX
				// '1' and MIN '0'. Each row is then passed to RefreshRowRenlevikSuply.
				for (int i = 0; i < m_dtTableDet.Rows.Count; i++)
				{
					if (m_dtRowCust != null && m_dtTableDet.Rows[i]["suplyTypeCode"].ToString() == "-1")
					{
						m_dtTableDet.Rows[i]["suplyTypeCode"] = m_dtRowCust["suplyTypeCode"];
					}
					if (m_dtTableDet.Rows[i]["transfer_yn_MAX"].ToString() != m_dtTableDet.Rows[i]["transfer_yn_MIN"].ToString())
					{
						m_dtTableDet.Rows[i]["transfer_yn"] = "부분전송";
					}
					RefreshRowRenlevikSuply(m_dtTableDet.Rows[i]);
				}

				// AcceptChanges marks these adjustments as unchanged rows, so they do not appear
				// as pending edits.
				m_dtTableDet.AcceptChanges();
			}

			//전자세금계산서 전송 내역 가져오기
			//데이터 테이블에( 세금계산서 전송 시간 ) 전송시간 넣어줌 
			if (m_bizMode == BizMode.SALE)
			{
				//전표번호가 0번이상에 행들
				var tempRowsSale = m_dtTableDet.AsEnumerable().Where(row => row.Field<object>("taxno") != null && !row.Field<object>("taxno").Equals(DBNull.Value)).ToList();
				// The lookup runs only when at least one row has a non-null taxno.
				if (tempRowsSale.Count > 0)
				{
					string midxStrSale = string.Empty;

					string querySaleTax = string.Empty;
					querySaleTax = "SELECT m.midx ,m.issue_dttime FROM sale_tax_m as m";
					querySaleTax += " where ";
					midxStrSale += "(";
					// Builds the IN list from the taxno values; for example, 10 and 12 give "(10,
					// 12)". Repeated numbers are harmless inside IN.
					for (int i = 0; i < tempRowsSale.Count; i++)
					{
						if (tempRowsSale[i].Field<int?>("taxno") != null)
						{
							midxStrSale += tempRowsSale[i].Field<int>("taxno").ToString();
							if (i < tempRowsSale.Count - 1)
							{
								midxStrSale += ", ";
							}
						}
					}
					midxStrSale += ")";

					querySaleTax += string.Format(" m.midx IN {0}", midxStrSale);

					// Office filter with the same precedence as the product_d join. In the last
					// branch it is added only when customer office sharing is off.
					if (GVar.ConfigDB.AddonMarsaYn)
					{
						querySaleTax += string.Format(" AND m.ocode = {0}", (int)cmbOffice.SelectedValue);
					}
					else if (m_bUniqueYn)
					{
						querySaleTax += string.Format(" AND m.ocode = {0}", m_iOcode);
					}
					else
					{
						if (!GVar.ConfigDB.OptCustomerOfficeShare) querySaleTax += string.Format(" AND m.ocode = {0}", GVar.LoginUser.OfficeCode);
					}
					//세금계산서 전표번호와 전자세금계산서 전표번호가 같으면 shhet 화면에 전송 날짜값 대입
					DataTable taxTable = GVar.Db.GetDataTable(querySaleTax);
					if (taxTable != null)
					{
						for (int i = 0; i < m_dtTableDet.Rows.Count; i++)
						{
							// For each row with a taxno, the first sale_tax_m row with that midx
							// supplies issue_dttime as text. Rows without a match keep ''.
							if (m_dtTableDet.Rows[i]["taxno"] != DBNull.Value)
							{
								int taxnoTemp = Convert.ToInt32(m_dtTableDet.Rows[i]["taxno"]);
								var tempRows = taxTable.Select(string.Format("midx = {0}", taxnoTemp)).ToList();
								if (tempRows != null && tempRows.Count > 0)
								{
									m_dtTableDet.Rows[i]["issue_dttime"] = tempRows[0]["issue_dttime"].ToString();
								}
							}
						}
						m_dtTableDet.AcceptChanges();
					}
				}

			}


			

			var productcode = new List<int>();
			for (int i = 0; i < m_dtTableDet.Rows.Count; i++)
			{
				// List.Find returns 0 when no element matches, so a pcode is added only the first
				// time it appears.
				if (productcode.Find(t => t == GMod.ConvertToInt(m_dtTableDet.Rows[i]["pcode"])) == 0)
				{
					productcode.Add(GMod.ConvertToInt(m_dtTableDet.Rows[i]["pcode"]));
				}
			}


			//화면상 품목값-업체품목명 칼럼 추가
			// product_d에 거래처명(생산자) 가져옴
			if (productcode.Count > 0)
			{
				string whereCondition = "";
				string queryProductCust = "";
				// The alias comes from the customer linked through product_d.cust_buy_code_d. Only
				// comp_alias is copied, and it is '' when that customer or alias is missing.
				queryProductCust = "SELECT p.code, IFNULL(c.comp_name, cc.comp_name) AS comp_name, IFNULL(cc.comp_alias, '') AS comp_alias";
				queryProductCust += " FROM product_m AS p";
				queryProductCust += " INNER JOIN product_d AS pd ON p.code = pd.pcode";
				queryProductCust += " LEFT JOIN customers AS c ON c.code = p.cust_buy_code";
				queryProductCust += " LEFT JOIN customers AS cc ON pd.cust_buy_code_d = cc.code";
				queryProductCust += " WHERE";
				whereCondition += "(";
				for (int i = 0; i < productcode.Count; i++)
				{
					whereCondition += productcode[i].ToString();
					if (i < productcode.Count - 1)
					{
						whereCondition += ", ";
					}
				}
				whereCondition += ")";

				queryProductCust += string.Format(" p.code IN {0}", whereCondition);

				if (GVar.ConfigDB.AddonMarsaYn)
				{
					// Same office precedence as the main product_d join, so the alias comes from
					// the per-office row the grid shows.
					queryProductCust += string.Format(" AND pd.ocode = {0}", (int)cmbOffice.SelectedValue);
				}
				else if (m_bUniqueYn)
				{
					queryProductCust += string.Format(" AND pd.ocode = {0}", m_iOcode);
				}
				else
				{
					queryProductCust += string.Format(" AND pd.ocode = {0}", GVar.LoginUser.OfficeCode);
				}

				DataTable productCustTable = GVar.Db.GetDataTable(queryProductCust);
				if (productCustTable != null)
				{
					for (int i = 0; i < m_dtTableDet.Rows.Count; i++)
					{
						// Each row takes the first supplier row for its pcode. Products absent
						// from the result keep the empty cust_buy_name.
						int pcodeTemp = Convert.ToInt32(m_dtTableDet.Rows[i]["pcode"]);
						var tempRows = productCustTable.Select(string.Format("code = {0}", pcodeTemp)).ToList();
						if (tempRows != null && tempRows.Count > 0)
						{
							//from product_d    거래처명(생산자)
							m_dtTableDet.Rows[i]["cust_buy_name"] = tempRows[0]["comp_alias"].ToString();
						}
					}
					m_dtTableDet.AcceptChanges();
				}
			}


			//시리얼넘버 
			if (GVar.ConfigDB.AddonSerialManager && m_dtTableDet.Rows.Count > 0)
			{
				// The IN list takes midx from every row, so a slip with several lines repeats its
				// number.
				string _strMdix = "(";
				for (int i = 0; i < m_dtTableDet.Rows.Count; i++)
				{
					_strMdix += m_dtTableDet.Rows[i]["midx"].ToString();
					if (i < m_dtTableDet.Rows.Count - 1) _strMdix += ", ";
				}
				_strMdix += ")";

				string _strSql = "";
				// Links serial rows to slip lines by midx and seq, for slip types 2 and 15 in buy
				// mode or 12 and 5 in sale mode, and keeps only serial_m type 0. max_seq is the
				// highest serial_d.seq within the same serial_d midx.
				_strSql = "SELECT s.serialno, s.pcode, sd.slip_seq, sd.slip_midx, d.max_seq FROM serial_m AS s";
				_strSql += " INNER JOIN serial_d AS sd ON s.midx = sd.midx";

				if (m_bizMode == BizMode.BUY) _strSql += " INNER JOIN buy_d AS sd2 ON sd.slip_midx = sd2.midx ";
				else _strSql += " INNER JOIN sale_d AS sd2 ON sd.slip_midx = sd2.midx ";

				_strSql += " INNER JOIN(";
				_strSql += " SELECT d.midx, MAX(d.seq) AS max_seq";
				_strSql += " FROM serial_d AS d";
				_strSql += " GROUP BY d.midx) AS d ON d.midx = sd.midx";

				_strSql += " WHERE";
				_strSql += " sd.slip_midx = sd2.midx AND";
				_strSql += " sd.slip_seq = sd2.seq AND";
				if (m_bizMode == BizMode.BUY) _strSql += " (sd.slip_type = 2 or sd.slip_type = 15)";
				else _strSql += " (sd.slip_type = 12 or sd.slip_type = 5)";
				_strSql += string.Format(" AND sd.slip_midx in {0}", _strMdix);
				_strSql += " AND s.type = 0";

				DataTable dtSerial = GVar.Db.GetDataTable(_strSql);
				if (dtSerial != null)
				{
					for (int i = 0; i < m_dtTableDet.Rows.Count; i++)
					{
						List<string> _listSerialno = new List<string>();
						int _rowMidx = Convert.ToInt32(m_dtTableDet.Rows[i]["midx"]);
						int _seq = Convert.ToInt32(m_dtTableDet.Rows[i]["seq"]);
						int _pcode = Convert.ToInt32(m_dtTableDet.Rows[i]["pcode"]);

						var drs = dtSerial.Select(string.Format("slip_midx = {0} and slip_seq = {1} and pcode = {2}", _rowMidx, _seq, _pcode)).ToList();
						var drs2 = dtSerial.Select(string.Format("slip_midx = {0} and slip_seq = {1} and pcode = {2} and max_seq > 1", _rowMidx, _seq, _pcode)).ToList();

						if (drs.Count > 0)
						{
							foreach (var dr in drs)
							{
								// Collects distinct, non-empty serial numbers. Find returns null
								// when no entry matches, which IsNullOrEmpty treats as not yet
								// listed.
								if (string.IsNullOrEmpty(_listSerialno.Find(t => t.Equals(dr["serialno"]))) && !string.IsNullOrEmpty(dr["serialno"].ToString()))
								{
									_listSerialno.Add(dr["serialno"].ToString());
								}
							}

							// One serial is shown as it is. Several show the first plus the count
							// of the rest; for example, A, B and C give "A 외 2 건".
							if (_listSerialno.Count == 1)
							{
								m_dtTableDet.Rows[i]["serialno"] = _listSerialno[0];
							}
							else if(_listSerialno.Count > 1)
							{
								string _serialNo = "";
								_serialNo = string.Format("{0} 외 {1} 건", _listSerialno[0], _listSerialno.Count -1);
								m_dtTableDet.Rows[i]["serialno"] = _serialNo;
							}
							// Set whenever any serial row matched the line. It counts the matched
							// rows whose max_seq is above 1.
							m_dtTableDet.Rows[i]["serial_qnt"] = drs2.Count;
						}
					}
					m_dtTableDet.AcceptChanges();
				}
			}


			//유통기한
			if (GVar.ConfigDB.AddonExpirationDate && m_dtTableDet.Rows.Count > 0)
			{
				string _strMdix = "(";
				for (int i = 0; i < m_dtTableDet.Rows.Count; i++)
				{
					_strMdix += m_dtTableDet.Rows[i]["midx"].ToString();
					if (i < m_dtTableDet.Rows.Count - 1) _strMdix += ", ";
				}
				_strMdix += ")";

				string _strSql = "";
				// Expiration dates are kept in serial_m as type 1, aliased here. Buy mode uses
				// slip type 2 with out_yn 0, sale mode slip type 12 with out_yn 1.
				_strSql = "SELECT s.serialno as expiration_date, s.pcode, sd.slip_seq, sd.slip_midx FROM serial_m AS s";
				_strSql += " INNER JOIN serial_d AS sd ON s.midx = sd.midx";

				if (m_bizMode == BizMode.BUY) _strSql += " INNER JOIN buy_d AS sd2 ON sd.slip_midx = sd2.midx ";
				else _strSql += " INNER JOIN sale_d AS sd2 ON sd.slip_midx = sd2.midx ";

				_strSql += " WHERE";
				_strSql += " sd.slip_midx = sd2.midx AND";
				_strSql += " sd.slip_seq = sd2.seq AND";
				if (m_bizMode == BizMode.BUY)
				{
					_strSql += " sd.slip_type = 2 AND";
					_strSql += string.Format(" s.out_yn = {0}", (int)0);
				}
				else
				{
					_strSql += " sd.slip_type = 12 AND";
					_strSql += string.Format(" s.out_yn = {0}", (int)1);
				}
				_strSql += string.Format(" AND sd.slip_midx in {0}", _strMdix);
				_strSql += " AND s.type = 1";

				DataTable dtSerial = GVar.Db.GetDataTable(_strSql);
				if (dtSerial != null)
				{
					for (int i = 0; i < m_dtTableDet.Rows.Count; i++)
					{
						List<string> _listExpirationDate = new List<string>();
						int _rowMidx = Convert.ToInt32(m_dtTableDet.Rows[i]["midx"]);
						int _seq = Convert.ToInt32(m_dtTableDet.Rows[i]["seq"]);
						int _pcode = Convert.ToInt32(m_dtTableDet.Rows[i]["pcode"]);

						var drs = dtSerial.Select(string.Format("slip_midx = {0} and slip_seq = {1} and pcode = {2}", _rowMidx, _seq, _pcode)).ToList();

						if (drs.Count > 0)
						{
							foreach (var dr in drs)
							{
								if (string.IsNullOrEmpty(_listExpirationDate.Find(t => t.Equals(dr["expiration_date"]))) && !string.IsNullOrEmpty(dr["expiration_date"].ToString()))
								{
									_listExpirationDate.Add(dr["expiration_date"].ToString());
								}
							}

							// A single date is shown as it is. Several distinct dates show the
							// first plus a number taken from drs.Count, which counts every matched
							// row.
							if (_listExpirationDate.Count == 1)
							{
								m_dtTableDet.Rows[i]["expiration_date"] = _listExpirationDate[0];
							}
							else if(_listExpirationDate.Count > 1)
							{
								string _expirationDate = "";
								_expirationDate = string.Format("{0} 외 {1} 건", _listExpirationDate[0], drs.Count - 1);
								m_dtTableDet.Rows[i]["expiration_date"] = _expirationDate;
							}
						}
					}
					m_dtTableDet.AcceptChanges();
				}
			}

			//축산품 이력
			if (GVar.ConfigDB.AddonStockraising && m_dtTableDet.Rows.Count > 0)
			{
				string _strMdix = "(";
				for (int i = 0; i < m_dtTableDet.Rows.Count; i++)
				{
					_strMdix += m_dtTableDet.Rows[i]["midx"].ToString();
					if (i < m_dtTableDet.Rows.Count - 1) _strMdix += ", ";
				}
				_strMdix += ")";

				string _strSql = "";
				_strSql = "SELECT sd.slip_midx, sd.slip_seq, s.pcode, sd.slip_type, s.stockno";
				_strSql += " FROM stock_raising_m AS s";
				_strSql += " INNER JOIN stock_raising_d as sd on s.midx = sd.midx";
				_strSql += " WHERE";
				_strSql += string.Format(" sd.slip_midx in {0}", _strMdix);
				// slip_type is compared against the integer value of the current BizMode.
				if (m_bizMode == BizMode.BUY) _strSql += string.Format(" AND sd.slip_type = {0}", (int)BizMode.BUY);
				else _strSql += string.Format(" AND sd.slip_type = {0}", (int)BizMode.SALE);

				DataTable dtStockRasing = GVar.Db.GetDataTable(_strSql);
				if (dtStockRasing != null)
				{
					for (int i = 0; i < m_dtTableDet.Rows.Count; i++)
					{
						List<string> _listStockno = new List<string>();
						int _rowMidx = Convert.ToInt32(m_dtTableDet.Rows[i]["midx"]);
						int _seq = Convert.ToInt32(m_dtTableDet.Rows[i]["seq"]);
						int _pcode = Convert.ToInt32(m_dtTableDet.Rows[i]["pcode"]);

						var drs = dtStockRasing.Select(string.Format("slip_midx = {0} and slip_seq = {1} and pcode = {2}", _rowMidx, _seq, _pcode)).ToList();

						if (drs.Count > 0)
						{
							foreach (var dr in drs)
							{
								if (string.IsNullOrEmpty(_listStockno.Find(t => t.Equals(dr["stockno"]))) && !string.IsNullOrEmpty(dr["stockno"].ToString()))
								{
									_listStockno.Add(dr["stockno"].ToString());
								}
							}
							// Several distinct stock numbers show the first plus the count of the
							// others; for example, S1 and S2 give "S1 외 1". A single number is
							// shown as it is.
							if (_listStockno.Count > 1)
							{
								m_dtTableDet.Rows[i]["stockno"] = $"{_listStockno[0]} 외 {_listStockno.Count - 1}";
							}
							else if (_listStockno.Count == 1)
							{
								m_dtTableDet.Rows[i]["stockno"] = _listStockno[0];
							}
						}
					}
					m_dtTableDet.AcceptChanges();
				}
			}

			//축산물정보
			if (GVar.ConfigDB.AddonAnimalTrace && m_dtTableDet.Rows.Count > 0)
			{
				// When GetAnimalTable returns null, this first animal-data pass is skipped.
				var tempdt = GetAnimalTable(m_dtTableDet, 0, 0, "N");

				if (tempdt != null)
				{
					for (int i = 0; i < m_dtTableDet.Rows.Count; i++)
					{
						List<string> _listStockno = new List<string>();
						int _rowMidx = Convert.ToInt32(m_dtTableDet.Rows[i]["midx"]);
						int _seq = Convert.ToInt32(m_dtTableDet.Rows[i]["seq"]);
						int _pcode = Convert.ToInt32(m_dtTableDet.Rows[i]["pcode"]);

						var drs = tempdt.Select(string.Format("slip_midx = {0} and slip_seq = {1} and pcode = {2}", _rowMidx, _seq, _pcode)).ToList();

						if (drs.Count > 0)
						{
							foreach (var dr in drs)
							{
								// Each new animal number appends 28 values in a fixed order, and
								// the block below reads indexes 0 to 27. That means only the first
								// distinct animal's data reaches the row, and the Add order and
								// read order must stay aligned.
								if (string.IsNullOrEmpty(_listStockno.Find(t => t.Equals(dr["animal_no"]))) && !string.IsNullOrEmpty(dr["animal_no"].ToString()))
								{
									_listStockno.Add(dr["animal_no"].ToString());
									_listStockno.Add(dr["lot_type"].ToString());
									_listStockno.Add(dr["but_chery_no"].ToString());
									_listStockno.Add(dr["part_cd"].ToString());
									_listStockno.Add(dr["part_nm"].ToString());
									_listStockno.Add(dr["grade_cd"].ToString());
									_listStockno.Add(dr["send_yn"].ToString());
									_listStockno.Add(dr["refno"].ToString());
									_listStockno.Add(dr["part_type"].ToString());
									_listStockno.Add(dr["ymd"].ToString());
									_listStockno.Add(dr["return_yn"].ToString());
									_listStockno.Add(dr["corp_no"].ToString());
									_listStockno.Add(dr["corp_nm"].ToString());
									_listStockno.Add(dr["corp_owner_nm"].ToString());
									_listStockno.Add(dr["corp_tel"].ToString());
									_listStockno.Add(dr["corp_Addr"].ToString());
									_listStockno.Add(dr["place_nm"].ToString());
									_listStockno.Add(dr["place_name"].ToString());
									_listStockno.Add(dr["type_nm"].ToString());
									_listStockno.Add(dr["type_name"].ToString());
									_listStockno.Add(dr["totWeight"].ToString());
									_listStockno.Add(dr["weight"].ToString());
									_listStockno.Add(dr["animal_type"].ToString());
									_listStockno.Add(dr["slip_midx"].ToString());
									_listStockno.Add(dr["slip_seq"].ToString());
									_listStockno.Add(dr["a_midx"].ToString());
									_listStockno.Add(dr["a_seq"].ToString());
									_listStockno.Add(dr["pcode"].ToString());
								}
							}
							// A count above 1 means at least one animal matched, since every match
							// adds 28 entries.
							if (_listStockno.Count > 1)
							{
								m_dtTableDet.Rows[i]["animal_no"] = _listStockno[0];
								m_dtTableDet.Rows[i]["lot_type"] = _listStockno[1];
								m_dtTableDet.Rows[i]["but_chery_no"] = _listStockno[2];
								m_dtTableDet.Rows[i]["part_cd"] = _listStockno[3];
								m_dtTableDet.Rows[i]["part_nm"] = _listStockno[4];
								m_dtTableDet.Rows[i]["grade_cd"] = _listStockno[5];
								m_dtTableDet.Rows[i]["send_yn"] = _listStockno[6];
								m_dtTableDet.Rows[i]["refno"] = _listStockno[7];
								m_dtTableDet.Rows[i]["part_type"] = _listStockno[8];
								m_dtTableDet.Rows[i]["ymd"] = _listStockno[9];
								m_dtTableDet.Rows[i]["return_yn"] = _listStockno[10];
								m_dtTableDet.Rows[i]["corp_no"] = _listStockno[11];
								m_dtTableDet.Rows[i]["corp_nm"] = _listStockno[12];
								m_dtTableDet.Rows[i]["corp_owner_nm"] = _listStockno[13];
								m_dtTableDet.Rows[i]["corp_tel"] = _listStockno[14];
								m_dtTableDet.Rows[i]["corp_Addr"] = _listStockno[15];
								m_dtTableDet.Rows[i]["place_nm"] = _listStockno[16];
								m_dtTableDet.Rows[i]["place_name"] = _listStockno[17];
								m_dtTableDet.Rows[i]["type_nm"] = _listStockno[18];
								m_dtTableDet.Rows[i]["type_name"] = _listStockno[19];
								m_dtTableDet.Rows[i]["totWeight"] = _listStockno[20];
								m_dtTableDet.Rows[i]["weight"] = _listStockno[21];
								m_dtTableDet.Rows[i]["animal_type"] = _listStockno[22];
								m_dtTableDet.Rows[i]["slip_midx"] = _listStockno[23];
								m_dtTableDet.Rows[i]["slip_seq"] = _listStockno[24];
								m_dtTableDet.Rows[i]["a_midx"] = _listStockno[25];
								m_dtTableDet.Rows[i]["a_seq"] = _listStockno[26];
								m_dtTableDet.Rows[i]["pcode"] = _listStockno[27];
							}
							//20200211 수정판매항목열 보일수 있게 정보표시 수정
							if (m_dtTableDet.Rows[i]["animal_type"].ToString() == "1") // 우육 경우
							{
								string _code = m_dtTableDet.Rows[i]["animal_type"].ToString();
								cmbInplace_nm.ItemsSource = null;
								//축종에 따른 판매경우  구매경우 설정
								cmbInplace_nm.ItemsSource = AnimalTraceBuyTable.GetComboboxData("place_nm", 0, 0, _code);
								cmblot_type.ItemsSource = null;
								cmblot_type.ItemsSource = AnimalTraceBuyTable.GetComboboxData("lot_type", 0, 0, _code);

								this.dataGrid1.SetColumnHidden("part_type", true);
								this.dataGrid1.SetColumnHidden("type_nm", true);
								this.dataGrid1.SetColumnHidden("grade_cd", true);

							}
							else if (m_dtTableDet.Rows[i]["animal_type"].ToString() == "2") // 돈육 경우
							{
								string _code = m_dtTableDet.Rows[i]["animal_type"].ToString();
								cmbInplace_nm.ItemsSource = null;
								//축종에 따른 판매경우  구매경우 설정
								cmbInplace_nm.ItemsSource = AnimalTraceBuyTable.GetComboboxData("place_nm", 0, 0, _code);
								cmblot_type.ItemsSource = null;
								cmblot_type.ItemsSource = AnimalTraceBuyTable.GetComboboxData("lot_type", 0, 0, _code);

								this.dataGrid1.SetColumnHidden("part_type", false);
								this.dataGrid1.SetColumnHidden("grade_cd", false);
								//구매는 원산지명 보이고 판매는 원산지명 숨기게 설정
								if (m_bizMode == BizMode.BUY)
								{
									this.dataGrid1.SetColumnHidden("type_nm", false);
								}
								else
								{
									this.dataGrid1.SetColumnHidden("type_nm", true);
								}
							}
						}
					}

					m_dtTableDet.AcceptChanges();
				}

				// Chicken pass with the same matching. It copies only animal_no and the four link
				// fields from the first distinct animal number.
				var tempdtChiken = GetChickenTable(m_dtTableDet, 0, 0);
				for (int i = 0; i < m_dtTableDet.Rows.Count; i++)
				{
					List<string> _listStockno = new List<string>();
					int _rowMidx = Convert.ToInt32(m_dtTableDet.Rows[i]["midx"]);
					int _seq = Convert.ToInt32(m_dtTableDet.Rows[i]["seq"]);
					int _pcode = Convert.ToInt32(m_dtTableDet.Rows[i]["pcode"]);

					var drs = tempdtChiken.Select(string.Format("slip_midx = {0} and slip_seq = {1} and pcode = {2}", _rowMidx, _seq, _pcode)).ToList();

					if (drs.Count > 0)
					{
						foreach (var dr in drs)
						{
							if (string.IsNullOrEmpty(_listStockno.Find(t => t.Equals(dr["animal_no"]))) && !string.IsNullOrEmpty(dr["animal_no"].ToString()))
							{
								_listStockno.Add(dr["animal_no"].ToString());
								_listStockno.Add(dr["slip_midx"].ToString());
								_listStockno.Add(dr["slip_seq"].ToString());
								_listStockno.Add(dr["a_midx"].ToString());
								_listStockno.Add(dr["a_seq"].ToString());
							}
						}
						if (_listStockno.Count > 1)
						{
							m_dtTableDet.Rows[i]["animal_no"] = _listStockno[0];
							m_dtTableDet.Rows[i]["slip_midx"] = _listStockno[1];
							m_dtTableDet.Rows[i]["slip_seq"] = _listStockno[2];
							m_dtTableDet.Rows[i]["a_midx"] = _listStockno[3];
							m_dtTableDet.Rows[i]["a_seq"] = _listStockno[4];
						}
					}

					m_dtTableDet.AcceptChanges();
				}

				// Egg pass identical to the chicken pass. It runs afterwards, so a line matched by
				// both ends with the egg values.
				var tempdtEgg = GetEggTable(m_dtTableDet, 0, 0);
				for (int i = 0; i < m_dtTableDet.Rows.Count; i++)
				{
					List<string> _listStockno = new List<string>();
					int _rowMidx = Convert.ToInt32(m_dtTableDet.Rows[i]["midx"]);
					int _seq = Convert.ToInt32(m_dtTableDet.Rows[i]["seq"]);
					int _pcode = Convert.ToInt32(m_dtTableDet.Rows[i]["pcode"]);

					var drs = tempdtEgg.Select(string.Format("slip_midx = {0} and slip_seq = {1} and pcode = {2}", _rowMidx, _seq, _pcode)).ToList();

					if (drs.Count > 0)
					{
						foreach (var dr in drs)
						{
							if (string.IsNullOrEmpty(_listStockno.Find(t => t.Equals(dr["animal_no"]))) && !string.IsNullOrEmpty(dr["animal_no"].ToString()))
							{
								_listStockno.Add(dr["animal_no"].ToString());
								_listStockno.Add(dr["slip_midx"].ToString());
								_listStockno.Add(dr["slip_seq"].ToString());
								_listStockno.Add(dr["a_midx"].ToString());
								_listStockno.Add(dr["a_seq"].ToString());
							}
						}
						if (_listStockno.Count > 1)
						{
							m_dtTableDet.Rows[i]["animal_no"] = _listStockno[0];
							m_dtTableDet.Rows[i]["slip_midx"] = _listStockno[1];
							m_dtTableDet.Rows[i]["slip_seq"] = _listStockno[2];
							m_dtTableDet.Rows[i]["a_midx"] = _listStockno[3];
							m_dtTableDet.Rows[i]["a_seq"] = _listStockno[4];
						}
					}

					m_dtTableDet.AcceptChanges();
				}
			}

			if (m_bUseStoreHousePlace && m_bizMode == BizMode.SALE)
			{
				// Storehouse place data is loaded only in sale mode and only when storehouse
				// places are in use, before the key and extra columns are set up.
				GetLoadProdPlace();
			}



			// The primary key uses both detail key fields. The first key field is then reopened to
			// nulls.
			GVar.Db.CreateTablePrimaryKey(m_dtTableDet, new string[] { m_dbDet.KeyField, m_dbDet.KeyField2 });
			m_dtTableDet.Columns[m_dbDet.KeyField].AllowDBNull = true;

			// The table is bound to the grid first; the display columns below are added to the
			// bound table afterwards.
			this.dataGrid1.ItemsSource = m_dtTableDet;
			// jqty is added only if the query did not already return it. It must exist before
			// RefreshSheetStock runs further down.
			if (m_dtTableDet.Columns.IndexOf("jqty") == -1)
			{
				DataColumn drv = new DataColumn("jqty", typeof(double));
				m_dtTableDet.Columns.Add(drv);
			}

			if (GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.BUY && m_dtTableDet.Columns.IndexOf("allalor_order_qty") == -1)
			{
				DataColumn drv = new DataColumn("allalor_order_qty", typeof(double));
				drv.DefaultValue = 0;
				m_dtTableDet.Columns.Add(drv);
			}

			if (GVar.ConfigDB.AddonExpriation)
			{
				if (m_bizMode == BizMode.SALE)
				{
					if (m_dtTableDet.Columns.IndexOf("expriation_date_sale") == -1)
					{
						DataColumn drv = new DataColumn("expriation_date_sale", typeof(string));
						// New rows pick up the default label text through DefaultValue. Existing
						// rows in the bound table show it as well once the column is added.
						drv.DefaultValue = "등록/보기";
						m_dtTableDet.Columns.Add(drv);
					}

					if (m_dtTableDet != null && m_dtTableDet.Rows.Count > 0)
					{
						// Sale mode refreshes both the sale totals and the sale-return totals. Buy
						// mode below refreshes only the sale totals.
						RefreshSheetExpSaleTotal();
						RefreshSheetExpSaleReturnTotal();
					}
				}
				else if (m_bizMode == BizMode.BUY)
				{
					if (m_dtTableDet.Columns.IndexOf("expriation_date_sale") == -1)
					{
						DataColumn drv = new DataColumn("expriation_date_sale", typeof(string));
						drv.DefaultValue = "등록/보기";
						m_dtTableDet.Columns.Add(drv);
					}

					if (m_dtTableDet != null && m_dtTableDet.Rows.Count > 0)
					{
						RefreshSheetExpSaleTotal();
					}
				}
			}


			if (GVar.ConfigDB.AddonLotManage && m_bizMode == BizMode.SALE)
			{
				if (m_dtTableDet.Columns.IndexOf("lot_code_sale") == -1)
				{
					DataColumn drv = new DataColumn("lot_code_sale", typeof(string));
					drv.DefaultValue = "등록/보기";
					m_dtTableDet.Columns.Add(drv);
				}

				if (m_dtTableDet != null && m_dtTableDet.Rows.Count > 0)
				{
					// The lot-code totals are refreshed only when rows exist, after the lot
					// display column is in place.
					RefreshSheetLotCodeSaleTotal();
					RefreshSheetLotCodeSaleReturnTotal();
				}
			}

			if (GVar.ConfigDB.AddonAnimalTrace && m_bizMode == BizMode.SALE)
			{
				if (m_dtTableDet.Columns.IndexOf("animal_no_sale") == -1)
				{
					DataColumn drv = new DataColumn("animal_no_sale", typeof(string));
					drv.DefaultValue = "등록/보기";
					m_dtTableDet.Columns.Add(drv);
				}
				if (m_dtTableDet != null && m_dtTableDet.Rows.Count > 0)
				{
					RefreshSheetAniSaleTotal();
					RefreshSheetAniSaleReturnTotal();
				}
			}

			if (GVar.ConfigDB.AddonCustomerProductBigo)
			{
				if (m_dtTableDet.Columns.IndexOf("cust_product_bigo") == -1)
				{
					m_dtTableDet.Columns.Add("cust_product_bigo", typeof(string));
				}
			}

			// Stock quantities are refreshed only while the jqty column is visible in the grid.
			if (col_jqty.Visible)
			{
				RefreshSheetStock();
			}

			if (GVar.ConfigDB.AddonCp2201Yn)
			{
				if (m_dtTableDet.Columns.IndexOf("blqty") == -1)
				{
					DataColumn drv = new DataColumn("blqty", typeof(double));
					m_dtTableDet.Columns.Add(drv);
				}
			}

			for (int i = 0; i < m_dtTableDet.Rows.Count; i++)
			{
				// Appends every row's pcode, duplicates included, using int.Parse, which throws on
				// non-numeric text. m_iTmpPcode receives an array copy of the whole list.
				intermediate_list.Add(int.Parse(m_dtTableDet.Rows[i]["pcode"].ToString()));
			}
			m_iTmpPcode = intermediate_list.ToArray();
			// True means m_dtTableDet is loaded, keyed and bound to dataGrid1.
			return true;
		}
	}
}

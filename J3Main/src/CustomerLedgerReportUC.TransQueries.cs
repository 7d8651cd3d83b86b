/*
 * Builds and runs two report queries for the customer ledger and stores each result in a field of
 * the control: one over transaction slips with their detail lines, one over receipt or payment
 * records. Both read the same screen state: the grouping combo, the period-type combo, the date
 * range, the option flags in isChecked, and the project and office settings. Each one assembles a
 * SELECT list, a parenthesised join chain, WHERE filters, the caller's extra condition and then
 * GROUP BY or ORDER BY. The rows share many column aliases, and data_type is 0 for slip lines and
 * 1 for receipt rows. A column added to one query may therefore need a matching placeholder in the
 * other.
 */
namespace J3Main {
	using System;
	using System.IO.Ports;
	using System.Windows;
	using System.Windows.Controls;
	using DevExpress.Xpf.Core.ConditionalFormatting;
	using DevExpress.Xpf.Printing;
	using MjLib;
	using MjWpfControls;
	using MjWpfForms;
	using J3Main.UserControls;
	using DevExpress.XtraReports.UI;
	using System.Windows.Xps.Packaging;
	using DevExpress.XtraReports.Parameters;
	using MjLib.DB;
	using OpenNETCF.Desktop.Communication;

	public partial class CustomerLedgerReportUC : MdiChildCommon {

		/// <summary>
		/// Builds the slip-line query into m_dt_RsSale_Trans. cmbGroupBy selects the shape: 0 lists
		/// every detail line, 1 sums lines per product and price for each date, 2 sums per day and
		/// 3 sums per month. _sWHERE is inserted straight after the built filters and before GROUP
		/// BY or ORDER BY, so it must be empty or continue the WHERE clause, for example with " AND
		/// ...".
		/// </summary>
		private void Refresh_Sheet_3_RsSale_Trans(string _sWHERE) {
			// In mode 0, v_sGROUP carries the ORDER BY clause and v_sORDER stays empty. sFromParen
			// collects the extra opening parentheses that the optional joins close.
			string v_sSELECT, v_sGROUP, v_sORDER, sDateTS, sFromParen;
			v_sSELECT = v_sGROUP = v_sORDER = sDateTS = sFromParen = string.Empty;

			// The project join appends one ")" in every mode, so its "(" is added here, ahead of
			// the switch.
			if (GVar.ConfigDB.AddonProjectManage) {
				sFromParen += "(";
			}

			// The same date expression feeds the selected dealdate, the ordering, the grouping and
			// the date-range filter.
			sDateTS = "a.dealdate";

			switch (cmbGroupBy.SelectedIndex) {
			case 0:
				// Only mode 0 joins the two WMS rack tables, so only mode 0 adds the two "(" they
				// close.
				if (GVar.ConfigDB.AddonWms) {
					sFromParen += "((";
				}

				// In MySQL, '0' + 0.0 evaluates to a numeric zero, so balance is a number rather
				// than text. data_type 0 marks these rows as slip lines.
				v_sSELECT = " SELECT a.transnum, a.ccode AS code, '0' + 0.0 AS balance" +
					", c.comp_name, c.comp_alias, c.telno, c.hpno, c.faxno" +
					", c.ceo_name, CONCAT(c.zipcode, ' ', c.addr_m, ' ', c.addr_d) AS address, 0 AS data_type " +
					", c.code2 AS ccode2";

				// When isChecked[5] is set, the receipt query fills dealdate_recv, so slip lines
				// get an empty placeholder for that column.
				if (isChecked[5]) {
					// 별도-입금처리기준
					v_sSELECT += ", '' AS dealdate_recv";
				}

				v_sSELECT += ", DATE_FORMAT(" + sDateTS + ", '%Y-%m-%d') as dealdate" +
					", a.dealnum, b.remarks, b.pname, b.pnorm" +
					", IF(b.pcode = 1, b.unit_det, e.unit) AS unit" +
					", b.midx, b.seq, b.taxno, e.color_code as color, e.color_name" +
					", '' As submemo, '' AS dealidx, '' AS nidx";


				// Project columns are selected whenever the add-on is on, whatever the state of
				// chkShowProject.
				if (GVar.ConfigDB.AddonProjectManage) {
					v_sSELECT += ", IFNULL(b.gcode, 0) AS const_code, IFNULL(t.const_name, '') AS const_name, 1 AS ord";
					v_sSELECT += ", t.cust_charge_name, t.hpno as constrt_hpno";
				}

				// dealdate_month is present only when isChecked[1] is off, and the grouped modes
				// then also group by the same expression.
				if (!isChecked[1]) {
					// 월출력구분
					v_sSELECT += ", DATE_FORMAT(a.dealdate, '%Y-%m') AS dealdate_month";
				}

				v_sSELECT += ", b.pcode, e.code1, e.code2, e.pce_bcode1";
				v_sSELECT += ", sh.name AS sname";

				if (GVar.ConfigDB.AddonWms) {
					v_sSELECT += ", wr.name AS rname";
					v_sSELECT += ", wrc.name AS rcname";
				}

				// taxno_yn is 'O' when the line carries a tax-statement number and empty when it
				// does not.
				v_sSELECT += ", IF(b.taxno is null, '', 'O') AS taxno_yn";
				v_sSELECT += ", a.remarks AS remarks_m";
				v_sSELECT += ", pmk.name AS maker_name";
				v_sSELECT += ", e.prod_wt";
				v_sSELECT += ", em.name AS charge_name";
				v_sSELECT += ", c.email AS cust_email";
				v_sSELECT += ", c.user_define1 AS user_define1, c.user_define2 AS user_define2";
				v_sSELECT += ", c.user_define3, c.user_define4, c.user_define5";
				v_sSELECT += ", c.user_define6, c.user_define7, c.user_define8";
				v_sSELECT += ", c.code1 AS comp_code";
				v_sSELECT += ", b.price";
				if (GVar.ConfigDB.AddonBoxPrice) {
					v_sSELECT += ", b.box_price";
				}
				v_sSELECT += ", b.pricetype";

				v_sSELECT += ", b.qty, b.sup_amt, b.vat, b.dc, b.tot_amt, b.box_qty, b.bowl_qty, b.pce_qty AS pce_qty";
				// These columns are filled only by the receipt query, so slip lines return nulls
				// for them.
				v_sSELECT += ", null as dc_1, null as amount, null as sumval, null As usepoint";
				v_sSELECT += ", DATE_FORMAT(b.data_created, '%Y-%m-%d %T') AS data_created, DATE_FORMAT(b.data_updated, '%Y-%m-%d %T') AS data_updated";
				v_sSELECT += ", b.data_creator, b.data_updater";
				v_sSELECT += ", null AS remainAmount";

				if (GVar.ConfigDB.AddonProjectManage) {
					if (chkShowProject.IsChecked == true) {
						v_sSELECT += ", CONCAT(t.zipcode, ' ', t.addr_m, ' ', t.addr_d) AS address_project";
					}
				}

				// Maps the numeric slip_type to a text label. Only code 0 differs between sale and
				// purchase mode, and any unlisted code yields an empty string.
				if (m_BizMode == BizMode.SALE) {
					v_sSELECT += ", if(b.slip_type = 0, '매출', if(b.slip_type = 22, '샘플', if(b.slip_type = 10, '반품', if(b.slip_type = 11, '폐기', if(b.slip_type = 20, '덤', if(b.slip_type = 21, '증정', '')))))) AS slip_type";
				} else {
					v_sSELECT += ", if(b.slip_type = 0, '매입', if(b.slip_type = 22, '샘플', if(b.slip_type = 10, '반품', if(b.slip_type = 11, '폐기', if(b.slip_type = 20, '덤', if(b.slip_type = 21, '증정', '')))))) AS slip_type";
				}

				v_sSELECT += ", c.email_send_date";

				if (cmbGroupBy.SelectedIndex == 0 || cmbGroupBy.SelectedIndex == 1) {
					v_sSELECT += ", e.packqty, e.bowlpackqty";
				}

				// The six "(" match the six base joins below, and each one ends with ")". The
				// project and WMS joins close the parentheses placed in sFromParen.
				v_sSELECT += " FROM " + sFromParen + "((((((" + m_TableName_M_Trans + " AS a";
				// A detail line belongs to a slip only when midx, ccode and transnum all match.
				v_sSELECT += " INNER JOIN " + m_TableName_D_Trans + " AS b ON a.midx = b.midx and a.ccode = b.ccode and a.transnum = b.transnum)";
				v_sSELECT += " INNER JOIN customers AS c ON a.ccode = c.code)";
				v_sSELECT += " INNER JOIN product_m AS e ON b.pcode = e.code)";
				v_sSELECT += " INNER JOIN product_maker as pmk on e.maker_code = pmk.code)";
				// These are INNER joins, so a line whose customer, product, maker, charge employee
				// or storehouse has no matching row is left out of the report.
				v_sSELECT += " INNER JOIN employees AS em ON c.charge_code = em.code)";				
				if (GVar.ConfigDB.AddonProjectManage) {
					v_sSELECT += " INNER JOIN constrt AS t ON b.gcode = t.code)";
				}
				v_sSELECT += " INNER JOIN storehouses AS sh ON b.scode = sh.code)";

				if (GVar.ConfigDB.AddonWms) {		
					v_sSELECT += " INNER JOIN wms_rack AS wr ON b.rcode = wr.code)";
					v_sSELECT += " INNER JOIN wms_rack_case AS wrc ON b.rccode = wrc.code)";
				}

				// Rows come out grouped by transnum and customer, then in date order. With
				// isChecked[5] set they follow slip number, and within a slip they follow line
				// order.
				v_sGROUP = " ORDER BY a.transnum, a.ccode, " + sDateTS;

				if (isChecked[5]) {
					v_sGROUP += ", a.dealnum";
				}

				v_sGROUP += ", b.midx, b.seq";
				break;
			// Mode 1 collapses lines with the same product, price and date into one row with
			// summed quantities and amounts. It skips the storehouse and WMS joins, which is why
			// five parentheses are opened below.
			case 1:
				v_sSELECT = " SELECT a.transnum, a.ccode AS code, '0' + 0.0 AS balance" +
					", c.comp_name, c.comp_alias, c.telno, c.hpno, c.faxno" +
					", c.ceo_name, CONCAT(c.zipcode, ' ', c.addr_m, ' ', c.addr_d) AS address, 0 AS data_type " +
					", c.code2 AS ccode2";

				v_sSELECT += ", DATE_FORMAT(" + sDateTS + ", '%Y-%m-%d') as dealdate";

				if (cmbGroupBy.SelectedIndex == 2 && isChecked[5]) {
					// 입금처리기준시 거래일자별
					v_sSELECT += ", a.dealnum AS dealnum, ";
				} else {
					v_sSELECT += ", '' AS dealnum, ";
				}

				// Aggregated rows have no single line, so the product name becomes a fixed label
				// and the other line-level text columns become blanks.
				v_sSELECT += "'' AS remarks, '전체' as pname, '' AS pnorm, '' AS unit" +
					", null AS midx, null AS seq, '' AS taxno, '' AS color, '' AS color_name" +
					", '' AS submemo, '' AS dealidx, '' AS nidx";

				if (GVar.ConfigDB.AddonProjectManage) {
					v_sSELECT += ", IFNULL(b.gcode, 0) AS const_code, IFNULL(t.const_name, '') AS const_name, 1 AS ord";
					v_sSELECT += ", t.cust_charge_name, t.hpno as constrt_hpno";
				}

				if (!isChecked[1]) {
					// 월출력구분
					v_sSELECT += ", DATE_FORMAT(a.dealdate, '%Y-%m') AS dealdate_month";
				}

				v_sSELECT += ",b.pcode, e.code1, e.code2, e.pce_bcode1";
				v_sSELECT += ", '' AS sname";

				if (GVar.ConfigDB.AddonWms) {
					v_sSELECT += ", '' AS rname";
					v_sSELECT += ", '' AS rcname";
				}

				v_sSELECT += ", '' AS taxno_yn";
				v_sSELECT += ", '' AS remarks_m";
				v_sSELECT += ", pmk.name AS maker_name";
				v_sSELECT += ", e.prod_wt";
				v_sSELECT += ", em.name AS charge_name";
				v_sSELECT += ", c.email AS cust_email";
				v_sSELECT += ", c.user_define1 AS user_define1, c.user_define2 AS user_define2";
				v_sSELECT += ", c.user_define3, c.user_define4, c.user_define5";
				v_sSELECT += ", c.user_define6, c.user_define7, c.user_define8";
				v_sSELECT += ", c.code1 AS comp_code";
				v_sSELECT += ", b.price";
				if (GVar.ConfigDB.AddonBoxPrice) {
					v_sSELECT += ", b.box_price";
				}
				v_sSELECT += ", b.pricetype";
				// Each SUM covers every detail line that falls into one group of the GROUP BY
				// below.
				v_sSELECT += ", SUM(b.qty) AS qty, SUM(b.sup_amt) AS sup_amt, SUM(b.vat) AS vat, SUM(b.dc) AS dc, SUM(b.tot_amt) AS tot_amt";
				v_sSELECT += ", SUM(b.box_qty) AS box_qty, SUM(b.bowl_qty) AS bowl_qty, SUM(b.pce_qty) AS pce_qty";
				v_sSELECT += ", null AS dc_1, null AS amount, null as sumval, null AS usepoint";
				v_sSELECT += ", null AS data_created, null AS data_updated";
				v_sSELECT += ", null AS data_creator, null AS data_updater";
				v_sSELECT += ", null AS remainAmount";

				if (GVar.ConfigDB.AddonProjectManage) {
					if (chkShowProject.IsChecked == true) {
						v_sSELECT += ", CONCAT(t.zipcode, ' ', t.addr_m, ' ', t.addr_d) AS address_project";
					}
				}

				if (m_BizMode == BizMode.SALE) {
					v_sSELECT += ", if(b.slip_type = 0, '매출', if(b.slip_type = 22, '샘플', if(b.slip_type = 10, '반품', if(b.slip_type = 11, '폐기', if(b.slip_type = 20, '덤', if(b.slip_type = 21, '증정', '')))))) AS slip_type";
				} else {
					v_sSELECT += ", if(b.slip_type = 0, '매입', if(b.slip_type = 22, '샘플', if(b.slip_type = 10, '반품', if(b.slip_type = 11, '폐기', if(b.slip_type = 20, '덤', if(b.slip_type = 21, '증정', '')))))) AS slip_type";
				}

				v_sSELECT += ", c.email_send_date";

				if (cmbGroupBy.SelectedIndex == 0 || cmbGroupBy.SelectedIndex == 1) {
					v_sSELECT += ", e.packqty, e.bowlpackqty";
				}

				v_sSELECT += " FROM " + sFromParen + "(((((" + m_TableName_M_Trans + " AS a";
				v_sSELECT += " INNER JOIN " + m_TableName_D_Trans + " AS b ON a.midx = b.midx and a.ccode = b.ccode and a.transnum = b.transnum)";
				v_sSELECT += " INNER JOIN customers AS c ON a.ccode = c.code)";
				v_sSELECT += " INNER JOIN product_m AS e ON b.pcode = e.code)";
				v_sSELECT += " INNER JOIN product_maker as pmk on e.maker_code = pmk.code)";
				v_sSELECT += " INNER JOIN employees AS em ON c.charge_code = em.code)";
				if (GVar.ConfigDB.AddonProjectManage) {
					v_sSELECT += " INNER JOIN constrt AS t ON b.gcode = t.code)";
				}

				// Price is a grouping key. The same product sold at 1000 and at 1200 on one date
				// therefore yields two rows, not one row with mixed prices.
				v_sGROUP = " GROUP BY a.transnum, a.ccode, c.comp_name, c.comp_alias, c.telno, c.hpno, c.faxno, c.ceo_name, c.zipcode, c.addr_m, c.addr_d" +
					  ", b.pcode, e.code2, e.pce_bcode1, b.pname, b.pnorm, b.price";
				if (GVar.ConfigDB.AddonBoxPrice) {
					v_sGROUP += ", b.box_price";
				}
				v_sGROUP += ", b.pricetype";
				v_sGROUP += ", e.unit, e.color_code, e.color_name, " + sDateTS + ", c.code2";

				if (GVar.ConfigDB.AddonProjectManage) {
					if (chkShowProject.IsChecked == true) {
						v_sGROUP += ", b.gcode, t.const_name";
						v_sGROUP += ", t.cust_charge_name, t.hpno";
					}
				}

				// This keeps the grouping consistent with the dealdate_month column that is
				// selected under the same flag.
				if (!isChecked[1]) {
					// 월출력구분
					v_sGROUP += ", DATE_FORMAT(a.dealdate, '%Y-%m')";
				}

				v_sGROUP += ", e.code1, e.code2, e.pce_bcode1";
				v_sGROUP += ", pmk.name";
				v_sGROUP += ", e.prod_wt";
				v_sGROUP += ", em.name";
				v_sGROUP += ", c.email";
				v_sGROUP += ", c.user_define1, c.user_define2";
				v_sGROUP += ", c.user_define3, c.user_define4, c.user_define5, c.user_define6, c.user_define7, c.user_define8 ";

				// Within a date, rows are ordered by product name, spec and price.
				v_sORDER = " ORDER BY a.transnum, a.ccode, " + sDateTS + ", b.pname, b.pnorm, b.price";
				break;
			// Modes 2 and 3 reduce all lines of a customer to one summed row per day or per month.
			// The date text acts as both the displayed dealdate and the grouping key.
			case 2:
			case 3:
				string v_sBasicDate = string.Empty;

				// The day format yields year-month-day text and the month format yields year-month
				// text. In mode 3 all lines of one month therefore share one key and sum together.
				if (cmbGroupBy.SelectedIndex == 2) {
					v_sBasicDate = "DATE_FORMAT(" + sDateTS + ", '%Y-%m-%d')";
				} else {
					v_sBasicDate = "DATE_FORMAT(" + sDateTS + ", '%Y-%m')";
				}

				v_sSELECT = " SELECT a.transnum, a.ccode AS code, '0' + 0.0 AS balance" +
					", c.comp_name, c.comp_alias, c.telno, c.hpno, c.faxno" +
					", c.ceo_name, CONCAT(c.zipcode, ' ', c.addr_m, ' ', c.addr_d) AS address, 0 AS data_type " +
					", c.code2 AS ccode2";

				v_sSELECT += ", " + v_sBasicDate + " AS dealdate" +
					", '' AS dealnum, '' AS remarks, '전체' as pname, '' AS pnorm, '' AS unit" +
					", null AS midx, null AS seq, '' AS taxno, '' AS color, '' AS color_name" +
					", '' AS submemo, '' AS dealidx, '' AS nidx";

				if (GVar.ConfigDB.AddonProjectManage) {
					v_sSELECT += ", IFNULL(b.gcode, 0) AS const_code, IFNULL(t.const_name, '') AS const_name, 1 AS ord";
					v_sSELECT += ", t.cust_charge_name, t.hpno as constrt_hpno";
				}

				if (!isChecked[1]) {
					// 월출력구분
					v_sSELECT += ", DATE_FORMAT(a.dealdate, '%Y-%m') AS dealdate_month";
				}

				// Product, storehouse and maker details make no sense for a day or month total, so
				// they come back blank.
				v_sSELECT += ", '' AS pcode, '' AS code1, '' As code2, '' AS pce_bcode1";
				v_sSELECT += ", '' AS sname";

				if (GVar.ConfigDB.AddonWms) {
					v_sSELECT += ", '' AS rname";
					v_sSELECT += ", '' AS rcname";
				}

				v_sSELECT += ", '' AS taxno_yn";
				v_sSELECT += ", '' AS remarks_m";
				v_sSELECT += ", '' AS maker_name";
				// Numeric zero, built the same way as balance, so prod_wt keeps a number type.
				v_sSELECT += ", '0' + 0 AS prod_wt";
				v_sSELECT += ", em.name AS charge_name";
				v_sSELECT += ", c.email AS cust_email";
				v_sSELECT += ", c.user_define1 AS user_define1, c.user_define2 AS user_define2";
				v_sSELECT += ", c.user_define3, c.user_define4, c.user_define5";
				v_sSELECT += ", c.user_define6, c.user_define7, c.user_define8";
				v_sSELECT += ", c.code1 AS comp_code";
				v_sSELECT += ", null AS price";
				if (GVar.ConfigDB.AddonBoxPrice) {
					v_sSELECT += ", null AS box_price";
				}
				v_sSELECT += ", null AS pricetype";
				v_sSELECT += ", SUM(b.qty) AS qty, SUM(b.sup_amt) AS sup_amt, SUM(b.vat) AS vat, SUM(b.dc) AS dc, SUM(b.tot_amt) AS tot_amt";
				v_sSELECT += ", SUM(b.box_qty) AS box_qty, SUM(b.bowl_qty) AS bowl_qty, SUM(b.pce_qty) AS pce_qty";
				v_sSELECT += ", null AS dc_1, null AS amount, null as sumval, null AS usepoint";
				v_sSELECT += ", null AS data_created, null AS data_updated";
				v_sSELECT += ", null AS data_creator, null AS data_updater";
				v_sSELECT += ", null AS remainAmount";

				if (GVar.ConfigDB.AddonProjectManage) {
					if (chkShowProject.IsChecked == true) {
						v_sSELECT += ", CONCAT(t.zipcode, ' ', t.addr_m, ' ', t.addr_d) AS address_project";
					}
				}

				// Four "(" fit the four joins below. The optional tax-statement join opens one
				// more "(" of its own when it is enabled.
				v_sSELECT += " FROM " + sFromParen + "((((" + (cmbType.SelectedIndex == 2 ? "(" : "") + m_TableName_M_Trans + " AS a";
				v_sSELECT += " INNER JOIN " + m_TableName_D_Trans + " as b ON a.midx = b.midx and a.ccode = b.ccode and a.transnum = b.transnum)";
				v_sSELECT += " INNER JOIN customers AS c ON a.ccode = c.code)";
				v_sSELECT += " INNER JOIN product_m AS e ON b.pcode = e.code)";
				v_sSELECT += " INNER JOIN employees AS em ON c.charge_code = em.code)";
				if (GVar.ConfigDB.AddonProjectManage) {
					v_sSELECT += " INNER JOIN constrt AS t ON b.gcode = t.code)";
				}

				// The INNER join to sale_tax_m keeps only lines whose taxno matches a tax
				// statement of the same customer. Period type 2 therefore limits modes 2 and 3 to
				// invoiced lines.
				if (cmbType.SelectedIndex == 2) {
					v_sSELECT += " INNER JOIN sale_tax_m AS d ON d.ccode = c.code AND d.midx = b.taxno)";
				}

				v_sGROUP = " GROUP BY a.transnum, a.ccode, " + v_sBasicDate;
				// In mode 3 the grouping key already equals the year-month of dealdate, so
				// grouping by it again would add nothing.
				if (cmbGroupBy.SelectedIndex != 3 && !isChecked[1]) {
					v_sGROUP += ", DATE_FORMAT(a.dealdate, '%Y-%m')";
				}

				if (GVar.ConfigDB.AddonProjectManage) {
					if (chkShowProject.IsChecked == true) {
						v_sGROUP += ", b.gcode, t.const_name";
						v_sGROUP += ", t.cust_charge_name, t.hpno";
					}
				}

				v_sGROUP += ", c.comp_name, c.comp_alias, c.telno, c.hpno, c.faxno, c.ceo_name, c.zipcode, c.addr_m, c.addr_d" +
					  ", c.code2";
				v_sGROUP += ", em.name";
				v_sGROUP += ", c.email";
				v_sGROUP += ", c.user_define1, c.user_define2";
				v_sGROUP += ", c.user_define3, c.user_define4, c.user_define5, c.user_define6, c.user_define7, c.user_define8 ";

				// With isChecked[5] in day mode, each slip (midx) forms its own daily row instead
				// of merging with the other slips of that day.
				if (cmbGroupBy.SelectedIndex == 2 && isChecked[5]) {
					v_sGROUP += ", a.midx";
				}

				v_sORDER = " ORDER BY a.transnum, a.ccode, " + v_sBasicDate;
				break;
			}

			// "1=1" lets every optional filter below begin with AND, whichever of them apply.
			v_sSELECT += " WHERE 1=1";

			// Period type 0 means no date limit. Any other type restricts rows to the inclusive
			// range between the two dates of dtpDate.
			if (cmbType.SelectedIndex > 0) {
				v_sSELECT += string.Format(" AND {2} BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2, sDateTS);
			}

			// This filter applies only in sale mode. There, isChecked[12] keeps only slips with
			// receipt_yn set.
			if (isChecked[12] && m_BizMode == BizMode.SALE) {
				// 별도-매출금액먼저입력
				v_sSELECT += " AND a.receipt_yn = true";
			}

			// For period types 0 and 1, isChecked[13] keeps only lines that carry a tax-statement
			// number. Type 2 gets its tax filtering from the join in modes 2 and 3 instead.
			if (cmbType.SelectedIndex == 1 || cmbType.SelectedIndex == 0) {
				if (isChecked[13]) {
					v_sSELECT += " AND b.taxno IS NOT NULL";
				}
			}

			if (GVar.ConfigDB.AddonProjectManage) {
				if (fbProject.Code != string.Empty) {
					v_sSELECT += " AND b.gcode = " + fbProject.Code;
				}
			}

			// Index 0 of each combo means no filter. Otherwise the selected value is compared with
			// the line's storehouse, rack or rack-case code.
			if (cmbStoreHouses.SelectedIndex > 0) {
				v_sSELECT += " AND b.scode = " + cmbStoreHouses.SelectedValue.ToString();
			}

			if (GVar.ConfigDB.AddonWms) {
				if (cmbRack.SelectedIndex > 0) {
					v_sSELECT += " AND b.rcode = " + cmbRack.SelectedValue?.ToString();
				}

				if (cmbRackCase.SelectedIndex > 0) {
					v_sSELECT += " AND b.rccode = " + cmbRackCase.SelectedValue?.ToString();
				}
			}

			// Outside shared view the rows are limited to one office: m_iOcode when the
			// AddonMarsaYn setting is on, otherwise the logged-in user's office.
			if (!m_bShaerView)
			{
				if (GVar.ConfigDB.AddonMarsaYn) {
					v_sSELECT += string.Format(" AND a.ocode = {0}", m_iOcode);
				} else {
					v_sSELECT += string.Format(" AND a.ocode = {0}", GVar.LoginUser.OfficeCode);
				}
			}

			// The clause order is fixed: joins and filters, then the caller's condition, then
			// GROUP BY, then ORDER BY. In mode 0, v_sGROUP already holds the ORDER BY.
			v_sSELECT = v_sSELECT + _sWHERE + v_sGROUP + v_sORDER;

			m_dt_RsSale_Trans = GVar.Db.GetDataTable(v_sSELECT, true, false);
		}

		/// <summary>
		/// Builds the receipt or payment query over m_TableName2_Trans into m_dt_RsRecv_Trans. It
		/// uses the same grouping modes as the slip query: 0 lists every record, 1 groups by
		/// remarks, 2 groups by day and 3 groups by month. _sWHERE is appended after the date
		/// filter and must continue the WHERE clause.
		/// </summary>
		private void Refresh_Sheet_4_RsRecv_Trans(string _sWHERE) {
			string v_sSELECT, v_sGROUP;
			v_sSELECT = v_sGROUP = string.Empty;
			string sText = string.Empty;

			// Here v_sGROUP holds only the opening parentheses for the FROM chain. The GROUP BY is
			// appended directly to v_sSELECT further down.
			if (GVar.ConfigDB.AddonProjectManage) {
				v_sGROUP += "(";
			}

			// sText is the prefix of the pname label, and it differs between sale and purchase
			// mode.
			if (m_BizMode == BizMode.SALE) {
				sText = Properties.Resources.Str00803;
			} else {
				sText = Properties.Resources.Str00804;
			}

			// balance is null, and data_type 1 marks these rows as receipts, unlike the slip rows,
			// which carry 0.
			v_sSELECT = " SELECT a.transnum, a.ccode AS code, null AS balance" +
				", c.comp_name, c.comp_alias, c.telno, c.hpno, c.faxno" +
				", c.ceo_name, CONCAT(c.zipcode, ' ', c.addr_m, ' ', c.addr_d) AS address, 1 AS data_type" +
				", c.code2 AS ccode2";

			switch (cmbGroupBy.SelectedIndex) {
			case 0:
				// With isChecked[5], dealdate_recv keeps the receipt's own date. dealdate then
				// comes from the linked slip d when dealidx is set, and from the receipt date
				// otherwise.
				if (isChecked[5]) {
					v_sSELECT += ", DATE_FORMAT(a.dealdate, '%Y-%m-%d') AS dealdate_recv";
					v_sSELECT += ", IF(ISNULL(a.dealidx), DATE_FORMAT(a.dealdate, '%Y-%m-%d'), DATE_FORMAT(d.dealdate, '%Y-%m-%d')) AS dealdate";
					// A receipt that is not linked to a slip has no d row through the LEFT JOIN,
					// so dealnum falls back to a fixed label.
					v_sSELECT += ", IFNULL(d.dealnum, '미수입금') AS dealnum";
				} else {
					v_sSELECT += ", DATE_FORMAT(a.dealdate, '%Y-%m-%d') AS dealdate, IFNULL(d.dealnum, ' ') AS dealnum";
				}

				// pname reads as the mode text followed by the deal-type name in parentheses. For
				// example, a prefix P and a type name Q give "P(Q)".
				v_sSELECT += ", a.remarks, CONCAT('" + sText + "','(', b.name, ')') AS pname, '' AS pnorm, '' AS unit, null AS midx, null AS seq, null AS taxno, null AS color, '' AS color_name" +
					", a.submemo, a.dealidx, a.nidx";

				if (GVar.ConfigDB.AddonProjectManage) {
					v_sSELECT += ", IFNULL(a.gcode, 0) AS const_code, IFNULL(t.const_name, '') AS const_name, 1 AS ord";
					v_sSELECT += ", t.cust_charge_name, t.hpno as constrt_hpno";
				}

				break;
			case 1:
				v_sSELECT += ", DATE_FORMAT(a.dealdate, '%Y-%m-%d') AS dealdate";

				v_sSELECT += ", '' AS dealnum, a.remarks, CONCAT('" + sText + "','(', b.name, ')') AS pname, '' AS pnorm, '' AS unit" +
					", null AS midx, null AS seq, null AS taxno, '' AS color, '' AS color_name" +
					", '' as submemo, null AS dealidx";

				if (cmbGroupBy.SelectedIndex == 3) {
					// 일자별(요약)일 때
					v_sSELECT += ", max(a.nidx) AS nidx";
				} else {
					v_sSELECT += " , a.nidx as nidx";
				}

				break;
			case 2:
			case 3:

				// Month mode formats dealdate as year-month, the same expression that it groups by
				// below.
				if (cmbGroupBy.SelectedIndex == 3) {
					// 일자별(요약)일 때
					v_sSELECT += ", DATE_FORMAT(a.dealdate, '%Y-%m') AS dealdate";
				} else {
					v_sSELECT += ", DATE_FORMAT(a.dealdate, '%Y-%m-%d') AS dealdate";
				}

				v_sSELECT += ", '' AS dealnum, '' AS remarks, CONCAT('" + sText + "','(', b.name, ')') AS pname, '' AS pnorm";
				v_sSELECT += ", null AS unit";
				v_sSELECT += ", null AS midx, null AS seq, null AS taxno, '' AS color, '' AS color_name" +
					", '' as submemo, null AS dealidx";

				if (cmbGroupBy.SelectedIndex == 3) {
					// 일자별(요약)일 때
					v_sSELECT += ", max(a.nidx) AS nidx";
				} else {
					v_sSELECT += " , a.nidx as nidx";
				}

				break;
			}

			// Mode 0 already selected the project columns inside the switch, so this adds them
			// only for the grouped modes.
			if (GVar.ConfigDB.AddonProjectManage) {
				if (cmbGroupBy.SelectedIndex != 0) {
					v_sSELECT += ", IFNULL(a.gcode, 0) AS const_code, IFNULL(t.const_name, '') AS const_name, 1 AS ord";
					v_sSELECT += ", t.cust_charge_name, t.hpno as constrt_hpno";
				}
			}

			if (!isChecked[1]) {
				// 월출력구분
				if (isChecked[5] && cmbGroupBy.SelectedIndex == 0) {
					v_sSELECT += ", IF(ISNULL(a.dealidx), DATE_FORMAT(a.dealdate, '%Y-%m'), DATE_FORMAT(d.dealdate, '%Y-%m')) AS dealdate_month";
				} else {
					v_sSELECT += ", DATE_FORMAT(a.dealdate, '%Y-%m') AS dealdate_month";
				}
			}

			// Receipts have no product, storehouse or maker, so these columns are blank
			// placeholders that match the slip query's aliases.
			v_sSELECT += ", '' AS pcode, '' AS code1, '' AS code2, '' AS pce_bcode1";
			v_sSELECT += ", '' AS sname";

			if (GVar.ConfigDB.AddonWms) {
				v_sSELECT += ", '' AS rname";
				v_sSELECT += ", '' AS rcname";
			}

			v_sSELECT += ", '' AS taxno_yn";
			v_sSELECT += ", '' AS remarks_m";
			v_sSELECT += ", '' AS maker_name";
			v_sSELECT += ", '0' + 0 AS prod_wt";
			v_sSELECT += ", em.name AS charge_name";
			v_sSELECT += ", c.email AS cust_email";
			v_sSELECT += ", c.user_define1 AS user_define1, c.user_define2 AS user_define2";
			v_sSELECT += ", c.user_define3, c.user_define4, c.user_define5";
			v_sSELECT += ", c.user_define6, c.user_define7, c.user_define8";
			v_sSELECT += ", c.code1 AS comp_code";
			// The grouped modes sum discount, amount and points per group. The item and quantity
			// columns stay null, because they belong to slip lines.
			if (cmbGroupBy.SelectedIndex != 0) {
				v_sSELECT += ", null AS price";
				if (GVar.ConfigDB.AddonBoxPrice) {
					v_sSELECT += ", null AS box_price";
				}
				v_sSELECT += ", null AS pricetype";
				v_sSELECT += ", null AS qty, null AS sup_amt, null AS vat, null AS dc, null AS tot_amt";
				v_sSELECT += ", null AS box_qty, null AS bowl_qty, null AS pce_qty";
				// sumval adds discount, amount and points. For example, 1000 + 50000 + 0 gives
				// 51000. In SQL a null in any one term makes the whole sumval null.
				v_sSELECT += ", SUM(a.dc) AS dc_1, SUM(a.amount) AS amount, SUM(a.dc) + SUM(a.amount) + SUM(a.usepoint) AS sumval, SUM(a.usepoint) AS usepoint";
				v_sSELECT += ", null AS data_created, null AS data_updated";
				v_sSELECT += ", null AS data_creator, null AS data_updater";
			} else {
				v_sSELECT += ", null AS price";
				if (GVar.ConfigDB.AddonBoxPrice) {
					v_sSELECT += ", null AS box_price";
				}
				v_sSELECT += ", null AS pricetype";
				v_sSELECT += ", null AS qty, null AS sup_amt, null AS vat, null AS dc, null AS tot_amt";
				v_sSELECT += ", null AS box_qty, null AS bowl_qty, null AS pce_qty";
				// In mode 0 with the tax-refund add-on, the refund is also added. For example,
				// 1000 + 50000 + 0 + 200 gives 51200. The grouped modes above leave it out.
				if (GVar.ConfigDB.AddonTaxRefund) {
					v_sSELECT += ", a.dc AS dc_1, a.amount, a.dc + a.amount + a.usepoint + a.taxRefund AS sumval, a.usepoint";
				} else {
					v_sSELECT += ", a.dc AS dc_1, a.amount, a.dc + a.amount + a.usepoint AS sumval, a.usepoint";
				}
				v_sSELECT += ", DATE_FORMAT(a.data_created, '%Y-%m-%d %T') AS data_created, DATE_FORMAT(a.data_updated, '%Y-%m-%d %T') AS data_updated";
				v_sSELECT += ", a.data_creator, a.data_updater";
			}

			v_sSELECT += ", null AS remainAmount";

			if (GVar.ConfigDB.AddonTaxRefund) {
				v_sSELECT += ", a.taxRefund";
			}

			// The four "(" match the four base joins, and the project join closes the optional one
			// held in v_sGROUP.
			v_sSELECT += " FROM " + v_sGROUP + "((((" + m_TableName2_Trans + " AS a";
			// The deal type is resolved to its name through code_dictionary entries of category 6.
			// This is an INNER join, so receipts whose type has no entry are dropped.
			v_sSELECT += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS b ON (a.dealtype = b.code AND b.cate_code = 6" + GMod.GetTransWhr("b") + "))";
			v_sSELECT += " INNER JOIN customers AS c ON a.ccode = c.code)";
			v_sSELECT += " INNER JOIN employees AS em ON a.charge_code = em.code)";
			// This is a LEFT join, so receipts without a linked slip are kept, with the d columns
			// null.
			v_sSELECT += " LEFT JOIN " + m_TableName_M_Trans + " AS d ON a.dealidx = d.midx AND a.ccode = d.ccode AND a.transnum = d.transnum)";
			if (GVar.ConfigDB.AddonProjectManage) {
				v_sSELECT += " INNER JOIN constrt AS t ON (a.gcode = t.code))";
			}
			// "1=1" lets the optional filters below begin with AND.
			v_sSELECT += " WHERE 1=1";

			if (cmbType.SelectedIndex > 0) {
				v_sSELECT += string.Format(" AND a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
			}

			// Unlike the slip query, the caller's condition here comes before the remarks, project
			// and office filters.
			v_sSELECT += _sWHERE;

			// The remarks search applies only to the detail and by-remarks modes. Backslashes and
			// single quotes are doubled so that the text stays inside the MySQL string literal.
			if (cmbGroupBy.SelectedIndex == 0 || cmbGroupBy.SelectedIndex == 1) {
				if (txtRemarksSearch.Text != string.Empty) {
					v_sSELECT = v_sSELECT + " AND a.remarks LIKE '%" + txtRemarksSearch.Text.Replace("\\", "\\\\").Replace("'", "''") + "%'";
				}
			}

			if (GVar.ConfigDB.AddonProjectManage) {
				if (fbProject.Code != string.Empty) {
					v_sSELECT = v_sSELECT + " AND a.gcode = " + fbProject.Code;
				}
			}

			// This uses the same office restriction as the slip query: none in shared view,
			// otherwise m_iOcode or the user's office.
			if (!m_bShaerView)
			{
				if (GVar.ConfigDB.AddonMarsaYn) {
					v_sSELECT += string.Format(" AND a.ocode = {0}", m_iOcode);
				} else {
					v_sSELECT += string.Format(" AND a.ocode = {0}", GVar.LoginUser.OfficeCode);
				}
			}

			// Mode 0 returns raw records, so only the grouped modes add GROUP BY. No ORDER BY is
			// added in any mode.
			if (cmbGroupBy.SelectedIndex != 0) {
				// 거래일별이 아닐경우에만
				string sGR = "a.dealdate";

				// Mode 3 groups by year-month, which merges all receipts of one month and deal
				// type into one row.
				if (cmbGroupBy.SelectedIndex == 3) {
					sGR = "DATE_FORMAT(a.dealdate, '%Y-%m')";
				}

				v_sSELECT = v_sSELECT + " GROUP BY a.transnum, a.ccode, " + sGR +
					", a.dealtype, c.comp_name, c.comp_alias, c.telno, c.hpno, c.faxno, c.ceo_name, c.zipcode, c.addr_m, c.addr_d" +
					", c.code2";

				// Grouping by remarks as well gives one row per distinct remark text for each date
				// and deal type.
				if (cmbGroupBy.SelectedIndex == 1) {
					// 적요별일 경우. 추가조건
					v_sSELECT += ", a.remarks";
				}
				v_sSELECT += ", b.name";

				if (GVar.ConfigDB.AddonProjectManage) {
					if (chkShowProject.IsChecked == true) {
						v_sSELECT += ", a.gcode, t.const_name";
						v_sSELECT += ", t.cust_charge_name, t.hpno";
					}
				}

				v_sSELECT += ", em.name";
				v_sSELECT += ", c.email";
				v_sSELECT += ", c.user_define1, c.user_define2";
				v_sSELECT += ", c.user_define3, c.user_define4, c.user_define5, c.user_define6, c.user_define7, c.user_define8 ";
				v_sSELECT += ", c.code1";
			}

			// The finished statement runs at once, and it replaces whatever m_dt_RsRecv_Trans held
			// before.
			m_dt_RsRecv_Trans = GVar.Db.GetDataTable(v_sSELECT, true, false);
		}
	}
}

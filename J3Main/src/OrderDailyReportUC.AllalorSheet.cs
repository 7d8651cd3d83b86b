/*
 * Builds and runs the order-line query behind the Allalor grid from the on-screen filters, binds
 * the result, and handles the grid's double-click, unbound columns and receiving check.
 * RefreshSheet_Allalor joins order master and detail with customer, product, stock and category
 * tables. It stores the SELECT/FROM part in sAllalor_Sql and the filter text in m_sOrderRequest,
 * then fills m_dtTable. m_dtTable is the shared source for GetRowHandle, the receiving button and
 * its validator, so those need a prior refresh. On OK, the receiving flow passes the rows chosen
 * in AllalorOrderReceivingCheckWindow on to ReceivingAfter.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// OrderDailyReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OrderDailyReportUC : MdiChildCommon
    {
		/// <summary>
		/// Rebuilds m_dtTable from scratch on every call, assembling sql, froms and wheres
		/// separately. They are combined only near the end, so the WHERE part can also be kept on
		/// its own in m_sOrderRequest.
		/// </summary>
		private void RefreshSheet_Allalor(bool isSkipMsgBox)
		{
			// When IsExistChecked reports false the method returns before touching the grid, so
			// the previous result stays bound.
			if (!IsExistChecked())
			{
				MjLib.MsgBox.ShowInformation(Properties.Resources.Str04268);
				return;
			}

			string sql = string.Empty;
			string froms = string.Empty;
			string wheres = string.Empty;
			// 2013.09.24 추가(프로젝트)
			if (GVar.ConfigDB.AddonProjectManage)
			{
				// froms gets one opening parenthesis for each optional JOIN appended later
				// (project, product group 1, product group 2, shop orders). Each JOIN ends with
				// "))", closing its ON and one of these, so these four tests must stay identical
				// to the ones before those JOINs or the FROM clause no longer balances.
				froms += "(";
			}
			if (cmbProductGroup1.SelectedIndex > 0)
			{
				froms += "(";
			}
			if (cmbProductGroup2.SelectedIndex > 0)
			{
				froms += "(";
			}
			if (GVar.ConfigDB.AddonShopManage && m_BizMode == BizMode.SALE)
			{
				froms += "(";
			}
			
			// Clearing the grid and table first means a failed query leaves m_dtTable null, which
			// Receiving_Allalor_Valid then rejects.
			dataGrid1_Allalor.ItemsSource = null;
			m_dtTable = null;

			// The wait cursor is reset both on the exception path and after a successful query.
			this.Cursor = System.Windows.Input.Cursors.Wait;

			// 2021.01.15
			// DB변경으로 인한 쿼리 수정
			int iStoreHouseCode;
			// The login user's own warehouse is used only when the setting is the string "True"
			// and the warehouse-type setting is "0". Every other combination takes
			// StoreHousesTable.GetFirstDataInCache for the office. The chosen code feeds the stock
			// join below.
			if (m_cfgForm2.GetValue("기본창고_재고보기", "False") == "True")
			{
				if (m_cfgForm2.GetValue("재고보기_창고구분", "0") == "0")
				{
					iStoreHouseCode = GVar.LoginUser.StoreHouseCode;
				}
				else
				{
					iStoreHouseCode = J3Main.DbObject.StoreHousesTable.GetFirstDataInCache(GVar.Db, GVar.LoginUser.OfficeCode);
				}
			}
			else
			{
				iStoreHouseCode = J3Main.DbObject.StoreHousesTable.GetFirstDataInCache(GVar.Db, GVar.LoginUser.OfficeCode);
			}

			// 수정 : 2016.02.06 - DB 필드 추가
			// 수정 : 2016.03.10 (쿼리 순서 조정)
			sql = " SELECT DATE_FORMAT(m.orddate, '%Y-%m-%d') as orddate, m.deliverydate, m.midx, d.seq, m.route, m.ordstate";

			sql += ", c.comp_name, c.comp_alias, m.remarks as master_remarks, e.name as ord_charge_name, d.pcode, d.pname, d.pnorm";
			sql += ", m.ccode, c.code2 AS ccode2";
			sql += ", c.code1 AS ccode1";   // 2018.04.30 검품화면에서 거래처 구분 명칭 출력
			// non_qty and remain_amt measure what is still to ship: qty 10 with out_tot_qty 4 and
			// price 1500 gives non_qty 6 and remain_amt 9000.
			sql += " , d.qty, d.delivery_qty, d.cancel_qty, d.delay_qty, d.keep_qty, d.qty - d.out_tot_qty as non_qty, (d.qty - out_tot_qty) * price AS remain_amt, d.remarks AS detail_remarks, pd.loadplace";
			// 2015-12-03 배송지 정보
			sql += " , m.consignee_name, m.consignee_telno, m.consignee_hpno, CONCAT(m.consignee_zipcode, ' ', m.consignee_addr_m, ' ', m.consignee_addr_d) as consignee_address";
			sql += " , m.transport_msg, m.tracking_number";
			// 거래처 정보(2013-07-17)
			sql += ", cd.name as freight_term_name, p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, pd.buyprice AS buy_price, pd.saleprice AS sale_price";

			// 2013.09.24 추가(프로젝트)
			if (GVar.ConfigDB.AddonProjectManage)
			{
				sql += ", g.const_name";
			}
			// 박스수량, 개수
			sql += ", d.box_qty, d.pce_qty";

			// 데이터 생성일 등(2014-11-01 추가)
			sql += ", d.data_created, d.data_creator, d.data_updated, d.data_updater";

			//입역토지
			sql += ", d.input_type";

			// 2013-08-12(제조사명 추가)
			sql += ", pmk.name AS maker_name";

			// 2020-07-09 모토 해외거래처
			sql += ", CASE WHEN c.foreign_allalor = 0 THEN d.price ELSE 0 END AS price";
			// Splits amounts by the customer's foreign_allalor flag. With 0, price, sup_amt, vat
			// and tot_amt carry the detail values and price_f and tot_amt_f are 0. With 1, only
			// price_f and tot_amt_f carry price and total, and the other four are 0.
			sql += ", CASE WHEN c.foreign_allalor = 0 THEN d.sup_amt ELSE 0 END AS sup_amt";
			sql += ", CASE WHEN c.foreign_allalor = 0 THEN d.vat ELSE 0 END AS vat";
			sql += ", CASE WHEN c.foreign_allalor = 0 THEN d.tot_amt ELSE 0 END AS tot_amt";
			sql += ", CASE WHEN c.foreign_allalor = 1 THEN d.price ELSE 0 END AS price_f";
			sql += ", CASE WHEN c.foreign_allalor = 1 THEN d.tot_amt ELSE 0 END AS tot_amt_f";
			sql += ", p.unit";

			// 2014.04.16 추가
			// 2014.07.02 추가
			sql += ", ce.name AS cust_charge_name, ce2.name AS cust_charge2_name, cc.name AS cust_cate_name, cc2.name AS cust_cate2_name, cc3.name AS cust_cate3_name";

			// 2014.05.15 추가 - 재고
			sql += ", IFNULL(sc.qty, 0) as jqty";

			// 2014.05.26 추가 - 송장번호 관리
			sql += ", d.invoiceno_cnt, m.invoiceno_moto, m.ocode, DATE_FORMAT(m.deliverydate, '%Y-%m-%d') AS deliverydate_print, d.midx_cnt, d.seq_cnt, m.invoiceno_moto";
			// midx_cnt_yn is 0 when midx_cnt is 0 and 1 for any other value.
			sql += ", case when d.midx_cnt = 0 THEN 0 ELSE 1 END midx_cnt_yn";

            // 2017-06-05 추가(비고)
            sql += " , d.dc_bigo";

            // 2017.06.09 추가(저울 판매단가, 비고)
            sql += " , d.etc_price, d.etc_bigo, c.foreign_allalor";

            // 2020-06-17 수금 국내/해외, 출고량
            sql += " , d.out_allalor_qty, d.out_allalor_box_qty, d.out_allalor_pce_qty";
            // Remaining inbound quantity deducts what already arrived and what was cancelled. The
            // cancelled quantity is split into boxes and pieces using packqty. With packqty 12,
            // box_qty 4, pce_qty 2 and cancel_qty 14 (none received), remain_allalor_box_qty is 4
            // - 1 = 3 and remain_allalor_pce_qty is 2 - 2 = 0. When packqty is 0, the whole
            // cancel_qty comes off the pieces and nothing off the boxes.
            sql += " , (d.qty - d.out_allalor_qty - d.cancel_qty) AS remain_allalor_qty";
            sql += " , (d.box_qty - d.out_allalor_box_qty - IFNULL(CASE WHEN p.packqty = 0 THEN 0 ELSE d.cancel_qty DIV p.packqty END, 0)) AS remain_allalor_box_qty";
            sql += " , (d.pce_qty - d.out_allalor_pce_qty - IFNULL(CASE WHEN p.packqty = 0 THEN d.cancel_qty ELSE MOD(d.cancel_qty, p.packqty) END, 0)) AS remain_allalor_pce_qty";
            // 입고확인
            sql += " , d.warehousinng_allalor";
            // 양식장 구매가 예정 금액
            sql += " , p.packqty, p.bowlpackqty";
            // 20221024 모토 입고운임단가
            sql += " , d.chrriage_i_allalor, d.tariff_f_allalor, d.vat_f_allalor, d.exchange_f_allalor";
            sql += " , d.chrriage_f_allalor, d.commission_f_allalor";
            sql += " , d.tax_type, c.vattype";
            sql += " , d.sup_amt_allalor, d.vat_allalor, d.tot_amt_allalor, d.calc_cost_allalor, m.gcode";
            // IFNULL turns a missing warehousing number into an empty string, so the column never
            // holds NULL.
            sql += " , d.warehousinng_allalor_seq, IFNULL(d.warehousinng_allalor_num, '') AS warehousinng_allalor_num, d.warehousinng_allalor_yn, d.warehousinng_allalor_date";
            // 20221114 출고수량에 출고0짜리 포함여부 추가
            sql += " , d.out_tot_qty, d.out_zero_qty";

            // The fourteen opening parentheses match the fourteen fixed JOINs from the detail
            // table through customer_category3. Each of those JOINs closes one of them.
            sql += " FROM " + froms + "((((((((((((((" + m_TableName_M + " AS m";
			sql += " INNER JOIN " + m_TableName_D + " AS d ON (m.midx = d.midx))";
			sql += " INNER JOIN customers AS c ON (m.ccode = c.code))";
			sql += " INNER JOIN employees AS e ON (m.charge_code = e.code))";
			sql += " INNER JOIN product_m AS p ON (d.pcode = p.code))";

			// 2015.07.14 변경
			// 지점 제품단가 정보 가져오도록 변경
			sql += " INNER JOIN product_d AS pd ON (pd.pcode = d.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode + "))";

			// All joins in this chain except stock, project and shop orders are INNER, so a detail
			// line missing any of those lookup rows drops out of the result.
			sql += " INNER JOIN product_maker as pmk on (p.maker_code = pmk.code))";
			// 2016.02.06 운송구분 추가
			sql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS cd ON (cd.cate_code = 16 AND cd.code = m.freight_term" + GMod.GetTransWhr("cd") + "))";

			// 2014.05.15 변경 - 재고
			if (GVar.ConfigDB.AddonWms)
			{
				// With WMS enabled, stock rows for the product, office and chosen warehouse are
				// summed into one row before joining, so jqty is a total. IFNULL in the select
				// list turns a product with no stock row into 0.
				sql += " LEFT JOIN (SELECT a.pcode, a.ocode, a.scode, SUM(a.qty) AS qty FROM stock_current AS a";
				sql += " WHERE";
				sql += " a.scode = " + iStoreHouseCode;
				sql += " GROUP BY a.pcode, a.ocode, a.scode) AS sc ON (p.code = sc.pcode AND sc.ocode = " + GVar.LoginUser.OfficeCode +
						" AND sc.scode = " + iStoreHouseCode + "))";
			}
			else
			{
				// Without WMS, stock_current is joined directly on product, office and warehouse.
				sql += " LEFT JOIN stock_current AS sc ON (p.code = sc.pcode AND sc.ocode = " + GVar.LoginUser.OfficeCode + " AND sc.scode = " + iStoreHouseCode + "))";
			}

			sql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";

			// 2014.04.16 추가
			// 2014.07.02 추가
			sql += " INNER JOIN employees AS ce ON (c.charge_code = ce.code))";
			sql += " INNER JOIN employees AS ce2 ON (c.charge_code2 = ce2.code))";
			sql += " INNER JOIN customer_category AS cc ON (cc.code = c.cust_cate_code))";
			sql += " INNER JOIN customer_category2 AS cc2 ON (cc2.code = c.cust_cate2_code))";
			sql += " INNER JOIN customer_category3 AS cc3 ON (cc3.code = c.cust_cate3_code))";
			
			// Joined only while the product group 1 combo has a selection, the same test that
			// added its parenthesis and that guards the pc2 condition in the WHERE part.
			if (cmbProductGroup1.SelectedIndex > 0)
			{
				sql += " INNER JOIN product_category2 AS pc2 ON (p.prod_cate_code2 = pc2.code))";
			}
			// 2014-10-05 추가됨
			if (cmbProductGroup2.SelectedIndex > 0)
			{
				// Same pairing as group 1: the pc3 join, its parenthesis and its WHERE condition
				// share the SelectedIndex > 0 test.
				sql += " INNER JOIN product_category3 AS pc3 ON (p.prod_cate_code3 = pc3.code))";
			}
			
			// 2013.09.24 추가(프로젝트)
			if (GVar.ConfigDB.AddonProjectManage)
			{
				// The const_name column selected earlier reads from this alias, so both depend on
				// the same AddonProjectManage flag.
				sql += " LEFT JOIN constrt AS g ON (m.gcode = g.code))";	//2018-02-23
			}
			// 2014-12-18 오픈마트
			if (GVar.ConfigDB.AddonShopManage && m_BizMode == BizMode.SALE)
			{
				// The shop order state filter further down reads s.ord_cancel and s.deposit, so it
				// runs under this same condition.
				sql += " LEFT JOIN sale_ord_s AS s ON (m.midx = s.midx))";
			}


			// 20220207 가져오기, 입고확인을 편하게 위한 추가
			sAllalor_Sql = sql;



			// sAllalor_Sql is captured just before this, so it holds the SELECT and FROM parts
			// without any WHERE.
			sql += " WHERE ";
			// The office condition is always first, so every later clause can start with " AND".
			wheres = " m.ocode = " + GVar.LoginUser.OfficeCode;

			// 날짜 형식
			if (cmbType.SelectedIndex == 0)
			{
				wheres += " AND m.orddate";
			}
			else
			{
				wheres += " AND m.deliverydate";
			}
			// BETWEEN includes both ends. The date column chosen here by cmbType (index 0 order
			// date, otherwise delivery date) is also the one used for ORDER BY.
			wheres += string.Format(" BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

			// 2015-09-15 수정
			if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
			{
				if (!(fbCustomersBuy.Code.Equals(string.Empty)) && fbCustomersBuy.Code != null) 
				{
					wheres += string.Format(" AND m.ccode = {0}", fbCustomersBuy.Code);
				}
			}
			else
			{
				// A multi-selection text is appended right after the column as a ready-made
				// comparison. The single code is used only when there is no multi-selection.
				wheres += string.Format(" AND m.ccode {0}", fbCustomersBuy.ResultMutiCode);
			}
			// The customer-employee filter applies only when neither a single customer nor a
			// multi-selection is set. cmbUserType index 0 picks charge_code and any other picks
			// charge_code2.
			if (fbCustomersBuy.Code == string.Empty)																	// 여러거래처를 선택하는 경우 영업사원은 조회조건에서 제외
			{
				// 2015-09-15 다중구매거래처코드 검색의 경우 영업사원 검색을 하지 않는다.
				if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
				{
					// 2015.12.17 추가
					if (fbEmployees_cust.Code != string.Empty)
					{
						// 담당1
						if (cmbUserType.SelectedIndex == 0)
						{
							wheres += " AND " + "c.charge_code = " + fbEmployees_cust.Code;
						}
						// 담당2
						else
						{
							wheres += " AND " + "c.charge_code2 = " + fbEmployees_cust.Code;
						}
					}
				}
			}
			// 2014.07.02 추가
			if (cmbCustomerCategory.SelectedItems.Count > 0)
			{
				// The combo's text from GetComboBoxEditString(false) is appended after the column
				// as its comparison.
				wheres += string.Format(" AND c.cust_cate_code {0} ", cmbCustomerCategory.GetComboBoxEditString(false));
			}
			// 2014.07.02 추가
			if (cmbCustomerCategory2.SelectedItems.Count > 0)
			{
				wheres += string.Format(" AND c.cust_cate2_code {0} ", cmbCustomerCategory2.GetComboBoxEditString(false));
			}
			// 2014.07.02 추가
			if (cmbCustomerCategory3.SelectedItems.Count > 0)
			{
				wheres += string.Format(" AND c.cust_cate3_code {0} ", cmbCustomerCategory3.GetComboBoxEditString(false));
			}

			// 2013.09.24 추가(프로젝트)
			if (fbEmployees_delivery.Code != string.Empty)
			{
				wheres += " AND " + "m.charge_code_delivery = " + fbEmployees_delivery.Code;
			}
			if (fbProject.Code != string.Empty)
			{
				wheres += " AND " + "m.gcode = " + fbProject.Code;
			}
			if (fbEmployees_ord.Code != string.Empty)
			{
				wheres += " AND " + "m.charge_code = " + fbEmployees_ord.Code;
			}
            // 2015-09-15 수정
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                // An exact product code takes precedence. The name, category and group conditions
                // below are used only when no positive code is set, and they combine with AND.
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    wheres += " AND " + "p.code = " + fbProduct.Code;
                }
                else
                {
                    if (fbProduct.Text != string.Empty)
                    {
                        // No % is added, so the name must match the typed text exactly unless it
                        // contains wildcards. Backslashes and quotes are doubled to stay inside
                        // the literal.
                        wheres += " AND " + "p.name LIKE " + "'" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
                    }
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        // Category matches by prefix of pc.code2, so a parent category also finds
                        // its children.
                        wheres += " AND " + "pc.code2 LIKE " + "'" + cmbProductCategory.SelectedValue + "%'";
                    }

                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        wheres += " AND " + "pc2.code = " + cmbProductGroup1.SelectedValue;
                    }
                    // 2014-10-05 추가됨
                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        wheres += " AND " + "pc3.code = " + cmbProductGroup2.SelectedValue;
                    }
                }
            }
            else
            {
                wheres += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);
            }
            // 2020-06-17 수금 국내/해외, 출고량
            if (cmbOutStayType.SelectedIndex > 0)
            {
                // Combo positions map to warehousing states out of order: 1→0, 2→3, 3→1, 4→2. Per
                // the grid labels, that is unprocessed, quantity check, ready, completed.
                if (cmbOutStayType.SelectedIndex == 1)
                {
                    wheres += " AND d.warehousinng_allalor = 0";
                }
                else if (cmbOutStayType.SelectedIndex == 2)
                {
                    wheres += " AND d.warehousinng_allalor = 3";
                }
                else if (cmbOutStayType.SelectedIndex == 3)
                {
                    wheres += " AND d.warehousinng_allalor = 1";
                }
                else if (cmbOutStayType.SelectedIndex == 4)
                {
                    wheres += " AND d.warehousinng_allalor = 2";
                }
            }

            if (txtMemo.Text != string.Empty)
			{
				// The memo text is matched anywhere in four columns. The ORs are wrapped in
				// parentheses so they form a single AND term.
				string sMemo = txtMemo.Text.Replace("\\", "\\\\").Replace("'", "''");
				wheres += " AND " + "(" + "m.remarks LIKE " + "'%" + sMemo + "%'";
				wheres += " OR " + "m.consignee_name LIKE " + "'%" + sMemo + "%'";
				wheres += " OR " + "m.midx LIKE " + "'%" + sMemo + "%'";
				wheres += " OR " + "d.midx_cnt_sync LIKE " + "'%" + sMemo + "%'";
				wheres += " )";
			}

			// 2020-04-08 송장번호 검색기능
			if (txtInvoiceno_Moto.Text != string.Empty)
			{
				wheres += " AND m.invoiceno_moto LIKE " + "'%" + txtInvoiceno_Moto.Text.Replace("\\", "\\\\").Replace("'", "''") + "%'";
			}

			// 출고상태
			int iCheckedCnt = GetCheckedCount();
			StringBuilder sbOutWhere = new StringBuilder();

			// The outgoing-state condition is added only when fewer than all m_chkOutTypes are
			// checked. With all checked, no restriction applies. Parentheses are added only for
			// two or more checked boxes, so their ORs stay under one AND.
			if (iCheckedCnt < m_chkOutTypes.Length)
			{
				bool isAppand = false;
				sbOutWhere.Append(" AND ");

				if (iCheckedCnt > 1)
				{
					sbOutWhere.Append("(");
				}
				// 2013.12.04 설정추가
				// 수량이 0일 때 완납처리에 체크되어있을 경우
				// 수량이 0이어도 완납 조건에 검색되는 듯
				if (GMod.GetUserConfig("SaleOrderSaveUC_" + m_BizMode.ToString(), 1).GetValue("수량0개완납처리", "FALSE").ToUpper() == "TRUE")
				{
					
					// With the zero-quantity-completion setting on, a zero-quantity line counts as
					// open while out_zero_qty is 0 and as completed once it is nonzero. Without
					// the setting (else branch), every zero-quantity line is open.
					if (chkOutType1.IsChecked == true)
					{
						isAppand = true;
						// 20230607 : 20221114  출고수량에 출고0짜리 포함여부 추가
						sbOutWhere.Append("(ABS(d.qty) > ABS(d.out_tot_qty) OR (ABS(d.qty) = 0 and ABS(d.out_zero_qty) = 0))");
					}
					if (chkOutType2.IsChecked == true)
					{
						if (isAppand)
						{
							sbOutWhere.Append(" OR ");
						}
						else
						{
							isAppand = true;
						}
						// 20230607 : 20221114  출고수량에 출고0짜리 포함여부 추가
						sbOutWhere.Append("(ABS(d.qty) <= ABS(d.out_tot_qty) AND d.delivery_qty <> 0 OR (ABS(d.qty) = 0 and ABS(d.out_zero_qty) > 0))");
					}
					if (chkOutType3.IsChecked == true)
					{
						if (isAppand)
						{
							sbOutWhere.Append(" OR ");
						}
						else
						{
							isAppand = true;
						}
						// Cancelled lines match on any nonzero cancel_qty and can also match the
						// open or completed terms.
						sbOutWhere.Append("d.cancel_qty <> 0");
					}
				}
				else
				{
					if (chkOutType1.IsChecked == true)
					{
						isAppand = true;
						// Open means less shipped than ordered: qty 10 with out_tot_qty 4
						// qualifies, and 10 with 10 does not.
						sbOutWhere.Append("(ABS(d.qty) > ABS(d.out_tot_qty) OR d.qty = 0)");
					}
					if (chkOutType2.IsChecked == true)
					{
						if (isAppand)
						{
							sbOutWhere.Append(" OR ");
						}
						else
						{
							isAppand = true;
						}

						sbOutWhere.Append("(ABS(d.qty) <= ABS(d.out_tot_qty) AND d.delivery_qty <> 0)");
					}

					if (chkOutType3.IsChecked == true)
					{
						if (isAppand)
						{
							sbOutWhere.Append(" OR ");
						}
						else
						{
							isAppand = true;
						}
						sbOutWhere.Append("d.cancel_qty <> 0");
					}
				}

				if (iCheckedCnt > 1)
				{
					sbOutWhere.Append(")");
				}
			}

			if (cmbOrdState.SelectedIndex > 0)
			{
				// Order state is the combo index minus 2: index 1 gives -1, index 2 gives 0 and
				// index 3 gives 1. Index 0 adds no filter.
				wheres += string.Format(" AND m.ordstate = {0}", (cmbOrdState.SelectedIndex - 2));
			}

			if (GVar.ConfigDB.AddonShopManage && m_BizMode == BizMode.SALE)
			{
				// Cases 2 to 5 require a deposit and set ordstate to the case number minus 2. Case
				// 1 means no deposit, case 6 means cancelled, and case 0 means no filter.
				switch (cmbShopOrdState.SelectedIndex)
				{
					case 0:
						break;
					case 1:
						wheres += " AND s.ord_cancel = 0";
						wheres += " AND s.deposit = 0";
						break;
					case 2:
						wheres += " AND s.ord_cancel = 0";
						wheres += " AND s.deposit = 1";
						wheres += " AND m.ordstate = 0";
						break;
					case 3:
						wheres += " AND s.ord_cancel = 0";
						wheres += " AND s.deposit = 1";
						wheres += " AND m.ordstate = 1";
						break;
					case 4:
						wheres += " AND s.ord_cancel = 0";
						wheres += " AND s.deposit = 1";
						wheres += " AND m.ordstate = 2";
						break;
					case 5:
						wheres += " AND s.ord_cancel = 0";
						wheres += " AND s.deposit = 1";
						wheres += " AND m.ordstate = 3";
						break;
					case 6:
						wheres += " AND s.ord_cancel = 1";
						break;
				}
			}

			// 거래처그룹 쿼리 변경
			if (string.IsNullOrEmpty(fbCustomersBuy2.ResultMutiCode))
			{
				if (!string.IsNullOrEmpty(fbCustomersBuy2.Code))
				{
					// The second customer box filters on the product's cust_buy_code_d in
					// product_d, not on the order's customer.
					wheres += string.Format(" AND pd.cust_buy_code_d = {0}", fbCustomersBuy2.Code);
				}
			}
			else
			{
				wheres += " AND pd.cust_buy_code_d " + fbCustomersBuy2.ResultMutiCode;
			}

			// m_sOrderRequest keeps the WHERE conditions and outgoing-state filter without the
			// keyword WHERE or ORDER BY, so other code can append it after its own WHERE.
			sql += wheres;

			// 화면조회
			m_sOrderRequest = wheres + sbOutWhere.ToString();

			sql += sbOutWhere.ToString();

			if (cmbType.SelectedIndex == 0)
			{
				// Sorting by date, midx and seq keeps each order's lines in sequence for the midx
				// grouping applied after binding.
				sql += " ORDER BY m.orddate, m.midx, d.seq";
			}
			else
			{
				sql += " ORDER BY m.deliverydate, m.midx, d.seq";
			}

			try
			{
				// On failure the cursor is reset and the error is reported, and m_dtTable stays
				// null.
				m_dtTable = GVar.Db.GetDataTable(sql);
			}
			catch (Exception ex)
			{
				this.Cursor = System.Windows.Input.Cursors.Arrow;
				GMod.ExceptionCommon(ex);
				return;
			}

			this.Cursor = System.Windows.Input.Cursors.Arrow;

			if (m_dtTable.Rows.Count == 0)
			{
				// With no rows, m_dtTable is an empty table but the grid stays unbound.
				MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, false, 1000);
				return;
			}

			// 2014.05.15 추가
			if (m_dtTable.Columns.IndexOf("keepqty") == -1)
			{
				// keepqty and key_hidden are added when the query did not return them, so later
				// code can assume both exist.
				DataColumn dc1 = new DataColumn("keepqty", typeof(double));
				m_dtTable.Columns.Add(dc1);
			}

			if (m_dtTable.Columns.IndexOf("key_hidden") == -1)
			{
				DataColumn dc2 = new DataColumn("key_hidden", typeof(string));
				m_dtTable.Columns.Add(dc2);
			}
			// RefreshSheetStock_Allalor runs only when the keep-quantity column is visible and its
			// checkbox is ticked, and it runs before the table is bound.
			if (col_keepqty.Visible && chkKeepQty.IsChecked == true)
			{
				RefreshSheetStock_Allalor();
			}
			// The primary key on midx and seq is set after the extra columns are added and before
			// the grid gets the table.
			GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "midx", "seq" });
			dataGrid1_Allalor.ItemsSource = m_dtTable;

			if (m_dtTable.Rows.Count > 0)
			{
				// Grouping by midx shows each order's lines together, and all groups start
				// expanded.
				dataGrid1_Allalor.Columns["midx"].GroupIndex = 0;
				dataGrid1_Allalor.ExpandAllGroups();
			}

			if (m_dtTable.Rows.Count > 0)
			{
				MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_VIEW_SUCC, false, 1000);
			}
		}

		/// <summary>
		/// Opens the order of the double-clicked row. An existing panel found by tag is refreshed
		/// with that midx, and otherwise a new SaleOrderSaveUC is created and shown. Only left
		/// clicks on rows with a midx do anything.
		/// </summary>
		private void dataGrid1_Allalor_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			int FOREIGN_YN = 0;

			if (e.ChangedButton != MouseButton.Left)
			{
				return;
			}
			DataRowView selected = dataGrid1_Allalor.GetRow(dataGrid1_Allalor.View.FocusedRowHandle) as DataRowView;
			if (selected == null)
			{
				return;
			}
			if (selected["midx"].ToString() == string.Empty)
			{
				return;
			}
			string sRefKey = string.Empty;
			// With AddonAllalor, a foreign row uses the separate foreign tag and passes 1 as
			// FOREIGN_YN, so domestic and foreign orders open in different panels. Without
			// AddonAllalor, the domestic tag is always used.
			if (GVar.ConfigDB.AddonAllalor)
			{
				if (Convert.ToBoolean(selected["foreign_allalor"]) == false)
					sRefKey = "SaleOrderSaveUC_BUY";
				else
				{
					sRefKey = "SaleOrderSaveUC_BUY_Foreign";
					FOREIGN_YN = 1;
				}
			}
			else
			{
				sRefKey = "SaleOrderSaveUC_BUY";
			}

			if (selected != null)
			{
				SaleOrderSaveUC SaleOrderSaveUCT = null;
				SaleOrderSaveUCT = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName(sRefKey, true) as SaleOrderSaveUC;
				if (SaleOrderSaveUCT == null)
				{
					SaleOrderSaveUCT = new SaleOrderSaveUC(m_BizMode, int.Parse(selected["midx"].ToString()), FOREIGN_YN);
					((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(SaleOrderSaveUCT);
				}
				else
				{
					// A panel that already exists is only refreshed to the new midx, so FOREIGN_YN
					// is not passed on this path.
					SaleOrderSaveUCT.RefreshDataTable(int.Parse(selected["midx"].ToString()), false);
				}
			}
		}

		/// <summary>
		/// Supplies values for columns not backed by m_dtTable. etc_price times qty gives the
		/// total, for example 3 × 2500 = 7500, and the total stays unset when either value is null.
		/// The two code columns become labels: 0/1 for domestic or overseas, 0 to 3 for warehousing
		/// state. Any other code shows an empty string.
		/// </summary>
		private void dataGrid1_Allalor_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
		{
			if ((e.IsGetData))
			{
				if (e.Column == col_m_etc_tot)
				{
					if (e.GetListSourceFieldValue("qty") != DBNull.Value && e.GetListSourceFieldValue("etc_price") != DBNull.Value)
					{
						double qty = System.Convert.ToDouble(e.GetListSourceFieldValue("qty"));
						double price = System.Convert.ToDouble(e.GetListSourceFieldValue("etc_price"));
						e.Value = (qty * price);
					}
				}
				else if (e.Column == col_m_foreign_allalor_name)
				{
					string strresult = string.Empty;
					if (e.GetListSourceFieldValue("foreign_allalor") != DBNull.Value)
					{
						int result = Convert.ToInt32(e.GetListSourceFieldValue("foreign_allalor"));
						if (result == 0)
						{
							strresult = "국내";
						}
						else if (result == 1)
						{
							strresult = "해외";
						}

						e.Value = strresult;
					}
				}
				else if (e.Column == col_m_warehousinng_allalor_name)
				{
					string strresult = string.Empty;
					if (e.GetListSourceFieldValue("warehousinng_allalor") != DBNull.Value)
					{
						int result = Convert.ToInt32(e.GetListSourceFieldValue("warehousinng_allalor"));
						if (result == 0)
						{
							strresult = "미처리";
						}
						else if (result == 1)
						{
							strresult = "입고준비";
						}
						else if (result == 2)
						{
							strresult = "입고완료";
						}
						// 20221014 - 수량체크 추가
						else if (result == 3)
						{
							strresult = "수량체크";
						}

						e.Value = strresult;
					}
				}

			}
		}

		private void dataGrid1_Allalor_SelectionChanged(object sender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs e)
		{
		}

		/// <summary>
		/// Finds a row by reference in m_dtTable.Rows and returns its index there, or -1 when
		/// absent. The index follows table order, not the grid's sorting or grouping.
		/// </summary>
		private int GetRowHandle(DataRow _ProdFindRowT)
		{
			int iRowHandle = -1;

			for (int i = 0; i < m_dtTable.Rows.Count; i++)
			{
				DataRow dr = m_dtTable.Rows[i];
				if (_ProdFindRowT == dr)
				{
					iRowHandle = i;
					break;
				}
			}

			return iRowHandle;
		}

		// 2020-06-30 입고확인
		private void btnReceiving_Allalor_Click(object sender, RoutedEventArgs e)
		{
            // The permission check on the receiving window comes before any data checks.
            if (!GVar.Auth.CheckAuth("AllalorOrderReceivingCheckWindow", AuthorityType.VIEW_OR_USE, false))
			{
				return;
			}

			bool bCheckForeignYn = false;
			DataTable dtSource = null;

			if (!Receiving_Allalor_Valid(out bCheckForeignYn))
			{
				return;
			}

			// Clone copies only the schema, so dtSource holds just the selected rows with a
			// nonzero midx, sorted by midx then seq through the view.
			dtSource = m_dtTable.Clone();
			foreach (DataRowView drv in dataGrid1_Allalor.SelectedItems)
			{
				if (GMod.ConvertToInt(drv.Row["midx"]) != 0)
				{
					dtSource.ImportRow(drv.Row);
				}
			}
			if (dtSource.Rows.Count == 0)
			{
				return;
			}

			DataView dataView = dtSource.DefaultView;

			dataView.Sort = "midx, seq";
			dtSource = dataView.ToTable();

			AllalorOrderReceivingCheckWindow AllalorOrderReceivingCheckWindow = new AllalorOrderReceivingCheckWindow(dtSource, bCheckForeignYn);
			AllalorOrderReceivingCheckWindow.Owner = Owner;

			bool? b = AllalorOrderReceivingCheckWindow.ShowDialog();
			if (b == null || b == false)
			{
				return;
			}
			// The dialog's table is copied before ReceivingAfter uses it, so later changes do not
			// touch the dialog's own table.
			DataTable dt = AllalorOrderReceivingCheckWindow.m_dtTable.Copy();

			ReceivingAfter(dt);
		}

		/// <summary>
		/// 입고확인 창을 실행하기 전에
		/// 체크해야할 조건이 충족되는지 미리 체크하는 메서드
		/// </summary>
		private bool Receiving_Allalor_Valid(out bool _bCheckForeignYn)
		{
			// Requires a loaded, non-empty m_dtTable and a selection. Among selected rows with a
			// midx, domestic and foreign rows cannot be mixed. States 0 and 3 may be processed
			// together, but not with states 1 or 2, and at least one 0 or 3 row is needed.
			// Example: rows in states 0 and 3 pass, while 0 and 2 fail. _bCheckForeignYn reports
			// whether any selected row is foreign.
			bool bPass = false;
			bool bPass2 = false;
			bool bCheckYn = false;
			_bCheckForeignYn = false;
			// 체크미비 리턴
			if (m_dtTable == null)
			{
				MessageBox.Show("입고처리할 자료를 조회하여 주십시오.", "확인");
				return false;
			}
			if (m_dtTable.Rows.Count == 0)
			{
				MessageBox.Show("입고처리할 자료를 조회하여 주십시오.", "확인");
				return false;
			}
			if (dataGrid1_Allalor.SelectedItems.Count == 0)
			{
				MessageBox.Show("입고처리할 자료를 선택하여 주십시오.", "확인");
				return false;
			}

			// 조건충족 미비 리턴
			foreach (DataRowView drv in dataGrid1_Allalor.SelectedItems)
			{
				if (GMod.ConvertToInt(drv.Row["midx"]) != 0)
				{
					// 20231026 - 국내/해외 미체크건 체크에 걸리던것 수정, 1회전 하면서 따로 담아놓고 2회전 을 돌려서 따로 체크 해주도록 변경
					if (GMod.ConvertToInt(drv.Row["foreign_allalor"]) == 0)
					{
						bCheckYn = true;
					}
					else if (GMod.ConvertToInt(drv.Row["foreign_allalor"]) == 1)
					{
						_bCheckForeignYn = true;
					}

					// 06.30 기준으로 처리상태 3가지 
					// 0은 미처리 1은 입고준비, 2는 입고완료
					if (GMod.ConvertToInt(drv.Row["warehousinng_allalor"]) == 0)
					{
						bPass = true;
					}
					// 20221024 입고차이수량 체크 추가
					else if (GMod.ConvertToInt(drv.Row["warehousinng_allalor"]) == 3)
					{
						bPass = true;
					}
					else if (GMod.ConvertToInt(drv.Row["warehousinng_allalor"]) == 1)
					{
						bPass2 = true;
					}
					else if (GMod.ConvertToInt(drv.Row["warehousinng_allalor"]) == 2)
					{
						bPass2 = true;
					}
				}
			}
			if (bCheckYn && _bCheckForeignYn)
			{
				MessageBox.Show("[국내/해외]거래처 동시 처리는 불가합니다.", "확인");
				return false;
			}
			if (bPass && bPass2)
			{
				MessageBox.Show("[입고미처리&수량체크]상태인 자료만 처리 가능합니다.", "확인");
				return false;
			}
			if (!bPass)
			{
				MessageBox.Show("[입고미처리&수량체크]상태인 자료가 선택되지 않았습니다.", "확인");
				return false;
			}
			return true;
		}
	}
}

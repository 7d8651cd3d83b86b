/*
 * Rebuilds the rows of the receipt-sheet grid from the database. The first query groups sale lines
 * from the table named by m_table2 per customer, office, receipt number and line key. It joins
 * customers, bizmoashot and, with the project add-on, constrt, and filters by the screen's date,
 * customer, employee, office and project pickers. The second query lists customers in sale_m with
 * lines still at receipt_yn = 0. Each grouped row is appended to the shared m_dtTable unless the
 * standard print mode finds its customer in that second list. The grid is refreshed last.
 */
#region

using System.Data;
using System.Windows;
using System.Windows.Controls;
using MjLib.DB;
using System;
using J3Main.Modules;
using J3Main.UserControls;
using MjWpfControls;
using DataTable = System.Data.DataTable;

#endregion

namespace J3Main
{
	public partial class ReceiptManageUC : MdiChildCommon
	{
		#region 매출전표 재생성(매출전표 출력시 DB Table 생성)

		/// <summary>
		/// Works on m_dtTable in place, adding four columns and appending rows. The table must
		/// therefore already hold every other column written below, such as ccode, pname, mkey,
		/// cust_alias and sort_receipt.
		/// </summary>
		private void Refresh_sheetRecv()
		{
			// Each row here is one grouped result of the first query and becomes at most one row
			// of m_dtTable.
			DataTable dt2; // 전표 알고 있는 결과 집합

			#region 전표 알고 있는 거래 구하기

			string SQLStatement = string.Empty;

			// The amounts are summed over every line in a group. maxdate is the latest deal date
			// and data_created is the earliest creation time of those lines.
			SQLStatement = "SELECT a.ccode, b.comp_name, b.comp_alias, max(a.dealdate) as maxdate, SUM(a.total) as total";
			SQLStatement += ", SUM(a.dc) AS dc, SUM(a.amount) AS amount, SUM(a.usepoint) AS usepoint, SUM(a.savepoint) AS savepoint";
			SQLStatement += ", MIN(a.data_created) as data_created";
			SQLStatement += ", a.dealnum_recv, a.ocode";
			SQLStatement += ", b.code1 as cust_code1, b.code2 as cust_code2, b.biztype as cust_biztype, b.ceo_name as cust_ceo_name, b.comp_sn as cust_comp_sn";
			SQLStatement += ", b.addr_m as cust_addr_m, b.addr_d as cust_addr_d, b.telno as cust_telno, b.biz_status as cust_biz_status, b.biz_item as cust_biz_item ";
			SQLStatement += ", b.hpno as cust_hpno, b.faxno as cust_faxno, b.email as cust_email, b.remarks as cust_remarks";
			// Every non-aggregated column an add-on puts into the SELECT has a matching GROUP BY
			// entry further down, and the two lists must change together.
			if (GVar.ConfigDB.AddonProjectManage)
			{
				SQLStatement += ", a.gcode, c.const_name";
				SQLStatement += ", c.cust_charge_name AS const_cust_charge_name, c.hpno AS const_hpno, c.faxno AS const_faxno, c.remarks AS const_remarks";
				SQLStatement += ", c.email AS const_email";
			}

			if (GVar.ConfigDB.AddonCMSLink)
			{
				SQLStatement += ", b.cms_bankcode, b.cms_acntnumber, b.cms_accountholder";
			}

			// Picks the grouping key. nidx_com takes complexnum when it is non-empty and falls
			// back to nidx, so lines sharing a complexnum collapse into one row. Otherwise every
			// nidx is its own row. The same check box picks the GROUP BY term and which column the
			// loop copies.
			if (chkSumCom.IsChecked == true)
			{
				SQLStatement += ", CASE WHEN a.complexnum = '' THEN a.nidx ELSE a.complexnum END AS nidx_com";
			}
			else
			{
				SQLStatement += ", a.nidx as nidx_recv";
			}

			if (GVar.ConfigDB.AddonBrinelix1937Yn)
			{
				SQLStatement += ", b.noprintamt";
			}

			if (GVar.ConfigDB.AddonMarsaYn)
			{
				SQLStatement += ", b.memo2";
			}
			// faxyn is '전송' when a bizmoashot row matches bizmoa_code and '미전송' otherwise. The
			// LEFT JOIN keeps sale lines with no match.
			SQLStatement += ", IF(bm.code IS NULL, '미전송', '전송') AS faxyn";

			// The inner joins drop sale lines whose ccode has no customer row. With the project
			// add-on they also drop lines whose gcode has no constrt row.
			SQLStatement += " FROM ((" + m_table2 + " AS a INNER JOIN customers AS b ON (a.ccode = b.code))";
			if (GVar.ConfigDB.AddonProjectManage)
			{
				SQLStatement += " INNER JOIN constrt AS c ON (a.gcode = c.code)";
			}
			SQLStatement += " LEFT JOIN bizmoashot AS bm ON (a.bizmoa_code = bm.code))";
			// BETWEEN includes both ends, so lines dated on the first and last day both count.
			SQLStatement += string.Format(" WHERE a.dealdate between '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

			// Customer filters take precedence in this order: a multi-selection, then a single
			// customer code, and only then the three category combos.
			if ((fbCustomers.ResultMutiCode == "") || (fbCustomers.ResultMutiCode == null))
			{
				if (!fbCustomers.Code.Equals(string.Empty) && fbCustomers.Code != null)
				{
					SQLStatement += string.Format(" AND a.ccode = {0}", fbCustomers.Code);
				}
				else
				{
					if (this.cmbCustomerCategory.SelectedItems.Count > 0)
					{
						// The combo text is appended directly after the column name, so it must
						// bring its own comparison operator and values.
						SQLStatement += string.Format(" AND b.cust_cate_code {0}", FillComboBoxUtil.GetComboBoxEditString(this.cmbCustomerCategory, false));
					}
					if (this.cmbCustomerCategory2.SelectedItems.Count > 0)
					{
						SQLStatement += string.Format(" AND b.cust_cate2_code {0}", FillComboBoxUtil.GetComboBoxEditString(this.cmbCustomerCategory2, false));
					}
					if (this.cmbCustomerCategory3.SelectedItems.Count > 0)
					{
						SQLStatement += string.Format(" AND b.cust_cate3_code {0}", FillComboBoxUtil.GetComboBoxEditString(this.cmbCustomerCategory3, false));
					}
				}
			}
			else
			{
				// ResultMutiCode is likewise appended right after a.ccode and must start with its
				// own operator.
				SQLStatement += string.Format(" AND a.ccode  {0}", fbCustomers.ResultMutiCode);
			}

			// CmbUserType picks the filtered column: 0 is the customer's charge_code, 1 the line's
			// charge_code, 2 data_creator and 3 the customer's charge_code2. Any other index adds
			// no employee filter.
			if (!fbEmployees.Code.Equals(string.Empty) && fbEmployees.Code != null)
			{
				if (CmbUserType.SelectedIndex == 0)
				{
					SQLStatement += string.Format(" AND b.charge_code = {0}", fbEmployees.Code);
				}
				else if (CmbUserType.SelectedIndex == 1)
				{
					SQLStatement += string.Format(" AND a.charge_code = {0}", fbEmployees.Code);
				}
				else if (CmbUserType.SelectedIndex == 2)
				{
					SQLStatement += string.Format(" AND a.data_creator = {0}", fbEmployees.Code);
				}
				else if (CmbUserType.SelectedIndex == 3)
				{
					SQLStatement += string.Format(" AND b.charge_code2 = {0}", fbEmployees.Code);
				}
			}

			// The office is m_iOcode when the Marsa add-on is on or m_bUniqueYn is set, and the
			// login office otherwise. The second query repeats this rule, so both result sets
			// cover the same office.
			if (GVar.ConfigDB.AddonMarsaYn || m_bUniqueYn)
			{
				SQLStatement = SQLStatement + " AND a.ocode = " + m_iOcode.ToString();
			}
			else
			{
				SQLStatement = SQLStatement + " AND a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
			}

			// Only lines whose dealidx and dealidx2 are both zero or null are grouped.
			SQLStatement += " AND (dealidx = 0 or dealidx is null)";
			SQLStatement += " AND (dealidx2 = 0 or dealidx2 is null)";

			if (fbProject.Code != string.Empty)
			{
				SQLStatement = SQLStatement + " AND a.gcode = " + fbProject.Code;
			}

			// The standard mode takes lines that have no receipt number yet; the other mode takes
			// lines that already have one. The standard mode also turns on the customer lookup in
			// the loop.
			if (rdoPrnStand.IsChecked == true)
			{
				SQLStatement += " AND a.dealnum_recv is null";
			}
			else
			{
				SQLStatement += " AND a.dealnum_recv is not null";
			}

			// dealnum_recv is part of the key, so lines with different receipt numbers stay in
			// separate rows.
			SQLStatement += " GROUP BY a.ccode, a.ocode, b.comp_name, b.comp_alias, b.code1, b.code2, b.biztype, b.ceo_name, b.comp_sn, b.addr_m, b.addr_d, b.telno, b.biz_status";
			SQLStatement += ", b.biz_item, b.hpno, b.faxno, b.email, b.remarks";
			SQLStatement += ", a.dealnum_recv";
			if (chkSumCom.IsChecked == true)
			{
				SQLStatement += ", nidx_com";
			}
			else
			{
				SQLStatement += ", a.nidx";
			}
			if (GVar.ConfigDB.AddonProjectManage)
			{
				SQLStatement += ", a.gcode, c.const_name";
				SQLStatement += ", c.cust_charge_name, c.hpno, c.faxno, c.remarks";
				SQLStatement += ", c.email";
			}
			if (GVar.ConfigDB.AddonCMSLink)
			{
				SQLStatement += ", b.cms_bankcode, b.cms_acntnumber, b.cms_accountholder";
			}

			if (GVar.ConfigDB.AddonBrinelix1937Yn)
			{
				SQLStatement += ", b.noprintamt";
			}

			if (GVar.ConfigDB.AddonMarsaYn)
			{
				SQLStatement += ", b.memo2";
			}
			SQLStatement += ", bm.code";

			// Ordering by ccode makes the running receipt numbers assigned in the loop follow
			// customer code order.
			SQLStatement += " ORDER BY a.ccode";

			if (GVar.ConfigDB.AddonProjectManage)
			{
				SQLStatement += ", c.cust_charge_name, c.hpno, c.faxno, c.remarks";
			}

			dt2 = GVar.Db.GetDataTable(SQLStatement, true, false);

			#endregion

			#region 전표 모르고 있는 거래 구하기

			// Only the customer and office filters are repeated here. The category, employee and
			// project filters do not narrow this list, and only its ccode column is read.
			SQLStatement = "";
			SQLStatement += " SELECT a.ccode, MAX(dealdate) AS maxdate";
			SQLStatement += " FROM sale_m AS a";
			SQLStatement += string.Format(" WHERE a.dealdate between '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

			if ((fbCustomers.ResultMutiCode == "") || (fbCustomers.ResultMutiCode == null))
			{
				if (!fbCustomers.Code.Equals(string.Empty) && fbCustomers.Code != null)
				{
					SQLStatement += string.Format(" AND a.ccode = {0}", fbCustomers.Code);
				}
			}
			else
			{
				SQLStatement += string.Format(" AND a.ccode  {0}", fbCustomers.ResultMutiCode);
			}

			if (GVar.ConfigDB.AddonMarsaYn || m_bUniqueYn)
			{
				SQLStatement = SQLStatement + " AND a.ocode = " + m_iOcode.ToString();
			}
			else
			{
				SQLStatement = SQLStatement + " AND a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
			}

			SQLStatement += " AND a.receipt_yn = 0";
			SQLStatement += " GROUP BY a.ccode";
			SQLStatement += " ORDER BY a.ccode";

			var dt = GVar.Db.GetDataTable(SQLStatement, true, false);

			#endregion

			#region 매출전표
			// 번호 정렬 순서 해서 라인번호 부여 하기

			bool bFind = false;

			// iNidx counts the rows added by this call, starting at 1. iDealNum continues from the
			// last existing mkey. For example, with a last mkey of 12 and two passing groups, the
			// new rows get mkey 13 and 14 with suffixes 001 and 002.
			int iNidx = 0;
			int iDealNum = 0;

			if (m_dtTable.Rows.Count > 0)
			{
				// Reads the last row rather than the largest mkey, so rows must already sit in
				// rising mkey order.
				iDealNum = GMod.ConvertToInt(m_dtTable.Rows[m_dtTable.Rows.Count - 1]["mkey"].ToString());
			}

			// DataColumnCollection.Add throws on a name already present, so m_dtTable must not yet
			// contain these four columns.
			var dc = new DataColumn("recv_dealtype", typeof(int));
			m_dtTable.Columns.Add(dc);
			dc = new DataColumn("dealnum_recv", typeof(string));
			m_dtTable.Columns.Add(dc);
			dc = new DataColumn("nidx_recv", typeof(int));
			m_dtTable.Columns.Add(dc);
			dc = new DataColumn("nidx_com", typeof(double));
			m_dtTable.Columns.Add(dc);

			foreach (DataRow dr2 in dt2.Rows)
			{
				bFind = false;
				if (rdoPrnStand.IsChecked == true)
				{
					// Matches customers by comparing ccode as strings, one linear scan of dt for
					// each row of dt2.
					foreach (DataRow dr in dt.Rows)
					{
						if (dr2["ccode"].ToString().Equals(dr["ccode"].ToString()))
						{
							bFind = true;
							break;
						}
					}
				}
				// In standard mode, a customer with an unreceipted sale_m line in range is skipped
				// unless chkPrnDeposit is checked. In the other mode bFind stays false, so every
				// row is added.
				if ((chkPrnDeposit.IsChecked == true) || (bFind == false))
				{
					iNidx++;
					iDealNum++;
					var dr3 = m_dtTable.NewRow();

					dr3["ccode"] = dr2["ccode"];
					dr3["ocode"] = dr2["ocode"];
					dr3["pname"] = Properties.Resources.Str05335;
					// The counter is left-padded to three digits, so 7 becomes 007. PadLeft never
					// truncates, so 1000 keeps all four digits.
					dr3["dealnum"] = Properties.Resources.Str05334 + iNidx.ToString().PadLeft(3, '0');
					dr3["tot_amt"] = dr2["total"];
					dr3["mkey"] = iDealNum;
					dr3["comp_name"] = dr2["comp_name"];
					dr3["comp_alias"] = dr2["comp_alias"];

					dr3["cust_code1"] = dr2["cust_code1"];
					dr3["cust_code2"] = dr2["cust_code2"];
					dr3["cust_biztype"] = dr2["cust_biztype"];
					dr3["cust_ceo_name"] = dr2["cust_ceo_name"];
					dr3["cust_comp_sn"] = dr2["cust_comp_sn"];
					dr3["cust_addr_m"] = dr2["cust_addr_m"];
					dr3["cust_addr_d"] = dr2["cust_addr_d"];
					dr3["cust_telno"] = dr2["cust_telno"];
					dr3["cust_biz_status"] = dr2["cust_biz_status"];
					dr3["cust_biz_item"] = dr2["cust_biz_item"];
					dr3["cust_hpno"] = dr2["cust_hpno"];
					dr3["cust_faxno"] = dr2["cust_faxno"];
					dr3["cust_email"] = dr2["cust_email"];
					dr3["cust_remarks"] = dr2["cust_remarks"];

					if (GVar.ConfigDB.AddonProjectManage)
					{
						dr3["const_alias"] = "[" + dr2["gcode"].ToString() + "] " + dr2["const_name"].ToString();
					}

					// With comp_name "Acme" and cust_code1 "C01", indexes 0, 1 and 5 give "Acme
					// [C01]". Index 2 uses comp_alias with no space before the bracket. Indexes 3
					// and 4 give "[C01] Acme". Any other index leaves cust_alias unset.
					switch (cmbOrderBy1.SelectedIndex)
					{
						case 0:
						case 1:
						case 5:
							dr3["cust_alias"] = dr2["comp_name"].ToString() + " [" + dr2["cust_code1"].ToString() + "]";
							break;
						case 2:
							dr3["cust_alias"] = dr2["comp_alias"].ToString() + "[" + dr2["cust_code1"].ToString() + "]";
							break;
						case 3:
						case 4:
							dr3["cust_alias"] = "[" + dr2["cust_code1"].ToString() + "] " + dr2["comp_name"].ToString();
							break;
					}

					dr3["dealdate"] = dr2["maxdate"];
					dr3["sup_amt"] = dr2["amount"];
					dr3["dc"] = dr2["dc"];
					dr3["data_created"] = dr2["data_created"];
					dr3["dealnum_recv"] = dr2["dealnum_recv"];
					// Only the key column the query produced is copied; the other stays DBNull.
					if (chkSumCom.IsChecked == false)
					{
						dr3["nidx_recv"] = dr2["nidx_recv"];
					}
					else
					{
						dr3["nidx_com"] = dr2["nidx_com"];
					}

					dr3["faxyn"] = dr2["faxyn"];

					// The query always sums the points, but they reach the grid only with the
					// point add-on.
					if (GVar.ConfigDB.AddonPointManage == true)
					{
						dr3["usepoint"] = dr2["usepoint"];
						dr3["savepoint"] = dr2["savepoint"];
					}
					if (GVar.ConfigDB.AddonCMSLink == true)
					{
						dr3["cms_bankcode"] = dr2["cms_bankcode"];
						dr3["cms_acntnumber"] = dr2["cms_acntnumber"];
						dr3["cms_accountholder"] = dr2["cms_accountholder"];
					}

					if (GVar.ConfigDB.AddonBrinelix1937Yn == true)
					{
						dr3["noprintamt"] = dr2["noprintamt"];
					}

					if (GVar.ConfigDB.AddonMarsaYn == true)
					{
						dr3["memo2"] = dr2["memo2"];
					}

					// The sort key is the chosen field, a space, then dealnum, so rows equal on
					// the field fall back to receipt order. For index 3 with code1 "C01" and
					// suffix 002, it is "C01 " followed by that receipt number. Index 1 sorts by
					// dealnum alone.
					switch (cmbOrderBy1.SelectedIndex)
					{
						case 0:
							dr3["sort_receipt"] = dr2["comp_name"]?.ToString() + " " + dr3["dealnum"]?.ToString();
							break;
						case 1:
							dr3["sort_receipt"] = dr3["dealnum"];
							break;
						case 2:
							dr3["sort_receipt"] = dr2["comp_alias"]?.ToString() + " " + dr3["dealnum"]?.ToString();
							break;
						case 3:
							dr3["sort_receipt"] = dr2["cust_code1"]?.ToString() + " " + dr3["dealnum"]?.ToString();
							break;
						case 4:
							dr3["sort_receipt"] = dr2["cust_code2"]?.ToString() + " " + dr3["dealnum"]?.ToString();
							break;
						case 5:
							dr3["sort_receipt"] = dr2["data_created"]?.ToString() + " " + dr3["dealnum"]?.ToString();
							break;
					}

					m_dtTable.Rows.Add(dr3);
				}
			}

			#endregion
			// The grid is refreshed once, after every row has been appended.
			dataGrid1.RefreshData();
		}

		#endregion
	}
}

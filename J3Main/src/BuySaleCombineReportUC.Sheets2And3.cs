/*
 * Builds and post-processes the data for two report sheets that combine purchases, payments, sales
 * and receipts per customer. For sheet 2, Refresh_Sheet2_3 composes one SQL statement, and
 * AddPreBalanceRow2 and CalculateBalance2 then walk the loaded DataTable to add opening-balance
 * rows and running balances, taking opening figures from m_dtTable2_2. For sheet 3, RefreshSheet3
 * builds a shared customer WHERE clause, fills m_dtTable3_1 through Refresh_Sheet3_1 and
 * m_dtTable3_2 through a second query, and only when both hold rows binds dataGrid3 and runs
 * AddPreBalanceRow3 to merge them. Numeric filter values are parsed to integers before being
 * appended to the SQL, and free text goes through EscapeSqlText.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using J3Main.DbObject;
using J3Main.Properties;
using MjLib;
using MjLib.DB;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Scheduler;
using MjWpfForms;
using MjWpfControls;

namespace J3Main
{
	/// <summary>
	/// BuySaleCombineReportUC.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class BuySaleCombineReportUC : MdiChildCommon
	{
		/// <summary>
		/// Prepares user text for embedding inside a single-quoted SQL literal by doubling
		/// backslashes and single quotes. Null becomes an empty string, so callers can concatenate
		/// the result without a null check.
		/// </summary>
		private static string EscapeSqlText(string value)
		{
			if (value == null) return string.Empty;
			// Backslashes are doubled before quotes, so the backslashes added for quotes are not
			// escaped a second time; for example, a\'b becomes a\\''b.
			return value.Replace("\\", "\\\\").Replace("'", "''");
		}

		/// <summary>
		/// Returns the SQL text without running it. The caller passes the WHERE clause, which must
		/// begin with " WHERE" because every branch appends " AND ..." conditions directly after
		/// it. Each of the four UNION ALL branches yields one row per customer and date, with only
		/// its own amount column non-zero and a type label. The outer query then sums the four
		/// amounts per customer and date.
		/// </summary>
		private string Refresh_Sheet2_3(string _sWHERE)
		{
			string sSql = string.Empty;

			// Selected index 0 keeps the raw deal date (daily rows); any other index formats the
			// date as year-month. The outer GROUP BY a.dealdate then merges all days of one month
			// into a single row.
			string addDic = ((this.cmbGroupBy.SelectedIndex == 0) ? ", s.dealdate" : ", date_format(s.dealdate, '%Y-%m') as dealdate");

			// Adds one opening parenthesis per optional category join, because each of those joins
			// appends its own closing parenthesis. For example, with a category and group 1
			// selected, the FROM becomes "((" + "(((buy_m as s", which matches five closing
			// parentheses.
			string sJoin = string.Empty;
			if (this.cmbProductCategory.SelectedIndex > 0) sJoin += "(";
			if (this.cmbProductGroup1.SelectedIndex > 0) sJoin += "(";
			if (this.cmbProductGroup2.SelectedIndex > 0) sJoin += "(";

			// The outer type column is an empty string, because rows of different types are merged
			// by the SUM.
			sSql = " SELECT a.ccode, a.dealdate, SUM(a.buy_price) as buy_price, SUM(a.pay_price) as pay_price, SUM(a.sale_price) as sale_price, SUM(a.recv_price) as recv_price, '' as type FROM (";
			sSql += " SELECT s.ccode" + addDic;
			// When the VAT checkbox is checked, the full line total is used; otherwise VAT is
			// subtracted, so a line of 11000 with 1000 VAT counts as 10000.
			sSql += this.chkVatInclude1.IsChecked == true ? ", SUM(d.tot_amt) as buy_price" : ", SUM(d.tot_amt - d.vat) as buy_price";
			sSql += ", 0 as pay_price, 0 as sale_price, 0 as recv_price, '매입' as type";
			// Purchase branch: header, detail lines, customer and product are joined, so every
			// product filter below can refer to p, d and c.
			sSql += " FROM " + sJoin + "(((buy_m as s";
			sSql += " INNER JOIN buy_d as d on (s.midx = d.midx))";
			sSql += " INNER JOIN customers as c on (s.ccode = c.code))";
			sSql += " INNER JOIN product_m as p on (d.pcode = p.code))";
			if (this.cmbProductCategory.SelectedIndex > 0) sSql += " INNER JOIN product_category as pc1 on (p.prod_cate_code = pc1.code))";
			if (this.cmbProductGroup1.SelectedIndex > 0) sSql += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code))";
			if (this.cmbProductGroup2.SelectedIndex > 0) sSql += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code))";
			sSql += _sWHERE;

			// A non-empty ResultMutiCode takes precedence over the single product code. It is
			// appended directly after "p.code", so it must already contain the comparison
			// operator.
			if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
			{
				// A code of 0 or less adds no product condition; a non-numeric code makes
				// Int32.Parse throw.
				if (fbProduct.Code != string.Empty && Int32.Parse(fbProduct.Code) > 0) sSql += " AND p.code = " + Int32.Parse(this.fbProduct.Code).ToString();
				
			}
			else
			{
				sSql += string.Format(" AND p.code {0}", fbProduct.ResultMutiCode);
			}
			if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
			{
				if (fbProduct.Code == string.Empty)
				{
					// The name match adds no wildcard of its own, so the whole name must match
					// unless the user typed % or _ themselves.
					if (fbProduct.Text != string.Empty) sSql += " AND p.name LIKE '" + EscapeSqlText(this.fbProduct.Text) + "'";

					// The category is matched as a prefix of code2 and is only applied when no
					// product is picked by code.
					if (this.cmbProductCategory.SelectedIndex > 0) sSql += " AND pc1.code2 LIKE '" + EscapeSqlText(Convert.ToString(this.cmbProductCategory.SelectedValue)) + "%'";

				}
			}
			if (this.cmbProductGroup1.SelectedIndex > 0) sSql += " AND pc2.code = " + Int32.Parse(this.cmbProductGroup1.SelectedValue.ToString()).ToString();
			if (this.cmbProductGroup2.SelectedIndex > 0) sSql += " AND pc3.code = " + Int32.Parse(this.cmbProductGroup2.SelectedValue.ToString()).ToString();

			// User type 0 filters on the employee in charge of the customer; any other type
			// filters on the employee recorded on the detail line.
			if (this.fbEmployees.Code != string.Empty)
			{
				if (this.CmbUserType.SelectedIndex == 0)
				{
					sSql += " AND c.charge_code = " + Int32.Parse(this.fbEmployees.Code).ToString();
				}
				else
				{
					sSql += " AND d.charge_code = " + Int32.Parse(this.fbEmployees.Code).ToString();
				}
			}
			// The project condition is added only when the project add-on is enabled, and applies
			// to the detail line's project code.
			if (GVar.ConfigDB.AddonProjectManage)
			{
				if (this.fbProject.Code != string.Empty)
				{
					sSql += " AND d.gcode = " + Int32.Parse(this.fbProject.Code).ToString();
				}
			}
			// Each branch groups by the raw date; in monthly mode the outer GROUP BY collapses
			// these rows further.
			sSql += " GROUP BY s.ccode, s.dealdate";

			sSql += " UNION ALL";
			// Payments have no product or detail line, so the product filters are not applied
			// here. Discount and used points count toward the amount paid.
			sSql += " SELECT s.ccode" + addDic + ", 0 AS buy_price, SUM(s.amount + s.dc + s.usepoint) as pay_price, 0 as sale_price, 0 as recv_price, '지급' as type";
			sSql += " FROM payment as s";
			sSql += " INNER JOIN customers as c ON (c.code = s.ccode)";

			sSql += _sWHERE;
			if (this.fbEmployees.Code != string.Empty)
			{
				if (this.CmbUserType.SelectedIndex == 0)
				{
					sSql += " AND c.charge_code = " + Int32.Parse(this.fbEmployees.Code).ToString();
				}
				else
				{
					sSql += " AND s.charge_code = " + Int32.Parse(this.fbEmployees.Code).ToString();
				}
			}
			if (GVar.ConfigDB.AddonProjectManage)
			{
				if (this.fbProject.Code != string.Empty)
				{
					sSql += " AND s.gcode = " + Int32.Parse(this.fbProject.Code).ToString();
				}
			}
			sSql += " GROUP BY s.ccode, s.dealdate";

			sSql += " UNION ALL";
			// Sales branch: it mirrors the purchase branch, with the same product, category,
			// employee and project filters and the same VAT rule.
			sSql += " SELECT s.ccode" + addDic + ", 0 as buy_price, 0 as pay_price";
			sSql += chkVatInclude1.IsChecked == true ? ", SUM(d.tot_amt) as sale_price" : ", SUM(d.tot_amt - d.vat) as sale_price";
			sSql += ", 0 as recv_price, '매출' as type";
			sSql += " FROM " + sJoin + "(((sale_m as s";
			sSql += " INNER JOIN sale_d as d on (s.midx = d.midx))";
			sSql += " INNER JOIN customers as c on (s.ccode = c.code))";
			sSql += " INNER JOIN product_m as p on (d.pcode = p.code))";
			if (this.cmbProductCategory.SelectedIndex > 0) sSql += " INNER JOIN product_category as pc1 on (p.prod_cate_code = pc1.code))";
			if (this.cmbProductGroup1.SelectedIndex > 0) sSql += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code))";
			if (this.cmbProductGroup2.SelectedIndex > 0) sSql += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code))";
			sSql += _sWHERE;
			if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
			{
				if (fbProduct.Code != string.Empty && Int32.Parse(fbProduct.Code) > 0) sSql += " AND p.code = " + Int32.Parse(this.fbProduct.Code).ToString();
			}
			else
			{
				sSql += string.Format(" AND p.code {0}", fbProduct.ResultMutiCode);
			}
			if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
			{
				if (fbProduct.Code == string.Empty)
				{
					if (fbProduct.Text != string.Empty) sSql += " AND p.name LIKE '" + EscapeSqlText(this.fbProduct.Text) + "'";

					if (this.cmbProductCategory.SelectedIndex > 0) sSql += " AND pc1.code2 LIKE '" + EscapeSqlText(Convert.ToString(this.cmbProductCategory.SelectedValue)) + "%'";

				}
			}
			if (this.cmbProductGroup1.SelectedIndex > 0) sSql += " AND pc2.code = " + Int32.Parse(this.cmbProductGroup1.SelectedValue.ToString()).ToString();
			if (this.cmbProductGroup2.SelectedIndex > 0) sSql += " AND pc3.code = " + Int32.Parse(this.cmbProductGroup2.SelectedValue.ToString()).ToString();

			if (this.fbEmployees.Code != string.Empty)
			{
				if (this.CmbUserType.SelectedIndex == 0)
				{
					sSql += " AND c.charge_code = " + Int32.Parse(this.fbEmployees.Code).ToString();
				}
				else
				{
					sSql += " AND d.charge_code = " + Int32.Parse(this.fbEmployees.Code).ToString();
				}
			}
			
			if (GVar.ConfigDB.AddonProjectManage)
			{
				if (this.fbProject.Code != string.Empty)
				{
					sSql += " AND d.gcode = " + Int32.Parse(this.fbProject.Code).ToString();
				}
			}

			sSql += " GROUP BY s.ccode, s.dealdate";

			sSql += " UNION ALL";
			// Receipts branch: like payments, it has no product filters, and discounts and used
			// points count as received.
			sSql += " SELECT s.ccode" + addDic + ", 0 as buy_price, 0 as pay_price, 0 as sale_price, SUM(s.amount + s.dc + s.usepoint) as recv_price, '수금' as type";
			sSql += " FROM receive as s";

			sSql += " INNER JOIN customers as c ON (c.code = s.ccode)";
			sSql += _sWHERE;

			if (this.fbEmployees.Code != string.Empty)
			{
				if (this.CmbUserType.SelectedIndex == 0)
				{
					sSql += " AND c.charge_code = " + Int32.Parse(this.fbEmployees.Code).ToString();
				}
				else
				{
					sSql += " AND s.charge_code = " + Int32.Parse(this.fbEmployees.Code).ToString();
				}
			}
			
			if (GVar.ConfigDB.AddonProjectManage)
			{
				if (this.fbProject.Code != string.Empty)
				{
					sSql += " AND s.gcode = " + Int32.Parse(this.fbProject.Code).ToString();
				}
			}
			sSql += " GROUP BY s.ccode, s.dealdate";


			// The outer query sums the four amounts per customer and date, giving at most one row
			// per pair.
			sSql += " ) AS a";
			sSql += " GROUP BY a.ccode, a.dealdate";
			// Ordering by customer and then date keeps each customer's rows together and in date
			// order.
			sSql += " ORDER BY ccode, dealdate";

			return sSql;
		}

		/// <summary>
		/// Fills balance columns on rows that have an empty code, or a subtotal flag of "1", by
		/// copying them from the row just above. Row 0 must not be such a row, since it would read
		/// index -1. The grid update is wrapped in Begin/EndDataUpdate so it refreshes once.
		/// </summary>
		private void CalculateBalance2(DataTable _table)
		{
			int rowCount = _table.Rows.Count;
			dataGrid2.BeginDataUpdate();
			for (int i = 0; i < rowCount; i++)
			{
				// This column test gives the same answer for every row, so the whole table follows
				// one branch. Only tables with isSubTotal also treat flagged rows as carry-over
				// rows.
				if (_table.Rows[i].Table.Columns.Contains("isSubTotal"))
				{
					if (_table.Rows[i]["code"].ToString() == string.Empty || _table.Rows[i]["isSubTotal"].ToString() == "1")
					{
						_table.Rows[i]["buy_balance"] = _table.Rows[i - 1]["buy_balance"];
						_table.Rows[i]["sale_balance"] = _table.Rows[i - 1]["sale_balance"];

						_table.Rows[i]["setoff_balance"] = _table.Rows[i - 1]["setoff_balance"];
					}
				}
				else
				{
					if (_table.Rows[i]["code"].ToString() == string.Empty)
					{
						_table.Rows[i]["buy_balance"] = _table.Rows[i - 1]["buy_balance"];
						_table.Rows[i]["sale_balance"] = _table.Rows[i - 1]["sale_balance"];
						_table.Rows[i]["setoff_balance"] = _table.Rows[i - 1]["setoff_balance"];
					}
				}
			}
			dataGrid2.EndDataUpdate();
		}

		/// <summary>
		/// Walks rows sorted by customer. At each new customer code it writes an opening-balance
		/// row using the balances found for that code in m_dtTable2_2 (zero if not found). Each
		/// following row with a customer code gets running buy, sale and setoff balances. The grand
		/// totals and the customer count are added onto the values the fields already hold.
		/// </summary>
		private void AddPreBalanceRow2(DataTable _table)
		{
			// Starts at 0, so a first row whose code is 0 is handled as a continuation rather than
			// as a new customer.
			int cust_code = 0;
			int rowCount = _table.Rows.Count;
			double setoff_balance = 0;
			double buy_balance = 0;
			double sale_balance = 0;

			dataGrid2.BeginDataUpdate();
			for (int i = 0; i < rowCount; i++)
			{
				// The cast requires the code column to hold an Int32; DBNull or another type
				// throws here.
				if (cust_code != (int)_table.Rows[i]["code"])
				{
					cust_code = (int)_table.Rows[i]["code"];

                    DataRow drNew;

                    // A row with a deal date is a transaction, so a new row is built and later
                    // inserted before it. A row without a deal date is reused as the opening row
                    // in place.
                    if (_table.Rows[i]["dealdate"] != DBNull.Value && _table.Rows[i]["dealdate"].ToString() != string.Empty)
                    {
                        drNew = _table.NewRow();
                    }
                    else
                    {
                        drNew = _table.Rows[i];
                    }

					drNew["code"] = cust_code;
					drNew["code1"] = _table.Rows[i]["code1"];
					drNew["comp_name"] = _table.Rows[i]["comp_name"];
					drNew["comp_alias"] = _table.Rows[i]["comp_alias"];
					drNew["dealdate"] = _table.Rows[i]["dealdate"];
					drNew["telno"] = _table.Rows[i]["telno"];
					drNew["hpno"] = _table.Rows[i]["hpno"];
					drNew["faxno"] = _table.Rows[i]["faxno"];
					drNew["address"] = _table.Rows[i]["address"];
					drNew["ceo_name"] = _table.Rows[i]["ceo_name"];
					drNew["type"] = Properties.Resources.Str04009;
					// The opening balance comes from m_dtTable2_2 by customer code, and the setoff
					// is sale minus buy. For example, buy 100 and sale 300 give a setoff of 200.
					if (m_dtTable2_2 != null && m_dtTable2_2.Rows.Count > 0)
					{
						DataRow[] drFind = null;
						drFind = m_dtTable2_2.Select("code = " + drNew["code"]);
						if (drFind != null && drFind.Length > 0)
						{
							buy_balance = GMod.ConvertToDouble(drFind[0]["buy_balance"].ToString());
							sale_balance = GMod.ConvertToDouble(drFind[0]["sale_balance"].ToString());
							drNew["buy_balance"] = buy_balance;
							drNew["sale_balance"] = sale_balance;
							setoff_balance = GMod.ConvertToDouble(drFind[0]["sale_balance"].ToString()) - GMod.ConvertToDouble(drFind[0]["buy_balance"].ToString());
						}
						else
						{
							buy_balance = 0;
							sale_balance = 0;
							drNew["buy_balance"] = buy_balance;
							drNew["sale_balance"] = sale_balance;
							setoff_balance = 0;
						}
					}
					else
					{
						buy_balance = 0;
						sale_balance = 0;
						drNew["buy_balance"] = buy_balance;
						drNew["sale_balance"] = sale_balance;
						setoff_balance = 0;
					}

					// Grand totals collect each customer's opening balance once, at the customer
					// change.
					m_TotalPreValance2 += setoff_balance;

					m_TotalBuyBalance2 += buy_balance;
					m_TotalSaleBalance2 += sale_balance;
					drNew["setoff_balance"] = setoff_balance;
                    if (_table.Rows[i]["dealdate"] != DBNull.Value && _table.Rows[i]["dealdate"].ToString() != string.Empty)
                    {
                        // Inserting at i moves the current transaction row to i+1. The loop visits
                        // it next, where it matches cust_code and is added to the running balance;
                        // rowCount grows so the last row is still reached.
                        _table.Rows.InsertAt(drNew, i);
                        rowCount++;
                    }

					m_custCount2++;
				}
				else
				{
					// Rows without a ccode carry no transaction and keep their balance columns
					// untouched.
					if (_table.Rows[i]["ccode"] != DBNull.Value && _table.Rows[i]["ccode"].ToString() != string.Empty)
					{
						// Running balance: previous + bought - paid. From an opening of 100, a row
						// with buy 50 and pay 20 gives 130; sales work the same way with received
						// amounts.
						buy_balance = buy_balance 
							+ GMod.ConvertToDouble(_table.Rows[i]["buy_price"].ToString()) 
							- GMod.ConvertToDouble(_table.Rows[i]["pay_price"].ToString());
						_table.Rows[i]["buy_balance"] = buy_balance;

						sale_balance = sale_balance
							+ GMod.ConvertToDouble(_table.Rows[i]["sale_price"].ToString())
							- GMod.ConvertToDouble(_table.Rows[i]["recv_price"].ToString());
						_table.Rows[i]["sale_balance"] = sale_balance;

						// The row's setoff is its sale balance minus its buy balance. With sale
						// balance 200 and buy balance 130, it is 70.
						_table.Rows[i]["setoff_balance"] = GMod.ConvertToDouble(_table.Rows[i]["sale_balance"].ToString())
							- GMod.ConvertToDouble(_table.Rows[i]["buy_balance"].ToString());

						setoff_balance += GMod.ConvertToDouble(_table.Rows[i]["sale_balance"].ToString())
							- GMod.ConvertToDouble(_table.Rows[i]["buy_balance"].ToString());

						// The totals add only this row's change, because the opening amounts were
						// already added at the customer change.
						m_TotalBuyBalance2 += GMod.ConvertToDouble(_table.Rows[i]["buy_price"].ToString())
							- GMod.ConvertToDouble(_table.Rows[i]["pay_price"].ToString());

						m_TotalSaleBalance2 += GMod.ConvertToDouble(_table.Rows[i]["sale_price"].ToString())
							- GMod.ConvertToDouble(_table.Rows[i]["recv_price"].ToString());
					}
				}
			}
			dataGrid2.EndDataUpdate();
		}

		private void dataviewTab3_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
		{
		}

		#region 미수금현황 

		/// <summary>
		/// Rebuilds sheet 3 from scratch. Both result tables are cleared first, so a failed query
		/// leaves them null and the row check below reports no rows.
		/// </summary>
		private void RefreshSheet3(bool isSkipMsgBox = false)
		{
			dataGrid3.ItemsSource = null;
			m_dtTable3_1 = null;
			m_dtTable3_2 = null;

			this.Cursor = Cursors.Wait;

			string sWHERE_1 = string.Empty;		//mySQL Query에서 Where 절분을 分理
			string sWHERE_2 = string.Empty;
			m_TotalPreValance3 = 0;
			string dateFrom;
			// Gets the month in which the carried-forward balance starts. A value of "0000-00"
			// means there is none, so the range starts at 0000-01-01.
			string preDate = CallaVel.DbObject.Options.GetLastBeginMonth(GVar.Db, this.dtpDate.SelectedDate1);
			if (preDate != "0000-00")
			{
				dateFrom = preDate + "-01";
			}
			else
			{
				dateFrom = "0000-01-01";
			}
			// The range for earlier balances ends the day before the selected start date, so that
			// day's activity is left out of them.
			string dateTo = GMod.AddDay(this.dtpDate.SelectedDate1, -1, "yyyy-MM-dd");

			// When this form setting is "True", shared customers from other offices are included
			// together with the login office's own customers.
			if (m_cfgForm.GetValue("매입매출집계_공유거래처타사업장내역보기", false.ToString()) == true.ToString())
			{
				sWHERE_1 += " WHERE (c.ocode = " + GVar.LoginUser.OfficeCode.ToString()
					+ " OR c.custshare = true)";
			}
			else
			{
				sWHERE_1 = " WHERE c.ocode = " + GVar.LoginUser.OfficeCode.ToString();
			}

			// A customer multi-selection replaces the single customer code. The category,
			// aggregate-customer and hidden filters apply only when neither is set.
			if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
			{
				if (this.fbCustomersBuy.Code != string.Empty) sWHERE_1 += " AND c.code = " + Int32.Parse(this.fbCustomersBuy.Code).ToString();
			}
			else
			{
				sWHERE_1 += string.Format(" AND c.code {0}", fbCustomersBuy.ResultMutiCode);
			}
			if (this.fbCustomersBuy.Code == string.Empty)
			{
				if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
				{
					if (this.checkbox1.IsChecked == true) sWHERE_1 += " AND c.biztype = " + ((int)BizMode.BOTH).ToString(); //집계거래처 
					if (this.cmbCustomerCategory.SelectedIndex > 0) sWHERE_1 += " AND c.cust_cate_code = " + Int32.Parse(this.cmbCustomerCategory.SelectedValue.ToString()).ToString();
					if (this.cmbCustomerCategory2.SelectedIndex > 0) sWHERE_1 += " AND c.cust_cate2_code = " + Int32.Parse(this.cmbCustomerCategory2.SelectedValue.ToString()).ToString();
					if (this.cmbCustomerCategory3.SelectedIndex > 0) sWHERE_1 += " AND c.cust_cate3_code = " + Int32.Parse(this.cmbCustomerCategory3.SelectedValue.ToString()).ToString();
					if (bool.Parse(m_cfgForm.GetValue("매입매출집계_관리안함업체제외", "false"))) sWHERE_1 += " AND c.hidden = 0";
				}
			}
			//담당자에 의한 거래처 액세스 권한
			if (GVar.ConfigDB.AddonMarsaYn)
			{
				// With that add-on enabled, users without the all-customers right see only
				// customers they are in charge of. Otherwise, users without the listed authority
				// see customers where they are first or second in charge.
				if (!GVar.Auth.IsEnabledTotalCustomerYn)
				{
					sWHERE_1 += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
				}
			}
			else
			{
				if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS",
					AuthorityType.VIEW_OR_USE, false))
				{
					sWHERE_1 += string.Format(" AND (c.charge_code = {0}",
						GVar.LoginUser.UserCode);
					sWHERE_1 += string.Format(" OR c.charge_code2 = {0})",
						GVar.LoginUser.UserCode);
				}
			}

			// The same WHERE text is handed on to Refresh_Sheet3_1, and, in the else branch, to
			// Refresh_Sheet3_2.
			Refresh_Sheet3_1(sWHERE_1, dateFrom, preDate);
			// For user type 1 with an employee selected, earlier balances are not computed by
			// Refresh_Sheet3_2.
			if (this.CmbUserType.SelectedIndex == 1 && fbEmployees.Code != "")
			{
				sWHERE_2 = " SELECT a.code, SUM(a.sumtot) as sumtot, a.comp_name, a.comp_alias, a.comp_sn  FROM (";
				sWHERE_2 += " SELECT c.code, b.begin_recvbl - b.begin_arrear as sumtot, c.comp_name, c.comp_alias";
				sWHERE_2 += ", c.comp_sn ";
				sWHERE_2 += " FROM customers as c";
				sWHERE_2 += " INNER JOIN customer_begin_balance as b on (c.code = b.ccode)";
				// WHERE 1=0 returns the column layout with no rows, so m_dtTable3_2 is empty and
				// the check below takes its no-rows path.
				sWHERE_2 += " WHERE 1=0) as a ";
				sWHERE_2 += " GROUP BY a.code, a.comp_name, a.comp_alias";
				sWHERE_2 += ", a.comp_sn ";
				try
				{
					m_dtTable3_2 = GVar.Db.GetDataTable(sWHERE_2, true, false);
				}
				catch (Exception ex)
				{
					GMod.ExceptionCommon(ex, true, "");
					return;
				}
			}
			else
			{
				Refresh_Sheet3_2(sWHERE_1, dateTo, dateFrom, preDate);
			}


			this.Cursor = Cursors.Arrow;

			// Both tables must be loaded and non-empty, because AddPreBalanceRow3 looks up each
			// row's earlier balance in m_dtTable3_2.
			if (m_dtTable3_1 == null || m_dtTable3_2 == null || m_dtTable3_1.Rows.Count == 0 || m_dtTable3_2.Rows.Count == 0)
			{
				FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
				return;
			}

			// The grid is bound before the rows are adjusted, and those edits are batched inside
			// Begin/EndDataUpdate.
			dataGrid3.ItemsSource = m_dtTable3_1;

			if (m_dtTable3_1.Rows.Count > 0)
			{
				AddPreBalanceRow3(m_dtTable3_1);
				FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC);
			}
		}
		/// <summary>
		/// For each customer row it searches m_dtTable3_2 by code, matched as strings, and stops at
		/// the first match. Balances become the earlier balance plus purchases or sales minus
		/// payments or receipts. If the checkbox is unchecked, rows whose setoff is 0 are then
		/// removed. Each row scans m_dtTable3_2 once.
		/// </summary>
		private void AddPreBalanceRow3(DataTable _table)
		{
			int rowCount = _table.Rows.Count;
			int i = 0;

			dataGrid3.BeginDataUpdate();
			for (int k = 0; k < rowCount; k++)
			{
				i = 0;
				for (; i < m_dtTable3_2.Rows.Count; i++)
				{

					if (m_dtTable3_2 != null && m_dtTable3_2.Rows.Count > 0 && i < m_dtTable3_2.Rows.Count)
					{
						// If no row matches, the row keeps the zero balances set by the query, so
						// it counts as a zero setoff below.
						if (m_dtTable3_2.Rows[i]["code"].ToString() == _table.Rows[k]["code"].ToString())
						{

							_table.Rows[k]["buy_pre_balance"] = GMod.ConvertToDouble(m_dtTable3_2.Rows[i]["buy_balance"].ToString());
							_table.Rows[k]["sale_pre_balance"] = GMod.ConvertToDouble(m_dtTable3_2.Rows[i]["sale_balance"].ToString());

							_table.Rows[k]["buy_balance"] = GMod.ConvertToDouble(_table.Rows[k]["buy_pre_balance"].ToString());

							// DBNull turns into an empty string, so customers with no joined
							// transactions skip these additions and keep the earlier balance.
							if (_table.Rows[k]["buy_price"].ToString() != string.Empty)
							{
								_table.Rows[k]["buy_balance"] = GMod.ConvertToDouble(_table.Rows[k]["buy_balance"].ToString())
								+ GMod.ConvertToDouble(_table.Rows[k]["buy_price"].ToString());
							}

							if (_table.Rows[k]["pay_price"].ToString() != string.Empty)
							{
								_table.Rows[k]["buy_balance"] = GMod.ConvertToDouble(_table.Rows[k]["buy_balance"].ToString())
								- GMod.ConvertToDouble(_table.Rows[k]["pay_price"].ToString());
							}

							_table.Rows[k]["sale_balance"] = GMod.ConvertToDouble(_table.Rows[k]["sale_pre_balance"].ToString());

							if (_table.Rows[k]["sale_price"].ToString() != string.Empty)
							{
								_table.Rows[k]["sale_balance"] = GMod.ConvertToDouble(_table.Rows[k]["sale_balance"].ToString())
								+ GMod.ConvertToDouble(_table.Rows[k]["sale_price"].ToString());
							}

							if (_table.Rows[k]["recv_price"].ToString() != string.Empty)
							{
								_table.Rows[k]["sale_balance"] = GMod.ConvertToDouble(_table.Rows[k]["sale_balance"].ToString())
								- GMod.ConvertToDouble(_table.Rows[k]["recv_price"].ToString());
							}

							// Example: earlier buy 100 and sale 500, with sale 200 and received
							// 300, give sale balance 400, buy balance 100 and setoff 300.
							_table.Rows[k]["setoff_balance"] = GMod.ConvertToDouble(_table.Rows[k]["sale_balance"].ToString())
								- GMod.ConvertToDouble(_table.Rows[k]["buy_balance"].ToString());

							// The total adds the earlier-balance setoff only, sale minus buy, once
							// per matched row.
							m_TotalPreValance3 += GMod.ConvertToDouble(_table.Rows[k]["sale_pre_balance"].ToString())
								- GMod.ConvertToDouble(_table.Rows[k]["buy_pre_balance"].ToString());

							break;
						}
					}
				}
				// Only an explicit false removes zero rows; an indeterminate (null) checkbox keeps
				// them.
				if (checkbox3_1.IsChecked == false)
				{
					if (GMod.ConvertToDouble(_table.Rows[k]["setoff_balance"].ToString()) == 0)
					{
						// After RemoveAt, the next row moves into index k. Lowering k and rowCount
						// makes the loop revisit that index and stop at the new end.
						_table.Rows.RemoveAt(k);
						k--;
						rowCount--;
					}
				}
				
			}

			dataGrid3.EndDataUpdate();
		}

		/// <summary>
		/// Loads one row per customer and transaction row into m_dtTable3_1. Customers are
		/// inner-joined to their beginning balances and left-joined to the rows built by
		/// Refresh_Sheet3_3, so customers with no activity still appear with NULL amounts.
		/// </summary>
		private void Refresh_Sheet3_1(string _sWHERE, string _sDateFrom, string LastMonth)
		{
			string sSql = string.Empty;
			sSql = " SELECT a.code, a.code1, SUM(a.balance_buy) as balance_buy, SUM(a.balance_sale) as balance_sale, a.comp_name, a.comp_alias, a.telno, a.hpno, a.faxno, a.ceo_name, a.address, a.ccode, a.buy_price, a.pay_price, a.sale_price, a.recv_price, a.type";
			// '0' + 0.0 gives numeric zero columns, which AddPreBalanceRow3 later overwrites with
			// doubles.
			sSql += ", '0' + 0.0 as buy_balance, '0' + 0.0 as sale_balance, '0' + 0.0 as setoff_balance, '0' + 0.0 as buy_pre_balance, '0' + 0.0 as sale_pre_balance";
			sSql += ", a.code2";
			sSql += ", a.recv_cash, a.recv_card";
			sSql += ", a.comp_sn ";
			sSql += " FROM (";
			// When a project is selected under the project add-on, beginning balances are reported
			// as zero.
			if (GVar.ConfigDB.AddonProjectManage)
			{
				if (fbProject.Code != string.Empty)
				{
					sSql += " SELECT c.code, c.code1, '0' + 0.0 as balance_buy, '0' + 0.0 as balance_sale";
				}
				else
				{
					sSql += " SELECT c.code, c.code1, b.begin_arrear as balance_buy, b.begin_recvbl as balance_sale";
				}
			}
			else
			{
				sSql += " SELECT c.code, c.code1, b.begin_arrear as balance_buy, b.begin_recvbl as balance_sale";
			}
			sSql += ", c.comp_name, c.comp_alias, c.telno, c.hpno, c.faxno, c.ceo_name, CONCAT(c.zipcode , ' ', c.addr_m , ' ', c.addr_d) as address";
			sSql += ", c.comp_sn ";
			sSql += ", j1.ccode, j1.buy_price, j1.pay_price, j1.sale_price, j1.recv_price, j1.type";
			sSql += ", j1.recv_cash, j1.recv_card";
			sSql += ", c.code2";
			sSql += " FROM ((customers as c";
			sSql += " INNER JOIN customer_begin_balance as b on (c.code = b.ccode))";
			sSql += " LEFT JOIN (";
			sSql += Refresh_Sheet3_3(_sWHERE);
			sSql += ") as j1 on (c.code = j1.ccode))";
			// This WHERE matches only the login office; shared customers from other offices are
			// not added here.
			sSql += " WHERE c.ocode = " + GVar.LoginUser.OfficeCode;
			if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
			{
				if (fbCustomersBuy.Code != string.Empty) sSql += " AND c.code = " + int.Parse(fbCustomersBuy.Code);
			}
			else
			{
				sSql += string.Format(" AND c.code {0}", fbCustomersBuy.ResultMutiCode);
			}
			if (fbCustomersBuy.Code == string.Empty)
			{
				if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
				{
					if (checkbox1.IsChecked == true) sSql += " AND c.biztype = " + (int)BizMode.BOTH; //집계거래처
					if (cmbCustomerCategory.SelectedIndex > 0) sSql += " AND c.cust_cate_code = " + int.Parse(cmbCustomerCategory.SelectedValue.ToString());
					if (cmbCustomerCategory2.SelectedIndex > 0) sSql += " AND c.cust_cate2_code = " + int.Parse(cmbCustomerCategory2.SelectedValue.ToString());
					if (cmbCustomerCategory3.SelectedIndex > 0) sSql += " AND c.cust_cate3_code = " + int.Parse(cmbCustomerCategory3.SelectedValue.ToString());
					if (bool.Parse(m_cfgForm.GetValue("매입매출집계_관리안함업체제외", "false"))) sSql += " AND c.hidden = 0";
				}
			}
			//담당자에 의한 거래처 액세스 권한
			if (GVar.ConfigDB.AddonMarsaYn)
			{
				if (!GVar.Auth.IsEnabledTotalCustomerYn)
				{
					sSql += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
				}
			}
			else
			{
				if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS",
					AuthorityType.VIEW_OR_USE, false))
				{
					sSql += string.Format(" AND (c.charge_code = {0}",
						GVar.LoginUser.UserCode);
					sSql += string.Format(" OR c.charge_code2 = {0})",
						GVar.LoginUser.UserCode);
				}
			}
			// Only user type 0 restricts by the customer's person in charge here; other types are
			// left to the joined transaction rows.
			if (fbEmployees.Code != string.Empty)
			{
				if (CmbUserType.SelectedIndex == 0)
				{
					sSql += " AND c.charge_code = " + int.Parse(fbEmployees.Code);
				}
			}
			// Customers without joined transactions have NULL amounts, and NULL <> 0 is not true,
			// so this drops them.
			if (this.checkbox3_2.IsChecked == true)
			{
				sSql += " AND (buy_price <> 0 OR sale_price <> 0 OR recv_price <> 0 OR pay_price <> 0)";
			}
			sSql += " ORDER BY code";
			sSql += " ) as a";
			// Grouping by every detail column merges only identical rows, summing their beginning
			// balances.
			sSql += " GROUP BY a.code, a.code1, a.comp_name, a.comp_alias, a.telno, a.hpno, a.faxno, a.ceo_name, a.address, a.ccode, a.buy_price, a.pay_price, a.sale_price, a.recv_price, a.type";
			sSql += ", a.code2";
			sSql += ", a.comp_sn ";
			sSql += ", a.recv_cash, a.recv_card";
			// Index 0 sorts by customer code; other choices sort by name, then alias, then code.
			if (cmbOrderBY.SelectedIndex == 0)
			{
				sSql += " ORDER BY code";
			}
			else
			{
				sSql += " ORDER BY comp_name, comp_alias, code";
			}
			// On failure the error is reported and m_dtTable3_1 stays null, so the caller shows
			// the no-rows message.
			try
			{
				m_dtTable3_1 = GVar.Db.GetDataTable(sSql, true, false);
			}
			catch (Exception ex)
			{
				GMod.ExceptionCommon(ex, true, "");
				return;
			}

		}
		#endregion 미수금현황
	}
}

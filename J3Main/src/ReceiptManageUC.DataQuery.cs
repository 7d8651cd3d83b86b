/*
 * Loads the receipt list grid. Screen filters are collected as " AND ..." fragments and turned
 * into a WHERE clause. In product-receipt mode, matching lines can first be moved into new slips.
 * The list query comes from GetSelectSql, with an ORDER BY built from the two sort combos. After
 * loading, the rows are filled with serial numbers, receivable-state text and a previous-price
 * comparison, then bound and grouped. m_sMidx_Total is used by one query and then cleared.
 * m_dtTable is replaced on every call. m_midx drives a one-time select-all and publish on the
 * first load.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using DevExpress.Xpf.Docking;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;
using Oracle.ManagedDataAccess.Client;


namespace J3Main
{
	public partial class ReceiptManageUC : MdiChildCommon
	{
		/// <summary>반품 명세표로 열 때 (수량이 음수인 줄만); 여는 쪽이 정한다.</summary>
		public bool IsSaleReturn { get; set; }

		/// <summary>
		/// Runs the whole load on the UI thread: build the filter, optionally move lines, query,
		/// post-fill the rows, bind, group, then select and count.
		/// </summary>
		private void DataQuery()
		{
			// A deal-number search is only used while the published view (rdoPrnTake) is checked;
			// otherwise the full filter set below applies.
			string condition = string.Empty;
			if (this.rdoPrnTake.IsChecked == true)
			{
				condition = this.txtDealNum.Text.Trim();
			}
			// The mkey column is offered only to the three listed database users, and only when
			// the screen was opened for a real slip (m_midx other than 0 and -1).
			if ((GVar.Db.DbUser == "user_alpha" || GVar.Db.DbUser == "user_bravo" || GVar.Db.DbUser == "user_charlie") && (this.m_midx != 0 && this.m_midx != -1))
			{
				this.col_mkey.ShowInColumnChooser = true;
				this.col_mkey.Visible = true;
			}
			else
			{
				this.col_mkey.Visible = false;
				this.col_mkey.ShowInColumnChooser = false;
			}
			// The old selection is cleared because its rows belong to the table that is about to
			// be replaced.
			this.dataGrid1.SelectedItems.Clear();
			string query = string.Empty;
			string sql = string.Empty;
			bool isTaxWorkningReceipt = false;
			// The three filter modes exclude each other: a preset midx list, then a deal-number
			// search, then the full screen filters.
			if (this.m_sMidx_Total != "")
			{
				sql += string.Format(" AND a.midx in ({0})", this.m_sMidx_Total);
				// The preset list is cleared so that only this one query uses it; the next refresh
				// falls back to the screen filters.
				this.m_sMidx_Total = string.Empty;
			}
			else if (condition != "")
			{
				// Single quotes in the typed deal number are doubled so they stay inside the SQL
				// literal.
				sql += string.Format(" AND a.dealnum = '{0}'", condition.Replace("'", "''"));
				if (this.chkContainReturns.IsChecked == true)
				{
					// With returns included, the parenthesis opened here is closed on the next
					// line. Rows pass if they fall in the date range, or if they are return lines
					// (qty < 0) dated before the range start.
					sql += string.Format(" AND (a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);
					sql += string.Format(" OR (a.dealdate < '{0}' AND b.qty < 0 ))", this.dtpDate.Text1);
				}
				else
				{
					sql += string.Format(" AND a.dealdate between '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);
				}
				// Marks a deal-number search, so an empty result later shows a modal MessageBox
				// instead of the floating message.
				isTaxWorkningReceipt = true;
				condition = string.Empty;
			}
			else
			{
				// A positive m_midx narrows the list to that one slip; 0 and -1 add no slip
				// filter.
				if (this.m_midx > 0)
				{
					sql += string.Format(" AND a.midx = {0}", this.m_midx);
				}
				if (this.IsSaleReturn)
				{
					// Return-statement mode keeps only lines with a negative quantity.
					sql += " AND  b.qty < 0";
				}
				// A multi-code result is appended right after the column with no operator of its
				// own, so the string must carry its own comparison, such as an IN list; the
				// category combo strings are used the same way.
				if (this.fbCustomers.ResultMutiCode == "" || this.fbCustomers.ResultMutiCode == null)
				{
					// A single chosen customer takes precedence; the three customer-category
					// filters apply only when no customer is chosen.
					if (!this.fbCustomers.Code.Equals(string.Empty) && this.fbCustomers.Code != null)
					{
						sql += string.Format(" AND a.ccode = {0}", this.fbCustomers.Code);
					}
					else
					{
						if (this.cmbCustomerCategory.SelectedItems.Count > 0)
						{
							sql += string.Format(" AND d.cust_cate_code {0}", this.cmbCustomerCategory.GetComboBoxEditString(false));
						}
						if (this.cmbCustomerCategory2.SelectedItems.Count > 0)
						{
							sql += string.Format(" AND d.cust_cate2_code {0}", this.cmbCustomerCategory2.GetComboBoxEditString(false));
						}
						if (this.cmbCustomerCategory3.SelectedItems.Count > 0)
						{
							sql += string.Format(" AND d.cust_cate3_code {0}", this.cmbCustomerCategory3.GetComboBoxEditString(false));
						}
					}
				}
				else
				{
					sql += string.Format(" AND a.ccode  {0}", this.fbCustomers.ResultMutiCode);
				}
				if (!this.fbEmployees.Code.Equals(string.Empty) && this.fbEmployees.Code != null)
				{
					// The employee filter column depends on CmbUserType: 0 is the customer's
					// charge, 1 the line's charge, 2 the line's creator, 3 the customer's second
					// charge. Any other index adds nothing.
					if (this.CmbUserType.SelectedIndex == 0)
					{
						sql += string.Format(" AND d.charge_code = {0}", this.fbEmployees.Code);
					}
					else if (this.CmbUserType.SelectedIndex == 1)
					{
						sql += string.Format(" AND b.charge_code = {0}", this.fbEmployees.Code);
					}
					else if (this.CmbUserType.SelectedIndex == 2)
					{
						sql += string.Format(" AND b.data_creator = {0}", this.fbEmployees.Code);
					}
					else if (this.CmbUserType.SelectedIndex == 3)
					{
						sql += string.Format(" AND d.charge_code2 = {0}", this.fbEmployees.Code);
					}
				}
				// The standby radio lists unpublished slips (receipt_yn = 0); otherwise only
				// published ones are listed.
				if (this.rdoPrnStand.IsChecked == true)
				{
					 sql += " AND a.receipt_yn = 0";
				}
				else
				{
					 sql += " AND a.receipt_yn = true";
				}
				if (this.chkContainReturns.IsChecked == true)
				{
					 sql += string.Format(" AND (a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);
					 sql += string.Format(" OR (a.dealdate < '{0}' AND b.qty < 0 ))", this.dtpDate.Text1);
				}
				else
				{
					 sql += string.Format(" AND a.dealdate between '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);
				}
				// Non-admins are limited to one office: m_iOcode under AddonMarsaYn, otherwise the
				// login office unless m_bUniqueYn is set.
				if (!GVar.LoginUser.IsAdmin)
				{
					if (GVar.ConfigDB.AddonMarsaYn)
					{
						 sql += string.Format(" AND a.ocode = {0}", this.m_iOcode);
					}
					else if (!this.m_bUniqueYn)
					{
						 sql += string.Format(" AND a.ocode = {0}", GVar.LoginUser.OfficeCode);
					}
				}
				if (this.fbProject.ResultMutiCode == "" || this.fbProject.ResultMutiCode == null)
				{
					if (!this.fbProject.Code.Equals(string.Empty) && this.fbProject.Code != null)
					{
						sql += string.Format(" AND b.gcode = {0}", this.fbProject.Code);
					}
				}
				else
				{
					sql += string.Format(" AND b.gcode  {0}", this.fbProject.ResultMutiCode);
				}
				// This office restriction runs for admins too, so under these settings a non-admin
				// gets the same ocode condition twice.
				if (GVar.ConfigDB.AddonMarsaYn)
				{
					sql = sql + " AND a.ocode = " + this.m_iOcode;
				}
				else if (!this.m_bUniqueYn)
				{
					sql = sql + " AND a.ocode = " + GVar.LoginUser.OfficeCode;
				}
				if (GVar.ConfigDB.AddonWeblink && this.chkCustEmail.IsChecked == true)
				{
					 sql += " AND d.email <> ''";
				}
				// Index 0 of the storehouse combo means every storehouse.
				if (this.cmbStoreHouses.SelectedIndex > 0)
				{
					sql = sql + " AND sh.code = " + this.cmbStoreHouses.SelectedValue;
				}
			}
			// Sits outside the three modes, so it also applies to preset-midx and deal-number
			// searches.
			if (GVar.ConfigDB.AddonMelsavia && this.m_bizMode == BizMode.SALE && this.rdoPrnStand.IsChecked == true)
			{
				 sql += " AND a.signup_ing = 0";
			}
			if (sql != string.Empty)
			{
				// Every fragment starts with " AND", so Substring(4) drops the first one. For
				// example, " AND a.midx = 5" becomes " WHERE  a.midx = 5".
				sql = " WHERE " + sql.Substring(4);
			}
			// In product-receipt mode, in the standby view with a product chosen, the matching
			// lines can be split off into new slips before the list is loaded.
			if (this.m_bProductReceipt && this.fbProduct.Code != string.Empty && this.rdoPrnStand.IsChecked == true)
			{
				query = this.GetPcodeSearchQuery(false, this.rdoPrnStand.IsChecked == true, sql);
				DataTable dt = GVar.Db.GetDataTable(query, true, false);
				query = string.Empty;
				if (dt != null && dt.Rows.Count > 0)
				{
					if (MsgBox.ShowYesNo(Properties.Resources.Str06725 + "\n\n" + Properties.Resources.Str05332, "", false) == MessageBoxResult.Yes)
					{
						ProgressDialog dialog = new ProgressDialog();
						dialog.Show(this.Owner, Properties.Resources.Str05330, (double)dt.Rows.Count);
						string tempMidx = string.Empty;
						// Rows are handled in groups by midx. Each group gets a new master row,
						// has its rows copied in as details, and then has the originals deleted.
						// The skip by Length - 1 is only correct when the rows of one midx are
						// adjacent in dt.
						for (int i = 0; i < dt.Rows.Count; i++)
						{
							DataRow row = dt.Rows[i];
							if (tempMidx != row["midx"].ToString())
							{
								int midx;
								tempMidx = row["midx"].ToString();
								TableBase masterDbObject = new SaleMstTable(GVar.Db, this.m_bizMode);
								DataTable m_tempTable = GVar.Db.GetEmptyDataTable(masterDbObject.TableName);
								DataRow newRow = masterDbObject.GetNewRow(m_tempTable);
								// DataMoveMaster returns -1 on failure. The loop stops there, and
								// groups moved before that point stay moved.
								if ((midx = this.DataMoveMaster(masterDbObject, newRow, row)) == -1)
								{
									MessageBox.Show(Properties.Resources.Str05329);
									dialog.Close();
									return;
								}
								DataRow[] moveDataRows = dt.Select("midx = " + tempMidx);
								TableBase detailDbObject = new SaleDetTable(GVar.Db, this.m_bizMode);

								if (!this.DataMoveDetail(midx, newRow, detailDbObject, moveDataRows))
								{
									MessageBox.Show(Properties.Resources.Str05329);
									dialog.Close();
									return;
								}
								foreach (DataRow dataRow in moveDataRows)
								{
									if (!detailDbObject.DeleteRow(tempMidx, dataRow["seq"].ToString(), true))
									{
										MessageBox.Show(Properties.Resources.Str05331);
										dialog.Close();
										return;
									}
									dialog.Increase();
								}
								i += moveDataRows.Length - 1;
							}
						}
						dialog.Close();
						// Tells the sale entry and sale list screens that slips changed.
						this.SendDataChangedMsg("SaleSaveUC");
						this.SendDataChangedMsg("SaleManageUC");
					}
					query = string.Empty;
				}
			}
			// These conditions are appended after the WHERE clause is built, so they depend on sql
			// already holding one.
			if (GVar.ConfigDB.AddonLebj6307 && !this.searchManageBox.IsEmpty())
			{
				 sql = sql + " AND (" + this.searchManageBox.GetSQL() + ")";
			}
			// Without permission to see other employees' customers, the list keeps only customers
			// whose charge is the logged-in user.
			if (!GVar.ConfigDB.AddonMarsaYn && !GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false, true) )
			{
				sql = sql + " AND d.charge_code = " + GVar.LoginUser.UserCode;
			}
			
				// GetSelectSql wraps the rows in a derived table aliased a, so the ORDER BY below
				// names the outer a.* columns.
				query = GetSelectSql(sql);
            
			query += " ORDER BY";
			// The first key orders the statements. Every case ends in a.midx, so the lines of one
			// slip stay together before the second key orders them.
			switch (this.cmbOrderBy1.SelectedIndex)
			{
			case 0:
				query += " a.comp_name, a.comp_alias, a.cust_code1, a.dealdate, a.dealnum, a.midx";
				break;
			case 1:
				query += " a.dealnum, a.midx";
				break;
			case 2:
				query += " a.comp_alias, a.comp_name, a.cust_code1, a.dealdate, a.dealnum, a.midx";
				break;
			case 3:
				query += " a.cust_code1, a.comp_name, a.dealdate, a.dealnum, a.midx";
				break;
			case 4:
				query += " a.cust_code2, a.comp_name, a.dealdate, a.dealnum, a.midx";
				break;
			case 5:
				query += " a.data_created, a.dealnum, a.midx";
				break;
			}
			// The second key orders lines within a statement and always ends in a.seq, so lines
			// with equal keys keep their entry order.
			switch (this.cmbOrderBy2.SelectedIndex)
			{
			case 0:
				query += ", a.seq";
				break;
			case 1:
				query += ", a.pname, a.pnorm, a.prod_code1, a.seq";
				break;
			case 2:
				{
					// Load-place order is descending only for the listed users, and only when the
					// form setting holds "1".
					string sorting = "ASC";
					if (GVar.Db.DbUser == "user_alpha" || GVar.Db.DbUser == "user_delta" || GVar.Db.DbUser == "user_echo")
					{
						if (this.m_cfgForm.GetValue("거래명세표_정렬차순", "0") == "1")
						{
							sorting = "DESC";
						}
					}
					query += string.Format(", a.prod_loadplace {0}, a.pname, a.pnorm, a.prod_code1, a.seq", sorting);
					break;
				}
			case 3:
				query += ", a.prod_category_name, a.pname, a.pnorm, a.prod_code1, a.seq";
				break;
			case 4:
				query += ", a.prod_code2, a.pname, a.pnorm, a.prod_code1, a.seq";
				break;
			case 5:
				query += ", a.pnorm, a.pname, a.prod_code1, a.seq";
				break;
			case 6:
				query += ", a.cate_code, a.pname, a.pnorm, a.prod_code1, a.seq";
				break;
			case 7:
				query += ", a.prod_category_name2, a.pname, a.pnorm, a.prod_code1, a.seq";
				break;
			case 8:
				query += ", a.tax_yn, a.pname, a.pnorm, a.prod_code1, a.seq";
				break;
			case 9:
				query += ", prod_cate_name2 , prod_cate_name3 , a.pname, a.pnorm, a.prod_code1, a.seq";
				break;
			case 10:
				query += ", a.prod_code1, a.seq";
				break;
			// Under AddonMelsavia this index sorts by package sort order; otherwise it sorts by
			// seq_line descending.
			case 11:
				if (GVar.ConfigDB.AddonMelsavia)
				{
					query += ", a.ppt_sortorder, a.seq";
					break;
				}
				query += ", a.seq_line DESC, a.seq";
				break;
			case 12:
				query += ", a.ppt_sortorder, a.seq";
				break;
			}

			if (this.m_dtTable != null)
			{
				// The previous list table is disposed before being replaced, because the grid is
				// about to be rebound.
				this.m_dtTable.Dispose();
			}

			m_dtTable = GVar.Db.GetDataTable(query, true, false);

			// One query fetches the shipped serials (out_yn = 1) for every listed slip. The midx
			// list becomes, for example, "(12, 12, 15)", with duplicates kept. Lines are then
			// matched by midx, seq, product and customer.
			if (GVar.ConfigDB.AddonSerialManager && m_dtTable.Rows.Count > 0)
			{
				string midxList = "(";
				for (int i = 0; i < m_dtTable.Rows.Count; i++)
				{
					midxList += m_dtTable.Rows[i]["midx"].ToString();
					if (i < m_dtTable.Rows.Count - 1)
					{
						midxList += ", ";
					}
				}
				midxList += ")";

				string serialQuery = "SELECT sm.serialno, sm.pcode AS pcode, sd.slip_seq, sd.slip_midx, sd.ccode";
				serialQuery += " FROM (((serial_m AS sm";
				serialQuery += " INNER JOIN serial_d AS sd ON sm.midx = sd.midx)";
				serialQuery += " INNER JOIN sale_m AS s ON sd.slip_midx = s.midx)";
				serialQuery += " INNER JOIN sale_d AS ssd ON s.midx = ssd.midx)";
				serialQuery += " WHERE sm.out_yn = 1 and sd.slip_seq = ssd.seq ";
				serialQuery += string.Format(" AND sd.slip_midx in {0}", midxList);

				DataTable serialTable = GVar.Db.GetDataTable(serialQuery, true, false);
				if (serialTable != null)
				{
					for (int i = 0; i < m_dtTable.Rows.Count; i++)
					{
						List<string> serials = new List<string>();
						int rowMidx = Convert.ToInt32(m_dtTable.Rows[i]["midx"]);
						int rowSeq = Convert.ToInt32(m_dtTable.Rows[i]["seq"]);
						int rowProdCode = Convert.ToInt32(m_dtTable.Rows[i]["prod_code"]);
						int rowCcode = Convert.ToInt32(m_dtTable.Rows[i]["ccode"]);
						List<DataRow> serialRows = serialTable.Select(string.Format("slip_midx = {0} and slip_seq = {1} and pcode = {2} and ccode = {3}", rowMidx, rowSeq, rowProdCode, rowCcode)).ToList();
						if (serialRows.Count > 0)
						{
							foreach (DataRow serialRow in serialRows)
							{
								DataRow current = serialRow;
								// Find returns null for an absent serial, so each serial is added
								// only once per line.
								if (string.IsNullOrEmpty(serials.Find(t => t.Equals(current["serialno"]))))
								{
									serials.Add(current["serialno"].ToString());
								}
							}
							// One serial is shown as is. For three serials A, B and C, the cell
							// reads "A 외 2 건".
							if (serials.Count == 1)
							{
								m_dtTable.Rows[i]["serialno"] = serials[0];
							}
							else if (serials.Count > 1)
							{
								m_dtTable.Rows[i]["serialno"] = string.Format("{0} 외 {1} 건", serials[0], serials.Count - 1);
							}
						}
					}
				}
			}

			// mkey is the running row number from the query, so it is unique within the table and
			// can serve as the primary key.
			GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "mkey" });

			for (int i = 0; i < m_dtTable.Rows.Count; i++)
			{
				// print_recvbl codes 0, 1 and 2 get their display texts; any other value leaves
				// print_recvbl_state empty.
				switch (m_dtTable.Rows[i]["print_recvbl"].ToString())
				{
				case "0":
					m_dtTable.Rows[i]["print_recvbl_state"] = Properties.Resources.Str01596;
					break;
				case "1":
					m_dtTable.Rows[i]["print_recvbl_state"] = Properties.Resources.Str05333;
					break;
				case "2":
					m_dtTable.Rows[i]["print_recvbl_state"] = Properties.Resources.Str03266;
					break;
				}
			}

			// For the three listed users, each line gets the price of the newest earlier deal
			// number (slip_type 0) for the same product and customer, one query per line. Product
			// code 1 always gets 0.
			if (GVar.Db.DbUser == "user_alpha" || GVar.Db.DbUser == "user_bravo" || GVar.Db.DbUser == "user_charlie")
			{
				for (int i = 0; i < m_dtTable.Rows.Count; i++)
				{
					if (Convert.ToInt32(m_dtTable.Rows[i]["pcode"]) == 1)
					{
						m_dtTable.Rows[i]["preprice"] = 0;
					}
					else
					{
						string Query_preprice = string.Empty;

						Query_preprice = "SELECT IFNULL(sd.price, 0) AS preprice";
						Query_preprice += " FROM sale_m AS sm";
						Query_preprice += " INNER JOIN sale_d AS sd ON sm.midx = sd.midx";
						Query_preprice += string.Format(" WHERE sd.slip_type = 0 AND sm.dealnum < '{0}' AND sd.pcode = {1} AND sm.ccode = {2}", m_dtTable.Rows[i]["dealnum"], m_dtTable.Rows[i]["pcode"], m_dtTable.Rows[i]["ccode"]);
						Query_preprice += " ORDER BY sm.dealnum DESC";
						Query_preprice += " LIMIT 1";

						// Only a string result is used; null, empty or a non-string result leaves
						// preprice at 0.
						string temp = GVar.Db.ExecuteScalar(Query_preprice, false) as string;

						if (!string.IsNullOrEmpty(temp))
						{
							m_dtTable.Rows[i]["preprice"] = Convert.ToDouble(temp);
						}
						else
						{
							m_dtTable.Rows[i]["preprice"] = 0;
						}

						// With preprice 0 the line reads as new. For preprice 1000 and price 900
						// it shows "▼"; for 1000 and 1200 it shows "인상"; equal prices show
						// nothing.
						if(Convert.ToDouble(m_dtTable.Rows[i]["preprice"]) == 0)
						{
							m_dtTable.Rows[i]["pricecomp"] = "신규";
						}
						else if (Convert.ToDouble(m_dtTable.Rows[i]["preprice"]) > Convert.ToDouble(m_dtTable.Rows[i]["price"]))
						{
							m_dtTable.Rows[i]["pricecomp"] = "▼";
						}
						else if (Convert.ToDouble(m_dtTable.Rows[i]["preprice"]) < Convert.ToDouble(m_dtTable.Rows[i]["price"]))
						{
							m_dtTable.Rows[i]["pricecomp"] = "인상";
						}
						else if (Convert.ToDouble(m_dtTable.Rows[i]["preprice"]) == Convert.ToDouble(m_dtTable.Rows[i]["price"]))
						{
							m_dtTable.Rows[i]["pricecomp"] = "";
						}
					}
				}
			}

			if (GVar.Db.DbUser == "user_foxtrot" || GVar.Db.DbUser == "user_golf")
			{
				this.matchingConst();
			}

			 // The grid is bound first, then the grouping is reset, so each load applies exactly
			 // one grouping set.
			 this.dataGrid1.ItemsSource = m_dtTable;
            dataGrid1.ClearGrouping();

			// Statements are grouped by customer alias or by sort_receipt, both built in
			// GetSelectSql from the first sort key.
			if (this.chkCustomerSearch.IsChecked == true)
			{
				this.dataGrid1.Columns["cust_alias"].GroupIndex = 0;
			}
			else
			{
				this.dataGrid1.Columns["sort_receipt"].GroupIndex = 0;
			}
			// On an empty result, the deposit sheet is still refreshed, and the method returns
			// before selection and CalcReciptCount.
			if (m_dtTable.Rows.Count == 0)
			{
				if (isTaxWorkningReceipt)
				{
					MessageBox.Show(Properties.Resources.MSG_ROWS_ZERO, "확인");
				}
				else
				{
					FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
				}
				if (this.chkPrnDeposit.IsChecked == true)
				{
					this.Refresh_sheetRecv();
				}
				return;
			}
			if (this.chkShowProject.IsChecked == true && this.chkShowProject.IsEnabled)
			{
				this.dataGrid1.Columns["const_name"].GroupIndex = 1;
			}
			if (this.chkPrnDeposit.IsChecked == true)
			{
				this.Refresh_sheetRecv();
			}
			this.dataGrid1.ExpandAllGroups();
			this.dataGrid1.View.Focus();
			// On the first load for a given slip, everything is selected and published once.
			// m_isCreated and m_midx = -1 then stop later refreshes from doing it again.
			if ((this.m_midx != -1) && !this.m_isCreated)
			{
				this.dataGrid1.BeginSelection();
				this.dataGrid1.SelectAll();
				this.dataGrid1.EndSelection();
				this.m_isCreated = true;
				this.m_midx = -1;
				this.Publish();
				// When opened from the POS, the main window is minimised and the POS find and POS
				// windows are brought back to the front.
				if (this.m_isPos)
				{
					this.m_isPos = false;
					((MainWindow)Application.Current.MainWindow).WindowState = WindowState.Minimized;
					foreach (Window window in Application.Current.Windows)
					{
						if (window.GetType() == typeof(PosSaleFindWindow))
						{
							((PosSaleFindWindow)window).WindowState = WindowState.Normal;
							((PosSaleFindWindow)window).Activate();
						}
						if (window.GetType() == typeof(PosWindow))
						{
							((PosWindow)window).WindowState = WindowState.Maximized;
							((PosWindow)window).Activate();
						}
					}
				}
			}
			// The receipt count is recalculated only after a non-empty load.
			this.CalcReciptCount();
		}
	}
}

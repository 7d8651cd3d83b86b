/*
 * Builds the list of printable receipt slips from the rows selected in the grid and returns their
 * total page count. Selected rows are split into sale lines, which carry a midx, and deposit rows,
 * which do not. Sale lines are grouped by slip or by customer, optionally per project, and each
 * group becomes one PrintData with sender, recipient, product lines and totals. Receive, point and
 * receivable figures come from two tables fetched once for the date range of all loaded rows.
 * Deposit rows can then become one-page slips of their own. Shared fields such as m_DT_Report,
 * m_officeRow, m_iOcode, m_ListToInfo and the notice in m_receiptOptions are written here for
 * later printing code.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using FluentFTP;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Properties;
using Microsoft.Win32;
using MjLib;
using MjLib.DB;
using MjLib.Email;
using MjWpfControls;
using MjWpfForms;
using MjWpfForms.ZipCode;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace J3Main
{
	public partial class ReceiptManageUC : MdiChildCommon
	{
		/// <summary>
		/// Appends one PrintData per printed slip to _printDataList and returns the summed page
		/// count. _productLineNumber is the number of product lines per page, and -1 means each
		/// slip counts as a single page. For example, two sale slips of 2 and 1 pages plus one
		/// deposit slip return 4.
		/// </summary>
		private int GetPrintData(List<PrintData> _printDataList, int _productLineNumber = -1)
		{
			int totalPages = 0;
			// A form-only print adds a single empty slip counted as one page and skips all grid
			// and database work.
			if (m_bOnlyPrintForm)
			{
				PrintData printData = new PrintData(m_receiptOptions, "", 1, null, null, null, null, "", "", "", "", "", "", -1, 0, "0", "", 0, default(Color), "", 0.0, isWebCustomer: true, 0);
				_printDataList.Add(printData);
				return 1;
			}
			// With customer search checked, every selected line of a customer lands in one slip
			// keyed by ccode. Otherwise each sale slip (midx) prints separately.
			string keyColumn = ((!bool.Equals(chkCustomerSearch.IsChecked, true)) ? "midx" : "ccode");
			bool byProject = false;
			if (GVar.ConfigDB.AddonProjectManage && (bool)chkShowProject.IsChecked)
			{
				byProject = true;
			}
			DataTable saleLineTable = m_dtTable.Clone();
			// The qtysort column exists only for slip-type sorting under the Korean UI language,
			// and the same condition guards its fill and its use in the sort below.
			if (m_receiptOptions.IsSlipTypeSort && Settings.Default.Language == "ko-KR")
			{
				DataColumn column = new DataColumn("qtysort", typeof(int));
				saleLineTable.Columns.Add(column);
			}
			DataTable depositTable = m_dtTable.Clone();
			foreach (DataRowView selectedItem in dataGrid1.SelectedItems)
			{
				// A row with an empty midx is a deposit or receipt row rather than a sale line, so
				// it goes to depositTable.
				if (selectedItem.Row["midx"].ToString() != string.Empty)
				{
					saleLineTable.ImportRow(selectedItem.Row);
					if (m_receiptOptions.IsSlipTypeSort && Settings.Default.Language == "ko-KR")
					{
						DataRow importedRow = saleLineTable.Rows[saleLineTable.Rows.Count - 1];
						int qty = Convert.ToInt32(importedRow["qty"]);
						// Non-negative quantities get 0 and negative ones get 1. With the
						// "qtysort," prefix, a line of qty 3 therefore sorts before a line of qty
						// -2 whatever their mKey, and this ordering holds across the whole table,
						// not just within one slip.
						importedRow["qtysort"] = ((qty >= 0) ? 0 : 1);
					}
				}
				else
				{
					depositTable.ImportRow(selectedItem.Row);
				}
			}
			string sortPrefix = string.Empty;
			if (m_receiptOptions.IsSlipTypeSort && Settings.Default.Language == "ko-KR")
			{
				sortPrefix = "qtysort,";
			}
			saleLineTable.DefaultView.Sort = sortPrefix + "mKey ASC";
			// ToTable materialises the sorted order. Later Select calls and the first-seen order
			// of groupKeys depend on it.
			saleLineTable = saleLineTable.DefaultView.ToTable();
			depositTable.DefaultView.Sort = "mKey ASC";
			depositTable = depositTable.DefaultView.ToTable();
			List<string> groupKeys = new List<string>();
			// groupKeys keeps the first-seen order of the sorted rows, and that order becomes the
			// slip order. With project grouping a key looks like "1203|7", key value then gcode,
			// and is split on '|' wherever it is used.
			foreach (DataRow row in saleLineTable.Rows)
			{
				string groupKey = row[keyColumn].ToString();
				if (byProject)
				{
					string projectGroupKey = row[keyColumn].ToString() + "|" + row["gcode"].ToString();
					if (!groupKeys.Contains(projectGroupKey))
					{
						groupKeys.Add(projectGroupKey);
					}
				}
				else if (!groupKeys.Contains(groupKey))
				{
					groupKeys.Add(groupKey);
				}
			}
			// Paper types 16, and 10 with the Soltelio addon, also keep a raw row table and an
			// office row per group. The arrays are sized by the key count before that list is
			// filtered below. Indexes still follow the filtered list, so trailing slots stay
			// empty.
			if ((GVar.ConfigDB.AddonSoltelio && m_receiptOptions.PrintPapaerType == 10) || m_receiptOptions.PrintPapaerType == 16)
			{
				m_DT_Report = new DataTable[groupKeys.Count];
				m_officeRow = new DataRow[groupKeys.Count];
			}
			ProgressDialog progressDialog = new ProgressDialog();
			progressDialog.Show(base.Owner, J3Main.Properties.Resources.Str05356, groupKeys.Count);
			List<int> prevNidxKeys = new List<int>();
			// The picker range is only a fallback. When rows are loaded, the min and max dealdate
			// of every loaded row, selected or not, set the range passed to both queries below.
			DateTime dateFrom = dtpDate.SelectedDate1;
			DateTime dateTo = dtpDate.SelectedDate2;
			DataTable receive_recvbl_Other_dt;
			DataTable saleData_dt;
			List<int> ccodes;
			List<int> saleMidxs;
			if (m_dtTable != null && m_dtTable.Rows.Count > 0)
			{
				ccodes = (from r in m_dtTable.AsEnumerable()
					select r.Field<int>("ccode")).Distinct().ToList();
				EnumerableRowCollection<DateTime> loadedDates = from r in m_dtTable.AsEnumerable()
					where !r.IsNull("dealdate")
					select r.Field<DateTime>("dealdate");
				if (loadedDates.Any())
				{
					dateFrom = loadedDates.Min();
					dateTo = loadedDates.Max();
				}
			}
			else
			{
				ccodes = new List<int>();
			}
			if (saleLineTable != null && saleLineTable.Rows.Count > 0)
			{
				saleMidxs = (from r in saleLineTable.AsEnumerable()
					select r.Field<int>("midx")).Distinct().ToList();
			}
			else
			{
				saleMidxs = new List<int>();
			}
			// These two tables are fetched once and shared by every group's receive and point
			// lookups inside the loop, so no per-group query is made for them.
			receive_recvbl_Other_dt = GetReceiveDataTable(dateFrom.ToString("yyyy-MM-dd"), dateTo.ToString("yyyy-MM-dd"), ccodes, saleMidxs);
			saleData_dt = GetSaleDataTable(dateFrom.ToString("yyyy-MM-dd"), dateTo.ToString("yyyy-MM-dd"), ccodes);
			// A group survives only if the sale query returned a row with the same key. For
			// example, keys "101" and "102" with sale rows only for 101 leave just "101". If that
			// query returns no rows, every group is dropped.
			if (saleLineTable != null && saleLineTable.Rows.Count > 0)
			{
				HashSet<string> saleKeys = new HashSet<string>();
				if (saleData_dt != null && saleData_dt.Rows.Count > 0)
				{
					foreach (DataRow saleRow in saleData_dt.Rows)
					{
						string saleKey = ((!byProject) ? saleRow[keyColumn].ToString() : (saleRow[keyColumn].ToString() + "|" + saleRow["gcode"].ToString()));
						if (!string.IsNullOrEmpty(saleKey))
						{
							saleKeys.Add(saleKey);
						}
					}
				}
				List<string> keptKeys = new List<string>();
				foreach (string key in groupKeys)
				{
					if (saleKeys.Contains(key))
					{
						keptKeys.Add(key);
					}
				}
				groupKeys = keptKeys;
			}
			// For web-linked customer search, deposit rows are collapsed to one row per customer
			// with summed amounts. The walk runs backwards so removals and inserts at rowIndex do not
			// shift rows still to be visited.
			if (GVar.ConfigDB.AddonWeblink && bool.Equals(chkCustomerSearch.IsChecked, true))
			{
				// summedDeposits holds one row per ccode: the first row's values with sup_amt and
				// tot_amt summed. Two deposits of 10000 and 5000 tot_amt for one customer give one
				// row of 15000.
				DataTable summedDeposits = depositTable.Copy();
				summedDeposits.Clear();
				foreach (IGrouping<int, DataRow> customerRows in from r in depositTable.AsEnumerable()
					group r by GMod.ConvertToInt(r["ccode"]))
				{
					DataRow firstRow = customerRows.First();
					DataRow summedRow = summedDeposits.NewRow();
					foreach (DataColumn depositColumn in depositTable.Columns)
					{
						summedRow[depositColumn.ColumnName] = firstRow[depositColumn.ColumnName];
					}
					summedRow["sup_amt"] = customerRows.Sum((DataRow r) => GMod.ConvertToDouble(r["sup_amt"]));
					summedRow["tot_amt"] = customerRows.Sum((DataRow r) => GMod.ConvertToDouble(r["tot_amt"]));
					summedDeposits.Rows.Add(summedRow);
				}
				bool removingRest = false;
				string replacedCcode = string.Empty;
				for (int rowIndex = depositTable.Rows.Count - 1; rowIndex >= 0; rowIndex--)
				{
					DataRow depositRow = depositTable.Rows[rowIndex];
					// While removingRest is set, the remaining rows of the same ccode that was just
					// replaced are removed. The first row seen keeps its position and takes the
					// summed copy.
					if (removingRest)
					{
						if (replacedCcode != depositRow["ccode"].ToString())
						{
							removingRest = false;
						}
						else
						{
							depositTable.Rows.Remove(depositRow);
							continue;
						}
					}
					// Only customers with no sale group are collapsed. Deposits of a customer that
					// also has a sale slip stay as separate rows.
					if (!groupKeys.Contains(depositRow["ccode"].ToString()))
					{
						DataRow summedCopy = depositTable.NewRow();
						removingRest = true;
						replacedCcode = depositRow["ccode"].ToString();
						// The summed row is looked up by ccode. If none is found, the original row
						// stays, but removingRest is still set for the rest of that customer's
						// run.
						DataRow[] summedMatches = summedDeposits.Select("ccode = " + depositRow["ccode"]);
						if (summedMatches.Length != 0)
						{
							summedCopy.ItemArray = (summedMatches[0].ItemArray.Clone() as object[]);
							depositTable.Rows.Remove(depositRow);
							depositTable.Rows.InsertAt(summedCopy, rowIndex);
						}
					}
				}
			}
			// One iteration per surviving group key. Its index also addresses m_DT_Report and
			// m_officeRow.
			for (int groupIndex = 0; groupIndex < groupKeys.Count; groupIndex++)
			{
				if ((GVar.ConfigDB.AddonSoltelio && m_receiptOptions.PrintPapaerType == 10) || m_receiptOptions.PrintPapaerType == 16)
				{
					m_DT_Report[groupIndex] = m_dtTable.Clone();
				}
				string groupKey = groupKeys[groupIndex];
				FromInfo fromInfo = new FromInfo();
				// With m_bUniqueYn, the ocode of the slip or customer in the first key part is
				// read into the shared m_iOcode before sender info is built. If no row comes back,
				// m_iOcode keeps the previous group's value.
				if (m_bUniqueYn)
				{
					string sql = string.Empty;
					DataRow ocodeRow;
					if (keyColumn == "midx")
					{
						sql += "SELECT a.ocode";
						sql += " FROM sale_m AS a ";
						sql = sql + " WHERE midx = " + groupKey.Split('|')[0];
						ocodeRow = GVar.Db.GetDataRow(sql);
					}
					else
					{
						sql += "SELECT a.ocode";
						sql += " FROM customers AS a ";
						sql = sql + " WHERE code = " + groupKey.Split('|')[0];
						ocodeRow = GVar.Db.GetDataRow(sql);
					}
					if (ocodeRow != null)
					{
						m_iOcode = GMod.ConvertToInt(ocodeRow["ocode"]);
					}
				}
				if ((GVar.ConfigDB.AddonSoltelio && m_receiptOptions.PrintPapaerType == 10) || m_receiptOptions.PrintPapaerType == 16)
				{
					// For these paper types the sender is kept per group as a DataRow in
					// m_officeRow. fromInfo stays a fresh FromInfo until SetFromInfo_NameAndHp
					// fills name and phone.
					m_officeRow[groupIndex] = SetFromInfo();
				}
				else
				{
					// For these database users on paper type 7, a non-zero gcode in the key
					// selects a project-specific sender. A key without a project part, or with
					// gcode "0", falls back to the default sender.
					if (GVar.Db.DbUser == "custuser1_" || GVar.Db.DbUser == "custuser1" || GVar.Db.DbUser == "custuser2" || GVar.Db.DbUser == "custuser3")
					{
						if (m_receiptOptions.PrintPapaerType == 7)
						{
							string[] keyParts = groupKey.Split('|');
							if (keyParts.Length < 2)
							{
								fromInfo = SetFromInfo(fromInfo);
							}
							else if (groupKey.Split('|')[1] != "0")
							{
								fromInfo = SetFromInfo(fromInfo, groupKey.Split('|')[1]);
							}
							else
							{
								fromInfo = SetFromInfo(fromInfo);
							}
						}
						else
						{
							fromInfo = SetFromInfo(fromInfo);
						}
					}
					else
					{
						fromInfo = SetFromInfo(fromInfo);
					}
				}
				ToInfo toInfo = null;
				List<ProductInfo> productList = new List<ProductInfo>();
				TotalInfo totalInfo = new TotalInfo();
				string dealdateFrom = string.Empty;
				string dealdateTo = string.Empty;
				string dealdate = string.Empty;
				string dealnumFrom = string.Empty;
				string dealnumTo = string.Empty;
				DateTime dataCreated = default(DateTime);
				string chargeName = string.Empty;
				int firstMidx = 0;
				int midx = 0;
				string slipBigo = string.Empty;
				int gcode = 0;
				string midxs = string.Empty;
				int lastMidx = 0;
				string dealdates = string.Empty;
				string lastDealdate = string.Empty;
				BizMode bizMode = BizMode.SALE;
				DataRow[] groupRows = null;
				bool sameVatType = true;
				int taxType = -1;
				int vatType = -1;
				int printRecvbl = 0;
				int printCnt = 0;
				// The key value is placed into the Select filter unquoted. groupRows stays null
				// when saleLineTable has no rows.
				if (saleLineTable.Rows.Count > 0)
				{
					if (byProject)
					{
						string[] keyParts = groupKey.Split('|');
						// When m_bAldarixYn is set, lines follow seq_line descending then seq.
						// Otherwise they keep the midx-sorted order of saleLineTable.
						groupRows = ((!m_bAldarixYn) ? saleLineTable.Select(keyColumn + " = " + keyParts[0] + " and gcode = " + keyParts[1]) : saleLineTable.Select(keyColumn + " = " + keyParts[0] + " and gcode = " + keyParts[1], "seq_line DESC, seq"));
					}
					else
					{
						groupRows = ((!m_bAldarixYn) ? saleLineTable.Select(keyColumn + " = " + groupKey) : saleLineTable.Select(keyColumn + " = " + groupKey, "seq_line DESC, seq"));
					}
				}
				// m_ListToInfo is reset per group, so after each group it holds at most that
				// group's recipient.
				m_ListToInfo.Clear();
				foreach (DataRow lineRow in groupRows)
				{
					// With zero-amount printing off, lines whose tot_amt is 0 are skipped
					// entirely. If every line is skipped, toInfo stays null and the group produces
					// no slip.
					if (!m_receiptOptions.IsPrintZeroAmount && (double)lineRow["tot_amt"] == 0.0)
					{
						continue;
					}
					// Header fields come from the first printed line. The loop then widens the
					// date range (dealdateFrom..dealdateTo) and collects distinct midx values and dates as
					// SQL list text.
					if (toInfo == null)
					{
						toInfo = new ToInfo();
						toInfo = SetToInfo(lineRow, toInfo);
						LoadCustProdNameCache(GMod.ConvertToInt(lineRow["ccode"]));
						fromInfo = SetFromInfo_NameAndHp(fromInfo, toInfo);
						if (GVar.Db.DbUser == "custuser4" || GVar.Db.DbUser == "custuser5" || GVar.Db.DbUser == "custuser6")
						{
							m_ListToInfo.Add(toInfo);
						}
						firstMidx = Convert.ToInt32(lineRow["midx"]);
						dealdateFrom = $"{lineRow["dealdate"]:yyyy-MM-dd}";
						dealnumFrom = Convert.ToString(lineRow["dealnum"]);
						slipBigo = lineRow["slip_bigo"].ToString();
						if (m_receiptOptions.PrintSlipBigo == 1)
						{
							slipBigo = lineRow["memo"].ToString();
						}
						else if (m_receiptOptions.PrintSlipBigo == 2)
						{
							slipBigo = lineRow["cust_remarks"].ToString();
						}
						dealdateTo = $"{lineRow["dealdate"]:yyyy-MM-dd}";
						dataCreated = Convert.ToDateTime(lineRow["data_created"]);
						bizMode = (BizMode)Convert.ToInt32(lineRow["cust_biztype"]);
						if (m_receiptOptions.IsVatTypeView)
						{
							taxType = GMod.ConvertToInt(lineRow["tax_type"]);
							// tax_type 0 maps to vatType 0 and tax_type 2 to vatType 3. For
							// tax_type 1, a line whose price×qty−dc equals tot_amt gives 1,
							// otherwise 2. For example, price 1000, qty 3, dc 0: tot_amt 3000
							// gives 1 and tot_amt 3300 gives 2.
							switch (taxType)
							{
							case 0:
								vatType = 0;
								break;
							case 1:
								if (GMod.ConvertToDouble(lineRow["price"]) * GMod.ConvertToDouble(lineRow["qty"]) - GMod.ConvertToDouble(lineRow["dc"]) == GMod.ConvertToDouble(lineRow["tot_amt"]))
								{
									vatType = 1;
								}
								else
								{
									vatType = 2;
								}
								break;
							case 2:
								vatType = 3;
								break;
							}
						}
						// print_recvbl is taken from the first printed line only and later decides
						// receivable printing for the whole slip.
						printRecvbl = GMod.ConvertToInt(lineRow["print_recvbl"]);
					}
					midx = Convert.ToInt32(lineRow["midx"]);
					if (lastMidx != midx)
					{
						midxs += midx.ToString();
						midxs += ",";
						lastMidx = midx;
					}
					// chargeName is overwritten on every line, so the last printed line wins.
					// Other PrintCharge values leave it empty.
					switch (m_receiptOptions.PrintCharge)
					{
					case 0:
						chargeName = Convert.ToString(lineRow["charge_name"]);
						break;
					case 1:
						chargeName = Convert.ToString(lineRow["creator_name"]);
						break;
					}
					dealdate = $"{lineRow["dealdate"]:yyyy-MM-dd}";
					if (dealdate != lastDealdate)
					{
						// dealdates becomes a quoted, comma-separated list in the form
						// 'yyyy-MM-dd', built from date changes between consecutive lines.
						dealdates = dealdates + "'" + dealdate + "',";
						lastDealdate = dealdate;
					}
					dealnumTo = Convert.ToString(lineRow["dealnum"]);
					// Dates are compared as DateTime, so the range widens correctly whatever order
					// the lines arrive in. dealnumTo, unlike the dates, is simply the last line's
					// number.
					if (Convert.ToDateTime(dealdateFrom) > Convert.ToDateTime(dealdate))
					{
						dealdateFrom = dealdate;
					}
					if (Convert.ToDateTime(dealdateTo) < Convert.ToDateTime(dealdate))
					{
						dealdateTo = dealdate;
					}
					if (byProject)
					{
						gcode = Convert.ToInt32(lineRow["gcode"]);
					}
					// Quantity and amount totals come from the ProductInfo built for the line. The
					// taxable and tax-free splits below are read from the raw row columns instead.
					ProductInfo productInfo = GetProductInfo(lineRow);
					totalInfo.Dc += productInfo.Dc;
					totalInfo.Qty += productInfo.Qty;
					totalInfo.Amount += productInfo.Amount;
					totalInfo.Vat += productInfo.Vat;
					totalInfo.BoxQty += productInfo.BoxQty;
					totalInfo.PceQty += productInfo.PceQty;
					totalInfo.BowlQty += productInfo.BowlQty;
					// tax_type 0 feeds the tax-free buckets. Any other value feeds the taxable
					// buckets, including VAT.
					if (Convert.ToInt32(lineRow["tax_type"]) == 0)
					{
						totalInfo.Tot_TaxN += GMod.ConvertToDouble(lineRow["tot_amt"].ToString());
						totalInfo.Tot_TaxN_SupAmt += GMod.ConvertToDouble(lineRow["sup_amt"].ToString());
					}
					else
					{
						totalInfo.Tot_TaxY += GMod.ConvertToDouble(lineRow["tot_amt"].ToString());
						totalInfo.Tot_TaxY_SupAmt += GMod.ConvertToDouble(lineRow["sup_amt"].ToString());
						totalInfo.Tot_TaxY_Vat += GMod.ConvertToDouble(lineRow["vat"].ToString());
					}
					if (m_receiptOptions.IsVatTypeView)
					{
						// Any mix of tax types or VAT modes within the slip clears sameVatType, and
						// vatType is then printed as -1, meaning no single VAT label.
						if (taxType != GMod.ConvertToInt(lineRow["tax_type"]))
						{
							sameVatType = false;
						}
						else
						{
							switch (taxType)
							{
							case 0:
								vatType = 0;
								break;
							case 1:
								if (GMod.ConvertToDouble(lineRow["price"]) * GMod.ConvertToDouble(lineRow["qty"]) - GMod.ConvertToDouble(lineRow["dc"]) == GMod.ConvertToDouble(lineRow["tot_amt"]))
								{
									// On the first printed line vatType was just set by the header
									// block, so the comparison matches and sameVatType only clears
									// when a later line switches between modes 1 and 2.
									if (vatType != 1)
									{
										sameVatType = false;
									}
									vatType = 1;
								}
								else
								{
									if (vatType != 2)
									{
										sameVatType = false;
									}
									vatType = 2;
								}
								break;
							case 2:
								vatType = 3;
								break;
							}
						}
					}
					productList.Add(productInfo);
					if (GVar.Db.DbUser == "custuser4" || GVar.Db.DbUser == "custuser5" || GVar.Db.DbUser == "custuser6")
					{
						m_ProductList.Add(productInfo);
					}
					if ((GVar.ConfigDB.AddonSoltelio && m_receiptOptions.PrintPapaerType == 10) || m_receiptOptions.PrintPapaerType == 16)
					{
						// The raw row is copied into this group's report table, which the special
						// paper types print from instead of productList.
						m_DT_Report[groupIndex].Rows.Add(lineRow.ItemArray);
					}
				}
				if (!m_receiptOptions.IsPrintZeroAmount && toInfo == null)
				{
					continue;
				}
				if (midxs != string.Empty)
				{
					midxs = midxs.Substring(0, midxs.Length - 1);
				}
				if (dealdates != string.Empty)
				{
					dealdates = dealdates.Substring(0, dealdates.Length - 1);
				}
				// Receive, point and receivable figures are added only in sale mode and not for
				// paper type 16. midx passed here is the last printed line's midx, while firstMidx
				// is used for the receivable lookup.
				if (m_bizMode == BizMode.SALE && m_receiptOptions.PrintPapaerType != 16)
				{
					// Receive data is gathered twice, first with mode 4 and then with -1, and both
					// runs add into prevNidxKeys and totalInfo. Changing the order may change which
					// receipts get claimed first.
					GetReceiveNidxList(receive_recvbl_Other_dt, saleData_dt, Convert.ToInt32(toInfo.Code), dealdateFrom, midx, ref prevNidxKeys, dataCreated, byProject, gcode, midxs, dealdates, totalInfo, 4);
					GetReceiveNidxList(receive_recvbl_Other_dt, saleData_dt, Convert.ToInt32(toInfo.Code), dealdateFrom, midx, ref prevNidxKeys, dataCreated, byProject, gcode, midxs, dealdates, totalInfo, -1);
					if (m_receiptOptions.IsPrintPoint && GVar.ConfigDB.AddonPointManage)
					{
						GetPointData(receive_recvbl_Other_dt, saleData_dt, totalInfo, Convert.ToInt32(toInfo.Code), dealdateFrom, midx, ref prevNidxKeys, dataCreated, byProject, gcode, midxs, dealdateTo);
					}
					bool printReceivable;
					// A print_recvbl of 1 forces the receivable section and 2 suppresses it. Any
					// other value defers to the receipt option.
					if (printRecvbl == 1)
					{
						printReceivable = true;
					}
					else if (printRecvbl == 2)
					{
						printReceivable = false;
					}
					else
					{
						printReceivable = m_receiptOptions.IsPrintReceivable;
					}
					if (printReceivable)
					{
						GetReceivableData(totalInfo, Convert.ToInt32(toInfo.Code), firstMidx, dealdateFrom, dealdateTo, dataCreated, dealnumFrom, byProject, gcode, bizMode);
					}
				}
				// For the special paper types the merge is applied to the m_DT_Report copy and
				// productList keeps its unmerged lines. Otherwise productList itself is replaced
				// by the merged list.
				if (m_receiptOptions.IsPrintSameNorm)
				{
					if ((GVar.ConfigDB.AddonSoltelio && m_receiptOptions.PrintPapaerType == 10) || m_receiptOptions.PrintPapaerType == 16)
					{
						if (m_DT_Report[groupIndex] != null)
						{
							m_DT_Report[groupIndex] = GetMergeProductList_Ixtatix(m_DT_Report[groupIndex]);
						}
					}
					else
					{
						productList = GetMergeProductList(productList);
					}
				}
				// The count comes from CalPrintProductCount rather than productList.Count, so extra
				// lines it adds for totals or the recipient raise the page count.
				int lineCount = CalPrintProductCount(productList.Count, _productLineNumber, totalInfo, toInfo);
				int pageCount = 0;
				// This rounds up. For example, 23 lines at 10 per page give 23/10 = 2, and the
				// remainder 3 adds one page for 3 pages.
				pageCount = ((_productLineNumber == -1) ? 1 : (lineCount / _productLineNumber));
				if (_productLineNumber != -1 && lineCount % _productLineNumber != 0)
				{
					pageCount++;
				}
				// vatType ends as -1 whenever the VAT view is off, even if the lines were uniform.
				if (m_receiptOptions.IsVatTypeView)
				{
					if (!sameVatType)
					{
						vatType = -1;
					}
				}
				else
				{
					vatType = -1;
				}
				string signNidx = "0";
				// This loop runs over the rows of the current group, so the group's last row
				// gives this slip its sign_nidx and print count.
				foreach (DataRow groupRow in groupRows)
				{
					signNidx = Convert.ToString(groupRow["sign_nidx"]);
					if (m_bizMode == BizMode.SALE && (GVar.Db.DbUser == "custuser7" || GVar.Db.DbUser == "custuser8"))
					{
						printCnt = int.Parse(groupRow["receipt_print_cnt"].ToString());
					}
				}
				// When the stored option to ask on print is true, the user is asked once per group
				// whether to edit the notice. A confirmed edit reloads the notice text and colour
				// into m_receiptOptions, which this slip and all later slips then use.
				IConfigManager userConfig = GMod.GetUserConfig("ReceiptOptionWindow", 1);
				if (bool.Parse(userConfig.GetValue("알림판_출력시묻기", false.ToString())) && MsgBox.ShowYesNo("알림판 :\n" + userConfig.GetValue("알림판", string.Empty) + "\n을 수정하시겠습니까?", "알림판 수정") == MessageBoxResult.Yes && new ReceiptNoticeWindow("ReceiptOptionWindow", J3Main.Properties.Resources.Str06914)
				{
					Owner = base.Owner
				}.ShowDialog() == true)
				{
					FloatMsg.Show(J3Main.Properties.Resources.Str06915, this, false, 1000);
					m_receiptOptions.Notice = userConfig.GetValue("알림판", string.Empty);
					string noticeColorText = userConfig.GetValue("알림판색상", string.Empty);
					Color noticeColor = default(Color);
					if (noticeColorText != string.Empty)
					{
						// The colour is stored as an int. Its bytes, in BitConverter's platform
						// byte order, go to A, R, G and B in index order. An empty setting leaves
						// default(Color) with every channel 0.
						byte[] bytes = BitConverter.GetBytes(Convert.ToInt32(noticeColorText));
						noticeColor.A = bytes[0];
						noticeColor.R = bytes[1];
						noticeColor.G = bytes[2];
						noticeColor.B = bytes[3];
					}
					m_receiptOptions.NoticeColor = noticeColor;
				}
				// For customers flagged NoPrintAmt under this addon, every price, amount, point
				// and receivable figure is zeroed. Quantities stay, so the slip still lists what
				// was delivered.
				if (GVar.ConfigDB.AddonBrinelix1937Yn && toInfo.NoPrintAmt == 1)
				{
					foreach (ProductInfo product in productList)
					{
						product.Price = 0.0;
						product.Amount = 0.0;
						product.Vat = 0.0;
						product.Dc = 0.0;
						product.Box_Price = 0.0;
					}
					totalInfo.Amount = 0.0;
					totalInfo.Vat = 0.0;
					totalInfo.BeforeRecvbl = 0.0;
					totalInfo.Recvbl = 0.0;
					totalInfo.SavePoint = 0.0;
					totalInfo.UsePoint = 0.0;
					totalInfo.CurPont = 0.0;
					totalInfo.ReceiveAmount = 0.0;
					totalInfo.ReceiveDC = 0.0;
					totalInfo.ReceiveTotal_OffSet = 0.0;
					totalInfo.Tot_TaxY = 0.0;
					totalInfo.Tot_TaxN = 0.0;
					totalInfo.Tot_TaxY_SupAmt = 0.0;
					totalInfo.Tot_TaxY_Vat = 0.0;
					totalInfo.Tot_TaxN_SupAmt = 0.0;
				}
				// groupKey identifies the slip, and the notice text and colour are taken from
				// m_receiptOptions as they stand after any edit above.
				PrintData slipData = new PrintData(m_receiptOptions, groupKey, pageCount, fromInfo, toInfo, productList, totalInfo, dealdateFrom, dealdateTo, dealnumFrom, dealnumTo, chargeName, slipBigo, vatType, printRecvbl, signNidx, "", printCnt, m_receiptOptions.NoticeColor, m_receiptOptions.Notice, 0.0, isWebCustomer: false, midx);
				// The running total sums pageCount per slip. Skipped groups add nothing, and the
				// progress dialog advances only for groups that produce a slip.
				totalPages += pageCount;
				_printDataList.Add(slipData);
				progressDialog.Increase();
			}
			// Deposit rows become stand-alone receipt slips only when deposit printing is checked.
			if (bool.Equals(chkPrnDeposit.IsChecked, true) && depositTable != null)
			{
				// With the sum option checked, deposits are identified by nidx_com, otherwise by
				// nidx_recv.
				string nidxKey = ((!bool.Equals(chkSumCom.IsChecked, true)) ? "nidx_recv" : "nidx_com");
				List<int> depositNidxs = (from r in depositTable.AsEnumerable()
					where !r.IsNull(nidxKey)
					select GMod.ConvertToInt(r[nidxKey]) into n
					where n > 0
					select n).Distinct().ToList();
				// A single IN query collects which of the identifiers still exist in receive. Rows
				// with no positive identifier, or whose receive row is gone, print nothing.
				HashSet<int> existingNidxs = new HashSet<int>();
				if (depositNidxs.Count > 0)
				{
					string nidxList = string.Join(",", depositNidxs);
					string sql = "SELECT nidx FROM receive WHERE nidx IN (" + nidxList + ")";
					DataTable receiveTable = GVar.Db.GetDataTable(sql);
					if (receiveTable != null)
					{
						foreach (DataRow receiveRow in receiveTable.Rows)
						{
							existingNidxs.Add(GMod.ConvertToInt(receiveRow["nidx"]));
						}
					}
				}
				foreach (DataRow depositRow in depositTable.Rows)
				{
					int keyNidx = (depositRow.IsNull(nidxKey) ? 0 : GMod.ConvertToInt(depositRow[nidxKey]));
					if (keyNidx <= 0 || existingNidxs.Count <= 0 || !existingNidxs.Contains(keyNidx))
					{
						continue;
					}
					// Under customer search, a deposit whose customer has selected sale lines gets
					// no separate slip. Without customer search every surviving deposit prints.
					if (!bool.Equals(chkCustomerSearch.IsChecked, true) || saleLineTable.Rows.Count <= 0 || saleLineTable.Select($"ccode={depositRow["ccode"]}").Length == 0)
					{
						ToInfo toInfo = null;
						List<ProductInfo> productList = new List<ProductInfo>();
						TotalInfo totalInfo = new TotalInfo();
						string dealdateFrom = string.Empty;
						string dealdateTo = string.Empty;
						string dealnumFrom = string.Empty;
						string dealnumTo = string.Empty;
						string chargeName = string.Empty;
						string slipBigo = string.Empty;
						int gcode = 0;
						FromInfo form = new FromInfo();
						form = SetFromInfo(form);
						toInfo = new ToInfo();
						toInfo = SetToInfo(depositRow, toInfo);
						form = SetFromInfo_NameAndHp(form, toInfo);
						dealdateFrom = $"{depositRow["dealdate"]:yyyy-MM-dd}";
						dealdateTo = $"{depositRow["dealdate"]:yyyy-MM-dd}";
						switch (m_receiptOptions.PrintCharge)
						{
						case 0:
							chargeName = Convert.ToString(depositRow["charge_name"]);
							break;
						case 1:
							chargeName = Convert.ToString(depositRow["creator_name"]);
							break;
						}
						if (byProject && depositRow["gcode"] != DBNull.Value)
						{
							gcode = Convert.ToInt32(depositRow["gcode"]);
						}
						// The returned count is not used. A deposit slip always counts as one page
						// and has no product lines.
						CalPrintProductCount(productList.Count, _productLineNumber, totalInfo, toInfo);
						int pageCount = 0;
						bool sameNidx = true;
						double nidx = 0.0;
						// In the sum branch nidx stays 0, and sameNidx becomes false when the
						// row's nidx_recv and nidx_com differ.
						if (bool.Equals(chkSumCom.IsChecked, true))
						{
							if (GMod.ConvertToInt(depositRow["nidx_recv"]) != GMod.ConvertToInt(depositRow["nidx_com"]))
							{
								sameNidx = false;
							}
						}
						else
						{
							// nidx starts at 0 for each row, so this check always takes the row's
							// own nidx_recv and sameNidx stays true in this branch.
							if (nidx == 0.0)
							{
								nidx = Convert.ToDouble(depositRow["nidx_recv"]);
							}
							if (nidx != Convert.ToDouble(depositRow["nidx_recv"]))
							{
								sameNidx = false;
							}
						}
						pageCount = 1;
						// The receive totals come straight from the deposit row's tot_amt, dc and
						// sup_amt.
						totalInfo.ReceiveTotal = GMod.ConvertToDouble(depositRow["tot_amt"].ToString());
						totalInfo.ReceiveDC = GMod.ConvertToDouble(depositRow["dc"].ToString());
						totalInfo.ReceiveAmount = GMod.ConvertToDouble(depositRow["sup_amt"].ToString());
						totalInfo.Compnidx = sameNidx;
						totalInfo.Nidx = nidx;
						if (GVar.ConfigDB.AddonPointManage && m_receiptOptions.IsPrintPoint)
						{
							// The current point balance is read per customer from the customers
							// table, while used and saved points come from the deposit row.
							totalInfo.UsePoint = GMod.ConvertToDouble(depositRow["usepoint"].ToString());
							totalInfo.SavePoint = GMod.ConvertToDouble(depositRow["savepoint"].ToString());
							totalInfo.CurPont = J3Main.DbObject.CustomersTable.GetCurnPoint(GMod.ConvertToInt(depositRow["ccode"].ToString()));
						}
						bool printReceivable;
						// As with sale slips, print_recvbl 1 forces the receivable section, 2
						// suppresses it, and any other value defers to the receipt option.
						if (GMod.ConvertToInt(depositRow["print_recvbl"]) == 1)
						{
							printReceivable = true;
						}
						else if (GMod.ConvertToInt(depositRow["print_recvbl"]) == 2)
						{
							printReceivable = false;
						}
						else
						{
							printReceivable = m_receiptOptions.IsPrintReceivable;
						}
						if (printReceivable)
						{
							// The receivable lookup gets midx 0 and an empty dealnum because a
							// deposit has no sale slip, plus a trailing true flag that the
							// sale-slip call does not pass.
							GetReceivableData(totalInfo, Convert.ToInt32(toInfo.Code), 0, dealdateFrom, dealdateTo, Convert.ToDateTime(depositRow["data_created"]), dealnumFrom, byProject, gcode, (BizMode)Convert.ToInt32(depositRow["cust_biztype"]), true);
						}
						if (GVar.ConfigDB.AddonBrinelix1937Yn && toInfo.NoPrintAmt == 1)
						{
							foreach (ProductInfo product in productList)
							{
								product.Price = 0.0;
								product.Amount = 0.0;
								product.Vat = 0.0;
								product.Dc = 0.0;
								product.Box_Price = 0.0;
							}
							totalInfo.Amount = 0.0;
							totalInfo.Vat = 0.0;
							totalInfo.BeforeRecvbl = 0.0;
							totalInfo.Recvbl = 0.0;
							totalInfo.SavePoint = 0.0;
							totalInfo.UsePoint = 0.0;
							totalInfo.CurPont = 0.0;
							totalInfo.ReceiveAmount = 0.0;
							totalInfo.ReceiveDC = 0.0;
							totalInfo.ReceiveTotal_OffSet = 0.0;
							totalInfo.Tot_TaxY = 0.0;
							totalInfo.Tot_TaxN = 0.0;
							totalInfo.Tot_TaxY_SupAmt = 0.0;
							totalInfo.Tot_TaxY_Vat = 0.0;
							totalInfo.Tot_TaxN_SupAmt = 0.0;
						}
						// A deposit slip carries an empty group key and the default notice colour,
						// so notice edits made during the group loop do not reach it.
						PrintData depositSlipData = new PrintData(m_receiptOptions, "", pageCount, form, toInfo, productList, totalInfo, dealdateFrom, dealdateTo, dealnumFrom, dealnumTo, chargeName, slipBigo, GMod.ConvertToInt(depositRow["print_recvbl"]), 0, "0", "", 0, default(Color), "", 0.0, isWebCustomer: false, 0);
						totalPages += pageCount;
						_printDataList.Add(depositSlipData);
					}
				}
			}
			// The dialog stays open through both loops. The returned total is each sale slip's
			// pages plus one per deposit slip.
			progressDialog.Close();
			return totalPages;
		}
	}
}

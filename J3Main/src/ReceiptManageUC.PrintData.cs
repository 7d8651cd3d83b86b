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
		/// Builds one PrintData per slip group from the grid selection and returns the total page
		/// count. Rows with a midx are sale lines; rows without one are deposit records and only
		/// print as separate slips.
		/// </summary>
		private int GetPrintData(List<PrintData> _printDataList, int _productLineNumber = -1)
		{
			int num = 0;
			if (m_bOnlyPrintForm)
			{
				PrintData printData = new PrintData(m_receiptOptions, "", 1, null, null, null, null, "", "", "", "", "", "", -1, 0, "0", "", 0, default(Color), "", 0.0, isWebCustomer: true, 0);
				_printDataList.Add(printData);
				return 1;
			}
			// Slips are keyed by customer code when customer search is checked, otherwise by sale
			// header midx. The same column also drives the grouping, the Select filters and the
			// lookups below.
			string text = ((!bool.Equals(chkCustomerSearch.IsChecked, true)) ? "midx" : "ccode");
			bool flag = false;
			if (GVar.ConfigDB.AddonProjectManage && (bool)chkShowProject.IsChecked)
			{
				flag = true;
			}
			DataTable dataTable = m_dtTable.Clone();
			// On Korean installs with slip-type sort, returns (negative qty) get qtysort 1 and
			// sort after sales within the same ordering.
			if (m_receiptOptions.IsSlipTypeSort && Settings.Default.Language == "ko-KR")
			{
				DataColumn column = new DataColumn("qtysort", typeof(int));
				dataTable.Columns.Add(column);
			}
			DataTable dataTable2 = m_dtTable.Clone();
			foreach (DataRowView selectedItem in dataGrid1.SelectedItems)
			{
				if (selectedItem.Row["midx"].ToString() != string.Empty)
				{
					dataTable.ImportRow(selectedItem.Row);
					if (m_receiptOptions.IsSlipTypeSort && Settings.Default.Language == "ko-KR")
					{
						DataRow dataRow = dataTable.Rows[dataTable.Rows.Count - 1];
						int num2 = Convert.ToInt32(dataRow["qty"]);
						dataRow["qtysort"] = ((num2 >= 0) ? 0 : 1);
					}
				}
				else
				{
					dataTable2.ImportRow(selectedItem.Row);
				}
			}
			string text2 = string.Empty;
			if (m_receiptOptions.IsSlipTypeSort && Settings.Default.Language == "ko-KR")
			{
				text2 = "qtysort,";
			}
			dataTable.DefaultView.Sort = text2 + "mKey ASC";
			dataTable = dataTable.DefaultView.ToTable();
			dataTable2.DefaultView.Sort = "mKey ASC";
			dataTable2 = dataTable2.DefaultView.ToTable();
			List<string> list = new List<string>();
			foreach (DataRow row in dataTable.Rows)
			{
				string text3 = row[text].ToString();
				if (flag)
				{
					// With projects shown, the group key is "key|gcode", so one customer splits
					// into one slip per project. The '|' split below depends on this format.
					string text4 = row[text].ToString() + "|" + row["gcode"].ToString();
					if (!list.Contains(text4))
					{
						list.Add(text4);
					}
				}
				else if (!list.Contains(text3))
				{
					list.Add(text3);
				}
			}
			// Paper types 16, and 10 with the Soltelio addon, also keep a raw row table and an
			// office row per group. The arrays are sized by the key count before that list is
			// filtered below. Indexes still follow the filtered list, so trailing slots stay
			// empty.
			if ((GVar.ConfigDB.AddonSoltelio && m_receiptOptions.PrintPapaerType == 10) || m_receiptOptions.PrintPapaerType == 16)
			{
				m_DT_Report = new DataTable[list.Count];
				m_officeRow = new DataRow[list.Count];
			}
			ProgressDialog progressDialog = new ProgressDialog();
			progressDialog.Show(base.Owner, J3Main.Properties.Resources.Str05356, list.Count);
			List<int> list2 = new List<int>();
			DateTime dateTime = dtpDate.SelectedDate1;
			DateTime dateTime2 = dtpDate.SelectedDate2;
			DataTable receive_recvbl_Other_dt;
			DataTable saleData_dt;
			List<int> list3;
			List<int> list4;
			// The receive and sale lookups cover the full date span of the loaded table, not only
			// the picker range, so every selected row falls inside the query.
			if (m_dtTable != null && m_dtTable.Rows.Count > 0)
			{
				list3 = (from r in m_dtTable.AsEnumerable()
					select r.Field<int>("ccode")).Distinct().ToList();
				EnumerableRowCollection<DateTime> source = from r in m_dtTable.AsEnumerable()
					where !r.IsNull("dealdate")
					select r.Field<DateTime>("dealdate");
				if (source.Any())
				{
					dateTime = source.Min();
					dateTime2 = source.Max();
				}
			}
			else
			{
				list3 = new List<int>();
			}
			if (dataTable != null && dataTable.Rows.Count > 0)
			{
				list4 = (from r in dataTable.AsEnumerable()
					select r.Field<int>("midx")).Distinct().ToList();
			}
			else
			{
				list4 = new List<int>();
			}
			receive_recvbl_Other_dt = GetReceiveDataTable(dateTime.ToString("yyyy-MM-dd"), dateTime2.ToString("yyyy-MM-dd"), list3, list4);
			saleData_dt = GetSaleDataTable(dateTime.ToString("yyyy-MM-dd"), dateTime2.ToString("yyyy-MM-dd"), list3);
			// Keys with no matching row in the sale data are dropped, so no slip is built for a
			// group the database no longer returns.
			if (dataTable != null && dataTable.Rows.Count > 0)
			{
				HashSet<string> hashSet = new HashSet<string>();
				if (saleData_dt != null && saleData_dt.Rows.Count > 0)
				{
					foreach (DataRow row2 in saleData_dt.Rows)
					{
						string text5 = ((!flag) ? row2[text].ToString() : (row2[text].ToString() + "|" + row2["gcode"].ToString()));
						if (!string.IsNullOrEmpty(text5))
						{
							hashSet.Add(text5);
						}
					}
				}
				List<string> list5 = new List<string>();
				foreach (string item in list)
				{
					if (hashSet.Contains(item))
					{
						list5.Add(item);
					}
				}
				list = list5;
			}
			// For web-linked customer search, deposit rows are collapsed to one row per customer
			// with summed amounts. The walk runs backwards so removals and inserts at num3 do not
			// shift rows still to be visited.
			if (GVar.ConfigDB.AddonWeblink && bool.Equals(chkCustomerSearch.IsChecked, true))
			{
				DataTable dataTable3 = dataTable2.Copy();
				dataTable3.Clear();
				foreach (IGrouping<int, DataRow> item2 in from r in dataTable2.AsEnumerable()
					group r by GMod.ConvertToInt(r["ccode"]))
				{
					DataRow dataRow2 = item2.First();
					DataRow dataRow3 = dataTable3.NewRow();
					foreach (DataColumn column2 in dataTable2.Columns)
					{
						dataRow3[column2.ColumnName] = dataRow2[column2.ColumnName];
					}
					dataRow3["sup_amt"] = item2.Sum((DataRow r) => GMod.ConvertToDouble(r["sup_amt"]));
					dataRow3["tot_amt"] = item2.Sum((DataRow r) => GMod.ConvertToDouble(r["tot_amt"]));
					dataTable3.Rows.Add(dataRow3);
				}
				bool flag2 = false;
				string text6 = string.Empty;
				for (int num3 = dataTable2.Rows.Count - 1; num3 >= 0; num3--)
				{
					DataRow dataRow4 = dataTable2.Rows[num3];
					// While flag2 is set, the remaining rows of the same ccode that was just
					// replaced are removed. The first row seen keeps its position and takes the
					// summed copy.
					if (flag2)
					{
						if (text6 != dataRow4["ccode"].ToString())
						{
							flag2 = false;
						}
						else
						{
							dataTable2.Rows.Remove(dataRow4);
							continue;
						}
					}
					if (!list.Contains(dataRow4["ccode"].ToString()))
					{
						DataRow dataRow5 = dataTable2.NewRow();
						flag2 = true;
						text6 = dataRow4["ccode"].ToString();
						DataRow[] array = dataTable3.Select("ccode = " + dataRow4["ccode"]);
						if (array.Length != 0)
						{
							dataRow5.ItemArray = (array[0].ItemArray.Clone() as object[]);
							dataTable2.Rows.Remove(dataRow4);
							dataTable2.Rows.InsertAt(dataRow5, num3);
						}
					}
				}
			}
			for (int num4 = 0; num4 < list.Count; num4++)
			{
				if ((GVar.ConfigDB.AddonSoltelio && m_receiptOptions.PrintPapaerType == 10) || m_receiptOptions.PrintPapaerType == 16)
				{
					m_DT_Report[num4] = m_dtTable.Clone();
				}
				string text7 = list[num4];
				FromInfo fromInfo = new FromInfo();
				// With unique office mode, m_iOcode is set per group before SetFromInfo, so the
				// sender block follows that sale's or customer's office.
				if (m_bUniqueYn)
				{
					string obj = string.Empty;
					DataRow dataRow6;
					if (text == "midx")
					{
						obj += "SELECT a.ocode";
						obj += " FROM sale_m AS a ";
						obj = obj + " WHERE midx = " + text7.Split('|')[0];
						dataRow6 = GVar.Db.GetDataRow(obj);
					}
					else
					{
						obj += "SELECT a.ocode";
						obj += " FROM customers AS a ";
						obj = obj + " WHERE code = " + text7.Split('|')[0];
						dataRow6 = GVar.Db.GetDataRow(obj);
					}
					if (dataRow6 != null)
					{
						m_iOcode = GMod.ConvertToInt(dataRow6["ocode"]);
					}
				}
				if ((GVar.ConfigDB.AddonSoltelio && m_receiptOptions.PrintPapaerType == 10) || m_receiptOptions.PrintPapaerType == 16)
				{
					m_officeRow[num4] = SetFromInfo();
				}
				else
				{
					if (GVar.Db.DbUser == "custuser1_" || GVar.Db.DbUser == "custuser1" || GVar.Db.DbUser == "custuser2" || GVar.Db.DbUser == "custuser3")
					{
						if (m_receiptOptions.PrintPapaerType == 7)
						{
							// For these users on paper type 7, a nonzero project part of the key
							// selects project-specific sender info.
							string[] array2 = text7.Split('|');
							if (array2.Length < 2)
							{
								fromInfo = SetFromInfo(fromInfo);
							}
							else if (text7.Split('|')[1] != "0")
							{
								fromInfo = SetFromInfo(fromInfo, text7.Split('|')[1]);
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
				List<ProductInfo> list6 = new List<ProductInfo>();
				TotalInfo totalInfo = new TotalInfo();
				string empty = string.Empty;
				string empty2 = string.Empty;
				string empty3 = string.Empty;
				string empty4 = string.Empty;
				string empty5 = string.Empty;
				DateTime dateTime3 = default(DateTime);
				string empty6 = string.Empty;
				int num5 = 0;
				int num6 = 0;
				string text8 = string.Empty;
				int num7 = 0;
				string text9 = string.Empty;
				int num8 = 0;
				string text10 = string.Empty;
				string text11 = string.Empty;
				BizMode bizMode = BizMode.SALE;
				DataRow[] array3 = null;
				bool flag3 = true;
				int num9 = -1;
				int num10 = -1;
				int num11 = 0;
				int num12 = 0;
				if (dataTable.Rows.Count > 0)
				{
					if (flag)
					{
						string[] array4 = text7.Split('|');
						// When m_bAldarixYn is set, lines follow seq_line descending then seq.
						// Otherwise they keep the midx-sorted order of dataTable.
						array3 = ((!m_bAldarixYn) ? dataTable.Select(text + " = " + array4[0] + " and gcode = " + array4[1]) : dataTable.Select(text + " = " + array4[0] + " and gcode = " + array4[1], "seq_line DESC, seq"));
					}
					else
					{
						array3 = ((!m_bAldarixYn) ? dataTable.Select(text + " = " + text7) : dataTable.Select(text + " = " + text7, "seq_line DESC, seq"));
					}
				}
				// m_ListToInfo is cleared for every group, so it only holds the recipient of the
				// current slip.
				m_ListToInfo.Clear();
				DataRow[] array5 = array3;
				foreach (DataRow dataRow7 in array5)
				{
					// Zero-amount lines are skipped before the recipient is set. A group made only
					// of such lines leaves toInfo null and is skipped further down.
					if (!m_receiptOptions.IsPrintZeroAmount && (double)dataRow7["tot_amt"] == 0.0)
					{
						continue;
					}
					// Header fields come from the first printed line. The loop then widens the
					// date range (empty..empty2) and collects distinct midx values and dates as
					// SQL list text.
					if (toInfo == null)
					{
						toInfo = new ToInfo();
						toInfo = SetToInfo(dataRow7, toInfo);
						LoadCustProdNameCache(GMod.ConvertToInt(dataRow7["ccode"]));
						fromInfo = SetFromInfo_NameAndHp(fromInfo, toInfo);
						if (GVar.Db.DbUser == "custuser4" || GVar.Db.DbUser == "custuser5" || GVar.Db.DbUser == "custuser6")
						{
							m_ListToInfo.Add(toInfo);
						}
						num5 = Convert.ToInt32(dataRow7["midx"]);
						empty = $"{dataRow7["dealdate"]:yyyy-MM-dd}";
						empty4 = Convert.ToString(dataRow7["dealnum"]);
						text8 = dataRow7["slip_bigo"].ToString();
						if (m_receiptOptions.PrintSlipBigo == 1)
						{
							text8 = dataRow7["memo"].ToString();
						}
						else if (m_receiptOptions.PrintSlipBigo == 2)
						{
							text8 = dataRow7["cust_remarks"].ToString();
						}
						empty2 = $"{dataRow7["dealdate"]:yyyy-MM-dd}";
						dateTime3 = Convert.ToDateTime(dataRow7["data_created"]);
						bizMode = (BizMode)Convert.ToInt32(dataRow7["cust_biztype"]);
						if (m_receiptOptions.IsVatTypeView)
						{
							num9 = GMod.ConvertToInt(dataRow7["tax_type"]);
							switch (num9)
							{
							case 0:
								num10 = 0;
								break;
							case 1:
								// Tax type 1 is split by whether price*qty-dc equals tot_amt,
								// which tells VAT-exclusive lines from VAT-inclusive ones. The
								// comparison is exact floating-point equality.
								if (GMod.ConvertToDouble(dataRow7["price"]) * GMod.ConvertToDouble(dataRow7["qty"]) - GMod.ConvertToDouble(dataRow7["dc"]) == GMod.ConvertToDouble(dataRow7["tot_amt"]))
								{
									num10 = 1;
								}
								else
								{
									num10 = 2;
								}
								break;
							case 2:
								num10 = 3;
								break;
							}
						}
						num11 = GMod.ConvertToInt(dataRow7["print_recvbl"]);
					}
					num6 = Convert.ToInt32(dataRow7["midx"]);
					if (num8 != num6)
					{
						text9 += num6.ToString();
						text9 += ",";
						num8 = num6;
					}
					switch (m_receiptOptions.PrintCharge)
					{
					case 0:
						empty6 = Convert.ToString(dataRow7["charge_name"]);
						break;
					case 1:
						empty6 = Convert.ToString(dataRow7["creator_name"]);
						break;
					}
					empty3 = $"{dataRow7["dealdate"]:yyyy-MM-dd}";
					if (empty3 != text11)
					{
						text10 = text10 + "'" + empty3 + "',";
						text11 = empty3;
					}
					empty5 = Convert.ToString(dataRow7["dealnum"]);
					if (Convert.ToDateTime(empty) > Convert.ToDateTime(empty3))
					{
						empty = empty3;
					}
					if (Convert.ToDateTime(empty2) < Convert.ToDateTime(empty3))
					{
						empty2 = empty3;
					}
					if (flag)
					{
						num7 = Convert.ToInt32(dataRow7["gcode"]);
					}
					ProductInfo productInfo = GetProductInfo(dataRow7);
					totalInfo.Dc += productInfo.Dc;
					totalInfo.Qty += productInfo.Qty;
					totalInfo.Amount += productInfo.Amount;
					totalInfo.Vat += productInfo.Vat;
					totalInfo.BoxQty += productInfo.BoxQty;
					totalInfo.PceQty += productInfo.PceQty;
					totalInfo.BowlQty += productInfo.BowlQty;
					if (Convert.ToInt32(dataRow7["tax_type"]) == 0)
					{
						totalInfo.Tot_TaxN += GMod.ConvertToDouble(dataRow7["tot_amt"].ToString());
						totalInfo.Tot_TaxN_SupAmt += GMod.ConvertToDouble(dataRow7["sup_amt"].ToString());
					}
					else
					{
						totalInfo.Tot_TaxY += GMod.ConvertToDouble(dataRow7["tot_amt"].ToString());
						totalInfo.Tot_TaxY_SupAmt += GMod.ConvertToDouble(dataRow7["sup_amt"].ToString());
						totalInfo.Tot_TaxY_Vat += GMod.ConvertToDouble(dataRow7["vat"].ToString());
					}
					if (m_receiptOptions.IsVatTypeView)
					{
						// Any mix of tax types or VAT modes within the slip clears flag3, and
						// num10 is then printed as -1, meaning no single VAT label.
						if (num9 != GMod.ConvertToInt(dataRow7["tax_type"]))
						{
							flag3 = false;
						}
						else
						{
							switch (num9)
							{
							case 0:
								num10 = 0;
								break;
							case 1:
								if (GMod.ConvertToDouble(dataRow7["price"]) * GMod.ConvertToDouble(dataRow7["qty"]) - GMod.ConvertToDouble(dataRow7["dc"]) == GMod.ConvertToDouble(dataRow7["tot_amt"]))
								{
									if (num10 != 1)
									{
										flag3 = false;
									}
									num10 = 1;
								}
								else
								{
									if (num10 != 2)
									{
										flag3 = false;
									}
									num10 = 2;
								}
								break;
							case 2:
								num10 = 3;
								break;
							}
						}
					}
					list6.Add(productInfo);
					if (GVar.Db.DbUser == "custuser4" || GVar.Db.DbUser == "custuser5" || GVar.Db.DbUser == "custuser6")
					{
						m_ProductList.Add(productInfo);
					}
					if ((GVar.ConfigDB.AddonSoltelio && m_receiptOptions.PrintPapaerType == 10) || m_receiptOptions.PrintPapaerType == 16)
					{
						m_DT_Report[num4].Rows.Add(dataRow7.ItemArray);
					}
				}
				if (!m_receiptOptions.IsPrintZeroAmount && toInfo == null)
				{
					continue;
				}
				if (text9 != string.Empty)
				{
					// Drops the trailing comma that was added after each collected midx and date.
					text9 = text9.Substring(0, text9.Length - 1);
				}
				if (text10 != string.Empty)
				{
					text10 = text10.Substring(0, text10.Length - 1);
				}
				if (m_bizMode == BizMode.SALE && m_receiptOptions.PrintPapaerType != 16)
				{
					// Receive data is gathered twice, first with mode 4 and then with -1, and both
					// runs add into list2 and totalInfo. Changing the order may change which
					// receipts get claimed first.
					GetReceiveNidxList(receive_recvbl_Other_dt, saleData_dt, Convert.ToInt32(toInfo.Code), empty, num6, ref list2, dateTime3, flag, num7, text9, text10, totalInfo, 4);
					GetReceiveNidxList(receive_recvbl_Other_dt, saleData_dt, Convert.ToInt32(toInfo.Code), empty, num6, ref list2, dateTime3, flag, num7, text9, text10, totalInfo, -1);
					if (m_receiptOptions.IsPrintPoint && GVar.ConfigDB.AddonPointManage)
					{
						GetPointData(receive_recvbl_Other_dt, saleData_dt, totalInfo, Convert.ToInt32(toInfo.Code), empty, num6, ref list2, dateTime3, flag, num7, text9, empty2);
					}
					bool flag4;
					// print_recvbl on the sale row overrides the option: 1 forces the receivable
					// block on, 2 forces it off, and anything else uses the default.
					if (num11 == 1)
					{
						flag4 = true;
					}
					else if (num11 == 2)
					{
						flag4 = false;
					}
					else
					{
						flag4 = m_receiptOptions.IsPrintReceivable;
					}
					if (flag4)
					{
						GetReceivableData(totalInfo, Convert.ToInt32(toInfo.Code), num5, empty, empty2, dateTime3, empty4, flag, num7, bizMode);
					}
				}
				// Merging lines with the same spec happens after the totals are summed, so totals
				// are unchanged and only the line count and the pages shrink.
				if (m_receiptOptions.IsPrintSameNorm)
				{
					if ((GVar.ConfigDB.AddonSoltelio && m_receiptOptions.PrintPapaerType == 10) || m_receiptOptions.PrintPapaerType == 16)
					{
						if (m_DT_Report[num4] != null)
						{
							m_DT_Report[num4] = GetMergeProductList_Ixtatix(m_DT_Report[num4]);
						}
					}
					else
					{
						list6 = GetMergeProductList(list6);
					}
				}
				// The count comes from CalPrintProductCount rather than list6.Count, so extra
				// lines it adds for totals or the recipient raise the page count.
				int num13 = CalPrintProductCount(list6.Count, _productLineNumber, totalInfo, toInfo);
				int num14 = 0;
				// Pages are the ceiling of line count over lines per page: 23 lines at 10 per page
				// gives 2, plus 1 for the remainder, so 3. With -1 every slip counts as one page.
				num14 = ((_productLineNumber == -1) ? 1 : (num13 / _productLineNumber));
				if (_productLineNumber != -1 && num13 % _productLineNumber != 0)
				{
					num14++;
				}
				if (m_receiptOptions.IsVatTypeView)
				{
					if (!flag3)
					{
						num10 = -1;
					}
				}
				else
				{
					num10 = -1;
				}
				string text12 = "0";
				// This loop runs over the rows of the current group, so the group's last row
				// gives this slip its sign_nidx and print count.
				foreach (DataRow row3 in array3)
				{
					text12 = Convert.ToString(row3["sign_nidx"]);
					if (m_bizMode == BizMode.SALE && (GVar.Db.DbUser == "custuser7" || GVar.Db.DbUser == "custuser8"))
					{
						num12 = int.Parse(row3["receipt_print_cnt"].ToString());
					}
				}
				IConfigManager userConfig = GMod.GetUserConfig("ReceiptOptionWindow", 1);
				// When the option is set, each slip asks whether to edit the notice. An accepted
				// edit is saved into m_receiptOptions and carries over to later slips.
				if (bool.Parse(userConfig.GetValue("알림판_출력시묻기", false.ToString())) && MsgBox.ShowYesNo("알림판 :\n" + userConfig.GetValue("알림판", string.Empty) + "\n을 수정하시겠습니까?", "알림판 수정") == MessageBoxResult.Yes && new ReceiptNoticeWindow("ReceiptOptionWindow", J3Main.Properties.Resources.Str06914)
				{
					Owner = base.Owner
				}.ShowDialog() == true)
				{
					FloatMsg.Show(J3Main.Properties.Resources.Str06915, this, false, 1000);
					m_receiptOptions.Notice = userConfig.GetValue("알림판", string.Empty);
					string value = userConfig.GetValue("알림판색상", string.Empty);
					Color noticeColor = default(Color);
					if (value != string.Empty)
					{
						// The stored colour is an Int32 whose BitConverter bytes are taken in
						// order as A, R, G, B. On little-endian hardware A is the lowest byte.
						byte[] bytes = BitConverter.GetBytes(Convert.ToInt32(value));
						noticeColor.A = bytes[0];
						noticeColor.R = bytes[1];
						noticeColor.G = bytes[2];
						noticeColor.B = bytes[3];
					}
					m_receiptOptions.NoticeColor = noticeColor;
				}
				// Customers flagged NoPrintAmt get every price, total, point and receivable field
				// zeroed, after all sums are computed, so only quantities print.
				if (GVar.ConfigDB.AddonBrinelix1937Yn && toInfo.NoPrintAmt == 1)
				{
					foreach (ProductInfo item3 in list6)
					{
						item3.Price = 0.0;
						item3.Amount = 0.0;
						item3.Vat = 0.0;
						item3.Dc = 0.0;
						item3.Box_Price = 0.0;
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
				PrintData printData2 = new PrintData(m_receiptOptions, text7, num14, fromInfo, toInfo, list6, totalInfo, empty, empty2, empty4, empty5, empty6, text8, num10, num11, text12, "", num12, m_receiptOptions.NoticeColor, m_receiptOptions.Notice, 0.0, isWebCustomer: false, num6);
				num += num14;
				_printDataList.Add(printData2);
				progressDialog.Increase();
			}
			if (bool.Equals(chkPrnDeposit.IsChecked, true) && dataTable2 != null)
			{
				// Deposit rows are matched by the receive nidx, or by the combined nidx when
				// summing per company. Only ids that still exist in the receive table print.
				string nidxKey = ((!bool.Equals(chkSumCom.IsChecked, true)) ? "nidx_recv" : "nidx_com");
				List<int> list7 = (from r in dataTable2.AsEnumerable()
					where !r.IsNull(nidxKey)
					select GMod.ConvertToInt(r[nidxKey]) into n
					where n > 0
					select n).Distinct().ToList();
				HashSet<int> hashSet2 = new HashSet<int>();
				if (list7.Count > 0)
				{
					string text13 = string.Join(",", list7);
					string sql = "SELECT nidx FROM receive WHERE nidx IN (" + text13 + ")";
					DataTable dataTable4 = GVar.Db.GetDataTable(sql);
					if (dataTable4 != null)
					{
						foreach (DataRow row4 in dataTable4.Rows)
						{
							hashSet2.Add(GMod.ConvertToInt(row4["nidx"]));
						}
					}
				}
				foreach (DataRow row5 in dataTable2.Rows)
				{
					int value2 = (row5.IsNull(nidxKey) ? 0 : GMod.ConvertToInt(row5[nidxKey]));
					if (value2 <= 0 || hashSet2.Count <= 0 || !hashSet2.Contains(value2))
					{
						continue;
					}
					// In customer search, a deposit is printed on its own only when that customer
					// has no sale slip in this batch.
					if (!bool.Equals(chkCustomerSearch.IsChecked, true) || dataTable.Rows.Count <= 0 || dataTable.Select($"ccode={row5["ccode"]}").Length == 0)
					{
						ToInfo toInfo2 = null;
						List<ProductInfo> list8 = new List<ProductInfo>();
						TotalInfo totalInfo2 = new TotalInfo();
						string empty7 = string.Empty;
						string empty8 = string.Empty;
						string empty9 = string.Empty;
						string empty10 = string.Empty;
						string empty11 = string.Empty;
						string empty12 = string.Empty;
						int num15 = 0;
						FromInfo form = new FromInfo();
						form = SetFromInfo(form);
						toInfo2 = new ToInfo();
						toInfo2 = SetToInfo(row5, toInfo2);
						form = SetFromInfo_NameAndHp(form, toInfo2);
						empty7 = $"{row5["dealdate"]:yyyy-MM-dd}";
						empty8 = $"{row5["dealdate"]:yyyy-MM-dd}";
						switch (m_receiptOptions.PrintCharge)
						{
						case 0:
							empty11 = Convert.ToString(row5["charge_name"]);
							break;
						case 1:
							empty11 = Convert.ToString(row5["creator_name"]);
							break;
						}
						if (flag && row5["gcode"] != DBNull.Value)
						{
							num15 = Convert.ToInt32(row5["gcode"]);
						}
						CalPrintProductCount(list8.Count, _productLineNumber, totalInfo2, toInfo2);
						int num16 = 0;
						bool flag5 = true;
						double num17 = 0.0;
						if (bool.Equals(chkSumCom.IsChecked, true))
						{
							if (GMod.ConvertToInt(row5["nidx_recv"]) != GMod.ConvertToInt(row5["nidx_com"]))
							{
								flag5 = false;
							}
						}
						else
						{
							// num17 starts at 0 for each row, so this check always takes the row's
							// own nidx_recv and flag5 stays true in this branch.
							if (num17 == 0.0)
							{
								num17 = Convert.ToDouble(row5["nidx_recv"]);
							}
							if (num17 != Convert.ToDouble(row5["nidx_recv"]))
							{
								flag5 = false;
							}
						}
						// A deposit slip has no product lines and always counts as one page.
						num16 = 1;
						totalInfo2.ReceiveTotal = GMod.ConvertToDouble(row5["tot_amt"].ToString());
						totalInfo2.ReceiveDC = GMod.ConvertToDouble(row5["dc"].ToString());
						totalInfo2.ReceiveAmount = GMod.ConvertToDouble(row5["sup_amt"].ToString());
						totalInfo2.Compnidx = flag5;
						totalInfo2.Nidx = num17;
						if (GVar.ConfigDB.AddonPointManage && m_receiptOptions.IsPrintPoint)
						{
							totalInfo2.UsePoint = GMod.ConvertToDouble(row5["usepoint"].ToString());
							totalInfo2.SavePoint = GMod.ConvertToDouble(row5["savepoint"].ToString());
							totalInfo2.CurPont = J3Main.DbObject.CustomersTable.GetCurnPoint(GMod.ConvertToInt(row5["ccode"].ToString()));
						}
						bool flag6;
						if (GMod.ConvertToInt(row5["print_recvbl"]) == 1)
						{
							flag6 = true;
						}
						else if (GMod.ConvertToInt(row5["print_recvbl"]) == 2)
						{
							flag6 = false;
						}
						else
						{
							flag6 = m_receiptOptions.IsPrintReceivable;
						}
						if (flag6)
						{
							GetReceivableData(totalInfo2, Convert.ToInt32(toInfo2.Code), 0, empty7, empty8, Convert.ToDateTime(row5["data_created"]), empty9, flag, num15, (BizMode)Convert.ToInt32(row5["cust_biztype"]), true);
						}
						if (GVar.ConfigDB.AddonBrinelix1937Yn && toInfo2.NoPrintAmt == 1)
						{
							foreach (ProductInfo item4 in list8)
							{
								item4.Price = 0.0;
								item4.Amount = 0.0;
								item4.Vat = 0.0;
								item4.Dc = 0.0;
								item4.Box_Price = 0.0;
							}
							totalInfo2.Amount = 0.0;
							totalInfo2.Vat = 0.0;
							totalInfo2.BeforeRecvbl = 0.0;
							totalInfo2.Recvbl = 0.0;
							totalInfo2.SavePoint = 0.0;
							totalInfo2.UsePoint = 0.0;
							totalInfo2.CurPont = 0.0;
							totalInfo2.ReceiveAmount = 0.0;
							totalInfo2.ReceiveDC = 0.0;
							totalInfo2.ReceiveTotal_OffSet = 0.0;
							totalInfo2.Tot_TaxY = 0.0;
							totalInfo2.Tot_TaxN = 0.0;
							totalInfo2.Tot_TaxY_SupAmt = 0.0;
							totalInfo2.Tot_TaxY_Vat = 0.0;
							totalInfo2.Tot_TaxN_SupAmt = 0.0;
						}
						PrintData printData3 = new PrintData(m_receiptOptions, "", num16, form, toInfo2, list8, totalInfo2, empty7, empty8, empty9, empty10, empty11, empty12, GMod.ConvertToInt(row5["print_recvbl"]), 0, "0", "", 0, default(Color), "", 0.0, isWebCustomer: false, 0);
						num += num16;
						_printDataList.Add(printData3);
					}
				}
			}
			progressDialog.Close();
			return num;
		}
	}
}

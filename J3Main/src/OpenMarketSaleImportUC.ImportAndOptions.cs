using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Markup;

namespace J3Main
{
	public partial class OpenMarketSaleImportUC : MdiChildCommon, IComponentConnector
	{
		/// <summary>
		/// Runs unless chkApplyBase2 is explicitly unchecked, so an indeterminate (null) state
		/// counts as on. It also needs a non-zero price, which is only possible when cmbSalePrice
		/// has something past its first entry selected.
		/// </summary>
		private void UpdateProduct(DataRow dtRow, int pcode, int i, double price)
		{
			double num = double.Parse(dtRow["buyprice"].ToString());
			double num2 = double.Parse(dtRow["saleprice"].ToString());
			double num3 = 0.0;
			if (cmbSalePrice.SelectedIndex > 0)
			{
				num3 = price;
			}
			bool? isChecked = chkApplyBase2.IsChecked;
			bool flag = false;
			if (!(isChecked.GetValueOrDefault() == flag && isChecked.HasValue) && num3 != 0.0)
			{
				ProductTable productTable = new ProductTable(GVar.Db);
				// Loads the product by its code and edits row 0, so the code must match an
				// existing product.
				productTable.LoadDataTable(out DataTable dtTable, pcode.ToString());
				dtTable.Rows[0]["ocode"] = GVar.LoginUser.OfficeCode;
				// Base prices come from the import row's buyprice and saleprice columns, not from
				// the price argument. That argument only decides whether the update runs.
				dtTable.Rows[0]["buyprice"] = num;
				dtTable.Rows[0]["saleprice"] = num2;
				// AcceptChanges runs before UpdateRow, so UpdateRow must write the row's current
				// values whatever its row state.
				dtTable.Rows[0].AcceptChanges();
				productTable.UpdateRow(dtTable.Rows[0]);
				// The config value is compared with bool.ToString(), so only the stored text
				// "True" copies the change to every office.
				if (GVar.ConfigDB.GetValue("상품모든사업장적용(일반)", flag.ToString()) == true.ToString())
				{
					productTable.UpdateProductDetTable_TotalOffice(dtTable.Rows[0]);
				}
			}
		}

		/// <summary>
		/// MasterIndex is reset to 0 and the query filters on midx=0, so this returns an empty
		/// table with the master schema. It also adds the employee name columns and the tempmidx
		/// column that NewMaster uses for grouping.
		/// </summary>
		private bool LoadMaster()
		{
			this.MasterIndex = 0;
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("select s.*");
			stringBuilder.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name, 0 AS tempmidx");
			stringBuilder.AppendFormat(" from {0} AS s", MST_TABLE_NAME);
			stringBuilder.Append(" inner join employees AS e1 on s.data_updater=e1.code");
			stringBuilder.Append(" inner join employees AS e2 on s.data_creator=e2.code");
			stringBuilder.AppendFormat(" where s.midx={0}", this.MasterIndex);
			string cmdText = stringBuilder.ToString();
			if (m_dtTableMst != null)
			{
				m_dtRowMst = null;
				m_dtTableMst.Dispose();
			}
			m_dtTableMst = GVar.Db.GetDataTable(cmdText);
			return true;
		}

		/// <summary>
		/// Finds or creates the master that an import row belongs to. Rows with the same customer
		/// and deal date share one master. With the address add-on, the consignee address must
		/// match as well. tempmidx links a master to its details until the database assigns the
		/// real midx. seq is set to the next detail number within that master.
		/// </summary>
		private void NewMaster(int _ccode, string _dealdate, string _sConsignee_addr_m, string _sConsignee_addr_d, ref int masterIndex, ref int seq)
		{
			// Temporary master indices start at 1. Neither table ever holds a 0 of its own,
			// because LoadMaster and LoadDetail return no rows.
			if (this.MasterIndex <= 0)
			{
				this.MasterIndex = 1;
			}
			DataRow[] source;
			if (GVar.ConfigDB.AddonZalletra563Yn || GVar.Db.DbUser == "demo0001")
			{
				if (!string.IsNullOrEmpty(_sConsignee_addr_m))
				{
					// Matches on the detail rows' consignee address, so a master is only found
					// here after at least one of its details has been added.
					IEnumerable<DataRow> enumerable = from mst in m_dtTableMst.AsEnumerable()
							join det in m_dtTableDet.AsEnumerable() on Convert.ToInt64(mst["tempmidx"]) equals Convert.ToInt64(det["tempmidx"])
							select new
							{
								mst,
								det
							} into a
							where a.mst.Field<int?>("ccode") == _ccode && a.mst.Field<DateTime>("dealdate") == DateTime.Parse(_dealdate) && a.det.Field<string>("consignee_addr_m") == _sConsignee_addr_m && a.det.Field<string>("consignee_addr_d") == _sConsignee_addr_d
							select a.mst;
					source = enumerable.ToArray();
				}
				else
				{
					// The date is put inside quotes in the filter string, so _dealdate must be
					// text that DataTable.Select can read as a date.
					source = m_dtTableMst.Select(" ccode = " + _ccode + " AND dealdate = '" + _dealdate + "'");
				}
			}
			else
			{
				source = m_dtTableMst.Select(" ccode = " + _ccode + " AND dealdate = '" + _dealdate + "'");
			}
			if (source.Length == 0)
			{
				m_dbMst = new SaleMstTable(GVar.Db, m_bizMode);
				m_dbDet = new SaleDetTable(GVar.Db, m_bizMode);
				m_dtRowMst = m_dbMst.GetNewRow(m_dtTableMst);
				m_dtRowMst["dealdate"] = _dealdate;
				m_dtRowMst["ocode"] = GVar.LoginUser.OfficeCode;
				m_dtRowMst["input_type"] = DataInputPath.EXCEL;
				m_dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
				m_dtRowMst["data_creator_name"] = GVar.LoginUser.UserName;
				m_dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
				m_dtRowMst["data_updater_name"] = GVar.LoginUser.UserName;
				// A customer code of 0 or less leaves ccode empty, and master validation has to
				// catch it.
				if (_ccode > 0)
				{
					m_dtRowMst["ccode"] = _ccode;
				}
				m_dtRowMst["tempmidx"] = MasterIndex;
				masterIndex = MasterIndex;
				MasterIndex++;
				seq = 1;
			}
			else
			{
				masterIndex = GMod.ConvertToInt(source[0]["tempmidx"].ToString());
				DataRow[] array = m_dtTableDet.Select(" tempmidx = " + masterIndex);
				if (array.Length != 0)
				{
					// Continues numbering after the existing details. For example, with 3 details
					// under a master the next seq is 4. If the master has no details yet, seq
					// keeps the caller's value.
					seq = array.Length + 1;
				}
			}
			// When an existing master is reused, this accepts changes on whichever row m_dtRowMst
			// last pointed to.
			m_dtRowMst.AcceptChanges();
		}

		/// <summary>
		/// Also resets MasterIndex to 0 and returns an empty detail table. The extra columns are
		/// added only when the add-ons need them, and Contains checks stop the lot add-on from
		/// adding a column the expiry add-on already added.
		/// </summary>
		private bool LoadDetail()
		{
			this.MasterIndex = 0;
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("select s.*, 0 AS special_price_yn, 0 AS tempmidx");
			stringBuilder.AppendFormat(" from {0} AS s", DET_TABLE_NAME);
			stringBuilder.AppendFormat(" where s.midx={0}", this.MasterIndex);
			string cmdText = stringBuilder.ToString();
			if (m_dtTableDet != null)
			{
				m_dtTableDet = null;
			}
			m_dtTableDet = GVar.Db.GetDataTable(cmdText);
			if (GVar.ConfigDB.AddonExpriation)
			{
				if (m_bizMode == BizMode.BUY)
				{
					DataColumn column = new DataColumn("dealdate", typeof(DateTime));
					m_dtTableDet.Columns.Add(column);
					DataColumn column2 = new DataColumn("ocode", typeof(int));
					m_dtTableDet.Columns.Add(column2);
				}
				else if (m_bizMode == BizMode.SALE)
				{
					DataColumn column3 = new DataColumn("expriation_excel", typeof(string));
					m_dtTableDet.Columns.Add(column3);
				}
			}
			if (GVar.ConfigDB.AddonLotManage && m_bizMode == BizMode.BUY)
			{
				if (!m_dtTableDet.Columns.Contains("dealdate"))
				{
					DataColumn column4 = new DataColumn("dealdate", typeof(DateTime));
					m_dtTableDet.Columns.Add(column4);
				}
				if (!m_dtTableDet.Columns.Contains("ocode"))
				{
					DataColumn column5 = new DataColumn("ocode", typeof(int));
					m_dtTableDet.Columns.Add(column5);
				}
			}
			return true;
		}

		/// <summary>
		/// Saves each grouped master and then its details. Any failed validation or insert stops
		/// the import with false, and rows saved before that point stay saved. num4 counts saved
		/// details and is also used as the grid row index when reading per-row expiry or lot cells.
		/// </summary>
		private bool DataImport()
		{
			string cmdText = string.Empty;
			DataTable dataTable = null;
			double num = 0.0;
			double num2 = 0.0;
			int num3 = 1;
			int num4 = 0;
			double maximum = m_dtTableDet.Rows.Count;
			ProgressDialog progressDialog = new ProgressDialog();
			string title = string.Empty;
			title = ((m_bizMode != BizMode.BUY) ? Properties.Resources.Str01036 : Properties.Resources.Str01035);
			progressDialog.Show(Owner, title + Properties.Resources.Str04414, maximum);
			int num5 = 0;
			if (m_dtTableMst.Rows.Count > 0)
			{
				foreach (DataRow row in m_dtTableMst.Rows)
				{
					num3 = 1;
					num5 = GMod.ConvertToInt(row["tempmidx"].ToString());
					if (!m_dbMst.IsValidInput(SaveMode.ADDNEW, row))
					{
						if (m_dbMst.LastInvalidErrMessage != string.Empty)
						{
							MessageBox.Show(m_dbMst.LastInvalidErrMessage);
						}
						else
						{
							MessageBox.Show(Properties.Resources.Str03985);
						}
						progressDialog.Close();
						return false;
					}
					if (!m_dbMst.InsertRow(row))
					{
						progressDialog.Close();
						return false;
					}
					// Details are bound to the real midx that the insert just assigned, found
					// through their shared tempmidx.
					this.MasterIndex = (int)row["midx"];
					DataRow[] array = m_dtTableDet.Select(" tempmidx = " + num5);
					foreach (DataRow dataRow in array)
					{
						progressDialog.Increase();
						if (!m_dbDet.IsValidInput(SaveMode.ADDNEW, dataRow))
						{
							if (m_dbDet.LastInvalidErrMessage != string.Empty)
							{
								MessageBox.Show(m_dbDet.LastInvalidErrMessage);
							}
							else
							{
								MessageBox.Show(Properties.Resources.Str03985);
							}
							progressDialog.Close();
							return false;
						}
						dataRow["midx"] = this.MasterIndex;
						// -1 appears to mark the cost amount as not yet calculated.
						dataRow["cost_amt"] = -1;
						if (GVar.ConfigDB.AddonExpriation && m_bizMode == BizMode.BUY)
						{
							dataRow["dealdate"] = row["dealdate"];
							dataRow["ocode"] = row["ocode"];
						}
						if (GVar.ConfigDB.AddonLotManage && m_bizMode == BizMode.BUY)
						{
							dataRow["dealdate"] = row["dealdate"];
							dataRow["ocode"] = row["ocode"];
						}
						if (m_bizMode == BizMode.SALE)
						{
							dataRow["cost_self"] = m_dbDet.selectBuyprice(int.Parse(dataRow["pcode"].ToString()), int.Parse(row["ocode"].ToString()));
						}
						if (!((TableBase)m_dbDet).InsertRow(dataRow, row, true, false))
						{
							progressDialog.Close();
							return false;
						}
						if (GVar.ConfigDB.AddonCp2201Yn)
						{
							// For the commission line, the warehouse of the last detail saved
							// under this master is used.
							num3 = (int)dataRow["scode"];
						}
						// Special prices are saved only when the restriction is off or the user is
						// admin, the option is on, and the row was flagged. The Marsa add-on skips
						// zero prices.
						if ((GVar.ConfigDB.GetValue("기능제한_특별단가지정", "0") == "0" || GVar.LoginUser.UserID.ToLower() == "admin") && GVar.ConfigDB.OptUseSpecialPrice && int.Parse(dataRow["special_price_yn"].ToString()) == 1)
						{
							if (GVar.ConfigDB.AddonMarsaYn)
							{
								if (double.Parse(dataRow["price"].ToString()) != 0.0)
								{
									SpecialpriceTable.SaveSpecialPrice(GVar.Db, double.Parse(dataRow["price"].ToString()), int.Parse(dataRow["pcode"].ToString()), int.Parse(row["ccode"].ToString()), m_bizMode);
								}
							}
							else
							{
								SpecialpriceTable.SaveSpecialPrice(GVar.Db, double.Parse(dataRow["price"].ToString()), int.Parse(dataRow["pcode"].ToString()), int.Parse(row["ccode"].ToString()), m_bizMode);
							}
						}
						if (GVar.ConfigDB.AddonExpriation)
						{
							cmdText = " SELECT expriation_yn, set_yn FROM product_m WHERE code=" + dataRow["pcode"];
							string text = GVar.Db.ExecuteScalar(cmdText);
							if (!string.IsNullOrWhiteSpace(text) && Convert.ToBoolean(text))
							{
								// Without a date column, the quantity is taken from expiry stock
								// with the earliest date first. For example, needing 10 from lots
								// of 4 and 8 takes 4, then 6, leaving 2 in the second lot.
								double num6 = (double)dataRow["qty"];
								double num7 = 0.0;
								if (cmb_expriation_date.SelectedIndex == 0)
								{
									cmdText = " SELECT SUM(c_qty) as total_qty FROM expriation_stock as a WHERE a.c_qty > 0 AND a.pcode =" + dataRow["pcode"];
									GMod.ConvertToDouble(GVar.Db.ExecuteScalar(cmdText));
									cmdText = "SELECT a.midx, a.dealdate, a.pcode, a.ocode, a.scode, a.expriation_date,";
									cmdText += " a.f_qty, a.c_qty, a.in_type, a.link_key_mast, a.link_key_det, a.data_updated,";
									cmdText += " b.set_yn ";
									cmdText += " FROM expriation_stock AS a";
									cmdText += " INNER JOIN product_m AS b ON a.pcode = b.code ";
									cmdText = cmdText + " WHERE a.pcode =" + dataRow["pcode"];
									cmdText += " AND a.c_qty > 0";
									cmdText += " ORDER BY a.expriation_date, a.c_qty ";
									DataTable dataTable2 = GVar.Db.GetDataTable(cmdText);
									if (dataTable2 != null)
									{
										string filterExpression = string.Empty;
										filterExpression = " c_qty > 0";
										DataRow[] array2 = dataTable2.Select(filterExpression, "");
										if (array2.Length != 0)
										{
											num7 = 0.0;
											for (int num8 = 0; num8 < array2.Length; num8++)
											{
												num7 = (double)array2[num8]["c_qty"];
												if (num6 <= num7)
												{
													num7 = num6;
												}
												// If the stock decrement succeeds but the sale link
												// insert fails, the decrement is reversed by
												// applying the negative quantity.
												if (ExpriationStockTable.DBUpdateJego(GVar.Db, array2[num8]["midx"].ToString(), num7) && !ExpriationStockTable.InsertSaleProduct(GVar.Db, dataRow, array2[num8], num7, "sale_d_expriation"))
												{
													ExpriationStockTable.DBUpdateJego(GVar.Db, array2[num8]["midx"].ToString(), -1.0 * num7);
												}
												// The local copy is reduced whether or not the
												// database calls succeeded, and the loop stops once
												// the need reaches 0. Any need left when stock runs
												// out is not allocated.
												array2[num8]["c_qty"] = (double)array2[num8]["c_qty"] - num7;
												dataTable2.AcceptChanges();
												num6 -= num7;
												if (num6 == 0.0)
												{
													break;
												}
											}
										}
									}
								}
								else
								{
									// An unparsable expiry cell skips the rest of this detail,
									// including the lot step and the log entry.
									if (!DateTime.TryParse(dataGridExcel.GetCellValue(num4, dataGridExcel.Columns[cmb_expriation_date.SelectedIndex]).ToString(), out var result))
									{
										num4++;
										continue;
									}
									cmdText = "SELECT a.* FROM sale_d_expriation AS a WHERE a.midx = -1";
									// Clone gives the sale_d_expriation schema with no rows,
									// because the query matches midx -1.
									DataTable dataTable3 = GVar.Db.GetDataTable(cmdText).Clone();
									DataRow dataRow2 = dataTable3.NewRow();
									dataRow2["midx"] = dataRow["midx"];
									dataRow2["pcode"] = dataRow["pcode"];
									dataRow2["seq"] = dataRow["seq"];
									dataRow2["expriation_date"] = result.ToString("yyyy-MM-dd");
									dataRow2["qty"] = num6;
									dataTable3.Rows.Add(dataRow2);
									if (ExpriationStockTable.InsertSaleOrMoveManual(GVar.Db, dataRow2, 1))
									{
										num6 = 0.0;
									}
								}
							}
						}
						if (GVar.ConfigDB.AddonLotManage)
						{
							cmdText = " SELECT mj_lot_yn, set_yn FROM product_m WHERE code=" + dataRow["pcode"];
							string text2 = GVar.Db.ExecuteScalar(cmdText);
							if (!string.IsNullOrWhiteSpace(text2) && Convert.ToBoolean(text2))
							{
								double num9 = (double)dataRow["qty"];
								double num10 = 0.0;
								if (cmb_lot_code.SelectedIndex == 0)
								{
									cmdText = " SELECT SUM(c_qty) as total_qty FROM mj_lot_stock as a WHERE a.c_qty > 0 AND a.pcode =" + dataRow["pcode"];
									GMod.ConvertToDouble(GVar.Db.ExecuteScalar(cmdText));
									cmdText = "SELECT a.midx, a.dealdate, a.pcode, a.ocode, a.scode, a.lot_code,";
									cmdText += " a.f_qty, a.c_qty, a.in_type, a.link_key_mast, a.link_key_det, a.data_updated,";
									cmdText += " b.set_yn ";
									cmdText += " FROM mj_lot_stock AS a";
									cmdText += " INNER JOIN product_m AS b ON a.pcode = b.code ";
									cmdText = cmdText + " WHERE a.pcode =" + dataRow["pcode"];
									cmdText += " AND a.c_qty > 0";
									// Lots are used in lot_code order, using the same allocation
									// and reversal as expiry stock.
									cmdText += " ORDER BY a.lot_code, a.c_qty ";
									DataTable dataTable4 = GVar.Db.GetDataTable(cmdText);
									if (dataTable4 != null)
									{
										string filterExpression2 = string.Empty;
										filterExpression2 = " c_qty > 0";
										DataRow[] array3 = dataTable4.Select(filterExpression2, "");
										if (array3.Length != 0)
										{
											num10 = 0.0;
											for (int num11 = 0; num11 < array3.Length; num11++)
											{
												num10 = (double)array3[num11]["c_qty"];
												if (num9 <= num10)
												{
													num10 = num9;
												}
												if (MjLotStockTable.DBUpdateJego(GVar.Db, array3[num11]["midx"].ToString(), num10) && !MjLotStockTable.InsertSaleProduct(GVar.Db, dataRow, array3[num11], num10, "sale_d_mj_lot"))
												{
													MjLotStockTable.DBUpdateJego(GVar.Db, array3[num11]["midx"].ToString(), -1.0 * num10);
												}
												array3[num11]["c_qty"] = (double)array3[num11]["c_qty"] - num10;
												dataTable4.AcceptChanges();
												num9 -= num10;
												if (num9 == 0.0)
												{
													break;
												}
											}
										}
									}
								}
								else
								{
									string text3 = dataGridExcel.GetCellValue(num4, dataGridExcel.Columns[cmb_lot_code.SelectedIndex]).ToString();
									// An empty lot cell skips the rest of this detail.
									if (string.IsNullOrEmpty(text3))
									{
										num4++;
										continue;
									}
									cmdText = "SELECT a.* FROM sale_d_mj_lot AS a WHERE a.midx = -1";
									DataTable dataTable5 = GVar.Db.GetDataTable(cmdText).Clone();
									DataRow dataRow3 = dataTable5.NewRow();
									dataRow3["midx"] = dataRow["midx"];
									dataRow3["pcode"] = dataRow["pcode"];
									dataRow3["seq"] = dataRow["seq"];
									dataRow3["lot_code"] = text3;
									dataRow3["qty"] = num9;
									dataTable5.Rows.Add(dataRow3);
									if (MjLotStockTable.InsertSaleOrMoveManual(GVar.Db, dataRow3, 1))
									{
										num9 = 0.0;
									}
								}
							}
						}
						AddTextLog(this.MasterIndex.ToString(), dataRow["seq"].ToString(), dataRow["data_created"].ToString());
						num4++;
					}
					// The commission is a percentage of the master's saved detail total. For
					// example, a total of 50000 at sl_commission 3 gives 1500, added as a -1500
					// line rounded to OptPriceDecNum places.
					if (GVar.ConfigDB.AddonCp2201Yn && m_bizMode == BizMode.SALE)
					{
						num = 0.0;
						num2 = 0.0;
						cmdText = "SELECT a.code, a.code1, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no AS price_no, a.sale_dcrate AS dcrate ";
						cmdText += " , a.sl_commission";
						cmdText += " FROM customers AS a";
						cmdText += " WHERE ";
						cmdText = cmdText + " a.code = " + row["ccode"];
						dataTable = GVar.Db.GetDataTable(cmdText);
						// Exactly one customer row is required. Otherwise no commission line is
						// added.
						if (dataTable != null && dataTable.Rows.Count == 1)
						{
							cmdText = "SELECT IFNULL(SUM(a.tot_amt),0) AS tot_amt FROM sale_d AS a WHERE a.midx = " + this.MasterIndex;
							num = double.Parse(GVar.Db.ExecuteScalar(cmdText));
							if ((double)dataTable.Rows[0]["sl_commission"] != 0.0)
							{
								num2 = Math.Round(num * ((double)dataTable.Rows[0]["sl_commission"] / 100.0), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
							}
							if (num2 != 0.0)
							{
								TableBase dbDet = null;
								DataTable dataTable6 = null;
								dbDet = new SaleDetTable(GVar.Db, m_bizMode);
								dataTable6 = GVar.Db.GetEmptyDataTable(dbDet.TableName);
								DataRow newRow = dbDet.GetNewRow(dataTable6);
								ExportToSaleDetail_Commission(this.MasterIndex, newRow, row, dbDet, num3, dataTable.Rows[0], num2 * -1.0);
							}
						}
					}
				}
			}
			progressDialog.Close();
			AddLog(num4 + Properties.Resources.Str04422);
			return true;
		}

		/// <summary>
		/// Refuses to insert when access is read-only, the data is closed, or a sale would exceed
		/// the customer's credit limit. The first detail row is then bound to the new midx.
		/// </summary>
		private bool InsertMaster()
		{
			if (m_isReadOnlyAuth)
			{
				MsgBox.ShowInformation(Properties.Resources.Str04008);
				return false;
			}
			if (m_isClosedData)
			{
				MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED);
				return false;
			}
			if (m_bizMode == BizMode.SALE && CustomersTable.IsOverCreditLimit(m_dtRowCust, (double)m_dtRowCust["cur_baln"], 0.0))
			{
				return false;
			}
			if (!m_dbMst.IsValidInput(SaveMode.ADDNEW, m_dtRowMst))
			{
				if (m_dbMst.LastInvalidErrMessage != string.Empty)
				{
					MessageBox.Show(m_dbMst.LastInvalidErrMessage);
				}
				else
				{
					MessageBox.Show(Properties.Resources.Str03985);
				}
				return false;
			}
			if (!m_dbMst.InsertRow(m_dtRowMst))
			{
				return false;
			}
			this.MasterIndex = (int)m_dtRowMst["midx"];
			m_dtTableDet.Rows[0]["midx"] = this.MasterIndex;
			return true;
		}

		private void chkShowCName_Click(object sender, RoutedEventArgs e)
		{
			m_cfgForm.SetValue("거래처필드지정", chkShowCName.IsChecked.ToString());
			Setting_ShowCName();
		}

		/// <summary>
		/// In field mode the customer is read from a grid column, so the fixed customer picker is
		/// cleared and disabled, and the column-type combo is enabled.
		/// </summary>
		private void Setting_ShowCName()
		{
			bool? isChecked = chkShowCName.IsChecked;
			bool flag = true;
			if (isChecked.GetValueOrDefault() == flag && isChecked.HasValue)
			{
				pnlCcode.Visibility = Visibility.Visible;
				fbCustomer.IsEnabled = false;
				fbCustomer.Text = string.Empty;
				cmbCustType.IsEnabled = true;
			}
			else
			{
				pnlCcode.Visibility = Visibility.Collapsed;
				fbCustomer.IsEnabled = true;
				cmbCustType.IsEnabled = false;
			}
		}

		private void chkShowSName_Click(object sender, RoutedEventArgs e)
		{
			m_cfgForm.SetValue("창고필드지정", chkShowSName.IsChecked.ToString());
			Setting_ShowSName();
		}

		private void Setting_ShowSName()
		{
			bool? isChecked = chkShowSName.IsChecked;
			bool flag = true;
			if (isChecked.GetValueOrDefault() == flag && isChecked.HasValue)
			{
				pnlScode.Visibility = Visibility.Visible;
				cmbStoreHouses.IsEnabled = false;
				cmbStoreType.IsEnabled = true;
			}
			else
			{
				pnlScode.Visibility = Visibility.Collapsed;
				cmbStoreHouses.IsEnabled = true;
				cmbStoreType.IsEnabled = false;
			}
		}

		private void chkShowSaleChargeField_Click(object sender, RoutedEventArgs e)
		{
			m_cfgForm.SetValue("담당필드지정", chkShowSaleChargeField.IsChecked.ToString());
			Setting_ShowSaleCharge();
		}

		private void Setting_ShowSaleCharge()
		{
			bool? isChecked = chkShowSaleChargeField.IsChecked;
			bool flag = true;
			if (isChecked.GetValueOrDefault() == flag && isChecked.HasValue)
			{
				dck_SaleChargeName.Visibility = Visibility.Visible;
				cmbSaleCharge.IsEnabled = false;
				cmbSaleChargeStoreType.IsEnabled = true;
			}
			else
			{
				dck_SaleChargeName.Visibility = Visibility.Collapsed;
				cmbSaleCharge.IsEnabled = true;
				cmbSaleChargeStoreType.IsEnabled = false;
			}
		}

		private void cmbCustType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// The RemovedItems check skips the first selection made while loading, so only a user
			// change saves the index.
			if (e.RemovedItems.Count != 0 && cmbCustType.Items.Count != 0)
			{
				m_cfgForm.SetValue("cmbCustType", cmbCustType.SelectedIndex.ToString());
			}
		}

		private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
		}

		private void cmbStoreType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count != 0 && cmbStoreType.Items.Count != 0)
			{
				m_cfgForm.SetValue("cmbStoreType", cmbStoreType.SelectedIndex.ToString());
			}
		}

		private void cmbSaleCharge_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
		}

		private void cmbSaleChargeStoreType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count != 0 && cmbSaleChargeStoreType.Items.Count != 0)
			{
				m_cfgForm.SetValue("cmbSaleChargeStoreType", cmbSaleChargeStoreType.SelectedIndex.ToString());
			}
		}
	}
}

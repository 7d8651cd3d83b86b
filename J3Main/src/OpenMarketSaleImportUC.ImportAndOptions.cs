/*
 * Turns imported spreadsheet rows into sale or purchase vouchers and keeps the form's
 * field-mapping options. LoadMaster and LoadDetail reset MasterIndex and fetch the master and
 * detail tables, adding working columns such as tempmidx. NewMaster groups rows under a master
 * keyed by customer and deal date, and hands back temporary master numbers and detail sequence
 * numbers through its ref parameters. DataImport then walks those masters and inserts each one
 * with its details. Depending on configuration addons, it also allocates expiry or lot stock,
 * saves special prices and adds a commission line. The checkbox and combo handlers store their
 * state in m_cfgForm and toggle which controls can be used.
 */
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
		/// Writes dtRow's buyprice and saleprice to the product only when a sale-price column is
		/// chosen (cmbSalePrice index above 0), price is nonzero, and chkApplyBase2 is not
		/// explicitly unchecked; an indeterminate box counts as on. The price argument only gates
		/// the update, because the stored values come from dtRow.
		/// </summary>
		private void UpdateProduct(DataRow dtRow, int pcode, int i, double price)
		{
			double buyPrice = double.Parse(dtRow["buyprice"].ToString());
			double salePrice = double.Parse(dtRow["saleprice"].ToString());
			double appliedPrice = 0.0;
			if (cmbSalePrice.SelectedIndex > 0)
			{
				appliedPrice = price;
			}
			bool? isChecked = chkApplyBase2.IsChecked;
			if (!(isChecked.GetValueOrDefault() == false && isChecked.HasValue) && appliedPrice != 0.0)
			{
				ProductTable productTable = new ProductTable(GVar.Db);
				productTable.LoadDataTable(out DataTable dtTable, pcode.ToString());
				dtTable.Rows[0]["ocode"] = GVar.LoginUser.OfficeCode;
				dtTable.Rows[0]["buyprice"] = buyPrice;
				dtTable.Rows[0]["saleprice"] = salePrice;
				dtTable.Rows[0].AcceptChanges();
				productTable.UpdateRow(dtTable.Rows[0]);
				// The setting is compared with the text "True", so any other stored text leaves
				// the other offices untouched.
				if (GVar.ConfigDB.GetValue("상품모든사업장적용(일반)", false.ToString()) == true.ToString())
				{
					productTable.UpdateProductDetTable_TotalOffice(dtTable.Rows[0]);
				}
			}
		}

		/// <summary>
		/// Resets MasterIndex to 0 and queries the master table filtered on that value. The
		/// employee joins add creator and updater names, and tempmidx is a working column, starting
		/// at 0, that links masters to detail rows before real midx values exist.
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
			// The row reference is cleared together with the disposed table, so m_dtRowMst cannot
			// keep pointing into it.
			if (m_dtTableMst != null)
			{
				m_dtRowMst = null;
				m_dtTableMst.Dispose();
			}
			m_dtTableMst = GVar.Db.GetDataTable(cmdText);
			return true;
		}

		/// <summary>
		/// Finds or creates the master for one imported row and reports the master's temporary
		/// number and the next detail sequence through the ref parameters.
		/// </summary>
		private void NewMaster(int _ccode, string _dealdate, string _sConsignee_addr_m, string _sConsignee_addr_d, ref int masterIndex, ref int seq)
		{
			// Temporary master numbers start at 1, so the 0 left by LoadMaster or LoadDetail is
			// raised here on first use.
			if (this.MasterIndex <= 0)
			{
				this.MasterIndex = 1;
			}
			DataRow[] masters;
			// With this addon, or the demo database user, and a consignee address, a master is
			// reused only if one of its detail rows has the same customer, deal date and both
			// address parts. One customer and date can therefore split into several masters by
			// address, and a master with no detail rows cannot match this join.
			if (GVar.ConfigDB.AddonZalletra563Yn || GVar.Db.DbUser == "demo0001")
			{
				if (!string.IsNullOrEmpty(_sConsignee_addr_m))
				{
					IEnumerable<DataRow> addressMatches = from mst in m_dtTableMst.AsEnumerable()
							join det in m_dtTableDet.AsEnumerable() on Convert.ToInt64(mst["tempmidx"]) equals Convert.ToInt64(det["tempmidx"])
							select new
							{
								mst,
								det
							} into a
							where a.mst.Field<int?>("ccode") == _ccode && a.mst.Field<DateTime>("dealdate") == DateTime.Parse(_dealdate) && a.det.Field<string>("consignee_addr_m") == _sConsignee_addr_m && a.det.Field<string>("consignee_addr_d") == _sConsignee_addr_d
							select a.mst;
					masters = addressMatches.ToArray();
				}
				else
				{
					masters = m_dtTableMst.Select(" ccode = " + _ccode + " AND dealdate = '" + _dealdate + "'");
				}
			}
			else
			{
				masters = m_dtTableMst.Select(" ccode = " + _ccode + " AND dealdate = '" + _dealdate + "'");
			}
			if (masters.Length == 0)
			{
				m_dbMst = new SaleMstTable(GVar.Db, m_bizMode);
				m_dbDet = new SaleDetTable(GVar.Db, m_bizMode);
				// m_dbMst and m_dbDet are recreated for each new master; DataImport and
				// InsertMaster use whichever instances were created last.
				m_dtRowMst = m_dbMst.GetNewRow(m_dtTableMst);
				m_dtRowMst["dealdate"] = _dealdate;
				m_dtRowMst["ocode"] = GVar.LoginUser.OfficeCode;
				m_dtRowMst["input_type"] = DataInputPath.EXCEL;
				m_dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
				m_dtRowMst["data_creator_name"] = GVar.LoginUser.UserName;
				m_dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
				m_dtRowMst["data_updater_name"] = GVar.LoginUser.UserName;
				// ccode is left unset when the code is 0 or negative.
				if (_ccode > 0)
				{
					m_dtRowMst["ccode"] = _ccode;
				}
				// Example: with MasterIndex at 1, the new master gets tempmidx 1, the caller
				// receives masterIndex 1 and seq 1, and MasterIndex moves to 2 for the next new
				// group.
				m_dtRowMst["tempmidx"] = MasterIndex;
				masterIndex = MasterIndex;
				MasterIndex++;
				seq = 1;
			}
			else
			{
				// For an existing group, the caller gets its tempmidx, and seq continues after the
				// details already attached: 3 details give seq 4. With no details, seq keeps the
				// caller's value.
				masterIndex = GMod.ConvertToInt(masters[0]["tempmidx"].ToString());
				DataRow[] masterDetails = m_dtTableDet.Select(" tempmidx = " + masterIndex);
				if (masterDetails.Length != 0)
				{
					seq = masterDetails.Length + 1;
				}
			}
			// In the reuse branch this accepts changes on whichever row m_dtRowMst last referred
			// to, not on masters[0].
			m_dtRowMst.AcceptChanges();
		}

		/// <summary>
		/// Resets MasterIndex and loads the detail table with two working columns initialised to 0:
		/// special_price_yn, read by DataImport, and tempmidx, which ties each detail to its master
		/// group.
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
			// Purchase imports get dealdate and ocode columns, which DataImport copies from the
			// master. Sale imports get expriation_excel.
			if (GVar.ConfigDB.AddonExpriation)
			{
				if (m_bizMode == BizMode.BUY)
				{
					DataColumn dealdateColumn = new DataColumn("dealdate", typeof(DateTime));
					m_dtTableDet.Columns.Add(dealdateColumn);
					DataColumn ocodeColumn = new DataColumn("ocode", typeof(int));
					m_dtTableDet.Columns.Add(ocodeColumn);
				}
				else if (m_bizMode == BizMode.SALE)
				{
					DataColumn expriationColumn = new DataColumn("expriation_excel", typeof(string));
					m_dtTableDet.Columns.Add(expriationColumn);
				}
			}
			if (GVar.ConfigDB.AddonLotManage && m_bizMode == BizMode.BUY)
			{
				// These checks matter when both the expiry and lot addons are on, because
				// DataColumnCollection.Add throws on a second column with the same name.
				if (!m_dtTableDet.Columns.Contains("dealdate"))
				{
					DataColumn dealdateColumn = new DataColumn("dealdate", typeof(DateTime));
					m_dtTableDet.Columns.Add(dealdateColumn);
				}
				if (!m_dtTableDet.Columns.Contains("ocode"))
				{
					DataColumn ocodeColumn = new DataColumn("ocode", typeof(int));
					m_dtTableDet.Columns.Add(ocodeColumn);
				}
			}
			return true;
		}

		/// <summary>
		/// Saves each grouped master and then its details. Any failed validation or insert stops
		/// the import with false, and rows saved before that point stay saved. gridRow counts saved
		/// details and is also used as the grid row index when reading per-row expiry or lot cells.
		/// </summary>
		private bool DataImport()
		{
			string cmdText = string.Empty;
			DataTable customerTable = null;
			double detailTotal = 0.0;
			double commission = 0.0;
			int scode = 1;
			int gridRow = 0;
			// The progress maximum is the total number of detail rows across all masters, and it
			// advances once per detail.
			double maximum = m_dtTableDet.Rows.Count;
			ProgressDialog progressDialog = new ProgressDialog();
			string title = string.Empty;
			title = ((m_bizMode != BizMode.BUY) ? Properties.Resources.Str01036 : Properties.Resources.Str01035);
			progressDialog.Show(Owner, title + Properties.Resources.Str04414, maximum);
			int tempMidx = 0;
			if (m_dtTableMst.Rows.Count > 0)
			{
				foreach (DataRow masterRow in m_dtTableMst.Rows)
				{
					// scode restarts at 1 for every master, so the commission line uses 1 unless
					// the Cp2201 addon replaces it with a detail's value.
					scode = 1;
					tempMidx = GMod.ConvertToInt(masterRow["tempmidx"].ToString());
					if (!m_dbMst.IsValidInput(SaveMode.ADDNEW, masterRow))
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
					if (!m_dbMst.InsertRow(masterRow))
					{
						progressDialog.Close();
						return false;
					}
					// The real midx is read back from the row after InsertRow. Detail rows are
					// then selected by the temporary key and stamped with that midx.
					this.MasterIndex = (int)masterRow["midx"];
					DataRow[] details = m_dtTableDet.Select(" tempmidx = " + tempMidx);
					foreach (DataRow detailRow in details)
					{
						progressDialog.Increase();
						if (!m_dbDet.IsValidInput(SaveMode.ADDNEW, detailRow))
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
						detailRow["midx"] = this.MasterIndex;
						detailRow["cost_amt"] = -1;
						if (GVar.ConfigDB.AddonExpriation && m_bizMode == BizMode.BUY)
						{
							detailRow["dealdate"] = masterRow["dealdate"];
							detailRow["ocode"] = masterRow["ocode"];
						}
						if (GVar.ConfigDB.AddonLotManage && m_bizMode == BizMode.BUY)
						{
							detailRow["dealdate"] = masterRow["dealdate"];
							detailRow["ocode"] = masterRow["ocode"];
						}
						if (m_bizMode == BizMode.SALE)
						{
							// For sales, cost_self is looked up by product and the master's office
							// before the detail is inserted.
							detailRow["cost_self"] = m_dbDet.selectBuyprice(int.Parse(detailRow["pcode"].ToString()), int.Parse(masterRow["ocode"].ToString()));
						}
						if (!((TableBase)m_dbDet).InsertRow(detailRow, masterRow, true, false))
						{
							progressDialog.Close();
							return false;
						}
						if (GVar.ConfigDB.AddonCp2201Yn)
						{
							// Under this addon, scode ends as the last inserted detail's value and
							// is passed to the commission line.
							scode = (int)detailRow["scode"];
						}
						// A special price is saved only when the restriction setting is "0" or the
						// user is admin, special prices are enabled, and the row is flagged. With
						// the Marsa addon, a zero price is not saved.
						if ((GVar.ConfigDB.GetValue("기능제한_특별단가지정", "0") == "0" || GVar.LoginUser.UserID.ToLower() == "admin") && GVar.ConfigDB.OptUseSpecialPrice && int.Parse(detailRow["special_price_yn"].ToString()) == 1)
						{
							if (GVar.ConfigDB.AddonMarsaYn)
							{
								if (double.Parse(detailRow["price"].ToString()) != 0.0)
								{
									SpecialpriceTable.SaveSpecialPrice(GVar.Db, double.Parse(detailRow["price"].ToString()), int.Parse(detailRow["pcode"].ToString()), int.Parse(masterRow["ccode"].ToString()), m_bizMode);
								}
							}
							else
							{
								SpecialpriceTable.SaveSpecialPrice(GVar.Db, double.Parse(detailRow["price"].ToString()), int.Parse(detailRow["pcode"].ToString()), int.Parse(masterRow["ccode"].ToString()), m_bizMode);
							}
						}
						if (GVar.ConfigDB.AddonExpriation)
						{
							cmdText = " SELECT expriation_yn, set_yn FROM product_m WHERE code=" + detailRow["pcode"];
							string expriationYn = GVar.Db.ExecuteScalar(cmdText);
							// The scalar is the first selected column, expriation_yn;
							// Convert.ToBoolean needs text "True" or "False", in any case.
							if (!string.IsNullOrWhiteSpace(expriationYn) && Convert.ToBoolean(expriationYn))
							{
								double needQty = (double)detailRow["qty"];
								double takeQty = 0.0;
								// SelectedIndex 0 means automatic allocation. Any other index is
								// used directly as the grid column that holds the expiry date.
								if (cmb_expriation_date.SelectedIndex == 0)
								{
									cmdText = " SELECT SUM(c_qty) as total_qty FROM expriation_stock as a WHERE a.c_qty > 0 AND a.pcode =" + detailRow["pcode"];
									GMod.ConvertToDouble(GVar.Db.ExecuteScalar(cmdText));
									cmdText = "SELECT a.midx, a.dealdate, a.pcode, a.ocode, a.scode, a.expriation_date,";
									cmdText += " a.f_qty, a.c_qty, a.in_type, a.link_key_mast, a.link_key_det, a.data_updated,";
									cmdText += " b.set_yn ";
									cmdText += " FROM expriation_stock AS a";
									cmdText += " INNER JOIN product_m AS b ON a.pcode = b.code ";
									cmdText = cmdText + " WHERE a.pcode =" + detailRow["pcode"];
									cmdText += " AND a.c_qty > 0";
									// Ordering by expiry date, then quantity, makes the loop below
									// draw from the soonest-expiring stock first.
									cmdText += " ORDER BY a.expriation_date, a.c_qty ";
									DataTable expStockTable = GVar.Db.GetDataTable(cmdText);
									if (expStockTable != null)
									{
										string filterExpression = string.Empty;
										filterExpression = " c_qty > 0";
										DataRow[] expStockRows = expStockTable.Select(filterExpression, "");
										if (expStockRows.Length != 0)
										{
											takeQty = 0.0;
											for (int stockIndex = 0; stockIndex < expStockRows.Length; stockIndex++)
											{
												// Each lot gives min(c_qty, needQty). Example: need
												// 10 with lots of 4 and 8 takes 4 (need 6), then 6
												// (need 0), and stops.
												takeQty = (double)expStockRows[stockIndex]["c_qty"];
												if (needQty <= takeQty)
												{
													takeQty = needQty;
												}
												// If the stock decrement succeeds but the link row
												// insert fails, the decrement is reversed; either
												// way the local counts still drop by takeQty.
												if (ExpriationStockTable.DBUpdateJego(GVar.Db, expStockRows[stockIndex]["midx"].ToString(), takeQty) && !ExpriationStockTable.InsertSaleProduct(GVar.Db, detailRow, expStockRows[stockIndex], takeQty, "sale_d_expriation"))
												{
													ExpriationStockTable.DBUpdateJego(GVar.Db, expStockRows[stockIndex]["midx"].ToString(), -1.0 * takeQty);
												}
												expStockRows[stockIndex]["c_qty"] = (double)expStockRows[stockIndex]["c_qty"] - takeQty;
												expStockTable.AcceptChanges();
												needQty -= takeQty;
												// If stock runs out first, the loop ends with
												// needQty above zero, and the detail stays saved
												// with no error.
												if (needQty == 0.0)
												{
													break;
												}
											}
										}
									}
								}
								else
								{
									// An empty or non-date cell skips the rest of this detail,
									// including lot handling and its text log. gridRow still
									// advances, so later details read their own grid row.
									if (!DateTime.TryParse(dataGridExcel.GetCellValue(gridRow, dataGridExcel.Columns[cmb_expriation_date.SelectedIndex]).ToString(), out var expriationDate))
									{
										gridRow++;
										continue;
									}
									// midx -1 is used here only to get the sale_d_expriation
									// column layout in an empty table.
									cmdText = "SELECT a.* FROM sale_d_expriation AS a WHERE a.midx = -1";
									DataTable saleExpTable = GVar.Db.GetDataTable(cmdText).Clone();
									DataRow saleExpRow = saleExpTable.NewRow();
									saleExpRow["midx"] = detailRow["midx"];
									saleExpRow["pcode"] = detailRow["pcode"];
									saleExpRow["seq"] = detailRow["seq"];
									saleExpRow["expriation_date"] = expriationDate.ToString("yyyy-MM-dd");
									saleExpRow["qty"] = needQty;
									saleExpTable.Rows.Add(saleExpRow);
									// The whole quantity is booked against the entered date in one
									// manual insert.
									if (ExpriationStockTable.InsertSaleOrMoveManual(GVar.Db, saleExpRow, 1))
									{
										needQty = 0.0;
									}
								}
							}
						}
						if (GVar.ConfigDB.AddonLotManage)
						{
							cmdText = " SELECT mj_lot_yn, set_yn FROM product_m WHERE code=" + detailRow["pcode"];
							string mjLotYn = GVar.Db.ExecuteScalar(cmdText);
							if (!string.IsNullOrWhiteSpace(mjLotYn) && Convert.ToBoolean(mjLotYn))
							{
								double needQty = (double)detailRow["qty"];
								double takeQty = 0.0;
								// Allocation works the same way as for expiry, but stock is
								// ordered by lot_code, so lower codes are drawn first.
								if (cmb_lot_code.SelectedIndex == 0)
								{
									cmdText = " SELECT SUM(c_qty) as total_qty FROM mj_lot_stock as a WHERE a.c_qty > 0 AND a.pcode =" + detailRow["pcode"];
									GMod.ConvertToDouble(GVar.Db.ExecuteScalar(cmdText));
									cmdText = "SELECT a.midx, a.dealdate, a.pcode, a.ocode, a.scode, a.lot_code,";
									cmdText += " a.f_qty, a.c_qty, a.in_type, a.link_key_mast, a.link_key_det, a.data_updated,";
									cmdText += " b.set_yn ";
									cmdText += " FROM mj_lot_stock AS a";
									cmdText += " INNER JOIN product_m AS b ON a.pcode = b.code ";
									cmdText = cmdText + " WHERE a.pcode =" + detailRow["pcode"];
									cmdText += " AND a.c_qty > 0";
									cmdText += " ORDER BY a.lot_code, a.c_qty ";
									DataTable lotStockTable = GVar.Db.GetDataTable(cmdText);
									if (lotStockTable != null)
									{
										string filterExpression = string.Empty;
										filterExpression = " c_qty > 0";
										DataRow[] lotStockRows = lotStockTable.Select(filterExpression, "");
										if (lotStockRows.Length != 0)
										{
											takeQty = 0.0;
											for (int stockIndex = 0; stockIndex < lotStockRows.Length; stockIndex++)
											{
												takeQty = (double)lotStockRows[stockIndex]["c_qty"];
												if (needQty <= takeQty)
												{
													takeQty = needQty;
												}
												if (MjLotStockTable.DBUpdateJego(GVar.Db, lotStockRows[stockIndex]["midx"].ToString(), takeQty) && !MjLotStockTable.InsertSaleProduct(GVar.Db, detailRow, lotStockRows[stockIndex], takeQty, "sale_d_mj_lot"))
												{
													MjLotStockTable.DBUpdateJego(GVar.Db, lotStockRows[stockIndex]["midx"].ToString(), -1.0 * takeQty);
												}
												lotStockRows[stockIndex]["c_qty"] = (double)lotStockRows[stockIndex]["c_qty"] - takeQty;
												lotStockTable.AcceptChanges();
												needQty -= takeQty;
												if (needQty == 0.0)
												{
													break;
												}
											}
										}
									}
								}
								else
								{
									string lotCode = dataGridExcel.GetCellValue(gridRow, dataGridExcel.Columns[cmb_lot_code.SelectedIndex]).ToString();
									// An empty lot cell skips logging for this detail but still
									// advances gridRow.
									if (string.IsNullOrEmpty(lotCode))
									{
										gridRow++;
										continue;
									}
									cmdText = "SELECT a.* FROM sale_d_mj_lot AS a WHERE a.midx = -1";
									DataTable saleLotTable = GVar.Db.GetDataTable(cmdText).Clone();
									DataRow saleLotRow = saleLotTable.NewRow();
									saleLotRow["midx"] = detailRow["midx"];
									saleLotRow["pcode"] = detailRow["pcode"];
									saleLotRow["seq"] = detailRow["seq"];
									saleLotRow["lot_code"] = lotCode;
									saleLotRow["qty"] = needQty;
									saleLotTable.Rows.Add(saleLotRow);
									if (MjLotStockTable.InsertSaleOrMoveManual(GVar.Db, saleLotRow, 1))
									{
										needQty = 0.0;
									}
								}
							}
						}
						AddTextLog(this.MasterIndex.ToString(), detailRow["seq"].ToString(), detailRow["data_created"].ToString());
						gridRow++;
					}
					// For sales under Cp2201, a negative commission line is added once per master,
					// after all of its details are in.
					if (GVar.ConfigDB.AddonCp2201Yn && m_bizMode == BizMode.SALE)
					{
						detailTotal = 0.0;
						commission = 0.0;
						cmdText = "SELECT a.code, a.code1, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no AS price_no, a.sale_dcrate AS dcrate ";
						cmdText += " , a.sl_commission";
						cmdText += " FROM customers AS a";
						cmdText += " WHERE ";
						cmdText = cmdText + " a.code = " + masterRow["ccode"];
						customerTable = GVar.Db.GetDataTable(cmdText);
						// The commission is added only when exactly one customer row matches the
						// master's ccode.
						if (customerTable != null && customerTable.Rows.Count == 1)
						{
							cmdText = "SELECT IFNULL(SUM(a.tot_amt),0) AS tot_amt FROM sale_d AS a WHERE a.midx = " + this.MasterIndex;
							detailTotal = double.Parse(GVar.Db.ExecuteScalar(cmdText));
							if ((double)customerTable.Rows[0]["sl_commission"] != 0.0)
							{
								// Example: detailTotal 125000 at sl_commission 3 gives 3750. With
								// 2 price decimals, 30.865 rounds away from zero to 30.87.
								commission = Math.Round(detailTotal * ((double)customerTable.Rows[0]["sl_commission"] / 100.0), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
							}
							if (commission != 0.0)
							{
								TableBase dbDet = null;
								DataTable detTable = null;
								dbDet = new SaleDetTable(GVar.Db, m_bizMode);
								detTable = GVar.Db.GetEmptyDataTable(dbDet.TableName);
								DataRow newRow = dbDet.GetNewRow(detTable);
								// The commission is passed as a negative amount, with the customer
								// row and the current scode.
								ExportToSaleDetail_Commission(this.MasterIndex, newRow, masterRow, dbDet, scode, customerTable.Rows[0], commission * -1.0);
							}
						}
					}
				}
			}
			progressDialog.Close();
			// gridRow also counts details that were skipped over an empty expiry or lot cell.
			AddLog(gridRow + Properties.Resources.Str04422);
			return true;
		}

		/// <summary>
		/// Single-master save path. It refuses read-only users, closed data and, for sales,
		/// customers over their credit limit (checked against cur_baln with no extra amount), then
		/// validates and inserts m_dtRowMst. The new midx is written only into the first detail
		/// row, so m_dtTableDet must hold at least one row.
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
			// The state is stored as text: "True", "False", or empty for an indeterminate box.
			m_cfgForm.SetValue("거래처필드지정", chkShowCName.IsChecked.ToString());
			Setting_ShowCName();
		}

		private void Setting_ShowCName()
		{
			// When checked, pnlCcode is shown, fbCustomer is disabled and cleared, and cmbCustType
			// is enabled. Unchecked or indeterminate reverses this, but the cleared text is not
			// restored.
			bool? isChecked = chkShowCName.IsChecked;
			if (isChecked.GetValueOrDefault() == true && isChecked.HasValue)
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
			// Stored the same way as the customer option, then applied.
			m_cfgForm.SetValue("창고필드지정", chkShowSName.IsChecked.ToString());
			Setting_ShowSName();
		}

		private void Setting_ShowSName()
		{
			bool? isChecked = chkShowSName.IsChecked;
			// When checked, pnlScode is shown and cmbStoreType is used in place of cmbStoreHouses.
			// Otherwise the reverse applies.
			if (isChecked.GetValueOrDefault() == true && isChecked.HasValue)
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
			// When checked, dck_SaleChargeName is shown and cmbSaleChargeStoreType is used in
			// place of cmbSaleCharge. Otherwise the reverse applies.
			if (isChecked.GetValueOrDefault() == true && isChecked.HasValue)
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
			// Saving only when something was deselected skips a first selection, where
			// RemovedItems is empty, and skips changes while the list has no items.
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
			// Same rule as cmbCustType: only a change away from an earlier selection in a filled
			// list is stored.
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
			// Same rule as cmbCustType, stored under its own key.
			if (e.RemovedItems.Count != 0 && cmbSaleChargeStoreType.Items.Count != 0)
			{
				m_cfgForm.SetValue("cmbSaleChargeStoreType", cmbSaleChargeStoreType.SelectedIndex.ToString());
			}
		}
	}
}

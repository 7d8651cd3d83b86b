/*
 * Handlers for the report grid and its options. Toggling either subtotal checkbox saves its state
 * to the form config and re-runs the query. Editing a price or buy price in the grid asks for
 * confirmation, writes the change to the database and rebuilds the subtotal rows. It then
 * recomputes the row's profit rate and moves focus to the next row. Copy_excel builds a second
 * grid, dataGrid_copy, that mirrors the visible columns, data, summaries and filter of a source
 * grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

using J3Main.Properties;

namespace J3Main
{
	public partial class BuySaleTypeReportUC : MdiChildCommon
	{
		private void chkSubTotalHide6_Click(object sender, RoutedEventArgs e)
		{
			// Stores the checkbox state as a "True"/"False" string, then clicks the query button
			// so the report is rebuilt with or without these subtotals.
			m_cfgForm.SetValue("유형별매출현황_소분류별소계생략", chkSubTotalHide6.IsChecked.ToString());
			J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
		}

		private void chkSubTotalHide8_Click(object sender, RoutedEventArgs e)
		{
			// Same pattern as the handler above, for the other subtotal level.
			m_cfgForm.SetValue("유형별매출현황_거래처분류별소계생략", chkSubTotalHide8.IsChecked.ToString());
			J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
		}

		private void chkGroupbyNorm_MouseMove(object sender, MouseEventArgs e)
		{
			GMod.MsgDevelopmentNumber(sender, "#18626");
		}

		private void dataview_GotFocus(object sender, RoutedEventArgs e)
		{

		}

		private void dataview_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
		{
			// In-grid editing only takes effect for two specific database users or when the
			// OneFood addon is on, and only for summary type 0; in every other case the edit is
			// left alone.
			if (GVar.Db.DbUser.Equals("sampleuser01") || GVar.ConfigDB.AddonOneFood || GVar.Db.DbUser.Equals("sampleuser02"))
			{
				if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == 0)
				{
					object editValue = e.Value;
					DataRow dr = (e.Row as DataRowView).Row;
					string fieldName = (e.Column as DevExpress.Xpf.Grid.ColumnBase).FieldName;
					string strUpdateQuery = "";
					// A cleared cell arrives as DBNull; it is replaced with the not-null default
					// for the column's data type and written back, so the later casts and SQL see
					// a real value.
					if (editValue == DBNull.Value)
					{
						editValue = GVar.Db.GetDbNotNullValue(m_dtTable.Columns[(e.Column as DevExpress.Xpf.Grid.ColumnBase).FieldName].DataType);
						dr[(e.Column as DevExpress.Xpf.Grid.ColumnBase).FieldName] = editValue;
					}

					if (e.OldValue != editValue)
					{
						bool bEqual = e.OldValue.Equals(editValue);
					}
					// While subtotals are shown, a subtotal row cannot be edited: the old value is
					// put back and nothing is saved.
					if (chkSubTotalHide1.IsChecked == false && Convert.ToInt32(dr["isSubTotal"].ToString()) == 1)
					{
						dr[fieldName] = e.OldValue;
						return;
					}

					// Unless the form config says not to ask, the user confirms the change; the
					// message shows the old value, formatted as a date when it is a DateTime.
					// Answering No restores the old value.
					if (m_cfgForm.GetValue("유형별매출현황_전표수정시묻지않음", "False") == "False")
					{
						if (MjLib.MsgBox.ShowYesNo(String.Format(Properties.Resources.Str04370, e.OldValue.GetType() == typeof(DateTime) ? J3Main.Modules.DateTimeUtil.GetDate(e.OldValue) : e.OldValue), "", true) == System.Windows.MessageBoxResult.No)
						{
							dr[fieldName] = e.OldValue;
							return;
						}
						else
						{
							J3Main.DbObject.ProductTable.inputPriceType(dr, 0, "", 0, BizMode.BOTH);
						}
					}


					// Only price and buyprice edits reach the database. editValue must be a boxed
					// double here, since unboxing with (double) throws for any other type.
					if (fieldName.Equals("price") || fieldName.Equals("buyprice"))
					{
						// The SQL update runs only when UpdateDetail returns true; a false result
						// falls to the else branch below and reverts the cell.
						if (UpdateDetail(dr, fieldName, 0, (double)editValue))
						{
							if ((e.Column as DevExpress.Xpf.Grid.ColumnBase).FieldName.Equals("buyprice"))
							{
								// A buy price change is written to product_d for the product
								// matched by code, so it changes the product's stored buy price,
								// not just this report line.
								strUpdateQuery = "UPDATE product_m AS p";
								strUpdateQuery += " INNER JOIN product_d AS pd ON p.code = pd.pcode";
								strUpdateQuery += " SET";
								strUpdateQuery += string.Format(" pd.buyprice = {0}", (double)editValue);
								strUpdateQuery += " WHERE";
								strUpdateQuery += string.Format(" p.code = {0}", dr["code"].ToString());
							}
							else
							{
								// A price change writes the row's qty, price, amounts, VAT and
								// discount, as they stand after UpdateDetail, back to the sale
								// line keyed by midx and seq.
								strUpdateQuery = "UPDATE sale_d AS s SET";
								strUpdateQuery += string.Format(" s.qty = {0}, s.price = {1}, s.sup_amt = {2}, s.vat = {3}, s.dc = {4}, s.tot_amt = {5}", dr["qty"].ToString(), dr["price"].ToString(), dr["sup_amt"].ToString(), dr["vat"].ToString(), dr["dc"].ToString(), dr["tot_amt"].ToString());
								if ((e.Column as DevExpress.Xpf.Grid.ColumnBase).FieldName.Equals("price"))
								{
									// Single quotes are doubled so the price type can sit inside a
									// SQL string literal.
									strUpdateQuery += string.Format(", s.pricetype='{0}'", dr["pricetype"].ToString().Replace("'", "''"));
								}
								strUpdateQuery += " WHERE";
								strUpdateQuery += string.Format(" s.midx = {0} and s.seq = {1}", dr["midx"].ToString(), dr["seq"].ToString());
							}

							GVar.Db.ExecuteNonQuery(strUpdateQuery);

							// After a buy price change, office buy prices for the same product
							// code are also updated through the fee table.
							if ((e.Column as DevExpress.Xpf.Grid.ColumnBase).FieldName.Equals("buyprice"))
							{
								int nPcode = (int)GMod.ConvertToInt(dr["code"]);
								double fBuyprice = (double)editValue;

								DbObject.OfficeXProductFeeTable officeXProductFee = new DbObject.OfficeXProductFeeTable(GVar.Db);
								officeXProductFee.UpdateAllOfficeBuypriceByFee(nPcode, fBuyprice);
							}

							// When subtotals are visible, the old subtotal rows are stripped and
							// rebuilt so they reflect the new value.
							if (chkSubTotalHide1.IsChecked == false)
							{
								var subTotalRows = new List<DataRow>();
								// Subtotal rows are collected first and removed afterwards,
								// because removing rows while indexing forward through the
								// collection would skip rows. The same pass copies a new buy price
								// to every other row with the same product code.
								for (int i = 0; i < m_dtTable.Rows.Count; i++)
								{
									DataRow row = m_dtTable.Rows[i];
									if (Convert.ToInt32(row["isSubTotal"].ToString()) == 1)
									{
										subTotalRows.Add(row);
									}
									else if (fieldName.Equals("buyprice") && row["code"].ToString().Equals(dr["code"].ToString()))
									{
										row["buyprice"] = (double)editValue;
									}
								}
								for (int i = 0; i < subTotalRows.Count; i++)
								{
									m_dtTable.Rows.Remove(subTotalRows[i]);
								}

								// Grouping columns for the subtotals depend on the summary type;
								// Weblink adds check_qnt to type 0.
								string[] strSubSummaryList = null;
								if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == 0)
								{
									if (GVar.ConfigDB.AddonWeblink)
									{
										strSubSummaryList = new string[] { "dealdate", "comp_name", "check_qnt" };
									}
									else
									{
										strSubSummaryList = new string[] { "dealdate", "comp_name" };
									}
								}
								else if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == 7)
								{
									strSubSummaryList = new string[] { "dealdate", "comp_name", "dealnum" };
								}
								else
								{
									strSubSummaryList = new string[] { "dealdate" };
								}

								// Summed columns depend on whether box and bowl quantities are in
								// use; Weblink adds check_qnt and fish_qty.
								string[] strSummaryList;
								if (GVar.IsBoxUse && GVar.IsBowlUse)
								{
									if (GVar.ConfigDB.AddonWeblink)
									{

										strSummaryList = new string[] { "box_qty", "bowl_qty", "pce_qty", "qty", "sup_amt", "vat", "dc", "tot_amt", "check_qnt", "fish_qty" };
									}
									else
									{
										strSummaryList = new string[] { "box_qty", "bowl_qty", "pce_qty", "qty", "sup_amt", "vat", "dc", "tot_amt" };
									}
								}
								else if (GVar.IsBoxUse && !GVar.IsBowlUse)
								{
									if (GVar.ConfigDB.AddonWeblink)
									{
										strSummaryList = new string[] { "box_qty", "pce_qty", "qty", "sup_amt", "vat", "dc", "tot_amt", "check_qnt", "fish_qty" };
									}
									else
									{
										strSummaryList = new string[] { "box_qty", "pce_qty", "qty", "sup_amt", "vat", "dc", "tot_amt" };
									}
								}
								else
								{
									if (GVar.ConfigDB.AddonWeblink)
									{
										strSummaryList = new string[] { "qty", "sup_amt", "vat", "dc", "tot_amt", "check_qnt", "fish_qty" };
									}
									else
									{
										strSummaryList = new string[] { "qty", "sup_amt", "vat", "dc", "tot_amt" };
									}
								}

								// For summary types 0, 2, 3, 4 and 7, product weight is summed as
								// well.
								if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == 0 || GMod.ConvertToInt(cmbSumType1.SelectedValue) == 2 || GMod.ConvertToInt(cmbSumType1.SelectedValue) == 3 || GMod.ConvertToInt(cmbSumType1.SelectedValue) == 4 || GMod.ConvertToInt(cmbSumType1.SelectedValue) == 7)
								{
									var list = strSummaryList.ToList<string>();
									list.Add("prod_wt");
									strSummaryList = list.ToArray();

									dataGrid1.SetColumnTypeNumber("prod_wt", 2);
								}

								// Re-inserts the subtotal rows into m_dtTable using the grouping
								// and summed columns chosen above.
								dataGrid1.AddSubTotalRowMutliIndicate(m_dtTable, strSubSummaryList, strSummaryList, Properties.Resources.Str04549, "dealdate");
							}

							//이익금, 이윤세율 계산
							double tprice = 0;
							double tbuyprice = 0;
							double tprofitrate = 0;

							tprice = GMod.ConvertToDouble(dr["price"].ToString());
							tbuyprice = GMod.ConvertToDouble(dr["buyprice"].ToString());


							string strProfitrateRuleDetail = GVar.ConfigDB.GetValue("이익률계산방식", "0");
							// Example with price 1000 and buy price 800: rule "0" gives
							// 200/1000*100 = 20, "1" gives 200/800*100 = 25, "2" gives
							// 1000/800*100 = 125, and "3" gives 800/1000*100 = 80. Rule "0" with
							// both prices at 0 gives -100; any other rule value leaves the rate at
							// 0.
							switch (strProfitrateRuleDetail)
							{
								case "0":
									if(tprice == 0 && tbuyprice == 0)
									{
										tprofitrate = -100;
									}
									else
										tprofitrate = ((tprice - tbuyprice) / tprice * 100);
								break;
								case "1":
									if (tbuyprice == 0) 
									{
										tprofitrate = 0;
									}
									else
										tprofitrate = ((tprice - tbuyprice) / tbuyprice * 100);

								break;
								case "2":
									if (tbuyprice == 0)
									{
										tprofitrate = 0;
									}
									else
										tprofitrate = ((tprice / tbuyprice) * 100);
								break;
								case "3":
									if(tprice == 0)
									{
										tprofitrate = 0;
									}
									else
										tprofitrate = ((tbuyprice / tprice) * 100);
								break;
							}
							
							dr["profitrate"] = tprofitrate;
							// Also stores a text form with a percent sign, e.g. "20%".
							dr["profitrate_string"] = string.Format("{0}{1}", tprofitrate, "%");
						}

						// Converts the edited row's table index to a grid row handle and moves
						// focus one row down in the same column, so entries can continue row by
						// row.
						int rowIndex = dataGrid1.GetRowHandleByListIndex(m_dtTable.Rows.IndexOf(dr));
						if (rowIndex + 1 < m_dtTable.Rows.Count)
						{
							dataview.FocusedRowHandle = rowIndex + 1;
							dataGrid1.CurrentColumn = (e.Column as DevExpress.Xpf.Grid.ColumnBase);
							dataGrid1.Focus();
						}
					}
					else
					{
						dr[fieldName] = e.OldValue;
						return;
					}
				}
			}
		}

		private void dataview_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
		{
		}

		/// <summary>
		/// Columns with a header are added to the copy only when visible. buyprice also needs
		/// permission to show buy prices. Each added column keeps its cell style and any edit
		/// settings.
		/// </summary>
		private void Copy_excel(MjWpfControls.MjDataGrid _datagrid)
		{
			bool isDifferent = false;
			for (int i = 0; i < _datagrid.Columns.Count; i++)
			{
				if (_datagrid.Columns[i].Header != null)
				{
					if (_datagrid.Columns[i].FieldName.Equals("buyprice"))
					{
						if (GVar.Auth.IsShowBuyPrice && _datagrid.Columns[i].Visible)
						{
							dataGrid_copy.Columns.Add(_datagrid.Columns[i]);
							dataGrid_copy.Columns[_datagrid.Columns[i].FieldName].CellStyle = _datagrid.Columns[i].CellStyle;

							if (_datagrid.Columns[i].EditSettings != null)
								dataGrid_copy.Columns[_datagrid.Columns[i].FieldName].EditSettings = _datagrid.Columns[i].EditSettings;
						}
					}
					else
					{
						if (_datagrid.Columns[i].Visible)
						{
							dataGrid_copy.Columns.Add(_datagrid.Columns[i]);
							dataGrid_copy.Columns[_datagrid.Columns[i].FieldName].CellStyle = _datagrid.Columns[i].CellStyle;

							if (_datagrid.Columns[i].EditSettings != null)
								dataGrid_copy.Columns[_datagrid.Columns[i].FieldName].EditSettings = _datagrid.Columns[i].EditSettings;
						}
					}
				}
			}

			// Visible index and sort order are applied in a second pass, after every column exists
			// in the copy, so each index is set against the full column set.
			for (int i = 0; i < _datagrid.Columns.Count; i++)
			{
				if (_datagrid.Columns[i].Header != null)
				{
					if (_datagrid.Columns[i].FieldName.Equals("buyprice"))
					{
						if (GVar.Auth.IsShowBuyPrice && _datagrid.Columns[i].Visible)
						{
							dataGrid_copy.Columns[_datagrid.Columns[i].FieldName].VisibleIndex = _datagrid.Columns[i].VisibleIndex;
							dataGrid_copy.Columns[_datagrid.Columns[i].FieldName].SortOrder = _datagrid.Columns[i].SortOrder;
						}
					}
					else
					{
						if (_datagrid.Columns[i].Visible)
						{
							dataGrid_copy.Columns[_datagrid.Columns[i].FieldName].VisibleIndex = _datagrid.Columns[i].VisibleIndex;
							dataGrid_copy.Columns[_datagrid.Columns[i].FieldName].SortOrder = _datagrid.Columns[i].SortOrder;
						}
					}
				}
			}

			// Compares visible indexes by position; on any mismatch, the index and sort-order pass
			// is run once more.
			for (int i = 0; i < dataGrid_copy.Columns.Count; i++)
			{
				if (dataGrid_copy.Columns[i].VisibleIndex != _datagrid.Columns[i].VisibleIndex)
				{
					isDifferent = true;
				}
			}

			if (isDifferent)
			{
				for (int i = 0; i < _datagrid.Columns.Count; i++)
				{
					if (_datagrid.Columns[i].Header != null)
					{
						if (_datagrid.Columns[i].FieldName.Equals("buyprice"))
						{
							if (GVar.Auth.IsShowBuyPrice && _datagrid.Columns[i].Visible)
							{
								dataGrid_copy.Columns[_datagrid.Columns[i].FieldName].VisibleIndex = _datagrid.Columns[i].VisibleIndex;
								dataGrid_copy.Columns[_datagrid.Columns[i].FieldName].SortOrder = _datagrid.Columns[i].SortOrder;
							}
						}
						else
						{
							if (_datagrid.Columns[i].Visible)
							{
								dataGrid_copy.Columns[_datagrid.Columns[i].FieldName].VisibleIndex = _datagrid.Columns[i].VisibleIndex;
								dataGrid_copy.Columns[_datagrid.Columns[i].FieldName].SortOrder = _datagrid.Columns[i].SortOrder;
							}
						}
					}
				}
			}

			// The copy shares the source's items, total summaries and filter string.
			dataGrid_copy.ItemsSource = _datagrid.ItemsSource;
			CopyTotalSummary(_datagrid, dataGrid_copy);
			dataGrid_copy.FilterString = _datagrid.FilterString;

			for (int i = 0; i < ((DevExpress.Xpf.Grid.TableView)_datagrid.View).FormatConditions.Count; i++)
			{
				// Every format condition in the source produces one condition on the same field in
				// the copy. Each one colours values below 0 in red, whatever the source rule was.
				DevExpress.Xpf.Grid.FormatCondition formatCondition = new DevExpress.Xpf.Grid.FormatCondition {
					FieldName = ((DevExpress.Xpf.Grid.TableView)_datagrid.View).FormatConditions[i].FieldName,
					ValueRule = DevExpress.Xpf.Core.ConditionalFormatting.ConditionRule.Less,
					Format = new DevExpress.Xpf.Core.ConditionalFormatting.Format {
						Foreground = Brushes.Red
					},
					Value1 = 0
				};

				((DevExpress.Xpf.Grid.TableView)dataGrid_copy.View).FormatConditions.Add(formatCondition);
			}
		}

		/// <summary>
		/// Under the same user, addon and summary-type gate as cell editing, Enter moves to the
		/// next row when one exists below the focused row.
		/// </summary>
		private void dataview_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (GVar.Db.DbUser.Equals("sampleuser01") || GVar.ConfigDB.AddonOneFood || GVar.Db.DbUser.Equals("sampleuser02"))
			{
				if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == 0)
				{
					if (e.Key == Key.Return)
					{
						if (dataGrid1.GetFocusedValue() != null)
						{
							DataRowView focusedRow = (DataRowView)dataGrid1.GetFocusedRow();
							if (dataGrid1.View.FocusedRowHandle + 1 < m_dtTable.Rows.Count)
							{
								dataGrid1.View.MoveNextRow();
							}
						}
					}
				}
			}
		}
		private void btnExportJson_Click(object sender, RoutedEventArgs e)
		{
			// Re-runs the query first so the JSON is built from fresh results. Nothing is saved
			// when the JSON string is empty.
			J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
			string resultJson = CreateJsonData();

			if (!string.IsNullOrEmpty(resultJson))
			{
				this.SaveJsonFile(resultJson);
			}
		}
	}
}

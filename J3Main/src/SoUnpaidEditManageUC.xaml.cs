/*
 * Shows unpaid order quantities per office and product in a master grid, and lets the user edit
 * the adjustment entries behind one selected product in a detail grid. A query builds SQL from the
 * office combo, the product finder and the category combos, then binds the result to dataGrid1.
 * Moving to a master row loads that product's entries for that office into dataGrid_Exp and
 * appends a blank row for new input. Detail edits go to the database at once: a blank row is
 * inserted when its dealdate is set, and an existing row is updated one field at a time. After
 * every successful save or delete, the matching master row is re-read so its qty stays current.
 * Panel widths, grid layouts and the two group-combo choices are stored in m_cfgForm and restored
 * on the next load.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.Modules;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using MjLib;
using MjWpfForms;
using System.ComponentModel;
using J3Main.UserControls;

namespace J3Main
{
		/// <summary>
		/// SoUnpaidEditManageUC.xaml에 대한 상호 작용 논리
		/// </summary>
		[DesignTimeVisible(false)]
		public partial class SoUnpaidEditManageUC : MdiChildCommon
		{
				/// <summary>
				/// Master query result, rebuilt by every query, with a primary key of (ocode,
				/// pcode) so RefreshSheetRow can overwrite one row in place.
				/// </summary>
				private DataTable m_dtTable = null;
				/// <summary>
				/// Detail entries for m_dtRowMain, keyed on nidx. The blank input row from
				/// AddNewRow_Exp is kept as its last row, and deletion and sorting both rely on
				/// that.
				/// </summary>
				private DataTable m_dtTable_Exp = null;
				/// <summary>
				/// Master row whose entries are shown; it supplies pcode and ocode for new detail
				/// rows and for RefreshSheetRow.
				/// </summary>
				private DataRow m_dtRowMain = null;

				private MjLib.IConfigManager m_cfgForm = null;
				/// <summary>
				/// Grid layouts are keyed by the form config's ID, so this must be created after
				/// m_cfgForm, as the constructor does.
				/// </summary>
				private MjLib.IConfigManager m_cfgGrid = null;
				
				public SoUnpaidEditManageUC()
				{
						InitializeComponent();

						m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
						this.m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
				}


				private void Window_Loaded(object sender, RoutedEventArgs e)
				{
						// If the common load step fails, the screen closes before any combo is
						// filled or grid is set up.
						if (!this.LoadedCommon(m_cfgForm))
						{
								Close();
								return;
						}

						// The office combo starts on the login user's office. The two group combos
						// restore the values saved by their selection handlers, with "-1" when
						// nothing is stored.
						J3Main.Modules.FillComboBoxUtil.Fill(cmbOffice, J3Main.DbObject.OfficesTable.GetFillComboBoxData(false, 0, ""), J3Main.Modules.FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
						J3Main.Modules.FillComboBoxUtil.Fill(cmbProductCategory, J3Main.DbObject.ProductCategoryTable.GetFillComboBoxData(true, -1), J3Main.Modules.FillComboBoxUtil.TopItemType.ALL);
						J3Main.Modules.FillComboBoxUtil.Fill(cmbProductCategory2, J3Main.DbObject.ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), J3Main.Modules.FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("주문미납수량조정_상품그룹1", "-1"));
						J3Main.Modules.FillComboBoxUtil.Fill(cmbProductCategory3, J3Main.DbObject.ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), J3Main.Modules.FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("주문미납수량조정_상품그룹2", "-1"));

						// Two PC config flags choose which product finder fbProduct opens: the
						// first flag wins, otherwise the second flag being true picks the informal
						// finder. All three variants get the same settings: multi-select on, and
						// box, set and multi-qty data off.
						if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
						{
								var setparms = new ProductDalvazoFindWindow.Params("");
								setparms.IsAllowMultiSelect = true;
								setparms.IsShowBoxData = false;
								setparms.IsShowSetData = false;
								setparms.IsMultiQtyView = false;
								this.fbProduct.Parms = setparms;
						}
						else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
						{
								var setparms = new ProductFindWindow.Params("");
								setparms.IsAllowMultiSelect = true;
								setparms.IsShowBoxData = false;
								setparms.IsShowSetData = false;
								setparms.IsMultiQtyView = false;
								this.fbProduct.Parms = setparms;
						}
						else
						{
								var setparms = new ProductInformalFindWindow.Params("");
								setparms.IsAllowMultiSelect = true;
								setparms.IsShowBoxData = false;
								setparms.IsShowSetData = false;
								setparms.IsMultiQtyView = false;
								this.fbProduct.Parms = setparms;
						}

						this.InitSpread();
				}
				private void InitSpread()
				{
						GridLengthConverter glc = new GridLengthConverter();
						// A stored "-1" means no width was saved. The defaults 1* and 0.4* make
						// the left panel 2.5 times as wide as the right. Saved values come from
						// GridLength.ToString on close, which GridLengthConverter reads back.
						if (m_cfgForm.GetValue("cdf_left", "-1") == "-1")
						{
								this.cdf_left.Width = (GridLength)glc.ConvertFromString("1*");
						}
						else
						{
								this.cdf_left.Width = (GridLength)glc.ConvertFromString(m_cfgForm.GetValue("cdf_left", "0").ToString());
						}

						if (m_cfgForm.GetValue("cdf_right", "-1") == "-1")
						{
								this.cdf_right.Width = (GridLength)glc.ConvertFromString("0.4*");
						}
						else
						{
								this.cdf_right.Width = (GridLength)glc.ConvertFromString(m_cfgForm.GetValue("cdf_right", "0").ToString());
						}

						InitSpread_Main();
						InitSpread_Sub();
				}

				private void InitSpread_Main()
				{
						// The master grid shows sum summaries, and its qty column uses the
						// database's configured number of quantity decimals.
						this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.SUM);
						this.dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);

				}
				private void InitSpread_Sub()
				{
						// The detail grid uses the same grid config and qty format but has no
						// summary row.
						this.dataGrid_Exp.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.None);
						this.dataGrid_Exp.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);

				}
				
				private void Window_ContentRendered(object sender, EventArgs e)
				{
						// Without view rights the screen closes. Without input rights, only the
						// detail grid's three editable columns (the same ones IsTabStopColumn_Exp
						// treats as tab stops) become read-only.
						if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
						{
								Close();
								return;
						}
						if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true))
						{
								this.dataGrid_Exp.Columns["dealdate"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
								this.dataGrid_Exp.Columns["qty"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
								this.dataGrid_Exp.Columns["remarks"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
						}
						this.fbProduct.Focus();
				}
				private void Window_Closing(object sender, ItemCancelEventArgs e)
				{
						// Saves form state, both grid layouts and the two panel widths, which
						// InitSpread reads back on the next open.
						this.ClosingCommon(m_cfgForm);
						this.dataGrid1.MjSaveLayout();
						this.dataGrid_Exp.MjSaveLayout();
						this.m_cfgForm.SetValue("cdf_left", this.cdf_left.Width.ToString());
						this.m_cfgForm.SetValue("cdf_right", this.cdf_right.Width.ToString());
				}
				
				private void Window_MdiTabActivated(object sender, DockItemActivatedEventArgs ea)
				{
						BugFixGridFocus(this.dataGrid1, cmbOffice);
				}
				
				private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
				{
						// Shortcuts fire only with no modifier keys held. Escape returns unhandled
						// while a detail cell editor is open, so the key reaches the editor
						// instead of closing the screen.
						switch (e.Key)
						{
								case Key.Escape:
										if (this.dataGrid_Exp.View.ActiveEditor != null)
										{
												return;
										}
										if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
										{
												ControlsUtil.PerformClick(this.btnClose);
												e.Handled = true;
										}
										break;
								case Key.F4:
										if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
										{
												ControlsUtil.PerformClick(this.btnDel);
												e.Handled = true;
										}
										break;
								case Key.F5:
										if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
										{
												ControlsUtil.PerformClick(this.btnQuery);
												e.Handled = true;
										}
										break;
								case Key.F7:
										if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
										{
												ControlsUtil.PerformClick(this.btnPrint);
												e.Handled = true;
										}
										break;
								case Key.F8:
										if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
										{
												ControlsUtil.PerformClick(this.btnExcel);
												e.Handled = true;
										}
										break;
						}
				}


				private void btnPrint_Click(object sender, RoutedEventArgs e)
				{
						// Printing also needs the separate print permission value, beyond the
						// screen's own rights.
						if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
						{
								MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068, "");
								return;
						}
						// Commits any open detail cell first, so that edit is saved through
						// CellValueChanged before the action. Export, close and query do the same.
						this.CommitExpGrid();

						MjWpfControls.MjDataGridPrintContent print = new MjWpfControls.MjDataGridPrintContent();
						print.Header.Title = this.Title;
						print.IsLandscape = true;
						// Only the master grid is printed, in landscape.
						this.dataGrid1.PrintDialog(print, false, null, true);
				}


				private void btnExcel_Click(object sender, RoutedEventArgs e)
				{
						CommitExpGrid();
						GMod.ExportToExcel(dataGrid1, false, "", false, false, false);
				}


				private void btnClose_Click(object sender, RoutedEventArgs e)
				{
						CommitExpGrid();

						Close();
				}


				private void btnQuery_Click(object sender, RoutedEventArgs e)
				{
						CommitExpGrid();
						RefreshSheet_Main();
				}

				private void RefreshSheet_Main()
				{
						string szSql = string.Empty;

						// Returns one row per product and office pair that exists in product_d.
						// The LEFT JOIN gives qty 0 where so_unpaid_current has no row, and hidden
						// and set products are left out. Index 0 of each combo is the ALL item, so
						// SelectedIndex > 0 means a specific value was picked.
						szSql = "SELECT";
						szSql += " o.code AS ocode, o.comp_name AS oname,";
						szSql += " p.prod_cate_code, pc.name AS category_name,";
						szSql += " p.code AS pcode, p.code1 AS pcode1, p.code2 As pcode2,";
						szSql += " p.name AS pname, p.norm, p.unit,";
						szSql += " p.pce_bcode1,";
						szSql += " IFNULL(i.qty, 0) AS qty";
						szSql += " FROM product_m AS p";
						szSql += " INNER JOIN product_category AS pc ON(p.prod_cate_code = pc.code)";
						szSql += " INNER JOIN product_d AS d ON(p.code = d.pcode";
						if (this.cmbOffice.SelectedIndex > 0)
						{
								szSql += " AND d.ocode = " + this.cmbOffice.SelectedValue;
						}
						szSql += ")";
						szSql += " INNER JOIN offices AS o ON(d.ocode = o.code ";
						if (this.cmbOffice.SelectedIndex > 0)
						{
								szSql += " AND o.code = " + this.cmbOffice.SelectedValue;
						}
						szSql += ")";
						szSql += " LEFT JOIN so_unpaid_current AS i ON(i.pcode = d.pcode AND i.ocode = d.ocode)";
						szSql += " WHERE 1 = 1";
						szSql += " AND p.hidden = 0";
						szSql += " AND p.set_yn = 0 ";
						// Product filter order: a multi-select result is appended straight after
						// p.code, so it must carry its own comparison. Otherwise a single code
						// above 0 is used. Otherwise the name and category filters apply, the
						// category as a prefix match: code2 "01" becomes LIKE '01%'.
						if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
						{
								// A non-empty Code must parse as an integer here.
								if (this.fbProduct.Code != string.Empty && int.Parse(this.fbProduct.Code) > 0)
								{
										szSql += " AND d.pcode = " + this.fbProduct.Code;
								}
								else
								{
										if (this.fbProduct.Text != string.Empty)
										{
												// The name is matched with LIKE but gets no added
												// wildcards, so it matches the exact name unless the
												// user typed % or _. Backslashes and quotes are
												// doubled before it goes into the literal.
												szSql += " AND p.name LIKE '" + this.fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
										}
										if (this.cmbProductCategory.SelectedIndex > 0)
										{
												szSql += " AND pc.code2 LIKE '" + this.cmbProductCategory.SelectedValue + "%'";
										}
								}
						}
						else
						{
								szSql += $" AND p.code  {this.fbProduct.ResultMutiCode}";
						}

						// The two group filters apply whichever product filter was chosen.
						if (this.cmbProductCategory2.SelectedIndex > 0)
						{
								szSql += " AND p.prod_cate_code2 = " + this.cmbProductCategory2.SelectedValue;
						}
						if (this.cmbProductCategory3.SelectedIndex > 0)
						{
								szSql += " AND p.prod_cate_code3 = " + this.cmbProductCategory3.SelectedValue;
						}
						szSql += " ORDER BY o.code, pc.name, p.prod_cate_code, p.name, p.norm, p.code";

						try
						{
								// If the query throws, ExceptionCommon reports it and the grid's
								// ItemsSource is left as it was.
								if (m_dtTable != null)
								{
										m_dtTable.Dispose();
								}
								m_dtTable = GVar.Db.GetDataTable(szSql);
								// This key is what DataRowOverwrite in RefreshSheetRow matches on.
								GVar.Db.CreateTablePrimaryKey(m_dtTable, "ocode", "pcode");
						}
						catch (Exception ex)
						{
								GMod.ExceptionCommon(ex);
								return;
						}

						// An empty result shows a floating message but is still bound, which
						// clears the grid.
						if (m_dtTable.Rows.Count == 0)
						{
								MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO);
						}

						this.dataGrid1.ItemsSource = m_dtTable;
						this.dataGrid1.Focus();
				}

				private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
				{
						// A selection that removed nothing, such as the first one set while
						// filling, runs no query. Raising Click on btnQuery runs btnQuery_Click.
						if (e.RemovedItems.Count == 0)
						{
								return;
						}
						this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
				}

				private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
				{
						if (e.RemovedItems.Count == 0)
						{
								return;
						}
						this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
				}

				private void btnProduct_Click(object sender, RoutedEventArgs e)
				{
						// On OK, the combo takes the popup's sub-category code and a query runs.
						// Setting SelectedValue can also raise cmbProductCategory_SelectionChanged
						// by itself.
						ProductCategoryPopUpWindow newForm = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
						newForm.Owner = this.Owner;
						bool? bResult = newForm.ShowDialog();

						if (bResult == true)
						{
								this.cmbProductCategory.SelectedValue = newForm.Code2_Sub_Result;
								this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
						}
				}

				private void cmbProductCategory2_SelectionChanged(object sender, SelectionChangedEventArgs e)
				{
						if (e.RemovedItems.Count == 0)
						{
								return;
						}

						// Stores the chosen group so Window_Loaded can restore it. When nothing is
						// selected, the stored value is written back unchanged.
						if (cmbProductCategory2.SelectedValue != null)
						{
								m_cfgForm.SetValue("주문미납수량조정_상품그룹1", this.cmbProductCategory2.SelectedValue.ToString());
						}
						else
						{
								m_cfgForm.SetValue("주문미납수량조정_상품그룹1", m_cfgForm.GetValue("주문미납수량조정_상품그룹1", "-1"));
						}
						this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
				}

				private void cmbProductCategory3_SelectionChanged(object sender, SelectionChangedEventArgs e)
				{
						if (e.RemovedItems.Count == 0)
						{
								return;
						}

						if (cmbProductCategory3.SelectedValue != null)
						{
								m_cfgForm.SetValue("주문미납수량조정_상품그룹2", this.cmbProductCategory3.SelectedValue.ToString());
						}
						else
						{
								m_cfgForm.SetValue("주문미납수량조정_상품그룹2", m_cfgForm.GetValue("주문미납수량조정_상품그룹2", "-1"));
						}
						this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
				}


				private void fbProduct_AfterFind(object sender, bool succ)
				{
						// A successful find runs the query. A failed one clears the master grid.
						if (succ == true)
						{
								this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
						}
						else
						{
								this.dataGrid1.ItemsSource = null;
						}
				}

				private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
				{
						// Re-reads the same two PC flags on each focus and replaces Parms only
						// when its current type no longer matches, so a flag change takes effect
						// without reopening the screen. The match uses the Params object's
						// ToString text, which here is its full type name with "+" marking the
						// nested class.
						if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
						{
								if (this.fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || this.fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
								{
										var setparms = new ProductDalvazoFindWindow.Params("");
										setparms.IsAllowMultiSelect = true;
										setparms.IsShowBoxData = false;
										setparms.IsShowSetData = false;
										setparms.IsMultiQtyView = false;
										this.fbProduct.Parms = setparms;
								}
						}
						else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
						{
								if (this.fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || this.fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
								{
										var setparms = new ProductFindWindow.Params("");
										setparms.IsAllowMultiSelect = true;
										setparms.IsShowBoxData = false;
										setparms.IsShowSetData = false;
										setparms.IsMultiQtyView = false;
										this.fbProduct.Parms = setparms;
								}
						}
						else
						{
								if (this.fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || this.fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
								{
										var setparms = new ProductInformalFindWindow.Params("");
										setparms.IsAllowMultiSelect = true;
										setparms.IsShowBoxData = false;
										setparms.IsShowSetData = false;
										setparms.IsMultiQtyView = false;
										this.fbProduct.Parms = setparms;
								}
						}

				}
				private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
				{
						// m_dtRowMain is cleared first. A change without a routed event then
						// returns, which leaves the detail grid showing its old rows.
						m_dtRowMain = null;

						this.dataGrid1.RowChangedSelection(e);

						if (e.RoutedEvent == null)
						{//클릭 선택
								return;
						}

						if (e.NewItem is DataRowView)
						{
								DataRow dr = (e.NewItem as DataRowView).Row;
								m_dtRowMain = dr;

								RefreshData_Exp();
						}
				}

				#region 다중호출 -------------------------------------------------------------

				/// <summary>
				/// With a master row set, reloads that product and office's entries in nidx order.
				/// It then sets the three labels, appends the blank input row, and puts focus on
				/// its first editable column.
				/// </summary>
				private void RefreshData_Exp()
				{
						if (m_dtRowMain == null)
						{
								m_dtTable_Exp.Clear();
								this.lab_pcode.Content = J3Main.Properties.Resources.Str05409;
								this.lab_pname.Content = J3Main.Properties.Resources.Str05410;
								this.lab_norm.Content = J3Main.Properties.Resources.Str05408;
						}
						else
						{
								string szSql = GetSqlSelect_Exp();
								szSql += " WHERE 1 = 1";
								szSql += " AND a.pcode = " + m_dtRowMain["pcode"].ToString();
								szSql += " AND a.ocode = " + m_dtRowMain["ocode"].ToString();
								szSql += " ORDER BY a.nidx";

								if (m_dtTable_Exp != null)
								{
										m_dtTable_Exp.Dispose();
								}

								m_dtTable_Exp = GVar.Db.GetDataTable(szSql);
								// nidx is the key used later by Select and DataRowDelete in
								// DeleteDetail.
								GVar.Db.CreateTablePrimaryKey(m_dtTable_Exp, "nidx");

								this.dataGrid_Exp.ItemsSource = m_dtTable_Exp;
						}

						this.lab_pcode.Content = J3Main.Properties.Resources.Str02105 + " " + m_dtRowMain["pcode1"];
						this.lab_pname.Content = J3Main.Properties.Resources.Str00509 + " " + m_dtRowMain["pname"];
						this.lab_norm.Content = J3Main.Properties.Resources.Str02106 + " " + m_dtRowMain["norm"];

						// The new row is appended last. MoveLastRow then focuses it, ready for
						// input.
						AddNewRow_Exp();
						this.dataview_Exp.MoveLastRow();
						// The first column for which IsTabStopColumn_Exp returns true becomes the
						// current column.
						this.dataGrid_Exp.CurrentColumn = this.dataGrid_Exp.GetFirstTabColumn((fieldName) => { return IsTabStopColumn_Exp(fieldName); });
						this.dataGrid_Exp.SelectItem(this.dataGrid_Exp.View.FocusedRowHandle);
				}


				/// <summary>
				/// Exp 신규 Row생성 및 할당
				/// </summary>
				/// <returns></returns>
				private DataRow AddNewRow_Exp()
				{
						// The new row takes the master row's pcode and ocode, with qty 0 and empty
						// remarks. It stays in memory until CellValueChanged inserts it.
						DataRow drNew = SoUnpaidEditTable.GetNewRow_Each(m_dtTable_Exp);

						//기본값 지정
						drNew["pcode"] = m_dtRowMain["pcode"];
						drNew["ocode"] = m_dtRowMain["ocode"];
						drNew["qty"] = 0;
						drNew["remarks"] = string.Empty;

						return drNew;
				}

				private string GetSqlSelect_Exp()
				{
						string szSql = string.Empty;

						szSql = "SELECT";
						// Only the edit table's own columns are returned. The join keeps only
						// entries whose product exists in product_m.
						szSql += " a.*";
						szSql += " FROM so_unpaid_current_edit AS a";
						szSql += " INNER JOIN product_m AS p ON a.pcode = p.code";

						return szSql;
				}


				/// <summary>
				/// Grid의 컬럼의 TabStop을 선언, 입력에 참여하는 컬럼만 Tab을 Stop시키고 읽기전용은 Pass한다.
				/// </summary>
				/// <param name="_fieldName"></param>
				/// <returns></returns>
				private bool IsTabStopColumn_Exp(string _fieldName)
				{
						// Only dealdate, qty and remarks are tab stops. Every other column is
						// skipped when tabbing.
						bool bResult = false;

						if (
							_fieldName == "dealdate"
							|| _fieldName == "qty"
							|| _fieldName == "remarks"
							)
						{
								bResult = true;
						}

						return bResult;
				}



				private void dataview_Exp_CellValueChanged(object sender, CellValueChangedEventArgs e)
				{
						bool bIsSave = false;

						object objValue = e.Value;
						DataRow dtRow = (e.Row as DataRowView).Row;

						#region Null Check
						// A cleared cell gets the non-null default for its column type, and that
						// default is written back into the row.
						if (objValue == DBNull.Value)
						{
								//기본 널값 넣어 줌~~
								objValue = GVar.Db.GetDbNotNullValue(m_dtTable_Exp.Columns[e.Column.FieldName].DataType);
								dtRow[e.Column.FieldName] = objValue;
						}
						#endregion

						// An unchanged value saves nothing. The reference check comes first, then
						// Equals, which also matches boxed values that are equal.
						if (e.OldValue == objValue || e.OldValue.Equals(objValue))
						{
								return;
						}

						this.dataGrid_Exp.GetListIndexByRowHandle(e.RowHandle);

						// A row whose nidx is -1 is not yet in the database. It is inserted only
						// when dealdate is edited, so qty or remarks typed before that stay in
						// memory and go in with the insert. A successful insert adds a fresh blank
						// row at the end.
						if (int.Parse(dtRow["nidx"].ToString()) == -1)
						{
								//insert
								if (e.Column.FieldName != "dealdate")
								{
										return;
								}

								bIsSave = SoUnpaidEditTable.DBInsert(GVar.Db, dtRow);

								if (bIsSave == true)
								{
										//새 줄을 추가한다. 
										this.AddNewRow_Exp();
								}
						}
						else
						{
								//update 
								if (dtRow.RowState == DataRowState.Unchanged && dtRow.HasVersion(DataRowVersion.Proposed))
								{
										dtRow.EndEdit();
								}

								bIsSave = this.UpdateDetail_Exp(dtRow, e.Column.FieldName);

								if (bIsSave == false)
								{
										dtRow.RejectChanges();
								}

						}

						// After any successful insert or update, the master qty for this product
						// and office is re-read.
						if (bIsSave == true)
						{
								RefreshSheetRow();
						}
				}

				/// <summary>
				/// 미납 원자료 수정 
				/// </summary>
				/// <param name="_dtRow"></param>
				/// <param name="_sField"></param>
				/// <returns></returns>
				private bool UpdateDetail_Exp(DataRow _dtRow, string _sField)
				{
						if (SoUnpaidEditTable.DBUpdateField(GVar.Db, _dtRow, _sField) == false)
						{
								return false;
						}

						return true;
				}

				#endregion

				private void btnDel_Click(object sender, RoutedEventArgs e)
				{
						// Needs delete rights. Any open detail edit is committed before rows are
						// removed.
						if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true))
						{
								return;
						}

						if (this.m_dtTable_Exp != null && m_dtTable_Exp.Rows.Count > 0)
						{
								this.dataview_Exp.CommitEditing();
						}

						this.Cursor = Cursors.Wait;
						// Passing false deletes the selected rows, or the focused row if nothing
						// is selected.
						int _iDelCount = this.DeleteDetail(false);

						if (_iDelCount > 0)
						{
								MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
								RefreshSheetRow();
						}

						this.dataGrid_Exp.View.Focus();
						this.Cursor = Cursors.Arrow;
				}

				#region 다중호출 -------------------------------------------------------------

				/// <summary>
				/// 삭제하는 함수
				/// </summary>
				/// <param name="_isAllDelete">전체 삭제 여부</param>
				/// <returns></returns>
				private int DeleteDetail(bool _isAllDelete)
				{
						// Returns how many rows were deleted. Deletion stops at the first database
						// failure and returns the count reached so far, which skips the success
						// message if that count is 0.
						string sMsg = string.Empty;
						string sCaption = string.Empty;

						//수불 원자료 삭제

						if (this.m_dtTable_Exp == null || this.m_dtTable_Exp.Rows.Count <= 1)
						{
								return 0;
						}

						bool isReset = false;

						//체크 선택이 되지 않았을 경우 현재 포커스 Row를 자동으로 체크 선택해 줌
						if (!_isAllDelete)
						{
								// When nothing is selected, the focused row is selected for the
								// user. isReset records this so the selection can be cleared again
								// on cancel.
								if (this.dataGrid_Exp.SelectedItems.Count == 0)
								{
										this.dataGrid_Exp.SelectItem(this.dataview_Exp.FocusedRowHandle);
										isReset = true;
								}
						}
						else //전체 삭제이면
						{
								this.dataGrid_Exp.SelectAll();
								isReset = true;
						}

						//신규 행은 제외하고 체크한다.
						int lastIndex = this.dataGrid_Exp.GetRowHandleByListIndex(this.m_dtTable_Exp.Rows.Count - 1);

						// If the blank row is the only selection there is nothing real to delete,
						// so the user is told and nothing changes.
						if (dataGrid_Exp.SelectedItems.Count == 1 && this.dataGrid_Exp.GetSelectedRowHandles()[0] == lastIndex)
						{
								MsgBox.ShowInformation(J3Main.Properties.Resources.MSG_DEL_LAST_ROW, "");

								if (isReset)
								{
										this.dataGrid_Exp.UnselectAll();
								}
								return 0;
						}

						// The blank row is never deleted, even after SelectAll.
						this.dataGrid_Exp.UnselectItem(lastIndex);

						if (!_isAllDelete)
						{
								sCaption = J3Main.Properties.Resources.Str02600;
								sMsg = string.Format(J3Main.Properties.Resources.Str04025, J3Main.Properties.Resources.MSG_DEL_YN, this.dataGrid_Exp.SelectedItems.Count);
						}
						else //전체데이터 삭제
						{
								sCaption = J3Main.Properties.Resources.Str00003;
								sMsg = string.Format("{0}", (J3Main.Properties.Resources.MSG_DEL_ALL_YN));
						}

						MessageBoxResult msgResult = MjLib.MsgBox.ShowYesNo(sMsg, sCaption);

						if (msgResult == MessageBoxResult.No)
						{
								if (isReset)
								{
										this.dataGrid_Exp.UnselectAll();
								}
								return 0;
						}

						//선택된 리스트
						string[] arrSelectedKey = new string[this.dataGrid_Exp.SelectedItems.Count];

						int i = 0;

						foreach (var item in this.dataGrid_Exp.SelectedItems)
						{
								arrSelectedKey[i++] = (item as DataRowView)["nidx"].ToString();
						}

						ProgressDialog Prog = null;
						// A progress dialog is shown only when more than one row is being deleted.
						if (arrSelectedKey.Length > 1)
						{
								Prog = new ProgressDialog();
								Prog.Show(this.Owner, J3Main.Properties.Resources.Str04026, arrSelectedKey.Length);
						}

						int iRow = 0;
						for (int inx = 0; inx < arrSelectedKey.Length; inx++)
						{
								// The DataRow with this nidx is looked up so it can be passed to
								// DBDeleteMain along with the key.
								DataRow[] temp_dtRow = this.m_dtTable_Exp.Select(" nidx = " + int.Parse(arrSelectedKey[inx]));

								if (!SoUnpaidEditTable.DBDeleteMain(GVar.Db, int.Parse(arrSelectedKey[inx]), temp_dtRow[0]))
								{
										if (Prog != null)
										{
												Prog.Close();
										}
										return iRow;
								}
								iRow++;

								// The row is removed from the local table only after the database
								// delete succeeds.
								GVar.Db.DataRowDelete(m_dtTable_Exp, arrSelectedKey[inx]);

								if (Prog != null)
								{
										Prog.Increase();
								}
						}

						if (Prog != null)
						{
								Prog.Close();
						}
						return iRow;
				}

				#endregion

				private void dataview_Exp_ShownEditor(object sender, EditorEventArgs e)
				{
						// BeginInvoke runs SelectAll after the current dispatcher work is done, so
						// the text is selected once the editor has shown.
						this.Dispatcher.BeginInvoke(new Action(() =>
						{
								e.Editor.SelectAll();
						}));
				}

				private void dataGrid_Exp_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
				{
						// Pins the last list row (the blank input row) during sorting by fixing
						// the result from the sort direction instead of the values. For example,
						// ascending with row 1 being the last row gives -1. Pairs that don't
						// include that row fall back to the default comparison.
						int rowIndex = this.m_dtTable_Exp.Rows.Count - 1;
						e.Handled = true;

						if (e.ListSourceRowIndex1 == rowIndex)
						{
								e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Descending) ? 1 : -1;
						}
						else if (e.ListSourceRowIndex2 == rowIndex)
						{
								e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Descending) ? -1 : 1;
						}
						else
						{
								e.Handled = false;
						}
				}



				private void dataview_Exp_GotFocus(object sender, RoutedEventArgs e)
				{
						// When only the blank row exists and no editor is open, focusing the view
						// opens an editor at once so the user can type straight away.
						if (this.m_dtTable_Exp != null && this.m_dtTable_Exp.Rows.Count == 1 && this.dataview_Exp.ActiveEditor == null)
						{
								this.dataview_Exp.ShowEditor();
								return;
						}
				}

				private void CommitExpGrid()
				{

						try
						{//메모: data를 바인딩받지 않고 쿼리상태 종료버튼 클릭 시 오류발생하여 예외처리
								// Any exception from committing is swallowed, so close, query,
								// print and export still go ahead.
								if (this.m_dtTable_Exp != null && this.m_dtTable_Exp.Rows.Count > 0)
								{
										this.dataview_Exp.CommitEditing();
								}
						}
						catch (Exception)
						{
						}
				}

				private void RefreshSheetRow()
				{
						// Runs the same column list as the master query, but only for
						// m_dtRowMain's office and product. The row is parsed from its stored
						// ocode and pcode.
						string sSql = "SELECT";
						sSql += " o.code AS ocode, o.comp_name AS oname,";
						sSql += " p.prod_cate_code, pc.name AS category_name,";
						sSql += " p.code AS pcode, p.code1 AS pcode1, p.code2 As pcode2,";
						sSql += " p.name AS pname, p.norm, p.unit,";
						sSql += " p.pce_bcode1,";
						sSql += " IFNULL(i.qty, 0) AS qty";
						sSql += " FROM product_m AS p";
						sSql += " INNER JOIN product_category AS pc ON(p.prod_cate_code = pc.code)";
						sSql += " INNER JOIN product_d AS d ON(p.code = d.pcode";
						sSql += " AND d.ocode = " + int.Parse(m_dtRowMain["ocode"].ToString());
						sSql += ")";
						sSql += " INNER JOIN offices AS o ON(d.ocode = o.code ";
						sSql += " AND o.code = " + int.Parse(m_dtRowMain["ocode"].ToString());
						sSql += ")";
						sSql += " LEFT JOIN so_unpaid_current AS i ON(i.pcode = d.pcode AND i.ocode = d.ocode)";
						sSql += " WHERE p.code = " + int.Parse(m_dtRowMain["pcode"].ToString());

						// If no row comes back, the master grid is left unchanged. Otherwise the
						// row replaces the m_dtTable row with the same (ocode, pcode) key.
						DataRow dtRow = GVar.Db.GetDataRow(sSql);

						if (dtRow == null)
						{
								return;
						}

						GVar.Db.DataRowOverwrite(dtRow, m_dtTable);
				}
		}


}

/*
 * Shows a report of buy and sale detail lines for a date range, each joined to the quantity still
 * open on that customer's matching buy or sale orders. The constructor loads the saved form and
 * grid settings. Loaded fills the filter combos from those settings, and ContentRendered closes
 * the window if the user lacks view rights. The query button, F5, the finder and some combos all
 * end in RefreshSheet. It builds a Jet-style SQL string from the current filters, loads it into
 * m_dtTable and binds the grid. Some combo handlers only save their choice to m_cfgForm, which is
 * written back on closing.
 */
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.Modules;
using J3Main.UserControls;

namespace J3Main {
	/// <summary>
	/// SaleOrderRemainingReportUC.xaml에 대한 상호 작용 논리
	/// </summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	public partial class SaleOrderRemainingReportUC : MdiChildCommon {

		/// <summary>
		/// Holds the last loaded result. A failed query leaves the previous table here.
		/// </summary>
		private DataTable m_dtTable = null;
		private IConfigManager m_cfgForm = null;
		private IConfigManager m_cfgGrid = null;

		public SaleOrderRemainingReportUC() {
			InitializeComponent();

			m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			// The grid settings are keyed by the form settings' ID, so m_cfgForm must be loaded
			// first.
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
		}

		private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e) {
			if (InitControls() == false) {
				// If the common load or the combo setup fails, the window closes before any query
				// runs.
				Close();
				return;
			}
		}

		private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e) {
			// Saves the form settings, including combo choices stored by the SelectionChanged
			// handlers, before the grid layout is saved.
			ClosingCommon(m_cfgForm);

			dataGrid1.MjSaveLayout();
		}

		private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e) {
			// Each shortcut only fires with no modifier keys held. PerformClick routes it through
			// the same Click handler as the mouse, so F7 still passes the print rights check.
			switch (e.Key) {
			case Key.F5:    // 조회
				if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
					ControlsUtil.PerformClick(btnQuery);
				}
				break;
			case Key.F7:    // 인쇄
				if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
					ControlsUtil.PerformClick(btnPrint);
				}
				break;
			case Key.F8:    // Excel
				if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
					ControlsUtil.PerformClick(this.btnExcel);
				}
				break;
			}
		}

		private void btnPrint_Click(object sender, RoutedEventArgs e) {
			// Printing needs its own rights entry, separate from the right to open the window.
			if (GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE, false, true) == false) {
				MsgBox.ShowInformation(Properties.Resources.Str11068, "");
				return;
			}

			var pc = new MjDataGridPrintContent();
			pc.Header.Title = this.Title;
			pc.Header.LeftText = GVar.LoginUser.OfficeName;

			string strTmp = string.Empty;
			// The header is the resource prefix plus the date range. When a product category is
			// chosen, a second resource text and the category name follow, and either way the text
			// ends with " )". For example: prefix, "2024-01-01 ~ 2024-01-31", then " )".
			strTmp = Properties.Resources.Str04545 + " " + this.dtpDate.SelectedDate1.ToShortDateString() + " ~ " + this.dtpDate.SelectedDate2.ToShortDateString();
			if (this.cmbProductCategory.SelectedIndex > 0) {
				strTmp = strTmp + Properties.Resources.Str05480 + " " + this.cmbProductCategory.Text + " )";
			} else {
				strTmp = strTmp + " )";
			}

			pc.Header.CenterText = strTmp;
			pc.IsLandscape = true;
			dataGrid1.PrintDialog(pc, false, null, true);
		}

		private void btnExcel_Click(object sender, RoutedEventArgs e) {
			GMod.ExportToExcel(dataGrid1, false, "");
		}

		private void btnQuery_Click(object sender, RoutedEventArgs e) {
			// Unbinding first clears the grid, so a failed query does not leave the old rows
			// showing.
			if (this.dataGrid1.ItemsSource != null) {
				this.dataGrid1.ItemsSource = null;
			}

			RefreshSheet(false);
		}

		private void btnClose_Click(object sender, RoutedEventArgs e) {
			this.Close();
		}

		private void searchManageBox_Query(object sender, EventArgs e) {
			ControlsUtil.PerformClick(btnQuery);
		}

		private bool InitControls() {
			// The combo setup only runs after the common load step succeeds. A false result here
			// makes the Loaded handler close the window.
			if (LoadedCommon(m_cfgForm) == false) {
				return false;
			}

			// 컴보
			#region ▶ 상품 분류
			FillComboBoxUtil.Fill(this.cmbProductCategory, DbObject.ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL);
			#endregion
			#region ▶ 상품 그룹 / 2
			// The group and customer category combos start from the code saved under their config
			// key. "-1" is used when nothing has been saved, and the top item carries the given
			// resource text.
			FillComboBoxUtil.Fill(cmbProductGroup1, DbObject.ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str02258, m_cfgForm.GetValue("출고분주문잔량현황_상품그룹1", "-1"));
			#endregion
			#region ▶ 상품 그룹 / 3
			FillComboBoxUtil.Fill(cmbProductGroup2, DbObject.ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str02259, m_cfgForm.GetValue("출고분주문잔량현황_상품그룹2", "-1"));
			#endregion
			#region ▶ 거래처 분류
			FillComboBoxUtil.Fill(cmbCustomerCategory, DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category"), Properties.Resources.Str01661, m_cfgForm.GetValue("출고분주문잔량현황_분류1", "-1"));
			#endregion
			#region ▶ 거래처 분류 2
			FillComboBoxUtil.Fill(cmbCustomerCategory2, DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category2"), Properties.Resources.Str01663, m_cfgForm.GetValue("출고분주문잔량현황_분류2", "-1"));
			#endregion
			#region ▶ 거래처 분류 3
			FillComboBoxUtil.Fill(cmbCustomerCategory3, DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category3"), Properties.Resources.Str01664, m_cfgForm.GetValue("출고분주문잔량현황_분류3", "-1"));
			#endregion

			// Spread
			InitSpread();

			#region ▶ 정렬 구분
			// Index 0 and index 1 pick the two final ORDER BY variants in RefreshSheet.
			this.cmbOrderBY.ItemsSource = new List<KeyValuePair<int, string>>() {
				new KeyValuePair<int, string>(0, Properties.Resources.Str00909),
				new KeyValuePair<int, string>(1, Properties.Resources.Str03448)
			};
			// The saved order index is read with int.Parse, so the stored value has to be a plain
			// integer string such as "0" or "1".
			this.cmbOrderBY.SelectedIndex = int.Parse(m_cfgForm.GetValue("출고분주문잔량현황_정렬구분", "0"));
			#endregion
			
			// 거래처 찾기
			var inParam = new CustomersFindWindow.Params("");
			inParam.Ocode = GVar.LoginUser.OfficeCode;
			// Multi-select fills ResultMutiCode, which RefreshSheet appends as a whole condition
			// instead of using Code.
			inParam.IsAllowMultiSelect = true;
			this.fbCustomersBuy.Parms = inParam;

			dtpDate.ThisMonth();

			return true;
		}

		private void InitSpread() {

			// The column names below must match the aliases the query returns, qty and
			// residual_qty, or the formats and totals attach to nothing.
			this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);

			// display format 설정
			this.dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
			this.dataGrid1.SetColumnTypeNumber("residual_qty", GVar.ConfigDB.OptPriceDecNum);

			this.dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum);
			this.dataGrid1.AddTotalSummary("residual_qty", GVar.ConfigDB.OptPriceDecNum);
		}

		/// <summary>
		/// isSkipMsgBox is not read. The result message always shows.
		/// </summary>
		private void RefreshSheet(bool isSkipMsgBox = false) {
			#region <조회 쿼리>
			string strSQL = string.Empty;
			string strWHERE = string.Empty;
			string strPARAMETER = string.Empty;
			#region ▶ 조회 조건 Parameter
			//거래처 분류
			if (this.cmbCustomerCategory.SelectedIndex > 0) {
				// Each selected optional filter adds one more INNER JOIN, and each of those join
				// lines ends with ")". These extra "(" characters balance them in Jet's
				// nested-join syntax. With two filters selected, "((" plus the fixed "(((" gives
				// five opens for the five join lines.
				strPARAMETER += "(";
			}
			//거래처 분류 2
			if (this.cmbCustomerCategory2.SelectedIndex > 0) {
				strPARAMETER += "(";
			}
			//거래처 분류 3
			if (this.cmbCustomerCategory3.SelectedIndex > 0) {
				strPARAMETER += "(";
			}
			//상품 분류
			if (this.cmbProductCategory.SelectedIndex > 0) {
				strPARAMETER += "(";
			}
			//상품그룹 / 1
			if (this.cmbProductGroup1.SelectedIndex > 0) {
				strPARAMETER += "(";
			}
			//상품그룹 / 2
			if (this.cmbProductGroup2.SelectedIndex > 0) {
				strPARAMETER += "(";
			}
			#endregion

			#region ▶ WHERE
			// A row is kept only when its date falls inside the range, and both ends are included.
			strWHERE += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
			//상품 분류
			if (this.cmbProductCategory.SelectedIndex > 0) {
				// The category code is matched as a prefix, so it also picks up its
				// sub-categories. Quotes are doubled so the value can sit inside the SQL literal.
				strWHERE += " AND pc1.code2 LIKE '" + (this.cmbProductCategory.SelectedValue?.ToString() ?? string.Empty).Replace("'", "''") + "%'";
			}
			//상품 그룹 / 1
			if (this.cmbProductGroup1.SelectedIndex > 0) {
				strWHERE += " AND pc2.code = " + this.cmbProductGroup1.SelectedValue?.ToString();
			}
			//상품 그룹 / 2
			if (this.cmbProductGroup2.SelectedIndex > 0) {
				strWHERE += " AND pc3.code = " + this.cmbProductGroup2.SelectedValue?.ToString();
			}

			// A multi-select result wins over a single code. ResultMutiCode is appended right
			// after "c.code", so it must carry its own operator and operand.
			if (this.fbCustomersBuy.ResultMutiCode == "" || this.fbCustomersBuy.ResultMutiCode == null) {
				if (!this.fbCustomersBuy.Code.Equals(string.Empty) && this.fbCustomersBuy.Code != null) {
					strWHERE += string.Format(" AND c.code = {0}", this.fbCustomersBuy.Code);
				}
			} else {
				strWHERE += string.Format(" AND c.code {0}", this.fbCustomersBuy.ResultMutiCode);
			}

			// The office, customer category and hidden-customer filters apply only when no
			// customer was picked in either way.
			if (this.fbCustomersBuy.Code == string.Empty) {
				if (this.fbCustomersBuy.ResultMutiCode == "" || this.fbCustomersBuy.ResultMutiCode == null) {
					strWHERE += " AND c.ocode = " + GVar.LoginUser.OfficeCode.ToString();
					//거래처 분류
					if (this.cmbCustomerCategory.SelectedIndex > 0) {
						strWHERE += " AND c.cust_cate_code = " + this.cmbCustomerCategory.SelectedValue?.ToString();
					}
					//거래처 분류 2
					if (this.cmbCustomerCategory2.SelectedIndex > 0) {
						strWHERE += " AND c.cust_cate2_code = " + this.cmbCustomerCategory2.SelectedValue?.ToString();
					}
					//거래처 분류 3
					if (this.cmbCustomerCategory3.SelectedIndex > 0) {
						strWHERE += " AND c.cust_cate3_code = " + this.cmbCustomerCategory3.SelectedValue?.ToString();
					}
					strWHERE += " AND c.hidden = 0";
				}
			}

			//거래처 담당자(new)
			if (GVar.ConfigDB.AddonMarsaYn) {    //애드온 사용 시
				if (!GVar.Auth.IsEnabledTotalCustomerYn) {
					strWHERE += " AND c.charge_code = " + GVar.LoginUser.UserCode.ToString();
				}
			} else {                                //일반 사용자이면
				if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", DbObject.AuthorityType.VIEW_OR_USE, false, true)) {
					strWHERE += " AND c.charge_code = " + GVar.LoginUser.UserCode.ToString();
				}
			}

			// A chosen employee adds one more charge_code condition. It is ANDed with the one
			// above, so both must hold.
			if (this.fbEmployees_cust.Code != string.Empty) {
				strWHERE += " AND c.charge_code = " + this.fbEmployees_cust.Code;
			}
			#endregion

			strSQL = " SELECT a.*, b.residual_qty";
			strSQL += " FROM (";
			// cmbBiztype selects the halves: index 0 gives both, joined by UNION ALL; index 1
			// gives only the buy half; index 2 gives only the sale half.
			if (this.cmbBiztype.SelectedIndex != 2) {
				// The cate literal tags each row's source. It must stay identical to the literal
				// in the matching residual half, because the final join compares cate.
				strSQL += " SELECT '매입' as cate, m.ccode, c.comp_name, c.comp_alias, m.dealdate, m.midx, d.pcode, d.pname, d.pnorm, d.qty";
				strSQL += " FROM " + strPARAMETER + "(((buy_m as m";
				strSQL += " INNER JOIN buy_d as d on (m.midx = d.midx))";
				strSQL += " INNER JOIN customers as c on (m.ccode = c.code))";
				strSQL += " INNER JOIN product_m as p on (d.pcode = p.code))";
				if (this.cmbCustomerCategory.SelectedIndex > 0) {
					strSQL += " INNER JOIN customer_category as cc1 on (c.cust_cate_code = cc1.code))";
				}
				if (this.cmbCustomerCategory2.SelectedIndex > 0) {
					strSQL += " INNER JOIN customer_category2 as cc2 on (c.cust_cate2_code = cc2.code))";
				}
				if (this.cmbCustomerCategory3.SelectedIndex > 0) {
					strSQL += " INNER JOIN customer_category3 as cc3 on (c.cust_cate3_code = cc3.code))";
				}
				if (this.cmbProductCategory.SelectedIndex > 0) {
					strSQL += " INNER JOIN product_category as pc1 on (p.prod_cate_code = pc1.code))";
				}
				if (this.cmbProductGroup1.SelectedIndex > 0) {
					strSQL += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code))";
				}
				if (this.cmbProductGroup2.SelectedIndex > 0) {
					strSQL += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code))";
				}
				// Both halves reuse the same WHERE text, so the table aliases m, c, p, cc1 to cc3
				// and pc1 to pc3 must be the same in each.
				strSQL += strWHERE;
			}

			if (this.cmbBiztype.SelectedIndex == 0) {
				strSQL += " UNION ALL";
			}

			if (this.cmbBiztype.SelectedIndex != 1) {
				strSQL += " SELECT '매출' as cate, m.ccode, c.comp_name, c.comp_alias, m.dealdate, m.midx, d.pcode, d.pname, d.pnorm, d.qty";
				strSQL += " FROM " + strPARAMETER + "(((sale_m as m";
				strSQL += " INNER JOIN sale_d as d on (m.midx = d.midx))";
				strSQL += " INNER JOIN customers as c on (m.ccode = c.code))";
				strSQL += " INNER JOIN product_m as p on (d.pcode = p.code))";
				if (this.cmbCustomerCategory.SelectedIndex > 0) {
					strSQL += " INNER JOIN customer_category as cc1 on (c.cust_cate_code = cc1.code))";
				}
				if (this.cmbCustomerCategory2.SelectedIndex > 0) {
					strSQL += " INNER JOIN customer_category2 as cc2 on (c.cust_cate2_code = cc2.code))";
				}
				if (this.cmbCustomerCategory3.SelectedIndex > 0) {
					strSQL += " INNER JOIN customer_category3 as cc3 on (c.cust_cate3_code = cc3.code))";
				}
				if (this.cmbProductCategory.SelectedIndex > 0) {
					strSQL += " INNER JOIN product_category as pc1 on (p.prod_cate_code = pc1.code))";
				}
				if (this.cmbProductGroup1.SelectedIndex > 0) {
					strSQL += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code))";
				}
				if (this.cmbProductGroup2.SelectedIndex > 0) {
					strSQL += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code))";
				}
				strSQL += strWHERE;
			}

			if (this.cmbBiztype.SelectedIndex == 0) {
				// With a UNION the inner ORDER BY uses plain column names. A single SELECT can use
				// m.midx.
				strSQL += " ORDER BY comp_name, comp_alias, ccode, dealdate, midx) as a";
			} else {
				strSQL += " ORDER BY comp_name, comp_alias, ccode, dealdate, m.midx) as a";
			}
			//======================================================================================

			strSQL += " LEFT JOIN (";

			if (this.cmbBiztype.SelectedIndex != 2) {
				// The open quantity is the ordered qty minus out_tot_qty, summed per customer and
				// product across all orders. The order date range is not applied here.
				strSQL += " SELECT '매입' as cate, m.ccode, d.pcode, SUM(d.qty - d.out_tot_qty) as residual_qty";
				strSQL += " FROM buy_ord_m as m";
				strSQL += " INNER JOIN buy_ord_d as d on (m.midx = d.midx)";
				strSQL += " WHERE ";
				// Only one condition follows "WHERE ". A multi-select result uses ResultMutiCode,
				// a lone code uses that code, and when neither is set the login office is used.
				// This way no AND is needed.
				if (this.fbCustomersBuy.ResultMutiCode == "" || this.fbCustomersBuy.ResultMutiCode == null) {
					if (!this.fbCustomersBuy.Code.Equals(string.Empty) && this.fbCustomersBuy.Code != null) {
						strSQL += string.Format(" m.ccode = {0}", this.fbCustomersBuy.Code);
					}
				} else {
					strSQL += string.Format(" m.ccode {0}", this.fbCustomersBuy.ResultMutiCode);
				}

				if (this.fbCustomersBuy.Code == string.Empty) {
					if (this.fbCustomersBuy.ResultMutiCode == "" || this.fbCustomersBuy.ResultMutiCode == null) {
						strSQL += " m.ocode = " + GVar.LoginUser.OfficeCode.ToString();
					}
				}
				// Grouping by customer and product gives at most one residual row per pair in each
				// half, so the LEFT JOIN does not multiply the detail lines.
				strSQL += " GROUP BY m.ccode, d.pcode";
			}

			if (this.cmbBiztype.SelectedIndex == 0) {
				strSQL += " UNION ALL";
			}

			if (this.cmbBiztype.SelectedIndex != 1) {
				strSQL += " SELECT '매출' as cate, m.ccode, d.pcode, SUM(d.qty - d.out_tot_qty) as residual_qty";
				strSQL += " FROM sale_ord_m as m";
				strSQL += " INNER JOIN sale_ord_d as d on (m.midx = d.midx)";
				strSQL += " WHERE ";
				if (this.fbCustomersBuy.ResultMutiCode == "" || this.fbCustomersBuy.ResultMutiCode == null) {
					if (!this.fbCustomersBuy.Code.Equals(string.Empty) && this.fbCustomersBuy.Code != null) {
						strSQL += string.Format(" m.ccode = {0}", this.fbCustomersBuy.Code);
					}
				} else {
					strSQL += string.Format(" m.ccode {0}", this.fbCustomersBuy.ResultMutiCode);
				}

				if (this.fbCustomersBuy.Code == string.Empty) {
					if (this.fbCustomersBuy.ResultMutiCode == "" || this.fbCustomersBuy.ResultMutiCode == null) {
						strSQL += " m.ocode = " + GVar.LoginUser.OfficeCode.ToString();
					}
				}
				strSQL += " GROUP BY m.ccode, d.pcode";
			}

			strSQL += " ORDER BY ccode, pcode";
			// This is a LEFT JOIN, so a detail line with no matching open order still appears,
			// with a null residual_qty.
			strSQL += " ) as b on (a.ccode = b.ccode AND a.pcode = b.pcode AND a.cate = b.cate)";
			// Order index 0 sorts by customer code first, and index 1 sorts by customer name
			// first. After that both group by cate, product and date.
			if (this.cmbOrderBY.SelectedIndex == 0) {
				strSQL += " ORDER BY a.ccode, a.comp_name, a.cate, a.pcode, a.dealdate";
			} else {
				strSQL += " ORDER BY a.comp_name, a.ccode, a.cate, a.pcode, a.dealdate";
			}
			#endregion

			try {
				m_dtTable = GVar.Db.GetDataTable(strSQL, true);
			} catch (Exception eh) {
				// On a query error the handler reports it and returns. The grid keeps whatever
				// source it had, which is null after the query button.
				GMod.ExceptionCommon(eh, true);
				return;
			}

			this.dataGrid1.ItemsSource = m_dtTable;

			this.Cursor = Cursors.Arrow;      // 원래 커서 모양 되돌림
			// A short floating message tells whether any rows came back.
			if (m_dtTable.Rows.Count == 0) {
				FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
			} else {
				FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC, false, 1000);
			}

			this.dataGrid1.Focus();
		}

		private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			// A change with no removed item is the first selection made while the combo is being
			// filled. It is skipped so setup does not start a query.
			if (e.RemovedItems.Count == 0) {
				return;
			}

			RefreshSheet();
		}

		private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (e.RemovedItems.Count == 0) {
				return;
			}

			RefreshSheet();
		}

		private void MdiChildCommon_ContentRendered(object sender, EventArgs e) {
			// The rights check runs after rendering, so a user without view rights sees the window
			// close straight away.
			if (GVar.Auth.CheckAuth(GetType().Name, DbObject.AuthorityType.VIEW_OR_USE, false, true) == false) {
				Close();
				return;
			}

			dtpDate.Focus();
		}

		private void btnProduct_Click(object sender, RoutedEventArgs e) {
			var oPopup = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
			oPopup.Owner = Owner;
			if (oPopup.ShowDialog() == true) {
				// The popup's code is pushed into the combo, and the refresh is then called
				// directly.
				this.cmbProductCategory.SelectedValue = oPopup.Code2_Sub_Result;
				RefreshSheet();
			}
		}

		private void fbEmployees_cust_AfterFind(object sender, bool succ) {

		}

		private void cmbProductGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (e.RemovedItems.Count == 0) {
				return;
			}

			// Product and customer group changes are only saved to the form settings. They do not
			// requery. The new filter takes effect on the next refresh.
			if (this.cmbProductGroup1.SelectedValue != null) {
				m_cfgForm.SetValue("출고분주문잔량현황_상품그룹1", this.cmbProductGroup1.SelectedValue.ToString());
			} else {
				// With no selected value, the stored setting is written back as it was, so it
				// stays unchanged.
				m_cfgForm.SetValue("출고분주문잔량현황_상품그룹1", m_cfgForm.GetValue("출고분주문잔량현황_상품그룹1", "-1"));
			}
		}

		private void cmbProductGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (e.RemovedItems.Count == 0) {
				return;
			}

			if (this.cmbProductGroup2.SelectedValue != null) {
				m_cfgForm.SetValue("출고분주문잔량현황_상품그룹2", this.cmbProductGroup2.SelectedValue.ToString());
			} else {
				m_cfgForm.SetValue("출고분주문잔량현황_상품그룹2", m_cfgForm.GetValue("출고분주문잔량현황_상품그룹2", "-1"));
			}
		}

		private void fbProduct_AfterFind(object sender, bool succ) {

		}

		private void fbCustomersBuy_AfterFind(object sender, bool succ) {

		}

		private void cmbOrderBY_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (e.RemovedItems.Count == 0) {
				return;
			}

			// The index is saved before the refresh, so the new order persists even if the query
			// fails.
			m_cfgForm.SetValue("출고분주문잔량현황_정렬구분", this.cmbOrderBY.SelectedIndex.ToString());

			RefreshSheet();
		}

		private void cmbCustomerCategory_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (e.RemovedItems.Count == 0) {
				return;
			}

			if(this.cmbCustomerCategory.SelectedValue != null) {
				m_cfgForm.SetValue("출고분주문잔량현황_분류1", this.cmbCustomerCategory.SelectedValue.ToString());
			} else {
				m_cfgForm.SetValue("출고분주문잔량현황_분류1", m_cfgForm.GetValue("출고분주문잔량현황_분류1", "-1"));
			}
		}

		private void cmbCustomerCategory2_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (e.RemovedItems.Count == 0) {
				return;
			}

			if (this.cmbCustomerCategory2.SelectedValue != null) {
				m_cfgForm.SetValue("출고분주문잔량현황_분류2", this.cmbCustomerCategory2.SelectedValue.ToString());
			} else {
				m_cfgForm.SetValue("출고분주문잔량현황_분류2", m_cfgForm.GetValue("출고분주문잔량현황_분류2", "-1"));
			}
		}

		private void cmbCustomerCategory3_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (e.RemovedItems.Count == 0) {
				return;
			}

			if (this.cmbCustomerCategory3.SelectedValue != null) {
				m_cfgForm.SetValue("출고분주문잔량현황_분류3", this.cmbCustomerCategory3.SelectedValue.ToString());
			} else {
				m_cfgForm.SetValue("출고분주문잔량현황_분류3", m_cfgForm.GetValue("출고분주문잔량현황_분류3", "-1"));
			}
		}
	}
}

/*
 * Lists sale delivery headers that already carry an invoice number, lets the user give each a pick
 * bundle number and a pick order number, and prints one picking list per bundle. Window_Loaded
 * restores the filter and sort choices from m_cfgForm, and btnQuery runs RefreshData_Mast, which
 * fills m_dtMast. Moving the current header row loads that header's product lines into m_dtDet.
 * Cell edits, the cell button and the F8/F9 batch buttons write the numbers straight to the header
 * table and copy them into the matching m_dtMast rows, so the grid shows them without a requery.
 * Printing (F2) keeps only selected rows that have both numbers, marks them printed, and shows all
 * bundles merged in one preview.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Data.SqlClient;
using System.Printing;
using DevExpress.Data;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Bars;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.BaseClasses.Report;
using J3Main.Properties;

namespace J3Main
{
	[DesignTimeVisible(false)]
	public partial class ZalletraSaleDeliveryListManageUC : MdiChildCommon
	{
		/// <summary>
		/// Header rows bound to dataGrid1. Each query disposes the old table and replaces it. The
		/// numbering and print-flag updates also change its rows in place and accept the changes,
		/// so edited rows do not stay pending.
		/// </summary>
		DataTable m_dtMast;
		/// <summary>
		/// Product lines of the current header, bound to dataGrid2. It is emptied when no header is
		/// current and replaced on every row change.
		/// </summary>
		DataTable m_dtDet;
		/// <summary>
		/// Per-user form settings: the two grid row heights, the picking sort choice and the
		/// print-status filter choice.
		/// </summary>
		IConfigManager	m_cfgForm;
		IConfigManager	m_cfgGrid;

		/// <summary>
		/// Only ever assigned false in this class, so dataGrid1_CurrentColumnChanged acts only on
		/// column moves caused by the Enter key.
		/// </summary>
		bool m_bFirstGridFocus_Mast = false;

		//===================================================================================
		#region Form Events
		//===================================================================================
		public ZalletraSaleDeliveryListManageUC()
		{
			this.InitializeComponent();

			// The grid configuration is looked up by the form configuration's ID, so the form
			// configuration must be loaded first.
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
		}

		void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// A failed common load closes the form before any combo is filled, so nothing below
			// runs in that case.
			if (LoadedCommon(m_cfgForm) == false)
			{
				Close();
				return;
			}

			// The add-on flag only changes the second argument of the office list query. In both
			// branches the login user's office is preselected.
			if (GVar.ConfigDB.AddonOfficesDirector)
			{
				FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
			}
			else
			{
				FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
			}

			// Only admins get the office combo enabled here; other users keep the control's
			// initial state.
			if (GVar.LoginUser.IsAdmin == true)
			{
				cmbOfficeCategory.IsEnabled = true;
			}
			
			// Scopes the customer finder to the selected office and sale mode, with multi-select
			// on. Int32.Parse requires the combo to have a selection at this point.
			var param = new CustomersFindWindow.Params("");
			param.Ocode = Int32.Parse(cmbOfficeCategory.SelectedValue.ToString());
			param.BizMode = BizMode.SALE;
			param.IsAllowMultiSelect = true;
			fbCustomers.Parms = param;

			termDate.ToDay();

			//정렬방법 콤보
			var sHouseCode2 = new List<KeyValuePair<Int32, string>>();
			sHouseCode2.Add(new KeyValuePair<Int32, string>(0, "적재위치 오름차순"));
			sHouseCode2.Add(new KeyValuePair<Int32, string>(1, "적재위치 내림차순"));
			cmbOrderBy.ItemsSource = sHouseCode2;
			// Restores the saved sort: index 0 sorts load place ascending and index 1 descending,
			// as DeliveryPrint_Det1 applies when it builds each list.
			cmbOrderBy.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("피킹목록정렬", "0"));

			//출력여부
			var sHouseCode = new List<KeyValuePair<Int32, string>>();
			sHouseCode.Add(new KeyValuePair<Int32, string>(0, "모두보기"));
			sHouseCode.Add(new KeyValuePair<Int32, string>(1, "미출력"));
			sHouseCode.Add(new KeyValuePair<Int32, string>(2, "출력"));
			cmbDelPrintYn.ItemsSource = sHouseCode;
			// Restores the print-status filter. Index 0 shows all rows; indexes 1 and 2 become
			// delprint_yn values 0 and 1 in RefreshData_Mast.
			cmbDelPrintYn.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("피킹출력여부", "0"));
			
			InitSpread();
		}

		void InitSpread()
		{
			InitSpread1();
			InitSpread2();

			// The saved values are pixel heights from SaveColumnDefinition, reapplied as star
			// weights. Both rows use the same unit, so the ratio carries over: 300 and 150 give a
			// 2:1 split. A value of 0 means nothing was saved, and the layout default stays.
			Double decGrid1 = GMod.ConvertToDouble(m_cfgForm.GetValue("gridrow1Height", "0"));
			Double decGrid2 = GMod.ConvertToDouble(m_cfgForm.GetValue("gridrow2Height", "0"));

			if (decGrid1 != 0)
				gridrow1.Height = new GridLength(decGrid1, GridUnitType.Star);

			if (decGrid2 != 0)
				gridrow2.Height = new GridLength(decGrid2, GridUnitType.Star);
		}
		void InitSpread1()
		{
			dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
			
			dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum);
			
			// The bundle and order columns are the only tab-stop columns (see
			// IsTabStopColumn_Mast) and are shown as whole numbers.
			dataGrid1.SetColumnTypeNumber("delprint_bundle", 0, true, false, true, false);
			dataGrid1.SetColumnTypeNumber("delprint_order", 0, true, false, true, false);
						
			dataGrid1.AddTotalSummary("deli_price", GVar.ConfigDB.OptAmtDecNum);
			dataGrid1.AddTotalSummary("add_price", GVar.ConfigDB.OptAmtDecNum);
			dataGrid1.AddTotalSummary("island_price", GVar.ConfigDB.OptAmtDecNum);

			dataGrid1.SetColumnTypeNumber("deli_price", 0, true, false, true, false);
			dataGrid1.SetColumnTypeNumber("add_price", 0, true, false, true, false);
			dataGrid1.SetColumnTypeNumber("island_price", 0, true, false, true, false);
		}
		void InitSpread2()
		{
			dataGrid2.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

			// Pack-quantity columns are hidden when the matching feature is off. The hide call is
			// made only when the column is currently visible.
			if (GVar.IsBoxUse == false && dataGrid2.Columns["packqty"].Visible == true)
			{
				dataGrid2.SetColumnHidden("packqty", true);
			}
			if (GVar.IsBowlUse == false && dataGrid2.Columns["bowlpackqty"].Visible == true)
			{
				dataGrid2.SetColumnHidden("bowlpackqty", true);
			}

			dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
		}

		void Window_ContentRendered(object sender, EventArgs e)
		{
			// The view permission is checked once the content has rendered; without it the form
			// closes.
			if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true) == false)
			{
				Close();
				return;
			}
		}

		void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
		{
			// Saves the common state, both grid layouts and the row heights that InitSpread reads
			// back on the next open.
			ClosingCommon(m_cfgForm);
			
			dataGrid1.MjSaveLayout();
			dataGrid2.MjSaveLayout();
			SaveColumnDefinition();
		}

		#endregion

		#region PreviewKeyDown
		void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
			case Key.F2:
				// Each shortcut fires only with no modifier keys. It clicks the matching button,
				// so it runs the same path as the mouse, and sets Handled so the grid does not
				// also process the key.
				if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
				{
					J3Main.Modules.ControlsUtil.PerformClick(btnDeliveryPrint);
					e.Handled = true;
				}
				break;
			case Key.F8:
				if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
				{
					J3Main.Modules.ControlsUtil.PerformClick(btnbundle);
					e.Handled = true;
				}
				break;
			case Key.F9:
				if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
				{
					J3Main.Modules.ControlsUtil.PerformClick(btnbundle_Order);
					e.Handled = true;
				}
				break;
				
			case Key.F5:
				if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
				{
					J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
					e.Handled = true;
				}
				break;

			case Key.Escape:
				if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
				{
					J3Main.Modules.ControlsUtil.PerformClick(btnClose);
					e.Handled = true;
				}
				break;
			}
		}
		#endregion

		#region AppForm Events
		void btnClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			RefreshData_Mast();
		}
		#endregion

		#region RefreshData
		void RefreshData_Mast()
		{
			string sSql = string.Empty;

			// Subquery a picks headers in the office and date range, with optional customer and
			// employee filters, a non-empty invoice number and an optional print-status filter.
			// Subquery b counts lines and sums quantity per header. Joining a and b on midx, then
			// left-joining the packing box, gives one row per header.
			sSql = "SELECT";
			sSql = sSql + " a.dealdate, a.dealnum, a.ccode, a.remarks,";
			sSql = sSql + " a.receipt_yn, a.acnt_stat, a.accountbook_code,";
			sSql = sSql + " a.comp_name, a.comp_alias, a.ceo_name,";
			sSql = sSql + " a.midx, a.deli_type, a.pakingbox_code, a.invoiceno_det_moto,";
			sSql = sSql + " a.delprint_yn, a.delprint_bundle, a.delprint_order,";
			sSql = sSql + " b.cnt, b.qty,";
			// When no packing box row matches, the box name falls back to one of two fixed labels
			// chosen by whether visit_take is 0.
			sSql = sSql + " IFNULL(c.box_name, CASE WHEN a.visit_take = 0 THEN '경동택배' ELSE 'CJ택배'END)  AS box_name";
			sSql = sSql + " , a.deli_price, a.add_price, a.island_price";
			sSql = sSql + " FROM";
			sSql = sSql + " (SELECT";
			sSql = sSql + " m.dealdate, m.dealnum, m.ccode, m.remarks,";
			sSql = sSql + " m.receipt_yn, m.acnt_stat, m.accountbook_code,";
			sSql = sSql + " c.comp_name, c.comp_alias, c.ceo_name,";
			sSql = sSql + " h.midx, h.deli_type, h.pakingbox_code, h.invoiceno_det_moto, h.delprint_yn, h.delprint_bundle, h.delprint_order, h.visit_take";
			sSql = sSql + " , h.deli_price, h.add_price, h.island_price";
			sSql = sSql + " FROM sale_m AS m";
			sSql = sSql + " INNER JOIN customers AS c ON m.ccode = c.code";
			sSql = sSql + " INNER JOIN zalletra_box_space_sale_m AS h ON m.midx = h.midx_sale";
			sSql = sSql + " WHERE";
			sSql = sSql + " m.ocode = " + Int32.Parse(cmbOfficeCategory.SelectedValue.ToString()).ToString();
			// Dates are sent as yyyy-MM-dd, and BETWEEN includes both ends of the range.
			sSql = sSql + string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", termDate.Text1, termDate.Text2);

			// A multi-select result is appended directly after m.ccode, so it must carry its own
			// operator, such as an IN list. Otherwise a single customer code is matched with
			// equality.
			if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
			{
				if (!fbCustomers.Code.Equals(string.Empty) && fbCustomers.Code != null)
					sSql = sSql + string.Format(" AND m.ccode = {0}", fbCustomers.Code);
			}
			else
			{				
				sSql = sSql + string.Format(" AND m.ccode {0}", fbCustomers.ResultMutiCode);
			}
			if (!fbEmployees.Code.Equals(string.Empty) && fbEmployees.Code != null)
				sSql = sSql + string.Format("  AND c.charge_code = {0}", fbEmployees.Code);

			sSql = sSql + " AND h.invoiceno_det_moto <> ''";
			// Index 1 adds delprint_yn=0 and index 2 adds delprint_yn=1; index 0 adds no filter.
			if(cmbDelPrintYn.SelectedIndex > 0)
				sSql = sSql + " AND h.delprint_yn=" + (cmbDelPrintYn.SelectedIndex -1).ToString();
			sSql = sSql + " ) AS a";

			sSql = sSql + " INNER JOIN";

			// Subquery b repeats a's filters except the print status. Because it is inner-joined
			// on midx, a's print filter still limits the result, and headers with no detail lines
			// drop out.
			sSql = sSql + " (SELECT";
			sSql = sSql + " d.midx, COUNT(*) AS cnt, SUM(d.qty) AS qty";
			sSql = sSql + " FROM sale_m AS m";
			sSql = sSql + " INNER JOIN customers AS c ON m.ccode = c.code";
			sSql = sSql + " INNER JOIN zalletra_box_space_sale_m AS h ON m.midx = h.midx_sale";
			sSql = sSql + " INNER JOIN zalletra_box_space_sale_d AS d ON h.midx = d.midx";
			sSql = sSql + " WHERE";
			sSql = sSql + " m.ocode = " + Int32.Parse(cmbOfficeCategory.SelectedValue.ToString()).ToString();
			sSql = sSql + string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", termDate.Text1, termDate.Text2);
			if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
			{
				if (!fbCustomers.Code.Equals(string.Empty) && fbCustomers.Code != null)
					sSql = sSql + string.Format(" AND m.ccode = {0}", fbCustomers.Code);
			}
			else
			{
				sSql = sSql + string.Format(" AND m.ccode {0}", fbCustomers.ResultMutiCode);
			}
			if (!fbEmployees.Code.Equals(string.Empty) && fbEmployees.Code != null)
				sSql = sSql + string.Format("  AND c.charge_code = {0}", fbEmployees.Code);
			sSql = sSql + " AND h.invoiceno_det_moto <> ''";
			sSql = sSql + " GROUP BY d.midx";
			sSql = sSql + " ) AS b ON a.midx = b.midx";

			sSql = sSql + " LEFT JOIN zalletra_pakingboxlist AS c ON a.pakingbox_code = c.code";

			sSql = sSql + " ORDER BY a.midx";
	
			// The old table is disposed before its replacement is bound to the grid.
			if (m_dtMast != null)
				m_dtMast.Dispose();
			m_dtMast = GVar.Db.GetDataTable(sSql);

			dataGrid1.ItemsSource = m_dtMast;
			// An empty result shows a floating message. Otherwise the grid gets focus, which runs
			// dataView1_GotFocus.
			if (m_dtMast.Rows.Count == 0)
			{
				FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL, false);
			}
			else
			{
				dataGrid1.View.Focus();
			}
		}

		void RefreshData_Det(DataRowView _rowv)
		{
			// Clearing first means a null row leaves the detail grid empty.
			ClearDetailGrids();
			if (_rowv == null)
				return;

			// The cast requires the midx column to come back as a 32-bit integer.
			Int32 iMidx = (Int32)_rowv["midx"];

			RefreshData_Det_Sub(iMidx);
		}

		void ClearDetailGrids()
		{
			// Clear keeps the table bound to dataGrid2 and only removes its rows.
			if (m_dtDet != null)
				m_dtDet.Clear();
		}
		void RefreshData_Det_Sub(Int32 _midx)
		{
			var sb = new StringBuilder();

			// Groups by product, so a product on several lines of the header shows once with its
			// quantities summed.
			sb.Append("SELECT");
			sb.Append(" a.pcode, p.code1 AS pcode1, p.code2 AS pcode2, p.name as pname, p.norm as pnorm,");
			sb.Append(" p.pce_bcode1, p.packqty, p.bowlpackqty, p.unit, SUM(a.qty) AS qty");
			sb.Append(" FROM zalletra_box_space_sale_d AS a");
			sb.Append(" INNER JOIN product_m AS p ON a.pcode = p.code");
			sb.AppendFormat(" WHERE a.midx = {0}", _midx);
			sb.Append(" GROUP BY a.pcode, p.code1, p.code2, p.pce_bcode1, p.packqty, p.bowlpackqty, p.unit, p.name, p.norm");
			sb.Append(" ORDER BY a.pcode");

			string sSql = sb.ToString();

			if (m_dtDet != null)
				m_dtDet.Dispose();
			m_dtDet = GVar.Db.GetDataTable(sSql);

			dataGrid2.ItemsSource = m_dtDet;
		}

		void SaveColumnDefinition()
		{
			// Stores the current pixel heights, which InitSpread later applies as star weights.
			m_cfgForm.SetValue("gridrow1Height", this.gridrow1.ActualHeight.ToString());
			m_cfgForm.SetValue("gridrow2Height", this.gridrow2.ActualHeight.ToString());
		}
		#endregion

		#region Datagrid Utility Events
		void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
		{
			dataGrid1.RowChangedSelection(e);
			
			// NewItem is null when the grid empties or loses its current row, so the detail grid
			// is cleared instead of reloaded.
			if (e.NewItem == null)
			{
				ClearDetailGrids();
			}
			else
			{
				RefreshData_Det(e.NewItem as DataRowView);
			}
		}
		#endregion
		
		#region Mast DataGrid Events
		void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
		{
			if (this.IsInitialized == false)
				return;

			// Column moves that Enter did not cause are left alone. When Enter lands on a column
			// other than bundle or order, focus moves on to the next cell, so Enter walks only the
			// two editable columns.
			if (m_bFirstGridFocus_Mast == false)
			{
				if (Keyboard.IsKeyDown(Key.Return) == false && dataGrid1.IsEnterKeyPressed == false)
					return;
			}
			
			if (IsTabStopColumn_Mast(e.NewColumn.FieldName) == false)
			{
				dataView1.MoveNextCell();
				return;
			}
		}
		
		bool IsTabStopColumn_Mast(string _fieldName)
		{
			bool bTabStop = false;

			switch (_fieldName)
			{
			case "delprint_bundle":
			case "delprint_order":
				bTabStop = true;
				break;
			default:
				break;
			}

			return bTabStop;
		}

		void dataView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
		{
			if (e.OldValue == e.Value)
				return;

			if (e.Column.FieldName == "delprint_bundle" || e.Column.FieldName == "delprint_order")
			{
				string sDeliveryNum = string.Empty;
				// The row view is used to put the old cell value back. The DataRow, found through
				// the list index, is used to read the other number and to save.
				DataRowView nMRowv = dataGrid1.GetRow(e.RowHandle) as DataRowView;
				DataRow nRow = m_dtMast.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)];
				// Without input permission the cell reverts to its old value and nothing is
				// written.
				if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true) == false)
				{
					nMRowv.Row[e.Column.FieldName] = e.OldValue;
					return;
				}

				if (e.Column.FieldName == "delprint_bundle")
				{
					// A bundle can change only while the pick order is 0. Once an order number
					// exists, the edit is rejected and reverted.
					if (Int32.Parse(nRow["delprint_order"].ToString()) != 0)
					{
						MessageBox.Show("피킹번호가 있는 경우에는 변경할 수가 없습니다.", Properties.Resources.Str01055);
						nMRowv.Row[e.Column.FieldName] = e.OldValue;
						return;
					}

					// Commits a pending proposed edit, so the row is settled before the update and
					// a possible RejectChanges.
					if (nRow.RowState == DataRowState.Unchanged && nRow.HasVersion(DataRowVersion.Proposed))
						nRow.EndEdit();

					// On failure a floating message is shown and RejectChanges reverts the row to
					// its last accepted values.
					if (UpdateDetail_Delprint_Bundle(Int32.Parse(e.Value.ToString()), nRow) == false)
					{
						FloatMsg.Show("정렬순번 변경시 오류가 발생하였습니다.", this, false);
						nRow.RejectChanges();
					}
				}
				else if (e.Column.FieldName == "delprint_order")
				{
					// Setting the order to 0 skips both checks. Any other value needs a bundle
					// first and must not be in use in that bundle.
					if (Int32.Parse(e.Value.ToString()) != 0)
					{
						if (Int32.Parse(nRow["delprint_bundle"].ToString()) == 0)
						{
							MessageBox.Show("묶음피킹번호를 먼저 등록하여 주십시오.", Properties.Resources.Str01055);
							nMRowv.Row[e.Column.FieldName] = e.OldValue;
							return;
						}
						// A non-empty result is the invoice number of the header that already
						// holds this order number, and the edit is rejected.
						sDeliveryNum = DuplicDeliveryCheck(Int32.Parse(e.Value.ToString()), nRow);
						if (sDeliveryNum != string.Empty)
						{
							MessageBox.Show("입력한 정렬순번은 이미 송장번호[" + sDeliveryNum + "]에서 사용중입니다." + "\n\n" + "다시 입력하여 주십시오.", Properties.Resources.Str01055);
							nMRowv.Row[e.Column.FieldName] = e.OldValue;
							return;
						}
					}
					if (nRow.RowState == DataRowState.Unchanged && nRow.HasVersion(DataRowVersion.Proposed))
						nRow.EndEdit();

					if (UpdateDetail_Delprint_Order(Int32.Parse(e.Value.ToString()), nRow) == false)
					{
						FloatMsg.Show("정렬순번 변경시 오류가 발생하였습니다.", this, false);
						nRow.RejectChanges();
					}
				}
			}
		}

		string DuplicDeliveryCheck(Int32 _iOrder, DataRow _nRow)
		{
			String sDeliveryNum = string.Empty;
			string sSql = string.Empty;
			DataTable dTable = null;
			DateTime dDealDate = (DateTime)_nRow["dealdate"];

			// Finds every header in the same bundle that already holds the requested order number.
			// The edited row's stored value is still the old one, so it does not match itself.
			sSql = "SELECT a.midx, a.invoiceno_det_moto FROM zalletra_box_space_sale_m AS a";
			
			sSql = sSql + " WHERE";
			sSql = sSql + " a.delprint_order = " + _iOrder.ToString();

			sSql = sSql + " AND a.delprint_bundle = " + Int32.Parse(_nRow["delprint_bundle"].ToString()).ToString();
			
			dTable = GVar.Db.GetDataTable(sSql);
			if (dTable == null)
				return sDeliveryNum;
			// With two or more matches, every match after the first has its order reset to 0 and
			// an empty string is returned, so the edit goes ahead. For example, three headers
			// holding order 5 in bundle 2 keep the first and reset the other two. Exactly one
			// match returns its invoice number, and no match returns empty.
			if (dTable.Rows.Count > 1)
			{
				for (int i = 1; i < dTable.Rows.Count; i++)
				{
					DataRow nRow = dTable.Rows[i];
					DuplicDeliveryDel((Int32)nRow["midx"]);
				}
			}
			else if (dTable.Rows.Count == 1)
				sDeliveryNum = dTable.Rows[0]["invoiceno_det_moto"].ToString();
			
			return sDeliveryNum;
		}

		/// <summary>
		/// Resets the pick order of one header to 0. The affected row count is ignored.
		/// </summary>
		void DuplicDeliveryDel(Int32 _iMidx)
		{
			string sSql = string.Empty;
			sSql = "UPDATE zalletra_box_space_sale_m SET";
			sSql = sSql + " delprint_order = 0";
			sSql = sSql + " WHERE";
			sSql = sSql + " midx = " + _iMidx.ToString();

			GVar.Db.ExecuteNonQuerySilent(sSql);
		}
		/// <summary>
		/// Gives the row the next order number in its bundle: the maximum plus 1, or 1 when the
		/// bundle has none yet (existing 1, 2 and 4 give 5). The DataRow is updated and accepted
		/// only when the UPDATE affected a row.
		/// </summary>
		void UpdateBundleOrder(DataRow _nRow)
		{
			string sSql = string.Empty;
			Int32 iOrder = 0;

			sSql = "SELECT IFNULL(MAX(a.delprint_order),0) + 1 AS maxcnt";
			sSql = sSql + " FROM zalletra_box_space_sale_m AS a";
			sSql = sSql + " WHERE";
			sSql = sSql + " a.delprint_bundle = " + Int32.Parse(_nRow["delprint_bundle"].ToString()).ToString();
			iOrder = GMod.ConvertToInt(GVar.Db.ExecuteScalar(sSql));

			sSql = "UPDATE zalletra_box_space_sale_m AS a SET";
			sSql = sSql + " a.delprint_order = " + iOrder.ToString();
			sSql = sSql + " WHERE";
			sSql = sSql + " a.midx = " + _nRow["midx"].ToString();

			if (GVar.Db.ExecuteNonQuerySilent(sSql) > 0)
			{
				_nRow["delprint_order"] = iOrder;
				_nRow.AcceptChanges();
			}
		}
		/// <summary>
		/// Returns false only when the execute result is negative, so zero affected rows counts as
		/// success.
		/// </summary>
		bool UpdateDetail_Delprint_Order(Int32 _iOrder, DataRow _nRow)
		{
			string sSql = string.Empty;

			sSql = "UPDATE zalletra_box_space_sale_m SET";
			sSql = sSql + " delprint_order = " + _iOrder.ToString();
			sSql = sSql + " WHERE";
			sSql = sSql + " midx = " + _nRow["midx"].ToString();

			if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// The _iOrder argument is written as the bundle number. Failure is judged the same way as
		/// in UpdateDetail_Delprint_Order.
		/// </summary>
		bool UpdateDetail_Delprint_Bundle(Int32 _iOrder, DataRow _nRow)
		{
			string sSql = string.Empty;

			sSql = "UPDATE zalletra_box_space_sale_m SET";
			sSql = sSql + " delprint_bundle = " + _iOrder.ToString();
			sSql = sSql + " WHERE";
			sSql = sSql + " midx = " + _nRow["midx"].ToString();

			if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// _sKey is a comma-separated midx list. Only headers in both the bundle and the list are
		/// flagged as printed, and the same filter is applied to m_dtMast, whose Select syntax also
		/// accepts the IN list.
		/// </summary>
		void UpdateDetail_DelPrintYn(Int32 _iBundle, string _sKey)
		{
			string sSql = "UPDATE zalletra_box_space_sale_m SET";
			sSql = sSql + " delprint_yn = 1";
			sSql = sSql + " WHERE";
			sSql = sSql + " delprint_bundle = " + _iBundle.ToString();
			sSql = sSql + " AND midx IN (" + _sKey + ")";

			if (GVar.Db.ExecuteNonQuerySilent(sSql) > 0)
			{
				DataRow[] rows = m_dtMast.Select(" delprint_bundle = " + _iBundle.ToString() + " AND midx IN (" + _sKey + ")");
				if (rows.Length > 0)
				{
					for (int i = 0; i < rows.Length; i++)
					{
						rows[i]["delprint_yn"] = 1;
						rows[i].AcceptChanges();
					}
				}
			}
		}
		void dataView1_GotFocus(object sender, RoutedEventArgs e)
		{
			// When the query returned exactly one row, focusing the grid opens its editor at once
			// so a number can be typed straight away.
			if (m_dtMast != null && m_dtMast.Rows.Count == 1 && dataView1.ActiveEditor == null)
			{
				dataView1.ShowEditor();
			}

			m_bFirstGridFocus_Mast = false;
		}

		void dataView1_ShownEditor(object sender, EditorEventArgs e)
		{
			var nRowv = (DataRowView)e.Row;

			// Deferred through the dispatcher so select-all runs after the editor has finished
			// showing, and typing replaces the old value.
			Dispatcher.BeginInvoke(new Action(
				() =>
				{
					e.Editor.SelectAll();

				}
			));
		}
		#endregion

		void btnDeliveryPrint_Click(object sender, RoutedEventArgs e)
		{
			// Uses the local print server. With no print queues it stops before any list is built
			// or any row is marked printed.
			var printQueue = new System.Printing.PrintServer();
			if(printQueue.GetPrintQueues().Count() == 0)
			{
				MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);
				return;
			}

			DeliveryPrint_Mast();
		}

		void DeliveryPrint_Mast()
		{
			string sKey = string.Empty;

			if (m_dtMast == null)
			{
				MessageBox.Show("피킹목록을 출력할 자료를 조회하여 주십시오.", "확인");
				return;
			}

			if (m_dtMast.Rows.Count == 0)
			{
				MessageBox.Show("피킹목록을 출력할 자료를 조회하여 주십시오.", "확인");
				return;
			}

			if (dataGrid1.SelectedItems.Count == 0)
			{
				MessageBox.Show("피킹목록을 출력할 자료를 선택하여 주십시오.", "확인");
				return;
			}

			// Keeps only selected rows with both a bundle and an order number. Their midx values
			// are joined into a list such as "12,15,20" for the IN clauses of the print queries.
			foreach (DataRowView nRow in dataGrid1.SelectedItems)
			{
				if (Int32.Parse(nRow.Row["delprint_bundle"].ToString()) != 0)
				{
					if (Int32.Parse(nRow.Row["delprint_order"].ToString()) != 0)
					{
						if (sKey == "")
						{
							sKey = nRow.Row["midx"].ToString();
						}
						else
						{
							sKey = sKey + "," + nRow.Row["midx"].ToString();
						}
					}
				}
			}

			if (sKey == "")
			{
				MessageBox.Show("선택한 자료 중 피킹목록을 출력할 자료는 없습니다." + "\n\n" + "묶음번호와 피킹번호를 확인하여 주십시오.", "확인");
				return;
			}

			DeliveryPrint_Det1(sKey);
		}

		void DeliveryPrint_Det1(string _sKey)
		{
			Int32 iNumReport = 0;
			Int32 iNumRow = 0;
			Int32 iTempCnt = 0;
			string sSql = string.Empty;
			DataTable dTable = null;
			DataTable dTable2 = null;
			DataTable[] dtTable = null;
			DataTable dTable_Order = null;
			DataTable dTable_jego = null;

			// One report per distinct bundle among the chosen headers, in ascending bundle order.
			sSql = "SELECT a.delprint_bundle FROM zalletra_box_space_sale_m AS a";
			sSql = sSql + " WHERE";
			sSql = sSql + " a.midx IN (" + _sKey + ")";
			sSql = sSql + " GROUP BY a.delprint_bundle";
			sSql = sSql + " ORDER BY a.delprint_bundle";
			
			dTable = GVar.Db.GetDataTable(sSql);
			if (dTable == null)
				return;
			if (dTable.Rows.Count == 0)
				return;

			// Each bundle gets one slot. A slot is filled only when that bundle's product query
			// returns rows.
			iNumReport = dTable.Rows.Count;
			dtTable = new DataTable[iNumReport];
			var pdlg = new ProgressDialog();
			pdlg.Show(Owner, "피킹목록 자료 생성중..", iNumReport);
			
			dTable2 = null;
			dTable_Order = null;
			for (iNumRow = 0; iNumRow < dTable.Rows.Count; iNumRow++)
			{
				DataRow nRow = dTable.Rows[iNumRow];

				//데이터생성
				sSql = "SELECT";
				sSql = sSql + " o.comp_name AS oname, h.delprint_bundle,";
				sSql = sSql + " p.code AS pcode, p.name AS pname,";
				sSql = sSql + " p.norm AS pnorm, p.code1 AS pcode1,";
				sSql = sSql + " IFNULL(SUM(d.qty), 0) AS qty, '' AS ordertemp,";
				sSql = sSql + " IFNULL(l.loadplace, '') AS loadplace,";
				sSql = sSql + " 0 as qty_jego";
				sSql = sSql + " FROM sale_m AS m";
				sSql = sSql + " INNER JOIN customers AS c ON m.ccode = c.code";
				sSql = sSql + " INNER JOIN zalletra_box_space_sale_m AS h ON m.midx = h.midx_sale";
				sSql = sSql + " INNER JOIN zalletra_box_space_sale_d AS d ON h.midx = d.midx";
				sSql = sSql + " INNER JOIN product_m AS p ON d.pcode = p.code";
				sSql = sSql + " INNER JOIN offices AS o ON m.ocode = o.code";
				sSql = sSql + " LEFT JOIN product_loadplace AS l ON m.ocode = l.ocode AND d.pcode = l.pcode AND l.scode = 2";
				sSql = sSql + " WHERE";
				sSql = sSql + " h.delprint_bundle = " + Int32.Parse(nRow["delprint_bundle"].ToString()).ToString();
				sSql = sSql + " AND h.midx IN (" + _sKey + ")";

				sSql = sSql + " GROUP BY o.comp_name, h.delprint_bundle, p.code, p.name, p.norm, p.code1, IFNULL(l.loadplace,'')";

				// Applies the saved sort: load place ascending or descending, with ties ordered by
				// product name.
				if (cmbOrderBy.SelectedIndex == 0)
					sSql = sSql + " ORDER BY IFNULL(l.loadplace,'') ASC, p.name";
				else
					sSql = sSql + " ORDER BY IFNULL(l.loadplace,'') DESC, p.name";

				dTable2 = GVar.Db.GetDataTable(sSql);
				if (dTable2 != null && dTable2.Rows.Count > 0)
				{
					//재고량 가져오기
					dTable_jego = null;
					// Reads the current stock of each product in the office and copies it into
					// qty_jego by matching pcode. Products with no stock row keep 0.
					sSql = "SELECT s.pcode, s.qty FROM ( ";
					sSql = sSql + " SELECT";
					sSql = sSql + " p.code as pcode, m.ocode";
					sSql = sSql + " FROM sale_m AS m";
					sSql = sSql + " INNER JOIN customers AS c ON m.ccode = c.code";
					sSql = sSql + " INNER JOIN zalletra_box_space_sale_m AS h ON m.midx = h.midx_sale";
					sSql = sSql + " INNER JOIN zalletra_box_space_sale_d AS d ON h.midx = d.midx";
					sSql = sSql + " INNER JOIN product_m AS p ON d.pcode = p.code";
					sSql = sSql + " INNER JOIN offices AS o ON m.ocode = o.code";
					sSql = sSql + " WHERE";
					sSql = sSql + " h.delprint_bundle = " + Int32.Parse(nRow["delprint_bundle"].ToString()).ToString();
					sSql = sSql + " AND h.midx IN (" + _sKey + ")";
					sSql = sSql + " GROUP BY p.code, m.ocode) AS a";
					sSql = sSql + " INNER JOIN stock_current AS s ON s.pcode = a.pcode AND s.ocode = a.ocode AND s.scode = 2";
					sSql = sSql + " ORDER BY s.pcode";

					dTable_jego = GVar.Db.GetDataTable(sSql);
					if (dTable_jego != null && dTable_jego.Rows.Count > 0)
					{
						foreach (DataRow drsub in dTable_jego.Rows)
						{
							for (iTempCnt = 0; iTempCnt < dTable2.Rows.Count; iTempCnt++)
							{
								if (dTable2.Rows[iTempCnt]["pcode"].ToString() == drsub["pcode"].ToString())
								{
									dTable2.Rows[iTempCnt]["qty_jego"] = drsub["qty"];
								}
							}
						}
						dTable2.AcceptChanges();
						dTable_jego.Dispose();
					}
					
					//배송순번생성					
					sSql = "SELECT";
					sSql = sSql + " d.pcode, m.delprint_order, c.cnt";
					sSql = sSql + " FROM zalletra_box_space_sale_m AS m";
					sSql = sSql + " INNER JOIN zalletra_box_space_sale_d AS d ON m.midx = d.midx";
					sSql = sSql + " INNER JOIN product_m AS p ON d.pcode = p.code";
					sSql = sSql + " INNER JOIN";
					sSql = sSql + " (SELECT m.delprint_order, d.pcode, SUM(d.qty) AS cnt";
					sSql = sSql + " FROM zalletra_box_space_sale_m AS m";
					sSql = sSql + " INNER JOIN zalletra_box_space_sale_d AS d ON m.midx = d.midx";
					sSql = sSql + " INNER JOIN product_m AS p ON d.pcode = p.code";
					sSql = sSql + " WHERE m.delprint_bundle = " + Int32.Parse(nRow["delprint_bundle"].ToString()).ToString();
					sSql = sSql + " AND m.midx IN (" + _sKey + ")";
					sSql = sSql + " GROUP BY m.delprint_order, d.pcode";
					sSql = sSql + " ) AS c ON c.delprint_order = m.delprint_order AND c.pcode = d.pcode";
					sSql = sSql + " WHERE";
					sSql = sSql + " m.delprint_bundle = " + Int32.Parse(nRow["delprint_bundle"].ToString()).ToString();
					sSql = sSql + " AND m.midx IN (" + _sKey + ")";
					sSql = sSql + " GROUP BY d.pcode, m.delprint_order, c.cnt";
					sSql = sSql + " ORDER BY d.pcode, m.delprint_order, c.cnt";
					dTable_Order = GVar.Db.GetDataTable(sSql);
					if (dTable_Order != null && dTable_Order.Rows.Count > 0)
					{
						foreach (DataRow drsub in dTable_Order.Rows)
						{
							// The text is updated only when exactly one product row matches the
							// pcode.
							DataRow[] select = dTable2.Select(" pcode = " + drsub["pcode"].ToString());
							if (select.Length == 1)
							{
								if (select[0]["ordertemp"].ToString() == "")
								{
									select[0]["ordertemp"] = drsub["delprint_order"].ToString() + "-" + drsub["cnt"].ToString();
								}
								else
								{
									select[0]["ordertemp"] = select[0]["ordertemp"].ToString() + "," + drsub["delprint_order"].ToString() + "-" + drsub["cnt"].ToString();
								}
								select[0].AcceptChanges();
							}
						}
						// The bundle's headers are marked printed while the data is built, before
						// the preview opens, and only when order rows were found.
						UpdateDetail_DelPrintYn(Int32.Parse(nRow["delprint_bundle"].ToString()), _sKey);
					}

					// A copy is stored in the slot; dTable2 is replaced on the next pass.
					dtTable[iNumRow] = dTable2.Copy();					
				}
				pdlg.Increase();
			}
			pdlg.Close();

			//리포팅 컨트롤
			DevExpress.XtraReports.UI.XtraReport xReport = new DevExpress.XtraReports.UI.XtraReport();
			DevExpress.XtraReports.UI.XtraReport[] xReports = new DevExpress.XtraReports.UI.XtraReport[iNumReport];
			MjWpfForms.ProgressDialog pdlg2 = new MjWpfForms.ProgressDialog();
			pdlg2.Show(Owner, "피킹 목록 출력중..", iNumReport);

			// Takes the font size from the grid's row style so the report text matches the grid.
			string sFontSize = GetFontSize();
			for (iNumRow = 0; iNumRow < iNumReport; iNumRow++)
			{
				xReports[iNumRow] = new ZalletraDeliveryListReport(dtTable[iNumRow], _sKey, sFontSize);
				// Each bundle report is rendered on its own, and its pages are appended to one
				// combined report. The source table is disposed once its document exists.
				xReports[iNumRow].PrintingSystem.ContinuousPageNumbering = true;
				xReports[iNumRow].PaperKind = System.Drawing.Printing.PaperKind.A4;
				
				xReports[iNumRow].CreateDocument();				

				xReport.Pages.AddRange(xReports[iNumRow].Pages);
				
				dtTable[iNumRow].Dispose();
				pdlg2.Increase();
			}
			pdlg2.Close();
			xReport.PrintingSystem.ContinuousPageNumbering = false;

			DevExpress.Xpf.Printing.DocumentPreviewWindow preview = new DevExpress.Xpf.Printing.DocumentPreviewWindow();
			preview.Owner = System.Windows.Window.GetWindow(this);

			// The preview hides open, save, document map and send, and is shown modal and
			// maximized.
			MjWpfControls.MjXtraReportPreviewModel model = new MjWpfControls.MjXtraReportPreviewModel(xReport, preview);
			model.IsOpenButtonVisible = false;
			model.IsSaveButtonVisible = false;
			model.IsDocumentMapVisible = false;
			model.IsSendVisible = false;

			preview.Model = model;
			preview.WindowState = WindowState.Maximized;
			preview.ShowDialog();
		}

		string GetFontSize()
		{
			// Falls back to 8.25 when the row style sets no FontSize or when reading it throws.
			// When several setters match, the last one wins.
			string sFontSize = "8.25";
			try
			{
				Style rowStyle = this.dataView1.RowStyle;

				if (rowStyle.Setters.Count > 0)
				{
					for (int i = 0; i < rowStyle.Setters.Count; i++)
					{
						if ((rowStyle.Setters[i] as Setter).Property.Name == "FontSize")
						{
							sFontSize = (rowStyle.Setters[i] as Setter).Value.ToString();
						}
					}
				}
			}
			catch (Exception)
			{
				return sFontSize;
			}
			return sFontSize;
		}

		void dataview1_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
		{
			if (e.ChangedButton != MouseButton.Left)
				return;

			DataEdit();
		}
		DataRowView GetFocusedRowView()
		{
			var handle = dataGrid1.View.FocusedRowHandle;
			// int.MinValue means no row has focus.
			if (handle == int.MinValue)
				return null;

			// A focused group row is replaced by the handle of a data row within that group.
			if (dataGrid1.IsGroupRowHandle(handle))
				handle = dataGrid1.GetDataRowHandleByGroupRowHandle(handle);

			return dataGrid1.GetRow(handle) as DataRowView;
		}

		void DataEdit()
		{
			var rowv = GetFocusedRowView();
			if (rowv == null)
				return;

			Int32 iMidx = (Int32)rowv["midx"];
			SaleSaveUC saleSaveUC = new SaleSaveUC(BizMode.SALE, iMidx);

			// MdiChildShow can return an instance that is already open instead of the new one. In
			// that case the existing instance reloads the row's midx; a null result does nothing.
			SaleSaveUC dlg = ((MainWindow)Application.Current.MainWindow).MdiChildShow(saleSaveUC) as SaleSaveUC;
			
			if (dlg == null)
				return;

			if (dlg != saleSaveUC)
			{
				dlg.RefreshDataTable(iMidx);
				return;
			}
		}

		private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// RemovedItems is empty for the first selection, so only a real change of office
			// clears the customer, rescopes the finder and runs the query again.
			if (e.RemovedItems.Count == 0)
				return;

			Int32 iOcode = Int32.Parse(cmbOfficeCategory.SelectedValue.ToString());
			fbCustomers.SetTextCode("", "");

			var param = new CustomersFindWindow.Params("");
			param.Ocode = iOcode;
			param.BizMode = BizMode.SALE;
			param.IsAllowMultiSelect = true;
			fbCustomers.Parms = param;
						
			ControlsUtil.PerformClick(btnQuery);
		}
		
		private void fbCustomers_AfterFind(object sender, bool succ)
		{
			ControlsUtil.PerformClick(btnQuery);
		}
		
		void fbEmployees_AfterFind(object sender, bool succ)
		{
			ControlsUtil.PerformClick(btnQuery);
		}

		//묶음순번 갱신
		private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
		{
			// Deferred so the cell button's click finishes before the dialog and focus changes
			// happen.
			Dispatcher.BeginInvoke(new Action(CellButtonClick));
		}
		
		private void CellButtonClick()
		{
			Int32 iMax = 0;
			// A negative handle means no data row is focused.
			if (dataGrid1.View.FocusedRowHandle < 0)
				return;

			DataRow nRow = (dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView).Row;

			// Rows that already have a bundle are skipped without a message.
			if(Double.Parse(nRow["delprint_bundle"].ToString()) != 0)
				return;

			if (MessageBox.Show("묶음순번을 생성하시겠습니까?", "묶음순번갱신", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
				return;

			// The new bundle is the maximum across all headers plus 1: a maximum of 41 gives 42.
			iMax = GetMaxBundel();
			if (UpdateDetail_Delprint_Bundle(iMax, nRow) == false)
			{
				FloatMsg.Show("정렬순번 변경시 오류가 발생하였습니다.", this, false);
			}
			else
			{
				nRow["delprint_bundle"] = iMax;
				nRow.AcceptChanges();
			}
			dataGrid1.View.Focus();
		}

		Int32 GetMaxBundel()
		{
			string sSql = string.Empty;
			sSql = "";
			sSql = "SELECT IFNULL(MAX(a.delprint_bundle),0) +1 AS delbundle";
			sSql = sSql + " FROM zalletra_box_space_sale_m AS a";

			return GMod.ConvertToInt(GVar.Db.ExecuteScalar(sSql));
		}

		//묶음순번 일괄생성
		private void btnbundle_Click(object sender, RoutedEventArgs e)
		{
			Double dCheck = 0;
			Int32 iMax = 0;

			if (m_dtMast == null)
			{
				MessageBox.Show("피킹묶음번호를 생성할 자료를 조회하여 주십시오.", "확인");
				return;
			}

			if (m_dtMast.Rows.Count == 0)
			{
				MessageBox.Show("피킹묶음번호를 생성할 자료를 조회하여 주십시오.", "확인");
				return;
			}

			if (dataGrid1.SelectedItems.Count == 0)
			{
				MessageBox.Show("피킹묶음번호를 생성할 자료를 선택하여 주십시오.", "확인");
				return;
			}

			// Counts the selected rows that have no bundle. The count decides whether to continue
			// and sizes the progress dialog.
			foreach (object data in dataGrid1.SelectedItems)
			{
				DataRow nRow = ((DataRowView)data).Row;
				if (Double.Parse(nRow["delprint_bundle"].ToString()) == 0)
					dCheck = dCheck + 1;
			}

			if (dCheck == 0)
			{
				MessageBox.Show("선택한 자료 중 피킹묶음번호가 생성 안 된 자료가 없습니다.", "확인");
				return;
			}

			if (MessageBox.Show("일괄로 묶음순번을 생성하시겠습니까?", "묶음순번갱신", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
				return;

			// One number is fetched for the whole batch, so all selected rows without a bundle
			// share it. With a maximum of 41 and three such rows, all three get 42; rows that
			// already have a bundle keep theirs.
			iMax = GetMaxBundel();
			var pdlg = new ProgressDialog();
			pdlg.Show(Owner, "묶음순번생성중..", dCheck);

			foreach (object data in dataGrid1.SelectedItems)
			{
				DataRow nRow = ((DataRowView)data).Row;
				if (Double.Parse(nRow["delprint_bundle"].ToString()) == 0)
				{
					pdlg.Increase();
					if (UpdateDetail_Delprint_Bundle(iMax, nRow))
					{
						nRow["delprint_bundle"] = iMax;
						nRow.AcceptChanges();
					}
				}
			}

			pdlg.Close();
		}

		//납품순번 일괄생성
		private void btnbundle_Order_Click(object sender, RoutedEventArgs e)
		{
			Double dCheck = 0;

			if (m_dtMast == null)
			{
				MessageBox.Show("피킹순번을 생성할 자료를 조회하여 주십시오.", "확인");
				return;
			}

			if (m_dtMast.Rows.Count == 0)
			{
				MessageBox.Show("피킹순번을 생성할 자료를 조회하여 주십시오.", "확인");
				return;
			}

			if (dataGrid1.SelectedItems.Count == 0)
			{
				MessageBox.Show("피킹순번을 생성할 자료를 선택하여 주십시오.", "확인");
				return;
			}

			// A row qualifies when it has a bundle but no pick order yet.
			foreach (DataRowView data in dataGrid1.SelectedItems)
			{
				DataRow nRow = (data as DataRowView).Row;
				if (Double.Parse(nRow["delprint_bundle"].ToString()) != 0 && Double.Parse(nRow["delprint_order"].ToString()) == 0)
					dCheck = dCheck + 1;
			}

			if (dCheck == 0)
			{
				MessageBox.Show("선택한 자료 중 피킹순번이 생성 안 된 자료가 없습니다.", "확인");
				return;
			}

			if (MessageBox.Show("일괄로 피킹순번을 생성하시겠습니까?", "피킹순번갱신", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
				return;


			var pdlg = new ProgressDialog();
			pdlg.Show(Owner, "피킹순번생성중..", dCheck);

			// Rows are processed in ascending midx, and each UpdateBundleOrder call reads the
			// maximum again. Rows in the same bundle therefore get consecutive numbers: a bundle
			// whose maximum is 2, with midx 30 and 25 selected, gives 25 order 3 and 30 order 4.
			foreach (DataRowView data in dataGrid1.SelectedItems.Cast<DataRowView>().OrderBy(row => row["midx"]).ToList())
			{
				DataRow nRow = data.Row;

				if (Double.Parse(data.Row["delprint_bundle"].ToString()) != 0 && Double.Parse(data.Row["delprint_order"].ToString()) == 0)	
				{
					UpdateBundleOrder(nRow);
					pdlg.Increase();
				}
			}

			pdlg.Close();
		}
	
		void cmbOrderBy_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
				return;

			// The sort choice is saved only on a user change and read back in Window_Loaded.
			m_cfgForm.SetValue("피킹목록정렬", cmbOrderBy.SelectedIndex.ToString());
		}

		void cmbDelPrintYn_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
				return;

			// The print-status filter choice is saved the same way and restored in Window_Loaded.
			m_cfgForm.SetValue("피킹출력여부", cmbDelPrintYn.SelectedIndex.ToString());
		}
	}
}

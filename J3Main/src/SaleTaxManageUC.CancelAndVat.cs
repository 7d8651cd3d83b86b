/*
 * Handles the tax-invoice side of the sales tax screen. It stages grid selections under a UUID
 * generated by the database, and recalculates supply and VAT on the selection grid when the VAT
 * type radio changes. It keeps supply, VAT and total consistent after a cell edit. It also cancels
 * tax invoices by deleting their rows, unlinking sale lines and removing a linked account book
 * entry. Selection edits flow from the grid events through CellValueChange into m_dtTable_Select,
 * after which SelectSumView and the grid summaries are refreshed. Cancellation runs from
 * btnDel_Click through UnPrnTaxNO, and DeleteTax does the database work for each invoice.
 */
using System;
using System.Data;
using System.Windows;
using System.Linq;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Printing;

using MjLib;
using MjWpfControls;
using MjWpfForms;

using J3Main.DbObject;

using DevExpress.Xpf.Grid;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.Xpf.DocumentViewer;

namespace J3Main {
	public partial class SaleTaxManageUC : MdiChildCommon {
		#region 전자세금계산서 발행취소
		/// <summary>
		/// Creates a UUID on the database and keeps it in m_uuid for Delete_Uuid. It then inserts
		/// one sale_tax_dumy row per selected grid row under that UUID, all in a single multi-row
		/// INSERT. Returns true only when the insert reports at least one affected row.
		/// </summary>
		private bool PrnSelect() {
			string sSql = string.Empty,
			       uuid = string.Empty;
			bool ret = false;

			double iRow = 0;

			/* UUID 생성 */
			sSql = " select uuid() as uuid ";
			uuid = GVar.Db.GetDataTable(sSql).Rows[0]["uuid"].ToString();
			m_uuid = uuid;

			/* 생성된 UUID로 임시로 선택된 데이터 넣어주기 */
			sSql = string.Empty;
			sSql = "INSERT INTO sale_tax_dumy ( uuid, midx, seq ) VALUES ";

			// Each selected row adds one "('uuid', midx, seq)" tuple, and iRow counts rows so the
			// last tuple gets no trailing comma. With rows midx 5/seq 1 and midx 7/seq 2, the
			// statement ends "VALUES ('u', 5, 1 ), ('u', 7, 2 )".
			foreach (DataRowView oItem in dataGrid1.SelectedItems) {
				iRow++;

				if (iRow == dataGrid1.SelectedItems.Count) {
					sSql += " ('" + uuid + "' ";
					sSql += ", " + oItem.Row["midx"].ToString();
					sSql += ", " + oItem.Row["seq"].ToString();
					sSql += " )";
				}
				else {
					sSql += " ('" + uuid + "' ";
					sSql += ", " + oItem.Row["midx"].ToString();
					sSql += ", " + oItem.Row["seq"].ToString();
					sSql += " ),";
				}
			}

			if (GVar.Db.ExecuteNonQuery(sSql) <= 0) {
				ret = false;
			}
			else {
				ret = true;
			}

			return ret;
		}


		/// <summary>
		/// Removes the staged sale_tax_dumy rows for m_uuid. If nothing was deleted, a message is
		/// shown and m_uuid is kept; only a delete that removes rows clears it.
		/// </summary>
		private void Delete_Uuid() {
			string sSql = string.Empty;

			sSql = string.Empty;
			sSql = " delete from sale_tax_dumy where uuid = ";
			sSql += " '" + m_uuid + "' ";

			if (GVar.Db.ExecuteNonQuery(sSql) <= 0) {
				MessageBox.Show(Properties.Resources.Str05637, Properties.Resources.Str01055);
				return;
			}

			m_uuid = string.Empty;
		}

		#endregion

		#region 부가세

		/// <summary>
		/// Saves the current VAT type into m_vattype_before, then sets m_vattype from the checked
		/// radio: 1 for Empty, 2 for In, 3 for Out. When the form config value chkVatRemain is
		/// "True", the three radio states are also written to the form config. bool.Parse throws if
		/// that stored value is not a boolean string.
		/// </summary>
		private void SetCfgForm_VatType() {
			m_vattype_before = m_vattype;
			if (rdoVatType_Empty.IsChecked == true) {
				m_vattype = 1;

				if (bool.Parse(m_cfgForm.GetValue("chkVatRemain", "False"))) {
					m_cfgForm.SetValue("rdoVatType_Empty", "True");
					m_cfgForm.SetValue("rdoVatType_In", "False");
					m_cfgForm.SetValue("rdoVatType_Out", "False");
				}
			}
			else if (rdoVatType_In.IsChecked == true) {
				m_vattype = 2;

				if (bool.Parse(m_cfgForm.GetValue("chkVatRemain", "False"))) {
					m_cfgForm.SetValue("rdoVatType_Empty", "False");
					m_cfgForm.SetValue("rdoVatType_In", "True");
					m_cfgForm.SetValue("rdoVatType_Out", "False");
				}
			}
			else if (rdoVatType_Out.IsChecked == true) {
				m_vattype = 3;

				if (bool.Parse(m_cfgForm.GetValue("chkVatRemain", "False"))) {
					m_cfgForm.SetValue("rdoVatType_Empty", "False");
					m_cfgForm.SetValue("rdoVatType_In", "False");
					m_cfgForm.SetValue("rdoVatType_Out", "True");
				}
			}
		}

		/// <summary>
		/// Undoes a VAT type change the user declined by restoring m_vattype from m_vattype_before
		/// and re-checking the matching radio.
		/// </summary>
		private void SetVatTypeBefore() {
			m_vattype = m_vattype_before;

			if (m_vattype_before == 1) {
				rdoVatType_Empty.IsChecked = true;
			}
			else if (m_vattype_before == 2) {
				rdoVatType_In.IsChecked = true;
			}
			else if (m_vattype_before == 3) {
				rdoVatType_Out.IsChecked = true;
			}
		}

		/// <summary>
		/// Records the new VAT type first, then returns without prompting when the selection table
		/// is null or empty. Otherwise it asks for confirmation: Yes recalculates under a wait
		/// cursor, and No restores the previous type.
		/// </summary>
		private void rdoVatType_Empty_Click(object sender, RoutedEventArgs e) {
			SetCfgForm_VatType();

			if (m_dtTable_Select == null) {
				return;
			}

			if (m_dtTable_Select.Rows.Count == 0) {
				return;
			}

			if (MessageBox.Show(Properties.Resources.Str06079, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes) {
				Cursor = Cursors.Wait;

				ReCalcVat();

				Cursor = Cursors.Arrow;
			}
			else {
				SetVatTypeBefore();
			}
		}

		/// <summary>
		/// Same flow as the Empty handler, for VAT type 2 with its own prompt.
		/// </summary>
		private void rdoVatType_In_Click(object sender, RoutedEventArgs e) {
			SetCfgForm_VatType();

			if (m_dtTable_Select == null) {
				return;
			}

			if (m_dtTable_Select.Rows.Count == 0) {
				return;
			}

			if (MessageBox.Show(Properties.Resources.Str06080, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes) {
				Cursor = Cursors.Wait;

				ReCalcVat();

				Cursor = Cursors.Arrow;
			}
			else {
				SetVatTypeBefore();
			}
		}

		/// <summary>
		/// Same flow as the Empty handler, for VAT type 3 with its own prompt.
		/// </summary>
		private void rdoVatType_Out_Click(object sender, RoutedEventArgs e) {
			SetCfgForm_VatType();

			if (m_dtTable_Select == null) {
				return;
			}

			if (m_dtTable_Select.Rows.Count == 0) {
				return;
			}

			if (MessageBox.Show(Properties.Resources.Str06081, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes) {
				Cursor = Cursors.Wait;

				ReCalcVat();

				Cursor = Cursors.Arrow;
			}
			else {
				SetVatTypeBefore();
			}
		}

		/// <summary>
		/// Rebuilds sup_amt and vat for every row of m_dtTable_Select according to m_vattype, then
		/// recomputes tot_amt with CalcCell. For order type index 4 it also keeps running group
		/// totals in sum_tot_amt and comp_name_real. It ends by refreshing SelectSumView.
		/// </summary>
		private void ReCalcVat() {
			double iSup, iVat, iTot;
			int ivat_yn;

			int iTaxRoundType = 0;
			// Rounding option 0 truncates, 1 rounds and 2 rounds up; any other value leaves iSup
			// and iVat at 0. For a supply quotient of 10000.4 the three options give 10000, 10000
			// and 10001.
			iTaxRoundType = GVar.ConfigDB.OptTaxRoundType;

			double itotsum_amt = 0;
			List<string> lstmkey = new List<string>();

			var keyFieldName = "mkey_ccode";
			if (m_dtTable_Select == null) {
				return;
			}

			int iMax = m_dtTable_Select.Rows.Count;
			if (iMax == 0) {
				return;
			}

			for (int idx = 0; idx < iMax; idx++) {
				// The loop index is a grid row handle, converted to a list index so rows are
				// visited in grid display order.
				DataRow drow = m_dtTable_Select.Rows[dataGrid1_Select.GetListIndexByRowHandle(idx)];

				// Amounts are derived from tot_amt_back rather than the current tot_amt. The
				// result therefore depends only on the backup value, not on earlier recalculations
				// or edits.
				iTot = double.Parse(drow["tot_amt_back"].ToString());
				ivat_yn = int.Parse(drow["tax_yn"].ToString());

				iSup = 0;
				iVat = 0;

				if (iTaxRoundType == 0) {
					// The quotient is rounded to five decimals before the chosen rounding, so a
					// value like 10000.000001 becomes 10000 before Ceiling or Truncate is applied.
					iSup = Math.Truncate(Math.Round(iTot / GVar.ConfigDB.SUPPLY_C, 5));
					iVat = Math.Truncate(iTot * GVar.ConfigDB.VAT_C);
				}
				else if (iTaxRoundType == 1) {
					iSup = Math.Round(Math.Round(iTot / GVar.ConfigDB.SUPPLY_C, 5));
					iVat = Math.Round(iTot * GVar.ConfigDB.VAT_C);
				}
				else if (iTaxRoundType == 2) {
					iSup = Math.Ceiling(Math.Round(iTot / GVar.ConfigDB.SUPPLY_C, 5));
					iVat = Math.Ceiling(iTot * GVar.ConfigDB.VAT_C);
				}

				// Type 1 restores the stored sup_amt_back and vat_back. Types 2 and 3 change only
				// rows with tax_yn 1; other rows keep their current amounts.
				if (m_vattype == 1) {
					drow["sup_amt"] = double.Parse(drow["sup_amt_back"].ToString());
					drow["vat"] = double.Parse(drow["vat_back"].ToString());
				}
				else if (m_vattype == 2) {
					// Type 2 treats the total as VAT-inclusive: supply comes from the quotient and
					// VAT is the remainder, so supply plus VAT equals the total exactly.
					// Non-integer amounts pass through FnPrice.CalcAutoRoundType.
					if (ivat_yn == 1) {
						if (iSup != Math.Round(iSup)) {
							iSup = FnPrice.CalcAutoRoundType(iSup);
						}

						if (iTot != Math.Round(iTot)) {
							iTot = FnPrice.CalcAutoRoundType(iTot);
						}

						drow["sup_amt"] = iSup;
						drow["vat"] = iTot - iSup;
					}
				}
				else if (m_vattype == 3) {
					// Type 3 treats the total itself as the supply amount and adds VAT computed
					// from it. The tot_amt set by CalcCell is therefore the old total plus that
					// VAT.
					if (ivat_yn == 1) {
						if (iVat != Math.Round(iVat)) {
							iVat = FnPrice.CalcAutoRoundType(iVat);
						}

						if (iTot != Math.Round(iTot)) {
							iTot = FnPrice.CalcAutoRoundType(iTot);
						}

						drow["sup_amt"] = iTot;
						drow["vat"] = iVat;
					}
				}

				CalcCell(idx);

				// With order type index 4, consecutive rows that share mkey_ccode form a group.
				// lstmkey holds the mkeys of the open group and itotsum_amt holds their tot_amt
				// sum. Rows.Find needs a primary key on m_dtTable_Select, such as the mkey key
				// UnTempPrnTaxNO_Single sets, or it throws MissingPrimaryKeyException.
				if (cmbOrderType.SelectedIndex == 4) {
					if (idx == 0) {
						lstmkey.Add(drow["mkey"].ToString());
						itotsum_amt = System.Convert.ToDouble(drow["tot_amt"].ToString());
					}
					else if (lstmkey.Count > 0) {
						DataRow drow2 = m_dtTable_Select.Rows.Find(lstmkey[lstmkey.Count - 1]);
						// drow2 is the newest row of the open group. A row with the same
						// mkey_ccode extends the group unless it is the last row, which always
						// goes to the flush branch.
						if (drow2[keyFieldName].ToString() == drow[keyFieldName].ToString() && idx != iMax - 1) {
							lstmkey.Add(drow["mkey"].ToString());
							itotsum_amt += System.Convert.ToDouble(drow["tot_amt"].ToString());
						}
						else {
							// The group is flushed when its new total differs from drow2's stored
							// sum_tot_amt, or on the last row. Every listed row gets the sum, and
							// its comp_name_real becomes drow2's text up to its last ':' followed
							// by the formatted sum. For example, "ABC : 1,000" with 22000 becomes
							// "ABC : 22,000"; with no ':' only " 22,000" remains.
							if (itotsum_amt + System.Convert.ToDouble(drow["tot_amt"].ToString()) != System.Convert.ToDouble(drow2["sum_tot_amt"].ToString()) ||
								idx == iMax - 1) {
								for (int ii = 0; ii < lstmkey.Count; ii++) {
									DataRow drow3 = m_dtTable_Select.Rows.Find(lstmkey[ii]);
									drow3["sum_tot_amt"] = itotsum_amt;
									drow3["comp_name_real"] = drow2["comp_name_real"].ToString().Substring(0, drow2["comp_name_real"].ToString().LastIndexOf(":") + 1) + " " + String.Format("{0:#,0}", itotsum_amt);
								}

								// On the last row of the same group, the row's total joins the
								// sum. A different mkey_ccode starts a fresh group holding only
								// this row.
								if (drow2["mkey_ccode"].ToString() == drow["mkey_ccode"].ToString()) {
									itotsum_amt += System.Convert.ToDouble(drow["tot_amt"].ToString());
								}
								else {
									lstmkey.Clear();
									itotsum_amt = System.Convert.ToDouble(drow["tot_amt"].ToString());
								}

								lstmkey.Add(drow["mkey"].ToString());
							}
						}
					}
				}
			}

			// The final flush writes the remaining group's sum into its rows, here using each
			// row's own comp_name_real prefix.
			if (lstmkey.Count > 0) {
				for (int ii = 0; ii < lstmkey.Count; ii++) {
					DataRow drow3 = m_dtTable_Select.Rows.Find(lstmkey[ii]);
					drow3["sum_tot_amt"] = itotsum_amt;
					drow3["comp_name_real"] = drow3["comp_name_real"].ToString().Substring(0, drow3["comp_name_real"].ToString().LastIndexOf(":") + 1) + " " + String.Format("{0:#,0}", itotsum_amt);
				}
			}


			SelectSumView();
		}
		#endregion

		#region 전표선택 : 기본필드 수정
		/// <summary>
		/// Acts only when the column change came from Enter, detected either from the live keyboard
		/// state or from the grid's IsEnterKeyPressed flag. Enter landing on a non-editable column
		/// moves on to the next cell.
		/// </summary>
		private void dataGrid1_Select_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e) {
			if (!IsInitialized) {
				return;
			}

			bool ispress = System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.Return);
			if (ispress == false && !dataGrid1_Select.IsEnterKeyPressed) {
				return;
			}

			if (IsTabStopColumn(e.NewColumn.FieldName) == false) {
				dataview_select.MoveNextCell();
			}

		}

		/// <summary>
		/// A column is a tab stop unless it is absent from the grid or its AllowEditing is
		/// explicitly DefaultBoolean.False; Default and True both count.
		/// </summary>
		private bool IsTabStopColumn(string _fieldName) {
			bool retValue = true;

			if (dataGrid1_Select.Columns[_fieldName] == null) {
				return false;
			}

			if ((DefaultBoolean)dataGrid1_Select.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty) == DefaultBoolean.False) {
				retValue = false;
			}

			return retValue;
		}

		/// <summary>
		/// Text fields are committed at once with AcceptChanges, while the three amount fields go
		/// through CellValueChanged_Value. Any other field returns true with nothing committed.
		/// </summary>
		private bool CellValueChange(DataRow _dtRow, string _fieldName, int _listindex) {
			switch (_fieldName) {
				case "remarks":
					_dtRow.AcceptChanges();
					break;
				case "remarks_det":
					_dtRow.AcceptChanges();
					break;
				case "pname":
					_dtRow.AcceptChanges();
					break;
				case "pnorm":
					_dtRow.AcceptChanges();
					break;
				case "unit":
					_dtRow.AcceptChanges();
					break;
				case "tot_amt":
					return CellValueChanged_Value(_dtRow, _fieldName);
				case "sup_amt":
					return CellValueChanged_Value(_dtRow, _fieldName);
				case "vat":
					return CellValueChanged_Value(_dtRow, _fieldName);
			}

			return true;
		}
		#endregion
		#region 전표선택 : 금액 수정
		/// <summary>
		/// Rebalances the row after an amount edit so that tot_amt = sup_amt + vat, then commits
		/// it. tax_yn 0 and 2 are treated as tax-free and 1 as taxable; any other code keeps the
		/// taxable default.
		/// </summary>
		private bool CellValueChanged_Value(DataRow _dtRow, string _fieldName) {
			double iSup = (double)_dtRow["sup_amt"];
			double iVat = (double)_dtRow["vat"];
			int ivat_yn = 1;

			double iTot = (double)_dtRow["tot_amt"],
				iValue = (double)_dtRow[_fieldName];

			if (int.Parse(_dtRow["tax_yn"].ToString()) == 0) {
				ivat_yn = 0;
			}
			else if (int.Parse(_dtRow["tax_yn"].ToString()) == 1) {
				ivat_yn = 1;
			}
			else if (int.Parse(_dtRow["tax_yn"].ToString()) == 2) {
				ivat_yn = 0;
			}

			// A taxable row may not take a zero or negative sup_amt or vat. False is returned
			// before anything is written, so the caller's RejectChanges reverts the edit; tot_amt
			// is exempt from this check.
			if (iValue <= 0 && ivat_yn == 1 && !_fieldName.Equals("tot_amt")) {
				MsgBox.ShowExclamation(Properties.Resources.Str12018, "");
				return false;
			}

			// On a tax-free row, editing tot_amt copies it to sup_amt, and editing sup_amt or vat
			// copies sup_amt to tot_amt. VAT is always 0, so an edited vat is discarded; tot_amt
			// 5000 gives sup 5000 and vat 0.
			if (ivat_yn == 0) {
				if (_fieldName.Equals("tot_amt")) {
					iSup = iTot;
					iVat = 0;
				}
				else {
					iTot = iSup;
					iVat = 0;
				}
			}
			else {
				// On a taxable row, a new total is split with FnPrice.CalcVatIncluding and supply
				// takes the remainder. Editing sup_amt or vat keeps both and recomputes the total,
				// so 10000 + 1000 gives 11000.
				if (_fieldName.Equals("tot_amt")) {
					iVat = FnPrice.CalcVatIncluding(iTot);
					iSup = iTot - iVat;
				}
				else {
					iTot = iSup + iVat;
				}
			}

			_dtRow["sup_amt"] = iSup;
			_dtRow["vat"] = iVat;
			_dtRow["tot_amt"] = iTot;

			// AcceptChanges makes these values the row's original version, so a later
			// RejectChanges no longer undoes them.
			_dtRow.AcceptChanges();
			return true;
		}
		#endregion

		/// <summary>
		/// Maps the grid row handle to the table row and lets CellValueChange validate or rebalance
		/// it. When validation fails, the row's uncommitted edits are reverted. The sums and grid
		/// summaries are refreshed either way.
		/// </summary>
		private void dataview_select_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e) {
			if (e.OldValue == e.Value) {
				return;
			}

			int iRowIndex = dataGrid1_Select.GetListIndexByRowHandle(e.RowHandle);
			DataRow drow = m_dtTable_Select.Rows[iRowIndex];

			if (CellValueChange(drow, e.Column.FieldName, iRowIndex) == false) {
				drow.RejectChanges();
			}

			SelectSumView();

			dataGrid1_Select.UpdateGroupSummary();
			dataGrid1_Select.UpdateTotalSummary();
		}

		private void dataview_select_ShowingEditor(object sender, ShowingEditorEventArgs e) {
			var drowv = (DataRowView)e.Row;
		}

		#region // CalcCell
		/// <summary>
		/// Sets tot_amt to sup_amt + vat for the row at grid handle _Row, parsing both through
		/// their string form.
		/// </summary>
		private void CalcCell(int _Row) {
			DataRow drow = m_dtTable_Select.Rows[dataGrid1_Select.GetListIndexByRowHandle(_Row)];
			double iSup = double.Parse(drow["sup_amt"].ToString());
			double iVat = double.Parse(drow["vat"].ToString());

			drow["tot_amt"] = iSup + iVat;
		}
		#endregion

		#region 선택된 원본영수증 보기
		/// <summary>
		/// Opens the source sale slip of the focused row on a left double-click. It ignores the
		/// rdoGrid_Sum, rdoGrid_Product and rdoGrid_DealnumSum modes, a missing focused row, and an
		/// empty midx.
		/// </summary>
		private void dataview_select_RowDoubleClick(object sender, RowDoubleClickEventArgs e) {
			if (e.ChangedButton != MouseButton.Left) {
				return;
			}

			if (rdoGrid_Sum.IsChecked == true
				|| rdoGrid_Product.IsChecked == true
				|| rdoGrid_DealnumSum.IsChecked == true) {
				return;
			}

			if (dataGrid1_Select.View.FocusedRowHandle < 0) {
				return;
			}

			DataRowView drowv = dataGrid1_Select.GetRow(dataGrid1_Select.View.FocusedRowHandle) as DataRowView;

			if (drowv["midx"].ToString() == "" || drowv["midx"].ToString() == null) {
				return;
			}

			// The PC config value selects the form: "0" uses SaleSaveUC and anything else uses
			// SaleSaveUC2. An open panel is reused and refreshed with the midx; otherwise a new
			// panel is created and shown.
			if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0") {
				SaleSaveUC formUC = null;

				formUC = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleSaveUC_SALE") as SaleSaveUC;
				if (formUC == null) {
					formUC = new SaleSaveUC(BizMode.SALE, int.Parse(drowv["midx"].ToString()));
					((MainWindow)Application.Current.MainWindow).MdiChildShow(formUC);
				}
				else {
					formUC.RefreshDataTable(int.Parse(drowv["midx"].ToString()));
				}
			}
			else {
				SaleSaveUC2 formUC2 = null;

				formUC2 = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleSaveUC2_SALE") as SaleSaveUC2;
				if (formUC2 == null) {
					formUC2 = new SaleSaveUC2(BizMode.SALE, int.Parse(drowv["midx"].ToString()));
					((MainWindow)Application.Current.MainWindow).MdiChildShow(formUC2);
				}
				else {
					formUC2.RefreshDataTable(int.Parse(drowv["midx"].ToString()));
				}
			}
		}
		#endregion

		#region 전자세금계산서 발행취소
		/// <summary>
		/// Requires delete authority, a loaded m_dtTable and at least one selected row before
		/// running the cancel flow under a wait cursor. For the two listed database users, the
		/// error table of m_ModAmaranth10 is shown afterwards.
		/// </summary>
		private void btnDel_Click(object sender, RoutedEventArgs e) {
			if (GVar.Auth.CheckAuth(
					this.GetType().Name, AuthorityType.DEL,
					false,
					true,
					true) == false) {
				return;
			}
			if (m_dtTable == null) {
				return;
			}

			if (dataGrid1.SelectedItems.Count == 0) {
				MessageBox.Show(Properties.Resources.Str05667);
				return;
			}

			Cursor = Cursors.Wait;

			UnPrnTaxNO();

			if (GVar.Db.DbUser == "dbuser01" || GVar.Db.DbUser == "dbuser02") {
				m_ModAmaranth10.ShowErrDataTable(this.Owner);
			}
			Cursor = Cursors.Arrow;
		}


		/// <summary>
		/// Returns true when any selected invoice already has an e-tax service number, which blocks
		/// cancellation. With chkTaxCancelDBCheck on, the database is asked instead of the grid.
		/// </summary>
		private bool ChkTaxYn() {
			bool iRetVal = false;

			// 정상적으로 발금 된 것인지 체크
			if (bool.Parse(m_cfgForm.GetValue("chkTaxCancelDBCheck", "False"))) {
				return ChkTaxYn_DB();
			}
			else {
				foreach (DataRowView item in dataGrid1.SelectedItems) {
					if (item.Row["etax_srvc_no"].ToString() != string.Empty)
						return true;
				}
			}

			return iRetVal;
		}
		/// <summary>
		/// Joins the selected prnsn values into a list such as "12,15" and counts sale_tax_m rows
		/// among them with a non-empty etax_srvc_no. An empty selection returns false, and
		/// int.Parse throws on a non-numeric prnsn.
		/// </summary>
		private bool ChkTaxYn_DB() {
			string sPrnNo = string.Empty;

			foreach (DataRowView item in dataGrid1.SelectedItems) {
				if (sPrnNo != string.Empty)
					sPrnNo += ",";

				sPrnNo += int.Parse(item.Row["prnsn"].ToString());
			}

			if (sPrnNo == string.Empty)
				return false;

			string sSql = string.Format("SELECT COUNT(*) FROM sale_tax_m WHERE midx IN ({0}) AND etax_srvc_no <> ''", sPrnNo);
			return Convert.ToInt32(GVar.Db.ExecuteScalar(sSql)) > 0;
		}

		private void UnPrnTaxNO() {
			UnPrnTaxNO_Mutil();
		}

		/// <summary>
		/// Confirms with the user, then refuses when ChkTaxYn finds e-tax numbers. It deletes each
		/// distinct selected prnsn through DeleteTax under a progress dialog, removes the matching
		/// rows from m_dtTable and reports the outcome.
		/// </summary>
		private void UnPrnTaxNO_Single() {
			bool isSucc;
			int seq;
			string sMidx, sPrnno;
			int iMax = m_dtTable.Rows.Count;
			if (iMax == 0) {
				return;
			}

			if (rdoBill_Random.IsChecked == true) {
				if (MessageBox.Show(Properties.Resources.Str06260, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes) {
					return;
				}
			}

			if (ChkTaxYn()) {
				MessageBox.Show(Properties.Resources.Str06082 + "\n\n" + Properties.Resources.Str06084, Properties.Resources.Str01055);
				return;
			}

			if (MessageBox.Show(Properties.Resources.Str05665, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes) {
				return;
			}

			Cursor = Cursors.Wait;

			isSucc = false;
			sMidx = string.Empty;
			sPrnno = string.Empty;
			seq = 0;

			foreach (DataRowView oitem in dataGrid1.SelectedItems) {
				seq++;

				if (seq == dataGrid1.SelectedItems.Count) {
					sPrnno += string.Format("{0}", oitem.Row["prnsn"].ToString());
				}
				else {
					sPrnno += string.Format("{0},", oitem.Row["prnsn"].ToString());
				}
			}

			if (sPrnno != string.Empty) {
				// Several rows can share one invoice, so ids are made distinct; "3,3,4" yields 3
				// and 4.
				string[] lst_str_sPrnno = sPrnno.Split(',').Distinct().ToArray();

				// 진행 창 생성
				ProgressDialog dlg = new ProgressDialog();
				dlg.Show(Owner, Properties.Resources.Str06261, lst_str_sPrnno.Length);

				for (int i = 0; i < lst_str_sPrnno.Length; i++) {
					dlg.Increase();

					// The first failed invoice stops the loop and leaves isSucc false. Rows
					// already collected for invoices deleted before it are still removed below.
					if (DeleteTax(int.Parse(lst_str_sPrnno[i].ToString())) == false) {
						isSucc = false;
						break;
					}
					else {
						isSucc = true;
						// Each row whose prnsn matches the deleted invoice appends ",mkey" to
						// sMidx; the leading comma is stripped later by Substring(1).
						for (int j = 0; j < iMax; j++) {
							DataRow drow = m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(j)];
							if (drow["prnsn"].ToString() == lst_str_sPrnno[i].ToString()) {
								sMidx += string.Format(",{0}", drow["mkey"].ToString());
							}
						}
					}
				}

				// 진행 창 종료
				dlg.Close();
			}

			if (sMidx != string.Empty) {
				string[] lst_str_sMidx = sMidx.Substring(1).Split(',');
				for (int i = 0; i < lst_str_sMidx.Length; i++) {
					GVar.Db.DataRowDelete(m_dtTable, lst_str_sMidx[i]);
				}
			}

			// Only a fully successful run reloads the sale data.
			if (isSucc) {
				SaleDataRefresh();

				FloatMsg.Show(Properties.Resources.Str06086, this, false, 1000);
			}
			else {
				FloatMsg.Show(Properties.Resources.Str06085, this, false, 1000);
			}

			Cursor = Cursors.Arrow;
		}

		private void UnTempPrnTaxNO() {
			UnTempPrnTaxNO_Mutil();
		}

		/// <summary>
		/// Deletes each distinct non-empty id in m_sPrnno. On success, the selection grid is
		/// rebuilt from a copy of m_dtTable_Select_Back with a primary key on mkey; without a
		/// backup, the query button is clicked to reload. If there are no ids, isSucc stays false
		/// and the failure message appears.
		/// </summary>
		private void UnTempPrnTaxNO_Single() {
			bool isSucc = false;
			Cursor = Cursors.Wait;

			if (m_sPrnno != string.Empty) {
				string[] lst_str_m_sPrnno = m_sPrnno.Split(',').Distinct().ToArray();

				for (int i = 0; i < lst_str_m_sPrnno.Length; i++) {
					if (lst_str_m_sPrnno[i].ToString() != "") {
						if (DeleteTax(int.Parse(lst_str_m_sPrnno[i].ToString())) == false) {
							isSucc = false;
							break;
						}
						else {
							isSucc = true;
						}
					}
				}
			}

			if (isSucc) {
				if (m_dtTable_Select_Back != null) {
					if (m_dtTable_Select != null) {
						m_dtTable_Select = null;
					}

					dataGrid1_Select.ItemsSource = null;
					dataGrid1_Select.SelectedItems.Clear();
					m_dtTable_Select = m_dtTable_Select_Back.Copy();

					// The key is set before rebinding so Rows.Find in ReCalcVat works on the new
					// table.
					GVar.Db.CreateTablePrimaryKey(m_dtTable_Select, "mkey");

					dataGrid1_Select.ItemsSource = m_dtTable_Select;
					m_dtTable_Select_Back = null;
				}
				else {
					btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
				}
			}
			else {
				FloatMsg.Show(Properties.Resources.Str06085, this, false, 1000);
			}

			Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// Deletes one tax invoice by midx and undoes its links: detail and master rows are
		/// removed, sale_d lines pointing at it are cleared, and a linked account book entry is
		/// deleted. Returns false when either delete affects no row or the sale_d update returns a
		/// negative count.
		/// </summary>
		private bool DeleteTax(int _iMidx) {
			string sSql = string.Empty;
			string sAccbMidx = string.Empty;

			bool isSucc;
			//미발금
			DataTable dtSale_m = null;
			// Linked sale_m ids are read first, because clearing sale_d.taxno below removes the
			// join this query depends on.
			sSql = "";
			sSql += "SELECT a.midx FROM sale_m AS a INNER JOIN sale_d AS b ON a.midx = b.midx";
			sSql += " WHERE";
			sSql += " b.taxno = " + _iMidx.ToString();
			sSql += " GROUP BY a.midx";
			dtSale_m = GVar.Db.GetDataTable(sSql);

			isSucc = false;

			// accountbook_code is read before sale_tax_m is deleted, since the row is gone
			// afterwards.
			sSql = "select accountbook_code from sale_tax_m where midx = " + _iMidx.ToString();
			sAccbMidx = GVar.Db.ExecuteScalar(sSql);

			//세금계산서 상세 삭제
			sSql = string.Empty;
			sSql = "delete from sale_tax_d ";
			sSql += " where midx = " + _iMidx.ToString();
			if (GVar.Db.ExecuteNonQuery(sSql) <= 0) {
				return false;
			}

			isSucc = true;

			//세금계산서 삭제
			sSql = string.Empty;
			sSql = "delete from sale_tax_m ";
			sSql += " where midx = " + _iMidx.ToString();
			if (GVar.Db.ExecuteNonQuery(sSql) <= 0) {
				return false;
			}

			isSucc = true;

			if (dtSale_m != null && dtSale_m.Rows.Count > 0) {
				//매출 상세 :: 세금계산서 midx값 제거
				sSql = string.Empty;
				sSql = "update sale_d set taxno = null ";
				sSql += ", data_updated = data_updated";
				sSql += " where taxno = " + _iMidx.ToString();
				// Zero affected rows is accepted here, unlike the deletes above. The statement
				// assigns data_updated to itself, setting that column explicitly to its current
				// value.
				if (GVar.Db.ExecuteNonQuery(sSql) < 0) {
					return false;
				}

				isSucc = true;

				//전표업데이트...
				SendDataChangedMsg();
			}
			else {
				isSucc = true;
			}

			// For the two listed database users, the entry's dealdate and transseq are read before
			// DeleteAccountbook removes it, because TransDEL needs them afterwards. A failed
			// account book delete only shows a message and does not change the result.
			if (sAccbMidx != string.Empty) {
				string sDealDate = string.Empty;
				string sTransSeq = string.Empty;

				// 아마란스10 사용하는 경우 전표정보 검색
				if (GVar.Db.DbUser == "dbuser01" ||
						GVar.Db.DbUser == "dbuser02") {

					sSql = string.Empty;
					sSql =
						"SELECT * FROM accountbook_m WHERE midx=" + sAccbMidx;

					DataRow dtAirow = GVar.Db.GetDataRow(sSql);

					if (dtAirow != null) {
						sDealDate = ((DateTime)dtAirow["dealdate"]).ToString("yyyyMMdd");
						sTransSeq = dtAirow["transseq"].ToString();
					}
				}

				if (DeleteAccountbook(int.Parse(sAccbMidx)) == false) {
					MessageBox.Show(Properties.Resources.Str05659);
				}

				UpdateAcntStat_BaseNoTax(dtSale_m);

				// 아마란스10인 경우 전송처리
				if (GVar.Db.DbUser == "dbuser01" ||
						GVar.Db.DbUser == "dbuser02") {

					// 전표 삭제 처리
					m_ModAmaranth10.TransDEL(sAccbMidx, sDealDate, sTransSeq);
				}
			}

			return isSucc;
		}

		/// <summary>
		/// For each sale_m midx, when none of its sale_d lines still has a taxno, acnt_stat is
		/// reset from 1 to 0; other acnt_stat values stay as they are.
		/// </summary>
		private void UpdateAcntStat_BaseNoTax(DataTable _dtTable) {
			string sSql = string.Empty;
			if (_dtTable == null) {
				return;
			}

			if (_dtTable.Rows.Count == 0) {
				return;
			}

			for (int i = 0; i < _dtTable.Rows.Count; i++) {
				sSql = string.Empty;
				sSql = "SELECT COUNT(*) AS cnt";
				sSql += " FROM sale_d AS a";
				sSql += " WHERE";
				sSql += " a.midx = " + _dtTable.Rows[i]["midx"]?.ToString();
				sSql += " AND a.taxno IS NOT NULL";

				if (System.Convert.ToDouble(GVar.Db.ExecuteScalar(sSql)) == 0) {
					sSql = string.Empty;
					sSql = "UPDATE sale_m SET";
					sSql += " acnt_stat = 0";
					sSql += " WHERE";
					sSql += " midx = " + _dtTable.Rows[i]["midx"]?.ToString();
					sSql += " and acnt_stat = 1";

					GVar.Db.ExecuteNonQuery(sSql);
				}
			}
		}

		/// <summary>
		/// Flags the open SaleManageUC or SaleSaveUC2 panel for refresh, choosing the type by the
		/// same PC config value as the double-click handler. NeedRefreshState is set to 2 only when
		/// it is 0, so a pending non-zero state is kept; with no open panel nothing happens.
		/// </summary>
		private void SendDataChangedMsg() {
			if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0") {
				string key = @"SaleManageUC_" + BizMode.SALE.ToString();
				var formUC = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(key, false) as SaleManageUC;
				if (formUC == null) {
					return;
				}

				if (formUC.NeedRefreshState == 0) {
					formUC.NeedRefreshState = 2;
				}
			}
			else {
				string key = @"SaleSaveUC2_" + BizMode.SALE.ToString();
				var formUC = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(key, false) as SaleSaveUC2;
				if (formUC == null) {
					return;
				}

				if (formUC.NeedRefreshState == 0) {
					formUC.NeedRefreshState = 2;
				}
			}
		}
		#endregion

		#region 인쇄
		/// <summary>
		/// Lays out one preview page per distinct invoice id, using m_sPrnno_Succ when it is
		/// non-empty and m_sPrnno otherwise. The first character is dropped by Substring(1), so
		/// ",5,7,5" gives two pages, for 5 and 7.
		/// </summary>
		private void Print(PrintPreviewWindow _wnd) {
			string[] lst_str_m_sPrnno_Succ;
			if (m_sPrnno_Succ == "") {
				lst_str_m_sPrnno_Succ = m_sPrnno.Substring(1).Split(',').Distinct().ToArray();
			}
			else {
				lst_str_m_sPrnno_Succ = m_sPrnno_Succ.Substring(1).Split(',').Distinct().ToArray();
			}
			_wnd.m_PageCount = lst_str_m_sPrnno_Succ.Length;

			_wnd.InitializeDocument();
			// Paper style 1 turns on back printing; every other style turns it off.
			if (m_iPaperStyle == 1) {
				_wnd.m_bPrintBack = true;
			}
			else {
				_wnd.m_bPrintBack = false;
			}

			// Each page clears the canvas, moves the document to that page and reads CurrentPage.
			// Print_SQL then receives the invoice id; the drawing calls after it take no id, so it
			// runs first, and DrawPage renders the finished canvas.
			for (int pageNo = 0; pageNo < _wnd.m_PageCount; pageNo++) {
				_wnd.pageCanvas.Children.Clear();
				_wnd.Document.CurrentPageIndex = pageNo;
				_ = _wnd.Document.CurrentPage;

				Print_SQL(int.Parse(lst_str_m_sPrnno_Succ[pageNo]), "");
				Print_Background(_wnd);
				Print_Header_Data(_wnd);
				Print_Product_Data(_wnd);
				_wnd.DrawPage();
			}
		}
		#endregion
	}
}

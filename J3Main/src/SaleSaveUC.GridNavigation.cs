/*
 * Runs the keyboard and editing flow of the sale-entry grid. When the current column changes after
 * Enter, the code either skips the cell, opens an expiry or lot popup, or hands focus back to an
 * open quick product search window. IsTabStopColumn decides which columns Enter may land on, from
 * the tab-stop list and the focused row's state, and ShowingEditor cancels editing of cells the
 * row cannot take. Double-clicking the sync-status column runs two queries and opens a
 * receiving-details dialog. The product finder box either adds the found product on the last row
 * or adds its quantity to an existing row. Flags such as mIsEnter, m_bMoveLastRow and m_iFocusProd
 * are shared between these handlers and the rest of the class.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System.Windows.Threading;
using J3Main.Properties;
using AxLGUBASEOPENAPILib;

namespace J3Main
{
	/// <summary>
	/// SaleSaveUC.xaml에 대한 상호 작용 논리
	/// </summary>
	/// 
	[DesignTimeVisible(false)]
	public partial class SaleSaveUC : MdiChildCommon
	{
		/// <summary>
		/// Steps through the Enter-key flow in a fixed order: an early exit when the move was not
		/// Enter-driven, revealing pname when no column was current, jumping to the last row, and
		/// then the tab-stop decision. MoveNextCell changes the current column, so a skipped cell
		/// makes this handler run again for the next column, and skipping goes on until a column
		/// accepts the stop.
		/// </summary>
		private void dataGrid1_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
		{
			// The event can fire while the XAML is still loading and the grid columns are not
			// fully set up, so nothing is done until then.
			if (!IsInitialized)
			{
				return;
			}

			// Shown only when focus reached the read-only % price column without an Enter skip,
			// because the skip path sets mIsEnter to true just before it calls MoveNextCell.
			if (dataGrid1.CurrentColumn == col_PercentPrice && col_PercentPrice.ReadOnly && mIsEnter == false)
			{
				MsgBox.ShowInformation("% 단가 적용 기준에 체크가 되어야 활성화됩니다.");
			}
			// 상품검색창에 품명,규격 등으로 검색후 넘어올 경우
			if (m_bFirstGridFocus == false &&
				Keyboard.IsKeyDown(Key.Return) == false &&
				dataGrid1.IsEnterKeyPressed == false)
			{
				// Column changes made with the mouse or arrow keys end here. Only the first grid
				// focus or an Enter-driven move continues into the automatic skipping below.
				return;
			}

			// 처음 생성된 Row에 그리드 포커스시 그리드 품목코드까지 보이기
			if (e.NewColumn == null)
			{
				// A null new column means no column was current yet. pname is made visible and
				// current, and that assignment raises this event again with a real column.
				if (!col_pname.Visible)
				{
					col_pname.Visible = true;
					dataGrid1.CurrentColumn = col_pname;
					return;
				}
			}

			// Entry
			if (m_bMoveLastRow)
			{
				// The flag is cleared before the column is set, because setting CurrentColumn
				// raises this event again and this branch must not repeat.
				m_bMoveLastRow = false;
				tableView1.MoveLastRow();
				// Uses IsTabStopColumn as the predicate, so the new row starts at the first column
				// Enter is allowed to stop on.
				dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));

				// OPTIONAL : 전체 선택 해제 후에 현재 행 선택
				dataGrid1.UnselectAll();
				// Clears every earlier selection so that only the focused row stays selected.
				dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);

				// The editor opens on a one-shot 100 ms timer, so the grid can finish moving focus
				// first. The handler stops the timer on its first tick, and it can be subscribed
				// after Start because ticks are raised later on the dispatcher.
				var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
				timer.Start();
				timer.Tick += (sender2, args) =>
				{
					timer.Stop();
					// Skips ShowEditor if an editor is already open on the cell.
					if (tableView1.ActiveEditor == null)
					{
						tableView1.ShowEditor(true);
					}
				};

				return;
			}
			if (e.NewColumn == null)
				return;
			// A listed column may still be skipped. For the expiry and lot columns, a product that
			// does not use the feature gets MoveNextCell, and a product that does gets its popup.
			// mIsEnter is cleared first so that a later direct landing on the % price column can
			// show its message.
			if (IsTabStopColumn(e.NewColumn.FieldName))
			{
				mIsEnter = false;

				// Runs only when the row already has a product name. The product's expriation_yn
				// flag is read from product_m; a value of 1 queues the expiry popup with
				// BeginInvoke so it opens after this column change ends, and any other value skips
				// the cell.
				if (GVar.ConfigDB.AddonExpriation && e.NewColumn.FieldName == "expriation_date_sale")
				{
					if (IsTabStopColumn(e.NewColumn.FieldName) == true)
					{
						if (dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "pname").ToString() != "")
						{
							string query = string.Empty;

							query = " SELECT a.expriation_yn ";
							query += " FROM product_m AS a ";
							query += " WHERE code=" + GMod.ConvertToInt(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "pcode")).ToString();

							System.Data.DataRow dr = GVar.Db.GetDataRow(query);

							if (dr != null && GMod.ConvertToInt(dr["expriation_yn"].ToString()) == 1)
							{
								Dispatcher.BeginInvoke(new Action(ExpriationButtonClick));
							}
							else
							{
								mIsEnter = true;
								tableView1.MoveNextCell();
							}
						}
					}
				}
				// Same pattern for lot codes: mj_lot_yn = 1 queues LotCodeButtonClick, and
				// otherwise the lot cell is skipped.
				if (GVar.ConfigDB.AddonLotManage && e.NewColumn.FieldName == "lot_code_sale")
				{
					if (IsTabStopColumn(e.NewColumn.FieldName) == true)
					{
						if (dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "pname").ToString() != "")
						{
							string query = string.Empty;

							query = " SELECT a.mj_lot_yn ";
							query += " FROM product_m AS a ";
							query += " WHERE code=" + GMod.ConvertToInt(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "pcode")).ToString();

							System.Data.DataRow dr = GVar.Db.GetDataRow(query);

							if (dr != null && GMod.ConvertToInt(dr["mj_lot_yn"].ToString()) == 1)
							{
								Dispatcher.BeginInvoke(new Action(LotCodeButtonClick));
							}
							else
							{
								mIsEnter = true;
								tableView1.MoveNextCell();
							}
						}
					}
				}
			}
			else
			{
				// Columns that are not tab stops are always passed over, with mIsEnter set so that
				// the % price message stays silent.
				mIsEnter = true;
				tableView1.MoveNextCell();
			}

			// 상품검색창 키보드에서 줄바꿈
			if (m_iFocusProd > 0)
			{
				// A value of 1 means the quick product search window and 2 means the informal one.
				// The first open window of that exact type is found, and the value of 2차검색종류
				// chooses its field: 0 name, 1 spec, 2 remarks, 3 load place, 4 the qty grid
				// column (only in multi-quantity view), 5 name search. Other values leave focus on
				// the grid.
				if (m_iFocusProd == 1)
				{
					foreach (Window win in System.Windows.Application.Current.Windows)
					{
						if (win.GetType() == typeof(ProductFindWindow_Quick))
						{
							((ProductFindWindow_Quick)win).dataGrid1.Focus();
							// The default passed in is "False", so Boolean.Parse gets a value even
							// when the setting is missing.
							if (Boolean.Parse(((ProductFindWindow_Quick)win).m_cfgForm.GetValue("2차검색여부", false.ToString())))
							{
								if (GMod.ConvertToInt(((ProductFindWindow_Quick)win).m_cfgForm.GetValue("2차검색종류", "0")) == 0)
									((ProductFindWindow_Quick)win).txtPname.Focus();
								if (GMod.ConvertToInt(((ProductFindWindow_Quick)win).m_cfgForm.GetValue("2차검색종류", "0")) == 1)
									((ProductFindWindow_Quick)win).txtPnorm.Focus();
								if (GMod.ConvertToInt(((ProductFindWindow_Quick)win).m_cfgForm.GetValue("2차검색종류", "0")) == 2)
									((ProductFindWindow_Quick)win).txtRemarks.Focus();
								if (GMod.ConvertToInt(((ProductFindWindow_Quick)win).m_cfgForm.GetValue("2차검색종류", "0")) == 3)
									((ProductFindWindow_Quick)win).txtLoadplace.Focus();
								if (GMod.ConvertToInt(((ProductFindWindow_Quick)win).m_cfgForm.GetValue("2차검색종류", "0")) == 4)
								{
									if (((ProductFindWindow_Quick)win).m_parms.IsMultiQtyView)
									{
										((ProductFindWindow_Quick)win).dataGrid1.View.Focus();
										((ProductFindWindow_Quick)win).dataGrid1.CurrentColumn = ((ProductFindWindow_Quick)win).dataGrid1.Columns["qty"];
										((ProductFindWindow_Quick)win).dataGrid1.View.Focusable = true;
									}
								}
								if (GMod.ConvertToInt(((ProductFindWindow_Quick)win).m_cfgForm.GetValue("2차검색종류", "0")) == 5)
									((ProductFindWindow_Quick)win).txtNameSearch.Focus();
							}
							// Only the first matching window is handled.
							break;
						}
					}
				}
				else if (m_iFocusProd == 2)
				{
					// Unlike the branch above, the grid gets focus only when second search is off,
					// value 4 focuses the grid view without picking the qty column, and there is
					// no case 5.
					foreach (Window win in System.Windows.Application.Current.Windows)
					{
						if (win.GetType() == typeof(ProductInformalFindWindow_Quick))
						{
							if (Boolean.Parse(((ProductInformalFindWindow_Quick)win).m_cfgForm.GetValue("2차검색여부", false.ToString())))
							{
								if (GMod.ConvertToInt(((ProductInformalFindWindow_Quick)win).m_cfgForm.GetValue("2차검색종류", "0")) == 0)
									((ProductInformalFindWindow_Quick)win).txtPname.Focus();
								if (GMod.ConvertToInt(((ProductInformalFindWindow_Quick)win).m_cfgForm.GetValue("2차검색종류", "0")) == 1)
									((ProductInformalFindWindow_Quick)win).txtPnorm.Focus();
								if (GMod.ConvertToInt(((ProductInformalFindWindow_Quick)win).m_cfgForm.GetValue("2차검색종류", "0")) == 2)
									((ProductInformalFindWindow_Quick)win).txtRemarks.Focus();
								if (GMod.ConvertToInt(((ProductInformalFindWindow_Quick)win).m_cfgForm.GetValue("2차검색종류", "0")) == 3)
									((ProductInformalFindWindow_Quick)win).txtLoadplace.Focus();
								if (GMod.ConvertToInt(((ProductInformalFindWindow_Quick)win).m_cfgForm.GetValue("2차검색종류", "0")) == 4)
								{
									if (((ProductInformalFindWindow_Quick)win).m_parms.IsMultiQtyView)
									{
										((ProductInformalFindWindow_Quick)win).dataGrid1.View.Focus();
										((ProductInformalFindWindow_Quick)win).dataGrid1.View.Focusable = true;
									}
								}
							}
							else
							{
								((ProductInformalFindWindow_Quick)win).dataGrid1.Focus();
							}
							break;
						}
					}
				}
				// Reset so that later column changes do not pull focus back to the search window.
				m_iFocusProd = 0;
			}

			// Opens the editor on the column where focus ended, unless m_bQuickProdYn is set.
			if (m_bQuickProdYn == false)
				tableView1.ShowEditor(true);
		}

		/// <summary>
		/// With no tab-stop list, every column is a stop. Otherwise the column must be listed, and
		/// the checks that depend on the row apply only when the old product-search setting or
		/// m_bTabCheck is on. For example, a listed box_qty with packqty 0 returns false. For
		/// expriation_date_sale the call has side effects: it can queue the expiry popup or move to
		/// the next cell, and GetFirstTabColumn also calls it.
		/// </summary>
		private bool IsTabStopColumn(string _fieldName)
		{
			if (m_gridTabStops == null)
				return true;

			bool bRet = m_gridTabStops.Contains(_fieldName);

			if (bRet && 
                ( 
                Convert.ToBoolean(GVar.ConfigPC.GetValue("(구)상품검색창사용", false.ToString())) ||
				m_bTabCheck ))
			{
				if (_fieldName == "vat")
				{
					// VAT is a stop only when cmbVattype's index is neither 0 nor 3, the row's
					// tax_type is NORMAL_TAX and sup_amt is not 0. A null sup_amt counts as 0, so
					// a row without an amount is skipped.
					if (cmbVattype.SelectedIndex == 3 || cmbVattype.SelectedIndex == 0)
						bRet = false;
					else
					{
						DataRowView focusedRow = (DataRowView)dataGrid1.GetFocusedRow();

						double amt = focusedRow["sup_amt"] == DBNull.Value ? 0 : (double)focusedRow["sup_amt"];
						if (focusedRow["tax_type"] == DBNull.Value || Convert.ToSByte(focusedRow["tax_type"]) != Convert.ToSByte(TaxType.NORMAL_TAX)
							|| amt == 0)
							bRet = false;
					}
				}
				else if (_fieldName == "box_qty")
				{
					DataRowView focusedRow = (DataRowView)dataGrid1.GetFocusedRow();
					// A null or zero pack quantity means the row has no box unit, so the box
					// column is skipped. bowl_qty follows the same rule with bowlpackqty.
					if (focusedRow["packqty"] == DBNull.Value || (int)focusedRow["packqty"] == 0)
						bRet = false;
				}
				else if (_fieldName == "bowl_qty")
				{
					DataRowView focusedRow = (DataRowView)dataGrid1.GetFocusedRow();
					if (focusedRow["bowlpackqty"] == DBNull.Value || (int)focusedRow["bowlpackqty"] == 0)
						bRet = false;
				}
				else if (_fieldName == "expriation_date_sale")
				{
					// With the old search window, the listed state is returned without any
					// database lookup.
					if (Convert.ToBoolean(GVar.ConfigPC.GetValue("(구)상품검색창사용", false.ToString())) == true)
						return bRet;
					// 소비기한관리 제품구분 체크
					string query = string.Empty;
					query = " SELECT a.expriation_yn ";
					query += " FROM product_m AS a ";
					query += " WHERE code=" + GMod.ConvertToInt(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "pcode")).ToString();

					System.Data.DataRow dr = GVar.Db.GetDataRow(query);

					if (dr != null && GMod.ConvertToInt(dr["expriation_yn"].ToString()) == 1)
					{
						DataRowView focusedRow = (DataRowView)dataGrid1.GetFocusedRow();
						// A row with a blank name is not a stop, yet the expiry popup is still
						// queued when the product uses expiry dates.
						if (focusedRow["pname"] == DBNull.Value || focusedRow["pname"].ToString() == "")
							bRet = false;

						Dispatcher.BeginInvoke(new Action(ExpriationButtonClick));
						tableView1.Focus();
					}
					else
					{
						mIsEnter = true;
						tableView1.MoveNextCell();
					}
				}
				else if (_fieldName == "expriation_date")
				{
					// Expiry dates on rows for which IsBuyExpOutRow is true are not typed in, so
					// Enter skips them in sale mode.
					if (m_bizMode == BizMode.SALE)
					{
						DataRowView focusedRow = (DataRowView)dataGrid1.GetFocusedRow();
						if (focusedRow != null && IsBuyExpOutRow(focusedRow.Row))
							bRet = false;
					}
				}
			}

			// bRet keeps its list-membership value unless one of the checks above cleared it.
			return bRet;
		}

		/// <summary>
		/// Description : Validation처리
		/// </summary>
		private void tableView1_ShowingEditor(object sender, ShowingEditorEventArgs e)
		{
			DataRowView row = (DataRowView)e.Row;

			#region 부가세

			// Uses the same VAT type and tax-type rule as IsTabStopColumn, without the sup_amt
			// check, so the user can click into the cell while sup_amt is still 0. Cancelling
			// shows a short floating message.
			if (e.Column == col_vat)
			{
				bool bInvalidVat = false;
				if (cmbVattype.SelectedIndex == 3 || cmbVattype.SelectedIndex == 0)
					bInvalidVat = true;
				else if (row["tax_type"] == DBNull.Value || Convert.ToSByte(row["tax_type"]) != Convert.ToSByte(TaxType.NORMAL_TAX))
					bInvalidVat = true;

				if (bInvalidVat)
				{
					e.Cancel = true;
					MjWpfForms.FloatMsg.Show(Properties.Resources.Str04304, false, 1000);
				}
			}
			#endregion

			#region 과세구분
			else if (e.Column == col_tax_type)
			{
				// Tax type can be edited only on rows whose pcode is exactly 1. When
				// m_bShowEditorNo is set, the cancel happens with no message.
				if (row["pcode"] == DBNull.Value || (int)row["pcode"] != 1)
				{
					e.Cancel = true;
					if (m_bShowEditorNo == false)
					{
						MjWpfForms.FloatMsg.Show(Properties.Resources.Str04305, false, 1000);
					}
				}
			}
			#endregion

			#region 박스
			else if (e.Column == col_box_qty)
			{
				// Box and bundle cells cancel silently when the product has no pack quantity,
				// matching the tab-stop rule.
				if (row["packqty"] == DBNull.Value || (int)row["packqty"] == 0)
				{
					e.Cancel = true;
				}
			}
			#endregion

			#region 묶음
			else if (e.Column == col_bowl_qty)
			{
				if (row["bowlpackqty"] == DBNull.Value || (int)row["bowlpackqty"] == 0)
				{
					e.Cancel = true;
				}
			}
			#endregion

			#region 소비기한
			else if (e.Column == col_expriation_date)
			{
				// The expiry limits apply only in sale mode with the expiry add-on. In any other
				// case the cell stays editable.
				if (GVar.ConfigDB.AddonExpriation && m_bizMode == BizMode.SALE)
				{
					if (Convert.ToSByte(row["expriation_yn"]) == 0)
					{
						e.Cancel = true;
						if (!m_bShowEditorNo)
						{
							MjWpfForms.FloatMsg.Show("[소비기한]관리제품만 소비기한 입력가능!", false, 1000);
						}
					}
					else if (IsBuyExpOutRow(row.Row))
					{
						e.Cancel = true;
					}
				}
			}
			#endregion

			#region 로트코드
			else if (e.Column == col_lot_code)
			{
				if (GVar.ConfigDB.AddonLotManage && m_bizMode == BizMode.SALE)
				{
					if (Convert.ToSByte(row["mj_lot_yn"]) == 0)
					{
						e.Cancel = true;
						if (!m_bShowEditorNo)
						{
							MjWpfForms.FloatMsg.Show("[로트번호]관리제품만 로트번호 입력가능!", false, 1000);
						}
					}
				}
			}
			#endregion

			// Returning here means at most one cancel message is shown for a cell.
			if (e.Cancel)
				return;

			// 전표유형이 판매유형 그룹일 때
			if (GMod.GetSaleTypesCategory((SaleType)Convert.ToSByte(row["slip_type"])) == SaleTypesCategory.FreeCategory)
			{
				if (e.Column == col_price || e.Column == col_dc || e.Column == col_sup_amt ||
					e.Column == col_vat || e.Column == col_tot_amt)
				{
					e.Cancel = true;
					MjWpfForms.FloatMsg.Show(string.Format(Properties.Resources.Str04302, dataGrid1.GetCellDisplayText(e.RowHandle, col_slip_type), e.Column.Header.ToString()), false, 1000);
					return;
				}
			}
		}

		private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Double-clicking opens the receiving details only with the Allalor add-on and the 2023
			// program mode on, and only on the sync-status column of a saved row. A row with seq 0
			// has not been saved yet.
			if (!GVar.ConfigDB.AddonAllalor)
				return;

			// 기존프로그램의 경우에는 아무런 기능을 수행하지 않아야 한다.
			if (!bAllalor2023) // 기존프로그램
				return;

			if (e.ChangedButton != MouseButton.Left)
				return;
			else
			{
				if (dataGrid1.CurrentColumn == col_out_sync_yn_allalor_name)
				{
					DataRowView drv = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;

					if (drv == null)
						return;

					if (int.Parse(drv.Row["seq"].ToString()) == 0)
						return;

					// The underlying DataRow is passed on, and its midx, seq and scode values
					// drive both queries.
					ReceivingChange_Allalor(drv.Row);
				}
			}
		}

		//입고수정 팝업창 호출
		private void ReceivingChange_Allalor(DataRow _nRow)
		{
			// Works in two steps. First it finds the receiving number linked through buy_ord_sd to
			// this sale line, by dest_midx and dest_seq. Then it loads every line with that number
			// and warehousinng_allalor = 2 and shows them in a modal dialog.
			DataTable dt = null;
			string warehousinng_allalor_num = string.Empty;
			string tmpQuery = string.Empty;
			string newQuery = string.Empty;

			#region 입고번호 찾기

			tmpQuery = "SELECT a.warehousinng_allalor_num";
			tmpQuery += " FROM buy_ord_d AS a";
			tmpQuery += " INNER JOIN buy_ord_sd AS b ON a.midx = b.midx AND a.seq = b.seq";
			tmpQuery += " WHERE";
			tmpQuery += " b.dest_midx = " + GMod.ConvertToInt(_nRow["midx"]).ToString();
			tmpQuery += " AND b.dest_seq = " + GMod.ConvertToInt(_nRow["seq"]).ToString();
			// GROUP BY turns repeated numbers from several linked order lines into one value per
			// number.
			tmpQuery += " GROUP BY a.warehousinng_allalor_num";

			warehousinng_allalor_num = GVar.Db.ExecuteScalar(tmpQuery, false);
			#endregion

			#region 전표번호로 입고번호 찾을수 없을때
			if (warehousinng_allalor_num == "")
			{
				System.Windows.MessageBox.Show("해당전표의 입고번호를 찾을수 없습니다.", "확인");
				return;
			}
			#endregion

			#region 입고완료된 오더의 입고정보 가져오기
			tmpQuery = GetReceivingChangeSql(_nRow);
			// Backslashes are doubled and single quotes doubled before the number is put inside a
			// quoted SQL literal. For example, A'1 becomes A''1.
			string escapedNum = (warehousinng_allalor_num ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
			newQuery = string.Format("{0} WHERE d.warehousinng_allalor_num = '{1}' AND d.warehousinng_allalor = 2 order by d.midx, d.seq", tmpQuery, escapedNum);
			dt = GVar.Db.GetDataTable(newQuery, true, false);

			if (dt == null)
			{
				System.Windows.MessageBox.Show("해당전표의 입고완료내역을 불려오지 못하였습니다.", "확인");
				return;
			}

			// An empty result gets the same message as a failed load, and the method stops before
			// dt.Rows[0] is read below.
			if (dt.Rows.Count == 0)
			{
				System.Windows.MessageBox.Show("해당전표의 입고완료내역을 불려오지 못하였습니다.", "확인");
				return;
			}

			// The dialog shows the amounts recorded at receiving (*_allalor) rather than the order
			// amounts. tot_amt_f gets the same total. AcceptChanges keeps these copies from
			// counting as edits.
			foreach (DataRow dr in dt.Rows)
			{
				dr["sup_amt"] = dr["sup_amt_allalor"];
				dr["vat"] = dr["vat_allalor"];
				dr["tot_amt"] = dr["tot_amt_allalor"];
				dr["tot_amt_f"] = dr["tot_amt_allalor"];
			}
			dt.AcceptChanges();
			#endregion

			#region 외국화폐 설정
			bool m_bForeign = false;

			// The first row's foreign_allalor sets the currency mode. Any value other than 0 or 1
			// leaves domestic mode.
			if (GMod.ConvertToInt(dt.Rows[0]["foreign_allalor"]) == 0)
			{
				m_bForeign = false;
			}
			else if (GMod.ConvertToInt(dt.Rows[0]["foreign_allalor"]) == 1)
			{
				m_bForeign = true;
			}
			#endregion

			// The dialog is owned by this control's owner window, and ShowDialog blocks until the
			// user closes it.
			AllalorOrderReceivingCheckWindow orderWindow = new AllalorOrderReceivingCheckWindow(dt, m_bForeign, false, true) { Owner = Owner };
			orderWindow.ShowDialog();
		}

		/// <summary>
		/// Returns the SELECT … FROM part of the query only, and the caller adds the WHERE clause.
		/// The d, m, c and p aliases must stay as they are because that clause uses them. Domestic
		/// price and amount columns carry values only when foreign_allalor = 0, and the *_f columns
		/// only when it is 1. The other side reads 0.
		/// </summary>
		private string GetReceivingChangeSql(DataRow _nRow)
		{
			string query = string.Empty;
			query = " SELECT DATE_FORMAT(m.orddate, '%Y-%m-%d') as orddate, m.deliverydate, m.midx, d.seq, m.route, m.ordstate";
			query += ", c.comp_name, c.comp_alias, m.remarks as master_remarks, e.name as ord_charge_name, d.pcode, d.pname, d.pnorm";
			query += ", m.ccode, c.code2 AS ccode2";
			query += ", c.code1 AS ccode1";
			// non_qty is the quantity not yet shipped, and remain_amt prices it. For example, qty
			// 10 with out_tot_qty 4 at price 500 gives 6 and 3000.
			query += " , d.qty, d.delivery_qty, d.cancel_qty, d.delay_qty, d.keep_qty, d.qty - d.out_tot_qty as non_qty, (d.qty - out_tot_qty) * price AS remain_amt, d.remarks AS detail_remarks, pd.loadplace";
			query += " , m.consignee_name, m.consignee_telno, m.consignee_hpno, CONCAT(m.consignee_zipcode, ' ', m.consignee_addr_m, ' ', m.consignee_addr_d) as consignee_address";
			query += " , m.transport_msg, m.tracking_number";
			query += ", cd.name as freight_term_name, p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, pd.buyprice AS buy_price, pd.saleprice AS sale_price";
			query += ", d.box_qty, d.pce_qty";
			query += ", d.data_created, d.data_creator, d.data_updated, d.data_updater";
			query += ", d.input_type";
			query += ", CASE WHEN c.foreign_allalor = 0 THEN d.price ELSE 0 END AS price";
			query += ", CASE WHEN c.foreign_allalor = 0 THEN d.sup_amt ELSE 0 END AS sup_amt";
			query += ", CASE WHEN c.foreign_allalor = 0 THEN d.vat ELSE 0 END AS vat";
			query += ", CASE WHEN c.foreign_allalor = 0 THEN d.tot_amt ELSE 0 END AS tot_amt";
			query += ", CASE WHEN c.foreign_allalor = 1 THEN d.price ELSE 0 END AS price_f";
			query += ", CASE WHEN c.foreign_allalor = 1 THEN d.tot_amt ELSE 0 END AS tot_amt_f";
			query += ", IFNULL(sc.qty, 0) as jqty";
			query += ", d.invoiceno_cnt, m.invoiceno_moto, m.ocode, DATE_FORMAT(m.deliverydate, '%Y-%m-%d') AS deliverydate_print, d.midx_cnt, d.seq_cnt, m.invoiceno_moto";
			query += ", case when d.midx_cnt = 0 THEN 0 ELSE 1 END midx_cnt_yn";
			query += " , d.dc_bigo";
			query += " , d.etc_price, d.etc_bigo, c.foreign_allalor";
			query += " , d.out_allalor_qty, d.out_allalor_box_qty, d.out_allalor_pce_qty";
			query += " , (d.qty - d.out_allalor_qty - d.cancel_qty) AS remain_allalor_qty";
			// Cancelled quantity is split into whole boxes and leftover pieces. With packqty 10
			// and cancel_qty 25, 2 boxes are taken from the box side and 5 pieces from the piece
			// side. With packqty 0, all 25 count as pieces.
			query += " , (d.box_qty - d.out_allalor_box_qty - IFNULL(CASE WHEN p.packqty = 0 THEN 0 ELSE d.cancel_qty DIV p.packqty END, 0)) AS remain_allalor_box_qty";
			query += " , (d.pce_qty - d.out_allalor_pce_qty - IFNULL(CASE WHEN p.packqty = 0 THEN d.cancel_qty ELSE MOD(d.cancel_qty, p.packqty) END, 0)) AS remain_allalor_pce_qty";
			query += " , d.warehousinng_allalor";
			query += " , p.packqty, p.bowlpackqty";
			query += " , d.chrriage_i_allalor, d.tariff_f_allalor, d.vat_f_allalor, d.exchange_f_allalor";
			query += " , d.chrriage_f_allalor, d.commission_f_allalor";
			query += " , d.tax_type, c.vattype";
			query += " , d.sup_amt_allalor, d.vat_allalor, d.tot_amt_allalor, d.calc_cost_allalor, m.gcode";
			query += " , d.warehousinng_allalor_seq, IFNULL(d.warehousinng_allalor_num, '') AS warehousinng_allalor_num, d.warehousinng_allalor_yn, d.warehousinng_allalor_date";
			query += " , d.out_tot_qty, d.out_zero_qty";
			query += " FROM buy_ord_m AS m";
			query += " INNER JOIN buy_ord_d AS d ON (m.midx = d.midx)";
			query += " INNER JOIN customers AS c ON (m.ccode = c.code)";
			query += " INNER JOIN employees AS e ON (m.charge_code = e.code)";
			query += " INNER JOIN product_m AS p ON (d.pcode = p.code)";
			// Product details and stock are limited to the logged-in office. Stock also uses the
			// sale row's scode, and the LEFT JOIN with IFNULL gives jqty 0 when no stock row
			// exists.
			query += " INNER JOIN product_d AS pd ON (pd.pcode = d.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
			query += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS cd ON (cd.cate_code = 16 AND cd.code = m.freight_term" + GMod.GetTransWhr("cd") + ")";
			query += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
			query += " LEFT JOIN stock_current AS sc ON (p.code = sc.pcode AND sc.ocode = " + GVar.LoginUser.OfficeCode.ToString() + " AND sc.scode = " + GMod.ConvertToInt(_nRow["scode"]).ToString() + ")";

			return query;
		}

		private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
		{
			// Deferred through the dispatcher so that the button click finishes before the editor
			// value is changed.
			Dispatcher.BeginInvoke(new Action(CellButtonClick));
		}

		/// <summary>
		/// Toggles the active cell between 1 and empty. It then closes the editor to commit the
		/// value and opens it again so that editing continues on the same cell.
		/// </summary>
		private void CellButtonClick()
		{
			if (dataGrid1.View.ActiveEditor == null)
				return;

			if (dataGrid1.View.ActiveEditor.EditValue.ToString() == string.Empty)
				dataGrid1.View.ActiveEditor.EditValue = 1;
			else
				dataGrid1.View.ActiveEditor.EditValue = string.Empty;
			dataGrid1.View.CloseEditor();
			dataGrid1.View.ShowEditor();
		}

		/// <summary>
		/// Needs a chosen customer and at least one detail row. If either is missing, the user is
		/// told and nothing is added.
		/// </summary>
		private void fbProduct_AfterFind(object sender, bool succ)
		{
			if (!succ)
				return;

			if (fbCustomer.Code == string.Empty || m_dtTableDet.Rows.Count == 0)
			{
				MsgBox.ShowInformation(string.Format(Properties.Resources.Str04303, Properties.Resources.Str00069));
				return;
			}

			bool bMarsa = false;
			if (GVar.ConfigDB.AddonMarsaYn)
			{
				if (ChkCursorP.IsChecked == true)
					bMarsa = true;
			}

			// The row passed through Tag wins over the finder's own result. Tag is cleared
			// afterwards so that the next search cannot use it again.
			DataRow drFindResult = fbProduct.Tag as DataRow;
			if (drFindResult == null)
				drFindResult = fbProduct.ResultDataRow;

			if (drFindResult == null)
				return;

			fbProduct.Tag = null;

			dataGrid1.UnselectItem(dataGrid1.View.FocusedRowHandle);

			// A found quantity of 0 is treated as 1 and written back, so both branches below add
			// at least one unit.
			double iQty = (double)drFindResult["qty"];
			if (iQty == 0)
			{
				iQty = 1;
				drFindResult["qty"] = (double)iQty;
			}

			// Looks up rows that already hold this product. When there are several, the last one
			// is used.
			DataRow[] selectRow = m_dtTableDet.Select("pcode = " + fbProduct.Code);

			if (m_prodFindedTable != null)
				m_prodFindedTable.Clear();
			if (m_prodFindedReturnTable != null)
				m_prodFindedReturnTable.Clear();

			// In this mode, a product already in the grid only gets focus on its name cell, with
			// no change to quantity. When it is not in the grid, nothing is added and focus is not
			// handed back to the finder.
			if (bMarsa)
			{
				if (selectRow.Length > 0)
				{
					DataRow drTemp = selectRow[selectRow.Length - 1];
					int iRowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.IndexOf(drTemp));
					tableView1.FocusedRowHandle = iRowHandle;
					dataGrid1.CurrentColumn = col_pname;
					dataGrid1.Focus();
					return;
				}
			}
			else
			{
				if (selectRow.Length == 0)
				{
					tableView1.MoveLastRow();
					// A new product goes into the last row. Setting pname with
					// m_bForceCellValueChanged set makes the cell-change handling run even though
					// InputProduct already filled the row.
					if (InputProduct(m_dtTableDet.Rows.Count - 1, drFindResult) == true)
					{
						dataGrid1.CurrentColumn = col_pname;
						m_bForceCellValueChanged = true;
						dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_pname, drFindResult["name"]);
					}
				}
				else
				{
					DataRow drTemp = selectRow[selectRow.Length - 1];
					int iRowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.IndexOf(drTemp));
					tableView1.FocusedRowHandle = iRowHandle;
					dataGrid1.CurrentColumn = col_qty;
					// An existing line gets the found quantity added. For example, qty 3 plus a
					// found quantity of 0, which is read as 1, gives 4.
					double quantity = (double)drTemp["qty"] + iQty;
					dataGrid1.SetCellValue(iRowHandle, col_qty, quantity);
				}

				// Focus returns to the finder box with its text selected, so the next code can be
				// typed or scanned straight over it.
				Dispatcher.BeginInvoke(new Action(() =>
				{
					fbProduct.Focus();
					fbProduct.SelectAll();
				}));
			}
		}
	}
}

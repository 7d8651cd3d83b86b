/*
 * Handles cell editing on the stock-move grid and works out the cost price of a product being
 * moved. GetBuyPrice gives either the product's stored purchase price or a first-in-first-out cost
 * from earlier stock lots, and writes the cost formula into the shared bigo field. The validate
 * handlers open warehouse and office find windows and write the chosen codes back into the focused
 * row. The Enter-key handlers move focus only through the columns in m_gridTabStops, which the
 * option dialog rebuilds. The helpers rely on m_dtTable keeping its summary row last, so the sort,
 * selection and copy helpers skip that row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Data;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using J3Main.Properties;

namespace J3Main
{
	/// <summary>
	/// 재고이동등록
	/// </summary>
	public partial class StockMoveManageUC : MdiChildCommon
	{
        /// <summary>
        /// 원가계산 (보관창고 출고일 기준으로 원가계산, 매입가 적용여부)
        /// 세척공장에서 원가 계산이 잘못되어서 이를 처리하려고 추가(2019.03월경)
        /// </summary>
        public double GetBuyPrice(string _pcode, string _scode_o, DateTime _dealdate, double _qnt = 0, int _nidx = 0)
        {
            // Returns 0 when product_d has no row for the product in the login office, because
            // both pricing branches sit under the drManu null check.
            double manuPrice = 0;
            var strSelect = string.Empty;
            // bigo is cleared first because both pricing paths below append "(qty * price)" terms
            // to it for the log text.
            bigo = string.Empty;
            // The checkbox is reloaded from the form config on every call (default true), so the
            // choice stored by chkSetBuyPrice_Click decides the pricing mode here.
            chkSetBuyPrice.IsChecked = bool.Parse(m_cfgForm.GetValue("원가계산시 매입가적용", true.ToString()));

            long pcodeValue;
            // A pcode that does not parse leaves pcodeValue at 0, and the query then looks up
            // product code 0.
            long.TryParse(_pcode, out pcodeValue);
            strSelect = " SELECT buyprice FROM product_d WHERE pcode = " + pcodeValue.ToString() + " AND ocode = " + GVar.LoginUser.OfficeCode;
            DataRow drManu = GVar.Db.GetDataRow(strSelect);
            if (drManu != null)
            {
                // 1. 매입가격 적용인 경우.
                if (chkSetBuyPrice.IsChecked == true)
                {
                    manuPrice = (double)drManu[0];
                }
                // 2. 매입가격 미 적용인 경우. 제품원가 계산을 출고일기준 선입선출법으로 적용
                else
                {
                    DataTable dt = null;
                    // The FIFO table is requested with the day after the deal date. Its rows are
                    // then filtered below to the source warehouse.
                    dt = ModProdCalc.GetProdCalc_FiFo(_dealdate.AddDays(1), GVar.LoginUser.OfficeCode, _pcode, _nidx, false);
                    if (dt.Rows.Count > 0)
                    {
                        // Only lots in the source warehouse with stock left are kept, ordered by
                        // midx then seq, so dr[0] is the earliest lot.
                        DataRow[] dr = dt.Select(" scode = " + _scode_o + " AND qty > 0 ", " midx, seq ");
                        // If the first lot alone covers the requested quantity, its unit price is
                        // returned as-is and the mixing below is skipped. With a requested
                        // quantity of 0 this holds for any first lot.
                        if (dr.Length > 0 && (Double.Parse(dr[0]["qty"].ToString()) >= _qnt))
                        {
                            manuPrice = Double.Parse(dr[0]["price"].ToString());
                            // 20240116 로그에 금액 계산식 표시 추가
                            bigo += " (" + _qnt.ToString() + " * " + dr[0]["price"].ToString() + ")";

                            return manuPrice;
                        }
                        // 20200507 요청
                        // 원가계산에서 첫번째 원가가 요청수량보다 부족한 경우 다른 라인에 원가가 존재하면, 수량을 감소시키면서 원가계산에 반영하도록 요청

                        var _qnt2 = _qnt;
                        List<double[]> _list = new List<double[]>();

                        // This loop takes whole lots while the remaining quantity is at least the
                        // lot size, then takes only the remainder from the next lot. For 10
                        // requested from lots 4@100 and 8@120: the first lot gives {4,100} with 6
                        // left, and the second gives {6,120} with 0 left. Once nothing is left,
                        // each later lot adds a {0,price} pair that adds nothing to the total.
                        foreach (DataRow _dr in dr)
                        {
                            double _qtys = double.Parse(_dr["qty"].ToString());
                            // With remaining below the lot size, the inner check is always false,
                            // so only the else branch runs and uses up the whole remainder.
                            if (_qnt2 < _qtys)
                            {
                                if (_qnt2 - _qtys >= 0)
                                {
                                    _qnt2 = _qnt2 - _qtys;
                                    double[] a = new double[] { _qtys, double.Parse(_dr["price"].ToString()) };
                                    _list.Add(a);
                                }
                                else
                                {
                                    double[] a = new double[] { _qnt2, double.Parse(_dr["price"].ToString()) };
                                    _list.Add(a);
                                    _qnt2 = 0;
                                }
                            }
                            else
                            {
                                // Here remaining is at least the lot size, so this check is always
                                // true and the whole lot is consumed.
                                if (_qnt2 - _qtys >= 0)
                                {
                                    _qnt2 = _qnt2 - _qtys;
                                    double[] a = new double[] { _qtys, double.Parse(_dr["price"].ToString()) };
                                    _list.Add(a);
                                }
                            }
                        }

                        // 출고해더 일자 이후 데이터로 원가계산을 하려 했는데, 수량이 모잘라서 재고 품목 수량 만큼 원가계산하는 구문 추가.
                        if (_qnt2 > 0)
                        {
                            // Any quantity the lots could not cover is priced at the product's
                            // purchase price. For example, 10 requested with one lot of 4@100 and
                            // a purchase price of 90 gives {4,100} and {6,90}.
                            double[] a = new double[] { _qnt2, (double)drManu[0] };
                            _list.Add(a);
                        }

                        double _totalprice = 0;
                        foreach (double[] _data in _list)
                        {
                            double qty = double.Parse(_data[0].ToString());
                            double price = double.Parse(_data[1].ToString());

                            // 20240116 로그에 금액 계산식 표시 추가
                            bigo += " (" + qty.ToString() + " * " + price.ToString() + ") + ";

                            // The total is the sum of qty times price over all pairs. Both
                            // examples give 400+720=1120 and 400+540=940.
                            _totalprice += qty * price;
                        }

                        // 20240116 로그에 금액 계산식 표시 추가
                        if (bigo.Length > 0)
                        {
                            // This removes the trailing " + " (three characters) left after the
                            // last term.
                            bigo = bigo.Substring(0, bigo.Length - 3);
                        }

                        if (_totalprice > 0)
                        {
                            // The weighted average is rounded to the configured price decimals.
                            // The examples give 1120/10=112 and 940/10=94.
                            manuPrice = Math.Round(_totalprice / _qnt, GVar.ConfigDB.OptPriceDecNum);
                        }
                    }

                    // A zero result, such as from no matching lots, falls back to the purchase
                    // price.
                    if (manuPrice == 0)
                    {
                        // 20200327 출고 데이터가 없는 경우 매입가로 등록하도록 처리함
                        manuPrice = (double)drManu[0];
                    }
                }
            }
            return manuPrice;
        }

		private void GridColumnSname_Validate(object sender, GridCellValidationEventArgs e)
		{
            if (GVar.ConfigDB.AddonRenlevik)
            {
                // When the Renlevik add-on is on and the row already has a product, the find
                // window opens only if checkInputUDI passes.
                DataRow dr = ((DataRowView)(e.Row)).Row;
                if (!string.IsNullOrEmpty(dr["pcode"].ToString()))
                {
                    if (!checkInputUDI(dr))
                        return;
                }
            }
			StoreHousesFindWindow.Params parms = new StoreHousesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            // The grid row handle is turned into a list index so the office code comes from the
            // same m_dtTable row. The source column (sname_o) uses ocode_o; any other column uses
            // ocode_i.
            parms.Ocode = (int)m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][e.Column.FieldName == "sname_o" ? "ocode_o" : "ocode_i"];
			DataRow drRet = J3Main.DbObject.TableBase.ShowFindWindow(new StoreHousesTable.DataFind(), parms, Window.GetWindow(this));

            // With this option on, a source warehouse chosen for a row that has a numeric product
            // code is checked by IsCanStockMove for the row's quantity. A failed check clears the
            // choice, so the edit is undone below.
            if (GVar.ConfigDB.OptStockCurrentOutDontMove && e.Column.FieldName == "sname_o" && drRet != null)
            {
                DataRow dr = ((DataRowView)(e.Row)).Row;

                int pcode = -1;
                if (int.TryParse(dr["pcode"].ToString(), out pcode))
                {
                    int scode = GMod.ConvertToInt(drRet["code"]);
                    int ocode = GMod.ConvertToInt(dr["ocode_o"]);
                    double qty = GMod.ConvertToDouble(dr["qty"]);

                    if (StockMoveTable.IsCanStockMove(ocode, scode, pcode, qty, true) == false)
                    {
                        drRet = null;
                    }
                }
            }
			if (drRet != null)
			{
				// The editor shows the warehouse name, while the matching code column gets the
				// warehouse code. m_isChangedRow marks the row as modified.
				dataGrid1.View.ActiveEditor.EditValue = drRet["name"];
				if (e.Column.FieldName == "sname_o")
					dataGrid1.SetFocusedRowCellValue("scode_o", drRet["code"]);
				else
					dataGrid1.SetFocusedRowCellValue("scode_i", drRet["code"]);
				m_isChangedRow = true;
			}
			else
			{
				// With no selection the edit is dropped. If Enter was pressed, focus stays on the
				// same cell instead of moving on.
				dataGrid1.View.HideEditor();
				if (dataGrid1.IsEnterKeyPressed)
					dataGrid1.StayCurrentCell(e);
			}
		}

		private void GridColumnOname_Validate(object sender, GridCellValidationEventArgs e)
		{
			FindWindowParamsBase parms = new OfficesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
			DataRow drRet = J3Main.DbObject.TableBase.ShowFindWindow(new OfficesTable.DataFind(), parms, Window.GetWindow(this));

			if (drRet != null)
			{
				dataGrid1.View.ActiveEditor.EditValue = drRet["comp_name"];
				// The chosen office code is always written to ocode_i, whichever column raised the
				// event.
				dataGrid1.SetFocusedRowCellValue("ocode_i", drRet["code"]);
				m_isChangedRow = true;
			}
			else
			{
				dataGrid1.View.HideEditor();
				if (dataGrid1.IsEnterKeyPressed)
					dataGrid1.StayCurrentCell(e);
			}
		}

		private void btnMultiEdit_Click(object sender, RoutedEventArgs e)
		{
			MutilEdit();
		}

		/// <summary>
		/// The checks run in order, and the first failure stops the edit with no changes. They are:
		/// a usable selection, the expiration check, the lot check, then the user's confirmation.
		/// After that a StockMultiSaveWindow works on a copy of the selected rows, and the grid is
		/// refreshed only when that dialog returns true.
		/// </summary>
		private bool MutilEdit()
		{
			// 선택 행 선검
			string strTitle = Properties.Resources.Str00055;

			if (!IsValidSelectedEdit(strTitle))
			{
				return false;
			}

			if (GVar.ConfigDB.AddonExpriation)
			{
				if (!CheckExpriationYn(1))
				{
					return false;
				}
			}

			if (GVar.ConfigDB.AddonLotManage)
			{
				if (!CheckLotCodeYn(1))
				{
					return false;
				}
			}

			// The prompt shows the title and the number of selected items. At this point the
			// summary row has already been unselected by IsValidSelectedEdit.
			if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04311, strTitle, dataGrid1.SelectedItems.Count), strTitle) == MessageBoxResult.No)
			{
				return false;
			}

			StockMultiSaveWindow frmSave = new StockMultiSaveWindow(CopySelectedRows());
			frmSave.Owner = Owner;
			if (frmSave.ShowDialog() != true)
			{
				return false;
			}

			RefreshSheet(false);        // FindBox포커스 이동 안 함

			return true;
        }

        private DataTable CopySelectedRows()
		{
			// Clone copies only the schema. Rows.Find needs m_dtTable's primary key to be nidx,
			// and rows are imported in the grid's sorted selection order.
			DataTable dtCopy = m_dtTable.Clone();
			foreach (DataRowView drvRow in dataGrid1.SortedSelectedItems)
			{
                dtCopy.ImportRow(m_dtTable.Rows.Find(drvRow["nidx"]));
			}
			return dtCopy;
		}

		/// <summary>
		/// 수정 선택 유효성검사(단 한 건도 입력하지 않은 경우나 합계행만 선택했을 경우만 제외하고 true반환)
		/// </summary>
		private bool IsValidSelectedEdit(string _title)
		{
			// A row count of one or less means only the summary row exists, so there is nothing to
			// edit.
			if (m_dtTable.Rows.Count <= 1)
			{
				MsgBox.ShowInformation(Properties.Resources.Str04308, _title);
				return false;
			}

			if (!CheckEditableSelectedRow(0, true, true))
				return false;

			// 합계행 선택 해제
			int rowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTable.Rows.Count - 1);
			if (dataGrid1.SelectedItems.Count == 0)
			{
				MsgBox.ShowInformation(Properties.Resources.Str04308, _title);
				return false;
			}
			else if (dataGrid1.SelectedItems.Count == 1 && dataGrid1.GetSelectedRowHandles()[0] == rowHandle) { MsgBox.ShowInformation(Properties.Resources.Str04308, _title); return false; }
			else
            {
                dataGrid1.UnselectItem(rowHandle);
            }

			return true;
		}

		private bool CheckEditableSelectedRow(int _actionType, bool _changeReceiptState, bool _dbUpdateReceiptState)
		{
			string sMessage = Properties.Resources.Str01779;

			// The result depends only on whether the user has EDIT authority for this control's
			// type name. The other parameters do not change the outcome.
			if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.EDIT, false, true, true)) return false;

			return true;
		}

		private void dataGrid1_CustomColumnSort(object sender, DevExpress.Xpf.Grid.CustomColumnSortEventArgs e)
		{
			// This is the list index of the summary row, which is the last row in m_dtTable.
			int rowListSynx = m_dtTable.Rows.Count - 1;

			e.Handled = true;
			// Setting the result by sort direction keeps the summary row at the bottom in both
			// orders. Ascending returns 1 when it is the first row. Descending returns -1, which
			// the grid reverses. Any other pair is left to the default comparison by un-setting
			// Handled.
			if (e.ListSourceRowIndex1 == rowListSynx)
				e.Result = (e.SortOrder == ColumnSortOrder.Ascending) ? 1 : -1;
			else if (e.ListSourceRowIndex2 == rowListSynx)
				e.Result = (e.SortOrder == ColumnSortOrder.Ascending) ? -1 : 1;
			else
				e.Handled = false;
        }

        private void btnPrint2_Click(object sender, RoutedEventArgs e)
        {
            DataRowView currentRowView = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;

            // A non-empty deal number is passed as the flag that makes the receipt screen show
            // confirmation.
            bool is_show_cfm = currentRowView["dealnum"].ToString() == "" ? false : true;

            // The receipt screen gets the focused row's date, source and target offices, source
            // and target warehouses, and deal number.
            MdiChildCommon usc = new StockMoveReceiptUC(currentRowView["dealdate"].ToString(),
                                             currentRowView["ocode_o"].ToString(),
                                             currentRowView["ocode_i"].ToString(),
                                             currentRowView["scode_o"].ToString(),
                                             currentRowView["scode_i"].ToString(),
                                             currentRowView["dealnum"].ToString(),
                                             is_show_cfm,
                                             false);

            if (usc != null)
            {
                var win = (MainWindow)System.Windows.Application.Current.MainWindow;
                // MdiChildClose is called before MdiChildShow on the main window.
                win.MdiChildClose(usc);
                win.MdiChildShow(usc, false, true);
            }            
        }

		private void col_dealdate_Validate(object sender, GridCellValidationEventArgs e)
		{
			// An empty date shows a message and resets the editor to today. The validation is
			// still marked handled.
			if (e.Value == null || e.Value.ToString() == string.Empty)
			{
				MessageBox.Show(Properties.Resources.Str04973, GMod.GetApplicationProductName());

				dataGrid1.View.ActiveEditor.EditValue = DateTime.Today;
				e.Handled = true;
            }

            if (GVar.ConfigDB.AddonRenlevik)
            {
                DataRow dr = ((DataRowView)(e.Row)).Row;
                if (!string.IsNullOrEmpty(dr["pcode"].ToString()))
                {
                    // Here the result of checkInputUDI is ignored, and the method returns either
                    // way.
                    checkInputUDI(dr);
                    return;
                }
            }
		}

        private void btnProfitCalc_Click(object sender, RoutedEventArgs e)
        {
            ProfitCalcWindow startForm = new ProfitCalcWindow();
            startForm.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            startForm.Show();
        }

		private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
		{
			if (!this.IsInitialized) return;
			if (e.NewColumn == null || e.OldColumn == null) return;
			// Navigation only happens when the column change came from the Enter key.
			if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid1.IsEnterKeyPressed) return;

			// If Enter lands on a non-tab-stop column, the move either wraps to the next row or
			// goes on to the next cell. MoveNextCell fires this handler again, so runs of skipped
			// columns are passed over one by one.
			if (!IsTabStopColumn(e.NewColumn.FieldName))
			{
				// 본 그리드의 마지막 입력항목에서 Enter시, 다음 행의 상품 컬럼으로 포커스 이동하도록 처리함.
				if (e.OldColumn.FieldName == m_gridTabStops[m_gridTabStops.Length - 1])
				{
					// Leaving the last tab stop moves to the next row's pname column. Focus
					// briefly goes to fbProduct and then back to the view.
					this.dataGrid1.View.FocusedRowHandle = this.dataGrid1.View.FocusedRowHandle + 1;
					this.dataGrid1.CurrentColumn = this.dataGrid1.Columns["pname"];
					fbProduct.Focus();
					this.dataGrid1.View.Focus();

					// This is a one-shot timer: its first tick stops it. After about 100 ms it
					// opens the editor, if focus handling has not already opened one.
					var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
					timer.Start();
					timer.Tick += (sender2, args) =>
					{
						timer.Stop();

						if (this.dataview.ActiveEditor == null)
						{
							this.dataview.ShowEditor();
						}
					};
				}
				else
				{
					this.dataview.MoveNextCell();
					this.dataview.ShowEditor();
				}
			}

			// m_iFocusProd picks which quick product-find window gets focus: 1 for
			// ProductFindWindow_Quick, 2 for ProductInformalFindWindow_Quick. Only the first open
			// window of that type is handled.
			if (m_iFocusProd > 0)
			{
				if (m_iFocusProd == 1)
				{
					#region "기획조달상품출력"
					foreach (Window win in Application.Current.Windows)
					{
						if (win.GetType() == typeof(ProductFindWindow_Quick))
						{
							((ProductFindWindow_Quick)win).dataGrid1.Focus();

							// Without the second-search option, focus stays on the find window's
							// grid.
							if (!bool.Parse(((ProductFindWindow_Quick)win).m_cfgForm.GetValue("2차검색여부", false.ToString())))
								break;

							// The stored search type picks the box that gets focus: 0 name, 1
							// spec, 2 remarks, 3 load place, 4 the multi-quantity grid, 5 the
							// name-search box. Other values leave focus on the grid.
							switch (GMod.ConvertToInt(((ProductFindWindow_Quick)win).m_cfgForm.GetValue("2차검색종류", "0")))
							{
								case 0:	//이름
									((ProductFindWindow_Quick)win).txtPname.Focus();
									break;
								case 1:	//규격
									((ProductFindWindow_Quick)win).txtPnorm.Focus();
									break;
								case 2:	//비고
									((ProductFindWindow_Quick)win).txtRemarks.Focus();
									break;
								case 3: //적재장소
									((ProductFindWindow_Quick)win).txtLoadplace.Focus();
									break;
								case 4: //1~3차 품목 선택시
									if (((ProductFindWindow_Quick)win).m_parms.IsMultiQtyView)
									{
										((ProductFindWindow_Quick)win).dataGrid1.View.Focus();
										((ProductFindWindow_Quick)win).dataGrid1.CurrentColumn = this.dataGrid1.Columns["qty"];
										((ProductFindWindow_Quick)win).dataGrid1.View.Focusable = true;
									}
									break;
								case 5: //2칸 이상 여러 글자 조지하는 경우 입력박스로 포커스 이동
									((ProductFindWindow_Quick)win).txtNameSearch.Focus();
									break;
								default:
									break;
							}
							break;
						}
					}
					#endregion
				}
				else if (m_iFocusProd == 2)
				{
					#region "제품출력"
					foreach (Window win in Application.Current.Windows)
					{
						if (win.GetType() == typeof(ProductInformalFindWindow_Quick))
						{
							// For this window the grid gets focus only when the second-search
							// option is off. It has no case 5.
							if (bool.Parse(((ProductInformalFindWindow_Quick)win).m_cfgForm.GetValue("2차검색여부", false.ToString())))
							{
								switch (GMod.ConvertToInt(((ProductInformalFindWindow_Quick)win).m_cfgForm.GetValue("2차검색종류", "0")))
								{
									case 0:	//이름
										((ProductInformalFindWindow_Quick)win).txtPname.Focus();
										break;
									case 1: //규격
										((ProductInformalFindWindow_Quick)win).txtPnorm.Focus();
										break;
									case 2: //비고
										((ProductInformalFindWindow_Quick)win).txtRemarks.Focus();
										break;
									case 3: //적재장소
										((ProductInformalFindWindow_Quick)win).txtLoadplace.Focus();
										break;
									case 4: //1~3차 품목 선택시
										if (((ProductInformalFindWindow_Quick)win).m_parms.IsMultiQtyView)
										{
											((ProductInformalFindWindow_Quick)win).dataGrid1.View.Focus();
											((ProductInformalFindWindow_Quick)win).dataGrid1.View.Focusable = true;
										}
										break;
								}
							}
							else
							{
								((ProductInformalFindWindow_Quick)win).dataGrid1.Focus();
							}
							break;
						}
					}
					#endregion
				}
			}
		}

		private void btnOption_Click(object sender, RoutedEventArgs e)
		{
			StockMoveOptionWindow frmOption = new StockMoveOptionWindow(m_cfgForm);
			frmOption.Owner = Owner;
			if (frmOption.ShowDialog() != true)
				return;

			// The four office and warehouse columns are always tab stops, followed by the
			// configured product columns (default "pname;qty"). The list is rebuilt only when the
			// options dialog returns true.
			string strTabStop = "oname_o;sname_o;oname_i;sname_i;" + m_cfgForm.GetValue("StockMove_MainGrid_TabStop", "pname;qty");
			m_gridTabStops = strTabStop.Split(';');
		}

		private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
		{
			// BeginInvoke defers the work until the button click has been handled.
			Dispatcher.BeginInvoke(new Action(CellButtonClick));
		}

		private void CellButtonClick()
		{
			if (this.dataGrid1.View.ActiveEditor == null)
				return;

			// An empty editor first gets 1, so the empty-string assignment below always replaces a
			// non-empty value. The editor is then closed and reopened.
			if (this.dataGrid1.View.ActiveEditor.EditValue == null ||
				this.dataGrid1.View.ActiveEditor.EditValue.ToString() == string.Empty)
			{
				this.dataGrid1.View.ActiveEditor.EditValue = 1;
			}

			this.dataGrid1.View.ActiveEditor.EditValue = string.Empty;
			this.dataGrid1.View.CloseEditor();
			this.dataGrid1.View.ShowEditor();
		}

		private void chkSetBuyPrice_Click(object sender, RoutedEventArgs e)
		{
			m_cfgForm.SetValue("원가계산시 매입가적용", chkSetBuyPrice.IsChecked.ToString());
        }

		private void dataview_GotFocus(object sender, RoutedEventArgs e)
		{
			// An editor opens on focus only when the table has a row and no editor is active yet.
			if (this.m_dtTable != null && this.m_dtTable.Rows.Count >= 1 && this.dataview.ActiveEditor == null)
			{
				this.dataview.ShowEditor();
			}
		}

		private void dataview_ShownEditor(object sender, EditorEventArgs e)
		{
			DataRowView rowData = (DataRowView)e.Row;

			// SelectAll is deferred through the dispatcher so it runs after the editor finishes
			// showing.
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				e.Editor.SelectAll();
			}));
		}

        private void dataview_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            DataRowView rowData = (DataRowView)e.Row;

			// The box-quantity cell opens only when packqty is set and not zero, and the
			// bowl-quantity cell only when bowlpackqty is set and not zero. Both are read as int.
			if (e.Column == this.col_box_qty)
            {
                if (rowData["packqty"] == DBNull.Value || (int)rowData["packqty"] == 0)
                {
                    e.Cancel = true;
                }
            }
            else if (e.Column == this.col_bowl_qty)
            {
                if (rowData["bowlpackqty"] == DBNull.Value || (int)rowData["bowlpackqty"] == 0)
                {
                    e.Cancel = true;
                }
            }
        }

        private void btnStockMove_Click(object sender, RoutedEventArgs e)
        {
            StockBatchMoveWindow frmStockBatchMove = new StockBatchMoveWindow(this);
            frmStockBatchMove.Owner = Owner;
            frmStockBatchMove.ShowDialog();

            // The grid is requeried through the query button only when the batch-move window
            // reports that it saved.
            if (!frmStockBatchMove.bSaveApply)
                return;

            ControlsUtil.PerformClick(this.btnQuery);
        }

		/// <summary>
		/// TabStopColumn에 해당하는 지 여부 리턴
		/// </summary>
		private bool IsTabStopColumn(string _fieldName)
		{
			// With no tab-stop list, every column counts as a tab stop.
			if (m_gridTabStops == null)
				return true;

			var tabYn = m_gridTabStops.Contains(_fieldName);

			if (tabYn)
			{
				// When the old product search or m_bTabCheck is in use, qty_box and qty_bowl stop
				// being tab stops for a focused row whose packqty or bowlpackqty is null or zero.
				// This matches the rule in dataview_ShowingEditor.
				if (bool.Parse(GVar.ConfigPC.GetValue("(구)상품검색창사용", false.ToString())) || m_bTabCheck)
				{
					if (_fieldName == "qty_box")
					{
						DataRowView currentRowView = (DataRowView)this.dataGrid1.GetFocusedRow();

						if (currentRowView["packqty"] == DBNull.Value || (int)currentRowView["packqty"] == 0)
						{
							tabYn = false;
						}
					}
					else if (_fieldName == "qty_bowl")
					{
						DataRowView currentRowView = (DataRowView)this.dataGrid1.GetFocusedRow();

						if (currentRowView["bowlpackqty"] == DBNull.Value || (int)currentRowView["bowlpackqty"] == 0)
						{
							tabYn = false;
						}
					}
				}
			}

			return tabYn;
		}
	}
}

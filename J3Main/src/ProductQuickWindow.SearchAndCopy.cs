/*
 * Runs the product lookup window's search, copy, option and display actions. These include an
 * options dialog whose saved settings re-sync sort order, the zero-stock filter and the grid, and
 * a copy command that handles set products, set components and plain products differently. There
 * is also a category-name search over the product tree, an event-price lookup for the focused row,
 * and conversion of stock into box, bowl and piece units. The methods share m_cfgForm settings and
 * m_helper.m_dtTable, the table behind dataGrid1. FindItem fills m_ProductCategory for FindAll,
 * and SaveWindowHandler is passed to the save windows so they can refresh rows after saving.
 */
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
	public partial class ProductQuickWindow : MdiChildCommon
	{
		#region 검색조건컨트롤 이벤트
		private void txtRemarks_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				// Enter runs the query as if the query button were clicked, and Handled stops the
				// key from going on to other handlers.
				ControlsUtil.PerformClick(btnQuery);
				e.Handled = true;
			}
		}
		#endregion

		#region 기능버튼 이벤트
		private void btnOption_Click(object sender, RoutedEventArgs e)
		{
			// The merge flag is read before the dialog opens, because the dialog writes into the
			// same m_cfgForm and the old value is needed to detect a change.
			var prevAutoFind = bool.Parse(m_cfgForm.GetValue("상품명병합", "false"));

			var _window = new ProductFindOptionWindow(m_cfgForm);
			_window.Owner = this.Owner;
			bool? _bSaved = _window.ShowDialog();

			// A cancelled or closed dialog (false or null) leaves every setting and the grid
			// untouched.
			if (_bSaved != true)
			{
				return;
			}

			searchLimitBox.Setting(m_cfgForm);

			if (prevAutoFind != bool.Parse(m_cfgForm.GetValue("상품명병합", "false")))
			{
				// The setting is stored as bool.ToString() text, so the comparison is with "True".
				// When merging is on, the sort combo is forced to index 1.
				if (m_cfgForm.GetValue("상품명병합", "false") == "True" 
					&& this.cmbOrderBy.SelectedIndex != 1)
				{
					this.cmbOrderBy.SelectedIndex = 1;
				}

				// The query is re-run only when the merge flag changed, because the result set
				// depends on it; otherwise only the sort index is aligned.
				this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
			}
			else
			{
				if (m_cfgForm.GetValue("상품명병합", "false") == "True"
					&& this.cmbOrderBy.SelectedIndex != 1)
				{
					this.cmbOrderBy.SelectedIndex = 1;
				}
			}

			//우선재고 체크박스 설정에 따라 체크박스 동기
			if (m_cfgForm.GetValue("재고0제외", false.ToString()) == false.ToString())
			{
				chkViewZero.IsChecked = false;
			}
			else
			{
				chkViewZero.IsChecked = true;
			}

			// The registration sort order is re-read, since the dialog may have changed it, before
			// the grid is refreshed.
			m_iSelectSort = int.Parse(m_cfgForm.GetValue("상품등록순서", "0"));

			RefreshSheet(false);
		}
		private void btnCopy_Click(object sender, RoutedEventArgs e)
		{
			#region 수정 추가 : 현재 상품 또는 관련 상품만 복사할 수 있도록 변경함
			// 수정 추가 : 현재 상품 또는 관련 상품만 복사할 수 있도록 변경함
			// 엑셀을 추출해서 사용할 때 관련 상품만 예외적으로 그 하위에서 가져올 수 있다.
			string strDefaultCode = GetRowKey(dataview.FocusedRowHandle);
			// bRelBool records where the key came from: true means the focused row, false means
			// the single selected item found through the key.
			bool bRelBool = true;
			if (strDefaultCode == null)
			{
				// With no focused data row, copying needs exactly one selected row; zero or
				// several selections are refused with a message.
				if (dataGrid1.SelectedItems.Count != 1)
				{
					MessageBox.Show(Properties.Resources.MSG_COPY_SELECT);
					return;
				}
				bRelBool = false;
				foreach (DataRowView _row in dataGrid1.SelectedItems)
				{
					strDefaultCode = _row.Row["code"].ToString();
				}
			}

			if (strDefaultCode == null)
			{
				MessageBox.Show(Properties.Resources.MSG_COPY_SELECT);
				return;
			}

			DataRow r;
			if (bRelBool)
			{
				// The focused row handle is mapped to its list index, so the table row matches the
				// focused row even when the grid is sorted or filtered.
				r = m_helper.m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(dataview.FocusedRowHandle)];
			}
			else
			{
				// Rows.Find looks up the row by the table's primary key, so the table must have
				// one for this path.
				r = m_helper.m_dtTable.Rows.Find(strDefaultCode);
			}


			//세트상품일 경우 세트상품일 경우
			if (r["set_yn"].ToString() == "1")//세트
			{
				// Set products can be copied only when set use is enabled, and they open the set
				// save window instead of the normal one.
				if (m_bSetUseYn == false)
				{
					MessageBox.Show(Properties.Resources.Str05874, Properties.Resources.Str01055);
					return;
				}
				var _window = new ProductSetSaveWindow(SaveMode.COPY, 1);
				_window.Owner = this.Owner;
				
				_window.Code = strDefaultCode;
				_window.CallerHandler = new SaveWindowDelegate(SaveWindowHandler);

				_window.ShowDialog();
				return;
			}//세트인경우
			else if (r["set_yn"].ToString() == "2") //세트 하위
			{
				// Set components (set_yn "2") cannot be copied on their own.
				MessageBox.Show(Properties.Resources.Str05873, Properties.Resources.Str01055);
				return;
			}//set하위인경우

			var window = new ProductSaveWindow(SaveMode.COPY);
			window.Owner = this.Owner;
			window.Code = strDefaultCode;
			// After saving, the save window calls SaveWindowHandler with the saved code, and the
			// grid is refreshed from it.
			window.CallerHandler = new SaveWindowDelegate(SaveWindowHandler);
			window.ShowDialog();

			#endregion
		}

		private string GetRowKey(int _rowHandle)
		{
			// Negative handles mean no focused data row, so null is returned and callers treat
			// this as "no key".
			if (_rowHandle < 0)
			{
				return null;
			}
			else
			{
				return ((dataGrid1.GetRow(_rowHandle)) as DataRowView).Row[m_dbObject.KeyField].ToString();
			}
		}
		private void SaveWindowHandler(string _code, SaveMode _saveMode)
		{
			// The saved row is refreshed first, then the two products linked to it through
			// boru_code and box_code.
			this.RefreshSheetRow(_code, _saveMode);
			string _sql;
			// 관련상품 표시
			_sql = "select boru_code from product_m where code = " + GMod.ConvertToInt(_code);
			string _code2 = GVar.Db.ExecuteScalar(_sql);
			if (_code2 != string.Empty && _code2 != null)
			{
				// A linked code already in the table is refreshed as EDIT, otherwise added as
				// ADDNEW. Example: saving code 120 whose boru_code is 121, with 121 not yet
				// listed, adds row 121.
				this.RefreshSheetRow(_code2, m_helper.m_dtTable.Select("code = " + _code2).Length > 0 ? SaveMode.EDIT : SaveMode.ADDNEW);
			}
			_sql = "select box_code from product_m where code = " + GMod.ConvertToInt(_code);
			_code2 = GVar.Db.ExecuteScalar(_sql);
			if (_code2 != string.Empty && _code2 != null)
			{
				this.RefreshSheetRow(_code2, m_helper.m_dtTable.Select("code = " + _code2).Length > 0 ? SaveMode.EDIT : SaveMode.ADDNEW);
			}
		}
		private void chkFixColumn_Click(object sender, RoutedEventArgs e)
		{
			// The checkbox state is saved so it persists as a form setting.
			m_cfgForm.SetValue("chkFixColumn", chkFixColumn.IsChecked.ToString());
			if (chkFixColumn.IsChecked == true)
			{
				SetFixColumn(true);
			}
			else
			{
				SetFixColumn(false);
			}
		}
		private void SetFixColumn(bool _bFixYn)
		{
			if (_bFixYn)
			{
				// The ten identifying and unit columns are pinned to the left, so they stay
				// visible during horizontal scrolling.
				dataGrid1.Columns.GetColumnByFieldName("code").Fixed = FixedStyle.Left;
				dataGrid1.Columns.GetColumnByFieldName("code1").Fixed = FixedStyle.Left;
				dataGrid1.Columns.GetColumnByFieldName("qty").Fixed = FixedStyle.Left;
				dataGrid1.Columns.GetColumnByFieldName("code2").Fixed = FixedStyle.Left;
				dataGrid1.Columns.GetColumnByFieldName("prod_cate_code").Fixed = FixedStyle.Left;
				dataGrid1.Columns.GetColumnByFieldName("name").Fixed = FixedStyle.Left;
				dataGrid1.Columns.GetColumnByFieldName("norm").Fixed = FixedStyle.Left;
				dataGrid1.Columns.GetColumnByFieldName("box").Fixed = FixedStyle.Left;
				dataGrid1.Columns.GetColumnByFieldName("bowl").Fixed = FixedStyle.Left;
				dataGrid1.Columns.GetColumnByFieldName("piece").Fixed = FixedStyle.Left;
			}
			else
			{
				dataGrid1.Columns.GetColumnByFieldName("piece").Fixed = FixedStyle.None;
				dataGrid1.Columns.GetColumnByFieldName("bowl").Fixed = FixedStyle.None;
				dataGrid1.Columns.GetColumnByFieldName("box").Fixed = FixedStyle.None;
				dataGrid1.Columns.GetColumnByFieldName("norm").Fixed = FixedStyle.None;
				dataGrid1.Columns.GetColumnByFieldName("name").Fixed = FixedStyle.None;
				dataGrid1.Columns.GetColumnByFieldName("prod_cate_code").Fixed = FixedStyle.None;
				dataGrid1.Columns.GetColumnByFieldName("code2").Fixed = FixedStyle.None;
				dataGrid1.Columns.GetColumnByFieldName("qty").Fixed = FixedStyle.None;
				dataGrid1.Columns.GetColumnByFieldName("code1").Fixed = FixedStyle.None;
				dataGrid1.Columns.GetColumnByFieldName("code").Fixed = FixedStyle.None;
			}
		}
		#region sgf대리점 버튼 등록/복사 비활성화
		private void WelrarioModeChange()
		{
			// Add and copy are disabled and hidden only when the license flag is set; otherwise
			// the buttons are left as they are.
			if (GVar.License.bWelrarioAgencyYn == false)
			{
				return;
			}

			btnAdd.IsEnabled = false;
			btnCopy.IsEnabled = false;
			btnAdd.Visibility = System.Windows.Visibility.Collapsed;
			btnCopy.Visibility = System.Windows.Visibility.Collapsed;
		}
		#endregion
		#endregion

		#region 상품명트리 검색 관련

		private void txtNameSearch_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				// Handled is not set here, so the Enter key still reaches the text box after the
				// search.
				FindItem();
			}
		}
		#region 검색처리 [private void FindItem()]
		private void FindItem()
		{
			//2차 상품종류 검색 추가  - S //리더 쿼리안에 검색부분 추가
			string _sql;
			// For level-2 categories the name gets the count of visible products appended in
			// brackets. For example, 3 products give name[3], and the tree is matched against that
			// text. name_real keeps the bare name.
			_sql = " select case when a.lv = 2 then concat(a.name ,'[',(";
			_sql += " select count(*) as cnt from product_m as p ";
			_sql += " INNER JOIN product_d AS d ON p.code = d.pcode AND ";
			// Only products with a detail row for the logged-in office are counted; product code 1
			// and hidden products are excluded.
			_sql += " d.ocode = " + GVar.LoginUser.OfficeCode;
			_sql += " AND p.code <> 1  ";
			_sql += " AND p.hidden = 0";
			if (m_bOfficeProdView)
			{ // 가맹점표시 설정에 따라 hidden 처리
				_sql += " AND d.hidden = 0";
			}
			_sql += " where p.prod_cate_code = a.code ";
			_sql += " ),']') else a.name end AS name, a.name as name_real ";
			_sql += " from product_category a";
			// The search text is passed through AddSlashes before it is placed inside the LIKE
			// pattern.
			_sql += " WHERE a.name like '%" + GVar.Db.AddSlashes(txtNameSearch.Text) + "%'";
			_sql += " order by a.code2 asc";
			//2차 상품종류 검색 추가 - E
			DataTable _dt;
			_dt = GVar.Db.GetDataTable(_sql);
			// A fresh array sized to the result count is created on every search, before FindAll
			// reads it.
			m_ProductCategory = new string[_dt.Rows.Count];

			// Sub-containers are expanded first, because ContainerFromItem returns null for tree
			// items whose containers are not generated, and those items would be skipped.
			SearchExpandSubContainers(trvProt);
			//조회된 결과를 활용하여 검색한다.
			for (int i = 0; i < _dt.Rows.Count; i++)
			{
				DataRow _row = _dt.Rows[i];
				foreach (object item in trvProt.Items)
				{
					TreeViewItem treeViewItem = trvProt.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
					if (treeViewItem != null)
						FindAll(treeViewItem, _row["name"].ToString());
				}

				m_ProductCategory[i] = _row["name"].ToString();
				return;
			}
		}

		#endregion

		#region 트리 검색 방법
		private void FindAll(ItemsControl items, string textToFind)
		{
			// _active is set once per call. After a match with a name found in m_ProductCategory,
			// later matches in the same level are not selected either.
			bool _active = true;
			foreach (object item in items.Items)
			{
				ItemsControl childControl = items.ItemContainerGenerator.ContainerFromItem(item) as ItemsControl;
				if (childControl != null)
				{
					// Recursion goes depth-first into each generated child, so nested categories
					// are searched before their parent's header is compared.
					FindAll(childControl, textToFind);
				}
				TreeViewItem childItem = childControl as TreeViewItem;
				if (childItem != null)
				{
					dynamic _header = childItem.Header;
					if (_header.name == textToFind.ToString())
					{
						foreach (string s in m_ProductCategory)
						{
							if (_header.name == s)
								_active = false;
						}
						if (_active)
						{
							// A matching item is both selected and focused, which brings it into
							// view in the tree.
							childItem.IsSelected = true;
							childItem.Focus();
						}
					}
				}
			}
		}
		#endregion

		#region 트리보기 방법 설정
		private void cmbViewTree_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// 바인딩을 이용한 값이 없어질경우 아무런 작업을 하지 않는다
			if (e.RemovedItems.Count == 0 || cmbViewTree.Items.Count == 0)
			{
				return;
			}

			//콤보가 초기화 되면서 m_cfgForm.GetValue("cmbViewTree", "0")를 가져옴
			if (cmbViewTree.SelectedValue != null)
			{
				m_cfgForm.SetValue("cmbViewTree", cmbViewTree.SelectedIndex.ToString());
			}
			else
			{
				// A null selection keeps the stored index, or "0" when none is stored.
				m_cfgForm.SetValue("cmbViewTree", m_cfgForm.GetValue("cmbViewTree", "0"));
			}
			if (Search_type == true)
			{
				// The tree is collapsed and then expanded again, so the new view mode is applied.
				NotExpandSubContainers(trvProt);
				ExpandSubContainers(trvProt);
			}
		}
		#endregion
		#endregion

		#region 상세 이벤트 : 이벤트단가 구하기
		private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
		{
			// The work is queued on the dispatcher, so it runs after the button's own click
			// handling has finished.
			this.Dispatcher.BeginInvoke(new Action(CellButtonClick));
		}

		private void CellButtonClick()
		{
			double _dRetValue = 0;

			if (dataview.FocusedRowHandle < 0)
			{
				return;
			}

			int _nRowIndex = dataGrid1.GetListIndexByRowHandle(dataview.FocusedRowHandle);
			// The focused row handle is mapped to its list index, so the table row matches the
			// focused grid row when the grid is sorted, grouped or filtered.
			DataRow _dr = m_helper.m_dtTable.Rows[_nRowIndex];

			this.Cursor = System.Windows.Input.Cursors.Wait;
			// The wait cursor covers the database lookup only.
			_dRetValue = FnPrice.GetEventPrice
					(GVar.Db, int.Parse(_dr["code"].ToString()), m_parms.Ccode, m_parms.Ocode, m_parms.DealDate, m_parms.BizMode);
			this.Cursor = System.Windows.Input.Cursors.Arrow;

			// A result of -1 from GetEventPrice is shown as 0.
			if (_dRetValue == -1)
			{
				_dRetValue = 0;
			}

			// The format keeps up to five decimals and drops trailing zeros. For example, 12345.6
			// becomes "12,345.6" and 1000 becomes "1,000".
			_dr["eventprice"] = string.Format("{0:#,##0.#####}", _dRetValue);
			// AcceptChanges keeps the computed price from being left as a pending row change.
			_dr.AcceptChanges();

			// Moving to the next row lets the user fetch prices row by row.
			this.dataview.MoveNextRow();
		}
		#endregion

		#region split grid에 포커스가 왔을때 방향키(위,아래)로 상품검색 할 수 있도록
		private void gdSplit1_GotFocus(object sender, RoutedEventArgs e)
		{
			if (chkPriceHide.IsChecked == true)
			{
				// When secondary search is enabled, focus goes to the field chosen by index 0–5;
				// otherwise it goes to the main find box.
				if (bool.Parse(m_cfgForm.GetValue("2차검색여부", false.ToString())) == true)
				{
					switch (GMod.ConvertToInt(m_cfgForm.GetValue("2차검색종류", "0")))
					{
						case 0: txtPname.Focus(); break;       // 상품명
						case 1: txtPnorm.Focus(); break;       // 규격
						case 2: txtRemarks.Focus(); break;     // 상품설명
						case 3: txtLoadplace.Focus(); break;    // 원산지
						case 4:
							// The quantity column gets focus only in multi-quantity view with at
							// least one row; otherwise focus stays where it was.
							if (m_parms.IsMultiQtyView == true && m_helper.m_dtTable != null && m_helper.m_dtTable.Rows.Count > 0)
							{
								this.dataview.Focus();
								this.dataGrid1.CurrentColumn = this.dataGrid1.Columns["qty"];
								this.dataview.Focusable = true;
							}
							break;// 수량
						case 5: txtNameSearch.Focus(); break;  // 상품명찾기

					}
				}
				else
				{
					txtFind.Focus();
				}
			}
		}
		#endregion

		#region 상품 사각박스(임시 영업자)기능
		private void chkShowRectangle_Click(object sender, RoutedEventArgs e)
		{
			m_cfgForm.SetValue("chkShowRectangle", chkShowRectangle.IsChecked.ToString());
			if (chkShowRectangle.IsChecked == true)
			{
				// Single-row selection is used while the box is shown, and multiple-row selection
				// when it is not.
				this.dataGrid1.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.Row;
				this.dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
			}
			else
			{
				this.dataGrid1.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.MultipleRow;
				this.dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
			}
		}
		#endregion

		#region 재고수량을 박스로 환산해주는 기능 CalculateStockQtyToBox
		// _code 가 빈 문자열이면 전체
		private void CalculateStockQtyToBox(string _code = "")
		{
			if (m_helper.m_dtTable == null)
			{
				return;
			}

			// Without a jqty column there is no stock to convert, so the method returns before any
			// refresh.
			if (m_helper.m_dtTable.Columns.Contains("jqty") == false)
			{
				return;
			}

			this.RefreshSheetStock(_code); // 재고수정하여 받아온다

			// 재고0제외 기능 추가
			if (bool.Parse(m_cfgForm.GetValue("재고0제외", false.ToString())) == true)
			{
				// Select returns an array, so rows with zero stock can be removed while it is
				// looped over.
				foreach (DataRow _row in m_helper.m_dtTable.Select("jqty = 0"))
				{
					m_helper.m_dtTable.Rows.Remove(_row);
				}
			}

			int i = 0;
			double _dStockQty = 0;
			double _dBowlCalcQty = 0;
			double _dBoxCalcQty = 0;
			double _dPieceCalcQty = 0;
			int _bowl_pack_qty = 0;
			int _pack_qty = 0;

			if (_code == "")
			{
				// All rows are recalculated when no code is given. Each row's values are reset
				// first, so nothing carries over from the previous row.
				for (i = 0; i < m_helper.m_dtTable.Rows.Count; i++)
				{
					_dStockQty = 0;
					_dBowlCalcQty = 0;
					_dBoxCalcQty = 0;
					_dPieceCalcQty = 0;
					_bowl_pack_qty = 0;
					_pack_qty = 0;

					DataRow _dr = m_helper.m_dtTable.Rows[i];
					_dStockQty = double.Parse(_dr["jqty"].ToString());
					_bowl_pack_qty = GMod.ConvertToInt(_dr["bowlpackqty"].ToString());
					_pack_qty = GMod.ConvertToInt(_dr["packqty"].ToString());

					// With bowls in use, stock is split into box, bowl and piece; otherwise only
					// into box and piece.
					if (GVar.IsBowlUse)
					{
						GMod.CalculateQtyToBox(_dStockQty, _pack_qty, _bowl_pack_qty, out _dBoxCalcQty, out _dBowlCalcQty, out _dPieceCalcQty);

						_dr["bowl_jqty"] = _dBowlCalcQty;
						_dr["box_jqty"] = _dBoxCalcQty;
						_dr["piece_jqty"] = _dPieceCalcQty;
					}
					else
					{
						GMod.CalculateQtyToBox(_dStockQty, _pack_qty, out _dBoxCalcQty, out _dPieceCalcQty);

						_dr["box_jqty"] = _dBoxCalcQty;
						_dr["piece_jqty"] = _dPieceCalcQty;
					}

					_dr.AcceptChanges();
				}
			}
			else
			{
				// Only the first row matching the code is recalculated, and an unknown code does
				// nothing.
				DataRow[] drsList = m_helper.m_dtTable.Select("code = " + _code);
				if (drsList.Length != 0)
				{
                    _dStockQty = double.Parse(drsList[0]["jqty"].ToString());
                    _bowl_pack_qty = GMod.ConvertToInt(drsList[0]["bowlpackqty"].ToString());
                    _pack_qty = GMod.ConvertToInt(drsList[0]["packqty"].ToString());

                    if (GVar.IsBowlUse)
					{
						GMod.CalculateQtyToBox(_dStockQty, _pack_qty, _bowl_pack_qty, out _dBoxCalcQty, out _dBowlCalcQty, out _dPieceCalcQty);

						drsList[0]["bowl_jqty"] = _dBowlCalcQty;
						drsList[0]["box_jqty"] = _dBoxCalcQty;
						drsList[0]["piece_jqty"] = _dPieceCalcQty;
					}
					else
					{
						GMod.CalculateQtyToBox(_dStockQty, _pack_qty, out _dBoxCalcQty, out _dPieceCalcQty);

						drsList[0]["box_jqty"] = _dBoxCalcQty;
						drsList[0]["piece_jqty"] = _dPieceCalcQty;
					}

					drsList[0].AcceptChanges();
				}
			}
		}
        #endregion
    }
}

/*
 * Serves the option controls and toolbar buttons of the product find popup. It covers the sort and
 * maker combos, the Enter key in the search boxes, the options dialog, product copy, column
 * pinning, the per-row event price, the selection mode, zero-stock filtering with the
 * box/bowl/piece split, and SetChangeOption, which re-reads the caller's parameters when the
 * window is reused. Most handlers save their choice into the per-user settings in m_cfgForm,
 * optionally read from m_cfgForm_Parent, and then raise btnQuery's click so its handler runs as if
 * clicked. The flags m_SearchMakerYn and m_bProductSYn stop combo changes made by code from
 * starting an extra query, and SetChangeOption must finish its comparisons against the old m_parms
 * before it overwrites them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;

namespace J3Main
{
    /// <summary>
    ///	상품 정보를 검색할 수 있는 팝업 윈도우
    /// </summary>
    public partial class ProductInformalFindWindow_Quick
    {
        /// <summary>
        /// When "상품명병합" is stored as true, only index 1 is accepted here; any other choice shows a
        /// message and is rolled back to the saved "정렬기준" index.
        /// </summary>
        private void cmbOrderBy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
			// No removed items means this is the combo's first selection, so nothing is saved and
			// no query runs.
			if (e.RemovedItems.Count == 0) return;

			// [20230527] 상품명 병합 체크해제 후 정렬하여 보자
			if ((m_cfgForm.GetValue("상품명병합", bool.FalseString) == bool.TrueString) && (cmbOrderBy.SelectedIndex != 1))
			{
				MsgBox.ShowInformation(this, Properties.Resources.Str05872, GMod.GetApplicationProductName());
				// The handler is detached while the index is restored, so the rollback does not
				// re-enter this method, save again or start a query.
				cmbOrderBy.SelectionChanged -= cmbOrderBy_SelectionChanged;
				// Restores the last saved index, or 0 when nothing is stored; int.Parse throws if
				// the stored text is not a number.
				cmbOrderBy.SelectedIndex = int.Parse(m_cfgForm.GetValue("정렬기준", "0"));
				cmbOrderBy.SelectionChanged += cmbOrderBy_SelectionChanged;
				return;
			}

            // The index is saved as text before the click is raised, so the query handler and the
            // next window session see the new order.
            m_cfgForm.SetValue("정렬기준", cmbOrderBy.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void txtPname_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                // Marking the key handled keeps Enter from being processed further once the query
                // has been started; the two handlers below do the same for their boxes.
                e.Handled = true;
            }
        }

        private void txtPnorm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void txtRemarks_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
			// The merge flag is captured before the dialog so that a change can be detected
			// afterwards.
			bool bBefore = Boolean.Parse(m_cfgForm.GetValue("상품명병합", bool.FalseString)); // 옵션 세팅 전 상품병합관련

            // The dialog receives both config objects, and everything below reads the results back
            // from m_cfgForm and m_cfgForm_Parent.
            ProductFindOptionWindow _findOpttionWindow = new ProductFindOptionWindow(m_cfgForm, m_cfgForm_Parent);
            _findOpttionWindow.Owner = this;
            bool? _bResult = _findOpttionWindow.ShowDialog();

            if (_bResult == true)
            {
                searchLimitBox.Setting(m_cfgForm);


				#region [20230527] 상품명 병합 체크해제 후 정렬하여 보자
				// Only a change of the merge flag queries explicitly here. Setting SelectedIndex
				// to 1 raises cmbOrderBy_SelectionChanged, which passes its merge check at index
				// 1, saves "정렬기준" and raises its own query.
				if (bBefore != Boolean.Parse(m_cfgForm.GetValue("상품명병합", bool.FalseString)))
				{
					if ((m_cfgForm.GetValue("상품명병합", bool.FalseString) == bool.TrueString) && (cmbOrderBy.SelectedIndex != 1))
					{
						cmbOrderBy.SelectedIndex = 1; // 정렬을 상품명 순으로 강제 적용
					}

					btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));                
				}
				else
				{
					if ((m_cfgForm.GetValue("상품명병합", bool.FalseString) == bool.TrueString) && (cmbOrderBy.SelectedIndex != 1))
					{
						cmbOrderBy.SelectedIndex = 1; // 정렬을 상품명 순으로 강제 적용
					}
					
				}
				#endregion
			}
            else
            {
                // Cancelling the dialog leaves the zero-stock box and m_iSelectSort untouched.
                return;
            }

            if (m_cfgForm_Parent != null)
            {
                // The parent's value is read first, with the form's value as its default. For
                // example, if the parent has no "재고0제외" and the form holds "True", the box ends up
                // checked. Any text other than "False", including an empty value, also checks it.
                if (m_cfgForm_Parent.GetValue("재고0제외", m_cfgForm.GetValue("재고0제외", bool.FalseString.ToString()))
                    ==bool.FalseString)
                {
                    // 체크안된 상태로 출력 
                    chkViewZero.IsChecked = false;
                }
                else
                {
                    // 체크된 상태로 출력 
                    chkViewZero.IsChecked = true;
                }
            }
            else
            {
                if (m_cfgForm.GetValue("재고0제외", bool.FalseString.ToString())
                    == bool.FalseString)
                {
                    // 체크안된 상태로 출력 
                    chkViewZero.IsChecked = false;

                }
                else
                {
                    // 체크된 상태로 출력 
                    chkViewZero.IsChecked = true;

                }
            }

            // Re-reads the registration-order setting after the dialog; a missing key gives 0, and
            // non-numeric text throws.
            m_iSelectSort = int.Parse(m_cfgForm.GetValue("상품등록순서", "0"));
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // True means the row is taken from the focused grid row by index; false means it is
            // looked up by key because no row has focus.
            bool _bIsCurrent = true; // false일 경우 포커스를 기존의 포커스를 유지, true일 경우 배열에서의 포커스를 판단

            // 상품복사
            string _code = this.GetRowKey(dataGrid1.View.FocusedRowHandle);
            // With no focused row, the copy still works when exactly one row is selected; that
            // row's "code" becomes the key.
            if (_code == null && dataGrid1.SelectedItems.Count == 1)
            {
                _bIsCurrent = false;
                foreach (DataRowView _rowView in dataGrid1.SelectedItems)
                {
                    _code = _rowView.Row["code"].ToString();
                }
            }

            if (_code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_COPY_SELECT);
                return;
            }

            DataRow _row;
            if(_bIsCurrent)
            {
                // GetListIndexByRowHandle turns the grid's visual row handle into the data-source
                // index, so sorting or filtering in the grid still picks the right DataTable row.
                _row = m_helper.m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(dataGrid1.View.FocusedRowHandle)];
            }
            else
            {
                // Rows.Find searches by the table's primary key, so this path depends on the table
                // having that key set to the code value.
                _row = m_helper.m_dtTable.Rows.Find(_code);
            }

            // set_yn "1" opens the set-product copy window only when m_bSetUseYn is on, "2" is
            // refused with a message, and any other value opens the normal product window. Both
            // windows report back through SaveWindowHandler.
            if (_row["set_yn"].ToString() == "1")
            {
                if (m_bSetUseYn == true)
                {
                    ProductSetSaveWindow _saveWindow = new ProductSetSaveWindow(SaveMode.COPY);
                    _saveWindow.Owner = this.Owner;
					_saveWindow.Code = _code;
					_saveWindow.CallerHandler = SaveWindowHandler;
					
					bool? _bResult = _saveWindow.ShowDialog();

					if (_bResult != null && _bResult == false)
                    {
                        return;
                    }
                }
                else
                {
					MessageBox.Show(Properties.Resources.Str05874, Properties.Resources.Str01055);
                    return;
                }
            }
            else if (_row["set_yn"].ToString() == "2")
            {
				MessageBox.Show(Properties.Resources.Str05873, Properties.Resources.Str01055);
                return;
            }
            else
            {
                ProductSaveWindow _saveWindow = new ProductSaveWindow(SaveMode.COPY);
                _saveWindow.Owner = this.Owner;
                _saveWindow.Code = _code;
                _saveWindow.CallerHandler = SaveWindowHandler;

                bool? _bResult = _saveWindow.ShowDialog();

                if (_bResult != null && _bResult == false)
                {
                    return;
                }
            }
        }

        private string GetRowKey(int _rowHandle)
        {
            // Negative handles, which DevExpress uses for an invalid row or group rows, have no
            // data row, so null is returned.
            if (_rowHandle < 0)
            {
                return null;
            }

            DataRowView _rowView = dataGrid1.GetRow(_rowHandle) as DataRowView;
            // The key column name comes from m_dbObject.KeyField rather than being fixed to
            // "code".
            return _rowView.Row[m_dbObject.KeyField].ToString();
        }

		/// <summary>
		/// Called back by the save windows. It refreshes the saved product and then the products
		/// named in its boru_code and box_code columns.
		/// </summary>
		private void SaveWindowHandler(string _code, SaveMode _saveMode)
		{
			RefreshSheetRow(_code, _saveMode);

			string _sql = "select boru_code from product_m where code = " + GMod.ConvertToInt(_code);
			string _boru_code = GVar.Db.ExecuteScalar(_sql);
			// An empty or null scalar means the product has no linked code, so nothing more is
			// refreshed.
			if (_boru_code != string.Empty && _boru_code != null)
			{
				// A linked product already in the table is refreshed as EDIT, otherwise as ADDNEW.
				// For example, saving code 10 whose boru_code is 25, with 25 already listed, calls
				// RefreshSheetRow("25", EDIT).
				RefreshSheetRow(_boru_code, m_helper.m_dtTable.Select("code = " + _boru_code).Length > 0 ? SaveMode.EDIT : SaveMode.ADDNEW);
			}

			_sql = "select box_code from product_m where code = " + GMod.ConvertToInt(_code);
			string _box_code = GVar.Db.ExecuteScalar(_sql);
			if (_box_code != string.Empty && _box_code != null)
			{
				RefreshSheetRow(_box_code, m_helper.m_dtTable.Select("code = " + _box_code).Length > 0 ? SaveMode.EDIT : SaveMode.ADDNEW);
			}
		}


        private void chkFixColumn_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable, so the stored text is "True", "False" or empty; a null state
            // unpins the columns.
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

        /// <summary>
        /// Pins or unpins the same ten columns on the left. Each field name must exist in the grid,
        /// because GetColumnByFieldName returns null for an unknown name and setting Fixed on it
        /// would throw.
        /// </summary>
        private void SetFixColumn(bool _bFixYn)
        {
            if (_bFixYn)
            {
                dataGrid1.Columns.GetColumnByFieldName("code").Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("code1").Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("qty").Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("code2").Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("prod_cate_code").Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("name").Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("norm").Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("box").Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("bowl").Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("piece").Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("piece").Fixed = DevExpress.Xpf.Grid.FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("bowl").Fixed = DevExpress.Xpf.Grid.FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("box").Fixed = DevExpress.Xpf.Grid.FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("norm").Fixed = DevExpress.Xpf.Grid.FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("name").Fixed = DevExpress.Xpf.Grid.FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("prod_cate_code").Fixed = DevExpress.Xpf.Grid.FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("code2").Fixed = DevExpress.Xpf.Grid.FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("qty").Fixed = DevExpress.Xpf.Grid.FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("code1").Fixed = DevExpress.Xpf.Grid.FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("code").Fixed = DevExpress.Xpf.Grid.FixedStyle.None;
            }
        }

        private void WelrarioModeChange()
        {
            // sgf연동의 경우 신규/복사 관련 버튼을 차단하자
            if (GVar.License.bWelrarioAgencyYn == false)
            {
                return;
            }

            // The buttons are both disabled and collapsed, so neither a click nor a keyboard path
            // can reach them.
            this.btnAdd.IsEnabled = false;
            this.btnCopy.IsEnabled = false;
            this.btnAdd.Visibility = Visibility.Collapsed;
            this.btnCopy.Visibility = Visibility.Collapsed;
        }

        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // BeginInvoke queues the work on the dispatcher, so the editor's own button-click
            // processing finishes before the row is changed and the focus moves.
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick));
        }

        private void CellButtonClick()
        {
			// Works on the focused row only and does nothing when no row has focus.
			Double _iPrice = 0;

            if (dataGrid1.View.FocusedRowHandle < 0)
            {
                return;
            }

            DataRow _row = (dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView).Row;
            this.Cursor = Cursors.Wait;
			// The price depends on the product code and on the caller's customer, office, deal
			// date and business mode taken from m_parms.
			_iPrice = FnPrice.GetEventPrice(GVar.Db, int.Parse(_row["code"].ToString()), m_parms.Ccode, m_parms.Ocode,
				m_parms.DealDate, m_parms.BizMode, true);
            this.Cursor = Cursors.Arrow;

            // A result of -1 is shown as 0.
            if (_iPrice == -1)
            {
                _iPrice = 0;
            }

            // Stored as formatted text: 12345.5 becomes "12,345.5" and 1000 becomes "1,000", with
            // up to five decimals kept.
            _row["eventprice"] = string.Format("{0:#,##0.#####}", _iPrice);

            // AcceptChanges keeps the computed price from marking the row as modified.
            _row.AcceptChanges();

            // Moving to the next row lets the user press the cell button down the list row by row.
            dataview.MoveNextRow();
        }

        private void chkShowRectangle_Click(object sender, RoutedEventArgs e)
        {
            // Saved as text like the other check boxes. Checked uses the Row selection mode, which
            // the help text below describes as block selection by dragging over the row-number
            // column; unchecked uses MultipleRow and keeps the selection when clicking outside the
            // check-box selector.
            m_cfgForm.SetValue("chkShowRectangle", chkShowRectangle.IsChecked.ToString());

            if (chkShowRectangle.IsChecked == true)
            {
                dataGrid1.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.Row;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
            }
            else
            {
                dataGrid1.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.MultipleRow;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
            }
        }

        /// <summary>
        /// An empty _code recomputes every row; otherwise only the first row whose code matches is
        /// recomputed. The table must be loaded and have a jqty column, or nothing happens.
        /// </summary>
        private void CalculateStockQtyToBox(string _code = "")
        {
            if (m_helper.m_dtTable == null)
            {
                return;
            }

            if (m_helper.m_dtTable.Columns.Contains("jqty") == false)
            {
                return;
            }

            // RefreshSheetStock runs first so that jqty is current before rows are filtered and
            // split.
            RefreshSheetStock(_code);

            #region 재고0 체크
            /******************************************************
               User Config Value is set both of m_cfgForm_Parent and m_cfgForm in SetChangeOption method.
               So the values are read as following:
                  a. If we opened this ProductInformalFindWindow_Quick window from Parent window,
                     we will get value from m_cfgForm_Parent.
                  b. Otherwise, we will get initial value from m_cfgForm only.
            */
            bool _bViewZero = false;
            if( m_cfgForm_Parent != null )
            {
                // Same precedence as the options dialog: the parent's setting wins, the form's
                // value is its default, and "False" is used when m_cfgForm is null. bool.Parse
                // throws on text other than true or false.
                _bViewZero = bool.Parse(
                    m_cfgForm_Parent.GetValue( "재고0제외", ( m_cfgForm != null ?
                        m_cfgForm.GetValue( "재고0제외", bool.FalseString.ToString( ) ) : bool.FalseString.ToString( ) ) ) ); ;
            }
            else
            {
                _bViewZero = bool.Parse( m_cfgForm.GetValue( "재고0제외", bool.FalseString.ToString( ) ) );
            }

			if (_bViewZero == true)
			{
				
				// Matching rows are collected into an array before removal, so the Rows collection
				// is not changed while it is being enumerated. Zero-stock rows are removed from
				// the whole table even when a single _code is given.
				DataRow[] _rows = m_helper.m_dtTable.Select("jqty = 0");
				// m_bBtnSelectYn is held true only while the zero-stock rows are being removed.
				m_bBtnSelectYn = true;
				foreach (DataRow _row in _rows)
				{
					m_helper.m_dtTable.Rows.Remove(_row);
				}

				m_bBtnSelectYn = false;
			}

			#endregion

			int i = 0;

            double _dQty = 0;
            double _box_jqty = 0;
            double _bowl_jqty = 0;
            double _piece_jqty = 0;

            int _packqty = 0;
            int _bowlpackqty = 0;


            if (_code == "")
            {
                for (i = 0; i < m_helper.m_dtTable.Rows.Count; i++)
                {
                    _dQty = 0;
                    _box_jqty = 0;
					_bowl_jqty = 0;
					_piece_jqty = 0;

                    _packqty = 0;
                    _bowlpackqty = 0;
                    DataRow _row = m_helper.m_dtTable.Rows[i];
                    // double.Parse throws if jqty is empty, for example when it holds DBNull.
                    _dQty = double.Parse(_row["jqty"].ToString());

					_bowlpackqty = GMod.ConvertToInt(_row["bowlpackqty"].ToString());
					_packqty = GMod.ConvertToInt(_row["packqty"].ToString());

					// With GVar.IsBowlUse, the quantity is split into box, bowl and piece using
					// both pack sizes; otherwise only box and piece are written, and bowl_jqty
					// keeps its earlier value.
					if (GVar.IsBowlUse)
					{
						GMod.CalculateQtyToBox(_dQty, _packqty, _bowlpackqty, out _box_jqty, out _bowl_jqty, out _piece_jqty);
						_row["bowl_jqty"] = _bowl_jqty;
						_row["box_jqty"] = _box_jqty;
						_row["piece_jqty"] = _piece_jqty;
					}
					else
					{
						GMod.CalculateQtyToBox(_dQty, _packqty, out _box_jqty, out _piece_jqty);
						_row["box_jqty"] = _box_jqty;
						_row["piece_jqty"] = _piece_jqty;
					}
                    // AcceptChanges keeps the derived columns from showing as row edits.
                    _row.AcceptChanges();
                }
            }
            else
            {
                // _code is placed straight into the filter expression, so it must be numeric text
                // for the comparison with code to work.
                DataRow[] _rows = m_helper.m_dtTable.Select("code = " + _code);

                if (_rows.Length > 0)
                {
                    _dQty = double.Parse(_rows[0]["jqty"].ToString());

					_bowlpackqty = GMod.ConvertToInt(_rows[0]["bowlpackqty"].ToString());
					_packqty = GMod.ConvertToInt(_rows[0]["packqty"].ToString());

					if (GVar.IsBowlUse)
					{
						GMod.CalculateQtyToBox(_dQty, _packqty, _bowlpackqty, out _box_jqty, out _bowl_jqty, out _piece_jqty);
						_rows[0]["bowl_jqty"] = _bowl_jqty;
						_rows[0]["box_jqty"] = _box_jqty;
						_rows[0]["piece_jqty"] = _piece_jqty;
					}
					else
					{
						GMod.CalculateQtyToBox(_dQty, _packqty, out _box_jqty, out _piece_jqty);
						_rows[0]["box_jqty"] = _box_jqty;
						_rows[0]["piece_jqty"] = _piece_jqty;
					}

                    _rows[0].AcceptChanges();
                }
            }

        }

        private void btnShowRectangleHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(this, "--블록지정기능--\n\n" +
                "1. 좌측 순번이 나오는 필드에 마우스 드래그를\n" +
                "   하면 상품을 다중선택 할 수 있습니다.\n\n" +
                "2. Ctrl버튼 누른 채로는 마우스 드래그가 지원하지 않습니다. \n" +
                "   Ctrl버튼 + 선택은 기존선택값을 유지하고\n" +
                "   추가로 선택을 할수 있는 기능입니다.\n\n" +
                "3. Shift버튼 누른 채로는 마우스 드래그가 지원하지 않습니다. \n" +
                "   Shift버튼 + 선택시 범위선택이 가능합니다. ", "블록지정안내");
        }

        private void cmbMaker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // m_SearchMakerYn is turned off by btnMaker_S_Click while it refills the combo, so
            // those programmatic changes do not query.
            if (m_SearchMakerYn == false)
            {
                return;
            }

            // The first selection and an empty combo neither save a value nor query.
            if (e.RemovedItems.Count == 0 || cmbMaker.Items.Count == 0)
            {
                return;
            }

            // With the AddonAskjay add-on, a change made while the find text is changing does not
            // start a query.
            if (GVar.ConfigDB.AddonAskjay && m_bIsTxtFindChanging == true)
            {
                return;
            }

            // A null selection re-saves the stored maker, or "-1" when none is stored, so the
            // setting is never cleared.
            if (cmbMaker.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbMaker", cmbMaker.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbMaker", m_cfgForm.GetValue("cmbMaker", "-1"));
            }


            // SetChangeOption sets m_bProductSYn, so the first maker change after it is absorbed
            // without a query and clears the flag; later changes query normally.
            if (m_bProductSYn == false)
            {
                this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
            else
            {
                m_bProductSYn = false;
            }
        }


        private void visibleSetOfOfflineMode()
        {
            // Hides add, copy, edit and maker management; unlike WelrarioModeChange, it only
            // collapses the buttons without disabling them.
            this.btnAdd.Visibility = Visibility.Collapsed;
            this.btnCopy.Visibility = Visibility.Collapsed;
            this.btnEdit.Visibility = Visibility.Collapsed;
            this.btnMaker_S.Visibility = Visibility.Collapsed;
        }

        private void btnMaker_S_Click(object sender, RoutedEventArgs e)
        {
            // The management window is owned by this window's owner, not by this popup.
            ProductMakerManageWindow _popup = new ProductMakerManageWindow(ProductMakerOrUnit.MAKER_MANGE, true);
            _popup.Owner = this.Owner;

            bool? _bResult = _popup.ShowDialog();

            if (_bResult == true)
            {
                m_SearchMakerYn = false;
                // Refills the combo while keeping the current value, then selects the maker
                // returned by the dialog and saves it. Because these changes are silenced,
                // RefreshSheet is called directly instead of a query click.
                cmbMaker.Fill(ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL,
                    cmbMaker.SelectedValue);
                cmbMaker.SelectedValue = _popup.Code_Result;
                m_cfgForm.SetValue("cmbMaker", _popup.Code_Result.ToString());
                RefreshSheet();

                m_SearchMakerYn = true;
            }
        }

		public void SetChangeOption(object _parms)
		{
			// The user config is fetched again on each call, so m_cfgForm and m_cfgGrid are
			// replaced with fresh objects before anything reads them.
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

			m_bMPGridChangeYn = false;

            bool bReLoadData = false;
            bool bReComboLoad = false;
            m_bProductSYn = true;

			Params _tempParams;

			// A null argument is treated as an empty Params; any object that is not a Params
			// throws on the cast.
			if (_parms == null)
			{
				_tempParams = new Params("");
			}
			else
			{
				_tempParams = (Params)_parms;
			}

			dataGrid1.UnselectAll();

			// With the Allalor add-on, a change in IsAllalorProdSerch forces a reload; the BizMode
			// check below would force one anyway.
			if (GVar.ConfigDB.AddonAllalor)
			{
				if (m_parms.IsAllalorProdSerch != _tempParams.IsAllalorProdSerch)
				{
					bReLoadData = true;
					m_parms.IsAllalorProdSerch = _tempParams.IsAllalorProdSerch;
				}
				else if (m_parms.BizMode != _tempParams.BizMode)
				{
					bReLoadData = true;
				}
			}

			// Customer, office or business-mode changes reload the data and flag a grid change; a
			// Scode change reloads the data only.
			if (m_parms.BizMode != _tempParams.BizMode)
			{
				bReLoadData = true;
                m_bMPGridChangeYn = true;
			}
			if (m_parms.Ccode != _tempParams.Ccode)
			{
				bReLoadData = true;
                m_bMPGridChangeYn = true;
            }
			if (m_parms.Ocode != _tempParams.Ocode)
			{
				bReLoadData = true;
                m_bMPGridChangeYn = true;
            }
			if (m_parms.Scode != _tempParams.Scode)
			{
				bReLoadData = true;
			}

			// The copies follow the comparisons because each comparison needs the old m_parms
			// values.
			m_parms.BizMode = _tempParams.BizMode;
			m_parms.Ccode = _tempParams.Ccode;
			m_parms.Ocode = _tempParams.Ocode;
			m_parms.Scode = _tempParams.Scode;

			m_parms.Event_Nidx = _tempParams.Event_Nidx;
			m_parms.IsGetByBarCode = _tempParams.IsGetByBarCode;
			m_parms.IsMultiQtyView = _tempParams.IsMultiQtyView;
			m_parms.IsPosInput = _tempParams.IsPosInput;
			m_parms.IsProdSetMulti = _tempParams.IsProdSetMulti;
			m_parms.IsProdSetMulti_BoxManage2 = _tempParams.IsProdSetMulti_BoxManage2;
			m_parms.IsProdSetNoSelect = _tempParams.IsProdSetNoSelect;
			m_parms.IsQtyDefaultZero = _tempParams.IsQtyDefaultZero;
			m_parms.IsRememberProd = _tempParams.IsRememberProd;
			m_parms.IsShopLinkerYn = _tempParams.IsShopLinkerYn;
			m_parms.IsShowBoxData = _tempParams.IsShowBoxData;
			m_parms.IsShowHiddenData = _tempParams.IsShowHiddenData;
			m_parms.IsShowSetData = _tempParams.IsShowSetData;
			m_parms.IsAllowProdAddNew = _tempParams.IsAllowProdAddNew;
			m_parms.DealDate = _tempParams.DealDate;
			m_parms.m_FindResultReturn = _tempParams.m_FindResultReturn;
			m_parms.sCallType = _tempParams.sCallType;
			m_parms.IsPosYn = _tempParams.IsPosYn;
            m_bPOS_YN = m_parms.IsPosYn;

			// mIsStockMoveBox is a separate field taken straight from the new parameters.
			mIsStockMoveBox = _tempParams.IsStockMoveBox;
		
			// POS calls show the dpMaker_pos panel instead of dpMaker.
			if (m_bPOS_YN)
			{
				dpMaker.Visibility = Visibility.Collapsed;
				dpMaker_pos.Visibility = Visibility.Visible;
			}
			else
			{
				dpMaker.Visibility = Visibility.Visible;
				dpMaker_pos.Visibility = Visibility.Collapsed;
			}

			// When no key changed, the find text decides. Old "abc" with new "" reloads to clear
			// the search, any non-empty new text reloads, and "" followed by "" does not. A
			// multi-select change or a table that is not loaded yet also forces a reload.
			if (bReLoadData == false)
			{
                if (m_parms.FindText != "" 
                    && _tempParams.FindText == "")
                {
                    bReLoadData = true;
                }
                else if(_tempParams.FindText != "")
                {
                    bReLoadData = true;
                }
                else
                {
                    bReLoadData = false;
                }

				if (m_parms.IsAllowMultiSelect != _tempParams.IsAllowMultiSelect)
				{
					bReLoadData = true;
				}

				if (m_helper.m_dtTable == null)
				{
					bReLoadData = true;
				}
            }
			
			// Checked before IsAllowMultiSelect is overwritten, because this flag is the only
			// trigger for rebuilding the combos.
			if (m_parms.IsAllowMultiSelect != _tempParams.IsAllowMultiSelect)
			{
				bReComboLoad = true;
			}

			m_parms.IsAllowMultiSelect = _tempParams.IsAllowMultiSelect;
			m_parms.FindText = _tempParams.FindText;

			// An office code of 0 or less falls back to the logged-in user's office.
			if (m_parms.Ocode > 0)
			{
				m_iOcode = m_parms.Ocode;
			}
			else
			{
				m_iOcode = GVar.LoginUser.OfficeCode;
			}	

			GetStorehousesType();

			m_bAllSelected = false;
			m_bAllSelected_Real = false;
			m_bFilterCCode = false;

			// Purchases are restricted to the customer's own products only when all four
			// conditions hold and product_buy already has rows for the login office and that
			// customer; otherwise m_bFilterCCode stays false.
			if (m_parms.BizMode == BizMode.BUY
				&& bool.Parse(GVar.ConfigPC.GetValue("주매입처상품만검색", bool.FalseString)) == true
				&& m_parms.Ccode != 0
				&& GVar.Auth.IsVisibleCustBuyInfo)
			{
				if (GVar.Db.GetRowCount("product_buy", "ocode = " + GVar.LoginUser.OfficeCode + " AND ccode = " + m_parms.Ccode) > 0)
				{
					m_bFilterCCode = true;
				}
			}
			m_parms.UseParentConfig = _tempParams.UseParentConfig;

			// 부모윈도우 저장내역 불러오기
			m_parms.ParentName = _tempParams.ParentName;
			// The parent config ID is the form ID, an underscore and the parent name, so each
			// calling window keeps its own settings. Without the flag or a name, m_cfgForm_Parent
			// is cleared and readers fall back to m_cfgForm.
			if (m_parms.UseParentConfig && !string.IsNullOrEmpty(m_parms.ParentName))
			{
				// 다른 호출창에서 조회재고 컬럼 보이기 처리시 동일하게 불러오기 처리함.
				m_cfgForm_Parent = GMod.GetUserConfig(m_cfgForm.GetID() + "_" + m_parms.ParentName, 1);
			}
			else
			{
				m_cfgForm_Parent = null;
			}

			// ReLoaded runs before ReContentRendered, and a true m_bRefreshYn_Back always forces
			// the data reload passed to it.
			ReLoaded(bReComboLoad);

			// 잔재고 수정후 창 새로고침
			if (m_bRefreshYn_Back)
			{
				bReLoadData = m_bRefreshYn_Back;
			}

			ReContentRendered(bReLoadData);
			
		}
	}
}

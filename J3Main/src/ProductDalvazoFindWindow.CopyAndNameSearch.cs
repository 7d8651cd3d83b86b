/*
 * Handles several user actions in the product search window, all working over the config store
 * m_cfgForm and the loaded product table m_helper.m_dtTable. The option dialog, the fixed-column
 * checkbox, the selection-rectangle checkbox and the maker and view combos write their choices
 * into m_cfgForm, and some of them re-run the search by raising btnQuery's Click event. Copying
 * opens a set or single-product save window for the chosen row, and each save window calls back
 * into SaveWindowHandler, which refreshes that row and the products linked to it. The sum grid
 * narrows the main grid to one category, a name search selects matching nodes in the category
 * tree, and the stock routine splits each row's stock quantity into box, bowl and piece counts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using DevExpress.Xpf.Grid;
using J3Main;
using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// ProductDalvazoFindWindow.ViewRepeat.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductDalvazoFindWindow : Window, IFindWindow
    {

        #region [ 전체옵션설정 ]

        /// <summary>
        /// Applies the option dialog's result. The merge flag is read before the dialog opens
        /// because the dialog writes into the same m_cfgForm, so that early read is the only way to
        /// tell whether the flag changed.
        /// </summary>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            //상품명 병합
            var is_prodmerge = bool.Parse(this.m_cfgForm.GetValue("상품명병합", "false"));

            var _P = new ProductFindOptionWindow(this.m_cfgForm)
            {
                Owner = this
            };
            // ShowDialog returns true only on confirm; false or null (cancel or close) leaves
            // every setting below untouched.
            bool? isOK = _P.ShowDialog();

            if (isOK == true)
            {
                // Lets the search-limit box reread its values from the config the dialog just
                // changed.
                searchLimitBox.Setting(this.m_cfgForm);

                //조회 조건값이 하나라도 변경되면 다시 조회하여 준다.
                if (is_prodmerge != bool.Parse(this.m_cfgForm.GetValue("상품명병합", "false")))
                {
                    // This is a case-sensitive string match against "True", the form
                    // bool.ToString() produces, whereas bool.Parse above accepts either case.
                    if (this.m_cfgForm.GetValue("상품명병합", "false") == true.ToString())
                    {
                        if (this.cmbOrderBy.SelectedIndex != 1)
                        {
                            this.cmbOrderBy.SelectedIndex = 1;
                        }
                    }
                    // RaiseEvent runs btnQuery's Click handlers synchronously, so the re-query
                    // already uses the order index set just above.
                    this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                }
                else
                {
                    // When the merge flag is unchanged, merging still forces order index 1, but no
                    // re-query is started.
                    if (this.m_cfgForm.GetValue("상품명병합", "false") == true.ToString())
                    {
                        if (this.cmbOrderBy.SelectedIndex != 1)
                        {
                            this.cmbOrderBy.SelectedIndex = 1;
                        }
                    }
                }


                // Only the exact text "False" (also the default) clears the checkbox; any other
                // stored value checks it.
                if (this.m_cfgForm.GetValue("재고0제외", false.ToString()) == false.ToString())
                {
                    chkViewZero.IsChecked = false;
                }
                else
                {
                    chkViewZero.IsChecked = true;
                }

                // int.Parse throws if the stored sort setting is not numeric; a missing key yields
                // 0.
                this.m_iSelectSort = int.Parse(this.m_cfgForm.GetValue("상품등록순서", "0"));
            }
        }

        #endregion

        #region [ 복사 ]

        /// <summary>
        /// Copies the chosen product. The focused row comes first; only when no row is focused and
        /// exactly one row is selected is the selected row used. bSingle is true for the
        /// focused-row path and false for the selected-row path.
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            var bSingle = true;

            // 체크박스에 체크되어있는데이터 가져온다
            var cd = GetRowKey(dataGrid1.View.FocusedRowHandle);
            // GetRowKey returns null for a negative handle, meaning no data row is focused.
            if (cd == null && dataGrid1.SelectedItems.Count == 1)
            {
                bSingle = false;
                // Runs at most once, because the condition above requires exactly one selected
                // item.
                foreach (DataRowView obj in dataGrid1.SelectedItems)
                {
                    cd = obj.Row["code"].ToString();
                }
            }

            if (cd == null)
            {
                MessageBox.Show(Properties.Resources.MSG_COPY_SELECT);
                return;
            }

            //Set/단품 구분
            DataRow _row;
            if (bSingle == true)
            {
                // Turns the grid's row handle into a list index so the DataRow can be taken
                // straight from the table by position.
                _row = this.m_helper.m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(dataGrid1.View.FocusedRowHandle)];
            }
            else
            {
                // Rows.Find searches by the table's primary key, so this path needs a primary key
                // on m_dtTable.
                _row = this.m_helper.m_dtTable.Rows.Find(cd);
            }

            //Set일때
            if (_row["set_yn"].ToString() == "1")
            {
                //사용여부를 체크 한다.
                if (this.m_bSetUseYn == true)
                {
                    // set_yn "1" is a set product, which can be copied only when set use is
                    // enabled.
                    ProductSetSaveWindow _P_P_SET = new ProductSetSaveWindow(SaveMode.COPY, 1, "")
                    {
                        Owner = this.Owner,
                        Code = cd,
                        CallerHandler = SaveWindowHandler
                    };

                    _P_P_SET.ShowDialog();

                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str05874, Properties.Resources.Str01055);
                }

                // A set product always ends here, so it never reaches the single-product window
                // below.
                return;
            }

            // set_yn "2" is an option product; it is refused with a message and never copied.
            if (_row["set_yn"].ToString() == "2")
            {
                MessageBox.Show(Properties.Resources.Str05873, Properties.Resources.Str01055);//옵션 상품은 복사할 수 없습니다.
                return;
            }

            //단품일때
            var _P_P = new ProductSaveWindow(SaveMode.COPY)
            {
                Owner = this.Owner,
                Code = cd,
                CallerHandler = this.SaveWindowHandler
            };

            // Any other set_yn value is treated as a single product; once saved, SaveWindowHandler
            // refreshes the grid.
            _P_P.ShowDialog();
        }

        /// <summary>
        /// Returns the key column value of the row at the given handle, or null for a negative
        /// handle.
        /// </summary>
        private string GetRowKey(int _rowHandle)
        {
            if (_rowHandle < 0)
            {
                return null;
            }

            // The key column name comes from m_dbObject.KeyField, not a fixed field, and the row
            // must be a DataRowView.
            return (dataGrid1.GetRow(_rowHandle) as DataRowView).Row[this.m_dbObject.KeyField].ToString();
        }

        #endregion

        #region [ 저장후 재조회/ 포커스 이동 / 현재데이터 갱신 ]

        /// <summary>
        /// Callback passed to the save windows. It refreshes the saved row, then looks up the
        /// product's boru_code and box_code and refreshes those linked products too. For example,
        /// saving code 120 whose box_code is 300, where 300 is not in the grid, ends in
        /// RefreshSheetRow("300", ADDNEW).
        /// </summary>
        void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            //저장/ 갱신한 케이스
            this.RefreshSheetRow(_code, _saveMode);

            //상자 상품이 있으면 상자 세트의 강제갱신을 한다.
            string _query = "select boru_code from product_m where code = " + GMod.ConvertToInt(_code).ToString();
            // The code goes through GMod.ConvertToInt before concatenation, so the SQL receives a
            // plain number.
            string _boroCode = GVar.Db.ExecuteScalar(_query, false);
            // A null or empty result means the product has no linked boru product, so nothing more
            // is refreshed.
            if (_boroCode != String.Empty && _boroCode != null)
            {
                // ADDNEW adds the linked row when it is not yet in the grid; EDIT refreshes it
                // when it is.
                this.RefreshSheetRow(_boroCode, m_helper.m_dtTable.Select("code = " + _boroCode).Length > 0 ? SaveMode.EDIT : SaveMode.ADDNEW);
            }

            //신규는 강제 refresh
            //박스 세트의 강제갱신을 한다.
            _query = "select box_code from product_m where code = " + GMod.ConvertToInt(_code).ToString();
            // Same lookup as above for the box link; it runs whether or not a boru code was found.
            string _boxCode = GVar.Db.ExecuteScalar(_query, false);
            if (_boxCode != String.Empty && _boxCode != null)
            {
                // The linked code is inserted into the filter without quotes, so it must be
                // numeric text.
                this.RefreshSheetRow(_boxCode, m_helper.m_dtTable.Select("code = " + _boxCode).Length > 0 ? SaveMode.EDIT : SaveMode.ADDNEW);
            }
        }

        #endregion

        #region [ 위치변경에 대한 고정칼럼의 변경 ]

        /// <summary>
        /// Saves the checkbox state before applying it so the next load can restore it; a null
        /// (indeterminate) state falls to the unfix branch.
        /// </summary>
        private void chkFixColumn_Click(object sender, RoutedEventArgs e)
        {
            this.m_cfgForm.SetValue("chkFixColumn", chkFixColumn.IsChecked.ToString());

            if (chkFixColumn.IsChecked == true)
            {
                this.SetFixColumn(true);
            }
            else
            {
                this.SetFixColumn(false);
            }
        }

        /// <summary>
        /// Pins ten named columns to the grid's left edge, or unpins them. Each field name must
        /// exist as a grid column, otherwise the null result of the lookup makes the Fixed
        /// assignment throw.
        /// </summary>
        void SetFixColumn(bool _bFixYn)
        {
            if (_bFixYn == true)
            {
                ((dataGrid1.Columns.GetColumnByFieldName("code")) as GridColumn).Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
                ((dataGrid1.Columns.GetColumnByFieldName("code1")) as GridColumn).Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
                ((dataGrid1.Columns.GetColumnByFieldName("qty")) as GridColumn).Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
                ((dataGrid1.Columns.GetColumnByFieldName("code2")) as GridColumn).Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
                ((dataGrid1.Columns.GetColumnByFieldName("prod_cate_code")) as GridColumn).Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
                ((dataGrid1.Columns.GetColumnByFieldName("name")) as GridColumn).Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
                ((dataGrid1.Columns.GetColumnByFieldName("norm")) as GridColumn).Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
                ((dataGrid1.Columns.GetColumnByFieldName("box")) as GridColumn).Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
                ((dataGrid1.Columns.GetColumnByFieldName("bowl")) as GridColumn).Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
                ((dataGrid1.Columns.GetColumnByFieldName("piece")) as GridColumn).Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
            }
            else
            {
                ((dataGrid1.Columns.GetColumnByFieldName("piece")) as GridColumn).Fixed = DevExpress.Xpf.Grid.FixedStyle.None;
                ((dataGrid1.Columns.GetColumnByFieldName("bowl")) as GridColumn).Fixed = DevExpress.Xpf.Grid.FixedStyle.None;
                ((dataGrid1.Columns.GetColumnByFieldName("box")) as GridColumn).Fixed = DevExpress.Xpf.Grid.FixedStyle.None;
                ((dataGrid1.Columns.GetColumnByFieldName("norm")) as GridColumn).Fixed = DevExpress.Xpf.Grid.FixedStyle.None;
                ((dataGrid1.Columns.GetColumnByFieldName("name")) as GridColumn).Fixed = DevExpress.Xpf.Grid.FixedStyle.None;
                ((dataGrid1.Columns.GetColumnByFieldName("prod_cate_code")) as GridColumn).Fixed = DevExpress.Xpf.Grid.FixedStyle.None;
                ((dataGrid1.Columns.GetColumnByFieldName("code2")) as GridColumn).Fixed = DevExpress.Xpf.Grid.FixedStyle.None;
                ((dataGrid1.Columns.GetColumnByFieldName("qty")) as GridColumn).Fixed = DevExpress.Xpf.Grid.FixedStyle.None;
                ((dataGrid1.Columns.GetColumnByFieldName("code1")) as GridColumn).Fixed = DevExpress.Xpf.Grid.FixedStyle.None;
                ((dataGrid1.Columns.GetColumnByFieldName("code")) as GridColumn).Fixed = DevExpress.Xpf.Grid.FixedStyle.None;
            }
        }

        #endregion

        #region [ 합계그리드 컨트롤에 따른 데이터 표시범위변경]

        /// <summary>
        /// Filters the main grid by the row picked in the sum grid. The row whose name equals
        /// resource Str05875 restores the full table; any other name shows only the rows with that
        /// name. Filtered rows are copied into a new DataTable, so in that mode the grid is bound
        /// to a copy, not m_dtTable. Any exception is swallowed, which leaves the grid on whatever
        /// source it last had.
        /// </summary>
        private void dataGridSum_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            try
            {
                //null이면 실행하지 않는다.
                //포커스를 다른 컨트롤로 이동하여도 이벤트가 발생할 수 있기때문에 
                //e.NewItem를 체크하여 준다.
                var rowView = e.NewItem as DataRowView;
                if (rowView == null)
                {
                    return;
                }

                //현재 합계에서 선택된 분류값을 가져온다
                var sCategory = rowView.Row["name"].ToString();

                //데이터 테이블에 값이 있는지 한번 체크한다
                if (m_helper.m_dtTable != null && m_helper.m_dtTable.Rows.Count > 0)
                {
                    // The comparison uses the sum row's name text against a resource string, so
                    // the two must match exactly.
                    if (sCategory == Properties.Resources.Str05875)
                    {
                        //ItemSource에 데이터 테이블을 재지정한다.
                        dataGrid1.ItemsSource = m_helper.m_dtTable;
                    }
                    else
                    {
                        //선택된 분류값을 이용하여 결과 값을 골라낸다
                        var _ds = m_helper.m_dtTable.Select(" name = '" + sCategory.Replace("'", "''") + "'");
                        // With no matching rows the grid keeps its previous ItemsSource rather
                        // than showing an empty list.
                        if (_ds.Length > 0)
                        {
                            //일치하는 값이 있을 경우에 그 값만 데이터 테이블로 구성한다.
                            var _dt = _ds.CopyToDataTable();
                            // CopyToDataTable builds a separate table, so changes made in the grid
                            // here do not reach m_dtTable.
                            dataGrid1.ItemsSource = _dt;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region [ 상품명 검색 이벤트 ]

        /// <summary>
        /// Key.Return is the same key value as Key.Enter, so pressing Enter starts the category
        /// search.
        /// </summary>
        private void txtNameSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.FindItem();
            }
        }

        /// <summary>
        /// Searches category names containing the typed text and selects the matching tree node.
        /// Level-2 categories come back with a bracketed product count, for example "Snacks[12]",
        /// and name_real keeps the bare name. Only the first result row is searched, because the
        /// loop ends with a break.
        /// </summary>
        private void FindItem()
        {
            //상품명[판매상품수] 검색을 하여준다.
            string _query = " select case when a.lv = 2 then concat(a.name ,'[',(";
            _query += " select count(*) as cnt from product_m as p ";

            _query += " INNER JOIN product_d AS d ON p.code = d.pcode AND ";
            // Only products that have a product_d row for the logged-in user's office are counted.
            _query += " d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            // Product code 1 and products hidden at product level are left out of the count.
            _query += " AND p.code <> 1  ";
            _query += " AND p.hidden = 0";
            // With the office product view on, products hidden for the office are also left out of
            // the count.
            if (this.m_bOfficeProdView == true)
            {
                _query += " AND d.hidden = 0";
            }

            _query += " where p.prod_cate_code = a.code ";
            _query += " ),']') else a.name end AS name, a.name as name_real ";
            _query += " from product_category a";

            //급상품 검색상황 확인
            _query += " WHERE a.name like '%" + GVar.Db.AddSlashes(this.txtNameSearch.Text) + "%'";

            // Ordering by code2 decides which category is first and therefore the only one
            // searched.
            _query += " order by a.code2 asc";

            // The search text is passed through GVar.Db.AddSlashes before it is placed inside the
            // LIKE pattern.
            var _dt = GVar.Db.GetDataTable(_query);

            //검색된 데이터 테이블을 가지고 검색을 개시한다.
            this.m_ProductCategory = new string[_dt.Rows.Count];

            // Runs before ContainerFromItem is used below, which returns null for items whose
            // containers have not been generated.
            this.SearchExpandSubContainers(trvProt);

            // m_ProductCategory is sized to the full result count, but with the break only index 0
            // is ever filled; for three results, indexes 1 and 2 stay null.
            for (int i = 0; i < _dt.Rows.Count; i++)
            {
                DataRow _row = _dt.Rows[i];

                foreach (var item in trvProt.Items)
                {
                    // When virtualization is enabled, ItemContainerGenerator.ContainerFromItem() may return null, because the item is not visible as its state has been recycled.
                    var rtvItem = trvProt.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                    if (rtvItem != null)
                    {
                        // The match uses the decorated name, so a level-2 node's Header name must
                        // include the same "[count]" suffix.
                        FindAll(rtvItem, _row["name"].ToString());
                    }
                }


                // The name is stored only after FindAll has run for this row, so during that
                // search the array holds no names.
                this.m_ProductCategory[i] = _row["name"].ToString();

                break;
            }
        }

        /// <summary>
        /// Walks the generated containers depth-first and selects and focuses each TreeViewItem
        /// whose Header name equals the text, unless that name is listed in m_ProductCategory.
        /// _flag is set once per call and never reset, so after one excluded match the later
        /// matches at the same level are skipped as well.
        /// </summary>
        private void FindAll(ItemsControl items, string textToFind)
        {
            bool _flag = true;
            foreach (var item in items.Items)
            {
                // When virtualization is enabled, ItemContainerGenerator.ContainerFromItem() may return null, because the item is not visible as its state has been recycled.
                var treeViewItem = items.ItemContainerGenerator.ContainerFromItem(item) as ItemsControl;

                // Recursion happens before the node itself is checked, so descendants are visited
                // before their parent.
                if (treeViewItem != null)
                {
                    // Recurse into children
                    FindAll(treeViewItem, textToFind);
                }

                var _tree = treeViewItem as TreeViewItem;
                if (_tree != null)
                {
                    // Header is read through dynamic binding; an object with no name member throws
                    // at runtime.
                    if (((dynamic)_tree.Header).name == textToFind)
                    {
                        foreach (string _sCategory in this.m_ProductCategory)
                        {
                            if (((dynamic)_tree.Header).name == _sCategory)
                            {
                                _flag = false;
                            }
                        }

                        if (_flag == true)
                        {
                            // A TreeView holds one selected item, so when several nodes match, the
                            // last one visited stays selected.
                            _tree.IsSelected = true;
                            _tree.Focus();
                        }
                    }
                }
            }
        }

        #endregion


        #region [ 칼럼선택 변경 처리 ]

        /// <summary>
        /// Stores the chosen tree-view index and rebuilds the tree expansion. A change with no
        /// removed items, as during first population, or an empty combo is ignored.
        /// </summary>
        private void cmbViewTree_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbViewTree.Items.Count == 0)
            {
                return;
            }

            if (this.cmbViewTree.SelectedValue != null)
            {
                this.m_cfgForm.SetValue("cmbViewTree", this.cmbViewTree.SelectedIndex.ToString());
            }
            else
            {
                // With no selection, the value already stored (default "0") is written back, so
                // the setting is not cleared.
                this.m_cfgForm.SetValue("cmbViewTree", this.m_cfgForm.GetValue("cmbViewTree", "0"));
            }


            // The tree is collapsed and then expanded again only while Search_type is true.
            if (this.Search_type)
            {
                this.NotExpandSubContainers(trvProt);
                this.ExpandSubContainers(trvProt);
            }
        }

        #endregion

        #region [ 특판금액TextBox를 더블클릭시 ]



        /// <summary>
        /// Queues CellButtonClick on the dispatcher, so it runs after the current click handling
        /// has finished.
        /// </summary>
        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick), null);
        }

        /// <summary>
        /// Fetches the event price for the focused row's product using the window's customer,
        /// office, date and mode parameters, and writes it into the row. For example, 12345.5 is
        /// shown as "12,345.5" and 1000 as "1,000", with up to five decimals kept.
        /// </summary>
        private void CellButtonClick()
        {
            double _examPrice = 0.0;

            if (dataGrid1.View.FocusedRowHandle < 0)
            {
                return;
            }

            //행 데이터를 가지고 온다.
            DataRow _row = (dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView).Row;

            // Wait cursor for the duration of the price lookup; it is reset right after the call
            // returns.
            this.Cursor = Cursors.Wait;
            _examPrice = J3Main.DbObject.FnPrice.GetEventPrice(GVar.Db
                                                                , int.Parse(_row["code"].ToString())
                                                                , this.m_parms.Ccode
                                                                , this.m_parms.Ocode
                                                                , this.m_parms.DealDate
                                                                , this.m_parms.BizMode
                                                                , true);
            this.Cursor = Cursors.Arrow;

            // A result of -1.0 is shown as 0 instead.
            if (_examPrice == -1.0)
            {
                _examPrice = 0.0;
            }

            _row["eventprice"] = string.Format("{0:#,##0.#####}", _examPrice); ;
            // AcceptChanges leaves the row unmarked as modified, so the displayed price does not
            // count as a pending edit.
            _row.AcceptChanges();

            // Moves focus to the next row, so repeated button presses walk down the list.
            this.dataview.MoveNextRow();
        }


        #endregion

        /// <summary>
        /// Persists the checkbox state first. Checked uses single-row selection mode and drops the
        /// selection on a click outside the check column; unchecked allows multiple rows and keeps
        /// the selection.
        /// </summary>
        private void chkShowRectangle_Click(object sender, RoutedEventArgs e)
        {
            this.m_cfgForm.SetValue("chkShowRectangle", chkShowRectangle.IsChecked.ToString());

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

        #region [ 재고량을 박스수로 변경 ]

        /// <summary>
        /// Splits each row's stock quantity jqty into box, bowl and piece counts through
        /// GMod.CalculateQtyToBox. An empty code processes every row; otherwise only rows with that
        /// code. It needs the table loaded with a jqty column and calls RefreshSheetStock first.
        /// </summary>
        private void CalculateStockQtyToBox(string _code = "")
        {
            if (this.m_helper.m_dtTable == null) return;

            if (this.m_helper.m_dtTable.Columns.Contains("jqty") == false)
            {
                return;
            }

            this.RefreshSheetStock(_code);

            // With the zero-stock exclusion on, rows with jqty 0 are removed from the whole table,
            // even when only one code was requested.
            if (bool.Parse(this.m_cfgForm.GetValue("재고0제외", false.ToString())))
            {
                // Select returns a separate array, so removing rows inside the loop does not
                // disturb what is being enumerated.
                DataRow[] _drs = this.m_helper.m_dtTable.Select("jqty = 0");
                foreach (DataRow dr in _drs)
                {
                    this.m_helper.m_dtTable.Rows.Remove(dr);
                }
            }

            int i = 0;
            double _jqty = 0;
            double _bowl_jqty = 0;
            double _box_jqty = 0;
            double _piece_jqty = 0;
            int _bowlpackqty = 0;
            int _packqty = 0;

            if (_code == "")
            {
                for (i = 0; i < this.m_helper.m_dtTable.Rows.Count; i++)
                {
                    // Reset for every row so no value from the previous row is carried over.
                    _bowl_jqty = 0;
                    _box_jqty = 0;
                    _piece_jqty = 0;
                    _jqty = 0;
                    _bowlpackqty = 0;
                    _packqty = 0;

                    DataRow _row = this.m_helper.m_dtTable.Rows[i];
                    // double.Parse throws when jqty is empty or not numeric, so each row needs a
                    // stock value.
                    _jqty = double.Parse(_row["jqty"].ToString());
                    _bowlpackqty = GMod.ConvertToInt(_row["bowlpackqty"].ToString());
                    _packqty = GMod.ConvertToInt(_row["packqty"].ToString());

                    // Bowl users get a three-level split using bowlpackqty; others get box and
                    // piece only, and their bowl_jqty column is not written.
                    if (GVar.IsBowlUse == true)
                    {
                        //보울사용자
                        GMod.CalculateQtyToBox(_jqty, _packqty, _bowlpackqty, out _box_jqty, out _bowl_jqty, out _piece_jqty);
                        _row["bowl_jqty"] = _bowl_jqty;
                        _row["box_jqty"] = _box_jqty;
                        _row["piece_jqty"] = _piece_jqty;
                    }
                    else
                    {
                        //보울미사용자
                        GMod.CalculateQtyToBox(_jqty, _packqty, out _box_jqty, out _piece_jqty);
                        _row["box_jqty"] = _box_jqty;
                        _row["piece_jqty"] = _piece_jqty;
                    }

                    // AcceptChanges keeps these computed values from marking the row as edited.
                    _row.AcceptChanges();
                }
            }
            else
            {
                // The code is placed into the filter unquoted, as in "code = 120", so it must be
                // numeric text.
                DataRow[] _rows = this.m_helper.m_dtTable.Select("code = " + _code);
                if (_rows.Length > 0)
                {
                    // When several rows share the code, only the first one is updated.
                    _jqty = double.Parse(_rows[0]["jqty"].ToString());
                    _bowlpackqty = GMod.ConvertToInt(_rows[0]["bowlpackqty"].ToString());
                    _packqty = GMod.ConvertToInt(_rows[0]["packqty"].ToString());

                    if (GVar.IsBowlUse == true)
                    {
                        //보울사용자
                        GMod.CalculateQtyToBox(_jqty, _packqty, _bowlpackqty, out _box_jqty, out _bowl_jqty, out _piece_jqty);
                        _rows[0]["bowl_jqty"] = _bowl_jqty;
                        _rows[0]["box_jqty"] = _box_jqty;
                        _rows[0]["piece_jqty"] = _piece_jqty;
                    }
                    else
                    {
                        //보울미사용자
                        GMod.CalculateQtyToBox(_jqty, _packqty, out _box_jqty, out _piece_jqty);
                        _rows[0]["box_jqty"] = _box_jqty;
                        _rows[0]["piece_jqty"] = _piece_jqty;
                    }

                    _rows[0].AcceptChanges();
                }
            }

        }


        #endregion

        /// <summary>
        /// Shows fixed help text explaining drag, Ctrl and Shift selection in the grid's row-number
        /// column.
        /// </summary>
        private void btnShowRectangleHelp_Click(object sender, RoutedEventArgs e)
        {
            MjLib.MsgBox.ShowInformation(
                 "--블록지정기능--" + "\n\n"
                + "1. 좌측 순번이 나오는 필드에 마우스 드래그를" + "\n   "
                + "하면 상품을 다중선택 할 수 있습니다.\n\n"
                + "2. Ctrl버튼 누른 채로는 마우스 드래그가 지원하지 않습니다. " + "\n   "
                + "Ctrl버튼 + 선택은 기존선택값을 유지하고" + "\n   "
                + "추가로 선택을 할수 있는 기능입니다.\n\n"
                + "3. Shift버튼 누른 채로는 마우스 드래그가 지원하지 않습니다. " + "\n   "
                + "Shift버튼 + 선택시 범위선택이 가능합니다. "
                , "블록지정안내");
        }

        #region [ 제조사 변경 처리 ]

        /// <summary>
        /// Stores the chosen maker and re-runs the search. Nothing happens until m_SearchMakerYn is
        /// true, and changes with no removed items or an empty combo are ignored.
        /// </summary>
        private void cmbMaker_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (this.m_SearchMakerYn == false)   //조회가 처음일 경우에 조회 하지 않는다
            {
                return;
            }

            if (e.RemovedItems.Count == 0 || this.cmbMaker.Items.Count == 0)
            {
                return;
            }

            //조회 조건값이 하나라도 변경되면 다시 조회하여 준다.

            if (this.cmbMaker.SelectedValue != null)
            {
                this.m_cfgForm.SetValue("cmbMaker", this.cmbMaker.SelectedValue.ToString());
            }
            else
            {
                // With no selection, the stored maker (default "-1") is kept.
                this.m_cfgForm.SetValue("cmbMaker", this.m_cfgForm.GetValue("cmbMaker", "-1"));
            }

            // Runs the query handlers synchronously with the maker just saved.
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        #endregion
    }
}

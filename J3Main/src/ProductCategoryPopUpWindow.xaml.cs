/*
 * Shows product categories as a three-level tree (lv 0, 1 and 2) from product_category in a grid.
 * The user filters by name and picks a row, and in edit mode can also add, edit or delete
 * categories. Search_Grid builds the SQL from GetSqlSelect plus WHERE fragments, loads it into
 * m_dtTable with a primary key, and binds it to dataGrid1. Add, edit and delete either open
 * ProductCategorySaveWindow or call m_dbObject, then re-run the query through btnQuery and refocus
 * rows by looking them up in the reloaded m_dtTable. The hierarchy is carried by code2 prefixes: a
 * level-0 branch is identified by its first 3 characters and a level-1 branch by its first 6.
 */
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using DevExpress.Xpf.Grid;

namespace J3Main
{
    public partial class ProductCategoryPopUpWindow
    {
        #region 타이틀
        /// <summary>
        /// 소모품분류창
        /// </summary>
        #endregion

        #region 전역변수

        /* DB Object */
        private ProductCategoryTable m_dbObject;

        /* 로컬변수 */
        private DataTable m_dtTable;
        /// <summary>
        /// Stays -1 until Window_ContentRendered stores the unfiltered row count of the table;
        /// RefreshDataCount shows it beside the filtered count.
        /// </summary>
        private int m_countAll = -1;
        /// <summary>
        /// The grid config is looked up from the form config's ID in the constructor, so both are
        /// ready before Window_Loaded and InitSpread use them.
        /// </summary>
        private IConfigManager m_cfgForm, m_cfgGrid;
        #endregion

        #region 일반형 프로퍼티
        /// <summary>
        /// INSERT limits picking to level-2 rows in SearchValue, and outside edit mode Search_Grid
        /// also lists only level-2 rows; SEARCH lets any level be picked.
        /// </summary>
        public enum ProductType
        {
            SEARCH,
            INSERT
        }
        public ProductType m_ProductType { get; set; }
        /// <summary>
        /// The three result properties are filled only by SearchValue, just before DialogResult is
        /// set to true, so callers should read them only after a true dialog result.
        /// </summary>
        public int Code_Result { get; set; }
        public string Code2_Result { get; set; }
        public string Code2_Sub_Result { get; set; }
        /// <summary>
        /// Read by Window_Loaded to choose the layout and by the add, edit and delete handlers,
        /// which do nothing when it is false, so it must be set before the window loads.
        /// </summary>
        public bool IsEditMode { get; set; }
        /// <summary>
        /// Set to true after any add, edit or successful delete, and never cleared in this class.
        /// </summary>
        public bool IsValueChanged { get; set; }
        #endregion

        #region 컨트롤 커스텀에 따른 함수 선언

        #region BTN_ADD 추가버튼 FUNCTION
        /// <summary>
        /// Creates a category one level below the focused row. On a level-0 row a Yes answer makes
        /// a level-1 child, while No keeps lv at 0 with an empty parent_code, which creates another
        /// top-level category. A level-1 row always gets a level-2 child, and a level-2 row is
        /// refused because there is no deeper level.
        /// </summary>
        private void btnAdd_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!this.IsEditMode)
            {
                return;
            }

            DataRowView grdRow = dataGrid1.GetFocusedRow() as DataRowView;
            if (grdRow == null)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_NOT_SELECT, "");
                return;
            }

            DataRow selectDataRow = grdRow.Row;
            int selectCode = GMod.ConvertToInt(selectDataRow["code"]);
            SByte lv = Convert.ToSByte(selectDataRow["lv"]);
            string parent_code = "";

            // <추가버튼 누른 후 Type별로 나누기>
            if (lv == 0)
            {
                System.Windows.MessageBoxResult result = MsgBox.ShowYesNo(Properties.Resources.Str14236, Properties.Resources.Str00383, true);
                if (result == System.Windows.MessageBoxResult.Yes)
                {
                    lv++;
                    parent_code = selectCode.ToString();
                }
            }
            else if (lv == 1)
            {
                lv++;
                parent_code = selectCode.ToString();
            }
            else
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str05847);
                return;
            }
            
            DataRow parent = null;
            if (!String.IsNullOrEmpty(parent_code))
            {
                // Rows.Find only works because Search_Grid set a primary key on m_dtTable; parent
                // stays null for a new top-level category.
                parent = m_dtTable.Rows.Find(GMod.ConvertToInt(parent_code));
            }

            // <페이지 열기 (SAVE PAGE, ADD NEW)>
            ProductCategorySaveWindow sheet = new ProductCategorySaveWindow(SaveMode.ADDNEW) { Owner = this };
            sheet.txtLv.Text = lv.ToString();
            sheet.txtParent_code.Text = parent_code;
            // GetCatePath(null) returns an empty string, so a new top-level category starts with
            // an empty path.
            sheet.txtNamePath_Save.Text = GetCatePath(parent);
            // <소모품분류 페이지 끄기 & 리프레시 & 커서이동>
            bool? dlgResult = sheet.ShowDialog();
            // A cancelled or closed save window returns here without refreshing the grid.
            if (dlgResult == null || dlgResult == false)
            {
                return;
            }

            this.IsValueChanged = true;
            // This re-runs Search_Grid, which replaces m_dtTable, so the parent is looked up again
            // below by its code in the new table instead of reusing the old row.
            J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);

            // Here lv is still 0 only when the user answered No, that is, when a top-level
            // category was added; focus then goes to the last grid row.
            if (lv == 0)
            {
                dataGrid1.View.MoveLastRow();
            }
            // 상위 분류 찾아서 포커스 이동
            else if(parent != null)
            {
                // Maps the parent's position in the reloaded DataTable to a grid row handle,
                // because the grid's own sort order can differ from the list order.
                int _index  = m_dtTable.Rows.IndexOf(m_dtTable.Rows.Find(parent["code"]));
                int rowHandle = dataGrid1.GetRowHandleByListIndex(_index);
                dataGrid1.View.FocusedRowHandle = rowHandle;
                dataGrid1.View.IsRowSelected(rowHandle);
            }
        }
        #endregion

        #region BTN_EDIT 고치기버튼 FUNCTION
        /// <summary>
        /// Opens the save window in EDIT mode for the focused row's code, then reloads the grid and
        /// refocuses that code in the new m_dtTable.
        /// </summary>
        private void btnEdit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!this.IsEditMode)
            {
                return;
            }

            #region 포커스 & 변수 선언
            // 널체크
            DataRowView grdRow = dataGrid1.GetFocusedRow() as DataRowView;
            if (grdRow == null)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_NOT_SELECT, "");
                return;
            }
            // 변수 선언
            int code = GMod.ConvertToInt(grdRow.Row["code"]);
            #endregion

            #region 오픈
            // 페이지 열기
            bool? dlgResult = new ProductCategorySaveWindow(SaveMode.EDIT)
            {
                Owner = this,
                Code = code.ToString(),
            }.ShowDialog();

            // 페이지 끄기
            if (dlgResult == null || dlgResult == false)
            {
                return;
            }
            #endregion

            #region 새로고침 & 커서이동
            this.IsValueChanged = true;
            // 새로고침
            J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);

            //수정된 데이터 찾아서 포커스 이동
            int _index = m_dtTable.Rows.IndexOf(m_dtTable.Rows.Find(code));
            // Converts the list index into a grid handle; the lookup above uses the int code
            // against the primary key set in Search_Grid.
            int rowHandle = dataGrid1.GetRowHandleByListIndex(_index);
            dataGrid1.View.FocusedRowHandle = rowHandle;
            dataGrid1.View.IsRowSelected(rowHandle);
            #endregion
        }
        #endregion

        #region BTN_DEL 삭제버튼 FUNCTION

        /// <summary>
        /// Deletes the checked rows together with all their sub-categories. It first checks the
        /// delete permission, then drops any selected row that lies under another selected row,
        /// because the ancestor's recursive delete already covers it. It then counts the distinct
        /// codes involved for the confirmation and the progress bar, and deletes bottom-up with
        /// DeleteTreeRecursive.
        /// </summary>
        private void btnDel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!IsEditMode)
                return;

            if (!GVar.Auth.CheckAuth("ProductCategoryManageWindow", AuthorityType.DEL, false, true, true))
                return;

            var selectedItems = dataGrid1.SelectedItems;
            if (selectedItems == null || selectedItems.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_NOT_SELECT, "");
                return;
            }

            var targetRows = new List<DataRow>();
            foreach (var item in selectedItems)
            {
                if (item is DataRowView view)
                    targetRows.Add(view.Row);
            }

            // 선택된 행 간 조상 관계 필터링 (하위 선택 제거)
            var filteredRows = new List<DataRow>();
            // Collects codes as strings so that each row is counted once in totalCount.
            var allTargetCodes = new HashSet<string>();

            foreach (var row in targetRows)
            {
                SByte lv = Convert.ToSByte(row["lv"]);
                string code2 = row["code2"].ToString();

                // A row is dropped when another selected row has a smaller lv and shares its
                // prefix. Example: a level-0 row with code2 "001…" uses 3 characters, so a
                // selected level-2 row "001002003" starts with "001" and is dropped. A level-1
                // parent uses 6 characters instead.
                bool isDescendant = targetRows.Any(p =>
                {
                    if (ReferenceEquals(p, row)) return false;
                    SByte pLv = Convert.ToSByte(p["lv"]);
                    string pCode2 = p["code2"].ToString();
                    int pLen = pLv == 0 ? 3 : 6;
                    return pLv < lv
                           && pCode2.Length >= pLen
                           && code2.StartsWith(pCode2.Substring(0, pLen));
                });

                if (!isDescendant)
                {
                    filteredRows.Add(row);
                    allTargetCodes.Add(row["code"].ToString());
                    // Descendants come from m_dtTable, that is, from the rows the current query
                    // loaded; DeleteTreeRecursive walks the same table, so the count and the
                    // deletes agree.
                    foreach (var d in GetDescendants(m_dtTable, lv, code2))
                        allTargetCodes.Add(d["code"].ToString());
                }
            }

            // Serves both as the progress bar maximum and as the figure delCompleteCnt is compared
            // against to decide between full and partial success.
            int totalCount = allTargetCodes.Count;

            // Yes=최하위부터 하나씩 삭제 , No=취소
            var result = MsgBox.ShowYesNo(
                string.Format(Properties.Resources.Str05849, totalCount),
                Properties.Resources.Str05853, false);

            // Only an explicit No cancels; any other answer goes on to delete.
            if (result == System.Windows.MessageBoxResult.No)
                return;

            // <진행바>
            this.Cursor = System.Windows.Input.Cursors.Wait;
            var progWin = new MjWpfForms.ProgressDialog();
            progWin.Show(this.Owner, Properties.Resources.Str05848, totalCount);

            // <삭제 진행>
            int delCompleteCnt = 0;
            // Each remaining root is deleted with its subtree, and the shared counter is passed by
            // ref so it totals across all roots.
            foreach (var row in filteredRows)
                DeleteTreeRecursive(row, progWin, ref delCompleteCnt);

            // <진행바 종료>
            progWin.Close();
            this.Cursor = System.Windows.Input.Cursors.Arrow;

            // 최종 메시지 (성공 or 실패)
            if (delCompleteCnt == totalCount)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
            }
            else if (delCompleteCnt > 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str05854, Properties.Resources.Str01055);  // 리스트에서 확인 바람
            }

            // <삭제 성공시 새로고침>
            if (delCompleteCnt > 0)
            {
                this.IsValueChanged = true;
                J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);
            }
        }
        #endregion

        #region GetCatePath: DataRow에서 분류명 경로 문자열 반환
        /// <summary>
        /// Builds the "name1 &gt; name2 &gt; name3" path up to the row's level. Example: a level-1
        /// row with name1 "A" and name2 "B" gives "A &gt; B". A null row, or a lv outside 0–2,
        /// gives an empty string.
        /// </summary>
        private string GetCatePath(DataRow _row)
        {
            string _result = string.Empty;
            if (_row != null)
            {
                switch (Convert.ToSByte(_row["lv"]))
                {
                    case 0:
                        _result = string.Format("{0}", _row["name1"]);
                        break;
                    case 1:
                        _result = string.Format("{0} > {1}", _row["name1"], _row["name2"]);
                        break;
                    case 2:
                        _result = string.Format("{0} > {1} > {2}", _row["name1"], _row["name2"], _row["name3"]);
                        break;
                }
            }
            return _result;
        }
        #endregion

        #region GetDescendants: 현재 행의 모든 하위(자손) DataRow 배열 반환
        /// <summary>
        /// Returns every deeper row sharing the parent's prefix: 3 characters of code2 for level 0
        /// and 6 for level 1. Example: a level-1 row "001002" matches the level-2 row "001002005".
        /// Level-2 rows, an empty code2 or a code2 shorter than the prefix give an empty array, and
        /// rows with a DBNull lv or code2 are skipped.
        /// </summary>
        private DataRow[] GetDescendants(DataTable _dtTable, SByte _lv, string _code2)
        {
            if (_lv >= 2 || string.IsNullOrEmpty(_code2))
                return new DataRow[0];

            int parentPrefixLen = _lv == 0 ? 3 : 6;
            if (_code2.Length < parentPrefixLen)
                return new DataRow[0];

            string prefix = _code2.Substring(0, parentPrefixLen);

            return _dtTable.AsEnumerable()
                .Where(r => r["lv"] != DBNull.Value
                    && r["code2"] != DBNull.Value
                    && Convert.ToInt32(r["lv"]) > _lv
                    && r.Field<string>("code2").StartsWith(prefix))
                .ToArray();
        }
        #endregion

        #region DeleteTreeRecursive: 후위 순회 하위→상위 개별 DB 삭제
        // return: 자신 + 모든 하위가 DB에서 성공적으로 삭제되었는지
        private bool DeleteTreeRecursive(DataRow currentRow, MjWpfForms.ProgressDialog progWin, ref int delCompleteCnt)
        {
            // Deletes in post-order: children first, then this row, and only if every child was
            // deleted, so a failed child keeps all its ancestors in the database. The progress bar
            // advances once for each visited row, including failures. The method returns true only
            // when this row and its whole subtree were deleted.
            SByte lv = Convert.ToSByte(currentRow["lv"]);
            string code2 = currentRow["code2"].ToString();
            string code = currentRow["code"].ToString();

            // 즉시 하위만 자식으로 위임하므로 자식이 전부 성공했는지까지 추적
            bool allChildrenSucceeded = true;

            DataRow[] children = GetImmediateChildren(m_dtTable, lv, code2);
            foreach (DataRow child in children)
            {
                if (!DeleteTreeRecursive(child, progWin, ref delCompleteCnt))
                    allChildrenSucceeded = false;
            }

            // 행 하나 처리마다 진행바 1칸
            progWin.Increase();

            // Because of short-circuiting, DeleteRow is not even called when a child failed.
            if (allChildrenSucceeded && m_dbObject.DeleteRow(code, false))
            {
                delCompleteCnt++;
                return true;
            }
            return false;
        }
        #endregion

        #region GetImmediateChildren: 즉시 하위만 반환 (재귀 위임용)
        /// <summary>
        /// Uses the same prefix rule as GetDescendants but keeps only rows exactly one level deeper
        /// (0 → 1, 1 → 2), so each recursive call in DeleteTreeRecursive descends exactly one
        /// level.
        /// </summary>
        private DataRow[] GetImmediateChildren(DataTable _dtTable, SByte _lv, string _code2)
        {
            if (_lv >= 2 || string.IsNullOrEmpty(_code2))
                return new DataRow[0];

            int parentPrefixLen = _lv == 0 ? 3 : 6;
            if (_code2.Length < parentPrefixLen)
                return new DataRow[0];

            string prefix = _code2.Substring(0, parentPrefixLen);
            int targetLv = _lv + 1;

            return _dtTable.AsEnumerable()
                .Where(r => r["lv"] != DBNull.Value
                    && r["code2"] != DBNull.Value
                    && Convert.ToInt32(r["lv"]) == targetLv
                    && r.Field<string>("code2").StartsWith(prefix))
                .ToArray();
        }
        #endregion

        #endregion

        #region 생성자
        /// <summary>
        /// Only sets up state; the grid data is loaded later, from Window_ContentRendered.
        /// </summary>
        public ProductCategoryPopUpWindow(ProductType _ProductType)
        {
            InitializeComponent();

            //Init and Resource
            m_ProductType = _ProductType;
            m_dbObject = new ProductCategoryTable(GVar.Db);

            //form 설정
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }
        #endregion

        #region Window Event

        /// <summary>
        /// Closes the window when the common load step fails. In edit mode it turns on multi-row
        /// checkbox selection, which btnDel_Click reads through SelectedItems, shows the left menu
        /// and widens the window.
        /// </summary>
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            //Loaded시 공통적으로 수행할 내용
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            if (IsEditMode)
            {
                dataGrid1.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.Row;
                ((TableView)dataGrid1.View).ShowCheckBoxSelectorColumn = true;
                ((TableView)dataGrid1.View).CheckBoxSelectorColumnWidth = 30;
                tbLeftMenu.Visibility = System.Windows.Visibility.Visible;
                this.Width = 530;
            }
            else
            {
                tbLeftMenu.Visibility = System.Windows.Visibility.Collapsed;
                this.Width = 500;
            }

            //그리드 초기화 셋팅
            InitSpread();

            txtName.Focus();
        }

        #region InitSpread
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);
        }
        #endregion

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Counts all rows with an empty filter before the first query, so RefreshDataCount has
            // a total to show, then raises btnQuery's click to load the grid.
            m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName, "", false);
            btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(Button.ClickEvent));
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //창 Close시 공통적으로 수행할 내용
            GMod.WindowClosingCommon(this, m_cfgForm);
            // Saves the window config and the grid layout so the next opening restores them.
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// F2–F5 and Escape act only without modifier keys and are marked handled. The add, edit
        /// and delete shortcuts still pass through the IsEditMode checks in their handlers.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //단축키 설정
            switch (e.Key)
            {
                case Key.F2: //신규
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnAdd);
                        e.Handled = true;
                    }
                    break;

                case Key.F3: //수정
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnEdit);
                        e.Handled = true;
                    }
                    break;

                case Key.F4: //삭제
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    break;

                case Key.F5: //검색
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;

                case Key.Escape: //닫기
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }  //switch
        }  //Window_PreviewKeyDown

        #endregion

        #region BTN_CLOSE 닫기버튼 FUNCTION
        private void btnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        #region UC_RefreshDataCount : 데이터 갯수 새로고침
        /// <summary>
        /// Needs m_dtTable to be loaded, so it is called only after Search_Grid binds the table.
        /// Example: 12345 is shown as "12,345".
        /// </summary>
        private void RefreshDataCount()
        {
            txtDataCntAll.Text = m_countAll.ToString("#,##0");
            txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
        }
        #endregion

        #region QUERY SELECT

        #region BTN_QUERY 검색버튼 FUNCTION
        private void btnQuery_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Search_Grid();
        }
        #endregion

        #region Search_Grid
        /// <summary>
        /// Builds the full query, reloads m_dtTable and rebinds the grid. The keyword condition is
        /// always added, so the WHERE clause is never empty.
        /// </summary>
        private void Search_Grid()
        {
            #region 변수, 초기화
            string select = GetSqlSelect();
            string where = string.Empty;
            // Backslashes are doubled and single quotes doubled before the text goes into LIKE.
            // Example: O'Neil becomes O''Neil.
            string keyword = txtName.Text.Replace("\\", "\\\\").Replace("'", "''");
            #endregion

            #region sql문 세팅
            where += string.Format(" (name like '%{0}%' or ", keyword);
            where += string.Format(" cate2_name like '%{0}%' or ", keyword);
            where += string.Format(" cate1_name like '%{0}%') ", keyword);
            #endregion

            #region 사업장별 지정 분류 설정 체크 되어있으면 해당 사업장에 준하여 노출
            // The office filter applies only when the config flag reads true and
            // ProductCategoryTable reports office-specific categories for the login user's office.
            if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"))
                && J3Main.DbObject.ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode))
            {
                where += getWhereSQL();
            }
            #endregion

            #region 금지옵션
            // When picking for insert outside edit mode, only level-2 rows are listed.
            if (m_ProductType == ProductType.INSERT && !IsEditMode)
            {
                where += " AND lv = 2";
            }
            #endregion

            #region 결합
            // The ORDER BY that follows groups rows by the first 6 characters of code2, then by
            // lv, then by sort cast to unsigned with an empty sort treated as 999, then by
            // characters 7–9 of code2.
            if (where != string.Empty)
            {
                select += " WHERE" + where;
            }
            select += "  ORDER by  substring(code2, 1, 6), lv, CAST(case when sort='' then 999 ELSE sort end AS unsigned), substring(code2, 7, 9) ";
            #endregion

            // The previous table is disposed before it is replaced.
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(select, true, false);
            // The primary key on KeyField is what the Rows.Find calls in btnAdd_Click and
            // btnEdit_Click depend on.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new[] { m_dbObject.KeyField });

            dataGrid1.ItemsSource = m_dtTable;
            RefreshDataCount();

            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }
        }
        #endregion

        #region GetSqlSelect
        /// <summary>
        /// Flattens each row into name1, name2 and name3 by level. A level-0 row puts its own name
        /// in name1; level 1 puts cate1_name first and then its own name; level 2 puts cate1_name,
        /// cate2_name and then its own name. code2_sub is the 3-character, 6-character or full
        /// code2, and name_test indents the name by level.
        /// </summary>
        private string GetSqlSelect()
        {
            #region 변수선언
            string _querySql = string.Empty;                
            int ocode = GVar.LoginUser.OfficeCode;
            #endregion

            #region sql문 세팅
            _querySql = " select " + 
                        "  case lv " + 
                        "  when 0 then name " + 
                        "  when 1 then cate1_name " +
                        "  when 2 then cate1_name " +
                        "  end as  name1, " +
                        "  case lv " + 
                        "  when 0 then '' " +
                        "  when 1 then name "+
                        "  when 2 then cate2_name "+
                        "  end as  name2, " +
                        "  case lv " + 
                        "  when 0 then '' " +
                        "  when 1 then '' " +
                        "  when 2 then name " +
                        "  end as  name3, code, code2,case lv  " +
                        " when 0 then left(code2,3) " +
                        " when 1 then left(code2,6) " +
                        " when 2 then code2 " +
                        " else " +
                        " code2 " +
                        " end as code2_sub , lv, " +
                        " case lv " +
                        " when 0 then name  " +
                        " when 1 then concat('  ',name) " +
                        " when 2 then concat('    ',name) " +
                        " else " +
                        " name " +
                        " end as name_test " +
                        " from product_category ";
            #endregion
            return _querySql;
        }
        #endregion

        #region txtName_KeyDown : 검색어 엔터
        /// <summary>
        /// Pressing Enter in the search box runs the query.
        /// </summary>
        private void txtName_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;
            }
        }
        #endregion

        #region dataview_FocusedRowHandleChanged : 포커스 목록 변경
        /// <summary>
        /// Shows the focused row's path in labPath in the same format as GetCatePath; a lv outside
        /// 0–2 leaves the label unchanged.
        /// </summary>
        private void dataview_FocusedRowHandleChanged(object sender, FocusedRowHandleChangedEventArgs e)
        {
            DataRowView grdRow = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            if (grdRow == null)
            {
                return;
            }

            string name1 = grdRow.Row["name1"].ToString();
            string name2 = grdRow.Row["name2"].ToString();
            string name3 = grdRow.Row["name3"].ToString();
            int lv = int.Parse(grdRow.Row["lv"].ToString());

            if (lv == 0)
            {
                labPath.Content = name1;
            }
            else if (lv == 1)
            {
                labPath.Content = (name1 + " > " + name2);
            }
            else if (lv == 2)
            {
                labPath.Content = (name1 + " > " + name2 + " > " + name3);
            }
        }
        #endregion

        #endregion

        #region DATA GRID EVENT
        /// <summary>
        /// Pressing Enter or double-clicking in the grid picks the focused row through SearchValue.
        /// </summary>
        private void dataGrid1_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                SearchValue();
            }
        }

        private void dataGrid1_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            SearchValue();
        }
        #endregion

        #region Logical Function
        /// <summary>
        /// Returns the focused row to the caller. In INSERT mode only a level-2 row is accepted;
        /// otherwise the message is shown and the window stays open.
        /// </summary>
        private void SearchValue()
        {
            DataRowView grdRow = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            if (grdRow == null)
            {
                return;
            }
            int lv = int.Parse(grdRow.Row["lv"].ToString());

            if (m_ProductType == ProductType.INSERT)
            {
                if (lv != 2)
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str05863);
                    return;
                }
            }

            Code_Result = int.Parse(grdRow.Row["code"].ToString());
            Code2_Result = grdRow.Row["code2"].ToString();
            Code2_Sub_Result = grdRow.Row["code2_sub"].ToString();

            // Setting DialogResult is valid only when the window was opened with ShowDialog; the
            // caller then reads the result properties.
            DialogResult = true;
            Close();
        }
        /// <summary>
        /// Returns an " AND code IN (...)" fragment that is appended after the keyword condition.
        /// The list is the union of the categories assigned to the login office, the level-0 rows
        /// whose 3-character prefix matches an assigned category, and the level-1 rows whose
        /// 6-character prefix matches. The ancestors of assigned categories therefore stay listed,
        /// so their paths remain complete.
        /// </summary>
        private string getWhereSQL()
        {
            string _querySql = string.Empty;
            int myOCode = GVar.LoginUser.OfficeCode;

            _querySql += " AND code IN ( ";
            _querySql += " select prod_cate_code as code from office_x_product_category where ocode = " + myOCode.ToString();
            _querySql += " UNION ALL ";
            _querySql += " SELECT code ";
            _querySql += " FROM product_category ";
            _querySql += " WHERE ";
            _querySql += " LEFT(code2,3) IN ( ";
            _querySql += " SELECT ";
            _querySql += " LEFT(code2,3) ";
            _querySql += " FROM product_category ";
            _querySql += " WHERE code IN ( ";
            _querySql += " select prod_cate_code as code from office_x_product_category where ocode = " + myOCode.ToString(); 
            _querySql += " )) AND lv = 0  ";
            _querySql += " UNION ALL ";
            _querySql += " SELECT code ";
            _querySql += " FROM product_category ";
            _querySql += " WHERE ";
            _querySql += " LEFT(code2,6) IN ( ";
            _querySql += " SELECT ";
            _querySql += " LEFT(code2,6) ";
            _querySql += " FROM product_category ";
            _querySql += " WHERE code IN ( ";
            _querySql += " select prod_cate_code as code from office_x_product_category where ocode = " + myOCode.ToString();
            _querySql += " )) AND lv = 1) ";

            return _querySql;
        }
        #endregion
    }
}

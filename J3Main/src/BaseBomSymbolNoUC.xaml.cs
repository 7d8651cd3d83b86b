/*
 * Builds a bill-of-materials tree from the bomlist table, fills each node with product details,
 * and shows it in a tree grid where users can edit the before and after symbol numbers.
 * RefreshSheet calls GetBomTree, which calls SetTree recursively and runs one query per node. It
 * then matches each tree row to a joined product query, reorders the rows depth-first with unique
 * keys, and optionally filters them by product type and text. Each accepted cell edit is written
 * straight back to bomlist through SaveBomList. A second search box steps focus through matching
 * visible rows, and the Excel button exports the tree view, auto-fits its columns and opens the
 * file.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using System.Data;
using System.Linq;
using System.ComponentModel;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;
using System.Collections.Generic;
using DevExpress.Xpf.Grid.TreeList;
using System;
using System.IO;
using System.Diagnostics;
using DevExpress.XtraPrinting;
using DevExpress.Export;
using System.Runtime.InteropServices;


namespace J3Main {
    /// <summary>
    /// BaseBomSUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class BaseBomSymbolNoUC : MdiChildCommon {
        DataTable m_dtTable = null;
        DataTable m_dtTable_BomList = null;

        /// <summary>
        /// Per-user settings: the form config is keyed by the runtime type name, and the grid
        /// config by the form config's ID.
        /// </summary>
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;

        /// <summary>
        /// Created in Window_Loaded and closed in Window_Closing; RefreshSheet only asks it how
        /// many fields are selected.
        /// </summary>
        FindSetupWindow m_FindSetupWindow = null;

        public BaseBomSymbolNoUC() {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // If LoadedCommon fails, the window closes before any control is filled.
            if(LoadedCommon(m_cfgForm) == false) {
                Close();
                return;
            }

            // Restores the saved product type, defaulting to "-1"; RefreshSheet filters only on
            // values of 0 or more, so the ALL item means no filter.
            cmbProdType.Fill(ProductTypeTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProdType", "-1"));

            InitSpread();

            // The find setup has its own config, keyed by the form ID plus a suffix, so its
            // choices are stored apart from the form's.
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
            m_FindSetupWindow.AddA("code1", Properties.Resources.Str00081, FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow.AddA("name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow.AddA("norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow.AddA("symbol_no_before", "(전)Symbol No.", FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow.AddA("symbol_no_after", "(현)Symbol No.", FindSetupWindow.OperatorType.LIKE);

            // LoadRecentSetting runs after every AddA call, so saved selections can apply to the
            // fields just registered.
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this.Owner;
        }

        private void InitSpread() {
            // The number of decimal places for qty comes from the database-wide quantity setting.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);

            // Customer purchase names are hidden for users who lack the permission to see them.
            if (GVar.Auth.IsVisibleCustBuyInfo == false) {
                dataGrid1.SetColumnHidden("cust_buy_name", true);
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e) {
            // View permission is checked after the content renders and defaults to allowed.
            // Without it, the window closes.
            if (GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, _defaultValue: true, _isShowMsg: false) == false) {
                Close();
                return;
            }

            // Without input permission the tree is read-only, so users cannot start the cell edits
            // that trigger saving.
            if (GVar.Auth.GetValue(GetType().Name, AuthorityType.INPUT, _defaultValue: true) == false) {
                treeView.AllowEditing = false;
            }
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e) {
            m_FindSetupWindow.Close();
            ClosingCommon(m_cfgForm);
        }

        /// <summary>
        /// F5, F8 and Escape act only with no modifier held; with Ctrl, Shift or Alt the key is
        /// left unhandled for other handlers.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            switch (e.Key) {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) {
                        break;
                    }

                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) {
                        break;
                    }

                    ControlsUtil.PerformClick(btnExcel);
                    e.Handled = true;
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) {
                        break;
                    }

                    ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e) {
            ExportTreeListViewToExcel(treeView);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e) {
            // RefreshSheet's early returns come back here, so the cursor is restored on empty
            // results too.
            this.Cursor = Cursors.Wait;

            RefreshSheet();

            this.Cursor = Cursors.Arrow;
        }

        private void RefreshSheet() {
            // Clearing the grid first means an empty or failed query leaves the grid blank instead
            // of showing stale rows.
            m_dtTable = null;
            dataGrid1.ItemsSource = null;

            //tree 구조 만들기
            WaitDialog waitWin = new WaitDialog(this.Owner, Properties.Resources.Str04546);   // 데이터를 조회 중입니다..

            // GetBomTree returns only bomtype, pcode, pscode and level; the columns added below
            // are filled from dtSource by matching.
            DataTable dtBom = GetBomTree();
            if (dtBom == null || dtBom.Rows.Count == 0) {
                waitWin.Close();
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
                return;
            }

            // 컬럼 추가
            dtBom.Columns.Add("code1", typeof(string));
            dtBom.Columns.Add("code2", typeof(string));
            dtBom.Columns.Add("pname", typeof(string));
            dtBom.Columns.Add("pnorm", typeof(string));
            dtBom.Columns.Add("qty", typeof(decimal));
            dtBom.Columns.Add("symbol_no_before", typeof(string));
            dtBom.Columns.Add("symbol_no_after", typeof(string));
            dtBom.Columns.Add("unit", typeof(string));
            dtBom.Columns.Add("maker_name", typeof(string));
            dtBom.Columns.Add("cust_buy_name", typeof(string));
            dtBom.Columns.Add("prod_type_name", typeof(string));
            dtBom.Columns.Add("prod_type", typeof(int));

            // [0] 트리뷰 전용 키 컬럼 추가
            dtBom.Columns.Add("mkey", typeof(string));
            dtBom.Columns.Add("parent_mkey", typeof(string));
            dtBom.Columns.Add("pname_display", typeof(string));

            // 원본 bomlist 데이터 읽기
            string sql = @"SELECT a.bomtype, a.pcode, p2.code AS pscode, p2.code1, p2.code2, p2.name AS pname, p2.norm AS pnorm, a.qty, a.symbol_no_before, a.symbol_no_after, p2.unit, pm.name AS maker_name, c.comp_name AS cust_buy_name, pt.name AS prod_type_name, p2.prod_type FROM product_m AS p2 LEFT JOIN bomlist AS a ON p2.code = a.pscode LEFT JOIN customers AS c ON p2.cust_buy_code = c.code LEFT JOIN product_type AS pt ON p2.prod_type = pt.code LEFT JOIN product_maker AS pm ON p2.maker_code = pm.code ORDER BY a.bomtype, a.pcode, a.pscode";
            // The query starts from product_m and left-joins bomlist, so products that appear in
            // no BOM still come back, with empty bomlist columns.
            DataTable dtSource = GVar.Db.GetDataTable(sql);

            if (dtSource == null || dtSource.Rows.Count == 0) {
                waitWin.Close();
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
                return;
            }

            // bomtree에 정보 채우기
            foreach (DataRow treeRow in dtBom.Rows) {
                // Root rows carry a null pcode, so they are matched only against source rows whose
                // pcode is also null.
                int bomtype = GMod.ConvertToInt(treeRow["bomtype"]);
                int pscode = GMod.ConvertToInt(treeRow["pscode"]);
                int? pcode = treeRow["pcode"] != DBNull.Value ? GMod.ConvertToInt(treeRow["pcode"]) : (int?)null;

                // Each lookup scans dtSource from the start, so the work grows with tree rows
                // times product rows.
                DataRow match = dtSource.AsEnumerable().FirstOrDefault(r =>
                    GMod.ConvertToInt(r["bomtype"]) == bomtype &&
                    GMod.ConvertToInt(r["pscode"]) == pscode &&
                    ((pcode.HasValue && GMod.ConvertToInt(r["pcode"]) == pcode.Value) ||
                     (!pcode.HasValue && r["pcode"] == System.DBNull.Value))
                );

                // pcode가 null인 경우 bomtype + pscode만으로도 매칭되도록 추가 보정
                if (match == null && !pcode.HasValue) {
                    // The fallback ignores bomtype and takes the first row with the same pscode,
                    // in the query's ORDER BY order.
                    match = dtSource.AsEnumerable().FirstOrDefault(r =>
                        GMod.ConvertToInt(r["pscode"]) == pscode
                    );
                }


                // When nothing matches, the detail columns stay DBNull and the row is still shown,
                // with an empty name.
                if (match != null) {
                    treeRow["qty"] = match["qty"];
                    treeRow["symbol_no_before"] = match["symbol_no_before"];
                    treeRow["symbol_no_after"] = match["symbol_no_after"];
                    treeRow["code1"] = match["code1"];
                    treeRow["code2"] = match["code2"];
                    treeRow["pname"] = match["pname"];
                    treeRow["pnorm"] = match["pnorm"];
                    treeRow["unit"] = match["unit"];
                    treeRow["maker_name"] = match["maker_name"];
                    treeRow["cust_buy_name"] = match["cust_buy_name"];
                    treeRow["prod_type_name"] = match["prod_type_name"];
                    treeRow["prod_type"] = match["prod_type"];
                }
            }

            // 트리 정렬 구조 생성
            DataTable treeTable = dtBom.Copy();
            treeTable.Clear();
            // A single counter shared by every recursive call, so each mkey is unique even when
            // the same part appears twice under one parent.
            int idx = 0;

            // GetBomTree adds a sub-assembly's children once for every place that sub-assembly
            // appears, so the child search finds each copy. This set collapses copies that sit
            // under the same parent node.
            HashSet<string> addedKeys = new HashSet<string>();

            // 재귀 순서 정렬 메서드 (최상위가 없고 하위에 존재하는 pcode를 기준으로 정렬)
            void AddTreeRecursive(DataRow sourceRow, string parentMkey) {
                // Example: bomtype 1, level 2, pscode 300, pcode 200 under parent "1_1_200_100_0"
                // gives the key "1_2_300_200_1_1_200_100_0".
                string key = $"{sourceRow["bomtype"]}_{sourceRow["level"]}_{sourceRow["pscode"]}_{sourceRow["pcode"]}_{parentMkey}";
                if (addedKeys.Contains(key)) return;  // 중복 방지
                addedKeys.Add(key);

                DataRow newRow = treeTable.NewRow();
                foreach (DataColumn col in treeTable.Columns) {
                    // Every column exists in both tables, because treeTable was copied from
                    // dtBom's schema.
                    newRow[col.ColumnName] = sourceRow[col.ColumnName];
                }
                // With idx at 5, the mkey is "1_2_300_200_5"; the post-increment leaves idx at 6
                // for the next row.
                string mkey = $"{sourceRow["bomtype"]}_{sourceRow["level"]}_{sourceRow["pscode"]}_{sourceRow["pcode"]}_{idx++}";
                newRow["mkey"] = mkey;
                // Root rows get a DBNull parent so they show at the top level of the tree.
                newRow["parent_mkey"] = string.IsNullOrEmpty(parentMkey) ? (object)DBNull.Value : parentMkey;
                // Example: level 2, pname "Bolt", pnorm "M6" gives the display text "2. Bolt M6".
                newRow["pname_display"] = $"{sourceRow["level"]}. {sourceRow["pname"]} {sourceRow["pnorm"]}";
                treeTable.Rows.Add(newRow);

                // Children are rows one level deeper whose pcode equals this row's pscode within
                // the same bomtype.
                // A part that lists itself as a child, or any cycle of parts, keeps recursing,
                // because each level gets a new parentMkey and so a new key.
                var children = dtBom.AsEnumerable().Where(r =>
                    GMod.ConvertToInt(r["bomtype"]) == GMod.ConvertToInt(sourceRow["bomtype"]) &&
                    GMod.ConvertToInt(r["level"]) == GMod.ConvertToInt(sourceRow["level"]) + 1 &&
                    GMod.ConvertToInt(r["pcode"]) == GMod.ConvertToInt(sourceRow["pscode"])).ToList();
                // Recursing before moving to the next sibling appends each child's whole subtree
                // right after it, so treeTable ends up in depth-first pre-order.
                foreach (var child in children) {
                    AddTreeRecursive(child, mkey);
                }
            }

            // Returns every descendant of the given mkey in pre-order, found by scanning treeTable
            // for rows whose parent_mkey equals it.
            List<DataRow> BuildTreeFromFiltered(string mkey) {
                List<DataRow> result = new List<DataRow>();

                // 현재 mkey를 부모로 가진 자식들을 찾음
                var children = treeTable.AsEnumerable()
                    .Where(r => r["parent_mkey"]?.ToString() == mkey)
                    .ToList();

                foreach (var child in children) {
                    result.Add(child);
                    result.AddRange(BuildTreeFromFiltered(child["mkey"].ToString()));
                }

                // This runs on every call, so the wait dialog closes as soon as the first filtered
                // row's descendants are collected.
                waitWin.Close();
                return result;
            }

            // 최상위 부모 (pcode == null)이면서 하위에 존재하지 않는 행에서 시작
            var roots = dtBom.AsEnumerable().Where(r =>
                r["pcode"] == System.DBNull.Value
                && (!dtBom.AsEnumerable().Any(p =>
                    GMod.ConvertToInt(p["bomtype"]) == GMod.ConvertToInt(r["bomtype"]) &&
                    GMod.ConvertToInt(p["pscode"]) == GMod.ConvertToInt(r["pcode"])))
            ).ToList();

            // Roots are the level-0 rows from GetBomTree, processed in dtBom order, which follows
            // the order of the top-level query.
            foreach (var root in roots) {
                AddTreeRecursive(root, null);
            }


            // 트리 정렬 정보를 화면에 표시
            EnumerableRowCollection<DataRow> query = treeTable.AsEnumerable();
            // Decides whether the grid gets the full treeTable or a new table holding the matches
            // and their descendants.
            bool bFilter = false;

            // 필터1: 품목 타입
            if (cmbProdType.SelectedValue != null && GMod.ConvertToInt(cmbProdType.SelectedValue) >= 0) {
                int prodType = GMod.ConvertToInt(cmbProdType.SelectedValue);
                query = query.Where(r => GMod.ConvertToInt(r["prod_type"]) == prodType);
                bFilter = true;
            }

            // 필터2: 텍스트 검색
            if (!string.IsNullOrEmpty(txtFind.Text) && m_FindSetupWindow.SelCount() > 0) {
                // Only one anchor is applied, and ^ wins. Example: "^abc$" becomes keyword "abc$"
                // with starts-with matching, while "abc$" becomes "abc" with ends-with matching.
                string keyword = txtFind.Text.ToLower(); ;
                bool useStartsWith = false;
                bool useEndsWith = false;

                // ^로 시작하거나 $로 끝나면 해당 옵션을 활성화
                if (txtFind.Text.StartsWith("^")) {
                    keyword = keyword.Substring(1);
                    useStartsWith = true;
                } else if (txtFind.Text.EndsWith("$")) {
                    keyword = keyword.Substring(0, keyword.Length - 1);
                    useEndsWith = true;
                }

                // Each condition tests six columns, all lowercased. DBNull turns into an empty
                // string, so rows without details match only an empty keyword; "^" alone leaves ""
                // and matches every row.
                query = query.Where(r => {
                    // 필드 값을 미리 추출
                    string code1 = r["code1"].ToString().ToLower();
                    string code2 = r["code2"].ToString().ToLower(); ;
                    string pname = r["pname"].ToString().ToLower();
                    string pnorm = r["pnorm"].ToString().ToLower();
                    string symbolNoBefore = r["symbol_no_before"].ToString().ToLower();
                    string symbolNoAfter = r["symbol_no_after"].ToString().ToLower();

                    // 조건에 따라 검색 로직 적용
                    if (useStartsWith) {
                        return code1.StartsWith(keyword) ||
                               pname.StartsWith(keyword) ||
                               pnorm.StartsWith(keyword) ||
                               code2.StartsWith(keyword) ||
                               symbolNoBefore.StartsWith(keyword) ||
                               symbolNoAfter.StartsWith(keyword);
                    } else if (useEndsWith) {
                        return code1.EndsWith(keyword) ||
                               pname.EndsWith(keyword) ||
                               pnorm.EndsWith(keyword) ||
                               code2.EndsWith(keyword) ||
                               symbolNoBefore.EndsWith(keyword) ||
                               symbolNoAfter.EndsWith(keyword);
                    } else {
                        return code1.Contains(keyword) ||
                               pname.Contains(keyword) ||
                               pnorm.Contains(keyword) ||
                               code2.Contains(keyword) ||
                               symbolNoBefore.Contains(keyword) ||
                               symbolNoAfter.Contains(keyword);
                    }
                });
                bFilter = true;
            }

            // The filters run lazily over treeTable's rows when ToList is called here, and the
            // result keeps treeTable's pre-order.
            List<DataRow> filtered = query.ToList();  // 검색 조건에 맞는 행
            if (bFilter) {
                List<DataRow> allRow = new List<DataRow>();  // 검색 조건에 맞는 + 검색조건에 해당하는 자식행
                // Each match brings its whole subtree, but its ancestors are added only if they
                // match too, so a matched child can appear without its parent rows.
                foreach (DataRow row in filtered.Distinct()) {
                    allRow.Add(row);
                    allRow.AddRange(BuildTreeFromFiltered(row["mkey"].ToString()));
                }
                // Distinct drops rows added twice, for example a match that is also a descendant
                // of an earlier match. CopyToDataTable throws on an empty sequence, which is why
                // zero rows sets the source to null.
                var distinctRows = allRow.Distinct().ToList();
                dataGrid1.ItemsSource = (distinctRows.Count > 0) ? System.Data.DataTableExtensions.CopyToDataTable(distinctRows.AsEnumerable()) : null;
            } else {
                dataGrid1.ItemsSource = treeTable;
            }


            waitWin.Close();
        }

        private void cmbProdType_SelectionChanged(object sender, SelectionChangedEventArgs e) {
        }

        /// <summary>
        /// Holds the row handles found by the second search box; curMatchIdx is the position last
        /// focused, and -1 means no search has run for the current text.
        /// </summary>
        List<int> rowMatchIdx = new List<int>();  // 검색어가 포함된 행 인덱스
        int curMatchIdx = -1;     // 검색어 포지션 변수

        private void txtFind2_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return) {
                // The second search works only on rows the main query has already loaded.
                if (dataGrid1.VisibleRowCount == 0) {
                    MessageBox.Show("검색된 결과가 있어야 재검색이 가능합니다.");
                    return;
                }

                string getString = txtFind2.Text.Trim();

                // grid에서 한번도 검색하지 않았다면 초기화
                if (curMatchIdx == -1 || rowMatchIdx.Count == 0) {
                    rowMatchIdx.Clear();
                    curMatchIdx = -1;

                    // 전체 행을 순회하며 검색
                    for (int visibleIdx = 0; visibleIdx < dataGrid1.VisibleRowCount; visibleIdx++) {
                        // Only rows reachable by visible index are examined, and negative handles
                        // are skipped.
                        int rowHandle = dataGrid1.GetRowHandleByVisibleIndex(visibleIdx);  // 숨겨진 행은 -1 반환
                        if (rowHandle >= 0) {
                            if (dataGrid1.GetRow(rowHandle) is DataRowView rowView) {
                                // pname_display includes the level prefix, so a search for "2."
                                // hits every level-2 row. An empty search text matches every row,
                                // because IndexOf("") returns 0.
                                string name = rowView["pname_display"]?.ToString() ?? "";
                                string norm = rowView["pnorm"]?.ToString() ?? "";

                                if (name.IndexOf(getString, StringComparison.OrdinalIgnoreCase) >= 0 ||
                                    norm.IndexOf(getString, StringComparison.OrdinalIgnoreCase) >= 0) {
                                    rowMatchIdx.Add(rowHandle); // rowHandle 저장
                                }
                            }
                        }
                    }
                }

                // 검색어가 포함된 행이 있다면 포커싱
                if (rowMatchIdx.Count > 0) {
                    // Example: handles [4, 9, 15]. The first Enter moves curMatchIdx from -1 to 0
                    // and focuses 4, the third focuses 15, and the fourth wraps to 4.
                    curMatchIdx++;

                    // 마지막 행에 도달하면 처음으로 돌아감
                    if (curMatchIdx >= rowMatchIdx.Count) {
                        curMatchIdx = 0;
                    }

                    // 현재 위치로 포커스 설정
                    dataGrid1.View.FocusedRowHandle = rowMatchIdx[curMatchIdx];
                    dataGrid1.View.ScrollIntoView(rowMatchIdx[curMatchIdx]);
                }
            }
        }

        private void txtFind2_TextChanged(object sender, TextChangedEventArgs e) {
            // 텍스트가 변경될 때 초기화
            rowMatchIdx.Clear();
            curMatchIdx = -1;
        }

        private void TreeListView_CellValueChanged(object sender, TreeListCellValueChangedEventArgs e) {
            // This flag lets the grid change values in code without triggering the lock prompt or
            // a save.
            if (this.dataGrid1.isCellValueChangedNotEvent) {
                return;
            }

            // Columns whose Name is one of these two values end the handler before the lock prompt
            // or the save.
            if (e.Column.Name == "symbol_no_before" || e.Column.Name == "symbom_no_after") {
                return;
            }

            if (e.Node == null) return;
            int rowHandle = e.Node.RowHandle;
            DataRowView rowView = dataGrid1.GetRow(rowHandle) as DataRowView;
            // With the lock on, every edit needs confirmation; answering No writes the old value
            // back into the underlying DataRow.
            if (this.chkLock.IsChecked == true) {
                var result = MessageBox.Show(Properties.Resources.Str05258 + "\n" + Properties.Resources.Str05259 + e.OldValue.ToString(),
                Properties.Resources.Str01055,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);

                if (result == MessageBoxResult.No) {
                    rowView.Row[e.Column.FieldName] = e.OldValue;
                    return;
                }
            }

            // SaveBomList reads the focused row rather than rowHandle, so it relies on the edited
            // row being the focused one.
            bool r = SaveBomList();
            if (r == false) {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                // The database is unchanged on failure, so reverting the cell keeps the grid in
                // step with it.
                rowView.Row[e.Column.FieldName] = e.OldValue;
            }
        }

        private void chkLock_Click(object sender, RoutedEventArgs e) {
            // Saves the lock state as the text of IsChecked, such as "True" or "False".
            m_cfgForm.SetValue("chkLock", chkLock.IsChecked.ToString());
        }

        private bool SaveBomList() {
            try {
                // Without a focused data row nothing is written, and the caller reports failure
                // and reverts the cell.
                if (dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) is DataRowView rowView) {
                } else {
                    return false;
                }

                // Single quotes are doubled to embed the text. Both symbol columns and the updater
                // are written for every bomlist row with this bomtype, pcode and pscode, so
                // duplicate rows share one value.
                string sql = "UPDATE bomlist SET symbol_no_before = '" + rowView["symbol_no_before"].ToString().Replace("'", "''") + "' ";
                sql += ", symbol_no_after = '" + rowView["symbol_no_after"].ToString().Replace("'", "''") + "' ";
                sql += ", data_updater = " + GVar.LoginUser.UserCode.ToString();
                sql += " WHERE bomtype = " + GMod.ConvertToInt(rowView["bomtype"].ToString()).ToString();
                sql += " AND pcode = " + GMod.ConvertToInt(rowView["pcode"].ToString()).ToString();
                sql += " AND pscode = " + GMod.ConvertToInt(rowView["pscode"].ToString()).ToString();
                
                GVar.Db.ExecuteNonQuery(sql);

                // Success means only that no exception was thrown; an UPDATE that hits zero rows
                // also returns true.
                return true;
            } catch (Exception) {
                return false;
            }
        }

        private void ExportTreeListViewToExcel(TreeListView treeListView) {
            if (treeListView == null) return;

            // Yes is the default button; No stops the export before any file is created.
            var index = System.Windows.MessageBox.Show(Properties.Resources.Str04138, Properties.Resources.Str04134, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question, System.Windows.MessageBoxResult.Yes);

            if (index == System.Windows.MessageBoxResult.No) {
                return;
            }

            // 저장 경로 생성
            string dirPath = System.AppDomain.CurrentDomain.BaseDirectory;
            dirPath += "ExpExcel";
            DirectoryInfo diInfo = new DirectoryInfo(dirPath);
            if (diInfo.Exists == false) {
                diInfo.Create();
            }
            // The name is "Exp", a yyMMdd_HHmmss timestamp, the window title in parentheses, and
            // ".xlsx", so exports made in different seconds do not overwrite each other.
            string fileName = dirPath + "\\Exp" + DateTime.Now.ToString("yyMMdd_HHmmss");
            fileName += string.Format("({0})", this.Title);
            fileName += ".xlsx";

            XlsxExportOptionsEx excelOptions = new XlsxExportOptionsEx();
            // DataAware export writes cell values with their data types.
            excelOptions.ExportType = ExportType.DataAware;

            // Excel로 내보내기
            treeListView.ExportToXlsx(fileName, excelOptions);

            // This starts Excel through automation, so Excel must be installed. If it throws, the
            // exception leaves this method and the file is not opened.
            AutoFitExcelColumns(fileName);  // 자동정렬로 조정됨.

            // 파일 열기
            ProcessStartInfo psi = new ProcessStartInfo(fileName);
            psi.UseShellExecute = true;
            // UseShellExecute opens the file with the program Windows has registered for .xlsx.
            Process.Start(psi);
        }

        private void AutoFitExcelColumns(string filePath) {
            // Opens the workbook that was just written, auto-fits every column of the first sheet
            // (Interop collections start at 1), saves, and quits Excel.
            Microsoft.Office.Interop.Excel.Application excelApp = new Microsoft.Office.Interop.Excel.Application();
            Microsoft.Office.Interop.Excel.Workbook workbook = excelApp.Workbooks.Open(filePath);
            Microsoft.Office.Interop.Excel.Worksheet worksheet = workbook.Sheets[1];

            // 자동 열 너비 조정
            worksheet.Cells.EntireColumn.AutoFit();

            // 저장
            workbook.Save();

            // 엑셀 종료
            workbook.Close();
            excelApp.Quit();
        }

        /// <summary>
        /// Enter in the main find box runs the same query as the query button and F5.
        /// </summary>
        private void txtFind_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return) {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e) {
            m_FindSetupWindow.ShowDialog(btnFindSetup, System.Windows.HorizontalAlignment.Center);
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e) {
            MsgBox.ShowInformation("검색 된 결과에서 조건 입력한 값이 상품명 또는 규격에 일치하는 데이터가 있는지 찾는 기능입니다.\n엔터 입력 시 일치하는 데이터가 있으면 해당 라인으로 포커스 이동되며" +
                "한번 더 입력 시 다음 라인으로 포커스 이동합니다.",""); return;
        }

        /// <summary>
        /// Symbol numbers cannot be edited on level-0 rows, which have no pcode and so no bomlist
        /// row for SaveBomList to update.
        /// </summary>
        private void treeView_ShowingEditor(object sender, TreeListShowingEditorEventArgs e) {

            if (e.Column.FieldName == "symbol_no_before" || e.Column.FieldName == "symbol_no_after") {
                if (e.Node == null) return;

                DataRowView row = e.Node.Content as DataRowView;
                if (row == null) return;
                int level = GMod.ConvertToInt(row["level"]);

                if (level == 0) {
                    e.Cancel = true;   // 수정 불가
                }
            }
        }

        /// <summary>
        /// Flattens the tree depth-first from view.Nodes, then moves focus to the node after the
        /// current one; on the last node, or when the focus is not found, nothing happens.
        /// </summary>
        private void MoveToNextNode(TreeListView view) {
            // 전체 트리 정렬 (정렬 적용된 순서대로)
            List<TreeListNode> allNodes = new List<TreeListNode>();

            foreach (var rootNode in view.Nodes) {
                CollectNodesRecursive(rootNode, allNodes);
            }

            // 현재 포커스된 노드
            var current = view.FocusedNode;
            int currentIndex = allNodes.IndexOf(current);

            if (currentIndex < 0 || currentIndex + 1 >= allNodes.Count)
                return;

            // 다음 노드
            var nextNode = allNodes[currentIndex + 1];

            // UI 스레드에서 safe하게 포커스 지정 및 편집 표시
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // BeginInvoke at Input priority runs this after the current key event has
                // finished, so the Enter that triggered the move does not act on the new editor.
                view.FocusedNode = nextNode;
                view.FocusedColumn = view.FocusedColumn;  // 동일 컬럼 유지
                // On a level-0 node, treeView_ShowingEditor cancels this editor for the symbol
                // columns.
                view.ShowEditor(true);
            }), System.Windows.Threading.DispatcherPriority.Input);
        }

        // 정렬된 순서대로 전체 트리 수집 (재귀 DFS)
        private void CollectNodesRecursive(TreeListNode node, List<TreeListNode> list) {
            list.Add(node);
            foreach (var child in node.Nodes) {
                CollectNodesRecursive(child, list);
            }
        }



        /// <summary>
        /// Enter in a symbol column moves to the next node and opens its editor. Both branches mark
        /// the key handled, so the grid's own Enter handling does not run.
        /// </summary>
        private void treeView_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            TreeListView view = sender as TreeListView;
            if (view == null) return;

            if (e.Key == Key.Return) {
                if (view.FocusedColumn == null || view.FocusedNode == null) return;

                string colName = view.FocusedColumn.FieldName;
                if (colName != "symbol_no_before" && colName != "symbol_no_after") return;

                DataRowView row = view.FocusedNode.Content as DataRowView;
                if (row != null) {
                    int level = Convert.ToInt32(row["level"]);
                    e.Handled = true;
                    MoveToNextNode(view);
                } else {
                    e.Handled = true;
                    MoveToNextNode(view);
                }
            }
        }

        /// <summary>
        /// Returns null when no top-level parent exists, and RefreshSheet reports that as zero
        /// rows.
        /// </summary>
        private DataTable GetBomTree() {
            // DataTable 스키마 정의
            DataTable _treeData = new DataTable();
            // SetTree writes "bomtype" into this "bomType" column; DataTable column lookup ignores
            // case when there is no exact match, so both names reach the same column.
            _treeData.Columns.Add("bomType", typeof(int));  // BOM 타입
            _treeData.Columns.Add("pcode", typeof(int));    // 상위 부모 코드
            _treeData.Columns.Add("pscode", typeof(int));   // 하위 부모 코드
            _treeData.Columns.Add("level", typeof(int));    // 계층 레벨

            string sql = string.Empty;

            // 최상위 pcode 조회 SQL
            sql = "SELECT DISTINCT bomtype, pcode FROM bomlist ";
            // Top-level parents are pcodes that never appear as a pscode within the same bomtype;
            // the row-value NOT IN needs a database that supports tuple comparisons.
            sql += " WHERE (bomtype, pcode) NOT IN (SELECT DISTINCT bomtype, pscode FROM bomlist) ";

            DataTable dtTemp = GVar.Db.GetDataTable(sql);
            if (dtTemp == null || dtTemp.Rows.Count == 0) return null;

            // 최상위 부모 코드부터 트리 구성
            foreach (DataRow row in dtTemp.Rows) {
                int bomType = GMod.ConvertToInt(row["bomtype"]);
                int topLevelPcode = GMod.ConvertToInt(row["pcode"]);

                // `_treeData`에 최상위 레벨 추가
                DataRow newRowInfo = _treeData.NewRow();
                newRowInfo["bomType"] = bomType;
                newRowInfo["pcode"] = DBNull.Value;
                newRowInfo["pscode"] = topLevelPcode;
                newRowInfo["level"] = 0; // 최상위 레벨
                _treeData.Rows.Add(newRowInfo);

                // 하위 계층 구성
                SetTree(bomType, topLevelPcode, 1, _treeData); // 하위 계층 조회 시작 (레벨 1)
            }

            return _treeData;
        }

        // 재귀 함수: 계층 구조 구성
        private void SetTree(int iBomtype, int iParentCode, int iCurLevel, DataTable _treeData) {
            DataTable _dtTemp = null;
            string sql = string.Empty;

            // SQL 쿼리 생성
            sql = "SELECT a.bomtype, a.pcode, a.pscode FROM bomlist AS a";
            sql += " WHERE a.bomtype = " + iBomtype.ToString();
            // A negative parent code drops the pcode condition and loads every row of the bomtype.
            if (iParentCode >= 0) {
                sql += " AND a.pcode = " + iParentCode.ToString();
            }

            _dtTemp = GVar.Db.GetDataTable(sql);
            // Recursion stops at parts that have no children in bomlist.
            if (_dtTemp == null || _dtTemp.Rows.Count == 0) return;

            // 현재 레벨의 데이터를 `_treeData`에 추가
            foreach (DataRow row in _dtTemp.Rows) {
                DataRow newRowInfo = _treeData.NewRow();
                newRowInfo["bomtype"] = row["bomtype"];
                newRowInfo["pcode"] = row["pcode"];
                newRowInfo["pscode"] = row["pscode"];
                newRowInfo["level"] = iCurLevel; // 현재 레벨 설정
                _treeData.Rows.Add(newRowInfo);
            }

            // 재귀적으로 하위 레벨 데이터 조회
            foreach (DataRow row in _dtTemp.Rows) {
                int nextBomType = GMod.ConvertToInt(row["bomtype"]);
                // The child's pscode becomes the parent code for the next level down, within the
                // same bomtype.
                int nextPcode = GMod.ConvertToInt(row["pscode"]); // 다음 부모 코드는 현재 pscode
                SetTree(nextBomType, nextPcode, iCurLevel + 1, _treeData);
            }
        }
    }
}

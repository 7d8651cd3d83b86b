/*
 * Keeps the Cafe24 mapping grid of the product window in step with its backing tables and the
 * database. m_dtTable_Cafe24 holds what the grid shows, including a trailing entry row with an
 * empty cafe24_code that is marked Added; grid handlers validate edits, append a fresh entry row
 * once one is filled in, and delete rows through a cell button. AssignData_Cafe24 drops the entry
 * row and reconciles m_dtTable_Product_Cafe24 against the shown rows, setting m_bCafe24Touch on
 * changes. Cafe24IsValid_New checks code pairs against other products in cafe24_prod_link, and
 * DbSaveCafe24 inserts, updates or deletes link rows according to the save mode.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using MjLib;
using MjWpfControls;

namespace J3Main
{
    public partial class ProductSaveWindow : Window
    {
        /// <summary>
        /// Returns false when no mapped rows remain or an exception was reported through
        /// GMod.ExceptionCommon, and true otherwise.
        /// </summary>
        private Boolean AssignData_Cafe24()
        {
            try
            {
                var whereClause = "cafe24_code = ''";

                // Rows with an empty cafe24_code are grid entry rows, not mappings; deleting them
                // and then accepting the changes removes them from the table entirely.
                foreach (DataRow dr in m_dtTable_Cafe24.Select(whereClause).ToArray())
                {
                    dr.Delete();
                }
                m_dtTable_Cafe24.AcceptChanges();

                // This also catches the case where the entry row was the only row.
                if (m_dtTable_Cafe24 == null || m_dtTable_Cafe24.Rows.Count == 0)
                {
                    return false;
                }

                bool isValueTouch = false;

                // Keys are anonymous types, which compare by field values, so Distinct, Contains
                // and Except below match rows on all four columns rather than by reference.
                var dtTable_Cafe24_Displayed_Keys = m_dtTable_Cafe24.AsEnumerable()
                    .Where(r => r.RowState != DataRowState.Deleted)
                    .Select(r => new
                    {
                        C24Kcode = r["c24_kcode"].ToString(),
                        Pcode = r["pcode"].ToString(),
                        Cafe24Code = r["cafe24_code"].ToString(),
                        Code2 = r["code2"].ToString()
                    }).Distinct().ToList();

                var dtTable_Product_Cafe24_Keys = m_dtTable_Product_Cafe24.AsEnumerable()
                    .Where(r => r.RowState != DataRowState.Deleted)
                    .Select(r => new
                    {
                        C24Kcode = r["c24_kcode"].ToString(),
                        Pcode = r["pcode"].ToString(),
                        Cafe24Code = r["cafe24_code"].ToString(),
                        Code2 = r["code2"].ToString()
                    }).Distinct().ToList();

                // 삭제된 항목이 있는지 확인
                var rowsToDelete = m_dtTable_Product_Cafe24.AsEnumerable()
                    .Where(r => r.RowState != DataRowState.Deleted)
                    .Where(r => !dtTable_Cafe24_Displayed_Keys.Contains(new
                    {
                        C24Kcode = r["c24_kcode"].ToString(),
                        Pcode = r["pcode"].ToString(),
                        Cafe24Code = r["cafe24_code"].ToString(),
                        Code2 = r["code2"].ToString()
                    }))
                    .ToList();
                // Product-side rows whose key no longer appears among the shown rows are marked
                // Deleted, not removed, so DbSaveCafe24 can still read their original values.
                // Example: shown (1, 100, "A", "") against product (1, 100, "B", "") deletes the
                // "B" row here and adds an "A" row below.
                foreach (DataRow row in rowsToDelete)
                {
                    row.Delete();
                    isValueTouch = true;
                }

                // 추가된 항목이 있는지 확인
                var rowsToAdd = dtTable_Cafe24_Displayed_Keys.Except(dtTable_Product_Cafe24_Keys).ToList();
                // New rows enter the table in the Added state; only the four key columns are set,
                // so other columns keep their defaults.
                foreach (var r in rowsToAdd)
                {
                    DataRow newRow = m_dtTable_Product_Cafe24.NewRow();
                    newRow["c24_kcode"] = r.C24Kcode;
                    newRow["pcode"] = r.Pcode;
                    newRow["cafe24_code"] = r.Cafe24Code;
                    newRow["code2"] = r.Code2;
                    m_dtTable_Product_Cafe24.Rows.Add(newRow);
                    isValueTouch = true;
                }

                // A reconcile that changes nothing leaves m_bCafe24Touch as it was.
                if (isValueTouch)
                {
                    m_bCafe24Touch = true;
                }
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Appends the entry row the grid uses for typing a new mapping; it is added through
        /// Rows.Add, so it starts in the Added state that CellValueChanged relies on to recognise
        /// it.
        /// </summary>
        private void AddEmptyCafe24Row(DataTable _dataTable, int _c24_kcode)
        {
            DataRow newRow = _dataTable.NewRow();

            newRow["c24_kcode"] = _c24_kcode;

            // A product being added has no code yet, so pcode is set to -1; otherwise the window's
            // Code is converted to an int.
            if (m_saveMode == SaveMode.ADDNEW)
            {
                newRow["pcode"] = -1;
            }
            else
            {
                newRow["pcode"] = GMod.ConvertToInt(Code);
            }

            // An empty cafe24_code marks this row as unfilled: CellValueChanged ignores edits
            // while it stays empty, CellButtonClick_Cafe24 refuses to delete it, and
            // AssignData_Cafe24 and DbSaveCafe24 skip it.
            newRow["cafe24_code"] = "";
            newRow["code2"] = "";

            _dataTable.Rows.Add(newRow);
        }
        /// <summary>
        /// Handles Enter while an editor is open on the pcode, cafe24_code or code2 column, walking
        /// up the visual tree from the view to its MjDataGrid to read the current column.
        /// </summary>
        private void tableView_Cafe24_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return || ((TableView)sender).ActiveEditor == null) { return; }

            if (sender is TableView)
            {
                DependencyObject parent = sender as TableView;

                while (parent != null)
                {
                    if (parent is MjDataGrid) { break; }
                    parent = VisualTreeHelper.GetParent(parent);
                }

                MjDataGrid dataGrid = null;

                MjDataGrid parentGrid = parent as MjDataGrid;
                if (parentGrid != null) { dataGrid = parentGrid; }

                if (!new string[] { "pcode", "cafe24_code", "code2" }.Contains(dataGrid.CurrentColumn.FieldName))
                {
                    return;
                }

                string sFocused = string.Empty;
                string sActiveEditor = string.Empty;

                if (dataGrid.GetFocusedValue() != null)
                {
                    sFocused = dataGrid.GetFocusedValue().ToString();
                }

                if (((TableView)sender).ActiveEditor != null && ((TableView)sender).ActiveEditor.EditValue != null)
                {
                    sActiveEditor = ((TableView)sender).ActiveEditor.EditValue.ToString();
                }

                // When both the focused cell and the editor are empty, the editor value is set to
                // 1 and then back to empty, so the last assignment differs from the previous value
                // and registers as a change even though the cell ends up empty.
                if (sFocused == string.Empty && sActiveEditor == string.Empty)
                {
                    ((TableView)sender).ActiveEditor.EditValue = 1;
                    ((TableView)sender).ActiveEditor.EditValue = string.Empty;
                }
            }
        }
        /// <summary>
        /// Decides per cell whether the editor may open. Once a row has a cafe24_code, its
        /// c24_kcode column is locked; in a row with an empty pcode, every column except pcode is
        /// cancelled.
        /// </summary>
        private void tableView_Cafe24_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            DataRowView drv = (DataRowView)e.Row;

            if (e.Column.FieldName == "c24_kcode" && drv["cafe24_code"].ToString() != "")
            {
                e.Cancel = true;
                return;
            }
            else if (drv["pcode"].ToString() == "" && drv["pcode"].ToString() != "" && e.Column.FieldName == "pcode")
            {
                e.Handled = true;
                return;
            }
            else if (drv["pcode"].ToString() == "" && e.Column.FieldName != "pcode")
            {
                e.Cancel = true;
                return;
            }
        }
        /// <summary>
        /// After an edit in a row with a non-empty cafe24_code, this rejects a duplicate
        /// shop/product code/option code triple, replaces DBNull, appends a new entry row when the
        /// entry row's cafe24_code was filled in, and accepts the row's changes.
        /// </summary>
        private void tableView_Cafe24_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            object value = e.Value;
            var dtRow = ((DataRowView)e.Row).Row;

            if (dtRow["cafe24_code"].ToString() == string.Empty) { return; }

            string sC24Kcode_Dup = dtRow["c24_kcode"].ToString();
            string sCafe24Code_Dup = dtRow["cafe24_code"].ToString();
            string sCode2_Dup = dtRow["code2"].ToString();

            // The other row is compared by reference so the edited row does not match itself, and
            // deleted rows are skipped because their current values cannot be read. Example: two
            // rows for shop 1, both with "P1" and an empty code2, trip this check.
            if (m_dtTable_Cafe24.AsEnumerable().Any(r => r != dtRow && r.RowState != DataRowState.Deleted && r["c24_kcode"].ToString() == sC24Kcode_Dup && r["cafe24_code"].ToString() == sCafe24Code_Dup && r["code2"].ToString() == sCode2_Dup))
            {
                MessageBox.Show("동일한 카페24 쇼핑몰/자체상품코드/옵션코드로 등록된 매핑정보가 있습니다. 입력값을 확인해주세요.", Properties.Resources.Str01055);
                // Only the column just edited is cleared; if that was cafe24_code, the row goes
                // back to being unfilled.
                dtRow[e.Column.FieldName] = string.Empty;
                return;
            }

            if (sender is TableView)
            {
                DependencyObject parent = sender as TableView;

                while (parent != null)
                {
                    if (parent is MjDataGrid) { break; }
                    parent = VisualTreeHelper.GetParent(parent);
                }

                MjDataGrid dataGrid = null;

                MjDataGrid parentGrid = parent as MjDataGrid;
                if (parentGrid != null) { dataGrid = parentGrid; }

                if (dataGrid == null) { return; };


                // 그리드 NULL 값을 기본 끝값으로 변경
                if (value == DBNull.Value)
                {
                    // DBNull is replaced by the database helper's non-null value for the column's
                    // type and written back, so the row does not keep a null in this column.
                    value = GVar.Db.GetDbNotNullValue(m_dtTable_Cafe24.Columns[e.Column.FieldName].DataType);

                    dtRow[e.Column.FieldName] = value;
                }

                // Reference equality catches the same boxed object, and Equals catches equal
                // values such as the same string typed again.
                if (e.OldValue == value || e.OldValue.Equals(value)) { return; }

                int iIndex = dataGrid.GetListIndexByRowHandle(e.RowHandle);

                // The Added state marks the entry row. Filling its cafe24_code appends a new entry
                // row for the same shop; edits to its other columns return early and leave it
                // Added.
                if (dtRow.RowState == DataRowState.Added)
                {
                    if (e.Column.FieldName != "cafe24_code")
                    {
                        return;
                    }

                    AddEmptyCafe24Row(m_dtTable_Cafe24, GMod.ConvertToInt(dtRow["c24_kcode"]));
                }
                // 원본이 없을 경우 수정전 DataRow 상태값 강제 변경
                else if (dtRow.RowState == DataRowState.Unchanged && dtRow.HasVersion(DataRowVersion.Proposed))
                {
                    // EndEdit commits the pending Proposed values so the AcceptChanges below
                    // treats them as current.
                    dtRow.EndEdit();
                }

                // AcceptChanges turns an Added entry row into Unchanged, so only the newest entry
                // row stays Added. Example: typing "P1" in the entry row leaves it Unchanged and
                // adds a fresh empty Added row after it.
                dtRow.AcceptChanges();
            }
        }
        /// <summary>
        /// Runs only after the window has loaded and only when Enter caused the column change;
        /// non-tab-stop columns are skipped by moving to the next cell, which raises this handler
        /// again.
        /// </summary>
        private void dataGrid_Cafe24_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (!IsLoaded) { return; }

            MjDataGrid dataGrid = sender as MjDataGrid;
            if (!(Keyboard.IsKeyDown(Key.Return) || dataGrid.IsEnterKeyPressed)) { return; }

            if (!IsTabStopColumn_Cafe24(e.NewColumn.FieldName, dataGrid))
            {
                dataGrid.View.MoveNextCell();
                return;
            }

            // 연속으로 응답하면 에디터가 뜨지 않아 시간 지연을 두도록 함 
            var timer = new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
            // Starting the timer before subscribing is harmless because Tick is raised later on
            // this same dispatcher thread. The handler stops the timer first, so it fires once and
            // opens the editor only if none is already active.
            timer.Start();
            timer.Tick += (sender2, args) =>
            {
                timer.Stop();

                if (dataGrid.View.ActiveEditor == null) { dataGrid.View.ShowEditor(true); }
                return;
            };
        }
        /// <summary>
        /// A column is a tab stop when the grid exists and has that column, except pt_code_del,
        /// which Enter navigation skips.
        /// </summary>
        private bool IsTabStopColumn_Cafe24(string _fieldName, object _dataGrid)
        {
            bool retValue = true;

            MjDataGrid dataGrid = _dataGrid as MjDataGrid;
            if (dataGrid == null) { return false; }

            if (dataGrid.Columns[_fieldName] == null) { return false; }

            if (_fieldName == "pt_code_del") { retValue = false; }

            return retValue;
        }
      
        /// <summary>
        /// Shows the resource text in an information box titled with the application product name.
        /// </summary>
        private void btnHelpIsBoxOnlyOrd_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(J3Main.Properties.Resources.Str14307, GMod.GetApplicationProductName());
        }

        /// <summary>
        /// Handles the delete button inside a grid cell. BeginInvoke queues the work so it runs
        /// after the current click event finishes, and the button's visual parents are walked up to
        /// the MjDataGrid that hosts it.
        /// </summary>
        private void ButtonEditSettings_Cafe24(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Button btn = sender as Button;
                if (btn == null) { return; }

                DependencyObject parent = btn;

                while (parent != null)
                {
                    if (parent is MjDataGrid) { break; }
                    parent = VisualTreeHelper.GetParent(parent);
                }

                MjDataGrid dataGrid = parent as MjDataGrid;
                if (dataGrid != null)
                {
                    CellButtonClick_Cafe24(dataGrid);
                }
                return;
            }));
        }
        /// <summary>
        /// Removes the focused row from m_dtTable_Cafe24 and then restores an entry row marked
        /// Added.
        /// </summary>
        private void CellButtonClick_Cafe24(object sender)
        {
            MjDataGrid _dataGrid = sender as MjDataGrid;
            if (_dataGrid == null) { return; }

            int iRowHandle = _dataGrid.View.FocusedRowHandle;

            DataTable dtTableData = null;
            int o_c24_kcode = 0;

            dtTableData = m_dtTable_Cafe24;

            // The row is taken from the grid by its focused row handle, so grid sorting and
            // filtering do not change which row is deleted.
            DataRow dr = ((DataRowView)_dataGrid.GetRow(iRowHandle)).Row;
            o_c24_kcode = GMod.ConvertToInt(dr["c24_kcode"]);

            // The entry row has no cafe24_code, so it is never deleted here.
            if (dr["cafe24_code"].ToString() == "") { return; }

            dr.Delete();
            // AcceptChanges removes the Deleted row from the table and leaves every remaining row
            // Unchanged, which SetAdded below requires.
            dtTableData.AcceptChanges();

            m_bCafe24Touch = true;

            if (dtTableData.Rows.Count > 0)
            {
                // Marking the last row Added makes CellValueChanged treat it as the entry row
                // again, matching AddEmptyCafe24Row appending the entry row at the end. If the
                // table is now empty, a new entry row for the same shop is created instead.
                dtTableData.Rows[dtTableData.Rows.Count - 1].SetAdded();
            }
            else
            {
                AddEmptyCafe24Row(dtTableData, o_c24_kcode);
            }

            _dataGrid.View.Focus();
        }

        /// <summary>
        /// Writes the shown mappings for the current product to cafe24_prod_link. Existing links
        /// are read for the login user's office and this product's code, and the rows to save are
        /// built from each shown row that has a cafe24_code.
        /// </summary>
        private void DbSaveCafe24()
        {
            var sqlSelect = "";
            DataTable dtTable_save = null;
            DataTable dtTable = null;

            if (m_dtTable_Cafe24 == null) { return; }

            sqlSelect = "SELECT a.*";
            sqlSelect += " FROM cafe24_prod_link AS a";
            sqlSelect += " INNER JOIN cafe24_key AS b ON a.c24_kcode=b.code";
            sqlSelect += " WHERE b.ocode = " + GVar.LoginUser.OfficeCode;
            sqlSelect += " AND a.pcode = " + GMod.ConvertToInt(Code);
            dtTable = GVar.Db.GetDataTable(sqlSelect);

            if (dtTable == null) { return; }
            if (m_dtTable_Cafe24 == null) { return; }

            dtTable_save = dtTable.Clone();

            for (int i = 0; i < m_dtTable_Cafe24.Rows.Count; i++)
            {
                DataRow dr_Interface = m_dtTable_Cafe24.Rows[i];
                // 쇼핑몰을 선택하지 않은 경우 저장 안함 
                if (dr_Interface["cafe24_code"].ToString() == string.Empty) { continue; }

                // Each saved row takes pcode from the window's Code and records the login user as
                // both creator and updater.
                DataRow dr_Product_Cafe24 = m_dbObject_Product_Cafe24.GetNewRow(dtTable_save);

                dr_Product_Cafe24["c24_kcode"] = dr_Interface["c24_kcode"].ToString();
                dr_Product_Cafe24["pcode"] = Code;
                dr_Product_Cafe24["cafe24_code"] = dr_Interface["cafe24_code"].ToString();
                dr_Product_Cafe24["code2"] = dr_Interface["code2"].ToString();
                dr_Product_Cafe24["data_creator"] = GVar.LoginUser.UserCode;
                dr_Product_Cafe24["data_updater"] = GVar.LoginUser.UserCode;

                dr_Product_Cafe24.AcceptChanges();
            }

            if (dtTable_save.Rows.Count > 0)
            {
                // Adding or copying a product inserts all rows. Otherwise the rows are updated,
                // and then each stored link whose shop, product code and option code triple is
                // missing from the saved rows is deleted one by one; pcode is not compared because
                // both sides belong to this product.
                if (m_saveMode == SaveMode.ADDNEW || m_saveMode == SaveMode.COPY)
                {
                    if (false == m_dbObject_Product_Cafe24.Mutil_Insert(dtTable_save))
                    {
                        MessageBox.Show("카페24 상품 정보를 저장하는 중 오류가 발생하였습니다!", Properties.Resources.Str01055);
                        return;
                    }
                }
                else
                {
                    if (false == m_dbObject_Product_Cafe24.Mutil_Update(dtTable_save))
                    {
                        MessageBox.Show("카페24 상품 정보를 저장하는 중 오류가 발생하였습니다!", Properties.Resources.Str01055);
                    }
                    var rows = dtTable.AsEnumerable().Where(row =>
                        !dtTable_save.AsEnumerable().Any(tableRow =>
                            tableRow["c24_kcode"].ToString() == row["c24_kcode"].ToString() &&
                            tableRow["cafe24_code"].ToString() == row["cafe24_code"].ToString() &&
                            tableRow["code2"].ToString() == row["code2"].ToString()
                        )
                    ).ToList();

                    // 선택된 행들 순회하며 삭제 처리
                    if (rows != null && rows.Count > 0)
                    {
                        foreach (var row in rows)
                        {
                            m_dbObject_Product_Cafe24.Mutil_Delete(int.Parse(row["c24_kcode"].ToString()), int.Parse(Code), row["cafe24_code"].ToString(), row["code2"].ToString());
                        }
                    }
                }
            }
            else if (m_saveMode == SaveMode.EDIT)
            {
                // When there is nothing to save in EDIT mode, links are deleted by comparing
                // m_dtTable_Product_Cafe24 against the shown rows on trimmed four-column keys
                // instead.
                DataTable dtDeleteTable = m_dtTable_Product_Cafe24.Clone();

                // dtTable_Cafe24에 남아 있는 항목들의 키 값 저장
                var remainingRows = m_dtTable_Cafe24.AsEnumerable()
                    .Select(r => new
                    {
                        C24Kcode = r["c24_kcode"].ToString().Trim(),
                        Pcode = r["pcode"].ToString().Trim(),
                        Cafe24Code = r["cafe24_code"].ToString().Trim(),
                        Code2 = r["code2"].ToString().Trim()
                    })
                    .ToList();

                foreach (DataRow row in m_dtTable_Product_Cafe24.Rows)
                {
                    // A Deleted row's Current version cannot be read, so its Original values are
                    // used; rows marked Deleted by AssignData_Cafe24 still yield their keys this
                    // way.
                    DataRowVersion targetVersion = row.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;

                    string c24Kcode = row["c24_kcode", targetVersion].ToString().Trim();
                    string pcode = row["pcode", targetVersion].ToString().Trim();
                    string cafe24Code = row["cafe24_code", targetVersion].ToString().Trim();
                    string code2 = row["code2", targetVersion].ToString().Trim();

                    var match = remainingRows.FirstOrDefault(k =>
                        k.C24Kcode == c24Kcode && k.Pcode == pcode && k.Cafe24Code == cafe24Code && k.Code2 == code2
                    );

                    // Rows whose key is not found among the shown rows are copied into
                    // dtDeleteTable, whose schema comes from Clone, and removed in a single
                    // Mutil_Delete call.
                    if (match == null)
                    {
                        DataRow newRow = dtDeleteTable.NewRow();
                        newRow["c24_kcode"] = row["c24_kcode", targetVersion];
                        newRow["pcode"] = row["pcode", targetVersion];
                        newRow["cafe24_code"] = row["cafe24_code", targetVersion];
                        newRow["code2"] = row["code2", targetVersion];
                        dtDeleteTable.Rows.Add(newRow);
                    }
                }

                m_dbObject_Product_Cafe24.Mutil_Delete(dtDeleteTable);
            }
        }

        /// <summary>
        /// Returns false at the first product-side row whose shop, product code and option code
        /// combination already exists in cafe24_prod_link under a different pcode, after showing a
        /// message. Rows without a code2 are not checked.
        /// </summary>
        private Boolean Cafe24IsValid_New() 
        {
            string sMessage = string.Empty;
            string sql = string.Empty;

            for (int i = 0; i < m_dtTable_Product_Cafe24.Rows.Count; i++)
            {
                DataRow dr_Interface = m_dtTable_Product_Cafe24.Rows[i];

                if (dr_Interface.RowState == DataRowState.Deleted) { continue; }
                if (dr_Interface["code2"].ToString() == "") { continue; }

                // Single quotes in the two text codes are doubled so they stay inside the SQL
                // string literals, while the shop and product values go through GMod.ConvertToInt.
                sql = string.Format(" SELECT * FROM {0} WHERE c24_kcode = {1} AND pcode <> {2} AND cafe24_code = '{3}' AND code2 = '{4}' ",
                    new object[] {
                        "cafe24_prod_link",
                        GMod.ConvertToInt(dr_Interface["c24_kcode"]),
                        GMod.ConvertToInt(dr_Interface["pcode"]),
                        dr_Interface["cafe24_code"].ToString().Replace("'", "''"),
                        dr_Interface["code2"].ToString().Replace("'", "''"),
                    });

                //DB 조회
                var dt_Cafe24_Prod = GVar.Db.GetDataTable(sql);
                if (dt_Cafe24_Prod != null && dt_Cafe24_Prod.Rows.Count > 0)
                {
                    sMessage = " 상품정보에 등록하신 카페24 상품코드/옵션코드 조합은 이미 다른 상품에 등록되어 있습니다. 확인 후 다시 등록해주십시오 ";
                    sMessage += "\n카페24 상품코드 : " + dr_Interface["cafe24_code"].ToString();
                    sMessage += "\n카페24 옵션코드 : " + dr_Interface["code2"].ToString();

                    if (!string.IsNullOrEmpty(sMessage))
                    {
                        MessageBox.Show(sMessage);
                        return false;
                    }
                }
            }

            return true;
        }
    }
}

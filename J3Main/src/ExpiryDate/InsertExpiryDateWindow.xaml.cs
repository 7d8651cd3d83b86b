/*
 * A dialog that lists one expiry-date row per unit on a slip line and writes those dates to the
 * expirydate table. The caller sets the public properties before the window loads; Window_Loaded
 * shows the labels and calls RefreshSheet. RefreshSheet loads the saved rows and pads them with
 * placeholder rows (midx -1) up to qty, then snapshots the table. The grid edits m_Table in place,
 * and btnSave compares it row by row with the snapshot to build one multi-row INSERT and one CASE
 * UPDATE. When more rows are saved than qty, the window switches to a delete mode.
 */
using DevExpress.Xpf.Grid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using MjLib;

namespace J3Main
{
    /// <summary>유통기한 자료(expirydate.slip_type)의 구분: 화면들이 InsertExpiryDateWindow.type에 넣는 번호.</summary>
    public enum ExpiryDateType
    {
        기초재고 = 0,
        구입 = 1,
        판매 = 2,
        창고이동 = 3,
        재고조정 = 4,
    }
}

namespace J3Main.ExpiryDate
{
    public partial class InsertExpiryDateWindow : Window
    {
        #region 변수 및 종료

        #region ★★변수★★
        /// <summary>
        /// Grid source: the loaded rows (midx, expiry_date) first, then any placeholder rows with
        /// midx -1, in that order.
        /// </summary>
        public DataTable m_Table = null;
        /// <summary>
        /// Snapshot taken after padding and before any edit; btnSave pairs its rows with m_Table by
        /// index, so both tables must keep the same row count and order.
        /// </summary>
        public DataTable m_Table_Copy = null;
        
        public string pname
        {
            get;
            set;
        }

        public string pnorm
        {
            get;
            set;
        }

        /// <summary>
        /// Expected row count; loops compare with i &lt; qty, so a fractional value rounds up (2.5
        /// gives rows 0, 1 and 2).
        /// </summary>
        public double qty
        {
            get;
            set;
        }

        public int pcode
        {
            get;
            set;
        }

        public int ocode
        {
            get;
            set;
        }

        public int scode
        {
            get;
            set;
        }

        public string ccode
        {
            get;
            set;
        }

        public int dest_midx
        {
            get;
            set;
        }

        /// <summary>
        /// Written to slip_seq; when 0, RefreshSheet leaves slip_seq out of its filter.
        /// </summary>
        public int dest_seq
        {
            get;
            set;
        }

        /// <summary>
        /// Stored and filtered as slip_type; callers pass an ExpiryDateType number.
        /// </summary>
        public int type
        {
            get;
            set;
        }
        #endregion

        #region ★★생성자 및 소멸자★★
        public InsertExpiryDateWindow()
        {
            InitializeComponent();
        }
        #endregion

        #region ★★사용자 메서드★★
        /// <summary>
        /// Doubles backslashes and single quotes so the text can sit inside a single-quoted SQL
        /// literal, e.g. a'b\c becomes a''b\\c; null becomes an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }
        #endregion

        #endregion

        #region 이벤트

        #region ▶Load, Closing
        /// <summary>
        /// RefreshSheet reads dest_midx, dest_seq, type and qty, so these must be set before the
        /// window is shown.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {            
            // 유통기한
            this.dtpTradeDate.DateTime = DateTime.Now; //유통기한 일자
            // 기본상품
            this.LabelPname.Content = pname;
            // 매입처품번
            this.LabelPnorm.Content = pnorm;
            // 입고수량
            this.LabelQty.Content = qty;

            this.RefreshSheet();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
        }
        #endregion

        #region ▶기능 : 저장
        /// <summary>
        /// Row i of the snapshot is compared with row i of the grid table. A row that was blank in
        /// the snapshot becomes an INSERT tuple, and a row whose date changed becomes a WHEN branch
        /// keyed by midx. Each kind is sent as a single statement.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            string query = "INSERT INTO expirydate (expiry_date, pcode, ocode, scode, ccode, slip_type, slip_midx, slip_seq, data_created) ";
            string values = "";
            // No WHERE clause is appended, so the ELSE branch added later is what keeps every
            // unlisted row's date unchanged.
            string onDuplicate = "UPDATE expirydate AS s SET s.expiry_date = case ";
            string expiryDate = "";
            List<string> values_list = new List<string>();
            for (int i = 0; i < m_Table_Copy.Rows.Count; i++)
            {
                // Despite the names, copyRow is the untouched snapshot and originRow holds the
                // current grid value.
                DataRow copyRow = m_Table_Copy.Rows[i];
                DataRow originRow = m_Table.Rows[i];
                // Blank in the snapshot means a placeholder row or a saved row with no date;
                // either way a new record is inserted.
                if (string.IsNullOrEmpty(copyRow["expiry_date"].ToString()))
                {
                    // A row left blank in the grid is given the picker's date, so every inserted
                    // record has a date.
                    values = string.Format(
                        "('{0}', '{1}', {2}, {3}, {4}, {5}, '{6}', {7}, NOW())",
                        EscapeSql(string.IsNullOrEmpty(originRow["expiry_date"].ToString()) ? this.dtpTradeDate.DateText : originRow["expiry_date"].ToString()), // 유통기한,데이터
                        pcode, // 기본상품 코드
                        ocode, // 매입처 코드
                        scode, // 스토어 코드
                        GMod.ConvertToInt(ccode), // 상품구분 코드
                        this.type, // 아이템 구분
                        this.dest_midx, // 마스터 코드
                        this.dest_seq // 상세 코드
                    );
                    values_list.Add(values);
                }
                else if (!copyRow["expiry_date"].ToString().Equals(originRow["expiry_date"].ToString()))
                {
                    // The key comes from the snapshot and the new date from the grid, e.g. " when
                    // s.midx = 12 then '2024-05-01'".
                    expiryDate += string.Format(" when s.midx = {0} then '{1}'", copyRow["midx"], EscapeSql(originRow["expiry_date"].ToString()));
                }
            }
            if (!string.IsNullOrEmpty(expiryDate))
            {
                expiryDate += " ELSE s.expiry_date END";
            }
            // insert
            if (values_list.Count > 0)
            {
                // All pending rows go in one statement, e.g. two rows give "... VALUES
                // (...),(...)".
                string queries = query + " VALUES ";
                queries += string.Join(",", values_list.ToArray());
                GVar.Db.ExecuteNonQuery(queries);
            }
            // update
            if (!string.IsNullOrEmpty(expiryDate))
            {
                string update = onDuplicate + expiryDate;
                GVar.Db.ExecuteNonQuery(update);
            }
            // The window closes after saving even when nothing was inserted or updated.
            MsgBox.ShowInformation("저장이 완료되었습니다.");
            this.Close();
        }
        #endregion

        #region ▶그리드 : 일괄(추가	삭제)
        // 유통기한
        private void dtpTradeDate_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
        }
        #endregion

        #region ▶GridColumn 이벤트
        /// <summary>
        /// Editing a row that already has a database key asks for confirmation and writes the new
        /// date at once. The snapshot still holds the old date, so a later Save also rewrites that
        /// row through the CASE update. Placeholder rows skip the prompt and are stored only by
        /// Save.
        /// </summary>
        private void GridColumn_expriydate_Validate(object sender, GridCellValidationEventArgs e)
        {
            string originValue = string.Empty;
            string editedValue = string.Empty;

            var row = dataGrid1.GetRow(tableView1.FocusedRowHandle) as DataRowView;

            editedValue = e.Value == null ? string.Empty : e.Value.ToString();

            // The focused value is the cell's content before the edit, which is compared with the
            // value being validated.
            if (dataGrid1.GetFocusedValue() != null)
            {
                originValue = dataGrid1.GetFocusedValue().ToString();
            }

            if (!originValue.Equals(editedValue) && !row["midx"].ToString().Equals("-1"))
            {
                var result = MsgBox.ShowYesNo("저장된 데이터가 있습니다.\n\n변경하시겠습니까?");
                if (result == MessageBoxResult.Yes)
                {
                    row["expiry_date"] = editedValue;
                    // AcceptChanges commits the new value so that a later RejectChanges on this
                    // row cannot roll it back.
                    m_Table.AcceptChanges();
                    UpdateExpiryDate(GMod.ConvertToInt(row["midx"]), editedValue);
                }
                else
                {
                    // On No, the row returns to its last accepted value.
                    row.Row.RejectChanges();
                }
            }
        }
        #endregion

        #region ★★유통기한 UPDATE★★

        /// <summary>
        /// Sets the date and data_updated on exactly one record, identified by midx.
        /// </summary>
        private void UpdateExpiryDate(int midx, string value)
        {
            string query = "";
            query = string.Format("UPDATE expirydate AS s SET s.expiry_date = '{0}', s.data_updated = NOW() WHERE s.midx = {1}",
                EscapeSql(value),
                midx
            );
            GVar.Db.ExecuteNonQuery(query);
        }
        #endregion

        #region ★★유통기한 SELECT★★
        /// <summary>
        /// The filter is slip_midx, then slip_seq when it is nonzero, then slip_type. When fewer
        /// rows than qty are found, placeholders are added; e.g. 1 saved row with qty 3 gets 2
        /// placeholders. With 0 rows, the first branch fills all qty rows and the second check then
        /// fails.
        /// </summary>
        private void RefreshSheet()
        {
            string query = "";
            query = "SELECT s.midx, s.expiry_date";
            query += " FROM expirydate AS s";
            query += " WHERE";
            query += string.Format(" s.slip_midx = {0} AND", dest_midx);
            if (dest_seq != 0)
            {
                query += string.Format(" s.slip_seq = {0} AND", dest_seq);
            }
            query += string.Format(" s.slip_type = {0}", this.type);
            m_Table = GVar.Db.GetDataTable(query, true, false);

            if (m_Table != null)
            {
                if (m_Table.Rows.Count == 0)
                {
                    this.CreateEmptyData(this.qty);
                }
                if (m_Table.Rows.Count < qty)
                {
                    this.CreateEmptyData(this.qty - m_Table.Rows.Count);
                }

                // The snapshot is taken after padding, so placeholders are blank in it and will be
                // inserted on Save.
                m_Table_Copy = m_Table.Copy();

                dataGrid1.ItemsSource = m_Table;
                // More saved rows than qty means excess records; row selection allows whole rows
                // to be picked for deletion.
                if (m_Table.Rows.Count > qty)
                {
                    dataGrid1.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.Row;
                    UpdateUI();
                }
                else
                {
                    dataGrid1.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.Cell;
                }
            }
        }
        /// <summary>
        /// In excess mode, date entry and Save are hidden and the surplus is shown; e.g. 5 rows
        /// with qty 3 shows 2.
        /// </summary>
        private void UpdateUI()
        {
            DkExpiryDate.Visibility = Visibility.Collapsed;
            btnSave.Visibility = Visibility.Collapsed;
            btnDel.Visibility = Visibility.Visible;
            DkOverQty.Visibility = Visibility.Visible;
            LabelOverQty.Content = string.Format("{0}", m_Table.Rows.Count - this.qty);
        }

        private void tableView1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void tableView1_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
        }
        #endregion

        #region ★★수량만큼 Row 생성★★
        /// <summary>
        /// midx -1 marks rows not yet in the database; Validate and btnAdd both test for it.
        /// </summary>
        private void CreateEmptyData(double _qty)
        {
            for (int i = 0; i < _qty; i++)
            {
                DataRow row = m_Table.NewRow();
                row["midx"] = -1;
                row["expiry_date"] = "";
                m_Table.Rows.Add(row);
            }
        }
        #endregion

        #region ▶BTN 이벤트

        
        /// <summary>
        /// Puts the picker date into every placeholder among the first qty rows; saved rows keep
        /// their dates. The change is made only in memory, and Save inserts these rows because the
        /// snapshot still has them blank.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < qty; i++)
            {
                if (m_Table.Rows[i]["midx"].ToString().Equals("-1"))
                {
                    m_Table.Rows[i]["expiry_date"] = this.dtpTradeDate.DateText;
                }
            }
            m_Table.AcceptChanges();
        }

        /// <summary>
        /// This runs in excess mode, where no padding took place, so every selected row carries a
        /// real midx. Selecting more rows than the surplus (rows minus qty) needs confirmation;
        /// e.g. 5 rows, qty 3 and 3 selected gives 2 &lt; 3 and a prompt.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowError("선택된 데이터가 없습니다.");
                return;
            }
            if (m_Table.Rows.Count - this.qty < dataGrid1.SelectedItems.Count)
            {
                var result = MsgBox.ShowYesNo("초과수량보다 많이 선택하셨습니다.\n계속 진행하시겠습니까?");
                if (result == MessageBoxResult.Yes)
                {
                    // The selected keys form an IN list, e.g. "(4,7)"; the window closes after the
                    // delete.
                    string query = "DELETE FROM expirydate WHERE midx IN ";
                    var items = new List<string>();
                    foreach (DataRowView info in dataGrid1.SelectedItems)
                    {
                        items.Add(info["midx"].ToString());
                    }
                    query += string.Format("({0})", string.Join(",", items.ToArray()));
                    GVar.Db.ExecuteNonQuery(query);
                    MsgBox.ShowInformation("선택한 유통기한 삭제가 완료되었습니다.");
                    this.Close();
                }
            }
            else
            {
                string query = "DELETE FROM expirydate WHERE midx IN ";
                var items = new List<string>();
                foreach (DataRowView info in dataGrid1.SelectedItems)
                {
                    items.Add(info["midx"].ToString());
                }
                query += string.Format("({0})", string.Join(",", items.ToArray()));
                GVar.Db.ExecuteNonQuery(query);
                MsgBox.ShowInformation("선택한 유통기한 삭제가 완료되었습니다.");
                this.Close();
            }
        }
        #endregion

        #endregion
    }
}

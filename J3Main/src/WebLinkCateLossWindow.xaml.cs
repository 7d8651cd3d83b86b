/*
 * Shows each third-level product category with its first- and second-level ancestors in a grid,
 * and writes each loss-rate edit straight back to the database. Search_Grid runs once the window
 * has rendered and replaces the shared m_dtTable that the grid displays. A cell edit reaches
 * dataView1_CellValueChanged, which finds the matching DataRow and asks UpdateDetail to run a
 * single-column UPDATE. The row is then accepted or rolled back depending on the result. Focus and
 * column-change handlers make the Enter key skip read-only columns and open the editor with its
 * text selected.
 */
using System;
using System.Windows;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using System.Data.Common;
using DevExpress.Xpf.Grid;
using System.Data;
using J3Main.DbObject;
using J3Main.Modules;
using MjWpfControls;

namespace J3Main
{
    public partial class WebLinkCateLossWindow : System.Windows.Window
    {
        /// <summary>
        /// Grid data source. Search_Grid replaces it, and cell edits look rows up in it by list
        /// index, so it must be the table the grid is bound to.
        /// </summary>
        DataTable m_dtTable;
        IConfigManager m_cfgForm;    // DB 저장용 폼설정 정보
        IConfigManager m_cfgGrid;    // DB 저장용 그리드 설정 정보
        ProductCategoryTable m_dbObject;
        /// <summary>
        /// Lets the column-skip logic run without Enter being pressed. dataView1_GotFocus resets it
        /// to false.
        /// </summary>
        bool m_bFirstGridFocus = false;

        public WebLinkCateLossWindow()
        {
            InitializeComponent();

            m_dbObject = new ProductCategoryTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }
       
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))   // 공통변수설정, 폼설정 읽기, 컨트롤 초기화
                { Close(); return; }

            InitSpread();
        }

        /// <summary>
        /// Applies the saved grid layout, then makes the three loss-rate columns display as
        /// percentages.
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);
            dataGrid1.SetColumnTypePercent("lossrate1");
            dataGrid1.SetColumnTypePercent("lossrate2");
            dataGrid1.SetColumnTypePercent("lossrate3");
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            Search_Grid();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Saves the grid layout on close so column widths and order are restored the next time
            // the window opens.
            GMod.WindowClosingCommon(this, m_cfgForm);  // 폼설정 저장
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only a bare Escape closes the window. Routing it through the close button keeps
            // closing on the same path as a click.
            if (e.Key == Key.Escape && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnClose); e.Handled = true; return;
            }
        }

        private void Search_Grid()
        {
            string sQuery = string.Empty;

            sQuery = "SELECT";
            sQuery += " p2.code,";
            sQuery += " p0.name AS cate1_name,";
            sQuery += " p1.name AS cate2_name,";
            sQuery += " p2.name AS cate3_name,";           
            sQuery += " p2.code2, p2.lossrate1,";
            sQuery += " p2.lossrate2, p2.lossrate3,";
            sQuery += " p2.data_created, p2.data_creator,";
            sQuery += " p2.data_updated, p2.data_updater";

            // Joins the table to itself twice along parent_code, so only level-2 categories whose
            // parent is level 1 and whose grandparent is level 0 appear. Categories with an
            // incomplete chain are dropped.
            sQuery += " FROM product_category AS p0";
            sQuery += " INNER JOIN product_category AS p1 ON p1.parent_code = p0.code AND p1.lv = 1";
            sQuery += " INNER JOIN product_category AS p2 ON p2.parent_code = p1.code AND p2.lv = 2";
            sQuery += " WHERE p0.lv = 0";
            sQuery += " ORDER BY p2.code2";

            // Disposes the previous table before loading a new one so repeated searches do not
            // keep old tables alive.
            if (m_dtTable != null) { m_dtTable.Dispose(); }
            m_dtTable = GVar.Db.GetDataTable(sQuery); 
            dataGrid1.ItemsSource = m_dtTable;

            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }
        }


        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (!IsInitialized) return;
            // Column skipping happens only while Enter drives the navigation, or while the
            // first-focus flag is set. Mouse and Tab moves are left alone.
            if (!m_bFirstGridFocus && !Keyboard.IsKeyDown(Key.Return) && !dataGrid1.IsEnterKeyPressed) return;

            bool bTabStop = IsTabStopColumn(e.NewColumn.FieldName);

            // Moves on from any column that is not editable, so Enter keeps advancing until it
            // lands on a loss-rate cell.
            if (!bTabStop) dataView1.MoveNextCell();       
        }

        /// <summary>
        /// Returns true only for a column that exists and has AllowEditing explicitly True. A
        /// missing column returns false.
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            bool bTabStop = true;

            if (dataGrid1.Columns[_fieldName] == null) return false;

            if ((DevExpress.Utils.DefaultBoolean)dataGrid1.Columns[_fieldName].GetValue(GridColumn.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.True)
            {
                bTabStop = false;
            }

            return bTabStop;
        }

        private void dataView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            //동일한 값을 입력하면 RETURN!!!
            if (e.OldValue == e.Value) return;

            // Converts the grid row handle to a list index, so the correct DataRow is found even
            // when the grid is sorted or filtered.
            DataRow nRow = m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)];

            //벡업
            if (nRow.RowState == DataRowState.Unchanged)
            {
                // Commits a pending edit on a row that is still Unchanged, so the row holds the
                // new value before it is saved.
                if (nRow.HasVersion(DataRowVersion.Proposed))
                {
                    nRow.EndEdit();
                }
            }

            //자료 변경시 오류 발생 메세지 표시 ..
            if (!UpdateDetail(nRow, e.Column.FieldName))
            {
                FloatMsg.Show("자료변경시 오류가 발생하였습니다.", this);
                // On failure the row is rolled back, so the grid matches the database again. On
                // success AcceptChanges marks the row Unchanged for the next edit.
                nRow.RejectChanges();
            }
            else
            {
                nRow.AcceptChanges();
            }
        }

        /// <summary>
        /// 상세테이블 자료 수정
        /// </summary>
        /// <param name="_nRow"></param>
        /// <param name="_sFieldName"></param>
        /// <returns></returns>
        private bool UpdateDetail(DataRow _nRow, string _sFieldName)
        {
            string sQuery = string.Empty;

            sQuery = "UPDATE product_category SET";

            // Only the three loss-rate columns are written. For example, setting lossrate2 to 0.05
            // on code 123 produces "UPDATE product_category SET lossrate2 = 0.05 , data_updated =
            // data_updated WHERE code = 123".
            if(_sFieldName == "lossrate1" || _sFieldName == "lossrate2" || _sFieldName == "lossrate3")
                sQuery += $" {_sFieldName} = {_nRow[_sFieldName]}";

            sQuery += $" , data_updated = data_updated";
            sQuery += $" WHERE";
            sQuery += $" code = " + _nRow["code"].ToString();

            // A negative return from ExecuteNonQuerySilent is treated as failure. Zero or more
            // affected rows counts as success.
            if (GVar.Db.ExecuteNonQuerySilent(sQuery) < 0)
            {
                return false;
            }

            return true;
        }

        private void dataView1_GotFocus(object sender, RoutedEventArgs e)
        {
            // When the grid holds exactly one row, focusing it opens the editor at once, so the
            // user can type without clicking a cell.
            if (m_dtTable != null && m_dtTable.Rows.Count == 1 
                && dataView1.ActiveEditor == null)
            {
                dataView1.ShowEditor();
            }

            m_bFirstGridFocus = false;
        }

        /// <summary>
        /// ShownEditor event handler
        /// - 에디터가 활성화 되었을때 전체텍스트 선택하는 이벤트처리
        /// </summary>
        private void dataView1_ShownEditor(object sender, EditorEventArgs e)
        {
            DataRowView rowView = (DataRowView)e.Row;

            // Selecting the text is queued on the dispatcher so it runs after the editor has
            // finished showing. Selecting it immediately could be undone by the editor's own
            // setup.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }     

    }//end of class
}//end of namespace

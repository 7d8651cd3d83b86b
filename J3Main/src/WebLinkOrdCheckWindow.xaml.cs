/*
 * Shows the product_category rows whose lv is 0, ordered by code, in an editable grid, and writes
 * each changed ordnouseyn or ordlineup cell straight back to the database. The constructor loads
 * the per-user form and grid configs. Loaded applies the form config and styles the grid,
 * ContentRendered runs the query, and Closing saves the config and grid layout. A cell edit goes
 * from CellValueChanged to UpdateDetail, and the in-memory row is then accepted or rolled back to
 * match the database result. Column changes made with Enter ask IsTabStopColumn whether the view
 * moves on to the next cell.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;

using MjLib;
using MjWpfControls;
using Res = J3Main.Properties.Resources;
using J3Main.Modules;
using J3Main.DbObject;
using MjWpfForms;


namespace J3Main
{
    /// <summary>
    /// 품목분류관리
    /// </summary>
    public partial class WebLinkOrdCheckWindow : Window
    {
        // Private Member =======================================>
        DataTable m_dtTable;

        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;

        ProductCategoryTable m_dbObject;
        bool m_bFirstGridFocus = false;

        // Constructor =====================================>
        public WebLinkOrdCheckWindow()
        {
            InitializeComponent();

            m_dbObject = new ProductCategoryTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            // The grid config is looked up by the form config's ID, so the form config has to be
            // loaded first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        // Private Method =====================================>
        #region Window_Loaded
        /// <summary>
        /// Window 로드
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the common load step reports failure, the window closes before the grid is
            // styled or queried.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            this.InitSpread();
        }
        #endregion

        #region InitSpread
        /// <summary>
        /// InitSpread
        /// </summary>
        private void InitSpread()
        {
            this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
            this.dataGrid1.SetColumnTypeNumber("ordlineup", 0, true, false, true, false);
        }
        #endregion

        #region Window_ContentRendered
        /// <summary>
        /// 자료 조회
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Runs once the content has rendered, so the window is already on screen while the
            // query runs.
            this.Search_Grid();
        }
        #endregion

        #region Window_Closing
        /// <summary>
        /// Window 닫힘
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }
        #endregion

        #region Window_PreviewKeyDown
        /// <summary>
        /// Window KeyDown
        /// </summary>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // ESC
            if (e.Key == Key.Escape && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                // Escape with no modifier keys goes through the close button's click, so it takes
                // the same path as a mouse click, and marking it handled stops further processing.
                ControlsUtil.PerformClick(this.btnClose);
                e.Handled = true;
            }
        }
        #endregion
    

        #region Search_Grid
        /// <summary>
        /// Search_Grid
        /// 자료를 조회합니다.
        /// </summary>
        private void Search_Grid()
        {
            // 검색조건에 따른 WHERE 절
            string sSql = "SELECT a.* FROM product_category AS a";
            string sWhere = string.Empty;

            // The lv filter is always appended, so the WHERE branch always runs, giving "SELECT
            // a.* FROM product_category AS a WHERE a.lv = 0 ORDER BY a.code".
            sWhere += " a.lv = 0";

            if (sWhere != string.Empty)
            {
                sSql += " WHERE" + sWhere;
            }
            sSql += " ORDER BY a.code";

            // 임시 Datatable dispose
            if (m_dtTable != null)
            {
                // Releases the previous result table before a new one replaces it as the grid
                // source.
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(sSql);
            dataGrid1.ItemsSource = m_dtTable;

            if (m_dtTable.Rows.Count == 0)
            {
                // An empty result only shows a floating notice; the grid stays bound to the empty
                // table.
                FloatMsg.Show(Res.MSG_ROWS_ZERO, this);
            }
        }
        #endregion

        // Event Handler =====================================>
        #region btnClose_Click
        /// <summary>
        /// 닫기 버튼 클릭
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region dataGrid1_CurrentColumnChanged
        private void dataGrid1_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            // 초기화중 무시
            if (!this.IsInitialized)
            {
                // Column changes raised before initialization completes are ignored.
                return;
            }

            // While m_bFirstGridFocus is false, only a column change made with Enter held down, or
            // flagged by the grid as Enter-driven, goes on to the tab-stop check.
            if (!m_bFirstGridFocus
                && !Keyboard.IsKeyDown(Key.Enter)
                && !dataGrid1.IsEnterKeyPressed)
            {
                return;
            }

            if (!this.IsTabStopColumn(e.NewColumn.FieldName))
            {
                // When IsTabStopColumn returns false for the new column, the view advances one
                // more cell.
                dataView1.MoveNextCell();
            }
        }
        #endregion

        #region IsTabStopColumn
        private bool IsTabStopColumn(string _fieldName)
        {
            bool ret = true;

            // A field name with no matching grid column returns false.
            if (this.dataGrid1.Columns[_fieldName] == null)
            {
                return false;
            }

            // Returns false when the column's AllowEditing value is True, and true otherwise.
            if ((DevExpress.Utils.DefaultBoolean)this.dataGrid1.Columns[_fieldName].GetValue(DevExpress.Xpf.Grid.ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.True)
            {
                ret = false;
            }
            return ret;
        }
        #endregion

        // --------------------------------------------------------
        // Spread Event --

        #region dataView1_CellValueChanged
        private void dataView1_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // Compares the two values as object references, so it returns early only when both are
            // the same instance, for example both null.
            if (e.OldValue == e.Value) { return; }

            // The grid row handle is turned into a list index, which is used to find the backing
            // DataRow in m_dtTable.
            DataRow thisRow = m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)];

            if (thisRow.RowState == DataRowState.Unchanged
                && thisRow.HasVersion(DataRowVersion.Proposed))
            {
                // Ends the open edit so the proposed value becomes the current one before the
                // update is built and the row is accepted or rejected.
                thisRow.EndEdit();
            }

            // DB Update
            if (!this.UpdateDetail(thisRow, e.Column.FieldName))
            {
                FloatMsg.Show("자료변경시 오류가 발생하였습니다.", this);
                // A failed update restores the row's original value in the grid.
                thisRow.RejectChanges();                
            }
            else
            {
                // On success, the row is marked unchanged so later edits start from the value now
                // stored.
                thisRow.AcceptChanges();
            }
        }
        #endregion

        #region UpdateDetail
        /// <summary>
        /// 품목분류 정보 변경
        /// </summary>
        /// <param name="_nRow">DataRow</param>
        /// <param name="_sFieldName">컬럼명</param>
        /// <returns>
        /// 성공여부
        /// </returns>
        private bool UpdateDetail(DataRow _nRow, string _sFieldName)
        {
            // UPDATE SQL
            string sSql = string.Empty;

            sSql = "UPDATE product_category SET";

            // Only the edited column gets a SET clause. For example, setting ordlineup to 3 on
            // code 12 builds "UPDATE product_category SET ordlineup = 3 , data_updated =
            // data_updated WHERE code = 12".
            if (_sFieldName == "ordnouseyn")
            {
                sSql += " ordnouseyn = " + _nRow["ordnouseyn"].ToString();
            }
            else if (_sFieldName == "ordlineup")
            {
                sSql += " ordlineup = " + _nRow["ordlineup"].ToString();
            }

            // 갱신일자
            sSql += " , data_updated = data_updated";
            sSql += " WHERE";
            sSql += " code = " + _nRow["code"].ToString(); ;

            // Only a negative result counts as failure; zero or more affected rows returns true.
            if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0)
            {
                return false;
            }

            return true;
        }
        #endregion

        // --------------------------------------------------------
        // View Event --

        #region dataView1_GotFocus
        private void dataView1_GotFocus(object sender, RoutedEventArgs e)
        {
            // 선택 행이 1건만 있는 경우 바로 에디트 상태로 함(삭제 and ReadOnly상태 포함)
            if (m_dtTable != null
                && m_dtTable.Rows.Count == 1
                && dataView1.ActiveEditor == null)
            {
                // With exactly one row and no active editor, focusing the view opens the editor at
                // once.
                dataView1.ShowEditor();
            }

            m_bFirstGridFocus = false;
        }
        #endregion

        #region dataView1_ShownEditor
        /// <summary>
        /// 에디터 표시 후 전체 선택
        /// </summary>
        private void dataView1_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            // SelectAll is queued on the dispatcher, so it runs after the ShownEditor handling has
            // finished rather than inside it.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
                return;
            }));
        }
        #endregion

    }
}

/*
 * Lists rows of stock_current_renlevik joined with product_m in a grid, shows a total row count
 * and a visible row count, and lets the user add, edit and delete entries through
 * RenlevikStdCdInfoUDISaveWindow and the table object. On load the common form checks run and the
 * grid layout is applied. Once content is rendered, the total is read and a query starts by
 * raising the query button's click. Each query rebuilds m_dtTable keyed on code; edit and delete
 * then patch that table by code instead of querying again, keeping m_countAll in step. Form and
 * grid settings are saved on closing.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using MjWpfForms;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors.Settings;
using J3Main.DbObject;

namespace J3Main
{
    public partial class RenlevikStdCdInfoUDIManageUC : MdiChildCommon
    {
        // Members
        private RenlevikStdCdInfoUDITable m_dbObject;
        /// <summary>
        /// Current grid result; replaced by every query and patched by RefreshSheetRow and
        /// DataDelete, which rely on a query having already filled it.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Stays -1 until ContentRendered reads the total; afterwards add and delete change it by
        /// one instead of recounting.
        /// </summary>
        private int m_countAll = -1;
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid settings are looked up by the form config's ID, so both share one key.
        /// </summary>
        private IConfigManager m_cfgGrid;
        private FindSetupWindow m_FindSetupWindow;

        // 생성자
        public RenlevikStdCdInfoUDIManageUC()
        {
            InitializeComponent();

            m_dbObject = new RenlevikStdCdInfoUDITable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // Search options keep their own settings under the form ID plus "_FindSetup".
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
        }

        #region 화면 제어
        // 윈도우 로드
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before any control is set up.
            if (!LoadedCommon(m_cfgForm))
            { Close(); return; }

            if (!InitControls()) { Close(); return; }
        }

        // 컨트롤 초기 설정
        private bool InitControls()
        {
            #region 폼
            // 날짜
            termDate1.ToDay();
            #endregion //폼

            #region 스프레드: 초기 설정
            // Grid layout is applied before form settings are loaded.
            InitSpread();
            #endregion

            // 폼 설정값 로드
            InitFormConfig();

            return true;
        }

        // 폼 설정값 로드
        private void InitFormConfig()
        {
        }

        // 스프레드: 초기 설정
        private void InitSpread()
        {
            // 컬럼 설정 로드 및 Layout 설정
            dataGrid1.SetMjStyle(m_cfgGrid, this);
        }

        // 윈도우 종료
        private void Window_Closing(object sender,
            DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // 화면설정값 저장
            ClosingCommon(m_cfgForm);

            // 스프레드 설정값 저장
            dataGrid1.MjSaveLayout();
        }

        // 단축키 설정
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }
        #endregion //화면 제어

        #region 윈도우 이벤트
        // 컨텐츠 로드
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Total count over the whole table with no condition, read once here; the query then
            // runs through the same click path as the button.
            m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName, "", false);
            btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        // MDI 활성화
        private void Window_MdiTabActivated(object sender,
            DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs ea)
        {
        }
        #endregion //윈도우 이벤트

        #region 공통 버튼 이벤트
        // 추가
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            RenlevikStdCdInfoUDISaveWindow f =
                new RenlevikStdCdInfoUDISaveWindow(SaveMode.ADDNEW);
            f.Owner = this.Owner;

            if (f.ShowDialog() != true) return;
        }
        // 종료
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
        }
        // 엑셀
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
        }
        // 검색옵션
        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
        }
        // 도움말
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
        }
        // 옵션설정
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
        }
        // 프린트
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
        }
        // 조회
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Query is built as base SELECT, optional WHERE, then ORDER BY.
            string sql = GetSqlSelect();
            string sqlWhere = string.Empty;

            // 비고 검색조건
            if (txtFind.Text != string.Empty &&
                m_FindSetupWindow.SelCount() > 0)
            {
                // Each condition is added with a leading " AND "; the WHERE step cuts the first
                // four characters, so " AND (x)" becomes " WHERE (x)". The condition applies only
                // when text is entered and at least one search field is selected.
                sqlWhere += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text) + ")";
            }

            // WHERE
            if (sqlWhere != string.Empty)
                sql += " WHERE" + sqlWhere.Substring(4);

            // 정렬
            sql += " ORDER BY a.code";

            // 쿼리
            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(sql);
            // Key on code, the same column value RefreshSheetRow and DataDelete work by.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });
            dataGrid1.ItemsSource = m_dtTable;

            // Counts are refreshed after binding, since they read m_dtTable.
            RefreshDataCount();

            // Message appears only when a search text was given and nothing matched; an empty
            // unfiltered result stays silent.
            if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
        }
        #endregion //공통 버튼 이벤트

        /// <summary>
        /// Base SELECT shared by the full query and the single-row refresh; both add clauses on
        /// alias a.
        /// </summary>
        private string GetSqlSelect()
        {
            string sqlSelect = string.Empty;
            sqlSelect = " SELECT a.code, a.udi, a.udi_di, a.udi_pi" +
                        ", p.name AS pname, p.norm AS pnorm" +
                        " FROM stock_current_renlevik AS a" +
                        " INNER JOIN product_m AS p ON a.pcode = p.code";

            return sqlSelect;
        }

        #region MjEvent
        #region 조회기
        // 데이터 건수 갱신
        private void RefreshDataCount()
        {
            // Group-separator format, e.g. 12345 shows as 12,345 where the culture uses a comma.
            txtDataCntAll.Text = m_countAll.ToString("#,##0");
            txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
        }
        #endregion //조회기

        #region 조회 조건
        private void cmbInOutType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        private void cmbTransfer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        #endregion //조회 조건

        #region 그리드
        // DataGrid: GridControl CurrentColumnChanged: 컬럼 변경시
        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
        }
        // DataGrid: Cell DataChanged(수정, ItemsSource 바인딩시는 실행됨)
        private void tableView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
        }
        // DataGrid: TableView GotFocus: 컨트롤이 포커스 받았을 때
        private void tableView1_GotFocus(object sender, RoutedEventArgs e)
        {

        }
        // DataGrid: TableView ShowingEditor: 셀 에디터가 활성화 될때
        private void tableView1_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
        }
        // DataGrid: TableView RowDoubleClick: 조회된 로우 더블 클릭시
        private void tableView1_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
        }
        // DataGrid: TableView Key Down: 키 입력(스프레드#1_PreviewKeyDown 참조)
        private void tableView1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }
        #endregion //그리드

        #region 조회
        // 텍스트폼
        private void txtFind_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        // GridControl 포커스된 행 변경
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
        }
        #endregion //조회
        #endregion //MjEvent

        #region 수정/삭제
        // 수정
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // 포커스된 로우 키값 구하기
            string code = GetRowKey(dataGrid1.View.FocusedRowHandle);
            // GetRowKey returns null when no row is focused.
            if (code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return;
            }

            // 화면 호출
            RenlevikStdCdInfoUDISaveWindow f =
                new RenlevikStdCdInfoUDISaveWindow(SaveMode.EDIT);
            f.Owner = this.Owner;
            f.Code = code;
            // Only a confirmed dialog (true) leads to the row refresh.
            if (f.ShowDialog() != true) return;

            // Rereads the edited row from the database so the grid shows the saved values.
            RefreshSheetRow(code, SaveMode.EDIT);
        }

        // 행갱신
        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            long codeValue;
            // Code must parse as a number; otherwise the refresh is skipped and the grid stays as
            // it was.
            if (!long.TryParse(_code, out codeValue)) return;

            // Parsed value is placed in the condition as a number, e.g. "42" gives "... WHERE
            // a.code = 42".
            string sql = string.Format("{0} WHERE a.code = {1}", GetSqlSelect(), codeValue);
            DataRow rowNew = GVar.Db.GetDataRow(sql);
            // If the row is no longer found, nothing in the grid changes.
            if (rowNew == null) return;

            switch (_savemode)
            {
                case SaveMode.ADDNEW:
                    // New row is appended at the end, selected by the last list index, and the
                    // total grows by one.
                    m_dtTable.ImportRow(rowNew);
                    dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
                    m_countAll++;
                    RefreshDataCount();
                    break;
                case SaveMode.EDIT:
                    // Existing row with the same key is overwritten; counts stay unchanged.
                    GVar.Db.DataRowOverwrite(rowNew, m_dtTable);
                    break;
            }
        }

        // 로우 키값 얻기
        private string GetRowKey(int _rowHandle)
        {
            // Negative handle means no data row is focused.
            if (_rowHandle < 0) return null;
            // Key column comes from the table object's KeyField and is returned as text.
            return (dataGrid1.GetRow(_rowHandle) as DataRowView).Row[m_dbObject.KeyField].ToString();
        }

        // 행삭제
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Delete works on the focused row only.
            DataDelete(dataGrid1.View.FocusedRowHandle);
        }
        private bool DataDelete(int _rowHandle)
        {
            // 선택한행 키값 구하기
            string code = GetRowKey(_rowHandle);
            if (code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return false;
            }

            // Only an explicit No cancels; any other result goes on to delete.
            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, "표준코드 삭제") == MessageBoxResult.No)
                return false;

            // Database delete comes first; the local row is removed only after it reports success.
            if (!m_dbObject.DeleteRow(code)) return false;
            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);

            // Row is removed from the local table by code, so no new query is needed.
            GVar.Db.DataRowDelete(m_dtTable, code);
            dataGrid1.View.Focus();

            // Total and visible counts are adjusted to match the removed row.
            m_countAll--;
            RefreshDataCount();

            return true;
        }
        #endregion //수정/삭제
    }

}

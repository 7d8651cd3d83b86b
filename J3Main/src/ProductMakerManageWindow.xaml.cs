/*
 * Two partial classes share this file. The ProductImportUC part declares its helper types: a log
 * entry that formats itself as one line, a label/field pair for combo box tags, error and colour
 * enums, and two brushes for auto-mapped cells. ProductMakerManageWindow lists the rows of one
 * table in a grid, either product_maker or product_unit depending on the mode it is built with. It
 * lets the user query, add, edit, delete, print and export those rows. In search mode it instead
 * returns the chosen row's code through Code_Result. The grid's DataTable and the total row count
 * are the state that querying, saving and deleting keep in step.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using System.Security.Cryptography;
using System.Runtime.Remoting.Messaging;
using System.ComponentModel;
using System.Globalization;
using DevExpress.Xpf.LayoutControl;
using System.Data.Common;
using DevExpress.XtraPrinting;
using Oracle.ManagedDataAccess.Client;

namespace J3Main
{
    /// <summary>
    /// ProductImportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductImportUC : MdiChildCommon
    {
        public class StoreItem
        {
            public int key_code { get; set; }
            public string store_name { get; set; }
        }

        /// <summary>
        /// Holds one log entry from an Excel import; every field is kept as text, and the row and
        /// column are stored in their Excel form.
        /// </summary>
        private class ListViewLog
        {
            public string logDateTime { get; set; }         // 자료 일시
            public string logMessage { get; set; }          // 자료 내용
            public string logExcelRow { get; set; }         // 엑셀 행 번호 (예 : 5)
            public string logExcelColumn { get; set; }      // 엑셀 열 번호 (예 : C)
            public string logHeaderCaption { get; set; }    // 엑셀 열 이름
            public string logComboBoxLabel { get; set; }    // 콤보박스 라벨

            /// <summary>
            /// Builds "[time] row, caption : message", or "[time] message" when no Excel row is
            /// set. For example, time "10:00", row "5", caption "Code" and message "Empty" give
            /// "[10:00] 5, Code : Empty".
            /// </summary>
            public override string ToString()
            {
                string strLogExceRowName = "";

                if (logExcelRow.Equals(string.Empty) == false)
                {
                    strLogExceRowName = string.Format("{0}, {1} : ", logExcelRow, logHeaderCaption);
                }

                return string.Format("[{0}] {1}{2}", logDateTime, strLogExceRowName, logMessage);
            }
        }

        /// <summary>
        /// Pairs a display label with a field name; a tag built with no arguments has both set to
        /// empty strings.
        /// </summary>
        private class ComboBoxTag
        {
            public ComboBoxTag(string _label = "", string _field = "")
            {
                this.label = _label;
                this.field = _field;
            }

            public string label { get; set; }      // 상비약명, 유통코드, 제조업체, 바코드, 자료과세여부, 자료제조코드
            public string field { get; set; }      // 보험약명, 상비약명, 약품코드, 제조코드, 보험코드, 상비코드
        }

        
        private enum ImportErrorType
        {
            DUPLICATION                              // 중복에러 유형                           
                        
          , DATA                                     // 자료에러 유형  
                                                    
          , TYPE_CASTING                             // 형변환 에러 유형

          , DB_UPDATE                                // DB의 UPDATE쿼리 실행 시 에러가 발생했을 때의 에러 유형

          , DB_INSERT                                // DB의 INSERT쿼리 실행 시 에러가 발생했을 때의 에러 유형

          , DB_EXCEPTION                             // 일반 DB 에러 유형

          , DECIMAL_PLACE                            // 소숫점 3번 짜리리가 들어 왔을 경우

          , DUPLICATION_SL_LINE                      // 매입기준엑셀최초과세여부, 과세구분코드, 약가유형, 상비할인율, 도매할인율 중복 체크

          , DUPLICATION_SL_DB                        // 매입기준엑셀최초과세여부, 과세구분코드, 약가유형, 상비할인율, 도매할인율 인서트시 중복된값

          , DUPLICATION_PT_PROD                      // 품목코드 중복 감지

          , DUPLICATION_PT_MAPPING                   // 품목 환자사용처 매핑 설정 - 자료 중복

          , DUPLICATION_OPENMARKET_MAPPING           // 오픈마켓 환자사용처 매핑 설정 - 자료 중복
        }

        // 문자열 색상 상용구
        public enum color
        {            
            DARKRED,        // 진빨강
            RED,            // 빨강
            ORANGE,         // 주황 
            YELLOW,         // 노랑
            LIGHTGREEN,     // 연두
            GREEN,          // 초록
            LIGHTBLUE,      // 하늘
            BLUE,           // 파랑
            DARKBLUE,       // 남색
            PURPLE          // 보라
        }

        /// <summary>
        /// Both brushes are static readonly, so a single instance of each is shared by every
        /// instance of the control.
        /// </summary>
        private static readonly System.Windows.Media.Brush AUTO_MAPPED_BACKGROUND = CreateFrozenBrush(System.Windows.Media.Color.FromRgb(221, 235, 247));      // 연한 파란색
        private static readonly System.Windows.Media.Brush AUTO_MAPPED_FOREGROUND = CreateFrozenBrush(System.Windows.Media.Color.FromRgb(0, 96, 223));          // 진한 파란색        
    }

    //----------------------------------------------------------------------

    public partial class ProductMakerManageWindow : Window
    {
        /// <summary>
        /// Only one of the two table objects is created, chosen by the manage mode; the other stays
        /// null, so every use of them must branch on m_manageMode.
        /// </summary>
        private DbObject.ProductMakerTable m_dbObject;          // 제조사 TABLE
        private DbObject.ProductUnitTable m_dbObject_Unit;      // 단위 TABLE
        /// <summary>
        /// Backs the grid; each query replaces it and disposes the previous one, and saves and
        /// deletes edit it in place rather than re-running the query.
        /// </summary>
        private System.Data.DataTable m_dtTable;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        private FindSetupWindow m_FindSetupWindow;
        /// <summary>
        /// Set by any successful add, edit or delete; Window_Closing turns it into DialogResult
        /// true so the opener can tell that data changed.
        /// </summary>
        private bool m_isModified;
        /// <summary>
        /// Unfiltered row count of the whole table, -1 until Window_ContentRendered reads it, and
        /// then adjusted by one on each add or delete.
        /// </summary>
        private int m_countAll = -1;
        private ProductMakerOrUnit m_manageMode;
        /// <summary>
        /// When true the window acts as a picker: Enter and double-click choose a row instead of
        /// opening it for editing.
        /// </summary>
        private bool m_bSearchSpecialYn = false;  // 특별 검색 여부

        /// <summary>
        /// The code of the row picked in search mode; it is read by the caller after the dialog
        /// closes.
        /// </summary>
        public int Code_Result { get; set; }

        /// <summary>
        /// Creates only the table object for the chosen mode. The find-setup window keeps its
        /// settings under this form's config ID plus "_FindSetup", so each window type remembers
        /// its own search fields.
        /// </summary>
        public ProductMakerManageWindow(ProductMakerOrUnit _manageMode = ProductMakerOrUnit.MAKER_MANGE, bool _bSearchSpecialYn = false)
        {
            InitializeComponent();

            if(_manageMode == ProductMakerOrUnit.MAKER_MANGE)
            {
                m_dbObject = new DbObject.ProductMakerTable(GVar.Db);
            }
            else
            {
                m_dbObject_Unit = new DbObject.ProductUnitTable(GVar.Db);
            }

            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
            m_manageMode = _manageMode;
            m_bSearchSpecialYn = _bSearchSpecialYn;
        }

        /// <summary>
        /// Closes the window at once if the common window setup or the per-mode control setup
        /// fails.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                Close();
            }
        }

        /// <summary>
        /// The permission check runs after the window is shown, and the window closes if it fails.
        /// The total count is read before the first query so that RefreshDataCount, called from
        /// DataQuery, already shows a real total rather than -1.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }

            if (m_manageMode == ProductMakerOrUnit.MAKER_MANGE)
            {
                m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName, "", false);
            }
            else
            {
                m_countAll = GVar.Db.GetRowCount(m_dbObject_Unit.TableName, "", false);
            }
            
            ControlsUtil.PerformClick(btnQuery);

            if(m_bSearchSpecialYn)
            {
                txtFind.Focus();
            }
        }

        /// <summary>
        /// Saves the form and grid layouts and closes the owned find-setup window along with this
        /// one.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
            m_FindSetupWindow.Close();
            if (m_isModified)
            {
                DialogResult = true;
            }
        }

        /// <summary>
        /// Each function key works only with no modifier key held and is routed through its button,
        /// so it behaves exactly like a click on that button. Handled stops the key from also
        /// reaching the focused control.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2)
            {
                //신규등록
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                {
                    ControlsUtil.PerformClick(btnAdd);
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.F3)
            {
                //수정하기
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                {
                    ControlsUtil.PerformClick(btnEdit);
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.F4)
            {
                //삭제하기
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                {
                    ControlsUtil.PerformClick(btnDel);
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.F5)
            {
                //조회하기
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                {
                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.Escape)
            {
                //닫기
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                {
                    ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.F7)
            {
                //프린트
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                {
                    ControlsUtil.PerformClick(btnPrint);
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.F8)
            {
                //엑셀
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                {
                    ControlsUtil.PerformClick(btnExcel);
                    e.Handled = true;
                }
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            DataQuery();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            DataAdd();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            DataEdit();
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            DataDelete();
        }

        /// <summary>
        /// Stops with a message when the user lacks the print permission; otherwise it prints the
        /// grid in landscape with the title and the office name in the header.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent printContent = new MjDataGridPrintContent();

            printContent.Header.Title = Title;
            printContent.Header.LeftText = Properties.Resources.Str00404 + " " + GVar.LoginUser.OfficeName;                        
            printContent.IsLandscape = true;

            dataGrid1.PrintDialog(printContent);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        /// <summary>
        /// Enter in the search box runs the query.
        /// </summary>
        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup);
        }

        /// <summary>
        /// Shows the table total beside the number of rows now loaded, with thousands separators
        /// (1234 shows as "1,234"). It needs m_dtTable to be loaded already.
        /// </summary>
        private void RefreshDataCount()
        {
            txtDataCntAll.Text = m_countAll.ToString("#,##0");
            txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if( m_bSearchSpecialYn)
            {
                ControlsUtil.PerformClick(btnSelect);
            }
            else
            {
                ControlsUtil.PerformClick(btnEdit);
            }
        }

        /// <summary>
        /// Enter is marked handled before the button is clicked, so the grid does not also move to
        /// the next row.
        /// </summary>
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;

                if( m_bSearchSpecialYn)
                {
                    ControlsUtil.PerformClick(btnSelect);
                }
                else
                {
                    ControlsUtil.PerformClick(btnEdit);
                }
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Both modes register the same three search fields: code as an exact numeric match, and
        /// name and remarks as prefix matches. Unit mode also replaces part of the title text,
        /// relabels the name column and hides the code column.
        /// </summary>
        private bool InitControls()
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                return false;
            }

            if( m_manageMode == ProductMakerOrUnit.MAKER_MANGE)
            {
                m_FindSetupWindow.AddN("a.code", Properties.Resources.Str00270, FindSetupWindow.OperatorType.EQUAL, true);
                m_FindSetupWindow.AddA("a.name", Properties.Resources.Str02994, FindSetupWindow.OperatorType.StartsWith, true);
                m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.StartsWith, false);
                m_FindSetupWindow.LoadRecentSetting();
                m_FindSetupWindow.Owner = Owner;

                dataGrid1.Columns["name"].Header = Properties.Resources.Str02994;
            }
            else
            {
                m_FindSetupWindow.AddN("a.code", Properties.Resources.Str00270, FindSetupWindow.OperatorType.EQUAL, true);
                m_FindSetupWindow.AddA("a.name", Properties.Resources.Str03923, FindSetupWindow.OperatorType.StartsWith, true);
                m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.StartsWith, false);
                m_FindSetupWindow.LoadRecentSetting();
                m_FindSetupWindow.Owner = Owner;

                Title = Title.Replace(Properties.Resources.Str00094, Properties.Resources.Str00070);                    
                dataGrid1.Columns["name"].Header = Properties.Resources.Str03923;
                dataGrid1.Columns["code"].Visible = false;
            }

            InitSpread();

            return true;
        }

        private void InitSpread() 
        {
            dataGrid1.SetMjStyle(
               cfgGrid: m_cfgGrid,
               owner: this,
               style: MjDataGrid.MjDataGridStyle.NORMAL
              );
        }

        /// <summary>
        /// Builds the query from the base SELECT, an optional search filter and a per-mode sort
        /// order. It then reloads the grid and the counts.
        /// </summary>
        private void DataQuery()
        {
            string sql = GetSelectSql();
            string sqlWhere = string.Empty;
            
            // The filter is added only when there is search text and at least one search field is
            // selected; otherwise every row is loaded.
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                sqlWhere += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text) + ")";
            }


            // Each condition starts with " AND", and Substring(4) removes the first one. So " AND
            // (x)" becomes " WHERE (x)".
            if (sqlWhere != string.Empty)
            {
                sql += " WHERE" + sqlWhere.Substring(4);
            }

            if(m_manageMode == ProductMakerOrUnit.MAKER_MANGE)
            {
                sql += " ORDER BY a.name ";
            }    
            else
            {
                // In unit mode the row with code 0 sorts ahead of all others, and the rest follow
                // by name.
                sql += " ORDER BY (CASE a.code WHEN 0 THEN 1 ELSE 2 END), a.name ";
            }

            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(sql);
            // Sets a primary key on the code column of the fresh table.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");
            dataGrid1.ItemsSource = m_dtTable;
            RefreshDataCount();

            // The "no rows" notice is shown only for a search that found nothing, not for an empty
            // table loaded without search text.
            if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }

            if (m_dtTable.Rows.Count > 0)
            {
                ((TableView)dataGrid1.View).Focus();
            }
        }

        private string GetSelectSql()
        {
            string strSQL = string.Empty;

            if (m_manageMode == ProductMakerOrUnit.MAKER_MANGE)
            {
                strSQL += " SELECT a.* FROM product_maker a";
            }
            else
            {
                strSQL += " SELECT a.* FROM product_unit a";
            }
            

            return strSQL;
        }

        /// <summary>
        /// Re-reads one saved row by its code and merges it into the loaded table without
        /// re-running the whole query. A code that is not an integer, or a row that is no longer
        /// found, leaves the grid as it is.
        /// </summary>
        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            long codeValue;
            if (!long.TryParse(_code, NumberStyles.Integer, CultureInfo.InvariantCulture, out codeValue))
            {
                return;
            }

            // The parsed number, not the raw string, is formatted into the query. For example,
            // "42" gives "... WHERE a.code = 42".
            string strSQL = string.Format("{0} WHERE a.code = {1}", GetSelectSql(), codeValue.ToString(CultureInfo.InvariantCulture));
            DataRow row = GVar.Db.GetDataRow(strSQL);
            if (row == null)
            {
                return;
            }

            switch (_savemode)
            {
                // A new row is appended at the end of the table and selected, and the total count
                // goes up by one.
                case SaveMode.ADDNEW:
                    m_dtTable.ImportRow(row);
                    dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
                    m_countAll++;
                    RefreshDataCount();
                    break;
                case SaveMode.EDIT:
                    // An edited row overwrites the matching row already in the table. Any other
                    // save mode changes nothing.
                    GVar.Db.DataRowOverwrite(row, m_dtTable);
                    break;
            }
        }        

        /// <summary>
        /// Returns null when no row has focus (a negative handle). Otherwise it returns the key
        /// field of the current mode's table as text.
        /// </summary>
        private string GetRowKey(int _rowHandle)
        {
            if (_rowHandle < 0) return null;

            DataRowView rowView = dataGrid1.GetRow(_rowHandle) as DataRowView;

            if(m_manageMode == ProductMakerOrUnit.MAKER_MANGE)
            {
                return rowView.Row[this.m_dbObject.KeyField].ToString();
            }
            else
            {
                return rowView.Row[this.m_dbObject_Unit.KeyField].ToString();
            }
        }

        /// <summary>
        /// The save window gets SaveWindowHandler as its callback and can stay open for more
        /// entries. Rows reported through the callback are merged as they come, and this method
        /// only records the change when the dialog returns true.
        /// </summary>
        private void DataAdd()
        {
            var sw = new ProductMakerSaveWindow(SaveMode.ADDNEW, m_manageMode)
            {
                Owner = this,
                IsShowContinue = true,
                CallerHandler = new SaveWindowDelegate(SaveWindowHandler)
            };

            bool? nRes = sw.ShowDialog();
            if (nRes == null || nRes == false) return;

            m_isModified = true;
        }

        /// <summary>
        /// Merges the reported row into the grid and marks the data as changed.
        /// </summary>
        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            RefreshSheetRow(_code, _saveMode);
            m_isModified = true;
        }

        /// <summary>
        /// Opens the focused row for editing, then refreshes only that row after a successful save.
        /// </summary>
        private void DataEdit()
        {
            string strMakerCode = GetRowKey(dataGrid1.View.FocusedRowHandle);
            if (strMakerCode == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return;
            }

            // The row with code 0 is refused here with its own message, so it cannot be edited.
            if (strMakerCode.Equals("0"))
            {
                MessageBox.Show(Properties.Resources.MSG_DONT_EDIT_DEF_DATA);

                return;
            }

            var sw = new ProductMakerSaveWindow(SaveMode.EDIT, m_manageMode)
            {
                Owner = this,
                Code = strMakerCode
            };

            bool? nRes = sw.ShowDialog();
            if (nRes == null || nRes == false) return;

            RefreshSheetRow(strMakerCode, SaveMode.EDIT);
            m_isModified = true;
        }

        /// <summary>
        /// Checks the delete permission, asks for confirmation with a caption for the current mode,
        /// and deletes from the database first. The grid row and the total change only when the
        /// database delete succeeds.
        /// </summary>
        private void DataDelete()
        {
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.DEL, false, true, true))
            {
                return;
            }

            string strMakerCode = GetRowKey(dataGrid1.View.FocusedRowHandle);
            if (strMakerCode == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);

                return;
            }

            MessageBoxResult mbRes = MessageBoxResult.No;

            if(m_manageMode == ProductMakerOrUnit.MAKER_MANGE)
            {
                mbRes = MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str01317);
            }
            else
            {
                mbRes = MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str05910);
            }

            // Any answer other than No goes on to the delete.
            if (mbRes == MessageBoxResult.No)
            {
                return;
            }

            if (m_manageMode == ProductMakerOrUnit.MAKER_MANGE)
            {
                if (!m_dbObject.DeleteRow(strMakerCode, false))
                {
                    return;
                }
            }
            else
            {
                if (!m_dbObject_Unit.DeleteRow(strMakerCode, false))
                {
                    return;
                }
            }

            
            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, Owner);
            GVar.Db.DataRowDelete(m_dtTable, strMakerCode);
            ((TableView)dataGrid1.View).Focus();
            m_countAll--;
            RefreshDataCount();
            m_isModified = true;
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            DataSelect();
        }
        /// <summary>
        /// Sets Code_Result from the focused row and closes the window with DialogResult true. It
        /// returns false and leaves the window open when no row has focus.
        /// </summary>
        private bool DataSelect()
        {
            //데이타선택
            DataRowView rowView = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            if (rowView == null)
            {
                return false;
            }

            Code_Result = int.Parse(rowView.Row["code"].ToString());

            // In unit mode a row whose use_stop_yn is 1 cannot be picked: a message is shown and
            // the window stays open.
            if (m_manageMode == ProductMakerOrUnit.UNIT_MANAGE )
            {
                if(int.Parse(rowView.Row["use_stop_yn"].ToString()) == 1)
                {                    
                    MsgBox.ShowInformation(this, Properties.Resources.Str05908, Properties.Resources.Str05907);
                    return false;
                }
            }


            DialogResult = true;
            Close();
            return true;
        }

        /// <summary>
        /// An empty RemovedItems means this is the first selection, such as the initial value set
        /// while loading, so nothing is saved or queried.
        /// </summary>
        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Saves the selected index in the form config. With no selection it writes back the
            // stored value, or "0" if none is stored, and then re-runs the query.
            if (cmbHideData.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbHideData", cmbHideData.SelectedIndex.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbHideData", m_cfgForm.GetValue("cmbHideData", "0"));
            }

            ControlsUtil.PerformClick(btnQuery);
        }
    }
}

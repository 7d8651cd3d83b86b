/*
 * Lets the user edit the price-name list in multi_price_name for one business mode (sale or buy),
 * or pick one entry when opened in select mode. Window_ContentRendered calls Search_Grid, which
 * loads the rows for the current biztype, binds them to dataGrid1 and appends a blank trailing row
 * for adding entries; if the mode has no rows in the table at all, ten numbered default rows are
 * seeded first and m_FristTime is set. Each cell edit is saved at once in
 * dataview_CellValueChanged, either by inserting all seeded rows (first time) or by inserting or
 * updating the edited row alone. m_dtTable, M_BizMode and m_FristTime are shared by all these
 * steps, and switching the sale/buy radio reloads everything. In select mode, editing is disabled,
 * and a double-click or the Select button puts the focused row's seq in m_iResult and closes with
 * DialogResult true.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using J3Main;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using System;
using System.ComponentModel;
using System.Data;
using System.IO.Compression;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;

namespace J3Main
{
    /// <summary>
    /// MultiPriceNameWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MultiPriceNameWindow : Window
    {
        #region " ------------ Global Variables ------------ "

        /// <summary>
        /// Row object for multi_price_name; builds new rows for m_dtTable and writes them to the
        /// database.
        /// </summary>
        private MultiPriceNameTable m_dbObject = null;
        /// <summary>
        /// Grid source from the last Search_Grid; row indexes used by the save methods refer to
        /// this table, and it is disposed and replaced on every search.
        /// </summary>
        private DataTable m_dtTable = null;
        /// <summary>
        /// Holds the count query result of GetSaveType only; replaced on each call.
        /// </summary>
        private DataTable m_dtTable_Type = null;

        private MjLib.IConfigManager m_cfgForm;

        private MjLib.IConfigManager m_cfgGrid;

        private BizMode M_BizMode;

        /// <summary>
        /// True when the current biztype had no rows in the database, so the grid shows the ten
        /// seeded rows and the next edit must insert them all.
        /// </summary>
        private bool m_FristTime;

        /// <summary>
        /// When true, the window is a picker: editing is locked and the focused seq is returned
        /// through m_iResult.
        /// </summary>
        private bool m_bSelectMode;

        /// <summary>
        /// Seq of the row chosen in select mode; 0 if the focused handle is negative.
        /// </summary>
        public int m_iResult;

        /// <summary>
        /// Holds the search field definitions whose SQL condition Search_Grid appends when txtFind
        /// has text.
        /// </summary>
        private FindSetupWindow m_FindSetupWindow;

        #endregion " ------------ Global Variables End ------------ "

        #region " -------------- Live Time --------------"

        /// <summary>
        /// The sale radio button is checked here, and M_BizMode takes the value passed in; the
        /// radios are hidden in select mode.
        /// </summary>
        public MultiPriceNameWindow(bool bSelectMode = false, BizMode _bizmode = BizMode.SALE)
        {
            InitializeComponent();

            m_dbObject = new MultiPriceNameTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_FristTime = false;

            ////판매
            rdoSale.IsChecked = true;
            M_BizMode = _bizmode;//판매

            m_bSelectMode = bSelectMode;

            // Find settings are stored under the form's config ID plus "_FindSetup", so they are
            // kept per window type.
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Closes the window at once if the shared load step fails, skipping the grid and find
            // setup.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();

                return;
            }

            //잠금
            if (m_cfgForm.GetValue("chkLock", false.ToString()) == false.ToString())
            {
                // The lock flag is stored as a bool string, so any stored value other than "False"
                // brings the box back checked.
                chkLock.IsChecked = false;
            }
            else
            {
                chkLock.IsChecked = true;
            }


            this.InitSpread();

            if (m_bSelectMode)
            {
                this.Title = Properties.Resources.Str01865;

                //잠금 설정을 숨김
                chkLock.Visibility = System.Windows.Visibility.Collapsed;

                // In select mode the name and view flag become read-only, and the viewyn and
                // hidden columns are hidden and left out of the column chooser, so no edit can
                // start a save.
                dataGrid1.Columns["pricename"].AllowEditing = (DevExpress.Utils.DefaultBoolean)DevExpress.Utils.DefaultBoolean.False;

                dataGrid1.Columns["viewyn"].AllowEditing = (DevExpress.Utils.DefaultBoolean)DevExpress.Utils.DefaultBoolean.False;

                dataGrid1.Columns.GetColumnByFieldName("viewyn").Visible = false;

                dataGrid1.Columns.GetColumnByFieldName("viewyn").ShowInColumnChooser = false;


                //보기 설정을 숨김

                rdoBuy.Visibility = System.Windows.Visibility.Collapsed;
                rdoSale.Visibility = System.Windows.Visibility.Collapsed;

                //판매/구매 톤으로 변경

                ControlsUtil.SetDocumentPanelBackground(this.backPanel, M_BizMode, true);

                //권한 설정

                dataGrid1.Columns["hidden"].AllowEditing = (DevExpress.Utils.DefaultBoolean)DevExpress.Utils.DefaultBoolean.False;

                dataGrid1.Columns.GetColumnByFieldName("hidden").Visible = false;

                dataGrid1.Columns.GetColumnByFieldName("hidden").ShowInColumnChooser = false;
            }
            else
            {
                //선택 버튼을 숨김

                btnSelect.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Registers a.pricename as a LIKE search field; the "a." prefix matches the alias in
            // GetSqlSelect.
            m_FindSetupWindow.AddA("a.pricename", J3Main.Properties.Resources.Str08095, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this.Owner;
        }

        #region " ------------- Spread Util ------------- "

        /// <summary>
        /// Applies the user's saved grid layout and the standard style to dataGrid1.
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
        }

        #endregion " ------------- Spread Util ------------- "

        #region " ------------ Window Cotrol Events ------------ "

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The first query runs after rendering, so the window is already visible while it
            // loads.
            this.Cursor = Cursors.Wait;

            this.Search_Grid();

            this.Cursor = Cursors.Arrow;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Saves window config and grid layout, then closes the find window, which has its own
            // lifetime.
            GMod.WindowClosingCommon(this, m_cfgForm);

            dataGrid1.MjSaveLayout();

            m_FindSetupWindow.Close();
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only a plain Escape closes the window, through the same Close button handler.
            if (e.Key == Key.Escape && e.KeyboardDevice.Modifiers == 0)
            {
                ControlsUtil.PerformClick(btnClose);
                e.Handled = true;
            }
        }

        #endregion " ------------ Window Cotrol Events End ------------ "

        #endregion " -------------- Live Time --------------"

        #region " -------------- Data Util --------------"

        /// <summary>
        /// Returns the base query; every column is prefixed with alias a because find conditions
        /// from m_FindSetupWindow use that alias.
        /// </summary>
        private string GetSqlSelect()
        {
            // 무조건 alias 이름을 a로 잡아 주십시요
            return "select a.biztype, a.seq, a.pricename, a.data_created, a.data_creator, a.data_updated, a.data_updater, a.viewyn, a.hidden " +
                "from multi_price_name as a ";
        }
        #endregion " -------------- Data Util End --------------"

        #region " -------------- Events --------------"

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #region " ------------ Search & Paste ------------- "

        /// <summary>
        /// Rebuilds m_dtTable for M_BizMode, then always adds a blank trailing row; m_FristTime
        /// tells the edit handler which save path applies next.
        /// </summary>
        private void Search_Grid()
        {
            string strSQL = this.GetSqlSelect();

            string strWHERE = string.Empty;

            // M_BizMode.GetHashCode() gives the enum's numeric value, used as biztype here and in
            // every other query and row.
            strWHERE += string.Format(" biztype = {0}", M_BizMode.GetHashCode());

            // strWHERE always has the biztype condition, so the WHERE clause is always added and
            // the find condition can start with AND.
            if (strWHERE != string.Empty)
            {
                strSQL += " WHERE" + strWHERE;
            }

            // The find condition is added only when there is find text and at least one search
            // field is selected.
            if (!txtFind.Text.Equals(string.Empty) && m_FindSetupWindow.SelCount() > 0)
            {
                strSQL += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false, false) + ")";
            }

            strSQL += " order by a.seq asc";

            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(strSQL);

            dataGrid1.ItemsSource = m_dtTable;
            // An empty result may only mean the find text matched nothing, so the table is counted
            // again without the find condition to tell that case from a biztype with no rows.
            if (m_dtTable.Rows.Count == 0)
            {
                strSQL = " SELECT COUNT(*) AS cnt FROM multi_price_name WHERE " + string.Format(" biztype = {0}", M_BizMode.GetHashCode());

                // Rows exist but none matched the filter: only the blank trailing row is shown and
                // normal saving stays in effect.
                if (Convert.ToInt32(GVar.Db.ExecuteScalarObject(strSQL)) > 0)
                {
                    m_FristTime = false;
                    AddEmptyRow();
                    return;
                }
                else
                {
                    // No rows at all for this biztype: rows with seq 1 to 10 are seeded, so
                    // m_dtTable indexes 0–9 hold them and the blank row lands at index 10.
                    m_FristTime = true;
                    for (int i = 0; i < 10; i++)
                    {
                        AddEmptyRow(i + 1);
                    }
                    AddEmptyRow();
                }
                return;
            }

            m_FristTime = false;
            AddEmptyRow();
        }

        /// <summary>
        /// iSeq 0 makes the blank footer row with null biztype, seq and name; any other value makes
        /// a seeded row named Str00944 plus that number, e.g. iSeq 3 gives seq 3.
        /// </summary>
        private void AddEmptyRow(int iSeq = 0)
        {
            // Save_Price_Name_Mutil later reads the seeded rows back from m_dtTable by index.
            DataRow new_row = m_dbObject.GetNewRow(m_dtTable);
            //iSeq = 0 제일 하단 footer 빈 row

            if (iSeq != 0)
            {
                new_row["biztype"] = M_BizMode.GetHashCode();                       //biztype
                new_row["seq"] = iSeq;                                              //seq
                new_row["pricename"] = Properties.Resources.Str00944 + iSeq;        //가격 뷰어
            }
            else
            {
                new_row["biztype"] = DBNull.Value;                                     //biztype
                new_row["seq"] = DBNull.Value;                                         //seq
                new_row["pricename"] = DBNull.Value;                                   //가격 뷰어
            }

            // New rows default to shown (viewyn 1) and not hidden (hidden 0), and both audit
            // columns get the logged-in user.
            new_row["viewyn"] = 1;                                                 //단축 가격 뷰 0 = No, 1 = Yes
            new_row["hidden"] = 0;                                              //숨김

            new_row["data_creator"] = GVar.LoginUser.UserCode;                     //row 생성 사람 
            new_row["data_updater"] = GVar.LoginUser.UserCode;                     //row 수정 사람
        }

        #endregion " ------------ Search & Paste End ------------- "

        #region " ------------ Main Controls ------------- "

        private void rdoSale_Click(object sender, RoutedEventArgs e)
        {
            ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);

            M_BizMode = BizMode.SALE;

            this.Search_Grid();
        }

        private void rdoBuy_Click(object sender, RoutedEventArgs e)
        {
            ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);

            M_BizMode = BizMode.BUY;

            this.Search_Grid();
        }

        #endregion " ------------ Main Controls End ------------- "

        #region " ------------- DataGrid Events ------------- "

        /// <summary>
        /// Saves every cell edit at once; each rejected or cancelled edit writes the old value back
        /// before returning.
        /// </summary>
        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {

            // The row view is taken from the grid handle so the change can be undone on the
            // underlying DataRow.
            DataRowView rowView = dataGrid1.GetRow(e.RowHandle) as DataRowView;

            //Check AUTH

            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                // Without permission the edit is undone and nothing is saved.
                rowView.Row[e.Column.Name] = e.OldValue;
                return;
            }

            #region [viewyn hidden - update]


            // Toggling viewyn or hidden on the blank footer row (seq empty) is not saved, so a
            // flag alone cannot create a row.
            if (e.Column.FieldName == "viewyn" || e.Column.FieldName == "hidden")
            {
                if (rowView.Row["seq"].ToString() == "")
                {
                    return;
                }                
            }
            else
            {
                // A blank price name is refused and undone, so no row is stored without a name.
                if (e.Column.FieldName == "pricename" && e.Value.ToString() == "")
                {
                    MessageBox.Show("입력한 내용이 공백입니다.", "확인");
                    rowView.Row[e.Column.Name] = e.OldValue;
                    return;
                }

                // With the lock checked, renaming shows the old name and asks for confirmation;
                // answering No undoes the edit.
                if (chkLock.IsChecked == true && e.Column.FieldName == "pricename")
                {
                    if (MessageBox.Show(Properties.Resources.Str05258 + "\n" +
                        Properties.Resources.Str05259 + e.OldValue.ToString(),
                        Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    {
                        rowView.Row[e.Column.Name] = e.OldValue;
                        return;
                    }
                }
            }

            #endregion [viewyn hidden - update]

            bool _bResult = false;

            // In first-time mode the seeded rows are not yet in the database, so all of them are
            // inserted together with this edit.
            if (m_FristTime)
            {
                _bResult = true;
                Cursor = Cursors.Wait;

                int _rCnt = 10;

                // A null seq means the edit was made in the footer row at index 10, so 11 rows are
                // inserted: the ten seeded ones plus the new one as seq 11.
                if (rowView.Row["seq"].ToString() == string.Empty )
                {
                    _rCnt = 11;
                }
                // _bResult stays true here because this method shows its own failure message.
                this.Save_Price_Name_Mutil(_rCnt);      //중복 입력 포함
                Cursor = Cursors.Arrow;
            }
            else
            {
                Cursor = Cursors.Wait;

                // Normal path: inserts or updates only the focused row.
                _bResult = Save_Price_Name();//정상 저장
                Cursor = Cursors.Arrow;
            }

            if (!_bResult)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }
        }


        #region [Save_Price_Name_Mutil]

        /// <summary>
        /// Writes rows 0 to _rCnt-1 with biztype and seq i+1 and inserts each one; the focused row
        /// keeps the edited name and the others get Str00944 plus their seq. Example: editing row 2
        /// with _rCnt 10 inserts seq 1–10, with seq 3 carrying the new name.
        /// </summary>
        private void Save_Price_Name_Mutil(int _rCnt = 10)
        {
            bool _bOk = true;
            int _Seq = 0;

            int _Biztype = M_BizMode.GetHashCode();
            // The focused row handle is used directly as a m_dtTable index, which assumes grid
            // order and table order match, as after a fresh Search_Grid ordered by seq.
            int nRow = int.Parse(this.dataGrid1.View.FocusedRowHandle.ToString());
            String _Pricename = this.dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "pricename").ToString();


            for (int i = 0; i < _rCnt; i++)
            {
                DataRow row = m_dtTable.Rows[i];
                _Seq = i + 1;
                if (i == nRow)
                {
                    TableBase.ChangedAssign(row, "biztype", _Biztype);
                    TableBase.ChangedAssign(row, "seq", _Seq);
                    TableBase.ChangedAssign(row, "pricename", _Pricename);
                }
                else
                {
                    TableBase.ChangedAssign(row, "biztype", _Biztype);
                    TableBase.ChangedAssign(row, "seq", _Seq);
                    TableBase.ChangedAssign(row, "pricename", Properties.Resources.Str00944 + _Seq);
                }

                // Stops at the first failed insert; rows already inserted stay in the database.
                _bOk = DbInsert(i);

                if (!_bOk)
                {
                    break;
                }
            }

            // Reloading finds the inserted rows, so m_FristTime returns to false and later edits
            // use Save_Price_Name.
            this.Search_Grid();

            if (!_bOk)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
            }
        }
        #endregion


        #region [Save_Price_Name]

        /// <summary>
        /// 저장 조건 : viewyn, hidden 제외 모든 칼럼
        /// </summary>
        /// <returns></returns>
        private bool Save_Price_Name()
        {
            // Decides insert or update by asking the database whether biztype and seq exist, not
            // by the row's state in the grid.
            bool _SaveType = false;//Insert
            int nRow = 0;

            int _Biztype = M_BizMode.GetHashCode();
            //보이는 Row의 인덱스의 Seq
            int _Seq = GetRealSeq(dataGrid1.View.FocusedRowHandle);
            // Seq comes from GetRealSeq: the row's own seq, or the next free seq from the database
            // when the row is the blank footer.
            String _Pricename = this.dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "pricename").ToString();

            //해당 데이터 체크
            _SaveType = GetSaveType(_Biztype, _Seq);

            // Insert path: the footer row was edited, so the new row is taken as the last one in
            // the grid's DataView.
            if (!_SaveType )
            {
                //데이터 추가
                //추가시에는 보이는 Row를 선택할 수가 없으므로(footer)
                //DataTable의 Row의 Count를 인덱스로하는 Row가 추가되므로 Count-1의 값이 추가된 Row의 인덱스가된다.
                nRow = (dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView).DataView.Count - 1;
                // AssignData adds a row to m_dtTable before filling the row at index nRow.
                if (!AssignData(_Biztype, _Seq, _Pricename, nRow, _SaveType))
                {
                    return false; //Data Assign Fail
                }

                if (!DbInsert(nRow))
                {
                    return false; //Data Insert Fail
                }

                // Moves focus off the saved row after the insert.
                this.dataGrid1.View.MoveNextRow();
            }
            else
            {
                //데이터 수정
                nRow = m_dtTable.Rows.IndexOf((dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView).Row);
                // Update path: the index is looked up in m_dtTable from the focused DataRow
                // itself, so grid sorting cannot change which row is written.
                if (!AssignData(_Biztype, _Seq, _Pricename, nRow, _SaveType))
                {
                    return false; //Data Assign Fail
                }

                if (!DbUpdate(nRow))
                {
                    return false; //Data Update Fail
                }
            }

            return true;
        }

        #endregion

        /// <summary>
        /// 'ChangedAssign' 사용
        /// </summary>
        /// <param name="_Biztype"></param>
        /// <param name="_Seq"></param>
        /// <param name="_Pricename"></param>
        /// <param name="_Row"></param>
        /// <param name="_SaveType"></param>
        /// <returns></returns>
        private bool AssignData(int _Biztype, int _Seq, string _Pricename, int _Row, bool _SaveType)
        {
            // Only inserts add a row to m_dtTable; updates change the existing row at _Row.
            if (!_SaveType)
            {
                m_dtTable.Rows.Add(_Row);
            }

            //DataTable, DataView
            DataRow pRow = m_dtTable.Rows[_Row];

            // Fills the flag defaults only where they are still null, so values set on the row
            // before the save are kept.
            if (pRow["viewyn"] == DBNull.Value)
            {
                pRow["viewyn"] = 1;
            }

            if (pRow["hidden"] == DBNull.Value)
            {
                pRow["hidden"] = 0;
            }

            // Key columns and name are set last; this method always returns true.
            TableBase.ChangedAssign(pRow, "biztype", _Biztype);
            TableBase.ChangedAssign(pRow, "seq", _Seq);
            TableBase.ChangedAssign(pRow, "pricename", _Pricename);

            return true;
        }

        /// <summary>
        /// Stamps both creator and updater with the logged-in user before inserting; returns the
        /// InsertRow result.
        /// </summary>
        private bool DbInsert(int _Row)
        {
            m_dtTable.Rows[_Row]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[_Row]["data_updater"] = GVar.LoginUser.UserCode;

            if (!m_dbObject.InsertRow(m_dtTable.Rows[_Row]))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stamps only the updater, so the creator of an existing row is kept.
        /// </summary>
        private bool DbUpdate(int _Row)
        {
            m_dtTable.Rows[_Row]["data_updater"] = GVar.LoginUser.UserCode;
            return m_dbObject.UpdateRow(m_dtTable.Rows[_Row]);
        }


        //중복 체크
        private bool GetSaveType(int _biztype, int _Seq)
        {
            //중복체크
            string strSQL = " select count(*) as cnt from multi_price_name where ";
            strSQL += string.Format(" biztype = {0} ", _biztype);
            strSQL += string.Format(" and seq = {0}", _Seq);

            if (m_dtTable_Type != null)
            {
                m_dtTable_Type.Dispose();
            }
            m_dtTable_Type = GVar.Db.GetDataTable(strSQL);

            if (m_dtTable_Type.Rows.Count > 0)
            {
                if (Int32.Parse(m_dtTable_Type.Rows[0].ItemArray[0].ToString()) > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return false;
        }

        private void chkLock_Click(object sender, RoutedEventArgs e)
        {
            // Saves the lock state at once so it is restored on the next load.
            m_cfgForm.SetValue("chkLock", chkLock.IsChecked.ToString());
        }

        private void dataview_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Return moves to the next row instead of the grid's default action, which commits
                // the cell edit and starts its save.
                dataGrid1.View.MoveNextRow();
                e.Handled = true;
            }
        }

        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Double-click selects only in select mode; otherwise it does nothing here.
            if (!m_bSelectMode)
            {   
                return;
            }

            ControlsUtil.PerformClick(btnSelect);
        }

        #endregion " ------------- DataGrid Events ------------- "

        #region " ------------- Window Button Events ------------- "

        private void btnSelect_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DataSelect();
        }
        #endregion " ------------- Window Button Events End ------------- "

        #region " ------------- Misc ------------- "

        /// <summary>
        /// Returns 0 for a negative handle, which marks no focused data row, instead of reading a
        /// row.
        /// </summary>
        private int GetRowSeq(int _rowHandle)
        {
            if (_rowHandle < 0)
            {
                return 0;
            }

            return GMod.ConvertToInt((dataGrid1.GetRow(_rowHandle) as DataRowView).Row["seq"].ToString());
        }

        private void DataSelect()
        {
            // The chosen seq is set before DialogResult, so it is ready when the window closes.
            m_iResult = GetRowSeq(this.dataGrid1.View.FocusedRowHandle);
            this.DialogResult = true;
            this.Close();
        }

        private void dataview_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            // SelectAll is queued on the dispatcher so it runs after the editor has finished
            // opening.
            this.Dispatcher.BeginInvoke(new Action(() => e.Editor.SelectAll()));
        }

        private void txtFind_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // Return in the find box runs the search at once.
                this.Search_Grid();

                e.Handled = true;
            }
        }

        /// <summary>
        /// Returns -1 when the handle has no row; for the footer row with null seq, asks the
        /// database for the next seq within the current biztype.
        /// </summary>
        private int GetRealSeq(int _rowHandle)
        {
            int nReturn = -1;

            DataRowView ndrView = (dataGrid1.GetRow(_rowHandle) as DataRowView);
            if (ndrView == null)
            {
                return -1;
            }

            DataRow pRow = ndrView.Row;

            Object pResult = pRow["seq"];

            if (pResult == DBNull.Value)
            {
                nReturn = GVar.Db.GetNextSeq("multi_price_name", "seq", string.Format("biztype = {0}", M_BizMode.GetHashCode()), -1);
            }
            else
            {
                nReturn = GMod.ConvertToInt(pResult);
            }

            return nReturn;
        }

        #endregion " ------------- Misc End ------------- "

        #endregion
    }

}

/*
 * Edits a two-level category list: main categories in dataGrid_M, backed by m_dtTable_M, and the
 * sub categories of the selected main row in dataGrid_D. Each main row's sub rows live in their
 * own DataTable inside m_dtTable_D_List, paired with the main row's code. On first render, rows
 * come from ModBrinelixProc.GetBrinelixMiscTable, whose comma-separated sub_categories are split
 * into detail rows. Both tables end in an empty new-input row that the custom sort handlers keep
 * at the bottom; typing a name into it gives it a real code and appends a fresh one. Renames and
 * deletes are checked against product_m, and every accepted change sets m_ChangeYn, which drives
 * the save check and the close prompt.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using System.Data;
using MjLib;
using System.Linq;
using J3Main.Modules;
using MjWpfForms;
using MjWpfControls;
using DevExpress.Data;
using DevExpress.Utils;
using J3Main.BaseClasses;


namespace J3Main
{
    public partial class BrinelixCategoryManageWindow : Window
    {
        /// <summary>
        /// m_cfgForm is this window's per-user config; the two grid configs take their IDs from its
        /// ID plus the suffixes "_M" and "_D".
        /// </summary>
        IConfigManager m_cfgForm, m_cfgGrid_M, m_cfgGrid_D;
        /// <summary>
        /// m_dtTable_D is not a separate store: it points at whichever table from m_dtTable_D_List
        /// is bound to dataGrid_D, or is null while the main new-input row is selected.
        /// </summary>
        DataTable m_dtTable_M, m_dtTable_D;
        /// <summary>
        /// Main row that was last made current in dataGrid_M; CheckUseYn_Det reads its name to
        /// scope the product query, so a main row must be current before any detail rename or
        /// delete.
        /// </summary>
        DataRow m_MstRow;
        // DataTable를 추가할 List
        List<DataTableWithIndex> m_dtTable_D_List;

        // 데이터 그룹화
        private class DataTableWithIndex
        {
            /// <summary>
            /// Sub rows of one main category, with the columns key, code and name as built by
            /// CreateDataTable_D.
            /// </summary>
            public DataTable DataTable { get; set; }
            /// <summary>
            /// Equals the code of the owning main row; GetDataTableByIndex and DeleteM_Det match on
            /// this value.
            /// </summary>
            public int Index { get; set; }

            public DataTableWithIndex(DataTable dataTable, int index)
            {
                DataTable = dataTable;
                Index = index;
            }
        }

        // 변경 유무 체크
        bool m_ChangeYn;




        /// <summary>
        /// Loads the configs before Window_Loaded runs, because that handler passes m_cfgForm to
        /// GMod.WindowLoadedCommon.
        /// </summary>
        public BrinelixCategoryManageWindow()
        {
            this.InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid_M = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_M");
            m_cfgGrid_D = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_D");
            
            // Created once here; RefreshSettings clears this list rather than replacing it.
            m_dtTable_D_List = new List<DataTableWithIndex>();
            // Starts false; only accepted cell edits and deletes that removed at least one row set
            // it, and nothing in the window resets it.
            m_ChangeYn = false;
        }


        #region [Form Load]
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the common load step fails, the window closes at once and the grids are never
            // styled.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            InitSpread();
        }

        private void InitSpread()
        {
            dataGrid_M.SetMjStyle(m_cfgGrid_M, this, MjDataGrid.MjDataGridStyle.NORMAL);  // 그리드 스타일
            dataGrid_D.SetMjStyle(m_cfgGrid_D, this, MjDataGrid.MjDataGridStyle.NORMAL);  // 그리드 스타일
        }

        /// <summary>
        /// The unsaved-changes prompt is skipped when DialogResult is true, which btnSave_Click
        /// sets after a successful save.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.DialogResult != true && IsChanged())
            {
                if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }
            // Settings and grid layouts are saved only when closing goes ahead, because the No
            // answer returns before reaching these calls.
            GMod.WindowClosingCommon(this, m_cfgForm);

            dataGrid_M.MjSaveLayout();
            dataGrid_D.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier key runs the save; marking the key handled keeps it from
            // reaching the grid's cell editor.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                // [저장] 버튼을 클릭한다
                btnSave.PerformClick();
                e.Handled = true;
            }
        }
        #endregion



        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With no recorded change, the user is informed and nothing is built or saved.
            if (!IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            }

            // A false result from SaveCategoryData is reported as a failed save, and the window
            // stays open.
            if (!SaveCategoryData())
            {
                MsgBox.ShowInformation("[분류저장]을 실패하였습니다.");
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false);
            // Setting DialogResult closes a dialog-shown window and lets Window_Closing skip the
            // unsaved prompt.
            DialogResult = true;
        }

        /// <summary>
        /// Builds dtCategory with one row per real main category, holding its name and its
        /// sub-category names joined by commas. For example, main "A" with detail rows (1,"x"),
        /// (2,"y") and an empty new-input row (3,"") gives sub_categories "x,y".
        /// </summary>
        private bool SaveCategoryData()
        {
            // Returned as the result; btnSave_Click treats false as a failed save.
            bool bChecked = false;
            String strCategories = string.Empty;

            // The two column names match the ones FirstRefreshSheet reads back from
            // GetBrinelixMiscTable.
            DataTable dtCategory = new DataTable();
            DataColumn column_insert_name = new DataColumn("main_category_name", typeof(String));
            column_insert_name.DefaultValue = DBNull.Value;
            dtCategory.Columns.Add(column_insert_name);
            DataColumn column_insert_sub = new DataColumn("sub_categories", typeof(String));
            column_insert_sub.DefaultValue = DBNull.Value;
            dtCategory.Columns.Add(column_insert_sub);

            // [상위메인분류] 테이블에 데이터를 채운다.
            foreach (DataRow mRow in m_dtTable_M.Rows)
            {
                // 신규 인경우 [code]를 -1로 강제세팅하므로 신규 등록건은 제외한다.
                if (int.Parse(mRow["code"].ToString()) == -1)
                {
                    // The main new-input row carries code -1 and has no detail table, so it is
                    // left out.
                    continue;
                }

                DataRow insRow = dtCategory.NewRow();
                insRow["main_category_name"] = mRow["name"].ToString();

                // Detail tables are stored under the main row's code, so that code is the lookup
                // index.
                DataTable tmpDetRow = GetDataTableByIndex(m_dtTable_D_List, int.Parse(mRow["code"].ToString()));

                // A main row without a registered detail table gets an empty sub-category string.
                if (tmpDetRow == null)
                {
                    insRow["sub_categories"] = "";
                }
                else if (tmpDetRow.Rows.Count > 0)
                {
                    // strCategories is shared across main rows and must be reset for each one.
                    strCategories = "";
                    foreach (DataRow dRow_tmp in tmpDetRow.Rows)
                    {
                        // The blank-name test drops the empty new-input row that ends every detail
                        // table.
                        if (int.Parse(dRow_tmp["code"].ToString()) != -1 && dRow_tmp["name"].ToString().Trim() != "")
                        {
                            strCategories += dRow_tmp["name"].ToString() + ",";
                        }
                    }
                    // Removes the separator left after the last name; for example "x,y," becomes
                    // "x,y".
                    strCategories = strCategories.TrimEnd(',');
                    insRow["sub_categories"] = strCategories;
                }
                else
                {
                    insRow["sub_categories"] = "";
                }

                dtCategory.Rows.Add(insRow);
            }

            return bChecked;
        }

        #region [Refresh]
        /// <summary>
        /// 새로고침[Form Load]
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Loading happens on the first render, after Window_Loaded has styled both grids; the
            // wait cursor covers the database read.
            this.Cursor = Cursors.Wait;

            FirstRefreshSheet();

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// DetailData를 Multi DataTable 방식으로 바꾸면서 초기화 함수가 필요하다.
        /// </summary>
        private void RefreshSettings()
        {
            // Drops both tables and empties the list before SetMainTableCol builds a fresh, empty
            // main table. FirstRefreshSheet needs that table to exist before it calls NewRow.
            m_dtTable_M = null;
            m_dtTable_D = null;
            m_dtTable_D_List.Clear();

            SetMainTableCol();
        }

        private void FirstRefreshSheet()
        {
            RefreshSettings();

            // iCnt gives main rows the codes 1..n in source order and keys each detail table with
            // the same number. For example, three source rows get codes 1, 2 and 3, and their
            // detail tables get Index 1, 2 and 3.
            int iCnt = 0;
            DataTable dtMisc = null;
            dtMisc = ModBrinelixProc.GetBrinelixMiscTable();

            // A null source returns before RefreshSheet_Main, so the main grid gets no ItemsSource
            // and no new-input row.
            if (dtMisc == null)
                return;

            // 레코드가 존재하면 추가
            if (dtMisc.Rows.Count > 0)
            {
                foreach (DataRow dRow_m in dtMisc.Rows)
                {
                    iCnt++;
                    DataRow Ins_M_Row = m_dtTable_M.NewRow();
                    Ins_M_Row["code"] = iCnt;
                    Ins_M_Row["name"] = dRow_m["main_category_name"].ToString();
                    m_dtTable_M.Rows.Add(Ins_M_Row);
                    // AcceptChanges marks loaded rows Unchanged, so tableView_M_CellValueChanged
                    // treats later edits of them as renames that need the usage check, not as new
                    // rows.
                    Ins_M_Row.AcceptChanges();
                    // UI DataTable 생성
                    DataTable Refresh_D_dt = CreateDataTable_D(iCnt, dRow_m);

                    // DataTableWithIndex 객체를 생성하여 리스트에 추가
                    m_dtTable_D_List.Add(new DataTableWithIndex(Refresh_D_dt, iCnt));
                }

                // [상위대분류] Main [PrimaryKey]설정
                GVar.Db.CreateTablePrimaryKey(m_dtTable_M, "code");
            }

            // [상위대분류] Sheet 새로고침
            RefreshSheet_Main();

        }


        /// <summary>
        /// Builds the detail table for main code _iKey. With a null nRow it holds only the
        /// new-input row. Otherwise it holds one row per comma-separated part, coded 1..n, followed
        /// by the new-input row. For example, "x, y" gives (1,"x"), (2,"y") and then the new-input
        /// row with code 3 and name "".
        /// </summary>
        private DataTable CreateDataTable_D(int _iKey, DataRow nRow)
        {
            // 하위분류[key,code,name]
            DataTable dtTmp = new DataTable();

            DataColumn column_insert_key = new DataColumn("key", typeof(int));
            column_insert_key.DefaultValue = DBNull.Value;
            dtTmp.Columns.Add(column_insert_key);

            DataColumn column_insert_code = new DataColumn("code", typeof(int));
            column_insert_code.DefaultValue = DBNull.Value;
            dtTmp.Columns.Add(column_insert_code);

            DataColumn column_insert_name = new DataColumn("name", typeof(string));
            column_insert_name.DefaultValue = DBNull.Value;
            dtTmp.Columns.Add(column_insert_name);

            // Null이면 그냥 생성
            if (nRow == null)
            {
                // On this empty table, Max over the object codes yields null,
                // Convert.ToInt32(null) gives 0, and the new-input row gets code 1.
                AddNewRow_D(_iKey, dtTmp);
            }
            else // 아니면 ','를 분리하여 추가
            {
                string strSub = nRow["sub_categories"].ToString();
                // An empty string is not split, because Split would return one empty element and
                // create a blank row.
                if(strSub != "")
                {
                    string[] av_sub_categories = strSub.Split(',');
                    int iCnt = 0;
                    for (int j = 0; j < av_sub_categories.Length; j++)
                    {
                        iCnt++;
                        DataRow newRow = dtTmp.NewRow();
                        newRow["key"] = _iKey;
                        newRow["code"] = iCnt;
                        // Trim removes the spaces written after each comma, such as the one in "x,
                        // y".
                        newRow["name"] = av_sub_categories[j].Trim();
                        dtTmp.Rows.Add(newRow);
                        // Loaded detail rows are marked Unchanged so that editing them is checked
                        // as a rename.
                        newRow.AcceptChanges();
                    }
                }

                // 1줄 입력을 한다
                AddNewRow_D(_iKey, dtTmp);       // 신규입력행
            }

            // 하위분류 PrimaryKey 생성
            GVar.Db.CreateTablePrimaryKey(dtTmp, "code");

            return dtTmp;
        }

        /// <summary>
        /// Appends an empty row whose code is the table's largest code plus one. The row stays in
        /// the Added state and becomes a real row only when a name is typed into it.
        /// </summary>
        private void AddNewRow_D(int _iKey, DataTable _dtTable)
        {
            int MaxVal = 0;

            // Row values are compared as boxed ints; for example, codes 1 and 2 give 3.
            MaxVal = Convert.ToInt32(_dtTable.AsEnumerable().Max(row => row["code"])) + 1;

            DataRow newRow = _dtTable.NewRow();
            newRow["key"] = _iKey;
            newRow["code"] = MaxVal;
            newRow["name"] = "";
            
            _dtTable.Rows.Add(newRow);
        }

        // 조회항목 기본 Column 대분류
        private void SetMainTableCol()
        {
            // Columns code and name; code is -1 only for the new-input row added by AddNewRow_M.
            m_dtTable_M = new DataTable();

            DataColumn column = new DataColumn("code", typeof(int));
            column.DefaultValue = DBNull.Value;
            m_dtTable_M.Columns.Add(column);
            column = new DataColumn("name", typeof(string));
            column.DefaultValue = DBNull.Value;
            m_dtTable_M.Columns.Add(column);
        }

        /// <summary>
        /// Reports m_ChangeYn; both btnSave_Click and Window_Closing rely on it.
        /// </summary>
        private bool IsChanged()
        {
            // 변경된 값이 있을땐 true
            
            if(m_ChangeYn)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region [Delete]
        private void btnDel_Main_Click(object sender, RoutedEventArgs e)
        {
            // YN becomes true only when the selection contains at least one row other than the -1
            // new-input row; selecting just that row gives the same message as selecting nothing.
            bool YN = false;
            int res = 0;
            if (dataGrid_M.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 상위분류를 선택하여 주십시오!", Properties.Resources.Str01055);
                return;
            }

            foreach (DataRowView dRow_tmp in dataGrid_M.SelectedItems)
            {
                if (int.Parse(dRow_tmp["code"].ToString()) != -1)
                {
                    YN = true;
                    break;
                }
            }

            if (!YN)
            {
                MessageBox.Show("삭제할 상위분류를 선택하여 주십시오!", Properties.Resources.Str01055);
                return;
            }

            this.Cursor = Cursors.Wait;

            // Returns how many main categories were removed; the confirmation inside can make this
            // 0.
            res = DeleteM_Main();

            this.Cursor = Cursors.Arrow;

            MessageBox.Show("삭제대상 : " + dataGrid_M.SelectedItems.Count.ToString() + "건 중" + res.ToString() + "건의 분류를 삭제 했습니다.", "확인");

            // The change flag is set only when something was actually removed.
            if (res > 0)
            {
                m_ChangeYn = true;
            }
            dataGrid_M.View.Focus();
        }

        /// <summary>
        /// Asks for confirmation, then passes each selected real row to DeleteM_Det. The codes it
        /// accepts are collected in a comma-prefixed string: for example, accepted codes 2 and 5
        /// give ",2,5", which Substring(1).Split gives as ["2","5"]. Those codes are handed to
        /// GVar.Db.DataRowDelete with m_dtTable_M in a second pass.
        /// </summary>
        private int DeleteM_Main()
        {
            int res = 0;
            string _strUseKeys = string.Empty;
            string name = string.Empty;

            if (MsgBox.ShowYesNo("정말 선택한 분류를 삭제하시겠습니까?\n※해당분류가 [상품] 또는 [하위분류]에 사용중일경우 삭제제외", "상위분류삭제") == MessageBoxResult.No)
            {
                return res;
            }

            // 그리드에서 선택된 RowCount
            double dcnt = double.Parse(dataGrid_M.SelectedItems.Count.ToString());
            // The progress maximum is the full selection count, and it advances once for every
            // selected row, including skipped ones.
            ProgressDialog progress = new ProgressDialog();
            progress.Show(this.Owner, "분류삭제중...", dcnt);
            int _key = 0;
            foreach (DataRowView Sel_Row in dataGrid_M.SelectedItems)
            {
                // 신규입력항목이 아닐 경우만 삭제로직 수행
                if (int.Parse(Sel_Row.Row["code"].ToString()) != -1)
                {
                    name = Sel_Row.Row["name"].ToString();
                    _key = int.Parse(Sel_Row.Row["code"].ToString());
                    // 하위분류 삭제로직
                    if (DeleteM_Det(name, _key))
                    {
                        res++;
                        _strUseKeys += string.Format(",{0}", _key);
                    }
                }
                progress.Increase();
            }
            progress.Close();

            // 삭제되지 않은 Key를 Grid 에서 지운다.
            // [상위분류]의 경우는 따로 로직없이 지운다.
            if (_strUseKeys != string.Empty)
            {
                // The grid rows are handled only after the loop over SelectedItems has finished,
                // so the selection is not altered while it is being enumerated.
                string[] _aUseKeys = _strUseKeys.Substring(1).Split(',');
                progress = new ProgressDialog();
                progress.Show(this.Owner, "그리드에 적용중", double.Parse(_aUseKeys.Length.ToString()));
                for (int i = 0; i < _aUseKeys.Length; i++)
                {

                    progress.Increase();
                    GVar.Db.DataRowDelete(m_dtTable_M, int.Parse(_aUseKeys[i]));
                }
                progress.Close();
            }

            return res;
        }

        /// <summary>
        /// Refuses when the category's detail table has more than one row, that is, any sub row
        /// besides the new-input row, or when products use the name. Otherwise it removes the
        /// detail table from the list and returns true. For example, a table holding "x" and the
        /// new-input row has 2 rows and is refused.
        /// </summary>
        private bool DeleteM_Det(string _sName, int _iKey)
        {
            int _key = _iKey;

            DataTable _dtTmp = GetDataTableByIndex(m_dtTable_D_List, _iKey);
            if(_dtTmp != null && _dtTmp.Rows.Count > 1)
            {
                return false;
            }

            if (CheckUseYn_Main(_sName))
            {
                return false;
            }

            try
            {
                // Removes every list entry whose Index equals the main code.
                m_dtTable_D_List.RemoveAll(item => item.Index == _key);
            }
            catch
            {
                return true;
            }
            return true;
        }

        /// <summary>
        /// Returns true when any product_m row has this main category name; single quotes are
        /// doubled so the name stays inside the SQL string literal.
        /// </summary>
        private bool CheckUseYn_Main(string _sName)
        {
            string sql = string.Empty;

            sql = "SELECT COUNT(*) AS cnt FROM product_m AS a WHERE a.mainCategory = '" + _sName.Replace("'", "''") + "'";

            if (int.Parse(GVar.Db.ExecuteScalar(sql)) > 0)
            {
                return true;
            }

            return false;
        }


        private void btnDel_Det_Click(object sender, RoutedEventArgs e)
        {
            // Here a row counts only when its name is not blank, which excludes the empty
            // new-input row at the end of the detail table.
            bool YN = false;
            int res = 0;
            if (dataGrid_D.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 상위분류를 선택하여 주십시오!", Properties.Resources.Str01055);
                return;
            }

            foreach (DataRowView dRow_tmp in dataGrid_D.SelectedItems)
            {
                if (dRow_tmp.Row["name"].ToString().Trim() != "")
                {
                    YN = true;
                    break;
                }
            }

            if (!YN)
            {
                MessageBox.Show("삭제할 상위분류를 선택하여 주십시오!", Properties.Resources.Str01055);
                return;
            }

            this.Cursor = Cursors.Wait;

            // Returns how many sub categories were removed; the confirmation inside can make this
            // 0.
            res = DeleteD_Main();

            this.Cursor = Cursors.Arrow;

            MessageBox.Show("삭제대상 : " + dataGrid_D.SelectedItems.Count.ToString() + "건 중" + res.ToString()
                + "건의 분류를 삭제 했습니다.", "확인");

            if (res > 0)
            {
                m_ChangeYn = true;
            }
            dataGrid_D.View.Focus();

        }

        /// <summary>
        /// Works like DeleteM_Main for the detail grid: selected rows with non-blank names go
        /// through DeleteD_Det, and the accepted codes are handed to GVar.Db.DataRowDelete with
        /// m_dtTable_D, the detail table currently shown.
        /// </summary>
        private int DeleteD_Main()
        {
            int res = 0;
            string _strUseKeys = string.Empty;
            string name = string.Empty;

            if (MsgBox.ShowYesNo("정말 선택한 분류를 삭제하시겠습니까?\n※해당분류가 [상품]에 사용중일경우 삭제제외", "하위분류삭제") == MessageBoxResult.No)
            {
                return res;
            }


            // 그리드에서 선택된 RowCount
            double dcnt = double.Parse(dataGrid_D.SelectedItems.Count.ToString());
            ProgressDialog progress = new ProgressDialog();
            progress.Show(this.Owner, "분류삭제중...", dcnt);
            int _key = 0;
            foreach (DataRowView Sel_Row in dataGrid_D.SelectedItems)
            {
                // 신규입력항목이 아닐 경우만 삭제로직 수행
                if (Sel_Row.Row["name"].ToString().Trim() != "")
                {
                    name = Sel_Row.Row["name"].ToString();
                    _key = int.Parse(Sel_Row.Row["code"].ToString());
                    // 하위분류 삭제로직
                    if (DeleteD_Det(name, _key))
                    {
                        res++;
                        _strUseKeys += string.Format(",{0}", _key);
                    }
                }
                progress.Increase();
            }
            progress.Close();

            // 삭제되지 않은 Key를 Grid 에서 지운다.
            // [상위분류]의 경우는 따로 로직없이 지운다.
            if (_strUseKeys != string.Empty)
            {
                string[] _aUseKeys = _strUseKeys.Substring(1).Split(',');
                progress = new ProgressDialog();
                progress.Show(this.Owner, "그리드에 적용중", double.Parse(_aUseKeys.Length.ToString()));
                for (int i = 0; i < _aUseKeys.Length; i++)
                {

                    progress.Increase();
                    GVar.Db.DataRowDelete(m_dtTable_D, int.Parse(_aUseKeys[i]));
                }
                progress.Close();
            }

            return res;
        }

        /// <summary>
        /// A sub category can be deleted only when no product uses it under the current main
        /// category.
        /// </summary>
        private bool DeleteD_Det(string _sName, int _iKey)
        {
            if (CheckUseYn_Det(_sName))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Counts product_m rows whose mainCategory is the current main row's name and whose
        /// subCategory is _sName, with single quotes doubled in both literals.
        /// </summary>
        private bool CheckUseYn_Det(string _sName)
        {
            string sql = string.Empty;

            sql = "SELECT COUNT(*) AS cnt FROM product_m AS a";
            sql += " WHERE";
            sql += " a.mainCategory = '" + m_MstRow["name"].ToString().Replace("'", "''") + "'";
            sql += " AND a.subCategory = '" + _sName.Replace("'", "''") + "'";

            if (int.Parse(GVar.Db.ExecuteScalar(sql)) > 0)
            {
                return true;
            }

            return false;
        }

        #endregion
        #region [상위대분류 Sheet]

        /// <summary>
        /// Sheet변경[상위분류]
        /// </summary>
        private void RefreshSheet_Main()
        {

            // Binding comes before AddNewRow_M so the new-input row shows as the last grid row.
            // MoveLastRow then focuses that row and SelectItem selects it.
            dataGrid_M.ItemsSource = m_dtTable_M;
            AddNewRow_M();

            tableView_M.MoveLastRow();

            dataGrid_M.SelectItem(dataGrid_M.View.FocusedRowHandle);
        }

        // DataTable 신규입력행건 추가
        private void AddNewRow_M()
        {
            // Code -1 marks the main new-input row, which saving, deleting and RefreshSheet_Det
            // all treat as not yet a category. The row stays Added until a name is entered.
            DataRow nRow = m_dtTable_M.NewRow();

            nRow["code"] = -1;
            nRow["name"] = string.Empty;
            m_dtTable_M.Rows.Add(nRow);
        }


        /// <summary>
        /// 선택row변경[상위분류]
        /// </summary>
        private void dataGrid_M_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Current-item changes raised without a routed event are ignored.
            if (e.RoutedEvent == null)
                return;
            dataGrid_M.RowChangedSelection(e);

            DataRowView dr = e.NewItem as DataRowView;
            // Kept for CheckUseYn_Det, which needs the owning main name.
            m_MstRow = dr.Row;

            // The new current row's code selects which detail table dataGrid_D shows.
            RefreshSheet_Det(int.Parse(dr.Row["code"].ToString()));
        }


        /// <summary>
        /// 선택row변경[상위분류] -> 하위분류
        /// </summary>
        /// <param name="_icode"></param>
        private void RefreshSheet_Det(int _icode)
        {
            // Cleared first, so selecting the -1 row leaves m_dtTable_D null; the detail focus and
            // sort handlers then return early.
            m_dtTable_D = null;
            if (_icode == -1)
            {
                dataGrid_D.ItemsSource = null;
                return;
            }
            // An unknown code gives null, which leaves dataGrid_D with no rows.
            DataTable dtTmp = GetDataTableByIndex(m_dtTable_D_List, _icode);
            m_dtTable_D = dtTmp;
            dataGrid_D.ItemsSource = m_dtTable_D;
        }


        /// <summary>
        /// Linear search that returns the first entry whose Index matches, or null when none does.
        /// </summary>
        private DataTable GetDataTableByIndex(List<DataTableWithIndex> dataTableList, int index)
        {
            foreach (var dataTableWithIndex in dataTableList)
            {
                if (dataTableWithIndex.Index == index)
                {
                    return dataTableWithIndex.DataTable;
                }
            }

            return null; // 탐색한 인덱스에 해당하는 DataTable이 없을 경우 null 반환
        }


        /// <summary>
        /// 현재 셀 변경 이벤트[상위분류]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid_M_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Acts only after loading and only when the column changes through Enter: a column
            // that cannot be edited is skipped with MoveNextCell.
            if (!IsLoaded) return;
            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid_M.IsEnterKeyPressed)
                return;

            // 사용가능 컬럼이 아닌경우 다음 셀로 이동한다
            if (!IsTabStopColumn_M(e.NewColumn.FieldName))
                tableView_M.MoveNextCell();

        }

        // 사용가능 컬럼 체크[상위분류]
        private bool IsTabStopColumn_M(string _fieldName)
        {
            // Returns false for a field with no column in dataGrid_M, or for a column whose
            // AllowEditing is explicitly False; Default and True both count as a stop.
            bool bYn = true;
            if (dataGrid_M.Columns[_fieldName] == null)
                return false;
            if ((DefaultBoolean)dataGrid_M.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty) == DefaultBoolean.False)
                bYn = false;
            return bYn;
        }

        /// <summary>
        /// 셀의 값이 변경되었을때의 이벤트[상위분류]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tableView_M_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            string _sName = string.Empty;


            // 값이 동일할 경우는 제외
            if (e.OldValue == e.Value)
            {
                return;
            }

            // Row를 별도 DataRow로 Get
            DataRow dRow = ((DataRowView)e.Row).Row;

            _sName = e.Value.ToString().Trim();

            // A name that is blank after trimming is refused, and the old value is written back.
            if (_sName == "")
            {
                MessageBox.Show("공백을 입력할수 없습니다.", "확인");
                dRow[e.Column.FieldName] = e.OldValue;      // 원복
                return;
            }


            // 동일 분류명이 존재하는지 검색
            bool _bExist = false;
            // Only rows with a different code are checked, so keeping a row's own name is not a
            // duplicate; the trimmed input is compared with the stored names as they are.
            foreach (DataRow iRow in m_dtTable_M.Rows)
            {
                if (iRow["code"].ToString() != dRow["code"].ToString()
                    && iRow["name"].ToString() == _sName)
                {
                    _bExist = true;
                    break;
                }
            }

            if (_bExist)
            {
                MessageBox.Show("해당 분류명은 이미 등록되어 있습니다.", "확인");
                dRow[e.Column.FieldName] = e.OldValue;      // 원복
                return;
            }

            // Only the new-input row is still Added, since loaded and promoted rows have had
            // AcceptChanges. For example, with codes 1, 2, 3 and -1, Max gives 3, so the row gets
            // code 4. An empty detail table is then registered and shown under 4, and a fresh -1
            // row is appended.
            if (dRow.RowState == DataRowState.Added)
            {
                int MaxVal = 0;

                MaxVal = Convert.ToInt32(m_dtTable_M.AsEnumerable().Max(row => row["code"])) + 1;
                dRow["code"] = MaxVal;
                dRow.AcceptChanges();

                // 수정을 하면서 새로운 줄을 생성할때
                DataTable dtTmp = CreateDataTable_D(MaxVal, null);
                m_dtTable_D_List.Add(new DataTableWithIndex(dtTmp, MaxVal));

                RefreshSheet_Det(MaxVal);


                AddNewRow_M();

            }

            else
            {

                // 사용중인지의 여부를 체크

                if (CheckUseYn_Main(e.OldValue.ToString()))
                {
                    MessageBox.Show("변경 전 분류명[" + e.OldValue.ToString() + "]이 이미 상품정보에 사용중입니다.\n사용 중인 [분류명] 수정은 불가합니다.", "확인");
                    dRow[e.Column.FieldName] = e.OldValue;      // 원복
                    return;
                }
            }

            // Reached for a promoted new-input row and for an allowed rename.
            m_ChangeYn = true;


        }
        /// <summary>
        /// 그리드 포커스 이벤트[상위분류]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tableView_M_GotFocus(object sender, RoutedEventArgs e)
        {
            // Opens the editor on the focused cell when the grid gets focus, unless there are no
            // rows or an editor is already open.
            if (m_dtTable_M == null || m_dtTable_M.Rows.Count < 1) return;

            if (tableView_M.ActiveEditor != null)
                return;

            tableView_M.ShowEditor();
        }


        /// <summary>
        /// cellEditor 이벤트 발생[상위분류]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tableView_M_ShownEditor(object sender, EditorEventArgs e)
        {
            DataRowView dr = (DataRowView)e.Row;

            // SelectAll is queued on the dispatcher so it runs after the editor has finished
            // showing, leaving the whole text selected for overtyping.
            this.Dispatcher.BeginInvoke(
                (Action)(() =>
                {
                    e.Editor.SelectAll();
                }));
        }

        /// <summary>
        /// 정렬이벤트[상위분류]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid_M_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            // Keeps the last row of m_dtTable_M, where AddNewRow_M appends the new-input row, at
            // the bottom in both sort directions. When row 1 is that row, the result is 1 for
            // ascending and -1 for descending, and the grid reverses descending results, so the
            // row sorts last either way. Other pairs use the default comparison.
            if (m_dtTable_M == null)
                return;

            // 마지막 데이터번호 정의
            int lastRowIndex = m_dtTable_M.Rows.Count - 1;

            e.Handled = true;
            if (e.ListSourceRowIndex1 == lastRowIndex)
                e.Result = e.SortOrder == ColumnSortOrder.Ascending ? 1 : -1; // 무조건 하단
            else if (e.ListSourceRowIndex2 == lastRowIndex)
                e.Result = e.SortOrder == ColumnSortOrder.Ascending ? -1 : 1; // 무조건 하단
            else
                e.Handled = false;
        }
        #endregion

        #region [하위분류 Sheet]
        /// <summary>
        /// 현재 셀 변경 이벤트[하위분류]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid_D_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Same Enter-driven skipping as dataGrid_M_CurrentColumnChanged, applied to the detail
            // view.
            if (!IsLoaded) return;
            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid_D.IsEnterKeyPressed)
                return;

            // 사용가능 컬럼이 아닌경우 다음 셀로 이동한다
            if (!IsTabStopColumn_D(e.NewColumn.FieldName))
                tableView_D.MoveNextCell();
        }
        // 사용가능 컬럼 체크[상위분류]
        private bool IsTabStopColumn_D(string _fieldName)
        {
            // Returns false when dataGrid_M has no column with this field name or when that
            // column's AllowEditing is False.
            bool bYn = true;
            if (dataGrid_M.Columns[_fieldName] == null)
                return false;
            if ((DefaultBoolean)dataGrid_M.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty) == DefaultBoolean.False)
                bYn = false;
            return bYn;
        }

        /// <summary>
        /// 정렬이벤트[하위분류]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid_D_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            // Same rule as dataGrid_M_CustomColumnSort: the last row of m_dtTable_D sorts to the
            // bottom in both directions.
            if (m_dtTable_D == null)
                return;

            // 마지막 데이터번호 정의
            int lastRowIndex = m_dtTable_D.Rows.Count - 1;

            e.Handled = true;
            if (e.ListSourceRowIndex1 == lastRowIndex)
                e.Result = e.SortOrder == ColumnSortOrder.Ascending ? 1 : -1; // 무조건 하단
            else if (e.ListSourceRowIndex2 == lastRowIndex)
                e.Result = e.SortOrder == ColumnSortOrder.Ascending ? -1 : 1; // 무조건 하단
            else
                e.Handled = false;
        }

        /// <summary>
        /// 셀의 값이 변경되었을때의 이벤트[하위분류]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tableView_D_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Mirrors tableView_M_CellValueChanged for sub categories: duplicates are checked only
            // within the shown detail table, and the rename check is scoped to m_MstRow's name.
            string _sName = string.Empty;


            // 값이 동일할 경우는 제외
            if (e.OldValue == e.Value)
            {
                return;
            }

            // Row를 별도 DataRow로 Get
            DataRow dRow = ((DataRowView)e.Row).Row;

            _sName = e.Value.ToString().Trim();

            if (_sName == "")
            {
                MessageBox.Show("공백을 입력할수 없습니다.", "확인");
                dRow[e.Column.FieldName] = e.OldValue;      // 원복
                return;
            }


            // 동일 분류명이 존재하는지 검색
            bool _bExist = false;
            foreach (DataRow iRow in m_dtTable_D.Rows)
            {
                if (iRow["code"].ToString() != dRow["code"].ToString()
                    && iRow["name"].ToString() == _sName)
                {
                    _bExist = true;
                    break;
                }
            }

            if (_bExist)
            {
                MessageBox.Show("해당 분류명은 이미 등록되어 있습니다.", "확인");
                dRow[e.Column.FieldName] = e.OldValue;      // 원복
                return;
            }

            if (dRow.RowState == DataRowState.Added)
            {
                int MaxVal = 0;

                // For example, detail codes 1, 2 and the new-input row 3 give Max 3, so the edited
                // row becomes code 4 and AddNewRow_D appends a new empty row with code 5.
                MaxVal = Convert.ToInt32(m_dtTable_D.AsEnumerable().Max(row => row["code"])) + 1;
                dRow["code"] = MaxVal;
                dRow.AcceptChanges();

                AddNewRow_D(MaxVal, m_dtTable_D);

            }

            else
            {

                // 사용중인지의 여부를 체크

                if (CheckUseYn_Det(e.OldValue.ToString()))
                {
                    MessageBox.Show("변경 전 분류명[" + e.OldValue.ToString() + "]이 이미 상품정보에 사용중입니다.\n사용 중인 [분류명] 수정은 불가합니다.", "확인");
                    dRow[e.Column.FieldName] = e.OldValue;      // 원복
                    return;
                }
            }

            m_ChangeYn = true;


        }

        /// <summary>
        /// 그리드 포커스 이벤트[하위분류]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tableView_D_GotFocus(object sender, RoutedEventArgs e)
        {
            // Same auto-editing as tableView_M_GotFocus; it does nothing while no detail table is
            // bound.
            if (m_dtTable_D == null || m_dtTable_D.Rows.Count < 1) return;

            if (tableView_D.ActiveEditor != null)
                return;

            tableView_D.ShowEditor();
        }

        /// <summary>
        /// cellEditor 이벤트 발생[하위분류]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tableView_D_ShownEditor(object sender, EditorEventArgs e)
        {
            DataRowView dr = (DataRowView)e.Row;

            // Deferred for the same reason as in tableView_M_ShownEditor, so the whole text is
            // selected once the editor is shown.
            this.Dispatcher.BeginInvoke(
                (Action)(() =>
                {
                    e.Editor.SelectAll();
                }));
        }

        /// <summary>
        ///  선택row변경[하위분류]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid_D_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // In the detail grid, a current-row change only updates the selection; nothing else
            // depends on it.
            if (e.RoutedEvent == null)
                return;
            dataGrid_D.RowChangedSelection(e);
        }
        #endregion
    }

}

/*
 * Lists offices whose officestype is 2 in a grid, next to the office each one is linked to through
 * office_x_office rows with maintype 1, and lets the user set, replace or remove that link.
 * RefreshSheet builds the query from the office combo and the search box, loads it into m_dtTable
 * and binds it to dataGrid1. Choosing an office in the oname cell fills ocode, and the cell-change
 * handler calls RecSave, which inserts a link or deletes the old one and inserts the new one. Each
 * row's ocode_back keeps the link that is stored in the database, so Del can find the old row
 * while ocode holds the new choice.
 */
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class OfficeXOfficeManageUC : MdiChildCommon
    {
        #region Members

        DataTable m_dtTable;
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        FindSetupWindow m_FindSetupWindow;

        #endregion

        public OfficeXOfficeManageUC()
        {
            InitializeComponent();

            // The form config is keyed by the class name, and the grid config and search-field
            // config are both derived from its ID, so the three settings stay tied to this form.
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
        }

        #region Event

        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Closes at once when the shared load step refuses the form, before any combo or
            // search field is set up.
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }
            // The ALL top item sits at index 0, and RefreshSheet treats index 0 as "no office
            // filter".
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, (int)OfficesTable.OfficesType.OFFICE), FillComboBoxUtil.TopItemType.ALL);
            // Search fields are registered before LoadRecentSetting is called.
            m_FindSetupWindow.AddN("a.code", "지점코드", FindSetupWindow.OperatorType.EQUAL);
            m_FindSetupWindow.AddA("a.comp_name", "지점명");
            m_FindSetupWindow.AddA("a.ceo_name", "대표자명");
            m_FindSetupWindow.AddA("a.comp_sn", "사업자번호", FindSetupWindow.OperatorType.EQUAL, false);
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = Owner;

            InitSpread();
        }

        void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.DETAIL, MjDataGrid.CustomSummaryType.None, true);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Raising Click on btnQuery runs the first query once the form is drawn; the combo
            // handler skips the initial fill, so this is what loads the grid at startup.
            btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Closes the find-setup window and saves the form config and grid layout, so both are
            // stored for the next opening.
            m_FindSetupWindow.Close();
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Function keys act only with no modifier held, so combinations such as Ctrl+F5
                // are left to other handlers.
                case Key.F4: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnDel); } break;
                case Key.F5: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnQuery); } break;
                case Key.F7: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnPrint); } break;
                case Key.F8: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnExcel); } break;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the user's print permission; without it only a message is shown.
            if (!GVar.Auth.GetValue("(GV)PrintYn"))
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068);    //출력 권한이 없습니다
                return;
            }

            MjDataGridPrintContent option = new MjDataGridPrintContent();
            option.Header.Title = Title;
            option.IsLandscape = true;

            dataGrid1.PrintDialog(option);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false, "");
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor covers the database round trip in RefreshSheet.
            Cursor = Cursors.Wait;

            RefreshSheet();

            Cursor = Cursors.Arrow;
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            bool bCheckYn = false;

            // Deletion works on the rows selected in the grid, not on the focused cell alone.
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_SELECT, "지점연결일괄삭제");
                return;
            }

            //선택목록 중 연결이 존재하는지 체크
            foreach (DataRowView nRowView in dataGrid1.SelectedItems)
            {
                // An empty ocode means the office has no link; the IFNULL in the query turns a
                // missing link into "".
                if (nRowView.Row["ocode"].ToString() != "")
                {
                    bCheckYn = true;
                }
            }

            if (!bCheckYn)
            {
                MessageBox.Show("선택한 자료 중 지점연결 내역을 삭제할 데이터가 없습니다.", "지점연결일괄삭제");
                return;
            }

            if (MsgBox.ShowYesNo("선택된 연결자료들을 정말로 삭제 하시겠습니까?", "지점연결일괄삭제") == MessageBoxResult.No)
            {
                dataGrid1.Focus();
                return;
            }

            ProgressDialog progressDlg = null;

            // The progress dialog is shown only when more than one row is selected.
            if (dataGrid1.SelectedItems.Count > 1)
            {
                progressDlg = new ProgressDialog();
                progressDlg.Show(Owner, "지점연결삭제...", dataGrid1.SelectedItems.Count);
            }

            foreach (DataRowView row in dataGrid1.SelectedItems)
            {
                DataRow nRow = row.Row;

                //지점연결이 존재할경우에만 삭제
                if (nRow["ocode"].ToString() != "")
                {
                    if (Del(nRow))
                    {
                        // After a successful delete the link columns are cleared and AcceptChanges
                        // keeps the row from being counted as an unsaved edit.
                        nRow["ocode"] = DBNull.Value;
                        nRow["oname"] = DBNull.Value;
                        nRow.AcceptChanges();
                    }
                }

                if (progressDlg != null) progressDlg.Increase();
            }

            if (progressDlg != null)
            {
                progressDlg.Close();
            }

            if (dataGrid1.SelectedItems.Count > 0)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, false);
            }
            dataGrid1.View.Focus();
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty on the first selection made while the combo is filled, so that
            // selection does not start a second query.
            if (e.RemovedItems.Count == 0) return;
            RefreshSheet();
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
        }
        #endregion

        #region Sql

        string GetSqlSelect()
        {
            string sSql = string.Empty;

            sSql  = @"SELECT a.*,";
            // The LEFT JOINs keep offices that have no link; IFNULL gives them "" in place of
            // NULL.
            sSql += @" IFNULL(b.ocode,'') as ocode,";
            sSql += @" IFNULL(c.comp_name,'') as oname,";
            // ocode_back is a second copy of the loaded link; it stays unchanged while the user
            // edits ocode and tells Del which stored row to remove.
            sSql += @" IFNULL(b.ocode,'') as ocode_back";
            sSql += @" FROM offices AS a";
            sSql += @" LEFT JOIN office_x_office AS b ON (a.code = b.sub_ocode AND b.maintype = 1)";
            sSql += @" LEFT JOIN offices AS c ON b.ocode = c.code";

            return sSql;
        }

        #endregion

        #region Etc Method

        void RefreshSheet()
        {
            string sSql = GetSqlSelect();

            string sStaffType = "";

            // Each condition starts with " AND", and the officestype condition is always added, so
            // the later WHERE check always passes.
            sStaffType += @" AND a.officestype = 2";

            // The office code is placed straight into the SQL, so it is added only when it parses
            // as an integer.
            if (cmbOffice.SelectedIndex > 0 && IsNumericCode(cmbOffice.SelectedValue))
            {
                sStaffType += string.Format(" AND b.ocode = {0}", cmbOffice.SelectedValue);
            }

            // 찾기 설정 값
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                // The search text adds a condition only when at least one search field is ticked
                // in the find-setup window.
                sStaffType += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false, false) + ")";
            }

            if (sStaffType != string.Empty)
                sSql += " WHERE" + sStaffType.Substring(4);
            sSql += " ORDER BY a.code";

            if (m_dtTable != null)
                m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(sSql);
            // A primary key on code makes each row unique by office code.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");
            dataGrid1.ItemsSource = m_dtTable;

            // The "no rows" notice appears only for a search; an empty result with an empty search
            // box shows nothing.
            if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this);
            }

            if (m_dtTable.Rows.Count > 0)
            {
                dataGrid1.View.Focus();
            }
        }

        private void dataGrid1_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            //마지막 레코드 인덱스
            int iLastIndex = m_dtTable.Rows.Count - 1;

            // When either compared row is the last row of m_dtTable, the result depends only on
            // the sort direction, so that row stays at one end whatever its values; other pairs
            // fall back to the grid's normal comparison.
            e.Handled = true;
            if (e.ListSourceRowIndex1 == iLastIndex) //마지막 데이타가 첫번째 컬럼 데이타일때
            {
                e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? 1 : -1;
            }
            else if (e.ListSourceRowIndex2 == iLastIndex) //마지막 데이타가 두번째 컬럼 데이타일때
            {
                e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? -1 : 1;
            }
            else
            {
                e.Handled = false;
            }
        }

        static bool IsNumericCode(object value)
        {
            long lValue;
            // Accepts anything whose text parses as a 64-bit integer; null, "" and text like "12a"
            // return false, so only numbers reach the SQL built by string concatenation.
            return value != null && long.TryParse(value.ToString(), out lValue);
        }

        #endregion

        #region Grid Event

        void GridColumnOname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // The find window opens with the text typed in the cell as its starting search.
            OfficesFindWindow.Params option = new OfficesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            option.IsAgencyYn = true;

            DataRow nRow = OfficesTable.ShowFindWindow(new OfficesTable.DataFind(), option, Window.GetWindow(this));
            if (nRow != null)
            {
                // A pick is accepted only when its officestype equals AGENCY; the editor shows its
                // name, and ocode is set to its code for RecSave to use.
                if (int.Parse(nRow["officestype"].ToString()) == (int)OfficesTable.OfficesType.AGENCY)
                {
                    dataGrid1.View.ActiveEditor.EditValue = nRow["comp_name"];
                    dataGrid1.SetFocusedRowCellValue("ocode", nRow["code"]);
                }
                else
                {
                    MessageBox.Show("선택한 사업장은 총판이 아닙니다.\n\n확인후 다시 선택하여 주십시오.", "확인");
                    dataGrid1.View.HideEditor();
                    // On a rejected or cancelled pick, Enter keeps the cursor on the same cell
                    // instead of moving on.
                    if (dataGrid1.IsEnterKeyPressed) dataGrid1.StayCurrentCell(e);
                }
            }
            else
            {
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed) dataGrid1.StayCurrentCell(e);
            }
        }

        void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Queued on the dispatcher, so CellButtonClick runs after the current click handling
            // returns.
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick));
        }

        void CellButtonClick()
        {
            // A negative list index means no data row is focused; otherwise the index points
            // straight into m_dtTable, which is the grid's source.
            int _iFocus = dataGrid1.GetListIndexByRowHandle(dataGrid1.View.FocusedRowHandle);

            if (_iFocus < 0) return;

            DataRow nRow = m_dtTable.Rows[_iFocus];
            //지점연결이 없을경우
            if (nRow["ocode"].ToString() == "") return;

            if (MessageBox.Show("정말 지정된 총판을 삭제 하시겠습니까?",
                 "총판삭제", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.No)
            {
                return;
            }

            //지점연결삭제
            if (!Del(nRow))
            {
                MessageBox.Show("총판삭제시 오류가 발생하였습니다.", "확인");
                return;
            }
            nRow["ocode"] = DBNull.Value;
            nRow["oname"] = DBNull.Value;
            nRow.AcceptChanges();

            this.dataGrid1.View.Focus();
        }

        void Grid_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // The check compares object references, and only edits to oname lead to a save.
            if (e.OldValue == e.Value) return;
            if (e.Column.FieldName != "oname") return;

            // RecSave reads ocode, which the validate handler has already set, then focus moves to
            // the next row.
            RecSave(dataGrid1.GetListIndexByRowHandle(e.RowHandle));
            dataview.MoveNextRow();
            this.dataGrid1.View.Focus();
        }

        void GridView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;

            if (new string[] { "oname" }.Contains(dataGrid1.CurrentColumn.FieldName))
            {
                //F2를 누르지 않았을경우 에디트찬스를 준다.
                string sFocusedValue = string.Empty;
                string sActiveEditorValue = string.Empty;
                if (dataGrid1.GetFocusedValue() != null) sFocusedValue = dataGrid1.GetFocusedValue().ToString();
                if (dataGrid1.View.ActiveEditor != null && dataGrid1.View.ActiveEditor.EditValue != null)
                    sActiveEditorValue = dataGrid1.View.ActiveEditor.EditValue.ToString();

                // With both the cell and the editor empty, setting 1 and then "" leaves the value
                // empty but passes it through a change, so Enter on a blank oname cell still goes
                // through editing.
                if (sFocusedValue == string.Empty && sActiveEditorValue == string.Empty && dataGrid1.View.ActiveEditor != null)
                {
                    dataGrid1.View.ActiveEditor.EditValue = 1;
                    dataGrid1.View.ActiveEditor.EditValue = string.Empty;
                }
            }
        }

        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            // When the grid view gets focus and holds rows, an editor is opened at once if none is
            // active.
            if (m_dtTable != null && m_dtTable.Rows.Count >= 1)
            {
                if (dataview.ActiveEditor == null)
                {
                    dataview.ShowEditor();
                }
               
            }
        }

        private void dataview_ShownEditor(object sender, EditorEventArgs e)
        {
            DataRowView nRow = (DataRowView)e.Row;
            // SelectAll is queued on the dispatcher, so it runs after the editor has finished
            // showing.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }
        #endregion

        #region Db Method

        /// <summary>
        /// 저장
        /// </summary>
        /// <param name="_iRow">Int    Row Index</param>
        private void RecSave(int _iRow)
        {
            string sOcode = string.Empty;
            string sSub_ocode = string.Empty;

            // The stored link (ocode_back) is checked first; ocode is the fallback when the row
            // had no link. Example: row code 101, stored link 5, new pick 7 gives sOcode "5".
            sOcode = m_dtTable.Rows[_iRow]["ocode_back"].ToString();
            if (sOcode == "") sOcode = m_dtTable.Rows[_iRow]["ocode"].ToString();
            sSub_ocode = m_dtTable.Rows[_iRow]["code"].ToString();
            // InsertYn is true when no (sOcode, code, 1) row exists. With no prior link and pick
            // 7, (7,101) is absent, so only an insert runs; with stored link 5, (5,101) exists, so
            // it is deleted and (7,101) is inserted.
            if (InsertYn(sOcode, sSub_ocode))
            {
                if (!Insert(m_dtTable.Rows[_iRow]))
                {
                    MessageBox.Show("총판별 지점 연결시 오류가 발생하였습니다.", "확인");
                    return;
                }
            }
            else
            {
                //기존것을 삭제한다.
                if (!Del(m_dtTable.Rows[_iRow]))
                {
                    MessageBox.Show("총판별 지점 연결시 오류가 발생하였습니다.", "확인");
                    return;
                }

                //새로 추가한다.
                if (!Insert(m_dtTable.Rows[_iRow]))
                {
                    MessageBox.Show("총판별 지점 연결시 오류가 발생하였습니다.", "확인");
                }
            }
        }

        /// <summary>
        /// 연결여부
        /// </summary>
        bool InsertYn(string _sOcode, string _sSub_Ocode)
        {
            string sWhere = string.Empty;

            // A non-numeric code, such as "" for an office without a link, sends RecSave to the
            // insert path, and Insert checks the values again.
            if (!IsNumericCode(_sOcode) || !IsNumericCode(_sSub_Ocode)) return true;

            sWhere = "";
            sWhere = "ocode = " + _sOcode;
            sWhere += " AND sub_ocode = " + _sSub_Ocode;
            sWhere += " AND maintype = 1";

            // A count above zero means the pair is already stored, which sends RecSave down the
            // delete-then-insert path.
            if (GVar.Db.GetRowCount("office_x_office", sWhere) > 0)
                return false;

            return true;
        }

        /// <summary>
        /// 지점연결 Insert
        /// </summary>
        bool Insert(DataRow _nRow)
        {
            string sSql = string.Empty;

            // Returns false without touching the database when either code is not an integer, for
            // example when ocode is still empty.
            if (!IsNumericCode(_nRow["ocode"]) || !IsNumericCode(_nRow["code"])) return false;

            sSql = "INSERT INTO office_x_office";
            sSql += " (ocode, sub_ocode, maintype) ";
            sSql += " VALUES ( ";
            sSql += _nRow["ocode"].ToString() + ", ";
            sSql += _nRow["code"].ToString() + ", ";
            sSql += " 1";
            sSql += " )";

            // Only a negative result counts as failure.
            if (GVar.Db.ExecuteNonQuery(sSql) < 0)
            {
                return false;
            }
            // After a successful insert, ocode_back takes the new link, so a later change or
            // delete targets the row just written.
            _nRow["ocode_back"] = _nRow["ocode"];
            _nRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// 지점연결 삭제
        /// </summary>
        bool Del(DataRow _nRow)
        {
            string sSql = string.Empty;

            // The row is found by ocode_back, the link stored in the database, not by the edited
            // ocode.
            if (!IsNumericCode(_nRow["ocode_back"]) || !IsNumericCode(_nRow["code"])) return false;

            sSql = "DELETE FROM";
            sSql += " office_x_office";
            sSql += " WHERE";
            sSql += " ocode  = " + _nRow["ocode_back"].ToString();
            sSql += " AND sub_ocode  = " + _nRow["code"].ToString();
            sSql += " AND maintype  = 1";
            // The silent variant is used, and any result of zero or more counts as success,
            // including a delete that matched no row.
            if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0)
            {
                return false;
            }

            return true;
        }


        #endregion

    }
}

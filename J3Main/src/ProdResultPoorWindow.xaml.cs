/*
 * Runs a WPF window for viewing and editing the defect rows of one production result row, which
 * the caller passes in and which this window updates. The constructor stores that row and prepares
 * the table objects and saved settings. On load, the window shows the row's quantities, fills the
 * grid from prod_result_poor keyed on poor_code, and appends a placeholder row whose poor_code is
 * -1. Picking a defect name on the placeholder inserts it and adds a new placeholder. Quantity
 * edits on saved rows are checked against what remains of the order. After each insert, update or
 * delete, UpdateResult sums the stored quantities back into the caller's bad_qty.
 */
namespace J3Main
{
    using DevExpress.Xpf.Grid;
    using J3Main.DbObject;
    using MjLib;
    using MjWpfControls;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// "ProdResultPoorWindow.xaml"에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class ProdResultPoorWindow : Window
    {
        /// <summary>
        /// Database object for the defect rows; it inserts, updates, deletes and validates them.
        /// </summary>
        private DbObject.ProdResultPoorTable m_dbObject = null;
        /// <summary>
        /// Database object for the production result table; it is used only to write bad_qty back.
        /// </summary>
        private CallaVel.DbObject.ProdResultTable m_dbObject_Result = null;
        private IConfigManager m_cfgForm = null;                // 화면설정정보
        private IConfigManager m_cfgGrid = null;                // 화면설정정보

        /// <summary>
        /// The caller's production result row; UpdateResult changes its bad_qty in place and
        /// accepts the change, so the caller sees the new total.
        /// </summary>
        private DataRow m_nRow = null;                          // 생산실적정보

        /// <summary>
        /// Grid source table, keyed on poor_code; it stays null until GridLoad succeeds.
        /// </summary>
        public DataTable m_dtTable { get; set; }

        //--//

        /// <summary>
        /// 생성자
        /// </summary>
        public ProdResultPoorWindow(DataRow _nRow)
        {
            InitializeComponent();

            this.m_dbObject = new DbObject.ProdResultPoorTable(GVar.Db);
            this.m_dbObject_Result = new CallaVel.DbObject.ProdResultTable(GVar.Db);

            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name);    // 화면설정정보 불러오기
            // The grid settings are looked up by the form settings' ID, so the form settings must
            // be loaded first.
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());  // 화면설정정보 불러오기

            this.m_nRow = _nRow;

            this.m_dtTable = null;
        }

        //--//

        /* Event */
        /// <summary>
        /// Window Loaded
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 화면기본설정 ==> 저장된 설정정보로 변경
            if (GMod.WindowLoadedCommon(this, this.m_cfgForm) == false)
            {
                // Each failed step closes the window; AddEmptyCustRow needs the table that
                // GridLoad creates, so it runs last.
                this.Close();
                return;
            }

            //--//

            this.InitSpread();

            // 초기화
            if (this.GetInfo() == false)
            {
                this.Close();
                return;
            }

            // 그리드 불러오기
            if (this.GridLoad() == false)
            {
                this.Close();
                return;
            }

            this.AddEmptyCustRow();
        }

        /// <summary>
        /// 초기화
        /// </summary>
        private bool GetInfo()
        {
            // int.Parse throws if a quantity is empty or not an integer; "#,##0" shows 12345 as
            // "12,345" with the current culture's group separator.
            this.labOrder_qty.Content = string.Format("{0:#,##0}", int.Parse(m_nRow[DbDefine.ProdResultTable.order_qty].ToString()));
            this.labProd_qty.Content = string.Format("{0:#,##0}", int.Parse(m_nRow[DbDefine.ProdResultTable.prod_qty].ToString()));
            this.labBad_qty.Content = string.Format("{0:#,##0}", int.Parse(m_nRow[DbDefine.ProdResultTable.bad_qty].ToString()));
            this.labOut_qty.Content = string.Format("{0:#,##0}", int.Parse(m_nRow[DbDefine.ProdResultTable.out_qty].ToString()));

            // Every path that does not throw returns true.
            return true;
        } // func - GetInfo

        /// <summary>
        ///  InitSpread
        /// </summary>
        private void InitSpread()
        {
            // 그리드셋팅
            this.dataGrid_Poor.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

            // Marks the qty column as a numeric column in the grid.
            this.dataGrid_Poor.SetColumnTypeNumber(DbDefine.ProdResultPoorTable.qty, 0, false, false, true, false);
        } // func - InitSpread

        /// <summary>
        /// SQL 조건용 생산실적 번호
        /// </summary>
        private string GetSqlMidx()
        {
            long lMidx;
            // The midx value is read from the production result row and sent to SQL only as a
            // parsed number; if it does not parse, "NULL" is returned instead.
            if (long.TryParse(this.m_nRow[DbDefine.ProdResultPoorTable.midx].ToString(), out lMidx) == false)
            {
                // "a.midx = NULL" is never true in SQL, so the grid loads empty and the sum in
                // UpdateResult falls back to 0.
                return "NULL";
            }

            return lMidx.ToString();
        } // func - GetSqlMidx

        /// <summary>
        /// Grid Load
        /// </summary>
        private bool GridLoad()
        {
            string sSql = string.Empty;

            sSql = @"SELECT";
            sSql += @" a.midx, a.seq,";
            sSql += @" a.poor_code, a.qty, b.name AS poor_name,";
            sSql += @" a.data_created, a.data_creator, a.data_updated, a.data_updater";
            sSql += @" FROM prod_result_poor AS a";
            // The inner join leaves out any defect row whose poor_code has no matching category.
            sSql += @" INNER JOIN prod_poor_category AS b ON a.poor_code = b.code";
            sSql += @" WHERE";
            sSql += @" a.midx = " + this.GetSqlMidx();
            sSql += @" ORDER BY a.seq";

            this.m_dtTable = GVar.Db.GetDataTable(sSql);
            if (this.m_dtTable == null)
            {
                MessageBox.Show("화면 구성시 오류가 발생하였습니다.\n다시 시도하여 주십시오.", "확인");
                // A null table means the query failed, and the caller then closes the window.
                return false;
            }
            // The poor_code key is what lets Rows.Find catch duplicate defects and lets
            // DataRowDelete find a row by its code; two rows can't share a code, including the -1
            // placeholder.
            GVar.Db.CreateTablePrimaryKey(this.m_dtTable, DbDefine.ProdResultPoorTable.poor_code);

            this.dataGrid_Poor.ItemsSource = m_dtTable;

            return true;
        } // func - GridLoad

        private void AddEmptyCustRow()
        {
            // The placeholder row: poor_code -1 is the marker that ShowingEditor and
            // CellButtonClick check, and its Added state sends its edits down the insert path.
            DataRow emtyRow = this.m_dtTable.NewRow();

            emtyRow[DbDefine.ProdResultPoorTable.midx] = this.m_nRow[DbDefine.ProdResultTable.midx];
            emtyRow[DbDefine.ProdResultPoorTable.poor_code] = -1;
            emtyRow[DbDefine.ProdResultPoorTable.poor_name] = string.Empty;
            emtyRow[DbDefine.ProdResultPoorTable.qty] = 0;

            this.m_dtTable.Rows.Add(emtyRow);
        }

        /// <summary>
        /// Window Closing
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 화면설정정보 저장
            GMod.WindowClosingCommon(this, this.m_cfgForm);
        }

        /// <summary>
        /// 생산불량삭제 버튼클릭
        /// </summary>
        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Queues the delete on the dispatcher so it runs after the button's click handling has
            // finished.
            this.Dispatcher.BeginInvoke(new Action(this.CellButtonClick));
        }

        /// <summary>
        /// 생산불량삭제
        /// </summary>
        private void CellButtonClick()
        {
            // First Check
            if (dataGrid_Poor.View.FocusedRowHandle < 0)
            {
                // A negative handle means no data row is focused.
                return;
            }

            //
            int iHandle = dataGrid_Poor.View.FocusedRowHandle;
            // The focused row is taken from the grid, so a sorted or filtered grid still gives the
            // row the user chose.
            DataRow dtRow = ((DataRowView)dataGrid_Poor.GetRow(iHandle)).Row;

            // The placeholder row has no stored counterpart, so it is never deleted.
            if (dtRow[DbDefine.ProdResultPoorTable.poor_code].ToString() == "-1") // Last Empty Row
            {
                return;
            }

            // The database delete goes first; if it fails, the local table is left as it is.
            if (this.m_dbObject.DeleteRow(dtRow[DbDefine.ProdResultPoorTable.midx].ToString(), dtRow[DbDefine.ProdResultPoorTable.seq].ToString(), true) == false)
            {
                return;
            }

            GVar.Db.DataRowDelete(this.m_dtTable, dtRow[DbDefine.ProdResultPoorTable.poor_code].ToString());
            // AcceptChanges also resets the placeholder row from Added to Unchanged.
            this.m_dtTable.AcceptChanges();

            if (this.m_dtTable.Rows.Count > 0)
            {
                // The placeholder is re-marked as Added so that CellValueChanged keeps treating it
                // as a new row; this assumes it is still the last row.
                this.m_dtTable.Rows[this.m_dtTable.Rows.Count - 1].SetAdded();
            }

            // Re-sums bad_qty from the database now that a row is gone.
            this.UpdateResult();

            this.tableView_Poor.Focus();
        }

        /// <summary>
        /// [Table] PreviewKeyDown Event
        /// </summary>
        private void tableView_Poor_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            //
            if (e.Key != Key.Return)
            {
                return;
            }

            //
            if (dataGrid_Poor.View.ActiveEditor == null)
            {
                return;
            }

            // Only the defect name column takes part.
            if (new string[] { DbDefine.ProdResultPoorTable.poor_name }.Contains(dataGrid_Poor.CurrentColumn.FieldName) == false)
            {
                return;
            }

            string sOldValue = string.Empty;
            string sNewValue = string.Empty;

            //--- Get 현재값
            if (dataGrid_Poor.GetFocusedValue() != null)
            {
                sOldValue = dataGrid_Poor.GetFocusedValue().ToString();
            }

            //--- Get 변경값
            if (dataGrid_Poor.View.ActiveEditor != null && dataGrid_Poor.View.ActiveEditor.EditValue != null)
            {
                sNewValue = dataGrid_Poor.View.ActiveEditor.EditValue.ToString();
            }

            //--- Enter>>Validate
            if (sOldValue == string.Empty && sNewValue == string.Empty)
            {
                // Writing a different value and then the empty string back leaves the cell empty
                // but makes the editor register an edit, so Enter on an empty name still goes
                // through validation and opens the defect finder.
                dataGrid_Poor.View.ActiveEditor.EditValue = 1;
                dataGrid_Poor.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        /// <summary>
        /// [Table] CelelValueChanged Event
        /// </summary>
        private void tableView_Poor_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // First Check
            if (e.OldValue == e.Value)
            {
                return;
            }

            //
            DataRowView dtView = (DataRowView)dataGrid_Poor.GetRow(e.RowHandle);
            object objValue = e.Value;
            DataRow dtRow = ((DataRowView)e.Row).Row;

            // Null Value 처리
            if (objValue == System.DBNull.Value)
            {
                // A cleared cell is given the column type's non-null default, and that value is
                // written into the row before the comparison below.
                objValue = GVar.Db.GetDbNotNullValue(this.m_dtTable.Columns[e.Column.FieldName].DataType);
                dtRow[e.Column.FieldName] = objValue;
            }

            // 변경 사항이 없을 경우
            if (e.OldValue == objValue || e.OldValue.Equals(objValue) == true)
            {
                return;
            }

            // Turns the grid row handle into the row's index in the underlying list.
            int iHandle = dataGrid_Poor.GetListIndexByRowHandle(e.RowHandle);

            //--// 신규행 //--//
            if (dtRow.RowState == DataRowState.Added)
            {
                //--- Column - 불량
                if (e.Column.FieldName != DbDefine.ProdResultPoorTable.poor_name)
                {
                    // New rows are saved only when the name is committed; ShowingEditor already
                    // blocks the placeholder's other columns.
                    return;
                }

                DataRow nRow = dtRow;
                if (this.m_dbObject.IsValidInput(SaveMode.ADDNEW, nRow) == false)
                {
                    if (this.m_dbObject.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(this.m_dbObject.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str03985);
                    }
                    // On invalid input the old value is put back and nothing is saved.
                    nRow[e.Column.FieldName] = e.OldValue;
                    return;
                }

                if (this.InsertRow(nRow) == true)
                {
                    // The old placeholder now has a real poor_code, set during validation, so the
                    // new -1 placeholder does not clash with the key.
                    this.AddEmptyCustRow();
                }
                else
                {
                    return;
                }
            }
            //--// 기존 행 //--//
            else
            {
                //--- Column - 수량
                if ((e.Column.FieldName == DbDefine.ProdResultPoorTable.qty))
                {
                    // 비정상 상황
                    int iPoorQty = 0;
                    // The quantities come from the caller's row; iNowQty stays 0 in this
                    // calculation.
                    int iOrderQty = int.Parse(m_nRow[DbDefine.ProdResultTable.order_qty].ToString());   // 지시수량
                    int iProdQty = int.Parse(m_nRow[DbDefine.ProdResultTable.prod_qty].ToString());     // 생산수량
                    int iNowQty = 0;                                                                  // 진행수량
                    int iOutQty = int.Parse(m_nRow[DbDefine.ProdResultTable.out_qty].ToString());       // 외주수량
                    int iInputPoorQty = 0;
                    for (int i = 0; i < this.m_dtTable.Rows.Count; i++)
                    {
                        if (this.m_dtTable.Rows[i] != dtRow)
                        {
                            // The edited row is left out of the sum so that its old value doesn't
                            // count against its new one; the placeholder adds 0.
                            iInputPoorQty = iInputPoorQty + int.Parse(this.m_dtTable.Rows[i][DbDefine.ProdResultPoorTable.qty].ToString());
                        }                        
                    }

                    int iCanInputMaxQty = 0;
                    // Example: order 100, prod 80, out 5 and other defects 3 give a maximum of 100
                    // - 88 = 12, so 12 is accepted and 15 is rejected.
                    iCanInputMaxQty = iOrderQty - (iProdQty + iNowQty + iOutQty + iInputPoorQty);

                    iPoorQty = int.Parse(objValue.ToString());
                    if (iPoorQty <= 0)
                    {
                        // Zero and negative quantities are rejected and the old value is restored.
                        MessageBox.Show("불량수량은 0 이상이어야 합니다.\n\n불량수량을 조정하여 주십시오.", "확인");

                        dtView.Row[e.Column.FieldName] = e.OldValue;

                        dataGrid_Poor.SelectItem(dataGrid_Poor.View.FocusedRowHandle);
                        return;
                    }

                    if (iPoorQty > iCanInputMaxQty)
                    {
                        MessageBox.Show("불량처리가 가능한 최대 수량은 " + iCanInputMaxQty.ToString() + " 입니다.\n\n불량수량을 조정하여 주십시오.", "확인");

                        dtView.Row[e.Column.FieldName] = e.OldValue;

                        dataGrid_Poor.SelectItem(dataGrid_Poor.View.FocusedRowHandle);
                        return;
                    }
                }

                //-- EndEdit
                if (dtRow.RowState == DataRowState.Unchanged && dtRow.HasVersion(DataRowVersion.Proposed))
                    dtRow.EndEdit();

                // Writes the changed row to the database and recomputes bad_qty.
                this.UpdateRow(dtRow, e.Column.FieldName, iHandle);
            }

            // Accepting the change marks an inserted row Unchanged, so its later edits take the
            // update path; the new placeholder keeps its Added state because only this row is
            // accepted.
            dtRow.AcceptChanges();
        }

        private bool UpdateRow(DataRow _dtRow, string _fieldName, int _listindex)
        {
            // Stamps the current user as updater before the database update.
            _dtRow[DbDefine.ProdResultPoorTable.data_updater] = GVar.LoginUser.UserCode;

            if (this.m_dbObject.UpdateRow(_dtRow, true) == false)
            {
                return false;
            }

            // Recomputes bad_qty only after the update succeeds.
            this.UpdateResult();

            return true;
        }

        private bool InsertRow(DataRow _dtRow)
        {
            // A new row gets the current user as both creator and updater.
            _dtRow[DbDefine.ProdResultPoorTable.data_creator] = GVar.LoginUser.UserCode;
            _dtRow[DbDefine.ProdResultPoorTable.data_updater] = GVar.LoginUser.UserCode;

            if (m_dbObject.InsertRow(_dtRow, true) == false)
            {
                return false;
            }

            this.UpdateResult();

            return true;
        }

        private void UpdateResult()
        {
            string sSql = string.Empty;
            string iBadQty = string.Empty;

            // IFNULL turns the sum of no rows into 0; the total comes from the database, so it
            // also counts rows the grid's inner join leaves out.
            sSql = @"SELECT IFNULL(SUM(a.qty),0) AS qty";
            sSql += @" FROM prod_result_poor AS a";
            sSql += @" WHERE a.midx = " + this.GetSqlMidx();
            iBadQty = GVar.Db.ExecuteScalar(sSql);

            m_nRow[DbDefine.ProdResultTable.bad_qty] = iBadQty;

            // Marks the caller's row as unchanged after bad_qty is set, before that field is saved
            // separately.
            m_nRow.AcceptChanges();

            // Only the bad_qty field is written; if that fails, the label keeps its old value.
            if (this.m_dbObject_Result.UpdateField(m_nRow, DbDefine.ProdResultTable.bad_qty) == false)
            {
                return;
            }

            this.labBad_qty.Content = string.Format("{0:#,##0}", int.Parse(m_nRow[DbDefine.ProdResultTable.bad_qty].ToString()));
        }

        /// <summary>
        /// [Table] Format 사용자 정의 테이블 - Cell Editing 전에 발생하는 이벤트
        /// </summary>
        private void tableView_Poor_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            // 마지막행:불량명 제외한 나머지 쓰기가능 금지
            if (((DataRowView)e.Row)[DbDefine.ProdResultPoorTable.poor_code].ToString() == "-1" && e.Column.FieldName != DbDefine.ProdResultPoorTable.poor_name)
            {
                // On the placeholder row only the defect name can be edited, so a quantity can't
                // be typed before a defect is chosen.
                e.Cancel = true;
                return;
            }

            return;
        }

        private void tableView_Poor_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            // Queued so the text is selected after the editor has finished showing.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        /// <summary>
        /// On Current Column Changed event
        /// </summary>
        private void dataGrid_Poor_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Column changes during initial loading are ignored.
            if (this.IsLoaded == false)
            {
                return;
            }

            // Cells are skipped only when the column changed because Enter was pressed.
            if ((Keyboard.IsKeyDown(Key.Return) == true || dataGrid_Poor.IsEnterKeyPressed) == false)
            {
                return;
            }

            if (IsTabStopColumn(e.NewColumn.FieldName) == false)
            {
                // Moves past a column that is missing or explicitly not editable.
                this.tableView_Poor.MoveNextCell();
            }
        }

        /// <summary>
        /// 불량제품 선택시 Validation체크
        /// </summary>
        private void GridColumn_PoName_Validate(object sender, GridCellValidationEventArgs e)
        {
            // The text typed in the cell becomes the finder's starting search; null is passed as
            // an empty string.
            ProdPoorCategoryFindWindow.Params param = new ProdPoorCategoryFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());

            param.IsAllowAddNew = true;
            param.IsAllowAddNew = true;

            // Returns the chosen category row, or null if nothing was chosen.
            DataRow nRow = DbObject.TableBase.ShowFindWindow(new ProdPoorCategoryGroupTable.DataFind(), param, Window.GetWindow(this));
            if (nRow != null)
            {
                var nRowView = (DataRowView)e.Row;
                DataRow dtRow = nRowView.Row;

                // 중복체크
                if (this.m_dtTable.Rows.Find(nRow[DbDefine.ProdPoorCategoryTable.code]) != null)
                {
                    e.IsValid = false;
                    e.ErrorContent = "이미 입력된 불량입니다.";
                    MsgBox.ShowInformation(e.ErrorContent.ToString(), "");
                    return;
                }

                // poor_code is set before the editor takes the category name, so the row is
                // complete when committing the name raises CellValueChanged and inserts it.
                dtRow[DbDefine.ProdResultPoorTable.poor_code] = nRow[DbDefine.ProdPoorCategoryTable.code];
                this.dataGrid_Poor.View.ActiveEditor.EditValue = nRow[DbDefine.ProdPoorCategoryTable.name];
            }
            else
            {
                // With no choice the edit is dropped; on Enter, focus stays on the same cell.
                this.dataGrid_Poor.View.HideEditor();

                if (dataGrid_Poor.IsEnterKeyPressed == true)
                {
                    dataGrid_Poor.StayCurrentCell(e);
                }
            }
        } // func - GridColumn_PoName_Validate

        /// <summary>
        /// TabStop 멈추는 컬럼
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            // Only an AllowEditing value of False stops at a column; Default or True counts as a
            // stop, for example Default returns true.
            bool bTabStop = true;

            // 컬럼 없음
            if (dataGrid_Poor.Columns[_fieldName] == null)
            {
                // A field name the grid does not have is never a stop.
                return false;
            }

            // 읽기전용
            if ((DevExpress.Utils.DefaultBoolean)dataGrid_Poor.Columns[_fieldName].GetValue(DevExpress.Xpf.Grid.ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False)
            {
                bTabStop = false;
            }

            return bTabStop;
        } // func - IsTabStopColumn
    } // class - ProdResultPoorWindow
} // namespace - J3Main

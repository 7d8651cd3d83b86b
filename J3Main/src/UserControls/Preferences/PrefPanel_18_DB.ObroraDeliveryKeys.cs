/*
 * Backs three grids of delivery-account keys on this preferences panel, each a DataTable bound to
 * a grid, with one office linked to each account. The kdexp and Obrora grids save a row as soon as
 * a tracked cell changes: a row with code -1 is the blank entry row and is inserted, while a
 * positive code is updated, and each insert appends a fresh blank row. The office cell opens an
 * office find window and accepts only an office not yet linked to another row of that grid's key
 * table. The cell button clears the link through the same save path and sets the shared
 * m_OfficeNoFindYn flag so the resulting validation skips the find window. The Obrora and Hanjin
 * grids load only when their add-on flag is on, and must be styled before each refresh, because
 * the refresh reads the tab-stop list that the styling step fills. Both can delete several
 * selected rows at once.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using MjLib;
using J3Main.DbObject;
using J3Main.Properties;
using MjWpfForms;
using MjWpfControls;


namespace J3Main.UserControls.Preferences
{
    public partial class PrefPanel_18_DB : UserControl, BaseClasses.IPreferences
    {
        #region 경동택배

        /// <summary>
        /// Checks the office cell of the kdexp grid by opening the office find window with the
        /// typed text as the search term. A chosen office is accepted only if no row of
        /// kdexp_invoice_key already holds its code. Then its comp_name goes into the editor and
        /// its code into the row's ocode column. On rejection or cancel the editor is closed, and
        /// Enter keeps focus on the same cell.
        /// </summary>
        private void GridColumnOname_ValidateKdexp(object sender, GridCellValidationEventArgs e)
        {
            string strCodeWeight = string.Empty;    
            
            // CellButtonClick_Kdexp sets this flag just before it blanks the editor, so the
            // validation raised by that blanking returns here at once. Resetting the flag means it
            // is consumed by exactly one validation.
            if (m_OfficeNoFindYn == true)
            {
                m_OfficeNoFindYn = false;
                return;
            }

            // Code "-1" marks the blank entry row, which has no database row yet. No office can be
            // linked until the key is typed and the row is inserted.
            if (dataGrid_KdexpDelivery.GetFocusedRowCellValue("code").ToString() == "-1")
            {
                MessageBox.Show("[경동택배고객KEY]부터 입력하여 주십시오.", "확인");
                dataGrid_KdexpDelivery.View.HideEditor();

                // StayCurrentCell is called with the event args only when Enter raised the
                // validation, so leaving the cell by Tab or by mouse is not held back.
                if (dataGrid_KdexpDelivery.IsEnterKeyPressed == true)
                {
                    dataGrid_KdexpDelivery.StayCurrentCell(e);
                }

                return;
            }

            // A null cell value becomes an empty search term. Multi-select is off, so the window
            // returns one row or null.
            var param = new OfficesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            param.IsAllowAddNew = true;
            param.IsAllowMultiSelect = false;


            // Null means the window was closed without a choice, which is handled in the final
            // else branch.
            DataRow row = TableBase.ShowFindWindow(new OfficesTable.DataFind(), param, Window.GetWindow(this)); //Ctrl+F 윈도우창 띄우기

            if (row != null)
            {
                // 해당사업장 정보가 kdexp_invoice_key 테이블에 이미 등록되어 있는지 확인
                if (GVar.Db.GetRowCount("kdexp_invoice_key", "ocode = " + row["code"].ToString()) == 0)
                {
                    // A count of 0 keeps the one-office-per-account rule. The editor receives the
                    // display name, while ocode is written straight to the row. That way ocode is
                    // already in place when the oname change is posted and the CellValueChanged
                    // handler saves the row.
                    dataGrid_KdexpDelivery.View.ActiveEditor.EditValue = row["comp_name"];
                    dataGrid_KdexpDelivery.SetFocusedRowCellValue("ocode", row["code"]);
                }
                else
                {
                    // For example, if office 12 already appears as ocode in any kdexp_invoice_key
                    // row, the count is 1 and the choice is refused without touching the row.
                    MessageBox.Show("선택한 사업장은 이미 다른계정과 연결되어 있습니다.\n\n계정과 사업장은 1대1 구조로 매핑입니다.", "확인");

                    dataGrid_KdexpDelivery.View.HideEditor();

                    if (dataGrid_KdexpDelivery.IsEnterKeyPressed == true)
                    {
                        dataGrid_KdexpDelivery.StayCurrentCell(e);
                    }
                }
            }

            else
            {
                dataGrid_KdexpDelivery.View.HideEditor();

                if (dataGrid_KdexpDelivery.IsEnterKeyPressed == true)
                {
                    dataGrid_KdexpDelivery.StayCurrentCell(e);
                }
            }
        }



        /// <summary>
        /// The clearing is queued on the dispatcher instead of run inside the click handler, so it
        /// happens after the editor has finished handling the button click.
        /// </summary>
        private void ButtonEditSettings_DefaultButtonClick_Kdexp(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick_Kdexp));
        }

        /// <summary>
        /// 삭제버톤
        /// </summary>
        private void CellButtonClick_Kdexp()
        {
            // DevExpress uses negative row handles for rows that are not data rows, and when
            // nothing is focused. Those cases have nothing to clear.
            if (dataGrid_KdexpDelivery.View.FocusedRowHandle < 0)
            {
                return;
            }

            int RowIndex = dataGrid_KdexpDelivery.View.FocusedRowHandle;

            // The focused handle is resolved through the grid, so filtering and sorting still
            // give the row the user sees.
            DataRow row = (dataGrid_KdexpDelivery.GetRow(RowIndex) as DataRowView).Row;



            // The blank entry row has no saved link to remove.
            if (row["code"].ToString() == "-1")
            {
                //신규
                return;
            }

            // DBNull.ToString() gives an empty string, so a row with no linked office stops here.
            if (row["ocode"].ToString() == "")
            {
                //선택된 사업장 없음
                return;
            }

            if (MessageBox.Show("정말 해당계정과 연결된 사업장을 삭제하시겠습니까?", "사업장삭제", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                return;
            }

            // Both the display name and the key are cleared. After AcceptChanges the row is
            // unmodified in the table, and SaveKdexpKey then writes it with UpdateRow, since a row
            // reaching this point has a code other than -1.
            row["oname"] = "";
            row["ocode"] = DBNull.Value;
            row.AcceptChanges();
            SaveKdexpKey(row);


            // The flag must be set before the editor value changes, because that change raises
            // GridColumnOname_ValidateKdexp. Without the flag, clearing the cell would open the
            // find window.
            m_OfficeNoFindYn = true;
            dataGrid_KdexpDelivery.View.ActiveEditor.EditValue = "";
        }


        /// <summary>
        /// 중요 !  문자입력시 방어코드 - 편집 버톤 나타나는걸 방지
        /// </summary>
        private void dataview_KdexpDelivery_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Enter in the office column is handled. All other keys and columns pass through
            // untouched.
            if (e.Key != System.Windows.Input.Key.Return)
            {
                return;
            }

            if (new string[] { "oname" }.Contains(dataGrid_KdexpDelivery.CurrentColumn.FieldName) == false)
            {
                return;
            }


            string strValue1 = string.Empty;
            string strValue2 = string.Empty;

            // Both the stored cell value and the editor text are read. The workaround below
            // applies only when both are empty.
            if (dataGrid_KdexpDelivery.GetFocusedValue() != null)
            {
                strValue1 = dataGrid_KdexpDelivery.GetFocusedValue().ToString();
            }

            if (dataGrid_KdexpDelivery.View.ActiveEditor != null && dataGrid_KdexpDelivery.View.ActiveEditor.EditValue != null)
            {
                strValue2 = dataGrid_KdexpDelivery.View.ActiveEditor.EditValue.ToString();
            }


            if (strValue1 == string.Empty && strValue2 == string.Empty && dataGrid_KdexpDelivery.View.ActiveEditor != null)
            {
                // Assigning 1 and then the empty string leaves the editor blank, but it passes the
                // editor through a non-empty value on this Enter press.
                dataGrid_KdexpDelivery.View.ActiveEditor.EditValue = 1;
                dataGrid_KdexpDelivery.View.ActiveEditor.EditValue = string.Empty;
            }
        }


        /// <summary>
        /// Cell값 변경되었을때
        /// </summary>
        private void dataview_KdexpDelivery_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Code that fills cells programmatically can set this grid flag so that its writes are
            // not saved again.
            if (dataGrid_KdexpDelivery.isCellValueChangedNotEvent == true)
            {
                return;
            }

            // The values are compared as strings, so DBNull and "" count as equal. So does
            // re-typing the same text, and neither triggers a save.
            if (e.OldValue.ToString() == e.Value.ToString()) { return; }

            // Only the key and office columns trigger a save in the kdexp grid.
            if (e.Column.FieldName == "custkey" || e.Column.FieldName == "oname")
            {
                DataRowView rowView = dataGrid_KdexpDelivery.GetRow(e.RowHandle) as DataRowView;

                // The blank row was added with Rows.Add and never accepted, so it is in the Added
                // state. RejectChanges therefore removes it from the table. A new blank row is
                // then appended and focused, so the grid still ends with an entry row.
                if (rowView.Row["code"].ToString() == "-1" && rowView.Row["custkey"].ToString() == "")
                {
                    MessageBox.Show("[경동택배고객KEY]부터 입력하여 주십시오.", "확인");
                    rowView.Row.RejectChanges();
                    AddNewRow_Kdexp();
                    dataview_KdexpDelivery.MoveLastRow();
                    return;
                }

                SaveKdexpKey(rowView.Row);
            }
        }


        /// <summary>
        /// A positive code means the row exists and is updated. Any other code, in practice -1 from
        /// the blank row, is inserted. For example, code 7 goes to UpdateRow, while code -1 goes to
        /// InsertRow and then gets a new blank row after it. The unboxing cast requires code to
        /// hold an Int32. On a failed write the row's unaccepted edits are rejected and false is
        /// returned.
        /// </summary>
        private bool SaveKdexpKey(DataRow _nRow)
        {
            // 기존정보 수정
            if ((int)_nRow["code"] > 0)
            {
                if (m_dbObjectKdexp.UpdateRow(_nRow) == false)
                {
                    _nRow.RejectChanges();
                    return false;
                }

            }
            else // 신규정보 입력
            {
                if (m_dbObjectKdexp.InsertRow(_nRow) == false)
                {
                    _nRow.RejectChanges();
                    return false;
                }

                // After an insert the saved row is no longer the entry row, so a new one is
                // appended to keep a blank row at the end.
                AddNewRow_Kdexp();
            }

            return true;
        }


        private void dataview_KdexpDelivery_GotFocus(object sender, RoutedEventArgs e)
        {
            // The editor is opened on focus only when the table has at least one row, and a
            // refresh always adds the blank one. The ActiveEditor check keeps an already open
            // editor from being reopened.
            if (m_dtTableKdexp != null && m_dtTableKdexp.Rows.Count >= 1)
            {
                if (dataview_KdexpDelivery.ActiveEditor == null)
                {
                    dataview_KdexpDelivery.ShowEditor();
                }
            }
        }


        /// <summary>
        /// SelectAll is queued on the dispatcher, so it runs after the editor has finished showing
        /// and has set its own caret. Typing then replaces the whole cell text.
        /// </summary>
        private void dataview_KdexpDelivery_ShownEditor(object sender, EditorEventArgs e)
        {
            var view = e.Row as DataRowView;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        #endregion

        #region 롯데택배

        /// <summary>
        /// The wait cursor covers only the query and binding in the refresh. The styling step must
        /// run first, because RefreshData_Obrora reads m_gridTabStopsObrora through
        /// IsTabStopColumn_Obrora.
        /// </summary>
        private void LoadDataObrora()
        {
            // The grid is not loaded at all when the Obrora add-on is off.
            if (GVar.ConfigDB.AddonDeliveryObrora == false) return;

            // GRID 초기화 SETTING
            InitSpread_Obrora();

            Cursor = Cursors.Wait;

            // 조건에 맞게 Data Refresh
            RefreshData_Obrora();

            Cursor = Cursors.Arrow;
        }


        /// <summary>
        /// Spread 초기화
        /// </summary>
        private void InitSpread_Obrora()
        {
            dataGrid_ObroraDelivery.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);
            // The four field names split on ';' become the tab-stop list. Tab moves only among
            // these columns, and the office column is not one of them.
            m_gridTabStopsObrora = "jobcustcd;api_key;strinvoice;endinvoice".Split(new char[] { ';' });
        }


        /// <summary>
        /// Grid Data RefreshData
        /// </summary>
        private void RefreshData_Obrora()
        {
            // Setting 쿼리문 생성
            string strSqlSelect = GetSqlSelect_Obrora();
            // Saved rows are ordered by code, and the blank entry row is appended after all of
            // them.
            strSqlSelect += " ORDER BY a.code "; //담당자 조건은 없음

            // The previous table is disposed before the new one replaces it as the grid's
            // ItemsSource.
            if (m_dtTableObrora != null)
            {
                m_dtTableObrora.Dispose();
            }

            // Refresh
            m_dtTableObrora = GVar.Db.GetDataTable(strSqlSelect);

            // The primary key on code makes the table keyed by row code. The blank row's -1 stays
            // distinct from saved rows, which have positive codes, as SaveObroraKey assumes.
            GVar.Db.CreateTablePrimaryKey(m_dtTableObrora, new string[] { "code" });
            dataGrid_ObroraDelivery.ItemsSource = m_dtTableObrora;


            // 신규입력행 추가
            AddNewRow_Obrora();
            // Focus moves to the blank row at the end and to the first tab-stop column. The editor
            // is then opened by the timer in ShowEditor_Obrora.
            dataview_ObroraDelivery.MoveLastRow();

            dataGrid_ObroraDelivery.CurrentColumn = dataGrid_ObroraDelivery.GetFirstTabColumn(IsTabStopColumn_Obrora);
            ShowEditor_Obrora();
        }


        private void ShowEditor_Obrora()
        {
            // This one-shot DispatcherTimer opens the editor about 100 ms later, after the grid
            // has processed the new ItemsSource and focus. Attaching Tick after Start is harmless,
            // because the tick runs on this same UI thread only after this method returns.
            DispatcherTimer timer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(100) };
            timer.Start();
            timer.Tick += (sender2, args) =>
            {
                // The timer stops on its first tick, so the editor is opened at most once per
                // refresh, and only if none is open yet.
                timer.Stop();
                if (dataview_ObroraDelivery.ActiveEditor == null)
                {
                    dataview_ObroraDelivery.ShowEditor();
                }
            };
        }

        private string GetSqlSelect_Obrora()
        {
            string strWhere = string.Empty;

            // Setting SQL 쿼리문 생성
            string strSql = string.Empty;
            // The LEFT JOIN keeps accounts that have no office. For those, ocode and oname come
            // back null. The office's comp_name is exposed as oname, the column the office cell
            // shows and validates.
            strSql = "SELECT" +
                     " a.code, a.jobcustcd, a.api_key, a.strinvoice, a.endinvoice," +
                     " o.code AS ocode, o.comp_name AS oname"  +
                     " FROM obrora_invoice_key AS a" +
                     " LEFT JOIN offices AS o ON a.ocode = o.code";

            return strSql;
        }


        private bool IsTabStopColumn_Obrora(string _fieldName)
        {
            // Contains here is an exact, case-sensitive match against the list built in
            // InitSpread_Obrora.
            return m_gridTabStopsObrora.Contains(_fieldName);
        }

        /// <summary>
        /// 신규 자료입력행 추가
        /// </summary>
        private void AddNewRow_Obrora()
        {
            // The blank entry row has code -1 to mark it as unsaved, empty text columns, and zero
            // for both invoice numbers. Its ocode is DBNull, so the clear button treats the row as
            // having no office.
            DataRow row = m_dtTableObrora.NewRow();

            row["code"] = -1;
            row["jobcustcd"] = string.Empty;
            row["api_key"] = string.Empty;
            row["strinvoice"] = 0;
            row["endinvoice"] = 0;

            row["ocode"] = DBNull.Value;

            m_dtTableObrora.Rows.Add(row);
        }



        private void btnObroraDeliveryKeyDel_Click(object sender, RoutedEventArgs e)
        {
            DelObroraDeliveryKey();
        }

        /// <summary>
        /// The count from the validity check is passed on, but the delete loop decides again for
        /// each row whether it is saved.
        /// </summary>
        private void DelObroraDeliveryKey()
        {
            int iMaxCnt = 0;

            // 1. 유효성 검사
            if (DelObroraDeliveryKeyValidity(out iMaxCnt) == false) return;

            Cursor = Cursors.Wait;

            // 2. 삭제
            DataDelete_Obrora(iMaxCnt);

            Cursor = Cursors.Arrow;
            dataGrid_ObroraDelivery.View.Focus();
        }

        /// <summary>
        /// 유효성 검사
        /// </summary>
        /// 
        private bool DelObroraDeliveryKeyValidity(out int _iDelCnt)
        {
            _iDelCnt = 0;
            // There are two ways to refuse: nothing is selected, or only the blank row is
            // selected. For example, selecting the blank row with two saved rows gives _iDelCnt =
            // 2 and the delete goes ahead.
            if (dataGrid_ObroraDelivery.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
                return false;
            }

            foreach (DataRowView rView in dataGrid_ObroraDelivery.SelectedItems)
            {
                if (rView["code"].ToString() != "-1")
                {
                    _iDelCnt += 1;
                }
            }

            if (_iDelCnt == 0)
            {
                MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
                return false;
            }

            return true;
        }


        /// <summary>
        /// DB DELETE + 그리드 내역 삭제
        /// </summary>
        /// <param name="_iMaxCnt"></param>
        /// <returns></returns>
        private bool DataDelete_Obrora(int _iMaxCnt)
        {
            // 삭제여부 Yes/No 확인
            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, "KEY삭제") == MessageBoxResult.No) return false;

            // Nothing is deleted unless the user confirms. Each saved row in the selection is
            // deleted from the database in turn, and the loop stops at the first failure.
            bool bRes = true;

            string rCode = string.Empty;
            string strDelCodes = string.Empty;
            // The grid's table is not changed inside this loop, so removing rows cannot disturb
            // the enumeration of SelectedItems.
            foreach (DataRowView rView in dataGrid_ObroraDelivery.SelectedItems)
            {
                rCode = rView.Row["code"].ToString();

                if (rCode != "-1")
                {
                    if (m_dbObjectObrora.DeleteRow(rCode) == false)
                    {
                        Cursor = Cursors.Arrow;
                        bRes = false;
                        break;
                    
                    }
                    // Only codes whose database delete succeeded are collected, as a
                    // comma-prefixed list.
                    strDelCodes += string.Format(",{0}", rCode);  //그리드 내역 삭제시 필요
                }
            }

            // Grid 삭제된 내역 제거하기
            if (strDelCodes != string.Empty)
            {
                // Substring(1) drops the leading comma. For example, with codes 3, 5 and 9
                // selected and the delete of 9 failing, ",3,5" becomes "3,5". Rows 3 and 5 then
                // leave the table, while row 9 stays.
                string[] ArrCodes = strDelCodes.Substring(1).Split(new char[] { ',' });
                for (int i = 0; i < ArrCodes.Length; i++)
                {
                    GVar.Db.DataRowDelete(m_dtTableObrora, ArrCodes[i]);
                }
            }

            // The success message appears only when every database delete succeeded. A partial
            // delete returns false after removing the rows that were deleted.
            if (bRes == true)
            {
                // 삭제 완료되었습니다.
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
            }

            else
            {
                return false;
            }

            return bRes;
        }

        /// <summary>
        /// Same one-office-per-account check as the kdexp grid, against obrora_invoice_key. The row
        /// must already have a customer ID.
        /// </summary>
        private void GridColumnOname_ValidateObrora(object sender, GridCellValidationEventArgs e)
        {
            string strCodeWeight = string.Empty;

            if (m_OfficeNoFindYn == true)
            {
                m_OfficeNoFindYn = false;
                return;
            }

            // This is the same guard as in the kdexp grid. The blank row must be inserted, which
            // needs its customer ID, before an office can be linked.
            if (dataGrid_ObroraDelivery.GetFocusedRowCellValue("code").ToString() == "-1")
            {
                MessageBox.Show("[롯데택배고객ID]부터 입력하여 주십시오.", "확인");
                dataGrid_ObroraDelivery.View.HideEditor();

                if (dataGrid_ObroraDelivery.IsEnterKeyPressed == true)
                {
                    dataGrid_ObroraDelivery.StayCurrentCell(e);
                }

                return;
            }

            // The typed text, or an empty string, seeds a single-select office search that also
            // allows adding a new office.
            var param = new OfficesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            param.IsAllowAddNew = true;
            param.IsAllowMultiSelect = false;


            DataRow row = TableBase.ShowFindWindow(new OfficesTable.DataFind(), param, Window.GetWindow(this)); //Ctrl+F 윈도우창 띄우기

            if (row != null)
            {
                // 해당사업장 정보가 obrora_invoice_key 테이블에 이미 등록되어 있는지 확인
                if (GVar.Db.GetRowCount("obrora_invoice_key", "ocode = " + row["code"].ToString()) == 0)
                {
                    // The name goes into the editor and the code onto the row, so the row saved by
                    // dataview_ObroraDelivery_CellValueChanged carries the new ocode.
                    dataGrid_ObroraDelivery.View.ActiveEditor.EditValue = row["comp_name"];
                    dataGrid_ObroraDelivery.SetFocusedRowCellValue("ocode", row["code"]);
                }
                else
                {
                    MessageBox.Show("선택한 사업장은 이미 다른계정과 연결되어 있습니다.\n\n계정과 사업장은 1대1 구조로 매핑입니다.", "확인");

                    dataGrid_ObroraDelivery.View.HideEditor();

                    if (dataGrid_ObroraDelivery.IsEnterKeyPressed == true)
                    {
                        dataGrid_ObroraDelivery.StayCurrentCell(e);
                    }
                }
            }

            else
            {
                dataGrid_ObroraDelivery.View.HideEditor();

                if (dataGrid_ObroraDelivery.IsEnterKeyPressed == true)
                {
                    dataGrid_ObroraDelivery.StayCurrentCell(e);
                }
            }
        }



        private void ButtonEditSettings_DefaultButtonClick_Obrora(object sender, RoutedEventArgs e)
        {
            // The clearing is deferred on the dispatcher until the button click has been handled,
            // as in the kdexp grid.
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick_Obrora));
        }

        /// <summary>
        /// 삭제버톤
        /// </summary>
        private void CellButtonClick_Obrora()
        {
            if (dataGrid_ObroraDelivery.View.FocusedRowHandle < 0)
            {
                return;
            }

            // A non-negative handle is known to be a data row here, so GetRow returns its
            // DataRowView.
            int RowIndex = dataGrid_ObroraDelivery.View.FocusedRowHandle;

            // Resolves the focused handle through the grid, as the kdexp grid does.
            DataRow row = (dataGrid_ObroraDelivery.GetRow(RowIndex) as DataRowView).Row;



            if (row["code"].ToString() == "-1")
            {
                //신규
                return;
            }

            if (row["ocode"].ToString() == "")
            {
                //선택된 사업장 없음
                return;
            }

            if (MessageBox.Show("정말 해당계정과 연결된 사업장을 삭제하시겠습니까?", "사업장삭제", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                return;
            }

            // The link is cleared and saved through UpdateRow. The flag then makes the validation
            // raised by the blank editor value return without a find window.
            row["oname"] = "";
            row["ocode"] = DBNull.Value;
            row.AcceptChanges();
            SaveObroraKey(row);


            m_OfficeNoFindYn = true;
            dataGrid_ObroraDelivery.View.ActiveEditor.EditValue = "";
        }


        /// <summary>
        /// 중요 !  문자입력시 방어코드 - 편집 버톤 나타나는걸 방지
        /// </summary>
        private void dataview_ObroraDelivery_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Enter in the office column is handled, as in the kdexp grid.
            if (e.Key != System.Windows.Input.Key.Return)
            {
                return;
            }

            if (new string[] { "oname" }.Contains(dataGrid_ObroraDelivery.CurrentColumn.FieldName) == false)
            {
                return;
            }


            string strValue1 = string.Empty;
            string strValue2 = string.Empty;

            if (dataGrid_ObroraDelivery.GetFocusedValue() != null)
            {
                strValue1 = dataGrid_ObroraDelivery.GetFocusedValue().ToString();
            }

            if (dataGrid_ObroraDelivery.View.ActiveEditor != null && dataGrid_ObroraDelivery.View.ActiveEditor.EditValue != null)
            {
                strValue2 = dataGrid_ObroraDelivery.View.ActiveEditor.EditValue.ToString();
            }


            if (strValue1 == string.Empty && strValue2 == string.Empty && dataGrid_ObroraDelivery.View.ActiveEditor != null)
            {
                // This is the same blank-to-1-to-blank editor assignment used in the kdexp grid,
                // applied when both the cell and the editor are empty.
                dataGrid_ObroraDelivery.View.ActiveEditor.EditValue = 1;
                dataGrid_ObroraDelivery.View.ActiveEditor.EditValue = string.Empty;
            }
        }


        /// <summary>
        /// Cell값 변경되었을때
        /// </summary>
        private void dataview_ObroraDelivery_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // This grid flag lets programmatic cell writes skip the save below.
            if (dataGrid_ObroraDelivery.isCellValueChangedNotEvent == true)
            {
                return;
            }
            // Comparing string forms treats DBNull and "" as equal, so clearing an already empty
            // cell saves nothing.
            if (e.OldValue.ToString() == e.Value.ToString()) { return; }

            // Every editable Obrora column saves as soon as it changes. The office column is
            // included because the find window sets the office code with the name.
            if (e.Column.FieldName == "jobcustcd" || e.Column.FieldName == "api_key" || e.Column.FieldName == "strinvoice" || e.Column.FieldName == "endinvoice" || e.Column.FieldName == "oname")
            {
                DataRowView rowView = dataGrid_ObroraDelivery.GetRow(e.RowHandle) as DataRowView;

                // In the blank row the customer ID must be typed first. A change to any other
                // column there removes the row through RejectChanges, because the row is still in
                // the Added state. A fresh blank row is then appended and focused.
                if (rowView.Row["code"].ToString() == "-1" && rowView.Row["jobcustcd"].ToString() == "")
                {
                    MessageBox.Show("[롯데택배고객ID]부터 입력하여 주십시오.", "확인");
                    rowView.Row.RejectChanges();
                    AddNewRow_Obrora();
                    dataview_ObroraDelivery.MoveLastRow();
                    return;
                }

                SaveObroraKey(rowView.Row);
            }
        }


        /// <summary>
        /// The save path is decided by code: a positive code is updated, and -1 is inserted and
        /// followed by a new blank row. On failure the row's unaccepted edits are rejected and
        /// false is returned.
        /// </summary>
        private bool SaveObroraKey(DataRow _nRow)
        {
            // 기존정보 수정
            if ((int)_nRow["code"] > 0)
            {
                if (m_dbObjectObrora.UpdateRow(_nRow) == false)
                {
                    _nRow.RejectChanges();
                    return false;
                }

            }
            else // 신규정보 입력
            {
                if (m_dbObjectObrora.InsertRow(_nRow) == false)
                {
                    _nRow.RejectChanges();
                    return false;
                }
                
                AddNewRow_Obrora();
            }

            return true;
        }


        private void dataview_ObroraDelivery_GotFocus(object sender, RoutedEventArgs e)
        {
            // The editor is opened on focus only when the table holds rows and no editor is open.
            if (m_dtTableObrora != null && m_dtTableObrora.Rows.Count >= 1)
            {
                if (dataview_ObroraDelivery.ActiveEditor == null)
                {
                    dataview_ObroraDelivery.ShowEditor();
                }
            }
        }


        private void dataview_ObroraDelivery_ShownEditor(object sender, EditorEventArgs e)
        {
            var view = e.Row as DataRowView;
            // The editor's text is selected after the editor has finished showing.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }


        #endregion


        #region 한진택배_

        /// <summary>
        /// Without the Hanjin add-on flag the grid is neither styled nor filled. Styling must come
        /// before the refresh, because the refresh uses m_gridTabStopsHanjin.
        /// </summary>
        private void LoadDataHanjin()
        {
            if (GVar.ConfigDB.AddonDeliveryHanjin == false) return;

            // GRID 초기화 SETTING
            InitSpread_Hanjin();

            Cursor = Cursors.Wait;

            // 조건에 맞게 Data Refresh
            RefreshData_Hanjin();

            Cursor = Cursors.Arrow;
        }


        /// <summary>
        /// Spread 초기화
        /// </summary>
        private void InitSpread_Hanjin()
        {
            dataGrid_HanjinDelivery.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);
            // Five columns are tab stops. The query also loads secret_key and current_no, but tab
            // skips them and the office column.
            m_gridTabStopsHanjin = "client_id;api_key;contract_no;start_no;end_no".Split(new char[] { ';' });
        }


        /// <summary>
        /// Grid Data RefreshData
        /// </summary>
        private void RefreshData_Hanjin()
        {
            // Setting 쿼리문 생성
            string strSqlSelect = GetSqlSelect_Hanjin();
            // Rows are sorted by code, with the blank entry row added after them.
            strSqlSelect += " ORDER BY a.code "; //담당자 조건은 없음

            if (m_dtTableHanjin != null)
            {
                // The old table is disposed before the query result replaces it.
                m_dtTableHanjin.Dispose();
            }

            // Refresh
            m_dtTableHanjin = GVar.Db.GetDataTable(strSqlSelect);

            // The new table is keyed on code and bound to the grid.
            GVar.Db.CreateTablePrimaryKey(m_dtTableHanjin, new string[] { "code" });
            dataGrid_HanjinDelivery.ItemsSource = m_dtTableHanjin;


            // 신규입력행 추가
            AddNewRow_Hanjin();
            // The blank row and the first tab-stop column get focus. ShowEditor_Hanjin then opens
            // the editor after its short delay.
            dataview_HanjinDelivery.MoveLastRow();

            dataGrid_HanjinDelivery.CurrentColumn = dataGrid_HanjinDelivery.GetFirstTabColumn(IsTabStopColumn_Hanjin);
            ShowEditor_Hanjin();
        }


        private void ShowEditor_Hanjin()
        {
            // Same deferred one-shot editor opening as the Obrora grid.
            DispatcherTimer timer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(100) };
            // The tick fires on this UI thread only after the method returns, so attaching the
            // handler after Start still catches the first tick.
            timer.Start();
            timer.Tick += (sender2, args) =>
            {
                timer.Stop();
                if (dataview_HanjinDelivery.ActiveEditor == null)
                {
                    dataview_HanjinDelivery.ShowEditor();
                }
            };
        }

        private string GetSqlSelect_Hanjin()
        {
            string strWhere = string.Empty;

            // Setting SQL 쿼리문 생성
            string strSql = string.Empty;
            // The LEFT JOIN keeps accounts with no office, giving null ocode and oname. secret_key
            // and current_no are read even though they are not tab stops.
            strSql = "SELECT" +
                     " a.code, a.client_id, a.api_key, a.secret_key, a.contract_no, a.start_no, a.end_no, a.current_no," +
                     " o.code AS ocode, o.comp_name AS oname" +
                     " FROM hanjin_invoice_key AS a" +
                     " LEFT JOIN offices AS o ON a.ocode = o.code";

            return strSql;
        }


        private bool IsTabStopColumn_Hanjin(string _fieldName)
        {
            // This is an exact, case-sensitive match against the five names from
            // InitSpread_Hanjin.
            return m_gridTabStopsHanjin.Contains(_fieldName);
        }

        /// <summary>
        /// 신규 자료입력행 추가
        /// </summary>
        private void AddNewRow_Hanjin()
        {
            // In this blank row the number columns start as empty strings, unlike the zeros used
            // on the Obrora row.
            DataRow row = m_dtTableHanjin.NewRow();

            // Code -1 marks this row as unsaved, and ocode DBNull leaves it with no office.
            row["code"] = -1;
            row["client_id"] = string.Empty;
            row["api_key"] = string.Empty;
            row["secret_key"] = string.Empty;
            row["contract_no"] = string.Empty;
            row["start_no"] = string.Empty;
            row["end_no"] = string.Empty;
            row["current_no"] = string.Empty;

            row["ocode"] = DBNull.Value;

            m_dtTableHanjin.Rows.Add(row);
        }



        private void btnHanjinDeliveryKeyDel_Click(object sender, RoutedEventArgs e)
        {
            DelHanjinDeliveryKey();
        }

        /// <summary>
        /// Cursor changes and refocusing happen only if the selection passes the validity check.
        /// </summary>
        private void DelHanjinDeliveryKey()
        {
            int iMaxCnt = 0;

            // 1. 유효성 검사
            if (DelHanjinDeliveryKeyValidity(out iMaxCnt) == false) return;

            Cursor = Cursors.Wait;

            // 2. 삭제
            DataDelete_Hanjin(iMaxCnt);

            Cursor = Cursors.Arrow;
            dataGrid_HanjinDelivery.View.Focus();
        }

        /// <summary>
        /// 유효성 검사
        /// </summary>
        /// 
        private bool DelHanjinDeliveryKeyValidity(out int _iDelCnt)
        {
            _iDelCnt = 0;
            // The delete is refused when nothing is selected, or when only the blank entry row is
            // selected.
            if (dataGrid_HanjinDelivery.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
                return false;
            }

            foreach (DataRowView rView in dataGrid_HanjinDelivery.SelectedItems)
            {
                if (rView["code"].ToString() != "-1")
                {
                    _iDelCnt += 1;
                }
            }

            if (_iDelCnt == 0)
            {
                MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
                return false;
            }

            return true;
        }


        /// <summary>
        /// DB DELETE + 그리드 내역 삭제
        /// </summary>
        /// <param name="_iMaxCnt"></param>
        /// <returns></returns>
        private bool DataDelete_Hanjin(int _iMaxCnt)
        {
            // 삭제여부 Yes/No 확인
            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, "KEY삭제") == MessageBoxResult.No) return false;

            // After the user confirms, the selected saved rows are deleted one by one, and the
            // loop stops at the first failed database delete.
            bool bRes = true;

            string rCode = string.Empty;
            string strDelCodes = string.Empty;
            foreach (DataRowView rView in dataGrid_HanjinDelivery.SelectedItems)
            {
                rCode = rView.Row["code"].ToString();

                if (rCode != "-1")
                {
                    if (m_dbObjectHanjin.DeleteRow(rCode) == false)
                    {
                        Cursor = Cursors.Arrow;
                        bRes = false;
                        break;

                    }
                    // Only successfully deleted codes are recorded. The table is changed after the
                    // loop, so SelectedItems is not disturbed while it is being enumerated.
                    strDelCodes += string.Format(",{0}", rCode);  //그리드 내역 삭제시 필요
                }
            }

            // Grid 삭제된 내역 제거하기
            if (strDelCodes != string.Empty)
            {
                // Substring(1) removes the leading comma. For example, ",4,8" becomes {"4","8"},
                // and each of those rows leaves the table.
                string[] ArrCodes = strDelCodes.Substring(1).Split(new char[] { ',' });
                for (int i = 0; i < ArrCodes.Length; i++)
                {
                    GVar.Db.DataRowDelete(m_dtTableHanjin, ArrCodes[i]);
                }
            }

            // The success message is shown only when no database delete failed. Otherwise false is
            // returned, after the rows that were deleted have been removed.
            if (bRes == true)
            {
                // 삭제 완료되었습니다.
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
            }

            else
            {
                return false;
            }

            return bRes;
        }


        #endregion
    }
}

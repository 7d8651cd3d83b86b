/*
 * Backs three editable key grids on a preferences panel (Hanjin delivery accounts, ModuSign
 * accounts and chat channel accounts) and two handlers for the automatic cost calculation options.
 * Each grid follows the same path: Load checks an add-on flag, InitSpread styles the grid and sets
 * its tab-stop columns, and RefreshData queries the table, binds it, appends a placeholder row
 * with key -1 and opens an editor after a short timer. Cell edits reach CellValueChanged, which
 * calls the matching Save method; that updates rows with a positive key, or inserts the
 * placeholder and appends a new one. The office-name column opens an office finder during
 * validation, and the cell button clears the link. The m_OfficeNoFindYn flag is shared by the
 * Hanjin and ModuSign grids, so one clear is followed by one skipped validation.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Properties;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;

namespace J3Main.UserControls.Preferences
{
    /// <summary>
    /// PrefPanel_18_DB.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PrefPanel_18_DB : UserControl, IPreferences
    {
        #region 한진얌 택배

        /// <summary>
        /// 한진택배 관할사업장 찾기
        /// </summary>
        private void GridColumnOname_ValidateHanjin(object sender, GridCellValidationEventArgs e)
        {
            // CellButtonClick_Hanjin sets this flag just before it writes an empty value into the
            // editor. The single validation that follows is skipped and the flag is reset, so
            // clearing an office does not reopen the finder.
            if (m_OfficeNoFindYn)
            {
                m_OfficeNoFindYn = false;
                return;
            }

            // The placeholder row still has code -1 because it has not been inserted yet, so an
            // office cannot be attached until the account fields are filled and saved.
            if (dataGrid_HanjinDelivery.GetFocusedRowCellValue("code").ToString() == "-1")
            {
                MessageBox.Show("[한진택배고객ID]부터 입력하여 주십시오.", "확인");
                dataGrid_HanjinDelivery.View.HideEditor();
                // 저장 효과 : 엔터가 아닐 경우 다른 셀로 포커스를 이동시킴으로써 CellValueChanged 이벤트를 발생시킴.
                if (dataGrid_HanjinDelivery.IsEnterKeyPressed)
                {
                    // The current cell is held only when Enter was pressed; with any other key the
                    // grid moves focus as usual.
                    dataGrid_HanjinDelivery.StayCurrentCell(e);
                }

                return;
            }

            // The text typed into the cell becomes the finder's initial search text, with null
            // treated as empty. Exactly one office can be picked, and a new office may be added
            // from the finder.
            var nParam = new OfficesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString())
            {
                IsAllowAddNew = true,
                IsAllowMultiSelect = false
            };

            // A null result means the finder was closed without a choice, which falls through to
            // the else branch.
            DataRow nRow = OfficesTable.ShowFindWindow(new OfficesTable.DataFind(), nParam, Window.GetWindow(this));
            if (nRow != null)
            {
                // Counts hanjin_invoice_key rows whose ocode equals the chosen office code. Zero
                // means no Hanjin account is linked to that office yet, which keeps the one
                // account to one office mapping.
                if (GVar.Db.GetRowCount("hanjin_invoice_key", $"ocode = {nRow["code"]?.ToString()}", false) == 0)
                {
                    // The display name goes into the active editor and the code into the ocode
                    // cell. The save happens afterwards, when the oname change reaches
                    // CellValueChanged, which includes oname in its column list.
                    dataGrid_HanjinDelivery.View.ActiveEditor.EditValue = nRow["comp_name"];
                    dataGrid_HanjinDelivery.SetFocusedRowCellValue("ocode", nRow["code"]);
                }
                else
                {
                    MessageBox.Show("선택한 사업장은 이미 다른계정과 연결되어 있습니다.\n\n계정과 사업장은 1대1 구조로 매핑입니다.", "확인");
                    dataGrid_HanjinDelivery.View.HideEditor();
                    // 저장 효과 : 엔터가 아닐 경우 다른 셀로 포커스를 이동시킴으로써 CellValueChanged 이벤트를 발생시킴.
                    if (dataGrid_HanjinDelivery.IsEnterKeyPressed)
                    {
                        dataGrid_HanjinDelivery.StayCurrentCell(e);
                    }
                }
            }
            else
            {
                dataGrid_HanjinDelivery.View.HideEditor();
                // 저장 효과 : 엔터가 아닐 경우 다른 셀로 포커스를 이동시킴으로써 CellValueChanged 이벤트를 발생시킴.
                if (dataGrid_HanjinDelivery.IsEnterKeyPressed)
                {
                    dataGrid_HanjinDelivery.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// 한진택배 관할사업장 찾기
        /// </summary>
        private void ButtonEditSettings_DefaultButtonClick_Hanjin(object sender, RoutedEventArgs e)
        {
            // Queued on the dispatcher so the clear runs after the button click has been fully
            // processed, and not while it is still being handled.
            Dispatcher.BeginInvoke(new Action(CellButtonClick_Hanjin));
        }

        /// <summary>
        /// 한진택배 관할사업장 찾기 2
        /// </summary>
        private void CellButtonClick_Hanjin()
        {
            // A negative handle is not a data row in the grid, so there is no row to clear.
            if (dataGrid_HanjinDelivery.View.FocusedRowHandle < 0)
            {
                return;
            }

            int idx = dataGrid_HanjinDelivery.View.FocusedRowHandle;
            // The row handle is resolved through the grid, so sorting and filtering do not change
            // which table row is used.
            DataRow nRow = ((DataRowView)dataGrid_HanjinDelivery.GetRow(idx)).Row;
            // The placeholder row has no stored record, so there is no link to remove.
            if (nRow["code"].ToString() == "-1")
            {
                return;
            }

            // An unlinked office reads as DBNull, which prints as an empty string, so there is
            // nothing to clear.
            if (nRow["ocode"].ToString() == "")
            {
                return;
            }

            if (MessageBox.Show("정말 해당계정과 연결된 사업장을 삭제하시겠습니까?", "사업장삭제", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                return;
            }

            // AcceptChanges makes the cleared values the row's original values. If SaveHanjinKey
            // later fails, its RejectChanges returns the row to this cleared state rather than to
            // the previous office.
            nRow["oname"] = "";
            nRow["ocode"] = DBNull.Value;
            nRow.AcceptChanges();

            // The code is not -1 at this point, so this normally takes the update path.
            // Afterwards, the flag is set before the editor value is emptied, so the validation
            // caused by that edit is skipped.
            SaveHanjinKey(nRow);

            // 화살표 포커싱용 값 세팅
            m_OfficeNoFindYn = true;

            // 편집상태로 돌림
            dataGrid_HanjinDelivery.View.ActiveEditor.EditValue = "";
        }

        private void dataview_HanjinDelivery_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only the Enter key is handled; every other key passes through untouched.
            if (e.Key != Key.Return)
            {
                return;
            }

            // [엔터키를 누르면 ActiveEditor 의 값이 지워지기 때문에, 임의의 값을 넣고 다시 값을 지워서 저장시킨다.]
            string[] arrColumns =
            {
                    "oname"
            };

            // The work is limited to the office-name column; Enter in any other column is left to
            // the grid.
            if (arrColumns.Contains(dataGrid_HanjinDelivery.CurrentColumn.FieldName) == false)
            {
                return;
            }

            string CellValue = string.Empty;
            string EditorValue = string.Empty;

            // A null focused value is kept as an empty string, so the empty check below treats
            // null and "" the same.
            if (dataGrid_HanjinDelivery.GetFocusedValue() != null)
            {
                CellValue = dataGrid_HanjinDelivery.GetFocusedValue().ToString();
            }

            if (dataGrid_HanjinDelivery.View.ActiveEditor != null)
            {
                if (dataGrid_HanjinDelivery.View.ActiveEditor.EditValue != null)
                {
                    EditorValue = dataGrid_HanjinDelivery.View.ActiveEditor.EditValue.ToString();
                }
            }

            // 값이 없을 경우에 값을 넣고 다시 지우는 작업을 한다.
            if (CellValue == string.Empty && EditorValue == string.Empty)
            {
                // The two assignments leave the editor empty, as before, but it passes through a
                // non-empty value in between. This happens only when both the cell and the editor
                // are empty.
                if (dataGrid_HanjinDelivery.View.ActiveEditor != null)
                {
                    dataGrid_HanjinDelivery.View.ActiveEditor.EditValue = 1;
                    dataGrid_HanjinDelivery.View.ActiveEditor.EditValue = string.Empty;
                }
            }
        }

        /// <summary>
        /// CellValueChanged 이벤트 핸들러 : 해당 셀의 값을 테이블에 저장한다.
        /// </summary>
        private void dataview_HanjinDelivery_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // While the grid's isCellValueChangedNotEvent is true, changes are not saved.
            if (dataGrid_HanjinDelivery.isCellValueChangedNotEvent)
            {
                return;
            }

            // The comparison uses string forms, so an unchanged text value does not trigger a
            // save. For example, an old value of 5 and a new value of "5" both read as "5".
            if (e.OldValue?.ToString() == e.Value?.ToString())
            {
                return;
            }

            // Only these columns trigger a save. ocode itself is not listed; it is stored together
            // with the row when the oname change arrives.
            if (e.Column.FieldName == "client_id" || e.Column.FieldName == "api_key" || e.Column.FieldName == "secret_key" || e.Column.FieldName == "contract_no" || e.Column.FieldName == "start_no" || e.Column.FieldName == "end_no" || e.Column.FieldName == "oname")
            {
                var rowView = (DataRowView)dataGrid_HanjinDelivery.GetRow(e.RowHandle);

                // 신규 헤더에서 [코드]를 입력하지 않았을 경우
                if (rowView.Row["code"].ToString() == "-1")
                {
                    // A new row must have its client_id before anything else is saved. Otherwise
                    // the row's edits are rejected, AddNewRow_Hanjin is called and the last row is
                    // focused again.
                    if (string.IsNullOrEmpty(rowView.Row["client_id"].ToString()))
                    {
                        MessageBox.Show("[한진택배 EDI 코드]부터 입력하여 주십시오.", "확인");
                        rowView.Row.RejectChanges();
                        AddNewRow_Hanjin();
                        dataview_HanjinDelivery.MoveLastRow();
                        return;
                    }
                }

                // The return value is not used here. A failed save has already rolled the row back
                // inside SaveHanjinKey.
                SaveHanjinKey(rowView.Row);
            }
        }

        /// <summary>
        /// 한진택배 테이블 저장
        /// </summary>
        private bool SaveHanjinKey(DataRow _nRow)
        {
            // The code column is cast to int, so it must hold an integer. Stored rows have a
            // positive code, and the placeholder has -1, which goes to the insert path.
            if ((int)_nRow["code"] > 0)
            {
                if (m_dbObjectHanjin.UpdateRow(_nRow, true) == false)
                {
                    _nRow.RejectChanges();
                    return false;
                }

            }
            else
            {
                if (m_dbObjectHanjin.InsertRow(_nRow, true) == false)
                {
                    _nRow.RejectChanges();
                    return false;
                }

                // After a successful insert, AddNewRow_Hanjin is called so that a fresh entry row
                // stays at the bottom of the grid.
                AddNewRow_Hanjin();
            }

            return true;
        }

        /// <summary>
        /// 엑셀 방식 편집 처리
        /// </summary>
        private void dataview_HanjinDelivery_GotFocus(object sender, RoutedEventArgs e)
        {
            // 포커스를 잃게 된 이유는 : 그리드에 Focus가 있을 때 Editor가 무조건 보여지게 해야 하는데...
            // Editor가 안 보이는 상태인데 편집 가능한 컬럼을 선택하게 되면 포커스가 잃어 보이다가 마지막 레코드로 옮겨지면 Focus를 회득하게 됨.
            if (m_dtTableHanjin != null && m_dtTableHanjin.Rows.Count >= 1)
            {
                // The editor is opened only when the table has at least one row; after a refresh,
                // the placeholder alone meets this condition.
                if (dataview_HanjinDelivery.ActiveEditor == null)
                {
                    dataview_HanjinDelivery.ShowEditor();
                }
            }
        }

        /// <summary>
        /// Editor를 보여주는 시점에 텍스트 전체 선택
        /// </summary>
        private void dataview_HanjinDelivery_ShownEditor(object sender, EditorEventArgs e)
        {
            var rowView = (DataRowView)e.Row;
            // Selection is queued on the dispatcher, so it runs after the editor has finished
            // showing and not inside this event.
            Dispatcher.BeginInvoke(new Action(delegate { e.Editor.SelectAll(); }));
        }

        #endregion

        #region 자동원가 계산 및 이력관리

        /// <summary>
        /// 이동평균법 체크표시 상태변경시 시간 기록.
        /// </summary>
        private void chkAutoCalMoveAvgYN_Click(object sender, RoutedEventArgs e)
        {
            // The notice is shown first. The current time is then written to the config key
            // whether the box was checked or unchecked.
            MsgBox.ShowInformation("해당 설정은 자동원가 계산이 새로 시작될 때 적용됩니다.", "");
            GVar.ConfigDB.SetValue("자동원가계산_이동평균체크시간", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            // The time is read back through m_configDB, with "1900-01-01" as the default when the
            // key is missing.
            m_configDB.OptAutoCalMoveAvgTime = m_configDB.GetValue("자동원가계산_이동평균체크시간", "1900-01-01").ToString();

            // Anything other than the default means a time was stored. The label then shows only
            // the date part, worded for checked or unchecked.
            if (m_configDB.OptAutoCalMoveAvgTime != "1900-01-01")
            {
                if (chkAutoCalMoveAvgYN.IsChecked == true)
                {
                    chkAutoCalMoveAvgYN.Content = $"{Properties.Resources.Str09295}(체크시간:" + DateTime.Now.ToString("yyyy-MM-dd") + ")";
                }
                else
                {
                    chkAutoCalMoveAvgYN.Content = $"{Properties.Resources.Str09295}(체크해제시간:" + DateTime.Now.ToString("yyyy-MM-dd") + ")";
                }
            }
        }

        /// <summary>
        /// 자동원가계산 및 평균원가이력 관련된 엑셀저장 포맷 설정
        /// </summary>
        private void btnExcelDecNum_Click(object sender, RoutedEventArgs e)
        {
            // Only an informational message is shown; nothing is changed.
            MsgBox.ShowInformation(Properties.Resources.Str11077, Properties.Resources.Str01055);
        }

        #endregion

        #region 모두싸인 연동

        private void LoadDataModuSign()
        {
            // When the ModuSign add-on is off, the grid is never styled or bound.
            if ((GVar.ConfigDB.AddonModuSign) == false)
            {
                return;
            }

            // Spread 초기화
            InitSpread_ModuSign();

            // 데이타를 조회 및 화면에 표시
            Cursor = Cursors.Wait;
            RefreshData_ModuSign();
            Cursor = Cursors.Arrow;
        }

        private void InitSpread_ModuSign()
        {
            dataGrid_ModuSign.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.DETAIL);   // 메우 데이터그리드 기본 스타일
            // Tab moves only between login_email and api_key; the office column is not a tab stop.
            m_gridTabStopsModuSign = "login_email;api_key".Split(';');
        }

        /// <summary>
        /// 데이타 조회 및 화면에 표시
        /// </summary>
        private void RefreshData_ModuSign()
        {
            string strSql = GetSqlSelect_ModuSign();
            // Rows come back in key order, and the placeholder is added after them, so it is
            // always last.
            strSql += " ORDER BY a.code ";

            if (m_dtTableModuSign != null)
            {
                // The previous table is disposed before the grid is rebound to the new one.
                m_dtTableModuSign.Dispose();
            }

            m_dtTableModuSign = GVar.Db.GetDataTable(strSql);
            // Makes code the key column of the loaded table.
            GVar.Db.CreateTablePrimaryKey(m_dtTableModuSign, "code");

            dataGrid_ModuSign.ItemsSource = m_dtTableModuSign;
            // The placeholder row is added after binding, then focused as the last row so the user
            // can type a new account straight away.
            AddNewRow_ModuSign();
            dataview_ModuSign.MoveLastRow();

            // 그리드 첫 컬럼을 보여준다.
            dataGrid_ModuSign.CurrentColumn = dataGrid_ModuSign.GetFirstTabColumn(IsTabStopColumn_ModuSign);
            ShowEditor_ModuSign();
        }

        private void ShowEditor_ModuSign()
        {
            // Fires once: the first tick stops the timer and, about 100 ms later on the UI thread,
            // opens an editor if none is open by then.
            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
            timer.Start();
            timer.Tick += (sender2, args) =>
            {
                timer.Stop();
                if (dataview_ModuSign.ActiveEditor == null)
                {
                    dataview_ModuSign.ShowEditor();
                }
            };
        }

        private string GetSqlSelect_ModuSign()
        {
            string strReturn = string.Empty;
            // The LEFT JOIN keeps accounts with no office. ocode and oname come from offices, so
            // an account whose ocode has no matching office shows null for both.
            strReturn = "SELECT a.code, a.login_email, a.api_key," +
                        " o.code AS ocode, o.comp_name AS oname" +
                        " FROM modusign_key AS a" +
                        " LEFT JOIN offices AS o ON a.ocode = o.code";

            return strReturn;
        }

        private bool IsTabStopColumn_ModuSign(string _fieldName)
        {
            // Used by the grid to find its first tab column during refresh.
            return m_gridTabStopsModuSign.Contains(_fieldName);
        }

        /// <summary>
        /// 모두싸인 관할사업장 찾기
        /// </summary>
        private void GridColumnOname_ValidateModuSign(object sender, GridCellValidationEventArgs e)
        {
            // This uses the same one-shot skip as the Hanjin grid, shared through
            // m_OfficeNoFindYn.
            if (m_OfficeNoFindYn)
            {
                m_OfficeNoFindYn = false;
                return;
            }

            // An unsaved placeholder, marked by code -1, cannot take an office until its login
            // email has been entered and saved.
            if (dataGrid_ModuSign.GetFocusedRowCellValue("code").ToString() == "-1")
            {
                MessageBox.Show("[로그인이메일]부터 입력하여 주십시오.", "확인");
                dataGrid_ModuSign.View.HideEditor();
                // 저장 효과 : 엔터가 아닐 경우 다른 셀로 포커스를 이동시킴으로써 CellValueChanged 이벤트를 발생시킴.
                if (dataGrid_ModuSign.IsEnterKeyPressed)
                {
                    dataGrid_ModuSign.StayCurrentCell(e);
                }

                return;
            }

            var nParam = new OfficesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString())
            {
                IsAllowAddNew = true,
                IsAllowMultiSelect = false
            };

            DataRow nRow = OfficesTable.ShowFindWindow(new OfficesTable.DataFind(), nParam, Window.GetWindow(this));
            // Unlike the Hanjin grid, the chosen office is applied without checking whether
            // another ModuSign account already uses it.
            if (nRow != null)
            {
                dataGrid_ModuSign.View.ActiveEditor.EditValue = nRow["comp_name"];
                dataGrid_ModuSign.SetFocusedRowCellValue("ocode", nRow["code"]);
            }
            else
            {
                dataGrid_ModuSign.View.HideEditor();
                // 저장 효과 : 엔터가 아닐 경우 다른 셀로 포커스를 이동시킴으로써 CellValueChanged 이벤트를 발생시킴.
                if (dataGrid_ModuSign.IsEnterKeyPressed)
                {
                    dataGrid_ModuSign.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// 모두싸인 관할사업장 찾기
        /// </summary>
        private void ButtonEditSettings_DefaultButtonClick_o_ModuSign(object sender, RoutedEventArgs e)
        {
            // Deferred on the dispatcher, as in the Hanjin grid, before the focused row is read.
            Dispatcher.BeginInvoke(new Action(CellButtonClick_o_ModuSign));
        }

        /// <summary>
        /// 모두싸인 관할사업장 찾기 2
        /// </summary>
        private void CellButtonClick_o_ModuSign()
        {
            // Without a focused data row, a placeholder row or an existing office link, the method
            // returns before any confirmation is shown.
            if (dataGrid_ModuSign.View.FocusedRowHandle < 0)
            {
                return;
            }

            int idx = dataGrid_ModuSign.View.FocusedRowHandle;
            DataRow nRow = ((DataRowView)dataGrid_ModuSign.GetRow(idx)).Row;
            if (nRow["code"].ToString() == "-1")
            {
                return;
            }

            if (nRow["ocode"].ToString() == "")
            {
                return;
            }

            if (MessageBox.Show("정말 관할사업장을 삭제하시겠습니까?", "사업장삭제", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                return;
            }

            nRow["oname"] = "";
            nRow["ocode"] = DBNull.Value;
            // Accepting the cleared values first means a failed save in SaveModuSign rolls back to
            // the cleared state. Afterwards, the flag is set before the editor is emptied, so the
            // next validation is skipped.
            nRow.AcceptChanges();

            SaveModuSign(nRow);

            // 화살표 포커싱용 값 세팅
            m_OfficeNoFindYn = true;

            // 편집상태로 돌림
            dataGrid_ModuSign.View.ActiveEditor.EditValue = "";
        }

        /// <summary>
        /// 모두싸인 테이블 저장
        /// </summary>
        private bool SaveModuSign(DataRow _nRow)
        {
            // A positive code is updated in place, and anything else is inserted. On failure, the
            // row's changes are rejected and false is returned.
            if ((int)_nRow["code"] > 0)
            {
                if (m_dbObjectModuSign.UpdateRow(_nRow, true) == false)
                {
                    _nRow.RejectChanges();
                    return false;
                }

            }
            else
            {
                if (m_dbObjectModuSign.InsertRow(_nRow, true) == false)
                {
                    _nRow.RejectChanges();
                    return false;
                }

                // A successful insert consumes the placeholder, so a new one is appended.
                AddNewRow_ModuSign();
            }

            return true;
        }

        /// <summary>
        /// The new row is added without AcceptChanges, so it stays in the Added state. oname is not
        /// set and therefore stays DBNull.
        /// </summary>
        private void AddNewRow_ModuSign()
        {
            DataRow nRow = m_dtTableModuSign.NewRow();
            nRow["code"] = -1;
            nRow["ocode"] = DBNull.Value;
            nRow["login_email"] = string.Empty;
            nRow["api_key"] = string.Empty;
            m_dtTableModuSign.Rows.Add(nRow);
        }

        private void btnModuSignKeyDel_Click(object sender, RoutedEventArgs e)
        {
            DelModuSignKey();
        }

        private void DelModuSignKey()
        {
            int iDelCnt = 0;

            // 삭제 전 유효성 체크
            if (DelModuSignKeyValidity(out iDelCnt) == false)
            {
                return;
            }

            // 데이타 삭제
            Cursor = Cursors.Wait;
            DataDeleteModuSign(iDelCnt);
            Cursor = Cursors.Arrow;
            dataGrid_ModuSign.View.Focus();
        }

        /// <summary>
        /// 삭제 전 유효성 체크
        /// </summary>
        private bool DelModuSignKeyValidity(out int _iDelCnt)
        {
            _iDelCnt = 0;

            // 선택된 아이템 체크
            if (dataGrid_ModuSign.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
                return false;
            }

            // Only selected rows other than the placeholder are counted. If only the placeholder
            // is selected, the count stays 0 and the same prompt as for an empty selection is
            // shown.
            foreach (DataRowView nRowView in dataGrid_ModuSign.SelectedItems)
            {
                if (nRowView["code"].ToString() != "-1")
                {
                    _iDelCnt = _iDelCnt + 1;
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
        /// 데이타 삭제
        /// </summary>
        private bool DataDeleteModuSign(int _iMaxCnt)
        {
            bool bReturn = true;
            string strCode = string.Empty;
            string strDelResultFt = string.Empty;
            // Declining the confirmation returns false before any row is touched.
            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, "KEY삭제", false) == MessageBoxResult.No)
            {
                return false;
            }

            // Rows are deleted in the database one by one, and the loop stops at the first
            // failure. Codes deleted before that point are still collected, so they are removed
            // from the table below.
            foreach (DataRowView nRowView in dataGrid_ModuSign.SelectedItems)
            {
                strCode = nRowView.Row["code"].ToString();
                if (strCode != "-1")
                {
                    if (m_dbObjectModuSign.DeleteRow(strCode, false) == false)
                    {
                        Cursor = Cursors.Arrow;
                        bReturn = false;
                        break;
                    }
                    else
                    {
                        // The codes build up as a leading-comma list; for example, deleting codes
                        // 5 and 9 gives ",5,9".
                        strDelResultFt += String.Format(",{0}", strCode);
                    }
                }
            }

            // SQL 성공시, TABLE 삭제
            if (strDelResultFt != string.Empty)
            {
                // Substring(1) drops the leading comma, so ",5,9" becomes "5,9" and splits into
                // "5" and "9". Rows are removed only after the loop, so the selection being
                // enumerated does not change during it.
                string[] arrDelResultFt = strDelResultFt.Substring(1).Split(',');
                for (int i = 0; i < arrDelResultFt.Length; i++)
                {
                    GVar.Db.DataRowDelete(m_dtTableModuSign, arrDelResultFt[i]);
                }
            }

            // The success message is shown only when every selected row was deleted; a partial
            // failure returns false without a message from this method.
            if (bReturn)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
            }
            else
            {
                return false;
            }

            return bReturn;
        }

        private void dataview_ModuSign_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            // [엔터키를 누르면 ActiveEditor 의 값이 지워지기 때문에, 임의의 값을 넣고 다시 값을 지워서 저장시킨다.]
            string[] arrColumns =
            {
                    "oname"
            };

            if (arrColumns.Contains(dataGrid_ModuSign.CurrentColumn.FieldName) == false)
            {
                return;
            }

            string CellValue = string.Empty;
            string EditorValue = string.Empty;

            if (dataGrid_ModuSign.GetFocusedValue() != null)
            {
                CellValue = dataGrid_ModuSign.GetFocusedValue().ToString();
            }

            if (dataGrid_ModuSign.View.ActiveEditor != null)
            {
                if (dataGrid_ModuSign.View.ActiveEditor.EditValue != null)
                {
                    EditorValue = dataGrid_ModuSign.View.ActiveEditor.EditValue.ToString();
                }
            }

            // 값이 없을 경우에 값을 넣고 다시 지우는 작업을 한다.
            if (CellValue == string.Empty && EditorValue == string.Empty)
            {
                if (dataGrid_ModuSign.View.ActiveEditor != null)
                {
                    // The editor passes through a non-empty value and returns to empty, the same
                    // trick used by the Hanjin grid.
                    dataGrid_ModuSign.View.ActiveEditor.EditValue = 1;
                    dataGrid_ModuSign.View.ActiveEditor.EditValue = string.Empty;
                }
            }
        }

        /// <summary>
        /// CellValueChanged 이벤트 핸들러 : 해당 셀의 값을 테이블에 저장한다.
        /// </summary>
        private void dataview_ModuSign_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (dataGrid_ModuSign.isCellValueChangedNotEvent)
            {
                return;
            }

            if (e.OldValue?.ToString() == e.Value?.ToString())
            {
                return;
            }

            // Only the login email, the API key and the office name trigger a save; ocode is saved
            // along with the oname change.
            if (e.Column.FieldName == "login_email" || e.Column.FieldName == "api_key" || e.Column.FieldName == "oname")
            {
                var rowView = (DataRowView)dataGrid_ModuSign.GetRow(e.RowHandle);

                // 신규 헤더에서 [코드]를 입력하지 않았을 경우
                if (rowView.Row["code"].ToString() == "-1")
                {
                    // A placeholder without a login email is an Added row, so RejectChanges drops
                    // it from the table. A new placeholder is then appended and focused.
                    if (rowView.Row["login_email"].ToString() == "")
                    {
                        MessageBox.Show("[로그인이메일]부터 입력하여 주십시오.", "확인");
                        rowView.Row.RejectChanges();
                        AddNewRow_ModuSign();
                        dataview_ModuSign.MoveLastRow();
                        return;
                    }
                }

                SaveModuSign(rowView.Row);
            }
        }

        /// <summary>
        /// 엑셀 방식 편집 처리
        /// </summary>
        private void dataview_ModuSign_GotFocus(object sender, RoutedEventArgs e)
        {
            // 포커스를 잃게 된 이유는 : 그리드에 Focus가 있을 때 Editor가 무조건 보여지게 해야 하는데...
            // Editor가 안 보이는 상태인데 편집 가능한 컬럼을 선택하게 되면 포커스가 잃어 보이다가 마지막 레코드로 옮겨지면 Focus를 회득하게 됨.
            if (m_dtTableModuSign != null && m_dtTableModuSign.Rows.Count >= 1)
            {
                // The editor opens on focus only when rows exist, which after a refresh always
                // includes the placeholder.
                if (dataview_ModuSign.ActiveEditor == null)
                {
                    dataview_ModuSign.ShowEditor();
                }
            }
        }

        /// <summary>
        /// Editor를 보여주는 시점에 텍스트 전체 선택
        /// </summary>
        private void dataview_ModuSign_ShownEditor(object sender, EditorEventArgs e)
        {
            var rowView = (DataRowView)e.Row;
            // Text is selected in every column except col_sync_type.
            if (e.Column != col_sync_type)
            {
                Dispatcher.BeginInvoke(new Action(delegate { e.Editor.SelectAll(); }));
            }
        }

        /// <summary>
        /// 톡채널 연동설정 [?] 버튼 클릭 — 항목별 설명 제공
        /// </summary>
        private void btnChatAccountHelp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Static help text for the chat account grid fields, including worked examples for the
            // idle timeout and the maximum session length.
            MessageBox.Show(
                "■ 웹훅키  (필수)\r\n" +
                "  관리자 화면에서 발급받은 값을 입력합니다.\r\n\r\n" +
                "■ 관할사업장  (필수)\r\n" +
                "  이 설정이 적용될 사업장을 선택합니다.\r\n\r\n" +
                "■ 채널ID  (선택)\r\n" +
                "  연동할 외부 채팅 서비스의 채널 식별자입니다.\r\n" +
                "  API 폴링 방식을 사용하는 경우 해당 서비스에서 발급받은 채널 ID를 입력합니다.\r\n\r\n" +
                "■ API Key / API Secret  (선택)\r\n" +
                "  외부 채팅 서비스 API 호출에 사용하는 인증 키입니다.\r\n" +
                "  웹훅 방식만 사용하는 경우 입력하지 않아도 됩니다.\r\n\r\n" +
                "■ 무응답종료(분)\r\n" +
                "  마지막 메시지 수신 후 N분 이내 새 메시지가 없으면 세션마감 처리됩니다.\r\n" +
                "  예) 30분 설정 → 오후 2:00 마지막 메시지 → 오후 2:30 자동 세션마감\r\n\r\n" +
                "■ 최대유지(분)\r\n" +
                "  첫 메시지를 받은 시점부터 N분이 지나면, 대화가 계속 이어지더라도 세션마감 처리됩니다.\r\n" +
                "  무응답종료와 별개로 동작하여 세션이 지나치게 오래 유지되는 것을 방지합니다.\r\n" +
                "  예) 120분 설정 → 오후 1:00 첫 메시지 → 오후 3:00 자동 세션마감\r\n" +
                "      (이후 메시지는 새 세션으로 시작)\r\n\r\n" +
                "■ 자동등록\r\n" +
                "  체크 시 AI 분석 결과를 기반으로 주문을 자동 등록합니다.\r\n\r\n" +
                "  자동등록 처리 조건(거래처·상품 매핑 완료, 납기일 존재)이 모두 충족되면\r\n" +
                "  WPF 검토 화면 없이 자동으로 수주 등록됩니다.",
                "톡채널 연동설정 항목 설명");
        }

        #endregion

        #region 톡채널 연동 설정

        private void LoadDataChatAccount()
        {
            // When the chat add-on is off, the chat grid is left unloaded.
            if (GVar.ConfigDB.AddonChatAccount == false)
                return;

            InitSpread_ChatAccount();

            Cursor = Cursors.Wait;
            RefreshData_ChatAccount();
            Cursor = Cursors.Arrow;
        }

        private void InitSpread_ChatAccount()
        {
            dataGrid_ChatAccount.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.DETAIL);
            // The office columns and auto_min_confidence are not tab stops, so Tab skips them.
            m_gridTabStopsChatAccount = "platform;channel_name;hook_key;channel_id;access_key_enc;access_secret_enc;jwt_token;channel_secret;session_idle_min;session_max_min;auto_register_yn;use_yn".Split(';');

            // 플랫폼 콤보 아이템 채우기 (code, name 컬럼 콤보편집기 규약)
            var dtPlatform = new System.Data.DataTable();
            // The combo's code column is typed sbyte, like the value AddNewRow_ChatAccount writes
            // into platform. The two entries use codes 0 and 1.
            dtPlatform.Columns.Add("code", typeof(sbyte));
            dtPlatform.Columns.Add("name", typeof(string));
            dtPlatform.Rows.Add((sbyte)0, "채널톡");
            dtPlatform.Rows.Add((sbyte)1, "스펙트라");
            dtPlatform.AcceptChanges();
            cmbColChatPlatform.ItemsSource = dtPlatform;
        }

        private void RefreshData_ChatAccount()
        {
            if (m_dtTableChatAccount != null)
                m_dtTableChatAccount.Dispose();

            // Rows are ordered by midx, and midx is set as the key, the counterpart of code in the
            // other grids.
            string strSql = GetSqlSelect_ChatAccount() + " ORDER BY a.midx";
            m_dtTableChatAccount = GVar.Db.GetDataTable(strSql);
            GVar.Db.CreateTablePrimaryKey(m_dtTableChatAccount, "midx");

            dataGrid_ChatAccount.ItemsSource = m_dtTableChatAccount;
            AddNewRow_ChatAccount();
            dataview_ChatAccount.MoveLastRow();

            // 그리드 첫 컬럼을 보여준다.
            dataGrid_ChatAccount.CurrentColumn = dataGrid_ChatAccount.GetFirstTabColumn(IsTabStopColumn_ChatAccount);
            ShowEditor_ChatAccount();
        }

        private string GetSqlSelect_ChatAccount()
        {
            return "SELECT a.midx, a.hook_key, a.channel_id, a.channel_name, a.platform, a.access_key_enc, a.access_secret_enc, a.jwt_token, a.channel_secret, a.session_idle_min, a.session_max_min, a.auto_register_yn, a.auto_min_confidence, a.use_yn, o.code AS ocode, o.comp_name AS oname FROM chat_accounts a LEFT JOIN offices o ON o.code = a.ocode";
        }

        private void AddNewRow_ChatAccount()
        {
            DataRow nRow = m_dtTableChatAccount.NewRow();
            // midx -1 marks the unsaved entry row, matching the -1 placeholder convention of the
            // other grids.
            nRow["midx"]            = -1;
            nRow["hook_key"]        = string.Empty;
            nRow["channel_id"]      = string.Empty;
            nRow["channel_name"]    = string.Empty;
            // The new row defaults to platform 1, the second combo entry.
            nRow["platform"]        = (sbyte)1;  // 스펙트라
            nRow["access_key_enc"]  = string.Empty;
            nRow["access_secret_enc"] = string.Empty;
            nRow["jwt_token"]       = string.Empty;
            nRow["channel_secret"]  = string.Empty;
            // An idle timeout of 30 minutes and a maximum of 120 minutes are the defaults, the
            // same figures the help text uses in its examples.
            nRow["session_idle_min"] = 30;
            nRow["session_max_min"]  = 120;
            // Automatic registration and use both start off, and the minimum confidence starts at
            // 0.0.
            nRow["auto_register_yn"] = 0;
            nRow["auto_min_confidence"] = 0.0;
            nRow["use_yn"]          = 0;
            nRow["ocode"]           = DBNull.Value;
            nRow["oname"]           = string.Empty;
            m_dtTableChatAccount.Rows.Add(nRow);
        }

        private bool IsTabStopColumn_ChatAccount(string _fieldName)
        {
            return m_gridTabStopsChatAccount.Contains(_fieldName);
        }

        private void ShowEditor_ChatAccount()
        {
            // The editor is opened once, after about 100 ms, using the same single-tick timer as
            // the ModuSign grid.
            var timer = new System.Windows.Threading.DispatcherTimer { Interval = System.TimeSpan.FromMilliseconds(100) };
            timer.Start();
            timer.Tick += (sender2, args) =>
            {
                timer.Stop();
                if (dataview_ChatAccount.ActiveEditor == null)
                    dataview_ChatAccount.ShowEditor();
            };
        }

        #endregion
    }
}

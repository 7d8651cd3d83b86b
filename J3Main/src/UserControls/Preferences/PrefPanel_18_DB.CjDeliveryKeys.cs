/*
 * Keeps three grids on the preferences panel: a Cafe24 site-link grid, a CJ delivery key grid and
 * a Kdexp key grid. Each grid ends in one blank entry row whose code is -1, and that value marks
 * it as not yet stored. Edits to CJ rows are saved as soon as a cell value changes. Deletions
 * check the selection, delete each row in the database, then remove the same codes from the
 * in-memory table. Office and customer cells are filled through find windows in their validation
 * handlers. The m_CustNoFindYn and m_OfficeNoFindYn flags let a clear button blank a cell without
 * reopening those windows.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Xpf.Grid;

using MjLib;
using MjWpfForms;
using MjWpfControls;
using ICSharpCode.SharpZipLib.Zip;

using J3Main.DbObject;
using J3Main.BaseClasses;

namespace J3Main.UserControls.Preferences
{
    /// <summary>
    /// 환경설정 DB 연동 탭을 제공한다.
    /// </summary>
    public partial class PrefPanel_18_DB : UserControl, IPreferences
    {
        #region *** 사이트연동 ***

        #region *** GridColumnCname_ValidateCafe24 : Validate 이벤트 처리 ***
        /// <summary>
        /// Opens the customer find window, seeded with the typed text and limited to the row's
        /// office, instead of accepting the text as typed. A pick writes comp_name into the editor
        /// and copies the customer's code and code1 into ccode and code1.
        /// </summary>
        private void GridColumnCname_ValidateCafe24(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // A clear button sets this flag just before blanking the cell. The flag is reset here,
            // so only the one validation caused by the blanking is skipped.
            if (m_CustNoFindYn)
            {
                m_CustNoFindYn = false;

                return;
            }

            // A customer can only be linked to a site row that already exists, so the blank entry
            // row is refused.
            if (((dataGrid_Cafe24.GetFocusedRowCellValue("code")).ToString() == "-1")) // NEW ROW
            {
                MessageBox.Show("[사이트명]부터 입력하여 주십시오.", "확인");

                dataGrid_Cafe24.View.HideEditor();

                // When Enter caused the validation, focus is held in this cell so the user can
                // correct it instead of moving on.
                if (dataGrid_Cafe24.IsEnterKeyPressed) dataGrid_Cafe24.StayCurrentCell(e);

                return;
            }

            // A DBNull office prints as an empty string. The office code is needed to limit the
            // search below, so the user must choose an office first.
            if (((dataGrid_Cafe24.GetFocusedRowCellValue("ocode")).ToString() == ""))
            {
                MessageBox.Show("[사업장]부터 입력하여 주십시오.", "확인");

                dataGrid_Cafe24.View.HideEditor();

                if (dataGrid_Cafe24.IsEnterKeyPressed) dataGrid_Cafe24.StayCurrentCell(e);

                return;
            }

            // Find (ICompName -> Cname)

            CustomersFindWindow.Params parms = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            parms.IsAllowAddNew = true;
            parms.IsAllowMultiSelect = false;
            parms.BizMode = BizMode.SALE;
            // int.Parse does not fail on empty text here, because the check above already returned
            // for an empty ocode.
            parms.Ocode = int.Parse(((dataGrid_Cafe24.GetFocusedRowCellValue("ocode")).ToString()));

            // A null result means the user closed the find window without choosing a customer.
            DataRow row = CustomersTable.ShowFindWindow(new CustomersTable.DataFind(), parms, Window.GetWindow(this));

            if (row != null)
            {
                // The editor receives the customer's stored name, so the committed cell holds that
                // name rather than the search text the user typed.
                dataGrid_Cafe24.View.ActiveEditor.EditValue = row["comp_name"];

                dataGrid_Cafe24.SetFocusedRowCellValue("ccode", row["code"]);
                dataGrid_Cafe24.SetFocusedRowCellValue("code1", row["code1"]);
            }
            else
            {
                // Hiding the editor drops the typed text, so the cell keeps its previous value.
                dataGrid_Cafe24.View.HideEditor();

                if (dataGrid_Cafe24.IsEnterKeyPressed) dataGrid_Cafe24.StayCurrentCell(e);
            }
        }
        #endregion

        #region *** dataview_Cafe24_PreviewKeyDown : PreviewKeyDown 이벤트 처리 ***
        /// <summary>
        /// On Enter in an empty name cell, the editor is made to record an edit even though nothing
        /// was typed. This lets the search path run for an empty search.
        /// </summary>
        private void dataview_Cafe24_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;

            if (!new string[] { "comp_name", "oname" }.Contains(dataGrid_Cafe24.CurrentColumn.FieldName))
                return;

            string beforeValue = string.Empty;
            string afterValue = string.Empty;

            if (((GridControl)dataGrid_Cafe24).GetFocusedValue() != null)
                beforeValue = ((GridControl)dataGrid_Cafe24).GetFocusedValue().ToString();

            if (dataGrid_Cafe24.View.ActiveEditor != null && dataGrid_Cafe24.View.ActiveEditor.EditValue != null)
                afterValue = dataGrid_Cafe24.View.ActiveEditor.EditValue.ToString();

            // Both values are empty only when nothing was typed into an empty cell. Setting the
            // editor to 1 and then back to empty leaves the text unchanged but records an edit.
            if (beforeValue == string.Empty && afterValue == string.Empty && (dataGrid_Cafe24.View.ActiveEditor != null))
            {
                dataGrid_Cafe24.View.ActiveEditor.EditValue = 1;
                dataGrid_Cafe24.View.ActiveEditor.EditValue = string.Empty;
            }
        }
        #endregion

        #region *** ButtonEditSettings_DefaultButtonClick_o_Cafe24 : ButtonInfo Click 이벤트 처리 ***
        private void ButtonEditSettings_DefaultButtonClick_o_Cafe24(object sender, RoutedEventArgs e)
        {
            // The clear runs after the button's click handling finishes, not inside it.
            Dispatcher.BeginInvoke((Action)(this.CellButtonClick_o_Cafe24));
        }

        /// <summary>
        /// Removes the office link from the focused site row. The customer is removed as well,
        /// because the customer was chosen from a search limited to that office.
        /// </summary>
        private void CellButtonClick_o_Cafe24()
        {
            // Negative row handles do not point to data rows, so there is nothing to clear.
            if (dataGrid_Cafe24.View.FocusedRowHandle < 0) return;

            int focusedRow = dataGrid_Cafe24.View.FocusedRowHandle;
            // The focused row handle is resolved to its data row through the grid.
            DataRow row = ((DataRowView)dataGrid_Cafe24.GetRow(focusedRow)).Row;

            // Nothing is cleared on the blank entry row or on a row that has no office.
            if (row["code"].ToString() == "-1") return;
            if (row["ocode"].ToString() == "") return;
            if (MessageBox.Show("정말 해당사이트와 연결된 사업장을 삭제하시겠습니까?\n\n설정된 거래처도 같이 삭제됩니다.", "사업장삭제", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) return;

            row["comp_name"] = "";
            row["ccode"] = DBNull.Value;
            row["code1"] = DBNull.Value;
            row["oname"] = "";
            row["ocode"] = DBNull.Value;
            // The row is marked unchanged in the table, and its cleared values are then handed to
            // SaveCafe24.
            row.AcceptChanges();

            SaveCafe24(row);

            // Both flags are set because the next two statements blank the editor and the name
            // cell. Without the flags, that blanking would reach the validation handlers and open
            // find windows.
            m_CustNoFindYn = true;
            m_OfficeNoFindYn = true;

            dataGrid_Cafe24.View.ActiveEditor.EditValue = "";
            dataGrid_Cafe24.SetFocusedRowCellValue("comp_name", "");
        }
        #endregion

        #region *** ButtonEditSettings_Cafe24_DefaultButtonClick : ButtonInfo Click 이벤트 처리 ***
        private void ButtonEditSettings_Cafe24_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke((Action)(this.Cafe24CellButtonClick));
        }
        /// <summary>
        /// Same flow as the office clear, but only the customer is removed and the office link
        /// stays. Only the customer flag is set.
        /// </summary>
        private void Cafe24CellButtonClick()
        {
            if (dataGrid_Cafe24.View.FocusedRowHandle < 0) return;

            int focusedRow = dataGrid_Cafe24.View.FocusedRowHandle;
            DataRow row = ((DataRowView)dataGrid_Cafe24.GetRow(focusedRow)).Row;

            if (row["code"].ToString() == "-1") return;
            if (row["ccode"].ToString() == "") return;
            if (MessageBox.Show("정말 해당사이트와 연결된 거래처를 삭제하시겠습니까?", "거래처삭제", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) return;

            row["comp_name"] = "";
            row["ccode"] = DBNull.Value;
            row["code1"] = DBNull.Value;
            row.AcceptChanges();

            SaveCafe24(row);

            m_CustNoFindYn = true;

            dataGrid_Cafe24.View.ActiveEditor.EditValue = "";
        }
        #endregion

        #endregion

        #region *** CJ효율화 ***

        #region *** LoadDataCj : Loaded 이벤트 처리 ***
        /// <summary>
        /// Runs only when the CJ add-on is enabled. InitSpread_Cj must run first, because
        /// RefreshData_Cj uses the tab-stop list it builds to choose the starting column.
        /// </summary>
        private void LoadDataCj()
        {
            if (!GVar.ConfigDB.AddonDeliveryCj)
            {
                return;
            }

            this.InitSpread_Cj();

            this.Cursor = Cursors.Wait;

            this.RefreshData_Cj();

            this.Cursor = Cursors.Arrow;
        }
        #endregion

        #region *** UI 관련 ***
        #region *** InitSpread_Cj : 그리드 초기화 ***
        /// <summary>
        /// invoicest and invoiceend are shown as numbers with 0 decimal places. The tab-stop list
        /// names, in order, the columns that keyboard focus may enter.
        /// </summary>
        private void InitSpread_Cj()
        {
            this.dataGrid_CjDelivery.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.SUM);

            this.dataGrid_CjDelivery.SetColumnTypeNumber("invoicest", 0, false, false, true);
            this.dataGrid_CjDelivery.SetColumnTypeNumber("invoiceend", 0, false, false, true);

            this.m_gridTabStopsCj = "custid;custname;invoicest;invoiceend".Split(new char[] { ';' });
        }
        #endregion

        #region *** RefreshData_Cj : 데이터 조회 및 표시 ***
        /// <summary>
        /// Reloads the whole CJ table and disposes the previous one. A primary key is set on code,
        /// and DataDelete_Cj later removes rows from this table by their code text. The blank entry
        /// row is added after binding and then focused, so input starts on it.
        /// </summary>
        private void RefreshData_Cj()
        {
            string sSql = GetSqlSelect_Cj();

            sSql += " ORDER BY a.code ";

            if (m_dtTableCj != null) m_dtTableCj.Dispose();

            m_dtTableCj = GVar.Db.GetDataTable(sSql);
            GVar.Db.CreateTablePrimaryKey(m_dtTableCj, new string[] { "code" });

            this.dataGrid_CjDelivery.ItemsSource = m_dtTableCj;
            this.AddNewRow_Cj();
            this.dataview_CjDelivery.MoveLastRow();

            this.dataGrid_CjDelivery.CurrentColumn = this.dataGrid_CjDelivery.GetFirstTabColumn(this.IsTabStopColumn_Cj);

            this.ShowEditor_Cj();
        }
        #endregion
        #region *** ShowEditor_Cj : 입력창 활성화 예약 ***
        /// <summary>
        /// Opens the editor once, 100 ms after the grid is rebound, and only if none is already
        /// open. The timer is started before Tick is attached, which is harmless: the tick is
        /// raised on this same dispatcher thread, so it cannot run before this method returns.
        /// </summary>
        private void ShowEditor_Cj()
        {
            DispatcherTimer timer = new DispatcherTimer()
            {
                Interval = TimeSpan.FromMilliseconds(100)
            };
            timer.Start();

            timer.Tick += (sender2, args) =>
            {
                timer.Stop();

                if (this.dataview_CjDelivery.ActiveEditor == null)
                {
                    this.dataview_CjDelivery.ShowEditor();
                }
            };
        }
        #endregion
        #endregion

        #region *** GetSqlSelect_Cj : SELECT SQL 조합 ***
        /// <summary>
        /// The LEFT JOIN keeps keys that have no office; for those rows ocode and oname are null.
        /// invoice_type and comp_sn are selected only under the Marsa option, and every other
        /// access to them checks the same option, because otherwise those columns do not exist.
        /// </summary>
        private string GetSqlSelect_Cj()
        {
            string sSql = string.Empty;

            sSql = "SELECT";
            sSql += " a.code, a.custid, a.custname, a.invoicest, a.invoiceend,";
            sSql += " o.code AS ocode, o.comp_name AS oname";

            if (GVar.ConfigDB.AddonMarsaYn)
            {
                sSql += " , a.invoice_type, a.comp_sn";
            }

            sSql += " FROM cj_invoice_key AS a";
            sSql += " LEFT JOIN offices AS o ON a.ocode = o.code";

            return sSql;
        }
        #endregion

        #region *** IsTabStopColumn_Cj : Tat에서 Focus 포함 여부 ***
        /// <summary>
        /// Answers whether a field is in the list built by InitSpread_Cj. GetFirstTabColumn uses
        /// this answer to pick the first column that takes focus.
        /// </summary>
        private bool IsTabStopColumn_Cj(string _fieldName)
        {
            return this.m_gridTabStopsCj.Contains(_fieldName);
        }
        #endregion

        #region *** AddNewRow_Cj : 새줄 추가  ***
        /// <summary>
        /// The blank entry row has code -1, and SaveCjKey uses any code that is not positive to
        /// choose an insert. oname is not set, so it takes the column default.
        /// </summary>
        private void AddNewRow_Cj()
        {
            DataRow nRow = m_dtTableCj.NewRow();

            nRow["code"] = -1;
            nRow["custid"] = string.Empty;
            nRow["custname"] = string.Empty;
            nRow["invoicest"] = 0;
            nRow["invoiceend"] = 0;
            nRow["ocode"] = DBNull.Value;

            if (GVar.ConfigDB.AddonMarsaYn)
            {
                nRow["invoice_type"] = 0;
                nRow["comp_sn"] = "";
            }

            m_dtTableCj.Rows.Add(nRow);
        }
        #endregion

        #region *** btnCjDeliveryKeyDel_Click : 선택한 KEY 삭제 버튼 이벤트 처리  ***
        private void btnCjDeliveryKeyDel_Click(object sender, RoutedEventArgs e)
        {
            DelCjDeliveryKey();
        }
        #endregion
        #region *** DelCjDeliveryKey : DelCjDeliveryKey ***
        /// <summary>
        /// The validity check counts the saved rows in the selection and stops the delete if there
        /// are none. Focus then goes back to the grid.
        /// </summary>
        private void DelCjDeliveryKey()
        {
            int iMaxCnt = 0;

            // 2. Validity
            if (!this.DelCjDeliveryKeyValidity(out iMaxCnt)) return;

            this.Cursor = Cursors.Wait;

            this.DataDelete_Cj(iMaxCnt);

            this.Cursor = Cursors.Arrow;

            dataGrid_CjDelivery.View.Focus();
        }
        #endregion
        #region *** DelCjDeliveryKeyValidity : DelCjDeliveryKeyValidity ***
        /// <summary>
        /// Counts the selected rows that are not the blank entry row. For example, selecting the
        /// entry row and two saved rows gives 2. Selecting only the entry row gets the same message
        /// as selecting nothing.
        /// </summary>
        private bool DelCjDeliveryKeyValidity(out int _iDelCnt)
        {
            _iDelCnt = 0;

            if (this.dataGrid_CjDelivery.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인"); return false;
            }

            foreach (Object obj in this.dataGrid_CjDelivery.SelectedItems)
            {
                if (((DataRowView)obj)["code"].ToString() != "-1")
                {
                    _iDelCnt = _iDelCnt + 1;
                }
            }

            if (_iDelCnt == 0)
            {
                MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인"); return false;
            }

            return true;
        }
        #endregion
        #region *** DataDelete_Cj : DataDelete ***
        /// <summary>
        /// After confirmation, each saved selected row is deleted in the database through
        /// m_dbObjectCj. The codes deleted so far are collected, and the loop stops at the first
        /// failure. For codes 5, 7 and 9 where 9 fails, sCodes is ",5,7" and Substring(1) gives
        /// "5,7". Rows 5 and 7 are therefore still removed from the table even though the result is
        /// false.
        /// </summary>
        private bool DataDelete_Cj(int _iMaxCnt)
        {
            bool bResult = true;
            string sCode = string.Empty;
            string sCodes = string.Empty;

            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, "KEY삭제", false) == MessageBoxResult.No) return false;

            foreach (var item in this.dataGrid_CjDelivery.SelectedItems)
            {
                sCode = ((System.Data.DataRowView)(item)).Row["code"].ToString();

                if (sCode != "-1")
                {
                    if (!this.m_dbObjectCj.DeleteRow(sCode))
                    {
                        this.Cursor = Cursors.Arrow;

                        bResult = false;

                        break;
                    }

                    sCodes += string.Format(",{0}", sCode);
                }
            }

            // Rows are removed from the local table only after the loop. This way the grid's
            // SelectedItems collection does not change while it is being enumerated.
            if (sCodes != string.Empty)
            {
                string[] aCodes = sCodes.Substring(1).Split(new char[] { ',' });

                for (int i = 0; i < aCodes.Length; i++)
                {
                    GVar.Db.DataRowDelete(this.m_dtTableCj, aCodes[i]);
                }
            }

            // The success message appears only when every selected saved row was deleted.
            if (bResult)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this, false);
            }
            else
            {
                return false;
            }

            return bResult;
        }
        #endregion

        #region *** 그리드 컬럼 ***

        #region *** GridColumnOname_ValidateCj : Validate 이벤트 처리 ***
        /// <summary>
        /// Validation for the office cell of a CJ row. It opens the office find window and accepts
        /// the office only if no stored key uses it yet. Under the Marsa option, the check is made
        /// per invoice type.
        /// </summary>
        private void GridColumnOname_ValidateCj(object sender, GridCellValidationEventArgs e)
        {
            if (m_OfficeNoFindYn)
            {
                m_OfficeNoFindYn = false;

                return;
            }

            // An office can only be linked to a stored key, so the blank entry row is refused.
            if (((dataGrid_CjDelivery.GetFocusedRowCellValue("code")).ToString() == "-1")) // NEW ROW
            {
                MessageBox.Show("[CJ택배고객ID]부터 입력하여 주십시오.", "확인");

                dataGrid_CjDelivery.View.HideEditor();

                if (dataGrid_CjDelivery.IsEnterKeyPressed) dataGrid_CjDelivery.StayCurrentCell(e);

                return;
            }

            OfficesFindWindow.Params parms = new OfficesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            parms.IsAllowAddNew = true;
            parms.IsAllowMultiSelect = false;

            DataRow row = OfficesTable.ShowFindWindow(new OfficesTable.DataFind(), parms, Window.GetWindow(this));
            if (row != null)
            {
                string invoice_type = string.Empty;

                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    // Narrows the duplicate check to the focused row's invoice type. For example,
                    // office 12 with type 1 gives the filter "ocode = 12 AND invoice_type=1".
                    invoice_type = " AND invoice_type=" + GMod.ConvertToInt(dataGrid_CjDelivery.GetFocusedRowCellValue("invoice_type")).ToString();
                }

                // A count of zero means the office is free, which keeps keys and offices
                // one-to-one. The count covers every stored key, including the row being edited.
                if (GVar.Db.GetRowCount("cj_invoice_key", "ocode = " + row["code"]?.ToString() + invoice_type) == 0)
                {
                    dataGrid_CjDelivery.View.ActiveEditor.EditValue = row["comp_name"];

                    // ocode is written here, before the editor's oname value is posted. The save
                    // that follows from the oname change therefore sends the new office code.
                    dataGrid_CjDelivery.SetFocusedRowCellValue("ocode", row["code"]);
                }
                else
                {
                    MessageBox.Show("선택한 사업장은 이미 다른계정과 연결되어 있습니다.\n\n계정과 사업장은 1대1 구조로 매핑입니다.", "확인");

                    dataGrid_CjDelivery.View.HideEditor();

                    if (dataGrid_CjDelivery.IsEnterKeyPressed) dataGrid_CjDelivery.StayCurrentCell(e);
                }
            }
            else
            {
                dataGrid_CjDelivery.View.HideEditor();

                if (dataGrid_CjDelivery.IsEnterKeyPressed) dataGrid_CjDelivery.StayCurrentCell(e);
            }
        }
        #endregion

        #region *** ButtonEditSettings_DefaultButtonClick_cj : ButtonInfo Click 이벤트 처리 ***
        private void ButtonEditSettings_DefaultButtonClick_cj(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke((Action)(this.CellButtonClick_cj));
        }
        /// <summary>
        /// Removes the office link from a stored key; under the Marsa option it also clears
        /// invoice_type and comp_sn. The row has a positive code, so SaveCjKey sends it as an
        /// update. The flag stops the blanked editor from opening the office find window.
        /// </summary>
        private void CellButtonClick_cj()
        {
            if (dataGrid_CjDelivery.View.FocusedRowHandle < 0) return;

            int focusedRow = dataGrid_CjDelivery.View.FocusedRowHandle;
            DataRow row = ((DataRowView)dataGrid_CjDelivery.GetRow(focusedRow)).Row;

            if (row["code"].ToString() == "-1") return;
            if (row["ocode"].ToString() == "") return;
            if (MessageBox.Show("정말 해당계정과 연결된 사업장을 삭제하시겠습니까?", "사업장삭제", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) return;

            row["oname"] = "";
            row["ocode"] = DBNull.Value;

            if (GVar.ConfigDB.AddonMarsaYn)
            {
                row["invoice_type"] = DBNull.Value;
                row["comp_sn"] = "";
            }

            row.AcceptChanges();

            SaveCjKey(row);

            m_OfficeNoFindYn = true;

            dataGrid_CjDelivery.View.ActiveEditor.EditValue = "";
        }
        #endregion


        #endregion

        #region *** Event ***

        #region *** dataview_CjDelivery_PreviewKeyDown : PreviewKeyDown 이벤트 처리 ***
        /// <summary>
        /// Same empty-Enter handling as the Cafe24 grid, but only for the office name column.
        /// </summary>
        private void dataview_CjDelivery_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;

            if (!new string[] { "oname" }.Contains(dataGrid_CjDelivery.CurrentColumn.FieldName))
                return;

            string beforeValue = string.Empty;
            string afterValue = string.Empty;

            if (((GridControl)dataGrid_CjDelivery).GetFocusedValue() != null)
                beforeValue = ((GridControl)dataGrid_CjDelivery).GetFocusedValue().ToString();

            if (dataGrid_CjDelivery.View.ActiveEditor != null && dataGrid_CjDelivery.View.ActiveEditor.EditValue != null)
                afterValue = dataGrid_CjDelivery.View.ActiveEditor.EditValue.ToString();

            if (beforeValue == string.Empty && afterValue == string.Empty && (dataGrid_CjDelivery.View.ActiveEditor != null))
            {
                dataGrid_CjDelivery.View.ActiveEditor.EditValue = 1;
                dataGrid_CjDelivery.View.ActiveEditor.EditValue = string.Empty;
            }
        }
        #endregion
        #region *** dataview_CjDelivery_CellValueChanged : CellValueChanged 이벤트 처리 ***
        /// <summary>
        /// Every edit to a listed column is saved at once. Edits are ignored while the grid's own
        /// flag is set, or when the old and new values print the same.
        /// </summary>
        private void dataview_CjDelivery_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (this.dataGrid_CjDelivery.isCellValueChangedNotEvent) return;
            if (e.OldValue.ToString() == e.Value.ToString()) return;
            if (e.Column.FieldName == "custid" || e.Column.FieldName == "custname"
                || e.Column.FieldName == "invoicest" || e.Column.FieldName == "invoiceend"
                || e.Column.FieldName == "oname"
                || (GVar.ConfigDB.AddonMarsaYn && e.Column.FieldName == "invoice_type") )
            {
                DataRowView nRowView = this.dataGrid_CjDelivery.GetRow(e.RowHandle) as DataRowView;

                // On the blank entry row, the customer ID must come first. RejectChanges on a row
                // that was added and never accepted removes it from the table, so a new entry row
                // is appended and focused in its place. Once custid has text, the edit falls
                // through to the save, which inserts the row.
                if (nRowView.Row["code"].ToString() == "-1")
                {
                    if (nRowView.Row["custid"].ToString() == "")
                    {
                        MessageBox.Show("[CJ택배고객ID]부터 입력하여 주십시오.", "확인");

                        nRowView.Row.RejectChanges();

                        this.AddNewRow_Cj();
                        this.dataview_CjDelivery.MoveLastRow();

                        return;
                    }
                }
                else
                {
                    if (GVar.ConfigDB.AddonMarsaYn)
                    {
                        // Under the Marsa option, a stored row may not share its office and
                        // invoice type with another key. Its own code is excluded from the check.
                        // For example, if row 3 is set to office 12, type 1 and row 8 already has
                        // office 12, type 1, the count is 1 and the edit is refused.
                        int invoice_type = GMod.ConvertToInt(nRowView.Row["invoice_type"]);
                        int ocode = GMod.ConvertToInt(nRowView.Row["ocode"]);
                        string strWhere = string.Empty;

                        strWhere = "ocode=" + ocode.ToString();
                        strWhere += " AND invoice_type=" + invoice_type.ToString();
                        strWhere += " AND code<>" + GMod.ConvertToInt(nRowView.Row["code"]).ToString();

                        if (GVar.Db.GetRowCount("cj_invoice_key", strWhere) > 0)
                        {
                            string str = "[일반]";

                            // The message label depends on whether invoice_type is 0 or any other
                            // value.
                            if (invoice_type == 0)
                            {
                                str = "[일반]";
                            }
                            else
                            {
                                str = "[도착보장]";
                            }

                            MessageBox.Show("해당 사업장에는 이미 " + str + "송장이 등록되어 있습니다.\n기존 고객ID를 삭제 후 다시 등록하여 주십시오.", "확인");

                            // For a stored row, RejectChanges restores the values from the last
                            // accept, which undoes this edit in the grid.
                            nRowView.Row.RejectChanges();

                            return;
                        }
                    }
                }

                this.SaveCjKey(nRowView.Row);
            }
        }
        #endregion
        #region *** SaveCjKey : SaveCjKey ***
        /// <summary>
        /// A positive code means a stored key, so the row is updated; any other code, such as the
        /// -1 entry row, is inserted. The cast needs code to hold an Int32. If the save fails, the
        /// row's pending changes are rejected.
        /// </summary>
        private bool SaveCjKey(DataRow _nRow)
        {
            if ((Int32)_nRow["code"] > 0)
            {
                if (!this.m_dbObjectCj.UpdateRow(_nRow))
                {
                    _nRow.RejectChanges();

                    return false;
                }
            }
            else
            {
                if (!this.m_dbObjectCj.InsertRow(_nRow))
                {
                    _nRow.RejectChanges();

                    return false;
                }

                // The row just inserted was the blank entry row, so a new one is appended to keep
                // a blank row for input at the bottom.
                this.AddNewRow_Cj();
            }

            return true;
        }
        #endregion

        #region *** dataview_CjDelivery_GotFocus : GotFocus 이벤트 처리 ***
        private void dataview_CjDelivery_GotFocus(object sender, RoutedEventArgs e)
        {
            // When the grid gets focus and has at least one row but no open editor, an editor is
            // opened so typing goes into a cell.
            if (m_dtTableCj != null && m_dtTableCj.Rows.Count >= 1 && this.dataview_CjDelivery.ActiveEditor == null)
            {
                this.dataview_CjDelivery.ShowEditor();
            }
        }
        #endregion

        #region *** dataview_CjDelivery_ShownEditor : ShownEditor 이벤트 처리 ***
        private void dataview_CjDelivery_ShownEditor(object sender, EditorEventArgs e)
        {
            // Select-all is deferred until after the editor finishes its own setup; run at once,
            // the editor's setup could replace the selection.
            this.Dispatcher.BeginInvoke((Action)(() => { e.Editor.SelectAll(); }));
        }
        #endregion

        #region *** btnUpdateManualStart_Click : 재고 일괄수정 요청 ***
        private void btnUpdateManualStart_Click(object sender, RoutedEventArgs e)
        {
            // Only stores the value "1" under a configuration key as a request, then confirms. No
            // stock records are changed here.
            m_configDB.SetValue("무토고도몰재고일괄수정", "1");

            MessageBox.Show("일괄수정 요청이 완료되었습니다.", "확인");
        }
        #endregion
        #endregion

        #endregion

        #region *** 경동효율화 ***

        #region *** LoadDataKdexp : Loaded 이벤트 처리 ***
        /// <summary>
        /// Same load order as the CJ grid, but runs only when the add-on option checked here is
        /// enabled.
        /// </summary>
        private void LoadDataKdexp()
        {
            if (!GVar.ConfigDB.AddonZalletra563Yn)
            {
                return;
            }

            this.InitSpread_Kdexp();

            this.Cursor = Cursors.Wait;

            this.RefreshData_Kdexp();

            this.Cursor = Cursors.Arrow;
        }
        #endregion

        #region *** UI 관련 ***
        #region *** InitSpread_Kdexp : 그리드 초기화 ***
        private void InitSpread_Kdexp()
        {
            this.dataGrid_KdexpDelivery.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.SUM);

            // custkey is the only column that takes focus by tab.
            this.m_gridTabStopsKdexp = "custkey".Split(new char[] { ';' });
        }
        #endregion

        #region *** RefreshData_Kdexp : 데이터 조회 및 표시 ***
        /// <summary>
        /// Reload pattern of RefreshData_Cj, applied to the kdexp_invoice_key table.
        /// </summary>
        private void RefreshData_Kdexp()
        {
            string sSql = GetSqlSelect_Kdexp();

            sSql += " ORDER BY a.code ";

            if (m_dtTableKdexp != null) m_dtTableKdexp.Dispose();

            m_dtTableKdexp = GVar.Db.GetDataTable(sSql);
            GVar.Db.CreateTablePrimaryKey(m_dtTableKdexp, new string[] { "code" });

            this.dataGrid_KdexpDelivery.ItemsSource = m_dtTableKdexp;
            this.AddNewRow_Kdexp();
            this.dataview_KdexpDelivery.MoveLastRow();

            this.dataGrid_KdexpDelivery.CurrentColumn = this.dataGrid_KdexpDelivery.GetFirstTabColumn(this.IsTabStopColumn_Kdexp);

            this.ShowEditor_Kdexp();
        }
        #endregion
        #region *** ShowEditor_Kdexp : 입력창 활성화 예약 ***
        /// <summary>
        /// Deferred single-shot editor opening, the same as ShowEditor_Cj.
        /// </summary>
        private void ShowEditor_Kdexp()
        {
            DispatcherTimer timer = new DispatcherTimer()
            {
                Interval = TimeSpan.FromMilliseconds(100)
            };
            timer.Start();

            timer.Tick += (sender2, args) =>
            {
                timer.Stop();

                if (this.dataview_KdexpDelivery.ActiveEditor == null)
                {
                    this.dataview_KdexpDelivery.ShowEditor();
                }
            };
        }
        #endregion
        #endregion

        #region *** GetSqlSelect_Kdexp : SELECT SQL 조합 ***
        /// <summary>
        /// The LEFT JOIN lists keys that have no office with null ocode and oname.
        /// </summary>
        private string GetSqlSelect_Kdexp()
        {
            string sSql = string.Empty;

            sSql = "SELECT";
            sSql += " a.code, a.custkey,";
            sSql += " o.code AS ocode, o.comp_name AS oname";

            sSql += " FROM kdexp_invoice_key AS a";
            sSql += " LEFT JOIN offices AS o ON a.ocode = o.code";

            return sSql;
        }
        #endregion

        #region *** IsTabStopColumn_Kdexp : Tat에서 Focus 포함 여부 ***
        private bool IsTabStopColumn_Kdexp(string _fieldName)
        {
            return this.m_gridTabStopsKdexp.Contains(_fieldName);
        }
        #endregion

        #region *** AddNewRow_Kdexp : 새줄 추가  ***
        /// <summary>
        /// The blank entry row for this grid, marked by code -1.
        /// </summary>
        private void AddNewRow_Kdexp()
        {
            DataRow nRow = m_dtTableKdexp.NewRow();

            nRow["code"] = -1;
            nRow["custkey"] = string.Empty;
            nRow["ocode"] = DBNull.Value;

            m_dtTableKdexp.Rows.Add(nRow);
        }
        #endregion

        #region *** btnKdexpDeliveryKeyDel_Click : 선택한 KEY 삭제 버튼 이벤트 처리  ***
        private void btnKdexpDeliveryKeyDel_Click(object sender, RoutedEventArgs e)
        {
            DelKdexpDeliveryKey();
        }
        #endregion
        #region *** DelKdexpDeliveryKey : DelKdexpDeliveryKey ***
        /// <summary>
        /// Validates the selection, deletes in the database, then returns focus to this grid.
        /// </summary>
        private void DelKdexpDeliveryKey()
        {
            int iMaxCnt = 0;

            // 2. Validity
            if (!this.DelKdexpDeliveryKeyValidity(out iMaxCnt)) return;

            this.Cursor = Cursors.Wait;

            this.DataDelete_Kdexp(iMaxCnt);

            this.Cursor = Cursors.Arrow;

            dataGrid_KdexpDelivery.View.Focus();
        }
        #endregion
        #region *** DelKdexpDeliveryKeyValidity : DelKdexpDeliveryKeyValidity ***
        /// <summary>
        /// Same counting as the CJ check: only rows whose code is not -1 count.
        /// </summary>
        private bool DelKdexpDeliveryKeyValidity(out int _iDelCnt)
        {
            _iDelCnt = 0;

            if (this.dataGrid_KdexpDelivery.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인"); return false;
            }

            foreach (Object obj in this.dataGrid_KdexpDelivery.SelectedItems)
            {
                if (((DataRowView)obj)["code"].ToString() != "-1")
                {
                    _iDelCnt = _iDelCnt + 1;
                }
            }

            if (_iDelCnt == 0)
            {
                MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인"); return false;
            }

            return true;
        }
        #endregion
        #region *** DataDelete_Kdexp : DataDelete ***
        /// <summary>
        /// Same flow as DataDelete_Cj, using m_dbObjectKdexp and the Kdexp table. Rows deleted
        /// before a failure are still removed from the table, and the method returns false.
        /// </summary>
        private bool DataDelete_Kdexp(int _iMaxCnt)
        {
            bool bResult = true;
            string sCode = string.Empty;
            string sCodes = string.Empty;

            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, "KEY삭제", false) == MessageBoxResult.No) return false;

            foreach (var item in this.dataGrid_KdexpDelivery.SelectedItems)
            {
                sCode = ((System.Data.DataRowView)(item)).Row["code"].ToString();

                if (sCode != "-1")
                {
                    if (!this.m_dbObjectKdexp.DeleteRow(sCode))
                    {
                        this.Cursor = Cursors.Arrow;

                        bResult = false;

                        break;
                    }

                    sCodes += string.Format(",{0}", sCode);
                }
            }

            if (sCodes != string.Empty)
            {
                string[] aCodes = sCodes.Substring(1).Split(new char[] { ',' });

                for (int i = 0; i < aCodes.Length; i++)
                {
                    GVar.Db.DataRowDelete(this.m_dtTableKdexp, aCodes[i]);
                }
            }

            if (bResult)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this, false);
            }
            else
            {
                return false;
            }

            return bResult;
        }
        #endregion
        #endregion
    }
}

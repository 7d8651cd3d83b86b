/*
 * Lets the user maintain payment methods, which are the code_dictionary rows with cate_code 6 and
 * a code above 4, by editing them directly in a grid. Search_Grid loads these rows into m_dtTable,
 * appends a placeholder row whose code is -1 and binds the table to dataGrid1. Each committed cell
 * edit saves its row at once: the placeholder is inserted as a new method, and any other row is
 * updated. Deleting starts from a cell button, checks the receive, payment and cashbook tables for
 * references, and then removes the row from both the database and m_dtTable, keeping a placeholder
 * at the end. m_bSaveYn turns true after any successful save.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Security.Cryptography;
using System.Data;
using System.ComponentModel;
using MjLib;
using MjLib.DB;
using Microsoft.Win32;
using System.Net.Mail;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports;
using J3Main.Properties;
using MjWpfControls;
using J3Main.BaseClasses;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Scheduler;
using MjWpfForms;
using Newtonsoft.Json.Linq;
using J3Main;
using J3Main.DbObject;
using J3Main.Modules;



/**
  LUPP TABLE
 
 Uni0001 : PaymentMethodSaveWindow
 **/
namespace J3Main
{
	/// <summary>
	/// PaymentMethodSaveWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class PaymentMethodSaveWindow : Window
	{
        //Lupp0049W
        private CodeDciotionaryTable m_dbObject;

        private DataTable m_dtTable;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        public string Code { get; set; }

        /// <summary>
        /// Public flag that is set to true after a successful save and never reset in this window,
        /// so callers can tell whether anything was written.
        /// </summary>
        public bool m_bSaveYn; //저장변경여부

		public PaymentMethodSaveWindow()
		{
			this.InitializeComponent();

            m_dbObject = new CodeDciotionaryTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // The grid config is looked up by the form config's ID, so the form config has to be
            // created first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before the grid is styled.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            InitSpread();
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, 
                MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.SUM);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Data is loaded only after the window's content has rendered, not in the constructor
            // or in Loaded.
            Search_Grid();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            // Saves the grid layout as the window closes, next to the shared closing step.
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape is handled only when no modifier is held, and it goes through the Close
            // button so that button's click logic runs.
            if (e.Key == Key.Escape && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnClose);
                e.Handled = true;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Search_Grid()
        {
            string _sSql = GetSqlSelect();

            // GetSqlSelect ends with a space, which keeps this clause separate from the WHERE
            // condition.
            _sSql += "ORDER BY code ASC";

            if (m_dtTable != null)
            {
                // The previous table is disposed before it is replaced on a reload.
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(_sSql);

            // The placeholder row is appended after the loaded rows, so it sits last in the list.
            AddEmptyRow();

            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code"});
            
            dataGrid1.ItemsSource = m_dtTable;

            // This runs after the grid is bound; its AcceptChanges also leaves the placeholder row
            // Unchanged.
            SetDataTableRealValue();
        }

        /// <summary>
        /// Runs the same query again and copies each name into the m_dtTable row that has the same
        /// code, comparing every fetched row with every table row.
        /// </summary>
        private void SetDataTableRealValue()
        {
            DataTable _nDataTable = null;
            string _sSql = GetSqlSelect();

            _sSql += "ORDER BY code ASC";

            _nDataTable = GVar.Db.GetDataTable(_sSql);

            if (_nDataTable == null)
            {
                return;
            }

            for (int _nx = 0; _nx < _nDataTable.Rows.Count; _nx++)
            {
                DataRow _nRow = _nDataTable.Rows[_nx];

                for (int _ny = 0; _ny < m_dtTable.Rows.Count; _ny++)
                {
                    DataRow _nNewRow = m_dtTable.Rows[_ny];

                    if (_nRow["code"].ToString() == _nNewRow["code"].ToString())
                    {
                        _nNewRow["name"] = _nRow["name"];
                    }
                }
            }

            // Accepting the changes keeps the copied names from counting as edits.
            m_dtTable.AcceptChanges();
        }

        /// <summary>
        /// Saves the edited row as soon as a cell value is committed.
        /// </summary>
        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {

            // The row handle is turned into the list index, which is the DataTable index, so a
            // sorted grid still saves the edited row.
            DataRow _nRow = m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)];

            // A row with an empty name is not saved, so the placeholder reaches the database only
            // once it has a name.
            if (_nRow["name"].ToString() == string.Empty)
            {
                return;
            }

            bool _bResult = SaveMethod(_nRow);

            if (!_bResult)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            m_bSaveYn = true;

            if (m_dtTable != null)
            {
                // Marks the saved row and the rest of the table as unchanged.
                m_dtTable.AcceptChanges();
            }
        }

        #region * DATA 저장 (값 체크, 추가, 업데이트) 
        private bool SaveMethod(System.Data.DataRow _nRow)
        {
            bool _bIsNewItem;            

            // The code is compared as text; AddEmptyRow stores -1, which reads as "-1".
            if (_nRow["code"].ToString() == "-1")
            {
                _bIsNewItem = true;
            }
            else
            {
                _bIsNewItem = false;
            }

            if (_bIsNewItem)
            {
                if (!DbInsert(_nRow))
                {
                    return false;
                }

                // After a successful insert, a fresh placeholder is appended so a further method
                // can be entered.
                AddEmptyRow();
            }
            else
            {
                if (!DbUpdate(_nRow))
                {
                    return false;
                }

            }

            return true;
        }

        private bool DbInsert(System.Data.DataRow _nRow)
        {
            if (!m_dbObject.InsertRow(_nRow))
            {
                return false;
            }

            // The inserted row becomes Unchanged so it is not treated as pending.
            _nRow.AcceptChanges();

            return true;
        }

        private bool DbUpdate(System.Data.DataRow _nRow)
        {
            return m_dbObject.UpdateRow(_nRow);
        }
        #endregion

        #region * 빈 열 추가
        private void AddEmptyRow()
        {
            DataRow _nNewRow = m_dtTable.NewRow();

            // cate_code 6 and hidden 0 match what GetSqlSelect reads back, and -1 marks the row as
            // not yet stored.
            _nNewRow["cate_code"] = 6;
            _nNewRow["code"] = -1;
            _nNewRow["hidden"] = 0;

            m_dtTable.Rows.Add(_nNewRow);
        }
        #endregion

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Returns early when the event carries no routed event; otherwise all pending table
            // changes are accepted.
            if (e.RoutedEvent == null)
            {
                return;
            }

            if (m_dtTable != null)
            {
                m_dtTable.AcceptChanges();
            }
        }

        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            //수량단가 가져오기
            string _sSql = string.Empty;
            string _sColName = J3Main.Properties.Resources.Str00944;

            if (e.GetListSourceFieldValue("seq") == null || e.GetListSourceFieldValue("seq").ToString() == string.Empty)
            {
                return;
            }

            // The display name comes from multi_price_name for this seq. When the query returns
            // nothing, no row or an empty pricename, the resource text Str00944 is used with the
            // seq appended. For example, seq 3 with no matching row shows that text followed by
            // "3".
            if (e.Column.FieldName == "mname" && e.IsGetData)
            {
                long _nSeq;
                DataTable _nDataTable = null;

                if (long.TryParse(e.GetListSourceFieldValue("seq").ToString(), out _nSeq))
                {
                    _sSql = " select pricename from multi_price_name as a where a.biztype = "  + " and a.seq = " + _nSeq.ToString();

                    _nDataTable = GVar.Db.GetDataTable(_sSql);
                }

                if (_nDataTable == null)
                {
                    _sColName += e.GetListSourceFieldValue("seq").ToString();
                }
                else
                {
                    if (_nDataTable.Rows.Count == 0)
                    {
                        _sColName += e.GetListSourceFieldValue("seq").ToString();
                    }
                    else
                    {
                        if (_nDataTable.Rows[0]["pricename"].ToString() != "")
                        {
                            _sColName = _nDataTable.Rows[0]["pricename"].ToString();
                        }
                        else
                        {
                            _sColName += e.GetListSourceFieldValue("seq").ToString();
                        }
                    }
                }

                e.Value = _sColName;
            }
        }

        private void GridColumn_Name_Validate(object sender, GridCellValidationEventArgs e)
        {
            
            // When the name is empty and Enter was pressed, the focus stays in the name cell.
            if (e.Value == null || string.IsNullOrEmpty(e.Value.ToString()))
            {
                if (this.dataGrid1.IsEnterKeyPressed)
                {
                    this.dataGrid1.StayCurrentCell(e);
                }
            }
        }

        private string GetSqlSelect()
        {
            return "SELECT cate_code, code, name, remarks, hidden FROM code_dictionary " +
                   " WHERE cate_code = 6 AND code > 4 ";      //결재방법 중 코드가 "현금""카드"를 초과하는 것들만
        }

        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // CellButtonClick is queued on the dispatcher, so it runs after this click handler
            // returns.
            Dispatcher.BeginInvoke(new Action(CellButtonClick));
        }

        private void CellButtonClick()
        {
            // A negative row handle is not a data row, so nothing is deleted.
            if (dataGrid1.View.FocusedRowHandle < 0)
            {
                return;
            }

            int _nRowNumber = dataGrid1.View.FocusedRowHandle;

            DataRow _nRow = m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(_nRowNumber)];

            // The unsaved placeholder row cannot be deleted.
            if (_nRow["code"].ToString() == "-1")
            {
                return;
            }
            
            if (!isValidDelete(GMod.ConvertToInt(_nRow["code"].ToString())))
            {
                return;
            }
            

            if (MessageBox.Show(Properties.Resources.Str05946, "결제방법 삭제", MessageBoxButton.YesNo, MessageBoxImage.Question)
                == MessageBoxResult.No)
            {
                return;
            }

            m_dbObject.DeleteRow("6", _nRow["code"].ToString());

            // Removes the row from m_dtTable after the database delete.
            GVar.Db.DataRowDelete(m_dtTable, _nRow["code"].ToString());
            
            m_dtTable.AcceptChanges();

            if (m_dtTable.Rows.Count > 0)
            {
                // AcceptChanges leaves every row Unchanged, which SetAdded requires. The last row,
                // normally the placeholder, is then flagged as Added again.
                m_dtTable.Rows[m_dtTable.Rows.Count - 1].SetAdded();
            }
            else
            {
                // When no rows are left, a new placeholder is added so the grid still has an entry
                // row.
                AddEmptyRow();
            }

            dataGrid1.View.Focus();
        }

        private void dataview_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            if (dataGrid1.View.ActiveEditor == null)
            {
                return;
            }

            // Only the name column gets this Enter handling.
            if (!new string[] { "name", }.Contains(dataGrid1.CurrentColumn.FieldName))
            {
                return;
            }

            string _sBefValue = string.Empty;
            string _sNowValue = string.Empty;

            if (dataGrid1.GetFocusedValue() != null)
            {
                _sBefValue = dataGrid1.GetFocusedValue().ToString();
            }

            if (dataGrid1.View.ActiveEditor != null && dataGrid1.View.ActiveEditor.EditValue != null)
            {
                _sNowValue = dataGrid1.View.ActiveEditor.EditValue.ToString();
            }

            // When the cell was empty and is still empty, the editor value is set to 1 and then
            // back to empty. This makes the value go through a change even though it ends up
            // blank.
            if (_sBefValue == string.Empty && _sNowValue == string.Empty)
            {
                dataGrid1.View.ActiveEditor.EditValue = 1;
                dataGrid1.View.ActiveEditor.EditValue = string.Empty;

            }

        }

        #region * DB에게 조회
        /// <summary>
        /// 해당 결제방법의 사용 유무
        /// </summary>
        private bool isValidDelete(int _dealtype)
        {
            string _msg = string.Empty;

            // Receive and payment rows refer to the method by dealtype, and cashbook rows refer to
            // it by ctype. The first table with any match shows MSG_DEL_FAIL and blocks the
            // delete. For example, code 7 with one receive row returns false before payment is
            // checked.
            if (GVar.Db.GetRowCount("receive", "dealtype = " + _dealtype.ToString()) > 0)
            {
                _msg = Properties.Resources.MSG_DEL_FAIL;
                MessageBox.Show(_msg, GMod.GetApplicationProductName());

                return false;
            }

            if (GVar.Db.GetRowCount("payment", "dealtype = " + _dealtype.ToString()) > 0)
            {
                _msg = Properties.Resources.MSG_DEL_FAIL;
                MessageBox.Show(_msg, GMod.GetApplicationProductName());

                return false;
            }

            if (GVar.Db.GetRowCount("cashbook", "ctype = " + _dealtype.ToString()) > 0)
            {
                _msg = Properties.Resources.MSG_DEL_FAIL;
                MessageBox.Show(_msg, GMod.GetApplicationProductName());

                return false;
            }

            return true;
        }
        #endregion
        
        private void dataview_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            // On the placeholder row only the name column opens an editor; other columns are
            // cancelled.
            if (((DataRowView)e.Row)["code"].ToString() == "-1"
                && e.Column.FieldName != "name")
            {
                e.Cancel = true;
                return;
            }
        }
    }
}

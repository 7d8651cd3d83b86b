/*
 * Edits the option settings for one key (m_iGodo5_Key): checkbox options, a grid that maps orderer
 * name, member number and member ID to a sale customer, and, for three database users only, a list
 * of member groups. Checkbox values go through OptionWindowHelper and are written only when Save
 * is pressed. Mapping rows are inserted, updated and deleted in godo5_cust as soon as each cell
 * edit or delete happens, and m_ChangeYn records that so Save counts them as a change. The
 * member-group list is read from and written to m_configDB as a semicolon-joined string, on Save
 * or on Close.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using System.Data.OleDb;
using System.Windows.Threading;
using MjLib;
using MjWpfForms;
using MjWpfControls;

namespace J3Main
{
    public partial class Godo5OrderOptionWindow : Window
    {
        #region 변수목록

        OptionWindowHelper m_helper;
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        /// <summary>
        /// Rows of godo5_cust for the current key, plus one trailing blank row whose code is -1
        /// that serves as the insert row; it is replaced on every refresh.
        /// </summary>
        DataTable m_dtTable;
        /// <summary>
        /// Set after any successful insert, update or delete, because those are already written and
        /// Save must still treat the window as changed.
        /// </summary>
        bool m_ChangeYn;
        /// <summary>
        /// True only while DataView_GotFocus opens an editor itself, so DataView_ShowingEditor
        /// cancels without showing its prompts.
        /// </summary>
        bool m_bShowEditorNo;
        public string m_sPartner_key = string.Empty;
        public string m_sApi_key = string.Empty;
        /// <summary>
        /// Read by RefreshSheet and every SQL statement, so it must already hold the right key when
        /// Window_Loaded runs.
        /// </summary>
        public int m_iGodo5_Key;
        private string m_sList = string.Empty;
        /// <summary>
        /// Assigned only for the three listed database users and otherwise left null; the
        /// member-group code that reads it runs only behind the same user check.
        /// </summary>
        CallaVel.DbObject.Options m_configDB = null;
        /// <summary>
        /// Set when the member-group checks differ from what is stored, or nothing is stored yet;
        /// cleared by Save_MemberGroup.
        /// </summary>
        private bool m_bMemberGroupChange;
        #endregion

        public Godo5OrderOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();

            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
            // Grid layout settings are kept under the form ID with "_Option" appended, so they are
            // separate from the form's own settings.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Option");
            m_ChangeYn = false;

            if (GVar.Db.DbUser == "tenant_one" || GVar.Db.DbUser == "tenant_two" || GVar.Db.DbUser == "tenant_three")
            {
                m_configDB = GVar.ConfigDB;
            }

            
        }

        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the shared load step fails, the window closes before any control or query is
            // set up.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }

            CustomersFindWindow.Params parms = null;

            // Each finder gets its own Params object, both limited to the login office and SALE
            // mode.
            parms = new CustomersFindWindow.Params("");
            parms.Ocode = GVar.LoginUser.OfficeCode;
            parms.BizMode = BizMode.SALE;
            fbCustomer_Sync.Parms = parms;


            parms = new CustomersFindWindow.Params("");
            parms.Ocode = GVar.LoginUser.OfficeCode;
            parms.BizMode = BizMode.SALE;
            fbCustomer.Parms = parms;

            // Grids are styled before InitControls, because LoadSettings binds data to them
            // through RefreshSheet.
            InitSpread();
            InitControls();
        }

        private void InitSpread()
        {
            dataGrid.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);

            if (GVar.Db.DbUser == "tenant_one" || GVar.Db.DbUser == "tenant_two" || GVar.Db.DbUser == "tenant_three")
            {
                dataGrid_MemberGroup.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);
                
            }
        }

        void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            // Grid layouts are saved on every close, whether or not the settings were saved.
            dataGrid.MjSaveLayout();

            if (GVar.Db.DbUser == "tenant_one" || GVar.Db.DbUser == "tenant_two" || GVar.Db.DbUser == "tenant_three")
            {
                dataGrid_MemberGroup.MjSaveLayout();
            }
        }

        void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier runs the Save button as if it had been clicked.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                Modules.ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {

            // Nothing is written when no checkbox differs from its loaded value and no mapping or
            // group change happened.
            if (!IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813, "");
                return;
            }

            if (!SaveSettings())
            {
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner);
            // Setting DialogResult closes a window opened with ShowDialog and returns true to the
            // caller.
            DialogResult = true;
        }

        bool InitControls()
        {
            this.Cursor = Cursors.Wait;
            LoadSettings();
            this.Cursor = Cursors.Arrow;

            return true;
        }

        void LoadSettings()
        {
            m_helper.LoadSettingCheckBox(chkDivisionDelivery, "chkDivisionDelivery", false);

            // chkMappingOut is made visible for four database users but is loaded and saved for
            // all users, with a default of true.
            if (GVar.Db.DbUser == "tenant_one" || GVar.Db.DbUser == "tenant_two" || GVar.Db.DbUser == "tenant_three" || GVar.Db.DbUser == "tenant_four")
            {
                chkMappingOut.Visibility = Visibility.Visible;
            }

            m_helper.LoadSettingCheckBox(chkMappingOut, "chkMappingOut", true);
            m_helper.LoadSettingCheckBox(chkWaitPayAllow, "chkWaitPayAllow", false);

            RefreshSheet();

            if (GVar.Db.DbUser == "tenant_one" || GVar.Db.DbUser == "tenant_two" || GVar.Db.DbUser == "tenant_three")
            {
                gbMemberGroup.Visibility = Visibility.Visible;
                // The member-group box and its grid are shown and loaded only for the three users
                // that have m_configDB.
                m_helper.LoadSettingCheckBox(chkMemberGroup, "고도몰_회원그룹별매출처리", false);
                RefreshSheet_MemberGroup();
            }

        }

        bool IsChanged()
        {
            // Each checkbox's Tag holds a bool compared with IsChecked; a checkbox whose Tag is
            // not a bool would make this cast throw.
            if ((bool)chkDivisionDelivery.Tag != chkDivisionDelivery.IsChecked) return true;

            if (GVar.Db.DbUser == "tenant_one" || GVar.Db.DbUser == "tenant_two" || GVar.Db.DbUser == "tenant_three")
            {
                if ((bool)chkMemberGroup.Tag != chkMemberGroup.IsChecked) return true;
                if (m_bMemberGroupChange == true) return true;
            }

            if ((bool)chkMappingOut.Tag != chkMappingOut.IsChecked) return true;
            if ((bool)chkWaitPayAllow.Tag != chkWaitPayAllow.IsChecked) return true;
            if (m_ChangeYn == true) return true;

            return false;
        }

        bool IsValid()
        {
            // There are no rules yet, so SaveSettings always gets past validation.
            return true;
        }

        bool SaveSettings()
        {
            if (IsValid() == false) return false;
            
            m_helper.SaveSettingCheckBox(chkDivisionDelivery, "chkDivisionDelivery");

            if (GVar.Db.DbUser == "tenant_one" || GVar.Db.DbUser == "tenant_two" || GVar.Db.DbUser == "tenant_three")
            {
                // The group list itself is saved only while the member-group option is checked;
                // the checkbox state is saved either way.
                m_helper.SaveSettingCheckBox(chkMemberGroup, "고도몰_회원그룹별매출처리");
                if (chkMemberGroup.IsChecked == true)
                {
                    Save_MemberGroup();
                }
            }


            m_helper.SaveSettingCheckBox(chkMappingOut, "chkMappingOut");
            m_helper.SaveSettingCheckBox(chkWaitPayAllow, "chkWaitPayAllow");
            return true;
        }

        // 결제수단
        private void btnPayMethod_Click(object sender, RoutedEventArgs e)
        {
            // The payment-method window is modal, uses the same form config and key, and shares
            // this window's owner.
            var w = new Godo5PayMethodWindow(m_cfgForm);
            w.Owner = this.Owner;
            w.m_iGodo5_Key = this.m_iGodo5_Key;
            w.ShowDialog();
            return;
        }

        /// <summary>
        /// Doubles backslashes and single quotes so the value can be placed inside a quoted SQL
        /// literal; for example a'b becomes a''b, and null becomes an empty string.
        /// </summary>
        static string EscapeSql(string _sValue)
        {
            if (_sValue == null) return string.Empty;
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Builds the mapping query for the current key, filtered by an orderer-name substring and
        /// a customer code when those are filled in, then rebinds the grid.
        /// </summary>
        void RefreshSheet()
        {
            string sSql = GetSqlSelect();

            string sWhere = string.Empty;
            sWhere += string.Format(" AND a.g5_kcode = {0}", m_iGodo5_Key);

            if(txtOrder.Text != "")
            {
                sWhere += string.Format(" AND a.ordername LIKE '%{0}%'", EscapeSql(txtOrder.Text));
            }

            if(fbCustomer.Code != "")
            {
                sWhere += string.Format(" AND a.ccode = '{0}'", EscapeSql(fbCustomer.Code));
            }

            if (sWhere != string.Empty)
            {
                // sWhere always begins with " AND" because the key filter is added first;
                // Substring(4) removes it, so " AND a.g5_kcode = 7" becomes " WHERE a.g5_kcode =
                // 7".
                sSql += " WHERE" + sWhere.Substring(4);
            }
            sSql += " ORDER BY a.ordername";

            if (m_dtTable != null)
            {
                // The previous table is disposed before the grid is given the new one.
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(sSql);
            // A primary key on code lets DeleteOrderMain find rows by code when it removes them.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");
            dataGrid.ItemsSource = m_dtTable;

            // The blank insert row is appended after loading and focused, so the user starts
            // typing a new mapping at the bottom.
            AddEmptyRow();

            DataView.MoveLastRow();
            dataGrid.CurrentColumn = dataGrid.GetFirstTabColumn(IsTabStopColumn);
        }

        /// <summary>
        /// The blank row stays in Added state with code -1; DataView_CellValueChanged inserts it
        /// once a customer is chosen, and delete skips it.
        /// </summary>
        void AddEmptyRow()
        {
            DataRow nRow = m_dtTable.NewRow();

            nRow["g5_kcode"] = m_iGodo5_Key;
            nRow["code"] = -1;
            m_dtTable.Rows.Add(nRow);
        }

        string GetSqlSelect()
        {
            string sMsg = string.Empty;
            string sSql = "";
            sSql = sSql + "SELECT ";
            sSql = sSql + "a.code, a.g5_kcode ";
            sSql = sSql + ", a.ccode, a.ordername, a.memno, a.memid";
            sSql = sSql + ", b.code1, b.comp_name";
            sSql += " FROM godo5_cust AS a";
            // An inner join lists only mappings whose ccode matches a customers row; others are
            // not shown.
            sSql += " INNER JOIN customers AS b ON a.ccode = b.code";
            
            return sSql;
        }
        private void txtOrder_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the orderer box re-runs the query with the typed name as a filter.
            if (e.Key == Key.Return)
            {
                this.Cursor = Cursors.Wait;
                RefreshSheet();
                this.Cursor = Cursors.Arrow;
                if (m_dtTable == null)
                {
                    txtOrder.Focus();
                    return;
                }
        
            }
        }

        /// <summary>
        /// The sheet reloads after any customer find, whether or not it succeeded, so the filter
        /// follows the box's current code.
        /// </summary>
        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            this.Cursor = Cursors.Wait;
            RefreshSheet();
            this.Cursor = Cursors.Arrow;
        }
        #region  ▶ dataGrid
        private void dataGrid_CustomColumnSort(object sender, DevExpress.Xpf.Grid.CustomColumnSortEventArgs e)
        {
            // The blank insert row is always the last table row, since it is appended after
            // loading or after each insert.
            int iEmptyRow = m_dtTable.Rows.Count - 1;

            e.Handled = true;

            // The blank row is always sorted to the bottom: in ascending order a result of 1
            // places row 1 after row 2, and in descending order -1 has the same effect.
            if (e.ListSourceRowIndex1 == iEmptyRow)
            {
                e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? 1 : -1;
            }
            else if (e.ListSourceRowIndex2 == iEmptyRow)
            {
                e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? -1 : 1;
            }
            else
            {
                // Any other pair is left to the grid's normal sort.
                e.Handled = false;
            }
        }

        /// <summary>
        /// Opens the customer finder with the typed text as the search, allowing new customers but
        /// only a single choice.
        /// </summary>
        private void GridColumnCname_Validate1(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            CustomersFindWindow.Params parms = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            parms.IsAllowAddNew = true;
            parms.IsAllowMultiSelect = false;
            parms.BizMode = BizMode.SALE;
            parms.Ocode = GVar.LoginUser.OfficeCode;

            DataRow nRow = DbObject.CustomersTable.ShowFindWindow(new DbObject.CustomersTable.DataFind(), parms, Window.GetWindow(this));
            if (nRow != null)
            {
                DataRow rowInfo = ((DataRowView)e.Row).Row;

                // ccode and code1 are put on the row before the editor value changes, because
                // DataView_CellValueChanged inserts a blank row only when code1 is filled.
                rowInfo["ccode"] = nRow["code"];
                rowInfo["code1"] = nRow["code1"];
                dataGrid.View.ActiveEditor.EditValue = nRow["comp_name"];
            }
            else
            {
                // If nothing was chosen the edit is dropped, and when Enter was pressed focus
                // stays on the same cell.
                dataGrid.View.HideEditor();
                if (dataGrid.IsEnterKeyPressed)
                {
                    dataGrid.StayCurrentCell(e);
                }
            }
        }

        private void DataView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            if (dataGrid.View.ActiveEditor == null) return;
            // Only Enter inside an active comp_name editor where both the focused cell value and
            // the typed text are empty gets to the step below.
            if (!new string[] { "comp_name" }.Contains(dataGrid.CurrentColumn.FieldName)) return;

            string sCode = string.Empty;
            string sValue = string.Empty;

            if (dataGrid.GetFocusedValue() != null) sCode = dataGrid.GetFocusedValue().ToString();
            if (dataGrid.View.ActiveEditor != null && dataGrid.View.ActiveEditor.EditValue != null) sValue = dataGrid.View.ActiveEditor.EditValue.ToString();

            if (sCode == string.Empty && sValue == string.Empty)
            {
                dataGrid.View.ActiveEditor.EditValue = 1;
                dataGrid.View.ActiveEditor.EditValue = string.Empty; // 1을 넣고 다시 지워줘야 변경사항으로 인식된다
            }
        }

        /// <summary>
        /// Writes a cell edit to the database at once: a new customer on the blank row inserts a
        /// mapping, and any other edit updates the existing mapping.
        /// </summary>
        private void DataView_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            object cellValue = e.Value;
            DataRow row = ((DataRowView)e.Row).Row;

            if (cellValue == DBNull.Value)
            {
                // A cleared cell is replaced with the column type's non-null default from
                // GetDbNotNullValue before it is compared and saved.
                cellValue = GVar.Db.GetDbNotNullValue(m_dtTable.Columns[e.Column.FieldName].DataType);
                row[e.Column.FieldName] = cellValue;
            }

            // An edit that leaves the value unchanged writes nothing.
            if (e.OldValue == cellValue || e.OldValue.Equals(cellValue)) return;

            int nRow = dataGrid.GetListIndexByRowHandle(e.RowHandle);

            if (row.RowState == DataRowState.Added)
            {
                // On the blank row only a comp_name change with code1 filled in inserts; edits to
                // orderer name, member number or member ID just stay on the row until then.
                if (e.Column.FieldName != "comp_name") return;
                if (row["code1"].ToString() == string.Empty) return;

                if (InsertNew(row))
                {
                    // After a successful insert a new blank row is added and focus moves to it.
                    AddEmptyRow();
                    DataView.MoveNextRow();
                    dataGrid.CurrentColumn = dataGrid.GetFirstTabColumn(IsTabStopColumn);
                    dataGrid.SelectItem(dataGrid.View.FocusedRowHandle);
                }
                else
                {
                    // After a failed insert the customer name goes back to its old value and code1
                    // is cleared, so the row cannot insert again until a customer is chosen again.
                    row[e.Column.FieldName] = e.OldValue;
                    row["code1"] = string.Empty;
                }
                return;
            }
            else if (row.RowState == DataRowState.Unchanged && row.HasVersion(DataRowVersion.Proposed))
            {
                // A pending proposed value is committed so RecSave reads the edited value from the
                // row.
                row.EndEdit();
            }

            if (RecSave(dataGrid.GetListIndexByRowHandle(e.RowHandle)))
            {
                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this);

                DataView.MoveNextRow();
                dataGrid.CurrentColumn = dataGrid.GetFirstTabColumn(IsTabStopColumn);
                dataGrid.SelectItem(dataGrid.View.FocusedRowHandle);
            }
            else
            {
                // When the update fails or finds a duplicate, the row goes back to its last
                // accepted values.
                row.RejectChanges();
                FloatMsg.Show("매핑정보 수정이 실패하였습니다.", this);
            }


        }

        /// <summary>
        /// Updates the mapping at the table index given, matching both its code and the current
        /// key.
        /// </summary>
        bool RecSave(int _iRow)
        {
            string sSql = string.Empty;

            DataRow nRow = m_dtTable.Rows[_iRow];

            // 중복체크
            if (CheckRowYn(nRow, false) == true)
            {
                MessageBox.Show("이미 해당 주문자로 매핑이 연결되어 있습니다.", "확인");
                return false;
            }

            sSql = "UPDATE godo5_cust SET";

            sSql = sSql + " ccode = " + nRow["ccode"]?.ToString();
            sSql = sSql + " , ordername = '" + EscapeSql(nRow["ordername"].ToString()) + "'";
            sSql = sSql + " , memno = '" + EscapeSql(nRow["memno"].ToString()) + "'";
            sSql = sSql + " , memid = '" + EscapeSql(nRow["memid"].ToString()) + "'";
            

            sSql += " WHERE ";
            sSql = sSql + " code = " + nRow["code"]?.ToString();
            sSql = sSql + " AND g5_kcode = " + m_iGodo5_Key.ToString();

            int iRowAffected = GVar.Db.ExecuteNonQuerySilent(sSql);
            // Only a negative result counts as failure here, so an update that matched no row
            // still returns true and sets m_ChangeYn.
            if (iRowAffected < 0)
            {
            
                return false;
            }
            m_ChangeYn = true;
            return true;
        }

        bool InsertNew(DataRow _nRow)
        {
            string sSql = string.Empty;

            // 중복체크
            if (CheckRowYn(_nRow, true) == true)
            {
                MessageBox.Show("이미 해당 주문자로 매핑이 연결되어 있습니다.", "확인");
                return false;
            }

            sSql = "INSERT INTO `godo5_cust` (`ccode`, `g5_kcode`, `ordername`, `memno`, `memid`) VALUES";
            sSql += " (";
            sSql += _nRow["ccode"].ToString();
            sSql = sSql + " ," + _nRow["g5_kcode"].ToString();
            sSql = sSql + " , '" + EscapeSql(_nRow["ordername"].ToString()) + "'";
            sSql = sSql + " , '" + EscapeSql(_nRow["memno"].ToString()) + "'";
            sSql = sSql + " , '" + EscapeSql(_nRow["memid"].ToString()) + "'";
            sSql += " )";

            int iRowAffected = GVar.Db.ExecuteNonQuery(sSql);
            if (iRowAffected <= 0)
            {
                return false;
            }

            // The new code replaces -1, and AcceptChanges moves the row out of Added state so
            // later edits on it go through RecSave.
            _nRow["code"] = GVar.Db.GetLastInsertID();
            _nRow.AcceptChanges();
            m_ChangeYn = true;
            return true;
        }

        /// <summary>
        /// Counts godo5_cust rows for the row's key with the same orderer name, member number and
        /// member ID; when _bInsert is false the row's own code is left out. Returns true if any
        /// row is found.
        /// </summary>
        bool CheckRowYn(DataRow _nRow, bool _bInsert = true)
        {
            string sSql = string.Empty;

            sSql = "SELECT COUNT(*) AS cnt FROM godo5_cust AS a";
            sSql += " WHERE";

            sSql = sSql + " a.g5_kcode = " + _nRow["g5_kcode"].ToString();
            sSql = sSql + " AND a.ordername = '" + EscapeSql(_nRow["ordername"].ToString()) + "'";
            sSql = sSql + " AND a.memno = '" + EscapeSql(_nRow["memno"].ToString()) + "'";
            sSql = sSql + " AND a.memid = '" + EscapeSql(_nRow["memid"].ToString()) + "'";
            

            if (_bInsert == false)
            {
                sSql = sSql + " AND a.code <> " + _nRow["code"].ToString();
            }

            // The scalar result is parsed as an int, so a non-numeric result would throw.
            int iCnt = int.Parse(GVar.Db.ExecuteScalar(sSql));

            if (iCnt > 0)
            {
                return true;
            }
  

            return false;
        }
      

        #endregion ◀ dataGrid
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 매핑자료를 선택하여 주십시오!", Properties.Resources.Str01055);
                return;
            }

            this.Cursor = Cursors.Wait;
            // The wait cursor is shown while the database and grid deletes run.
            DeleteOrderMain();
            this.Cursor = Cursors.Arrow;

            dataGrid.View.Focus();
        }


        bool DeleteOrderMain()
        {
            bool bResult = true;
            string sCodes = string.Empty;
            string sDelCode = string.Empty;

            // The delete stops here when the user answers No.
            if (MsgBox.ShowYesNo("정말 매핑된 자료를 삭제하시겠습니까?", "매핑 삭제", false) == MessageBoxResult.No)
            {
                return false;
            }

            double countMax = double.Parse(dataGrid.SelectedItems.Count.ToString());
            ProgressDialog progressDialog = new ProgressDialog();
            progressDialog.Show(Owner, "매핑삭제중...", countMax);

            foreach (DataRowView viewRow in dataGrid.SelectedItems)
            {
                sDelCode = viewRow.Row["code"].ToString();
                progressDialog.Increase();

                // The blank insert row (code -1) is skipped and is never deleted.
                if (sDelCode != "-1")
                {
                    // At the first failed delete the loop stops; rows already deleted are still
                    // removed from the grid below.
                    if (Del(sDelCode) == false)
                    {
                        this.Cursor = Cursors.Arrow;
                        progressDialog.Close();
                        bResult = false;
                        break;
                    }
                    // Codes are collected while the loop reads the grid's selection and removed
                    // from the table only afterwards; codes 12 and 15 give ",12,15", which becomes
                    // "12,15" and then splits into 12 and 15.
                    sCodes += string.Format(",{0}", sDelCode);
                }
            }

            progressDialog.Close();

            if (sCodes != string.Empty)
            {
                string[] sCode = sCodes.Substring(1).Split(',');
                progressDialog = new ProgressDialog();
                progressDialog.Show(Owner, "거래처매핑 그리드에 적용중..", double.Parse(sCode.Length.ToString()));

                for (int i = 0; i < sCode.Length; i++)
                {
                    progressDialog.Increase();
                    // Rows are removed from m_dtTable by code, using the primary key set in
                    // RefreshSheet.
                    GVar.Db.DataRowDelete(m_dtTable, sCode[i]);
                }

                progressDialog.Close();
            }

            if (bResult == true)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
            }

            return bResult;
        }

        bool Del(string _scode)
        {
            string sSql = string.Empty;
            sSql = "DELETE FROM";
            sSql += " godo5_cust";
            sSql += " WHERE";
            sSql = sSql + " code = " + _scode;
            sSql = sSql + " AND g5_kcode = " + m_iGodo5_Key.ToString();

            int iRowAffected = GVar.Db.ExecuteNonQuerySilent(sSql);
            // A negative result is failure; a delete that matched no row still counts as success.
            if (iRowAffected < 0)
            {
                return false;
            }

            m_ChangeYn = true;
            return true;
        }

        #region [필드 포커스]
        private void DataView_GotFocus(object sender, RoutedEventArgs e)
        {
            // When the grid gets focus with data and no open editor, the current cell's editor
            // opens at once, with m_bShowEditorNo set so no prompt is shown.
            if (m_dtTable != null && m_dtTable.Rows.Count >= 1 && dataGrid.View.ActiveEditor == null)
            {
                m_bShowEditorNo = true;
                dataGrid.View.ShowEditor();
                m_bShowEditorNo = false;
            }
        }

        private void DataView_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {

        }
        #endregion
        
        private void fbCustomer_Sync_AfterFind(object sender, bool succ)
        {
        }

        private void DataView_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
        {
            DataRowView drv = (DataRowView)e.Row;

            if (e.Column == col_comp_name)
            {
                // The customer name cannot be edited until orderer name, member number and member
                // ID are all filled in, checked in that order, so a duplicate check and insert
                // always have all three key values.
                if (drv["ordername"].ToString().Trim() == "")
                {
                    e.Cancel = true;
                    if (!m_bShowEditorNo)
                    {
                        FloatMsg.Show("주문자명을 먼저 입력하세요", false);
                    }
                }
                else if (drv["memno"].ToString().Trim() == "")
                {
                    e.Cancel = true;
                    if (!m_bShowEditorNo)
                    {
                        FloatMsg.Show("회원번호을 먼저 입력하세요", false);
                    }
                }
                else if (drv["memid"].ToString().Trim() == "")
                {
                    e.Cancel = true;
                    if (!m_bShowEditorNo)
                    {
                        FloatMsg.Show("회원아이디을 먼저 입력하세요", false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false for an unknown field or a column whose AllowEditing is False; columns set
        /// to True or Default count as tab stops.
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            bool bReadOnly = true;
            if (dataGrid.Columns[_fieldName] == null) return false;
            if ((DevExpress.Utils.DefaultBoolean)(dataGrid.Columns[_fieldName].GetValue(DevExpress.Xpf.Grid.ColumnBase.AllowEditingProperty)) == DevExpress.Utils.DefaultBoolean.False)
            {
                bReadOnly = false;
            }
            return bReadOnly;
        }


        private void dataGrid_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            // Runs only after initialization and only while Enter drives the move, so mouse and
            // Tab moves are left as they are.
            if (IsInitialized == false) return;
            if (Keyboard.IsKeyDown(Key.Return) == false && dataGrid.IsEnterKeyPressed == false) return;


            if (IsTabStopColumn(e.NewColumn.FieldName) == false)
            {
                // A non-editable column is passed over by moving on to the next cell; this handler
                // then runs again for that column.
                DataView.MoveNextCell();
            }
        }

        private void dataGrid_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            dataGrid.RowChangedSelection(e);
        }


        private void RefreshSheet_MemberGroup()
        {
            dataGrid_MemberGroup.ItemsSource = null;

            DataTable dtMemberGrp = null;

            // Member groups are looked up with the partner and API keys; if none are returned, the
            // grid is left empty.
            dtMemberGrp = BaseClasses.ModGodo5.GodoCodeSearch(m_sPartner_key, m_sApi_key, "memberGroup", true);

            if(dtMemberGrp is DataTable && dtMemberGrp.Rows.Count > 0)
            {
                // useyn starts false on every group and is set true for each group whose codename
                // appears in the stored list.
                DataColumn dcol1 = new DataColumn("useyn", typeof(bool));
                dcol1.DefaultValue = false;
                dtMemberGrp.Columns.Add(dcol1);

                m_sList = m_configDB.GetValue("고도몰_회원그룹매출처리대상", string.Empty);

                // When nothing is stored yet, the group list counts as changed, so Save or Close
                // writes it.
                if(m_sList == string.Empty)
                    m_bMemberGroupChange = true;

                // Splitting "A;B;" gives A, B and an empty entry; the empty entry matches no
                // codename, so the trailing separator does no harm.
                string[] array = m_sList.Split(';');
                if (array.Length > 0)
                {
                    foreach (DataRow row in dtMemberGrp.Rows)
                    {
                        for (int i = 0; i < array.Length; i++)
                        {
                            if (array[i] == row["codename"].ToString())
                            {
                                row["useyn"] = true;
                                // Changes are accepted right after each mark, so the loaded checks
                                // are not left as pending edits.
                                dtMemberGrp.AcceptChanges();
                            }

                        }
                    }

                }

                dataGrid_MemberGroup.ItemsSource = dtMemberGrp;
            }
        }

        private void Save_MemberGroup()
        {
            string sVal = string.Empty;

            

            // Only checked visible rows are written, each codename followed by a semicolon;
            // checking A and C stores "A;C;".
            for (int i = 0; i < dataGrid_MemberGroup.VisibleRowCount; i++)
            {
                if (Convert.ToBoolean(dataGrid_MemberGroup.GetCellValue(i, dataGrid_MemberGroup.Columns["useyn"])))
                {
                    sVal += dataGrid_MemberGroup.GetCellValue(i, dataGrid_MemberGroup.Columns["codename"]).ToString() + ";";
                }
            }

            m_configDB.SetValue("고도몰_회원그룹매출처리대상", sVal);
            m_bMemberGroupChange = false;
        }

        private void DataView_MemberGroup_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // Only edits to the useyn column mark the group list as changed.
            if (e.Column != col2_useyn) return;

            m_bMemberGroupChange = true; 
            
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // A changed group list is saved on Close even when Save was not pressed, but checkbox
            // options are not.
            if(m_bMemberGroupChange == true)
            {
                Save_MemberGroup();
            }

            this.Close();
        }

        /// <summary>
        /// The member-group grid can be edited only while the option is checked.
        /// </summary>
        private void chkMemberGroup_Checked(object sender, RoutedEventArgs e)
        {
            if(chkMemberGroup.IsChecked==true)
            {
                dpMemberGroup.IsEnabled = true;
            }
        }

        private void chkMemberGroup_Unchecked(object sender, RoutedEventArgs e)
        {
            if (chkMemberGroup.IsChecked == false)
            {
                dpMemberGroup.IsEnabled = false;
            }
        }
    }
}

/*
 * Edits the open-market order options: a few checkbox settings and a bank account, stored through
 * the form's config manager, plus the om_cust_sync table that maps an orderer name, member number
 * and member id on one site (m_iSite_Key) to a customer code. Window_Loaded sets up the customer
 * finders and grid style, then LoadSettings fills the controls and ends with RefreshSheet, which
 * reloads the grid and appends a blank entry row with code -1. Grid edits are written to the
 * database as they happen: InsertNew handles the blank row, RecSave handles existing rows, and Del
 * handles deletes. Every successful write sets m_ChangeYn. Settings are written only by Save, and
 * IsChanged decides whether closing must warn.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using MjLib;
using J3Main.DbObject;
using J3Main.Modules;
using MjWpfForms;
using DevExpress.Xpf.Grid;
using MjWpfControls;
using System.ComponentModel;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Xpf.Editors;
using System.Data;

namespace J3Main
{
    /// <summary>
    /// OMOrderOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OMOrderOptionWindow : Window
    {
        /// <summary>
        /// Reads and writes checkbox settings against the same config manager passed to the
        /// constructor.
        /// </summary>
        OptionWindowHelper m_helper;

        /// <summary>
        /// Form-level config; it holds the account code and name keys and is handed to the common
        /// load and close routines.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout config, keyed by the form id plus "_Option" so it is kept apart from the
        /// main form's grid layout.
        /// </summary>
        IConfigManager m_cfgGrid;
        /// <summary>
        /// Rows bound to the grid; RefreshSheet disposes and replaces this table each time, and its
        /// last row is the blank entry row from AddEmptyRow.
        /// </summary>
        DataTable m_dtTable;

        /// <summary>
        /// Set to true after any successful insert, update or delete of a mapping; only the
        /// constructor clears it, so after any grid write IsChanged reports a change for the rest
        /// of the window's life.
        /// </summary>
        bool m_ChangeYn = false;

        /// <summary>
        /// Site key used by every select, insert, update and delete here; it must be set before the
        /// window loads, because the first RefreshSheet filters by it.
        /// </summary>
        public int m_iSite_Key;

        /// <summary>
        /// Account code as loaded from settings; IsChanged compares the finder's code with it, and
        /// it stays empty when nothing was stored or the bankbook lookup found no row.
        /// </summary>
        public string m_sBankCode = string.Empty;
        public string m_sBankName = string.Empty;

        public OMOrderOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();

            m_helper = new OptionWindowHelper(_cfgForm);

            m_cfgForm = _cfgForm;
            // The grid layout config id is derived from the form config's id, so both must refer
            // to the same form.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Option");
            m_ChangeYn = false;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load routine fails, the window closes at once and no settings or grid
            // rows are loaded.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            // Each finder gets its own Params object with the same office code and sale mode.
            var parms = new CustomersFindWindow.Params("");
            parms.Ocode = GVar.LoginUser.OfficeCode;
            parms.BizMode = BizMode.SALE;
            fbCustomer_Sync.Parms = parms;

            var parms1 = new CustomersFindWindow.Params("");
            parms1.Ocode = GVar.LoginUser.OfficeCode;
            parms1.BizMode = BizMode.SALE;
            fbCustomer.Parms = parms1;

            // The grid style is applied before InitControls fills the grid through LoadSettings.
            InitSpread(); 
            InitControls();
        }

        void InitSpread()
        {
            dataGrid.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only a close that did not come from a successful save checks for unsaved changes;
            // btnSave sets DialogResult to true, so its close skips the prompt.
            if (DialogResult != true)
            {
                if (IsChanged())
                {
                    if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }

            // Common close state and the grid layout are saved on every close that is not
            // cancelled.
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier triggers Save; with Ctrl, Shift or Alt held, the key passes
            // through.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                btnSave.PerformClick();
                e.Handled = true;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Because m_ChangeYn counts as a change, a grid edit alone lets Save proceed and close
            // the dialog with DialogResult true, even if no setting was touched.
            if (!IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            }

            if (!SaveSettings())
            {
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner);
            // Setting DialogResult closes the dialog, and Window_Closing then skips the
            // unsaved-changes prompt.
            this.DialogResult = true;
        }



        #region Spread 및 컨트롤 초기화, 이벤트

        private bool InitControls()
        {
            // 이쪽에 오래걸리는 코드 삽입X

            this.Cursor = Cursors.Wait;

            LoadSettings();

            this.Cursor = Cursors.Arrow;


            return true;
        }

        #endregion


        #region 환경설정 적용, 로드, 검사, 저장

        void LoadSettings()
        {
            // Each checkbox loads from its own config key; SaveSettings writes back to the same
            // three keys.
            m_helper.LoadSettingCheckBox(chkDivisionDelivery, "chkDivisionDelivery");
            m_helper.LoadSettingCheckBox(chkReceiveSkip, "오픈마켓_입금처리생략");
            m_helper.LoadSettingCheckBox(chkBankCode, "오픈마켓_무통장입금계좌");

            // Only a positive stored code triggers a lookup; otherwise the finder stays blank and
            // m_sBankCode stays empty.
            int iBankCode = GMod.ConvertToInt(m_cfgForm.GetValue("오픈마켓_입금계좌코드", ""));
            if (iBankCode > 0)
            {
                // The name shown comes from the bankbook row, not from the stored name. If the row
                // is gone, both fields stay empty and the finder is not filled.
                DataRow row = GVar.Db.GetDataRow($"SELECT nidx, name FROM bankbook WHERE nidx = {iBankCode}");
                if (row != null)
                {
                    m_sBankCode = row["nidx"].ToString();
                    m_sBankName = row["name"].ToString();
                    fbBankbook.SetTextCode(m_sBankCode, m_sBankName);
                }
                
            }

            // Enable rules: a ticked receipt-skip box disables both account controls. Otherwise
            // the account checkbox is enabled, and the finder is enabled only while that checkbox
            // is ticked. chkReceiveSkip_Click and chkBankCode_Click repeat these rules, so any
            // change must be made in all three places.
            if (chkReceiveSkip.IsChecked == true)
            {
                chkBankCode.IsEnabled = false;
                fbBankbook.IsEnabled = false;
            }
            else
            {
                chkBankCode.IsEnabled = true;
                if (chkBankCode.IsChecked == true)
                {
                    fbBankbook.IsEnabled = true;
                } 
                else
                {
                    fbBankbook.IsEnabled = false;
                }
                
            }

            // The grid is first filled here, at the end of the settings load.
            RefreshSheet();
        }

        bool IsChanged()
        {
            // Each Tag is cast straight to bool and compared with the bool? IsChecked, so an
            // indeterminate (null) checkbox always counts as changed.
            if ((bool)chkDivisionDelivery.Tag != chkDivisionDelivery.IsChecked)
                return true;
            if ((bool)chkReceiveSkip.Tag != chkReceiveSkip.IsChecked)
                return true;

            if ((bool)chkBankCode.Tag != chkBankCode.IsChecked)
                return true;

            if (fbBankbook.Code != m_sBankCode.ToString())
                return true;

            // Mapping writes already sent to the database count as a change, although SaveSettings
            // itself does not write grid rows.
            if (m_ChangeYn)
                return true;

            return false;
        }

        bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Writes the three checkboxes and the account code and name to the form config;
        /// om_cust_sync rows are not touched here, since they were saved as they were edited.
        /// </summary>
        bool SaveSettings()
        {
            if (!IsValid())
                return false;

            m_helper.SaveSettingCheckBox(chkDivisionDelivery, "chkDivisionDelivery");
            m_helper.SaveSettingCheckBox(chkReceiveSkip, "오픈마켓_입금처리생략");
            m_helper.SaveSettingCheckBox(chkBankCode, "오픈마켓_무통장입금계좌");
            // Code and name are taken from the finder as they are, so an empty finder stores empty
            // values even when the account checkbox is ticked.
            m_cfgForm.SetValue("오픈마켓_입금계좌코드", fbBankbook.Code);
            m_cfgForm.SetValue("오픈마켓_입금계좌명", fbBankbook.Name);

            return true;
        }

        #endregion


        #region 매핑 목록 초기화, 데이터 세팅

        /// <summary>
        /// Builds the query from GetSqlSelect plus filters: the site key always, an order-name
        /// substring when txtOrder has text, and an exact customer code when fbCustomer holds one.
        /// </summary>
        void RefreshSheet()
        {
            string sSelectSql = GetSqlSelect();
            string sConditionSql = string.Empty;


            // Every condition starts with " AND", and Substring(4) strips the first one, e.g. "
            // AND a.om_key = 3 AND a.ccode = 12" becomes " a.om_key = 3 AND a.ccode = 12".
            sConditionSql += string.Format(" AND a.om_key = {0}", m_iSite_Key);

            if (txtOrder.Text != "")
            {
                sConditionSql += string.Format(" AND a.ordername LIKE '%{0}%'", EscapeSql(txtOrder.Text));
            }

            if (fbCustomer.Code != "")
            {
                sConditionSql += string.Format(" AND a.ccode = {0}", GMod.ConvertToInt(fbCustomer.Code));
            }

            if (sConditionSql != string.Empty)
                sSelectSql += " WHERE" + sConditionSql.Substring(4);

            sSelectSql += " ORDER BY a.ordername";

            if (m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = GVar.Db.GetDataTable(sSelectSql);
            // code is the primary key; the blank row's -1 stays unique as long as only one blank
            // row exists at a time.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });

            dataGrid.ItemsSource = m_dtTable;

            // The blank row is appended after loading, so it is the last list row, which
            // dataGrid_CustomColumnSort keeps at the bottom.
            AddEmptyRow();

            // Focus moves to the blank row, so typing starts a new mapping.
            DataView.MoveLastRow();

            dataGrid.CurrentColumn = dataGrid.GetFirstTabColumn(IsTabStopColumn);
        }

        /// <summary>
        /// The new row stays in the Added state with code -1 and this site's key.
        /// DataView_CellValueChanged treats Added rows as inserts, and DeleteOrderMain skips rows
        /// whose code is -1.
        /// </summary>
        void AddEmptyRow()
        {
            DataRow row = m_dtTable.NewRow();

            row["om_key"] = m_iSite_Key;
            row["code"] = -1;
            m_dtTable.Rows.Add(row);
        }

        /// <summary>
        /// The inner join hides mapping rows whose ccode has no customers row; code1 and comp_name
        /// come from customers, not from om_cust_sync.
        /// </summary>
        string GetSqlSelect()
        {
            string sSql = string.Empty;

            sSql += "SELECT a.code, a.om_key " +
                    ", a.ccode, a.ordername" +
                    ", a.memno" +
                    ", a.memid" +
                    ", b.code1" +
                    ", b.comp_name";

            sSql += " FROM om_cust_sync AS a";

            sSql += " INNER JOIN customers AS b ON a.ccode = b.code";


            return sSql;
        }

        /// <summary>
        /// Doubles backslashes and single quotes so the text can sit inside a single-quoted
        /// literal, e.g. it's becomes it''s and a\b becomes a\\b.
        /// </summary>
        string EscapeSql(string _sValue)
        {
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        #endregion


        #region 조회

        private void txtOrder_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the order-name box reruns the query with all current filters.
            if (e.Key == Key.Return)
            {
                this.Cursor = Cursors.Wait;
                RefreshSheet();
                this.Cursor = Cursors.Arrow;

                if (m_dtTable == null)
                {
                    this.txtOrder.Focus();
                    return;
                }
            }
        }

        /// <summary>
        /// The grid reloads after every find in the customer filter, whether or not the find
        /// succeeded.
        /// </summary>
        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            this.Cursor = Cursors.Wait;
            RefreshSheet();
            this.Cursor = Cursors.Arrow;
        }
      
        /// <summary>
        /// Pins the last list row, the blank entry row, to the bottom. When it is the first of a
        /// pair it compares as greater in ascending order and smaller in descending order, and the
        /// reverse when it is the second, so it lands last either way; e.g. with 5 rows, index 4
        /// stays below indices 0 to 3. Other pairs fall back to the default sort via Handled =
        /// false.
        /// </summary>
        private void dataGrid_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            int rowCnt = m_dtTable.Rows.Count - 1;
            e.Handled = true;

            if (e.ListSourceRowIndex1 == rowCnt)
            {
                e.Result = (e.SortOrder == ColumnSortOrder.Ascending) ? 1 : -1;
            }
            else if (e.ListSourceRowIndex2 == rowCnt)
            {
                e.Result = (e.SortOrder == ColumnSortOrder.Ascending) ? -1 : 1;
            }
            else
            {
                e.Handled = false;
            }
        }
        #endregion


        #region Grid

        /// <summary>
        /// True only while DataView_GotFocus opens an editor by itself, so DataView_ShowingEditor
        /// cancels silently instead of showing its hints.
        /// </summary>
        bool m_bShowEditorNo = false;

        /// <summary>
        /// Opens the customer finder seeded with the typed text, allowing new customers and a
        /// single pick. A pick writes ccode and code1 into the row and puts comp_name into the
        /// editor, so the later value change sees code1 already set. A cancel closes the editor,
        /// and when Enter caused the validation, the cell keeps focus.
        /// </summary>
        private void GridColumnCname_Validate1(object sender, GridCellValidationEventArgs e)
        {
            var parms = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            parms.IsAllowAddNew = true;
            parms.IsAllowMultiSelect = false;
            parms.BizMode = BizMode.SALE;
            parms.Ocode = GVar.LoginUser.OfficeCode;

            var row = TableBase.ShowFindWindow(new CustomersTable.DataFind(), parms, Window.GetWindow(this));

            if (row != null)
            {
                DataRow lRow = ((System.Data.DataRowView)e.Row).Row;

                lRow["ccode"] = row["code"];
                lRow["code1"] = row["code1"];
                dataGrid.View.ActiveEditor.EditValue = row["comp_name"];
            }
            else
            {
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
            if (!(new string[] { "comp_name" }.Contains(dataGrid.CurrentColumn.FieldName))) return;

            string sOldValue = string.Empty;
            string sValue = string.Empty;

            if (dataGrid.GetFocusedValue() != null)
            {
                sOldValue = dataGrid.GetFocusedValue().ToString();
            }

            if (dataGrid.View.ActiveEditor != null && dataGrid.View.ActiveEditor.EditValue != null)
            {
                sValue = dataGrid.View.ActiveEditor.EditValue.ToString();
            }

            // When the cell was empty and still is, the editor would see no edit; setting and
            // clearing a value makes Enter still go through validation.
            if (sOldValue == string.Empty && sValue == string.Empty)
            {
                dataGrid.View.ActiveEditor.EditValue = 1;   // 의미없는 값을 지정한다.
                dataGrid.View.ActiveEditor.EditValue = string.Empty;   // 에러창으로 넘어가게 하기 위해서 강제로 포커스 이동
            }
        }

        private void DataView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            object Value = e.Value;
            DataRow nowRow = ((System.Data.DataRowView)e.Row).Row;

            // DBNull is replaced by GetDbNotNullValue for the column's type and written back to
            // the row, so the equality check and the SQL below get a typed value.
            if (Value == System.DBNull.Value)
            {
                Value = GVar.Db.GetDbNotNullValue(m_dtTable.Columns[e.Column.FieldName].DataType);
                nowRow[e.Column.FieldName] = Value;
            }

            // Old and new values that are the same object or equal mean nothing is saved.
            if (e.OldValue == Value || e.OldValue.Equals(Value)) return;

            dataGrid.GetListIndexByRowHandle(e.RowHandle);

            // insert
            if (nowRow.RowState == DataRowState.Added)
            {

                // For the blank row, only a comp_name commit inserts, and only once code1 was set
                // by a customer pick; edits to ordername, memno or memid just fill the row.
                if (e.Column.FieldName != "comp_name") return;

                if (nowRow["code1"].ToString() == string.Empty) return;

                // On success the row has its database code and Unchanged state, a fresh blank row
                // is added, and focus moves to it. On failure comp_name is restored and code1
                // cleared, so a new customer pick is needed.
                if (InsertNew(nowRow))
                {
                    AddEmptyRow();
                    DataView.MoveNextRow();
                    dataGrid.CurrentColumn = dataGrid.GetFirstTabColumn(IsTabStopColumn);
                    dataGrid.SelectItem(dataGrid.View.FocusedRowHandle);
                }
                else
                {
                    nowRow[e.Column.FieldName] = e.OldValue;
                    nowRow["code1"] = string.Empty;
                }

                return;
            }

            //update
            if (nowRow.RowState == DataRowState.Unchanged && nowRow.HasVersion(DataRowVersion.Proposed))
            {
                nowRow.EndEdit();
            }
            
            // On failure RejectChanges returns the row to its original values, so the grid matches
            // the database again.
            if (RecSave(dataGrid.GetListIndexByRowHandle(e.RowHandle)))
            {
                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this);
                
                DataView.MoveNextRow();
                dataGrid.CurrentColumn = dataGrid.GetFirstTabColumn(IsTabStopColumn);
                dataGrid.SelectItem(dataGrid.View.FocusedRowHandle);
            }
            else
            {
                nowRow.RejectChanges();
                FloatMsg.Show("매핑정보 수정이 실패하였습니다.", this);
            }

        }

        /// <summary>
        /// Checks for a duplicate while excluding the row itself, then updates the row by code and
        /// site key. Only a negative result fails, so an update that matches no row still counts as
        /// success.
        /// </summary>
        private bool RecSave(int _iRow)
        {
            string sql = string.Empty;

            DataRow nRow = m_dtTable.Rows[_iRow];

            if (CheckRowYn(nRow, false))
            {
                MessageBox.Show("이미 해당 주문자로 매핑이 연결되어 있습니다.","확인");
                return false;
            }
            else
            {
                sql = "UPDATE om_cust_sync SET";
                sql += " ccode = " + nRow["ccode"];
                sql += " , ordername = '" + EscapeSql(nRow["ordername"].ToString()) + "'";
                sql += " , memno = '" + EscapeSql(nRow["memno"].ToString()) + "'";
                sql += " , memid = '" + EscapeSql(nRow["memid"].ToString()) + "'";

                sql += " WHERE ";
                sql += " code = " + nRow["code"];
                sql += " AND om_key = " + m_iSite_Key;
            }

            int iResult = GVar.Db.ExecuteNonQuerySilent(sql);
            if (iResult < 0)
                return false;

            m_ChangeYn = true;

            return true;
        }

        /// <summary>
        /// Checks for a duplicate, then inserts. Unlike RecSave, zero affected rows also fails. On
        /// success the new id is stored in code and AcceptChanges makes the row Unchanged, so later
        /// edits take the update path.
        /// </summary>
        private bool InsertNew(DataRow _nRow)
        {
            string sql = string.Empty;

            if (CheckRowYn(_nRow))
            {
                MessageBox.Show("이미 해당 주문자로 매핑이 연결되어 있습니다.", "확인");
                return false;
            }
            else
            {
                // data_created is set by NOW() on the server, and data_creator is the logged-in
                // user's code.
                sql = "INSERT INTO `om_cust_sync` (`ccode`, `om_key`, `ordername`, `memno`, `memid`, data_created, data_creator) VALUES";

                sql += " (";
                sql += _nRow["ccode"].ToString();
                sql += " ," + _nRow["om_key"].ToString();
                sql += " , '" + EscapeSql(_nRow["ordername"].ToString()) + "'";
                sql += " , '" + EscapeSql(_nRow["memno"].ToString()) + "'";
                sql += " , '" + EscapeSql(_nRow["memid"].ToString()) + "'";
                sql += string.Format(", NOW(), {0}", GVar.LoginUser.UserCode);
                sql += " )";
            }

            int iResult = GVar.Db.ExecuteNonQuery(sql);
            if (iResult <= 0) return false;


            _nRow["code"] = GVar.Db.GetLastInsertID();
            _nRow.AcceptChanges();

            m_ChangeYn = true;

            return true;
        }

        /// <summary>
        /// Counts rows with the same site, order name, member number and member id; ccode is not
        /// part of the match. For updates (_bInsert false) the row's own code is excluded, e.g.
        /// editing code 7 to match the values of code 9 gives a count of 1, which is a duplicate.
        /// </summary>
        private bool CheckRowYn(DataRow _nRow, bool _bInsert = true)
        {
            string sql = string.Empty;

            sql = "SELECT COUNT(*) AS cnt FROM om_cust_sync AS a";
            sql += " WHERE";
            sql += " a.om_key = " + _nRow["om_key"].ToString();
            sql += " AND a.ordername = '" + EscapeSql(_nRow["ordername"].ToString()) + "'";
            sql += " AND a.memno = '" + EscapeSql(_nRow["memno"].ToString()) + "'";
            sql += " AND a.memid = '" + EscapeSql(_nRow["memid"].ToString()) + "'";

            if (!_bInsert)
                sql += " AND a.code <> " + _nRow["code"];

            if (int.Parse(GVar.Db.ExecuteScalar(sql, true)) > 0)
                return true;

            return false;
        }
        #endregion


        #region 우측 버튼

        /// <summary>
        /// A selection is required; the confirmation and the deletes happen in DeleteOrderMain.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // 1. 선택된 행 체크
            if (dataGrid.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 매핑자료를 선택하여 주십시오!", Properties.Resources.Str01055);
                return;
            }

            this.Cursor = Cursors.Wait;
            DeleteOrderMain();
            this.Cursor = Cursors.Arrow;

            dataGrid.View.Focus();
        }

        /// <summary>
        /// After confirmation, deletes each selected mapping in the database, skipping the blank
        /// row (code -1). It stops at the first failure, but rows already deleted are still removed
        /// from the grid, and only a full success shows the success message.
        /// </summary>
        private bool DeleteOrderMain()
        {
            bool result = true;

            string delRowIdxs = string.Empty;
            string sCode = string.Empty;

            // 3. 삭제하시겠습니까?
            if (MsgBox.ShowYesNo("정말 매핑된 자료를 삭제하시겠습니까?", "매핑 삭제") == MessageBoxResult.No)
                return false;

            // 4. 각 매핑 삭제                
            double dMax = double.Parse(dataGrid.SelectedItems.Count.ToString());
            ProgressDialog prog = new ProgressDialog();
            prog.Show(this.Owner, "매핑삭제중...", dMax);

            foreach (var selectedRow in dataGrid.SelectedItems)
            {
                sCode = ((System.Data.DataRowView)selectedRow).Row["code"].ToString();

                prog.Increase();

                if (sCode != "-1")
                {
                    if (!Del(sCode))
                    {
                        this.Cursor = Cursors.Arrow;
                        prog.Close();
                        result = false;
                        break;
                    }

                    // Codes are collected as ",12,15", and the grid rows are removed in a second
                    // pass once the loop ends; Substring(1) and Split turn that into ["12","15"].
                    delRowIdxs += string.Format(",{0}", sCode);
                }
            }
            prog.Close();

            // 5. 매핑 정보 그리드에서 삭제
            if (delRowIdxs != string.Empty)
            {
                string[] strs = delRowIdxs.Substring(1).Split(',');

                prog = new ProgressDialog();
                prog.Show(this.Owner, "거래처매핑 그리드에 적용중..", double.Parse(strs.Length.ToString()));

                for (int i = 0; i < strs.Length; i++)
                {
                    prog.Increase();
                    GVar.Db.DataRowDelete(m_dtTable, strs[i]);
                }

                prog.Close();
            }

            // 6. 삭제 완료 되었습니다.
            if (result)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
            }

            return result;
        }

        /// <summary>
        /// Deletes by code and site key; only a negative result fails, so deleting an
        /// already-missing row still succeeds and sets m_ChangeYn.
        /// </summary>
        private bool Del(string _scode)
        {
            string sql = string.Empty;

            sql = "DELETE FROM";
            sql += " om_cust_sync";
            sql += " WHERE";
            sql += " code = " + _scode;
            sql += " AND om_key = " + m_iSite_Key;

            int nResult = GVar.Db.ExecuteNonQuerySilent(sql);
            if (nResult < 0)
                return false;

            m_ChangeYn = true;

            return true;
        }
        #endregion

        #region 기타 이벤트
        /// <summary>
        /// When the grid gains focus with rows present and no editor open, an editor opens in the
        /// current cell, with m_bShowEditorNo set so any refusal stays silent.
        /// </summary>
        private void DataView_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtTable != null && m_dtTable.Rows.Count >= 1 && DataView.ActiveEditor == null)
            {
                m_bShowEditorNo = true;
                DataView.ShowEditor();
                m_bShowEditorNo = false;
            }
        }

        private void DataView_ShownEditor(object sender, EditorEventArgs e)
        {
        }

        private void fbCustomer_Sync_AfterFind(object sender, bool succ)
        {
        }

        /// <summary>
        /// comp_name, which triggers the customer finder and the insert, can only be edited once
        /// ordername and memno are non-blank; memid is not required.
        /// </summary>
        private void DataView_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            DataRowView RowView = (DataRowView)e.Row;
            if (e.Column == col_comp_name)
            {
                if (RowView["ordername"].ToString().Trim() == "")
                {
                    e.Cancel = true;

                    if (!m_bShowEditorNo)
                        FloatMsg.Show("주문자명을 먼저 입력하세요", false);
                }
                else if (RowView["memno"].ToString().Trim() == "")
                {
                    e.Cancel = true;
                    if (!m_bShowEditorNo)
                        FloatMsg.Show("회원번호을 먼저 입력하세요", false);
                }
            }
        }
        #endregion


        #region Spread 탭 네비게이션
        /// <summary>
        /// A field counts as a tab stop unless it has no column or its AllowEditing is explicitly
        /// False; Default and True both count.
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            bool res = true;

            if (dataGrid.Columns[_fieldName] == null)
                return false;

            if ((DefaultBoolean)dataGrid.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty) == DefaultBoolean.False)
            {
                res = false;
            }

            return res;
        }

        /// <summary>
        /// Only moves made by Enter skip a non-editable column; mouse and arrow-key moves leave the
        /// cursor where it lands.
        /// </summary>
        private void dataGrid_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (!this.IsInitialized) return;
            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid.IsEnterKeyPressed) return;
            if (!IsTabStopColumn(e.NewColumn.FieldName))
            {
                DataView.MoveNextCell();
            }
        }

        /// <summary>
        /// Keeps the selection following the current row.
        /// </summary>
        private void dataGrid_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            dataGrid.RowChangedSelection(e);
        }
        #endregion

        private void btnReceiveSkip_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("해당 설정은 오픈마켓 주문 자료를 매출 처리 시 \r입금전표를 생성하지 않고\r매출내용만 생성시키는 설정입니다.");
          
        }

        /// <summary>
        /// Applies the same enable rules as LoadSettings when the receipt-skip box is clicked.
        /// </summary>
        private void chkReceiveSkip_Click(object sender, RoutedEventArgs e)
        {
            if(chkReceiveSkip.IsChecked == true)
            {
                chkBankCode.IsEnabled = false;
                fbBankbook.IsEnabled = false;
            }
            else
            {
                chkBankCode.IsEnabled = true;
                if (chkBankCode.IsChecked == true)
                {
                    fbBankbook.IsEnabled = true;
                }
                else
                {
                    fbBankbook.IsEnabled = false;
                }

            }
                
        }

        /// <summary>
        /// Toggles only the finder; it can only be clicked while enabled, that is, while receipt
        /// skip is off.
        /// </summary>
        private void chkBankCode_Click(object sender, RoutedEventArgs e)
        {
            if (chkBankCode.IsChecked == true)
            {
                fbBankbook.IsEnabled = true;
            }
            else
            {
                fbBankbook.IsEnabled = false;
            }
        }
    }
}

/*
 * Maintains the Amaranth10 API key rows of the logged-in user's office in an editable grid and
 * writes each edit to the database as it happens. LoadSettings styles the grid, fills the
 * authentication-type combo and runs RefreshData. RefreshData reloads the keys joined with the
 * office name and adds a placeholder row with ocode -1 when none exist. CellValueChanged sends a
 * changed row to SaveApiKey, which inserts or updates it and then resyncs modAmaranth10. The
 * delete paths remove rows first from the database, then from m_dtTable. Save does nothing and
 * IsChanged always returns true.
 */
using System;
using System.Windows;
using System.Data;
using System.Linq;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.DbObject;
using J3Main.BaseClasses;

namespace J3Main.UserControls.Preferences
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class PrefPanel_24_DB : UserControl, J3Main.BaseClasses.IPreferences
    {
        private CallaVel.DbObject.Options m_configDB;                            //각종 환경셋팅

        /// <summary>
        /// Set to the most recently constructed panel.
        /// </summary>
        public static PrefPanel_24_DB OptionControl = null;                    //api 정보 refresh용

        private bool m_CustNoFindYn = false;                                   //업체찾기창 띄우는 여부
        /// <summary>
        /// When true, the next col_oname_Validate call skips the office find window once and clears
        /// the flag; ButtonInfo_Click sets it after resetting a row.
        /// </summary>
        private bool m_OfficeNoFindYn = false;                                 //업체찾기창 띄우는 여부

        /// <summary>
        /// Rows bound to the grid; ocode is the primary key, and -1 marks the unsaved placeholder
        /// row.
        /// </summary>
        private DataTable m_dtTable;                                           // API키 리스트형 테이블
        private TableBase m_dbObject;                                          //API키 DB테이블
        private int m_APIKey_Code = -1;                                        //조회용 업체코드

        private MjLib.IConfigManager m_cfgGrid;
        private MjLib.IConfigManager m_cfgForm;

        private modAmaranth10 m_ModAmaranth10 = null;

        public PrefPanel_24_DB(CallaVel.DbObject.Options _configDB)
        {
            InitializeComponent();
            OptionControl = this;

            m_configDB = _configDB;
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_dbObject = new Amaranth10KeyTable(GVar.Db);

            m_ModAmaranth10 = modAmaranth10.Instance;
        }

        #region 초기화
        private void InitSpread()  //스프레드 레이아웃 초기화
        {
            dataGrid.SetMjStyle(m_cfgGrid, this);
        }
        #endregion

        #region ValidityChecker 구현
        public bool IsValid()
        {
            return true;
        }

        public bool IsChanged()
        {
            return true;
        }
        #endregion



        #region IPreferences 구현

        public void Save()              //저장
        {

        }

        private bool SaveApiKey(DataRow _nRow)
        {
            // A row counts as stored when ocode is positive; the placeholder's -1 (or 0) sends it
            // to InsertRow. In both cases ocode is then overwritten with the login office code.
            bool _bOldRow = ((int)_nRow["ocode"] > 0);

            _nRow["ocode"] = GVar.LoginUser.OfficeCode;

            if (_bOldRow)
            {
                if (!m_dbObject.UpdateRow(_nRow, true))
                {
                    // On a failed write, the row's pending changes, including the new ocode, are
                    // rolled back and no sync runs.
                    _nRow.RejectChanges();
                    return false;
                }
            }
            else
            {
                if (!m_dbObject.InsertRow(_nRow, true))
                {
                    _nRow.RejectChanges();
                    return false;
                }
            }

            //데이터 동기화
            m_ModAmaranth10.Amaranth10AppInfo(GVar.Db, GVar.LoginUser.OfficeCode);

            return true;
        }

        public void LoadSettings()      //설정값 로딩
        {
            InitSpread();
            SetComboBox();
            RefreshData();
        }
        #endregion

        /// <summary>
        /// Rebuilds m_dtTable from scratch. It disposes the old table, selects only the login
        /// office's keys ordered by ocode, and sets ocode as the primary key. It then ensures at
        /// least one row exists (adding a placeholder if needed), rebinds the grid and schedules
        /// the editor to open.
        /// </summary>
        private void RefreshData()
        {
            var _sSql = GetSqlSelect();
            _sSql = _sSql + " WHERE a.ocode=" + GVar.LoginUser.OfficeCode.ToString();
            _sSql += " ORDER BY a.ocode ";

            if (m_dtTable != null) { m_dtTable.Dispose(); }
            m_dtTable = GVar.Db.GetDataTable(_sSql);
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "ocode");

            if (m_dtTable.Rows.Count == 0)
            {
                AddNewRow();
            }

            dataGrid.ItemsSource = m_dtTable;

            ShowEditor();
        }

        /// <summary>
        /// Opens the cell editor 100 ms later on the UI thread if none is active yet. The timer
        /// stops on its first tick, so the delegate runs only once per call. Subscribing after
        /// Start is harmless because ticks are raised later by the dispatcher.
        /// </summary>
        private void ShowEditor()
        {
            System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(100);
            timer.Start();
            timer.Tick += delegate
            {
                timer.Stop();

                if (dataview.ActiveEditor == null)
                {
                    dataview.ShowEditor();
                }
            };
        }

        private string GetSqlSelect()
        {
            return
                "SELECT a.*, b.comp_name" +
                " FROM amaranth10_key AS a" +
                " INNER JOIN offices AS b ON a.ocode=b.code";
        }

        /// <summary>
        /// Appends an unsaved row with ocode -1, auth_type 0 (the first combo entry) and empty
        /// strings elsewhere. The save and delete code treat ocode -1 as not stored.
        /// </summary>
        private void AddNewRow()
        {
            DataRow _nRow = m_dtTable.NewRow();

            _nRow["ocode"] = -1;
            _nRow["cocd"] = string.Empty;
            _nRow["auth_type"] = 0;
            _nRow["domain"] = string.Empty;
            _nRow["callername"] = string.Empty;
            _nRow["groupseq"] = string.Empty;
            _nRow["token"] = string.Empty;
            _nRow["hash"] = string.Empty;
            _nRow["login_id"] = string.Empty;
            _nRow["login_pw"] = string.Empty;

            m_dtTable.Rows.Add(_nRow);
        }

        private void SetComboBox()
        {
            string _sSql = string.Empty;
            DataTable _dtTable = null;

            // The constant SELECT only supplies a table with code and name columns. Clear drops
            // its returned row before the two auth-type entries, 0 and 1, are added.
            _sSql = "SELECT '' AS code, '' AS name";
            _dtTable = GVar.Db.GetDataTable(_sSql);
            _dtTable.Clear();

            DataRow _nRow = _dtTable.NewRow();
            _nRow["code"] = 0;
            _nRow["name"] = "서버인증";
            _dtTable.Rows.Add(_nRow);

            DataRow _nRow2 = _dtTable.NewRow();
            _nRow2["code"] = 1;
            _nRow2["name"] = "로그인";
            _dtTable.Rows.Add(_nRow2);

            _dtTable.AcceptChanges();

            cmbColSyncType.ItemsSource = _dtTable;
        }

        private void btnKeyDel_Click(object sender, RoutedEventArgs e)
        {
            DelAPIKey();
        }

        private void DelAPIKey()
        {
            int _iDelCnt = 0;

            if (DelApiValidity(out _iDelCnt) == false)
            {
                return;
            }

            this.Cursor = Cursors.Wait;

            DataDeleteApi(_iDelCnt);

            this.Cursor = Cursors.Arrow;

            dataGrid.View.Focus();
        }

        private void dataGrid_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            if (e.RoutedEvent == null) { return; }

            DataRowView _nRow = e.NewItem as DataRowView;
            if (_nRow == null) { return; }

            // Every move to another row reloads the whole table from the database, so an unsaved
            // placeholder edit does not survive it.
            m_APIKey_Code = GMod.ConvertToInt(_nRow["ocode"]);

            RefreshData();
        }

        private void col_oname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // One-shot bypass: after ButtonInfo_Click, the next validation only clears the flag
            // and leaves the find window closed.
            if (m_OfficeNoFindYn == true)
            {
                m_OfficeNoFindYn = false;
                return;
            }


            OfficesFindWindow.Params _params = new OfficesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            _params.IsAllowAddNew = true;
            _params.IsAllowMultiSelect = false;
            DataRow _row = TableBase.ShowFindWindow(new OfficesTable.DataFind(), _params, Window.GetWindow(this));
            if (_row != null)
            {
                // A chosen office puts its comp_name in the editor and its code in the focused
                // row's ocode.
                dataGrid.View.ActiveEditor.EditValue = _row["comp_name"];
                dataGrid.SetFocusedRowCellValue("ocode", _row["code"]);
            }
            else
            {
                // When no office is chosen, the editor closes; if Enter triggered the validation,
                // the grid stays on the same cell.
                dataGrid.View.HideEditor();

                if (dataGrid.IsEnterKeyPressed)
                {
                    dataGrid.StayCurrentCell(e);
                }
            }
        }

        private void ButtonInfo_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid.View.FocusedRowHandle < 0) { return; }

            int _ihandle = dataGrid.View.FocusedRowHandle;

            // The focused row handle is used directly as the index into m_dtTable.Rows.
            DataRow _nRow = m_dtTable.Rows[_ihandle];
            if (GMod.ConvertToInt(_nRow["ocode"]) == -1) { return; }

            var _result = System.Windows.MessageBox.Show("정말 해당 사업장 정보를 삭제하시겠습니까?" + "\n\n" + "함께 저장된 API키 정보도 같이 삭제됩니다.", "API키 삭제",
                                       MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (_result == MessageBoxResult.No) { return; }

            int _iDelCount = 0;
            // DataDeleteApi shows its own yes/no prompt, so the user confirms twice. If every step
            // succeeds and the row is still in the table, it is reset to a placeholder and
            // accepted, so it is not seen as a pending change.
            if (DelApiValidity(out _iDelCount) && DataDeleteApi(_ihandle) &&
                _nRow.RowState != DataRowState.Detached && _nRow.RowState != DataRowState.Deleted)
            {
                _nRow["oname"] = "";
                _nRow["ocode"] = -1;

                _nRow.AcceptChanges();
            }

            // m_OfficeNoFindYn makes the next office-name validation skip the find window.
            m_CustNoFindYn = true;
            m_OfficeNoFindYn = true;
        }

        /// <summary>
        /// Fails with a message when nothing is selected or only placeholder rows are. For example,
        /// selecting the placeholder plus two stored rows gives _iDelCnt 2 and returns true.
        /// </summary>
        private bool DelApiValidity(out int _iDelCnt)
        {
            _iDelCnt = 0;
            if (dataGrid.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
                return false;
            }

            foreach (var _oTemp in dataGrid.SelectedItems)
            {
                if (GMod.ConvertToInt((_oTemp as DataRowView)["ocode"]) != -1)
                {
                    _iDelCnt++;
                }
            }

            if (_iDelCnt == 0)
            {
                System.Windows.MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Asks for confirmation, then deletes each selected stored row by its ocode text, stopping
        /// at the first database failure. Codes already deleted are gathered as ",5,7", trimmed and
        /// split into "5" and "7", and removed from m_dtTable even when a later row failed. Returns
        /// false when declined or on a failure.
        /// </summary>
        private bool DataDeleteApi(int _iMaxCnt)
        {
            bool _bIsSuccess = true;

            string _sCode = string.Empty;
            string _sDelKeys = string.Empty;

            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, "KEY삭제") == MessageBoxResult.No) { return false; }

            foreach (var _oTemp in dataGrid.SelectedItems)
            {
                _sCode = (_oTemp as DataRowView).Row["ocode"].ToString();
                if (_sCode == "-1")
                {
                    continue;
                }

                if (!m_dbObject.DeleteRow(_sCode, false))
                {
                    this.Cursor = Cursors.Arrow;

                    _bIsSuccess = false;
                    break;
                }

                _sDelKeys += string.Format(",{0}", _sCode);
            }

            if (_sDelKeys != string.Empty)
            {
                string[] sDelArry = _sDelKeys.Substring(1).Split(',');

                for (int i = 0; i < sDelArry.Length; i++)
                {
                    GVar.Db.DataRowDelete(m_dtTable, sDelArry[i]);
                }
            }

            if (_bIsSuccess)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
            }
            else
            {
                return false;
            }

            return _bIsSuccess;
        }

        private void dataview_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            //사업장
            string[] sFindFieldNames = { "oname" };
            if (sFindFieldNames.Contains(dataGrid.CurrentColumn.FieldName) == false) { return; }

            string _sInput = string.Empty;
            string _sValue = string.Empty;

            if (dataGrid.GetFocusedValue() != null)
            {
                _sInput = dataGrid.GetFocusedValue().ToString();
            }


            if (dataGrid.View.ActiveEditor != null &&
                dataGrid.View.ActiveEditor.EditValue != null)
            {
                _sValue = dataGrid.View.ActiveEditor.EditValue.ToString();
            }

            // Assigning empty over empty would not count as a change, so the value goes through 1
            // before returning to empty.
            if (_sInput == string.Empty && _sValue == string.Empty &&
                dataGrid.View.ActiveEditor != null)
            {
                // 이상태(Clear상태)에서 값을 변경하지 않으면 col_oname_Validate가 실행되지 않으므로 강제로 변경발생
                dataGrid.View.ActiveEditor.EditValue = 1;
                dataGrid.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        private void dataview_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // Ignores null values, changes flagged by dataGrid.isCellValueChangedNotEvent, and
            // edits whose text is unchanged.
            if (e.Value == null) { return; }
            if (dataGrid.isCellValueChangedNotEvent) { return; }
            if (e.OldValue.ToString() == e.Value.ToString()) { return; }

            DataRowView _nDr = dataGrid.GetRow(e.RowHandle) as DataRowView;

            // Any edit on a row whose cocd is empty is undone. A message asks for cocd first, the
            // row's changes are rejected, a new placeholder is appended and the view moves to the
            // last row.
            if (_nDr.Row["cocd"].ToString() == string.Empty)
            {
                System.Windows.MessageBox.Show("[회계단위]부터 입력하여 주십시오.", "확인");

                _nDr.Row.RejectChanges();
                AddNewRow();
                dataview.MoveLastRow();
                return;
            }

            // Otherwise the row is written to the database right away on each cell change.
            SaveApiKey(_nDr.Row);
        }

        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtTable != null)
            {
                if (m_dtTable.Rows.Count >= 1 && dataview.ActiveEditor == null)
                {
                    dataview.ShowEditor();
                }
            }
        }

        private void dataview_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            if (e.Column != col_auth_type)
            {
                // For every column except the auth-type combo, the editor's text is selected. The
                // call is queued on the dispatcher, so it runs after the ShownEditor handler
                // returns.
                this.Dispatcher.BeginInvoke(new Action(delegate ()
                {
                    e.Editor.SelectAll();
                }));
            }
        }
    }
}

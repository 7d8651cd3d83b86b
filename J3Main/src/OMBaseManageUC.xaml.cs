/*
 * Manages per-category site key records in two grids. The left grid lists the om_category rows
 * with codes 1, 3 and 6. Picking one loads that category's om_sitekey rows into the right grid and
 * relabels the edit form to suit it. Selecting or double-clicking a right-hand row reloads that
 * single record into m_dtTable_Save and switches to edit mode, while New builds a one-row table
 * from an empty query and switches to add mode. Save copies the form into that row, inserts or
 * updates it through m_dbObject, then re-reads it to append or overwrite it in the right grid's
 * table. Delete removes the selected records in the database first and then removes the deleted
 * keys from the grid table.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Xaml;
using System.Data;


using J3Main.Modules;
using J3Main.BaseClasses;

using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfControls;

using DevExpress.Utils;
using DevExpress.Xpf;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;

using J3Main.Properties;

namespace J3Main
{
	/// <summary>
	/// OMBaseManageUC.xaml에 대한 상호 작용 논리
	/// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class OMBaseManageUC : MdiChildCommon
    {
        #region 화면 초기화...

        /// <summary>
        /// Backs dataGrid2 and holds the site key rows of the currently selected category.
        /// </summary>
        System.Data.DataTable m_dtTable;
        /// <summary>
        /// Backs dataGrid1 with the fixed list of categories.
        /// </summary>
        System.Data.DataTable m_dtTable_Cate;
        /// <summary>
        /// Holds the record shown in the edit form; every read and write uses only its first row.
        /// </summary>
        System.Data.DataTable m_dtTable_Save;

        /// <summary>
        /// Creates default rows, inserts, updates and deletes by key, and supplies KeyField, which
        /// GetRowKey uses.
        /// </summary>
        J3Main.DbObject.OmSiteKeyTable m_dbObject;

        /// <summary>
        /// The grid config below is looked up with this form config's ID, so the form config must
        /// be loaded first.
        /// </summary>
        MjLib.IConfigManager m_cfgForm;
        MjLib.IConfigManager m_cfgGrid;

        /// <summary>
        /// Chooses between insert and update in DataSave; NewLoad sets ADDNEW and SetLoadDataTable
        /// sets EDIT.
        /// </summary>
        SaveMode m_saveMode;

        J3Main.BaseClasses.ModNaverMarketApi m_modNaverApi;

        /// <summary>
        /// Code of the selected category as text, "-1" until one is picked; NewLoad writes it into
        /// omcode of a new record.
        /// </summary>
        string sCateCode = "-1";
        /// <summary>
        /// Passed on to the customer finder each time its parameters are rebuilt.
        /// </summary>
        string sThemeName = string.Empty;

        public OMBaseManageUC(string _sThemeName)
        {
            InitializeComponent();

            // GetUserGridConfig takes the form config's ID, so this line has to run before the
            // next one.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_dbObject = new DbObject.OmSiteKeyTable(GVar.Db);
            sThemeName = _sThemeName;

            // Takes the shared Instance rather than creating a new object.
            m_modNaverApi = ModNaverMarketApi.Instance;
        }

        /// <summary>
        /// 윈도우 Loaded...
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails the window closes and none of the setup below runs.
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }

            // 화면초기화
            FillComboBoxUtil.Fill(cmbOcode, J3Main.DbObject.OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.NONE);

            // 거래처 검색창
            CustomersFindWindow.Params parms = new CustomersFindWindow.Params("");
            // The cast relies on Fill having left an item selected whose value is an int.
            parms.Ocode = (int)cmbOcode.SelectedValue;
            parms.ThemeName = sThemeName;
            fbCustomer.Parms = parms;

            // 서식 초기화
            InitSpread();
        }

        void InitSpread()
        {
            // Both grids share one grid config, with the category grid in VIEW style and the
            // record grid in DETAIL style.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid2.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.DETAIL);
        }

        /// <summary>
        /// 윈도우가 화면에 뜬 후에...
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 조회 권한 확인
            if (!GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true))
            {
                // Without view authority the window closes before any data is queried.
                Close();
                return;
            }

            // 데이터 화면 폼에 채움
            RefreshSheet_Cate();
        }

        /// <summary>
        /// 화면 닫을 떄...
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // 폼 설정 저장
            ClosingCommon(m_cfgForm);

            // 그리드 설정 저장
            dataGrid1.MjSaveLayout();
            // Saves both grid layouts on close, so column changes made in either grid are kept.
            dataGrid2.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each shortcut acts only with no modifier keys; otherwise the method returns without
            // setting Handled, so Alt+F4, for example, is passed on untouched.
            switch (e.Key)
            {
                // 신규: F2
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnNew);
                    e.Handled = true;
                    break;

                // 저장: F3
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnSave);
                    e.Handled = true;
                    break;

                // 삭제: F4
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnDel);
                    e.Handled = true;
                    break;

                // 닫기: Esc
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                    break;
            }
        }

        #endregion

        #region 헤더 버튼 이벤트...

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion

        #region 그리드 리프레쉬...

        /// <summary>
        /// Fills only the category grid, with the codes 1, 3 and 6 that the switch in
        /// dataGrid1_CurrentItemChanged handles; the record grid stays empty until a category
        /// becomes current.
        /// </summary>
        private void RefreshSheet_Cate()
        {
            string sQry = string.Empty;

            sQry = "SELECT a.code, a.name";
            sQry += " FROM om_category AS a";
            sQry += " WHERE a.code in (1, 3, 6)";
            sQry += " ORDER BY a.code";

            // The previous table is disposed before being replaced, because every refresh builds a
            // new one.
            if (m_dtTable_Cate != null) m_dtTable_Cate.Dispose();
            m_dtTable_Cate = GVar.Db.GetDataTable(sQry, true, false);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Cate, "code");
            dataGrid1.ItemsSource = m_dtTable_Cate;
        }

        private void RefreshSheet_Det(string _sCode)
        {
            string sQry = string.Empty;

            sQry = GetSqlSelect(_sCode, 0);

            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(sQry, true, false);
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");
            dataGrid2.ItemsSource = m_dtTable;

            // An empty category opens the new-record form at once, so the editor always has a row
            // to bind.
            if (m_dtTable.Rows.Count == 0) NewLoad();
        }

        /// <summary>
        /// With _iType 0 the query filters by category (omcode); any other value filters by a
        /// single record (code). For example, GetSqlSelect("12", 1) ends with "WHERE a.code = 12".
        /// </summary>
        private string GetSqlSelect(string _sCode = "-1", int _iType = 0)
        {
            string sQry = string.Empty;

            sQry = "SELECT a.code, a.ocode, a.omcode, a.key1, a.key2, a.ccode, a.sync_type ";
            // Only sync_type 0 gets the first label; every other value gets the second.
            sQry += ", CASE WHEN a.sync_type = 0 THEN '사이트상품단가' ELSE '천년상품단가' END AS sync_type_name ";
            // The inner join returns only records whose ocode matches an office, while the left
            // join keeps records without a customer and gives them an empty cname.
            sQry += ", o.comp_name AS oname, IFNULL(c.comp_name, '') AS cname ";
            sQry += ", a.data_creator, a.data_created, a.data_updater, a.data_updated ";
            sQry += ", a.key3";              // 쿠팡-SecretKey 컬럼 추가
            sQry += ", a.store_name";        // 판매자명 컬럼 추가
            sQry += " FROM om_sitekey AS a";
            sQry += " INNER JOIN offices AS o ON a.ocode = o.code";
            sQry += " LEFT JOIN customers AS c ON a.ccode = c.code";
            sQry += " WHERE";

            // 코드는 숫자만 허용
            long lCode;
            // Only text that parses as a long reaches the SQL; anything else, such as "abc",
            // becomes -1 and matches no row.
            if (!long.TryParse(_sCode, out lCode)) lCode = -1;

            if (_iType == 0)
            {
                sQry += " a.omcode = " + lCode;
            }
            else
            {
                sQry += " a.code = " + lCode;
            }

            return sQry;
        }

        /// <summary>
        /// Replaces m_dtTable_Save with the result of the single-record query; with "-1" it returns
        /// no rows but the full column structure, which NewLoad relies on.
        /// </summary>
        void LoadDataTable(string _code = "-1")
        {
            string sQry = string.Empty;

            sQry = GetSqlSelect(_code, 1);

            m_dtTable_Save = GVar.Db.GetDataTable(sQry, true, false);
        }

        /// <summary>
        /// Puts the form into add mode with a fresh default row for the current category.
        /// </summary>
        void NewLoad()
        {
            m_saveMode = SaveMode.ADDNEW;
            ControlsUtil.SetDocumentPanelBackground(grb_Main, BizMode.SALE, true);
            grb_Main.Header = "기초자료[등록]";
            cmbOcode.IsEnabled = true;

            // Cleared before reloading, so a failed load cannot leave the previous record in
            // place.
            m_dtTable_Save = null;

            // 화면 클리어...
            fbCustomer.ClearTextAndCode();

            // 빈 로우 생성을 위해 테이블 칼럼 구조만 가져온다
            LoadDataTable("-1");

            // 기본값 설정한 로우 1개 생성
            m_dbObject.GetNewRow(m_dtTable_Save);

            // 초기화
            cmbSyncType.SelectedIndex = 0;
            // Both the combo and the row start at sync_type 0, so the form and the data agree.
            m_dtTable_Save.Rows[0]["sync_type"] = cmbSyncType.SelectedIndex;

            cmbOcode.SelectedValue = GVar.LoginUser.OfficeCode;
            m_dtTable_Save.Rows[0]["ocode"] = GVar.LoginUser.OfficeCode;
            // Uses the category picked in dataGrid1; before any pick this is still "-1".
            m_dtTable_Save.Rows[0]["omcode"] = sCateCode;

            // 화면에 값 뿌리기
            m_dtTable_Save.Rows[0].AcceptChanges();

            // RefreshData pushes the new row's values into the controls.
            if (!RefreshData()) { Close(); return; }
            // Clears the grid selection so that no existing record appears to be the one being
            // edited.
            dataGrid2.UnselectAll();
        }

        /// <summary>
        /// 화면에 데이터 뿌림
        /// </summary>
        bool RefreshData()
        {
            // Copies the first row of m_dtTable_Save into the form controls; both new and loaded
            // records go through here.
            System.Data.DataRow dRow = m_dtTable_Save.Rows[0];

            cmbOcode.SelectedValue = dRow["ocode"];

            txtId.Text = dRow["key1"].ToString();
            txtKey.Text = dRow["key2"].ToString();
            txtKey3.Text = dRow["key3"].ToString();

            // sync_type is read through its text, so it must hold an integer; an empty value would
            // make int.Parse throw.
            cmbSyncType.SelectedIndex = int.Parse(dRow["sync_type"].ToString());

            // 거래처가 있으면
            if (dRow["code"].ToString() != "")
            {
                fbCustomer.SetTextCode(dRow["ccode"].ToString(), dRow["cname"].ToString());
            }

            txtStoreName.Text = dRow["store_name"].ToString();

            return true;
        }

        #endregion

        #region 저장...

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            DataSave();
        }

        /// <summary>
        /// Checks and assigns the form values first, then chooses insert or update from m_saveMode,
        /// and refreshes the grid only after the save succeeds.
        /// </summary>
        void DataSave()
        {
            bool bRtnVal = false;

            // 자료 확인...
            if (!AssignData()) return;

            switch (m_saveMode)
            {
                // 신규 입력...
                case SaveMode.ADDNEW:
                    bRtnVal = DbInsert();
                    break;

                // 수정...
                case SaveMode.EDIT:
                    bRtnVal = DbUpdate();
                    break;
            }

            if (!bRtnVal)
            {
                // On failure the form and the grid are left as they are, so the user can correct
                // the values and save again.
                System.Windows.MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner);

            // Re-reads the saved record by the code in row 0 so that the grid shows the joined
            // office and customer names.
            RefreshSheetRow(m_dtTable_Save.Rows[0]["code"].ToString(), m_saveMode);
        }

        /// <summary>
        /// 수정된 내용 그리드에 반영
        /// </summary>
        void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            // Uses the single-record query; if the record cannot be read back, the grid is left
            // unchanged.
            string sQry = GetSqlSelect(_code, 1);
            System.Data.DataRow dRow = GVar.Db.GetDataRow(sQry);
            if (dRow == null) return;

            switch (_savemode)
            {
                // 신규등록
                case SaveMode.ADDNEW:
                    // 기존 테이블에 추가...
                    m_dtTable.ImportRow(dRow);

                    // 로우 포커싱
                    int iNewRow = dataGrid2.GetRowHandleByListIndex(m_dtTable.Rows.Count - 1);
                    // ImportRow appends at the end, so list index Count - 1 is converted to a grid
                    // row handle in order to select and focus the new record.
                    dataGrid2.SelectedItem = iNewRow;
                    dataGrid2.View.FocusedRowHandle = iNewRow;
                    break;

                // 편집
                case SaveMode.EDIT:
                    // On edit, the freshly read row overwrites the matching row already in
                    // m_dtTable.
                    GVar.Db.DataRowOverwrite(dRow, m_dtTable);
                    break;
            }
        }

        bool DbInsert()
        {
            // An insert sets both the creator and the updater, while an update sets only the
            // updater.
            DbObject.TableBase.ChangedAssign(m_dtTable_Save.Rows[0], "data_creator", GVar.LoginUser.UserCode);
            DbObject.TableBase.ChangedAssign(m_dtTable_Save.Rows[0], "data_updater", GVar.LoginUser.UserCode);

            if (!m_dbObject.InsertRow(m_dtTable_Save.Rows[0])) return false;

            return true;
        }

        bool DbUpdate()
        {
            DbObject.TableBase.ChangedAssign(m_dtTable_Save.Rows[0], "data_updater", GVar.LoginUser.UserCode);

            return m_dbObject.UpdateRow(m_dtTable_Save.Rows[0]);
        }

        /// <summary>
        /// Any exception while copying the values is reported through GMod.ExceptionCommon and
        /// returns false, which stops DataSave before the database is touched.
        /// </summary>
        bool AssignData()
        {
            try
            {
                System.Data.DataRow dRow = m_dtTable_Save.Rows[0];

                //master
                DbObject.TableBase.ChangedAssign(dRow, "ocode", cmbOcode.SelectedValue);
                DbObject.TableBase.ChangedAssign(dRow, "key1", txtId.Text);
                DbObject.TableBase.ChangedAssign(dRow, "key2", txtKey.Text);
                DbObject.TableBase.ChangedAssign(dRow, "key3", txtKey3.Text);
                DbObject.TableBase.ChangedAssign(dRow, "sync_type", cmbSyncType.SelectedIndex);

                // 거래처
                if (fbCustomer.Code == "")
                {
                    // An empty customer code is stored as DBNull rather than as an empty string.
                    DbObject.TableBase.ChangedAssign(dRow, "ccode", DBNull.Value);
                }
                else
                {
                    DbObject.TableBase.ChangedAssign(dRow, "ccode", fbCustomer.Code);
                }

                DbObject.TableBase.ChangedAssign(dRow, "store_name", txtStoreName.Text);


            }
            catch (Exception err)
            {
                GMod.ExceptionCommon(err);
                return false;
            }

            return true;
        }

        #endregion

        #region 삭제...

        /// <summary>
        /// Deleting requires INPUT authority as well as at least one selected record.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // 입력 권한이 없는 경우는 삭제할 수 없도록 한다.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.INPUT)) return;

            if (dataGrid2.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("삭제할 내역을 선택하여 주십시오.", Properties.Resources.Str01055);
                return;
            }

            this.Cursor = System.Windows.Input.Cursors.Wait;
            DataDelete();
            this.Cursor = System.Windows.Input.Cursors.Arrow;

            // If the delete empties the category, the form switches to a new record.
            if (m_dtTable.Rows.Count == 0) NewLoad();
            return;
        }

        /// <summary>
        /// 자료 삭제
        /// </summary>
        bool DataDelete()
        {
            // Deletes after confirmation, stops at the first failed DeleteRow, and removes from
            // the grid only the keys already deleted in the database.
            bool bRtnVal = true;
            string sRowKey = string.Empty;              // 지울 로우의 키를 저장함
            // Keys are gathered with a leading comma, for example ",5,9"; Substring(1) gives
            // "5,9", which splits into ["5","9"].
            string sDeletedRowKey = string.Empty;       // 지운 로우의 키를 저장함, ,code1,code2 와 같이 만듬.

            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, "자료삭제") == MessageBoxResult.No) return false;

            // 안내창 오픈
            double dProcCount = double.Parse(dataGrid2.SelectedItems.Count.ToString());
            ProgressDialog ProgressWin = new ProgressDialog();
            ProgressWin.Show(this.Owner, "자료삭제중...", dProcCount);

            foreach (object o in dataGrid2.SelectedItems)
            {
                sRowKey = ((System.Data.DataRowView)o).Row["code"].ToString();
                ProgressWin.Increase();

                // On failure the loop stops, but keys deleted before it are still removed from the
                // grid below.
                if (!m_dbObject.DeleteRow(sRowKey))
                {
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    ProgressWin.Close();
                    bRtnVal = false;
                    break;
                }

                sDeletedRowKey += string.Format(",{0}", sRowKey);
            }

            ProgressWin.Close();

            // 그리드 새로고침...
            if (sDeletedRowKey != string.Empty)
            {
                // 그리드에 적용함...
                string[] aDeletedRowKey = sDeletedRowKey.Substring(1).Split(',');

                // 안내창 오픈
                ProgressWin = new ProgressDialog();
                // A second progress pass covers removing the deleted keys from m_dtTable.
                ProgressWin.Show(this.Owner, "그리그에 적용중...", double.Parse(aDeletedRowKey.Length.ToString()));

                for (int i = 0; i < aDeletedRowKey.Length; i++)
                {
                    ProgressWin.Increase();
                    GVar.Db.DataRowDelete(m_dtTable, aDeletedRowKey[i]);
                }

                ProgressWin.Close();
            }

            // 메시지 창
            if (bRtnVal)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false);
                dataGrid2.View.Focus();
            }
            else
            {
                // Returns false both when the user answers No and when a database delete fails.
                return false;
            }

            return bRtnVal;
        }

        #endregion

        /// <summary>
        /// 그리드 1...
        /// </summary>
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Events with no RoutedEvent are ignored, so only routed changes reload the detail
            // grid.
            if (e.RoutedEvent == null) return;

            if (e.NewItem is System.Data.DataRowView)
            {
                System.Data.DataRowView row = ((System.Data.DataRowView)e.NewItem);

                string sCode = row.Row["code"].ToString();
                if (sCode != "")
                {
                    // The category is stored before RefreshSheet_Det runs, because that call may
                    // reach NewLoad, which reads sCateCode for omcode.
                    sCateCode = sCode;
                    RefreshSheet_Det(sCode);

                    // Relabels the form for the category after its records are loaded; any code
                    // other than 1, 3 or 6 leaves the labels as they were.
                    switch (sCode)
                    {
                        case "1":
                            InitNaverControls();
                            break;

                        case "3":
                            Init11stControls();
                            break;

                        case "6":
                            InitCoupangControls();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Category 1 layout: the third key row is hidden and the remaining rows move up, with sync
        /// type and customer on row 2, store name on row 3 and the buttons on row 4.
        /// </summary>
        private void InitNaverControls()
        {
            lbKey1.Content = "ID:";
            lbKey2.Content = "Key:";

            txtId.IsEnabled = true;

            // ==> 쿠팡 SecretKey 행 숨기기
            dpKey3.Visibility = Visibility.Hidden;

            Grid.SetRow(dpSyncType, 2);
            Grid.SetRow(dpCustomer, 2);
            Grid.SetRow(dpStoreName, 3);
            Grid.SetRow(dpNewBtn, 4);
            Grid.SetRow(dpSaveBtn, 4);

            col2_key1.Header = "ID";
            col2_key2.Header = "Key";

            col2_key1.Visible = true;
            col2_key3.Visible = false;
        }

        /// <summary>
        /// Category 6 layout: the third key row is shown on row 2, sync type and customer move to
        /// row 3, store name to row 4 and the buttons to row 6, and the key3 grid column is shown.
        /// </summary>
        private void InitCoupangControls()
        {
            lbKey1.Content = "업체코드:";
            lbKey2.Content = "Access Key:";
            lbKey3.Content = "Secret Key:";

            txtId.IsEnabled = true;

            dpKey3.Visibility = Visibility.Visible;

            Grid.SetRow(dpKey3, 2);

            Grid.SetRow(dpSyncType, 3);
            Grid.SetRow(dpCustomer, 3);
            Grid.SetRow(dpStoreName, 4);
            Grid.SetRow(dpNewBtn, 6);
            Grid.SetRow(dpSaveBtn, 6);

            col2_key1.Header = "업체코드:";
            col2_key2.Header = "Access Key";
            col2_key3.Header = "Secret Key";

            col2_key1.Visible = true;
            col2_key3.Visible = true;
        }

        /// <summary>
        /// Category 3 uses the same row layout as category 1.
        /// </summary>
        private void Init11stControls()
        {
            lbKey1.Content = "ID:";
            lbKey2.Content = "API Key:";

            // The ID box is disabled and its grid column hidden, so the ID cannot be edited for
            // this category.
            txtId.IsEnabled = false;

            dpKey3.Visibility = Visibility.Hidden;

            Grid.SetRow(dpSyncType, 2);
            Grid.SetRow(dpCustomer, 2);
            Grid.SetRow(dpStoreName, 3);
            Grid.SetRow(dpNewBtn, 4);
            Grid.SetRow(dpSaveBtn, 4);

            col2_key1.Header = "ID";
            col2_key2.Header = "API Key";

            col2_key1.Visible = false;
            col2_key3.Visible = false;
        }

        /// <summary>
        /// 그리드 2...
        /// </summary>
        private void dataGrid2_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Events with no RoutedEvent are ignored, as in the category grid.
            if (e.RoutedEvent == null) return;

            if (e.NewItem is System.Data.DataRowView)
            {
                System.Data.DataRowView row = ((System.Data.DataRowView)e.NewItem);

                if (row.Row["code"].ToString() != "")
                {
                    // Loads the chosen record from the database rather than from the grid row, so
                    // the form shows the stored values.
                    SetLoadDataTable(row.Row["code"].ToString());
                }
            }
        }

        /// <summary>
        /// Reloads one record by code and switches to edit mode only when that record is found.
        /// </summary>
        void SetLoadDataTable(string _sCode)
        {
            // 넘어온 키로 디비의 값을 조회해 온다
            LoadDataTable(_sCode);

            // 결과가 있으면
            if (m_dtTable_Save != null && m_dtTable_Save.Rows.Count > 0)
            {
                RefreshData();

                m_saveMode = SaveMode.EDIT;
                grb_Main.Header = "기초자료[수정]";
                ControlsUtil.SetDocumentPanelBackground(grb_Main, BizMode.BUY, true);
                // The office cannot be changed on an existing record, only on a new one.
                cmbOcode.IsEnabled = false;
            }
        }

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            NewLoad();
        }

        /// <summary>
        /// DataView2 더블클릭
        /// </summary>
        private void dataview2_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left double-click opens the record.
            if (e.ChangedButton != MouseButton.Left) return;

            string sKey = GetRowKey(dataGrid2.View.FocusedRowHandle);
            // A negative focused row handle gives null, which shows the selection message instead
            // of loading a record.
            if (sKey == null) { System.Windows.MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT); return; }

            SetLoadDataTable(sKey);
        }

        string GetRowKey(int _rowHandle)
        {
            if (_rowHandle < 0) return null;

            // Reads the key column named by m_dbObject.KeyField from the grid row.
            return (dataGrid2.GetRow(_rowHandle) as System.Data.DataRowView).Row[m_dbObject.KeyField].ToString();
        }

        private void cmbOcode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change with nothing removed, such as the combo's first selection, is ignored; a
            // real office change rebuilds the customer finder's parameters for the new office with
            // SALE mode.
            if (e.RemovedItems.Count == 0) return;

            // 거래처 검색창
            CustomersFindWindow.Params parms = new CustomersFindWindow.Params("");
            parms.Ocode = (int)cmbOcode.SelectedValue;
            parms.BizMode = BizMode.SALE;
            parms.ThemeName = sThemeName;
            fbCustomer.Parms = parms;
        }
    }
}

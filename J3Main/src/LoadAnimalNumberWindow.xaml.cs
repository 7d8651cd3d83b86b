/*
 * Searches purchase records that carry an animal traceability number, shows them in a grid and
 * returns the chosen record to the caller. The constructor takes a Params object and builds a find
 * helper around the grid. Loading sets up the grid and dates, and the first query runs once the
 * window has rendered. Filter edits, combo changes, Enter and F5 all route through btnQuery to
 * GridLoad, which builds the SQL with GetSql and stores the result in both m_dtTable and
 * m_helper.m_dtTable. Selecting a row (button or left double-click) runs DataSelect, which copies
 * matching rows into m_helper.SelectedDataTable and closes with DialogResult true. The caller then
 * reads them through GetResultTable, GetResultRow or GetResultCallType.
 */
using Microsoft.Win32;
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
    using J3Main.BaseClasses;
    using J3Main.DbObject;
    using J3Main.Modules;
    using static MjWpfControls.MjDataGrid;

    /// <summary>
    /// LoadAnimalNumberWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class LoadAnimalNumberWindow : Window, IFindWindow
    {
        /// <summary>
        /// Caller inputs: a nonzero Pcode restricts the first query to that product and fills the
        /// product-name box with Pname, Qty is the fallback quantity when the selected row has
        /// none, and a positive Ocode replaces the login user's office code.
        /// </summary>
        public class Params : FindWindowParamsBase
        {
            public int Midx { get; set; }
            public bool IsShowHiddenData { get; set; }
            public int Ocode { get; set; }              //사무소
            public int Ccode { get; set; }              //거래처
            public int Animal_Type { get; set; }
            public int Pcode { get; set; }                //품목코드
            public string Pname { get; set; }             //품목명
            public double Qty { get; set; }               //수량

            /// <summary>
            /// The find text goes to the base class and is later copied into the animal-number box
            /// on load, so the first query filters by it.
            /// </summary>
            public Params(string _findText = "")
                : base(_findText)
            {
                Midx = 0;
                IsAllowAddNew = false;
            }
        }
        /// <summary>
        /// Holds the table from the last GridLoad, the same object as m_helper.m_dtTable; it is
        /// null until the first load, and DataSelect and CellButtonClick read it.
        /// </summary>
        public DataTable m_dtTable { get; set; }
        private Params m_parms;

        private readonly AnimalTraceBuyTable m_dbObject;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        private FindWindowHelper m_helper;
        private FindSetupWindow m_FindSetupWindow;
        public int m_pcode;
        /// <summary>
        /// Set from the product's row in GridLoad when Pcode is nonzero, then overwritten in
        /// DataSelect with the selected row's animal_type before filtering.
        /// </summary>
        public string animal_type = String.Empty;
        /// <summary>
        /// Gates the one-time product-code filter in GridLoad: it is applied while cnt is 1 and
        /// then incremented. Later loads use the product name that was written into txtPname.
        /// </summary>
        public int cnt = 1;
        private int m_iOcode;
        public string Selected_Animal_No;
        public DataRow Selected_row;

        public LoadAnimalNumberWindow(object _parms)
        {
            InitializeComponent();

            // Any argument that is not a Params, null included, yields default Params with empty
            // find text.
            if (_parms == null || !(_parms is Params))
                m_parms = new Params(string.Empty);
            else
                m_parms = (Params)_parms;

            m_dbObject = new AnimalTraceBuyTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_dtTable = null;

            string formName = this.GetType().Name;

            // The find-setup window keeps its own user config under the form id plus "_FindSetup";
            // the helper gets it together with the grid, key column name, table object and form
            // config.
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
            m_helper = new FindWindowHelper(this, dataGrid_Animal, "이력번호", m_dbObject, m_FindSetupWindow, m_cfgForm);

            // Office code comes from the parameters when positive, otherwise from the logged-in
            // user.
            if (m_parms.Ocode > 0)
            {
                m_iOcode = m_parms.Ocode;
            }
            else
            {
                m_iOcode = GVar.LoginUser.OfficeCode;
            }

            dtpDate.Text1.ToString();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before any grid setup.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }

            searchLimitBox.Setting(m_cfgForm);

            InitSpread();

            // Moves each picker's first date to the 1st of its month, e.g. on the 17th AddDays(1 -
            // 17) = AddDays(-16).
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);
            dtpdDate.SelectedDate1 = dtpdDate.SelectedDate1.AddDays(1 - dtpdDate.SelectedDate1.Day);

            dataGrid_Animal.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);

            // GridLoad runs from ContentRendered after this, so a passed find text already narrows
            // the first result.
            txtAnimalNo.Text = m_parms.FindText;
        }
        /// <summary>
        /// F2, F3 and F5 with no modifier key press the matching buttons and stop further handling;
        /// with modifiers, or for F4, the key passes through.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2: // 추가
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnAdd.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F3: // 수정
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnEdit.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F5: //조회
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnQuery.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F4:
                    break;
            }
        }
        private void InitSpread()
        {
            dataGrid_Animal.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.VIEW, CustomSummaryType.None, true);

            // Index 0 means no animal-type filter in GridLoad; this first selection has no removed
            // items, so cmbType_SelectionChanged does not start a query.
            cmbType.SelectedIndex = 0;
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            GridLoad();
        }
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            DataSelect();
        }
        /// <summary>
        /// Works on the focused row, not the multi-row selection. It returns false when nothing is
        /// focused, when no quantity is available, or when no matching rows are found; on success
        /// it fills the helper's selection table and closes the dialog.
        /// </summary>
        private bool DataSelect()
        {
            //1 선택한 행에 대한 배열을 구해온다(여러개일수도 있음 Multiselectionmode : Row)
            if (dataGrid_Animal.SelectedItems != null)
            {
                DataRowView[] resultRows = dataGrid_Animal.SelectedItems.Cast<DataRowView>().ToArray(); //선택된 줄 배열로 가져옴
            }
            int focusedRowHandle = tableView_Animal.FocusedRowHandle;
            
            if (focusedRowHandle < 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return false;
            }

            DataRowView selectedRow = dataGrid_Animal.GetRow(focusedRowHandle) as DataRowView;
            if (selectedRow == null)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return false;
            }
            
            // The query always returns 0.0 as qty, so unless the user typed a quantity the
            // fallback applies: row qty 0 with Params.Qty 5 becomes 5; with both 0 the user is
            // asked to enter one. A non-numeric value makes double.Parse throw.
            if (string.IsNullOrEmpty(selectedRow.Row["qty"].ToString()) || double.Parse(selectedRow.Row["qty"].ToString()) == 0)
            {
                if (string.IsNullOrEmpty(selectedRow["qty"].ToString()) || double.Parse(selectedRow["qty"].ToString()) == 0)
                {
                    if (m_parms.Qty == 0)
                    {
                        MessageBox.Show("선택한 매입내역의 수량을 입력해 주십시오.");
                        return false;
                    }
                    else
                    {
                        selectedRow.Row["qty"] = m_parms.Qty;
                    }
                }
            }
            
            //2.쿼리조회되어진 DataTable을 선택한 행의 스키마로 생성함
            m_helper.SelectedDataTable = m_helper.m_dtTable.Clone();
            
            // The key comes from the helper for the focused handle and is used unquoted in the
            // filter, as is the animal type.
            string key = m_helper.GetRowKey(focusedRowHandle);
            this.animal_type = selectedRow.Row["animal_type"].ToString();

            // Because the query unions three source tables, midx alone may repeat, so the animal
            // type is part of the match, e.g. key 42 and type 1 give "midx = 42 and animal_type =
            // 1".
            DataRow[] rows = m_dtTable.Select("midx = " + key + " and animal_type = " + animal_type);

            if (rows == null || rows.Length == 0)
            {
                return false;
            }
            
            // Each match is appended by value array into the clone of the loaded table, so the
            // columns line up, including the added dealtype column.
            for (int i = 0; i < rows.Length; i++)
            {
                double dQty = double.Parse(selectedRow["qty"].ToString());

                m_helper.SelectedDataTable.Rows.Add(rows[i].ItemArray);
            }

            // Setting DialogResult ends a ShowDialog call with true; the caller then reads
            // GetResultTable.
            this.DialogResult = true;
            this.Close();

            return true;
        }
        /// <summary>
        /// Doubles backslashes and single quotes so user text stays inside a quoted SQL literal:
        /// a'b becomes a''b and a\b becomes a\\b.
        /// </summary>
        private static string SqlText(string _text)
        {
            return _text.Replace("\\", "\\\\").Replace("'", "''");
        }
        /// <summary>
        /// Rebuilds the result from the current filters. It clears the grid first, so an empty or
        /// failed result leaves it empty. It returns true only when rows were loaded.
        /// </summary>
        private bool GridLoad()
        {
            // Reads the product's animal type; the returned row is used without a null check.
            if (m_parms.Pcode != 0)
            {
                String sQry = String.Empty;
                sQry = "SELECT animal_type FROM product_m WHERE CODE = " +  m_parms.Pcode.ToString();
                DataRow row = GVar.Db.GetDataRow(sQry);
                this.animal_type = row["animal_type"].ToString();
            }

            m_dtTable = null;
            dataGrid_Animal.ItemsSource = null;
            
            string sQry1, sWhere, sGroup, sSend;
            
            sQry1 = string.Empty;
            sWhere = string.Empty;
            sGroup = string.Empty;
            sSend = String.Empty;

            // The combo index doubles as the animal_type value: index 1 filters animal_type = 1,
            // index 0 adds nothing.
            if (cmbType.SelectedIndex > 0)
            {
                sWhere += String.Format(" AND tot.animal_type = {0}", cmbType.SelectedIndex);
            }

            if (txtAnimalNo.Text != string.Empty)
            {
                sWhere += String.Format(" AND tot.animal_no LIKE '%{0}%'", SqlText(txtAnimalNo.Text));
            }

            if (txtPname.Text != string.Empty)
            {
                sWhere += String.Format(" AND tot.name LIKE '%{0}%'", SqlText(txtPname.Text));
            }
            else
            {
                // Applies the product-code filter only on the first load and only when the name
                // box is empty, then puts the product name in the box for later loads.
                if (m_parms.Pcode != 0 && cnt == 1)
                {
                    sWhere += String.Format(" AND tot.pcode = {0}", m_parms.Pcode);
                    txtPname.Text = m_parms.Pname;
                    ++cnt;
                }
            }
            if (txtPnorm.Text != string.Empty)
            {
                sWhere += String.Format(" AND tot.pnorm LIKE '%{0}%'", SqlText(txtPnorm.Text));
            }

            // 보고대상
            if (cmbReportType.SelectedIndex > 0)
            {
                // Report filter: index 1 keeps sent rows whose send date, formatted yyyy-mm-dd,
                // lies between the second picker's two dates; higher indexes keep unsent rows; 0
                // adds nothing. This text is placed inside each unioned branch on alias AD, unlike
                // sWhere, which filters the outer tot alias.
                if (cmbReportType.SelectedIndex == 1)
                {
                    sSend = "WHERE AD.send_yn = 'Y'";
                    sSend += " AND DATE_FORMAT(AD.data_sended,'%Y-%m-%d') BETWEEN " + @"'" + SqlText(dtpdDate.Text1) + @"' and '" + SqlText(dtpdDate.Text2) + @"'";
                }
                else
                {
                    sSend = "WHERE AD.send_yn = 'N'";
                }
            }

            // Every clause starts with " AND", so Substring(4) drops the first one: " AND
            // tot.pcode = 7" becomes " WHERE tot.pcode = 7".
            if (!string.IsNullOrEmpty(sWhere))
                sWhere = " WHERE" + sWhere.Substring(4);

            sGroup = " ORDER BY  animal_type, midx ";
            sQry1 = GetSql(sSend);
            sQry1 = sQry1 + sWhere + sGroup;
            DataTable dtTable = GVar.Db.GetDataTable(sQry1);
            // Empty dealtype column added after the query; DataSelect's clone of this table
            // carries it into the result.
            dtTable.Columns.Add("dealtype");

            // Both references point at one table, so the helper and this window filter the same
            // rows.
            m_helper.m_dtTable = dtTable;
            m_dtTable = dtTable;

            // No rows leaves ItemsSource null from the reset above and reports false.
            if (dtTable.Rows.Count > 0)
            {
                dataGrid_Animal.ItemsSource = dtTable;
            }
            else
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Builds one SELECT over a UNION ALL of three branches: trace buy master and detail (type
        /// 1 shown as 소, other types as 돼지), trade buy records labeled 닭&amp;오리, and egg trade buy
        /// records labeled 계란 with empty type_nm. Each branch joins product_m and the buy detail
        /// and master rows through slip_midx and slip_seq. The given condition is appended to every
        /// branch, so it must use only the AD alias, which all three define.
        /// </summary>
        private string GetSql(string sWhere)
        {
            string sQry1;

            // Several columns are constants (qty 0.0, weight 0, slip_type 12, slip_midx and
            // slip_seq 0, empty ccode, dealdate from Now()); the purchased amount is exposed as
            // iqty, and send is looked up from animal_trace_option by send_yn.
            sQry1 = String.Empty +
                " SELECT * FROM (" +
                " SELECT AT.midx, " +
                " AT.pcode, " +
                " AT.ymd, " +
                " AD.animal_no, " +
                " pm.animal_code AS part_cd, " +
                " (SELECT NAME " +
                "  FROM   animal_trace_option " +
                "  WHERE  code = 'send_yn' " +
                "   AND value1 = AD.send_yn)   AS send, " +
                " AD.send_yn, " +
                " pm.NAME, " +
                " pm.norm    AS pnorm, " +
                " ( CASE AT.animal_type " +
                "     WHEN 1 THEN '소' " +
                "     ELSE '돼지' " +
                "   END )    AS animal_type_name, " +
                "   0 as weight, " +
                " Date_format(AD.data_created, '%Y-%m-%d') AS data_created, " +
                " CASE WHEN AD.send_yn = 'Y' THEN Date_format(AD.data_sended, '%Y-%m-%d') ELSE '' END AS data_sended, " +
                " ''   AS ccode, " +
                " 0.0  AS qty, " +
                " d.qty AS iqty, " +
                " pm.prod_wt, " +
                " m.ocode, " +
                " d.scode, " +
                " d.pname, " +
                " 12 as slip_type, " +
                " 0 as slip_midx, " +
                " 0 as slip_seq, " +
                " Now() AS dealdate, " +
                " AT.animal_type AS animal_type, " +
                " AT.type_nm " +
                "FROM   animal_trace_buy_m AS AT " +
                " INNER JOIN animal_trace_buy_d AS AD " +
                "   ON AT.midx = AD.midx " +
                " INNER JOIN product_m AS pm " +
                "   ON AT.pcode = pm.code " +
                " INNER JOIN buy_d d " +
                "   ON AD.slip_midx = d.midx " +
                "AND AD.slip_seq = d.seq " +
                " INNER JOIN buy_m m " +
                "   ON d.midx = m.midx " + sWhere +
                " UNION ALL " +
                "SELECT AD.midx, " +
                " AD.pcode, " +
                " '' as ymd, " +
                " AD.animal_no, " +
                " pm.animal_code AS part_cd, " +
                " (SELECT NAME " +
                "  FROM   animal_trace_option " +
                "  WHERE  code = 'send_yn' " +
                "   AND value1 = AD.send_yn)   AS send, " +
                " AD.send_yn, " +
                " pm.NAME, " +
                " pm.norm    AS pnorm, " +
                " '닭&오리' AS animal_type_name, " +
                "   0 as weight, " +
                " Date_format(AD.data_created, '%Y-%m-%d') AS data_created, " +
                " CASE WHEN AD.send_yn = 'Y' THEN Date_format(AD.data_sended, '%Y-%m-%d') ELSE '' END AS data_sended, " +
                " ''   AS ccode, " +
                " 0.0  AS qty, " +
                " d.qty AS iqty, " +
                " pm.prod_wt, " +
                " m.ocode, " +
                " d.scode, " +
                " d.pname, " +
                " 12 as slip_type, " +
                " 0 as slip_midx, " +
                " 0 as slip_seq, " +
                " Now()  AS dealdate, " +
                " pm.animal_type AS animal_type, " +
                " AD.type_nm " +
                "FROM   animal_trade_buy AS AD " +
                " INNER JOIN product_m AS pm " +
                "   ON AD.pcode = pm.code " +
                " INNER JOIN buy_d d " +
                "   ON AD.slip_midx = d.midx " +
                "AND AD.slip_seq = d.seq " +
                " INNER JOIN buy_m m " +
                "   ON d.midx = m.midx " + sWhere +
                " UNION ALL " +
                "SELECT AD.midx, " +
                " AD.pcode, " +
                " '' as ymd, " +
                " AD.animal_no, " +
                " pm.animal_code AS part_cd, " +
                " (SELECT NAME " +
                "  FROM   animal_trace_option " +
                "  WHERE  code = 'send_yn' " +
                "   AND value1 = AD.send_yn)   AS send, " +
                " AD.send_yn, " +
                " pm.NAME, " +
                " pm.norm    AS pnorm, " +
                " '계란' AS animal_type_name, " +
                "   0 as weight, " +
                " Date_format(AD.data_created, '%Y-%m-%d') AS data_created, " +
                " CASE WHEN AD.send_yn = 'Y' THEN Date_format(AD.data_sended, '%Y-%m-%d') ELSE '' END AS data_sended, " +
                " ''   AS ccode, " +
                " 0.0  AS qty, " +
                " d.qty AS iqty, " +
                " pm.prod_wt, " +
                " m.ocode, " +
                " d.scode, " +
                " d.pname, " +
                " 12 as slip_type, " +
                " 0 as slip_midx, " +
                " 0 as slip_seq, " +
                " Now()  AS dealdate, " +
                " pm.animal_type AS animal_type, " +
                " '' as type_nm " +
                "FROM   animal_egg_trade_buy AS AD " +
                " INNER JOIN product_m AS pm " +
                "   ON AD.pcode = pm.code " +
                " INNER JOIN buy_d d " +
                "   ON AD.slip_midx = d.midx " +
                "AND AD.slip_seq = d.seq " +
                " INNER JOIN buy_m m " +
                "   ON d.midx = m.midx " + sWhere +
                " ) AS tot ";
            return sQry1;
        }


        /// <summary>
        /// Saves the shared window settings and the grid column layout on every close, including
        /// after a selection.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid_Animal.MjSaveLayout();
            return;
        }

        /// <summary>
        /// Queued on the dispatcher so CellButtonClick runs after the editor finishes its own click
        /// handling.
        /// </summary>
        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(this.CellButtonClick));
        }

        /// <summary>
        /// Ignores clicks with no focused row or on rows whose animal_no is "-1", and marks an
        /// unchanged row as Added; rows already Added or Modified keep their state.
        /// </summary>
        private void CellButtonClick()
        {
            if (dataGrid_Animal.View.FocusedRowHandle < 0)
                return;

            int idx = 0;
            idx = dataGrid_Animal.View.FocusedRowHandle;

            // Converts the grid row handle to the list index, since sorting or filtering in the
            // grid makes handles differ from table positions.
            if (m_dtTable.Rows[dataGrid_Animal.GetListIndexByRowHandle(idx)]["animal_no"].ToString() == "-1")
            {
                return;
            }

            DataRowView focusedRow = dataGrid_Animal.GetRow(idx) as DataRowView;
            if (focusedRow != null && focusedRow.Row.RowState == DataRowState.Unchanged)
                focusedRow.Row.SetAdded();

            dataGrid_Animal.View.Focus();
        }
        /// <summary>
        /// Acts only after the window has loaded and only when the column change came from Enter.
        /// </summary>
        private void dataGrid_Animal_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            if (this.IsLoaded == false)
                return;

            if (!Keyboard.IsKeyDown(Key.Return) && !(dataGrid_Animal.IsEnterKeyPressed == true))
                return;

            IsTabStopColumn(e.NewColumn.FieldName);
        }
        /// <summary>
        /// The three result accessors delegate to the helper; GetResultTable returns the table
        /// filled by DataSelect.
        /// </summary>
        public DataRow GetResultRow()
        {
            return m_helper.GetResultRowCommon();
        }
        public DataTable GetResultTable()
        {
            return m_helper.SelectedDataTable;
        }
        public string GetResultCallType()
        {
            return m_helper.CallType;
        }

        /// <summary>
        /// A field is a tab stop unless the column is missing or its AllowEditing is explicitly
        /// False; Default and True both count.
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            bool result = true;
            if (dataGrid_Animal.Columns[_fieldName] == null)
                return false;

            if ((DevExpress.Utils.DefaultBoolean)dataGrid_Animal.Columns[_fieldName].GetValue(DevExpress.Xpf.Grid.ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False)
                result = false;

            return result;
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            DataAdd();

        }
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            DataEdit(dataGrid_Animal.View.FocusedRowHandle);
        }
        private bool DataAdd()
        {
            return true;
        }
        private bool DataEdit(int _rowHandle)
        {
            return true;
        }
        #region - 클릭이벤트: 입력필드에서의 키다운 이벤트
        /// <summary>
        /// Enter in a filter box runs the query in place of moving focus.
        /// </summary>
        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnQuery.PerformClick();
                e.Handled = true;
            }
        }

        #endregion
        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup);
        }
        /// <summary>
        /// A left double-click acts as the Select button; other mouse buttons do nothing.
        /// </summary>
        private void tableView_Animal_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
                return;

            btnSelect.PerformClick();
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// The initial selection has no removed items, so only later user changes requery.
        /// </summary>
        private void cmbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            btnQuery.PerformClick();
        }
        private void txtSearchBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnQuery.PerformClick();
                e.Handled = true;
            }
        }
        #region - 윈도우가 나타날 때 Binding 하기:  Window_ContentRendered
        /// <summary>
        /// 윈도우가 나타날 때 Binding 하기
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // First query runs after rendering, so the window appears before the data loads.
            GridLoad();
        }

        #endregion

        #region - 주 행에서 찾기창에서 선택한 행을 불러옴:  SeletedDataImport
        /// <summary>
        /// 주 행에서 찾기창에서 선택한 행을 불러옴.
        /// </summary>
        /// <param name="rowv"></param>
        /// <param name="iType"></param>
        private bool SeletedDataImport(DataRowView rowv, int iType)
        {
            if (rowv == null)
                return false;
            string skey;
            
            int j = 0;

            DataTable findDatable = m_helper.m_dtTable;
            skey = m_helper.SelectedDataTable.Rows[0]["code"].ToString();
            // Weight is quantity times product weight, e.g. 4 × 2.5 = 10, written to row 0 of the
            // selection table after the import.
            double dWeight = double.Parse(rowv.Row["qty"].ToString()) * double.Parse(rowv.Row["prod_wt"].ToString());

            if (skey == null)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return false;
            }

            if (j == 0)
            {
                ImportRow(findDatable, skey);
                m_helper.SelectedDataTable.Rows[0]["weight"] = dWeight;
            }
            return true;
        }

        #endregion
        #region - Importrow 처리:  ImportRow
        /// <summary>
        /// Importrow 처리
        /// </summary>
        /// <param name="findDatable"></param>
        /// <param name="code"></param>
        private void ImportRow(DataTable findDatable, string code)
        {
            // Looks the code up through the table's primary key and, when found, appends its
            // values to the selection table; an unknown code adds nothing.
            DataRow dr = findDatable.Rows.Find(code);

            if (dr != null && dr.Table.Rows.Count > 0)
            {
                m_helper.SelectedDataTable.Rows.Add(dr.ItemArray);
            }
        }

        #endregion

        /// <summary>
        /// The date range is enabled only for index 1, the sent-rows case that GridLoad filters by
        /// date, and the query reruns on each user change.
        /// </summary>
        private void cmbReportType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            if (cmbReportType.SelectedIndex == 1)
            {
                dtpdDate.IsEnabled = true;
            }
            else
            {
                dtpdDate.IsEnabled = false;
            }
            btnQuery.PerformClick();
        }
    }
}

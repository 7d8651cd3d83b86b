/*
 * A WPF find dialog that lists UDI stock rows joined with their product master rows in a
 * DevExpress grid. The user either returns one row with an edited quantity, or reads a UDI code
 * from the search box to return a matching product. The constructor wires a FindWindowHelper to
 * the grid, the db object and a FindSetupWindow, and Window_Loaded registers the search fields.
 * Window_ContentRendered runs GridLoad, whose SQL fragments the helper runs into
 * m_helper.m_dtTable, and then acts on what the helper reports. DataSelect and DataAdd fill
 * m_helper.SelectedDataTable, which callers read through the IFindWindow result methods.
 * RenlevikErrDialog, declared alongside, is a read-only grid that shows a table and summary
 * message supplied by its caller.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using System.ComponentModel;

using MjLib;
using J3Main.BaseClasses;
using J3Main.DbObject;

namespace J3Main {
    /// <summary>
    /// LoadRenlevikUdiListWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class LoadRenlevikUdiListWindow : Window, IFindWindow
    {
        /// <summary>
        /// Caller parameters; a default Params replaces a null or wrongly typed argument, so later
        /// reads of Ocode and FindText always have an object.
        /// </summary>
        private Params m_parms;
        private RenlevikStdCdInfoUDITable m_dbObject = null;

        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;
        private FindWindowHelper m_helper = null;
        private MjWpfForms.FindSetupWindow m_FindSetupWindow = null;

        /// <summary>
        /// Params.Ocode when it is positive, otherwise the logged-in user's office code.
        /// </summary>
        private int m_iOcode = 0;
        public DataTable m_dtTable { get; set; }

        /// <summary>
        /// Set only by DataAdd, to the UDI string parsed by m_modmdeq.
        /// </summary>
        public string Selected_Udi_No;
        public DataRow Selected_row;
        public ModRenlevik m_modmdeq = null;

        /// <summary>
        /// m_cfgForm must be created first, because the grid config and the find-setup config both
        /// derive their IDs from it, and the helper needs every object built before it.
        /// </summary>
        public LoadRenlevikUdiListWindow(object _parms) {
            InitializeComponent();

            if (_parms == null || !(_parms is Params))
                m_parms = new Params();
            else
                m_parms = (Params)_parms;

            m_dbObject = new RenlevikStdCdInfoUDITable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_dtTable = null;

            // The find-setup settings are stored under the form ID plus "_FindSetup", apart from
            // the form's own settings.
            m_FindSetupWindow = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));

            m_helper = new FindWindowHelper(this, dataGrid_Renlevik, "Udi", m_dbObject, m_FindSetupWindow, m_cfgForm);
            // A positive Ocode from the caller takes priority; zero or a negative value falls back
            // to the login office.
            if (m_parms.Ocode > 0)
                m_iOcode = m_parms.Ocode;
            else
                m_iOcode = GVar.LoginUser.OfficeCode;

            m_modmdeq = ModRenlevik.Instance;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // If the common load step fails, the window closes before any search field is
            // registered.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false) {
                Close();
                return;
            }

            InitSpread();
            // The product name and norm fields match with LIKE while the UDI field needs an exact
            // match; LoadRecentSetting runs only after all three are registered.
            m_FindSetupWindow.AddA("pm.name", Properties.Resources.Str00086, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("pm.norm", Properties.Resources.Str00083, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("us.udi ", "Udi", MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this;

            dataGrid_Renlevik.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            // The stored value is compared as text, so any value other than false.ToString() ticks
            // the zero-stock box.
            if (m_cfgForm.GetValue("재고0이하제외", false.ToString()) == false.ToString())
                this.chkViewZero.IsChecked = false;
            else
                this.chkViewZero.IsChecked = true;
            this.txtFind.Text = m_parms.FindText;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            // Only a bare F5 reruns the query; F5 with a modifier passes through.
            if (e.Key == Key.F5 && e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                Modules.ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void InitSpread() {
            dataGrid_Renlevik.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.MULTI_SELECT);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e) {
            GridLoad();
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e) {
            DataSelect();
        }

        /// <summary>
        /// Returns false and keeps the window open unless the focused row exists and its qty cell
        /// is filled in. It then copies that single row into a fresh SelectedDataTable, replacing
        /// qty with the edited value, sets DialogResult and closes.
        /// </summary>
        private bool DataSelect() {
            if (dataGrid_Renlevik.SelectedItems != null)
            {
                var array = dataGrid_Renlevik.SelectedItems.Cast<DataRowView>().ToArray();
            }

            int rowhandle = this.tableView_Renlevik.FocusedRowHandle;
            if (rowhandle < 0) {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return false;
            }

            DataRowView rowv = dataGrid_Renlevik.GetRow(rowhandle) as DataRowView;
            if (rowv == null) {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return false;
            }
            // The check is on text, so only an empty cell or exactly "0" is rejected.
            if (string.IsNullOrEmpty(rowv["qty"].ToString()) || rowv["qty"].ToString() == "0") {
                MessageBox.Show("선택한 UDI의 수량을 입력해 주십시오.");
                return false;
            }

            int dataRow = dataGrid_Renlevik.View.FocusedRowHandle;
            if (dataRow < 0) {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return false;
            }
            // The visual row handle is turned into the DataTable list index, since they differ
            // once the grid is sorted or grouped.
            DataRow v = m_helper.m_dtTable.Rows[dataGrid_Renlevik.GetListIndexByRowHandle(dataGrid_Renlevik.View.FocusedRowHandle)];

            // Clone copies the columns but no rows, so after the import the selected row is always
            // Rows[0].
            m_helper.SelectedDataTable = m_helper.m_dtTable.Clone();

            string strKey = m_helper.GetRowKey(dataRow);
            // For example a qty cell of "3" gives 3.0, which overwrites the imported row's qty
            // below.
            double fqty = double.Parse(v["qty"].ToString());
            // With no key the window closes without DialogResult being set to true.
            if (strKey == null) {
                Close();
                return false;
            }

            // Rows.Find looks the row up by the primary key of m_helper.m_dtTable.
            m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(strKey));
            m_helper.SelectedDataTable.Rows[0]["qty"] = fqty;

            this.DialogResult = true;
            Close();

            return true;
        }

        /// <summary>
        /// Builds the base SELECT and a WHERE fragment whose clauses each start with " AND ". The
        /// helper joins them with the find text, the search limit and the sort. Each row gets qty 1
        /// as its starting quantity, and stock_current repeats c_qty.
        /// </summary>
        private bool GridLoad() {

            String strSql = string.Empty;
            String strWhere = string.Empty;
            String strSort = string.Empty;

            strSql += "SELECT us.midx AS code";
            strSql += ", us.midx as udicode ";
            strSql += ", us.udi ";
            strSql += ", us.ocode ";
            strSql += ", us.scode ";
            strSql += ", pm.code AS pcode ";
            strSql += ", pm.name ";
            strSql += ", pm.norm ";
            strSql += ", 1 as ccode ";
            strSql += ", 1 AS qty ";
            strSql += ", us.c_qty";
            strSql += ", pm.unit ";

            strSql += ", us.lotno ";
            strSql += ", us.itemseq ";
            strSql += ", us.manufym ";
            strSql += ", us.timelimit ";

            strSql += ", c_qty AS stock_current ";

            strSql += " FROM udi_stock AS us ";
            strSql += " INNER JOIN product_m AS pm ";
            strSql += " ON us.pcode = pm.code ";

            // Quotes in user text are doubled before the text goes inside the LIKE pattern, e.g.
            // O'Neil becomes O''Neil.
            if (txtPname.Text != string.Empty)
                strWhere += string.Format(" AND pm.name LIKE '%{0}%'", SqlEscape(txtPname.Text));

            if (txtPnorm.Text != string.Empty)//규격
                strWhere += string.Format(" AND pm.norm LIKE '%{0}%'", SqlEscape(txtPnorm.Text));

            // The zero-stock filter reads the stored setting rather than the checkbox.
            // chkViewZero_Click writes that setting before it requeries, which keeps the two in
            // step.
            if (bool.Parse(m_cfgForm.GetValue("재고0이하제외", false.ToString())))
            {
                strWhere += " AND us.c_qty > 0";
            }

            strSort = " us.midx";

            m_helper.RefreshSheetCommon(strSql, strWhere, txtFind.Text, searchLimitBox, true, strSort);
            return true;
        }

        /// <summary>
        /// Doubles each single quote, e.g. a'b gives a''b; null stays null.
        /// </summary>
        private static string SqlEscape(string _value) {
            return _value == null ? null : _value.Replace("'", "''");
        }

        /// <summary>
        /// The owned find-setup window is closed first, then the form settings and the grid layout
        /// are saved.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e) {
            m_FindSetupWindow.Close();
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid_Renlevik.MjSaveLayout();
        }

        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e) {

        }

        private void CellButtonClick() {
            if (dataGrid_Renlevik.View.FocusedRowHandle < 0) return;

            int iRowhandle = dataGrid_Renlevik.View.FocusedRowHandle;
            if (m_dtTable.Rows[iRowhandle]["animal_no"].ToString() == "-1")
                return;

            if (m_dtTable.Rows.Count > 0)
                m_dtTable.Rows[m_dtTable.Rows.Count - 1].SetAdded();

            dataGrid_Renlevik.View.Focus();
        }

        /// <summary>
        /// Acts only when the column change comes from the Enter key, whether pressed now or
        /// flagged by the grid.
        /// </summary>
        private void dataGrid_Renlevik_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e) {
            if (!IsLoaded) return;

            if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.Return) == false && dataGrid_Renlevik.IsEnterKeyPressed == false)
                return;

            IsTabStopColumn(e.NewColumn.FieldName);
        }

        /// <summary>
        /// The IFindWindow results all come from the helper's state.
        /// </summary>
        public DataRow GetResultRow() {
            return m_helper.GetResultRowCommon();
        }

        public DataTable GetResultTable() {
            return m_helper.SelectedDataTable;
        }

        public string GetResultCallType() {
            return m_helper.CallType;
        }

        /// <summary>
        /// True for a column that exists and whose AllowEditing is not True; false for a missing or
        /// editable column.
        /// </summary>
        private bool IsTabStopColumn(string _fieldName) {
            bool bResult = true;

            if (dataGrid_Renlevik.Columns[_fieldName] == null)
                return false;

            if (dataGrid_Renlevik.Columns[_fieldName].AllowEditing == DevExpress.Utils.DefaultBoolean.True)
                bResult = false;

            return bResult;
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e) {
            DataAdd();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e) {
            DataEdit(dataGrid_Renlevik.View.FocusedRowHandle);
        }

        /// <summary>
        /// m_modmdeq.ReadUDI parses txtFind.Text. On failure DialogResult becomes false, which ends
        /// a modal dialog. On success the product whose udi_di equals the parsed UDI-DI is loaded,
        /// with qty 1 and the full UDI string as its udi column. If no product matches, it returns
        /// false and leaves DialogResult unchanged. Otherwise the first row becomes Selected_row
        /// and the whole result becomes SelectedDataTable.
        /// </summary>
        private bool DataAdd() {
            string strSql = string.Empty;

            if (m_modmdeq.ReadUDI(txtFind.Text, BizMode.BUY, 14) == false)
            {
                this.DialogResult = false;
                return false;
            }

            // Both values from the reader are quote-escaped before they are put into the SQL text.
            strSql = string.Format(" SELECT m.code as pcode, m.name, 1 as qty, '{0}' as udi", SqlEscape(m_modmdeq.m_UDI));
            strSql += " FROM product_m AS m";
            strSql += string.Format(" WHERE m.udi_di = '{0}'", SqlEscape(m_modmdeq.m_UDI_Di));

            DataTable dt = GVar.Db.GetDataTable(strSql, true, false);

            if (dt == null || dt.Rows.Count == 0)
            {
                return false;
            }

            Selected_row = dt.Rows[0];
            
            Selected_Udi_No = m_modmdeq.m_UDI;
            m_helper.SelectedDataTable = dt;
            

            this.DialogResult = true;          
            return true;
        }

        private bool DataEdit(int _rowHandle) {
            return true;
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e) {
            // Enter in the find box reruns the query, and the key is marked handled so no other
            // handler sees it.
            if (e.Key == Key.Enter) {
                Modules.ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e) {
            m_FindSetupWindow.ShowDialog(btnFindSetup);
        }

        /// <summary>
        /// Only a left-button double click confirms, by pressing btnSelect.
        /// </summary>
        private void tableView_Renlevik_RowDoubleClick(object sender, RowDoubleClickEventArgs e) {
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
                return;

            Modules.ControlsUtil.PerformClick(btnSelect);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        /// <summary>
        /// Changing the type selection reruns the query straight away.
        /// </summary>
        private void cmbType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            Modules.ControlsUtil.PerformClick(btnQuery);
        }

        private void txtSearchBox_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Enter) {
                Modules.ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        /// <summary>
        /// The grid is loaded before FormShownCommon runs, so a SELECTED result can act on the
        /// loaded rows. The result either closes the window, selects the focused row or adds a
        /// product.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e) {
            GridLoad();
            switch (m_helper.FormShownCommon(m_parms)) {
                case FindWindowHelper.FindResult.CLOSE:
                Close();
                break;

                case FindWindowHelper.FindResult.SELECTED:
                DataSelect();
                break;

                case FindWindowHelper.FindResult.SHOW_ADDNEW:
                DataAdd();
                break;
            }
        }

        /// <summary>
        /// Reads the row's key through m_dbObject.KeyField and its qty, then copies the matching
        /// row through ImportRow.
        /// </summary>
        private bool SeletedDataImport(DataRowView rowv, int iType) {
            if (rowv == null) return false;

            string strKey;
            int iIndex = 0;

            DataTable dtFind = m_helper.m_dtTable;
            strKey = rowv.Row[m_dbObject.KeyField].ToString();
            double qty = Double.Parse(rowv.Row["qty"].ToString());
            if (strKey == null) {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return false;
            }

            if (iIndex == 0)
                ImportRow(dtFind, strKey);

            return true;
        }

        /// <summary>
        /// Looks the code up by primary key and appends a copy of its values. SelectedDataTable
        /// must already exist with matching columns.
        /// </summary>
        private void ImportRow(DataTable findDatable, string code) {
            DataRow row = findDatable.Rows.Find(code);

            if (row != null) {
                if (row.Table.Rows.Count > 0)
                    m_helper.SelectedDataTable.Rows.Add(row.ItemArray);
            }
        }

        /// <summary>
        /// Enter confirms the selection only in the qty column; in other columns the grid handles
        /// it.
        /// </summary>
        private void dataGrid_Renlevik_PreviewKeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Enter)
            {
                if (dataGrid_Renlevik.CurrentColumn.FieldName == "qty")
                {
                    Modules.ControlsUtil.PerformClick(btnSelect);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Saves the tick state under the same key GridLoad reads, then raises btnQuery's Click
        /// event to requery with the new filter.
        /// </summary>
        private void chkViewZero_Click(object sender, RoutedEventArgs e) {
            m_cfgForm.SetValue("재고0이하제외", this.chkViewZero.IsChecked.ToString());
            this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        /// <summary>
        /// By default Midx is 0 and adding new rows is not allowed; the find text is passed to the
        /// base class.
        /// </summary>
        public class Params : FindWindowParamsBase
        {
            public int Midx { get; set; } //Midx
            public bool IsShowHiddenData { get; set; } //숨김 데이타 보여줌
            public string Udi { get; set; }
            public int Ocode { get; set; }
            public Params(string _findText = "")
                : base(_findText, "")
            {
                Midx = 0;
                IsAllowAddNew = false;
            }
        }
    }

    /// <summary>
    /// RenlevikErrDialog.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class RenlevikErrDialog : Window
    {
        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;

        public int m_iDialogType = 0;

        /// <summary>
        /// The caller sets m_dtTable and m_TotalMsg before showing the window; RefreshSheet binds
        /// them on load.
        /// </summary>
        public DataTable m_dtTable { get; set; }
        public string m_TotalMsg { get; set; } 
    

        public RenlevikErrDialog() {
            InitializeComponent();

            // The grid config ID derives from the form config, so the form config must be created
            // first.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_dtTable = null;            
        }

        /// <summary>
        /// A failed common load closes the window before the grid is styled or bound.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false) {
                Close();
                return;
            }

            InitSpread();
            RefreshSheet();

            btnSelect.Focus();
        }

        private void InitSpread() {
            // VIEW style is used here, unlike the multi-select grid in the find window.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
        }

        /// <summary>
        /// Window settings are saved before the grid layout, on every close.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e) {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// Binds the caller's table to the grid and shows the summary text in labTotal.
        /// </summary>
        private void RefreshSheet() {
            dataGrid1.ItemsSource = m_dtTable;

            labTotal.Content = m_TotalMsg;
        }

        /// <summary>
        /// Setting DialogResult true closes the modal dialog and reports confirmation to the
        /// caller.
        /// </summary>
        private void btnSelect_Click(object sender, RoutedEventArgs e) {          
            DialogResult = true;
        }

      

    }
}

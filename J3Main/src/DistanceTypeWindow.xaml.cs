/*
 * Lists distance types in a searchable grid and lets the caller pick one, add one, edit one or
 * delete an unused one. FindWindowHelper runs the query, row lookup and selection; this class
 * supplies the SELECT text, the hidden-row filter and the search fields. Add and edit open
 * DistanceTypeSaveWindow as a modal dialog, and only the affected row is then reloaded through
 * RefreshSheetRow. Selecting a row copies its code, name and distance into the public fields. The
 * GetResult methods return what the helper stored at selection.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.BaseClasses;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// DistanceTypeWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DistanceTypeWindow : Window, IFindWindow
    {
        #region Public class
        /// <summary>
        /// Search parameters: hidden rows are left out by default, and IsFindYN is true only when
        /// find text was given.
        /// </summary>
        public class Params : FindWindowParamsBase
        {
            /// <summary>
            /// Defaults to false in the constructor, so a caller must set it after construction for
            /// RefreshSheet to drop the hidden = 0 filter and show hidden entries.
            /// </summary>
            public bool IsShowHiddenData { get; set; }
            public bool IsFindYN { get; set; }


            public Params(String _findText = "")  : base(_findText)
            {
                IsShowHiddenData = false;
                if (String.IsNullOrEmpty(_findText)) IsFindYN = false;
                else IsFindYN = true;
            }
        }
        #endregion

        #region Private Field

        /// <summary>
        /// Taken from the constructor argument; its FindText seeds txtFind in InitControls, and it
        /// is passed to FormShownCommon when the content is first rendered.
        /// </summary>
        private Params m_parms;
        private FindWindowHelper m_helper;
        /// <summary>
        /// Created in the constructor with its own config key (the form ID plus "_FindSetup"),
        /// given its search fields in InitControls and closed together with this window.
        /// </summary>
        private FindSetupWindow m_FindSetupWindow;
        private DistanceTypeTable m_dbObject;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        #endregion

        #region Public Field
        /// <summary>
        /// Filled by DataSelect from the focused grid row; they stay at their defaults, or at an
        /// earlier selection, if no row was focused.
        /// </summary>
        public double dist;
        public int dist_code;
        public string dist_name;
        #endregion

        #region Constructors
        public DistanceTypeWindow(Object _parms)
        {
            InitializeComponent();

            // Anything that is not a Params, including null, falls back to default parameters.
            if (_parms == null || !(_parms is Params)) m_parms = new Params();
            else m_parms = (Params)_parms;

            String formName = this.GetType().Name;
           
            m_dbObject = new DistanceTypeTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(formName, 1);
            // The grid config is keyed by the form config's ID, so the column layout is stored per
            // form.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
            // The helper gets the grid, the table object, the search setup and the form config,
            // and does the querying, key lookup and selection used throughout this window.
            m_helper = new FindWindowHelper(this, dataGrid1, Properties.Resources.Str01781, m_dbObject, m_FindSetupWindow, m_cfgForm);
                
        }
        #endregion

        #region Event Handlers
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls returns false only when WindowLoadedCommon fails, and then the window
            // closes before anything is queried.
            if (!InitControls()) Close();
        }        
        private void InitSpread()
        {
            // 컬럼 스타일 설정
            this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
        }
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Passing true marks this as the first query, which RefreshSheetCommon receives along
            // with the search limit box.
            RefreshSheet(true);

            // The grid is filled before FormShownCommon decides whether to close, select, add or
            // stay open as a dialog.
            switch (m_helper.FormShownCommon(m_parms, ""))
            {
                case FindWindowHelper.FindResult.CLOSE:
                    Close();
                    return;
                case FindWindowHelper.FindResult.SELECTED:
                    DataSelect();
                    return;
                case FindWindowHelper.FindResult.SHOW_ADDNEW:
                    // The add path always closes the window; only admins get the add dialog, and
                    // its result is selected only when the save succeeded.
                    if (GVar.LoginUser.IsAdminOrOfficeAdmin)
                    {
                        if (DataAdd()) DataSelect();
                    }
                    Close();
                    return;

                case FindWindowHelper.FindResult.SHOW_DIALOG: return;
            }
        }
        /// <summary>
        /// Closing first shuts the search setup window, because it is owned by this window (its
        /// Owner is set in InitControls).
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            m_FindSetupWindow.Close();
            GMod.WindowClosingCommon(this, m_cfgForm);

            // The grid's column layout is saved on every close.
            dataGrid1.MjSaveLayout();
        }
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each of F2 to F5 works only without modifier keys and goes through PerformClick on
            // its button, so the key runs the same handler as a mouse click; any other key or
            // modified key falls through unhandled.
            switch (e.Key)
            {
                case Key.F2: if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnAdd);
                        e.Handled = true;
                    }
                    return;
                case Key.F3: if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnEdit);
                        e.Handled = true;
                    }
                    return;
                case Key.F4: if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    return;
                case Key.F5: if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    return;
            }
        }
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet(false);
        }
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            DataSelect();
        }
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            DataAdd();
        }
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // Edit works on the focused row; DataEdit shows a message when no key can be read for
            // it.
            DataEdit(dataGrid1.View.FocusedRowHandle);
        }
        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left double-click selects, and it goes through btnSelect like the Enter key.
            if (e.ChangedButton != MouseButton.Left) return;
            ControlsUtil.PerformClick(btnSelect);
        }
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marking Enter handled keeps the grid from processing the key itself after the
            // selection has been triggered.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnSelect);
                e.Handled = true;
            }
        }
        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }
        #endregion

        #region Private Methods
        private bool InitControls()
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) return false;

            
            #region 조회설정
            // Code is matched with EQUAL and registered through AddN; name and remarks are matched
            // with LIKE and registered through AddA. LoadRecentSetting runs after all three fields
            // are added.
            this.m_FindSetupWindow.AddN("a.code", Properties.Resources.Str00270, FindSetupWindow.OperatorType.EQUAL, true);
            this.m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00681, FindSetupWindow.OperatorType.LIKE, true);
            this.m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE, false);
            this.m_FindSetupWindow.LoadRecentSetting();
            #endregion

            m_FindSetupWindow.Owner = this;
            // Restore control last setting
            this.txtFind.Text = m_parms.FindText;
            this.searchLimitBox.Setting(m_cfgForm);
            
            InitSpread();
            

            // For users who are not admins the add and edit buttons are collapsed; the delete
            // button is left as it is.
            if (!GVar.LoginUser.IsAdminOrOfficeAdmin)
            {
                this.btnAdd.Visibility = Visibility.Collapsed;
                this.btnEdit.Visibility = Visibility.Collapsed;
            }
            return true;
        }
        /// <summary>
        /// Only the SELECT and FROM parts are built here; RefreshSheet and RefreshSheetRow both
        /// reuse this text, so a changed column list affects the full query and the single-row
        /// reload alike.
        /// </summary>
        private String GetSqlSelect()
        {
            String strSelect = string.Empty;

            strSelect += "SELECT a.* ";
            strSelect += " FROM distance_type AS a";
            return strSelect;
        }
        private void RefreshSheet(Boolean _isFirstQuery = false)
        {
            String strWhere = String.Empty;


            if (this.m_parms.IsShowHiddenData == false)
            {
                // The fragment starts with AND and is handed to RefreshSheetCommon. With default
                // Params the condition is " AND a.hidden = 0"; with IsShowHiddenData true it stays
                // empty.
                strWhere += " AND a.hidden = 0";
            }

            m_helper.RefreshSheetCommon(GetSqlSelect(), strWhere, this.txtFind.Text, this.searchLimitBox, _isFirstQuery);
        }
        private void RefreshSheetRow(String _code, SaveMode _savemode)
        {
            // Reloads only the row with this code, using the same SELECT as the full query.
            m_helper.RefreshSheetRowCommon(GetSqlSelect(), _code, _savemode);
        }
        private bool DataSelect()
        {

            // If no row is focused the dist fields keep their previous values, but
            // DataSelectCommon still runs.
            DataRowView datarow = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;

            if (datarow != null)
            {
                dist_code = Convert.ToInt32(datarow["code"]);
                dist_name = datarow["name"].ToString();
                dist = Convert.ToDouble(datarow["dist"]);
            }
            return m_helper.DataSelectCommon();
        }
        private bool DataAdd()
        {
            DistanceTypeSaveWindow f = new DistanceTypeSaveWindow(SaveMode.ADDNEW);
            // The add dialog is owned by this window's owner, while the edit dialog is owned by
            // this window.
            f.Owner = this.Owner;
            f.CallerHandler = SaveWindowHandler;
            // Any dialog result other than true (cancel or a plain close) returns false and skips
            // the refresh.
            if (f.ShowDialog() != true) return false;
            // Code holds the last inserted code; in continue mode earlier rows were already
            // refreshed through SaveWindowHandler.
            string keyValue = f.Code;
           
            // SaveMode.VIEW is passed here, while SaveWindowHandler passes ADDNEW for the same
            // kind of row.
            this.RefreshSheetRow(keyValue, SaveMode.VIEW);
            
            return true;
        }
        private bool DataEdit(int _rowHandle)
        {
            string keyValue = m_helper.GetRowKey(_rowHandle);            

            // A null key means the helper found no key for the focused row handle.
            if (keyValue == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return false;
            }

            // Code "0" is refused for editing with an information message.
            if (keyValue.Equals("0"))
            {
                MsgBox.ShowInformation(Properties.Resources.Str04471);
                return false;
            }

            DistanceTypeSaveWindow f = new DistanceTypeSaveWindow(SaveMode.EDIT);
            f.Owner = this;
            f.Code = keyValue;
            // The row is reloaded only after a save that set DialogResult to true, which keeps the
            // grid unchanged on cancel.
            if (f.ShowDialog() != true) return false;
            RefreshSheetRow(keyValue, SaveMode.VIEW);
            return true;
        }
        private bool DataDel(int _rowHandle)
        {
            string keyValue = m_helper.GetRowKey(_rowHandle);
            
            if (keyValue == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return false;
            }
            int code;
            // The key is parsed to int so only a number is concatenated into the usage query; a
            // non-numeric key quietly returns false.
            if (!int.TryParse(keyValue, out code)) return false;
            // Usage is counted on driving_record.business_code matching this code; any count above
            // zero blocks deletion.
            string select = "SELECT count(business_code) FROM driving_record WHERE business_code = " + code;

            // The scalar is converted to int; a count of zero lets the confirmation question
            // appear, and anything above zero shows the message box and stops.
            if (Convert.ToInt32(GVar.Db.ExecuteScalarObject(select)) > 0)
            {
                MessageBox.Show("해당 내역은 사용내역이 있어 삭제할 수 없습니다.");
                return false;
            }
            else
            {
                if (MsgBox.ShowYesNo("해당 내역을 삭제하시겠습니까?", "", false) == MessageBoxResult.Yes)
                {
                    // The whole sheet is reloaded after a delete, where add and edit refresh only
                    // the affected row.
                    m_dbObject.DeleteRow(keyValue, false);
                    RefreshSheet();
                }
            }
            
            // Returns true also when the user answers No, so true means only that the usage check
            // passed.
            return true;
        }
        #endregion

        #region Public Method
        public System.Data.DataRow GetResultRow()
        {
            // Each result getter returns what the helper recorded during selection, so it is
            // meaningful only after DataSelect has run.
            return m_helper.GetResultRowCommon();
        }
        public DataTable GetResultTable()
        {
            return m_helper.SelectedDataTable;
        }
        public String GetResultCallType()
        {
            return m_helper.CallType;
        }
        #endregion

        private void SaveWindowHandler(String _code, SaveMode _saveMode)
        {
            // Called by the save dialog after every successful insert, including each
            // continue-mode save, so new rows show up in the grid before the dialog closes.
            RefreshSheetRow(_code, SaveMode.ADDNEW);
        }
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Delete works on the focused row; DataDel shows a message when no key is found for
            // it.
            DataDel(dataGrid1.View.FocusedRowHandle);
        }
    }
}

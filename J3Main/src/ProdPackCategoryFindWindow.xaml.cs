/*
 * Runs a search dialog over pack codes, reading from one of two tables chosen by the icateIndex
 * parameter. The constructor fixes the table name. Window_Loaded sets up the grid and the search
 * fields. Window_ContentRendered runs the first query and then acts on the helper's decision:
 * close, select, add and then select, or stay open. Querying, row selection and result storage are
 * delegated to FindWindowHelper, which callers read through the IFindWindow methods. Adding and
 * editing open ProdPackCategorySaveWindow on the same table and then refresh only the affected
 * row.
 */
using MjLib;
using MjWpfForms;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjWpfControls;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main.UserControls;

namespace J3Main
{
    /// <summary>
    /// 포장단위 검색창
    /// </summary>
    public partial class ProdPackCategoryFindWindow : Window, IFindWindow
    {
        #region Fields

        /// <summary>
        /// Never null after the constructor: a null or wrongly typed argument is replaced by
        /// default Params.
        /// </summary>
        private ProdPackCategoryFindWindow.Params m_parms;
        private FindWindowHelper m_helper;
        private FindSetupWindow m_FindSetupWindow;
        private ProdPackCategoryTable m_dbObject;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        #endregion


        public ProdPackCategoryFindWindow(object _parms)
        {
            InitializeComponent();

            // 생성자 매개변수
            if (_parms == null || !(_parms is ProdPackCategoryFindWindow.Params))
                m_parms = new ProdPackCategoryFindWindow.Params();
            else
                m_parms = (ProdPackCategoryFindWindow.Params)_parms;

            // The runtime class name is the key for this form's stored user configuration, so
            // renaming the class changes which settings are read.
            string clsName = this.GetType().Name;
            m_dbObject = new ProdPackCategoryTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(clsName, 1);
            // The grid layout is keyed by the form config ID. The search setup uses the same ID
            // with "_FindSetup" appended.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1)); ;

            m_helper = new FindWindowHelper(this, this.dataGrid1, Properties.Resources.Str01333, m_dbObject, m_FindSetupWindow, m_cfgForm);

            // An icateIndex of 0 selects pack_description, and any other value, for example 1,
            // selects pack_material. TableName must be set here, because GetSqlSelect and both
            // save windows read it.
            if (m_parms.icateIndex == 0) {
                m_dbObject.TableName = "pack_description";
            } else {
                m_dbObject.TableName = "pack_material";
            }
        }


        #region Events.
        
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (false == GMod.WindowLoadedCommon(this, m_cfgForm))
                { Close(); return; }
			// The search limit box is configured before the first query, which runs later in
			// Window_ContentRendered.
			searchLimitBox.Setting(m_cfgForm);

            InitSpread();
			// Two search fields are registered: code by equality and name by LIKE.
			// LoadRecentSetting runs after both are added.
			m_FindSetupWindow.AddN("a.code", Properties.Resources.Str00270, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.name", "코드명", FindSetupWindow.OperatorType.LIKE, true);

            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this;
            // Copying the caller's text here lets the first query in Window_ContentRendered filter
            // by it.
            txtFind.Text = m_parms.FindText;
        }

        /// <summary>
        /// 스프레드 화면 그리기 전에 초기설정
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.CHECKLIST, MjDataGrid.CustomSummaryType.SUM);

            // 그리드 콤보박스(공용) - 등록자, 수정자
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            // Each combo box gets the list from its own call.
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The first query runs once the window has rendered, flagged as the first query,
            // before FormShownCommon decides what to do next.
            RefreshSheet(true);

            switch (m_helper.FormShownCommon(m_parms))
            {
                case FindWindowHelper.FindResult.CLOSE:       Close(); break;
                case FindWindowHelper.FindResult.SELECTED:    DataSelect(); break;
                // Opens the add dialog and selects the new row only when it was saved. The window
                // closes either way.
                case FindWindowHelper.FindResult.SHOW_ADDNEW: 
                    if (DataAdd()) DataSelect(); 
                    Close();
                    break;
                case FindWindowHelper.FindResult.SHOW_DIALOG:  break;    // 창이 열림
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Order: close the search setup window, run the shared closing routine, then save the
            // grid layout.
            m_FindSetupWindow.Close();
            GMod.WindowClosingCommon(this, m_cfgForm);
            this.dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // F2 adds, F3 edits and F5 queries, each only with no modifier keys. F4 is matched
                // but does nothing and leaves the event unhandled.
                case Key.F2: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(this.btnAdd); e.Handled = true; } break;
                case Key.F3: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(this.btnEdit); e.Handled = true; } break;
                case Key.F4: break;
                case Key.F5: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(this.btnQuery); e.Handled = true; } break;
            }
        }

        #endregion


        #region Handler.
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
            // Editing acts on the focused row. DataEdit shows a message when that row yields no
            // key.
            DataEdit(dataGrid1.View.FocusedRowHandle);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(this.btnFindSetup, System.Windows.HorizontalAlignment.Center);
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click selects; any other button does nothing.
            if (e.ChangedButton != MouseButton.Left) return;
            ControlsUtil.PerformClick(this.btnSelect);
        }
        #endregion

        #region Textbox event.
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // grid가 선택된 상태에서 Enter를 누르면 data Select한다
            if (e.Key == Key.Enter)
            { e.Handled = true; ControlsUtil.PerformClick(this.btnSelect); }
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;
            }
        }
        #endregion
        /// <summary>
        /// 선택된 자료를 selectedDataTable에 담아 반환한다.
        /// dataSelect 함수를 재구현하는 방법으로 사용자화
        /// </summary>
        private bool DataSelect()
        {
            // Returns the helper's result, and the helper keeps the selected rows for GetResultRow
            // and GetResultTable.
            return m_helper.DataSelectCommon();
        }


        #region Implement IFindWindow.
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
        #endregion

        #region refreshSheet.
        /// <summary>
        /// 조회
        /// </summary>
        private string GetSqlSelect()
        {
            string returnStr = string.Empty;

            // The statement has no WHERE clause. With icateIndex 0 it ends in "FROM
            // pack_description AS a". Filtering comes from what RefreshSheetCommon receives: the
            // find text and the limit box.
            returnStr += "SELECT "
                + "a.code, a.name, a.remarks,"
                + " a.data_created, a.data_creator, a.data_updated, a.data_updater"
                + " FROM " + this.m_dbObject.TableName + " AS a";

            return returnStr;
        }

        private void RefreshSheet(bool _isFirstQuery = false)
        {
            // No extra condition is passed, so only the find text and the limit box shape the
            // query.
            string findWhere = string.Empty;			
			m_helper.RefreshSheetCommon(GetSqlSelect(), findWhere, this.txtFind.Text, this.searchLimitBox, _isFirstQuery);
        }

        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            // Reuses the same SELECT to reload only the row with this code, instead of running the
            // whole query again.
            m_helper.RefreshSheetRowCommon(GetSqlSelect(), _code, _savemode);
        }
        #endregion

        #region Dataset등록 - DataAdd, 수정 DataEdit
        // 포장단위 등록창 show
        private bool DataAdd()
        {
            // 팝업창을 닫을 때 등록된 자료를 반환 받기 위해.                
            ProdPackCategorySaveWindow saveWindow = new ProdPackCategorySaveWindow(SaveMode.ADDNEW, this.m_dbObject.TableName);
            saveWindow.Owner = this;
            // If the dialog was not confirmed, nothing is refreshed and false is returned.
            if (saveWindow.ShowDialog() != true) return false;
            // The code is read after the dialog closes so the new row can be located and shown.
            string newRecNum = saveWindow.Code;

            RefreshSheetRow(newRecNum, SaveMode.ADDNEW);
            return true;
        }

        // 포장단위 수정, 상세창 show
        private bool DataEdit(int _rowHandle)
        {
            string code = m_helper.GetRowKey(_rowHandle);
            // A null key means no usable row, so a message is shown and no dialog opens.
            if (code == null) { MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT); return false; } // 수정할 자료를 선택하세요.

            ProdPackCategorySaveWindow editWindow = new ProdPackCategorySaveWindow(SaveMode.EDIT, this.m_dbObject.TableName);
            editWindow.Owner = this;
            // The code is set before ShowDialog so the edit window knows which record to open.
            editWindow.Code = code;
            if (editWindow.ShowDialog() != true) return false;

            RefreshSheetRow(code, SaveMode.EDIT);
            return true;
        }
        #endregion

        #region .Parameter class
        public class Params : FindWindowParamsBase
        {
            public Params (string _findText = "") : base(_findText)
            {
                // By default adding new codes is allowed and category 0 is used, which maps to
                // pack_description.
                this.IsAllowAddNew = true;
                this.icateIndex = 0;
            }

            // inner property (input & output)
            public int icateIndex { get; set; }
        }
        #endregion
        
        private void visibleSetOfOfflineMode()
        {            
            this.btnAdd.Visibility = Visibility.Collapsed;
            this.btnEdit.Visibility = Visibility.Collapsed;
        }
    }
}

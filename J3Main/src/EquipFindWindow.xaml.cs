/*
 * Provides an equipment lookup window: it queries equipment rows into a grid, lets the user pick
 * one or several, and hands the chosen rows back through the find-window interface. Most of the
 * shared work is delegated to a FindWindowHelper built in the constructor; this class supplies the
 * SQL, the searchable fields and the add/edit dialogs. The order is fixed: the constructor loads
 * configuration, Loaded registers search fields and styles the grid, ContentRendered runs the
 * first query and acts on the helper's verdict, and Closing saves layout. Administrators and
 * office administrators can also add or edit equipment and see the result refreshed in place.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Input;
using DevExpress.Data;
using DevExpress.Xpf.Grid;
using J3Main;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using Column = DevExpress.Xpf.Grid.GridColumn;
using TextBox = System.Windows.Controls.TextBox;
using Button = System.Windows.Controls.Button;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using MenuItem = System.Windows.Controls.MenuItem;

namespace J3Main
{
    /// <summary>
    /// EquipFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class EquipFindWindow : Window, J3Main.BaseClasses.IFindWindow
    {
        #region Fields

        /// <summary>
        /// Call options; never null after construction because a missing or wrongly typed argument
        /// is replaced by defaults.
        /// </summary>
        private Params m_parms;
        private FindWindowHelper m_helper;
        private FindSetupWindow m_FindSetupWindow;
        private EquipTable m_dbObject;

        /// <summary>
        /// Created first in the constructor; its ID is the key from which the grid and search-setup
        /// configurations are looked up.
        /// </summary>
        private IConfigManager m_cfgForm;     // Form의 Configuration Manager
        private IConfigManager m_cfgGrid;     // Grid의 Configuration Manager
        #endregion

        #region 생성자
        public EquipFindWindow(Object _parms)
        {
            InitializeComponent();

            // Any argument that is not a Params, including null, falls back to an empty search
            // text rather than throwing.
            if (_parms == null || ((_parms is Params) == false))
            {
                m_parms = new Params("");
            }
            else
            {
                m_parms = (Params)_parms;
            }

            // The class name doubles as the form code, so renaming the class would point it at a
            // different stored configuration.
            String formCode = GetType().Name;

            m_dbObject = new EquipTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(formCode, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // The search-setup window stores its own settings under the form configuration ID plus
            // a "_FindSetup" suffix.
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));

            m_helper = new FindWindowHelper(this, dataGrid1, "설비", m_dbObject, m_FindSetupWindow, m_cfgForm, "a");
        }
        #endregion

        #region Events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If common initialisation fails, the window closes before it is ever rendered.
            if (InitControls() == false)
            {
                Close();
                return;
            }
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.SUM, true);

            // When the caller did not ask for multi-select, the helper restricts the grid to a
            // single selected row.
            if (m_parms.IsAllowMultiSelect == false)
            {
                m_helper.InitOneSelectGrid();
            }

            // With the AddonToolSmart option on, only administrators see the record created and
            // updated timestamp columns.
            if (GVar.ConfigDB.AddonToolSmart && !GVar.LoginUser.IsAdmin)
            {
                dataGrid1.SetColumnHidden("data_created", true);
                dataGrid1.SetColumnHidden("data_updated", true);
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The initial query runs before the helper decides what to do, so its decision can
            // depend on how many rows came back.
            RefreshSheet(true);

            switch (m_helper.FormShownCommon(m_parms))
            {
                case FindWindowHelper.FindResult.CLOSE:
                    this.Close();
                    return;

                case FindWindowHelper.FindResult.SELECTED:
                    DataSelect();
                    return;

                case FindWindowHelper.FindResult.SHOW_ADDNEW:
                    // Adding directly is allowed only for administrators or office administrators;
                    // the window closes afterwards whether or not a row was added and selected.
                    if (GVar.LoginUser.IsAdminOrOfficeAdmin && DataAdd())
                    {
                        DataSelect();
                    }
                    this.Close();
                    return;

                // The window stays open for the user to choose.
                case FindWindowHelper.FindResult.SHOW_DIALOG:
                    return;

                default:
                    return;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // [사용된 메모리 해제] ////////////////////////////////////////
            // 검색설정창 닫기
            m_FindSetupWindow.Close();

            // 화면의 모든 구성요소 정보 저장
            GMod.WindowClosingCommon(this, m_cfgForm);

            // Grid를 Config DB에 저장
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2, F3 and F5 go through the buttons' click path, so hidden buttons and their
            // handlers behave exactly as a mouse click would.
            switch (e.Key)
            {
                case Key.F2:
                    // F2: 행추가
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        return;

                    ControlsUtil.PerformClick(btnAdd);
                    e.Handled = true;
                    break;

                case Key.F3:
                    // F3: 행수정
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        return;

                    ControlsUtil.PerformClick(btnEdit);
                    e.Handled = true;
                    break;

                case Key.F5:
                    // F5: Query 실행
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        return;

                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;
            }
        }

        private void btnQuery_Click(Object sender, RoutedEventArgs e)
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
            DataEdit(dataGrid1.View.FocusedRowHandle);
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
        }
        #endregion

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left double-click selects; right or middle double-clicks are ignored.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
                return;

            ControlsUtil.PerformClick(btnSelect);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the grid selects the focused row instead of moving to the next row.
            if (e.Key == Key.Enter)
            {
                ControlsUtil.PerformClick(btnSelect);
                e.Handled = true;
            }
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the search box runs the query with the typed text.
            if (e.Key == Key.Enter)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        #region 함수
        /// <summary>
        /// Form Control들을 초기화 한다.
        /// </summary>
        /// <returns>성공하면 true를 리턴한다.</returns>
        private Boolean InitControls()
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                return false;
            }
            
            // Each call registers one searchable column by its SQL expression and display caption;
            // the prefixes match the aliases used in GetSqlSelect.
            m_FindSetupWindow.AddA("a.equip_code2", "설비코드", FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.equip_name", "설비명", FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("ec.name", "설비그룹", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.equip_type", "설비타입", FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.buy_dt", "구입일자", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.disuse_dt", "폐기일자", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.equip_no", "제조번호", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("e.name", "설비관리자", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.remark", "비고", FindSetupWindow.OperatorType.LIKE, false);

            // Recent settings are loaded only after all fields are registered, so saved choices
            // can be matched to them.
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this;
            // The caller's search text is placed in the box before the first query in
            // ContentRendered reads it.
            txtFind.Text = m_parms.FindText;

            searchLimitBox.Setting(m_cfgForm); // 조회건수 제한 박스

            InitSpread();

            // Non-administrators lose the add and edit buttons, and with them the F2 and F3
            // shortcuts, since those click the same buttons.
            if (!GVar.LoginUser.IsAdminOrOfficeAdmin)
            {
                btnAdd.Visibility = Visibility.Collapsed;
                btnEdit.Visibility = Visibility.Collapsed;
            }

            return true;
        }

        private String GetSqlSelect()
        {
            // The padded strings keep the select list aligned; the padding only adds whitespace to
            // the SQL.
            String sql = String.Empty;

            sql += "SELECT                         ";
            sql += " a.equip_code                  ";
            sql += ",a.equip_code2                  ";
            sql += ",a.equip_name                  ";
            sql += ",a.equip_cate_code             ";
            // The aliases here must match the grid FieldName values (the search setup names columns);
            // renaming one leaves its grid column empty.
            sql += ",ec.name AS equip_cate_name   ";
            sql += ",a.rout_code                   ";
            sql += ",a.equip_gbn                   ";
            sql += ",a.equip_type                  ";
            sql += ",a.buy_dt                      ";
            sql += ",a.disuse_dt                   ";
            sql += ",a.equip_no                    ";
            sql += ",e.name AS equip_man_name      ";
            sql += ",a.equip_man as equip_man_code ";
            sql += ",a.remark                      ";
            sql += ",b.name AS rout_name           ";

            // Because all joins are inner joins, equipment without a matching process, manager
            // employee or category never appears in the list.
            sql += " FROM ";
            sql += " equip AS a";
            sql += " INNER JOIN mft_process_m b ON a.rout_code = b.code ";
            sql += " INNER JOIN employees e ON a.equip_man = e.code ";
            sql += " INNER JOIN equip_category ec ON a.equip_cate_code = ec.code ";

            return sql;
        }

        /// <summary>
        /// 그리드를 조회한다.
        /// </summary>
        /// <param name="_isFirstQuery">조회창 초기 조회일 때 true</param>
        private void RefreshSheet(Boolean _isFirstQuery = false)
        {
            // The condition starts with AND, so it is written to follow another condition rather
            // than stand as the first one.
            String expandWhere = String.Empty;
            // Codes of zero or below are excluded; DataEdit likewise refuses to edit the row with
            // code "0".
            expandWhere += " AND a.equip_code > 0";

            m_helper.RefreshSheetCommon(
                GetSqlSelect(),
                expandWhere,
                txtFind.Text, searchLimitBox,
                _isFirstQuery
            );
        }
        /// <summary>
        /// 그리드의 한 행을 조회하여 갱신한다.
        /// SaveMode.EDIT 상황에서는 보고있던 행을 변경 후 다시 조회한다.
        /// SaveMode.ADDNEW 상황에서는 기존행 수정없이 새로운 행을 추가하기만 한다.
        /// </summary>
        /// <param name="_code"></param>
        /// <param name="_savemode"></param>
        private void RefreshSheetRow(String _code, SaveMode _savemode)
        {
            // The same SELECT is reused with a single key, matched against a.equip_code, so a
            // refreshed row has exactly the columns of a full query.
            m_helper.RefreshSheetRowCommon(
                GetSqlSelect(),
                _code,
                _savemode,
                "a.equip_code"
            );
        }

        private Boolean DataSelect()
        {
            // Success and the chosen rows are handled by the helper; GetResultRow and
            // GetResultTable later read what it stored.
            return m_helper.DataSelectCommon();
        }

        private Boolean DataAdd()
        {
            // The save window is opened in add mode; its result code is read only when the dialog
            // returns true.
            EquipSaveWindow f = new EquipSaveWindow(SaveMode.ADDNEW, true);
            // The save window is owned by this window's owner rather than by this window, unlike
            // in DataEdit.
            f.Owner = this.Owner;
            // The save window can report saved codes through SaveWindowHandler, which appends the
            // row as new.
            f.CallerHandler = new SaveWindowDelegate(SaveWindowHandler);
            if (f.ShowDialog() != true)
            {
                return false;
            }

            String newCode = f.Code;

            // After a successful add the new record is fetched by its code and appended without
            // touching existing rows.
            RefreshSheetRow(newCode, SaveMode.ADDNEW);
            return true;
        }

        private Boolean DataEdit(Int32 _rowHandle)
        {
            // A null key means no usable row is focused.
            String equipCode = m_helper.GetRowKey(_rowHandle);

            if (equipCode == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return false;
            }

            // Code "0" is rejected with an informational message instead of opening the editor.
            if(equipCode.Equals("0") == true)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04471, "");
                return false;
            }

            EquipSaveWindow f = new EquipSaveWindow(SaveMode.EDIT, true);
            f.Owner = this;
            f.Code = equipCode;

            if (f.ShowDialog() != true)
            {
                return false;
            }

            // Only the edited row is re-queried and replaced, keeping the rest of the grid and its
            // position.
            RefreshSheetRow(equipCode, SaveMode.EDIT);
            return true;
        }

        #endregion

        #region IFindWindow Members
        /// <summary>
        /// Returns the single selected row as stored by the helper when the window finished.
        /// </summary>
        public DataRow GetResultRow()
        {
            return m_helper.GetResultRowCommon();
        }
        // 종료 시 선택 행 리턴 : 여러 행이 선택된 경우
        public DataTable GetResultTable()
        {
            return m_helper.SelectedDataTable;
        }
        /// <summary>
        /// 오프라인일 때 입출고 호출에 쓰이는 속성이다.
        /// </summary>
        /// <returns></returns>
        public String GetResultCallType()
        {
            // The call type comes from the helper as recorded during selection.
            return m_helper.CallType;
        }
        #endregion

        private void SaveWindowHandler(String _code, SaveMode _saveMode)
        {
            // The save mode passed in is ignored; every reported code is appended as a new row.
            this.RefreshSheetRow(_code, SaveMode.ADDNEW);
        }

        private void visibleSetOfOfflineMode()
        {
            // Hides the same two buttons as the non-administrator branch of InitControls.
            btnAdd.Visibility = Visibility.Collapsed;
            btnEdit.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Options a caller passes to the constructor; the base class supplies the search text and
        /// selection settings used above.
        /// </summary>
        public class Params : FindWindowParamsBase
        {
            /// <summary>
            /// 삭제된 데이터는 보여주느냐
            /// 기본적으로 가져오지 않지만, 보여주는 건 가능하도록 여러면에 유연하게만들어 놨다.
            /// </summary>
            public Boolean IsShowHiddenData { get; set; }
            /// <summary>
            /// 장비코드 정수값
            /// </summary>
            public Int32 Ocode { get; set; }

            public Params(String _findText = "")
                : base(_findText, "")
            {
                // Defaults: hidden data is not shown and the equipment code is 0 unless the caller
                // sets them.
                this.IsShowHiddenData = false;
                this.Ocode = 0;
            }

        }

    }
}

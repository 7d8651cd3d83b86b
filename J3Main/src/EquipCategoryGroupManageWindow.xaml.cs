// EquipCategoryGroupManageWindow: 장비분류그룹(equip_category) 목록을 보여 주고 EquipCategoryGroupSaveWindow로
// 추가/수정하고 지운다 (고객분류 관리창 CustomerCategoryManageWindow와 같은 짜임). _cateIndex: 분류 단계 — 장비분류는
// 한 단계(0, equip_category)뿐이다. 바뀐 것이 있으면 true를 돌려주어 호출한 창이 콤보를 다시 채운다.
using System.Data;
using System.Windows;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    public partial class EquipCategoryGroupManageWindow : Window
    {
        /// <summary>
        /// Row operations for the category table. Its TableName is set to equip_category in the
        /// constructor, before any use.
        /// </summary>
        private readonly EquipCategoryGroupTable m_dbObject = new EquipCategoryGroupTable(GVar.Db);
        private readonly IConfigManager m_cfgForm;
        private readonly IConfigManager m_cfgGrid;
        private DataTable m_dtTable;
        private bool m_isModified;

        public EquipCategoryGroupManageWindow(int _cateIndex = 0)
        {
            InitializeComponent();
            m_dbObject.TableName = "equip_category";
            // Grid settings are keyed by the form settings ID, so the layout saved in
            // Window_Closing belongs to this window.
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }
            // A failed load step or a missing view permission closes the window before the grid is
            // filled.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true)) { Close(); return; }

            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            RefreshSheet();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
            // A DialogResult that was already set explicitly is left unchanged.
            if (m_isModified && DialogResult == null) DialogResult = true;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Function keys work only without Shift, Ctrl or Alt. F2 to F5 press Add, Edit, Delete
            // and Query and mark the key as handled.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
            switch (e.Key)
            {
                case Key.F2: ControlsUtil.PerformClick(btnAdd); e.Handled = true; break;
                case Key.F3: ControlsUtil.PerformClick(btnEdit); e.Handled = true; break;
                case Key.F4: ControlsUtil.PerformClick(btnDel); e.Handled = true; break;
                case Key.F5: ControlsUtil.PerformClick(btnQuery); e.Handled = true; break;
            }
        }

        private void RefreshSheet()
        {
            m_dtTable = GVar.Db.GetDataTable("SELECT a.* FROM equip_category AS a ORDER BY a.code");
            // The code primary key lets later single-row updates and deletes find the local row by
            // code.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });
            dataGrid1.ItemsSource = m_dtTable;
        }

        private void RefreshSheetRow(string _code, SaveMode _saveMode)
        {
            // The code goes into the SQL as an int. If the row no longer exists, the method
            // returns without flagging a change.
            DataRow row = GVar.Db.GetDataRow("SELECT a.* FROM equip_category AS a WHERE a.code = " + GMod.ConvertToInt(_code));
            if (row == null) return;
            // New codes are appended. For edits, the local row is overwritten with the database
            // values.
            if (_saveMode == SaveMode.ADDNEW) m_dtTable.ImportRow(row);
            else GVar.Db.DataRowOverwrite(row, m_dtTable);
            m_isModified = true;
        }

        private string FocusedCode()
        {
            DataRowView drv = dataGrid1.GetFocusedRow() as DataRowView;
            return drv == null ? null : drv.Row["code"].ToString();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e) { RefreshSheet(); }

        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left) ControlsUtil.PerformClick(btnEdit);
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Passing RefreshSheetRow as CallerHandler lets the save window push each saved row
            // back while it stays open for further entries.
            var form = new EquipCategoryGroupSaveWindow(SaveMode.ADDNEW, m_dbObject.TableName) { Owner = this, IsShowContinue = true, CallerHandler = RefreshSheetRow };
            form.ShowDialog();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            string code = FocusedCode();
            if (code == null) { MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT); return; }
            // Code 0 is the default row, and it is protected from both editing and deletion.
            if (code == "0") { MessageBox.Show(Properties.Resources.MSG_DONT_EDIT_DEF_DATA); return; }

            var form = new EquipCategoryGroupSaveWindow(SaveMode.EDIT, m_dbObject.TableName) { Owner = this, Code = code };
            if (form.ShowDialog() == true) RefreshSheetRow(code, SaveMode.EDIT);
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            string code = FocusedCode();
            if (code == null) { MessageBox.Show(Properties.Resources.MSG_DEL_SELECT); return; }
            if (code == "0") { MessageBox.Show(Properties.Resources.MSG_DONT_EDIT_DEF_DATA); return; }
            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Title) == MessageBoxResult.No) return;

            // The database delete runs first. The local row is removed and the change flagged only
            // when that delete succeeds.
            if (!m_dbObject.DeleteRow(code)) return;
            GVar.Db.DataRowDelete(m_dtTable, code);
            m_isModified = true;
            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, Owner);
        }
    }
}

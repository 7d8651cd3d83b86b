// 로그인 권한설정 관리: 메뉴 "로그인 권한설정 관리"(MainWindow.mnuAuthoritySetManage)와 사원관리의 [권한설정]이 연다.
// 사용자 권한그룹(authority_user_group; 1 관리자, 2 사업장관리자는 모든 권한이라 목록에서 뺀다 — 권한복사 창과 같이)을 고르면
// 권한항목(authority_item)마다 그 그룹의 보기/입력/수정/삭제 허용(authority_set)을 보여 주고, 고친 것을 저장한다.
// 항목이 허용하지 않는 종류(*_auth_able = 0)는 저장할 때 허용하지 않는다. 그룹 관리와 권한 복사는 있는 창을 연다.
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public class AuthoritySetManageUC : MdiChildCommon
    {
        private static readonly string[] KINDS = { "view", "input", "edit", "del" };

        private readonly IConfigManager m_cfgForm;
        private readonly IConfigManager m_cfgGrid;
        private DataTable m_dtTable;
        /// <summary>
        /// The group is captured when data is loaded, so DataSave writes to the group the rows were
        /// loaded for, not to the combo's current value. It stays -1 until the first query, which
        /// DataSave refuses.
        /// </summary>
        private int m_groupCode = -1;

        /// <summary>
        /// The whole view is built in code by BuildView; none of these controls come from markup.
        /// </summary>
        private readonly DockPanel backPanel = new DockPanel();
        private readonly Button btnQuery = new Button { Content = "조회(F5)", Width = 80, Margin = new Thickness(2) };
        private readonly Button btnSave = new Button { Content = "저장(F9)", Width = 80, Margin = new Thickness(2) };
        private readonly Button btnGroup = new Button { Content = "권한그룹 관리", Width = 100, Margin = new Thickness(2) };
        private readonly Button btnCopy = new Button { Content = "권한 복사", Width = 80, Margin = new Thickness(2) };
        private readonly Button btnClose = new Button { Content = "닫기(Esc)", Width = 80, Margin = new Thickness(2) };
        private readonly ComboBox cmbGroup = new ComboBox { Width = 180, Margin = new Thickness(2) };
        private readonly ComboBox cmbCategory = new ComboBox { Width = 180, Margin = new Thickness(2) };
        private readonly MjDataGrid dataGrid1 = new MjDataGrid();
        private readonly TableView dataview = new TableView();

        public AuthoritySetManageUC()
        {
            Title = "로그인 권한설정 관리";
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // The layout is built before the event handlers are attached, so Loaded always finds
            // the combos and grid in place.
            BuildView();

            Loaded += Window_Loaded;
            ContentRendered += Window_ContentRendered;
            Closing += Window_Closing;
            PreviewKeyDown += Window_PreviewKeyDown;
        }

        private static TextBlock Label(string _text)
        {
            return new TextBlock { Text = _text, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(6, 2, 2, 2) };
        }

        private void BuildView()
        {
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(2) };
            foreach (Button b in new[] { btnQuery, btnSave, btnGroup, btnCopy, btnClose })
                buttons.Children.Add(b);
            var filter = new WrapPanel { Margin = new Thickness(2) };
            filter.Children.Add(Label("권한그룹"));
            filter.Children.Add(cmbGroup);
            filter.Children.Add(Label("분류"));
            filter.Children.Add(cmbCategory);

            // The descriptive columns are read-only; only the four allow columns are editable
            // check boxes.
            AddColumn("cate_name", "분류", true);
            AddColumn("code", "권한코드", true);
            AddColumn("name", "권한항목", true);
            foreach (var kind in new[] { new[] { "view", "보기/사용" }, new[] { "input", "입력" }, new[] { "edit", "수정" }, new[] { "del", "삭제" } })
            {
                GridColumn col = AddColumn(kind[0] + "_auth_allow", kind[1], false);
                col.EditSettings = new CheckEditSettings();
            }
            AddColumn("remarks", "비고", true);
            dataview.AllowEditing = true;
            dataGrid1.View = dataview;

            DockPanel.SetDock(buttons, Dock.Top);
            DockPanel.SetDock(filter, Dock.Top);
            backPanel.Children.Add(buttons);
            backPanel.Children.Add(filter);
            backPanel.Children.Add(dataGrid1);
            Content = backPanel;

            btnQuery.Click += (s, e) => DataQuery();
            btnSave.Click += (s, e) => DataSave();
            btnClose.Click += (s, e) => Close();
            btnGroup.Click += btnGroup_Click;
            btnCopy.Click += btnCopy_Click;
            // Both combos re-query only on a real change; the first selection made while filling
            // removes nothing and is skipped.
            cmbGroup.SelectionChanged += (s, e) => { if (e.RemovedItems.Count > 0) DataQuery(); };
            cmbCategory.SelectionChanged += (s, e) => { if (e.RemovedItems.Count > 0) DataQuery(); };
        }

        private GridColumn AddColumn(string _field, string _header, bool _readOnly)
        {
            var col = new GridColumn { FieldName = _field, Header = _header, Name = "col_" + _field, ReadOnly = _readOnly };
            dataGrid1.Columns.Add(col);
            return col;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }
            FillGroups();
            FillComboBoxUtil.Fill(cmbCategory, AuthorityCategoryTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL);
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);
        }

        private void FillGroups()
        {
            // Keeps the current selection across the refill, and falls back to the first group
            // when that value is no longer listed.
            object selected = cmbGroup.SelectedValue;
            FillComboBoxUtil.Fill(cmbGroup, AuthorityUserGroupTable.GetFillComboBoxData(" code > 2 "), FillComboBoxUtil.TopItemType.NONE, selected);
            if (cmbGroup.SelectedIndex < 0 && cmbGroup.Items.Count > 0)
                cmbGroup.SelectedIndex = 0;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Without view/use permission the form closes before any data is loaded.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true))
            {
                Close();
                return;
            }
            DataQuery();
        }

        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            // Unsaved edits prompt the user, and answering No cancels the close.
            if (IsModified() && MsgBox.ShowYesNo(Properties.Resources.MSG_NOT_SAVED_CLOSE, Title, false) == MessageBoxResult.No)
            {
                e.Cancel = true;
                return;
            }
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
            // F5, F9 and Esc map to query, save and close; any key pressed with a modifier is
            // ignored.
            Button target = e.Key == Key.F5 ? btnQuery : e.Key == Key.F9 ? btnSave : e.Key == Key.Escape ? btnClose : null;
            if (target != null)
            {
                ControlsUtil.PerformClick(target);
                e.Handled = true;
            }
        }

        private bool IsModified()
        {
            // Commits a cell still being edited, so an edit in progress counts as a change.
            dataview.CommitEditing();
            return m_dtTable != null && m_dtTable.GetChanges() != null;
        }

        private void DataQuery()
        {
            // Answering No keeps the current table and its edits instead of reloading.
            if (IsModified() && MsgBox.ShowYesNo(Properties.Resources.MSG_NOT_SAVED_CLOSE, Title, false) == MessageBoxResult.No)
                return;

            m_groupCode = GMod.ConvertToInt(cmbGroup.SelectedValue);
            string sql = "SELECT a.code, a.name, a.auth_cate_code, c.name AS cate_name, a.remarks,"
                + " a.view_auth_able, a.input_auth_able, a.edit_auth_able, a.del_auth_able,"
                + " s.view_auth_allow, s.input_auth_allow, s.edit_auth_allow, s.del_auth_allow, s.auth_item_code AS set_code"
                + " FROM " + GMod.GetTransTable("authority_item") + " AS a"
                + " LEFT JOIN " + GMod.GetTransTable("authority_category") + " AS c ON (a.auth_cate_code = c.code" + GMod.GetTransWhr("c") + ")"
                + " LEFT JOIN authority_set AS s ON (s.auth_item_code = a.code AND s.auth_group_code = @group)"
                + " WHERE 1 = 1" + GMod.GetTransWhr("a");
            if (cmbCategory.SelectedIndex > 0)
                sql += " AND a.auth_cate_code = @cate";
            sql += " ORDER BY a.auth_cate_code, a.code";

            // @cate is always supplied but is used only when the category condition was added.
            DataTable dt = GVar.Db.GetDataTable(sql, new[]
            {
                GVar.Db.CreateDbParameter("@group", m_groupCode),
                GVar.Db.CreateDbParameter("@cate", GMod.ConvertToInt(cmbCategory.SelectedValue)),
            });
            if (dt == null) return;
            // Joined result columns are made writable so the check boxes can change the allow
            // values.
            foreach (DataColumn col in dt.Columns)
                col.ReadOnly = false;
            m_dtTable = dt;
            dataGrid1.ItemsSource = m_dtTable;
            if (m_dtTable.Rows.Count == 0)
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
        }

        private void DataSave()
        {
            dataview.CommitEditing();
            // Nothing is saved before a query or for groups 2 and below, and saving needs input
            // permission.
            if (m_dtTable == null || m_groupCode <= 2) return;
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT, false, true)) return;

            foreach (DataRow dr in m_dtTable.Rows)
            {
                // Only rows the user changed are written.
                if (dr.RowState != DataRowState.Modified) continue;

                var parms = new System.Collections.Generic.List<System.Data.Common.DbParameter>
                {
                    GVar.Db.CreateDbParameter("@group", m_groupCode),
                    GVar.Db.CreateDbParameter("@item", dr["code"].ToString()),
                    GVar.Db.CreateDbParameter("@user", GVar.LoginUser.UserCode),
                };
                foreach (string kind in KINDS)
                {
                    // 항목이 허용하지 않는 종류는 켜지 않는다.
                    bool allow = dr[kind + "_auth_allow"] is bool b && b && GMod.ConvertToInt(dr[kind + "_auth_able"]) == 1;
                    parms.Add(GVar.Db.CreateDbParameter("@" + kind, allow ? 1 : 0));
                }

                string sql = dr["set_code"] != DBNull.Value
                    ? "UPDATE authority_set SET view_auth_allow = @view, input_auth_allow = @input, edit_auth_allow = @edit, del_auth_allow = @del, data_updater = @user"
                      + " WHERE auth_group_code = @group AND auth_item_code = @item"
                    : "INSERT INTO authority_set (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created, data_creator, data_updater)"
                      + " VALUES (@group, @item, @view, @input, @edit, @del, NOW(), @user, @user)";
                // A negative result stops the loop. Rows already written stay written, and the
                // table keeps its changes, so saving again resends every modified row.
                if (GVar.Db.ExecuteNonQuery(sql, parms.ToArray()) < 0)
                {
                    MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }
            }

            // Clears the modified state before the reload, so DataQuery does not ask about unsaved
            // edits.
            m_dtTable.AcceptChanges();
            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
            DataQuery();
        }

        private void btnGroup_Click(object sender, RoutedEventArgs e)
        {
            // After the group window closes with OK, the group list is refilled and the current
            // selection is kept when it still exists.
            if (new AuthorityUserGroupManageWindow { Owner = Window.GetWindow(this) }.ShowDialog() == true)
                FillGroups();
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // After a copy confirmed with OK, the current group is reloaded to show the copied
            // settings.
            if (new AuthorityUserGroupCopyWindow { Owner = Window.GetWindow(this) }.ShowDialog() == true)
                DataQuery();
        }
    }
}

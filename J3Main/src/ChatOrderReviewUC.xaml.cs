// ChatOrderReviewUC: 톡채널주문관리 — 톡채널 상담(ChatSessionManageUC)이 남긴 고객↔거래처 매핑(customer_mappings)을 보고
// 거래처를 바꾸거나 지우고 (상담 화면은 새 매핑만 만들고, 바꾸기는 이 화면에서 한다), 주문 글에서 상품을 찾는 별칭
// (product_aliases)을 쓰거나 쓰지 않게 한다 (CustomerMappingTable, ProductAliasTable의 관리 화면용 조회/변경).
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    public partial class ChatOrderReviewUC : MdiChildCommon
    {
        /// <summary>
        /// Both table objects share GVar.Db. m_dbMapping feeds the mapping grid (dataGrid1) and
        /// m_dbAlias feeds the alias grid (dataGrid2). RefreshSheet reloads only the grid of the
        /// selected tab.
        /// </summary>
        private readonly CustomerMappingTable m_dbMapping = new CustomerMappingTable(GVar.Db);
        private readonly ProductAliasTable m_dbAlias = new ProductAliasTable(GVar.Db);
        private readonly IConfigManager m_cfgForm;
        private readonly IConfigManager m_cfgGrid1;
        private readonly IConfigManager m_cfgGrid2;

        public ChatOrderReviewUC()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            // Each grid gets its own layout config, keyed by the form config's ID plus _1 or _2.
            // This lets Window_Closing save the two grids' column layouts separately.
            m_cfgGrid1 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_1");
            m_cfgGrid2 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_2");
            // F5 and Escape are caught in the preview phase, so they still work while focus is
            // inside a grid or the search box. Holding any modifier key lets the key pass through
            // untouched.
            PreviewKeyDown += (s, e) =>
            {
                if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                if (e.Key == Key.F5) { ControlsUtil.PerformClick(btnQuery); e.Handled = true; }
                else if (e.Key == Key.Escape) { ControlsUtil.PerformClick(btnClose); e.Handled = true; }
            };
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Closes before either grid is styled or queried when the common load step or the view
            // permission check fails.
            if (LoadedCommon(m_cfgForm) == false) { Close(); return; }
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE)) { Close(); return; }

            dataGrid1.SetMjStyle(m_cfgGrid1, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid2.SetMjStyle(m_cfgGrid2, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            // Only the grid of the tab selected at load time is filled here. The other grid is
            // filled when its tab is first selected.
            RefreshSheet();
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout(m_cfgGrid1);
            dataGrid2.MjSaveLayout(m_cfgGrid2);
        }

        /// <summary>
        /// Reloads only the active tab's grid, filtered by the search text. The alias query passes
        /// null for its two other filters, so both grids are filtered by txtFind alone.
        /// </summary>
        private void RefreshSheet()
        {
            if (tabMain.SelectedItem == tabAlias)
                dataGrid2.ItemsSource = m_dbAlias.GetManageList(txtFind.Text, null, null);
            else
                dataGrid1.ItemsSource = m_dbMapping.GetManageList(txtFind.Text);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e) { RefreshSheet(); }

        private void btnClose_Click(object sender, RoutedEventArgs e) { Close(); }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return) { RefreshSheet(); e.Handled = true; }
        }

        private void tabMain_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged also bubbles up from selectors nested inside the tabs. The source
            // check stops those from reloading the grid. IsLoaded skips the event raised while the
            // window is still being built, before the grids are styled.
            if (e.Source == tabMain && IsLoaded) RefreshSheet();
        }

        /// <summary>
        /// Returns the DataRow behind the grid's focused row. Returns null when nothing is focused
        /// or the focused item is not a DataRowView.
        /// </summary>
        private DataRow FocusedRow(DevExpress.Xpf.Grid.GridControl _grid)
        {
            DataRowView drv = _grid.GetFocusedRow() as DataRowView;
            return drv == null ? null : drv.Row;
        }

        private void btnMapChange_Click(object sender, RoutedEventArgs e)
        {
            // Needs input permission and a focused mapping row. The customer search is limited to
            // sales customers of the login user's office, and its title shows the row's person_id.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT, false, true, true)) return;
            DataRow dr = FocusedRow(dataGrid1);
            if (dr == null) { MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT); return; }

            var paramsFind = new CustomersFindWindow.Params(string.Empty)
            {
                BizMode = BizMode.SALE,
                Ocode = GVar.LoginUser.OfficeCode,
                AddTitleName = string.Format("고객ID: {0}", dr["person_id"])
            };
            DataRow sel = TableBase.ShowFindWindow(new CustomersTable.DataFind(), paramsFind, Window.GetWindow(this));
            if (sel == null) return;

            int customerCode = GMod.ConvertToInt(sel["code"]);
            // A cancelled search has already returned above. A code that converts to zero or less
            // is treated as no choice, and nothing is written.
            if (customerCode <= 0) return;

            // The session update runs only after the mapping upsert succeeds, so a failed save
            // leaves chat_sessions untouched. Both key strings pass through AddSlashes before
            // being placed inside the quoted SQL literals.
            if (!m_dbMapping.Upsert(dr["channel_id"].ToString(), dr["person_id"].ToString(), customerCode, GVar.LoginUser.UserID)) return;
            // 이미 이어진 상담 세션도 새 거래처를 따른다
            GVar.Db.ExecuteNonQuery(string.Format("UPDATE chat_sessions SET customer_link_code={0}, customer_map_status={1} WHERE channel_id='{2}' AND chat_id='{3}'",
                customerCode, (int)ChatMapStatus.ManualMapped, GVar.Db.AddSlashes(dr["channel_id"].ToString()), GVar.Db.AddSlashes(dr["person_id"].ToString())));

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this);
            RefreshSheet();
        }

        private void btnMapDelete_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.DEL, false, true, true)) return;
            DataRow dr = FocusedRow(dataGrid1);
            if (dr == null) { MessageBox.Show(Properties.Resources.MSG_DEL_SELECT); return; }
            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Title) == MessageBoxResult.No) return;

            // Deletes by the row's midx, and only after the yes/no prompt. A failed delete returns
            // without a message from this method and without reloading the grid.
            if (!m_dbMapping.DeleteRow(GMod.ConvertToInt(dr["midx"]))) return;
            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
            RefreshSheet();
        }

        /// <summary>
        /// Shared by both alias buttons: 1 turns the focused alias on and 0 turns it off. It runs
        /// the same permission and selection checks as the mapping edit, and reloads the grid only
        /// after a successful update.
        /// </summary>
        private void SetAliasUse(int _useYn)
        {
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT, false, true, true)) return;
            DataRow dr = FocusedRow(dataGrid2);
            if (dr == null) { MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT); return; }

            if (!m_dbAlias.UpdateUseYn(GMod.ConvertToInt(dr["midx"]), _useYn)) return;
            RefreshSheet();
        }

        private void btnAliasUse_Click(object sender, RoutedEventArgs e) { SetAliasUse(1); }

        private void btnAliasNotUse_Click(object sender, RoutedEventArgs e) { SetAliasUse(0); }
    }
}

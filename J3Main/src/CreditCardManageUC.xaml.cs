// CreditCardManageUC: 신용카드 관리 — 사업장의 신용카드(credit_card: 카드명, 카드번호, 구분 0 매입카드 / 1 매출카드, 수수료율,
// 결제일, 비고, 숨김)를 목록에서 바로 추가/고침/삭제하고 CreditCardTable로 저장한다 (메뉴, 카드 매출/매입 연동 화면이 연다).
using System.Collections.Generic;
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
    public partial class CreditCardManageUC : MdiChildCommon
    {
        /// <summary>
        /// m_dtTable is both the grid's source and the change set that btnSave_Click walks. Rows
        /// added, edited or removed in the grid are tracked through their DataRowState.
        /// </summary>
        private readonly CreditCardTable m_dbObject = new CreditCardTable(GVar.Db);
        private readonly IConfigManager m_cfgForm;
        private readonly IConfigManager m_cfgGrid;
        private DataTable m_dtTable;

        public CreditCardManageUC()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            PreviewKeyDown += Window_PreviewKeyDown;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (LoadedCommon(m_cfgForm) == false) { Close(); return; }
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE)) { Close(); return; }

            // The type combo offers sbyte keys 0 and 1 for the two card kinds.
            cmbBizType.ItemsSource = new List<KeyValuePair<sbyte, string>> { new KeyValuePair<sbyte, string>(0, "매입카드"), new KeyValuePair<sbyte, string>(1, "매출카드") };
            cmbHideData.ItemsSource = new List<string> { "전체", "숨김제외", "숨김만" };
            // Restores the last hide-filter choice from the user config, defaulting to index 1
            // (hidden rows excluded).
            cmbHideData.SelectedIndex = int.Parse(m_cfgForm.GetValue("신용카드관리_숨김자료조건", "1"));

            dataGrid1.SetMjStyle(m_cfgGrid, this);
            // Shows the fee column as a number with two decimals.
            dataGrid1.SetColumnTypeNumber("fee", 2, true);
            RefreshSheet();
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Function keys trigger the toolbar buttons only when no modifier is held. Handled
            // keys are marked, so the grid does not also act on them.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
            switch (e.Key)
            {
                case Key.F2: ControlsUtil.PerformClick(btnAdd); e.Handled = true; break;
                case Key.F4: ControlsUtil.PerformClick(btnDel); e.Handled = true; break;
                case Key.F5: ControlsUtil.PerformClick(btnQuery); e.Handled = true; break;
                case Key.F8: ControlsUtil.PerformClick(btnExcel); e.Handled = true; break;
                case Key.Escape: ControlsUtil.PerformClick(btnClose); e.Handled = true; break;
            }
        }

        /// <summary>
        /// Rebuilds the list for the login user's office. Index 0 adds no hidden condition; because
        /// one is subtracted from the index, index 1 adds hidden = 0 and index 2 adds hidden = 1.
        /// Replacing m_dtTable drops any unsaved grid edits.
        /// </summary>
        private void RefreshSheet()
        {
            string sql = "SELECT a.* FROM credit_card AS a WHERE a.ocode = " + GVar.LoginUser.OfficeCode;
            // 숨김: 0 전체, 1 숨김 제외, 2 숨김만
            if (cmbHideData.SelectedIndex > 0)
                sql += " AND a.hidden = " + (cmbHideData.SelectedIndex - 1);
            sql += " ORDER BY a.nidx";

            m_dtTable = GVar.Db.GetDataTable(sql);
            dataGrid1.ItemsSource = m_dtTable;
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e) { RefreshSheet(); }

        private void btnClose_Click(object sender, RoutedEventArgs e) { Close(); }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false, "", false, false);
        }

        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips a selection change that removed nothing, such as the one caused by setting
            // SelectedIndex in Window_Loaded before the grid is styled. Only real user changes are
            // saved to config and trigger a re-query.
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("신용카드관리_숨김자료조건", cmbHideData.SelectedIndex.ToString());
            RefreshSheet();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT)) return;
            // GetNewRow returns the row it placed in m_dtTable. Its list index is converted to a
            // grid row handle so focus moves to the new row for editing.
            DataRow dr = m_dbObject.GetNewRow(m_dtTable);
            dataGrid1.View.FocusedRowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTable.Rows.IndexOf(dr));
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.DEL)) return;
            DataRowView drv = dataGrid1.GetFocusedRow() as DataRowView;
            if (drv == null) { MessageBox.Show(Properties.Resources.MSG_DEL_SELECT); return; }
            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Title) == MessageBoxResult.No) return;

            // A row that was never saved is only removed locally, because Delete on an Added row
            // drops it from the table. A saved row is first deleted in the database by nidx. Only
            // on success is it deleted and accepted locally, so btnSave_Click will not see it
            // again.
            if (drv.Row.RowState == DataRowState.Added) { drv.Row.Delete(); return; }
            if (!m_dbObject.DeleteRow(drv.Row["nidx"].ToString())) return;
            drv.Row.Delete();
            drv.Row.AcceptChanges();
            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT)) return;
            // Pushes any cell still being edited into m_dtTable, so its change shows up in the row
            // states checked below.
            dataGrid1.View.CommitEditing();

            foreach (DataRow dr in m_dtTable.Rows)
            {
                // Unchanged rows are skipped. data_updater is stamped on every saved row, and
                // data_creator only on new rows.
                if (dr.RowState != DataRowState.Added && dr.RowState != DataRowState.Modified) continue;

                dr["data_updater"] = GVar.LoginUser.UserCode;
                bool result;
                if (dr.RowState == DataRowState.Added)
                {
                    dr["data_creator"] = GVar.LoginUser.UserCode;
                    result = m_dbObject.InsertRow(dr);
                }
                else result = m_dbObject.UpdateRow(dr);

                // Stops at the first failing row and shows the validation message only when one
                // was set. Rows saved before it were already accepted, so the next save sends only
                // the remaining changes.
                if (!result)
                {
                    if (m_dbObject.LastInvalidErrMessage != string.Empty)
                        MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                    return;
                }
                dr.AcceptChanges();
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this);
        }
    }
}

using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfForms;
using AuthorityType = J3Main.DbObject.AuthorityType;
using ProgressDialog = MjWpfForms.ProgressDialog;
using Resources = J3Main.Properties.Resources;
using MessageBox = System.Windows.MessageBox;

namespace J3Main
{
    public partial class CustomersManageUC : MdiChildCommon
    {
        /// <summary>
        /// Customer data object bound to the shared database connection; the rest of this class
        /// goes through it for customer table work.
        /// </summary>
        private readonly DbObject.CustomersTable m_dbObject;
        private DataTable m_dtImport;
        /// <summary>
        /// Table the grid edits act on; the multi-row refresh writes re-read rows back into it, and
        /// the Enter handler on the find box checks its row count after a query.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Per-user settings for this form, keyed by the class name. Its ID is the prefix for the
        /// keys of the grid layouts and of the find-setup settings.
        /// </summary>
        private readonly IConfigManager m_cfgForm;
        private readonly FindSetupWindow m_FindSetupWindow;
        private BizMode m_bizMode;

        public BaseClasses.ModRenlevik m_modmdeq;

        /// <summary>
        /// One saved grid layout per business mode, indexed by casting BizMode to int. Each mode
        /// value must therefore fall in 0 to 2, or the indexing throws.
        /// </summary>
        private readonly IConfigManager[] m_cfgGrids = new IConfigManager[3];
        private DataTable m_dtTable_Err;

        private bool m_isIgnoreSpace;

        public CustomersManageUC()
        {
            InitializeComponent();

            m_dbObject = new DbObject.CustomersTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_modmdeq = BaseClasses.ModRenlevik.Instance;

            // Keys are built as the form config ID, an underscore and the mode name, so buy, sale
            // and both each keep their own column layout.
            m_cfgGrids[(int) BizMode.BUY] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_" + BizMode.BUY);
            m_cfgGrids[(int) BizMode.SALE] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_" + BizMode.SALE);
            m_cfgGrids[(int) BizMode.BOTH] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_" + BizMode.BOTH);

            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));

            // Because && binds tighter than ||, the right-click handler is attached whenever the
            // DCS add-on is on. With only the Centrex add-on, it is attached just for the two
            // named database users.
            if (GVar.ConfigDB.AddonCID_DCS || GVar.ConfigDB.AddonCID_Centrex && (GVar.Db.DbUser == "lorroza2020" || GVar.Db.DbUser == "norlalin2030"))
                dataview.MouseRightButtonDown += dataview_MouseRightButtonDown;


        }

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // If control setup reports failure, the window closes before it is ever shown.
            if (!InitControls())
                Close();
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // Without view/use authority the form closes. Otherwise the mode radio button saved in
            // the user config is restored, falling back to sale when none is stored as "True".
            if (GVar.Auth.CheckAuth(GetType().Name, DbObject.AuthorityType.VIEW_OR_USE))
            {
                if (m_cfgForm.GetValue("rdoBuy", "False") == "True")
                {
                    // Click is raised before IsChecked is set, so the button's click handler runs
                    // even when the button was already checked.
                    rdoBuy.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                    rdoBuy.IsChecked = true;
                }
                else if (m_cfgForm.GetValue("rdoSale", "False") == "True")
                {
                    rdoSale.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                    rdoSale.IsChecked = true;
                }
                else if (m_cfgForm.GetValue("rdoBoth", "False") == "True")
                {
                    rdoBoth.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                    rdoBoth.IsChecked = true;
                }
                else
                {
                    rdoSale.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                    rdoSale.IsChecked = true;
                }
            }
            else
            {
                Close();
            }
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            m_FindSetupWindow.Close();
            // Saves the layout under the mode active at closing time, which is the same slot its
            // layout would be loaded from for that mode.
            dataGrid1.MjSaveLayout(m_cfgGrids[(int) m_bizMode]);
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    // Function keys act only with no modifier held, so combinations such as
                    // Ctrl+F5 pass through to other handlers.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnAdd);
                        e.Handled = true;
                    }
                    break;
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnEdit);
                        e.Handled = true;
                    }
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        #region UI 이벤트처리 함수

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            DataAdd();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // Counts the selected rows. For the "mj" database user, any selected row whose code is
            // 74 or less stops the edit with a message before any editing starts.
            long Edit_Count = 0;

            foreach (DataRowView rowview in dataGrid1.SelectedItems)
            {
                // The (int) cast requires the code column to hold a boxed int.
                if (GVar.Db.DbUser == "mj" && (int) rowview.Row["code"] <= 74)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04534,GMod.GetApplicationProductName());
                    return;
                }
                Edit_Count += 1;
            }

            // Two or more selected rows open the multi-row editor. Zero or one falls through to
            // the single-row edit.
            if (Edit_Count > 1)
            {
                MutilEdit();
            }
            else
            {
                DataEdit();
            }
        }

        private void MutilEdit()
        {
            // The grid is refreshed only when the dialog returns true; cancel or close leaves the
            // rows as they were.
            if (new CustomersMultiSaveWindow(dataGrid1) {Owner = Owner, BizType = m_bizMode}.ShowDialog() != true)
                return;

            Cursor = Cursors.Wait;
            RefreshSheetMutilRow();
            dataGrid1.UnselectAll();
            Cursor = Cursors.Arrow;
        }

        private void RefreshSheetMutilRow()
        {
            string Code = string.Empty;
            ProgressDialog dlgProgress = new ProgressDialog();

            // The selection count becomes the progress maximum; for example, 5 selected rows give
            // a range of 5.0, and each row refreshed steps it once.
            double d = Double.Parse(dataGrid1.SelectedItems.Count.ToString());

            dlgProgress.Show(Owner, Properties.Resources.Str05155, d);

            foreach (DataRowView rowview in dataGrid1.SelectedItems)
            {
                // Each row is re-read from the database by its code, using the same select as the
                // main query, and overwrites its copy in the table.
                Code =rowview.Row["code"].ToString();
                
                //SQL구문은 반드시 기본SQL과 맞추어 줍니다.
                string strSql = string.Format("{0} WHERE a.code = {1}", GetSelectSql(), Code);

                DataRow Row = GVar.Db.GetDataRow(strSql);

                // If a code no longer returns a row, the dialog closes and the loop stops, so the
                // rows after it keep their old values.
                if (Row == null)
                {
                    dlgProgress.Close();
                    return;
                }

                GVar.Db.DataRowOverwrite(Row, m_dtTable);

                dlgProgress.Increase();
            }
            dlgProgress.Close();
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Deleting needs delete authority for this form and at least one selected row. Focus
            // then goes back to the grid view.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.DEL)) return;

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str05176);
                return;
            }

            Cursor = Cursors.Wait;
            DataDelete();
            Cursor = Cursors.Arrow;
            dataGrid1.View.Focus();
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            DataPrint();
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true, false, false, "", "", false);
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            // The "mj" database user only gets an information message. Other users get the import
            // screen opened as a new MDI child of the main window.
            if (GVar.Db.DbUser == "mj")
            {
                MsgBox.ShowInformation(Properties.Resources.Str05182, GMod.GetApplicationProductName());

            }
            else
            {
                ((MainWindow)Application.Current.MainWindow).MdiChildShow(new CustomersImportUC());
            }
        }

        private void btnCategory_Click(object sender, RoutedEventArgs e)
        {
            // The three category combos are refilled only when the category dialog returns true,
            // so new or renamed categories appear without reopening the form.
            if (new CustomerCategoryManageWindow(0) {Owner = Owner}.ShowDialog() == true)
            {
                FillComboBoxUtil.Fill(cmbCustomerCategory, CustomerCategoryTable.GetFillComboBoxData("customer_category"));
                FillComboBoxUtil.Fill(cmbCustomerCategory2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"));
                FillComboBoxUtil.Fill(cmbCustomerCategory3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"));
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            DataQuery();
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means there was no previous selection, for example when the
            // combo is first filled, so no query runs then.
            if (e.RemovedItems.Count == 0) return;

            ControlsUtil.PerformClick(btnQuery);
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);

                e.Handled = true;
                // After the query, if the table holds no rows, focus returns to the find box so
                // the user can retype the search.
                if (m_dtTable.Rows.Count == 0)
                {
                    txtFind.Focus();
                }
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();

        }

        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // The chosen hide-data index is stored as text in the form config before re-querying.
            m_cfgForm.SetValue("거래처관리_숨김자료조건변경",cmbHideData.SelectedIndex.ToString());
            
            ControlsUtil.PerformClick(btnQuery);
        }

        #endregion
    }
}

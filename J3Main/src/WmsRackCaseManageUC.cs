// 랙 칸(wms_rack_case) 관리: WMS 메뉴 "랙 칸 관리"(MainWindow.DcsAndAddonMenus mnuWmsRackCaseManage, AddonWms)가 연다.
// 형제 화면 WmsRackManageUC(랙 관리)와 같은 틀 — 창고/랙으로 거른 목록, 찾기, 인쇄·엑셀 — 이고, 칸에는 따로 저장 창이
// 없으므로 목록 아래 입력란(랙, 칸 이름, 바코드, 비고, 숨김)에서 추가·수정·삭제한다. 저장과 검사는 WmsRackCaseTable이 한다.
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public class WmsRackCaseManageUC : MdiChildCommon
    {
        /// <summary>
        /// Does the table work: builds new rows, inserts, updates, deletes, and reports validation
        /// failures through LastInvalidErrMessage.
        /// </summary>
        private readonly WmsRackCaseTable m_dbObject;
        private readonly IConfigManager m_cfgForm;
        private readonly IConfigManager m_cfgGrid;
        /// <summary>
        /// The listed cases, bound to the grid and keyed on code by DataQuery. DataDelete removes
        /// rows from it directly.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// An empty table with the schema of m_dbObject.TableName, made on the first save and
        /// cleared on every save. It only ever holds the one row being saved.
        /// </summary>
        private DataTable m_dtEdit;
        /// <summary>
        /// Code of the case shown in the edit fields. LoadEdit sets it and ClearEdit sets it to
        /// null, and null makes the next save an insert.
        /// </summary>
        private string m_editCode;

        private readonly DockPanel backPanel = new DockPanel();
        private readonly Button btnQuery = new Button { Content = "조회(F5)", Width = 80, Margin = new Thickness(2) };
        private readonly Button btnClose = new Button { Content = "닫기(Esc)", Width = 80, Margin = new Thickness(2) };
        private readonly Button btnNew = new Button { Content = "새로(F2)", Width = 80, Margin = new Thickness(2) };
        private readonly Button btnSave = new Button { Content = "저장(F9)", Width = 80, Margin = new Thickness(2) };
        private readonly Button btnDel = new Button { Content = "삭제(F4)", Width = 80, Margin = new Thickness(2) };
        private readonly Button btnPrint = new Button { Content = "인쇄(F7)", Width = 80, Margin = new Thickness(2) };
        private readonly Button btnExcel = new Button { Content = "엑셀(F8)", Width = 80, Margin = new Thickness(2) };
        private readonly MjComboBox cmbStoreHouses = new MjComboBox { Width = 140, Margin = new Thickness(2) };
        private readonly MjComboBox cmbRack = new MjComboBox { Width = 140, Margin = new Thickness(2) };
        private readonly TextBox txtFind = new TextBox { Width = 160, Margin = new Thickness(2) };
        private readonly ComboBox cmbHideData = new ComboBox { Width = 80, Margin = new Thickness(2) };
        private readonly MjDataGrid dataGrid1 = new MjDataGrid();
        private readonly TableView dataview = new TableView();
        /// <summary>
        /// Separate from the cmbRack filter and filled without an ALL item, so a selection here is
        /// always a rack code.
        /// </summary>
        private readonly MjComboBox cmbEditRack = new MjComboBox { Width = 140, Margin = new Thickness(2) };
        private readonly TextBox txtName = new TextBox { Width = 140, Margin = new Thickness(2) };
        private readonly TextBox txtBcode = new TextBox { Width = 140, Margin = new Thickness(2) };
        private readonly TextBox txtRemarks = new TextBox { Width = 200, Margin = new Thickness(2) };
        private readonly CheckBox chkHidden = new CheckBox { Content = "숨김", VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(6, 2, 2, 2) };

        public WmsRackCaseManageUC()
        {
            Title = "랙 칸 관리";
            m_dbObject = new WmsRackCaseTable(GVar.Db);
            // The form config key is the type name alone, and the grid config is found by its ID.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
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

        /// <summary>
        /// The edit strip is docked to the bottom before the grid is added, because the DockPanel's
        /// last child takes the remaining space.
        /// </summary>
        private void BuildView()
        {
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(2) };
            foreach (Button b in new[] { btnQuery, btnClose, btnNew, btnSave, btnDel, btnPrint, btnExcel })
            {
                buttons.Children.Add(b);
            }
            var filter = new WrapPanel { Margin = new Thickness(2) };
            filter.Children.Add(Label("창고"));
            filter.Children.Add(cmbStoreHouses);
            filter.Children.Add(Label("랙"));
            filter.Children.Add(cmbRack);
            filter.Children.Add(Label("찾기"));
            filter.Children.Add(txtFind);
            filter.Children.Add(Label("숨김"));
            cmbHideData.Items.Add("전체");
            cmbHideData.Items.Add("보임");
            cmbHideData.Items.Add("숨김");
            cmbHideData.SelectedIndex = 0;
            filter.Children.Add(cmbHideData);

            var edit = new WrapPanel { Margin = new Thickness(2) };
            edit.Children.Add(Label("랙"));
            edit.Children.Add(cmbEditRack);
            edit.Children.Add(Label("칸 이름"));
            edit.Children.Add(txtName);
            edit.Children.Add(Label("바코드"));
            edit.Children.Add(txtBcode);
            edit.Children.Add(Label("비고"));
            edit.Children.Add(txtRemarks);
            edit.Children.Add(chkHidden);

            AddColumn("code", "코드");
            AddColumn("sname", "창고");
            AddColumn("rname", "랙");
            AddColumn("name", "칸 이름");
            AddColumn("rc_bcode", "바코드");
            AddColumn("remarks", "비고");
            AddColumn("hidden", "숨김");
            AddColumn("data_created", "등록일시");
            AddColumn("data_updated", "수정일시");
            dataview.AllowEditing = false;
            dataGrid1.View = dataview;

            DockPanel.SetDock(buttons, Dock.Top);
            DockPanel.SetDock(filter, Dock.Top);
            DockPanel.SetDock(edit, Dock.Bottom);
            backPanel.Children.Add(buttons);
            backPanel.Children.Add(filter);
            backPanel.Children.Add(edit);
            backPanel.Children.Add(dataGrid1);
            Content = backPanel;

            btnQuery.Click += (s, e) => DataQuery();
            btnClose.Click += (s, e) => Close();
            btnNew.Click += (s, e) => ClearEdit();
            btnSave.Click += (s, e) => DataSave();
            btnDel.Click += (s, e) => DataDelete();
            btnPrint.Click += btnPrint_Click;
            btnExcel.Click += (s, e) => GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true);
            cmbStoreHouses.SelectionChanged += cmbStoreHouses_SelectionChanged;
            cmbRack.SelectionChanged += (s, e) => { if (e.RemovedItems.Count > 0) DataQuery(); };
            cmbHideData.SelectionChanged += (s, e) => { if (e.RemovedItems.Count > 0) DataQuery(); };
            // Enter in the find box runs the query and is marked handled so it goes no further.
            txtFind.KeyDown += (s, e) => { if (e.Key == Key.Return) { e.Handled = true; DataQuery(); } };
            // Any newly focused row is copied into the edit fields, including after a query
            // rebinds the grid.
            dataview.FocusedRowChanged += (s, e) => LoadEdit();
        }

        private void AddColumn(string _field, string _header)
        {
            dataGrid1.Columns.Add(new GridColumn { FieldName = _field, Header = _header, Name = "col_" + _field });
        }

        /// <summary>
        /// Fills the storehouse combo with an ALL item and the login user's storehouse selected,
        /// then the rack combos for that selection. The first query waits for
        /// Window_ContentRendered.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }
            ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BOTH);
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(0), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);
            FillRacks();
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);
        }

        /// <summary>The racks of the chosen storehouse (all racks when none is chosen), in both the filter and the edit combo.</summary>
        private void FillRacks()
        {
            // Index 0 is the ALL item, sent as storehouse code 0.
            int scode = cmbStoreHouses.SelectedIndex > 0 ? GMod.ConvertToInt(cmbStoreHouses.SelectedValue?.ToString()) : 0;
            FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(scode), FillComboBoxUtil.TopItemType.ALL);
            // The edit combo gets no top item, unlike the filter combo.
            FillComboBoxUtil.Fill(cmbEditRack, WmsRackTable.GetFillComboBoxData(scode));
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Without view rights the screen closes before any data is read; otherwise it lists at
            // once.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true))
            {
                Close();
                return;
            }
            DataQuery();
        }

        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handles unmodified keys only. Each maps to its button and goes through PerformClick,
            // so the Click handler and its rights checks run as for a mouse click.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
            {
                return;
            }
            Button target = null;
            switch (e.Key)
            {
                case Key.F2: target = btnNew; break;
                case Key.F4: target = btnDel; break;
                case Key.F5: target = btnQuery; break;
                case Key.F7: target = btnPrint; break;
                case Key.F8: target = btnExcel; break;
                case Key.F9: target = btnSave; break;
                case Key.Escape: target = btnClose; break;
            }
            if (target != null)
            {
                ControlsUtil.PerformClick(target);
                e.Handled = true;
            }
        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Nothing removed means the first selection made while the combo was filled, which is
            // ignored.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            // Racks are refilled before the query, so both rack combos offer only racks of the
            // newly chosen storehouse.
            FillRacks();
            DataQuery();
        }

        private string GetSqlSelect()
        {
            // Inner joins mean a case is listed only if its rack and that rack's storehouse exist;
            // rname and sname come from those joins.
            return "SELECT a.code, a.rcode, a.name, a.rc_bcode, a.hidden, a.remarks, a.data_created, a.data_creator, a.data_updated, a.data_updater"
                 + ", r.name AS rname, r.scode, s.name AS sname"
                 + " FROM wms_rack_case AS a"
                 + " INNER JOIN wms_rack AS r ON a.rcode = r.code"
                 + " INNER JOIN storehouses AS s ON r.scode = s.code";
        }

        private void DataQuery()
        {
            // The condition always starts with " AND a.code <> 0", which keeps code 0 out and lets
            // each filter simply append " AND ...". Substring(4) then cuts the first " AND", so
            // "WHERE" + " a.code <> 0 AND r.scode = 3" reads correctly.
            string condition = " AND a.code <> 0";
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                condition += " AND r.scode = " + GMod.ConvertToInt(cmbStoreHouses.SelectedValue?.ToString());
            }
            if (cmbRack.SelectedIndex > 0)
            {
                condition += " AND a.rcode = " + GMod.ConvertToInt(cmbRack.SelectedValue?.ToString());
            }
            if (cmbHideData.SelectedIndex > 0)
            {
                // Index 1 (보임) asks for hidden = 0 and index 2 (숨김) for hidden = 1.
                condition += " AND a.hidden = " + (cmbHideData.SelectedIndex == 2 ? "1" : "0");
            }
            if (txtFind.Text.Trim() != string.Empty)
            {
                // Backslashes and single quotes are doubled before the text goes inside the quoted
                // LIKE patterns, e.g. a'b becomes a''b. The same text is matched against name,
                // barcode and remarks.
                string find = txtFind.Text.Trim().Replace("\\", "\\\\").Replace("'", "''");
                condition += string.Format(" AND (a.name LIKE '%{0}%' OR a.rc_bcode LIKE '%{0}%' OR a.remarks LIKE '%{0}%')", find);
            }
            string sql = GetSqlSelect() + " WHERE" + condition.Substring(4) + " ORDER BY r.name, a.name";

            m_dtTable?.Dispose();
            m_dtTable = GVar.Db.GetDataTable(sql);
            // Keys the table on code, the value DataDelete later passes to DataRowDelete.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");
            dataGrid1.ItemsSource = m_dtTable;
            // This runs after the grid is rebound, so whatever LoadEdit put in the fields is
            // cleared. After every query the fields are blank and the next save inserts.
            ClearEdit();
            // The zero-rows notice appears only when something was typed in the find box. An empty
            // list from the other filters stays silent.
            if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }
        }

        private DataRowView FocusedRow()
        {
            // A negative handle, as when no row is focused, gives null, which callers treat as no
            // selection.
            int handle = dataview.FocusedRowHandle;
            return handle < 0 ? null : dataGrid1.GetRow(handle) as DataRowView;
        }

        private void LoadEdit()
        {
            DataRowView row = FocusedRow();
            if (row == null)
            {
                return;
            }
            // Remembering the code turns the next save into an update of this case.
            m_editCode = row["code"].ToString();
            cmbEditRack.SelectedValue = row["rcode"];
            txtName.Text = row["name"].ToString();
            txtBcode.Text = row["rc_bcode"].ToString();
            txtRemarks.Text = row["remarks"].ToString();
            // hidden is read as a boolean, matching how DataSave writes it.
            chkHidden.IsChecked = Convert.ToBoolean(row["hidden"]);
        }

        private void ClearEdit()
        {
            m_editCode = null;
            txtName.Text = string.Empty;
            txtBcode.Text = string.Empty;
            txtRemarks.Text = string.Empty;
            chkHidden.IsChecked = false;
            // When the filter names one rack, a new case defaults to it. With ALL chosen, the edit
            // rack keeps its previous value.
            if (cmbRack.SelectedIndex > 0)
            {
                cmbEditRack.SelectedValue = cmbRack.SelectedValue;
            }
            txtName.Focus();
        }

        /// <summary>Adds a new rack case, or saves the one being edited (WmsRackCaseTable checks the input).</summary>
        private void DataSave()
        {
            bool isNew = m_editCode == null;
            // Inserting needs INPUT rights and updating needs EDIT rights. A refusal returns with
            // nothing saved.
            if (!GVar.Auth.CheckAuth(GetType().Name, isNew ? AuthorityType.INPUT : AuthorityType.EDIT, false, true))
            {
                return;
            }
            // The rack is the only field checked here; the rest is left to WmsRackCaseTable.
            if (cmbEditRack.SelectedValue == null)
            {
                MsgBox.ShowInformation("랙을 고르십시오.");
                return;
            }
            if (m_dtEdit == null)
            {
                m_dtEdit = GVar.Db.GetEmptyDataTable(m_dbObject.TableName);
            }
            // Clearing keeps the table to the single row built below.
            m_dtEdit.Clear();
            DataRow row = m_dbObject.GetNewRow(m_dtEdit);
            if (!isNew)
            {
                // code is set only for an update; a new row keeps whatever GetNewRow gives it.
                row["code"] = GMod.ConvertToInt(m_editCode);
            }
            row["rcode"] = GMod.ConvertToInt(cmbEditRack.SelectedValue.ToString());
            row["name"] = txtName.Text.Trim();
            row["rc_bcode"] = txtBcode.Text.Trim();
            row["remarks"] = txtRemarks.Text.Trim();
            row["hidden"] = chkHidden.IsChecked == true;
            // Creator and updater are both set to the login user, on insert and update alike.
            row["data_creator"] = GVar.LoginUser.UserCode;
            row["data_updater"] = GVar.LoginUser.UserCode;

            bool ok = isNew ? m_dbObject.InsertRow(row) : m_dbObject.UpdateRow(row);
            if (!ok)
            {
                // On failure the table's message is shown if it has one; otherwise the save ends
                // silently. Either way the fields keep their values.
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                return;
            }
            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
            // A successful save lists again, which also clears the fields.
            DataQuery();
        }

        private void DataDelete()
        {
            // Deleting needs DEL rights.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.DEL, false, true))
            {
                return;
            }
            DataRowView row = FocusedRow();
            if (row == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return;
            }
            // Answering No leaves the list and fields as they are.
            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, "랙 칸 삭제", false) == MessageBoxResult.No)
            {
                return;
            }
            string code = row["code"].ToString();
            // If DeleteRow fails, nothing more happens here, and the list and fields stay as they
            // were.
            if (!m_dbObject.DeleteRow(code, false))
            {
                return;
            }
            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
            // The row is removed from the bound table directly, without a new query, and then the
            // fields are cleared.
            GVar.Db.DataRowDelete(m_dtTable, code);
            ClearEdit();
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }
            var content = new MjDataGridPrintContent();
            content.Header.Title = Title;
            content.Header.LeftText = GVar.LoginUser.OfficeName;
            // Prints in landscape, with the title and the login user's office in the header.
            content.IsLandscape = true;
            dataGrid1.PrintDialog(content, false, null, true);
        }
    }
}

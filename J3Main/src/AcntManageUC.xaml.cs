/*
 * Account maintenance screen: a category tree filters the accounts grid, and the focused account's
 * two brief lists are shown and edited inline in the two lower grids. The constructor creates the
 * table objects and configs. Window_Loaded builds the tree and styles the grids.
 * Window_ContentRendered checks rights and performs the first query. RefreshSheet fills m_dtTable
 * for the upper grid. Moving the current row calls RefreshSheetBrief, which fills
 * m_dtTableBottoms. Edits in the lower grids are written to the database cell by cell through
 * m_dbBriefObject, and add/edit dialogs report saved codes back through RefreshSheetRow.
 */
namespace J3Main {
  using System;
  using System.ComponentModel;
  using System.Data;
  using System.Linq;
  using System.Text;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using System.Windows.Media;
  using DevExpress.Xpf.Docking.Base;
  using DevExpress.Xpf.Grid;
  using J3Main.DbObject;
  using J3Main.Modules;
  using MjLib;
  using MjWpfControls;
  using MjWpfForms;

  /// <summary>
  /// AcntManageUC.xaml에 대한 상호 작용 논리
  /// </summary>
  [DesignTimeVisible(false)]
  public partial class AcntManageUC : MdiChildCommon {
    /// <summary>
    /// Database object for the accounts table; its KeyField is the column GetRowKey reads, and
    /// deletes of accounts go through it.
    /// </summary>
    private AccountsTable m_dbObject;
    /// <summary>
    /// Database object for account_briefs; it validates, inserts, updates and deletes the rows of
    /// both lower grids.
    /// </summary>
    private AccountBriefsTable m_dbBriefObject;
#pragma warning disable 0414
    /// <summary>
    /// Backs dataGrid1 and is replaced on every RefreshSheet; its primary key on "code" is what
    /// Rows.Find relies on in edit and delete.
    /// </summary>
    private DataTable m_dtTable = null;
    private IConfigManager m_cfgForm = null;
    private IConfigManager m_cfgGrid = null;
    /// <summary>
    /// Set in Window_ContentRendered when the user lacks INPUT rights; the brief edit handlers then
    /// refuse changes.
    /// </summary>
    private bool m_isReadOnlyAuth; // 리드온리 조회권한
    /// <summary>
    /// Indexed by slip_type: element 0 holds briefs with slip_type 0 for dataGridBt1, element 1
    /// those with slip_type 1 for dataGridBt2.
    /// </summary>
    private DataTable[] m_dtTableBottoms = new DataTable[2];
    /// <summary>
    /// Same index order as m_dtTableBottoms; it is filled in InitSpread and must exist before
    /// RefreshSheetBrief runs.
    /// </summary>
    private MjDataGrid[] m_dataGridBottoms;
    private FindSetupWindow m_FindSetupWindow;
#pragma warning restore 0414
    /// <summary>
    /// Account code last passed to RefreshSheetBrief; it is stamped on each placeholder brief row
    /// so an insert belongs to the focused account.
    /// </summary>
    private string m_acntCode = null;

    public AcntManageUC() {
      InitializeComponent();

      m_isReadOnlyAuth = false;
      m_dbObject = new AccountsTable(GVar.Db);
      m_dbBriefObject = new AccountBriefsTable(GVar.Db);
      m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
      m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
      // The search window keeps its own settings under the form config id plus "_FindSetup",
      // separate from the form and grid layouts.
      m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
    }

    private void Window_Loaded(object sender, RoutedEventArgs e) {
      // If the common load step fails, the screen closes before any tree or grid setup runs.
      if (!this.LoadedCommon(m_cfgForm)) {
        this.Close();
        return;
      }

      // Building the tree selects a category node, but treeCategory_SelectedItemChanged ignores
      // that first selection, so no data loads until Window_ContentRendered.
      this.RefreshTreeViewCategory();
      this.InitSpread();

      // Registers the searchable columns with their match operators; GetSQL later turns these into
      // the OR-able condition used by RefreshSheet.
      m_FindSetupWindow.AddA("a.code", Properties.Resources.Str00270, FindSetupWindow.OperatorType.LIKE, true);
      m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00712, FindSetupWindow.OperatorType.StartsWith, true);
      m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str01166, FindSetupWindow.OperatorType.StartsWith, false);
      m_FindSetupWindow.LoadRecentSetting();
      m_FindSetupWindow.Owner = this.Owner;
    }

    private void InitSpread() {
      this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);

      this.cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
      this.cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

      this.dataGridBt1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);
      this.dataGridBt2.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);

      // The remarks column stays visible only when the UI language is ko-KR.
      if (Properties.Settings.Default.Language != "ko-KR") {
        this.dataGrid1.SetColumnHidden("remarks", true);
      }

      m_dataGridBottoms = new MjDataGrid[] { this.dataGridBt1, this.dataGridBt2 };
    }

    private void RefreshTreeViewCategory() {
      DataSet ds = new DataSet();

      // Loads every category with its translated name; "lv" is its depth and "parent_code" links
      // it to its parent.
      string sqlSelect = string.Format("select a.code, {0}.name, a.parent_code, a.lv from account_category a{1}", AccountsTable.TransTblAlias("a"), AccountsTable.TransTblJoin("account_category", "a"));
      DataTable dt = GVar.Db.GetDataTable(sqlSelect, true);
      dt.TableName = "account_category";
      // The primary key on code plus the code→parent_code relation let PopulateTree walk children
      // with GetChildRows.
      GVar.Db.CreateTablePrimaryKey(dt, new string[] { "code" });
      ds.Tables.Add(dt);
      ds.Relations.Add("rsParentChild", ds.Tables["account_category"].Columns["code"], ds.Tables["account_category"].Columns["parent_code"]);

      // This first node has no Tag, so choosing it makes RefreshSheet apply no category filter at
      // all.
      TreeViewItem pNode = new TreeViewItem();
      pNode.Header = Properties.Resources.Str00428;
      treeCategory.Items.Add(pNode);

      // Only rows without a parent become top-level nodes; each one then gets its whole subtree
      // built recursively.
      foreach (DataRow dr in dt.Rows) {
        if (dr["parent_code"] == DBNull.Value) {
          pNode = new TreeViewItem();
          pNode.Header = dr["name"];
          pNode.Tag = dr;
          treeCategory.Items.Add(pNode);
          this.PopulateTree(dr, pNode);
        }
      }

      // Index 1 is the first real category, since index 0 is the untagged node; its first child is
      // preselected.
      TreeViewItem selectNode = treeCategory.Items[1] as TreeViewItem;
      if (selectNode != null) {
        selectNode = selectNode.Items[0] as TreeViewItem;
        selectNode.IsSelected = true;
      }
    }

    /// <summary>
    /// Depth-first: each child row becomes a node and is expanded in turn, so the whole tree is
    /// built in one pass and every node with children starts expanded.
    /// </summary>
    private void PopulateTree(DataRow dr, TreeViewItem pNode) {
      foreach (DataRow idr in dr.GetChildRows("rsParentChild")) {
        TreeViewItem node = new TreeViewItem();
        node.Header = idr["name"];
        node.Tag = idr;
        pNode.Items.Add(node);
        this.PopulateTree(idr, node);
      }

      if (pNode.HasItems) {
        pNode.IsExpanded = true;
      }
    }

    private void Window_ContentRendered(object sender, EventArgs e) {
      // Without view rights the screen closes; without input rights it stays open, but the lower
      // grids become read-only and all three delete buttons are disabled.
      if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false)) {
        this.Close();
        return;
      }

      //입력 권한이 없으면
      if (!GVar.Auth.GetValue(GetType().Name, AuthorityType.INPUT)) {
        m_isReadOnlyAuth = true;
        this.tableViewBt1.AllowEditing = false;
        this.tableViewBt2.AllowEditing = false;
        this.btnDel.IsEnabled = false;
        this.btnBrief1Del.IsEnabled = false;
        this.btnBrief2Del.IsEnabled = false;
      }

      // Raising the click runs the first query with whatever tree node Window_Loaded selected.
      this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
    }

    /// <summary>
    /// Closes the search window and saves the layout of all three grids so the next opening
    /// restores them.
    /// </summary>
    private void Window_Closing(object sender, ItemCancelEventArgs e) {
      m_FindSetupWindow.Close();
      ClosingCommon(m_cfgForm);

      dataGrid1.MjSaveLayout();
      dataGridBt1.MjSaveLayout();
      dataGridBt2.MjSaveLayout();
    }

    /// <summary>
    /// Function keys map to toolbar buttons only when no modifier is held: F2 add, F3 edit, F4
    /// delete, F5 query, F7 print, F8 Excel, Esc close; F6 does nothing.
    /// </summary>
    private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
      switch (e.Key) {
        case Key.F2:
          if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
            ControlsUtil.PerformClick(this.btnAdd);
            e.Handled = true;
          }
          break;
        case Key.F3:
          if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
            ControlsUtil.PerformClick(this.btnEdit);
            e.Handled = true;
          }
          break;
        case Key.F4:
          if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
            ControlsUtil.PerformClick(this.btnDel);
            e.Handled = true;
          }
          break;
        case Key.F5:
          if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
            ControlsUtil.PerformClick(this.btnQuery);
            e.Handled = true;
          }
          break;
        case Key.F6:
          break;
        case Key.F7:
          if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
            ControlsUtil.PerformClick(this.btnPrint);
            e.Handled = true;
          }
          break;
        case Key.F8:
          if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
            ControlsUtil.PerformClick(this.btnExcel);
            e.Handled = true;
          }
          break;
        case Key.Escape:
          if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
            ControlsUtil.PerformClick(this.btnClose);
            e.Handled = true;
          }
          break;
        default:
          break;
      }
    }

    private void btnQuery_Click(object sender, RoutedEventArgs e) {
      this.RefreshSheet(this.treeCategory.SelectedItem as TreeViewItem);

      // Focus moves to the grid only when the query returned rows.
      if (m_dtTable.Rows.Count > 0) {
        dataGrid1.View.Focus();
      }
    }

    /// <summary>
    /// Builds the WHERE clause from fragments that each start with " AND ", then strips the first "
    /// AND" so the clause reads correctly.
    /// </summary>
    private void RefreshSheet(TreeViewItem _tvItem) {
      this.Cursor = Cursors.Wait;

      string sqlSelect = this.GetSqlSelect();

      string sqlWhere = string.Empty;
      // Combo index 0 means no filter; index 1 becomes "a.hidden = False" and index 2 becomes
      // "a.hidden = True", because Convert.ToBoolean maps 0 to false and 1 to true.
      if (this.cmbHideData.SelectedIndex > 0) {
        sqlWhere += string.Format(" AND a.hidden = {0}", Convert.ToBoolean(this.cmbHideData.SelectedIndex - 1));
      }

      // Search text takes precedence over the tree: when text is entered and at least one search
      // field is selected, the category filter is skipped, which is why the tree is greyed out
      // while text is present.
      if (this.txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0) {
        sqlWhere += " AND (" + m_FindSetupWindow.GetSQL(this.txtFind.Text, false, false) + ")";
      } else {
        if (_tvItem.Tag != null) {
          DataRow selectedRow = _tvItem.Tag as DataRow;
          if (selectedRow != null) {
            // Level 0 matches by the first character of the category code and level 1 by the first
            // two; deeper levels match exactly. For example, a level 1 node with code "123" yields
            // "a.cate_code LIKE '12%'".
            switch (Convert.ToSByte(selectedRow["lv"])) {
              case 0:
                sqlWhere += string.Format(" AND a.cate_code LIKE '{0}%'", selectedRow["code"].ToString().Substring(0, 1).Replace("'", "''"));
                break;
              case 1:
                sqlWhere += string.Format(" AND a.cate_code LIKE '{0}%'", selectedRow["code"].ToString().Substring(0, 2).Replace("'", "''"));
                break;
              default:
                sqlWhere += string.Format(" AND a.cate_code = '{0}'", selectedRow["code"].ToString().Replace("'", "''"));
                break;
            }
          }
        }
      }

      if (sqlWhere != string.Empty) {
        // Example: " AND a.hidden = True" loses its first four characters, giving " WHERE a.hidden
        // = True".
        sqlSelect += " WHERE" + sqlWhere.Substring(4);
      }

      sqlSelect += " ORDER BY a.cate_code, a.code";
      if (m_dtTable != null) {
        // The previous table is disposed before it is replaced, since the grid is rebound to the
        // new one.
        m_dtTable.Dispose();
      }
      m_dtTable = GVar.Db.GetDataTable(sqlSelect, true);
      // The key on "code" lets Rows.Find, row overwrite and row delete locate accounts in the
      // grid's table.
      GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });
      this.dataGrid1.ItemsSource = m_dtTable;

      // The "no rows" notice appears only for a text search; an empty category silently shows an
      // empty grid.
      if (m_dtTable.Rows.Count == 0 && this.txtFind.Text != string.Empty) {
        FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
      }

      this.Cursor = Cursors.Arrow;
    }

    /// <summary>
    /// Shared by RefreshSheet and RefreshSheetRow, so a single reloaded row has the same columns as
    /// the grid table and can be imported or overwritten into it. The inner joins drop any account
    /// whose category or dictionary entries (category 18 for kind, 19 for balance side) are
    /// missing.
    /// </summary>
    private string GetSqlSelect() {
      StringBuilder sb = new StringBuilder();
      sb.AppendFormat("SELECT a.code, {0}.name, a.cate_code, a.balance_side, a.remarks, a.is_extra, a.sum_code, a.rel_code, a.hidden, a.data_created, a.data_creator, a.data_updated, a.data_updater", AccountsTable.TransTblAlias("a"));
      sb.AppendFormat(", c18.name AS kind_name, {0}.name AS cate_name", AccountsTable.TransTblAlias("b"));
      sb.Append(", c19.name AS side_kind_name");
      sb.Append(" FROM accounts AS a");
      sb.Append(AccountsTable.TransTblJoin("accounts", "a"));
      sb.Append(" INNER JOIN account_category b ON b.code = a.cate_code");
      sb.Append(AccountsTable.TransTblJoin("account_category", "b"));
      sb.Append(" INNER JOIN " + GMod.GetTransTable("code_dictionary") + " c18 ON (b.kind_code = c18.code AND c18.cate_code = 18" + GMod.GetTransWhr("c18") + ")");
      sb.Append(" INNER JOIN " + GMod.GetTransTable("code_dictionary") + " c19 ON (a.balance_side = c19.code AND c19.cate_code = 19" + GMod.GetTransWhr("c19") + ")");

      return sb.ToString();
    }


    private void btnEdit_Click(object sender, RoutedEventArgs e) {
      // Edit rules hinge on characters 3–4 of the code; a code such as "10100" goes through the
      // "00" branch.
      string selectedCode = this.GetRowKey(dataGrid1.View.FocusedRowHandle);
      DataRow dr = null;

      if (selectedCode == null) {
        MsgBox.ShowInformation(Properties.Resources.MSG_EDIT_SELECT, "");
        return;
      }

      // A "00" code may only be edited when its row is flagged is_extra; otherwise the user is
      // told and nothing opens.
      if (selectedCode.Substring(3, 2) == "00") {
        dr = m_dtTable.Rows.Find(selectedCode);

        if (dr != null && !Convert.ToBoolean(dr["is_extra"].ToString())) {
          MsgBox.ShowInformation(Properties.Resources.Str06892, "");
          return;
        }
      }

      // dr is only set for "00" codes, so every other code opens AcntSaveWindow, while an is_extra
      // "00" code opens the user-account dialog.
      if (dr != null && Convert.ToBoolean(dr["is_extra"].ToString())) {
        AcntUserAccountSaveWindow acntAccWindow = new AcntUserAccountSaveWindow(SaveMode.EDIT) {
          Owner = this.Owner,
          Code = selectedCode,
          ParentCode = selectedCode.Substring(0, 3) + "00"
        };

        bool? dlg = acntAccWindow.ShowDialog();
        if (dlg == null || dlg == false) {
          return;
        }
      } else {
        AcntSaveWindow acntsaveWindow = new AcntSaveWindow(SaveMode.EDIT) {
          Owner = this.Owner,
          Code = selectedCode,
          ParentCode = selectedCode.Substring(0, 3) + "00"
        };

        bool? dlg = acntsaveWindow.ShowDialog();
        if (dlg == null || dlg == false) {
          return;
        }
      }

      // Reached only when the dialog returned true; the edited row is then reread from the
      // database into the grid table.
      RefreshSheetRow(selectedCode, SaveMode.EDIT);
    }

    /// <summary>
    /// Rereads one account with the shared SELECT; if the code no longer matches a row (for
    /// instance, filtered out by a join), the grid is left unchanged.
    /// </summary>
    private void RefreshSheetRow(string _code, SaveMode _savemode) {
      string sqlSelect = string.Format("{0} WHERE a.code = '{1}'", this.GetSqlSelect(), (_code ?? string.Empty).Replace("'", "''"));
      DataRow dr = GVar.Db.GetDataRow(sqlSelect);

      if (dr == null) {
        return;
      }

      switch (_savemode) {
        case SaveMode.ADDNEW:
          // A new account is appended to the grid table and selected via the last list index.
          m_dtTable.ImportRow(dr);
          this.dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
          break;
        case SaveMode.EDIT:
          GVar.Db.DataRowOverwrite(dr, m_dtTable);
          break;
        default:
          break;
      }
    }


    private void btnAdd_Click(object sender, RoutedEventArgs e) {
      // With IsShowContinue and CallerHandler set, the dialog reports each saved record through
      // SaveWindowHandler, so the grid is updated there rather than after ShowDialog returns. The
      // focused account's code, or null when no row is focused, is passed as the parent.
      AcntSaveWindow acntAddWindow = new AcntSaveWindow(SaveMode.ADDNEW) {
        Owner = this.Owner,
        IsShowContinue = true,
        CallerHandler = new SaveWindowDelegate(SaveWindowHandler),
        ParentCode = this.GetRowKey(dataGrid1.View.FocusedRowHandle)
      };

      bool? dlg = acntAddWindow.ShowDialog();
      if (dlg == null || dlg == false) {
        return;
      }
    }

    private void SaveWindowHandler(string _code, SaveMode _saveMode) {
      this.RefreshSheetRow(_code, _saveMode);
    }

    private void btnDel_Click(object sender, RoutedEventArgs e) {
      // Delete rights are checked at click time as well, since the F4 shortcut clicks the button
      // programmatically.
      if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false)) {
        this.MainDataDelete(dataGrid1.View.FocusedRowHandle);
      }
    }

    private bool MainDataDelete(int _rowHandle) {
      string selectedCode = this.GetRowKey(_rowHandle);
      if (selectedCode == null) {
        MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
        return false;
      }

      DataRow dr = null;

      // Same "00" rule as editing: such codes can be deleted only when they are is_extra rows.
      if (selectedCode.Substring(3, 2) == "00") {
        dr = m_dtTable.Rows.Find(selectedCode);

        if (dr != null && !Convert.ToBoolean(dr["is_extra"].ToString())) {
          MsgBox.ShowInformation(Properties.Resources.Str06893, "");
          return false;
        }
      }

      //정말로 삭제하시겠습니까?          
      if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str06894) == MessageBoxResult.No) {
        return false;
      }

      // The grid table is touched only after the database delete succeeds; a failure or a "No"
      // answer leaves the screen as it was.
      if (!m_dbObject.DeleteRow(selectedCode, false)) {
        return false;
      }

      //삭제하였습니다
      FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
      GVar.Db.DataRowDelete(m_dtTable, selectedCode);
      dataGrid1.View.Focus();

      return true;
    }


    private void btnPrint_Click(object sender, RoutedEventArgs e) {
      // Printing requires the separate "(GV)PrintYn" right, independent of this screen's own
      // rights.
      if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE)) {
        MsgBox.ShowInformation(Properties.Resources.Str11068);
        return;
      }

      MjDataGridPrintContent content = new MjDataGridPrintContent();
      content.Header.Title = this.Title;
      content.Header.LeftText = GVar.LoginUser.OfficeName;
      content.IsLandscape = true;
      dataGrid1.PrintDialog(content, false);
    }

    private void btnExcel_Click(object sender, RoutedEventArgs e) {
      GMod.ExportToExcel(dataGrid1);
    }

    private void btnClose_Click(object sender, RoutedEventArgs e) {
      this.Close();
    }

    private void txtFind_KeyDown(object sender, KeyEventArgs e) {
      if (e.Key == Key.Return) {
        ControlsUtil.PerformClick(this.btnQuery);
        e.Handled = true;
      }
    }

    private void btnFindSetup_Click(object sender, RoutedEventArgs e) {
      m_FindSetupWindow.ShowDialog(this.btnFindSetup, HorizontalAlignment.Center);
    }

    private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      // The initial selection has no removed items, so only a user's change of the hide filter
      // triggers a new query.
      if (e.RemovedItems.Count == 0) {
        return;
      }

      btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
    }

    /// <summary>
    /// A negative row handle yields null, which callers treat as "nothing selected"; otherwise the
    /// value of the accounts table's KeyField is returned.
    /// </summary>
    private string GetRowKey(int _rowHandle) {
      if (_rowHandle < 0) {
        return null;
      }

      return (dataGrid1.GetRow(_rowHandle) as DataRowView).Row[this.m_dbObject.KeyField].ToString();
    }

    private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e) {
      // Only a left-button double click opens the edit dialog.
      if (e.ChangedButton != System.Windows.Input.MouseButton.Left) {
        return;
      }

      ControlsUtil.PerformClick(this.btnEdit);
    }

    private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e) {
      // Enter in the grid opens the edit dialog instead of the grid's default Enter handling.
      if (e.Key == Key.Return) {
        e.Handled = true;
        ControlsUtil.PerformClick(this.btnEdit);
      }
    }

    private void RadioButton_Click(object sender, RoutedEventArgs e) {

    }

    #region 트리뷰 선택 이벤트 처리
    private void treeCategory_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
      // The first selection, made while the tree is being built, has no old value and is ignored;
      // the initial load comes from Window_ContentRendered instead.
      if (e.OldValue == null) {
        return;
      }

      RefreshSheet(e.NewValue as TreeViewItem);
    }

    private void txtFind_TextChanged(object sender, TextChangedEventArgs e) {
      // An empty search box re-enables the tree and restores its default background, because
      // RefreshSheet then applies the tree filter again.
      if (this.txtFind.Text == string.Empty) {
        this.treeCategory.IsEnabled = true;
        this.treeCategory.ClearValue(BackgroundProperty);
        return;
      }

      this.treeCategory.IsEnabled = false;
      this.treeCategory.Background = Brushes.LightGray;
    }

    private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e) {
      DataRowView rowView = e.NewItem as DataRowView;
      // With no current account, both brief tables are cleared rather than reloaded; each is
      // checked for null because it may not have been loaded yet.
      if (rowView == null) {
        if (m_dtTableBottoms[0] != null) {
          m_dtTableBottoms[0].Clear();
        }
        if (m_dtTableBottoms[1] != null) {
          m_dtTableBottoms[1].Clear();
        }
        return;
      }

      this.Cursor = Cursors.Wait;

      // Both lower grids are reloaded for the newly focused account code.
      RefreshSheetBrief(rowView["code"].ToString());

      this.Cursor = Cursors.Arrow;
    }
    #endregion

    private void btnBriefDel_Click(object sender, RoutedEventArgs e) {
      // One handler serves both delete buttons; the button name picks grid 0 or grid 1.
      int gridIndex = (sender as Button).Name == "btnBrief1Del" ? 0 : 1;
      this.BriefDelete(gridIndex, m_dataGridBottoms[gridIndex].View.FocusedRowHandle);
    }
    
    /// <summary>
    /// For each slip_type, 0 and then 1, it loads that account's briefs in seq order, binds them to
    /// the matching lower grid and appends a blank row for entry.
    /// </summary>
    private void RefreshSheetBrief(string _acntCode) {
      m_acntCode = _acntCode;

      for (int ct = 0; ct < m_dtTableBottoms.Length; ct++) {
        StringBuilder sb = new StringBuilder();
        sb.Append("SELECT m.*");
        sb.Append(" FROM account_briefs m");
        sb.AppendFormat(" WHERE m.account_code='{0}'", (_acntCode ?? string.Empty).Replace("'", "''"));
        sb.AppendFormat(" AND m.slip_type={0}", ct);
        sb.Append(" ORDER BY m.seq");
        string sqlSelect = sb.ToString();

        if (m_dtTableBottoms[ct] != null) {
          m_dtTableBottoms[ct].Dispose();
        }

        m_dtTableBottoms[ct] = GVar.Db.GetDataTable(sqlSelect, true);
        if (m_dtTableBottoms[ct] != null) {
          GVar.Db.CreateTablePrimaryKey(m_dtTableBottoms[ct], new string[] { "seq" });
          // Setting the primary key makes seq non-nullable; it is reopened so the placeholder row
          // can sit in the table with an empty seq until the user types one.
          m_dtTableBottoms[ct].Columns["seq"].AllowDBNull = true;
          m_dataGridBottoms[ct].ItemsSource = m_dtTableBottoms[ct];
          this.AddNewBriefRow(ct);
        }
      }
    }

    private bool BriefDelete(int _gridIndex, int _rowHandle) {
      // Delete rights are checked here because the brief delete buttons call this directly.
      if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false)) {
        return false;
      }

      DataRowView gridRow = this.GetBriefRow(_gridIndex, _rowHandle);
      if (gridRow == null) {
        //삭제할 항목을 선택하시기 바랍니다
        MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
        return false;
      }

      string acntCode = gridRow.Row[this.m_dbBriefObject.KeyField].ToString();
      string seq = gridRow.Row["seq"].ToString();

      // A row whose key value is empty is refused with the "last row" message instead of being
      // deleted.
      if (acntCode == string.Empty) {
        MsgBox.ShowInformation(Properties.Resources.MSG_DEL_LAST_ROW);
        return false;
      }

      //정말로 삭제하시겠습니까?          
      if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str06895) == MessageBoxResult.No) {
        return false;
      }

      // The database error message is shown when the table object supplies one; otherwise a
      // generic failure text appears.
      if (!m_dbBriefObject.DeleteRow(acntCode, false)) {
        if (m_dbBriefObject.LastInvalidErrMessage != string.Empty) {
          MessageBox.Show(m_dbBriefObject.LastInvalidErrMessage);
        } else {
          MessageBox.Show(Properties.Resources.Str03985);
        }
        return false;
      }

      //삭제하였습니다
      FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
      // The local row is removed by seq, the brief table's primary key, not by the key used for
      // the database delete.
      GVar.Db.DataRowDelete(m_dtTableBottoms[_gridIndex], seq);
      m_dataGridBottoms[_gridIndex].View.Focus();

      return true;
    }

    private string GetBriefRowKey(int _gridIndex, int _rowHandle) {
      if (_rowHandle < 0) {
        return null;
      }

      return (m_dataGridBottoms[_gridIndex].GetRow(_rowHandle) as DataRowView).Row[this.m_dbBriefObject.KeyField].ToString();
    }

    private DataRowView GetBriefRow(int _gridIndex, int _rowHandle) {
      if (_rowHandle < 0) {
        return null;
      }

      return m_dataGridBottoms[_gridIndex].GetRow(_rowHandle) as DataRowView;
    }

    /// <summary>
    /// The placeholder row from GetNewRow is stamped with the current account, its grid index as
    /// slip_type and the login user as creator and updater, ready for an insert once its brief is
    /// typed.
    /// </summary>
    private DataRow AddNewBriefRow(int _gridIndex) {
      DataRow newRow = m_dbBriefObject.GetNewRow(m_dtTableBottoms[_gridIndex]);
      newRow["account_code"] = m_acntCode;
      newRow["slip_type"] = _gridIndex;
      newRow["data_creator"] = GVar.LoginUser.UserCode;
      newRow["data_updater"] = GVar.LoginUser.UserCode;
      return newRow;
    }

    private void GridColumn_Seq_Validate(object sender, GridCellValidationEventArgs e) {
      // The column name tells which lower grid is being edited.
      int gridIndex = (sender as GridColumn).Name == "colb1_seq" ? 0 : 1;

      DataRowView rowView = (e.Row as DataRowView);

      // Only new rows are checked for a duplicate seq within the same slip_type table; seq changes
      // on saved rows are reverted in tableViewBt_CellValueChanged.
      if (rowView.Row.RowState == DataRowState.Added) {
        if (e.Value != null && m_dtTableBottoms[gridIndex].Rows.Find(e.Value) != null) {
          e.IsValid = false;
          e.ErrorContent = Properties.Resources.Str06896;
          MsgBox.ShowInformation(e.ErrorContent.ToString(), "");
          return;
        }
      }
    }

    private void tableViewBt_CellValueChanged(object sender, CellValueChangedEventArgs e) {
      int gridIndex = (sender as TableView).Name == "tableViewBt1" ? 0 : 1;

      object newValue = e.Value;
      DataRow gridRow = (e.Row as DataRowView).Row;

      // A cleared cell is replaced with the column type's not-null value and written back to the
      // row before comparing old and new values.
      if (newValue == DBNull.Value) {
        newValue = GVar.Db.GetDbNotNullValue(m_dtTableBottoms[gridIndex].Columns[e.Column.FieldName].DataType);
        gridRow[e.Column.FieldName] = newValue;
      }
      
      // No-op edits end here, so no database write or rights message follows them.
      if (e.OldValue == newValue || e.OldValue.Equals(newValue)) {
        return;
      }
      if (this.m_isReadOnlyAuth) {
        MsgBox.ShowInformation(Properties.Resources.Str04008, "");
        return;
      }
      int listIndex = m_dataGridBottoms[gridIndex].GetListIndexByRowHandle(e.RowHandle);

      // A new row is inserted only when its brief column is set. ShowingEditor forces seq to be
      // entered first, so the sequence is seq, then brief, then insert, after which a fresh
      // placeholder row is appended.
      if (gridRow.RowState == DataRowState.Added) {
        if (e.Column.FieldName != "brief") {
          return;
        }

        DataRow afterInputRow = gridRow;

        if (!m_dbBriefObject.IsValidInput(SaveMode.ADDNEW, afterInputRow)) {
          if (m_dbBriefObject.LastInvalidErrMessage != string.Empty) {
            MessageBox.Show(m_dbBriefObject.LastInvalidErrMessage);
          } else {
            MessageBox.Show(Properties.Resources.Str03985);
          }
          // If validation fails, the brief value is restored and the row stays uninserted.
          afterInputRow[e.Column.FieldName] = e.OldValue;
          return;
        }

        if (m_dbBriefObject.InsertRow(afterInputRow, true)) {
          AddNewBriefRow(gridIndex);
        }
      } else {
        // Changing seq on a saved row is refused and reverted, since seq keys the local table.
        if (e.Column.FieldName == "seq") {
          MsgBox.ShowInformation(Properties.Resources.Str06897, Properties.Resources.Str01149);
          gridRow[e.Column.FieldName] = e.OldValue;
          return;
        }

        // A still-pending proposed version is committed so the update sees the new value.
        if (gridRow.RowState == DataRowState.Unchanged) {
          if (gridRow.HasVersion(DataRowVersion.Proposed)) {
            gridRow.EndEdit();
          }
        }

        this.UpdateBrief(gridRow, e.Column.FieldName, listIndex);
      }
    }

    /// <summary>
    /// Stamps the updater, validates in EDIT mode and writes the row; on invalid input, only the
    /// changed field is rolled back to its original version.
    /// </summary>
    private bool UpdateBrief(DataRow _dtRow, string _fieldName, int _listindex) {
      if (this.m_isReadOnlyAuth) {
        MsgBox.ShowInformation(Properties.Resources.Str04008, "");
        return false;
      }

      _dtRow["data_updater"] = GVar.LoginUser.UserCode;

      if (!m_dbBriefObject.IsValidInput(SaveMode.EDIT, _dtRow)) {
        if (m_dbBriefObject.LastInvalidErrMessage != string.Empty) {
          MessageBox.Show(m_dbBriefObject.LastInvalidErrMessage);
        } else {
          MessageBox.Show(Properties.Resources.Str03985);
        }
        _dtRow[_fieldName] = _dtRow[_fieldName, DataRowVersion.Original];
        return false;
      }

      return m_dbBriefObject.UpdateRow(_dtRow, true);
    }

    /// <summary>
    /// On the placeholder row, every column except seq is locked until seq has a value, and the
    /// focus moves back one cell so the user enters seq first.
    /// </summary>
    private void tableViewBt_ShowingEditor(object sender, ShowingEditorEventArgs e) {
      int gridIndex = (sender as TableView).Name == "tableViewBt1" ? 0 : 1;

      DataRow gridRow = (e.Row as DataRowView).Row;
      if (gridRow.RowState == DataRowState.Added) {
        if (gridRow["seq"].ToString() == string.Empty && e.Column.FieldName != "seq") {
          e.Cancel = true;
          (m_dataGridBottoms[gridIndex].View as TableView).MovePrevCell();
          return;
        }
      }
    }

    private void btnUserAcountAdd_Click(object sender, RoutedEventArgs e) {
      // Opens the user-account dialog in add mode, with the focused account as parent; saved
      // records reach the grid through SaveWindowHandler, not after the dialog closes.
      AcntUserAccountSaveWindow acntAccWindow = new AcntUserAccountSaveWindow(SaveMode.ADDNEW) {
        Owner = this.Owner,
        CallerHandler = new SaveWindowDelegate(SaveWindowHandler),
        ParentCode = this.GetRowKey(dataGrid1.View.FocusedRowHandle)
      };

      bool? dlg = acntAccWindow.ShowDialog();
      if (dlg == null || dlg == false) {
        return;
      }
    }    
  }
}

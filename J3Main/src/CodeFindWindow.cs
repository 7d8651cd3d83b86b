using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// The plain find window of a code table, its view built in code: a button row (선택, 조회(F5), 닫기),
    /// the search text with its search setup and row limit, and a read-only grid of the table's rows.
    /// The kinds (credit cards, categories, departments, cashbook accounts and payment kinds, events)
    /// give the SELECT, the fixed conditions, the columns and the search fields; search, pick and
    /// result handling are FindWindowHelper's, as in the other find windows.
    /// </summary>
    public abstract class CodeFindWindow : Window, IFindWindow
    {
        protected readonly MjDataGrid dataGrid1 = new MjDataGrid();
        protected readonly TableView dataview = new TableView();
        protected readonly TextBox txtFind = new TextBox { Width = 150, Height = 24, Margin = new Thickness(6, 0, 2, 0), VerticalContentAlignment = VerticalAlignment.Center };
        protected readonly Button btnSelect = new Button { Content = "선택", Width = 70, Height = 26, Margin = new Thickness(2, 0, 2, 0) };
        protected readonly Button btnQuery = new Button { Content = "조회(F5)", Width = 70, Height = 26, Margin = new Thickness(2, 0, 2, 0) };
        protected readonly Button btnClose = new Button { Content = "닫기", Width = 70, Height = 26, Margin = new Thickness(2, 0, 2, 0), IsCancel = true };
        protected readonly Button btnFindSetup = new Button { Content = "검색설정", Width = 70, Height = 26, Margin = new Thickness(2, 0, 2, 0) };
        protected readonly SearchLimitBox searchLimitBox = new SearchLimitBox { Margin = new Thickness(4, 0, 4, 0), VerticalAlignment = VerticalAlignment.Center };

        private readonly FindWindowParamsBase m_parms;
        private readonly TableBase m_dbObject;
        private readonly FindWindowHelper m_helper;
        private readonly FindSetupWindow m_FindSetupWindow;
        private readonly IConfigManager m_cfgForm;
        private readonly IConfigManager m_cfgGrid;

        /// <param name="_parms">the caller's Params (the kind's nested class)</param>
        /// <param name="_dbObject">the table; its KeyField is the key column of the rows</param>
        /// <param name="_caption">the name of what is found ("신용카드" ...), for the title and the helper's messages</param>
        protected CodeFindWindow(FindWindowParamsBase _parms, TableBase _dbObject, string _caption)
        {
            m_parms = _parms;
            m_dbObject = _dbObject;
            Title = _caption + " 검색";
            Width = 640;
            Height = 480;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            BuildLayout();

            string clsName = this.GetType().Name;
            m_cfgForm = GMod.GetUserConfig(clsName, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
            m_helper = new FindWindowHelper(this, dataGrid1, _caption, m_dbObject, m_FindSetupWindow, m_cfgForm);

            Loaded += Window_Loaded;
            ContentRendered += Window_ContentRendered;
            Closing += Window_Closing;
            PreviewKeyDown += Window_PreviewKeyDown;
        }

        #region The kinds
        /// <summary>SELECT ... FROM ... AS a (no WHERE)</summary>
        protected abstract string GetSqlSelect();

        /// <summary>the fixed conditions, each as " AND ..." (hidden rows, office, kind)</summary>
        protected virtual string GetSqlWhere() { return string.Empty; }

        /// <summary>ORDER BY of the list ("" = a.code)</summary>
        protected virtual string OrderBy { get { return string.Empty; } }

        /// <summary>the grid columns (AddColumn)</summary>
        protected abstract void AddColumns();

        /// <summary>the search fields of the search setup (AddA / AddN)</summary>
        protected abstract void AddFindFields(FindSetupWindow _setup);
        #endregion

        protected GridColumn AddColumn(string _field, string _header, double _width)
        {
            GridColumn col = new GridColumn { FieldName = _field, Header = _header, Width = _width };
            dataGrid1.Columns.Add(col);
            return col;
        }

        private void BuildLayout()
        {
            StackPanel right = new StackPanel { Orientation = Orientation.Horizontal };
            DockPanel.SetDock(right, Dock.Right);
            right.Children.Add(btnSelect);
            right.Children.Add(btnQuery);
            right.Children.Add(btnClose);

            StackPanel left = new StackPanel { Orientation = Orientation.Horizontal };
            left.Children.Add(txtFind);
            left.Children.Add(btnFindSetup);
            left.Children.Add(searchLimitBox);

            DockPanel top = new DockPanel { Margin = new Thickness(4) };
            DockPanel.SetDock(top, Dock.Top);
            top.Children.Add(right);
            top.Children.Add(left);

            dataGrid1.View = dataview;
            AddColumns();

            DockPanel backPanel = new DockPanel();
            backPanel.Children.Add(top);
            backPanel.Children.Add(dataGrid1);
            Content = backPanel;

            btnSelect.Click += (s, e) => DataSelect();
            btnQuery.Click += (s, e) => RefreshSheet(false);
            btnClose.Click += (s, e) => Close();
            btnFindSetup.Click += (s, e) => m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
            txtFind.KeyDown += txtFind_KeyDown;
            dataGrid1.PreviewKeyDown += dataGrid1_PreviewKeyDown;
            dataview.RowDoubleClick += dataview_RowDoubleClick;
        }

        #region Window events
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (false == GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }
            searchLimitBox.Setting(m_cfgForm);

            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            if (m_parms.IsAllowMultiSelect)
                m_helper.InitMultiSelectGrid();
            else
                m_helper.InitOneSelectGrid();

            // the search fields go in before LoadRecentSetting, which applies the saved setup to them
            AddFindFields(m_FindSetupWindow);
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this;
            txtFind.Text = m_parms.FindText;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            RefreshSheet(true);

            switch (m_helper.FormShownCommon(m_parms))
            {
                case FindWindowHelper.FindResult.SELECTED: DataSelect(); break;
                case FindWindowHelper.FindResult.SHOW_DIALOG: break;
                // no add window for these codes here (they are entered on their own screens)
                default: Close(); break;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            m_FindSetupWindow.Close();
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F5 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left) return;
            ControlsUtil.PerformClick(btnSelect);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter) { e.Handled = true; ControlsUtil.PerformClick(btnSelect); }
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter) { ControlsUtil.PerformClick(btnQuery); e.Handled = true; }
        }
        #endregion

        private bool DataSelect()
        {
            return m_helper.DataSelectCommon();
        }

        private void RefreshSheet(bool _isFirstQuery)
        {
            m_helper.RefreshSheetCommon(GetSqlSelect(), GetSqlWhere(), txtFind.Text, searchLimitBox, _isFirstQuery, OrderBy);
        }

        #region IFindWindow
        public DataRow GetResultRow() { return m_helper.GetResultRowCommon(); }
        public DataTable GetResultTable() { return m_helper.SelectedDataTable; }
        public string GetResultCallType() { return m_helper.CallType; }
        #endregion
    }
}

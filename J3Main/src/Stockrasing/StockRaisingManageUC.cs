// 재고번호(이력번호) 관리: 메뉴 mnuStockRaisingManage(AddonStockraising)가 연다. 형제 화면 StockRaisingHistoryUC(이력 조회)가
// 한 재고번호의 입출고 이력을 보여 준다면, 이 화면은 사업장·창고의 재고번호별 현재 수량(stock_raising_m.total)을 보여 주고,
// 전표 없이 임의로 재고번호 수량을 넣거나 빼는(이력 stype 0 '임의생성', 재고조정입고/출고) 일을 한다.
// 기록은 StockRasingUtill.Insert가 한다 (마스터가 없으면 만들고 수량을 더하거나 뺀다).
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
using MjWpfForms;

namespace J3Main.Stockrasing
{
    /// <summary>
    /// Builds its whole view in code: BuildView creates a top bar for filters, a bottom bar for
    /// entry and the grid between them. Window_Loaded fills the two combos, and
    /// Window_ContentRendered checks the VIEW_OR_USE right before the first RefreshSheet. Focusing
    /// a grid row copies that row into the bottom bar through LoadFocused. The in and out buttons
    /// then post through AddManual, which reloads the list on success.
    /// </summary>
    [DesignTimeVisible(false)]
    public class StockRaisingManageUC : MdiChildCommon
    {
        /// <summary>
        /// The form config is keyed by the type name, and the grid config is keyed by the form
        /// config's ID. That is why the constructor creates m_cfgForm first.
        /// </summary>
        private readonly IConfigManager m_cfgForm;
        private readonly IConfigManager m_cfgGrid;
        /// <summary>
        /// Holds the rows currently bound to the grid. RefreshSheet disposes it and replaces it on
        /// every query.
        /// </summary>
        private DataTable m_dtTable;

        private readonly DockPanel backPanel = new DockPanel();
        private readonly Button btnQuery = new Button { Content = "조회(F5)", Width = 80, Margin = new Thickness(2) };
        private readonly Button btnClose = new Button { Content = "닫기(Esc)", Width = 80, Margin = new Thickness(2) };
        private readonly Button btnExcel = new Button { Content = "엑셀(F8)", Width = 80, Margin = new Thickness(2) };
        private readonly MjComboBox cmbOffice = new MjComboBox { Width = 120, Margin = new Thickness(2) };
        private readonly MjComboBox cmbStoreHouses = new MjComboBox { Width = 120, Margin = new Thickness(2) };
        private readonly TextBox txtFind = new TextBox { Width = 150, Margin = new Thickness(2) };
        private readonly CheckBox chkStockZeroInc = new CheckBox { Content = "재고 0 포함", VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(6, 2, 2, 2) };
        private readonly MjDataGrid dataGrid1 = new MjDataGrid();
        private readonly TableView tableView1 = new TableView();
        private readonly TextBox txtProduct = new TextBox { Width = 120, Margin = new Thickness(2) };
        private readonly TextBlock lblProductName = new TextBlock { Width = 180, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(2) };
        private readonly TextBox txtStockNo = new TextBox { Width = 120, Margin = new Thickness(2) };
        private readonly MjNumericBox txtQty = new MjNumericBox { Width = 80, Margin = new Thickness(2) };
        private readonly Button btnIn = new Button { Content = "임의 입고", Width = 80, Margin = new Thickness(2) };
        private readonly Button btnOut = new Button { Content = "임의 출고", Width = 80, Margin = new Thickness(2) };
        /// <summary>
        /// Holds the internal product key (product_m.code), not the code1 that txtProduct shows.
        /// LoadFocused or FindProduct sets it, and 0 means no product is resolved, which AddManual
        /// rejects.
        /// </summary>
        private int m_pcode;

        public StockRaisingManageUC()
        {
            Title = "재고번호 관리";
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // The controls are field initialisers that already exist at this point. BuildView
            // therefore only arranges them and wires their events before the window events below
            // are hooked.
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
            var top = new WrapPanel { Margin = new Thickness(2) };
            top.Children.Add(btnQuery);
            top.Children.Add(btnClose);
            top.Children.Add(btnExcel);
            top.Children.Add(Label("사업장"));
            top.Children.Add(cmbOffice);
            top.Children.Add(Label("창고"));
            top.Children.Add(cmbStoreHouses);
            top.Children.Add(Label("검색(상품/재고번호)"));
            top.Children.Add(txtFind);
            top.Children.Add(chkStockZeroInc);

            var edit = new WrapPanel { Margin = new Thickness(2) };
            edit.Children.Add(Label("상품코드"));
            edit.Children.Add(txtProduct);
            edit.Children.Add(lblProductName);
            edit.Children.Add(Label("재고번호"));
            edit.Children.Add(txtStockNo);
            edit.Children.Add(Label("수량"));
            edit.Children.Add(txtQty);
            edit.Children.Add(btnIn);
            edit.Children.Add(btnOut);

            // Each pair is a field name and a header, and the column Name becomes "col_" plus the
            // field, for example col_total. The field names must match the aliases in the
            // RefreshSheet query. midx, pcode and scode are selected there but get no column;
            // LoadFocused still reads pcode from the row.
            foreach (var col in new[] { new[] { "pcode1", "상품코드" }, new[] { "pname", "상품명" }, new[] { "pnorm", "규격" }, new[] { "stockno", "재고번호" },
                                        new[] { "sname", "창고" }, new[] { "total", "재고" }, new[] { "last_date", "최근거래일" } })
            {
                dataGrid1.Columns.Add(new GridColumn { FieldName = col[0], Header = col[1], Name = "col_" + col[0] });
            }
            // The grid is read-only. Quantities change only through the in and out buttons in the
            // bottom bar.
            tableView1.AllowEditing = false;
            dataGrid1.View = tableView1;

            // A DockPanel gives its last child the remaining space. The grid is therefore added
            // after the top bar and bottom bar so it fills the middle.
            DockPanel.SetDock(top, Dock.Top);
            DockPanel.SetDock(edit, Dock.Bottom);
            backPanel.Children.Add(top);
            backPanel.Children.Add(edit);
            backPanel.Children.Add(dataGrid1);
            Content = backPanel;

            btnQuery.Click += (s, e) => RefreshSheet();
            btnClose.Click += (s, e) => Close();
            btnExcel.Click += (s, e) => GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true);
            // The 0 and 1 passed here are AddManual's _type: 0 puts quantity in, 1 takes it out.
            btnIn.Click += (s, e) => AddManual(0);
            btnOut.Click += (s, e) => AddManual(1);
            chkStockZeroInc.Click += (s, e) => RefreshSheet();
            cmbOffice.SelectionChanged += cmbOffice_SelectionChanged;
            // RemovedItems is empty when a combo gets its first selection. The initial fill in
            // Window_Loaded therefore does not query, and only a real change of storehouse reloads
            // the list.
            cmbStoreHouses.SelectionChanged += (s, e) => { if (e.RemovedItems.Count > 0) RefreshSheet(); };
            txtFind.KeyDown += (s, e) => { if (e.Key == Key.Return) { e.Handled = true; RefreshSheet(); } };
            // Leaving the product box looks the code up again each time. FindProduct clears
            // m_pcode first, so a changed or blank code never keeps an old product.
            txtProduct.LostFocus += (s, e) => FindProduct();
            // Copies the focused row's product and stock number into the bottom bar, so the next
            // in or out applies to that row. The quantity box is left as it is.
            tableView1.FocusedRowChanged += (s, e) => LoadFocused();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }
            ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BOTH);
            // Both combos start at the login user's office and storehouse. The storehouse list
            // here is read for the login office, not for the combo's value.
            cmbOffice.Fill(OfficesTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            cmbStoreHouses.Fill(StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Without the VIEW_OR_USE right the window closes before any data is queried.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true))
            {
                Close();
                return;
            }
            RefreshSheet();
        }

        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only unmodified keys act as shortcuts, so combinations such as Ctrl+F5 pass through.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
            {
                return;
            }
            switch (e.Key)
            {
                // PerformClick raises the button's Click, so the key and the mouse run the same
                // handler.
                case Key.F5: ControlsUtil.PerformClick(btnQuery); e.Handled = true; break;
                case Key.F8: ControlsUtil.PerformClick(btnExcel); e.Handled = true; break;
                case Key.Escape: ControlsUtil.PerformClick(btnClose); e.Handled = true; break;
            }
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means the first selection, not a user change, so nothing is
            // refilled.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            // Refills the storehouses for the newly chosen office with no preferred storehouse,
            // then reloads the list for the new pair.
            cmbStoreHouses.Fill(StoreHousesTable.GetFillComboBoxData(GMod.ConvertToInt(cmbOffice.SelectedValue?.ToString()), ""), FillComboBoxUtil.TopItemType.NONE);
            RefreshSheet();
        }

        /// <summary>재고번호별 현재 수량 (빈 재고번호는 이 기능 밖이라 뺀다; 0은 "재고 0 포함"일 때만).</summary>
        private void RefreshSheet()
        {
            // With either combo unset, the method returns without querying and the grid keeps its
            // previous rows.
            if (cmbOffice.SelectedValue == null || cmbStoreHouses.SelectedValue == null)
            {
                return;
            }
            // last_date is a correlated subquery: the latest dealdate among this master's
            // stock_raising_d rows, or NULL when it has none. The inner joins leave out masters
            // whose product or storehouse row cannot be matched.
            string sql = "SELECT sm.midx, sm.pcode, pm.code1 AS pcode1, pm.name AS pname, pm.norm AS pnorm, sm.stockno, sm.scode, sh.name AS sname, sm.total"
                       + ", (SELECT MAX(sd.dealdate) FROM stock_raising_d AS sd WHERE sd.midx = sm.midx) AS last_date"
                       + " FROM stock_raising_m AS sm"
                       + " INNER JOIN product_m AS pm ON sm.pcode = pm.code"
                       + " INNER JOIN storehouses AS sh ON sm.scode = sh.code"
                       + " WHERE sm.ocode = " + GMod.ConvertToInt(cmbOffice.SelectedValue.ToString())
                       + " AND sm.scode = " + GMod.ConvertToInt(cmbStoreHouses.SelectedValue.ToString())
                       + " AND sm.stockno <> ''";
            // IsChecked is a nullable bool, so an indeterminate box is handled as unchecked and
            // zero totals are hidden.
            if (chkStockZeroInc.IsChecked != true)
            {
                sql += " AND sm.total <> 0";
            }
            if (txtFind.Text.Trim() != string.Empty)
            {
                // Backslashes and single quotes are doubled before the text is placed inside a
                // quoted SQL literal.
                string find = txtFind.Text.Trim().Replace("\\", "\\\\").Replace("'", "''");
                // For the text A1 this adds code1 LIKE 'A1%' OR name LIKE '%A1%' OR stockno LIKE
                // 'A1%'. Product code and stock number match as prefixes, and the name matches
                // anywhere.
                sql += string.Format(" AND (pm.code1 LIKE '{0}%' OR pm.name LIKE '%{0}%' OR sm.stockno LIKE '{0}%')", find);
            }
            sql += " ORDER BY pm.name, sm.stockno";

            // Disposes the previous table before the grid is rebound to the new one.
            m_dtTable?.Dispose();
            m_dtTable = GVar.Db.GetDataTable(sql);
            dataGrid1.ItemsSource = m_dtTable;
            // A null result binds nothing and shows no message. Only an empty table shows the
            // zero-rows message, for 1000 ms.
            if (m_dtTable != null && m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }
        }

        private void LoadFocused()
        {
            // When the focused handle yields no DataRowView, for example in an empty grid, the
            // bottom bar keeps what it holds.
            if (!(dataGrid1.GetRow(tableView1.FocusedRowHandle) is DataRowView row))
            {
                return;
            }
            // The internal key comes from the hidden pcode field, while the box shows pcode1, the
            // code users type.
            m_pcode = GMod.ConvertToInt(row["pcode"].ToString());
            txtProduct.Text = row["pcode1"].ToString();
            lblProductName.Text = row["pname"].ToString();
            txtStockNo.Text = row["stockno"].ToString();
        }

        /// <summary>상품코드(code1)로 상품을 찾는다.</summary>
        private void FindProduct()
        {
            // Clearing first means a failed lookup leaves m_pcode at 0 and the name blank.
            m_pcode = 0;
            lblProductName.Text = string.Empty;
            string code = txtProduct.Text.Trim();
            if (code == string.Empty)
            {
                return;
            }
            // Matches code1 exactly and skips hidden products. LIMIT 1 keeps a single row if
            // several products share the code, and a null row leaves the product unresolved.
            DataRow row = GVar.Db.GetDataRow(string.Format("SELECT code, name FROM product_m WHERE code1 = '{0}' AND hidden = 0 LIMIT 1",
                code.Replace("\\", "\\\\").Replace("'", "''")));
            if (row != null)
            {
                m_pcode = GMod.ConvertToInt(row["code"].ToString());
                lblProductName.Text = row["name"].ToString();
            }
        }

        /// <summary>
        /// 전표 없이 재고번호 수량을 넣거나(0) 뺀다(1): 이력 stype 0(임의생성), 전표구분 재고조정입고/출고.
        /// 같은 상품·창고·재고번호의 마스터가 있으면 거기에 더한다.
        /// </summary>
        private void AddManual(int _type)
        {
            // Posting needs the INPUT right; without it nothing is checked or written.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT, false, true))
            {
                return;
            }
            // Covers a product code that was typed but never looked up. One more lookup is made
            // before validating.
            if (m_pcode <= 0)
            {
                FindProduct();
            }
            string stockno = txtStockNo.Text.Trim();
            // The quantity must be positive. The direction comes only from _type, never from the
            // sign, and a text that converts to 0 is rejected.
            double qty = GMod.ConvertToDouble(txtQty.Text);
            if (m_pcode <= 0 || stockno == string.Empty || qty <= 0)
            {
                MsgBox.ShowInformation("상품, 재고번호, 수량을 넣으십시오.");
                return;
            }
            // The storehouse and office come from the combos, not from the focused row. A master
            // is matched on product, storehouse, office and stock number together.
            int scode = GMod.ConvertToInt(cmbStoreHouses.SelectedValue?.ToString());
            int ocode = GMod.ConvertToInt(cmbOffice.SelectedValue?.ToString());   // 목록(RefreshSheet)의 사업장
            object found = GVar.Db.ExecuteScalarObject(string.Format(
                "SELECT midx FROM stock_raising_m WHERE pcode = {0} AND scode = {1} AND ocode = {2} AND stockno = '{3}' LIMIT 1",
                m_pcode, scode, ocode, stockno.Replace("\\", "\\\\").Replace("'", "''")));
            // -1 marks that no master exists for that combination, and it is passed on to Insert
            // as it stands.
            int midx = found == null || found == DBNull.Value ? -1 : GMod.ConvertToInt(found.ToString());
            // Taking out needs an existing master. For example, an out for a stock number that is
            // not listed shows the message and writes nothing, while an in for it goes ahead.
            if (_type == 1 && midx <= 0)
            {
                MsgBox.ShowInformation("그 재고번호의 재고가 없습니다.");
                return;
            }
            // In posts as AdjustBuy and out posts as AdjustSale.
            StockType slipType = _type == 0 ? StockType.AdjustBuy : StockType.AdjustSale;
            // The deal date is today as yyyy-MM-dd. A result of 0 or less is treated as failure:
            // the error shows and the list is not reloaded.
            if (StockRasingUtill.Insert(m_pcode, qty, "0", scode, DateTime.Today.ToString("yyyy-MM-dd"), 0, 0, slipType, stockno, _type, 0, midx, ocode) <= 0)
            {
                MsgBox.ShowError(Properties.Resources.Str05338);
                return;
            }
            // After success the list reloads so total shows the new quantity. The bottom bar keeps
            // its values, so another click posts the same quantity again.
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
            RefreshSheet();
        }
    }
}

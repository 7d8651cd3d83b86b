// 주문화물 발송현황 (메인 메뉴 mnuShipAskOrdListManageUC, AddonAskjay; 권한 항목은 조회만): 매출주문(sale_ord_m)에 적은 발송 요청
// (ask_*: 택배사, 배송방법, 포장상태, 메모, 개별단가, 운임/특별운임/기타운임 — AuthorityPatch가 붙이는 열)을 기간·거래처·택배사·배송방법으로
// 모아 보인다. 줄을 두 번 누르면 그 주문서(SaleOrderSaveUC)를 연다. 택배사/배송방법 이름은 그 열들의 설명에 있는 번호 그대로.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// Sales-order shipping list screen that builds its whole view in code: filters across the top
    /// and a summed grid below with one row per order.
    /// </summary>
    public class ShipAskOrdListManageUC : MdiChildCommon
    {
        /// <summary>
        /// Each name's array position is its stored code, so index 0 is code 0. The same arrays
        /// fill the combos after an "all" entry and form the ELT list in RefreshSheet, so
        /// reordering names changes both mappings together.
        /// </summary>
        private static readonly string[] DELIVERY_TYPES = { "미정", "경동", "대신", "쿽서비스", "방문수령", "기타" };
        private static readonly string[] SHIPPING_TYPES = { "미정", "현불화물", "현불택배", "착불화물", "착불택배", "직접수령" };

        /// <summary>
        /// Per-user form and grid settings; the grid settings are looked up by the form config's
        /// ID.
        /// </summary>
        private readonly IConfigManager m_cfgForm, m_cfgGrid;
        private DataTable m_dtTable;

        private readonly MjDateTerm dtpDate = new MjDateTerm { Margin = new Thickness(3) };
        private readonly FindBox fbCustomer = new FindBox { Width = 160, Margin = new Thickness(3), FindTypes = FindBox.FindBoxFindType.Customers };
        private readonly ComboBox cmbDeliveryType = new ComboBox { Width = 90, Margin = new Thickness(3) };
        private readonly ComboBox cmbShippingType = new ComboBox { Width = 90, Margin = new Thickness(3) };
        private readonly MjDataGrid dataGrid1 = new MjDataGrid();

        /// <summary>
        /// Builds the view at once but defers initialisation to Loaded and the authority check to
        /// ContentRendered; either one failing closes the screen. Closing saves the form settings
        /// and the grid layout.
        /// </summary>
        public ShipAskOrdListManageUC()
        {
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            BuildView();
            Loaded += (s, e) => { if (!InitControls()) Close(); };
            ContentRendered += (s, e) => { if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE)) Close(); };
            Closing += (object s, ItemCancelEventArgs e) => { ClosingCommon(m_cfgForm); dataGrid1.MjSaveLayout(); };
        }

        private void BuildView()
        {
            var top = new WrapPanel();
            top.Children.Add(new Label { Content = "주문일자" });
            top.Children.Add(dtpDate);
            top.Children.Add(new Label { Content = "거래처" });
            top.Children.Add(fbCustomer);
            top.Children.Add(new Label { Content = "택배사" });
            top.Children.Add(cmbDeliveryType);
            top.Children.Add(new Label { Content = "배송방법" });
            top.Children.Add(cmbShippingType);
            top.Children.Add(NewButton("조회", (s, e) => RefreshSheet()));
            top.Children.Add(NewButton("인쇄", (s, e) => Print()));
            top.Children.Add(NewButton("엑셀", (s, e) => GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true)));
            top.Children.Add(NewButton("닫기", (s, e) => Close()));

            // Field names must match the aliases in RefreshSheet's SELECT; the headers show the
            // raw field names.
            string[] fields = { "orddate", "midx", "comp_name", "ask_delivery_name", "ask_shipping_name", "ask_packing", "ask_memo",
                                "qty", "tot_amt", "ask_price", "ask_ship_charge", "ask_special_charge", "ask_etc_charge", "deliverydate", "remarks" };
            foreach (string f in fields) dataGrid1.Columns.Add(new GridColumn { FieldName = f, Header = f });
            var view = new TableView();
            // Double-clicking a row opens that sales order in a new MDI child.
            view.RowDoubleClick += (s, e) => OpenOrder(e.HitInfo.RowHandle);
            dataGrid1.View = view;

            var root = new DockPanel();
            // The top panel is docked first, so the grid, added last, fills the remaining space.
            DockPanel.SetDock(top, Dock.Top);
            root.Children.Add(top);
            root.Children.Add(dataGrid1);
            Content = root;
        }

        private static Button NewButton(string _text, RoutedEventHandler _click)
        {
            var btn = new Button { Content = _text, Margin = new Thickness(3), Padding = new Thickness(8, 0, 8, 0) };
            btn.Click += _click;
            return btn;
        }

        /// <summary>
        /// Returns false when the common load fails, which makes the Loaded handler close the
        /// screen. It sets the default period to the last seven days up to today and formats
        /// quantity and amount columns with the configured decimal places.
        /// </summary>
        private bool InitControls()
        {
            if (!LoadedCommon(m_cfgForm)) return false;
            CustomersFindWindow.Params custParams = new CustomersFindWindow.Params("");
            custParams.BizMode = BizMode.SALE;
            custParams.IsAllowAddNew = false;
            fbCustomer.Parms = custParams;
            FillTypes(cmbDeliveryType, DELIVERY_TYPES);
            FillTypes(cmbShippingType, SHIPPING_TYPES);
            dtpDate.SelectedDate1 = DateTime.Today.AddDays(-7);
            dtpDate.SelectedDate2 = DateTime.Today;

            dataGrid1.SetMjStyle(m_cfgGrid, this, summaryType: MjDataGrid.CustomSummaryType.SUM);
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, true);
            foreach (string f in new[] { "tot_amt", "ask_price", "ask_ship_charge", "ask_special_charge", "ask_etc_charge" })
                dataGrid1.SetColumnTypeNumber(f, GVar.ConfigDB.OptAmtDecNum, false, false, true, true);
            return true;
        }

        /// <summary>
        /// Item 0 is the "all" entry, so SelectedIndex - 1 is the stored code; in the delivery
        /// list, index 3 gives code 2.
        /// </summary>
        private static void FillTypes(ComboBox _cmb, string[] _names)
        {
            _cmb.Items.Add(Properties.Resources.Str00428);   // 전체 (FillComboBoxUtil.TopItemType.ALL의 글)
            foreach (string n in _names) _cmb.Items.Add(n);
            _cmb.SelectedIndex = 0;
        }

        /// <summary>기간의 매출주문 가운데 조건에 맞는 주문서마다 한 줄: 발송 요청 항목과 주문 수량·합계.</summary>
        private void RefreshSheet()
        {
            // Dates, office and the optional filters go in as DB parameters; only the fixed name
            // arrays are written into the SQL text.
            var prms = new List<DbParameter>
            {
                GVar.Db.CreateDbParameter("@d1", dtpDate.SelectedDate1.Date),
                GVar.Db.CreateDbParameter("@d2", dtpDate.SelectedDate2.Date),
                GVar.Db.CreateDbParameter("@ocode", GVar.LoginUser.OfficeCode)
            };
            // ELT counts from 1 while codes start at 0, hence the + 1: code 0 picks the first
            // name, and a code past the end of the list gives a NULL name.
            string sql = "SELECT m.midx, m.orddate, m.deliverydate, m.ccode, c.comp_name, m.remarks"
                + ", m.ask_delivery_type, ELT(m.ask_delivery_type + 1, '" + string.Join("','", DELIVERY_TYPES) + "') AS ask_delivery_name"
                + ", m.ask_shipping_type, ELT(m.ask_shipping_type + 1, '" + string.Join("','", SHIPPING_TYPES) + "') AS ask_shipping_name"
                + ", m.ask_packing, m.ask_memo, m.ask_price, m.ask_ship_charge, m.ask_special_charge, m.ask_etc_charge"
                + ", SUM(d.qty) AS qty, SUM(d.tot_amt) AS tot_amt"
                + " FROM sale_ord_m AS m INNER JOIN customers AS c ON m.ccode = c.code"
                + " LEFT JOIN sale_ord_d AS d ON m.midx = d.midx"
                + " WHERE m.orddate BETWEEN @d1 AND @d2 AND m.ocode = @ocode";
            // The customer filter is added only for a positive code; 0 means no customer was
            // chosen.
            if (fbCustomer.GetCodeToInt(0) > 0)
            {
                sql += " AND m.ccode = @ccode";
                prms.Add(GVar.Db.CreateDbParameter("@ccode", fbCustomer.GetCodeToInt(0)));
            }
            if (cmbDeliveryType.SelectedIndex > 0)
            {
                sql += " AND m.ask_delivery_type = @dtype";
                prms.Add(GVar.Db.CreateDbParameter("@dtype", cmbDeliveryType.SelectedIndex - 1));
            }
            if (cmbShippingType.SelectedIndex > 0)
            {
                sql += " AND m.ask_shipping_type = @stype";
                prms.Add(GVar.Db.CreateDbParameter("@stype", cmbShippingType.SelectedIndex - 1));
            }
            // Grouping by m.midx gives one row per order with its detail quantity and amount
            // summed. The LEFT JOIN keeps orders that have no detail lines, and their sums come
            // back NULL.
            sql += " GROUP BY m.midx ORDER BY m.orddate, m.midx";

            DataTable dt = GVar.Db.GetDataTable(sql, prms.ToArray());
            // A null result leaves the previous table and grid as they were.
            if (dt == null) return;
            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = dt;
            dataGrid1.ItemsSource = m_dtTable;
            if (m_dtTable.Rows.Count == 0) FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
        }

        private void Print()
        {
            // Printing needs the (GV)PrintYn authority; without it a message is shown and nothing
            // is printed.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }
            MjDataGridPrintContent setting = new MjDataGridPrintContent();
            setting.Header.Title = Title;
            setting.Header.LeftText = GVar.LoginUser.OfficeName;
            setting.IsLandscape = true;
            dataGrid1.PrintDialog(setting, false);
        }

        private void OpenOrder(int _rowHandle)
        {
            // A row handle that does not resolve to a DataRowView opens nothing.
            DataRowView drv = dataGrid1.GetRow(_rowHandle) as DataRowView;
            if (drv == null) return;
            ((MainWindow)Application.Current.MainWindow).MdiChildShow(new SaleOrderSaveUC(BizMode.SALE, (int)drv["midx"]));
        }
    }
}

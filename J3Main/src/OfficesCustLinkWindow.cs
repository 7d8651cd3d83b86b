// 업체연동관리 (사업장관리 OfficesManageUC의 [업체연동관리], 관리자/사업장관리자만): ocustlink(ocode_from, ocode_to, ccode) —
// "사업장 ocode_from의 장부에서 거래처 ccode가 사업장 ocode_to이다" — 를 사업장마다 지정/해제한다. 이 연결로 지점 간 전표 복사
// (SaleOfficeCopyDialog.GetLinkOCode: 보내는 쪽 연결과 받는 쪽의 반대 연결), 본사 발주/검수(Han*: ocode_to = 1) 등이 상대 사업장과
// 그 사업장을 나타내는 거래처를 찾는다. 사업장을 지우면 OfficesTable이 두 방향의 연결을 함께 지운다.
using System.Data;
using System.Windows;
using System.Windows.Controls;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;

namespace J3Main
{
    /// <summary>
    /// The whole layout is built in code: office combo on top, link buttons at the bottom, grid in
    /// the remaining space.
    /// </summary>
    public class OfficesCustLinkWindow : Window
    {
        /// <summary>
        /// The selected office is the "from" side of every query, insert and delete.
        /// </summary>
        private readonly ComboBox cmbOffice = new ComboBox { Width = 180, Margin = new Thickness(3) };
        private readonly DataGrid dataGrid1 = new DataGrid { IsReadOnly = true, AutoGenerateColumns = true, SelectionMode = DataGridSelectionMode.Single, Margin = new Thickness(3) };
        private readonly FindBox fbCustomer = new FindBox { Width = 200, Margin = new Thickness(3), FindTypes = FindBox.FindBoxFindType.Customers };
        /// <summary>
        /// Replaced only when a query succeeds. A null result leaves the previous rows in the grid.
        /// </summary>
        private DataTable m_dtTable;

        public OfficesCustLinkWindow()
        {
            Title = "업체연동관리";
            Width = 640; Height = 480;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var top = new DockPanel { Margin = new Thickness(3) };
            top.Children.Add(new Label { Content = "사업장" });
            top.Children.Add(cmbOffice);
            DockPanel.SetDock(top, Dock.Top);

            var bottom = new WrapPanel { Margin = new Thickness(3) };
            bottom.Children.Add(new Label { Content = "연동 거래처" });
            bottom.Children.Add(fbCustomer);
            bottom.Children.Add(NewButton("지정", (s, e) => SaveLink()));
            bottom.Children.Add(NewButton("해제", (s, e) => DeleteLink()));
            bottom.Children.Add(NewButton("닫기", (s, e) => Close()));
            DockPanel.SetDock(bottom, Dock.Bottom);

            var root = new DockPanel();
            root.Children.Add(top);
            root.Children.Add(bottom);
            root.Children.Add(dataGrid1);
            Content = root;

            Loaded += Window_Loaded;
        }

        private static Button NewButton(string _text, RoutedEventHandler _click)
        {
            var btn = new Button { Content = _text, Margin = new Thickness(3), Padding = new Thickness(8, 0, 8, 0) };
            btn.Click += _click;
            return btn;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Starts on the login user's office, since the combo is locked unless the user is an
            // admin.
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            // 사업장관리자는 자기 사업장의 연결만
            cmbOffice.IsEnabled = GVar.LoginUser.IsAdmin;
            // Handlers are attached after the combo is filled, so filling does not trigger a
            // refresh. The first refresh is the explicit call below.
            cmbOffice.SelectionChanged += (s, a) => RefreshSheet();
            dataGrid1.SelectionChanged += (s, a) => ShowSelectedCustomer();
            RefreshSheet();
        }

        private int FromOffice { get { return GMod.ConvertToInt(cmbOffice.SelectedValue); } }

        /// <summary>고른 사업장의 장부에서 다른 사업장마다 그 사업장을 나타내는 거래처 (없으면 빈칸).</summary>
        private void RefreshSheet()
        {
            // Gives one row per visible office other than the chosen one. The left joins leave
            // ccode and comp_name as DBNull where no link from the chosen office exists.
            string sql = "SELECT o.code AS ocode_to, o.comp_name AS office_name, l.ccode, c.comp_name"
                + " FROM offices AS o"
                + " LEFT JOIN ocustlink AS l ON l.ocode_to = o.code AND l.ocode_from = @from"
                + " LEFT JOIN customers AS c ON l.ccode = c.code"
                + " WHERE o.code <> @from AND o.hidden = 0 ORDER BY o.code";
            DataTable dt = GVar.Db.GetDataTable(sql, new[] { GVar.Db.CreateDbParameter("@from", FromOffice) });
            if (dt == null) return;
            m_dtTable = dt;
            dataGrid1.ItemsSource = m_dtTable.DefaultView;

            // On each refresh the customer finder is scoped to the chosen office, with add-new
            // turned off, and then cleared.
            CustomersFindWindow.Params prms = new CustomersFindWindow.Params("");
            prms.BizMode = BizMode.BOTH;
            prms.Ocode = FromOffice;
            prms.IsAllowAddNew = false;
            fbCustomer.Parms = prms;
            fbCustomer.ClearTextAndCode();
        }

        private DataRowView Selected { get { return dataGrid1.SelectedItem as DataRowView; } }

        private void ShowSelectedCustomer()
        {
            // Rows without a link clear the finder. Linked rows load the linked customer so it can
            // be seen or replaced.
            if (Selected == null || Selected["ccode"] == System.DBNull.Value) fbCustomer.ClearTextAndCode();
            else fbCustomer.SetTextCode(Selected["ccode"], Selected["comp_name"]);
        }

        /// <summary>고른 줄의 사업장에 찾은 거래처를 잇는다 (한 사업장 쌍에 연결 하나).</summary>
        private void SaveLink()
        {
            // Does nothing unless a row is selected and the finder holds a customer code above
            // zero.
            if (Selected == null || fbCustomer.GetCodeToInt(0) <= 0) return;
            object to = Selected["ocode_to"];
            int ccode = fbCustomer.GetCodeToInt(0);
            // Removing any existing link for this office pair first keeps at most one link per
            // pair. Linking again therefore replaces the customer.
            GVar.Db.ExecuteNonQuery("DELETE FROM ocustlink WHERE ocode_from = @from AND ocode_to = @to",
                new[] { GVar.Db.CreateDbParameter("@from", FromOffice), GVar.Db.CreateDbParameter("@to", to) });
            // A negative result from the insert skips the refresh.
            if (GVar.Db.ExecuteNonQuery("INSERT INTO ocustlink (ocode_from, ocode_to, ccode) VALUES (@from, @to, @ccode)",
                new[] { GVar.Db.CreateDbParameter("@from", FromOffice), GVar.Db.CreateDbParameter("@to", to), GVar.Db.CreateDbParameter("@ccode", ccode) }) < 0) return;
            RefreshSheet();
        }

        private void DeleteLink()
        {
            // Only rows that have a link can be released, and only after the user answers Yes.
            if (Selected == null || Selected["ccode"] == System.DBNull.Value) return;
            if (MsgBox.ShowYesNo(string.Format("[{0}] 연동을 해제하시겠습니까?", Selected["office_name"]), Title) != MessageBoxResult.Yes) return;
            GVar.Db.ExecuteNonQuery("DELETE FROM ocustlink WHERE ocode_from = @from AND ocode_to = @to",
                new[] { GVar.Db.CreateDbParameter("@from", FromOffice), GVar.Db.CreateDbParameter("@to", Selected["ocode_to"]) });
            RefreshSheet();
        }
    }
}

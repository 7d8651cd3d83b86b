// 샵링커 운송장 입력: 주문관리 화면의 [운송장입력](TransDelivery)이 연다. 샵링커 주문을 넘겨 만든 매출 줄
// (slinker_sale_d: midx, seq, shoplinkerid, mallid)에 적힌 송장번호(sale_d.tracking_number)를 모아 보이고, 고른 택배사
// (slinker_code 분류 3, SLinkerOrderSaveWindow와 같은 목록)로 주문마다 ModShopLinker.SLLinkDelivery를 불러 샵링커에 등록한다.
// m_dtTable: 부른 화면에서 고른 주문들 (shoplinker_order_id 열이 있으면 그 주문만), null이면 샵링커에서 넘긴 모든 주문.
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    /// <summary>
    /// m_dtTable must be assigned before the window is shown, because the Loaded handler reads it
    /// through RefreshSheet. The whole layout is built in this constructor rather than from markup.
    /// </summary>
    public class SLinkerDeliveryImportWindow : Window
    {
        public DataTable m_dtTable { get; set; }

        private readonly ComboBox cmbDelivery;
        private readonly DataGrid dataGrid1;
        /// <summary>
        /// Holds one row per sale line, filled by RefreshSheet, plus a result column that
        /// SendDelivery fills in. SendDelivery does nothing while this table is null or has no
        /// rows.
        /// </summary>
        private DataTable m_dtList;

        public SLinkerDeliveryImportWindow()
        {
            Title = "운송장입력";
            Width = 760; Height = 480;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var top = new DockPanel { Margin = new Thickness(6) };
            top.Children.Add(new Label { Content = "택배사" });
            cmbDelivery = new ComboBox { Width = 160, DisplayMemberPath = "name", SelectedValuePath = "code" };
            top.Children.Add(cmbDelivery);
            var btnClose = new Button { Content = "닫기", Width = 80, Margin = new Thickness(3, 0, 0, 0), IsCancel = true };
            btnClose.Click += (s, e) => Close();
            DockPanel.SetDock(btnClose, Dock.Right);
            var btnSend = new Button { Content = "송장전송", Width = 80, Margin = new Thickness(3, 0, 0, 0) };
            btnSend.Click += (s, e) => SendDelivery();
            DockPanel.SetDock(btnSend, Dock.Right);
            // Inserting the two buttons at the front makes them the first children, so they claim
            // the right edge before the label docks left. cmbDelivery stays the last child and
            // takes what remains of the bar.
            top.Children.Insert(0, btnClose);
            top.Children.Insert(1, btnSend);
            DockPanel.SetDock(top, Dock.Top);

            dataGrid1 = new DataGrid { IsReadOnly = true, AutoGenerateColumns = true, Margin = new Thickness(6, 0, 6, 6) };
            var root = new DockPanel();
            root.Children.Add(top);
            root.Children.Add(dataGrid1);
            Content = root;

            Loaded += Window_Loaded;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Courier rows come from code category 3. If none are found, the window shows a
            // message and closes before RefreshSheet runs, so no sale lines are read.
            DataTable dt = GVar.Db.GetDataTable("SELECT code, name FROM slinker_code AS a WHERE cate_code = 3 ORDER BY a.code");
            if (dt == null || dt.Rows.Count == 0)
            {
                MessageBox.Show("택배사정보를 가져오는 실패하였습니다.\n\n환경설정창에서 택배사갱신을 하시길 바랍니다.", Properties.Resources.Str01055);
                Close();
                return;
            }
            cmbDelivery.ItemsSource = dt.DefaultView;
            // Choosing the first courier means SendDelivery has a SelectedValue unless the user
            // clears the choice.
            cmbDelivery.SelectedIndex = 0;
            RefreshSheet();
        }

        /// <summary>넘긴 매출 줄 가운데 송장번호가 적힌 것을 주문별로 읽는다.</summary>
        private void RefreshSheet()
        {
            var prms = new List<DbParameter>();
            string sql = "SELECT l.shoplinkerid AS shoplinker_order_id, l.mallid AS mall_order_id, d.midx, d.seq, d.pname, d.tracking_number"
                + " FROM slinker_sale_d AS l"
                + " INNER JOIN sale_d AS d ON d.midx = l.midx AND d.seq = l.seq"
                + " WHERE IFNULL(d.tracking_number, '') <> ''";
            // When m_dtTable is null or lacks the id column, no id filter is added, and every
            // passed line that carries a tracking number is listed.
            if (m_dtTable != null && m_dtTable.Columns.Contains("shoplinker_order_id"))
            {
                var ids = m_dtTable.Rows.Cast<DataRow>().Select(r => r["shoplinker_order_id"].ToString()).Distinct().ToList();
                // Each id becomes its own parameter (@id0, @id1, …). An empty selection adds one
                // empty id so the IN list is never empty; it then matches only rows whose id is
                // empty.
                if (ids.Count == 0) ids.Add(string.Empty);
                var names = new List<string>();
                for (int i = 0; i < ids.Count; i++)
                {
                    names.Add("@id" + i);
                    prms.Add(GVar.Db.CreateDbParameter("@id" + i, ids[i]));
                }
                sql += " AND l.shoplinkerid IN (" + string.Join(", ", names) + ")";
            }
            sql += " ORDER BY l.shoplinkerid, d.midx, d.seq";

            m_dtList = GVar.Db.GetDataTable(sql, prms.ToArray());
            // If the query fails, m_dtList is left null and the grid keeps whatever it showed
            // before.
            if (m_dtList == null) return;
            // The result column is added after the read and stays empty until SendDelivery writes
            // 전송 or 실패 into each row of an order.
            m_dtList.Columns.Add("result", typeof(string));
            dataGrid1.ItemsSource = m_dtList.DefaultView;
            if (m_dtList.Rows.Count == 0)
                MessageBox.Show("송장번호가 입력된 샵링커 매출자료가 없습니다.", Properties.Resources.Str01055);
        }

        /// <summary>주문마다 (한 주문의 첫 송장번호로) 샵링커에 배송정보를 등록하고, 실패한 주문은 오류목록으로 보인다.</summary>
        private void SendDelivery()
        {
            if (m_dtList == null || m_dtList.Rows.Count == 0 || cmbDelivery.SelectedValue == null) return;
            DataRowView courier = (DataRowView)cmbDelivery.SelectedItem;

            DataTable dtErr = new DataTable();
            dtErr.Columns.Add("midx", typeof(string));
            dtErr.Columns.Add("msg", typeof(string));
            int nSucc = 0;
            // Groups keep the order in which they first appear. Because the query sorts by id,
            // midx and seq, order.First() is the line with the lowest midx and seq, and only its
            // tracking number is sent, once per order. For example, an order whose two lines hold
            // A and B sends A.
            foreach (var order in m_dtList.Rows.Cast<DataRow>().GroupBy(r => r["shoplinker_order_id"].ToString()))
            {
                DataRow first = order.First();
                string sMsg;
                bool ok = BaseClasses.ModShopLinker.SLLinkDelivery(order.Key, courier["name"].ToString(), courier["code"].ToString(),
                                                                  first["tracking_number"].ToString(), false, out sMsg);
                // Every line of the order gets the same result, because the call is made per order
                // and not per line.
                foreach (DataRow r in order) r["result"] = ok ? "전송" : "실패";
                if (ok) nSucc++;
                else dtErr.Rows.Add(order.Key, sMsg);
            }

            // Any failure opens the error list with a count line; for example, 5 orders with 1
            // failure gives "전송 4건, 실패 1건". Without failures, only a short floating message with
            // the success count is shown.
            if (dtErr.Rows.Count > 0)
                new SLinkerErrDialog(0) { m_dtTable = dtErr, m_TotalMsg = string.Format("전송 {0}건, 실패 {1}건", nSucc, dtErr.Rows.Count), Owner = this }.ShowDialog();
            else
                MjWpfForms.FloatMsg.Show(string.Format("전송 {0}건", nSucc), this, false, 1000);
        }
    }
}

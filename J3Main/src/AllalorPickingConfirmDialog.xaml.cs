/*
 * Shows a modal confirmation whose layout depends on m_iDialogType. Type 0 closes itself with a
 * true result after one second, type 1 shows only the confirm and close buttons, and types 2 and 3
 * also load the order lines for m_sPickingNum into a grouped grid. Type 4 hides the confirm button
 * and keeps only a relabelled close button. The caller passes the type, message and picking number
 * to the constructor, shows the window, then reads DialogResult and, for types 2 and 3, m_Midx.
 * The grids are set up and filled only from Window_Loaded.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using MjLib;
using System.Windows.Forms;
using MjWpfControls;

namespace J3Main
{
    /// <summary>
    /// AllalorPickingConfirmDialog.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AllalorPickingConfirmDialog : Window
    {
        IConfigManager m_cfgForm = null;
        IConfigManager m_cfgGrid = null;

        public int m_iDialogType; // 0 : auto close, 1 : cancel only, 2 : ship confirm, 3 : packing confirm, 4 : image
        public string m_sMsg;
        public string m_sPickingNum;

        /// <summary>
        /// Holds the caller's result: a comma-separated list of distinct midx values from the
        /// selected grid rows. It is reset to empty on each confirm click and filled only for types
        /// 2 and 3, and stays null if the window closes without a confirm click.
        /// </summary>
        public string m_Midx { get; set; }
        /// <summary>
        /// m_dtTable_s backs dataGrid1 for type 2 and m_dtTable_p backs dataGrid2 for type 3; each
        /// stays null unless that type's query ran.
        /// </summary>
        public DataTable m_dtTable_s, m_dtTable_p;
        /// <summary>
        /// System.Windows.Forms.Timer, so Tick runs on the UI thread; used only by type 0.
        /// </summary>
        Timer m_timer;

        public AllalorPickingConfirmDialog(int _iDialogType = (int)EnumData.ConfirmType.AutoCloseType, string _sMsg = "", string _sPickingNum = "")
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            // The grid config is looked up by the form config's ID, so the form config must be
            // loaded first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            
            m_iDialogType = _iDialogType;
            m_sMsg = _sMsg;
            m_sPickingNum = _sPickingNum;

            m_dtTable_s = null;
            m_dtTable_p = null;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the shared load step fails, the window closes before any message, timer or grid
            // is set up.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            { Close(); return; }

            // For types 2 and 3 this message is replaced right after by RefreshSheet_1 or
            // RefreshSheet_2.
            txtMsg.Text = m_sMsg;

            if (m_iDialogType == (int)EnumData.ConfirmType.AutoCloseType)
            {
                SetTimer();
            }
            else if (m_iDialogType == (int)EnumData.ConfirmType.CancelType)
            {
                dck_Main.Visibility = Visibility.Visible;
                btnSelect.Focus();
            }
            else if (m_iDialogType == (int)EnumData.ConfirmType.ShipConfirmType)
            {
                dck_Ship.Visibility = Visibility.Visible;

                InitSpread();
                RefreshSheet();

                dck_Main.Visibility = Visibility.Visible;
                btnSelect.Focus();
            }
            else if (m_iDialogType == (int)EnumData.ConfirmType.PackingConfirmType)
            {
                dck_Packing.Visibility = Visibility.Visible;

                InitSpread();
                RefreshSheet();

                dck_Main.Visibility = Visibility.Visible;
                btnSelect.Focus();
            }
            else if (m_iDialogType == (int)EnumData.ConfirmType.ImageType)
            {

                dck_Main.Visibility = Visibility.Visible;

                btnSelect.Visibility = Visibility.Hidden;
                // Type 4 leaves only the close button, relabelled as the confirm text, and it
                // returns false.
                labClose.Content = "확인(_N)";
            }
        }

        private void SetTimer()
        {
            if (m_timer != null)
            {
                m_timer = null;
            }
            // Any previous timer reference is replaced, so only the newest timer is kept in
            // m_timer.
            m_timer = new Timer();

            m_timer.Interval = 1000; // 1초
            m_timer.Tick += new EventHandler(timer_Tick);
            m_timer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            m_timer.Stop();
            // Stopping first keeps the timer from firing again; setting DialogResult closes the
            // window with true when it was opened with ShowDialog.
            this.DialogResult = true;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Stops a pending type 0 timer when the window is closed before the one second passes.
            if (m_timer != null)
                m_timer.Stop();
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.COUNT);
            // Ship charges are shown with 0 decimals, while quantities use the configured quantity
            // decimal count.
            dataGrid1.SetColumnTypeNumber("shipcharge", 0);

            dataGrid2.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.COUNT);
            dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum); // 수량

            DevExpress.Xpf.Core.ThemeManager.SetThemeName(dataGrid1, "VS2010");
            DevExpress.Xpf.Core.ThemeManager.SetThemeName(dataGrid2, "VS2010");
        }

        /// <summary>
        /// Doubles backslashes and single quotes so the value can sit inside a quoted SQL literal,
        /// e.g. O'B becomes O''B. A null value becomes empty, so the query then looks for
        /// picking_num = ''.
        /// </summary>
        private static string ToSqlText(string _sValue)
        {
            if (_sValue == null)
                return string.Empty;

            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Only types 2 and 3 load data; any other type leaves both tables null.
        /// </summary>
        private void RefreshSheet()
        {
            if (this.m_iDialogType == (int)EnumData.ConfirmType.ShipConfirmType)
            {
                RefreshSheet_1();
                return;
            }

            if (this.m_iDialogType == (int)EnumData.ConfirmType.PackingConfirmType)
            {
                RefreshSheet_2();
                return;
            }
        }

        private void RefreshSheet_1()
        {
            string sSQL = string.Empty;

            // The inner query yields one row per order line, and the outer GROUP BY collapses
            // these to one row per order (midx, sequence, company, charge).
            sSQL = "SELECT a.midx, a.picking_confirm_seq, a.comp_name, a.shipcharge FROM";
            sSQL += " (";
            sSQL += " SELECT";
            sSQL += " d.midx,";
            sSQL += " d.picking_confirm_seq,";
            sSQL += " c.comp_name,";
            // Example: freight_term 0 or 1 gives a charge of 2650, 2 gives 0, and any other value
            // falls through the CASE as NULL.
            sSQL += " CASE m.freight_term WHEN " + (int)EnumData.EProdFreightTerm.FreightCollect + " THEN 2650 WHEN " + (int)EnumData.EProdFreightTerm.PrePay + " THEN 2650 WHEN " + (int)EnumData.EProdFreightTerm.DirectRecieve + " THEN 0 END as shipcharge";
            sSQL += " FROM sale_ord_m AS m";
            sSQL += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx";
            sSQL += " INNER JOIN customers AS c ON m.ccode = c.code";
            sSQL += " WHERE";

            sSQL += " d.picking_num = '" + ToSqlText(this.m_sPickingNum) + "'";

            sSQL += " ) AS a";
            sSQL += " GROUP BY a.midx, a.picking_confirm_seq, a.comp_name, a.shipcharge";
            sSQL += " ORDER BY a.picking_confirm_seq";

            m_dtTable_s = GVar.Db.GetDataTable(sSQL, true, false);

            dataGrid1.ItemsSource = m_dtTable_s;
            dataGrid1.ClearGrouping();

            // Grouping and SelectAll run only when rows exist. With every row selected by default,
            // confirming returns every order's midx unless the user deselects some.
            if (m_dtTable_s.Rows.Count > 0)
            {
                dataGrid1.Columns["picking_confirm_seq"].GroupIndex = 0;
                dataGrid1.ExpandAllGroups();

                dataGrid1.SelectAll();
            }

            this.txtMsg.Text = "주문 송장을 출력 하시겠습니까?";
            labSelect.Content = "출력(_Y)";
        }

        private void RefreshSheet_2()
        {
            string sSQL = string.Empty;

            sSQL = "SELECT";
            sSQL += " m.midx, d.picking_confirm_seq, c.comp_name,";
            // Example: sequence 3 and company X give "3번_X". This becomes the group key, so all
            // lines of one order sit under one header, ordered by sequence and then line seq.
            sSQL += " CONCAT(d.picking_confirm_seq, '번_', c.comp_name) AS comp_name_new,";
            sSQL += " d.pname,";
            sSQL += " d.pnorm, d.qty";
            sSQL += " FROM sale_ord_m AS m";
            sSQL += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx";
            sSQL += " INNER JOIN product_m AS p ON d.pcode = p.code";
            sSQL += " INNER JOIN customers AS c ON m.ccode = c.code";
            sSQL += " WHERE";

            sSQL += " d.picking_num = '" + ToSqlText(this.m_sPickingNum) + "'";

            sSQL += " ORDER BY d.picking_confirm_seq, d.seq";

            m_dtTable_p = GVar.Db.GetDataTable(sSQL, true, false);

            dataGrid2.ItemsSource = m_dtTable_p;
            dataGrid2.ClearGrouping();

            if (m_dtTable_p.Rows.Count > 0)
            {
                dataGrid2.Columns["comp_name_new"].GroupIndex = 0;
                dataGrid2.ExpandAllGroups();

                dataGrid2.SelectAll();
            }

            this.txtMsg.Text = "패킹 리스트를 출력 하시겠습니까?";
            labSelect.Content = "출력(_Y)";
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            m_Midx = ""; // 초기화
            
            if (this.m_iDialogType == (int)EnumData.ConfirmType.ShipConfirmType)
            {
                // Example: selected rows with midx 5, 5, 7 build "5,7".
                foreach (object selectedRow in dataGrid1.SelectedItems)
                {
                    var dr = ((DataRowView)selectedRow).Row;

                    if (m_Midx == "")
                        m_Midx = dr["midx"].ToString();
                    else
                    {
                        // The comparison is on whole split tokens, so an existing "15" does not
                        // block adding "5".
                        if (m_Midx.Split(',').Contains(dr["midx"].ToString()) == false)
                            m_Midx = m_Midx + "," + dr["midx"].ToString();
                    }
                }
            }
            else if (this.m_iDialogType == (int)EnumData.ConfirmType.PackingConfirmType)
            {
                foreach (object selectedRow in dataGrid2.SelectedItems)
                {
                    var dr = ((DataRowView)selectedRow).Row;

                    if (m_Midx == "")
                        m_Midx = dr["midx"].ToString();
                    else
                    {
                        if (m_Midx.Split(',').Contains(dr["midx"].ToString()) == false)
                            m_Midx = m_Midx + "," + dr["midx"].ToString();
                    }
                }
            }

            // For type 1 this returns true with m_Midx left empty.
            this.DialogResult = true;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }

    /// <summary>
    /// 피킹 확인창 종류(m_iDialogType, 호출측이 0~4로 넘김)와 발주 운임구분(sale_ord_m.freight_term 0, 1, 2 — AllalorPickingConfirmEdiDialog의 같은 CASE 문: 0·1 운임 2650, 2 직접수령 0).
    /// </summary>
    public static class EnumData
    {
        public enum ConfirmType { AutoCloseType = 0, CancelType = 1, ShipConfirmType = 2, PackingConfirmType = 3, ImageType = 4 }
        public enum EProdFreightTerm { FreightCollect = 0, PrePay = 1, DirectRecieve = 2 }
    }
}

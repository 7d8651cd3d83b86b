/*
 * Shows the serials moved on one slip line, found by midx and seq, in dataGrid1, and on
 * double-click shows one serial's full movement history in dataGrid2. The constructor loads the
 * user form and grid configs, styles both grids and fills the slip-type combo. Data loads when the
 * border first becomes visible, when the query button is clicked, or when a caller invokes
 * Refresh. Refresh stores the four public keys, may switch midx and seq to an origin line read
 * from sale_d, clears both grids, then runs the serial query. Grid layouts are saved on column
 * change, mouse leave and unload.
 */
using DevExpress.Xpf.Grid;
using J3Main.SerialAndDate;
using MjLib;
using MjWpfControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace J3Main
{
    public partial class SerialInfo : UserControl
    {
        /// <summary>
        /// Replaced in the constructor by the slip-type index list from Utill.
        /// </summary>
        private List<int> mListSlipType = new List<int>();

        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        private DataTable m_dtTableProd;
        private DataTable m_dtTableSeq;

        public SerialInfo()
        {
            // In the designer this returns before InitializeComponent, so the configs stay null
            // and the controls are not built.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            // The grid config is looked up by the form config's ID, so the form config has to be
            // loaded first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            InitControls();
            mListSlipType = Utill.GetSlipTypeIndexList();
        }

        /// <summary>
        /// These keys feed the parameterless Refresh, the query button and the first-visibility
        /// load. Callers set them before the control is shown, and Refresh(int, int, int, int)
        /// overwrites them.
        /// </summary>
        public int pcode = 0;
        public int ccode = 0;
        public int midx = 0;
        public int seq = 0;

        private bool InitControls()
        {
            CreateList<sbyte>();
            InitSpread();
            return true;
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this);
            dataGrid2.SetMjStyle(m_cfgGrid, this);
        }

        public void Refresh_Clear()
        {
            dataGrid1.ItemsSource = null;
            dataGrid2.ItemsSource = null;
            txtProdName.Content = string.Empty;
            lblSerialSeq.Content = "시리얼 세부 이력";
        }

        public void Refresh()
        {
            Refresh(pcode, ccode, midx, seq);
        }

        public void Refresh(int _pcode, int _ccode, int _midx, int _seq)
        {
            pcode = _pcode;
            ccode = _ccode;
            midx = _midx;
            seq = _seq;

            // If the sale_d row at midx/seq has slip_type 10 or 11, its origin_midx and origin_seq
            // replace the stored keys, and later parameterless refreshes use them too. For
            // example, Refresh(p, c, 500, 2) with a matching row whose origin is (480, 1) leaves
            // midx = 480 and seq = 1.
            DataRow org = GVar.Db.GetDataRow("SELECT d.origin_midx, d.origin_seq FROM sale_d AS d WHERE d.slip_type IN(10, 11) AND d.midx = " + midx + " AND d.seq = " + seq);
            if (org != null)
            {
                midx = Convert.ToInt32(org["origin_midx"]);
                seq = Convert.ToInt32(org["origin_seq"]);
            }

            // Clearing after the lookup means a query that returns no rows leaves empty grids and
            // a blank name instead of stale data.
            Refresh_Clear();

            Refresh_Prod();
        }

        private void Refresh_Prod()
        {
            string sql = string.Empty;
            // Selects each serial whose serial_d row with seq = 1 points at the current slip line.
            // Because every serial_d row of that serial is joined through d, cnt counts its
            // movement rows, and out_yn becomes one of two labels depending on whether out_yn is
            // 0.
            sql = " SELECT p.name, m.midx, m.serialno, sd.slip_type, sd.seq, sd.slip_type, sd.slip_seq, COUNT(m.midx) AS cnt";
            sql += ",  IF(m.out_yn = 0, '입고', '출고') AS out_yn";
            sql += " FROM serial_m AS m";
            sql += " INNER JOIN serial_d AS d ON m.midx = d.midx";
            sql += " INNER JOIN product_m AS p ON p.code = m.pcode";
            sql += " INNER JOIN(";
            sql += " SELECT d.midx, d.slip_type, d.seq, d.slip_seq";
            sql += " FROM serial_d AS d";
            sql += " WHERE d.seq = 1 AND d.slip_midx = " + midx + " AND d.slip_seq = " + seq + ") AS sd ON m.midx = sd.midx";
            // Grouping by m.midx gives one grid row per serial. The slip_type, seq and
            // slip_seq values come from the serial's movement row on this slip line.
            sql += " GROUP BY m.midx, sd.slip_type, sd.seq, sd.slip_seq";

            m_dtTableProd = GVar.Db.GetDataTable(sql, true);
            // The name label takes the first row's product name. With no rows it stays blank from
            // Refresh_Clear.
            if (m_dtTableProd.Rows.Count > 0)
            {
                txtProdName.Content = m_dtTableProd.Rows[0]["name"].ToString();
            }

            dataGrid1.ItemsSource = m_dtTableProd;

        }

        private void Refresh_Seq(int _midx)
        {
            string sql = string.Empty;
            // Loads every serial_d row of one serial. The inner joins drop rows that have no
            // matching office or creator, while the left joins keep rows with no customer or
            // storehouse and give them null names.
            sql = " SELECT d.slip_type, o.comp_name AS officename, c.comp_name, s.name AS storename, d.data_created, e.name AS data_creator";
            sql += " FROM serial_d AS d";
            sql += " INNER JOIN offices AS o ON o.code = d.ocode";
            sql += " INNER JOIN employees AS e ON e.code = d.data_creator";
            sql += " LEFT JOIN customers AS c ON d.ccode = c.code";
            sql += " LEFT JOIN storehouses AS s ON s.code = d.scode";
            sql += " WHERE d.midx = " + _midx;

            m_dtTableSeq = GVar.Db.GetDataTable(sql, true);
            dataGrid2.ItemsSource = m_dtTableSeq;

        }

        /// <summary>
        /// Pairs index i with title i, so both Utill lists must share the same order and length.
        /// With sbyte, as InitControls uses, an index above 127 makes Convert.ChangeType throw an
        /// OverflowException.
        /// </summary>
        private void CreateList<T>()
        {
            List<KeyValuePair<T, string>> List = new List<KeyValuePair<T,string>>();

            for (int i = 0; i < Utill.GetSlipTypeIndexList().Count; i++)
            {
                List.Add(new KeyValuePair<T,string>((T)Convert.ChangeType(Utill.GetSlipTypeIndexList()[i], typeof(T)), Utill.GetSlipTypeTitleList()[i]));
            }
            cmbSliptype.ItemsSource = List;
        }
        /// <summary>
        /// Builds the same index/title pairs, but with int keys.
        /// </summary>
        private void CreateListMDB()
        {
            List<KeyValuePair<int, string>> List = new List<KeyValuePair<int, string>>();

            for (int i = 0; i < Utill.GetSlipTypeIndexList().Count; i++)
            {
                List.Add(new KeyValuePair<int, string>(Utill.GetSlipTypeIndexList()[i], Utill.GetSlipTypeTitleList()[i]));
            }
            cmbSliptype.ItemsSource = List;
        }

        /// <summary>
        /// Makes the first-visibility load run only once, so later hide and show cycles do not
        /// reload.
        /// </summary>
        bool isCreated = false;
        private void Border_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == true && isCreated == false)
            {
                InitControls();
                Refresh(pcode, ccode, midx, seq);

                isCreated = true;
            }
        }

        private void Border_Unloaded(object sender, RoutedEventArgs e)
        {
            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            Refresh(pcode, ccode, midx, seq);
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Layouts are also saved on column change and mouse leave, so changes persist even without
        /// an unload.
        /// </summary>
        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            dataGrid1.MjSaveLayout();
        }

        private void dataGrid1_MouseLeave(object sender, MouseEventArgs e)
        {
            dataGrid1.MjSaveLayout();
        }

        private void dataGrid2_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            dataGrid2.MjSaveLayout();
        }

        private void dataGrid2_MouseLeave(object sender, MouseEventArgs e)
        {
            dataGrid2.MjSaveLayout();
        }


        private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Ignores a double-click when no row is selected. Otherwise the row's serialno goes
            // into the header and its midx loads that serial's history.
            DataRowView row = dataGrid1.SelectedItem as DataRowView;
            if (row == null)
                return;
            lblSerialSeq.Content = "시리얼 세부 이력(시리얼 번호:" + row["serialno"] + ")";
            Refresh_Seq(Convert.ToInt32(row["midx"]));
        }

        private void dataGrid2_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }


    }
}

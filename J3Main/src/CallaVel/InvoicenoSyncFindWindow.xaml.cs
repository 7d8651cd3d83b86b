/*
 * Lets the user pick one open purchase-order line, matched by invoice number, for the product in
 * the row passed in. The constructor stores that row and the caller's order table; the list is
 * built only after the window has rendered. The list starts from a database query, then the
 * caller's already-linked order rows lower or remove its entries. Selecting checks the remaining
 * quantity, copies the chosen row into m_ReturnTable and closes with DialogResult true, which is
 * what the caller reads back.
 */
using System;
using System.Data;
using System.Windows;
using System.ComponentModel;
using MjLib;
using MjWpfControls;
using CallaVel.DbObject;
using System.Windows.Input;
using J3Main;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
namespace CallaVel
{
    public partial class InvoicenoSyncFindWindow : Window
    {
        /// <summary>
        /// Per-user settings for the window and for the grid; the grid settings are looked up by
        /// the window setting's ID.
        /// </summary>
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        /// <summary>
        /// Candidate lines shown in the grid, keyed by keycode so entries can be removed by
        /// "midx_seq" strings.
        /// </summary>
        DataTable m_dtTable;
        /// <summary>
        /// Row being matched; pcode filters the query, and qty, dis_qty and ord_qty give the
        /// quantity still needed.
        /// </summary>
        DataRow m_nRow;
        /// <summary>
        /// Caller's order rows, used to take out quantity that is already linked.
        /// </summary>
        DataTable m_dtTable_Ord;
        /// <summary>
        /// Stays null until a valid row is picked; it then holds one row with the same columns as
        /// m_dtTable.
        /// </summary>
        public DataTable m_ReturnTable;
        public InvoicenoSyncFindWindow(DataRow _nRow, DataTable _dtTable)
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_ReturnTable = null;
            m_nRow = _nRow;
            m_dtTable_Ord = _dtTable;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before the grid is set up.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            InitSpread();
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            // Shows qty with as many decimals as the configured quantity precision.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
          
            // The query runs only after first render, so the window appears before the database
            // call.
            RefreshSheet();
        }

        private void RefreshSheet()
        {
            m_dtTable = null;
            string s = string.Empty;

            // keycode joins midx and seq with an underscore, for example midx 120 and seq 3 give
            // "120_3", and serves as the table's primary key.
            s = "SELECT CONCAT(b.midx, '_', b.seq) as keycode, b.midx, b.seq, a.invoiceno_moto, b.qty, a.ccode, c.comp_name";
            s += " FROM buy_ord_m AS a" +
                 " INNER JOIN buy_ord_d AS b ON a.midx = b.midx" +
                 " INNER JOIN customers AS c ON a.ccode = c.code";
            s += " WHERE";
            s += " b.pcode = " + m_nRow["pcode"].ToString();
            s += " AND(ABS(b.qty) > ABS(b.out_tot_qty) OR b.qty = 0)"; // 주문가능수량을 가져오지 않고 출고수량이 주문수량보다 적은것은 판매처리가 안됬으니 장착가능으로 처리
            // Only lines with midx_cnt 0 are listed.
            s += " AND b.midx_cnt = 0";
            s += " AND a.invoiceno_moto <> ''";
            s += " GROUP BY b.midx, b.seq, a.invoiceno_moto";
            s += " ORDER BY a.invoiceno_moto";
            m_dtTable = GVar.Db.GetDataTable(s, true, false);
            // Needed so DataRowDelete can find rows by a keycode string.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "keycode");

            for (int i = 0; i < m_dtTable_Ord.Rows.Count; i++)
            {
                DataRow nRow = m_dtTable_Ord.Rows[i];
                // Only unchanged rows (ord_change "0") that already carry a midx_cnt link are
                // applied.
                if (nRow["ord_change"].ToString() == "0" && nRow["midx_cnt"].ToString() != "0")
                {
                    if (m_dtTable.Rows.Count > 0)
                    {
                        DataRow[] nRow2 = m_dtTable.Select(" invoiceno_moto = '" + nRow["invoiceno_sync"].ToString() + "'");

                        // With exactly one line for the invoice and the same product, the linked
                        // quantity is subtracted: qty 10 minus af_ord_qty 4 leaves 6, while
                        // af_ord_qty 10 leaves 0, and the line is removed. If the product differs,
                        // nothing changes.
                        if (nRow2.Length == 1)
                        {
                            if (m_nRow["pcode"].ToString() == nRow["pcode"].ToString())
                            {
                                if (double.Parse(nRow2[0]["qty"].ToString()) - double.Parse(nRow["af_ord_qty"].ToString()) <= 0)
                                {
                                    // The row removed is the one whose key is built from the order
                                    // row's midx_cnt and seq_cnt, not from the matched line.
                                    GVar.Db.DataRowDelete(m_dtTable, nRow["midx_cnt"].ToString() + "_" + nRow["seq_cnt"].ToString());
                                }
                                else
                                {
                                    nRow2[0]["qty"] = double.Parse(nRow2[0]["qty"].ToString()) - double.Parse(nRow["af_ord_qty"].ToString());
                                }
                            }
                        }
                        else
                        {
                            // With no line or several lines for the invoice, the linked key is
                            // removed outright.
                            GVar.Db.DataRowDelete(m_dtTable, nRow["midx_cnt"].ToString() + "_" + nRow["seq_cnt"].ToString());
                        }
                    }
                    else
                    {
                        GVar.Db.DataRowDelete(m_dtTable, nRow["midx_cnt"].ToString() + "_" + nRow["seq_cnt"].ToString());
                    }
                }
            }


            dataGrid1.ItemsSource = m_dtTable;
            dataGrid1.View.Focus();
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            DataSelect();
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter is marked handled so the grid does not move to the next row, and it selects
            // like the button.
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                J3Main.Modules.ControlsUtil.PerformClick(this.btnSelect);
            }
        }

        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left) return;
            J3Main.Modules.ControlsUtil.PerformClick(btnSelect);
        }

        private void DataSelect()
        {
            double dord = 0;
            double dqty = 0;

            // Quantity still needed: for example qty 10, dis_qty 2 and ord_qty 3 give 5. The casts
            // unbox, so these columns must hold double values.
            dord = (Double)m_nRow["qty"] - (Double)m_nRow["dis_qty"] - (Double)m_nRow["ord_qty"];

            if (dataGrid1.View.FocusedRowHandle < 0)
            {
                return;
            }
            DataRowView focusedRow = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            // The grid's qty was already lowered in RefreshSheet, so it is the quantity still free
            // on that line.
            dqty = (double)focusedRow["qty"];

            // A line holding less than is needed is refused: with 5 needed, a line with qty 4
            // shows the message and the window stays open.
            if (dord > dqty)
            {
                System.Windows.MessageBox.Show("해당 발주건의 수량이 주문수량보다 적습니다.\n확인후 다시 선택하여 주십시오.", "확인");
                return;
            }

            m_ReturnTable = null;
            // Clone copies only the columns, so the result holds just the imported selected row.
            m_ReturnTable = m_dtTable.Clone();
            m_ReturnTable.ImportRow(focusedRow.Row);
            if (m_ReturnTable.Rows.Count > 0)
            {
                DialogResult = true;
                Close();
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}

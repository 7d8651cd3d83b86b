/*
 * A dialog that assigns stock-raising trace records to an outgoing slip line. RefreshSheet loads
 * available stock (type 0 details whose master has a positive total) and the type 1 rows this slip
 * already uses. It merges both into one grid and preselects the used rows. As the selection
 * changes, the selected quantities are summed and compared with qty. Saving deletes the slip's
 * previous used rows and then walks the selection in order. It inserts a type 1 record for each
 * row that fits whole, plus one partial record for the first row that exceeds the remaining
 * quantity. mListFinishRowView lets the caller read the consumed rows after DialogResult is set.
 */
using DevExpress.Xpf.Grid;
using MjLib;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace J3Main.Stockrasing
{
    /// <summary>
    /// OutStockraisinrgWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OutStockraisinrgWindow : Window
    {
        public string ccode{ get; set; }
        public int scode { get; set; }
        public int pcode { get; set; }
        public double qty { get; set; }
        public string pname { get; set; }
        public StockType slip_type { get; set; }
        public int slipmidx{ get; set; }
        public int slipseq { get; set; }
        public string saleDealdate { get; set; }
        public string m_StockNo { get; set; }

        public int sType { get; set; }

        /// <summary>
        /// Grid source: available rows followed by the imported used rows.
        /// </summary>
        public DataTable mDataTableNew;
        /// <summary>
        /// This slip's existing type 1 rows; both save and delete remove each of them through
        /// DeleteDetail.
        /// </summary>
        public DataTable mDataTableUse;
        /// <summary>
        /// Rebuilt on each save with whole rows first and the partial row last; cleared on delete.
        /// </summary>
        public List<DataRowView> mListFinishRowView = new List<DataRowView>();

        public OutStockraisinrgWindow()
        {
            InitializeComponent();
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this)) { Close(); return; }

            RefreshSheet();
        }


        private void RefreshSheet()
        {
            // 재고지정
            string strSql = "";
            // Aliases the master total as qnt so both tables expose a qnt column; for available
            // rows it is the master's remaining total, not the detail quantity.
            strSql = "SELECT sm.total as qnt, sm.stockno, sd.*, c.comp_alias FROM stock_raising_m AS sm";
            strSql += " INNER JOIN";
            strSql += " (";
            strSql += " SELECT * FROM stock_raising_d AS d ";
            strSql += " WHERE";
            strSql += " d.`type` = 0";
            strSql += " ) AS sd ON sm.midx = sd.midx";
            strSql += " LEFT JOIN customers AS c ON sd.ccode = c.code";
            strSql += " WHERE";
            strSql += $" sm.total > 0 AND sm.pcode = {pcode}";

            if(!string.IsNullOrEmpty(m_StockNo))
                strSql += $" AND sm.stockno = '{m_StockNo.Replace("\\", "\\\\").Replace("'", "''")}'";

            strSql += $"  AND sm.stockno <> ''";

            strSql += $"  AND sm.scode = {scode}";
            strSql += " ORDER BY";
            strSql += " sd.dealdate, sd.midx, sd.seq";

            mDataTableNew = GVar.Db.GetDataTable(strSql,true,false);

            // 사용재고
            strSql  = "SELECT sd.qnt, sm.stockno, sd.*, c.comp_alias FROM stock_raising_m AS sm";
            strSql += " INNER JOIN";
            strSql += " (";
            strSql += " SELECT * FROM stock_raising_d AS d ";
            strSql += " WHERE";
            strSql += " d.`type` = 1";
            strSql += " ) AS sd ON sm.midx = sd.midx";
            strSql += " LEFT JOIN customers AS c ON sd.ccode = c.code";
            strSql += " WHERE";
            strSql += $" sm.pcode = {pcode} AND sd.slip_midx = {slipmidx} AND sd.slip_seq = {slipseq} AND sd.slip_type = {(int)slip_type}";

            strSql += $"  AND sm.stockno <> ''";
            strSql += " ORDER BY";
            strSql += " sd.dealdate, sd.midx, sd.seq";

            mDataTableUse = GVar.Db.GetDataTable(strSql,true,false);

            if(mDataTableUse.Rows.Count > 0)
            {
                foreach(DataRow dr in mDataTableUse.Rows)
                {
                    // ImportRow copies each used row into the grid table, matching columns by
                    // name.
                    mDataTableNew.ImportRow(dr);
                }
            }

            // No available and no used rows: the window closes straight from loading.
            if (mDataTableNew.Rows.Count == 0)
            {
                MsgBox.ShowError("등록된 이력이 없습니다.");
                Close();
                return;
            }

            if (mDataTableNew != null)
            {
                dataGrid1.ItemsSource = mDataTableNew;
                UpdateUI();
            }

            for(int i = 0; i < mDataTableNew.Rows.Count; i++)
            {
                // The type column comes from sd.*; "1" marks rows already used by this slip, so
                // the current assignment appears selected.
                if(mDataTableNew.Rows[i]["type"].ToString().Equals("1"))
                {
                    dataGrid1.SelectItem(i);
                }
            }
        }

        private void UpdateUI()
        {
            lbPname.Content = pname;
            lbQnt.Content = qty;

        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this);
        }

        private void dataGrid1_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {            

            double total = 0;
            foreach (var item in dataGrid1.SelectedItems)
            {
                // Example: qty 10 with rows of 6 and 7 selected gives a total of 13, so 3 is shown
                // in red as over.
                double dQnt = GMod.ConvertToDouble(((DataRowView)item)["qnt"]);

                total += dQnt;
            }

            lbSelectQnt.Content = total;

            if (total > qty)
            {
                lbOverQnt.Content = total - qty;
                lbOverQnt.Foreground = new SolidColorBrush(Colors.Red);
            }
            else
            {
                lbOverQnt.Content = 0;
                lbOverQnt.Foreground = new SolidColorBrush(Colors.Black);
            }
            
        }

        private void tableView1_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Remaining quantity still to assign, reduced as whole rows are consumed.
            double calcQnt = qty;

            DataRowView outYysDataRow = null;

            mListFinishRowView.Clear();

            // 기존 행위는 삭제 처리를 해준다.
            if (mDataTableUse.Rows.Count > 0)
            {
                // Removing the old assignment first means a re-selected used row is consumed again
                // at its own qnt instead of being added twice.
                foreach (DataRow item in mDataTableUse.Rows)
                {
                    StockRasingUtill.DeleteDetail(GMod.ConvertToInt(item["midx"]), GMod.ConvertToInt(item["seq"]), GMod.ConvertToDouble(item["qnt"]));
                }
            }

            // Selection order decides which row becomes partial. Example: qty 10 with 4 then 8
            // selected takes 4 whole (6 left), then 8 exceeds 6, so that row becomes the partial
            // one. If the whole selection sums to less than qty, every row is taken whole and the
            // remainder is left unassigned.
            foreach (var item in dataGrid1.SelectedItems)
            {
                double dQnt = GMod.ConvertToDouble(((DataRowView)item)["qnt"]);

                if (dQnt > calcQnt)
                {
                    outYysDataRow = ((DataRowView)item);
                    break;
                }
                else
                {
                    calcQnt -= dQnt;
                    mListFinishRowView.Add((DataRowView)item);

                    // Whole rows that use up the quantity exactly end the loop.
                    if (calcQnt <= 0)
                        break;
                }
            }

            for (int i = 0; i < mListFinishRowView.Count; i++)
            {
                // The last argument passes the source master midx, which ties each out record to
                // its stock master.
                StockRasingUtill.Insert(pcode,
                    GMod.ConvertToDouble(mListFinishRowView[i].Row["qnt"]),
                    ccode,
                    scode,
                    saleDealdate,
                    slipmidx,
                    slipseq,
                    slip_type,
                    mListFinishRowView[i].Row["stockno"].ToString(),
                    1,
                    sType,
                    GMod.ConvertToInt(mListFinishRowView[i].Row["midx"]));
            }

            if (outYysDataRow != null)
            {
                // The partial record takes the remaining calcQnt, not the row's full qnt.
                StockRasingUtill.Insert(pcode,
                   calcQnt,
                   ccode,
                   scode,
                   saleDealdate,
                   slipmidx,
                   slipseq,
                   slip_type,
                   outYysDataRow.Row["stockno"].ToString(),
                   1,
                   sType,
                   GMod.ConvertToInt(outYysDataRow.Row["midx"]));
            }


            // The partial row is appended after the whole rows for the caller.
            if (outYysDataRow != null)
                mListFinishRowView.Add(outYysDataRow);

            // Set regardless of what the Insert calls returned.
            this.DialogResult = true;

        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {

            // At least one grid row must be selected, but every used row of the slip is deleted,
            // whichever rows are selected.
            if (dataGrid1.SelectedItems.Count > 0)
            {
                if (mDataTableUse.Rows.Count > 0)
                {
                    if (MsgBox.ShowYesNo($"기존에 등록한 이력을 삭제하시겠습니까?") == MessageBoxResult.Yes)
                    {
                        foreach (DataRow item in mDataTableUse.Rows)
                        {
                            StockRasingUtill.DeleteDetail(GMod.ConvertToInt(item["midx"]), GMod.ConvertToInt(item["seq"]), GMod.ConvertToDouble(item["qnt"]));
                        }

                        mListFinishRowView.Clear();
                        this.DialogResult = true;
                    }
                }
                else
                    MsgBox.ShowError($"기존에 등록 했었던 이력만 삭제 가능합니다.");

            }
        }
    }
}

/*
 * A WPF dialog that lets a user pick which serial-numbered units a slip line ships out, or release
 * units when the line's quantity drops. The caller sets the public properties (product, store,
 * company, slip identity, quantity, mode) before showing it. Window_Loaded runs InitView and then
 * RefreshSheet, which queries serial_m and serial_d through GVar.Db and binds the grid. In Normal
 * mode the grid holds in-stock serials plus those already tied to this slip line, and the tied
 * ones start selected. btnSave_Click checks the selection count against the quantity box and
 * InsertOutputData rewrites the line's serial history; results go back through listSerial, qnt and
 * DialogResult.
 */
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Input;

namespace J3Main.SerialAndDate
{
    /// <summary>

    /// OutputSerialWindow.xaml에 대한 상호 작용 논리

    /// </summary>

    public partial class OutputSerialWindow : Window
    {
        /// <summary>
        /// Chooses which query RefreshSheet runs and, in InitView, whether btnDel or btnSave is
        /// shown; both Delete and DeleteAll show btnDel.
        /// </summary>
        public enum WindowMode { Normal, Delete, DeleteAll };

        /// <summary>
        /// Grid source in Normal mode: rows from the in-stock query, with the serials already tied
        /// to this slip line appended to it.
        /// </summary>
        System.Data.DataTable m_dtTableExpirationDate = null;

        public string pname { get; set; }

        public string pnorm { get; set; }

        public int pcode { get; set; } // 상품코드

        public int ocode { get; set; } // 타사상품코드

        public int scode { get; set; } // 창고코드

        public int scode_i { get; set; } // 입고창고코드(이동전표는 창고가 두개)

        /// <summary>
        /// Used with scode_i only when slip_type is StockMoveOut, as the company written to moved
        /// serials and to their incoming serial_d row.
        /// </summary>
        public int ocode_i { get; set; } // 타사코드

        /// <summary>
        /// Together with slip_seq this names the slip line; serial_d rows carrying both values are
        /// the ones this window writes for the line and later deletes.
        /// </summary>
        public int slip_midx { get; set; } // M

        public int slip_seq { get; set; } // D

        /// <summary>
        /// Quantity shown in txtQty on load; after a save it holds the number of selected rows, and
        /// after a delete it holds mSelectCount.
        /// </summary>
        public double qnt { get; set; } // 상품개수

        public double qnt2 { get; set; }

        public SlipType slip_type { get; set; }

        /// <summary>
        /// Matched against serial_m.type in the Normal and DeleteAll queries; btnDel_Click only
        /// writes history when it is 0.
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// Written only into the ccode column of the serial_d rows that non-move slips insert.
        /// </summary>
        public int ccode { get; set; }

        /// <summary>
        /// When not empty, Normal mode lists only serials whose latest history row was created on
        /// or before this value, compared as an SQL string literal.
        /// </summary>
        public string dealdate { get; set; }

        public List<string> listRowDate = new List<string>();

        /// <summary>
        /// Handed back to the caller: serial numbers written by the last save, or taken from the
        /// rows released by a delete.
        /// </summary>
        public List<string> listSerial = new List<string>();

        /// <summary>
        /// midx values of the current grid selection, refreshed on every selection change.
        /// </summary>
        public List<string> listMidx = new List<string>();

        /// <summary>
        /// Snapshots of earlier selections; a search by Enter adds the current one so RefreshSheet
        /// can reselect those rows once it runs with empty search text.
        /// </summary>
        public List<List<string>> listGetCheckedMidx = new List<List<string>>();

        public List<string> ListCheckMidx = new List<string>();

        /// <summary>
        /// Meaning depends on mode: in Delete and DeleteAll it is the grid's rows; in Normal it
        /// holds the serials already tied to this slip line (serial number in column serialno2),
        /// which InsertOutputData releases.
        /// </summary>
        public System.Data.DataTable TableOutput;

        /// <summary>
        /// Copy of the first table loaded into the grid, keyed on midx; btnAutoCheck_Click refuses
        /// to run while it is null or empty.
        /// </summary>
        public System.Data.DataTable TableAllSearch;
        public WindowMode mode { get; set; }

        /// <summary>
        /// Initial text of the serial search box, copied into txtSerial by InitView.
        /// </summary>
        public string search_text { get; set; } = string.Empty; // 검색창

        public OutputSerialWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load check fails, the window closes before any query runs.
            if (!GMod.WindowLoadedCommon(this, null)) { Close(); return; }

            // Makes the first RefreshSheet call take the TableAllSearch snapshot; in Normal mode
            // it also lets an empty first result close the window.
            mIsFirst = true;
            InitView();

            // Runs after InitView, so this sixteen-entry list, which includes codes 6 and 16,
            // replaces the combo source InitView just bound.
            this.CreateList<SByte>();
            RefreshSheet(txtSerial.Text);
        }

        /// <summary>
        /// Builds code/label pairs for the slip type combo, converting each code to T with
        /// Convert.ChangeType; with SByte every code (largest 21) fits in range.
        /// </summary>
        private void CreateList<T>()
        {
            var data = new List<KeyValuePair<T, string>>()
            {
                new KeyValuePair<T, string>((T)Convert.ChangeType(0, typeof(T)), "임의생성"),
                new KeyValuePair<T, string>((T)Convert.ChangeType(1, typeof(T)), "기초재고"),
                new KeyValuePair<T, string>((T)Convert.ChangeType(2, typeof(T)), "매입"),
                new KeyValuePair<T, string>((T)Convert.ChangeType(3, typeof(T)), "재고조정입고"),
                new KeyValuePair<T, string>((T)Convert.ChangeType(4, typeof(T)), "생산입고"),
                new KeyValuePair<T, string>((T)Convert.ChangeType(5, typeof(T)), "매출반품"),
                new KeyValuePair<T, string>((T)Convert.ChangeType(6, typeof(T)), "창고이동입고"),
                new KeyValuePair<T, string>((T)Convert.ChangeType(7, typeof(T)), "재고실사입고"),
                new KeyValuePair<T, string>((T)Convert.ChangeType(12, typeof(T)), "매출"),
                new KeyValuePair<T, string>((T)Convert.ChangeType(13, typeof(T)), "재고조정출고"),
                new KeyValuePair<T, string>((T)Convert.ChangeType(14, typeof(T)), "생산출고"),
                new KeyValuePair<T, string>((T)Convert.ChangeType(15, typeof(T)), "매출반품"),
                new KeyValuePair<T, string>((T)Convert.ChangeType(16, typeof(T)), "폐기"),
                new KeyValuePair<T, string>((T)Convert.ChangeType(17, typeof(T)), "재고실사출고"),
                new KeyValuePair<T, string>((T)Convert.ChangeType(20, typeof(T)), "창고이동"),
                new KeyValuePair<T, string>((T)Convert.ChangeType(21, typeof(T)), "A/S"),
            };
            cmbSliptype.ItemsSource = data;
        }

        /// <summary>
        /// Same sixteen codes and labels as CreateList, with plain int keys, bound to the same
        /// combo.
        /// </summary>
        private void CreateListMDB()
        {
            List<KeyValuePair<int, string>> data = new List<KeyValuePair<int, string>>();
            data.Add(new KeyValuePair<int, string>(0, "임의생성"));
            data.Add(new KeyValuePair<int, string>(1, "기초재고"));
            data.Add(new KeyValuePair<int, string>(2, "매입"));
            data.Add(new KeyValuePair<int, string>(3, "재고조정입고"));
            data.Add(new KeyValuePair<int, string>(4, "생산입고"));
            data.Add(new KeyValuePair<int, string>(5, "매출반품"));
            data.Add(new KeyValuePair<int, string>(6, "창고이동입고"));
            data.Add(new KeyValuePair<int, string>(7, "재고실사입고"));
            data.Add(new KeyValuePair<int, string>(12, "매출"));
            data.Add(new KeyValuePair<int, string>(13, "재고조정출고"));
            data.Add(new KeyValuePair<int, string>(14, "생산출고"));
            data.Add(new KeyValuePair<int, string>(15, "매출반품"));
            data.Add(new KeyValuePair<int, string>(16, "폐기"));
            data.Add(new KeyValuePair<int, string>(17, "재고실사출고"));
            data.Add(new KeyValuePair<int, string>(20, "창고이동"));
            data.Add(new KeyValuePair<int, string>(21, "A/S"));
            cmbSliptype.ItemsSource = data;
        }

        /// <summary>
        /// Loads the grid for the current mode; target is the serial search text, which only the
        /// Normal branch applies as a filter.
        /// </summary>
        private void RefreshSheet(string target = "")
        {
            string query = "";
            if (mode == WindowMode.Delete)
            {
                // Lists in-stock serials (out_yn = 0) of this company, store and product, each
                // joined to its serial_d row whose seq equals the highest seq for that midx,
                // giving one row per serial with its latest history.
                query = "SELECT sm.midx AS midx, sm.serialno AS serialno, sd.data_created AS data_created, sd.slip_type AS slip_type, sm.out_yn AS out_yn, sd.seq as seq";
                query += " , sd.slip_type AS slip_type_title";
                query += " FROM ((serial_m AS sm";
                query += " INNER JOIN serial_d AS sd ON (sm.midx = sd.midx))";
                query += " INNER JOIN (";
                query += " SELECT d.midx, MAX(d.seq) AS seq, d.data_created, d.scode, d.slip_type";
                query += " FROM serial_d AS d";
                query += " GROUP BY d.midx) AS b ON (sm.midx = b.midx))";
                query += " WHERE";
                query += string.Format(" sm.ocode = {0} AND sm.out_yn = 0 AND sm.scode = {1} and sm.pcode = {2} AND b.seq = sd.seq", ocode, scode, pcode);

                TableOutput = GVar.Db.GetDataTable(query, true, false);
                if (mIsFirst)
                {
                    mIsFirst = false;
                    TableAllSearch = TableOutput.Copy();
                }

                GVar.Db.CreateTablePrimaryKey(TableAllSearch, "midx");
                // Nothing is in stock to release, so the user is warned and the window is closed.
                if (TableOutput.Rows.Count == 0)
                {
                    MsgBox.ShowExclamation(J3Main.Properties.Resources.Str04998, "");
                    Close();
                }

                dataGrid1.ItemsSource = TableOutput;
            }
            else if (mode == WindowMode.DeleteAll)
            {
                // Lists shipped serials (out_yn = 1) whose serial_d rows have slip_midx up to this
                // slip's; each column of the subquery is an independent MAX per midx, so the
                // values need not come from the same history row.
                query = "SELECT sm.midx AS midx, sm.serialno AS serialno, sd.data_created AS data_created, sd.slip_type AS slip_type, sm.out_yn AS out_yn, sd.seq as seq ";
                query += " , sd.slip_type AS slip_type_title";
                query += " FROM serial_m AS sm";
                query += " INNER JOIN (";
                query += " SELECT MAX(s.midx) AS midx, MAX(s.seq) AS seq, MAX(s.data_created) AS data_created, MAX(s.slip_type) AS slip_type FROM serial_d AS s";
                query += string.Format(" WHERE s.slip_midx <= {0}", slip_midx);
                query += " GROUP BY s.midx";
                query += " ) AS sd ON sm.midx = sd.midx";
                query += " WHERE";
                query += string.Format(" sm.out_yn = 1 AND sm.scode = {0} AND sm.ocode = {1} AND sm.pcode = {2} AND sm.type = {3}", scode, ocode, pcode, type);

                TableOutput = GVar.Db.GetDataTable(query, true, false);
                GVar.Db.CreateTablePrimaryKey(TableOutput, "midx");

                // Joins per-row conditions with OR; e.g. rows (midx 5, seq 3) and (midx 8, seq 1)
                // give "sd.midx = 5 OR sd.midx = 8 " and "sd.seq > 3 OR sd.seq > 1 ".
                string str_midx = "";
                string str_max = "";
                for (int i = 0; i < TableOutput.Rows.Count; i++)
                {
                    str_midx += string.Format("sd.midx = {0} ", TableOutput.Rows[i]["midx"]);
                    str_max += string.Format("sd.seq > {0} ", TableOutput.Rows[i]["seq"]);
                    if (i < TableOutput.Rows.Count - 1)
                    {
                        str_midx += "OR ";
                        str_max += "OR ";
                    }
                }

                // With no rows the grid is not rebound and no snapshot is taken, so mIsFirst stays
                // true.
                if (TableOutput.Rows.Count != 0)
                {
                    if (mIsFirst)
                    {
                        mIsFirst = false;
                        TableAllSearch = TableOutput.Copy();
                    }

                    GVar.Db.CreateTablePrimaryKey(TableAllSearch, "midx");

                    dataGrid1.ItemsSource = TableOutput;
                }
            }
            else
            {
                // First Normal query: in-stock serials of this product in store scode whose latest
                // history row (b.seq = c.seq, added below) is also in scode, ordered oldest first,
                // which is the order btnAutoCheck_Click picks from.
                query = "SELECT sm.midx AS midx, sm.serialno AS serialno, c.data_created AS data_created, c.slip_type AS slip_type, sm.out_yn AS out_yn, c.seq AS seq, c.slip_type AS slip_type_title";
                query += " FROM (serial_m AS sm";
                query += " INNER JOIN (";
                query += " SELECT sd.midx, MAX(sd.seq) AS seq, sd.data_created, sd.scode, sd.slip_type FROM serial_d AS sd";
                query += " GROUP BY sd.midx";
                query += " ) AS b ON (sm.midx = b.midx))";
                query += " INNER JOIN serial_d AS c ON (b.midx = c.midx)";

                query += " WHERE";
                query += string.Format(" sm.out_yn = 0 AND sm.scode = {0} AND sm.ocode = {1} AND sm.pcode = {2} AND sm.type = {3} and c.scode = {4}", scode, ocode, pcode, type, scode);
                if (!string.IsNullOrEmpty(target))
                {
                    // Doubling each apostrophe keeps a quote typed in the search box inside the
                    // LIKE literal.
                    query += string.Format(" AND sm.serialno like '%{0}%'", target.Replace("'", "''"));
                }

                if (!string.IsNullOrEmpty(dealdate))
                {
                    query += string.Format(" AND c.data_created <= '{0}'", dealdate.Replace("'", "''"));
                }

                // Serials with an empty serial number are left out of the list.
                query += " AND sm.serialno <> ''";

                query += " AND b.seq = c.seq";

                query += " ORDER BY c.data_created, sm.midx";

                m_dtTableExpirationDate = GVar.Db.GetDataTable(query, true, false);

                // No available serial at all: the user is told to register serials first and the
                // window closes before the second query runs. A later search that matches nothing
                // leaves the window open.
                if (m_dtTableExpirationDate.Rows.Count == 0 && (mIsFirst || string.IsNullOrEmpty(target)))
                {
                    MsgBox.ShowExclamation(J3Main.Properties.Resources.Str04998 + "\n시리얼 등록을 해주시기 바랍니다.", "");
                    Close();
                    return;
                }

                // Second Normal query: serials whose history has a row for exactly this slip line;
                // the aliases serialno2 and data_created2 are mapped back to the grid's column
                // names in the loop below.
                query = "SELECT sm.midx AS midx, sm.serialno AS serialno2, sd.data_created AS data_created2, sd.slip_type AS slip_type, sm.out_yn AS out_yn, sd.seq as seq ";
                query += " , sd.slip_type AS slip_type_title";
                query += " FROM serial_m AS sm";
                query += " INNER JOIN (";
                query += " SELECT MAX(s.midx) AS midx, MAX(s.seq) AS seq, MAX(s.data_created) AS data_created, MAX(s.slip_type) AS slip_type FROM serial_d AS s";
                query += string.Format(" WHERE s.slip_midx = {0} AND s.slip_seq = {1}", slip_midx, slip_seq);
                query += " GROUP BY s.midx";
                query += " ) AS sd ON sm.midx = sd.midx";
                query += " WHERE";
                // A move-out line finds its serials under the destination store and company,
                // because InsertOutputData rehomes them there and leaves them in stock; other slip
                // types look for shipped serials in the source store with this slip type.
                if(slip_type == SlipType.StockMoveOut)
                {
                    query += string.Format(" sm.scode = {0} AND sm.ocode = {1} AND sm.pcode = {2} AND sm.type = {3}", scode_i, ocode_i, pcode, type);
                }
                else
                {
                    query += string.Format(" sm.out_yn = 1 AND sm.scode = {0} AND sm.ocode = {1} AND sm.pcode = {2} AND sm.type = {3} AND sd.slip_type = {4}", scode, ocode, pcode, type, (int)slip_type);
                }
                
                query += " AND sm.serialno is not null";

                TableOutput = GVar.Db.GetDataTable(query, true, false);
                GVar.Db.CreateTablePrimaryKey(TableOutput, "midx");

                for (int i = 0; i < TableOutput.Rows.Count; i++)
                {
                    // Each tied serial is appended with out_yn forced to 1 so the final loop
                    // preselects it; e.g. 10 in-stock rows plus 2 tied rows give 12 grid rows with
                    // the last two selected.
                    var dr = m_dtTableExpirationDate.NewRow();
                    dr["midx"] = TableOutput.Rows[i]["midx"];
                    dr["serialno"] = TableOutput.Rows[i]["serialno2"];
                    dr["data_created"] = TableOutput.Rows[i]["data_created2"];
                    dr["slip_type"] = TableOutput.Rows[i]["slip_type"];
                    dr["out_yn"] = 1;
                    dr["seq"] = TableOutput.Rows[i]["seq"];
                    dr["seq"] = TableOutput.Rows[i]["seq"];
                    dr["slip_type_title"] = TableOutput.Rows[i]["slip_type_title"];
                    m_dtTableExpirationDate.Rows.Add(dr);
                }

                if (mIsFirst)
                {
                    mIsFirst = false;
                    TableAllSearch = m_dtTableExpirationDate.Copy();
                }

                GVar.Db.CreateTablePrimaryKey(TableAllSearch, "midx");
                dataGrid1.ItemsSource = m_dtTableExpirationDate;

                // Reselection from saved snapshots happens only without search text; the snapshots
                // are first merged with duplicates dropped.
                if (string.IsNullOrEmpty(target))
                {
                    List<string> newListGetCheckedMidx = new List<string>();
                    for (int i = 0; i < listGetCheckedMidx.Count; i++)
                    {
                        for (int j = 0; j < listGetCheckedMidx[i].Count; j++)
                        {
                            if (string.IsNullOrEmpty(newListGetCheckedMidx.Find(t => t.Equals(listGetCheckedMidx[i][j]))))
                            {
                                newListGetCheckedMidx.Add(listGetCheckedMidx[i][j]);
                            }
                        }
                    }
                    

                    for (int i = 0; i < m_dtTableExpirationDate.Rows.Count; i++)
                    {
                        // List.Find returns null when no entry matches, so a non-empty result
                        // means this row's midx was selected before.
                        if (!string.IsNullOrEmpty(newListGetCheckedMidx.Find(t => t.Equals(m_dtTableExpirationDate.Rows[i]["midx"].ToString()))))
                        {
                            dataGrid1.SelectItem(i);
                        }
                    }
                }

                // Selects every row marked out_yn = 1, which in this table are the rows appended
                // from the current slip line.
                if (m_dtTableExpirationDate != null)
                {
                    int index = 0;
                    foreach (DataRow dr in m_dtTableExpirationDate.Rows)
                    {
                        if (Convert.ToInt32(dr["out_yn"]) == 1)
                        {
                            dataGrid1.SelectItem(index);
                        }
                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the labels and quantity box, shows only the button that fits the mode, binds a
        /// slip type list without codes 6 and 16, and restores the search text; txtQty_KeyDown
        /// calls it again after switching to Delete mode.
        /// </summary>
        private void InitView()
        {
            LabelPname.Content = pname;
            LabelPnorm.Content = pnorm;
            txtQty.Text = qnt.ToString();

            if (mode == WindowMode.Delete || mode == WindowMode.DeleteAll)
            {
                btnDel.Visibility = Visibility.Visible;
                btnSave.Visibility = Visibility.Collapsed;
            }
            else
            {
                btnSave.Visibility = Visibility.Visible;
                btnDel.Visibility = Visibility.Collapsed;
            }

            if (slip_type == SlipType.AdjustBuy || slip_type == SlipType.AdjustSale)
            {
                // Adjustment slips keep the quantity they were opened with.
                txtQty.IsEnabled = false;
            }

            var data = new List<KeyValuePair<int, string>>();
            data.Add(new KeyValuePair<int, string>(0, "임의생성"));
            data.Add(new KeyValuePair<int, string>(1, "기초재고"));
            data.Add(new KeyValuePair<int, string>(2, "매입"));
            data.Add(new KeyValuePair<int, string>(3, "재고조정입고"));
            data.Add(new KeyValuePair<int, string>(4, "생산입고"));
            data.Add(new KeyValuePair<int, string>(5, "매출반품"));
            data.Add(new KeyValuePair<int, string>(7, "재고실사입고"));
            data.Add(new KeyValuePair<int, string>(12, "매출"));
            data.Add(new KeyValuePair<int, string>(13, "재고조정출고"));
            data.Add(new KeyValuePair<int, string>(14, "생산출고"));
            data.Add(new KeyValuePair<int, string>(15, "매출반품"));
            data.Add(new KeyValuePair<int, string>(17, "재고실사출고"));
            data.Add(new KeyValuePair<int, string>(20, "창고이동"));
            data.Add(new KeyValuePair<int, string>(21, "A/S"));
            cmbSliptype.ItemsSource = data;

            txtSerial.Text = search_text;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            double qty = Convert.ToDouble(txtQty.Text);
            double selected = Convert.ToDouble(LabelSelectQnt.Content);

            if (qty > selected)
            {
                System.Windows.MessageBox.Show("수량보다 선택된 유통기한이 적습니다.");
                return;

            }
            else if (qty < selected)
            {
                System.Windows.MessageBox.Show("수량보다 선택된 유통기한이 더 많습니다.");
                return;
            }

            // For any type other than 0 nothing is written and the dialog just closes with
            // DialogResult true.
            if (type == 0)
            {
                List<int> slipList = new List<int>();
                slipList.Add((int)slip_type);
                // When Utill.CheckIsValid returns false the user is told a serial is in use, no
                // rows are written, and the code still falls through to close with DialogResult
                // true.
                if (!Utill.CheckIsValid(slip_midx, slip_seq, slipList, type, -1))
                {
                    System.Windows.MessageBox.Show("현재 사용중인 시리얼이 있어 삭제할 수 없습니다.");
                }
                else
                {
                    System.Data.DataTable tableAllSearch = TableOutput.Copy();
                    GVar.Db.CreateTablePrimaryKey(tableAllSearch, "midx");

                    List<System.Data.DataRow> searchRows = new List<System.Data.DataRow>();

                    foreach (DataRowView row in dataGrid1.SelectedItems)
                    {
                        // The out_yn of each selected serial is read again from serial_m before
                        // its history row is written.
                        string queryCheck = "SELECT sm.out_yn FROM serial_m AS sm ";
                        queryCheck += " WHERE";

                        queryCheck += string.Format(" sm.midx = {0}", row["midx"].ToString());

                        System.Data.DataTable dtCheck = GVar.Db.GetDataTable(queryCheck, true, false);

                        if (dtCheck != null)
                        {
                            bool checkOutYn = Convert.ToBoolean(dtCheck.Rows[0]["out_yn"].ToString());
                            int out_ync = Convert.ToInt32(checkOutYn);


                            string query = "";
                            // GetNextSeq gives the next seq for this serial, so the new serial_d
                            // row goes after its existing history.
                            int seq = GVar.Db.GetNextSeq("serial_d", "seq", string.Format("midx = {0}", row["midx"].ToString()), -1);
                            query = string.Format("INSERT INTO serial_d (midx, seq, ocode, scode, slip_type, slip_midx, slip_seq, data_created, data_creator) VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8})", row["midx"], seq, ocode, scode, (int)slip_type, slip_midx, slip_seq, "NOW()", GVar.LoginUser.UserCode);
                            GVar.Db.ExecuteNonQuery(query);

                            // An AdjustSale slip marks the serial shipped; every other slip type
                            // puts it back in stock.
                            if (slip_type == SlipType.AdjustSale)
                            {
                                query = string.Format("UPDATE serial_m AS s SET s.out_yn = 1 WHERE s.midx = {0}", row["midx"].ToString());
                                GVar.Db.ExecuteNonQuery(query);
                            }
                            else
                            {
                                query = string.Format("UPDATE serial_m AS s SET s.out_yn = 0 WHERE s.midx = {0}", row["midx"].ToString());
                                GVar.Db.ExecuteNonQuery(query);
                            }

                            // These increments are replaced at the end by mSelectCount.
                            qnt += 1;
                            // The primary-keyed copy of TableOutput is searched by midx to collect
                            // the rows whose serial numbers go back to the caller.
                            DataRow searchRow = tableAllSearch.Rows.Find(row["midx"].ToString());
                            if (searchRow != null)
                            {
                                searchRows.Add(searchRow);
                            }
                        }
                    }

                    listSerial.Clear();
                    for (int i = 0; i < searchRows.Count; i++)
                    {
                        DataRow searchRow = tableAllSearch.Rows.Find(searchRows[i]["midx"].ToString());
                        if (searchRow != null)
                        {
                            listSerial.Add(searchRow["serialno"].ToString());
                        }
                    }

                    // mSelectCount is the smaller quantity typed in txtQty_KeyDown, so the caller
                    // gets the new line quantity back.
                    qnt = mSelectCount;
                }
            }

            this.DialogResult = true;
            this.Close();
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// mIsFirst gates the one-time TableAllSearch snapshot and the close-on-empty check in
        /// RefreshSheet; mSelectCount holds the quantity typed when Delete mode was entered.
        /// </summary>
        public bool mIsFirst, mIsSearch;
        public double mSelectCount = 0;
        /// <summary>
        /// Counts the selected rows plus the rows in TableOutput against qnt; only when they are
        /// equal are TableOutput's serialno2 values appended to listSerial and the dialog closed.
        /// </summary>
        private void btnSaveCode_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid1.SelectedItems != null)
            {
                if (qnt > (dataGrid1.SelectedItems.Count + TableOutput.Rows.Count))
                {
                    System.Windows.MessageBox.Show("상품수량보다 선택된 유통기한이 적습니다.");
                    return;

                }
                else if (qnt < (dataGrid1.SelectedItems.Count + TableOutput.Rows.Count))
                {
                    System.Windows.MessageBox.Show("상품수량보다 선택된 유통기한이 더 많습니다.");
                    return;
                }

                if (TableOutput != null)
                {
                    for (int i = 0; i < TableOutput.Rows.Count; i++)
                    {
                        var drRow = TableOutput.Rows[i];
                        listSerial.Add(drRow["serialno2"].ToString());
                    }
                }


                this.DialogResult = true;
                this.Close();
            }
        }

        /// <summary>
        /// Reruns the current mode's query with the search box text; an empty box clears mIsSearch
        /// first.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(txtSerial.Text))
            {
                mIsSearch = false;
            }

            RefreshSheet(txtSerial.Text);

        }

        /// <summary>
        /// Selects unselected visible rows from the top until the selection reaches the quantity
        /// box; e.g. quantity 5 with rows 0 and 1 selected adds rows 2, 3 and 4, then stops.
        /// </summary>
        private void btnAutoCheck_Click(object sender, RoutedEventArgs e)
        {
            if (TableAllSearch == null || TableAllSearch.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show("등록된 시리얼이 없습니다.");
                return;
            }
            if (!string.IsNullOrEmpty(txtQty.Text))
            {
                // Convert.ToInt32 throws for text that is not a whole number, such as "2.5".
                int txtQtyValue = Convert.ToInt32(txtQty.Text);
                int selectCount = 0;

                // A selection already at or above the quantity is left unchanged.
                if (dataGrid1.SelectedItems.Count >= txtQtyValue)
                {
                    return;
                }

                selectCount = dataGrid1.SelectedItems.Count;
                for (int i = 0; i < dataGrid1.VisibleRowCount; i++)
                {
                    if (!tableView1.IsRowSelected(i))
                    {
                        dataGrid1.SelectItem(i);
                        selectCount++;
                        if (selectCount >= txtQtyValue)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the midx of each selected row as a string, in SelectedItems order; the local
        /// list hides the listSerial field, which is not touched.
        /// </summary>
        public List<string> FindSelectItemsMidx()
        {
            List<string> listSerial = new List<string>();
            foreach (DataRowView row in dataGrid1.SelectedItems)
            {
                listSerial.Add(row["midx"].ToString());
            }

            return listSerial;
        }

        /// <summary>
        /// Resets the snapshots to the current selection only, then requires the selection count to
        /// equal the quantity box (empty box counts as 0) before InsertOutputData writes anything.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            listGetCheckedMidx.Clear();
            listMidx = FindSelectItemsMidx();
            listGetCheckedMidx.Add(listMidx);
            // The list has just received one entry, so this check passes on every call.
            if (listGetCheckedMidx.Count != 0)
            {
                List<string> newListGetCheckedMidx = new List<string>();
                for (int i = 0; i < listGetCheckedMidx.Count; i++)
                {
                    for (int j = 0; j < listGetCheckedMidx[i].Count; j++)
                    {
                        if (string.IsNullOrEmpty(newListGetCheckedMidx.Find(t => t.Equals(listGetCheckedMidx[i][j]))))
                        {
                            newListGetCheckedMidx.Add(listGetCheckedMidx[i][j]);
                        }
                    }
                }

                System.Data.DataTable table = (System.Data.DataTable)dataGrid1.ItemsSource;

                int txtValueCount = 0;

                if (!string.IsNullOrEmpty(txtQty.Text))
                {
                    txtValueCount = Convert.ToInt32(txtQty.Text);
                }

                // E.g. quantity 3 with 4 rows selected shows a message and nothing is written.
                if (dataGrid1.SelectedItems.Count > txtValueCount)
                {
                    System.Windows.MessageBox.Show("선택한 수량이 많아요");
                    return;
                }

                if (dataGrid1.SelectedItems.Count < txtValueCount)
                {
                    System.Windows.MessageBox.Show("선택한 수량이 작아요");
                    return;
                }

                InsertOutputData();
            }
        }

        /// <summary>
        /// On Enter, a quantity below qnt switches the window to releasing units: qnt becomes the
        /// difference and mSelectCount the new quantity, e.g. qnt 5 with 3 entered gives qnt 2 and
        /// mSelectCount 3.
        /// </summary>
        private void txtQty_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (!string.IsNullOrEmpty(txtQty.Text) && qnt > Double.Parse(txtQty.Text))
                {
                    System.Windows.MessageBox.Show("기존 수량보다 작기 때문에 삭제 필요");
                    qnt -= Double.Parse(txtQty.Text);
                    mSelectCount = Double.Parse(txtQty.Text);
                    mode = WindowMode.Delete;
                    InitView();
                    // mIsFirst is already false here, so the Delete-mode refresh keeps the
                    // existing TableAllSearch; if no in-stock serial matches, the window closes.
                    RefreshSheet(txtSerial.Text);
                }
            }
        }

        private void txtSerial_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Stores the current selection before the search so clearing the search later can
                // restore it.
                listGetCheckedMidx.Add(listMidx);
                mIsSearch = true;
                RefreshSheet(txtSerial.Text);
            }
        }

        private void dataGrid1_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            if (dataGrid1.SelectedItems != null)
            {
                // Keeps the selected-count label, which btnDel_Click reads as a number, and
                // listMidx in step with the grid.
                LabelSelectQnt.Content = string.Format("{0}", dataGrid1.SelectedItems.Count);
                listMidx = FindSelectItemsMidx();
            }
            else
            {
                LabelSelectQnt.Content = "0";
            }
        }

        private void btnQ_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.MessageBox.Show("원하는 만큼 수량 변경 후 시리얼 선택해주시면 됩니다.\n여기서 변경된 수량은 전표에도 영향을 줍니다.");
        }

        private void btnQ2_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.MessageBox.Show("수량에 있는 수만큼 자동으로 선택해주는 기능입니다.");
        }

        /// <summary>
        /// Works in three steps: every serial already tied to the line must have this slip as its
        /// latest history, else the user is told which ones and nothing is written; then the line's
        /// history rows are deleted and those serials reset; then the selected rows get new history
        /// rows.
        /// </summary>
        private void InsertOutputData()
        {
            string query = string.Empty;
            string query2 = string.Empty;
            string query3 = string.Empty;
            string err_msg = string.Empty;

            listSerial.Clear();

            foreach (DataRow row in TableOutput.Rows)
            {
                // Reads the slip type of the serial's newest history row; a move-out compares
                // against 6 because the last row such a move writes is the incoming one.
                query = string.Format("SELECT d.slip_type FROM serial_d AS d WHERE d.midx = {0} ORDER BY d.seq DESC LIMIT 1", row["midx"]);
                string last_slip_type = GVar.Db.ExecuteScalar(query, false);
                if(slip_type == SlipType.StockMoveOut)
                {
                    if(Convert.ToInt32(last_slip_type) != 6)
                    {
                        err_msg += row["serialno2"]?.ToString() + ", ";
                    }
                }
                else
                {
                    if (Convert.ToInt32(last_slip_type) != (int)slip_type)
                    {
                        err_msg += row["serialno2"]?.ToString() + ", ";
                    }
                }
            }

            if (!string.IsNullOrEmpty(err_msg))
            {
                // Substring drops the trailing ", "; e.g. "A1, B2, " is shown as "A1, B2".
                System.Windows.MessageBox.Show("수정할 수 없는 내역이 포함되어있습니다.\n시리얼번호 : " + err_msg.Substring(0, err_msg.Length - 2));
                return;
            }
            foreach (DataRow row in TableOutput.Rows)
            {
                // The condition does not depend on the row, so the first pass removes all of this
                // line's history rows and later passes match none; a move-out removes both its
                // outgoing (20) and incoming (6) rows in either store.
                query = "Delete from serial_d where";
                if(slip_type == SlipType.StockMoveOut)
                {
                    query += string.Format(" slip_midx = {0} and slip_seq = {3} and (slip_type = 6 or slip_type = 20) and (scode = {1} or scode = {2})", slip_midx, scode, scode_i, slip_seq);
                }
                else
                {
                    query += string.Format(" slip_midx = {0} and slip_type = {1} and scode = {2} and slip_seq = {3}", slip_midx, (int)slip_type, scode, slip_seq);
                }

                GVar.Db.ExecuteNonQuery(query);

                // Every serial this line had shipped goes back to stock (a moved one back to its
                // source store) before the new picks are written.
                query = slip_type == SlipType.StockMoveOut
                    ? string.Format("UPDATE serial_m AS s SET s.out_yn = 0, s.ocode = {0}, s.scode = {1} WHERE s.midx = {2}", ocode, scode, row["midx"])
                    : string.Format("UPDATE serial_m AS s SET s.out_yn = 0 WHERE s.midx = {0}", row["midx"]);
                GVar.Db.ExecuteNonQuery(query);
            }

            // 저장
            if (dataGrid1.SelectedItems.Count > 0)
            {
                // The bar's maximum is the selection count plus 2: one step per row, then two
                // after the batch insert, so it ends full.
                ProgressDialog progressDlg = new ProgressDialog();
                progressDlg.Show(Owner, "시리얼 등록 중입니다. 잠시만 기다려주세요...", dataGrid1.SelectedItems.Count + 2);

                // Values are appended as "(...), " per row and the trailing ", " is cut before
                // running; query3 serves move-outs and query2, which adds ccode, serves other
                // slips.
                query3 = "INSERT INTO serial_d (midx, seq, ocode, scode, slip_type, slip_midx, slip_seq, data_created, data_creator) VALUES ";
                query2 = "INSERT INTO serial_d (midx, seq, ocode, scode, slip_type, slip_midx, slip_seq, data_created, data_creator, ccode) VALUES ";

                foreach (DataRowView row in dataGrid1.SelectedItems)
                {
                    // seq is computed before the batch insert runs, so it only sees rows already
                    // in the table; each serial appears once in the selection, so its seq values
                    // do not collide.
                    int seq = GVar.Db.GetNextSeq("serial_d", "seq", string.Format("midx = {0}", row["midx"].ToString()), -1);

                    listSerial.Add(row["serialno"].ToString());

                    // A move writes two history rows per serial: seq as the outgoing row (20) at
                    // the source store, and seq + 1 as the incoming row (6) at the destination.
                    if (slip_type == SlipType.StockMoveOut)
                    {
                        //기존창고(출고)
                        query3 += string.Format("({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}), ", row["midx"], seq, ocode, scode, 20, slip_midx, slip_seq, "NOW()", GVar.LoginUser.UserCode);
                        //이동창고(입고)
                        query3 += string.Format("({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}), ", row["midx"], seq + 1, ocode_i, scode_i, 6, slip_midx, slip_seq, "NOW()", GVar.LoginUser.UserCode);

                        // A moved serial stays in stock but now belongs to the destination store
                        // and company, which is where RefreshSheet's second query looks for it.
                        query = string.Format("UPDATE serial_m AS s SET s.out_yn = 0, s.ocode = {0}, s.scode = {1} WHERE s.midx = {2}", ocode_i, scode_i, row["midx"].ToString());
                        GVar.Db.ExecuteNonQuery(query);
                    }
                    else
                    {
                        query2 += string.Format("({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}), ", row["midx"], seq, ocode, scode, (int)slip_type, slip_midx, slip_seq, "NOW()", GVar.LoginUser.UserCode
                            , ccode);

                        // A non-move pick is marked shipped so it drops out of the in-stock lists.
                        query = string.Format("UPDATE serial_m AS s SET s.out_yn = 1 WHERE s.midx = {0}", row["midx"]);
                        GVar.Db.ExecuteNonQuery(query);
                    }

                    progressDlg.Increase();
                }

                if (slip_type == SlipType.StockMoveOut)
                {
                    GVar.Db.ExecuteNonQuery(query3.Substring(0, query3.Length - 2));
                    progressDlg.Increase();
                    progressDlg.Increase();
                }
                else
                {
                    GVar.Db.ExecuteNonQuery(query2.Substring(0, query2.Length - 2));
                    progressDlg.Increase();
                    progressDlg.Increase();
                }
                progressDlg.Close();
            }

            // qnt reports the final number of picked serials back to the caller.
            qnt = dataGrid1.SelectedItems.Count;

            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Blocks the in-grid editor for the slip type and creation date columns.
        /// </summary>
        private void tableView1_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            if (e.Column == slip_type_title || e.Column == data_created)
            {
                e.Cancel = true;
            }
        }
    }
}

/*
 * Lists the UDI rows recorded against stock moves, lets the user type UDI codes and quantities
 * into a grid, and passes selected rows to ModRenlevik for reporting. On load the window restores
 * its saved form and grid settings. ContentRendered then clicks the query button, so
 * btnQuery_Click fills m_dtTable and AddEmptyRow appends a blank entry row after the last fetched
 * row. The udi and qty validators work on that same m_dtTable and check quantities against
 * m_totalqty. The transfer button walks the selected grid rows, writes results to sale_d_udi and
 * lists failures in RenlevikErrDialog.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using MjLib;
using J3Main.Modules;
using J3Main.BaseClasses;
using System.Runtime.Caching;
using J3Resources = J3Main.Properties.Resources;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using J3Main.DbObject;


namespace J3Main
{
    /// <summary>
    /// RenlevikStockMoveList.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class RenlevikStockMoveList : Window
    {
        public SaveWindowDelegate CallerHandler { private get; set; } // delegate 캐쉬를 방지하기 위해서 private 권장

        /// <summary>
        /// Used here only by col_udi_Validate, to delete the product UDI of a row whose udi cell
        /// was cleared.
        /// </summary>
        private StockMoveTable m_dbDet;
        /// <summary>
        /// Backs the grid and is replaced by each query. The validators read it directly, so every
        /// row they sum is a row shown in the grid.
        /// </summary>
        private DataTable m_dtTable;

        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// "-1" means no filter. Any other value must parse as a long, or btnQuery_Click closes the
        /// window instead of querying.
        /// </summary>
        public string m_midx = "-1";
        public string m_totalqty = "-1";
        public string m_ocodei = "-1";
        public string m_ocodeo = "-1";

        public string m_scodei = "-1";
        public string m_scodeo = "-1";

        /// <summary>
        /// Shared singleton. Its results (m_result, MdeqresultInfo, Errmsg) are read after the
        /// calls that set them, so each call must come before reading its output.
        /// </summary>
        public ModRenlevik m_modmdeq;
        public RenlevikStockMoveList()
        {
            InitializeComponent();
            m_dbDet = new StockMoveTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(this.GetType().Name);
            m_modmdeq = ModRenlevik.Instance;

        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            // If the shared load step fails, the window closes before any control is set up.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            if (!InitControls())
            {
                Close();
                return;
            }
        }

        private bool InitControls()
        {
            // Both date buttons keep a month as "yyyy-MM" text. GetDate1 and GetDate2 parse that
            // text back, so the content must stay in this format.
            btnDate1.Content = DateTime.Today.ToString("yyyy-MM");
            btnDate2.Content = DateTime.Today.ToString("yyyy-MM");
            m_dtTable = new DataTable(); // 헤더라인
            dataGrid1.SetMjStyle(m_cfgGrid, this);
            return true;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {

            }
        }


        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Runs the query once the window is shown. An empty result from btnQuery_Click
            // therefore closes a window that has already appeared.
            ControlsUtil.PerformClick(btnQuery);
        }

        private void btnDate1_Click(object sender, RoutedEventArgs e)
        {
            DateTime oldDate = GetDate1();
            // Returns null when the user cancels, which leaves the button unchanged.
            DateTime? value = MjWpfForms.InputBox.ShowDate(this.Owner, J3Resources.Str04219, oldDate, J3Resources.Str00448);
            if (!value.HasValue)
            {
                return;
            }
            // Only year and month are kept, so picking another day in the same month changes
            // nothing.
            if (oldDate.Year == value.Value.Year && oldDate.Month == value.Value.Month)
            {
                return;
            }
            btnDate1.Content = value.Value.ToString("yyyy-MM");

        }

        private DateTime GetDate1()
        {
            // Appending "-01" turns the stored "yyyy-MM" into the first day of that month before
            // parsing.
            return DateTime.Parse(btnDate1.Content.ToString() + "-01");
        }

        private void btnDate2_Click(object sender, RoutedEventArgs e)
        {
            DateTime oldDate = GetDate2();
            DateTime? value = MjWpfForms.InputBox.ShowDate(this.Owner, J3Resources.Str04219, oldDate, J3Resources.Str00448);
            if (!value.HasValue)
            {
                return;
            }
            if (oldDate.Year == value.Value.Year && oldDate.Month == value.Value.Month)
            {
                return;
            }
            btnDate2.Content = value.Value.ToString("yyyy-MM");

        }

        private DateTime GetDate2()
        {
            return DateTime.Parse(btnDate2.Content.ToString() + "-01");
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTable != null)
            {
                m_dtTable.Clear();
            }

            // midx is selected twice, the second time as nidx. The LEFT JOIN on udi_stock keeps
            // rows with no UDI stored, with udi as null, while the INNER JOIN on product_m drops
            // rows whose pcode has no product.
            string strSql = "SELECT smu.midx, smu.midx AS nidx, smu.pcode, smu.udi_seq, us.udi, smu.qty, m.name AS pname, m.udi_di";
            strSql += " FROM stock_move_udi AS smu ";
            strSql += " INNER JOIN stock_move AS sm ON smu.midx = sm.nidx ";
            strSql += " LEFT JOIN udi_stock AS us ON (smu.midx = us.link_key_mast AND smu.udi_seq = us.link_key_det)";

            strSql += " INNER JOIN product_m AS m ON m.code = smu.pcode ";
 
            // "1=1" lets optional filters be appended, each starting with " AND".
            strSql += " WHERE 1=1";
            if (m_midx != "-1")
            {
                long midx;
                if (!long.TryParse(m_midx, out midx))
                {
                    Close();
                    return;
                }
                strSql = strSql + " AND smu.midx = " + midx.ToString();
            }

            m_dtTable = GVar.Db.GetDataTable(strSql, true);
            // No rows closes the window. AddEmptyRow therefore always has a last row to copy.
            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
                Close();
                return;
            }
            
            AddEmptyRow();

        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }


        private void dataGrid1_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
        }
   

        private void btnRenlevikTransfer_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTable == null || m_dtTable.Rows.Count < 1) return;

            int fail_count = 0;
            RenlevikErrDialog dialog;
            DataTable tableE = new DataTable();
            DataColumn Col = new DataColumn("midx", typeof(string));
            tableE.Columns.Add(Col);
            Col = new DataColumn("seq", typeof(string));
            tableE.Columns.Add(Col);
            Col = new DataColumn("msg", typeof(string));
            tableE.Columns.Add(Col);

            // Columns 0 and 1 of the returned row are passed as id and password. A null row ends
            // the method with no dialog.
            DataRow IdPw = m_modmdeq.ObtainIdandPw();
            if (IdPw != null)
            {
                // With nothing selected, the focused row is selected so the loop still processes
                // one row.
                if (dataGrid1.SelectedItems.Count == 0)
                    dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);

                if (m_modmdeq.ObtainAccessToken(IdPw[0].ToString(), IdPw[1].ToString(), false))
                {
                    foreach (DataRowView rowView in dataGrid1.SelectedItems)
                    {
                        // Rows with an empty pname are skipped. They add no tableE entry and no
                        // failure count.
                        if (!rowView["pname"].ToString().Equals(""))
                        {
                            // Any reportstatus other than "미전송" is recorded as a failure with its
                            // midx and seq.
                            if (!rowView["reportstatus"].ToString().Equals("미전송"))
                            {
                                DataRow temp = tableE.NewRow();
                                temp["midx"] = rowView["midx"];
                                temp["seq"] = rowView["seq"];
                                temp["msg"] = "이미 전송된 내역입니다.";
                                // Rows.Add(ItemArray) adds a new row built from the values. temp
                                // itself stays detached.
                                tableE.Rows.Add(temp.ItemArray);
                                fail_count++;
                                continue;
                            }
                            else if (rowView["udi"].ToString().Equals(""))
                            {
                                DataRow temp = tableE.NewRow();
                                temp["midx"] = rowView["midx"];
                                temp["seq"] = rowView["seq"];
                                temp["msg"] = "\"입력된 UDI가 없습니다.\"";
                                tableE.Rows.Add(temp.ItemArray);
                                fail_count++;
                                continue;
                            }
                            else
                            {
                                m_modmdeq.ReadUDI(rowView["udi"].ToString(), J3Main.BizMode.BUY, 14);
                                // On success, sale_d_udi is flagged and updated for the same midx
                                // and seq. On failure, Errmsg from m_modmdeq becomes the dialog
                                // message.
                                if (m_modmdeq.ReportRegister(rowView, rowView["suplycontstdmt"].ToString(), rowView["suplydate"].ToString(), rowView["bcnccode"].ToString()))
                                {
                                    string strSql = string.Format("UPDATE sale_d_udi SET transfer_yn = 1 WHERE midx = {0} AND seq = {1}", rowView["midx"], rowView["seq"]);
                                    // An update that touches no row counts as a failure but adds
                                    // no tableE line, so the dialog may list fewer rows than the
                                    // failure count.
                                    if (GVar.Db.ExecuteNonQuery(strSql) <= 0)
                                    {
                                        fail_count++;
                                    }
                                    else
                                    {
                                        // The text "정상" shows an information box and stores -1.
                                        // Otherwise the value is parsed as a long, and text that
                                        // does not parse leaves suplycontseq unchanged.
                                        if (m_modmdeq.MdeqresultInfo.suplyContSeq.Equals("정상"))
                                        {
                                            MjLib.MsgBox.ShowInformation("보고내역에 테스트로 추가되었습니다.", "");
                                            strSql = string.Format("UPDATE sale_d_udi SET suplycontseq = -1 WHERE midx = {0} AND seq = {1}", rowView["midx"], rowView["seq"]);
                                            GVar.Db.ExecuteNonQuery(strSql);
                                        }
                                        else
                                        {
                                            long contSeq;
                                            if (long.TryParse(m_modmdeq.MdeqresultInfo.suplyContSeq.ToString(), out contSeq))
                                            {
                                                strSql = string.Format("UPDATE sale_d_udi SET suplycontseq = {0} WHERE midx = {1} AND seq = {2}", contSeq, rowView["midx"], rowView["seq"]);
                                                GVar.Db.ExecuteNonQuery(strSql);
                                            }
                                        }

                                        // Marks only the grid row. The database flag was already
                                        // set by the first UPDATE.
                                        rowView["transfer_yn"] = "전송";
                                    }
                                }
                                else
                                {
                                    DataRow temp = tableE.NewRow();
                                    temp["midx"] = rowView["midx"];
                                    temp["seq"] = rowView["seq"];
                                    temp["msg"] = m_modmdeq.Errmsg;
                                    tableE.Rows.Add(temp.ItemArray);
                                    fail_count++;
                                    continue;
                                }
                            }
                        }
                    }
                    dialog = new RenlevikErrDialog();
                    dialog.m_dtTable = tableE;
                    // Success is selected rows minus failures. For example, 5 selected with 2
                    // failures reads 3 succeeded.
                    dialog.m_TotalMsg = "※ 처리대상 " + dataGrid1.SelectedItems.Count.ToString() + "건 중 " +
                    (dataGrid1.SelectedItems.Count - fail_count).ToString() + "건 성공";
                    dialog.Owner = Owner;
                    dialog.ShowDialog();
                }

            }
        }

        private void AddEmptyRow()
        {
            // The ItemsSource reset and row insert are wrapped in Begin/EndDataUpdate, so the grid
            // refreshes once.
            dataGrid1.BeginDataUpdate();
            if (dataGrid1.ItemsSource != null) dataGrid1.ItemsSource = null;

            DataRow rowNew = m_dtTable.NewRow();
            // Copies the last fetched row, so midx, pcode, pname and udi_di carry over. It then
            // bumps udi_seq and clears udi and qty; for example, a last udi_seq of 3 gives a new
            // row with 4.
            rowNew.ItemArray = m_dtTable.Rows[m_dtTable.Rows.Count - 1].ItemArray;
            rowNew["udi_seq"] = Convert.ToDouble(rowNew["udi_seq"]) + 1;
            rowNew["udi"] = DBNull.Value;
            rowNew["qty"] = DBNull.Value;

            m_dtTable.Rows.InsertAt(rowNew, m_dtTable.Rows.Count);

            dataGrid1.ItemsSource = m_dtTable;

            // The new row is last, so focus goes to the row before it, which is the last fetched
            // row.
            if (m_dtTable.Rows.Count > 1)
                dataGrid1.View.FocusedRowHandle = m_dtTable.Rows.Count - 2;
            else
            {
                dataGrid1.View.FocusedRowHandle = m_dtTable.Rows.Count - 1;
                dataGrid1.View.Focus();
            }

            dataGrid1.EndDataUpdate();
        }

        private void col_udi_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            DataRow row = ((DataRowView)e.Row).Row;

            string prevUdi = (e.Value == null) ? string.Empty : e.Value.ToString();

            // Clearing the cell deletes the product UDI for the row's midx, and no further checks
            // run.
            if (e.Value == null)
            {
                m_dbDet.DeleteProduct_Udi(GVar.Db, row["midx"].ToString());
                return;
            }

            // Values of four characters or fewer are accepted as typed.
            if (prevUdi.Length > 4)
            {
               // Text that does not start with "(01)", "01", "+" or "=/" is taken to lack the DI
               // part. For example, udi_di D and typed "(17)X" become "01D(17)X", then "01D17X"
               // once the parentheses are removed.
               if(!prevUdi.Substring(0,4).Equals("(01)") && !prevUdi.Substring(0,2).Equals("01") && !prevUdi.Substring(0, 1).Equals("+") && !prevUdi.ToString().Substring(0,2).Equals("=/"))
                { 
                    prevUdi = "01" + row["udi_di"].ToString() + prevUdi;
                    // On a successful read, the editor shows m_modmdeq.m_result in place of the
                    // typed text. Otherwise the editor is closed.
                    if (m_modmdeq.ReadUDI(prevUdi.Replace(")", "").Replace("(", ""), J3Main.BizMode.BUY, 14))
                    {
                        dataGrid1.View.ActiveEditor.EditValue = m_modmdeq.m_result;
                    }
                    else
                    {
                        dataGrid1.View.HideEditor();
                    }
                }  
            }


        }


        private void col_qty_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            double total = 0;
            DataRow rows = ((DataRowView)e.Row).Row;

            if (e.Cell.ToString().Equals("")) dataGrid1.View.ActiveEditor.EditValue = 0;

            // A null new value or a DBNull old value counts as 0 in the limit check below.
            string prevQty = (e.Value == null) ? "0" : e.Value.ToString();
            string prevcellvalue = (e.CellValue == DBNull.Value) ? "0" : e.CellValue.ToString();

            // Rows without a UDI skip the quantity limit.
            if (rows["udi"].ToString().Equals("")) return;

            // Every row is summed, including the row appended by AddEmptyRow once it is filled.
            // Rows with no quantity count as 0.
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                if (m_dtTable.Rows[i]["qty"] == DBNull.Value) continue;
                total += Convert.ToDouble(m_dtTable.Rows[i]["qty"]);
            } 

            // total still holds this cell's old value, so it is swapped for the new one. For
            // example, a limit of 10 with a total of 8, old value 3 and new value 6 gives 8 - 3 +
            // 6 = 11, which is over the limit and rejected.
            if(Convert.ToDouble(m_totalqty) < total - Convert.ToDouble(prevcellvalue) + Convert.ToDouble(prevQty) )
            {
                MessageBox.Show("UDI상품의 합이 재고이동한 수량보다 큽니다");
                // Sets the flag so the CellValueChanged raised by closing the editor is ignored
                // once.
                dataGrid1.isCellValueChangedNotEvent = true;
                dataGrid1.View.HideEditor();
                return;
            }

        }

        

        private void tableView1_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // The flag is consumed by a single event and then reset.
            if (dataGrid1.isCellValueChangedNotEvent)
            {
                dataGrid1.isCellValueChangedNotEvent = false;
                return;
            }
            DataRow row = ((DataRowView)e.Row).Row;

            // Clearing the udi cell ends handling here.
            if (e.Column.FieldName == "udi" && e.OldValue != e.Value && Convert.ToString(e.Value).Equals("")) return;

            if (!row["udi"].ToString().Equals(""))
            {
                if (row["qty"].ToString().Equals("")) return;
            }
        }
    }
}

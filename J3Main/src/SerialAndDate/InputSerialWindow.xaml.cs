/*
 * Shows the serial numbers of one product on one slip in an editable grid and saves them to
 * serial_m and serial_d. RefreshSheet fills m_dtTableSerial from two queries, one for unshipped
 * serials and one for shipped ones, then adds blank rows by quantity, binds the grid and snapshots
 * the table into m_dtTableSerial_Copy. The fill buttons, cell editing and quantity handlers change
 * the live table, and save walks it by index beside the snapshot to choose insert or update.
 * Callers set the public properties before showing the window, because Loaded reads them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfForms;

namespace J3Main.SerialAndDate
{
    public partial class InputSerialWindow : Window
    {
        #region 1. 변수

        public List<string> m_ExpirationDataList = new List<string>();
        /// <summary>
        /// btnSave_Click appends the serialno of each saved row here in row order, without clearing
        /// the list first.
        /// </summary>
        public List<string> m_ListSerial = new List<string>();
        
        /// <summary>
        /// Grid source, rebuilt by every RefreshSheet. A row with an empty midx is a blank row not
        /// yet stored in the database.
        /// </summary>
        private DataTable m_dtTableSerial;
        /// <summary>
        /// Snapshot taken after loading and after the quantity grows. Save reads its midx by the
        /// same row index as m_dtTableSerial to tell new rows from stored ones.
        /// </summary>
        private DataTable m_dtTableSerial_Copy;
        private int seq = 1;
        private int midx;
        /// <summary>
        /// Row count of the first query only, before shipped and blank rows are added. It keeps its
        /// old value when that query returns nothing.
        /// </summary>
        private int rowCount;
        private int useCount;
        /// <summary>
        /// Shipped rows subtracted from qty at the last load. txtQty_LostFocus adds it back to get
        /// the quantity limit.
        /// </summary>
        private int outCount;

        #endregion

        #region 2. 프로퍼티

        //입력받는 파라미터
        public WindowMode mode { get; set; }        
        public int scode { get; set; }
        public int pcode { get; set; }
        /// <summary>
        /// On entry this is the caller's quantity. RefreshSheet lowers it by the shipped rows, and
        /// the Enter handler on txtQty overwrites it with the typed value.
        /// </summary>
        public double qty { get; set; }//수량
        public string pname { get; set; }//製品名
        public SlipType slip_type { get; set; }
        public int slipmidx { get; set; }
        public int slipseq { get; set; }
        public bool isNew { get; set; }
        public int type { get; set; }
        public string pnorm { get; set; }
        public int ccode { get; set; }
        /// <summary>
        /// When true, RefreshSheet clears isFindOutserial, so shipped rows no longer block the add,
        /// delete and quantity actions.
        /// </summary>
        public bool isUpdate { get; set; }
        public enum WindowMode
        {
            Normal = 0,
            Delete = 1,
        }

        #endregion

        #region 3. 초기화

        public InputSerialWindow()
        {
            InitializeComponent();

            
        }

        #region 3-1. 로드 및 닫을시
        
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            // If the common load check fails, the window closes before any query runs.
            if ( !GMod.WindowLoadedCommon( this)) { Close(); return;}

            // InitView runs before RefreshSheet, so txtQty shows qty before the shipped rows are
            // subtracted from it.
            this.InitView();
            
            this.RefreshSheet();
        }
        
        private void InitView()
        {
            LabelPname.Content = pname;
            LabelPnorm.Content = pnorm;

            txtQty.Text = qty.ToString();

            // Adjustment slips keep their quantity fixed, so only the serials themselves can
            // change.
            if (slip_type == SlipType.AdjustBuy || slip_type == SlipType.AdjustSale)
                txtQty.IsEnabled = false;
        }
      
        #endregion

        #endregion

        #region 4. 機能
        #region 4-1. 시리얼 불러오기, 입력, 수정, 삭제
        /// <summary>
        /// Both queries join the sed subquery, which gives each midx its highest serial_d seq. The
        /// first query also requires sed.seq = sd.seq, so it keeps only the latest history row of
        /// each serial. For Buy slips the first query isn't limited to the slip and lists every
        /// unshipped serial of the product in this store and type. For other slips it lists only
        /// the serials whose latest detail points at slipmidx and slipseq.
        /// </summary>
        private void RefreshSheet()
        {
            //불러오기
            string strq = "";
            // out_yn is selected as an empty literal here and as the shipped marker in the second
            // query. The row handlers tell unshipped rows from shipped ones by this value.
            strq = "SELECT s.midx AS midx, s.serialno AS serialno, sd.slip_type AS slip_type, sc.qty AS qty, sd.seq as seq, '' AS out_yn, sd.slip_midx, sd.slip_seq ";
            strq += " FROM (((serial_m AS s";
            strq += " INNER JOIN serial_d AS sd ON sd.midx = s.midx) ";
            strq += " INNER JOIN stock_current AS sc ON sc.pcode = s.pcode) ";
            strq += " INNER JOIN ";
            strq += " (";
            strq += " SELECT s.midx AS midx, MAX(s.seq) AS seq, MAX(s.data_created) AS data_created";
            strq += " FROM serial_d AS s";
            strq += " GROUP BY s.midx) AS sed ON s.midx = sed.midx)";
            strq += " WHERE ";
            if (slip_type == SlipType.Buy)
                strq += string.Format("s.ocode = {0} AND s.scode = {1} AND s.pcode = {2} AND sc.scode = {3} AND s.out_yn = 0 AND s.type = {4} AND sc.ocode = {5}", GVar.LoginUser.OfficeCode, scode, pcode, scode, type, GVar.LoginUser.OfficeCode);
            else
                strq += string.Format("s.ocode = {0} AND s.scode = {1} AND s.pcode = {2} AND sc.scode = {3} AND s.out_yn = 0 AND sd.slip_midx = {4} AND sd.slip_seq = {5} AND s.type = {6} AND sc.ocode = {7}", GVar.LoginUser.OfficeCode, scode, pcode, scode, slipmidx, slipseq, type, GVar.LoginUser.OfficeCode);
            strq += " AND sed.seq = sd.seq";
            // With the no-code box checked, only serials stored with an empty serialno are listed.
            if (chkNoCode.IsChecked == true)
            {
                strq += " AND s.serialno = ''";
            }
            // The previous table is disposed before it is replaced. The grid is rebound to the new
            // one at the end of this method.
            if (m_dtTableSerial != null)
                m_dtTableSerial.Dispose();
            m_dtTableSerial = GVar.Db.GetDataTable(strq);

            if (m_dtTableSerial.Rows.Count > 0)
            {
                seq = (int)m_dtTableSerial.Rows[m_dtTableSerial.Rows.Count - 1]["seq"] + 1;
                midx = (int)m_dtTableSerial.Rows[m_dtTableSerial.Rows.Count - 1]["midx"];
                rowCount = m_dtTableSerial.Rows.Count;
            }            

            seq = 1;
            if (m_dtTableSerial != null)
            {
                strq = "SELECT s.midx AS midx, s.serialno AS serialno, sd.slip_type AS slip_type, sc.qty AS qty, sd.seq as seq, '출고' as out_yn, sd.slip_midx, sd.slip_seq ";
                strq += " FROM (((serial_m AS s";
                strq += " INNER JOIN serial_d AS sd ON sd.midx = s.midx) ";
                strq += " INNER JOIN stock_current AS sc ON sc.pcode = s.pcode) ";
                strq += " INNER JOIN ";
                strq += " (";
                strq += " SELECT s.midx AS midx, MAX(s.seq) AS seq, MAX(s.data_created) AS data_created";
                strq += " FROM serial_d AS s";
                strq += " GROUP BY s.midx";
                strq += " ) AS sed ON s.midx = sed.midx)";
                strq += " WHERE ";

                // This query always filters by slip, even for Buy slips, and only takes serials
                // with out_yn = 1. It has no sed.seq = sd.seq condition, so every serial_d row of
                // such a serial that matches the slip is returned.
                strq += string.Format("s.ocode = {0} AND s.scode = {1} AND s.pcode = {2} AND sc.scode = {3} AND s.out_yn = 1 AND sd.slip_midx = {4} AND sd.slip_seq = {5} AND s.type = {6} AND sc.ocode = {7}", GVar.LoginUser.OfficeCode, scode, pcode, scode, slipmidx, slipseq, type, GVar.LoginUser.OfficeCode);

                DataTable outTable = GVar.Db.GetDataTable(strq);

                if (outTable != null)
                {
                    for (int i = 0; i < outTable.Rows.Count; i++)
                    {
                        // Shipped rows are copied column by column into the same table so they
                        // show in the grid. The qty column isn't copied and stays empty.
                        DataRow rd = m_dtTableSerial.NewRow();
                        rd["midx"] = outTable.Rows[i]["midx"];
                        rd["serialno"] = outTable.Rows[i]["serialno"];
                        rd["slip_type"] = outTable.Rows[i]["slip_type"];
                        rd["seq"] = outTable.Rows[i]["seq"];
                        rd["out_yn"] = outTable.Rows[i]["out_yn"];
                        rd["slip_midx"] = outTable.Rows[i]["slip_midx"];
                        rd["slip_seq"] = outTable.Rows[i]["slip_seq"];
                        m_dtTableSerial.Rows.Add(rd);
                    }
                    if (outTable.Rows.Count > 0)
                    {
                        // Any shipped row makes add, delete, numbering and the quantity Enter
                        // handler show ShowMessageBox instead of changing the table.
                        isFindOutserial = true;
                    }

                }
                // Shipped serials are subtracted from qty once: outCount keeps the number already
                // taken off, so a reload subtracts only the change. The padding below and the
                // quantity checks count only unshipped rows.
                qty += outCount - outTable.Rows.Count;
                outCount = outTable.Rows.Count;
            }

            if (isUpdate == true)
            {
                isFindOutserial = false;
            }
            //갯수 안맞을때 넣기
            if (m_dtTableSerial != null)
            {
                string strq1 = "SELECT count(s.midx) FROM serial_m AS s WHERE ";

                strq1 += string.Format("s.ocode = {0} AND s.scode = {1} AND s.pcode = {2} AND s.out_yn = 0 AND s.type = {3}", GVar.LoginUser.OfficeCode, scode, pcode, type);

                // idx counts all unshipped serials of the product in this store and type. It
                // ignores the slip filter and the no-code box.
                int idx = Convert.ToInt32(GVar.Db.ExecuteScalar(strq1));

                useCount = idx;
                // Example: qty 5 and idx 3 append two blank rows and allow cell selection. qty 2
                // and idx 3 append none and switch the grid to row selection.
                if(qty >= idx)
                {
                    dataGrid1.SelectionMode = MultiSelectMode.Cell;
                    for (int i = 0; i < qty - idx; i++)
                    {
                        DataRow rd = m_dtTableSerial.NewRow();
                        rd["serialno"] = "";
                        rd["slip_type"] = "0";
                        m_dtTableSerial.Rows.Add(rd);
                    }
                }
                else
                {
                    dataGrid1.SelectionMode = MultiSelectMode.Row;
                }
                // AcceptChanges marks every row unchanged before binding. Blank rows keep a null
                // midx, which reads as an empty string, so save treats them as new.
                m_dtTableSerial.AcceptChanges();
                dataGrid1.ItemsSource = m_dtTableSerial;
                // DataTable.Copy copies both structure and rows, so the snapshot's row indices
                // line up with the live table until rows are removed or added.
                m_dtTableSerial_Copy = m_dtTableSerial.Copy();
            }           
        }     

        #endregion
        #endregion

        public double mSelectCount;
        public bool isFindOutserial = false;


        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this);
        }
        private void btnMakeCode_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (isFindOutserial == true)
            {
                ShowMessageBox();
                return;
            }

            // Only serialno is cleared, so the rows and their midx stay. On save, stored rows in
            // the selection get an update that writes the empty serial.
            foreach (object item in this.dataGrid1.SelectedItems)
            {
                System.Data.DataRowView rowView = (System.Data.DataRowView)item;
                rowView.Row["serialno"] = "";
            }
            //Shift이나 ctrrl여러 개 선택되었을 시 스트링 형변환 오류로 한 번에 지워지도록 함.
            this.dataGrid1.View.Focus();
        }

        /// <summary>
        /// Backslashes are doubled first, then single quotes. For example, A'B\C becomes A''B\\C. A
        /// null value is returned unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            if (value == null)
                return value;
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        //保存
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            ProgressDialog sd = new ProgressDialog();

            // The bar allows one step per snapshot row plus the two steps after the loop. The loop
            // itself advances once per unit of the entered quantity.
            sd.Show(Owner, "시리얼 등록 중입니다.", m_dtTableSerial_Copy.Rows.Count + 2);
            
            string sql = string.Empty;
            string sql2 = string.Empty;
            string sql3 = string.Empty;
            string sqlWhere = string.Empty;
            bool isNoReg = false;

            // All new rows go into one multi-row INSERT per table. All stored rows go into one
            // UPDATE with a CASE per midx.
            sql = @"INSERT INTO serial_m (serialno, pcode, ocode, scode, out_yn, type, temp) VALUES ";
            sql2 = @"INSERT INTO serial_d (midx, seq, ocode, scode, ccode, slip_type, slip_midx, slip_seq, data_created, data_creator) VALUES ";
            sql3 = @"UPDATE serial_m AS s SET ";

            // The loop runs over the entered quantity, not over the rows, and indexes both tables
            // with the same i. Rows past that count aren't saved, and both tables must hold at
            // least that many rows.
            for (int i = 0; i < Convert.ToInt32(txtQty.Text); i++)
            {
                // An empty midx in the snapshot means the row isn't stored yet, whatever the live
                // table now shows.
                if (string.IsNullOrEmpty(m_dtTableSerial_Copy.Rows[i]["midx"].ToString()))
                {
                    // A new row without a serial is skipped. Each new serial_m row gets temp = i,
                    // and its serial_d row finds that midx with a subquery on temp. For example,
                    // row 4 is stored with temp 4 and its detail uses (SELECT midx FROM serial_m
                    // WHERE temp = 4).
                    if (!string.IsNullOrEmpty(m_dtTableSerial.Rows[i]["serialno"].ToString()))
                    {
                        //INSERT serial_m
                        sql += string.Format(@"('{0}', {1}, {2}, {3}, {4}, {5}, {6}), ", EscapeSql(m_dtTableSerial.Rows[i]["serialno"].ToString()), pcode, GVar.LoginUser.OfficeCode, scode, 0, 0, i);

                        //INSERT serial_d
                        sql2 += string.Format(@"({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, NOW(), {8}), ", string.Format("(SELECT midx FROM serial_m WHERE temp = {0})", i), 1, GVar.LoginUser.OfficeCode, scode, ccode, 0, slipmidx, slipseq, GVar.LoginUser.UserCode);
                        isNoReg = true;
                    }
                }
                else
                {
                    // With the no-overlap box checked, a stored row is updated only when its
                    // serial is now empty, so filled stored serials keep their database value.
                    // With the box unchecked, every stored row in range is rewritten.
                    if (chkNotOverlap.IsChecked == false || string.IsNullOrEmpty(m_dtTableSerial.Rows[i]["serialno"].ToString()))
                    {
                        //CASE WHEN に追加文
                        sql3 += string.Format(@"s.serialno = CASE midx WHEN {0} THEN '{1}' ELSE s.serialno END, ", GMod.ConvertToInt(m_dtTableSerial.Rows[i]["midx"]), EscapeSql(m_dtTableSerial.Rows[i]["serialno"].ToString()));

                        //WHERE IN に追加文
                        sqlWhere += string.Format("{0}, ", GMod.ConvertToInt(m_dtTableSerial.Rows[i]["midx"]));
                    }                    
                }

                // Blank and shipped rows are added too, so the list holds one entry per unit of
                // the entered quantity.
                m_ListSerial.Add(m_dtTableSerial.Rows[i]["serialno"].ToString());
                sd.Increase();
            }

            if (isNoReg)
            {
                // Substring drops the trailing ", " that each VALUES entry adds. serial_m is
                // written first because the serial_d subqueries read its temp column.
                GVar.Db.ExecuteNonQuery(sql.Substring(0, sql.Length - 2));
                GVar.Db.ExecuteNonQuery(sql2.Substring(0, sql2.Length - 2));
                // temp is reset on every serial_m row so the markers 0, 1, 2 and so on can't match
                // old rows on the next save.
                GVar.Db.ExecuteNonQuery("UPDATE serial_m SET temp = -1");
            }

            sd.Increase();

            //存在データ修正
            if (!string.IsNullOrEmpty(sqlWhere))
            {
                // Both lists lose their trailing ", ". The WHERE IN limits the update to the
                // listed midx values, and the CASE ELSE branch leaves each row's other values
                // unchanged.
                sql3 = sql3.Substring(0, sql3.Length - 2);
                sqlWhere = sqlWhere.Substring(0, sqlWhere.Length - 2);
                sql3 += string.Format(" WHERE s.midx IN ({0})", sqlWhere);
                GVar.Db.ExecuteNonQuery(sql3);
            }

            sd.Increase();
            sd.Close();
            // Setting DialogResult closes the dialog with a true result, and m_ListSerial is
            // filled by then.
            DialogResult = true;
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void tableView1_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        private void tableView1_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            DataRowView row = (DataRowView)e.Row;
            // The out_yn column can never be edited.
            if(e.Column == serial_out_yn)//Add column to NoEdit Event
            {
                e.Cancel = true;
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (isFindOutserial == true)
            {
                ShowMessageBox();
                return;
            }

            if (string.IsNullOrEmpty(txtSerial.Text))
                return;

            // The same text is written into every unshipped row. With no-overlap checked, only
            // empty rows are filled. For example, "X1" on three blank rows and one filled row
            // gives four X1 rows when unchecked and three when checked.
            for (int i = 0; i < m_dtTableSerial.Rows.Count; i++)
            {

                if (!m_dtTableSerial.Rows[i]["out_yn"].ToString().Equals("출고"))
                {
                    string serial = string.Format("{0}", txtSerial.Text);

                    if (chkNotOverlap.IsChecked == true)
                    {
                        if (string.IsNullOrEmpty(m_dtTableSerial.Rows[i]["serialno"].ToString()))
                        {
                            m_dtTableSerial.Rows[i]["serialno"] = serial;
                        }
                    }
                    else
                    {
                        m_dtTableSerial.Rows[i]["serialno"] = serial;
                    }
                }
            }
        }
        private void btnAdd2_Click(object sender, RoutedEventArgs e)
        {
            if (isFindOutserial == true)
            {
                ShowMessageBox();
                return;
            }

            InputSerialOptionWindow window = new InputSerialOptionWindow();
            window.ShowDialog();
            int startNumber = 0;
            if (window.DialogResult == true)
            {
                // The format gets one zero per unit of mLenght. For example, length 4 gives
                // {0:0000}, so start 7 with code AB yields AB0007, AB0008 and so on.
                string cs = "{0:";
                for (int i = 0; i < window.mLenght; i++)
                {
                    cs += "0";
                }
                cs += "}";

                // The rows are walked up to the entered quantity. startNumber advances only when a
                // row receives a serial, so skipped shipped or filled rows use up no numbers.
                for (int i = 0; i < Convert.ToInt32(txtQty.Text); i++)
                {
                    if (!m_dtTableSerial.Rows[i]["out_yn"].ToString().Equals("출고"))
                    {
                        string serial = string.Format(cs, (window.mStartNumber + startNumber));
                        string serial2 = string.Format("{0}{1}", window.mStartCode, serial);

                        if (chkNotOverlap.IsChecked == true)
                        {
                            if (string.IsNullOrEmpty(m_dtTableSerial.Rows[i]["serialno"].ToString()))
                            {
                                m_dtTableSerial.Rows[i]["serialno"] = serial2;
                                startNumber++;
                            }
                        }
                        else
                        {
                            m_dtTableSerial.Rows[i]["serialno"] = serial2;
                            startNumber++;
                        }
                    }
                }
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshSheet();
        }



        private void GridColumn_serialNo_Validate(object sender, GridCellValidationEventArgs e)
        {


            DataRowView row = (DataRowView)e.Row;
            // A shipped row's serial cell is closed without accepting the edit.
            if (row.Row["out_yn"].ToString().Equals("출고"))
            {
                MsgBox.ShowError("출고상태의 시리얼은 수정 및 삭제 하실 수 없습니다.");
                dataGrid1.View.HideEditor();
                return;
            }
        }

        private void txtQty_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter applies the typed quantity by shrinking or growing the blank rows.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                if (string.IsNullOrEmpty(txtQty.Text))
                    return;

                if (isFindOutserial == true)
                {
                    ShowMessageBox();
                    return;
                }

                //Add new row
                double a = Convert.ToInt32(txtQty.Text);

                // This is the shrink branch. Here a typed value equal to qty also goes to the grow
                // branch below.
                if (qty > a)
                {
                    // delete rows
                    qty = Convert.ToInt32(txtQty.Text);

                    int qtycount = Convert.ToInt32(txtQty.Text);
                    int emptyCount = 0;
                    int count = m_dtTableSerial.Rows.Count;

                    if (qtycount == 0)
                    {
                        MsgBox.ShowError("수량 0개는 입력하실 수 없습니다.");
                        return;
                    }

                    for (int i = 0; i < m_dtTableSerial.Rows.Count; i++)
                    {
                        if (!string.IsNullOrEmpty(m_dtTableSerial.Rows[i]["serialno"].ToString()))
                        {
                            emptyCount++;
                        }
                    }
                    //시리얼 비워져 있는 데이터 지우기
                    for (int i = count - 1; i >= qtycount; i--)
                    {
                        // Rows are checked from the end down to index qtycount, and only rows with
                        // an empty serial are removed. For example, with 6 rows and quantity 4,
                        // rows 5 and 4 go if blank, and filled rows stay even past the quantity.
                        if (string.IsNullOrEmpty(m_dtTableSerial.Rows[i]["serialno"].ToString()))
                        {
                            m_dtTableSerial.Rows.RemoveAt(i);
                        }
                    }

                    dataGrid1.ItemsSource = m_dtTableSerial;

                }
                else
                {
                    // add rows
                    qty = Convert.ToInt32(txtQty.Text);

                    int emptyCount = 0;
                    int count = m_dtTableSerial.Rows.Count;

                    List<int> deleteIdx = new List<int>();
                    // A row with a serial or a midx is kept and counted. Blank new rows are
                    // collected for removal, and shipped rows count as kept.
                    for (int i = 0; i < count; i++)
                    {
                        if (!string.IsNullOrEmpty(m_dtTableSerial.Rows[i]["serialno"].ToString()))
                        {
                            emptyCount++;
                        }
                        else if (!string.IsNullOrEmpty(m_dtTableSerial.Rows[i]["midx"].ToString()))
                        {
                            emptyCount++;
                        }
                        else
                        {
                            deleteIdx.Add(i);
                        }
                    }

                    // Removing in reverse order keeps the remaining collected indices valid.
                    for (int i = deleteIdx.Count - 1; i >= 0; i--)
                    {
                        m_dtTableSerial.Rows.RemoveAt(deleteIdx[i]);
                    }

                    // Example: 2 filled rows, 1 stored empty row and 2 blank rows with quantity 6
                    // keep 3 rows, remove 2 and append 3, giving 6.
                    for (int i = 0; i < qty - emptyCount; i++)
                    {
                        DataRow rd = m_dtTableSerial.NewRow();
                        rd["serialno"] = "";
                        rd["slip_type"] = "0";
                        m_dtTableSerial.Rows.Add(rd);
                    }
                    dataGrid1.ItemsSource = m_dtTableSerial;

                    // The snapshot is refreshed so save sees the appended rows as new.
                    m_dtTableSerial_Copy = m_dtTableSerial.Copy();
                }
            }
        }

        private void ShowMessageBox()
        {
            MsgBox.ShowError("출고된 시리얼이 있는 경우 수정 및 삭제를 할 수 없습니다.");
        }

        private void chkNoCode_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshSheet();

            string strq1 = "SELECT count(s.midx) FROM serial_m AS s WHERE ";
            strq1 += string.Format("s.ocode = {0} AND s.scode = {1} AND s.pcode = {2} AND s.out_yn = 0 AND s.type = {3}", GVar.LoginUser.OfficeCode, scode, pcode, type);

            // idx is the same product-wide unshipped count that RefreshSheet uses.
            int idx = Convert.ToInt32(GVar.Db.ExecuteScalar(strq1));

            if (chkNoCode.IsChecked == true)
            {
                // Example: quantity 10 with idx 3 becomes 7 when the box is checked. Unchecking
                // adds idx back only when rowCount exceeds the sum.
                if (Convert.ToInt32(txtQty.Text) > idx)
                    txtQty.Text = (Convert.ToInt32(txtQty.Text) - idx).ToString();

            }
            else
            {
                if (rowCount > Convert.ToInt32(txtQty.Text) + idx)
                    txtQty.Text = (Convert.ToInt32(txtQty.Text) + idx).ToString();
            }
        }

        private void txtQty_LostFocus(object sender, RoutedEventArgs e)
        {
            // The quantity cannot rise above qty plus the shipped serials, which qty excludes, so
            // the limit matches the quantity the sheet was loaded with.
            if (Convert.ToInt32(txtQty.Text) > qty + outCount)
            {
                MsgBox.ShowError("기존 재고보다 많은 수량을 입력할 수 없습니다.");
                txtQty.Text = (qty + outCount).ToString();
            }
        }
    }
}

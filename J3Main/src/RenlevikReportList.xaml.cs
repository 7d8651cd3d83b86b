/*
 * Lists rows of sale_d_udi joined with product_m for a chosen month range, and lets the user send
 * selected rows through the shared ModRenlevik instance or mark a month as complete. Two month
 * buttons hold the range as yyyy-MM text. btnQuery_Click builds the SQL from that range plus the
 * optional m_midx and m_seq filters and binds the result to dataGrid1; ContentRendered clicks it
 * once so the grid fills on open. Both sending handlers first fetch a row with ObtainIdandPw and
 * pass its first two columns to ObtainAccessToken before any report call. Sending writes
 * transfer_yn and suplycontseq back per row and collects failures into a table shown in
 * RenlevikErrDialog.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;

using MjWpfControls;
using MjWpfForms;

using J3Main.DbObject;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.Properties;


namespace J3Main
{
    /// <summary>
    /// 메디큐브 보고 내역 리스트
    /// </summary>
    public partial class RenlevikReportList : Window
    {
        /// <summary>
        /// Created in SALE mode in the constructor; none of the handlers below read it.
        /// </summary>
        private SaleDetTable m_dbDet = null;
        /// <summary>
        /// Holds the grid's data; InitControls builds an empty table, and every query replaces it
        /// with the database result.
        /// </summary>
        private DataTable m_dtTable = null;
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;

        // ◆ 호출자 정보

        public string Code { get; set; }

        public SaveWindowDelegate CallerHandler { private get; set; }

        public RenlevikReportList()
        {
            InitializeComponent();

            // The report module is a shared instance, so its token, last result and error text
            // carry over between calls from this window.
            m_dbDet = new SaleDetTable(GVar.Db, BizMode.SALE);

            // Form and grid settings are keyed by the class name, so every instance of this window
            // shares one stored layout.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(this.GetType().Name);

            // The value -1 marks "no caller"; m_midx and m_seq use the string "-1" the same way,
            // and btnQuery_Click skips a filter while it holds that value.
            this.Code = "-1";
            m_ocode = -1;

            m_modmdeq = ModRenlevik.Instance;
        }

        public int m_ocode;
        /// <summary>
        /// When set to a parseable number, btnQuery_Click restricts the query to rows with this
        /// midx; m_seq does the same for seq.
        /// </summary>
        public string m_midx = "-1";
        public string m_seq = "-1";
        public ModRenlevik m_modmdeq;
        // ■ -------------------------------------------------------------------------------
        // ■
        // ■  메서드 - 윈도우 Loading/Closing 후처리 메서드들
        // ■
        // ■ -------------------------------------------------------------------------------

        // [PROTO] 윈도우 Loading2 내부 초기화 함수
        //
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The window closes right away if the common setup or control setup reports failure.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }

            if (InitControls() == false)
            {
                Close();
                return;
            }
        }

        private bool InitControls()
        {
            // Both buttons start on the current month; GetDate1 and GetDate2 parse this exact
            // yyyy-MM text, so the format must not change.
            btnDate1.Content = DateTime.Today.ToString("yyyy-MM");
            btnDate2.Content = DateTime.Today.ToString("yyyy-MM");

            // Declares the expected columns up front; the first query replaces this table with the
            // database result.
            m_dtTable = new DataTable();
            var column = new DataColumn("suplyContStdmt", typeof(string));
            m_dtTable.Columns.Add(column);
            column = new DataColumn("reportStatus", typeof(string));
            m_dtTable.Columns.Add(column);
            column = new DataColumn("lastReportTime", typeof(string));
            m_dtTable.Columns.Add(column);
            column = new DataColumn("suplyCnt", typeof(string));
            m_dtTable.Columns.Add(column);
            column = new DataColumn("reportCnt", typeof(string));
            m_dtTable.Columns.Add(column);
            column = new DataColumn("lastReportDateLimit", typeof(string));
            m_dtTable.Columns.Add(column);
            column = new DataColumn("Button", typeof(string));
            m_dtTable.Columns.Add(column);

            // Code and name lookup tables for the two grid combo columns, so stored codes 1 to 5
            // and 1 to 4 show as their names.
            var suplyflagcodeTable = new DataTable();
            var suplytypecodeTable = new DataTable();
            var dcode = new DataColumn("code");
            var dname = new DataColumn("name");
            suplyflagcodeTable.Columns.Add(dcode);
            suplyflagcodeTable.Columns.Add(dname);
            suplyflagcodeTable.Rows.Add("1", "출고");
            suplyflagcodeTable.Rows.Add("2", "반품");
            suplyflagcodeTable.Rows.Add("3", "폐기");
            suplyflagcodeTable.Rows.Add("4", "임대");
            suplyflagcodeTable.Rows.Add("5", "회수");

            dcode = new DataColumn("code");
            dname = new DataColumn("name");
            suplytypecodeTable.Columns.Add(dcode);
            suplytypecodeTable.Columns.Add(dname);
            suplytypecodeTable.Rows.Add("1", "제조수입판매");
            suplytypecodeTable.Rows.Add("2", "의료기관");
            suplytypecodeTable.Rows.Add("3", "약국개설자또는의약품도매상");
            suplytypecodeTable.Rows.Add("4", "견본품, 기부용, 군납용");


            this.cmbColsuplyFlagCode.ItemsSource = suplyflagcodeTable;
            this.cmbColsuplyTypeCode.ItemsSource = suplytypecodeTable;


            dataGrid1.SetMjStyle(m_cfgGrid, this);


            return true;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);

            // Saves the grid layout after the common form settings are written.
            dataGrid1.MjSaveLayout();
        }

        // 키보드 누름 이벤트 처리기
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
            }
        }
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Runs the query once the window is first drawn, so the grid loads without a click.
            ControlsUtil.PerformClick(btnQuery);
        }

        private void btnDate1_Click(object sender, RoutedEventArgs e)
        {          
            // A cancelled dialog returns null and leaves the month unchanged; choosing another day
            // in the same month also changes nothing.
            DateTime oldDate = GetDate1();

            DateTime? newDate = InputBox.ShowDate(this.Owner, Properties.Resources.Str04219, oldDate, Properties.Resources.Str00448);
            if (newDate == null)
                return;

            if (oldDate.Year == newDate.Value.Year &&
                oldDate.Month == newDate.Value.Month)
            {
                return;
            }
            btnDate1.Content = newDate.Value.ToString("yyyy-MM");
        }


        private DateTime GetDate1()
        {
            // Appends a first day so the yyyy-MM text parses, e.g. yyyy-MM becomes yyyy-MM-01.
            return DateTime.Parse(btnDate1.Content.ToString() + "-01");
        }

        private void btnDate2_Click(object sender, RoutedEventArgs e)
        {
            DateTime oldDate = GetDate2();

            DateTime? newDate = InputBox.ShowDate(this.Owner, Properties.Resources.Str04219, oldDate, Properties.Resources.Str00448);
            if (newDate == null)
                return;

            if (oldDate.Year == newDate.Value.Year &&
                oldDate.Month == newDate.Value.Month)
            {
                return;
            }
            btnDate2.Content = newDate.Value.ToString("yyyy-MM");
        }

        private DateTime GetDate2()
        {
            return DateTime.Parse(btnDate2.Content.ToString() + "-01");
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTable != null)
                m_dtTable.Clear();

            // The CASE turns transfer_yn 0, 1 and 2 into the status labels; the transfer handler
            // only sends rows whose label is the one for 0.
            string sql = "SELECT sdu.*, CASE WHEN sdu.transfer_yn = 0 THEN '미전송' WHEN sdu.transfer_yn = 1 THEN '전송' WHEN sdu.transfer_yn = 2 THEN '보고' END AS reportstatus, m.name AS pname, m.meddevItemSeq, m.seq AS mdeqseq, m.udiDiSeq, sdu.suplyuntpc AS price, sdu.suplyamt AS tot_amt";
            sql += " , m.meddevitemseq, m.seq, m.udidiseq";
            sql += " FROM sale_d_udi AS sdu INNER JOIN product_m AS m ON m.code = sdu.pcode ";
            // Removing the dash turns each yyyy-MM into a six-digit yyyyMM number. BETWEEN
            // includes both ends, so picking the same month twice lists just that month.
            sql += $" WHERE sdu.suplycontstdmt BETWEEN {btnDate1.Content.ToString().Replace("-", "")} AND {btnDate2.Content.ToString().Replace("-", "")}";
            long midx;
            long seq;
            if (m_midx != "-1" && long.TryParse(m_midx, out midx))
                sql += " AND sdu.midx = " + midx;
            if (m_seq != "-1" && long.TryParse(m_seq, out seq))
                sql += " AND sdu.seq = " + seq;
            m_dtTable = GVar.Db.GetDataTable(sql, true, false);
            dataGrid1.ItemsSource = m_dtTable;
        }
       
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnReport_Click(object sender, RoutedEventArgs e)
        {
            // Only the focused row's month is reported, even when several rows are selected.
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("선택된 내역이 없습니다.");
                return;
            }
            DataRowView dataRowView = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;

            if (dataRowView == null)
                return;

            // The report call runs only when a credentials row is found and a token is obtained;
            // otherwise nothing is reported.
            DataRow adr = m_modmdeq.ObtainIdandPw();
            if (adr != null)
            {
                if (m_modmdeq.ObtainAccessToken(adr[0].ToString(), adr[1].ToString()))
                m_modmdeq.ReportComplete(dataRowView["suplyContStdmt"].ToString());
            }

            // Re-queries in every case, so the grid shows any status the report changed.
            ControlsUtil.PerformClick(btnQuery);


        }

        private void dataGrid1_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {

        }

        private void btnRenlevikTransfer_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens until a query has returned at least one row.
            if (m_dtTable == null || m_dtTable.Rows.Count < 1)  
                return;

            int errCount = 0;
            DataTable errDt = new DataTable();
            errDt.Columns.Add(new DataColumn("midx", typeof(string)));
            errDt.Columns.Add(new DataColumn("seq", typeof(string)));
            errDt.Columns.Add(new DataColumn("msg", typeof(string)));

            // With no credentials row, the handler returns without sending anything or showing the
            // result dialog.
            DataRow adr = m_modmdeq.ObtainIdandPw();
            if (adr != null)
            {  
                if(dataGrid1.SelectedItems.Count == 0)
                {
                    // With no selection, the focused row is selected so the loop below has one row
                    // to process.
                    dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                }

                if (m_modmdeq.ObtainAccessToken(adr[0].ToString(), adr[1].ToString()))
                {
                    foreach (DataRowView dataRowView in dataGrid1.SelectedItems)  
                    {
                        // Rows with an empty pname are passed over without an error entry.
                        if (!dataRowView["pname"].ToString().Equals(""))   
                        {
                            if (!dataRowView["reportstatus"].ToString().Equals("미전송"))
                            {
                                DataRow adrrow = errDt.NewRow();
                                adrrow["midx"] = dataRowView["midx"];
                                adrrow["seq"] = dataRowView["seq"];
                                adrrow["msg"] = "이미 전송된 내역입니다.";
                                // NewRow only builds a detached row; adding its ItemArray puts a
                                // copy of the values into errDt.
                                errDt.Rows.Add(adrrow.ItemArray);
                                errCount++;
                            }
                            else if (dataRowView["udi"].ToString().Equals(""))
                            {
                                DataRow adrrow = errDt.NewRow();
                                adrrow["midx"] = dataRowView["midx"];
                                adrrow["seq"] = dataRowView["seq"];
                                adrrow["msg"] = "\"입력된 UDI가 없습니다.\"";
                                errDt.Rows.Add(adrrow.ItemArray);
                                errCount++;
                            }
                            else
                            {
                                
                                // The row's UDI is read into the module before ReportRegister is
                                // called with the row's month, supply date and bcnccode.
                                m_modmdeq.ReadUDI(dataRowView["udi"].ToString(), BizMode.BUY, 14);

                                if (m_modmdeq.ReportRegister(dataRowView, dataRowView["suplycontstdmt"].ToString(), dataRowView["suplydate"].ToString(), dataRowView["bcnccode"].ToString()))
                                {
                                    // The update matches midx, seq and udi_seq, so only this UDI
                                    // line is marked as sent (transfer_yn 1).
                                    string strSql = "UPDATE sale_d_udi SET transfer_yn = 1 WHERE midx = " + dataRowView["midx"] + " AND seq = " + dataRowView["seq"] + " AND udi_seq = " + dataRowView["udi_seq"];
                                    if ((GVar.Db.ExecuteNonQuery(strSql) <= 0))
                                    {
                                        // A failed status update adds to the error count but
                                        // writes no entry to errDt.
                                        errCount++;
                                    }
                                    else
                                    {
                                        // suplyContSeq컬럼에 공급계약일련번호 저장 
                                        if (m_modmdeq.MdeqresultInfo.suplyContSeq.Equals("정상"))
                                        {                                           
                                            MsgBox.ShowInformation("보고내역에 테스트로 추가되었습니다.", "");
                                            strSql = "UPDATE sale_d_udi SET suplycontseq = -1 WHERE midx = " + dataRowView["midx"] + " AND seq = " + dataRowView["seq"] + " AND udi_seq = " + dataRowView["udi_seq"];
                                            GVar.Db.ExecuteNonQuery(strSql);
                                        }
                                        else
                                        {
                                            long contSeq;
                                            // The sequence is stored only when it parses as a
                                            // whole number; otherwise suplycontseq is left as it
                                            // was.
                                            if (long.TryParse(Convert.ToString(m_modmdeq.MdeqresultInfo.suplyContSeq), out contSeq))
                                            {
                                                strSql = $"UPDATE sale_d_udi SET suplycontseq = {contSeq} WHERE midx = {dataRowView["midx"]} AND seq = {dataRowView["seq"]} AND udi_seq = {dataRowView["udi_seq"]}";
                                                GVar.Db.ExecuteNonQuery(strSql);
                                            }
                                        }

                                        // Updates the status label in the grid row, so a second
                                        // send in the same session reports the row as already
                                        // sent.
                                        dataRowView["reportstatus"] = "전송";
                                    }
                                }
                                else
                                {
                                    DataRow adrrow = errDt.NewRow();
                                    adrrow["midx"] = dataRowView["midx"];
                                    adrrow["seq"] = dataRowView["seq"];
                                    adrrow["msg"] = m_modmdeq.Errmsg;
                                    errDt.Rows.Add(adrrow.ItemArray);
                                    errCount++;
                                }
                            }
                        }
                    }
                    RenlevikErrDialog renlevikErrDialog = new RenlevikErrDialog();
                    renlevikErrDialog.m_dtTable = errDt;
                    // Success count is the selected count minus errCount; for example 5 selected
                    // with 2 errors shows 5 processed and 3 succeeded.
                    renlevikErrDialog.m_TotalMsg = ("※ 처리대상 " + dataGrid1.SelectedItems.Count.ToString() + "건 중 " + (dataGrid1.SelectedItems.Count - errCount).ToString() + "건 성공");

                    renlevikErrDialog.Owner = this.Owner;
                    renlevikErrDialog.ShowDialog();
                    
                }
            }
        }
    }
}

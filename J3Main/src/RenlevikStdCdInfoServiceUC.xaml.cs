/*
 * Lists medical device supply lines from sale_d_udi, joined to stock, product, sale slip and
 * customer, in two modes chosen by radio buttons: lines already sent (transfer_yn = 1, dataGrid1)
 * and lines waiting to be sent (transfer_yn = 0, dataGrid2). btnQuery_Click rebuilds only the grid
 * for the current mode, taking the column list from GetSqlSelect and the filters from
 * RefreshSheet_Take or RefreshSheet_Stand. Sending and cancelling go through the shared m_modmdeq
 * instance, which first supplies credentials and an access token and then reports or withdraws
 * each selected row. Afterwards the local transfer_yn and suplycontseq values are updated and the
 * query runs again. Most choices (mode, grades, sort, insurance filter and the per-code aggregate
 * view) are saved to m_cfgForm as soon as they change, and the query code reads them back from
 * there rather than from the controls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// RenlevikStdCdInfoServiceUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class RenlevikStdCdInfoServiceUC : MdiChildCommon
    {
        /// <summary>
        /// Sale detail table used by the delete button in pending mode to check and remove slip
        /// lines.
        /// </summary>
        SaleDetTable m_dbDet;
        RenlevikStdCdInfoUDITable m_dbUDI;
        /// <summary>
        /// Backs dataGrid1 (sent lines); it is disposed and replaced on each query.
        /// </summary>
        DataTable    m_dtTable;
        /// <summary>
        /// Backs dataGrid2 (pending lines); it is disposed and replaced on each query.
        /// </summary>
        DataTable    m_dtTable2;
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        BizMode m_BizMode;
        MjDataGrid m_datagrid;
        /// <summary>
        /// Supplies the free-text WHERE part when txtFind has text and at least one search field is
        /// selected; its settings key is this form's ID plus _FindSetup.
        /// </summary>
        FindSetupWindow m_FindSetupWindow;
        /// <summary>
        /// When true, deleting in pending mode removes the sale slip line itself; when false, only
        /// its sale_d_udi records go. It is loaded by InitFormConfig and again by RefreshPosition
        /// after the option window closes with OK.
        /// </summary>
        bool m_IsSlipdeltogether     = false;      // 전표같이삭제 여부
        bool m_IsReportdeltogether   = false;      // 보고내역같이삭제 여부

        /// <summary>
        /// Comma-separated grade codes saved from the grade popup, e.g. "1,3", used to restore the
        /// multi-selection.
        /// </summary>
        string m_sGrade = string.Empty;

        /// <summary>
        /// Shared instance whose fields m_UDI_Di, MdeqresultInfo and Errmsg are read right after
        /// each call, so every call must be followed by its own read before the next row starts.
        /// </summary>
        public J3Main.BaseClasses.ModRenlevik m_modmdeq;
        private OptionWindowHelper m_helper;

        public RenlevikStdCdInfoServiceUC()
        {
            this.InitializeComponent();
            m_dbDet = new SaleDetTable(GVar.Db, BizMode.SALE);
            m_dbUDI = new RenlevikStdCdInfoUDITable(GVar.Db);
            m_BizMode = BizMode.SALE;
            // Form settings come first because the grid settings and the find setup window both
            // derive their keys from the form ID.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));

            m_modmdeq = J3Main.BaseClasses.ModRenlevik.Instance;
            m_helper = new OptionWindowHelper(m_cfgForm);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step or the control setup fails, the form closes at once.
            if (!LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }

            if (InitControls() == false)
            {
                this.Close();
                return;
            }

            // 라디오버튼체크
            if (m_cfgForm.GetValue("rdoRePrn_Take", false.ToString()) == true.ToString())
            {
                this.rdoRePrn_Take.IsChecked = true;
            }
            if (m_cfgForm.GetValue("rdoRePrn_Stand", false.ToString()) == true.ToString())
            {
                this.rdoRePrn_Stand.IsChecked = true;
            }
            // Set_Form must follow the radios, since it chooses the buttons and grid heights from
            // whichever radio is checked.
            Set_Form();
        }

        private bool InitControls()
        {
            List<KeyValuePair<int, string>> lstS = new List<KeyValuePair<int, string>>();
            lstS.Add(new KeyValuePair<int, string>(1, "출고"));
            lstS.Add(new KeyValuePair<int, string>(2, "반품"));
            lstS.Add(new KeyValuePair<int, string>(3, "폐기"));
            lstS.Add(new KeyValuePair<int, string>(4, "임대"));
            lstS.Add(new KeyValuePair<int, string>(5, "회수"));

            List<KeyValuePair<int, string>> lstt = new List<KeyValuePair<int, string>>();
            lstt.Add(new KeyValuePair<int, string>(1, "제조수입판매"));
            lstt.Add(new KeyValuePair<int, string>(2, "의료기관"));
            lstt.Add(new KeyValuePair<int, string>(3, "약국개설자또는의약품도매상"));
            lstt.Add(new KeyValuePair<int, string>(4, "견본품,기부용,군납용"));

            List<KeyValuePair<int, string>> lsti = new List<KeyValuePair<int, string>>();
            lsti.Add(new KeyValuePair<int, string>(0, "같음"));
            lsti.Add(new KeyValuePair<int, string>(1, "다름"));

            cmbGrade.SelectedIndex = int.Parse(m_cfgForm.GetValue("의료기기_공급내역보고_등급", "0"));

            termDate1.ToDay();

            // Grades 1 to 4 fill the box, with an ALL entry on top.
            FillComboBoxUtil.Fill(cmbGrade, GetGrade(), (FillComboBoxUtil.TopItemType)FillComboBoxUtil.TopItemType.ALL);
            m_sGrade = m_cfgForm.GetValue("의료기기_등급", string.Empty);

            // 등급 설정값에 따른 다중 선택
            DataTable _dt = GetGradeTable();
            // Saved codes are matched against the fixed grade table: "2,4" selects the keys 2 and
            // 4, codes outside 1 to 4 are dropped, and an empty setting splits into one empty
            // string that matches nothing, leaving no selection.
            if (_dt.Rows.Count > 0)
            {
                string[] sGrade = m_sGrade.Split(',');
                DataTable _ndt = _dt.Clone();
                
                for (int i = 0; i < _dt.Rows.Count; i++)
                {
                    for (int j = 0; j < sGrade.Length; j++)
                    {
                        if (_dt.Rows[i]["nidx"].ToString() == sGrade[j].ToString())
                        {
                            _ndt.Rows.Add(_dt.Rows[i]["nidx"].ToString(), _dt.Rows[i]["name"].ToString());
                        }
                    }
                }

                // The selection is restored by a list of keys rather than by index.
                List<long> selectKey = _ndt.AsEnumerable().Select(r => Convert.ToInt64(r["nidx"])).ToList();
                cmbGrade.EditValue = selectKey;
            }

            InitSpread();

            m_helper.LoadSettingComboBoxIndex(cmbSort, "의료기기공급내역보고_정렬", "0");
            m_helper.LoadSettingComboBoxIndex(cmbRcpersalarycode, "의료기기공급내역보고_보험코드", "0");

            InitFormConfig();
            // The same key is read directly by GetSqlSelect, the refresh methods and btnDel_Click,
            // so the checkbox only reflects it; ChkSumUDI_Click writes the key before querying.
            ChkSumUDI.IsChecked = m_cfgForm.GetValue("의료기기공급내역보고_표준코드별집계", "False") == "True" ? true : false;
            return true;
        }

        /// <summary>
        /// 폼 구성정보 초기화
        /// </summary>
        private void InitFormConfig()
        {
            // Each value is compared with "True" exactly, the form bool.ToString() produces; any
            // other text counts as false.
            m_IsSlipdeltogether = m_cfgForm.GetValue("의료기기공급내역보고_전표같이삭제", "False") == "True" ? true : false;     // 전표같이삭제 여부
            m_IsReportdeltogether = m_cfgForm.GetValue("의료기기공급내역보고_보고내역같이삭제", "False") == "True" ? true : false;  // 보고내역같이삭제 여부
        }

        private void InitSpread()
        {

            // Both grids share one grid-config object and the view style; quantity, unit price and
            // amount use the decimal places set in the database options.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid2.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

            dataGrid1.SetColumnTypeNumber("suplyqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("suplyuntpc", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("suplyamt", GVar.ConfigDB.OptPriceDecNum);

            dataGrid2.SetColumnTypeNumber("suplyqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("suplyuntpc", GVar.ConfigDB.OptPriceDecNum);
            dataGrid2.SetColumnTypeNumber("suplyamt", GVar.ConfigDB.OptPriceDecNum);
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            // Each grid saves its own layout after the form settings are saved.
            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The first query runs once content is shown, by raising Click so that it goes through
            // btnQuery_Click like a user click.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void Window_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs ea)
        {

        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {

        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            int temp = 0;

            // In the per-code aggregate view each row sums several lines, so deletion is refused
            // without a message.
            if(m_cfgForm.GetValue("의료기기공급내역보고_표준코드별집계", "False").Equals("True"))
            {
                return;
            }

            // 보고내역에서 삭제
            if (rdoRePrn_Take.IsChecked == true)
            {
                if (this.dataGrid1.SelectedItems.Count == 0)
                {
                    MessageBox.Show("취소할 자료를 먼저 선택해주세요.");
                    return;
                }
                if (MsgBox.ShowYesNo("선택된 자료를 정말로 취소하시겠습니까?", "보고내역 취소") == MessageBoxResult.No)
                {
                    return;
                }

                foreach (DataRowView rowView in this.dataGrid1.SelectedItems)
                {
                    if (!DataCancel(rowView))
                    {
                        temp++;
                    }
                }
                FloatMsg.Show(string.Format("{0} 건중 {1}건이 취소되었습니다.", dataGrid1.SelectedItems.Count, dataGrid1.SelectedItems.Count - temp), this, false, 1000);
                // Requerying drops withdrawn lines from the sent list, since DataCancel set their
                // transfer_yn back to 0.
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }

            // 보고대상자료에서 삭제
            if(rdoRePrn_Stand.IsChecked == true)
            {
                if (this.dataGrid2.SelectedItems.Count == 0)
                {
                    MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                    return;
                }
                if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, "보고내역 삭제") == MessageBoxResult.No)
                {
                    return;
                }
                if (rdoRePrn_Stand.IsChecked == true)
                {
                    // Pending mode: each selected line is either deleted from its slip or stripped
                    // of its sale_d_udi records, depending on m_IsSlipdeltogether.
                    foreach (DataRowView rowView in this.dataGrid2.SelectedItems)
                    {
                        // 전표같이 삭제인 경우에는 전표삭제
                        if (m_IsSlipdeltogether)
                        {
                            // Validity is checked before each delete; the first line that fails
                            // ends the loop with its message, and lines deleted before it stay
                            // deleted.
                            if (!m_dbDet.IsValidDelete(rowView["midx"].ToString(), rowView["seq"].ToString()))
                            {
                                if (m_dbDet.LastInvalidErrMessage != string.Empty)
                                {
                                    MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                                    break;
                                }
                                else
                                {
                                    MessageBox.Show(Properties.Resources.Str03985);
                                    break;
                                }
                            }

                            // A failed delete ends the loop without a message of its own.
                            if (m_dbDet.DeleteRow(rowView["midx"].ToString(), rowView["seq"].ToString(), true) == false)
                            {
                                break;
                            }
                        }
                        else  // 전표삭제를 원치않는경우에는 API 내역만 삭제함(sale_d_udi 테이블 연관 레코드 삭제) 
                        {
                            m_dbDet.DeleteProduct_Udi(GVar.Db, rowView["midx"].ToString(), rowView["seq"].ToString());
                        }
                    }
                }
                FloatMsg.Show(string.Format("{0} 건중 {1}건이 삭제되었습니다.", dataGrid2.SelectedItems.Count, dataGrid2.SelectedItems.Count - temp), this, false, 1000);
                // Requery so that deleted lines leave the pending list.
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        /// <summary>
        /// 보고내역에서 삭제
        /// </summary>
        /// <param name="_rowView"></param>
        private bool DataCancel(DataRowView _rowView)
        {
            string a_sql = "";
            // ObtainIdandPw returns a row whose first two fields are the ID and password passed to
            // ObtainAccessToken.
            DataRow _dr = m_modmdeq.ObtainIdandPw();
            if (_dr != null)
            {
                if (m_modmdeq.ObtainAccessToken(_dr[0].ToString(), _dr[1].ToString()))
                {
                    if (rdoRePrn_Take.IsChecked == true)
                    {
                        // Only when ReportDel succeeds is the local line set back to 0 (미전송),
                        // keyed by midx, seq and udi_seq; false is returned when the remote call
                        // fails or the update matches no row.
                        if (m_modmdeq.ReportDel(_rowView))
                        {
                            a_sql = string.Format("UPDATE sale_d_udi SET transfer_yn = 0 WHERE midx = {0} AND seq = {1} AND udi_seq = {2}", _rowView["midx"], _rowView["seq"], _rowView["udi_seq"]);

                            if (GVar.Db.ExecuteNonQuery(a_sql) <= 0)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// sale_d_udi 테이블 연관 레코드만 삭제
        /// </summary>
        /// <param name="_midx"></param>
        /// <param name="_seq"></param>
        /// <param name="_udi_seq"></param>
        private void deleteReportList(string _midx, string _seq, string _udi_seq)
        {
            string a_sql = string.Empty;
            GVar.Db.ExecuteDeleteN("sale_d_udi", "midx", _midx, "seq", _seq, "udi_seq", _udi_seq);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("공급한 달을 기준으로 그 다음달 말일까지 보고하거나 보고한내용을 수정/삭제가 가능합니다.", "");
        }
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // Owned by this form's window; only an OK result rereads the delete flags, and no
            // query is run.
            RenlevikOptionWindow window = new RenlevikOptionWindow(m_cfgForm)
            {
                Owner = Window.GetWindow(this),
            };
            bool? result = window.ShowDialog();
            if (result != true) return;
            RefreshPosition();
        }
        /// <summary>
        /// 폼 구성정보 다시 로딩
        /// </summary>
        private void RefreshPosition()
        {
            // Same keys and parsing as InitFormConfig; the two must stay identical.
            m_IsSlipdeltogether = m_cfgForm.GetValue("의료기기공급내역보고_전표같이삭제", "False") == "True" ? true : false;     // 전표같이삭제 여부
            m_IsReportdeltogether = m_cfgForm.GetValue("의료기기공급내역보고_보고내역같이삭제", "False") == "True" ? true : false;  // 보고내역같이삭제 여부
        }


        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Only the grid for the checked mode is cleared and reloaded; the other grid keeps its old
        /// rows, but Set_Form has collapsed its row to zero height.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // 보고내역
            if (rdoRePrn_Take.IsChecked == true)
            {
                if (m_dtTable != null)
                {
                    m_dtTable = null;
                }
                // ItemsSource is cleared and the selection emptied before reloading, so no row of
                // the old table stays selected.
                this.dataGrid1.ItemsSource = null;
                this.dataGrid1.SelectedItems.Clear();

                // Wait cursor for the duration of the synchronous query.
                this.Cursor = Cursors.Wait;
                RefreshSheet_Take();
                this.Cursor = Cursors.Arrow;
            }

            // 보고대상자료
            if (rdoRePrn_Stand.IsChecked == true)
            {
                if (m_dtTable2 != null)
                {
                    m_dtTable2 = null;
                }
                this.dataGrid2.ItemsSource = null;
                this.dataGrid2.SelectedItems.Clear();

                this.Cursor = Cursors.Wait;
                RefreshSheet_Stand();
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Builds only the SELECT and the joins; the refresh methods add WHERE, GROUP BY and ORDER
        /// BY. The aggregate variant sums quantity and amount per udi and contract standard, while
        /// both variants expose midx, seq, udi_seq and the aliased columns (qty, price, tot_amt,
        /// indvdlzSuplyQty, isdiffdvyfg, mdeqseq, udi_midx) carried by the rows passed to
        /// ReportRegister and ReportDel.
        /// </summary>
        private string GetSqlSelect()
      {
            string sql = string.Empty;

            if (m_cfgForm.GetValue("의료기기공급내역보고_표준코드별집계", "False").Equals("True"))
            {
                // 표준코드별로 집계 
                sql  = "SELECT a.udi, a.suplycontstdmt, SUM(a.suplyqty) AS suplyqty, a.suplyuntpc AS suplyuntpc, SUM(a.suplyamt) AS suplyamt, c.name AS pname, a.midx, a.seq, cus.bcnccode";
                // isdiffdvyfg is turned into text: '1' gives 'true', and any other value,
                // including null, gives 'false'.
                sql += ", a.dvyfgplacebcnccode AS dvyfgplacebcnccode, a.suplyqty AS qty, a.indvdlzsuplyqty AS indvdlzSuplyQty, a.suplyuntpc AS price, a.suplyamt AS tot_amt, CASE WHEN a.isdiffdvyfg = '1' THEN 'true' WHEN a.isdiffdvyfg = '0' THEN 'false' ELSE 'false' END AS isdiffdvyfg, a.suplytypecode, a.suplyflagcode";
                sql += ", c.meddevItemSeq, c.seq AS mdeqseq, c.udiDiSeq, a.suplycontseq";
                sql += ", b.scode, b.ocode, b.pcode";
                sql += ", a.udi_seq, b.midx AS udi_midx";
                sql += ", CONCAT(c.grade,'등급')  AS grade";
                sql += ", c.rcpersalarycode";
            }
            else
            {
                // 건건으로 나열
                sql  = "SELECT a.udi, a.suplycontstdmt, CASE a.suplyflagcode WHEN 1 THEN '출고' WHEN 2 THEN '반품' WHEN 3 THEN '폐기' WHEN 4 THEN '임대' WHEN 5 THEN '회수' END AS suplyflagcode_kor, CASE a.suplytypecode WHEN 1 THEN '제조수입판매' WHEN 2 THEN '의료기관' WHEN 3 THEN '약국개설자또는의약품도매상' WHEN 4 THEN '견본품, 기부용, 군납용' END AS suplytypecode_kor, CASE a.isdiffdvyfg WHEN 0 THEN '같음' WHEN 1 THEN '다름' END AS isdiffdvyfg_kor, a.suplydate, a.suplyqty, a.suplyuntpc, a.suplyamt, a.remark, CASE transfer_yn WHEN 0 THEN '미전송' WHEN 1 THEN '전송' WHEN 2 THEN '보고완료' END AS transfer_yn, c.name AS pname, a.midx, a.seq, cus.bcnccode";
                sql += ", a.dvyfgplacebcnccode AS dvyfgplacebcnccode, a.suplyqty AS qty, a.indvdlzsuplyqty AS indvdlzSuplyQty, a.suplyuntpc AS price, a.suplyamt AS tot_amt, CASE WHEN a.isdiffdvyfg = '1' THEN 'true' WHEN a.isdiffdvyfg = '0' THEN 'false' ELSE 'false' END AS isdiffdvyfg, a.suplytypecode, a.suplyflagcode";
                sql += ", c.meddevItemSeq, c.seq AS mdeqseq, c.udiDiSeq, a.suplycontseq";
                sql += ", b.scode, b.ocode, b.pcode";
                sql += ", a.udi_seq, b.midx AS udi_midx";
                // Columns from here on exist only in the detailed list. Together with its text
                // labels, such as transfer_yn shown as 미전송, 전송 or 보고완료, and suplydate, they are
                // what btnTransfer_Click reads, so transferring works only on detailed rows.
                sql += ", cus.comp_name";
                sql += ", c.udi_di";
                sql += ", CONCAT(c.grade,'등급')  AS grade";
                sql += ", c.rcpersalarycode";
            }

            sql += " FROM sale_d_udi AS a";
            // The LEFT JOIN keeps lines with no matching udi_stock row, leaving scode, ocode and
            // pcode null; the inner joins drop any line that lacks a product, slip detail, slip
            // master or customer.
            sql += " LEFT JOIN udi_stock AS b ON a.udi_midx = b.midx";
            sql += " INNER JOIN product_m AS c ON a.pcode = c.code";
            sql += " INNER JOIN sale_d AS sd ON a.midx = sd.midx AND a.seq = sd.seq";   // 매출전표디테일과 연결
            sql += " INNER JOIN sale_m AS sm ON a.midx = sm.midx";   // 매출전표마스터와 연결
            sql += " INNER JOIN customers AS cus ON sm.ccode = cus.code";   // 거래처와 연결

            return sql;
        }

        private void cmbInOutType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        private void cmbTransfer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {

        }
        private void tableView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {

        }
        private void tableView1_GotFocus(object sender, RoutedEventArgs e)
        {

        }
        private void tableView1_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {

        }
        /// <summary>
        /// Only left-button double-clicks open the slip.
        /// </summary>
        private void tableView1_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }
            DataRowView _rowView;
            // The row comes from whichever grid the current mode shows; with no focused row,
            // nothing opens.
            if (rdoRePrn_Take.IsChecked == true)
            {
                _rowView = this.dataGrid1.GetRow(this.dataGrid1.View.FocusedRowHandle) as DataRowView;
            }
            else
            {
                _rowView = this.dataGrid2.GetRow(this.dataGrid2.View.FocusedRowHandle) as DataRowView;
            }

            string tagname = string.Empty;

            // 전표처리방식이 0인 매출전표등록 => 네비게이션 버튼이 존재하지 않음.
            if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
            {
                tagname = "SaleSaveUC_" + BizMode.SALE.ToString();

                if (_rowView != null)
                {
                    SaleSaveUC form = null;
                    
                    // An already open panel is found by tag name and moved to the line; otherwise
                    // a new one opens at the slip's midx.
                    form = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(tagname, true) as SaleSaveUC;
                    if (form == null)
                    {
                        form = new SaleSaveUC(BizMode.SALE, int.Parse(_rowView["midx"].ToString()));
                        ((MainWindow)Application.Current.MainWindow).MdiChildShow(form, false, true);
                    }
                    else
                    {
                        form.RefreshDataTable(int.Parse(_rowView["midx"].ToString()), int.Parse(_rowView["seq"].ToString()));
                    }
                }

            }

            // 전표처리방식이 1인 매출전표등록 => 네비게이션 버튼이 존재함.
            else
            {
                tagname = "SaleSaveUC2_" + BizMode.SALE.ToString();

                if (_rowView != null)
                {
                    SaleSaveUC2 form = null;

                    form = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(tagname, true) as SaleSaveUC2;
                    if (form == null)
                    {
                        form = new SaleSaveUC2(BizMode.SALE, int.Parse(_rowView["midx"].ToString()));
                        ((MainWindow)Application.Current.MainWindow).MdiChildShow(form, false, true);
                    }
                    else
                    {
                        form.RefreshDataTable(int.Parse(_rowView["midx"].ToString()), int.Parse(_rowView["seq"].ToString()), -1);   // Navi 이동여부는 -1
                    }
                }
            }
        }

        private void tableView1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }
        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
        }
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {

        }

        // 보고하기
        private void btnTransfer_Click(object sender, RoutedEventArgs e)
        {
            int temp = 0;

            // Per-code totals have no single line to report, so sending is refused.
            if(ChkSumUDI.IsChecked == true)
            {
                MsgBox.ShowInformation("표준코드 집계상태에선 전송할 수 없습니다.", "");
                return;
            }

            temp = 0;
            // Collects one message per skipped or failed line, shown together at the end; temp
            // counts those lines.
            DataTable _dtMsg = new DataTable();
            DataColumn _newColumn = new DataColumn("midx", System.Type.GetType("System.String"));
            _dtMsg.Columns.Add(_newColumn);
            _newColumn = new DataColumn("seq", System.Type.GetType("System.String"));
            _dtMsg.Columns.Add(_newColumn);
            _newColumn = new DataColumn("msg", System.Type.GetType("System.String"));
            _dtMsg.Columns.Add(_newColumn);

            // Without credentials or an access token, the method ends with no dialog and no
            // requery.
            DataRow _dr = m_modmdeq.ObtainIdandPw();
            if (_dr != null)
            {
                if (m_modmdeq.ObtainAccessToken(_dr[0].ToString(), _dr[1].ToString()))
                {
                    foreach (DataRowView rowView in this.dataGrid2.SelectedItems)
                    {
                        // Compared with the label text from GetSqlSelect; a line already sent is
                        // listed as skipped and is not sent again.
                        if(rowView["transfer_yn"].ToString().Equals("전송"))
                        {
                            temp++;
                            DataRow _newRow = _dtMsg.NewRow();
                            _newRow["midx"] = rowView["midx"];
                            _newRow["seq"] = rowView["seq"];
                            _newRow["msg"] = "이미 전송된 내역입니다.";
                            // Rows are added by value through ItemArray, so _newRow itself is
                            // never attached to the table.
                            _dtMsg.Rows.Add(_newRow.ItemArray);
                        }
                        else
                        {
                            // The udi barcode is parsed using the length of the product's udi_di;
                            // if the parsed DI differs, the product's stored udi_di is used for
                            // the report.
                            m_modmdeq.ReadUDI(rowView["udi"].ToString(), BizMode.BUY, int.Parse(rowView["udi_di"].ToString().Length.ToString()));
                            if (!m_modmdeq.m_UDI_Di.Equals(rowView["udi_di"].ToString()))
                            {
                                m_modmdeq.m_UDI_Di = rowView["udi_di"].ToString();
                            }

                            // Reports the line with its contract standard, supply date and the
                            // customer's bcnccode; on failure, Errmsg from the shared instance is
                            // recorded.
                            if (m_modmdeq.ReportRegister(rowView, rowView["suplycontstdmt"].ToString(), rowView["suplydate"].ToString(), rowView["bcnccode"].ToString()))
                            {
                                // The line is marked as sent first; if no row changes, it is
                                // recorded as an error even though ReportRegister already
                                // succeeded.
                                string a_sql = string.Format("UPDATE sale_d_udi SET transfer_yn = 1 WHERE midx = {0} AND seq = {1} AND udi_seq = {2}", rowView["midx"], rowView["seq"], rowView["udi_seq"]);
                                if (GVar.Db.ExecuteNonQuery(a_sql) <= 0)
                                {
                                    DataRow _newRow = _dtMsg.NewRow();
                                    _newRow["midx"] = rowView["midx"];
                                    _newRow["seq"] = rowView["seq"];
                                    _newRow["msg"] = "\"매출자료 업데이트 오류\"";
                                    _dtMsg.Rows.Add(_newRow.ItemArray);
                                    temp++;
                                }
                                else
                                {
                                    // A returned suplyContSeq of 정상 is stored as -1 with a notice;
                                    // any other value is stored as the returned sequence, escaped
                                    // for the SQL literal.
                                    if (m_modmdeq.MdeqresultInfo.suplyContSeq.Equals("정상"))
                                    {
                                        MsgBox.ShowInformation("보고내역에 테스트로 추가되었습니다.", "");
                                        a_sql = string.Format("UPDATE sale_d_udi SET suplycontseq = -1 WHERE midx = {0} AND seq = {1} AND udi_seq = {2}", rowView["midx"], rowView["seq"], rowView["udi_seq"]);
                                    }
                                    else
                                    {
                                        a_sql = string.Format("UPDATE sale_d_udi SET suplycontseq = '{0}' WHERE midx = {1} AND seq = {2} AND udi_seq = {3}", GVar.Db.AddSlashes(m_modmdeq.MdeqresultInfo.suplyContSeq.ToString()), rowView["midx"], rowView["seq"], rowView["udi_seq"]);
                                    }

                                    // If storing the sequence fails, transfer_yn is set back to 0
                                    // so the line shows as pending again, and the error is
                                    // recorded.
                                    if (GVar.Db.ExecuteNonQuery(a_sql) <= 0)
                                    {
                                        a_sql = string.Format("UPDATE sale_d_udi SET transfer_yn = 0 WHERE midx = {0} AND seq = {1} AND udi_seq = {2}", rowView["midx"], rowView["seq"], rowView["udi_seq"]);
                                        GVar.Db.ExecuteNonQuery(a_sql);
                                        DataRow _newRow = _dtMsg.NewRow();
                                        _newRow["midx"] = rowView["midx"];
                                        _newRow["seq"] = rowView["seq"];
                                        _newRow["msg"] = "\"의료기기 공급내역 업데이트 오류\"";
                                        _dtMsg.Rows.Add(_newRow.ItemArray);
                                        temp++;
                                    }
                                }              
                            }
                            else
                            {
                                DataRow _newRow = _dtMsg.NewRow();
                                _newRow["midx"] = rowView["midx"];
                                _newRow["seq"] = rowView["seq"];
                                _newRow["msg"] = m_modmdeq.Errmsg;
                                _dtMsg.Rows.Add(_newRow.ItemArray);
                                temp++;
                            }
                        }
                    }

                    RenlevikErrDialog dlg = new RenlevikErrDialog();
                    dlg.m_dtTable = _dtMsg;
                    // The success count is the selected count minus temp: 10 selected with 2
                    // messages reads 10건 중 8건 성공.
                    dlg.m_TotalMsg = "※ 처리대상 " + this.dataGrid2.SelectedItems.Count.ToString() + "건 중 " + (this.dataGrid2.SelectedItems.Count - temp).ToString() + "건 성공";
                    dlg.Owner = Owner;
                    dlg.ShowDialog();

                    // 재적용
                    btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                }
            }
        }

        private void rdoRePrn_Stand_Click(object sender, RoutedEventArgs e)
        {
            // Both keys are stored as each other's opposite, so exactly one reads "True" when
            // Window_Loaded restores them.
            m_cfgForm.SetValue("rdoRePrn_Stand", rdoRePrn_Stand.IsChecked.ToString());
            if (rdoRePrn_Stand.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoRePrn_Take", false.ToString());
            }
            else
            {
                m_cfgForm.SetValue("rdoRePrn_Take", true.ToString());
            }
            // Layout first, then a requery for the grid now shown.
            Set_Form();
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void rdoRePrn_Take_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("rdoRePrn_Take", rdoRePrn_Take.IsChecked.ToString());
            if (rdoRePrn_Take.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoRePrn_Stand", false.ToString());
            }
            else
            {
                m_cfgForm.SetValue("rdoRePrn_Stand", true.ToString());
            }
            Set_Form();
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Sent mode shows Cancel instead of Delete, disables Transfer, and gives dataGrid1's row
        /// the full height (1*) with dataGrid2's row at 0; pending mode does the reverse and
        /// enables Transfer. The background colour follows BUY for sent and SALE for pending.
        /// </summary>
        private void Set_Form()
        {
            var gridLengthConverter = new GridLengthConverter();

            if(rdoRePrn_Take.IsChecked == true)
            {
                btnCancel.Visibility = Visibility.Visible;
                btnDel.Visibility = Visibility.Collapsed;
                btnTransfer.IsEnabled = false;
                rdf_1.Height = (GridLength)gridLengthConverter.ConvertFromString("1*");
                rdf_2.Height = (GridLength)gridLengthConverter.ConvertFromString("0");
                ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.BUY, true);
            }

            if(rdoRePrn_Stand.IsChecked == true)
            {
                btnCancel.Visibility = Visibility.Collapsed;
                btnDel.Visibility = Visibility.Visible;
                btnTransfer.IsEnabled = true;
                rdf_1.Height = (GridLength)gridLengthConverter.ConvertFromString("0");
                rdf_2.Height = (GridLength)gridLengthConverter.ConvertFromString("1*");
                ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.SALE, true);
            }
        }

        /// <summary>
        /// Filters are gathered as pieces that each start with " AND", and Substring(4) then strips
        /// the first one: " AND a.transfer_yn = 1 AND …" becomes " a.transfer_yn = 1 AND …". The
        /// transfer and period pieces are always added, so the WHERE clause is never empty.
        /// </summary>
        private void RefreshSheet_Take()
        {
            string sql = GetSqlSelect();
            string sWhere = string.Empty;

            // Free text is applied only when at least one search field is selected in the find
            // setup.
            if (this.txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                sWhere += " AND (" + m_FindSetupWindow.GetSQL(this.txtFind.Text) + ")";
            }

            if (txtPname.Text != string.Empty)
            {
                // With the space-cut option every word must appear: "red cap" gives c.name LIKE
                // '%red%' AND c.name LIKE '%cap%'. Split always yields at least one word, and two
                // spaces in a row yield an empty word whose '%%' matches any name.
                if (GVar.ConfigDB.OptSearchSpaceCut)
                {
                    // 찾기문자를 공백으로 구분해서 검색되도록함
                    List<string> sWords = this.txtPname.Text.Split(' ').ToList();
                    if (sWords.Count > 0)
                    {
                        sWhere += " AND (";
                        for (int i = 0; i < sWords.Count; i++)
                        {
                            sWhere += string.Format(" c.name LIKE '%{0}%'", GVar.Db.AddSlashes(sWords[i]));
                            if (i < sWords.Count - 1)
                            {
                                sWhere += " AND";
                            }
                        }
                        sWhere += ")";
                    }
                    else
                    {
                        sWhere += " AND c.name LIKE '%" + GVar.Db.AddSlashes(this.txtPname.Text) + "%'";
                    }
                }
                else
                {
                    sWhere += " AND c.name LIKE '%" + GVar.Db.AddSlashes(this.txtPname.Text) + "%'";
                }
            }

            // 보고내역
            sWhere += " AND a.transfer_yn = 1";          // 전송유무
            // The period is applied to the sale slip date (sm.dealdate), with termDate1's two
            // texts as inclusive bounds.
            sWhere += " AND sm.dealdate  BETWEEN '" + termDate1.Text1 + "' AND '" + termDate1.Text2 + "'";     // 거래일자 기준 검색

            // The grade condition is added only when the box reports a selection, using the
            // comparison text FillComboBoxUtil builds.
            if (FillComboBoxUtil.GetComboBoxEditSelectCheck(this.cmbGrade))
                sWhere += " AND c.grade " + FillComboBoxUtil.GetComboBoxEditString(this.cmbGrade);


            if (sWhere != string.Empty)
                sql += " WHERE" + sWhere.Substring(4);


            // In aggregate mode, rows are grouped per udi and contract standard.
            if(m_cfgForm.GetValue("의료기기공급내역보고_표준코드별집계", "False").Equals("True"))
            {
                // 표준코드별로 집계 
                sql += " GROUP BY a.udi, a.suplycontstdmt";
            }
            // Sent lines are always ordered by udi; only the pending list follows cmbSort.
            sql += " ORDER BY a.udi";

            if (m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = GVar.Db.GetDataTable(sql);
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");

            dataGrid1.ItemsSource = m_dtTable;

            // The empty-result notice appears only when free text was entered.
            if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
        }


        /// <summary>
        /// Same filter building as RefreshSheet_Take, but for transfer_yn = 0, with the
        /// insurance-code filter and the chosen sort added.
        /// </summary>
        private void RefreshSheet_Stand()
        {
            string sql = GetSqlSelect();
            string sWhere = string.Empty;

            if (this.txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                sWhere += " AND (" + m_FindSetupWindow.GetSQL(this.txtFind.Text) + ")";
            }

            if (txtPname.Text != string.Empty)
            {
                if (GVar.ConfigDB.OptSearchSpaceCut)
                {
                    // 찾기문자를 공백으로 구분해서 검색되도록함
                    List<string> sWords = this.txtPname.Text.Split(' ').ToList();
                    if (sWords.Count > 0)
                    {
                        sWhere += " AND (";
                        for (int i = 0; i < sWords.Count; i++)
                        {
                            sWhere += string.Format(" c.name LIKE '%{0}%'", GVar.Db.AddSlashes(sWords[i]));
                            if (i < sWords.Count - 1)
                            {
                                sWhere += " AND";
                            }
                        }
                        sWhere += ")";
                    }
                    else
                    {
                        sWhere += " AND c.name LIKE '%" + GVar.Db.AddSlashes(this.txtPname.Text) + "%'";
                    }
                }
                else
                {
                    sWhere += " AND c.name LIKE '%" + GVar.Db.AddSlashes(this.txtPname.Text) + "%'";
                }
            }

            // 보고대상자료
            sWhere += " AND a.transfer_yn = 0";          // 미전송유무
            sWhere += " AND sm.dealdate  BETWEEN '" + termDate1.Text1 + "' AND '" + termDate1.Text2 + "'";     // 조회기간

            if (FillComboBoxUtil.GetComboBoxEditSelectCheck(this.cmbGrade))
                sWhere += " AND c.grade " + FillComboBoxUtil.GetComboBoxEditString(this.cmbGrade);

            // 보험코드
            if(cmbRcpersalarycode.SelectedIndex == 1)
            {
                // Insurance filter: index 1 keeps products with a non-empty rcpersalarycode, index
                // 2 keeps those with an empty one, and any other index keeps all.
                sWhere += " AND c.rcpersalarycode != ''";
            }
            else if(cmbRcpersalarycode.SelectedIndex == 2)
            {
                sWhere += " AND c.rcpersalarycode = ''";
            }


            if (sWhere != string.Empty)
                sql += " WHERE" + sWhere.Substring(4);


            if (m_cfgForm.GetValue("의료기기공급내역보고_표준코드별집계", "False").Equals("True"))
            {
                // 표준코드별로 집계 
                sql += " GROUP BY a.udi, a.suplycontstdmt";
            }

            // Index 1 sorts by grade ascending, index 2 by grade descending, and anything else by
            // udi.
            switch(cmbSort.SelectedIndex)
            {
                case 1:
                    sql += " ORDER BY grade";
                    break;
                case 2:
                    sql += " ORDER BY grade DESC";
                    break;
                default:
                    sql += " ORDER BY a.udi";
                    break;
            }

            if (m_dtTable2 != null)
                m_dtTable2.Dispose();

            m_dtTable2 = GVar.Db.GetDataTable(sql);
            GVar.Db.CreateTablePrimaryKey(m_dtTable2, "code");

            dataGrid2.ItemsSource = m_dtTable2;

            if (m_dtTable2.Rows.Count == 0 && txtFind.Text != string.Empty)
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
        }


        private void btnReportComplete_Click(object sender, RoutedEventArgs e)
        {
            // Opened modeless, so this form stays usable while the dialog is shown.
            RenlevikReportComplete _dlg = new RenlevikReportComplete();
            _dlg.Owner = this.Owner;
            _dlg.Show();
        }

        /// <summary>
        /// 표준코드별 합계보기 체크
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChkSumUDI_Click(object sender, RoutedEventArgs e)
        {
            // The key is written before querying because GetSqlSelect and the refresh methods read
            // the key, not the checkbox. Delete and Transfer are disabled while totals are shown,
            // and btnDel_Click and btnTransfer_Click also refuse on their own.
            m_cfgForm.SetValue("의료기기공급내역보고_표준코드별집계", ChkSumUDI.IsChecked.ToString());

            if(ChkSumUDI.IsChecked.Value) 
            {
                btnDel.IsEnabled = false;
                btnTransfer.IsEnabled = false;
            }
            else
            {
                btnDel.IsEnabled = true;
                btnTransfer.IsEnabled = true;
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// 등급 ComboBoxEdit 변경시 발생
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbGrade_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection events with nothing removed, such as the first selection during setup, are
            // ignored, so loading a saved value does not write it back.
            if(e.RemovedItems.Count == 0)
            {
                return;
            } 

            // Stores the index, which InitControls reads back on the next load.
            m_cfgForm.SetValue("의료기기_공급내역보고_등급", cmbGrade.SelectedIndex.ToString());
        }

        /// <summary>
        /// 정렬 ComboBoxEdit 변경시 발생
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbSort_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            m_helper.SaveSettingComboBoxIndex(cmbSort, "의료기기공급내역보고_정렬");
            // A non-default sort is shown in blue; a change saves and requeries at once.
            cmbSort.Foreground = cmbSort.SelectedIndex == 0 ? Brushes.Black : Brushes.Blue;

            Modules.ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Four fixed grades built with UNION over DUAL; code is the stored value and name is the
        /// displayed text.
        /// </summary>
        private FillComboBoxUtil.FillComboBoxData GetGrade()
        {
            string sql = string.Empty;
            FillComboBoxUtil.FillComboBoxData fillData = new FillComboBoxUtil.FillComboBoxData();

            sql = "SELECT 1 AS code, '1등급' AS name FROM DUAL";
            sql += " UNION";
            sql += " SELECT 2 AS code, '2등급' AS name FROM DUAL";
            sql += " UNION";
            sql += " SELECT 3 AS code, '3등급' AS name FROM DUAL";
            sql += " UNION";
            sql += " SELECT 4 AS code, '4등급' AS name FROM DUAL";


            fillData.FullSql = sql;
            fillData.ValueField = "code";
            fillData.DisplayField = "name";
            return fillData;
        }

        /// <summary>
        /// Grade를 DataTable로 리턴
        /// </summary>
        /// <returns>Grade 내용</returns>
        public DataTable GetGradeTable()
        {
            string sql = string.Empty;

            // The same four grades as GetGrade, but with the key column named nidx, which
            // InitControls matches against the saved codes.
            sql = "SELECT 1 AS nidx, '1등급' AS name FROM DUAL";
            sql += " UNION";
            sql += " SELECT 2 AS nidx, '2등급' AS name FROM DUAL";
            sql += " UNION";
            sql += " SELECT 3 AS nidx, '3등급' AS name FROM DUAL";
            sql += " UNION";
            sql += " SELECT 4 AS nidx, '4등급' AS name FROM DUAL";

            DataTable _dt = GVar.Db.GetDataTable(sql);

            return _dt;
        }

        private void cmbGrade_PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e)
        {
            // Only a normal close saves. An empty selection is first turned into all grades, then
            // the first field of each selected row is joined with commas, so grades 1 and 3 save
            // as "1,3" for InitControls to restore.
            if(e.CloseMode == DevExpress.Xpf.Editors.PopupCloseMode.Normal)
            {
                if (cmbGrade.SelectedItems.Count == 0)
                    cmbGrade.SelectAllItems();

                string sBcode = GVar.LoginUser.OfficeCodeStr;
                string sGrade = string.Empty;
                string sTest = string.Empty;

                var _test = cmbGrade.SelectedItems;

                for (int i = 0; i < _test.Count; i++)
                {
                    sTest = ((DataRowView)_test[i]).Row.ItemArray[0].ToString();
                    sGrade = sGrade + sTest + ",";
                }
                // Removes the trailing comma left by the loop.
                sGrade = sGrade.Substring(0, sGrade.Length - 1);

                m_cfgForm.SetValue("의료기기_등급", sGrade);
            }
        }

        /// <summary>
        /// 보험코드 ComboBox 변경시 발생
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbRcpersalarycode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            m_helper.SaveSettingComboBoxIndex(cmbRcpersalarycode, "의료기기공급내역보고_보험코드");
            cmbRcpersalarycode.Foreground = cmbRcpersalarycode.SelectedIndex == 0 ? Brushes.Black : Brushes.Blue;

            Modules.ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// 품목명 찾는 TextBox 키 다운 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPname_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the product-name box runs the query and is marked handled.
            if(e.Key == Key.Return)
            {
                Modules.ControlsUtil.PerformClick(btnQuery); 
                e.Handled = true;
            }
        }
    }
}

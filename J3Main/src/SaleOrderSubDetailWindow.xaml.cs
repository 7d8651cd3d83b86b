/*
 * Shows the delivery and return entries recorded against one order line, identified by m_midx and
 * m_seq, and lets the user add, delete, print or export them. Loading reads the order line for its
 * labels and order quantity. ContentRendered then fills a DataTable from the sub-detail table
 * joined to code_dictionary and binds it to the grid. Adds go through SaleOrderSaveDeliveryDialog
 * and deletes through m_dbObject. After each one, the single row is imported into or removed from
 * m_dtTable, and RefreshSumQty recomputes the quantity labels from that table. On close,
 * DialogResult reports whether anything was added or deleted.
 */
using System;
using System.Text;
using System.Windows;
using MjLib;
using J3Main.DbObject;
using J3Main.Modules;
using System.Data;
using MjWpfForms;
using System.Windows.Input;
using System.Windows.Controls;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using System.Linq;

namespace J3Main
{
    /// <summary>
    /// 2014-12-31 이니셜 작성 : saleordersubdetailwindow.xaml.cs
    /// </summary>
    public partial class SaleOrderSubDetailWindow : Window
    {
        /// <summary>
        /// Passed unchanged to each SaleOrderSaveDeliveryDialog opened from btnAdd_Click; this
        /// window does not read it otherwise.
        /// </summary>
        public bool bZeroQty
        {
            get;
            set;
        }

        #region << Constructor >>

        /// <summary>
        /// 생성자
        /// </summary>
        public SaleOrderSubDetailWindow(
            BizMode _bizMode,
            int _midx,
            int _seq
            )
        {
            InitializeComponent();

            //--------------------------------------------------------
            // 초기화
            //--------------------------------------------------------
            m_bizMode = _bizMode;
            m_midx = _midx;
            m_seq = _seq;

            // DB
            m_dbObject = new SaleOrderSubDetTable(GVar.Db, _bizMode);
            m_dbOrderMst = new SaleOrderMstTable(GVar.Db, m_bizMode);
            // m_dbOrderDet supplies only the table name for the order line query in
            // RefreshOrderInfo.
            m_dbOrderDet = new SaleOrderDetTable(GVar.Db, m_bizMode, BelnenorMakeType.BASIC);

            // default. 폼설정정보 () // 폼에 대한 설정값 (컨트롤들, 폼자체의 설정값)
            m_cfgForm = GMod.GetUserConfig(GetType().Name + "_" + _bizMode.ToString(), 1);
            // The config key joins the type name and the mode, e.g. SaleOrderSubDetailWindow_BUY,
            // so sale and buy keep separate settings. The grid config is keyed by the form
            // config's ID.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            //--------------------------------------------------------
        }

        #endregion

        #region << Window Loading >>

        #region --- Window_Loaded() ---------------------------------------------------------
        /// <summary>
        /// 윈도우 로딩
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <remarks>
        /// </remarks>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A failure in the shared setup or in reading the order line closes the window.
            if (!InitControls())
            {
                this.Close();
                return;
            }
        }
        #endregion

        #region --- InitControls() ----------------------------------------------------------
        /// <summary>
        /// 초기 컨트롤 설정
        /// </summary>
        /// <remarks>
        /// </remarks>
        private bool InitControls()
        {
            // 기본 처리
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                return false;
            }

            //--------------------------------------------------------
            // 컨트롤 설정
            //--------------------------------------------------------
            InitSpread();
            // The order line must exist, because its quantity is the base for every later limit
            // and label.
            if (!RefreshOrderInfo())
            {
                return false;
            }
            //--------------------------------------------------------

            return true;
        }
        #endregion

        #region --- InitSpread() ------------------------------------------------------------
        /// <summary>
        /// 스프레드 초기화(정의)
        /// </summary>
        /// <remarks>
        /// </remarks>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);

            //--------------------------------------------------------
            // 그리드 초기화
            //--------------------------------------------------------
            // system grid column
            this.cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            this.cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            dataGrid1.SetColumnTypeNumber("dealqty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            //--------------------------------------------------------
        }

        #endregion

        #region ---- RefreshOrderInfo() --- 주문 정보 갱신 -----------

        #region ---- ## RefreshOrderInfo() .............................................. [Base] ----
        /// <summary>
        /// 주문 정보 갱신
        /// </summary>
        private bool RefreshOrderInfo()
        {
            //--------------------------------------------------------
            // 자료 읽기
            //--------------------------------------------------------
            // query
            StringBuilder sb = new StringBuilder();
            // Reads the whole order line by its two key values, which are formatted straight into
            // the SQL text.
            sb.Append("select s.*");
            sb.AppendFormat(" from {0} s", m_dbOrderDet.TableName);
            sb.AppendFormat(" where s.midx={0} and s.seq={1}", m_midx, m_seq);
            DataRow dr = GVar.Db.GetDataRow(sb.ToString());
            if (dr == null)
            {
                MessageBox.Show(String.Format(J3Main.Properties.Resources.Str04255, m_midx, m_seq));
                return false;
            }
            //--------------------------------------------------------

            //--------------------------------------------------------
            // 컨트롤에 값 설정
            //--------------------------------------------------------
            lblOrder_ProdName.Content = dr["pname"];
            lblOrder_ProdNorm.Content = dr["pnorm"];
            lblOrder_Price.Content = ControlsUtil.GetNumComma(dr["price"]);
            lblOrder_Total.Content = ControlsUtil.GetNumComma(dr["tot_amt"]);
            lblOrder_Remarks.Content = dr["remarks"];
            // qty and out_tot_qty are cast directly to double, so those columns must come back as
            // double. m_ordQty is kept as the limit in btnAdd_Click and as the base in
            // RefreshSumQty.
            m_ordQty = (double)dr["qty"];
            lblOrder_OrderQty.Content = ControlsUtil.GetNumComma(m_ordQty);
            lblOrder_DeliveryQty.Content = ControlsUtil.GetNumComma(dr["delivery_qty"]);
            lblOrder_CancelQty.Content = ControlsUtil.GetNumComma(dr["cancel_qty"]);
            // The first remainder is the order quantity minus out_tot_qty from the order line; for
            // example, qty 10 and out_tot_qty 4 show 6. After an add or delete, RefreshSumQty
            // replaces these three labels with values summed from the grid rows.
            lblOrder_RemainderQty.Content = ControlsUtil.GetNumComma(m_ordQty - (double)dr["out_tot_qty"]);
            //--------------------------------------------------------

            return true;
        }
        #endregion


        #region ---- ## RefreshSumQty() .............................................. [Base] ----
        /// <summary>
        /// 수량 합계 정보 갱신
        /// </summary>
        private void RefreshSumQty()
        {
            double sumQty = 0;
            double sumDelivery = 0;
            double sumCancel = 0;
            // Compute returns DBNull when the table has no rows. In that case all three sums stay
            // zero and the remainder equals the whole order quantity.
            object o = m_dtTable.Compute("SUM(dealqty)", string.Empty);
            if (o != DBNull.Value)
            {
                sumQty = (double)o;     // 합계
                // The delivery and cancel labels use the dealtype 0 and dealtype 1 rows, while the
                // remainder uses the sum of every row. Example: an order of 10 with a dealtype 0
                // row of 6 and a dealtype 1 row of 1 shows delivery 6, cancel 1 and remainder 3.
                o = m_dtTable.Compute("SUM(dealqty)", "dealtype = 0"); // 출고 합계
                if (o != DBNull.Value)
                {
                    sumDelivery = (double)o;
                }
                o = m_dtTable.Compute("SUM(dealqty)", "dealtype = 1"); // 반품 합계
                if (o != DBNull.Value)
                {
                    sumCancel = (double)o;
                }
            }

            lblOrder_DeliveryQty.Content = ControlsUtil.GetNumComma(sumDelivery);
            lblOrder_CancelQty.Content = ControlsUtil.GetNumComma(sumCancel);
            lblOrder_RemainderQty.Content = ControlsUtil.GetNumComma(m_ordQty - sumQty);
        }
        #endregion

        #endregion // RefreshOrderInfo

        #endregion // Windows Loading

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // m_dtTable is first created here, after Loaded, so the grid is filled once the window
            // is on screen. An order line with no entries yet opens the add dialog at once.
            RefreshSheet();
            if (m_dtTable.Rows.Count == 0)
            {
                ControlsUtil.PerformClick(this.btnAdd);
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);

            dataGrid1.MjSaveLayout();

            // The caller sees true only when this session added or deleted at least one entry; a
            // plain close or refresh returns false.
            DialogResult = m_isDataModified;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each shortcut acts only when no modifier keys are held, and most go through the
            // matching button's click so the same checks run. F5 reloads the grid directly and
            // leaves the quantity labels as they were.
            switch (e.Key)
            {
                #region << 단축키 처리 >>
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnAdd);
                        e.Handled = true;
                    }
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnDel);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        RefreshSheet();
                        e.Handled = true;
                    }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnExcel);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    break;
                    #endregion
            }
        }

        #region << 버튼 관련 >>

        #region --- RefreshSheet() ----------------------------------------------------------
        /// <summary>
        /// 보여지는 setting에 따라 sheet에 자료를 refresh(reload)한다.
        /// </summary>
        /// <remarks>
        /// refresh를 하기 전에 반드시 자료가 최신 상태임이 확인되어야 한다.
        /// 만약 Table이 수정되었다면, Screen sheet에 수정된 사항이 반영되지 않는다.
        /// </remarks>
        private void RefreshSheet()
        {
            //--------------------------------------------------------
            // 정렬 설정
            //--------------------------------------------------------
            string orderby = GetSqlSelect();
            // Despite its name, the variable holds the whole query: the shared select, this order
            // line's filter, and ordering by subseq.
            orderby += string.Format(" WHERE a.midx = {0} AND a.seq = {1}", m_midx, m_seq);
            orderby += " ORDER BY a.subseq";
            //--------------------------------------------------------

            //--------------------------------------------------------
            // table의 자료를 refresh.
            //--------------------------------------------------------
            if (m_dtTable != null)
            {
                // The previous table is disposed before it is replaced, and the grid is rebound to
                // the new one below.
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(orderby);
            // Gives the freshly loaded table a key on subseq, which the later row-level import,
            // overwrite and delete on this table work against.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "subseq");
            //--------------------------------------------------------

            // spread를 갱신한다.
            dataGrid1.ItemsSource = m_dtTable;
        }
        #endregion

        #region ---- GetSqlSelect() ..................................................... [Base] ----
        /// <summary>
        /// Select문을 만든다
        /// </summary>
        private string GetSqlSelect()
        {
            // 읽을 column을 정의한다.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SELECT a.*, b.name AS dealtype_name FROM {0} AS a", m_dbObject.TableName);
            // The inner join adds dealtype_name for display. It also drops any row whose dealtype
            // has no code_dictionary entry with cate_code 17, so such rows are neither shown nor
            // counted in the sums.
            sb.Append(" INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS b ON (a.dealtype = b.code AND b.cate_code = 17" + GMod.GetTransWhr("b") + ")");

            return sb.ToString();
        }
        #endregion

        #region ---- RefreshSheetRow() ................................................... [Base] ----
        /// <summary>
        /// 그리드 자료 갱신
        /// </summary>
        private void RefreshSheetRow(int _subseq, SaveMode _savemode)
        {
            // Uses the same select as the full reload, narrowed to one subseq, so the fetched row
            // has the same columns as the grid table, including dealtype_name.
            string where = String.Format("{0} WHERE a.midx = {1} AND a.seq = {2} AND a.subseq = {3}",
                GetSqlSelect(), m_midx, m_seq, _subseq);

            DataRow dr = GVar.Db.GetDataRow(where);
            // If the row cannot be read back, for example because the join filters it out, the
            // grid and the quantity labels are left unchanged.
            if (dr == null)
            {
                return;
            }

            switch (_savemode)
            {
                case SaveMode.ADDNEW:
                    // ADDNEW appends the row to the end of m_dtTable, so selecting the last list
                    // index selects the new row.
                    m_dtTable.ImportRow(dr);

                    dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
                    break;

                case SaveMode.EDIT:
                    // EDIT overwrites the matching row's values. Any other mode changes no row but
                    // still refreshes the sums below.
                    GVar.Db.DataRowOverwrite(dr, m_dtTable);
                    break;
            }

            RefreshSumQty();
        }
        #endregion

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Adding is refused once the absolute sum of entries reaches the absolute order
            // quantity, so negative orders are limited the same way. Example: an order of 10 with
            // entries summing 10 shows a message, while entries summing 7 let the dialog open. An
            // empty table yields DBNull and always allows adding.
            object o = m_dtTable.Compute("SUM(dealqty)", string.Empty);
            if (o != DBNull.Value && Math.Abs(m_ordQty) <= Math.Abs((double)o))
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04374);
                return;
            }

            SaleOrderSaveDeliveryDialog frm = new SaleOrderSaveDeliveryDialog(m_bizMode, m_midx, m_seq);
            frm.Owner = this;
            frm.bZeroQty = bZeroQty;
            if (frm.ShowDialog() != true)
            {
                return;
            }
            // The flag is set before the reload, so DialogResult reports the change even if the
            // new row cannot be read back.
            m_isDataModified = true;

            // SubDetailSeq is the subseq the dialog saved, and it is used to fetch only that row.
            int subSeq = frm.SubDetailSeq;
            RefreshSheetRow(subSeq, SaveMode.ADDNEW);

            // Reaching the order quantity after an add closes the window automatically; for
            // example, an order of 10 with entries now summing 10.
            o = m_dtTable.Compute("SUM(dealqty)", string.Empty);
            if (Math.Abs(m_ordQty) <= Math.Abs((double)o))
            {
                Close();
            }
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // FocusedRowHandle is negative when no row is focused. GetRowKey turns that into null,
            // which DataDelete reports to the user.
            DataDelete(dataGrid1.View.FocusedRowHandle);
        }

        #region --- DataDelete() ------------------------------------------------------------
        /// <summary>
        /// 자료 삭제
        /// </summary>
        /// <remarks>
        /// DbObject table과 Dataset에서 자료를 삭제한다.
        /// Screen sheet에서 자료를 삭제하면, Dataset에서 오류가 나므로 삭제하지 말것
        /// </remarks>
        private bool DataDelete(int _rowHandle)
        {
            //--------------------------------------------------------
            // 현재 Cell의 Row_ID 조사
            //--------------------------------------------------------
            string rowid = GetRowKey(_rowHandle);
            if (rowid == null)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_SELECT);
                return false;
            }
            //--------------------------------------------------------

            //--------------------------------------------------------
            // 삭제 여부를 물어본다
            //--------------------------------------------------------
            if (MjLib.MsgBox.ShowYesNo(J3Main.Properties.Resources.MSG_DEL_YN, J3Main.Properties.Resources.Str04351) == MessageBoxResult.No)
            {
                return false;
            }
            //--------------------------------------------------------

            // db에서 삭제하기
            if (!m_dbObject.DeleteRow(m_midx.ToString(), m_seq.ToString(), rowid))
            {
                // A failed database delete stops here, leaving the grid, the labels and the
                // modified flag as they were.
                return false;
            }
            m_isDataModified = true;

            MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this, false);

            // table에서 삭제
            GVar.Db.DataRowDelete(m_dtTable, rowid);

            // spread의 initial control을 담당하는 것이 있기 때문에 Focus 줌.
            dataGrid1.View.Focus();

            // The local row is dropped only after the database delete succeeded, so the recomputed
            // labels match the rows that remain.
            RefreshSumQty();

            return true;
        }
        #endregion

        #region --- btnPrint_Click() ----------------------------------------------------------
        /// <summary>
        /// 인쇄하기
        /// </summary>
        /// <remarks>
        /// </remarks>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // 인쇄 여부가 허가되어 있지 않은 경우
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE) == false)
            {
                // Users without the print permission get only a message, and nothing is printed.
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068);
                return;
            }

            //--------------------------------------------------------
            // Grid Print
            //--------------------------------------------------------
            MjDataGridPrintContent ph = new MjDataGridPrintContent();
            // The printout header carries this window's title and the logged-in user's office
            // name.
            ph.Header.Title = this.Title;
            ph.Header.LeftText = GVar.LoginUser.OfficeName;
            dataGrid1.PrintDialog(ph);
            //--------------------------------------------------------
        }
        #endregion

        #region --- btnExcel_Click() --------------------------------------------------------
        /// <summary>
        /// 엑셀로 보내기
        /// </summary>
        /// <remarks>
        /// </remarks>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // excel로 내보낸다
            GMod.ExportToExcel(dataGrid1);
        }
        #endregion

        #region --- btnClose_Click() --------------------------------------------------------
        /// <summary>
        /// 닫기
        /// </summary>
        /// <remarks>
        /// </remarks>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region << Spread event >>

        #region --- GetRowKey() -------------------------------------------------------------
        /// <summary>
        /// 현재 row의 key 정보가 담긴 string을 리턴함.
        /// </summary>
        /// <param name="_rowHandle"></param>
        /// <remarks>
        /// 별다른 값이 없다면, DataKeyName(Primary key)을 리턴한다.
        /// </remarks>
        private string GetRowKey(int _rowHandle)
        {
            // Negative handles, such as when no row is focused, give null instead of reading a
            // row.
            if (_rowHandle < 0)
            {
                return null;
            }

            // Reads the column named by m_dbObject.KeyField3 as a string. DataDelete passes it as
            // the third key to DeleteRow and to DataRowDelete.
            return (dataGrid1.GetRow(_rowHandle) as DataRowView).Row[m_dbObject.KeyField3].ToString();
        }
        #endregion

        #endregion

        #endregion

        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
        }

        #region << Private 변수 >>

        private SaleOrderSubDetTable m_dbObject;
        private SaleOrderMstTable m_dbOrderMst;
        private SaleOrderDetTable m_dbOrderDet;
        /// <summary>
        /// Replaced on each RefreshSheet. All sums and single-row updates work on this table, which
        /// is also the grid's ItemsSource.
        /// </summary>
        private DataTable m_dtTable;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Set after a successful add or delete and returned as DialogResult when the window
        /// closes.
        /// </summary>
        private bool m_isDataModified;
        private BizMode m_bizMode;
        private int m_midx;
        private int m_seq;
        /// <summary>
        /// The order line quantity read in RefreshOrderInfo. It is the limit for adding and the
        /// base of the remainder label.
        /// </summary>
        private double m_ordQty;

        #endregion
    }
}

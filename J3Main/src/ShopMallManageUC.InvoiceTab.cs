/*
 * Drives the shop-mall invoice tab. RefreshSheet_Invoice fills the order grid from the filter
 * controls, and a courier choice builds the export grid's columns from shop_invoice_setup.
 * MakeExGrid then reloads the selected orders into that grid, adds blank columns and stamps the
 * export time, ready for the Excel button. A second path picks a courier for import and loads its
 * column map, then opens an Excel file whose sheets fill dataGridExcel, with progress and errors
 * written to listViewLog. Both order queries come from GetSelectSql_Invoice, which reads the
 * export grid's columns, so FillExport must have run for the combined-address export to apply.
 * m_dtTable_Invoice, m_dtTable_InvoiceExcel and m_dtTable_InvoiceExcel_Import are replaced on
 * every load.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using Microsoft.Win32;
using MjLib;
using MjWpfControls;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace J3Main
{
    /// <summary>
    /// 쇼핑몰 관리 User Control
    /// </summary>
    public partial class ShopMallManageUC : MdiChildCommon
    {
        /// <summary>
        /// Invloice Tab - 출고 Refresh
        /// </summary>
        private void RefreshSheet_Invoice()
        {
            // Each fragment starts with AND so it can follow the "WHERE 1 = 1" written by
            // GetSelectSql_Invoice. The same string is placed in the outer query and in every
            // subquery, so it may only use the m and s aliases.
            string sWhere = string.Empty;

            // 출고지가 본사로 고정이지만 혹시 몰라 이벤트는 살려놓음
            // 옵션에서 출고지 선택할 수 없음이 체크되어 있으면 조건절에 있어선 안된다
            #region << Office(출고지) Where조건 >>
            if (GVar.ConfigDB.AddonShopOrderManageYn)
            {
                // With AddonShopOrderManageYn on, index 0 of cmbOffice adds no office filter, so
                // every office is listed; any higher index restricts rows to its SelectedValue.
                if (cmbOffice.SelectedIndex > 0)
                {
                    sWhere += string.Format(" AND m.ocode = {0}", cmbOffice.SelectedValue);
                }
            }
            else
            {
                // With the option off, the office filter is always added, so even index 0 filters
                // by its own SelectedValue.
                sWhere += string.Format(" AND m.ocode = {0}", cmbOffice.SelectedValue);
            }
            #endregion

            #region << 날짜 Where조건 >>
            // Index 0 filters on the order date; any other index filters on the deposit time cut
            // to yyyy-MM-dd, so every deposit on the end day still falls inside the inclusive
            // range.
            if (cmbDateType_Invoice.SelectedIndex == 0)
            {
                sWhere += string.Format(" AND m.orddate between '{0}' and '{1}'", dtpDate_Invoice.Text1, dtpDate_Invoice.Text2);
            }
            else
            {
                sWhere += string.Format(" AND DATE_FORMAT(s.deposit_time,'%Y-%m-%d') between '{0}' and '{1}'", dtpDate_Invoice.Text1, dtpDate_Invoice.Text2);
            }
            #endregion

            #region << 주문상태 Where조건 >>
            // Every choice keeps only uncancelled, paid orders. Index 1 narrows to ordstate 0,
            // index 2 to ordstate 1, and any other index accepts both, so orders with ordstate 2
            // or 3 never appear here.
            if (cmbOrdState_Invoice.SelectedIndex == 1)
            {
                sWhere += " AND s.ord_cancel = 0 AND s.deposit = 1 AND m.ordstate = 0";
            }
            else if (cmbOrdState_Invoice.SelectedIndex == 2)
            {
                sWhere += " AND s.ord_cancel = 0 AND s.deposit = 1 and m.ordstate = 1";
            }
            else
            {
                // The opening parenthesis on this line is closed on the next one, so the two cases
                // form one OR group that binds correctly after the preceding ANDs.
                sWhere += " AND ((s.ord_cancel = 0 AND s.deposit = 1 AND m.ordstate = 0)";
                sWhere += " OR (s.ord_cancel = 0 AND s.deposit = 1 and m.ordstate = 1))";
            }
            #endregion

            #region << 수령방법 Where조건 >>
            // The delivery-method filter, like the delivery_type column, applies only for the two
            // database users named here.
            if (GVar.Db.DbUser == "drarenex" || GVar.Db.DbUser == "welvebex")
            {
                if (cmbDeliveryType.SelectedIndex > 0)
                {
                    // The combo is offset by one: index 1 gives visit_take 0, index 2 gives 1 and
                    // index 3 gives 2, matching the CASE labels in GetSelectSql_Invoice; index 0
                    // adds no filter.
                    sWhere += string.Format(" AND s.visit_take = {0}", cmbDeliveryType.SelectedIndex - 1);
                }
            }
            #endregion

            // _bBase keeps its default of true, so the screen grid gets one combined
            // zipcode-and-address column per party instead of the split export columns.
            string sSql = GetSelectSql_Invoice(sWhere);
            sSql += " ORDER BY s.od_id DESC";

            // The previous table is disposed before a new one replaces it, and the grid is rebound
            // to the new instance below.
            if (m_dtTable_Invoice != null)
            {
                m_dtTable_Invoice.Dispose();
            }

            m_dtTable_Invoice = GVar.Db.GetDataTable(sSql);

            // Create a primary key
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Invoice, new string[] { "midx" });

            dataGrid_Invoice1.ItemsSource = m_dtTable_Invoice;

            // Focus moves to the grid view so keyboard navigation starts there after each refresh.
            dataGrid_Invoice1.View.Focus();
        }

        /// <summary>
        /// 12/7 작업 - InvoiceTab에 출력가능한 Select Sql을 만들기
        /// </summary>
        /// <returns>Select Sql</returns>
        private string GetSelectSql_Invoice(string _sWhere, bool _bBase = true)
        {
            // These flags are set only when the matching config option is on and the export grid
            // has a main address column but no detail column. The main column then carries the
            // full address.
            bool bShippingAddr_All_Export = false;
            bool bShippingAddr_All_Export2 = false;

            if (GVar.ConfigDB.GetValue("쇼핑몰_전체주소내보내기(주문자주소)", "0") == "1")
            {
                // The export grid's columns come from FillExport for the chosen courier, so the
                // result depends on the courier selected when the query is built.
                if (dataGrid_Invoice2.Columns["s_addr_m"] != null &&
                    dataGrid_Invoice2.Columns["s_addr_d"] == null)
                {
                    bShippingAddr_All_Export = true;
                }
            }
            if (GVar.ConfigDB.GetValue("쇼핑몰_전체주소내보내기(배송지)", "0") == "1")
            {
                if (dataGrid_Invoice2.Columns["consignee_addr_m"] != null &&
                    dataGrid_Invoice2.Columns["consignee_addr_d"] == null)
                {
                    bShippingAddr_All_Export2 = true;
                }
            }

            string sSelectSql = string.Empty;
            sSelectSql = "";
            sSelectSql += "SELECT";
            sSelectSql += " m.midx,";
            sSelectSql += " CONVERT(s.od_id, CHAR) AS od_id,";
            sSelectSql += " DATE_FORMAT(m.orddate,'%Y-%m-%d') as orddate, ";
            sSelectSql += " DATE_FORMAT(s.deposit_time,'%Y-%m-%d') as deposit_date,";
            sSelectSql += " DATE_FORMAT(s.deposit_time,'%H:%i:%s') as deposit_time,";

            // The nested CASE gives the status text. A cancellation wins over everything, then an
            // unpaid deposit, then ordstate 0 to 3; an ordstate outside 0 to 3 yields NULL.
            sSelectSql += " CASE s.ord_cancel ";
            sSelectSql += " WHEN 1 THEN '취소' ";
            sSelectSql += " ELSE CASE s.deposit ";
            sSelectSql += " WHEN 0 THEN '미입금' ";
            sSelectSql += " ELSE CASE m.ordstate ";
            sSelectSql += " WHEN 0 THEN '입금' ";
            sSelectSql += " WHEN 1 THEN '배송준비중' ";
            sSelectSql += " WHEN 2 THEN '배송중' ";
            sSelectSql += " WHEN 3 THEN '배송완료'";
            sSelectSql += " END END END AS state, ";

            // state_number follows the same order as a number from 0 to 5: unpaid is 0, ordstate 0
            // to 3 becomes 1 to 4, and cancelled is 5. For example, an uncancelled paid order with
            // ordstate 2 gets 3.
            sSelectSql += " CASE s.ord_cancel ";
            sSelectSql += " WHEN 1 THEN 5 ELSE ";
            sSelectSql += " CASE s.deposit ";
            sSelectSql += " WHEN 0 THEN 0 ELSE ";
            sSelectSql += " CASE m.ordstate ";
            sSelectSql += " WHEN 0 THEN 1 ";
            sSelectSql += " WHEN 1 THEN 2 ";
            sSelectSql += " WHEN 2 THEN 3 ";
            sSelectSql += " WHEN 3 THEN 4 ";
            sSelectSql += " END END END AS state_number, p.pname, p.qty,";

            sSelectSql += " s.s_name, s.s_telno, s.s_hpno, ";

            // The screen grid gets one string per party in the form (zipcode)main detail. The
            // export layout keeps zipcode, main and detail as separate columns so each can map to
            // a courier field.
            if (_bBase)
            {
                sSelectSql += " CONCAT('(',s.s_zipcode,')',s.s_addr_m, ' ', s.s_addr_d) as s_addr, ";
                sSelectSql += " CONCAT('(',m.consignee_zipcode,')',m.consignee_addr_m, ' ', m.consignee_addr_d) as consignee_addr,";
            }
            else
            {
                if (bShippingAddr_All_Export)
                {
                    // CONCAT joins main and detail with no separator and reuses the s_addr_m
                    // alias, so an export showing only the main column still holds the whole
                    // address; s_addr_d is still returned.
                    sSelectSql += " s.s_zipcode, CONCAT(s.s_addr_m, s.s_addr_d) AS s_addr_m, s.s_addr_d,";
                }
                else
                {
                    sSelectSql += " s.s_zipcode, s.s_addr_m, s.s_addr_d,";
                }

                if (bShippingAddr_All_Export2)
                {
                    sSelectSql += " m.consignee_zipcode, CONCAT(m.consignee_addr_m, m.consignee_addr_d) AS consignee_addr_m, m.consignee_addr_d,";
                }
                else
                {
                    sSelectSql += " m.consignee_zipcode, m.consignee_addr_m, m.consignee_addr_d,";
                }
            }

            // 12/12 - 배송방법 분기처리
            if (GVar.Db.DbUser == "drarenex" || GVar.Db.DbUser == "welvebex")
            {
                // 수령방법
                sSelectSql += " case ifnull(s.visit_take, '') when 0 then '택배' when 1 then '방문' when 2 then '직배송' ELSE '' end as delivery_type, ";
            }

            sSelectSql += " s.s_email,";
            sSelectSql += " m.consignee_name, m.consignee_telno, m.consignee_hpno, ";

            // For those two database users delivery_msg is aliased as transport_msg, so grids and
            // export setups bind to one field name either way.
            if (GVar.Db.DbUser == "drarenex" || GVar.Db.DbUser == "welvebex")
            {
                sSelectSql += " m.delivery_msg AS transport_msg";
            }
            else
            {
                sSelectSql += " m.transport_msg";
            }
            // track_exported shows when each order was last exported; ExportTimeUpdated writes it.
            sSelectSql += " , s.track_exported";

            // Product name and quantity come from the derived table p, which is joined on midx and
            // has one row per order.
            sSelectSql += " FROM sale_ord_m AS m";
            sSelectSql += " INNER JOIN sale_ord_s AS s ON m.midx = s.midx";

            // 12/8 - 한분에 모든상품을 출력하는 기능 필요(IsChecked일 경우만 출력)
            if (chkExMakeProdFull.IsChecked == true)
            {
                // With the checkbox on, p lists every detail line of the order as name, quantity
                // and "ea", separated by commas.
                sSelectSql += " INNER JOIN (";
                sSelectSql += " SELECT m.midx, GROUP_CONCAT(d.pname, ' ', d.qty, 'ea' SEPARATOR ', ') as pname";
                if (GVar.ConfigDB.AddonWeblink)
                {
                    // With AddonWeblink, detail lines whose pcode is in this list add 0 to the
                    // quantity total, while their names still appear in pname.
                    sSelectSql += " , SUM(CASE WHEN d.pcode IN (1, 18256,18281,18282) THEN 0 ELSE d.qty END) AS qty";
                }
                else
                {
                    sSelectSql += " , SUM(d.qty) AS qty";
                }
                sSelectSql += " FROM sale_ord_m AS m";
                sSelectSql += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx";
                sSelectSql += " INNER JOIN sale_ord_s AS s ON m.midx = s.midx";
                // _sWhere is repeated inside the subquery, which joins sale_ord_s as s for that
                // reason, so only orders passing the filter are grouped.
                sSelectSql += " WHERE 1 = 1";
                sSelectSql += _sWhere;
                sSelectSql += " GROUP BY m.midx";
                sSelectSql += " ) AS p ON m.midx = p.midx";
            }
            else
            {
                // Otherwise p shows the first detail line plus a count of the rest. An order with
                // three lines gives the first name followed by " 외 2건", and qty is the sum of all
                // three lines.
                sSelectSql += " INNER JOIN ";
                sSelectSql += " (SELECT ";
                sSelectSql += " m.midx,";
                sSelectSql += " CASE count(*) WHEN 1 THEN p.pname ELSE CONCAT(p.pname,' 외 ',count(*) - 1,'건') END AS pname, ";
                sSelectSql += " sum(d.qty) as qty";
                sSelectSql += " FROM sale_ord_m AS m";
                sSelectSql += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx";
                sSelectSql += " INNER JOIN sale_ord_s AS s ON m.midx = s.midx";
                sSelectSql += " INNER JOIN";
                sSelectSql += " (SELECT b.midx, b.pname ";
                sSelectSql += " FROM";
                // The innermost query finds the smallest seq per order, and joining it back to
                // sale_ord_d picks that line's pname.
                sSelectSql += " (SELECT m.midx, min(d.seq) as seq";
                sSelectSql += " FROM sale_ord_m AS m";
                sSelectSql += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx";
                sSelectSql += " INNER JOIN sale_ord_s AS s ON m.midx = s.midx";
                sSelectSql += " WHERE";
                sSelectSql += " 1 = 1";
                sSelectSql += _sWhere;
                sSelectSql += " group by m.midx) AS a";
                sSelectSql += " INNER JOIN sale_ord_d AS b on a.midx = b.midx and a.seq = b.seq) as p ON m.midx = p.midx";
                sSelectSql += " WHERE";
                sSelectSql += " 1 = 1";
                sSelectSql += _sWhere;
                sSelectSql += " group by m.midx,p.pname) AS p on m.midx = p.midx";
            }

            // The outer WHERE applies the same filter once more to the joined rows.
            sSelectSql += " WHERE";
            sSelectSql += " 1 = 1";
            sSelectSql += _sWhere;

            return sSelectSql;
        }

        /// <summary>
        /// 12/7 - 택배사 선택 콤보박스 이벤트 - 택배사 선택시 쇼핑몰 내보내기 탭에서 택배사별 항목을 조회
        /// </summary>
        private void cmbDelivery_type_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // RemovedItems is empty when the combo receives its first selection, so saving the
            // setting and rebuilding the grid are skipped then.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            // The export courier is stored in m_cfgForm under its own key, and FillExport gets
            // true so that a courier without setup is reported to the user.
            m_cfgForm.SetValue("쇼핑몰관리_택배사선택1", cmbDelivery_type.SelectedValue.ToString());
            FillExport(true);
        }

        /// <summary>
        /// 12/8 - 택배사별 내보내기 데이터를 조회
        /// 참고) 쇼핑몰 관리탭의 웹설정 탭에 정의되어있는 쇼핑몰별 택배사 사용의 항목과 내보내기에 정의되어있는 택배사 항목을 동기화시킴 (택배사 선택순서, 택배사 사용)
        /// </summary>
        private void FillExport(bool _bMsgYn = false)
        {
            // -1 marks that no courier is chosen; the export grid is cleared and left without
            // columns.
            if (cmbDelivery_type.SelectedValue.ToString() == "-1")
            {
                InitExportGrid();
                return;
            }

            string sDelv = string.Empty;
            bool bExportYn = false;
            DataTable dt = null;

            // invoice_type 0 rows define the courier's export columns, and their invoice_seq order
            // becomes the column order in dataGrid_Invoice2.
            sDelv = "SELECT a.invoice_col, a.invoice_colname, a.invoice_addtype";
            sDelv += " FROM shop_invoice_setup AS a";
            sDelv += " WHERE";
            sDelv += " a.invoice_type = 0";
            sDelv += " AND a.invoice_code = " + cmbDelivery_type.SelectedValue.ToString();
            sDelv += " ORDER BY a.invoice_seq";
            dt = GVar.Db.GetDataTable(sDelv);

            if (dt != null && dt.Rows.Count > 0)
            {
                bExportYn = true;
            }

            // The grid is cleared after the lookup in both cases, so a courier with no setup
            // leaves an empty grid rather than the previous courier's columns.
            InitExportGrid();

            if (!bExportYn)
            {
                if (_bMsgYn)
                {
                    MessageBox.Show("선택한 택배사의 내보내기 항목이 지정되지 않았습니다.\n\n내보내기 항목을 먼저 설정하여 주십시오.", "확인");
                }
                return;
            }

            // BeginUpdate and EndUpdate batch the additions so the grid lays out once.
            dataGrid_Invoice2.Columns.BeginUpdate();

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];

                GridColumn gridColumn = new GridColumn();
                gridColumn.Header = dr["invoice_colname"].ToString();
                // FieldName is the setup's invoice_col, so it has to match a column returned by
                // GetSelectSql_Invoice or added by AddEmptyCol, or the cell has no value to show.
                gridColumn.FieldName = dr["invoice_col"].ToString();
                gridColumn.Name = "Col2_" + dr["invoice_col"].ToString();
                gridColumn.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                // When the order grid has a column with the same field, its cell style and width
                // are copied so both grids look alike.
                if (dataGrid_Invoice1.Columns[dr["invoice_col"].ToString()] != null)
                {
                    gridColumn.CellStyle = dataGrid_Invoice1.Columns[dr["invoice_col"].ToString()].CellStyle;
                    gridColumn.Width = dataGrid_Invoice1.Columns[dr["invoice_col"].ToString()].Width;
                }

                // invoice_addtype 1 columns are read-only; these are the ones AddEmptyCol fills
                // with empty strings after the query.
                if (dr["invoice_addtype"].ToString() == "1")
                {
                    gridColumn.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                }

                dataGrid_Invoice2.Columns.Add(gridColumn);
            }
            dataGrid_Invoice2.Columns.EndUpdate();
        }

        /// <summary>
        /// 12/8 - 그리드 컬럼 초기화
        /// </summary>
        private void InitExportGrid()
        {
            // The table reference, binding, format conditions and columns are cleared together, so
            // no format condition stays tied to a removed field.
            m_dtTable_InvoiceExcel = null;
            dataGrid_Invoice2.ItemsSource = null;
            dataview_Invoice2.FormatConditions.Clear();
            dataGrid_Invoice2.Columns.Clear();
        }

        /// <summary>
        /// 12/7 - 쇼핑몰 내보내기 그리드 2 우측 마우스 클릭 이벤트
        /// </summary>
        private void dataGrid_Invoice2_ShowGridMenu(object sender, GridMenuEventArgs e)
        {
            // Marking the event handled suppresses the context menu on the export grid.
            e.Handled = true;
        }

        /// <summary>
        /// 내보내기 그리드 생성
        /// </summary>
        private void btnExMake_Click(object sender, RoutedEventArgs e)
        {
            MakeExGrid();
        }

        /// <summary>
        /// 12/8 - 쇼핑몰 내보내기 그리드 생성
        /// </summary>
        private void MakeExGrid()
        {
            string sIn = string.Empty;
            string sWhere = string.Empty;

            #region << 택배사 선택유무 조건 >>
            // Three checks run in order: a courier is chosen, its export columns exist, and at
            // least one order is selected in the upper grid. Each failure shows a message and
            // stops.
            if (cmbDelivery_type.SelectedValue.ToString() == "-1")
            {
                MessageBox.Show("내보내기 할 택배사를 선택하여 주십시오.", Properties.Resources.Str01055);
                cmbDelivery_type.Focus();

                return;
            }
            if (dataGrid_Invoice2.Columns.Count == 0)
            {
                MessageBox.Show("선택한 택배사의 내보내기 항목이 지정되지 않았습니다.\n\n내보내기 항목을 먼저 설정하여 주십시오.", Properties.Resources.Str01055);
                cmbDelivery_type.Focus();

                return;
            }
            if (dataGrid_Invoice1.SelectedItems.Count == 0)
            {
                MessageBox.Show("내보내기할 자료를 선택하여 주십시오!", Properties.Resources.Str01055);
                return;
            }
            #endregion

            #region << Where 조건절 재구성 >>

            // The selected midx values become a comma list. For example, rows with midx 10 and 12
            // yield " AND m.midx in (10,12)", which replaces all screen filters, so only the
            // selected orders are reloaded.
            foreach (DataRowView dr in dataGrid_Invoice1.SelectedItems)
            {
                if (sIn == string.Empty)
                {
                    sIn = dr.Row["midx"].ToString();
                }
                else
                {
                    sIn = sIn + "," + dr.Row["midx"].ToString();
                }
            }
            sWhere = string.Format(" AND m.midx in ({0})", sIn);
            #endregion

            // false asks GetSelectSql_Invoice for separate zipcode and address columns for the
            // export layout.
            string sSql = GetSelectSql_Invoice(sWhere, false);
            sSql += " ORDER BY s.od_id DESC";

            if (m_dtTable_InvoiceExcel != null)
            {
                m_dtTable_InvoiceExcel.Dispose();
            }

            m_dtTable_InvoiceExcel = GVar.Db.GetDataTable(sSql);

            // 테이블안에 정보가 있을 때만 출력한다 
            if (m_dtTable_InvoiceExcel != null && m_dtTable_InvoiceExcel.Rows.Count > 0)
            {
                // 12/20 - 일반관리자 정보 or 추가항목설정 (개인통관번호/주소1/주소2) 을 출력하는 부분
                AddEmptyCol();   // 개인통관번호 부분은 빈문자열로 출력
                // This runs only when rows came back. The timestamps are written after the query,
                // so the export table keeps the previous track_exported values while the upper
                // grid shows the new ones.
                ExportTimeUpdated();
            }

            // Create a primary key
            GVar.Db.CreateTablePrimaryKey(m_dtTable_InvoiceExcel, new string[] { "midx" });

            // Binding happens after AddEmptyCol, so the read-only export columns find their new
            // fields.
            dataGrid_Invoice2.ItemsSource = m_dtTable_InvoiceExcel;

            // 내보내기 그리드 포커스
            dataGrid_Invoice2.View.Focus();
        }

        /// <summary>
        /// 12/20 - 쇼핑몰 내보내기 정보중 공백으로 출력되어야하는 정보를 출력 그리드에 원하는 정보로 추가
        /// ex)개인통관고유부호 / 주소1 / 주소2 컬럼을 추가로 붙임
        /// </summary>
        private void AddEmptyCol()
        {
            string sDelv = string.Empty;
            DataTable dt = null;

            // Only invoice_addtype 1 entries of the current courier's export setup are read. Each
            // becomes a string column defaulting to empty, so every existing row gets an empty
            // value.
            sDelv = "SELECT a.invoice_col";
            sDelv += " FROM shop_invoice_setup AS a";
            sDelv += " WHERE";
            sDelv += " a.invoice_type = 0 ";
            sDelv += " AND a.invoice_code = " + cmbDelivery_type.SelectedValue.ToString();
            sDelv += " AND a.invoice_addtype = 1";
            dt = GVar.Db.GetDataTable(sDelv);

            // A null result leaves the export table unchanged.
            if (dt == null)
            {
                return;
            }

            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataColumn dc = new DataColumn(dt.Rows[i]["invoice_col"].ToString(), typeof(string));
                    dc.DefaultValue = "";
                    m_dtTable_InvoiceExcel.Columns.Add(dc);
                }
                // 12/21 - add완료 후 AcceptChanges()를 해주지 않으면 변경이력이 추가되어있음...
                m_dtTable_InvoiceExcel.AcceptChanges();
            }
        }

        /// <summary>
        /// 12/7 - 쇼핑몰 내보내기 그리드 Excel 출력
        /// </summary>
        private void btnExcel_Invoice_Click(object sender, RoutedEventArgs e)
        {
            // Export Excel
            GMod.ExportToExcel(this.dataGrid_Invoice2);
        }

        /// <summary>
        /// 12/22 - 쇼핑몰 내보내기 - 송장 내보낸 시간 저장
        /// </summary>
        private void ExportTimeUpdated()
        {
            // Each selected row in the order grid gets its own UPDATE keyed by midx, with the time
            // taken at that moment, so the rows of one export can differ by a second.
            string sQuery = string.Empty;

            foreach (var selectedItem in dataGrid_Invoice1.SelectedItems)
            {
                // Items that are not DataRowView are skipped.
                DataRowView drRow = selectedItem as DataRowView;

                if (drRow != null)
                {
                    string time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    sQuery = string.Format("UPDATE sale_ord_s SET track_exported = '{0}' WHERE midx = {1}",
                                     time,
                                     drRow["midx"]);
                    GVar.Db.ExecuteNonQuery(sQuery);

                    // The same time string is written into the grid row, so the upper grid shows
                    // the new export time without a refresh.
                    drRow.BeginEdit();
                    drRow["track_exported"] = time;
                    drRow.EndEdit();
                }
            }
        }

        /// <summary>
        /// 12/7 - 택배사 선택 콤보박스 이벤트 - 택배사 선택시 쇼핑몰 가져오기 탭에서 택배사별 항목을 조회
        /// </summary>
        private void cmbDelivery_type_ImPort_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // As with the export combo, the first selection, with nothing removed, neither saves
            // the setting nor loads the map.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            // The import courier is stored under a key separate from the export one.
            m_cfgForm.SetValue("쇼핑몰관리_택배사선택2", cmbDelivery_type_ImPort.SelectedValue.ToString());
            FillImport(true);
        }

        /// <summary>
        /// 12/8 - 택배사별 가져오기 데이터를 조회
        /// 참고) 쇼핑몰 관리탭의 웹설정 탭에 정의되어있는 쇼핑몰별 택배사 사용의 항목과 내보내기에 정의되어있는 택배사 항목을 동기화시킴 (택배사 선택순서, 택배사 사용)
        /// </summary>
        private void FillImport(bool _bMsgYn = false)
        {
            // Clearing comes first, so a -1 choice or a courier without import setup leaves the
            // map grid empty.
            InitImPortGrid();

            if (cmbDelivery_type_ImPort.SelectedValue.ToString() == "-1")
            {
                return;
            }

            string sDelv = string.Empty;
            bool bExportYn = false;

            // invoice_type 1 rows describe the import columns; invoice_key is returned blank as an
            // extra column in the table bound to the map grid.
            sDelv = "SELECT a.invoice_seq, a.invoice_col, a.invoice_colname, '' AS invoice_key";
            sDelv += " FROM shop_invoice_setup AS a";
            sDelv += " WHERE";
            sDelv += " a.invoice_type = 1";
            sDelv += " AND a.invoice_code = " + cmbDelivery_type_ImPort.SelectedValue.ToString();
            m_dtTable_InvoiceExcel_Import = GVar.Db.GetDataTable(sDelv);

            if (m_dtTable_InvoiceExcel_Import != null && m_dtTable_InvoiceExcel_Import.Rows.Count > 0)
            {
                bExportYn = true;
            }

            if (!bExportYn)
            {
                if (_bMsgYn)
                {
                    MessageBox.Show("선택한 택배사의 가져오기 항목이 지정되지 않았습니다.\n\n가져오기 항목을 먼저 설정하여 주십시오.", "확인");
                }
                return;
            }

            dataGrid_InvoiceMap.ItemsSource = m_dtTable_InvoiceExcel_Import;

            // The combo items are filled only after the map table is bound.
            FillComboBoxItems_Grid();
        }

        /// <summary>
        /// 12/8 - 그리드 컬럼 초기화
        /// </summary>
        private void InitImPortGrid()
        {
            m_dtTable_InvoiceExcel_Import = null;
            dataGrid_InvoiceMap.ItemsSource = null;
        }

        /// <summary>
        /// 12/5 - Open File Dialog 버튼 클릭 이벤트
        /// </summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // Only a successful file pick triggers the refresh, which loads the file now shown in
            // txtPath.
            if (OpenFile())
            {
                ControlsUtil.PerformClick(btnRefresh);
            }
        }

        /// <summary>
        /// 12/5 - 파일 경로 돋보기 버튼 클릭 이벤트 - btnOpen Button 과 같은 흐름
        /// </summary>
        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            // This follows the same path as the open button.
            ControlsUtil.PerformClick(btnOpen);
        }

        /// <summary>
        /// 12/5 - Sheet 정보 갱신 이벤트
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor is turned back to the arrow on every return path.
            Cursor = Cursors.Wait;

            // A failure in either step clears the path, the sheet list, the grid and the field
            // combos.
            if (!InitExcelSheet())
            {
                ResetControls();
                Cursor = Cursors.Arrow;
                return;
            }

            if (!LoadExcelSheet())
            {
                ResetControls();
            }
            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 12/5 - 파일 경로 텍스트박스 키다운 이벤트
        /// </summary>
        private void txtPath_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter on an empty path opens the file dialog, and the check below then runs with
            // whatever path the dialog filled in.
            if (txtPath.Text == string.Empty && e.Key == System.Windows.Input.Key.Return)
            {
                //Find file and auto load excel
                ControlsUtil.PerformClick(btnOpen);
            }

            // With a path present, the key is marked handled when MyMoveFocus returns true;
            // otherwise focus is put back on txtPath.
            if (txtPath.Text != string.Empty && ControlsUtil.MyMoveFocus(sender, e))
            {
                e.Handled = true;
                return;
            }

            txtPath.Focus();
        }

        /// <summary>
        /// 12/5 - Sheet 정보 콤보박스 선택된 값 변경 이벤트
        /// </summary>
        private void cmbSheet_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // This skips the first selection, and also the moments when the sheet list is being
            // cleared or rebuilt and no item is selected.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            if ((this.cmbSheet == null) || (this.cmbSheet.SelectedItem == null))
            {
                return;
            }

            if (!LoadExcelSheet())
            {
                ResetControls();
                return;
            }
        }

        /// <summary>
        /// 12/5 - 행제한 체크박스 클릭 이벤트
        /// </summary>
        private void chkRange_Click(object sender, RoutedEventArgs e)
        {
            // The From and To boxes are enabled only while row limiting is checked.
            if (chkRange.IsChecked == true)
            {
                txtFrom.IsEnabled = true;
                txtTo.IsEnabled = true;
            }
            else
            {
                txtFrom.IsEnabled = false;
                txtTo.IsEnabled = false;
            }
        }

        /// <summary>
        /// 12/6 - 중복처리 방법 선택부분
        /// </summary>
        private void cmbOverwrite_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbOverwrite.Items.Count == 0)
            {
                return;
            }

            // The choice is saved under cmbOverwrite. Index 0 calls ChangeBold(false) and any
            // other index calls ChangeBold(true).
            m_cfgForm.SetValue("cmbOverwrite", cmbOverwrite.SelectedIndex.ToString());

            if (cmbOverwrite.SelectedIndex == 0)
                ChangeBold(false);
            else
                ChangeBold(true);
        }
        #region Methods

        /// <summary>
        /// 12/5 - 불러올 엑셀 파일 선택
        /// </summary>
        /// <returns>해당 경로의 파일이 존재하면 true 반환, False or Exception 발생시 false 반환</returns>
        private bool OpenFile()
        {
            string sInitialDirectory = string.Empty;

            try
            {
                OpenFileDialog dlg = new OpenFileDialog();
                // The setting holds the last full file path, so its directory is used. When that
                // folder no longer exists, the setting is cleared and the dialog opens at its
                // default location this time; an empty setting opens at the desktop.
                sInitialDirectory = Properties.Settings.Default.ImportExcelPath_Invoice;
                if (sInitialDirectory == "")
                {
                    // My documents가 저장될 수 있기 때문에...
                    dlg.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                }
                else
                {
                    if (System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(sInitialDirectory)))
                    {
                        dlg.InitialDirectory = System.IO.Path.GetDirectoryName(sInitialDirectory);
                    }
                    else
                    {
                        Properties.Settings.Default.ImportExcelPath_Invoice = string.Empty;
                        Properties.Settings.Default.Save();
                    }
                }

                dlg.DefaultExt = ".xls";                                        // Set default file extension
                dlg.Filter = "Excel file|*.xls;*.xlsx;*.xlsm";                  // Set filter

                bool? bResult = dlg.ShowDialog();

                // ShowDialog returns false on cancel, and null is also treated as no choice.
                if (bResult == false || bResult == null)
                {
                    return false;
                }

                // A chosen name that does not exist on disk shows a message and returns false.
                if (!System.IO.File.Exists(dlg.FileName))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04393);
                    return false;
                }

                txtPath.Text = dlg.FileName;
                if (txtPath.Text != "" || txtPath.Text != string.Empty)
                {
                    // The full file path is saved, which is why GetDirectoryName is applied when
                    // it is read back.
                    Properties.Settings.Default.ImportExcelPath_Invoice = txtPath.Text;
                    Properties.Settings.Default.Save();
                }
            }
            catch (Exception ex)
            {
                // Any exception from the dialog or the settings is shown, the controls are reset,
                // and false is returned so no refresh follows.
                MsgBox.ShowInformation(ex.Message);
                ResetControls();
                return false;
            }

            return true;
        }

        /// <summary>
        /// 12/5 - Control 초기화
        /// </summary>
        private void ResetControls()
        {
            txtPath.Text = string.Empty;
            cmbSheet.Items.Clear();
            dataGridExcel.ItemsSource = null;

            // Every MjComboBox under fieldComboBoxes loses its items, so no field mapping from the
            // old sheet remains.
            foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes))
            {
                cmb.ItemsSource = null;
            }

            RefreshDataCount();
            AddLog(Properties.Resources.Str04387);
        }

        /// <summary>
        /// 12/5 - 불러온 파일 갯수 카운팅
        /// </summary>
        private void RefreshDataCount()
        {
            if (this.dataGridExcel == null)
            {
                return;
            }

            // The count uses VisibleRowCount, so rows hidden by a filter are not counted; 1234
            // rows show as 1,234.
            this.txtDataCnt_top.Text = this.dataGridExcel.VisibleRowCount.ToString("#,##0");
        }

        /// <summary>
        /// 12/5 - 문제없이 진행 로그 처리
        /// </summary>
        /// <param name="_message">출력할 텍스트 정보</param>
        private void AddLog(string _message)
        {
            try
            {
                // Info entries leave row, column, header and label empty.
                ListViewLog log = new ListViewLog();
                log.logDateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                log.logMessage = _message;
                log.logExcelRow = string.Empty;
                log.logExcelColumn = string.Empty;
                log.logHeaderCaption = string.Empty;
                log.logComboBoxLabel = string.Empty;

                listViewLog.Items.Add(log);
                // The last item is scrolled into view so the newest entry stays visible. Any
                // exception is shown in a message box instead of propagating.
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 12/5 - 에러 시 Overload로 로그 처리
        /// </summary>
        /// <param name="_type">로그 타입</param>
        /// <param name="_rowIndex">그리드 rowIndex</param>
        /// <param name="_cmb">에러 발생 시 ComboBox</param>
        /// <param name="_sMsg">에러 발생 시 Message</param>
        private void AddLog(ImportErrorType _type, int _rowIndex, MjComboBox _cmb = null, string _sMsg = "")
        {
            try
            {
                string message = string.Empty;
                // Every type except TRANS reads the label from _cmb.Tag as a ComboBoxTag, so those
                // types need a combo. With a null _cmb the catch shows the exception message
                // instead of adding a log entry, and an unlisted type leaves the message empty.
                switch (_type)
                {
                    case ImportErrorType.DUPLICATION:
                        message = string.Format(Properties.Resources.Str04401, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.DATA:
                        message = string.Format(Properties.Resources.Str04396, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.DELV:
                        message = string.Format(@"[자료검사 오류] {0} 택배사 코드를 찾을수 없습니다.", ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.GAP:
                        message = string.Format(@"[자료검사 오류] 엑셀의 {0}이(가) 비어있습니다.", ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.TRANS:
                        message = @"[송장전송 오류] " + _sMsg;
                        break;
                }

                ListViewLog log = new ListViewLog();
                log.logDateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                log.logMessage = message;
                // The row is shown one-based: _rowIndex 0 is logged as 1.
                log.logExcelRow = (_rowIndex + 1).ToString();
                log.logExcelColumn = _cmb == null ? string.Empty : _cmb.SelectedIndex.ToString();
                // The combo's SelectedIndex also serves as the column index into dataGridExcel, so
                // the caption logged is the header of the Excel column mapped to that field.
                log.logHeaderCaption = _cmb == null ? string.Empty : dataGridExcel.Columns[_cmb.SelectedIndex].HeaderCaption.ToString();
                log.logComboBoxLabel = _cmb == null ? string.Empty : ((ComboBoxTag)_cmb.Tag).label;

                listViewLog.Items.Add(log);
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }
        #endregion
    }
}

/*
 * Lists open production-request quantities that exceed current stock and turns the rows the user
 * selects into stock-move records. On load, the filter combo boxes and the product finder are set
 * up. Once the window is rendered, view permission is checked and a query runs. The query builds
 * one SQL string that unions a normal-production branch (makemode 0) with a reverse-production
 * branch (makemode 1) into m_dtTable, which backs dataGrid1. The transfer button counts the
 * selected rows that have a non-zero new_qty, inserts one stock_move row for each through
 * StockMoveTable, re-runs the query and brings the dispense management panel forward.
 */
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using System;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

namespace J3Main
{
    /// <summary>
    /// <para> 프로그램명	: 생산의뢰생산지시변환		</para>
    /// <para> 파일명		: MakeProdDispense2ManageUC.xaml.cs  </para>
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class MakeProdDispense2ManageUC : MdiChildCommon
    {
        #region ========== 기본 DataTable 변수 ==========

        /// <summary>
        /// Result of the last query and the grid's ItemsSource; each query disposes it and replaces
        /// it, and MakeOutValid treats null as "not queried yet".
        /// </summary>
        private DataTable m_dtTable;

        #endregion 기본 DataTable 변수

        #region ========== 기본 ConfigManager 변수 ==========

        /// <summary>
        /// 폼의 설정관리자를 관리합니다.
        /// </summary>
        private IConfigManager m_cfgForm;

        /// <summary>
        /// 그리드의 설정관리자를 관리합니다.
        /// </summary>
        private IConfigManager m_cfgGrid;

        #endregion 기본 ConfigManager 변수

        /// <summary>
        /// Number of selected rows with a non-zero new_qty. btnMakeOrd2Out_Click resets it,
        /// MakeOutValid fills it, and MakeOut uses it as the progress maximum and as the expected
        /// success count.
        /// </summary>
        private double m_MakeOutCnt = 0;
        
        /// <summary>
        /// Empty table with the stock_move column layout, loaded by SetMakeEmptyTable; MakeOutDet
        /// clones its schema for each row it inserts, so it must be loaded before any MakeOutDet
        /// call.
        /// </summary>
        private DataTable m_SaveTable;

        public MakeProdDispense2ManageUC()
        {


            InitializeComponent();

            // 폼 및 그리드의 설정 정보를 관리합니다.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid configuration is keyed by the form configuration's ID, so m_cfgForm must
            // exist before this call.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        #region ==================== Form 이벤트 처리 ====================
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 부모로 부터 넘겨 받은 파라미터를 이용하여 초기화한다.
            if (LoadedCommon(m_cfgForm) == false)
            {
                // The return stops the rest of the setup from running against a window that is
                // already closing.
                Close();
                return;
            }
            
            // The query date range starts at today; the Query click raised in
            // Window_ContentRendered reads this range.
            this.dtpDate.ToDay();

            //상품검색창 코파스 / 일반 / 약식 여부 판단
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                // Which finder parameter type is assigned depends on two PC configuration flags:
                // the first flag wins, and otherwise the second picks between ProductFindWindow
                // and ProductInformalFindWindow. fbProduct_GotFocus repeats the same choice later.
                ProductDalvazoFindWindow.Params param = new ProductDalvazoFindWindow.Params();
                param.IsShowBoxData = false;
                param.IsShowSetData = false;
                param.IsAllowMultiSelect = true;
                param.IsMultiQtyView = false;
                this.fbProduct.Parms = param;
            }
            else
            {
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
                {
                    ProductFindWindow.Params param = new ProductFindWindow.Params();
                    param.IsShowBoxData = false;
                    param.IsShowSetData = false;
                    param.IsAllowMultiSelect = true;
                    param.IsMultiQtyView = false;
                    this.fbProduct.Parms = param;
                }
                else
                {
                    ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params();
                    param.IsShowBoxData = false;
                    param.IsShowSetData = false;
                    param.IsAllowMultiSelect = true;
                    param.IsMultiQtyView = false;
                    this.fbProduct.Parms = param;
                }
            }

            // 콤보박스
            // 콤보박스 생산카테고리
            FillComboBoxUtil.Fill(this.cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1),
                FillComboBoxUtil.TopItemType.ALL);

            // 콤보박스 발생지사업소
            FillComboBoxUtil.Fill(this.cmbOffice_in, OfficesTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL);

            // 콤보박스 의뢰지사업소
            FillComboBoxUtil.Fill(this.cmbOffice_out, OfficesTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL,
                GVar.LoginUser.OfficeCode);

            // 콤보박스 최초입고창고
            FillComboBoxUtil.Fill(this.cmbStoreHouses_in, StoreHousesTable.GetFillComboBoxData(int.Parse(this.cmbOffice_in.SelectedValue.ToString())),
                FillComboBoxUtil.TopItemType.ALL);

            // 콤보박스 이동창고
            FillComboBoxUtil.Fill(this.cmbStoreHouses_out, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode),
                FillComboBoxUtil.TopItemType.ALL);

            // Restores the checkbox state that chkNeedOnly_Click saved to the form configuration;
            // it defaults to checked when nothing is stored.
            chkNeedOnly.IsChecked = Convert.ToBoolean(m_cfgForm.GetValue("재고부족상품만조회", "True"));
            
            // Column setup runs last, after the combo boxes are filled.
            InitSpread();
        }

        private void InitSpread()
        {
            // Applies the saved grid layout from m_cfgGrid; Window_Closing writes it back with
            // MjSaveLayout.
            this.dataGrid1.SetMjStyle(m_cfgGrid, this);

            // 숫자 타입 컬럼
            this.dataGrid1.SetColumnTypeNumber("jego_qty", GVar.ConfigDB.OptQtyDecNum, true, false);
            // All four quantity columns use the database's quantity decimal setting, so stock,
            // required, shortage and editable transfer quantities display with the same precision.
            this.dataGrid1.SetColumnTypeNumber("soyo_qty", GVar.ConfigDB.OptQtyDecNum, true, false);
            this.dataGrid1.SetColumnTypeNumber("need_qty", GVar.ConfigDB.OptQtyDecNum, true, false);
            this.dataGrid1.SetColumnTypeNumber("new_qty", GVar.ConfigDB.OptQtyDecNum, true, false);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The permission check runs here rather than on load, so a user without view rights
            // sees the window close before any query runs.
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE) == false)
            {
                Close();
                return;
            }

            // 조회버튼 클릭
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Saves the form configuration and then the grid layout, so the next instance restores
        /// both.
        /// </summary>
        private void Window_Closing(object sender, global::DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);

            this.dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// Each shortcut acts only when no modifier key is held, and it marks the key handled so
        /// the focused control does not also process it.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // 조회: F5
            if (e.Key == Key.F5 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;
                return;
            }
            // 프린트: F7
            else if (e.Key == Key.F7 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnPrint);
                e.Handled = true;
                return;
            }
            // 엑셀: F8
            else if (e.Key == Key.F8 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnExcel);
                e.Handled = true;
                return;
            }
            //닫기
            else if (e.Key == Key.Escape && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnClose);
                e.Handled = true;
                return;
            }
        }
        #endregion

        #region ==================== 버튼 이벤트 처리 ====================
        #region ---------- 출력 ----------
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs its own permission, separate from the view permission checked when
            // the window opens.
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }
            // 그리드 출력
            MjDataGridPrintContent c = new MjDataGridPrintContent();
            // The printed page carries the window title, with the login user's office name on the
            // left.
            c.Header.Title = this.Title;
            c.Header.LeftText = GVar.LoginUser.OfficeName;
            c.IsLandscape = true;
            this.dataGrid1.PrintDialog(c, false);
        }
        #endregion
        #region ---------- 엑셀 ----------
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid as it is currently shown.
            GMod.ExportToExcel(this.dataGrid1);
        }
        #endregion
        #region ---------- 닫기 ----------
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion
        #region ---------- 조회 ----------
        /// <summary>
        /// Runs the union query and binds the result to the grid. The normal branch sums the
        /// remaining quantity (qty - makeqty) times w.unitqty for each product and storehouse pair,
        /// then subtracts current stock. For example, qty 10, makeqty 4, unitqty 2 gives soyo_qty
        /// 12; with stock 5, need_qty and new_qty are both 7.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            string sSql;
            sSql = GetSqlSelect();

            // This assignment replaces whatever the line above produced, so the SQL below is the
            // only text that runs.
            sSql = "SELECT";
            // The outer select wraps both branches as derived table "a" and turns makemode into a
            // display label.
            sSql = sSql + " case when a.makemode = 0 then '일반생산' ELSE '역생산' END AS makemodenm,";
            sSql = sSql + " a.makemode,";
            sSql = sSql + " a.pcode, a.pcode1, a.pname, a.norm, a.unit, a.ocode_o,";
            sSql = sSql + " a.oname_o, a.ocode_i, a.oname_i, a.scode_o,";
            sSql = sSql + " a.sname_o, a.scode_i, a.sname_i, a.jego_qty,";
            sSql = sSql + " a.soyo_qty,";
            sSql = sSql + " a.need_qty, ";
            sSql = sSql + " a.new_qty, a.packqty, a.bowlpackqty";
            sSql = sSql + " FROM";
            sSql = sSql + " (SELECT";
            sSql = sSql + " m.makemode,";
            sSql = sSql + " p.code AS pcode, p.code1 AS pcode1, p.name AS pname, p.norm, p.unit, w.ocode AS ocode_o,";
            sSql = sSql + " ow.comp_name AS oname_o, m.ocode AS ocode_i, om.comp_name AS oname_i, w.scode AS scode_o,";
            sSql = sSql + " sw.name AS sname_o, d.scode AS scode_i, sd.name AS sname_i,";
            // A missing stock_current row (LEFT JOIN) counts as zero stock.
            sSql = sSql + " IFNULL(i.qty, 0) AS jego_qty,";
            sSql = sSql + " SUM((d.qty - d.makeqty) * w.unitqty) AS soyo_qty,";
            sSql = sSql + " SUM((d.qty - d.makeqty) * w.unitqty) - IFNULL(i.qty, 0) AS need_qty,";
            // new_qty starts equal to need_qty; it is the editable column that MakeOut later
            // writes as the move quantity.
            sSql = sSql + " SUM((d.qty - d.makeqty) * w.unitqty) - IFNULL(i.qty, 0) AS new_qty, p.packqty, p.bowlpackqty";
            sSql = sSql + " FROM makeord_m AS m";
            sSql = sSql + " INNER JOIN makeord_d AS d ON(m.midx = d.midx)";
            sSql = sSql + " INNER JOIN makeord_w AS w ON(m.midx = w.midx AND d.seq = w.seq)";
            sSql = sSql + " INNER JOIN product_m AS p ON(p.code = w.pcode)";
            sSql = sSql + " INNER JOIN offices AS om ON(m.ocode = om.code)";
            sSql = sSql + " INNER JOIN offices AS ow ON(w.ocode = ow.code)";
            sSql = sSql + " INNER JOIN storehouses AS sd ON(d.scode = sd.code)";
            sSql = sSql + " INNER JOIN storehouses AS sw ON(w.scode = sw.code)";
            sSql = sSql + " INNER JOIN product_category AS pc ON(p.prod_cate_code = pc.code)";
            // In the normal branch, stock is looked up for the product in the request's storehouse
            // (d.scode) and office (m.ocode).
            sSql = sSql + " LEFT JOIN stock_current AS i ON(i.pcode = w.pcode AND i.scode = d.scode AND i.ocode = m.ocode)";
            sSql = sSql + " WHERE";
            // Only lines with quantity still left to make are considered.
            sSql = sSql + " d.qty - d.makeqty > 0";


            //기본적으로 의뢰지창고가 발생지창고와 다른 상품을 조회하는 것이며 체크박스에 따라 예외가 존재함.
            if (chkNeedOnly.IsChecked == true)
            { 
                // When the checkbox is set, rows whose source storehouse equals the requesting
                // storehouse are excluded; the reverse branch always applies this condition.
                sSql = sSql + " AND w.scode <> d.scode";
            }

            // Index 0 is the "ALL" top item, so a filter is added only when a specific entry is
            // chosen.
            if (cmbOffice_out.SelectedIndex > 0)
            {
                // ToSqlNumber turns a non-numeric value into NULL, and a comparison with NULL
                // matches no rows, so such a value empties this branch.
                sSql = sSql + " AND w.ocode = " + ToSqlNumber(cmbOffice_out.SelectedValue);
            }

            if (cmbStoreHouses_out.SelectedIndex > 0)
            {
                sSql = sSql + " AND w.scode = " + ToSqlNumber(cmbStoreHouses_out.SelectedValue);
            }

            if (cmbOffice_in.SelectedIndex > 0)
            {
                sSql = sSql + " AND m.ocode = " + ToSqlNumber(cmbOffice_in.SelectedValue);
            }

            if (cmbStoreHouses_in.SelectedIndex > 0)
            {
                sSql = sSql + " AND d.scode = " + ToSqlNumber(cmbStoreHouses_in.SelectedValue);
            }
            if (cmbProductCategory.SelectedIndex > 0)
            {
                // A prefix match on the category code, so a parent category also selects its
                // subcategories; the value comes from the @code2_sub parameter bound at
                // GetDataTable.
                sSql = sSql + " AND pc.code2 LIKE CONCAT(@code2_sub, '%')";
            }
            // BETWEEN includes both ends of the date range.
            sSql = sSql + string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);

            sSql = sSql + " AND m.makemode = 0";
            
            // i.qty is in GROUP BY, so each group carries a single stock value that can be
            // subtracted from the sum.
            sSql = sSql + " GROUP BY m.makemode, p.code, p.code1, p.name, p.norm, p.unit, i.qty, w.scode, d.scode, w.ocode, m.ocode,";
            sSql = sSql + " ow.comp_name, om.comp_name, sw.name, sd.name, p.packqty, p.bowlpackqty";
            // Keeps only groups whose required quantity exceeds stock; need_qty is therefore
            // always positive in this branch.
            sSql = sSql + " HAVING SUM((d.qty - d.makeqty) * w.unitqty) > IFNULL(i.qty, 0)";


            
            // UNION ALL keeps duplicate rows; both branches must list the same columns in the same
            // order.
            sSql = sSql + " UNION all";

            //역생산
            sSql = sSql + " SELECT";
            sSql = sSql + " m.makemode,";
            sSql = sSql + " p.code AS pcode, p.code1 AS pcode1, p.name AS pname, p.norm, p.unit,";
            // In the reverse branch the roles are swapped: the request header's office and
            // storehouse become the source (_o), and the makeord_w side becomes the target (_i).
            sSql = sSql + " m.ocode AS ocode_o,";
            sSql = sSql + " om.comp_name AS oname_o,";
            sSql = sSql + " w.ocode AS ocode_i,";
            sSql = sSql + " ow.comp_name AS oname_i,";
            sSql = sSql + " d.scode AS scode_o,";
            sSql = sSql + " sd.name AS sname_o,";
            sSql = sSql + " w.scode AS scode_i,";
            sSql = sSql + " sw.name AS sname_i,";
            sSql = sSql + " IFNULL(i.qty, 0) AS jego_qty,";
            // Reverse rows are not summed or scaled by unitqty; each remaining line quantity is
            // taken as it is.
            sSql = sSql + " (d.qty - d.makeqty) AS soyo_qty,";
            sSql = sSql + " (d.qty - d.makeqty) -IFNULL(i.qty, 0) AS need_qty,";
            sSql = sSql + " (d.qty - d.makeqty) -IFNULL(i.qty, 0) AS new_qty,";
            sSql = sSql + " p.packqty, p.bowlpackqty";
            sSql = sSql + " FROM makeord_m AS m";
            sSql = sSql + " INNER JOIN makeord_d AS d ON(m.midx = d.midx)";
            sSql = sSql + " INNER JOIN makeord_w AS w ON(m.midx = w.midx AND d.seq = w.seq)";
            // Subquery mp limits reverse rows to orders whose makeord_w office and storehouse pair
            // passes the same filters; it is grouped so that each pair appears only once for each
            // order.
            sSql = sSql + " INNER JOIN(SELECT m.midx, w.ocode, w.scode";
            sSql = sSql + " FROM makeord_m AS m";
            sSql = sSql + " INNER JOIN makeord_d AS d ON (m.midx = d.midx)";
            sSql = sSql + " INNER JOIN makeord_w AS w ON(m.midx = w.midx AND d.seq = w.seq)";
            sSql = sSql + " WHERE";
            sSql = sSql + " 1 = 1";

            if (cmbOffice_out.SelectedIndex > 0)
            {
                // Because of the swapped roles, the "out" filters apply to m and d here, while in
                // the normal branch they apply to w.
                sSql = sSql + " AND m.ocode = " + ToSqlNumber(cmbOffice_out.SelectedValue);
            }

            if (cmbStoreHouses_out.SelectedIndex > 0)
            {
                sSql = sSql + " AND d.scode = " + ToSqlNumber(cmbStoreHouses_out.SelectedValue);
            }

            if (cmbOffice_in.SelectedIndex > 0)
            {
                sSql = sSql + " AND w.ocode = " + ToSqlNumber(cmbOffice_in.SelectedValue);
            }

            if (cmbStoreHouses_in.SelectedIndex > 0)
            {
                sSql = sSql + " AND w.scode = " + ToSqlNumber(cmbStoreHouses_in.SelectedValue);
            }
            sSql = sSql + string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);

            sSql = sSql + " AND m.makemode = 1";
            
            sSql = sSql + " GROUP BY m.midx, w.ocode, w.scode) AS mp ON w.midx = m.midx AND w.ocode = mp.ocode AND w.scode = mp.scode";
            sSql = sSql + " INNER JOIN product_m AS p ON(p.code = d.pcode)";
            sSql = sSql + " INNER JOIN offices AS om ON(m.ocode = om.code)";
            sSql = sSql + " INNER JOIN offices AS ow ON(w.ocode = ow.code)";
            sSql = sSql + " INNER JOIN storehouses AS sd ON(d.scode = sd.code)";
            sSql = sSql + " INNER JOIN storehouses AS sw ON(w.scode = sw.code)";
            sSql = sSql + " INNER JOIN product_category AS pc ON(p.prod_cate_code = pc.code)";
            // Stock is checked in the target storehouse and office on the makeord_w side, for the
            // product of the request line.
            sSql = sSql + " LEFT JOIN stock_current AS i ON(i.pcode = d.pcode AND i.scode = w.scode AND i.ocode = w.ocode)";
            sSql = sSql + " WHERE";
            sSql = sSql + " d.qty - d.makeqty > 0";
            sSql = sSql + " AND w.scode <> d.scode";
            if (cmbOffice_out.SelectedIndex > 0)
            {
                sSql = sSql + " AND m.ocode = " + ToSqlNumber(cmbOffice_out.SelectedValue);
            }

            if (cmbStoreHouses_out.SelectedIndex > 0)
            {
                sSql = sSql + " AND d.scode = " + ToSqlNumber(cmbStoreHouses_out.SelectedValue);
            }

            if (cmbOffice_in.SelectedIndex > 0)
            {
                sSql = sSql + " AND w.ocode = " + ToSqlNumber(cmbOffice_in.SelectedValue);
            }

            if (cmbStoreHouses_in.SelectedIndex > 0)
            {
                sSql = sSql + " AND w.scode = " + ToSqlNumber(cmbStoreHouses_in.SelectedValue);
            }
            sSql = sSql + string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);

            sSql = sSql + " AND m.makemode = 1";
            if (cmbProductCategory.SelectedIndex > 0)
            {
                sSql = sSql + " AND pc.code2 LIKE CONCAT(@code2_sub, '%')";
            }
            // The row-level shortage test that plays the role of the normal branch's HAVING,
            // because this branch does not aggregate.
            sSql = sSql + " AND(d.qty - d.makeqty) > IFNULL(i.qty, 0)";
            sSql = sSql + " GROUP BY";
            sSql = sSql + " m.makemode, p.code, p.code1, p.name, p.norm, p.unit, i.qty, w.scode, d.scode, w.ocode,";
            // d.qty and d.makeqty are grouped, so lines with different remaining quantities stay
            // as separate rows.
            sSql = sSql + " m.ocode, ow.comp_name, om.comp_name, sw.name, sd.name, p.packqty, p.bowlpackqty, d.qty, d.makeqty";
            sSql = sSql + " ) AS a";
            // The ORDER BY applies to the combined result, so rows are sorted by source
            // storehouse, target storehouse and product code.
            sSql = sSql + " ORDER BY a.scode_o, a.scode_i, a.pcode";

            // The previous result is disposed before the new table is bound in its place.
            if (m_dtTable != null) m_dtTable.Dispose();
            
            // The category parameter is always bound; the SQL references it only when a category
            // was chosen.
            m_dtTable = GVar.Db.GetDataTable(sSql, new System.Data.Common.DbParameter[] {
                GVar.Db.CreateDbParameter("@code2_sub", Convert.ToString(cmbProductCategory.SelectedValue)) });
            this.dataGrid1.ItemsSource = m_dtTable;

            // An empty result shows a short floating message instead of leaving a silent empty
            // grid.
            if (this.m_dtTable.Rows.Count == 0)
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);

        }        
                
        private string GetSqlSelect()
        {
            string sSql = string.Empty;

            // Builds the select and join part of the normal-branch query with the same column
            // aliases and joins as btnQuery_Click, but without the makemode column or any WHERE
            // clause.
            sSql = "SELECT" +
                   " p.code as pcode, p.code1 as pcode1, p.name AS pname, p.norm, p.unit," +
                   " w.ocode AS ocode_o, ow.comp_name AS oname_o, " +
                   " m.ocode AS ocode_i, om.comp_name AS oname_i, " +
                   " w.scode AS scode_o, sw.name AS sname_o, " +
                   " d.scode AS scode_i, sd.name AS sname_i, " +
                   " IFNULL(i.qty,0) AS jego_qty, " +
                   " SUM((d.qty - d.makeqty) * w.unitqty) AS soyo_qty, " +
                   " SUM((d.qty - d.makeqty) * w.unitqty) - IFNULL(i.qty,0) AS need_qty, " +
                   " SUM((d.qty - d.makeqty) * w.unitqty) - IFNULL(i.qty,0) AS new_qty, " +
                   " p.packqty, p.bowlpackqty " +
                   " FROM " +
                   " makeord_m AS m " +
                   " INNER JOIN makeord_d AS d ON (m.midx = d.midx) " +
                   " INNER JOIN makeord_w AS w ON (m.midx = w.midx AND d.seq = w.seq) " +
                   " INNER JOIN product_m AS p ON (p.code = w.pcode) " +
                   " INNER JOIN offices AS om ON (m.ocode = om.code) " +
                   " INNER JOIN offices AS ow ON (w.ocode = ow.code) " +
                   " INNER JOIN storehouses AS sd ON (d.scode = sd.code) " +
                   " INNER JOIN storehouses AS sw ON (w.scode = sw.code) " +
                   " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code) " +
                   " LEFT JOIN stock_current AS i ON (i.pcode = w.pcode AND i.scode = d.scode AND i.ocode = m.ocode) ";

            return sSql;
        }


        private string GetSqlGroup()
        {
            string sSql = string.Empty;
            // Grouping and shortage condition matching the normal branch, without makemode in the
            // key.
            sSql = " GROUP BY " +
                   " p.code, p.code1, p.name, p.norm, p.unit, i.qty, " + 
                   " w.scode, d.scode, w.ocode, m.ocode, ow.comp_name, " +
                   " om.comp_name, sw.name, sd.name, p.packqty, p.bowlpackqty " +
                   " HAVING SUM((d.qty - d.makeqty) * w.unitqty) > IFNULL(i.qty, 0) ";

            return sSql;
        }

        /// <summary>
        /// SQL에 넣을 숫자 값을 만든다. 숫자가 아니면 NULL을 돌려준다.
        /// </summary>
        private static string ToSqlNumber(object _value)
        {
            decimal dValue;
            // Accepts an optional sign and decimal point with the invariant culture; thousands
            // separators, exponents and surrounding spaces fail the parse. For example, "12" gives
            // "12", "3.50" gives "3.50", and "1,000" or null gives "NULL".
            if (_value != null && decimal.TryParse(_value.ToString(), NumberStyles.Integer | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out dValue))
                return dValue.ToString(CultureInfo.InvariantCulture);

            return "NULL";
        }

        #endregion 조회

        #region ---------- 콤보박스 이벤트 ----------
        private void cmbOffice_out_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When no item was removed, this is the first selection set during filling, so the
            // dependent storehouse list is left as Window_Loaded filled it.
            if (e.RemovedItems.Count == 0) return;

            // 콤보박스 이동창고
            FillComboBoxUtil.Fill(this.cmbStoreHouses_out,
                StoreHousesTable.GetFillComboBoxData(int.Parse(this.cmbOffice_out.SelectedValue.ToString())),
                FillComboBoxUtil.TopItemType.ALL);
        }

        private void cmbStoreHouses_out_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same first-selection guard as the office handlers; nothing further is done.
            if (e.RemovedItems.Count == 0) return;
        }

        private void cmbOffice_in_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // 콤보박스 최초입고창고
            FillComboBoxUtil.Fill(this.cmbStoreHouses_in,
                StoreHousesTable.GetFillComboBoxData(int.Parse(this.cmbOffice_in.SelectedValue.ToString())),
                FillComboBoxUtil.TopItemType.ALL);
        }

        private void cmbStoreHouses_in_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
        }


        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // Opens the category picker in search mode; on OK, the chosen category drives the
            // combo box, and the grid is cleared so rows from the old filter are not shown.
            ProductCategoryPopUpWindow window = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            window.Owner = this.Owner;
            bool? ret = window.ShowDialog();
            if (ret == true)
            {
                this.cmbProductCategory.SelectedValue = window.Code2_Sub_Result;
                dataGrid1.ItemsSource = null;
            }
        }
        #endregion
        #endregion
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // Any product search result clears the grid, whether or not the search succeeded.
            dataGrid1.ItemsSource = null;
        }

        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            // Re-applies the finder choice from Window_Loaded in case the PC flags changed since
            // loading. The current parameter type is detected from ToString, which by default
            // returns the full type name with "+" for nested types, and it is replaced only when
            // it differs from the configured finder.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductDalvazoFindWindow.Params param = new ProductDalvazoFindWindow.Params();
                    param.IsShowBoxData = false;
                    param.IsShowSetData = false;
                    this.fbProduct.Parms = param;
                }
            }
            else
            {
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
                {
                    if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                    {
                        ProductFindWindow.Params param = new ProductFindWindow.Params();
                        param.IsShowBoxData = false;
                        param.IsShowSetData = false;
                        this.fbProduct.Parms = param;
                    }
                }
                else
                {
                    if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                    {
                        ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params();
                        param.IsShowBoxData = false;
                        param.IsShowSetData = false;
                        this.fbProduct.Parms = param;
                    }
                }
            }
        }

        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Ignores column changes that happen before initialization completes.
            if (this.IsInitialized == false) return;

            // Auto-advancing applies only to Enter navigation, so mouse clicks and Tab keep their
            // normal behavior.
            if (Keyboard.IsKeyDown(Key.Return) == false && this.dataGrid1.IsEnterKeyPressed == false) 
                return;

            // Any column other than new_qty is skipped, so pressing Enter moves between the
            // editable transfer quantities.
            if (IsTabStopColumn(e.NewColumn.FieldName) == false)
                dataview.MoveNextCell();
        }

        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Keeps row selection in step with the current row.
            this.dataGrid1.RowChangedSelection(e);
        }

        /// <summary>
        /// NextCell() 호출에 포함할 컬럼을 결정한다.
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            // new_qty is the only tab-stop column.
            return (_fieldName == "new_qty");
        }

        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            // 편집모드로 편집가능한 셀로 포커스 이동
            if (m_dtTable != null && m_dtTable.Rows.Count == 1)
            {
                if (this.dataview.ActiveEditor == null)
                    dataview.ShowEditor();
            }
        }

        private void btnMakeOrd2Out_Click(object sender, RoutedEventArgs e)
        {
            // The counter is reset before validation recounts it; a value left from an earlier run
            // would inflate the target count.
            m_MakeOutCnt = 0;

            if (MakeOutValid() == false) return;

            MakeOut();
        }

        private bool MakeOutValid()
        {
            // Null means no query has run yet.
            if (this.m_dtTable == null)
            {
                MessageBox.Show(Properties.Resources.Str08311, Properties.Resources.Str01055);
                return false;
            }
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str08312, Properties.Resources.Str01055);
                return false;
            }

            // Counts only rows with a non-zero new_qty; both positive and negative values count.
            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                for (int i = 0; i < dataGrid1.SelectedItems.Count; i++)
                {
                    DataRow nRow = ((DataRowView)this.dataGrid1.SelectedItems[i]).Row;

                    // Rows with a zero transfer quantity are not counted as targets, and MakeOut
                    // skips them.
                    if (GMod.ConvertToDouble(nRow["new_qty"].ToString()) != 0)
                        m_MakeOutCnt++;
                }
            }

            // A selection made up only of zero quantities is rejected before any table is loaded
            // or any progress dialog is shown.
            if (m_MakeOutCnt == 0)
            {
                MessageBox.Show(Properties.Resources.Str08313, Properties.Resources.Str01055);
                return false;
            }

            return true;
        }
        
        private void MakeOut()
        {
            // Counts rows whose insert succeeded; compared with m_MakeOutCnt at the end.
            double iCnt = 0;
            DataRow nRow;

            // Must run before the loop, because MakeOutDet clones m_SaveTable.
            SetMakeEmptyTable();

            ProgressDialog pd = new ProgressDialog();
            // The progress maximum is the count of non-zero rows, and Increase is called once
            // for each of them.
            pd.Show(this.Owner, Properties.Resources.Str08314, m_MakeOutCnt);

            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                for (int i = 0; i < this.dataGrid1.SelectedItems.Count; i++)
                {
                    nRow = ((DataRowView)this.dataGrid1.SelectedItems[i]).Row;

                    // Uses the same zero test as MakeOutValid, so the rows processed here match
                    // the count shown in the dialog.
                    if (GMod.ConvertToDouble(nRow["new_qty"].ToString()) == 0)
                        continue;

                    // 출고내역 SAVE함수
                    if (MakeOutDet(nRow) == true)
                        iCnt++;

                    // The progress bar advances for each processed row, including failed inserts.
                    pd.Increase();
                }
            }

            pd.Close();
            
            // When every insert succeeds, only a brief floating note is shown; any failure shows a
            // modal box with the success count.
            if (m_MakeOutCnt == iCnt)
                MjWpfForms.FloatMsg.Show("※ 처리대상 " + m_MakeOutCnt.ToString() + "건 중 " + iCnt.ToString() + "건 성공", this, false, 1000);
            else
                MessageBox.Show("※ 처리대상 " + m_MakeOutCnt.ToString() + "건 중 " + iCnt.ToString() + "건 성공", "확인");

            if (m_MakeOutCnt > 0)
            {
                // Re-querying refreshes the grid so the remaining shortages reflect the new moves,
                // and then the dispense screen is brought up.
                ControlsUtil.PerformClick(this.btnQuery);

                // 이동오더 생성화면으로 이동
                MoveMakeProdDispens();
            }
        }

        private bool MakeOutDet(DataRow _nRow)
        {
            DataTable dtTable = null;
            StockMoveTable sTable = new StockMoveTable(GVar.Db);

            // Only the schema is copied, giving a fresh table for each row.
            dtTable = m_SaveTable.Clone();
            DataRow nRow = sTable.GetNewRow(dtTable);
            // The move date comes from the output date picker, not from the query's date range.
            nRow["dealdate"] = this.dtpOutdate.DateTime.ToString("yyyy-MM-dd");
            nRow["ocode_o"] = _nRow["ocode_o"];
            nRow["ocode_i"] = _nRow["ocode_i"];
            nRow["scode_o"] = _nRow["scode_o"];
            nRow["scode_i"] = _nRow["scode_i"];
            nRow["pcode"] = _nRow["pcode"];
            // The possibly edited new_qty becomes the move quantity, with the source and target
            // taken from the grid row.
            nRow["qty"] = _nRow["new_qty"];
            nRow["remarks"] = "";
            // Every move created here uses movetype 1.
            nRow["movetype"] = 1;

            nRow["data_created"] = DateTime.Now;
            nRow["data_updated"] = DateTime.Now;
            nRow["data_creator"] = GVar.LoginUser.UserCode;
            nRow["data_updater"] = GVar.LoginUser.UserCode;

            double dProdQty      = 0;
            double dProdBoxQty   = 0;
            double dProdEaQty    = 0;
            double dProdBowlQty  = 0;

            int iPackQty = 0;
            int iBowlPackQty = 0;

            iPackQty = GMod.ConvertToInt(_nRow["packqty"].ToString());
            iBowlPackQty = GMod.ConvertToInt(_nRow["bowlpackqty"].ToString());

            dProdQty = GMod.ConvertToDouble(_nRow["new_qty"].ToString());

            // Splits the quantity into boxes, bowls and single units using the product's pack
            // sizes; when bowls are not in use, the bowl quantity stays 0.
            if (GVar.IsBowlUse == true)
                GMod.CalculateQtyToBox(dProdQty, iPackQty, iBowlPackQty, out dProdBoxQty, out dProdBowlQty, out dProdEaQty);
            else
                GMod.CalculateQtyToBox(dProdQty, iPackQty, out dProdBoxQty, out dProdEaQty);

            nRow["qty_box"] = dProdBoxQty;
            nRow["qty_bowl"] = dProdBowlQty;
            nRow["qty_ea"] = dProdEaQty;

            // The price is the product's buy price at the source office.
            nRow["price"] = GetBuyPrice(_nRow["pcode"].ToString(), _nRow["ocode_o"].ToString());

            // AcceptChanges runs before InsertRow; a false result from InsertRow makes this row
            // count as a failure.
            nRow.AcceptChanges();

            if (sTable.InsertRow(nRow, false) == false)
            {
                return false;
            }

            return true;
        }

        private void SetMakeEmptyTable()
        {
            string sSql = string.Empty;

            // The WHERE clause on nidx = -1 is meant to return no rows, so the result carries only
            // the stock_move column layout.
            sSql = "SELECT";
            sSql = sSql + " a.nidx, a.dealdate, a.ocode_o, a.ocode_i, a.scode_o, a.scode_i, a.pcode, ";
            sSql = sSql + " a.qty_box, a.qty_bowl, a.qty_ea, a.qty, a.price, a.remarks, a.movetype, ";
            sSql = sSql + " a.data_created, a.data_updated, a.data_creator, a.data_updater ";
            sSql = sSql + " FROM stock_move AS a ";
            sSql = sSql + " WHERE ";
            sSql = sSql + " a.nidx = -1 ";

            // The previous schema table is disposed before it is replaced.
            if (m_SaveTable != null) m_SaveTable.Dispose();
            m_SaveTable = GVar.Db.GetDataTable(sSql);
        }

        private double GetBuyPrice(string _pcode, string _ocode_o)
        {
            string sSql = string.Empty;
            // Both codes pass through ToSqlNumber, so a non-numeric code becomes NULL in the
            // comparison and matches no row.
            sSql = "SELECT buyprice FROM product_d WHERE pcode = " + ToSqlNumber(_pcode) + " AND ocode = " + ToSqlNumber(_ocode_o);

            return GMod.ConvertToDouble(GVar.Db.ExecuteScalar(sSql));
        }
        
        private void MoveMakeProdDispens()
        {
            MdiChildCommon mdiNew = null;

            // Looks for an open panel by its tag and creates one only if none exists; in either
            // case SetResult is called on it.
            mdiNew = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("MakeProdDispenseManageUC_", true);

            if (mdiNew != null)
            {
                ((CallaVel.MakeProdDispenseManageUC)mdiNew).SetResult();
                return;
            }
            else
            {
                // Creates the panel by reflection from its type name, shows it in the main window,
                // and then calls SetResult on it.
                mdiNew = Activator.CreateInstance(Type.GetType("CallaVel.MakeProdDispenseManageUC")) as MdiChildCommon;
                ((MainWindow)Application.Current.MainWindow).MdiChildShow(mdiNew);

                ((CallaVel.MakeProdDispenseManageUC)mdiNew).SetResult();
            }
        }

        private void chkNeedOnly_Click(object sender, RoutedEventArgs e)
        {
            // Stores the checkbox state as the string "True" or "False", which Window_Loaded reads
            // back with Convert.ToBoolean.
            if (chkNeedOnly.IsChecked == true)
            {
                m_cfgForm.SetValue("재고부족상품만조회", "True");
            }
            else
            {
                m_cfgForm.SetValue("재고부족상품만조회", "False");
            }
        }
    }
}

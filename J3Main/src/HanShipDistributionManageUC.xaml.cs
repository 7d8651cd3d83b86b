/*
 * Distributes approved sale-order quantities for one delivery date across two tabs. The first tab
 * sums order lines per product in dataGrid1 and lists that product's order lines in dataGrid2; the
 * second sums amounts per customer and s_nidx in dataGrid3 and lists their lines in dataGrid4.
 * Every query starts from the FROM/JOIN/WHERE fragment that GetCommonWhere builds from the date
 * picker, the customer combo and the login office. Edits to distribution_qty and the batch
 * distribute/cancel buttons both check out_tot_qty and approval_qty before writing each line
 * through UpdateDetail. Grid layouts and row heights are restored from config managers made in the
 * constructor and saved again on closing.
 */
#region USING

using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfControls;

using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;

#endregion

namespace J3Main
{
    /// <summary>
    /// HanShipDistributionManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class HanShipDistributionManageUC : MdiChildCommon
    {

        #region ==================== 클래스 변수


        /// <summary>
        /// Product-level summary bound to dataGrid1; replaced on every tab-0 query and checked for
        /// null by DistributionValid.
        /// </summary>
        DataTable m_dtMast1;

        /// <summary>
        /// Order lines of the selected product, bound to dataGrid2; after each edit its
        /// distribution_qty total is written back into m_dtMstRow1.
        /// </summary>
        DataTable m_dtDet1;

        /// <summary>
        /// The dataGrid1 row whose lines are shown; its pcode filters the detail query and its
        /// distribution_qty is overwritten by dataView2_CellValueChanged.
        /// </summary>
        DataRow m_dtMstRow1;

        /// <summary>
        /// Per customer and s_nidx amount summary bound to dataGrid3; replaced on every tab-1
        /// query.
        /// </summary>
        DataTable m_dtMast2;

        /// <summary>
        /// Order lines of the selected customer/s_nidx group, bound to dataGrid4.
        /// </summary>
        DataTable m_dtDet2;

        /// <summary>
        /// The dataGrid3 row whose ccode and s_nidx filter the dataGrid4 query.
        /// </summary>
        DataRow m_dtMstRow2;

        #endregion

        #region ==================== 폼변수 설정

        /// <summary>
        /// Form-level config; its ID prefixes the four grid configs and it stores the grid row
        /// heights.
        /// </summary>
        private IConfigManager m_cfgForm;

        private IConfigManager m_cfgGrid1;

        private IConfigManager m_cfgGrid2;

        private IConfigManager m_cfgGrid3;

        private IConfigManager m_cfgGrid4;

        #endregion

        #region ==================== DB개체

        SaleOrderMstTable m_dbObject = new SaleOrderMstTable(GVar.Db, BizMode.SALE);

        /// <summary>
        /// Detail-table object through which UpdateDetail writes every changed order line.
        /// </summary>
        SaleOrderDetTable m_dbObject_Det = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);

        #endregion

        #region ==================== 폼변수

        /// <summary>
        /// Read by dataGrid2_CurrentColumnChanged: while false, columns are skipped only when Enter
        /// drives the move; dataView2_GotFocus sets it back to false.
        /// </summary>
        private bool m_bFirstGridFocus1;

        private bool m_bFirstGridFocus2;

        /// <summary>
        /// When true, dataView2_CellValueChanged goes on even if the value did not change; it is
        /// cleared right after that check, so it covers one change only.
        /// </summary>
        private bool m_bForceCellValueChanged1 = false;

        private bool m_bForceCellValueChanged2 = false;

        #endregion


        #region ==================== 폼 초기화

        /// <summary>
        /// 생성자
        /// </summary>
        public HanShipDistributionManageUC()
        {
            InitializeComponent();

            // Form config is keyed by the runtime class name.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);

            // Each grid gets its own config ID, the form ID plus "_1" to "_4", so the four grids
            // keep separate layouts.
            m_cfgGrid1 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_1");
            m_cfgGrid2 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_2");
            m_cfgGrid3 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_3");   
            m_cfgGrid4 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_4");
        }

        /// <summary>
        /// 폼을 Load할 때 발생하는 이벤트
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails the screen closes before any control is filled or any
            // grid styled.
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }

            //드롭다운 가맹정
            FillComboBoxUtil.Fill(cmbAffCcode, OfficesTable.GetFillComboBoxData_ValriNor(), FillComboBoxUtil.TopItemType.ALL);
            
            //배송일
            dtpDate.DateTime = DateTime.Now;

            //스프레드 초기화
            InitSpread();
        }

        /// <summary>
        /// 스프레드 초기화
        /// </summary>
        void InitSpread()
        {
            // Each grid gets its context-menu style and decimal places before the saved row
            // heights are applied.
            InitSpread1();
            InitSpread2();
            InitSpread3();
            InitSpread4();

            // Heights are stored as strings with "0" as default; zero means the XAML height is
            // kept for that row.
            double d_RowHeight1 = (double)GMod.ConvertToDouble(m_cfgForm.GetValue("gridrow1Height", "0"));
            double d_RowHeight2 = (double)GMod.ConvertToDouble(m_cfgForm.GetValue("gridrow2Height", "0"));
            double d_RowHeight3 = (double)GMod.ConvertToDouble(m_cfgForm.GetValue("gridrow3Height", "0"));
            double d_RowHeight4 = (double)GMod.ConvertToDouble(m_cfgForm.GetValue("gridrow4Height", "0"));

            // Saved values are ActualHeight pixels but are reapplied as star weights, so they act
            // as proportions: saved 300 and 150 give a 2:1 split between the first two rows.
            if (d_RowHeight1 != 0)
            {
                gridrow1.Height = new GridLength(d_RowHeight1, GridUnitType.Star);
            }
            if (d_RowHeight2 != 0)
            {
                gridrow2.Height = new GridLength(d_RowHeight2, GridUnitType.Star);
            }
            if (d_RowHeight3 != 0)
            {
                gridrow3.Height = new GridLength(d_RowHeight3, GridUnitType.Star);
            }
            if (d_RowHeight4 != 0)
            {
                gridrow4.Height = new GridLength(d_RowHeight4, GridUnitType.Star);
            }
        }

        /// <summary>
        /// 스프레드 초기화(상품별)
        /// </summary>
        void InitSpread1()
        {
            #region Set Style

            // 스프레드에 마우스 우측버튼 메뉴 구성
            dataGrid1.SetMjStyle(m_cfgGrid1, this, MjDataGrid.MjDataGridStyle.VIEW);

            #endregion

            #region Decimal
            // Quantity, price and amount columns each take their decimal places from the DB
            // options; "deficiency" is the unbound column filled in
            // dataGrid1_CustomUnboundColumnData.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("approval_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("distribution_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("jegoqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("deficiency", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
            #endregion
        }

        /// <summary>
        /// 스프레드 초기화(상품별)
        /// </summary>
        void InitSpread2()
        {
            #region Set Style

            // 스프레드에 마우스 우측버튼 메뉴 구성
            dataGrid2.SetMjStyle(m_cfgGrid2, this, MjDataGrid.MjDataGridStyle.VIEW);

            #endregion

            #region Decimal
            // dataGrid2 shows only quantities, so only the quantity decimal setting applies.
            dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("approval_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("distribution_qty", GVar.ConfigDB.OptQtyDecNum);
            #endregion
        }


        /// <summary>
        /// 스프레드 초기화(주문별)
        /// </summary>
        void InitSpread3()
        {
            #region Set Style

            // 스프레드에 마우스 우측버튼 메뉴 구성
            dataGrid3.SetMjStyle(m_cfgGrid3, this, MjDataGrid.MjDataGridStyle.VIEW);

            #endregion

            #region Decimal
            // The per-customer summary carries only amount sums.
            dataGrid3.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid3.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid3.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
            #endregion
        }

        /// <summary>
        /// 스프레드 초기화(주문별)
        /// </summary>
        void InitSpread4()
        {
            #region Set Style

            // 스프레드에 마우스 우측버튼 메뉴 구성
            dataGrid4.SetMjStyle(m_cfgGrid4, this, MjDataGrid.MjDataGridStyle.VIEW);

            #endregion

            #region Decimal
            // dataGrid4 lines show both quantities and amounts, each with its own decimal setting.
            dataGrid4.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid4.SetColumnTypeNumber("approval_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid4.SetColumnTypeNumber("distribution_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid4.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid4.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid4.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
            #endregion
        }


        /// <summary>
        /// 폼이 모든 창이 그려지고 나서 비즈니스로직을 추가한다.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            //권한 체크
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                // Without view-or-use permission the screen closes as soon as it has rendered.
                Close();
                return;
            }


            // 본사 관리자외에는 접근 할 수 없음.
            if (GVar.LoginUser.OfficeCode != 1)
            {
                // Only office code 1 may stay; every query below also filters by this same office
                // code.
                MessageBox.Show("해당메뉴는 본사전용 메뉴입니다.", "확인");
                Close();
                return;
            }
        }

        /// <summary>
        /// 화면을 닫을 때 내 작업을 한 이후 닫도록 코드 추가
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Shared closing step runs first, then each grid writes its layout to its own config.
            ClosingCommon(m_cfgForm);              //폼 종료 온라인 보고 및 컨피그파일 저장
                       
            //컬럼그리드정의 저장
            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
            dataGrid3.MjSaveLayout();
            dataGrid4.MjSaveLayout();

            //그리드 row설정 저장
            SaveColumnDefinition();
        } 

        /// <summary>
        /// 화면에서 키를 누를경우의 이벤트를 처리한다.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2, F4, F5 and Esc act only with no modifier keys and go through PerformClick, so
            // the button handlers' permission checks still apply; Handled stops the key reaching
            // the grids. F3 is let through untouched.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;

                    ControlsUtil.PerformClick(btnDistribution);
                    e.Handled = true;
                    break;

                case Key.F4:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;

                    ControlsUtil.PerformClick(btnDistributionCancel);
                    e.Handled = true;
                    break;

                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;

                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;

                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;

                    ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                    break;

                case Key.F3:
                    break;
            }
        }


        #endregion


        #region ==================== 버튼 이벤트

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();//화면 닫기
        }

        /// <summary>
        /// 조회
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The query runs synchronously on the UI thread, so the wait cursor shows for its
            // whole length.
            Cursor = Cursors.Wait;

            RefreshSheet_Main();

            Cursor = Cursors.Arrow;
        }


        #endregion


        #region ==================== 일반 이벤트

        /// <summary>
        /// 선택한 가맹점이 변경된 경우
        /// </summary>
        private void cmbAffCcode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty when the combo gets its first selection during filling, so
            // only a real change by the user triggers a query.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            //조회
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// 날짜구분 콤보박스가 변경된 경우
        /// </summary>
        private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            //조회
            ControlsUtil.PerformClick(btnQuery);
        }


        #endregion


        #region ==================== 조회

        /// <summary>
        /// 조회처리
        /// </summary>
        void RefreshSheet_Main()
        {
            string sWHERE = string.Empty;

            // Only the visible tab is queried. Tab 0 needs the stock join for jegoqty and tab 1
            // the schedule join for sname; each master SELECT names those aliases, so the flags
            // must match it.
            if (myTabCtrl.SelectedIndex == 0)
            {
                //Common WHERE
                sWHERE = GetCommonWhere(true, false);
                
                //1그리드
                RefreshData_Mast1(sWHERE);
            }
            else if (myTabCtrl.SelectedIndex == 1)
            {
                //Common WHERE
                sWHERE = GetCommonWhere(false, true);

                //2그리드
                RefreshData_Mast2(sWHERE);
            }
        }

        /// <summary>
        /// 조회처리(Mast)_1그리드
        /// </summary>
        void RefreshData_Mast1(string _sWHERE, bool _bNoMsg = false)
        {
            // The grid is unbound before the query so stale rows are not shown while it runs.
            m_dtMast1 = null;

            //Grid Clear
            dataGrid1.ItemsSource = null;

            string sSQL = string.Empty;

            #region ==================== SELECT

            // One row per product: quantities and amounts are summed over all matching order
            // lines, price is averaged, a null distribution sum becomes 0 and jegoqty comes from
            // the stock join.
            sSQL = "SELECT";
            sSQL += " p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1,";
            sSQL += " d.pcode, d.pname, d.pnorm,";
            sSQL += " SUM(d.qty) AS qty, SUM(d.approval_qty) AS approval_qty,";
            sSQL += " IFNULL(SUM(d.distribution_qty), 0) AS distribution_qty,";
            sSQL += " SUM(s.qty) AS jegoqty,";            
            sSQL += " AVG(d.price) AS price, SUM(d.sup_amt) AS sup_amt,";
            sSQL += " SUM(d.vat) AS vat, SUM(d.tot_amt) AS tot_amt";

            #endregion

            sSQL += _sWHERE;

            #region ==================== GROUP ORDER

            // GROUP BY lists every non-aggregated column of the SELECT, and rows sort by product
            // name then spec.
            sSQL += " GROUP BY";
            sSQL += " p.code1, p.code2, p.pce_bcode1, d.pcode, d.pname, d.pnorm";

            sSQL += " ORDER BY d.pname, d.pnorm";

            #endregion

            if (m_dtMast1 != null) m_dtMast1.Dispose();
            m_dtMast1 = GVar.Db.GetDataTable(sSQL);

            dataGrid1.ItemsSource = m_dtMast1;


            //조회건수 출력
            if (!_bNoMsg)
            {
                // With _bNoMsg false an empty result shows the not-found message, otherwise the
                // grid view takes focus; batch refreshes pass true to suppress both.
                if (m_dtMast1.Rows.Count == 0)
                {
                    FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL, false);
                }
                else
                {
                    dataGrid1.View.Focus();
                }
            }
        }

        /// <summary>
        /// 마스터 행이 변경되었을때 디테일 조회
        /// </summary>
        void RefreshData_Det(DataRowView _rowv)
        {
            // Detail rows are cleared first, so a null row leaves dataGrid2 empty rather than
            // showing the previous product.
            ClearDetailGrids1();

            if (_rowv == null)
            {
                return;
            }

            // Kept so dataView2_CellValueChanged can write the new distribution total back to this
            // master row.
            m_dtMstRow1 = _rowv.Row;

            string sWHERE = string.Empty;

            // The detail SELECT reads h.name but nothing from stock, so only the schedule join is
            // added.
            sWHERE = GetCommonWhere(false,true);

            RefreshData_Det_Sub(sWHERE);
        }

        /// <summary>
        /// 부분그리드 지우기
        /// </summary>
        void ClearDetailGrids1()
        {
            // Clear empties the rows but keeps the table bound to the grid.
            if (m_dtDet1 != null)
            {
                m_dtDet1.Clear();
            }
        }

        /// <summary>
        /// 조회처리(Det)
        /// </summary>
        void RefreshData_Det_Sub(string _sWHERE)
        {
            string sSQL = string.Empty;

            #region ==================== SELECT

            // One row per order line; midx and seq identify the line for GetOutTotQtyYn and
            // UpdateRow_Han.
            sSQL = "SELECT";
            sSQL += " d.midx, d.seq,";
            sSQL += " c.comp_name, m.approval_datatime,";
            sSQL += " IFNULL(h.name, '') AS sname,";
            sSQL += " d.qty, d.approval_qty,";
            sSQL += " IFNULL(d.distribution_qty,0) AS distribution_qty";

            #endregion

            sSQL += _sWHERE;

            // pcode is appended as a bare value, so the column is compared without quotes.
            sSQL += " AND d.pcode = " + m_dtMstRow1["pcode"].ToString();

            sSQL += " ORDER BY c.comp_name, d.midx, d.seq";


            // The previous detail table is disposed before it is replaced.
            if (m_dtDet1 != null) m_dtDet1.Dispose();
            m_dtDet1 = GVar.Db.GetDataTable(sSQL);

            dataGrid2.ItemsSource = m_dtDet1;
        }




        /// <summary>
        /// 조회처리(Mast)_2그리드
        /// </summary>
        void RefreshData_Mast2(string _sWHERE, bool _bNoMsg = false)
        {
            m_dtMast2 = null;

            //Grid Clear
            dataGrid3.ItemsSource = null;

            string sSQL = string.Empty;

            #region ==================== SELECT

            // Groups by customer and s_nidx; orders with a null s_nidx form their own group with
            // an empty sname.
            sSQL = "SELECT";
            sSQL += " m.ccode, c.comp_name, IFNULL(h.name, '') AS sname, m.s_nidx,";            
            sSQL += " SUM(d.sup_amt) AS sup_amt, SUM(d.vat) AS vat, SUM(d.tot_amt) AS tot_amt";

            #endregion

            sSQL += _sWHERE;

            #region ==================== GROUP ORDER

            sSQL += " GROUP BY";
            // The IFNULL expression is repeated in GROUP BY to match the SELECT list.
            sSQL += " m.ccode, c.comp_name, IFNULL(h.name, ''), m.s_nidx";

            sSQL += " ORDER BY c.comp_name";

            #endregion

            if (m_dtMast2 != null) m_dtMast2.Dispose();
            m_dtMast2 = GVar.Db.GetDataTable(sSQL);

            dataGrid3.ItemsSource = m_dtMast2;


            //조회건수 출력
            if (!_bNoMsg)
            {
                if (m_dtMast2.Rows.Count == 0)
                {
                    FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL, false);
                }
                else
                {
                    dataGrid3.View.Focus();
                }
            }
        }

        /// <summary>
        /// 마스터 행이 변경되었을때 디테일 조회
        /// </summary>
        void RefreshData_Det2(DataRowView _rowv)
        {
            // Same flow as RefreshData_Det, for the dataGrid3 selection.
            ClearDetailGrids2();

            if (_rowv == null)
            {
                return;
            }

            m_dtMstRow2 = _rowv.Row;

            string sWHERE = string.Empty;

            // The line SELECT uses neither stock nor schedule columns, so both optional joins are
            // left out.
            sWHERE = GetCommonWhere(false, false);

            RefreshData_Det_Sub2(sWHERE);
        }

        /// <summary>
        /// 부분그리드 지우기
        /// </summary>
        void ClearDetailGrids2()
        {
            if (m_dtDet2 != null)
            {
                m_dtDet2.Clear();
            }
        }

        /// <summary>
        /// 조회처리(Det)
        /// </summary>
        void RefreshData_Det_Sub2(string _sWHERE)
        {
            string sSQL = string.Empty;

            #region ==================== SELECT

            sSQL = "SELECT";
            sSQL += " d.midx, d.seq,";
            sSQL += " p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1,";
            sSQL += " d.pcode, d.pname, d.pnorm, d.qty, d.approval_qty, IFNULL(d.distribution_qty,0) AS distribution_qty,";
            sSQL += " d.price, d.sup_amt, d.vat, d.tot_amt";

            #endregion

            sSQL += _sWHERE;

            sSQL += " AND m.ccode = " + m_dtMstRow2["ccode"].ToString();

            // A null s_nidx arrives as DBNull, whose ToString is empty; SQL "= NULL" matches
            // nothing, so that group needs "IS NULL".
            if (m_dtMstRow2["s_nidx"].ToString() == "")
            {
                sSQL += " AND m.s_nidx is null";
            }
            else
            {
                sSQL += " AND m.s_nidx = " + m_dtMstRow2["s_nidx"].ToString();
            }            

            // Lines sort by product, then by order and line number.
            sSQL += " ORDER BY d.pname, d.pnorm, d.midx, d.seq";


            if (m_dtDet2 != null) m_dtDet2.Dispose();
            m_dtDet2 = GVar.Db.GetDataTable(sSQL);

            dataGrid4.ItemsSource = m_dtDet2;
        }
       

        /// <summary>
        /// 공통 WHERE절
        /// </summary>
        string GetCommonWhere(bool _bJegoYn, bool _bSchYn)
        {
            // Returns the FROM through WHERE part; callers add extra AND terms, GROUP BY and ORDER
            // BY after it.
            string sWHERE = string.Empty;

            #region ==================== FROM & INNER JOIN

            sWHERE = " FROM sale_ord_m AS m";
            sWHERE += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx";
            sWHERE += " INNER JOIN customers AS c ON m.ccode = c.code";
            sWHERE += " INNER JOIN product_m AS p ON d.pcode = p.code";
            sWHERE += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";
            // The derived table limits customers to those linked from the login office in
            // ocustlink.
            sWHERE += " INNER JOIN (";
            sWHERE += " SELECT a.ccode FROM ocustlink AS a";
            sWHERE += " WHERE";
            sWHERE += " a.ocode_from = " + GVar.LoginUser.OfficeCode.ToString();
            sWHERE += " ) AS o ON c.code = o.ccode";

            // LEFT joins keep order lines that have no stock row or no schedule; their columns
            // come back null.
            if (_bJegoYn)
            {
                sWHERE += " LEFT JOIN stock_current AS s ON s.pcode = p.code AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }
            if (_bSchYn)
            {
                sWHERE += " LEFT JOIN han_schedules_ord_m AS h ON m.s_nidx = h.nidx";
            }

            #endregion

            // Only orders delivered on the picker's day; the date is already a yyyy-MM-dd string
            // when formatted in.
            sWHERE += string.Format(" WHERE m.deliverydate = '{0:yyyy-MM-dd}'", dtpDate.DateTime.ToString("yyyy-MM-dd"));

            // Index 0 is the ALL item added by the combo fill, so it applies no customer filter.
            if (cmbAffCcode.SelectedIndex > 0)
            {
                sWHERE += " AND m.ccode = " + cmbAffCcode.SelectedValue.ToString();
            }

            // Only ship-approved orders for the login office are included.
            sWHERE += " AND m.ship_approval = 1";

            sWHERE += " AND m.ocode = " + GVar.LoginUser.OfficeCode.ToString();

            return sWHERE;
        }


        #endregion


        #region ==================== 기타 함수
        /// <summary>
        /// Stores the first two rows' ActualHeight as strings; InitSpread reapplies them as star
        /// weights on the next open.
        /// </summary>
        void SaveColumnDefinition()
        {
            m_cfgForm.SetValue("gridrow1Height", gridrow1.ActualHeight.ToString());
            m_cfgForm.SetValue("gridrow2Height", gridrow2.ActualHeight.ToString());
        }
        #endregion


        #region ==================== DataGrid Event
        /// <summary>
        /// 마스터그리드의 CurrentItemChanged 이벤트
        /// </summary>
        private void dataGrid1_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            // Selection is synced first; when no row is current the detail grid is emptied instead
            // of queried.
            dataGrid1.RowChangedSelection(e);

            if (e.NewItem == null)
            {
                ClearDetailGrids1();
                return;
            }

            // A non-DataRowView item becomes null through "as" and is handled in RefreshData_Det
            // as no selection.
            RefreshData_Det(e.NewItem as DataRowView);
        }

        /// <summary>
        /// 마스터그리드의 CustomUnboundColumnData 이벤트
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            // Only value reads are served. deficiency = jegoqty minus approval_qty, DBNull counted
            // as 0: stock 10 and approved 12 give -2; no stock row and approved 5 give -5.
            if (!e.IsGetData)
                return;

            switch (e.Column.FieldName)
            {
                case "deficiency":
                    {
                        double dApprovalQty = 0; //승인수량
                        double dJegoQty = 0; //재고수량

                        if (e.GetListSourceFieldValue("approval_qty") != DBNull.Value)
                        {
                            dApprovalQty = double.Parse(e.GetListSourceFieldValue("approval_qty").ToString());
                        }
                        if (e.GetListSourceFieldValue("jegoqty") != DBNull.Value)
                        {
                            dJegoQty = double.Parse(e.GetListSourceFieldValue("jegoqty").ToString());
                        }

                        e.Value = dJegoQty - dApprovalQty; //재고부족분                                               

                        break;
                    }                
            }
        }

        private void dataGrid2_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            // Nothing is skipped while the control is still initializing.
            if (this.IsInitialized == false)
                return;

            // Unless the first-focus flag is set or Enter is pressed, ordinary navigation such as
            // mouse or Tab is left alone.
            if (!m_bFirstGridFocus1 && !(Keyboard.IsKeyDown(Key.Return) || dataGrid2.IsEnterKeyPressed))
                return;

            // Under Enter any column other than distribution_qty is skipped with MoveNextCell, so
            // the editable column is where Enter lands.
            if (!IsTabStopColumn(e.NewColumn.FieldName))
            {
                this.dataView2.MoveNextCell();
            }
        }

        /// <summary>
        /// 디테일그리드의 CurrentItemChanged 이벤트
        /// </summary>
        private void dataGrid2_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            // Only keeps the selection in step; no further grid depends on this row.
            dataGrid2.RowChangedSelection(e);
        }

        /// <summary>
        /// 디테일그리드의 IsTabStopColumn 이벤트
        /// </summary>
        bool IsTabStopColumn(string _fieldName)
        {
            // distribution_qty is the only editable stop, in both detail grids.
            bool rtn;

            if (_fieldName == "distribution_qty")
            {
                rtn = true;
            }
            else
            {
                rtn = false;
            }

            return rtn;
        }

        /// <summary>
        /// 디테일그리드(상품별)의 배분수량이 변경된 경우
        /// </summary>
        private void dataView2_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // Without INPUT permission nothing is validated or written.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT))
                return;

            object cellVal = e.Value;
            double dApprovalQty = 0.0;

            DataRow row = ((DataRowView)e.Row).Row;

            // A cleared cell (DBNull) gets the column type's non-null default from
            // GetDbNotNullValue and is put back into the row, so the parse below always has a
            // value.
            if (cellVal == DBNull.Value)
            {
                cellVal = GVar.Db.GetDbNotNullValue(m_dtDet1.Columns[e.Column.FieldName].DataType);
                row[e.Column.FieldName] = cellVal;
            }

            // An unchanged value ends the handler unless the force flag asks for the update
            // anyway.
            if (e.OldValue == cellVal || e.OldValue.Equals(cellVal))
            {
                if (!m_bForceCellValueChanged1)
                    return;
            }

            m_bForceCellValueChanged1 = false;

            int iRowIdx = dataGrid2.GetListIndexByRowHandle(e.RowHandle);

            // The line is read again from the DB; if it is gone or already shipped, RejectChanges
            // restores the row's original values.
            if (this.GetOutTotQtyYn(row))
            {
                MessageBox.Show("출고처리된 자료는 수정불가합니다.", "확인");
                row.RejectChanges();
                return;
            }

            // The cast requires approval_qty to be a double column in m_dtDet1.
            dApprovalQty = (double)row["approval_qty"];

            // With 5 approved, entering 6 is rejected and the row restored; entering 5 or less
            // goes on.
            if (double.Parse(cellVal.ToString()) > dApprovalQty)
            {
                MessageBox.Show("출고수량은 승인수량보다 같거나 작아야 합니다.", "확인");
                row.RejectChanges();
                return;
            }            

            // A pending proposed version is committed so UpdateRow_Han sees the edited value.
            if (row.RowState == DataRowState.Unchanged && row.HasVersion(DataRowVersion.Proposed))
            {
                row.EndEdit();
            }

            //디테일 업데이트
            if (!this.UpdateDetail(row))
            {
                // If the DB write fails the row reverts, so grid and DB stay in step.
                row.RejectChanges();
                return;
            }

            //마스터 출고수량 합
            double dTotSum = 0;
            // The product's distribution total is summed over all its loaded lines: lines of 2 and
            // 3 give 5 in the master row; AcceptChanges keeps that row unmodified.
            dTotSum = double.Parse(m_dtDet1.Compute("SUM(distribution_qty)", string.Empty).ToString());

            m_dtMstRow1["distribution_qty"] = dTotSum;
            m_dtMstRow1.AcceptChanges();
        }

        /// <summary>
        /// 마스터그리드의 CurrentItemChanged 이벤트
        /// </summary>
        private void dataGrid3_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            // Same as the dataGrid1 handler, driving dataGrid4 from the selected customer group.
            dataGrid3.RowChangedSelection(e);

            if (e.NewItem == null)
            {
                ClearDetailGrids2();
                return;
            }

            RefreshData_Det2(e.NewItem as DataRowView);
        }

        /// <summary>
        /// 마스터그리드의 CustomUnboundColumnData 이벤트
        /// </summary>
        private void dataGrid3_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            // Only the value-read guard exists; no unbound value is supplied for dataGrid3.
            if (!e.IsGetData)
                return;
        }

        private void dataGrid4_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            if (this.IsInitialized == false)
                return;

            // Same Enter-only skipping as dataGrid2, using m_bFirstGridFocus2.
            if (!m_bFirstGridFocus2 && !(Keyboard.IsKeyDown(Key.Return) || dataGrid4.IsEnterKeyPressed))
                return;

            if (!IsTabStopColumn(e.NewColumn.FieldName))
            {
                this.dataView4.MoveNextCell();
            }
        }

        /// <summary>
        /// 디테일그리드의 CurrentItemChanged 이벤트
        /// </summary>
        private void dataGrid4_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            dataGrid4.RowChangedSelection(e);
        }

        /// <summary>
        /// 디테일그리드(주문별)의 배분수량이 변경된 경우
        /// </summary>
        private void dataView4_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // Same checks and write as dataView2_CellValueChanged, against m_dtDet2; the dataGrid3
            // summary holds only amounts and is not touched, so it changes only on the next query.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT))
                return;

            object cellVal = e.Value;
            double dApprovalQty = 0.0;

            DataRow row = ((DataRowView)e.Row).Row;

            if (cellVal == DBNull.Value)
            {
                cellVal = GVar.Db.GetDbNotNullValue(m_dtDet2.Columns[e.Column.FieldName].DataType);
                row[e.Column.FieldName] = cellVal;
            }

            if (e.OldValue == cellVal || e.OldValue.Equals(cellVal))
            {
                if (!m_bForceCellValueChanged2)
                    return;
            }

            m_bForceCellValueChanged2 = false;

            int iRowIdx = dataGrid4.GetListIndexByRowHandle(e.RowHandle);

            if (this.GetOutTotQtyYn(row))
            {
                MessageBox.Show("출고처리된 자료는 수정불가합니다.", "확인");
                row.RejectChanges();
                return;
            }

            dApprovalQty = (double)row["approval_qty"];

            if (double.Parse(cellVal.ToString()) > dApprovalQty)
            {
                MessageBox.Show("출고수량은 승인수량보다 같거나 작아야 합니다.", "확인");
                row.RejectChanges();
                return;
            }

            if (row.RowState == DataRowState.Unchanged && row.HasVersion(DataRowVersion.Proposed))
            {
                row.EndEdit();
            }

            //디테일 업데이트
            if (!this.UpdateDetail(row))
            {
                row.RejectChanges();
                return;
            }
        }

        /// <summary>
        /// DataView4 그리드 포커스 받을 경우
        /// </summary>
        private void dataView4_GotFocus(object sender, RoutedEventArgs e)
        {
            // On focus an editor opens on the current cell if none is active, so typing goes
            // straight into distribution_qty; the first-focus flag is cleared.
            if (m_dtDet2 != null && this.dataView4.ActiveEditor == null)
            {
                dataView4.ShowEditor();
            }

            m_bFirstGridFocus2 = false;
        }

        /// <summary>
        /// DataView4 에디터 셀 실행될 경우
        /// </summary>
        private void dataview4_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            // SelectAll is queued on the dispatcher so it runs after the editor has finished
            // showing, and typed input replaces the whole old value.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        #region ==================== 출고여부 체크
        /// <summary>
        /// True means the line must not change: the query returned no table, the line no longer
        /// exists, or out_tot_qty is nonzero. The check reads the DB, not the grid copy, so a
        /// shipment recorded after the last query is still seen.
        /// </summary>
        bool GetOutTotQtyYn(DataRow _dtRow)
        {
            string sSQL = string.Empty;
            DataTable dtMast = null;

            sSQL = "SELECT a.out_tot_qty FROM sale_ord_d AS a";
            sSQL += " WHERE";
            sSQL += " a.midx = " + _dtRow["midx"].ToString();
            sSQL += " AND a.seq = " + _dtRow["seq"].ToString();

            dtMast = GVar.Db.GetDataTable(sSQL, true, true);

            if (dtMast == null)
            {
                return true;
            }
            else if (dtMast.Rows.Count == 0)
            {
                return true;
            }
            else
            {
                if (double.Parse(dtMast.Rows[0]["out_tot_qty"].ToString()) != 0)
                {
                    return true;
                }
            }

            return false;


        }
        #endregion


        bool UpdateDetail(DataRow _dtRow)
        {
            // Passes the row with the argument 1 to UpdateRow_Han and returns its result
            // unchanged.
            if (!m_dbObject_Det.UpdateRow_Han(_dtRow, 1))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// DataView2 그리드 포커스 받을 경우
        /// </summary>
        private void dataView2_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtDet1 != null && this.dataView2.ActiveEditor == null)
            {
                dataView2.ShowEditor();
            }

            m_bFirstGridFocus1 = false;
        }

        /// <summary>
        /// DataView2 에디터 셀 실행될 경우
        /// </summary>
        private void dataview2_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        #region ==================== 일괄처리

        /// <summary>
        /// 일괄배분처리
        /// </summary>
        private void btnDistribution_Click(object sender, RoutedEventArgs e)
        {
            // Distributing needs INPUT permission; the tab index selects which master grid's
            // selection is used.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT))
                return;

            int iSelType = 0; //일괄처리타입

            if (myTabCtrl.SelectedIndex == 0)
            {
                iSelType = 0;
            }
            else if (myTabCtrl.SelectedIndex == 1)
            {
                iSelType = 1;
            }

            // _iType 0 means distribute, 1 means cancel.
            DistributionProc(0, iSelType);
        }

        /// <summary>
        /// 일괄배분취소
        /// </summary>
        private void btnDistributionCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling needs DEL permission rather than INPUT.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL))
                return;

            int iSelType = 0; //일괄처리타입

            if (myTabCtrl.SelectedIndex == 0)
            {
                iSelType = 0;
            }
            else if (myTabCtrl.SelectedIndex == 1)
            {
                iSelType = 1;
            }

            this.DistributionProc(1, iSelType);
        }

        /// <summary>
        /// 일괄처리
        /// </summary>
        void DistributionProc(int _iType, int _iSelType)
        {
            // Flow: validate the selection, confirm, run TotalDistribution_Main per selected
            // master row under a progress dialog, then reload both masters if any row succeeded.
            if (!this.DistributionValid(_iType, _iSelType))
            {
                return;
            }

            string sMessage = string.Empty;
            string sProgMsg = string.Empty;

            if (_iType == 0)
            {
                sMessage = "정말 선택한 주문자료를 [일괄배분] 처리를 하시겠습니까?\n배분되지 않는 승인수량을 기준으로 일괄처리됩니다.";
                sProgMsg = "일괄배분처리 진행중...";
            }
            else
            {
                sMessage = "정말 선택한 주문자료를 [일괄배분취소] 처리를 하시겠습니까?";
                sProgMsg = "일괄배분취소 진행중...";
            }            

            // Answering No stops before any row is touched.
            if (MsgBox.ShowYesNo(sMessage, "확인", false) == MessageBoxResult.No)
            {
                return;
            }

            double dCnt; //총회수
            int cnt = 0;
            // The selected row count sets the progress dialog's maximum, one step per master row.
            if (_iSelType == 0)
            {
                cnt = dataGrid1.SelectedItems.Count;
                dCnt = double.Parse(cnt.ToString());
            }
            else
            {
                cnt = dataGrid3.SelectedItems.Count;
                dCnt = double.Parse(cnt.ToString());
            }

            int iSucCnt = 0; //성공개수
            int iTotal = 0; //총카운트

            ProgressDialog progDlg = new ProgressDialog();
            progDlg.Show(this.Owner, sProgMsg, dCnt);

            if (_iSelType == 0)
            {
                foreach (DataRowView drv in dataGrid1.SelectedItems)
                {
                    DataRow row = drv.Row;

                    progDlg.Increase();

                    iTotal++;

                    // A master row counts as a success once its line query returned rows;
                    // TotalDistribution_Main skips shipped lines on its own.
                    if (TotalDistribution_Main(_iType, _iSelType, row))
                    {
                        iSucCnt++; //성공개수 증가
                    }
                }
            }
            else
            {
                foreach (DataRowView drv in dataGrid3.SelectedItems)
                {
                    DataRow row = drv.Row;

                    progDlg.Increase();

                    iTotal++;

                    if (TotalDistribution_Main(_iType, _iSelType, row))
                    {
                        iSucCnt++; //성공개수 증가
                    }
                }
            }

            // The dialog is closed before the completion message is shown.
            progDlg.Close();

            FloatMsg.Show("일괄자료처리를 완료하였습니다.", this, false);

            // Both tabs' masters are reloaded quietly (_bNoMsg true), with the same join flags as
            // RefreshSheet_Main.
            if (iSucCnt > 0)
            {
                this.Cursor = Cursors.Wait;

                string sWHERE = string.Empty;

                //Common WHERE
                sWHERE = GetCommonWhere(true, false);

                //1그리드
                RefreshData_Mast1(sWHERE, true);

                //Common WHERE
                sWHERE = GetCommonWhere(false, true);

                //2그리드
                RefreshData_Mast2(sWHERE, true);

                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// 일괄처리용 유효성체크
        /// </summary>
        bool DistributionValid(int _iType, int _iSelType)
        {
            // A null master table means that tab has not been queried yet.
            if (_iSelType == 0)
            {
                if (m_dtMast1 == null)
                {
                    MessageBox.Show("검색된 발주자료가 없습니다.", Properties.Resources.Str01055);
                    return false;
                }
                
                // At least one master row must be selected; the message names the action asked
                // for.
                if (dataGrid1.SelectedItems.Count == 0)
                {
                    if (_iType == 0)
                    {                        
                        MessageBox.Show("[일괄배분처리]를 실행 할 발주자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                    }
                    else
                    {
                        MessageBox.Show("[일괄배분취소]를 실행 할 발주자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                    }

                    return false;
                }
            }
            else
            {
                if (m_dtMast2 == null)
                {
                    MessageBox.Show("검색된 발주자료가 없습니다.", Properties.Resources.Str01055);
                    return false;
                }

                if (dataGrid3.SelectedItems.Count == 0)
                {
                    if (_iType == 0)
                    {
                        MessageBox.Show("[일괄배분처리]를 실행 할 발주자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                    }
                    else
                    {
                        MessageBox.Show("[일괄배분취소]를 실행 할 발주자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                    }

                    return false;
                }
            }         

            return true;
        }

        /// <summary>
        /// Loads the same lines the detail grid shows for one master row, plus out_tot_qty, and
        /// updates each unshipped line.
        /// </summary>
        bool TotalDistribution_Main(int _iType, int _iSelType, DataRow _nRow)
        {
            string sWHERE = string.Empty;
            string sSQL = string.Empty;

            DataTable dtShip = null;

            if (_iSelType == 0)
            {
                // Tab 0 filters by the row's pcode; the SELECT reads h.name, so the schedule join
                // is included.
                sWHERE = GetCommonWhere(false, true);

                #region ==================== SELECT

                sSQL = "SELECT";
                sSQL += " d.midx, d.seq,";
                sSQL += " c.comp_name, m.approval_datatime,";
                sSQL += " IFNULL(h.name, '') AS sname,";
                sSQL += " d.qty, d.approval_qty,";
                sSQL += " IFNULL(d.distribution_qty,0) AS distribution_qty, d.out_tot_qty";

                #endregion

                sSQL += sWHERE;

                sSQL += " AND d.pcode = " + _nRow["pcode"].ToString();

                sSQL += " ORDER BY c.comp_name, d.midx, d.seq";
            }
            else
            {
                // Tab 1 filters by ccode and s_nidx; the SELECT needs neither optional join.
                sWHERE = GetCommonWhere(false, false);

                #region ==================== SELECT

                sSQL = "SELECT";
                sSQL += " d.midx, d.seq,";
                sSQL += " p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1,";
                sSQL += " d.pcode, d.pname, d.pnorm, d.qty, d.approval_qty, IFNULL(d.distribution_qty,0) AS distribution_qty,";
                sSQL += " d.price, d.sup_amt, d.vat, d.tot_amt, d.out_tot_qty";

                #endregion

                sSQL += sWHERE;

                sSQL += " AND m.ccode = " + _nRow["ccode"].ToString();

                // A null s_nidx (empty ToString) needs IS NULL, as in RefreshData_Det_Sub2.
                if (_nRow["s_nidx"].ToString() == "")
                {
                    sSQL += " AND m.s_nidx is null";
                }
                else
                {
                    sSQL += " AND m.s_nidx = " + _nRow["s_nidx"].ToString();
                }

                sSQL += " ORDER BY d.pname, d.pnorm, d.midx, d.seq";
            }

            dtShip = GVar.Db.GetDataTable(sSQL);

            // No table or no lines returns false, which DistributionProc does not count as a
            // success.
            if (dtShip == null)
            {
                return false;
            }
            else if (dtShip.Rows.Count == 0)
            {
                return false;
            }

            foreach (DataRow row in dtShip.Rows)
            {
                // Only lines with out_tot_qty 0 change; shipped lines are left as they are. The
                // cast requires a double column.
                if ((double)row["out_tot_qty"] == 0)
                {
                    if (_iType == 0)
                    {
                        // Distribute sets the full approved quantity, e.g. approval 4 with 1
                        // already distributed becomes 4; cancel sets 0.
                        row["distribution_qty"] = row["approval_qty"]; //배분수량
                        row.AcceptChanges();                        
                    }
                    else
                    {
                        row["distribution_qty"] = 0; //배분수량
                        row.AcceptChanges();
                    }

                    // Each changed line is written on its own; the method still returns true for
                    // the master row.
                    UpdateDetail(row);                    
                }
            }
            return true;
        }


        #endregion
        #endregion
    }
}

/*
 * Builds a per-project profit report from sales and purchases, shown on two tabs: tab 0 breaks
 * each project down by customer and product, and tab 1 by product only. A query starts from the
 * query button, F5, or a change of tab, storehouse or rate formula. RefreshSheet picks getSQL or
 * getSQL2 by the active tab and loads the result into the shared m_dtTable. It then writes a
 * formatted profit rate into each row's balance column, using the formula chosen in cmbPriPCT,
 * binds the table to that tab's grid, and adds per-project subtotal and grand-total rows.
 * CalcAvgrate_Mast then recomputes the rate on rows flagged in isSubTotal from their summed
 * amounts, and extends subtotal labels with the project name and the employee its charge_code
 * points to. InitControls must run on load before any query, because it fills the combos and
 * finder parameters that the SQL builders read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjWpfForms;
using MjWpfControls;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class ProjectCustomerBalanceReportUC : MdiChildCommon
    {
        /// <summary>
        /// Result of the latest query, shared by RefreshSheet, CalcAvgrate_Mast and the grid
        /// handlers; it is replaced on each successful query and left unchanged when the query
        /// throws.
        /// </summary>
        private DataTable m_dtTable;

        #region private 멤버변수 정의부

        /// <summary>
        /// Customer finder settings; InitControls recreates this object and sets its office, and
        /// cmbOffice_SelectionChanged updates the office afterwards.
        /// </summary>
        private CustomersFindWindow.Params m_parm = new CustomersFindWindow.Params(""); //거래처찾기 창 파라미터
        /// <summary>
        /// Used only when the PC setting read in InitControls is false; it then becomes fbProduct's
        /// parameter object.
        /// </summary>
        private ProductFindWindow.Params m_parm_prod = new ProductFindWindow.Params(""); //상품명 찾기 창 파라미터
        /// <summary>
        /// Used instead of m_parm_prod when that PC setting is true.
        /// </summary>
        private ProductInformalFindWindow.Params m_parm_prodinfo = new ProductInformalFindWindow.Params(""); //상품명 찾기 창 파라미터(약식)
        /// <summary>
        /// Has no initializer, so it stays null until InitControls creates it and hands it to
        /// fbProject.
        /// </summary>
        private ProjectFindWindow.Params m_parm_project; //프로젝트 찾기 창 파라미터
        /// <summary>
        /// Its office is set in InitControls and again on every office change, and it is reassigned
        /// to fbEmployees each time.
        /// </summary>
        private EmployeesFindWindow.Params m_param_Employees = new EmployeesFindWindow.Params(""); //직원 찾기 창 파라미터

        /// <summary>
        /// Form settings, looked up by this class's type name in the constructor; LoadedCommon and
        /// ClosingCommon both need it.
        /// </summary>
        private IConfigManager m_cfgForm; //설정 모듈
        /// <summary>
        /// Grid settings, keyed by the form settings' ID, so they can only be read after m_cfgForm
        /// exists.
        /// </summary>
        private IConfigManager m_cfgGrid; //설정 모듈

        #endregion

        /*************************************************************************
        Function Name : ProjectCustomerBalanceReportUC
        Parameters : None
        Return value : None
        Discription : 프로젝트 거래처별 손익보고서 UC
        *************************************************************************/
        public ProjectCustomerBalanceReportUC()
        {
            // Must come first so the XAML controls exist before any later step touches them.
            InitializeComponent();

            // Fetched in the constructor because the Loaded and Closing handlers use it without a
            // null check.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name); // m_cfgForm를 가져옵니다.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID()); // m_cfg의 그리드 설정정보를 가져옵니다.
        }

        /*************************************************************************
        Function Name : MdiChildCommon_Loaded
        Parameters : sender, e
        Return value : void
        Discription : 화면 로드
        *************************************************************************/
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // A false result (common init or something in InitControls refused) closes the screen
            // before any query can run.
            if (!InitControls()) // InitControls() 시작부를 참조하세요
                Close();
        }

        /*************************************************************************
        Function Name : MdiChildCommon_Closing
        Parameters : sender, e
        Return value : void
        Discription : 화면 닫는 시점
        *************************************************************************/
        private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e)
        {
            // Common form settings are saved first, then each grid writes its own column layout.
            ClosingCommon(m_cfgForm); //공통적인 종료전 함수
            dataGrid1.MjSaveLayout(); //그리드 설정 정보 저장
            dataGrid2.MjSaveLayout(); //그리드 설정 정보 저장
        }

        /*************************************************************************
        Function Name : MdiChildCommon_PreviewKeyDown
        Parameters : sender, e
        Return value : void
        Discription : PreviewKeyDown(F5:새로고침)
        *************************************************************************/
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only a bare F5 refreshes; Ctrl+F5, Shift+F5 and similar combinations pass through
            // untouched.
            if (e.Key == Key.F5 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
                ControlsUtil.PerformClick(btnQuery); // 새로고침
        }

        /*************************************************************************
        Function Name : btnQuery_Click
        Parameters : sender, e
        Return value : void
        Discription : 조회 버튼 클릭
        *************************************************************************/
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The tab index decides which query runs and which grid receives the data: 0 runs
            // getSQL into dataGrid1, and any other value runs getSQL2 into dataGrid2.
            RefreshSheet(myTabCtrl.SelectedIndex);
        }

        /*************************************************************************
        Function Name : btnClose_Click
        Parameters : sender, e
        Return value : void
        Discription : 화면닫기 버튼 클릭
        *************************************************************************/
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close(); // 화면닫기
        }

        /*************************************************************************
        Function Name : searchManageBox_Query
        Parameters : sender, e
        Return value : void
        Discription : 조회 이벤트
        *************************************************************************/
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            // Routed through the button click, so a search from the box takes the same path as the
            // query button.
            ControlsUtil.PerformClick(btnQuery);
        }

        /*************************************************************************
        Function Name : InitControls
        Parameters : None
        Return value : Bool
        Discription : 컨트롤 초기화
        *************************************************************************/
        private bool InitControls()
        {
            // Returns false straight away when the common setup fails, which makes
            // MdiChildCommon_Loaded close the screen.
            if (!LoadedCommon(m_cfgForm)) //공통적인 초기화 함수, InitControls()보다 반드시 먼저 수행
                return false;

            // 사업장 초기화
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode); // 콤보박스에 사업장 내용을 추가
            // Non-admins stay locked to the office chosen by default (their login office); only
            // admins can switch or pick the ALL entry.
            if (GVar.LoginUser.IsAdmin == false)
                cmbOffice.IsEnabled = false;
           
            // The keys 0 to 3 line up with the switch cases in RefreshSheet and the if-chain in
            // CalcAvgrate_Det, so the order of these entries is the formula number.
            List<KeyValuePair<int, string>> PriPCTTypeList = new List<KeyValuePair<int, string>>//(매출,기초는 매출-매입,매출,매입)
            {
                new KeyValuePair<int , string>(0, Properties.Resources.Str06018),
                new KeyValuePair<int , string>(1, Properties.Resources.Str06022),
                new KeyValuePair<int , string>(2, Properties.Resources.Str06023),
                new KeyValuePair<int , string>(3, Properties.Resources.Str06025),
            };
            cmbPriPCT.ItemsSource = PriPCTTypeList;
            // Only a starting value: the assignment at the end of this method overrides it with
            // the stored per-user choice.
            cmbPriPCT.SelectedIndex = GVar.ConfigDB.OptProfitFormulaType;

            // Grid columns are formatted here, before any data is bound.
            InitSpread();

            // The office is read with int.Parse(SelectedValue.ToString()), so after the fill above
            // the combo must hold a selected numeric value.
            m_parm = new CustomersFindWindow.Params("");
            m_parm.Ocode = int.Parse(cmbOffice.SelectedValue.ToString()); // m_parm의 사업장 코드 지정
            m_parm.IsAllowMultiSelect = true; //다중선택 가능

            // The PC setting defaults to "False"; bool.Parse accepts only true or false text (any
            // case), so any other stored text throws here.
            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                m_parm_prod = new ProductFindWindow.Params("");
                m_parm_prod.IsAllowMultiSelect = true; //다중선택 가능
                m_parm_prod.IsAllowProdAddNew = false; //상품추가여부
                m_parm_prod.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
                fbProduct.Parms = m_parm_prod;
            }
            else
            {
                m_parm_prodinfo = new ProductInformalFindWindow.Params("");
                m_parm_prodinfo.IsAllowMultiSelect = true; //다중선택 가능
                m_parm_prodinfo.IsAllowProdAddNew = false; //상품추가여부
                m_parm_prodinfo.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
                fbProduct.Parms = m_parm_prodinfo;
            }
            // The project finder is always built with the current office and multi-select, and its
            // panel is forced visible.
            m_parm_project = new ProjectFindWindow.Params("");
            m_parm_project.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
            fbProject.Parms = m_parm_project;
            m_parm_project.IsAllowMultiSelect = true; //다중선택 가능
            pnlFbProject.Visibility = Visibility.Visible;

            // A direct cast, unlike the int.Parse calls above, so SelectedValue must be a boxed
            // int here.
            m_param_Employees.Ocode = (int)cmbOffice.SelectedValue;
            m_param_Employees.IsAllowMultiSelect = true; //다중 선택 가능
            fbEmployees.Parms = m_param_Employees;

            //창고
            FillComboBoxUtil.Fill(cmbStorehouses, StoreHousesTable.GetFillComboBoxData(m_parm.Ocode), FillComboBoxUtil.TopItemType.ALL, int.Parse(cmbOffice.SelectedValue.ToString()));

            // Restores the formula last saved by cmbPriPCT_SelectionChanged (under the same
            // ConfigDB key), defaulting to 0; a non-numeric stored value makes Convert.ToInt32
            // throw.
            cmbPriPCT.SelectedIndex = Convert.ToInt32(GVar.ConfigDB.GetValue("프로젝트별이익률", "0"));
            return true;
        }

        /*************************************************************************
        Function Name : InitSpread
        Parameters : 없음
        Return value : 없음
        Discription : 스프레드 컬럼 지정
        *************************************************************************/
        private void InitSpread()
        {
            // 1. 거래처별 조회
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.AUTO_WIDTH, MjDataGrid.CustomSummaryType.SUM);
            // Money columns use the amount decimal setting; the group summaries below are given
            // the quantity decimal setting.
            dataGrid1.SetColumnTypeNumber("sumbuy", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("sumsale", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("revenue", GVar.ConfigDB.OptAmtDecNum);
            // Both grids are set up the same way so that either tab shows per-group sums of
            // purchase, sale and revenue.
            dataGrid1.AddGroupSummary("sumbuy", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.AddGroupSummary("sumsale", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.AddGroupSummary("revenue", GVar.ConfigDB.OptQtyDecNum);

            // 2. 거래처-제품별 조회
            dataGrid2.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.AUTO_WIDTH, MjDataGrid.CustomSummaryType.SUM);
            dataGrid2.SetColumnTypeNumber("sumbuy", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.SetColumnTypeNumber("sumsale", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.SetColumnTypeNumber("revenue", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.AddGroupSummary("sumbuy", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.AddGroupSummary("sumsale", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.AddGroupSummary("revenue", GVar.ConfigDB.OptQtyDecNum);
        }

        /*************************************************************************
        Function Name : RefreshSheet
        Parameters : tabindex
        Return value : 없음
        Discription : 데이타 갱신
        *************************************************************************/
        private void RefreshSheet(int tabindex)
        {
            // 1. 필드 초기화
            dataGrid1.ItemsSource = null; // 스프레드에 데이터 새로고침
            // Both grids are emptied, not just the active one, so a tab never keeps data from an
            // earlier query with other filters.
            dataGrid2.ItemsSource = null;
            this.Cursor = Cursors.Wait;           

            string querySQL = string.Empty;
            // The dialog is created before the query, so every exit path below (error, no rows,
            // success) has to close it.
            WaitDialog myWaitDialog = new WaitDialog(Owner, Properties.Resources.Str04546); // Please wait...

            // Tab 0 gets the customer-level query; any other index gets the product-only query.
            if (tabindex == 0)
            {
                querySQL = getSQL();
            }
            else
            {
                querySQL = getSQL2();
            }

            try
            {
                // On failure m_dtTable keeps its previous table, while both grids stay empty
                // because they were cleared above.
                m_dtTable = GVar.Db.GetDataTable(querySQL);
            }
            catch (Exception ex)
            {
                // The cursor is reset and the dialog closed before reporting, so the error message
                // isn't shown under a wait state.
                this.Cursor = Cursors.Arrow;
                myWaitDialog.Close();
                GMod.ExceptionCommon(ex, true);
                return;
            }
            // Every row gets a display string in balance (the query returns it as an empty text
            // column), chosen by the formula index. A zero divisor gives "0%" instead of dividing.
            foreach (DataRow nRow in m_dtTable.Rows)
            {
                switch (cmbPriPCT.SelectedIndex)//매출 기준
                {
                    case 0:
                        // Formula 0 divides profit by sales: sale 200 and buy 150 give
                        // (200-150)/200*100 = 25, shown as "25%".
                        if (Convert.ToDouble(nRow["sumsale"]) != 0)
                        {
                            nRow["balance"] = (Math.Round((Convert.ToDouble(nRow["sumsale"]) - Convert.ToDouble(nRow["sumbuy"])) / Convert.ToDouble(nRow["sumsale"]) * 100, 2).ToString() + "%");
                        }
                        else
                        {
                            nRow["balance"] = "0%";
                        }
                        break;
                    case 1:
                        // Formula 1 divides profit by purchases: sale 200 and buy 150 give
                        // 50/150*100 = 33.333..., rounded to "33.33%".
                        if (Convert.ToDouble(nRow["sumbuy"]) != 0)
                        {
                            nRow["balance"] = (Math.Round(((Convert.ToDouble(nRow["sumsale"]) - Convert.ToDouble(nRow["sumbuy"])) / Convert.ToDouble(nRow["sumbuy"]) * 100), 2).ToString() + "%");
                        }
                        else
                        {
                            nRow["balance"] = "0%";
                        }
                        break;
                    case 2:
                        // Formula 2 divides sales by purchases: 200/150*100, rounded to "133.33%".
                        if (Convert.ToDouble(nRow["sumbuy"]) != 0)
                        {
                            nRow["balance"] = (Math.Round(((Convert.ToDouble(nRow["sumsale"]) / Convert.ToDouble(nRow["sumbuy"]) * 100)), 2).ToString() + "%");
                        }
                        else
                        {
                            nRow["balance"] = "0%";
                        }
                        break;
                    case 3:
                        // Formula 3 divides purchases by sales: 150/200*100 = "75%".
                        if (Convert.ToDouble(nRow["sumsale"]) != 0)
                        {
                            nRow["balance"] = (Math.Round(((Convert.ToDouble(nRow["sumbuy"]) / Convert.ToDouble(nRow["sumsale"]) * 100)), 2).ToString() + "%");
                        }
                        else
                        {
                            nRow["balance"] = "0%";
                        }
                        break;
                }
            }

            this.Cursor = Cursors.Arrow;

            // 2. 조회결과가 없으면 에러 표시
            if (m_dtTable.Rows.Count == 0)
            {
                this.Cursor = Cursors.Arrow;
                // An empty result only shows a notice; the grids stay empty and no total rows are
                // added.
                myWaitDialog.Close();
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO); //조회 결과 데이터가 없습니다.
                return;
            }
            myWaitDialog.Close();

            //1.기초 작업
            string[] arrGroupBy = null;
            // Subtotals break on the project key plus its name and charge employee name, so each
            // project gets one subtotal.
            arrGroupBy = (new[] { "pjcode", "pjname", "pjename" });

            
            //합계필드
            string[] arrSumFields = (new[] { "sumbuy", "sumsale", "revenue" });


            // The table is bound before the total rows are requested, and tab 0's label gets a
            // trailing space before the project text that ChangeSub appends.
            if (tabindex == 0)
            {
                dataGrid1.ItemsSource = m_dtTable; // 스프레드에 데이터 출력
                //소계
                if (m_dtTable.Rows.Count > 0)
                dataGrid1.AddSubTotalRowMutliIndicate(m_dtTable, arrGroupBy, arrSumFields, Properties.Resources.Str04549 + " ", "pjname");

                //총합계행
                dataGrid1.AddGrandTotalSummaryRow(m_dtTable, "", arrSumFields, Properties.Resources.Str04450, "pjname");

            }
            else
            {
                dataGrid2.ItemsSource = m_dtTable; // 스프레드에 데이터 출력
                //소계
                if (m_dtTable.Rows.Count > 0)
                dataGrid2.AddSubTotalRowMutliIndicate(m_dtTable, arrGroupBy, arrSumFields, Properties.Resources.Str04549, "pjname");

                //총합계행
                dataGrid2.AddGrandTotalSummaryRow(m_dtTable, "", arrSumFields, Properties.Resources.Str04450, "pjname");
            }

            // Called after the subtotal and grand-total calls, both of which were handed
            // m_dtTable, so its walk covers the table as they leave it.
            CalcAvgrate_Mast();
        }
        /*************************************************************************
        Function Name : CalcAvgrate_Mast
        Parameters : 
        Return value : 
        Discription : 합계값이 있는 행 구하기
        *************************************************************************/
        private void CalcAvgrate_Mast()
        {
            // The progress bar runs from zero to the table's row count and advances once per row,
            // including rows that are not recalculated.
            ProgressDialog progressDialog = new ProgressDialog();
            progressDialog.Show(Owner, Properties.Resources.Str06017, m_dtTable.Rows.Count);
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                // The flag is read through ToString and int.Parse, so every row must carry a
                // numeric isSubTotal value. Flag 1 rows get a new rate and a longer label, flag 2
                // rows only a new rate, and all other values are left as RefreshSheet set them.
                switch (int.Parse(m_dtTable.Rows[i]["isSubTotal"].ToString()))
                {
                    case 1:
                        CalcAvgrate_Det(m_dtTable.Rows[i]);
                        ChangeSub(m_dtTable, i);
                        break;
                    case 2:
                        CalcAvgrate_Det(m_dtTable.Rows[i]);
                        break;
                    default:
                        break;
                }
                progressDialog.Increase();
            }
            progressDialog.Close();
        }
        /*************************************************************************
        Function Name : ChangeSub
        Parameters : 
        Return value : 
        Discription : 소계 라인 프로젝트명 + 담당자명 표시
        *************************************************************************/
        private void ChangeSub(DataTable _dtTable, int index)
        {
            // The row before the flagged one is expected to be the last detail row of its group,
            // because its project and employee names are used; so index must be at least 1.
            var nRow = _dtTable.Rows[index];
            // Appends to the label already in pjname: a subtotal label L on a group whose last row
            // has pjname P1 and pjename E1 becomes "LP1/E1".
            nRow["pjname"] = nRow["pjname"]?.ToString() + _dtTable.Rows[index - 1]["pjname"]?.ToString() + "/" + _dtTable.Rows[index - 1]["pjename"]?.ToString();
        }
        /*************************************************************************
        Function Name : CalcAvgrate_Det
        Parameters : 
        Return value : 
        Discription : 이익율 계산
        *************************************************************************/
        private void CalcAvgrate_Det(DataRow _nRow)
        {
            //0 : 매출-기초 , 1 : 매출 , 2 : (-)값 ,3 : (1-(매입/매출))
            int Sumf = 1;
            double numF = 0;
            double numL = 0;
            double rate = 0;
            // Direct unboxing: sumsale and sumbuy must hold double values, and any other numeric
            // type or DBNull throws InvalidCastException.
            numF = (double)_nRow["sumsale"];
            numL = (double)_nRow["sumbuy"];
            // The sign of sumsale is applied to whatever rate comes out, so a negative sales total
            // flips the sign of the result.
            if (numF < 0)
            {
                Sumf = -1;
            }
            else
            {
                Sumf = 1;
            }

            // The same four formulas as in RefreshSheet, but applied to summed amounts and
            // multiplied by Sumf. For example, with formula 0, sale -200 and buy -150 give
            // (-50)/(-200)*100 = 25, and Sumf -1 turns it into -25, shown as "-25%".
            if (cmbPriPCT.SelectedIndex == 0) //본격식 기준
            {
                if (numF == 0)
                {
                    _nRow["balance"] = 0;
                }
                else
                {
                    rate = (numF - numL) / numF * 100.00;
                    _nRow["balance"] = (rate * Sumf);
                }

            }
            else if (cmbPriPCT.SelectedIndex == 1)//매출기준
            {
                if (numL == 0)
                {
                    _nRow["balance"] = 0;
                }
                else
                {
                    rate = (numF - numL) / numL * 100.00;
                    _nRow["balance"] = (rate * Sumf);
                }

            }
            else if (cmbPriPCT.SelectedIndex == 2)//(-)값
            {
                if (numL == 0)
                {
                    _nRow["balance"] = 0;
                }
                else
                {
                    rate = numF / numL * 100.00;
                    _nRow["balance"] = (rate * Sumf);
                }
            }
            else if (cmbPriPCT.SelectedIndex == 3)
            {
                if (numF == 0)
                {
                    _nRow["balance"] = 0;
                }
                else
                {
                    rate = numL / numF * 100.00;
                    _nRow["balance"] = (rate * Sumf);
                }
            }
            // Each branch above wrote a number (0 on a zero divisor), and here it is rounded to
            // two places and turned into a percent string, so 0 becomes "0%".
            if (_nRow["balance"] != DBNull.Value)
            {
                _nRow["balance"] = Math.Round(Convert.ToDouble(_nRow["balance"]), 2) + "%";
            }
            // The edit is committed so the rewritten total row doesn't count as a pending change
            // in the table.
            _nRow.AcceptChanges();
        }

        /*************************************************************************
        Function Name : EscapeSqlText
        Parameters : value
        Return value : String
        Discription : 쿼리 문자열 값 이스케이프
        *************************************************************************/
        private static string EscapeSqlText(string value)
        {
            // A null value is returned as null, with no exception.
            if (value == null)
                return value;
            // Backslashes are doubled first, then single quotes: a'b\c becomes a''b\\c. Only the
            // quoted text values in the builders below pass through here.
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /*************************************************************************
        Function Name : getSQL
        Parameters : None
        Return value : String
        Discription : 조회 쿼리 : 프로젝트별 거래처 조회
        *************************************************************************/
        private string getSQL()
        {
            string querySQL = string.Empty;

            // The outer SELECT sums the union of the sales branch (sumbuy 0) and the purchase
            // branch (sumsale 0). That gives each project, customer and product group both totals
            // in one row, with revenue = sales minus purchases. balance starts as empty text that
            // RefreshSheet fills.
            querySQL = "SELECT pj.pjcode, pj.pjname, pj.pjecode, pj.pjename, pj.ccode, pj.ctype, pj.comp_name, pj.pcode, pj.pcode1, pj.pname, pj.pnorm, SUM(pj.sumbuy) AS sumbuy, SUM(pj.sumsale) AS sumsale, (SUM(pj.sumsale) - SUM(pj.sumbuy)) AS revenue, '' AS balance";
            querySQL += " FROM(";
            // Sales branch: the purchase amount is a constant 0, so after the outer SUM only
            // purchase rows add to sumbuy.
            querySQL += "     SELECT c.code AS pjcode, c.const_name AS pjname, c.charge_code AS pjecode, e.name AS pjename, cu.code AS ccode, cu.biztype AS ctype, cu.comp_name AS comp_name, m.code AS pcode, m.code1 AS pcode1, m.name AS pname, m.norm AS pnorm, 0 AS sumbuy"; //판매리스트
            // Unchecked VAT box sums tot_amt; checked sums sup_amt. The purchase branch makes the
            // same choice, so both totals are on the same basis.
            if (chkVat.IsChecked == false)
            {
                querySQL += ", SUM(sd.tot_amt) AS sumsale";
            }
            else
            {
                querySQL += ", SUM(sd.sup_amt) AS sumsale";
            }
            querySQL += "     FROM constrt AS c";
            // The project is tied to customers through customer_x_constrt, and the sale master's
            // ccode must equal that linked customer. So only sales to customers linked to the
            // project are counted.
            querySQL += "     INNER JOIN customer_x_constrt AS cxc ON cxc.gcode = c.code";
            querySQL += "     INNER JOIN customers AS cu ON cu.code = cxc.ccode";
            querySQL += "     INNER JOIN sale_d AS sd ON c.code = sd.gcode";
            querySQL += "     INNER JOIN sale_m AS sm ON sd.midx = sm.midx AND sm.ccode = cu.code";
            querySQL += "     INNER JOIN product_m AS m ON sd.pcode = m.code";
            querySQL += "     INNER JOIN employees AS e ON e.code = c.charge_code";

            // Inclusive range on dealdate, taken as text from the date control's two fields and
            // embedded in quotes.
            querySQL += string.Format("     WHERE sm.dealdate BETWEEN '{0}' AND '{1}'", EscapeSqlText(dtpDate.Text1), EscapeSqlText(dtpDate.Text2));
            // Index 0 is the ALL entry added by FillComboBoxUtil, so a filter is added only for a
            // specific office; the storehouse combo follows the same rule.
            if (cmbOffice.SelectedIndex > 0)
            {
                querySQL += string.Format("     AND sm.ocode = {0}", cmbOffice.SelectedValue);
            }
            if (cmbStorehouses.SelectedIndex > 0)
            {
                querySQL += string.Format("     AND sd.scode = {0}", cmbStorehouses.SelectedValue);
            }


            // Filter order for each finder: a multi-selection is used if present; otherwise a
            // positive single code gives an equality test; otherwise typed text gives a LIKE test
            // with no added wildcards. A non-numeric Code makes int.Parse throw.
            if (fbEmployees.ResultMutiCode == "" || fbEmployees.ResultMutiCode == null)
            {
                if (fbEmployees.Code != string.Empty && int.Parse(fbEmployees.Code) > 0)
                    querySQL += " AND c.charge_code = " + fbEmployees.Code;
                else if (fbEmployees.Text != string.Empty)
                    querySQL += " AND e.name LIKE '" + EscapeSqlText(fbEmployees.Text) + "'";
            }
            else
            {
                // The multi-selection text is appended right after the column name, so it has to
                // carry its own comparison, such as an IN list.
                querySQL += string.Format(" AND c.charge_code  {0}", fbEmployees.ResultMutiCode);
            }

            if (fbProject.ResultMutiCode == "" || fbProject.ResultMutiCode == null)
            {
                if (fbProject.Code != string.Empty && int.Parse(fbProject.Code) > 0)
                    querySQL += " AND c.code = " + fbProject.Code;
                else if (fbProject.Text != string.Empty)
                    querySQL += " AND c.const_name LIKE '" + EscapeSqlText(fbProject.Text) + "'";
            }
            else
            {
                querySQL += string.Format(" AND c.code  {0}", fbProject.ResultMutiCode);
            }

            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    querySQL += " AND sd.pcode = " + fbProduct.Code;
                else if (fbProduct.Text != string.Empty)
                    querySQL += " AND sd.pname LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
            }
            else
            {
                querySQL += string.Format(" AND sd.pcode  {0}", fbProduct.ResultMutiCode);
            }
            // Inner grouping is per product, project and customer, matching the outer grouping
            // keys.
            querySQL += "     GROUP BY sd.pcode, sd.gcode, cu.code";
            // UNION ALL keeps the purchase rows even when they match sales rows exactly, so equal
            // amounts are not merged away before the outer SUM.
            querySQL += "     UNION ALL";
            querySQL += "     SELECT c.code AS pjcode, c.const_name AS pjname, c.charge_code AS pjecode, e.name AS pjename, cu.code AS ccode, cu.biztype AS ctype, cu.comp_name AS comp_name, m.code AS pcode, m.code1 AS pcode1, m.name AS pname, m.norm AS pnorm "; //구매리스트
            if (chkVat.IsChecked == false)
            {
                // Purchase branch: the mirror of the sales branch, with sales fixed at 0. The same
                // filters are repeated against the buy tables.
                querySQL += ", SUM(bd.tot_amt) AS sumbuy, 0 AS sumsale";
            }
            else
            {
                querySQL += ", SUM(bd.sup_amt) AS sumbuy, 0 AS sumsale";
            }
            querySQL += "     FROM constrt AS c";
            querySQL += "     INNER JOIN customer_x_constrt AS cxc ON cxc.gcode = c.code";
            querySQL += "     INNER JOIN customers AS cu ON cu.code = cxc.ccode";
            querySQL += "     INNER JOIN buy_d AS bd ON c.code = bd.gcode";
            querySQL += "     INNER JOIN buy_m AS bm ON bd.midx = bm.midx AND bm.ccode = cu.code";
            querySQL += "     INNER JOIN product_m AS m ON bd.pcode = m.code";
            querySQL += "     INNER JOIN employees AS e ON e.code = c.charge_code";

            querySQL += string.Format("     WHERE bm.dealdate BETWEEN '{0}' AND '{1}'", EscapeSqlText(dtpDate.Text1), EscapeSqlText(dtpDate.Text2));
            if (cmbOffice.SelectedIndex > 0)
            {
                querySQL += string.Format("     AND bm.ocode = {0}", cmbOffice.SelectedValue);
            }
            if (cmbStorehouses.SelectedIndex > 0)
            {
                querySQL += string.Format("     AND bd.scode = {0}", cmbStorehouses.SelectedValue);
            }

            if (fbEmployees.ResultMutiCode == "" || fbEmployees.ResultMutiCode == null)
            {
                if (fbEmployees.Code != string.Empty && int.Parse(fbEmployees.Code) > 0)
                    querySQL += " AND c.charge_code = " + fbEmployees.Code;
                else if (fbEmployees.Text != string.Empty)
                    querySQL += " AND e.name LIKE '" + EscapeSqlText(fbEmployees.Text) + "'";
            }
            else
            {
                querySQL += string.Format(" AND c.charge_code  {0}", fbEmployees.ResultMutiCode);
            }

            if (fbProject.ResultMutiCode == "" || fbProject.ResultMutiCode == null)
            {
                if (fbProject.Code != string.Empty && int.Parse(fbProject.Code) > 0)
                    querySQL += " AND c.code = " + fbProject.Code;
                else if (fbProject.Text != string.Empty)
                    querySQL += " AND c.const_name LIKE '" + EscapeSqlText(fbProject.Text) + "'";
            }
            else
            {
                querySQL += string.Format(" AND c.code  {0}", fbProject.ResultMutiCode);
            }

            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    querySQL += " AND bd.pcode = " + fbProduct.Code;
                else if (fbProduct.Text != string.Empty)
                    querySQL += " AND bd.pname LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
            }
            else
            {
                querySQL += string.Format(" AND bd.pcode {0}", fbProduct.ResultMutiCode);
            }
            // The purchase branch closes the derived table pj that the outer query groups.
            querySQL += "     GROUP BY bd.pcode, bd.gcode, cu.code) AS pj";
            // One output row per project, customer and product, holding both totals.
            querySQL += " GROUP BY pj.pjcode, pj.ccode, pj.pcode";
            // Rows come out by project, then customer biztype in descending order, then customer
            // and product. This keeps each project's rows together for the subtotal pass and puts
            // its last detail row just before its subtotal.
            querySQL += " ORDER BY pjcode, ctype DESC, ccode, pcode";

            return querySQL;
        }

        /*************************************************************************
        Function Name : getSQL2
        Parameters : None
        Return value : String
        Discription : 조회 쿼리 : 프로젝트별 제품별 조회
        *************************************************************************/
        private string getSQL2()
        {
            string querySQL = string.Empty;

            // Same sales-plus-purchases union as getSQL, but without customer columns, so each row
            // is one project and product.
            querySQL = "SELECT pj.pjcode, pj.pjname, pj.pjecode, pj.pjename, pj.pcode, pj.pcode1, pj.pname, pj.pnorm, SUM(pj.sumbuy) AS sumbuy, SUM(pj.sumsale) AS sumsale, (SUM(pj.sumsale) - SUM(pj.sumbuy)) AS revenue, '' AS balance";
            querySQL += " FROM(";
            querySQL += "     SELECT c.code AS pjcode, c.const_name AS pjname, c.charge_code AS pjecode, e.name AS pjename, m.code AS pcode, m.code1 AS pcode1, m.name AS pname, m.norm AS pnorm, 0 AS sumbuy"; //판매리스트
            if (chkVat.IsChecked == false)
            {
                querySQL += ", SUM(sd.tot_amt) AS sumsale";
            }
            else
            {
                querySQL += ", SUM(sd.sup_amt) AS sumsale";
            }
            querySQL += "     FROM constrt AS c";
            // Unlike getSQL there is no customer link, so all sales and purchases booked against
            // the project count, whoever the counterparty is.
            querySQL += "     INNER JOIN sale_d AS sd ON c.code = sd.gcode";
            querySQL += "     INNER JOIN sale_m AS sm ON sd.midx = sm.midx";
            querySQL += "     INNER JOIN product_m AS m ON sd.pcode = m.code";
            querySQL += "     INNER JOIN employees AS e ON e.code = c.charge_code";

            querySQL += string.Format("     WHERE sm.dealdate BETWEEN '{0}' AND '{1}'", EscapeSqlText(dtpDate.Text1), EscapeSqlText(dtpDate.Text2));
            if (cmbOffice.SelectedIndex > 0)
            {
                querySQL += string.Format("     AND sm.ocode = {0}", cmbOffice.SelectedValue);
            }
            if (cmbStorehouses.SelectedIndex > 0)
            {
                querySQL += string.Format("     AND sd.scode = {0}", cmbStorehouses.SelectedValue);
            }


            if (fbEmployees.ResultMutiCode == "" || fbEmployees.ResultMutiCode == null)
            {
                if (fbEmployees.Code != string.Empty && int.Parse(fbEmployees.Code) > 0)
                    querySQL += " AND c.charge_code = " + fbEmployees.Code;
                else if (fbEmployees.Text != string.Empty)
                    querySQL += " AND e.name LIKE '" + EscapeSqlText(fbEmployees.Text) + "'";
            }
            else
            {
                querySQL += string.Format(" AND c.charge_code  {0}", fbEmployees.ResultMutiCode);
            }

            if (fbProject.ResultMutiCode == "" || fbProject.ResultMutiCode == null)
            {
                if (fbProject.Code != string.Empty && int.Parse(fbProject.Code) > 0)
                    querySQL += " AND c.code = " + fbProject.Code;
                else if (fbProject.Text != string.Empty)
                    querySQL += " AND c.const_name LIKE '" + EscapeSqlText(fbProject.Text) + "'";
            }
            else
            {
                querySQL += string.Format(" AND c.code  {0}", fbProject.ResultMutiCode);
            }

            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    querySQL += " AND sd.pcode = " + fbProduct.Code;
                else if (fbProduct.Text != string.Empty)
                    querySQL += " AND sd.pname LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
            }
            else
            {
                querySQL += string.Format(" AND sd.pcode  {0}", fbProduct.ResultMutiCode);
            }
            // Inner and outer grouping are both per product and project.
            querySQL += "     GROUP BY sd.pcode, sd.gcode";
            querySQL += "     UNION ALL";
            querySQL += "     SELECT c.code AS pjcode, c.const_name AS pjname, c.charge_code AS pjecode, e.name AS pjename, m.code AS pcode, m.code1 AS pcode1, m.name AS pname, m.norm AS pnorm"; //구매리스트
            if (chkVat.IsChecked == false)
            {
                querySQL += ", SUM(bd.tot_amt) AS sumbuy, 0 AS sumsale";
            }
            else
            {
                querySQL += ", SUM(bd.sup_amt) AS sumbuy, 0 AS sumsale";
            }
            querySQL += "     FROM constrt AS c";
            querySQL += "     INNER JOIN buy_d AS bd ON c.code = bd.gcode";
            querySQL += "     INNER JOIN buy_m AS bm ON bd.midx = bm.midx";
            querySQL += "     INNER JOIN product_m AS m ON bd.pcode = m.code";
            querySQL += "     INNER JOIN employees AS e ON e.code = c.charge_code";

            querySQL += string.Format("     WHERE bm.dealdate BETWEEN '{0}' AND '{1}'", EscapeSqlText(dtpDate.Text1), EscapeSqlText(dtpDate.Text2));
            if (cmbOffice.SelectedIndex > 0)
            {
                querySQL += string.Format("     AND bm.ocode = {0}", cmbOffice.SelectedValue);
            }
            if (cmbStorehouses.SelectedIndex > 0)
            {
                querySQL += string.Format("     AND bd.scode = {0}", cmbStorehouses.SelectedValue);
            }

            if (fbEmployees.ResultMutiCode == "" || fbEmployees.ResultMutiCode == null)
            {
                if (fbEmployees.Code != string.Empty && int.Parse(fbEmployees.Code) > 0)
                    querySQL += " AND c.charge_code = " + fbEmployees.Code;
                else if (fbEmployees.Text != string.Empty)
                    querySQL += " AND e.name LIKE '" + EscapeSqlText(fbEmployees.Text) + "'";
            }
            else
            {
                querySQL += string.Format(" AND c.charge_code  {0}", fbEmployees.ResultMutiCode);
            }

            if (fbProject.ResultMutiCode == "" || fbProject.ResultMutiCode == null)
            {
                if (fbProject.Code != string.Empty && int.Parse(fbProject.Code) > 0)
                    querySQL += " AND c.code = " + fbProject.Code;
                else if (fbProject.Text != string.Empty)
                    querySQL += " AND c.const_name LIKE '" + EscapeSqlText(fbProject.Text) + "'";
            }
            else
            {
                querySQL += string.Format(" AND c.code  {0}", fbProject.ResultMutiCode);
            }

            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    querySQL += " AND bd.pcode = " + fbProduct.Code;
                else if (fbProduct.Text != string.Empty)
                    querySQL += " AND bd.pname LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
            }
            else
            {
                querySQL += string.Format(" AND bd.pcode  {0}", fbProduct.ResultMutiCode);
            }
            querySQL += "     GROUP BY bd.pcode, bd.gcode) AS pj";
            // One row per project and product, ordered so that each project's rows are contiguous
            // for subtotals.
            querySQL += " GROUP BY pj.pjcode, pj.pcode";
            querySQL += " ORDER BY pjcode, pcode";

            return querySQL;
        }

        /*************************************************************************
        Function Name : dataview_RowDoubleClick
        Parameters : sender, e
        Return value : void
        Discription : 그리드 상세 마우스 더블클릭 이벤트
        *************************************************************************/
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            switch (e.ChangedButton)
            {
                case MouseButton.Left: //마우스 왼쪽버튼이 눌러진 경우
                    break;

                case MouseButton.Right:
                    break;

                default:
                    break;
            }
        }

        /*************************************************************************
        Function Name : MdiChildCommon_ContentRendered
        Parameters : sender, e
        Return value : void
        Discription : 화면 오픈 직후
        *************************************************************************/
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // Permission is checked by this class's name once the content has rendered; without
            // view rights the screen closes before focus moves.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE)) 
            {
                Close();
                return;
            }

            dtpDate.Focus();
        }

        /*************************************************************************
        Function Name : dataGrid1_CurrentItemChanged
        Parameters : sender, e
        Return value : void
        Discription : 행 이동
        *************************************************************************/
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            if (m_dtTable == null || m_dtTable.Rows.Count < 1) return;
        }

        /*************************************************************************
        Function Name : cmbOffice_SelectionChanged
        Parameters : sender, e
        Return value : void
        Discription : 사업장 콤보박스 변경
        *************************************************************************/
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An event with no removed item (the first selection, while the combo is being filled)
            // is ignored.
            if (e.RemovedItems.Count == 0) return;
            m_parm.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
            // Only the customer and employee finder settings take the new office here; no query is
            // run.
            m_param_Employees.Ocode = (int)cmbOffice.SelectedValue;
            fbEmployees.Parms = m_param_Employees; //사원찾기
        }

        /*************************************************************************
        Function Name : cmbStorehouses_SelectionChanged
        Parameters : sender, e
        Return value : void
        Discription : 창고 콤보박스 변경
        *************************************************************************/
        private void cmbStorehouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // After the first selection, every storehouse change runs a query straight away.
            if (e.RemovedItems.Count == 0) return;
            ControlsUtil.PerformClick(btnQuery);
        }

        /*************************************************************************
        Function Name : cmbPriPCT_SelectionChanged
        Parameters : sender, e
        Return value : void
        Discription : 이익률 산출 콤보박스 변경
        *************************************************************************/
        private void cmbPriPCT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first selection made during setup is ignored, so it neither writes the setting
            // nor runs a query.
            if (e.RemovedItems.Count == 0) return;
            // Saves the chosen index under the key InitControls reads back, then re-queries,
            // because the balance strings are only computed while a table loads.
            GVar.ConfigDB.SetValue("프로젝트별이익률", cmbPriPCT.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        /*************************************************************************
        Function Name : dataview2_RowDoubleClick
        Parameters : sender, e
        Return value : void
        Discription : 그리드 상세 마우스 더블클릭 이벤트
        *************************************************************************/
        private void dataview2_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            switch (e.ChangedButton)
            {
                case MouseButton.Left: //마우스 왼쪽버튼이 눌러진 경우
                    break;

                case MouseButton.Right:
                    break;

                default:
                    break;
            }
        }

        /*************************************************************************
        Function Name : dataGrid2_CurrentItemChanged
        Parameters : sender, e
        Return value : void
        Discription : 행 이동
        *************************************************************************/
        private void dataGrid2_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            if (m_dtTable == null || m_dtTable.Rows.Count < 1) return;
        }

        /*************************************************************************
        Function Name : myTabCtrl_SelectionChanged
        Parameters : sender, e
        Return value : void
        Discription : 탭 변경
        *************************************************************************/
        private void myTabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Switching tabs re-queries because each tab uses its own SQL and grid, and
            // RefreshSheet clears the other grid.
            if (e.RemovedItems.Count == 0) return;
            ControlsUtil.PerformClick(btnQuery);
        }

        /*************************************************************************
        Function Name : fbEmployees_AfterFind
        Parameters : sender, succ
        Return value : void
        Discription : 직원찾기 이벤트
        *************************************************************************/
        private void fbEmployees_AfterFind(object sender, bool succ)
        {
        }

        /*************************************************************************  
        Function Name : fbProduct_AfterFind
        Parameters : sender, succ
        Return value : void
        Discription : 상품찾기 함수
        *************************************************************************/
        private void fbProduct_AfterFind(object sender, bool succ)
        {
        }

        /*************************************************************************  
        Function Name : btnExcel_Click
        Parameters : sender, e
        Return value : void
        Discription : 엑셀 버튼 클릭
        *************************************************************************/
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports whichever grid the active tab shows: index 0 exports dataGrid1 and any other
            // index exports dataGrid2.
            if (myTabCtrl.SelectedIndex == 0)
            {
                GMod.ExportToExcel(dataGrid1);
            }
            else
            {
                GMod.ExportToExcel(dataGrid2);
            }
        }
    }
}

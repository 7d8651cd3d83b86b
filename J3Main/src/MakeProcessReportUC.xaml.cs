/*
 * Shows a production-process progress report. Filter controls build a WHERE clause over production
 * orders and their process steps. The query result is pivoted so each order line becomes one grid
 * row, with a five-column band per process step, and the grid can be printed or exported. Query is
 * the hub: the button, F5 and almost every filter change raise its click, which runs RefreshSheet.
 * RefreshSheet resets the grid to its fixed columns, calls SearchOrd_Base to query and SetDtTable
 * to pivot, then adds as many bands as the highest step number kept in m_iMaxCnt. Filter choices
 * and the expander state are stored in the per-user form config and restored on load.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Windows.Threading;
using MjWpfForms;
using MjWpfControls;
using MjLib;
using MjLib.DB;
using MjLib.Email;
using J3Main.DbObject;
using J3Main.Modules;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Data;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports;

namespace J3Main
{
    /// <summary>
    /// MakeProcessReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class MakeProcessReportUC : MdiChildCommon
    {
        /// <summary>
        /// Pivoted result bound to the grid. It stays null until a query returns rows and is reset
        /// to null at the start of every refresh.
        /// </summary>
        private DataTable m_dtTable = null;
        /// <summary>
        /// Per-user form settings keyed by this class's name. They hold the remembered filter
        /// selections and the expander state, and are passed to LoadedCommon and ClosingCommon.
        /// </summary>
        private IConfigManager m_cfgForm = null;
        /// <summary>
        /// Grid layout settings looked up by the form config's ID, so m_cfgForm must be loaded
        /// first, as the constructor does.
        /// </summary>
        private IConfigManager m_cfgGrid = null;

        /// <summary>
        /// One customer-search parameter instance is kept, so an office change can update its
        /// office code and hand the same object back to fbCustomers.
        /// </summary>
        private CustomersFindWindow.Params m_parm_cust = null;
        /// <summary>
        /// Highest wseq in the last query result. SearchOrd_Base sets it, SetDtTable uses it to
        /// create data columns and RefreshSheet uses it to create grid bands, so both sides agree
        /// on the step count.
        /// </summary>
        private int m_iMaxCnt = 0;

        public MakeProcessReportUC()
        {
            this.InitializeComponent();

            // Both configs are read here, before Loaded fires, because Window_Loaded and
            // InitSpread depend on them.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_iMaxCnt = 0;
            m_parm_cust = new CustomersFindWindow.Params("");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //------------------------------
            // 폼 초기화
            //------------------------------
            if (LoadedCommon(m_cfgForm) == false)
            {
                // If common initialization fails, the form closes before any combo box or the grid
                // is set up.
                this.Close();
                return;
            }
            
            //------------------------------
            // 콤보박스 초기화
            //------------------------------
            if (GVar.ConfigDB.AddonOfficesDirector == true)				//영업소를 이동해서 자료관리(관리자만 권한)
            {
                // The two branches differ only in the second argument passed to
                // GetFillComboBoxData, chosen by the AddonOfficesDirector setting. Both preselect
                // the login user's office.
                FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);    // 영업소
            }
            else
            {
                FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);    // 영업소
            }

            //------------------------------
            // 대상 검색창 초기화
            //------------------------------
            m_parm_cust.IsAllowMultiSelect = true;
            // Customer search starts scoped to the login user's office; cmbOffice_SelectionChanged
            // changes this scope later.
            m_parm_cust.Ocode = GVar.LoginUser.OfficeCode;
            m_parm_cust.BizMode = BizMode.SALE;
            this.fbCustomers.Parms = m_parm_cust;

            // One of three product search windows is chosen from PC settings, and the first flag
            // that reads true wins. All three allow multi-select and hide per-item quantities.
            if (Boolean.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params parm = new ProductDalvazoFindWindow.Params("");

                parm.IsAllowMultiSelect = true;
                parm.IsMultiQtyView = false;

                this.fbProduct.Parms = parm;
            }
            else if (Boolean.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductInformalFindWindow.Params parm = new ProductInformalFindWindow.Params("");

                parm.IsAllowMultiSelect = true;
                parm.IsMultiQtyView = false;

                this.fbProduct.Parms = parm;
            }
            else
            {
                ProductFindWindow.Params parm = new ProductFindWindow.Params("");

                parm.IsAllowMultiSelect = true;
                parm.IsMultiQtyView = false;

                this.fbProduct.Parms = parm;
            }

            //------------------------------
            // 조회기간 초기화
            //------------------------------
            this.dtpDate.SelectedDate1 = this.dtpDate.SelectedDate1.AddDays(1 - this.dtpDate.SelectedDate1.Day);
            // With the line above, the range becomes a whole month. The start moves back Day-1
            // days to the 1st. The end goes one month ahead and then back by that date's day,
            // landing on the last day of its month: 15 March becomes 15 April, minus 15 days gives
            // 31 March.
            this.dtpDate.SelectedDate2 = this.dtpDate.SelectedDate2.AddMonths(1).AddDays(-this.dtpDate.SelectedDate2.AddMonths(1).Day);

            //------------------------------
            // 콤보박스 초기화
            //------------------------------
            FillComboBoxUtil.Fill(this.cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true,-1), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProductCategory", "-1"));									//제품분류

            //------------------------------
            // 상품차종 초기화
            //------------------------------
            FillComboBoxUtil.Fill(this.cmbMftType, MakeFtMstTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbMftType", "-1"));     //상품차종

            //------------------------------
            // 생산라인 초기화
            //------------------------------
            FillComboBoxUtil.Fill(this.cmbLine, MakeLineTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbLine", "-1"));           //생산라인

            //------------------------------
            // 확장 초기화
            //------------------------------
            this.expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", false.ToString()));

            //------------------------------
            // 스프레드 초기화
            //------------------------------
            InitSpread();
        }

        /// <summary>
        /// Applies the saved layout in view style and gives the four fixed quantity columns number
        /// formatting with the configured quantity decimals.
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None, true);

            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("mkqty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("t_badqty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("t_recyleqty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
        }

        /// <summary>
        /// Authority is checked once the content has rendered; without view rights the form closes
        /// before focus is set.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE) == false)
            {
                this.Close(); return;
            }

            this.dtpDate.Focus();
        }

        /// <summary>
        /// Saves the form settings, including filter values written by the selection handlers, and
        /// then the grid layout.
        /// </summary>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            //------------------------------
            // 폼 종료 처리
            //------------------------------
            ClosingCommon(m_cfgForm);

            this.dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// Shortcuts click the matching button only when no modifier key is held. They mark the key
        /// handled so controls further down the route do not also process it.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnQuery);
                        e.Handled = true;
                    };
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

                default:
                    break;
            }
        }

        /// <summary>
        /// Printing needs the (GV)PrintYn authority; without it an information message appears and
        /// nothing prints. The grid prints in landscape with the form title and the login user's
        /// office name in the header.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent settings = new MjDataGridPrintContent();

            settings.Header.Title = this.Title;
            settings.Header.LeftText = GVar.LoginUser.OfficeName;
            settings.IsLandscape = true;

            dataGrid1.PrintDialog(settings);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// A wait cursor is shown while RefreshSheet runs synchronously on the UI thread.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            RefreshSheet();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Rebuilds the grid on every query. It strips the dynamic columns and bands, runs
        /// SearchOrd_Base, adds one band of five columns per step up to m_iMaxCnt, and binds
        /// m_dtTable.
        /// </summary>
        private void RefreshSheet()
        {
            int i = 0;
            int iMaxCnt = 0;
            WaitDialog dlg = null;

            // The wait dialog stays open until after binding and is closed before any zero-rows
            // message.
            dlg = new WaitDialog(Application.Current.MainWindow, "생산공정 진행사항 조회중...");

            m_dtTable = null;

            // The grid is detached from the old table before its columns change, and m_dtTable is
            // cleared so that a query with no rows leaves it null.
            this.dataGrid1.ItemsSource = null;
            this.dataview.FormatConditions.Clear();

            this.dataGrid1.Columns.BeginUpdate();

            // Columns 0 to 13 are fixed and kept, and later columns are removed. iIndex_Col and
            // iIndex_Band keep their values from before the removal and seed the visible indexes
            // of the new bands and columns.
            int iIndex_Col = (this.dataGrid1.Columns.Count - 1);

            for (i = iIndex_Col; i > 13; i--)
            {
                this.dataGrid1.Columns.RemoveAt(i);
            }

            int iIndex_Band = (this.dataGrid1.Bands.Count - 1);

            // Every band except band 0 is removed.
            for (i = iIndex_Band; i > 0; i--)
            {
                this.dataGrid1.Bands.RemoveAt(i);
            }

            this.dataGrid1.Columns.EndUpdate();

            SearchOrd_Base();

            // The step count comes from the query that just ran; a count of zero adds no bands.
            iMaxCnt = m_iMaxCnt;

            this.dataview.FormatConditions.Clear();

            this.dataGrid1.Columns.BeginUpdate();

            // Step i gets band Band_i and columns wname_i, workqty_i, badqty_i, recyleqty_i and
            // prodqty_i, whose field names must match the columns SetDtTable adds. For m_iMaxCnt 3
            // that is three bands and fifteen columns.
            for (i = 1; i <= iMaxCnt; i++)
            {
                GridControlBand Band = new GridControlBand();

                Band.Header = "공정 " + i.ToString() + "단계";
                Band.Name = "Band_" + i.ToString();
                Band.VisibleIndex = iIndex_Band++;
                Band.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;

                GridColumn workname = new GridColumn();

                workname.Header = "세부공정명";
                workname.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                workname.FieldName = "wname_" + i.ToString();
                workname.Name = "wname_" + i.ToString();                
                workname.VisibleIndex = iIndex_Col++;
                workname.Visible = true;
                workname.Width = 80d;
                workname.ShowInColumnChooser = false;
                // The step-name column takes the pcode1 column's edit settings, aligned left for
                // text.
                workname.EditSettings = this.dataGrid1.Columns["pcode1"].EditSettings;
                workname.EditSettings.HorizontalContentAlignment = DevExpress.Xpf.Editors.Settings.EditSettingsHorizontalAlignment.Left;
                this.dataGrid1.Columns.Add(workname);

                GridColumn workqty = new GridColumn();

                workqty.Header = "작업수량";
                workqty.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                workqty.FieldName = "workqty_" + i.ToString();
                workqty.Name = "workqty_" + i.ToString();
                workqty.VisibleIndex = iIndex_Col++;
                workqty.Visible = true;
                workqty.Width = 80d;
                workqty.ShowInColumnChooser = false;                
                // The quantity columns take the qty column's cell style so step quantities look
                // like the base quantity.
                workqty.CellStyle = this.dataGrid1.Columns["qty"].CellStyle;
                this.dataGrid1.Columns.Add(workqty);

                GridColumn badqty = new GridColumn();

                badqty.Header = Properties.Resources.Str08282;
                badqty.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                badqty.FieldName = "badqty_" + i.ToString();
                badqty.Name = "badqty_" + i.ToString();
                badqty.VisibleIndex = iIndex_Col++;
                badqty.Visible = true;
                badqty.Width = 80d;
                badqty.ShowInColumnChooser = false;
                badqty.CellStyle = this.dataGrid1.Columns["qty"].CellStyle;
                this.dataGrid1.Columns.Add(badqty);

                GridColumn recyleqty = new GridColumn();

                recyleqty.Header = "재사용수량";
                recyleqty.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                recyleqty.FieldName = "recyleqty_" + i.ToString();
                recyleqty.Name = "recyleqty_" + i.ToString();
                recyleqty.VisibleIndex = iIndex_Col++;
                recyleqty.Visible = true;
                recyleqty.Width = 80d;
                recyleqty.ShowInColumnChooser = false;                
                recyleqty.CellStyle = this.dataGrid1.Columns["qty"].CellStyle;
                this.dataGrid1.Columns.Add(recyleqty);

                GridColumn prodqty = new GridColumn();

                prodqty.Header = "생산수량";
                prodqty.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                prodqty.FieldName = "prodqty_" + i.ToString();
                prodqty.Name = "prodqty_" + i.ToString();
                prodqty.VisibleIndex = iIndex_Col++;
                prodqty.Visible = true;
                prodqty.Width = 80d;
                prodqty.ShowInColumnChooser = false;
                prodqty.CellStyle = this.dataGrid1.Columns["qty"].CellStyle;
                this.dataGrid1.Columns.Add(prodqty);

                // Each column is added both to the grid and to its band; the band decides which
                // header it sits under.
                Band.Columns.Add(workname);
                Band.Columns.Add(workqty);
                Band.Columns.Add(badqty);
                Band.Columns.Add(recyleqty);
                Band.Columns.Add(prodqty);

                this.dataGrid1.Bands.Add(Band);
            }
            
            this.dataGrid1.Columns.EndUpdate();

            // m_dtTable may be null here, which leaves the grid empty.
            this.dataGrid1.ItemsSource = m_dtTable;
            
            if (dlg != null) dlg.Close();

            // Null means the query gave no rows or no table, because SearchOrd_Base fills
            // m_dtTable only when rows exist.
            if (m_dtTable == null)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
                return;
            }

            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }
        }

        /// <summary>
        /// 생산공정 자료 조회
        /// </summary>
        private void SearchOrd_Base()
        {
            DataTable dtTable = null;

            // Reset first so that an empty result creates no bands left over from an earlier
            // query.
            m_iMaxCnt = 0;

            string strSql = GetSqlSelect();
            string strWhere = string.Empty;

            // Only orders with makemode 0 are shown. This condition is always present, so strWhere
            // is never empty.
            strWhere +=  " AND a.makemode = " + 0.ToString();

            //영업소

            if (this.cmbOffice.SelectedIndex > 0)
            {
                // Index 0 is the top item added by FillComboBoxUtil, so choosing it applies no
                // office filter. The other filter combo boxes follow the same rule.
                strWhere += string.Format(" AND a.ocode = {0}", this.cmbOffice.SelectedValue);
            }


            //조회기간                
            strWhere += string.Format(" and a.dealdate between '{0}' and '{1}'", this.dtpDate.Text1, this.dtpDate.Text2);

            // A multi-selection takes precedence over a single code. Its text is appended right
            // after the column name, so it must carry its own comparison.
            if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
            {
                //대상검색창
                if (fbCustomers.Code != "" && fbCustomers.Code != null)
                {
                    strWhere += string.Format(" and a.ccode = {0}", fbCustomers.Code);
                }
            }
            else
            {
                strWhere += string.Format(" and a.ccode {0}", fbCustomers.ResultMutiCode);
            }

            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                //상품검색창
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    // A picked product code takes precedence over the name and category filters
                    // below, which apply only when the code is empty or not above zero.
                    strWhere += " AND b.pcode = " + fbProduct.Code;
                }
                else
                {
                    //제품코드명칭
                    if (fbProduct.Text != string.Empty)
                    {
                        // Single quotes are doubled so the typed text stays inside one SQL string
                        // literal. It is matched with LIKE exactly as entered.
                        strWhere += " AND p.name LIKE '" + fbProduct.Text?.Replace("'", "''") + "'";
                    }

                    //제품분류
                    if (this.cmbProductCategory.SelectedIndex > 0)
                    {
                        // Category matches by code2 prefix, so a chosen category also takes in
                        // every category whose code2 starts with its code.
                        strWhere += " AND pc.code2 LIKE '" + this.cmbProductCategory.SelectedValue?.ToString() + "%'";
                    }

                }
            }
            else
            {
                strWhere += string.Format(" AND b.pcode  {0}", fbProduct.ResultMutiCode);
            }

            //제품차종
            if (this.cmbMftType.SelectedIndex > 0)
            {
                strWhere += string.Format(" AND b.mft_code = {0}", this.cmbMftType.SelectedValue);
            }
            
            //제품라인
            if (this.cmbLine.SelectedIndex > 0)
            {
                strWhere += string.Format(" AND b.line_code = {0}", this.cmbLine.SelectedValue);
            }

            //지시최종데이타여부
            if (this.cmbMkListYn.SelectedIndex == 1)
            {
                // mk comes from a LEFT JOIN to makelist_m. Index 1 keeps order lines that have a
                // matching makelist_m row, and index 2 keeps those without one.
                strWhere += " AND mk.midx is not null";
            }
            else if (this.cmbMkListYn.SelectedIndex == 2)
            {
                strWhere += " AND mk.midx is null";
            }

            if (strWhere != string.Empty)
            {
                // Substring(4) drops the leading " AND" of the first condition, turning " AND
                // a.makemode = 0 ..." into "WHERE a.makemode = 0 ...".
                strSql = strSql + " WHERE" + strWhere.Substring(4);
            }

            // SetDtTable relies on this order. Rows of one midx, seq and pcode group must be
            // adjacent and sorted by wseq so the steps fill columns 1, 2, 3 in sequence.
            strSql += " ORDER BY m.midx, m.seq, b.pcode, m.wseq";

            dtTable = GVar.Db.GetDataTable(strSql, true, false);

            if (dtTable != null && dtTable.Rows.Count > 0)
            {
                // The step count is the largest wseq in the result. Clone copies only the schema,
                // so m_dtTable starts empty with the query's columns, and SetDtTable then adds the
                // step columns and rows.
                m_iMaxCnt = int.Parse(dtTable.Compute("max(wseq)", "").ToString());
                m_dtTable = dtTable.Clone();

                SetDtTable(dtTable);
            }
        }

        /// <summary>
        /// Pivots the ordered query rows into one row per midx, seq and pcode group. Each process
        /// step is written into its numbered columns, and the running quantity is carried forward
        /// from step to step.
        /// </summary>
        private void SetDtTable(DataTable _dtTable)
        {
            string stemp1 = string.Empty;
            string sbuf = string.Empty;
            string stemp2 = string.Empty;
            string ebuf = string.Empty;
            string stemp3 = string.Empty;
            string lbuf = string.Empty;

            int i = 0;
            int j = 0;

            for( i = 1; i <= m_iMaxCnt; i++)
            {
                // Five columns are added per step to the cloned schema: the name as a string and
                // the quantities as doubles.
                m_dtTable.Columns.Add(new DataColumn("wname_" + i.ToString(), typeof(string)));
                m_dtTable.Columns.Add(new DataColumn("badqty_" + i.ToString(), typeof(double)));
                m_dtTable.Columns.Add(new DataColumn("workqty_" + i.ToString(), typeof(double)));
                m_dtTable.Columns.Add(new DataColumn("recyleqty_" + i.ToString(), typeof(double)));
                m_dtTable.Columns.Add(new DataColumn("prodqty_" + i.ToString(), typeof(double)));
            }

            DataRow insRow = null;
            // Running quantity entering the current step. It starts at the line's qty, and after
            // each step it becomes that step's output.
            double workqty = 0;

            for(i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow dr = _dtTable.Rows[i];

                stemp1 = dr["midx"].ToString();
                stemp2 = dr["seq"].ToString();
                stemp3 = dr["pcode"].ToString();


                // A change in midx, seq or pcode against the previous row starts a new output row.
                if (stemp1 != sbuf || stemp2 != ebuf || stemp3 != lbuf)
                {
                    // A group's finished row is added only when the next group begins, so the last
                    // group is added after the loop.
                    if (insRow != null) m_dtTable.Rows.Add(insRow);

                    j = 0;
                    insRow = null;
                    insRow = m_dtTable.NewRow();

                    // j is the step's position within its group, counted by rows rather than taken
                    // from wseq.
                    j++;
                    workqty = GMod.ConvertToDouble(dr["qty"].ToString());

                    // Order-level fields are copied from the group's first row only.
                    insRow["oname"] = dr["oname"];
                    insRow["ccode1"] = dr["ccode1"];
                    insRow["comp_name"] = dr["comp_name"];
                    insRow["comp_alias"] = dr["comp_alias"];
                    insRow["pcode1"] = dr["pcode1"];
                    insRow["pcode2"] = dr["pcode2"];
                    insRow["pname"] = dr["pname"];
                    insRow["pnorm"] = dr["pnorm"];
                    insRow["midx"] = dr["midx"];
                    insRow["seq"] = dr["seq"];
                    insRow["ocode"] = dr["ocode"];
                    insRow["ccode"] = dr["ccode"];
                    insRow["pcode"] = dr["pcode"];
                    insRow["wseq"] = dr["wseq"];
                    insRow["trun"] = dr["trun"];
                    insRow["wname"] = dr["wname"];
                    insRow["qty"] = dr["qty"];
                    insRow["mkqty"] = dr["mkqty"];
                    insRow["badqty"] = dr["badqty"];
                    insRow["dealdate"] = dr["dealdate"];
                    insRow["dlvdate"] = dr["dlvdate"];
                    insRow["mftname"] = dr["mftname"];
                    insRow["t_badqty"] = dr["t_badqty"];
                    insRow["t_recyleqty"] = dr["t_recyleqty"];

                    // mft_code comes from the order line joined on midx and seq, so it is the same
                    // for the whole group. Lines with mft_code 1 get none of their step columns
                    // filled, and their running quantity never changes.
                    if ((int)dr["mft_code"] != 1)
                    {
                        insRow["wname_" + j.ToString()] = dr["wname"];
                        insRow["badqty_" + j.ToString()] = dr["badqty"];
                        insRow["workqty_" + j.ToString()] = workqty;
                        insRow["recyleqty_" + j.ToString()] = dr["recyleqty"];
                        // Step output is input minus defects plus reused quantity. With qty 100
                        // and step 1 at badqty 5 and recyleqty 2, step 1 yields 97. That 97
                        // becomes step 2's workqty, and badqty 3 there yields 94.
                        insRow["prodqty_" + j.ToString()] = workqty - GMod.ConvertToDouble(dr["badqty"].ToString()) + GMod.ConvertToDouble(dr["recyleqty"].ToString());
                        workqty = workqty - GMod.ConvertToDouble(dr["badqty"].ToString()) + GMod.ConvertToDouble(dr["recyleqty"].ToString());
                    }

                    // Stores the group key so the next row can be compared with it.
                    sbuf = stemp1;
                    ebuf = stemp2;
                    lbuf = stemp3;
                }
                else
                {
                    // Later rows of the same group fill the next step's columns from the running
                    // quantity left by the previous step.
                    j++;
                    if ((int)dr["mft_code"] != 1)
                    {
                        insRow["wname_" + j.ToString()] = dr["wname"];
                        insRow["badqty_" + j.ToString()] = dr["badqty"];
                        insRow["workqty_" + j.ToString()] = workqty;
                        insRow["recyleqty_" + j.ToString()] = dr["recyleqty"];
                        insRow["prodqty_" + j.ToString()] = workqty - GMod.ConvertToDouble(dr["badqty"].ToString()) + GMod.ConvertToDouble(dr["recyleqty"].ToString());
                        workqty = workqty - GMod.ConvertToDouble(dr["badqty"].ToString()) + GMod.ConvertToDouble(dr["recyleqty"].ToString());
                    }                    
                }
            }

            // Commits the last group, which no following row would trigger.
            if (insRow != null) m_dtTable.Rows.Add(insRow);
        }

        //SQL문 Select 구문
        private string GetSqlSelect()
        {
            string strSql = string.Empty;

            // Joins order header a, order lines b and their process steps m with office, product,
            // category, process type and line, returning one row per process step. Customers and
            // makelist_m are LEFT JOINs, so orders without a match still appear, with IFNULL
            // defaults of '' or 0. The prodqty here subtracts each step's defects from the full
            // line quantity; the chained per-step quantity is computed in SetDtTable. The aliases
            // must match the names SetDtTable reads.
            strSql =
                  "SELECT"
                +   " o.comp_name AS oname,"
                +   " p.code1 AS pcode1, p.code2 AS pcode2, p.name AS pname, p.norm AS pnorm, m.midx, m.seq, a.ocode, a.ccode, b.pcode, "
                +   " b.qty, m.wseq, m.trun, m.wname, m.badqty, a.dealdate, a.dlvdate, mft.name AS mftname, b.mft_code,"
                +   " IFNULL(mk.badqty, 0) as t_badqty, IFNULL(mk.recyleqty, 0) AS t_recyleqty, "
                +   " 0 as workqty, IFNULL(m.recyleqty, 0) as recyleqty, IFNULL(b.qty, 0) - IFNULL(m.badqty, 0) + IFNULL(m.recyleqty, 0) as prodqty, "
                +   " l.code as line_code, l.name as line_name, "
                +   " IFNULL(c.code1, '') AS ccode1,"
                +   " IFNULL(c.comp_name, '') AS comp_name,"
                +   " IFNULL(c.comp_alias, '') AS comp_alias,"
                +   " IFNULL(mk.qty, 0) -IFNULL(mk.badqty, 0) + IFNULL(mk.recyleqty, 0) AS mkqty"
                + " FROM(((((((((makeord_m AS a"
                + " INNER JOIN makeord_d AS b ON a.midx = b.midx)"
                + " INNER JOIN makeordlist_m AS m ON(b.midx = m.midx AND b.seq = m.seq))"
                + " INNER JOIN offices AS o ON a.ocode = o.code)"
                + " INNER JOIN product_m AS p ON b.pcode = p.code)"
                + " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code)"
                + " INNER JOIN mft_process_m AS mft ON b.mft_code = mft.code)"
                + " LEFT JOIN customers AS c ON a.ccode = c.code)"
                + " LEFT JOIN makelist_m AS mk ON(b.midx = mk.makeord_midx AND b.seq = mk.makeord_seq))"
                + " INNER JOIN makeline_m AS l ON b.line_code=l.code)"
            ;

            return strSql;
        }

        #region - 상품분류검색 -

        /// <summary>
        /// Raising the Click event runs btnQuery_Click exactly as a mouse click would; the filter
        /// handlers below use the same route to re-query.
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection change with no removed item, such as the first selection while the list
            // is filled, starts no query.
            if (e.RemovedItems.Count == 0) return;

            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        #endregion

        //대상선택후
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            // Re-queries after every search, whether or not it found anything.
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        //영업소선택후
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changes with no previous selection, or while the list is empty, are ignored.
            if (e.RemovedItems.Count == 0 || this.cmbOffice.Items.Count == 0) return;

            // A new office re-scopes the customer search to that office, or to the login user's
            // office when the value is -1. The query below runs even when the office code is
            // unchanged.
            if (m_parm_cust.Ocode != int.Parse(this.cmbOffice.SelectedValue.ToString()))
            {
                m_parm_cust.IsAllowMultiSelect = true;
                if (int.Parse(this.cmbOffice.SelectedValue.ToString()) == -1)
                {
                    m_parm_cust.Ocode = GVar.LoginUser.OfficeCode;
                }
                else
                {
                    m_parm_cust.Ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());
                }
                m_parm_cust.BizMode = BizMode.SALE;
                this.fbCustomers.Parms = m_parm_cust;
                // Clearing the code and text makes the next query drop the customer condition.
                this.fbCustomers.SetTextCode(DBNull.Value, DBNull.Value); //코드값 초기화
            }
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            // Both expander handlers store the new state so Window_Loaded can restore it.
            m_cfgForm.SetValue("expander1", this.expander1.IsExpanded.ToString());
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", this.expander1.IsExpanded.ToString());
        }

        //제품분류선택후
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The chosen category is remembered in the form config for the next opening. A null
            // value writes back the stored value, leaving it unchanged.
            if (e.RemovedItems.Count == 0 || this.cmbProductCategory.Items.Count == 0) return;

            if (this.cmbProductCategory.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProductCategory", this.cmbProductCategory.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbProductCategory", m_cfgForm.GetValue("cmbProductCategory", "-1"));
            }

            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // The category popup opens as a dialog, and only a confirmed choice sets the category
            // and re-queries.
            var win = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            win.Owner = this.Owner;
            bool? res = win.ShowDialog();

            if (res == true)
            {
                this.cmbProductCategory.SelectedValue = win.Code2_Sub_Result;
                this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        //제품차종선택후
        private void cmbMftType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The product type is remembered like the category, and a null value keeps the stored
            // value.
            if (e.RemovedItems.Count == 0 || this.cmbMftType.Items.Count == 0) return;

            if (this.cmbMftType.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbMftType", this.cmbMftType.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbMftType", m_cfgForm.GetValue("cmbMftType", "-1"));
            }

            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        //상품검색창후
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // Re-queries after every product search.
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbMkListYn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // Re-queries whenever the selection moves away from an earlier one; this choice is not
            // written to the form config here.
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        //생산라인선택후
        private void cmbLine_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The production line is remembered like the category and product type before the
            // query runs.
            if (e.RemovedItems.Count == 0 || this.cmbLine.Items.Count == 0) return;

            if (this.cmbLine.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbLine", this.cmbLine.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbLine", m_cfgForm.GetValue("cmbLine", "-1"));
            }

            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
    }
}

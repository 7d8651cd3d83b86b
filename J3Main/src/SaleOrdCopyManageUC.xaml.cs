/*
 * Lets a user merge sale orders that share a delivery target into one chosen order. The top grid
 * lists flagged orders (print_moto_yn = 1) in a date range that have a consignee name and address.
 * Picking one stores its midx as the merge target and fills the second grid with unflagged orders
 * of the same customer, consignee and address, ordered that day or the day before. Picking a
 * candidate shows its detail lines and stock in the third grid. The copy button moves the lines of
 * every selected candidate into the target, removes emptied masters, collects per-order failures
 * in an error table and reloads the candidate grid.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Docking.Base;
using System.Windows.Controls;
using System.Data;

using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.Modules;
using J3Main.DbObject;
using J3Main.BaseClasses;
using J3Main.Properties;
using DevExpress.Xpf.Grid;

namespace J3Main
{
    /// <summary>
    /// SaleOrdCopyManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    /// 

    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class SaleOrdCopyManageUC : MdiChildCommon
    {
        // [ 관리정보 ] ======================================================

        // DataTable
        DataTable m_dtTable1;
        /// <summary>
        /// Candidate orders built by RefreshData_Sub and bound to dataGrid2; OrdCopy_Valid refuses
        /// to copy while it is null or has no rows.
        /// </summary>
        DataTable m_dtTable2;
        /// <summary>
        /// Detail lines of the current candidate with remaining and stock quantities, bound to
        /// dataGrid3.
        /// </summary>
        DataTable m_dtTable3;
        /// <summary>
        /// One row (midx, msg) per order that failed to merge; stays null until Window_Loaded
        /// copies the shop-linker error schema, and OrdCopy_Mast clears it at the start of each
        /// run.
        /// </summary>
        DataTable m_dtTable_Err;

        // DataBase
        SaleOrderMstTable m_dbMst;
        /// <summary>
        /// Detail lines are moved into the target through this table's DataRowCopy, while the
        /// master table above deletes source masters left with no lines.
        /// </summary>
        SaleOrderDetTable m_dbDet;

        // Configuration
        IConfigManager m_cfgForm;    // the user config
        /// <summary>
        /// Grid layout config derived from the form config's ID and shared by all three grids.
        /// </summary>
        IConfigManager m_cfgGrid;    // the user config

        // Utility
        FindSetupWindow m_FindSetupWindow;

        // ==================================================================
        string m_MainKey = string.Empty;
        /// <summary>
        /// The top-grid row chosen as merge target; the midx just above holds its key as text and
        /// is spliced into SQL, with an empty string meaning no target has been chosen yet.
        /// </summary>
        DataRow m_dtRowCopy;
        // ==================================================================

        #region 생성자 및 Form_Load 이벤트 처리기 ///////////////////////////////////////////////////

        /// <summary>
        /// 생성 후 컴포넌트 초기화를 수행하는 생성자 입니다.
        /// </summary>
        public SaleOrdCopyManageUC()
            : base()
        {
            // Controls must exist before the grids and combos are touched in Window_Loaded.
            InitializeComponent();

            // [ 관리정보 ] ================================
            m_dtTable_Err = null;

            // Both tables work on the global database in SALE mode.
            m_dbMst = new SaleOrderMstTable(GVar.Db, BizMode.SALE);
            m_dbDet = new SaleOrderDetTable(GVar.Db, BizMode.SALE);

            // The form config is keyed by the runtime class name, and the grid and quick-search
            // configs are derived from its ID, so it has to be created first.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // The quick-search window keeps its own recent settings under the form ID plus
            // "_FindSetup".
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
        }

        // ==========================================================================

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the common load step fails the form closes and nothing below runs, so the error
            // table is never created.
            if (!LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }

            // The office list is filled with a different flag when the offices-director addon is
            // on, and in both cases starts on the login user's office.
            if (GVar.ConfigDB.AddonOfficesDirector)
                FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.NONE);
            else
                FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.NONE);
            cmbOfficeCategory.SelectedValue = GVar.LoginUser.OfficeCode;

            // Switching office is enabled here only for admin users.
            if (GVar.LoginUser.IsAdmin)
                cmbOfficeCategory.IsEnabled = true;

            // 검색바
            CustomersFindWindow.Params ParmsCustomer = new CustomersFindWindow.Params("");
            // The customer finder searches sale-side customers and allows several to be picked.
            ParmsCustomer.BizMode = BizMode.SALE;
            ParmsCustomer.IsAllowMultiSelect = true;
            fbCustomer.Parms = ParmsCustomer;

            // Without project management the project panel is hidden and fbProject gets no Params;
            // fb_AfterFind only casts those Params when the addon is on.
            if (GVar.ConfigDB.AddonProjectManage == false)
            {
                dcpProject.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                ProjectFindWindow.Params ProjectParms = new ProjectFindWindow.Params("");
                fbProject.Parms = ProjectParms;
            }

            // Converts saved splitter sizes back into GridLength values.
            GridLengthConverter x = new GridLengthConverter();

            // A stored "-1" (also the default) means automatic width; any other stored text, such
            // as "250", is converted to that size.
            if (m_cfgForm.GetValue("col_gsp", "-1") == "-1")
                col_gsp.Width = GridLength.Auto;                                       // 자동 사이즈
            else
                col_gsp.Width = (GridLength)x.ConvertFromString(m_cfgForm.GetValue("col_gsp", "0").ToString());

            // Detail row height defaults to 200 when nothing was saved; Window_Closing writes both
            // sizes back.
            row_gsp.Height = (GridLength)x.ConvertFromString(m_cfgForm.GetValue("row_gsp", "200").ToString());

            // All three grids take their style from the same grid config.
            InitSpread();

            // 빠른검색 설정
            m_FindSetupWindow.AddA("m.consignee_name", "수화인", FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow.AddA("m.consignee_zipcode", "배송지 우편번호", FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow.AddA("m.consignee_addr_m", "배송지 기본주소", FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow.AddA("m.consignee_addr_d", "배송지 상세주소", FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow.LoadRecentSetting();

            m_FindSetupWindow.Owner = this.Owner;

            m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();
        }

        /// <summary>
        /// Styles the merge-target grid, the candidate grid and the detail grid in that order.
        /// </summary>
        private void InitSpread()
        {
            InitSpread_Main();
            InitSpread_Sub1();
            InitSpread_Sub2();
        }

        private void InitSpread_Main()
        {
            // Applies saved layout and common style to the target grid.
            dataGrid1.SetMjStyle(m_cfgGrid, this);
        }

        private void InitSpread_Sub1()
        {
            // Applies saved layout and common style to the candidate grid.
            dataGrid2.SetMjStyle(m_cfgGrid, this);
        }

        private void InitSpread_Sub2()
        {
            // Besides the common style, the detail grid's column visibility and number formats
            // depend on box, bowl and addon settings.
            dataGrid3.SetMjStyle(m_cfgGrid, this);

            // Without the box-price addon the column is hidden; with it the column gets price
            // decimals and is offered in the column chooser.
            if (GVar.ConfigDB.AddonBoxPrice == false)
            {
                dataGrid3.SetColumnHidden("box_price", true);
            }
            else
            {
                dataGrid3.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);

                dataGrid3.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true;
            }

            // Pack-size columns are hidden only when their unit is unused and they are currently
            // visible.
            if ((GVar.IsBoxUse == false) && dataGrid3.Columns["packqty"].Visible) dataGrid3.SetColumnHidden("packqty", true);
            if ((GVar.IsBowlUse == false) && dataGrid3.Columns["bowlpackqty"].Visible) dataGrid3.SetColumnHidden("bowlpackqty", true);

            // Box, bowl and piece quantity columns follow the unit flags; the piece column follows
            // the box flag.
            dataGrid3.SetColumnHidden("box_qty", GVar.IsBoxUse == false);
            dataGrid3.SetColumnHidden("bowl_qty", GVar.IsBowlUse == false);
            dataGrid3.SetColumnHidden("pce_qty", GVar.IsBoxUse == false);

            // Unit counts show no decimals, while quantities, prices and amounts use their
            // configured decimal places.
            dataGrid3.SetColumnTypeNumber("box_qty", 0, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("bowl_qty", 0, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("pce_qty", 0, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("remainder_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("delivery_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("cancel_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);

            // Stock columns are always hidden and removed from the column chooser, even though
            // CalculateStockQtyToBox fills the unit columns.
            dataGrid3.Columns.GetColumnByFieldName("jqty").Visible = false;
            dataGrid3.Columns.GetColumnByFieldName("box_jqty").Visible = false;
            dataGrid3.Columns.GetColumnByFieldName("bowl_jqty").Visible = false;
            dataGrid3.Columns.GetColumnByFieldName("piece_jqty").Visible = false;

            dataGrid3.Columns.GetColumnByFieldName("jqty").ShowInColumnChooser = false;
            dataGrid3.Columns.GetColumnByFieldName("box_jqty").ShowInColumnChooser = false;
            dataGrid3.Columns.GetColumnByFieldName("bowl_jqty").ShowInColumnChooser = false;
            dataGrid3.Columns.GetColumnByFieldName("piece_jqty").ShowInColumnChooser = false;
        }

        // ==========================================================================

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Raising the query click once the form is rendered fills the target grid on first
            // display.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        #endregion 생성자 및 Form_Load 이벤트 처리기 ///////////////////////////////////////////////

        #region 폼 종료 시 처리기 ///////////////////////////////////////////////////////////////////

        // ===============================================================================
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            // The quick-search window is closed before the form's settings are saved.
            m_FindSetupWindow.Close();

            ClosingCommon(m_cfgForm);

            // Each grid saves its own layout into the shared grid config.
            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
            dataGrid3.MjSaveLayout();

            // Splitter sizes are stored as text and read back through GridLengthConverter in
            // Window_Loaded.
            m_cfgForm.SetValue("col_gsp", col_gsp.Width.ToString());
            m_cfgForm.SetValue("row_gsp", row_gsp.Height.ToString());
        }

        #endregion 폼 종료 시 처리기 ////////////////////////////////////////////////////////////////

        #region Event Handler ///////////////////////////////////////////////////////////////////////

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F5 and F9 both run the query and Esc closes, each only without modifier keys;
            // marking the key handled keeps it from reaching child controls.
            switch (e.Key)
            {
                case Key.F5:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;

                case Key.Escape:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;

                case Key.F9:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
            }
        }

        // ===============================================================================
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Reloads only the target grid; the candidate grid follows through
            // dataGrid1_CurrentItemChanged.
            RefreshData_Main();
        }

        //---------------------------------------------------------------------------------
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // Validation must pass before the wait cursor is shown and the merge runs.
            if (!OrdCopy_Valid()) return;

            this.Cursor = Cursors.Wait;

            OrdCopy_Mast();

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// DataGrid2에서 선택된 주문들의 품목을 기준 주문으로 통합하고 결과를 보여줍니다.
        /// </summary>
        private void OrdCopy_Mast()
        {
            //--------------------------------------------------
            m_dtTable_Err.Clear();
            //--------------------------------------------------

            int intTryCountDetail = 0;
            // intTryCountDetail counts selected candidates, intSuccCount those whose every line
            // was moved.
            int intSuccCount = 0;

            if (dataGrid2.SelectedItems.Count > 0)
            {
                // The selection count becomes the progress total, so three selected orders give a
                // bar of three steps.
                double progTotalCount = double.Parse(dataGrid2.SelectedItems.Count.ToString());

                // 진행창 시작
                ProgressDialog progWin = new ProgressDialog();
                // The progress window is owned by this form's owner and advances once per
                // candidate.
                progWin.Show(this.Owner, "주문통합진행중...", progTotalCount);

                // 그리드의 선택된 row들에 대해 작업합니다.
                foreach (object _tempRow in dataGrid2.SelectedItems)
                {
                    // Candidate grid items are DataRowViews over m_dtTable2, so each yields the
                    // candidate's DataRow.
                    DataRow _nRow = ((DataRowView)_tempRow).Row;

                    intTryCountDetail += 1;

                    // Each candidate is merged independently; a failure on one does not stop the
                    // others.
                    bool _bFlag = OrdCopy_Det(_nRow);
                    if (_bFlag)
                    {
                        intSuccCount += 1;
                    }

                    // 진행상황 업데이트
                    progWin.Increase();
                }

                // 진행창 종료
                progWin.Close();
            }

            // The candidate grid is reloaded only when something moved, using the stored target
            // row so merged orders disappear from the list.
            if (intSuccCount > 0)
            {
                RefreshData_Sub(m_dtRowCopy);
            }

            // Errors open the error dialog with the summary, otherwise only a floating summary
            // appears; with 3 tried and 2 merged both read "3건 중 2건 성공".
            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    ShowErrDataTable("※ 처리대상 " + intTryCountDetail.ToString() + "건 중 " + intSuccCount.ToString() + "건 성공");
                }
                else
                {
                    FloatMsg.Show("※ 처리대상 " + intTryCountDetail.ToString() + "건 중 " + intSuccCount.ToString() + "건 성공", this);
                }
            }
            else
            {
                FloatMsg.Show("※ 처리대상 " + intTryCountDetail.ToString() + "건 중 " + intSuccCount.ToString() + "건 성공", this);
            }
        }

        /// <summary>
        /// Moves every line of one candidate into the target order and returns true only when all
        /// lines moved. The source's lines are read, the candidate is rejected if any line is a
        /// return, then each line goes through DataRowCopy in seq order until the first failure. On
        /// success the godo5 link is re-pointed and an emptied source master is deleted; on failure
        /// lines already moved are pushed back using their rollback columns.
        /// </summary>
        private bool OrdCopy_Det(DataRow _nRow)
        {
            bool _returns = true; //개별 레코드 업데이트의 성공 여부를 반환
            string _strErrMsg = string.Empty;
            string _Sql = string.Empty;

            //클릭된 오른쪽 Grid row의 midx 값에 해당하는 sale_ord_d테이블의 data 를 가져옴
            DataTable _dtTable = null;

            _Sql = "SELECT a.midx, a.seq, p.code1 AS pcode1, a.pname, a.pnorm, a.qty";
            _Sql += " FROM sale_ord_d AS a";
            _Sql += " INNER JOIN product_m AS p ON a.pcode = p.code";
            _Sql += " WHERE";
            // The candidate's midx is appended as a bare number.
            _Sql += " a.midx = " + _nRow["midx"].ToString();
            _Sql += " ORDER BY a.seq";

            _dtTable = GVar.Db.GetDataTable(_Sql);
            // A failed read or an order without lines returns false without an error row, so it
            // lowers the success count but does not appear in the error dialog.
            if (_dtTable == null)
                return false;

            if (_dtTable.Rows.Count == 0)
                return false;

            // Any line with negative quantity excludes the whole order before anything moves; the
            // error is logged against that line, whose midx is the source's.
            DataRow[] _selrow = _dtTable.Select(" qty < 0 ");
            if (_selrow.Length != 0)
            {
                _strErrMsg = "해당주문번호에 반품건이 포함되어 있기 때문에 주문통합이 제외 되었습니다.";
                SetErrDataTable(_selrow[0], _strErrMsg);

                return false;
            }

            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                _strErrMsg = string.Empty;
                DataRow dr = _dtTable.Rows[i];

                // The loop stops at the first line that cannot be moved, leaving earlier lines
                // under the target for the undo step below.
                if (!m_dbDet.DataRowCopy(m_MainKey, dr))
                {
                    // With seq 3, pcode1 A100, pname X and pnorm 1kg the message holds "(3)",
                    // "[A100] X(1kg)" and the failure text; an empty pnorm leaves out the
                    // parentheses.
                    _strErrMsg = "시퀀스 번호 (" + dr["seq"].ToString() + ") : 상품명 - [" + dr["pcode1"].ToString() + "] " + dr["pname"].ToString();

                    if (dr["pnorm"].ToString() == "")
                    {
                        _strErrMsg += " 의 통합처리가 실패하였습니다.";
                    }
                    else
                    {
                        _strErrMsg = _strErrMsg + "(" + dr["pnorm"].ToString() + ") 의 통합처리가 실패하였습니다.";
                    }

                    // The error is keyed by the candidate row so the dialog lists the source order
                    // number.
                    SetErrDataTable(_nRow, _strErrMsg);

                    _returns = false;
                    break;
                }
            }

            if (_returns)
            {
                //------------------------------------------------
                //마토 오더번호 수정
                if (GVar.ConfigDB.AddonAllalor)
                {
                    _Sql = "UPDATE godo5_ord_m AS a";
                    _Sql += " SET";
                    _Sql += " a.midx = " + m_MainKey;
                    _Sql += " WHERE";
                    _Sql += " a.midx = " + _nRow["midx"].ToString();

                    GVar.Db.ExecuteNonQuerySilent(_Sql);
                }

                // The source master is deleted only when no sale_ord_d line still points at it.
                if (GVar.Db.GetRowCount("sale_ord_d", "midx = " + _nRow["midx"].ToString()) == 0)
                {
                    m_dbMst.DeleteEmptyMaster(int.Parse(_nRow["midx"].ToString()));
                }
            }
            else
            {
                //오류난 건 다시 원복 시도
                _Sql = "UPDATE sale_ord_d AS a SET";
                _Sql += " a.midx = a.midx_rollback";
                _Sql += " , a.seq = a.seq_rollback";
                _Sql += " , a.remarks = ''";
                _Sql += " WHERE";
                _Sql += " a.midx = " + m_MainKey;
                _Sql += " AND a.midx_rollback = " + _nRow["midx"].ToString();

                // Only when something was restored are the rollback columns on the source's lines
                // reset to zero.
                if (GVar.Db.ExecuteNonQuerySilent(_Sql) > 0)
                {
                    _Sql = "UPDATE sale_ord_d AS a SET";
                    _Sql += " a.midx_rollback = 0";
                    _Sql += " , a.seq_rollback = 0";
                    _Sql += " WHERE";
                    _Sql += " a.midx = " + _nRow["midx"].ToString();

                    GVar.Db.ExecuteNonQuerySilent(_Sql);
                }
            }

            return _returns;
        }

        /// <summary>
        /// Checks in order that a target was chosen, that candidates were loaded and non-empty, and
        /// that at least one candidate is selected, stopping at the first failing check with a
        /// message.
        /// </summary>
        private bool OrdCopy_Valid()
        {
            if (m_MainKey == string.Empty)
            {
                MsgBox.ShowInformation("통합될 주문자료를 먼저 선택하여 주십시오.", "");
                return false;
            }

            if (m_dtTable2 == null)
            {
                MsgBox.ShowInformation("통합할 주문자료를 선택하여 주십시오.", "");
                return false;
            }

            if (m_dtTable2.Rows.Count == 0)
            {
                MsgBox.ShowInformation("통합할 주문자료를 선택하여 주십시오.", "");
                return false;
            }

            if (dataGrid2.SelectedItems.Count == 0)
            {
                MessageBox.Show("통합할 주문자료를 선택하여 주십시오.", J3Main.Properties.Resources.Str01055);
                return false;
            }

            return true;
        }


        // ===============================================================================
        // ---  기타함수
        // ===============================================================================

        /// <summary>
        /// 오류정보 작성
        /// </summary>
        /// <param name="_nRow"></param>
        /// <param name="_sMsg"></param>
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            // Adds one error row holding the given row's midx as text and the message.
            DataRow _dr = m_dtTable_Err.NewRow();

            _dr["midx"] = _nRow["midx"].ToString();
            _dr["msg"] = _sMsg;

            m_dtTable_Err.Rows.Add(_dr);
        }

        /// <summary>
        /// 오류정보 창
        /// </summary>
        /// <param name="_sMsg"></param>
        private void ShowErrDataTable(string _sMsg)
        {
            // Opens the shop-linker error dialog in mode 3 over the collected errors and waits
            // until it is closed.
            SLinkerErrDialog frmc = new SLinkerErrDialog(3);
            frmc.m_dtTable = m_dtTable_Err;
            frmc.m_TotalMsg = _sMsg;
            frmc.Owner = this.Owner;

            frmc.ShowDialog();
        }
        #endregion Event Handler ////////////////////////////////////////////////////////////////////


        /// <summary>
        /// Rebuilds the target grid from the date range, date type, quick search and office.
        /// </summary>
        private void RefreshData_Main()
        {
            string Sql = GetSqlSelect_Main();

            // Date type index 0 filters on order date, index 1 on delivery date.
            string[] rowFieldName = { "m.orddate", "m.deliverydate" };

            // Both picker texts are reformatted to yyyy-MM-dd so the BETWEEN compares date
            // strings.
            string _strDate1 = Convert.ToDateTime(termDate.Text1).ToString("yyyy-MM-dd");
            string _strDate2 = Convert.ToDateTime(termDate.Text2).ToString("yyyy-MM-dd");

            Sql += string.Format(" WHERE {0} BETWEEN '{1}' AND '{2}'", rowFieldName[cmbDateType.SelectedIndex] , _strDate1, _strDate2);

            // Only flagged orders are offered as merge targets; candidates in RefreshData_Sub are
            // the unflagged ones.
            Sql += " AND m.print_moto_yn = 1";

            // Quick search applies only when text is entered and at least one search field is
            // selected.
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                Sql += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text) + ")";
            }

            // Orders without a consignee name, or with all address parts empty, are left out.
            Sql += " AND (m.consignee_name <> '' AND CONCAT(m.consignee_zipcode, m.consignee_zipcode, m.consignee_addr_m, m.consignee_addr_d) <> '')";

            Sql += string.Format(" AND m.ocode = {0}", cmbOfficeCategory.SelectedValue);

            Sql += " ORDER BY m.midx";

            // The previous table is disposed before a new one is loaded and keyed by midx.
            if (m_dtTable1 != null) { m_dtTable1.Dispose(); }
            m_dtTable1 = GVar.Db.GetDataTable(Sql);
            GVar.Db.CreateTablePrimaryKey(m_dtTable1, new string[] { "midx" });

            dataGrid1.ItemsSource = m_dtTable1;
        }

        /// <summary>
        /// Shared SELECT for the target and candidate grids, so both carry the same columns and
        /// joins.
        /// </summary>
        private string GetSqlSelect_Main()
        {
            string Sql = string.Empty;

            Sql = "SELECT";
            Sql += " m.midx, m.orddate, m.deliverydate, m.ccode,";
            Sql += " c.comp_name, c.comp_alias, m.consignee_name, m.consignee_zipcode, m.consignee_addr_m, m.consignee_addr_d,";
            // consignee_addr joins zipcode and address parts with spaces, e.g. zipcode 123 and
            // main address A give "123 A " plus the detail.
            Sql += " CONCAT(m.consignee_zipcode, ' ', m.consignee_addr_m, ' ', m.consignee_addr_d) AS consignee_addr"; // col_consignee_addr_full 필터링, 정렬이 안됨으로 별도의 필드를 만듬
            // 현장
            if (GVar.ConfigDB.AddonProjectManage) Sql += " , m.gcode, g.const_name";
            Sql += " FROM sale_ord_m AS m";
            Sql += " INNER JOIN customers AS c ON m.ccode = c.code";
            if (GVar.ConfigDB.AddonProjectManage) Sql += " INNER JOIN constrt AS g ON m.gcode = g.code";
            // 고객3분류
            Sql += " INNER JOIN customer_category cc1 ON c.cust_cate_code = cc1.code";
            Sql += " INNER JOIN customer_category2 cc2 ON c.cust_cate2_code = cc2.code";
            Sql += " INNER JOIN customer_category3 cc3 ON c.cust_cate3_code = cc3.code";

            return Sql;
        }

        /// <summary>
        /// Doubles backslashes and single quotes so a value can sit inside quotes in SQL, e.g.
        /// O'Neil becomes O''Neil; null gives an empty string.
        /// </summary>
        private static string EscapeSqlValue(string _value)
        {
            if (_value == null) return string.Empty;
            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }

        private void RefreshData_Sub(DataRow _nRow)
        {
            // Candidates are cleared first so the grid is empty even when the method returns
            // early.
            ClearDetailGrids2();

            if (_nRow == null) return;

            // midx and ccode are cast straight to int, so those columns must come back as Int32.
            int _midx = (int)_nRow["midx"];
            int _ccode = (int)_nRow["ccode"];
            string _strOrddate = Convert.ToDateTime(_nRow["orddate"].ToString()).ToString("yyyy-MM-dd");
            string _strZipcode = _nRow["consignee_zipcode"].ToString();
            string _strAddr1 = _nRow["consignee_addr_m"].ToString();
            string _strAddr2 = _nRow["consignee_addr_d"].ToString();
            string _strFullAddr = _strZipcode + _strAddr1 + _strAddr2;

            // Without a consignee name or any address part there is nothing to match, so the
            // candidate grid stays empty.
            if (_nRow["consignee_name"].ToString() == "" || _strFullAddr == "") return;

            // ==========================================================================
            string Sql = GetSqlSelect_Main();

            string strWhere = string.Empty;

            // Candidates exclude the target itself and must share its customer.
            strWhere += string.Format(" AND m.midx <> {0}", _midx); // 자신을 제외
            strWhere += string.Format(" AND m.ccode = {0}", _ccode);
            // A target ordered on day D matches candidates ordered on day D-1 or D.
            strWhere += string.Format(" AND m.orddate between ADDDATE('{0}',-1) AND '{1}'", _strOrddate, _strOrddate);
            // Name and each address part must match exactly, escaped because they are text values.
            strWhere += string.Format(" AND m.consignee_name = '{0}'", EscapeSqlValue(_nRow["consignee_name"].ToString()));
            strWhere += string.Format(" AND m.consignee_zipcode = '{0}'", EscapeSqlValue(_strZipcode));
            strWhere += string.Format(" AND m.consignee_addr_m = '{0}'", EscapeSqlValue(_strAddr1));
            strWhere += string.Format(" AND m.consignee_addr_d = '{0}'", EscapeSqlValue(_strAddr2));
            strWhere += "AND m.print_moto_yn = 0";
            strWhere += string.Format(" AND m.ocode = {0}", cmbOfficeCategory.SelectedValue);

            // Substring(4) drops the leading " AND" so the WHERE starts with the first condition.
            if (strWhere != string.Empty)
            {
                Sql += " WHERE" + strWhere.Substring(4);
            }

            Sql += " ORDER BY m.midx";

            // The old candidate table is disposed and the new one keyed by midx.
            if (m_dtTable2 != null) { m_dtTable2.Dispose(); }
            m_dtTable2 = GVar.Db.GetDataTable(Sql);
            GVar.Db.CreateTablePrimaryKey(m_dtTable2, new string[] { "midx" });

            dataGrid2.ItemsSource = m_dtTable2;
        }

        /// <summary>
        /// Loads the candidate's detail lines with remaining quantity (qty minus out_tot_qty),
        /// product codes, pack sizes and stock quantity jqty.
        /// </summary>
        private void RefreshData_Sub2(DataRow _nRow)
        {
            ClearDetailGrids3();

            System.Text.StringBuilder Sql = new System.Text.StringBuilder();
            // IFNULL makes jqty zero when no stock row joins, and the three unit stock columns
            // start at zero for CalculateStockQtyToBox.
            Sql.Append("SELECT d.*, d.qty - d.out_tot_qty AS remainder_qty, p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty, p.bowlpackqty, IFNULL(e.qty,0) as jqty, 0 as box_jqty, 0 as bowl_jqty, 0 as piece_jqty");
            Sql.AppendFormat(" FROM {0} d", "sale_ord_d");
            Sql.Append(" INNER JOIN product_m p ON d.pcode=p.code");
            // With stock sharing, stock is summed per product over the login office's first
            // storehouse without filtering by office.
            if (GVar.ConfigDB.OptUseStockShare)
            {
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    Sql.Append(" LEFT JOIN (SELECT a.pcode, a.scode, SUM(qty) AS qty");
                }
                else
                {
                    Sql.Append(" LEFT JOIN (SELECT a.pcode, a.scode, SUM(qty) AS qty");
                }
                Sql.Append(" FROM stock_current AS a");
                Sql.Append(" WHERE");
                Sql.AppendFormat(" a.scode = {0}", StoreHousesTable.GetFirstDataInCache(GVar.Db, GVar.LoginUser.OfficeCode));
                Sql.Append(" GROUP BY a.pcode, a.scode) AS e ON p.code = e.pcode");
            }
            else if (GVar.ConfigDB.AddonWms)
            {
                // With WMS, stock is summed per product for the login office and its first
                // storehouse.
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    Sql.Append(" LEFT JOIN (SELECT a.pcode, a.scode, SUM(qty) AS qty");
                }
                else
                {
                    Sql.Append(" LEFT JOIN (SELECT a.pcode, a.scode, SUM(qty) AS qty");
                }
                Sql.Append(" FROM stock_current AS a");
                Sql.Append(" WHERE");
                Sql.AppendFormat(" a.ocode = {0} AND a.scode = {1}", GVar.LoginUser.OfficeCode, StoreHousesTable.GetFirstDataInCache(GVar.Db, GVar.LoginUser.OfficeCode));
                Sql.Append(" GROUP BY a.pcode, a.scode) AS e ON p.code = e.pcode");
            }
            else
            {
                // Otherwise stock_current is joined directly on product, office and first
                // storehouse.
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    Sql.AppendFormat(" LEFT JOIN stock_current as e ON p.code = e.pcode AND e.ocode = {0} AND e.scode = {1}", GVar.LoginUser.OfficeCode, StoreHousesTable.GetFirstDataInCache(GVar.Db, GVar.LoginUser.OfficeCode));
                }
                else
                {
                    Sql.AppendFormat(" LEFT JOIN stock_current as e ON p.code = e.pcode AND e.ocode = {0} AND e.scode = {1}", GVar.LoginUser.OfficeCode, StoreHousesTable.GetFirstDataInCache(GVar.Db, GVar.LoginUser.OfficeCode));
                }
            }
            Sql.AppendFormat(" WHERE d.midx = {0}", _nRow["midx"].ToString());
            Sql.Append(" ORDER BY d.seq");

            if (m_dtTable3 != null) { m_dtTable3.Dispose(); }
            m_dtTable3 = GVar.Db.GetDataTable(Sql.ToString(), true, false);

            // Stock is split into box, bowl and piece counts only with the Allalor addon.
            if (GVar.ConfigDB.AddonAllalor && m_dtTable3 != null)
            {
                CalculateStockQtyToBox();
            }

            dataGrid3.ItemsSource = m_dtTable3;
        }

        /// <summary>
        /// For each detail row, splits stock quantity jqty into box, bowl and piece counts using
        /// the product's pack sizes.
        /// </summary>
        private void CalculateStockQtyToBox()
        {
            if (m_dtTable3 == null) return;

            double dbPack, dbQty; // row값 계산용
            double dbBowl, dbBox, dbPcs; // 보울, 박스, 낱개
            int intPack, intBowl; // row값 계산용 , 상품별 정보
            dbBowl = dbBox = dbPcs = 0;

            for (int i = 0; i < m_dtTable3.Rows.Count; i++)
            {
                dbPack = dbQty = dbBowl = dbBox = dbPcs = 0;

                intPack = intBowl = 0;

                DataRow _newrow = m_dtTable3.Rows[i];

                // jqty is never null here because the SELECT wraps it in IFNULL.
                dbQty = double.Parse(_newrow["jqty"].ToString());   // 재고

                intBowl = GMod.ConvertToInt(_newrow["bowlpackqty"].ToString());
                intPack = GMod.ConvertToInt(_newrow["packqty"].ToString());

                // With bowls in use the three-way split is used; otherwise only boxes and pieces,
                // and bowl_jqty stays zero.
                if (GVar.IsBowlUse)
                {
                    GMod.CalculateQtyToBox(dbQty, intPack, intBowl, out dbBox, out dbBowl, out dbPcs);
                    _newrow["bowl_jqty"] = dbBowl;
                    _newrow["box_jqty"] = dbBox;
                    _newrow["piece_jqty"] = dbPcs;
                }
                else
                {
                    GMod.CalculateQtyToBox(dbQty, intPack, out dbBox, out dbPcs);
                    _newrow["box_jqty"] = dbBox;
                    _newrow["piece_jqty"] = dbPcs;
                }

                // Accepting changes keeps the computed values from counting as pending edits.
                _newrow.AcceptChanges();
            }
        }
        #region 이벤트 처리기 ///////////////////////////////////////////////////////////////////////
        /// <summary>
        /// An empty RemovedItems means the first selection, such as the one set in Window_Loaded,
        /// so no query runs before ContentRendered.
        /// </summary>
        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        #region 그리드 이벤트

        /// <summary>
        /// A new target row stores its key and row for the merge and loads matching candidates;
        /// losing the current row only clears the candidates.
        /// </summary>
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            if (e.NewItem == null)
            {
                ClearDetailGrids2();
                return;
            }

            DataRowView _nRow = e.NewItem as DataRowView;

            m_MainKey = _nRow.Row["midx"].ToString();
            m_dtRowCopy = _nRow.Row;
            RefreshData_Sub(_nRow.Row);
        }

        /// <summary>
        /// The detail grid follows the current candidate and is cleared when there is none.
        /// </summary>
        private void dataGrid2_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            if (e.NewItem == null)
            {
                ClearDetailGrids3();
                return;
            }

            DataRowView _nRow = e.NewItem as DataRowView;

            RefreshData_Sub2(_nRow.Row);
        }

        /// <summary>
        /// Computes the order-status column from qty, cancel_qty and out_tot_qty, comparing
        /// absolute values so return lines behave like sales.
        /// </summary>
        private void dataGrid3_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsGetData && e.Column == col3_ord_status)
            {
                string _status = string.Empty;

                // A null qty leaves the status empty.
                if (e.GetListSourceFieldValue("qty") != DBNull.Value)
                {
                    double _dbQty = Convert.ToDouble(e.GetListSourceFieldValue("qty"));
                    double _dbCancelQty = Convert.ToDouble(e.GetListSourceFieldValue("cancel_qty"));
                    double _dbTotalQty = Convert.ToDouble(e.GetListSourceFieldValue("out_tot_qty"));

                    // qty 0 or shipped below ordered, e.g. qty 10 and out 4, gives the first
                    // status; with qty 10 and out 10, cancel 10 gives the second, cancel 0 the
                    // third.
                    if (_dbQty == 0 || Math.Abs(_dbTotalQty) < Math.Abs(_dbQty))
                    //잔량 상태
                    {
                        _status = J3Main.Properties.Resources.Str00491;
                    }
                    else if (Math.Abs(_dbCancelQty) >= Math.Abs(_dbQty))
                    //완료 상태
                    {
                        _status = J3Main.Properties.Resources.Str00488;
                    }
                    else // 진행상태
                    {
                        _status = J3Main.Properties.Resources.Str00495;
                    }
                }

                e.Value = _status;
            }
        }
        #endregion 그리드 이벤트

        /// <summary>
        /// Rows are cleared but the table stays bound to the grid.
        /// </summary>
        private void ClearDetailGrids2()
        {
            if (m_dtTable2 != null) m_dtTable2.Clear();
        }
        /// <summary>
        /// Rows are cleared but the table stays bound to the grid.
        /// </summary>
        private void ClearDetailGrids3()
        {
            if (m_dtTable3 != null) m_dtTable3.Clear();
        }

        #region 검색바 이벤트

        /// <summary>
        /// Reruns the query only when a combo changes from an earlier selection.
        /// </summary>
        private void cmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// A customer search narrows the project finder to that customer and clears its text, even
        /// when the search failed; the query reruns only on success.
        /// </summary>
        private void fb_AfterFind(object sender, bool succ)
        {
            // 고객 바에 입력/수정 이벤트가 발생했다면
            if (GVar.ConfigDB.AddonProjectManage && sender == fbCustomer)
            {
                // 검색 매개변수적용
                ((ProjectFindWindow.Params)fbProject.Parms).CCode = fbCustomer.GetCodeToInt();
                fbProject.ClearTextAndCode();
            }

            if (!succ) return;
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Enter in the search box runs the query and is marked handled.
        /// </summary>
        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Opens the quick-search field selector centred on its button.
        /// </summary>
        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(this.btnFindSetup, System.Windows.HorizontalAlignment.Center);
        }

        #endregion 검색바 이벤트

        #endregion 이벤트 처리기 ////////////////////////////////////////////////////////////////////////
    }
}

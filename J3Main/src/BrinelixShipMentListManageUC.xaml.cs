/*
 * A WPF MDI child screen for querying, printing, exporting and approving rows of
 * brinelix_shipment_list. Window_Loaded fills the filter controls from the user's saved settings.
 * RefreshSheet builds one SELECT from those filters and binds the resulting DataTable, which the
 * approval validators and the grid then share. Approval and its cancel each run the same sequence:
 * check permission, validate the selection, confirm, then update row by row, changing a row's
 * approval_type only after its database update succeeds. Most filter changes save themselves to
 * the form config and re-run the query by clicking btnQuery.
 */
using System;
using System.Data;

using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using System.ComponentModel;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class BrinelixShipMentListManageUC : MdiChildCommon
    {
        /// <summary>
        /// Holds the last query result, keyed on midx; the grid shows it, and the approval
        /// validators read it to tell whether a query has run and returned rows.
        /// </summary>
        private DataTable m_dtTable = null;
        /// <summary>
        /// Per-user settings for this form, which store the saved filter selections and the
        /// expander state between sessions.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm = null;
        /// <summary>
        /// Per-user grid layout settings, handed to the grid in InitSpread and saved when the
        /// window closes.
        /// </summary>
        private MjLib.IConfigManager m_cfgGrid = null;

        public BrinelixShipMentListManageUC()
        {
            InitializeComponent();

            // The form config is keyed by this class's type name and must be built first, because
            // the grid config below is looked up by its ID.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        #region Window_Loaded()
        /// <summary>
        /// Runs the one-time setup in a fixed order. The office combo must be filled before
        /// fbProduct.Parms is built, because Ocode is read from its selected value, and InitSpread
        /// runs last, once the filter controls are ready.
        /// </summary>
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before any control is filled.
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }

            // Users who are not administrators stay on the office preselected below, which is
            // their own OfficeCode.
            if (!GVar.LoginUser.IsAdmin)
            {
                cmbOffice.IsEnabled = false;
            }

            // The only difference between the two branches is the second argument passed to
            // GetFillComboBoxData, 1 or 0; both preselect the user's own office.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                Modules.FillComboBoxUtil.Fill(cmbOffice, DbObject.OfficesTable.GetFillComboBoxData(false, 1, ""), Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
            else
            {
                Modules.FillComboBoxUtil.Fill(cmbOffice, DbObject.OfficesTable.GetFillComboBoxData(false, 0, ""), Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }

            dtpDate.ToDay();

            // These combos get a top ALL item and restore the last saved choice, with "-1" as the
            // default. The query treats index 0 as no filter.
            Modules.FillComboBoxUtil.Fill(cmbCustomerCategory, DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category"), Modules.FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("거래처분류1", "-1"));
            Modules.FillComboBoxUtil.Fill(cmbProductGroup1, DbObject.ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Modules.FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("상품그룹1", "-1"));

            // The stored value is the "True" or "False" text written by the expander event
            // handlers, which bool.Parse reads back here.
            expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", false.ToString()));

            // A per-PC setting chooses which product search window fbProduct opens. Both variants
            // allow picking several products, which RefreshSheet then reads through
            // ResultMutiCode.
            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                fbProduct.Parms = new ProductFindWindow.Params("")
                {
                    IsAllowMultiSelect = true,
                    IsMultiQtyView = false,
                    Ocode = (int)cmbOffice.SelectedValue,
                };
            }
            else
            {
                fbProduct.Parms = new ProductInformalFindWindow.Params("")
                {
                    IsAllowMultiSelect = true,
                    IsMultiQtyView = false,
                    Ocode = (int)cmbOffice.SelectedValue,
                };
            }

            // These restore saved indexes, not values. RefreshSheet turns indexes 1 and 2 into the
            // column values 0 and 1.
            cmbBrinelix_print_type.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbBrinelix_print_type", "0"));
            cmbApproval_type.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbApproval_type", "0"));

            InitSpread();
        }
        #endregion

        private void InitSpread()
        {
            // Applies the saved grid layout in view style. The two quantity columns then get the
            // quantity decimal places set in the database config.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, MjWpfControls.MjDataGrid.CustomSummaryType.None, true);

            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false);
            dataGrid1.SetColumnTypeNumber("exam_qty", GVar.ConfigDB.OptQtyDecNum, false, false);
        }

        #region Window_ContentRendered()
        /// <summary>
        /// Checks view permission after the content has rendered and closes the window if it is
        /// denied, so nothing more runs on this screen.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 조회권한 확인
            if (!GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }
        }
        #endregion

        #region Window_Closing()
        /// <summary>
        /// Saves the form settings through the shared closing step, then saves the grid's own
        /// layout.
        /// </summary>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }
        #endregion

        #region Window_PreviewKeyDown()
        /// <summary>
        /// Maps function keys to the toolbar buttons: F4 collect, F5 query, F7 print, F8 Excel, F9
        /// approve, F10 cancel approval, Esc close. A key acts only when no modifier is held, and
        /// marking it handled stops it from reaching other controls.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.F4:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        // PerformClick goes through the button's own handler, so any permission
                        // checks in that handler still apply to the shortcut key.
                        Modules.ControlsUtil.PerformClick(btnCallProc);
                        e.Handled = true;
                    }
                    break;

                case System.Windows.Input.Key.F5:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;

                case System.Windows.Input.Key.F7:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;

                case System.Windows.Input.Key.F8:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;

                case System.Windows.Input.Key.F9:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnApproval);
                        e.Handled = true;
                    }
                    break;

                case System.Windows.Input.Key.F10:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnApprovalCancel);
                        e.Handled = true;
                    }
                    break;

                case System.Windows.Input.Key.Escape:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion

        #region btnPrint_Click()
        /// <summary>
        /// Printing needs the "(GV)PrintYn" permission. When it is granted, the grid prints in
        /// landscape with the window title as its header.
        /// </summary>
        private void btnPrint_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE, false, true))
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            MjWpfControls.MjDataGridPrintContent pc = new MjWpfControls.MjDataGridPrintContent();

            pc.Header.Title = Title;
            pc.IsLandscape = true;

            dataGrid1.PrintDialog(pc);
        }
        #endregion

        #region btnExcel_Click()
        private void btnExcel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }
        #endregion

        #region btnClose_Click()
        private void btnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        #region btnCallProc_Click()
        /// <summary>
        /// Opens the collect dialog with the current office, date, optional customer category and
        /// product group, and the print-type choice. When the dialog returns true, the grid is
        /// queried again.
        /// </summary>
        private void btnCallProc_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            BrinelixShipMentCollectWindow win1 = new BrinelixShipMentCollectWindow();
            win1.m_iOcode = int.Parse(cmbOffice.SelectedValue.ToString());
            win1.m_dtBsetTime = dtpDate.DateTime;

            // Index 0 is the ALL item, so it is passed as null to mean no category filter, in line
            // with how RefreshSheet treats it.
            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                win1.m_iCC = int.Parse(cmbCustomerCategory.SelectedValue.ToString());
            }
            else
            {
                win1.m_iCC = null;
            }

            if (cmbProductGroup1.SelectedIndex > 0)
            {
                win1.m_iPC = int.Parse(cmbProductGroup1.SelectedValue.ToString());
            }
            else
            {
                win1.m_iPC = null;
            }

            // The raw combo index (0, 1 or 2) is passed on, not the column value that RefreshSheet
            // derives from it.
            win1.m_iBrinelix_Type = cmbBrinelix_print_type.SelectedIndex;
            win1.Owner = this.Owner;

            if (win1.ShowDialog() != true)
            {
                return;
            }

            this.Cursor = System.Windows.Input.Cursors.Wait;
            RefreshSheet();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }
        #endregion

        #region btnApproval_Click()
        /// <summary>
        /// Checks the "BrinelixApprovalYn" permission, then checks that at least one selected row
        /// can be approved, then asks for confirmation. Only after all three does ApprovalMain
        /// update the database.
        /// </summary>
        private void btnApproval_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth("BrinelixApprovalYn", DbObject.AuthorityType.VIEW_OR_USE, false, true, false))
            {
                System.Windows.MessageBox.Show("승인처리할 권한이 없습니다.", "확인");
                return;
            }

            if (!ApprovalValid()) return;

            if (System.Windows.MessageBox.Show("정말 선택한 자료 대상으로\n\n승인처리를 하시겠습니까?", "확인", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.No)
                return;

            this.Cursor = System.Windows.Input.Cursors.Wait;
            ApprovalMain();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }
        #endregion

        #region btnApprovalCancel_Click()
        /// <summary>
        /// Works like btnApproval_Click under the same permission name, but uses the cancel
        /// validator and ApprovalCancelMain.
        /// </summary>
        private void btnApprovalCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth("BrinelixApprovalYn", DbObject.AuthorityType.VIEW_OR_USE, false, true, false))
            {
                System.Windows.MessageBox.Show("승인취소할 권한이 없습니다.", "확인");
                return;
            }

            if (!ApprovalCanCelValid()) return;

            if (System.Windows.MessageBox.Show("정말 선택한 자료 대상으로\n\n승인취소를 하시겠습니까?", "확인", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.No)
            {
                return;
            }

            this.Cursor = System.Windows.Input.Cursors.Wait;
            ApprovalCancelMain();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }
        #endregion

        #region btnQuery_Click()
        private void btnQuery_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;
            RefreshSheet();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }
        #endregion

        #region RefreshSheet()
        /// <summary>
        /// Rebuilds the grid from the database using every current filter. The grid is cleared
        /// first, so it stays empty if the query fails.
        /// </summary>
        private void RefreshSheet()
        {
            m_dtTable = null;
            dataGrid1.ItemsSource = null;

            // sql Grid 출력
            string _sSql = string.Empty;

            _sSql = "SELECT";
            // The INNER JOINs leave out any shipment row that has no matching product, customer
            // category or product category. The LEFT JOIN keeps rows that have no load place, and
            // IFNULL turns that case into an empty string.
            _sSql += " a.midx, cc.name AS c_category, pc.name AS p_category, a.pcode, a.pname,";
            _sSql += " a.pnorm, p.unit, a.qty, a.exam_qty, a.approval_type, a.shipment_updated,";
            _sSql += " a.ocode, a.brinelix_print_type, a.dealdate, a.data_created, a.data_creator,";
            _sSql += " a.data_updated, a.data_updater, ";
            _sSql += " IFNULL(pl.loadplace, '') AS loadplace ";
            _sSql += " FROM brinelix_shipment_list AS a";
            _sSql += " INNER JOIN product_m AS p ON a.pcode = p.code";
            _sSql += " INNER JOIN customer_category AS cc ON a.cust_cate_code = cc.code";
            _sSql += " INNER JOIN product_category2 AS pc ON a.prod_cate_code2 = pc.code";
            // Load places are matched only for scode 1 and for the office currently selected, so
            // each product gets at most the rows for that office.
            _sSql += " LEFT JOIN product_loadplace AS pl ON a.pcode = pl.pcode AND pl.scode = 1 AND pl.ocode = " + cmbOffice.SelectedValue?.ToString();

            string sSqlWhere = string.Empty;

            // Every condition starts with " AND", so the WHERE clause can be assembled by
            // stripping that prefix once at the end.
            sSqlWhere += " AND a.ocode = " + cmbOffice.SelectedValue?.ToString();
            sSqlWhere += string.Format(" AND a.dealdate = '{0:yyyy-MM-dd}'", dtpDate.DateText);

            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                sSqlWhere += " AND a.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();
            }

            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sSqlWhere += " AND a.prod_cate_code2 = " + cmbProductGroup1.SelectedValue?.ToString();
            }

            // A multi-product pick takes priority over a single code or typed text. A positive
            // code filters by exact pcode. Otherwise any non-empty text filters by name.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sSqlWhere += " AND a.pcode = " + fbProduct.Code;
                }
                else if (fbProduct.Text != string.Empty)
                {
                    // Backslashes and single quotes are doubled so the text stays inside the
                    // quoted literal. No % is added, so the text matches a whole name unless it
                    // contains wildcards itself.
                    sSqlWhere += " AND a.pname LIKE '" + fbProduct.Text?.Replace("\\", "\\\\").Replace("'", "''") + "'";
                }
            }
            else
            {
                // No comparison operator is inserted here, so ResultMutiCode must already carry
                // its own, for example an IN list.
                sSqlWhere += string.Format(" AND a.pcode  {0}", fbProduct.ResultMutiCode);
            }

            // Combo index 1 filters on column value 0, and index 2 on value 1. Index 0 adds no
            // condition.
            if (cmbBrinelix_print_type.SelectedIndex > 0)
            {
                if (cmbBrinelix_print_type.SelectedIndex == 1)
                {
                    sSqlWhere += " AND a.brinelix_print_type = 0";
                }
                else if (cmbBrinelix_print_type.SelectedIndex == 2)
                {
                    sSqlWhere += " AND a.brinelix_print_type = 1";
                }
            }

            if (cmbApproval_type.SelectedIndex > 0)
            {
                if (cmbApproval_type.SelectedIndex == 1)
                {
                    sSqlWhere += " AND a.approval_type = 0";
                }
                else if (cmbApproval_type.SelectedIndex == 2)
                {
                    sSqlWhere += " AND a.approval_type = 1";
                }
            }


            // Query조건
            if (sSqlWhere != string.Empty)
            {
                // Substring(4) removes the leading " AND". For example, " AND a.ocode = 3 AND
                // a.dealdate = '...'" becomes " a.ocode = 3 AND a.dealdate = '...'", which follows
                // WHERE directly.
                _sSql += " WHERE" + sSqlWhere.Substring(4);
            }

            _sSql += " ORDER BY a.cust_cate_code, a.prod_cate_code2, a.pcode";

            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(_sSql);
            // Setting midx as the primary key gives each row an identity, which ApprovalSub and
            // ApprovalCancelSub use to target their updates.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "midx" });

            dataGrid1.ItemsSource = m_dtTable;

            // When there are no rows, a floating notice is shown instead of a dialog, and the
            // empty table stays bound.
            if (m_dtTable.Rows.Count == 0)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }

            dataGrid1.View.Focus();
        }
        #endregion

        #region dataGrid1_CustomUnboundColumnData()
        /// <summary>
        /// Fills three unbound display columns from each row's underlying fields. DBNull, or a code
        /// other than 0 or 1, shows as an empty string.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            if (e.IsGetData == true)
            {
                if (e.Column == col_brinelix_print_type_name)
                {
                    string sType = string.Empty;

                    if (e.GetListSourceFieldValue("brinelix_print_type") != DBNull.Value)
                    {
                        int nCategory = Convert.ToInt32(e.GetListSourceFieldValue("brinelix_print_type"));

                        if (nCategory == 0)
                        {
                            // Print type 0 is shown as "1회차" and 1 as "2회차".
                            sType = "1회차";
                        }
                        else if (nCategory == 1)
                        {
                            sType = "2회차";
                        }
                    }
                    e.Value = sType;
                }
                else if (e.Column == col_match_name)
                {
                    string sCheck = string.Empty;

                    // Both quantities must be present. The comparison is an exact double equality,
                    // so 10 and 10.0 match, while 10 and 10.001 do not.
                    if (e.GetListSourceFieldValue("qty") != DBNull.Value && e.GetListSourceFieldValue("exam_qty") != DBNull.Value)
                    {
                        double qty = Convert.ToDouble(e.GetListSourceFieldValue("qty"));
                        double exam_qty = Convert.ToDouble(e.GetListSourceFieldValue("exam_qty"));

                        if (qty == exam_qty)
                        {
                            sCheck = "일치";
                        }
                        else
                        {
                            sCheck = "불일치";
                        }
                    }
                    e.Value = sCheck;
                }
                else if (e.Column == col_approval_type_name)
                {
                    string sType = string.Empty;

                    if (e.GetListSourceFieldValue("approval_type") != DBNull.Value)
                    {
                        int nCategory = Convert.ToInt32(e.GetListSourceFieldValue("approval_type"));

                        if (nCategory == 0)
                        {
                            sType = "미승인";
                        }
                        else if (nCategory == 1)
                        {
                            sType = "승인";
                        }
                    }
                    e.Value = sType;
                }
            }
        }
        #endregion

        #region ApprovalValid()
        /// <summary>
        /// 승인처리시 Valid체크
        /// </summary>
        private bool ApprovalValid()
        {
            // Fails if no query has run, if it returned no rows, or if nothing is selected. It
            // then stops at the first selected row with exam_qty > 0 and approval_type 0, because
            // a single eligible row is enough to continue.
            int nCnt = 0;

            if (m_dtTable == null)
            {
                System.Windows.MessageBox.Show("승인처리할 자료를 선택하여 주십시오.", "확인");
                return false;
            }

            if (m_dtTable.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show("승인처리할 자료를 선택하여 주십시오.", "확인");
                return false;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("승인처리할 자료를 선택하여 주십시오.", "확인");
                return false;
            }

            foreach (DataRowView nRow in dataGrid1.SelectedItems)
            {
                DataRow dr = nRow.Row;

                // The fields are read through ToString and then parsed, so every row is expected
                // to hold numeric values in both columns.
                if(double.Parse(dr["exam_qty"].ToString()) > 0 && int.Parse(dr["approval_type"].ToString()) == 0)
                {
                    nCnt += 1;
                    break;
                }
            }

            if (nCnt == 0)
            {
                System.Windows.MessageBox.Show("선택한 자료중 [승인처리]를 할 자료는 없습니다.", "확인");
                return false;
            }

            return true;
        }
        #endregion

        #region ApprovalMain()
        /// <summary>
        /// 승인처리 메인
        /// </summary>
        private void ApprovalMain()
        {
            // The first pass counts eligible rows to size the progress dialog. The second pass
            // updates them. For example, with 5 rows selected and 3 eligible, of which 2 succeed,
            // the notice reads "총3건 중 2건".
            int nCnt = 0;
            int nTotalCnt = 0;

            foreach (DataRowView nRow in dataGrid1.SelectedItems)
            {
                DataRow dr = nRow.Row;

                if (double.Parse(dr["exam_qty"].ToString()) > 0 && int.Parse(dr["approval_type"].ToString()) == 0)
                {
                    nTotalCnt += 1;
                }
            }

            var win = new MjWpfForms.ProgressDialog();
            win.Show(this.Owner, "승인처리중..", nTotalCnt);

            foreach (DataRowView nRow in dataGrid1.SelectedItems)
            {
                DataRow dr = nRow.Row;

                // The eligibility test is the same as in ApprovalValid, so rows that are not
                // eligible are skipped without moving the progress bar.
                if (double.Parse(dr["exam_qty"].ToString()) > 0 && int.Parse(dr["approval_type"].ToString()) == 0)
                {
                    if (ApprovalSub(dr))
                    {
                        // The in-memory row changes only after the database update succeeds, so
                        // the grid and the table stay in step. A failed row keeps status 0.
                        dr["approval_type"] = 1;
                        nCnt += 1;
                    }
                    // Progress advances for every eligible row, whether its update succeeded or
                    // failed, so the bar always reaches the total counted above.
                    win.Increase();
                }
            }

            win.Close();

            // The notice appears if at least one update succeeded. An error box appears only when
            // every attempt failed.
            if (nCnt > 0)
            {
                MjWpfForms.FloatMsg.Show("총" + nTotalCnt.ToString() + "건 중 " + nCnt.ToString() + "건 승인처리 되었습니다.", this, false, 1000);
            }
            else
            {
                System.Windows.MessageBox.Show("승인처리 작업이 실패하였습니다.", "확인");
            }
        }
        #endregion

        #region ApprovalSub()
        /// <summary>
        /// 승인처리 업데이트(약식)
        /// </summary>
        private bool ApprovalSub(DataRow _nRow)
        {
            // Sets approval_type to 1 for the single row identified by its midx. Only a negative
            // result from ExecuteNonQuerySilent counts as failure, so an update that touches no
            // rows still reports success.
            string _sSql = string.Empty;

            _sSql = "UPDATE brinelix_shipment_list AS a SET";
            _sSql += " a.approval_type = 1";
            _sSql += " WHERE";
            _sSql += " a.midx = " + _nRow["midx"].ToString();

            if (GVar.Db.ExecuteNonQuerySilent(_sSql) < 0)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region ApprovalCanCelValid()
        /// <summary>
        /// 승인취소시 Valid체크
        /// </summary>
        private bool ApprovalCanCelValid()
        {
            // Same checks as ApprovalValid, except that eligibility is approval_type 1 alone, with
            // no exam_qty condition.
            int nCnt = 0;

            if (m_dtTable == null)
            {
                System.Windows.MessageBox.Show("승인취소할 자료를 선택하여 주십시오.", "확인");
                return false;
            }

            if (m_dtTable.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show("승인취소할 자료를 선택하여 주십시오.", "확인");
                return false;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("승인취소할 자료를 선택하여 주십시오.", "확인");
                return false;
            }

            foreach (DataRowView nRow in dataGrid1.SelectedItems)
            {
                DataRow dr = nRow.Row;

                if (int.Parse(dr["approval_type"].ToString()) == 1)
                {
                    nCnt += 1;
                    break;
                }
            }

            if (nCnt == 0)
            {
                System.Windows.MessageBox.Show("선택한 자료중 [승인취소]를 할 자료는 없습니다.", "확인");
                return false;
            }

            return true;
        }
        #endregion

        #region ApprovalCancelMain()
        /// <summary>
        /// 승인취소 메인
        /// </summary>
        private void ApprovalCancelMain()
        {
            // Mirrors ApprovalMain: count the approved rows, then update each one and set it back
            // to 0 only when its database update succeeds.
            int nCnt = 0;
            int nTotalCnt = 0;

            foreach (DataRowView nRow in dataGrid1.SelectedItems)
            {
                DataRow dr = nRow.Row;

                if (int.Parse(dr["approval_type"].ToString()) == 1)
                {
                    nTotalCnt += 1;
                }
            }

            var win = new MjWpfForms.ProgressDialog();
            win.Show(this.Owner, "승인취소중..", nTotalCnt);

            foreach (DataRowView nRow in dataGrid1.SelectedItems)
            {
                DataRow dr = nRow.Row;

                if (int.Parse(dr["approval_type"].ToString()) == 1)
                {
                    if (ApprovalCancelSub(dr))
                    {
                        dr["approval_type"] = 0;
                        nCnt += 1;
                    }
                    win.Increase();
                }
            }

            win.Close();

            if (nCnt > 0)
            {
                MjWpfForms.FloatMsg.Show("총" + nTotalCnt.ToString() + "건 중 " + nCnt.ToString() + "건 승인처리 되었습니다.", this, false, 1000);
            }
            else
            {
                System.Windows.MessageBox.Show("승인처리 작업이 실패하였습니다.", "확인");
            }
        }
        #endregion

        #region ApprovalCancelSub()
        /// <summary>
        /// 승인취소 업데이트(약식)
        /// </summary>
        private bool ApprovalCancelSub(DataRow _nRow)
        {
            // Sets approval_type back to 0 for the row with this midx. As in ApprovalSub, only a
            // negative result counts as failure.
            string _sSql = string.Empty;

            _sSql = "UPDATE brinelix_shipment_list AS a SET";
            _sSql += " a.approval_type = 0";
            _sSql += " WHERE";
            _sSql += " a.midx = " + _nRow["midx"].ToString();

            if (GVar.Db.ExecuteNonQuerySilent(_sSql) < 0)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region cmbOffice_SelectionChanged()
        private void cmbOffice_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Skips selection changes that have no previous item, such as the initial fill in
            // Window_Loaded, so that loading does not start a query.
            if (e.RemovedItems.Count == 0 || e.AddedItems.Count == 0) return;

            Modules.ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        #region cmbCustomerCategory_SelectionChanged()
        /// <summary>
        /// Saves the chosen category under its config key and re-queries. The RemovedItems guard
        /// means that filling the combo at load triggers neither step.
        /// </summary>
        private void cmbCustomerCategory_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            if (cmbCustomerCategory.SelectedValue != null)
            {
                m_cfgForm.SetValue("거래처분류1", cmbCustomerCategory.SelectedValue.ToString());
            }
            else
            {
                // With no selected value, the stored value is written back unchanged, so the saved
                // choice is kept.
                m_cfgForm.SetValue("거래처분류1", m_cfgForm.GetValue("거래처분류1", "-1"));
            }

            Modules.ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        #region cmbProductGroup1_SelectionChanged()
        private void cmbProductGroup1_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            if (cmbProductGroup1.SelectedValue != null)
            {
                m_cfgForm.SetValue("상품그룹1", cmbProductGroup1.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("상품그룹1", m_cfgForm.GetValue("상품그룹1", "-1"));
            }

            Modules.ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        #region expander1_Collapsed()
        /// <summary>
        /// Both expander handlers store the current state, so the next load restores it.
        /// </summary>
        private void expander1_Collapsed(object sender, System.Windows.RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }
        #endregion

        #region expander1_Expanded()
        private void expander1_Expanded(object sender, System.Windows.RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }
        #endregion

        #region fbProduct_AfterFind()
        /// <summary>
        /// Clears the grid after a product search. It re-queries only when a product code came
        /// back, so after text-only input the grid stays empty until the next query.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            dataGrid1.ItemsSource = null;

            if (fbProduct.Code != string.Empty)
            {
                Modules.ControlsUtil.PerformClick(btnQuery);
            }
        }
        #endregion

        #region fbProduct_GotFocus()
        /// <summary>
        /// When the per-PC search-mode setting no longer matches the current Parms type, Parms is
        /// rebuilt for the configured window. The type is identified by comparing Parms.ToString()
        /// with nested-type names.
        /// </summary>
        private void fbProduct_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    fbProduct.Parms = new ProductFindWindow.Params("")
                    {
                        IsAllowMultiSelect = true,
                        IsMultiQtyView = false,
                    };
                }
            }
            else
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    fbProduct.Parms = new ProductInformalFindWindow.Params("")
                    {
                        IsAllowMultiSelect = true,
                        IsMultiQtyView = false,
                    };
                }
            }
        }
        #endregion

        #region cmbBrinelix_print_type_SelectionChanged()
        /// <summary>
        /// Saves the selected index rather than a value, which matches how Window_Loaded restores
        /// it. The check on Items.Count skips changes that happen while the combo has no items.
        /// </summary>
        private void cmbBrinelix_print_type_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbBrinelix_print_type.Items.Count == 0) return;

            m_cfgForm.SetValue("cmbBrinelix_print_type", cmbBrinelix_print_type.SelectedIndex.ToString());

            Modules.ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        #region cmbApproval_type_SelectionChanged()
        /// <summary>
        /// Follows the same save-then-query pattern as the print-type combo, using the index
        /// mapping described in RefreshSheet.
        /// </summary>
        private void cmbApproval_type_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbApproval_type.Items.Count == 0) return;

            m_cfgForm.SetValue("cmbApproval_type", cmbApproval_type.SelectedIndex.ToString());

            Modules.ControlsUtil.PerformClick(btnQuery);
        }
        #endregion
    }
}

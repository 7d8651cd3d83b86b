/*
 * Lists shop member accounts from the `User` table of the `Db_Brinelix` connection in a grid, and
 * lets the operator approve pending members as customers in the `GVar.Db` database. `RefreshSheet`
 * builds the member query from the status combo, the find box and the row limit. It then adds
 * empty accounting columns through `AddColTable`, and `ReFreshBrinelixCustSync` fills them by
 * matching `customers.code` against each member's `mjCode`. Approval runs `ApprovalValid`, a
 * confirmation prompt, then `ApprovalMain`, which calls `ApprovalSub` for each selected
 * `PRESIGNUP` member that has no `mjCode` and reloads the grid if any approval succeeded.
 * `m_dtTable` is shared by every step: it is the grid's source, and the data the approval code
 * reads and writes.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using J3Main.Modules;
using J3Main.DbObject;
using MjWpfControls;
using MjWpfForms;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// BrinelixCustManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class BrinelixCustManageUC : MdiChildCommon
    {
        /// <summary>
        /// Member rows merged with customer columns, bound to `dataGrid1` as its ItemsSource; each
        /// query replaces it with a new table, and it stays null until the first query returns
        /// data.
        /// </summary>
        DataTable m_dtTable = null;

        /// <summary>
        /// Per-user form settings keyed by this class's type name; they hold the saved status combo
        /// index and the search limit, and are saved again on closing.
        /// </summary>
        private IConfigManager m_cfgForm = null;
        /// <summary>
        /// Grid layout settings, looked up by the form config's ID so that each form keeps its own
        /// column layout.
        /// </summary>
        private IConfigManager m_cfgGrid = null;

        /// <summary>
        /// Search-field chooser whose `GetSQL` output becomes part of the WHERE clause in
        /// `RefreshSheet`; it is closed together with this window.
        /// </summary>
        private FindSetupWindow m_FindSetupWindow = null;

        public BrinelixCustManageUC()
        {
            InitializeComponent();

            // The form config must be loaded first, because both the grid config and the
            // find-setup config are keyed from its ID, the latter with a `_FindSetup` suffix.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before any search fields or grid
            // setup are applied.
            if (!this.LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }

            //////////////////////////////////////////////////////////////////////
            // m_FindSetupWindow 정보 추가
            //////////////////////////////////////////////////////////////////////
            m_FindSetupWindow.AddA("a.businessName", "회원명", FindSetupWindow.OperatorType.LIKE, true);
            // Every field name carries the `a.` alias that `RefreshSheet` gives the `User` table,
            // because `GetSQL` text is placed directly inside that query's WHERE clause; twelve
            // fields are registered here.
            m_FindSetupWindow.AddA("a.ceoName", "대표자명", FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.businessType", "업태", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.businessSector", "종목", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.bizNum", "사업/주민번호", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.specifiedOrganization", "종사업장번호", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.zipCode", "우편번호", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.address", "주소", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.phone", "휴대전화번호", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.fax", "팩스번호", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.email", "이메일", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.accountId", "회원ID", FindSetupWindow.OperatorType.LIKE, false);

            // Called only after all the fields above are registered.
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = Owner;

            searchLimitBox.Setting(m_cfgForm);

            // The saved index defaults to "0", which selects the first combo entry and applies no
            // status filter in `RefreshSheet`.
            int index = int.Parse(m_cfgForm.GetValue("cmbStatus", "0"));
            // Setting the index here does not trigger a query, because
            // `cmbStatus_SelectionChanged` ignores a change that has no removed items.
            cmbStatus.SelectedIndex = index;

            // Grid setup runs last; no data is loaded until the operator queries.
            this.InitSpread(); //그리드 초기화
        }

        private void InitSpread()
        {
            // Applies the saved grid layout and a SUM custom summary type to the grid.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.SUM);

            // Both price-group combos get the same sale-mode price list; one is for the member's
            // `multiPriceGroupId` and the other for the customer's `sale_price_no`.
            cmb_sale_price_no.ItemsSource = MultpriceTable.GetComboBoxMultiPriceList(BizMode.SALE);
            cmb_multiPriceGroupId.ItemsSource = MultpriceTable.GetComboBoxMultiPriceList(BizMode.SALE);

            // The member discount and the customer discount are both shown as percentages.
            dataGrid1.SetColumnTypePercent("salesDiscountRate");
            dataGrid1.SetColumnTypePercent("sale_dcrate");

        }
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Permission is checked after the content renders, so a user without view/use rights
            // sees the window close immediately.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                this.Close();
                return;
            }
        }

        /// <summary>
        /// Closes the find-setup window, stores the form settings, then saves the grid layout;
        /// `ItemCancelEventArgs` is never cancelled here.
        /// </summary>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            m_FindSetupWindow.Close();

            ClosingCommon(m_cfgForm);

            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// Shortcuts fire only when no modifier key is held: F5 query, F7 print, F8 Excel, F9
        /// approve, Esc close. Marking the key handled in the preview phase stops it from reaching
        /// the focused control.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
                case Key.F9:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnApproval);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing also needs the separate `(GV)PrintYn` right; without it an information
            // message is shown and nothing is printed.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068); //인쇄출력권한이 없어 작업을 취소합니다.
                return;
            }

            // Prints the grid in landscape with the window title as the header.
            MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = this.Title;
            content.IsLandscape = true;
            dataGrid1.PrintDialog(content);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnApproval_Click(object sender, RoutedEventArgs e)
        {
            // Validation runs before the prompt, so the operator is asked to confirm only when at
            // least one selected row can be approved.
            if (ApprovalValid()==false) { return; }
            if (MessageBox.Show("정말 선택한 자료 대상으로\n\n승인처리를 하시겠습니까?\n\n※천년기준 신규거래처가 생성됩니다."
                , "확인", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                return;

            // The wait cursor covers the whole approval pass, including the grid reload that
            // `ApprovalMain` may do.
            this.Cursor = System.Windows.Input.Cursors.Wait;
            ApprovalMain();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;
            RefreshSheet();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Reloads `m_dtTable` from the member database and merges in customer data. If the member
        /// query returns null, the grid stays cleared and the table stays null.
        /// </summary>
        private void RefreshSheet()
        {
            if (m_dtTable != null)
                m_dtTable = null;
            dataGrid1.ItemsSource = null;

            string strQuery = string.Empty;
            strQuery = "SELECT";
            strQuery += " a.id, a.mjCode, a.businessName, a.ceoName,";
            strQuery += " a.businessType, a.businessSector, a.bizNum,";
            strQuery += " a.specifiedOrganization, a.zipCode, a.address,";
            strQuery += " a.phone, a.fax, a.email, a.salesDiscountRate,";
            strQuery += " a.accountId, a.name, a.multiPriceGroupId, a.`status`";
            strQuery += " FROM `User` AS a";
            
            string subWhere = string.Empty;
            // Index 0 adds no filter. Indexes 1–5 map to `PRESIGNUP`, `ACTIVE`, `INACTIVE`,
            // `DELETED` and `EXISTING`, and any higher index adds nothing.
            if (cmbStatus.SelectedIndex > 0)
            {
                if (cmbStatus.SelectedIndex == 1)
                {
                    subWhere += " AND a.`status` = 'PRESIGNUP'";
                }
                else if (cmbStatus.SelectedIndex == 2)
                {
                    subWhere += " AND a.`status` = 'ACTIVE'";
                }
                else if (cmbStatus.SelectedIndex == 3)
                {
                    subWhere += " AND a.`status` = 'INACTIVE'";
                }
                else if (cmbStatus.SelectedIndex == 4)
                {
                    subWhere += " AND a.`status` = 'DELETED'";
                }
                else if (cmbStatus.SelectedIndex == 5)
                {
                    subWhere += " AND a.`status` = 'EXISTING'";
                }
            }
            // Text filtering happens only when the find box is not empty and at least one search
            // field is selected; otherwise the text is ignored.
            if (txtFind.Text != string.Empty)
            {
                if (m_FindSetupWindow.SelCount() > 0)
                    subWhere += string.Format(" AND ({0})", m_FindSetupWindow.GetSQL(txtFind.Text));
            }

            // Every condition starts with " AND", and `Substring(4)` removes the first one. For
            // example, " AND a.`status` = 'ACTIVE'" becomes " WHERE a.`status` = 'ACTIVE'".
            if (subWhere != string.Empty)
                strQuery = strQuery + " WHERE" + subWhere.Substring(4);

            strQuery += " ORDER BY a.id";
            // The limit is wrapped around the finished query, so it applies after the `ORDER BY`
            // on `id`.
            if (searchLimitBox.IsChecked)
                strQuery = GVar.Db_Brinelix.MakeSqlLimit(strQuery, searchLimitBox.GetIntValue());

            if (m_dtTable != null)
                m_dtTable.Dispose();
            m_dtTable = GVar.Db_Brinelix.GetDataTable(strQuery, true);
            if (m_dtTable == null)
                return;

            //col_code1 외 data table 필드 처리
            this.AddColTable();

            //정식거래처(천년) 정보 갱신작업
            if (m_dtTable != null && m_dtTable.Rows.Count > 0)
                this.ReFreshBrinelixCustSync();

            // The key on `id` is set after the added columns are filled and before the table is
            // bound to the grid.
            GVar.Db_Brinelix.CreateTablePrimaryKey(m_dtTable, "id");
            dataGrid1.ItemsSource = m_dtTable;
            dataGrid1.View.Focus();
        }

        /// <summary>
        /// Adds seventeen unbound columns named after the customer table's fields, so one grid row
        /// can show both member and customer values. All are strings except `sale_dcrate` (double)
        /// and `sale_price_no` (int).
        /// </summary>
        private void AddColTable()
        {
            ///////////////////////////////////////
            DataColumn tempCol = new DataColumn("code1", typeof(string));
            tempCol.DefaultValue = DBNull.Value;
            // The accounting columns must exist before ReFreshBrinelixCustSync writes into them. With
            // DBNull as the default, unlinked members show blanks.
            m_dtTable.Columns.Add(tempCol);

            DataColumn tempCol2 = new DataColumn("code2", typeof(string));
            tempCol2.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(tempCol2);

            DataColumn tempCol3 = new DataColumn("comp_name", typeof(string));
            tempCol3.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(tempCol3);

            DataColumn tempCo4 = new DataColumn("comp_alias", typeof(string));
            tempCo4.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(tempCo4);

            DataColumn tempCol5 = new DataColumn("ceo_name", typeof(string));
            tempCol5.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(tempCol5);

            DataColumn tempCol6 = new DataColumn("biz_status", typeof(string));
            tempCol6.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(tempCol6);

            DataColumn tempCol7 = new DataColumn("biz_item", typeof(string));
            tempCol7.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(tempCol7);

            DataColumn tempCol8 = new DataColumn("comp_sn", typeof(string));
            tempCol8.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(tempCol8);

            DataColumn tempCol9 = new DataColumn("zipcode", typeof(string));
            tempCol9.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(tempCol9);

            DataColumn tempCol10 = new DataColumn("addr_m", typeof(string));
            tempCol10.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(tempCol10);

            DataColumn tempCol11 = new DataColumn("addr_d", typeof(string));
            tempCol11.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(tempCol11);

            DataColumn tempCol12 = new DataColumn("hpno", typeof(string));
            tempCol12.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(tempCol12);

            DataColumn tempCol13 = new DataColumn("faxno", typeof(string));
            tempCol13.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(tempCol13);

            DataColumn tempCol14 = new DataColumn("email_jego", typeof(string));
            tempCol14.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(tempCol14);

            DataColumn tempCol15 = new DataColumn("sale_dcrate", typeof(double));
            tempCol15.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(tempCol15);

            DataColumn tempCol16 = new DataColumn("login_id", typeof(string));
            tempCol16.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(tempCol16);

            DataColumn tempCol17 = new DataColumn("sale_price_no", typeof(int));
            tempCol17.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(tempCol17);

            ///////////////////////////////////////
        }

        //정식거래처(천년) 정보 갱신작업
        private void ReFreshBrinelixCustSync()
        {
            // Copies customer details into the member rows. A customer matches when its `code`, as
            // text, equals the member's `mjCode`.
            string strQuery = string.Empty;
            DataTable dtTmpTable = null;

            strQuery = "SELECT";
            strQuery += " a.code, a.code1, a.code2, a.comp_name, a.comp_alias,";
            strQuery += " a.ceo_name, a.biz_status, a.biz_item,";
            strQuery += " a.comp_sn, a.zipcode, a.addr_m, a.addr_d, a.hpno,";
            strQuery += " a.faxno, a.email AS email_jego, a.sale_dcrate,";
            strQuery += " a.login_id, a.sale_price_no";
            strQuery += " FROM customers AS a";
            strQuery += " WHERE";
            // Only customers whose `biztype` is 1 or 2 are read; these are fetched from `GVar.Db`,
            // not from the member connection.
            strQuery += " a.biztype IN (1,2)";
            strQuery += " ORDER BY a.code";

            dtTmpTable = GVar.Db.GetDataTable(strQuery, true);
            // With no customers found, the added columns stay DBNull and the table is left without
            // an `AcceptChanges` call.
            if (dtTmpTable == null)
                return;
            if (dtTmpTable.Rows.Count == 0)
                return;

            for (int i = 0; i < dtTmpTable.Rows.Count; i++)
            {
                DataRow srcRow = dtTmpTable.Rows[i];
                DataRow[] targetRow;
                // Rows are matched by string comparison on `mjCode`. Members with no `mjCode`
                // never match. If several members share a code, only the first one is filled.
                targetRow = m_dtTable.Select(" mjCode = '" + srcRow["code"].ToString() + "'");
                if (targetRow.Length > 0)
                {
                    targetRow[0]["code1"] = srcRow["code1"];
                    targetRow[0]["code2"] = srcRow["code2"];
                    targetRow[0]["comp_name"] = srcRow["comp_name"];
                    targetRow[0]["comp_alias"] = srcRow["comp_alias"];
                    targetRow[0]["ceo_name"] = srcRow["ceo_name"];
                    targetRow[0]["biz_status"] = srcRow["biz_status"];
                    targetRow[0]["biz_item"] = srcRow["biz_item"];
                    targetRow[0]["comp_sn"] = srcRow["comp_sn"];
                    targetRow[0]["zipcode"] = srcRow["zipcode"];
                    targetRow[0]["addr_m"] = srcRow["addr_m"];
                    targetRow[0]["addr_d"] = srcRow["addr_d"];
                    targetRow[0]["hpno"] = srcRow["hpno"];
                    targetRow[0]["faxno"] = srcRow["faxno"];
                    targetRow[0]["email_jego"] = srcRow["email_jego"];
                    targetRow[0]["sale_dcrate"] = srcRow["sale_dcrate"];
                    targetRow[0]["login_id"] = srcRow["login_id"];
                    targetRow[0]["sale_price_no"] = srcRow["sale_price_no"];
                }
            }
            // Marks the filled-in values as unchanged, so the merged rows start with no pending
            // edits.
            m_dtTable.AcceptChanges();
        }

        private void searchManageBox_Query(object sender, EventArgs e)
        {
            // Re-raises the query button's click, so this event goes through the same wait-cursor
            // and refresh path.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
                // After an Enter-triggered query that returns no rows, focus goes back to the find
                // box so the text can be edited again.
                if (m_dtTable.Rows.Count == 0)
                    txtFind.Focus();
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            // Opens the field chooser centred on its button; the chosen fields affect the next
            // query.
            m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
        }

        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // Only supplies values; the status column is read-only display text.
            if (e.IsGetData == false) { return; }
            if (e.Column == col_status_name)
            {
                string strTmp = string.Empty;
                // A DBNull status leaves the cell empty, and a status that isn't one of the five
                // known codes shows "미지정".
                if (e.GetListSourceFieldValue("status") != System.DBNull.Value)
                {
                    string strValue = e.GetListSourceFieldValue("status").ToString();
                    if (strValue == "PRESIGNUP")
                        strTmp = "미승인[PRESIGNUP]";
                    else if (strValue == "ACTIVE")
                        strTmp = "사용중[ACTIVE]";
                    else if (strValue == "INACTIVE")
                        strTmp = "사용중지[INACTIVE]";
                    else if (strValue == "DELETED")
                        strTmp = "삭제처리[DELETED]";
                    else if (strValue == "EXISTING")
                        strTmp = "기존고객[EXISTING]";
                    else
                        strTmp = "미지정";
                }
                e.Value = strTmp;
            }
        }

        private void cmbStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the first selection and the case where the combo is empty, so loading the
            // saved index neither saves the setting again nor runs a query.
            if (e.RemovedItems.Count == 0 || cmbStatus.Items.Count == 0)
            {
                return;
            }

            // The new index is saved before the query runs, so the next opening starts with the
            // same filter.
            m_cfgForm.SetValue("cmbStatus", cmbStatus.SelectedIndex.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Returns true only when the grid has data, at least one row is selected, and one of the
        /// selected rows is a `PRESIGNUP` member with an empty `mjCode`. Each failure shows its own
        /// message.
        /// </summary>
        private bool ApprovalValid()
        {
            int iCheck = 0;
            //정상처리 유무 체크
            if (m_dtTable == null)
            {
                MessageBox.Show("승인처리할 자료를 선택하여 주십시오.", "확인");
                return false;
            }
            if (m_dtTable.Rows.Count == 0)
            {
                MessageBox.Show("승인처리할 자료를 선택하여 주십시오.", "확인");
                return false;
            }


            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("승인처리할 자료를 선택하여 주십시오.", "확인");
                return false;
            }


            //실제 승인처리 대상건수 체크
            for (int i = 0; i < dataGrid1.SelectedItems.Count; i++)
            {
                DataRow dr = (dataGrid1.SelectedItems[i] as DataRowView).Row;
                if (dr["status"].ToString() == "PRESIGNUP" && dr["mjCode"].ToString() == "")
                {
                    iCheck += 1;
                    break;
                }
            }
            if (iCheck == 0)
            {
                MessageBox.Show("선택한 자료중 [승인처리]를 할 자료는 없습니다.", "확인");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Counts the qualifying rows first to size the progress dialog, then approves them one by
        /// one. For example, 5 selected rows with 3 qualifying and 2 successes report "총3건 중 2건"
        /// and reload the grid.
        /// </summary>
        private void ApprovalMain()
        {
            int iCheck = 0;
            int iTotalCheck = 0;

            for (int i = 0; i < dataGrid1.SelectedItems.Count; i++)
            {
                DataRow dr = (dataGrid1.SelectedItems[i] as DataRowView).Row;
                // This uses the same test as `ApprovalValid`; rows already linked by `mjCode` or
                // not pending are skipped.
                if (dr["status"].ToString() == "PRESIGNUP" && dr["mjCode"].ToString() == "")
                    iTotalCheck += 1;
            }

            ProgressDialog dlg = new ProgressDialog();
            dlg.Show(Owner, "회원상태 승인처리중..", iTotalCheck);

            for (int i = 0; i < dataGrid1.SelectedItems.Count; i++)
            {
                DataRow dr = (dataGrid1.SelectedItems[i] as DataRowView).Row;
                if (dr["status"].ToString() == "PRESIGNUP" && dr["mjCode"].ToString() == "")
                {
                    if (ApprovalSub(dr) == true) { iCheck += 1; }
                    // The progress bar advances for each attempted row, whether or not the
                    // approval succeeded.
                    dlg.Increase();
                }
            }
            dlg.Close();

            // The grid reloads only when at least one approval succeeded; if every approval
            // failed, only a message is shown and the grid is left as it was.
            if (iCheck > 0)
            {
                FloatMsg.Show("총" + iTotalCheck.ToString() + "건 중 " + iCheck.ToString() + "건 승인처리 되었습니다.", this);


                this.Cursor = System.Windows.Input.Cursors.Wait;
                RefreshSheet();
                this.Cursor = System.Windows.Input.Cursors.Arrow;

            }
            else
            {
                MessageBox.Show("승인처리 작업이 실패하였습니다.", "확인");
            }
        }

        /// <summary>
        /// Creates one customer record in `GVar.Db` from a member row and links the two. Returns
        /// false when validation or the insert fails, in which case the member row is left
        /// unchanged.
        /// </summary>
        private bool ApprovalSub(DataRow _nRow)
        {
            int _nCode = -1;
            DataRow dr = null;

            TableBase BrinelixTable = new CustomersTable(GVar.Db);
            // An empty table with the customer table's schema is used as the row template. The
            // four extra columns give default values of 0 for the three begin amounts and 1 for
            // `approvalyn`.
            DataTable dtAddCol = GVar.Db.GetEmptyDataTable(BrinelixTable.TableName);

            DataColumn tempCol = new DataColumn("begin_arrear", typeof(double));
            tempCol.DefaultValue = 0;
            dtAddCol.Columns.Add(tempCol);

            DataColumn tempCol1 = new DataColumn("begin_recvbl", typeof(double));
            tempCol1.DefaultValue = 0;
            dtAddCol.Columns.Add(tempCol1);

            DataColumn tempCol2 = new DataColumn("begin_pt", typeof(double));
            tempCol2.DefaultValue = 0;
            dtAddCol.Columns.Add(tempCol2);

            DataColumn tempCol3 = new DataColumn("approvalyn", typeof(int));
            tempCol3.DefaultValue = 1;
            dtAddCol.Columns.Add(tempCol3);

            dr = BrinelixTable.GetNewRow(dtAddCol);
            dr["code1"] = DBNull.Value;
            // The business name fills both `comp_name` and `comp_alias`. The address goes entirely
            // into `addr_m`, with `addr_d` left blank.
            dr["comp_name"] = _nRow["businessName"].ToString();
            dr["comp_alias"] = _nRow["businessName"].ToString();
            dr["biztype"] = 1;
            dr["ocode"] = 1;
            dr["ceo_name"] = _nRow["ceoName"].ToString();
            dr["biz_item"] = _nRow["businessSector"].ToString();
            dr["comp_sn"] = _nRow["bizNum"].ToString();
            dr["biz_status"] = _nRow["businessType"].ToString();
            dr["sub_comp_sn"] = _nRow["specifiedOrganization"].ToString();
            dr["zipcode"] = _nRow["zipCode"].ToString();
            dr["addr_m"] = _nRow["address"].ToString();
            dr["addr_d"] = String.Empty;
            dr["hpno"] = _nRow["phone"].ToString();
            dr["faxno"] = _nRow["fax"].ToString();
            dr["email"] = _nRow["email"].ToString();

            dr["login_id"] = _nRow["accountId"].ToString();

            // Account, bank and offset codes are fixed literals, the same for every approved
            // member.
            dr["acnt_code_sale"] = "10800";
            dr["acnt_code_buy"] = "25100";
            dr["cms_bankcode"] = "003";
            dr["acnt_code_dc_sale"] = "40200";
            dr["acnt_code_dc_buy"] = "14700";
            dr["acnt_etax_buy"] = "14600";

            dr["bankbook_code_sale"] = DBNull.Value;
            dr["bankbook_code_buy"] = DBNull.Value;

            // The logged-in user is recorded as both creator and updater.
            dr["data_creator"] = GVar.LoginUser.UserCode;
            dr["data_updater"] = GVar.LoginUser.UserCode;

            // Validation runs before the insert, so an invalid row is never written.
            bool ret = BrinelixTable.IsValidInput(SaveMode.ADDNEW, dr);
            if (ret == false) { return false; }

            if (BrinelixTable.InsertRow(dr, true) == false) { return false; }

            // The customer code is read back from the row after InsertRow. It is written to the
            // member's mjCode with the ACTIVE status in the shop's User table, and to the in-memory
            // row so it is skipped if approval runs again before the refresh.
            _nCode = (int)dr["code"];
            _nRow["mjCode"] = _nCode.ToString();
            BaseClasses.ModBrinelixProc.UpdateApproval(int.Parse(_nRow["id"].ToString()), _nCode.ToString());




            return true;
        }

    }
}

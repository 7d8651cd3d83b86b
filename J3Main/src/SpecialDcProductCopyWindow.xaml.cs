/*
 * Lets the user copy one product's special discount rows onto other products of the same office.
 * The caller passes in the source product's discount rows, its name, its code and its office code.
 * Loading restores saved settings and reads two office-filter options, and the first render checks
 * permissions and runs the first query. Save walks the selected grid rows; for each one it looks
 * up existing special_dc rows and then updates or inserts one row per source discount row. The
 * lookup stores its result in a shared table, so it must run before that row is assigned and
 * saved.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.DbObject;
using J3Main.Modules;

using MjWpfForms;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class SpecialDcProductCopyWindow : Window
    {
        /// <summary>
        /// Loads, inserts and updates special_dc rows for the copy.
        /// </summary>
        SpecialDcTable m_dbObject;
        /// <summary>
        /// Product rows shown in the grid; it is replaced and disposed on each query.
        /// </summary>
        DataTable m_dtTable;
        /// <summary>
        /// Result of the latest Check_Save_Mode lookup; Copy_Special reads it right after that
        /// call, either to update its first row or to make a new row with its schema.
        /// </summary>
        DataTable m_dtTable_Save;
        MjLib.IConfigManager m_cfgForm;
        MjLib.IConfigManager m_cfgGrid;
        BizMode m_BizMode;
        int m_BizMode_int;
        /// <summary>
        /// Source special discount rows supplied by the caller; each row with a non-null nidx is
        /// copied to every selected product.
        /// </summary>
        DataTable m_dtSP;
        string m_Title_Name = string.Empty;
        int m_strPreCode;
        string m_strPreName;
        int m_strPreOCode;
        bool m_bOfficeProdView;
        bool m_bOfficePCategoryView;
        /// <summary>
        /// The biz mode picks the panel background and the permission key. Only BUY and SALE set a
        /// title, so BOTH leaves m_Title_Name empty for the check in Window_ContentRendered.
        /// </summary>
        public SpecialDcProductCopyWindow(BizMode _bizMode, DataTable _dtTable, string _preName, int _PreCode, int _PreOcode)
        {
            InitializeComponent();
            m_BizMode = _bizMode;

            m_dtSP = _dtTable;
            m_strPreName = _preName;
            m_strPreCode = _PreCode;
            m_strPreOCode = _PreOcode;
            m_dbObject = new SpecialDcTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            switch (m_BizMode)
            {
                case BizMode.BUY:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
                    m_Title_Name = "SpecialDcProductManageUC_BUY";
                    break;
                case BizMode.SALE:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
                    m_Title_Name = "SpecialDcProductManageUC_SALE";
                    break;
            }
        }

        /// <summary>
        /// Restores window state and reads options. m_BizMode_int is set here, not in the
        /// constructor, so the lookups and row assignments that use it must run after loading.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 창 상태 설정 표준 프로시저
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                // The common load routine reported failure, so the window closes before any
                // control is filled.
                Close();
                return;
            }

            // 콤보박스 채우기
            FillComboBoxUtil.Fill(cmbProduct, ProductCategoryTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL);

            InitSpread();

            // 데이터 처리
            txtPreName.Content = m_strPreName;

            switch (m_BizMode)
            {
                case BizMode.BUY:
                    // BUY maps to biztype 0, SALE to 1 and BOTH to 2 in special_dc queries and
                    // saved rows.
                    m_BizMode_int = 0;
                    break;
                case BizMode.SALE:
                    m_BizMode_int = 1;
                    break;
                case BizMode.BOTH:
                    m_BizMode_int = 2;
                    break;
            }

            // Only the stored text "False" leaves the box unchecked; any other stored value checks
            // it.
            chkHide.IsChecked = (m_cfgForm.GetValue("chkHide", false.ToString()) == false.ToString()) ? false : true;
            // When on, products whose product_d row is hidden are left out of the query.
            m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));
            // When on and the office has category assignments, the query keeps only categories
            // assigned to the source office.
            m_bOfficePCategoryView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));

        }

        // 스프레드 초기화
        void InitSpread()
        {
            // 스프레드 기본 설정
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);

            // Both price columns show OptPriceDecNum decimals.
            dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);
            dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);

            // Without buy-price rights the column is hidden and also removed from the column
            // chooser, so the user cannot show it again.
            if (!GVar.Auth.IsShowBuyPrice)
            {
                dataGrid1.Columns.GetColumnByFieldName("buyprice").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("buyprice").ShowInColumnChooser = false;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 창 상태 저장 표준 프로시저
            GMod.WindowClosingCommon(this, m_cfgForm);            
            // Grid layout is saved after the window state so column changes persist with
            // m_cfgGrid.
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// Permission checks wait for the first render. The first query runs only when both checks
        /// pass.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 권한 체크
            if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.INPUT))
            {
                Close();
                return;
            }
            #region 본사에서만 사용 가능
            // With the AddonHanForYu option on, only office code 1 may use this window.
            if(GVar.ConfigDB.AddonHanForYu && GVar.LoginUser.OfficeCode != 1)
            {
                MessageBox.Show("해당기능은 본사에서만 가능합니다.", "확인");
                Close();
                return;
            }
            #endregion
            // Raising Click runs the same query path as the button.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// F2 saves, F5 queries and Esc closes, but only without modifier keys. Other combinations
        /// pass through unhandled.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        return;
                    ControlsUtil.PerformClick(btnSave);
                    e.Handled = true;
                    break;

                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        return;
                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;

                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        return;
                    ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Lists candidate target products in the source office. It excludes the source product
        /// itself and applies the hidden, category-prefix and name filters.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            /////////////////////////////////////////////////////////////////////////
            // SQL문 작성
            string strSql = GetSqlSelect();
            // [Where]
            string where = string.Empty;
            //--------------------------------------------------------------------------
            where += $" AND b.ocode = {m_strPreOCode}";
            // Every clause starts with " AND", and the office clause is always added, so the WHERE
            // part is never empty.
            if(m_bOfficeProdView)
            {
                where += "  AND b.hidden = 0";
            }
            if (chkHide.IsChecked == false)
                where += String.Format(" AND a.hidden = {0}", 0);
            // Index 0 is the ALL entry added by the combo fill; later entries filter by code2
            // prefix.
            if (cmbProduct.SelectedIndex > 0)
                where += " AND c.code2 LIKE '" + cmbProduct.SelectedValue?.ToString().Replace("'", "''") + "%'";
            if (txtName.Text != string.Empty)
                where += String.Format(" AND a.name like '%{0}%' ", txtName.Text.Replace("'", "''"));

            where += String.Format(" AND a.code <> {0}", m_strPreCode);

            //--------------------------------------------------------------------------
            if (where != string.Empty)
                // Where에 And로 시작했을 경우 4자르고, or로 시작했을 경우 2자른다.
                strSql += " WHERE" + where.Substring(4);

            strSql += " ORDER BY a.code";

            // The previous table is disposed before the grid is rebound to the new one.
            if (m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = GVar.Db.GetDataTable(strSql);
            dataGrid1.ItemsSource = m_dtTable;

            // 리턴값이 없을 때
            if (m_dtTable.Rows.Count == 0)
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
        }
        /// <summary>
        /// Builds the base SELECT that joins products to their per-office details and categories.
        /// </summary>
        private string GetSqlSelect()
        {
            string strSql = " select a.prod_cate_code, c.name as prod_name, a.code, a.name, a.norm , a.hidden ,b.saleprice, b.buyprice, a.code1, a.code2, a.pce_bcode1 from product_m as a ";
            strSql += " inner join product_d as b on a.code = b.pcode ";
            strSql += " inner join product_category as c on a.prod_cate_code  = c.code ";
           
            // The category join is added only when the option is on and the office has category
            // assignments.
            if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(m_strPreOCode))
            {
                strSql += " INNER JOIN office_x_product_category i on i.prod_cate_code = a.prod_cate_code and i.ocode = " + m_strPreOCode.ToString();
            }
            return strSql;
        }
        /// <summary>
        /// The wait cursor is shown only while the copy runs.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;
            Copy_Special_Mast();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Asks for confirmation, then copies the source discounts to each selected product with a
        /// progress dialog. It stops at the first failed product. This method does no rollback, so
        /// earlier products that were already written stay written.
        /// </summary>
        private void Copy_Special_Mast()
        {
            // DataGrid 로우수
            int rowsCount;
            string strMsgTitle;
            bool bChangeOK = false;

            strMsgTitle = "";

            rowsCount = dataGrid1.SelectedItems.Count;

            if (rowsCount == 0)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str05405);
                return;
            }

            // Builds the confirmation label. For one row it gives "[name]". For several rows it
            // uses the first row's name plus the count of other rows, e.g. 3 selected gives the
            // name, a resource text, 2 and a closing resource text, then the loop stops.
            foreach(DataRowView dtRow in dataGrid1.SelectedItems)
            {
                strMsgTitle = dtRow.Row["name"].ToString();
                if (dataGrid1.SelectedItems.Count > 1)
                {
                    strMsgTitle = "[" + strMsgTitle + Properties.Resources.Str04418 + (dataGrid1.SelectedItems.Count - 1).ToString() + Properties.Resources.Str04417;
                    break;
                }
                strMsgTitle = "[" + strMsgTitle + "]";
            }
            // 제품가 복제 할것인가?
            if (MjLib.MsgBox.ShowYesNo(string.Format(Properties.Resources.Str05404, strMsgTitle), Properties.Resources.Str05394) == MessageBoxResult.No)
            {
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                return;
            }

            ProgressDialog dlg = new ProgressDialog();
            // The progress maximum equals the number of selected rows, and each product advances
            // it by one.
            dlg.Show(this.Owner, Properties.Resources.Str05393, double.Parse(rowsCount.ToString()));

            foreach (DataRowView item in dataGrid1.SelectedItems)
            {
                bChangeOK = Copy_Special( int.Parse(item.Row["code"].ToString()) );

                dlg.Increase();
                if (!bChangeOK)
                {
                    dlg.Close();
                    break;
                }
            }
            dlg.Close();
            this.Cursor = System.Windows.Input.Cursors.Arrow;

            // bChangeOK holds the last product's result, so false here means the loop stopped on a
            // failure.
            if (!bChangeOK)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner);
        }
        /// <summary>
        /// For one target product, each source row with an nidx either updates the existing
        /// special_dc row for that product, customer code and biz type, or inserts a new one. It
        /// returns false at the first assign or save failure.
        /// </summary>
        private bool Copy_Special(int _Code)
        {
            for (int intI = 0; intI < (m_dtSP.Rows.Count - 1); intI++) // m_dtSP
            {
                DataRow dr_Row = m_dtSP.Rows[intI];
                if (dr_Row["nidx"] != System.DBNull.Value) 
                {
                    if (Check_Save_Mode(_Code, int.Parse(dr_Row["ccode"].ToString()))) 
                    {
                        // Check_Save_Mode has just refilled m_dtTable_Save with the matching rows,
                        // so only the first match is updated.
                        DataRow dR = m_dtTable_Save.Rows[0];
                        if (!AssignData(dR, dr_Row, _Code, int.Parse(dr_Row["ccode"].ToString()) ) ) return false;
                        if (!m_dbObject.UpdateRow(dR)) return false;
                    }
                    else 
                    {
                        // The new row takes its schema from the lookup table that Check_Save_Mode
                        // just returned empty.
                        DataRow dR = m_dbObject.GetNewRow(m_dtTable_Save);
                        if (!AssignData(dR, dr_Row, _Code, int.Parse(dr_Row["ccode"].ToString()) ) ) return false;
                        if (!m_dbObject.InsertRow(dR)) return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true when special_dc already has a row for this product, customer code and
        /// current biztype. It also leaves those rows in m_dtTable_Save for the caller.
        /// </summary>
        private bool Check_Save_Mode(int _Code, int _Ccode)
        {
            string strSql = " SELECT a.nidx, a.pcode, a.ccode, a.biztype, a.dc, a.start_date, a.end_date, a.remarks,  a.data_created, a.data_creator, a.data_updated, a.data_updater  FROM special_dc as a";
            strSql += " WHERE a.ccode = " + _Ccode.ToString();
            strSql += " and a.biztype = " + m_BizMode_int.ToString(); // 구매(0) or 판매(1)
            strSql += " and a.pcode = " + _Code.ToString();

            if (m_dtTable_Save != null)
                m_dtTable_Save.Dispose();

            m_dtTable_Save = GVar.Db.GetDataTable(strSql);

            if(m_dtTable_Save.Rows.Count > 0)
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Fills a special_dc row from a source discount row. The target product code, the customer
        /// code, the current biztype and the login user code are written in. The dc, start_date and
        /// end_date values come from the source row. It returns true in every case.
        /// </summary>
        private bool AssignData(DataRow dtRow, DataRow dtRow_A, int _Code, int _Ccode)
        {
            // 공통항목
            TableBase.ChangedAssign(dtRow, "nidx", dtRow["nidx"]);
            TableBase.ChangedAssign(dtRow, "pcode", _Code);
            TableBase.ChangedAssign(dtRow, "ccode", _Ccode);
            TableBase.ChangedAssign(dtRow, "biztype", m_BizMode_int);
            // An empty dc in the source is stored as 0.
            if (dtRow_A["dc"].ToString() == "" || dtRow_A["dc"].ToString() == string.Empty)
            {
                TableBase.ChangedAssign(dtRow, "dc", 0);
            }
            else
            {
                TableBase.ChangedAssign(dtRow, "dc", dtRow_A["dc"]);
            }
            TableBase.ChangedAssign(dtRow, "start_date", dtRow_A["start_date"]);
            TableBase.ChangedAssign(dtRow, "end_date", dtRow_A["end_date"]);
            TableBase.ChangedAssign(dtRow, "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(dtRow, "data_updater", GVar.LoginUser.UserCode);
            
            return true;
        }

        /// <summary>
        /// A customer search result triggers a new query.
        /// </summary>
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// The checkbox state is saved before the requery, so Window_Loaded restores it next time.
        /// </summary>
        private void chkHide_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkHide", chkHide.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Wrapping the change in BeginSelection and EndSelection applies it as one selection
        /// update.
        /// </summary>
        private void btnSelectClear_Click(object sender, RoutedEventArgs e)
        {
            dataGrid1.BeginSelection();
            dataGrid1.UnselectAll();
            dataGrid1.EndSelection();
        }

        /// <summary>
        /// Inverts the selection. It records the selected rows' codes before SelectAll, then unselects
        /// each visible data row whose code was recorded. Group rows are skipped because they have no
        /// code cell.
        /// </summary>
        private void btnSelectBan_Click(object sender, RoutedEventArgs e)
        {
            // The array holds one slot per queried row, enough for every selected row.
            string[] strCode = new string[m_dtTable.Rows.Count];
            int intI = 0;
            dataGrid1.BeginSelection();


            foreach (DataRowView item in dataGrid1.SelectedItems)
            {
                strCode[intI] = item["code"].ToString();
                intI++;
            }
            dataGrid1.SelectAll();
            // For example, with rows 1, 2 and 3 and only 2 selected, SelectAll selects all three,
            // and the loop then unselects 2, leaving 1 and 3.
            for (int intJ = 0; intJ < dataGrid1.VisibleRowCount; intJ++)
            {
                int RowHandle = dataGrid1.GetRowHandleByVisibleIndex(intJ);
                if (!dataGrid1.IsGroupRowHandle(RowHandle))
                {
                    int intP_Code = (int)(dataGrid1.GetCellValue(RowHandle, dataGrid1.Columns["code"]));

                    for (int intO = 0; intO < intI; intO++)
                    {
                        if (intP_Code.ToString() == strCode[intO])
                            dataGrid1.UnselectItem(RowHandle);
                    }
                }
            }
            dataGrid1.EndSelection();
        }

        private void txtName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Returns early when nothing was removed, e.g. on the first fill. Otherwise it saves the
        /// choice under a key per biz mode and requeries.
        /// </summary>
        private void cmbProduct_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // ComboBox의 값 설정을 in/output에 반영
            if (cmbProduct.SelectedValue != null)
                m_cfgForm.SetValue("cmbProduct" + m_BizMode.ToString(), cmbProduct.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbProduct" + m_BizMode.ToString(), m_cfgForm.GetValue("cmbProduct", "-1"));
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Opens the category search popup with this window's owner. On OK it selects the returned
        /// code2 in the combo and requeries.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow dlg = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            dlg.Owner = this.Owner;
            if (dlg.ShowDialog() == true)
            {
                cmbProduct.SelectedValue = dlg.Code2_Sub_Result;
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

    }
}

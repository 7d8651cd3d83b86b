/*
 * Copies a set of special price rows, handed in by the caller for one product, onto other products
 * the user picks from a grid. The grid lists products for the caller's office, filtered by
 * category, name and hidden flag, and leaves out the source product itself. It loads once the
 * window has rendered and passed its authority checks, and reloads when most filters change. On
 * save, each selected product gets every source row written to special_price: the row that already
 * matches its ccode and business type is updated, and a new row is inserted when none matches. The
 * business type number is set when the window loads and is used both in that lookup and in the
 * rows written.
 */
using MjLib;
using MjLib.DB;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// SpecialpriceProductCopyWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]          // VS개체표시기에서는 뜨지 않게 하는 룰
    public partial class SpecialpriceProductCopyWindow : Window
    {
        #region [ 멤버변수 & 생성자 ]

        SpecialpriceTable m_dbObject = null;
        /// <summary>
        /// Rows currently bound to the grid; each query disposes and replaces them, and their count
        /// sizes the buffer in btnSelectBan_Click.
        /// </summary>
        DataTable m_dtTable = null;
        /// <summary>
        /// Result of the latest Check_Save_Mode lookup. Copy_Special updates its first row or
        /// builds a new row from it, so it must be refreshed for each product and source row before
        /// use.
        /// </summary>
        System.Data.DataTable m_dtTable_Save = null;
        IConfigManager m_cfgForm = null;			 // User Config Manager(폼용)
        IConfigManager m_cfgGrid = null;			 // User Config Manager(그리드용)

        private string m_Title_Name = string.Empty;

        BizMode m_BizMode;      // 현재 모드(매입,매출...)
        /// <summary>
        /// Set in Window_Loaded, not the constructor; used as biztype both when looking up and when
        /// writing special_price rows.
        /// </summary>
        int m_BizMode_int = 0;      // 매입 =0,매출=1,공통=2

        /// <summary>
        /// Source special price rows from the caller; each row with a non-null nidx is copied to
        /// every selected product.
        /// </summary>
        private System.Data.DataTable m_dtSP = null;
        /// <summary>
        /// Source product code; the query excludes it so the rows are not copied back onto that
        /// product.
        /// </summary>
        private int m_strPreCode;
        private string m_strPreName;
        /// <summary>
        /// Office code that limits the listed products and the optional category join.
        /// </summary>
        private Int32 m_strPreOCode;

        private bool m_bOfficeProdView = false;     // true이면 해당사업장에서 판매하는 때뿐만 검색대상으로 한다.
        private bool m_bOfficePCategoryView = false;    //true 사업장에서 허용한 소분류에 포함되는 상품만 조회한다.
        public SpecialpriceProductCopyWindow(BizMode _bizMode, System.Data.DataTable _dtTable, string _preName, int _PreCode, Int32 _PreOcode)
        {
            InitializeComponent();

            this.m_BizMode = _bizMode;
            this.m_dtSP = _dtTable;
            this.m_strPreName = _preName;
            this.m_strPreCode = _PreCode;  // 마지막에 선택된 품목코드
            this.m_strPreOCode = _PreOcode;

            m_dbObject = new SpecialpriceTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // Only BUY and SALE set m_Title_Name, which is the authority key checked in
            // Window_ContentRendered.
            switch (m_BizMode)
            {
                case BizMode.BUY:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY);
                    this.m_Title_Name = "SpecialpriceProductManageUC_BUY";
                    break;

                case BizMode.SALE:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE);
                    this.m_Title_Name = "SpecialpriceProductManageUC_SALE";
                    break;
            }
        }

        #endregion [ 멤버변수 & 생성자 ]

        #region [ 이벤트 핸들러 ]

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            // The combo gets an ALL item at the top, so index 0 means no category filter in
            // btnQuery_Click.
            FillComboBoxUtil.Fill(cmbProduct, ProductCategoryTable.GetFillComboBoxData(true), FillComboBoxUtil.TopItemType.ALL, null);

            InitSpread();

            txtPreName.Content = m_strPreName;  // 단가명
            switch (m_BizMode)
            {
                case BizMode.BUY:
                    this.m_BizMode_int = 0;
                    break;

                case BizMode.SALE:
                    m_BizMode_int = 1;
                    break;

                case BizMode.BOTH:
                    m_BizMode_int = 2;
                    break;
            }

            // The saved value is compared as text: a stored "False" or no stored value leaves the
            // box unchecked, and any other text checks it.
            if (m_cfgForm.GetValue("chkHide", false.ToString()) == false.ToString())
            {
                chkHide.IsChecked = false;
            }
            else
            {
                chkHide.IsChecked = true;
            }

            m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));
            m_bOfficePCategoryView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));
        }

        private void InitSpread()
        {

            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, MjWpfControls.MjDataGrid.CustomSummaryType.COUNT, true);

            // Both price columns show the configured number of decimals.
            dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum, allowEditing: true);
            dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum, allowEditing: true);

            //매입단가 권한 체크
            if (!GVar.Auth.IsShowBuyPrice)
            {
                dataGrid1.Columns.GetColumnByFieldName("buyprice").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("buyprice").ShowInColumnChooser = false;
            }

        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.INPUT) == false)
            {
                this.Close();
                return;
            }

            // Under the AddonHanForYu option only office code 1 may use this window; other offices
            // get a head-office-only message and the window closes before any query runs.
            if (GVar.ConfigDB.AddonHanForYu && GVar.LoginUser.OfficeCode != 1)
            {
                System.Windows.MessageBox.Show("해당기능은 본사에서만 가능합니다.", "확인");
                this.Close();
                return;
            }

            // The first query runs only after both checks above pass.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    // Keys act only with no modifier held, so F2 saves, F5 queries and Escape
                    // closes, while Ctrl+F5 and similar combinations pass through.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnSave);
                        e.Handled = true;
                    }
                    break;

                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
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

        private static string EscapeSql(string value)
        {
            // Doubles single quotes so text can sit inside a quoted SQL literal, e.g. O'Neil
            // becomes O''Neil; null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            string strSql = this.GetSqlSelect();
            string strWhere = string.Empty;
            // Every condition starts with " AND" so the first can be trimmed later; this office
            // condition is always added first.
            strWhere += string.Format(" AND b.ocode = {0}", this.m_strPreOCode);

            if (m_bOfficeProdView)
            {
                // Only with office-specific product search on are products hidden for the office
                // (b.hidden) dropped.
                strWhere += "  AND b.hidden = 0";
            }

            if (chkHide.IsChecked == false)
            {
                // An unchecked chkHide means hidden products are not listed.
                strWhere += string.Format(" AND a.hidden = {0}", 0);
            }

            if (cmbProduct.SelectedIndex > 0)
            {
                // Prefix match on code2, so a shorter category code also matches every longer code
                // that starts with it.
                strWhere = strWhere + " AND c.code2 LIKE '" + EscapeSql(cmbProduct.SelectedValue?.ToString()) + "%'";
            }

            if (txtName.Text != string.Empty)
            {
                strWhere += string.Format(" AND a.name like '%{0}%' ", EscapeSql(txtName.Text));
            }
            //추가단가 사용시 조회제외 기본단가(자기자신) 코드
            strWhere += string.Format(" AND a.code <> {0}", this.m_strPreCode);

            // WHERE 대체 문자열 적용
            if (strWhere != string.Empty)
            {
                // Substring(4) removes the leading " AND", e.g. " AND b.ocode = 3 AND a.hidden =
                // 0" becomes " WHERE b.ocode = 3 AND a.hidden = 0".
                strSql = strSql + " WHERE" + strWhere.Substring(4);
            }

            strSql += " ORDER BY a.code";

            if (this.m_dtTable != null)
            {
                this.m_dtTable.Dispose();
            }

            this.m_dtTable = GVar.Db.GetDataTable(strSql);
            dataGrid1.ItemsSource = m_dtTable;

            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false);
            }
        }

        private string GetSqlSelect()
        {
            // Prices come from the product_d row joined on pcode; the office condition in
            // btnQuery_Click narrows this to the caller's office.
            string strSql = " select a.prod_cate_code, c.name as prod_name, a.code, a.name, a.norm , a.hidden ,b.saleprice, b.buyprice, a.code1, a.code2, a.pce_bcode1 from product_m as a ";
            strSql += " inner join product_d as b on a.code = b.pcode ";
            strSql += " inner join product_category as c on a.prod_cate_code  = c.code ";


            //사업장별 취급소분류허용 검색 ----------------------
            if (m_bOfficePCategoryView)
            {
                // The category join is added only when this call returns true for the office;
                // otherwise all categories stay listed.
                if (ProductCategoryTable.GetOfficeXProudctCateogry(m_strPreOCode))
                {
                    strSql += " INNER JOIN office_x_product_category i on i.prod_cate_code = a.prod_cate_code and i.ocode = " + m_strPreOCode;
                }
            }
            //--------------------------------------------------
            return strSql;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;

            Copy_Special_Mast();

            this.Cursor = Cursors.Arrow;
        }
        private void Copy_Special_Mast()
        {
            int iSelCount = 0;  // 선택라인 수
            string m_Source_name;
            bool Success = false;

            m_Source_name = "";

            iSelCount = dataGrid1.SelectedItems.Count;


            if (iSelCount == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05405);
                return;
            }

            // The confirmation label comes from the first selected row only: one selection gives
            // "[name]", while more add resource text and the count of the others (three selected
            // gives the first name with 2), and the loop then stops.
            foreach (System.Data.DataRowView oItem in dataGrid1.SelectedItems)
            {
                m_Source_name = oItem.Row["name"].ToString();
                if (dataGrid1.SelectedItems.Count > 1)
                {
                    m_Source_name = "[" + m_Source_name + Properties.Resources.Str04418 + (dataGrid1.SelectedItems.Count - 1) + Properties.Resources.Str04417;
                    break;
                }
                m_Source_name = "[" + m_Source_name + "]";
            }

            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str05430, m_Source_name), Properties.Resources.Str05413)
                    == System.Windows.MessageBoxResult.No)
            {
                this.Cursor = Cursors.Arrow;
                return;
            }
            else
            {
                MjWpfForms.ProgressDialog oProgress = new MjWpfForms.ProgressDialog();
                // The progress maximum is the number of selected products, and Increase runs once
                // for each product attempted.
                oProgress.Show(this.Owner, Properties.Resources.Str05415, double.Parse(iSelCount.ToString()));

                // Products are processed in selection order and the loop stops at the first
                // failure, leaving later products untouched; this method does nothing to undo
                // products already copied.
                foreach (System.Data.DataRowView oItem in dataGrid1.SelectedItems)
                {
                    // 품목 복사
                    Success = Copy_Special(int.Parse(oItem.Row["code"].ToString()));
                    oProgress.Increase();
                    if (Success == false)
                    {
                        break;
                    }
                }

                oProgress.Close();
                this.Cursor = Cursors.Arrow;

                if (Success == false)
                {
                    System.Windows.MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }
                else
                {
                    FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false);
                }
            }

        }

        private bool Copy_Special(int _Code)
        {
            // Visits rows by index up to but not including the last row; rows whose nidx is DBNull
            // are skipped.
            for (int i = 0; i < m_dtSP.Rows.Count - 1; i++)
            {
                DataRow dtRow_A = m_dtSP.Rows[i];
                if (dtRow_A["nidx"] != DBNull.Value)
                {
                    // Check_Save_Mode reloads m_dtTable_Save for this product and ccode, and both
                    // branches depend on that refresh: a match is updated in place, otherwise a
                    // new row is made from the same table.
                    if (Check_Save_Mode(_Code, int.Parse(dtRow_A["ccode"].ToString())) == true)
                    {
                        // If several rows match, only the first is updated.
                        DataRow dtRow = m_dtTable_Save.Rows[0];
                        if (!AssignData(dtRow, dtRow_A, _Code, int.Parse(dtRow_A["ccode"].ToString())))
                        {
                            return false;
                        }
                        if (!m_dbObject.UpdateRow(dtRow))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        DataRow dtRow = m_dbObject.GetNewRow(m_dtTable_Save);
                        if (!AssignData(dtRow, dtRow_A, _Code, int.Parse(dtRow_A["ccode"].ToString())))
                        {
                            return false;
                        }
                        if (!m_dbObject.InsertRow(dtRow))
                        {
                            return false;
                        }

                    }
                }
            }

            return true;
        }

        private bool Check_Save_Mode(int _Code, int _Ccode)
        {
            string strSql = " SELECT a.nidx, a.pcode, a.ccode, a.biztype, a.price, a.start_date, a.end_date, a.remarks, ";
            strSql += "        a.data_created, a.data_creator, a.data_updated, a.data_updater            FROM special_price  as a";

            // Matches on ccode, biztype and pcode together; returns true when at least one row
            // matches and leaves the result in m_dtTable_Save.
            strSql = strSql + " WHERE a.ccode = " + _Ccode.ToString();
            strSql = strSql + " and a.biztype = " + m_BizMode_int.ToString();
            strSql = strSql + " and a.pcode = " + _Code.ToString();

            if (this.m_dtTable_Save != null)
            {
                this.m_dtTable_Save.Dispose();
            }

            this.m_dtTable_Save = GVar.Db.GetDataTable(strSql);

            if (m_dtTable_Save.Rows.Count > 0)
                return true;

            return false;
        }
        private bool AssignData(DataRow dtRow, DataRow dtRow_A, int _Code, int _Ccode)
        {
            // nidx is given its own value back, so an existing row keeps its key and a new row
            // keeps whatever GetNewRow set.
            TableBase.ChangedAssign(dtRow, "nidx", dtRow["nidx"]);
            TableBase.ChangedAssign(dtRow, "pcode", _Code);
            TableBase.ChangedAssign(dtRow, "ccode", _Ccode);
            TableBase.ChangedAssign(dtRow, "biztype", this.m_BizMode_int);
            // A DBNull price also prints as empty text, so a missing price is written as 0.
            if (dtRow_A["price"].ToString() == "" || dtRow_A["price"].ToString() == string.Empty)
                TableBase.ChangedAssign(dtRow, "price", 0);
            else
                TableBase.ChangedAssign(dtRow, "price", dtRow_A["price"]);

            TableBase.ChangedAssign(dtRow, "start_date", dtRow_A["start_date"]);
            TableBase.ChangedAssign(dtRow, "end_date", dtRow_A["end_date"]);
            // Creator and updater are both set to the current user, for updates as well as
            // inserts.
            TableBase.ChangedAssign(dtRow, "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(dtRow, "data_updater", GVar.LoginUser.UserCode);

            // Always returns true, so a copy fails only on the update or insert result.
            return true;
        }

        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            ControlsUtil.PerformClick(btnQuery);
        }

        private void chkHide_Click(object sender, RoutedEventArgs e)
        {
            // Stores the checkbox as text that Window_Loaded reads back, then queries again.
            m_cfgForm.SetValue("chkHide", chkHide.IsChecked.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void btnSelectClear_Click(object sender, RoutedEventArgs e)
        {
            dataGrid1.BeginSelection();
            dataGrid1.UnselectAll();
            dataGrid1.EndSelection();
        }

        private void btnSelectBan_Click(object sender, RoutedEventArgs e)
        {
            // Inverts the selection: it remembers the codes of selected rows, selects everything,
            // then unselects the remembered codes; rows 1, 2, 3 with 2 selected end with 1 and 3
            // selected. The buffer holds every loaded row, enough for any selection.
            string[] strSel = new string[m_dtTable.Rows.Count];
            int iCount = 0;
            dataGrid1.BeginSelection();
            foreach (System.Data.DataRowView oItem in dataGrid1.SelectedItems)
            {
                strSel[iCount] = oItem["code"].ToString();
                iCount++;
            }
            dataGrid1.SelectAll();

            for (int i = 0; i < dataGrid1.VisibleRowCount; ++i)
            {
                int rowHandle = dataGrid1.GetRowHandleByVisibleIndex(i);
                // Group rows have no code cell and are skipped.
                if (dataGrid1.IsGroupRowHandle(rowHandle))
                    continue;
                int cCode = (int)dataGrid1.GetCellValue(rowHandle, dataGrid1.Columns["code"]);

                //선택여부 확인
                for (int j = 0; j < iCount; ++j)
                {
                    if (cCode.ToString() == strSel[j])
                    {
                        dataGrid1.UnselectItem(rowHandle);
                    }
                }
            }

            dataGrid1.EndSelection();
        }

        private void txtName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            { btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent)); }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion [ 이벤트 핸들러 ]

        private void cmbProduct_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changes that remove nothing, such as the first selection made while the combo is
            // filled, are ignored.
            if (e.RemovedItems.Count == 0)
                return;

            if (cmbProduct.SelectedValue != null)
            {
                // The choice is stored per business mode; a null value falls back to the value
                // under the plain cmbProduct key, or -1.
                m_cfgForm.SetValue("cmbProduct" + m_BizMode.ToString(), cmbProduct.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbProduct" + m_BizMode.ToString(), m_cfgForm.GetValue("cmbProduct", "-1"));
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow oWin = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            oWin.Owner = this.Owner;
            if (oWin.ShowDialog() == true)
            {
                // Sets the combo to the category chosen in the popup, then queries again.
                cmbProduct.SelectedValue = oWin.Code2_Sub_Result;
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }
    }
}

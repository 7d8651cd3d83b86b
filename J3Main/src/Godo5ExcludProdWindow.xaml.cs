/*
 * Lists products joined with their per-office detail rows, lets the user filter them by exclusion
 * flag, search text and product code, and bulk-sets the sales-processing exclusion flag on the
 * selected rows. The find-setup window is built in the constructor, gets its searchable columns in
 * Window_Loaded, and supplies a WHERE fragment to RefreshSheet. RefreshSheet is the single place
 * that rebuilds the SQL, reloads m_dtTable and rebinds the grid. It runs on load, on filter
 * changes, on a search and after each bulk update. The bulk update writes row by row through
 * ProductTable and then reloads the grid.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main 
{
    /// <summary>
    /// 매출처리 제외 상품 설정 창을 관리하는 클래스입니다.
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class Godo5ExcludProdWindow : Window
    {
        /// <summary>
        /// Keyed by this window's type name; its ID also keys the grid config and the find-setup
        /// config, so all three settings stay tied to this window.
        /// </summary>
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;

        /// <summary>
        /// Used only by UpdateSelectedItems to write the flag for each selected row.
        /// </summary>
        ProductTable m_dbDet;

        /// <summary>
        /// Current grid source, replaced on every RefreshSheet; the sort handler and the search key
        /// handler read its row count.
        /// </summary>
        DataTable m_dtTable;
        DataTable m_prodFindedTable;

        /// <summary>
        /// 변경여부
        /// </summary>
        bool m_ChangeYn;

        public int m_iGodo5_Key;

        /// <summary>
        /// Created in the constructor, but its searchable columns are only registered in
        /// Window_Loaded.
        /// </summary>
        FindSetupWindow m_FindSetupWindow;

        /// <summary>
        /// 생성자입니다.
        /// </summary>
        public Godo5ExcludProdWindow()
        {
            //각종 설정 파일을 읽고 쓰는데 이용합니다.

            InitializeComponent();

            m_dbDet = new J3Main.DbObject.ProductTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_ChangeYn = false;
            
            // The find-setup settings are stored under the form config ID plus "_FindSetup", apart
            // from the window layout settings.
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before any search columns or grid
            // setup are created.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            //검색 가능한, 컬럼별 검색 컨트롤 리스트 만들기
            m_FindSetupWindow.AddA("a.code1", Properties.Resources.Str00081, FindSetupWindow.OperatorType.EQUAL, true);
            // Each AddA registers a column, its label and its operator. EQUAL columns match
            // exactly, while LIKE columns (name, norm, remarks, note) match partially. The "a."
            // prefix matches the product_m alias in GetSqlSelect.
            m_FindSetupWindow.AddA("a.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.pce_bcode1", Properties.Resources.Str02921, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.pce_bcode2", Properties.Resources.Str01344, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.pce_bcode3", Properties.Resources.Str01345, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.box_bcode1", Properties.Resources.Str01346, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.box_bcode2", Properties.Resources.Str01347, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.box_bcode3", Properties.Resources.Str01348, FindSetupWindow.OperatorType.EQUAL, true);
            // The bowl barcode columns are searchable only when GVar.IsBowlUse is true.
            if (GVar.IsBowlUse == true)
            {
                m_FindSetupWindow.AddA("a.bowl_bcode1", Properties.Resources.Str02957, FindSetupWindow.OperatorType.EQUAL, true);
                m_FindSetupWindow.AddA("a.bowl_bcode2", Properties.Resources.Str02958, FindSetupWindow.OperatorType.EQUAL, true);
                m_FindSetupWindow.AddA("a.bowl_bcode3", Properties.Resources.Str02960, FindSetupWindow.OperatorType.EQUAL, true);
            }
            // All ten user-defined columns are always registered. An unnamed slot falls back to
            // the resource label plus its index; for example, slot 3 with an empty setting is
            // labelled Str01794 + "3".
            for (int i = 1; i <= 10; i++)
            {
                string strName = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i.ToString(), "");
                if (strName != string.Empty)
                {
                    m_FindSetupWindow.AddA("a.user_define" + i.ToString(), strName, FindSetupWindow.OperatorType.EQUAL, true);
                }
                else
                {
                    m_FindSetupWindow.AddA("a.user_define" + i.ToString(), Properties.Resources.Str01794 + i.ToString(), FindSetupWindow.OperatorType.EQUAL, true);
                }
            }
            m_FindSetupWindow.AddA("a.note", Properties.Resources.Str14203, FindSetupWindow.OperatorType.LIKE, true);

            // Runs after every AddA call, so the saved column selection can be matched against the
            // registered columns.
            m_FindSetupWindow.LoadRecentSetting();
            // The owner is this window's owner, not this window, so the find-setup window must be
            // closed explicitly in Window_Closing.
            m_FindSetupWindow.Owner = this.Owner;

            // The grid is styled before InitControls loads data into it.
            InitSpread();
            InitControls();
        }

        void InitSpread()
        {
            dataGrid.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            m_FindSetupWindow.Close();
            
            //각종 윈도우 설정 정보 저장(크기나 위치 등)
            GMod.WindowClosingCommon(this, m_cfgForm);

            //그리드 설정 정보 저장
            dataGrid.MjSaveLayout();
        }
        
        //F2 키를 누르면 저장합니다.
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only a bare F2 triggers save; F2 with any modifier key passes through.
            if (e.Key == System.Windows.Input.Key.F2 && e.KeyboardDevice.Modifiers == 0)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
                return;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // When nothing is flagged as changed, an info message is shown and the window stays
            // open.
            if (IsChanged() == false)
            {
                //입력된 내용과 저장된 값이 서로 일치합니다.
                MsgBox.ShowInformation(Properties.Resources.Str00813, "");
                return;
            }

            // A false result from SaveSettings, which reflects IsValid, keeps the window open
            // without the success message.
            if (SaveSettings() == false)
            {
                return;
            }

            //정상적으로 저장되었습니다.
            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            // Setting DialogResult closes a window shown with ShowDialog.
            DialogResult = true;
        }

        #region 사용자 정의 메서드

        /// <summary>
        /// 폼을 초기화 시킵니다.
        /// </summary>
        private bool InitControls()
        {
            // The Arrow reset below only runs if LoadSettings returns normally.
            this.Cursor = System.Windows.Input.Cursors.Wait;
            LoadSettings();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
            return true;
        }

        /// <summary>
        /// 설정을 로드합니다.
        /// </summary>
        private void LoadSettings()
        {
            RefreshSheet();
        }

        /// <summary>
        /// 변경 여부를 확인합니다.
        /// </summary>
        /// <returns></returns>
        private bool IsChanged()
        {
            if (m_ChangeYn == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 유효성 검증 합니다.
        /// </summary>
        /// <returns></returns>
        private bool IsValid()
        {         
            return true;
        }

        /// <summary>
        /// 변경사항을 저장합니다.
        /// </summary>
        /// <returns></returns>
        private bool SaveSettings()
        {

            if (IsValid() == false)
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// 시트를 갱신합니다.
        /// </summary>
        private void RefreshSheet()
        {
            ////////////////////////////////////
            //Select
            string strSql = GetSqlSelect();
            // Each condition is appended with a leading " AND" and trimmed once at the end.
            string strWhere = string.Empty;
            // These two conditions are always added, so strWhere is never empty when the WHERE
            // clause is built.
            strWhere += " AND a.code <> 0";
            strWhere += " AND a.hidden = 0";

            // Index 0 adds no flag filter and shows all rows. Index 1 shows only rows with the
            // flag set to 1, and index 2 only rows with it set to 0.
            switch (cmbExcludProd.SelectedIndex)
            {

                case 1:
                    strWhere += " AND b.g5_excludprod = 1";
                    break;
                case 2:
                    strWhere += " AND b.g5_excludprod = 0";
                    break;
            }
            // Rows are limited to the login user's office through the detail table's ocode.
            strWhere += " AND b.ocode=" + GVar.LoginUser.OfficeCode;

            // Search text applies only when it is non-empty and at least one column is selected in
            // the find setup; the find window builds the fragment.
            if (string.IsNullOrEmpty(txtFind.Text) == false && m_FindSetupWindow.SelCount() > 0)
            {
                strWhere += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false, GVar.ConfigDB.OptSearchSpaceCut) + ")";
            }

            //상품코드로 찾기
            if (string.IsNullOrEmpty(fbProduct.Code) == false)
            {
                long lCode;
                // An unparseable code becomes -1, so the code filter is still applied with that
                // value rather than dropped.
                if (long.TryParse(fbProduct.Code, out lCode) == false)
                {
                    lCode = -1;
                }
                strWhere += string.Format(" AND a.code = {0}", lCode);
            }

            if (strWhere != string.Empty)
            {
                // Substring(4) removes the first " AND", so " AND a.code <> 0 AND ..." becomes
                // "WHERE a.code <> 0 AND ...".
                strSql += " WHERE" + strWhere.Substring(4);
            }

            //정렬
            strSql += " ORDER BY a.code";

            // The previous result table is disposed before it is replaced.
            if(m_dtTable != null)
            {
                m_dtTable.Dispose();
            }
            m_dtTable = GVar.Db.GetDataTable(strSql, true);
            // The primary key is set on the code column of the new table.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });

            dataGrid.ItemsSource = m_dtTable;
        }

        #endregion
        /// <summary>
        /// 데이터 쿼리를 위한 sql 문을 리턴합니다.
        /// </summary>
        /// <returns></returns>
        private string GetSqlSelect()
        {
            string strSql = string.Empty;

            strSql += "";
            // Product master columns are joined to detail columns on a.code = b.pcode; the WHERE
            // clause then narrows the detail rows to one office.
            strSql += "SELECT b.ocode, a.code, a.code1, a.code2, a.pce_bcode1, a.name, a.norm, b.g5_excludprod, b.data_updated, b.data_updater";
            // Adds display text derived from the flag: '미처리' when it is 1, and '처리' for any other
            // value.
            strSql += " , CASE WHEN b.g5_excludprod = 1 THEN '미처리' ELSE '처리' END AS g5_excludprod_text";
            strSql += " FROM product_m AS a";
            strSql += " INNER JOIN product_d AS b ON a.code=b.pcode";

            return strSql;
        }

        private void dataGrid_CustomColumnSort(object sender, DevExpress.Xpf.Grid.CustomColumnSortEventArgs e)
        {
            // The last row of m_dtTable is given fixed placement by this handler.
            int iRowCount = m_dtTable.Rows.Count - 1; //마지막 row 인덱스

            // Marked handled up front, then reset to false below, so every pair that does not
            // involve the last row uses the default comparison.
            e.Handled = true;

            //1. 정렬 우선순위를 가장 높은 레코드를 지정한다. 현재까지는 마지막 로우를 특별취급함.
            if (e.ListSourceRowIndex1 == iRowCount) //마지막 로우
            {
                // The result is flipped between ascending and descending order.
                if (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending)
                {
                    e.Result = 1;
                }
                else
                {
                    e.Result = -1;
                }
                return;
            }
            // This mirrors the case above, because here the last row is the second operand.
            if (e.ListSourceRowIndex2 == iRowCount)
            {
                if (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending)
                {
                    e.Result = -1;
                }
                else
                {
                    e.Result = 1;
                }
                return;
            }

            e.Handled = false;

        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            //선택한 레코드 체크
            if (dataGrid.SelectedItems.Count == 0)
            {
                MessageBox.Show("변경할 상품을 선택하여 주십시오!", Properties.Resources.Str01055);
                return;
            }
            // Index 0 means no choice has been made; a flag value must be picked first.
            if (cmbExcludProd_upd.SelectedIndex <= 0)
            {
                MessageBox.Show("처리여부를 선택하여 주십시오!", Properties.Resources.Str01055);
                return;
            }

            this.Cursor = Cursors.Wait;
            this.UpdateSelectedItems();
            this.Cursor = Cursors.Arrow;
            // Focus returns to the grid after the update and reload.
            dataGrid.View.Focus();
        }

        /// <summary>
        /// 선택한 상품의 매출처리여부 구분을 변경합니다.
        /// </summary>
        private bool UpdateSelectedItems()
        {
            bool ret = true;

            // Asks for confirmation before any write; answering No returns false with nothing
            // changed.
            if (MsgBox.ShowYesNo("선택한 자료를 변경하시겠습니까?", "매출처리여부 변경", false) == MessageBoxResult.No)
            {
                return false;
            }

            int i_set;
            // Index 1 sets the flag to 1, shown as '미처리'; any higher index sets it to 0.
            if (cmbExcludProd_upd.SelectedIndex == 1)
            {
                i_set = 1;
            }
            else
            {
                i_set = 0;
            }

            //변경 중입니다.
            double max;
            // The selected row count, converted through a string, becomes the progress maximum.
            max = double.Parse(dataGrid.SelectedItems.Count.ToString());
            ProgressDialog dlg = new ProgressDialog();
            dlg.Show(this.Owner, "매출처리여부 변경중...", max);

            foreach (DataRowView dr in dataGrid.SelectedItems)
            {
                string strDummy = dr.Row["code"].ToString();
                dlg.Increase();
                // Rows whose code reads "-1" are counted in the progress bar but not written.
                if (strDummy != "-1")
                {
                    // The first failed update stops the loop. Rows written before it stay written,
                    // and ret = false suppresses the success message.
                    if (m_dbDet.UpdateProductDet_Godo5ExcludProd(dr.Row, i_set) == false)
                    {
                        this.Cursor = Cursors.Arrow;
                        dlg.Close();
                        ret = false;
                        break;
                    }
                }
            }
            dlg.Close();

            // The reload runs whether or not every update succeeded, so the grid shows what was
            // actually written.
            RefreshSheet();

            if (ret == true)
            {
                //정상적으로 저장되었습니다.
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
            }
            return ret;
        }
        
        private void cmbExcludProd_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A selection change with no previously selected item does not trigger a query.
            if (e.RemovedItems.Count == 0) { return; }

            RefreshSheet();
        }

        private void txtFind_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                RefreshSheet();
                e.Handled = true;
                // If the search finds no rows, focus stays on the search box so the text can be
                // edited.
                if  (m_dtTable.Rows.Count == 0)
                {
                    txtFind.Focus();
                }
            }
        }
        
        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // Reloads after every lookup, whatever the value of succ.
            RefreshSheet();
        }
    }
}

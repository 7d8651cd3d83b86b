/*
 * Copies one customer's interest-product list to other customers in the same office. The query
 * button fills the first grid with customers that have a login or quick-order ID. Double-clicking
 * one of them loads its visible interest products into the product grid and loads the other
 * eligible customers of its office into the second grid. Ticks on the products are stored in the
 * copyyn column of m_dtProd. The copy button then inserts each ticked product for each selected
 * target customer, skipping pairs that already exist. Because copyProdInterest reads m_dtProd, the
 * product grid must be loaded before a copy can do anything.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Docking.Base;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
	/// <summary>
	/// CustProdInterestCopyUC.xaml에 대한 상호 작용 논리
	/// </summary>
	[DesignTimeVisible(false)]
    public partial class CustProdInterestCopyUC : MdiChildCommon
    {
        /// <summary>
        /// Project용 ProjectTable 클래스 타입의  변수
        /// </summary>
        private ProjectTable m_dbObject;
        /// <summary>
        /// 거래처 정보를 검색/조회한 형식이 포함된 DataTable
        /// </summary>
        private DataTable m_dtCust;
        /// <summary>
        /// 거래처 정보를 검색/조회한 형식이 포함된 DataTable
        /// </summary>
        private DataTable m_dtCust2;

        /// <summary>
        /// 상품 조회 한 형식이 포함된 DataTable
        /// </summary>
        private DataTable m_dtProd;

        /// <summary>
        /// 폼단위의 Form Layout을 처리해는 인터페이스 
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// 폼단위의 Spread Layout을 처리해는 인터페이스 
        /// </summary>
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// 상품 전체 선택/해제
        /// </summary>
        private bool m_bSelAll;
        /// <summary>
        /// ClientFind를 통한 조회 조건
        /// </summary>
        private CustomersFindWindow.Params m_CustParams;

        /// <summary>
        /// Sets up the database helper and the layout interfaces; the grid config is looked up by
        /// the form config's ID, so m_cfgForm must be loaded first.
        /// </summary>
        public CustProdInterestCopyUC()
        {
            this.InitializeComponent();
            m_dbObject = new ProjectTable(GVar.Db);
            // Form단위 Layout
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If common loading fails, the screen closes before any grid or finder is set up.
            if (!InitControls())
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// 화면에 표시되는 컨트롤의 내용을 초기화한다.
        /// </summary>
        private bool InitControls()
        {
            if (!LoadedCommon(m_cfgForm))
                return false;

            // The two finders get separate Params objects, so a selection in one never changes the
            // other. Both are limited to the logged-in user's office, allow multiple selection and
            // use sale mode.
            InitSpread();
            m_CustParams = new CustomersFindWindow.Params("");
            m_CustParams.Ocode = GVar.LoginUser.OfficeCode;
            m_CustParams.IsAllowMultiSelect = true;
            m_CustParams.BizMode = BizMode.SALE;
            fbCustomers.Parms = m_CustParams;
            CustomersFindWindow.Params _CustParams = new CustomersFindWindow.Params("");
            _CustParams.Ocode = GVar.LoginUser.OfficeCode;
            _CustParams.IsAllowMultiSelect = true;
            _CustParams.BizMode = BizMode.SALE;
            fbCustomersBuy.Parms = _CustParams;
            return true;
        }
        /// <summary>
        /// Spread의 초기 값를 설정한다.
        /// </summary> 
        private void InitSpread()
        {
            //거래처 스프레드
            dataGridCust1.SetMjStyle(m_cfgGrid, this);
            // All three grids share one grid config, which is taken from the form's ID.
            dataGridCust2.SetMjStyle(m_cfgGrid, this);

            //상품 스프레드
            dataGridProd.SetMjStyle(m_cfgGrid, this);

        }

        /// <summary>
        /// Window가 모두 Render된 상태이므로, 초기 화면 조회를 수행한다.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 프로그램 사용 권한 체크 
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                // Without VIEW_OR_USE rights the screen closes before the initial query is raised.
                Close();
                return;
            }

            // 화면 조회
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            // Form layout is saved first, then each grid's layout, so the next open restores all
            // of them.
            ClosingCommon(m_cfgForm);
            dataGridCust1.MjSaveLayout();
            dataGridCust2.MjSaveLayout();
            dataGridProd.MjSaveLayout();

        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F5, F2 and F4 without modifiers click query, copy and change. Esc closes the screen
            // only when no grid has an active editor. F3 is caught but does nothing.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;
                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;
                    ControlsUtil.PerformClick(btnCopy);
                    e.Handled = true;
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;
                    ControlsUtil.PerformClick(btnDel);
                    e.Handled = true;
                    break;
                case Key.Escape:
                    // While a cell editor is open, Esc is left unhandled so the editor can use it
                    // to cancel the edit instead of the window closing.
                    if (dataGridCust1.View.ActiveEditor != null)
                        return;
                    if (dataGridCust2.View.ActiveEditor != null)
                        return;
                    if (dataGridProd.View.ActiveEditor != null)
                        return;
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
                case Key.F3:
                    break;
            }
        }

        /// <summary>
        /// 화면 닫기
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #region --- 조회 ---

        /// <summary>
        /// 조회
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            string sSql = string.Empty;

            // Only customers with a non-empty login_id or quickorder_id are listed, and only those
            // in the logged-in user's office.
            sSql = "SELECT c.code AS ccode, c.code1 AS ccode1, c.comp_name AS compname, c.ocode";
            sSql += ", c.comp_alias ";
            sSql += " FROM customers AS c";
            sSql += " WHERE ((c.login_id IS NOT NULL AND c.login_id != '')";
            sSql += " OR (c.quickorder_id IS NOT NULL AND c.quickorder_id != '')) ";
            sSql += " AND c.ocode = " + GVar.LoginUser.OfficeCode.ToString() ;
            // Filter precedence: a multi-select result wins, then a positive single code, then the
            // typed name.
            if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
            {
                if (fbCustomers.Code != string.Empty && Int32.Parse(fbCustomers.Code) > 0)
                {
                    sSql += " AND c.code = " + fbCustomers.Code;
                }
                else if (fbCustomers.Text != string.Empty)
                {
                    // Single quotes are doubled before the name is placed in the literal, so A'B
                    // becomes 'A''B'. No wildcards are added, so only a pattern the user types can
                    // match more than an exact name.
                    sSql += " AND c.comp_name LIKE '" + (fbCustomers.Text ?? string.Empty).Replace("'", "''") + "'";
                }
            }
            else
            {
                // ResultMutiCode is appended right after "c.code", so it must already hold a
                // complete comparison fragment.
                sSql += string.Format(" AND c.code  {0}", fbCustomers.ResultMutiCode);
            }

            try
            {
                m_dtCust = GVar.Db.GetDataTable(sSql);
            }
            catch (Exception ex)
            {
                // On a query error the grid keeps whatever it showed before.
                GMod.ExceptionCommon(ex);
                return;
            }

            // 거래처 조회
            dataGridCust1.ItemsSource = m_dtCust;
        }

        #region 상품 조회
        private void Refresh_Sheet_Prod()
        {
             string sSql = string.Empty;
             // The grid and the select-all box are cleared before the query runs. If the query
             // fails or returns no rows, the product grid stays empty.
             dataGridProd.ItemsSource = null;
             chkSelAll.IsChecked = false;
 
            sSql = SelectProd();
            try
            {
                m_dtProd = GVar.Db.GetDataTable(sSql);

            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }
            
            if (m_dtProd.Rows.Count == 0)
            {
                // A zero-row result is still kept in m_dtProd, so a later copy finds no ticked
                // rows and inserts nothing.
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
                return;
            }
            sSql = string.Empty;

            dataGridProd.ItemsSource = m_dtProd;
            // Reset together with chkSelAll above, so the next select-all click ticks every row.
            m_bSelAll = false;
        }
        /// <summary>
        /// 검색쿼리 실행
        /// </summary>
        private string SelectProd(string _code = "")
        {
            string sSql = string.Empty;
            string ccode = string.Empty;

            // The loop keeps only the code of the last enumerated selected row. Refresh_Sheet_Prod
            // calls this without an argument, so that code is the one used.
            foreach (DataRowView _selectItemSub in dataGridCust1.SelectedItems)
            {
                ccode = _selectItemSub.Row["ccode"].ToString();
            }

            // copyyn starts as 0 for every product; CellValueChange sets it, and copyProdInterest
            // reads it.
            sSql = "SELECT p.code AS pcode, p.code1 AS pcode1, p.name AS pname, p.norm AS pnorm, 0 AS copyyn";
            sSql += " FROM custprodinterest AS i";
            sSql += " INNER JOIN product_m AS p ON i.pcode = p.code";
            sSql += " INNER JOIN customers AS c ON i.ccode = c.code";
            sSql += " WHERE ";
            if (_code != "")
            {
                sSql += " i.ccode = " + _code;
            }
            else
            {
                sSql += " i.ccode = " + ccode;
            }
            // Hidden products are left out, so they can be neither shown nor copied.
            sSql += " AND p.hidden = 0";
            sSql += " ORDER BY i.ccode, i.pcode, p.name";

            return sSql;
        }
        #endregion

        #endregion

        #region --- 복사 ---
        /// <summary>
        /// 복사
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            string sCcode = string.Empty;
            // The third check below looks at grid row selection. Which products are actually
            // copied is decided by the copyyn ticks, not by that selection.
            if (dataGridCust1.SelectedItems.Count <= 0)
            {
                MsgBox.ShowInformation("원 거래처가 선택되지 않았습니다.", "");
                return;
            }
            if (dataGridCust2.SelectedItems.Count <= 0)
            {
                MsgBox.ShowInformation("복사될 거래처가 선택되지 않았습니다.", "");
                return;
            }
            if (dataGridProd.SelectedItems.Count <= 0)
            {
                MsgBox.ShowInformation("상품이 선택되지 않았습니다.", "");
                return;
            }

            // Each selected target customer receives the same set of ticked products.
            foreach (DataRowView _selectItemSub in dataGridCust2.SelectedItems)
            {
                sCcode = _selectItemSub.Row["ccode"].ToString();
                copyProdInterest(sCcode);
            }

            // Only the targets are deselected; the product ticks stay, so the same set can be
            // copied to further customers.
            dataGridCust2.UnselectAll();
            FloatMsg.Show("선택한 항목이 복사되었습니다.", this, false, 1000);
        }

        /// <summary>
        /// 관심 상품을 복사한다.
        /// </summary>
        /// <param name="_ccode">복사될 거래처 코드</param>
        private void copyProdInterest(string _ccode)
        {
            string sSql = string.Empty;

            // For every row ticked with copyyn, a COUNT query runs first and an INSERT follows
            // only when the pair is absent. For example, two targets and three ticked products
            // give up to six inserts, fewer where pairs already exist.
            foreach (DataRow _dr in m_dtProd.Rows)
            {
                if (_dr["copyyn"].ToString() == "1")
                {
                    sSql = string.Format("SELECT COUNT(*) FROM custprodinterest AS i WHERE i.ccode = {0} AND i.pcode = {1}", _ccode, _dr["pcode"].ToString());
                    // ExecuteScalar's result is converted to an int; a count of zero or less means
                    // the pair is new.
                    if (Convert.ToInt32(GVar.Db.ExecuteScalar(sSql)) <= 0)
                    {
                        sSql = string.Format("INSERT INTO custprodinterest(ccode, pcode) VALUES ({0}, {1});", _ccode, _dr["pcode"].ToString());
                        GVar.Db.ExecuteNonQuery(sSql);
                    }
                }
            }
        }
        /// <summary>
        /// 복사될 거래처 스프레드에  정보를 검색/조회 후 스프레드에 내용 적용
        /// </summary>
        private void RefreshSheet_Cust2()
        {
            string sSql = string.Empty;
            string ccode = string.Empty;
            string ocode = string.Empty;

            // Like SelectProd, this keeps the code and office of the last enumerated selected
            // source row.
            foreach (DataRowView _selectItemSub in dataGridCust1.SelectedItems)
            {
                DataRow _row = _selectItemSub.Row;
                ccode = _row["ccode"].ToString();
                ocode = _row["ocode"].ToString();
            }

            sSql = "SELECT c.code AS ccode, c.code1 AS ccode1, c.comp_name AS compname";
            sSql += ", c.comp_alias ";
            sSql += " FROM customers AS c";
            sSql += " WHERE (( c.login_id IS NOT NULL AND c.login_id != '' )";
            sSql += " OR (c.quickorder_id IS NOT NULL AND c.quickorder_id != '' ))";
            // The office comes from the source customer's row rather than the login user, and the
            // source itself is excluded from the targets.
            sSql += string.Format(" AND c.ocode = {0}", ocode);
            sSql += string.Format(" AND c.code != {0}", ccode);
            // Unlike the source query, there is no name fallback here; only a multi-select result
            // or a positive single code narrows the list.
            if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
            {
                if (fbCustomersBuy.Code != string.Empty && Int32.Parse(fbCustomersBuy.Code) > 0)
                {
                    sSql += " AND c.code = " + fbCustomersBuy.Code;
                }
            }
            else
            {
                sSql += string.Format(" AND c.code {0}", fbCustomersBuy.ResultMutiCode);
            }

            try
            {
                // A failed query leaves the previous target list in place.
                m_dtCust2 = GVar.Db.GetDataTable(sSql);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }

            // 거래처 조회
            dataGridCust2.ItemsSource = m_dtCust2;
        }
        #endregion

        #region 이벤트
        private void dataview_cust1_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left double-click loads data. Products are loaded before targets, and both
            // read the current source selection.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
            {
                return;
            }
            Refresh_Sheet_Prod();
            RefreshSheet_Cust2();
        }
        /// <summary>
        /// Data Grid Cell Value Changed 상품 값 전체 선택 적용
        /// </summary>
        private void dataview_prod_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // Changes that come without a routed event are ignored.
            if (e.RoutedEvent == null)
            {
                return;
            }
            // e.Value is cast to bool, so this handler relies on the edited cell holding a
            // boolean.
            CellValueChange(dataGridProd, m_dtProd, (bool)e.Value, false);
        }
        /// <summary>
        /// 상품 복사 여부 값을 적용한다.
        /// </summary>
        /// <param name="datagrid"></param>
        /// <param name="mDataTable"></param>
        /// <param name="bValue">복사 여부</param>
        /// <param name="bAll">전체 행 적용 여부</param>
        void CellValueChange(MjDataGrid datagrid, DataTable mDataTable, bool bValue, bool bAll = false)
        {
            if (mDataTable == null) return;

            // The focused handle is saved, then mapped to a list index, so the write reaches the
            // right DataTable row even when the grid is sorted.
            int iCurFocusRowHandle = datagrid.View.FocusedRowHandle;

            if (!bAll)
            {
                // A tick or an untick is written to the focused row. The column comes from
                // "0 AS copyyn", an integer, so true is stored as 1 and false as 0, and
                // copyProdInterest copies only rows holding "1".
                mDataTable.Rows[datagrid.GetListIndexByRowHandle(iCurFocusRowHandle)]["copyyn"] = bValue;
            }
            else
            {
                foreach (DataRow row in mDataTable.Rows)
                {
                    // Select-all writes the same value to every row, including rows the grid may
                    // have filtered out of view.
                    row["copyyn"] = bValue;
                }
            }

            // AcceptChanges returns the edited rows to the Unchanged state. The values stay in
            // memory for copyProdInterest and are not written to the database from here.
            mDataTable.AcceptChanges();

            // Focus is put back only if the table edit moved it.
            if (datagrid.View.FocusedRowHandle != iCurFocusRowHandle)
                datagrid.View.FocusedRowHandle = iCurFocusRowHandle;
        }

        /// <summary>
        /// 상품 전체 선택
        /// </summary>
        private void chkSelAll_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
            {
                return;
            }

            // The state toggles from m_bSelAll, not from the checkbox, and Refresh_Sheet_Prod
            // resets both so they stay in step after a reload.
            if (!m_bSelAll)
            {
                m_bSelAll = true;
            }
            else
            {
                m_bSelAll = false;
            }
            CellValueChange(dataGridProd, m_dtProd, m_bSelAll, true);
        }

        /// <summary>
        /// 원 거래처 선택시 복사 버튼 활성화
        /// </summary>
        private void dataGridCust1_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            var row = dataGridCust1.GetRow(e.ControllerRow);
            // Copy is enabled only when exactly one source customer is selected, since the
            // products and targets come from a single source row.
            if(dataGridCust1.SelectedItems.Count == 1)
            {
                btnCopy.IsEnabled = true;
            }
            else
            {
                btnCopy.IsEnabled = false;
            }
        }

        /// <summary>
        /// 변경 버튼 클릭시
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
	        bool? result;
			// The dialog is owned by this screen's Owner. The customer list is queried again only
			// when the dialog returns true.
			CustProdChangeWindow win2 = new CustProdChangeWindow { Owner = this.Owner };
			result = win2.ShowDialog();

			if (result != true)
				return;

			ControlsUtil.PerformClick(btnQuery);
        }
	    /// <summary>
	    ///복사될 거래처 선택
	    /// </summary>
	    private void fbCustomers_AfterFind(object sender, bool succ)
        {
            // The query runs again after every find, whatever the succ flag says.
            ControlsUtil.PerformClick(btnQuery);
        }

	    /// <summary>
	    /// 원 거래처 선택
	    /// </summary>
	    private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
            // The target list depends on the source customer's office and code, so nothing is
            // refreshed until a source row is selected.
            if(dataGridCust1.SelectedItems.Count == 0)
            {
                return;
            }
            RefreshSheet_Cust2();
        }
        #endregion
    }

}

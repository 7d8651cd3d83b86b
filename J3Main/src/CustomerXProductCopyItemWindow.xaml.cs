/*
 * Lets the user pick product rows from product_m and links each picked product to every row of the
 * caller's table that has regist = 1, by inserting customer_x_product rows. The constructor stores
 * the caller's table, the previous name and codes, and the business mode. Window_Loaded then turns
 * the mode into the numeric biztype that both the insert and the duplicate check use, so it must
 * run before any save. Queries run from ContentRendered, the filter controls, Enter and F5, and
 * each one rebuilds m_dtTable and rebinds the grid. Saving walks the grid selection through
 * Copy_Special, DataAdd and DataExist, and it passes over pairs that already exist.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using DevExpress.Xpf.Printing;

namespace J3Main
{
	/// <summary>
	/// CustomerXProductCopyItemWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	[DesignTimeVisible(false)]
	public partial class CustomerXProductCopyItemWindow : Window
	{
        /// <summary>
        /// Result of the latest query, bound as the grid's ItemsSource. Each query disposes and
        /// replaces it, and btnSelectBan_Click sizes its code buffer from its row count.
        /// </summary>
        DataTable m_dtTable;

        string m_Title_Name = String.Empty;

        /// <summary>
        /// Form settings hold the chkHide flag and the category combo index, and GMod's common load
        /// and close handlers use them too.
        /// </summary>
        MjLib.IConfigManager m_cfgForm;
        MjLib.IConfigManager m_cfgGrid;
        
        //거래명세서 타입
        BizMode m_BizMode = new BizMode();
        /// <summary>
        /// Numeric biztype written to customer_x_product and used in the duplicate check: 0 for
        /// BUY, 1 for SALE, 2 for BOTH. It stays 0 until Window_Loaded sets it, so the mapping must
        /// happen before any save.
        /// </summary>
        int m_BizMode_int = new int();
        /// <summary>
        /// Caller's table. Only its rows with regist = 1 are read on save, and each one supplies
        /// the ccode from its code column.
        /// </summary>
        System.Data.DataTable m_dtSP;

        /// <summary>
        /// Code left out of every query by the a.code &lt;&gt; condition; m_strPreName is only
        /// shown in txtPreName.
        /// </summary>
        int m_strPreCode;
        string m_strPreName;
        int m_strPreOCode;

        /// <summary>
        /// Table counted by DataExist when checking for an existing pair.
        /// </summary>
        const string X_TABLE_NAME = "customer_x_product";
        const string X_CODE_NAME = "nidx";



        #region 생성자 : CustomerXProductCopyItemWindow(BizMode _bizMode, DataTable _dtTable, string _preName, int _preCode, int _preOcode)

        public CustomerXProductCopyItemWindow(BizMode _bizMode, DataTable _dtTable, string _preName, int _preCode, int _preOcode )
		{
			this.InitializeComponent();

            this.m_BizMode = _bizMode;
            m_dtSP = _dtTable;
            m_strPreName = _preName;
            m_strPreCode = _preCode;
            m_strPreOCode = _preOcode;

            // The grid config is keyed by the form config's ID, so the grid layout is stored under
            // this window's own settings.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // Only BUY and SALE set a background and title name; any other mode keeps the
            // defaults.
            switch (this.m_BizMode)
            {
                case BizMode.BUY:
                    Modules.ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
                    m_Title_Name = "CustomerXProductCopyItemWindow_BUY";
                    break;
                case BizMode.SALE:
                    Modules.ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
                    m_Title_Name = "CustomerXProductCopyItemWindow_SALE";
                    break;
            }

        }


        #endregion



        #region 폼 이벤트

        #region Window_Loaded(object sender, RoutedEventArgs e)

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step reports false, the window closes before any control is
            // filled or any query runs.
            if (false == GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            // The combo must be filled here before its index is restored below, or the restored
            // index would point at an item that does not exist yet.
            InitSpread();

			// 이전거래처 표시
            this.txtPreName.Content = m_strPreName;

            switch (this.m_BizMode)
            {
                case BizMode.BUY:
                    m_BizMode_int = 0;
                    break;
                case BizMode.SALE:
                    m_BizMode_int = 1;
                    break;
                case BizMode.BOTH:
                    m_BizMode_int = 2;
                    break;
            }

            // The value is stored as a bool string, so any stored value other than "False" checks
            // the box.
            if (this.m_cfgForm.GetValue("chkHide", bool.FalseString) == bool.FalseString)
            {
                chkHide.IsChecked = false;
            }
            else
            {
                chkHide.IsChecked = true;
            }

            // Restored from the key "cmbCustomerType"; int.Parse throws if the stored text is not
            // a number. If the combo had no earlier selection, no item is removed, so
            // cmbProdCate_SelectionChanged returns without querying and ContentRendered runs the
            // first query.
            this.cmbProdCate.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbCustomerType", "0"));

            CustomersFindWindow.Params _params = new CustomersFindWindow.Params("");
            _params.Ocode = m_strPreOCode;
            _params.BizMode = m_BizMode;
        }

        #endregion

        #region InitSpread()
        private void InitSpread()
        {
            // Fill adds a top "all" item, so index 0 means no category filter in btnQuery_Click.
            Modules.FillComboBoxUtil.Fill(cmbProdCate, DbObject.ProductCategoryTable.GetFillComboBoxData(true, -1), Modules.FillComboBoxUtil.TopItemType.ALL);
            this.dataGrid1.SetMjStyle(this.m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.None);
        }


        #endregion


        #region Window_Closing(object sender, CancelEventArgs e)

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Form settings are saved first, then the grid's column layout.
            GMod.WindowClosingCommon(this, m_cfgForm);
            
            dataGrid1.MjSaveLayout();

        }
        #endregion

        #region Window_ContentRendered(object sender, EventArgs e)

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Runs the first query once the window has rendered, so the grid opens already filled.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        #endregion

        #region Window_PreviewKeyDown(object sender, KeyEventArgs e)

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    #region F2 : 저장
                    // Keys pressed with any modifier are ignored; Handled keeps the key from
                    // reaching the focused control as well.
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;

                    Modules.ControlsUtil.PerformClick(this.btnSave);
                    e.Handled = true;

                    #endregion
                    break;

                case Key.F5:
                    #region F5 : 조회
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;

                    Modules.ControlsUtil.PerformClick(this.btnQuery);
                    e.Handled = true;

                    #endregion
                    break;

                case Key.Escape:
                    #region ESC : 닫기
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;

                    Modules.ControlsUtil.PerformClick(this.btnClose);
                    e.Handled = true;

                    #endregion
                    break;
            }
        }

        #endregion


        #endregion


        #region 조회 : DoQueryMain()

        #region btnQuery_Click(object sender, RoutedEventArgs e)

        /// <summary>
        /// Each filter adds a fragment that starts with " AND"; the fragments are joined, and the
        /// first " AND" is cut off to form the WHERE clause.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            string strSql = this.GetSqlSelect();

            // AND 조건절
            string strAndQuery = string.Empty;

            // While unchecked, hidden products are left out; while checked, the hidden flag adds
            // no filter.
            if (chkHide.IsChecked == false)
            {
                strAndQuery += string.Format(" AND a.hidden = {0}", 0);
            }

            //분류별
            if (this.cmbProdCate.SelectedIndex > 0)
            {
                // Index 0 is the top "all" item, so only a real category filters. This is a prefix
                // match on code2, with backslashes and quotes escaped: the value 01 gives "b.code2
                // LIKE '01%'".
                string strProdCate = this.cmbProdCate.SelectedValue?.ToString() ?? string.Empty;
                strAndQuery += " AND b.code2 LIKE '" + strProdCate.Replace("\\", "\\\\").Replace("'", "''") + "%'";
            }

            // 검색 조건 생성
            if (this.txtName.Text != string.Empty)
            {
                // Matches names that contain the typed text anywhere, using the same escaping as
                // the category filter.
                strAndQuery += string.Format(" AND a.name like '%{0}%' ", this.txtName.Text.Replace("\\", "\\\\").Replace("'", "''"));
            }

            // This condition is always added, so strAndQuery is never empty and the WHERE branch
            // below always runs.
            strAndQuery += string.Format(" AND a.code <> {0}", m_strPreCode);
            
            if (strAndQuery != string.Empty)
            {
                // Substring(4) removes the leading " AND": " AND a.hidden = 0 AND a.code <> 5"
                // becomes " WHERE a.hidden = 0 AND a.code <> 5".
                strSql += " WHERE" + strAndQuery.Substring(4);
            }

            strSql += " ORDER BY a.code";

            // The previous table is disposed before being replaced, since the grid is about to be
            // rebound to the new one.
            if (m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = GVar.Db.GetDataTable(strSql, true);
            dataGrid1.ItemsSource = m_dtTable;

            // 데이터가 하나도 없을 경우 경고메시지 표시
            if (m_dtTable.Rows.Count == 0)
            {
                // The grid stays bound to the empty table; only a short floating message is shown.
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }
        }
        #endregion

        #region GetSqlSelect()

        private string GetSqlSelect()
        {
            // The left join keeps products that have no category, but the category LIKE filter
            // drops them because their b.code2 is null.
            string strSql =
					" SELECT a.code, a.code1, a.code2, a.name, a.norm, a.remarks, a.hidden " +
					" FROM product_m AS a left join product_category AS b on (a.prod_cate_code = b.code) ";

            return strSql;
        }

        #endregion

        #endregion


        #region Button 이벤트

        #region btnSave_Click(object sender, RoutedEventArgs e)

        /// <summary>
        /// 저장 버튼 클릭
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Shows the wait cursor for the whole copy, which can run many inserts.
            this.Cursor = Cursors.Wait;

            Copy_Special_Mast();

            this.Cursor = Cursors.Arrow;
        }

        #endregion


        private void Copy_Special_Mast()
        {
            string strMsg;
            bool _result = false;
            strMsg = "";
            #region 복사 항목 체크
            // With nothing selected, the copy stops before asking for confirmation.
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str05405, "");
                return;
            }

            // Builds the confirmation text from the first selected name. With 3 rows selected it
            // becomes "[name" + Str04418 + "2" + Str04417 and the loop breaks; with one row it
            // becomes "[name]".
            foreach (System.Data.DataRowView _rowView in this.dataGrid1.SelectedItems)
            {
                strMsg = _rowView.Row["name"].ToString();
                if (this.dataGrid1.SelectedItems.Count > 1)
                {
                    strMsg = "[" + strMsg + Properties.Resources.Str04418 + (this.dataGrid1.SelectedItems.Count - 1).ToString() + Properties.Resources.Str04417;
                    break;
                }
                strMsg = "[" + strMsg + "]";
            }

            // Answering No stops before any insert is made.
            if (MjLib.MsgBox.ShowYesNo(string.Format(Properties.Resources.Str10138, strMsg), Properties.Resources.Str04415, false) == System.Windows.MessageBoxResult.No)
            {
                return;
            }

            // Each selected product code becomes the pcode for one Copy_Special call; the loop
            // stops at the first false result.
            foreach (System.Data.DataRowView _rowView in this.dataGrid1.SelectedItems)
            {
                _result = Copy_Special(int.Parse(_rowView.Row["code"].ToString()));
                if (_result == false) break;
            
            }

            if (_result == false)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }
            #endregion

            // 업데이트 성공
            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);

        }

        #region Copy_Special(int _Code) : 스페셜 저장
        /// <summary>
        /// For one product code, inserts a link for every regist = 1 row of the caller's table.
        /// DataAdd's result is not used, so existing pairs are passed over and the loop goes on;
        /// true is returned once the loop ends.
        /// </summary>
        private bool Copy_Special(int _Code)
        {
            #region 데이터그리드 스토어 마스타 insert(체크항목필드 반영)
            // DataTable.Select filter expression; rows whose regist is null or any value other
            // than 1 are not matched.
            DataRow[] drs = m_dtSP.Select(" regist = 1 ");

            if (drs.Length > 0)
            {
                MjWpfForms.ProgressDialog _waitBox = new MjWpfForms.ProgressDialog();
                // The progress maximum is the number of matched rows, and Increase is called once
                // per row, so the bar ends full.
                _waitBox.Show(this.Owner, Properties.Resources.Str04416, drs.Length);

                foreach (DataRow dr in drs)
                {
                    if (dr["regist"] != DBNull.Value)
                    {
                        this.DataAdd( int.Parse(dr["code"].ToString()) , _Code);
                    }
                    _waitBox.Increase();
                }

                _waitBox.Close();
            }
            #endregion

            return true;
        }
        #endregion

        #region 추가 : DataAdd(int _ccode, int pcode)

        // customer_x_product(ccode(customer_m.code), pcode(product_m.code), biztype(0매입/1매출/2양쪽모두), data_created, data_creator)

        private bool DataAdd(int _ccode, int pcode)
        {
            // 중복문장이 들어갔는지 체크하는 구문
            if (!this.DataExist(true, _ccode, pcode))
                return false;



            // SQL문 작성
            string strSql = "INSERT INTO customer_x_product (ccode, pcode, biztype, data_created, data_creator) ";

            // Values are joined into the SQL as integers. For example, ccode 12, pcode 34 in SALE
            // mode gives "VALUES ( 12, 34, 1, NOW(), <user code> )", with the time taken from the
            // database.
            strSql += " VALUES ( " + _ccode + ", " + pcode + ", " + m_BizMode_int + ", NOW(), " + GVar.LoginUser.UserCode + " )";

            int nRet = GVar.Db.ExecuteNonQuery(strSql);
            // If no row is affected, a message is shown and false is returned.
            if( nRet <= 0 )
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04448, "");
                return false;
            }

            return true;
        }

        #endregion

        #region 데이터 중복체크 : DataExist(bool _isAdd, int _ccode, int _pcode)

        /// <summary>
        /// Counts the rows with the same ccode, pcode and biztype. In add mode, any match returns
        /// false; otherwise, no match returns false. So a pair stored with biztype 1 blocks another
        /// SALE insert but not a BUY insert, which checks biztype 0.
        /// </summary>
        private bool DataExist(bool _isAdd, int _ccode, int _pcode)
        {
            #region 중복체크

            string _whereSQL = string.Format("ccode = {0} AND pcode = {1} AND bizType = {2}", _ccode, _pcode, this.m_BizMode_int);

            int nRowCount = 0;

            nRowCount = GVar.Db.GetRowCount(X_TABLE_NAME, _whereSQL);

            if (_isAdd)
            {
                if (nRowCount >= 1)
                {
                    //중복문장이 들어갔을 경우 false반환
                    return false;
                }
            }
            else
            {
                if (nRowCount <= 0)
                {
                    return false;
                }
            }

            #endregion

            return true;
        }

        #endregion


        #region fbCustomers_AfterFind(object sender, bool succ)

        /// <summary>
        /// Any find result, successful or not, reruns the query.
        /// </summary>
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            Modules.ControlsUtil.PerformClick(this.btnQuery);
        }

        #endregion

        #region cmbCustomerType_SelectionChanged(object sender, SelectionChangedEventArgs e)

        private void cmbCustomerType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection with no removed item, such as the first one, does not query.
            if (e.RemovedItems.Count == 0) return;
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

        }

        #endregion


        #region List Filter 옵션 변경 이벤트

        private void chkHide_Click(object sender, RoutedEventArgs e)
        {
            // The check state is stored before querying, so the next load restores the same
            // setting.
            m_cfgForm.SetValue("chkHide", this.chkHide.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        #endregion


        #region btnSelectClear_Click() : 그리드 체크 전체 해제
        private void btnSelectClear_Click(object sender, RoutedEventArgs e)
        {
            // Begin/End wraps the unselect so the grid handles it as one change.
            this.dataGrid1.BeginSelection();
            this.dataGrid1.UnselectAll();
            this.dataGrid1.EndSelection();
        }
        #endregion

        #region btnSelectBan_Click() : 그리드 체크 반전
        private void btnSelectBan_Click(object sender, RoutedEventArgs e)
        {
            // The buffer is sized to the total row count, which is enough because the selection
            // cannot hold more rows than the table.
            string[] _strPcode = new string[m_dtTable.Rows.Count];
            int _index=0;
            this.dataGrid1.BeginSelection();

            foreach (System.Data.DataRowView _rowView in this.dataGrid1.SelectedItems)
            {
                _strPcode[_index] = _rowView["code"].ToString();
                _index++;
            }

            // Selects everything, then unselects the rows that were selected before. With rows 1,
            // 2, 3 and only 2 selected, rows 1 and 3 end up selected.
            dataGrid1.SelectAll();

            for (int i = 0; i < dataGrid1.VisibleRowCount; i++)
            {
                int handle = dataGrid1.GetRowHandleByVisibleIndex(i);
                // Group rows have no code cell, so they are skipped and stay selected.
                if (dataGrid1.IsGroupRowHandle(handle))
                    continue;
                // Assumes the code column holds int values. The code is compared as a string
                // against each saved code.
                var Code = (int)dataGrid1.GetCellValue(handle, dataGrid1.Columns["code"]);

                for (int j = 0; j < _index; j++)
                {
                    if (Code.ToString() == _strPcode[j])
                    {
                        dataGrid1.UnselectItem(handle);
                    }
                }
            
            }
            dataGrid1.EndSelection();
        }
        #endregion

        #region txtName_KeyDown(object sender, RoutedEventArgs e)
        private void txtName_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the name box runs the query.
            if (e.Key == Key.Return)
            {
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }
        #endregion

        #region 우측 상단 팝업 닫기 처리 : btnClose_Click(object sender, RoutedEventArgs e)

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion

        #region 상품분류콤보 Box_SelectionChanged
        private void cmbProdCate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 이벤트 생성시나 초기화중에는 리턴
            if (e.RemovedItems.Count == 0) return;


            Modules.ControlsUtil.PerformClick(this.btnQuery);
        }

        #endregion

        #region 상품분류 찾기 btnProdCate_Click
        private void btnProdCate_Click(object sender, RoutedEventArgs e)
        {
            // Opens the category finder in search mode as a modal dialog sharing this window's
            // owner.
            ProductCategoryPopUpWindow findBox = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            findBox.Owner = this.Owner;

            // 전달받은 팝업창 처리에 대한 결과를 임시 변수에 담음
            bool? DialogResult = findBox.ShowDialog();

            if (DialogResult == true)
            {
                // 탑업창에서 선택한 값을 컨트롤에 전달
                this.cmbProdCate.SelectedValue = findBox.Code2_Sub_Result;  // 선택한 상품분류 코드
            }
        }



        #endregion

        #endregion

	}
}

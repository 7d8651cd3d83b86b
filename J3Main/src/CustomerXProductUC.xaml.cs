/*
 * Lets the user view and edit the customer_x_product links between customers and products for one
 * office and for either the buy or the sale side. In customer mode the grid lists products for the
 * picked customer or customers. In product mode it lists customers for the picked product. The
 * regist column is 1 when a link row exists for that pair and side. Ticking or unticking regist
 * (by cell edit, double click, select-all or a rectangle multi-select) runs an INSERT or DELETE
 * directly and then updates the row or re-queries. All paths share m_dtTable, which each query
 * replaces, and InitControls must run first because it creates the find setup window and the
 * find-box parameters.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Linq;

using J3Main.Modules;
using J3Main.DbObject;
using DevExpress.Xpf.Grid;

namespace J3Main
{
    /// <summary>
    /// CustomerXProductUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomerXProductUC : MdiChildCommon
    {
        #region 선언구
        /// <summary>
        /// Grid data for the current query. DataQuery and ProductDataQuery dispose and replace it,
        /// a mode switch sets it to null, and the register and delete methods edit its rows in
        /// place, so several handlers test it for null first.
        /// </summary>
        DataTable m_dtTable;
        const string MASTER_TABLE_NAME = "product_m";
        /// <summary>
        /// Key column of every grid row in both modes. Both SELECTs alias their master key as code,
        /// so it holds a product code in customer mode and a customer code in product mode.
        /// </summary>
        const string MASTER_CODE_NAME = "code";
        const string DETAIL_TABLE_NAME = "product_d";
        const string X_TABLE_NAME = "customer_x_product";
        const string X_CODE_NAME1 = "ccode";
        const string X_CODE_NAME2 = "pcode";
        const string X_CODE_NAME3 = "biztype";
        const string MASTER2_TABLE_NAME = "customers";
        /// <summary>
        /// Grid column that marks whether the link exists. Queries return 0 or 1 and edits write
        /// true, false, 0 or 1, which is why readers go through Convert.ToBoolean.
        /// </summary>
        const string REGIST_FIELD_NAME = "regist";

        /// <summary>
        /// Static, so the value InitControls reads from the database config is shared by every open
        /// instance. When true, the customer-mode query keeps only product_d rows with hidden = 0.
        /// </summary>
        private static bool m_bOfficeProdView = false;

        MjLib.IConfigManager m_cfgForm;
        MjLib.IConfigManager m_cfgGrid;
        /// <summary>
        /// Rebuilt on every mode switch with that mode's search columns. Its GetSQL text is wrapped
        /// in an AND clause by both queries, and the Closing handler closes it.
        /// </summary>
        MjWpfForms.FindSetupWindow m_FindSetupWindow;
        /// <summary>
        /// Find parameters for fbCustomers: multi-select, office code and side. They are updated
        /// when the office or side changes and reassigned to fbCustomers.Parms each time, so the
        /// box picks up the change.
        /// </summary>
        CustomersFindWindow.Params m_parm = new CustomersFindWindow.Params("");
        /// <summary>
        /// Parameters for the buy-customer filter box. InitControls fixes them to BizMode.BUY
        /// whatever side is chosen.
        /// </summary>
        CustomersFindWindow.Params m_parm2 = new CustomersFindWindow.Params("");

        /// <summary>
        /// Current buy or sale side. It is read from rdoBuy in the constructor, changed by the
        /// radio handlers and cast to int as the biztype in several INSERT, DELETE and count
        /// statements.
        /// </summary>
        BizMode m_BizMode;
        /// <summary>
        /// Which find box drives the grid. Customer lists products against one or more customers;
        /// Product lists customers against one product.
        /// </summary>
        public enum SelectType
        {
            Customer,
            Product
        }
        /// <summary>
        /// Customer code used by the last query from fbCustomers_AfterFind. A new search with a
        /// different code resets the select-all checkbox.
        /// </summary>
        private string m_CCode; // 찾기 이전 정보 보유
        /// <summary>
        /// Product-mode counterpart of m_CCode, compared in fbProduct_AfterFind.
        /// </summary>
        private string m_PCode; // 찾기 이전 정보 보유

        /// <summary>
        /// Starts as Customer (the enum default) and is changed only by rdoCustomer_Click and
        /// rdoProduct_Click. Every query, insert, delete and existence check branches on it.
        /// </summary>
        private SelectType m_type;

        //최종거래일 표시
        private bool bShowFinalTransactionDate;
        #endregion
        //--------------------------------------------------------------------------------------------
        #region 생성자
        public CustomerXProductUC()
        {
            InitializeComponent();

            // 프로그램 설정 파일 사용
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            // The grid config is keyed by the form config's ID, so grid layout settings follow the
            // form name from GetType().
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // Read once from the initial radio state in XAML. After that, only rdoBuy_Click and
            // rdoSale_Click change it.
            m_BizMode = (rdoBuy.IsChecked == true) ? BizMode.BUY : BizMode.SALE;
        }
        #endregion
        //--------------------------------------------------------------------------------------------
        #region MdiChildCommon 오버라이딩
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls returns false only when LoadedCommon fails; in that case the form is
            // asked to close.
            if (!InitControls())
            {
                this.Close();
            }

            // The config stores bool.ToString() text. A missing key defaults to "False" and leaves
            // rectangle selection off; any other stored text turns it on.
            if (m_cfgForm.GetValue("chkShowRectangle", false.ToString()) == false.ToString())
            {
                this.chkShowRectangle.IsChecked = false;
                this.dataGridView.ShowSelectionRectangle = false;
            }
            else
            {
                this.chkShowRectangle.IsChecked = true;
                this.dataGridView.ShowSelectionRectangle = true;
            }

            //매출단가등의 표시여부를 가져온다.
            if (!GVar.Auth.IsVisibleCustBuyInfo)
            {
                // Hidden rather than Collapsed, so the panel still takes its layout space.
                this.dplCustBuy.Visibility = Visibility.Hidden;
            }
        }
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // 사용메뉴 권한 체크
            if (!GVar.Auth.CheckAuth(this.GetType().Name
                , J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true, true))
            {
                // The view permission check runs on ContentRendered, after Loaded has already run
                // InitControls and its combo and config queries.
                this.Close();
                return;
            }
        }
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the base form settings, then the grid column layout. m_FindSetupWindow exists
            // here once Loaded has run, because InitControls creates it through rdoCustomer_Click.
            ClosingCommon(m_cfgForm);

            // 적용된 하단 Column Layout 저장
            dataGrid1.MjSaveLayout();

            // FindSetupWindow 종료
            m_FindSetupWindow.Close();
        }
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only keys pressed without modifiers are mapped: F5 query, F7 print, F8 Excel, Escape
            // close. PerformClick goes through each button's own handler and checks, and Handled
            // stops the key from reaching child controls. F6 and other keys pass through.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnQuery);
                        e.Handled = true;
                    }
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
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(this.btnClose);
                            e.Handled = true;
                        }
                        break;
                    }
                case Key.F6:
                    break;
                default:
                    break;
            }
        }
        #endregion
        //--------------------------------------------------------------------------------------------
        #region 컨트롤 이벤트 메서드
        // 인쇄
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Print permission is checked before data, so a user without it gets the permission
            // message even when the grid is empty.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }
            // m_dtTable is null after a mode switch and empty after a cleared search. Both cases
            // block printing.
            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
                MjLib.MsgBox.ShowExclamation(Properties.Resources.Str05210);
                return;
            }

            MjWpfControls.MjDataGridPrintContent printContent = new MjWpfControls.MjDataGridPrintContent();

            printContent.Header.Title = this.Title;
            printContent.Header.LeftText = J3Main.Properties.Resources.Str00404 + " " + cmbOffice.Text;
            // The centre header names the picked customer or product, following the current mode.
            if (m_type == SelectType.Customer)
            {
                printContent.Header.CenterText = J3Main.Properties.Resources.Str00032 + " " + fbCustomers.Text;
            }
            else
            {
                printContent.Header.CenterText = J3Main.Properties.Resources.Str00165 + " " + fbProduct.Text;
            }
            printContent.IsLandscape = true;

            dataGrid1.PrintDialog(printContent, false);
        }
        // 엑셀 내보내기
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }
        // 조회
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // A query needs a picked code in the current mode's find box. Without one it shows a
            // message and moves focus to that box instead of building SQL.
            if (m_type == SelectType.Customer)
            {
                if (fbCustomers.Code == string.Empty)
                {
                    MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str05214);
                    this.fbCustomers.Focus();
                    return;
                }

                DataQuery();
            }
            else
            {
                if (fbProduct.Code == string.Empty)
                {
                    MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str10133);
                    this.fbProduct.Focus();
                    return;
                }

                ProductDataQuery();
            }
        }
        // 닫기
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        // 매입 선택
        private void rdoBuy_Click(object sender, RoutedEventArgs e)
        {
            // Links are stored per biztype, so switching side repaints the panel, pushes the new
            // side into the customer find parameters and clears the picked customer and the grid,
            // whose regist flags were for the other side.
            ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY);
            m_BizMode = BizMode.BUY;

            m_parm.BizMode = m_BizMode;
            this.fbCustomers.Parms = m_parm;

            if (fbCustomers.Code != string.Empty)
            {
                fbCustomers.Text = string.Empty;
                // Clear keeps the columns, so the grid stays bound but shows no rows.
                m_dtTable?.Clear();
            }
        }
        // 매출 선택
        private void rdoSale_Click(object sender, RoutedEventArgs e)
        {
            // Sale counterpart of rdoBuy_Click with the same clearing rule.
            ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE);
            m_BizMode = BizMode.SALE;

            m_parm.BizMode = m_BizMode;
            this.fbCustomers.Parms = m_parm;

            if (fbCustomers.Code != string.Empty)
            {
                fbCustomers.Text = string.Empty;
                m_dtTable?.Clear();
            }
        }
        // 사업장 선택
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty when the combo gets its first selection during filling, so the
            // initial fill neither clears nor changes the parameters.
            if (e.RemovedItems.Count == 0) return;

            // The picked customer belongs to the old office, so it and the grid rows are cleared.
            if (fbCustomers.Code != string.Empty)
            {
                fbCustomers.Text = string.Empty;
                m_dtTable?.Clear();
            }

            // The new office code goes into the find parameters, so later customer searches are
            // limited to that office.
            m_parm.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
            this.fbCustomers.Parms = m_parm;
        }
        // 거래처 찾기 후
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            // 찾기 전 코드와 다르면
            if (this.fbCustomers.Code != m_CCode)
            {
                // A different customer from last time resets select-all, because its checked state
                // described the previous customer's rows.
                chkSelectAll.IsChecked = false;
                chkSelectAll.Content = Properties.Resources.Str00468;   // "전체선택";
            }

            if (this.fbCustomers.Code == string.Empty)
            {
                // An empty code means the search was cleared, so the rows are removed without a
                // query.
                m_dtTable.Clear();
            }
            else
            {
                // The code is stored before the query, so the next search can tell whether it
                // changed.
                m_CCode = this.fbCustomers.Code;
                ControlsUtil.PerformClick(this.btnQuery);
            }
        }
        // RETURN 입력시 조회
        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            // Return in the search text runs the query through the button, with the same code
            // check as a click.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;
            }
        }
        // 상세 설정창 열기
        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            // Opens the search column chooser as a dialog next to btnFindSetup; the choices take
            // effect on the next query.
            m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
        }
        // 상품분류 변경
        private void cmbProdCate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A user change of category re-queries at once; the first selection during filling is
            // skipped.
            if (e.RemovedItems.Count == 0) return;
            ControlsUtil.PerformClick(this.btnQuery);
        }
        // 상품분류찾기
        private void btnProdCate_Click(object sender, RoutedEventArgs e)
        {
            // Opens the category picker in search mode, owned by this form's owner.
            ProductCategoryPopUpWindow tempWin = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            tempWin.Owner = this.Owner;
            bool? ret = tempWin.ShowDialog();
            if (ret == true)
            {
                // Setting SelectedValue raises cmbProdCate_SelectionChanged, and that handler runs
                // the query.
                cmbProdCate.SelectedValue = tempWin.Code2_Sub_Result;
            }
        }
        // 상품분류2 변경
        private void cmbProdCate2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            ControlsUtil.PerformClick(this.btnQuery);
        }
        // 상품분류3 변경
        private void cmbProdCate3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            ControlsUtil.PerformClick(this.btnQuery);
        }
        //check box 전체 선택
        private void chkSelectAll_Click(object sender, RoutedEventArgs e)
        {
            // Click fires after the checkbox has toggled, so each early exit puts IsChecked back
            // to its earlier state.
            if (m_dtTable == null || m_dtTable.Rows.Count <= 0)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str05211);
                chkSelectAll.IsChecked = !chkSelectAll.IsChecked;
                return;
            }
            // The wait cursor covers the confirmation and the whole batch, and every return path
            // restores the arrow.
            Cursor = Cursors.Wait;

            if (chkSelectAll.IsChecked == true)
            {
                // Ticking asks for confirmation. No unticks the box again; Yes relabels it and
                // adds links for every unregistered row.
                if (MjLib.MsgBox.ShowYesNo(J3Main.Properties.Resources.Str05216 + "\n\n" + J3Main.Properties.Resources.Str05213, J3Main.Properties.Resources.Str00468) == MessageBoxResult.No)
                {
                    chkSelectAll.IsChecked = false;
                    Cursor = Cursors.Arrow;
                    return;
                }
                else
                {
                    chkSelectAll.Content = J3Main.Properties.Resources.Str05215; // "전체해제";
                    DataRegistAll(true);
                }


            }
            else
            {
                // Unticking asks for confirmation. No ticks the box again; Yes relabels it and
                // deletes the link of every registered row.
                if (MjLib.MsgBox.ShowYesNo(J3Main.Properties.Resources.Str05217 + "\n\n" + J3Main.Properties.Resources.Str05213, J3Main.Properties.Resources.Str05215) == MessageBoxResult.No)
                {
                    chkSelectAll.IsChecked = true;
                    Cursor = Cursors.Arrow;
                    return;
                }
                else
                {
                    chkSelectAll.Content = J3Main.Properties.Resources.Str00468; // "전체선택";
                    DataRegistAll(false);
                }

            }
            Cursor = Cursors.Arrow;
       }
        // 그리드내 등록여부값 변경
        private void dataviewSet_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // Runs for every cell change, including those made in code. A DBNull value is first
            // replaced in the row by the not-null default for the column's type, so later
            // Convert.ToBoolean calls get a value.
            object _value = e.Value;
            DataRow _nRow = ((DataRowView)e.Row).Row;

            // 미리 Column의 DataType에 맞도록 Not Null 값을 입력해준다.
            if (_value == DBNull.Value)
            {
                _value = GVar.Db.GetDbNotNullValue(m_dtTable.Columns[e.Column.FieldName].DataType);
                _nRow[e.Column.FieldName] = _value;
            }

            //코드에서 변경한 경우
            if (e.RoutedEvent == null) return;

            //단가설정변경금지 체크인 경우
            if (chkLockOption.IsChecked == true) return;

            //변경시 변경여부 표시여부
            if (chkAskWhenEdit.IsChecked == true && e.Column.FieldName == REGIST_FIELD_NAME)
            {
                // With ask-on-edit turned on, only regist changes prompt. No writes the old value
                // back and re-queries, so the grid shows what is stored.
                if (MessageBox.Show(
                    J3Main.Properties.Resources.Str05258,
                    J3Main.Properties.Resources.Str01055, //안내
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    _nRow[e.Column.FieldName] = e.OldValue;
                    ControlsUtil.PerformClick(this.btnQuery);
                    return;
                }

            }
            // DataRegist picks the direction from the regist value the grid still holds. A
            // registered row is deleted, an unregistered one is added.
            DataRegist(e.RowHandle);
        }

        // 그리드내 리스트 더블클릭 이벤트
        private void dataviewSet_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left double-click toggles, and never while the lock option is checked.
            if (e.ChangedButton != MouseButton.Left) return;

            if (chkLockOption.IsChecked == true) return;

            // A double-click focuses the clicked row, so its handle is the row to toggle.
            DataRegist(dataGrid1.View.FocusedRowHandle);
        }

        //숨김데이터보기
        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            // An empty item list gives nothing to store or query.
            if (cmbHideData.Items.Count == 0) return;

            if (cmbHideData.SelectedValue != null)
            {
                // Stores the index as text. With no selection the stored value is written back
                // unchanged, or "0" when absent.
                m_cfgForm.SetValue("cmbHideData", cmbHideData.SelectedIndex.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbHideData", m_cfgForm.GetValue("cmbHideData", "0"));
            }

            // Index 0 shows all rows, and 1 and 2 filter on hidden in both queries.
            ControlsUtil.PerformClick(this.btnQuery);
        }

        #endregion
        //--------------------------------------------------------------------------------------------
        #region 사용자 정의 메서드
        private void rdoCustomer_Click(object sender, RoutedEventArgs e)
        {

            // Switches to customer mode: it shows the customer panels, relabels the shared product
            // columns, builds the find setup window over product_m columns and drops the current
            // data.
            m_type = SelectType.Customer;

            dplCustomer.Visibility = Visibility.Visible;
            dplProduct.Visibility = Visibility.Hidden;
            dplProductSub.Visibility = Visibility.Hidden;
            dplCustomerSub.Visibility = Visibility.Visible;

            // Barcode is shown only here; product mode selects an empty string for bcode.
            col_bcode.Visible = true;
            col_prod_name.Header = J3Main.Properties.Resources.Str00086;
            col_prod_norm.Header = J3Main.Properties.Resources.Str00083;
            col_prod_remarks.Header = J3Main.Properties.Resources.Str00106;

            // 찾기 설정창 생성
            m_FindSetupWindow = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
            // Field names use the a alias because the GetSQL text is appended to queries where a
            // is product_m in this mode.
            m_FindSetupWindow.AddA("a.code1", J3Main.Properties.Resources.Str00270, MjWpfForms.FindSetupWindow.OperatorType.EQUAL);
            m_FindSetupWindow.AddA("a.code2", J3Main.Properties.Resources.Str00085, MjWpfForms.FindSetupWindow.OperatorType.EQUAL);
            m_FindSetupWindow.AddA("a.pce_bcode1", J3Main.Properties.Resources.Str00082);
            m_FindSetupWindow.AddA("a.name", J3Main.Properties.Resources.Str00086, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.norm", J3Main.Properties.Resources.Str00083);
            m_FindSetupWindow.AddA("a.remarks", J3Main.Properties.Resources.Str00106);
            m_FindSetupWindow.AddA("a.unit", J3Main.Properties.Resources.Str00070);
            // 보여주던 항목 불러오기
            m_FindSetupWindow.LoadRecentSetting();
            // The find setup window and the other dialogs are owned by this form's owner.
            m_FindSetupWindow.Owner = this.Owner;

            // 등록여부
            (cmbState.Items[1] as ComboBoxItem).Content = J3Main.Properties.Resources.Str01808;
            (cmbState.Items[2] as ComboBoxItem).Content = J3Main.Properties.Resources.Str01807;

            //복사 
            this.tbCopy.Text = J3Main.Properties.Resources.Str00598;

            // 데이터 초기화
            m_dtTable = null;
            // Binding null empties the grid until the next query creates a new table.
            dataGrid1.ItemsSource = m_dtTable;
        }
        private void rdoProduct_Click(object sender, RoutedEventArgs e)
        {
            // Switches to product mode: the grid now lists customers, so the shared columns are
            // relabelled and the search fields point at customers columns under the a alias.
            m_type = SelectType.Product;

            dplCustomer.Visibility = Visibility.Hidden;
            dplProduct.Visibility = Visibility.Visible;
            dplProductSub.Visibility = Visibility.Visible;
            dplCustomerSub.Visibility = Visibility.Hidden;

            // The barcode column is hidden because GetProductSqlSelect returns an empty string for
            // it.
            col_bcode.Visible = false;
            col_prod_name.Header = J3Main.Properties.Resources.Str00288;
            col_prod_norm.Header = J3Main.Properties.Resources.Str01636;
            col_prod_remarks.Header = J3Main.Properties.Resources.Str00126;


            // 찾기 설정창 생성
            m_FindSetupWindow = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));

            // Same search-window setup as customer mode, over comp_name, comp_alias and remarks of
            // customers.
            m_FindSetupWindow.AddA("a.code1", J3Main.Properties.Resources.Str00270, MjWpfForms.FindSetupWindow.OperatorType.EQUAL);
            m_FindSetupWindow.AddA("a.comp_name", J3Main.Properties.Resources.Str00288, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.comp_alias", J3Main.Properties.Resources.Str01636);
            m_FindSetupWindow.AddA("a.remarks", J3Main.Properties.Resources.Str00126);
            // 보여주던 항목 불러오기
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this.Owner;

            // 등록여부
            (cmbState.Items[1] as ComboBoxItem).Content = J3Main.Properties.Resources.Str02596;
            (cmbState.Items[2] as ComboBoxItem).Content = J3Main.Properties.Resources.Str02597;

            //복사 
            this.tbCopy.Text = J3Main.Properties.Resources.Str10137;

            // 데이터 초기화
            m_dtTable = null;
            // Drops the previous mode's rows so they can't be read against the new mode's key
            // meaning.
            dataGrid1.ItemsSource = m_dtTable;
        }
        // 상품 찾기 후
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // 찾기 전 코드와 다르면
            if (this.fbProduct.Code != m_PCode)
            {
                // Same reset rule as fbCustomers_AfterFind, compared against the previous product
                // code.
                chkSelectAll.IsChecked = false;
                chkSelectAll.Content = Properties.Resources.Str00468;   // "전체선택";
            }
            if (this.fbProduct.Code == string.Empty)
            {
                // A cleared product search empties the grid without querying.
                m_dtTable.Clear();
            }
            else
            {
                // Remembers the code, then queries through the button so its empty-code check
                // runs.
                m_PCode = this.fbProduct.Code;
                ControlsUtil.PerformClick(this.btnQuery);
            }
        }

        // 거래처 분류
        private void cmbCustCateCode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selection is saved to the form config only when AddonWeblink is off; the query
            // runs either way.
            if (e.RemovedItems.Count == 0) return;
            if (!GVar.ConfigDB.AddonWeblink)
            {
                if (cmbCustCateCode.SelectedValue != null)
                {
                    m_cfgForm.SetValue("거래처관리_분류변경", cmbCustCateCode.SelectedValue.ToString());
                }
                else
                {
                    // With no selection the stored value is written back unchanged, or "-1" when
                    // absent.
                    m_cfgForm.SetValue("거래처관리_분류변경", m_cfgForm.GetValue("거래처관리_분류변경", "-1"));
                }
            }

            ControlsUtil.PerformClick(this.btnQuery);
        }
        // 거래처 분류2
        private void cmbCustCate2Code_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Second customer category: same save-then-query rule as the first.
            if (e.RemovedItems.Count == 0) return;

            if (!GVar.ConfigDB.AddonWeblink)
            {
                if (cmbCustCate2Code.SelectedValue != null)
                {
                    m_cfgForm.SetValue("거래처관리_분류2변경", cmbCustCate2Code.SelectedValue.ToString());
                }
                else
                {
                    m_cfgForm.SetValue("거래처관리_분류2변경", m_cfgForm.GetValue("거래처관리_분류2변경", "-1"));
                }
            }

            ControlsUtil.PerformClick(this.btnQuery);
        }
        // 거래처 분류3
        private void cmbCustCate3Code_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Third customer category: same save-then-query rule as the first.
            if (e.RemovedItems.Count == 0) return;

            if (!GVar.ConfigDB.AddonWeblink)
            {
                if (cmbCustCate3Code.SelectedValue != null)
                {
                    m_cfgForm.SetValue("거래처관리_분류3변경", cmbCustCate3Code.SelectedValue.ToString());
                }
                else
                {
                    m_cfgForm.SetValue("거래처관리_분류3변경", m_cfgForm.GetValue("거래처관리_분류3변경", "-1"));
                }
            }

            ControlsUtil.PerformClick(this.btnQuery);
        }

        // 초기화
        private bool InitControls()
        {
            // 초기화
            rdoCustomer_Click(this, null);


            // rdoCustomer_Click has already run, so m_type, panel visibility and m_FindSetupWindow
            // are set before the base loading step. A failure there stops initialisation.
            if (!LoadedCommon(m_cfgForm))
            {
                return false;
            }

            // 사업장
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // GetFillComboBoxData is called with 1 or 0 depending on AddonOfficesDirector.
                // Both calls preselect the login user's office and add no top item.
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }

            // Only admins may change office; others stay on their own.
            if (!GVar.LoginUser.IsAdmin) cmbOffice.IsEnabled = false;

            // 상품분류
            FillComboBoxUtil.Fill(cmbProdCate, ProductCategoryTable.GetFillComboBoxData(true), FillComboBoxUtil.TopItemType.ALL, null);
            // Second and third product categories get a named top item at index 0, which the query
            // treats as no filter.
            FillComboBoxUtil.Fill(cmbProdCate2, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), J3Main.Properties.Resources.Str02258, null);
            FillComboBoxUtil.Fill(cmbProdCate3, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), J3Main.Properties.Resources.Str02259, null);

            // 거래처분류
            FillComboBoxUtil.Fill(cmbCustCateCode, CustomerCategoryTable.GetFillComboBoxData("customer_category"), J3Main.Properties.Resources.Str01661, null);
            // Customer category combos also get a top item at index 0, which ProductDataQuery
            // skips as no filter.
            FillComboBoxUtil.Fill(cmbCustCate2Code, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), J3Main.Properties.Resources.Str01663, null);
            FillComboBoxUtil.Fill(cmbCustCate3Code, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), J3Main.Properties.Resources.Str01664, null);

            // FindBox 설정
            m_parm.IsAllowMultiSelect = true;
            // cmbOffice must have a selected value by now; its text is parsed as the office code
            // for customer searches.
            m_parm.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());

            // Multi-select is on, so fbCustomers can return several customers through
            // ResultMutiCode.
            m_parm.BizMode = (rdoBuy.IsChecked == true) ? BizMode.BUY : BizMode.SALE;

            fbCustomers.Parms = m_parm;

            // The buy-customer filter always searches buy-side customers, because DataQuery
            // matches it against product_buy.
            m_parm2.BizMode = BizMode.BUY;

            fbBuyCustomers.Parms = m_parm2;

            // Grid styling and column visibility are set up after the combos are filled.
            InitSpread();

            // 변경시 확인 여부 불러오기
            if (m_cfgForm.GetValue("chkAskWhenEdit", false.ToString()) == false.ToString())
            {
                // Restores ask-on-edit from the form config, which stores "True" or "False" text.
                chkAskWhenEdit.IsChecked = false;
            }
            else
            {
                chkAskWhenEdit.IsChecked = true;
            }

            //단가설정금지
            if (m_cfgForm.GetValue("chkLockOption", false.ToString()) == false.ToString())
            {
                // Restores the lock option. Locked disables ask-on-edit, select-all, rectangle
                // selection and regist editing, the same states chkLockOption_Click sets.
                chkLockOption.IsChecked = false;
                chkAskWhenEdit.IsEnabled = true;
                chkSelectAll.IsEnabled = true;
                chkShowRectangle.IsEnabled = true;
                col_regist.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
            }
            else
            {
                chkLockOption.IsChecked = true;
                chkAskWhenEdit.IsEnabled = false;
                chkSelectAll.IsEnabled = false;
                chkShowRectangle.IsEnabled = false;
                col_regist.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
            }

            //거래처별지정상품화면에서 직전거래상품보여주기
            if (bool.Parse(GVar.ConfigPC.GetValue("거래처직전거래상품", false.ToString())) == true)
            {
                // The PC-level option must be on to show the last deal date.
                // SetFinalTransactionDateSetting also checks the form option.
                SetFinalTransactionDateSetting();
            }
            else
            {
                // Without the PC option the date stays off and its options button is hidden.
                this.bShowFinalTransactionDate = false;
                this.btnOption.Visibility = Visibility.Hidden;
            }

            //사업장별지정상품만검색
            m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", false.ToString()));

            // Reached only after LoadedCommon succeeded.
            return true;
        }
        private void InitSpread()
        {
            // Applies the grid config in cell selection style.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.CELL);
            if (GVar.Auth.IsShowBuyPrice)
            {
                // The buy price column is shown only to users allowed to see buy prices.
                dataGrid1.SetColumnHidden("buyprice", false);
            }
            else
            {
                dataGrid1.SetColumnHidden("buyprice", true);
            }

            // Fills the creator column's lookup with employees, so data_creator codes show as
            // names.
            this.cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }
        // 조회
        private void DataQuery()
        {
            // A non-empty ResultMutiCode means several customers are picked. A notice with the
            // picked row count is shown, and GetSqlSelect then joins with -1 instead of a customer
            // code.
            if (fbCustomers.ResultMutiCode != null && fbCustomers.ResultMutiCode != "")
            {
                MjLib.MsgBox.ShowExclamation(string.Format(J3Main.Properties.Resources.Str05247, fbCustomers.ResultDataTable_Real.Rows.Count), GMod.GetApplicationProductName());
            }
            string sql = GetSqlSelect();

            #region 검색조건
            // Starts WHERE by leaving out product code 1; every later filter is appended with AND.
            sql += " WHERE a.code <> 1";

            // 숨김여부
            if (cmbHideData.SelectedIndex > 0)
            {
                // Index 1 gives hidden = 0 and index 2 gives hidden = 1.
                sql += string.Format(" AND a.hidden = {0}", cmbHideData.SelectedIndex - 1);
            }

            //사업장별지정상품만검색
            if(m_bOfficeProdView)
            {
                // With the office-product option on, only products not hidden at the office level
                // are listed.
                sql += string.Format(" AND b.hidden = {0}", 0);
            }

            // 상태
            if (cmbState.SelectedIndex == 2)
            {
                // Index 2 keeps products with no link (unregistered). Index 1 is handled in
                // GetSqlSelect, which switches to INNER JOIN so only registered products return.
                sql += " AND ISNULL(c.ccode) ";
            }

            //사업장
            sql += " AND b.ocode = " + cmbOffice.SelectedValue?.ToString();

            sql += string.Format(" AND b.ocode = " + cmbOffice.SelectedValue?.ToString());

            // 찾기 설정창의 검색어 필터
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                // The search text applies only when there is text and at least one search field is
                // chosen in the setup window.
                sql += string.Format(" AND ({0})", m_FindSetupWindow.GetSQL(txtFind.Text));
            }

            //상품분류 검색
            if (cmbProdCate.SelectedIndex > 0)
            {
                // LIKE with a trailing % matches every category code2 that starts with the
                // selected code.
                sql = sql + " AND d.code2 LIKE '" + cmbProdCate.SelectedValue?.ToString() + "%'";
            }

            if (cmbProdCate2.SelectedIndex > 0)
            {
                // Second and third product categories are exact matches on the product's own
                // columns; index 0 is the top item and is skipped.
                sql = sql + " AND a.prod_cate_code2 = " + cmbProdCate2.SelectedValue?.ToString();
            }

            if (cmbProdCate3.SelectedIndex > 0)
            {
                sql = sql + " AND a.prod_cate_code3 = " + cmbProdCate3.SelectedValue?.ToString();
            }

            //판매처 검색
            if (fbBuyCustomers.Code != string.Empty)
            {
                // Keeps products whose product_buy row for this office names the chosen buy
                // customer.
                sql = sql + " AND e.ccode = " + this.fbBuyCustomers.Code;
            }

            // Group By
            sql += " GROUP BY a.code, a.code1, a.code2, a.pce_bcode1, a.name, a.norm, a.remarks, b.buyprice, b.saleprice, c.ccode, a.hidden, c.data_created, c.data_creator";
            // Rows are sorted by product code1.
            sql += " ORDER BY a.code1 ";
            #endregion

            // The previous table is disposed before a new one replaces it, while the grid is still
            // bound to it.
            if (m_dtTable != null) m_dtTable.Dispose();
                m_dtTable = GVar.Db.GetDataTable(sql, true, false);
            // A primary key on code lets rows be found by code. GetDataRow and the last-date
            // methods look rows up by that column.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { MASTER_CODE_NAME });

            if (bShowFinalTransactionDate)
            {
                // For several customers the last deal date is taken across all customers (-1);
                // otherwise from the single picked customer.
                int iCCode = -1;
                if (fbCustomers.ResultMutiCode != null && fbCustomers.ResultMutiCode != "")
                {
                    iCCode = -1;
                }
                else
                {
                    iCCode = int.Parse(fbCustomers.Code);
                }
                SetFinalTransactionDateWithCustomer(m_dtTable, m_BizMode, iCCode);
            }

            // Rebinding after the last-date column is added, so the grid sees that column.
            dataGrid1.ItemsSource = m_dtTable;

            // Focus moves to the grid only when rows came back.
            if (m_dtTable.Rows.Count > 0)
            {
                dataGrid1.View.Focus();
            }
        }
        // 조회 쿼리 생성
        private string GetSqlSelect()
        {
            // Builds SELECT and FROM for customer mode. Each product a joins its product_d rows b,
            // the link row c for the picked customer and side, its category d, and product_buy e
            // for the office. regist is 1 when c matched. State index 1 turns the c join into
            // INNER so only linked products return.
            string sql;
            string sql_Condition = string.Empty;

            if (fbCustomers.ResultMutiCode != null && fbCustomers.ResultMutiCode != "")
            {
                // With several customers the join looks for ccode -1 instead of a picked customer,
                // so regist does not describe any one of them.
                sql_Condition = "-1";
            }
            else
            {
                sql_Condition = fbCustomers.Code;
            }
            // Side 0 is buy and 1 is sale, from rdoBuy, in the biztype join condition.
            sql = "SELECT "
                + " a." + MASTER_CODE_NAME + ", a.code1, a.code2, a.pce_bcode1 AS bcode, a.name AS prod_name, a.norm AS prod_norm, a.remarks AS prod_remarks, "
                + " b.buyprice, b.saleprice, c.data_created, c.data_creator, " // 기준단가
                + " IF(ISNULL(c.ccode), 0, 1) AS regist "
                + ", a.hidden "
                + " FROM product_m AS a "
                // 상품
                + " INNER JOIN product_d AS b ON b.pcode = a." + MASTER_CODE_NAME
                // 거래처 X 상품
                + (cmbState.SelectedIndex == 1 ? " INNER" : " LEFT")
                + " JOIN customer_x_product AS c ON (c.pcode = a." + MASTER_CODE_NAME + " "
                + " AND c.ccode = " + sql_Condition + " AND c.biztype = " + ((rdoBuy.IsChecked == true) ? 0 : 1).ToString() + ") "
                // 상품분류, 판매처
                + " INNER JOIN product_category AS d ON d.code = a.prod_cate_code "
                + " LEFT JOIN product_buy AS e ON (e.pcode = a.code and e.ocode = " + cmbOffice.SelectedValue?.ToString() + ")";
            // The caller appends WHERE, GROUP BY and ORDER BY.
            return sql;
        }
        // 조회(상품)
        private void ProductDataQuery()
        {
            string sql = string.Empty;
            sql = GetProductSqlSelect();
            #region 검색조건
            // Lists customers whose biztype is the current side or 2; the a alias is customers
            // here.
            sql += " WHERE a." + X_CODE_NAME3 + " in (" + ((rdoBuy.IsChecked == true) ? 0 : 1).ToString()+ ", 2)";

            // 숨김여부
            if (cmbHideData.SelectedIndex > 0)
            {
                // Same hidden filter as customer mode, applied to customers.
                sql += string.Format(" AND a.hidden = {0}", cmbHideData.SelectedIndex - 1);
            }

            // 상태
            if (cmbState.SelectedIndex == 2)
            {
                // State index 2 keeps customers with no link to the product.
                sql += " AND ISNULL(b.pcode) ";
            }

            //사업장
            sql = sql + " AND a.ocode = " + cmbOffice.SelectedValue?.ToString();

            // 찾기 설정창의 검색어 필터
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                // The search text filters customers columns, because rdoProduct_Click built the
                // setup window over them.
                sql += string.Format(" AND ({0})", m_FindSetupWindow.GetSQL(txtFind.Text));
            }

            //분류 검색
            if (cmbCustCateCode.SelectedIndex > 0)
            {
                // Customer category filters use the combo's value directly; index 0 is the top
                // item and is skipped.
                sql += string.Format(" AND a.cust_cate_code = {0}", cmbCustCateCode.SelectedValue);
            }
            if (cmbCustCate2Code.SelectedIndex > 0)
            {
                sql += string.Format(" AND a.cust_cate2_code = {0}", cmbCustCate2Code.SelectedValue);
            }
            if (cmbCustCate3Code.SelectedIndex > 0)
            {
                sql += string.Format(" AND a.cust_cate3_code = {0}", cmbCustCate3Code.SelectedValue);
            }

            #region ※J3 거래처관리 특정자(OtherCustCharge_3CS)만
            // Without the permission to see other staff's customers, only customers whose
            // charge_code is the login user are listed.
            if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE))
            {
                sql += string.Format(" AND a.charge_code = {0}", GVar.LoginUser.UserCode);
            }
            #endregion
            // Group By
            sql += " GROUP BY " +
                 "a." + MASTER_CODE_NAME + ", a.code1, a.comp_name, a.comp_alias, a.remarks, " +
                 "b.pcode, e.buyprice, e.saleprice, a.hidden , b.data_created, b.data_creator ";
            // Rows are sorted by customer code1.
            sql += " ORDER BY a.code1 ";

            #endregion
            if (m_dtTable != null) m_dtTable.Dispose();
            {
                // This braced block runs whether or not the old table existed, loading, keying and
                // binding the new one.
                m_dtTable = GVar.Db.GetDataTable(sql, true, false);
                GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { MASTER_CODE_NAME });
                if (bShowFinalTransactionDate)
                {
                    // Product mode always has exactly one product, and btnQuery has already
                    // checked that its code is not empty.
                    int iPCode = int.Parse(fbProduct.Code);
                    SetFinalTransactionDateWithProduct(m_dtTable, m_BizMode, iPCode);
                }
                dataGrid1.ItemsSource = m_dtTable;
            }

            if (m_dtTable.Rows.Count == 0)
            {
                // A short floating message reports either no rows or success; 1000 is passed as
                // the duration argument.
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }
            else
            {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_VIEW_SUCC, this, false, 1000);
            }

            // Focus moves to the grid only when rows came back.
            if (m_dtTable.Rows.Count > 0) { dataGrid1.View.Focus(); }
        }
        // 조회 쿼리 생성
        private string GetProductSqlSelect()
        {
            // Builds SELECT and FROM for product mode with the same output columns as
            // GetSqlSelect, so one grid layout serves both modes. code2 and bcode are empty
            // strings, and the customer's name and alias fill prod_name and prod_norm. Prices come
            // through the link b, product d and product_d e at this office, so a customer with no
            // link gets null prices.
            string sql = string.Empty;
            sql = "SELECT "
                + " a." + MASTER_CODE_NAME + ", a.code1,  '' as code2, '' AS bcode, a.comp_name AS prod_name, a.comp_alias AS prod_norm, a.remarks AS prod_remarks, "
                + " e.buyprice, e.saleprice, b.data_created, b.data_creator, " // 기준단가
                + " IF(ISNULL(b.pcode), 0, 1) AS regist  "
                + ", a.hidden "
                + " FROM customers AS a "
                // 거래처 X 상품
                + (cmbState.SelectedIndex == 1 ? " INNER" : " LEFT")
                + " JOIN customer_x_product AS b ON (b.ccode = a.code  AND b.pcode = " + fbProduct.Code
                + " AND b.biztype = " + ((rdoBuy.IsChecked == true) ? 0 : 1).ToString() + ") "
                // 판매처, 상품, 상품분류
                + " LEFT JOIN product_buy AS c ON (c.ccode = a.code AND c.ocode = a.ocode) "
                + " LEFT JOIN product_m AS d ON b.pcode = d.code "
                + " LEFT JOIN product_d AS e ON (d.code = e.pcode AND e.ocode = " + cmbOffice.SelectedValue?.ToString() + ")"
                + " LEFT JOIN product_category AS f ON f.code = d.prod_cate_code";
            // The caller appends WHERE, GROUP BY and ORDER BY.
            return sql;
        }

        // 관계 등록
        private void DataRegist(int _rowIndex)
        {
            // The lock option blocks every single-row change, including the path from cell edits.
            if (chkLockOption.IsChecked == true) return;

            // Registered rows are deleted and unregistered ones added. Convert.ToBoolean accepts
            // the query's 0/1 and the true/false written by later edits.
            if (Convert.ToBoolean(dataGrid1.GetCellValue(_rowIndex, REGIST_FIELD_NAME)))
            {
                DataDelete(_rowIndex);
            }
            else
            {
                DataAdd(_rowIndex);
            }
        }
        private void DataRegistAll(bool _isAdd)
        {
            string _message = string.Empty;
            bool isallSelect = false;
            if (_isAdd)
            {
                _message = J3Main.Properties.Resources.Str05207;
                // Adding with several customers is marked so rows can be shown as registered after
                // the requery.
                if (fbCustomers.ResultMutiCode != null && fbCustomers.ResultMutiCode != "")
                {
                    isallSelect = true;
                }
            }
            else
            {
                _message = J3Main.Properties.Resources.Str05206;
            }

            MjWpfForms.ProgressDialog dialog = new MjWpfForms.ProgressDialog();
            // The progress dialog counts one step per row, whether or not the row was changed.
            dialog.Show(Owner, _message, m_dtTable.Rows.Count);
            
            for (int i = 0; i < m_dtTable.Rows.Count; ++i)
            {
                bool _isRegist = Convert.ToBoolean(m_dtTable.Rows[i][REGIST_FIELD_NAME]);

                // Only rows whose state differs from the target are touched, so existing links are
                // not re-inserted.
                if (_isAdd && !_isRegist)
                {
                    DataAdd_Row(m_dtTable.Rows[i]);
                }
                else if (!_isAdd & _isRegist)
                {
                    // Removing: only registered rows issue a DELETE.
                    DataDelete_Row(m_dtTable.Rows[i]);
                }
                
                dialog.Increase();
            }

            dialog.Close();

            // Re-queries in the current mode, so regist reflects the database after the batch.
            if (m_type == SelectType.Customer)
            {
                DataQuery();

            }
            else
            {
                ProductDataQuery();
            }
            // The multi-customer requery joins on ccode -1, so it can't reflect the new links. The
            // rows are marked registered in memory only.
            if (isallSelect)
            {
                foreach (DataRow tempd in m_dtTable.Rows)
                {
                    tempd[REGIST_FIELD_NAME] = true;
                }
            }
        }
        /// <summary>
        /// Row-based insert for DataRegistAll. It skips the existence check and row update of
        /// DataAdd because DataRegistAll only calls it for unregistered rows and re-queries
        /// afterwards.
        /// </summary>
        private bool DataAdd_Row(System.Data.DataRow nRow)
        {
            string sql = string.Empty;
            if (m_type == SelectType.Customer)
            {
                // For several customers one INSERT ... SELECT adds the product for every picked
                // customer. The LEFT JOIN with cp.ccode IS NULL leaves out customers already
                // linked. ResultMutiCode follows "WHERE code" directly, so it supplies its own
                // operator and list.
                if (fbCustomers.ResultMutiCode != null && fbCustomers.ResultMutiCode != "")
                {
                    sql = "INSERT INTO customer_x_product (ccode, pcode, biztype, data_created, data_creator) "
                    + " SELECT c.code, " + nRow[MASTER_CODE_NAME]?.ToString()
                    + ", " + (int)m_BizMode + ", NOW(), " + GVar.LoginUser.UserCode
                    + " FROM customers AS c"
                    + " LEFT JOIN customer_x_product AS cp ON (c.code = cp.ccode AND cp.pcode = " + nRow[MASTER_CODE_NAME]?.ToString() + " AND cp.biztype = " + (int)m_BizMode + " ) "
                    + " WHERE code " + fbCustomers.ResultMutiCode + " AND cp.ccode IS NULL";
                }
                else
                {
                    // Single customer: one VALUES row with the picked customer, the row's product,
                    // side 0 for buy or 1 for sale, and the login user as creator.
                    sql = "INSERT INTO customer_x_product (ccode, pcode, biztype, data_created, data_creator) "
                    + " VALUES ( " + fbCustomers.Code + ", " + nRow[MASTER_CODE_NAME]?.ToString() + ", "
                    + ((rdoBuy.IsChecked == true) ? 0 : 1).ToString() + ", NOW(), " + GVar.LoginUser.UserCode + " )";
                }


            }
            else
            {
                // Product mode: the row key is the customer code and the picked product is the
                // pcode.
                sql = "INSERT INTO customer_x_product (ccode, pcode, biztype, data_created, data_creator) "
                + " VALUES ( " + nRow[MASTER_CODE_NAME]?.ToString() + ", " + fbProduct.Code + ", "
                + ((rdoBuy.IsChecked == true) ? 0 : 1).ToString() + ", NOW(), " + GVar.LoginUser.UserCode + " )";
            }

            // Zero affected rows is an error only when a single customer is picked. With several,
            // zero means all of them were already linked.
            if (GVar.Db.ExecuteNonQuery(sql) <= 0)
            {
                if (this.fbCustomers.ResultMutiCode == null || this.fbCustomers.ResultMutiCode == "")
                {
                    MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04448);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Insert used by cell edits and double clicks, keyed by grid row handle. The
        /// single-customer and product paths first check with DataExist that the link is absent.
        /// </summary>
        private bool DataAdd(int _rowIndex)
        {
            string sql = string.Empty;
            if (m_type == SelectType.Customer)
            {
                if (fbCustomers.ResultMutiCode != null && fbCustomers.ResultMutiCode != "")
                {
                    // Same multi-customer INSERT ... SELECT as DataAdd_Row, with the product code
                    // read from the grid row.
                    sql = "INSERT INTO customer_x_product (ccode, pcode, biztype, data_created, data_creator) "
                    + " SELECT c.code, " + GetRowKeySetTable(_rowIndex)
                    + ", " + (int)m_BizMode + ", NOW(), " + GVar.LoginUser.UserCode
                    + " FROM customers AS c"
                    + " LEFT JOIN customer_x_product AS cp ON (c.code = cp.ccode AND cp.pcode = " + GetRowKeySetTable(_rowIndex) + " AND cp.biztype = " + (int)m_BizMode + " ) "
                    + " WHERE code " + fbCustomers.ResultMutiCode + " AND cp.ccode IS NULL";
                }
                else
                {
                    if (!DataExist(true, _rowIndex)) return false;
                    sql = "INSERT INTO customer_x_product (ccode, pcode, biztype, data_created, data_creator) "
                    + " VALUES ( " + fbCustomers.Code + ", " + GetRowKeySetTable(_rowIndex) + ", "
                    + ((rdoBuy.IsChecked == true) ? 0 : 1).ToString() + ", NOW(), " + GVar.LoginUser.UserCode + " )";
                }

                
            }
            else
            {
                // Product mode checks the pair first, then inserts the row's customer against the
                // picked product.
                if (!DataExist(true, _rowIndex)) return false;
                sql = "INSERT INTO customer_x_product (ccode, pcode, biztype, data_created, data_creator) "
                + " VALUES ( " + GetRowKeySetTable(_rowIndex) + ", " + fbProduct.Code + ", "
                + ((rdoBuy.IsChecked == true) ? 0 : 1).ToString() + ", NOW(), " + GVar.LoginUser.UserCode + " )";
            }

            // The failure message is shown only when a single customer is picked, as in
            // DataAdd_Row.
            if (GVar.Db.ExecuteNonQuery(sql) <= 0)
            {
                if (this.fbCustomers.ResultMutiCode == null || this.fbCustomers.ResultMutiCode == "")
                {
                    MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04448);
                    return false;
                }
            }

            // After a successful insert both the grid cell and the DataTable row are set to true.
            // AcceptChanges clears the row's modified state so it isn't seen as a pending edit.
            dataGrid1.SetCellValue(_rowIndex, REGIST_FIELD_NAME, true);
            DataRow _nRow = GetDataRow(_rowIndex);
            _nRow[REGIST_FIELD_NAME] = true;
            _nRow.AcceptChanges();
            
            return true;
        }
        // 관계 삭제
        private bool DataDelete_Row(System.Data.DataRow nRow)
        {
            // Row-based delete for DataRegistAll. Unlike DataAdd_Row, a DELETE that removes
            // nothing shows a message even when several customers are picked.
            string sql = string.Empty;
            string xSql = string.Empty;

            if (m_type == SelectType.Customer)
            {
                if (fbCustomers.ResultMutiCode != null && fbCustomers.ResultMutiCode != "")
                {
                    // ResultMutiCode already holds the operator and list, giving a condition such
                    // as "ccode" followed by that text.
                    xSql = " ccode " + fbCustomers.ResultMutiCode;
                }
                else
                {
                   xSql = " ccode = " + fbCustomers.Code;
                }

                sql = "DELETE FROM customer_x_product WHERE " + xSql
                + " AND pcode = " + nRow[MASTER_CODE_NAME]?.ToString()
                + " AND biztype = " + ((int)m_BizMode).ToString();


                if (GVar.Db.ExecuteNonQuery(sql) <= 0)
                {
                    MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str05208);
                    return false;
                }
            }
            else
            {
                // Product mode: the row key is the customer, and the picked product fixes pcode.
                xSql = " ccode = " + nRow[MASTER_CODE_NAME]?.ToString();

                sql = "DELETE FROM customer_x_product WHERE " + xSql
                + " AND pcode = " + fbProduct.Code
                + " AND biztype = " + ((int)m_BizMode).ToString();

                if (GVar.Db.ExecuteNonQuery(sql) <= 0)
                {
                    MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str10134);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Delete used by cell edits, double clicks and ChangeMutilRowState's sibling methods,
        /// keyed by grid row handle. Single-customer and product paths check with DataExist that
        /// the link exists first.
        /// </summary>
        private bool DataDelete(int _rowIndex)
        {
            string sql = string.Empty;
            string xSql = string.Empty;

            if (m_type == SelectType.Customer)
            {
                if (fbCustomers.ResultMutiCode != null && fbCustomers.ResultMutiCode != "")
                {
                    xSql = " ccode " + fbCustomers.ResultMutiCode;
                }
                else
                {
                    if (!DataExist(false, _rowIndex)) return false;
                    xSql = " ccode = " + fbCustomers.Code;
                }

                // One DELETE covers every picked customer when ResultMutiCode is set, or the
                // single pair otherwise.
                sql = "DELETE FROM customer_x_product WHERE " + xSql
                + " AND pcode = " + GetRowKeySetTable(_rowIndex)
                + " AND biztype = " + ((int)m_BizMode).ToString();


                if (GVar.Db.ExecuteNonQuery(sql) <= 0)
                {
                    MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str05208);
                    return false;
                }
            }
            else
            {
                // Product mode checks the pair exists, then deletes the row's customer against the
                // picked product.
                if (!DataExist(false, _rowIndex)) return false;
                xSql = " ccode = " + GetRowKeySetTable(_rowIndex);

                sql = "DELETE FROM customer_x_product WHERE " + xSql
                + " AND pcode = " + fbProduct.Code
                + " AND biztype = " + ((int)m_BizMode).ToString();

                if (GVar.Db.ExecuteNonQuery(sql) <= 0)
                {
                    MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str10134);
                    return false;
                }
            }
            // After a successful delete the grid cell and DataTable row are set to false and
            // accepted, matching the database.
            dataGrid1.SetCellValue(_rowIndex, REGIST_FIELD_NAME, false);
            DataRow _nRow = GetDataRow(_rowIndex);
            _nRow[REGIST_FIELD_NAME] = false;
            _nRow.AcceptChanges();
            
            return true;
        }
        //이미 등록되어 있는지 체크
        private bool DataExist(bool _isAdd, int _rowIndex)
        {
            // Counts link rows for the pair and side. For an add it fails when one exists, for a
            // delete when none exists, showing that mode's message in each case.
            int _recordCount = 0;
            string _where = string.Empty;
            if (m_type == SelectType.Customer)
            {
                // Customer mode: the row key is the product.
                _where = string.Format("ccode = {0} AND pcode = {1} AND bizType = {2}"
                , fbCustomers.Code, GetRowKeySetTable(_rowIndex), (int)m_BizMode);
            }
            else
            {
                // Product mode: the row key is the customer, and the picked product is pcode.
                _where = string.Format("pcode = {0} AND ccode = {1} AND bizType = {2}"
                , fbProduct.Code, GetRowKeySetTable(_rowIndex), (int)m_BizMode);
            }


            _recordCount = GVar.Db.GetRowCount(X_TABLE_NAME, _where);
            if (_isAdd)
            {
                if (_recordCount >= 1)
                {
                    if (m_type == SelectType.Customer)
                    {
                        MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str05209);
                    }
                    else
                    {
                        MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str10135);
                    }
                    return false;
                }
                else return true;
            }
            else
            {
                if (_recordCount <= 0)
                {
                    if (m_type == SelectType.Customer)
                    {
                        MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str05231);
                    }
                    else
                    {
                        MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str10136);
                    }
                    return false;
                }
                else return true;
            }
        }
        // 행의 키값 가져오기
        private string GetRowKeySetTable(int _rowHandle)
        {
            // Negative handles give null. A handle whose row is not a DataRowView falls back to
            // handle 0.
            if (_rowHandle < 0) return null;
            if ((dataGrid1.GetRow(_rowHandle) as System.Data.DataRowView) == null)
            {
                _rowHandle = 0;
            }
            // Returns the code as text, which callers put straight into SQL.
            return (dataGrid1.GetRow(_rowHandle) as System.Data.DataRowView).Row[MASTER_CODE_NAME].ToString();
        }
        private System.Data.DataRow GetDataRow(int _rowIndex)
        {
            System.Data.DataRow nRow = null;
            string nColValue;
            string findCond = string.Empty;

            // Reads the code shown in the grid row, then finds the DataTable row with that code.
            nColValue = dataGrid1.GetCellValue(_rowIndex, MASTER_CODE_NAME).ToString();
            findCond = " code = " + nColValue;
            System.Data.DataRow[] rows = m_dtTable.Select(findCond);

            // Returns null unless exactly one row matches.
            if (rows.Length == 1)
            {
                nRow = rows[0];
            }

            return nRow;
        }
        // 복사 버튼 클릭
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // Copying needs a picked customer or product in the current mode.
            if (m_type == SelectType.Customer)
            {
                if (fbCustomers.Code == null || fbCustomers.Code == "")
                {
                    MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str05255);
                    return;
                }
            }
            else
            {
                if (fbProduct.Code == null || fbProduct.Code == "")
                {
                    MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str05255);
                    return;
                }
            }

            bool isExist = false;
            // The assignment inside the if both records and tests the flag, so the scan stops at
            // the first registered row.
            for (int i = 0; i < m_dtTable.Rows.Count; ++i)
            {
                bool _isRegist = Convert.ToBoolean(m_dtTable.Rows[i][REGIST_FIELD_NAME]);

                if (isExist = _isRegist)
                {
                    break;
                }
            }
            // Nothing is copied when no row is registered.
            if(!isExist)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str05233);
                return;
            }

            var text = string.Empty;
            var idx = 0;
            // The office defaults to the login user's. Customer mode replaces it with the selected
            // office and passes that office's text too.
            var oidx = GVar.LoginUser.OfficeCode;
            var otext = string.Empty;


            if (m_type == SelectType.Customer)
            {
                text = this.fbCustomers.Text;
                idx = int.Parse(fbCustomers.Code.ToString());
                oidx = GMod.ConvertToInt(cmbOffice.SelectedValue);
                otext = cmbOffice.Text;

                // The copy window gets the side, the current table, and the picked customer's text
                // and code, with this form's owner.
                new CustomerXProductCopyWindow(m_BizMode, m_dtTable, text, idx, oidx, otext) { Owner = Owner }.ShowDialog();
            }
            else
            {
                text = this.fbProduct.Text;
                idx = int.Parse(fbProduct.Code.ToString());
                // Product mode opens the item copy window with the picked product and the login
                // user's office.
                new CustomerXProductCopyItemWindow(m_BizMode, m_dtTable, text, idx, oidx) { Owner = Owner }.ShowDialog();
            }
        }

        // 마우스 다중선택 후 버튼 클릭 시 모든 로우 정보 변경
        private void ChangeMutilRowState()
        {
            // Acts only on a selection of more than one row while unlocked, so a plain click that
            // selects one row changes nothing.
            if (dataGrid1 == null) return;
            if (dataGrid1.SelectedItems == null) return;
            if (dataGrid1.SelectedItems.Count <= 1) return;
            if (chkLockOption.IsChecked == true) return;


            MjWpfForms.ProgressDialog dialog = new MjWpfForms.ProgressDialog();
            dialog.Show(Owner, J3Main.Properties.Resources.Str05232, dataGrid1.SelectedItems.Count);
            // ToList copies the selection before rows are changed. Each row is flipped: registered
            // rows go through DataDeleteMutil and are set to 0, the others through DataAddMutil
            // and are set to 1.
            foreach (DataRowView _nRow in dataGrid1.SelectedItems.OfType<DataRowView>().ToList())
            {
                dialog.Increase();
                if (Convert.ToBoolean(_nRow.Row[REGIST_FIELD_NAME]))
                {
                    DataDeleteMutil(_nRow.Row);
                    _nRow.Row[REGIST_FIELD_NAME] = 0;
                }
                else
                {
                    DataAddMutil(_nRow.Row);
                    _nRow.Row[REGIST_FIELD_NAME] = 1;
                }
            }
            dialog.Close();
            // Clearing the selection stops the next mouse-up from flipping the same rows again.
            dataGrid1.SelectedItems.Clear();
        }
        // 관계 삭제(mutil)
        private bool DataDeleteMutil(DataRow _nRow)
        {
            // DataRow version of DataDelete used by rectangle selection. On success it calls
            // AcceptChanges on the whole table rather than on one row.
            string sql = string.Empty;
            string xSql = string.Empty;

            if (m_type == SelectType.Customer)
            {
                if (fbCustomers.ResultMutiCode != null && fbCustomers.ResultMutiCode != "")
                {
                    xSql = " ccode " + fbCustomers.ResultMutiCode;
                }
                else
                {
                    if (!DataExistMutil(false, _nRow)) return false;
                    xSql = " ccode = " + fbCustomers.Code;
                }

                sql = "DELETE FROM customer_x_product WHERE " + xSql
                + " AND pcode = " + _nRow[MASTER_CODE_NAME]?.ToString()
                + " AND biztype = " + ((int)m_BizMode).ToString();
            }
            else
            {
                if (!DataExistMutil(false, _nRow)) return false;
                xSql = " ccode = " + _nRow[MASTER_CODE_NAME]?.ToString();

                sql = "DELETE FROM customer_x_product WHERE " + xSql
                + " AND pcode = " + fbProduct.Code
                + " AND biztype = " + ((int)m_BizMode).ToString();
            }

            // Unlike DataDelete, a zero-row delete shows the customer-mode message in either mode.
            if (GVar.Db.ExecuteNonQuery(sql) <= 0)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str05208);
                return false;
            }
            m_dtTable.AcceptChanges();
            
            return true;
        }
        // 관계 추가(mutil)
        private bool DataAddMutil(DataRow _nRow)
        {
            // DataRow version of DataAdd used by rectangle selection, with the same multi-customer
            // INSERT ... SELECT and existence checks.
            string sql = string.Empty;
            if (m_type == SelectType.Customer)
            {
                if (fbCustomers.ResultMutiCode != null && fbCustomers.ResultMutiCode != "")
                {
                    sql = "INSERT INTO customer_x_product (ccode, pcode, biztype, data_created, data_creator) "
                    + " SELECT c.code, " + _nRow[MASTER_CODE_NAME]?.ToString()
                    + ", " + (int)m_BizMode + ", NOW(), " + GVar.LoginUser.UserCode
                    + " FROM customers AS c"
                    + " LEFT JOIN customer_x_product AS cp ON (c.code = cp.ccode AND cp.pcode = " + _nRow[MASTER_CODE_NAME]?.ToString() + " AND cp.biztype = " + (int)m_BizMode + " ) "
                    + " WHERE code " + fbCustomers.ResultMutiCode + " AND cp.ccode IS NULL";
                }
                else
                {
                    if (!DataExistMutil(true, _nRow)) return false;
                    sql = "INSERT INTO customer_x_product (ccode, pcode, biztype, data_created, data_creator) "
                    + " VALUES ( " + fbCustomers.Code + ", " + _nRow[MASTER_CODE_NAME]?.ToString() + ", "
                    + ((rdoBuy.IsChecked == true) ? 0 : 1).ToString() + ", NOW(), " + GVar.LoginUser.UserCode + " )";
                }


            }
            else
            {
                if (!DataExistMutil(true, _nRow)) return false;
                sql = "INSERT INTO customer_x_product (ccode, pcode, biztype, data_created, data_creator) "
                + " VALUES ( " + _nRow[MASTER_CODE_NAME]?.ToString() + ", " + fbProduct.Code + ", "
                + ((rdoBuy.IsChecked == true) ? 0 : 1).ToString() + ", NOW(), " + GVar.LoginUser.UserCode + " )";
            }

            // As in the other inserts, zero rows is reported only for a single customer.
            if (GVar.Db.ExecuteNonQuery(sql) <= 0)
            {
                if (this.fbCustomers.ResultMutiCode == null || this.fbCustomers.ResultMutiCode == "")
                {
                    MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04448);
                    return false;
                }
            }
            
            m_dtTable.AcceptChanges();
            
            return true;
        }
        //이미 등록되어 있는지 체크(Mutil)
        private bool DataExistMutil(bool _isAdd, DataRow _ExistRow)
        {
            // Same count rule as DataExist, but reads the key from a DataRow. Both modes write
            // ccode before pcode and put the row key on the right side.
            int _recordCount = 0;
            string _where = string.Empty;
            if (m_type == SelectType.Customer)
            {
                _where = string.Format("ccode = {0} AND pcode = {1} AND bizType = {2}"
                , fbCustomers.Code, _ExistRow[MASTER_CODE_NAME]?.ToString(), (int)m_BizMode);
            }
            else
            {
                _where = string.Format("ccode = {0} AND pcode = {1} AND bizType = {2}"
                , _ExistRow[MASTER_CODE_NAME], fbProduct.Code, (int)m_BizMode);
            }


            _recordCount = GVar.Db.GetRowCount(X_TABLE_NAME, _where);
            if (_isAdd)
            {
                if (_recordCount >= 1)
                {
                    if (m_type == SelectType.Customer)
                    {
                        MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str05209);
                    }
                    else
                    {
                        MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str10135);
                    }
                    return false;
                }
                else return true;
            }
            else
            {
                if (_recordCount <= 0)
                {
                    if (m_type == SelectType.Customer)
                    {
                        MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str05231);
                    }
                    else
                    {
                        MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str10136);
                    }

                    return false;
                }
                else return true;
            }
        }

        //--------------------------------------------------------------------------------------------
        //--------------------------------------------------------------------------------------------
        // 마우스 다중선택 후 버튼 클릭
        private void dataGrid1_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // 다중 선택 중인지 확인
            if (this.dataGridView.ShowSelectionRectangle == true)
            {
                // While rectangle selection is on, each left mouse-up in the grid flips the
                // selected rows once more than one is selected.
                Cursor = Cursors.Wait;
                ChangeMutilRowState();
                Cursor = Cursors.Arrow;
            }
        }
        // 에디터 활성화 시 텍스트 모두 선택
        private void dataGridView_ShownEditor(object sender, EditorEventArgs e)
        {
            // SelectAll is queued on the dispatcher so it runs after the editor has finished
            // showing.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }
        // 클릭시 한번에 편집되지 않도록 셀 선택 처리
        private void dataGrid1_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the regist column turns rectangle selection off so the click toggles one
            // checkbox; other columns follow chkShowRectangle.
            if (dataGrid1.CurrentColumn.FieldName == REGIST_FIELD_NAME)    // 관계 등록 컬럼(checkbox) 인 경우 rectangleselect기능 끔
            {
                this.dataGridView.ShowSelectionRectangle = false;
            }
            else
            {
                // 체크박스 체크상태로 rectangleselect기능을 사용할 수 있게 해준다.
                if (this.chkShowRectangle.IsChecked == false)
                {
                    this.dataGridView.ShowSelectionRectangle = false;
                }
                else
                {
                    this.dataGridView.ShowSelectionRectangle = true;
                }
            }
        }

        #endregion

        private void chkShowRectangle_Click(object sender, RoutedEventArgs e)
        {
            // Clears the selection so a change of mode can't flip rows picked earlier.
            dataGrid1.SelectedItems.Clear();

            if (this.chkShowRectangle.IsChecked == false)
            {
                this.dataGridView.ShowSelectionRectangle = false;
            }
            else
            {
                this.dataGridView.ShowSelectionRectangle = true;
            }

            // Saved as "True" or "False" text, the same form the Loaded handler compares against.
            m_cfgForm.SetValue("chkShowRectangle", chkShowRectangle.IsChecked.ToString());
        }
        //----------------------------------------------------------
        //단가설정금지
        private void chkLockOption_Click(object sender, RoutedEventArgs e)
        {
            // Locking disables ask-on-edit, select-all, rectangle selection and regist editing;
            // unlocking enables them again.
            if (chkLockOption.IsChecked == true)
            {
                chkAskWhenEdit.IsEnabled = false;
                chkSelectAll.IsEnabled = false;
                chkShowRectangle.IsEnabled = false;
                col_regist.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
            }
            else
            {
                chkAskWhenEdit.IsEnabled = true;
                chkSelectAll.IsEnabled = true;
                chkShowRectangle.IsEnabled = true;
                col_regist.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
            }

            // Saved so InitControls restores the same state next time.
            m_cfgForm.SetValue("chkLockOption", chkLockOption.IsChecked.ToString());
        }
        //----------------------------------------------------------
        //수정시.. 물어봄
        private void chkAskWhenEdit_Click(object sender, RoutedEventArgs e)
        {
            // Stored as "True" or "False" for InitControls to read back.
            m_cfgForm.SetValue("chkAskWhenEdit", chkAskWhenEdit.IsChecked.ToString());
        }

        /// <summary>
        /// Opens the link import screen as a separate MDI child of the main window.
        /// </summary>
        private void btnImport_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(new CustomerXProductImportUC());
        }

        #region 최종거래일
        #region [ 옵션    ] 최종거래일 조회 설정 메서드
        /// <summary> 최종거래일 조회 설정 </summary>
        private void btnOption_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The options dialog edits the form config directly. Only a true result re-applies the
            // settings.
            bool? resultValue = new CustomerXProductOptionDialog(m_cfgForm) { Owner = this.Owner }.ShowDialog();

            if (resultValue != true)
            {
                return;
            }

            // The new setting shows on the next query, when the date column is filled.
            SetFinalTransactionDateSetting();
        }
        #endregion

        #region 사용자 정의 메서드
        /// <summary>상품별 거래처 지정 화면에서 직전 거래 상품 보여주기 기능 설정.</summary>
        private void SetFinalTransactionDateSetting()
        {
            // Both the form option and the PC option must be "True" to show the column. Either one
            // off hides it and removes it from the column chooser.
            bShowFinalTransactionDate = bool.Parse(m_cfgForm.GetValue("거래처별상품지정_최종거래일_표시", false.ToString()));
            bool bfindsetting = bool.Parse(GVar.ConfigPC.GetValue("거래처직전거래상품", "False"));

            if (bShowFinalTransactionDate && bfindsetting)
            {
                bShowFinalTransactionDate = true;
                col_lastdate.Visible = true;
                col_lastdate.ShowInColumnChooser = true;
            }
            else
            {
                bShowFinalTransactionDate = false;
                col_lastdate.Visible = false;
                col_lastdate.ShowInColumnChooser = false;
            }
        }
        #region [1] 거래처 선택시
        /// <summary>화면에 조회한 최종거래일을 표시하기 위해 1열의 값을 추가한다.</summary>
        /// <param name="_dtGridTable">마스터 행과 매칭시킬 테이블</param>
        /// <param name="_bizMode">매출, 매입 선택</param>
        /// <param name="_iccode">선택된 거래처, 복수선택인경우 -1</param>
        private void SetFinalTransactionDateWithCustomer(DataTable _dtGridTable, BizMode _bizMode, int _iccode = -1)
        {
            // Adds the lastdate column as text when absent. The table is new after each query, so
            // this runs on every call.
            if (!(_dtGridTable.Columns.Contains("lastdate")))
            {
                _dtGridTable.Columns.Add("lastdate", typeof(string));
            }

            string sql = string.Empty;
            string m_tablename = string.Empty;
            string d_tablename = string.Empty;
            string s_date = string.Empty;
            DataTable nTable = null;
            int date_setting = 0;
            int date_setting2 = 0;
            DateTime currentdate = DateTime.Now;
            DateTime setdate = DateTime.Now;

            // Buy uses the buy_m/buy_d deal tables, and sale uses sale_m/sale_d.
            if (_bizMode == BizMode.BUY)
            {
                m_tablename = "buy_m";
                d_tablename = "buy_d";
            }
            else
            {
                m_tablename = "sale_m";
                d_tablename = "sale_d";
            }

            //최신 일자 검색도 기간 검색용으로 처리함.
            date_setting = int.Parse(GVar.ConfigPC.GetValue("거래처직전거래상품조회기간", 0.ToString()));
            // A first setting of 0 or more uses codes 1 to 3, and a negative first setting falls
            // back to the second with codes 1 to 5. Code 0 or an unknown code leaves setdate at
            // now. For example, first setting 2 moves setdate back one year from now.
            date_setting2 = int.Parse(GVar.ConfigPC.GetValue("거래처직전거래상품조회기간2", 0.ToString()));
            if (date_setting > -1)
            {
                //선택옵션이 있는 경우
                if (date_setting != 0)
                {
                    #region 조회기간 처리

                    currentdate = DateTime.Now;
                    setdate = DateTime.Now;

                    //현재일을 기준으로 조회 기간을 정함.
                    //1 : 최근 6개월. 2 : 최근 1년 3 : 최근 2년
                    switch (date_setting)
                    {
                        case 1: //최근 6개월
                            setdate = currentdate.AddMonths(-6);
                            break;
                        case 2: //최근 1년
                            setdate = currentdate.AddYears(-1);
                            break;
                        case 3: //최근 2년
                            setdate = currentdate.AddYears(-2);
                            break;
                    }

                    #endregion 조회기간 처리
                }
            }
            else
            {
                if (date_setting2 != 0)
                {
                    currentdate = DateTime.Now;
                    setdate = DateTime.Now;

                    //현재일을 기준으로 조회 기간을 정함.
                    //1 : 최근 2주 2 : 최근 1달 3 : 최근 6개월 4 : 최근 1년 5 : 최근 2년
                    switch (date_setting2)
                    {
                        case 1: //최근 2주
                            // Two weeks is taken as 15 days back.
                            setdate = currentdate.AddDays(-15);
                            break;
                        case 2: //최근 1달
                            setdate = currentdate.AddMonths(-1);
                            break;
                        case 3: //최근 6개월
                            setdate = currentdate.AddMonths(-6);
                            break;
                        case 4: //최근 1년
                            setdate = currentdate.AddYears(-1);
                            break;
                        case 5: //최근 2년
                            setdate = currentdate.AddYears(-2);
                            break;
                    }
                }
            }
            //상품별 최신 거래건 가져옴.
            sql += "SELECT m.pcode, m.dealdate, m.midx, m.ccode ";
            sql += "FROM ( ";
            // Groups by product. dealdate, midx and ccode are each their own MAX, so they need not
            // come from the same deal.
            sql += "SELECT d.pcode, MAX(m.dealdate) AS dealdate, MAX(m.midx) AS midx, MAX(m.ccode) AS ccode ";
            sql += "FROM (((" + m_tablename + " AS m ";
            sql += "INNER JOIN " + d_tablename + " AS d ON m.midx = d.midx) ";
            sql += "INNER JOIN product_m AS p ON d.pcode = p.code) ";
            sql += "INNER JOIN customers AS c ON m.ccode = c.code) ";
            sql += "WHERE d.pcode <> 1 ";
            // -1 means several customers, so the latest deal per product is taken across all
            // customers.
            if (_iccode != -1)
            {
                sql += string.Format("AND m.ccode = {0} ", _iccode);
            }

            if (date_setting > 0 || date_setting2 > 0) //검색기간 조회일 때
            {
                // Dates are written as yyyy-MM-dd text, and BETWEEN includes both ends. The range
                // applies when either setting is positive.
                sql += "AND m.dealdate BETWEEN '" + setdate.ToString("yyyy-MM-dd") + "' AND '" + currentdate.ToString("yyyy-MM-dd") + "' ";
            }

            sql += "GROUP BY d.pcode) AS m";
            nTable = GVar.Db.GetDataTable(sql, false, false);

            // With no deals in range, every lastdate stays null.
            if (nTable == null || nTable.Rows.Count == 0)
            {
                return;
            }

            for (int i = 0; i < nTable.Rows.Count; i++)
            {
                DataRow dr = nTable.Rows[i];
                // dealdate is cast to DateTime and shown as yyyy-MM-dd text.
                s_date = ((DateTime)dr["dealdate"]).ToString("yyyy-MM-dd");

                // Finds the grid row whose code equals this deal's pcode. Products with deals but
                // not in the grid are skipped.
                DataRow[] rows = _dtGridTable.Select(string.Format("code = {0}", dr[X_CODE_NAME2]), MASTER_CODE_NAME);

                if (rows.Length == 0)
                {
                    continue;
                }

                rows[0]["lastdate"] = s_date;
            }
        }
        #endregion
        #region [2] 상품 검색시
        /// <summary>화면에 조회한 최종거래일을 표시하기 위해 1열의 값을 추가한다.</summary>
        /// <param name="_dtGridTable">마스터 행과 매칭시킬 테이블</param>
        /// <param name="_bizMode">매출, 매입 선택</param>
        /// <param name="_ipcode">선택된 상품</param>
        private void SetFinalTransactionDateWithProduct(DataTable _dtGridTable, BizMode _bizMode, int _ipcode)
        {
            // Product-mode counterpart: it groups the picked product's deals by customer and
            // matches them to grid rows by ccode.
            if (!(_dtGridTable.Columns.Contains("lastdate")))
            {
                _dtGridTable.Columns.Add("lastdate", typeof(string));
            }

            string sql = string.Empty;
            string m_tablename = string.Empty;
            string d_tablename = string.Empty;
            string s_date = string.Empty;
            DataTable nTable = null;
            int date_setting = 0;
            int date_setting2 = 0;
            DateTime currentdate = DateTime.Now;
            DateTime setdate = DateTime.Now;

            if (_bizMode == BizMode.BUY)
            {
                m_tablename = "buy_m";
                d_tablename = "buy_d";
            }
            else
            {
                m_tablename = "sale_m";
                d_tablename = "sale_d";
            }

            //최신 일자 검색도 기간 검색용으로 처리함.
            date_setting = int.Parse(GVar.ConfigPC.GetValue("거래처직전거래상품조회기간", 0.ToString()));
            date_setting2 = int.Parse(GVar.ConfigPC.GetValue("거래처직전거래상품조회기간2", 0.ToString()));
            if (date_setting > -1)
            {
                //선택옵션이 있는 경우
                if (date_setting != 0)
                {
                    #region 조회기간 처리

                    currentdate = DateTime.Now;
                    setdate = DateTime.Now;

                    //현재일을 기준으로 조회 기간을 정함.
                    //1 : 최근 6개월. 2 : 최근 1년 3 : 최근 2년
                    switch (date_setting)
                    {
                        case 1: //최근 6개월
                            setdate = currentdate.AddMonths(-6);
                            break;
                        case 2: //최근 1년
                            setdate = currentdate.AddYears(-1);
                            break;
                        case 3: //최근 2년
                            setdate = currentdate.AddYears(-2);
                            break;
                    }

                    #endregion 조회기간 처리
                }
            }
            else
            {
                if (date_setting2 != 0)
                {
                    currentdate = DateTime.Now;
                    setdate = DateTime.Now;

                    //현재일을 기준으로 조회 기간을 정함.
                    //1 : 최근 2주 2 : 최근 1달 3 : 최근 6개월 4 : 최근 1년 5 : 최근 2년
                    switch (date_setting2)
                    {
                        case 1: //최근 2주
                            setdate = currentdate.AddDays(-15);
                            break;
                        case 2: //최근 1달
                            setdate = currentdate.AddMonths(-1);
                            break;
                        case 3: //최근 6개월
                            setdate = currentdate.AddMonths(-6);
                            break;
                        case 4: //최근 1년
                            setdate = currentdate.AddYears(-1);
                            break;
                        case 5: //최근 2년
                            setdate = currentdate.AddYears(-2);
                            break;
                    }
                }
            }

            //거래처별 최신 거래건 가져옴.
            sql += "SELECT m.ccode, m.dealdate, m.midx ";
            sql += "FROM ( ";
            // Groups by customer, taking the latest dealdate and the highest midx separately.
            sql += "SELECT m.ccode, MAX(m.dealdate) AS dealdate, MAX(m.midx) AS midx ";
            sql += "FROM (((" + m_tablename + " AS m ";
            sql += "INNER JOIN " + d_tablename + " AS d ON m.midx = d.midx) ";
            sql += "INNER JOIN product_m AS p ON d.pcode = p.code) ";
            sql += "INNER JOIN customers AS c ON m.ccode = c.code) ";
            sql += "WHERE d.pcode <> 1 ";
            if (_ipcode != -1)
            {
                // The caller always passes the picked product, so deals are limited to that pcode.
                sql += string.Format("AND d.pcode = {0} ", _ipcode);
            }

            if (date_setting > 0 || date_setting2 > 0) //검색기간 조회일 때
            {
                sql += "AND m.dealdate BETWEEN '" + setdate.ToString("yyyy-MM-dd") + "' AND '" + currentdate.ToString("yyyy-MM-dd") + "' ";
            }

            sql += "GROUP BY m.ccode) AS m";
            nTable = GVar.Db.GetDataTable(sql, false, false);

            if (nTable == null || nTable.Rows.Count == 0)
            {
                return;
            }

            for (int i = 0; i < nTable.Rows.Count; i++)
            {
                DataRow dr = nTable.Rows[i];
                s_date = ((DateTime)dr["dealdate"]).ToString("yyyy-MM-dd");

                // Finds the grid row whose code equals this deal's ccode, because the grid lists
                // customers in product mode.
                DataRow[] rows = _dtGridTable.Select(string.Format("code = {0}", dr[X_CODE_NAME1]), MASTER_CODE_NAME);

                if (rows.Length == 0)
                {
                    continue;
                }

                rows[0]["lastdate"] = s_date;
            }
        }
        #endregion
        #endregion
        #endregion

    }
}

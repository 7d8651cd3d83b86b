/*
 * Shows a grid report of current stock rows joined with product data, filtered by a product finder
 * and a product-category combo. On load it picks one of three product finder parameter types from
 * PC settings, fills the category list and styles the grid; the view permission is checked once
 * the content has rendered. A filter change, the category popup and a successful product find all
 * go through btnQuery to RefreshSheet. RefreshSheet rebuilds the SQL, reloads m_dtTable and
 * rebinds the grid, grouped by product name. Closing saves the form settings and the grid layout.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using MjWpfControls;
using System.Data;
using J3Main.Modules;
using J3Main.DbObject;
using J3Main.BaseClasses;
using J3Main.UserControls;

namespace J3Main
{
    /// <summary>
    /// RenlevikStockReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class RenlevikStockReportUC : MdiChildCommon
    {
        //-------------------------------------------------------------------------
        DataTable m_dtTable = null;                 // 원본 데이터 테이블
        /// <summary>
        /// Per-user settings keyed by this control's type name; they also supply the ID that
        /// selects the grid settings.
        /// </summary>
        IConfigManager m_cfgForm;                  // 화면설정 객체
        IConfigManager m_cfgGrid;                 // 그리드 설정 객체

        #region 초기화
        //-------------------------------------------------------------------------
        public RenlevikStockReportUC()
        {
            InitializeComponent();

            // 화면설정 불러오기
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            // This must come after m_cfgForm is assigned, because the grid settings are looked up
            // by its ID.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            
        }
        //-------------------------------------------------------------------------
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 폼 공통 초기화
            if (!LoadedCommon(m_cfgForm))
            {
                // Common initialization failed, so the control closes before the finder and the
                // combo are set up.
                this.Close();
                return;
            }

            // 상품검색창 초기 검색조건 설정
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // When this PC setting is on, this finder type wins and the informal-search
                // setting is not read. Each of the three branches allows multi-select and hides
                // per-item quantity, so only the finder window type differs.
                ProductDalvazoFindWindow.Params fbparams = new ProductDalvazoFindWindow.Params("");
                fbparams.IsAllowMultiSelect = true;
                fbparams.IsMultiQtyView = false;
               
                this.fbProduct.Parms = fbparams;

            }
            else
            {
                // bool.Parse throws unless the stored value is True or False, in any letter case.
                if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {
                    ProductFindWindow.Params fbparams = new ProductFindWindow.Params("");
                    fbparams.IsAllowMultiSelect = true;
                    fbparams.IsMultiQtyView = false;
                    this.fbProduct.Parms = fbparams;
                }
                else
                {
                    ProductInformalFindWindow.Params fbparams = new ProductInformalFindWindow.Params("");
                    fbparams.IsAllowMultiSelect = true;
                    fbparams.IsMultiQtyView = false;
                    this.fbProduct.Parms = fbparams;
                }

            }

            // 공통 컨트롤 선택목록 채우기
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProductCategory", "-1"));

            //--------------------------------------------------------------------------------------------------
            // 초기컨트롤상태 설정
            dataGrid1.SetMjStyle(m_cfgGrid, this);

        }

        
        //-------------------------------------------------------------------------
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // This runs after rendering, so a user without view permission sees the control close
            // right after it appears.
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                this.Close();
                return;
            }
        }

        //-------------------------------------------------------------------------
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // 폼 공통 종료
            this.ClosingCommon(m_cfgForm);
            // Saves the grid's column layout after the common closing work.
            dataGrid1.MjSaveLayout();
        }
        //-------------------------------------------------------------------------
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:        // 조회
                    // Only an unmodified F5, F7, F8 or Escape is handled; with any modifier held,
                    // the key passes on.
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;

                case Key.F7:        // 인쇄
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(btnPrint);
                    e.Handled = true;
                    break;

                case Key.F8:        // 엑셀
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(btnExcel);
                    e.Handled = true;
                    break;

                case Key.Escape:        // 닫기
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                    break;
            }
        }
        #endregion
        #region 버튼 및 컨트롤이벤트
        //-------------------------------------------------------------------------
        private void btnPrint_Click(object sender, RoutedEventArgs e)      // 인쇄
        {
            // Printing needs a separate print permission on top of view access.
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");    // 권한이 없습니다
                return;
            }

            MjDataGridPrintContent pcont = new MjDataGridPrintContent();
            pcont.Header.Title = this.Title;
            pcont.Header.LeftText = GVar.LoginUser.OfficeName;
            // The printout carries the control's title and the login office name in its header and
            // is laid out in landscape.
            pcont.IsLandscape = true;

            dataGrid1.PrintDialog(pcont,false);
        }
        //-------------------------------------------------------------------------
        private void btnExcel_Click(object sender, RoutedEventArgs e)      // 엑셀
        {
            GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true);
        }
        //-------------------------------------------------------------------------
        private void btnClose_Click(object sender, RoutedEventArgs e)      // 닫기
        {
            this.Close();
        }
        //-------------------------------------------------------------------------
        private void btnQuery_Click(object sender, RoutedEventArgs e)      // 조회
        {
            RefreshSheet();
        }



        //-------------------------------------------------------------------------
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbOffice.Items.Count == 0) return;


        }
        //-------------------------------------------------------------------------
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // A failed or cancelled find leaves the grid as it is; a successful one runs the query
            // at once.
            if (!succ) return;
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        //-------------------------------------------------------------------------
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means there was no earlier selection, as when the combo is
            // first filled, so no query runs then.
            if (e.RemovedItems.Count == 0 || cmbProductCategory.Items.Count == 0) return;
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }


        //-------------------------------------------------------------------------
        private void btnProduct_Click(object sender, RoutedEventArgs e)     // 상품군
        {
            ProductCategoryPopUpWindow _win = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            _win.Owner = this.Owner;
            if (_win.ShowDialog() == true)
            {
                // The code returned by the popup becomes the combo selection before the query, so
                // RefreshSheet filters by it.
                cmbProductCategory.SelectedValue = _win.Code2_Sub_Result;
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }



        #endregion
        #region 컨트롤 메서드

        /// <summary>
        /// Rebuilds the report from scratch. It clears the old table and binding, builds a SELECT
        /// of stock rows joined to product_m, adds the filters, loads the result into m_dtTable
        /// keyed on midx and rebinds the grid. The LEFT JOIN keeps stock rows that have no category
        /// row, but a category filter drops them because pc.code2 is then null.
        /// </summary>
        private void RefreshSheet()
        {
            string strQ = string.Empty;

            // Unbinding before the reload keeps the grid from showing the cleared table.
            if (m_dtTable != null) m_dtTable.Clear();
            this.dataGrid1.ItemsSource = null;

            strQ += "SELECT sc.code AS midx \n";
            strQ += "       ,sc.ocode \n";
            strQ += "       ,sc.scode \n";
            strQ += "       ,sc.pcode \n";
            strQ += "       ,sc.udi \n";
            strQ += "       ,sc.stock_current as qty \n";
            strQ += "       ,p.NAME AS pname \n";
            strQ += "       ,p.norm AS pnorm \n";
            strQ += "       ,p.unit \n";
            strQ += "FROM   stock_current_renlevik AS sc \n";
            strQ += "       INNER JOIN product_m AS p \n";
            strQ += "               ON sc.pcode = p.code \n";
            strQ += "               left JOIN product_category AS pc \n";
            strQ += "               ON sc.pcode = pc.code";
            
            // Each condition is appended with a leading " AND", so conditions can be chained
            // without tracking which one comes first.
            string strWhere = string.Empty;

            // 상품정보 검색조건 처리
            if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
            {
                // Without a multi-selection, a positive product code wins over the typed text, and
                // int.Parse throws if Code is not numeric. The text is matched with LIKE and no
                // added wildcards, and single quotes are doubled so it stays a literal.
                if (this.fbProduct.Code != string.Empty && int.Parse(this.fbProduct.Code) > 0)
                    strWhere += " AND p.code = " + this.fbProduct.Code;
                else if (this.fbProduct.Text != string.Empty)
                    strWhere += " AND p.name LIKE '" + (this.fbProduct.Text ?? string.Empty).Replace("'", "''") + "'";
            }
            else
            {
                // The multi-selection result is appended right after p.code, so it has to supply
                // its own comparison.
                strWhere += string.Format(" AND p.code {0}", fbProduct.ResultMutiCode);
            }




            // 상품군 검색조건 처리
            if (cmbProductCategory.SelectedIndex > 0)
                strWhere += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString()?.Replace("'", "''") + "%'";


            // SelectedIndex 0 is the ALL item, so only a real category adds a prefix match; for
            // example, value A1 gives pc.code2 LIKE 'A1%'. Substring(4) drops the first " AND", so
            // " AND p.code = 12" becomes " WHERE p.code = 12".
            if (strWhere != string.Empty)
                strQ += " WHERE" + strWhere.Substring(4);

            strQ += " ORDER BY sc.pcode ";


            // The previous table is disposed before the new result replaces it.
            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(strQ, true);
            // midx is the alias of sc.code, so each stock row is keyed by that code.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "midx");


            dataGrid1.ItemsSource = m_dtTable;
            // Grouping by product name is applied only when rows came back, and all groups are
            // expanded so the rows stay visible.
            if (m_dtTable.Rows.Count > 0)
            {
                // 그룹핑 대응하기
                dataGrid1.Columns["pname"].GroupIndex = 0;
                dataGrid1.ExpandAllGroups();
            }



            // 조회 결과가 없을 경우 알림
            if (m_dtTable != null)
            {
                // An empty result shows a short notice; otherwise focus moves into the grid view.
                if (m_dtTable.Rows.Count == 0)
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);

                if (m_dtTable.Rows.Count > 0)
                {
                    dataGrid1.View.Focus();
                }

            }
            else
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
        }

        private void dataview_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            // SelectAll is queued on the dispatcher so it runs after the editor has finished being
            // shown. The whole existing value is then selected and can be typed over.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }
            ));
        }

    }
    #endregion
}

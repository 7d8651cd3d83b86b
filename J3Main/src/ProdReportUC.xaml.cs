/*
 * Shows a production order sheet for one selected date and lets the user print a work-order
 * report, export the grid to Excel, or close the window. The date, product, product category and
 * equipment filters feed RefreshSheet, which builds one SQL query and binds the resulting
 * DataTable to dataGrid1. The form configuration loaded in the constructor supplies the saved
 * combo selections at load time and receives them back when they change. Combo changes, a
 * successful product search and category picks all re-run the query by raising the query button's
 * Click event. F5, F7, F8 and Escape go through the same buttons.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using J3Main.BaseClasses.Report;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Data;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using DevExpress.Xpf.Docking.Base;
using J3Main.Properties;
using System.Printing;
using System.Drawing.Printing;
using DevExpress.Xpf.Printing;
using OpenNETCF.Desktop.Communication;

namespace J3Main
{
    /// <summary>
    /// ProdReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class ProdReportUC : MdiChildCommon
    {
        /// <summary>
        /// Holds the latest query result that dataGrid1 is bound to. RefreshSheet clears and
        /// disposes it before replacing it, and it stays null until the first query runs.
        /// </summary>
        DataTable m_dtTable = null;
        /// <summary>
        /// Per-user settings for this form, keyed by the type name. It stores the last product
        /// category and equipment selections.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings. They are looked up through the form configuration's ID, so they
        /// can only be created after m_cfgForm.
        /// </summary>
        IConfigManager m_cfgGrid;
        #region ■■■■■ Window 함수

        public ProdReportUC()
        {
            InitializeComponent();

            // m_cfgForm must be assigned before the next line, because the grid configuration is
            // found through m_cfgForm.GetID().
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        /// <summary>
        /// 이 폼이 로드될때 발생합니다.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 폼 초기화
            if (LoadedCommon(m_cfgForm) == false)
            {
                // Closing here skips all control setup. Nothing below runs for a form whose common
                // load step failed.
                Close();
                return;
            }

            //코파스 / 약식 / 일반 ■■ [코드헬프 호출] 창 직접 호출해서 세팅하기
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                // The PC settings are checked in order and the first one that is true wins. If
                // neither is set, the standard product search window is used. A stored value other
                // than True or False makes bool.Parse throw.
                ProductDalvazoFindWindow.Params dalvazoParam = new ProductDalvazoFindWindow.Params();
                dalvazoParam.IsAllowMultiSelect = true;
                dalvazoParam.IsMultiQtyView = false;
                fbProduct.Parms = dalvazoParam;
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == true)
            {
                ProductInformalFindWindow.Params informalParam = new ProductInformalFindWindow.Params();
                informalParam.IsAllowMultiSelect = true;
                informalParam.IsMultiQtyView = false;
                fbProduct.Parms = informalParam;
            }
            else
            {
                ProductFindWindow.Params commonParam = new ProductFindWindow.Params();
                commonParam.IsAllowMultiSelect = true;
                commonParam.IsMultiQtyView = false;
                fbProduct.Parms = commonParam;
            }

            //상품구분
            J3Main.Modules.FillComboBoxUtil.Fill(this.cmbProductCategory, J3Main.DbObject.ProductCategoryTable
                .GetFillComboBoxData(true, -1),
                FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProductCategory", "-1"));

            //설비

            J3Main.Modules.FillComboBoxUtil.Fill(this.cmbEquip, J3Main.DbObject.EquipTable
                .GetFillComboBoxData(), Modules.FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbEquip", "-1"));

            // The date defaults to today. RefreshSheet uses it as the end of the sales window, and
            // the print report is built from it.
            dtpDate.DateTime = DateTime.Now;

            InitSpread();
        }

        /// <summary>
        /// 스프레드를 초기화합니다.
        /// </summary>
        private void InitSpread()
        {
            // Applies the saved layout in view-only style. The layout is written back by
            // MjSaveLayout when the form closes.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
        }

        /// <summary>
        /// 이 폼이 보여졌을 때 발생합니다.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The permission check runs after the form is first rendered, not during load. A user
            // without view or use rights still gets the form loaded, and then it closes straight
            // away.
            if (GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// 이 윈도우가 닫힐 때 발생합니다.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            // 폼 종료
            ClosingCommon(m_cfgForm);
            // The grid layout is saved after the common closing step, so it is kept whenever the
            // form closes.
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// 이 폼에서 키다운이 발생했을 때 발생합니다.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown is raised before focused child controls see the key. Because of this,
            // the function keys act from anywhere in the form. Each key acts only when no modifier
            // is held, so Ctrl or Shift combinations pass through unhandled.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnQuery.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F6:
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnPrint.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnExcel.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnClose.PerformClick();
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion

        #region ■■■■■ 버튼클릭
        /// <summary>
        /// 인쇄 버튼 Click 이벤트를 처리합니다.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // 프린터 연결 체크
            PrintQueueCollection printers = new PrintServer().GetPrintQueues();
            // Counts the print queues known to the local print server. With none, the user gets a
            // message and no report is built.
            var printerCnt = printers.Count();
            if ( printerCnt == 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str04062, J3Main.Properties.Resources.Str01055);
                return;
            }

            var progressDlg = new ProgressDialog();
            // The dialog is shown with a maximum of 10 but is advanced only once before it closes.
            // It stays visible only while CreateDocument runs.
            progressDlg.Show( Owner, "작업지시서 출력중..", 10);

            // The report is built from the selected date alone, not from the rows shown in the
            // grid. Continuous page numbering is on while the document is generated and is
            // switched off afterwards.
            var oldReport = new ProdOrderReport( dtpDate.DateTime)
            {
                PrintingSystem = { ContinuousPageNumbering = true },
                PaperKind = System.Drawing.Printing.PaperKind.A4 };

            oldReport.CreateDocument();

            progressDlg.Increase();
            progressDlg.Close();
            oldReport.PrintingSystem.ContinuousPageNumbering = false;
            
            {
                // The preview window is modal and owned by the window that hosts this control.
                // Open, save, document map and send are hidden, so the preview only offers
                // printing and viewing.
                DocumentPreviewWindow window = new DocumentPreviewWindow();
                window.Owner = Window.GetWindow( this);
                MjXtraReportPreviewModel model = new MjXtraReportPreviewModel( oldReport, window);
                model.IsOpenButtonVisible = false;
                model.IsSaveButtonVisible = false;
                model.IsDocumentMapVisible = false;
                model.IsSendVisible = false;

                window.Model = model;
                window.WindowState = WindowState.Maximized;
                window.ShowDialog();
            }
        }

        /// <summary>
        /// 엑셀 버튼 Click 이벤트를 처리합니다.
        /// </summary>
        private void btnExcel_Click( object sender, RoutedEventArgs e)
        {
            // Exports whatever dataGrid1 currently shows, so running it before a query exports an
            // empty grid.
            GMod.ExportToExcel( dataGrid1);
        }

        /// <summary>
        /// 닫기 버튼 Click 이벤트를 처리합니다.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 조회 버튼 Click 이벤트를 처리합니다.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor covers only the synchronous RefreshSheet call. The arrow cursor is
            // restored once it returns.
            this.Cursor = Cursors.Wait;

            RefreshSheet();

            this.Cursor = Cursors.Arrow;
        }
        #endregion

        #region ■■■■■ 조회
        /// <summary>
        /// 그리드를 갱신합니다.
        /// </summary>
        private void RefreshSheet()
        {
            string sql = String.Empty;

            if (m_dtTable != null)
            {
                // The old rows are cleared and the grid is unbound before the new query, so the
                // grid never shows stale rows while the table is rebuilt.
                m_dtTable.Clear();
            }

            dataGrid1.ItemsSource = null;


            sql += " SELECT po.order_no ";
            sql += "       ,e.equip_name";
            sql += "       ,po.equip_code";
            sql += "       ,po.code ";
            sql += "       ,p.name";
            sql += "       ,p.norm";
            sql += "       ,p.cst_mix ";
            sql += "       ,p.cst_angle_norm";
            sql += "       ,p.cst_angle_qty";
            sql += "       ,p.cst_angle_per_qty";
            sql += "       ,p.cst_cycle_time";

            sql += "       ,po.order_qty ";
            sql += "       ,sc.current_qty ";
            sql += "       ,ppm.remark ";
            sql += "       ,T.dealdate ";
            sql += "       ,T.qty ";
            // Turns the yyyy-MM month key from subquery T into a readable label made of year,
            // month and quantity with an EA suffix.
            sql += "       ,CONCAT(LEFT(T.dealdate,4),'년 ',SUBSTRING(T.dealdate,6,2),'월 ' ,T.qty, ' EA') AS month_sale_qty ";
            sql += "FROM   prod_order  AS po ";
            sql += "       INNER JOIN product_m AS p ";
            sql += "               ON po.code = p.code ";
            sql += "       INNER JOIN equip AS e ";
            sql += "               ON po.equip_code = e.equip_code ";
            sql += "       INNER JOIN prodplan_mmdd AS ppm";
            sql += "             ON po.midx = ppm.midx";
            sql += "       LEFT JOIN product_category AS pc";
            sql += "             ON p.prod_cate_code = pc.code";
            // Sums the current stock per product over all stock rows, so each product joins to at
            // most one stock total.
            sql += "       left JOIN (SELECT pcode ";
            sql += "                          ,Sum(qty) AS current_qty ";
            sql += "                   FROM   stock_current ";
            sql += "                   GROUP  BY pcode) AS sc ";
            sql += "               ON p.code = sc.pcode ";

            // Subquery T yields one row per product per month of sales. The left join therefore
            // repeats each production order once for every month with sales, and orders with no
            // sales in the window still appear with empty T columns.
            sql += "       LEFT JOIN (SELECT d.pcode ";
            sql += "                         ,Substr(m.dealdate, 1, 7) AS dealdate ";
            sql += "                         ,( d.qty )                 AS qty ";
            sql += "                  FROM   sale_m AS m ";
            sql += "                         INNER JOIN sale_d AS d ";
            sql += "                                 ON m.midx = d.midx ";
            sql += "                         INNER JOIN product_m AS p ";
            sql += "                                 ON d.pcode = p.code ";
            sql += "                         INNER JOIN product_category AS pc";
            sql += "                                 ON p.prod_cate_code = pc.code" ;      
            

            // These fixed filters apply only inside subquery T. For a date in the fifth month, the
            // window runs from the first day of the second month to the selected day. baseLen
            // marks where these filters end, so the filters added afterwards can be reused for the
            // outer query.
            string where = string.Empty;

            where = "AND  p.code <> 1 ";
            where += "AND p.cst_produce_yn = 1 ";
            where += "AND m.dealdate BETWEEN '" + dtpDate.DateTime.AddMonths(-3).ToString("yyyy-MM-01") + "' AND '" + dtpDate.DateTime.ToString("yyyy-MM-dd") + "' ";
            where += "AND m.ocode = 1 ";
            int baseLen = where.Length;

            // P BIGIN
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                // A picked product code takes precedence over the typed text. The code must parse
                // as an integer. The text is matched with LIKE after doubling quotes and
                // backslashes, and no wildcards are added, so only user-typed wildcards broaden
                // the match.
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    where += " AND p.code = " + fbProduct.Code;
                }
                else if (fbProduct.Text != string.Empty)
                {
                    where += " AND p.name LIKE '" + fbProduct.Text?.Replace("\\", "\\\\").Replace("'", "''") + "'";
                }
            }
            else
            {
                where += $" AND p.code {fbProduct.ResultMutiCode}";
            }

            //Product End


            if (cmbProductCategory.SelectedIndex > 0)
            {
                where += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString().Replace("\\", "\\\\").Replace("'", "''") + "%'";
            }

            // Substring(4) drops the leading "AND " of the first fixed filter so the clause starts
            // cleanly after WHERE.
            if (where != string.Empty)
                sql += " WHERE" + where.Substring(4);

            // The GROUP BY and the alias T must come after the inner WHERE. The WHERE is inserted
            // between the subquery's joins and this GROUP BY, which is why the SQL is built in
            // this order.
            sql += "                  GROUP  BY d.pcode ";
            sql += "                            ,Substr(m.dealdate, 1, 7)) AS T ";
            sql += "              ON po.code = T.pcode";

            // Keeps only the product and category filters, each starting with " AND ". They apply
            // again to the outer p and pc aliases. Substring(4) later strips " AND" from whichever
            // filter comes first, including the equipment filter when it stands alone.
            string outerWhere = where.Substring(baseLen);
            if (cmbEquip.SelectedIndex > 0)
            {
                outerWhere += " AND po.equip_code = '" + cmbEquip.SelectedValue?.ToString().Replace("\\", "\\\\").Replace("'", "''") + "'";
            }
            if (outerWhere != string.Empty)
                sql += " WHERE" + outerWhere.Substring(4);

            if (m_dtTable != null)
            {
                // The previous table is disposed only after the grid was unbound above, so the
                // grid never holds a disposed source.
                m_dtTable.Dispose();
            }


            // The result may be null, and the branches below handle that. The primary key is set
            // on midx before the table is bound to the grid.
            m_dtTable = GVar.Db.GetDataTable(sql);
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "midx");
            dataGrid1.ItemsSource = m_dtTable;

            if (m_dtTable != null)
            {
                if (m_dtTable.Rows.Count == 0)   //데이터없을때
                {
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
                }
                if (m_dtTable.Rows.Count > 0)   //데이터있을때
                {
                    // Focus moves to the grid only when rows came back. Both an empty table and a
                    // null result show the same no-rows message.
                    dataGrid1.View.Focus();
                }
            }
            else   //NULL일때
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }
        }
        #endregion

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            if (cmbOffice.Items.Count == 0)
            {
                return;
            }
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            if (succ == false)
            {
                return;
            }
            // Runs a query only after a successful product search. A cancelled or failed search
            // leaves the grid as it was.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips changes that remove nothing, such as the first selection set when the combo is
            // filled at load. This keeps loading from triggering a query.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            if (cmbProductCategory.Items.Count == 0)
            {
                return;
            }
            if (cmbProductCategory.SelectedValue != null)
            {
                // Saves the new category so the next load restores it. When the selection is null,
                // the previously stored value is written back unchanged.
                m_cfgForm.SetValue("cmbProductCategory", cmbProductCategory.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbProductCategory", m_cfgForm.GetValue("cmbProductCategory", "-1"));
            }
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow window = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            window.Owner = this.Owner;
            if (window.ShowDialog() == true)
            {
                // Selects the category returned by the popup in the combo, then queries only when
                // the dialog was confirmed.
                cmbProductCategory.SelectedValue = window.Code2_Sub_Result;
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        private void cmbEquip_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            if (cmbEquip.Items.Count == 0)
            {
                return;
            }
            // Stores the equipment selection, or -1 when none is selected, which matches the
            // default used at load. It then re-runs the query so the outer filter on po.equip_code
            // takes effect.
            m_cfgForm.SetValue("cmbEquip", ((ComboBox)sender).SelectedValue?.ToString() ?? "-1");
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
    }
}

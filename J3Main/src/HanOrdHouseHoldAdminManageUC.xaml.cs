/*
 * A head-office report screen that sums sales-order detail quantities for one delivery date and
 * shows them as seven tabbed grids. Each refresh builds a shared FROM/JOIN/WHERE tail in
 * GetCommonWhere from the filter controls. RefreshSheet_Main then runs only the selected tab's
 * grouped query and caches the result in that tab's DataTable field. Tabs 3 and 4 also turn
 * per-route (and, for tab 3, per-customer) quantities into grid columns added at query time. The
 * call order is: the constructor loads the user configs, Loaded fills the controls and styles the
 * grids, ContentRendered checks permission and office, and Closing saves every grid layout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;

using MjLib;
using Microsoft.Win32;
using DevExpress.Xpf.Grid;

using J3Main.Modules;
using J3Main.BaseClasses;
using J3Main.DbObject;
using MjWpfControls;


namespace J3Main
{
    /// <summary>HanOrdHouseHoldAdminManageUC.xaml에 대한 상호 작용 논리</summary>
    public partial class HanOrdHouseHoldAdminManageUC : MdiChildCommon
    {
        #region 멤버 & 생성자

        /// <summary>
        /// Cached query results, one per tab: m_dtTable1 backs dataGrid1 (tab index 0), and so on
        /// up to m_dtTable7 (tab index 6). Each refresh replaces its table. Printing refuses to run
        /// while the current tab's table is null or has no rows.
        /// </summary>
        private DataTable m_dtTable1 = null;
        private DataTable m_dtTable2 = null;
        private DataTable m_dtTable3 = null;
        private DataTable m_dtTable4 = null;
        private DataTable m_dtTable5 = null;
        private DataTable m_dtTable6 = null;
        private DataTable m_dtTable7 = null;

        /// <summary>
        /// Per-user form settings. The grid settings are keyed from this object's ID, and the
        /// include-deleted checkbox state is also stored here as the text "True" or "False".
        /// </summary>
        private MjLib.IConfigManager m_cfgForm = null;
        /// <summary>
        /// Layout settings for dataGrid1 to dataGrid7, handed to SetMjStyle when each grid is
        /// styled.
        /// </summary>
        private MjLib.IConfigManager m_cfgGrid1 = null;
        private MjLib.IConfigManager m_cfgGrid2 = null;
        private MjLib.IConfigManager m_cfgGrid3 = null;
        private MjLib.IConfigManager m_cfgGrid4 = null;
        private MjLib.IConfigManager m_cfgGrid5 = null;
        private MjLib.IConfigManager m_cfgGrid6 = null;
        private MjLib.IConfigManager m_cfgGrid7 = null;

        /// <summary>
        /// All configs are created here, before Loaded fires, because InitControls and the
        /// InitSpread methods read them and Closing writes back through them.
        /// </summary>
        public HanOrdHouseHoldAdminManageUC()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // Each grid key is the form config's ID with a suffix "_1" to "_7", so grid n's layout
            // is stored apart from the form's own settings and from the other grids.
            m_cfgGrid1 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_1");
            m_cfgGrid2 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_2");
            m_cfgGrid3 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_3");
            m_cfgGrid4 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_4");
            m_cfgGrid5 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_5");
            m_cfgGrid6 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_6");
            m_cfgGrid7 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_7");
        }

        #endregion

        #region 폼 & 컨트롤 이벤트 처리

        /// <summary>
        /// If LoadedCommon in InitControls fails, the window closes before any combo is filled or
        /// any grid is styled.
        /// </summary>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// Runs after Loaded, so the controls are already filled when either check closes the
        /// window. The view permission is checked first; the office check only runs for users who
        /// pass it.
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // 열기 권한 체크
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }

            // 본사
            if (GVar.LoginUser.OfficeCode != 1)
            {
                // Only a user whose office code is 1 (head office, per the comment above) may stay
                // on this screen. GetCommonWhere uses this same office code to limit customers
                // through the ocustlink join.
                MessageBox.Show("해당메뉴는 본사전용 메뉴입니다.", "확인");
                Close();
                return;
            }
        }

        /// <summary>
        /// The form settings and all seven grid layouts are saved on every close, whichever tab was
        /// actually used.
        /// </summary>
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // 컨트롤 설정값 저장
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
            dataGrid3.MjSaveLayout();
            dataGrid4.MjSaveLayout();
            dataGrid5.MjSaveLayout();
            dataGrid6.MjSaveLayout();
            dataGrid7.MjSaveLayout();
        }

        /// <summary>
        /// Each unmodified function key or Escape is routed through PerformClick, so the shortcut
        /// takes the same path, including the print permission check, as a mouse click. Any
        /// modifier, for example Ctrl+F5, leaves the key unhandled.
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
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
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        // 출력(리포트)
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            //출력 권한 체크
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                // Printing stops here for users without the print right, before any tab is
                // examined.
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068);
                return;
            }

            // Tab index n prints dataGrid(n+1) after checking m_dtTable(n+1). An index outside 0
            // to 6 prints nothing. Tabs 1, 3, 4 and 5 print landscape; tabs 0, 2 and 6 print
            // portrait.
            if (myTabCtrl.SelectedIndex == 0)
            {
                if (m_dtTable1 == null || m_dtTable1.Rows.Count == 0)
                {
                    MsgBox.ShowExclamation(J3Main.Properties.Resources.Str05210);
                    return;
                }

                var _content = new MjWpfControls.MjDataGridPrintContent();
                _content.Header.Title = "상 품 집 계";
                _content.Header.LeftText = "[출 고 일]:" + dtpDate.DateTime.ToString("yyyy-MM-dd");
                _content.IsLandscape = false;

                dataGrid1.PrintDialog(_content);
            }
            else if (myTabCtrl.SelectedIndex == 1)
            {
                if (m_dtTable2 == null || m_dtTable2.Rows.Count == 0)
                {
                    MsgBox.ShowExclamation(J3Main.Properties.Resources.Str05210);
                    return;
                }

                var _content = new MjWpfControls.MjDataGridPrintContent();
                _content.Header.Title = "가 맹 점 별 상 품 집 계";
                _content.Header.LeftText = "[출 고 일]:" + dtpDate.DateTime.ToString("yyyy-MM-dd");
                _content.IsLandscape = true;

                dataGrid2.PrintDialog(_content);
            }
            else if (myTabCtrl.SelectedIndex == 2)
            {
                if (m_dtTable3 == null || m_dtTable3.Rows.Count == 0)
                {
                    MsgBox.ShowExclamation(J3Main.Properties.Resources.Str05210);
                    return;
                }

                var _content = new MjWpfControls.MjDataGridPrintContent();
                _content.Header.Title = "상 품 별 가 맹 점 집 계";
                // Tab 2's header also shows the product text, because RefreshSheet_3 only fills
                // that grid for one chosen product.
                _content.Header.LeftText = "[출 고 일]:" + dtpDate.DateTime.ToString("yyyy-MM-dd") + ", [상 품 명]:" + fbProduct_C.Text.ToString();
                _content.IsLandscape = false;

                dataGrid3.PrintDialog(_content);
            }
            else if (myTabCtrl.SelectedIndex == 3)
            {
                if (m_dtTable4 == null || m_dtTable4.Rows.Count == 0)
                {
                    MsgBox.ShowExclamation(J3Main.Properties.Resources.Str05210);
                    return;
                }

                var _content = new MjWpfControls.MjDataGridPrintContent();
                _content.Header.Title = "상 품 별 노 선 집 계";
                _content.Header.LeftText = "[출 고 일]:" + dtpDate.DateTime.ToString("yyyy-MM-dd");
                _content.IsLandscape = true;

                dataGrid4.PrintDialog(_content);
            }
            else if (myTabCtrl.SelectedIndex == 4)
            {
                if (m_dtTable5 == null || m_dtTable5.Rows.Count == 0)
                {
                    MsgBox.ShowExclamation(J3Main.Properties.Resources.Str05210);
                    return;
                }

                var _content = new MjWpfControls.MjDataGridPrintContent();
                _content.Header.Title = "상 품 별 노 선 합 계";
                _content.Header.LeftText = "[출 고 일]:" + dtpDate.DateTime.ToString("yyyy-MM-dd");
                _content.IsLandscape = true;

                dataGrid5.PrintDialog(_content);
            }
            else if (myTabCtrl.SelectedIndex == 5)
            {
                if (m_dtTable6 == null || m_dtTable6.Rows.Count == 0)
                {
                    MsgBox.ShowExclamation(J3Main.Properties.Resources.Str05210);
                    return;
                }

                var _content = new MjWpfControls.MjDataGridPrintContent();
                _content.Header.Title = "가 맹 점 별 노 선 집 계";
                _content.Header.LeftText = "[출 고 일]:" + dtpDate.DateTime.ToString("yyyy-MM-dd");
                _content.IsLandscape = true;

                dataGrid6.PrintDialog(_content);
            }
            else if (myTabCtrl.SelectedIndex == 6)
            {
                if (m_dtTable7 == null || m_dtTable7.Rows.Count == 0)
                {
                    MsgBox.ShowExclamation(J3Main.Properties.Resources.Str05210);
                    return;
                }

                var _content = new MjWpfControls.MjDataGridPrintContent();
                _content.Header.Title = "상품/가맹점별 집계";
                _content.Header.LeftText = "[출 고 일]:" + dtpDate.DateTime.ToString("yyyy-MM-dd");
                _content.IsLandscape = false;

                dataGrid7.PrintDialog(_content);
            }
        }

        // 엑셀파일 저장
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Every tab's sheet header starts from the delivery date. Only tab 2 appends the
            // product name.
            var _strTitle = string.Empty;
            var _strHeader = "[출 고 일]:" + dtpDate.DateTime.ToString("yyyy-MM-dd");

            if (myTabCtrl.SelectedIndex == 0)
            {
                _strTitle = "상 품 집 계";
                // The flag arguments are identical for all seven tabs. Only the grid, the title
                // and the header text change from branch to branch.
                GMod.ExportToExcel(dataGrid1, false, _strTitle, false, false, false, true, false, true, _strTitle, _strHeader);
            }
            else if (myTabCtrl.SelectedIndex == 1)
            {
                _strTitle = "가 맹 점 별 상 품 집 계";
                GMod.ExportToExcel(dataGrid2, false, _strTitle, false, false, false, true, false, true, _strTitle, _strHeader);
            }
            else if (myTabCtrl.SelectedIndex == 2)
            {
                _strTitle = "상 품 별 가 맹 점 집 계";
                _strHeader += ", [상 품 명]:" + fbProduct_C.Text.ToString();
                GMod.ExportToExcel(dataGrid3, false, _strTitle, false, false, false, true, false, true, _strTitle, _strHeader);
            }
            else if (myTabCtrl.SelectedIndex == 3)
            {
                _strTitle = "상 품 별 노 선 집 계";
                GMod.ExportToExcel(dataGrid4, false, _strTitle, false, false, false, true, false, true, _strTitle, _strHeader);
            }
            else if (myTabCtrl.SelectedIndex == 4)
            {
                _strTitle = "상 품 별 노 선 합 계";
                GMod.ExportToExcel(dataGrid5, false, _strTitle, false, false, false, true, false, true, _strTitle, _strHeader);
            }
            else if (myTabCtrl.SelectedIndex == 5)
            {
                _strTitle = "가 맹 점 별 노 선 집 계";
                GMod.ExportToExcel(dataGrid6, false, _strTitle, false, false, false, true, false, true, _strTitle, _strHeader);
            }
            else if (myTabCtrl.SelectedIndex == 6)
            {
                _strTitle = "상품/가맹점별 집계";
                GMod.ExportToExcel(dataGrid7, false, _strTitle, false, false, false, true, false, true, _strTitle, _strHeader);
            }
        }

        // 조회버튼 클릭
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Every filter change that triggers a query ends up here too, through PerformClick on
            // this button.
            RefreshSheet_Main();
        }

        // 닫기버튼 클릭
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void cmbAffCcode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty for the first selection after a fill, so only a real change
            // from a previous item reruns the query.
            if (e.RemovedItems.Count == 0) return;
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbSCHcode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            ControlsUtil.PerformClick(btnQuery);
        }

        private void chkIncludeDeleted_Changed(object sender, RoutedEventArgs e)
        {
            // m_cfgForm is still null while InitializeComponent runs in the constructor, so a
            // change event raised that early is ignored.
            if (m_cfgForm == null) return;
            // Stored as text; InitControls reads it back by comparing against "True".
            m_cfgForm.SetValue("chkIncludeDeleted", chkIncludeDeleted.IsChecked == true ? "True" : "False");

            // The schedule list depends on the include-deleted flag, so it is refilled. The
            // previous choice is put back only when one existed.
            object _SelectedValue = cmbSCHcode.SelectedValue;
            FillComboBoxUtil.Fill(cmbSCHcode, HanSchedulesOrdMstTable.GetFillComboBoxData(chkIncludeDeleted.IsChecked == true), FillComboBoxUtil.TopItemType.ALL);
            if (_SelectedValue != null) cmbSCHcode.SelectedValue = _SelectedValue;
        }

        private void cmbDeliveryCode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbProdCate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            ControlsUtil.PerformClick(btnQuery);
        }

        private void btnProdCate_Click(object sender, RoutedEventArgs e)
        {
            // The category picker runs in SEARCH mode and takes the screen's Owner, so the dialog
            // is modal to the same window.
            var _window = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            _window.Owner = Owner;
            if (_window.ShowDialog() == true)
            {
                // A real change of selection here raises cmbProdCate_SelectionChanged, which
                // reruns the query.
                cmbProdCate.SelectedValue = _window.Code2_Sub_Result;
            }
        }

        private void fbProduct_C_AfterFind(object sender, bool succ)
        {
            // A failed or cancelled find leaves the grids as they are; only a successful find
            // refreshes the current tab.
            if (succ == false) return;
            ControlsUtil.PerformClick(btnQuery);
        }

        private void fbProduct_C_GotFocus(object sender, RoutedEventArgs e)
        {
            // Re-checks the PC flag each time the product box gains focus, so a flag changed while
            // the window is open takes effect on the next focus. bool.Parse accepts only "True" or
            // "False", ignoring case.
            if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                // The parameter object's default ToString gives its full type name, with "+"
                // marking the nested Params class. The parameters are replaced only when they are
                // of the other finder's type, so matching parameters are kept as they are.
                if (fbProduct_C.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params")
                {
                    var _param = new ProductFindWindow.Params(string.Empty);
                    _param.IsAllowMultiSelect = true;
                    _param.IsMultiQtyView = false;
                    fbProduct_C.Parms = _param;
                }
            }
            else
            {
                // The reverse swap for when the flag asks for the informal finder. Both kinds
                // allow multi-select and hide the quantity view.
                if (fbProduct_C.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    var _param = new ProductInformalFindWindow.Params(string.Empty);
                    _param.IsAllowMultiSelect = true;
                    _param.IsMultiQtyView = false;
                    fbProduct_C.Parms = _param;
                }
            }
        }

        private void cmbAffCcode_P_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            ControlsUtil.PerformClick(btnQuery);
        }

        #endregion

        #region 내부 메서드

        /// <summary>
        /// Returns false only when LoadedCommon fails. Otherwise it defaults the date to today,
        /// fills the filters, picks the product finder and styles the grids.
        /// </summary>
        private Boolean InitControls()
        {
            if (!LoadedCommon(m_cfgForm)) { return false; }

            dtpDate.DateTime = DateTime.Now;
            FillComboBoxUtil.Fill(cmbAffCcode, OfficesTable.GetFillComboBoxData_ValriNor(), FillComboBoxUtil.TopItemType.ALL);

            // Restored before the schedule combo is filled, because that fill depends on whether
            // deleted schedules are included.
            chkIncludeDeleted.IsChecked = m_cfgForm.GetValue("chkIncludeDeleted", "False") == "True";

            // Every single-choice filter gets an "ALL" top item at index 0. GetCommonWhere skips
            // any filter whose SelectedIndex is 0.
            FillComboBoxUtil.Fill(cmbSCHcode, HanSchedulesOrdMstTable.GetFillComboBoxData(chkIncludeDeleted.IsChecked == true), FillComboBoxUtil.TopItemType.ALL);
            FillComboBoxUtil.Fill(cmbDeliveryCode, HanDeliveryCategoryTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL);

            // 상품분류및 상품그룹
            FillComboBoxUtil.Fill(cmbProdCate, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL);
            // The two product-group combos have no "ALL" item and allow several choices. An empty
            // selection means GetCommonWhere adds no group filter.
            FillComboBoxUtil.Fill(cmbProductGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"));
            FillComboBoxUtil.Fill(cmbProductGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"));
            // The same PC flag that fbProduct_C_GotFocus checks decides which finder parameters
            // are set at start-up.
            if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                var _param = new ProductFindWindow.Params(string.Empty);
                _param.IsAllowMultiSelect = true;
                _param.IsMultiQtyView = false;
                fbProduct_C.Parms = _param;
            }
            else
            {
                var _param = new ProductInformalFindWindow.Params(string.Empty);
                _param.IsAllowMultiSelect = true;
                _param.IsMultiQtyView = false;
                fbProduct_C.Parms = _param;
            }

            // Grids are styled last, after their config objects and the filter controls are ready.
            InitSpread_Main();
            return true;
        }
        /// <summary>
        /// Must run only once: each InitSpread method attaches its CellMerge handler with +=, so a
        /// second call would attach it twice.
        /// </summary>
        private void InitSpread_Main()
        {
            // dataGrid 초기화
            InitSpread1();
            InitSpread2();
            InitSpread3();
            InitSpread4();
            InitSpread5();
            InitSpread6();
            InitSpread7();
        }

        private void InitSpread1()
        {
            // Summaries use SUM, and out_tot_qty is shown as a number with the DB-configured count
            // of quantity decimals.
            dataGrid1.SetMjStyle(m_cfgGrid1, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.SUM, true);

            dataGrid1.SetColumnTypeNumber("out_tot_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true); // 출고수량

            // 행 병합
            var _lstCol = new List<string>() { "pclassnm1", "pclassnm2", "pclassnm3" };
            // The merge columns pclassnm1 to pclassnm3 do not come from SQL. AddColTable and
            // SetCategoryDT add them after the query. Equal adjacent values merge, and
            // RefreshSheet_1 orders rows by prod_cate_code so that rows of one category sit
            // together.
            dataview1.CellMerge += new CellMergeEventHandler(GridCellMergeHelper.HandleCellMerge);
            GridCellMergeHelper.SetMergeFields(dataview1, _lstCol);
        }

        private void InitSpread2()
        {
            dataGrid2.SetMjStyle(m_cfgGrid2, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.SUM, true);

            // Both the ordered quantity and the shipped quantity are formatted with the
            // DB-configured count of quantity decimals.
            dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true); // 수량
            dataGrid2.SetColumnTypeNumber("out_tot_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true); // 출고수량

            // 행 병합
            var _lstCol = new List<string>() { "comp_name", "pclassnm1", "pclassnm2", "pclassnm3" };
            // Customer name merges first, then the category levels, matching RefreshSheet_2's
            // ordering by comp_name and then prod_cate_code.
            dataview2.CellMerge += new CellMergeEventHandler(GridCellMergeHelper.HandleCellMerge);
            GridCellMergeHelper.SetMergeFields(dataview2, _lstCol);
        }

        private void InitSpread3()
        {
            // No merging here: tab 2 returns one summed row per customer.
            dataGrid3.SetMjStyle(m_cfgGrid3, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.SUM, true);

            dataGrid3.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true); // 수량
            dataGrid3.SetColumnTypeNumber("out_tot_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true); // 출고수량
        }

        private void InitSpread4()
        {
            // Only the fixed total column is formatted here. The per-route columns are added and
            // formatted each time AddColDeliyeryTable4 runs.
            dataGrid4.SetMjStyle(m_cfgGrid4, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.SUM, true);

            dataGrid4.SetColumnTypeNumber("out_tot_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true); // 출고수량
        }

        private void InitSpread5()
        {
            dataGrid5.SetMjStyle(m_cfgGrid5, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.SUM, true);

            dataGrid5.SetColumnTypeNumber("out_tot_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true); // 출고수량
        }

        private void InitSpread6()
        {
            // The merge list matches RefreshSheet_6's ordering: route sequence, route name,
            // customer, then category.
            dataGrid6.SetMjStyle(m_cfgGrid6, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.SUM, true);

            dataGrid6.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true); // 수량
            dataGrid6.SetColumnTypeNumber("out_tot_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true); // 출고수량

            // 행 병합
            var _lstCol = new List<string>() { "comp_name", "delivery_name", "han_delivery_seq", "pclassnm1", "pclassnm2", "pclassnm3" };
            dataview6.CellMerge += new CellMergeEventHandler(GridCellMergeHelper.HandleCellMerge);
            GridCellMergeHelper.SetMergeFields(dataview6, _lstCol);
        }

        private void InitSpread7()
        {
            // The merge list covers product identity columns. RefreshSheet_7 orders by pname and
            // pnorm first, so each product's rows are adjacent.
            dataGrid7.SetMjStyle(m_cfgGrid7, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.SUM, true);

            dataGrid7.SetColumnTypeNumber("out_tot_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true); // 출고수량

            // 행 병합
            var _lstCol = new List<string>() { "pcode", "pcode1", "pcode2", "pname", "pnorm" };
            dataview7.CellMerge += new CellMergeEventHandler(GridCellMergeHelper.HandleCellMerge);
            GridCellMergeHelper.SetMergeFields(dataview7, _lstCol);
        }

        /// <summary>
        /// The plain WHERE tail has no route or schedule joins. Tabs 3 and 4 need the route join
        /// for their breakdown, while their main product totals use the plain tail. Tab 5 selects
        /// dc.name, so it uses only the joined tail. Tab 6 also needs the schedule join for
        /// sm.name.
        /// </summary>
        private void RefreshSheet_Main()
        {
            var _strWHERE = string.Empty;
            var _strWHERE_D = string.Empty;

            // Built for every tab, although tabs 5 and 6 use only the joined variant.
            _strWHERE = GetCommonWhere();

            if (myTabCtrl.SelectedIndex == 0)
            {
                RefreshSheet_1(_strWHERE);
            }
            else if (myTabCtrl.SelectedIndex == 1)
            {
                RefreshSheet_2(_strWHERE);
            }
            else if (myTabCtrl.SelectedIndex == 2)
            {
                RefreshSheet_3(_strWHERE);
            }
            else if (myTabCtrl.SelectedIndex == 3)
            {
                _strWHERE_D = GetCommonWhere(true);
                RefreshSheet_4(_strWHERE, _strWHERE_D);
            }
            else if (myTabCtrl.SelectedIndex == 4)
            {
                _strWHERE_D = GetCommonWhere(true);
                RefreshSheet_5(_strWHERE, _strWHERE_D);
            }
            else if (myTabCtrl.SelectedIndex == 5)
            {
                _strWHERE_D = GetCommonWhere(true);
                RefreshSheet_6(_strWHERE_D);
            }
            else if (myTabCtrl.SelectedIndex == 6)
            {
                _strWHERE_D = GetCommonWhere(true, true);
                RefreshSheet_7(_strWHERE_D);
            }
        }

        private void RefreshSheet_1(string _sWHERE)
        {
            // The cached table and grid are cleared before querying, so if the query throws, the
            // grid stays empty instead of showing the previous results.
            m_dtTable1 = null;
            dataGrid1.ItemsSource = null;

            var _sSql = string.Empty;

            // The SELECT list and the GROUP BY wrap the shared tail. Grouping by pcode and the
            // product columns gives one row per product, with qty and out_tot_qty summed over
            // every matching order line of the date.
            _sSql = "SELECT";
            _sSql += " d.pcode,";
            _sSql += " p.code1 as pcode1, p.code2 as pcode2, p.prod_cate_code, p.pce_bcode1,";
            _sSql += " d.pname, d.pnorm, SUM(d.qty) AS qty, SUM(d.out_tot_qty) AS out_tot_qty";
            _sSql += _sWHERE;
            _sSql += " GROUP BY";
            _sSql += " d.pcode, p.code1, p.code2, p.prod_cate_code, p.pce_bcode1, d.pname, d.pnorm";
            _sSql += " ORDER BY p.prod_cate_code, d.pname, d.pnorm";

            if (m_dtTable1 != null) m_dtTable1.Dispose();
            m_dtTable1 = GVar.Db.GetDataTable(_sSql);

            // The category columns must exist before SetCategoryDT writes into them, and they must
            // be added to a fresh table: adding a name a second time throws.
            AddColTable(m_dtTable1);
            SetCategoryDT(m_dtTable1);

            // Marks the category values written above as unchanged, so the table starts with no
            // pending edits.
            m_dtTable1.AcceptChanges();
            // Keyed on pcode, which this grouping yields once per product.
            GVar.Db.CreateTablePrimaryKey(m_dtTable1, "pcode");

            dataGrid1.ItemsSource = m_dtTable1;
            dataGrid1.View.Focus();
        }

        /// <summary>
        /// The three columns default to an empty string, so a row whose category is not found shows
        /// blanks rather than DBNull.
        /// </summary>
        private void AddColTable(DataTable _dtTable)
        {
            // 테이블에 칼럼 추가
            DataColumn col1 = new DataColumn("pclassnm1", Type.GetType("System.String"));
            col1.DefaultValue = string.Empty;
            _dtTable.Columns.Add(col1);
            DataColumn col2 = new DataColumn("pclassnm2", Type.GetType("System.String"));
            col2.DefaultValue = string.Empty;
            _dtTable.Columns.Add(col2);
            DataColumn col3 = new DataColumn("pclassnm3", Type.GetType("System.String"));
            col3.DefaultValue = string.Empty;
            _dtTable.Columns.Add(col3);
        }

        /// <summary>
        /// Loads the whole category table once, then looks up each row's prod_cate_code in memory.
        /// The level (lv) decides how the path is split. For example, a level-2 category C under B
        /// under A gives A / B / C; a level-1 category B under A gives A / B / empty; a level-0
        /// category A gives A / empty / empty.
        /// </summary>
        private void SetCategoryDT(DataTable _dtTable)
        {
            string _sSql = string.Empty;
            DataTable _dt = new DataTable();

            // 상품 Category에 따른 분류
            _sSql = "SELECT CASE lv WHEN 0 THEN name WHEN 1 THEN cate1_name WHEN 2 THEN cate1_name END AS pclassnm1,";
            _sSql += " CASE lv WHEN 0 THEN '' WHEN 1 THEN name WHEN 2 THEN cate2_name END AS pclassnm2,";
            _sSql += " CASE lv WHEN 0 THEN '' WHEN 1 THEN '' WHEN 2 THEN name END AS pclassnm3, code";
            _sSql += " FROM product_category";
            _dt = GVar.Db.GetDataTable(_sSql);

            foreach (DataRow _row in _dtTable.Rows)
            {
                // Only the first match is used. A row with no match keeps its empty defaults.
                DataRow[] _rows = _dt.Select(" code = " + _row["prod_cate_code"].ToString());
                if (_rows.Length != 0)
                {
                    _row["pclassnm1"] = _rows[0]["pclassnm1"];
                    _row["pclassnm2"] = _rows[0]["pclassnm2"];
                    _row["pclassnm3"] = _rows[0]["pclassnm3"];
                }
            }
        }

        /// <summary>
        /// The same flow as tab 0 but grouped by customer as well, so one product can appear once
        /// per customer. No primary key is set because pcode repeats.
        /// </summary>
        private void RefreshSheet_2(string _sWHERE)
        {
            m_dtTable2 = null;
            dataGrid2.ItemsSource = null;

            var _sSql = string.Empty;

            _sSql = "SELECT";
            _sSql += " c.comp_name, d.pcode,";
            _sSql += " p.code1 as pcode1, p.code2 as pcode2, p.prod_cate_code, p.pce_bcode1,";
            _sSql += " d.pname, d.pnorm, SUM(d.qty) AS qty, SUM(d.out_tot_qty) AS out_tot_qty";
            _sSql += _sWHERE;
            _sSql += " GROUP BY";
            _sSql += " c.comp_name, d.pcode, p.code1, p.code2, p.prod_cate_code, p.pce_bcode1, d.pname, d.pnorm";
            _sSql += " ORDER BY c.comp_name, p.prod_cate_code, d.pname, d.pnorm";

            if (m_dtTable2 != null) m_dtTable2.Dispose();
            m_dtTable2 = GVar.Db.GetDataTable(_sSql);

            AddColTable(m_dtTable2);
            SetCategoryDT(m_dtTable2);

            m_dtTable2.AcceptChanges();

            dataGrid2.ItemsSource = m_dtTable2;
            dataGrid2.View.Focus();
        }

        /// <summary>
        /// Tab 2 needs exactly one product: an empty code or any multi-select result shows the same
        /// message and leaves the grid empty. GetCommonWhere has already added that product's
        /// filter, so the rows are per-customer totals of one product.
        /// </summary>
        private void RefreshSheet_3(string _sWHERE)
        {
            m_dtTable3 = null;
            dataGrid3.ItemsSource = null;

            if (fbProduct_C.Code == string.Empty)
            {
                MessageBox.Show("단일상품조건은 필수입니다.", "확인");
                fbProduct_C.Focus();
                return;
            }

            if (fbProduct_C.ResultMutiCode != "")
            {
                MessageBox.Show("단일상품조건은 필수입니다.", "확인");
                fbProduct_C.Focus();
                return;
            }

            var _sSql = string.Empty;

            _sSql = "SELECT";
            _sSql += " c.comp_name, SUM(d.qty) AS qty, SUM(d.out_tot_qty) AS out_tot_qty";
            _sSql += _sWHERE;
            _sSql += " GROUP BY";
            _sSql += " c.comp_name";
            _sSql += " ORDER BY c.comp_name";

            if (m_dtTable3 != null) m_dtTable3.Dispose();
            m_dtTable3 = GVar.Db.GetDataTable(_sSql);

            dataGrid3.ItemsSource = m_dtTable3;
            dataGrid3.View.Focus();
        }

        /// <summary>
        /// Clears the formatting, drops the route columns from the previous query, reloads the
        /// per-product totals, then lets AddColDeliyeryTable4 add and fill new route columns before
        /// the grid is bound.
        /// </summary>
        private void RefreshSheet_4(string _sWHERE, string _sWHERE_D)
        {
            m_dtTable4 = null;
            dataGrid4.ItemsSource = null;
            dataview4.FormatConditions.Clear();

            dataGrid4.Columns.BeginUpdate();
            // Removal runs from the end so the indexes stay valid. With 10 columns it removes
            // indexes 9, 8, 7 and 6, keeping the fixed columns 0 to 5.
            for (int i = dataGrid4.Columns.Count - 1; i > 5; i--)
            {
                dataGrid4.Columns.RemoveAt(i);
            }
            dataGrid4.Columns.EndUpdate();

            var _sSql = string.Empty;

            _sSql = "SELECT";
            _sSql += " d.pcode, p.code1 AS pcode1, p.code2 AS pcode2, d.pname, d.pnorm,";
            _sSql += " SUM(d.qty) AS qty, SUM(d.out_tot_qty) AS out_tot_qty ";
            _sSql += _sWHERE;
            _sSql += " GROUP BY";
            _sSql += " d.pcode, p.code1, p.code2, d.pname, d.pnorm";
            _sSql += " ORDER BY d.pname, d.pnorm";

            if (m_dtTable4 != null) m_dtTable4.Dispose();
            m_dtTable4 = GVar.Db.GetDataTable(_sSql);

            dataview4.FormatConditions.Clear();

            // Wrapping the column additions in BeginUpdate and EndUpdate applies them as one
            // batch.
            dataGrid4.Columns.BeginUpdate();
            AddColDeliyeryTable4(_sWHERE_D);
            dataGrid4.Columns.EndUpdate();

            // Bound only after the grid columns and the matching DataTable columns exist, so every
            // dynamic field name resolves on binding.
            dataGrid4.ItemsSource = m_dtTable4;
            dataGrid4.View.Focus();
        }

        /// <summary>
        /// Runs a second query grouped by route, customer and product. For each distinct route in
        /// route-sequence order, it adds a styled total column "deliy_&lt;route&gt;" and then one
        /// column "deliy_&lt;route&gt;_&lt;customer&gt;" per customer, sorted by name. It then
        /// writes each detail row's quantity into the product's row of m_dtTable4.
        /// </summary>
        private void AddColDeliyeryTable4(string _sWHERE)
        {
            var _sSql = string.Empty;
            DataTable _dt = null;

            _sSql = "SELECT";
            _sSql += " c.han_delivery_seq,";
            _sSql += " c.han_delivery_code,";
            _sSql += " dc.name AS han_delivery_name,";
            _sSql += " c.code AS ccode, c.comp_name,";
            _sSql += " d.pcode, p.code1 AS pcode1, p.code2 AS pcode2, d.pname, d.pnorm,";
            _sSql += " SUM(d.qty) AS qty, SUM(d.out_tot_qty) AS out_tot_qty";
            _sSql += _sWHERE;
            _sSql += " GROUP BY";
            _sSql += " c.han_delivery_code, c.han_delivery_seq, c.code, c.comp_name, dc.name, d.pcode, p.code1, p.code2, d.pname, d.pnorm";
            _sSql += " ORDER BY c.han_delivery_seq, dc.name, c.comp_name";

            _dt = GVar.Db.GetDataTable(_sSql);
            // With no route rows, m_dtTable4 keeps only its base columns and the grid shows the
            // plain product totals.
            if (_dt == null) { return; }
            if (_dt.Rows.Count == 0) { return; }

            DataView _dv = new DataView(_dt);
            // ToTable(true, …) keeps distinct route code/name pairs in first-seen order, which
            // follows the query's ORDER BY on han_delivery_seq.
            DataTable _dt_call = _dv.ToTable(true, new string[] { "han_delivery_code", "han_delivery_name" });
            if (_dt_call == null) { return; }
            if (_dt_call.Rows.Count == 0) { return; }

            // The highlight style is optional. When found, it is applied only to the route total
            // columns, not to the per-customer columns.
            var _style = Application.Current.TryFindResource("MjDataGrid_PointCellStyle") as Style;

            foreach (DataRow _dr in _dt_call.Rows)
            {
                var col = new DevExpress.Xpf.Grid.GridColumn();
                col.Header = _dr["han_delivery_name"].ToString();
                col.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                col.FieldName = "deliy_" + _dr["han_delivery_code"].ToString();
                col.Name = "deliy_" + _dr["han_delivery_code"].ToString();
                col.Width = 70;
                if (_style != null) col.CellStyle = _style;
                dataGrid4.Columns.Add(col);

                dataGrid4.SetColumnTypeNumber("deliy_" + _dr["han_delivery_code"].ToString(), GVar.ConfigDB.OptQtyDecNum, false, false, true);

                // Grid column and DataTable column share the same name. The default DBNull leaves
                // a cell empty when that product had nothing on the route.
                DataColumn _dc = new DataColumn("deliy_" + _dr["han_delivery_code"].ToString(), Type.GetType("System.Double"));
                _dc.DefaultValue = DBNull.Value;
                m_dtTable4.Columns.Add(_dc);

                // Collects this route's detail rows, one per customer and product.
                DataRow[] _drs = _dt.Select(" han_delivery_code = " + _dr["han_delivery_code"].ToString());
                if (_drs.Length != 0)
                {
                    // A small route/customer table is built so that the distinct pass below lists
                    // each customer once, even though the detail has a row per product.
                    var _dtTabel = new DataTable();
                    _dtTabel.Columns.Add("han_delivery_code", typeof(Int32));
                    _dtTabel.Columns.Add("han_delivery_name", typeof(String));
                    _dtTabel.Columns.Add("ccode", typeof(Int32));
                    _dtTabel.Columns.Add("comp_name", typeof(String));

                    foreach (DataRow _dr_sub in _drs)
                    {
                        _dtTabel.Rows.Add(new object[] { _dr_sub["han_delivery_code"],
                            _dr_sub["han_delivery_name"],
                            _dr_sub["ccode"],
                            _dr_sub["comp_name"] });
                    }

                    DataView _dv_sub = new DataView(_dtTabel);
                    _dv_sub.Sort = "comp_name ASC";

                    // With a sort set, ToTable emits rows in the view's order, so the customer
                    // columns appear alphabetically by comp_name.
                    DataTable _dt_sub_call = _dv_sub.ToTable(true, new string[] { "han_delivery_code", "han_delivery_name", "ccode", "comp_name" });
                    foreach (DataRow _dr_sub_call in _dt_sub_call.Rows)
                    {
                        // Joining the route code and the customer code keeps the column name
                        // unique per customer within a route, e.g. route 3 and customer 7 give
                        // "deliy_3_7".
                        string _sComp = "deliy_" + _dr_sub_call["han_delivery_code"].ToString() + "_" + _dr_sub_call["ccode"].ToString();

                        var col_sub = new DevExpress.Xpf.Grid.GridColumn();
                        col_sub.Header = _dr_sub_call["comp_name"].ToString();
                        col_sub.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                        col_sub.FieldName = _sComp;
                        col_sub.Name = _sComp;
                        col_sub.Width = 70;
                        dataGrid4.Columns.Add(col_sub);

                        dataGrid4.SetColumnTypeNumber(_sComp, GVar.ConfigDB.OptQtyDecNum, false, false, true);

                        DataColumn _dc_sub = new DataColumn(_sComp, Type.GetType("System.Double"));
                        _dc_sub.DefaultValue = DBNull.Value;
                        m_dtTable4.Columns.Add(_dc_sub);
                    }
                }
            }

            // Each detail row adds its quantity to the product's route total and sets its customer
            // cell. For example, if deliy_3 already holds 5 and the next row for customer 8 has 2,
            // deliy_3 becomes 7 and deliy_3_8 becomes 2.
            double _dBox = 0, _dOut_box_tot_qty = 0;
            foreach (DataRow _dr in _dt.Rows)
            {
                // Only the first row with the matching pcode is updated. A product missing from
                // m_dtTable4 is skipped.
                DataRow[] _drs = m_dtTable4.Select(" pcode = " + _dr["pcode"].ToString());
                if (_drs.Length != 0)
                {
                    string _sHeader = "deliy_" + _dr["han_delivery_code"].ToString();
                    string _sComp = "deliy_" + _dr["han_delivery_code"].ToString() + "_" + _dr["ccode"].ToString();

                    _dBox = GMod.ConvertDbToDouble(_drs[0][_sHeader]);
                    _dOut_box_tot_qty = GMod.ConvertDbToDouble(_dr["out_tot_qty"]);
                    _drs[0][_sHeader] = _dBox + _dOut_box_tot_qty;
                    _drs[0][_sComp] = _dOut_box_tot_qty;
                }
            }
        }

        /// <summary>
        /// The same flow as tab 3 but with route total columns only, no per-customer columns and no
        /// highlight style.
        /// </summary>
        private void RefreshSheet_5(string _sWHERE, string _sWHERE_D)
        {
            m_dtTable5 = null;
            dataGrid5.ItemsSource = null;
            dataview5.FormatConditions.Clear();

            dataGrid5.Columns.BeginUpdate();
            for (int i = dataGrid5.Columns.Count - 1; i > 5; i--)
            {
                dataGrid5.Columns.RemoveAt(i);
            }
            dataGrid5.Columns.EndUpdate();

            var _sSql = string.Empty;

            _sSql = "SELECT";
            _sSql += " d.pcode, p.code1 AS pcode1, p.code2 AS pcode2, d.pname, d.pnorm,";
            _sSql += " SUM(d.qty) AS qty, SUM(d.out_tot_qty) AS out_tot_qty ";
            _sSql += _sWHERE;
            _sSql += " GROUP BY";
            _sSql += " d.pcode, p.code1, p.code2, d.pname, d.pnorm";
            _sSql += " ORDER BY d.pname, d.pnorm";

            if (m_dtTable5 != null) m_dtTable5.Dispose();
            m_dtTable5 = GVar.Db.GetDataTable(_sSql);

            dataview5.FormatConditions.Clear();

            dataGrid5.Columns.BeginUpdate();
            AddColDeliyeryTable5(_sWHERE_D);
            dataGrid5.Columns.EndUpdate();

            dataGrid5.ItemsSource = m_dtTable5;
            dataGrid5.View.Focus();
        }

        private void AddColDeliyeryTable5(string _sWHERE)
        {
            var _sSql = string.Empty;
            DataTable _dt = null;

            _sSql = "SELECT";
            _sSql += " c.han_delivery_seq,";
            _sSql += " c.han_delivery_code,";
            _sSql += " dc.name AS han_delivery_name,";
            _sSql += " d.pcode, p.code1 AS pcode1, p.code2 AS pcode2, d.pname, d.pnorm,";
            _sSql += " SUM(d.qty) AS qty, SUM(d.out_tot_qty) AS out_tot_qty";
            _sSql += _sWHERE;
            _sSql += " GROUP BY";
            _sSql += " c.han_delivery_code, c.han_delivery_seq, dc.name, d.pcode, p.code1, p.code2, d.pname, d.pnorm";
            _sSql += " ORDER BY c.han_delivery_seq, dc.name";

            _dt = GVar.Db.GetDataTable(_sSql);
            if (_dt == null) { return; }
            if (_dt.Rows.Count == 0) { return; }

            DataView _dv = new DataView(_dt);
            // Distinct route code/name pairs, in the query's route-sequence order, become one
            // column each.
            DataTable _dt_call = _dv.ToTable(true, new string[] { "han_delivery_code", "han_delivery_name" });
            if (_dt_call == null) { return; }
            if (_dt_call.Rows.Count == 0) { return; }

            foreach (DataRow _dr in _dt_call.Rows)
            {
                var col = new DevExpress.Xpf.Grid.GridColumn();
                col.Header = _dr["han_delivery_name"].ToString();
                col.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                col.FieldName = "deliy_" + _dr["han_delivery_code"].ToString();
                col.Name = "deliy_" + _dr["han_delivery_code"].ToString();
                col.Width = 70;
                dataGrid5.Columns.Add(col);

                dataGrid5.SetColumnTypeNumber("deliy_" + _dr["han_delivery_code"].ToString(), GVar.ConfigDB.OptQtyDecNum, false, false, true);

                DataColumn _dc = new DataColumn("deliy_" + _dr["han_delivery_code"].ToString(), Type.GetType("System.Double"));
                _dc.DefaultValue = DBNull.Value;
                m_dtTable5.Columns.Add(_dc);
            }

            // Grouped by route and product without the customer, so each route/product pair
            // normally appears once and the quantity is assigned rather than added.
            foreach (DataRow _dr in _dt.Rows)
            {
                DataRow[] _drs = m_dtTable5.Select(" pcode = " + _dr["pcode"].ToString());
                if (_drs.Length != 0)
                {
                    _drs[0]["deliy_" + _dr["han_delivery_code"].ToString()] = _dr["out_tot_qty"];
                }
            }
        }

        /// <summary>
        /// Rows per customer, route and product. The ORDER BY follows the merge order set in
        /// InitSpread6, so equal adjacent values merge.
        /// </summary>
        private void RefreshSheet_6(string _sWHERE)
        {
            m_dtTable6 = null;
            dataGrid6.ItemsSource = null;

            var _sSql = string.Empty;

            _sSql = "SELECT";
            _sSql += " c.comp_name, dc.name AS delivery_name, c.han_delivery_seq, d.pcode,";
            _sSql += " p.code1 as pcode1, p.code2 as pcode2, p.prod_cate_code, p.pce_bcode1,";
            _sSql += " d.pname, d.pnorm, SUM(d.qty) AS qty, SUM(d.out_tot_qty) AS out_tot_qty";
            _sSql += _sWHERE;
            _sSql += " GROUP BY";
            _sSql += " c.comp_name, dc.name, c.han_delivery_seq, d.pcode, d.pcode, p.code1, p.code2, p.prod_cate_code, p.pce_bcode1, d.pname, d.pnorm";
            _sSql += " ORDER BY c.han_delivery_seq, dc.name, c.comp_name, p.prod_cate_code, d.pname, d.pnorm";

            if (m_dtTable6 != null) m_dtTable6.Dispose();
            m_dtTable6 = GVar.Db.GetDataTable(_sSql);

            AddColTable(m_dtTable6);
            SetCategoryDT(m_dtTable6);

            m_dtTable6.AcceptChanges();

            dataGrid6.ItemsSource = m_dtTable6;
            dataGrid6.View.Focus();
        }

        /// <summary>
        /// Orders are linked to schedules with a LEFT JOIN. IFNULL turns a missing schedule name
        /// into an empty string, so orders without a schedule group together. Rows are ordered by
        /// product first, to match the product merge in InitSpread7.
        /// </summary>
        private void RefreshSheet_7(string _sWHERE)
        {
            m_dtTable7 = null;
            dataGrid7.ItemsSource = null;

            var _sSql = string.Empty;

            _sSql = "SELECT";
            _sSql += " c.comp_name,";
            _sSql += " dc.name AS delivery_name,";
            _sSql += " c.han_delivery_seq,";
            _sSql += " IFNULL(sm.name, '') AS sm_name,";
            _sSql += " d.pcode, p.code1 AS pcode1,";
            _sSql += " p.code2 AS pcode2, p.prod_cate_code, p.pce_bcode1, d.pname, d.pnorm,";
            _sSql += " SUM(d.qty) AS qty, SUM(d.out_tot_qty) AS out_tot_qty";
            _sSql += _sWHERE;
            _sSql += " GROUP BY";
            _sSql += " c.comp_name, dc.name,";
            _sSql += " c.han_delivery_seq, IFNULL(sm.name, ''), d.pcode, d.pcode, p.code1,";
            _sSql += " p.code2, p.prod_cate_code, p.pce_bcode1, d.pname, d.pnorm";
            _sSql += " ORDER BY d.pname, d.pnorm, dc.name, c.comp_name, IFNULL(sm.name,'')";

            if (m_dtTable7 != null) m_dtTable7.Dispose();
            m_dtTable7 = GVar.Db.GetDataTable(_sSql);

            m_dtTable7.AcceptChanges();
            dataGrid7.ItemsSource = m_dtTable7;
            dataGrid7.View.Focus();
        }

        /// <summary>
        /// Returns a tail starting with " FROM" that callers insert between their SELECT list and
        /// GROUP BY. The flags add the route-category join and the schedule left join. Each combo
        /// filter applies only when its index is above 0, skipping the "ALL" item. The date is
        /// formatted to yyyy-MM-dd first; the format inside the template has no effect on a string
        /// argument.
        /// </summary>
        private string GetCommonWhere(Boolean _bDeliveryYn = false, Boolean _bSchedulesYn = false)
        {
            string _sSql = string.Empty;
            #region WHERE문 설정하기

            _sSql = " FROM sale_ord_m AS m";
            _sSql += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx";
            _sSql += " INNER JOIN customers AS c ON m.ccode = c.code";
            _sSql += " INNER JOIN product_m AS p ON d.pcode = p.code";
            _sSql += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";
            if (_bDeliveryYn)
            {
                // An inner join: customers without a matching route category drop out of tabs 3 to
                // 6.
                _sSql += " INNER JOIN han_delivery_category AS dc ON c.han_delivery_code = dc.code";
            }

            // Limits customers to those linked from the login user's office in ocustlink.
            _sSql += " INNER JOIN (";
            _sSql += " SELECT a.ccode FROM ocustlink AS a";
            _sSql += " WHERE";
            _sSql += " a.ocode_from = " + GVar.LoginUser.OfficeCode;
            _sSql += " ) AS o ON c.code = o.ccode";
            if (_bSchedulesYn)
            {
                // A left join, so orders with no schedule still appear in tab 6.
                _sSql += " LEFT JOIN han_schedules_ord_m AS sm ON m.s_nidx = sm.nidx";
            }

            // 조건 : 출고일
            _sSql += string.Format(" WHERE m.deliverydate = '{0:yyyy-MM-dd}'", dtpDate.DateTime.ToString("yyyy-MM-dd"));

            // 조건 : 거래처
            if (cmbAffCcode.SelectedIndex > 0)
                _sSql += " AND m.ccode = " + cmbAffCcode.SelectedValue.ToString();

            // 조건 : 스케줄
            if (cmbSCHcode.SelectedIndex > 0)
                _sSql += " AND m.s_nidx = " + cmbSCHcode.SelectedValue.ToString();

            // 조건 : 배송조건
            if (cmbDeliveryCode.SelectedIndex > 0)
                _sSql += " AND c.han_delivery_code = " + cmbDeliveryCode.SelectedValue.ToString();

            // 조건 : 상품(단일)
            if (fbProduct_C.ResultMutiCode == "" || fbProduct_C.ResultMutiCode == null)
            {
                // A single product selects on its code when that code parses above 0. Otherwise a
                // typed name is matched with LIKE.
                if (fbProduct_C.Code != string.Empty && int.Parse(fbProduct_C.Code) > 0)
                {
                    _sSql += " AND p.code = " + fbProduct_C.Code;
                }
                else if (fbProduct_C.Text != string.Empty)
                {
                    // Backslashes and single quotes are doubled inside the literal. No wildcards
                    // are added, so the match is exact unless the user typed % or _.
                    _sSql += " AND p.name LIKE '" + fbProduct_C.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
                }
            }
            else
            {
                // The multi-select result is appended right after "p.code", so it must already
                // carry its own operator and operand.
                _sSql += string.Format(" AND p.code {0}", fbProduct_C.ResultMutiCode);
            }

            // 조건 : 상품분류별 그룹
            if (cmbProdCate.SelectedIndex > 0)
                _sSql += " AND pc.code2 LIKE '" + cmbProdCate.SelectedValue?.ToString() + "%'";
            // The prefix LIKE above makes a category match its own code2 and every code2 that
            // begins with it. For the two group combos, the helper's string is appended after the
            // column name and must supply the operator.
            if (cmbProductGroup1.SelectedItems.Count > 0)
                _sSql += string.Format(" AND p.prod_cate_code2 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1));
            if (cmbProductGroup2.SelectedItems.Count > 0)
                _sSql += string.Format(" AND p.prod_cate_code3 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2));

            #endregion

            // Callers append their GROUP BY and ORDER BY right after this text.
            return _sSql;
        }
        #endregion

    }
}

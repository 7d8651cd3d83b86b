/*
 * Sets up the shop-mall management screen and turns user actions into queries and edits. The
 * InitSpread_* methods style the customer, product, order, print and invoice grids from the
 * m_cfgGrids entries, set number formats from the configured decimal counts, and hide or restyle
 * columns based on permission, database user and an add-on flag. The filter combos save their
 * choice into m_cfgForm and then click btnQuery. Enter keys and left double-clicks click btnEdit.
 * myTabCtrl.SelectedIndex is the shared key: 0 customers, 1 products, 2 orders, 3 open, 4 invoice,
 * used for both header sizing and RefreshSheetMain.
 */
using System;
using System.Data;
using MjLib;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using DevExpress.Data;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using DevExpress.XtraReports.UI;
using J3Main.Modules;
using J3Main.DbObject;

namespace J3Main
{
    public partial class ShopMallManageUC : MdiChildCommon
    {
        #region 화면구성 초기화 ➡ 그리드초기화, 콤보박스초기화, 폼컨트롤 설정⬇
        /// <summary>
        /// 회원관리 구성 초기화
        /// </summary>
        private void InitSpread_Cust()
        {
            // Applies the first stored grid configuration with the normal style and sum summaries,
            // before any columns are adjusted.
            dataGrid_Cust.SetMjStyle(m_cfgGrids[0], this,
                MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.SUM);

            // Creator and updater columns each get their own employee list, filled by a separate
            // call against GVar.Db.
            cmbColC_DataCreator.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColC_DataUpdater.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // Point columns use the configured count of amount decimal places.
            dataGrid_Cust.SetColumnTypeNumber("cur_pt", GVar.ConfigDB.OptAmtDecNum, false);
            dataGrid_Cust.SetColumnTypeNumber("cur_point", GVar.ConfigDB.OptAmtDecNum, false);
        }

        /// <summary>
        /// 상품관리 구성 초기화
        /// </summary>
        private void InitSpread_Prod()
        {
            dataGrid_Prod.SetMjStyle(m_cfgGrids[1], this,
                MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.SUM);

            cmbColP_DataCreator.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColP_DataUpdater.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // Sale and buy prices use the price decimal count and pass true; the quantity column
            // uses the quantity decimal count and passes false.
            dataGrid_Prod.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid_Prod.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid_Prod.SetColumnTypeNumber("jqty", GVar.ConfigDB.OptQtyDecNum, false);

            // Hiding the column and removing it from the column chooser together means a user
            // without the buy-price permission cannot bring it back from the grid.
            if (!GVar.Auth.IsShowBuyPrice) // 원가표시권한 없음
            {
                dataGrid_Prod.Columns.GetColumnByFieldName("buyprice").Visible = false;
                dataGrid_Prod.Columns.GetColumnByFieldName("buyprice").ShowInColumnChooser = false;
            }

            // The four type column headers come from GetShopTypeRepName with indexes 1 to 4, in
            // matching order.
            colP_p_type1.Header = ProductTable.GetShopTypeRepName(1);
            colP_p_type2.Header = ProductTable.GetShopTypeRepName(2);
            colP_p_type3.Header = ProductTable.GetShopTypeRepName(3);
            colP_p_type4.Header = ProductTable.GetShopTypeRepName(4);
        }

        /// <summary>
        /// 주문관리 구성 초기화
        /// </summary>
        private void InitSpread_Ord()
        {
            dataGrid_Ord.SetMjStyle(m_cfgGrids[2], this,
                MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.SUM);

            #region 콤보박스

            // The delivery company combo gets the fixed courier table from GetDeliDataTable,
            // including its leading blank row.
            cmbDeliCompany.ItemsSource = GetDeliDataTable();
            #endregion

            //숫자
            dataGrid_Ord.SetColumnTypeNumber("p_cnt", GVar.ConfigDB.OptQtyDecNum, false);
            dataGrid_Ord.SetColumnTypeNumber("cart_price", GVar.ConfigDB.OptAmtDecNum, false);
            dataGrid_Ord.SetColumnTypeNumber("deli_price", GVar.ConfigDB.OptAmtDecNum, false);
            dataGrid_Ord.SetColumnTypeNumber("deli_price2", GVar.ConfigDB.OptAmtDecNum, false);
            dataGrid_Ord.SetColumnTypeNumber("pay_price", GVar.ConfigDB.OptAmtDecNum, false);
            dataGrid_Ord.SetColumnTypeNumber("use_point", GVar.ConfigDB.OptAmtDecNum, false);
            dataGrid_Ord.SetColumnTypeNumber("deposit_price", GVar.ConfigDB.OptAmtDecNum, false);
            dataGrid_Ord.SetColumnTypeNumber("diff_amt", GVar.ConfigDB.OptAmtDecNum, false);

            // For every database user except the three listed, the prepaid deposit, delivery
            // message and visit day/time columns are hidden and left out of the column chooser.
            if (GVar.Db.DbUser != "shop0936" && GVar.Db.DbUser != "forforeigner" && GVar.Db.DbUser != "nsbtest")
            {
                dataGrid_Ord.Columns.GetColumnByFieldName("use_predeposit").Visible = false;
                dataGrid_Ord.Columns.GetColumnByFieldName("use_predeposit").ShowInColumnChooser = false;
                dataGrid_Ord.Columns.GetColumnByFieldName("delivery_msg").Visible = false;
                dataGrid_Ord.Columns.GetColumnByFieldName("delivery_msg").ShowInColumnChooser = false;
                dataGrid_Ord.Columns.GetColumnByFieldName("visit_day").Visible = false;
                dataGrid_Ord.Columns.GetColumnByFieldName("visit_day").ShowInColumnChooser = false;
                dataGrid_Ord.Columns.GetColumnByFieldName("visit_time").Visible = false;
                dataGrid_Ord.Columns.GetColumnByFieldName("visit_time").ShowInColumnChooser = false;
            }

            // This is the exact complement of the previous condition, so each user gets exactly
            // one of the two column setups.
            if (GVar.Db.DbUser == "shop0936" || GVar.Db.DbUser == "forforeigner" || GVar.Db.DbUser == "nsbtest")
            {
                dataGrid_Ord.SetColumnTypeNumber("use_predeposit", GVar.ConfigDB.OptAmtDecNum, false);

                // The header becomes a plain string here, which matters for the color step below:
                // that step only works on a TextBlock header.
                dataGrid_Ord.Columns.GetColumnByFieldName("transport_msg").Header = "배송메모(샘플몰)";

                string fieldName = "delivery_msg";

                var columnByFieldName = dataGrid_Ord.Columns.GetColumnByFieldName(fieldName);
                // The red color is applied only when the column exists and its header object is a
                // TextBlock; otherwise nothing changes.
                if (columnByFieldName != null)
                {
                    var textBlock = columnByFieldName.Header as TextBlock;

                    if (textBlock != null)
                    {
                        textBlock.Foreground = System.Windows.Media.Brushes.Red;
                    }
                }

                // Same guarded pattern as above, coloring the transport message header blue only
                // when it is a TextBlock.
                var transportColumnByFieldName = dataGrid_Ord.Columns.GetColumnByFieldName("transport_msg");
                if (transportColumnByFieldName != null)
                {
                    var transportTextBlock = transportColumnByFieldName.Header as TextBlock;

                    if (transportTextBlock != null)
                    {
                        transportTextBlock.Foreground = System.Windows.Media.Brushes.Blue;
                    }
                }


            }

            // When the add-on flag is off, the sending office column is made visible and offered
            // in the column chooser.
            if (GVar.ConfigDB.AddonZalletra563Yn == false)
            {
                dataGrid_Ord.Columns.GetColumnByFieldName("send_office_name").Visible = true;
                dataGrid_Ord.Columns.GetColumnByFieldName("send_office_name").ShowInColumnChooser = true;
            }




        }

        private void InitSpread_OrdPrint()
        {
            // Uses the same stored grid configuration index (2) as the order grid, then formats
            // quantity with the quantity decimal count.
            dataGrid_OrdPrint.SetMjStyle(m_cfgGrids[2], this,
                MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.SUM);

            //숫자
            dataGrid_OrdPrint.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false);
        }

        private void InitSpread_ProdOrdPrint()
        {
            // Also uses configuration index 2. Quantity, price and total amount are formatted,
            // with group sums for all three.
            dataGrid_ProdOrdPrint.SetMjStyle(m_cfgGrids[2], this,
                MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.SUM);

            //숫자
            dataGrid_ProdOrdPrint.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false);
            dataGrid_ProdOrdPrint.SetColumnTypeNumber("price", GVar.ConfigDB.OptAmtDecNum, false);
            dataGrid_ProdOrdPrint.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false);

            //그룹핑 합계
            dataGrid_ProdOrdPrint.AddGroupSummary("qty", GVar.ConfigDB.OptQtyDecNum);
            // Group summaries are added per grouped section; only the total amount also gets a
            // grand total sum below.
            dataGrid_ProdOrdPrint.AddGroupSummary("price", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_ProdOrdPrint.AddGroupSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum);

            //전체합계
            dataGrid_ProdOrdPrint.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum, SummaryItemType.Sum);
        }

        private void InitSpread_Invoice1()
        {
            // The invoice grid uses configuration index 3.
            dataGrid_Invoice1.SetMjStyle(m_cfgGrids[3], this,
                MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.SUM);

            //숫자
            dataGrid_Invoice1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false);

            //특정 쇼핑몰이 아닌경우
            if (GVar.Db.DbUser != "shop0936" && GVar.Db.DbUser != "forforeigner")
            {
                // Only two database users keep the delivery type column; for all others it is
                // hidden and removed from the chooser.
                dataGrid_Invoice1.Columns.GetColumnByFieldName("delivery_type").Visible = false;
                dataGrid_Invoice1.Columns.GetColumnByFieldName("delivery_type").ShowInColumnChooser = false;
            }
        }
        #endregion

        #region 보기구성 설정 ➡ 지사, 회원구분, 주문상태, 결제구분, 배송구분⬇
        /// <summary>
        /// 지사 선택
        /// </summary>
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection change with no removed item, such as the very first selection, returns
            // without re-running the query.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Any real office change re-runs the query by clicking btnQuery.
            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        #region 콤보박스 아이템⬇
        /// <summary>
        /// Returns a two-column table (name, code) built entirely from literal rows, so the
        /// database only echoes the values back. There are 16 rows: a blank first row, followed by
        /// courier names whose name and code are identical.
        /// </summary>
        private DataTable GetDeliDataTable()
        {
            string query = string.Empty;

            // Each SELECT uses the one-row DUAL table, and UNION ALL keeps the rows in the order
            // written. Every segment except the last must end with UNION ALL.
            query = "SELECT '' AS name" + ", '' AS code";
            query += " FROM DUAL UNION ALL";
            query += " SELECT '자체배송' AS name" + ", '자체배송' AS code";
            query += " FROM DUAL UNION ALL";
            query += " SELECT '경동택배' AS name" + ", '경동택배' AS code";
            query += " FROM DUAL UNION ALL";
            query += " SELECT '대신택배' AS name" + ", '대신택배' AS code";
            query += " FROM DUAL UNION ALL";
            query += " SELECT '동부택배' AS name" + ", '동부택배' AS code";
            query += " FROM DUAL UNION ALL";
            query += " SELECT '로젠택배' AS name" + ", '로젠택배' AS code";
            query += " FROM DUAL UNION ALL";
            query += " SELECT '우체국' AS name" + ", '우체국' AS code";
            query += " FROM DUAL UNION ALL";
            query += " SELECT '이노지스택배' AS name" + ", '이노지스택배' AS code";
            query += " FROM DUAL UNION ALL";
            query += " SELECT '한진택배' AS name" + ", '한진택배' AS code";
            query += " FROM DUAL UNION ALL";
            query += " SELECT '현대택배' AS name" + ", '현대택배' AS code";
            query += " FROM DUAL UNION ALL";
            query += " SELECT 'CJ대한통운' AS name" + ", 'CJ대한통운' AS code";
            query += " FROM DUAL UNION ALL";
            query += " SELECT 'CVSnet편의점택배' AS name" + ", 'CVSnet편의점택배' AS code";
            query += " FROM DUAL UNION ALL";
            query += " SELECT 'KG옐로우캡택배' AS name" + ", 'KG옐로우캡택배' AS code";
            query += " FROM DUAL UNION ALL";
            query += " SELECT 'KGB택배' AS name" + ", 'KGB택배' AS code";
            query += " FROM DUAL UNION ALL";
            query += " SELECT 'KGBKG로지스' AS name" + ", 'KGBKG로지스' AS code";
            query += " FROM DUAL UNION ALL";
            query += " SELECT '롯데택배' AS name" + ", '롯데택배' AS code";
            query += " FROM DUAL";

            // The finished literal query is run through GVar.Db, so filling the combo costs one
            // database round trip.
            return GVar.Db.GetDataTable(query);
        }
        #endregion

        #region 상단 탭 변경할때에 따라 아래 버튼 보이기 여부
        private void myTabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Tab index 3 calls OpenShopOpen before the headers are resized; the other tabs only
            // resize.
            if (myTabCtrl.SelectedIndex == 3)
            {
                OpenShopOpen();
            }

            SetTabCtrlSize();
        }

        /// <summary>
        /// DOCK 시행이 안되어서 비지니스 로직에서 사이즈 변경
        /// </summary>
        private void SetTabCtrlSize()
        {
            // The selected tab's header is set to 50 and the rest to 30. For example, index 2
            // gives TabOrder 50 and the other four 30. An index outside 0–4 leaves the heights as
            // they are.
            switch (myTabCtrl.SelectedIndex)
            {
                case 0:
                    TabCust.Height = 50;
                    TabProd.Height = 30;
                    TabOrder.Height = 30;
                    TabOpen.Height = 30;
                    TabInvoice.Height = 30;
                    break;
                case 1:
                    TabCust.Height = 30;
                    TabProd.Height = 50;
                    TabOrder.Height = 30;
                    TabOpen.Height = 30;
                    TabInvoice.Height = 30;
                    break;
                case 2:
                    TabCust.Height = 30;
                    TabProd.Height = 30;
                    TabOrder.Height = 50;
                    TabOpen.Height = 30;
                    TabInvoice.Height = 30;
                    break;
                case 3:
                    TabCust.Height = 30;
                    TabProd.Height = 30;
                    TabOrder.Height = 30;
                    TabOpen.Height = 50;
                    TabInvoice.Height = 30;
                    break;
                case 4:
                    TabCust.Height = 30;
                    TabProd.Height = 30;
                    TabOrder.Height = 30;
                    TabOpen.Height = 30;
                    TabInvoice.Height = 50;
                    break;
                default:
                    break;
            }
        }

        private void SetTabCtrl()
        {
        }
        #endregion

        #region 회원관리 컨트롤 이벤트⬇
        private void cmbPerBizType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips selections with nothing removed. Otherwise it saves the member-type index as a
            // string and re-queries.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            m_cfgForm.SetValue("쇼핑몰관리_회원구분", cmbPerBizType.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbCustCateCode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // When a category value is selected, its value is saved. When SelectedValue is null,
            // the existing stored value is written back, or "-1" if there is none, so the key
            // still holds a value.
            if (cmbCustCateCode.SelectedValue != null)
            {
                m_cfgForm.SetValue("쇼핑몰관리_회원분류변경", cmbCustCateCode.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("쇼핑몰관리_회원분류변경", m_cfgForm.GetValue("쇼핑몰관리_회원분류변경", "-1"));
            }

            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbCustCate2Code_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // The same save-or-keep rule as the first category combo, applied to the second
            // category key.
            if (cmbCustCate2Code.SelectedValue != null)
            {
                m_cfgForm.SetValue("쇼핑몰관리_회원분류2변경", cmbCustCate2Code.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("쇼핑몰관리_회원분류2변경", m_cfgForm.GetValue("쇼핑몰관리_회원분류2변경", "-1"));
            }

            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbCustCate3Code_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // The same save-or-keep rule, applied to the third category key.
            if (cmbCustCate3Code.SelectedValue != null)
            {
                m_cfgForm.SetValue("쇼핑몰관리_회원분류3변경", cmbCustCate3Code.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("쇼핑몰관리_회원분류3변경", m_cfgForm.GetValue("쇼핑몰관리_회원분류3변경", "-1"));
            }

            ControlsUtil.PerformClick(btnQuery);
        }

        private void txtFind_Cust_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the search box runs the query and marks the key handled so it goes no
            // further.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void btnFindSetup_Cust_Click(object sender, RoutedEventArgs e)
        {
            // Opens the customer find-setup dialog anchored to its button and centered
            // horizontally.
            m_FindSetupWindow_Cust.ShowDialog(btnFindSetup_Cust, HorizontalAlignment.Center);
        }

        /// <summary>
        /// 숨김자료
        /// </summary>
        private void cmbHideData_Cust_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Saves the hidden-data choice by index, not by value, then re-queries.
            m_cfgForm.SetValue("쇼핑몰관리_회원숨김자료조건변경", cmbHideData_Cust.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        private void dataGrid_Cust_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the customer grid clicks btnEdit, and the key is marked handled.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnEdit);

                e.Handled = true;
            }
        }

        private void dataview_cust_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click opens the edit action; other buttons are ignored.
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            ControlsUtil.PerformClick(btnEdit);
        }
        #endregion

        #region 상품관리 컨트롤 이벤트⬇
        private void cmbProduct_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Also returns when the combo has no items, so a selection event while the list is
            // empty saves nothing and runs no query.
            if (e.RemovedItems.Count == 0 || cmbProduct.Items.Count == 0)
            {
                return;
            }

            // Saves the selected product value, or when it is null rewrites the stored value with
            // "-1" as the default.
            if (cmbProduct.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProduct", cmbProduct.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbProduct", m_cfgForm.GetValue("cmbProduct", "-1"));
            }

            // Re-runs the query by raising the Click routed event on btnQuery directly.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbHideData.Items.Count == 0)
            {
                return;
            }

            // Checks SelectedValue but stores SelectedIndex. When the value is null, it keeps the
            // stored index, or "1" if none is saved.
            if (cmbHideData.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbHideData", cmbHideData.SelectedIndex.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbHideData", m_cfgForm.GetValue("cmbHideData", "1"));
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // Opens the category popup in search mode, owned by this control's Owner window.
            ProductCategoryPopUpWindow popUpWindow = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            popUpWindow.Owner = this.Owner;
            bool? isOpen = popUpWindow.ShowDialog();
            // Only a true dialog result applies the chosen code. Setting SelectedValue changes the
            // combo's selection, which can run the combo's SelectionChanged handler and its query.
            if (isOpen == true)
            {
                cmbProduct.SelectedValue = popUpWindow.Code2_Sub_Result;
            }
        }

        private void txtFind_Prod_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);

                e.Handled = true;
            }
        }

        private void btnFindSetup_Prod_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow_Prod.ShowDialog(btnFindSetup_Prod, HorizontalAlignment.Center);
        }

        private void dataGrid_Prod_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Here the key is marked handled before the edit click, unlike the customer grid; the
            // result is the same.
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                ControlsUtil.PerformClick(btnEdit);
            }
        }

        private void dataview_Prod_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }
            ControlsUtil.PerformClick(btnEdit);
        }
        #endregion

        #region 주문관리 컨트롤 이벤트⬇
        private void cmbOrdState_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Saves the order state index, re-queries, and then calls SetOrdButton so the buttons
            // follow the new state after the query.
            m_cfgForm.SetValue("쇼핑몰관리_주문상태", cmbOrdState.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);

            SetOrdButton();
        }

        private void cmbPayType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Saves the payment type index and re-queries.
            m_cfgForm.SetValue("쇼핑몰관리_결제구분", cmbPayType.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbSaleState_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Saves the full-payment filter index and re-queries.
            m_cfgForm.SetValue("쇼핑몰관리_완납여부", cmbSaleState.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbVisitTake_Ord_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Saves the delivery type filter index and re-queries.
            m_cfgForm.SetValue("쇼핑몰관리_배송구분", cmbVisitTake_Ord.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        private void txtFind_Ord_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);

                e.Handled = true;
            }
        }

        private void btnFindSetup_Ord_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow_Ord.ShowDialog(btnFindSetup_Ord, HorizontalAlignment.Center);
        }

        private void dataGrid_Ord_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // While a cell editor is open, Enter is left unhandled and passed to the editor,
                // so editing a cell does not trigger the edit action.
                if (dataGrid_Ord.View.ActiveEditor != null)
                {
                    return;
                }

                ControlsUtil.PerformClick(btnEdit);

                e.Handled = true;
            }
        }

        private void dataview_Ord_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            ControlsUtil.PerformClick(btnEdit);
        }

        private void dataview_Ord_GotFocus(object sender, RoutedEventArgs e)
        {
            // When the order table holds exactly one row, focusing the view opens its cell editor
            // right away, unless one is already open.
            if (m_dtTable_Ord != null && m_dtTable_Ord.Rows.Count == 1)
            {
                if (dataview_Ord.ActiveEditor == null)
                {
                    dataview_Ord.ShowEditor();
                }
            }
        }

        /// <summary>
        /// 주문화면 결제수단 INPUT 즉시 적용
        /// * 프로그램에서 DB 트리거로 UPDATE 하는 경우 GRID 이벤트 발생하지 않음.
        ///   트리거가 아닌 이쪽에서 저장처리하면 사용자가 수정하지 않을 수 있는 금액관련 값까지 변경되므로 OraDirect로 처리함.
        /// </summary>
        private void dataview_Ord_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            object newValue = e.Value;
            DataRow row = ((DataRowView)e.Row).Row;
            // Treats the change as a no-op when both values are the same reference (including both
            // null) or when the old value equals the new one.
            if (e.OldValue == newValue || (e.OldValue != null && e.OldValue.Equals(newValue)))
            {
                return;
            }
            // AcceptChanges makes the row's current values its original values and resets RowState
            // to Unchanged. A later save that looks for modified rows will therefore not pick up
            // this edit.
            row.AcceptChanges();
        }
        #endregion

        /// <summary>
        /// 상단탭에 선택된 시트의 현재 모드 조회
        /// </summary>
        private void RefreshSheetMain()
        {
            // Refreshes the sheet for the selected tab. Tab 3 refreshes nothing here, and indexes
            // outside 0–4 have no case.
            switch (myTabCtrl.SelectedIndex)
            {
                case 0: RefreshSheet_Cust(); break;
                case 1: RefreshSheet_Prod(); break;
                case 2: RefreshSheet_Ord(); break;
                case 3: break;
                case 4: RefreshSheet_Invoice(); break;
            }
        }
    }
}

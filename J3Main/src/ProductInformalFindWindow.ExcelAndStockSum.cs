/*
 * Event handlers and helpers for the product search window: most filter controls save their choice
 * into m_cfgForm and then raise a Click on btnQuery, so each change reruns the search with the
 * stored settings. CalculateStockQtyStSum writes per-product stock totals, summed from
 * stock_current for office m_iOcode, into the jqty_total column of the loaded m_helper.m_dtTable.
 * GetStorehousesType picks the storehouse in m_parms.Scode from a user setting. The remaining
 * handlers export the grid to Excel, invert or clear the grid selection, and open a context menu
 * and a stock dialog for set products.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors.Settings;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// ProductInformalFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    /// 고객기반 수정모듈은 POS,일반 검색하는 창을 별도로 운영...
    public partial class ProductInformalFindWindow : Window, IFindWindow
    {
        private void cmbMaker_pos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // btnMaker_S_pos_Click clears m_SearchMakerYn while it refills and reselects this
            // combo, so those changes made in code do not start a query.
            if (!m_SearchMakerYn)
                return;
            // An empty RemovedItems means a first selection rather than a change, and an empty
            // Items list means the combo has not been filled yet.
            if (e.RemovedItems.Count == 0 || cmbMaker_pos.Items.Count == 0)
                return;

            if (GVar.ConfigDB.AddonAskjay)
            {
                if (m_bIsTxtFindChanging) return;
            }

            if (cmbMaker_pos.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbMaker_pos", cmbMaker_pos.SelectedValue.ToString());
            }
            else
            {
                // With nothing selected, the stored value is written back unchanged, or "-1" if
                // none was stored.
                m_cfgForm.SetValue("cmbMaker_pos", m_cfgForm.GetValue("cmbMaker_pos", "-1"));
            }
            // Raising the Click event runs the same handler as a user click, so the query reads
            // the value just saved.
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// 제조사란 의 + 버튼 (제조사/단위 등록)
        /// </summary>
        private void btnMaker_S_pos_Click(object sender, RoutedEventArgs e)
        {
            ProductMakerManageWindow bWin = new ProductMakerManageWindow(ProductMakerOrUnit.MAKER_MANGE, true);
            
            bWin.Owner = this.Owner;
            if (bWin.ShowDialog() == true)
            {
                // The order matters: the flag goes off before Fill and the SelectedValue
                // assignment, and it comes back on only after RefreshSheet, so no extra query
                // fires in between.
                m_SearchMakerYn = false;
                FillComboBoxUtil.Fill(this.cmbMaker_pos, J3Main.DbObject.ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, this.cmbMaker_pos.SelectedValue);
                this.cmbMaker_pos.SelectedValue = bWin.Code_Result;
                m_cfgForm.SetValue("cmbMaker_pos", bWin.Code_Result.ToString());
                RefreshSheet(false);
                m_SearchMakerYn = true;
            }
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(this.dataGrid1, false);
        }

        private void chkBomShow_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkBomShow", chkBomShow.IsChecked.ToString());

            m_parms.IsBomShow = Convert.ToBoolean(m_cfgForm.GetValue("chkBomShow", false.ToString()));

            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Runs only with the AddonZalletra563Yn option on and when the loaded table has a
        /// jqty_total column to fill.
        /// </summary>
        private void CalculateStockQtyStSum(string _code = "")
        {
            // All three guards must pass before any database query is made, because there is
            // nowhere to write the totals without the table and the column.
            if (GVar.ConfigDB.AddonZalletra563Yn == false) return;

            if (m_helper.m_dtTable == null) return;

            if (!m_helper.m_dtTable.Columns.Contains("jqty_total")) return;

            RefreshSheetStockStSum(_code);
        }
        private void RefreshSheetStockStSum(string _code = "")
        {
            if (m_helper.m_dtTable == null) return;

            string strSql = string.Empty;

            strSql = "SELECT a.pcode, SUM(a.qty) AS qty";
            strSql += " FROM stock_current AS a";
            strSql += " WHERE 1 = 1";
            
            // The sum is always limited to the office in m_iOcode.
            strSql += " AND a.ocode = " + m_iOcode.ToString();

            // An empty _code sums every product; otherwise a non-numeric code returns with nothing
            // changed, and the parsed long is written back so only a number reaches the SQL.
            if (_code != "")
            {
                long lCode;
                if (!long.TryParse(_code, out lCode)) return;
                strSql += " AND a.pcode = " + lCode.ToString();
            }

            // Gives one row per product, e.g. two stock_current rows of 3 and 5 for pcode 10
            // become one row with qty 8.
            strSql += " GROUP BY a.pcode";
            
            DataTable tblResult = GVar.Db.GetDataTable(strSql);

            if (tblResult == null)
                return;

            try
            {
                // The primary key on pcode is needed for the Rows.Find lookups below.
                GVar.Db.CreateTablePrimaryKey(tblResult, "pcode");

                foreach (DataRow rowElement in m_helper.m_dtTable.Rows)
                {
                    // Only stock-managed rows are updated, and a row with no matching pcode keeps
                    // its old jqty_total.
                    if ((bool)rowElement["stock_mng_yn"])
                    {
                        DataRow rowResult = tblResult.Rows.Find(rowElement["code"]);

                        if (rowResult != null)
                        {
                            rowElement["jqty_total"] = rowResult["qty"];
                            // AcceptChanges keeps the written total from showing as a pending
                            // modification of the row.
                            rowElement.AcceptChanges();
                        }
                    }
                }

                tblResult.Dispose();
            }
            catch
            {
                tblResult.Dispose();
            }
        }

        private void cmbProdType_PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e)
        {
            // 선택항목 검색 일때만 저장
            if (e.CloseMode == DevExpress.Xpf.Editors.PopupCloseMode.Cancel)
                return;

            string delimiter = ",";
            // Joins the first column of each selected row, skipping empty values, e.g. "2,5"; a
            // null SelectedItems gives an empty string.
            string selected = string.Join(delimiter,
                this.cmbProdType.SelectedItems?.OfType<System.Data.DataRowView>()
                    .Select(drv => drv.Row[0]?.ToString())
                    .Where(s => !string.IsNullOrEmpty(s))
                    ?? System.Linq.Enumerable.Empty<string>());

            this.m_cfgForm.SetValue("제조관리_상품구분", selected);

            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void dataGrid1_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            DevExpress.Xpf.Grid.TableViewHitInfo viewInfo = this.dataview.CalcHitInfo(e.GetPosition(this.dataview));

            if (viewInfo != null)
            {
                // A negative RowHandle is not a data row; the menu opens only for rows whose
                // set_yn is "1".
                if (viewInfo.RowHandle >= 0 && (this.dataGrid1.GetRow(viewInfo.RowHandle) as System.Data.DataRowView).Row["set_yn"].ToString() == "1")
                {
                    System.Windows.Controls.ContextMenu gridCtx = this.FindResource("gridContextMenu") as System.Windows.Controls.ContextMenu;
                    if (gridCtx != null)
                    {
                        gridCtx.PlacementTarget = dataGrid1;
                        gridCtx.IsOpen = true;
                    }
                }
            }
        }

        private void MenuProductSetStockShow_Click(object sender, RoutedEventArgs e)
        {
            // Uses the focused row, which the right-click does not necessarily change.
            System.Data.DataRowView row = this.dataGrid1.GetFocusedRow() as System.Data.DataRowView;
            if (row == null) return;

            ProductSetStockViewDialog win = new ProductSetStockViewDialog(GMod.ConvertToInt(row.Row["code"]), -1, -1);
            win.Owner = this;

            win.ShowDialog();
        }
        private void GetStorehousesType()
        {
            m_bAllScodeUse = false;
            // The index comes from the ProductManageUC user setting, and int.Parse throws if the
            // stored text is not a number.
            int iSelctIndex = int.Parse(GMod.GetUserConfig("ProductManageUC", 1).GetValue("기본창고기준", "0"));
            string strSql = string.Empty;

            switch (iSelctIndex)
            {
                case 0: //사업장
                    // Takes the lowest storehouse code linked to the login office, or an empty
                    // string when there is none.
                    strSql = "select ifnull(min(scode),'') as scode from office_x_storehouse where ocode = " + GVar.LoginUser.OfficeCode.ToString();
                    break;
                case 1: //개인
                    strSql = "select scode from employees where code = " + GVar.LoginUser.UserCode.ToString();
                    break;
                case 2: //전체
                    // A storehouse already set is kept, and m_bAllScodeUse is set only with
                    // OptUseStockShare; a zero value takes the login user's storehouse and sets
                    // m_bAllScodeUse.
                    if (m_parms.Scode > 0)
                    {
                        if (GVar.ConfigDB.OptUseStockShare)
                            m_bAllScodeUse = true;
                        return;
                    }
                    else if (m_parms.Scode == 0)
                    {
                        m_parms.Scode = GVar.LoginUser.StoreHouseCode;
                        m_bAllScodeUse = true;
                    }
                    break;
            }

            // For the office and personal choices, the query result is used only when no
            // storehouse was set beforehand.
            if (iSelctIndex < 2 && m_parms.Scode == 0)
            {
                m_parms.Scode = GMod.ConvertToInt(GVar.Db.ExecuteScalar(strSql, false));
            }
        }

        private void btnTurn_Click(object sender, RoutedEventArgs e)
        {
            // Inverts the selection: with rows 0 to 4 and rows 1 and 3 selected, select all and
            // then unselect the saved handles, which leaves 0, 2 and 4 selected.
            int[] selectedRows = dataGrid1.GetSelectedRowHandles();
            dataGrid1.SelectAll();

            for (int i = 0; i < selectedRows.Length; i++)
            {
                dataGrid1.UnselectItem(selectedRows[i]);
            }
        }

        private void btnDeSelectAll_Click(object sender, RoutedEventArgs e)
        {
            dataGrid1.UnselectAll();
        }

        private void cmbProdCateGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same pattern as the maker combo, but without the m_SearchMakerYn check and the empty
            // Items check.
            if (e.RemovedItems.Count == 0)
                return;

            if (GVar.ConfigDB.AddonAskjay)
            {
                if (m_bIsTxtFindChanging) return;
            }

            if (cmbProdCateGroup1.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProdCateGroup1", cmbProdCateGroup1.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbProdCateGroup1", m_cfgForm.GetValue("cmbProdCateGroup1", "-1"));
            }

            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            // After the query, focus goes back to the grid view.
            this.dataGrid1.View.Focus();
        }

        private void cmbProdCateGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Works like the first category handler, under the cmbProdCateGroup2 key.
            if (e.RemovedItems.Count == 0)
                return;

            if (GVar.ConfigDB.AddonAskjay)
            {
                if (m_bIsTxtFindChanging) return;
            }

            if (cmbProdCateGroup2.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProdCateGroup2", cmbProdCateGroup2.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbProdCateGroup2", m_cfgForm.GetValue("cmbProdCateGroup2", "-1"));
            }

            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            this.dataGrid1.View.Focus();
        }
    }
}

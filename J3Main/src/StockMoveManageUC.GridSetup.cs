/*
 * Sets up the stock-move screen: InitControls loads the common form settings, fills the office,
 * storehouse and category combo boxes, then formats the grid through InitSpread. It then restores
 * the checkbox options and tab-stop order from m_cfgForm and applies user rights and add-on flags.
 * Combo boxes are filled in dependency order, because each storehouse list is built from an office
 * value chosen first. DoRefreshSheet empties the shared m_dtTable and reloads it through
 * RefreshSheet while showing a wait cursor.
 */
using System.Linq;

namespace J3Main
{
    /// <summary>
    /// StockMoveManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class StockMoveManageUC : MdiChildCommon
    {
        #region "[PRIVATE METHODS] 초기화 / 리프레쉬 등 함수"
        /// <summary>
        /// Returns false only when LoadedCommon fails, and it does so before any control is
        /// touched. Every other path ends by returning true.
        /// </summary>
        private bool InitControls()
        {
            if (!LoadedCommon(m_cfgForm))
            {
                return false;
            }

            Modules.FillComboBoxUtil.Fill(
                cmbProductCategory, DbObject.ProductCategoryTable.GetFillComboBoxData(true, -1), Modules.FillComboBoxUtil.TopItemType.ALL);
            Modules.FillComboBoxUtil.Fill(
                cmbOffice_in, DbObject.OfficesTable.GetFillComboBoxData(false, 0, string.Empty), Modules.FillComboBoxUtil.TopItemType.ALL);
            Modules.FillComboBoxUtil.Fill(
                cmbOffice_out, DbObject.OfficesTable.GetFillComboBoxData(false, 0, string.Empty), 
                    Modules.FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            Modules.FillComboBoxUtil.Fill(
                cmbStoreHouses_in,
                DbObject.StoreHousesTable.GetFillComboBoxData(int.Parse(this.cmbOffice_in.SelectedValue.ToString()), string.Empty),
                Modules.FillComboBoxUtil.TopItemType.ALL);
            Modules.FillComboBoxUtil.Fill(
                cmbStoreHouses_out,
                DbObject.StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, string.Empty),
                Modules.FillComboBoxUtil.TopItemType.ALL);

            // InitSpread runs before the checkboxes below are loaded from settings, so any
            // checkbox state it reads is the state they had before this method.
            this.InitSpread();

            // 상품리스트 체크박스
            this.chkViewSalePrice.IsChecked = bool.Parse(m_cfgForm.GetValue("기본_매출가_보기", bool.FalseString));
            this.chkSetBuyPrice.IsChecked = bool.Parse(m_cfgForm.GetValue("원가계산시 매입가적용", bool.TrueString));
            this.chkPcodeSort.IsChecked = bool.Parse(m_cfgForm.GetValue("재고이동_상품코드순정렬", bool.FalseString));
            this.chkScodeSort.IsChecked = bool.Parse(m_cfgForm.GetValue("재고이동_창고코드순정렬", bool.FalseString));
            this.chkJqtyView.IsChecked = bool.Parse(m_cfgForm.GetValue("재고이동_창고재고보기", bool.FalseString));
            // IsChecked was just set from a parsed bool, so .Value cannot be null here. The sale
            // price and sale amount columns are shown or hidden together.
            dataGrid1.Columns["saleprice"].Visible = this.chkViewSalePrice.IsChecked.Value;
            dataGrid1.Columns["saleamount"].Visible = this.chkViewSalePrice.IsChecked.Value;

            // 상품리스트 Start TabStop
            string gridTabStops = "oname_o;sname_o;oname_i;sname_i;" + m_cfgForm.GetValue("StockMove_MainGrid_TabStop", "pname;qty");

            // 이전 버전은 box_qty 로 되어 있었기 때문에 
            if (gridTabStops.Length > 0)
            {
                // Example: a stored value of "box_qty;pname;qty" becomes
                // "oname_o;sname_o;oname_i;sname_i;qty_box;pname;qty". Only old names followed by
                // a semicolon match, so a name at the very end of the list is left unchanged.
                if (gridTabStops.Contains("box_qty;") || gridTabStops.Contains("bowl_qty;") || gridTabStops.Contains("pce_qty;"))
                {
                    gridTabStops = gridTabStops
                        .Replace("box_qty;", "qty_box;")
                        .Replace("bowl_qty;", "qty_bowl;")
                        .Replace("pce_qty;", "qty_ea;");
                    // The rewritten list is saved back, so the renaming runs only once per stored
                    // setting. The four fixed origin and destination columns are left out of the
                    // saved value.
                    m_cfgForm.SetValue("StockMove_MainGrid_TabStop", gridTabStops.Substring("oname_o;sname_o;oname_i;sname_i;".Length));
                }
            }

            // With the default setting this yields the six field names oname_o, sname_o, oname_i,
            // sname_i, pname and qty, in that order. A trailing semicolon in the stored value
            // would add an empty entry.
            m_gridTabStops = gridTabStops.Split(';');
            
            // 지점권한, 창고권한 부여
            if (!GVar.LoginUser.IsAdminOrOfficeAdmin)
            {
                // Users who are neither admin nor office admin keep the preselected outbound
                // office and cannot change it.
                cmbOffice_out.IsEnabled = false;
            }
            if (GVar.LoginUser.IsOfficeAdmin)
            {
                // Index 1 is the entry after the list's first item.
                this.cmbOffice_in.SelectedIndex = 1;
            }

            if (GVar.Auth.StockMoveStoreFix)
            {
                this.cmbStoreHouses_out.IsEnabled = false;
                Modules.FillComboBoxUtil.Fill(
                    cmbStoreHouses_out,
                    DbObject.StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, string.Empty),
                    Modules.FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);
            }

            if (!GVar.ConfigDB.AddonSerialManager)
            {
                dataGrid1.SetColumnHidden("serialno", true);
            }

            // 유통기한 세팅 버튼 
            if (GVar.ConfigDB.AddonExpirationDate2)
            {
                btnExpriyDate.Visibility = System.Windows.Visibility.Visible;
            }

            if (!GVar.ConfigDB.AddonRenlevik)
            {
                dataGrid1.SetColumnHidden("mdeqsuply", true);
            }
            // color_code is hidden whatever the configuration.
            dataGrid1.SetColumnHidden("color_code", true);

            return true;
        }
        /// <summary>
        /// Applies the grid style, number formats, total summaries and column visibility, all
        /// driven by GVar.ConfigDB options.
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this,
                MjWpfControls.MjDataGrid.MjDataGridStyle.GRID_LAYOUT_CHANGER);
            // Quantity columns use OptQtyDecNum decimal places and money columns use
            // OptPriceDecNum, so the two can be configured independently.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("stockprice", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("saleamount", GVar.ConfigDB.OptPriceDecNum);

            // 박스, 권, 낱개에 대한 합계 적용
            if (GVar.IsBoxUse)
            {
                dataGrid1.AddTotalSummary("qty_box", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
                dataGrid1.AddTotalSummary("qty_ea", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            }
            if (GVar.IsBowlUse)
            {
                dataGrid1.AddTotalSummary("qty_bowl", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            }
            // The totals for qty, stockprice and saleamount are added only when the
            // storehouse-order checkbox is not checked.
            if (this.chkScodeSort.IsChecked == false)
            {
                dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
                dataGrid1.AddTotalSummary("stockprice", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum);
                dataGrid1.AddTotalSummary("saleamount", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum);
            }

            //box, bowl, ea; 설정
            dataGrid1.Columns["qty_box"].Visible = GVar.IsBoxUse;
            dataGrid1.Columns["qty_box"].AllowPrinting = GVar.IsBoxUse;
            dataGrid1.Columns["qty_box"].ShowInColumnChooser = GVar.IsBoxUse;
            dataGrid1.Columns["qty_ea"].Visible = GVar.IsBoxUse;
            dataGrid1.Columns["qty_ea"].AllowPrinting = GVar.IsBoxUse;
            dataGrid1.Columns["qty_ea"].ShowInColumnChooser = GVar.IsBoxUse;
            // Unit-count columns are formatted with zero decimal places, whatever OptQtyDecNum is
            // set to.
            dataGrid1.SetColumnTypeNumber("qty_box", 0, false);
            dataGrid1.SetColumnTypeNumber("qty_ea", 0, false);

            dataGrid1.Columns["qty_bowl"].Visible = GVar.IsBowlUse;
            dataGrid1.Columns["qty_bowl"].AllowPrinting = GVar.IsBowlUse;
            dataGrid1.Columns["qty_bowl"].ShowInColumnChooser = GVar.IsBowlUse;
            dataGrid1.SetColumnTypeNumber("qty_bowl", 0, false);

            // set custombox
            cmbColDataCreator.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            // A separate call is made for the updater column, so the employee list is fetched
            // twice.
            cmbColDataUpdater.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // CP2201 사용 유무에 따라 그리드 숨김 
            if (!GVar.ConfigDB.AddonCp2201Yn)
            {
                dataGrid1.Columns.GetColumnByFieldName("cp2201_lot").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cp2201_lot").ShowInColumnChooser = false;
            }

            // 출고번호
            if (!GVar.ConfigDB.AddonStockraising)
            {
                dataGrid1.SetColumnHidden("stockno", true);
            }
            else
            {
                // When the add-on is on, the column is only offered in the column chooser; its
                // visibility is not set here.
                dataGrid1.Columns.GetColumnByFieldName("stockno").ShowInColumnChooser = true;
            }

            // WMS 사용 유무에 따라 그리드 숨김 
            if (!GVar.ConfigDB.AddonWms)
            {
                // With WMS off, all eight origin and destination location columns are hidden and
                // removed from the column chooser.
                dataGrid1.Columns.GetColumnByFieldName("rname_o").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rname_o").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("rname_i").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rname_i").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("rcname_o").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rcname_o").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("rcname_i").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rcname_i").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("rcode_o").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rcode_o").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("rcode_i").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rcode_i").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("rccode_o").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rccode_o").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("rccode_i").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rccode_i").ShowInColumnChooser = false;
            }

            // 유통기한 사용 유무에 따라 그리드 숨김 
            if (!GVar.ConfigDB.AddonExpriation)
            {
                dataGrid1.Columns.GetColumnByFieldName("expriation_date_sale").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("expriation_date_sale").ShowInColumnChooser = false;
            }

            // 로트번호 사용유무따라 그리드 숨김 
            if (!GVar.ConfigDB.AddonLotManage)
            {
                dataGrid1.Columns.GetColumnByFieldName("lot_code_sale").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("lot_code_sale").ShowInColumnChooser = false;
            }

            // CST 로트번호 사용유무따라 그리드 숨김 
            if (!GVar.ConfigDB.AddonBritetiaCST)
            {
                dataGrid1.Columns.GetColumnByFieldName("dcs_lot_no").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("dcs_lot_no").ShowInColumnChooser = false;
            }
        }

        /// <summary>
        /// Clears the bound rows, then reloads them by calling RefreshSheet with false and -1.
        /// </summary>
        private void DoRefreshSheet(bool _isForceSum, int _midx = -1)
        {
            // m_dtTable can be null before the first load, so Clear is called only when the table
            // exists.
            if (m_dtTable != null)
            {
                m_dtTable.Clear();
            }

            // The wait cursor covers the whole RefreshSheet call and is set back to the arrow once
            // the call returns.
            this.Cursor = System.Windows.Input.Cursors.Wait;

            this.RefreshSheet(false, -1);

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }
        #endregion
    }
}

/*
 * Configures all the report grids of the buy and sale type report screen in a single pass through
 * InitSpread. It first fills the combo column sources from code dictionaries and from employee and
 * category tables. It then applies the shared MjDataGrid style to every grid and adjusts each
 * grid's column visibility, column chooser entries, number formats, total rows and headers. Each
 * choice reads shared state: the add-on flags and decimal settings in GVar.ConfigDB, the license,
 * the login user and rights, the database user name, m_bizMode, the summary type selected in
 * cmbSumType1 and the per-user grid config m_cfgGrid. Later blocks can override earlier ones for
 * the same column, so the order of the blocks decides the final state of each grid.
 */
#region

using System;
using System.ComponentModel;
using System.Data;
using System.Linq;

using DevExpress.Data;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;

using MjDataGridStyle = MjWpfControls.MjDataGrid.MjDataGridStyle;
using CustomSummaryType = MjWpfControls.MjDataGrid.CustomSummaryType;
using System.Windows.Interop;

#endregion

namespace J3Main
{
  public partial class BuySaleTypeReportUC : MdiChildCommon
  {
    #region - 화면 초기화 -
    /// <summary>
    /// Configures every report grid on this screen: combo sources, column visibility, number
    /// formats, total rows and captions. The result depends on add-on flags, license, user rights,
    /// the current summary type and whether the screen runs in sale or purchase mode (m_bizMode).
    /// Most steps use GetColumnByFieldName or the Columns indexer on fixed field names. When those
    /// return no column, the chained property access throws, so every field named here must exist
    /// in the XAML of the grid it targets.
    /// </summary>
    private void InitSpread()
    {
      // Box columns (packqty, box_qty, pce_qty) follow box usage, and bowl columns follow bowl
      // usage. pce_qty is tied to box usage, not to a separate flag.
      dataGrid1.SetColumnHidden("packqty", !GVar.IsBoxUse);
      dataGrid1.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);
      dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
      dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
      dataGrid1.SetColumnHidden("pce_qty", !GVar.IsBoxUse);
      // dataGrid2 and dataGrid3 get the same three unit rules as dataGrid1 here. Their pack-size
      // columns, packqty and bowlpackqty, are not switched at this point; each grid handles them
      // in its own section further down.
      dataGrid2.SetColumnHidden("box_qty", !GVar.IsBoxUse);
      dataGrid2.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
      dataGrid2.SetColumnHidden("pce_qty", !GVar.IsBoxUse);
      dataGrid3.SetColumnHidden("box_qty", !GVar.IsBoxUse);
      dataGrid3.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
      dataGrid3.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

      // For dataGrid6, dataGrid9 and dataGrid10 only the box and piece columns are switched.
      // Nothing in this method touches bowl_qty on these three grids, so that column keeps its
      // declared visibility there.
      dataGrid6.SetColumnHidden("box_qty", !GVar.IsBoxUse);
      dataGrid6.SetColumnHidden("pce_qty", !GVar.IsBoxUse);
      dataGrid9.SetColumnHidden("box_qty", !GVar.IsBoxUse);
      dataGrid9.SetColumnHidden("pce_qty", !GVar.IsBoxUse);
      dataGrid10.SetColumnHidden("box_qty", !GVar.IsBoxUse);
      dataGrid10.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

      // 구분, 재고출고를 콤보박스로 선택하도록 하자
      // - ITEMSOURCE는 XAML에서 지정되지 않으므로 여기서 선언하도록 한다
      cmbColSlipType.ItemsSource = GMod.GetCodeDictionaryBizMode((byte) 23, m_bizMode);
      // Code dictionaries are looked up by a numeric group. Only the slip type list above is built
      // per m_bizMode, so it can differ between the sale and purchase screens. The account status,
      // input type and tax type lists are the same in both modes.
      cmbColAcntStat.ItemsSource = GMod.GetCodeDictionary(24);
      cmbColInputType.ItemsSource = GMod.GetCodeDictionary(7);
      cmbColTaxType.ItemsSource = GMod.GetCodeDictionary(4);

      // The creator and updater combos each receive the result of their own GetGridComboBoxItems
      // call. The charge-name combos below instead share one name table fetched once.
      cmbColDataCreator.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
      cmbColDataUpdater.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);

      // One employee DataTable is shared by every charge-name combo, so all of them list the same
      // rows.
      DataTable dtEmp = DbObject.EmployeesTable.GetGridComboBoxItemsName(GVar.Db);

      // dtEmp is used again in the AddonWeblink block further down, where it is bound to every
      // combo editor named cmb_wlcharge_name. All of these editors therefore offer the same
      // employee rows as the charge-name columns here.
      cmbColCharge_name.ItemsSource = dtEmp;
      cmbColCharge_name2.ItemsSource = dtEmp;
      cmbColPerformChargeName.ItemsSource = dtEmp;

      cmbColProcessChargeName.ItemsSource = dtEmp;

      cmbColProductChargeName.ItemsSource = dtEmp;

      // 분류명칭
      cmbColCustomerCategory1.ItemsSource = DbObject.CustomerCategoryTable.GetGridComboBoxItemsName(GVar.Db, 0);
      // The second argument selects the category level, and customer levels map one to one with
      // the combo names: 0 feeds CustomerCategory1, 1 feeds CustomerCategory2 and 2 feeds
      // CustomerCategory3. Product levels are offset by one instead, so 0 feeds ProdCateName2 and
      // 1 feeds ProdCateName3.
      cmbColCustomerCategory2.ItemsSource = DbObject.CustomerCategoryTable.GetGridComboBoxItemsName(GVar.Db, 1);
      cmbColCustomerCategory3.ItemsSource = DbObject.CustomerCategoryTable.GetGridComboBoxItemsName(GVar.Db, 2);
      cmbColProdCateName2.ItemsSource = DbObject.ProductCategoryGroupTable.GetGridComboBoxItemsName(GVar.Db, 0);
      cmbColProdCateName3.ItemsSource = DbObject.ProductCategoryGroupTable.GetGridComboBoxItemsName(GVar.Db, 1);
      // The _3 combos receive the same two product level lists again, each through its own call,
      // rather than reusing the tables just bound to cmbColProdCateName2 and cmbColProdCateName3.
      cmbColProdCateName2_3.ItemsSource = DbObject.ProductCategoryGroupTable.GetGridComboBoxItemsName(GVar.Db, 0); // iv db용
      cmbColProdCateName3_3.ItemsSource = DbObject.ProductCategoryGroupTable.GetGridComboBoxItemsName(GVar.Db, 1); // iv db용

      // Slip type has no meaning in purchase mode, so it is hidden there.
      if (m_bizMode == BizMode.BUY)
      {
        dataGrid1.SetColumnHidden("slip_type", true);
      }

      // Sets the sub name and layout file path from the current summary type before the SetMjStyle
      // calls below.
      dataGrid1.UpdateSubNameAndLayoutFilePath(cmbSumType1.SelectedValue.ToString(), this);

      // All thirteen grids get an identical style call with the shared m_cfgGrid, the
      // layout-changer style and the SUM summary type. Every column format, visibility rule and
      // total added in the rest of this method runs after these calls.
      dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.GRID_LAYOUT_CHANGER, CustomSummaryType.SUM, true);
      dataGrid2.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.GRID_LAYOUT_CHANGER, CustomSummaryType.SUM, true);
      dataGrid3.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.GRID_LAYOUT_CHANGER, CustomSummaryType.SUM, true);
      dataGrid4.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.GRID_LAYOUT_CHANGER, CustomSummaryType.SUM, true);
      dataGrid5.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.GRID_LAYOUT_CHANGER, CustomSummaryType.SUM, true);
      dataGrid6.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.GRID_LAYOUT_CHANGER, CustomSummaryType.SUM, true);
      dataGrid7.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.GRID_LAYOUT_CHANGER, CustomSummaryType.SUM, true);
      dataGrid8.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.GRID_LAYOUT_CHANGER, CustomSummaryType.SUM, true);
      dataGrid9.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.GRID_LAYOUT_CHANGER, CustomSummaryType.SUM, true);
      dataGrid10.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.GRID_LAYOUT_CHANGER, CustomSummaryType.SUM, true);
      dataGrid11.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.GRID_LAYOUT_CHANGER, CustomSummaryType.SUM, true);
      dataGrid12.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.GRID_LAYOUT_CHANGER, CustomSummaryType.SUM, true);
      // dataGrid_copy receives only this style call. No column format, total or visibility rule
      // anywhere in this method targets it.
      dataGrid_copy.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.GRID_LAYOUT_CHANGER, CustomSummaryType.SUM, true);

      // const_name is hidden only when AddonProjectManage is off. Nothing later in this method
      // shows the column again, so when the flag is on it keeps its declared state.
      if (GVar.ConfigDB.AddonProjectManage == false)
      {
        dataGrid1.SetColumnHidden("const_name", true);
      }

      // Decimal places mostly come from three settings: OptQtyDecNum for quantities,
      // OptPriceDecNum for unit prices and OptAmtDecNum for amounts. The fixed-decimal calls with
      // 0 or 2 further down are the exceptions.
      dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
      dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
      dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
      dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
      dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
      // cost_self is formatted before its visibility is decided, so it already has the amount
      // format if it stays visible under the condition below.
      dataGrid1.SetColumnTypeNumber("cost_self", GVar.ConfigDB.OptAmtDecNum);

      // cost_self stays visible only when all three hold: the mode is not purchase, the user may
      // see buy prices, and the "수동원가변경" setting is true. The setting's default comes from
      // GVar.IsDefaultCostSelfValue. Convert.ToBoolean throws if the stored text is not a boolean
      // string.
      if (!((m_bizMode != BizMode.BUY) && GVar.Auth.IsShowBuyPrice && Convert.ToBoolean(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString()))))
      {
        // Example: in sale mode, with the buy-price right granted but the setting stored as
        // "False", the inner AND is false. The negation makes the condition true, so cost_self is
        // hidden. All three parts must be true for the column to stay.
        dataGrid1.SetColumnHidden("cost_self", true);
      }

      dataGrid1.SetColumnTypeNumber("lastQty", GVar.ConfigDB.OptQtyDecNum);
      dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum);
      dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum);
      // profitrate is formatted as a percent with a fixed 2 decimals, independent of the
      // configured decimal settings that every other dataGrid1 money column uses.
      dataGrid1.SetColumnTypePercent("profitrate", 2);

      if (GVar.ConfigDB.AddonBoxPrice == false)
      {
        // Without AddonBoxPrice, box_price is hidden. With the add-on, it gets the price format
        // and is explicitly placed in the column chooser, so the user can pick it even when it is
        // not shown.
        dataGrid1.SetColumnHidden("box_price", true);
      }
      else
      {
        dataGrid1.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum);
        (dataGrid1.Columns.GetColumnByFieldName("box_price")).ShowInColumnChooser = true;
      }

      // For the three listed database users, the consignee and delivery columns get alternate
      // headers through their named column fields, and orderno keeps its declared state. Every
      // other database hides orderno. Renaming does not make these columns visible: the
      // AddonSaleDelivery block further down can still hide the same columns.
      if (GVar.Db.DbUser == "quavofen" || GVar.Db.DbUser == "dalvalia44" || GVar.Db.DbUser == "drarenex")
      {
        col_consignee_name.Header = "수령자명";
        col_consignee_zipcode.Header = "수령자우편번호";
        col_consignee_addr.Header = "수령자주소";
        col_consignee_telno.Header = "수령자전화번호";
        col_consignee_hpno.Header = "수령자핸드폰";
        col_transport_msg.Header = "배송시요구사항";
      }
      else
      {
        dataGrid1.SetColumnHidden("orderno", true);
      }

      // 소분
      if (GVar.ConfigDB.AddonWeblink)
      {
        // Walks all GridControls under this control. Only combo editors whose Name starts with
        // "cmb_wlcharge_name" get the shared employee table.
        foreach (GridControl grid in this.FindVisualChildren<GridControl>(this))
        {
          // Each grid found under this control is scanned column by column. The as-cast yields
          // null for columns that have no editor or a non-combo editor, and those columns are
          // skipped.
          foreach (var col in grid.Columns)
          {
            var item = col.EditSettings as ComboBoxEditSettings;
            if (item != null && item.Name.StartsWith("cmb_wlcharge_name"))
            {
              item.ItemsSource = dtEmp;
            }
          }
        }
      }

      // first_trading_date is always removed from both the view and the column chooser of
      // dataGrid1, whatever the flags, license or mode.
      dataGrid1.Columns["first_trading_date"].Visible = false;
      dataGrid1.Columns["first_trading_date"].ShowInColumnChooser = false;

      if ((!GVar.ConfigDB.AddonWeblink))
      {
        // fish_qty and price_no belong to AddonWeblink. This branch hides both of them. The else
        // branch leaves them as declared, gives fish_qty a quantity format and adds its total, and
        // does nothing to price_no.
        dataGrid1.Columns.GetColumnByFieldName("fish_qty").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("fish_qty").ShowInColumnChooser = false;

        dataGrid1.Columns.GetColumnByFieldName("price_no").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("price_no").ShowInColumnChooser = false;

        // Without Weblink, customer extra fields 9 to 16 are removed from view and chooser in
        // these grids. dataGrid3 names them user_define, the others userdefine.
        for (int i = 9; i <= 16; i++)
        {
          dataGrid1.Columns.GetColumnByFieldName("userdefine" + i).Visible = false;
          dataGrid1.Columns.GetColumnByFieldName("userdefine" + i).ShowInColumnChooser = false;

          dataGrid3.Columns.GetColumnByFieldName("user_define" + i).Visible = false;
          dataGrid3.Columns.GetColumnByFieldName("user_define" + i).ShowInColumnChooser = false;

          dataGrid4.Columns.GetColumnByFieldName("userdefine" + i).Visible = false;
          dataGrid4.Columns.GetColumnByFieldName("userdefine" + i).ShowInColumnChooser = false;

          dataGrid5.Columns.GetColumnByFieldName("userdefine" + i).Visible = false;
          dataGrid5.Columns.GetColumnByFieldName("userdefine" + i).ShowInColumnChooser = false;

          dataGrid6.Columns.GetColumnByFieldName("userdefine" + i).Visible = false;
          dataGrid6.Columns.GetColumnByFieldName("userdefine" + i).ShowInColumnChooser = false;

          dataGrid9.Columns.GetColumnByFieldName("userdefine" + i).Visible = false;
          dataGrid9.Columns.GetColumnByFieldName("userdefine" + i).ShowInColumnChooser = false;

          dataGrid10.Columns.GetColumnByFieldName("userdefine" + i).Visible = false;
          dataGrid10.Columns.GetColumnByFieldName("userdefine" + i).ShowInColumnChooser = false;

        }

        // dataGrid11 and dataGrid12 carry extra fields from 4 up, so their range starts at 4
        // instead of 9.
        for (int i = 4; i <= 16; i++)
        {
          dataGrid11.Columns.GetColumnByFieldName("userdefine" + i).Visible = false;
          dataGrid11.Columns.GetColumnByFieldName("userdefine" + i).ShowInColumnChooser = false;

          dataGrid12.Columns.GetColumnByFieldName("userdefine" + i).Visible = false;
          dataGrid12.Columns.GetColumnByFieldName("userdefine" + i).ShowInColumnChooser = false;
        }



        // The eight Weblink charge-name columns are removed from every grid that has them.
        for (int i = 1; i <= 8; i++)
        {
          // dataGrid2 and dataGrid4 are not in this list. dataGrid4 takes part in the extra-field
          // loop above but has no charge-name columns handled in this method.
          dataGrid1.Columns.GetColumnByFieldName("wlcharge_name" + i).Visible = false;
          dataGrid1.Columns.GetColumnByFieldName("wlcharge_name" + i).ShowInColumnChooser = false;

          dataGrid3.Columns.GetColumnByFieldName("wlcharge_name" + i).Visible = false;
          dataGrid3.Columns.GetColumnByFieldName("wlcharge_name" + i).ShowInColumnChooser = false;

          dataGrid5.Columns.GetColumnByFieldName("wlcharge_name" + i).Visible = false;
          dataGrid5.Columns.GetColumnByFieldName("wlcharge_name" + i).ShowInColumnChooser = false;

          dataGrid6.Columns.GetColumnByFieldName("wlcharge_name" + i).Visible = false;
          dataGrid6.Columns.GetColumnByFieldName("wlcharge_name" + i).ShowInColumnChooser = false;

          dataGrid9.Columns.GetColumnByFieldName("wlcharge_name" + i).Visible = false;
          dataGrid9.Columns.GetColumnByFieldName("wlcharge_name" + i).ShowInColumnChooser = false;

          dataGrid10.Columns.GetColumnByFieldName("wlcharge_name" + i).Visible = false;
          dataGrid10.Columns.GetColumnByFieldName("wlcharge_name" + i).ShowInColumnChooser = false;

          dataGrid11.Columns.GetColumnByFieldName("wlcharge_name" + i).Visible = false;
          dataGrid11.Columns.GetColumnByFieldName("wlcharge_name" + i).ShowInColumnChooser = false;

          dataGrid12.Columns.GetColumnByFieldName("wlcharge_name" + i).Visible = false;
          dataGrid12.Columns.GetColumnByFieldName("wlcharge_name" + i).ShowInColumnChooser = false;
        }


      }
      else
      {
        // With AddonWeblink, the extra-field and charge-name columns keep their declared
        // visibility. This branch only sets the fish_qty format and total and then writes headers
        // for those columns.
        dataGrid1.SetColumnTypeNumber("fish_qty", GVar.ConfigDB.OptQtyDecNum);
        dataGrid1.AddTotalSummary("fish_qty", GVar.ConfigDB.OptQtyDecNum);

        for (int i = 9; i <= 16; i++)
        {
          // The setting key ends with the field number. For example, field 12 reads 거래처추가항목명칭_12,
          // and if that setting is empty the header becomes "12 항목" on all seven grids in this
          // loop.
          string name = GVar.ConfigDB.GetValue("거래처추가항목명칭_" + i, string.Empty);
          // An empty setting falls back to the number plus " 항목"; for example, field 9 shows "9
          // 항목".
          string tmpName = name != string.Empty ? name : i.ToString() + " 항목";
          (dataGrid1.Columns["userdefine" + i]).Header = tmpName;
          (dataGrid3.Columns["user_define" + i]).Header = tmpName;
          (dataGrid4.Columns["userdefine" + i]).Header = tmpName;
          (dataGrid5.Columns["userdefine" + i]).Header = tmpName;

          (dataGrid6.Columns["userdefine" + i]).Header = tmpName;
          (dataGrid9.Columns["userdefine" + i]).Header = tmpName;
          (dataGrid10.Columns["userdefine" + i]).Header = tmpName;
        }

        // Fields 4 to 16 on dataGrid11 and dataGrid12 use the same keys and fallback. For example,
        // field 5 with no stored name shows "5 항목" on these two grids. On dataGrid1 and dataGrid5,
        // field 5 keeps its declared header unless a name is stored, because the later loop for
        // fields 1 to 8 renames only when a value exists.
        for (int i = 4; i <= 16; i++)
        {
          string name = GVar.ConfigDB.GetValue("거래처추가항목명칭_" + i, string.Empty);
          string tmpName = name != string.Empty ? name : i.ToString() + " 항목";
          (dataGrid11.Columns["userdefine" + i]).Header = tmpName;
          (dataGrid12.Columns["userdefine" + i]).Header = tmpName;
        }

        for (int i = 1; i <= 8; i++)
        {
          // When no caption is configured, the default is "담당자" plus the number, for example
          // "담당자3".
          string name = GVar.ConfigDB.GetValue("거래처담당자명칭_" + i, "담당자" + i);
          (dataGrid1.Columns["wlcharge_name" + i]).Header = name;
          (dataGrid3.Columns["wlcharge_name" + i]).Header = name;
          (dataGrid5.Columns["wlcharge_name" + i]).Header = name;

          (dataGrid6.Columns["wlcharge_name" + i]).Header = name;
          (dataGrid9.Columns["wlcharge_name" + i]).Header = name;
          (dataGrid10.Columns["wlcharge_name" + i]).Header = name;

          (dataGrid11.Columns["wlcharge_name" + i]).Header = name;
          (dataGrid12.Columns["wlcharge_name" + i]).Header = name;
        }
      }

      if (GVar.ConfigDB.AddonAllalor == false)
      {
        // dc_bigo on dataGrid1 is kept only with AddonAllalor. Without the add-on it leaves both
        // the view and the column chooser.
        dataGrid1.Columns.GetColumnByFieldName("dc_bigo").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("dc_bigo").ShowInColumnChooser = false;
      }

      // With AddonBoxManage2, n_box_qty and n_bowl_qty on dataGrid4 become selectable in the
      // column chooser. Their Visible property is not changed, so they appear only when already
      // visible or when the user turns them on. Without the flag both stay as declared.
      if (GVar.ConfigDB.AddonBoxManage2)
      {
        dataGrid4.Columns.GetColumnByFieldName("n_box_qty").ShowInColumnChooser = true;
        dataGrid4.Columns.GetColumnByFieldName("n_bowl_qty").ShowInColumnChooser = true;
      }

      // packqty and bowlpackqty follow box/bowl usage. The Visible check skips the call when the
      // column is already hidden, for example by the first lines of this method.
      if (GVar.IsBoxUse != true && dataGrid1.Columns["packqty"].Visible) dataGrid1.SetColumnHidden("packqty", true);
      if (GVar.IsBowlUse != true && dataGrid1.Columns["bowlpackqty"].Visible) dataGrid1.SetColumnHidden("bowlpackqty", true);
      // The pack-size columns are formatted with 0 decimals whether or not they were just hidden,
      // so they show whole numbers if the user turns them back on.
      dataGrid1.SetColumnTypeNumber("packqty", 0);
      dataGrid1.SetColumnTypeNumber("bowlpackqty", 0);

      if (GVar.ConfigDB.AddonWeblink)
      {
        // check_qnt takes OptPriceDecNum for its display format. Its total, added in the summary
        // block below, is added only under the same AddonWeblink flag.
        dataGrid1.SetColumnTypeNumber("check_qnt", GVar.ConfigDB.OptPriceDecNum);

        // Visible is set to true explicitly here, so with AddonWeblink the check_qnt and
        // check_bigo columns are shown even if they are declared hidden. The else branch removes
        // both from view and chooser.
        dataGrid1.Columns.GetColumnByFieldName("check_qnt").Visible = true;
        dataGrid1.Columns.GetColumnByFieldName("check_qnt").ShowInColumnChooser = true;

        dataGrid1.Columns.GetColumnByFieldName("check_bigo").Visible = true;
        dataGrid1.Columns.GetColumnByFieldName("check_bigo").ShowInColumnChooser = true;
      }
      else
      {
        dataGrid1.Columns.GetColumnByFieldName("check_qnt").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("check_qnt").ShowInColumnChooser = false;
        dataGrid1.Columns.GetColumnByFieldName("check_bigo").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("check_bigo").ShowInColumnChooser = false;
      }

      // 전표
      dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum);
      // The price total is a custom summary built from tot_amt, qty and price, not a plain sum.
      // Adding up unit prices across rows gives no meaningful figure.
      dataGrid1.AddTotalSummary("price", GVar.ConfigDB.OptPriceDecNum, SummaryItemType.Average);
      // Supply, tax, discount and total amounts are summed with OptAmtDecNum. The quantity total
      // above uses the quantity setting, so the totals row can show different decimals per column.
      dataGrid1.AddTotalSummary("sup_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid1.AddTotalSummary("vat", GVar.ConfigDB.OptAmtDecNum);
      dataGrid1.AddTotalSummary("dc", GVar.ConfigDB.OptAmtDecNum);
      dataGrid1.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum);

      if (GVar.ConfigDB.AddonWeblink)
      {
        dataGrid1.AddTotalSummary("check_qnt", GVar.ConfigDB.OptAmtDecNum);  // 검수수량
      }

      // saleprice gets a total on dataGrid1, and on dataGrid2 further down, with the price
      // decimals. buyprice is formatted on both grids but never gets a total in this method.
      dataGrid1.AddTotalSummary("saleprice", GVar.ConfigDB.OptPriceDecNum);

      
      // 계정포함
      if (GVar.License.IsAcntDbLicensed == false)
      {
        // The Visible check means SetColumnHidden runs only for a column that is currently shown.
        // Without the account license, acntname ends up hidden either way.
        if (dataGrid1.Columns["acntname"].Visible) dataGrid1.SetColumnHidden("acntname", true);
      }


        // Fields 1 to 8 are renamed only when a caption is configured; otherwise the XAML header
        // stays.
        for (int i = 1; i <= 8; i++)
      {
        // Only dataGrid1 and dataGrid5 are renamed in this loop. dataGrid3 uses field name
        // user_define for the same customer fields and is handled by its own loop near the end of
        // the method, which always writes a header.
        string name = GVar.ConfigDB.GetValue("거래처추가항목명칭_" + i, string.Empty);
        if (name != string.Empty)
        {
          dataGrid1.Columns["userdefine" + i].Header = name;
          dataGrid5.Columns["userdefine" + i].Header = name;
        }
      }

      // 구매
      for (int i = 1; i <= 10; i++)
      {
        // Product extra fields 1 to 10 follow the same rule, in dataGrid1 and dataGrid2.
        string name = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i, string.Empty);
        if (name != string.Empty)
        {
          dataGrid1.Columns["user_define" + i].Header = name;
          dataGrid2.Columns["user_define" + i].Header = name;
        }
      }

      

      if (GVar.ConfigDB.AddonAllalor == false)
      {
        // Without AddonAllalor, both external order number columns are removed from view and
        // chooser, whether the screen runs in sale or purchase mode.
        dataGrid1.Columns.GetColumnByFieldName("godo5_orderno_mast").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("godo5_orderno_mast").ShowInColumnChooser = false;

        dataGrid1.Columns.GetColumnByFieldName("cafe24_orderno_mast").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("cafe24_orderno_mast").ShowInColumnChooser = false;
      }
      else
      {
        // With the Allalor add-on, the external order number columns appear only in sale mode.
        if (m_bizMode != BizMode.SALE)
        {
          dataGrid1.Columns.GetColumnByFieldName("godo5_orderno_mast").Visible = false;
          dataGrid1.Columns.GetColumnByFieldName("godo5_orderno_mast").ShowInColumnChooser = false;

          dataGrid1.Columns.GetColumnByFieldName("cafe24_orderno_mast").Visible = false;
          dataGrid1.Columns.GetColumnByFieldName("cafe24_orderno_mast").ShowInColumnChooser = false;
        }
      }

      // acnt_stat follows the same license check as acntname. It is hidden without first checking
      // whether it is currently visible.
      if (GVar.License.IsAcntDbLicensed == false)
      {
        dataGrid1.SetColumnHidden("acnt_stat", true);
      }

      if (GVar.ConfigDB.AddonSaleDelivery == false)
      {
        // The seven delivery fields stay on dataGrid1 only for sales with AddonSaleDelivery.
        // Without the add-on this branch removes them, and with it the purchase-mode branch below
        // removes the same seven fields. This also overrides the alternate headers set earlier for
        // the listed database users.
        dataGrid1.Columns.GetColumnByFieldName("consignee_name").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("consignee_name").ShowInColumnChooser = false;

        dataGrid1.Columns.GetColumnByFieldName("consignee_telno").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("consignee_telno").ShowInColumnChooser = false;

        dataGrid1.Columns.GetColumnByFieldName("consignee_hpno").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("consignee_hpno").ShowInColumnChooser = false;

        dataGrid1.Columns.GetColumnByFieldName("consignee_zipcode").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("consignee_zipcode").ShowInColumnChooser = false;

        dataGrid1.Columns.GetColumnByFieldName("consignee_addr").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("consignee_addr").ShowInColumnChooser = false;

        dataGrid1.Columns.GetColumnByFieldName("transport_msg").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("transport_msg").ShowInColumnChooser = false;

        dataGrid1.Columns.GetColumnByFieldName("tracking_number").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("tracking_number").ShowInColumnChooser = false;
      }
      else if (m_bizMode == BizMode.BUY)
      {
        dataGrid1.Columns.GetColumnByFieldName("consignee_name").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("consignee_name").ShowInColumnChooser = false;

        dataGrid1.Columns.GetColumnByFieldName("consignee_telno").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("consignee_telno").ShowInColumnChooser = false;

        dataGrid1.Columns.GetColumnByFieldName("consignee_hpno").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("consignee_hpno").ShowInColumnChooser = false;

        dataGrid1.Columns.GetColumnByFieldName("consignee_zipcode").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("consignee_zipcode").ShowInColumnChooser = false;

        dataGrid1.Columns.GetColumnByFieldName("consignee_addr").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("consignee_addr").ShowInColumnChooser = false;

        dataGrid1.Columns.GetColumnByFieldName("transport_msg").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("transport_msg").ShowInColumnChooser = false;

        dataGrid1.Columns.GetColumnByFieldName("tracking_number").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("tracking_number").ShowInColumnChooser = false;
      }

      // 구매
      dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
      // dataGrid2 formats the same core fields as dataGrid1 plus jqty as a quantity. It adds no
      // total for price, so its totals row has no price figure.
      dataGrid2.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
      dataGrid2.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid2.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
      dataGrid2.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
      dataGrid2.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid2.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum);
      dataGrid2.SetColumnTypeNumber("jqty", GVar.ConfigDB.OptQtyDecNum);

      // box_price on dataGrid2 follows the same AddonBoxPrice rule as on dataGrid1: hidden without
      // the add-on, and price-formatted and choosable with it.
      if (GVar.ConfigDB.AddonBoxPrice == false)
      {
        dataGrid2.SetColumnHidden("box_price", true);
      }
      else
      {
        dataGrid2.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum);
        (dataGrid2.Columns.GetColumnByFieldName("box_price")).ShowInColumnChooser = true;
      }
      // The pack-size rule for dataGrid2 repeats the one for dataGrid1. It hides packqty and
      // bowlpackqty when their unit is unused, then formats both with 0 decimals.
      if (GVar.IsBoxUse != true && dataGrid2.Columns["packqty"].Visible) dataGrid2.SetColumnHidden("packqty", true);
      if (GVar.IsBowlUse != true && dataGrid2.Columns["bowlpackqty"].Visible) dataGrid2.SetColumnHidden("bowlpackqty", true);
      dataGrid2.SetColumnTypeNumber("packqty", 0);
      dataGrid2.SetColumnTypeNumber("bowlpackqty", 0);
      dataGrid2.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum);


      dataGrid2.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum);
      // dataGrid2 totals cover quantity and the four amount fields. The box, bowl and piece totals
      // for this grid are added later in the unit block, and only when the unit is in use.
      dataGrid2.AddTotalSummary("sup_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid2.AddTotalSummary("vat", GVar.ConfigDB.OptAmtDecNum);
      dataGrid2.AddTotalSummary("dc", GVar.ConfigDB.OptAmtDecNum);
      dataGrid2.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum);

      // Liter and drum totals are added only for this database user, even though the columns'
      // visibility follows the registration check further down.
      if (GVar.Db.DbUser.Equals("calverel"))
      {
        dataGrid1.AddTotalSummary("liter", 2);
        dataGrid1.AddTotalSummary("drum", 2);
      }

      dataGrid2.AddTotalSummary("saleprice", GVar.ConfigDB.OptPriceDecNum);

      if (GVar.License.IsAcntDbLicensed == false)
      {
        // Without the account license, acntname on dataGrid2 is hidden in the same way as on
        // dataGrid1, and only if it is currently visible.
        if (dataGrid2.Columns["acntname"].Visible) dataGrid2.SetColumnHidden("acntname", true);
      }

      // 발주
      dataGrid3.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
      // dataGrid3 formats its quantity, amounts and unit price. Nothing in this method formats
      // saleprice or buyprice on this grid.
      dataGrid3.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid3.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
      dataGrid3.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
      dataGrid3.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid3.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);

      if (GVar.ConfigDB.AddonBoxPrice == false)
      {
        // box_price on dataGrid3 follows the same AddonBoxPrice rule as on dataGrid1 and
        // dataGrid2.
        dataGrid3.SetColumnHidden("box_price", true);
      }
      else
      {
        dataGrid3.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum);
        (dataGrid3.Columns.GetColumnByFieldName("box_price")).ShowInColumnChooser = true;
      }

      if (GVar.IsBoxUse != true && dataGrid3.Columns["packqty"].Visible) dataGrid3.SetColumnHidden("packqty", true);
      if (GVar.IsBowlUse != true && dataGrid3.Columns["bowlpackqty"].Visible) dataGrid3.SetColumnHidden("bowlpackqty", true);
      dataGrid3.SetColumnTypeNumber("packqty", 0);
      dataGrid3.SetColumnTypeNumber("bowlpackqty", 0);

      dataGrid3.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum);
      dataGrid3.AddTotalSummary("sup_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid3.AddTotalSummary("vat", GVar.ConfigDB.OptAmtDecNum);
      dataGrid3.AddTotalSummary("dc", GVar.ConfigDB.OptAmtDecNum);
      dataGrid3.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum);

      // A hidden custom summary on comp_name, kept in gsCompanyTotalCnt so other code can read or
      // update it. It is never drawn in the total row.
      gsCompanyTotalCnt = dataGrid3.TotalSummary.Add(DevExpress.Data.SummaryItemType.Custom, "comp_name");
      // If InitSpread runs again, another hidden Custom item is added to dataGrid3.TotalSummary,
      // and gsCompanyTotalCnt points to the newest one.
      gsCompanyTotalCnt.Visible = false;

      // Marks comp_name as a field the grid's own total calculation skips, since it holds text,
      // not a number.
      dataGrid3.SetNoneCalcFieldName(new string[] { "comp_name" });

      // 재고
      dataGrid4.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
      // dataGrid4 formats and totals the core quantity and amount fields. It has no price or
      // box_price column handled in this method.
      dataGrid4.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid4.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
      dataGrid4.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
      dataGrid4.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid4.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum);
      dataGrid4.AddTotalSummary("sup_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid4.AddTotalSummary("vat", GVar.ConfigDB.OptAmtDecNum);
      dataGrid4.AddTotalSummary("dc", GVar.ConfigDB.OptAmtDecNum);
      dataGrid4.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum);

      if (GVar.IsBoxUse != true && dataGrid4.Columns["packqty"].Visible) dataGrid4.SetColumnHidden("packqty", true);
      if (GVar.IsBowlUse != true && dataGrid4.Columns["bowlpackqty"].Visible) dataGrid4.SetColumnHidden("bowlpackqty", true);
      dataGrid4.SetColumnTypeNumber("packqty", 0);
      dataGrid4.SetColumnTypeNumber("bowlpackqty", 0);

      // The piece, bowl and box counts on dataGrid4 use quantity decimals for display. The pce_qty
      // total is always added, while the box and bowl totals below depend on the unit flags.
      dataGrid4.SetColumnTypeNumber("pce_qty", GVar.ConfigDB.OptQtyDecNum);
      dataGrid4.SetColumnTypeNumber("bowl_qty", GVar.ConfigDB.OptQtyDecNum);
      dataGrid4.SetColumnTypeNumber("box_qty", GVar.ConfigDB.OptQtyDecNum);
      dataGrid4.AddTotalSummary("pce_qty", GVar.ConfigDB.OptAmtDecNum);
      // Box and bowl totals are added only when that unit is in use, so hidden columns get no
      // total.
      if (GVar.IsBoxUse == true) dataGrid4.AddTotalSummary("box_qty", GVar.ConfigDB.OptAmtDecNum);
      if (GVar.IsBowlUse == true) dataGrid4.AddTotalSummary("bowl_qty", GVar.ConfigDB.OptAmtDecNum);

      // cnt gets a total with the quantity decimals but no number format of its own in this
      // method.
      dataGrid4.AddTotalSummary("cnt", GVar.ConfigDB.OptQtyDecNum);

      dataGrid4.SetColumnTypeNumber("jqty", GVar.ConfigDB.OptQtyDecNum);

      // 재고집계
      dataGrid5.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
      // dataGrid5 passes SummaryItemType.Sum explicitly for all four totals, including avg_amt and
      // avg_qty. Those two columns are therefore added up across the rows in the totals row, not
      // averaged.
      dataGrid5.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Sum);

      dataGrid5.SetColumnTypeNumber("avg_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid5.AddTotalSummary("avg_amt", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Sum);

      dataGrid5.SetColumnTypeNumber("tot_qty", GVar.ConfigDB.OptQtyDecNum);
      dataGrid5.AddTotalSummary("tot_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);

      dataGrid5.SetColumnTypeNumber("avg_qty", GVar.ConfigDB.OptQtyDecNum);
      dataGrid5.AddTotalSummary("avg_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);

      // remainamount and limit_amt are formatted with the price decimals and get no total.
      dataGrid5.SetColumnTypeNumber("remainamount", GVar.ConfigDB.OptPriceDecNum);
      dataGrid5.SetColumnTypeNumber("limit_amt", GVar.ConfigDB.OptPriceDecNum);

      // 상품별 거래현황
      dataGrid6.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
      // dataGrid6 formats the core fields plus the buy price, sale price, piece and box columns.
      // Among the unit columns only piece and box are handled on this grid.
      dataGrid6.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid6.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
      dataGrid6.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
      dataGrid6.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid6.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum);
      dataGrid6.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum);
      dataGrid6.SetColumnTypeNumber("pce_qty", GVar.ConfigDB.OptQtyDecNum);
      dataGrid6.SetColumnTypeNumber("box_qty", GVar.ConfigDB.OptQtyDecNum);

      if (GVar.IsBoxUse != true && dataGrid6.Columns["packqty"].Visible) dataGrid6.SetColumnHidden("packqty", true);
      if (GVar.IsBowlUse != true && dataGrid6.Columns["bowlpackqty"].Visible) dataGrid6.SetColumnHidden("bowlpackqty", true);
      dataGrid6.SetColumnTypeNumber("packqty", 0);
      dataGrid6.SetColumnTypeNumber("bowlpackqty", 0);

      dataGrid6.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum);
      dataGrid6.AddTotalSummary("sup_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid6.AddTotalSummary("vat", GVar.ConfigDB.OptAmtDecNum);
      dataGrid6.AddTotalSummary("dc", GVar.ConfigDB.OptAmtDecNum);
      dataGrid6.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid6.AddTotalSummary("pce_qty", GVar.ConfigDB.OptAmtDecNum);
      // The box total on dataGrid6 is added only when boxes are in use. There is no bowl total on
      // this grid.
      if (GVar.IsBoxUse == true)dataGrid6.AddTotalSummary("box_qty", GVar.ConfigDB.OptAmtDecNum);
      dataGrid6.AddTotalSummary("saleprice", GVar.ConfigDB.OptPriceDecNum);

      // 고객별 거래현황
      dataGrid7.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
      // dataGrid7 formats the core amounts. Its totals include cust_cnt with quantity decimals, a
      // column that has no number format set in this method.
      dataGrid7.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid7.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
      dataGrid7.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
      dataGrid7.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);

      dataGrid7.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum);
      dataGrid7.AddTotalSummary("sup_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid7.AddTotalSummary("vat", GVar.ConfigDB.OptAmtDecNum);
      dataGrid7.AddTotalSummary("dc", GVar.ConfigDB.OptAmtDecNum);
      dataGrid7.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid7.AddTotalSummary("cust_cnt", GVar.ConfigDB.OptQtyDecNum);

      // 일정산요약
      dataGrid8.SetColumnTypeNumber("prev_price", GVar.ConfigDB.OptPriceDecNum);
      // All eight money columns on dataGrid8 use the price decimals for both format and total,
      // where other grids use OptAmtDecNum for amounts.
      dataGrid8.SetColumnTypeNumber("sale_price", GVar.ConfigDB.OptPriceDecNum);
      dataGrid8.SetColumnTypeNumber("recv_price", GVar.ConfigDB.OptPriceDecNum);
      dataGrid8.SetColumnTypeNumber("dc_price", GVar.ConfigDB.OptPriceDecNum);
      dataGrid8.SetColumnTypeNumber("bal_price", GVar.ConfigDB.OptPriceDecNum);
      dataGrid8.SetColumnTypeNumber("daysale_price", GVar.ConfigDB.OptPriceDecNum);
      dataGrid8.SetColumnTypeNumber("dayrecv_price", GVar.ConfigDB.OptPriceDecNum);
      dataGrid8.SetColumnTypeNumber("daydc_price", GVar.ConfigDB.OptPriceDecNum);

      dataGrid8.AddTotalSummary("prev_price", GVar.ConfigDB.OptPriceDecNum);
      dataGrid8.AddTotalSummary("sale_price", GVar.ConfigDB.OptPriceDecNum);
      dataGrid8.AddTotalSummary("recv_price", GVar.ConfigDB.OptPriceDecNum);
      dataGrid8.AddTotalSummary("dc_price", GVar.ConfigDB.OptPriceDecNum);
      dataGrid8.AddTotalSummary("bal_price", GVar.ConfigDB.OptPriceDecNum);
      dataGrid8.AddTotalSummary("daysale_price", GVar.ConfigDB.OptPriceDecNum);
      dataGrid8.AddTotalSummary("dayrecv_price", GVar.ConfigDB.OptPriceDecNum);
      dataGrid8.AddTotalSummary("daydc_price", GVar.ConfigDB.OptPriceDecNum);

      // 상품별거래현황 검색
      dataGrid9.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum); 
      // dataGrid9 repeats the dataGrid6 setup, except that it adds no saleprice total.
      dataGrid9.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid9.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
      dataGrid9.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
      dataGrid9.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid9.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum);
      dataGrid9.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum);
      dataGrid9.SetColumnTypeNumber("pce_qty", GVar.ConfigDB.OptQtyDecNum);
      dataGrid9.SetColumnTypeNumber("box_qty", GVar.ConfigDB.OptQtyDecNum);

      if (GVar.IsBoxUse != true && dataGrid9.Columns["packqty"].Visible) dataGrid9.SetColumnHidden("packqty", true);
      if (GVar.IsBowlUse != true && dataGrid9.Columns["bowlpackqty"].Visible) dataGrid9.SetColumnHidden("bowlpackqty", true);
      dataGrid9.SetColumnTypeNumber("packqty", 0);
      dataGrid9.SetColumnTypeNumber("bowlpackqty", 0);

      dataGrid9.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum);
      dataGrid9.AddTotalSummary("sup_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid9.AddTotalSummary("vat", GVar.ConfigDB.OptAmtDecNum);
      dataGrid9.AddTotalSummary("dc", GVar.ConfigDB.OptAmtDecNum);
      dataGrid9.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid9.AddTotalSummary("pce_qty", GVar.ConfigDB.OptAmtDecNum);
      if (GVar.IsBoxUse == true) dataGrid9.AddTotalSummary("box_qty", GVar.ConfigDB.OptAmtDecNum);

      // 고객별 거래현황 검색
      dataGrid10.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
      // dataGrid10 repeats the dataGrid9 setup field for field, including a box total only when
      // boxes are in use.
      dataGrid10.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid10.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
      dataGrid10.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
      dataGrid10.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid10.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum);
      dataGrid10.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum);
      dataGrid10.SetColumnTypeNumber("pce_qty", GVar.ConfigDB.OptQtyDecNum);
      dataGrid10.SetColumnTypeNumber("box_qty", GVar.ConfigDB.OptQtyDecNum);

      if (GVar.IsBoxUse != true && dataGrid10.Columns["packqty"].Visible) dataGrid10.SetColumnHidden("packqty", true);
      if (GVar.IsBowlUse != true && dataGrid10.Columns["bowlpackqty"].Visible) dataGrid10.SetColumnHidden("bowlpackqty", true);
      dataGrid10.SetColumnTypeNumber("packqty", 0);
      dataGrid10.SetColumnTypeNumber("bowlpackqty", 0);

      dataGrid10.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum);
      dataGrid10.AddTotalSummary("sup_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid10.AddTotalSummary("vat", GVar.ConfigDB.OptAmtDecNum);
      dataGrid10.AddTotalSummary("dc", GVar.ConfigDB.OptAmtDecNum);
      dataGrid10.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid10.AddTotalSummary("pce_qty", GVar.ConfigDB.OptAmtDecNum);
      if (GVar.IsBoxUse == true) dataGrid10.AddTotalSummary("box_qty", GVar.ConfigDB.OptAmtDecNum);

      // 영업자별 거래현황 검색
      dataGrid11.SetColumnTypeNumber("tot_amt", radioPrice11.IsChecked == true ? GVar.ConfigDB.OptAmtDecNum : GVar.ConfigDB.OptQtyDecNum);
      // The format of tot_amt depends on the radio read at this moment. For example, if
      // radioPrice11 is checked it gets OptAmtDecNum decimals, otherwise OptQtyDecNum. Its total
      // always uses OptAmtDecNum with an explicit Sum.
      dataGrid11.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Sum);

      // 담당PJT별 거래현황 검색
      if (GVar.ConfigDB.AddonBJ)
      {
        // Formatting for dataGrid12 applies only with the BJ add-on, using the same radio rule as
        // dataGrid11.
        dataGrid12.SetColumnTypeNumber("tot_amt", radioPrice12.IsChecked == true ? GVar.ConfigDB.OptAmtDecNum : GVar.ConfigDB.OptQtyDecNum);
        dataGrid12.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Sum);
        // stock_fqty always uses the quantity decimals. tot_amt and avg_amt follow radioPrice12,
        // and only tot_amt gets a total.
        dataGrid12.SetColumnTypeNumber("stock_fqty", GVar.ConfigDB.OptQtyDecNum); // 재고수량

        dataGrid12.SetColumnTypeNumber("avg_amt", radioPrice12.IsChecked == true ? GVar.ConfigDB.OptAmtDecNum : GVar.ConfigDB.OptQtyDecNum);
      }

      // 박스/볼/낱개 수량
      dataGrid1.SetColumnTypeNumber("box_qty", 0);
      // The box, bowl and piece counts on dataGrid1 to dataGrid3 are displayed with 0 decimals.
      // Their totals below are added with OptQtyDecNum.
      dataGrid1.SetColumnTypeNumber("bowl_qty", 0);
      dataGrid1.SetColumnTypeNumber("pce_qty", 0);
      dataGrid2.SetColumnTypeNumber("box_qty", 0);
      dataGrid2.SetColumnTypeNumber("bowl_qty", 0);
      dataGrid2.SetColumnTypeNumber("pce_qty", 0);
      dataGrid3.SetColumnTypeNumber("box_qty", 0);
      dataGrid3.SetColumnTypeNumber("bowl_qty", 0);
      dataGrid3.SetColumnTypeNumber("pce_qty", 0);

      if (GVar.IsBoxUse)
      {
        // The piece total is tied to box usage, matching the visibility rule at the start of the
        // method. Without box usage, none of these three grids gets a box or piece total.
        dataGrid1.AddTotalSummary("box_qty", GVar.ConfigDB.OptQtyDecNum);
        dataGrid1.AddTotalSummary("pce_qty", GVar.ConfigDB.OptQtyDecNum);
        dataGrid2.AddTotalSummary("box_qty", GVar.ConfigDB.OptQtyDecNum);
        dataGrid2.AddTotalSummary("pce_qty", GVar.ConfigDB.OptQtyDecNum);
        dataGrid3.AddTotalSummary("box_qty", GVar.ConfigDB.OptQtyDecNum);
        dataGrid3.AddTotalSummary("pce_qty", GVar.ConfigDB.OptQtyDecNum);
      }

      if (GVar.IsBowlUse)
      {
        // Bowl totals for dataGrid1 to dataGrid3 are added only with bowl usage, matching the
        // bowl_qty visibility rule set at the start.
        dataGrid1.AddTotalSummary("bowl_qty", GVar.ConfigDB.OptQtyDecNum);
        dataGrid2.AddTotalSummary("bowl_qty", GVar.ConfigDB.OptQtyDecNum);
        dataGrid3.AddTotalSummary("bowl_qty", GVar.ConfigDB.OptQtyDecNum);
      }

      // With the ToolSmart add-on, only admins see the created and updated audit columns.
      if (GVar.ConfigDB.AddonToolSmart && !GVar.LoginUser.IsAdmin)
      {
        dataGrid1.SetColumnHidden("data_created", true);
        dataGrid1.SetColumnHidden("data_updated", true);
      }

      // 구매단가 보기 권한 없음
      if (!GVar.Auth.IsShowBuyPrice)
      {
        // Without the buy-price right, purchase mode hides every amount column on all grids,
        // because all of them carry purchase money. Sale mode hides only cost and profit rate.
        if (m_bizMode == BizMode.BUY)
        {
          dataGrid1.SetColumnHidden("price", true);
          dataGrid1.SetColumnHidden("sup_amt", true);
          dataGrid1.SetColumnHidden("vat", true);
          dataGrid1.SetColumnHidden("dc", true);
          dataGrid1.SetColumnHidden("tot_amt", true);
          // box_price is touched only when the box price add-on is on, since without it the column
          // was already hidden above.
          if (GVar.ConfigDB.AddonBoxPrice) dataGrid1.SetColumnHidden("box_price", true);
          // buyprice and profitrate on dataGrid1 are hidden in purchase mode without the right.
          // cost_self was already hidden earlier, because its own check also requires this right.
          dataGrid1.SetColumnHidden("buyprice", true);
          dataGrid1.SetColumnHidden("profitrate", true);

          // dataGrid2 and dataGrid3 lose their price and amount columns. box_price is hidden only
          // when the AddonBoxPrice add-on is on, for the same reason as on dataGrid1.
          dataGrid2.SetColumnHidden("price", true);
          dataGrid2.SetColumnHidden("sup_amt", true);
          dataGrid2.SetColumnHidden("vat", true);
          dataGrid2.SetColumnHidden("dc", true);
          dataGrid2.SetColumnHidden("tot_amt", true);
          if (GVar.ConfigDB.AddonBoxPrice) dataGrid2.SetColumnHidden("box_price", true);

          dataGrid3.SetColumnHidden("price", true);
          dataGrid3.SetColumnHidden("sup_amt", true);
          dataGrid3.SetColumnHidden("vat", true);
          dataGrid3.SetColumnHidden("dc", true);
          dataGrid3.SetColumnHidden("tot_amt", true);
          if (GVar.ConfigDB.AddonBoxPrice) dataGrid3.SetColumnHidden("box_price", true);

          // dataGrid4, dataGrid6, dataGrid7, dataGrid9 and dataGrid10 lose the four amount fields.
          // They have no unit price column handled in this block.
          dataGrid4.SetColumnHidden("sup_amt", true);
          dataGrid4.SetColumnHidden("vat", true);
          dataGrid4.SetColumnHidden("dc", true);
          dataGrid4.SetColumnHidden("tot_amt", true);

          dataGrid5.SetColumnHidden("tot_amt", true);

          dataGrid6.SetColumnHidden("sup_amt", true);
          dataGrid6.SetColumnHidden("vat", true);
          dataGrid6.SetColumnHidden("dc", true);
          dataGrid6.SetColumnHidden("tot_amt", true);

          dataGrid7.SetColumnHidden("sup_amt", true);
          dataGrid7.SetColumnHidden("vat", true);
          dataGrid7.SetColumnHidden("dc", true);
          dataGrid7.SetColumnHidden("tot_amt", true);

          // Every money column on dataGrid8 is hidden, covering both the period figures and the
          // day figures.
          dataGrid8.SetColumnHidden("prev_price", true);
          dataGrid8.SetColumnHidden("sale_price", true);
          dataGrid8.SetColumnHidden("recv_price", true);
          dataGrid8.SetColumnHidden("dc_price", true);
          dataGrid8.SetColumnHidden("bal_price", true);
          dataGrid8.SetColumnHidden("daysale_price", true);
          dataGrid8.SetColumnHidden("dayrecv_price", true);
          dataGrid8.SetColumnHidden("daydc_price", true);

          dataGrid9.SetColumnHidden("sup_amt", true);
          dataGrid9.SetColumnHidden("vat", true);
          dataGrid9.SetColumnHidden("dc", true);
          dataGrid9.SetColumnHidden("tot_amt", true);

          dataGrid10.SetColumnHidden("sup_amt", true);
          dataGrid10.SetColumnHidden("vat", true);
          dataGrid10.SetColumnHidden("dc", true);
          dataGrid10.SetColumnHidden("tot_amt", true);

          // tot_amt on dataGrid11 and dataGrid12 is hidden here. On dataGrid12 this happens even
          // when AddonBJ is off and its formatting was skipped.
          dataGrid11.SetColumnHidden("tot_amt", true);
          dataGrid12.SetColumnHidden("tot_amt", true);
        }
        else
        {
          // In sale mode, a user without the right loses only the cost figures: buyprice and
          // profitrate on dataGrid1, and buyprice on dataGrid2. Amounts and prices stay visible.
          dataGrid1.SetColumnHidden("buyprice", true);
          dataGrid1.SetColumnHidden("profitrate", true);
          dataGrid2.SetColumnHidden("buyprice", true);
        }
      }

      // Unlike every other AddTotalSummary call in this method, this one passes only the field
      // name, with no decimal count or summary type.
      dataGrid1.AddTotalSummary("dealdate");

      // Per-user grid config: a stored "True" hides charge_name2. A missing key defaults to
      // "False". bool.Parse throws on any other text.
      if (bool.Parse(m_cfgGrid.GetValue("charge_name2", false.ToString())))
      {
        dataGrid1.SetColumnHidden("charge_name2", true);
      }

      // 유통기한
      if (GVar.ConfigDB.AddonExpriation)
      {
        // Each expiration column stays hidden when the user's config says so, but remains in the
        // column chooser so it can be brought back.
        if (bool.Parse(m_cfgGrid.GetValue("expriation_type", false.ToString())))
        {
          dataGrid1.SetColumnHidden("expriation_type", true);
          // Setting ShowInColumnChooser to true after hiding keeps the column listed in the
          // chooser, so the user can show it again from there.
          col_expriation_type.ShowInColumnChooser = true;
        }

        // Each of the three expiration columns is checked against its own key in m_cfgGrid, so a
        // user can hide any combination of them.
        if (bool.Parse(m_cfgGrid.GetValue("expriation_day", false.ToString())))
        {
          dataGrid1.SetColumnHidden("expriation_day", true);
          col_expriation_day.ShowInColumnChooser = true;
        }

        if (bool.Parse(m_cfgGrid.GetValue("expriation_date", false.ToString())))
        {
          dataGrid1.SetColumnHidden("expriation_date", true);
          col_expriation_date.ShowInColumnChooser = true;
        }
      }

      // LOT 관리
      if (GVar.ConfigDB.AddonLotManage)
      {
        // Same rule as the expiration columns: a hidden LOT column stays selectable in the
        // chooser.
        if (bool.Parse(m_cfgGrid.GetValue("lot_code", false.ToString())))
        {
          // Only lot_code is handled under AddonLotManage. Its config key uses the same name as
          // the field, as the expiration keys do.
          dataGrid1.SetColumnHidden("lot_code", true);
          col_lot_code.ShowInColumnChooser = true;
        }
      }

      // Allalor sale mode renames the price headers to sales wording and hides the import-cost
      // breakdown columns. Allalor purchase mode formats those columns and hides the base price pair
      // instead.
      if (GVar.ConfigDB.AddonAllalor)
      {
        if (m_bizMode == BizMode.SALE) // 매출
        {
          // 컬럼 Header 변경
          dataGrid1.Columns.GetColumnByFieldName("price").Header = "매출단가";
          // box_price is renamed even when AddonBoxPrice is off and the column is hidden, so the
          // new header appears only if the add-on is on.
          dataGrid1.Columns.GetColumnByFieldName("box_price").Header = "매출박스단가";
          dataGrid1.Columns.GetColumnByFieldName("tot_amt").Header = "매출합계";
          dataGrid1.Columns.GetColumnByFieldName("buyprice").Header = "상품원가";

          dataGrid2.Columns.GetColumnByFieldName("price").Header = "매출단가";
          dataGrid2.Columns.GetColumnByFieldName("box_price").Header = "매출박스단가";
          dataGrid2.Columns.GetColumnByFieldName("tot_amt").Header = "매출합계";
          dataGrid2.Columns.GetColumnByFieldName("buyprice").Header = "상품원가";

          dataGrid3.Columns.GetColumnByFieldName("price").Header = "매출단가";
          dataGrid3.Columns.GetColumnByFieldName("box_price").Header = "매출박스단가";
          dataGrid3.Columns.GetColumnByFieldName("tot_amt").Header = "매출합계";

          // On grids that have no unit price column handled here, only tot_amt is renamed.
          // dataGrid8, dataGrid11 and dataGrid12 keep their headers.
          dataGrid4.Columns.GetColumnByFieldName("tot_amt").Header = "매출합계";

          dataGrid5.Columns.GetColumnByFieldName("tot_amt").Header = "매출합계";

          dataGrid6.Columns.GetColumnByFieldName("tot_amt").Header = "매출합계";
          dataGrid6.Columns.GetColumnByFieldName("buyprice").Header = "상품원가";

          dataGrid7.Columns.GetColumnByFieldName("tot_amt").Header = "매출합계";

          dataGrid9.Columns.GetColumnByFieldName("tot_amt").Header = "매출합계";
          dataGrid9.Columns.GetColumnByFieldName("buyprice").Header = "상품원가";

          dataGrid10.Columns.GetColumnByFieldName("tot_amt").Header = "매출합계";
          dataGrid10.Columns.GetColumnByFieldName("buyprice").Header = "상품원가";


     
          // 칼럼 숨김..
          dataGrid1.Columns.GetColumnByFieldName("exportdate").Visible = false;
          // In sale mode, dataGrid1 drops the export date and every import-cost breakdown column
          // from both the view and the chooser.
          dataGrid1.Columns.GetColumnByFieldName("exportdate").ShowInColumnChooser = false;

          dataGrid1.Columns.GetColumnByFieldName("sd_price").Visible = false;
          dataGrid1.Columns.GetColumnByFieldName("sd_price").ShowInColumnChooser = false;

          dataGrid1.Columns.GetColumnByFieldName("sd_tot_amt").Visible = false;
          dataGrid1.Columns.GetColumnByFieldName("sd_tot_amt").ShowInColumnChooser = false;

          dataGrid1.Columns.GetColumnByFieldName("etc_price").Visible = false;
          dataGrid1.Columns.GetColumnByFieldName("etc_price").ShowInColumnChooser = false;

          dataGrid1.Columns.GetColumnByFieldName("etc_price_amt").Visible = false;
          dataGrid1.Columns.GetColumnByFieldName("etc_price_amt").ShowInColumnChooser = false;

          dataGrid1.Columns.GetColumnByFieldName("sd_tot_amt").Visible = false;
          dataGrid1.Columns.GetColumnByFieldName("sd_tot_amt").ShowInColumnChooser = false;

          dataGrid1.Columns.GetColumnByFieldName("calc_cost_allalor").Visible = false;
          dataGrid1.Columns.GetColumnByFieldName("calc_cost_allalor").ShowInColumnChooser = false;

          dataGrid1.Columns.GetColumnByFieldName("calc_cost_allalor_qty").Visible = false;
          dataGrid1.Columns.GetColumnByFieldName("calc_cost_allalor_qty").ShowInColumnChooser = false;

          dataGrid1.Columns.GetColumnByFieldName("exchange_f_allalor").Visible = false;
          dataGrid1.Columns.GetColumnByFieldName("exchange_f_allalor").ShowInColumnChooser = false;

          dataGrid1.Columns.GetColumnByFieldName("tariff_f_allalor").Visible = false;
          dataGrid1.Columns.GetColumnByFieldName("tariff_f_allalor").ShowInColumnChooser = false;

          dataGrid1.Columns.GetColumnByFieldName("vat_f_allalor").Visible = false;
          dataGrid1.Columns.GetColumnByFieldName("vat_f_allalor").ShowInColumnChooser = false;

          dataGrid1.Columns.GetColumnByFieldName("chrriage_f_allalor").Visible = false;
          dataGrid1.Columns.GetColumnByFieldName("chrriage_f_allalor").ShowInColumnChooser = false;

          dataGrid1.Columns.GetColumnByFieldName("commission_f_allalor").Visible = false;
          dataGrid1.Columns.GetColumnByFieldName("commission_f_allalor").ShowInColumnChooser = false;

          dataGrid1.Columns.GetColumnByFieldName("out_total").Visible = false;
          dataGrid1.Columns.GetColumnByFieldName("out_total").ShowInColumnChooser = false;

          // mootobase_price is formatted only in sale mode. Purchase mode hides it together with
          // its name column.
          dataGrid1.SetColumnTypeNumber("mootobase_price", GVar.ConfigDB.OptPriceDecNum);
        }
        else
        {
          // sd_tot_amt is formatted with a fixed 2 decimals, while the other breakdown columns in
          // this branch use OptAmtDecNum.
          dataGrid1.SetColumnTypeNumber("sd_price", GVar.ConfigDB.OptAmtDecNum);
          dataGrid1.SetColumnTypeNumber("sd_tot_amt", 2);

          dataGrid1.SetColumnTypeNumber("etc_price", GVar.ConfigDB.OptAmtDecNum);
          dataGrid1.SetColumnTypeNumber("etc_price_amt", GVar.ConfigDB.OptAmtDecNum);
          dataGrid1.SetColumnTypeNumber("calc_cost_allalor", GVar.ConfigDB.OptAmtDecNum);
          dataGrid1.SetColumnTypeNumber("calc_cost_allalor_qty", GVar.ConfigDB.OptAmtDecNum);
          dataGrid1.SetColumnTypeNumber("exchange_f_allalor", GVar.ConfigDB.OptAmtDecNum);
          dataGrid1.SetColumnTypeNumber("tariff_f_allalor", GVar.ConfigDB.OptAmtDecNum);
          dataGrid1.SetColumnTypeNumber("vat_f_allalor", GVar.ConfigDB.OptAmtDecNum);
          dataGrid1.SetColumnTypeNumber("chrriage_f_allalor", GVar.ConfigDB.OptAmtDecNum);
          dataGrid1.SetColumnTypeNumber("commission_f_allalor", GVar.ConfigDB.OptAmtDecNum);
          dataGrid1.SetColumnTypeNumber("out_total", GVar.ConfigDB.OptAmtDecNum);

          // The purchase branch removes the base price name and value columns, which are used only
          // for sales under AddonAllalor.
          dataGrid1.Columns.GetColumnByFieldName("mootobase_pricename").Visible = false;
          dataGrid1.Columns.GetColumnByFieldName("mootobase_pricename").ShowInColumnChooser = false;
          dataGrid1.Columns.GetColumnByFieldName("mootobase_price").Visible = false;
          dataGrid1.Columns.GetColumnByFieldName("mootobase_price").ShowInColumnChooser = false;

        }
      }
      else
      {
        // Without AddonAllalor, every import-cost column and both base price columns are removed
        // from dataGrid1 in either mode.
        dataGrid1.Columns.GetColumnByFieldName("exportdate").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("exportdate").ShowInColumnChooser = false;
        dataGrid1.Columns.GetColumnByFieldName("sd_price").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("sd_price").ShowInColumnChooser = false;
        dataGrid1.Columns.GetColumnByFieldName("sd_tot_amt").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("sd_tot_amt").ShowInColumnChooser = false;
        dataGrid1.Columns.GetColumnByFieldName("etc_price").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("etc_price").ShowInColumnChooser = false;
        dataGrid1.Columns.GetColumnByFieldName("etc_price_amt").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("etc_price_amt").ShowInColumnChooser = false;
        dataGrid1.Columns.GetColumnByFieldName("sd_tot_amt").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("sd_tot_amt").ShowInColumnChooser = false;
        dataGrid1.Columns.GetColumnByFieldName("calc_cost_allalor").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("calc_cost_allalor").ShowInColumnChooser = false;
        dataGrid1.Columns.GetColumnByFieldName("calc_cost_allalor_qty").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("calc_cost_allalor_qty").ShowInColumnChooser = false;
        dataGrid1.Columns.GetColumnByFieldName("exchange_f_allalor").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("exchange_f_allalor").ShowInColumnChooser = false;
        dataGrid1.Columns.GetColumnByFieldName("tariff_f_allalor").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("tariff_f_allalor").ShowInColumnChooser = false;
        dataGrid1.Columns.GetColumnByFieldName("vat_f_allalor").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("vat_f_allalor").ShowInColumnChooser = false;
        dataGrid1.Columns.GetColumnByFieldName("chrriage_f_allalor").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("chrriage_f_allalor").ShowInColumnChooser = false;
        dataGrid1.Columns.GetColumnByFieldName("commission_f_allalor").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("commission_f_allalor").ShowInColumnChooser = false;
        dataGrid1.Columns.GetColumnByFieldName("out_total").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("out_total").ShowInColumnChooser = false;
        dataGrid1.Columns.GetColumnByFieldName("mootobase_pricename").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("mootobase_pricename").ShowInColumnChooser = false;
        dataGrid1.Columns.GetColumnByFieldName("mootobase_price").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("mootobase_price").ShowInColumnChooser = false;
      }
        
      // basesale_cost is shown only in sale mode for the listed databases; everywhere else it is
      // removed.
      if ((m_bizMode == BizMode.SALE) && (GVar.Db.DbUser.Contains("welriria") || GVar.Db.DbUser.Contains("alsadex")))
      {
        dataGrid1.SetColumnTypeNumber("basesale_cost", GVar.ConfigDB.OptPriceDecNum);
      }
      else
      {
        // Any mode or database user outside the listed ones loses basesale_cost from both the view
        // and the column chooser.
        dataGrid1.Columns.GetColumnByFieldName("basesale_cost").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("basesale_cost").ShowInColumnChooser = false;
      }

      if (!GVar.ConfigDB.AddonWeblink)
      {
        // Without AddonWeblink, the inspection quantity, loss rate and inspection price columns
        // are removed from dataGrid1 in every mode.
        dataGrid1.Columns.GetColumnByFieldName("inspection_qty").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("inspection_qty").ShowInColumnChooser = false;

        dataGrid1.Columns.GetColumnByFieldName("lossrate").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("lossrate").ShowInColumnChooser = false;

        dataGrid1.Columns.GetColumnByFieldName("inspection_price").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("inspection_price").ShowInColumnChooser = false;
      }
      else
      {
        // Inspection quantity, loss rate and inspection price apply only to sales under Weblink.
        // lossrate is shown as a percent with 1 decimal.
        if (m_bizMode != BizMode.SALE)
        {
          // In purchase mode these three inspection columns are removed even though the add-on is
          // on.
          dataGrid1.Columns.GetColumnByFieldName("inspection_qty").Visible = false;
          dataGrid1.Columns.GetColumnByFieldName("inspection_qty").ShowInColumnChooser = false;

          dataGrid1.Columns.GetColumnByFieldName("lossrate").Visible = false;
          dataGrid1.Columns.GetColumnByFieldName("lossrate").ShowInColumnChooser = false;

          dataGrid1.Columns.GetColumnByFieldName("inspection_price").Visible = false;
          dataGrid1.Columns.GetColumnByFieldName("inspection_price").ShowInColumnChooser = false;
        }
        else
        {
          dataGrid1.SetColumnTypeNumber("inspection_qty", GVar.ConfigDB.OptQtyDecNum);
          dataGrid1.SetColumnTypePercent("lossrate", 1);
          dataGrid1.SetColumnTypeNumber("inspection_price", GVar.ConfigDB.OptPriceDecNum);

          // Only inspection_qty gets a total. inspection_price and lossrate are formatted but not
          // summed.
          dataGrid1.AddTotalSummary("inspection_qty", GVar.ConfigDB.OptQtyDecNum);
        }
      }

      // The week header and dpDname12 start collapsed. The header is shown again only for BJ sale
      // mode.
      HeaderWeek.Visibility = System.Windows.Visibility.Collapsed;

      this.dpDname12.Visibility = System.Windows.Visibility.Collapsed;

      if (GVar.ConfigDB.AddonBJ && m_bizMode == BizMode.SALE) // 매출
      {
        // The week header is made visible only for AddonBJ in sale mode. dpDname12 has no branch
        // in this method that makes it visible again.
        HeaderWeek.Visibility = System.Windows.Visibility.Visible;
      }

      // The liter and drum columns exist only for these registrations, with 2 decimals. All others
      // remove them.
      if (GVar.License.RegisterID == "evderel" || GVar.License.RegisterID == "calverel")
      {
        dataGrid1.SetColumnTypeNumber("liter", 2);
        dataGrid1.SetColumnTypeNumber("drum", 2);
      }
      else
      {
        // Other registrations remove liter and drum from both the view and the chooser, even when
        // the database user check above has added totals for them.
        dataGrid1.Columns.GetColumnByFieldName("liter").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("liter").ShowInColumnChooser = false;

        dataGrid1.Columns.GetColumnByFieldName("drum").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("drum").ShowInColumnChooser = false;
      }

      if (GVar.Db.DbUser.Equals("telvidor") || GVar.ConfigDB.AddonOneFood || GVar.Db.DbUser.Equals("dalvalia") )
      {
        // In summary type 0 for these databases or the OneFood add-on, unit price is read-only.
        // Users in office 1 also cannot edit the buy price.
        if ( GMod.ConvertToInt( cmbSumType1.SelectedValue )  == 0)
        {
          // GMod.ConvertToInt turns the selected summary type into a number. In type 0, price
          // becomes read-only. For example, a user with OfficeCode 1 gets both price and buyprice
          // locked, while a user with OfficeCode 2 gets only price locked.
          dataGrid1.Columns["price"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;

          if ( GVar.LoginUser.OfficeCode == 1)
          {
            dataGrid1.Columns["buyprice"].AllowEditing = DevExpress.Utils.DefaultBoolean.False ;
          }
         
        }
      }

      if (GVar.Db.DbUser == "drarenex" || GVar.Db.DbUser == "quadadex" || GVar.Db.DbUser == "dalvalia33")
      {
        // When this right is granted for these databases, the view mode hides cost and profit rate
        // on every grid that has them.
        if (GVar.Auth.GetValue("CustCateBuySaleTypeView", J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, false))
        {  // 뷰모드 거래원가, 이익율 숨김
          // buyprice is removed from every grid that formats it, and profitrate is removed from
          // dataGrid1, the only grid in this method that has it.
          dataGrid1.Columns.GetColumnByFieldName("buyprice").Visible = false;
          dataGrid1.Columns.GetColumnByFieldName("buyprice").ShowInColumnChooser = false;

          dataGrid2.Columns.GetColumnByFieldName("buyprice").Visible = false;
          dataGrid2.Columns.GetColumnByFieldName("buyprice").ShowInColumnChooser = false;

          dataGrid6.Columns.GetColumnByFieldName("buyprice").Visible = false;
          dataGrid6.Columns.GetColumnByFieldName("buyprice").ShowInColumnChooser = false;

          dataGrid9.Columns.GetColumnByFieldName("buyprice").Visible = false;
          dataGrid9.Columns.GetColumnByFieldName("buyprice").ShowInColumnChooser = false;

          dataGrid10.Columns.GetColumnByFieldName("buyprice").Visible = false;
          dataGrid10.Columns.GetColumnByFieldName("buyprice").ShowInColumnChooser = false;

          dataGrid1.Columns.GetColumnByFieldName("profitrate").Visible = false;
          dataGrid1.Columns.GetColumnByFieldName("profitrate").ShowInColumnChooser = false;

        }
      }

      for (int i = 1; i <= 8; i++)
      {
        string name = GVar.ConfigDB.GetValue("거래처추가항목명칭_" + i, "");
        if (name != string.Empty)
        {
          // This loop reads the same customer extra-field keys as the earlier loop for dataGrid1
          // and dataGrid5, but writes to dataGrid3's user_define columns.
          dataGrid3.Columns["user_define" + i].Header = name;  // 발주
        }
        else
        {
          // Unlike the loop above, dataGrid3 always gets a header: the configured name, or the
          // resource text followed by the number.
          dataGrid3.Columns["user_define" + i].Header = J3Main.Properties.Resources.Str01794 + i;
        }
      }

      // The midx and seq columns are shown only for summary type 0 with the JH service add-on.
      // Other types hide them entirely.
      if (GVar.ConfigDB.AddonJHService)
      {
        if ( GMod.ConvertToInt( cmbSumType1.SelectedValue )  == 0)
        {
          // In type 0, Visible is set to true explicitly, so midx and seq are shown even if they
          // are declared hidden.
          dataGrid1.Columns.GetColumnByFieldName("midx").Visible = true;
          dataGrid1.Columns.GetColumnByFieldName("midx").ShowInColumnChooser= true;

          dataGrid1.Columns.GetColumnByFieldName("seq").Visible = true;
          dataGrid1.Columns.GetColumnByFieldName("seq").ShowInColumnChooser = true;
        }
        else
        {
          dataGrid1.Columns.GetColumnByFieldName("midx").Visible = false;
          dataGrid1.Columns.GetColumnByFieldName("midx").ShowInColumnChooser= false;

          dataGrid1.Columns.GetColumnByFieldName("seq").Visible = false;
          dataGrid1.Columns.GetColumnByFieldName("seq").ShowInColumnChooser= false;
        }
      }

      // baseprice gets the amount format in every summary type. Only its visibility depends on the
      // type check below.
      dataGrid1.SetColumnTypeNumber("baseprice", GVar.ConfigDB.OptAmtDecNum);

      // Base price is offered only for summary type 0. Any other type removes it from both the
      // view and the column chooser.
      if ( GMod.ConvertToInt( cmbSumType1.SelectedValue) == 0)
      {
        // In type 0, baseprice is always offered in the chooser, even when the user's config keeps
        // it hidden.
        dataGrid1.Columns.GetColumnByFieldName("baseprice").ShowInColumnChooser = true;

        // A stored value of "True" under "baseprice" means the user hid the column, so it is left
        // hidden. bool.Parse throws on any non-boolean text.
        if (!bool.Parse(m_cfgGrid.GetValue("baseprice", false.ToString())))
        {
          // Restores the saved position only when the column already has a place in the layout
          // (VisibleIndex >= 0). With no saved "baseprice1_idx", the default is the column count,
          // which puts it last. For example, 40 columns gives index 40.
          if (col_baseprice_1.VisibleIndex >= 0) col_baseprice_1.VisibleIndex = GMod.ConvertToInt( m_cfgGrid.GetValue("baseprice1_idx", dataGrid1.Columns.Count.ToString()));
          
          // The column is shown after any saved position has been applied, so a restored index is
          // in place before the column becomes visible.
          col_baseprice_1.Visible = true;
        }
      }
      else
      {
        // For any summary type other than 0, both the view and the chooser lose baseprice,
        // whatever the user's config says.
        dataGrid1.Columns.GetColumnByFieldName("baseprice").Visible = false;
        dataGrid1.Columns.GetColumnByFieldName("baseprice").ShowInColumnChooser = false;
      }

      
      // The panel background follows sale or purchase mode.
      Modules.ControlsUtil.SetDocumentPanelBackground(backPanel, m_bizMode, true);

    }
    #endregion
  }
}

/*
 * Runs the checkbox-gated editing form of the product window and its supplier grid. Each "chk_"
 * checkbox enables the DockPanel named with "dcp_" in its place, through SetIsEnabled. The
 * select-all box and the price, point and permission rules are all funneled through that method.
 * Buttons open master-data dialogs and reload the matching combo boxes when the dialog returns
 * true. The supplier grid works on m_dtTable_Product_Buy, which is keyed by ccode and always ends
 * in one blank entry row with ccode -1; DbSaveBuy copies its real rows into product_buy for a
 * given pcode, or deletes them and logs the deletion.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
  public partial class ProductMutilSaveWindow : Window
  {
    private void btnProdCateGroup2_Click(object sender, RoutedEventArgs e)
    {
      // The dialog is modal, so the combos below are reloaded only after it closes.
      bool? dialogResult = new ProductCategoryGroupManageWindow(1)
      {
        Owner = this
      }.ShowDialog();
      // The test passes only when ShowDialog returned true; false and null skip the reload.
      if (dialogResult.GetValueOrDefault() == true & dialogResult.HasValue)
      {
        // Both category-group combos are reloaded because the dialog may have changed either list.
        // The current SelectedValue is passed along with the new data.
        FillComboBoxUtil.Fill(cmbProdCateGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), FillComboBoxUtil.TopItemType.NONE, cmbProdCateGroup1.SelectedValue);
        FillComboBoxUtil.Fill(cmbProdCateGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), FillComboBoxUtil.TopItemType.NONE, cmbProdCateGroup2.SelectedValue);
      }
    }

    private void btnMaker_Click(object sender, RoutedEventArgs e)
    {
      ProductMakerManageWindow productMakerManageWindow = new ProductMakerManageWindow(ProductMakerOrUnit.MAKER_MANGE, false);
      productMakerManageWindow.Owner = this;
      bool? dialogResult = productMakerManageWindow.ShowDialog();
      if (dialogResult.GetValueOrDefault() == true & dialogResult.HasValue)
      {
        FillComboBoxUtil.Fill(cmbMaker, ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, cmbMaker.SelectedValue);
        // A Code_Result of 0 means the dialog reported no maker to pick, so the refreshed combo
        // keeps the selection passed to Fill.
        if (productMakerManageWindow.Code_Result == 0)
          return;
        cmbMaker.SelectedValue = productMakerManageWindow.Code_Result;
      }
    }

    private void btnPackqty_Click(object sender, RoutedEventArgs e)
    {
      // Help text built from four resource strings separated by blank lines, with the product name
      // as the caption.
      MsgBox.ShowInformation(J3Main.Properties.Resources.Str05957 + "\n\n" + J3Main.Properties.Resources.Str05956 + "\n\n" + J3Main.Properties.Resources.Str05958 + "\n\n" + J3Main.Properties.Resources.Str05955, GMod.GetApplicationProductName());
    }

    private void btnDec_Click(object sender, RoutedEventArgs e)
    {
      MsgBox.ShowInformation(J3Main.Properties.Resources.Str11016 + "\n\n" + J3Main.Properties.Resources.Str11017, "");
    }

    /// <summary>
    /// Copies the select-all state onto the checkboxes in field, tab1 and field_tab2 through
    /// field_tab5, then syncs each affected panel.
    /// </summary>
    private void chkAllCheck_Click(object sender, RoutedEventArgs e)
    {
      bool followsAll = true;
      foreach (CheckBox checkBox in ControlsUtil.FindVisualChildren_Ver2<CheckBox>(field))
      {
        // The flag is reset for each checkbox, so a name in the exclusion list affects only that
        // one box.
        followsAll = true;
        switch (checkBox.Name)
        {
          // Excluded boxes keep their own state. They include status flags, the select-all box
          // itself, the price-percentage toggles and the delete toggles, which must stay an
          // explicit choice.
          case "chkEord_hidden":
            followsAll = false;
            break;
          case "chkEord_Stop_yn":
            followsAll = false;
            break;
          case "chkHideData":
            followsAll = false;
            break;
          case "chkAllCheck":
            followsAll = false;
            break;
          case "chkAllOffice":
            followsAll = false;
            break;
          case "chk_SalePrice_Pct":
            followsAll = false;
            break;
          case "chk_BuyPrice_Pct":
            followsAll = false;
            break;
          case "chk_BasePrice_Pct":
            followsAll = false;
            break;
          case "chk_Cust_Delete":
            followsAll = false;
            break;
          case "chk_Load_Delete":
            followsAll = false;
            break;
          case "chk_Optimum_Delete":
            followsAll = false;
            break;
          case "chkEord_infinite_Stock":
            followsAll = false;
            break;
          case "chkEord_IsBoxOnlyOrd":
            followsAll = false;
            break;
        }
        if (followsAll)
        {
          if (chkAllCheck.IsChecked.GetValueOrDefault() == true && chkAllCheck.IsChecked.HasValue)
          {
            checkBox.IsChecked = new bool?(true);
          }
          else
          {
            checkBox.IsChecked = new bool?(false);
          }
          SetIsEnabled(checkBox);
        }
      }
      // Every checkbox under tab1 follows the select-all state, with no exclusions.
      foreach (CheckBox checkBox in ControlsUtil.FindVisualChildren_Ver2<CheckBox>(tab1))
      {
        bool? allChecked = chkAllCheck.IsChecked;
        if (allChecked.GetValueOrDefault() == true & allChecked.HasValue)
        {
          checkBox.IsChecked = new bool?(true);
        }
        else
        {
          checkBox.IsChecked = new bool?(false);
        }
        SetIsEnabled(checkBox);
      }
      foreach (CheckBox checkBox in ControlsUtil.FindVisualChildren_Ver2<CheckBox>(field_tab2))
      {
        bool follows = true;
        // The delete toggle is never set by select-all. Its enabled state follows chk_Cust
        // instead, as set below.
        if (checkBox.Name == "chk_Cust_Delete")
        {
          follows = false;
        }
        if (follows)
        {
          if (chkAllCheck.IsChecked.GetValueOrDefault() == true && chkAllCheck.IsChecked.HasValue)
          {
            checkBox.IsChecked = new bool?(true);
          }
          else
          {
            checkBox.IsChecked = new bool?(false);
          }
          SetIsEnabled(checkBox);
          if (checkBox.Name == "chk_Cust")
          {
            // Delete is only usable while its parent checkbox is ticked; e.g. select-all off
            // leaves chk_Cust unchecked and chk_Cust_Delete disabled.
            chk_Cust_Delete.IsEnabled = chk_Cust.IsChecked.Value;
          }
        }
      }
      foreach (CheckBox checkBox in ControlsUtil.FindVisualChildren_Ver2<CheckBox>(field_tab3))
      {
        bool follows = true;
        if (checkBox.Name == "chk_Load_Delete")
        {
          follows = false;
        }
        if (follows)
        {
          if (chkAllCheck.IsChecked.GetValueOrDefault() == true && chkAllCheck.IsChecked.HasValue)
          {
            checkBox.IsChecked = new bool?(true);
          }
          else
          {
            checkBox.IsChecked = new bool?(false);
          }
          SetIsEnabled(checkBox);
          if (checkBox.Name == "chk_Load")
          {
            chk_Load_Delete.IsEnabled = chk_Load.IsChecked.Value;
          }
        }
      }
      foreach (CheckBox checkBox in ControlsUtil.FindVisualChildren_Ver2<CheckBox>(field_tab4))
      {
        bool follows = true;
        if (checkBox.Name == "chk_Optimum_Delete")
        {
          follows = false;
        }
        if (follows)
        {
          if (chkAllCheck.IsChecked.GetValueOrDefault() == true && chkAllCheck.IsChecked.HasValue)
          {
            checkBox.IsChecked = new bool?(true);
          }
          else
          {
            checkBox.IsChecked = new bool?(false);
          }
          SetIsEnabled(checkBox);
          if (checkBox.Name == "chk_Optimum")
          {
            chk_Optimum_Delete.IsEnabled = chk_Optimum.IsChecked.Value;
          }
        }
      }
      foreach (CheckBox checkBox in ControlsUtil.FindVisualChildren_Ver2<CheckBox>(field_tab5))
      {
        if (chkAllCheck.IsChecked.GetValueOrDefault() == true && chkAllCheck.IsChecked.HasValue)
        {
          checkBox.IsChecked = new bool?(true);
        }
        else
        {
          checkBox.IsChecked = new bool?(false);
        }
        SetIsEnabled(checkBox);
      }
      // The three percentage options (sale, buy, base) are re-derived from their parent price
      // checkboxes after the bulk change.
      SetPricePercent(0);
      SetPricePercent(1);
      SetPricePercent(2);
      // Runs last so that it overrides select-all. With the point add-on on and point editing
      // limited, the point box is forced off and locked together with its rate field.
      if (!GVar.ConfigDB.AddonPointManage || !GVar.Auth.PointEditLimit)
        return;
      chk_Point.IsChecked = new bool?(false);
      chk_Point.IsEnabled = false;
      txtPointRate.IsEnabled = false;
    }

    private void chk_Norm_Click(object sender, RoutedEventArgs e)
    {
      // The confirmation appears only when the box is being ticked, with No as the default button.
      // Answering No reverts the tick and skips SetIsEnabled, so the panel keeps its disabled
      // state.
      if (chk_Norm.IsChecked.Value && MessageBoxResult.No == MessageBox.Show("※ [규격] 수정 시 복구할 수 없으며, 기존에 입력한 전표의 규격도 함께 변경됩니다." + Environment.NewLine + "그래도 규격을 일괄수정 하시겠습니까?", J3Main.Properties.Resources.Str05937, MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No))
      {
        chk_Norm.IsChecked = new bool?(false);
      }
      else
      {
        SetIsEnabled(chk_Norm);
      }
    }

    private void chk_Prod_cate_code_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_Prod_cate_code);
    }

    private void chk_ProdCateGroup1_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_ProdCateGroup1);
    }

    private void chk_ProdCateGroup2_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_ProdCateGroup2);
    }

    private void chk_Remarks1_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_Remarks1);
    }

    private void chk_PosMain_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_PosMain);
    }

    private void chk_ShopHidden_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_ShopHidden);
    }

    private void chk_Distribute_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_Distribute);
    }

    private void chk_UseStock_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_UseStock);
    }

    private void chk_Ordersum_Except_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_Ordersum_Except);
    }

    private void chk_Pinking_Except_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_Pinking_Except);
    }

    private void chk_Ccc_except_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_Ccc_except);
    }

    private void chk_Color_name_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_Color_name);
    }

    private void chk_Color_code_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_Color_code);
    }

    private void chk_Maker_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_Maker);
    }

    private void chk_Stock_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_Stock);
    }

    private void chk_Packqty_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_Packqty);
    }

    private void chk_TaxYn_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_TaxYn);
    }

    private void chk_Unit_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_Unit);
    }

    private void chk_Prod_wt_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_Prod_wt);
    }

    private void chk_Image_Click(object sender, RoutedEventArgs e)
    {
      // Uses the sender rather than a named field, so one handler can serve any checkbox whose
      // panel follows the "dcp_" naming.
      CheckBox checkBox = (CheckBox) sender;
      SetIsEnabled(checkBox);
    }

    private void chk_Eord_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_Eord);
    }

    private void chk_Eord_stop_reason_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_Eord_stop_reason);
    }

    private void chk_SalePrice_Click(object sender, RoutedEventArgs e)
    {
      // chk_SalePrice and chk_SalePrice2 mirror each other. Each one gates its own panel, so both
      // panels are synced, and then the sale percentage option is updated.
      SetIsEnabled(chk_SalePrice);
      chk_SalePrice2.IsChecked = chk_SalePrice.IsChecked;
      SetIsEnabled(chk_SalePrice2);
      SetPricePercent(0);
    }

    private void chk_SalePrice2_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_SalePrice2);
      chk_SalePrice.IsChecked = chk_SalePrice2.IsChecked;
      SetIsEnabled(chk_SalePrice);
      SetPricePercent(0);
    }

    private void chk_SalePrice_Pct_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_SalePrice_Pct);
    }

    private void chk_BasePirce_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_BasePirce);
      SetPricePercent(2);
    }

    private void chk_BasePrice_Pct_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_BasePrice_Pct);
    }

    private void chk_BuyPrice_Click(object sender, RoutedEventArgs e)
    {
      // Without buy-price edit permission the tick is undone before the rest runs. Both mirrored
      // panels and the percentage option then end up disabled.
      if (!GVar.Auth.IsEditBuyPrice)
      {
        MessageBox.Show("매입가 수정권한이 없습니다.");
        chk_BuyPrice.IsChecked = new bool?(false);
      }
      SetIsEnabled(chk_BuyPrice);
      chk_BuyPrice2.IsChecked = chk_BuyPrice.IsChecked;
      SetIsEnabled(chk_BuyPrice2);
      SetPricePercent(1);
    }

    private void chk_BuyPrice2_Click(object sender, RoutedEventArgs e)
    {
      // Mirror of chk_BuyPrice_Click with the roles of the two checkboxes swapped.
      if (!GVar.Auth.IsEditBuyPrice)
      {
        MessageBox.Show("매입가 수정권한이 없습니다.");
        chk_BuyPrice2.IsChecked = new bool?(false);
      }
      SetIsEnabled(chk_BuyPrice2);
      chk_BuyPrice.IsChecked = chk_BuyPrice2.IsChecked;
      SetIsEnabled(chk_BuyPrice);
      SetPricePercent(1);
    }

    private void chk_BuyPrice_Pct_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_BuyPrice_Pct);
    }

    private void chk_Employees_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_Employees);
    }

    private void chk_Hide_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_Hide);
    }

    private void chk_UserDefine1_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_UserDefine1);
    }

    private void chk_UserDefine2_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_UserDefine2);
    }

    private void chk_UserDefine3_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_UserDefine3);
    }

    private void chk_UserDefine4_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_UserDefine4);
    }

    private void chk_UserDefine5_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_UserDefine5);
    }

    private void chk_UserDefine6_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_UserDefine6);
    }

    private void chk_UserDefine7_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_UserDefine7);
    }

    private void chk_UserDefine8_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_UserDefine8);
    }

    private void chk_UserDefine9_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_UserDefine9);
    }

    private void chk_UserDefine10_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_UserDefine10);
    }

    private void chk_BuyAcntCode_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_BuyAcntCode);
    }

    private void chk_SaleAcntCode_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_SaleAcntCode);
    }

    private void chk_acnt_tax_non_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_acnt_tax_non);
    }

    private void chk_Stockuseup_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_Stockuseup);
    }

    private void chk_Point_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_Point);
    }

    private void chk_Nopicking_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_Nopicking);
    }

    private void chk_Pce_bcode3_qty_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_Pce_bcode3_qty);
    }

    private void chk_PackageType_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_PackageType);
    }

    private void btnPackageType_Click(object sender, RoutedEventArgs e)
    {
      ProductPackageTypeManageWindow typeManageWindow = new ProductPackageTypeManageWindow(false);
      typeManageWindow.Owner = this;
      bool? dialogResult = typeManageWindow.ShowDialog();
      if (dialogResult.GetValueOrDefault() == true & dialogResult.HasValue)
      {
        FillComboBoxUtil.Fill(cmbPackageType, ProductPackageTypeTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, cmbPackageType.SelectedValue);
        // As with makers, a Code_Result of 0 leaves the combo's selection alone, and any other
        // value selects that package type.
        if (typeManageWindow.Code_Result == 0)
          return;
        cmbPackageType.SelectedValue = typeManageWindow.Code_Result;
      }
    }

    private void chk_Fish_use_yn_Click(object sender, RoutedEventArgs e)
    {
      SetIsEnabled(chk_Fish_use_yn);
    }

    /// <summary>
    /// Maps a checkbox to its panel by name; e.g. chk_Maker enables dcp_Maker. Only DockPanels
    /// under field are searched, so a checkbox with no matching panel there changes nothing.
    /// </summary>
    private void SetIsEnabled(CheckBox _chk)
    {
      string panelName = _chk.Name.Replace("chk_", "dcp_");
      foreach (FrameworkElement panel in ControlsUtil.FindVisualChildren_Ver2<DockPanel>(field))
      {
        if (panel.Name == panelName)
        {
          // Every panel with the mapped name takes the checkbox state.
          panel.IsEnabled = _chk.IsChecked.Value;
        }
      }
    }

    /// <summary>
    /// _i selects the price row: 0 is sale, 1 is buy and 2 is base. Any other value returns without
    /// changes.
    /// </summary>
    private void SetPricePercent(int _i)
    {
      if (_i == 0)
      {
        chk_SalePrice_Pct.IsEnabled = chk_SalePrice.IsChecked.Value;
        cmb_SalePrice_Pct.IsEnabled = chk_SalePrice.IsChecked.Value;
        // Turning the parent off also clears the percentage option. Turning it on only enables the
        // option and leaves its previous tick as it was.
        if (!chk_SalePrice.IsChecked.Value)
          chk_SalePrice_Pct.IsChecked = chk_SalePrice.IsChecked;
        SetIsEnabled(chk_SalePrice_Pct);
      }
      else if (_i == 1)
      {
        chk_BuyPrice_Pct.IsEnabled = chk_BuyPrice.IsChecked.Value;
        cmb_BuyPrice_Pct.IsEnabled = chk_BuyPrice.IsChecked.Value;
        if (!chk_BuyPrice.IsChecked.Value)
          chk_BuyPrice_Pct.IsChecked = chk_BuyPrice.IsChecked;
        SetIsEnabled(chk_BuyPrice_Pct);
      }
      else
      {
        if (_i != 2)
          return;
        // The base price row has no percentage combo, so only the checkbox is enabled here.
        chk_BasePrice_Pct.IsEnabled = chk_BasePirce.IsChecked.Value;
        if (!chk_BasePirce.IsChecked.Value)
          chk_BasePrice_Pct.IsChecked = chk_BasePirce.IsChecked;
        SetIsEnabled(chk_BasePrice_Pct);
      }
    }

    /// <summary>
    /// Returns _dPrice scaled by _dRate percent and rounded to the configured number of decimals.
    /// E.g. 1234 at 110 with 0 decimals gives 1357.4, which mode 0 rounds to 1357, mode 1 raises to
    /// 1358 and mode 2 lowers to 1357.
    /// </summary>
    private double CalcPrcie(double _dPrice, double _dRate)
    {
      double price = _dPrice;
      int roundMode = 0;
      int decimals = 0;
      int parsed;
      // If a setting is not numeric, its default of 0 is kept: rounding mode 0 and zero decimals.
      if (int.TryParse(GVar.ConfigDB.GetValue("단가계산_소수점처리", "0"), out parsed))
        roundMode = parsed;
      if (int.TryParse(GVar.ConfigDB.GetValue("단가소수점수", "0"), out parsed))
        decimals = parsed;
      // With 1 decimal the scale is 10. 1357.4 then becomes 13574 before rounding and 1357.4 after
      // dividing back.
      double scale = Math.Pow(10.0, (double) decimals);
      switch (roundMode)
      {
        case 0:
          // Math.Round uses banker's rounding here, so a midpoint such as 2.5 becomes 2 and 3.5
          // becomes 4.
          price = Math.Round(_dPrice * (_dRate / 100.0) * scale) / scale;
          break;
        case 1:
          price = Math.Ceiling(_dPrice * (_dRate / 100.0) * scale) / scale;
          break;
        case 2:
          price = Math.Floor(_dPrice * (_dRate / 100.0) * scale) / scale;
          break;
      }
      // A rounding mode other than 0, 1 or 2 returns _dPrice unchanged, with no rate applied.
      return price;
    }

    /// <summary>
    /// Writes the supplier grid to product_buy for product _iPcode. The delete checkbox picks
    /// between saving and deleting.
    /// </summary>
    private void DbSaveBuy(int _iPcode)
    {
      string sql = string.Empty;
      DataTable buyTable = null;
      bool? deleteChecked = chk_Cust_Delete.IsChecked;
      // Only an explicit unchecked state saves. A checked or null state takes the delete branch.
      if (deleteChecked.GetValueOrDefault() == false & deleteChecked.HasValue)
      {
        if (m_dtTable_Product_Buy == null)
          return;
        // Loads a table with the product_buy columns, in which the new rows are built.
        sql = "select * from product_buy where pcode = -1";
        buyTable = GVar.Db.GetDataTable(sql, true, false);
        if (buyTable == null)
          return;
        for (int index = 0; index < m_dtTable_Product_Buy.Rows.Count; ++index)
        {
          DataRow gridRow = m_dtTable_Product_Buy.Rows[index];
          // Skips the blank entry row, which is the only kind of row given ccode -1 in this file.
          if ((int) gridRow["ccode"] != -1)
          {
            DataRow newRow = m_dbObject_Product_Buy.GetNewRow(buyTable);
            newRow["ocode"] = GVar.LoginUser.OfficeCode;
            newRow["pcode"] = _iPcode;
            newRow["ccode"] = gridRow["ccode"];
            newRow["main_yn"] = gridRow["main_yn"];
            newRow["data_creator"] = GVar.LoginUser.UserCode;
            newRow.AcceptChanges();
          }
        }
        // The row count is checked after the loop, so Mutil_Update runs only when at least one row
        // ended up in buyTable.
        if (buyTable.Rows.Count <= 0)
          return;
        m_dbObject_Product_Buy.Mutil_Update(buyTable);
      }
      else
      {
        // The rows to be deleted are fetched first, so they can still be written to the delete log
        // after Mutil_Delete removes them.
        DataTable deleteQueryResult = ProductTable.GetDeleteQueryResult("product_buy", _iPcode, GVar.LoginUser.OfficeCode, 0);
        m_dbObject_Product_Buy.Mutil_Delete(_iPcode, GVar.LoginUser.OfficeCode);
        m_dbObject.WriteDeletedLog(deleteQueryResult, "product_buy");
      }
    }

    /// <summary>
    /// Loads the supplier rows with pcode -1 for the login office, joined to customers for the
    /// display name, with main suppliers first.
    /// </summary>
    private void LoadCustBuyTable()
    {
      string sql = " select ";
      sql += " b.comp_alias as cname, a.ocode, a.pcode, a.ccode, b.code1,";
      sql += " a.main_yn ";
      sql += " from product_buy as a ";
      sql += " inner join customers as b on a.ccode = b.code ";
      sql += " where ";
      sql += " a.pcode = -1";
      sql += " and a.ocode = " + GVar.LoginUser.OfficeCode;
      sql += " order by a.main_yn desc";
      if (m_dtTable_Product_Buy != null)
        m_dtTable_Product_Buy.Dispose();
      m_dtTable_Product_Buy = GVar.Db.GetDataTable(sql, true, false);
      // The ccode primary key is what lets GridColumn_CoName_Validate detect a supplier that is
      // already listed by calling Rows.Find.
      GVar.Db.CreateTablePrimaryKey(m_dtTable_Product_Buy, new string[] { "ccode" });
      dataGrid_Cust.ItemsSource = m_dtTable_Product_Buy;
      // Appends the blank entry row that the grid handlers expect at the bottom.
      AddEmptyCustBuyRow();
    }

    /// <summary>
    /// The blank entry row has ccode -1 and pcode -1. Its editing is limited to cname by
    /// tableView_Cust_ShowingEditor.
    /// </summary>
    private void AddEmptyCustBuyRow()
    {
      DataRow row = m_dtTable_Product_Buy.NewRow();
      row["cname"] = "";
      row["ocode"] = GVar.LoginUser.OfficeCode;
      row["pcode"] = -1;
      row["ccode"] = -1;
      row["main_yn"] = 0;
      m_dtTable_Product_Buy.Rows.Add(row);
    }

    private void tableView_Cust_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      // Acts only on Enter while a cname editor is open.
      if (e.Key != Key.Return || dataGrid_Cust.View.ActiveEditor == null || !new string[1]
      {
        "cname"
      }.Contains(dataGrid_Cust.CurrentColumn.FieldName))
        return;
      string storedText = string.Empty;
      string typedText = string.Empty;
      if (dataGrid_Cust.GetFocusedValue() != null)
        storedText = dataGrid_Cust.GetFocusedValue().ToString();
      if (dataGrid_Cust.View.ActiveEditor != null && dataGrid_Cust.View.ActiveEditor.EditValue != null)
        typedText = dataGrid_Cust.View.ActiveEditor.EditValue.ToString();
      // Continues only when both the stored value and the typed text are empty.
      if (!(storedText == string.Empty) || !(typedText == string.Empty))
        return;
      // Assigning 1 and then the empty string makes the editor's value pass through a change while
      // still ending up empty.
      dataGrid_Cust.View.ActiveEditor.EditValue = 1;
      dataGrid_Cust.View.ActiveEditor.EditValue = string.Empty;
    }

    private void tableView_Cust_CellValueChanged(object sender, CellValueChangedEventArgs e)
    {
      // main_yn edits are left as they are. They are neither null-replaced nor accepted here.
      if (e.Column.FieldName == "main_yn")
        return;
      object newValue = e.Value;
      DataRow row = ((DataRowView) e.Row).Row;
      // DBNull is replaced by the non-null default for the column type, and that default is
      // written back to the row.
      if (newValue == DBNull.Value)
      {
        newValue = GVar.Db.GetDbNotNullValue(m_dtTable_Product_Buy.Columns[e.Column.FieldName].DataType);
        row[e.Column.FieldName] = newValue;
      }
      if (e.OldValue == newValue || e.OldValue.Equals(newValue))
        return;
      dataGrid_Cust.GetListIndexByRowHandle(e.RowHandle);
      // An Added row is the blank entry row. A cname change on it appends a new blank row, so one
      // empty row always stays at the bottom.
      if (row.RowState == DataRowState.Added)
      {
        if (!(e.Column.FieldName == "cname"))
          return;
        AddEmptyCustBuyRow();
      }
      else if (row.RowState == DataRowState.Unchanged && row.HasVersion(DataRowVersion.Proposed))
        row.EndEdit();
      // Accepting changes turns the row Unchanged, so later edits to it no longer count as Added
      // and do not append further rows.
      row.AcceptChanges();
    }

    private void tableView_Cust_ShowingEditor(object sender, ShowingEditorEventArgs e)
    {
      // On the blank entry row (ccode "-1"), only cname may be edited; e.g. opening main_yn there
      // is cancelled. On other rows every column opens normally.
      if (((DataRowView) e.Row)["ccode"].ToString() != "-1" || !(e.Column.FieldName != "cname"))
        return;
      e.Cancel = true;
    }

    /// <summary>
    /// Resolves the typed name through the customer find window in buy mode, which also allows
    /// adding a new customer. The chosen customer is then copied into the row.
    /// </summary>
    private void GridColumn_CoName_Validate(object sender, GridCellValidationEventArgs e)
    {
      CustomersFindWindow.Params findParams = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString())
      {
        IsAllowAddNew = true
      };
      findParams.Ocode = GVar.LoginUser.OfficeCode;
      findParams.BizMode = BizMode.BUY;
      findParams.IsAllowAddNew = true;
      DataRow customerRow = TableBase.ShowFindWindow(new CustomersTable.DataFind(), findParams, Window.GetWindow(this));
      if (customerRow != null)
      {
        DataRow row = ((DataRowView) e.Row).Row;
        // A customer already in the grid is rejected through the ccode key. The cell stays invalid
        // and a message is shown.
        if (m_dtTable_Product_Buy.Rows.Find(customerRow["code"]) != null)
        {
          e.IsValid = false;
          e.ErrorContent = J3Main.Properties.Resources.Str05959;
          MsgBox.ShowInformation(e.ErrorContent.ToString(), "");
        }
        else
        {
          row["ccode"] = customerRow["code"];
          row["code1"] = customerRow["code1"];
          // A count of 1 means the row being filled is the only one, so the first supplier added
          // becomes the main one.
          if (m_dtTable_Product_Buy.Rows.Count == 1)
            row["main_yn"] = 1;
          dataGrid_Cust.View.ActiveEditor.EditValue = customerRow["comp_name"];
          // Marks that the supplier list was changed by the user.
          m_bBuyTouch = true;
        }
      }
      else
      {
        // If the search is cancelled or nothing is found, the editor closes. When Enter was
        // pressed, the cell keeps focus instead of moving on.
        dataGrid_Cust.View.HideEditor();
        if (!dataGrid_Cust.IsEnterKeyPressed)
          return;
        dataGrid_Cust.StayCurrentCell(e);
      }
    }

    private void dataGrid_Cust_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
    {
      // Only reacts once the window is loaded and only to Enter-driven moves. Mouse and Tab moves
      // are left alone.
      if (!this.IsLoaded)
        return;
      if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid_Cust.IsEnterKeyPressed)
        return;
      // Enter stops on tab-stop columns. Any other column is passed over by moving one cell
      // further.
      if (IsTabStopColumn(e.NewColumn.FieldName))
        return;
      tableView_Cust.MoveNextCell();
    }
  }
}

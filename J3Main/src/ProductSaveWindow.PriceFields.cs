/*
 * Keeps the product window's buy and sale price fields consistent with each other and decides
 * which price panels are visible. Unit, box and bowl prices are linked through the pack and bowl
 * quantities. Editing a unit price recalculates the box and bowl totals in PriceCal, while editing
 * a box or bowl total divides back to the unit price in PriceBoxCal or PriceBowlCal. Price
 * handlers first pass PriceIsValid, then copy the visible buy-price text into its matching
 * password boxes so the masked panels show the same value. PriceDisPlaySetting picks the
 * single-unit or box layout from the quantities, then lets SetSowBuyPrice choose between plain and
 * masked buy panels. Other handlers save checkbox choices to configuration, open the multi-price
 * dialogs and refill category and type combo boxes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using Brushes = System.Windows.Media.Brushes;

namespace J3Main
{
    public partial class ProductSaveWindow
    {
        /// <summary>
        /// Saves the hide-price choice and rebuilds the buy panels for the current layout: a pack
        /// quantity above 0 selects the box layout, anything else the single-unit layout. When
        /// hiding is switched on, the masked password boxes are refreshed from the visible fields
        /// so they hold the current values.
        /// </summary>
        private void chkHidePrice_Click(object sender, RoutedEventArgs e)
        {
            // Click is raised only by user interaction, not when code sets IsChecked as
            // SetSowBuyPrice does, so this Tag value is set only by a user click.
            chkHidePrice.Tag = "1";
            // The stored text is "True" or "False"; a null IsChecked gives an empty string, which
            // SetSowBuyPrice reads as not equal to "False" and therefore as hidden.
            m_cfgForm.SetValue("chkHidePrice", chkHidePrice.IsChecked.ToString());

            // Only txtPackqty is tested here, and only values above 0 select the box layout;
            // PriceDisPlaySetting also counts a nonzero bowl quantity.
            if (double.Parse(txtPackqty.Value.ToString()) > 0d)
            {
                SetSowBuyPrice(1);
            }
            else
            {
                SetSowBuyPrice(0);
            }

            if (chkHidePrice.IsChecked == true)
            {
                txtBuyPrice_Hide.Password = txtBuyprice.Text;
                txtBuyPrice_Display_Hide.Password = txtBuyprice.Text;
                txtBuyPrice_Box_Hide.Password = txtBuyPrice_Box.Text;

                // The goods buy-price password boxes are synced only when m_bAllalorOptionYn is
                // true.
                if (m_bAllalorOptionYn == true)
                {
                    txtGoods_Buyprice_Hide.Password = txtGoods_Buyprice.Text;
                    txtGoods_Buyprice_Display_Hide.Password = txtGoods_Buyprice.Text;
                    txtGoods_Buyprice_Box_Hide.Password = txtGoods_Buyprice_Box.Text;
                }
            }
        }

        /// <summary>
        /// Mirrors the typed unit buy price into its display box and both masked copies, then
        /// recalculates the box and bowl totals from it.
        /// </summary>
        private void txtBuyPrice_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Skips the update while controls are still null during loading, or while any of the
            // four price and quantity fields is not a number, such as empty text or a lone "-".
            if (!PriceIsValid())
                return;

            txtBuyPrice_Hide.Password = txtBuyprice.Text;
            txtBuyPrice_Display.Text = txtBuyprice.Text;
            txtBuyPrice_Display_Hide.Password = txtBuyprice.Text;

            PriceCal();
        }

        /// <summary>
        /// Reverse direction: a buy price typed into the masked box is copied back to the plain
        /// unit field and its display, so both entry paths feed PriceCal the same value.
        /// </summary>
        private void txtBuyPrice_Hide_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (!PriceIsValid())
                return;

            txtBuyprice.Text = txtBuyPrice_Hide.Password;
            txtBuyPrice_Display.Text = txtBuyPrice_Hide.Password;

            PriceCal();
        }

        private void chkAllOffice_Click(object sender, RoutedEventArgs e)
        {
            chkAllOffice.Tag = "1";

            // With AddonHanForYu set, the stored value ignores the checkbox and is "True" only
            // when the logged-in user's OfficeCode is 1.
            if (GVar.ConfigDB.AddonHanForYu)
            {
                GVar.ConfigDB.SetValue("상품모든사업장적용(일반)", (GVar.LoginUser.OfficeCode == 1).ToString());
            }
            else
            {
                GVar.ConfigDB.SetValue("상품모든사업장적용(일반)", chkAllOffice.IsChecked.ToString());
            }

            if (chkOnlyCurOffice.Visibility == Visibility.Visible)
            {
                // When chkAllOffice is checked, or AddonHanForYu is set, chkOnlyCurOffice is
                // forced unchecked and disabled; otherwise it is re-enabled and restored from its
                // saved setting.
                if (chkAllOffice.IsChecked == true || GVar.ConfigDB.AddonHanForYu)
                {
                    chkOnlyCurOffice.IsChecked = false;
                    chkOnlyCurOffice.IsEnabled = false;
                }
                else
                {
                    chkOnlyCurOffice.IsEnabled = true;

                    // Only a stored "True" checks the box; a missing key falls back to "False".
                    chkOnlyCurOffice.IsChecked = GVar.ConfigDB.GetValue("상품등록시현사업장에만단가적용", false.ToString()) == true.ToString() ? true : false;
                }
            }

            CautionView();
        }

        private void chkOnlyCurOffice_Click(object sender, RoutedEventArgs e)
        {
            // Saved under the same key that chkAllOffice_Click reads back when it re-enables this
            // box.
            GVar.ConfigDB.SetValue("상품등록시현사업장에만단가적용", chkOnlyCurOffice.IsChecked.ToString());
        }

        private void chkKeepData_Click(object sender, RoutedEventArgs e)
        {
            // Stored in the form's own store, m_cfgForm, rather than in GVar.ConfigDB.
            m_cfgForm.SetValue("chkKeepData", chkKeepData.IsChecked.ToString());
        }

        /// <summary>
        /// Opens the multi-price editor in one of three ways depending on m_saveMode. For a new
        /// product the dialog edits this window's in-memory buy and sale tables. For a copy it does
        /// the same unless the source product already has multi_price rows. In any other mode the
        /// update window is used, and this window only records whether it saved.
        /// </summary>
        private void btnMultiPirce_Click(object sender, RoutedEventArgs e)
        {
            if (m_saveMode == SaveMode.ADDNEW)
            {
                MultiPriceSaveWindow multi = new MultiPriceSaveWindow();
                // Empty or non-numeric price text is passed to the dialog as 0.
                multi.m_bBuyPrice = GMod.ConvertToDouble(txtBuyprice.Text);
                multi.m_bSalePrice = GMod.ConvertToDouble(txtSaleprice.Text);
                multi.m_bBasePrice = GMod.ConvertToDouble(txtBasePirce.Text);

                // The tables from any earlier run are passed in. After the dialog closes, Copy
                // takes a separate copy of whatever it returns, and the previous tables are kept
                // when it returns null.
                multi.m_dtTable_Buy = m_dtTable_Multprice_Buy;
                multi.m_dtTable_Sale = m_dtTable_Multprice_Sale;
                multi.ShowDialog();

                if (multi.m_dtTable_Buy != null)
                    m_dtTable_Multprice_Buy = multi.m_dtTable_Buy.Copy();
                if (multi.m_dtTable_Sale != null)
                    m_dtTable_Multprice_Sale = multi.m_dtTable_Sale.Copy();
            }
            else if (m_saveMode == SaveMode.COPY)
            {
                // A count of 0 for the source product CopyCode reuses the ADDNEW path. Otherwise
                // the update window is opened in COPY mode with the code and name from txtCode and
                // txtName.
                if (GVar.Db.GetRowCount("multi_price", "pcode =" + CopyCode, false) == 0)
                {
                    MultiPriceSaveWindow multi = new MultiPriceSaveWindow();

                    multi.m_bBuyPrice = GMod.ConvertToDouble(txtBuyprice.Text);
                    multi.m_bSalePrice = GMod.ConvertToDouble(txtSaleprice.Text);
                    multi.m_bBasePrice = GMod.ConvertToDouble(txtBasePirce.Text);

                    multi.m_dtTable_Buy = m_dtTable_Multprice_Buy;
                    multi.m_dtTable_Sale = m_dtTable_Multprice_Sale;
                    multi.ShowDialog();

                    if (multi.m_dtTable_Buy != null)
                        m_dtTable_Multprice_Buy = multi.m_dtTable_Buy.Copy();
                    if (multi.m_dtTable_Sale != null)
                        m_dtTable_Multprice_Sale = multi.m_dtTable_Sale.Copy();
                }
                else
                {
                    MultiPriceSaveUpdateWindow multiUpdate = new MultiPriceSaveUpdateWindow(BizMode.SALE);
                    multiUpdate.m_saveMode = SaveMode.COPY;
                    multiUpdate.m_OrginPcode = GMod.ConvertToInt(txtCode.Text);
                    multiUpdate.fbProduct.SetTextCode(txtCode.Text, txtName.Text);
                    multiUpdate.m_bBuyPrice = GMod.ConvertToDouble(txtBuyprice.Text);
                    multiUpdate.m_bSalePrice = GMod.ConvertToDouble(txtSaleprice.Text);
                    multiUpdate.m_bBasePrice = GMod.ConvertToDouble(txtBasePirce.Text);
                    multiUpdate.ShowDialog();

                    if (multiUpdate.m_dtTable_Buy != null)
                        m_dtTable_Multprice_Buy = multiUpdate.m_dtTable_Buy.Copy();
                    if (multiUpdate.m_dtTable_Sale != null)
                        m_dtTable_Multprice_Sale = multiUpdate.m_dtTable_Sale.Copy();
                    // Every row's nidx is set to "0" after the dialog, including rows in tables
                    // kept from before it when the dialog returned null.
                    if (m_dtTable_Multprice_Buy != null)
                    {
                        for (int i = 0; i < m_dtTable_Multprice_Buy.Rows.Count; i++)
                        {
                            m_dtTable_Multprice_Buy.Rows[i]["nidx"] = "0";
                        }
                    }
                    if (m_dtTable_Multprice_Sale != null)
                    {
                        for (int i = 0; i < m_dtTable_Multprice_Sale.Rows.Count; i++)
                        {
                            m_dtTable_Multprice_Sale.Rows[i]["nidx"] = "0";
                        }
                    }
                }

            }
            else
            {
                MultiPriceSaveUpdateWindow multiUpdate = new MultiPriceSaveUpdateWindow(BizMode.SALE);
                multiUpdate.fbProduct.SetTextCode(txtCode.Text, txtName.Text);
                multiUpdate.m_bBuyPrice = GMod.ConvertToDouble(txtBuyprice.Text);
                multiUpdate.m_bSalePrice = GMod.ConvertToDouble(txtSaleprice.Text);
                multiUpdate.m_bBasePrice = GMod.ConvertToDouble(txtBasePirce.Text);
                multiUpdate.ShowDialog();

                // Only m_bSaveYn is read back in this mode; no tables are copied, and
                // m_bAddMultiPrice records whether the dialog saved.
                if (multiUpdate.m_bSaveYn == true)
                    m_bAddMultiPrice = true;
                else
                    m_bAddMultiPrice = false;
            }
        }

        private void chkHideData_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Saves the choice; txtCode1 is editable only while chkCode1Auto is unchecked.
        /// </summary>
        private void chkCode1Auto_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkCode1Auto", chkCode1Auto.IsChecked.ToString());
            if (chkCode1Auto.IsChecked == true)
            {
                txtCode1.IsEnabled = !chkCode1Auto.IsChecked.GetValueOrDefault();
                // For a new product, a checked box also clears any code already typed; in other
                // save modes the existing code text is kept but locked.
                if (!txtCode1.IsEnabled && m_saveMode == SaveMode.ADDNEW)
                {
                    txtCode1.Text = string.Empty;
                }
            }
            else
            {
                // GetValueOrDefault turns a null IsChecked into false, so the field is enabled in
                // that case.
                txtCode1.IsEnabled = !chkCode1Auto.IsChecked.GetValueOrDefault();
            }
        }

        private void txtPackqty_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // The layout update runs first because PriceDisPlaySetting has its own null guards.
            // The checks below protect the order-quantity fields, which may not exist yet while
            // the window's XAML is loading.
            PriceDisPlaySetting();

            if (this.txtPackqty == null
                || this.txtOrderMinQty == null
                || this.txtOrderMaxQty == null)
            {
                return;
            }

            // With a pack quantity, the order limits take whole numbers (DecimalPlaces 0); without
            // one they use the configured quantity precision OptQtyDecNum.
            if (this.txtPackqty.Value != 0)
            {
                this.txtOrderMinQty.DecimalPlaces = 0;
                this.txtOrderMaxQty.DecimalPlaces = 0;
            }
            else
            {
                this.txtOrderMinQty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
                this.txtOrderMaxQty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
            }
        }

        /// <summary>
        /// An i of 0 works on layout 1 (dock_buy1 and its goods counterpart) and hides layout 2
        /// entirely; any other value does the reverse. Within the chosen layout, the saved
        /// chkHidePrice setting decides between the plain and masked panel, and a missing key
        /// counts as not hidden. dock_buy_Nongga1 follows the plain panel when m_bNongga2020 is
        /// true.
        /// </summary>
        private void SetSowBuyPrice(int i = 0)
        {
            if (i == 0)
            {
                dock_buy2.Visibility = Visibility.Hidden;
                dock_buy2_hide.Visibility = Visibility.Hidden;

                dock_Goods_Buy2.Visibility = Visibility.Hidden;
                dock_Goods_Buy2_hide.Visibility = Visibility.Hidden;

                // Lacking IsShowBuyPrice overrides the saved setting and ticks chkHidePrice.
                // Setting IsChecked from code does not raise Click, so the saved setting is not
                // written back.
                if (GVar.Auth.IsShowBuyPrice == false)
                {
                    chkHidePrice.IsChecked = true;
                    dock_buy1.Visibility = Visibility.Hidden;
                    dock_buy_hide.Visibility = Visibility.Visible;

                    dock_Goods_Buy1.Visibility = Visibility.Hidden;
                    dock_Goods_Buy1_Hide.Visibility = Visibility.Visible;

                    if (m_bNongga2020 == true) dock_buy_Nongga1.Visibility = Visibility.Hidden;
                }
                else
                {
                    if (m_cfgForm.GetValue("chkHidePrice", false.ToString()) == false.ToString())
                    {
                        chkHidePrice.IsChecked = false;
                        dock_buy1.Visibility = Visibility.Visible;
                        dock_buy_hide.Visibility = Visibility.Hidden;

                        dock_Goods_Buy1.Visibility = Visibility.Visible;
                        dock_Goods_Buy1_Hide.Visibility = Visibility.Hidden;

                        if (m_bNongga2020 == true) dock_buy_Nongga1.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        chkHidePrice.IsChecked = true;
                        dock_buy1.Visibility = Visibility.Hidden;
                        dock_buy_hide.Visibility = Visibility.Visible;

                        dock_Goods_Buy1.Visibility = Visibility.Hidden;
                        dock_Goods_Buy1_Hide.Visibility = Visibility.Visible;
                        if (m_bNongga2020 == true) dock_buy_Nongga1.Visibility = Visibility.Hidden;
                    }
                }
            }
            else
            {
                // Mirror of the branch above for layout 2, the box layout used when a pack or bowl
                // quantity is set.
                dock_buy1.Visibility = Visibility.Hidden;
                dock_buy_hide.Visibility = Visibility.Hidden;

                dock_Goods_Buy1.Visibility = Visibility.Hidden;
                dock_Goods_Buy1_Hide.Visibility = Visibility.Hidden;

                if (GVar.Auth.IsShowBuyPrice == false)
                {
                    chkHidePrice.IsChecked = true;
                    dock_buy2.Visibility = Visibility.Hidden;
                    dock_buy2_hide.Visibility = Visibility.Visible;

                    dock_Goods_Buy2.Visibility = Visibility.Hidden;
                    dock_Goods_Buy2_hide.Visibility = Visibility.Visible;

                    if (m_bNongga2020 == true) dock_buy_Nongga1.Visibility = Visibility.Hidden;
                }
                else
                {
                    if (m_cfgForm.GetValue("chkHidePrice", false.ToString()) == false.ToString())
                    {
                        chkHidePrice.IsChecked = false;
                        dock_buy2.Visibility = Visibility.Visible;
                        dock_buy2_hide.Visibility = Visibility.Hidden;

                        dock_Goods_Buy2.Visibility = Visibility.Visible;
                        dock_Goods_Buy2_hide.Visibility = Visibility.Hidden;

                        if (m_bNongga2020 == true) dock_buy_Nongga1.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        chkHidePrice.IsChecked = true;
                        dock_buy2.Visibility = Visibility.Hidden;
                        dock_buy2_hide.Visibility = Visibility.Visible;

                        dock_Goods_Buy2.Visibility = Visibility.Hidden;
                        dock_Goods_Buy2_hide.Visibility = Visibility.Visible;

                        if (m_bNongga2020 == true) dock_buy_Nongga1.Visibility = Visibility.Hidden;
                    }
                }
            }
        }

        private void PriceDisPlaySetting()
        {
            // Guards calls made while XAML is still loading, before the dock panels are assigned.
            if (this.dock_buy1 == null
                || this.dock_buy2 == null)
            {
                return;
            }
            if (m_bAllalorOptionYn == true && this.dock_Goods_Buy1 == null)
            {
                return;
            }

            double dPackqty = GMod.ConvertToDouble(this.txtPackqty.Value.ToString());
            double dBowlPackqty = GMod.ConvertToDouble(this.txtBowlpackqty.Value.ToString());

            // For example, pack 10 with bowl 0 still selects layout 2; only both at 0 shows layout
            // 1. The sale panels are switched only here, since SetSowBuyPrice handles buy panels
            // alone.
            if (dPackqty != 0d || dBowlPackqty != 0d)
            {
                dock_buy1.Visibility = Visibility.Hidden;
                dock_buy2.Visibility = Visibility.Visible;

                dock_Goods_Buy1.Visibility = Visibility.Hidden;
                dock_Goods_Buy2.Visibility = Visibility.Visible;

                dock_sale1.Visibility = Visibility.Hidden;
                dock_sale2.Visibility = Visibility.Visible;

                // After PriceCal updates the box totals, SetSowBuyPrice may replace the dock_buy2
                // just made visible with dock_buy2_hide, depending on permission and the hide
                // setting.
                PriceCal();
                SetSowBuyPrice(1);
            }
            else
            {
                dock_buy1.Visibility = Visibility.Visible;
                dock_buy2.Visibility = Visibility.Hidden;

                dock_Goods_Buy1.Visibility = Visibility.Visible;
                dock_Goods_Buy2.Visibility = Visibility.Hidden;

                dock_sale1.Visibility = Visibility.Visible;
                dock_sale2.Visibility = Visibility.Hidden;

                SetSowBuyPrice(0);
            }

            // The masked copies are refreshed on both paths, so they match the visible fields
            // after the layout switch.
            txtBuyPrice_Hide.Password = txtBuyprice.Text;
            txtBuyPrice_Display_Hide.Password = txtBuyprice.Text;
            txtBuyPrice_Box_Hide.Password = txtBuyPrice_Box.Text;
            if (GVar.IsBowlUse)
            {
                txtBuyPrice_Bowl_Hide.Password = txtBuyPrice_Bowl.Text;
            }

            if (m_bAllalorOptionYn == true)
            {
                txtGoods_Buyprice_Hide.Password = txtGoods_Buyprice.Text;
                txtGoods_Buyprice_Display_Hide.Password = txtGoods_Buyprice.Text;
                txtGoods_Buyprice_Box_Hide.Password = txtGoods_Buyprice_Box.Text;
                if (GVar.IsBowlUse)
                {
                    txtGoods_Buyprice_Bowl_Hide.Password = this.txtGoods_Buyprice_Bowl.Text;
                }
            }

            if (m_bNongga2020 == true)
            {
                txtSaleprice_Nongga.Text = txtSaleprice.Text;
                txtBuyprice_Nongga.Text = txtBuyprice.Text;
            }
        }

        /// <summary>
        /// Derives totals from unit prices: box = unit × pack quantity and bowl = unit × bowl
        /// quantity. For example, buy 1,200 with pack quantity 10 gives a box buy price of 12,000,
        /// shown with group separators and up to four decimals. Empty fields count as 0, so a
        /// missing quantity yields 0 totals.
        /// </summary>
        private void PriceCal()
        {
            double dBuyPrice = 0d;
            double dSalePrice = 0d;
            double dPackqty = 0d;
            double dBowlPackqty = 0d;
            // A lone "-" cannot be parsed, so the calculation stops here instead of letting
            // double.Parse throw; PriceDisPlaySetting calls this method without going through
            // PriceIsValid.
            if (this.txtBuyprice.Text == "-"
                || this.txtSaleprice.Text == "-"
                || this.txtPackqty.Text == "-"
                || this.txtBowlpackqty.Text == "-")
            {
                return;
            }
            if (this.txtBuyprice.Text != "")
            {
                // double.Parse with its default number styles accepts group separators, so values
                // formatted by "#,##0.####" re-parse.
                dBuyPrice = double.Parse(this.txtBuyprice.Text);
            }
            if (this.txtSaleprice.Text != "")
            {
                dSalePrice = double.Parse(this.txtSaleprice.Text);
            }
            if (this.txtPackqty.Text != "")
            {
                dPackqty = double.Parse(this.txtPackqty.Text);
            }
            if (this.txtBowlpackqty.Text != "")
            {
                dBowlPackqty = double.Parse(this.txtBowlpackqty.Text);
            }
            

            this.txtBuyPrice_Box.Text = ((dBuyPrice * dPackqty) ).ToString("#,##0.####");
            this.txtBuyPrice_Box_Hide.Password = this.txtBuyPrice_Box.Text;

            this.txtSalePrice_Box.Text = ((dSalePrice * dPackqty) ).ToString("#,##0.####");

            // Bowl totals are written only when GVar.IsBowlUse is set.
            if (GVar.IsBowlUse)
            {
                this.txtBuyPrice_Bowl.Text = ((dBuyPrice * dBowlPackqty) ).ToString("#,##0.####");
                this.txtBuyPrice_Bowl_Hide.Password = this.txtBuyPrice_Bowl.Text;

                this.txtSalePrice_Bowl.Text = ((dSalePrice * dBowlPackqty) ).ToString("#,##0.####");
            }

            // The m_bNongga2020 fields copy the unit prices without conversion.
            if (m_bNongga2020 == true)
            {
                txtSaleprice_Nongga.Text = txtSaleprice.Text;
                txtBuyprice_Nongga.Text = txtBuyprice.Text;
            }
        }

        /// <summary>
        /// Inverse of PriceCal for box entry: unit = box ÷ pack quantity, then bowl = unit × bowl
        /// quantity. For example, box buy 12,000 with pack 10 and bowl 3 gives unit 1,200 and bowl
        /// 3,600. A pack quantity of 0 or empty text avoids the division, sets both unit prices to
        /// 0 and leaves the bowl prices at 0.
        /// </summary>
        private void PriceBoxCal()
        {
            double dBuyPrice = 0d;
            double dSalePrice = 0d;
            double dPackqty = 0d;
            double dBowlPackqty = 0d;
            double dBuyPrice_Unit;
            double dSalePrice_Unit;
            double dBuyPrice_Bowl = 0d;
            double dSalePrice_Bowl = 0d;

            if (this.txtBuyPrice_Box.Text != "")
            {
                dBuyPrice = double.Parse(this.txtBuyPrice_Box.Text);
            }
            if (this.txtSalePrice_Box.Text != "")
            {
                dSalePrice = double.Parse(this.txtSalePrice_Box.Text);
            }
            if (this.txtPackqty.Text != "")
            {
                dPackqty = double.Parse(this.txtPackqty.Text);
            }
            if (this.txtBowlpackqty.Text != "")
            {
                dBowlPackqty = double.Parse(this.txtBowlpackqty.Text);
            }

            if (dPackqty == 0d)
            {
                dBuyPrice_Unit = 0d;
                dSalePrice_Unit = 0d;
            }
            else
            {
                dBuyPrice_Unit = dBuyPrice / dPackqty;
                dSalePrice_Unit = dSalePrice / dPackqty;

                // Bowl totals are computed only when a pack quantity exists; with a bowl quantity
                // of 0 they are written as 0.
                if (GVar.IsBowlUse)
                {
                    if (dBowlPackqty == 0d)
                    {
                        dBuyPrice_Bowl = 0d;
                        dSalePrice_Bowl = 0d;
                    }
                    else
                    {
                        dBuyPrice_Bowl = dBuyPrice_Unit * dBowlPackqty;
                        dSalePrice_Bowl = dSalePrice_Unit * dBowlPackqty;
                    }
                }
            }

            // Results are formatted with "#,##0.####" rather than rounded to OptPriceDecNum, so up
            // to four decimals appear. For example, 10,000 ÷ 3 shows 3,333.3333.
            this.txtBuyprice.Text = dBuyPrice_Unit.ToString("#,##0.####");
            this.txtBuyPrice_Display.Text = dBuyPrice_Unit.ToString("#,##0.####");

            this.txtSaleprice.Text = dSalePrice_Unit.ToString("#,##0.####");
            this.txtSalePrice_Display.Text = dSalePrice_Unit.ToString("#,##0.####");

            if (GVar.IsBowlUse)
            {
                this.txtBuyPrice_Bowl.Text = dBuyPrice_Bowl.ToString("#,##0.####");
                this.txtSalePrice_Bowl.Text = dSalePrice_Bowl.ToString("#,##0.####");
            }
        }
        /// <summary>
        /// Inverse calculation from bowl prices: unit = bowl ÷ bowl quantity and box = unit × pack
        /// quantity, each rounded to OptPriceDecNum places with halves away from zero. For example,
        /// bowl buy 3,600 with bowl quantity 3 and pack 10 gives unit 1,200 and box 12,000; with 0
        /// places, a unit of 2.5 becomes 3. The fields for buy or sale are rewritten only when that
        /// side's bowl price is nonzero.
        /// </summary>
        private void PriceBowlCal()
        {
            double dBuyPrice = 0d;
            double dSalePrice = 0d;
            double dPackqty = 0d;
            double dBowlPackqty = 0d;
            double dBuyPrice_Unit = 0d;
            double dSalePrice_Unit = 0d;
            double dBuyPrice_Box = 0d;
            double dSalePrice_Box = 0d;

            if (this.txtBuyPrice_Bowl.Text != "")
            {
                dBuyPrice = double.Parse(this.txtBuyPrice_Bowl.Text);
            }
            if (this.txtSalePrice_Bowl.Text != "")
            {
                dSalePrice = double.Parse(this.txtSalePrice_Bowl.Text);
            }
            if (this.txtPackqty.Text != "")
            {
                dPackqty = double.Parse(this.txtPackqty.Text);
            }
            if (this.txtBowlpackqty.Text != "")
            {
                dBowlPackqty = double.Parse(this.txtBowlpackqty.Text);
            }

            // With both quantities at 0, every derived value becomes 0, and those zeros are
            // written only where the bowl price is nonzero.
            if (dPackqty == 0d && dBowlPackqty == 0d)
            {
                dBuyPrice_Unit = 0d;
                dSalePrice_Unit = 0d;
                dBuyPrice_Box = 0d;
                dSalePrice_Box = 0d;
            }
            else
            {
                // With a pack quantity of 0 but a bowl quantity set, nothing is changed.
                if (dPackqty == 0d)
                {
                    return;
                }
                else
                {
                    // A zero bowl price skips the division and leaves the unit at 0, which avoids
                    // 0 ÷ 0 giving NaN when the bowl quantity is also 0.
                    if (dBuyPrice != 0d)
                    {
                        dBuyPrice_Unit = dBuyPrice / dBowlPackqty;
                    }

                    if (dSalePrice != 0d)
                    {
                        dSalePrice_Unit = dSalePrice / dBowlPackqty;
                    }

                    dBuyPrice_Box = dBuyPrice_Unit * dPackqty;
                    dSalePrice_Box = dSalePrice_Unit * dPackqty;
                }
            }

            if (dBuyPrice != 0)
            {
                // When the bowl quantity is 0 but the pack quantity is not, a nonzero bowl price
                // divides to infinity, and these checks leave the affected fields unchanged.
                if (!Double.IsInfinity(dBuyPrice_Unit))
                    this.txtBuyprice.Text = Math.Round(dBuyPrice_Unit, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString();
                if (!Double.IsInfinity(dBuyPrice_Unit))
                    this.txtBuyPrice_Display.Text = Math.Round(dBuyPrice_Unit, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString();
                if (!Double.IsInfinity(dBuyPrice_Box))
                    this.txtBuyPrice_Box.Text = Math.Round(dBuyPrice_Box, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString();
            }
            if (dSalePrice != 0)
            {
                if (!Double.IsInfinity(dSalePrice_Unit))
                    this.txtSaleprice.Text = Math.Round(dSalePrice_Unit, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString();
                if (!Double.IsInfinity(dSalePrice_Unit))
                    this.txtSalePrice_Display.Text = Math.Round(dSalePrice_Unit, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString();
                if (!Double.IsInfinity(dSalePrice_Box))
                    this.txtSalePrice_Box.Text = Math.Round(dSalePrice_Box, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString();
            }
        }

        /// <summary>
        /// Commits the edited display value to the unit buy field and recalculates the totals.
        /// </summary>
        private void txtBuyPrice_Display_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!PriceIsValid())
                return;

            txtBuyprice.Text = txtBuyPrice_Display.Text;

            PriceCal();
        }

        /// <summary>
        /// Box entry is recalculated on LostFocus, and PriceBoxCal rewrites both unit prices, buy
        /// and sale, from their box totals.
        /// </summary>
        private void txtBuyPrice_Box_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!PriceIsValid())
                return;

            PriceBoxCal();
        }

        /// <summary>
        /// Returns false while any control the calculations touch is still null, as happens when
        /// handlers run during XAML loading. The m_bNongga2020 fields are checked only when that
        /// flag is on, since PriceCal writes them only then.
        /// </summary>
        private bool PriceIsValid()
        {
            if (m_bNongga2020 == true){
                if (this.txtBuyPrice_Display == null
                    || this.txtBuyprice == null
                    || this.txtBuyPrice_Hide == null
                    || this.txtBuyPrice_Box == null
                    || this.txtPackqty == null
                    || this.txtSaleprice == null
                    || this.txtSalePrice_Box == null
                    || this.txtSalePrice_Display == null
                    || this.txtSaleprice_Nongga == null
                    || this.txtBuyprice_Nongga == null)
                {
                    return false;
                }
            }
            else{
                if (this.txtBuyPrice_Display == null
                    || this.txtBuyprice == null
                    || this.txtBuyPrice_Hide == null
                    || this.txtBuyPrice_Box == null
                    || this.txtPackqty == null
                    || this.txtSaleprice == null
                    || this.txtSalePrice_Box == null
                    || this.txtSalePrice_Display == null)
                {
                    return false;
                }
            }

            // An empty string fails TryParse, so clearing any of these fields pauses recalculation
            // until it holds a number again.
            if (IsNumeric(txtBuyprice.Text) == false)
                return false;

            if (IsNumeric(txtSaleprice.Text) == false)
                return false;

            if (IsNumeric(txtPackqty.Text) == false)
                return false;

            if (IsNumeric(txtBowlpackqty.Text) == false)
                return false;

            return true;
        }

        /// <summary>
        /// double.TryParse with the current culture and its default styles: "1,200" passes, while
        /// "" and "-" do not.
        /// </summary>
        public static bool IsNumeric(string str)
        {
            double d;
            return double.TryParse(str, out d);
        }

        /// <summary>
        /// Mirrors the sale unit price into its display box and recalculates; sale prices have no
        /// masked copies here.
        /// </summary>
        private void txtSalePrice_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (!PriceIsValid())
                return;

            txtSalePrice_Display.Text = txtSaleprice.Text;

            PriceCal();
        }

        private void txtSalePrice_Display_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!PriceIsValid())
                return;

            // Commits the edited sale display value to the unit sale field before PriceCal derives
            // the box and bowl totals.
            txtSaleprice.Text = txtSalePrice_Display.Text;

            PriceCal();
        }

        private void txtSalePrice_Box_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!PriceIsValid())
                return;

            // Also rewrites the buy unit price from its box total, since PriceBoxCal handles both
            // sides together.
            PriceBoxCal();
        }

        private void btnProdCateGroup1_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns true only when the management window sets DialogResult to true.
            // On cancel or close, both combo boxes keep their current items.
            ProductCategoryGroupManageWindow wnd = new ProductCategoryGroupManageWindow(0);
            wnd.Owner = this;
            if (wnd.ShowDialog() == true)
            {
                FillComboBoxUtil.Fill(cmbProdCateGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), FillComboBoxUtil.TopItemType.NONE, cmbProdCateGroup1.SelectedValue);
                FillComboBoxUtil.Fill(cmbProdCateGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), FillComboBoxUtil.TopItemType.NONE, cmbProdCateGroup2.SelectedValue);
            }
        }

        private void btnProdCateGroup2_Click(object sender, RoutedEventArgs e)
        {
            // Passes 1 where btnProdCateGroup1 passes 0; the refresh of both combo boxes
            // afterwards is identical.
            ProductCategoryGroupManageWindow wnd = new ProductCategoryGroupManageWindow(1);
            wnd.Owner = this;
            if (wnd.ShowDialog() == true)
            {
                FillComboBoxUtil.Fill(cmbProdCateGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), FillComboBoxUtil.TopItemType.NONE, cmbProdCateGroup1.SelectedValue);
                FillComboBoxUtil.Fill(cmbProdCateGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), FillComboBoxUtil.TopItemType.NONE, cmbProdCateGroup2.SelectedValue);
            }
        }

        private void btnProdType_Click(object sender, RoutedEventArgs e)
        {
            ProductTypeManageWindow wnd = new ProductTypeManageWindow();
            wnd.Owner = this;
            if (wnd.ShowDialog() == true)
            {
                // Only cmbProdType is refilled, and its current SelectedValue is passed back to
                // Fill.
                FillComboBoxUtil.Fill(cmbProdType, ProductTypeTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, cmbProdType.SelectedValue);
            }
        }
    }
}

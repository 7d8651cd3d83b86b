/*
 * Gathers the values of a product editing window into a single DataRow so that it can be saved.
 * Each value is written to a named column through TableBase.ChangedAssign. Most columns are
 * written on every call. Many groups are written only when a GVar.ConfigDB add-on flag, a license
 * flag, a window option field or the database user name allows it. Some groups are handed to other
 * methods of this partial class: AssignData_Shop, AssignData_PlayAuto, AssignData_Cafe24 and
 * AssignData_Om_New. The window's state feeds the row: m_saveMode, the m_s…_bcode fields, and the
 * child tables m_dtTable_Product_Buy and m_dtTable_Product_Equip with their touch flags. The only
 * failure is a bad code, which is checked before any column is written.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using Newtonsoft.Json;
using Window = System.Windows.Window;

namespace J3Main
{
    /// <summary>
    ///     ProductSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductSaveWindow : Window
    {
        /// <summary>
        /// Copies every control on the form into the first row of m_dtTable through
        /// TableBase.ChangedAssign. The table must already hold at least one row, or Rows[0]
        /// throws. Add-on fields are written only when their add-on or option flag is on, so with a
        /// flag off the row keeps whatever value it already had. It returns false only when a
        /// typed code is not a number.
        /// </summary>
        private bool AssignData()
        {
            // Every assignment below changes this one DataRow in place. A caller reads the result
            // from m_dtTable itself, not from a return value.
            var row = this.m_dtTable.Rows[0];

            // The code column is written only when adding a product. In edit mode the loaded key
            // is never overwritten from the text box. Empty text stores DBNull instead of 0.
            if (this.m_saveMode == SaveMode.ADDNEW)
            {
                if (this.txtCode.Text == string.Empty)
                {
                    TableBase.ChangedAssign(row, "code", DBNull.Value);
                }
                else
                {
                    // Text that is not a whole number or does not fit in an Int32 is refused.
                    int nCode;
                    // Leading and trailing spaces and a sign are accepted, so " -5 " is stored as
                    // -5. "12.0" and "2147483648" fail.
                    if (!int.TryParse(this.txtCode.Text, out nCode))
                    {
                        // Nothing has been written to the row yet at this point, so a false return
                        // leaves the row exactly as it was before the call.
                        MessageBox.Show(Properties.Resources.Str00270);
                        this.txtCode.Focus();
                        return false;
                    }
                    TableBase.ChangedAssign(row, "code", nCode);
                }
            }

            // Plain text columns store the box text as is, including an empty string. This differs
            // from code, note, slinkercode, godo5_code, cafe24_code and udi_di, which turn empty
            // text into DBNull.
            TableBase.ChangedAssign(row, "code1", this.txtCode1.Text);
            TableBase.ChangedAssign(row, "code2", this.txtCode2.Text);
            TableBase.ChangedAssign(row, "name", this.txtName.Text);
            TableBase.ChangedAssign(row, "norm", this.txtNorm.Text);
            // SelectedValue is passed straight through and is null when nothing is selected in the
            // combo box.
            TableBase.ChangedAssign(row, "prod_cate_code", this.cmbProd_cate_code.SelectedValue);
            TableBase.ChangedAssign(row, "prod_cate_code2", this.cmbProdCateGroup1.SelectedValue);
            TableBase.ChangedAssign(row, "prod_cate_code3", this.cmbProdCateGroup2.SelectedValue);
            TableBase.ChangedAssign(row, "pce_bcode1", this.txtPce_bcode1.Text);
            TableBase.ChangedAssign(row, "pce_bcode2", this.txtPce_bcode2.Text);
            TableBase.ChangedAssign(row, "pce_bcode3", this.txtPce_bcode3.Text);
            TableBase.ChangedAssign(row, "box_bcode1", this.txtBox_bcode1.Text);
            TableBase.ChangedAssign(row, "box_bcode2", this.txtBox_bcode2.Text);
            TableBase.ChangedAssign(row, "box_bcode3", this.txtBox_bcode3.Text);

                // Bowl barcodes 1 to 3 are written only when bowl use is on. With it off, the
                // columns keep their loaded values even if the boxes contain text.
                if (GVar.IsBowlUse)
                {
                TableBase.ChangedAssign(row, "bowl_bcode1", this.txtBowl_bcode1.Text);
                TableBase.ChangedAssign(row, "bowl_bcode2", this.txtBowl_bcode2.Text);
                TableBase.ChangedAssign(row, "bowl_bcode3", this.txtBowl_bcode3.Text);

            }

                // Barcodes 4 to 20 come from string fields of the window, not from text boxes.
                // Whatever last set those fields is what gets saved.
                if (GVar.ConfigDB.AddonAllalor)
            {
                TableBase.ChangedAssign(row, "pce_bcode4", this.m_sPce_bcode4);
                TableBase.ChangedAssign(row, "pce_bcode5", this.m_sPce_bcode5);
                TableBase.ChangedAssign(row, "pce_bcode6", this.m_sPce_bcode6);
                TableBase.ChangedAssign(row, "pce_bcode7", this.m_sPce_bcode7);
                TableBase.ChangedAssign(row, "pce_bcode8", this.m_sPce_bcode8);
                TableBase.ChangedAssign(row, "pce_bcode9", this.m_sPce_bcode9);
                TableBase.ChangedAssign(row, "pce_bcode10", this.m_sPce_bcode10);
                TableBase.ChangedAssign(row, "pce_bcode11", this.m_sPce_bcode11);
                TableBase.ChangedAssign(row, "pce_bcode12", this.m_sPce_bcode12);
                TableBase.ChangedAssign(row, "pce_bcode13", this.m_sPce_bcode13);
                TableBase.ChangedAssign(row, "pce_bcode14", this.m_sPce_bcode14);
                TableBase.ChangedAssign(row, "pce_bcode15", this.m_sPce_bcode15);
                TableBase.ChangedAssign(row, "pce_bcode16", this.m_sPce_bcode16);
                TableBase.ChangedAssign(row, "pce_bcode17", this.m_sPce_bcode17);
                TableBase.ChangedAssign(row, "pce_bcode18", this.m_sPce_bcode18);
                TableBase.ChangedAssign(row, "pce_bcode19", this.m_sPce_bcode19);
                TableBase.ChangedAssign(row, "pce_bcode20", this.m_sPce_bcode20);

                TableBase.ChangedAssign(row, "box_bcode4", this.m_sBox_bcode4);
                TableBase.ChangedAssign(row, "box_bcode5", this.m_sBox_bcode5);
                TableBase.ChangedAssign(row, "box_bcode6", this.m_sBox_bcode6);
                TableBase.ChangedAssign(row, "box_bcode7", this.m_sBox_bcode7);
                TableBase.ChangedAssign(row, "box_bcode8", this.m_sBox_bcode8);
                TableBase.ChangedAssign(row, "box_bcode9", this.m_sBox_bcode9);
                TableBase.ChangedAssign(row, "box_bcode10", this.m_sBox_bcode10);
                TableBase.ChangedAssign(row, "box_bcode11", this.m_sBox_bcode11);
                TableBase.ChangedAssign(row, "box_bcode12", this.m_sBox_bcode12);
                TableBase.ChangedAssign(row, "box_bcode13", this.m_sBox_bcode13);
                TableBase.ChangedAssign(row, "box_bcode14", this.m_sBox_bcode14);
                TableBase.ChangedAssign(row, "box_bcode15", this.m_sBox_bcode15);
                TableBase.ChangedAssign(row, "box_bcode16", this.m_sBox_bcode16);
                TableBase.ChangedAssign(row, "box_bcode17", this.m_sBox_bcode17);
                TableBase.ChangedAssign(row, "box_bcode18", this.m_sBox_bcode18);
                TableBase.ChangedAssign(row, "box_bcode19", this.m_sBox_bcode19);
                TableBase.ChangedAssign(row, "box_bcode20", this.m_sBox_bcode20);

                // Bowl barcodes 4 to 20 need both AddonAllalor and IsBowlUse, because this check
                // is nested inside the add-on block.
                if (GVar.IsBowlUse)
                {

                TableBase.ChangedAssign(row, "bowl_bcode4", this.m_sBowl_bcode4);
                TableBase.ChangedAssign(row, "bowl_bcode5", this.m_sBowl_bcode5);
                TableBase.ChangedAssign(row, "bowl_bcode6", this.m_sBowl_bcode6);
                TableBase.ChangedAssign(row, "bowl_bcode7", this.m_sBowl_bcode7);
                TableBase.ChangedAssign(row, "bowl_bcode8", this.m_sBowl_bcode8);
                TableBase.ChangedAssign(row, "bowl_bcode9", this.m_sBowl_bcode9);
                TableBase.ChangedAssign(row, "bowl_bcode10", this.m_sBowl_bcode10);
                TableBase.ChangedAssign(row, "bowl_bcode11", this.m_sBowl_bcode11);
                TableBase.ChangedAssign(row, "bowl_bcode12", this.m_sBowl_bcode12);
                TableBase.ChangedAssign(row, "bowl_bcode13", this.m_sBowl_bcode13);
                TableBase.ChangedAssign(row, "bowl_bcode14", this.m_sBowl_bcode14);
                TableBase.ChangedAssign(row, "bowl_bcode15", this.m_sBowl_bcode15);
                TableBase.ChangedAssign(row, "bowl_bcode16", this.m_sBowl_bcode16);
                TableBase.ChangedAssign(row, "bowl_bcode17", this.m_sBowl_bcode17);
                TableBase.ChangedAssign(row, "bowl_bcode18", this.m_sBowl_bcode18);
                TableBase.ChangedAssign(row, "bowl_bcode19", this.m_sBowl_bcode19);
                TableBase.ChangedAssign(row, "bowl_bcode20", this.m_sBowl_bcode20);

            }
            }

            // The remarks column is taken from txtRemarks1.
            TableBase.ChangedAssign(row, "remarks", this.txtRemarks1.Text);

            TableBase.ChangedAssign(row, "Color_name", this.txtColor_name.Text);

            // The color is packed as the bytes A, R, G, B and read as one Int32 in machine byte
            // order. On a little-endian machine, opaque red (A=255, R=255, G=0, B=0) gives
            // 0x0000FFFF = 65535, and opaque white gives -1. Any code that reads color_code back
            // must split the bytes in the same order.
            var bs = new[] { this.pceColer_code.Color.A, this.pceColer_code.Color.R, this.pceColer_code.Color.G, this.pceColer_code.Color.B };
            int analyzeCode = BitConverter.ToInt32(bs, 0);
            TableBase.ChangedAssign(row, "color_code", analyzeCode);

            TableBase.ChangedAssign(row, "maker_name", this.txtMaker_name.Text);
            TableBase.ChangedAssign(row, "maker_code", this.cmbMaker.SelectedValue);

            // IsChecked is a nullable bool and is passed on unchanged, so an indeterminate check
            // box hands null to ChangedAssign.
            TableBase.ChangedAssign(row, "stock_mng_yn", this.radStock_mng_y.IsChecked);
            // Numeric boxes hand over their Value property rather than their text.
            TableBase.ChangedAssign(row, "packqty", this.txtPackqty.Value);
            TableBase.ChangedAssign(row, "bowlpackqty", this.txtBowlpackqty.Value);
            // The selected index is stored, not a value. Reordering the items in cmbTaxYn changes
            // what each stored number means, and -1 is stored when nothing is selected.
            TableBase.ChangedAssign(row, "tax_yn", this.cmbTaxYn.SelectedIndex);

            // The combo box text is used so that a unit typed by the user, which is not yet in the
            // list, can still be saved.
            var temp = this.cmbUnit.Text;

            // When the text equals resource Str03961, an empty unit is stored instead of that
            // text.
            if (temp == Properties.Resources.Str03961)
            {
                temp = string.Empty;
            }

            // The unit is registered through ProductUnitTable.UnitAdd only when ChangedAssign
            // returns true for this column. An unchanged unit never reaches UnitAdd.
            if (TableBase.ChangedAssign(row, "unit", temp))
            {
                if (ProductUnitTable.UnitAdd(temp))
                {
                    // The combo box is refilled only when UnitAdd reports true. The current
                    // SelectedValue is passed to the refill so the user's choice stays selected.
                    FillComboBoxUtil.Fill(this.cmbUnit, ProductTable.GetFillComboBoxDataUnit(), FillComboBoxUtil.TopItemType.NONE, this.cmbUnit.SelectedValue);
                }
            }

            TableBase.ChangedAssign(row, "prod_wt", this.txtProdWt.Value);
            // Each of the six main image slots and the six additional slots goes through
            // Image_Save_Check, and its result is stored in the matching pic column.
            TableBase.ChangedAssign(row, "pic1", this.Image_Save_Check(this.img1));
            TableBase.ChangedAssign(row, "pic2", this.Image_Save_Check(this.img2));
            TableBase.ChangedAssign(row, "pic3", this.Image_Save_Check(this.img3));
            TableBase.ChangedAssign(row, "pic4", this.Image_Save_Check(this.img4));
            TableBase.ChangedAssign(row, "pic5", this.Image_Save_Check(this.img5));
            TableBase.ChangedAssign(row, "pic6", this.Image_Save_Check(this.img6));

            TableBase.ChangedAssign(row, "pic1_add", this.Image_Save_Check(this.img1_Add));
            TableBase.ChangedAssign(row, "pic2_add", this.Image_Save_Check(this.img2_Add));
            TableBase.ChangedAssign(row, "pic3_add", this.Image_Save_Check(this.img3_Add));
            TableBase.ChangedAssign(row, "pic4_add", this.Image_Save_Check(this.img4_Add));
            TableBase.ChangedAssign(row, "pic5_add", this.Image_Save_Check(this.img5_Add));
            TableBase.ChangedAssign(row, "pic6_add", this.Image_Save_Check(this.img6_Add));

            //출고제한
            TableBase.ChangedAssign(row, "eord_hidden", this.chkEord_hidden.IsChecked);
            // The delivery restriction flags are stored as nullable bools, and the stop reason is
            // stored as plain text.
            TableBase.ChangedAssign(row, "eord_Stop_yn", this.chkEord_Stop_yn.IsChecked);
            TableBase.ChangedAssign(row, "eord_stop_reason", this.txtEord_stop_reason.Text);
            TableBase.ChangedAssign(row, "eord_Infinite_stock", this.chkEord_infinite_Stock.IsChecked);
            TableBase.ChangedAssign(row, "eord_is_box_only_ord", this.chkEord_IsBoxOnlyOrd.IsChecked);

            // The office code comes from the logged-in user, not from the form. The row is stamped
            // with the saver's office on edits as well as on adds.
            TableBase.ChangedAssign(row, "ocode", GVar.LoginUser.OfficeCode);
            TableBase.ChangedAssign(row, "buyPrice", this.txtBuyprice.Value);
            // buyprice_sg needs the license flag and GetValsaLinProdBuyYn to both be true. Because
            // the flag is tested first, GetValsaLinProdBuyYn is not called at all when the flag is
            // off.
            if (GVar.License.bWelrarioAgencyYn)
            {
                if (ModValsaLin_Function.GetValsaLinProdBuyYn())
                {
                    TableBase.ChangedAssign(row, "buyprice_sg", this.txtBuyprice_sg.Value);
                }
            }

            TableBase.ChangedAssign(row, "basePrice", this.txtBasePirce.Value);
            TableBase.ChangedAssign(row, "salePrice", this.txtSaleprice.Value);

            // A chosen employee stores its code string, while no employee stores the integer 0.
            // The column therefore receives either a string or an int.
            if (this.fbEmployees.Code != string.Empty)
            {
                TableBase.ChangedAssign(row, "sale_charge_code", this.fbEmployees.Code);
            }
            else
            {
                TableBase.ChangedAssign(row, "sale_charge_code", 0);
            }

            // The point rate is stored as the raw text, not as a parsed number.
            TableBase.ChangedAssign(row, "pointrate", this.txtPointRate.Text);

            #region 매입처등록
            // The supplier column is written only when the supplier list was touched. Otherwise it
            // keeps its loaded value.
            if (this.m_bBuyTouch)
            {
                if (this.m_dtTable_Product_Buy != null)
                {
                    // With more than one row, every row that has a ccode other than -1 and main_yn
                    // set is written in turn, so if several match, the last one wins. If none
                    // match, the column is left unchanged. A DBNull in ccode or main_yn makes its
                    // cast throw.
                    if (this.m_dtTable_Product_Buy.Rows.Count > 1)
                    {
                        for (int i = 0; i < this.m_dtTable_Product_Buy.Rows.Count; i++)
                        {
                            var row_temp = this.m_dtTable_Product_Buy.Rows[i];

                            if ((int)row_temp["ccode"] != -1 && (bool)row_temp["main_yn"])
                            {
                                TableBase.ChangedAssign(row, "cust_buy_code_d", row_temp["ccode"].ToString());
                            }
                        }
                    }
                    else
                    {
                        // A supplier table with one row or none stores "0", whatever that row
                        // holds.
                        TableBase.ChangedAssign(row, "cust_buy_code_d", "0");
                    }
                }
                else
                {
                    // A supplier list that was touched but has no table also stores "0".
                    TableBase.ChangedAssign(row, "cust_buy_code_d", "0");
                }
            }
            #endregion


            TableBase.ChangedAssign(row, "hidden", this.chkHideData.IsChecked);
            TableBase.ChangedAssign(row, "shop_hidden", this.chkShopHidden.IsChecked);

            TableBase.ChangedAssign(row, "pos_main_yn", this.chkPosMain.IsChecked);
            TableBase.ChangedAssign(row, "user_define1", this.txtUserDefine1.Text);
            TableBase.ChangedAssign(row, "user_define2", this.txtUserDefine2.Text);
            TableBase.ChangedAssign(row, "user_define3", this.txtUserDefine3.Text);
            TableBase.ChangedAssign(row, "user_define4", this.txtUserDefine4.Text);
            TableBase.ChangedAssign(row, "user_define5", this.txtUserDefine5.Text);
            TableBase.ChangedAssign(row, "user_define6", this.txtUserDefine6.Text);
            TableBase.ChangedAssign(row, "user_define7", this.txtUserDefine7.Text);
            TableBase.ChangedAssign(row, "user_define8", this.txtUserDefine8.Text);
            TableBase.ChangedAssign(row, "user_define9", this.txtUserDefine9.Text);
            TableBase.ChangedAssign(row, "user_define10", this.txtUserDefine10.Text);
            // Every save from this window stores 0 in set_yn.
            TableBase.ChangedAssign(row, "set_yn", 0);

            if (GVar.License.IsAcntLicensed)
            {
                // The accounting codes are written only under the accounting license.
                TableBase.ChangedAssign(row, "acnt_code_sale", this.fbSaleAcntCode.Code);
                TableBase.ChangedAssign(row, "acnt_code_buy", this.fbBuyAcntCode.Code);

                // Only an explicit false gives 0. An indeterminate (null) check box stores 1, just
                // like a checked one.
                TableBase.ChangedAssign(row, "acnt_tax_non", this.chkacnt_tax_non.IsChecked == false ? 0 : 1);
            }

            TableBase.ChangedAssign(row, "stockuseup", this.txtStockuseup.Value);
            if (GVar.ConfigDB.AddonShopLinker)
            {

                // An empty shop linker code is stored as DBNull rather than an empty string. The
                // Godo5 and Cafe24 codes below follow the same rule.
                if (this.txtSlinkercode.Text == string.Empty)
                {
                    TableBase.ChangedAssign(row, "slinkercode", DBNull.Value);
                }
                else
                {
                    TableBase.ChangedAssign(row, "slinkercode", this.txtSlinkercode.Text);
                }
            }

            if (GVar.ConfigDB.AddonGodo5)
            {
                if (this.txtGodo5_code.Text == string.Empty)
                {
                    TableBase.ChangedAssign(row, "godo5_code", DBNull.Value);
                }
                else
                {
                    TableBase.ChangedAssign(row, "godo5_code", this.txtGodo5_code.Text);
                }
            }

            if (GVar.ConfigDB.AddonShopManage)
            {
                // The shop fields are written by AssignData_Shop after the core columns above.
                this.AssignData_Shop();
            }

            // The product type and make price are written only when the window's m_bJejoOptionYn
            // field is set.
            if (this.m_bJejoOptionYn)
            {
                TableBase.ChangedAssign(row, "prod_type", this.cmbProdType.SelectedValue);
                TableBase.ChangedAssign(row, "makeprice", this.txtMakePirce.Value);
            }

            TableBase.ChangedAssign(row, "attachedfile", this.txtAttachedfile.Text);


            #region 전용옵션
            // These goods columns are written only when the window's m_bAllalorOptionYn field is
            // set, which is separate from the add-on flag checked for the extra barcodes.
            if (this.m_bAllalorOptionYn)
            {
                // An empty Korean goods name falls back to the product name. For example, if the
                // name is "Cup" and txtGoods_Kr is empty, goods_kr becomes "Cup".
                if (this.txtGoods_Kr.Text == "")
                {
                    TableBase.ChangedAssign(row, "goods_kr", this.txtName.Text);
                }
                else
                {
                    TableBase.ChangedAssign(row, "goods_kr", this.txtGoods_Kr.Text);
                }

                TableBase.ChangedAssign(row, "goods_eng", this.txtGoods_Eng.Text);
                TableBase.ChangedAssign(row, "goods_color", this.txtGoods_Color.Text);
                TableBase.ChangedAssign(row, "goods_size", this.txtGoods_Size.Text);
                TableBase.ChangedAssign(row, "goods_origin", this.txtGoods_Origin.Text);
                TableBase.ChangedAssign(row, "goods_buyprice", this.txtGoods_Buyprice.Value);
                TableBase.ChangedAssign(row, "goods_volume", this.txtGoods_Volume.Value);
                TableBase.ChangedAssign(row, "goods_zerostock", this.chkGoods_Zerostock.IsChecked);
                TableBase.ChangedAssign(row, "goods_cbm", this.txtGoods_Cbm.Value);
                TableBase.ChangedAssign(row, "goods_hscode", this.txtGoods_hscode.Text);
                // The sales type combo boxes store their selected index, so the item order defines
                // the stored codes.
                TableBase.ChangedAssign(row, "goods_stype", this.cmbGoods_stype.SelectedIndex);
                TableBase.ChangedAssign(row, "goods_saletype", this.cmbGoods_saletype.SelectedIndex);
                TableBase.ChangedAssign(row, "ver_name", this.txtVer_name.Text);
                TableBase.ChangedAssign(row, "growth_rate", this.txtGrowth_rate.Value);
                TableBase.ChangedAssign(row, "moqqty", this.txtMoqqty.Value);
                TableBase.ChangedAssign(row, "product_period_mt", this.txtProduct_period_mt.Value);
                TableBase.ChangedAssign(row, "pinking_except", this.chkPinking_Except.IsChecked);
                TableBase.ChangedAssign(row, "ccc_except", this.chkCcc_except.IsChecked);
                TableBase.ChangedAssign(row, "ordersum_except", this.chkOrdersum_Except.IsChecked);

                TableBase.ChangedAssign(row, "cafe24_code2_allalor", this.txtCafe24_code2_allalor.Text);
            }
            #endregion


            #region 제품정보
            // These product information columns are written only under the Melsavia add-on.
            if (GVar.ConfigDB.AddonMelsavia)
            {
                TableBase.ChangedAssign(row, "nopicking", this.chkNopicking.IsChecked);
                TableBase.ChangedAssign(row, "pce_bcode3_qty", this.txtPce_bcode3_qty.Value);
                TableBase.ChangedAssign(row, "package_code", this.cmbPackageType.SelectedValue);
            }

            // The Zalletra columns mix check box states and numeric Values.
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                TableBase.ChangedAssign(row, "nosearch_pos", this.chkNoPos.IsChecked);
                TableBase.ChangedAssign(row, "zalletra_del_type", this.chkZalletraDelType.IsChecked);
                TableBase.ChangedAssign(row, "zalletra_prod_volume", this.txtZalletraVolume.Value);
                TableBase.ChangedAssign(row, "zalletra_freeze_type", this.chkZalletraFreezeType.IsChecked);
                TableBase.ChangedAssign(row, "zalletra_freeze_price", this.txtZalletraFreezePrice.Value);
                TableBase.ChangedAssign(row, "zalletra_pack_price", this.txtZalletraPackPrice.Value);
                TableBase.ChangedAssign(row, "zalletra_qty_base", this.txtZalletraQtyBase.Value);
                TableBase.ChangedAssign(row, "zalletra_qty_price", this.txtZalletraQtyPrice.Value);
            }
            #endregion


            #region 제품정보
            // This block is gated by the window field m_bBritetiaCstYn, not by a ConfigDB add-on
            // flag.
            if (this.m_bBritetiaCstYn)
            {
                TableBase.ChangedAssign(row, "cst_mix", this.txtcst_mix.Text);
                // The second color is packed in the same A, R, G, B byte order as color_code
                // above.
                byte[] bs2 = { this.pcecst_mix_color.Color.A, this.pcecst_mix_color.Color.R, this.pcecst_mix_color.Color.G, this.pcecst_mix_color.Color.B };
                int analyzeCode2 = BitConverter.ToInt32(bs2, 0);
                TableBase.ChangedAssign(row, "cst_mix_color", analyzeCode2);
                // These cst columns receive text box strings, not parsed numbers.
                TableBase.ChangedAssign(row, "cst_min_safe_qty", this.txtcst_min_safe_qty.Text);
                TableBase.ChangedAssign(row, "cst_max_safe_qty", this.txtcst_max_safe_qty.Text);
                TableBase.ChangedAssign(row, "cst_angle_norm", this.txtcst_angle_norm.Text);
                TableBase.ChangedAssign(row, "cst_angle_qty", this.txtcst_angle_qty.Text);
                TableBase.ChangedAssign(row, "cst_angle_per_qty", this.txtcst_angle_per_qty.Text);

                // The flag is compared with true, so both unchecked and indeterminate store "0".
                // The next two flags follow the same rule.
                if (this.chkPcst_produce_yn.IsChecked == true)
                {
                    TableBase.ChangedAssign(row, "cst_produce_yn", "1");
                }
                else
                {
                    TableBase.ChangedAssign(row, "cst_produce_yn", "0");
                }

                if (this.chkPcst_cutting_yn.IsChecked == true)
                {
                    TableBase.ChangedAssign(row, "cst_cutting_yn", "1");
                }
                else
                {
                    TableBase.ChangedAssign(row, "cst_cutting_yn", "0");
                }

                if (this.chkPoneshot_yn.IsChecked == true)
                {
                    TableBase.ChangedAssign(row, "cst_oneshot_yn", "1");
                }
                else
                {
                    TableBase.ChangedAssign(row, "cst_oneshot_yn", "0");
                }

                // The equipment column follows the supplier rule without the main_yn test. With
                // more than one row, the last row whose equip_code is not -1 wins. With one row or
                // none, or no table, the column is left unchanged.
                if (this.m_bEquipTouch)
                {
                    if (this.m_dtTable_Product_Equip != null)
                    {
                        if (this.m_dtTable_Product_Equip.Rows.Count > 1)
                        {
                            for (int i = 0; i < this.m_dtTable_Product_Equip.Rows.Count; i++)
                            {
                                var row_temp = this.m_dtTable_Product_Equip.Rows[i];

                                if ((int)row_temp["equip_code"] != -1)
                                {
                                    TableBase.ChangedAssign(row, "product_equip", row_temp["equip_code"].ToString());
                                }
                            }
                        }

                    }
                }

                // The remaining cst settings are stored as raw text.
                TableBase.ChangedAssign(row, "cst_pack_qty", this.txtcst_pack_qty.Text);
                TableBase.ChangedAssign(row, "cst_pack_box_qty", this.txtcst_pack_box_qty.Text);
                TableBase.ChangedAssign(row, "cst_cycle_time", this.txtcst_cycle_time.Text);
                TableBase.ChangedAssign(row, "cst_cycle_rate", this.txtcst_cycle_rate.Text);
                TableBase.ChangedAssign(row, "cst_dipping_length", this.txtcst_dipping_length.Text);
                TableBase.ChangedAssign(row, "cst_thickness", this.txtcst_thickness.Text);
                TableBase.ChangedAssign(row, "cst_cutting_length", this.txtcst_cutting_length.Text);
                TableBase.ChangedAssign(row, "cst_standard_weight", this.txtcst_standard_weight.Text);
                TableBase.ChangedAssign(row, "cst_qpp", this.txtcst_qpp.Text);
                TableBase.ChangedAssign(row, "cst_preheat_t", this.txtcst_preheat_t.Text);
                TableBase.ChangedAssign(row, "cst_preheat_c", this.txtcst_preheat_c.Text);
                TableBase.ChangedAssign(row, "cst_dipping_t", this.txtcst_dipping_t.Text);
                TableBase.ChangedAssign(row, "cst_dipping_c", this.txtcst_dipping_c.Text);
                TableBase.ChangedAssign(row, "cst_dipping_s", this.txtcst_dipping_s.Text);
                TableBase.ChangedAssign(row, "cst_dry_t", this.txtcst_dry_t.Text);
                TableBase.ChangedAssign(row, "cst_dry_c", this.txtcst_dry_c.Text);
                TableBase.ChangedAssign(row, "cst_cool_t", this.txtcst_cool_t.Text);
                TableBase.ChangedAssign(row, "cst_cool_c", this.txtcst_cool_c.Text);
                TableBase.ChangedAssign(row, "cst_release_t", this.txtcst_release_t.Text);
                TableBase.ChangedAssign(row, "cst_release_c", this.txtcst_release_c.Text);
                TableBase.ChangedAssign(row, "cst_release_r", this.txtcst_release_r.Text);
                TableBase.ChangedAssign(row, "cst_division_qty", this.txtcst_division_qty.Text);
            }
            #endregion

            #region 시리얼번호관리
            // The serial flag is stored as the string "1" or "0". An indeterminate check box
            // counts as "0".
            if (GVar.ConfigDB.AddonSerialManager)
            {
                if (this.chkBUseSerial.IsChecked == true)
                {
                    TableBase.ChangedAssign(row, "use_serial", "1");
                }
                else
                {
                    TableBase.ChangedAssign(row, "use_serial", "0");
                }
            }
            #endregion

            #region 바코드스캔일자적용
            // The expiration-date flag uses the same "1" or "0" rule.
            if (GVar.ConfigDB.AddonExpirationDate)
            {
                if (this.chkExpirationDate.IsChecked == true)
                {
                    TableBase.ChangedAssign(row, "use_expirationdate", "1");
                }
                else
                {
                    TableBase.ChangedAssign(row, "use_expirationdate", "0");
                }
            }
            #endregion

            #region Cafe24
            if (GVar.ConfigDB.AddonCafe24)
            {
                if (this.txtCafe24_code.Text == string.Empty)
                {
                    TableBase.ChangedAssign(row, "cafe24_code", DBNull.Value);
                }
                else
                {
                    TableBase.ChangedAssign(row, "cafe24_code", this.txtCafe24_code.Text);
                }
            }
            #endregion

            #region 로트번호
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                // The lot text is written as is under the Cp2201 add-on.
                TableBase.ChangedAssign(row, "jalvinix_lot", this.txtJalvinix_lot.Text);
            }
            #endregion

            #region Allalor2016
            if (GVar.ConfigDB.AddonAllalor)
            {
                // usestock_exc is also gated by AddonAllalor, but apart from the barcode block
                // above, so it can be set without any barcodes being written.
                TableBase.ChangedAssign(row, "usestock_exc", this.chkUseStock.IsChecked);
            }
            #endregion

            #region 축산물이력
            // origin_type is 0, 1 or 2, chosen by the origin radio buttons. Any incomplete choice
            // is reset to origin_type 0, a DBNull animal_code, part_type "N" and animal_type 0.
            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                if (this.radOriginNull.IsChecked == true)
                {
                    TableBase.ChangedAssign(row, "origin_type", 0);
                    TableBase.ChangedAssign(row, "animal_code", DBNull.Value);
                    TableBase.ChangedAssign(row, "part_type", "N");
                    TableBase.ChangedAssign(row, "animal_type", 0);
                }
                else if (this.radOriginKor.IsChecked == true)
                {
                    // A missing selection or the value "-1" counts as no animal type, so the
                    // fields are reset.
                    if (this.cmbAnimalTypeM.SelectedValue == null || this.cmbAnimalTypeM.SelectedValue.ToString() == "-1")
                    {
                        TableBase.ChangedAssign(row, "origin_type", 0);
                        TableBase.ChangedAssign(row, "animal_code", DBNull.Value);
                        TableBase.ChangedAssign(row, "part_type", "N");
                        TableBase.ChangedAssign(row, "animal_type", 0);
                    }
                    else
                    {
                        TableBase.ChangedAssign(row, "origin_type", 1);
                        TableBase.ChangedAssign(row, "animal_code", this.cmbAnimalTypeD2.SelectedValue);
                        // part_type is "N" when the none option is checked, "T" when meat is
                        // checked, and "P" in every other case.
                        TableBase.ChangedAssign(row, "part_type", (this.radOptNull.IsChecked == true ? "N" : (this.radOptMeat.IsChecked == true ? "T" : "P")));
                        TableBase.ChangedAssign(row, "animal_type", this.cmbAnimalTypeM.SelectedIndex);
                    }
                }
                else
                {
                    // part_type is always "N" in this branch, and it is written before the
                    // selection check.
                    TableBase.ChangedAssign(row, "part_type", "N");
                    if (this.cmbOriginAnimalTypeD1.SelectedValue == null || this.cmbOriginAnimalTypeD1.SelectedValue.ToString() == "-1")
                    {
                        TableBase.ChangedAssign(row, "origin_type", 0);
                        TableBase.ChangedAssign(row, "animal_code", DBNull.Value);
                        TableBase.ChangedAssign(row, "animal_type", 0);
                    }
                    else
                    {
                        TableBase.ChangedAssign(row, "origin_type", 2);
                        TableBase.ChangedAssign(row, "animal_code", this.cmbOriginAnimalTypeD2.SelectedValue);
                        // The combo box index is shifted by 4. For example, SelectedIndex 1 stores
                        // animal_type 5, whereas the branch above stores its index unchanged.
                        TableBase.ChangedAssign(row, "animal_type", (this.cmbOriginAnimalTypeD1.SelectedIndex + 4));
                    }
                }
            }
            #endregion


            #region Renlevik2017


            if (GVar.ConfigDB.AddonRenlevik)
            {
                if (this.txtRenlevik.Text.Equals(string.Empty))
                {
                    TableBase.ChangedAssign(row, "udi_di", DBNull.Value);
                }
                else
                {
                    TableBase.ChangedAssign(row, "udi_di", this.txtRenlevik.Text);
                }

                // Label.Content is an object, so this test holds only when it is exactly an empty
                // string. A null Content would throw here, and any non-empty content is stored as
                // it is. The next two labels follow the same rule.
                if (this.labMdeqmeddevItemSeq.Content.Equals(string.Empty))
                {
                    TableBase.ChangedAssign(row, "meddevitemseq", DBNull.Value);
                }
                else
                {
                    TableBase.ChangedAssign(row, "meddevitemseq", this.labMdeqmeddevItemSeq.Content);
                }
                if (this.labMdeqseq.Content.Equals(string.Empty))
                {
                    TableBase.ChangedAssign(row, "seq", DBNull.Value);
                }
                else
                {
                    TableBase.ChangedAssign(row, "seq", this.labMdeqseq.Content);
                }
                if (this.labMdequdiDiSeq.Content.Equals(string.Empty))
                {
                    TableBase.ChangedAssign(row, "udidiseq", DBNull.Value);
                }
                else
                {
                    TableBase.ChangedAssign(row, "udidiseq", this.labMdequdiDiSeq.Content);
                }

            }
            #endregion

            #region 유효기간 정보
            if (GVar.ConfigDB.AddonExpriation)
            {
                // expriation_type stores whether the second type option is checked, as a nullable
                // bool.
                TableBase.ChangedAssign(row, "expriation_yn", this.chkExpriation_yn.IsChecked);
                TableBase.ChangedAssign(row, "expriation_type", this.radExpriation_type2.IsChecked);
                TableBase.ChangedAssign(row, "expriation_day", this.txtExpriation_day.Value);
            }
            #endregion


            #region lot단위 관리
            if (GVar.ConfigDB.AddonLotManage)
            {
                // The lot flag is written only under the lot management add-on.
                TableBase.ChangedAssign(row, "mj_lot_yn", this.chkMj_lot_yn.IsChecked);

            }
            #endregion

            if (GVar.ConfigDB.AddonPlayAuto)
            {
                // The PlayAuto codes are written whenever the add-on is on. The extra fields from
                // AssignData_PlayAuto are added only when m_bExistsPlayAutoKey is set.
                TableBase.ChangedAssign(row, "pt_pmcode", this.txtPlayAutoCode.Text);
                TableBase.ChangedAssign(row, "pt_pdcode", this.txtManageCode.Text);

                if (m_bExistsPlayAutoKey)
                {
                    this.AssignData_PlayAuto();
                }
            }
            // The extra Cafe24 fields need both the add-on and an existing key. The cafe24_code
            // column above needs only the add-on.
            if (GVar.ConfigDB.AddonCafe24 && this.m_bExistsCafe24Key)
            {
                this.AssignData_Cafe24();
            }

            if (GVar.ConfigDB.AddonGarmelin)
            {
                // The customer price rate is stored as raw text.
                TableBase.ChangedAssign(row, "custpricerate", this.txt_custpricerate.Text);
            }

            if (GVar.ConfigDB.AddonMjOpenMarket)
            {
                // The open market fields are written by AssignData_Om_New when the add-on is on.
                this.AssignData_Om_New();
            }

            // The database user name is compared ordinally and case-sensitively against exactly
            // four names. Any other user leaves the franchise column unchanged.
            if (GVar.Db.DbUser.Equals("brinelix1937") || GVar.Db.DbUser.Equals("talbeto") || GVar.Db.DbUser.Equals("telvidor") || GVar.Db.DbUser.Equals("zalberel"))
            {
                TableBase.ChangedAssign(row, "franchise", this.chkFranchise.IsChecked);
            }

            if (GVar.ConfigDB.AddonBelnenor)
            {
                TableBase.ChangedAssign(row, "lot_yn", this.chkLot_yn.IsChecked);
                TableBase.ChangedAssign(row, "accept_code", this.cmbAccept_code.SelectedValue);
                TableBase.ChangedAssign(row, "certificate_yn", this.chkCertificate_yn.IsChecked);
                

                TableBase.ChangedAssign(row, "belnenor_exclusion", this.chkBelnenor_exclusion.IsChecked);
                
                
            }

            if (GVar.ConfigDB.AddonBrinelix1937Yn)
            {
                TableBase.ChangedAssign(row, "mainCategory", this.cmbBrinelixMiscMast.Text);
                TableBase.ChangedAssign(row, "subCategory", this.cmbBrinelixMiscDet.Text);
            }

            if (GVar.ConfigDB.AddonMarsaYn)
            {
                TableBase.ChangedAssign(row, "brameza_prod_part", this.cmbBramezaProdPart.SelectedValue);
            }

            if (GVar.ConfigDB.AddonWeblink)
            {
                TableBase.ChangedAssign(row, "fish_use_yn", this.chkFish_use_yn.IsChecked);
            }

            if (GVar.ConfigDB.AddonLebj6307)
            {
                // The auto-exclusion flag needs the add-on and one of two exact RegisterID values.
                if (GVar.License.RegisterID == "valvoza6307" || GVar.License.RegisterID=="zalbereltest")
                {
                    TableBase.ChangedAssign(row, "valvoza_autoexclyn", this.chkValvoza_autoexclyn.IsChecked);
                }
            }
            // The order limits are stored as raw text on every call.
            TableBase.ChangedAssign(row, "ordmaxqty", this.txtOrderMaxQty.Text);
            TableBase.ChangedAssign(row, "ordminqty", this.txtOrderMinQty.Text);

            if (GVar.ConfigDB.AddonBrinelix1937Yn || GVar.Db.DbUser == "talbeto")
            {
                TableBase.ChangedAssign(row, "online_prod_ordertime_yn", this.chkOrderTime.IsChecked);
                // The start and end texts are joined with "~". For example, "09:00" and "18:00"
                // give "09:00~18:00", and two empty boxes give "~".
                TableBase.ChangedAssign(row, "online_prod_ordertime", this.txtOrderStart.Text.ToString()+"~"+ this.txtOrderEnd.Text.ToString());
            }

            if (GVar.ConfigDB.AddonGoldentr)
            {
                // The box type stores its selected index, and the pack quantity stores the numeric
                // Value.
                TableBase.ChangedAssign(row, "cj_box_type", this.cmbCjBox.SelectedIndex);
                TableBase.ChangedAssign(row, "invpackqty", this.txtInvPackQty.Value);
            }

            // An empty note is stored as DBNull rather than an empty string.
            if (this.txtNote.Text==string.Empty)
            {
                TableBase.ChangedAssign(row, "note", DBNull.Value);
            }
            else
            {
                TableBase.ChangedAssign(row, "note", this.txtNote.Text);
            }

            if (GVar.ConfigDB.AddonSollazo)
            {
                // The two extra numbers are written only under the Sollazo add-on.
                TableBase.ChangedAssign(row, "extranum1", this.txtExtranum1.Value);
                TableBase.ChangedAssign(row, "extranum2", this.txtExtranum2.Value);
            }
            // The method reports success whichever optional blocks ran. A false return is possible
            // only from the code check near the top.
            return true;
        }



    }
}

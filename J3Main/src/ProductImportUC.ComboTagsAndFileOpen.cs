/*
 * Prepares the field-mapping combo boxes of the product import screen and lets the user choose the
 * Excel workbook to import. InitComboBox gives each mapping combo a ComboBoxTag that pairs its
 * label's text with a key string. Combos for add-ons that are switched off get "temp" as the key,
 * or no tag at all. OpenFile zeroes the multi-price boxes, shows a file dialog that starts in the
 * remembered folder, and writes the chosen path to txtPath and to the user settings. ResetControls
 * empties the path, sheet list, grid and every mapping combo under fieldComboBoxes, then refills
 * the office and storehouse lists and refreshes the row count.
 */
using FluentFTP;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace J3Main
{
    /// <summary>
    /// 상품정보 엑셀 가져오기
    /// </summary>
    public partial class ProductImportUC : MdiChildCommon
    {
        /// <summary>
        /// Returns true once every tag below is set. If any line throws, it shows the exception
        /// message and returns false; for example, a label whose Content is null makes ToString
        /// throw. Combos tagged before the failing line keep their new tags, and the rest keep
        /// whatever Tag they had before.
        /// </summary>
        private bool InitComboBox()
        {
            try
            {
                // The first argument is the label's current text and the second is the key.
                // Because the text is read at this point, the label content must already be in
                // place when this runs.
                cmbName.Tag = new ComboBoxTag(lblName.Content.ToString(), "name");
                cmbCode1.Tag = new ComboBoxTag(lblCode1.Content.ToString(), "code1");
                cmbNorm.Tag = new ComboBoxTag(lblNorm.Content.ToString(), "norm");
                cmbCode2.Tag = new ComboBoxTag(lblCode2.Content.ToString(), "code2");
                cmbPce_bcode1.Tag = new ComboBoxTag(lblPce_bcode1.Content.ToString(), "pce_bcode1");
                cmbPce_bcode2.Tag = new ComboBoxTag(lblPce_bcode2.Content.ToString(), "pce_bcode2");
                cmbPce_bcode3.Tag = new ComboBoxTag(lblPce_bcode3.Content.ToString(), "pce_bcode3");
                cmbBox_bcode1.Tag = new ComboBoxTag(lblBox_bcode1.Content.ToString(), "box_bcode1");
                cmbBox_bcode2.Tag = new ComboBoxTag(lblBox_bcode2.Content.ToString(), "box_bcode2");
                cmbBox_bcode3.Tag = new ComboBoxTag(lblBox_bcode3.Content.ToString(), "box_bcode3");
                // The three category-name combos get "temp" instead of a key of their own. "temp"
                // is shared by several combos, so it cannot tell them apart; any lookup by key
                // that must identify a single combo will not work for these.
                cmbProd_cate_name1.Tag = new ComboBoxTag(lblProd_cate_name1.Content.ToString(), "temp");
                cmbProd_cate_name2.Tag = new ComboBoxTag(lblProd_cate_name2.Content.ToString(), "temp");
                cmbProd_cate_name3.Tag = new ComboBoxTag(lblProd_cate_name3.Content.ToString(), "temp");
                cmbProd_cate_code2.Tag = new ComboBoxTag(lblProd_cate_code2.Content.ToString(), "prod_cate_code2");
                cmbProd_cate_code3.Tag = new ComboBoxTag(lblProd_cate_code3.Content.ToString(), "prod_cate_code3");
                cmbCustomer.Tag = new ComboBoxTag(lblCustomer.Content.ToString(), "cust_buy_code_d");
                cmbProd_wt.Tag = new ComboBoxTag(lblProd_wt.Content.ToString(), "prod_wt");
                cmbUnit.Tag = new ComboBoxTag(lblUnit.Content.ToString(), "unit");
                // Stock and stock price also share "temp", as do office and storehouse further
                // down.
                cmbStock.Tag = new ComboBoxTag(lblStock.Content.ToString(), "temp");
                cmbStockPrice.Tag = new ComboBoxTag(lblStockPrice.Content.ToString(), "temp");
                cmbStock_mng.Tag = new ComboBoxTag(lblStock_mng.Content.ToString(), "stock_mng_yn");
                cmbTax.Tag = new ComboBoxTag(lblTax.Content.ToString(), "tax_yn");
                cmbHidden.Tag = new ComboBoxTag(lblHidden.Content.ToString(), "hidden");
                cmbPackqty.Tag = new ComboBoxTag(lblPackqty.Content.ToString(), "packqty");
                cmbBigo.Tag = new ComboBoxTag(lblBigo.Content.ToString(), "remarks");
                cmbColorName.Tag = new ComboBoxTag(lblColorName.Content.ToString(), "color_name");
                cmbMaker.Tag = new ComboBoxTag(lblMaker.Content.ToString(), "maker_code");
                // cmbOffice and cmbStoreHouses are tagged "temp" here, but ResetControls fills
                // them with office and storehouse lists rather than sheet columns.
                cmbOffice.Tag = new ComboBoxTag(lblOffice.Content.ToString(), "temp");
                cmbStoreHouses.Tag = new ComboBoxTag(lblStoreHouses.Content.ToString(), "temp");
                cmbBuyPrice.Tag = new ComboBoxTag(lblBuyPrice.Content.ToString(), "buyprice");
                cmbSalePrice.Tag = new ComboBoxTag(lblSalePrice.Content.ToString(), "saleprice");
                cmbBasePrice.Tag = new ComboBoxTag(lblBasePrice.Content.ToString(), "baseprice");
                cmbLoadPlace.Tag = new ComboBoxTag(lblLoadPlace.Content.ToString(), "loadplace_d");
                cmbMin_optimum_qty.Tag = new ComboBoxTag(lblMin_optimum_qty.Content.ToString(), "min_optimum_qty_d");
                cmbMax_optimum_qty.Tag = new ComboBoxTag(lblMax_optimum_qty.Content.ToString(), "max_optimum_qty_d");
                cmbUserDefine1.Tag = new ComboBoxTag(lblUserDefine1.Content.ToString(), "user_define1");
                cmbUserDefine2.Tag = new ComboBoxTag(lblUserDefine2.Content.ToString(), "user_define2");
                cmbUserDefine3.Tag = new ComboBoxTag(lblUserDefine3.Content.ToString(), "user_define3");
                cmbUserDefine4.Tag = new ComboBoxTag(lblUserDefine4.Content.ToString(), "user_define4");
                cmbUserDefine5.Tag = new ComboBoxTag(lblUserDefine5.Content.ToString(), "user_define5");
                cmbUserDefine6.Tag = new ComboBoxTag(lblUserDefine6.Content.ToString(), "user_define6");
                cmbUserDefine7.Tag = new ComboBoxTag(lblUserDefine7.Content.ToString(), "user_define7");
                cmbUserDefine8.Tag = new ComboBoxTag(lblUserDefine8.Content.ToString(), "user_define8");
                cmbUserDefine9.Tag = new ComboBoxTag(lblUserDefine9.Content.ToString(), "user_define9");
                cmbUserDefine10.Tag = new ComboBoxTag(lblUserDefine10.Content.ToString(), "user_define10");

                // These five eord keys are assigned regardless of configuration. Note the mixed
                // case in "eord_Infinite_stock"; any code that compares keys must match it
                // exactly.
                cmbEord_hidden.Tag = new ComboBoxTag(lblEord_hidden.Content.ToString(), "eord_hidden");
                cmbEord_stop_yn.Tag = new ComboBoxTag(lblEord_stop_yn.Content.ToString(), "eord_stop_yn");
                cmbEord_stop_reason.Tag = new ComboBoxTag(lblEord_stop_reason.Content.ToString(), "eord_stop_reason");
                cmbEord_infinite_Stock.Tag = new ComboBoxTag(lblEord_infinite_Stock.Content.ToString(), "eord_Infinite_stock");
                cmbEord_IsBoxOnlyOrd.Tag = new ComboBoxTag(lblEord_IsBoxOnlyOrd.Content.ToString(), "eord_is_box_only_ord");

                cmbBowlPackqty.Tag = new ComboBoxTag(lblBowlPackqty.Content.ToString(), "bowlpackqty");
                cmbBowl_bcode1.Tag = new ComboBoxTag(lblBowl_bcode1.Content.ToString(), "bowl_bcode1");
                cmbBowl_bcode2.Tag = new ComboBoxTag(lblBowl_bcode2.Content.ToString(), "bowl_bcode2");
                cmbBowl_bcode3.Tag = new ComboBoxTag(lblBowl_bcode3.Content.ToString(), "bowl_bcode3");

                cmbPic1.Tag = new ComboBoxTag(lblPic1.Content.ToString(), "pic1");
                cmbPic2.Tag = new ComboBoxTag(lblPic2.Content.ToString(), "pic2");
                cmbPic3.Tag = new ComboBoxTag(lblPic3.Content.ToString(), "pic3");
                cmbPic4.Tag = new ComboBoxTag(lblPic4.Content.ToString(), "pic4");
                cmbPic5.Tag = new ComboBoxTag(lblPic5.Content.ToString(), "pic5");
                cmbPic6.Tag = new ComboBoxTag(lblPic6.Content.ToString(), "pic6");
                cmbPointRate.Tag = new ComboBoxTag(lblPointRate.Content.ToString(), "pointrate");

                // For switchable add-ons that have an else branch, the combo is tagged either way.
                // Only the key changes, from the real key when the add-on is on to "temp" when it
                // is off. As a result, these combos always carry a ComboBoxTag after this method
                // succeeds.
                if (GVar.ConfigDB.AddonShopLinker)
                    cmbSlinkercode.Tag = new ComboBoxTag(lblSlinkercode.Content.ToString(), "slinkercode");
                else
                    cmbSlinkercode.Tag = new ComboBoxTag(lblSlinkercode.Content.ToString(), "temp");

                if (GVar.ConfigDB.AddonGodo5)
                    cmbGodo5_code.Tag = new ComboBoxTag(lblGodo5_code.Content.ToString(), "godo5_code");
                else
                    cmbGodo5_code.Tag = new ComboBoxTag(lblGodo5_code.Content.ToString(), "temp");

                // The three Cafe24 combos switch together as one group: all get real keys or all
                // get "temp".
                if (GVar.ConfigDB.AddonCafe24)
                {
                    cmbCafe24_shop_no.Tag = new ComboBoxTag(lblCafe24_shop_no.Content.ToString(), "c24_shop_no");
                    cmbCafe24_prod_code.Tag = new ComboBoxTag(lblCafe24_prod_code.Content.ToString(), "c24_prod_code");
                    cmbCafe24_opt_code.Tag = new ComboBoxTag(lblCafe24_opt_code.Content.ToString(), "c24_opt_code");
                }
                else
                {
                    cmbCafe24_shop_no.Tag = new ComboBoxTag(lblCafe24_shop_no.Content.ToString(), "temp");
                    cmbCafe24_prod_code.Tag = new ComboBoxTag(lblCafe24_prod_code.Content.ToString(), "temp");
                    cmbCafe24_opt_code.Tag = new ComboBoxTag(lblCafe24_opt_code.Content.ToString(), "temp");
                }

                if (GVar.ConfigDB.AddonAllalor)
                    cmbCafe24_code2_allalor.Tag = new ComboBoxTag(lblCafe24_code2_allalor.Content.ToString(), "cafe24_code2_allalor");
                else
                    cmbCafe24_code2_allalor.Tag = new ComboBoxTag(lblCafe24_code2_allalor.Content.ToString(), "temp");

                if (GVar.ConfigDB.AddonPlayAuto)
                {
                    cmbPlayAuto_Mst.Tag = new ComboBoxTag(lblPlayAuto_Mst.Content.ToString(), "pt_pmcode");
                    cmbPlayAuto_Opt.Tag = new ComboBoxTag(lblPlayAuto_Opt.Content.ToString(), "pt_pdcode");
                }
                else
                {
                    cmbPlayAuto_Mst.Tag = new ComboBoxTag(lblPlayAuto_Mst.Content.ToString(), "temp");
                    cmbPlayAuto_Opt.Tag = new ComboBoxTag(lblPlayAuto_Opt.Content.ToString(), "temp");
                }

                // This block has no else branch, unlike the add-on blocks above. When
                // AddonBritetiaCST is off, these eight combos are not tagged here and their Tag
                // stays as it was. The same holds for every later add-on block, including the
                // m_bAllalorOptionYn one. Code that reads Tag from these combos must allow for a
                // Tag that is not a ComboBoxTag.
                if (GVar.ConfigDB.AddonBritetiaCST)
                {
                    cmbcst_mix.Tag = new ComboBoxTag(lblcst_mix.Content.ToString(), "cst_mix");
                    cmbcst_mix_color.Tag = new ComboBoxTag(lblcst_mix_color.Content.ToString(), "cst_mix_color");
                    cmbcst_min_safe_qty.Tag = new ComboBoxTag(lblcst_min_safe_qty.Content.ToString(), "cst_min_safe_qty");
                    cmbcst_max_safe_qty.Tag = new ComboBoxTag(lblcst_max_safe_qty.Content.ToString(), "cst_max_safe_qty");
                    cmbcst_angle_norm.Tag = new ComboBoxTag(lblcst_angle_norm.Content.ToString(), "cst_angle_norm");
                    cmbcst_angle_qty.Tag = new ComboBoxTag(lblcst_angle_qty.Content.ToString(), "cst_angle_qty");
                    cmbcst_produce_yn.Tag = new ComboBoxTag(lblcst_produce_yn.Content.ToString(), "cst_produce_yn");
                    cmbcst_cutting_yn.Tag = new ComboBoxTag(lblcst_cutting_yn.Content.ToString(), "cst_cutting_yn");
                }

                // Shop-management fields. The keys are mostly lower-case snake_case with a "p_"
                // prefix, except "marketprice".
                if (GVar.ConfigDB.AddonShopManage)
                {
                    cmbShopHidden.Tag = new ComboBoxTag(lblShopHidden.Content.ToString(), "shop_hidden");
                    cmbMulti_keyword.Tag = new ComboBoxTag(lblMulti_keyword.Content.ToString(), "multi_keyword");
                    cmbP_bigo.Tag = new ComboBoxTag(lblP_bigo.Content.ToString(), "p_bigo");
                    cmbP_deli_type.Tag = new ComboBoxTag(lblP_deli_type.Content.ToString(), "p_deli_type");
                    cmbPMinBuy.Tag = new ComboBoxTag(lblPMinBuy.Content.ToString(), "p_min_buy");
                    cmbPMaxBuy.Tag = new ComboBoxTag(lblPMaxBuy.Content.ToString(), "p_max_buy");
                    cmbMarketprice.Tag = new ComboBoxTag(lblMarketprice.Content.ToString(), "marketprice");
                    cmbP_origin.Tag = new ComboBoxTag(lblP_origin.Content.ToString(), "p_origin");
                    cmbP_Soldout.Tag = new ComboBoxTag(lblP_Soldout.Content.ToString(), "p_soldout");
                    cmbP_Use.Tag = new ComboBoxTag(lblP_Use.Content.ToString(), "p_use");
                }

                // Gated by the instance flag m_bAllalorOptionYn rather than a ConfigDB add-on
                // switch, so its state can differ from AddonAllalor above.
                if (m_bAllalorOptionYn)
                {
                    cmbGoods_Kr.Tag = new ComboBoxTag(lblGoods_Kr.Content.ToString(), "goods_kr");
                    cmbGoods_Eng.Tag = new ComboBoxTag(lblGoods_Eng.Content.ToString(), "goods_eng");
                    cmbGoods_Color.Tag = new ComboBoxTag(lblGoods_Color.Content.ToString(), "goods_color");
                    cmbGoods_Size.Tag = new ComboBoxTag(lblGoods_Size.Content.ToString(), "goods_size");
                    cmbGoods_Origin.Tag = new ComboBoxTag(lblGoods_Origin.Content.ToString(), "goods_origin");
                    cmbGoods_Cbm.Tag = new ComboBoxTag(lblGoods_Cbm.Content.ToString(), "goods_cbm");
                    cmbGoods_hscode.Tag = new ComboBoxTag(lblGoods_hscode.Content.ToString(), "goods_hscode");
                    cmbGoods_Stype.Tag = new ComboBoxTag(lblGoods_Stype.Content.ToString(), "goods_stype");
                    cmbGoods_Zerostock.Tag = new ComboBoxTag(lblGoods_Zerostock.Content.ToString(), "goods_zerostock");
                    cmbGoods_Buyprice.Tag = new ComboBoxTag(lblGoods_Buyprice.Content.ToString(), "goods_buyprice");
                }

                // A single combo, mapped to key "udi_di".
                if(GVar.ConfigDB.AddonRenlevik)
                {
                    cmbRenlevikUDIDI.Tag = new ComboBoxTag(lblRenlevikUDIDI.Content.ToString(), "udi_di");
                }

                // Two parallel groups of seven fields, one for bowl and one for box, each covering
                // name, norm, unit, pack quantity, sale price, buy price and barcode. Keep the two
                // groups in step when adding a field.
                if (GVar.ConfigDB.AddonBoxManage2)
                {
                    cmbpname_bowl.Tag = new ComboBoxTag(lblpname_bowl.Content.ToString(), "pname_bowl");
                    cmbpnorm_bowl.Tag = new ComboBoxTag(lblpnorm_bowl.Content.ToString(), "pnorm_bowl");
                    cmbunit_bowl.Tag = new ComboBoxTag(lblunit_bowl.Content.ToString(), "unit_bowl");
                    cmbpackqty_bowl.Tag = new ComboBoxTag(lblpackqty_bowl.Content.ToString(), "packqty_bowl");
                    cmbsaleprice_bowl.Tag = new ComboBoxTag(lblsaleprice_bowl.Content.ToString(), "saleprice_bowl");
                    cmbbuyprice_bowl.Tag = new ComboBoxTag(lblbuyprice_bowl.Content.ToString(), "buyprice_bowl");
                    cmbbarcode_bowl.Tag = new ComboBoxTag(lblbarcode_bowl.Content.ToString(), "barcode_bowl");

                    cmbpname_box.Tag = new ComboBoxTag(lblpname_box.Content.ToString(), "pname_box");
                    cmbpnorm_box.Tag = new ComboBoxTag(lblpnorm_box.Content.ToString(), "pnorm_box");
                    cmbunit_box.Tag = new ComboBoxTag(lblunit_box.Content.ToString(), "unit_box");
                    cmbpackqty_box.Tag = new ComboBoxTag(lblpackqty_box.Content.ToString(), "packqty_box");
                    cmbsaleprice_box.Tag = new ComboBoxTag(lblsaleprice_box.Content.ToString(), "saleprice_box");
                    cmbbuyprice_box.Tag = new ComboBoxTag(lblbuyprice_box.Content.ToString(), "buyprice_box");
                    cmbbarcode_box.Tag = new ComboBoxTag(lblbarcode_box.Content.ToString(), "barcode_box");

                }
                // The keys copy the "expriation" spelling of the config flag and controls. A key
                // written with the ordinary spelling would not match.
                if (GVar.ConfigDB.AddonExpriation)
                {
                    cmbExpriation_yn.Tag = new ComboBoxTag(lblExpriation_yn.Content.ToString(), "expriation_yn");
                    cmbExpriation_type.Tag = new ComboBoxTag(lblExpriation_type.Content.ToString(), "expriation_type");
                    cmbExpriation_day.Tag = new ComboBoxTag(lblExpriation_day.Content.ToString(), "expriation_day");

                }
                if (GVar.ConfigDB.AddonLotManage)
                {
                    cmbMj_lot_yn.Tag = new ComboBoxTag(lblMj_lot_yn.Content.ToString(), "mj_lot_yn");
                }
                // Product type and make price are tagged only when AddonJejoPro is on.
                if (GVar.ConfigDB.AddonJejoPro)
                {
                    cmbProdType.Tag = new ComboBoxTag(lblProdType.Content.ToString(), "prod_type");
                    cmbMakePrice.Tag = new ComboBoxTag(lblMakePrice.Content.ToString(), "makeprice");
                }

                // Each key names the marketplace first ("naver", "11st", "coupang") and then pcode
                // or opcode.
                if (GVar.ConfigDB.AddonMjOpenMarket)
                {
                    cmbNaverPcode.Tag = new ComboBoxTag(lblNaverPcode.Content.ToString(), "naver_om_pcode");
                    cmbNaverOPcode.Tag = new ComboBoxTag(lblNaverOPcode.Content.ToString(), "naver_om_opcode");
                    cmb11stPcode.Tag = new ComboBoxTag(lbl11stPcode.Content.ToString(), "11st_om_pcode");
                    cmb11stOPcode.Tag = new ComboBoxTag(lbl11stOPcode.Content.ToString(), "11st_om_opcode");
                    cmbCoupangPcode.Tag = new ComboBoxTag(lblCoupangPcode.Content.ToString(), "coupang_om_pcode");
                    cmbCoupangOPcode.Tag = new ComboBoxTag(lblCoupangOPcode.Content.ToString(), "coupang_om_opcode");

                    // Runs only when the open-market add-on is on, and only after its six tags are
                    // set. If it throws, the catch below reports the error and returns false, and
                    // cmbnote is never tagged.
                    InitOpenmarketStoreInfo();
                }

                if (GVar.ConfigDB.AddonGoldentr)
                {
                    // Note the PascalCase key "InvPackQty", unlike the lower-case keys elsewhere.
                    cmbInvPackQty.Tag = new ComboBoxTag(lblInvPackQty.Content.ToString(), "InvPackQty");
                }

                // The only unconditional tag after the add-on blocks. It is assigned only if every
                // earlier step succeeded.
                cmbnote.Tag = new ComboBoxTag(lblnote.Content.ToString(), "note");
            }
            catch (Exception ex)
            {
                // The message is shown as information, and false tells the caller that the tags
                // are incomplete.
                MsgBox.ShowInformation(ex.Message);
                return false;
            }
            return true;
        }


        /// <summary>
        /// 파일 선택
        /// </summary>
        /// <returns></returns>
        private bool OpenFile()
        {
            // Returns true only when an existing file was picked. A cancelled dialog or a missing
            // file returns false and leaves txtPath unchanged; any exception resets the whole
            // form.
            string InitialDirectory = String.Empty;

            string originalDate = txtMultiPriceNum.Text;
            // Both multi-price boxes are set to "0" before the dialog opens, so they end up zeroed
            // even when the user cancels.
            txtMultiPriceNum.Text = "0";
            txtMultiPriceNum_BUY.Text = "0";

            Microsoft.Win32.OpenFileDialog oDialog;

            try
            {
                oDialog = new Microsoft.Win32.OpenFileDialog();

                // The setting stores the full file path of the last successful pick, so the folder
                // comes from GetDirectoryName. For example, "C:\Data\items.xlsx" gives "C:\Data".
                InitialDirectory = J3Main.Properties.Settings.Default.ImportExcelPath_Product;
                // With no remembered path, the dialog opens on the current user's desktop.
                if (InitialDirectory == "")
                {
                    oDialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                }
                else
                {
                    // When the remembered folder no longer exists, the stored path is cleared and
                    // saved so the stale folder is not tried again. InitialDirectory is left unset
                    // for this one dialog.
                    if (System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(InitialDirectory)))
                    {
                        oDialog.InitialDirectory = System.IO.Path.GetDirectoryName(InitialDirectory);
                    }
                    else
                    {
                        J3Main.Properties.Settings.Default.ImportExcelPath_Product = String.Empty;
                        J3Main.Properties.Settings.Default.Save();
                    }
                }
                // One filter entry covers .xls, .xlsx and .xlsm. DefaultExt adds ".xls" when a
                // typed file name has no extension.
                oDialog.DefaultExt = ".xls";
                oDialog.Filter = "Excel file|*.xls;*.xlsx;*.xlsm";

                // ShowDialog returns a nullable bool. Cancelling or closing the dialog gives
                // false, and the next check treats null the same way.
                Nullable<bool> result = oDialog.ShowDialog();

                if (result == false || result == null)
                {
                    return false;
                }

                // The file is checked again after the dialog closes. If it is not found, resource
                // message Str04393 is shown and the method returns false.
                if (!System.IO.File.Exists(oDialog.FileName))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04393);
                    return false;
                }

                // The chosen path is shown in txtPath, and the import steps can read it from
                // there.
                txtPath.Text = oDialog.FileName;

                // The path is saved only when it is non-empty; the two comparisons test the same
                // condition. Saving it means the next OpenFile call starts in this file's folder.
                if (txtPath.Text != "" || txtPath.Text != String.Empty)
                {
                    J3Main.Properties.Settings.Default.ImportExcelPath_Product = txtPath.Text;
                    J3Main.Properties.Settings.Default.Save();
                }
            }
            catch (Exception ex)
            {
                // After the message, ResetControls clears the path, sheet list, grid and mapping
                // combos so nothing half-loaded remains. ResetControls itself runs outside the
                // try, so an exception it throws propagates to the caller.
                MsgBox.ShowInformation(ex.Message);
                ResetControls();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 컨트롤 초기화
        /// </summary>
        private void ResetControls()
        {
            // Clearing cmbSheet's items and the grid source removes both the sheet choice and the
            // loaded rows.
            txtPath.Text = String.Empty;
            cmbSheet.Items.Clear();
            dataGridExcel.ItemsSource = null;

            // Walks the visual tree under fieldComboBoxes and clears ItemsSource on each
            // MjComboBox it finds, which removes the column choices. The combos' Tags are not
            // touched, so the tags set by InitComboBox survive a reset.
            foreach (var cmb in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes))
            {
                cmb.ItemsSource = null;
            }

            // Both branches fill cmbOffice with an ALL entry on top. The only difference is the
            // second argument to GetFillComboBoxData, 1 when AddonOfficesDirector is on and 0
            // otherwise. Because this comes after the clearing loop, the office list is
            // repopulated even if that loop emptied it.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.ALL);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL);
            }

            // Storehouses for the logged-in user's office, ordered by the "s.code asc" clause,
            // with no top item. Like the office list, it is filled after the clearing loop.
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, "s.code asc"), FillComboBoxUtil.TopItemType.NONE);

            // Called after the grid source is set to null so that the displayed count matches the
            // empty grid. AddLog then records resource message Str04387.
            RefreshDataCount();
            AddLog(Properties.Resources.Str04387);
        }
    }
}

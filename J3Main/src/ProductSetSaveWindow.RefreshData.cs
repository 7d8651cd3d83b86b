/*
 * Copies the first row of m_dtTable into the product-set editing window's controls: text boxes,
 * combo boxes, check boxes, image slots and finder controls. Core fields are loaded for every
 * configuration, while extra groups depend on the save mode, on mode and option fields such as
 * m_iMode and m_bJejoOptionYn, and on add-on switches in GVar.ConfigDB and GVar.License. The row
 * is only read, except that an empty goods_kr is filled from name and committed in the one option
 * block that handles it. When image download is enabled it runs first, before any control is
 * filled.
 */
using DevExpress.Xpf.Core;
using J3Main.UserControls;
using J3Main;
using System;
using System.Data;
using System.Diagnostics;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Runtime.Caching;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Dd = System.Diagnostics.Debug;

namespace J3Main
{
    public partial class ProductSetSaveWindow : Window
    {
        /// <summary>
        /// Returns true on every path that reaches the end; a missing row, a non-numeric value
        /// passed to int.Parse or a DBNull cast to bool throws instead of returning false.
        /// </summary>
        private bool RefreshData()
        {
            // Only the first row is used, so the table must hold at least one row or this indexer
            // throws.
            DataRow dr = m_dtTable.Rows[0];

            // The download is attempted only when the FTP image option is on and ImageDownYn
            // accepts this row, and it happens before the Image_Fresh calls below read the pic
            // columns of the same row.
            if ( m_bImageFtp && ImageDownYn( dr ) )
            {
                ImageDownload( dr );
            }

            txtCode.Text = dr["code"].ToString();
            txtCode1.Text = dr["code1"].ToString();
            txtCode2.Text = dr["code2"].ToString();

            // For a new record the name box keeps whatever it already holds instead of taking the
            // row's name.
            if ( m_saveMode != SaveMode.ADDNEW )
            {
                txtName.Text = dr["name"].ToString();
            }

            txtNorm.Text = dr["norm"].ToString();
            // Each category combo is selected by an integer value parsed from the text of the
            // column, so an empty or null column makes int.Parse throw.
            cmbProd_cate_code.SelectedValue = int.Parse( dr["prod_cate_code"].ToString() );
            cmbProdCateGroup1.SelectedValue = int.Parse( dr["prod_cate_code2"].ToString() );
            cmbProdCateGroup2.SelectedValue = int.Parse( dr["prod_cate_code3"].ToString() );

            txtPce_bcode1.Text = dr["pce_bcode1"].ToString();
            txtPce_bcode2.Text = dr["pce_bcode2"].ToString();
            txtPce_bcode3.Text = dr["pce_bcode3"].ToString();

            txtBox_bcode1.Text = dr["box_bcode1"].ToString();
            txtBox_bcode2.Text = dr["box_bcode2"].ToString();
            txtBox_bcode3.Text = dr["box_bcode3"].ToString();
            
            txtRemarks1.Text = dr["remarks"].ToString();

            txtColor_name.Text = dr["color_name"].ToString();
            // The stored integer is split into its four bytes in machine order; on a little-endian
            // machine 0x11223344 yields 44, 33, 22, 11, which become alpha 0x44, red 0x33, green
            // 0x22 and blue 0x11.
            byte[] color = BitConverter.GetBytes( (int)dr["color_code"] );
            pceColer_code.Color = Color.FromArgb( color[0], color[1], color[2], color[3] );

            txtMaker_name.Text = dr["maker_name"].ToString();
            cmbMaker.SelectedValue = int.Parse( dr["maker_code"].ToString() );

            // Exactly one of the two radio buttons is checked, chosen by the stock-management
            // flag, which must not be DBNull for the cast to work.
            if ( (bool)dr["stock_mng_yn"] )
            {
                radStock_mng_y.IsChecked = true;
            }
            else
            {
                radStock_mng_n.IsChecked = true;
            }

            txtPackqty.Text = dr["packqty"].ToString();
            // tax_yn is used as a list position, not a value, so the combo's item order has to
            // match the stored numbers.
            cmbTaxYn.SelectedIndex = int.Parse( dr["tax_yn"].ToString() );
            cmbUnit.Text = dr["unit"].ToString();

            //신규일 경우 기본 세트로 지정
            if ( m_saveMode == SaveMode.ADDNEW )
            {
                // This overrides the unit just loaded from the row, so a new record always starts
                // with the set unit.
                cmbUnit.Text = "세트";
            }

            txtProd_wt.Text = dr["prod_wt"].ToString();

            // Each of the six main image slots is refreshed from its own picN column, with the
            // product code passed alongside the file name.
            Image_Fresh( img1, dr["pic1"].ToString(), dr["code"].ToString() );
            Image_Fresh( img2, dr["pic2"].ToString(), dr["code"].ToString() );
            Image_Fresh( img3, dr["pic3"].ToString(), dr["code"].ToString() );
            Image_Fresh( img4, dr["pic4"].ToString(), dr["code"].ToString() );
            Image_Fresh( img5, dr["pic5"].ToString(), dr["code"].ToString() );
            Image_Fresh( img6, dr["pic6"].ToString(), dr["code"].ToString() );

            // The six additional image slots follow the same pattern through Image_Fresh_Add and
            // the picN_add columns.
            Image_Fresh_Add( img1_Add, dr["pic1_add"].ToString(), dr["code"].ToString() );
            Image_Fresh_Add( img2_Add, dr["pic2_add"].ToString(), dr["code"].ToString() );
            Image_Fresh_Add( img3_Add, dr["pic3_add"].ToString(), dr["code"].ToString() );
            Image_Fresh_Add( img4_Add, dr["pic4_add"].ToString(), dr["code"].ToString() );
            Image_Fresh_Add( img5_Add, dr["pic5_add"].ToString(), dr["code"].ToString() );
            Image_Fresh_Add( img6_Add, dr["pic6_add"].ToString(), dr["code"].ToString() );
           
            chkEord_hidden.IsChecked = (bool)dr["eord_hidden"];
            chkEord_Stop_yn.IsChecked = (bool)dr["eord_Stop_yn"];
            txtEord_stop_reason.Text = dr["eord_stop_reason"].ToString();

            txtBuyPrice.Text = dr["buyPrice"].ToString();
            // The same purchase price is also placed in a password box, so both controls start
            // from one value.
            txtBuyPrice_Hide.Password = dr["buyPrice"].ToString();
            txtBasePirce.Text = dr["basePrice"].ToString();
            txtSalePrice.Text = dr["salePrice"].ToString();
            // The finder control receives the code and the display name together, so both columns
            // are read from the same row.
            fbEmployees.SetTextCode( dr["sale_charge_code"].ToString(), dr["sale_charge_name"].ToString() );
            chkHideData.IsChecked = (bool)dr["hidden"];
            chkShopHidden.IsChecked = (bool)dr["shop_hidden"];
            chkPosMain.IsChecked = (bool)dr["pos_main_yn"];

            txtUserDefine1.Text = dr["user_define1"].ToString();
            txtUserDefine2.Text = dr["user_define2"].ToString();
            txtUserDefine3.Text = dr["user_define3"].ToString();
            txtUserDefine4.Text = dr["user_define4"].ToString();
            txtUserDefine5.Text = dr["user_define5"].ToString();

            txtUserDefine6.Text = dr["user_define6"].ToString();
            txtUserDefine7.Text = dr["user_define7"].ToString();
            txtUserDefine8.Text = dr["user_define8"].ToString();
            txtUserDefine9.Text = dr["user_define9"].ToString();
            txtUserDefine10.Text = dr["user_define10"].ToString();

            txtPointRate.Text = dr["pointrate"].ToString();

            //둥록일자, 수정일자 표시
            if ( m_saveMode != SaveMode.ADDNEW )
            {
                // The format is applied only if the value is a date; a DBNull value has no
                // formatting and prints as an empty string instead of throwing.
                txtDataCreated.Text = string.Format( "{0:yyyy-MM-dd HH:mm:ss}", dr["data_created"] );
                txtDataCreatorName.Text = dr["data_creator_name"].ToString();
                // The creator identifier is wrapped as " (id)" with a leading space so it can sit
                // after the creator's name.
                txtDataCreator.Text = string.Format( " ({0})", dr["data_creator"] );

                txtDataUpdated.Text = string.Format( "{0:yyyy-MM-dd HH:mm:ss}", dr["data_updated"] );
                txtDataUpdaterName.Text = dr["data_updater_name"].ToString();
                txtDataUpdater.Text = string.Format( " ({0})", dr["data_updater"] );
            }

            //회계연동 사용 제품
            if ( GVar.License.IsAcntLicensed )
            {
                fbBuyAcntCode.SetTextCode( dr["acnt_code_buy"].ToString(), dr["acnt_name_buy"].ToString() );
                fbSaleAcntCode.SetTextCode( dr["acnt_code_sale"].ToString(), dr["acnt_name_sale"].ToString() );
                // Any nonzero value that ConvertToInt returns checks the box; zero clears it.
                chkacnt_tax_non.IsChecked = ( GMod.ConvertToInt( dr["acnt_tax_non"].ToString() ) == 0 ? false : true );
            }

            //5408 일 경우
            if ( m_bsf5408 )
            {
                chkSalepriceAuto.IsChecked = ( GMod.ConvertToInt( dr["salepriceauto"].ToString() ) == 0 ? false : true );
                chkBuypriceAuto.IsChecked = ( GMod.ConvertToInt( dr["buypriceauto"].ToString() ) == 0 ? false : true );
            }

            //쇼핑몰 연동 사용 제품
            if ( GVar.ConfigDB.AddonShopLinker )
            {
                txtSlinkercode.Text = dr["slinkercode"].ToString();
            }

            //제조업 옵션일 경우
            if ( m_bJejoOptionYn )
            {
                // Product type is parsed the same way as the category combos and throws on an
                // empty value.
                cmbProdType.SelectedValue = int.Parse( dr["prod_type"].ToString() );
                txtMakePirce.Text = dr["makeprice"].ToString();
            }

            if ( GVar.ConfigDB.AddonGodo5 )
            {
                txtGodo5_code.Text = dr["godo5_code"].ToString();
            }

            if ( m_bAllalorOptionYn )
            {
                txtGoods_Eng.Text = dr["goods_eng"].ToString();
                txtGoods_Color.Text = dr["goods_color"].ToString();
                txtGoods_Size.Text = dr["goods_size"].ToString();
                txtGoods_Origin.Text = dr["goods_origin"].ToString();

                txtGoods_Buyprice.Text = dr["goods_buyprice"].ToString();
                txtGoods_Buyprice_Hide.Password = dr["goods_buyprice"].ToString();

                txtGoods_Volume.Text = dr["goods_volume"].ToString();
                chkGoods_Zerostock.IsChecked = (bool)dr["goods_zerostock"];

                txtGoods_Cbm.Text = dr["goods_cbm"].ToString();
                txtGoods_hscode.Text = dr["goods_hscode"].ToString();

                cmbGoods_stype.SelectedIndex = int.Parse( dr["goods_stype"].ToString() );
                cmbGoods_saletype.SelectedIndex = int.Parse( dr["goods_saletype"].ToString() );

                //국문 상품명이 없을 경우 상품명을 노출
                if ( dr["goods_kr"].ToString() == "" )
                {
                    // When the Korean goods name is empty the box shows the product name instead.
                    txtGoods_Kr.Text = dr["name"].ToString();

                    // 수정되지 않은 상태에서 저장시 드래그 박스로 표시됨.
                    dr["goods_kr"] = dr["name"];
                    // AcceptChanges makes the copied goods_kr the row's original value and marks
                    // the row unchanged, so the filled-in name is not treated as a user edit.
                    dr.AcceptChanges();
                }
                else
                {
                    txtGoods_Kr.Text = dr["goods_kr"].ToString();
                }

                txtVer_name.Text = dr["ver_name"].ToString();

                txtGrowth_rate.Text = dr["growth_rate"].ToString();
                txtMoqqty.Text = dr["moqqty"].ToString();
                txtProduct_period_mt.Text = dr["product_period_mt"].ToString();

                chkPinking_Except.IsChecked = (bool)dr["pinking_except"];
                chk_Ccc_except.IsChecked = (bool)dr["ccc_except"];
                chkOrdersum_Except.IsChecked = (bool)dr["ordersum_except"];

                txtCafe24_code2_allalor.Text = dr["cafe24_code2_allalor"].ToString();

                txtGoods_Ratio.Text = dr["goods_ratio"].ToString();
            }

            if ( GVar.ConfigDB.AddonMelsavia )
            {
                chkNopicking.IsChecked = (bool)dr["nopicking"];
                txtPce_bcode3_qty.Text = dr["pce_bcode3_qty"].ToString();

                // Package type is selected by parsed integer and shares the same precondition that
                // the column holds a number.
                cmbPackageType.SelectedValue = int.Parse( dr["package_code"].ToString() );
            }

            if ( GVar.ConfigDB.AddonWeblink )
            {
                chkFish_use_yn.IsChecked = (bool)dr["fish_use_yn"];
            }

            if ( GVar.ConfigDB.AddonLebj6307 )
            {
                // Within this add-on the checkbox is loaded only for the two listed register IDs;
                // for any other licence it keeps its current state.
                if ( GVar.License.RegisterID == "shop-a001" || GVar.License.RegisterID == "test-b001" )
                {
                    chkValvoza_autoexclyn.IsChecked = (bool)dr["lebj_autoexclyn"];
                }
            }

            //주문 자동화 
            txtOrderMaxQty.Text = dr["ordmaxqty"].ToString();
            // The order quantity limits are shown as text, with no check that the minimum does not
            // exceed the maximum.
            txtOrderMinQty.Text = dr["ordminqty"].ToString();

            if ( GVar.ConfigDB.AddonZalletra563Yn )
            {
                chkZalletraDelType.IsChecked = (bool)dr["zalletra_del_type"];
                txtZalletraVolume.Text = dr["zalletra_prod_volume"].ToString();
                chkZalletraFreezeType.IsChecked = (bool)dr["zalletra_freeze_type"];
                txtZalletraFreezePrice.Text = dr["zalletra_freeze_price"].ToString();
                txtZalletraPackPrice.Text = dr["zalletra_pack_price"].ToString();

                txtZalletraQtyBase.Text = dr["zalletra_qty_base"].ToString();
                txtZalletraQtyPrice.Text = dr["zalletra_qty_price"].ToString();
            }

            if ( m_bBoxAutoCalYn )
            {
                // Only in mode 2 are the auto-price flags taken from the row: the boru columns
                // when boru_x_box_yn is false, and the box columns when it is true.
                if ( m_iMode == 2 )
                {
                    //기본상품일 경우
                    if ( !( (bool)dr["boru_x_box_yn"] ) )
                    {
                        chkSaleAuto.IsChecked = (bool)dr["boru_saleauto"];
                        chkBuyAuto.IsChecked = (bool)dr["boru_buyauto"];
                    }
                    else
                    {
                        chkSaleAuto.IsChecked = (bool)dr["box_saleauto"];
                        chkBuyAuto.IsChecked = (bool)dr["box_buyauto"];
                    }
                }

                // SetPriceEnabel runs whenever box auto-calculation is on, whatever the mode,
                // after any mode 2 flags are assigned.
                SetPriceEnabel();
            }

            if ( GVar.ConfigDB.AddonProductSet || GVar.ConfigDB.AddonMarsaYn )
            {
                if ( m_iMode == 1 )
                {
                    // In mode 1 the same two checkboxes take the set-level flags instead, so which
                    // pair of columns feeds them depends on m_iMode.
                    chkSaleAuto.IsChecked = (bool)dr["set_saleauto"];
                    chkBuyAuto.IsChecked = (bool)dr["set_buyauto"];
                }
            }

            if ( GVar.ConfigDB.AddonCp2201Yn )
            {
                txtJalvinix_lot.Text = dr["cp2201_lot"].ToString();
            }

            if ( GVar.ConfigDB.AddonPlayAuto )
            {
                txtMasterCode.Text = dr["pt_pmcode"].ToString();
                txtManageCode.Text = dr["pt_pdcode"].ToString();
            }

            if ( GVar.ConfigDB.AddonBeng9292 )
            {
                // Visibility follows the stop checkbox that was filled from eord_Stop_yn above, so
                // this block must stay after that assignment.
                if ( chkEord_Stop_yn.IsChecked == true )
                {
                    dpExcept.Visibility = Visibility.Visible;
                }
                else
                {
                    dpExcept.Visibility = Visibility.Collapsed;
                }
            }

            if ( GVar.ConfigDB.AddonBrinelix1937Yn )
            {
                cmbBrinelixMiscMast.Text = dr["mainCategory"].ToString();
                cmbBrinelixMiscDet.Text = dr["subCategory"].ToString();
            }

            if ( GVar.ConfigDB.AddonMarsaYn )
            {
                cmbBramezaProdPart.SelectedValue = int.Parse( dr["marsa_prod_part"].ToString() );
            }

            if ( GVar.ConfigDB.AddonSollazo )
            {
                txtExtranum1.Text = dr["extranum1"].ToString();
                txtExtranum2.Text = dr["extranum2"].ToString();
            }

            // The note is loaded last, for every configuration and save mode.
            txtNote.Text = dr["note"].ToString();
            return true;
        }
    }
}

/*
 * Copies one product record from the first row of m_dtTable into the window's controls, and into a
 * few fields that hold values not shown on screen. RefreshData reads each column by name, turns
 * text into integers for combo selections, unboxes bit columns into booleans and unpacks packed
 * integers into colors. Many groups load only when an add-on flag in GVar.ConfigDB, a license
 * flag, a window option or the database user name matches, so the row must hold the columns of
 * every enabled group. The save mode decides whether the name and the audit fields are copied. The
 * method can also change the row itself: it may fill goods_kr and accept that change.
 */
using System;
using System.CodeDom;
using System.Data;
using System.Dynamic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using J3Main.BaseClasses;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using Color = System.Windows.Media.Color;

namespace J3Main
{
    /// <summary>
    /// ProductSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductSaveWindow : Window
    {
        /// <summary>
        /// Returns true whenever it reaches the end. A missing column, an int.Parse of non-numeric
        /// text, or an unboxing cast on DBNull throws out of the method instead of returning false.
        /// Controls filled before the failing line keep their new values.
        /// </summary>
        private bool RefreshData()
        {
            // Only the first row is used, so m_dtTable must hold at least one row. An empty table
            // throws before any control is touched.
            DataRow dr = m_dtTable.Rows[0];

            // ImageDownYn is evaluated only when m_bImageFtp is true, because && short-circuits.
            // The download runs before the Image_Fresh calls further down.
            if (m_bImageFtp && ImageDownYn(dr))
            {
                ImageDownload(dr);
            }

            // code, code1 and code2 are copied as text. txtCode2 is read again below as a date
            // when AddonSoltelio is on, so it must be set first.
            txtCode.Text = dr["code"].ToString();
            txtCode1.Text = dr["code1"].ToString();
            txtCode2.Text = dr["code2"].ToString();
            // In ADDNEW mode the stored name is not copied. When AddonSoltelio is on, the name
            // comes from Soltelio_Pname instead.
            if (m_saveMode != SaveMode.ADDNEW)
            {

                txtName.Text = dr["name"].ToString();
            }
            // The norm is copied in every mode. In ADDNEW mode with AddonSoltelio it is
            // overwritten a few lines below by Soltelio_Pnorm.
            txtNorm.Text = dr["norm"].ToString();
            
            if (GVar.ConfigDB.AddonSoltelio)
            {
                if (m_saveMode == SaveMode.ADDNEW)
                {
                    // This replaces the name and norm with the Soltelio_Pname and Soltelio_Pnorm
                    // values of the window rather than the row's values.
                    txtName.Text = Soltelio_Pname;
                    txtNorm.Text = Soltelio_Pnorm;
                      
                }
                else
                {
                    String query;

                    // The filter is built by joining strings. For example, a code of 1234 gives
                    // "pcode = 1234", which counts the product_distribute rows for that product.
                    query = "pcode = " + dr["code"];

                    // The box is only ever set to checked here. With a count of zero it keeps
                    // whatever state it already had.
                    if (GVar.Db.GetRowCount("product_distribute", query, false) > 0)
                        chkDistribute.IsChecked = true;

                }
                
                // Tag gets the checkbox state as it stands after loading, in both modes. This
                // keeps a copy of the loaded state apart from later clicks.
                chkDistribute.Tag = chkDistribute.IsChecked;
                
                try
                {
                    // Convert.ToDateTime parses the code2 text. If the text is not a date, the
                    // exception is caught and dtpInDate keeps its previous selection.
                    dtpInDate.SelectedDate = Convert.ToDateTime(txtCode2.Text);
                }
                catch (Exception e)
                {
                    
                }
            }
            
            // Each category column must hold integer text. A DBNull turns into "" through
            // ToString, and int.Parse throws on it.
            cmbProd_cate_code.SelectedValue = int.Parse(dr["prod_cate_code"].ToString());
            cmbProdCateGroup1.SelectedValue = int.Parse(dr["prod_cate_code2"].ToString());
            cmbProdCateGroup2.SelectedValue = int.Parse(dr["prod_cate_code3"].ToString());
            // Barcodes 1 to 3 of each kind (piece, box, bowl) always go into visible text boxes.
            txtPce_bcode1.Text = dr["pce_bcode1"].ToString();
            txtPce_bcode2.Text = dr["pce_bcode2"].ToString();
            txtPce_bcode3.Text = dr["pce_bcode3"].ToString();
            txtBox_bcode1.Text = dr["box_bcode1"].ToString();
            txtBox_bcode2.Text = dr["box_bcode2"].ToString();
            txtBox_bcode3.Text = dr["box_bcode3"].ToString();
            txtBowl_bcode1.Text = dr["bowl_bcode1"].ToString();
            txtBowl_bcode2.Text = dr["bowl_bcode2"].ToString();
            txtBowl_bcode3.Text = dr["bowl_bcode3"].ToString();

            // With AddonAllalor, barcodes 4 to 20 of each kind go into fields, not controls, so
            // they can stay with the window without being shown here.
            if (GVar.ConfigDB.AddonAllalor)
            {
                // These are read only under AddonAllalor, so the row needs pce_bcode4 to
                // pce_bcode20 only when that add-on is on.
                m_sPce_bcode4 = dr["pce_bcode4"].ToString();
                m_sPce_bcode5 = dr["pce_bcode5"].ToString();
                m_sPce_bcode6 = dr["pce_bcode6"].ToString();
                m_sPce_bcode7 = dr["pce_bcode7"].ToString();
                m_sPce_bcode8 = dr["pce_bcode8"].ToString();
                m_sPce_bcode9 = dr["pce_bcode9"].ToString();
                m_sPce_bcode10 = dr["pce_bcode10"].ToString();
                m_sPce_bcode11 = dr["pce_bcode11"].ToString();
                m_sPce_bcode12 = dr["pce_bcode12"].ToString();
                m_sPce_bcode13 = dr["pce_bcode13"].ToString();
                m_sPce_bcode14 = dr["pce_bcode14"].ToString();
                m_sPce_bcode15 = dr["pce_bcode15"].ToString();
                m_sPce_bcode16 = dr["pce_bcode16"].ToString();
                m_sPce_bcode17 = dr["pce_bcode17"].ToString();
                m_sPce_bcode18 = dr["pce_bcode18"].ToString();
                m_sPce_bcode19 = dr["pce_bcode19"].ToString();
                m_sPce_bcode20 = dr["pce_bcode20"].ToString();

                m_sBox_bcode4 = dr["box_bcode4"].ToString();
                m_sBox_bcode5 = dr["box_bcode5"].ToString();
                m_sBox_bcode6 = dr["box_bcode6"].ToString();
                m_sBox_bcode7 = dr["box_bcode7"].ToString();
                m_sBox_bcode8 = dr["box_bcode8"].ToString();
                m_sBox_bcode9 = dr["box_bcode9"].ToString();
                m_sBox_bcode10 = dr["box_bcode10"].ToString();
                m_sBox_bcode11 = dr["box_bcode11"].ToString();
                m_sBox_bcode12 = dr["box_bcode12"].ToString();
                m_sBox_bcode13 = dr["box_bcode13"].ToString();
                m_sBox_bcode14 = dr["box_bcode14"].ToString();
                m_sBox_bcode15 = dr["box_bcode15"].ToString();
                m_sBox_bcode16 = dr["box_bcode16"].ToString();
                m_sBox_bcode17 = dr["box_bcode17"].ToString();
                m_sBox_bcode18 = dr["box_bcode18"].ToString();
                m_sBox_bcode19 = dr["box_bcode19"].ToString();
                m_sBox_bcode20 = dr["box_bcode20"].ToString();

                m_sBowl_bcode4 = dr["bowl_bcode4"].ToString();
                m_sBowl_bcode5 = dr["bowl_bcode5"].ToString();
                m_sBowl_bcode6 = dr["bowl_bcode6"].ToString();
                m_sBowl_bcode7 = dr["bowl_bcode7"].ToString();
                m_sBowl_bcode8 = dr["bowl_bcode8"].ToString();
                m_sBowl_bcode9 = dr["bowl_bcode9"].ToString();
                m_sBowl_bcode10 = dr["bowl_bcode10"].ToString();
                m_sBowl_bcode11 = dr["bowl_bcode11"].ToString();
                m_sBowl_bcode12 = dr["bowl_bcode12"].ToString();
                m_sBowl_bcode13 = dr["bowl_bcode13"].ToString();
                m_sBowl_bcode14 = dr["bowl_bcode14"].ToString();
                m_sBowl_bcode15 = dr["bowl_bcode15"].ToString();
                m_sBowl_bcode16 = dr["bowl_bcode16"].ToString();
                m_sBowl_bcode17 = dr["bowl_bcode17"].ToString();
                m_sBowl_bcode18 = dr["bowl_bcode18"].ToString();
                m_sBowl_bcode19 = dr["bowl_bcode19"].ToString();
                m_sBowl_bcode20 = dr["bowl_bcode20"].ToString();
            }

            // Remarks and the color name are plain text copies.
            txtRemarks1.Text = dr["remarks"].ToString();
            txtColor_name.Text = dr["color_name"].ToString();

            // The (int) cast needs color_code to hold a boxed int; DBNull or another numeric type
            // throws. GetBytes follows machine byte order. On a little-endian machine 0x11223344
            // gives bytes 44 33 22 11, so A=0x44, R=0x33, G=0x22, B=0x11.
            byte[] color = BitConverter.GetBytes((int)dr["color_code"]);
            var wpfColor = new Color
            {
                A = color[0],
                R = color[1],
                G = color[2],
                B = color[3]
            };

            pceColer_code.Color = wpfColor;

            txtMaker_name.Text = dr["maker_name"].ToString();
            // Like the category combos, maker_code must be integer text for int.Parse.
            cmbMaker.SelectedValue = int.Parse(dr["maker_code"].ToString());
            // The bit column is unboxed directly. Exactly one of the two radio buttons is set from
            // it.
            if ((bool)dr["stock_mng_yn"])
            {
                radStock_mng_y.IsChecked = true;
            }
            else
            {
                radStock_mng_n.IsChecked = true;
            }
            txtPackqty.Text = dr["packqty"].ToString();
            txtBowlpackqty.Text = dr["bowlpackqty"].ToString();
            // tax_yn picks the item by position: 0 selects the first item, 1 the second.
            cmbTaxYn.SelectedIndex = int.Parse(dr["tax_yn"].ToString());
            cmbUnit.Text = dr["unit"].ToString();
            txtProdWt.Text = dr["prod_wt"].ToString();

            // Each of the six main picture slots gets its file name column plus the product code.
            Image_Fresh(this.img1, dr["pic1"].ToString(), dr["code"].ToString());
            Image_Fresh(this.img2, dr["pic2"].ToString(),dr["code"].ToString());
            Image_Fresh(this.img3, dr["pic3"].ToString(), dr["code"].ToString());
            Image_Fresh(this.img4, dr["pic4"].ToString(), dr["code"].ToString());
            Image_Fresh(this.img5, dr["pic5"].ToString(), dr["code"].ToString());
            Image_Fresh(this.img6, dr["pic6"].ToString(), dr["code"].ToString());

            // The six additional picture slots follow the same pattern through Image_Fresh_Add,
            // using the pic*_add columns.
            Image_Fresh_Add(this.img1_Add, dr["pic1_add"].ToString(), dr["code"].ToString());
            Image_Fresh_Add(this.img2_Add, dr["pic2_add"].ToString(), dr["code"].ToString());
            Image_Fresh_Add(this.img3_Add, dr["pic3_add"].ToString(), dr["code"].ToString());
            Image_Fresh_Add(this.img4_Add, dr["pic4_add"].ToString(), dr["code"].ToString());
            Image_Fresh_Add(this.img5_Add, dr["pic5_add"].ToString(), dr["code"].ToString());
            Image_Fresh_Add(this.img6_Add, dr["pic6_add"].ToString(), dr["code"].ToString());

            // These e-order flags are unboxed bit columns, so a DBNull in any of them throws.
            chkEord_hidden.IsChecked = (bool)dr["eord_hidden"];

            chkEord_Stop_yn.IsChecked = (bool)dr["eord_Stop_yn"];
            txtEord_stop_reason.Text = dr["eord_stop_reason"].ToString();

            chkEord_infinite_Stock.IsChecked = (bool)dr["eord_Infinite_stock"];
            chkEord_IsBoxOnlyOrd.IsChecked = (bool)dr["eord_is_box_only_ord"];

            // The buy price fills both the visible text box and the hidden PasswordBox, so both
            // hold the same loaded value.
            txtBuyprice.Text = dr["buyPrice"].ToString();

            // buyprice_sg is read only when the license flag and GetValsaLinProdBuyYn are both
            // true. The second is called only if the first is true.
            if (GVar.License.bWelrarioAgencyYn && ModValsaLin_Function.GetValsaLinProdBuyYn())
            {
                txtBuyprice_sg.Text = dr["buyprice_sg"].ToString();
            }

            txtBuyPrice_Hide.Password = dr["buyPrice"].ToString();

            txtBasePirce.Text = dr["basePrice"].ToString();
            txtSaleprice.Text = dr["salePrice"].ToString();

            // The Nongga boxes show the same buyPrice and salePrice columns as the main price
            // boxes, not separate columns.
            if (m_bNongga2020)
            {
                txtBuyprice_Nongga.Text = dr["buyPrice"].ToString();
                txtSaleprice_Nongga.Text = dr["salePrice"].ToString();
            }

            // SetTextCode takes the employee code and its display name as a pair.
            fbEmployees.SetTextCode(dr["sale_charge_code"].ToString(), dr["sale_charge_name"].ToString());
            txtPointRate.Text = dr["pointrate"].ToString();
            chkHideData.IsChecked = (bool)dr["hidden"];

            chkShopHidden.IsChecked = (bool)dr["shop_hidden"];
            chkPosMain.IsChecked = (bool)dr["pos_main_yn"];
            // The ten user-defined fields are copied one to one from user_define1 to
            // user_define10.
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

            // Audit values exist only for saved records, so in ADDNEW mode these boxes keep their
            // earlier text.
            if (this.m_saveMode != SaveMode.ADDNEW)
            {
                txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dr["data_created"]);
                txtDataCreatorName.Text = dr["data_creator_name"].ToString();

                // The creator code is wrapped in a leading space and parentheses. A code of 7
                // shows as " (7)", placed after the creator name.
                txtDataCreator.Text = string.Format(" ({0})", dr["data_creator"]);
                txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dr["data_updated"]);
                txtDataUpdaterName.Text = dr["data_updater_name"].ToString();
                txtDataUpdater.Text = string.Format(" ({0})", dr["data_updater"]);
            }

            if (GVar.License.IsAcntLicensed)
            {
                // This reads m_dtTable.Rows[0] again, which is the same row as dr.
                fbBuyAcntCode.SetTextCode(m_dtTable.Rows[0]["acnt_code_buy"].ToString(), m_dtTable.Rows[0]["acnt_name_buy"].ToString());
                fbSaleAcntCode.SetTextCode(m_dtTable.Rows[0]["acnt_code_sale"].ToString(), m_dtTable.Rows[0]["acnt_name_sale"].ToString());
                // Any nonzero result of GMod.ConvertToInt checks the box; zero leaves it
                // unchecked.
                chkacnt_tax_non.IsChecked = (GMod.ConvertToInt(dr["acnt_tax_non"].ToString()) == 0 ? false : true);
            }

            txtStockuseup.Text = dr["stockuseup"].ToString();

            // slinkercode is read only under AddonShopLinker, so the column is needed only then.
            if(GVar.ConfigDB.AddonShopLinker)
                txtSlinkercode.Text = dr["slinkercode"].ToString(); 
            
            // The production type must be integer text for int.Parse when m_bJejoOptionYn is set.
            if (m_bJejoOptionYn)
            {
                cmbProdType.SelectedValue = int.Parse(dr["prod_type"].ToString()); // 생산방식
                txtMakePirce.Text = dr["makeprice"].ToString(); // 제조비
            }
            
            // Each shop link code is read only when its own add-on is on.
            if (GVar.ConfigDB.AddonGodo5)
                txtGodo5_code.Text = dr["godo5_code"].ToString();

            if (GVar.ConfigDB.AddonCafe24)
                txtCafe24_code.Text = dr["cafe24_code"].ToString();

            txtAttachedfile.Text = dr["attachedfile"].ToString();

            // This block reads many goods_* and allalor columns, all of which must exist when
            // m_bAllalorOptionYn is set.
            if (m_bAllalorOptionYn)
            {
                txtGoods_Eng.Text = dr["goods_eng"].ToString();
                txtGoods_Color.Text = dr["goods_color"].ToString();
                txtGoods_Size.Text = dr["goods_size"].ToString();
                txtGoods_Origin.Text = dr["goods_origin"].ToString();
                
                txtGoods_Buyprice.Text = dr["goods_buyprice"].ToString();
                // The goods buy price goes to both the visible box and the hidden PasswordBox, the
                // same way as the main buy price.
                txtGoods_Buyprice_Hide.Password = dr["goods_buyprice"].ToString();

                txtGoods_Volume.Text = dr["goods_volume"].ToString();
                chkGoods_Zerostock.IsChecked = (bool)dr["goods_zerostock"];
                
                txtGoods_Cbm.Text = dr["goods_cbm"].ToString();
                txtGoods_hscode.Text = dr["goods_hscode"].ToString();
                
                // goods_stype and goods_saletype choose combo items by position, so their values
                // must be valid indexes.
                cmbGoods_stype.SelectedIndex = int.Parse(dr["goods_stype"].ToString());
                cmbGoods_saletype.SelectedIndex = int.Parse(dr["goods_saletype"].ToString());

                // An empty goods_kr, including DBNull, which ToString turns into "", falls back to
                // the name column. That column is read here even in ADDNEW mode, where txtName was
                // not filled from it.
                if (dr["goods_kr"].ToString() == "")
                {
                    txtGoods_Kr.Text = dr["name"].ToString();
                    // The fallback is also written into the row. AcceptChanges then marks the row
                    // unchanged, so DataRow change tracking does not list this write as a pending
                    // edit.
                    dr["goods_kr"] = dr["name"];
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

                // The three exclusion flags are unboxed bit columns and throw on DBNull.
                chkPinking_Except.IsChecked = (bool)dr["pinking_except"];
                chkCcc_except.IsChecked = (bool)dr["ccc_except"];
                chkOrdersum_Except.IsChecked = (bool)dr["ordersum_except"];

                txtCafe24_code2_allalor.Text = dr["cafe24_code2_allalor"].ToString();
            }

            if (GVar.ConfigDB.AddonMelsavia)
            {
                // Under AddonMelsavia, package_code must be integer text for the package type
                // combo.
                chkNopicking.IsChecked = (bool)dr["nopicking"];
                
                txtPce_bcode3_qty.Text = dr["pce_bcode3_qty"].ToString();
                cmbPackageType.SelectedValue = int.Parse(dr["package_code"].ToString());
            }

            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                // The Zalletra flags are unboxed bit columns, and the volume and prices are copied
                // as text.
                chkNoPos.IsChecked = (bool) dr["nosearch_pos"];

                chkZalletraDelType.IsChecked = (bool) dr["zalletra_del_type"];
                txtZalletraVolume.Text = dr["zalletra_prod_volume"].ToString();

                chkZalletraFreezeType.IsChecked = (bool) dr["zalletra_freeze_type"];
                txtZalletraFreezePrice.Text = dr["zalletra_freeze_price"].ToString();
                txtZalletraPackPrice.Text = dr["zalletra_pack_price"].ToString();

                txtZalletraQtyBase.Text = dr["zalletra_qty_base"].ToString();
                txtZalletraQtyPrice.Text = dr["zalletra_qty_price"].ToString();
            }

            if (GVar.ConfigDB.AddonSerialManager)
            {
                //시리얼사용
                if (dr["use_serial"].ToString().Equals("0"))
                    chkBUseSerial.IsChecked = false;
                else
                    chkBUseSerial.IsChecked = true;
            }

            if (GVar.ConfigDB.AddonExpirationDate)
            {
                // Same rule as use_serial: "0" unchecks, anything else checks.
                if (dr["use_expirationdate"].ToString().Equals("0"))
                    chkExpirationDate.IsChecked = false;
                else
                    chkExpirationDate.IsChecked = true;
            }
            
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                txtJalvinix_lot.Text = dr["jalvinix_lot"].ToString(); // 시제품 유효기간
            }
            
            if (GVar.ConfigDB.AddonAllalor)
            {
                // Convert.ToBoolean accepts a bool or a number, where nonzero means true. A DBNull
                // throws InvalidCastException.
                chkUseStock.IsChecked = Convert.ToBoolean(dr["usestock_exc"]);    //재고동기화 제외
            }
            
            if (m_bBritetiaCstYn)
            {
                txtcst_mix.Text = dr["cst_mix"].ToString();                 // 혼합 비율
                txtcst_min_safe_qty.Text = dr["cst_min_safe_qty"].ToString();    // 최소 안전재고 수량
                txtcst_max_safe_qty.Text = dr["cst_max_safe_qty"].ToString();    // 최대 안전재고 수량
                txtcst_angle_norm.Text = dr["cst_angle_norm"].ToString();      // 각장 규격
                txtcst_angle_qty.Text = dr["cst_angle_qty"].ToString();       // 각장 생산량
                txtcst_angle_per_qty.Text = dr["cst_angle_per_qty"].ToString();   // 각장당 생산량

                // These three flags use Convert.ToBoolean, unlike the (bool) casts elsewhere, so
                // numeric columns are accepted too.
                chkPcst_produce_yn.IsChecked = Convert.ToBoolean(dr["cst_produce_yn"]);
                chkPcst_cutting_yn.IsChecked = Convert.ToBoolean(dr["cst_cutting_yn"]);
                chkPoneshot_yn.IsChecked = Convert.ToBoolean(dr["cst_oneshot_yn"]);

                // cst_mix_color is unpacked with the same byte order as color_code: byte 0 to A
                // through byte 3 to B.
                byte[] color2 = BitConverter.GetBytes((int)dr["cst_mix_color"]);
                var wpfColor2 = new Color
                {
                    A = color2[0],
                    R = color2[1],
                    G = color2[2],
                    B = color2[3]
                };
                pcecst_mix_color.Color = wpfColor2;

                // The remaining cst_* values are copied as text with no parsing, so any content,
                // empty included, is accepted.
                txtcst_pack_qty.Text = dr["cst_pack_qty"].ToString();        // 팔레트당 팩수
                txtcst_pack_box_qty.Text = dr["cst_pack_box_qty"].ToString();    // 팩내수량
                txtcst_cycle_time.Text = dr["cst_cycle_time"].ToString();      // 사이클타임
                txtcst_cycle_rate.Text = dr["cst_cycle_rate"].ToString();      // 사이클 환산율
                txtcst_dipping_length.Text = dr["cst_dipping_length"].ToString();    // 딥핑길이
                txtcst_thickness.Text = dr["cst_thickness"].ToString();        // 두께(C)
                txtcst_cutting_length.Text = dr["cst_cutting_length"].ToString();    // 자르기길이
                txtcst_standard_weight.Text = dr["cst_standard_weight"].ToString();   // 물량(K)
                txtcst_qpp.Text = dr["cst_qpp"].ToString();             // 각장 생산량/팔래트
                txtcst_preheat_t.Text = dr["cst_preheat_t"].ToString();       // 예열시간
                txtcst_preheat_c.Text = dr["cst_preheat_c"].ToString();       // 예열온도
                txtcst_dipping_t.Text = dr["cst_dipping_t"].ToString();       // 딥핑온도
                txtcst_dipping_c.Text = dr["cst_dipping_c"].ToString();       // 딥핑시간
                txtcst_dipping_s.Text = dr["cst_dipping_s"].ToString();       // 각도
                txtcst_dry_t.Text = dr["cst_dry_t"].ToString();            // 건조온도
                txtcst_dry_c.Text = dr["cst_dry_c"].ToString();            // 건조시간
                txtcst_cool_t.Text = dr["cst_cool_t"].ToString();            // 냉각온도
                txtcst_cool_c.Text = dr["cst_cool_c"].ToString();            // 냉각시간
                txtcst_release_t.Text = dr["cst_release_t"].ToString();       // 안빼짐온
                txtcst_release_c.Text = dr["cst_release_c"].ToString();       // 안빼짐시
                txtcst_release_r.Text = dr["cst_release_r"].ToString();       // 빠짐횟수
                txtcst_division_qty.Text = dr["cst_division_qty"].ToString();    // 분류수량
            }

            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                // origin_type must be a boxed int. 1 and 2 pick their own radio button, and every
                // other value picks radOriginNull.
                var nOriginType = (int) dr["origin_type"];
                switch (nOriginType)
                {
                    case 1:
                        radOriginKor.IsChecked = true;
                        break;
                    case 2:
                        radOriginFor.IsChecked = true;
                        break;
                    default:
                        radOriginNull.IsChecked = true;
                        break;
                }

                // A DBNull or "0" animal code resets both combo chains to -1. Each handler is
                // called directly with null event args, right after its combo is set.
                if (dr["animal_code"] == DBNull.Value || dr["animal_code"].ToString() == "0")
                {
                    // 대분류에서 해당 축종 선택 후 중분류에서 구분이 없음
                    cmbAnimalTypeM.SelectedValue = -1;
                    cmbAnimalTypeM_DropDownClosed(this, null);
                    cmbOriginAnimalTypeD1.SelectedValue = -1;
                    cmbOriginAnimalTypeD1_DropDownClosed(this, null);
                }
                else if ((int)dr["origin_type"] == 1)
                {
                    // 국내 : 상위2단계 축종 / 하위 축종
                    cmbAnimalTypeM.SelectedValue = int.Parse(dr["parent_code1"].ToString());
                    // Each parent combo gets its value and its DropDownClosed handler before the
                    // child combo is set, so the handler's work for the parent runs first.
                    cmbAnimalTypeM_DropDownClosed(this, null);
                    cmbAnimalTypeD1.SelectedValue = int.Parse(dr["parent_code2"].ToString());
                    cmbAnimalTypeD1_DropDownClosed(this, null);
                    cmbAnimalTypeD2.SelectedValue = int.Parse(dr["animal_code"].ToString());
                }
                else
                {
                    // 원산지 : 상위 축종 / 하위 축종
                    cmbOriginAnimalTypeD1.SelectedValue = int.Parse(dr["parent_code2"].ToString());
                    cmbOriginAnimalTypeD1_DropDownClosed(this, null);
                    cmbOriginAnimalTypeD2.SelectedValue = int.Parse(dr["animal_code"].ToString());
                }

                // Only "N", "T" and "P" set a radio button. Any other value leaves all three as
                // they were.
                var sPartType = dr["part_type"].ToString();
                switch (sPartType)
                {
                    case "N":
                        radOptNull.IsChecked = true;
                        break;
                    case "T":
                        radOptMeat.IsChecked = true;
                        break;
                    case "P":
                        radOptButch.IsChecked = true;
                        break;
                }
            }
            
            if (GVar.ConfigDB.AddonRenlevik)
            {
                txtRenlevik.Text = dr["udi_di"].ToString();

                // The medical device labels are filled only when udi_di is non-empty. Otherwise
                // they keep their earlier content.
                if (!dr["udi_di"].ToString().Equals(""))
                {
                    labMdeqmeddevItemSeq.Content = dr["meddevItemSeq"].ToString();
                    labMdeqseq.Content = dr["seq"].ToString();
                    labMdequdiDiSeq.Content = dr["udiDiSeq"].ToString();
                    // Several labels get the raw column object, not its text. A DBNull there
                    // becomes the label content as is.
                    labMdeqitemName.Content = dr["itemName"];
                    labMdeqtypeName.Content = dr["typeName"];
                    labMdeqentpname.Content = dr["entpName"];
                    labMdeqcobtypename.Content = dr["cobTypeName"];
                    labMdeqbrandName.Content = dr["brandName"];
                    labMdeqpermitno.Content = dr["permitNo"];
                    labMdeqmeaclassno.Content = dr["meaClassNo"];
                    // The grade value is joined to a fixed suffix by string concatenation.
                    labMdeqgrade.Content = dr["grade"] + " 등급";

                    // Each use* and kitYn column is compared with "1". An exact match picks the
                    // first label and anything else picks the second.
                    if (dr["useLotNo"].ToString().Equals("1"))
                        labMdequselotno.Content = "사용";
                    else
                        labMdequselotno.Content = "미사용";

                    if (dr["useItemSeq"].ToString().Equals("1"))
                        labMdequseitemseq.Content = "사용";
                    else
                        labMdequseitemseq.Content = "미사용";

                    if (dr["useManufYm"].ToString().Equals("1"))
                        labMdequsemanufym.Content = "사용";
                    else
                        labMdequsemanufym.Content = "미사용";

                    if (dr["useTimeLimit"].ToString().Equals("1"))
                        labMdequsetimelimit.Content = "사용";
                    else
                        labMdequsetimelimit.Content = "미사용";

                    if (dr["userSterilizationYn"].ToString().Equals("1"))
                        labMdequsersterilizationyn.Content = "사용";
                    else
                        labMdequsersterilizationyn.Content = "미사용";

                    if (dr["kitYn"].ToString().Equals("1"))
                        labMdeqkityn.Content = "사용";
                    else
                        labMdeqkityn.Content = "미사용";

                    // The pack quantity is shown as the raw column object.
                    labMdeqpackquantity.Content = dr["packQuantity"];

                    // m_IsRenlevikChk is set only here, for a loaded record that has a UDI. Nothing
                    // here clears it.
                    if (!txtRenlevik.Text.Equals(""))
                    {
                        m_IsRenlevikChk = true;
                    }
                }
            }

            if (GVar.ConfigDB.AddonExpriation)
            {
                // expriation_yn and expriation_type are both unboxed bit columns. false on the
                // type selects type1 and true selects type2.
                chkExpriation_yn.IsChecked = (bool)dr["expriation_yn"];

                if (!(bool)dr["expriation_type"])
                {
                    radExpriation_type1.IsChecked = true;
                }
                else
                {
                    radExpriation_type2.IsChecked = true;
                }

                // The expiration day is copied as text.
                txtExpriation_day.Text = dr["expriation_day"].ToString();
            }

            if (GVar.ConfigDB.AddonLotManage)
            {
                // The lot flag is an unboxed bit column read only under AddonLotManage.
                chkMj_lot_yn.IsChecked = (bool)dr["mj_lot_yn"];
            }

            if (GVar.ConfigDB.AddonPlayAuto)
            {
                // Both PlayAuto codes are copied as plain text.
                txtPlayAutoCode.Text = dr["pt_pmcode"].ToString(); //플레이오토
                txtManageCode.Text = dr["pt_pdcode"].ToString();   //관리코드
            }
            
            if (GVar.ConfigDB.AddonGarmelin)
            {
                // custpricerate is copied as text when AddonGarmelin is on.
                txt_custpricerate.Text = dr["custpricerate"].ToString();
            }

            if (GVar.ConfigDB.AddonZalrenex)
            {
                // This depends on chkEord_Stop_yn having been set from the row above, so it must
                // stay after that line. The panel is visible only when stop is checked.
                if (chkEord_Stop_yn.IsChecked == true)
                    dpExcept.Visibility = Visibility.Visible;
                else
                    dpExcept.Visibility = Visibility.Collapsed;

            }
            
            // The franchise flag is read only for these four exact database user names; the
            // comparison is case-sensitive.
            if (GVar.Db.DbUser.Equals("brinelix1937") || GVar.Db.DbUser.Equals("talbeto") || GVar.Db.DbUser.Equals("telvidor") || GVar.Db.DbUser.Equals("zalberel"))
            {
                chkFranchise.IsChecked = (bool)dr["franchise"];
            }

            if (GVar.ConfigDB.AddonBelnenor)
            {
                // accept_code must be integer text for int.Parse, and the three flags are unboxed
                // bit columns.
                chkLot_yn.IsChecked = (bool)dr["lot_yn"];
                cmbAccept_code.SelectedValue = int.Parse(dr["accept_code"].ToString());
                chkCertificate_yn.IsChecked = (bool)dr["certificate_yn"];
                chkBelnenor_exclusion.IsChecked = (bool)dr["belnenor_exclusion"];
            }
            
            //일반식품 주 부식 대분류 추가
            if (GVar.ConfigDB.AddonBrinelix1937Yn)
            {
                // The category combos are set through Text, not SelectedValue, using the stored
                // category strings.
                cmbBrinelixMiscMast.Text = dr["mainCategory"].ToString();
                cmbBrinelixMiscDet.Text = dr["subCategory"].ToString();
            }

            if (GVar.ConfigDB.AddonMarsaYn)
            {
                // brameza_prod_part must be integer text for int.Parse.
                cmbBramezaProdPart.SelectedValue = int.Parse(dr["brameza_prod_part"].ToString());

                // A null or empty link table clears the link box with empty code and name.
                // Otherwise the first link row gives pcode_b and pname_b.
                if (m_dtTable_ProdLink != null && m_dtTable_ProdLink.Rows.Count > 0)
                    fbLinkPcode.SetTextCode(m_dtTable_ProdLink.Rows[0]["pcode_b"], m_dtTable_ProdLink.Rows[0]["pname_b"]);
                else
                    fbLinkPcode.SetTextCode(string.Empty, string.Empty);
            }

            if (GVar.ConfigDB.AddonWeblink)
            {
                // fish_use_yn is an unboxed bit column read only under AddonWeblink.
                chkFish_use_yn.IsChecked = (bool)dr["fish_use_yn"];
            }

            if (GVar.ConfigDB.AddonLebj6307)
            {
                // Besides the add-on flag, the license RegisterID must match one of two exact
                // values.
                if (GVar.License.RegisterID == "valvoza6307" || GVar.License.RegisterID == "zalbereltest")
                {
                    chkValvoza_autoexclyn.IsChecked = (bool)dr["valvoza_autoexclyn"];
                }
            }

            //최대 , 최소수량
            txtOrderMaxQty.Text = dr["ordmaxqty"].ToString();
            // Both order quantity limits are copied as text in every configuration.
            txtOrderMinQty.Text = dr["ordminqty"].ToString();

            //상품별 시간대 조정
            if (GVar.ConfigDB.AddonBrinelix1937Yn || GVar.Db.DbUser == "talbeto")
            {
                // online_prod_ordertime holds start and end split by '~'. "09:00~18:00" gives
                // "09:00" and "18:00". Empty text gives the full-day defaults below.
                chkOrderTime.IsChecked = Convert.ToBoolean(dr["online_prod_ordertime_yn"]);
                if (!string.IsNullOrEmpty(dr["online_prod_ordertime"].ToString()))
                {
                    txtOrderStart.Text = dr["online_prod_ordertime"].ToString().Split('~')[0];
                    txtOrderEnd.Text = dr["online_prod_ordertime"].ToString().Split('~')[1];
                }
                else
                {
                    txtOrderStart.Text = "00:00";
                    txtOrderEnd.Text = "24:00";
                }

                if (GVar.ConfigDB.AddonBrinelix1937Yn || GVar.Db.DbUser == "talbeto")
                {
                    // The loaded checkbox state and both times are copied into fields after the
                    // boxes are filled. These copies keep the values as loaded.
                    _bOrderTimeChecked = chkOrderTime.IsChecked == true;
                    _sOrderStart = txtOrderStart.Text;
                    _sOrderEnd = txtOrderEnd.Text;
                }
            }

            if (GVar.ConfigDB.AddonGoldentr)
            {
                // Convert.ToSByte accepts -128 to 127 and throws OverflowException outside that
                // range. The result is widened to int for SelectedIndex.
                cmbCjBox.SelectedIndex = Convert.ToSByte(dr["cj_box_type"]);
                txtInvPackQty.Text = dr["invpackqty"].ToString();
            }

            //비고
            txtNote.Text = dr["note"].ToString();

            if (GVar.ConfigDB.AddonSollazo)
            {
                // The two extra number fields are copied as text only under AddonSollazo.
                txtExtranum1.Text = dr["extranum1"].ToString();
                txtExtranum2.Text = dr["extranum2"].ToString();
            }

            // Reaching here means every enabled group was loaded without an exception.
            return true;
        }
    }
}

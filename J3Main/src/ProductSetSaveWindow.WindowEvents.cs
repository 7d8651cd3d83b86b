/*
 * Handles the lifecycle and keyboard events of a product editing window, and loads the product row
 * it edits. LoadDataTable fills m_dtTable with one joined product row for the login office.
 * Window_Closing reads that same table: if it is null or empty, the close goes ahead with no
 * prompt and no config log. While the window is not closing with DialogResult true, the closing
 * handler asks separately about the main, shop and open-market sections, and any "No" cancels the
 * close. Window_ContentRendered runs after the first render; it closes the window when permission
 * or office checks fail, and otherwise prepares buy-price display and ShopLinker certification.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjWpfForms;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using System.Windows.Markup;
using System.CodeDom.Compiler;

namespace J3Main
{
	public partial class ProductSetSaveWindow : Window
	{
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// An ADDNEW load that found no row leaves zero rows, so that close skips every
			// unsaved-change prompt and the edit-mode config logging below.
			if (this.m_dtTable == null || this.m_dtTable.Rows.Count == 0) return;
			bool? dialogResult = base.DialogResult;
			bool saveResult = true;
			// The condition is true unless DialogResult is exactly true. So a null or false
			// result, such as closing with the title-bar button, runs the check, while a close
			// after a successful save skips it.
			if (!(dialogResult.GetValueOrDefault() == saveResult & dialogResult.HasValue))
			{
				// The main-section prompt is reached only when AssignData returns true. If it
				// returns false, this section is not checked and the close continues to the next
				// section.
				if (this.AssignData())
				{
					// Row 0 exists, as a close with no loaded row returned at the top of this
					// handler. The touch flags cover edits that do not mark the DataRow itself as
					// Modified.
					bool mainChanged = this.m_dtTable.Rows[0].RowState == DataRowState.Modified || this.m_bTouch || this.m_bLoadTouch || this.m_bBuyTouch || this.m_bExcept;
					// Answering Yes lets the close go on to the next section's check, so up to
					// three prompts can appear in a row.
					if (mainChanged && MsgBox.ShowYesNo(this, J3Main.Properties.Resources.MSG_NOT_SAVED_CLOSE, J3Main.Properties.Resources.Str04011, false) == MessageBoxResult.No)
					{
						e.Cancel = true;
						return;
					}
				}
			}
			// DialogResult is read again before each section. Each of the three sections is an
			// independent gate with its own prompt.
			dialogResult = base.DialogResult;
			saveResult = true;
			if (!(dialogResult.GetValueOrDefault() == saveResult & dialogResult.HasValue))
			{
				// The shop section is checked only with the shop add-on on. It reads row 0 of
				// m_dtTable_Product_Shop without a row-count test, so that table must already hold
				// a row whenever AddonShopManage is true.
				if (GVar.ConfigDB.AddonShopManage)
				{
					bool shopChanged = this.m_dtTable_Product_Shop.Rows[0].RowState == DataRowState.Modified || this.m_bOpTouch || this.m_bAddTouch || this.m_bShopProdRelTouch;
					if (shopChanged && MsgBox.ShowYesNo(this, J3Main.Properties.Resources.MSG_NOT_SAVED_CLOSE, J3Main.Properties.Resources.Str04011, false) == MessageBoxResult.No)
					{
						e.Cancel = true;
						return;
					}
				}
			}
			dialogResult = base.DialogResult;
			saveResult = true;
			if (!(dialogResult.GetValueOrDefault() == saveResult & dialogResult.HasValue))
			{
				// The open-market check also requires its tab to be visible, so a hidden tab never
				// prompts even when its data changed.
				if (GVar.ConfigDB.AddonMjOpenMarket && this.tbOpenMarket.Visibility == Visibility.Visible)
				{
					// && binds tighter than ||, so m_bOmTouch alone makes this true. For example,
					// a null open-market table with m_bOmTouch set still prompts, and the null
					// test keeps Rows from being read on a null table.
					bool openMarketChanged = this.m_dtTable_Product_Om != null && this.m_dtTable_Product_Om.Rows.Count > 0 && this.m_dtTable_Product_Om.Rows[0].RowState == DataRowState.Modified || this.m_bOmTouch;
					if (openMarketChanged && MsgBox.ShowYesNo(this, J3Main.Properties.Resources.MSG_NOT_SAVED_CLOSE, J3Main.Properties.Resources.Str04011, false) == MessageBoxResult.No)
					{
						e.Cancel = true;
						return;
					}
				}
			}
			// This runs on every close not cancelled above, including a save with DialogResult
			// true. It compares the config snapshot taken earlier in dtConfigBefore with the
			// current values, keyed by the product code parsed from row 0.
			if (this.m_saveMode == SaveMode.EDIT)
			{
				this.dtConfigAfter = this.GetConfigValueResult();
				// int.Parse throws if the code column is not an integer string, and this happens
				// inside the Closing handler.
				DataTable configChanges = ProductTable.CompareBeforeAfter(this.dtConfigBefore, this.dtConfigAfter, int.Parse(this.m_dtTable.Rows[0]["code"].ToString()), GVar.LoginUser.OfficeCode, true, "", 0);
				if (configChanges != null && configChanges.Rows.Count > 0)
				{
					ProductTable.WriteUpdatedConfigLog(configChanges, int.Parse(this.m_dtTable.Rows[0]["code"].ToString()));
				}
			}
		}

		private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			System.Windows.Input.Key key = e.Key;
			// The nested tests dispatch on the key. F2, F4 and F8 click Save, Delete and Excel
			// only when no modifier is held, so Ctrl+F2 and similar combinations pass through
			// unhandled.
			if (key != System.Windows.Input.Key.F2)
			{
				if (key != System.Windows.Input.Key.F4)
				{
					if (key != System.Windows.Input.Key.F8)
					{
						if (key == System.Windows.Input.Key.H)
						{
							// Only the left Ctrl key is tested here, so right Ctrl+H does not
							// toggle the checkbox.
							if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl))
							{
								// The value flips between true and false, but a null
								// (indeterminate) state stays null.
								this.chkHideData.IsChecked = (this.chkHideData.IsChecked == null) ? default(bool?) : new bool?(!this.chkHideData.IsChecked.Value);
								e.Handled = true;
							}
						}
						else if (key == System.Windows.Input.Key.LeftCtrl)
						{
							// Holding LeftCtrl repeats KeyDown, and the Contains test keeps "(H)"
							// from being appended more than once.
							if (!this.chkHideData.Content.ToString().Contains("(H)"))
							{
								this.chkHideData.Content += "(H)";
							}
						}
					}
					else
					{
						if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
						{
							ControlsUtil.PerformClick(this.btnExcel);
							e.Handled = true;
						}
					}
				}
				else
				{
					if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
					{
						ControlsUtil.PerformClick(this.btnDel);
						e.Handled = true;
					}
				}
			}
			else
			{
				if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
				{
					ControlsUtil.PerformClick(this.btnSave);
					e.Handled = true;
				}
			}
		}

		private void Window_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// Releasing LeftCtrl restores the label from the Str00395 resource rather than
			// trimming "(H)", so any other change to Content made while Ctrl was held is replaced.
			if (e.Key == System.Windows.Input.Key.LeftCtrl && this.chkHideData.Content.ToString().Contains("(H)"))
			{
				this.chkHideData.Content = J3Main.Properties.Resources.Str00395;
			}
		}

		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// Edit mode needs EDIT authority on ProductManageUC; any other mode needs INPUT. On
			// failure the window closes before any of the setup below runs.
			if (this.m_saveMode == SaveMode.EDIT)
			{
				if (!GVar.Auth.CheckAuth("ProductManageUC", AuthorityType.EDIT, false, true, true))
				{
					base.Close();
					return;
				}
			}
			else
			{
				if (!GVar.Auth.CheckAuth("ProductManageUC", AuthorityType.INPUT, false, true, true))
				{
					base.Close();
					return;
				}
			}
			// With this add-on, any login office other than code 1 gets a fixed message and the
			// window closes.
			if (GVar.ConfigDB.AddonHanForYu && GVar.LoginUser.OfficeCode != 1)
			{
				MessageBox.Show("상품등록/수정은 본사에서만 가능합니다.", "확인");
				base.Close();
				return;
			}
			this.SetShowBuyPrice();
			if (GVar.ConfigDB.AddonShopLinker)
			{
				// Certification is requested only when the cached status is not already set. The
				// wait cursor covers this synchronous call and is reset to Arrow afterwards.
				if (!ModShopLinker.GetShopLinkerCertYn())
				{
					this.Cursor = System.Windows.Input.Cursors.Wait;
					ModShopLinker.ShopLinkerCertYn(GVar.ConfigDB.GetValue("샵링커연동코드", ""), false);
					this.Cursor = System.Windows.Input.Cursors.Arrow;
				}
			}
			// m_Wait is released only on the path that passes every check above, and is set to
			// null so it is closed at most once.
			if (this.m_Wait != null)
			{
				this.m_Wait.Close();
				this.m_Wait = null;
			}
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Loads the single product row for the current office into m_dtTable. It returns false
		/// when the query gives null, or gives no row outside ADDNEW; otherwise an empty result still
		/// returns true. The column list grows with each enabled add-on, so later code must check
		/// that an add-on's flag is on before reading its columns.
		/// </summary>
		private bool LoadDataTable(string _code)
		{
			int barcodeNo;
            checked
            {
                barcodeNo = 0;
                string sql = "select";
                sql += " a.code, a.code1, a.code2, a.prod_cate_code, a.prod_cate_code2,";
                sql += " a.prod_cate_code3, a.name, a.norm, a.pce_bcode1, a.pce_bcode2,";
                sql += " a.pce_bcode3, a.box_bcode1, a.box_bcode2, a.box_bcode3, a.tax_yn,";
                sql += " a.packqty, a.unit, a.stock_mng_yn, a.set_yn, a.hidden, a.remarks,";
                sql += " a.cust_buy_code, a.pic1, a.pic2, a.pic3, a.pic4, a.pic5, a.pic6,";
                sql += " a.pic1_add, a.pic2_add, a.pic3_add, a.pic4_add, a.pic5_add, a.pic6_add,";
                // Each picture column is selected twice. The copy keeps the loaded value, and each
                // picN_change column starts at 0 for every loaded row.
                sql += " a.pic1 as pic1_back, a.pic2 as pic2_back, a.pic3 as  pic3_back, a.pic4 as pic4_back, a.pic5 as pic5_back, a.pic6 as pic6_back,";
                sql += " 0 as pic1_change, 0 as pic2_change, 0 as pic3_change, 0 as pic4_change, 0 as pic5_change, 0 as pic6_change,";
                sql += " a.color_code, a.color_name, a.maker_code, a.maker_name, a.prod_wt,";
                sql += " a.eord_hidden, a.eord_stop_yn, a.eord_stop_reason, a.user_define1,";
                sql += " a.user_define2, a.user_define3, a.user_define4, a.user_define5, a.user_define6, a.user_define7,";
                sql += " a.user_define8, a.user_define9, a.user_define10, a.boru_code, a.boru_qty, a.box_code, a.box_qty, a.boru_x_box_yn, a.pos_main_yn,";
                sql += " b.pcode, b.ocode, b.buyprice, b.saleprice, b.baseprice,  ";
                sql += " b.sale_charge_code, ";
                sql += " b.pointrate, b.cust_buy_code_d, b.data_updated, b.data_updater,  ";
                sql += " c.name AS data_updater_name, d.name AS data_creator_name,";
                sql += " f.comp_name as cust_buy_name, e.name as sale_charge_name, ";
                sql += " a.data_creator, a.data_created";
                sql += " ,a.bowlpackqty, a.bowl_bcode1, a.bowl_bcode2, a.bowl_bcode3, b.acnt_code_sale, b.acnt_code_buy, b.acnt_tax_non, acsale.name as acnt_name_sale, acbuy.name as acnt_name_buy";
                sql += " ,a.stockuseup";
                sql += " , a.shop_hidden";
                // Every optional column is appended only under its flag. A column read elsewhere
                // exists in m_dtTable only when the same flag was true at load time.
                if (this.m_bsf5408)
                {
                    sql += " , b.salepriceauto, b.buypriceauto";
                }
                if (GVar.ConfigDB.AddonShopLinker)
                {
                    // code1_back and slinkercode_back hold the loaded values next to the editable
                    // ones, in the same way as the picture backup columns.
                    sql += " , a.slinkercode, a.code1 as code1_back, a.slinkercode as slinkercode_back";
                }
                if (this.m_bJejoOptionYn)
                {
                    sql += " , a.prod_type";
                }
                // buyprice_sg is selected only when both the license flag and
                // ModValsaLin_Function.GetValsaLinProdBuyYn are true.
                bool flag2 = GVar.License.bWelrarioAgencyYn && ModValsaLin_Function.GetValsaLinProdBuyYn();
                if (flag2)
                {
                    sql += " , b.buyprice_sg";
                }
                sql += " , a.attachedfile";
                if (this.m_bAllalorOptionYn)
                {
                    sql += " , a.goods_kr, a.goods_eng, a.goods_color, a.goods_size, a.goods_origin, a.goods_cbm";
                    sql += " , b.goods_buyprice, a.goods_zerostock, a.goods_volume, a.goods_cbm_s, a.goods_hscode, a.goods_stype";
                    sql += " , a.goods_saletype";
                    sql += " , a.ver_name, a.growth_rate, a.moqqty, a.product_period_mt";
                    sql += " , a.pinking_except";
                    sql += " , a.ordersum_except";
                    sql += " , a.cafe24_code2_allalor";
                    sql += " , a.ccc_except";
                    sql += " , a.goods_ratio";
                }
                if (GVar.ConfigDB.AddonSollazo)
                {
                    sql += " , a.extranum1, a.extranum2";
                }
                if (GVar.ConfigDB.AddonMelsavia)
                {
                    sql += " , a.nopicking, a.pce_bcode3_qty, a.package_code";
                }
                if (GVar.ConfigDB.AddonWeblink)
                {
                    sql += " , a.fish_use_yn";
                }
                bool addonLebj = GVar.ConfigDB.AddonLebj6307;
                if (addonLebj)
                {
                    // Even with AddonLebj6307 on, lebj_autoexclyn is selected only for these two
                    // RegisterID values.
                    bool flag3 = GVar.License.RegisterID == "alrovex" || GVar.License.RegisterID == "zalbereltest";
                    if (flag3)
                    {
                        sql += " , a.lebj_autoexclyn";
                    }
                }
                if (GVar.ConfigDB.AddonGodo5)
                {
                    // godo5_code is selected twice, the second copy as godo5_code_back with the
                    // loaded value.
                    sql += " , a.godo5_code, a.godo5_code as godo5_code_back";
                }
                sql += " , a.boru_saleauto, a.boru_buyauto, a.box_saleauto, a.box_buyauto";
                if (GVar.ConfigDB.AddonProductSet || GVar.ConfigDB.AddonMarsaYn)
                {
                    sql += " , a.set_saleauto, a.set_buyauto";
                }
                if (GVar.ConfigDB.AddonJejoPro)
                {
                    sql += " , b.makeprice";
                }
                if (GVar.ConfigDB.AddonCp2201Yn)
                {
                    sql += " , a.cp2201_lot";
                }
                if (GVar.ConfigDB.AddonCafe24)
                {
                    sql += " , a.cafe24_code";
                }
                if (GVar.ConfigDB.AddonBritetiaCST)
                {
                    sql += " , a.cst_mix, a.cst_mix_color, a.cst_min_safe_qty, a.cst_max_safe_qty";
                    sql += " , a.cst_angle_norm, a.cst_angle_qty, a.cst_angle_per_qty, a.cst_produce_yn, a.cst_cutting_yn, a.cst_oneshot_yn";
                    sql += " , a.cst_pack_qty, a.cst_pack_box_qty";
                    sql += " , a.cst_cycle_time, a.cst_cycle_rate";
                    sql += " , a.cst_dipping_length, a.cst_thickness, a.cst_cutting_length, a.cst_standard_weight";
                    sql += " , a.cst_qpp, a.cst_preheat_t, a.cst_preheat_c, a.cst_dipping_t";
                    sql += " , a.cst_dipping_c, a.cst_dipping_s, a.cst_dry_t, a.cst_dry_c";
                    sql += " , a.cst_cool_t, a.cst_cool_c, a.cst_release_t, a.cst_release_c, a.cst_release_r";
                    sql += " , a.cst_division_qty";
                    sql += " , a.cst_safe_update";
                }
                if (GVar.ConfigDB.AddonAllalor)
                {
                    sql += " , a.usestock_exc";
                }
                if (GVar.ConfigDB.AddonAnimalTrace)
                {
                    sql += " , a.animal_code";
                    sql += " , a.animal_type";
                    sql += " , a.origin_type";
                    sql += " , a.part_type";
                }
                if (GVar.ConfigDB.AddonExpriation)
                {
                    sql += " , a.expriation_yn, a.expriation_type, a.expriation_day";
                }
                if (GVar.ConfigDB.AddonLotManage)
                {
                    sql += " , a.mj_lot_yn";
                }
                if (GVar.ConfigDB.AddonRenlevik)
                {
                    sql += ", a.udi_di, a.meddevitemseq, a.seq, a.udidiseq, a.entpname, a.cobtypename, a.itemname, a.typename, a.brandname, a.permitno, a.meaclassno, a.grade, a.uselotno, a.useitemseq, a.usemanufym, a.usetimelimit, a.packquantity, a.usersterilizationyn, a.kityn";
                    sql += ", rcpersalarycode";
                    sql += ", a.beforeadtstadd, a.beforemxcprc, a.adtstadd, a.mxcprc";
                }
                if (GVar.ConfigDB.AddonGarmelin)
                {
                    sql += ", a.custpricerate";
                }
                if (GVar.ConfigDB.AddonPlayAuto)
                {
                    sql += " , a.pt_pmcode, a.pt_pmcode as pt_pmcode_back";
                    sql += " , a.pt_pdcode, a.pt_pdcode as pt_pdcode_back";
                }
                if (GVar.ConfigDB.AddonAllalor)
                {
                    // Barcodes 1 to 3 of each kind are already selected above, so this loop adds 4
                    // through 20. That is 17 passes of three columns each, or 51 extra columns.
                    // barcodeNo ends at 21 and is not used after the loop.
                    barcodeNo = 4;
                    while (barcodeNo < 21)
                    {
                        sql = sql + " , a.pce_bcode" + barcodeNo.ToString();
                        sql = sql + " , a.box_bcode" + barcodeNo.ToString();
                        sql = sql + " , a.bowl_bcode" + barcodeNo.ToString();
                        barcodeNo++;
                    }
                }
                // The franchise column is selected only for these four database user names.
                if (GVar.Db.DbUser.Equals("zendatro") || GVar.Db.DbUser.Equals("talbeto") || GVar.Db.DbUser.Equals("telvidor") || GVar.Db.DbUser.Equals("zalberel"))
                {
                    sql += " , a.franchise";
                }
                if (GVar.ConfigDB.AddonBelnenor)
                {
                    // certificate_yn has no table prefix and is resolved by the database against
                    // the joined tables.
                    sql += ", a.lot_yn, a.accept_code, certificate_yn";
                    sql += ", a.belnenor_exclusion";
                }
                if (GVar.ConfigDB.AddonBrinelix1937Yn)
                {
                    sql += ", a.mainCategory, a.subCategory";
                }
                if (GVar.ConfigDB.AddonZalletra563Yn)
                {
                    sql += " , a.nosearch_pos";
                    sql += " , a.zalletra_del_type, a.zalletra_prod_volume, a.zalletra_freeze_type, a.zalletra_freeze_price, a.zalletra_pack_price";
                    sql += " , a.zalletra_qty_base, a.zalletra_qty_price";
                }
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    sql += " , a.brameza_prod_part";
                }
                sql += ", b.ordmaxqty";
                sql += ", b.ordminqty";
                // These columns depend on either the add-on flag or the "talbeto" database user,
                // so both conditions must be kept in sync with any reader of them.
                if (GVar.ConfigDB.AddonBrinelix1937Yn || GVar.Db.DbUser == "talbeto")
                {
                    sql += ", a.online_prod_ordertime_yn, a.online_prod_ordertime";
                }
                sql += ", a.eord_Infinite_stock";
                sql += ", a.eord_is_box_only_ord";
                sql += ", a.note";
                sql += " from product_m as a";
                sql += " inner join product_d as b on a.code = b.pcode";
                // The two accounts joins are inner joins. A product whose sale or buy account code
                // has no accounts row returns no row at all, which outside ADDNEW makes this
                // method return false.
                sql += " inner join accounts as acsale on b.acnt_code_sale = acsale.code";
                sql += " inner join accounts as acbuy on b.acnt_code_buy = acbuy.code";
                // The employee and customer joins are left joins, so a missing updater, creator,
                // sales charge or customer leaves only the matching name column null.
                sql += " left join employees as c on b.data_updater=c.code";
                sql += " left join employees as d on a.data_creator=d.code";
                sql += " left join employees as e on b.sale_charge_code = e.code";
                sql += " left join customers as f on b.cust_buy_code_d = f.code";
                if (GVar.ConfigDB.AddonAnimalTrace)
                {
                    sql += " left join animal_category as h on a.animal_code = h.code ";
                }
                long codeValue;
                // The TryParse result is ignored, so text that is not a number, such as "12a" or
                // an empty string, leaves codeValue at 0 and the query filters on a.code=0.
                long.TryParse(_code, out codeValue);
                sql = sql + " where a.code=" + codeValue.ToString();
                // The product_d side is limited to the login office. A product with no product_d
                // row for this office gives an empty result.
                sql = sql + " and b.ocode=" + GVar.LoginUser.OfficeCode.ToString();
                this.m_dtTable = GVar.Db.GetDataTable(sql, true, false);
                if (this.m_dtTable == null)
                {
                    return false;
                }
                // In ADDNEW an empty result is accepted, and the method returns true with
                // m_dtTable holding the columns but no rows.
                if (this.m_saveMode != SaveMode.ADDNEW && this.m_dtTable.Rows.Count == 0)
                {
                    return false;
                }
            }
			return true;
		}
	}
}

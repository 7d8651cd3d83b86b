/*
 * Sets up the product save window's grids and numeric text boxes, handles its window and key
 * events, and loads the product row being edited. InitSpread and InitTypeNumber apply grid styles
 * and decimal places from GVar.ConfigDB. They read window flags such as m_bNongga2020,
 * m_bBritetiaCstYn and m_bAllalorOptionYn, so their result depends on those flags being set before
 * they are called. LoadDataTable builds one SQL query whose column list grows with the enabled
 * add-ons, and it fills m_dtTable. Window_Closing later reads m_dtTable to decide whether to ask
 * about unsaved changes and to write the edit log.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using System.Windows.Threading;

namespace J3Main
{
    public partial class ProductSaveWindow : Window, IComponentConnector
    {
        #region [Spread Init]
        //----------------------------------------------------------------------------------------------------
        // initSpread()
        //
        // Spread 초기설정
        //----------------------------------------------------------------------------------------------------
        private void InitSpread()
        {
            // Every grid is styled from the same m_cfgGrid object in NORMAL style, and the window
            // is passed as the owner.
            dataGrid_Cust.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
            dataGrid_Load.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
            // The min/max optimum quantity columns use the quantity precision (OptQtyDecNum). The
            // three trailing flags are passed the same way for every number column in this method.
            dataGrid_Load.SetColumnTypeNumber("min_optimum_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid_Load.SetColumnTypeNumber("max_optimum_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);

            dataGrid_Op.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
            // Grid sale prices use OptAmtDecNum (amount precision), while the price text boxes in
            // InitTypeNumber use OptPriceDecNum. The seq column gets 0 places, so it shows as a
            // whole number.
            dataGrid_Op.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptAmtDecNum, false, false, true);
            dataGrid_Op.SetColumnTypeNumber("seq", 0, false, false, true);

            // The Add grid is set up exactly like the Op grid, with amount precision for saleprice
            // and no decimals for seq.
            dataGrid_Add.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
            dataGrid_Add.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptAmtDecNum, false, false, true);
            dataGrid_Add.SetColumnTypeNumber("seq", 0, false, false, true);

            // The equipment grid gets only the common style and no numeric column formats.
            dataGrid_Equip.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);

            // The price-comparison grid is styled only under m_bNongga2020. Window_Closing checks
            // its table under the same flag.
            if (this.m_bNongga2020 == true)
            {
                dataGrid_pc.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
                dataGrid_pc.SetColumnTypeNumber("price", GVar.ConfigDB.OptAmtDecNum, false, false, true);
            }
        } // end_method
        //----------------------------------------------------------------------------------------------------
        // InitTypeNumber()
        //
        // 컨트롤 타입, 소수점 자리수, 정보 설정
        //----------------------------------------------------------------------------------------------------
        private void InitTypeNumber()
        {
            //### 상품 컨트롤
            this.txtSaleprice.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            // The Nongga buy/sale price boxes take their precision only when that option is on.
            if (this.m_bNongga2020 == true)
            {
                this.txtBuyprice_Nongga.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
                this.txtSaleprice_Nongga.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
           }

            // All the base price boxes (sale, buy, display, box, bowl, base) read the same
            // OptPriceDecNum, so they share one precision.
            this.txtSalePrice_Display.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtSalePrice_Box.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtBuyprice.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtBuyPrice_Display.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtBuyPrice_Box.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtBasePirce.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtBuyPrice_Bowl.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtSalePrice_Bowl.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;

            this.txtProdWt.DecimalPlaces = GVar.ConfigDB.OptWgtDecNum;

            // In the Zalletra add-on, volume follows weight precision, the quantity base follows
            // quantity precision, and the three price fields follow price precision.
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                this.txtZalletraVolume.DecimalPlaces = GVar.ConfigDB.OptWgtDecNum;
                this.txtZalletraFreezePrice.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
                this.txtZalletraPackPrice.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
                this.txtZalletraQtyBase.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
                this.txtZalletraQtyPrice.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            }

            // Every CST measurement and quantity box uses OptQtyDecNum, except the division
            // quantity set below.
            if (this.m_bBritetiaCstYn)
            {
                this.txtcst_min_safe_qty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
                this.txtcst_max_safe_qty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
                this.txtcst_angle_qty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
                this.txtcst_angle_per_qty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
                this.txtcst_pack_qty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
                this.txtcst_pack_box_qty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
                this.txtcst_cycle_time.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
                this.txtcst_cycle_rate.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;

                this.txtcst_dipping_length.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
                this.txtcst_thickness.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
                this.txtcst_cutting_length.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
                // The division quantity is fixed at 0 places, so it stays a whole count whatever
                // OptQtyDecNum is.
                this.txtcst_division_qty.DecimalPlaces = 0;

            }

            // In the Allalor option, goods buy prices follow price precision, while weight, volume
            // and CBM get fixed precisions that ignore the config.
            if (this.m_bAllalorOptionYn)
            {
                this.txtGoods_Buyprice_Display.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
                this.txtGoods_Buyprice_Bowl.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
                this.txtGoods_Buyprice_Box.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;

                this.txtProdWt.DecimalPlaces = 3;
                this.txtGoods_Volume.DecimalPlaces = 2;
                // CBM takes 5 fixed decimal places, so small cubic volumes such as 0.00125 keep
                // their digits.
                this.txtGoods_Cbm.DecimalPlaces = 5;


                // Both panels are made visible only here, and this method never hides them again.
                this.dcp_temp1.Visibility = System.Windows.Visibility.Visible;
                this.dcp_temp2.Visibility = System.Windows.Visibility.Visible;

                this.txtMoqqty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
                // The production period allows one decimal, such as 1.5.
                this.txtProduct_period_mt.DecimalPlaces = 1;
            }

            if (this.m_bJejoOptionYn)
            {
                this.txtMakePirce.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            }

            // The customer price rate box is a whole number. It appears under the same
            // AddonGarmelin flag that makes LoadDataTable select a.custpricerate.
            if(GVar.ConfigDB.AddonGarmelin == true)
                this.txt_custpricerate.DecimalPlaces = 0;

            // The order min/max boxes are set in every case, matching b.ordminqty and b.ordmaxqty,
            // which LoadDataTable always selects.
            this.txtOrderMinQty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
            this.txtOrderMaxQty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
        } // end_method

        #endregion

        #region [Window Event]

        /// <summary>
        /// Saves the expander state first, so it is stored even when the method returns early. It
        /// then runs up to five separate unsaved-change checks, each of which can ask the user.
        /// Answering No sets e.Cancel and keeps the window open. If closing goes on, it writes the
        /// edit log for EDIT mode, runs the common closing routine and saves grid layouts.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Expander 클로징
            m_cfgForm.SetValue("상품_추가설정_표시", expander1.IsExpanded.ToString());
            // 자료 미저장도 클로징

            if ((this.m_saveMode == SaveMode.EDIT && Code == "1") || m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
                // This applies when editing with Code "1", or when no product row is loaded. Only
                // the expander value has been saved at this point. The edit log,
                // WindowClosingCommon and the layout saves are all skipped.
                return;
            }
            else
            {
                // A DialogResult of true skips every prompt. Because && short-circuits, AssignData
                // is called only when DialogResult is not true, and a false result from it
                // suppresses this first prompt.
                if (DialogResult != true && AssignData())
                {
                    // Rows[0] is read with no count check; a close with no loaded row has
                    // already returned above.
                    if (m_dtTable.Rows[0].RowState == DataRowState.Modified
                        || this.m_dtTable_Boru != null || this.m_dtTable_Box != null || this.m_bBuyTouch   //### 보루, 박스 재고
                        || this.m_bLoadTouch
                        || this.m_bExcept)
                    {
                        // A Yes answer lets the next check run, so one close can show several
                        // prompts. A No answer cancels the close and stops at once.
                        if (MjLib.MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No)
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                }

                if (DialogResult != true && GVar.ConfigDB.AddonShopManage)
                {
                    // The shop check compares the shop product row state and the touch flags for
                    // the Op, Add and shop-relation grids.
                    if (m_dtTable_Product_Shop.Rows[0].RowState == DataRowState.Modified || m_bOpTouch || m_bAddTouch || m_bShopProdRelTouch)
                    {
                        if (MjLib.MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No)
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                }

                //## 가격비교
                if (DialogResult != true && this.m_bNongga2020 == true)
                {
                    // The price-comparison check uses the first row of m_dtTable_Product_PriceCom
                    // or the m_bPriceComTouch flag.
                    if (m_dtTable_Product_PriceCom.Rows[0].RowState == DataRowState.Modified || m_bPriceComTouch )
                    {
                        if (MjLib.MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No)
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                }

                //오픈마켓 상품옵션
                if (DialogResult != true && GVar.ConfigDB.AddonMjOpenMarket)
                {
                    // The open-market table is checked for null and empty before Rows[0] is read.
                    // When it has no rows, only m_bOmTouch can trigger the prompt.
                    if ((m_dtTable_Product_Om != null && m_dtTable_Product_Om.Rows.Count > 0 && m_dtTable_Product_Om.Rows[0].RowState == DataRowState.Modified) || m_bOmTouch)
                    {
                        {
                            if (MjLib.MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No)
                            {
                                e.Cancel = true;
                                return;
                            }
                        }
                    }
                }

                // The PlayAuto check runs only when m_bExistsPlayAutoKey is set. Like the
                // open-market check, it guards the table before reading its first row.
                if (DialogResult != true && m_bExistsPlayAutoKey)
                {
                    if ((m_dtTable_PlayAuto != null && m_dtTable_PlayAuto.Rows.Count > 0 && m_dtTable_PlayAuto.Rows[0].RowState == DataRowState.Modified) || m_bPtTouch)
                    {
                        {
                            if (MjLib.MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No)
                            {
                                e.Cancel = true;
                                return;
                            }
                        }
                    }
                }
            }

            #region 수정 로그
            // 수정 일지 찍기
            if (this.m_saveMode == SaveMode.EDIT)
            {
                // 콤보, textbox 값 가져오기
                this.dtConfigAfter = this.GetConfigValueResult();
                // 수정일지 넘겨받은값과 비교해서 기록
                DataTable changedData = ProductTable.CompareBeforeAfter(this.dtConfigBefore, this.dtConfigAfter, int.Parse(m_dtTable.Rows[0]["code"].ToString()), GVar.LoginUser.OfficeCode, true);

                // CompareBeforeAfter pairs the settings captured at load with the current ones for
                // this product code. A log is written only when it returns at least one changed
                // row. A null or empty result writes nothing.
                if (changedData != null && changedData.Rows.Count > 0)
                {
                    // The product code is parsed again from m_dtTable's first row. That row exists
                    // here because an empty table returned at the start.
                    ProductTable.WriteUpdatedConfigLog(changedData, int.Parse(m_dtTable.Rows[0]["code"].ToString()));
                }
            }
            #endregion

            // The common closing routine runs only after every prompt has passed, so a cancelled
            // close never reaches it.
            GMod.WindowClosingCommon(this, m_cfgForm);

            // The Op/Add grid layouts are saved under the same AddonShopManage flag that gates
            // their unsaved-change check.
            if (GVar.ConfigDB.AddonShopManage)
            {
                this.dataGrid_Op.MjSaveLayout();
                this.dataGrid_Add.MjSaveLayout();
            }
        } // end_method

        //------------------------------------------------------------------------
        // 창에서 키 eventhandler
        //------------------------------------------------------------------------
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == 0)
            {
                // F2 with no modifier keys clicks the save button. Marking the event Handled keeps
                // the key from reaching the focused control.
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
                return;
            }

            // ctrl + H
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.H)
            {
                // Left Ctrl+H toggles the hide checkbox; right Ctrl is not tested. Handled stops
                // the H from being typed into a focused text box.
                chkHideData.IsChecked = !chkHideData.IsChecked;
                e.Handled = true;
                return;
            }

            // 힌트 표시용
            if (e.Key == Key.LeftCtrl)
            {
                // Holding left Ctrl appends a "(H)" shortcut hint to the checkbox label. The
                // Contains test keeps key auto-repeat from appending it again and again.
                if (!chkHideData.Content.ToString().Contains("(H)"))
                {
                    chkHideData.Content = chkHideData.Content?.ToString() + "(H)";
                }
            }
        } // end_method

        private void Window_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // 힌트 숨기기
            if (e.Key == Key.LeftCtrl)
            {
                // Releasing left Ctrl resets the label to the resource string Str00395 rather than
                // trimming the suffix, so any other text in the label is replaced as well.
                if (chkHideData.Content.ToString().Contains("(H)"))
                    chkHideData.Content = Properties.Resources.Str00395;
            }
        } // end_method

        // 내용(컨텐츠)이 그려진 후 처리
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The pack and bowl pack quantities are parsed through ToString as doubles. If either
            // is above zero, mode 1 is used. For example, packqty 10 and bowlpackqty 0 give
            // SetSowBuyPrice(1), and both at 0 give mode 0.
            if ((double.Parse(this.txtPackqty.Value.ToString()) > 0 || double.Parse(txtBowlpackqty.Value.ToString()) > 0))
            {
                SetSowBuyPrice(1);
            }
            else
            {
                SetSowBuyPrice(0);
            }

            #region [권한 관리]
            // EDIT mode checks edit authority, while every other mode checks input authority. On
            // failure DialogResult is set to true before Close, which makes Window_Closing skip
            // all the unsaved-change prompts.
            if (m_saveMode == SaveMode.EDIT)
            {
                // 수정권한
                if (!GVar.Auth.CheckAuth("ProductManageUC", AuthorityType.EDIT, false, true))
                {
                    this.DialogResult = true;
                    this.Close();
                    return;
                }
            }
            else // 입력권한
            {
                if (!GVar.Auth.CheckAuth("ProductManageUC", AuthorityType.INPUT, false, true))
                {
                    this.DialogResult = true;
                    this.Close();
                    return;
                }
            }
            #endregion

            #region [본사/지사 에러 체크]
            // With AddonHanForYu, only office code 1 may register or edit products. This branch
            // closes without setting DialogResult, so Window_Closing's unsaved-change checks still
            // run.
            if (GVar.ConfigDB.AddonHanForYu == true)
            {
                if (GVar.LoginUser.OfficeCode != 1)
                {
                    MessageBox.Show("상품등록/수정은 본사에서만 가능합니다.", "확인");
                    this.Close();
                    return;
                }
            }
            #endregion

            // 샵링커 인증파트
            if (GVar.ConfigDB.AddonShopLinker)
            {
                // 샵링커 인증 실패한 경우
                if (ModShopLinker.GetShopLinkerCertYn() == false)
                {
                    // The ShopLinker certificate is requested again only after the earlier check
                    // failed. The wait cursor covers this blocking call.
                    this.Cursor = Cursors.Wait;
                    ModShopLinker.ShopLinkerCertYn(GVar.ConfigDB.GetValue("샵링커연동코드", ""), false);
                    this.Cursor = Cursors.Arrow;
                }
            }

            // 대기창 닫기
            if (this.m_Wait != null)
            {
                // Closes the loading wait window and clears the field, so it cannot be closed a
                // second time.
                this.m_Wait.Close();
                this.m_Wait = null;
            }
        } // end_method

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
        } // end_method

        #endregion

        //----------------------------------------------------------------------------------------------------
        // LoadDataTable()
        //
        // code 스트링에 해당하는 자료를 읽어온다
        //----------------------------------------------------------------------------------------------------
        private bool LoadDataTable(string _code)
        {
            // A code that does not parse as a long returns false before any query runs. The parsed
            // number, not the raw string, goes into the WHERE clause. For example, "00123" becomes
            // 123.
            long codeNumber;
            if (!long.TryParse(_code, out codeNumber)) return false;

            // The query starts with a fixed column list from product_m (a) and product_d (b).
            // Optional columns are then appended as config flags allow. Each optional column must
            // exist in the database whenever its flag is on, or the query fails.
            string query = "select";
            query = query + " a.code, a.code1, a.code2, a.prod_cate_code, a.prod_cate_code2,";
            query = query + " a.prod_cate_code3, a.name, a.norm, a.pce_bcode1, a.pce_bcode2,";
            query = query + " a.pce_bcode3, a.box_bcode1, a.box_bcode2, a.box_bcode3, a.tax_yn,";
            query = query + " a.packqty, a.bowlpackqty, a.unit, a.stock_mng_yn, a.set_yn, a.hidden, a.remarks,";
            query = query + " IFNULL(a.bowl_bcode1,'') AS bowl_bcode1, IFNULL(a.bowl_bcode2,'') AS bowl_bcode2, IFNULL(a.bowl_bcode3,'') AS bowl_bcode3, ";
            query = query + " a.unit, a.stock_mng_yn, a.set_yn, a.hidden, a.remarks,";
            query = query + " a.cust_buy_code, ";
            query = query + " a.pic1, a.pic2, a.pic3, a.pic4, a.pic5, a.pic6,";
            query = query + " a.pic1_add, a.pic2_add, a.pic3_add, a.pic4_add, a.pic5_add, a.pic6_add,";
            // Each picture column is selected a second time under a _back alias, and six constant
            // 0 columns named _change are added. Each loaded row therefore carries a copy of the
            // original picture values plus zeroed change columns.
            query = query + " a.pic1 as pic1_back, a.pic2 as pic2_back, a.pic3 as  pic3_back, a.pic4 as pic4_back, a.pic5 as pic5_back, a.pic6 as pic6_back,";
            query = query + " 0 as pic1_change, 0 as pic2_change, 0 as pic3_change, 0 as pic4_change, 0 as pic5_change, 0 as pic6_change,";
            query = query + " a.color_code, a.color_name, a.maker_code, a.maker_name, a.prod_wt,";
            query = query + " a.eord_hidden, a.eord_stop_yn, a.eord_stop_reason, a.user_define1,";
            query = query + " a.user_define2, a.user_define3, a.user_define4, a.user_define5, a.user_define6, a.user_define7,";
            query = query + " a.user_define8, a.user_define9, a.user_define10, a.boru_code, a.boru_qty, a.box_code, a.box_qty, a.boru_x_box_yn, a.pos_main_yn,";
            query = query + " b.pcode, b.ocode, b.buyprice, b.saleprice, b.baseprice,  ";
            query = query + " b.sale_charge_code, ";
            query = query + " b.pointrate, b.cust_buy_code_d, b.data_updated, b.data_updater,  ";
            // The updater, creator and sales-charge names come from the three employees left joins
            // added further down.
            query = query + " c.name AS data_updater_name, d.name AS data_creator_name, e.name as sale_charge_name,";
            query = query + " a.data_creator, a.data_created,";
            query = query + " b.acnt_code_sale, b.acnt_code_buy, b.acnt_tax_non, acsale.name as acnt_name_sale, acbuy.name as acnt_name_buy,";
            query = query + " a.stockuseup";
            query = query + " , a.shop_hidden";
            // The ShopLinker code and code1 are also returned as _back copies holding their loaded
            // values.
            if (GVar.ConfigDB.AddonShopLinker)
                query = query + " , a.slinkercode, a.code1 as code1_back, a.slinkercode as slinkercode_back";
            //prod_type 필드 추가
            if (this.m_bJejoOptionYn == true)
                query = query + " , a.prod_type";

            //판매자 상품 사입가 사용여부
            if (GVar.License.bWelrarioAgencyYn && ModValsaLin_Function.GetValsaLinProdBuyYn() == true)
                query = query + " , b.buyprice_sg";

            // The attachedfile column is selected in every configuration.
            query = query + " , a.attachedfile";

            // These goods, version, MOQ and exclusion columns exist only when m_bAllalorOptionYn
            // is set, which matches the controls InitTypeNumber formats under that flag.
            if(this.m_bAllalorOptionYn)
            {
                query = query + " , a.goods_kr, a.goods_eng, a.goods_color, a.goods_size";
                query = query + " , a.goods_origin, a.goods_cbm";

                query = query + " , b.goods_buyprice, a.goods_zerostock, a.goods_volume, a.goods_cbm_s, a.goods_hscode, a.goods_stype";

                query = query + " , a.goods_saletype";

                query = query + " , a.ver_name, a.growth_rate, a.moqqty, a.product_period_mt";

                query = query + " , a.pinking_except"; //샵링커  pinking해당 전산만 제외
                query = query + " , a.ordersum_except";//샵링커 order sum 합포에서 제외
                query = query + " , a.cafe24_code2_allalor"; //제휴사 코드
                query = query + " , a.ccc_except"; //제휴사 제외

                query = query + " , a.goods_ratio"; //매장매입비 비율

            }

            //# 상품추가정보
            if (GVar.ConfigDB.AddonSollazo)
                query = query + " , a.extranum1, a.extranum2";

            //추가 필드(2019.11.29)
            if (GVar.ConfigDB.AddonMelsavia)
                query = query + " , a.nopicking, a.pce_bcode3_qty, a.package_code";

            if(GVar.ConfigDB.AddonWeblink)
                query = query + " , a.fish_use_yn";

            // lebj_autoexclyn is added only when the add-on is on and the register ID is one of
            // the two listed values.
            if (GVar.ConfigDB.AddonLebj6307)
            {
                if (GVar.License.RegisterID == "alrovex" || GVar.License.RegisterID == "zalbereltest")
                {
                    query = query + " , a.lebj_autoexclyn";
                }
            }

            // The Zalletra columns match the Zalletra boxes that InitTypeNumber formats under the
            // same flag.
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                query = query + " , a.nosearch_pos";
                query = query + " , a.zalletra_del_type, a.zalletra_prod_volume, a.zalletra_freeze_type, a.zalletra_freeze_price, a.zalletra_pack_price";
                query = query + " , a.zalletra_qty_base, a.zalletra_qty_price";
            }

            //'# 고도몰5 상품연동
            if (GVar.ConfigDB.AddonGodo5)
                query = query + " , a.godo5_code, a.godo5_code as godo5_code_back";

            //### 매입자동계산 여부
            query = query + " , a.boru_saleauto, a.boru_buyauto, a.box_saleauto, a.box_buyauto";

            //#셋트부모 자동계산 여부
            if (GVar.ConfigDB.AddonProductSet || GVar.ConfigDB.AddonMarsaYn)
                query = query + " , a.set_saleauto, a.set_buyauto";

            //## 제조원가
            if (GVar.ConfigDB.AddonJejoPro)
                query = query + " , b.makeprice";

            //# CST 필드 추가
            if (this.m_bBritetiaCstYn)
            {
                // The CST columns include a constant 0 aliased as product_equip, so the row has
                // that column without reading it from product_m.
                query = query + ", a.cst_mix, a.cst_mix_color, a.cst_min_safe_qty, a.cst_max_safe_qty, a.cst_angle_norm, a.cst_angle_qty, a.cst_angle_per_qty, a.cst_produce_yn, a.cst_cutting_yn , a.cst_oneshot_yn ";
                query = query + ", 0 as product_equip ";
                query = query + ", a.cst_pack_qty, a.cst_pack_box_qty";
                query = query + ", a.cst_cycle_time, a.cst_cycle_rate";
                query = query + " , a.cst_dipping_length, a.cst_thickness, a.cst_cutting_length, a.cst_standard_weight";

                query = query + " , a.cst_qpp, a.cst_preheat_t, a.cst_preheat_c, a.cst_dipping_t";
                query = query + " , a.cst_dipping_c, a.cst_dipping_s, a.cst_dry_t, a.cst_dry_c";
                query = query + " , a.cst_cool_t, a.cst_cool_c, a.cst_release_t, a.cst_release_c, a.cst_release_r";

                query = query + " , a.cst_division_qty";

                query = query + " , a.cst_safe_update";
            }

            //시리얼 관리 상품연동
            if (GVar.ConfigDB.AddonSerialManager)
                query = query + ", IFNULL(a.use_serial ,0) as use_serial";

            //## D-Day 관리 상품연동(2019.07.31 UP-6004-0719)
            if (GVar.ConfigDB.AddonExpirationDate)
                query = query + ", IFNULL(a.use_expirationdate, 0) as use_expirationdate";

            //# cafe24상품 연동코드 관리
            if (GVar.ConfigDB.AddonCafe24)
                query = query + " , a.cafe24_code, a.cafe24_code as cafe24_code_back"; //## cafe24상품연동 상품리스트 UC에서 걸러내기 위한 필드 수정시 제거해줌

            #region 로트번호관련 추가
            // The lot column is added only when AddonCp2201Yn is set.
            if (GVar.ConfigDB.AddonCp2201Yn)
                query = query + " , a.jalvinix_lot";
            #endregion

            #region 사용재고 제외
            if (GVar.ConfigDB.AddonAllalor)
                query = query + " , a.usestock_exc";
            #endregion

            //# 축산물 이력번호 상품추가
            if (GVar.ConfigDB.AddonAnimalTrace)
                query = query + " , a.animal_code as animal_code, ifnull(g.code, 0) as parent_code2, ifnull(g.parent_code, 0) as parent_code1, a.part_type, a.animal_type, a.origin_type ";
            
            //의료기기 2단계
            if(GVar.ConfigDB.AddonRenlevik)
            {
                // The medical-device columns are added as a block under AddonRenlevik, including
                // the item code and price fields.
                query = query + ", a.udi_di, a.meddevitemseq, a.seq, a.udidiseq, a.entpname, a.cobtypename, a.itemname, a.typename, a.brandname, a.permitno, a.meaclassno, a.grade, a.uselotno, a.useitemseq, a.usemanufym, a.usetimelimit, a.packquantity, a.usersterilizationyn, a.kityn";
                query = query + ", a.rcpersalarycode"; // 약품코드
                query = query + ", a.beforeadtstadd, a.beforemxcprc, a.adtstadd, a.mxcprc";
            }

            //# 소비기한
            if (GVar.ConfigDB.AddonExpriation)
                query = query + " , a.expriation_yn, a.expriation_type, a.expriation_day";

            //# LOT 생성여부
            if (GVar.ConfigDB.AddonLotManage)
                query = query + " , a.mj_lot_yn";

            //## 플레이오토 연동 상품들
            if (GVar.ConfigDB.AddonPlayAuto)
                query = query + " , a.pt_pmcode, a.pt_pdcode";

            #region 일단 필드가 있는 곳만
            // The franchise column is selected only for these four database user names.
            if (GVar.Db.DbUser.Equals("zendatro") || GVar.Db.DbUser.Equals("talbeto") || GVar.Db.DbUser.Equals("telvidor") || GVar.Db.DbUser.Equals("zalberel"))
                query = query + ", a.franchise";
            #endregion

            #region 거래처 가격비율
            if (GVar.ConfigDB.AddonGarmelin == true)
                query = query + ", a.custpricerate";
            #endregion

            if (GVar.ConfigDB.AddonAllalor)
            {
                // The loop runs i from 4 to 20 inclusive, adding 17 × 3 = 51 barcode columns. For
                // example, i = 4 adds pce_bcode4, box_bcode4 and bowl_bcode4. Together with codes
                // 1–3 selected above, this covers 1 through 20.
                for (int i =4; i< 21; i++)
                {
                    query = query + " , a.pce_bcode" + i.ToString();
                    query = query + " , a.box_bcode" + i.ToString();
                    query = query + " , a.bowl_bcode" + i.ToString();
                }
            }

            #region [ 로트/인증 ]
            if(GVar.ConfigDB.AddonBelnenor == true)
            {
                // The lot, acceptance, certificate and exclusion columns are added under
                // AddonBelnenor.
                query = query + ", a.lot_yn, a.accept_code, certificate_yn";
                query = query + ", a.belnenor_exclusion";
            }
            #endregion
            #region [ 카테고리 ]
            if(GVar.ConfigDB.AddonBrinelix1937Yn == true)
                query = query + ", a.mainCategory, a.subCategory";
            #endregion
            #region [ 상품 파트 ]
            if(GVar.ConfigDB.AddonMarsaYn == true)
                query = query + ", a.brameza_prod_part";
            #endregion
            // The order max/min quantities are always selected, matching txtOrderMinQty/MaxQty,
            // which are always formatted.
            query = query + ", b.ordmaxqty";
            query = query + ", b.ordminqty";
            #region [ 게시일시 설정 ]
            // The ordertime columns are added for either the Brinelix add-on or the database user
            // talbeto.
            if (GVar.ConfigDB.AddonBrinelix1937Yn || GVar.Db.DbUser == "talbeto")
                query = query + ", a.online_prod_ordertime_yn, a.online_prod_ordertime";
            #endregion

            if (GVar.ConfigDB.AddonGoldentr == true)
            {
                query = query + ", a.cj_box_type";
                query = query + ", a.invpackqty";
            }

            // note, eord_Infinite_stock and eord_is_box_only_ord are added in every configuration.
            query = query + ", a.note";

            // #온라인재고무시(2019. 07. 18. uk6003-0717)
            query = query + ", a.eord_Infinite_stock";

            // #세트1옵션주문(2019. 07. 18. uk6003-0717)
            query = query + ", a.eord_is_box_only_ord";

            //플레이오토 혼용연동의 경우 제조사 필드가 필요하지 않음
            if (GVar.ConfigDB.AddonPlayAuto && GVar.ConfigDB.GetValue("플레이오토연동솔루션", "0") == "0")
                query = query + ", pm.name AS makernm";
            // product_d is inner joined by pcode. Both account joins are inner as well, so a
            // product whose sale or buy account code has no accounts row returns no row. The
            // employee joins are left joins, so a missing employee only yields a null name.
            query = query + " from product_m as a";
            query = query + " inner join product_d as b on a.code = b.pcode";
            query = query + " inner join accounts as acsale on b.acnt_code_sale = acsale.code";
            query = query + " inner join accounts as acbuy on b.acnt_code_buy = acbuy.code";
            query = query + " left join employees as c on b.data_updater=c.code";
            query = query + " left join employees as d on a.data_creator=d.code";
            query = query + " left join employees as e on b.sale_charge_code = e.code";
            //# 축산물 이력번호 상품추가
            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                // f is the product's animal category and g is f's parent. The IFNULL(..., 0) calls
                // above turn a missing parent into 0.
                query = query + " left join animal_category as f on a.animal_code = f.code ";
                query = query + " left join animal_category as g on f.parent_code = g.code ";
            }
            // This uses the same condition as the makernm column. The two tests must stay
            // identical, or the pm alias would be selected without a join.
            if (GVar.ConfigDB.AddonPlayAuto && GVar.ConfigDB.GetValue("플레이오토연동솔루션", "0") == "0")
                query += " LEFT JOIN product_maker AS pm ON a.maker_code=pm.code"; //제조사 가져오기
            // Each product_d row is per office, so the row loaded is the product's row for the
            // login office.
            query = query + " where a.code=" + codeNumber.ToString();
            query = query + " and b.ocode=" + GVar.LoginUser.OfficeCode;
            // A null table means the query failed; an empty table is refused except for a new
            // product, because EDIT and COPY read Rows[0] of a product that must exist in the
            // login office.
            m_dtTable = GVar.Db.GetDataTable(query, true, false);
            // A null table is treated as a failed query.
            if (m_dtTable == null)  return false;
            // An empty result is accepted only for a new product. EDIT and COPY need an existing
            // row, which later code reads as Rows[0].
            if (m_saveMode != SaveMode.ADDNEW && m_dtTable.Rows.Count == 0) return false;

            // Reaching this point means m_dtTable holds the result. It is one row, or possibly
            // none in ADDNEW mode.
            return true;
        } // end_method
    } // end_class
} // end_namespace

using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Printing;
using System.Printing;
using J3Main.Properties;
using J3Main.DbObject;
using MjWpfForms;
using MjLib;

#if !ADDON_MJ_BARCODE
using ZXing;
#endif
using System.Media;
using J3Main.Modules;
using MjWpfControls;

namespace J3Main
{
    /// <summary>
    /// ProductSetSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductSetSaveWindow : Window
    {
        #region AssignData 데이터바인드

         
        bool AssignData()
        {
            DataRow dr = m_dtTable.Rows[0];

            if (m_saveMode == SaveMode.ADDNEW)
            {
                int nCode;
                if (txtCode.Text == string.Empty)
                    TableBase.ChangedAssign(dr, ProductTable.Code, DBNull.Value);
                else if (int.TryParse(txtCode.Text, out nCode))
                    TableBase.ChangedAssign(dr, ProductTable.Code, nCode);
                else
                {
                    MessageBox.Show(Properties.Resources.Str00270);
                    txtCode.Focus();
                    return false;
                }
            }

            TableBase.ChangedAssign(dr, ProductTable.Code1, txtCode1.Text);
            TableBase.ChangedAssign(dr, ProductTable.Code2, txtCode2.Text);

            TableBase.ChangedAssign(dr, ProductTable.Name, txtName.Text);
            TableBase.ChangedAssign(dr, ProductTable.Norm, txtNorm.Text);

            TableBase.ChangedAssign(dr, ProductTable.ProdCateCode, cmbProd_cate_code.SelectedValue);
            TableBase.ChangedAssign(dr, ProductTable.ProdCateCode2, cmbProdCateGroup1.SelectedValue);
            TableBase.ChangedAssign(dr, ProductTable.ProdCateCode3, cmbProdCateGroup2.SelectedValue);

            TableBase.ChangedAssign(dr, ProductTable.PceBcode1, txtPce_bcode1.Text);
            TableBase.ChangedAssign(dr, ProductTable.PceBcode2, txtPce_bcode2.Text);
            TableBase.ChangedAssign(dr, ProductTable.PceBcode3, txtPce_bcode3.Text);
            TableBase.ChangedAssign(dr, ProductTable.BoxBcode1, txtBox_bcode1.Text);
            TableBase.ChangedAssign(dr, ProductTable.BoxBcode2, txtBox_bcode2.Text);
            TableBase.ChangedAssign(dr, ProductTable.BoxBcode3, txtBox_bcode3.Text);

            TableBase.ChangedAssign(dr, ProductTable.Remarks, txtRemarks1.Text);

            TableBase.ChangedAssign(dr, ProductTable.ColorName, txtColor_name.Text);


            byte[] colorArr = new byte[4];

            colorArr[0] = pceColer_code.Color.A;
            colorArr[1] = pceColer_code.Color.R;
            colorArr[2] = pceColer_code.Color.G;
            colorArr[3] = pceColer_code.Color.B;
            int colCode = BitConverter.ToInt32(colorArr, 0);

            TableBase.ChangedAssign(dr, ProductTable.ColorCode, colCode);


            TableBase.ChangedAssign(dr, ProductTable.MakerName, txtMaker_name.Text);
            TableBase.ChangedAssign(dr, ProductTable.MakerCode, cmbMaker.SelectedValue);

            TableBase.ChangedAssign(dr, "stock_mng_yn", radStock_mng_y.IsChecked);

            TableBase.ChangedAssign(dr, ProductTable.Packqty, txtPackqty.Value);

            TableBase.ChangedAssign(dr, ProductTable.TaxYn, cmbTaxYn.SelectedIndex);

            TableBase.ChangedAssign(dr, "pointrate", txtPointRate.Text);

            //단위는 항상 기록 / 등록될수도 있으니 ComboBox 리필
            if ((TableBase.ChangedAssign(dr, ProductTable.Unit, cmbUnit.Text)) &&
                ProductUnitTable.UnitAdd(cmbUnit.Text))
            {
                FillComboBoxUtil.Fill(cmbUnit, ProductTable.GetFillComboBoxDataUnit(), FillComboBoxUtil.TopItemType.NONE, cmbUnit.SelectedValue);
            }

            TableBase.ChangedAssign(dr, ProductTable.Prod_Wt, txtProd_wt.Value);

            TableBase.ChangedAssign(dr, ProductTable.Pic1, Image_Save_Check(img1));
            TableBase.ChangedAssign(dr, ProductTable.Pic2, Image_Save_Check(img2));
            TableBase.ChangedAssign(dr, ProductTable.Pic3, Image_Save_Check(img3));
            TableBase.ChangedAssign(dr, ProductTable.Pic4, Image_Save_Check(img4));
            TableBase.ChangedAssign(dr, ProductTable.Pic5, Image_Save_Check(img5));
            TableBase.ChangedAssign(dr, ProductTable.Pic6, Image_Save_Check(img6));

            TableBase.ChangedAssign(dr, ProductTable.Pic1_add, Image_Save_Check(img1_Add));
            TableBase.ChangedAssign(dr, ProductTable.Pic2_add, Image_Save_Check(img2_Add));
            TableBase.ChangedAssign(dr, ProductTable.Pic3_add, Image_Save_Check(img3_Add));
            TableBase.ChangedAssign(dr, ProductTable.Pic4_add, Image_Save_Check(img4_Add));
            TableBase.ChangedAssign(dr, ProductTable.Pic5_add, Image_Save_Check(img5_Add));
            TableBase.ChangedAssign(dr, ProductTable.Pic6_add, Image_Save_Check(img6_Add));

            TableBase.ChangedAssign(dr, ProductTable.EordHidden, chkEord_hidden.IsChecked); //숨김제품 설정
            TableBase.ChangedAssign(dr, ProductTable.EordStopYn, chkEord_Stop_yn.IsChecked); //판매,매입중지 설정
            TableBase.ChangedAssign(dr, ProductTable.EordStopReason, txtEord_stop_reason.Text); //판매,매입중지 내용

            TableBase.ChangedAssign(dr, ProductTable.OCode, GVar.LoginUser.OfficeCode);

            TableBase.ChangedAssign(dr, ProductTable.BuyPrice, txtBuyPrice.Value);
            TableBase.ChangedAssign(dr, ProductTable.BasePrice, txtBasePirce.Value);
            TableBase.ChangedAssign(dr, ProductTable.SalePrice, txtSalePrice.Value);

            if (fbEmployees.Code != "")
                TableBase.ChangedAssign(dr, ProductTable.SaleChargeCode, fbEmployees.Code);

            if (m_bBuyTouch == true)
            {
                if (m_dtTable_Product_Buy != null)
                {
                    if (m_dtTable_Product_Buy.Rows.Count > 1)
                    {
                        for (int i = 0; i < m_dtTable_Product_Buy.Rows.Count; i++)
                        {
                            var drRow = m_dtTable_Product_Buy.Rows[i];
                            if ((int)drRow["ccode"] != -1)
                            {
                                if ((bool)drRow["main_yn"] == true)
                                {
                                    TableBase.ChangedAssign(dr, ProductTable.CustBuyCodeD, drRow["ccode"].ToString());
                                }
                            }
                        }
                    }
                    else
                    {
                        TableBase.ChangedAssign(dr, ProductTable.CustBuyCodeD, "0");
                    }
                }
                else
                {
                    TableBase.ChangedAssign(dr, ProductTable.CustBuyCodeD, "0");
                }
            }

            TableBase.ChangedAssign(dr, ProductTable.Hidden, chkHideData.IsChecked);
            TableBase.ChangedAssign(dr, ProductTable.ShopHidden, chkShopHidden.IsChecked);
            TableBase.ChangedAssign(dr, ProductTable.PosMainYn, chkPosMain.IsChecked);

            TableBase.ChangedAssign(dr, ProductTable.UserDefine1, txtUserDefine1.Text);
            TableBase.ChangedAssign(dr, ProductTable.UserDefine2, txtUserDefine2.Text);
            TableBase.ChangedAssign(dr, ProductTable.UserDefine3, txtUserDefine3.Text);
            TableBase.ChangedAssign(dr, ProductTable.UserDefine4, txtUserDefine4.Text);
            TableBase.ChangedAssign(dr, ProductTable.UserDefine5, txtUserDefine5.Text);
            TableBase.ChangedAssign(dr, ProductTable.UserDefine6, txtUserDefine6.Text);
            TableBase.ChangedAssign(dr, ProductTable.UserDefine7, txtUserDefine7.Text);
            TableBase.ChangedAssign(dr, ProductTable.UserDefine8, txtUserDefine8.Text);
            TableBase.ChangedAssign(dr, ProductTable.UserDefine9, txtUserDefine9.Text);
            TableBase.ChangedAssign(dr, ProductTable.UserDefine10, txtUserDefine10.Text);


            #region 부루/박스

            if (m_iMode == 1)
            {
                TableBase.ChangedAssign(dr, ProductTable.SetYn, 1);
                if (GVar.ConfigDB.AddonProductSet || GVar.ConfigDB.AddonMarsaYn)
                {
                    TableBase.ChangedAssign(dr, ProductTable.set_saleauto, chkSaleAuto.IsChecked);
                    TableBase.ChangedAssign(dr, ProductTable.set_buyauto, chkBuyAuto.IsChecked);
                }
            }
            else
            {
                TableBase.ChangedAssign(dr, ProductTable.SetYn, 2);

                if (m_dtTable_ProductSet != null) //부루차감 옵션
                {
                    var drSet = m_dtTable_ProductSet.Rows[0];

                    if (((bool)dr[ProductTable.BoruXBoxYn]) == false)
                    {

                        TableBase.ChangedAssign(dr, ProductTable.BoruQty, double.Parse(drSet[ProductTable.child_qty].ToString()));
                        TableBase.ChangedAssign(dr, ProductTable.BoruXBoxYn, false);

                        if (m_bBoxAutoCalYn)
                        {
                            TableBase.ChangedAssign(dr, ProductTable.boru_saleauto, chkSaleAuto.IsChecked);
                            TableBase.ChangedAssign(dr, ProductTable.boru_buyauto, chkBuyAuto.IsChecked);
                        }
                    }
                    else
                    {

                        TableBase.ChangedAssign(dr, ProductTable.BoxQty, double.Parse(drSet[ProductTable.child_qty].ToString()));
                        TableBase.ChangedAssign(dr, ProductTable.BoruXBoxYn, true);
                        if (m_bBoxAutoCalYn)
                        {
                            TableBase.ChangedAssign(dr, ProductTable.box_saleauto, chkSaleAuto.IsChecked);
                            TableBase.ChangedAssign(dr, ProductTable.box_buyauto, chkBuyAuto.IsChecked);
                        }
                    }

                }
            }
            #endregion

            if (GVar.License.IsAcntLicensed)
            {
                TableBase.ChangedAssign(dr, ProductTable.AcntCodeSale, fbSaleAcntCode.Code);
                TableBase.ChangedAssign(dr, ProductTable.AcntCodeBuy, fbBuyAcntCode.Code);
                TableBase.ChangedAssign(dr, ProductTable.acnt_tax_non, chkacnt_tax_non.IsChecked == false ? 0 : 1);
            }

            if (m_bsf5408)
            {
                TableBase.ChangedAssign(dr, ProductTable.salepriceauto, chkSalepriceAuto.IsChecked == false ? 0 : 1);
                TableBase.ChangedAssign(dr, ProductTable.buypriceauto, chkBuypriceAuto.IsChecked == false ? 0 : 1);
            }


            #region 응용 프로그램별 추가 커스터마이징 데이터 옵션 항목

            #region 샵링커

            if (GVar.ConfigDB.AddonShopLinker)
            {
                if (txtSlinkercode.Text == string.Empty)
                    TableBase.ChangedAssign(dr, ProductTable.SlinkerCode, DBNull.Value);
                else
                    TableBase.ChangedAssign(dr, ProductTable.SlinkerCode, txtSlinkercode.Text);
            }
            #endregion


            #region 고도몰 연동 상품 코드

            if (GVar.ConfigDB.AddonGodo5)
            {
                if (txtGodo5_code.Text == string.Empty)
                    TableBase.ChangedAssign(dr, ProductTable.Godo5_code, DBNull.Value);
                else
                    TableBase.ChangedAssign(dr, ProductTable.Godo5_code, txtGodo5_code.Text);
            }
            #endregion


            #region 네이버 샵N 응용프로그램
            if (GVar.ConfigDB.AddonShopManage == true)
            {
                AssignData_Shop();
            }
            #endregion


            #region 제조 옵션
            if (m_bJejoOptionYn)
            {
                TableBase.ChangedAssign(dr, ProductTable.prod_type, cmbProdType.SelectedValue);
                TableBase.ChangedAssign(dr, ProductTable.makeprice, txtMakePirce.Value);
            }
            #endregion


            #region 상품 확장 연동 옵션
            if (m_bAllalorOptionYn)
            {
                if (txtGoods_Kr.Text == "")
                {
                    TableBase.ChangedAssign(dr, ProductTable.GoodsKr, txtName.Text);
                }
                else
                {
                    TableBase.ChangedAssign(dr, ProductTable.GoodsKr, txtGoods_Kr.Text);
                }
                TableBase.ChangedAssign(dr, ProductTable.GoodsEng, txtGoods_Eng.Text);
                TableBase.ChangedAssign(dr, ProductTable.GoodsColor, txtGoods_Color.Text);
                TableBase.ChangedAssign(dr, ProductTable.GoodsSize, txtGoods_Size.Text);
                TableBase.ChangedAssign(dr, ProductTable.GoodsOrigin, txtGoods_Origin.Text);
                TableBase.ChangedAssign(dr, ProductTable.GoodsBuyPrice, txtGoods_Buyprice.Value);
                TableBase.ChangedAssign(dr, ProductTable.GoodsVolume, txtGoods_Volume.Value);
                TableBase.ChangedAssign(dr, ProductTable.GoodsZeroStock, chkGoods_Zerostock.IsChecked);
                TableBase.ChangedAssign(dr, ProductTable.GoodsCbm, txtGoods_Cbm.Value);

                TableBase.ChangedAssign(dr, ProductTable.GoodsHsCode, txtGoods_hscode.Text);
                TableBase.ChangedAssign(dr, "goods_stype", cmbGoods_stype.SelectedIndex);
                TableBase.ChangedAssign(dr, ProductTable.GoodsSaleType, cmbGoods_saletype.SelectedIndex);
                TableBase.ChangedAssign(dr, ProductTable.VerName, txtVer_name.Text);
                TableBase.ChangedAssign(dr, ProductTable.GrowthRate, txtGrowth_rate.Value);
                TableBase.ChangedAssign(dr, ProductTable.MoqQty, txtMoqqty.Value);
                TableBase.ChangedAssign(dr, "product_period_mt", txtProduct_period_mt.Value);
                TableBase.ChangedAssign(dr, ProductTable.PinkingExcept, chkPinking_Except.IsChecked);
                TableBase.ChangedAssign(dr, ProductTable.CccExcept, chk_Ccc_except.IsChecked);
                TableBase.ChangedAssign(dr, ProductTable.OrdersumExcept, chkOrdersum_Except.IsChecked);
                TableBase.ChangedAssign(dr, ProductTable.Cafe24Code2_Allalor, txtCafe24_code2_allalor.Text);
                TableBase.ChangedAssign(dr, ProductTable.GoodsRatio, txtGoods_Ratio.Value);
            }

            #endregion


            #region 제품재고 옵션 확장 > 미피킹 표시

            if (GVar.ConfigDB.AddonMelsavia == true)
            {
                TableBase.ChangedAssign(dr, ProductTable.Nopicking, chkNopicking.IsChecked);
                TableBase.ChangedAssign(dr, ProductTable.pce_bcode3_qty, txtPce_bcode3_qty.Value);
                TableBase.ChangedAssign(dr, ProductTable.package_code, cmbPackageType.SelectedValue);
            }

            #endregion


            #region 물류시스템상품 사용 여부
            if (GVar.ConfigDB.AddonWeblink == true)
            {
                TableBase.ChangedAssign(dr, ProductTable.Fish_use_yn, chkFish_use_yn.IsChecked);
            }

            #endregion


            #region 보내기 확장 옵션 사용
            if (GVar.ConfigDB.AddonLebj6307)
            {
                if (GVar.License.RegisterID == "sample_user" || GVar.License.RegisterID == "sample_test")
                {
                    TableBase.ChangedAssign(dr, ProductTable.Lebj_autoexclyn, chkValvoza_autoexclyn.IsChecked);
                }
            }
            #endregion


            #region 배송 타입
            if (GVar.ConfigDB.AddonZalletra563Yn == true)
            {
                TableBase.ChangedAssign(dr, "zalletra_del_type", chkZalletraDelType.IsChecked);
                TableBase.ChangedAssign(dr, "zalletra_prod_volume", txtZalletraVolume.Value);
                TableBase.ChangedAssign(dr, "zalletra_freeze_type", chkZalletraFreezeType.IsChecked);
                TableBase.ChangedAssign(dr, "zalletra_freeze_price", txtZalletraFreezePrice.Value);
                TableBase.ChangedAssign(dr, "zalletra_pack_price", txtZalletraPackPrice.Value);
                TableBase.ChangedAssign(dr, "zalletra_qty_base", txtZalletraQtyBase.Value);
                TableBase.ChangedAssign(dr, "zalletra_qty_price", txtZalletraQtyPrice.Value);
            }
            #endregion


            #region LOT넘버
            if (GVar.ConfigDB.AddonCp2201Yn == true)
            {
                TableBase.ChangedAssign(dr, "cp2201_lot", txtJalvinix_lot.Text);
            }
            #endregion


            #region 플레이오토 연동 용 코드
            if (GVar.ConfigDB.AddonPlayAuto)
            {
                if (txtMasterCode.Text == string.Empty)
                    TableBase.ChangedAssign(dr, "pt_pmcode", DBNull.Value);
                else
                    TableBase.ChangedAssign(dr, "pt_pmcode", txtMasterCode.Text);

                if (txtManageCode.Text == string.Empty)
                    TableBase.ChangedAssign(dr, "pt_pdcode", DBNull.Value);
                else
                    TableBase.ChangedAssign(dr, "pt_pdcode", txtManageCode.Text);
            }
            #endregion


            #region 카테고리
            if (GVar.ConfigDB.AddonBrinelix1937Yn)
            {
                TableBase.ChangedAssign(dr, "mainCategory", cmbBrinelixMiscMast.Text);
                TableBase.ChangedAssign(dr, "subCategory", cmbBrinelixMiscDet.Text);
            }
            #endregion

            #region 제품 구분
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                TableBase.ChangedAssign(dr, ProductTable.marsa_prod_part, cmbBramezaProdPart.SelectedValue);
            }
            #endregion

            #region 오픈마켓
            if (GVar.ConfigDB.AddonMjOpenMarket)
            {
                if (tbOpenMarket.Visibility == Visibility.Visible)
                {
                    AssignData_Om_New();
                }                
            }
            #endregion

            #region 추가 수치

            if (GVar.ConfigDB.AddonSollazo)
            {
                TableBase.ChangedAssign(dr, "extranum1", txtExtranum1.Value);
                TableBase.ChangedAssign(dr, "extranum2", txtExtranum2.Value);
            }
            #endregion

            TableBase.ChangedAssign(dr, ProductTable.OrdMaxQty, txtOrderMaxQty.Value);
            TableBase.ChangedAssign(dr, ProductTable.OrdMinQty, txtOrderMinQty.Value);

            if (txtNote.Text == string.Empty)
                TableBase.ChangedAssign(dr, ProductTable.Note, DBNull.Value);
            else
                TableBase.ChangedAssign(dr, ProductTable.Note, txtNote.Text);

            #endregion

            return true;
        }
        #endregion

        #region btnSave_Click 저장버튼
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!btnSave.IsFocused)
                btnSave.Focus();

            if (m_saveMode == SaveMode.EDIT && (GVar.Db.DbUser == "demo_admin" && ((int)m_dtTable.Rows[0][ProductTable.Code]) <= 100))
            {
                MsgBox.ShowInformation(this, Properties.Resources.Str04534, GMod.GetApplicationProductName());

                return;
            }

            GetNextCode1();
            GetNextBcode();
            if (!AssignData())
                return;

            if (!IsValid())
                return;

            bool bRet = false;

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    bRet = DbInsert();
                    if (GVar.ConfigDB.AddonShopManage == true && bRet == true)
                    {
                        TableBase.ChangedAssign(m_dtTable_Product_Shop.Rows[0], "pcode", this.Code);
                        m_dbObject_Product_Shop.InsertRow(m_dtTable_Product_Shop.Rows[0], false);
                    }
                    break;

                case SaveMode.EDIT:
                    bRet = DbUpdate();
                    if (GVar.ConfigDB.AddonShopManage == true && bRet == true)
                    {
                        if (m_ShopSaveMode == SaveMode.ADDNEW)
                        {
                            TableBase.ChangedAssign(m_dtTable_Product_Shop.Rows[0], "pcode", this.Code);
                            m_dbObject_Product_Shop.InsertRow(m_dtTable_Product_Shop.Rows[0], false);
                        }
                        else
                        {
                            m_dbObject_Product_Shop.UpdateRow(m_dtTable_Product_Shop.Rows[0], false);
                        }
                    }
                    break;

                case SaveMode.COPY:
                    bRet = DbInsert();
                    break;
            }

            if (!bRet)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            if (SaveProductSet() == false)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            if (m_saveMode == SaveMode.ADDNEW || m_saveMode == SaveMode.COPY)
            {
                SaveBuyMutilPrice();
                SaveSaleMutilPrice();
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            if (this.CallerHandler != null)
            {
                CallerHandler.Invoke(this.Code, m_saveMode);
            }


            if (chkContinueSave.IsChecked == true && m_saveMode == SaveMode.ADDNEW)
            {
                ContinueAddNew();
            }
            else
            {
                DialogResult = true;
            }



        }
        #endregion

        void ContinueAddNew()
        {
            this.Code = "-1";

            m_dtTable_Multprice_Buy = null;
            m_dtTable_Multprice_Sale = null;
            if(GVar.ConfigDB.AddonBeng9292 == true)
            {
                m_dtTable_Product_Except = null;
            }
            Search_ProductSet(this.Code);

            if (GVar.ConfigDB.AddonShopManage == true)
            {
                m_dtTable_Product_Op = null;
                LoadProductOpTable();

                m_dtTable_Product_Add = null;
                LoadProductAddTable();

                LoadShopProdRelTable();

                m_dtTable_Product_Shop = null;
                LoadShopTable();
            }

            if (GVar.ConfigDB.AddonMjOpenMarket == true)
            {
                if (tbOpenMarket.Visibility == Visibility.Visible)
                {
                    m_dtTable_Product_Om = null;
                    LoadOmProductTable();
                }
            }

            if (chkKeepData.IsChecked == true)
            {
                m_dtTable.Rows[0][ProductTable.Code] = DBNull.Value;
                m_dtTable.Rows[0][ProductTable.Code1] = "";
                m_dtTable.Rows[0][ProductTable.Code2] = "";
                m_dtTable.Rows[0][ProductTable.PceBcode1] = "";
                m_dtTable.Rows[0][ProductTable.PceBcode2] = "";
                m_dtTable.Rows[0][ProductTable.PceBcode3] = "";
                m_dtTable.Rows[0][ProductTable.BoxBcode1] = "";
                m_dtTable.Rows[0][ProductTable.BoxBcode2] = "";
                m_dtTable.Rows[0][ProductTable.BoxBcode3] = "";

                this.txtCode1.Text = "";
                this.txtCode2.Text = "";
                this.txtPce_bcode1.Text = "";
                this.txtPce_bcode2.Text = "";
                this.txtPce_bcode3.Text = "";
                this.txtBox_bcode1.Text = "";
                this.txtBox_bcode2.Text = "";
                this.txtBox_bcode3.Text = "";
                if (GVar.ConfigDB.AddonShopLinker)
                {
                    m_dtTable.Rows[0][ProductTable.SlinkerCode] = DBNull.Value;
                    m_dtTable.Rows[0][ProductTable.Code1_Back] = "";
                    m_dtTable.Rows[0][ProductTable.SlinkerCode_Back] = DBNull.Value;
                    this.txtSlinkercode.Text = "";
                }

                if (GVar.ConfigDB.AddonGodo5)
                {
                    m_dtTable.Rows[0][ProductTable.Godo5_code] = DBNull.Value;
                    m_dtTable.Rows[0][ProductTable.Godo5_code_back] = DBNull.Value;
                    this.txtGodo5_code.Text = "";
                }

                if (GVar.ConfigDB.AddonPlayAuto)
                {
                    m_dtTable.Rows[0]["pt_pmcode"] = DBNull.Value;
                    m_dtTable.Rows[0]["pt_pdcode_back"] = DBNull.Value;
                    this.txtMasterCode.Text = "";

                    m_dtTable.Rows[0]["pt_pdcode"] = DBNull.Value;
                    m_dtTable.Rows[0]["pt_pdcode_back"] = DBNull.Value;
                    this.txtManageCode.Text = "";
                }

                m_dtTable.Rows[0].AcceptChanges();
            }
            else
            {
                #region 등록 값 초기화

                m_dtTable_Product_Buy = null;
                this.LoadCustBuyTable();

                LoadPplaceTable();

                if(GVar.ConfigDB.AddonBeng9292 == true)
                {
                    LoadExceptTable();
                }

                m_dtTable.Rows.Clear();

                m_dbObject.GetNewRow(m_dtTable);

                m_dtTable.Rows[0][ProductTable.OCode] = GVar.LoginUser.OfficeCode;
                if(this.Cate_code != -1)
                {
                    m_dtTable.Rows[0][ProductTable.ProdCateCode] = this.Cate_code;
                }
                else
                {
                    m_dtTable.Rows[0][ProductTable.ProdCateCode] = cmbProd_cate_code.SelectedValue;
                }
                m_dtTable.Rows[0][ProductTable.ProdCateCode2] = cmbProdCateGroup1.SelectedValue;
                m_dtTable.Rows[0][ProductTable.ProdCateCode3] = cmbProdCateGroup2.SelectedValue;
                m_dtTable.Rows[0][ProductTable.MakerCode] = cmbMaker.SelectedValue;
                // 자동처리 여부는 스키마 기본값(1)대로
                m_dtTable.Rows[0][ProductTable.boru_saleauto] = true;
                m_dtTable.Rows[0][ProductTable.boru_buyauto] = true;
                m_dtTable.Rows[0][ProductTable.box_saleauto] = true;
                m_dtTable.Rows[0][ProductTable.box_buyauto] = true;
                if (GVar.ConfigDB.AddonProductSet || GVar.ConfigDB.AddonMarsaYn)
                {
                    m_dtTable.Rows[0][ProductTable.set_saleauto] = true;
                    m_dtTable.Rows[0][ProductTable.set_buyauto] = true;
                }

                if (m_iMode == 1)
                    m_dtTable.Rows[0][ProductTable.SetYn] = 1;
                else
                    m_dtTable.Rows[0][ProductTable.SetYn] = 2;

                m_dtTable.Rows[0][ProductTable.AcntCodeSale] = "40100";
                m_dtTable.Rows[0][ProductTable.AcntCodeBuy] = "14600";
                m_dtTable.Rows[0][ProductTable.AcntNameSale] = Properties.Resources.Str05952;
                m_dtTable.Rows[0][ProductTable.AcntNameBuy] = Properties.Resources.Str01433;
                m_dtTable.Rows[0][ProductTable.acnt_tax_non] = 0;

                if (m_bJejoOptionYn == true)
                {
                    m_dtTable.Rows[0][ProductTable.prod_type] = cmbProdType.SelectedValue;
                }

                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    m_dtTable.Rows[0][ProductTable.marsa_prod_part] = cmbBramezaProdPart.SelectedValue;
                }

                m_dtTable.Rows[0].AcceptChanges();

                this.txtName.Text = m_dtTable.Rows[0]["name"].ToString();

                m_bTouch = false;
                m_bBuyTouch = false;
                m_bLoadTouch = false;


                if (!this.RefreshData())
                {
                    this.Close();
                    return;
                }
                #endregion

            }

            txtName.Focus();
        }
    }
}

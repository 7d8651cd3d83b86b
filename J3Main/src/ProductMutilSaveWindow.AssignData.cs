/*
 * Copies the edits made in the multi-save window into the first row of m_dtTable. Every field is
 * paired with a selection checkbox, and a value is written through TableBase.ChangedAssign only
 * when its checkbox is ticked. Some groups are also gated by license or configuration addon flags,
 * or by the window's own m_bAllalorOptionYn, m_bSetYn and IsOnlySet state. Prices are taken from
 * the input, or derived with CalcPrcie from a chosen price column and a percentage, or for set
 * goods summed from the child rows in m_dtChildProdTable. The steps run in a fixed order, so a
 * later step can overwrite or read a value set by an earlier one.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Net.Mail;
using System.Net.Sockets;
using System.Web;
using DevExpress.Xpf.Editors;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using J3Main.Modules;
using DevExpress.XtraPrinting;
using DevExpress.XtraGrid;
using DevExpress.Xpf.Grid;
using DevExpress.XtraEditors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Printing;
using J3Main.DbObject;
using MjLib;
using DevExpress.Xpf.LayoutControl;
using System.Windows.Forms;
using MjLib.DB;

namespace J3Main
{
    /// <summary>
    /// ProductMutilSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductMutilSaveWindow : System.Windows.Window
    {
        // 자료 담기
        private bool AssignData()
        {
            // All edits go into row 0 only, so m_dtTable must already hold at least one row, or
            // this indexer throws. Any later rows are left untouched.
            DataRow drRow = m_dtTable.Rows[0];

            // Holds the row's set flag, read further down. It decides whether the set-price
            // auto-sum blocks run.
            sbyte GoodsType;

            // One scratch variable is reused for the buy, sale and base prices in turn. Each price
            // step gives it a fresh value before writing it, except where the set auto-sum blocks
            // rebuild it from zero.
            double Buyprice = 0;

            // 규격
            if (chk_Norm.IsChecked == true)
            {
                // Every block below follows the same rule. The paired chk_ box means "apply this
                // field to the row", and an unticked or null checkbox leaves the column as it was.
                TableBase.ChangedAssign(drRow, "norm", txtNorm.Text);
            }
            // 대분류
            if (chk_Prod_cate_code.IsChecked == true)
            {
                TableBase.ChangedAssign(drRow, "prod_cate_code", cmbProd_cate_code.SelectedValue);
            }
            // 중분류
            if (chk_ProdCateGroup1.IsChecked == true)
            {
                TableBase.ChangedAssign(drRow, "prod_cate_code2", (cmbProdCateGroup1).SelectedValue);
            }
            // 소분류
            if (chk_ProdCateGroup2.IsChecked == true)
            {
                TableBase.ChangedAssign(drRow, "prod_cate_code3", (cmbProdCateGroup2).SelectedValue);
            }
            // 및고
            if (chk_Remarks1.IsChecked == true)
            {
                TableBase.ChangedAssign(drRow, "remarks", txtRemarks1.Text);
            }
            // 과세
            if (chk_TaxYn.IsChecked == true)
            {
                // Stores the combo's position rather than a value, so the order of the items in
                // cmbTaxYn is the stored code. Index 0 is stored as 0, and -1 is stored when
                // nothing is selected.
                TableBase.ChangedAssign(drRow, "tax_yn", cmbTaxYn.SelectedIndex);
            }
            // 단위
            if (chk_Unit.IsChecked == true)
            {
                // ChangedAssign's boolean result gates the follow-up. The unit list is touched
                // only when this call reports true.
                if (TableBase.ChangedAssign(drRow, "unit", cmbUnit.Text))
                {
                    // 단위 추가
                    if (ProductUnitTable.UnitAdd(cmbUnit.Text))
                    {
                        // 단위 재로드
                        FillComboBoxUtil.Fill(cmbUnit, ProductTable.GetFillComboBoxDataUnit(), FillComboBoxUtil.TopItemType.NONE, cmbUnit.SelectedValue);
                    }
                }
            }

            // 포스용 상품
            if (GVar.License.IsPosLicensed == true)
            {
                if (chk_PosMain.IsChecked == true)
                {
                    // The outer chk_PosMain decides whether the field is written at all. The inner
                    // chkPosMain supplies the value, so a ticked selector with an unticked value
                    // box writes false.
                    TableBase.ChangedAssign(drRow, "pos_main_yn", chkPosMain.IsChecked); 
                }
            }
            if (GVar.ConfigDB.AddonShopManage == true) 
            {
                if (chk_ShopHidden.IsChecked == true) 
                {
                    TableBase.ChangedAssign(drRow, "shop_hidden", chkShopHidden.IsChecked);
                }
            }
            // These four exclusion flags are only offered when the window was opened with the
            // option flag set. Otherwise their selectors are ignored even if they are ticked.
            if (m_bAllalorOptionYn == true)
            {
                if (chk_UseStock.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "usestock_exc", chkUseStock.IsChecked);
                }
                if (chk_Ordersum_Except.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "ordersum_except", chkOrdersum_Except.IsChecked);
                }
                if (chk_Pinking_Except.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "pinking_except", chkPinking_Except.IsChecked);
                }
                if (chk_Ccc_except.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "ccc_except", chkCcc_except.IsChecked);
                }
            }

            if (GVar.ConfigDB.AddonMelsavia == true) 
            {
                if (chk_Nopicking.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "nopicking", chkNopicking.IsChecked);
                }
                if (chk_Pce_bcode3_qty.IsChecked == true)
                {
                    // Writes the editor's Value object as it stands, with no conversion here.
                    TableBase.ChangedAssign(drRow, "pce_bcode3_qty", txtPce_bcode3_qty.Value);
                }
                if (chk_PackageType.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "package_code", cmbPackageType.SelectedValue);
                }
            }

            if (GVar.ConfigDB.AddonWeblink == true)
            {
                if (chk_Fish_use_yn.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "fish_use_yn", chkFish_use_yn.IsChecked);
                }
            }

            if (chk_Image1.IsChecked == true)
            {
                // Image_Save_Check turns the image control into the value stored in pic1. The
                // matching m_iChangeImage slot, from index 0 up to 5 for pic1 to pic6, is written
                // next to it so that both columns change together.
                TableBase.ChangedAssign(drRow, "pic1", Image_Save_Check(img1));
                TableBase.ChangedAssign(drRow, "pic1_change", m_iChangeImage[0]);
            }
            if (chk_Image2.IsChecked == true)
            {
                TableBase.ChangedAssign(drRow, "pic2", Image_Save_Check(img2));
                TableBase.ChangedAssign(drRow, "pic2_change", m_iChangeImage[1]);
            }
            if (chk_Image3.IsChecked == true)
            {
                TableBase.ChangedAssign(drRow, "pic3", Image_Save_Check(img3));
                TableBase.ChangedAssign(drRow, "pic3_change", m_iChangeImage[2]);
            }
            if (chk_Image4.IsChecked == true)
            {
                TableBase.ChangedAssign(drRow, "pic4", Image_Save_Check(img4));
                TableBase.ChangedAssign(drRow, "pic4_change", m_iChangeImage[3]);
            }
            if (chk_Image5.IsChecked == true)
            {
                TableBase.ChangedAssign(drRow, "pic5", Image_Save_Check(img5));
                TableBase.ChangedAssign(drRow, "pic5_change", m_iChangeImage[4]);
            }
            if (chk_Image6.IsChecked == true)
            {
                TableBase.ChangedAssign(drRow, "pic6", Image_Save_Check(img6));
                TableBase.ChangedAssign(drRow, "pic6_change", m_iChangeImage[5]);
            }
            // 숨김상품
            if (chk_Hide.IsChecked == true)
            {
                TableBase.ChangedAssign(drRow, "hidden", chkHideData.IsChecked);
            }

            // Runs unconditionally, so every save stamps the row with the logged-in user's office
            // code, whatever boxes are ticked.
            TableBase.ChangedAssign(drRow, "ocode", GVar.LoginUser.OfficeCode);

            // 세트구분
            GoodsType = Convert.ToSByte(drRow["set_yn"]);

            
            // 구매단가
            if (chk_BuyPrice.IsChecked == true)
            {
                // double.Parse on the editor's text throws when the value is empty or not a number
                // in the current culture. This literal amount is used unless the percentage option
                // replaces it.
                Buyprice = double.Parse(txtBuyPrice.Value.ToString());

                if (chk_BuyPrice_Pct.IsChecked == true)
                {
                    // The percentage combo picks the price column that CalcPrcie starts from.
                    // Index 0 uses salePrice and index 1 uses buyPrice. Any other index, including
                    // -1 for no selection, falls through to basePrice.
                    if (cmb_BuyPrice_Pct.SelectedIndex == 0)
                    {
                        // The percentage text is parsed with double.Parse as well, so an empty box
                        // throws here instead of being treated as zero.
                        Buyprice = CalcPrcie(double.Parse(drRow["salePrice"].ToString()), double.Parse(txtBuyPrice_Pct.Text.ToString()));
                    }
                    else if (cmb_BuyPrice_Pct.SelectedIndex == 1)
                    {
                        Buyprice = CalcPrcie(double.Parse(drRow["buyPrice"].ToString()), double.Parse(txtBuyPrice_Pct.Text.ToString()));
                    }
                    else
                    {
                        Buyprice = CalcPrcie(double.Parse(drRow["basePrice"].ToString()), double.Parse(txtBuyPrice_Pct.Text.ToString()));
                    }
                }

                // This is written before the set auto-sum block, so for an auto-priced set the buy
                // price typed or computed here can be replaced just below.
                TableBase.ChangedAssign(drRow, "buyPrice", Buyprice);
            }

            // The auto-sum applies only to set goods with set_yn equal to 1. One of the two
            // set-related addon flags must be on, and the window must be in IsOnlySet mode.
            if (GoodsType == 1)
            {
                if (GVar.ConfigDB.AddonProductSet == true || GVar.ConfigDB.AddonMarsaYn == true)
                {
                    if (IsOnlySet)
                    {
                        if (chkBuyAuto.IsChecked == true)
                        {
                            // Stores whether the "auto" radio is chosen. The flag is written even
                            // when the child rows are missing and no sum is computed.
                            TableBase.ChangedAssign(drRow, "set_buyauto", this.rbBuyAutoY.IsChecked == true);
                            if (this.rbBuyAutoY.IsChecked == true)
                            {
                                // The sum is computed only when child rows exist. With a null or
                                // empty table, buyPrice keeps whatever was written above.
                                if (m_dtChildProdTable != null)
                                {
                                    if (m_dtChildProdTable.Rows.Count > 0)
                                    {
                                        Buyprice = 0;
                                        foreach (DataRow drPro in m_dtChildProdTable.Rows)
                                        {
                                            // Each child adds quantity times unit buy price. For
                                            // example, children (2 × 1500) and (3 × 400) give 3000
                                            // + 1200 = 4200. GMod.ConvertToDouble is used for both
                                            // columns rather than a cast.
                                            Buyprice += GMod.ConvertToDouble(drPro["child_qty"]) * GMod.ConvertToDouble(drPro["buyprice"]);
                                        }
                                        TableBase.ChangedAssign(drRow, "buyPrice", Buyprice);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // 판매단가
            if (chk_SalePrice.IsChecked == true)
            {
                // The sale step reuses the same variable. It is given a fresh value here, so
                // nothing carries over from the buy price.
                Buyprice = double.Parse(txtSalePrice.Value.ToString());
                if (chk_SalePrice_Pct.IsChecked == true)
                {
                    if (cmb_SalePrice_Pct.SelectedIndex == 0)
                    {
                        Buyprice = CalcPrcie(double.Parse(drRow["salePrice"].ToString()), double.Parse(txtSalePrice_Pct.Text.ToString()));
                    }
                    else if (cmb_SalePrice_Pct.SelectedIndex == 1)
                    {
                        // Index 1 bases the sale price on the row's buyPrice as it stands at this
                        // point, which comes after the buy-price and buy auto-sum steps above.
                        Buyprice = CalcPrcie(double.Parse(drRow["buyPrice"].ToString()), double.Parse(txtSalePrice_Pct.Text.ToString()));
                    }
                    else
                    {
                        Buyprice = CalcPrcie(double.Parse(drRow["basePrice"].ToString()), double.Parse(txtSalePrice_Pct.Text.ToString()));
                    }
                }
                TableBase.ChangedAssign(drRow, "salePrice", Buyprice);
            }

            if (GoodsType == 1)
            {
                if (GVar.ConfigDB.AddonProductSet == true || GVar.ConfigDB.AddonMarsaYn == true)
                {
                    if (IsOnlySet)
                    {
                        if (chkSaleAuto.IsChecked == true)
                        {
                            // The sale auto flag is stored the same way as the buy flag, from the
                            // "auto" radio in the sale group.
                            TableBase.ChangedAssign(drRow, "set_saleauto", this.rbSaleAutoY.IsChecked == true);
                            if (this.rbSaleAutoY.IsChecked == true)
                            {
                                if (m_dtChildProdTable != null)
                                {
                                    if (m_dtChildProdTable.Rows.Count > 0)
                                    {
                                        Buyprice = 0;
                                        foreach (DataRow drPro in m_dtChildProdTable.Rows)
                                        {
                                            // Sums quantity × child sale price the same way as the
                                            // buy total. For example, (2 × 2000) + (1 × 500) gives
                                            // 4500.
                                            Buyprice += GMod.ConvertToDouble(drPro["child_qty"]) * GMod.ConvertToDouble(drPro["saleprice"]);
                                        }
                                    }
                                }

                                TableBase.ChangedAssign(drRow, "salePrice", Buyprice);
                            }
                        }
                    }
                }
            }

            // 포인트율
            if (chk_Point.IsChecked == true)
            {
                // Point rate and the user-defined fields are written as raw text. Any conversion
                // to the column type is left to ChangedAssign and the table.
                TableBase.ChangedAssign(drRow, "pointrate", txtPointRate.Text);
            }
            // 제조사
            if (chk_Maker.IsChecked == true)
            {
                TableBase.ChangedAssign(drRow, "maker_code", (cmbMaker).SelectedValue);
            }
            // 사용자설정
            if (chk_UserDefine1.IsChecked == true)
            {
                TableBase.ChangedAssign(drRow, "user_define1", txtUserDefine1.Text);
            }
            if (chk_UserDefine2.IsChecked == true)
            {
                TableBase.ChangedAssign(drRow, "user_define2", txtUserDefine2.Text);
            }
            if (chk_UserDefine3.IsChecked == true)
            {
                TableBase.ChangedAssign(drRow, "user_define3", txtUserDefine3.Text);
            }
            if (chk_UserDefine4.IsChecked == true)
            {
                TableBase.ChangedAssign(drRow, "user_define4", txtUserDefine4.Text);
            }
            if (chk_UserDefine5.IsChecked == true)
            {
                TableBase.ChangedAssign(drRow, "user_define5", txtUserDefine5.Text);
            }
            if (chk_UserDefine6.IsChecked == true)
            {
                TableBase.ChangedAssign(drRow, "user_define6", txtUserDefine6.Text);
            }
            if (chk_UserDefine7.IsChecked == true)
            {
                TableBase.ChangedAssign(drRow, "user_define7", txtUserDefine7.Text);
            }
            if (chk_UserDefine8.IsChecked == true)
            {
                TableBase.ChangedAssign(drRow, "user_define8", txtUserDefine8.Text);
            }
            if (chk_UserDefine9.IsChecked == true)
            {
                TableBase.ChangedAssign(drRow, "user_define9", txtUserDefine9.Text);
            }
            if (chk_UserDefine10.IsChecked == true)
            {
                TableBase.ChangedAssign(drRow, "user_define10", txtUserDefine10.Text);
            }

            // 이오더 자료
            if (chk_Eord.IsChecked == true)
            {
                // The single chk_Eord selector applies all four online-order flags at once. They
                // cannot be applied one by one.
                TableBase.ChangedAssign(drRow, "eord_hidden", chkEord_hidden.IsChecked);
                TableBase.ChangedAssign(drRow, "eord_Stop_yn", chkEord_Stop_yn.IsChecked);
                TableBase.ChangedAssign(drRow, "eord_Infinite_stock", chkEord_infinite_Stock.IsChecked);
                TableBase.ChangedAssign(drRow, "eord_is_box_only_ord", chkEord_IsBoxOnlyOrd.IsChecked);
            }
            
            // 품절사유
            if (chk_Eord_stop_reason.IsChecked == true)
            {
                TableBase.ChangedAssign(drRow, "eord_stop_reason", txtEord_stop_reason.Text);
            }

            // This block runs when the addon flag is on, or when the connection's database user
            // matches one fixed name.
            if(GVar.ConfigDB.AddonBrinelix1937Yn || GVar.Db.DbUser == "sampleuser01")
            {
                // 온라인상품주문 제한한시간 사용여부
                if (chkOrderTimeYn.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "online_prod_ordertime_yn", chkOrderTimeYnUse.IsChecked);
                }
                // 온라인 주문 제한시간
                if (chkOrderTime.IsChecked == true)
                {
                    // The limit is stored as one string, with the start and end text joined by
                    // "~". For example, "09:00" and "18:00" give "09:00~18:00". The two parts are
                    // not validated.
                    TableBase.ChangedAssign(drRow, "online_prod_ordertime", txtOrderStart.Text.ToString() + "~" + txtOrderEnd.Text.ToString());
                }
            }

            // The fields in this block are applied only when m_bSetYn is false.
            if (m_bSetYn == false)
            {
                // 공급단가
                if (chk_BasePirce.IsChecked == true)
                {
                    Buyprice = double.Parse(txtBasePirce.Value.ToString());
                    if (chk_BasePrice_Pct.IsChecked == true)
                    {
                        // The base-price percentage always starts from the row's current
                        // basePrice. There is no column choice here, unlike the buy and sale price
                        // steps.
                        Buyprice = CalcPrcie(double.Parse(drRow["basePrice"].ToString()), double.Parse(txtBasePrice_Pct.Text.ToString()));
                    }
                    TableBase.ChangedAssign(drRow, "basePrice", Buyprice);
                }

                // 직원코드
                if (chk_Employees.IsChecked == true)
                {
                    // A chosen employee stores its code string. An empty picker stores the integer
                    // 0 in sale_charge_code.
                    if (fbEmployees.Code != "")
                    {
                        TableBase.ChangedAssign(drRow, "sale_charge_code", fbEmployees.Code);
                    }
                    else
                    {
                        TableBase.ChangedAssign(drRow, "sale_charge_code", 0); 
                    }
                }

                

                // 거래처
                if (chk_Cust.IsChecked == true)
                {
                    // With m_bBuyTouch set, the supplier code is taken from the purchase grid.
                    // Otherwise the only action is clearing it, when the delete box is ticked.
                    if (m_bBuyTouch == true)
                    {
                        if (m_dtTable_Product_Buy != null)
                        {
                            // With more than one purchase row, the code comes from the grid. A
                            // null table, or one with a single row or none, stores "0".
                            if(m_dtTable_Product_Buy.Rows.Count  > 1)
                            {
                                for (int i = 0; i < m_dtTable_Product_Buy.Rows.Count; i++)
                                {
                                    DataRow row = m_dtTable_Product_Buy.Rows[i];
                                    // Rows whose ccode is -1 are skipped. The direct casts require
                                    // ccode to be an int and main_yn to be a bool, or they throw.
                                    if((int)row["ccode"] != -1)
                                    {
                                        if ((bool)row["main_yn"])
                                        {
                                            // This is written for every row marked main_yn, so
                                            // when several rows are marked, the last one in the
                                            // table wins.
                                            TableBase.ChangedAssign(drRow, "cust_buy_code_d", (row["ccode"]).ToString());
                                        }
                                    }
                                }
                            }
                            else
                            {
                                TableBase.ChangedAssign(drRow, "cust_buy_code_d", "0");
                            }
                        }
                        else
                        {
                            TableBase.ChangedAssign(drRow, "cust_buy_code_d", "0");
                        }
                    }
                    else
                    {
                        if (chk_Cust_Delete.IsChecked == true)
                        {
                            TableBase.ChangedAssign(drRow, "cust_buy_code_d", "0");
                        }
                    }
                }
                
                // 무게
                if (chk_Prod_wt.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "prod_wt", txtProd_wt.Value);
                }

                // 색상명칭
                if (chk_Color_name.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "color_name", txtColor_name.Text);
                }
                // 색상코드
                if (chk_Color_code.IsChecked == true)
                {
                    // BitConverter.ToInt32 reads the bytes in machine order. On little-endian
                    // hardware alpha becomes the lowest byte. For example, opaque red (A=255,
                    // R=255, G=0, B=0) gives the bytes FF FF 00 00, which read as 0x0000FFFF, or
                    // 65535.
                    int iColr = System.BitConverter.ToInt32(new byte[] { pceColer_code.Color.A, pceColer_code.Color.R, pceColer_code.Color.G, pceColer_code.Color.B }, 0);

                    TableBase.ChangedAssign(drRow, "color_code", iColr);
                }
                // 재고관리용상품
                if (chk_Stock.IsChecked == true)
                {
                    // Stores the state of the "yes" radio, so choosing the other radio writes
                    // false.
                    TableBase.ChangedAssign(drRow, "stock_mng_yn", radStock_mng_y.IsChecked);
                }
                // 총낱개소개수
                if (chk_Packqty.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "packqty", txtPackqty.Value);
                }
                // 총그릇소개수
                if (chk_Bowlpackqty.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "bowlpackqty", txtBowlpackqty.Value);
                }
                // 매입계정
                if (chk_BuyAcntCode.IsChecked == true)
                {
                    if (fbBuyAcntCode.Code == "")
                    {
                        // An empty account picker stores the fixed code "14600" instead of leaving
                        // the column blank.
                        TableBase.ChangedAssign(drRow, "acnt_code_buy", "14600");
                    }
                    else
                    {
                        TableBase.ChangedAssign(drRow, "acnt_code_buy", fbBuyAcntCode.Code);
                    }
                }
                // 매출계정
                if (chk_SaleAcntCode.IsChecked == true)
                {
                    if (fbSaleAcntCode.Code == "")
                    {
                        // An empty sales account picker falls back to the fixed code "40100" in
                        // the same way.
                        TableBase.ChangedAssign(drRow, "acnt_code_sale", "40100");
                    }
                    else
                    {
                        TableBase.ChangedAssign(drRow, "acnt_code_sale", fbSaleAcntCode.Code);
                    }
                }
                // 과세전용
                if (chk_acnt_tax_non.IsChecked == true)
                {
                    // Maps the checkbox to an integer. Only an explicit false gives 0, so both
                    // true and an indeterminate null give 1.
                    TableBase.ChangedAssign(drRow, "acnt_tax_non", (chkacnt_tax_non.IsChecked == false ? 0 : 1));
                }
                // 세금포함사용
                if (chk_Stockuseup.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "stockuseup", txtStockuseup.Value);
                }
                // 바코드1
                if (chk_SPce_bcode1.IsChecked == true)
                {
                    // The barcode selectors do not take input. Ticking one clears that barcode
                    // column to an empty string.
                    TableBase.ChangedAssign(drRow, "pce_bcode1", "");
                }
                // 바코드2
                if (chk_SPce_bcode2.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "pce_bcode2", "");
                }
                // 바코드3
                if (chk_SPce_bcode3.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "pce_bcode3", "");
                }
                // 바코드4
                if (chk_SPce_bcode4.IsChecked == true)
                {
                    // Selectors 4 to 6 map to the box barcode columns box_bcode1 to box_bcode3,
                    // not to pce_bcode columns.
                    TableBase.ChangedAssign(drRow, "box_bcode1", "");
                }
                // 바코드5
                if (chk_SPce_bcode5.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "box_bcode2", "");
                }
                // 바코드6
                if (chk_SPce_bcode6.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "box_bcode3", "");
                }
            }

            // CST 자료-----------------------------------------------
            if (GVar.ConfigDB.AddonBritetiaCST == true)
            {
                if (chk_cst_mix.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "cst_mix", txtcst_mix.Text);
                }
                if (chk_cst_mix_color.IsChecked == true)
                {
                    // Uses the same ARGB byte packing as color_code above, so both color columns
                    // share one integer layout.
                    int iColr = System.BitConverter.ToInt32(new byte[] { pcecst_mix_color.Color.A, pcecst_mix_color.Color.R, pcecst_mix_color.Color.G, pcecst_mix_color.Color.B }, 0);

                    TableBase.ChangedAssign(drRow, "cst_mix_color", iColr);
                }
                if (chk_cst_min_safe_qty.IsChecked == true)
                {
                    // These numeric fields are passed as raw text. Any parse failure surfaces
                    // inside ChangedAssign or the DataRow, not here.
                    TableBase.ChangedAssign(drRow, "cst_min_safe_qty", txtcst_min_safe_qty.Text);
                }
                if (chk_cst_max_safe_qty.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "cst_max_safe_qty", txtcst_max_safe_qty.Text);
                }
                if (chk_cst_angle_norm.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "cst_angle_norm", txtcst_angle_norm.Text);
                }
                if (chk_cst_angle_qty.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "cst_angle_qty", txtcst_angle_qty.Text);
                }
                if (chk_cst_angle_per_qty.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "cst_angle_per_qty", txtcst_angle_per_qty.Text);
                }
                if (chk_cst_pack_qty.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "cst_pack_qty", txtcst_pack_qty.Text);
                }
                if (chk_cst_pack_box_qty.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "cst_pack_box_qty", txtcst_pack_box_qty.Text);
                }
                if (chk_cst_cycle_time.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "cst_cycle_time", txtcst_cycle_time.Text);
                }
                if (chk_cst_cycle_rate.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "cst_cycle_rate", txtcst_cycle_rate.Text);
                }
                if (chk_cst_produce_yn.IsChecked == true)
                {
                    // The three yes/no fields in this group are stored as the strings "1" and "0".
                    // An unchecked or null checkbox stores "0".
                    if (chkcst_produce_yn.IsChecked == true)
                    {
                        TableBase.ChangedAssign(drRow, "cst_produce_yn", "1");
                    }
                    else
                    {
                        TableBase.ChangedAssign(drRow, "cst_produce_yn", "0");
                    }
                }
                if (chk_cst_cutting_yn.IsChecked == true)
                {
                    if (chkcst_cutting_yn.IsChecked == true)
                    {
                        TableBase.ChangedAssign(drRow, "cst_cutting_yn", "1");
                    }
                    else
                    {
                        TableBase.ChangedAssign(drRow, "cst_cutting_yn", "0");
                    }
                }
                if (chk_cst_oneshot_yn.IsChecked == true)
                {
                    if (chkcst_oneshot_yn.IsChecked == true)
                    {
                        TableBase.ChangedAssign(drRow, "cst_oneshot_yn", "1");
                    }
                    else
                    {
                        TableBase.ChangedAssign(drRow, "cst_oneshot_yn", "0");
                    }
                }
            }
            // -------------------------------------------------------

            if (GVar.ConfigDB.AddonExpriation == true)
            {
                if (chk_Expriation_yn.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "expriation_yn", chkExpriation_yn.IsChecked);
                }
                if (chk_Expriation_type.IsChecked == true)
                {
                    // Stores whether the second type radio is selected, so the first type is saved
                    // as false.
                    TableBase.ChangedAssign(drRow, "expriation_type", radExpriation_type2.IsChecked);
                }
                if (chk_Expriation_day.IsChecked == true)
                {
                    // The day count is passed as text, with no range check here.
                    TableBase.ChangedAssign(drRow, "expriation_day", txtExpriation_day.Text);
                }
            }

            if (GVar.ConfigDB.AddonLotManage == true)
            {
                if (chk_LotCode_yn.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "mj_lot_yn", chkLotCode_yn.IsChecked);
                }
            }

            if (GVar.ConfigDB.AddonSysaroPro == true)
            {
                if (chk_ProdType.IsChecked == true)
                {
                    // Stores the combo's SelectedValue, which is null when nothing is selected.
                    TableBase.ChangedAssign(drRow, "prod_type", cmbProdType.SelectedValue);
                }
            }
            
            if (chk_Code2.IsChecked == true)
            {
                TableBase.ChangedAssign(drRow, "code2", txtCode2.Text);
            }

            if (GVar.ConfigDB.AddonBrinelix1937Yn == true)
            {
                if (chk_BrinelixMiscMast.IsChecked == true)
                {
                    // The category columns take the combo's display text, not its SelectedValue.
                    TableBase.ChangedAssign(drRow, "mainCategory", cmbBrinelixMiscMast.Text);
                }
                if (chk_BrinelixMiscDet.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "subCategory", cmbBrinelixMiscDet.Text);
                }
            }

            if (GVar.ConfigDB.AddonZalletra563Yn == true)
            {
                if (chk_Zalletra_del_type.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "zalletra_del_type", chkZalletra_del_type.IsChecked);
                }
                if (chk_Zalletra_prod_volume.IsChecked == true)
                {
                    // Volume and freezing price are written as the editors' Value objects, with no
                    // conversion.
                    TableBase.ChangedAssign(drRow, "zalletra_prod_volume", txtZalletra_prod_volume.Value);
                }
                if (chk_Zalletra_freeze_type.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "zalletra_freeze_type", chkZalletra_freeze_type.IsChecked);
                }
                if (chk_Zalletra_freeze_price.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "zalletra_freeze_price", txtZalletra_freeze_price.Value);
                }
            }

            if (GVar.ConfigDB.AddonMarsaYn == true)
            {
                if (chk_BramezaProdPart.IsChecked == true)
                {
                    TableBase.ChangedAssign(drRow, "brameza_prod_part", cmbBramezaProdPart.SelectedValue);
                }
            }

            if (chk_Name.IsChecked == true)
            {
                // The name is written as typed, with no trimming or empty check, so a ticked
                // selector with an empty box writes an empty name.
                TableBase.ChangedAssign(drRow, "name", txtName.Text);
            }
            if (chk_OrderMaxQty.IsChecked == true)
            {
                // The order quantity limits are written as the editors' Value objects. Nothing
                // here checks that the minimum stays below the maximum.
                TableBase.ChangedAssign(drRow, "ordmaxqty", (txtOrderMaxQty.Value));
            }
            if (chk_OrderMinQty.IsChecked == true)
            {
                TableBase.ChangedAssign(drRow, "ordminqty", txtOrderMinQty.Value);
            }

            // The method has no false path. Any failure along the way shows up as an exception
            // thrown from one of the calls above.
            return true;
        }
    }
}

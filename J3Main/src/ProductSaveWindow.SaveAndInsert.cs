/*
 * Runs the product window's save button: it checks the form, writes the main product row in add,
 * edit or copy mode, then saves the related tables and either closes the dialog or resets the form
 * for another new entry. btnSave_Click drives the whole process. IsValid decides whether anything
 * may be written. DbInsert or DbUpdate stores m_dtTable's single row, and every later step relies
 * on Code, which DbInsert sets from that row. With norm-group bulk add on, the loop body saves one
 * product per pass until IsNormGroupProductMoreAdd returns false. ContinueAddNew resets the table
 * fields and the identifier fields so the open window can take the next product.
 */
using DevExpress.Data;
using DevExpress.Xpf.Editors;
using J3Main.DbObject;
using J3Main.BaseClasses;
using J3Main.Modules;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Data;
using System.Linq;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Resources;
using System.Windows.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MjWpfForms.ZipCode;
using DevExpress.Xpf.Grid;
using MjLib.Email;
using System.Net.Http;
using WpfAnimatedGif;
using Oracle.ManagedDataAccess.Client;

namespace J3Main
{
    /// <summary>
    /// ProductSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductSaveWindow : Window
    {
        /// <summary>
        /// The main save path: the main row is written first, then the dependent tables that need
        /// its Code. Only a full success sets DialogResult to true or calls ContinueAddNew; every
        /// early return keeps the window open with its data.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Focus moves to the button before anything is read. This makes a still-focused editor
            // lose focus, so a binding that updates on lost focus commits its value before
            // AssignData and IsValid read the form.
            if (!btnSave.IsFocused)
            {
                btnSave.Focus();
            }

            // In edit mode the dev_admin database user may not save a product whose code is 100 or
            // less. For example, code 87 shows Str05102 and stops, while code 101 goes on.
            if ((m_saveMode == SaveMode.EDIT) && (GVar.Db.DbUser == "dev_admin") &&
                ((int)m_dtTable.Rows[0]["code"] <= 100))
            {
                MsgBox.ShowInformation(this, J3Main.Properties.Resources.Str05102,
                    GMod.GetApplicationProductName());
                return;
            }

            // PackQtyCheck runs once, before the loop, so a false result stops the save before any
            // code is fetched or any row is written.
            if (!PackQtyCheck())
                return;

            // The body runs once in the normal case. When AddonNormGroupManage is on, the mode is
            // ADDNEW and chkUseNormGroupAdd is checked, the loop repeats while
            // IsNormGroupProductMoreAdd returns true, and each pass saves one more product.
            do
            {

                // This same three-part condition marks bulk norm-group mode throughout the loop.
                // Every failure exit after this point calls NormGroupProductAddClear in that mode
                // before it returns.
                if (GVar.ConfigDB.AddonNormGroupManage && m_saveMode == SaveMode.ADDNEW && (bool)chkUseNormGroupAdd.IsChecked == true)
                {
                    if (InitNormGroupAdd())
                    {
                        UpdateNormGroupProduct();
                    }
                    else
                    {
                        // If InitNormGroupAdd fails, the method returns without calling
                        // NormGroupProductAddClear, because no pass has started yet.
                        return;
                    }
                    
                }
                // These run on every pass, before AssignData copies the form into m_dtTable, so
                // each product in a bulk run goes through them again.
                GetNextCode1();
                GetNextBcode();
                
                // If AssignData cannot fill the row, nothing has been written yet; the norm-group
                // state is cleared and the save stops.
                if (!AssignData())
                {
                    if (GVar.ConfigDB.AddonNormGroupManage && m_saveMode == SaveMode.ADDNEW && (bool)chkUseNormGroupAdd.IsChecked == true)
                    {
                        NormGroupProductAddClear();

                    }
                    return;

                }


                // IsValid shows its own message and focus, so this exit only clears the bulk
                // state.
                if (!IsValid())
                {
                    if (GVar.ConfigDB.AddonNormGroupManage && m_saveMode == SaveMode.ADDNEW && (bool)chkUseNormGroupAdd.IsChecked == true)
                    {
                        NormGroupProductAddClear();

                    }
                    return;
                }

                // With the UDI add-on on and a code entered, the lookup must have run
                // (m_IsRenlevikChk) before saving. An empty code skips this check.
                if (GVar.ConfigDB.AddonRenlevik && !txtRenlevik.Text.Equals("") &&!m_IsRenlevikChk)
                {
                    if (GVar.ConfigDB.AddonNormGroupManage && m_saveMode == SaveMode.ADDNEW && (bool)chkUseNormGroupAdd.IsChecked == true)
                    {
                        NormGroupProductAddClear();

                    }
                    MessageBox.Show("UDI조회를 진행 후 저장해주세요.");
                    return;

                }

                // bRet carries only the result of the main-row write. Its false value leads to the
                // single MSG_SAVE_FAIL message below.
                bool bRet = false;
                Cursor = Cursors.Wait;
                // ADDNEW and COPY both go through DbInsert. Only ADDNEW and EDIT handle the shop
                // row here; for COPY, DbInsert inserts the shop row itself.
                switch (m_saveMode)
                {
                    case SaveMode.ADDNEW:
                        bRet = DbInsert();
                        if (GVar.ConfigDB.AddonShopManage && bRet)
                        {
                            // The shop row gets the new product's Code, which DbInsert has just
                            // read back from the inserted row. This step must come after a
                            // successful insert.
                            TableBase.ChangedAssign(m_dtTable_Product_Shop.Rows[0], "pcode", Code);
                            m_dbObject_Product_Shop.InsertRow(m_dtTable_Product_Shop.Rows[0], false);
                        }
                        break;
                    case SaveMode.EDIT:
                        bRet = DbUpdate();
                        if (GVar.ConfigDB.AddonShopManage && bRet)
                        {
                            // m_ShopSaveMode decides whether an edited product gets a new shop row
                            // inserted or its existing shop row updated.
                            if (m_ShopSaveMode == SaveMode.ADDNEW)
                            {
                                TableBase.ChangedAssign(m_dtTable_Product_Shop.Rows[0], "pcode", Code);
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
                    if (GVar.ConfigDB.AddonNormGroupManage && m_saveMode == SaveMode.ADDNEW && (bool)chkUseNormGroupAdd.IsChecked == true)
                    {
                        NormGroupProductAddClear();

                    }
                    Cursor = Cursors.Arrow;
                    MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }
                // For AddonBrinelix1937Yn or the sample_user database user, an edited product
                // calls SetOnlineProd only when the order-time checkbox or either time text
                // differs from the saved _bOrderTimeChecked, _sOrderStart and _sOrderEnd values.
                // For example, changing the end time from 24:00 to 22:00 triggers it; saving with
                // no change does not.
                if (GVar.ConfigDB.AddonBrinelix1937Yn || GVar.Db.DbUser == "sample_user")
                {
                    if (m_saveMode == SaveMode.EDIT)
                    {
                        if (_bOrderTimeChecked != (bool)chkOrderTime.IsChecked || _sOrderStart != txtOrderStart.Text || _sOrderEnd != txtOrderEnd.Text)
                        {
                            SetOnlineProd();
                        }
                    }
                    
                }
                // SaveBoru and then SaveBox run only after the main row exists. A false from
                // either one ends the save, with no extra message from this method.
                if (!SaveBoru())
                {
                    if (GVar.ConfigDB.AddonNormGroupManage && m_saveMode == SaveMode.ADDNEW && (bool)chkUseNormGroupAdd.IsChecked == true)
                    {
                        NormGroupProductAddClear();

                    }
                    return;
                }
                    

                if (!SaveBox())
                {
                    if (GVar.ConfigDB.AddonNormGroupManage && m_saveMode == SaveMode.ADDNEW && (bool)chkUseNormGroupAdd.IsChecked == true)
                    {
                        NormGroupProductAddClear();

                    }
                    return;
                }
                    

                // Buy and sale multiple prices are written only for new and copied products; edits
                // skip them here.
                if (m_saveMode == SaveMode.ADDNEW || m_saveMode == SaveMode.COPY)
                {
                    SaveBuyMutilPrice();
                    SaveSaleMutilPrice();
                }

                // CallerHandler is told the current Code and mode after each saved product, so in
                // a bulk run it fires once per generated product.
                if (CallerHandler != null)
                {
                    CallerHandler(Code, m_saveMode);
                }

            } while (GVar.ConfigDB.AddonNormGroupManage && m_saveMode == SaveMode.ADDNEW && (bool)chkUseNormGroupAdd.IsChecked == true && IsNormGroupProductMoreAdd());

            // The product link is written once, after the loop. Insert or update is chosen by the
            // window's save mode, and the step runs only when IsValid or an edit marked the link
            // as changed.
            if (GVar.ConfigDB.AddonMarsaYn && m_IsProdLinkChanged)
            {
                AssignData_LinkPcode();

                switch (m_saveMode)
                {
                    case SaveMode.ADDNEW:
                        DbInsertProdLink(m_dtTable_ProdLink.Rows[0]);
                        break;
                    case SaveMode.EDIT:
                        DbUpdateProdLink(m_dtTable_ProdLink.Rows[0]);
                        break;
                    case SaveMode.COPY:
                        DbInsertProdLink(m_dtTable_ProdLink.Rows[0]);
                        break;
                }
            }

            if(GVar.ConfigDB.AddonPlayAuto)
            {
                // Sync runs only when the 플레이오토연동솔루션 setting is "0", and GetValue returns "0" when
                // the setting is absent.
                if(GVar.ConfigDB.GetValue("플레이오토연동솔루션","0") == "0")
                {
                    string loadPlaceText = string.Empty;
                    if (m_dtTable_Product_Loadplace != null)
                    {
                        // The load place comes from the row with scode 1. It stays an empty string
                        // when the table is null, when no such row exists, or when its loadplace
                        // is DBNull.
                        var playAutoLoadplaceRow = m_dtTable_Product_Loadplace.Select("scode=1");
                        if (playAutoLoadplaceRow.Length > 0 && playAutoLoadplaceRow[0]["loadplace"] != System.DBNull.Value)
                        {
                            loadPlaceText = playAutoLoadplaceRow[0]["loadplace"].ToString();
                        }
                    }
                    // The row passed here is the one in m_dtTable, which holds the last product
                    // saved by the loop.
                    ModPlayAuto20.Instance.PlayAutoSkuProdSync(m_dtTable.Rows[0], loadPlaceText, false);
                }
            }

            Cursor = Cursors.Arrow;
            FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);

            // With AddonOneFood, when office 1 edits a product, the buy price in txtBuyprice is
            // pushed to every office through OfficeXProductFeeTable.
            if (GVar.ConfigDB.AddonOneFood && GVar.LoginUser.OfficeCode == 1 && m_saveMode == SaveMode.EDIT)
            {
                var prodCode = GMod.ConvertToInt(Code);
                var buyPrice = GMod.ConvertToDouble(txtBuyprice.Value);
                OfficeXProductFeeTable officeFeeTable = new OfficeXProductFeeTable(GVar.Db);
                officeFeeTable.UpdateAllOfficeBuypriceByFee(prodCode, buyPrice);
            }

            // Continue-save applies only to ADDNEW and COPY and only when IsShowContinue is true.
            // The return skips DialogResult, so the window stays open for the next product.
            if ((bool)chkContinueSave.IsChecked)
            {
                if (m_saveMode == SaveMode.ADDNEW || m_saveMode == SaveMode.COPY)
                {
                    #region Addnew 기본정보 남겨두고
                    if (IsShowContinue)
                    {
                        ContinueAddNew();
                        return;
                    }
                    #endregion //Addnew
                }
            }

            // Setting DialogResult closes a window shown with ShowDialog and gives the caller
            // true.
            this.DialogResult = true;
        }

        /// <summary>
        /// Prepares the window for another new product after a successful save. Code becomes "-1"
        /// and the per-product tables are dropped. The main row is either kept with its identifiers
        /// cleared (chkKeepData checked) or rebuilt from defaults.
        /// </summary>
        private void ContinueAddNew()
        {
            Code = "-1";



            // The per-piece, box and multiple-price tables are set to null. IsValid treats a
            // non-null Boru or Box table as a change, so a leftover table would make an unedited
            // next product look modified.
            m_dtTable_Boru = null;
            m_dtTable_Box = null;

            m_dtTable_Multprice_Buy = null;
            m_dtTable_Multprice_Sale = null;

            // Without keep-data, the buy, load-place and (with AddonZalrenex) except tables are
            // dropped and reloaded while Code is "-1". With keep-data they stay as entered.
            if (chkKeepData.IsChecked == false)
            {
                m_dtTable_Product_Buy = null;
                m_dtTable_Product_Loadplace = null;

                if (GVar.ConfigDB.AddonZalrenex)
                {
                    m_dtTable_Product_Except = null;
                }

                LoadCustBuyTable();
                LoadPplaceTable();
                
                if (GVar.ConfigDB.AddonZalrenex)
                {
                    LoadExceptTable();
                }
            }

            // Shop-manage tables are always dropped and reloaded, whether or not keep-data is
            // checked.
            if (GVar.ConfigDB.AddonShopManage)
            {
                m_dtTable_Product_Op = null;
                LoadProductOpTable();

                m_dtTable_Product_Add = null;
                LoadProductAddTable();

                LoadShopProdRelTable();

                m_dtTable_Product_Shop = null;
                LoadShopTable();
            }
            // The equipment table is only dropped here; nothing reloads it.
            if (m_bBritetiaCstYn)
            {
                m_dtTable_Product_Equip = null;
            }
            if (m_bNongga2020)
            {
                m_dtTable_Product_PriceCom = null;
                LoadProductPriceCom();
            }

            if (GVar.ConfigDB.AddonMjOpenMarket)
            {
                m_dtTable_Product_Om = null;
                LoadOmProductTable();
            }
            // The link box is emptied and m_IsProdLinkChanged is reset, so the next save does not
            // write the previous product's link unless the user sets one.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                LoadProdLink(Code);
                fbLinkPcode.SetTextCode(string.Empty, string.Empty);
                m_IsProdLinkChanged = false;
            }
            

            // Keep-data branch: the row and most entered values stay, but the code, code1/code2
            // and barcode fields are cleared so the next product gets its own identifiers. The
            // bowl barcodes are cleared only in their text boxes.
            if (GMod.ConvertToBool(chkKeepData.IsChecked))
            {
                m_dtTable.Rows[0]["code"] = DBNull.Value;
                m_dtTable.Rows[0]["code1"] = "";
                m_dtTable.Rows[0]["code2"] = "";
                m_dtTable.Rows[0]["pce_bcode1"] = "";
                m_dtTable.Rows[0]["pce_bcode2"] = "";
                m_dtTable.Rows[0]["pce_bcode3"] = "";
                m_dtTable.Rows[0]["box_bcode1"] = "";
                m_dtTable.Rows[0]["box_bcode2"] = "";
                m_dtTable.Rows[0]["box_bcode3"] = "";
                txtCode1.Text = "";
                txtCode2.Text = "";
                txtPce_bcode1.Text = "";
                txtPce_bcode2.Text = "";
                txtPce_bcode3.Text = "";
                txtBox_bcode1.Text = "";
                txtBox_bcode2.Text = "";
                txtBox_bcode3.Text = "";
                txtBowl_bcode1.Text = "";
                txtBowl_bcode2.Text = "";
                txtBowl_bcode3.Text = "";
                // With AddonAllalor, the extra barcode slots 4 to 20 for piece, box and bowl are
                // held in fields, and these are cleared too.
                if (GVar.ConfigDB.AddonAllalor)
                {
                    m_sPce_bcode4 = "";
                    m_sPce_bcode5 = "";
                    m_sPce_bcode6 = "";
                    m_sPce_bcode7 = "";
                    m_sPce_bcode8 = "";
                    m_sPce_bcode9 = "";
                    m_sPce_bcode10 = "";
                    m_sPce_bcode11 = "";
                    m_sPce_bcode12 = "";
                    m_sPce_bcode13 = "";
                    m_sPce_bcode14 = "";
                    m_sPce_bcode15 = "";
                    m_sPce_bcode16 = "";
                    m_sPce_bcode17 = "";
                    m_sPce_bcode18 = "";
                    m_sPce_bcode19 = "";
                    m_sPce_bcode20 = "";
                    m_sBox_bcode4 = "";
                    m_sBox_bcode5 = "";
                    m_sBox_bcode6 = "";
                    m_sBox_bcode7 = "";
                    m_sBox_bcode8 = "";
                    m_sBox_bcode9 = "";
                    m_sBox_bcode10 = "";
                    m_sBox_bcode11 = "";
                    m_sBox_bcode12 = "";
                    m_sBox_bcode13 = "";
                    m_sBox_bcode14 = "";
                    m_sBox_bcode15 = "";
                    m_sBox_bcode16 = "";
                    m_sBox_bcode17 = "";
                    m_sBox_bcode18 = "";
                    m_sBox_bcode19 = "";
                    m_sBox_bcode20 = "";
                    m_sBowl_bcode4 = "";
                    m_sBowl_bcode5 = "";
                    m_sBowl_bcode6 = "";
                    m_sBowl_bcode7 = "";
                    m_sBowl_bcode8 = "";
                    m_sBowl_bcode9 = "";
                    m_sBowl_bcode10 = "";
                    m_sBowl_bcode11 = "";
                    m_sBowl_bcode12 = "";
                    m_sBowl_bcode13 = "";
                    m_sBowl_bcode14 = "";
                    m_sBowl_bcode15 = "";
                    m_sBowl_bcode16 = "";
                    m_sBowl_bcode17 = "";
                    m_sBowl_bcode18 = "";
                    m_sBowl_bcode19 = "";
                    m_sBowl_bcode20 = "";
                }
                if (GVar.ConfigDB.AddonShopLinker)
                {
                    m_dtTable.Rows[0]["slinkercode"] = DBNull.Value;
                    m_dtTable.Rows[0]["code1_back"] = "";
                    m_dtTable.Rows[0]["slinkercode_back"] = DBNull.Value;
                    txtSlinkercode.Text = "";
                }
                if (GVar.ConfigDB.AddonGodo5)
                {
                    m_dtTable.Rows[0]["godo5_code"] = DBNull.Value;
                    m_dtTable.Rows[0]["godo5_code_back"] = DBNull.Value;
                    txtGodo5_code.Text = "";
                }
                // Name is set to empty, AcceptChanges makes that empty value the row's original,
                // and the shown name is then written back. As a result the row records the name as
                // a change, and every field cleared above becomes the new baseline.
                m_dtTable.Rows[0]["name"] = string.Empty;
                m_dtTable.Rows[0].AcceptChanges();
                m_dtTable.Rows[0]["name"] = txtName.Text;			/* 일단 보여주는 상품명으로 */

                // These Cafe24 clears come after AcceptChanges, so they stay as pending changes on
                // the row.
                if (GVar.ConfigDB.AddonCafe24)
                {
                    m_dtTable.Rows[0]["cafe24_code"] = DBNull.Value;
                    m_dtTable.Rows[0]["cafe24_code_back"] = DBNull.Value;
                    txtCafe24_code.Text = "";
                }
            }
            else
            {
                // Without keep-data, the row is replaced by a fresh one from m_dbObject and filled
                // with defaults. The category, maker and similar combos keep their current
                // selections.
                m_dtTable.Rows.Clear();

                // 새로운 Row를 만들어서 리턴을 하므로 리턴값은 봐줄 필요 없다.
                m_dbObject.GetNewRow(m_dtTable);

                // 그냥 default로 정보를 넣어준다.
                m_dtTable.Rows[0]["ocode"] = GVar.LoginUser.OfficeCode;

                // Cate_code of -1 means no category was passed in, so the category combo's value
                // is used instead.
                if (Cate_code != -1)
                {
                    m_dtTable.Rows[0]["prod_cate_code"] = Cate_code;
                }
                else
                {
                    m_dtTable.Rows[0]["prod_cate_code"] = cmbProd_cate_code.SelectedValue;
                }


                m_dtTable.Rows[0]["prod_cate_code2"] = cmbProdCateGroup1.SelectedValue;
                m_dtTable.Rows[0]["prod_cate_code3"] = cmbProdCateGroup2.SelectedValue;                
                m_dtTable.Rows[0]["maker_code"] = cmbMaker.SelectedValue;
                m_dtTable.Rows[0]["sale_charge_code"] = 0;
                m_dtTable.Rows[0]["sale_charge_name"] = J3Main.Properties.Resources.Str00396;
                m_dtTable.Rows[0]["stock_mng_yn"] = true;
                // 자동처리 여부는 스키마 기본값(1)대로
                m_dtTable.Rows[0]["boru_saleauto"] = true;
                m_dtTable.Rows[0]["boru_buyauto"] = true;
                m_dtTable.Rows[0]["box_saleauto"] = true;
                m_dtTable.Rows[0]["box_buyauto"] = true;
                if (GVar.ConfigDB.AddonProductSet || GVar.ConfigDB.AddonMarsaYn)
                {
                    m_dtTable.Rows[0]["set_saleauto"] = true;
                    m_dtTable.Rows[0]["set_buyauto"] = true;
                }
                // Tax default: AddonSoltelio sets tax_yn 0; otherwise it is 1.
                if (GVar.ConfigDB.AddonSoltelio)
                {
                    // The Soltelio add-on defaults new items to tax_yn 0; all others default to 1.
                    m_dtTable.Rows[0]["tax_yn"] = 0;
                }
                else
                {
                    m_dtTable.Rows[0]["tax_yn"] = 1;
                }
                m_dtTable.Rows[0]["acnt_code_sale"] = "40100";
                m_dtTable.Rows[0]["acnt_code_buy"] = "14600";
                m_dtTable.Rows[0]["acnt_name_sale"] = J3Main.Properties.Resources.Str05952;
                m_dtTable.Rows[0]["acnt_name_buy"] = J3Main.Properties.Resources.Str01433;
                if (m_bJejoOptionYn)
                {
                    m_dtTable.Rows[0]["prod_type"] = cmbProdType.SelectedValue;
                }
                if (GVar.ConfigDB.AddonBelnenor)
                {
                    m_dtTable.Rows[0]["accept_code"] = cmbAccept_code.SelectedValue;
                }
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    m_dtTable.Rows[0]["brameza_prod_part"] = cmbBramezaProdPart.SelectedValue;
                }
                // Order time is reset to unchecked, 00:00 to 24:00. This text passes the format
                // checks in IsValid.
                if (GVar.ConfigDB.AddonBrinelix1937Yn || GVar.Db.DbUser == "sample_user")
                {
                    m_dtTable.Rows[0]["online_prod_ordertime_yn"] = 0;
                    m_dtTable.Rows[0]["online_prod_ordertime"] = "";
                    chkOrderTime.IsChecked = false;
                    txtOrderStart.Text = "00:00";
                    txtOrderEnd.Text = "24:00";
                }

                m_dtTable.Rows[0].AcceptChanges();	// 처음에는 원본 버퍼, 현재 버퍼 다 보여야 하는데.. 내가 알기로는 이 루틴이 타지 않아도 일반적으로 둘다 나온다.
                // The name box is refilled from the new row, so it shows whatever name the fresh
                // row holds.
                txtName.Text = m_dtTable.Rows[0]["name"].ToString();
                // The buy and load touch flags are cleared, so IsValid does not count the reloaded
                // tables as edits.
                m_bBuyTouch = false;
                m_bLoadTouch = false;

                // The norm-group controls are reset and disabled, so the next save is a single
                // product unless the user turns bulk add on again.
                if (GVar.ConfigDB.AddonNormGroupManage && m_saveMode == SaveMode.ADDNEW)
                {
                    cmbNormGroup1.SelectedIndex = 0;
                    cmbNormGroup2.SelectedIndex = 0;
                    cmbNormGroup3.SelectedIndex = 0;

                    chkUseNormGroupAdd.IsChecked = false;
                    chkProductNameAddNorm.IsChecked = false;

                    chkProductNameAddNorm.IsEnabled = false;
                    cmbNormGroup1.IsEnabled = false;
                    cmbNormGroup2.IsEnabled = false;
                    cmbNormGroup3.IsEnabled = false;
                    cmbNormGroupItem1.IsEnabled = false;
                    cmbNormGroupItem2.IsEnabled = false;
                    cmbNormGroupItem3.IsEnabled = false;
                }

                if (GVar.ConfigDB.AddonGoldentr)
                {
                    m_dtTable.Rows[0]["cj_box_type"] = cmbCjBox.SelectedIndex;
                }
                // If RefreshData fails, the window closes instead of staying open with a
                // half-reset form.
                if (!RefreshData())
                {
                    Close();
                    return;
                }
            }

            txtName.Focus();
        }

        /// <summary>
        /// Returns whether the save may go on. Form-level checks run first, then
        /// m_dbObject.IsValidInput. An unchanged main row still passes when any related table or
        /// flag shows a change. bSkipMsg suppresses only the final LastInvalidErrMessage box.
        /// </summary>
        private bool IsValid(bool bSkipMsg = false)
        {
            if (m_saveMode == SaveMode.ADDNEW)
            {
                // A code has to be typed only when the code box is editable in add mode.
                if (txtCode.IsReadOnly == false)
                {
                    if (ControlsUtil.IsEmptyControl(txtCode, J3Main.Properties.Resources.Str00081, true))
                        return false;
                }
            }
            else if (m_saveMode == SaveMode.EDIT)
            {
                // 업데이트 모드는 유효성 검사 시 할 것이 없다.
                // 기존 버튼의 셋팅을 무시하기 위하여 else 조건을 붙여 놓는다.
            }

            // A null category stops the save here. The category value is parsed as an int for
            // SearchProdCateCode further down.
            if (cmbProd_cate_code.SelectedValue == null)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str05936, J3Main.Properties.Resources.Str01055);
                cmbProd_cate_code.Focus();
                return false;
            }

            // Order times must be exactly five characters with a colon at index 2, two integer
            // halves, an hour from 0 to 24 and a minute from 0 to 59. For example, "09:30" and
            // "24:59" pass. "9:30" fails the length check. "-1:00" passes the parse but fails the
            // hour below 0. "25:00" fails the hour above 24.
            if (GVar.ConfigDB.AddonBrinelix1937Yn || GVar.Db.DbUser == "sample_user")
            {
                int iChk = 0;
                string sMsg = string.Empty;
                sMsg = "주문시간 형식(00:00)을 맞춰주시기 바랍니다.";

                if (txtOrderStart.Text.Length != 5 || txtOrderEnd.Text.Length != 5)
                {
                    MessageBox.Show(sMsg);
                    return false;
                }
                if (txtOrderStart.Text.Substring(2, 1) != ":" || txtOrderEnd.Text.Substring(2, 1) != ":")
                {
                    MessageBox.Show(sMsg);
                    return false;
                }
                if (!int.TryParse(txtOrderStart.Text.Split(':')[0], out iChk))
                {
                    MessageBox.Show(sMsg);
                    return false;
                }
                if (!int.TryParse(txtOrderStart.Text.Split(':')[1], out iChk))
                {
                    MessageBox.Show(sMsg);
                    return false;
                }
                if (!int.TryParse(txtOrderEnd.Text.Split(':')[0], out iChk))
                {
                    MessageBox.Show(sMsg);
                    return false;
                }
                if (!int.TryParse(txtOrderEnd.Text.Split(':')[1], out iChk))
                {
                    MessageBox.Show(sMsg);
                    return false;
                }
                if (Convert.ToInt32(txtOrderStart.Text.Split(':')[0]) > 24 ||
                    Convert.ToInt32(txtOrderStart.Text.Split(':')[1]) > 59 ||
                    Convert.ToInt32(txtOrderStart.Text.Split(':')[0]) < 0 ||
                    Convert.ToInt32(txtOrderStart.Text.Split(':')[1]) < 0)
                {
                    MessageBox.Show(sMsg);
                    return false;
                }
                if (Convert.ToInt32(txtOrderEnd.Text.Split(':')[0]) > 24 ||
                    Convert.ToInt32(txtOrderEnd.Text.Split(':')[1]) > 59 ||
                    Convert.ToInt32(txtOrderEnd.Text.Split(':')[0]) < 0 ||
                    Convert.ToInt32(txtOrderEnd.Text.Split(':')[1]) < 0)
                {
                    MessageBox.Show(sMsg);
                    return false;
                }
            }

            if (!SearchProdCateCode(int.Parse(cmbProd_cate_code.SelectedValue.ToString())))
            {
                cmbProd_cate_code.Focus();
                return false;
            }

            // Min and max order quantities are compared only when both are nonzero, and a min
            // equal to or above the max is rejected. For example, min 10 with max 10 fails, and
            // min 0 with max 5 skips the check. Any exception while parsing skips the comparison.
            try
            {
                double decMaxQty = 0;
                double decMinQty = 0;

                if (!string.IsNullOrEmpty(txtOrderMaxQty.Value.ToString()))
                    decMaxQty = double.Parse(txtOrderMaxQty.Value.ToString());
                if (!string.IsNullOrEmpty(txtOrderMinQty.Value.ToString()))
                    decMinQty = double.Parse(txtOrderMinQty.Value.ToString());
                

                if (decMaxQty != 0 && decMinQty != 0)
                {
                    if (decMinQty >= decMaxQty)
                    {
                        MsgBox.ShowError("주문최소수량은 주문최대수량을 넘을 수 없습니다.", GMod.GetApplicationProductName());
                        return false;
                    }
                }

            }
            catch (Exception)
            {

            }

            // IsValidInput checks the main row for the current mode and records
            // LastInvalidErrCode, LastInvalidErrMessage and LastInvalidErrField for the handling
            // below.
            if (m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]) == false)
            {
                // NOT_MODIFIED means the main row has no changes. The save is still allowed when
                // some other part changed: a per-piece or box table exists, or a buy, load,
                // except, shop, multiple-price, price-com or open-market flag is set. The checks
                // run in order, so a later validator such as OmIsValid_New is reached only if no
                // earlier change returned true.
                if (m_dbObject.LastInvalidErrCode == TableBase.InvalidErrorType.NOT_MODIFIED)
                {
                    if ((m_dtTable_Boru != null) ||
                        (m_dtTable_Box != null) ||
                        (m_bBuyTouch == true) ||
                        (m_bLoadTouch == true) || (m_bExcept == true))
                        return true;

                    if ((GVar.ConfigDB.AddonShopManage) && (m_dbObject.LastInvalidErrCode == TableBase.InvalidErrorType.NOT_MODIFIED))
                    {
                        if (m_dtTable_Product_Shop.Rows[0].RowState == DataRowState.Modified &&
                            m_dbObject_Product_Shop.IsValidInput(m_ShopSaveMode, m_dtTable_Product_Shop.Rows[0]))
                            return true;

                        if ((m_bOpTouch == true) ||
                            (m_bAddTouch == true) ||
                            (m_bShopProdRelTouch == true))
                            return true;
                    }

                    if (m_bAddMultiPrice == true)
                        return true;

                    if (m_bNongga2020 && m_bPriceComTouch == true)
                        return true;

                    if (GVar.ConfigDB.AddonMjOpenMarket)
                    {
                        if (!OmIsValid_New())
                            return false;

                        if (m_bOmTouch == true)
                            return true;
                    }

                    if(GVar.ConfigDB.AddonMarsaYn)
                    {
                        // A changed link must pass IsValidProdLink. An empty link box while link
                        // rows exist counts as removing the link, so it is marked changed and
                        // btnSave writes it.
                        if (m_IsProdLinkChanged)
                        {
                            if (!IsValidProdLink(fbLinkPcode.Code))
                                return false;

                            return true;
                        }
                        else if (string.IsNullOrEmpty(fbLinkPcode.Code) && m_dtTable_ProdLink != null && m_dtTable_ProdLink.Rows.Count > 0)
                        {
                            m_IsProdLinkChanged = true;
                            return true;
                        }
                    }

                    if (GVar.ConfigDB.AddonPlayAuto)
                    {
                        if (!PlayAutoIsValid_New())
                            return false;

                        if (m_bPtTouch == true)
                            return true;
                    }
                    if (GVar.ConfigDB.AddonCafe24)
                    {
                        if (!Cafe24IsValid_New())
                            return false;

                        if (m_bCafe24Touch == true)
                            return true;
                    }
                }

                // In edit mode, a non-null Tag on chkHidePrice or chkAllOffice counts as a change.
                // So does chkDistribute when its Tag differs from its current check state.
                if (m_saveMode == SaveMode.EDIT)
                {
                    if (chkHidePrice.Tag != null ||
                        chkAllOffice.Tag != null)
                    {
                        return true;
                    }

                    if (GVar.ConfigDB.AddonSoltelio)
                    {
                        if ((bool)chkDistribute.Tag != (bool)chkDistribute.IsChecked)
                        {
                            return true;
                        }
                    }

                    if (m_bBritetiaCstYn  && m_bEquipTouch == true)
                        return true;
                }

                // When no change was found, the row's error message is shown unless bSkipMsg is
                // set, and focus moves to the control bound to the failing field if that control
                // can take focus.
                if (m_dbObject.LastInvalidErrMessage != string.Empty && !bSkipMsg)
                {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }

                Control objControl = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);

                if (objControl != null && objControl.Focusable == true)
                    objControl.Focus();

                return false;
            }

            // The main row is valid here, so OmIsValid runs in full, followed by the same
            // product-link rules as in the unchanged-row branch.
            if (GVar.ConfigDB.AddonMjOpenMarket && !OmIsValid())
                return false;

            if(GVar.ConfigDB.AddonMarsaYn)
            {
                if (m_IsProdLinkChanged)
                {
                    if (!IsValidProdLink(fbLinkPcode.Code))
                        return false;
                }
                else if (string.IsNullOrEmpty(fbLinkPcode.Code) && m_dtTable_ProdLink != null && m_dtTable_ProdLink.Rows.Count > 0)
                {
                    m_IsProdLinkChanged = true;
                    return true;
                }
            }
            return true;
        }

        #region DB
        /// <summary>
        /// Stamps the logged-in user as both creator and updater, inserts the main row, and reads
        /// the row's code back into Code. The dependent tables are then saved under that Code. Only
        /// a failed main insert returns false.
        /// </summary>
        private bool DbInsert()
        {
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_creator_name"] = GVar.LoginUser.UserName;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            if (!m_dbObject.InsertRow(m_dtTable.Rows[0], true)) return false;
            Code = m_dtTable.Rows[0]["code"].ToString();

            // Buy and load-place data are written only if the user touched them during this
            // session.
            if (m_bBuyTouch)
                DbSaveBuy(null);

            if (m_bLoadTouch)
                DbSaveLoad();

            // In COPY mode, the shop row, options, additions and shop relations are written even
            // when untouched, so the copy carries them under its new Code. In ADDNEW, btnSave
            // inserts the shop row instead.
            if (GVar.ConfigDB.AddonShopManage)
            {
                if (m_saveMode == SaveMode.COPY)
                {
                    TableBase.ChangedAssign(m_dtTable_Product_Shop.Rows[0], "pcode", Code);
                    m_dbObject_Product_Shop.InsertRow(m_dtTable_Product_Shop.Rows[0], false);
                }

                if (m_bOpTouch || m_saveMode == SaveMode.COPY)
                    DbSaveOp();

                if (m_bAddTouch || m_saveMode == SaveMode.COPY)
                    DbSaveAdd();

                if (m_bShopProdRelTouch || m_saveMode == SaveMode.COPY)
                    DbSaveShopProdRel();
            }

            if (GVar.ConfigDB.AddonBritetiaCST && m_bEquipTouch)
                DbSaveEquip(null);

            if (m_bNongga2020 && m_bPriceComTouch)
                DbSavePriceCom();

            if (GVar.ConfigDB.AddonMjOpenMarket && m_bOmTouch)
                DbSaveOm();

            if (GVar.ConfigDB.AddonPlayAuto && m_bPtTouch)
                DbSavePlayAuto();

            if (GVar.ConfigDB.AddonCafe24 && m_bCafe24Touch)
                DbSaveCafe24();

            // With AddonSoltelio and the distribute box checked, a product_distribute row is added
            // with the new Code converted to int.
            if (GVar.ConfigDB.AddonSoltelio)
            {
                if ((bool)chkDistribute.IsChecked == true)
                {
                    string sQuery = string.Empty;
                    sQuery = string.Format("INSERT INTO product_distribute (pcode) VALUES ({0})", GMod.ConvertToInt(Code));
                    GVar.Db.ExecuteNonQuery(sQuery);
                }
            }

            // Except data is saved here only when copying and m_bExcept is set.
            if (GVar.ConfigDB.AddonZalrenex && m_bExcept && m_saveMode == SaveMode.COPY)
                DbSaveExcept(null);

            return true;
        }
        #endregion
    }
}

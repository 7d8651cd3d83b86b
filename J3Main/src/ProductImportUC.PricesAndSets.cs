/*
 * Takes multi-tier prices and box/set links for imported products and writes them to the database,
 * and also handles several option controls on the product import screen. MutilPriceInsertAndUpdate
 * is the price path. It scans the dynamically named combo boxes for sale or purchase, reads each
 * mapped cell from dataGridExcel and resolves a seq number. For each seq it then runs
 * GetNewTable_M, AssignData_M and DbInsert_M or DbUpdate_M, which all share the single row in
 * m_dtImport_M. SaveBoxSet loads or creates a product_set row in m_dtTable_ProductSet,
 * SaveProductSet replaces the parent's stored rows with it, and SaveMainProductUpdate writes the
 * box or boru link on product_m. The remaining handlers save combo choices to m_cfgForm, switch
 * label weights and panels, and rebuild the multi-price combos when the count text changes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using J3Main.Modules;
using MjLib;
using MjWpfForms;
using J3Main.DbObject;
using System.Windows;
using System.Windows.Forms;
using System.Security.Cryptography;
using static J3Main.GVar;
using DevExpress.Xpf.Grid;

namespace J3Main
{
	/// <summary>
	/// ProductImportUC.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class ProductImportUC : MdiChildCommon
	{
        /// <summary>
        /// Reads up to multiPriceNum mapped price columns for one grid row and upserts each valid
        /// price into multi_price. Returns false when a price combo box is missing or any assign,
        /// insert or update fails, and true otherwise, including when no price was stored.
        /// _importCnt is the row handle passed to dataGridExcel.GetCellValue.
        /// </summary>
        private bool MutilPriceInsertAndUpdate(DataRow _row, int _importCnt, BizMode _bizmode = BizMode.SALE)
        {
            string strPrice = string.Empty;

            string cbMultiPrice = string.Empty;
            string cbMultiPriceName = string.Empty;

            int _Nidx;

            string strSql;

            int nMName;
            nMName = _importCnt;

            // _row must hold a "code" column that parses as an integer, or Int32.Parse throws
            // before anything is read.
            int pCode = Int32.Parse(_row["code"].ToString());

            // m_CntMPrice is reset on each call and grows in step with saveMultiIdx, so the save
            // loop can index saveMultiIdx up to it.
            m_CntMPrice = 0;

            // Collects resolved seq numbers in the order the combos are read; the save loop walks
            // it by position.
            System.Collections.Generic.List<int> saveMultiIdx = new System.Collections.Generic.List<int>();

            // SALE maps to biztype 1, gdMulti and txtMultiPriceNum; any other mode maps to biztype
            // 0 and the _BUY controls. The count text must parse as an integer or Convert.ToInt32
            // throws.
            int _BizType = 1;
            int multiPriceNum = 0;
            System.Windows.Controls.Grid gdTargetGrid = gdMulti;

            if (_bizmode == BizMode.SALE)
            {
                multiPriceNum = Convert.ToInt32(txtMultiPriceNum.Text);
                _BizType = 1;
                gdTargetGrid = gdMulti;
            }
            else
            {
                multiPriceNum = Convert.ToInt32(txtMultiPriceNum_BUY.Text);
                _BizType = 0;
                gdTargetGrid = gdMulti_BUY;
            }

            for (int i = 0; i < multiPriceNum; i++)
            {
               System.Windows.Controls.ComboBox cbMulti = null, cbMultiName = null;

                // For i = 2 in SALE mode the names searched for are cmbMultiPrice2 and
                // cmbMultiPriceName2; in BUY mode they are cmbMultiPrice_BUY2 and
                // cmbMultiPriceName_BUY2.
                if (_bizmode == BizMode.SALE)
                {
                    cbMultiPrice = "cmbMultiPrice" + i.ToString();
                    cbMultiPriceName = "cmbMultiPriceName" + i.ToString();
                }
                else
                {
                    cbMultiPrice = "cmbMultiPrice_BUY" + i.ToString();
                    cbMultiPriceName = "cmbMultiPriceName_BUY" + i.ToString();
                }


                // The foreach casts every child of the target grid to DockPanel, so any other
                // child type throws. The whole grid is scanned again for each i, and when a name
                // occurs twice the last match wins.
                foreach (System.Windows.Controls.DockPanel dp in gdTargetGrid.Children)
                {
                    foreach (var ctrl in dp.Children)
                    {
                        System.Windows.Controls.ComboBox cb = ctrl as System.Windows.Controls.ComboBox;
                        if (cb != null)
                        {
                            if (cb.Name == cbMultiPrice)
                            {
                                cbMulti = cb;
                            }
                            else if (cb.Name == cbMultiPriceName)
                            {
                                cbMultiName = cb;
                            }
                        }
                    }
                }

                // A missing price combo ends the whole call with false before any database write,
                // even if earlier indexes were already read into m_MPrice.
                if (cbMulti == null)
                {
                    return false;
                }


                // Index 0 is skipped. Any other index is used directly as the dataGridExcel column
                // index, so the combo's items must be in the same order as the grid's columns:
                // item 3 reads Columns[3].
                if (cbMulti.SelectedIndex > 0)
                {
                    strPrice = dataGridExcel.GetCellValue(nMName, dataGridExcel.Columns[cbMulti.SelectedIndex]).ToString();

                    // Cells that GMod.IsValidateNumber rejects are skipped without error and are
                    // not counted.
                    if (GMod.IsValidateNumber(strPrice))
                    {
                        m_CntMPrice++;

                        string strPriceSql = string.Empty;

                        // Backslashes and single quotes are doubled so the name can sit inside the
                        // quoted SQL literal; % and _ in the name still act as LIKE wildcards.
                        string priceName = Convert.ToString(cbMultiName.SelectedValue).Replace("\\", "\\\\").Replace("'", "''");

                        strPriceSql = "SELECT n.seq FROM multi_price_name AS n ";
                        strPriceSql += string.Format(" WHERE n.biztype = {0} AND n.pricename like '{1}' LIMIT 1", _BizType, priceName);

                        // The same query runs twice: ExecuteScalar tests for a non-empty result,
                        // and ExecuteScalarObject then fetches the seq.
                        if (!string.IsNullOrEmpty(GVar.Db.ExecuteScalar(strPriceSql, false)))
                        {
                            int seqValue = Convert.ToInt32(GVar.Db.ExecuteScalarObject(strPriceSql));
                            // seq is 1-based, so seq 1 is stored in m_MPrice[0]. If two combos
                            // resolve to the same seq, the later price overwrites the earlier one
                            // and saveMultiIdx lists that seq twice, so both passes of the save
                            // loop write the later price.
                            m_MPrice[seqValue - 1] = GMod.ConvertToDouble(strPrice);
                            saveMultiIdx.Add(seqValue);
                        }
                        else
                        {
                            // Without a matching multi_price_name row, the seq comes from the
                            // selected name with the text 다중단가 removed, so 다중단가3 gives seq 3. A
                            // value that does not leave an integer makes Convert.ToInt32 throw.
                            int seqValue = Convert.ToInt32(cbMultiName.SelectedValue.ToString().Replace("다중단가", ""));
                            m_MPrice[seqValue - 1] = GMod.ConvertToDouble(strPrice);
                            saveMultiIdx.Add(seqValue);
                        }
                    }

                }
            }


            // Nothing is written to the database when no valid price was found.
            if (m_CntMPrice > 0)
            {
                // One template row is built once and reused for every seq below; AssignData_M
                // overwrites its fields on each pass.
                GetNewTable_M();

                for (int i = 0; i < m_CntMPrice; i++)
                {
                    _Nidx = -1;

                    strSql = string.Empty;
                    // Looks up an existing row for this office, biztype, product and seq. Its nidx
                    // decides between update and insert, and -1 means insert.
                    strSql = " select nidx from multi_price ";
                    strSql += " where ocode = " + GVar.LoginUser.OfficeCode.ToString();
                    strSql += " and biztype = " + _BizType.ToString();
                    strSql += " and pcode = " + pCode.ToString();
                    strSql += " and seq = " + saveMultiIdx[i].ToString();

                    DataTable dtImp = GVar.Db.GetDataTable(strSql, true, false);

                    if (dtImp.Rows.Count > 0)
                    {
                        // If several rows match, only the first row's nidx is used.
                        _Nidx = Int32.Parse(dtImp.Rows[0]["nidx"].ToString());
                    }

                    // AssignData_M must run before the insert or update because both read
                    // m_dtImport_M.Rows[0]. Any failure returns false at once, and the seqs
                    // already handled earlier in this loop stay written.
                    if (!AssignData_M(pCode, _Nidx, saveMultiIdx[i], m_MPrice[saveMultiIdx[i] - 1], _BizType))
                    {
                        return false;
                    }

                    if (_Nidx == -1)
                    {
                        if (!DbInsert_M())
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (!DbUpdate_M())
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 수기입력용으로 해당 테이블의 NewRow를 만들어서 저장해 둔다.
        /// </summary>
        private void GetNewTable_M()
        {
            // The nidx = -1 filter is used to obtain the multi_price column layout.
            // m_dbObject_M.GetNewRow then supplies the Rows[0] that AssignData_M, DbInsert_M and
            // DbUpdate_M all read.
            string strSql = " select a.* from multi_price as a ";
            strSql += " where a.nidx = -1  ";

            // The previous table is disposed before the field is replaced.
            if (m_dtImport_M != null)
            {
                m_dtImport_M.Dispose();
            }

            m_dtImport_M = GVar.Db.GetDataTable(strSql, true, false);

            m_dbObject_M.GetNewRow(m_dtImport_M);
        }

        /// <summary>
        /// Copies the key fields and the price into the shared row m_dtImport_M.Rows[0], so
        /// GetNewTable_M must have run first. ocode comes from the logged-in user, price_type is
        /// always 0, and the method always returns true.
        /// </summary>
        private bool AssignData_M(int _PCode, int _Nidx, int _Seq, double _Price, int _BizType)
        {
            DataRow row_ = m_dtImport_M.Rows[0];
            DbObject.TableBase.ChangedAssign(row_, "pcode", _PCode);
            DbObject.TableBase.ChangedAssign(row_, "nidx", _Nidx);
            DbObject.TableBase.ChangedAssign(row_, "ocode", GVar.LoginUser.OfficeCode);
            DbObject.TableBase.ChangedAssign(row_, "biztype", _BizType);
            DbObject.TableBase.ChangedAssign(row_, "seq", _Seq);
            DbObject.TableBase.ChangedAssign(row_, "price", _Price);
            DbObject.TableBase.ChangedAssign(row_, "price_type", 0);

            return true;
        }

        /// <summary>
        /// Stamps the current user as both creator and updater on the shared row, inserts it
        /// through m_dbObject_M and returns InsertRow's result.
        /// </summary>
        private bool DbInsert_M()
        {
            m_dtImport_M.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtImport_M.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            if (!m_dbObject_M.InsertRow(m_dtImport_M.Rows[0], true))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the shared DbObject.ProductTable.remarks before updating. biztype "1" gives 매출 and
        /// anything else gives 매입, so biztype 1 with seq 2 gives 매출 다중단가2. Only data_updater is
        /// stamped here, not data_creator.
        /// </summary>
        private bool DbUpdate_M()
        {
            DbObject.ProductTable.remarks = (m_dtImport_M.Rows[0]["biztype"].ToString() == "1" ? "매출" : "매입") + " 다중단가" + m_dtImport_M.Rows[0]["seq"].ToString();
            m_dtImport_M.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            return m_dbObject_M.UpdateRow(m_dtImport_M.Rows[0], true);
        }

        /// <summary>
        /// Saves the compare choice under the key cmbCompare. A change with no removed item, as
        /// when the first selection is set, or a change on an empty combo is ignored, so setting
        /// the initial selection does not write the setting.
        /// </summary>
        private void cmbCompare_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbCompare.Items.Count == 0)
            {
                return;
            }

            m_cfgForm.SetValue("cmbCompare", cmbCompare.SelectedIndex.ToString());
        }

        /// <summary>
        /// Saves the overwrite choice the same way as cmbCompare. Index 0 then sets the labels to
        /// normal weight and shows imgName_Emphasis; any other index sets them bold and shows
        /// imgName_Basic.
        /// </summary>
        private void cmbOverwrite_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbOverwrite.Items.Count == 0)
            {
                return;
            }

            m_cfgForm.SetValue("cmbOverwrite", cmbOverwrite.SelectedIndex.ToString());

            if (cmbOverwrite.SelectedIndex == 0)
            {
                ChangeBold(false);
                imgName_Basic.Visibility = System.Windows.Visibility.Collapsed;
                imgName_Emphasis.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                ChangeBold(true);
                imgName_Basic.Visibility = System.Windows.Visibility.Visible;
                imgName_Emphasis.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Sets the same label list to Bold when _bTrue is true and to Normal otherwise. A label
        /// added to one branch must also be added to the other, or it keeps whatever weight it last
        /// had.
        /// </summary>
        private void ChangeBold(bool _bTrue)
        {
            if (_bTrue)
            {
                lblName.FontWeight = System.Windows.FontWeights.Bold;
                lblNorm.FontWeight = System.Windows.FontWeights.Bold;
                lblPce_bcode1.FontWeight = System.Windows.FontWeights.Bold;
                lblProd_cate_name1.FontWeight = System.Windows.FontWeights.Bold;
                lblCode1.FontWeight = System.Windows.FontWeights.Bold;
                lblCode2.FontWeight = System.Windows.FontWeights.Bold;
                lblPce_bcode2.FontWeight = System.Windows.FontWeights.Bold;
                lblPce_bcode3.FontWeight = System.Windows.FontWeights.Bold;
                lblBox_bcode1.FontWeight = System.Windows.FontWeights.Bold;
                lblBox_bcode2.FontWeight = System.Windows.FontWeights.Bold;
                lblBox_bcode3.FontWeight = System.Windows.FontWeights.Bold;
                lblProd_cate_name2.FontWeight = System.Windows.FontWeights.Bold;
                lblProd_cate_name3.FontWeight = System.Windows.FontWeights.Bold;
                lblProd_cate_code2.FontWeight = System.Windows.FontWeights.Bold;
                lblProd_cate_code3.FontWeight = System.Windows.FontWeights.Bold;
                lblCustomer.FontWeight = System.Windows.FontWeights.Bold;
                lblProd_wt.FontWeight = System.Windows.FontWeights.Bold;
                lblUnit.FontWeight = System.Windows.FontWeights.Bold;
                lblStock.FontWeight = System.Windows.FontWeights.Bold;
                lblStock_mng.FontWeight = System.Windows.FontWeights.Bold;
                lblTax.FontWeight = System.Windows.FontWeights.Bold;
                lblHidden.FontWeight = System.Windows.FontWeights.Bold;
                lblPackqty.FontWeight = System.Windows.FontWeights.Bold;
                lblBigo.FontWeight = System.Windows.FontWeights.Bold;
                lblColorName.FontWeight = System.Windows.FontWeights.Bold;
                lblBuyPrice.FontWeight = System.Windows.FontWeights.Bold;
                lblSalePrice.FontWeight = System.Windows.FontWeights.Bold;
                lblBasePrice.FontWeight = System.Windows.FontWeights.Bold;
                lblLoadPlace.FontWeight = System.Windows.FontWeights.Bold;
                lblMin_optimum_qty.FontWeight = System.Windows.FontWeights.Bold;
                lblMax_optimum_qty.FontWeight = System.Windows.FontWeights.Bold;
                lblMaker.FontWeight = System.Windows.FontWeights.Bold;
                lblEord_hidden.FontWeight = System.Windows.FontWeights.Bold;
                lblEord_stop_yn.FontWeight = System.Windows.FontWeights.Bold;
                lblEord_stop_reason.FontWeight = System.Windows.FontWeights.Bold;
                lblEord_infinite_Stock.FontWeight = System.Windows.FontWeights.Bold;
                lblEord_IsBoxOnlyOrd.FontWeight = System.Windows.FontWeights.Bold;
                lblBowlPackqty.FontWeight = System.Windows.FontWeights.Bold;
                lblBowl_bcode1.FontWeight = System.Windows.FontWeights.Bold;
                lblBowl_bcode2.FontWeight = System.Windows.FontWeights.Bold;
                lblBowl_bcode3.FontWeight = System.Windows.FontWeights.Bold;
                lblPointRate.FontWeight = System.Windows.FontWeights.Bold;
                lblSlinkercode.FontWeight = System.Windows.FontWeights.Bold;
                lblGodo5_code.FontWeight = System.Windows.FontWeights.Bold;
                lblCafe24_shop_no.FontWeight = System.Windows.FontWeights.Bold;
                lblCafe24_prod_code.FontWeight = System.Windows.FontWeights.Bold;
                lblCafe24_opt_code.FontWeight = System.Windows.FontWeights.Bold;
                lblCafe24_code2_allalor.FontWeight = System.Windows.FontWeights.Bold;
                lblPlayAuto_Mst.FontWeight = System.Windows.FontWeights.Bold;
                lblPlayAuto_Opt.FontWeight = System.Windows.FontWeights.Bold;
                lblShopHidden.FontWeight = System.Windows.FontWeights.Bold;
                lblP_deli_type.FontWeight = System.Windows.FontWeights.Bold;
                lblPMinBuy.FontWeight = System.Windows.FontWeights.Bold;
                lblPMaxBuy.FontWeight = System.Windows.FontWeights.Bold;
                lblMarketprice.FontWeight = System.Windows.FontWeights.Bold;
                lblMulti_keyword.FontWeight = System.Windows.FontWeights.Bold;
                lblP_bigo.FontWeight = System.Windows.FontWeights.Bold;
                lblP_origin.FontWeight = System.Windows.FontWeights.Bold;
                lblP_Soldout.FontWeight = System.Windows.FontWeights.Bold;
                lblP_Use.FontWeight = System.Windows.FontWeights.Bold;
                lblGoods_Kr.FontWeight = System.Windows.FontWeights.Bold;
                lblGoods_Eng.FontWeight = System.Windows.FontWeights.Bold;
                lblGoods_Color.FontWeight = System.Windows.FontWeights.Bold;
                lblGoods_Size.FontWeight = System.Windows.FontWeights.Bold;
                lblGoods_Origin.FontWeight = System.Windows.FontWeights.Bold;
                lblGoods_Cbm.FontWeight = System.Windows.FontWeights.Bold;
                lblGoods_hscode.FontWeight = System.Windows.FontWeights.Bold;
                lblGoods_Stype.FontWeight = System.Windows.FontWeights.Bold;
                lblGoods_Zerostock.FontWeight = System.Windows.FontWeights.Bold;
                lblGoods_Buyprice.FontWeight = System.Windows.FontWeights.Bold;
                lblcst_mix.FontWeight = System.Windows.FontWeights.Bold;
                lblcst_mix_color.FontWeight = System.Windows.FontWeights.Bold;
                lblcst_min_safe_qty.FontWeight = System.Windows.FontWeights.Bold;
                lblcst_max_safe_qty.FontWeight = System.Windows.FontWeights.Bold;
                lblcst_angle_norm.FontWeight = System.Windows.FontWeights.Bold;
                lblcst_angle_qty.FontWeight = System.Windows.FontWeights.Bold;
                lblcst_produce_yn.FontWeight = System.Windows.FontWeights.Bold;
                lblcst_cutting_yn.FontWeight = System.Windows.FontWeights.Bold;
                lblStockPrice.FontWeight = System.Windows.FontWeights.Bold;
                lblnote.FontWeight = System.Windows.FontWeights.Bold;
            }
            else
            {
                lblName.FontWeight = System.Windows.FontWeights.Normal;
                lblNorm.FontWeight = System.Windows.FontWeights.Normal;
                lblPce_bcode1.FontWeight = System.Windows.FontWeights.Normal;
                lblProd_cate_name1.FontWeight = System.Windows.FontWeights.Normal;
                lblCode1.FontWeight = System.Windows.FontWeights.Normal;
                lblCode2.FontWeight = System.Windows.FontWeights.Normal;
                lblPce_bcode2.FontWeight = System.Windows.FontWeights.Normal;
                lblPce_bcode3.FontWeight = System.Windows.FontWeights.Normal;
                lblBox_bcode1.FontWeight = System.Windows.FontWeights.Normal;
                lblBox_bcode2.FontWeight = System.Windows.FontWeights.Normal;
                lblBox_bcode3.FontWeight = System.Windows.FontWeights.Normal;
                lblProd_cate_name2.FontWeight = System.Windows.FontWeights.Normal;
                lblProd_cate_name3.FontWeight = System.Windows.FontWeights.Normal;
                lblProd_cate_code2.FontWeight = System.Windows.FontWeights.Normal;
                lblProd_cate_code3.FontWeight = System.Windows.FontWeights.Normal;
                lblCustomer.FontWeight = System.Windows.FontWeights.Normal;
                lblProd_wt.FontWeight = System.Windows.FontWeights.Normal;
                lblUnit.FontWeight = System.Windows.FontWeights.Normal;
                lblStock.FontWeight = System.Windows.FontWeights.Normal;
                lblStock_mng.FontWeight = System.Windows.FontWeights.Normal;
                lblTax.FontWeight = System.Windows.FontWeights.Normal;
                lblHidden.FontWeight = System.Windows.FontWeights.Normal;
                lblPackqty.FontWeight = System.Windows.FontWeights.Normal;
                lblBigo.FontWeight = System.Windows.FontWeights.Normal;
                lblColorName.FontWeight = System.Windows.FontWeights.Normal;
                lblBuyPrice.FontWeight = System.Windows.FontWeights.Normal;
                lblSalePrice.FontWeight = System.Windows.FontWeights.Normal;
                lblBasePrice.FontWeight = System.Windows.FontWeights.Normal;
                lblLoadPlace.FontWeight = System.Windows.FontWeights.Normal;
                lblMin_optimum_qty.FontWeight = System.Windows.FontWeights.Normal;
                lblMax_optimum_qty.FontWeight = System.Windows.FontWeights.Normal;
                lblMaker.FontWeight = System.Windows.FontWeights.Normal;
                lblEord_hidden.FontWeight = System.Windows.FontWeights.Normal;
                lblEord_stop_yn.FontWeight = System.Windows.FontWeights.Normal;
                lblEord_stop_reason.FontWeight = System.Windows.FontWeights.Normal;
                lblEord_infinite_Stock.FontWeight = System.Windows.FontWeights.Normal;
                lblEord_IsBoxOnlyOrd.FontWeight = System.Windows.FontWeights.Normal;
                lblBowlPackqty.FontWeight = System.Windows.FontWeights.Normal;
                lblBowl_bcode1.FontWeight = System.Windows.FontWeights.Normal;
                lblBowl_bcode2.FontWeight = System.Windows.FontWeights.Normal;
                lblBowl_bcode3.FontWeight = System.Windows.FontWeights.Normal;
                lblPointRate.FontWeight = System.Windows.FontWeights.Normal;
                lblSlinkercode.FontWeight = System.Windows.FontWeights.Normal;
                lblGodo5_code.FontWeight = System.Windows.FontWeights.Normal;
                lblCafe24_shop_no.FontWeight = System.Windows.FontWeights.Normal;
                lblCafe24_prod_code.FontWeight = System.Windows.FontWeights.Normal;
                lblCafe24_opt_code.FontWeight = System.Windows.FontWeights.Normal;
                lblCafe24_code2_allalor.FontWeight = System.Windows.FontWeights.Normal;
                lblPlayAuto_Mst.FontWeight = System.Windows.FontWeights.Normal;
                lblPlayAuto_Opt.FontWeight = System.Windows.FontWeights.Normal;
                lblShopHidden.FontWeight = System.Windows.FontWeights.Normal;
                lblP_deli_type.FontWeight = System.Windows.FontWeights.Normal;
                lblPMinBuy.FontWeight = System.Windows.FontWeights.Normal;
                lblPMaxBuy.FontWeight = System.Windows.FontWeights.Normal;
                lblMarketprice.FontWeight = System.Windows.FontWeights.Normal;
                lblMulti_keyword.FontWeight = System.Windows.FontWeights.Normal;
                lblP_bigo.FontWeight = System.Windows.FontWeights.Normal;
                lblP_origin.FontWeight = System.Windows.FontWeights.Normal;
                lblP_Soldout.FontWeight = System.Windows.FontWeights.Normal;
                lblP_Use.FontWeight = System.Windows.FontWeights.Normal;
                lblGoods_Kr.FontWeight = System.Windows.FontWeights.Normal;
                lblGoods_Eng.FontWeight = System.Windows.FontWeights.Normal;
                lblGoods_Color.FontWeight = System.Windows.FontWeights.Normal;
                lblGoods_Size.FontWeight = System.Windows.FontWeights.Normal;
                lblGoods_Origin.FontWeight = System.Windows.FontWeights.Normal;
                lblGoods_Cbm.FontWeight = System.Windows.FontWeights.Normal;
                lblGoods_hscode.FontWeight = System.Windows.FontWeights.Normal;
                lblGoods_Stype.FontWeight = System.Windows.FontWeights.Normal;
                lblGoods_Zerostock.FontWeight = System.Windows.FontWeights.Normal;
                lblGoods_Buyprice.FontWeight = System.Windows.FontWeights.Normal;
                lblcst_mix.FontWeight = System.Windows.FontWeights.Normal;
                lblcst_mix_color.FontWeight = System.Windows.FontWeights.Normal;
                lblcst_min_safe_qty.FontWeight = System.Windows.FontWeights.Normal;
                lblcst_max_safe_qty.FontWeight = System.Windows.FontWeights.Normal;
                lblcst_angle_norm.FontWeight = System.Windows.FontWeights.Normal;
                lblcst_angle_qty.FontWeight = System.Windows.FontWeights.Normal;
                lblcst_produce_yn.FontWeight = System.Windows.FontWeights.Normal;
                lblcst_cutting_yn.FontWeight = System.Windows.FontWeights.Normal;
                lblStockPrice.FontWeight = System.Windows.FontWeights.Normal;
                lblnote.FontWeight = System.Windows.FontWeights.Normal;
            }
            
        }

        /// <summary>
        /// Shows two resource messages joined by a blank line, titled with the application product
        /// name.
        /// </summary>
        private void btnPCode_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MjLib.MsgBox.ShowInformation(Properties.Resources.Str05877 + "\n\n" + Properties.Resources.Str05876, GMod.GetApplicationProductName());
        }

        /// <summary>
        /// Uses the same guard as the other combos. A selection above index 0 shows the store-house
        /// combo and refills it with the selected office's store houses, ordered by code and topped
        /// by an ALL item. Index 0 shows the all-text panel instead. SelectedValue must unbox to
        /// int for the cast.
        /// </summary>
        private void cmbOffice_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbOffice.Items.Count == 0)
            {
                return;
            }

            if (cmbOffice.SelectedIndex > 0)
            {
                OnlyAllStoreHouse(1);
                J3Main.Modules.FillComboBoxUtil.Fill(cmbSHouse, DbObject.StoreHousesTable.GetFillComboBoxData((int)cmbOffice.SelectedValue, "s.code asc"), FillComboBoxUtil.TopItemType.ALL);
            }
            else
            {
                OnlyAllStoreHouse(0);
            }
        }

        /// <summary>
        /// Position 0 shows PanelAllTextSHouse and hides PanelSHouse; any other value does the
        /// reverse.
        /// </summary>
        private void OnlyAllStoreHouse(int position)
        {
            if(position == 0)
            {
                PanelSHouse.Visibility = System.Windows.Visibility.Collapsed;
                PanelAllTextSHouse.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                PanelSHouse.Visibility = System.Windows.Visibility.Visible;
                PanelAllTextSHouse.Visibility = System.Windows.Visibility.Collapsed;
            }            
        }


        /// <summary>
        /// Loads the set row for box _boxcode, points it at _pcode with sequence 1 and quantity
        /// _qty, then hands it to SaveProductSet. Returns false if _boxcode is not an integer, the
        /// query returns null or the save fails. BoxMode does not change the row, because both
        /// branches set child_qty the same way.
        /// </summary>
        private bool SaveBoxSet(string _pcode, string _boxcode, string BoxMode, double _qty)
        {
            string strSql = string.Empty;
            // productSet 

            m_dtTable_ProductSet = null;

            int boxCode;
            if (!int.TryParse(_boxcode, out boxCode))
            {
                return false;
            }

            #region productset Select
            // The inner joins keep only children that have a product_m row and a product_d row for
            // the login office. A set whose child lacks these rows comes back empty and gets a new
            // row. buytotal and saletotal treat a null quantity or price as 0.
            strSql = "select ";
            strSql += " s.parent_pcode, s.child_pcode, m.name, m.norm, s.child_seq, s.child_qty, d.buyprice, d.saleprice,";
            strSql += " (ifnull(s.child_qty,0) * ifnull(d.buyprice,0)) as buytotal, ";
            strSql += " (ifnull(s.child_qty,0) * ifnull(d.saleprice,0)) as saletotal,";
            strSql += " s.data_created, s.data_creator, s.data_updated, s.data_updater";
            strSql += " from product_set as s";
            strSql += " inner join product_m as m on s.child_pcode = m.code";
            strSql += " inner join product_d as d on m.code = d.pcode";
            strSql += " where d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strSql += " and s.parent_pcode = " + boxCode.ToString();

            m_dtTable_ProductSet = GVar.Db.GetDataTable(strSql, true, false);
            #endregion


            // A null table ends the call with false before any write.
            if (m_dtTable_ProductSet == null)
            {
                return false;
            }

            // Only Rows[0] is filled and saved. SaveProductSet reads Rows[0], so in the empty case
            // GetNewRow must have put the new row into the table.
            DataRow row = null;
            if (m_dtTable_ProductSet.Rows.Count == 0)
            {
                row = m_dbObject_ProductSet.GetNewRow(m_dtTable_ProductSet);
            }
            else
            {
                row = m_dtTable_ProductSet.Rows[0];
            }

            // _boxcode is stored as the given string, while the query used its parsed integer.
            row["parent_pcode"] = _boxcode;
            row["child_pcode"] = _pcode;
            row["child_seq"] = 1;
            if(BoxMode == "boru")
            {
                row["child_qty"] = _qty;
            }
            else
            {
                row["child_qty"] = _qty;
            }            
            row["data_creator"] = GVar.LoginUser.UserCode;
            row["data_updater"] = GVar.LoginUser.UserCode;

            m_dtTable_ProductSet.AcceptChanges();

            if (!SaveProductSet(_boxcode))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes every product_set row for the parent and then inserts
        /// m_dtTable_ProductSet.Rows[0], so after a success the parent holds only this row,
        /// whatever it held before. When called from SaveBoxSet, _boxcode has already been checked
        /// as an integer, so int.Parse does not throw here.
        /// </summary>
        private bool SaveProductSet(string _boxcode)
        {
            bool isSaveSuccess = false;

            string strSql = string.Empty;

            // 이전 자료는 삭제
            strSql = string.Empty;
            strSql = " delete from product_set where";
            strSql = strSql + " parent_pcode  = " + int.Parse(_boxcode).ToString();
            // Only a negative result from ExecuteNonQuery counts as failure; deleting zero rows,
            // as for a new box, still continues.
            if (GVar.Db.ExecuteNonQuery(strSql) < 0) return false;

            if (!m_dbObject_ProductSet.InsertRow(m_dtTable_ProductSet.Rows[0], true))
            {
                isSaveSuccess = false;
            }
            else
            {
                isSaveSuccess = true;
            }

            return isSaveSuccess;
        }

        /// <summary>
        /// Links product _pcode to _boxcode on product_m. BoxMode "boru" writes boru_code and
        /// boru_qty; any other mode writes box_code and box_qty. For pcode 100, box 200, qty 12 and
        /// a non-boru mode the SQL is update product_m set box_code = 200 ,box_qty = 12 where code
        /// = 100.
        /// </summary>
        private bool SaveMainProductUpdate(string _pcode, string _boxcode, string BoxMode, double _qty)
        {
            string strSql = string.Empty;

            int pCode;
            int boxCode;
            // Both codes must parse as integers or false is returned before any SQL runs.
            if (!int.TryParse(_pcode, out pCode) || !int.TryParse(_boxcode, out boxCode))
            {
                return false;
            }

            if (BoxMode == "boru")
            {
                strSql = "update product_m set";
                strSql = strSql + " boru_code = " + boxCode.ToString();
                strSql = strSql + " ,boru_qty  = " + _qty.ToString();
            }
            else
            {
                strSql = "update product_m set";
                strSql = strSql + " box_code = " + boxCode.ToString();
                strSql = strSql + " ,box_qty  = " + _qty.ToString();
            }
            strSql += " where ";
            strSql = strSql + " code = " + pCode.ToString();

            // Zero affected rows still counts as success; only a negative result fails.
            if (GVar.Db.ExecuteNonQuery(strSql) < 0) return false;

            return true;
        }

        /// <summary>
        /// Rebuilds the purchase multi-price combos when the count text changes. Empty text is
        /// ignored, and the null checks stop the handler while the named controls are not yet
        /// assigned. Non-empty text must parse as an integer.
        /// </summary>
        private void txtMultiPriceNum_BUY_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (txtMultiPriceNum_BUY.Text.ToString().Equals(String.Empty))
            {
                return;
            }

            if (null == cmbMultiPriceName_BUY)
            {
                return;
            }

            if (null == cmbMultiPrice_BUY)
            {
                return;
            }

            if (null == chkMultiPriceNum_BUY)
            {
                return;
            }


            // Above 255 the user is told the limit and the text is reset to 255. That assignment
            // raises TextChanged again, so the nested call builds 255 combos and this call then
            // calls AddComboBoxesToScrollViewer with 255 a second time.
            if (255 < Convert.ToInt32(txtMultiPriceNum_BUY.Text))
            {
                System.Windows.MessageBox.Show("다중단가 수량은 255개까지 입력할 수 있습니다.");
                txtMultiPriceNum_BUY.Text = "255";
            }

            AddComboBoxesToScrollViewer(Convert.ToInt32(txtMultiPriceNum_BUY.Text), BizMode.BUY);

        }

        /// <summary>
        /// Enables or disables only combos whose name contains Name, that is the
        /// cmbMultiPriceName_BUY entries, and leaves the price-column combos alone. An
        /// indeterminate checkbox counts as unchecked, and every grid child must be a DockPanel.
        /// </summary>
        private void chkMultiPriceNum_BUY_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            bool bCheck;
            if (chkMultiPriceNum_BUY.IsChecked == true)
            {
                bCheck = true;
            }
            else
            {
                bCheck = false;
            }

            foreach (System.Windows.Controls.DockPanel dp in gdMulti_BUY.Children)
            {
                foreach (var ctrl in dp.Children)
                {
                    System.Windows.Controls.ComboBox cb = ctrl as System.Windows.Controls.ComboBox;
                    if (cb != null && cb.Name.Contains("Name"))
                    {
                        cb.IsEnabled = bCheck;
                    }
                }
            }
        }

        /// <summary>
        /// Sale counterpart of chkMultiPriceNum_BUY_Click, working on the combos in gdMulti.
        /// </summary>
        private void chkMultiPriceNum_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            bool bCheck;
            if (chkMultiPriceNum.IsChecked == true)
            {
                bCheck = true;
            }
            else
            {
                bCheck = false;
            }

            foreach (System.Windows.Controls.DockPanel dp in gdMulti.Children)
            {
                foreach (var ctrl in dp.Children)
                {
                    System.Windows.Controls.ComboBox cb = ctrl as System.Windows.Controls.ComboBox;
                    if (cb != null && cb.Name.Contains("Name"))
                    {
                        cb.IsEnabled = bCheck;
                    }
                }
            }
        }

        /// <summary>
        /// Sale counterpart of txtMultiPriceNum_BUY_TextChanged: it has the same empty-text and
        /// null guards and the same 255 cap with its re-raised TextChanged, and it builds the
        /// combos with BizMode.SALE.
        /// </summary>
        private void txtMultiPriceNum_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (txtMultiPriceNum.Text.ToString().Equals(String.Empty))
            {
                return;
            }

            if (null == cmbMultiPriceName)
            {
                return;
            }

            if (null == cmbMultiPrice)
            {
                return;
            }

            if (null == chkMultiPriceNum)
            {
                return;
            }


            if (255 < Convert.ToInt32(txtMultiPriceNum.Text))
            {
                System.Windows.MessageBox.Show("다중단가 수량은 255개까지 입력할 수 있습니다.");
                txtMultiPriceNum.Text = "255";
            }

            AddComboBoxesToScrollViewer(Convert.ToInt32(txtMultiPriceNum.Text), BizMode.SALE);
        }
    }
}

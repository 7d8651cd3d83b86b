/*
 * Handles the product sheet's add, copy, edit and delete actions and keeps the in-memory table
 * m_dtTable and the category tree in step with the database. GetSqlSelect builds a SELECT with no
 * WHERE, and its columns and joins depend on license and addon flags. RefreshSheetRow and
 * RefreshSheetMutilRow add a WHERE on product code and login office to that SELECT, then append,
 * copy or overwrite rows of m_dtTable and call refresh_tree. The add and copy windows call
 * SaveWindowHandler after each save, and the edit paths refresh rows themselves once their dialog
 * closes. The isHideProduct field is set by the edit windows and read by the refresh steps that
 * follow them.
 */
namespace J3Main
{
    using DevExpress.Utils;
    using DevExpress.Xpf.Grid;
    using DevExpress.Xpf.Printing;
    using DevExpress.XtraPrinting;
    using J3Main.BaseClasses;
    using J3Main.DbObject;
    using J3Main.Properties;
    using Microsoft.CSharp.RuntimeBinder;
    using MjLib;
    using MjLib.DB;
    using MjWpfForms;
    using MjWpfForms.ZipCode;
    using MjWpfControls;
    using System.Data;
    using System.Dynamic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Threading;

    public partial class ProductManageUC : MdiChildCommon
    {

        /// <summary>
        /// Returns the SELECT and FROM/JOIN text without a WHERE clause, so every caller must
        /// append its own filter. It also has two side effects: it shows or hides the grid's jqty
        /// column and runs one scalar query on each call. The column list here sets which columns a
        /// re-read row carries when it is merged back into m_dtTable.
        /// </summary>
        private string GetSqlSelect()
        {

            int iLoadPosCount = 0;
            string sqlSelect = string.Empty;

         
            // The jqty column may not exist in the grid, hence the null checks. The query itself
            // always returns 0.0 for jqty.
            if (chkViewStock.IsChecked == true)
            {
                if (dataGrid1.Columns.GetColumnByFieldName("jqty") != null)
                {
                    dataGrid1.Columns.GetColumnByFieldName("jqty").Visible = true;
                }
            }
            else
            {
                if (dataGrid1.Columns.GetColumnByFieldName("jqty") != null)
                {
                    dataGrid1.Columns.GetColumnByFieldName("jqty").Visible = false;
                }
            }
            iLoadPosCount = 0;
            // Reads the lowest storehouse code linked to the login office, limited to one row by
            // MakeSqlLimit. That value picks which product_loadplace row the lpv join uses further
            // down.
            sqlSelect = "SELECT scode from office_x_storehouse where ocode = " + GVar.LoginUser.OfficeCode;
            sqlSelect += " order by scode ";
            sqlSelect = GVar.Db.MakeSqlLimit(sqlSelect, 1);
            iLoadPosCount = GMod.ConvertToInt(GVar.Db.ExecuteScalarObject(sqlSelect));

            sqlSelect = "SELECT ";
            // DISTINCT and the INNER JOIN to product_loadplace lp share the same condition. The lp
            // join matches on office and product only, so a product with load places in several
            // storehouses returns several identical rows, and DISTINCT collapses them. Change both
            // places together.
            if (bool.Parse(m_cfgForm.GetValue("상품관리_모든창고적재위치조회", false.ToString())) == true && txtLoadplace.Text != string.Empty)
            {
                sqlSelect += " DISTINCT ";
            }

            sqlSelect += " a.code, a.code1, a.code2, a.prod_cate_code, a.prod_cate_code2,";
            sqlSelect += " a.prod_cate_code3, a.name, a.norm, a.pce_bcode1, a.pce_bcode2,";
            sqlSelect += " a.pce_bcode3, a.box_bcode1, a.box_bcode2, a.box_bcode3, a.tax_yn,";
            sqlSelect += " a.packqty, a.bowlpackqty, a.bowl_bcode1, a.bowl_bcode2, a.bowl_bcode3,  a.unit, a.stock_mng_yn, a.set_yn, a.hidden, a.remarks,";
            sqlSelect += " a.cust_buy_code, a.pic1, a.pic2, a.pic3, a.pic4, a.pic5, a.pic6,";
            sqlSelect += " a.pic1_add, a.pic2_add, a.pic3_add, a.pic4_add, a.pic5_add, a.pic6_add,";
            sqlSelect += " a.color_code, a.color_name, a.maker_code, a.maker_name, a.prod_wt,";
            sqlSelect += " a.eord_hidden, a.eord_stop_yn, a.eord_stop_reason, a.user_define1,";
            sqlSelect += " a.user_define2, a.user_define3, a.user_define4, a.user_define5, a.user_define6, a.user_define7,";
            sqlSelect += " a.user_define8, a.user_define9, a.user_define10, a.boru_code, a.boru_qty, a.box_code, a.box_qty, a.boru_x_box_yn, a.pos_main_yn,";
            sqlSelect += " b.pcode, b.ocode, b.buyprice, b.saleprice, b.baseprice,  ";
            sqlSelect += " b.sale_charge_code, ";
            sqlSelect += " b.pointrate, d.code1 AS cust_buy_code_d, b.data_updated, b.data_updater, a.data_created, a.data_creator, ";
            // Fixed values such as 0.0 AS buyrate and the empty pclassnm columns only reserve
            // result columns. This query never fills them.
            sqlSelect += " c.lv, d.comp_name AS cust_buy_name, 0.0 AS buyrate, ";
            sqlSelect += " e.name AS prod_cate_name2, f.name AS prod_cate_name3, g.name AS maker_code_name, ";
            sqlSelect += " h.name AS tax_name, '' AS pclassnm1, '' AS pclassnm2, '' AS pclassnm3, ";
            sqlSelect += " b.loadplace AS loadplace_d, lpv.min_optimum_qty AS min_optimum_qty_d, lpv.max_optimum_qty AS max_optimum_qty_d, 0.0 as jqty";

            // bowl and box repeat boru_qty and box_qty under other names, and piece is always an
            // empty string.
            sqlSelect += ", a.boru_qty as bowl, a.box_qty as box, '' as piece";

            // These account columns use the acsale and acbuy aliases, which exist only through the
            // joins added under the same license check. Because those joins are INNER, a product
            // whose sale or buy account code has no accounts row drops out of the result.
            if (GVar.License.IsAcntLicensed)
            {
                sqlSelect += ", b.acnt_code_sale, b.acnt_code_buy, b.acnt_tax_non, acsale.name as acnt_name_sale, acbuy.name as acnt_name_buy";
            }
            sqlSelect += ", a.user_define1, a.user_define2, a.user_define3, a.user_define4, a.user_define5, a.user_define6, a.user_define7, a.user_define8, a.user_define9, a.user_define10";


            if (this.m_bAllalorOptionYn)
            {
                sqlSelect += " , a.goods_kr, a.goods_eng, a.goods_color, a.goods_size, a.goods_origin, a.goods_cbm";
                sqlSelect += " , b.goods_buyprice, a.goods_zerostock, a.goods_volume, a.goods_cbm_s, a.goods_hscode, a.goods_stype";
                // The CASE maps goods_stype 0 and 1 to display labels. Any other value yields
                // NULL, and goods_saletype works the same way for 0, 1 and 2.
                sqlSelect += " , CASE a.goods_stype WHEN 0 THEN '제품' WHEN 1 THEN '상품' END AS goods_stype_nm";
                sqlSelect += " , a.goods_saletype,  CASE a.goods_saletype WHEN 0 THEN '판매' WHEN 1 THEN '미판매' WHEN 2 THEN '일시품절' END AS goods_saletype_nm";
                sqlSelect += " , a.ver_name, a.growth_rate, a.moqqty, a.product_period_mt";
                sqlSelect += " , a.pinking_except";
                sqlSelect += " , a.ordersum_except";
                sqlSelect += " , a.cafe24_code2_allalor";
                sqlSelect += " , a.ccc_except";
                sqlSelect += " , a.goods_ratio";
            }

            if (GVar.ConfigDB.AddonSollazo)
            {
                sqlSelect += " , a.extranum1, a.extranum2";
            }
            if (GVar.ConfigDB.AddonWeblink)
            {
                sqlSelect += " , a.fish_use_yn";
            }
            if (GVar.ConfigDB.AddonMelsavia)
            {
                sqlSelect += " , a.nopicking, a.pce_bcode3_qty, a.package_code, pa.name AS package_name";
            }
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                sqlSelect += " , a.zalletra_del_type, a.zalletra_prod_volume, a.zalletra_freeze_type, a.zalletra_freeze_price, a.zalletra_pack_price";
                sqlSelect += " , a.zalletra_qty_base, a.zalletra_qty_price";
            }
            // NOT inverts shop_hidden, so the column in the result holds the opposite flag. The s
            // alias comes from the LEFT JOIN to product_s added under the same flag, so products
            // without a product_s row give NULLs.
            if (GVar.ConfigDB.AddonShopManage)
            {
                sqlSelect += ", NOT shop_hidden as shop_hidden, s.p_origin";
            }
            if (GVar.ConfigDB.AddonJejoPro)
            {
                sqlSelect += " , b.makeprice";
            }
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                sqlSelect += " , a.jalvinix_lot";
            }

            // Box prices are the unit price times packqty. For example, buyprice 1200 with packqty
            // 10 gives boxbuyprice 12000.
            sqlSelect += ", (b.buyprice * a.packqty) AS boxbuyprice, (b.saleprice * a.packqty) AS boxsaleprice";

            if (GVar.ConfigDB.AddonGodo5)
            {
                sqlSelect += ", a.godo5_code";
            }
            if (GVar.ConfigDB.AddonCafe24)
            {
                sqlSelect += ", c24.cafe24_code AS cafe24_code";
            }

            if (this.m_bBritetiaCstOptionYn)
            {
                sqlSelect += ", a.cst_mix, a.cst_mix_color, a.cst_min_safe_qty, a.cst_max_safe_qty, a.cst_angle_norm, a.cst_angle_qty, a.cst_angle_per_qty, a.cst_produce_yn, a.cst_cutting_yn, a.cst_oneshot_yn ";
                sqlSelect += ", a.cst_pack_qty, a.cst_pack_box_qty";
                sqlSelect += ", a.cst_cycle_time, a.cst_cycle_rate";
                sqlSelect += ", CASE WHEN a.cst_produce_yn = 0 THEN '생산안함' ELSE '생산함' END cst_produce_yn_nm";
                sqlSelect += ", CASE WHEN a.cst_cutting_yn = 0 THEN '커팅안함' ELSE '커팅함' END cst_cutting_yn_nm";
                sqlSelect += ", CASE WHEN a.cst_oneshot_yn = 0 THEN '계속생산' ELSE '단발생산' END cst_oneshot_yn_nm";

                sqlSelect += " , a.cst_dipping_length, a.cst_thickness, a.cst_cutting_length, a.cst_standard_weight";
                sqlSelect += " , a.cst_qpp, a.cst_preheat_t, a.cst_preheat_c, a.cst_dipping_t";
                sqlSelect += " , a.cst_dipping_c, a.cst_dipping_s, a.cst_dry_t, a.cst_dry_c";
                sqlSelect += " , a.cst_cool_t, a.cst_cool_c, a.cst_release_t, a.cst_release_c, a.cst_release_r";
                sqlSelect += " , a.cst_division_qty";
                sqlSelect += " , a.cst_safe_update";
            }

            sqlSelect += " , a.pos_main_yn";

            if (GVar.ConfigDB.AddonExpriation)
            {
                sqlSelect += " , a.expriation_yn, a.expriation_type, a.expriation_day";
            }

            if (GVar.ConfigDB.AddonLotManage)
            {
                sqlSelect += " , a.mj_lot_yn";
            }

            if (GVar.ConfigDB.AddonGarmelin)
            {
                sqlSelect += ", a.custpricerate";
            }
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                sqlSelect += " , a.nosearch_pos, s.p_bigo AS shop_remarks";
            }
            if (GVar.ConfigDB.AddonAllalor)
            {
                // Adds piece, box and bowl barcode columns numbered 4 through 20: 17 numbers times
                // 3 kinds, or 51 columns.
                for (int i = 4; i <= 20; i++)
                {
                    sqlSelect += " , a.pce_bcode" + i.ToString();
                    sqlSelect += " , a.box_bcode" + i.ToString();
                    sqlSelect += " , a.bowl_bcode" + i.ToString();
                }
            }

            if (GVar.ConfigDB.AddonBrinelix1937Yn)
            {
                sqlSelect += " , a.franchise";
                sqlSelect += " , 0 as hpfsync";
            }


            if (GVar.ConfigDB.AddonBelnenor)
            {
                sqlSelect += ", a.lot_yn, a.accept_code, certificate_yn";
                sqlSelect += ", a.belnenor_exclusion";
            }
            if (GVar.ConfigDB.AddonRenlevik)
            {
                sqlSelect += ", a.udi_di, a.meddevitemseq, a.seq, a.udidiseq, a.rcpersalarycode";
                sqlSelect += ", a.mxcprc";
            }


            if (GVar.ConfigDB.AddonBrinelix1937Yn)
            {
                sqlSelect += ", a.mainCategory, a.subCategory";
            }
            if (GVar.ConfigDB.AddonJejoPro)
            {
                sqlSelect += ", pt.name as prod_type_name";
                sqlSelect += ", pt.color_code AS ptcolor_code";
            }

            sqlSelect += ", a.note";

            if (GVar.ConfigDB.AddonMarsaYn)
            {
                sqlSelect += " , a.marsa_prod_part";
            }

            sqlSelect += " , b.ordmaxqty";
            sqlSelect += " , b.ordminqty";

            // Only these database users get the placeholder stockedit columns, with zero quantity
            // and empty date.
            if (GVar.Db.DbUser == "dbuser_a" || GVar.Db.DbUser == "dbuser_b" || GVar.Db.DbUser == "dbuser_c")
            {
                sqlSelect += " , 0.0 AS stockedit_qty, '' AS stockedit_date";
            }

            if (GVar.ConfigDB.AddonChltmdans)
            {
                sqlSelect += ", 0 as keepqty, 0 AS non_qty, 0 AS non_qty_s";
            }

            // This setting test must match the one guarding the plto join below, or the select
            // would name an alias that is never joined.
            if (GVar.ConfigDB.AddonPlayAuto && GVar.ConfigDB.GetValue("플레이오토연동솔루션", "0") == "0")
            {
                sqlSelect += ", plto.sale_cd, plto.sku_cd";
            }

            // saleauto and buyauto carry the set flags only when set_yn is 1. Every other product
            // gets 0.
            sqlSelect += ", CASE a.set_yn WHEN 1 THEN a.set_saleauto ELSE 0 END as saleauto";
            sqlSelect += ", CASE a.set_yn WHEN 1 THEN a.set_buyauto ELSE 0 END as buyauto";

            if (GVar.ConfigDB.AddonLebj6307 == true)
            {
                if (GVar.License.RegisterID == "register_a" || GVar.License.RegisterID == "register_test")
                {
                    sqlSelect += ", a.lebj_autoexclyn";
                }
            }


            if(GVar.ConfigDB.AddonWeblink)
            {
                sqlSelect += " , c.lossrate1, c.lossrate2, c.lossrate3";
            }

            // The INNER JOINs to detail, category, maker and tax tables drop any product without a
            // matching row in each of them. The LEFT JOINs keep products that have no buy
            // customer, load place or link row, and return NULLs for those.
            sqlSelect += " FROM product_m as a ";
            // The detail table b holds one row per product and office. Callers filter on b.ocode,
            // so a re-read returns at most the login office's row.
            sqlSelect += " INNER JOIN product_d as b ON a.code = b.pcode ";
            sqlSelect += " INNER JOIN product_category as c on a.prod_cate_code = c.code ";
            if (GVar.License.IsAcntLicensed)
            {
                sqlSelect += " INNER JOIN accounts as acsale on b.acnt_code_sale = acsale.code";
                sqlSelect += " INNER JOIN accounts as acbuy on b.acnt_code_buy = acbuy.code";
            }
            sqlSelect += " LEFT JOIN customers as d on b.cust_buy_code_d = d.code ";

            if (GVar.ConfigDB.AddonShopManage)
            {
                sqlSelect += " LEFT JOIN product_s AS s on a.code = s.pcode";
            }

            sqlSelect += " INNER JOIN product_category2 as e on a.prod_cate_code2 = e.code ";
            sqlSelect += " INNER JOIN product_category3 as f on a.prod_cate_code3 = f.code ";
            sqlSelect += " INNER JOIN product_maker as g on a.maker_code = g.code ";
            // The tax name comes from dictionary category 4. The table name and the extra
            // condition come from the GMod helpers.
            sqlSelect += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " as h on a.tax_yn = h.code and h.cate_code = 4" + GMod.GetTransWhr("h");

            // When enabled and the office has its own category mapping, this restricts the result
            // to categories linked to the login office.
            if (m_bOfficePCategoryView == true && ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode))
            {
                sqlSelect += " INNER JOIN office_x_product_category i on i.prod_cate_code = a.prod_cate_code and i.ocode = " + GVar.LoginUser.OfficeCode;
            }

            if (bool.Parse(m_cfgForm.GetValue("상품관리_모든창고적재위치조회", false.ToString())) == true && txtLoadplace.Text != string.Empty)
            {
                sqlSelect += " INNER JOIN product_loadplace AS lp ON b.ocode=lp.ocode AND b.pcode=lp.pcode"; 
            }

            if (GVar.ConfigDB.AddonMelsavia)
            {
                sqlSelect += " INNER JOIN product_package_type as pa on a.package_code = pa.code ";
            }

            // lpv supplies the minimum and maximum optimum quantities for the single storehouse
            // found at the start. LEFT keeps products without a load place there, whose values
            // come back NULL.
            sqlSelect += " LEFT JOIN product_loadplace AS lpv ON b.ocode=lpv.ocode AND b.pcode=lpv.pcode AND lpv.scode =" + iLoadPosCount;

            if (GVar.ConfigDB.AddonJejoPro)
            {
                sqlSelect += " LEFT JOIN product_type as pt on a.prod_type = pt.code ";
            }

            // The subquery folds several link rows per product into one with MAX, so the LEFT JOIN
            // cannot multiply product rows.
            if (GVar.ConfigDB.AddonPlayAuto && GVar.ConfigDB.GetValue("플레이오토연동솔루션", "0") == "0")
            {
                sqlSelect += " LEFT JOIN (";
                sqlSelect += " SELECT pcode, MAX(sale_cd) AS sale_cd, MAX(sku_cd) AS sku_cd";
                sqlSelect += " FROM playauto20_prod_link";
                sqlSelect += " GROUP BY pcode";
                sqlSelect += " ) AS plto ON a.code = plto.pcode";
            }
            if (GVar.ConfigDB.AddonCafe24)
            {
                sqlSelect += " LEFT JOIN (";
                // The key k is built from a 14-character timestamp and a 10-digit zero-padded key
                // code, so the code field starts at position 25. That field is padded to 100
                // characters, and code2 then starts at 125. SUBSTRING cuts each part back out, and
                // RTRIM removes the padding.
                sqlSelect += " SELECT c24k.pcode, RTRIM(SUBSTRING(c24k.k, 25, 100)) AS cafe24_code, SUBSTRING(c24k.k, 125) AS cafe24_code2 FROM (";
                // MIN over these fixed-width strings picks, per product, the earliest-created
                // link, and the key code breaks ties. Only links whose key belongs to the login
                // office are considered, through the join on ck.ocode.
                sqlSelect += " SELECT l.pcode, MIN(CONCAT(DATE_FORMAT(l.data_created, '%Y%m%d%H%i%s'), LPAD(l.c24_kcode, 10, '0'), RPAD(l.cafe24_code, 100, ' '), l.code2)) AS k";
                sqlSelect += " FROM cafe24_prod_link AS l";
                sqlSelect += " INNER JOIN cafe24_key AS ck ON (ck.code = l.c24_kcode AND ck.ocode = " + GVar.LoginUser.OfficeCode + ")";
                sqlSelect += " GROUP BY l.pcode) AS c24k";
                sqlSelect += " ) AS c24 ON a.code = c24.pcode";
            }

            return sqlSelect;
        }

        /// <summary>
        /// Counts the selection by enumerating it. Two or more rows go to MutilEdit. Zero or one
        /// goes to UnitEdit, which works from the focused row and reports when there is none.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            long iSelCnt = 0;
            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                iSelCnt++;
            }

            if (iSelCnt > 1)
            {
                this.MutilEdit();
            }
            else
            {
                this.UnitEdit();
            }
        }

        /// <summary>
        /// Edits the focused product in the window that matches its set_yn: 1 opens the set window
        /// in mode 1, 2 opens it in mode 2 if box products are enabled, and anything else opens the
        /// general product window. Cancelling any dialog leaves the sheet untouched.
        /// </summary>
        private void UnitEdit()
        {
            if (RcpersalarycodeCheck() == false) return;

            string _code = GetRowKey(dataGrid1.View.FocusedRowHandle);
            // "-1" marks that no linked bundle or box product needs refreshing. Only the general
            // product window replaces these values.
            string boruCode = "-1";
            string boxCode = "-1";
            SaveMode saveModeBoru = SaveMode.NONE;
            SaveMode saveModeBox = SaveMode.NONE;

            if (_code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return;
            }

            // Turns the grid row handle into a list index into m_dtTable. This relies on the grid
            // being bound to m_dtTable, so that sorting or grouping in the grid does not break the
            // lookup.
            DataRow selectedRow = m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(dataGrid1.View.FocusedRowHandle)];

            if (selectedRow["set_yn"].ToString() == "1")
            {
                if (m_bSetUseYn == false)
                {
                    MessageBox.Show(Properties.Resources.Str05874, Properties.Resources.Str01055);
                    return;
                }

                // 세트상품 수정
                ProductSetSaveWindow window = new ProductSetSaveWindow(SaveMode.EDIT, 1, "")
                {
                    Owner = this.Owner,
                    Code = _code,
                    FirstFocusFieldName = dataGrid1.CurrentColumn.FieldName
                };

                if (window.ShowDialog() != true)
                {
                    return;
                }

            }
            else if (selectedRow["set_yn"].ToString() == "2")
            {
                if (m_bBoxUseYn == false)
                {
                    MessageBox.Show(Properties.Resources.Str05923, Properties.Resources.Str01055);
                    return;
                }

                // 박스상품 수정
                ProductSetSaveWindow window = new ProductSetSaveWindow(SaveMode.EDIT, 2, "")
                {
                    Owner = this.Owner,
                    Code = _code,
                    FirstFocusFieldName = dataGrid1.CurrentColumn.FieldName
                };

                if (window.ShowDialog() != true)
                {
                    return;
                }
            }
            else
            {
                // 일반상품 수정
                ProductSaveWindow window = new ProductSaveWindow(SaveMode.EDIT)
                {
                    Owner = this.Owner,
                    Code = _code,
                    FirstFocusFieldName = dataGrid1.CurrentColumn.FieldName
                };

                if (window.ShowDialog() != true)
                {
                    return;
                }

                // The general save window reports the bundle and box product codes with their own
                // save modes. They are refreshed after the main row, and can be added as new rows
                // if the save created them.
                boruCode = window.Code_Boru;
                saveModeBoru = window.m_saveMode_Boru;

                boxCode = window.Code_Box;
                saveModeBox = window.m_saveMode_Box;

                isHideProduct = window.isHideProduct;
            }


            // After a hide, the set rows tied to the product are updated unless the set-hide
            // filter combo is at index 2.
            if (m_bSetUseYn == true && isHideProduct == true)
            {
                if (this.cmbSetHide.SelectedIndex != 2)
                {
                    this.UpdateSetRow(_code);
                }
            }

            // EDIT mode re-reads the product and overwrites its existing row in m_dtTable.
            RefreshSheetRow(_code, SaveMode.EDIT);

            if (boruCode != "-1")
            {
                RefreshSheetRow_BoxProduct(boruCode, saveModeBoru);
            }

            if (boxCode != "-1")
            {
                RefreshSheetRow_BoxProduct(boxCode, saveModeBox);
            }

        }


        /// <summary>
        /// IsAllUncheckedSet ends up true only when every selected row has set_yn "1". The loop
        /// stops at the first row that is not a set. The window receives the grid itself and works
        /// from its selection.
        /// </summary>
        private void MutilEdit()
        {
            bool IsAllUncheckedSet = true;

            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                if (drv.Row["set_yn"].ToString() != "1")
                {
                    IsAllUncheckedSet = false; break;
                }
            }

            ProductMutilSaveWindow window = new ProductMutilSaveWindow(dataGrid1)
            {
                Owner = this.Owner,
                IsOnlySet = IsAllUncheckedSet
            };

            if (window.ShowDialog() != true)
            {
                return;
            }

            // The wait cursor covers the per-row database re-reads that follow.
            this.Cursor = Cursors.Wait;
            isHideProduct = window.isHideProduct;
            RefreshSheetMutilRow();
            this.Cursor = Cursors.Arrow;

        }

        /// <summary>
        /// Re-reads one product for the login office and merges it into m_dtTable according to the
        /// save mode. If the query returns nothing, for example when an INNER JOIN has no match,
        /// the sheet and tree are left unchanged. Every mode computes price percentages and stock
        /// category values before the row reaches the table, and all paths that find a row end with
        /// refresh_tree.
        /// </summary>
        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            string sqlSelect = string.Format("{0} WHERE a.code = {1} and b.ocode = {2}", GetSqlSelect(), _code, GVar.LoginUser.OfficeCode);
            DataRow dr = GVar.Db.GetDataRow(sqlSelect);

            if (dr == null)
                return;

            switch (_savemode)
            {
                case SaveMode.ADDNEW:
                    PricePct_Basic(dr);
                    Add_StockCurrentCategory(_code, dr);
                    m_dtTable.ImportRow(dr);
                    if (m_isLoadplaceColumnAllShow == true)
                    {
                        this.UpdateProductLoadplace(dr);
                    }
                    // ImportRow appends, so the new product sits at list index Count - 1, and that
                    // row is selected.
                    dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
                    m_countAll++;

                    RefreshDataCount();
                    break;
                case SaveMode.COPY:
                    PricePct_Basic(dr);
                    Add_StockCurrentCategory(_code, dr);
                    m_dtTable.ImportRow(dr);
                    if (m_isLoadplaceColumnAllShow == true)
                    {
                        this.UpdateProductLoadplace(dr);
                    }

                    // Select_Multi_Find runs with prod cleared, and the old value is restored
                    // right after.
                    string _prod = this.prod;
                    this.prod = string.Empty;
                    this.Select_Multi_Find(dr["code"].ToString(), null, false);
                    this.prod = _prod;

                    dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
                    m_countAll++;

                    RefreshDataCount();
                    break;
                case SaveMode.EDIT:
                    // The current item is saved before the Select_Multi calls and set back
                    // afterwards, so focus stays where the user was.
                    object cur = dataGrid1.CurrentItem;

                    this.Select_Multi_First();
                    this.Select_Multi(_code, dr);
                    dataGrid1.CurrentItem = cur;
                    
                    PricePct_Basic(dr);
                    Add_StockCurrentCategory(_code, dr);

                    // DataRowOverwrite puts the fresh values into the matching row of m_dtTable
                    // instead of appending a new one.
                    GVar.Db.DataRowOverwrite(dr, m_dtTable);

                    if (m_isLoadplaceColumnAllShow == true)
                    {
                        this.UpdateProductLoadplace(dr);
                    }
                    break;
            }

            refresh_tree();
        }

        /// <summary>
        /// Refreshes every selected product after a multi-edit, with a progress dialog that
        /// advances once per refreshed row.
        /// </summary>
        private void RefreshSheetMutilRow()
        {
            double procCount = 0;
            long i = 0;
            // The selection count is converted to double for the progress dialog and back to int
            // for the array size. Both hold the same number.
            procCount = (double.Parse(dataGrid1.SelectedItems.Count.ToString()));
            string[] sltCode = new string[int.Parse(procCount.ToString())];

            ProgressDialog window = new ProgressDialog();
            window.Show(this.Owner, Properties.Resources.Str05911, procCount);

            // The codes are copied into the array first, so the loop below does not enumerate the
            // grid selection while rows of m_dtTable are being overwritten.
            foreach (DataRowView dr in dataGrid1.SelectedItems)
            {
                sltCode[i] = dr.Row["code"].ToString();
                i++;
            }


            //최초한번만 
            this.Select_Multi_First();

            for (i = 0; i < sltCode.Length; i++)
            {
                // Each code gets its own query built from a fresh GetSqlSelect, so the jqty
                // visibility and storehouse lookup run again for every row.
                string sqlSelect = string.Format("{0} WHERE a.code = {1} and b.ocode = {2}", GetSqlSelect(), sltCode[i].ToString(), GVar.LoginUser.OfficeCode);
                DataRow dr = GVar.Db.GetDataRow(sqlSelect);

                // A missing product is skipped; the remaining rows are still refreshed.
                if (dr == null)
                    continue;

                //한개 다를때마다
                this.Select_Multi(sltCode[i].ToString(), dr);
                PricePct_Basic(dr);
                Add_StockCurrentCategory(sltCode[i].ToString(), dr);

                //세트숨김일 때 하위상품 업데이트
                if (m_bSetUseYn == true && isHideProduct == true && cmbSetHide.SelectedIndex != 2)
                {
                    this.UpdateSetRow(sltCode[i].ToString());
                }

                GVar.Db.DataRowOverwrite(dr, m_dtTable);

                window.Increase();
            }

            window.Close();

            refresh_tree();
        }

        /// <summary>
        /// Opens the add window with the continue option. The window calls SaveWindowHandler after
        /// each save, and that handler puts the new rows into the sheet.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (RcpersalarycodeCheck() == false) return;

            J3Main.BaseClasses.TreeDataObject objSel = trvProt.SelectedItem as J3Main.BaseClasses.TreeDataObject;

            ProductSaveWindow window = new ProductSaveWindow(SaveMode.ADDNEW)
            {
                Owner = this.Owner,
                IsShowContinue = true,
                CallerHandler = new SaveWindowDelegate(SaveWindowHandler)
            };

            // A level 2 tree node is passed as the category itself. Any other node goes to
            // Cate_code_temp.
            if (objSel != null)
            {
                if (objSel.lv == 2)
                {
                    window.Cate_code = objSel.Id;

                    if (GVar.ConfigDB.AddonSoltelio)
                    {
                        string sql = string.Empty;

                        // Reads the selected category's name and its parent category's name
                        // through parent_code. The window receives them as preset name and norm.
                        sql = "SELECT a.name as pnorm, b.name as pname FROM product_category AS a INNER JOIN product_category AS b ON (a.parent_code = b.code)";
                        sql += string.Format(" WHERE a.code = {0}", objSel.Id);

                        DataRow row = GVar.Db.GetDataRow(sql);

                        if (row != null)
                        {
                            window.Soltelio_Pname = row["pname"].ToString();
                            window.Soltelio_Pnorm = row["pnorm"].ToString();
                        }
                    }
                }
                else
                {
                    window.Cate_code_temp = objSel.Id;
                }
            }

            if (window.ShowDialog() != true)
            {
                return;
            }

            // Raising Click again reopens the add window with the same tree selection. The call is
            // synchronous, so each continued add runs inside the previous handler call.
            if (window.chkContinueSave.IsChecked == true)
            {
                this.btnAdd.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        /// <summary>
        /// Name search only rebuilds the tree.
        /// </summary>
        private void btnNameSearch_Click(object sender, RoutedEventArgs e)
        {
            refresh_tree();
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            if (RcpersalarycodeCheck() == false) return;

            // isEachRow chooses how the row is found: by focused row handle, or by primary key
            // when only a selection exists.
            bool isEachRow = true;
            string _code = GetRowKey(dataGrid1.View.FocusedRowHandle);


            // With no focused row but exactly one selected row, that row's code is used. The loop
            // runs once.
            if (_code == null && dataGrid1.SelectedItems.Count == 1)
            {
                isEachRow = false;

                foreach (DataRowView dr in dataGrid1.SelectedItems)
                {
                    _code = dr.Row["code"].ToString();
                }
            }

            if (_code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_COPY_SELECT);
                return;
            }

            DataRow row;
            if (isEachRow)
            {
                row = m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(dataGrid1.View.FocusedRowHandle)];
            }
            else
            {
                // Rows.Find looks up m_dtTable by its primary key, so that table needs a key on
                // code.
                row = m_dtTable.Rows.Find(_code);
            }

            // set_yn 1 is copied in the set window, while set_yn 2 is refused with a message. All
            // other products use the general window in COPY mode.
            if (row["set_yn"].ToString() == "1")
            {
                if (m_bSetUseYn == false)
                {
                    MessageBox.Show(Properties.Resources.Str05874, Properties.Resources.Str01055);
                    return;
                }

                // 세트상품 복사
                ProductSetSaveWindow window = new ProductSetSaveWindow(SaveMode.COPY, 1, "")
                {
                    Owner = this.Owner,
                    Code = _code,
                    CallerHandler = new SaveWindowDelegate(SaveWindowHandler),
                    IsShowContinue = true
                };

                if (window.ShowDialog() != true)
                {
                    return;
                }

            }
            else if (row["set_yn"].ToString() == "2")
            {
                MessageBox.Show(Properties.Resources.Str05873, Properties.Resources.Str01055);
                return;
            }
            else
            {
                // 복사
                ProductSaveWindow window = new ProductSaveWindow(SaveMode.COPY)
                {
                    Owner = this.Owner,
                    Code = _code,
                    CallerHandler = new SaveWindowDelegate(SaveWindowHandler),
                    IsShowContinue = true
                };

                if (window.ShowDialog() != true)
                {
                    return;
                }
            }

            // SaveWindowHandler appends the rows it imports to the end of m_dtTable, so the last
            // list index is selected and focused.
            int selectRowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTable.Rows.Count - 1);
            this.dataGrid1.SelectItem(selectRowHandle);
            this.dataGrid1.View.FocusedRowHandle = selectRowHandle;
            return;
        }

        /// <summary>
        /// Called by the save windows after each save; also adds the linked bundle and box
        /// products, which the save may have created, or refreshes them when already in the sheet.
        /// </summary>
        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            this.RefreshSheetRow(_code, _saveMode);

            // Looks up the saved product's linked bundle code. If one is found, it is refreshed as
            // EDIT when m_dtTable already has that code, and as ADDNEW otherwise.
            string sql = "select boru_code from product_m where code = " + _code;
            string bCode = GVar.Db.ExecuteScalar(sql, false);

            if (bCode != string.Empty && bCode != null)
            {
                this.RefreshSheetRow(bCode, m_dtTable.Select("code = " + bCode).Length > 0 ? SaveMode.EDIT : SaveMode.ADDNEW);
            }

            // The box code is handled the same way as the bundle code, after it, so when both
            // exist the box product is refreshed last.
            sql = "select box_code from product_m where code = " + _code;
            string bxCode = GVar.Db.ExecuteScalar(sql, false);

            if (bxCode != string.Empty && bxCode != null)
            {
                this.RefreshSheetRow(bxCode, m_dtTable.Select("code = " + bxCode).Length > 0 ? SaveMode.EDIT : SaveMode.ADDNEW);
            }
        }

        /// <summary>
        /// Deletion needs the DEL authority for this form. An empty selection only shows a message.
        /// Focus returns to the grid in every case where deletion is attempted.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // 사용권한 체크
            if (GVar.Auth.CheckAuth(GetType().Name, AuthorityType.DEL,
                    false, true, true) == false)
            {
                return;
            }

            // With this addon, only office code 1 may delete. Any other office sees a message, and
            // this window closes.
            if (GVar.ConfigDB.AddonHanForYu == true && GVar.LoginUser.OfficeCode != 1)
            {
                MessageBox.Show("상품삭제는 본사에서만 가능합니다.", "확인");
                this.Close();
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str05398);
                return;
            }

            //삭제해도 될 경우
            this.Cursor = System.Windows.Input.Cursors.Wait;
            // DataDelete reports success as a bool. The tree is rebuilt only when it returns true.
            bool ret = DataDelete();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
            dataGrid1.View.Focus();
            if (ret)
                this.refresh_tree();
        }
    }
}

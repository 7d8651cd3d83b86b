/*
 * Loads one product for editing. It builds a SELECT over the product master and its per-office
 * detail row, and the column list grows with the enabled add-ons, license settings and database
 * user. The result replaces m_dtTable. For a set product, when set handling applies, the set's
 * component rows also go into m_dtChildProdTable. In every other successful case any earlier
 * component table is disposed, so the two tables always describe the same product.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using J3Main.BaseClasses;
using MjWpfForms;
using System.ComponentModel;
using System.Drawing.Imaging;
using DevExpress.Data;
using System.Net.Sockets;
using System.Net.Mime;
using Microsoft.Win32;
using AxKisPosAgentLib;
using System.Windows.Threading;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using DevExpress.Xpf.Editors;
using MjWpfForms.ZipCode;
using System.Data.OleDb;

namespace J3Main
{
    /// <summary>
    /// ProductMutilSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductMutilSaveWindow : Window
    {        
        #region 상품 내역 가져오기        
       
        #region LoadDataTable
        /// <summary>
        /// Returns false when the code isn't numeric or no row matches, and true otherwise. Callers
        /// must check the result before reading m_dtTable, which may then be null or empty.
        /// </summary>
        private Boolean LoadDataTable(string _code)
        {
            long lCode;
            // Parsing to long means only the numeric value reaches the WHERE text. For example, "
            // 00123 " becomes 123. An input such as "A12" returns false before m_dtTable is
            // touched, so the previous product's table stays in place.
            if (!long.TryParse(_code, out lCode))
                return false;

            string sSql = "select";

            sSql += " a.code, a.code1, a.code2, a.prod_cate_code, a.prod_cate_code2,";
            sSql += " a.prod_cate_code3, a.name, a.norm, a.pce_bcode1, a.pce_bcode2,";
            sSql += " a.pce_bcode3, a.box_bcode1, a.box_bcode2, a.box_bcode3, a.bowl_bcode1, a.bowl_bcode2, a.bowl_bcode3, a.tax_yn,";
            sSql += " a.packqty, a.bowlpackqty, a.unit, a.stock_mng_yn, a.set_yn, a.hidden, a.remarks,";
            sSql += " a.cust_buy_code, a.pic1, a.pic2, a.pic3, a.pic4, a.pic5, a.pic6,";
            sSql += " a.pic1_add, a.pic2_add, a.pic3_add, a.pic4_add, a.pic5_add, a.pic6_add,";
            // 2013-01-11 Backup 이미지 처리
            sSql += " a.pic1 as pic1_back, a.pic2 as pic2_back, a.pic3 as pic3_back, a.pic4 as pic4_back, a.pic5 as pic5_back, a.pic6 as pic6_back,";
            // The pic*_back aliases repeat the stored picture values, and the pic*_change columns
            // are constant zeros. Each loaded row therefore carries its original picture values
            // beside the editable ones, with an unchanged flag for each.
            sSql += " 0 as pic1_change, 0 as pic2_change, 0 as pic3_change, 0 as pic4_change, 0 as pic5_change, 0 as pic6_change,";
            sSql += " a.color_code, a.color_name, a.maker_code, a.maker_name, a.prod_wt,";
            sSql += " a.eord_hidden, a.eord_stop_yn, a.eord_stop_reason, a.user_define1,";
            sSql += " a.user_define2, a.user_define3, a.user_define4, a.user_define5, a.user_define6, a.user_define7,";
            sSql += " a.user_define8, a.user_define9, a.user_define10, a.boru_code, a.boru_qty, a.box_code, a.box_qty, a.boru_x_box_yn, a.pos_main_yn,";            
            sSql += " b.pcode, b.ocode, b.buyprice, b.saleprice, b.baseprice,  ";
            // These two quantities are constant zeros, not stored values, so every loaded row
            // starts with 0 for both.
            sSql += " 0 as min_optimum_qty, 0 as max_optimum_qty, b.sale_charge_code, ";
            // 2012-04-09 : 빠진 항목 추가
            sSql += " b.pointrate, b.cust_buy_code_d, b.data_updated, b.data_updater,  ";
            sSql += " c.name AS data_updater_name, d.name AS data_creator_name, e.name as sale_charge_name,";            
            sSql += " a.data_creator, a.data_created, ";

            // 2011-09-13 : 매입,매출계정 추가
            sSql += " b.acnt_code_sale, b.acnt_code_buy, b.acnt_tax_non, acsale.name as acnt_name_sale, acbuy.name as acnt_name_buy";

            //2013-08-21 재고자동차감
            sSql += " , a.stockuseup";

            //2014-05-28 - 매장미노출
            sSql += " , a.shop_hidden";

            // 슬링커 용 : 2014-09-12
            if (GVar.ConfigDB.AddonShopLinker)
            {
                // code1 and slinkercode are also selected under _back aliases, so the values as
                // loaded stay available next to the editable columns.
                sSql += " , a.slinkercode, a.code1 as code1_back, a.slinkercode as slinkercode_back";
            }
      
            // 제주 PRO : 2013-09-30
            if (GVar.ConfigDB.AddonJejoPro)
            {
                sSql += " , a.prod_type";
            }

            // 2014-11-05 매입가 칼럼 추가
            if (GVar.License.bWelrarioAgencyYn && ModValsaLin_Function.GetValsaLinProdBuyYn())
            {
                // This column is added only when both the license flag and the function result are
                // true.
                sSql += " , b.buyprice_sg";
            }

            sSql += " , b.pointrate";

            // 첨부파일 사용
            sSql += " , a.attachedfile";



            // This depends on a field of this window rather than on a config flag, so its value
            // must be set before this method runs.
            if (m_bAllalorOptionYn == true)
            {
                sSql += " , a.goods_kr, a.goods_eng, a.goods_color, a.goods_size, a.goods_origin, a.goods_cbm";
                sSql += " , b.goods_buyprice, a.goods_zerostock, a.goods_volume, a.goods_cbm_s, a.goods_hscode, a.goods_stype";
                sSql += " , a.goods_saletype"; // 2016-03-08 : 상품 재고 연동 여부 추가                

                //2016-03-16 : 출고재고연동 // 판매처 출고시 재고연동
                sSql += " , a.usestock_exc";
                sSql += " , a.ver_name, a.growth_rate, a.moqqty, a.product_period_mt"; // 2016-03-24 : 버전추가

                sSql += " , a.pinking_except"; //핑킹제외
                sSql += " , a.ordersum_except"; //주문집계제외
                sSql += " , a.cafe24_code2_allalor";
                sSql += " , a.ccc_except"; // 원양CCC제외하기
                sSql += " , a.goods_ratio"; //원단비율
            }

            // 2015-12-17
            if (GVar.ConfigDB.AddonSollazo == true)
            {
                sSql += " , a.extranum1, a.extranum2";
            }
            
            // 2016-03-07
            if (GVar.ConfigDB.AddonMelsavia == true)
            {
                sSql += " , a.nopicking, a.pce_bcode3_qty, a.package_code";
            }

            // Godomall : 2016-03-21
            if (GVar.ConfigDB.AddonGodo5 == true)
            {
                // As with the other _back columns, godo5_code is selected twice so the loaded
                // value is kept beside the editable one.
                sSql += " , a.godo5_code, a.godo5_code as godo5_code_back";
            }

            // 자동 세트 [Ver.26009 추가] 2016-06-08
            sSql += " , a.boru_saleauto, a.boru_buyauto, a.box_saleauto, a.box_buyauto";

            // 세트 자동관리
            if (GVar.ConfigDB.AddonProductSet || GVar.ConfigDB.AddonMarsaYn)
                sSql += " , a.set_saleauto, a.set_buyauto";

            // 제주PRO : 제조원가(2016-05-26 : 26096 ~ )
            if (GVar.ConfigDB.AddonJejoPro)
                sSql += " , b.makeprice";

            // 2016-07-28
            if (GVar.ConfigDB.AddonCp2201Yn)
                sSql += " , a.jalvinix_lot";

            // 카페24 필드 추가
            if (GVar.ConfigDB.AddonCafe24)
            {
                sSql += ", a.cafe24_code";
            }

            // 2016-08-29
            if (GVar.ConfigDB.AddonBritetiaCST)
            {
                sSql += ", a.cst_mix, a.cst_mix_color, a.cst_min_safe_qty, a.cst_max_safe_qty, a.cst_angle_norm, a.cst_angle_qty, a.cst_angle_per_qty, a.cst_produce_yn, a.cst_cutting_yn, a.cst_oneshot_yn";

                // 포장
                sSql += ", a.cst_pack_qty, a.cst_pack_box_qty";

                // 작업시간
                sSql += ", a.cst_cycle_time, a.cst_cycle_rate";

                // 작업수치
                sSql += " , a.cst_dipping_length, a.cst_thickness, a.cst_cutting_length, a.cst_standard_weight";
                sSql += " , a.cst_qpp, a.cst_preheat_t, a.cst_preheat_c, a.cst_dipping_t";
                sSql += " , a.cst_dipping_c, a.cst_dipping_s, a.cst_dry_t, a.cst_dry_c";
                sSql += " , a.cst_cool_t, a.cst_cool_c, a.cst_release_t, a.cst_release_c, a.cst_release_r";
                sSql += " , a.cst_division_qty";
                sSql += " , a.cst_safe_update";
            }

            // 축산이력
            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                sSql += " , a.part_type, a.animal_code";
                sSql += " , a.animal_type "; // 축종(2018-01-22)
                sSql += " , a.origin_type "; // 원산지
            }

            // 2020-04-06 : 유통기한.
            if (GVar.ConfigDB.AddonExpriation == true)
            {
                sSql += " , a.expriation_yn, a.expriation_type, a.expriation_day";
            }


            // 로트관리
            if (GVar.ConfigDB.AddonLotManage == true)
            {
                sSql += " , a.mj_lot_yn";
            }

            if (GVar.ConfigDB.AddonGarmelin)
            {
                sSql += ", a.custpricerate";
            }

            // 플레이오토
            if (GVar.ConfigDB.AddonPlayAuto)
            {
                sSql += ", a.pt_pmcode, a.pt_pdcode";
            }

            // 2018-02-20
            if (GVar.ConfigDB.AddonRenlevik)
            {
                sSql += ", udi_di, meddevitemseq, seq, udidiseq, entpname, cobtypename, itemname, typename, brandname, permitno, meaclassno, grade, uselotno, useitemseq, usemanufym, usetimelimit, packquantity, usersterilizationyn, kityn";

                sSql += ", rcpersalarycode"; // 본인부담금비율코드

                // 최대가, 권장소비자가
                sSql += ", a.beforeadtstadd, a.beforemxcprc, a.adtstadd, a.mxcprc";
            }

            // 2020-01-02 : 피킹담당자 코드(레벤4 ~ 20까지만)
            if (GVar.ConfigDB.AddonAllalor == true)
            {
                int j;

                // j runs from 4 to 20 inclusive and adds 17 × 3 = 51 barcode columns. For example,
                // j = 4 adds pce_bcode4, box_bcode4 and bowl_bcode4. Numbers 1 to 3 are already in
                // the fixed column list.
                for (j = 4; j < 21; j++)
                {
                    sSql += " , a.pce_bcode" + j.ToString(); 
                    sSql += " , a.box_bcode" + j.ToString();
                    sSql += " , a.bowl_bcode" + j.ToString();
                }                
            }

            // string.Equals here is an exact, case-sensitive match, so franchise is selected only
            // for these four database user names.
            if (GVar.Db.DbUser.Equals("custuser01") || GVar.Db.DbUser.Equals("custuser02") || GVar.Db.DbUser.Equals("custuser03") || GVar.Db.DbUser.Equals("custuser04"))
            {
                sSql += ", a.franchise";
            }

            if (GVar.ConfigDB.AddonBelnenor)
            {
                sSql += ", a.lot_yn, a.accept_code, certificate_yn";
                sSql += ", a.belnenor_exclusion"; // 2020-12-03 : 외부연동 제외하기 필드 추가함.
            }

            if (GVar.ConfigDB.AddonBrinelix1937Yn)
                sSql += ", a.mainCategory, a.subCategory";

            // 2020-09-07 : 카테고리
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                sSql += " , a.nosearch_pos";
                sSql += " , a.zalletra_del_type, a.zalletra_prod_volume, a.zalletra_freeze_type, a.zalletra_freeze_price, a.zalletra_pack_price"; // 포장가(2020-09-18)
                sSql += " , a.zalletra_qty_base, a.zalletra_qty_price"; // 용량 기준(2020-10-14)
            }

            if (GVar.ConfigDB.AddonMarsaYn)
            {
                sSql += " , a.brameza_prod_part"; // 생산 파트
            }
            // 2020-10-01 : 수산제외 여부
            if (GVar.ConfigDB.AddonWeblink)
            {
                sSql += " , a.fish_use_yn";
            }


            // 2020-11-13
            if (GVar.ConfigDB.AddonGoldentr)
            {
                sSql += ", a.cj_box_type, a.invpackqty"; // CJ택배.박스분류(CJ)
            }

            // 문전송주문.
            if (GVar.ConfigDB.AddonBrinelix1937Yn || GVar.Db.DbUser == "custuser02")
            {
                // Either the add-on or one specific database user turns these two columns on.
                sSql += ", a.online_prod_ordertime_yn, a.online_prod_ordertime"; // 요일설정사용여부. 요일설정(문전/판매처제외).
            }

            // 문전송 품목제외(2021-03-22)
            sSql += ", a.eord_Infinite_stock"; // 무한재고.
            sSql += ", a.eord_is_box_only_ord"; // 박스단위 주문여부


            // 주문수량 설정 추가
            sSql += ", b.ordmaxqty"; // 주문최대수량
            sSql += ", b.ordminqty"; // 주문최소수량


            if (GVar.ConfigDB.AddonLebj6307 == true)
            {             //20210411 상품등록화면 자동품절 체크항목 추가
                // This column is added only when the Alrovex add-on is on and the license is one
                // of these two register IDs.
                if( GVar.License.RegisterID == "custuser05" || GVar.License.RegisterID == "custuser06")
                {
                    sSql += ", a.lebj_autoexclyn "; //문전송 품목제외
                }
            }

            // The two joins to accounts are inner joins. A product with no detail row for this
            // office, or with a sale or buy account code missing from accounts, yields no row and
            // the method returns false. The employee joins are left joins, so a missing updater,
            // creator or charge employee only leaves that name null.
            sSql += " from product_m as a";       
            sSql += " inner join product_d as b on a.code = b.pcode";
            sSql += " inner join accounts as acsale on b.acnt_code_sale = acsale.code";
            sSql += " inner join accounts as acbuy on b.acnt_code_buy = acbuy.code";
            sSql += " left join employees as c on a.data_updater=c.code";
            sSql += " left join employees as d on a.data_creator=d.code";
            sSql += " left join employees as e on b.sale_charge_code = e.code"; // 담당자(2020-04-08)

            // lCode comes from the parsed long, so this clause always holds numeric text. The
            // office filter limits the detail row to the logged-in office.
            sSql += " where a.code=" + lCode.ToString();

            // 2011-04-26 : 공용 상품인 경우 그룹사는 입력형식 "현재 지점코드" 고정
            sSql += " and b.ocode=" + GVar.LoginUser.OfficeCode.ToString();

            // m_dtTable is replaced before the empty check, so a failed lookup still discards the
            // previously loaded product table.
            m_dtTable = GVar.Db.GetDataTable(sSql, true, false);

            // Only the first row is inspected after this point.
            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
                return false;


            // 세트인 경우.
            #region 세트인 경우
            if (Convert.ToSByte(m_dtTable.Rows[0]["set_yn"]) == 1)
            {                 

                // Component rows are loaded only when the row's set_yn is 1, one of the two set
                // add-ons is on, and IsOnlySet is true. Any other case falls through to the
                // cleanup below.
                if (GVar.ConfigDB.AddonProductSet || GVar.ConfigDB.AddonMarsaYn)
                {
                    if (IsOnlySet)
                    {
                        // 세트명품 데이터 불러오기
                        sSql = "SELECT m.code, m.code1, s.child_qty, d.buyprice, d.saleprice, d.baseprice";
                        sSql += " FROM product_set s";
                        sSql += " INNER JOIN product_m m ON s.child_pcode = m.code";
                        sSql += " INNER JOIN product_d d ON m.code = d.pcode";
                        sSql += " WHERE s.parent_pcode = " + lCode.ToString();
                        sSql += string.Format(" AND d.ocode = {0}", GVar.LoginUser.OfficeCode);

                        // The component query takes each child product's code, code1, quantity and
                        // prices from the detail row for the same office as the parent.
                        m_dtChildProdTable = GVar.Db.GetDataTable(sSql, true, false);

                        // This returns true whether or not the component query produced rows, and
                        // it skips the cleanup so the new component table is kept.
                        return true;
                    }
                }
            }
            #endregion

            // For a non-set product, or when set handling doesn't apply, a component table from an
            // earlier load is disposed and nulled. It then can't remain paired with the newly
            // loaded product.
            if (m_dtChildProdTable != null)
            {
                m_dtChildProdTable.Dispose();
                m_dtChildProdTable = null;
            }

            // Reaching this point means m_dtTable holds at least one row and m_dtChildProdTable is
            // null.
            return true;
        }
        #endregion        
        #endregion

    }
}

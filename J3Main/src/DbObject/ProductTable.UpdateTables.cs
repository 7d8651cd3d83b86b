/*
 * Builds UPDATE statements for an edited product. Each column is appended through
 * m_db.UpdateAppendA or UpdateAppendN into a StringBuilder, and each table's statement runs once.
 * UpdateRow calls the steps in this order: the product_m master row, whose many columns are
 * included only when their addon flag or database user matches; then this office's product_d row;
 * then the name and norm copied into five document detail tables; and finally the bundle
 * quantities of products that point at a set product. The bundle step fills, compares and clears
 * the shared columnList and before/after/log tables, and WriteUpdatedLog runs after each
 * successful main statement.
 */
using System;
using System.Data;

using System.Linq;
using System.Text;
using System.Windows;
using DevExpress.Xpf.Grid;
using MjLib;
using MjLib.DB;
using DevExpress.Xpf.Docking;
using J3Main.BaseClasses;

namespace J3Main.DbObject
{
	internal partial class ProductTable : TableBase
	{
		#region [ 멤버 함수 ]

		#region ========== 상품 수정 ==========

		// 상품 상위 수정
		private bool UpdateProductMastTable(DataRow _dtRow)
		{

			// Updates the product_m row keyed by code and returns false when the statement affects
			// no row. The flag locals below decide which addon columns join the SET list, so each
			// column a flag enables has to exist in both the table and _dtRow. i is used only by
			// the extra barcode loop further down.
			int i;

			bool shoplinker_yn = false;
			// slinkercode is written only when the addon is on and the mapping-field setting names
			// slinkercode instead of its default, code1.
			if (GVar.ConfigDB.AddonShopLinker == true && (GVar.ConfigDB.GetValue("샵링커매핑상품필드", "code1") == "slinkercode")) { shoplinker_yn = true; }

			bool jejopro_yn = false;
			if (GVar.ConfigDB.AddonJejoPro == true) { jejopro_yn = true; }

			bool allalor_yn = false;
			if (GVar.ConfigDB.AddonAllalor == true) { allalor_yn = true; }

			bool godo5_code = false;
			if (GVar.ConfigDB.AddonGodo5 == true) { godo5_code = true; }

			bool addon_cst_use = false;			//CST용 추가옵션 사용여부
			if (GVar.ConfigDB.AddonBritetiaCST) { addon_cst_use = true; }

			bool addon_animal_use = false;      //동물이력 추가
			if (GVar.ConfigDB.AddonAnimalTrace) { addon_animal_use = true; }

			//CST_용 추가 변수 작성
			bool b_isFlag = false;
			// Under the CST addon, b_isFlag records whether either safe-stock quantity changed, so
			// that cst_safe_update can be stamped. Empty new values and DBNull originals both
			// count as 0. For example, 10 changed to empty sets the flag, but 0 changed to empty
			// does not. The original value is cast straight to double, so the column must hold
			// doubles.
			if (addon_cst_use)
			{
				double new_minvalue = _dtRow["cst_min_safe_qty"].ToString() == string.Empty ? 0 : Double.Parse(_dtRow["cst_min_safe_qty"].ToString());
				double new_maxvalue = _dtRow["cst_max_safe_qty"].ToString() == string.Empty ? 0 : Double.Parse(_dtRow["cst_max_safe_qty"].ToString());

				double old_minvalue = _dtRow["cst_min_safe_qty", DataRowVersion.Original] == DBNull.Value ? 0 : (double)_dtRow["cst_min_safe_qty", DataRowVersion.Original];
				double old_maxvalue = _dtRow["cst_max_safe_qty", DataRowVersion.Original] == DBNull.Value ? 0 : (double)_dtRow["cst_max_safe_qty", DataRowVersion.Original];

				if (new_minvalue != old_minvalue) { b_isFlag = true; }
				if (new_maxvalue != old_maxvalue) { b_isFlag = true; }
			}

			// 갱신 쿼리 문자열 완성시키기 ------------------------------------------------          
			string strQuery = string.Empty;

			var sql = new StringBuilder();
			// strQuery holds the statement head and sql holds the comma-joined assignments. The
			// two are joined just before the statement runs.
			strQuery = "UPDATE product_m SET ";

			//> 코드는을 수동으로 임의 입력한 경우
			if (_dtRow["code1"].ToString() != string.Empty)
			{
				// A blank code1 is passed as null instead of as the row's empty text.
				m_db.UpdateAppendA(sql, _dtRow, "code1");
			}
			//> 아니면 db.AddNew()에 의해 code와 동일하게 자동 부여한 경우
			else
			{
				m_db.UpdateAppendA(sql, "code1", null);
			}


			m_db.UpdateAppendA(sql, _dtRow, "code2");

			m_db.UpdateAppendN(sql, _dtRow, "prod_cate_code");
			m_db.UpdateAppendN(sql, _dtRow, "prod_cate_code2");
			m_db.UpdateAppendN(sql, _dtRow, "prod_cate_code3");

			m_db.UpdateAppendA(sql, _dtRow, "name");
			m_db.UpdateAppendA(sql, _dtRow, "norm");

			m_db.UpdateAppendA(sql, _dtRow, "pce_bcode1");
			m_db.UpdateAppendA(sql, _dtRow, "pce_bcode2");
			m_db.UpdateAppendA(sql, _dtRow, "pce_bcode3");

			m_db.UpdateAppendA(sql, _dtRow, "box_bcode1");
			m_db.UpdateAppendA(sql, _dtRow, "box_bcode2");
			m_db.UpdateAppendA(sql, _dtRow, "box_bcode3");

			m_db.UpdateAppendN(sql, _dtRow, "tax_yn");

			m_db.UpdateAppendN(sql, _dtRow, "packqty");
			m_db.UpdateAppendN(sql, _dtRow, "bowlpackqty");

			m_db.UpdateAppendA(sql, _dtRow, "bowl_bcode1");
			m_db.UpdateAppendA(sql, _dtRow, "bowl_bcode2");
			m_db.UpdateAppendA(sql, _dtRow, "bowl_bcode3");


			m_db.UpdateAppendA(sql, _dtRow, "unit");

			m_db.UpdateAppendN(sql, _dtRow, "stock_mng_yn");
			m_db.UpdateAppendN(sql, _dtRow, "hidden");
			m_db.UpdateAppendA(sql, _dtRow, "remarks");

			m_db.UpdateAppendA(sql, _dtRow, "pic1");
			m_db.UpdateAppendA(sql, _dtRow, "pic2");
			m_db.UpdateAppendA(sql, _dtRow, "pic3");
			m_db.UpdateAppendA(sql, _dtRow, "pic4");
			m_db.UpdateAppendA(sql, _dtRow, "pic5");
			m_db.UpdateAppendA(sql, _dtRow, "pic6");

			m_db.UpdateAppendA(sql, _dtRow, "pic1_add");
			m_db.UpdateAppendA(sql, _dtRow, "pic2_add");
			m_db.UpdateAppendA(sql, _dtRow, "pic3_add");
			m_db.UpdateAppendA(sql, _dtRow, "pic4_add");
			m_db.UpdateAppendA(sql, _dtRow, "pic5_add");
			m_db.UpdateAppendA(sql, _dtRow, "pic6_add");

			m_db.UpdateAppendN(sql, _dtRow, "color_code");
			m_db.UpdateAppendA(sql, _dtRow, "color_name");

			m_db.UpdateAppendA(sql, _dtRow, "maker_name");
			m_db.UpdateAppendN(sql, _dtRow, "maker_code");
			m_db.UpdateAppendN(sql, _dtRow, "prod_wt");

			m_db.UpdateAppendN(sql, _dtRow, "eord_hidden");
			m_db.UpdateAppendN(sql, _dtRow, "eord_stop_yn");
			m_db.UpdateAppendA(sql, _dtRow, "eord_stop_reason");

			m_db.UpdateAppendA(sql, _dtRow, "user_define1");
			m_db.UpdateAppendA(sql, _dtRow, "user_define2");
			m_db.UpdateAppendA(sql, _dtRow, "user_define3");
			m_db.UpdateAppendA(sql, _dtRow, "user_define4");
			m_db.UpdateAppendA(sql, _dtRow, "user_define5");
			m_db.UpdateAppendA(sql, _dtRow, "user_define6");
			m_db.UpdateAppendA(sql, _dtRow, "user_define7");
			m_db.UpdateAppendA(sql, _dtRow, "user_define8");
			m_db.UpdateAppendA(sql, _dtRow, "user_define9");
			m_db.UpdateAppendA(sql, _dtRow, "user_define10");

			m_db.UpdateAppendN(sql, _dtRow, "data_updater");
			m_db.UpdateAppendN(sql, _dtRow, "set_yn");
			m_db.UpdateAppendN(sql, _dtRow, "pos_main_yn");
			// boru_code and box_code are written from the row only when they hold a real code.
			// Empty or "0" is sent as null instead of as a reference to product 0.
			if (_dtRow["boru_code"].ToString() != "" && _dtRow["boru_code"].ToString() != "0")
			{
				m_db.UpdateAppendN(sql, _dtRow, "boru_code");
			}
			else
			{
				m_db.UpdateAppendN(sql, "boru_code", null);
			}

			m_db.UpdateAppendN(sql, _dtRow, "boru_qty");
			if (_dtRow["box_code"].ToString() != "" && _dtRow["box_code"].ToString() != "0")
			{
				m_db.UpdateAppendN(sql, _dtRow, "box_code");
			}
			else
			{
				m_db.UpdateAppendN(sql, "box_code", null);
			}
			m_db.UpdateAppendN(sql, _dtRow, "box_qty");
			m_db.UpdateAppendN(sql, _dtRow, "boru_x_box_yn");


			m_db.UpdateAppendN(sql, _dtRow, "stockuseup");    //0.0.0.1  외부료텃생성위해 재고참조
			m_db.UpdateAppendN(sql, _dtRow, "shop_hidden");

			if (shoplinker_yn == true)
			{
				//> 코드 입력이 있을 때
				if (_dtRow["slinkercode"].ToString() != string.Empty)
				{
					// With slinkercode mapping active, empty input is sent as null for this column
					// rather than as empty text.
					m_db.UpdateAppendA(sql, _dtRow, "slinkercode");
				}
				//> 아니면 빈값으로 지정 : shoplinker_code는 UNIQUE
				else
				{
					m_db.UpdateAppendA(sql, "slinkercode", null);
				}
			}

			if (jejopro_yn == true)
			{
				m_db.UpdateAppendN(sql, _dtRow, "prod_type");
			}

			m_db.UpdateAppendA(sql, _dtRow, "attachedfile");

			if (allalor_yn)
			{
				m_db.UpdateAppendA(sql, _dtRow, "goods_kr");
				m_db.UpdateAppendA(sql, _dtRow, "goods_eng");
				m_db.UpdateAppendA(sql, _dtRow, "goods_color");
				m_db.UpdateAppendA(sql, _dtRow, "goods_size");
				m_db.UpdateAppendA(sql, _dtRow, "goods_origin");
				m_db.UpdateAppendN(sql, _dtRow, "goods_cbm");
				m_db.UpdateAppendN(sql, _dtRow, "goods_zerostock");
				m_db.UpdateAppendN(sql, _dtRow, "goods_volume");
				m_db.UpdateAppendA(sql, _dtRow, "goods_cbm_s");
				m_db.UpdateAppendA(sql, _dtRow, "goods_hscode");
				m_db.UpdateAppendN(sql, _dtRow, "goods_stype");
				m_db.UpdateAppendN(sql, _dtRow, "goods_saletype");
				m_db.UpdateAppendA(sql, _dtRow, "ver_name");
				m_db.UpdateAppendN(sql, _dtRow, "growth_rate");
				m_db.UpdateAppendN(sql, _dtRow, "moqqty");

				m_db.UpdateAppendN(sql, _dtRow, "product_period_mt");
				m_db.UpdateAppendN(sql, _dtRow, "pinking_except");
				m_db.UpdateAppendN(sql, _dtRow, "ordersum_except");
				m_db.UpdateAppendA(sql, _dtRow, "cafe24_code2_allalor");

				m_db.UpdateAppendN(sql, _dtRow, "ccc_except");
				m_db.UpdateAppendN(sql, _dtRow, "goods_ratio");
			}

			if (GVar.ConfigDB.AddonSollazo == true)
			{
				m_db.UpdateAppendN(sql, _dtRow, "extranum1");
				m_db.UpdateAppendN(sql, _dtRow, "extranum2");
			}

			if (GVar.ConfigDB.AddonMelsavia == true)
			{
				m_db.UpdateAppendN(sql, _dtRow, "nopicking");
				m_db.UpdateAppendN(sql, _dtRow, "pce_bcode3_qty");
				m_db.UpdateAppendN(sql, _dtRow, "package_code");
			}
			if (godo5_code == true)
			{
				//> 코드 입력이 있을 때
				if (_dtRow["godo5_code"].ToString() != string.Empty)
				{
					m_db.UpdateAppendA(sql, _dtRow, "godo5_code");
				}
				//> 아니면 빈값으로 지정
				else
				{
					m_db.UpdateAppendA(sql, "godo5_code", null);
				}
			}

			if (GVar.ConfigDB.AddonSerialManager)
			{
				try
				{
					// Any exception thrown while appending this column is swallowed, and the rest
					// of the statement is still built. The same applies to the expiration-date
					// column below.
					m_db.UpdateAppendN(sql, _dtRow, "use_serial");
				}
				catch (Exception) { }
			}

			if (GVar.ConfigDB.AddonExpirationDate)
			{
				try
				{
					m_db.UpdateAppendN(sql, _dtRow, "use_expirationdate");
				}
				catch (Exception) { }
			}

			m_db.UpdateAppendN(sql, _dtRow, "boru_saleauto");
			m_db.UpdateAppendN(sql, _dtRow, "boru_buyauto");
			m_db.UpdateAppendN(sql, _dtRow, "box_saleauto");
			m_db.UpdateAppendN(sql, _dtRow, "box_buyauto");

			// The set auto-processing flags need the product-set addon or the Marsa addon, the
			// same pair that enables set price recalculation in UpdateRow.
			if (GVar.ConfigDB.AddonProductSet || GVar.ConfigDB.AddonMarsaYn) {

				m_db.UpdateAppendN(sql, _dtRow, "set_saleauto");				//세트 상품 출하자동처리
				m_db.UpdateAppendN(sql, _dtRow, "set_buyauto");					//세트 상품 입고자동처리

			}


			if (GVar.ConfigDB.AddonCafe24)
			{
				//> 코드 입력이 있을 때
				if (_dtRow["cafe24_code"].ToString() != string.Empty)
				{
					m_db.UpdateAppendA(sql, _dtRow, "cafe24_code");
				}
				//> 아니면 빈값으로 지정
				else
				{
					m_db.UpdateAppendA(sql, "cafe24_code", null);
				}
			}
			//JALVINIX 애드온 추가한부
			if (GVar.ConfigDB.AddonCp2201Yn)
			{
				m_db.UpdateAppendA(sql, _dtRow, "jalvinix_lot");
			}
			if (GVar.ConfigDB.AddonAllalor)
			{
				m_db.UpdateAppendN(sql, _dtRow, "usestock_exc");
			}


			//> CST_ADDON 관련 Column 추가부분
			if (addon_cst_use)
			{
				m_db.UpdateAppendA(sql, _dtRow, "cst_mix");
				m_db.UpdateAppendN(sql, _dtRow, "cst_mix_color");
				m_db.UpdateAppendN(sql, _dtRow, "cst_min_safe_qty");
				m_db.UpdateAppendN(sql, _dtRow, "cst_max_safe_qty");

				m_db.UpdateAppendA(sql, _dtRow, "cst_angle_norm");
				m_db.UpdateAppendN(sql, _dtRow, "cst_angle_qty");
				m_db.UpdateAppendN(sql, _dtRow, "cst_angle_per_qty");
				m_db.UpdateAppendN(sql, _dtRow, "cst_produce_yn");
				m_db.UpdateAppendN(sql, _dtRow, "cst_cutting_yn");

				m_db.UpdateAppendN(sql, _dtRow, "cst_oneshot_yn");
				m_db.UpdateAppendN(sql, _dtRow, "cst_pack_qty");
				m_db.UpdateAppendN(sql, _dtRow, "cst_pack_box_qty");
				m_db.UpdateAppendN(sql, _dtRow, "cst_cycle_time");
				m_db.UpdateAppendN(sql, _dtRow, "cst_cycle_rate");

				m_db.UpdateAppendN(sql, _dtRow, "cst_dipping_length");
				m_db.UpdateAppendN(sql, _dtRow, "cst_thickness");
				m_db.UpdateAppendN(sql, _dtRow, "cst_cutting_length");
				m_db.UpdateAppendA(sql, _dtRow, "cst_standard_weight");
				m_db.UpdateAppendA(sql, _dtRow, "cst_qpp");
				m_db.UpdateAppendA(sql, _dtRow, "cst_preheat_t");
				m_db.UpdateAppendA(sql, _dtRow, "cst_preheat_c");

				m_db.UpdateAppendA(sql, _dtRow, "cst_dipping_t");
				m_db.UpdateAppendA(sql, _dtRow, "cst_dipping_c");
				m_db.UpdateAppendA(sql, _dtRow, "cst_dipping_s");
				m_db.UpdateAppendA(sql, _dtRow, "cst_dry_t");
				m_db.UpdateAppendA(sql, _dtRow, "cst_dry_c");

				m_db.UpdateAppendA(sql, _dtRow, "cst_cool_t");
				m_db.UpdateAppendA(sql, _dtRow, "cst_cool_c");
				m_db.UpdateAppendA(sql, _dtRow, "cst_release_t");
				m_db.UpdateAppendA(sql, _dtRow, "cst_release_c");
				m_db.UpdateAppendA(sql, _dtRow, "cst_release_r");
				m_db.UpdateAppendN(sql, _dtRow, "cst_division_qty");

				//> 안전재고 변경시 업데이트 날씨 갱신
				if (b_isFlag)
				{
					// The safe-stock update time is stamped only when b_isFlag found a changed
					// minimum or maximum, so edits to other CST columns leave it as it was.
					m_db.UpdateAppendN(sql, "cst_safe_update", "NOW()");
				}
			}


			if (addon_animal_use)
			{
				m_db.UpdateAppendN(sql, _dtRow, "animal_code");
				m_db.UpdateAppendA(sql, _dtRow, "part_type");
				m_db.UpdateAppendN(sql, _dtRow, "animal_type");
				m_db.UpdateAppendN(sql, _dtRow, "origin_type");
			}

			if (GVar.ConfigDB.AddonRenlevik)
			{		
				m_db.UpdateAppendA(sql, _dtRow, "udi_di");
				m_db.UpdateAppendN(sql, _dtRow, "meddevitemseq");
				m_db.UpdateAppendN(sql, _dtRow, "seq");
				m_db.UpdateAppendN(sql, _dtRow, "udidiseq");
				m_db.UpdateAppendA(sql, _dtRow, "entpname");
				m_db.UpdateAppendA(sql, _dtRow, "cobtypename");
				m_db.UpdateAppendA(sql, _dtRow, "itemname");
				m_db.UpdateAppendA(sql, _dtRow, "typename");
				m_db.UpdateAppendA(sql, _dtRow, "brandname");
				m_db.UpdateAppendA(sql, _dtRow, "permitno");
				m_db.UpdateAppendA(sql, _dtRow, "meaclassno");
				m_db.UpdateAppendA(sql, _dtRow, "grade");
				m_db.UpdateAppendN(sql, _dtRow, "uselotno");
				m_db.UpdateAppendN(sql, _dtRow, "useitemseq");
				m_db.UpdateAppendN(sql, _dtRow, "usemanufym");
				m_db.UpdateAppendN(sql, _dtRow, "usetimelimit");
				m_db.UpdateAppendN(sql, _dtRow, "packquantity");
				m_db.UpdateAppendN(sql, _dtRow, "usersterilizationyn");
				m_db.UpdateAppendN(sql, _dtRow, "kityn");
				m_db.UpdateAppendA(sql, _dtRow, "rcpersalarycode");
				m_db.UpdateAppendA(sql, _dtRow, "beforeadtstadd");
				m_db.UpdateAppendA(sql, _dtRow, "beforemxcprc");
				m_db.UpdateAppendA(sql, _dtRow, "adtstadd");
				m_db.UpdateAppendA(sql, _dtRow, "mxcprc");
			}

			//#0001863 유효기간 기능추가
			if (GVar.ConfigDB.AddonExpriation)
			{
				m_db.UpdateAppendN(sql, _dtRow, "expriation_yn");
				m_db.UpdateAppendN(sql, _dtRow, "expriation_type");
				m_db.UpdateAppendN(sql, _dtRow, "expriation_day");
			}

			if (GVar.ConfigDB.AddonLotManage)
			{
				m_db.UpdateAppendN(sql, _dtRow, "mj_lot_yn");
			}

			if (GVar.ConfigDB.AddonPlayAuto)
			{
				m_db.UpdateAppendA(sql, _dtRow, "pt_pmcode");
				m_db.UpdateAppendA(sql, _dtRow, "pt_pdcode");
			}

			if (GVar.ConfigDB.AddonGarmelin)				// 단가율 항목추가
			{
				m_db.UpdateAppendN(sql, _dtRow, "custpricerate");
			}
      
			if (GVar.ConfigDB.AddonZalletra563Yn)
			{
				m_db.UpdateAppendN(sql, _dtRow, "nosearch_pos");

				m_db.UpdateAppendN(sql, _dtRow, "zalletra_del_type");		//배송방법	 2023.05.02	본사만 변경가능					
				m_db.UpdateAppendN(sql, _dtRow, "zalletra_prod_volume");		//상품용량	 2023.05.02	본사만 변경가능

                m_db.UpdateAppendN(sql, _dtRow, "zalletra_freeze_type");     //동결방법(냉동/생) 2023.05.02	본사만 변경가능 
                m_db.UpdateAppendN(sql, _dtRow, "zalletra_freeze_price");    //동결비용 2023.05.02	본사만 변경가능

				m_db.UpdateAppendN(sql, _dtRow, "zalletra_pack_price");      //포장비 2023.05.02	본사만 변경가능

                m_db.UpdateAppendN(sql, _dtRow, "zalletra_qty_base");    //추가구매단량 2023.05.03	본사만 변경가능
                m_db.UpdateAppendN(sql, _dtRow, "zalletra_qty_price");	//추가구매단가 2023.05.03	본사만 변경가능
            }

            //상위코드 추가 바코드 추가부분
            if (GVar.ConfigDB.AddonAllalor)
			{

				// Under this addon, barcode columns 4 through 20 are added for piece, box and
				// bowl, which is 51 more assignments. Columns 1 to 3 were already appended above.
				for (i = 4; i < 21; i++)
				{
					m_db.UpdateAppendA(sql, _dtRow, "pce_bcode" + i.ToString());
					m_db.UpdateAppendA(sql, _dtRow, "box_bcode" + i.ToString());
					m_db.UpdateAppendA(sql, _dtRow, "bowl_bcode" + i.ToString());

				}
			}

			// franchise is written only for these four database users.
			if (GVar.Db.DbUser.Equals("zendatro") || GVar.Db.DbUser.Equals("talbeto") || GVar.Db.DbUser.Equals("telvidor") || GVar.Db.DbUser.Equals("zalberel"))
			{
				m_db.UpdateAppendN(sql, _dtRow, "franchise");
			}

			// 사용자애드온 항목 추가
			if (GVar.ConfigDB.AddonBelnenor)
			{
				m_db.UpdateAppendN(sql, _dtRow, "lot_yn");
				m_db.UpdateAppendN(sql, _dtRow, "accept_code");
				m_db.UpdateAppendN(sql, _dtRow, "certificate_yn");
				m_db.UpdateAppendN(sql, _dtRow, "belnenor_exclusion");
			}

			// 사용자애드온 항목 추가
			if (GVar.ConfigDB.AddonBrinelix1937Yn)
			{
				m_db.UpdateAppendA(sql, _dtRow, "mainCategory");
				m_db.UpdateAppendA(sql, _dtRow, "subCategory");
			}

			if (GVar.ConfigDB.AddonMarsaYn)            //DMS 어드온 구조
			{
				m_db.UpdateAppendN(sql, _dtRow, "brameza_prod_part");
			}

			//#0001757 웹링크 애드온의 경우=> 미끼 사용여부
			if (GVar.ConfigDB.AddonWeblink)
			{
				m_db.UpdateAppendN(sql, _dtRow, "fish_use_yn");
			}

			//#0002270 애드온 관련사항.
			if (GVar.ConfigDB.AddonGoldentr)
			{
				m_db.UpdateAppendN(sql, _dtRow, "cj_box_type");     //CJ사용에서 박스 바꿨을 경우.
				m_db.UpdateAppendN(sql, _dtRow, "invpackqty");     //CJ사용에서 박스 바꿨을 경우.
			}

			if (GVar.ConfigDB.AddonBrinelix1937Yn || GVar.Db.DbUser == "talbeto")
			{
				m_db.UpdateAppendN(sql, _dtRow, "online_prod_ordertime_yn");
				m_db.UpdateAppendA(sql, _dtRow, "online_prod_ordertime");
			}
			// note is written only when the row's table has that column, so tables loaded without
			// it still update.
			if (_dtRow.Table.Columns.Contains("note")) //의료기기 품목에서 특허 정보 포함
			{
                m_db.UpdateAppendA(sql, _dtRow, "note");
            }

			// These two order columns are appended for every product, with no addon or user check.
			m_db.UpdateAppendN(sql, _dtRow, "eord_Infinite_stock");					//i-ORDER 재고 무제한
			m_db.UpdateAppendN(sql, _dtRow, "eord_is_box_only_ord");				//i-ORDER 최소구매수량 박스 단위로만 주문가능

			//#0002062 숨김(검색제외) 자동 처리
			if (GVar.ConfigDB.AddonLebj6307 == true)
			{
				// Needs both the addon and one of the two registration ids.
				if (GVar.License.RegisterID == "alrovex" || GVar.License.RegisterID == "zalbereltest")
				{
					m_db.UpdateAppendN(sql, _dtRow, "lebj_autoexclyn");
				}
			}

			// The WHERE clause uses the row's code value as it stands. An update that affects no
			// row returns false before the log, sync or delete steps run.
			sql.AppendFormat(" WHERE {0}={1}", "code", _dtRow["code"]);			//기본정보 > 상품코드
			strQuery += sql.ToString();
			if (m_db.ExecuteNonQuery(strQuery) <= 0)
			{
				return false;
			}
			// 로그 기록 한다.   
			WriteUpdatedLog(_dtRow, MAST_TABLE_NAME, window_name, remarks);

			#region 상점에 있어 동기화 되어 있으면 동기화 여부를 0으로 만들어 줘야 상품검색시 재학습 가능

			// After a successful update, when the mapping key value (code1 or slinkercode) differs
			// from its _back copy, the sync helper is called with the new key, the product code
			// and the mapping field name. Unchanged keys make no call. The slinkercode branch also
			// needs shoplinker_yn, so it runs only when the mapping field is slinkercode.
			if (GVar.ConfigDB.AddonShopLinker)
			{
				// 매핑상품 이였다면 동기화 여부를 0
				string strSLinkkerMapKey = GVar.ConfigDB.GetValue("샵링커매핑상품필드", "code1");

				if (strSLinkkerMapKey == "code1")
				{
					// 코드1 체크 되어 있으면
					if (_dtRow["code1"].ToString() != _dtRow["code1_back"].ToString())
					{
						ModShopLinker.ProdSyncCheckYn(_dtRow["code1"].ToString(), _dtRow["code"].ToString(), strSLinkkerMapKey);
					}
				}
				else if (shoplinker_yn == true)
				{
					// 샵링커코드 체크 되어 있으면
					if (_dtRow["slinkercode"].ToString() != _dtRow["slinkercode_back"].ToString())
					{
						ModShopLinker.ProdSyncCheckYn(_dtRow["slinkercode"].ToString(), _dtRow["code"].ToString(), strSLinkkerMapKey);
					}
				}
			}

			#endregion

			// 동기화 체크
			if (GVar.ConfigDB.AddonMarsaYn == true)
			{
				// A product saved as hidden is removed from brameza_prod_sync. The row count check
				// skips the delete when there is no sync row, and the silent execute leaves the
				// true result unchanged even if the delete fails.
				if (_dtRow["hidden"].ToString() == "True" && m_db.GetRowCount("brameza_prod_sync", "pcode = " + _dtRow["code"].ToString()) > 0)
				{
					strQuery = "DELETE FROM brameza_prod_sync WHERE pcode = " + _dtRow["code"].ToString();
					m_db.ExecuteNonQuerySilent(strQuery);
				}
			}

			return true;
		}

		// 상품 현재지점 수정
		private bool UpdateProductDetTable(DataRow _dtRow)
		{
			// Updates only the product_d row for this product and its own office, so prices stored
			// for other offices are untouched. Returns false when no row is affected, and logs
			// only after the update succeeds.
			string strQuery;
			string strQuery2;

			#region ========== 추가 컬럼 플래그 변수 ==========

			bool allalor_yn = false;
			if (GVar.ConfigDB.AddonAllalor == true) { allalor_yn = true; }

			#endregion

			// 갱신 쿼리 문자열 완성시키기 ------------------------------------------------          
			strQuery = "UPDATE product_d SET ";

			var strbd = new StringBuilder();

			m_db.UpdateAppendN(strbd, _dtRow, "buyprice");
			m_db.UpdateAppendN(strbd, _dtRow, "saleprice");
			m_db.UpdateAppendN(strbd, _dtRow, "baseprice");
			m_db.UpdateAppendN(strbd, _dtRow, "sale_charge_code");
			m_db.UpdateAppendN(strbd, _dtRow, "pointrate");
			
			// A purchase customer is written only if it exists and either belongs to this office
			// with custshare 0 or is shared with custshare 1. If the count is "0", the column is
			// left out of SET and the stored value stays. For example, customer 15 from office 2
			// with custshare 0 on an office 1 product is not written. An empty value or 0 is sent
			// as null.
			if (_dtRow["cust_buy_code_d"].ToString() != "" && _dtRow["cust_buy_code_d"].ToString() != "0")
			{
				strQuery2 = "SELECT count(a.code) FROM customers AS a WHERE ((a.ocode = " + _dtRow["ocode"] + " AND a.custshare = 0) OR (a.custshare = 1))";
				strQuery2 += " AND a.code = " + _dtRow["cust_buy_code_d"];

				if (GVar.Db.ExecuteScalar(strQuery2) != "0")
				{
					m_db.UpdateAppendN(strbd, _dtRow, "cust_buy_code_d");
				}
			}
			else
			{
				m_db.UpdateAppendN(strbd, "cust_buy_code_d", null);
			}

			// Blank account codes are replaced with the fixed defaults in _dtRow itself before the
			// update is written. The caller's row is therefore changed too, and the later log sees
			// these defaults as new values.
			if (string.IsNullOrEmpty(_dtRow["acnt_code_sale"].ToString()))
			{
				_dtRow["acnt_code_sale"] = "40100";
			}
			if (string.IsNullOrEmpty(_dtRow["acnt_code_buy"].ToString()))
			{
				_dtRow["acnt_code_buy"] = "14600";
			}

			m_db.UpdateAppendA(strbd, _dtRow, "acnt_code_sale");
			m_db.UpdateAppendA(strbd, _dtRow, "acnt_code_buy");
			m_db.UpdateAppendN(strbd, _dtRow, "acnt_tax_non");

			m_db.UpdateAppendN(strbd, _dtRow, "data_updater");
			// data_updated receives NOW() as a server expression rather than a value taken from
			// the row.
			m_db.UpdateAppendN(strbd, "data_updated", "NOW()");

			// For these four database users, the auto-price columns are updated, but only when the
			// table has them.
			if (GVar.Db.DbUser == "dratarex" || GVar.Db.DbUser == "qualenor" || GVar.Db.DbUser == "teltero" || GVar.Db.DbUser == "melritro") // 지정된거래처단가 업데이트
			{
				// 요율또는 금액 입력시 판매가 매입가(프로그램상 업로드할때 저장하는부분이아니라 직접 디비의 데이터를 프로그램에 입력하는거)
				if (_dtRow.Table.Columns.Contains("salepriceauto"))
				{
					m_db.UpdateAppendN(strbd, _dtRow, "salepriceauto");
				}
				if (_dtRow.Table.Columns.Contains("buypriceauto"))
				{
					m_db.UpdateAppendN(strbd, _dtRow, "buypriceauto");
				}
			}

			// buyprice_sg is updated only for that agency license when the site setting allows
			// purchase edits, matching the condition used on insert.
			if (GVar.License.bWelrarioAgencyYn && ModValsaLin_Function.GetValsaLinProdBuyYn() )
			{
				//sg대리점이고 사이트설정에 상품 매입 수정 허용일때만
                m_db.UpdateAppendN(strbd, _dtRow, "buyprice_sg");
			}
			if (allalor_yn)
			{
				m_db.UpdateAppendN(strbd, _dtRow, "goods_buyprice");
			}

			if (GVar.ConfigDB.AddonJejoPro)
			{
				m_db.UpdateAppendN(strbd, _dtRow, "makeprice");
			}
			if (_dtRow.Table.Columns.Contains("ordmaxqty"))
			{
					m_db.UpdateAppendN(strbd, _dtRow, "ordmaxqty");
			}
			if (_dtRow.Table.Columns.Contains("ordminqty"))
			{
					m_db.UpdateAppendN(strbd, _dtRow, "ordminqty");
			}
			// Matching on DET_TABLE_PK and ocode together targets only the edited office's detail
			// row.
			strbd.AppendFormat(" WHERE {0}={1} and {2}={3}", DET_TABLE_PK, _dtRow["code"], "ocode", _dtRow["ocode"]);
			strQuery += strbd.ToString();
			if (m_db.ExecuteNonQuery(strQuery) <= 0)
			{
				return false;
			}

			WriteUpdatedLog(_dtRow, DET_TABLE_NAME, window_name, remarks);

			return true;
		}

		// 상품 수정시에 초기재고 테이블[입고]에서도 가격 필드를 업데이트 시켜줘야 한다.
		private bool UpdateStockbeginTable(DataRow _dtRow)
		{
			// Copies a non-zero buyprice into the product's opening-stock rows (yyyymm 0) whose
			// price is still 0; an opening price that is already set is left alone. A zero
			// buyprice runs no query and returns true. Zero affected rows also counts as success,
			// since only a negative result fails. For example, buyprice 1200 with opening price 0
			// sets 1200, while an opening price of 900 stays 900.
			string strQuery = string.Empty;
			bool isSuccess = false;

			if (Double.Parse(_dtRow["buyprice"].ToString()) != 0)
			{
				strQuery = "UPDATE stock_begin SET ";
				strQuery = strQuery + " price = '" + _dtRow["buyprice"] + "'";
				strQuery = strQuery + " WHERE pcode = " + _dtRow["code"];
				strQuery += " and yyyymm = 0";					// 초기재고 년월
				strQuery += " and price = 0";					// 초기재고 매입가 0

				if (m_db.ExecuteNonQuery(strQuery) < 0)
					isSuccess = false;
				else
					isSuccess = true;
			}
			else
			{
				isSuccess = true;
			}
			return isSuccess;
		}

		// 상품명과 규격이 변경이 되었다면, 연결된 가,발,배,외,외 프로그램에도 변경 해야 한다.
		// 모든 정보창에 출력되는 것이 아니라서 일일이 변경해 주어야 한다.
		private bool UpdateRelationTable(DataRow _dtRow)
		{
			// Copies a changed name or norm into the pname or pnorm of the five document detail
			// tables for this product. A DBNull original name or norm, or an exception while
			// reading the original version (as for a row that has none), returns true and changes
			// nothing.
			string strQuery = string.Empty;
			string strTableName = string.Empty;
			bool isSuccess = false;

			try
			{
				// 원래 이름이 null 이였다면 바꾸지 않는다.
				if (_dtRow["name", DataRowVersion.Original] == DBNull.Value || _dtRow["norm", DataRowVersion.Original] == DBNull.Value)
				{
					return true;
				}
			}
			catch
			{
				// null이면 죽는데 죽지 않도록 한다.
				return true;
			}

			// When name or norm differs from its original, the tables chosen by the switch are
			// updated one by one. isSuccess holds the outcome of the last statement, and a
			// negative result breaks out of the loop with false.
			if (_dtRow["name"] != _dtRow["name", DataRowVersion.Original] || _dtRow["norm"] != _dtRow["norm", DataRowVersion.Original])
			{
				// 테이블 수 만큼 쿼리 반복한다.
				for (var i = 0; i < 5; i++)
				{

					switch (i)
					{
						case 0:
							strTableName = "sale_d";
							break;
						case 1:
							strTableName = "buy_d";
							break;
						case 2:
							strTableName = "estimate_d";
							break;
						case 3:
							strTableName = "sale_ord_d";
							break;
						case 4:
							strTableName = "buy_ord_d";
							break;
						default:
							break;
					}

					// 이름
					if (_dtRow["name"] != _dtRow["name", DataRowVersion.Original])
					{
						// Every detail line with this pcode gets the new name, whatever name it
						// had before. The value is escaped with AddSlashes before being quoted
						// into the statement.
						var newName = GVar.Db.AddSlashes(_dtRow["name"]);

						strQuery = "UPDATE " + strTableName + " SET ";
						strQuery = strQuery + " pname = '" + newName + "'";
						strQuery += " , data_updated = data_updated "; // data_updated는 timestamp on update 이기때문에 서버에서 수정되므로 이벤트가 발동안하 안하므로 강제지정

						strQuery = strQuery + " WHERE pcode = " + _dtRow["code"];

						if (m_db.ExecuteNonQuery(strQuery) < 0)
						{
							isSuccess = false;
							break;
						}
						else
						{
							isSuccess = true;
						}
					}

					// 규격
					if (_dtRow["norm"] != _dtRow["norm", DataRowVersion.Original])
					{
						strQuery = "UPDATE " + strTableName + " SET ";
						strQuery = strQuery + " pnorm = '" + GVar.Db.AddSlashes(_dtRow["norm"]) + "'";
						strQuery += " , data_updated = data_updated "; // data_updated는 timestamp on update 이기때문에 서버에서 수정되므로 이벤트가 발동안하 안하므로 강제지정

						strQuery = strQuery + " WHERE pcode = " + _dtRow["code"];
						// The norm update touches only lines whose pnorm still equals the old
						// norm, so lines given a different norm keep it. For example, changing
						// 500ml to 1L rewrites only lines that show 500ml.
						strQuery = strQuery + " AND pnorm = '" + GVar.Db.AddSlashes(_dtRow["norm", DataRowVersion.Original]) + "'";

						if (m_db.ExecuteNonQuery(strQuery) < 0)
						{
							isSuccess = false;
							break;
						}
						else
						{
							isSuccess = true;
						}
					}
				}
			}
			else
			{
				isSuccess = true;
			}
			return isSuccess;
		}

		// 본꼬리 관련 상품 관리하고 있어서 이를 동기화 해 줘야 한다) 예로 "세트상품의 탄산수 수량이 100 -> 130으로 변경" 되면
		// 이 상품을 구매한 거래처 입력창의 추가작업이 되어있으면 데이터도 변경해 주어야 해서 정확하게 커스터마이징
		// 본 상품에 대한 일반상품에서 "본수량" 또는 "Box수량" 필드에 해당 본상품의 코드가 있으면 일반상품의 수량도 바뀌도록 수정처리
		private bool UpdateRelationBorn_X_Box(DataRow _dtRow)
		{
			// Only products with set_yn 2 go further; any other value returns true at once.
			// int.Parse throws when set_yn is empty.
			string strQuery = string.Empty;

			// 세트상품이 아니면 리턴!
			if (int.Parse(_dtRow["set_yn"].ToString()) != 2)
			{
				return true;
			}

			// 연관로그를 위한 필드값 항목 (무조건 pk == 1번째부터)			
			columnList.Clear();
			// boru_x_box_yn picks which quantity is propagated and logged: false means boru_qty,
			// true means box_qty. columnList is shared class state, cleared before it is filled
			// and again at the end.
			if (!Convert.ToBoolean(_dtRow["boru_x_box_yn"]))
			{
				columnList.Add("boru_qty");
			}
			else
			{
				columnList.Add("box_qty");
			}

			// 로그 데이터 셋팅
			if (columnList.Count > 0)
			{
				// Takes a snapshot of the chosen column before the update so that
				// CompareBeforeAfter can build the log rows afterwards. The snapshot is keyed by
				// this row's DET_TABLE_PK value and its ocode.
				GetBeforeTable = GetUpdateQueryResult(MAST_TABLE_NAME, columnList, int.Parse(_dtRow[DET_TABLE_PK].ToString()), int.Parse(_dtRow["ocode"].ToString()), 0);
			}

			if (!Convert.ToBoolean(_dtRow["boru_x_box_yn"]))
			{
				strQuery = string.Empty;
				strQuery = " UPDATE product_m SET ";
				// Every product whose boru_code points at this set gets the set's boru_qty. For
				// example, set code 77 with boru_qty 130 sets boru_qty to 130 on all products with
				// boru_code 77. Zero affected rows still counts as success; only a negative result
				// returns false.
				strQuery = strQuery + " boru_qty = " + _dtRow["boru_qty"] + " where boru_code = " + _dtRow["code"];
			}
			else
			{
				strQuery = string.Empty;
				strQuery = " UPDATE product_m SET ";
				strQuery = strQuery + " box_qty = " + _dtRow["box_qty"] + " where box_code = " + _dtRow["code"];
			}

			if (m_db.ExecuteNonQuery(strQuery) < 0)
				return false;

			// 로그 데이터 셋팅
			if (columnList.Count > 0 && GetBeforeTable != null)
			{
				GetAfterTable = GetUpdateQueryResult(MAST_TABLE_NAME, columnList, int.Parse(_dtRow[DET_TABLE_PK].ToString()), int.Parse(_dtRow["ocode"].ToString()), 0);
			}

			// 배열은 다 채워졌다면 배열데이터를 기초로 해당 상품별로 수정 전과 후의 항목값을 비교하여 로그 테이블을 완성한다.
			if (GetBeforeTable != null && GetBeforeTable.Rows.Count > 0 && GetAfterTable != null && GetAfterTable.Rows.Count > 0)
			{
				// The before and after snapshots must both be non-empty. The comparison result
				// drives one WriteUpdatedLog call per row, each passing true as the last argument.
				GetProductLogTable = CompareBeforeAfter(GetBeforeTable, GetAfterTable, int.Parse(_dtRow[DET_TABLE_PK].ToString()), int.Parse(_dtRow["ocode"].ToString()), true);
			}

			// 로그 기록 한다.
			if (GetProductLogTable != null && GetProductLogTable.Rows.Count > 0)
			{

				foreach (DataRow dr in GetProductLogTable.Rows)
				{
					WriteUpdatedLog(dr, MAST_TABLE_NAME, window_name, remarks, true);
				}
			}

			// The shared tables are reset so a later call does not reuse these snapshots. A false
			// return from the update above exits before this reset.
			GetBeforeTable = null;
			GetAfterTable = null;
			GetProductLogTable = null;

			columnList.Clear();
			return true;
		}

		//총괄 숨김Y/N   처리.
		public bool UpdateProductDetTable_TotalHidden(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			// Sets hidden and data_updater on the product_d rows matched by DET_TABLE_PK alone,
			// with no ocode filter, so every office's row for the product gets the same value.
			// Zero affected rows still returns true; only a negative result fails. Validation runs
			// unless the caller passes true.
			if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
			{
				return false;
			}

			// 갱신 쿼리 문자열 완성시키기 ------------------------------------------------          
			string strQuery = string.Empty;
			strQuery = "UPDATE product_d SET ";

			var strbd = new StringBuilder();

			m_db.UpdateAppendN(strbd, _dtRow, "hidden");
			m_db.UpdateAppendN(strbd, _dtRow, "data_updater");

			strbd.AppendFormat(" WHERE {0}={1}", DET_TABLE_PK, _dtRow["code"]);

			strQuery += strbd.ToString();

			if (m_db.ExecuteNonQuery(strQuery) < 0)
			{
				return false;
			}
			return true;
		}
		#endregion

		#endregion
	}
}

/*
 * Adds new products to the product master table and runs the follow-up steps that a new product
 * needs. InsertRow is the entry point. It optionally validates the row, then calls
 * InsertProdductMastTable, which builds one INSERT statement from the DataRow and runs it. The
 * INSERT's column list and value list are built in two passes, and both passes are switched by the
 * same configuration addon flags, database user names and license IDs, so the two lists always
 * line up. After the master insert, the generated ID is written back into the row, and the detail
 * insert, the optional image upload and the optional addon product registration all read it from
 * there.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media.Animation;

using MjLib;

using MjWpfForms;
using J3Main.BaseClasses;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;

using System.Windows;

using MjLib.DB;
using MjWpfControls;
using System.Windows.Automation.Provider;
using System.Runtime.Remoting.Channels;
using DevExpress.XtraEditors;
using ICSharpCode.SharpZipLib.Zip;

namespace J3Main.DbObject {
	#region Product table class
	/// <summary>
	/// 상품 마스터 테이블 클래스
	/// </summary>
	internal partial class ProductTable : TableBase {
		private const int CODE_MIN = 1;				// 코드의 최소값
		private const int CODE_MAX = 1000000;			// 코드의 최대값

		// mast table name
		private const string MAST_TABLE_NAME = "product_m";		// 마스터테이블 이름
		// mast table primary
		private const string MAST_TABLE_PK = "code";			// 마스터 테이블 primary key필드 이름

		// det table name
		private const string DET_TABLE_NAME = "product_d";		// 디테일 테이블 이름
		// det table primary
		private const string DET_TABLE_PK = "pcode";			// 디테일 테이블 primary key필드 이름

		// category table name
		private const string CAT_TABLE_NAME = "product_category";		// 분류 테이블 이름
		private const string CAT_TABLE_PK = "code";	// category table primary key name

		// log table name
		private const string LOG_TABLE_NAME = "product_log";		// 로그 이력 테이블 이름

		/// <summary>
		/// Static, so one value is shared by every ProductTable instance rather than held per table
		/// object.
		/// </summary>
		public static string window_name { get; set; }
		public static string remarks { get; set; }

		// Backup original row of before editing
		public DataTable GetBeforeTable;                    // table backup previous edited table before change
		public DataTable GetAfterTable;
		public DataTable GetProductLogTable;
		public bool IsStopValidCaseUniqName;

		/// <summary>
		/// Constructor, initialize memberdata
		/// </summary>
		/// <param name="_db">Database object</param>
		public ProductTable(Database _db) : base(_db, MAST_TABLE_NAME, MAST_TABLE_PK, true) { }

		/// <summary>
		/// Success means the master and detail inserts both succeeded. The image upload and the
		/// addon registration that follow do not change the return value. A failed master insert
		/// stops before the detail insert runs.
		/// </summary>
		public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false) {
			// Callers that have already run the ADDNEW validation pass true here to skip running
			// IsValidInput a second time.
			if (!_isCheckedValidity) {
				if (!this.IsValidInput(SaveMode.ADDNEW, _dtRow))
					return false;
			}

			// Must run first, because it writes the generated key into _dtRow, and the detail
			// insert and the addon registration below read that key from the same row.
			if (this.InsertProdductMastTable(_dtRow) == false)
				return false;

			if (this.InsertProdductDetTable(_dtRow) == false)
				return false;

			// Boolean.Parse accepts "True" or "False" in any letter case. A missing setting falls
			// back to "False", so no upload happens.
			if (Boolean.Parse(GVar.ConfigDB.GetValue("상품이미지웹공유", "False")) == true) {
				this.UpLoadProd(_dtRow);
			}

			// Both the addon flag and the setting below must be on. The setting is compared as an
			// exact string with "True", unlike the Boolean.Parse check above. The product's "code"
			// read here is the ID written back by the master insert.
			if (GVar.ConfigDB.AddonGodo5) {
				//신규상품 등록시 고도 신규상품에 등록
				if (GVar.ConfigDB.GetValue("고도몰상품신규등록", "False") == true.ToString()) {
					//신규상품 등록
					BaseClasses.ModGodo5.CreateGodoProd(int.Parse(_dtRow["code"].ToString()), int.Parse(_dtRow["ocode"].ToString()));
				}
			}

			// Reached even when the upload or the addon registration did nothing, since neither
			// result is checked.
			return true;
		}

		/// <summary>
		/// Insert row product mast table
		/// </summary>
		/// <param name="_dtRow">Inserted row</param>
		/// <returns>(true: insert succese, false: Fail)</returns>
		private bool InsertProdductMastTable(DataRow _dtRow) {
			// Loop counter shared by the two barcode loops, one in the column list and one in the
			// value list.
			int i = 0;

			// var 추가
			bool addonAcc = false;
			// True only when the addon is enabled and the mapping setting names the slinkercode
			// field. If the setting is missing it defaults to "code1", which leaves this false.
			bool addonAccUseLinked = false;
			if (GVar.ConfigDB.AddonShopLinker == true &&
				GVar.ConfigDB.GetValue("샵링커매핑상품필드", "code1") == "slinkercode") addonAccUseLinked = true;
			// These flags are copied into locals once, and the same locals decide both the column
			// pass and the value pass. Other flags are read from GVar.ConfigDB directly each time.
			if (GVar.ConfigDB.AddonJejoPro == true) addonAcc = true;
			bool addonAllalor = false;
			if (GVar.ConfigDB.AddonAllalor == true) addonAllalor = true;
			bool addonGodo5 = false;
			if (GVar.ConfigDB.AddonGodo5 == true) addonGodo5 = true;

			bool addonBritetiaCST = false;
			if (GVar.ConfigDB.AddonBritetiaCST == true) addonBritetiaCST = true;

			// Marks a change to either safe-quantity value. When set, an extra cst_safe_update
			// column is written with NOW().
			bool blCstMinMaxSafeQty = false;
			if (addonBritetiaCST == true) {
				// The current values must parse as doubles. A DBNull value becomes an empty string
				// here, and double.Parse would reject it.
				double cst_min_safe_qty = double.Parse(_dtRow["cst_min_safe_qty"].ToString());
				double cst_max_safe_qty = double.Parse(_dtRow["cst_max_safe_qty"].ToString());
				// A freshly added row has no Original version, so the baseline is 0. For example,
				// entering a min of 5 on a new row compares 5 with 0 and sets the flag. Entering 0
				// on both values leaves the flag false and adds no cst_safe_update column.
				double cst_min_safe_qty_org = !_dtRow.HasVersion(DataRowVersion.Original) || _dtRow["cst_min_safe_qty", DataRowVersion.Original] == DBNull.Value ? 0d : (double)_dtRow["cst_min_safe_qty", DataRowVersion.Original];
				double cst_max_safe_qty_org = !_dtRow.HasVersion(DataRowVersion.Original) || _dtRow["cst_max_safe_qty", DataRowVersion.Original] == DBNull.Value ? 0d : (double)_dtRow["cst_max_safe_qty", DataRowVersion.Original];

				if (cst_min_safe_qty != cst_min_safe_qty_org) blCstMinMaxSafeQty = true;
				if (cst_max_safe_qty != cst_max_safe_qty_org) blCstMinMaxSafeQty = true;
			}

			// Create record insert query
			string strQuery = string.Empty;
			// Collects the VALUES part. The column list grows in strQuery, and every column
			// appended there needs exactly one value appended here, at the same position and under
			// the same condition.
			StringBuilder stbData = new StringBuilder();

			// Up to the data_created fragment, each column fragment ends with a trailing comma.
			// From data_created onward, each fragment starts with a leading comma. A new column
			// must follow the convention of the spot where it is inserted.
			strQuery = "INSERT INTO product_m (";
			strQuery = strQuery + "code1, code2, prod_cate_code, prod_cate_code2, prod_cate_code3, name, norm, pce_bcode1, pce_bcode2,";
			strQuery = strQuery + "pce_bcode3, box_bcode1, box_bcode2, box_bcode3, tax_yn, packqty, bowlpackqty, bowl_bcode1, bowl_bcode2, bowl_bcode3, unit,";
			strQuery = strQuery + "stock_mng_yn, hidden, remarks, pic1, pic2, pic3, pic4, pic5, pic6,";
			strQuery = strQuery + "pic1_add, pic2_add, pic3_add, pic4_add, pic5_add, pic6_add,";
			strQuery = strQuery + "color_code, color_name, maker_name, maker_code ,prod_wt, eord_hidden, eord_stop_yn, eord_stop_reason,";
			strQuery = strQuery + "user_define1, user_define2, user_define3, user_define4, user_define5, user_define6, user_define7, user_define8, user_define9, user_define10,";
			strQuery = strQuery + "set_yn, pos_main_yn, boru_code, boru_qty, box_code, box_qty, boru_x_box_yn, stockuseup, shop_hidden,";

			// Conditional columns. Each one is paired with a value block further down, in the same
			// order and guarded by the same condition.
			if (addonAccUseLinked) strQuery = strQuery + "slinkercode,";
			if (addonAcc) strQuery = strQuery + "prod_type,";

			// Written for every product, whatever addons are enabled.
			strQuery = strQuery + "attachedfile,";

			// Adds 21 columns. Their 21 values are appended in the same order in the matching
			// addonAllalor block below.
			if (addonAllalor) {
				strQuery = strQuery + " goods_kr, goods_eng, goods_color, goods_size, goods_origin, goods_cbm,";
				strQuery = strQuery + " goods_zerostock, goods_volume, goods_cbm_s, goods_hscode, goods_stype,";
				strQuery = strQuery + " goods_saletype,";
				strQuery = strQuery + " ver_name, growth_rate, moqqty, product_period_mt,";
				strQuery = strQuery + " pinking_except,";
				strQuery = strQuery + " ordersum_except,";
				strQuery = strQuery + " cafe24_code2_allalor,";
				strQuery = strQuery + " ccc_except,";
				strQuery = strQuery + " goods_ratio,";
			}

			if (GVar.ConfigDB.AddonSollazo) {
				strQuery = strQuery + " extranum1, extranum2,";
			}

			if (GVar.ConfigDB.AddonMelsavia) {
				strQuery = strQuery + " nopicking, pce_bcode3_qty, package_code,";
			}

			if (addonGodo5) {
				strQuery = strQuery + "godo5_code,";
			}

			// The four auto flags for the boru and box units are always written.
			strQuery = strQuery + " boru_saleauto, boru_buyauto, box_saleauto, box_buyauto,";

			if (addonBritetiaCST) {
				strQuery = strQuery + " cst_mix, cst_mix_color, cst_min_safe_qty, cst_max_safe_qty, cst_angle_norm, cst_angle_qty, cst_angle_per_qty, cst_produce_yn, cst_cutting_yn, cst_oneshot_yn ,";
				strQuery = strQuery + " cst_pack_qty, cst_pack_box_qty,";
				strQuery = strQuery + " cst_cycle_time, cst_cycle_rate,";
				strQuery = strQuery + " cst_dipping_length, cst_thickness, cst_cutting_length, cst_standard_weight,";
				strQuery = strQuery + " cst_qpp, cst_preheat_t, cst_preheat_c, cst_dipping_t,";
				strQuery = strQuery + " cst_dipping_c, cst_dipping_s, cst_dry_t, cst_dry_c,";
				strQuery = strQuery + " cst_cool_t, cst_cool_c, cst_release_t, cst_release_c, cst_release_r,";
				strQuery = strQuery + " cst_division_qty,";

				// Depends on the comparison made at the top of the method. The value block adds
				// NOW() for this column under the same test.
				if (blCstMinMaxSafeQty == true) {
					strQuery = strQuery + " cst_safe_update,";
				}
			}

			if (GVar.ConfigDB.AddonProductSet == true ||
				GVar.ConfigDB.AddonMarsaYn == true) {
				strQuery = strQuery + " set_saleauto, set_buyauto, ";
			}

			// Starts the leading-comma section of the column list. data_created takes NOW() and
			// the two user columns take values from the row.
			strQuery = strQuery + " data_created, data_creator, data_updater";

			// shopinfo-addon serial_manager
			if ((GVar.ConfigDB.AddonSerialManager == true) && _dtRow["set_yn"].ToString().Equals("0")) {
				strQuery = strQuery + ", use_serial";
			}
			// shopinfo-addon cafe24
			if (GVar.ConfigDB.AddonCafe24 == true) {
				strQuery = strQuery + ", cafe24_code";
			}
			// shopinfo-addon Jalvinix(최초코드)
			if (GVar.ConfigDB.AddonCp2201Yn == true) {
				strQuery = strQuery + ", jalvinix_lot";
			}
			// shopinfo-addon allalor
			if (GVar.ConfigDB.AddonAllalor == true) {
				strQuery = strQuery + ", usestock_exc";
			}
			// shopinfo-addon 동물이력제
			if (GVar.ConfigDB.AddonAnimalTrace == true) {
				strQuery += ", animal_code, part_type";
				strQuery += ", animal_type, origin_type";
			}
			// shopinfo-addon 의료기기정보
			if (GVar.ConfigDB.AddonRenlevik == true) {
				strQuery += ", udi_di, meddevitemseq, seq, udidiseq, entpname, cobtypename, itemname, typename, brandname, permitno, meaclassno, grade, uselotno, useitemseq, usemanufym, usetimelimit, packquantity, usersterilizationyn, kityn";
				strQuery += ", rcpersalarycode";
			}
			if (GVar.ConfigDB.AddonExpriation == true) {
				strQuery += " , expriation_yn, expriation_type, expriation_day";
			}
			if (GVar.ConfigDB.AddonLotManage == true) {
				strQuery += " , mj_lot_yn";
			}
			if (GVar.ConfigDB.AddonPlayAuto == true) {
				strQuery += ", pt_pmcode, pt_pdcode";
			}
			if (GVar.ConfigDB.AddonGarmelin == true) {
				strQuery += ", custpricerate";
			}
			if (GVar.ConfigDB.AddonZalletra563Yn == true) {
				strQuery += " , nosearch_pos";
				strQuery += " , zalletra_del_type, zalletra_prod_volume, zalletra_freeze_type, zalletra_freeze_price, zalletra_pack_price";
				strQuery += " , zalletra_qty_base, zalletra_qty_price";
			}
			if (GVar.ConfigDB.AddonAllalor == true) {
				// Indexes 4 through 20 give 17 rounds of pce, box and bowl barcodes, 51 columns in
				// all. The value loop below walks the same range in the same pce, box, bowl order.
				for (i = 4; i < 21; i++) {
					strQuery += " , pce_bcode" + i.ToString();
					strQuery += " , box_bcode" + i.ToString();
					strQuery += " , bowl_bcode" + i.ToString();
				}
			}
			// The franchise column is written only for these four database users. The value side
			// repeats the same four-way check.
			if (GVar.Db.DbUser.Equals("zendatro") || GVar.Db.DbUser.Equals("talbeto") || GVar.Db.DbUser.Equals("telvidor") || GVar.Db.DbUser.Equals("zalberel")) {
				strQuery += " , franchise";
			}
			if (GVar.ConfigDB.AddonBelnenor) {
				strQuery += " , lot_yn, accept_code, certificate_yn";
				strQuery += " , belnenor_exclusion";
			}
			if (GVar.ConfigDB.AddonBrinelix1937Yn) {
				strQuery += " , mainCategory, subCategory";
			}
			if (GVar.ConfigDB.AddonMarsaYn) {
				strQuery += " , marsa_prod_part";
			}
			if (GVar.ConfigDB.AddonWeblink) {
				strQuery += " , fish_use_yn";
			}
			if (GVar.ConfigDB.AddonGoldentr) {
				strQuery += " , cj_box_type, invpackqty";
			}

			// Enabled either by the addon flag or by one specific database user, and repeated the
			// same way on the value side.
			if (GVar.ConfigDB.AddonBrinelix1937Yn ||
				GVar.Db.DbUser == "talbeto") {
				strQuery += ", online_prod_ordertime_yn";
				strQuery += ", online_prod_ordertime ";
			}

			// Decided by the schema of the row's DataTable rather than by configuration, so the
			// column appears only when the calling table actually has "note".
			if (_dtRow.Table.Columns.Contains("note")) {
				strQuery += ", note";
			}

			// Both online-order columns are always present, so every row must carry them.
			strQuery += ", eord_Infinite_stock ";
			strQuery += ", eord_is_box_only_ord ";

			if (GVar.ConfigDB.AddonLebj6307) {
				// Needs both the addon flag and one of two specific license registration IDs.
				if (GVar.License.RegisterID == "alrovex" || GVar.License.RegisterID == "zalbereltest") {
					strQuery += ", lebj_autoexclyn ";
				}
			}

			// From here on, values are appended to stbData in the same order as the columns above.
			// The A variant is used for text-like columns and the N variant for numeric, flag and
			// NOW() values.
			strQuery += ") VALUES (";

			// Insert data appending query
			if (_dtRow[@"code1"].ToString() != string.Empty) {
				m_db.InsertAppendA(stbData, _dtRow[@"code1"]);
			} else {
				m_db.InsertAppendA(stbData, null);
			}
			m_db.InsertAppendA(stbData, _dtRow[@"code2"]);
			m_db.InsertAppendN(stbData, _dtRow[@"prod_cate_code"]);
			m_db.InsertAppendN(stbData, _dtRow[@"prod_cate_code2"]);
			m_db.InsertAppendN(stbData, _dtRow[@"prod_cate_code3"]);
			m_db.InsertAppendA(stbData, _dtRow[@"name"]);
			m_db.InsertAppendA(stbData, _dtRow[@"norm"]);
			m_db.InsertAppendA(stbData, _dtRow[@"pce_bcode1"]);
			m_db.InsertAppendA(stbData, _dtRow[@"pce_bcode2"]);
			m_db.InsertAppendA(stbData, _dtRow[@"pce_bcode3"]);
			m_db.InsertAppendA(stbData, _dtRow[@"box_bcode1"]);
			m_db.InsertAppendA(stbData, _dtRow[@"box_bcode2"]);
			m_db.InsertAppendA(stbData, _dtRow[@"box_bcode3"]);
			m_db.InsertAppendN(stbData, _dtRow[@"tax_yn"]);
			m_db.InsertAppendN(stbData, _dtRow[@"packqty"]);
			m_db.InsertAppendN(stbData, _dtRow[@"bowlpackqty"]);
			m_db.InsertAppendA(stbData, _dtRow[@"bowl_bcode1"]);
			m_db.InsertAppendA(stbData, _dtRow[@"bowl_bcode2"]);
			m_db.InsertAppendA(stbData, _dtRow[@"bowl_bcode3"]);
			m_db.InsertAppendA(stbData, _dtRow[@"unit"]);
			m_db.InsertAppendN(stbData, _dtRow[@"stock_mng_yn"]);
			m_db.InsertAppendN(stbData, _dtRow[@"hidden"]);
			m_db.InsertAppendA(stbData, _dtRow[@"remarks"]);
			m_db.InsertAppendA(stbData, _dtRow[@"pic1"]);
			m_db.InsertAppendA(stbData, _dtRow[@"pic2"]);
			m_db.InsertAppendA(stbData, _dtRow[@"pic3"]);
			m_db.InsertAppendA(stbData, _dtRow[@"pic4"]);
			m_db.InsertAppendA(stbData, _dtRow[@"pic5"]);
			m_db.InsertAppendA(stbData, _dtRow[@"pic6"]);
			m_db.InsertAppendA(stbData, _dtRow[@"pic1_add"]);
			m_db.InsertAppendA(stbData, _dtRow[@"pic2_add"]);
			m_db.InsertAppendA(stbData, _dtRow[@"pic3_add"]);
			m_db.InsertAppendA(stbData, _dtRow[@"pic4_add"]);
			m_db.InsertAppendA(stbData, _dtRow[@"pic5_add"]);
			m_db.InsertAppendA(stbData, _dtRow[@"pic6_add"]);


			m_db.InsertAppendN(stbData, _dtRow[@"color_code"]);
			m_db.InsertAppendA(stbData, _dtRow[@"color_name"]);
			m_db.InsertAppendA(stbData, _dtRow[@"maker_name"]);
			m_db.InsertAppendN(stbData, _dtRow[@"maker_code"]);
			m_db.InsertAppendN(stbData, _dtRow[@"prod_wt"]);
			m_db.InsertAppendN(stbData, _dtRow[@"eord_hidden"]);
			m_db.InsertAppendN(stbData, _dtRow[@"eord_stop_yn"]);
			m_db.InsertAppendA(stbData, _dtRow[@"eord_stop_reason"]);
			m_db.InsertAppendA(stbData, _dtRow[@"user_define1"]);
			m_db.InsertAppendA(stbData, _dtRow[@"user_define2"]);
			m_db.InsertAppendA(stbData, _dtRow[@"user_define3"]);
			m_db.InsertAppendA(stbData, _dtRow[@"user_define4"]);
			m_db.InsertAppendA(stbData, _dtRow[@"user_define5"]);
			m_db.InsertAppendA(stbData, _dtRow[@"user_define6"]);
			m_db.InsertAppendA(stbData, _dtRow[@"user_define7"]);
			m_db.InsertAppendA(stbData, _dtRow[@"user_define8"]);
			m_db.InsertAppendA(stbData, _dtRow[@"user_define9"]);
			m_db.InsertAppendA(stbData, _dtRow[@"user_define10"]);
			m_db.InsertAppendN(stbData, _dtRow[@"set_yn"]);
			m_db.InsertAppendN(stbData, _dtRow[@"pos_main_yn"]);
			// A boru code of "0" means the product has no boru unit, so null is stored instead of
			// 0. The box code below follows the same rule.
			if (_dtRow["boru_code"].ToString() != "0") {
				m_db.InsertAppendN(stbData, _dtRow[@"boru_code"]);
			} else {
				m_db.InsertAppendN(stbData, null);
			}
			m_db.InsertAppendN(stbData, _dtRow[@"boru_qty"]);
			if (_dtRow["box_code"].ToString() != "0") {
				m_db.InsertAppendN(stbData, _dtRow[@"box_code"]);
			} else {
				m_db.InsertAppendN(stbData, null);
			}
			m_db.InsertAppendN(stbData, _dtRow[@"box_qty"]);
			m_db.InsertAppendN(stbData, _dtRow[@"boru_x_box_yn"]);
			m_db.InsertAppendN(stbData, _dtRow[@"stockuseup"]);
			m_db.InsertAppendN(stbData, _dtRow[@"shop_hidden"]);
			// Pairs with the slinkercode column. As with code1, an empty code is written as null.
			if (addonAccUseLinked) {
				// 샵링커매핑상품필드가 있으면
				if (_dtRow[@"slinkercode"].ToString() != string.Empty) {
					// slinkercode 가 있으면
					m_db.InsertAppendA(stbData, _dtRow["slinkercode"]);
				} else {
					// slinkercode 가 없으면
					m_db.InsertAppendA(stbData, null);
				}
			}

			if (addonAcc) m_db.InsertAppendN(stbData, _dtRow["prod_type"]);

			m_db.InsertAppendA(stbData, _dtRow["attachedfile"]);

			// Must keep exactly the same 21 fields, in the same order, as the matching column
			// fragment.
			if (addonAllalor) {
				m_db.InsertAppendA(stbData, _dtRow[@"goods_kr"]);
				m_db.InsertAppendA(stbData, _dtRow[@"goods_eng"]);
				m_db.InsertAppendA(stbData, _dtRow[@"goods_color"]);
				m_db.InsertAppendA(stbData, _dtRow[@"goods_size"]);
				m_db.InsertAppendA(stbData, _dtRow[@"goods_origin"]);
				m_db.InsertAppendN(stbData, _dtRow[@"goods_cbm"]);
				m_db.InsertAppendN(stbData, _dtRow[@"goods_zerostock"]);
				m_db.InsertAppendN(stbData, _dtRow[@"goods_volume"]);
				m_db.InsertAppendA(stbData, _dtRow[@"goods_cbm_s"]);
				m_db.InsertAppendA(stbData, _dtRow[@"goods_hscode"]);
				m_db.InsertAppendN(stbData, _dtRow[@"goods_stype"]);
				m_db.InsertAppendN(stbData, _dtRow[@"goods_saletype"]);
				m_db.InsertAppendA(stbData, _dtRow[@"ver_name"]);
				m_db.InsertAppendN(stbData, _dtRow[@"growth_rate"]);
				m_db.InsertAppendN(stbData, _dtRow[@"moqqty"]);
				m_db.InsertAppendN(stbData, _dtRow[@"product_period_mt"]);
				m_db.InsertAppendN(stbData, _dtRow[@"pinking_except"]);
				m_db.InsertAppendN(stbData, _dtRow[@"ordersum_except"]);
				m_db.InsertAppendA(stbData, _dtRow["cafe24_code2_allalor"]);
				m_db.InsertAppendN(stbData, _dtRow["ccc_except"]);
				m_db.InsertAppendN(stbData, _dtRow["goods_ratio"]);
			}

			if (GVar.ConfigDB.AddonSollazo) {
				m_db.InsertAppendN(stbData, _dtRow[@"extranum1"]);
				m_db.InsertAppendN(stbData, _dtRow[@"extranum2"]);
			}

			if (GVar.ConfigDB.AddonMelsavia) {
				m_db.InsertAppendN(stbData, _dtRow["nopicking"]);
				m_db.InsertAppendN(stbData, _dtRow["pce_bcode3_qty"]);
				m_db.InsertAppendN(stbData, _dtRow["package_code"]);
			}

			// Pairs with the godo5_code column. An empty code becomes null.
			if (addonGodo5) {
				// 고도몰5연동상품
				if (_dtRow["godo5_code"].ToString() != string.Empty) {
					// godo5_code 가 있으면
					m_db.InsertAppendA(stbData, _dtRow["godo5_code"]);
				} else {
					// godo5_code 가 없으면
					m_db.InsertAppendA(stbData, null);
				}
			}

			m_db.InsertAppendN(stbData, _dtRow[@"boru_saleauto"]);
			m_db.InsertAppendN(stbData, _dtRow[@"boru_buyauto"]);
			m_db.InsertAppendN(stbData, _dtRow[@"box_saleauto"]);
			m_db.InsertAppendN(stbData, _dtRow[@"box_buyauto"]);

			if (addonBritetiaCST) {
				m_db.InsertAppendA(stbData, _dtRow["cst_mix"]);
				m_db.InsertAppendN(stbData, _dtRow["cst_mix_color"]);
				m_db.InsertAppendN(stbData, _dtRow["cst_min_safe_qty"]);
				m_db.InsertAppendN(stbData, _dtRow["cst_max_safe_qty"]);
				m_db.InsertAppendA(stbData, _dtRow["cst_angle_norm"]);
				m_db.InsertAppendN(stbData, _dtRow["cst_angle_qty"]);
				m_db.InsertAppendN(stbData, _dtRow["cst_angle_per_qty"]);
				m_db.InsertAppendN(stbData, _dtRow["cst_produce_yn"]);
				m_db.InsertAppendN(stbData, _dtRow["cst_cutting_yn"]);
				m_db.InsertAppendN(stbData, _dtRow["cst_oneshot_yn"]);
				m_db.InsertAppendN(stbData, _dtRow["cst_pack_qty"]);
				m_db.InsertAppendN(stbData, _dtRow["cst_pack_box_qty"]);
				m_db.InsertAppendN(stbData, _dtRow["cst_cycle_time"]);
				m_db.InsertAppendN(stbData, _dtRow["cst_cycle_rate"]);
				m_db.InsertAppendN(stbData, _dtRow["cst_dipping_length"]);
				m_db.InsertAppendN(stbData, _dtRow["cst_thickness"]);
				m_db.InsertAppendN(stbData, _dtRow["cst_cutting_length"]);
				m_db.InsertAppendA(stbData, _dtRow["cst_standard_weight"]);
				m_db.InsertAppendA(stbData, _dtRow["cst_qpp"]);
				m_db.InsertAppendA(stbData, _dtRow["cst_preheat_t"]);
				m_db.InsertAppendA(stbData, _dtRow["cst_preheat_c"]);
				m_db.InsertAppendA(stbData, _dtRow["cst_dipping_t"]);
				m_db.InsertAppendA(stbData, _dtRow["cst_dipping_c"]);
				m_db.InsertAppendA(stbData, _dtRow["cst_dipping_s"]);
				m_db.InsertAppendA(stbData, _dtRow["cst_dry_t"]);
				m_db.InsertAppendA(stbData, _dtRow["cst_dry_c"]);
				m_db.InsertAppendA(stbData, _dtRow["cst_cool_t"]);
				m_db.InsertAppendA(stbData, _dtRow["cst_cool_c"]);
				m_db.InsertAppendA(stbData, _dtRow["cst_release_t"]);
				m_db.InsertAppendA(stbData, _dtRow["cst_release_c"]);
				m_db.InsertAppendA(stbData, _dtRow["cst_release_r"]);
				m_db.InsertAppendN(stbData, _dtRow["cst_division_qty"]);

				// Same test as the column side. NOW() stamps when the safe quantities changed.
				if (blCstMinMaxSafeQty == true) {
					m_db.InsertAppendN(stbData, "NOW()");
				}
			}

			if (GVar.ConfigDB.AddonProductSet == true ||
				GVar.ConfigDB.AddonMarsaYn == true) {
				m_db.InsertAppendN(stbData, _dtRow["set_saleauto"]);
				m_db.InsertAppendN(stbData, _dtRow["set_buyauto"]);
			}

			// data_created is set from the database clock, not from the row.
			m_db.InsertAppendN(stbData, "NOW()");
			m_db.InsertAppendN(stbData, _dtRow["data_creator"]);
			m_db.InsertAppendN(stbData, _dtRow["data_updater"]);
			// shopinfo-addon serial_manager
			if ((GVar.ConfigDB.AddonSerialManager == true) && _dtRow["set_yn"].ToString().Equals("0")) {
				m_db.InsertAppendN(stbData, _dtRow["use_serial"]);
			}
			// shopinfo-addon Cafe24
			if (GVar.ConfigDB.AddonCafe24 == true) {
				// An empty code is stored as null.
				if (_dtRow["cafe24_code"].ToString() != string.Empty)
					m_db.InsertAppendA(stbData, _dtRow["cafe24_code"]);
				else
					m_db.InsertAppendA(stbData, null);
			}
			// shopinfo-addon Jalvinix(JALVINIX 최초 코드)
			if (GVar.ConfigDB.AddonCp2201Yn == true) {
				m_db.InsertAppendA(stbData, _dtRow["jalvinix_lot"]);
			}
			// shopinfo-addon allalor
			if (GVar.ConfigDB.AddonAllalor == true) {
				m_db.InsertAppendN(stbData, _dtRow["usestock_exc"]);
			}
			// shopinfo-addon 동물이력제
			if (GVar.ConfigDB.AddonAnimalTrace == true) {
				m_db.InsertAppendN(stbData, _dtRow["animal_code"]);
				m_db.InsertAppendA(stbData, _dtRow["part_type"]);
				m_db.InsertAppendA(stbData, _dtRow["animal_type"]);
				m_db.InsertAppendA(stbData, _dtRow["origin_type"]);
			}
			// shopinfo-addon 의료기기정보
			if (GVar.ConfigDB.AddonRenlevik == true) {
				m_db.InsertAppendA(stbData, _dtRow["udi_di"]);
				m_db.InsertAppendN(stbData, _dtRow["meddevitemseq"]);
				m_db.InsertAppendN(stbData, _dtRow["seq"]);
				m_db.InsertAppendN(stbData, _dtRow["udidiseq"]);
				m_db.InsertAppendA(stbData, _dtRow["entpname"]);
				m_db.InsertAppendA(stbData, _dtRow["cobtypename"]);
				m_db.InsertAppendA(stbData, _dtRow["itemname"]);
				m_db.InsertAppendA(stbData, _dtRow["typename"]);
				m_db.InsertAppendA(stbData, _dtRow["brandname"]);
				m_db.InsertAppendA(stbData, _dtRow["permitno"]);
				m_db.InsertAppendA(stbData, _dtRow["meaclassno"]);
				m_db.InsertAppendA(stbData, _dtRow["grade"]);
				m_db.InsertAppendN(stbData, _dtRow["uselotno"]);
				m_db.InsertAppendN(stbData, _dtRow["useitemseq"]);
				m_db.InsertAppendN(stbData, _dtRow["usemanufym"]);
				m_db.InsertAppendN(stbData, _dtRow["usetimelimit"]);
				m_db.InsertAppendN(stbData, _dtRow["packquantity"]);
				m_db.InsertAppendN(stbData, _dtRow["usersterilizationyn"]);
				m_db.InsertAppendN(stbData, _dtRow["kityn"]);
				m_db.InsertAppendA(stbData, _dtRow["rcpersalarycode"]);
			}
			// 유통기간 추가
			if (GVar.ConfigDB.AddonExpriation == true) {
				m_db.InsertAppendN(stbData, _dtRow["expriation_yn"]);
				m_db.InsertAppendN(stbData, _dtRow["expriation_type"]);
				m_db.InsertAppendN(stbData, _dtRow["expriation_day"]);
			}
			if (GVar.ConfigDB.AddonLotManage == true) {
				m_db.InsertAppendN(stbData, _dtRow["mj_lot_yn"]);
			}
			if (GVar.ConfigDB.AddonPlayAuto == true) {
				m_db.InsertAppendA(stbData, _dtRow["pt_pmcode"]);
				m_db.InsertAppendA(stbData, _dtRow["pt_pdcode"]);
			}
			if (GVar.ConfigDB.AddonGarmelin == true) {
				m_db.InsertAppendN(stbData, _dtRow["custpricerate"]);
			}
			if (GVar.ConfigDB.AddonZalletra563Yn == true) {
				m_db.InsertAppendN(stbData, _dtRow["nosearch_pos"]);
				m_db.InsertAppendN(stbData, _dtRow["zalletra_del_type"]);
				m_db.InsertAppendN(stbData, _dtRow["zalletra_prod_volume"]);
				m_db.InsertAppendN(stbData, _dtRow["zalletra_freeze_type"]);
				m_db.InsertAppendN(stbData, _dtRow["zalletra_freeze_price"]);
				m_db.InsertAppendN(stbData, _dtRow["zalletra_pack_price"]);
				m_db.InsertAppendN(stbData, _dtRow["zalletra_qty_base"]);
				m_db.InsertAppendN(stbData, _dtRow["zalletra_qty_price"]);
			}
			if (GVar.ConfigDB.AddonAllalor == true) {
				// Mirrors the barcode column loop: indexes 4 through 20, three values per index.
				for (i = 4; i < 21; i++) {
					m_db.InsertAppendA(stbData, _dtRow["pce_bcode" + i.ToString()]);
					m_db.InsertAppendA(stbData, _dtRow["box_bcode" + i.ToString()]);
					m_db.InsertAppendA(stbData, _dtRow["bowl_bcode" + i.ToString()]);
				}
			}
			if (GVar.Db.DbUser.Equals("zendatro") || GVar.Db.DbUser.Equals("talbeto") || GVar.Db.DbUser.Equals("telvidor") || GVar.Db.DbUser.Equals("zalberel")) {
				m_db.InsertAppendN(stbData, _dtRow["franchise"]);
			}
			if (GVar.ConfigDB.AddonBelnenor) {
				m_db.InsertAppendN(stbData, _dtRow["lot_yn"]);
				m_db.InsertAppendN(stbData, _dtRow["accept_code"]);
				m_db.InsertAppendN(stbData, _dtRow["certificate_yn"]);
				m_db.InsertAppendN(stbData, _dtRow["belnenor_exclusion"]);
			}
			if (GVar.ConfigDB.AddonBrinelix1937Yn) {
				m_db.InsertAppendA(stbData, _dtRow["mainCategory"]);
				m_db.InsertAppendA(stbData, _dtRow["subCategory"]);
			}
			if (GVar.ConfigDB.AddonMarsaYn) {
				m_db.InsertAppendN(stbData, _dtRow["marsa_prod_part"]);
			}
			if (GVar.ConfigDB.AddonWeblink) {
				m_db.InsertAppendN(stbData, _dtRow["fish_use_yn"]);
			}
			if (GVar.ConfigDB.AddonGoldentr) {
				m_db.InsertAppendN(stbData, _dtRow["cj_box_type"]);
				m_db.InsertAppendN(stbData, _dtRow["invpackqty"]);
			}

			if (GVar.ConfigDB.AddonBrinelix1937Yn ||
				GVar.Db.DbUser == "talbeto") {
				m_db.InsertAppendN(stbData, _dtRow["online_prod_ordertime_yn"]);
				m_db.InsertAppendA(stbData, _dtRow["online_prod_ordertime"]);
			}

			// Same schema check as on the column side, so "note" appears in both lists or in
			// neither.
			if (_dtRow.Table.Columns.Contains("note")) {
				m_db.InsertAppendA(stbData, _dtRow["note"]);
			}

			m_db.InsertAppendN(stbData, _dtRow["eord_Infinite_stock"]);
			m_db.InsertAppendN(stbData, _dtRow["eord_is_box_only_ord"]);

			// Both the flag and the registration ID check must match the column side, or the
			// counts would differ.
			if (GVar.ConfigDB.AddonLebj6307) {
				if (GVar.License.RegisterID == "alrovex" || GVar.License.RegisterID == "zalbereltest") {
					m_db.InsertAppendN(stbData, _dtRow["lebj_autoexclyn"]);
				}
			}

			// Closes the VALUES list. strQuery already ends with ") VALUES (" at this point.
			stbData.Append(")");
			strQuery += stbData.ToString();

			// Execute insert query
			if (m_db.ExecuteNonQuery(strQuery) <= 0) return false;

			// Insert row complete -> Update identity field to DataRow
			int iInserted_ID = m_db.GetLastInsertID();
			// Writes the generated identity into the row's key field. The detail insert and the
			// addon registration in InsertRow depend on this value, so this step must not move
			// after them.
			_dtRow[this.KeyField] = iInserted_ID;

			return true;
		}
	}
	#endregion
}

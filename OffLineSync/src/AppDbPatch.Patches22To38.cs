/*
 * Schema patches 22 through 38 of AppDbPatch, each a private method that runs fixed DDL or data
 * statements through the m_db helper or GVar.Db and then returns true on every path; no statement
 * result is checked here. The patches build on each other, so their order matters. Patch_v25
 * creates the sale/buy tax tables that Patch_v28 alters. Patch_v26 creates accounts_translation,
 * which Patch_v38 widens. Patch_v33 inserts code category 25, which Patch_v34 adds more entries
 * to. Column additions go through m_db.AddColumn, with the column type, a default value and a
 * Korean description passed in as strings.
 */
using System.Windows;
using System.Data.Odbc;

using MjLib;

namespace J3Main
{
	partial class AppDbPatch
	{
		/// <summary>
		/// Widens sale_ord_m.consignee_name to VARCHAR(70) with an empty-string default, then
		/// creates the connection_list table keyed by an auto-increment nidx.
		/// </summary>
		private bool Patch_v22()
		{

			// In a verbatim string each doubled quote yields one quote. So DEFAULT """" followed
			// by the closing quote puts DEFAULT "" into the SQL, an empty string literal in double
			// quotes.
			string query = @" ALTER TABLE `sale_ord_m` ALTER COLUMN `consignee_name` VARCHAR(70) NOT NULL DEFAULT """"";

			m_db.ExecuteNonQuery(query);

			// AUTOINCREMENT is used as the column type of nidx, so inserts can leave nidx out.
			// Every column except nidx, conn_id, emp_code and login_dttm has a default.
			query = @"CREATE TABLE `connection_list` (
					`nidx`          AUTOINCREMENT,
					`conn_id`       INT          NOT NULL,
					`emp_code`      INT          NOT NULL,
					`login_dttm`    DATETIME     NOT NULL,
					`pc_mac`        VARCHAR(100) NOT NULL DEFAULT """",
					`pc_ip`         VARCHAR(30)  NOT NULL DEFAULT """",
					`pc_name`       VARCHAR(50)  NOT NULL DEFAULT """",
					`app_ver`       VARCHAR(20)  NOT NULL DEFAULT """",
					`app_code`      TINYINT      NOT NULL DEFAULT 0,
					PRIMARY KEY (`nidx`))";
			m_db.ExecuteNonQuery(query);

			return true;
		}

		/// <summary>
		/// Adds a single flag column, product_m.shop_hidden, typed by the class constant
		/// DB_TYPE_TINYINT1 with default "0".
		/// </summary>
		private bool Patch_v23()
		{

			m_db.AddColumn(false, "product_m", "shop_hidden", DB_TYPE_TINYINT1, false, "0", "쇼핑몰관리여부{0:관리함,1:관리안함}");

			return true;

		}

		/// <summary>
		/// Adds bankbook.atype with default "0", then renames one authority_item row.
		/// </summary>
		private bool Patch_v24()
		{

			m_db.AddColumn(false, "bankbook", "atype", DB_TYPE_TINYINT, false, "0", "고객 구분{0:개인 1:법인}");

			// The UPDATE matches on code only, so it changes nothing if no row has code
			// 'ProfitReportUC'.
			string query = "UPDATE `authority_item` SET `name`='영업이익현황' WHERE `code` = 'ProfitReportUC'";
			m_db.ExecuteNonQuery(query);

			return true;
		}

		/// <summary>
		/// The largest patch. It widens authority_item.name, creates three translation tables, then
		/// creates the sale and buy tax master/detail pairs and two sync tables, and finally adds
		/// three picture columns to customers.
		/// </summary>
		private bool Patch_v25()
		{
			// Widens the column to VARCHAR(100), the same width as the name column of
			// authority_item_translation created just below, so a translated name and its base
			// name can hold the same length.
			string query = " ALTER TABLE `authority_item` ALTER COLUMN `name` VARCHAR(100) NOT NULL DEFAULT \"\"";
			m_db.ExecuteNonQuery(query);

			// Each translation table is keyed by the base code plus lang_code, giving at most one
			// name per code per language.
			query = @"CREATE TABLE `code_dictionary_translation` ( 
	`cate_code`    INT          NOT NULL, 
	`code`         SMALLINT     NOT NULL, 
	`lang_code`    VARCHAR(10)  NOT NULL, 
	`name`         VARCHAR(100) NOT NULL, 
	PRIMARY KEY (`cate_code`, `code`, `lang_code`))";
			m_db.ExecuteNonQuery(query);

			query = @"CREATE TABLE `authority_category_translation` ( 
	`code`         INT         NOT NULL, 
	`lang_code`    VARCHAR(10) NOT NULL, 
	`name`         VARCHAR(50) NOT NULL, 
	PRIMARY KEY (`code`, `lang_code`))";
			m_db.ExecuteNonQuery(query);

			query = @"CREATE TABLE `authority_item_translation` ( 
	`code`            VARCHAR(50)  NOT NULL, 
	`lang_code`       VARCHAR(10)  NOT NULL, 
	`name`            VARCHAR(100) NOT NULL, 
	PRIMARY KEY (`code`, `lang_code`))";
			m_db.ExecuteNonQuery(query);


			// dot holds a double-quote character. Concatenating dot + "" + dot places a ""
			// empty-string literal into the SQL, for example DEFAULT "", for h_comp_name.
			char dot = '"';
			query = "";
			query = "CREATE TABLE `sale_h_tax_m` (";
			query += " `h_appv_no` VARCHAR(24) NOT NULL,";
			query += " `h_tax_type` INT NOT NULL DEFAULT 1,";
			query += " `h_writedate` DATE NOT NULL,";
			query += " `h_issuedate` DATE NOT NULL,";
			query += " `h_transdate` DATE NOT NULL,";
			query += " `h_comp_name` VARCHAR(70) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_ceo_name` VARCHAR(30) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_comp_sn` VARCHAR(14) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_sub_comp_sn` VARCHAR(4) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_addr` VARCHAR(150) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_email` VARCHAR(50) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_biz_status` VARCHAR(40) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_biz_item` VARCHAR(40) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_comp_name_add` VARCHAR(70) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_ceo_name_add` VARCHAR(30) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_comp_sn_add` VARCHAR(14) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_sub_comp_sn_add` VARCHAR(4) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_addr_add` VARCHAR(150) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_email_add` VARCHAR(50) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_biz_status_add` VARCHAR(40) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_biz_item_add` VARCHAR(40) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_clsnm` VARCHAR(10) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_kndnm` VARCHAR(10) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_kind` INT NOT NULL DEFAULT 0,";
			query += " `h_appv_no_t` VARCHAR(24) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_isntype` VARCHAR(20) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_recved_yn` INT NOT NULL DEFAULT 1,";
			query += " `h_pname` VARCHAR(100) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_sup_amt` DOUBLE NOT NULL DEFAULT 0,";
			query += " `h_vat` DOUBLE NOT NULL DEFAULT 0,";
			query += " `h_tot_amt` DOUBLE NOT NULL DEFAULT 0,";
			query += " `h_remarks` VARCHAR(100) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_changereason` VARCHAR(100) NOT NULL DEFAULT " + dot + "" + dot + ",";
			// h_taxno is the only nullable column in the master table; it defaults to NULL rather
			// than an empty value.
			query += " `h_taxno` INT NULL DEFAULT NULL,";

			// data_created is NOT NULL with no default, so every insert must supply it.
			// data_updated falls back to NOW() when omitted.
			query += " `data_created`  DATETIME     NOT NULL ,";
			query += " `data_creator`  INT          NOT NULL DEFAULT 0,";
			query += " `data_updated`  DATETIME     NOT NULL DEFAULT NOW(),";
			query += " `data_updater`  INT          NOT NULL DEFAULT 0,";
			query += " PRIMARY KEY (`h_appv_no`)";
			query += " ) ";

			// The master table must exist before sale_h_tax_d gets its foreign key below. From
			// here the tax tables run through GVar.Db, while the earlier statements used m_db.
			GVar.Db.ExecuteNonQuery(query);

			query = @"CREATE INDEX idx_sale_h_tax_m__h_tax_type ON sale_h_tax_m(h_tax_type)";
			GVar.Db.ExecuteNonQuery(query);
			query = @"CREATE INDEX idx_sale_h_tax_m__h_writedate ON sale_h_tax_m(h_writedate)";
			GVar.Db.ExecuteNonQuery(query);
			query = @"CREATE INDEX idx_sale_h_tax_m__h_issuedate ON sale_h_tax_m(h_issuedate)";
			GVar.Db.ExecuteNonQuery(query);
			query = @"CREATE INDEX idx_sale_h_tax_m__h_transdate ON sale_h_tax_m(h_transdate)";
			GVar.Db.ExecuteNonQuery(query);
			query = @"CREATE INDEX idx_sale_h_tax_m__h_kind ON sale_h_tax_m(h_kind)";
			GVar.Db.ExecuteNonQuery(query);
			// Despite the fk_ prefix, this is a plain index on h_taxno; no foreign key constraint
			// is declared for that column.
			query = @"CREATE INDEX fk_sale_h_tax_m_h_taxno ON sale_h_tax_m(h_taxno)";
			GVar.Db.ExecuteNonQuery(query);

			query = "";
			// Detail rows are keyed by (h_appv_no, seq), so each master approval number can own
			// many numbered lines.
			query = "CREATE TABLE `sale_h_tax_d` (";
			query += " `h_appv_no` VARCHAR(24) NOT NULL,";
			query += " `seq` INT NOT NULL DEFAULT 0,";
			query += " `dealdate` DATE NOT NULL,";
			query += " `pname` VARCHAR(100) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `qty` DOUBLE NOT NULL DEFAULT 0,";
			query += " `price` DOUBLE NOT NULL DEFAULT 0,";
			query += " `sup_amt` DOUBLE NOT NULL DEFAULT 0,";
			query += " `vat` DOUBLE NOT NULL DEFAULT 0,";
			query += " `remarks` VARCHAR(100) NOT NULL DEFAULT " + dot + "" + dot + ",";

			query += " `data_created`  DATETIME     NOT NULL ,";
			query += " `data_creator`  INT          NOT NULL DEFAULT 0,";
			query += " `data_updated`  DATETIME     NOT NULL DEFAULT NOW(),";
			query += " `data_updater`  INT          NOT NULL DEFAULT 0,";
			query += " PRIMARY KEY (`h_appv_no`, `seq`)";
			query += " ) ";

			GVar.Db.ExecuteNonQuery(query);

			// The constraint is added only after both tables exist. With ON DELETE CASCADE,
			// deleting a sale_h_tax_m row removes its detail rows, and ON UPDATE CASCADE carries a
			// changed h_appv_no into them.
			query = " ALTER TABLE `sale_h_tax_d` ADD CONSTRAINT `fk_sale_h_tax_d__h_appv_no` FOREIGN KEY (`h_appv_no`) REFERENCES `sale_h_tax_m` (`h_appv_no`) ON UPDATE CASCADE ON DELETE CASCADE";
			GVar.Db.ExecuteNonQuery(query);



			query = "";
			// The buy-side master repeats the sale-side column list, defaults and indexes exactly,
			// so both sides of a tax record share one layout.
			query = "CREATE TABLE `buy_h_tax_m` (";
			query += " `h_appv_no` VARCHAR(24) NOT NULL,";
			query += " `h_tax_type` INT NOT NULL DEFAULT 1,";
			query += " `h_writedate` DATE NOT NULL,";
			query += " `h_issuedate` DATE NOT NULL,";
			query += " `h_transdate` DATE NOT NULL,";
			query += " `h_comp_name` VARCHAR(70) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_ceo_name` VARCHAR(30) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_comp_sn` VARCHAR(14) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_sub_comp_sn` VARCHAR(4) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_addr` VARCHAR(150) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_email` VARCHAR(50) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_biz_status` VARCHAR(40) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_biz_item` VARCHAR(40) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_comp_name_add` VARCHAR(70) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_ceo_name_add` VARCHAR(30) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_comp_sn_add` VARCHAR(14) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_sub_comp_sn_add` VARCHAR(4) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_addr_add` VARCHAR(150) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_email_add` VARCHAR(50) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_biz_status_add` VARCHAR(40) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_biz_item_add` VARCHAR(40) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_clsnm` VARCHAR(10) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_kndnm` VARCHAR(10) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_kind` INT NOT NULL DEFAULT 0,";
			query += " `h_appv_no_t` VARCHAR(24) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_isntype` VARCHAR(20) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_recved_yn` INT NOT NULL DEFAULT 1,";
			query += " `h_pname` VARCHAR(100) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_sup_amt` DOUBLE NOT NULL DEFAULT 0,";
			query += " `h_vat` DOUBLE NOT NULL DEFAULT 0,";
			query += " `h_tot_amt` DOUBLE NOT NULL DEFAULT 0,";
			query += " `h_remarks` VARCHAR(100) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_changereason` VARCHAR(100) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `h_taxno` INT NULL DEFAULT NULL,";

			query += " `data_created`  DATETIME     NOT NULL ,";
			query += " `data_creator`  INT          NOT NULL DEFAULT 0,";
			query += " `data_updated`  DATETIME     NOT NULL DEFAULT NOW(),";
			query += " `data_updater`  INT          NOT NULL DEFAULT 0,";
			query += " PRIMARY KEY (`h_appv_no`)";
			query += " ) ";

			GVar.Db.ExecuteNonQuery(query);

			query = @"CREATE INDEX idx_buy_h_tax_m__h_tax_type ON buy_h_tax_m(h_tax_type)";
			GVar.Db.ExecuteNonQuery(query);
			query = @"CREATE INDEX idx_buy_h_tax_m__h_writedate ON buy_h_tax_m(h_writedate)";
			GVar.Db.ExecuteNonQuery(query);
			query = @"CREATE INDEX idx_buy_h_tax_m__h_issuedate ON buy_h_tax_m(h_issuedate)";
			GVar.Db.ExecuteNonQuery(query);
			query = @"CREATE INDEX idx_buy_h_tax_m__h_transdate ON buy_h_tax_m(h_transdate)";
			GVar.Db.ExecuteNonQuery(query);
			query = @"CREATE INDEX idx_buy_h_tax_m__h_kind ON buy_h_tax_m(h_kind)";
			GVar.Db.ExecuteNonQuery(query);
			query = @"CREATE INDEX fk_buy_h_tax_m_h_taxno ON buy_h_tax_m(h_taxno)";
			GVar.Db.ExecuteNonQuery(query);

			query = "";
			// The buy detail table has the same shape and (h_appv_no, seq) key as sale_h_tax_d.
			query = "CREATE TABLE `buy_h_tax_d` (";
			query += " `h_appv_no` VARCHAR(24) NOT NULL,";
			query += " `seq` INT NOT NULL DEFAULT 0,";
			query += " `dealdate` DATE NOT NULL,";
			query += " `pname` VARCHAR(100) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " `qty` DOUBLE NOT NULL DEFAULT 0,";
			query += " `price` DOUBLE NOT NULL DEFAULT 0,";
			query += " `sup_amt` DOUBLE NOT NULL DEFAULT 0,";
			query += " `vat` DOUBLE NOT NULL DEFAULT 0,";
			query += " `remarks` VARCHAR(100) NOT NULL DEFAULT " + dot + "" + dot + ",";

			query += " `data_created`  DATETIME     NOT NULL ,";
			query += " `data_creator`  INT          NOT NULL DEFAULT 0,";
			query += " `data_updated`  DATETIME     NOT NULL DEFAULT NOW(),";
			query += " `data_updater`  INT          NOT NULL DEFAULT 0,";
			query += " PRIMARY KEY (`h_appv_no`, `seq`)";
			query += " ) ";

			GVar.Db.ExecuteNonQuery(query);

			// The cascade rules match the sale side: changing or deleting a buy_h_tax_m row flows
			// into its buy_h_tax_d lines.
			query = " ALTER TABLE `buy_h_tax_d` ADD CONSTRAINT `fk_buy_h_tax_d__h_appv_no` FOREIGN KEY (`h_appv_no`) REFERENCES `buy_h_tax_m` (`h_appv_no`) ON UPDATE CASCADE ON DELETE CASCADE";
			GVar.Db.ExecuteNonQuery(query);

			query = "";
			// The key is (pcode, pname), so one product code can hold several distinct names here,
			// but never the same name twice.
			query = "CREATE TABLE `product_h_sync` (";
			query += " `pcode` INT NOT NULL,";
			query += " `pname` VARCHAR(100) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " PRIMARY KEY (`pcode`, `pname`)";
			query += " ) ";

			GVar.Db.ExecuteNonQuery(query);

			// This requires product_m to have a code column. Deleting a product removes its sync
			// rows, and changing its code updates them.
			query = " ALTER TABLE `product_h_sync` ADD CONSTRAINT `fk_product_h_sync__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
			GVar.Db.ExecuteNonQuery(query);


			query = "";
			// The key is (ccode, custname), mirroring product_h_sync. The cascading foreign key
			// below ties each row to customers.code.
			query = "CREATE TABLE `customers_h_sync` (";
			query += " `ccode` INT NOT NULL,";
			query += " `custname` VARCHAR(100) NOT NULL DEFAULT " + dot + "" + dot + ",";
			query += " PRIMARY KEY (`ccode`, `custname`)";
			query += " ) ";
			GVar.Db.ExecuteNonQuery(query);

			query = " ALTER TABLE `customers_h_sync` ADD CONSTRAINT `fk_customers_h_sync__ccode` FOREIGN KEY (`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
			GVar.Db.ExecuteNonQuery(query);


			// The default is passed as "''", a single-quoted empty string, unlike the
			// double-quoted empty defaults built with dot above.
			m_db.AddColumn(false, "customers", "pic1", "VARCHAR(255)", false, "''", "이미지1");
			m_db.AddColumn(false, "customers", "pic2", "VARCHAR(255)", false, "''", "이미지2");
			m_db.AddColumn(false, "customers", "pic3", "VARCHAR(255)", false, "''", "이미지3");

			return true;
		}

		private bool Patch_v26()
		{
			//accounts / group_translation 은 이미 있는듯

			string query = "";
			// Creates translation tables for account categories, accounts and receipt_base. The
			// account tables use 5-character string codes; receipt_base_translation uses INT
			// codes.
			query = "CREATE TABLE `account_category_translation` (" +
				"  `code`         VARCHAR(5)   NOT NULL," +
				"  `lang_code`    VARCHAR(10)  NOT NULL," +
				"  `name`         VARCHAR(50)  NOT NULL," +
				"  PRIMARY KEY (`code`, `lang_code`))";
			m_db.ExecuteNonQuery(query);

			query = "";
			query = "CREATE TABLE `accounts_translation` (" +
				"  `code`         VARCHAR(5)   NOT NULL," +
				"  `lang_code`    VARCHAR(10)  NOT NULL," +
				"  `name`         VARCHAR(50)  NOT NULL," +
				"  PRIMARY KEY (`code`, `lang_code`))";
			m_db.ExecuteNonQuery(query);

			query = "";
			// Besides names, this table repeats rep_alias, rep_col, rep_type and data_type per
			// language, and carries the same audit columns as the tax tables. Inserts must
			// therefore set data_created and every NOT NULL column without a default.
			query = "CREATE TABLE `receipt_base_translation` (" +
				"  `code`        INT          NOT NULL," +
				"  `lang_code`   VARCHAR(10)  NOT NULL," +
				"  `rep_name`    VARCHAR(30)  NOT NULL," +
				"  `rep_alias`   VARCHAR(30)  NOT NULL," +
				"  `rep_col`     VARCHAR(30)  NOT NULL," +
				"  `rep_type`    INT          NOT NULL," +
				"  `data_type`   INT          NOT NULL," +
				" `data_created` DATETIME     NOT NULL ," +
				" `data_creator` INT          NOT NULL DEFAULT 0," +
				" `data_updated` DATETIME     NOT NULL DEFAULT NOW()," +
				" `data_updater` INT          NOT NULL DEFAULT 0, " +
				" PRIMARY KEY (`code`, `lang_code`))";
			m_db.ExecuteNonQuery(query);

			return true;
		}

		private bool Patch_v27()
		{
			//영수/명세서/물품계산서 테이블 신규 생성
			string query = "";

			// layout_xml is TEXT NOT NULL with no default, so an insert into receipt_custom must
			// always provide layout XML. nidx is filled automatically.
			query += @" CREATE TABLE `receipt_custom` ( 
`nidx` AUTOINCREMENT,
`name` VARCHAR(30) NOT NULL DEFAULT """",
`r_type` SMALLINT NOT NULL DEFAULT 0,
`layout_xml` TEXT NOT NULL,
`top_type` INT NOT NULL DEFAULT 0,
`bottom_type` INT NOT NULL DEFAULT 0,

`data_created` DATETIME     NOT NULL , 
`data_creator` INT          NOT NULL DEFAULT 0, 
`data_updated` DATETIME     NOT NULL DEFAULT NOW(), 
`data_updater` INT          NOT NULL DEFAULT 0, 
PRIMARY KEY (`nidx`)
)";
			m_db.ExecuteNonQuery(query);


			return true;
		}

		private bool Patch_v28()
		{
			//전표에 현금영수증 발급 넘버 관리를 위한 컬럼 추가 
			string query = "";

			// Both columns are added as nullable with a NULL default. Rows already in the tables
			// get NULL rather than a number, so this only works after Patch_v25 has created these
			// tables.
			query = "ALTER TABLE `buy_h_tax_m` ADD COLUMN `h_cashno` INT NULL DEFAULT NULL";
			m_db.ExecuteNonQuery(query);

			query = "ALTER TABLE `sale_h_tax_m` ADD COLUMN `h_cashno` INT NULL DEFAULT NULL";
			m_db.ExecuteNonQuery(query);

			// The indexes are created after the columns exist, since each references h_cashno.
			query = @"CREATE INDEX idx_buy_h_tax_m__h_cashno ON buy_h_tax_m(h_cashno)";
			GVar.Db.ExecuteNonQuery(query);
			query = @"CREATE INDEX idx_sale_h_tax_m__h_cashno ON sale_h_tax_m(h_cashno)";
			GVar.Db.ExecuteNonQuery(query);

			return true;
		}

		private bool Patch_v29()
		{
			string query = string.Empty;

			// Both account-code columns are VARCHAR(5), the same width as the account code in
			// accounts_translation. The defaults are passed as string values.
			m_db.AddColumn(false, "customers", "acnt_code_dc_sale", "VARCHAR(5)", false, "40200", "입금 할인 계정과목코드");
			m_db.AddColumn(false, "customers", "acnt_code_dc_buy", "VARCHAR(5)", false, "14700", "출금 할인 게정과목코드");

			// This is the only column in these patches added as nullable with a "NULL" default, so
			// existing estimates get no send time.
			m_db.AddColumn(false, "estimate_m", "mail_dttime", "DATETIME", true, "NULL", "메일발송시간");

			return true;
		}

		private bool Patch_v30()
		{
			string query = string.Empty;

			// Adds accountbook_m.receipt_yn as a flag defaulting to "0"; per its description, 0
			// means not issued and 1 means issued.
			m_db.AddColumn(false, "accountbook_m", "receipt_yn", DB_TYPE_TINYINT1, false, "0", "회계전표 발행(0:미발행, 1:발행)");

			return true;
		}


		private bool Patch_v31()
		{
			string query = string.Empty;

			// product master table add field
			m_db.AddColumn(false, "product_m", "pic1_add", "VARCHAR(255)", false, "''", "추가이미지1");
			// Six additional image-path columns are added one call at a time, each VARCHAR(255)
			// with an empty default.
			m_db.AddColumn(false, "product_m", "pic2_add", "VARCHAR(255)", false, "''", "추가이미지2");
			m_db.AddColumn(false, "product_m", "pic3_add", "VARCHAR(255)", false, "''", "추가이미지3");
			m_db.AddColumn(false, "product_m", "pic4_add", "VARCHAR(255)", false, "''", "추가이미지4");
			m_db.AddColumn(false, "product_m", "pic5_add", "VARCHAR(255)", false, "''", "추가이미지5");
			m_db.AddColumn(false, "product_m", "pic6_add", "VARCHAR(255)", false, "''", "추가이미지6");

			return true;
		}


		private bool Patch_v32()
		{
			string query = string.Empty;

			//androidsettings 테이블이 잘못됨 모두 초기화후 재생성 (양이 많아서 patch는 안됨) : 20151023
			//settings : NTEXT 수정
			query = @"CREATE TABLE `androidsettings` ( 
					`app_code` VARCHAR(3) NOT NULL DEFAULT """",
					`user_code` INT NOT NULL,
					`wifi_mac` VARCHAR(50) NOT NULL DEFAULT """",
					`devicename` VARCHAR(50) NOT NULL DEFAULT """",
					`settings` TEXT NULL,
					`data_created` DATETIME     NOT NULL , 
					`data_updated` DATETIME     NOT NULL DEFAULT NOW(), 
					PRIMARY KEY (`app_code`, `user_code`, `wifi_mac`) 
				)";
			// The primary key combines app_code, user_code and wifi_mac, so one user can keep
			// separate settings per app and per device MAC. settings is the only nullable column.
			m_db.ExecuteNonQuery(query);
			return true;
		}

		private bool Patch_v33()
		{
			// The category row for code 25 is inserted first, and the three code_dictionary rows
			// that follow are filed under cate_code 25.
			m_db.ExecuteNonQuery("INSERT INTO `code_dict_category` (`code`, `name`) VALUES (25, '프로그램 구분')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (25, 52, '천년경영3')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (25, 53, '천년경영3CS')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (25, 90, '천년경영3S')");
			return true;
		}

		private bool Patch_v34()
		{
			m_db.AddColumn(false, "bankbook", "shopyn", DB_TYPE_TINYINT1, false, "0", "쇼핑몰사용여부{0:미사용 1:사용}");

			// Adds four more entries to category 25, so this depends on the category inserted in
			// Patch_v33.
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (25, 47, '천년3POS')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (25, 48, '천년3회계')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (25, 83, 'PDA3실시간')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (25, 84, 'PDA3로컬')");

			// attachedfile gets the same VARCHAR(255) and empty-string default as the image
			// columns on product_m.
			m_db.AddColumn(false, "product_m", "attachedfile", "VARCHAR(255)", false, "''", "첨부파일경로");

			return true;
		}

		private bool Patch_v35()
		{
			// Adds bf_recvbl_back with default "-1".
			m_db.AddColumn(false, "receive", "bf_recvbl_back", "DOUBLE", false, "-1", "POS입금시 전미수");

			// The UPDATE then writes -1 into every existing receive row. As a result, rows that
			// existed before the column was added hold the same value as new rows, however
			// AddColumn filled them.
			string query = "UPDATE receive SET bf_recvbl_back = -1";
			m_db.ExecuteNonQuery(query);

			return true;
		}


		private bool Patch_v36()
		{
			// Adds receipt_d.doublelineyn as a flag defaulting to "0"; per its description, 1
			// turns on alignment adjustment for addresses of two or more lines.
			m_db.AddColumn(false, "receipt_d", "doublelineyn", DB_TYPE_TINYINT, false, "0", "주소2줄이상일경우 정렬조정여부{0:기본, 1:조정}");
			return true;
		}

		private bool Patch_v37()
		{
			string query = "";
			// Builds an UPDATE that sets both rep_name and rep_alias to the same text for the
			// single receipt_base row with code 25. If that row is absent, nothing changes.
			query = "UPDATE `receipt_base` SET";
			query += " `rep_name`='현금/통장'";
			query += " ,`rep_alias`='현금/통장'";
			query += " WHERE `code`=25";
			m_db.ExecuteNonQuery(query);

			return true;
		}

		private bool Patch_v38()
		{

			//v1.0.8509
			m_db.ExecuteNonQuery(@"create index idx_vanindata_dealidx on vanindata(dealidx)");
			// Index on vanoutdata.dealidx, matching the vanindata index just above, so both tables
			// can be searched by deal.
			m_db.ExecuteNonQuery(@"create index idx_vanoutdata_dealidx on vanoutdata(dealidx)");

			//v1.0.8527
			m_db.ExecuteNonQuery(@"ALTER TABLE `accounts_translation` ALTER COLUMN `name` VARCHAR(100) NOT NULL");

			// Before returning, this patch widened accounts_translation.name from the VARCHAR(50)
			// set in Patch_v26 to VARCHAR(100), keeping NOT NULL.
			return true;
		}

	}
}

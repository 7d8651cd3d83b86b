/*
 * Upgrades a MySQL-dialect database schema and its reference data through steps 28 to 40, with one
 * private method per step in the partial AppDbPatch class. Each method sends DDL or seed
 * statements through GVar.Db, m_db.ExecuteNonQuery or m_db.AddColumn, and it returns true without
 * examining any statement's result. Only Patch_v28 checks whether a table exists before it creates
 * the table. The other steps run their ALTER, CREATE and INSERT statements directly. Later steps
 * build on earlier ones: Patch_v34 adds entries to code category 25, which Patch_v33 creates, and
 * the ALTERs in Patch_v28 need the tables created just above them.
 */
using MjLib.DB;

namespace J3Main
{
    internal partial class AppDbPatch
    {
        /// <summary>
        /// Creates the sales and purchase invoice master and detail tables plus two name-mapping
        /// tables, each only when IsExistTable reports it missing, and then adds h_cashno to both
        /// master tables. Each master is created before its detail table because the detail's
        /// foreign key must reference a table that already exists.
        /// </summary>
        private bool Patch_v28()
        {
            string sql;
            // In this table the un-suffixed party columns, h_comp_name through h_biz_item, hold
            // the recipient and the _add columns hold the supplier, as the column comments state.
            // buy_h_tax_m swaps the two sets. h_appv_no is the primary key, so there is one master
            // row per approval number.
            if (!GVar.Db.IsExistTable("sale_h_tax_m"))
            {
                // sale_h_tax_m
                sql = "";
                sql = "CREATE TABLE `sale_h_tax_m` (";
                sql += " `h_appv_no` VARCHAR(24) NOT NULL COMMENT '전자계산서 승인번호',";
                // Defaults to 1, which the column comment lists as the taxed type, so an insert
                // that omits h_tax_type stores a taxed invoice.
                sql += " `h_tax_type` TINYINT(4) NOT NULL DEFAULT '1' COMMENT '세금계산서구분{0:전자계산서[면세], 1:전자세금계산서[과세]}',";
                sql += " `h_writedate` DATE NOT NULL COMMENT '작성일자',";
                sql += " `h_issuedate` DATE NOT NULL COMMENT '발행일자',";
                sql += " `h_transdate` DATE NOT NULL COMMENT '전송일자',";
                sql += " `h_comp_name` VARCHAR(70) NOT NULL DEFAULT '' COMMENT '공급받는자 상호',";
                sql += " `h_ceo_name` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '공급받는자 대표자명',";
                sql += " `h_comp_sn` VARCHAR(14) NOT NULL DEFAULT '' COMMENT '공급받는자 사업자번호',";
                sql += " `h_sub_comp_sn` VARCHAR(4) NOT NULL DEFAULT '' COMMENT '공급받는자 종사업장번호',";
                sql += " `h_addr` VARCHAR(150) NOT NULL DEFAULT '' COMMENT '공급받는자 주소',";
                sql += " `h_email` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '공급받는자 이메일',";
                sql += " `h_biz_status` VARCHAR(40) NOT NULL DEFAULT '' COMMENT '공급받는자 업태',";
                sql += " `h_biz_item` VARCHAR(40) NOT NULL DEFAULT '' COMMENT '공급받는자 종목',";
                sql += " `h_comp_name_add` VARCHAR(70) NOT NULL DEFAULT '' COMMENT '공급자 상호',";
                sql += " `h_ceo_name_add` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '공급자 대표자명',";
                sql += " `h_comp_sn_add` VARCHAR(14) NOT NULL DEFAULT '' COMMENT '공급자 사업자번호',";
                sql += " `h_sub_comp_sn_add` VARCHAR(4) NOT NULL DEFAULT '' COMMENT '공급자 종사업장번호',";
                sql += " `h_addr_add` VARCHAR(150) NOT NULL DEFAULT '' COMMENT '공급자 주소',";
                sql += " `h_email_add` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '공급자 이메일',";
                sql += " `h_biz_status_add` VARCHAR(40) NOT NULL DEFAULT '' COMMENT '공급자 업태',";
                sql += " `h_biz_item_add` VARCHAR(40) NOT NULL DEFAULT '' COMMENT '공급자 종목',";
                sql += " `h_clsnm` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '세금계산서 종류(일반, 수정)',";
                sql += " `h_kndnm` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '일반인지수정인지여부(일반, 일반(수정))',";
                sql += " `h_kind` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '수정세금계산서 여부(0:일반, 1:수정)',";
                sql += " `h_appv_no_t` VARCHAR(24) NOT NULL DEFAULT '' COMMENT '당초세금계산서 승인번호',";
                sql += " `h_isntype` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '발급유형(ASP등등)',";
                // New sales rows default h_recved_yn to 1, but buy_h_tax_m defaults the same
                // column to 0. Code that reads both tables must not assume the same default.
                sql += " `h_recved_yn` TINYINT(4) NOT NULL DEFAULT '1' COMMENT '입금여부[CAT:11]{0:청구, 1:영수}',";
                sql += " `h_pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '대표 상품명',";
                // Amounts are stored as DOUBLE and carry binary floating-point rounding. For
                // example, 0.1 + 0.2 stored this way is not exactly 0.3.
                sql += " `h_sup_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT '공급가액 합계',";
                sql += " `h_vat` DOUBLE NOT NULL DEFAULT '0' COMMENT '부가세 합계',";
                sql += " `h_tot_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT '합계금액',";
                sql += " `h_remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
                sql += " `h_changereason` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '수정사유',";
                // h_taxno is nullable with a NULL default, so a master row can exist with no
                // invoice number set.
                sql += " `h_taxno` INT(11) NULL DEFAULT NULL COMMENT '세금계산서 번호',";
                // data_created is NOT NULL and has no default, so every INSERT must supply it. The
                // server rewrites data_updated on each UPDATE.
                sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
                sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
                sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
                sql += " PRIMARY KEY (`h_appv_no`),";
                sql += " INDEX `idx_sale_h_tax_m__h_tax_type` (`h_tax_type`),";
                sql += " INDEX `idx_sale_h_tax_m__h_writedate` (`h_writedate`),";
                sql += " INDEX `idx_sale_h_tax_m__h_issuedate` (`h_issuedate`),";
                sql += " INDEX `idx_sale_h_tax_m__h_transdate` (`h_transdate`),";
                sql += " INDEX `idx_sale_h_tax_m__h_kind` (`h_kind`),";
                // Despite the fk_ prefix, this is a plain INDEX and not a CONSTRAINT, so h_taxno
                // values are not checked against any other table.
                sql += " INDEX `fk_sale_h_tax_m_h_taxno` (`h_taxno`)";
                // In MySQL, utf8 is the three-byte encoding, so four-byte characters such as emoji
                // cannot be stored as-is in these text columns.
                sql += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='[국세청 홈텍스]매출 계산서 마스터'";
                GVar.Db.ExecuteNonQuery(sql);
            }

            if (!GVar.Db.IsExistTable("sale_h_tax_d"))
            {
                // sale_h_tax_d
                sql = "";
                sql = "CREATE TABLE `sale_h_tax_d` (";
                sql += " `h_appv_no` VARCHAR(24) NOT NULL COMMENT '전자계산서 승인번호',";
                sql += " `seq` INT(11) NOT NULL DEFAULT '0' COMMENT '순번',";
                sql += " `dealdate` DATE NULL DEFAULT NULL COMMENT '거래일자',";
                sql += " `pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품명',";
                sql += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
                sql += " `price` DOUBLE NOT NULL DEFAULT '0' COMMENT '단가',";
                sql += " `sup_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT '공급가액',";
                sql += " `vat` DOUBLE NOT NULL DEFAULT '0' COMMENT '부가세',";
                sql += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
                sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
                sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
                sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
                // The composite key allows seq 1, 2 and 3 under one approval number but rejects a
                // second seq 1 under that same number.
                sql += " PRIMARY KEY (`h_appv_no`, `seq`),";
                // Deleting a sale_h_tax_m row removes all of its detail rows. Changing a master's
                // h_appv_no rewrites the detail rows to the new value.
                sql += " CONSTRAINT `fk_sale_h_tax_d__h_appv_no` FOREIGN KEY (`h_appv_no`) REFERENCES `sale_h_tax_m` (`h_appv_no`) ON UPDATE CASCADE ON DELETE CASCADE";
                sql += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='[국세청 홈텍스]매출 계산서 디테일'";
                GVar.Db.ExecuteNonQuery(sql);
            }

            // Uses the same layout as sale_h_tax_m with the party columns swapped: the plain
            // columns hold the supplier and the _add columns hold the recipient. h_recved_yn
            // defaults to 0 here.
            if (!GVar.Db.IsExistTable("buy_h_tax_m"))
            {
                // buy_h_tax_m
                sql = "";
                sql = "CREATE TABLE `buy_h_tax_m` (";
                sql += " `h_appv_no` VARCHAR(24) NOT NULL COMMENT '전자계산서 승인번호',";
                sql += " `h_tax_type` TINYINT(4) NOT NULL DEFAULT '1' COMMENT '세금계산서구분{0:전자계산서[면세], 1:전자세금계산서[과세]}',";
                sql += " `h_writedate` DATE NOT NULL COMMENT '작성일자',";
                sql += " `h_issuedate` DATE NOT NULL COMMENT '발행일자',";
                sql += " `h_transdate` DATE NOT NULL COMMENT '전송일자',";
                sql += " `h_comp_name` VARCHAR(70) NOT NULL DEFAULT '' COMMENT '공급자 상호',";
                sql += " `h_ceo_name` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '공급자 대표자명',";
                sql += " `h_comp_sn` VARCHAR(14) NOT NULL DEFAULT '' COMMENT '공급자 사업자번호',";
                sql += " `h_sub_comp_sn` VARCHAR(4) NOT NULL DEFAULT '' COMMENT '공급자 종사업장번호',";
                sql += " `h_addr` VARCHAR(150) NOT NULL DEFAULT '' COMMENT '공급자 주소',";
                sql += " `h_email` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '공급자 이메일',";
                sql += " `h_biz_status` VARCHAR(40) NOT NULL DEFAULT '' COMMENT '공급자 업태',";
                sql += " `h_biz_item` VARCHAR(40) NOT NULL DEFAULT '' COMMENT '공급자 종목',";
                sql += " `h_comp_name_add` VARCHAR(70) NOT NULL DEFAULT '' COMMENT '공급받는자 상호',";
                sql += " `h_ceo_name_add` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '공급받는자 대표자명',";
                sql += " `h_comp_sn_add` VARCHAR(14) NOT NULL DEFAULT '' COMMENT '공급받는자 사업자번호',";
                sql += " `h_sub_comp_sn_add` VARCHAR(4) NOT NULL DEFAULT '' COMMENT '공급받는자 종사업장번호',";
                sql += " `h_addr_add` VARCHAR(150) NOT NULL DEFAULT '' COMMENT '공급받는자 주소',";
                sql += " `h_email_add` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '공급받는자 이메일',";
                sql += " `h_biz_status_add` VARCHAR(40) NOT NULL DEFAULT '' COMMENT '공급받는자 업태',";
                sql += " `h_biz_item_add` VARCHAR(40) NOT NULL DEFAULT '' COMMENT '공급받는자 종목',";
                sql += " `h_clsnm` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '세금계산서 종류(일반, 수정)',";
                sql += " `h_kndnm` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '일반인지수정인지여부(일반, 일반(수정))',";
                sql += " `h_kind` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '수정세금계산서 여부(0:일반, 1:수정)',";
                sql += " `h_appv_no_t` VARCHAR(24) NOT NULL DEFAULT '' COMMENT '당초세금계산서 승인번호',";
                sql += " `h_isntype` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '발급유형(ASP등등)',";
                sql += " `h_recved_yn` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '입금여부[CAT:11]{0:청구, 1:영수}',";
                sql += " `h_pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '대표 상품명',";
                sql += " `h_sup_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT '공급가액 합계',";
                sql += " `h_vat` DOUBLE NOT NULL DEFAULT '0' COMMENT '부가세 합계',";
                sql += " `h_tot_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT '합계금액',";
                sql += " `h_remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
                sql += " `h_changereason` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '수정사유',";
                sql += " `h_taxno` INT(11) NULL DEFAULT NULL COMMENT '세금계산서 번호',";
                sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
                sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
                sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
                sql += " PRIMARY KEY (`h_appv_no`),";
                sql += " INDEX `idx_buy_h_tax_m__h_tax_type` (`h_tax_type`),";
                sql += " INDEX `idx_buy_h_tax_m__h_writedate` (`h_writedate`),";
                sql += " INDEX `idx_buy_h_tax_m__h_issuedate` (`h_issuedate`),";
                sql += " INDEX `idx_buy_h_tax_m__h_transdate` (`h_transdate`),";
                sql += " INDEX `idx_buy_h_tax_m__h_kind` (`h_kind`),";
                sql += " INDEX `fk_buy_h_tax_m_h_taxno` (`h_taxno`)";
                sql += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='[국세청 홈텍스]매입 계산서 마스터'";
                GVar.Db.ExecuteNonQuery(sql);
            }

            // Mirrors sale_h_tax_d, with its foreign key pointing at buy_h_tax_m under the same
            // cascade rules, so it is created only after the block above.
            if (!GVar.Db.IsExistTable("buy_h_tax_d"))
            {
                // buy_h_tax_d
                sql = "";
                sql = "CREATE TABLE `buy_h_tax_d` (";
                sql += " `h_appv_no` VARCHAR(24) NOT NULL COMMENT '전자계산서 승인번호',";
                sql += " `seq` INT(11) NOT NULL DEFAULT '0' COMMENT '순번',";
                sql += " `dealdate` DATE NULL DEFAULT NULL COMMENT '거래일자',";
                sql += " `pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품명',";
                sql += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
                sql += " `price` DOUBLE NOT NULL DEFAULT '0' COMMENT '단가',";
                sql += " `sup_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT '공급가액',";
                sql += " `vat` DOUBLE NOT NULL DEFAULT '0' COMMENT '부가세',";
                sql += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
                sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
                sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
                sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
                sql += " PRIMARY KEY (`h_appv_no`, `seq`),";
                sql += " CONSTRAINT `fk_buy_h_tax_d__h_appv_no` FOREIGN KEY (`h_appv_no`) REFERENCES `buy_h_tax_m` (`h_appv_no`) ON UPDATE CASCADE ON DELETE CASCADE";
                sql += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='[국세청 홈텍스]매입 계산서 디테일'";
                GVar.Db.ExecuteNonQuery(sql);
            }

            // Maps product codes to names. The key (pcode, pname) lets one product code carry
            // several names while allowing each pair only once. The table needs product_m.code to
            // exist, and its rows are deleted along with their product.
            if (!GVar.Db.IsExistTable("product_h_sync"))
            {
                // product_h_sync
                sql = "";
                sql = "CREATE TABLE `product_h_sync` (";
                sql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
                sql += " `pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상호명',";
                sql += " PRIMARY KEY (`pcode`, `pname`),";
                sql += " CONSTRAINT `fk_product_h_sync__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
                sql += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='홈텍스 상품 매핑'";
                GVar.Db.ExecuteNonQuery(sql);
            }

            // Has the same shape as product_h_sync but for customers: it allows several custname
            // values per ccode and cascades from customers.code.
            if (!GVar.Db.IsExistTable("customers_h_sync"))
            {
                // customers_h_sync
                sql = "";
                sql = "CREATE TABLE `customers_h_sync` (";
                sql += " `ccode` INT(11) NOT NULL COMMENT '업체코드',";
                sql += " `custname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상호명',";
                sql += " PRIMARY KEY (`ccode`, `custname`),";
                sql += " CONSTRAINT `fk_customers_h_sync__ccode` FOREIGN KEY (`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
                sql += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='홈텍스 거래처 매핑'";
                GVar.Db.ExecuteNonQuery(sql);
            }

            // Adds the column and its index in one ALTER statement. Unlike the CREATE blocks
            // above, this runs unconditionally, so h_cashno must not already exist, because MySQL
            // rejects an ADD COLUMN for a column that is already present.
            sql = "ALTER TABLE `buy_h_tax_m` ADD COLUMN `h_cashno` INT(11) NULL DEFAULT NULL COMMENT '경비처리 번호',";
            sql += " ADD INDEX `idx_buy_h_tax_m__h_cashno` (`h_cashno`)";
            m_db.ExecuteNonQuery(sql);

            // Applies the same unconditional change to the sales master, with an index name that
            // keeps the table prefix distinct from the one above.
            sql = "ALTER TABLE `sale_h_tax_m` ADD COLUMN `h_cashno` INT(11) NULL DEFAULT NULL COMMENT '경비처리 번호',";
            sql += " ADD INDEX `idx_sale_h_tax_m__h_cashno` (`h_cashno`)";
            m_db.ExecuteNonQuery(sql);

            // Returns true on every path. Nothing in this method inspects what ExecuteNonQuery
            // reports.
            return true;
        }

        /// <summary>
        /// Adds two discount account-code columns to customers and a mail-send time to estimate_m,
        /// with one ALTER statement per table.
        /// </summary>
        private bool Patch_v29()
        {
            string query = string.Empty;
            query = " ALTER TABLE `customers`";
            // Because these columns are NOT NULL with a DEFAULT, every existing customer row
            // receives '40200' and '14700' when the columns are added. VARCHAR(5) holds at most
            // five characters.
            query += " ADD COLUMN `acnt_code_dc_sale` VARCHAR(5) NOT NULL DEFAULT '40200' COMMENT '입금 할인 계정과목코드' ,";
            query += " ADD COLUMN `acnt_code_dc_buy` VARCHAR(5) NOT NULL DEFAULT '14700' COMMENT '출금 할인 게정과목코드' ";
            m_db.ExecuteNonQuery(query);

            query = " ALTER TABLE `estimate_m`";
            // The column is nullable with no default, so every existing estimate gets NULL in
            // mail_dttime.
            query += " ADD COLUMN `mail_dttime` DATETIME NULL DEFAULT NULL COMMENT '메일발송시간'";
            m_db.ExecuteNonQuery(query);

            return true;
        }

        /// <summary>
        /// Adds receipt_yn to accountbook_m. Existing entries receive 0, which the column comment
        /// lists as not issued.
        /// </summary>
        private bool Patch_v30()
        {
            string query = string.Empty;
            query = " ALTER TABLE `accountbook_m`";
            query += " ADD COLUMN `receipt_yn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '회계전표 발행(0:미발행, 1:발행)'";
            m_db.ExecuteNonQuery(query);

            return true;
        }

        /// <summary>
        /// Adds six extra image path columns to product_m in a single ALTER statement. Each holds
        /// up to 250 characters and defaults to empty, so existing products start with none of
        /// these paths set.
        /// </summary>
        private bool Patch_v31()
        {
            string query = string.Empty;
            query = "ALTER TABLE `product_m`";
            query += " ADD COLUMN `pic1_add` VARCHAR(250) NOT NULL DEFAULT '' COMMENT '추가이미지1',";
            query += " ADD COLUMN `pic2_add` VARCHAR(250) NOT NULL DEFAULT '' COMMENT '추가이미지2',";
            query += " ADD COLUMN `pic3_add` VARCHAR(250) NOT NULL DEFAULT '' COMMENT '추가이미지3',";
            query += " ADD COLUMN `pic4_add` VARCHAR(250) NOT NULL DEFAULT '' COMMENT '추가이미지4',";
            query += " ADD COLUMN `pic5_add` VARCHAR(250) NOT NULL DEFAULT '' COMMENT '추가이미지5',";
            query += " ADD COLUMN `pic6_add` VARCHAR(250) NOT NULL DEFAULT '' COMMENT '추가이미지6'";
            m_db.ExecuteNonQuery(query);
            return true;
        }

        /// <summary>
        /// Creates androidsettings in one statement, without the IsExistTable guard used in
        /// Patch_v28. The primary key (app_code, user_code, wifi_mac) allows one settings row per
        /// app, employee and device value. user_code is only the second key column, so the separate
        /// androidsettings_fk index gives the foreign key to employees.code the leading-column
        /// index that InnoDB requires. Deleting an employee deletes that employee's settings.
        /// </summary>
        private bool Patch_v32()
        {
            string query = string.Empty;
            query = "CREATE TABLE `androidsettings` ( `app_code` VARCHAR(3) NOT NULL DEFAULT '', `user_code` INT(11) NOT NULL, `wifi_mac` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '안드로이드 광고ID로 사용', `devicename` VARCHAR(50) NOT NULL DEFAULT '', `settings` TEXT NULL, `data_created` DATETIME NOT NULL, `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP, PRIMARY KEY (`app_code`, `user_code`, `wifi_mac`), INDEX `androidsettings_fk` (`user_code`), CONSTRAINT `androidsettings_fk` FOREIGN KEY (`user_code`) REFERENCES `employees` (`code`) ON UPDATE CASCADE ON DELETE CASCADE ) ENGINE=InnoDB CHARSET=utf8 COMMENT='안드로이드설정값'";
            m_db.ExecuteNonQuery(query);
            return true;
        }

        /// <summary>
        /// Creates code category 25 and inserts three entries under it, one statement per row. The
        /// category row is inserted first so that cate_code 25 in the entries names a category that
        /// already exists. Patch_v34 adds more entries to this category.
        /// </summary>
        private bool Patch_v33()
        {
            m_db.ExecuteNonQuery("INSERT INTO `code_dict_category` (`code`, `name`) VALUES (25, '프로그램 구분')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (25, 52, '천년경영3')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (25, 53, '천년경영3CS')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (25, 90, '천년경영3S')");
            return true;
        }

        /// <summary>
        /// Adds bankbook.shopyn through AddColumn with default "0", four more category-25 entries,
        /// and product_m.attachedfile through a raw ALTER statement.
        /// </summary>
        private bool Patch_v34()
        {
            m_db.AddColumn(false, "bankbook", "shopyn", DB_TYPE_TINYINT1, false, "0", "쇼핑몰사용여부{0:미사용 1:사용}");
            // Codes 47, 48, 83 and 84 join codes 52, 53 and 90 from Patch_v33. Reusing any of
            // these codes in category 25 would create a duplicate entry.
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (25, 47, '천년3POS')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (25, 48, '천년3회계')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (25, 83, 'PDA3실시간')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (25, 84, 'PDA3로컬')");

            string query = string.Empty;
            query = "ALTER TABLE `product_m`";
            query += " ADD COLUMN `attachedfile` VARCHAR(250) NOT NULL DEFAULT '' COMMENT '첨부파일경로'";
            m_db.ExecuteNonQuery(query);

            return true;
        }

        /// <summary>
        /// Adds bf_recvbl_back to receive with default -1, so existing rows, and any insert that
        /// omits the column, store -1 rather than 0.
        /// </summary>
        private bool Patch_v35()
        {
            string query = "";
            query = " ALTER TABLE `receive`";
            query += " ADD COLUMN `bf_recvbl_back` DOUBLE NOT NULL DEFAULT '-1' COMMENT 'POS입금시 전미수'";
            m_db.ExecuteNonQuery(query);

            return true;
        }

        /// <summary>
        /// Adds doublelineyn to receipt_d through AddColumn with default "0", which the comment
        /// string lists as the default layout.
        /// </summary>
        private bool Patch_v36()
        {
            m_db.AddColumn(false, "receipt_d", "doublelineyn", DB_TYPE_TINYINT, false, "0", "주소2줄이상일경우 정렬조정여부{0:기본, 1:조정}");


            return true;
        }

        /// <summary>
        /// Sets both the display name and the alias of the receipt_base row with code 25 to the
        /// same text. If no such row exists, the UPDATE matches nothing and the method still
        /// returns true.
        /// </summary>
        private bool Patch_v37()
        {
            string query = "";
            query = "UPDATE `receipt_base` SET";
            query += " `rep_name`='현금/통장'";
            query += " ,`rep_alias`='현금/통장'";
            query += " WHERE `code`=25";
            m_db.ExecuteNonQuery(query);
            return true;
        }

        /// <summary>
        /// Indexes dealidx on vanindata and vanoutdata, then redefines accounts_translation.name.
        /// </summary>
        private bool Patch_v38()
        {
            // Plain CREATE INDEX has no existence check, so an index with this name must not
            // already exist on the table, or MySQL raises a duplicate key name error.
            m_db.ExecuteNonQuery("create index idx_vanindata_dealidx on vanindata(dealidx)");
            m_db.ExecuteNonQuery("create index idx_vanoutdata_dealidx on vanoutdata(dealidx)");

            // CHANGE COLUMN names the column twice, as its old and new name, and replaces the
            // column's whole definition. NOT NULL and the COMMENT are restated because any
            // attribute left out would be dropped.
            m_db.ExecuteNonQuery("ALTER TABLE `accounts_translation` CHANGE COLUMN `name` `name` VARCHAR(100) NOT NULL COMMENT '계정과목명'");
            return true;
        }

        /// <summary>
        /// Builds the shop invoice layout tables and seeds them. shop_invoice_base lists the
        /// selectable columns per invoice type, with 0 for export and 1 for import according to the
        /// comments. shop_invoice_setup holds a sequenced column list per type and courier code.
        /// The method then creates courier category 26 in the code dictionary. Both tables are
        /// created without an existence check and before their inserts.
        /// </summary>
        private bool Patch_v39()
        {
            // 기본항목 테이블
            string sql = "CREATE TABLE `shop_invoice_base` (";
            // base_code is AUTO_INCREMENT and leads the primary key, as InnoDB requires of an
            // auto-increment column. The seed rows below give explicit codes 1 to 19, so the next
            // generated code is 20.
            sql += " `base_code` INT(11) NOT NULL AUTO_INCREMENT,";
            sql += " `base_type` TINYINT(2) UNSIGNED NOT NULL DEFAULT '0' COMMENT '송장구분(0:내보내기,1:가져오기)',";
            sql += " `base_col` VARCHAR(50) NOT NULL DEFAULT 'a.od_id' COMMENT '송장출력항목',";
            sql += " `base_colname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '송장출력항목명',";
            sql += " PRIMARY KEY (`base_code`, `base_type`, `base_col`)";
            sql += " )";
            sql += " COMMENT='쇼핑몰 송장출력정보 기본항목'";
            // Unlike the utf8 tables in Patch_v28, this table uses euckr_korean_ci, so stored text
            // must fit the EUC-KR character set.
            sql += " COLLATE='euckr_korean_ci'";
            sql += " ENGINE=InnoDB";
            m_db.ExecuteNonQuery(sql);

            // 설정 테이블
            sql = "CREATE TABLE `shop_invoice_setup` (";
            sql += " `invoice_type` TINYINT(2) UNSIGNED NOT NULL DEFAULT '0' COMMENT '송장구분(0:내보내기,1:가져오기)',";
            sql += " `invoice_code` TINYINT(4) NOT NULL COMMENT '배송업체[CAT:26]',";
            sql += " `invoice_seq` INT(11) NOT NULL DEFAULT '1' COMMENT '시퀀스',";
            sql += " `invoice_col` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '송장출력항목',";
            sql += " `invoice_colname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '송장출력항목명',";
            sql += " `invoice_addtype` TINYINT(2) NOT NULL DEFAULT '0' COMMENT '내보내기항목구분(0 : 기본, 1: 추가항목)',";
            // Because invoice_col is part of the key, one courier and type can list the same
            // column at different seq positions. The full four-part combination must still be
            // unique.
            sql += " PRIMARY KEY (`invoice_type`, `invoice_code`, `invoice_seq`, `invoice_col`)";
            sql += " )";
            sql += " COMMENT='쇼핑몰 송장출력정보설정'";
            sql += " COLLATE='euckr_korean_ci'";
            sql += " ENGINE=InnoDB";
            m_db.ExecuteNonQuery(sql);

            // 기본항목 설정
            sql = "INSERT INTO `shop_invoice_base` (`base_code`, `base_type`, `base_col`, `base_colname`) VALUES";
            sql += " (1, 0, 'od_id', '주문번호')";
            sql += " ,(2, 0, 's_name', '주문자명')";
            sql += " ,(3, 0, 's_telno', '주문자번화번호')";
            sql += " ,(4, 0, 's_hpno', '주문자HP')";
            sql += " ,(5, 0, 's_zipcode', '주문자우편번호1')";
            sql += " ,(6, 0, 's_addr_m', '주문자주소1')";
            sql += " ,(7, 0, 's_addr_d', '주문자주소2')";
            sql += " ,(8, 0, 'consignee_name', '배송자명')";
            sql += " ,(9, 0, 'consignee_telno', '배송지전화번호')";
            sql += " ,(10, 0, 'consignee_hpno', '배송지HP')";
            sql += " ,(11, 0, 'consignee_zipcode', '배송지우편번호1')";
            sql += " ,(12, 0, 'consignee_addr_m', '배송지주소1')";
            sql += " ,(13, 0, 'consignee_addr_d', '배송지주소2')";
            sql += " ,(14, 0, 'transport_msg', '배송시요청사항')";
            sql += " ,(15, 0, 'pname', '상품명')";
            sql += " ,(16, 0, 'qty', '상품수량')";
            sql += " ,(17, 1, 'b.od_id', '주문번호')";
            sql += " ,(18, 1, 'a.consignee_name', '배송자명')";
            sql += " ,(19, 1, 'b.s_name', '주문자명')";
            m_db.ExecuteNonQuery(sql);

            // 설정 데이터
            sql = "INSERT INTO `shop_invoice_setup` (`invoice_type`, `invoice_code`, `invoice_seq`, `invoice_col`, `invoice_colname`, `invoice_addtype`) VALUES";
            sql += " (0, 7, 1, 'od_id', '주문번호', 0)";
            sql += " ,(0, 7, 2, 's_name', '주문자명', 0)";
            sql += " ,(0, 7, 3, 's_telno', '주문자번화번호', 0)";
            sql += " ,(0, 7, 4, 's_hpno', '주문자HP', 0)";
            sql += " ,(0, 7, 5, 's_zipcode', '주문자우편번호1', 0)";
            sql += " ,(0, 7, 6, 's_addr_m', '주문자주소1', 0)";
            sql += " ,(0, 7, 7, 's_addr_d', '주문자주소2', 0)";
            sql += " ,(0, 7, 8, 'consignee_name', '배송자명', 0)";
            sql += " ,(0, 7, 9, 'consignee_telno', '배송지전화번호', 0)";
            sql += " ,(0, 7, 10, 'consignee_hpno', '배송지HP', 0)";
            sql += " ,(0, 7, 11, 'consignee_zipcode', '배송지우편번호1', 0)";
            sql += " ,(0, 7, 12, 'consignee_addr_m', '배송지주소1', 0)";
            sql += " ,(0, 7, 13, 'consignee_addr_d', '배송지주소2', 0)";
            sql += " ,(0, 7, 14, 'transport_msg', '배송시요청사항', 0)";
            sql += " ,(0, 7, 15, 'pname', '상품명', 0)";
            sql += " ,(0, 7, 16, 'qty', '상품수량', 0)";
            sql += " ,(1, 7, 1, 'b.od_id', '주문번호', 0)";
            sql += " ,(1, 7, 2, 'a.consignee_name', '배송자명', 0)";
            sql += " ,(1, 7, 3, 'b.s_name', '주문자명', 0)";
            m_db.ExecuteNonQuery(sql);

            // 코드사전
            m_db.ExecuteNonQuery("INSERT INTO `code_dict_category` (`code`, `name`, `remarks`) VALUES (26, '택배사', '')");

            // A single multi-row INSERT adds codes 0 through 13, fourteen entries in all.
            sql = "INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES";
            sql += " (26, 0, '자체배송', '')";
            sql += " ,(26, 1, '경동택배', '')";
            sql += " ,(26, 2, '대신택배', '')";
            sql += " ,(26, 3, '동부택배', '')";
            sql += " ,(26, 4, '로젠택배', '')";
            sql += " ,(26, 5, '우체국', '')";
            sql += " ,(26, 6, '이노지스택배', '')";
            sql += " ,(26, 7, '한진택배', '')";
            sql += " ,(26, 8, '현대택배', '')";
            sql += " ,(26, 9, '대한통운', '')";
            sql += " ,(26, 10, 'CVSnet편의점택배', '')";
            sql += " ,(26, 11, 'KG옐로우캡택배', '')";
            sql += " ,(26, 12, 'KGB택배', '')";
            sql += " ,(26, 13, 'KGBKG로지스', '')";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// Adds autodelyn to both sale_log and buy_log with default "0", so existing log rows read
        /// as ordinary entries (0 general, 1 automatic in the comment string).
        /// </summary>
        private bool Patch_v40()
        {
            m_db.AddColumn(false, "sale_log", "autodelyn", DB_TYPE_TINYINT, false, "0", "자동삭제여부(0:일반, 1:자동)");
            m_db.AddColumn(false, "buy_log", "autodelyn", DB_TYPE_TINYINT, false, "0", "자동삭제여부(0:일반, 1:자동)");

            return true;
        }


    }
}

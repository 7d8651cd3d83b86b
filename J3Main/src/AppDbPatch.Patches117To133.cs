/*
 * Brings the database schema forward one version at a time, from 117 through 133. Each Patch_vNNN
 * method adds or changes the tables, columns, indexes, keys and seed rows for its version through
 * the shared m_db connection. The methods depend on running in version order: v118 redefines the
 * bizmoashot table that v117 creates, and v118, v121, v122 and v123 keep adding columns to it.
 * Column additions go through m_db.AddColumn. New tables, indexes, key changes and data updates
 * are built as SQL strings and run with ExecuteNonQuery or ExecuteNonQuerySilent. Every method
 * returns true no matter what its statements did, so the return value carries no success
 * information.
 */
using MjLib.DB;

namespace J3Main
{
    partial class AppDbPatch
    {
        #region 패치 메소드

        /// <summary>
        /// Adds a bizmoa_code column, defaulting to 0, to five slip header tables and indexes each
        /// one. It then creates the bizmoashot send-history table and the special_price_log table.
        /// Each CREATE INDEX must run after the AddColumn for the same table, because the index
        /// names a column that exists only once that call has run.
        /// </summary>
        private bool Patch_v117()
        {
            // 가수금/가지급 bizmoa_code
            m_db.AddColumn(false, "receive", "bizmoa_code", "INT", false, "0", "비즈모아코드");
            m_db.AddColumn(false, "payment", "bizmoa_code", "INT", false, "0", "비즈모아코드");
            // 거래명세서/구매거래명세서
            m_db.AddColumn(false, "sale_m", "bizmoa_code", "INT", false, "0", "비즈모아코드");
            m_db.AddColumn(false, "buy_m", "bizmoa_code", "INT", false, "0", "비즈모아코드");
            // 견적서
            m_db.AddColumn(false, "estimate_m", "bizmoa_code", "INT", false, "0", "비즈모아코드");

            string sql = string.Empty;
            sql = "CREATE INDEX idx_receive__bizmoa_code ON receive(bizmoa_code)";
            m_db.ExecuteNonQuery(sql);
            sql = "CREATE INDEX idx_payment__bizmoa_code ON payment(bizmoa_code)";
            m_db.ExecuteNonQuery(sql);
            sql = "CREATE INDEX idx_sale_m__bizmoa_code ON sale_m(bizmoa_code)";
            m_db.ExecuteNonQuery(sql);
            sql = "CREATE INDEX idx_buy_m__bizmoa_code ON buy_m(bizmoa_code)";
            m_db.ExecuteNonQuery(sql);
            sql = "CREATE INDEX idx_estimate_m__bizmoa_code ON estimate_m(bizmoa_code)";
            m_db.ExecuteNonQuery(sql);


            // 비즈모아샷
            #region bizmoashot 처리내역
            sql = " CREATE TABLE `bizmoashot` ( ";
            // code is AUTO_INCREMENT and the whole primary key, so each inserted row gets the next
            // number. gubun is the only secondary index, so filtering by slip kind is the indexed
            // path.
            sql += "\t`code` INT(11) NOT NULL AUTO_INCREMENT, ";
            sql += "\t`gubun` INT(11) NOT NULL DEFAULT '0' COMMENT '1: 명세서 2:입/출금명세서 3: 견적서', ";
            sql += "\t`biztype` INT(11) NOT NULL DEFAULT '1' COMMENT '0: 매입, 1: 매출', ";
            sql += "\t`midx` INT(11) NOT NULL DEFAULT '0' COMMENT '전표번호', ";
            sql += "\t`type` INT(11) NOT NULL DEFAULT '0' COMMENT '1:팩스 2: 문자메시지 3: 카카오알림톡', ";
            sql += "\t`faxno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '팩스번호' COLLATE 'utf8mb4_unicode_ci', ";
            // result is created here with no DEFAULT. Patch_v118 later redefines it with DEFAULT
            // '0'.
            sql += "\t`result` INT(11) NOT NULL COMMENT '0: 미확인 1:전송성공 2: 전송실패', ";
            sql += "\t`data_created` DATETIME NOT NULL COMMENT '자료등록일시', ";
            sql += "\t`data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sql += "\tPRIMARY KEY (`code`), ";
            sql += "   INDEX `gubun` (`gubun`)";
            sql += ") ";
            sql += "COMMENT='비즈모아샷 처리내역'";
            this.m_db.ExecuteNonQuerySilent(sql);
            #endregion

            // 특별단가 수정 로그 테이블 생성.
            #region special_price_log
            sql = "CREATE TABLE `special_price_log` ( ";
            // InnoDB accepts an AUTO_INCREMENT column in a composite key because logno leads it.
            // Pairing logno with part lets rows share a logno and differ only by part, such as
            // part 0 for the state before an edit and part 1 for the state after it.
            sql += "\t`logno` INT(11) NOT NULL AUTO_INCREMENT COMMENT '로그일련번호', ";
            sql += "\t`part` TINYINT(4) NOT NULL COMMENT '로그구분{0:수정전, 1:수정후, 2:삭제}', ";
            sql += "\t`nidx` INT(11) NOT NULL COMMENT '특별단가번호', ";
            sql += "\t`pcode` INT(11) NOT NULL COMMENT '상품코드', ";
            sql += "\t`ccode` INT(11) NOT NULL COMMENT '업체코드', ";
            sql += "\t`biztype` TINYINT(4) NOT NULL COMMENT '거래구분[CAT:0]{0:매입, 1:매출}', ";
            sql += "\t`price` DOUBLE NOT NULL DEFAULT '0' COMMENT '단가', ";
            sql += "\t`start_date` DATE NULL DEFAULT NULL COMMENT '시작 일자', ";
            sql += "\t`end_date` DATE NULL DEFAULT NULL COMMENT '종료 일자', ";
            sql += "\t`remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고', ";
            sql += "\t`windowname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '실행모듈', ";
            sql += "\t`pc_mac` VARCHAR(100) NOT NULL DEFAULT '' COMMENT 'MAC주소', ";
            sql += "\t`pc_ip` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'IP정보', ";
            sql += "\t`pc_name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT 'PC명', ";
            sql += "\t`app_ver` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '버젼정보', ";
            sql += "\t`app_code` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '0:미정,53:천년경영3CS....', ";
            sql += "\t`data_created` DATETIME NOT NULL COMMENT '자료등록일시', ";
            sql += "\t`data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자', ";
            // The slip_ columns keep the original row's creation time and creator next to the log
            // row's own data_created and data_creator. slip_data_created is nullable, while
            // data_created is not.
            sql += "\t`slip_data_created` DATETIME NULL DEFAULT NULL COMMENT '원전표의 등록일시',  ";
            sql += "\t`slip_data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '원전표의 등록자',  ";
            sql += "\tPRIMARY KEY (`logno`, `part`) USING BTREE,  ";
            // Indexing data_created keeps log queries over a time range from scanning the whole
            // table.
            sql += "\tINDEX `idx_special_price_log__data_created` (`data_created`) ";
            sql += ") ";
            sql += "COMMENT='특별단가 수정 로그'";
            m_db.ExecuteNonQuery(sql);
            #endregion

            return true;
        }

        /// <summary>
        /// Gives bizmoashot.result a default of 0, creates office_x_product_x_storehouse, drops
        /// product_x_storehouse and adds bizmoashot.sendtime. When the AddonCafe24 setting is on,
        /// it also rebuilds the keys of cafe24_sale_m and cafe24_ord_m and of the tables that
        /// reference cafe24_key.
        /// </summary>
        private bool Patch_v118()
        {
            string sql = string.Empty;
            // bizmoashot 테이블의 result 컬럼값을 기본으로 0으로 지정
            this.m_db.ExecuteNonQuery("ALTER TABLE `bizmoashot` CHANGE COLUMN `result` `result` INT(11) NOT NULL DEFAULT '0' COMMENT '0: 미확인 1:전송성공 2: 전송실패'");

            // 사업장 상품별 창고 지정  테이블 생성.
            #region office_x_product_x_storehouse
            sql = " CREATE TABLE `office_x_product_x_storehouse` ( ";
            // nidx is a surrogate key, so the schema allows several rows for the same office and
            // product, for example with different start_date and end_date ranges. The key does not
            // enforce one row per pair.
            sql += "\t`nidx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '자동번호', ";
            // ocode and pcode default to 1, but scode has no default, so every insert must name
            // the storehouse.
            sql += "\t`ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드', ";
            sql += "\t`scode` INT(11) NOT NULL COMMENT '창고코드', ";
            sql += "\t`pcode` INT(11) NOT NULL DEFAULT '1' COMMENT '상품코드', ";
            sql += "\t`start_date` DATE NULL DEFAULT NULL COMMENT '시작일자', ";
            sql += "\t`end_date` DATE NULL DEFAULT NULL COMMENT '종료일자', ";
            sql += "\t`data_created` DATETIME NOT NULL COMMENT '자료등록일시', ";
            sql += "\t`data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자', ";
            sql += "   `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sql += "   `data_updater` INT NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sql += "\tPRIMARY KEY (`nidx`), ";
            sql += "\tINDEX `idx_office_x_product_x_storehouse__ocode` (`ocode`), ";
            sql += "\tINDEX `idx_office_x_product_x_storehouse__scode` (`scode`), ";
            sql += "\tINDEX `idx_office_x_product_x_storehouse__pcode` (`pcode`), ";
            // All three foreign keys use ON DELETE RESTRICT. Deleting an office, product or
            // storehouse still referenced here fails until these rows are removed. ON UPDATE
            // CASCADE carries any code change into this table.
            sql += "\tCONSTRAINT `fk_office_x_product_x_storehouse__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT, ";
            sql += "\tCONSTRAINT `fk_office_x_product_x_storehouse__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT, ";
            sql += "\tCONSTRAINT `fk_office_x_product_x_storehouse__scode` FOREIGN KEY (`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT ";
            sql += ") ";
            sql += "COMMENT='사업장별 상품 입/출고 창고 지정'";
            m_db.ExecuteNonQuerySilent(sql);
            #endregion

            // This method copies no rows from product_x_storehouse into the new table before
            // dropping it.
            sql = "drop table product_x_storehouse";
            this.m_db.ExecuteNonQuerySilent(sql);

            // sendtime is added with a "NULL" default, so rows already in bizmoashot carry no send
            // time.
            m_db.AddColumn(false, "bizmoashot", "sendtime", "DATETIME", true, "NULL", "전송완료시간");

            // Everything in this block depends on GVar.ConfigDB.AddonCafe24. When that flag is
            // false, none of the cafe24 tables are touched.
            if (GVar.ConfigDB.AddonCafe24)
            {
                //기존 FK & PK 삭제 시도
                sql = " ALTER TABLE cafe24_sale_m DROP FOREIGN KEY fk_cafe24_sale_m__c24_kcode";
                this.m_db.ExecuteNonQuerySilent(sql);

                sql = " ALTER TABLE cafe24_sale_m DROP FOREIGN KEY fk_cafe24_sale_m__midx";
                this.m_db.ExecuteNonQuerySilent(sql);

                sql = " ALTER TABLE cafe24_sale_m DROP PRIMARY KEY";
                this.m_db.ExecuteNonQuerySilent(sql);


                // MySQL forces primary-key columns to NOT NULL. midx is therefore made nullable
                // only after the old key is gone, and the new key (c24_kcode, order_id) leaves
                // midx out.
                sql = " ALTER TABLE cafe24_sale_m MODIFY COLUMN midx INT(11) NULL COMMENT '마스터번호'";
                this.m_db.ExecuteNonQuerySilent(sql);

                // The new key allows one row per order_id under each c24_kcode. The same order_id
                // under two different c24_kcode values gives two valid rows, while repeating a
                // pair is rejected.
                sql = " ALTER TABLE cafe24_sale_m ADD PRIMARY KEY(c24_kcode, order_id)";
                this.m_db.ExecuteNonQuerySilent(sql);

                sql = " ALTER TABLE cafe24_sale_m";
                // With ON DELETE CASCADE, deleting a cafe24_key row also deletes every
                // cafe24_sale_m row that points to it.
                sql += " ADD CONSTRAINT fk_cafe24_sale_m__c24_kcode FOREIGN KEY(c24_kcode) REFERENCES cafe24_key(code)";
                sql += " ON UPDATE CASCADE ON DELETE CASCADE";
                this.m_db.ExecuteNonQuerySilent(sql);

                // A foreign key does not check NULL values, so a row whose midx is still NULL is
                // accepted with no matching sale_m slip. Deleting a sale_m slip deletes the rows
                // linked to it.
                sql = " ALTER TABLE cafe24_sale_m ADD CONSTRAINT fk_cafe24_sale_m__midx FOREIGN KEY(midx) REFERENCES sale_m(midx)";
                sql += " ON UPDATE CASCADE ON DELETE CASCADE";
                this.m_db.ExecuteNonQuerySilent(sql);
                #region cafe24_ord_m 테이블 조정
                //기존 FK & PK 삭제 시도
                sql = " ALTER TABLE cafe24_ord_m DROP FOREIGN KEY fk_cafe24_ord_m__c24_kcode";
                // Repeats for cafe24_ord_m the same sequence used for cafe24_sale_m: drop the
                // foreign keys, drop the primary key, make midx nullable, add the new key, then
                // re-add the foreign keys.
                this.m_db.ExecuteNonQuerySilent(sql);

                sql = " ALTER TABLE cafe24_ord_m DROP FOREIGN KEY fk_cafe24_ord_m__midx";
                this.m_db.ExecuteNonQuerySilent(sql);

                sql = " ALTER TABLE cafe24_ord_m DROP PRIMARY KEY";
                this.m_db.ExecuteNonQuerySilent(sql);


                sql = " ALTER TABLE cafe24_ord_m MODIFY COLUMN midx INT(11) NULL COMMENT '마스터번호'";
                this.m_db.ExecuteNonQuerySilent(sql);

                sql = " ALTER TABLE cafe24_ord_m ADD PRIMARY KEY(c24_kcode, order_id)";
                this.m_db.ExecuteNonQuerySilent(sql);

                sql = " ALTER TABLE cafe24_ord_m";
                sql += " ADD CONSTRAINT fk_cafe24_ord_m__c24_kcode FOREIGN KEY(c24_kcode) REFERENCES cafe24_key(code)";
                sql += " ON UPDATE CASCADE ON DELETE CASCADE";
                this.m_db.ExecuteNonQuerySilent(sql);

                // Unlike cafe24_sale_m, this midx points at sale_ord_m. Deleting an order header
                // there cascades to its rows here.
                sql = " ALTER TABLE cafe24_ord_m ADD CONSTRAINT fk_cafe24_ord_m__midx FOREIGN KEY(midx) REFERENCES sale_ord_m(midx)";
                sql += " ON UPDATE CASCADE ON DELETE CASCADE";
                this.m_db.ExecuteNonQuerySilent(sql);
                #endregion
                #region cafe24_key 관련 테이블들 테이블 조정
                //기존 FK & index 삭제 시도
                sql = " ALTER TABLE cafe24_cust DROP FOREIGN KEY fk_cafe24_cust__c24_kcode;";
                // The child foreign keys on cafe24_key are removed before its unique index changes
                // and are re-added afterwards, so the index change runs with no constraint
                // referencing the table.
                this.m_db.ExecuteNonQuerySilent(sql);

                sql = " ALTER TABLE cafe24_exception DROP FOREIGN KEY fk_cafe24_cafe24_exception__c24_kcode;";
                this.m_db.ExecuteNonQuerySilent(sql);

                sql = " ALTER TABLE cafe24_prod DROP FOREIGN KEY fk_cafe24_prod__c24_kcode;";
                this.m_db.ExecuteNonQuery(sql);


                // unique 설정된 index 제거
                sql = " ALTER TABLE cafe24_key DROP INDEX shop_no;";
                // Dropping the unique index named shop_no lifts the rule that each shop_no may
                // appear only once.
                this.m_db.ExecuteNonQuerySilent(sql);

                // shop_no, mall_id 조합으로 유니크 키 추가
                sql = " ALTER TABLE cafe24_key ADD UNIQUE KEY uq_cafe24_key_shop_mall (shop_no, mall_id);";
                // Uniqueness now applies to the pair. For example, shop_no 1 may appear with two
                // different mall_id values, but a second row repeating the same shop_no and
                // mall_id is rejected.
                this.m_db.ExecuteNonQuerySilent(sql);

                // Each child foreign key comes back with ON UPDATE and ON DELETE CASCADE. Removing
                // a cafe24_key row therefore removes its cafe24_cust, cafe24_exception and
                // cafe24_prod rows as well.
                sql = " ALTER TABLE cafe24_cust";
                sql += " ADD CONSTRAINT fk_cafe24_cust__c24_kcode";
                sql += " FOREIGN KEY (c24_kcode) REFERENCES cafe24_key(code)";
                sql += " ON UPDATE CASCADE ON DELETE CASCADE;";
                this.m_db.ExecuteNonQuerySilent(sql);

                sql = " ALTER TABLE cafe24_exception";
                sql += " ADD CONSTRAINT fk_cafe24_exception__c24_kcode";
                sql += " FOREIGN KEY (c24_kcode) REFERENCES cafe24_key(code)";
                sql += " ON UPDATE CASCADE ON DELETE CASCADE;";
                this.m_db.ExecuteNonQuerySilent(sql);

                sql = " ALTER TABLE cafe24_prod";
                sql += " ADD CONSTRAINT fk_cafe24_prod__c24_kcode";
                sql += " FOREIGN KEY (c24_kcode) REFERENCES cafe24_key(code)";
                sql += " ON UPDATE CASCADE ON DELETE CASCADE;";
                this.m_db.ExecuteNonQuerySilent(sql);
                #endregion
            }
            return true;
        }


        /// <summary>
        /// Creates two tables: so_unpaid_current, which holds unpaid order quantity totals, and
        /// so_unpaid_current_edit, which records dated adjustments to them.
        /// </summary>
        private bool Patch_v119()
        {
            // so_unpaid_current	주문미납수량합계	U
            #region so_unpaid_current
            string sql = string.Empty;
            // The primary key (pcode, ocode) allows exactly one total row per product per office.
            // qty and shop_qty sit side by side in that row.
            sql = "CREATE TABLE `so_unpaid_current` (";
            sql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            sql += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            sql += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
            sql += " `shop_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '쇼핑몰전용수량',";
            // data_updated refreshes itself on every update through ON UPDATE CURRENT_TIMESTAMP,
            // so it shows when a total last changed.
            sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sql += " PRIMARY KEY(`pcode`, `ocode`),";
            sql += " INDEX `fk_so_unpaid_current__pcode` (`pcode`),";
            sql += " INDEX `fk_so_unpaid_current__ocode` (`ocode`),";
            // Both foreign keys cascade on delete, so removing an office or a product also removes
            // its total rows.
            sql += " CONSTRAINT `fk_so_unpaid_current__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sql += " CONSTRAINT `fk_so_unpaid_current__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sql += " )";
            sql += " COMMENT = '주문미납수량합계'";
            // The table uses the InnoDB engine, which is the one that enforces the foreign keys
            // declared above.
            sql += " COLLATE = 'utf8_general_ci'";
            sql += " ENGINE = INNODB";
            this.m_db.ExecuteNonQuerySilent(sql);
            #endregion

            // so_unpaid_current_edit	주문미납수량조정	U
            #region so_unpaid_current_edit
            sql = "CREATE TABLE `so_unpaid_current_edit` (";
            // With nidx as a surrogate key, a product and office can have any number of adjustment
            // rows. The dealdate index serves lookups by adjustment date.
            sql += " `nidx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '자동번호',";
            sql += " `dealdate` DATE NOT NULL COMMENT '조정일자',";
            sql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            sql += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            sql += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
            sql += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sql += " PRIMARY KEY(`nidx`),";
            sql += " INDEX `idx_so_unpaid_current_edit__dealdate` (`dealdate`),";
            sql += " INDEX `fk_so_unpaid_current_edit__pcode` (`pcode`),";
            sql += " INDEX `fk_so_unpaid_current_edit__ocode` (`ocode`),";
            sql += " CONSTRAINT `fk_so_unpaid_current_edit__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sql += " CONSTRAINT `fk_so_unpaid_current_edit__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sql += " )";
            sql += " COMMENT = '주문미납수량조정'";
            sql += " COLLATE = 'utf8_general_ci'";
            sql += " ENGINE = InnoDB";
            this.m_db.ExecuteNonQuerySilent(sql);

            #endregion
            return true;
        }

        /// <summary>
        /// Extends bizmoa_code to order, tax invoice and stock-move tables. Each column is added
        /// before its index is created, as in Patch_v117.
        /// </summary>
        private bool Patch_v120()
        {
            // 주문 비즈모아코드
            m_db.AddColumn(false, "sale_ord_m", "bizmoa_code", "INT", false, "0", "비즈모아코드");
            m_db.AddColumn(false, "buy_ord_m", "bizmoa_code", "INT", false, "0", "비즈모아코드");
            // 세금계산서 비즈모아코드
            m_db.AddColumn(false, "sale_tax_m", "bizmoa_code", "INT", false, "0", "비즈모아코드");
            m_db.AddColumn(false, "buy_tax_m", "bizmoa_code", "INT", false, "0", "비즈모아코드");
            // 이동서
            m_db.AddColumn(false, "stock_move", "bizmoa_code", "INT", false, "0", "비즈모아코드");

            string sql = string.Empty;
            sql = "CREATE INDEX idx_sale_ord_m__bizmoa_code ON sale_ord_m(bizmoa_code)";
            m_db.ExecuteNonQuery(sql);
            sql = "CREATE INDEX idx_buy_ord_m__bizmoa_code ON buy_ord_m(bizmoa_code)";
            m_db.ExecuteNonQuery(sql);
            sql = "CREATE INDEX idx_sale_tax_m__bizmoa_code ON sale_tax_m(bizmoa_code)";
            m_db.ExecuteNonQuery(sql);
            sql = "CREATE INDEX idx_buy_tax_m__bizmoa_code ON buy_tax_m(bizmoa_code)";
            m_db.ExecuteNonQuery(sql);
            sql = "CREATE INDEX idx_stock_move__bizmoa_code ON stock_move(bizmoa_code)";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// Adds buy_d.origin_slip_type, creates the customer_lock table and adds a usepoint column
        /// to bizmoashot.
        /// </summary>
        private bool Patch_v121()
        {
            string sql = string.Empty;
            // 매입/매입거래명세서 출발 배치 소스 컬럼 추가.
            m_db.AddColumn(false, "buy_d", "origin_slip_type", "VARCHAR(2)", false, DB_DEFAULT_EMPTY, "폐기 원 전표구분[CAT:23]{0:일반, 10:반품, 11:폐기, 20:덤, 21:증정, 22:샘플}");

            // 거래처테이블 LOCK 테이블 생성
            #region customer_lock
            sql = "CREATE TABLE `customer_lock` (";
            // The key (ccode, lock_type) allows at most one lock row per customer per screen type.
            // For example, ccode 5 can hold a lock_type 0 row and a lock_type 1 row together, but
            // not two lock_type 0 rows.
            sql += " `ccode` INT(11) NOT NULL COMMENT '거래처코드', ";
            sql += " `lock_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT 'lock호출화면(0:매입, 1:매출, 2:발주, 3:수주)', ";
            sql += " `lockuserid` INT(11) NOT NULL DEFAULT '0' COMMENT 'lock사용자', ";
            sql += " `lockuuid` VARCHAR(100) NOT NULL DEFAULT '' COMMENT 'lockuudi', ";
            // locktime is NOT NULL with no default, so every insert must supply it.
            sql += " `locktime` DATETIME NOT NULL COMMENT 'lock허용시간', ";
            sql += " PRIMARY KEY (`ccode`, `lock_type`), ";
            // With ON DELETE CASCADE, deleting a customer also removes its lock rows.
            sql += " CONSTRAINT `fk_customer_lock__ccode` FOREIGN KEY (`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sql += " )";
            sql += " COMMENT = '거래처lock테이블'";
            sql += " COLLATE = 'utf8_general_ci'";
            sql += " ENGINE = INNODB";
            this.m_db.ExecuteNonQuerySilent(sql);
            #endregion

            // bizmoashot 테이블 사용포인트 컬럼 추가
            m_db.AddColumn(false, "bizmoashot", "usepoint", "DOUBLE", false, "0", "사용 포인트");
            return true;
        }

        /// <summary>
        /// Adds a ccode column defaulting to 0 to bizmoashot, so existing rows get 0. No index or
        /// foreign key is added for it.
        /// </summary>
        private bool Patch_v122()
        {
            // bizmoashot 테이블 거래처코드 컬럼 추가
            m_db.AddColumn(false, "bizmoashot", "ccode", "INT", false, "0", "거래처코드");

            return true;
        }

        /// <summary>
        /// Adds refund and title columns to bizmoashot and creates a one-row lock table, seeded in
        /// the unlocked state.
        /// </summary>
        private bool Patch_v123()
        {
            string sql = string.Empty;

            // bizmoashot에 실패건 환불여부, 제목
            m_db.AddColumn(false, "bizmoashot", "refund_yn", DB_TYPE_TINYINT1, false, "0", "전송실패건 환불여부");
            m_db.AddColumn(false, "bizmoashot", "titlename", "VARCHAR(50)", false, DB_DEFAULT_EMPTY, "전송제목명");

            // bizmoashot_lock 생성
            #region bizmoashot_lock 테이블 생성
            sql = "CREATE TABLE `bizmoashot_lock` (";
            // bizmoashot_lock has no primary key. It holds the single row inserted below.
            sql += "    `lock_yn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '잠금 여부',";
            // lock_time refreshes itself whenever the row is updated, so it records the time of
            // the last lock change.
            sql += "    `lock_time` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP";
            sql += ")";
            sql += "COMMENT='팩스환불동시처리방지'";
            sql += "COLLATE='utf8mb4_unicode_ci'";
            sql += "ENGINE=InnoDB;";
            this.m_db.ExecuteNonQuerySilent(sql);

            // Seeding the row with lock_yn 0 means the lock starts out free. Without this row, an
            // UPDATE of bizmoashot_lock would match nothing.
            sql = "INSERT INTO `bizmoashot_lock` (`lock_yn`) VALUES ('0');";
            this.m_db.ExecuteNonQuerySilent(sql);
            #endregion

            return true;
        }

        /// <summary>
        /// Adds customers.scode with default 1 and ties it to storehouses with a foreign key.
        /// </summary>
        private bool Patch_v124()
        {
            string sql = "";
            // 기본 컬럼 추가(창고코드)
            m_db.AddColumn(false, "customers", "scode", "INT", false, "1", "관할창고");

            // Every existing customers row takes scode 1 from the default. Adding this constraint
            // therefore needs a storehouses row with code 1 whenever customers has rows. Because
            // of RESTRICT, a storehouse that a customer still references cannot be deleted.
            sql = " ALTER TABLE `customers` ADD CONSTRAINT `fk_customers__scode` FOREIGN KEY (`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            m_db.ExecuteNonQuery(sql);
            return true;
        }

        /// <summary>
        /// Adds and indexes a sort column on the three customer category tables, fills it from
        /// code, and adds aslist_d.cust_buy_name.
        /// </summary>
        private bool Patch_v125()
        {
            // 업체분류 관련 sort 필드와 접수처 출력명칭 필드 추가

            //주, 제품, 재료
            m_db.AddColumn(false, "customer_category", "sort", "INT", false, "0", "순번");
            m_db.AddColumn(false, "customer_category2", "sort", "INT", false, "0", "순번");
            m_db.AddColumn(false, "customer_category3", "sort", "INT", false, "0", "순번");
            // The sort indexes are created only after all three AddColumn calls, since each index
            // needs its column to exist.
            string sql = "CREATE INDEX idx_customer_category__sort ON customer_category(sort)";
            m_db.ExecuteNonQuery(sql);
            sql = "CREATE INDEX idx_customer_category2__sort ON customer_category2(sort)";
            m_db.ExecuteNonQuery(sql);
            sql = "CREATE INDEX idx_customer_category3__sort ON customer_category3(sort)";
            m_db.ExecuteNonQuery(sql);

            // 초기값 셋팅
            string[] tables = new string[]
            {
                "customer_category",
                "customer_category2",
                "customer_category3"
            };
            // For each table, {0} is replaced by the table name. For example, "customer_category2"
            // gives "UPDATE customer_category2 SET sort = code", so a row with code 7 gets sort 7
            // and the existing code order becomes the starting sort order.
            sql = "UPDATE {0} SET sort = code";
            foreach (var item in tables)
            {
                this.m_db.ExecuteNonQuery(string.Format(sql, item));
            }

            // 접수처 추가
            m_db.AddColumn(false, "aslist_d", "cust_buy_name", "VARCHAR(70)", false, DB_DEFAULT_EMPTY, "접수처명");

            return true;
        }

        /// <summary>
        /// Adds customers.currency_unit and a receipt_publisher column, with an index, to sale_m
        /// and buy_m.
        /// </summary>
        private bool Patch_v126()
        {
            string sql = string.Empty;

            // 거래처별 TAX 단위 (보고서에 출력시 사용)
            sql = "ALTER TABLE `customers` ADD COLUMN `currency_unit` VARCHAR(10) NOT NULL DEFAULT '₩' COMMENT '보고서출력통화'";
            // This column is added with a raw ALTER rather than AddColumn. Every existing
            // customers row receives the default '₩'.
            m_db.ExecuteNonQuery(sql);

            // 거래명세표 출력인원에 거래담당자를 사용할 수 있도록 변경
            m_db.AddColumn(false, "sale_m", "receipt_publisher", "INT", false, "0", "거래명세서 발행자");
            // receipt_publisher defaults to 0 on both tables, so existing slips start with 0 in
            // this column.
            m_db.AddColumn(false, "buy_m", "receipt_publisher", "INT", false, "0", "거래명세서 발행자");

            // 인덱스 생성
            sql = "CREATE INDEX idx_sale_m__receipt_publisher ON sale_m(receipt_publisher)";
            // The indexes follow the AddColumn calls above, because each one needs its column to
            // exist.
            m_db.ExecuteNonQuery(sql);
            sql = "CREATE INDEX idx_buy_m__receipt_publisher ON buy_m(receipt_publisher)";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// Creates sale_tax_issue_temp, a holding table for sale lines grouped under a session key
        /// while tax invoices are issued.
        /// </summary>
        private bool Patch_v127()
        {
            string sql = string.Empty;

            // 계산서발행용 임시 테이블 생성
            #region sale_tax_issue_temp
            sql = " CREATE TABLE `sale_tax_issue_temp` (";
            // The key (s_key, midx, seq) lets the same sale line appear under different session
            // keys, but only once per key. taxno starts as NULL until a value is written.
            sql += "\t`s_key` VARCHAR(50) NOT NULL COMMENT '세션키' ,";
            sql += "\t`midx` INT(11) NOT NULL COMMENT '매출 마스터번호',";
            sql += "\t`seq` INT(11) NOT NULL COMMENT '매출 순번',";
            sql += "\t`taxno` INT(11) NULL DEFAULT NULL COMMENT '세금계산서 번호',";
            sql += "\t`data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sql += "\t`data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sql += "\tPRIMARY KEY(`s_key`, `midx`, `seq`) USING BTREE,";
            // The taxno index serves lookups of the held lines by invoice number.
            sql += "   INDEX `sale_tax_issue_temp__taxno` (`taxno`) USING BTREE";
            sql += ") ";
            sql += "COMMENT = '계산서 집계발행 임시 보관 자료' ";

            m_db.ExecuteNonQuery(sql);
            #endregion

            return true;
        }

        /// <summary>
        /// Adds product_d.ordminqty and stock_move_plan.charge_code, backfills charge_code from
        /// stock_move, and adds watermark columns to offices.
        /// </summary>
        private bool Patch_v128()
        {
            string sql = string.Empty;

            // 최솟값 발주값 추가
            sql = "ALTER TABLE `product_d`";
            // ordminqty defaults to 0, so existing product rows start with a minimum order
            // quantity of 0.
            sql += " ADD COLUMN `ordminqty` DOUBLE NOT NULL DEFAULT '0' COMMENT '최소 주문수량'";
            m_db.ExecuteNonQuery(sql);

            // 이동계획 이동처리자 지정
            m_db.AddColumn(false, "stock_move_plan", "charge_code", "INT", false, "0", "처리자 코드");
            // A plan row takes the data_creator of a stock_move row only when all seven fields
            // match. For example, a plan moving qty 10 of one product from scode_o 1 to scode_i 2
            // on a given dealdate matches only a move with those same values. If several moves
            // match, MySQL's multi-table UPDATE does not define which one supplies the value.
            sql = "UPDATE stock_move_plan s";
            sql += " INNER JOIN stock_move sm ";
            sql += "   ON s.dealdate = sm.dealdate";
            sql += "  AND s.ocode_o = sm.ocode_o";
            sql += "  AND s.ocode_i = sm.ocode_i";
            sql += "  AND s.scode_o = sm.scode_o";
            sql += "  AND s.scode_i = sm.scode_i";
            sql += "  AND s.pcode = sm.pcode";
            sql += "  AND s.qty = sm.qty";
            sql += " SET s.charge_code = sm.data_creator";
            // Only rows with ismoved = 1 are touched. All other plan rows keep the charge_code 0
            // that AddColumn gave them.
            sql += " WHERE s.ismoved = 1";
            m_db.ExecuteNonQuery(sql);

            // 워터마크
            sql = "ALTER TABLE `offices` ADD COLUMN `watermark_img1` BLOB NULL DEFAULT NULL COMMENT '워터마크 이미지'";
            // Both watermark columns are added in a single ALTER statement. The image is a
            // nullable BLOB, and its type string defaults to empty.
            sql += ", ADD COLUMN `watermark_img1_type` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '워터마크 이미지 타입(png,gif)'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        private bool Patch_v129()
        {
            return true;
        }

        /// <summary>
        /// Creates customer_x_product_pname for per-customer and per-project product output names,
        /// and adds product_m.eord_is_box_only_ord.
        /// </summary>
        private bool Patch_v130()
        {
            string sql = string.Empty;

            // customer_x_product_pname 업체별상품일괄출력명
            sql = " CREATE TABLE `customer_x_product_pname` (";
            // The key (ccode, gcode, pcode, biztype) allows one output name per product for each
            // customer, project and trade type.
            sql += " `ccode` INT NOT NULL COMMENT '업체코드',";
            // gcode defaults to 0, but the foreign key checks every non-NULL value. A row with
            // gcode 0 therefore needs a constrt row with code 0.
            sql += " `gcode` INT NOT NULL DEFAULT '0' COMMENT '프로젝트코드(0:미지정)',";
            sql += " `pcode` INT NOT NULL COMMENT '상품코드',";
            sql += " `biztype` TINYINT NOT NULL DEFAULT '1' COMMENT '거래구분[CAT:0]{0:매입, 1:매출} - 현재 미사용, 항상 1(매출)',";
            sql += " `out_pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '출력 상품명',";
            sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sql += " `data_creator` INT NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sql += " `data_updater` INT NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sql += " PRIMARY KEY (`ccode`, `gcode`, `pcode`, `biztype`),";
            // This index leads with the same three columns as the lookup, so fetching every output
            // name for one customer and project avoids a table scan.
            sql += " INDEX `idx_customer_x_product_pname__lookup` (`ccode`, `gcode`, `biztype`),";
            sql += " CONSTRAINT `fk_customer_x_product_pname__ccode` FOREIGN KEY (`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sql += " CONSTRAINT `fk_customer_x_product_pname__gcode` FOREIGN KEY (`gcode`) REFERENCES `constrt` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sql += " CONSTRAINT `fk_customer_x_product_pname__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sql += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='거래처/프로젝트별 상품 출력명'";

            m_db.ExecuteNonQuery(sql);

            // 상품 e수발주 전송 옵션에 '박스만주문' 사용여부 컬럼 추가.
            m_db.AddColumn(false, "product_m", "eord_is_box_only_ord", DB_TYPE_TINYINT1, false, "0", "e수발주 박스만주문");

            return true;
        }

        /// <summary>
        /// Inserts two receipt_base rows with the fixed codes 39 and 40. Their rep_col values are
        /// cash_only_amount and bankbook_only_amount, and data_created is set by NOW() when the
        /// statement runs.
        /// </summary>
        private bool Patch_v131()
        {
            this.m_db.ExecuteNonQuery("INSERT INTO `receipt_base` (`code`, `rep_name`, `rep_alias`, `rep_col`, `rep_type`, `data_type`, `data_created`) VALUES (39, '현금', '현금', 'cash_only_amount', 0, 1, NOW())");
            this.m_db.ExecuteNonQuery("INSERT INTO `receipt_base` (`code`, `rep_name`, `rep_alias`, `rep_col`, `rep_type`, `data_type`, `data_created`) VALUES (40, '통장', '통장', 'bankbook_only_amount', 0, 1, NOW())");

            return true;
        }

        /// <summary>
        /// Widens three approval-number columns to VARCHAR(20) and adds one code_dictionary row.
        /// </summary>
        private bool Patch_v132()
        {
            // 원승인번호가 12자인 형식과 16자인 형식으로 사용중이라 컬럼 사이즈를 16에서 20으로 늘림
            this.m_db.ExecuteNonQuery("ALTER TABLE `vanindata`CHANGE COLUMN `agreeno` `agreeno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '원승인번호'");
            // CHANGE COLUMN names the same column on both sides, so only the type is redefined.
            // NOT NULL DEFAULT '' and the column comment are restated so the definition keeps
            // them.
            this.m_db.ExecuteNonQuery("ALTER TABLE `vanoutdata`CHANGE COLUMN `agreeno` `agreeno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '승인번호'");
            this.m_db.ExecuteNonQuery("ALTER TABLE `approval_details`CHANGE COLUMN `auth_number` `auth_number` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '원승인번호'");

            // 영수증 출력시 API 출력항목 추가
            this.m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 62, 'API', '천년경영 ERP API')");

            return true;
        }
        /// <summary>
        /// Adds salehold.pricetype and multi_price_name.hidden.
        /// </summary>
        private bool Patch_v133()
        {
            // 다단계 임대단가 타입값 추가
            string sql = "ALTER TABLE `salehold`ADD COLUMN `pricetype` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '단가 타입'";
            // pricetype defaults to an empty string, so existing salehold rows carry no price
            // type.
            this.m_db.ExecuteNonQuery(sql);

            // 다단계 단가 숨김 추가
            sql = "ALTER TABLE `multi_price_name`ADD COLUMN `hidden` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '자료 숨김'";
            // hidden is TINYINT(1) with default 0, so every existing price name stays visible.
            this.m_db.ExecuteNonQuery(sql);

            return true;
        }

        #endregion
    }
}

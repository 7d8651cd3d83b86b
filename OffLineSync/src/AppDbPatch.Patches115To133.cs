/*
 * Holds the schema upgrade steps for database versions 115 through 133. Each step is a Patch_vNNN
 * method that adds columns through m_db.AddColumn, or issues CREATE TABLE, CREATE INDEX, ALTER
 * TABLE and seed INSERT statements through m_db.ExecuteNonQuery. Each method returns true
 * unconditionally once its statements are issued, and the return values of those calls are not
 * inspected. Later patches build on earlier ones: Patch_v118 drops the storehouse table that
 * Patch_v115 creates, and Patches v118, v121, v122 and v123 extend the table that Patch_v117
 * creates. They therefore depend on running in ascending order.
 */
using System.Windows;
using System.Data.Common;

using MjLib.DB;
using MjLib;

namespace J3Main
{
    partial class AppDbPatch
    {
        #region Alter DB

        bool Patch_v115()
        {
            // One string is reused for every statement; each new statement starts with a plain
            // assignment, so no text carries over from the previous one.
            string sql = string.Empty;
            m_db.AddColumn(false, "product_m", "eord_Infinite_stock", DB_TYPE_TINYINT1, false, "0", "e수발주 무한재고");
            // The column comment defines the states: 0 for internal issue, then 1, 2 and 3 for
            // electronic issue in progress, completed and cancelled.
            m_db.AddColumn(false, "sale_tax_m", "issue_state", "INT", false, "0", "전자세금계산서 발행상태(0:내부발행, 1:전자발행(진행중), 2:전자발행(완료), 3:전자발행(취소))");
            
            #region 121 : 전자세금계산서 발행로그

            // 121 : 세금계산서 일별 발행로그
            sql = " CREATE TABLE `sale_tax_log` ( ";
            // midx is the auto-numbered key. The two indexes created next cover the issue time and
            // the creation time, so filters on either can use an index.
            sql += " 	`midx` AUTOINCREMENT, ";
            sql += " 	`issue_cnt` INT NOT NULL DEFAULT 0, ";
            sql += " 	`start_no` INT NOT NULL DEFAULT 0, ";
            sql += " 	`end_no` INT NOT NULL DEFAULT 0, ";
            sql += " 	`pc_mac` VARCHAR(100) NOT NULL DEFAULT \"\",";            
            sql += " 	`pc_ip` VARCHAR(30) NOT NULL DEFAULT \"\",";
            sql += " 	`pc_name` VARCHAR(50) NOT NULL DEFAULT \"\",";            
            sql += " 	`issue_dttime` DATETIME NOT NULL, ";
            sql += " 	`data_created` TIMESTAMP NOT NULL DEFAULT NOW(),";
            sql += " 	`data_creator` INT NOT NULL DEFAULT 0, ";
            sql += " 	PRIMARY KEY (`midx`) ";
            sql += " ) ";
            m_db.ExecuteNonQuery(sql);

            sql = "CREATE INDEX idx_tax_log__issue_dttime ON sale_tax_log(issue_dttime)";
            m_db.ExecuteNonQuery(sql);

            sql = "CREATE INDEX idx_tax_log__data_created ON sale_tax_log(data_created)";
            m_db.ExecuteNonQuery(sql);

            #endregion

            #region 132 : 창고 할당 테이블 변경

            // The composite key allows one row per product, office and storehouse combination;
            // pcode and ocode default to 1 when omitted.
            sql = " CREATE TABLE `product_x_storehouse` ( ";
            sql += " 	`pcode` INT NOT NULL DEFAULT 1, ";
            sql += " 	`ocode` INT NOT NULL DEFAULT 1, ";
            sql += " 	`scode` INT NOT NULL, ";
            sql += " 	`data_created` DATETIME NOT NULL,";
            sql += " 	`data_creator` INT NOT NULL DEFAULT 0, ";
            sql += " 	PRIMARY KEY (`pcode`, `ocode`, `scode`) ";
            sql += " ) ";
            m_db.ExecuteNonQuery(sql);

            sql = "CREATE INDEX idx_product_x_storehouse__ocode ON product_x_storehouse(ocode)";
            m_db.ExecuteNonQuery(sql);
            sql = "CREATE INDEX idx_product_x_storehouse__scode ON product_x_storehouse(scode)";
            m_db.ExecuteNonQuery(sql);

            // The constraints are added after the table exists. ON UPDATE CASCADE carries a
            // renumbered office or storehouse code into this table, and ON DELETE NO ACTION blocks
            // deleting a referenced office or storehouse; pcode gets no foreign key.
            sql = " ALTER TABLE `product_x_storehouse` ADD CONSTRAINT `fk_product_x_storehouse__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE NO ACTION";
            m_db.ExecuteNonQuery(sql);
            sql = " ALTER TABLE `product_x_storehouse` ADD CONSTRAINT `fk_product_x_storehouse__scode` FOREIGN KEY (`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE NO ACTION";
            m_db.ExecuteNonQuery(sql);

            #endregion


            m_db.AddColumn(false, "sale_ord_d", "shopexport_state", DB_TYPE_TINYINT, false, "0", "쇼핑몰완납처리 상태값");

            // Existing employees start with the alert flag off through the default of 0.
            m_db.AddColumn(false, "employees", "newordsmsalert", DB_TYPE_TINYINT1, false, "0", "주문sms알림여부");

            return true;
        }

        /// <summary>
        /// Makes no schema changes and returns true.
        /// </summary>
        bool Patch_v116()
        {
            string sql = string.Empty;

            return true;
        }

        bool Patch_v117()
        {
            // The same INT column with default 0 is added to five document tables, and each then
            // gets its own single-column index below; existing rows all read 0.
            m_db.AddColumn(false, "receive", "bizmoa_code", "INT", false, "0", "비즈모아코드");
            m_db.AddColumn(false, "payment", "bizmoa_code", "INT", false, "0", "비즈모아코드");
            m_db.AddColumn(false, "sale_m", "bizmoa_code", "INT", false, "0", "비즈모아코드");
            m_db.AddColumn(false, "buy_m", "bizmoa_code", "INT", false, "0", "비즈모아코드");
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

            #region 124 : bizmoashot 추가

            // The code column is the auto-numbered key, and gubun is indexed separately below.
            sql = " CREATE TABLE `bizmoashot` ( ";
            sql += " 	`code` AUTOINCREMENT, ";
            sql += " 	`gubun` INT NOT NULL DEFAULT 0, ";
            sql += " 	`biztype` INT NOT NULL DEFAULT 1, ";
            sql += " 	`midx` INT NOT NULL DEFAULT 0, ";
            sql += " 	`type` INT NOT NULL DEFAULT 0, ";
            sql += " 	`faxno` VARCHAR(20) NOT NULL DEFAULT \"\",";
            sql += " 	`result` INT NOT NULL DEFAULT 0, ";
            sql += " 	`data_created` DATETIME NOT NULL,";
            sql += " 	`data_creator` INT NOT NULL DEFAULT 0, ";
            sql += " 	PRIMARY KEY (`code`) ";
            sql += " ) ";
            m_db.ExecuteNonQuery(sql);

            sql = "CREATE INDEX idx_bizmoashot__gubun ON bizmoashot(gubun)";
            m_db.ExecuteNonQuery(sql);

            #endregion

            #region 128 : 특정 거래처 특정 상품군 단가 재계산 <- Completed '16.02.11

            // The key combines the auto-numbered logno with part, so rows are identified by the
            // pair. start_date, end_date and slip_data_created are the only nullable columns.
            sql = " CREATE TABLE `special_price_log` ( ";
            sql += "   `logno` AUTOINCREMENT NOT NULL, ";
            sql += "   `part` BYTE NOT NULL, ";
            sql += "   `nidx` LONG NOT NULL, ";
            sql += "   `pcode` LONG NOT NULL, ";
            sql += "   `ccode` LONG NOT NULL, ";
            sql += "   `biztype` BYTE NOT NULL, ";
            sql += "   `price` DOUBLE NOT NULL DEFAULT 0, ";
            sql += "   `start_date` DATETIME NULL, ";
            sql += "   `end_date` DATETIME NULL, ";
            sql += "   `remarks` TEXT(100) NOT NULL DEFAULT '', ";
            sql += "   `windowname` TEXT(100) NOT NULL DEFAULT '', ";
            sql += "   `pc_mac` TEXT(100) NOT NULL DEFAULT '', ";
            sql += "   `pc_ip` TEXT(30) NOT NULL DEFAULT '', ";
            sql += "   `pc_name` TEXT(50) NOT NULL DEFAULT '', ";
            sql += "   `app_ver` TEXT(20) NOT NULL DEFAULT '', ";
            sql += "   `app_code` BYTE NOT NULL DEFAULT 0, ";
            sql += "   `data_created` DATETIME NOT NULL, ";
            sql += "   `data_creator` LONG NOT NULL DEFAULT 0, ";
            sql += "   `slip_data_created` DATETIME NULL, ";
            sql += "   `slip_data_creator` LONG NOT NULL DEFAULT 0, ";
            sql += " 	PRIMARY KEY (`logno`, `part`) ";
            sql += " ) ";
            m_db.ExecuteNonQuery(sql);

            sql = " CREATE INDEX idx_special_price_log__data_created ON special_price_log(data_created) ";
            m_db.ExecuteNonQuery(sql);

            #endregion

            return true;
        }

        bool Patch_v118()
        {
            string sql = string.Empty;

            // Replaces the key-based layout of product_x_storehouse with a surrogate nidx and an
            // optional start_date/end_date range, so the same product, office and storehouse can
            // appear in more than one row.
            sql = " CREATE TABLE `office_x_product_x_storehouse` ( ";
            sql += " 	`nidx`  AUTOINCREMENT, ";
            sql += " 	`ocode` INT NOT NULL DEFAULT 1, ";
            sql += " 	`scode` INT NOT NULL, ";
            sql += " 	`pcode` INT NOT NULL DEFAULT 1, ";
            sql += " 	`start_date` DATE NULL DEFAULT NULL, ";
            sql += " 	`end_date` DATE NULL DEFAULT NULL, ";
            sql += " 	`data_created` DATETIME NOT NULL,";
            sql += " 	`data_creator` INT NOT NULL DEFAULT 0, ";
            sql += "   `data_updated`  DATETIME NOT NULL DEFAULT NOW(),";
            sql += "   `data_updater`  INT NOT NULL DEFAULT 0,";
            sql += " 	PRIMARY KEY (`nidx`) ";
            sql += " ) ";
            m_db.ExecuteNonQuery(sql);

            sql = "CREATE INDEX idx_office_x_product_x_storehouse__ocode ON office_x_product_x_storehouse(ocode)";
            m_db.ExecuteNonQuery(sql);
            sql = "CREATE INDEX idx_office_x_product_x_storehouse__scode ON office_x_product_x_storehouse(scode)";
            m_db.ExecuteNonQuery(sql);
            sql = "CREATE INDEX idx_office_x_product_x_storehouse ON office_x_product_x_storehouse(pcode)";
            m_db.ExecuteNonQuery(sql);

            // The same office and storehouse foreign keys as the table being replaced, with
            // cascading updates and blocked deletes.
            sql = " ALTER TABLE `office_x_product_x_storehouse` ADD CONSTRAINT `fk_office_x_product_x_storehouse__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE NO ACTION";
            m_db.ExecuteNonQuery(sql);
            sql = " ALTER TABLE `office_x_product_x_storehouse` ADD CONSTRAINT `fk_office_x_product_x_storehouse__scode` FOREIGN KEY (`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE NO ACTION";
            m_db.ExecuteNonQuery(sql);

            // The old table is dropped only after the new one and its constraints exist, and the
            // drop goes through ExecuteNonQuerySilent rather than ExecuteNonQuery.
            sql = "drop table product_x_storehouse";
            m_db.ExecuteNonQuerySilent(sql);

            // This is the only AddColumn call in these patches that passes true in the fifth
            // position, and it pairs that with a NULL default, so rows not yet sent keep no send
            // time.
            m_db.AddColumn(false, "bizmoashot", "sendtime", "DATETIME", true, "NULL", "전송완료시간");

            return true;
        }

        bool Patch_v119()
        {
            string sql = string.Empty;

            #region 데이터 부족 시 제품별 가용재고 조회 쿼리 개선(재고부족 테이블 신설)

            // Holds one row per product and office, with the two quantity columns defaulting to 0.
            sql = "CREATE TABLE `so_unpaid_current` (";
            sql += " `pcode` INT NOT NULL,";
            sql += " `ocode` INT NOT NULL,";
            sql += " `qty` DOUBLE NOT NULL DEFAULT 0,";
            sql += " `shop_qty` DOUBLE NOT NULL DEFAULT 0,";
            sql += " `data_updated` DATETIME NOT NULL,";
            sql += " PRIMARY KEY(`pcode`, `ocode`)";
            sql += " )";
            m_db.ExecuteNonQuery(sql);

            // Unlike the storehouse tables, these keys use ON DELETE CASCADE, so deleting a
            // product or office also deletes its rows here.
            sql = " ALTER TABLE `so_unpaid_current` ADD CONSTRAINT `fk_so_unpaid_current__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            m_db.ExecuteNonQuery(sql);
            sql = " ALTER TABLE `so_unpaid_current` ADD CONSTRAINT `fk_so_unpaid_current__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            m_db.ExecuteNonQuery(sql);

            // Stores dated adjustment rows keyed by nidx, so several rows per product and office
            // are allowed; it uses the same cascading foreign keys.
            sql = "CREATE TABLE `so_unpaid_current_edit` (";
            sql += " `nidx` AUTOINCREMENT,";
            sql += " `dealdate` DATE NOT NULL,";
            sql += " `pcode` INT NOT NULL,";
            sql += " `ocode` INT NOT NULL,";
            sql += " `qty` DOUBLE NOT NULL DEFAULT 0,";
            sql += " `remarks` VARCHAR(100) NOT NULL DEFAULT '',";
            sql += " `data_created` DATETIME NOT NULL,";
            sql += " `data_creator` INT NOT NULL DEFAULT 0,";
            sql += " `data_updated` DATETIME NOT NULL,";
            sql += " `data_updater` INT NOT NULL DEFAULT 0,";
            sql += " PRIMARY KEY(`nidx`)";
            sql += " )";
            m_db.ExecuteNonQuery(sql);

            sql = " ALTER TABLE `so_unpaid_current_edit` ADD CONSTRAINT `fk_so_unpaid_current_edit__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            m_db.ExecuteNonQuery(sql);
            sql = " ALTER TABLE `so_unpaid_current_edit` ADD CONSTRAINT `fk_so_unpaid_current_edit__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            m_db.ExecuteNonQuery(sql);
            #endregion

            return true;
        }

        bool Patch_v120()
        {
            m_db.AddColumn(false, "sale_ord_m", "bizmoa_code", "INT", false, "0", "비즈모아코드");
            m_db.AddColumn(false, "buy_ord_m", "bizmoa_code", "INT", false, "0", "비즈모아코드");
            m_db.AddColumn(false, "sale_tax_m", "bizmoa_code", "INT", false, "0", "비즈모아코드");
            m_db.AddColumn(false, "buy_tax_m", "bizmoa_code", "INT", false, "0", "비즈모아코드");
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

        bool Patch_v121()
        {
            string sql = string.Empty;

            #region 150: 폐기전표에 '폐기' 구문 삽입이 원전표 구분으로 인한 출력물 손실문제

            // The codes in the column comment are at most two digits long, so they fit VARCHAR(2)
            // as text; existing rows get DB_DEFAULT_EMPTY.
            m_db.AddColumn(false, "buy_d", "origin_slip_type", "VARCHAR(2)", false, DB_DEFAULT_EMPTY, "폐기 원 전표구분[CAT:23]{0:일반, 10:반품, 11:폐기, 20:덤, 21:증정, 22:샘플}");

            #endregion

            #region 157 : 네이버 톡톡 포인트 사용을 위한 부분 추가

            // Existing rows start at 0 used points through the default.
            m_db.AddColumn(false, "bizmoashot", "usepoint", "DOUBLE", false, "0", "사용 포인트");
            #endregion

            return true;
        }

        bool Patch_v122()
        {
            #region 159 : 여러 거래처 전송 기능 추가

            // Existing rows get customer code 0 through the default.
            m_db.AddColumn(false, "bizmoashot", "ccode", "INT", false, "0", "거래처코드");

            #endregion

            return true;
        }

        bool Patch_v123()
        {
            string sql = string.Empty;

            #region 162 : 큐프린트 A-type 전송실패건 추가

            m_db.AddColumn(false, "bizmoashot", "refund_yn", DB_TYPE_TINYINT1, false, "0", "전송실패건 환불여부");
            m_db.AddColumn(false, "bizmoashot", "titlename", "VARCHAR(50)", false, DB_DEFAULT_EMPTY, "전송제목명");

            // The table has no key. The insert that follows seeds one row with lock_yn 0, and
            // lock_time takes NOW() from its default.
            sql = "CREATE TABLE `bizmoashot_lock` (";
            sql += " `lock_yn` BIT NOT NULL DEFAULT 0,";
            sql += " `lock_time` DATETIME NOT NULL DEFAULT NOW()";
            sql += " )";
            m_db.ExecuteNonQuery(sql);

            sql = "INSERT INTO `bizmoashot_lock` (`lock_yn`) VALUES ('0');";
            m_db.ExecuteNonQuerySilent(sql);

            #endregion

            return true;
        }

        bool Patch_v124()
        {
            string sql = "";

            #region 166 : 거래처 테이블 창고추가

            // Existing customers receive scode 1 from the default, so the foreign key added next
            // points all of them at storehouse code 1, and that row must exist in storehouses for
            // the constraint to be created.
            m_db.AddColumn(false, "customers", "scode", "INT", false, "1", "관할창고");

            // With ON DELETE NO ACTION, a storehouse cannot be deleted while any customer's
            // scode points to it.
            sql = " ALTER TABLE `customers` ADD CONSTRAINT `fk_customers__scode` FOREIGN KEY (`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE NO ACTION";
            m_db.ExecuteNonQuery(sql);
            #endregion

            return true;
        }

        bool Patch_v125()
        {
            #region 판매관리자 여러 팀을 위한 순번조건 추가 마스터에만 적용하는 것으로 함
            m_db.AddColumn(false, "customer_category", "sort", "INT", false, "0", "순번");
            m_db.AddColumn(false, "customer_category2", "sort", "INT", false, "0", "순번");
            m_db.AddColumn(false, "customer_category3", "sort", "INT", false, "0", "순번");

            // Each sort column gets its own index before the backfill below.
            string sql = "CREATE INDEX idx_customer_category__sort ON customer_category(sort)";
            m_db.ExecuteNonQuery(sql);
            sql = "CREATE INDEX idx_customer_category2__sort ON customer_category2(sort)";
            m_db.ExecuteNonQuery(sql);
            sql = "CREATE INDEX idx_customer_category3__sort ON customer_category3(sort)";
            m_db.ExecuteNonQuery(sql);

            string[] tables = {"customer_category", "customer_category2", "customer_category3"};
            // The table name is substituted for {0}, giving for example "UPDATE customer_category2
            // SET sort = code"; existing categories then sort in code order.
            sql = "UPDATE {0} SET sort = code";
            foreach (string item in tables)
            {
                m_db.ExecuteNonQuery(string.Format(sql, item));
            }
            #endregion

            // 168 : 수주/발주서 일괄 등록 서비스담당자 추가
            m_db.AddColumn(false, "aslist_d", "cust_buy_name", "VARCHAR(70)", false, "''", "접수처명");

            return true;
        }

        bool Patch_v126()
        {
            string sql = string.Empty;

            #region 1. 세금계산서 통화추가            
            // Issued as a raw ALTER instead of through AddColumn, and every existing customer
            // receives the won sign as its currency unit.
            m_db.ExecuteNonQuery("ALTER TABLE `customers` ADD COLUMN `currency_unit` VARCHAR(10) NOT NULL DEFAULT '₩'");
            #endregion

            #region 2. 세금계산서 출력 기능 추가(상호명, 대표, 연락처, 주소, 계좌, 카테고리, 업태 실시간 적용 O)
            // Existing slips start with publisher 0; both new columns are indexed right after.
            m_db.AddColumn(false, "sale_m", "receipt_publisher", "INT", false, "0", "거래명세서 발행자");
            m_db.AddColumn(false, "buy_m", "receipt_publisher", "INT", false, "0", "거래명세서 발행자");

            sql = "CREATE INDEX idx_sale_m__receipt_publisher ON sale_m(receipt_publisher)";
            m_db.ExecuteNonQuery(sql);
            sql = "CREATE INDEX idx_buy_m__receipt_publisher ON buy_m(receipt_publisher)";
            m_db.ExecuteNonQuery(sql);
            #endregion

            return true;
        }

        bool Patch_v127()
        {
            string sql = string.Empty;

            #region 전자세금계산서 임시일자 발행 전용 테이블
            // Rows are keyed by s_key, midx and seq; taxno is the only column without NOT NULL and
            // is indexed on its own.
            sql = " CREATE TABLE sale_tax_issue_temp (";
            sql += " s_key VARCHAR(50) NOT NULL,";
            sql += " midx INTEGER NOT NULL,";
            sql += " seq INTEGER NOT NULL,";
            sql += " taxno INTEGER,";
            sql += " data_creator INTEGER NOT NULL DEFAULT 0,";
            sql += " data_created DATETIME NOT NULL,";
            sql += " PRIMARY KEY (s_key, midx, seq)";
            sql += ")";
            m_db.ExecuteNonQuery(sql);

            sql = "CREATE INDEX sale_tax_issue_temp__taxno ON sale_tax_issue_temp (taxno)";
            m_db.ExecuteNonQuery(sql);
            #endregion

            return true;
        }

        bool Patch_v128()
        {
            string sql = string.Empty;

            #region 1. 최소 주문수량 추가
            m_db.AddColumn(false, "product_d", "ordminqty", "DOUBLE", false, "0", "최소 주문수량");
            #endregion

            #region. 이고 처리자 추가
            // Plans start with charge_code 0, and the backfill below fills in only the plans it
            // can match.
            m_db.AddColumn(false, "stock_move_plan", "charge_code", "INT", false, "0", "처리자 코드");

            // Backfills the handler of completed plans by matching each plan to a stock_move row
            // with the same date, both offices, both storehouses, product and quantity, then
            // copying that row's data_creator. Plans with ismoved other than 1, or with no match,
            // keep 0. When several moves match one plan, the statement does not fix which creator
            // is written.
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
            sql += " WHERE s.ismoved = 1";
            m_db.ExecuteNonQuery(sql);
            #endregion

            #region. 사업장 워터마크 이미지 기능 추가
            // The image column is added nullable through a raw ALTER; the companion column below
            // holds the image format, such as png or gif.
            sql = "ALTER TABLE `offices` ADD COLUMN `watermark_img1` OLEObject NULL DEFAULT NULL";
            m_db.ExecuteNonQuery(sql);
            m_db.AddColumn(false, "offices", "watermark_img1_type", "VARCHAR(10)", false, "", "워터마크 이미지 타입(png,gif)");

            #endregion

            return true;
        }

        /// <summary>
        /// Makes no changes and returns true.
        /// </summary>
        bool Patch_v129()
        {
            return true;
        }

        bool Patch_v130()
        {
            string sql = string.Empty;

            #region 서울점 쇼핑몰 연동(가격배포 + 상품매칭) - 7번
            // One custom product name per customer, gcode, product and biztype combination.
            sql = " CREATE TABLE customer_x_product_pname (";
            sql += " ccode INTEGER NOT NULL,";
            sql += " gcode INTEGER NOT NULL,";
            sql += " pcode INTEGER NOT NULL,";
            sql += " biztype INTEGER NOT NULL,";
            sql += " out_pname VARCHAR(100) NOT NULL,";
            sql += " data_created DATETIME NOT NULL,";
            sql += " data_creator INTEGER NOT NULL DEFAULT 0,";
            sql += " data_updated DATETIME NOT NULL DEFAULT NOW(),";
            sql += " data_updater INTEGER NOT NULL DEFAULT 0,";
            sql += " PRIMARY KEY (ccode, gcode, pcode, biztype)";
            sql += " )";
            m_db.ExecuteNonQuery(sql);

            // The primary key leads with ccode, gcode and then pcode, so a lookup by ccode, gcode
            // and biztype without a product could use only its first two columns; this index
            // covers that lookup.
            sql = "CREATE INDEX idx_customer_x_product_pname__lookup ON customer_x_product_pname (ccode, gcode, biztype)";
            m_db.ExecuteNonQuery(sql);
            #endregion

            #region 102번 e수발주 기능 고객사
            m_db.AddColumn(false, "product_m", "eord_is_box_only_ord", DB_TYPE_TINYINT1, false, "0", "e수발주 박스만주문");
            #endregion

            return true;
        }
        
        bool Patch_v131()
        {
            #region 196번 판매관리자 판매조건, 보유조건 추가

            // Both rows are inserted with fixed codes 39 and 40, and rep_col names the amount
            // column each entry refers to.
            string sql = "INSERT INTO `receipt_base` (`code`, `rep_name`, `rep_alias`, `rep_col`, `rep_type`, `data_type`, `data_created`) VALUES (39, '현금', '현금', 'cash_only_amount', 0, 1, NOW())";
            m_db.ExecuteNonQuery(sql);

            sql = "INSERT INTO `receipt_base` (`code`, `rep_name`, `rep_alias`, `rep_col`, `rep_type`, `data_type`, `data_created`) VALUES (40, '통장', '통장', 'bankbook_only_amount', 0, 1, NOW())";
            m_db.ExecuteNonQuery(sql);

            #endregion

            return true;
        }

        bool Patch_v132()
        {
            #region 197번 서버승인수신명세 공백값 에러 대응
            // Redefines the three approval-number columns as NOT NULL with an empty-string
            // default, so inserts that omit them store empty text.
            m_db.ExecuteNonQuery("ALTER TABLE `vanindata` ALTER COLUMN `agreeno` VARCHAR(20) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `vanoutdata` ALTER COLUMN `agreeno` VARCHAR(20) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `approval_details` ALTER COLUMN `auth_number` VARCHAR(20) NOT NULL DEFAULT \"\"");
            #endregion

            // Adds entry 62 under category 7 of code_dictionary.
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 62, 'API', '천년경영 ERP API')");

            return true;
        }

        bool Patch_v133()
        {
            #region e오더 단가 구분추가

            // Existing holds get an empty price type, and existing price names stay visible with
            // hidden set to 0.
            m_db.AddColumn(false, "salehold", "pricetype", "VARCHAR(50)", false, "", "단가 타입");
            m_db.AddColumn(false, "multi_price_name", "hidden", DB_TYPE_TINYINT1, false, "0", "자료 숨김");

            #endregion

            return true;
        }
        #endregion
    }
}   // END : namespace

/*
 * Builds and runs, one statement at a time, the database setup for an order and product
 * integration: key tables, product, customer and order link tables, a code dictionary, permission
 * rows and a second set of 2.0 tables. A single private method writes each MySQL statement into
 * the same string variable and hands it to GVar.Db, through either ExecuteNonQuerySilent or
 * ExecuteNonQuery. Order matters: each key table is created before the tables whose foreign keys
 * point at it, and each permission item is inserted before the grants that name it. The existing
 * tables product_m, customers, sale_m, sale_ord_m, authority_item and authority_set are assumed by
 * the foreign keys and inserts.
 */
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;

namespace J3Main {
	/// <summary>
	/// Interaction logic for AddonRegisterWindow.xaml
	/// </summary>
	public partial class AddonRegisterWindow : Window {
		/// <summary>
		/// 플레이오토 연동기능 추가 
		/// </summary>
		private bool DbUpdate_PlayAutoManage() {
			// Reused for every statement: each section resets it and then appends fragments, so a
			// fragment left out of a block is simply missing from that statement rather than
			// carried over from the one before. The method's only return statement yields true,
			// reached once every call has come back without an exception. The CREATE TABLE
			// statements carry no IF NOT EXISTS clause, so running them against a database that
			// already has a table makes that statement error; what follows then depends on the
			// execute call used.
			string query = string.Empty;

			//--- 플레이오토 API키 설정 {{{
			query = "";
			// First-generation key table. Its AUTO_INCREMENT `code` is the value the pt_kcode
			// columns of playauto_prod, playauto_prod2, playauto_sale_m, playauto_ord_m and
			// playauto_usermapping point at, so this statement must run before any of them.
			query += "CREATE TABLE `playauto_key` (";
			query += " `code` INT NOT NULL AUTO_INCREMENT COMMENT '고유번호',";
			query += " `api_key` VARCHAR(100) NOT NULL DEFAULT '' COMMENT 'API키',";
			// Nullable, so a key row can exist without being tied to a workplace; api_key instead
			// defaults to an empty string and is never NULL.
			query += " `ocode` INT(11) NULL DEFAULT NULL COMMENT '사업장코드',";
			// Column comment: mapping method, 0 for per shopping mall and 1 for per orderer;
			// TINYINT with default 0, so new key rows map per mall unless told otherwise.
			query += " `maptype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '매핑방식(0:쇼핑몰별, 1:주문자별)',";
			query += " PRIMARY KEY (`code`)";
			query += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='플레이오토 API관리';";
			GVar.Db.ExecuteNonQuerySilent(query);

			query = "";
			// Adds both columns to the existing product table in one statement. Both are nullable
			// with a NULL default, so existing product rows need no value. The option code here is
			// VARCHAR(30) while playauto_prod2 stores the same kind of code in VARCHAR(50), so a
			// code of 31 to 50 characters fits the link table but not this column.
			query += "ALTER TABLE `product_m`";
			query += " ADD COLUMN `pt_pmcode` VARCHAR(50) NULL DEFAULT NULL COMMENT '플레이오토 마스터코드',";
			query += " ADD COLUMN `pt_pdcode` VARCHAR(30) NULL DEFAULT NULL COMMENT '플레이오토 옵션관리코드';";
			GVar.Db.ExecuteNonQuerySilent(query);
			//}}} 플레이오토 API키 설정

			//--- 플레이오토 상품 매핑 테이블 {{{
			query = "";
			// Links a local product (`pcode`) to a master code, product name and option name under
			// one key, with the remote prices copied alongside. Two foreign keys tie it to
			// playauto_key and product_m, so both tables must already exist.
			query += "CREATE TABLE `playauto_prod` (";
			query += " `pt_kcode` INT(11) NOT NULL COMMENT  '플레이오토 API키 고유번호',";
			query += " `pcode` INT(11) NOT NULL COMMENT  '상품코드',";
			query += " `pt_pmcode` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '플레이오토 마스터코드',";
			query += " `pt_pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '플레이오토 상품명',";
			query += " `pt_opname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '플레이오토 옵션명',";
			// Prices are DOUBLE with the string default '0', which MySQL converts to the number 0;
			// as floating point they can carry binary rounding, e.g. 0.1 + 0.2 is not stored as
			// exactly 0.3.
			query += " `pt_price` DOUBLE NOT NULL DEFAULT '0' COMMENT '판매가',";
			query += " `pt_costprice` DOUBLE NOT NULL DEFAULT '0' COMMENT '매입가',";
			query += " `pt_supprice` DOUBLE NOT NULL DEFAULT '0' COMMENT '공급가',";
			query += " `pt_strprice` DOUBLE NOT NULL DEFAULT '0' COMMENT '정가',";
			query += " `pt_optprice` DOUBLE NOT NULL DEFAULT '0' COMMENT '옵션가',";
			query += " `pt_tax_yn` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '플레이오토 과면세구분',";
			// DATETIME NOT NULL with no DEFAULT clause, so inserting code has to supply the
			// creation time itself, while data_updated below is filled by the server.
			query += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
			query += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
			// TIMESTAMP with DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP: set on insert
			// and refreshed by the server whenever an UPDATE actually changes the row.
			query += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
			query += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
			// Five-column key: one product under one key can hold several rows that differ in
			// master code, product name or option name. Example: key 1, product 10, master 'M1'
			// with options 'Red' and 'Blue' gives two rows; repeating 'Red' conflicts.
			query += " PRIMARY KEY (`pt_kcode`, `pcode`, `pt_pmcode`, `pt_pname`, `pt_opname`),";
			query += " INDEX `fk_plto_prod__pt_kcode` (`pt_kcode`),";
			// pcode is second in the primary key, so it gets its own index; InnoDB needs an index
			// that leads with a foreign key column, and this one serves the product_m constraint.
			query += " INDEX `fk_plto_prod__pcode` (`pcode`),";
			query += " INDEX `idx_plto_prod__pt_pmcode` (`pt_pmcode`),";
			query += " INDEX `idx_plto_prod__pt_pname` (`pt_pname`),";
			query += " INDEX `idx_plto_prod__pt_opname` (`pt_opname`),";
			// ON DELETE CASCADE: deleting a playauto_key row removes all its product links, and a
			// change to playauto_key.code is carried into pt_kcode.
			query += " CONSTRAINT `fk_plto_prod__pt_kcode` FOREIGN KEY (`pt_kcode`) REFERENCES `playauto_key` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
			// Deleting a product_m row likewise removes its links here, so no link can outlive its
			// product.
			query += " CONSTRAINT `fk_plto_prod__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
			query += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='플레이오토 상품 매핑 테이블';";
			GVar.Db.ExecuteNonQuerySilent(query);

			query = "";
			// Second product link table, the one the table comment ties to stock updates. It keeps
			// only the sale and option prices and has the same two cascading foreign keys as
			// playauto_prod.
			query += "CREATE TABLE `playauto_prod2` (";
			query += " `pt_kcode` INT(11) NOT NULL COMMENT  '플레이오토 API키 고유번호',";
			query += " `pcode` INT(11) NOT NULL COMMENT  '천년상품코드',";
			query += " `pt_pmcode` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '플레이오토 마스터코드',";
			// Nullable with an empty-string default: an insert that omits it stores '' while an
			// explicit NULL is still accepted; the name, option and price columns below follow the
			// same rule.
			query += " `pt_pdcode` VARCHAR(50) NULL DEFAULT '' COMMENT '플레이오토 옵션관리코드',";
			query += " `pt_pname` VARCHAR(100) NULL DEFAULT '' COMMENT '플레이오토 상품명',";
			query += " `pt_opname` VARCHAR(100) NULL DEFAULT '' COMMENT '플레이오토 옵션명',";
			query += " `pt_price` DOUBLE NULL DEFAULT '0' COMMENT '판매가',";
			query += " `pt_optprice` DOUBLE NULL DEFAULT '0' COMMENT '옵션가',";
			query += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
			query += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
			query += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
			query += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
			// Three-column key, unlike playauto_prod: option name is not part of it, so key 1,
			// product 10, master 'M1' can hold one row only, whatever its option name.
			query += " PRIMARY KEY (`pt_kcode`, `pcode`, `pt_pmcode`),";
			query += " INDEX `fk_plto_prod2__pt_kcode` (`pt_kcode`),";
			query += " INDEX `fk_plto_prod2__pcode` (`pcode`),";
			query += " INDEX `idx_plto_prod2__pt_pmcode` (`pt_pmcode`),";
			// Same cascade rules as playauto_prod; these constraint and index names carry the
			// prod2 suffix because MySQL constraint names must be unique within a database.
			query += " CONSTRAINT `fk_plto_prod2__pt_kcode` FOREIGN KEY (`pt_kcode`) REFERENCES `playauto_key` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
			query += " CONSTRAINT `fk_plto_prod2__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
			query += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='플레이오토 상품 및 재고수정용 매핑 테이블';";
			GVar.Db.ExecuteNonQuerySilent(query);
			//}}} 플레이오토 상품 매핑 테이블

			//--- 플레이오토 거래처 매핑 테이블 {{{
			query = "";
			// Maps a local customer (`ccode`) to a shopping mall code and mall account ID. It has
			// no key column, so these rows are shared across all keys, and deleting a customer
			// removes its mappings.
			query += "CREATE TABLE `playauto_cust` (";
			query += " `code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '고유번호',";
			query += " `ccode` INT(11) NOT NULL COMMENT '거래처코드',";
			// VARCHAR(10) with no foreign key to playauto_code, so any string up to 10 characters
			// is accepted; the mall codes seeded below into category 1 are four characters long.
			query += " `site_code` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '쇼핑몰코드',";
			query += " `site_id` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '쇼핑몰아이디',";
			query += " PRIMARY KEY (`code`),";
			query += " INDEX `fk_pt_cust__ccode` (`ccode`),";
			query += " INDEX `idx_pt_cust__memno` (`site_code`),";
			query += " INDEX `idx_pt_cust__memid` (`site_id`),";
			// Only ccode is constrained; site_code and site_id have plain indexes for lookup, and
			// nothing stops two rows with the same mall code and ID pointing at different
			// customers.
			query += " CONSTRAINT `fk_pt_cust__ccode` FOREIGN KEY (`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
			query += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='플레이오토 거래처 매핑 테이블';";
			GVar.Db.ExecuteNonQuerySilent(query);
			//}}} 플레이오토 거래처 매핑 테이블

			//--- 매출/주문 플레이오토 동기화 {{{
			query = "";
			// Links a local sales master (sale_m.midx) to a remote order number and order data DB
			// number under one key.
			query += "CREATE TABLE `playauto_sale_m` (";
			query += " `pt_kcode` INT(11) NOT NULL COMMENT '플레이오토 API키 고유번호',";
			query += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
			query += " `order_id` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '플레이오토 주문번호',";
			// VARCHAR(10) with an empty-string default; being part of the primary key, it can
			// never be NULL.
			query += " `dbnumber` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '주문자료 DB번호',";
			// All four columns form the key, so one sales master can link several remote orders
			// and one remote order can link several masters. Example: midx 500 with order_id 'X1'
			// and 'X2' gives two rows.
			query += " PRIMARY KEY (`pt_kcode`, `midx`, `order_id`, `dbnumber`),";
			query += " CONSTRAINT `fk_pt_sale_m__pt_kcode` FOREIGN KEY (`pt_kcode`) REFERENCES `playauto_key` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
			// No explicit index is declared for midx; InnoDB creates one on its own for the
			// foreign key, because midx is not the leading column of the primary key.
			query += " CONSTRAINT `fk_pt_sale_m__midx` FOREIGN KEY (`midx`) REFERENCES `sale_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE";
			query += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='매출 플레이오토 동기화';";
			GVar.Db.ExecuteNonQuerySilent(query);

			query = "";
			// Same layout as playauto_sale_m, but midx points at the order master table
			// sale_ord_m, so order and sales links are kept apart.
			query += "CREATE TABLE `playauto_ord_m` (";
			query += " `pt_kcode` INT(11) NOT NULL COMMENT '플레이오토 API키 고유번호',";
			query += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
			query += " `order_id` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '플레이오토 주문번호',";
			query += " `dbnumber` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '주문자료 DB번호',";
			query += " PRIMARY KEY (`pt_kcode`, `midx`, `order_id`, `dbnumber`),";
			query += " CONSTRAINT `fk_pt_ord_m__pt_kcode` FOREIGN KEY (`pt_kcode`) REFERENCES `playauto_key` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
			// Deleting an order master removes its link rows, as with sales.
			query += " CONSTRAINT `fk_pt_ord_m__midx` FOREIGN KEY (`midx`) REFERENCES `sale_ord_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE";
			query += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='주문 플레이오토 동기화';";
			GVar.Db.ExecuteNonQuerySilent(query);
			//}}} 매출/주문 플레이오토 동기화

			//--- 플레이오토 코드사전 테이블 {{{
			query = "";
			// Code dictionary shared by all the lookup lists seeded below; `cate_code` selects the
			// list and `code` the entry within it.
			query += "CREATE TABLE `playauto_code` (";
			query += " `cate_code` INT(11) NOT NULL COMMENT '카테고리 코드',";
			query += " `code` VARCHAR(50) NOT NULL COMMENT '코드',";
			query += " `name` VARCHAR(100) NOT NULL COMMENT '코드명',";
			query += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
			// Keyed on the pair, so the same code text may recur in different lists: '1' is stored
			// in categories 2, 3 and 7 without conflict.
			query += " PRIMARY KEY (`cate_code`, `code`)";
			query += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='플레이오토 코드사전';";
			GVar.Db.ExecuteNonQuerySilent(query);

			query = "";
			// All seven lists go in as one multi-row INSERT. Every tuple must end with a comma
			// except the very last, which ends with a semicolon, so adding or moving rows means
			// keeping that punctuation right. On InnoDB a duplicate (cate_code, code) pair, within
			// the list or against rows already in the table, fails the whole statement and none of
			// the rows stay.
			query += " INSERT INTO `playauto_code` (`cate_code`, `code`, `name`, `remarks`) ";
			query += " VALUES ";

			//--- 쇼핑몰코드
			query += " (1, 'A001', '옥션', '쇼핑몰'),";
			// Category 1, shopping mall codes: a letter and three digits, a display name, and the
			// remark '쇼핑몰' (shopping mall). The list is not in code order, with A093, A170 and
			// A538 at its end; the order of tuples in VALUES does not matter for the key.
			query += " (1, 'A002', '다날쏘시오', '쇼핑몰'),";
			query += " (1, 'A004', 'CJ온스타일', '쇼핑몰'),";
			query += " (1, 'A006', 'G마켓', '쇼핑몰'),";
			query += " (1, 'A008', '인터파크', '쇼핑몰'),";
			query += " (1, 'A010', '우마켓', '쇼핑몰'),";
			query += " (1, 'A011', 'GS이숍', '쇼핑몰'),";
			query += " (1, 'A012', 'LOTTE닷컴', '쇼핑몰'),";
			query += " (1, 'A017', 'AK몰', '쇼핑몰'),";
			query += " (1, 'A024', 'WIZWID', '쇼핑몰'),";
			query += " (1, 'A027', '인터파크-오픈마켓', '쇼핑몰'),";
			query += " (1, 'A032', 'SSG(통합)', '쇼핑몰'),";
			query += " (1, 'A033', '지그재그-포스티', '쇼핑몰'),";
			query += " (1, 'A064', 'SK스토아', '쇼핑몰'),";
			query += " (1, 'A065', '아이스타일', '쇼핑몰'),";
			query += " (1, 'A076', 'SSG 오픈마켓', '쇼핑몰'),";
			query += " (1, 'A077', '스마트스토어', '쇼핑몰'),";
			query += " (1, 'A083', '신세계몰(SSG)', '쇼핑몰'),";
			query += " (1, 'A084', '이마트몰(SSG)', '쇼핑몰'),";
			query += " (1, 'A085', '신세계백화점(SSG)', '쇼핑몰'),";
			query += " (1, 'A088', '쇼핑멸치', '쇼핑몰'),";
			query += " (1, 'A089', '쇼핑멸치(공급가)', '쇼핑몰'),";
			query += " (1, 'A100', '롯데아이몰', '쇼핑몰'),";
			query += " (1, 'A109', '하프클럽(신)', '쇼핑몰'),";
			query += " (1, 'A112', '11번가', '쇼핑몰'),";
			query += " (1, 'A113', '11번가(단일)', '쇼핑몰'),";
			query += " (1, 'A114', '까사미아', '쇼핑몰'),";
			query += " (1, 'A118', '농수산쇼핑몰(신)', '쇼핑몰'),";
			query += " (1, 'A124', '한샘몰', '쇼핑몰'),";
			query += " (1, 'A126', '미니샵', '쇼핑몰'),";
			query += " (1, 'A129', '위메프2.0(딜)', '쇼핑몰'),";
			query += " (1, 'A131', '현대H몰', '쇼핑몰'),";
			query += " (1, 'A132', '현대H몰(백화점)', '쇼핑몰'),";
			query += " (1, 'A133', '더현대', '쇼핑몰'),";
			query += " (1, 'A134', '현대리바트몰', '쇼핑몰'),";
			query += " (1, 'A135', '홈플러스(new)', '쇼핑몰'),";
			query += " (1, 'A137', '컴퓨존', '쇼핑몰'),";
			query += " (1, 'A140', '홈쇼핑모아', '쇼핑몰'),";
			query += " (1, 'A150', '전자랜드', '쇼핑몰'),";
			query += " (1, 'A160', '셀링콕', '쇼핑몰'),";
			query += " (1, 'A400', '에이블리', '쇼핑몰'),";
			query += " (1, 'A522', '옥션2.0', '쇼핑몰'),";
			query += " (1, 'A523', 'G마켓2.0', '쇼핑몰'),";
			query += " (1, 'A524', '롯데ON', '쇼핑몰'),";
			query += " (1, 'A525', 'LF몰', '쇼핑몰'),";
			query += " (1, 'A526', '셀러허브', '쇼핑몰'),";
			query += " (1, 'A527', '도매의신', '쇼핑몰'),";
			query += " (1, 'A528', '패션플러스(API)', '쇼핑몰'),";
			query += " (1, 'A529', '글로벌', '쇼핑몰'),";
			query += " (1, 'A530', '할인중독-공구마켓-심쿵할인', '쇼핑몰'),";
			query += " (1, 'A532', '롯데묘미', '쇼핑몰'),";
			query += " (1, 'A555', '롯데백화점(신)', '쇼핑몰'),";
			query += " (1, 'A777', 'EMP벤더', '쇼핑몰'),";
			query += " (1, 'B001', '이마트 트레이더스몰', '쇼핑몰'),";
			query += " (1, 'B004', '카사', '쇼핑몰'),";
			query += " (1, 'B005', '아임웹', '쇼핑몰'),";
			query += " (1, 'B007', '패션플러스', '쇼핑몰'),";
			query += " (1, 'B008', '하프클럽', '쇼핑몰'),";
			query += " (1, 'B009', '롯데백화점', '쇼핑몰'),";
			query += " (1, 'B011', '보리보리', '쇼핑몰'),";
			query += " (1, 'B041', '텐바이텐', '쇼핑몰'),";
			query += " (1, 'B046', 'YES24', '쇼핑몰'),";
			query += " (1, 'B048', '1300K', '쇼핑몰'),";
			query += " (1, 'B051', '바보사랑', '쇼핑몰'),";
			query += " (1, 'B083', '카페24', '쇼핑몰'),";
			query += " (1, 'B087', 'sbs골프닷컴', '쇼핑몰'),";
			query += " (1, 'B118', '메이크샵', '쇼핑몰'),";
			query += " (1, 'B325', '이지웰몰(신)', '쇼핑몰'),";
			query += " (1, 'B378', '쿠팡(신)', '쇼핑몰'),";
			query += " (1, 'B394', '갤러리아', '쇼핑몰'),";
			query += " (1, 'B430', '위메프(신)', '쇼핑몰'),";
			query += " (1, 'B502', '홈플러스', '쇼핑몰'),";
			query += " (1, 'B506', '2001아울렛', '쇼핑몰'),";
			query += " (1, 'B509', '웰스토리몰(신)', '쇼핑몰'),";
			query += " (1, 'B513', '베네피아', '쇼핑몰'),";
			query += " (1, 'B569', 'skinrx', '쇼핑몰'),";
			query += " (1, 'B572', '골핑(B2C)', '쇼핑몰'),";
			query += " (1, 'B579', '72TIME', '쇼핑몰'),";
			query += " (1, 'B591', '인터파크-비즈마켓', '쇼핑몰'),";
			query += " (1, 'B594', 'W쇼핑', '쇼핑몰'),";
			query += " (1, 'B599', '인터파크-도서', '쇼핑몰'),";
			query += " (1, 'B608', 'AK몰(백화점)', '쇼핑몰'),";
			query += " (1, 'B609', '다이소몰', '쇼핑몰'),";
			query += " (1, 'B612', '롯데마트', '쇼핑몰'),";
			query += " (1, 'B614', '홈앤쇼핑', '쇼핑몰'),";
			query += " (1, 'B615', '엔조이뉴욕', '쇼핑몰'),";
			query += " (1, 'B616', '카페24(신)', '쇼핑몰'),";
			query += " (1, 'B617', '오가게(신)', '쇼핑몰'),";
			query += " (1, 'B661', '이랜드몰', '쇼핑몰'),";
			query += " (1, 'B662', '이랜드몰-관리자', '쇼핑몰'),";
			query += " (1, 'B666', '무신사', '쇼핑몰'),";
			query += " (1, 'B667', '롯데백화점 파트너 포탈', '쇼핑몰'),";
			query += " (1, 'B668', '도매창고', '쇼핑몰'),";
			query += " (1, 'B669', '머스트잇', '쇼핑몰'),";
			query += " (1, 'B679', '인터파크-도서(MD)', '쇼핑몰'),";
			query += " (1, 'B682', '브리치', '쇼핑몰'),";
			query += " (1, 'B683', '식스샵', '쇼핑몰'),";
			query += " (1, 'B684', '동원몰', '쇼핑몰'),";
			query += " (1, 'B685', '공영홈쇼핑', '쇼핑몰'),";
			query += " (1, 'B687', '우먼스톡', '쇼핑몰'),";
			query += " (1, 'B688', '카카오 톡스토어', '쇼핑몰'),";
			query += " (1, 'B690', 'K쇼핑', '쇼핑몰'),";
			query += " (1, 'B691', '고도몰5', '쇼핑몰'),";
			query += " (1, 'B692', 'MEMEBOX', '쇼핑몰'),";
			query += " (1, 'B693', '도매꾹(신)', '쇼핑몰'),";
			query += " (1, 'B694', '교보문고 핫트랙스', '쇼핑몰'),";
			query += " (1, 'B696', '하이마트', '쇼핑몰'),";
			query += " (1, 'B700', '카카오선물하기', '쇼핑몰'),";
			query += " (1, 'B702', 'MakeFG', '쇼핑몰'),";
			query += " (1, 'B703', '문고리닷컴', '쇼핑몰'),";
			query += " (1, 'B707', '네이버페이', '쇼핑몰'),";
			query += " (1, 'B708', '롯데영플라자(la닷컴)', '쇼핑몰'),";
			query += " (1, 'B719', '위메프2.0', '쇼핑몰'),";
			query += " (1, 'B720', '스포츠매니아', '쇼핑몰'),";
			query += " (1, 'B722', '바이이즈', '쇼핑몰'),";
			query += " (1, 'B726', '스룩페이', '쇼핑몰'),";
			query += " (1, 'B727', '블로그페이', '쇼핑몰'),";
			query += " (1, 'B730', '오너클랜', '쇼핑몰'),";
			query += " (1, 'B733', 'PLAYER', '쇼핑몰'),";
			query += " (1, 'B771', '제로투세븐', '쇼핑몰'),";
			query += " (1, 'B837', '지트리트', '쇼핑몰'),";
			query += " (1, 'B845', '가방팝', '쇼핑몰'),";
			query += " (1, 'B878', '신세계TV쇼핑', '쇼핑몰'),";
			query += " (1, 'B880', '펀앤쇼핑', '쇼핑몰'),";
			query += " (1, 'B888', '후추통', '쇼핑몰'),";
			query += " (1, 'B917', '고도몰', '쇼핑몰'),";
			query += " (1, 'B924', '펀샵', '쇼핑몰'),";
			query += " (1, 'B953', '아트박스', '쇼핑몰'),";
			query += " (1, 'B956', '티몬', '쇼핑몰'),";
			query += " (1, 'B957', 'Wconcept', '쇼핑몰'),";
			query += " (1, 'B959', '오늘의집', '쇼핑몰'),";
			query += " (1, 'C003', 'Qoo10(sg)', '쇼핑몰'),";
			query += " (1, 'C005', 'ensogo', '쇼핑몰'),";
			query += " (1, 'C010', 'Qoo10(jp)', '쇼핑몰'),";
			query += " (1, 'C259', '찬공지테스트', '쇼핑몰'),";
			query += " (1, 'C276', '더현대_패션하우스', '쇼핑몰'),";
			query += " (1, 'C302', '원더쇼핑', '쇼핑몰'),";
			query += " (1, 'L001', '리더스클럽', '쇼핑몰'),";
			query += " (1, 'L002', '플라시스템', '쇼핑몰'),";
			query += " (1, 'A093', 'AliExpress', '쇼핑몰'),";
			query += " (1, 'A170', '배민상회', '쇼핑몰'),";
			query += " (1, 'A538', '토스 쇼핑', '쇼핑몰'),";
			//}}} 쇼핑몰코드

			//--- 주문상태코드
			query += " (2, '1', '신규주문', '주문상태'),";
			// Category 2, order status codes '1' to '15'. The code column is VARCHAR, so sorting
			// it as text gives '1', '10', '11' … '15', '2'; numeric order needs a cast.
			query += " (2, '2', '송장출력', '주문상태'),";
			query += " (2, '3', '송장입력', '주문상태'),";
			query += " (2, '4', '출고', '주문상태'),";
			query += " (2, '5', '배송중', '주문상태'),";
			query += " (2, '6', '수취확인', '주문상태'),";
			query += " (2, '7', '정산완료', '주문상태'),";
			query += " (2, '8', '주문확인', '주문상태'),";
			query += " (2, '9', '취소', '주문상태'),";
			query += " (2, '10', '취소마감', '주문상태'),";
			query += " (2, '11', '반품요청', '주문상태'),";
			query += " (2, '12', '반품마감', '주문상태'),";
			query += " (2, '13', '교환요청', '주문상태'),";
			query += " (2, '14', '교환마감', '주문상태'),";
			query += " (2, '15', '보류', '주문상태'),";
			// Category 3, 2.0 order statuses '1' to '25'. cate_code is written here as the string
			// '3' while the lists above use bare numbers; MySQL converts it for the INT column, so
			// the stored value is the same 3.
			query += " ('3', '1', '결제완료', '주문상태2.0'),";
			query += " ('3', '2', '신규주문', '주문상태2.0'),";
			query += " ('3', '3', '출고대기', '주문상태2.0'),";
			query += " ('3', '4', '출고보류', '주문상태2.0'),";
			query += " ('3', '5', '운송장출력', '주문상태2.0'),";
			query += " ('3', '6', '출고완료', '주문상태2.0'),";
			query += " ('3', '7', '배송중', '주문상태2.0'),";
			query += " ('3', '8', '배송완료', '주문상태2.0'),";
			query += " ('3', '9', '구매결정', '주문상태2.0'),";
			query += " ('3', '10', '취소요청', '주문상태2.0'),";
			query += " ('3', '11', '취소완료', '주문상태2.0'),";
			query += " ('3', '12', '반품요청', '주문상태2.0'),";
			query += " ('3', '13', '반품접수', '주문상태2.0'),";
			query += " ('3', '14', '반품교환요청', '주문상태2.0'),";
			query += " ('3', '15', '반품회수완료', '주문상태2.0'),";
			query += " ('3', '16', '반품완료', '주문상태2.0'),";
			query += " ('3', '17', '교환요청', '주문상태2.0'),";
			query += " ('3', '18', '교환접수', '주문상태2.0'),";
			query += " ('3', '19', '교환완료', '주문상태2.0'),";
			query += " ('3', '20', '교환회수완료', '주문상태2.0'),";
			query += " ('3', '21', '맞교환요청', '주문상태2.0'),";
			query += " ('3', '22', '맞교환완료', '주문상태2.0'),";
			query += " ('3', '23', '주문재확인', '주문상태2.0'),";
			query += " ('3', '24', '주문보류', '주문상태2.0'),";
			query += " ('3', '25', '판매완료', '주문상태2.0'),";
			//}}} 주문상태코드

			//--- 원산지대분류
			query += " (4, 'A0000', '국내', '원산지_대분류'),";
			// Category 4, origin top level: 'A0000', 'B0000' and 'Z0000'. Across categories 4 to 6
			// the codes follow one visible pattern: a letter for the top level, two digits for the
			// middle level, two for the bottom, e.g. 'A0101' sits under 'A0100', which sits under
			// 'A0000'.
			query += " (4, 'B0000', '해외', '원산지_대분류'),";
			query += " (4, 'Z0000', '기타', '원산지_대분류'),";
			//}}} 원산지대분류

			//--- 원산지중분류
			query += " (5, 'A0100', '강원', '원산지_중분류'),";
			// Category 5, origin middle level: A01 to A17 under 'A0000', B01 to B06 under 'B0000';
			// the last two digits are always 00. 'Z0000' has no entries below it in this list.
			query += " (5, 'A0200', '경기', '원산지_중분류'),";
			query += " (5, 'A0300', '경남', '원산지_중분류'),";
			query += " (5, 'A0400', '경북', '원산지_중분류'),";
			query += " (5, 'A0500', '광주', '원산지_중분류'),";
			query += " (5, 'A0600', '대구', '원산지_중분류'),";
			query += " (5, 'A0700', '대전', '원산지_중분류'),";
			query += " (5, 'A0800', '부산', '원산지_중분류'),";
			query += " (5, 'A0900', '서울', '원산지_중분류'),";
			query += " (5, 'A1000', '울산', '원산지_중분류'),";
			query += " (5, 'A1100', '인천', '원산지_중분류'),";
			query += " (5, 'A1200', '전남', '원산지_중분류'),";
			query += " (5, 'A1300', '전북', '원산지_중분류'),";
			query += " (5, 'A1400', '제주', '원산지_중분류'),";
			query += " (5, 'A1500', '충남', '원산지_중분류'),";
			query += " (5, 'A1600', '충북', '원산지_중분류'),";
			query += " (5, 'A1700', '세종', '원산지_중분류'),";
			query += " (5, 'B0100', '아시아', '원산지_중분류'),";
			query += " (5, 'B0200', '아프리카', '원산지_중분류'),";
			query += " (5, 'B0300', '유럽', '원산지_중분류'),";
			query += " (5, 'B0400', '북아메리카', '원산지_중분류'),";
			query += " (5, 'B0500', '남아메리카', '원산지_중분류'),";
			query += " (5, 'B0600', '오세아니아', '원산지_중분류'),";
			//}}} 원산지중분류

			//--- 원산지소분류
			query += " (6, 'A0101', '강릉시', '원산지_소분류'),";
			// Category 6, origin bottom level. Names repeat under different parents, e.g. '고성군' as
			// A0102 and A0303, and '남구', '동구', '서구', '중구' several times, so a lookup by name alone
			// can return several rows; the code is the only unique handle.
			query += " (6, 'A0102', '고성군', '원산지_소분류'),";
			query += " (6, 'A0103', '동해시', '원산지_소분류'),";
			query += " (6, 'A0104', '삼척시', '원산지_소분류'),";
			query += " (6, 'A0105', '속초시', '원산지_소분류'),";
			query += " (6, 'A0106', '양구군', '원산지_소분류'),";
			query += " (6, 'A0107', '양양군', '원산지_소분류'),";
			query += " (6, 'A0108', '영월군', '원산지_소분류'),";
			query += " (6, 'A0109', '원주시', '원산지_소분류'),";
			query += " (6, 'A0110', '인제군', '원산지_소분류'),";
			query += " (6, 'A0111', '정선군', '원산지_소분류'),";
			query += " (6, 'A0112', '철원군', '원산지_소분류'),";
			query += " (6, 'A0113', '춘천시', '원산지_소분류'),";
			query += " (6, 'A0114', '태백시', '원산지_소분류'),";
			query += " (6, 'A0115', '평창군', '원산지_소분류'),";
			query += " (6, 'A0116', '홍천군', '원산지_소분류'),";
			query += " (6, 'A0117', '화천군', '원산지_소분류'),";
			query += " (6, 'A0118', '횡성군', '원산지_소분류'),";
			query += " (6, 'A0201', '가평군', '원산지_소분류'),";
			query += " (6, 'A0202', '고양시', '원산지_소분류'),";
			query += " (6, 'A0203', '과천시', '원산지_소분류'),";
			query += " (6, 'A0204', '광명시', '원산지_소분류'),";
			query += " (6, 'A0205', '구리시', '원산지_소분류'),";
			query += " (6, 'A0206', '군포시', '원산지_소분류'),";
			query += " (6, 'A0207', '김포시', '원산지_소분류'),";
			query += " (6, 'A0208', '남양주시', '원산지_소분류'),";
			query += " (6, 'A0209', '동두천시', '원산지_소분류'),";
			query += " (6, 'A0210', '부천시', '원산지_소분류'),";
			query += " (6, 'A0211', '성남시', '원산지_소분류'),";
			query += " (6, 'A0212', '수원시', '원산지_소분류'),";
			query += " (6, 'A0213', '시흥시', '원산지_소분류'),";
			query += " (6, 'A0214', '안산시', '원산지_소분류'),";
			query += " (6, 'A0215', '안성시', '원산지_소분류'),";
			query += " (6, 'A0216', '안양시', '원산지_소분류'),";
			query += " (6, 'A0217', '양주시', '원산지_소분류'),";
			query += " (6, 'A0218', '양평군', '원산지_소분류'),";
			query += " (6, 'A0219', '여주군', '원산지_소분류'),";
			query += " (6, 'A0220', '연천군', '원산지_소분류'),";
			query += " (6, 'A0221', '오산시', '원산지_소분류'),";
			query += " (6, 'A0222', '용인시', '원산지_소분류'),";
			query += " (6, 'A0223', '의왕시', '원산지_소분류'),";
			query += " (6, 'A0224', '의정부시', '원산지_소분류'),";
			query += " (6, 'A0225', '이천시', '원산지_소분류'),";
			query += " (6, 'A0226', '파주시', '원산지_소분류'),";
			query += " (6, 'A0227', '평택시', '원산지_소분류'),";
			query += " (6, 'A0228', '포천시', '원산지_소분류'),";
			query += " (6, 'A0229', '하남시', '원산지_소분류'),";
			query += " (6, 'A0230', '화성시', '원산지_소분류'),";
			query += " (6, 'A0301', '거제시', '원산지_소분류'),";
			query += " (6, 'A0302', '거창군', '원산지_소분류'),";
			query += " (6, 'A0303', '고성군', '원산지_소분류'),";
			query += " (6, 'A0304', '김해시', '원산지_소분류'),";
			query += " (6, 'A0305', '남해군', '원산지_소분류'),";
			query += " (6, 'A0306', '마산시', '원산지_소분류'),";
			query += " (6, 'A0307', '밀양시', '원산지_소분류'),";
			query += " (6, 'A0308', '사천시', '원산지_소분류'),";
			query += " (6, 'A0309', '산청군', '원산지_소분류'),";
			query += " (6, 'A0310', '양산시', '원산지_소분류'),";
			query += " (6, 'A0311', '의령군', '원산지_소분류'),";
			query += " (6, 'A0312', '진주시', '원산지_소분류'),";
			query += " (6, 'A0313', '진해시', '원산지_소분류'),";
			query += " (6, 'A0314', '창녕군', '원산지_소분류'),";
			query += " (6, 'A0315', '창원시', '원산지_소분류'),";
			query += " (6, 'A0316', '통영시', '원산지_소분류'),";
			query += " (6, 'A0317', '하동군', '원산지_소분류'),";
			query += " (6, 'A0318', '함안군', '원산지_소분류'),";
			// The numbering within one middle level does not always start at 01: the entries under
			// A0600 begin at A0606, so code gaps carry no meaning and must not be used to count
			// entries.
			query += " (6, 'A0319', '함양군', '원산지_소분류'),";
			query += " (6, 'A0320', '합천군', '원산지_소분류'),";
			query += " (6, 'A0401', '경산시', '원산지_소분류'),";
			query += " (6, 'A0402', '경주시', '원산지_소분류'),";
			query += " (6, 'A0403', '고령군', '원산지_소분류'),";
			query += " (6, 'A0404', '구미시', '원산지_소분류'),";
			query += " (6, 'A0405', '군위군', '원산지_소분류'),";
			query += " (6, 'A0406', '김천시', '원산지_소분류'),";
			query += " (6, 'A0407', '문경시', '원산지_소분류'),";
			query += " (6, 'A0408', '봉화군', '원산지_소분류'),";
			query += " (6, 'A0409', '상주시', '원산지_소분류'),";
			query += " (6, 'A0410', '성주군', '원산지_소분류'),";
			query += " (6, 'A0411', '안동시', '원산지_소분류'),";
			query += " (6, 'A0412', '영덕군', '원산지_소분류'),";
			query += " (6, 'A0413', '영양군', '원산지_소분류'),";
			query += " (6, 'A0414', '영주시', '원산지_소분류'),";
			query += " (6, 'A0415', '영천시', '원산지_소분류'),";
			query += " (6, 'A0416', '예천군', '원산지_소분류'),";
			query += " (6, 'A0417', '울릉군', '원산지_소분류'),";
			query += " (6, 'A0418', '울진군', '원산지_소분류'),";
			query += " (6, 'A0419', '의성군', '원산지_소분류'),";
			query += " (6, 'A0420', '청도군', '원산지_소분류'),";
			query += " (6, 'A0421', '청송군', '원산지_소분류'),";
			query += " (6, 'A0422', '칠곡군', '원산지_소분류'),";
			query += " (6, 'A0423', '포항시', '원산지_소분류'),";
			query += " (6, 'A0501', '광산구', '원산지_소분류'),";
			query += " (6, 'A0502', '남구', '원산지_소분류'),";
			query += " (6, 'A0503', '동구', '원산지_소분류'),";
			query += " (6, 'A0504', '북구', '원산지_소분류'),";
			query += " (6, 'A0505', '서구', '원산지_소분류'),";
			query += " (6, 'A0606', '남구', '원산지_소분류'),";
			query += " (6, 'A0607', '달서구', '원산지_소분류'),";
			query += " (6, 'A0608', '달성군', '원산지_소분류'),";
			query += " (6, 'A0609', '동구', '원산지_소분류'),";
			query += " (6, 'A0610', '북구', '원산지_소분류'),";
			query += " (6, 'A0611', '서구', '원산지_소분류'),";
			query += " (6, 'A0612', '수성구', '원산지_소분류'),";
			query += " (6, 'A0613', '중구', '원산지_소분류'),";
			query += " (6, 'A0701', '대덕구', '원산지_소분류'),";
			query += " (6, 'A0702', '동구', '원산지_소분류'),";
			query += " (6, 'A0703', '서구', '원산지_소분류'),";
			query += " (6, 'A0704', '유성구', '원산지_소분류'),";
			query += " (6, 'A0705', '중구', '원산지_소분류'),";
			query += " (6, 'A0801', '강서구', '원산지_소분류'),";
			query += " (6, 'A0802', '금정구', '원산지_소분류'),";
			query += " (6, 'A0803', '기장군', '원산지_소분류'),";
			query += " (6, 'A0804', '남구', '원산지_소분류'),";
			query += " (6, 'A0805', '동구', '원산지_소분류'),";
			query += " (6, 'A0806', '동래구', '원산지_소분류'),";
			query += " (6, 'A0807', '부산진구', '원산지_소분류'),";
			query += " (6, 'A0808', '북구', '원산지_소분류'),";
			query += " (6, 'A0809', '사상구', '원산지_소분류'),";
			query += " (6, 'A0810', '사하구', '원산지_소분류'),";
			query += " (6, 'A0811', '서구', '원산지_소분류'),";
			query += " (6, 'A0812', '수영구', '원산지_소분류'),";
			query += " (6, 'A0813', '연제구', '원산지_소분류'),";
			query += " (6, 'A0814', '영도구', '원산지_소분류'),";
			query += " (6, 'A0815', '중구', '원산지_소분류'),";
			query += " (6, 'A0816', '해운대구', '원산지_소분류'),";
			query += " (6, 'A0901', '강남구', '원산지_소분류'),";
			query += " (6, 'A0902', '강동구', '원산지_소분류'),";
			query += " (6, 'A0903', '강북구', '원산지_소분류'),";
			query += " (6, 'A0904', '강서구', '원산지_소분류'),";
			query += " (6, 'A0905', '관악구', '원산지_소분류'),";
			query += " (6, 'A0906', '광진구', '원산지_소분류'),";
			query += " (6, 'A0907', '구로구', '원산지_소분류'),";
			query += " (6, 'A0908', '금천구', '원산지_소분류'),";
			query += " (6, 'A0909', '노원구', '원산지_소분류'),";
			query += " (6, 'A0910', '도봉구', '원산지_소분류'),";
			query += " (6, 'A0911', '동대문구', '원산지_소분류'),";
			query += " (6, 'A0912', '동작구', '원산지_소분류'),";
			query += " (6, 'A0913', '마포구', '원산지_소분류'),";
			query += " (6, 'A0914', '서대문구', '원산지_소분류'),";
			query += " (6, 'A0915', '서초구', '원산지_소분류'),";
			query += " (6, 'A0916', '성동구', '원산지_소분류'),";
			query += " (6, 'A0917', '성북구', '원산지_소분류'),";
			query += " (6, 'A0918', '송파구', '원산지_소분류'),";
			query += " (6, 'A0919', '양천구', '원산지_소분류'),";
			query += " (6, 'A0920', '영등포구', '원산지_소분류'),";
			query += " (6, 'A0921', '용산구', '원산지_소분류'),";
			query += " (6, 'A0922', '은평구', '원산지_소분류'),";
			query += " (6, 'A0923', '종로구', '원산지_소분류'),";
			query += " (6, 'A0924', '중구', '원산지_소분류'),";
			query += " (6, 'A0925', '중랑구', '원산지_소분류'),";
			query += " (6, 'A1001', '남구', '원산지_소분류'),";
			query += " (6, 'A1002', '동구', '원산지_소분류'),";
			query += " (6, 'A1003', '북구', '원산지_소분류'),";
			query += " (6, 'A1004', '울주군', '원산지_소분류'),";
			query += " (6, 'A1005', '중구', '원산지_소분류'),";
			query += " (6, 'A1101', '강화군', '원산지_소분류'),";
			query += " (6, 'A1102', '계양구', '원산지_소분류'),";
			query += " (6, 'A1103', '남구', '원산지_소분류'),";
			query += " (6, 'A1104', '남동구', '원산지_소분류'),";
			query += " (6, 'A1105', '동구', '원산지_소분류'),";
			query += " (6, 'A1106', '부평구', '원산지_소분류'),";
			query += " (6, 'A1107', '서구', '원산지_소분류'),";
			query += " (6, 'A1108', '연수구', '원산지_소분류'),";
			query += " (6, 'A1109', '옹진군', '원산지_소분류'),";
			query += " (6, 'A1110', '중구', '원산지_소분류'),";
			query += " (6, 'A1201', '강진군', '원산지_소분류'),";
			query += " (6, 'A1202', '고흥군', '원산지_소분류'),";
			query += " (6, 'A1203', '곡성군', '원산지_소분류'),";
			query += " (6, 'A1204', '광양시', '원산지_소분류'),";
			query += " (6, 'A1205', '구례군', '원산지_소분류'),";
			query += " (6, 'A1206', '나주시', '원산지_소분류'),";
			query += " (6, 'A1207', '담양군', '원산지_소분류'),";
			query += " (6, 'A1208', '목포시', '원산지_소분류'),";
			query += " (6, 'A1209', '무안군', '원산지_소분류'),";
			query += " (6, 'A1210', '보성군', '원산지_소분류'),";
			query += " (6, 'A1211', '순천시', '원산지_소분류'),";
			query += " (6, 'A1212', '신안군', '원산지_소분류'),";
			query += " (6, 'A1213', '여수시', '원산지_소분류'),";
			query += " (6, 'A1214', '영광군', '원산지_소분류'),";
			query += " (6, 'A1215', '영암군', '원산지_소분류'),";
			query += " (6, 'A1216', '완도군', '원산지_소분류'),";
			query += " (6, 'A1217', '장성군', '원산지_소분류'),";
			query += " (6, 'A1218', '장흥군', '원산지_소분류'),";
			query += " (6, 'A1219', '진도군', '원산지_소분류'),";
			query += " (6, 'A1220', '함평군', '원산지_소분류'),";
			query += " (6, 'A1221', '해남군', '원산지_소분류'),";
			query += " (6, 'A1222', '화순군', '원산지_소분류'),";
			query += " (6, 'A1301', '고창군', '원산지_소분류'),";
			query += " (6, 'A1302', '군산시', '원산지_소분류'),";
			query += " (6, 'A1303', '김제시', '원산지_소분류'),";
			query += " (6, 'A1304', '남원시', '원산지_소분류'),";
			query += " (6, 'A1305', '무주군', '원산지_소분류'),";
			query += " (6, 'A1306', '부안군', '원산지_소분류'),";
			query += " (6, 'A1307', '순창군', '원산지_소분류'),";
			query += " (6, 'A1308', '완주군', '원산지_소분류'),";
			query += " (6, 'A1309', '익산시', '원산지_소분류'),";
			query += " (6, 'A1310', '임실군', '원산지_소분류'),";
			query += " (6, 'A1311', '장수군', '원산지_소분류'),";
			query += " (6, 'A1312', '전주시', '원산지_소분류'),";
			query += " (6, 'A1313', '정읍시', '원산지_소분류'),";
			query += " (6, 'A1314', '진안군', '원산지_소분류'),";
			query += " (6, 'A1401', '서귀포시', '원산지_소분류'),";
			query += " (6, 'A1402', '제주시', '원산지_소분류'),";
			query += " (6, 'A1501', '계룡시', '원산지_소분류'),";
			query += " (6, 'A1502', '공주시', '원산지_소분류'),";
			query += " (6, 'A1503', '금산군', '원산지_소분류'),";
			query += " (6, 'A1504', '논산시', '원산지_소분류'),";
			query += " (6, 'A1505', '당진군', '원산지_소분류'),";
			query += " (6, 'A1506', '보령시', '원산지_소분류'),";
			query += " (6, 'A1507', '부여군', '원산지_소분류'),";
			query += " (6, 'A1508', '서산시', '원산지_소분류'),";
			query += " (6, 'A1509', '서천군', '원산지_소분류'),";
			query += " (6, 'A1510', '아산시', '원산지_소분류'),";
			query += " (6, 'A1511', '연기군', '원산지_소분류'),";
			query += " (6, 'A1512', '예산군', '원산지_소분류'),";
			query += " (6, 'A1513', '천안시', '원산지_소분류'),";
			query += " (6, 'A1514', '청양군', '원산지_소분류'),";
			query += " (6, 'A1515', '태안군', '원산지_소분류'),";
			query += " (6, 'A1516', '홍성군', '원산지_소분류'),";
			query += " (6, 'A1601', '괴산군', '원산지_소분류'),";
			query += " (6, 'A1602', '단양군', '원산지_소분류'),";
			query += " (6, 'A1603', '보은군', '원산지_소분류'),";
			query += " (6, 'A1604', '영동군', '원산지_소분류'),";
			query += " (6, 'A1605', '옥천군', '원산지_소분류'),";
			query += " (6, 'A1606', '음성군', '원산지_소분류'),";
			query += " (6, 'A1607', '제천시', '원산지_소분류'),";
			query += " (6, 'A1608', '증평군', '원산지_소분류'),";
			query += " (6, 'A1609', '진천군', '원산지_소분류'),";
			query += " (6, 'A1610', '청원군', '원산지_소분류'),";
			query += " (6, 'A1611', '청주시', '원산지_소분류'),";
			query += " (6, 'A1612', '충주시', '원산지_소분류'),";
			// Under A1700 the bottom level lists smaller areas of that one region; the parent is
			// still read from the first three characters, A17.
			query += " (6, 'A1701', '세종', '원산지_소분류'),";
			query += " (6, 'A1702', '조치원읍', '원산지_소분류'),";
			query += " (6, 'A1703', '금남면', '원산지_소분류'),";
			query += " (6, 'A1704', '부강면', '원산지_소분류'),";
			query += " (6, 'A1705', '소정면', '원산지_소분류'),";
			query += " (6, 'A1706', '연기면', '원산지_소분류'),";
			query += " (6, 'A1707', '연동면', '원산지_소분류'),";
			query += " (6, 'A1708', '연서면', '원산지_소분류'),";
			query += " (6, 'A1709', '장군면', '원산지_소분류'),";
			query += " (6, 'A1710', '전동면', '원산지_소분류'),";
			query += " (6, 'A1711', '전의면', '원산지_소분류'),";
			query += " (6, 'A1712', '고운동', '원산지_소분류'),";
			query += " (6, 'A1713', '도담동', '원산지_소분류'),";
			query += " (6, 'A1714', '보람동', '원산지_소분류'),";
			query += " (6, 'A1715', '새롬동', '원산지_소분류'),";
			query += " (6, 'A1716', '아름동', '원산지_소분류'),";
			query += " (6, 'A1717', '종촌동', '원산지_소분류'),";
			query += " (6, 'A1718', '한솔동', '원산지_소분류'),";
			query += " (6, 'B0101', '그루지야', '원산지_소분류'),";
			// From here the bottom level lists countries by continent: B01xx under B0100, B02xx
			// under B0200, and so on to B06xx under B0600.
			query += " (6, 'B0102', '네팔', '원산지_소분류'),";
			query += " (6, 'B0103', '동티모르', '원산지_소분류'),";
			query += " (6, 'B0104', '라오스', '원산지_소분류'),";
			query += " (6, 'B0105', '레바논', '원산지_소분류'),";
			query += " (6, 'B0106', '말레이시아', '원산지_소분류'),";
			query += " (6, 'B0107', '몰디브', '원산지_소분류'),";
			query += " (6, 'B0108', '몽골', '원산지_소분류'),";
			query += " (6, 'B0109', '미얀마', '원산지_소분류'),";
			query += " (6, 'B0110', '바레인', '원산지_소분류'),";
			query += " (6, 'B0111', '방글라데시', '원산지_소분류'),";
			query += " (6, 'B0112', '베트남', '원산지_소분류'),";
			query += " (6, 'B0113', '부탄', '원산지_소분류'),";
			query += " (6, 'B0114', '브루나이', '원산지_소분류'),";
			query += " (6, 'B0115', '사우디아라비아', '원산지_소분류'),";
			query += " (6, 'B0116', '스리랑카', '원산지_소분류'),";
			query += " (6, 'B0117', '시리아', '원산지_소분류'),";
			query += " (6, 'B0118', '싱가포르', '원산지_소분류'),";
			query += " (6, 'B0119', '아랍에미리트', '원산지_소분류'),";
			query += " (6, 'B0120', '아르메니아공화국', '원산지_소분류'),";
			query += " (6, 'B0121', '아제르바이잔', '원산지_소분류'),";
			query += " (6, 'B0122', '아프가니스탄', '원산지_소분류'),";
			query += " (6, 'B0123', '예멘', '원산지_소분류'),";
			query += " (6, 'B0124', '오만', '원산지_소분류'),";
			query += " (6, 'B0125', '요르단', '원산지_소분류'),";
			query += " (6, 'B0126', '우즈베키스탄', '원산지_소분류'),";
			query += " (6, 'B0127', '이라크', '원산지_소분류'),";
			query += " (6, 'B0128', '이란', '원산지_소분류'),";
			query += " (6, 'B0129', '이스라엘', '원산지_소분류'),";
			query += " (6, 'B0130', '인도', '원산지_소분류'),";
			query += " (6, 'B0131', '인도네시아', '원산지_소분류'),";
			query += " (6, 'B0132', '일본', '원산지_소분류'),";
			query += " (6, 'B0133', '북한', '원산지_소분류'),";
			query += " (6, 'B0134', '중국', '원산지_소분류'),";
			query += " (6, 'B0135', '카자흐스탄', '원산지_소분류'),";
			query += " (6, 'B0136', '카타르', '원산지_소분류'),";
			query += " (6, 'B0137', '캄보디아', '원산지_소분류'),";
			query += " (6, 'B0138', '쿠웨이트', '원산지_소분류'),";
			query += " (6, 'B0139', '키르기스스탄', '원산지_소분류'),";
			query += " (6, 'B0140', '태국', '원산지_소분류'),";
			query += " (6, 'B0141', '타이완', '원산지_소분류'),";
			query += " (6, 'B0142', '타지키스탄', '원산지_소분류'),";
			query += " (6, 'B0143', '투르크메니스탄', '원산지_소분류'),";
			query += " (6, 'B0144', '파키스탄', '원산지_소분류'),";
			query += " (6, 'B0145', '필리핀', '원산지_소분류'),";
			query += " (6, 'B0146', '홍콩', '원산지_소분류'),";
			query += " (6, 'B0201', '가나', '원산지_소분류'),";
			query += " (6, 'B0202', '가봉', '원산지_소분류'),";
			query += " (6, 'B0203', '감비아', '원산지_소분류'),";
			query += " (6, 'B0204', '기니', '원산지_소분류'),";
			query += " (6, 'B0205', '기니비사우', '원산지_소분류'),";
			query += " (6, 'B0206', '나미비아', '원산지_소분류'),";
			query += " (6, 'B0207', '나이지리아', '원산지_소분류'),";
			query += " (6, 'B0208', '남아프리카공화국', '원산지_소분류'),";
			query += " (6, 'B0209', '니제르', '원산지_소분류'),";
			query += " (6, 'B0210', '라이베리아', '원산지_소분류'),";
			query += " (6, 'B0211', '레소토', '원산지_소분류'),";
			query += " (6, 'B0212', '르완다', '원산지_소분류'),";
			query += " (6, 'B0213', '리비아리', '원산지_소분류'),";
			query += " (6, 'B0214', '마다가스카르', '원산지_소분류'),";
			query += " (6, 'B0215', '말라위', '원산지_소분류'),";
			query += " (6, 'B0216', '말리', '원산지_소분류'),";
			query += " (6, 'B0217', '모로코', '원산지_소분류'),";
			query += " (6, 'B0218', '모리셔스', '원산지_소분류'),";
			query += " (6, 'B0219', '모리타니', '원산지_소분류'),";
			query += " (6, 'B0220', '모잠비크', '원산지_소분류'),";
			query += " (6, 'B0221', '베냉', '원산지_소분류'),";
			query += " (6, 'B0222', '보츠와나', '원산지_소분류'),";
			query += " (6, 'B0223', '부룬디', '원산지_소분류'),";
			query += " (6, 'B0224', '부르키나파소', '원산지_소분류'),";
			query += " (6, 'B0225', '상투메프린시페', '원산지_소분류'),";
			query += " (6, 'B0226', '서사하라', '원산지_소분류'),";
			query += " (6, 'B0227', '세네갈', '원산지_소분류'),";
			query += " (6, 'B0228', '세이셀', '원산지_소분류'),";
			query += " (6, 'B0229', '소말리아', '원산지_소분류'),";
			query += " (6, 'B0230', '수단', '원산지_소분류'),";
			query += " (6, 'B0231', '스와질랜드', '원산지_소분류'),";
			query += " (6, 'B0232', '시에라리온', '원산지_소분류'),";
			query += " (6, 'B0233', '알제리', '원산지_소분류'),";
			query += " (6, 'B0234', '앙골라', '원산지_소분류'),";
			query += " (6, 'B0235', '에리트레아', '원산지_소분류'),";
			query += " (6, 'B0236', '에티오피아', '원산지_소분류'),";
			query += " (6, 'B0237', '우간다', '원산지_소분류'),";
			query += " (6, 'B0238', '이집트', '원산지_소분류'),";
			query += " (6, 'B0239', '잠비아', '원산지_소분류'),";
			query += " (6, 'B0240', '적도기니', '원산지_소분류'),";
			query += " (6, 'B0241', '중앙아프리카공화국', '원산지_소분류'),";
			query += " (6, 'B0242', '지부티', '원산지_소분류'),";
			query += " (6, 'B0243', '짐바브웨', '원산지_소분류'),";
			query += " (6, 'B0244', '차드', '원산지_소분류'),";
			query += " (6, 'B0245', '카메룬', '원산지_소분류'),";
			query += " (6, 'B0246', '카보베르데', '원산지_소분류'),";
			query += " (6, 'B0247', '케냐', '원산지_소분류'),";
			query += " (6, 'B0248', '코모로', '원산지_소분류'),";
			query += " (6, 'B0249', '코트디부아르', '원산지_소분류'),";
			query += " (6, 'B0250', '콩고공화국', '원산지_소분류'),";
			query += " (6, 'B0251', '콩고민주공화국', '원산지_소분류'),";
			query += " (6, 'B0252', '탄자니아', '원산지_소분류'),";
			query += " (6, 'B0253', '토고', '원산지_소분류'),";
			query += " (6, 'B0254', '튀니지', '원산지_소분류'),";
			query += " (6, 'B0301', '그리스', '원산지_소분류'),";
			query += " (6, 'B0302', '네덜란드', '원산지_소분류'),";
			query += " (6, 'B0303', '노르웨이', '원산지_소분류'),";
			query += " (6, 'B0304', '덴마크', '원산지_소분류'),";
			query += " (6, 'B0305', '독일', '원산지_소분류'),";
			query += " (6, 'B0306', '라트비아', '원산지_소분류'),";
			query += " (6, 'B0307', '러시아', '원산지_소분류'),";
			query += " (6, 'B0308', '루마니아', '원산지_소분류'),";
			query += " (6, 'B0309', '룩셈부르크', '원산지_소분류'),";
			query += " (6, 'B0310', '리투아니아', '원산지_소분류'),";
			query += " (6, 'B0311', '리히덴슈타인', '원산지_소분류'),";
			query += " (6, 'B0312', '마케도니아', '원산지_소분류'),";
			query += " (6, 'B0313', '모나코', '원산지_소분류'),";
			query += " (6, 'B0314', '몬테네그로', '원산지_소분류'),";
			query += " (6, 'B0315', '몰도바', '원산지_소분류'),";
			query += " (6, 'B0316', '몰타', '원산지_소분류'),";
			query += " (6, 'B0317', '바티칸', '원산지_소분류'),";
			query += " (6, 'B0318', '벨기에', '원산지_소분류'),";
			query += " (6, 'B0319', '벨로루시', '원산지_소분류'),";
			query += " (6, 'B0320', '보스니아헤르체고비나', '원산지_소분류'),";
			query += " (6, 'B0321', '불가리아', '원산지_소분류'),";
			query += " (6, 'B0322', '산마니로', '원산지_소분류'),";
			query += " (6, 'B0323', '세르비아', '원산지_소분류'),";
			query += " (6, 'B0324', '스웨덴', '원산지_소분류'),";
			query += " (6, 'B0325', '스위스', '원산지_소분류'),";
			query += " (6, 'B0326', '스페인', '원산지_소분류'),";
			query += " (6, 'B0327', '슬로바키아', '원산지_소분류'),";
			query += " (6, 'B0328', '슬로베니아', '원산지_소분류'),";
			query += " (6, 'B0329', '아이슬란드', '원산지_소분류'),";
			query += " (6, 'B0330', '아일랜드', '원산지_소분류'),";
			query += " (6, 'B0331', '안도라', '원산지_소분류'),";
			query += " (6, 'B0332', '알바니아', '원산지_소분류'),";
			query += " (6, 'B0333', '에스토니아', '원산지_소분류'),";
			query += " (6, 'B0334', '영국', '원산지_소분류'),";
			query += " (6, 'B0335', '오스트리아', '원산지_소분류'),";
			query += " (6, 'B0336', '우크라이나', '원산지_소분류'),";
			query += " (6, 'B0337', '이탈리아', '원산지_소분류'),";
			query += " (6, 'B0338', '체코', '원산지_소분류'),";
			query += " (6, 'B0339', '크로아티아', '원산지_소분류'),";
			query += " (6, 'B0340', '키프로스', '원산지_소분류'),";
			query += " (6, 'B0341', '터키', '원산지_소분류'),";
			query += " (6, 'B0342', '포르투갈', '원산지_소분류'),";
			query += " (6, 'B0343', '폴란드', '원산지_소분류'),";
			query += " (6, 'B0344', '프랑스', '원산지_소분류'),";
			query += " (6, 'B0345', '핀란드', '원산지_소분류'),";
			query += " (6, 'B0346', '헝가리', '원산지_소분류'),";
			// B04xx rows sit under B0400 and B05xx under B0500, with B06xx following under B0600.
			query += " (6, 'B0401', '과테말라', '원산지_소분류'),";
			query += " (6, 'B0402', '그레나다', '원산지_소분류'),";
			query += " (6, 'B0403', '니카라과', '원산지_소분류'),";
			query += " (6, 'B0404', '도미니카공화국', '원산지_소분류'),";
			query += " (6, 'B0405', '도미니카연방', '원산지_소분류'),";
			query += " (6, 'B0406', '멕시코', '원산지_소분류'),";
			query += " (6, 'B0407', '미국', '원산지_소분류'),";
			query += " (6, 'B0408', '바베이도스', '원산지_소분류'),";
			query += " (6, 'B0409', '바하마', '원산지_소분류'),";
			query += " (6, 'B0410', '벨리즈', '원산지_소분류'),";
			query += " (6, 'B0411', '세인트루시아', '원산지_소분류'),";
			query += " (6, 'B0412', '세인트빈센트그레나딘', '원산지_소분류'),";
			query += " (6, 'B0413', '세인트키츠네비스', '원산지_소분류'),";
			query += " (6, 'B0414', '아이티', '원산지_소분류'),";
			query += " (6, 'B0415', '엔티가바부다', '원산지_소분류'),";
			query += " (6, 'B0416', '엘살바도르', '원산지_소분류'),";
			query += " (6, 'B0417', '온두라스', '원산지_소분류'),";
			query += " (6, 'B0418', '자메이카', '원산지_소분류'),";
			query += " (6, 'B0419', '캐나다', '원산지_소분류'),";
			query += " (6, 'B0420', '코스타리카', '원산지_소분류'),";
			query += " (6, 'B0421', '쿠바', '원산지_소분류'),";
			query += " (6, 'B0422', '트리니다드토바고', '원산지_소분류'),";
			query += " (6, 'B0423', '파나마', '원산지_소분류'),";
			query += " (6, 'B0501', '가이아니', '원산지_소분류'),";
			query += " (6, 'B0502', '베네수엘라공화국', '원산지_소분류'),";
			query += " (6, 'B0503', '볼리비아', '원산지_소분류'),";
			query += " (6, 'B0504', '브라질', '원산지_소분류'),";
			query += " (6, 'B0505', '수리남', '원산지_소분류'),";
			query += " (6, 'B0506', '아르헨티나', '원산지_소분류'),";
			query += " (6, 'B0507', '에콰도르', '원산지_소분류'),";
			query += " (6, 'B0508', '우루과이', '원산지_소분류'),";
			query += " (6, 'B0509', '칠레', '원산지_소분류'),";
			query += " (6, 'B0510', '콜롬비아', '원산지_소분류'),";
			query += " (6, 'B0511', '파라과이', '원산지_소분류'),";
			query += " (6, 'B0512', '페루', '원산지_소분류'),";
			query += " (6, 'B0601', '나우루', '원산지_소분류'),";
			query += " (6, 'B0602', '뉴질랜드', '원산지_소분류'),";
			query += " (6, 'B0603', '마셜', '원산지_소분류'),";
			query += " (6, 'B0604', '미크로네시아', '원산지_소분류'),";
			query += " (6, 'B0605', '바누아투', '원산지_소분류'),";
			query += " (6, 'B0606', '서사모아', '원산지_소분류'),";
			query += " (6, 'B0607', '솔로몬제도', '원산지_소분류'),";
			query += " (6, 'B0608', '오스트레일리아', '원산지_소분류'),";
			query += " (6, 'B0609', '키리바시', '원산지_소분류'),";
			query += " (6, 'B0610', '통가', '원산지_소분류'),";
			query += " (6, 'B0611', '투발루', '원산지_소분류'),";
			query += " (6, 'B0612', '파푸아뉴기니', '원산지_소분류'),";
			query += " (6, 'B0613', '팔라우', '원산지_소분류'),";
			query += " (6, 'B0614', '피지', '원산지_소분류'),";
			//}}} 원산지소분류

			//--- 배송비구분
			query += " (7, '1', '무료', '배송비구분'),";
			// Category 7, shipping fee types '1' to '4'.
			query += " (7, '2', '선결제', '배송비구분'),";
			query += " (7, '3', '착불', '배송비구분'),";
			// Last tuple: it ends with ';' instead of ',', which closes the INSERT, and the
			// following call sends all seven lists to the database in one round trip.
			query += " (7, '4', '착불/선결제', '배송비구분');";
			//}}} 배송비구분
			GVar.Db.ExecuteNonQuerySilent(query);
			//}}} 플레이오토 코드사전 테이블

			//--- 권한 테이블 {{{
			query = "";
			// Registers a permission item. The four *_auth_able flags are 1, marking view, input,
			// edit and delete as grantable, use_pda and use_android are 0, and auth_cate_code 90
			// groups it with the other items added here. `code` is the identifier the permission
			// rows below refer to.
			query += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
			query += " VALUES";
			query += " (1, 1, 1, 1, 0, 0, NOW(), 90, 'PlayAutoOrderManageUC', '플레이오토 주문관리')";
			// This and the remaining permission and 2.0 statements go through ExecuteNonQuery,
			// while the first-generation CREATE TABLE and seed statements above go through
			// ExecuteNonQuerySilent.
			GVar.Db.ExecuteNonQuery(query);

			query = "";
			query += "INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
			// Grants the new item to every group that already has at least one row in
			// authority_set, with all four permissions set to 1. DISTINCT yields one row per
			// group: rows for groups 1, 1 and 2 produce two new rows. Groups with no existing rows
			// get nothing, and on an empty table nothing is inserted. MySQL reads the SELECT
			// result before inserting, so the new rows are not picked up again.
			query += " SELECT DISTINCT auth_group_code, 'PlayAutoOrderManageUC', 1, 1, 1, 1, NOW() FROM authority_set";
			GVar.Db.ExecuteNonQuery(query);

			query = "";
			// Same registration for the product management item; it runs after the order item's
			// grants, so those new rows already exist but change nothing here, since DISTINCT only
			// lists the same groups again.
			query += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
			query += " VALUES";
			query += " (1, 1, 1, 1, 0, 0, NOW(), 90, 'PlayAutoProductManageUC', '플레이오토 상품관리')";
			GVar.Db.ExecuteNonQuery(query);

			query = "";
			query += "INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
			// Grants the product management item to the same set of groups, with all four
			// permissions.
			query += " SELECT DISTINCT auth_group_code, 'PlayAutoProductManageUC', 1, 1, 1, 1, NOW() FROM authority_set";
			GVar.Db.ExecuteNonQuery(query);

			//--- 플레이오토 2.0 권한 테이블
			query = "";
			// 2.0 order management item, registered with the same flags and category 90 as the
			// first-generation items.
			query += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
			query += " VALUES";
			query += " (1, 1, 1, 1, 0, 0, NOW(), 90, 'PlayAuto20OrderManageUC', '플레이오토 주문관리 2.0')";
			GVar.Db.ExecuteNonQuery(query);

			query = "";
			query += "INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
			// Grants it to every group found in authority_set, again with all four permissions.
			query += " SELECT DISTINCT auth_group_code, 'PlayAuto20OrderManageUC', 1, 1, 1, 1, NOW() FROM authority_set";
			GVar.Db.ExecuteNonQuery(query);

			query = "";
			// 2.0 product management item, the last of the four permission items.
			query += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
			query += " VALUES";
			query += " (1, 1, 1, 1, 0, 0, NOW(), 90, 'PlayAuto20ProductManageUC', '플레이오토 상품관리 2.0')";
			GVar.Db.ExecuteNonQuery(query);

			query = "";
			query += "INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
			// Final grant; each of the four items has now been registered once in authority_item
			// and granted to each existing group.
			query += " SELECT DISTINCT auth_group_code, 'PlayAuto20ProductManageUC', 1, 1, 1, 1, NOW() FROM authority_set";
			GVar.Db.ExecuteNonQuery(query);
			//}}} 권한 테이블

			//--- 플레이오토 2.0 주문자/수령자 매핑 테이블 {{{
			query = "";
			// Maps an orderer or recipient (name, phone numbers, orderer ID) to a local customer
			// under one key. The AUTO_INCREMENT `code` is the only key, so the same combination
			// can be stored more than once; the name and ID indexes only speed up lookups. Its key
			// foreign key points at playauto_key, so deleting a key row in that table removes
			// these mappings.
			query += "CREATE TABLE `playauto_usermapping` (";
			query += " `code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '고유번호',";
			query += " `ccode` INT(11) NOT NULL COMMENT '거래처코드',";
			// Every text column below is NOT NULL with an empty-string default, so a mapping that
			// knows only the orderer ID stores '' for the rest.
			query += " `pt_kcode` INT(11) NOT NULL COMMENT '환경설정 API키',";
			query += " `ordername` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '주문자명',";
			query += " `ordertel` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '주문자연락처',";
			query += " `orderhtel` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '주문자휴대전화',";
			query += " `recipientname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '수령자명',";
			query += " `recipienttel` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '수령자연락처',";
			query += " `recipienthtel` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '수령자휴대전화',";
			// VARCHAR(100); matching on orderid is indexed, as are ordername and recipientname,
			// while the phone columns are not.
			query += " `orderid` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '주문자ID',";
			query += " PRIMARY KEY (`code`),";
			query += " INDEX `fk_playauto_usermapping__ccode` (`ccode`),";
			query += " INDEX `fk_playauto_usermapping__pt_kcode` (`pt_kcode`),";
			query += " INDEX `idx_playauto_usermapping__ordername` (`ordername`),";
			query += " INDEX `idx_playauto_usermapping__recipientname` (`recipientname`),";
			query += " INDEX `idx_playauto_usermapping__orderid` (`orderid`),";
			query += " CONSTRAINT `fk_playauto_usermapping__ccode` FOREIGN KEY (`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
			query += " CONSTRAINT `fk_playauto_usermapping__pt_kcode` FOREIGN KEY (`pt_kcode`) REFERENCES `playauto_key` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
			// No trailing semicolon is needed, since the call runs only this one statement.
			query += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='플레이오토 주문자/수령자 매핑 테이블'";
			GVar.Db.ExecuteNonQuerySilent(query);
			//}}}

			//--- 플레이오토 2.0 API키 설정 {{{
			query = "";
			// Separate key table for the 2.0 interface. Beyond the API key it holds login email
			// and password, a solution key, the issued token with its expiry and a solution
			// number. Its `code` is what every playauto20_* table's pt_kcode points at, so it must
			// be created before them.
			query += " CREATE TABLE `playauto20_key` (";
			query += " `code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '고유번호',";
			query += " `ocode` INT(11) NULL DEFAULT NULL COMMENT '사업장코드',";
			query += " `api_key` VARCHAR(100) NOT NULL DEFAULT '' COMMENT 'API키',";
			query += " `mail_id` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '플레이오토 로그인 이메일',";
			query += " `mail_pw` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '플레이오토 로그인 암호',";
			query += " `auth_key` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '솔루션 인증키',";
			query += " `maptype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '매핑방식(0:쇼핑몰별, 1:주문자별)',";
			// Column comment: order sync type, 0 and 1 choosing between two product unit price
			// sources when orders are synced; defaults to 0.
			query += " `sync_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '주문동기화구분(0:카페24상품단가, 1:천년상품단가)',";
			// TEXT NOT NULL with no DEFAULT clause, so an insert has to supply a value, even an
			// empty one, while exp_date next may stay NULL.
			query += " `token` TEXT NOT NULL COMMENT '발행된 토큰',";
			query += " `exp_date` DATETIME NULL DEFAULT NULL COMMENT '토큰 만료일시',";
			query += " `sol_no` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '솔루션 번호',";
			query += " PRIMARY KEY(`code`)";
			query += " ) ENGINE = InnoDB CHARSET = utf8 COMMENT = '플레이오토2.0 인증키 관리'";
			// The four 2.0 tables below all hold foreign keys to this table, so it must run first.
			GVar.Db.ExecuteNonQuery(query);
			//}}} 플레이오토 2.0 API키 설정

			//--- 플레이오토 2.0 매출주문 연동 테이블 {{{
			query = " CREATE TABLE `playauto20_ord_m` (";
			// Links a local order master (sale_ord_m.midx) to a remote unique order number under a
			// 2.0 key.
			query += " `pt_kcode` INT(11) NOT NULL COMMENT 'API키 고유번호',";
			query += " `midx` INT(11) NOT NULL COMMENT '천년 주문 마스터번호',";
			// The column sets its collation explicitly to utf8_general_ci, the same as the table
			// default given at the end of the statement.
			query += " `uniq` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '주문고유번호' COLLATE 'utf8_general_ci',";
			// Column comment: original unique number when the order is a copy. It defaults to the
			// string '0', which is what rows store when no original is given; bundle_no defaults
			// the same way.
			query += " `ori_uniq` VARCHAR(20) NOT NULL DEFAULT '0' COMMENT '원본 주문고유번호(사본주문인 경우)',";
			query += " `bundle_no` VARCHAR(20) NOT NULL DEFAULT '0' COMMENT '주문 묶음번호',";
			// Key (pt_kcode, midx, uniq): one order master can hold several remote orders, e.g.
			// midx 500 linked to uniq 'U1' and 'U2' as two rows, and the same uniq may appear
			// under two masters.
			query += " PRIMARY KEY(`pt_kcode`, `midx`, `uniq`) USING BTREE,";
			// midx is second in the primary key, so it gets its own index to serve the sale_ord_m
			// foreign key; pt_kcode's constraint is covered by the key's leading column.
			query += " INDEX `fk_playauto20_ord_m__midx` (`midx`) USING BTREE,";
			// Deleting an order master removes its 2.0 links, and deleting a playauto20_key row
			// removes every link under that key.
			query += " CONSTRAINT `fk_playauto20_ord_m__midx` FOREIGN KEY(`midx`) REFERENCES `sale_ord_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE,";
			query += " CONSTRAINT `fk_playauto20_ord_m__pt_kcode` FOREIGN KEY(`pt_kcode`) REFERENCES `playauto20_key` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
			query += " ) COMMENT = '주문 플레이오토2.0 동기화'";
			// Table options may come in any order, each separated by spaces; no CHARSET is given,
			// and the utf8_general_ci collation implies the utf8 character set.
			query += " COLLATE = 'utf8_general_ci'";
			query += " ENGINE = InnoDB";
			GVar.Db.ExecuteNonQuery(query);

			// Counterpart of playauto20_ord_m for sales masters: same columns and key, with midx
			// pointing at sale_m instead of sale_ord_m.
			query = " CREATE TABLE `playauto20_sale_m` (";
			query += " `pt_kcode` INT(11) NOT NULL COMMENT '플레이오토2.0 API키 고유번호',";
			query += " `midx` INT(11) NOT NULL COMMENT '천년 매출 마스터번호',";
			query += " `uniq` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '주문고유번호' COLLATE 'utf8_general_ci',";
			query += " `ori_uniq` VARCHAR(20) NOT NULL DEFAULT '0' COMMENT '원본 주문고유번호(사본주문인 경우)' COLLATE 'utf8_general_ci',";
			query += " `bundle_no` VARCHAR(20) NOT NULL DEFAULT '0' COMMENT '주문 묶음번호' COLLATE 'utf8_general_ci',";
			query += " PRIMARY KEY(`pt_kcode`, `midx`, `uniq`) USING BTREE,";
			// As in the order table, midx needs its own index for the sale_m foreign key because
			// it is not the key's leading column.
			query += " INDEX `fk_playauto20_sale_m__midx` (`midx`) USING BTREE,";
			query += " CONSTRAINT `fk_playauto20_sale_m__midx` FOREIGN KEY(`midx`) REFERENCES `sale_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE,";
			query += " CONSTRAINT `fk_playauto20_sale_m__pt_kcode` FOREIGN KEY(`pt_kcode`) REFERENCES `playauto20_key` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
			query += " ) COMMENT = '주문 플레이오토2.0 동기화'";
			query += " COLLATE = 'utf8_general_ci'";
			query += " ENGINE = InnoDB";
			GVar.Db.ExecuteNonQuery(query);
			//}}} 플레이오토 2.0 매출주문 연동 테이블

			//--- 플레이오토 2.0 거래처 매핑 테이블 {{{
			query = " CREATE TABLE `playauto20_custmap` (";
			// Maps incoming 2.0 orders to a local customer under one key, either by shopping mall
			// or by recipient. The AUTO_INCREMENT `code` is the only key, so two rows with the
			// same map_key are not rejected.
			query += " `code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '고유번호',";
			query += " `pt_kcode` INT(11) NOT NULL COMMENT '환경설정 API키',";
			// The literal \t in the C# string becomes a tab character in the SQL, which MySQL
			// treats as ordinary whitespace. Column comment: 0 per shopping mall, 1 per recipient.
			query += " `map_type`\tTINYINT(1) NOT NULL DEFAULT '0' COMMENT '매핑방식(0:쇼핑몰별, 1:수령자별)',";
			// Holds a mall code when map_type is 0 and a recipient name when it is 1. At
			// VARCHAR(30), a recipient name longer than 30 characters does not fit here even
			// though order_name below allows only 20.
			query += " `map_key` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '매핑키(쇼핑몰코드or주문 수령자명)',";
			query += " `ccode` INT(11) NOT NULL COMMENT '거래처코드',";
			query += " `site_code` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '쇼핑몰코드',";
			query += " `site_id` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '쇼핑몰ID',";
			// VARCHAR(20) recipient name; order_tel and order_htel beside it are VARCHAR(20)
			// recipient phone numbers, each indexed for lookup.
			query += " `order_name` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '수령자명',";
			query += " `order_tel` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '수령자연락처',";
			query += " `order_htel` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '수령자휴대전화',";
			// Besides the primary key, only site_id and the three recipient columns are indexed,
			// along with the two foreign key columns; map_key and site_code have no index.
			query += " PRIMARY KEY(`code`),";
			query += " INDEX `fk_playauto20_custmap__pt_kcode` (`pt_kcode`),";
			query += " INDEX `fk_playauto20_custmap__ccode` (`ccode`),";
			query += " INDEX `fk_playauto20_custmap__site_id` (`site_id`),";
			query += " INDEX `idx_playauto20_custmap__order_name` (`order_name`),";
			query += " INDEX `idx_playauto20_custmap__order_tel` (`order_tel`),";
			query += " INDEX `idx_playauto20_custmap__order_htel` (`order_htel`),";
			// Deleting a customer, or a 2.0 key, removes its mappings.
			query += " CONSTRAINT `fk_playauto20_custmap__ccode` FOREIGN KEY(`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
			query += " CONSTRAINT `fk_playauto20_custmap__pt_kcode` FOREIGN KEY(`pt_kcode`) REFERENCES `playauto20_key` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
			query += " ) ENGINE = InnoDB CHARSET = utf8 COMMENT = '플레이오토2.0 거래처 매핑'";
			GVar.Db.ExecuteNonQuery(query);
			//}}} 플레이오토 2.0 거래처 매핑 테이블

			//--- 플레이오토 2.0 상품 매핑 테이블 {{{
			query = "CREATE TABLE `playauto20_prod` (";
			query += " `pt_kcode` INT(11) NOT NULL COMMENT 'API키 고유번호',";
			query += " `pcode` INT(11) NOT NULL COMMENT '천년 상품코드',";
			// VARCHAR(50) with an empty-string default; as part of the primary key it can never be
			// NULL, and likewise pt_sku_cd below.
			query += " `pt_prod_no` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '플레이오토2.0 상품고유번호',";
			query += " `pt_prod_name` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '플레이오토2.0 상품명',";
			query += " `pt_sku_cd` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '플레이오토2.0 SKU코드',";
			query += " `pt_sku_name` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '플레이오토2.0 SKU상품명',";
			// TINYINT defaulting to 0 and carrying no column comment; nothing in this statement
			// gives its values a meaning.
			query += " `autoyn` TINYINT(4) NOT NULL DEFAULT '0',";
			query += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
			query += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
			query += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
			query += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
			// Four-column key: one product can link several SKUs under one product number, e.g.
			// product 10 with SKU 'S1' and 'S2' as two rows; repeating a full quadruple conflicts.
			query += " PRIMARY KEY(`pt_kcode`, `pcode`, `pt_prod_no`, `pt_sku_cd`) USING BTREE,";
			query += " INDEX `fk_playauto20_prod__pt_kcode` (`pt_kcode`) USING BTREE,";
			query += " INDEX `fk_playauto20_prod__pcode` (`pcode`) USING BTREE,";
			query += " INDEX `idx_playauto20_prod__pt_prod_no` (`pt_prod_no`) USING BTREE,";
			query += " INDEX `idx_playauto20_prod__pt_sku_cd` (`pt_sku_cd`) USING BTREE,";
			// Deleting a product or a 2.0 key removes its SKU links, the same cascade rule as the
			// first-generation product table.
			query += " CONSTRAINT `fk_playauto20_prod__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
			query += " CONSTRAINT `fk_playauto20_prod__pt_kcode` FOREIGN KEY(`pt_kcode`) REFERENCES `playauto20_key` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
			query += " ) COMMENT = '플레이오토2.0 상품매핑'";
			query += " COLLATE = 'utf8_general_ci'";
			query += " ENGINE = InnoDB";
			// Last statement; after it the method returns true, however the statements before it
			// turned out, as long as no call threw an exception.
			GVar.Db.ExecuteNonQuery(query);
			//}}} 플레이오토 2.0 상품 매핑 테이블

			return true;
		}
	}
}

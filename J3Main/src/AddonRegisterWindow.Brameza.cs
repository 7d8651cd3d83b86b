/*
 * Applies one schema upgrade to a MySQL-style database through GVar.Db and registers authority
 * items through UpdateAuthorityItem from the rest of this partial window class. It creates the
 * brameza_* tables, the three pallet tables and sale_mk, and adds columns and indexes to
 * customers, sale_log, buy_log, product_m, sale_ord_d and employees. Statements are built by
 * string concatenation and sent one at a time, with no transaction around them; MySQL commits DDL
 * implicitly anyway. Order matters: pallet has to exist before pallet_in and pallet_out can
 * reference it, and the tables named in the FOREIGN KEY clauses must already exist.
 */
using System.Security.Cryptography;
using System.Windows;

using MjLib;

namespace J3Main
{
	public partial class AddonRegisterWindow : Window
	{
        /// <summary>
        /// Runs every statement and authority registration in a fixed sequence and then returns
        /// true. Nothing reads a result from ExecuteNonQuerySilent or UpdateAuthorityItem, so the
        /// return value only shows that the method reached its end without throwing. None of the
        /// CREATE TABLE statements uses IF NOT EXISTS. On a second run, MySQL rejects each existing
        /// table and each column that was already added.
        /// </summary>
        private bool DbUpdate_Brameza()
        {
            string sql = string.Empty;

            // Both barcode indexes are non-unique, so the same carrier and invoice number can be
            // stored more than once. A VARCHAR(255) column in utf8 indexes up to 255 × 3 = 765
            // bytes, which is just under the 767-byte InnoDB key limit of older row formats.
            sql = "CREATE TABLE `brameza_invoice` (";
            sql += " `code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '자동번호',";
            sql += " `delivery_type` VARCHAR(255) NOT NULL DEFAULT '' COMMENT '택배사',";
            sql += " `invoice_barcode` VARCHAR(255) NOT NULL DEFAULT '' COMMENT '송장번호',";
            // deleteyn is a TINYINT(1) flag that starts at 0. Rows stay in the table whatever
            // value the flag holds.
            sql += " `deleteyn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '삭제유무',";
            // data_created is NOT NULL with no default, so every insert into this table has to
            // supply it. The pallet seed row further down does this with NOW().
            sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            // MySQL maintains data_updated by itself: it is stamped when a row is inserted and
            // again whenever an UPDATE changes the row. data_updater, by contrast, holds whatever
            // the caller writes.
            sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sql += " PRIMARY KEY(`code`),";
            sql += " INDEX `idx_brameza_invoice_delivery_type` (`delivery_type`),";
            sql += " INDEX `idx_brameza_invoice_invoice` (`invoice_barcode`)";
            sql += " )";
            sql += " COMMENT = '송장바코드등록(향천전용)'";
            // In MySQL, utf8 means the three-byte encoding, so characters outside the Basic
            // Multilingual Plane cannot be stored. Hangul text fits.
            sql += " CHARSET = utf8";
            sql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(sql);

            // memo2 is nullable with no default, so existing customers get NULL rather than an
            // empty string.
            sql = "ALTER TABLE `customers` ADD COLUMN `memo2` TEXT NULL DEFAULT NULL COMMENT '메모2(향천주문개발건)'";
            GVar.Db.ExecuteNonQuerySilent(sql);

            // MySQL applies a multi-clause ALTER TABLE as a whole. If packqty, packsqn or either
            // index name already exists, none of the four changes is made, including the pcode
            // index.
            sql = "ALTER TABLE `sale_log`";
            sql += " ADD COLUMN `packqty` DOUBLE NULL DEFAULT NULL COMMENT '내품수량(향천주문개발건)',";
            sql += " ADD COLUMN `packsqn` INT(10) UNSIGNED NULL DEFAULT NULL COMMENT '복원로그(향천주문개발건)',";
            // The index on the existing pcode column is added in the same statement as the new
            // columns, so it depends on that statement succeeding.
            sql += " ADD INDEX `idx_sale_log_pcode` (`pcode`),";
            sql += " ADD INDEX `idx_sale_log_packsqn` (`packsqn`)";
            GVar.Db.ExecuteNonQuerySilent(sql);

            // This mirrors the sale_log change column for column, so purchase and sale log rows
            // carry the same packqty and packsqn fields.
            sql = "ALTER TABLE `buy_log`";
            sql += " ADD COLUMN `packqty` DOUBLE NULL DEFAULT NULL COMMENT '내품수량(향천주문개발건)',";
            sql += " ADD COLUMN `packsqn` INT(10) UNSIGNED NULL DEFAULT NULL COMMENT '복원로그(향천주문개발건)',";
            sql += " ADD INDEX `idx_buy_log_pcode` (`pcode`),";
            sql += " ADD INDEX `idx_buy_log_packsqn` (`packsqn`)";
            GVar.Db.ExecuteNonQuerySilent(sql);

            // nidx is the only key. ocode is nullable, and MySQL does not check a foreign key
            // whose value is NULL, so a notice with no office code passes the constraint.
            sql = "CREATE TABLE `brameza_dailysum_notice` (";
            sql += " `nidx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '게시번호(자동번호)',";
            sql += " `ocode` INT(11) NULL DEFAULT NULL COMMENT '업체코드',";
            sql += " `title` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '제목',";
            sql += " `cont` TEXT NULL DEFAULT NULL COMMENT '내용',";
            sql += " `noticegroup` INT(11) NOT NULL DEFAULT '0' COMMENT '전체사업장 보기용 공지그룹ID',";
            sql += " `addfile` VARCHAR(255) NOT NULL DEFAULT '' COMMENT '첨부파일경로',";
            sql += " `filepwd` VARCHAR(100) NULL DEFAULT '' COMMENT '첨부파일암호',";
            sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sql += " PRIMARY KEY(`nidx`),";
            sql += " INDEX `fk_brameza_dailysum_notice__ocode` (`ocode`),";
            // With ON DELETE RESTRICT, an office cannot be deleted while any notice still
            // references it. Renumbering an office code cascades into the notices instead.
            sql += " CONSTRAINT `fk_brameza_dailysum_notice__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            sql += " )";
            sql += " COMMENT = '일계표 공지사항(향천전용)'";
            sql += " CHARSET = utf8";
            sql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(sql);

            // code has no AUTO_INCREMENT, so every insert into pallet has to choose its own code.
            // This table has to be created before pallet_in and pallet_out, whose foreign keys
            // point at it.
            sql = "CREATE TABLE `pallet` (";
            sql += " `code` INT(11) NOT NULL COMMENT '코드번호',";
            sql += " `name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '파렛트명',";
            sql += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sql += " PRIMARY KEY(`code`)";
            sql += " )";
            sql += " COMMENT = '파렛트코드(향천전용)'";
            sql += " CHARSET = utf8";
            sql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(sql);
            // Seeds the code 0 row. Only code, name and data_created are given; the other columns
            // take their defaults. If a row with code 0 already exists, the primary key makes
            // MySQL reject this insert.
            GVar.Db.ExecuteNonQuerySilent("INSERT INTO `pallet` (`code`, `name`, `data_created`) VALUES (0, '(미지정)', NOW())");

            // Each row attaches a quantity of one pallet code to a purchase line identified by
            // buy_d (midx, seq).
            sql = "CREATE TABLE `pallet_in` (";
            sql += " `midx` INT(11) NOT NULL COMMENT '매입코드',";
            sql += " `seq` INT(11) NOT NULL COMMENT '매입시퀀스',";
            sql += " `pallet_code` INT(11) NOT NULL COMMENT '파렛트코드',";
            // ocode defaults to 1, and the foreign key below only accepts that default if offices
            // contains code 1.
            sql += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            sql += " `pallet_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
            // TINYINT(4) does not restrict the column to the 0 and 1 described in its comment; any
            // value in the TINYINT range is stored.
            sql += " `pallet_collect` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '빠레트회수여부(0: 미회수, 1: 회수)',";
            sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            // The key lets one purchase line carry several pallet codes, one row each, but never
            // the same code twice. Its leftmost columns (midx, seq) also serve as the index that
            // the composite buy_d foreign key needs, so no separate index is declared for it.
            sql += " PRIMARY KEY(`midx`, `seq`, `pallet_code`),";
            sql += " INDEX `fk_pallet_in__pallet_code` (`pallet_code`),";
            sql += " INDEX `fk_pallet_in__ocode` (`ocode`),";
            // Every constraint cascades on delete. Removing a purchase line, a pallet code or an
            // office deletes the matching pallet_in rows.
            sql += " CONSTRAINT `fk_pallet_in__midx_seq` FOREIGN KEY(`midx`, `seq`) REFERENCES `buy_d` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sql += " CONSTRAINT `fk_pallet_in__pallet_code` FOREIGN KEY(`pallet_code`) REFERENCES `pallet` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sql += " CONSTRAINT `fk_pallet_in__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sql += " )";
            sql += " COMMENT = '파렛트입고'";
            sql += " CHARSET = utf8";
            sql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(sql);

            // Same layout as pallet_in, but tied to sale lines instead of purchase lines.
            sql = "CREATE TABLE `pallet_out` (";
            sql += " `midx` INT(11) NOT NULL COMMENT '매출코드',";
            sql += " `seq` INT(11) NOT NULL COMMENT '매출시퀀스',";
            sql += " `pallet_code` INT(11) NOT NULL COMMENT '파렛트코드',";
            sql += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            sql += " `pallet_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
            sql += " `pallet_collect` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '빠레트회수여부(0: 미회수, 1: 회수)',";
            sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sql += " PRIMARY KEY(`midx`, `seq`, `pallet_code`),";
            sql += " INDEX `fk_pallet_out__pallet_code` (`pallet_code`),";
            sql += " INDEX `fk_pallet_out__ocode` (`ocode`),";
            // Deleting a sale_d line removes its pallet_out rows. Changing its midx or seq carries
            // over to them.
            sql += " CONSTRAINT `fk_pallet_out__midx_seq` FOREIGN KEY(`midx`, `seq`) REFERENCES `sale_d` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sql += " CONSTRAINT `fk_pallet_out__pallet_code` FOREIGN KEY(`pallet_code`) REFERENCES `pallet` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sql += " CONSTRAINT `fk_pallet_out__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sql += " )";
            sql += " COMMENT = '파렛트출고'";
            sql += " CHARSET = utf8";
            sql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(sql);

            // Because the new columns are NOT NULL DEFAULT '1', every existing product gets 1 in
            // both flags when they are added.
            sql = "ALTER TABLE `product_m`";
            sql += " ADD COLUMN `set_saleauto`  TINYINT(1) NOT NULL DEFAULT '1' COMMENT '(세트상품)매출가자동계산여부(0:계산안함,1:계산)',";
            sql += " ADD COLUMN `set_buyauto`   TINYINT(1) NOT NULL DEFAULT '1' COMMENT '(세트상품)매입가자동계산여부(0:계산안함,1:계산)'";
            GVar.Db.ExecuteNonQuerySilent(sql);

            // The composite key lets one customer map to many site names, and lets the same site
            // name map to several customers. Only an identical pair is rejected.
            sql = "CREATE TABLE `brameza_cust_sync` (";
            sql += " `ccode` INT(11) NOT NULL COMMENT '업체코드',";
            sql += " `custname` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '오픈마켓판매사이트명',";
            // custname is part of the key. At 200 utf8 characters it can take 600 bytes, plus 4
            // for ccode, for 604 bytes, which is within the 767-byte limit.
            sql += " PRIMARY KEY(`ccode`, `custname`),";
            sql += " CONSTRAINT `fk_brameza_cust_sync__ccode` FOREIGN KEY(`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sql += " )";
            sql += " COMMENT = '향천전용 오픈마켓 거래처 매핑'";
            sql += " CHARSET = utf8";
            sql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(sql);

            // Same mapping scheme as brameza_cust_sync, keyed on product code and product name.
            // Rows cascade away when the product is deleted.
            sql = "CREATE TABLE `brameza_prod_sync` (";
            sql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            sql += " `prodname` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '오픈마켓상품명',";
            sql += " PRIMARY KEY(`pcode`, `prodname`),";
            sql += " CONSTRAINT `fk_brameza_prod_sync__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sql += " )";
            sql += " COMMENT = '향천전용 오픈마켓 상품 매핑'";
            sql += " CHARSET = utf8";
            sql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(sql);

            // The leading space before CREATE is ignored by MySQL.
            sql = " CREATE TABLE `sale_mk` (";
            sql += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
            sql += " `seq` INT(11) NOT NULL COMMENT '순번',";
            sql += " `mk_site` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 판매사이트명)',";
            sql += " `mk_pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 상품명)',";
            sql += " `mk_opname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 주문선택사항)',";
            // TIMESTAMP NULL with no explicit default gets NULL as its default, so these three
            // times stay empty until they are written.
            sql += " `mk_ordtime` TIMESTAMP NULL COMMENT '향천주문개발(오픈마켓 - 주문일)',";
            sql += " `mk_paytime` TIMESTAMP NULL COMMENT '향천주문개발(오픈마켓 - 결제일)',";
            sql += " `mk_coltime` TIMESTAMP NULL COMMENT '향천주문개발(오픈마켓 - 수집일)',";
            sql += " `mk_qnt` DOUBLE NOT NULL DEFAULT '0' COMMENT '향천주문개발(오픈마켓 - 주문수량)',";
            sql += " `mk_total` DOUBLE NOT NULL DEFAULT '0' COMMENT '향천주문개발(오픈마켓 - 판매가)',";
            sql += " `mk_buyid` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 구매자ID)',";
            sql += " `mk_buyname` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 구매자명)',";
            sql += " `mk_buytelno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 구매자전화번호)',";
            sql += " `mk_buyhpno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 구매자휴대폰번호)',";
            sql += " `mk_receivname` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 수령자명)',";
            sql += " `mk_receivtelno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 수령자전화번호)',";
            sql += " `mk_receivhpno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 수령자휴대폰번호)',";
            sql += " `mk_deltype` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 배송방법)',";
            sql += " `mk_delprice` DOUBLE NOT NULL DEFAULT '0' COMMENT '향천주문개발(오픈마켓 - 배송비금액)',";
            sql += " `mk_delzip` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 배송지우편번호)',";
            sql += " `mk_deladdr` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 배송지주소)',";
            sql += " `mk_delmsg` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 배송메세지)',";
            sql += " `mk_delname` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 배송사명)',";
            sql += " `mk_invoice` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 송장번호)',";
            sql += " `mk_caution` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 주의메세지)',";
            sql += " `mk_ordno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 주문고유번호)',";
            sql += " `mk_pcode` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 마스터상품코드)',";
            sql += " `mk_sitecode` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 판매사이트코드)',";
            sql += " `mk_siteordno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 판매사이트 주문번호)',";
            sql += " `mk_sitepcode` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 판매사이트 상품코드)',";
            sql += " `mk_add` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 판매사이트 추가구매옵션)',";
            sql += " `mk_opprice` DOUBLE NOT NULL DEFAULT '0' COMMENT '향천주문개발(오픈마켓 - 주문선택사항금액)',";
            sql += " `mk_addprice` DOUBLE NOT NULL DEFAULT '0' COMMENT '향천주문개발(오픈마켓 - 추가구매옵션금액)',";
            sql += " `mk_price` DOUBLE NOT NULL DEFAULT '0' COMMENT '향천주문개발(오픈마켓 - 원가)',";
            sql += " `mk_amount` DOUBLE NOT NULL DEFAULT '0' COMMENT '향천주문개발(오픈마켓 - 공급가액)',";
            // mk_fixdate and mk_realprodnm exist only in sale_mk; the ALTER of sale_ord_d below
            // adds the other mk_ columns but not these two.
            sql += " `mk_fixdate` DATE NULL DEFAULT NULL COMMENT '향천주문개발(확정일자)',";
            sql += " `mk_realprodnm` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓-원상품명)',";

            sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            // The key matches the sale_d (midx, seq) key it references, so each sale line has at
            // most one sale_mk row.
            sql += " PRIMARY KEY (`midx`, `seq`) USING BTREE,";
            // Both lookup indexes are non-unique, so several sale lines may share an invoice
            // number or a site order number.
            sql += " INDEX `idx_sale_mk__mk_invoice` (`mk_invoice`) USING BTREE, ";
            sql += " INDEX `idx_sale_mk__mk_siteordno` (`mk_siteordno`) USING BTREE, ";
            sql += " CONSTRAINT `fk_sale_mk__midx_seq` FOREIGN KEY (`midx`, `seq`) REFERENCES `sale_d` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE CASCADE";
            sql += " )";
            sql += " COMMENT='매출 오픈마켓(향천주문개발)'";
			sql += " CHARSET = utf8";
            sql += " ENGINE=InnoDB";
            // Like every other statement here, this one goes through ExecuteNonQuerySilent.
            GVar.Db.ExecuteNonQuerySilent(sql);

            // nidx is a surrogate key. Nothing in this definition makes (ccode, pcode) unique, so
            // the table accepts more than one returnrate row for the same customer and product.
            sql = "CREATE TABLE `brameza_prod_returnrate` (";
            sql += " `nidx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '자동번호',";
            sql += " `ccode` INT(11) NOT NULL COMMENT '거래처코드',";
            sql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            sql += " `returnrate` DOUBLE NOT NULL DEFAULT '0' COMMENT '반품비율',";
            sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sql += " PRIMARY KEY(`nidx`),";
            sql += " INDEX `fk_brameza_prod_returnrate__ccode` (`ccode`),";
            sql += " INDEX `fk_brameza_prod_returnrate__pcode` (`pcode`),";
            sql += " CONSTRAINT `fk_brameza_prod_returnrate__ccode` FOREIGN KEY(`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sql += " CONSTRAINT `fk_brameza_prod_returnrate__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sql += " )";
            sql += " COMMENT = '거래처별 상품반품비율설정'";
            sql += " CHARSET = utf8";
            sql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(sql);

            // Pairs are ordered: (a, b) and (b, a) are different keys, and a code may be paired
            // with itself. The same holds for brameza_prod_similar.
            sql = "CREATE TABLE `brameza_linkagecust_sync` (";
            sql += " `ccode_a` INT(11) NOT NULL COMMENT '거래처코드A',";
            sql += " `ccode_b` INT(11) NOT NULL COMMENT '거래처코드B',";
            // The primary key already indexes ccode_a as its leftmost column. InnoDB creates an
            // index of its own for the ccode_b foreign key, because none is declared.
            sql += " PRIMARY KEY(`ccode_a`, `ccode_b`),";
            sql += " CONSTRAINT `fk_brameza_linkagecust_sync__ccode_a` FOREIGN KEY(`ccode_a`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sql += " CONSTRAINT `fk_brameza_linkagecust_sync__ccode_b` FOREIGN KEY(`ccode_b`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sql += " )";
            sql += " COMMENT = '향천전용 사업장별 연동거래처'";
            sql += " CHARSET = utf8";
            sql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(sql);

            // Authority items are registered between the schema steps as well as at the end. Each
            // call passes a key, a label and 90, and some calls add further arguments whose
            // meaning is defined in UpdateAuthorityItem.
            UpdateAuthorityItem("(GV)SLIP_SALE_BUY_OFFICE", "타사업장 매입/매출처리", 90);

            // Adds the same open-market fields that sale_mk holds, from mk_site through mk_amount,
            // directly onto sale_ord_d. Because the ALTER applies all at once, one existing column
            // name cancels all 33 additions.
            sql = "ALTER TABLE `sale_ord_d`";
            sql += " ADD COLUMN `mk_site` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 판매사이트명)',";
            sql += " ADD COLUMN `mk_pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 상품명)',";
            sql += " ADD COLUMN `mk_opname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 주문선택사항)',";
            sql += " ADD COLUMN `mk_ordtime` TIMESTAMP NULL COMMENT '향천주문개발(오픈마켓 - 주문일)',";
            sql += " ADD COLUMN `mk_paytime` TIMESTAMP NULL COMMENT '향천주문개발(오픈마켓 - 결제일)',";
            sql += " ADD COLUMN `mk_coltime` TIMESTAMP NULL COMMENT '향천주문개발(오픈마켓 - 수집일)',";
            sql += " ADD COLUMN `mk_qnt` DOUBLE NOT NULL DEFAULT '0' COMMENT '향천주문개발(오픈마켓 - 주문수량)',";
            sql += " ADD COLUMN `mk_total` DOUBLE NOT NULL DEFAULT '0' COMMENT '향천주문개발(오픈마켓 - 판매가)',";
            sql += " ADD COLUMN `mk_buyid` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 구매자ID)',";
            sql += " ADD COLUMN `mk_buyname` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 구매자명)',";
            sql += " ADD COLUMN `mk_buytelno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 구매자전화번호)',";
            sql += " ADD COLUMN `mk_buyhpno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 구매자휴대폰번호)',";
            sql += " ADD COLUMN `mk_receivname` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 수령자명)',";
            sql += " ADD COLUMN `mk_receivtelno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 수령자전화번호)',";
            sql += " ADD COLUMN `mk_receivhpno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 수령자휴대폰번호)',";
            sql += " ADD COLUMN `mk_deltype` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 배송방법)',";
            sql += " ADD COLUMN `mk_delprice` DOUBLE NOT NULL DEFAULT '0' COMMENT '향천주문개발(오픈마켓 - 배송비금액)',";
            sql += " ADD COLUMN `mk_delzip` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 배송지우편번호)',";
            sql += " ADD COLUMN `mk_deladdr` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 배송지주소)',";
            sql += " ADD COLUMN `mk_delmsg` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 배송메세지)',";
            sql += " ADD COLUMN `mk_delname` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 배송사명)',";
            sql += " ADD COLUMN `mk_invoice` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 송장번호)',";
            sql += " ADD COLUMN `mk_caution` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 주의메세지)',";
            sql += " ADD COLUMN `mk_ordno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 주문고유번호)',";
            sql += " ADD COLUMN `mk_pcode` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 마스터상품코드)',";
            sql += " ADD COLUMN `mk_sitecode` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 판매사이트코드)',";
            sql += " ADD COLUMN `mk_siteordno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 판매사이트 주문번호)',";
            sql += " ADD COLUMN `mk_sitepcode` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 판매사이트 상품코드)',";
            sql += " ADD COLUMN `mk_add` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 판매사이트 추가구매옵션)',";
            sql += " ADD COLUMN `mk_opprice` DOUBLE NOT NULL DEFAULT '0' COMMENT '향천주문개발(오픈마켓 - 주문선택사항금액)',";
            sql += " ADD COLUMN `mk_addprice` DOUBLE NOT NULL DEFAULT '0' COMMENT '향천주문개발(오픈마켓 - 추가구매옵션금액)',";
            sql += " ADD COLUMN `mk_price` DOUBLE NOT NULL DEFAULT '0' COMMENT '향천주문개발(오픈마켓 - 원가)',";
            sql += " ADD COLUMN `mk_amount` DOUBLE NOT NULL DEFAULT '0' COMMENT '향천주문개발(오픈마켓 - 공급가액)'"; 
            GVar.Db.ExecuteNonQuerySilent(sql);

            // This is the only call that passes ten arguments, ending with string.Empty and
            // "ALL_USERS".
            UpdateAuthorityItem("(GV)TOTAL_CUSTOMER_BRAMEZA", "모든 거래처 조회기능", 90, false, false, false, false, false, string.Empty, "ALL_USERS");

            // With DEFAULT '0', every existing employee starts with a limitday of 0.
            sql = "ALTER TABLE `employees`";
            sql += " ADD COLUMN `limitday` INT(11) NOT NULL DEFAULT '0' COMMENT '향천주문개발건[기간설정과거일자전표제한일수]'";
            GVar.Db.ExecuteNonQuerySilent(sql);

            UpdateAuthorityItem("(GV)FRMSLIP_BRAMEZA_TERM_EDIT", "기간설정 과거일자 전표제한", 90);

            // Has the same pair structure and cascading as brameza_linkagecust_sync, but over
            // product_m codes.
            sql = "CREATE TABLE `brameza_prod_similar` (";
            sql += " `pcode_a` INT(11) NOT NULL COMMENT '상품코드A',";
            sql += " `pcode_b` INT(11) NOT NULL COMMENT '상품코드B',";
            sql += " PRIMARY KEY(`pcode_a`, `pcode_b`),";
            sql += " CONSTRAINT `fk_brameza_prod_similar__pcode_a` FOREIGN KEY(`pcode_a`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sql += " CONSTRAINT `fk_brameza_prod_similar__pcode_b` FOREIGN KEY(`pcode_b`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sql += " )";
            sql += " COMMENT = '향천전용 유사상품정의'";
            sql += " CHARSET = utf8";
            sql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(sql);

            // The remaining registrations differ in how many boolean flags they pass: none, one,
            // or five.
            UpdateAuthorityItem("BramezaInvoiceManageUC", "송장등록관리", 90);
            UpdateAuthorityItem("BramezaPackQtyChangeManageUC", "내품수량 일괄변경", 90, true);
            UpdateAuthorityItem("PalletCodeManageUC", "파렛트 코드관리", 90, true, true, true, true, false);
            UpdateAuthorityItem("PalletReportUC", "파렛트 입출현황", 90, false, false, false, false, false);
            UpdateAuthorityItem("BramezaSaleOrdImportUC", "온라인 주문엑셀 가져오기", 90);
            UpdateAuthorityItem("BramezaSaleImportUC", "온라인 매출엑셀 가져오기", 90);
            UpdateAuthorityItem("BramezaOpenMarketReportUC", "온라인 보고서", 90);
            UpdateAuthorityItem("BramezaProdReturnRateUC", "거래처별 상품반품 비율관리", 90, true, true, true, true, false);
            UpdateAuthorityItem("BramezaLinkageCustSyncUC", "사업장간 거래처 매핑관리", 90, true, true, true, true, false);

            // This is reached after every call above has returned, whatever each SQL statement did
            // in the database.
            return true;
        }
	}
}

/*
 * Extends an existing MySQL schema for three add-on features, each through its own private method
 * that returns a bool. Every method builds DDL or seed-data SQL by string concatenation into one
 * reused local and passes each statement to GVar.Db.ExecuteNonQuerySilent, one statement per call.
 * The methods ignore what each call returns and always return true, so a failed statement does not
 * stop the statements after it. Within the godo5 method, the order matters: godo5_key is created
 * first because the later mapping and sync tables declare foreign keys to it, and godo5_code must
 * exist before its seed rows are inserted.
 */
#region 리전 : 네임스페이스 모듈

using MjLib;
using MjWpfForms;

using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Grid;

#endregion

namespace J3Main
{
    /// <summary>
    /// AddonRegisterWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AddonRegisterWindow : Window
    {
        #region DB자료 수정을 위한 쿼리 함수 모음

        /// <summary>
        /// DB 자료수정 - 무토주문개발
        /// </summary>
        /// <returns></returns>
        private bool DbUpdate_AllalorManage()
        {
            /////////////////////////////////////////////////////////////////////////////////////
            // 제품
            // product_m
            string sQuery = string.Empty;
            // All twelve product columns are added by a single ALTER TABLE, which MySQL applies as
            // one statement: if any one of these columns already exists, the whole statement fails
            // and none of the others are added. A new column is therefore safer in its own
            // statement. Every fragment except the last must end with a comma and begin with a
            // space, because the pieces are joined with no separator.
            sQuery = "";
            sQuery += "ALTER TABLE `product_m`";
            sQuery += " ADD COLUMN `goods_kr` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '무토주문개발_제품명(한글)',";
            sQuery += " ADD COLUMN `goods_eng` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '무토주문개발_제품명(영문)',";
            sQuery += " ADD COLUMN `goods_color` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '무토주문개발_색상',";
            sQuery += " ADD COLUMN `goods_size` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '무토주문개발_사이즈',";
            sQuery += " ADD COLUMN `goods_origin` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '무토주문개발_원산지',";
            // Numeric columns take a quoted default such as '0', which MySQL converts to the
            // column type. goods_stype further down uses an unquoted 0 to the same effect.
            sQuery += " ADD COLUMN `goods_cbm` DOUBLE NOT NULL DEFAULT '0' COMMENT '무토주문개발_CBM',";
            // The flag is stored as TINYINT(1), with 0 meaning in stock and 1 meaning out of stock
            // according to the column comment. goods_saletype uses three values (0, 1, 2) instead.
            sQuery += " ADD COLUMN `goods_zerostock` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '무토주문개발_재고없음(0:재고있음, 1:재고없음)',";
            sQuery += " ADD COLUMN `goods_volume` DOUBLE NOT NULL DEFAULT '0' COMMENT '무토주문개발_부피',";
            sQuery += " ADD COLUMN `goods_cbm_s` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '무토주문개발_CBM(문자형)',";
            sQuery += " ADD COLUMN `goods_hscode` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '무토주문개발_hscode',";
            sQuery += " ADD COLUMN `goods_stype` TINYINT(4) NOT NULL DEFAULT 0 COMMENT '무토주문개발_제품상품콤보(0:제품, 1:상품)',";
            sQuery += " ADD COLUMN `goods_saletype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '무토주문개발_판매구분(0:판매, 1:미판매, 2:일시품절)'";
            // The return value is discarded, so the product_d statement below runs whether or not
            // this ALTER succeeded.
            GVar.Db.ExecuteNonQuerySilent(sQuery);

            // product_d
            sQuery = "";
            sQuery += "ALTER TABLE `product_d`";
            // Kept as a separate statement from product_m, so this column is added even when the
            // product_m ALTER fails because its columns already exist.
            sQuery += " ADD COLUMN `goods_buyprice` DOUBLE NOT NULL DEFAULT '0' COMMENT '무토주문개발_실매입가'";
            GVar.Db.ExecuteNonQuerySilent(sQuery);
            // end.
            /////////////////////////////////////////////////////////////////////////////////////

            /////////////////////////////////////////////////////////////////////////////////////
            // 주문
            // sale_ord_m
            sQuery = "ALTER TABLE `sale_ord_m`";
            // The two path columns below are VARCHAR(300), wider than the 100-character attachment
            // and invoice fields, because they hold file paths. buy_ord_m receives only the first
            // two of these four columns.
            sQuery += " ADD COLUMN `attachment_moto` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '무토주문개발건(첨부파일)',";
            sQuery += " ADD COLUMN `invoiceno_moto` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '무토주문개발건(송장번호)',";
            sQuery += " ADD COLUMN `addfield1_moto` VARCHAR(300) NOT NULL DEFAULT '' COMMENT '무토주문개발건(디자인원본파일경로)',";
            sQuery += " ADD COLUMN `addfield2_moto` VARCHAR(300) NOT NULL DEFAULT '' COMMENT '무토주문개발건(작업지시서경로)'";
            GVar.Db.ExecuteNonQuerySilent(sQuery);

            // buy_ord_m
            sQuery = "ALTER TABLE `buy_ord_m`";
            // This adds the same two column definitions as the first two in sale_ord_m. Keep the
            // names and sizes identical if code treats the sale and buy order headers alike.
            sQuery += " ADD COLUMN `attachment_moto` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '무토주문개발건(첨부파일)',";
            sQuery += " ADD COLUMN `invoiceno_moto` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '무토주문개발건(송장번호)'";
            GVar.Db.ExecuteNonQuerySilent(sQuery);

            // ordnotice
            sQuery = "ALTER TABLE `ordnotice` ADD COLUMN `attachment_moto` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '무토주문개발건(첨부파일)'";
            // This is a single-column ALTER, so it has no comma handling. It fails on its own if
            // attachment_moto is already present.
            GVar.Db.ExecuteNonQuerySilent(sQuery);

            // sale_ord_d
            sQuery = "ALTER TABLE `sale_ord_d`";
            // delay_remarks is added to both detail tables, sale_ord_d here and buy_ord_d next,
            // with the same definition.
            sQuery += " ADD COLUMN `delay_remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '무토주문개발건(Delay일정)'";
            GVar.Db.ExecuteNonQuerySilent(sQuery);

            // buy_ord_d
            sQuery = "ALTER TABLE `buy_ord_d`";
            sQuery += " ADD COLUMN `delay_remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '무토주문개발건(Delay일정)'";
            GVar.Db.ExecuteNonQuerySilent(sQuery);

            // 상호 추가정보 추가
            sQuery = "ALTER TABLE `customers` ADD COLUMN `goalsale_moto` DOUBLE NOT NULL DEFAULT 0 COMMENT '무토주문개발건_목표매출금액'";
            // The target sales amount is a DOUBLE that defaults to 0, so existing customer rows
            // read as having no target instead of NULL.
            GVar.Db.ExecuteNonQuerySilent(sQuery);
            // end.
            /////////////////////////////////////////////////////////////////////////////////////

            return true;
        }

        /// <summary>
        /// DB 자료수정 - 고도몰5
        /// </summary>
        /// <returns></returns>
        private bool DbUpdate_Godo5Manage()
        {
            /////////////////////////////////////////////////////////////////////////////////////
            // 테이블 정리
            string sQuery = string.Empty;

            // 고도몰5 인증키 관리
            sQuery = "";
            // This must run before every other CREATE TABLE in this method, since godo5_prod,
            // godo5_sale_m, godo5_ord_m, godo5_cust and godo5_delivery all declare foreign keys to
            // godo5_key(code). Without IF NOT EXISTS, running it again fails, and the method
            // continues.
            sQuery += "CREATE TABLE `godo5_key` (";
            sQuery += " `code` INT NOT NULL AUTO_INCREMENT COMMENT '고유번호',";
            sQuery += " `name` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '사이트명',";
            sQuery += " `partner_key` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '제휴사고유키',";
            sQuery += " `api_key` VARCHAR(200) NOT NULL DEFAULT '' COMMENT 'API승인키', ";
            // ccode and ocode are the only nullable columns, so a key row can be saved before any
            // customer or business site is linked to it.
            sQuery += " `ccode` INT(11) NULL DEFAULT NULL COMMENT '거래처코드',";
            sQuery += " `ocode` INT(11) NULL DEFAULT NULL COMMENT '사업장코드',";
            // sync_type selects which unit price order synchronisation uses. The column comment
            // defines 0 and 1, and the default is 0.
            sQuery += " `sync_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '주문동기화구분(0:고도몰상품단가, 1:천년상품단가)',";
            sQuery += " PRIMARY KEY (`code`)";
            sQuery += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='고도몰5 인증키 관리'";
            GVar.Db.ExecuteNonQuerySilent(sQuery);

            // product_m
            sQuery = "";
            sQuery += "ALTER TABLE `product_m`";
            // The default is NULL rather than '', so a product with no external code can be told
            // apart from one mapped to an empty string.
            sQuery += " ADD COLUMN `godo5_code` VARCHAR(50) NULL DEFAULT NULL COMMENT '고도몰5 자체상품코드'";
            GVar.Db.ExecuteNonQuerySilent(sQuery);

            sQuery = "";
            // The composite primary key (g5_kcode, pcode, g5_pmcode, g5_pdcode) lets one local
            // product map to several external option rows. For example, key 1 and product 10 can
            // be paired with master 'A' and options '01' and '02' as two distinct rows. Inserting
            // the same four values twice is rejected.
            sQuery += "CREATE TABLE `godo5_prod` (";
            sQuery += " `g5_kcode` INT(11) NOT NULL COMMENT  '고도몰5코드',";
            sQuery += " `pcode` INT(11) NOT NULL COMMENT  '상품코드',";
            sQuery += " `g5_pmcode` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '고도몰5 마스터코드',";
            sQuery += " `g5_pdcode` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '고도몰5 옵션코드',";
            sQuery += " `g5_pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '고도몰5 상품명',";
            sQuery += " `g5_opname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '고도몰5 옵션명',";
            sQuery += " `g5_goodsPrice` DOUBLE NOT NULL DEFAULT '0' COMMENT '판매가',";
            sQuery += " `g5_fixedPrice` DOUBLE NOT NULL DEFAULT '0' COMMENT '정가',";
            sQuery += " `g5_costPrice` DOUBLE NOT NULL DEFAULT '0' COMMENT '매입가',";
            sQuery += " `g5_optionPrice` DOUBLE NOT NULL DEFAULT '0' COMMENT '옵션가',";
            sQuery += " `g5_tax_yn` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '고도몰5과면세구분',";
            // data_created has no default, so inserts are expected to supply it. data_updated is
            // refreshed by MySQL on every row update through ON UPDATE CURRENT_TIMESTAMP.
            sQuery += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sQuery += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sQuery += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQuery += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sQuery += " PRIMARY KEY (`g5_kcode`, `pcode`, `g5_pmcode`, `g5_pdcode`),";
            sQuery += " INDEX `fk_godo5_prod__g5_kcode` (`g5_kcode`),";
            sQuery += " INDEX `fk_godo5_prod__pcode` (`pcode`),";
            sQuery += " INDEX `idx_godo5_prod__g5_pmcode` (`g5_pmcode`),";
            sQuery += " INDEX `idx_godo5_prod__g5_pdcode` (`g5_pdcode`),";
            // Both foreign keys cascade. Deleting a godo5_key row or a product_m row removes its
            // mapping rows, and changing either referenced code rewrites g5_kcode or pcode here.
            sQuery += " CONSTRAINT `fk_godo5_prod__g5_kcode` FOREIGN KEY (`g5_kcode`) REFERENCES `godo5_key` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sQuery += " CONSTRAINT `fk_godo5_prod__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sQuery += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='고도몰5 상품 매핑 테이블'";
            GVar.Db.ExecuteNonQuerySilent(sQuery);

            sQuery = "";
            // This is a lookup dictionary keyed by (cate_code, code), so the same code string may
            // appear under different categories. The seed data below relies on this.
            sQuery += "CREATE TABLE `godo5_code` (";
            sQuery += " `cate_code` INT(11) NOT NULL COMMENT '카테고리 코드',";
            sQuery += " `code` VARCHAR(50) NOT NULL COMMENT '코드',";
            sQuery += " `name` VARCHAR(100) NOT NULL COMMENT '코드명',";
            sQuery += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sQuery += " PRIMARY KEY (`cate_code`, `code`)";
            sQuery += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='고도몰5 코드사전'";
            GVar.Db.ExecuteNonQuerySilent(sQuery);

            // 고도몰5 매출 동기화 테이블
            sQuery = "";
            // This links local sale_m masters to external order numbers for each key. The
            // three-part primary key lets one sale carry several orderNo values, and cascading
            // deletes drop the link when the key or the sale is deleted.
            sQuery += "CREATE TABLE `godo5_sale_m` (";
            sQuery += " `g5_kcode` INT(11) NOT NULL COMMENT '고도몰5코드',";
            sQuery += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
            sQuery += " `orderNo` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '고도몰5 주문번호',";
            sQuery += " PRIMARY KEY (`g5_kcode`, `midx`, `orderNo`),";
            sQuery += " CONSTRAINT `fk_godo5_sale_m__g5_kcode` FOREIGN KEY (`g5_kcode`) REFERENCES `godo5_key` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sQuery += " CONSTRAINT `fk_godo5_sale_m__midx` FOREIGN KEY (`midx`) REFERENCES `sale_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE";
            sQuery += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='매출 고도몰5 동기화'";
            GVar.Db.ExecuteNonQuerySilent(sQuery);

            // 고도몰5 주문 동기화 테이블
            sQuery = "";
            // This has the same shape as godo5_sale_m but references sale_ord_m(midx) instead of
            // sale_m. It must run after the sale_ord_m table exists, or the foreign key cannot be
            // created.
            sQuery += "CREATE TABLE `godo5_ord_m` (";
            sQuery += " `g5_kcode` INT(11) NOT NULL COMMENT '고도몰5코드',";
            sQuery += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
            sQuery += " `orderNo` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '고도몰5 주문번호',";
            sQuery += " PRIMARY KEY (`g5_kcode`, `midx`, `orderNo`),";
            sQuery += " CONSTRAINT `fk_godo5_ord_m__g5_kcode` FOREIGN KEY (`g5_kcode`) REFERENCES `godo5_key` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sQuery += " CONSTRAINT `fk_godo5_ord_m__midx` FOREIGN KEY (`midx`) REFERENCES `sale_ord_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE";
            sQuery += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='주문 고도몰5 동기화'";
            GVar.Db.ExecuteNonQuerySilent(sQuery);

            sQuery = "";
            // This uses a surrogate AUTO_INCREMENT key with no unique constraint on ccode,
            // g5_kcode or the member fields. The same customer can therefore be mapped more than
            // once, and lookups by orderer name, member number or member id are served by the
            // separate indexes.
            sQuery += "CREATE TABLE `godo5_cust` (";
            sQuery += " `code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '고유번호',";
            sQuery += " `ccode` INT(11) NOT NULL COMMENT '거래처코드',";
            sQuery += " `g5_kcode` INT(11) NOT NULL COMMENT '고도몰5코드',";
            sQuery += " `ordername` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '고도몰5 주문자명',";
            sQuery += " `memno` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '고도몰5 회원번호',";
            sQuery += " `memid` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '고도몰5 회원아이디',";
            sQuery += " PRIMARY KEY (`code`),";
            sQuery += " INDEX `fk_godo5_cust__ccode` (`ccode`),";
            sQuery += " INDEX `fk_godo5_cust__g5_kcode` (`g5_kcode`),";
            sQuery += " INDEX `idx_godo5_cust__ordername` (`ordername`),";
            sQuery += " INDEX `idx_godo5_cust__memno` (`memno`),";
            sQuery += " INDEX `idx_godo5_cust__memid` (`memid`),";
            sQuery += " CONSTRAINT `fk_godo5_cust__ccode` FOREIGN KEY (`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sQuery += " CONSTRAINT `fk_godo5_cust__g5_kcode` FOREIGN KEY (`g5_kcode`) REFERENCES `godo5_key` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sQuery += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='고도몰 거래처 매핑 테이블'";
            GVar.Db.ExecuteNonQuerySilent(sQuery);

            sQuery = "";
            // Courier codes are scoped to a key by the (g5_kcode, code) primary key, so two sites
            // can each define the same code. Rows cascade away with their godo5_key row.
            sQuery += "CREATE TABLE `godo5_delivery` (";
            sQuery += " `g5_kcode` INT(11) NOT NULL COMMENT '고도몰5코드',";
            sQuery += " `code` VARCHAR(50) NOT NULL COMMENT '코드',";
            sQuery += " `name` VARCHAR(100) NOT NULL COMMENT '코드명',";
            sQuery += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sQuery += " PRIMARY KEY (`g5_kcode`, `code`),";
            sQuery += " INDEX `fk_godo5_delivery__g5_kcode` (`g5_kcode`),";
            sQuery += " CONSTRAINT `fk_godo5_delivery__g5_kcode` FOREIGN KEY (`g5_kcode`) REFERENCES `godo5_key` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sQuery += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='고도몰5 배송업체'";
            GVar.Db.ExecuteNonQuerySilent(sQuery);
            // end.
            /////////////////////////////////////////////////////////////////////////////////////

            /////////////////////////////////////////////////////////////////////////////////////
            // 자료 넣기
            // godo5_code
            sQuery = "";
            // This is one multi-row INSERT with no IGNORE clause. When it runs again, the first
            // duplicate (cate_code, code) pair makes MySQL reject the whole statement, so no rows
            // are added twice. The categories, as named in the remarks column, are 0 dateType, 1
            // orderStatus, 2 orderChannel, 3 searchType, 4 orderTypeFl, 5 firstSaleFl, 6
            // settleKind and 7 deliveryFixFl.
            sQuery += "INSERT INTO `godo5_code` (`cate_code`, `code`, `name`, `remarks`)";
            sQuery += " VALUES";
            sQuery += " (0, 'modify', '수정일', 'dateType 코드값'),";
            sQuery += " (0, 'order', '주문일', 'dateType 코드값'),";
            sQuery += " (1, 'b1', '반품접수', 'orderStatus 코드값'),";
            sQuery += " (1, 'b2', '반송중', 'orderStatus 코드값'),";
            sQuery += " (1, 'b3', '반품보류', 'orderStatus 코드값'),";
            sQuery += " (1, 'b4', '반품회수완료', 'orderStatus 코드값'),";
            sQuery += " (1, 'c1', '자동취소', 'orderStatus 코드값'),";
            sQuery += " (1, 'c2', '품절취소', 'orderStatus 코드값'),";
            sQuery += " (1, 'c3', '관리자취소', 'orderStatus 코드값'),";
            sQuery += " (1, 'c4', '고객취소요청', 'orderStatus 코드값'),";
            sQuery += " (1, 'd1', '배송중', 'orderStatus 코드값'),";
            sQuery += " (1, 'd2', '배송완료', 'orderStatus 코드값'),";
            sQuery += " (1, 'e1', '교환접수', 'orderStatus 코드값'),";
            // 'e2' has the same display name as 'b2'. Code values, not names, must be used to tell
            // the status rows apart.
            sQuery += " (1, 'e2', '반송중', 'orderStatus 코드값'),";
            sQuery += " (1, 'e3', '재배송중', 'orderStatus 코드값'),";
            sQuery += " (1, 'e4', '교환보류', 'orderStatus 코드값'),";
            sQuery += " (1, 'e5', '교환완료', 'orderStatus 코드값'),";
            sQuery += " (1, 'f1', '결제시도', 'orderStatus 코드값'),";
            sQuery += " (1, 'f2', '고객결제중단', 'orderStatus 코드값'),";
            sQuery += " (1, 'f3', '결제실패', 'orderStatus 코드값'),";
            sQuery += " (1, 'g1', '상품준비중', 'orderStatus 코드값'),";
            sQuery += " (1, 'g2', '구매발주', 'orderStatus 코드값'),";
            sQuery += " (1, 'g3', '상품입고', 'orderStatus 코드값'),";
            sQuery += " (1, 'g4', '상품출고', 'orderStatus 코드값'),";
            sQuery += " (1, 'o1', '입금대기', 'orderStatus 코드값'),";
            sQuery += " (1, 'p1', '결제완료', 'orderStatus 코드값'),";
            sQuery += " (1, 'r1', '환불접수', 'orderStatus 코드값'),";
            sQuery += " (1, 'r2', '환불보류', 'orderStatus 코드값'),";
            sQuery += " (1, 'r3', '환불완료', 'orderStatus 코드값'),";
            sQuery += " (1, 's1', '구매확정', 'orderStatus 코드값'),";
            sQuery += " (1, 'z1', '추가입금대기', 'orderStatus 코드값'),";
            sQuery += " (1, 'z2', '추가결제완료', 'orderStatus 코드값'),";
            sQuery += " (1, 'z3', '추가배송중', 'orderStatus 코드값'),";
            sQuery += " (1, 'z4', '추가배송완료', 'orderStatus 코드값'),";
            sQuery += " (1, 'z5', '교환추가완료', 'orderStatus 코드값'),";
            sQuery += " (2, 'naverpay', '네이버페이 주문', 'orderChannel 코드값'),";
            sQuery += " (2, 'payco', '페이코 주문', 'orderChannel 코드값'),";
            sQuery += " (2, 'shop', '쇼핑몰 주문', 'orderChannel 코드값'),";
            sQuery += " (3, 'orderCellPhone', '주문자 휴대폰번호', 'searchType 코드값'),";
            sQuery += " (3, 'orderPhone', '주문자 전화번호', 'searchType 코드값'),";
            sQuery += " (3, 'receiverCellPhone', '수령자 휴대폰번호', 'searchType 코드값'),";
            sQuery += " (3, 'receiverPhone', '수령자 전화번호', 'searchType 코드값'),";
            sQuery += " (4, 'mobile', '모바일', 'orderTypeFl 코드값'),";
            // 'pc' also appears under cate_code 6 as a settleKind value. Both rows insert without
            // conflict because the primary key includes cate_code, so any lookup must filter by
            // category as well as code.
            sQuery += " (4, 'pc', 'PC', 'orderTypeFl 코드값'),";
            sQuery += " (4, 'write', '수기', 'orderTypeFl 코드값'),";
            sQuery += " (5, 'y', '첫구매', 'firstSaleFl 코드값'),";
            sQuery += " (6, 'eb', '에스크로 계좌이체', 'settleKind 코드값'),";
            sQuery += " (6, 'ec', '에스크로 신용카드', 'settleKind 코드값'),";
            sQuery += " (6, 'ev', '에스크로 가상계좌', 'settleKind 코드값'),";
            sQuery += " (6, 'fa', '간편결제 무통장입금', 'settleKind 코드값'),";
            sQuery += " (6, 'fb', '간편결제 계좌이체', 'settleKind 코드값'),";
            sQuery += " (6, 'fc', '간편결제 신용카드', 'settleKind 코드값'),";
            sQuery += " (6, 'fh', '간편결제 휴대폰', 'settleKind 코드값'),";
            sQuery += " (6, 'fp', '간편결제 포인트', 'settleKind 코드값'),";
            sQuery += " (6, 'fv', '간편결제 가상계좌', 'settleKind 코드값'),";
            sQuery += " (6, 'gb', '무통장 입금', 'settleKind 코드값'),";
            sQuery += " (6, 'gd', '예치금', 'settleKind 코드값'),";
            sQuery += " (6, 'gm', '마일리지', 'settleKind 코드값'),";
            sQuery += " (6, 'gr', '기타', 'settleKind 코드값'),";
            sQuery += " (6, 'gz', '전액할인', 'settleKind 코드값'),";
            sQuery += " (6, 'pb', '계좌이체', 'settleKind 코드값'),";
            sQuery += " (6, 'pc', '신용카드', 'settleKind 코드값'),";
            sQuery += " (6, 'ph', '휴대폰', 'settleKind 코드값'),";
            sQuery += " (6, 'pv', '가상계좌', 'settleKind 코드값'),";
            sQuery += " (7, 'count', '수량별', 'deliveryFixFl 코드값'),";
            sQuery += " (7, 'fixed', '고정', 'deliveryFixFl 코드값'),";
            sQuery += " (7, 'free', '무료', 'deliveryFixFl 코드값'),";
            sQuery += " (7, 'price', '가격별', 'deliveryFixFl 코드값'),";
            sQuery += " (7, 'weight', '무게별', 'deliveryFixFl 코드값')";
            GVar.Db.ExecuteNonQuerySilent(sQuery);
            // end.
            /////////////////////////////////////////////////////////////////////////////////////

            /////////////////////////////////////////////////////////////////////////////////////
            // 주문 테이블 필드 추가
            sQuery = "ALTER TABLE `sale_ord_d`";
            // The three external order reference columns go onto sale_ord_d, the order detail
            // table, and are added together, so they either all appear or none do.
            sQuery += " ADD COLUMN `godo5_orderno_mast` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '고도몰5 주문마스터번호',";
            sQuery += " ADD COLUMN `godo5_orderno_det` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '고도몰5 주문디테일번호',";
            sQuery += " ADD COLUMN `godo5_key_c` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '고도몰5 사이트 키값'";
            GVar.Db.ExecuteNonQuerySilent(sQuery);
            // end.
            /////////////////////////////////////////////////////////////////////////////////////            

            return true;
        }

        /// <summary>
        /// DB 자료수정 - 로젠택배
        /// </summary>
        /// <returns></returns>
        private bool DbUpdate_Ilogen()
        {
            /////////////////////////////////////////////////////////////////////////////////////
            // 로젠택배 송장번호
            string sQuery = string.Empty;
            // The invoice table has no foreign keys, so it can be created in any order relative to
            // the other tables. As with the other CREATE TABLE statements, it fails when run again
            // while the method still returns true.
            sQuery = "CREATE TABLE `ilogen_invoice` (";
            sQuery += " `invoice` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '송장번호',";
            // useyn tracks an invoice number's state: 0 unused, 1 being issued and 2 used,
            // according to the column comment. The index on useyn supports picking invoices by
            // state.
            sQuery += " `useyn` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '사용여부(0:미사용, 1:발행중, 2:사용완료)',";
            sQuery += " `sndCustNm` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '송화인명',";
            sQuery += " `sndTelNo` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '송)연락처',";
            sQuery += " `sndHandNo` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '송)휴대폰',";
            sQuery += " `sndZipCd` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '송)하인우편번호',";
            sQuery += " `sndZipSeq` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '송)우편일련변호',";
            sQuery += " `sndCustAddr1` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '송)주소1',";
            sQuery += " `sndCustAddr2` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '송)주소2',";
            sQuery += " `rcvCustNm` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '수하인명',";
            sQuery += " `rcvTelNo` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '수)전화',";
            sQuery += " `rcvHandNo` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '수)휴대폰',";
            sQuery += " `rcvZipCd` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '수)우편번호',";
            sQuery += " `rcvZipSeq` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '수)우편일련번호',";
            sQuery += " `rcvCustAddr1` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '수)주소1',";
            sQuery += " `rcvCustAddr2` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '수)주소2',";
            sQuery += " `goodsNm` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '상품명',";
            sQuery += " `a1` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '도착점코드',";
            sQuery += " `a2` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '읍면동',";
            sQuery += " `a3` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '분류코드',";
            sQuery += " `a4` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '우편번호',";
            sQuery += " `a5` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '제주지역여부',";
            sQuery += " `a6` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '해운지역여부',";
            sQuery += " `a7` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '산간지역여부',";
            sQuery += " `freightcode` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '운임코드',";
            sQuery += " `takeDt` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '접수일자',";
            sQuery += " `remarks` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '비고',";
            // The _Real columns hold copies of the recipient name and phone numbers with asterisks
            // removed, per their comments, alongside the original values.
            sQuery += " `rcvCustNm_Real` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '수하인명(별표제거)',";
            sQuery += " `rcvTelNo_Real` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '수)전화(별표제거)',";
            sQuery += " `rcvHandNo_Real` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '수)휴대폰(별표제거)',";
            sQuery += " `goodscnt` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '상품수량',";
            // takesn is the only integer column apart from the DOUBLE shipcharge, a per-day
            // sequence that defaults to 0. takeDt, the acceptance date it counts within, is stored
            // as VARCHAR.
            sQuery += " `takesn` INT(11) NOT NULL DEFAULT '0' COMMENT '접수일자기준순번',";
            sQuery += " `salesnm` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '배송영업소명',";
            sQuery += " `bran_cd` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '송하인지점코드',";
            sQuery += " `bran_nm` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '송하인지점명',";
            sQuery += " `sales_cd` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '송하인영업소코드',";
            sQuery += " `sales_nm` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '송하인영업소정보',";
            sQuery += " `shipcharge` DOUBLE NOT NULL DEFAULT '0' COMMENT '배송비',";
            // The invoice string alone is the primary key, so each invoice number can occupy only
            // one row.
            sQuery += " PRIMARY KEY (`invoice`),";
            sQuery += " INDEX `idx_ilogen_invoice__useyn` (`useyn`)";
            sQuery += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='로젠택배 송장번호'";
            GVar.Db.ExecuteNonQuerySilent(sQuery);
            // end.

            // 송장번호 컬럼 추가
            sQuery = "ALTER TABLE `sale_ord_d`";
            // The same invoiceno_det_moto column is added to sale_ord_d and then to buy_ord_d in
            // separate statements, so a failure on one table does not prevent the other.
            sQuery += " ADD COLUMN `invoiceno_det_moto` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '무토주문개발건(송장번호)'";
            GVar.Db.ExecuteNonQuerySilent(sQuery);
            sQuery = "ALTER TABLE `buy_ord_d`";
            sQuery += " ADD COLUMN `invoiceno_det_moto` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '무토주문개발건(송장번호)'";
            GVar.Db.ExecuteNonQuerySilent(sQuery);            

            // true is returned unconditionally, so callers cannot learn from this result whether
            // any of the statements above failed.
            return true;
        }
        #endregion
    }
}

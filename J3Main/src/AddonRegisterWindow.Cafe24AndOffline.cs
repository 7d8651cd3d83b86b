/*
 * Schema-upgrade routines for AddonRegisterWindow, each sending a fixed sequence of MySQL DDL and
 * seed statements through GVar.Db.ExecuteNonQuerySilent and then returning true. The cafe24
 * routine creates a key table first and hangs the other cafe24 tables off it by cascading foreign
 * keys, adds a product code column, fills two lookup tables with fixed rows, and registers three
 * screens through UpdateAuthorityItem. The other routines add lot, delivery-time, progress and
 * staff columns to existing sales and purchase tables, insert one option row, and create a card
 * approval log table. No statement's result is checked, so statement order alone decides which
 * tables exist when later statements reference them.
 */
#region Namespaces
using System.IO.Compression;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Threading;
using MjLib;
using Newtonsoft.Json.Linq;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Controls;
#endregion


namespace J3Main {
    public partial class AddonRegisterWindow : Window {
        /// <summary>
        /// Builds the cafe24 schema in dependency order. cafe24_key comes first because
        /// cafe24_prod, cafe24_sale_m, cafe24_ord_m, cafe24_cust and cafe24_exception all declare
        /// foreign keys to cafe24_key(code). Each statement is a separate call whose outcome is
        /// ignored. The CREATE TABLE statements have no IF NOT EXISTS, and MySQL rejects those for
        /// a table that is already there. The method then carries on to the next statement and
        /// still returns true.
        /// </summary>
        private bool DbUpdate_Cafe24Manage() {
            string query = string.Empty;

            // The unique index on (shop_no, mall_id) allows one key row per shop number within a
            // mall. A second row with shop_no 1 and the same mall_id is rejected. The same mall_id
            // with shop_no 2 is accepted. The token and expiry columns start empty or NULL and are
            // meant to be filled in later, not by this statement.
            query = ""
                + "CREATE TABLE `cafe24_key` ("
                + "	`code` INT NOT NULL AUTO_INCREMENT COMMENT '고유번호', "
                + "	`shop_no` INT(11) NOT NULL DEFAULT '1' COMMENT '멀티쇼핑몰 번호', "
                + "	`name` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '사이트명', "
                + "	`mall_id` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '카페24몰생성ID', "
                + "	`redirect` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '리다이렉트URI', "
                + "	`client_id` VARCHAR(200) NOT NULL DEFAULT '' COMMENT 'Client ID', "
                + "	`secret_key` VARCHAR(200) NOT NULL DEFAULT '' COMMENT 'Client Secret Key', "
                + "	`ccode` INT(11) NULL DEFAULT NULL COMMENT '거래처코드', "
                + "	`ocode` INT(11) NULL DEFAULT NULL COMMENT '사업장코드', "
                + "	`sync_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '주문동기화구분(0:카페24상품단가, 1:천년상품단가)', "
                + "	`accesstoken` VARCHAR(200) NOT NULL DEFAULT '' COMMENT 'access 인증 토큰', "
                + "	`refreshtoken` VARCHAR(200) NOT NULL DEFAULT '' COMMENT 'refresh 인증 토큰', "
                + "	`expires_at` DATETIME NULL DEFAULT NULL COMMENT 'access 토큰 만료일시', "
                + "	`refresh_expires_at` DATETIME NULL DEFAULT NULL COMMENT 'refresh 토큰 만료일시', "
                + "	PRIMARY KEY (`code`), "
                + "	UNIQUE INDEX `uq_cafe24_key_shop_mall` (`shop_no`, `mall_id`) "
                + ") ENGINE=InnoDB CHARSET=utf8 COMMENT='카페24 인증키 관리'"
                + "";
            GVar.Db.ExecuteNonQuerySilent(query);

            // Adds a nullable code column to the existing product_m table. Rows already in
            // product_m get NULL, so no backfill is needed for the ALTER to succeed.
            query = ""
                + "ALTER TABLE `product_m` "
                + " ADD COLUMN `cafe24_code` VARCHAR(50) NULL DEFAULT NULL COMMENT '카페24 자체상품코드'"
                + "";
            GVar.Db.ExecuteNonQuerySilent(query);

            // Maps a product_m row to a cafe24 product/option pair. The primary key covers all
            // five identifying columns, so one internal product may map to several options, and
            // option_code defaults to '' for products without options. Both foreign keys cascade:
            // deleting a cafe24_key row or a product_m row removes its mappings. data_created has
            // no default, so inserts must supply it. data_updated is refreshed by MySQL on every
            // row change.
            query = ""
                + "CREATE TABLE `cafe24_prod` ("
                + "	`c24_kcode` INT(11) NOT NULL COMMENT '카페24쇼핑몰코드', "
                + "	`pcode` INT(11) NOT NULL COMMENT  '상품코드', "
                + "	`product_no` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '카페24 상품번호', "
                + "	`product_code` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '카페24 상품코드', "
                + "	`product_name` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '카페24 상품명', "
                + "	`option_code` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '카페24 옵션코드', "
                + "	`option_name` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '카페24 옵션명', "
                + "	`retail_price` DOUBLE NOT NULL DEFAULT '0' COMMENT '판매가', "
                + "	`price` DOUBLE NOT NULL DEFAULT '0' COMMENT '정가', "
                + "	`supply_price` DOUBLE NOT NULL DEFAULT '0' COMMENT '매입가', "
                + "	`additional_amount` DOUBLE NOT NULL DEFAULT '0' COMMENT '옵션가', "
                + "	`tax_type` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '카페24 과면세구분', "
                + "	`autoyn` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '자동매핑여부(0:자동, 1:수동)', "
                + "	`data_created` DATETIME NOT NULL COMMENT '자료등록일시', "
                + "	`data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자', "
                + "	`data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시', "
                + "	`data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자', "
                + "	PRIMARY KEY (`c24_kcode`, `pcode`, `product_no`, `product_code`, `option_code`), "
                + "	INDEX `fk_cafe24_prod__c24_kcode` (`c24_kcode`), "
                + "	INDEX `fk_cafe24_prod__pcode` (`pcode`), "
                + "	INDEX `idx_cafe24_prod__product_no` (`product_no`), "
                + "	INDEX `idx_cafe24_prod__product_code` (`product_code`), "
                + "	INDEX `idx_cafe24_option_code` (`option_code`), "
                + "	CONSTRAINT `fk_cafe24_prod__c24_kcode` FOREIGN KEY (`c24_kcode`) REFERENCES `cafe24_key` (`code`) ON UPDATE CASCADE ON DELETE CASCADE, "
                + "	CONSTRAINT `fk_cafe24_prod__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE "
                + ") ENGINE=InnoDB CHARSET=utf8 COMMENT='카페24 상품 매핑 테이블'"
                + "";
            GVar.Db.ExecuteNonQuerySilent(query);

            // A code dictionary keyed by (cate_code, code). The category number keeps equal code
            // strings apart. For example, 'mobile' is seeded under both category 2 and category 4,
            // and 'pc' under both 4 and 6, without a key clash.
            query = ""
                + "CREATE TABLE `cafe24_code` ("
                + "	`cate_code` INT(11) NOT NULL COMMENT '카테고리 코드', "
                + "	`code` VARCHAR(50) NOT NULL COMMENT '코드', "
                + "	`name` VARCHAR(100) NOT NULL COMMENT '코드명', "
                + "	`remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고', "
                + "	PRIMARY KEY (`cate_code`, `code`) "
                + ") ENGINE=InnoDB CHARSET=utf8 COMMENT='카페24 코드사전'"
                + "";
            GVar.Db.ExecuteNonQuerySilent(query);

            // Links a cafe24 order to a sale_m master. sale_m(midx) must already exist for the
            // foreign key to be created. midx is nullable, so an order id can be recorded before
            // it is tied to a master row. Deleting either parent removes the link row.
            query = ""
                + "CREATE TABLE `cafe24_sale_m` ("
                + "	`c24_kcode` INT(11) NOT NULL COMMENT '카페24쇼핑몰코드', "
                + "	`midx` INT(11) NULL DEFAULT NULL COMMENT '마스터번호', "
                + "	`order_id` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '카페24 주문번호', "
                + "	PRIMARY KEY (`c24_kcode`, `order_id`), "
                + "	CONSTRAINT `fk_cafe24_sale_m__c24_kcode` FOREIGN KEY (`c24_kcode`) REFERENCES `cafe24_key` (`code`) ON UPDATE CASCADE ON DELETE CASCADE, "
                + "	CONSTRAINT `fk_cafe24_sale_m__midx` FOREIGN KEY (`midx`) REFERENCES `sale_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE "
                + ") ENGINE=InnoDB CHARSET=utf8 COMMENT='매출 카페24 동기화'"
                + "";
            GVar.Db.ExecuteNonQuerySilent(query);

            // Same layout as cafe24_sale_m, but midx points at sale_ord_m instead of sale_m. The
            // same order_id may therefore appear in both tables for one shop key, once as a sale
            // and once as an order.
            query = ""
                + "CREATE TABLE `cafe24_ord_m` ("
                + "	`c24_kcode` INT(11) NOT NULL COMMENT '카페24쇼핑몰코드', "
                + "	`midx` INT(11) NULL DEFAULT NULL COMMENT '마스터번호', "
                + "	`order_id` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '카페24 주문번호', "
                + "	PRIMARY KEY (`c24_kcode`, `order_id`), "
                + "	CONSTRAINT `fk_cafe24_ord_m__c24_kcode` FOREIGN KEY (`c24_kcode`) REFERENCES `cafe24_key` (`code`) ON UPDATE CASCADE ON DELETE CASCADE, "
                + "	CONSTRAINT `fk_cafe24_ord_m__midx` FOREIGN KEY (`midx`) REFERENCES `sale_ord_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE "
                + ") ENGINE=InnoDB CHARSET=utf8 COMMENT='주문 카페24 동기화'"
                + "";
            GVar.Db.ExecuteNonQuerySilent(query);

            // Maps cafe24 buyers to rows in customers. The surrogate code is the only unique key,
            // so several rows may share one ccode or the same name, email or member id. The
            // separate indexes on ordername, member_email and member_id support lookups by
            // whichever buyer field is available.
            query = ""
                + "CREATE TABLE `cafe24_cust` ("
                + "	`code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '고유번호', "
                + "	`ccode` INT(11) NOT NULL COMMENT '거래처코드', "
                + "	`c24_kcode` INT(11) NOT NULL COMMENT '카페24쇼핑몰코드', "
                + "	`ordername` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '카페24 주문자명', "
                + "	`member_email` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '카페24 회원이메일', "
                + "	`member_id` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '카페24 회원아이디', "
                + "	PRIMARY KEY (`code`), "
                + "	INDEX `fk_cafe24_cust__ccode` (`ccode`), "
                + "	INDEX `fk_cafe24_cust__c24_kcode` (`c24_kcode`),	"
                + "	INDEX `idx_cafe24_cust__ordername` (`ordername`), "
                + "	INDEX `idx_cafe24_cust__member_email` (`member_email`), "
                + "	INDEX `idx_cafe24_cust__member_id` (`member_id`), "
                + "	CONSTRAINT `fk_cafe24_cust__ccode` FOREIGN KEY (`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE, "
                + "	CONSTRAINT `fk_cafe24_cust__c24_kcode` FOREIGN KEY (`c24_kcode`) REFERENCES `cafe24_key` (`code`) ON UPDATE CASCADE ON DELETE CASCADE "
                + ") ENGINE=InnoDB CHARSET=utf8 COMMENT='카페24 거래처 매핑 테이블'"
                + "";
            GVar.Db.ExecuteNonQuerySilent(query);

            query = ""
                + "CREATE TABLE `cafe24_delivery` ("
                + "	`code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '코드', "
                + "	`scode` VARCHAR(10) NOT NULL COMMENT '택배사코드', "
                + "	`name` VARCHAR(100) NOT NULL COMMENT '코드명', "
                + "	`remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고', "
                + "	PRIMARY KEY (`code`) "
                + ") COMMENT='카페24 배송업체' CHARSET=UTF8 ENGINE=INNODB"
                + "";
            GVar.Db.ExecuteNonQuerySilent(query);

            // cafe24_code 초기값
            query = ""
                + "INSERT INTO `cafe24_code` (`cate_code`, `code`, `name`, `remarks`)"
                + "	VALUES"
                + "	(0, 'modify', '수정일', 'dateType 코드값'), "

                + "	(0, 'order', '주문일', 'dateType 코드값'), "

                + "	(1, 'N00', '입금전', 'orderStatus 코드값'), "
                + "	(1, 'N10', '상품준비중', 'orderStatus 코드값'), "
                + "	(1, 'N20', '배송준비중', 'orderStatus 코드값'), "
                + "	(1, 'N21', '배송대기', 'orderStatus 코드값'), "
                + "	(1, 'N22', '배송보류', 'orderStatus 코드값'), "
                + "	(1, 'N30', '배송중', 'orderStatus 코드값'), "
                + "	(1, 'N40', '배송완료', 'orderStatus 코드값'), "
                + "	(1, 'N50', '구매확정', 'orderStatus 코드값'), "
                + "	(1, 'C00', '취소신청', 'orderStatus 코드값'), "
                + "	(1, 'C10', '취소접수-관리자', 'orderStatus 코드값'), "
                + "	(1, 'C34', '취소처리중-환불전', 'orderStatus 코드값'), "
                + "	(1, 'C36', '취소처리중-환불보류', 'orderStatus 코드값'), "
                + "	(1, 'C40', '취소완료', 'orderStatus 코드값'), "
                + "	(1, 'C47', '입금전취소-구매자', 'orderStatus 코드값'), "
                + "	(1, 'C48', '입금전취소-자동취소', 'orderStatus 코드값'), "
                + "	(1, 'C49', '입금전취소-관리자', 'orderStatus 코드값'), "
                + "	(1, 'R00', '반품신청', 'orderStatus 코드값'), "
                + "	(1, 'R10', '반품접수', 'orderStatus 코드값'), "
                + "	(1, 'R12', '반품보류', 'orderStatus 코드값'), "
                + "	(1, 'R13', '반품접수-수거완료(자동)', 'orderStatus 코드값'), "
                + "	(1, 'R30', '반품처리중-수거전', 'orderStatus 코드값'), "
                + "	(1, 'R34', '반품처리중-환불전', 'orderStatus 코드값'), "
                + "	(1, 'R36', '반품처리중-환불보류', 'orderStatus 코드값'), "
                + "	(1, 'R40', '반품완료-환불완료', 'orderStatus 코드값'), "
                + "	(1, 'E00', '교환신청', 'orderStatus 코드값'), "
                + "	(1, 'E10', '교환접수', 'orderStatus 코드값'), "
                + "	(1, 'N01', '교환접수-교환상품', 'orderStatus 코드값'), "
                + "	(1, 'E12', '교환보류', 'orderStatus 코드값'), "
                + "	(1, 'E13', '교환접수-수거완료(자동)', 'orderStatus 코드값'), "
                + "	(1, 'E20', '교환준비', 'orderStatus 코드값'), "
                + "	(1, 'E30', '교환처리중-수거전', 'orderStatus 코드값'), "
                + "	(1, 'E32', '교환처리중-입금전', 'orderStatus 코드값'), "
                + "	(1, 'E34', '교환처리중-환불전', 'orderStatus 코드값'), "
                + "	(1, 'E36', '교환처리중-환불보류', 'orderStatus 코드값'), "
                + "	(1, 'E40', '교환완료', 'orderStatus 코드값'), "

                + "	(2, 'cafe24', '카페24 주문', 'orderChannel 코드값'), "
                + "	(2, 'mobile', '모바일웹 주문', 'orderChannel 코드값'), "
                + "	(2, 'mobile_d', '모바일앱 주문', 'orderChannel 코드값'), "
                + "	(2, 'NCHECKOUT', '네이버페이 주문', 'orderChannel 코드값'), "
                + "	(2, 'inpark', '인터파크 주문', 'orderChannel 코드값'), "
                + "	(2, 'auction', '옥션 주문', 'orderChannel 코드값'), "
                + "	(2, 'sk11st', '11번가 주문', 'orderChannel 코드값'), "
                + "	(2, 'gmarket', 'G마켓 주문', 'orderChannel 코드값'), "
                + "	(2, 'coupang', '쿠팡 주문', 'orderChannel 코드값'), "
                + "	(2, 'shopn', '스마트스토어 주문', 'orderChannel 코드값'), "

                + "	(3, 'orderCellPhone', '주문자 휴대폰번호', 'searchType 코드값'), "
                + "	(3, 'orderPhone', '주문자 전화번호', 'searchType 코드값'), "
                + "	(3, 'receiverCellPhone', '수령자 휴대폰번호', 'searchType 코드값'), "
                + "	(3, 'receiverPhone', '수령자 전화번호', 'searchType 코드값'), "

                + "	(4, 'mobile', '모바일', 'orderTypeFl 코드값'), "
                + "	(4, 'pc', 'PC', 'orderTypeFl 코드값'), "
                + "	(4, 'write', '수기', 'orderTypeFl 코드값'), "

                + "	(5, 'y', '첫구매', 'firstSaleFl 코드값'), "

                + "	(6, 'eb', '에스크로 계좌이체', 'settleKind 코드값'), "
                + "	(6, 'ec', '에스크로 신용카드', 'settleKind 코드값'), "
                + "	(6, 'ev', '에스크로 가상계좌', 'settleKind 코드값'), "
                + "	(6, 'fa', '간편결제 무통장입금', 'settleKind 코드값'), "
                + "	(6, 'fb', '간편결제 계좌이체', 'settleKind 코드값'), "
                + "	(6, 'fc', '간편결제 신용카드', 'settleKind 코드값'), "
                + "	(6, 'fh', '간편결제 휴대폰', 'settleKind 코드값'), "
                + "	(6, 'fp', '간편결제 포인트', 'settleKind 코드값'), "
                + "	(6, 'fv', '간편결제 가상계좌', 'settleKind 코드값'), "
                + "	(6, 'gb', '무통장 입금', 'settleKind 코드값'), "
                + "	(6, 'gd', '예치금', 'settleKind 코드값'), "
                + "	(6, 'gm', '마일리지', 'settleKind 코드값'), "
                + "	(6, 'gr', '기타', 'settleKind 코드값'), "
                + "	(6, 'gz', '전액할인', 'settleKind 코드값'), "
                + "	(6, 'pb', '계좌이체', 'settleKind 코드값'), "
                + "	(6, 'pc', '신용카드', 'settleKind 코드값'), "
                + "	(6, 'ph', '휴대폰', 'settleKind 코드값'), "
                + "	(6, 'pv', '가상계좌', 'settleKind 코드값'), "

                + "	(7, 'count', '수량별', 'deliveryFixFl 코드값'), "
                + "	(7, 'fixed', '고정', 'deliveryFixFl 코드값'), "
                + "	(7, 'free', '무료', 'deliveryFixFl 코드값'), "
                + "	(7, 'price', '가격별', 'deliveryFixFl 코드값'), "
                + "	(7, 'weight', '무게별', 'deliveryFixFl 코드값');"
                + "";
            // Categories 0 to 7 in the row list above group the codes; each row's remarks name the
            // field the code belongs to. The whole list is a single multi-row INSERT, which MySQL
            // treats as one statement.
            GVar.Db.ExecuteNonQuerySilent(query);
            GVar.Db.ExecuteNonQuerySilent(query);

            // 배송업체 초기값
            query = "INSERT INTO `cafe24_delivery` (`scode`, `name`) ";
            // Courier codes are four-digit strings such as '0001'. They are kept as text, so the
            // leading zeros survive; stored as a number, '0001' would become 1. code is omitted so
            // MySQL numbers the rows itself, and remarks takes its '' default.
            query += "VALUES ";
            query += "('0001','자체배송'),";
            query += "('0002','건영택배'),";
            query += "('0004','로젠택배'),";
            query += "('0005','삼성택배(HTH)'),";
            query += "('0006','CJ대한통운'),";
            query += "('0007','아주택배'),";
            query += "('0009','오렌지택배'),";
            query += "('0010','오세기고구려'),";
            query += "('0011','용마로지스'),";
            query += "('0012','우체국택배'),";
            query += "('0013','우체국(등기소포우편)'),";
            query += "('0014','이젠택배'),";
            query += "('0015','이클라인'),";
            query += "('0016','일양택배'),";
            query += "('0017','트라넷'),";
            query += "('0018','한진택배'),";
            query += "('0019','롯데택배'),";
            query += "('0021','KGB특급택배'),";
            query += "('0022','KGB택배'),";
            query += "('0023','KL-Net 택배'),";
            query += "('0024','LOEX 택배'),";
            query += "('0025','일반택배'),";
            query += "('0026','DHL'),";
            query += "('0027','FedEx [Federal Corporation]'),";
            query += "('0028','UPS [United Parcel Service of America Inc.]'),";
            query += "('0029','국제특급 EMS'),";
            query += "('0030','국제특급 EMS 프리미엄'),";
            query += "('0031','국제항공소포'),";
            query += "('0032','국제선편소포'),";
            query += "('0033','선편소형포장물'),";
            query += "('0034','항공소형포장물'),";
            query += "('0035','SAL소포'),";
            query += "('0036','벨익스프레스'),";
            query += "('0037','우리택배'),";
            query += "('0038','코덱스택배'),";
            query += "('0039','경동택배'),";
            query += "('0040','스피디익스프레스'),";
            query += "('0041','고구려택배'),";
            query += "('0042','양양택배'),";
            query += "('0043','대신택배'),";
            query += "('0044','천일택배'),";
            query += "('0045','하이브랜로지스'),";
            query += "('0046','호남택배'),";
            query += "('0047','동서택배'),";
            query += "('0048','한국택배'),";
            query += "('0049','이트랜스택배'),";
            query += "('0050','이패밀리'),";
            query += "('0051','하나로택배'),";
            query += "('0052','WPX택배'),";
            query += "('0053','메일렉스코리아'),";
            query += "('0055','SEDEX(신세계)'),";
            query += "('0056','SC로지스'),";
            query += "('0057','굿모닝택배'),";
            query += "('0058','정안CLS'),";
            query += "('0059','AirboyExpress'),";
            query += "('0060','퀵퀵닷컴'),";
            query += "('0061','이노지스'),";
            query += "('0062','CVSnet(편의점택배)'),";
            query += "('0063','위즈와'),";
            query += "('0064','포시즌익스프레스'),";
            query += "('0065','인로스'),";
            query += "('0066','USX 국제특송'),";
            query += "('0067','한진화물'),";
            query += "('0068','ACI Express'),";
            query += "('0069','바익스'),";
            query += "('0070','인티박스'),";
            query += "('0071','USPS'),";
            query += "('0072','First Air Express'),";
            query += "('0073','hddt(HDL)'),";
            query += "('0074','GTX 로지스'),";
            query += "('0075','TNT 익스프레스'),";
            query += "('0076','GSM'),";
            query += "('0077','합동택배'),";
            query += "('0078','GPS lgx'),";
            query += "('0079','현대로지스틱스국제특송'),";
            query += "('0080','MIT EXPRESS CO. LTD'),";
            query += "('0081','FASTBOX'),";
            query += "('0082','CAINIAO'),";
            query += "('0083','사가와 익스프레스(SAGAWA EXPRESS)'),";
            query += "('0084','야마토 운송(YAMATO TRANSPORT)'),";
            query += "('0085','순평(SF)'),";
            query += "('0086','범한판토스'),";
            query += "('0087','RINCOS'),";
            query += "('0088','야마토택배'),";
            query += "('0089','STO Express'),";
            query += "('0090','한진 Fedex'),";
            query += "('0091','사가와택배(飛脚宅配便)'),";
            query += "('0093','중통택배'),";
            query += "('0094','OCS'),";
            query += "('0095','WEX24(SMART POST)'),";
            query += "('0096','야마토(黑?宅急便)'),";
            query += "('1003','CATS YTO express logistics'),";
            query += "('1040','CJ대한통운(연동)'),";
            query += "('1060','롯데택배(연동)'),";
            query += "('1070','FASTBOX(연동)'),";
            query += "('1071','Fastbox Mail'),";
            query += "('1072','Fastbox Economy'),";
            query += "('1073','Fastbox Standard'),";
            query += "('1074','Fastbox Premium'),";
            query += "('1075','세방택배'),";
            query += "('1076','농협택배'),";
            query += "('1077','FamilyMart Pickup'),";
            query += "('9997','퀵배송'),";
            query += "('9998','당일배송'),";
            query += "('9999','직접등록');";
            // Runs after the CREATE TABLE for cafe24_delivery, so the target table is in place
            // before its seed rows are inserted.
            GVar.Db.ExecuteNonQuerySilent(query);

            // Records cafe24 orders to exclude from processing, one row per (c24_kcode, order_id).
            // The table is created last among the cafe24 tables but only depends on cafe24_key.
            // Its rows are removed together with their shop key by the cascade.
            query = "CREATE TABLE `cafe24_exception` (";
            query += " `c24_kcode` INT(11) NOT NULL COMMENT '카페24쇼핑몰코드',";
            query += " `order_id` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '카페24 주문번호' COLLATE 'utf8_general_ci',";
            query += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            query += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            query += " PRIMARY KEY(`c24_kcode`, `order_id`) USING BTREE,";
            query += " CONSTRAINT `fk_cafe24_cafe24_exception__c24_kcode` FOREIGN KEY(`c24_kcode`) REFERENCES `cafe24_key` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            query += " )";
            query += " COMMENT = '카페24 처리제외'";
            query += " COLLATE = 'utf8_general_ci'";
            query += " ENGINE = InnoDB;";
            GVar.Db.ExecuteNonQuerySilent(query);

            // Registers the three cafe24 screens by identifier and display name. All three calls
            // pass the same remaining arguments (90, five false flags, an empty string,
            // "ALL_USERS"), so the screens differ only in identifier and label.
            UpdateAuthorityItem("Cafe24ProductManageUC", "카페24 상품관리", 90, false, false, false, false, false, string.Empty, "ALL_USERS");
            UpdateAuthorityItem("Cafe24OrderManageUC", "카페24 주문관리", 90, false, false, false, false, false, string.Empty, "ALL_USERS");
            UpdateAuthorityItem("Cafe24InvoiceOutputManageUC", "카페24 송장출력관리", 90, false, false, false, false, false, string.Empty, "ALL_USERS");

            // The result is true whatever happened in the statements above; callers get no signal
            // of a failed statement from this method.
            return true;
        }

        /// <summary>
        /// Adds the cp2201 columns to existing product, order, sale and purchase tables, one ALTER
        /// per table. Each ALTER is independent of the others, so their order here carries no
        /// dependency. Like the cafe24 routine, it ignores each call's outcome and returns true.
        /// </summary>
        private bool DbUpdate_Cp2201Manage() {
            string query = string.Empty;
            query = ""
                + "ALTER TABLE `product_m`"
                + "	ADD COLUMN `cp2201_lot` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '지얼주문개발건(로트)'"
                + "";
            GVar.Db.ExecuteNonQuerySilent(query);

            // dealtime is five characters, enough for an hour:minute value such as '09:30'.
            // Existing rows receive '00:00'. The identical ALTER on buy_ord_m below keeps sales
            // and purchase orders in the same shape.
            query = ""
                + "ALTER TABLE `sale_ord_m`"
                + "	ADD COLUMN `dealtime` VARCHAR(5) NOT NULL DEFAULT '00:00' COMMENT '지얼주문개발(납품시간)'"
                + "";
            GVar.Db.ExecuteNonQuerySilent(query);

            query = ""
                + "ALTER TABLE `buy_ord_m`"
                + "	ADD COLUMN `dealtime` VARCHAR(5) NOT NULL DEFAULT '00:00' COMMENT '지얼주문개발(납품시간)'"
                + "";
            GVar.Db.ExecuteNonQuerySilent(query);

            // progress is added to both sale_ord_d and buy_ord_d with an empty default. Existing
            // detail lines start with '' and need no backfill.
            query = ""
                + "ALTER TABLE `sale_ord_d`"
                + "	ADD COLUMN `progress` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '지얼주문개발건(진행상태)'"
                + "";
            GVar.Db.ExecuteNonQuerySilent(query);

            query = ""
                + "ALTER TABLE `buy_ord_d`"
                + "	ADD COLUMN `progress` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '지얼주문개발건(진행상태)'"
                + "";
            GVar.Db.ExecuteNonQuerySilent(query);

            // Adds the column and its foreign key in one ALTER. Existing rows take the default 0,
            // so the constraint can only be created if that value satisfies the reference to
            // employees(code). ON DELETE RESTRICT stops an employee row from being deleted while
            // any sale_d line still refers to it. ON UPDATE CASCADE follows a change of the
            // employee code.
            query = ""
                + "ALTER TABLE `sale_d`"
                + " ADD COLUMN `charge_code_cp` INT(11) NOT NULL DEFAULT '0' COMMENT '지얼주문개발건(담당자1)',"
                + " ADD CONSTRAINT `fk_sale_d__charge_code_cp` FOREIGN KEY(`charge_code_cp`) REFERENCES `employees` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT"
                + "";
            GVar.Db.ExecuteNonQuerySilent(query);

            // Mirrors the sale_d change on buy_d with its own constraint name. The same rule
            // applies: existing rows get 0, and referenced employees cannot be deleted.
            query = ""
                + "ALTER TABLE `buy_d`"
                + " ADD COLUMN `charge_code_cp` INT(11) NOT NULL DEFAULT '0' COMMENT '지얼주문개발건(담당자1)',"
                + " ADD CONSTRAINT `fk_buy_d__charge_code_cp` FOREIGN KEY(`charge_code_cp`) REFERENCES `employees` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT"
                + "";
            GVar.Db.ExecuteNonQuerySilent(query);

            return true;
        }

        /// <summary>
        /// Stores a single option row named '오프라인_테스트' with value 1 and returns true. Nothing shown
        /// here checks whether the row already exists before inserting.
        /// </summary>
        private bool DbUpdate_Offline() {
            string query = "";
            query = "INSERT INTO options (optname, optvalue) values ('오프라인_테스트', 1)";
            GVar.Db.ExecuteNonQuerySilent(query);
            return true;
        }

        /// <summary>
        /// Creates the card approval log table in one statement and returns true without inspecting
        /// the result.
        /// </summary>
        private bool DbUpdate_CardReport() {
            string query = string.Empty;
            
            query = "CREATE TABLE `card_log` (";
            query += "	`code` INT(11) NOT NULL AUTO_INCREMENT,";
            query += "	`authno` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '승인번호',";
            query += "	`authclassnm` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '구분',";
            query += "	`trnsdate` DATE NOT NULL COMMENT '거래일자',";
            query += "	`trnstime` TIME NOT NULL COMMENT '거래시간',";
            query += "	`cardnm` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '카드사',";
            query += "	`afficardnm` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '제휴카드사',";
            query += "	`cardno` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '카드번호',";
            // The approval amount, installment period and card number are all stored as text
            // columns. Any arithmetic on them has to convert the values first.
            query += "	`authamt` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '승인금액',";
            query += "	`instrmnm` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '할부기간',";
            query += "	`merno` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '가맹점번호',";
            // linkcode defaults to 0 and linktype to NULL. A row inserted without link values
            // therefore carries 0 and NULL, and the two columns together describe the linked
            // voucher.
            query += "	`linkcode` INT(11) NOT NULL DEFAULT '0' COMMENT '연결된 전표코드',";
            query += "	`linktype` TINYINT(4) NULL DEFAULT NULL COMMENT '연결된 전표 type',";
            // data_created has no default, so every insert into card_log must supply it.
            // data_updated is maintained by MySQL on each row change, as in cafe24_prod.
            query += "  `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            query += "  `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            query += "  `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            query += "  `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            query += "    PRIMARY KEY(`code`)";
            query += ")";
            query += "COMMENT = '카드승인내역 log'";
            query += "COLLATE = 'utf8_general_ci'";
            query += "ENGINE = InnoDB";
            // The table clauses are appended directly after the closing parenthesis and after each
            // other, with no separating spaces. MySQL reads this concatenated text as a single
            // CREATE TABLE statement.
            GVar.Db.ExecuteNonQuerySilent(query);

            return true;
        }

    }
}

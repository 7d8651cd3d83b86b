/*
 * Creates and seeds the database objects for recording traced livestock products, as one long run
 * of MySQL-style DDL and INSERT statements inside the AddonRegisterWindow partial class.
 * DbUpdate_AnimalTrace builds each statement in the single string s, hands it to
 * GVar.Db.ExecuteNonQuerySilent, then reuses s for the next one, so nothing is carried between
 * steps except the database itself. Order matters: each master table comes before the detail table
 * that references it, animal_stock comes before the move, sale and buy_d links that point at it,
 * and every seed row follows its table. customers, offices, product_m, storehouses, stock_move,
 * sale_d and buy_d must already exist.
 */
using System.Windows;
using System.Windows.Controls;
using MjLib;
using DevExpress.Xpf.Core;
using MjWpfForms;
using DevExpress.Xpf.Scheduler;
using System.Printing;
using DevExpress.XtraPrinting.BarCode;
using DevExpress.Mvvm.UI;
using System.Speech.Synthesis;
using System.Windows.Threading;
using MjLib.DB;
using Newtonsoft.Json.Linq;

namespace J3Main
{
    public partial class AddonRegisterWindow : Window
    {
        /// <summary>
        /// Runs every statement in a fixed order and returns true once the last call has come back.
        /// No result of GVar.Db.ExecuteNonQuerySilent is looked at, so true means the sequence
        /// reached its end, not that each table or column now exists. Most statements carry no IF
        /// NOT EXISTS, so on a database that already holds these objects the server rejects those
        /// CREATE and ALTER statements; how that surfaces depends on ExecuteNonQuerySilent. There
        /// is no try/catch here, so a call that throws ends the method, while one that returns lets
        /// the later statements run.
        /// </summary>
        bool DbUpdate_AnimalTrace()
        {

            // 축산물이력 매입마스터
            string s = "";
            s = "";
            // Purchase-side master: one row per trace header naming the product (pcode),
            // storehouse (scode), office (ocode) and customer (ccode), plus text columns for the
            // sending business's registration number, name, owner, phone and address, its type and
            // the purchase kind. Its detail rows live in animal_trace_buy_d under the same midx.
            s += "CREATE TABLE `animal_trace_buy_m` ( \r\n";
            s += "	`midx` INT(11) NOT NULL AUTO_INCREMENT, \r\n";
            s += "	`pcode` INT(11) NOT NULL COMMENT '상품코드', \r\n";
            // scode, ocode and ccode default to 1, so an INSERT that leaves them out points at
            // code 1 in storehouses, offices and customers; the foreign keys below then need those
            // rows to exist, or the insert is refused.
            s += "	`scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드', \r\n";
            s += "	`ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장 코드', \r\n";
            s += "	`ccode` INT(11) NOT NULL DEFAULT '1' COMMENT '거래처코드', \r\n";
            s += "	`refno` VARCHAR(50) NOT NULL COMMENT '사업장관리번호' COLLATE 'utf8_general_ci', \r\n";
            // Carcass/cut marker stored as text; the part_type option rows seeded further down
            // give the choices as value1 'N', 'T' and 'P', the same letters listed in this column
            // comment.
            s += "	`part_type` VARCHAR(6) NOT NULL DEFAULT '0' COMMENT '지육/정육 구분(N:미정, T:지육, P:정육)' COLLATE 'utf8_general_ci', \r\n";
            // Eight characters, enough for year, month and day written as digits with no
            // separators. Being VARCHAR, the server does not check it as a date, so sorting and
            // range queries rely on every value using that same fixed digit layout.
            s += "	`ymd` VARCHAR(8) NOT NULL COMMENT '매입일자' COLLATE 'utf8_general_ci', \r\n";
            s += "	`return_yn` VARCHAR(1) NOT NULL DEFAULT 'N' COMMENT '반품여부' COLLATE 'utf8_general_ci', \r\n";
            s += "	`corp_no` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '반출처사업자등록번호' COLLATE 'utf8_general_ci', \r\n";
            s += "	`corp_nm` VARCHAR(200) NOT NULL COMMENT '반출처상호' COLLATE 'utf8_general_ci', \r\n";
            s += "	`corp_owner_nm` VARCHAR(50) NOT NULL COMMENT '반출처대표명' COLLATE 'utf8_general_ci', \r\n";
            s += "	`corp_tel` VARCHAR(50) NOT NULL COMMENT '반출처연락처' COLLATE 'utf8_general_ci', \r\n";
            s += "	`corp_Addr` VARCHAR(200) NOT NULL COMMENT '반출처 주소' COLLATE 'utf8_general_ci', \r\n";
            s += "	`place_nm` VARCHAR(20) NOT NULL DEFAULT '0' COMMENT '반출처유형' COLLATE 'utf8_general_ci', \r\n";
            s += "	`type_nm` VARCHAR(20) NOT NULL DEFAULT '0' COMMENT '매입구분' COLLATE 'utf8_general_ci', \r\n";
            s += "	`totWeight` DOUBLE NOT NULL DEFAULT '0' COMMENT '총중량', \r\n";
            // TINYINT holds -128 to 127, far more than the four codes listed. Other tables in this
            // method declare animal_type with their own numbering in their own column comments
            // (customers, product_m, offices, animal_trace_sale_m), so a value read here is
            // interpreted by this column's comment.
            s += "	`animal_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '소 돼지 구분 (0: 소 , 1 : 돼지 , 2 : 수입 소 , 3 : 수입돼지 )', \r\n";
            s += "	PRIMARY KEY (`midx`) USING BTREE, \r\n";
            // Each foreign-key column gets a named BTREE index. InnoDB needs an index on a
            // referencing column and would create one itself; naming it here keeps the index name
            // known.
            s += "	INDEX `fk_animal_trace_m__pcode` (`pcode`) USING BTREE, \r\n";
            s += "	INDEX `fk_animal_trace_m__ocode` (`ocode`) USING BTREE, \r\n";
            s += "	INDEX `fk_animal_trace_m__scode` (`scode`) USING BTREE, \r\n";
            s += "	INDEX `fk_animal_trace_m__ccode` (`ccode`) USING BTREE, \r\n";
            // ON UPDATE CASCADE rewrites ccode here when a customers.code value changes; ON DELETE
            // RESTRICT refuses to delete a customer while any trace master still refers to it. The
            // next three constraints apply the same rule to offices, product_m and storehouses.
            s += "	CONSTRAINT `fk_animal_trace_m__ccode` FOREIGN KEY (`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT, \r\n";
            s += "	CONSTRAINT `fk_animal_trace_m__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT, \r\n";
            s += "	CONSTRAINT `fk_animal_trace_m__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT, \r\n";
            s += "	CONSTRAINT `fk_animal_trace_m__scode` FOREIGN KEY (`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT \r\n";
            s += ") \r\n";
            s += "COMMENT='축산물이력 매입정보' \r\n";
            // Table default collation matching the per-column COLLATE clauses; MySQL's utf8 stores
            // at most three bytes per character, which covers the Korean text held in these
            // columns.
            s += "COLLATE='utf8_general_ci' \r\n";
            s += "ENGINE=InnoDB \r\n";
            // The counter starts at 1; the seed INSERT that follows supplies midx 1 explicitly,
            // which moves the next generated midx to 2.
            s += "AUTO_INCREMENT=1 \r\n";
            s += ";";
            // The table has to exist before the seed row below and before animal_trace_buy_d,
            // whose foreign key names it.
            GVar.Db.ExecuteNonQuerySilent(s);

            s = "";
            // Seeds a placeholder master with midx 1 and every code set to 1. Only these five
            // columns are given; the other NOT NULL columns without a default are left to the
            // server's SQL mode, and the foreign keys require code 1 in product_m, storehouses,
            // offices and customers. This row is the parent the detail seed below refers to.
            s = "INSERT into animal_trace_buy_m (midx, pcode, scode, ocode, ccode) VALUES (1,1,1,1,1)";
            GVar.Db.ExecuteNonQuerySilent(s);


            // 축산이력 매입 디테일
            s = "";
            // Purchase-side detail: one row per trace number or bundle and cut under a master
            // midx, numbered by seq, with weight and grade, who created and reported the row, and
            // which stock slip line it belongs to.
            s += " CREATE TABLE `animal_trace_buy_d` ( \r\n";
            s += "	`midx` INT(11) NOT NULL, \r\n";
            s += "	`seq` INT(11) NOT NULL COMMENT '축산이력 처리순번', \r\n";
            s += "	`scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드', \r\n";
            s += "	`ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드', \r\n";
            // Tells whether lot_no and animal_no carry a single trace number or a bundle; the
            // lot_type option rows seed value1 'C' or 'P' for single trace numbers and 'L' for
            // bundles, with value2 separating the cattle and pig sets.
            s += "	`lot_type` VARCHAR(6) NOT NULL DEFAULT '0' COMMENT '이력/묶음구분명' COLLATE 'utf8_general_ci', \r\n";
            s += "	`lot_no` VARCHAR(15) NOT NULL COMMENT '묶음번호' COLLATE 'utf8_general_ci', \r\n";
            // Twelve characters at most here, while the trade tables allow 15 and animal_stock,
            // buy_d and sale_d allow 20, so a value that fits those columns can be too long for
            // this one.
            s += "	`animal_no` VARCHAR(12) NOT NULL COMMENT '이력번호' COLLATE 'utf8_general_ci', \r\n";
            s += "	`but_chery_no` VARCHAR(4) NOT NULL DEFAULT '0' COMMENT '도체번호' COLLATE 'utf8_general_ci', \r\n";
            s += "	`part_cd` VARCHAR(6) NOT NULL COMMENT '부위코드' COLLATE 'utf8_general_ci', \r\n";
            s += "	`part_nm` VARCHAR(50) NOT NULL COMMENT '부위명' COLLATE 'utf8_general_ci', \r\n";
            s += "	`weight` DOUBLE NOT NULL DEFAULT '0' COMMENT '중량', \r\n";
            // One character wide; each grade_cd option row seeded below has a one-character value1
            // (1, 2, 3, 4, 5 or E), which is what fits here.
            s += "	`grade_cd` VARCHAR(1) NOT NULL COMMENT '등급' COLLATE 'utf8_general_ci', \r\n";
            s += "	`data_created` DATETIME NOT NULL COMMENT '자료등록일시', \r\n";
            s += "	`data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자', \r\n";
            // Soft-delete flag as the comment gives it, 0 kept and 1 deleted, so any read of live
            // rows has to filter on it.
            s += "	`del` INT(11) NOT NULL DEFAULT '0' COMMENT '삭제한 자료 ( 0 : 삭제 안함, 1: 삭제함)', \r\n";
            s += "	`send_yn` VARCHAR(1) NOT NULL DEFAULT 'N' COMMENT '제출(신고)여부(Y:신고, N:미신고)' COLLATE 'utf8_general_ci', \r\n";
            // A TIMESTAMP with ON UPDATE CURRENT_TIMESTAMP is set to now on insert and again on
            // every UPDATE that changes any column of the row, not only when send_yn changes. To
            // keep the real report time, an UPDATE has to assign data_sended itself, which stops
            // the automatic refresh for that statement.
            s += "	`data_sended` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '제출(신고)일시', \r\n";
            s += "	`data_sender` INT(11) NOT NULL DEFAULT '0' COMMENT '제출(신고)자', \r\n";
            // slip_type, slip_midx and slip_seq tie the detail to a stock slip line; the
            // slip_midx_slip_seq index below serves lookups by that pair. slip_midx has no
            // default, and slip_seq is UNSIGNED so it cannot hold a negative number.
            s += "	`slip_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '전표 구분(0:임의생성, 1:기초재고, 2 : 매입 3: 재고조정입고, 4:생산입고', \r\n";
            s += "	`slip_midx` INT(11) NOT NULL COMMENT '전표 마스터번호', \r\n";
            s += "	`slip_seq` INT(11) UNSIGNED NOT NULL DEFAULT '0' COMMENT '전표 순번', \r\n";
            // From here to delng_boxqy the columns carry the imported-product report fields;
            // rtngudse, sn and productse default to 1, and the comment on sn asks that it stay 1.
            s += "	`delng_chitno` VARCHAR(6) NOT NULL DEFAULT '' COMMENT '거래전표번호(수입축산물)' COLLATE 'utf8_general_ci', \r\n";
            s += "	`bcnc_manageno` VARCHAR(11) NOT NULL DEFAULT '' COMMENT '거래처관리번호(사업자등록번호 or 인허가번호, 수입축산물)' COLLATE 'utf8_general_ci', \r\n";
            s += "	`rtngudse` TINYINT(2) NOT NULL DEFAULT '1' COMMENT '반품구분(1: 일반 , 2 : 반품, 수입축산물)', \r\n";
            s += "	`sn` TINYINT(2) NOT NULL DEFAULT '1' COMMENT '일련번호 (1로 고정할것 , 수입축산물)', \r\n";
            s += "	`productse` TINYINT(2) NOT NULL DEFAULT '1' COMMENT '상품구분(1: 제품, 2 : 원료육 , 수입축산물)', \r\n";
            s += "	`delng_boxqy` INT(11) NOT NULL DEFAULT '0' COMMENT '거래박스수량 (수입축산물)', \r\n";
            // Composite key: seq only has to be unique within one midx, and a second row with the
            // same (midx, seq) pair is rejected.
            s += "	PRIMARY KEY (`midx`, `seq`) USING BTREE, \r\n";
            s += "	INDEX `fk_animal_trace_d__ocode` (`ocode`) USING BTREE, \r\n";
            s += "	INDEX `fk_animal_trace_d__scode` (`scode`) USING BTREE, \r\n";
            s += "	INDEX `slip_midx_slip_seq` (`slip_midx`, `slip_seq`) USING BTREE, \r\n";
            // Ties each detail to its master. RESTRICT refuses to delete a master while details
            // remain, and CASCADE carries a changed midx down to them. animal_trace_buy_m has to
            // be created first for this constraint to be accepted.
            s += "	CONSTRAINT `fk_animal_trace_d__midx` FOREIGN KEY (`midx`) REFERENCES   `animal_trace_buy_m` (`midx`) ON UPDATE CASCADE ON DELETE RESTRICT, \r\n";
            s += "	CONSTRAINT `fk_animal_trace_d__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT, \r\n";
            s += "	CONSTRAINT `fk_animal_trace_d__scode` FOREIGN KEY (`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT \r\n";
            s += ") \r\n";
            s += "COMMENT='축산물이력 부위정보' \r\n";
            s += "COLLATE='utf8_general_ci' \r\n";
            s += "ENGINE=InnoDB;";
            GVar.Db.ExecuteNonQuerySilent(s);

            s = "";
            // Placeholder detail under the seed master midx 1; it can only go in once that master
            // row exists, and on a second run it collides with the existing (1, 1) key.
            s = "INSERT into animal_trace_buy_d (midx,seq, scode, ocode) VALUES (1,1,1,1)";
            GVar.Db.ExecuteNonQuerySilent(s);


            // customers 테이블 컬럼 추가
            s = "";
            // Adds the trace attributes to customers in a single ALTER, so the eight columns
            // succeed or fail together. For rows already in the table, NOT NULL columns with no
            // DEFAULT, such as type_nm and place_nm, receive the empty string; running the ALTER
            // again is rejected because the columns already exist.
            s += "ALTER TABLE `customers` \r\n";
            s += "	ADD COLUMN `type_nm` VARCHAR(20) NOT NULL COMMENT '매입 구분(축산물 이력관리)' , \r\n";
            s += "	ADD COLUMN `place_nm` VARCHAR(20) NOT NULL COMMENT '매입/매출처유형(축산물 이력관리)', \r\n";
            s += "	ADD COLUMN `place_nm2` VARCHAR(20) NULL DEFAULT NULL COMMENT '매입/매출처유형2(축산물 이력관리)', \r\n";
            // This scale starts at 1 for cattle and groups chicken, duck and egg under 3, as the
            // comment lists, so its values are read by this comment and not by the animal_type
            // comments of the trace tables.
            s += "   ADD COLUMN `animal_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '소 돼지 구분 (축산물 이력관리 소=1, 돼지 = 2, 닭,오리, 계란 = 3)', \r\n";
            // Three-character text defaulting to '000'; the farm_yn option rows use value1 '001'
            // and '002', the same width.
            s += "   ADD COLUMN `farm_check` VARCHAR(3) NOT NULL DEFAULT '000' COMMENT '농장여부(축산물 이력관리)', \r\n";
            s += "   ADD COLUMN `farm_no` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '농장식별번호(축산물 이력관리)', \r\n";
            s += "   ADD COLUMN `auth_no` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '인허가번호(축산물 이력관리)', \r\n";
            s += "   ADD COLUMN `corp_type` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '사업자유형(축산물 이력관리 )'; \r\n";
            GVar.Db.ExecuteNonQuerySilent(s);


            // product_m 테이블 컬럼 추가
            s = "";
            s += "ALTER TABLE `product_m` \r\n";
            // Adds the product-side trace fields: animal_code is a nullable integer for the cut
            // code, with no foreign key, so nothing ties it to animal_category; animal_type takes
            // the 0 to 5 scale in its comment, origin_type the domestic or imported choice, and
            // part_type N, T or P with 'N' as default.
            s += "	ADD COLUMN `animal_code` int(11) DEFAULT NULL COMMENT '부위코드' , \r\n";
            // AFTER `animal_code` refers to a column added earlier in this same ALTER, and
            // origin_type is then placed after animal_type, so these clauses must keep this order.
            // part_type has no AFTER and goes to the end of the table.
            s += "	ADD COLUMN `animal_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '축산물 종류 ( 0: 선택안함, 1:소 , 2:돼지 , 3:닭&오리 , 4:계란, 5:수입소)' AFTER `animal_code`, \r\n";
            s += "	ADD COLUMN `origin_type` INT(11) NULL DEFAULT '0' COMMENT '원산지구분( 0: 미정, 1: 국내산, 2: 수입산)' AFTER `animal_type`, \r\n";
            s += "	ADD COLUMN `part_type` VARCHAR(6) DEFAULT 'N' COMMENT '지육/정육 구분(N:미정, T:지육, P:정육)';";
            GVar.Db.ExecuteNonQuerySilent(s);



            // animal_category 테이블 생성
            s = "";
            // Cut classification tree. It is the only CREATE in the method with IF NOT EXISTS, so
            // a second run keeps the table; the seed INSERT that follows then collides with its
            // own explicit codes and unique code2 values and is rejected as a whole.
            s += " CREATE TABLE IF NOT EXISTS `animal_category` ( \r\n" +
                "   `code` int(11) NOT NULL AUTO_INCREMENT COMMENT '코드',\r\n" +
                          "   `parent_code` int(11) DEFAULT NULL COMMENT '부모 코드',\r\n" +
                          "   `code2` char(9) NOT NULL COMMENT '관리코드',\r\n" +
                          "   `name` varchar(50) NOT NULL DEFAULT '' COMMENT '분류명',\r\n" +
                          "   `lv` tinyint(4) NOT NULL DEFAULT '0' COMMENT '레벨[CAT:3]{0:대, 1:중, 2:소}',\r\n" +
                          "   `cate1_name` varchar(50) NOT NULL DEFAULT '' COMMENT '분류1 명칭(대분류)',\r\n" +
                          "   `cate2_name` varchar(50) NOT NULL DEFAULT '' COMMENT '분류2 명칭(중분류)',\r\n" +
                          "   `remarks` varchar(100) NOT NULL DEFAULT '' COMMENT '비고',\r\n" +
                          " PRIMARY KEY (`code`),\r\n" +
                          " UNIQUE KEY `uniq_animal_category__code2` (`code2`)\r\n" +
                          " )\r\n" +
                          " ENGINE=InnoDB \r\n" +
                          " DEFAULT CHARSET=utf8 \r\n" +
                          " COMMENT='축산물 부위 분류'";
            // lv holds 0, 1 or 2 for the three levels and parent_code the code of the row one
            // level up; cate1_name and cate2_name repeat the names of the top and middle
            // ancestors, so a leaf can be shown without walking up the tree. code2 is char(9),
            // unique, and holds letters as well as digits, so it is handled as text.
            GVar.Db.ExecuteNonQuerySilent(s);


            // animal_category insert
            s = "INSERT INTO `animal_category` (`code`, `parent_code`, `code2`, `name`, `lv`, `cate1_name`, `cate2_name`, `remarks`)" +
                " VALUES \r\n(1, 0, '430000', '소', 0, '', '', ''), \r\n(2, 1, '430100', '한우', 1, '소', '', ''), \r\n(3, 1, '430200', '젖소', 1, '소', '', ''), \r\n(4, 1, '430300', '육우', 1, '소', '', ''), \r\n(5, 2, '430110', '지육', 2, '소', '한우', '')" +
                ", \r\n(6, 2, '430111', '온도체', 2, '소', '한우', ''), \r\n(7, 2, '430112', '이분도체', 2, '소', '한우', ''), \r\n(8, 2, '430113', '사분도체', 2, '소', '한우', ''), \r\n(9, 2, '430119', '기타지육', 2, '소', '한우', ''), \r\n(10, 2, '430120', '정육', 2, '소', '한우', ''), \r\n(11, 2, '430121', '안심', 2, '소', '한우', '')" +
                ", \r\n(12, 2, '430122', '등심', 2, '소', '한우', ''), \r\n(13, 2, '430123', '윗등심살', 2, '소', '한우', ''), \r\n(14, 2, '430124', '아래등심살', 2, '소', '한우', ''), \r\n(15, 2, '430125', '꽃등심살', 2, '소', '한우', ''), \r\n(16, 2, '430126', '살치살', 2, '소', '한우', ''), \r\n(17, 2, '430127', '채끝', 2, '소', '한우', '')" +
                ", \r\n(18, 2, '430128', '목심', 2, '소', '한우', ''), \r\n(19, 2, '430129', '앞다리', 2, '소', '한우', ''), \r\n(20, 2, '430130', '꾸리살', 2, '소', '한우', ''), \r\n(21, 2, '430131', '갈비덧살', 2, '소', '한우', ''), \r\n(22, 2, '430132', '부채살', 2, '소', '한우', ''), \r\n(23, 2, '430133', '앞다리살', 2, '소', '한우', '')" +
                ", \r\n(24, 2, '430134', '우둔살', 2, '소', '한우', ''), \r\n(25, 2, '430135', '홍두께살', 2, '소', '한우', ''), \r\n(26, 2, '430136', '설도', 2, '소', '한우', ''), \r\n(27, 2, '430137', '보섭살', 2, '소', '한우', ''), \r\n(28, 2, '430138', '설깃살', 2, '소', '한우', ''), \r\n(29, 2, '430139', '도가니살', 2, '소', '한우', '')" +
                ", \r\n(30, 2, '430140', '양지', 2, '소', '한우', ''), \r\n(31, 2, '430141', '양지머리', 2, '소', '한우', ''), \r\n(32, 2, '430142', '업진살', 2, '소', '한우', ''), \r\n(33, 2, '430143', '차돌박이', 2, '소', '한우', ''), \r\n(34, 2, '430144', '치마살', 2, '소', '한우', ''), \r\n(35, 2, '430145', '사태', 2, '소', '한우', '')" +
                ", \r\n(36, 2, '430146', '아롱사태', 2, '소', '한우', ''), \r\n(37, 2, '430147', '뭉치사태', 2, '소', '한우', ''), \r\n(38, 2, '430148', '앞사태', 2, '소', '한우', ''), \r\n(39, 2, '430149', '뒷사태', 2, '소', '한우', ''), \r\n(40, 2, '430150', '갈비', 2, '소', '한우', ''), \r\n(41, 2, '430151', '마구리', 2, '소', '한우', '')" +
                ", \r\n(42, 2, '430152', '토시살', 2, '소', '한우', ''), \r\n(43, 2, '430153', '안창살', 2, '소', '한우', ''), \r\n(44, 2, '430154', '제비추리', 2, '소', '한우', ''), \r\n(45, 2, '430159', '기타정육', 2, '소', '한우', ''), \r\n(46, 2, '430160', '2차부산물', 2, '소', '한우', ''), \r\n(47, 2, '430161', '사골', 2, '소', '한우', '')" +
                ", \r\n(48, 2, '430162', '꼬리', 2, '소', '한우', ''), \r\n(49, 2, '430163', '도가니', 2, '소', '한우', ''), \r\n(50, 2, '430164', '등뼈', 2, '소', '한우', ''), \r\n(51, 2, '430169', '기타잡뼈', 2, '소', '한우', ''), \r\n(52, 2, '430170', '1차부산물', 2, '소', '한우', ''), \r\n(53, 2, '430171', '족', 2, '소', '한우', '')" +
                ", \r\n(54, 2, '430172', '머리', 2, '소', '한우', ''), \r\n(55, 2, '430173', '혈', 2, '소', '한우', ''), \r\n(56, 2, '430174', '간', 2, '소', '한우', ''), \r\n(57, 2, '430175', '갑상선', 2, '소', '한우', ''), \r\n(58, 2, '430176', '고환', 2, '소', '한우', ''), \r\n(59, 2, '430177', '자궁', 2, '소', '한우', '')" +
                ", \r\n(60, 2, '430178', '난소', 2, '소', '한우', ''), \r\n(61, 2, '430179', '척수', 2, '소', '한우', ''), \r\n(62, 2, '430180', '비장', 2, '소', '한우', ''), \r\n(63, 2, '430181', '췌장', 2, '소', '한우', ''), \r\n(64, 2, '430182', '뇌', 2, '소', '한우', ''), \r\n(65, 2, '430183', '허파', 2, '소', '한우', '')" +
                ", \r\n(66, 2, '430184', '태반', 2, '소', '한우', ''), \r\n(67, 2, '430185', '부신', 2, '소', '한우', ''), \r\n(68, 2, '430186', '담낭', 2, '소', '한우', ''), \r\n(69, 2, '430187', '횡경막', 2, '소', '한우', ''), \r\n(70, 2, '430188', '혀', 2, '소', '한우', ''), \r\n(71, 2, '430189', '염통', 2, '소', '한우', '')" +
                ", \r\n(72, 2, '430190', '우피', 2, '소', '한우', ''), \r\n(73, 2, '430191', '지방', 2, '소', '한우', ''), \r\n(74, 2, '430192', '대장', 2, '소', '한우', ''), \r\n(75, 2, '430193', '소장', 2, '소', '한우', ''), \r\n(76, 2, '430194', '안심살', 2, '소', '한우', ''), \r\n(77, 2, '430195', '채끝살', 2, '소', '한우', '')" +
                ", \r\n(78, 2, '430196', '목심살', 2, '소', '한우', ''), \r\n(79, 2, '430197', '부채덮개살', 2, '소', '한우', ''), \r\n(80, 2, '430199', '기타부산물', 2, '소', '한우', ''), \r\n(81, 2, '4301A0', '우둔', 2, '소', '한우', ''), \r\n(82, 2, '4301A1', '설깃머리살', 2, '소', '한우', ''), \r\n(83, 2, '4301A2', '삼각살', 2, '소', '한우', '')" +
                ", \r\n(84, 2, '4301A3', '업진안살', 2, '소', '한우', ''), \r\n(85, 2, '4301A4', '치마양지', 2, '소', '한우', ''), \r\n(86, 2, '4301A5', '앞치마살', 2, '소', '한우', ''), \r\n(87, 2, '4301A6', '상박살', 2, '소', '한우', ''), \r\n(88, 2, '4301A7', '본갈비', 2, '소', '한우', ''), \r\n(89, 2, '4301A8', '꽃갈비', 2, '소', '한우', '')" +
                ", \r\n(90, 2, '4301A9', '참갈비', 2, '소', '한우', ''), \r\n(91, 2, '4301B0', '갈비살', 2, '소', '한우', ''), \r\n(92, 3, '430210', '지육', 2, '소', '젖소', ''), \r\n(93, 3, '430211', '온도체', 2, '소', '젖소', ''), \r\n(94, 3, '430212', '이분도체', 2, '소', '젖소', ''), \r\n(95, 3, '430213', '사분도체', 2, '소', '젖소', '')" +
                ", \r\n(96, 3, '430219', '기타지육', 2, '소', '젖소', ''), \r\n(97, 3, '430220', '정육', 2, '소', '젖소', ''), \r\n(98, 3, '430221', '안심', 2, '소', '젖소', ''), \r\n(99, 3, '430222', '등심', 2, '소', '젖소', ''), \r\n(100, 3, '430223', '윗등심살', 2, '소', '젖소', ''), \r\n(101, 3, '430224', '아래등심살', 2, '소', '젖소', '')" +
                ", \r\n(102, 3, '430225', '꽃등심살', 2, '소', '젖소', ''), \r\n(103, 3, '430226', '살치살', 2, '소', '젖소', ''), \r\n(104, 3, '430227', '채끝', 2, '소', '젖소', ''), \r\n(105, 3, '430228', '목심', 2, '소', '젖소', ''), \r\n(106, 3, '430229', '앞다리', 2, '소', '젖소', ''), \r\n(107, 3, '430230', '꾸리살', 2, '소', '젖소', '')" +
                ", \r\n(108, 3, '430231', '갈비덧살', 2, '소', '젖소', ''), \r\n(109, 3, '430232', '부채살', 2, '소', '젖소', ''), \r\n(110, 3, '430233', '앞다리살', 2, '소', '젖소', ''), \r\n(111, 3, '430234', '우둔살', 2, '소', '젖소', ''), \r\n(112, 3, '430235', '홍두께살', 2, '소', '젖소', ''), \r\n(113, 3, '430236', '설도', 2, '소', '젖소', '')" +
                ", \r\n(114, 3, '430237', '보섭살', 2, '소', '젖소', ''), \r\n(115, 3, '430238', '설깃살', 2, '소', '젖소', ''), \r\n(116, 3, '430239', '도가니살', 2, '소', '젖소', ''), \r\n(117, 3, '430240', '양지', 2, '소', '젖소', ''), \r\n(118, 3, '430241', '양지머리', 2, '소', '젖소', ''), \r\n(119, 3, '430242', '업진살', 2, '소', '젖소', '')" +
                ", \r\n(120, 3, '430243', '차돌박이', 2, '소', '젖소', ''), \r\n(121, 3, '430244', '치마살', 2, '소', '젖소', ''), \r\n(122, 3, '430245', '사태', 2, '소', '젖소', ''), \r\n(123, 3, '430246', '아롱사태', 2, '소', '젖소', ''), \r\n(124, 3, '430247', '뭉치사태', 2, '소', '젖소', ''), \r\n(125, 3, '430248', '앞사태', 2, '소', '젖소', '')" +
                ", \r\n(126, 3, '430249', '뒷사태', 2, '소', '젖소', ''), \r\n(127, 3, '430250', '갈비', 2, '소', '젖소', ''), \r\n(128, 3, '430251', '마구리', 2, '소', '젖소', ''), \r\n(129, 3, '430252', '토시살', 2, '소', '젖소', ''), \r\n(130, 3, '430253', '안창살', 2, '소', '젖소', ''), \r\n(131, 3, '430254', '제비추리', 2, '소', '젖소', '')" +
                ", \r\n(132, 3, '430259', '기타정육', 2, '소', '젖소', ''), \r\n(133, 3, '430260', '2차부산물', 2, '소', '젖소', ''), \r\n(134, 3, '430261', '사골', 2, '소', '젖소', ''), \r\n(135, 3, '430262', '꼬리', 2, '소', '젖소', ''), \r\n(136, 3, '430263', '도가니', 2, '소', '젖소', ''), \r\n(137, 3, '430264', '등뼈', 2, '소', '젖소', '')" +
                ", \r\n(138, 3, '430269', '기타잡뼈', 2, '소', '젖소', ''), \r\n(139, 3, '430270', '1차부산물', 2, '소', '젖소', ''), \r\n(140, 3, '430271', '족', 2, '소', '젖소', ''), \r\n(141, 3, '430272', '머리', 2, '소', '젖소', ''), \r\n(142, 3, '430273', '혈', 2, '소', '젖소', ''), \r\n(143, 3, '430274', '간', 2, '소', '젖소', '')" +
                ", \r\n(144, 3, '430275', '갑상선', 2, '소', '젖소', ''), \r\n(145, 3, '430276', '고환', 2, '소', '젖소', ''), \r\n(146, 3, '430277', '자궁', 2, '소', '젖소', ''), \r\n(147, 3, '430278', '난소', 2, '소', '젖소', ''), \r\n(148, 3, '430279', '척수(등골)', 2, '소', '젖소', ''), \r\n(149, 3, '430280', '비장', 2, '소', '젖소', '')" +
                ", \r\n(150, 3, '430281', '췌장', 2, '소', '젖소', ''), \r\n(151, 3, '430282', '뇌', 2, '소', '젖소', ''), \r\n(152, 3, '430283', '허파', 2, '소', '젖소', ''), \r\n(153, 3, '430284', '태반', 2, '소', '젖소', ''), \r\n(154, 3, '430285', '부신', 2, '소', '젖소', ''), \r\n(155, 3, '430286', '담낭', 2, '소', '젖소', '')" +
                ", \r\n(156, 3, '430287', '횡경막', 2, '소', '젖소', ''), \r\n(157, 3, '430288', '혀', 2, '소', '젖소', ''), \r\n(158, 3, '430289', '염통', 2, '소', '젖소', ''), \r\n(159, 3, '430290', '우피', 2, '소', '젖소', ''), \r\n(160, 3, '430291', '지방', 2, '소', '젖소', ''), \r\n(161, 3, '430292', '대장', 2, '소', '젖소', '')" +
                ", \r\n(162, 3, '430293', '소장', 2, '소', '젖소', ''), \r\n(163, 3, '430294', '안심살', 2, '소', '젖소', ''), \r\n(164, 3, '430295', '채끝살', 2, '소', '젖소', ''), \r\n(165, 3, '430296', '목심살', 2, '소', '젖소', ''), \r\n(166, 3, '430297', '부채덮개살', 2, '소', '젖소', ''), \r\n(167, 3, '430299', '기타부산물', 2, '소', '젖소', '')" +
                ", \r\n(168, 3, '4302A0', '우둔', 2, '소', '젖소', ''), \r\n(169, 3, '4302A1', '설깃머리살', 2, '소', '젖소', ''), \r\n(170, 3, '4302A2', '삼각살', 2, '소', '젖소', ''), \r\n(171, 3, '4302A3', '업진안살', 2, '소', '젖소', ''), \r\n(172, 3, '4302A4', '치마양지', 2, '소', '젖소', '')" +
                ", \r\n(173, 3, '4302A5', '앞치마살', 2, '소', '젖소', ''), \r\n(174, 3, '4302A6', '상박살', 2, '소', '젖소', ''), \r\n(175, 3, '4302A7', '본갈비', 2, '소', '젖소', ''), \r\n(176, 3, '4302A8', '꽃갈비', 2, '소', '젖소', ''), \r\n(177, 3, '4302A9', '참갈비', 2, '소', '젖소', ''), \r\n(178, 3, '4302B0', '갈비살', 2, '소', '젖소', '')" +
                ", \r\n(179, 4, '430310', '지육', 2, '소', '육우', ''), \r\n(180, 4, '430311', '온도체', 2, '소', '육우', ''), \r\n(181, 4, '430312', '이분도체', 2, '소', '육우', ''), \r\n(182, 4, '430313', '사분도체', 2, '소', '육우', ''), \r\n(183, 4, '430319', '기타지육', 2, '소', '육우', '')" +
                ", \r\n(184, 4, '430320', '정육', 2, '소', '육우', ''), \r\n(185, 4, '430321', '안심', 2, '소', '육우', ''), \r\n(186, 4, '430322', '등심', 2, '소', '육우', ''), \r\n(187, 4, '430323', '윗등심살', 2, '소', '육우', ''), \r\n(188, 4, '430324', '아래등심살', 2, '소', '육우', ''), \r\n(189, 4, '430325', '꽃등심살', 2, '소', '육우', '')" +
                ", \r\n(190, 4, '430326', '살치살', 2, '소', '육우', ''), \r\n(191, 4, '430327', '채끝', 2, '소', '육우', ''), \r\n(192, 4, '430328', '목심', 2, '소', '육우', ''), \r\n(193, 4, '430329', '앞다리', 2, '소', '육우', ''), \r\n(194, 4, '430330', '꾸리살', 2, '소', '육우', ''), \r\n(195, 4, '430331', '갈비덧살', 2, '소', '육우', '')" +
                ", \r\n(196, 4, '430332', '부채살', 2, '소', '육우', ''), \r\n(197, 4, '430333', '앞다리살', 2, '소', '육우', ''), \r\n(198, 4, '430334', '우둔살', 2, '소', '육우', ''), \r\n(199, 4, '430335', '홍두께살', 2, '소', '육우', ''), \r\n(200, 4, '430336', '설도', 2, '소', '육우', ''), \r\n(201, 4, '430337', '보섭살', 2, '소', '육우', '')" +
                ", \r\n(202, 4, '430338', '설깃살', 2, '소', '육우', ''), \r\n(203, 4, '430339', '도가니살', 2, '소', '육우', ''), \r\n(204, 4, '430340', '양지', 2, '소', '육우', ''), \r\n(205, 4, '430341', '양지머리', 2, '소', '육우', ''), \r\n(206, 4, '430342', '업진살', 2, '소', '육우', ''), \r\n(207, 4, '430343', '차돌박이', 2, '소', '육우', '')" +
                ", \r\n(208, 4, '430344', '치마살', 2, '소', '육우', ''), \r\n(209, 4, '430345', '사태', 2, '소', '육우', ''), \r\n(210, 4, '430346', '아롱사태', 2, '소', '육우', ''), \r\n(211, 4, '430347', '뭉치사태', 2, '소', '육우', ''), \r\n(212, 4, '430348', '앞사태', 2, '소', '육우', ''), \r\n(213, 4, '430349', '뒷사태', 2, '소', '육우', '')" +
                ", \r\n(214, 4, '430350', '갈비', 2, '소', '육우', ''), \r\n(215, 4, '430351', '마구리', 2, '소', '육우', ''), \r\n(216, 4, '430352', '토시살', 2, '소', '육우', ''), \r\n(217, 4, '430353', '안창살', 2, '소', '육우', ''), \r\n(218, 4, '430354', '제비추리', 2, '소', '육우', ''), \r\n(219, 4, '430359', '기타정육', 2, '소', '육우', '')" +
                ", \r\n(220, 4, '430360', '2차부산물', 2, '소', '육우', ''), \r\n(221, 4, '430361', '사골', 2, '소', '육우', ''), \r\n(222, 4, '430362', '꼬리', 2, '소', '육우', ''), \r\n(223, 4, '430363', '도가니', 2, '소', '육우', ''), \r\n(224, 4, '430364', '등뼈', 2, '소', '육우', ''), \r\n(225, 4, '430369', '기타잡뼈', 2, '소', '육우', '')" +
                ", \r\n(226, 4, '430370', '1차부산물', 2, '소', '육우', ''), \r\n(227, 4, '430371', '족', 2, '소', '육우', ''), \r\n(228, 4, '430372', '머리', 2, '소', '육우', ''), \r\n(229, 4, '430373', '혈', 2, '소', '육우', ''), \r\n(230, 4, '430374', '간', 2, '소', '육우', ''), \r\n(231, 4, '430375', '갑상선', 2, '소', '육우', '')" +
                ", \r\n(232, 4, '430376', '고환', 2, '소', '육우', ''), \r\n(233, 4, '430377', '자궁', 2, '소', '육우', ''), \r\n(234, 4, '430378', '난소', 2, '소', '육우', ''), \r\n(235, 4, '430379', '척수(등골)', 2, '소', '육우', ''), \r\n(236, 4, '430380', '비장', 2, '소', '육우', ''), \r\n(237, 4, '430381', '췌장', 2, '소', '육우', '')" +
                ", \r\n(238, 4, '430382', '뇌', 2, '소', '육우', ''), \r\n(239, 4, '430383', '허파', 2, '소', '육우', ''), \r\n(240, 4, '430384', '태반', 2, '소', '육우', ''), \r\n(241, 4, '430385', '부신', 2, '소', '육우', ''), \r\n(242, 4, '430386', '담낭', 2, '소', '육우', ''), \r\n(243, 4, '430387', '횡경막', 2, '소', '육우', '')" +
                ", \r\n(244, 4, '430388', '혀', 2, '소', '육우', ''), \r\n(245, 4, '430389', '염통', 2, '소', '육우', ''), \r\n(246, 4, '430390', '우피', 2, '소', '육우', ''), \r\n(247, 4, '430391', '지방', 2, '소', '육우', ''), \r\n(248, 4, '430392', '대장', 2, '소', '육우', ''), \r\n(249, 4, '430393', '소장', 2, '소', '육우', '')" +
                ", \r\n(250, 4, '430394', '안심살', 2, '소', '육우', ''), \r\n(251, 4, '430395', '채끝살', 2, '소', '육우', ''), \r\n(252, 4, '430396', '목심살', 2, '소', '육우', ''), \r\n(253, 4, '430397', '부채덮개살', 2, '소', '육우', ''), \r\n(254, 4, '430399', '기타부산물', 2, '소', '육우', ''), \r\n(255, 4, '4303A0', '우둔', 2, '소', '육우', '')" +
                ", \r\n(256, 4, '4303A1', '설깃머리살', 2, '소', '육우', ''), \r\n(257, 4, '4303A2', '삼각살', 2, '소', '육우', ''), \r\n(258, 4, '4303A3', '업진안살', 2, '소', '육우', ''), \r\n(259, 4, '4303A4', '치마양지', 2, '소', '육우', ''), \r\n(260, 4, '4303A5', '앞치마살', 2, '소', '육우', ''), \r\n(261, 4, '4303A6', '상박살', 2, '소', '육우', '')" +
                ", \r\n(262, 4, '4303A7', '본갈비', 2, '소', '육우', ''), \r\n(263, 4, '4303A8', '꽃갈비', 2, '소', '육우', ''), \r\n(264, 4, '4303A9', '참갈비', 2, '소', '육우', ''), \r\n(265, 4, '4303B0', '갈비살', 2, '소', '육우', '')" +
                ", \r\n(266, 0, '430400', '돼지', 0, '', '', ''), \r\n(267, 266, '430401', '돈육', 1, '돼지', '', ''), \r\n(268, 267, '430410', '지육', 2, '돼지', '돈육', ''), \r\n(269, 267, '430411', '온도체', 2, '돼지', '돈육', ''), \r\n(270, 267, '430412', '이분도체', 2, '돼지', '돈육', ''), \r\n(271, 267, '430413', '사분도체', 2, '돼지', '돈육', '')" +
                ", \r\n(272, 267, '430419', '기타지육', 2, '돼지', '돈육', ''), \r\n(273, 267, '430420', '정육', 2, '돼지', '돈육', ''), \r\n(274, 267, '430421', '안심', 2, '돼지', '돈육', ''), \r\n(275, 267, '430422', '등심', 2, '돼지', '돈육', ''), \r\n(276, 267, '430423', '채끝', 2, '돼지', '돈육', ''), \r\n(277, 267, '430424', '목삼겹', 2, '돼지', '돈육', '')" +
                ", \r\n(278, 267, '430425', '앞다리', 2, '돼지', '돈육', ''), \r\n(279, 267, '430426', '뒷다리', 2, '돼지', '돈육', ''), \r\n(280, 267, '430427', '삼겹살', 2, '돼지', '돈육', ''), \r\n(281, 267, '430428', '갈비', 2, '돼지', '돈육', ''), \r\n(282, 267, '430429', '갈매기살', 2, '돼지', '돈육', ''), \r\n(283, 267, '430430', '사태', 2, '돼지', '돈육', '')" +
                ", \r\n(284, 267, '430431', '앞사태', 2, '돼지', '돈육', ''), \r\n(285, 267, '430432', '뒤사태', 2, '돼지', '돈육', ''), \r\n(286, 267, '430433', '등심덧살', 2, '돼지', '돈육', ''), \r\n(287, 267, '430434', '보섭살', 2, '돼지', '돈육', ''), \r\n(288, 267, '430435', '볼기살', 2, '돼지', '돈육', ''), \r\n(289, 267, '430436', '설깃살', 2, '돼지', '돈육', '')" +
                ", \r\n(290, 267, '430437', '알등심살', 2, '돼지', '돈육', ''), \r\n(291, 267, '430438', '항정살', 2, '돼지', '돈육', ''), \r\n(292, 267, '430439', '기타정육', 2, '돼지', '돈육', ''), \r\n(293, 267, '430440', '부산물', 2, '돼지', '돈육', ''), \r\n(294, 267, '430441', '족', 2, '돼지', '돈육', '')" +
                ", \r\n(295, 267, '430442', '머리', 2, '돼지', '돈육', ''), \r\n(296, 267, '430443', '뼈', 2, '돼지', '돈육', ''), \r\n(297, 267, '430444', '간', 2, '돼지', '돈육', ''), \r\n(298, 267, '430445', '갑상선', 2, '돼지', '돈육', ''), \r\n(299, 267, '430446', '고환', 2, '돼지', '돈육', ''), \r\n(300, 267, '430447', '자궁', 2, '돼지', '돈육', '')" +
                ", \r\n(301, 267, '430448', '난소', 2, '돼지', '돈육', ''), \r\n(302, 267, '430449', '척수(등골)', 2, '돼지', '돈육', ''), \r\n(303, 267, '430450', '비장', 2, '돼지', '돈육', ''), \r\n(304, 267, '430451', '췌장', 2, '돼지', '돈육', ''), \r\n(305, 267, '430452', '뇌', 2, '돼지', '돈육', ''), \r\n(306, 267, '430453', '허파', 2, '돼지', '돈육', '')" +
                ", \r\n(307, 267, '430454', '콩팥', 2, '돼지', '돈육', ''), \r\n(308, 267, '430455', '태반', 2, '돼지', '돈육', ''), \r\n(309, 267, '430456', '부신', 2, '돼지', '돈육', ''), \r\n(310, 267, '430457', '담낭', 2, '돼지', '돈육', ''), \r\n(311, 267, '430458', '횡경막', 2, '돼지', '돈육', ''), \r\n(312, 267, '430459', '혀', 2, '돼지', '돈육', '')" +
                ", \r\n(313, 267, '430460', '염통', 2, '돼지', '돈육', ''), \r\n(314, 267, '430461', '돈피', 2, '돼지', '돈육', ''), \r\n(315, 267, '430462', '대장', 2, '돼지', '돈육', ''), \r\n(316, 267, '430463', '소장', 2, '돼지', '돈육', ''), \r\n(317, 267, '430464', '도가니살', 2, '돼지', '돈육', ''), \r\n(318, 267, '430465', '가브리살', 2, '돼지', '돈육', '')" +
                ", \r\n(319, 267, '430466', '안심살', 2, '돼지', '돈육', ''), \r\n(320, 267, '430467', '등심살', 2, '돼지', '돈육', ''), \r\n(321, 267, '430468', '목심', 2, '돼지', '돈육', ''), \r\n(322, 267, '430469', '목심살', 2, '돼지', '돈육', ''), \r\n(323, 267, '430470', '앞다리살', 2, '돼지', '돈육', ''), \r\n(324, 267, '430471', '앞사태살', 2, '돼지', '돈육', '')" +
                ", \r\n(325, 267, '430472', '홍두깨살', 2, '돼지', '돈육', ''), \r\n(326, 267, '430473', '뒷사태살', 2, '돼지', '돈육', ''), \r\n(327, 267, '430474', '등갈비', 2, '돼지', '돈육', ''), \r\n(328, 267, '430475', '토시살', 2, '돼지', '돈육', ''), \r\n(329, 267, '430476', '오돌삼겹', 2, '돼지', '돈육', ''), \r\n(330, 267, '430477', '갈비살', 2, '돼지', '돈육', '')" +
                ", \r\n(331, 267, '430478', '마구리', 2, '돼지', '돈육', ''), \r\n(332, 267, '430499', '기타부산물', 2, '돼지', '돈육', ''), \r\n(333, 0, '260000', '닭&오리', 0, '', '', ''), \r\n(334, 333, '269000', '닭&오리', 1, '닭&오리', '', ''), \r\n(335, 334, '269001', '통닭', 2, '닭&오리', '닭&오리', '')" +
                ", \r\n(336, 334, '269002', '토종닭', 2, '닭&오리', '닭&오리', ''), \r\n(337, 334, '269003', '다리', 2, '닭&오리', '닭&오리', ''), \r\n(338, 334, '269004', '날개', 2, '닭&오리', '닭&오리', ''), \r\n(339, 334, '269005', '가슴', 2, '닭&오리', '닭&오리', ''), \r\n(340, 334, '269006', '윗다리', 2, '닭&오리', '닭&오리', '')" +
                ", \r\n(341, 334, '269007', '아랫다리', 2, '닭&오리', '닭&오리', ''), \r\n(342, 334, '269008', '윗날개', 2, '닭&오리', '닭&오리', ''), \r\n(343, 334, '269009', '아랫날개', 2, '닭&오리', '닭&오리', ''), \r\n(344, 334, '269010', '가슴살', 2, '닭&오리', '닭&오리', ''), \r\n(345, 334, '269011', '안심', 2, '닭&오리', '닭&오리', ''), \r\n(346, 334, '269012', '다리(발골육)', 2, '닭&오리', '닭&오리', '')" +
                ", \r\n(347, 334, '269013', '껍질제거육', 2, '닭&오리', '닭&오리', ''), \r\n(348, 334, '269014', '발골껍질제거육', 2, '닭&오리', '닭&오리', ''), \r\n(349, 334, '269015', '세절육(닭)', 2, '닭&오리', '닭&오리', ''), \r\n(350, 334, '269016', '추가가공육(절단육)', 2, '닭&오리', '닭&오리', ''), \r\n(351, 334, '269017', '윗다리(발골육)', 2, '닭&오리', '닭&오리', ''), \r\n(352, 334, '269018', '아랫다리(발골육)', 2, '닭&오리', '닭&오리', '')" +
                ", \r\n(353, 334, '269019', '절단육', 2, '닭&오리', '닭&오리', ''), \r\n(354, 334, '269020', '발골용', 2, '닭&오리', '닭&오리', ''), \r\n(355, 334, '269021', '통오리용', 2, '닭&오리', '닭&오리', '')" +
                ", \r\n(356, 334, '269022', '절단용', 2, '닭&오리', '닭&오리', ''), \r\n(357, 334, '269023', '발골용(오리)', 2, '닭&오리', '닭&오리', ''), \r\n(358, 0, '270000', '계란', 0, '', '', ''), \r\n(359, 358, '270001', '계란', 1, '계란', '', ''), \r\n(360, 359, '270002', '계란', 2, '계란', '계란', ''), \r\n" +
                "(400, 0, 'BF000', '소(수입)', '0', '', '', 5), \r\n" +
                "(401, 400, 'BF001', '안심', '1', '소(수입)', '', 5), \r\n" +
                "(402, 400, 'BF002', '등심', '1', '소(수입)', '', 5), \r\n" +
                "(414, 400, 'BF003', '채끝', '1', '소(수입)', '', 5), \r\n" +
                "(415, 400, 'BF004', '목심', '1', '소(수입)', '', 5), \r\n" +
                "(416, 400, 'BF005', '앞다리', '1', '소(수입)', '', 5), \r\n" +
                "(417, 400, 'BF006', '우둔', '1', '소(수입)', '', 5), \r\n" +
                "(418, 400, 'BF007', '설도', '1', '소(수입)', '', 5), \r\n" +
                "(419, 400, 'BF008', '양지', '1', '소(수입)', '', 5), \r\n" +
                "(420, 400, 'BF009', '사태', '1', '소(수입)', '', 5), \r\n" +
                "(421, 400, 'BF010', '갈비', '1', '소(수입)', '', 5), \r\n" +
                "(422, 400, 'BF011', '기타', '1', '소(수입)', '', 5), \r\n" +
                "(423, 400, 'BF012', '부산물', '1', '소(수입)', '', 5) ";
            // Seeds the tree with explicit codes; roots use parent_code 0, which no row has: 1 소,
            // 266 돼지, 333 닭&오리, 358 계란 and 400 소(수입). Traced: row 11 안심 has parent 2 (한우, lv 1),
            // whose parent is 1 (소, lv 0), so it is stored with lv 2, cate1_name '소' and
            // cate2_name '한우'. Children of a middle row share its first four code2 characters, as
            // 4301A0 under 430100. The imported-beef rows hang directly under 400 at lv 1, so that
            // branch has two levels.
            GVar.Db.ExecuteNonQuerySilent(s);



            // offices 테이블 칼럼 추가
            s = "";
            // Adds per-office settings: a login ID and password column each for cattle, pig,
            // chicken/duck and egg reporting, the reporter's permit and farm numbers for
            // chicken/duck and egg, and ID plus workplace-number columns for imported cattle and
            // pig. Every added column is NOT NULL with a default, so existing office rows receive
            // 0 or the empty string.
            s += "ALTER TABLE `offices`\r\n";
            // Two separate switches, one for cattle and one for pig, each 0 or 1 as the comments
            // give them, both defaulting to 0.
            s += " ADD COLUMN `animal_sale_category_cattle`  TINYINT(4) NOT NULL DEFAULT '0' COMMENT '판매 구분 ;  0= 가공장 , 1 = 판매장', \r\n";
            s += " ADD COLUMN `animal_sale_category_pig` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '판매 구분 ;  0= 가공장 , 1 = 판매장 (돼지)' ,\r\n";
            s += " ADD COLUMN `animal_trace_id_cattle`  VARCHAR(20) NOT NULL DEFAULT '' COMMENT '축산물 이력관리시스템 아이디(소)', \r\n";
            s += " ADD COLUMN `animal_trace_id_pig` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '축산물 이력관리시스템 아이디 (돼지)', \r\n";
            s += " ADD COLUMN `animal_trace_id_chicken` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '축산물 이력관리시스템 아이디 (닭오리)', \r\n";
            s += " ADD COLUMN `animal_trace_id_egg` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '축산물 이력관리시스템 아이디 (계란)', \r\n";
            s += " ADD COLUMN `animal_trace_pw_cattle`  VARCHAR(20) NOT NULL DEFAULT '' COMMENT '축산물 이력관리시스템 비밀번호 (소)', \r\n";
            s += " ADD COLUMN `animal_trace_pw_pig` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '축산물 이력관리시스템 비밀번호(돼지)', \r\n";
            s += " ADD COLUMN `animal_trace_pw_chicken` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '축산물 이력관리시스템 비밀번호(닭오리)', \r\n";
            s += " ADD COLUMN `animal_trace_pw_egg` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '축산물 이력관리시스템 비밀번호(계란)', \r\n";
            // Widths differ by field: permit numbers take up to 11 characters and farm
            // identification numbers up to 6, against 20 for the IDs and passwords.
            s += " ADD COLUMN `animal_auto_no_chicken`  VARCHAR(11) NOT NULL DEFAULT '' COMMENT '축산물 이력관리시스템 신고인 인허가번호 (닭오리)', \r\n";
            s += " ADD COLUMN `animal_auto_no_egg` VARCHAR(11) NOT NULL DEFAULT '' COMMENT '축산물 이력관리시스템 신고인 인허가번호 (계란)', \r\n";
            s += " ADD COLUMN `animal_farm_id_no_chicken` VARCHAR(6) NOT NULL DEFAULT '' COMMENT '축산물 이력관리시스템 신고인 농장식별번호(닭오리)', \r\n";
            s += " ADD COLUMN `animal_farm_id_no_egg` VARCHAR(6) NOT NULL DEFAULT '' COMMENT '축산물 이력관리시스템 신고인 농장식별번호(계란)', \r\n";
            // Written without backticks, which MySQL accepts because animal_type is not a reserved
            // word. Its comment gives a two-value scale, 0 for cattle and pig and 1 for chicken,
            // duck and egg.
            s += " ADD COLUMN animal_type TINYINT(4) NOT NULL DEFAULT '0' COMMENT '소 돼지 구분 (축산물 이력관리 소,돼지=0, 닭,오리,계란 = 1)', \r\n";
            // animal_sysid_* and animal_bplcmanageno_* hold the ID and workplace number for
            // imported products, kept apart from the domestic animal_trace_id_* columns above.
            s += " ADD COLUMN `animal_sysid_cattle` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '축산물 이력관리시스템 아이디( 수입 소 )', \r\n";
            s += " ADD COLUMN `animal_bplcmanageno_cattle` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '축산물 이력관리시스템 사업장관리번호 (수입축산물, 소)', \r\n";
            s += " ADD COLUMN `animal_sysid_pig` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '축산물 이력관리시스템 아이디 ( 수입 돼지 ) ', \r\n";
            s += " ADD COLUMN `animal_bplcmanageno_pig` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '축산물 이력관리시스템 사업장관리번호 (수입출산물, 돼지) ' ";
            GVar.Db.ExecuteNonQuerySilent(s);



            // animal_trace_option 테이블 생성
            s = "";
            // Lookup table of trace-report choices. Each group is a header row plus its choice
            // rows, all sharing one code; no table created in this method has a foreign key to it.
            s += "CREATE TABLE `animal_trace_option` ( \r\n";
            s += "	`midx` INT(11) NOT NULL AUTO_INCREMENT, \r\n";
            // TINYINT(5) is still a one-byte column holding -128 to 127; the display width does
            // not widen it. The seed rows use main_code 0, 1 and 2.
            s += "	`main_code` TINYINT(5) NOT NULL DEFAULT '0' COMMENT '대분류(기본,소,돼지,닭)', \r\n";
            s += "	`code` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '소분류(옵션)' COLLATE 'utf8_general_ci', \r\n";
            s += "	`name` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '옵션명' COLLATE 'utf8_general_ci', \r\n";
            // num1 is text: header rows carry '-1' and choice rows '0', '1', '2' and up in display
            // order. Sorting it as text puts '10' before '2', which matters for the cust_type and
            // place_nm(chicken) groups that reach '13' and '16'.
            s += "	`num1` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '참조1' COLLATE 'utf8_general_ci', \r\n";
            s += "	`num2` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '참조2' COLLATE 'utf8_general_ci', \r\n";
            s += "	`value1` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '값1' COLLATE 'utf8_general_ci', \r\n";
            // value2 splits groups that share a code: for place_nm and lot_type, rows with '0'
            // form the cattle set and rows with '1' the pig set, as this column's comment gives
            // it.
            s += "	`value2` VARCHAR(10) NULL DEFAULT '' COMMENT '값2  (소 :0 , 돼지 : 1 )' COLLATE 'utf8_general_ci',\r\n";
            s += "	`remark` VARCHAR(20) NULL DEFAULT '' COMMENT '비고' COLLATE 'utf8_general_ci' ,\r\n";
            s += "	PRIMARY KEY (`midx`) USING BTREE \r\n";
            s += ") \r\n";
            s += "COMMENT='축산물이력제 옵션모음' \r\n";
            s += "COLLATE='utf8_general_ci' \r\n";
            s += "ENGINE=InnoDB \r\n";
            s += ";";
            // Without IF NOT EXISTS this CREATE is rejected on a second run; the TRUNCATE and
            // INSERT that follow then run against the table already there.
            GVar.Db.ExecuteNonQuerySilent(s);



            // animal_trace_option 테이블 비우기
            s = "";
            // Empties the table so the explicit midx values of the seed can be inserted again
            // without duplicate-key errors; it is the only seed here preceded by a clean-out.
            // TRUNCATE also resets the AUTO_INCREMENT counter, and no table created in this method
            // has a foreign key to this one that could block it.
            s = "TRUNCATE TABLE animal_trace_option; ";
            GVar.Db.ExecuteNonQuerySilent(s);


            // animal_trace_option 테이블 레코드 INSERT
            s = "";
            // Header rows (num1 '-1') hold the group title in name; choice rows hold the label in
            // name and the code to store or report in value1. remark carries a group tag such as
            // 'part_type', 'addEggTrade' or 'addTrade' on most headers and on a few other rows.
            // midx numbering leaves gaps between groups, so new choices can be slotted into a
            // group's range.
            s += " INSERT INTO `animal_trace_option` (`midx`, `main_code`, `code`, `name`, `num1`, `num2`, `value1`, `value2`, `remark`)" +
                " VALUES" +
                "(1, 0, 'part_type', '지육/정육 구분', '-1', '', '', '', 'part_type') ," +
                "(2, 0, 'part_type', '(선택안함)', '0', '', 'N', '', '') ," +
                "(3, 0, 'part_type', '지육', '1', '', 'T', '', '') ," +
                "(4, 0, 'part_type', '정육', '2', '', 'P', '', '') ," +
                "(10, 0, 'grade_cd', '등급', '-1', '', '', '', 'grade_cd') ," +
                "(11, 0, 'grade_cd', '1++', '0', '', '1', '', '') ," +
                "(12, 0, 'grade_cd', '2++', '1', '', '2', '', '') ," +
                "(13, 0, 'grade_cd', '2등급', '2', '', '3', '', '') ," +
                "(14, 0, 'grade_cd', '1등급 이상', '3', '', '4', '', '') ," +
                "(15, 0, 'grade_cd', '2등급 이상', '4', '', '5', '', '') ," +
                "(16, 0, 'grade_cd', '등외', '5', '', 'E', '', '') ," +
                "(20, 0, 'sale_return_yn', '반품구분', '-1', '', '', '', 'return_yn') ," +
                "(21, 0, 'sale_return_yn', '반품입고', '0', '', 'Y', '', '') ," +
                "(22, 0, 'sale_return_yn', '일반반출', '1', '', 'N', '', '') ," +
                "(30, 0, 'place_nm', '매입처유형', '-1', '', '', '', 'place_nm') ," +
                "(31, 0, 'place_nm', '(선택안함)', '0', '', '0', '1', '') ," +
                "(32, 0, 'place_nm', '도축장', '1', '', '503010', '1', '') ," +
                "(33, 0, 'place_nm', '가공장', '2', '', '503020', '1', '') ," +
                "(34, 0, 'place_nm', '판매장', '3', '', '503030', '1', '') ," +
                "(40, 0, 'type_nm', '매입구분', '-1', '', '', '', 'type_nm') ," +
                "(41, 0, 'type_nm', '(선택안함)', '0', '', '0', '', '') ," +
                "(42, 0, 'type_nm', '자체매입분', '1', '', '511010', '', '') ," +
                "(43, 0, 'type_nm', '외부매입분', '2', '', '511020', '', '') ," +
                "(50, 0, 'lot_type', '이력/묶음 구분', '-1', '', '', '', 'lot_type') ," +
                "(51, 0, 'lot_type', '(선택안함)', '0', '', '', '0', 'lot_type') ," +
                "(52, 0, 'lot_type', '이력(소)', '1', '', 'C', '0', '') ," +
                "(53, 0, 'lot_type', '묶음', '2', '', 'L', '0', '') ," +
                "(61, 0, 'place_nm', '(선택안함)', '0', '', '0', '0', 'place_nm') ," +
                "(62, 0, 'place_nm', '도축장', '1', '', '077001', '0', '') ," +
                "(63, 0, 'place_nm', '가공장', '2', '', '077010', '0', '') ," +
                "(64, 0, 'place_nm', '판매장', '3', '', '077020', '0', '') ," +
                "(70, 0, 'lot_type', '(선택안함)', '0', '', '', '1', 'lot_type') ," +
                "(71, 0, 'lot_type', '이력(돼지)', '1', '', 'P', '1', '') ," +
                "(72, 0, 'lot_type', '묶음', '2', '', 'L', '1', '') ," +
                "(80, 0, 'send_yn', '신고여부', '-1', '', '', '', '') ," +
                "(81, 0, 'send_yn', '신고완료', '1', '', 'Y', '', '') ," +
                "(82, 0, 'send_yn', '미신고', '2', '', 'N', '', '') ," +
                "(90, 0, 'return_yn', '반품구분', '-1', '', '', '', 'return_yn') ," +
                "(91, 0, 'return_yn', '반품출고', '0', '', 'Y', '', '') ," +
                "(92, 0, 'return_yn', '일반매입', '1', '', 'N', '', '') , " +
                " (93, 1, 'dealtype', '거래구분', '-1', '', '', '', 'addEggTrade') ," +
                "(100, 1, 'dealtype', '입고', '0', '', '309001', '', '') ," +
                "(101, 1, 'dealtype', '출고', '1', '', '309002', '', '') ," +
                "(102, 1, 'dealtype', '폐기', '2', '', '309003', '', '') ," +
                "(110, 1, 'farm_yn', '거래처 농장/사업자 여부', '-1', '', '', '', 'addEggTrade') ," +
                "(111, 1, 'farm_yn', '농장', '0', '', '001', '', '') ," +
                "(112, 1, 'farm_yn', '사업자', '1', '', '002', '', '') ," +
                "(120, 1, 'cust_type', '거래처유형', '-1', '', '', '', 'addEggTrade') ," +
                "(121, 1, 'cust_type', '선택안함', '0', '', '0', '', '') ," +
                "(122, 1, 'cust_type', '산란계 농가', '1', '', '260017', '', '') ," +
                "(123, 1, 'cust_type', '판매업체', '2', '', '260002', '', '') ," +
                "(124, 1, 'cust_type', '식용란수집판매업자', '3', '', '260012', '', '') ," +
                "(125, 1, 'cust_type', '식용란선별포장업자', '4', '', '260013', '', '') ," +
                "(126, 1, 'cust_type', '축산물 가공업', '5', '', '260009', '', '') ," +
                "(127, 1, 'cust_type', '축산물 보관업', '6', '', '260010', '', '') ," +
                "(128, 1, 'cust_type', '축산물 유통전문판매업', '7', '', '260004', '', '') ," +
                "(129, 1, 'cust_type', '알가공업', '8', '', '260006', '', '') ," +
                "(130, 1, 'cust_type', '위탁급식영업', '9', '', '260007', '', '') ," +
                "(131, 1, 'cust_type', '제과점영업', '10', '', '260008', '', '') ," +
                "(132, 1, 'cust_type', '식품접객업', '11', '', '260014', '', '') ," +
                "(133, 1, 'cust_type', '집단급식소 운영자', '12', '', '260015', '', '') ," +
                "(134, 1, 'cust_type', '통신판매업자', '13', '', '260016', '', '') ," +
                "(140, 1, 'egg_use', '계란의 용도', '-1', '', '', '', 'addEggTrade') ," +
                "(141, 1, 'egg_use', '가정용', '0', '', '314001', '', '') ," +
                "(142, 1, 'egg_use', '급식용', '1', '', '314002', '', '') ," +
                "(143, 1, 'egg_use', '가공용', '2', '', '314003', '', '') ," +
                "(144, 1, 'egg_use', '기타', '3', '', '314099', '', '') ," +
                "(150, 1, 'grade', '등급', '-1', '', '', '', 'addEggTrade') ," +
                "(151, 1, 'grade', '1+', '0', '', '313001', '', '') ," +
                "(152, 1, 'grade', '1', '1', '', '313002', '', '') ," +
                "(153, 1, 'grade', '2', '2', '', '313003', '', '') ," +
                "(160, 1, 'delivery_yn', '냉동출하여부', '-1', '', '', '', 'addEggTrade') ," +
                "(161, 1, 'delivery_yn', 'Y', '0', '', 'Y', '', '') ," +
                "(162, 1, 'delivery_yn', 'N', '0', '', 'N', '', '') ," +
                "(170, 1, 'del_way', '폐기방법', '-1', '', '', '', 'addEggTrade') ," +
                "(171, 1, 'del_way', '매몰', '0', '', '316001', '', '') ," +
                "(172, 1, 'del_way', '기타', '1', '', '316099', '', '') ," +
                "(180, 1, 'dealtype', '거래유형', '-1', '', '', '', 'addTrade') ," +
                "(181, 1, 'dealtype', '입고', '0', '', '261001', '', '') ," +
                "(182, 1, 'dealtype', '출고', '1', '', '261002', '', '') ," +
                "(190, 1, 'type_nm', '처리구분', '-1', '', '', '', 'addTrade') ," +
                "(191, 1, 'type_nm', '선택안함', '0', '', '0', '', '') ," +
                "(192, 1, 'type_nm', '자체매입', '1', '', '262001', '', '') ," +
                "(193, 1, 'type_nm', '외부매입', '2', '', '262002', '', '') ," +
                "(200, 1, 'place_nm(chicken)', '거래업체구분', '-1', '', '', '', 'addTrade') ," +
                "(201, 1, 'place_nm(chicken)', '선택안함', '0', '', '0', '', '') ," +
                "(202, 1, 'place_nm(chicken)', '포장처리업체(식육포장처리업)', '1', '', '260001', '', '') ," +
                "(203, 1, 'place_nm(chicken)', '판매업체', '2', '', '260002', '', '') ," +
                "(204, 1, 'place_nm(chicken)', '도축업체', '3', '', '260003', '', '') ," +
                "(205, 1, 'place_nm(chicken)', '축산물유통전문판매업', '4', '', '260004', '', '') ," +
                "(206, 1, 'place_nm(chicken)', '식육가공업', '5', '', '260005', '', '') ," +
                "(207, 1, 'place_nm(chicken)', '알가공업', '6', '', '260006', '', '') ," +
                "(208, 1, 'place_nm(chicken)', '위탁급식영업', '7', '', '260007', '', '') ," +
                "(209, 1, 'place_nm(chicken)', '제과점영업', '8', '', '260008', '', '') ," +
                "(210, 1, 'place_nm(chicken)', '축산물가공업', '9', '', '260009', '', '') ," +
                "(211, 1, 'place_nm(chicken)', '축산물보관업', '10', '', '260010', '', '') ," +
                "(212, 1, 'place_nm(chicken)', '축산물운반업', '11', '', '260011', '', '') ," +
                "(213, 1, 'place_nm(chicken)', '식용란수집판매업자', '12', '', '260012', '', '') ," +
                "(214, 1, 'place_nm(chicken)', '식용란선별포장업자', '13', '', '260013', '', '') ," +
                "(215, 1, 'place_nm(chicken)', '식품접객업', '14', '', '260014', '', '') ," +
                "(216, 1, 'place_nm(chicken)', '집단급식소운영자', '15', '', '260015', '', '') ," +
                "(217, 1, 'place_nm(chicken)', '통신판매업자', '16', '', '260016', '', '') ," +
                "(220, 1, 'corp_type', '거래처사업자유형', '-1', '', '', '', 'addTrade') ," +
                "(221, 1, 'corp_type', '선택안함', '0', '', '0', '', '') ," +
                "(222, 1, 'corp_type', '개인', '1', '', '018001', '', '') ," +
                "(223, 1, 'corp_type', '개인사업자', '2', '', '018002', '', '') ," +
                "(224, 1, 'corp_type', '법인', '3', '', '018003', '', '') ," +
                "(230, 2, 'return_yn', '반품구분', '-1', '', '', '', '') ," +
                "(231, 2, 'return_yn', '정상', '0', '', '1', '', '') ," +
                "(232, 2, 'return_yn', '반품', '1', '', '2', '', '') ," +
                "(240, 2, 'deal_type', '거래구분', '-1', '', '', '', 'deal_type') ," +
                "(241, 2, 'deal_type', '매입', '0', '', '1', '', '')  ," +
                "(242, 2, 'deal_type', '매출', '1', '', '2', '', '') ;";
            // Picking one choice needs every column that separates groups. For code 'place_nm' and
            // name '가공장' there are two rows: midx 33 with value2 '1' gives value1 '503020', midx
            // 63 with value2 '0' gives '077010'. Code 'dealtype' under main_code 1 has two sets,
            // '309001' to '309003' after the addEggTrade header and '261001', '261002' after the
            // addTrade header, and 'return_yn' has Y/N values under main_code 0 and 1/2 under
            // main_code 2.
            GVar.Db.ExecuteNonQuerySilent(s);



            // animal_trace_sale_m 이력제 마스터(출고) 테이블 생성
            s = "";
            // Outgoing-side master, laid out like animal_trace_buy_m without type_nm, with
            // animal_type as INT, ROW_FORMAT=COMPACT and the counter starting at 4; its details go
            // to animal_trace_sale_d.
            s += "CREATE TABLE `animal_trace_sale_m` ( \r\n";
            s += "	`midx` INT(11) NOT NULL AUTO_INCREMENT, \r\n";
            s += "	`pcode` INT(11) NOT NULL COMMENT '상품코드', \r\n";
            s += "	`scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드', \r\n";
            s += "	`ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장 코드', \r\n";
            s += "	`ccode` INT(11) NOT NULL DEFAULT '1' COMMENT '거래처 코드', \r\n";
            s += "	`refno` VARCHAR(50) NOT NULL COMMENT '사업장관리번호' COLLATE 'utf8_general_ci', \r\n";
            s += "	`part_type` VARCHAR(6) NOT NULL DEFAULT '0' COMMENT '지육/정육구분' COLLATE 'utf8_general_ci', \r\n";
            s += "	`ymd` VARCHAR(8) NOT NULL COMMENT '매입일자' COLLATE 'utf8_general_ci', \r\n";
            s += "	`return_yn` VARCHAR(1) NOT NULL DEFAULT 'N' COMMENT '반품여부' COLLATE 'utf8_general_ci', \r\n";
            s += "	`corp_no` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '반출처사업자등록번호' COLLATE 'utf8_general_ci', \r\n";
            s += "	`corp_nm` VARCHAR(200) NOT NULL COMMENT '반출처상호' COLLATE 'utf8_general_ci', \r\n";
            s += "	`corp_owner_nm` VARCHAR(50) NOT NULL COMMENT '반출처대표명' COLLATE 'utf8_general_ci', \r\n";
            s += "	`corp_tel` VARCHAR(50) NOT NULL COMMENT '반출처연락처' COLLATE 'utf8_general_ci', \r\n";
            s += "	`corp_Addr` VARCHAR(200) NOT NULL COMMENT '반출처 주소' COLLATE 'utf8_general_ci', \r\n";
            s += "	`place_nm` VARCHAR(20) NOT NULL DEFAULT '0' COMMENT '반출처유형' COLLATE 'utf8_general_ci', \r\n";
            s += "	`totWeight` DOUBLE NOT NULL DEFAULT '0' COMMENT '총중량', \r\n";
            // INT(4) is a four-byte integer regardless of display width; the species codes are the
            // ones this column's comment lists.
            s += "	`animal_type` INT(4) NOT NULL DEFAULT '0' COMMENT '소/돼지 구분 (소 : 0 돼지 : 1 수입 소 : 3, 수입 돼지 : 4)', \r\n";
            s += "	PRIMARY KEY (`midx`) USING BTREE, \r\n";
            // These index names repeat those on animal_trace_buy_m, which MySQL accepts because
            // index names only have to be unique within their own table.
            s += "	INDEX `fk_animal_trace_m__pcode` (`pcode`) USING BTREE, \r\n";
            s += "	INDEX `fk_animal_trace_m__ocode` (`ocode`) USING BTREE, \r\n";
            s += "	INDEX `fk_animal_trace_m__scode` (`scode`) USING BTREE, \r\n";
            s += "	INDEX `fk_animal_trace_m__ccode` (`ccode`) USING BTREE, \r\n";
            // Foreign-key constraint names, unlike index names, must be unique across the whole
            // database in InnoDB, so these carry an animal_trace_sale_m prefix instead of the
            // fk_animal_trace_m names used on the purchase master.
            s += "	CONSTRAINT `animal_trace_sale_m__ccode` FOREIGN KEY (`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT, \r\n";
            s += "	CONSTRAINT `animal_trace_sale_m__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT, \r\n";
            s += "	CONSTRAINT `animal_trace_sale_m__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT, \r\n";
            s += "	CONSTRAINT `animal_trace_sale_m__scode` FOREIGN KEY (`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT \r\n";
            s += ") \r\n";
            s += "COMMENT='축산물이력 매입정보' \r\n";
            s += "COLLATE='utf8_general_ci' \r\n";
            s += "ENGINE=InnoDB \r\n";
            s += "ROW_FORMAT=COMPACT \r\n";
            // The counter starts at 4, so the seed row with explicit midx 1 below leaves it there:
            // the first generated midx is 4, and 2 and 3 stay unused unless set explicitly.
            s += "AUTO_INCREMENT=4 \r\n";
            s += ";";
            GVar.Db.ExecuteNonQuerySilent(s);


            // animal_trace_sale_m 축산이력 마스터입력
            s = "";
            // Placeholder outgoing master with the same values as the purchase seed and the same
            // need for code 1 in customers, offices, product_m and storehouses; it is the parent
            // of the detail seed below.
            s = "INSERT into animal_trace_sale_m (midx, pcode, scode, ocode, ccode) VALUES (1,1,1,1,1)";
            GVar.Db.ExecuteNonQuerySilent(s);




            // animal_trace_sale_d 이력제 디테일(출고) 테이블 생성
            s = "";
            // Outgoing-side detail, shaped like animal_trace_buy_d with process_no added; its key
            // is again (midx, seq).
            s += "CREATE TABLE `animal_trace_sale_d` ( \r\n";
            s += "	`midx` INT(11) NOT NULL, \r\n";
            s += "	`seq` INT(11) NOT NULL COMMENT '축산이력 처리순번', \r\n";
            s += "	`scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드', \r\n";
            s += "	`ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드', \r\n";
            s += "	`lot_type` VARCHAR(6) NOT NULL DEFAULT '0' COMMENT '이력/묶음구분명' COLLATE 'utf8_general_ci', \r\n";
            s += "	`lot_no` VARCHAR(15) NOT NULL COMMENT '묶음번호' COLLATE 'utf8_general_ci', \r\n";
            s += "	`animal_no` VARCHAR(12) NOT NULL COMMENT '이력번호' COLLATE 'utf8_general_ci', \r\n";
            s += "	`but_chery_no` VARCHAR(4) NOT NULL DEFAULT '0' COMMENT '도체번호' COLLATE 'utf8_general_ci', \r\n";
            s += "	`part_cd` VARCHAR(6) NOT NULL COMMENT '부위코드' COLLATE 'utf8_general_ci', \r\n";
            s += "	`part_nm` VARCHAR(50) NOT NULL COMMENT '부위명' COLLATE 'utf8_general_ci', \r\n";
            s += "	`weight` DOUBLE NOT NULL DEFAULT '0' COMMENT '중량', \r\n";
            s += "	`grade_cd` VARCHAR(1) NOT NULL COMMENT '등급' COLLATE 'utf8_general_ci', \r\n";
            s += "	`data_created` DATETIME NOT NULL COMMENT '자료등록일시', \r\n";
            s += "	`data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자', \r\n";
            s += "	`del` INT(11) NOT NULL DEFAULT '0' COMMENT '삭제한 자료 ( 0 : 삭제 안함, 1: 삭제함)', \r\n";
            s += "	`send_yn` VARCHAR(1) NOT NULL DEFAULT 'N' COMMENT '제출(신고)여부(Y:신고, N:미신고)' COLLATE 'utf8_general_ci', \r\n";
            s += "	`data_sended` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '제출(신고)일시', \r\n";
            s += "	`data_sender` INT(11) NOT NULL DEFAULT '0' COMMENT '제출(신고)자', \r\n";
            s += "	`slip_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '전표 구분(0:임의생성, 1:기초재고, 2 : 매입 3: 재고조정입고, 4:생산입고', \r\n";
            s += "	`slip_midx` INT(11) NOT NULL COMMENT '전표 마스터번호', \r\n";
            s += "	`slip_seq` INT(11) UNSIGNED NOT NULL DEFAULT '0' COMMENT '전표 순번', \r\n";
            // Up to 30 characters for the processing identification number the comment names,
            // empty by default; the purchase detail has no such column.
            s += "	`process_no` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '가공식별번호' COLLATE 'utf8_general_ci', \r\n";
            // 수입 축산물 이력관리
            s += "	`delng_chitno` VARCHAR(6) NOT NULL DEFAULT '' COMMENT '거래전표번호(수입축산물)' COLLATE 'utf8_general_ci', \r\n";
            // Eleven characters at most for the registration or permit number the comment names,
            // while delng_chitno above allows six.
            s += "	`bcnc_manageno` VARCHAR(11) NOT NULL DEFAULT '' COMMENT '거래처관리번호(사업자등록번호 or 인허가번호, 수입축산물)' COLLATE 'utf8_general_ci', \r\n";
            s += "	`rtngudse` TINYINT(2) NOT NULL DEFAULT '1' COMMENT '반품구분(1: 일반 , 2 : 반품, 수입축산물)', \r\n";
            s += "	`sn` TINYINT(2) NOT NULL DEFAULT '1' COMMENT '일련번호 (1로 고정할것 , 수입축산물)', \r\n";
            s += "	`productse` TINYINT(2) NOT NULL DEFAULT '1' COMMENT '상품구분(1: 제품, 2 : 원료육 , 수입축산물)', \r\n";
            s += "	`delng_boxqy` INT(11) NOT NULL DEFAULT '0' COMMENT '거래박스수량 (수입축산물)', \r\n";
            s += "	PRIMARY KEY (`midx`, `seq`) USING BTREE, \r\n";
            s += "	INDEX `fk_animal_trace_d__ocode` (`ocode`) USING BTREE, \r\n";
            s += "	INDEX `fk_animal_trace_d__scode` (`scode`) USING BTREE, \r\n";
            s += "	INDEX `slip_midx_slip_seq` (`slip_midx`, `slip_seq`) USING BTREE, \r\n";
            s += "	CONSTRAINT `animal_trace_sale_d__scode` FOREIGN KEY (`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT, \r\n";
            // Same RESTRICT on delete and CASCADE on update as on the purchase side, pointing at
            // animal_trace_sale_m, which therefore has to be created first.
            s += "	CONSTRAINT `animal_trace_sale_d__midx` FOREIGN KEY (`midx`) REFERENCES   `animal_trace_sale_m` (`midx`) ON UPDATE CASCADE ON DELETE RESTRICT, \r\n";
            s += "	CONSTRAINT `animal_trace_sale_d__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT \r\n";
            s += ") \r\n";
            s += "COMMENT='축산물이력 부위정보' \r\n";
            s += "COLLATE='utf8_general_ci' \r\n";
            s += "ENGINE=InnoDB \r\n";
            s += "ROW_FORMAT=COMPACT \r\n";
            s += ";";
            GVar.Db.ExecuteNonQuerySilent(s);

            // 축산이력 출고 디테일 입력
            s = "";
            // Placeholder detail under sale master midx 1; it depends on that row and collides
            // with the existing (1, 1) key on a second run.
            s = "INSERT into animal_trace_sale_d (midx,seq, scode, ocode) VALUES (1,1,1,1)";
            GVar.Db.ExecuteNonQuerySilent(s);


            // 계란 이력제 입고
            s = "";
            // Incoming egg trade reports, one flat row per report with no separate detail table:
            // date, trace or bundle number, egg use, laying date, counts per size class, grade,
            // shipment flag, shelf life and disposal fields, plus the creator, report and slip
            // columns the other trace tables also carry.
            s += "CREATE TABLE `animal_egg_trade_buy` (";
            s += " `midx` INT(11) NOT NULL AUTO_INCREMENT, \r\n";
            s += " `pcode` INT(11) NOT NULL COMMENT '상품코드', \r\n";
            s += " `scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드', \r\n";
            s += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장 코드', \r\n";
            s += " `ccode` INT(11) NOT NULL DEFAULT '1' COMMENT '거래처코드', \r\n";
            s += " `dealtype` VARCHAR(50) NOT NULL COMMENT '거래유형' COLLATE 'utf8_general_ci', \r\n";
            s += " `dealdate` VARCHAR(8) NOT NULL COMMENT '입고/출고일자' COLLATE 'utf8_general_ci', \r\n";
            s += " `animal_no` VARCHAR(15) NOT NULL COMMENT '이력(묶음)번호' COLLATE 'utf8_general_ci', \r\n";
            // egg_use, grade_cd and del_way are integers, while the matching option rows hold
            // their codes as text in value1, such as '314001' for 가정용, so storing a choice puts
            // that text into an INT column, which the server converts to a number.
            s += " `egg_use` INT(11) NOT NULL COMMENT '계란용도', \r\n";
            s += " `spawn_date` VARCHAR(8) NOT NULL COMMENT '산란일자' COLLATE 'utf8_general_ci', \r\n";
            // Counts per size class from king_egg down to small_egg, plus etc; all are NOT NULL
            // and none has a DEFAULT, so an insert is expected to give each one, zero included.
            s += " `king_egg` INT(11) NOT NULL COMMENT '왕란', \r\n";
            s += " `special_egg` INT(11) NOT NULL COMMENT '특란', \r\n";
            s += " `big_egg` INT(11) NOT NULL COMMENT '대란', \r\n";
            s += " `middle_egg` INT(11) NOT NULL COMMENT '중란', \r\n";
            s += " `small_egg` INT(11) NOT NULL COMMENT '소란', \r\n";
            s += " `etc` INT(11) NOT NULL COMMENT '기타', \r\n";
                s += " `grade_cd` INT(11) DEFAULT '0'  COMMENT '등급', \r\n";
            // One character defaulting to 'N'; the delivery_yn option rows carry 'Y' and 'N' in
            // value1.
            s += " `delivery_yn` VARCHAR(1) NOT NULL DEFAULT 'N' COMMENT '냉장출하여부' COLLATE 'utf8_general_ci', \r\n";
            // Nullable, unlike dealdate and spawn_date, so a report can leave the shelf life out.
            s += " `shelf_life` VARCHAR(8) COMMENT '유통기한' COLLATE 'utf8_general_ci', \r\n";
            s += " `del_way` INT(11) DEFAULT '0' COMMENT '폐기방법', \r\n";
            s += " `del_etc` VARCHAR(1000) COMMENT '폐기기타사유' COLLATE 'utf8_general_ci', \r\n";
            // report_no starts empty and is kept apart from send_yn; its 20-character width is the
            // only limit on it.
            s += " `report_no` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '신고일련번호', \r\n";
            s += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시', \r\n";
            s += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자', \r\n";
            s += " `send_yn` VARCHAR(1) NOT NULL DEFAULT 'N' COMMENT '제출(신고)여부(Y:신고, N:미신고)' COLLATE 'utf8_general_ci', \r\n";
            // Same automatic refresh as on the other trace tables: any UPDATE of the row moves
            // data_sended to the current time unless that UPDATE assigns it.
            s += " `data_sended` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '제출(신고)일시', \r\n";
            s += " `data_sender` INT(11) NOT NULL DEFAULT '0' COMMENT '제출(신고)자', \r\n";
            s += " `slip_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '전표 구분(0:임의생성, 1:기초재고, 2 : 매입, 3: 재고조정입고, 4:생산입고)', \r\n";
            s += " `slip_midx` INT(11) NOT NULL COMMENT '전표 마스터번호', \r\n";
            s += " `slip_seq` INT(11) UNSIGNED NOT NULL DEFAULT '0' COMMENT '전표 순번', \r\n";
            s += " PRIMARY KEY (`midx`) USING BTREE, \r\n";
            s += " INDEX `fk_animal_trade_buy__pcode` (`pcode`) USING BTREE, \r\n";
            s += " INDEX `fk_animal_trade_buy__ocode` (`ocode`) USING BTREE, \r\n";
            s += " INDEX `fk_animal_trade_buy__scode` (`scode`) USING BTREE, \r\n";
            s += " INDEX `slip_midx_slip_seq` (`slip_midx`,`slip_seq`) USING BTREE, \r\n";
            s += " INDEX `fk_animal_trade_buy__ccode` (`ccode`) USING BTREE, \r\n";
            s += " CONSTRAINT `fk_animal_egg_trade_buy__ccode` FOREIGN KEY (`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT, \r\n";
            s += " CONSTRAINT `fk_animal_egg_trade_buy__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT, \r\n";
            s += " CONSTRAINT `fk_animal_egg_trade_buy__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT, \r\n";
            s += " CONSTRAINT `fk_animal_egg_trade_buy__scode` FOREIGN KEY (`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT \r\n";
            s += ") \r\n";
            s += "COMMENT='계란거래신고(입고)' \r\n";
            s += "COLLATE='utf8_general_ci' \r\n";
            s += "ENGINE=InnoDB \r\n";
            // Runs the egg intake CREATE; its foreign keys name only customers, offices, product_m
            // and storehouses, so it does not depend on the trace tables created above.
            GVar.Db.ExecuteNonQuerySilent(s);

            s = "";
            // Chicken/duck packing intake reports, one row per report with deal type, handling
            // type, trace number, date, weight and head count. These fragments are joined with no
            // line breaks, so each piece has to end in a comma or other separator for the DDL to
            // stay valid when a column is added or moved.
            s += "    CREATE TABLE `animal_trade_buy` (";
            s += "	`midx` INT(11) NOT NULL AUTO_INCREMENT,";
            s += "	`pcode` INT(11) NOT NULL COMMENT '상품코드',";
            s += "	`scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드',";
            s += "	`ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장 코드',";
            s += "	`ccode` INT(11) NOT NULL DEFAULT '1' COMMENT '거래처코드',";
            // Six characters: the addTrade option values such as '261001' and '262001' fit
            // exactly, while the egg tables give dealtype 50.
            s += "	`dealtype` VARCHAR(6) NOT NULL COMMENT '거래유형' COLLATE 'utf8_general_ci',";
            s += "	`type_nm` VARCHAR(6) NOT NULL DEFAULT '0' COMMENT '처리구분' COLLATE 'utf8_general_ci',";
            s += "	`animal_no` VARCHAR(15) NOT NULL COMMENT '이력(묶음)번호' COLLATE 'utf8_general_ci',";
            s += "	`dealdate` VARCHAR(8) NOT NULL COMMENT '입고/출고일자' COLLATE 'utf8_general_ci',";
            s += "	`weight` DOUBLE NOT NULL COMMENT '중량',";
            // qty is a DOUBLE defaulting to 0, beside weight, which has no default.
            s += "	`qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '개체수',";
            s += "	`data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            s += "	`data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            // This table and animal_trade_sale carry the del flag, which the egg trade tables do
            // not have.
            s += "	`del` INT(11) NOT NULL DEFAULT '0' COMMENT '삭제한 자료 ( 0 : 삭제 안함, 1: 삭제함)',";
            s += "	`send_yn` VARCHAR(1) NOT NULL DEFAULT 'N' COMMENT '제출(신고)여부(Y:신고, N:미신고)' COLLATE 'utf8_general_ci',";
            s += "	`data_sended` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '제출(신고)일시',";
            s += "	`data_sender` INT(11) NOT NULL DEFAULT '0' COMMENT '제출(신고)자',";
            s += "	`slip_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '전표 구분(0:임의생성, 1:기초재고, 2 : 매입 3: 재고조정입고, 4:생산입고',";
            s += "	`slip_midx` INT(11) NOT NULL COMMENT '전표 마스터번호',";
            s += "	`slip_seq` INT(11) UNSIGNED NOT NULL DEFAULT '0' COMMENT '전표 순번',";
            s += "	PRIMARY KEY(`midx`) USING BTREE,";
            s += "   INDEX `fk_animal_trade_buy__pcode` (`pcode`) USING BTREE,";
            s += "   INDEX `fk_animal_trade_buy__ocode` (`ocode`) USING BTREE,";
            s += "   INDEX `fk_animal_trade_buy__scode` (`scode`) USING BTREE,";
            s += "   INDEX `slip_midx_slip_seq` (`slip_midx`, `slip_seq`) USING BTREE,";
            s += "   INDEX `fk_animal_trade_buy__ccode` (`ccode`) USING BTREE,";
            s += "   CONSTRAINT `fk_animal_trade_buy__ccode` FOREIGN KEY(`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            s += "  CONSTRAINT `fk_animal_trade_buy__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            s += " CONSTRAINT `fk_animal_trade_buy__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            s += "CONSTRAINT `fk_animal_trade_buy__scode` FOREIGN KEY(`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT )";
            // The \r\n sits inside the quotes, so it becomes part of the stored table comment and
            // shows up as a line break there.
            s += "COMMENT = '닭오리 포장입고신고\r\n'";
            s += "COLLATE = 'utf8_general_ci'";
            s += "ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(s);

            s = "";
            // Chicken/duck packing outgoing reports, column for column the same as
            // animal_trade_buy, with fk_animal_trade_sale constraint names so they do not clash
            // with the buy table's.
            s += " CREATE TABLE `animal_trade_sale` (";
            s += " `midx` INT(11) NOT NULL AUTO_INCREMENT,";
            s += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            s += " `scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드',";
            s += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장 코드',";
            s += " `ccode` INT(11) NOT NULL DEFAULT '1' COMMENT '거래처코드',";
            s += " `dealtype` VARCHAR(6) NOT NULL COMMENT '거래유형' COLLATE 'utf8_general_ci',";
            s += " `type_nm` VARCHAR(6) NOT NULL DEFAULT '0' COMMENT '처리구분' COLLATE 'utf8_general_ci',";
            s += " `animal_no` VARCHAR(15) NOT NULL COMMENT '이력(묶음)번호' COLLATE 'utf8_general_ci',";
            s += " `dealdate` VARCHAR(8) NOT NULL COMMENT '입고/출고일자' COLLATE 'utf8_general_ci',";
            s += " `weight` DOUBLE NOT NULL COMMENT '중량',";
            s += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '개체수',";
            s += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            s += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            s += " `del` INT(11) NOT NULL DEFAULT '0' COMMENT '삭제한 자료 ( 0 : 삭제 안함, 1: 삭제함)',";
            s += " `send_yn` VARCHAR(1) NOT NULL DEFAULT 'N' COMMENT '제출(신고)여부(Y:신고, N:미신고)' COLLATE 'utf8_general_ci',";
            s += " `data_sended` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '제출(신고)일시',";
            s += " `data_sender` INT(11) NOT NULL DEFAULT '0' COMMENT '제출(신고)자',";
            s += " `slip_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '전표 구분(0:임의생성, 1:기초재고, 2 : 매입 3: 재고조정입고, 4:생산입고',";
            s += " `slip_midx` INT(11) NOT NULL COMMENT '전표 마스터번호',";
            s += " `slip_seq` INT(11) UNSIGNED NOT NULL DEFAULT '0' COMMENT '전표 순번',";
            s += " PRIMARY KEY(`midx`) USING BTREE,";
            s += "   INDEX `fk_animal_trade_sale__pcode` (`pcode`) USING BTREE,";
            s += "   INDEX `fk_animal_trade_sale__ocode` (`ocode`) USING BTREE,";
            s += "   INDEX `fk_animal_trade_sale__scode` (`scode`) USING BTREE,";
            s += "   INDEX `fk_animal_trade_sale__ccode` (`ccode`) USING BTREE,";
            s += "   INDEX `slip_midx_slip_seq` (`slip_midx`, `slip_seq`) USING BTREE,";
            s += "   CONSTRAINT `fk_animal_trade_sale__ccode` FOREIGN KEY(`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            s += "  CONSTRAINT `fk_animal_trade_sale__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            s += " CONSTRAINT `fk_animal_trade_sale__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            s += " CONSTRAINT `fk_animal_trade_sale__scode` FOREIGN KEY(`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT)";
            // As on the buy table, the \r\n inside the quotes is stored as part of the table
            // comment.
            s += " COMMENT = '닭오리 포장 출고신고\r\n'";
            s += " COLLATE = 'utf8_general_ci'";
            s += " ENGINE = InnoDB;";
            GVar.Db.ExecuteNonQuerySilent(s);

            s = "";
            // Outgoing egg trade reports, with the same columns as animal_egg_trade_buy and
            // fk_animal_egg_trade_sale constraint names.
            s += "CREATE TABLE `animal_egg_trade_sale` (";
            s += " `midx` INT(11) NOT NULL AUTO_INCREMENT, \r\n";
            s += " `pcode` INT(11) NOT NULL COMMENT '상품코드', \r\n";
            s += " `scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드', \r\n";
            s += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장 코드', \r\n";
            s += " `ccode` INT(11) NOT NULL DEFAULT '1' COMMENT '거래처코드', \r\n";
            s += " `dealtype` VARCHAR(50) NOT NULL COMMENT '거래유형' COLLATE 'utf8_general_ci', \r\n";
            s += " `dealdate` VARCHAR(8) NOT NULL COMMENT '입고/출고일자' COLLATE 'utf8_general_ci', \r\n";
            s += " `animal_no` VARCHAR(15) NOT NULL COMMENT '이력(묶음)번호' COLLATE 'utf8_general_ci', \r\n";
            s += " `egg_use` INT(11) NOT NULL COMMENT '계란용도', \r\n";
            s += " `spawn_date` VARCHAR(8) NOT NULL COMMENT '산란일자' COLLATE 'utf8_general_ci', \r\n";
            s += " `king_egg` INT(11) NOT NULL COMMENT '왕란', \r\n";
            s += " `special_egg` INT(11) NOT NULL COMMENT '특란', \r\n";
            s += " `big_egg` INT(11) NOT NULL COMMENT '대란', \r\n";
            s += " `middle_egg` INT(11) NOT NULL COMMENT '중란', \r\n";
            s += " `small_egg` INT(11) NOT NULL COMMENT '소란', \r\n";
            s += " `etc` INT(11) NOT NULL COMMENT '기타', \r\n";
            s += " `grade_cd` INT(11) DEFAULT '0'  COMMENT '등급', \r\n";
            s += " `delivery_yn` VARCHAR(1) NOT NULL DEFAULT 'N' COMMENT '냉장출하여부' COLLATE 'utf8_general_ci', \r\n";
            s += " `shelf_life` VARCHAR(8) COMMENT '유통기한' COLLATE 'utf8_general_ci', \r\n";
            s += " `del_way` INT(11) DEFAULT '0' COMMENT '폐기방법', \r\n";
            s += " `del_etc` VARCHAR(1000) COMMENT '폐기기타사유' COLLATE 'utf8_general_ci', \r\n";
            s += " `report_no` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '신고일련번호', \r\n";
            s += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시', \r\n";
            s += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자', \r\n";
            s += " `send_yn` VARCHAR(1) NOT NULL DEFAULT 'N' COMMENT '제출(신고)여부(Y:신고, N:미신고)' COLLATE 'utf8_general_ci', \r\n";
            s += " `data_sended` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '제출(신고)일시', \r\n";
            s += " `data_sender` INT(11) NOT NULL DEFAULT '0' COMMENT '제출(신고)자', \r\n";
            s += " `slip_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '전표 구분(0:임의생성, 1:기초재고, 2 : 매입, 3: 재고조정입고, 4:생산입고)', \r\n";
            s += " `slip_midx` INT(11) NOT NULL COMMENT '전표 마스터번호', \r\n";
            s += " `slip_seq` INT(11) UNSIGNED NOT NULL DEFAULT '0' COMMENT '전표 순번', \r\n";
            s += " PRIMARY KEY (`midx`) USING BTREE, \r\n";
            s += " INDEX `fk_animal_trade_sale__pcode` (`pcode`) USING BTREE, \r\n";
            s += " INDEX `fk_animal_trade_sale__ocode` (`ocode`) USING BTREE, \r\n";
            s += " INDEX `fk_animal_trade_sale__scode` (`scode`) USING BTREE, \r\n";
            s += " INDEX `slip_midx_slip_seq` (`slip_midx`,`slip_seq`) USING BTREE, \r\n";
            // This index name also appears on the egg intake table; that is accepted because index
            // names only need to be unique within one table.
            s += " INDEX `fk_animal_trade_buy__ccode` (`ccode`) USING BTREE, \r\n";
            s += " CONSTRAINT `fk_animal_egg_trade_sale__ccode` FOREIGN KEY (`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT, \r\n";
            s += " CONSTRAINT `fk_animal_egg_trade_sale__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT, \r\n";
            s += " CONSTRAINT `fk_animal_egg_trade_sale__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT, \r\n";
            s += " CONSTRAINT `fk_animal_egg_trade_sale__scode` FOREIGN KEY (`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT \r\n";
            s += ") \r\n";
            s += "COMMENT='계란거래신고(출고)' \r\n";
            s += "COLLATE='utf8_general_ci' \r\n";
            s += "ENGINE=InnoDB ";
            GVar.Db.ExecuteNonQuerySilent(s);

            // 이력제 입고내역
            s = "";
            // Per-receipt stock of traced products: one row per incoming lot with date, product,
            // office, storehouse and trace number, the quantity first received and the quantity on
            // hand. stock_move_animal, sale_d_animal and buy_d point back at a row through
            // animal_midx, so this table has to be created before them.
            s += " CREATE TABLE `animal_stock` ( \r\n";
            s += " 	`midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '마스터번호', \r\n";
            // Unlike the VARCHAR(8) dates on the trace tables, dealdate is a real DATE, which the
            // server validates and which idx_animal_stock__dealdate can scan by range.
            s += " 	`dealdate` DATE NOT NULL COMMENT '입고일자',\r\n";
            s += " 	`pcode` INT(11) NOT NULL COMMENT '상품코드',\r\n";
            s += " 	`ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',\r\n";
            s += " 	`scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드',\r\n";
            // Nullable here, so a stock row can exist without a trace number; the
            // idx_animal_stock__animal_no index serves lookups by it.
            s += " 	`animal_no` VARCHAR(20) NULL DEFAULT NULL COMMENT '축산물이력번호' COLLATE 'utf8_general_ci',\r\n";
            // f_qty keeps the quantity first received and c_qty the current one, both DOUBLE
            // defaulting to 0; no trigger or check declared here ties c_qty to the move and sale
            // rows.
            s += " 	`f_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '최초입고수량',\r\n";
            s += " 	`c_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '현수량',\r\n";
            // in_type as the comment gives it: 0 opening stock, 1 purchase, 2 storehouse move,
            // with more values left open.
            s += " 	`in_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '입고구분[0:기초, 1:매입, 2:창고이동...]',\r\n";
            // link_key_mast and link_key_det are free text up to 100 characters, empty by default
            // and with no foreign key; each has its own index, so a search from a source slip key
            // to its stock row can use it.
            s += " 	`link_key_mast` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '입고key_mast(툭정자료는 없음)' COLLATE 'utf8_general_ci',\r\n";
            s += " 	`link_key_det` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '입고key_det(특정자료는 없음)' COLLATE 'utf8_general_ci',\r\n";
            // Refreshed to the current time on every UPDATE of the row, which gives the last
            // change time without the application setting it.
            s += " 	`data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',\r\n";
            s += " 	PRIMARY KEY(`midx`) USING BTREE,\r\n";
            s += "    INDEX `fk_animal_stock__ocode` (`ocode`) USING BTREE,\r\n";
            s += "    INDEX `fk_animal_stock__pcode` (`pcode`) USING BTREE,\r\n";
            s += "    INDEX `fk_animal_stock__scode` (`scode`) USING BTREE,\r\n";
            s += "    INDEX `idx_animal_stock__dealdate` (`dealdate`) USING BTREE,\r\n";
            s += "    INDEX `idx_animal_stock__animal_no` (`animal_no`) USING BTREE,\r\n";
            s += "    INDEX `idx_animal_stock__link_key_mast` (`link_key_mast`) USING BTREE,\r\n";
            s += "    INDEX `idx_animal_stock__link_key_det` (`link_key_det`) USING BTREE,\r\n";
            s += "    CONSTRAINT `fk_animal_stock__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,\r\n";
            s += "   CONSTRAINT `fk_animal_stock__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,\r\n";
            s += "  CONSTRAINT `fk_animal_stock__scode` FOREIGN KEY(`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT\r\n";
            s += " )";
            s += " COMMENT = '[축산물]제품 입고내역'";
            s += " COLLATE = 'utf8_general_ci'";
            s += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(s);


            //이력제 창고이동내역
            s = "";
            // Trace lines of a stock move: each row records how much of which product and trace
            // number went with one stock_move record, and which animal_stock receipt (animal_midx)
            // it came from. stock_move must already exist, since the foreign key below names its
            // nidx column.
            s += " CREATE TABLE `stock_move_animal` ( \r\n";
            s += "	`midx` INT(11) NOT NULL COMMENT '재고이동마스터',\r\n";
            s += "	`pcode` INT(11) NOT NULL COMMENT '상품코드',\r\n";
            s += "	`animal_seq` INT(11) NOT NULL DEFAULT '0' COMMENT '이력번호순번',\r\n";
            s += "	`animal_no` VARCHAR(20) NULL DEFAULT NULL COMMENT '출산물 이력번호' COLLATE 'utf8_general_ci',\r\n";
            s += "	`qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',\r\n";
            s += "	`animal_midx` INT(11) NULL DEFAULT NULL COMMENT '이력번호 입고KEY',\r\n";
            s += "	`data_created` DATETIME NOT NULL COMMENT '자료등록일시',\r\n";
            // Key (midx, pcode, animal_seq): one move can carry several products and, per product,
            // several trace lines told apart by animal_seq; since that defaults to 0, a second
            // line for the same product needs an explicit different animal_seq.
            s += "	PRIMARY KEY(`midx`, `pcode`, `animal_seq`) USING BTREE,\r\n";
            s += "   INDEX `fk_stock_move_animal__pcode` (`pcode`) USING BTREE,\r\n";
            s += "   INDEX `fk_stock_move_animal_midx` (`animal_midx`) USING BTREE,\r\n";
            // Deleting a stock_move record removes its trace lines with it, and the animal_midx
            // constraint below does the same when an animal_stock row is deleted; deleting a
            // product is refused while any line names it.
            s += "   CONSTRAINT `fk_stock_move_animal__midx` FOREIGN KEY(`midx`) REFERENCES `stock_move` (`nidx`) ON UPDATE CASCADE ON DELETE CASCADE,\r\n";
            s += "  CONSTRAINT `fk_stock_move_animal__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,\r\n";
            s += " CONSTRAINT `fk_stock_move_animal_animal_midx` FOREIGN KEY(`animal_midx`) REFERENCES `animal_stock` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE\r\n";
            s += ")\r\n";
            s += "COMMENT = '[축산물이력제]제품 창고이동내역'\r\n";
            s += "COLLATE = 'utf8_general_ci'\r\n";
            s += "ENGINE = InnoDB;\r\n";
            GVar.Db.ExecuteNonQuerySilent(s);


            //이력제 매출내역
            s = "";
            // Trace lines for sales, one level below sale_d: each row links a sale detail (midx,
            // seq) and product to a trace number, a quantity and the animal_stock receipt it was
            // drawn from.
            s += "    CREATE TABLE `sale_d_animal` (";
            s += "	`midx` INT(11) NOT NULL COMMENT '마스터번호',";
            s += "	`seq` INT(11) NOT NULL COMMENT '디테일순번',";
            s += "	`pcode` INT(11) NOT NULL COMMENT '상품코드',";
            s += "	`animal_seq` INT(11) NOT NULL DEFAULT '0' COMMENT '이력번호 순번',";
            // Required here, while animal_stock and stock_move_animal accept NULL for the trace
            // number.
            s += "	`animal_no` varchar(20) NOT NULL COMMENT '축산물 이력번호',";
            s += "	`qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
            s += "	`animal_midx` INT(11) NULL DEFAULT NULL COMMENT '이력번호입고KEY',";
            s += "	`data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            // Key (midx, seq, pcode, animal_seq) lets one sale line draw from several receipts,
            // for example seq 2 of sale midx 100 split into animal_seq 0 and 1 for two trace
            // numbers.
            s += "	PRIMARY KEY(`midx`, `seq`, `pcode`, `animal_seq`) USING BTREE,";
            s += "   INDEX `fk_sale_d_animal__pcode` (`pcode`) USING BTREE,";
            s += "   INDEX `fk_sale_d_animal__midx` (`animal_midx`) USING BTREE,";
            // Deleting a sale_d row takes its trace lines with it, and deleting an animal_stock
            // row takes every sale trace line drawn from it. sale_d must already exist with an
            // index on (midx, seq) for this reference to be accepted.
            s += "   CONSTRAINT `fk_sale_d_animal__midx_seq` FOREIGN KEY(`midx`, `seq`) REFERENCES `sale_d` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE CASCADE,";
            s += "  CONSTRAINT `fk_sale_d_animal__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            s += " CONSTRAINT `fk_sale_d_animal__animal_midx` FOREIGN KEY(`animal_midx`) REFERENCES `animal_stock` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE";
            s += ")";
            s += "COMMENT = '[축산물이력제]제품 매출내역'";
            s += "COLLATE = 'utf8_general_ci'";
            s += "ENGINE = InnoDB;";
            GVar.Db.ExecuteNonQuerySilent(s);



            // 매입에 이력 컬럼 추가
            s = "";
            // Adds the trace number and the animal_stock link to purchase lines. The constraint
            // names animal_stock, so this ALTER has to run after that table exists; on a second
            // run the existing columns make the whole statement fail, constraint included.
            s += "ALTER TABLE `buy_d`";
            s += "ADD COLUMN `animal_no` VARCHAR(20) NULL DEFAULT NULL COMMENT '축산물이력번호',";
            s += "ADD COLUMN `animal_midx` INT(11) NULL DEFAULT NULL COMMENT '축산물 입고KEY',";
            // Unlike the move and sale links this one is RESTRICT: while any buy_d row points at
            // an animal_stock row, deleting that row is refused, and only once none does would its
            // move and sale trace lines go with it by cascade.
            s += "ADD CONSTRAINT `fk_buy_d__animal_midx` FOREIGN KEY(`animal_midx`) REFERENCES `animal_stock` (`midx`) ON UPDATE CASCADE ON DELETE RESTRICT";
            GVar.Db.ExecuteNonQuerySilent(s);



            // 매출에 이력 컬럼 추가
            s = "";
            // sale_d receives only the trace number text, with no animal_midx and no foreign key;
            // for sales the receipt link is held in sale_d_animal.animal_midx.
            s = "ALTER TABLE `sale_d` ADD COLUMN `animal_no` VARCHAR(20) NULL DEFAULT NULL COMMENT '축산물이력번호'";
            GVar.Db.ExecuteNonQuerySilent(s);


            // Reached once every call above has returned; the value does not depend on what any
            // statement did.
            return true;

        }
    }
}

/*
 * Builds the MySQL schema for production planning, work orders, results, BOM and packing by
 * sending a fixed series of statements through GVar.Db, as part of the AddonRegisterWindow partial
 * class. Lookup tables are created and seeded first. Then come the equipment, plan, order, result
 * and defect tables, followed by the added product_m columns. A count on information_schema then
 * decides whether the BOM, production record and packing tables, the storehouses column and the
 * screen permissions follow. The order of statements follows the foreign keys: each referenced
 * table, and each row that a column default points at, exists before the statement that needs it.
 */
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfControls;

using System.Windows.Controls;

namespace J3Main {
    /// <summary>
    /// AddonRegisterWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AddonRegisterWindow : Window {
        /// <summary>
        /// Sends each statement in turn with ExecuteNonQuery, reusing the one string buffer. MySQL
        /// commits every CREATE TABLE and ALTER TABLE on its own, so whatever ran before a failing
        /// statement stays in the database and is not rolled back here. The method returns true on
        /// both of its exits; the shown code has no path that returns false.
        /// </summary>
        private bool DBUpdate_Prod() {
            string tSQL = "";


            // Created first because equip, prod_order, prod_result, bomlist and bomlist_link all
            // point their process code at this table. There is no IF NOT EXISTS, so this statement
            // expects mft_process_m to be absent, and the same holds for every CREATE TABLE below.
            tSQL = ""; // 생산공정관리
            tSQL += " CREATE TABLE `mft_process_m` (";
            tSQL += " `code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '코드',";
            tSQL += " `name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '공정카테고리명',";
            tSQL += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            tSQL += " `hidden` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '숨김여부',";
            tSQL += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            tSQL += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            tSQL += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            tSQL += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            tSQL += " PRIMARY KEY(`code`)";
            tSQL += " )";
            tSQL += " COMMENT = '생산공정카테고리'";
            tSQL += " CHARSET = utf8";
            tSQL += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(tSQL);


            // Gives codes 1 to 4 explicitly even though code is AUTO_INCREMENT. InnoDB moves its
            // counter past the largest value inserted, so the next row inserted without a code
            // gets 5. These rows must exist before anything relies on defaults: equip, prod_order
            // and prod_result default rout_code to 2, and bomlist and bomlist_link default
            // mft_code to 1. All of those columns are foreign keys into this table.
            tSQL = "";
            tSQL += "INSERT INTO mft_process_m (code, name,data_created,data_creator)";
            tSQL += " VALUES ( 1 , '미정',NOW(),1),( 2 , '디핑',NOW(),1) ,( 3 , '컷팅',NOW(),1) ,( 4 , '검사',NOW(),1)";
            GVar.Db.ExecuteNonQuery(tSQL);

            
            // Unlike mft_process_m, code here has no AUTO_INCREMENT, so every insert must supply
            // its own code. Row 0 is seeded right after creation.
            tSQL = ""; // 설비카테고리관리
            tSQL += "CREATE TABLE `equip_category` (";
            tSQL += " `code` INT(11) NOT NULL COMMENT '코드',";
            tSQL += " `name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '분류명',";
            tSQL += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            tSQL += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            tSQL += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            tSQL += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            tSQL += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            tSQL += " PRIMARY KEY(`code`)";
            tSQL += " )";
            tSQL += " COMMENT = '설비 분류'";
            tSQL += " COLLATE = 'utf8_general_ci'";
            tSQL += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(tSQL);

            // Row 0 must exist before the equip seed at the insert below, which sets
            // equip_cate_code to 0. It is also needed for any later machine inserted without a
            // category, since equip_cate_code defaults to 0 and is a foreign key to this table.
            tSQL = "INSERT INTO `equip_category` (`code`, `name`, `data_created`, `data_updated`) VALUES('0', '미지정', NOW(), NOW())";
            GVar.Db.ExecuteNonQuery(tSQL);


            // The three foreign keys need employees, equip_category and mft_process_m to exist
            // when this runs. The last two are created above; employees is not created in this
            // method.
            tSQL = ""; // 설비관리
            tSQL += "CREATE TABLE `equip` (";
            tSQL += " `equip_code` INT(11) NOT NULL COMMENT '코드',";
            tSQL += " `equip_code2` VARCHAR(15) NOT NULL COMMENT '설비코드',";
            tSQL += " `equip_name` VARCHAR(20) NOT NULL COMMENT '설비명',";
            tSQL += " `equip_cate_code` INT(11) NOT NULL DEFAULT '0',";
            tSQL += " `rout_code` INT(11) NOT NULL DEFAULT '2' COMMENT '공정코드',";
            tSQL += " `equip_gbn` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '설비구분',";
            tSQL += " `equip_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '설비타입',";
            tSQL += " `buy_dt` DATETIME NULL DEFAULT NULL COMMENT '구입일자',";
            tSQL += " `disuse_dt` DATETIME NULL DEFAULT NULL COMMENT '폐기일자',";
            tSQL += " `equip_model` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '설비모델',";
            tSQL += " `equip_no` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '제조번호',";
            tSQL += " `equip_man` INT(11) NOT NULL DEFAULT '0' COMMENT '설비관리자',";
            tSQL += " `remark` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            tSQL += " `data_created` DATETIME NOT NULL COMMENT '입력일',";
            tSQL += " `data_creater` INT(11) NOT NULL DEFAULT '0' COMMENT '입력자',";
            tSQL += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '수정일',";
            tSQL += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '수정자',";
            tSQL += " PRIMARY KEY(`equip_code`),";
            // The unique index keeps two machines from sharing the same equip_code2 text. The seed
            // row below already takes '0'.
            tSQL += " UNIQUE INDEX `equip_code2` (`equip_code2`),";
            tSQL += " INDEX `idx_equip__rout_code` (`rout_code`),";
            tSQL += " INDEX `idx_equip__equip_man` (`equip_man`),";
            tSQL += " INDEX `fk_equip__equip_cate_code` (`equip_cate_code`),";
            // On delete, RESTRICT blocks removing a category, employee or process that any machine
            // still points at. On update, CASCADE carries a renumbered code into equip.
            tSQL += " CONSTRAINT `fk_equip__equip_cate_code` FOREIGN KEY(`equip_cate_code`) REFERENCES `equip_category` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            tSQL += " CONSTRAINT `fk_equip__equip_man` FOREIGN KEY(`equip_man`) REFERENCES `employees` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            tSQL += " CONSTRAINT `fk_equip__rout_code` FOREIGN KEY(`rout_code`) REFERENCES `mft_process_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            tSQL += " )";
            tSQL += " COMMENT = '설비 정보 테이블'";
            tSQL += " COLLATE = 'utf8_general_ci'";
            tSQL += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(tSQL);

            // Seeds machine 0, with equip_code2 '0', as the unassigned entry. equip_man and
            // rout_code are left at their defaults of 0 and 2. rout_code 2 is seeded above, but
            // the foreign key on equip_man lets the insert through only if employees already holds
            // a row with code 0. The column list spells data_creater exactly as the table defines
            // it.
            tSQL = "";
            tSQL += "INSERT INTO `equip` (`equip_code`, `equip_code2`, `equip_name`, `equip_cate_code`, `data_created`, `data_creater`, `data_updater`) ";
            tSQL += " VALUES(0, '0', '미지정', 0, NOW(), '1', '1')";
            GVar.Db.ExecuteNonQuery(tSQL);


            // Maps products to the machines that make them. The composite key (pcode, equip_code)
            // stores each pair only once. Both foreign keys cascade on delete, so removing a
            // product from product_m, or a machine from equip, also removes its mapping rows.
            tSQL = ""; // 상품별생산설비
            tSQL += "CREATE TABLE `product_equip` (";
            tSQL += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            tSQL += " `equip_code` INT(11) NOT NULL COMMENT '설비코드',";
            tSQL += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            tSQL += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            tSQL += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            tSQL += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            tSQL += " PRIMARY KEY(`pcode`, `equip_code`),";
            tSQL += " INDEX `fk_product_equip__pcode` (`pcode`),";
            tSQL += " INDEX `fk_product_equip__equip_code` (`equip_code`),";
            tSQL += " CONSTRAINT `fk_product_equip__equip_code` FOREIGN KEY(`equip_code`) REFERENCES `equip` (`equip_code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            tSQL += " CONSTRAINT `fk_product_equip__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            tSQL += " )";
            tSQL += " COMMENT = '상품별 생산설비'";
            tSQL += " COLLATE = 'utf8_general_ci'";
            tSQL += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(tSQL);


            // Each row is one planned run of a product on a machine. It carries a date range in
            // plandate and plandate_end, plus the same moment split into string fields: plan_year
            // is four characters, and month, day, hour and minute are two each. midx is generated
            // by AUTO_INCREMENT and becomes the plan_midx that prod_order rows point back to.
            tSQL = ""; // 생산계획
            tSQL += "CREATE TABLE `prodplan_mmdd` (";
            tSQL += " `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '고유번호번호',";
            tSQL += " `plandate` DATE NOT NULL COMMENT '계획일자',";
            tSQL += " `plandate_end` DATE NOT NULL COMMENT '계획일자(종료)',";
            tSQL += " `code1` INT(11) NOT NULL COMMENT '품목코드',";
            tSQL += " `equip_code` INT(11) NOT NULL COMMENT '설비코드',";
            tSQL += " `day_qty` INT(10) NOT NULL COMMENT '수량',";
            tSQL += " `plan_year` VARCHAR(4) NOT NULL COMMENT '생산계획년도',";
            tSQL += " `plan_month` VARCHAR(2) NOT NULL COMMENT '생산계획월',";
            tSQL += " `plan_day` VARCHAR(2) NOT NULL COMMENT '생산계획일',";
            tSQL += " `plan_hour` VARCHAR(2) NOT NULL COMMENT '생산계획시',";
            tSQL += " `plan_hour_end` VARCHAR(2) NOT NULL COMMENT '생산계획종료시간',";
            tSQL += " `prod_time` INT(5) NOT NULL DEFAULT '0' COMMENT '필요시간',";
            tSQL += " `day_state` VARCHAR(2) NOT NULL DEFAULT '' COMMENT '상태',";
            tSQL += " `user_id` INT(11) NOT NULL DEFAULT '0' COMMENT '작업자',";
            tSQL += " `remark` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            // plan_time is NOT NULL with no default, so every insert into prodplan_mmdd has to
            // supply it. It carries its own index alongside plan_hour and the two plan dates.
            tSQL += " `plan_time` VARCHAR(12) NOT NULL COLLATE 'utf8_general_ci',";
            tSQL += " `color_code` INT(11) NOT NULL DEFAULT '-1' COMMENT '색상코드',";
            tSQL += " `color_name` VARCHAR(50) NOT NULL DEFAULT '#00FFFFFF' COMMENT '색상RGB코드',";
            // complex_midx is the only nullable link column in this table. It has an index but no
            // foreign key, so any integer or NULL is accepted.
            tSQL += " `complex_midx` INT(11) NULL DEFAULT NULL COMMENT '복합번호',";
            tSQL += " `nightyn` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '주야간구분(0:주간, 1:야간)',";
            tSQL += " `plan_minute` VARCHAR(2) NOT NULL COMMENT '생산계획분' ,";
            tSQL += " `plan_minute_end` VARCHAR(2) NOT NULL COMMENT '생산계획종료 분' , ";
            tSQL += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            tSQL += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            tSQL += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            tSQL += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            tSQL += " PRIMARY KEY(`midx`),";
            tSQL += " INDEX `idx_prodplan_mmdd__code1` (`code1`),";
            tSQL += " INDEX `idx_prodplan_mmdd__equip_code` (`equip_code`),";
            tSQL += " INDEX `idx_prodplan_mmdd__user_id` (`user_id`),";
            tSQL += " INDEX `idx_prodplan_mmdd_plan_time` (`plan_time`),";
            tSQL += " INDEX `idx_prodplan_mmdd_complex_midx` (`complex_midx`),";
            tSQL += " INDEX `idx_prodplan_mmdd_plan_hour` (`plan_hour`),";
            tSQL += " INDEX `idx_prodplan_mmdd__plandate` (`plandate`),";
            tSQL += " INDEX `idx_prodplan_mmdd__plandate_end` (`plandate_end`),";
            // All three foreign keys RESTRICT deletes. A product, machine or employee that still
            // appears in a plan cannot be removed, even though product_equip would cascade on its
            // own. user_id defaults to 0, so a plan inserted without a worker needs an employees
            // row with code 0.
            tSQL += " CONSTRAINT `fk_prodplan_mmdd__code1` FOREIGN KEY(`code1`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            tSQL += " CONSTRAINT `fk_prodplan_mmdd__equip_code` FOREIGN KEY(`equip_code`) REFERENCES `equip` (`equip_code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            tSQL += " CONSTRAINT `fk_prodplan__user_id` FOREIGN KEY(`user_id`) REFERENCES `employees` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            tSQL += " )";
            tSQL += " COMMENT = '생산계획테이블'";
            tSQL += " COLLATE = 'utf8_general_ci'";
            tSQL += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(tSQL);


            // Work orders are created from plans: plan_midx ties each order to its prodplan_mmdd
            // row. order_no and order_num are indexed as plain values and carry no foreign keys.
            tSQL = ""; // 작업지시
            tSQL += "CREATE TABLE `prod_order` (";
            tSQL += " `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '고유번호',";
            tSQL += " `order_no` VARCHAR(20) NOT NULL COMMENT '작업지시번호',";
            // ProdOrderTable writes it (shift, yyMMdd, equip_code2) and ProdMakeListLotReportUC groups the
            // lots by it.
            tSQL += " `order_no_group` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '작업지시그룹',";
            tSQL += " `order_num` INT(11) NOT NULL COMMENT '작업지시순번',";
            tSQL += " `orderseq` INT(11) NOT NULL DEFAULT '1' COMMENT '작업지시LOT_시퀀스',";
            tSQL += " `rout_code` INT(2) NOT NULL DEFAULT '2' COMMENT '공정코드',";
            tSQL += " `equip_code` INT(11) NOT NULL COMMENT '설비코드',";
            tSQL += " `code` INT(11) NOT NULL DEFAULT '0' COMMENT '품목코드',";
            // order_dt is a fixed-width string rather than a date. Following its own layout
            // comment, four characters for the year and two each for month, day and hour add up to
            // 10, which exactly fills VARCHAR(10).
            tSQL += " `order_dt` VARCHAR(10) NOT NULL COMMENT '지시일자(yyyyMMDDHH)',";
            tSQL += " `order_qty` INT(11) NOT NULL COMMENT '지시수량',";
            // order_state uses 0 for ready, 1 for started and 2 for ended. confirm_yn and last_yn
            // hold one character each ('Y' or 'N') and have no default, so every insert must set
            // them.
            tSQL += " `order_state` INT(1) NOT NULL DEFAULT '0' COMMENT '작업상태( 0= 준비  READY  , 1= 시작 START  , 2= 종료 END )',";
            tSQL += " `confirm_yn` VARCHAR(1) NOT NULL COMMENT '확정여부 (Y,N)',";
            tSQL += " `last_yn` VARCHAR(1) NOT NULL COMMENT '마지막공정여부 (Y,N)',";
            tSQL += " `remark` VARCHAR(100) NOT NULL COMMENT '비고',";
            tSQL += " `plan_midx` INT(11) NOT NULL COMMENT '생산계획고유키',";
            tSQL += " `plan_hour_s` VARCHAR(2) NOT NULL COMMENT '생산계획시작시간',";
            tSQL += " `plan_hour_e` VARCHAR(2) NOT NULL COMMENT '생산계획종료시간',";
            tSQL += " `plan_minute_s` VARCHAR(2) NOT NULL COMMENT '생산계획시작 분' ,";
            tSQL += " `plan_minute_e` VARCHAR(2) NOT NULL COMMENT '생산계획종료 분' ,";
            tSQL += " `nightyn` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '주야간구분(0:주간, 1:야간)',";
            tSQL += " `data_created` DATETIME NOT NULL COMMENT '등록시간',";
            tSQL += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '등록자',";
            tSQL += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '수정일',";
            tSQL += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '수정자',";
            tSQL += " PRIMARY KEY(`midx`),";
            tSQL += " INDEX `idx_prod_order__order_num` (`order_num`),";
            tSQL += " INDEX `idx_prod_order__order_dt` (`order_dt`),";
            tSQL += " INDEX `idx_prod_order__rout_code` (`rout_code`),";
            tSQL += " INDEX `idx_prod_order__equip_code` (`equip_code`),";
            tSQL += " INDEX `idx_prod_order__code` (`code`),";
            tSQL += " INDEX `idx_prod_order__plan_midx` (`plan_midx`),";
            tSQL += " INDEX `idx_prod_order__order_no` (`order_no`),";
            tSQL += " INDEX `idx_prod_order__orderseq` (`orderseq`),";
            tSQL += " CONSTRAINT `fk_prod_order__code` FOREIGN KEY(`code`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            tSQL += " CONSTRAINT `fk_prod_order__equip_code` FOREIGN KEY(`equip_code`) REFERENCES `equip` (`equip_code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            // This cascade starts a delete chain. Deleting a plan deletes its work orders; each of
            // those deletes cascades to prod_result through order_midx, and from there to
            // prod_result_poor through midx. The product, machine and process keys RESTRICT
            // instead, so those rows cannot be removed while any order uses them.
            tSQL += " CONSTRAINT `fk_prod_order__plan_midx` FOREIGN KEY(`plan_midx`) REFERENCES `prodplan_mmdd` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE,";
            tSQL += " CONSTRAINT `fk_prod_order__rout_code` FOREIGN KEY(`rout_code`) REFERENCES `mft_process_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            tSQL += " )";
            tSQL += " COMMENT = '작업지시 테이블'";
            tSQL += " COLLATE = 'utf8_general_ci'";
            tSQL += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(tSQL);


            // Holds results per work order. order_no and orderseq are copied in as indexed plain
            // values. The only link back to prod_order that the database enforces is order_midx.
            tSQL = ""; // 생산실적
            tSQL += "CREATE TABLE `prod_result` (";
            tSQL += " `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '고유번호',";
            tSQL += " `order_no` VARCHAR(20) NOT NULL COMMENT '작업지시번호',";
            tSQL += " `orderseq` INT(11) NOT NULL COMMENT '작업지시시퀀스',";
            tSQL += " `rout_code` INT(11) NOT NULL DEFAULT '2' COMMENT '공정코드',";
            tSQL += " `equip_code` INT(11) NOT NULL COMMENT '설비코드',";
            tSQL += " `code` INT(11) NOT NULL DEFAULT '0' COMMENT '품목코드',";
            tSQL += " `night_yn` VARCHAR(1) NOT NULL DEFAULT 'N' COMMENT '주간야간구분 (Y,N)',";
            tSQL += " `lot_no` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '생산LOT',";
            // out_ccode is nullable. NULL means no outside processor and skips the foreign key
            // check; any other value must match a code in customers.
            tSQL += " `out_ccode` INT(11) NULL DEFAULT NULL COMMENT '외주처코드',";
            tSQL += " `prod_cnt` INT(10) NOT NULL DEFAULT '0' COMMENT '생산수량',";
            tSQL += " `order_qty` INT(10) NOT NULL DEFAULT '0' COMMENT '지시수량',";
            tSQL += " `prod_qty` INT(10) NOT NULL DEFAULT '0' COMMENT '실적수량',";
            tSQL += " `bad_qty` INT(11) NOT NULL DEFAULT '0' COMMENT '불량수량',";
            tSQL += " `out_qty` INT(11) NOT NULL DEFAULT '0' COMMENT '외주 출고 수량',";
            tSQL += " `stay_qty` INT(11) NOT NULL DEFAULT '0' COMMENT '대기수량',";
            tSQL += " `box_qty` INT(11) NOT NULL DEFAULT '0' COMMENT '박스수량',";
            tSQL += " `los_weight` DOUBLE NOT NULL DEFAULT '0' COMMENT '로스무게',";
            // Start and end times are kept twice: once as 10-character strings defaulting to '',
            // and once as nullable DATETIME columns. Only the DATETIME pair has indexes.
            tSQL += " `start_dt` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '시작일자',";
            tSQL += " `start_dtm` DATETIME NULL DEFAULT NULL COMMENT '시작일시',";
            tSQL += " `end_dt` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '종료일자',";
            tSQL += " `end_dtm` DATETIME NULL DEFAULT NULL COMMENT '종료일시',";
            // work_state follows the same 0, 1, 2 numbering as prod_order.order_state. It is
            // UNSIGNED, so negative values are rejected.
            tSQL += " `work_state` INT(1) UNSIGNED NOT NULL DEFAULT '0' COMMENT '작업상태 0 = 작업준비 , 1= 작업시작 , 2= 작업종료',";
            tSQL += " `remark` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '메모',";
            tSQL += " `order_midx` INT(11) NOT NULL COMMENT '작업지시고유키',";
            tSQL += " `data_created` DATETIME NOT NULL COMMENT '등록일',";
            tSQL += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '등록자',";
            tSQL += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '수정일',";
            tSQL += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '수정자',";
            tSQL += " PRIMARY KEY(`midx`),";
            tSQL += " INDEX `idx_prod_result__order_no` (`order_no`),";
            tSQL += " INDEX `idx_prod_result__orderseq` (`orderseq`),";
            tSQL += " INDEX `idx_prod_result__equip_code` (`equip_code`),";
            tSQL += " INDEX `idx_prod_result__code` (`code`),";
            tSQL += " INDEX `idx_prod_result__rout_code` (`rout_code`),";
            tSQL += " INDEX `fk_prod_order__order_midx` (`order_midx`),";
            tSQL += " INDEX `fk_prod_result__out_ccode` (`out_ccode`),";
            tSQL += " INDEX `idx_prod_result__start_dtm` (`start_dtm`),";
            tSQL += " INDEX `idx_prod_result__end_dtm` (`end_dtm`),";
            tSQL += " CONSTRAINT `fk_prod_order__order_midx` FOREIGN KEY(`order_midx`) REFERENCES `prod_order` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE,";
            tSQL += " CONSTRAINT `fk_prod_result__code` FOREIGN KEY(`code`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            tSQL += " CONSTRAINT `fk_prod_result__equip_code` FOREIGN KEY(`equip_code`) REFERENCES `equip` (`equip_code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            tSQL += " CONSTRAINT `fk_prod_result__out_ccode` FOREIGN KEY(`out_ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            tSQL += " CONSTRAINT `fk_prod_result__rout_code` FOREIGN KEY(`rout_code`) REFERENCES `mft_process_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            tSQL += " )";
            tSQL += " COMMENT = '생산실적 테이블'";
            tSQL += " COLLATE = 'utf8_general_ci'";
            tSQL += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(tSQL);


            // Defect category codes are supplied by callers, since there is no AUTO_INCREMENT. Row
            // 0 is seeded next as the unassigned category.
            tSQL = ""; // 생상품불량
            tSQL += "CREATE TABLE `prod_poor_category` (";
            tSQL += " `code` INT(11) NOT NULL COMMENT '코드',";
            tSQL += " `name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '불량명',";
            tSQL += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            tSQL += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            tSQL += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            tSQL += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            tSQL += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            tSQL += " PRIMARY KEY(`code`)";
            tSQL += " )";
            tSQL += " COMMENT = '생산품 불량 카테고리'";
            tSQL += " COLLATE = 'utf8_general_ci'";
            tSQL += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(tSQL);

            tSQL = "INSERT INTO `prod_poor_category` (`code`, `name`, `data_created`, `data_updated`) VALUES('0', '미지정', NOW(), NOW())";
            GVar.Db.ExecuteNonQuery(tSQL);

            // The key (midx, seq) lets one production result carry several defect lines, told
            // apart by seq, which starts from a default of 0. Deleting a result cascades to its
            // defect lines. Deleting a defect category that is still in use is blocked by
            // RESTRICT.
            tSQL = "";
            tSQL += "CREATE TABLE `prod_result_poor` (";
            tSQL += " `midx` INT(11) NOT NULL COMMENT '생산실적코드',";
            tSQL += " `seq` INT(11) NOT NULL DEFAULT '0' COMMENT '순번',";
            tSQL += " `poor_code` INT(11) NOT NULL COMMENT '불량코드',";
            tSQL += " `qty` INT(11) NOT NULL DEFAULT '0' COMMENT '불량수량',";
            tSQL += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            tSQL += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            tSQL += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            tSQL += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            tSQL += " PRIMARY KEY(`midx`, `seq`),";
            tSQL += " INDEX `fk_prod_result_poor__pcode` (`poor_code`),";
            tSQL += " CONSTRAINT `fk_prod_result_poor__midx` FOREIGN KEY(`midx`) REFERENCES `prod_result` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE,";
            tSQL += " CONSTRAINT `fk_prod_result_poor__pcode` FOREIGN KEY(`poor_code`) REFERENCES `prod_poor_category` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            tSQL += " )";
            tSQL += " COMMENT = '생산실적별 불량 테이블'";
            tSQL += " COLLATE = 'utf8_general_ci'";
            tSQL += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(tSQL);


            // Must exist, together with its row 0, before the product_m ALTER below. That ALTER
            // adds prod_type with a default of 0 and a foreign key to this table.
            tSQL=""; // 상품구분
            tSQL+=" CREATE TABLE `product_type` ( ";
            tSQL+=" `code` INT(11) NOT NULL COMMENT '코드',";
            tSQL+=" `name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '구분명',";
            tSQL+=" `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            tSQL+=" `img` VARCHAR(250) NOT NULL DEFAULT '' COMMENT '이미지(사용안할수도 있음)',";
            tSQL+=" `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            tSQL+=" `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            tSQL+=" `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            tSQL+=" `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            tSQL+=" PRIMARY KEY(`code`)";
            tSQL+=" )";
            tSQL+=" COMMENT = '상품구분'";
            tSQL+=" CHARSET = utf8";
            tSQL+=" ENGINE = INNODB";
            GVar.Db.ExecuteNonQuery(tSQL);

            // When the ALTER adds prod_type, every existing product row receives 0, and MySQL
            // checks the new foreign key against those rows. This row with code 0 is what lets
            // that check pass.
            tSQL = "INSERT INTO `product_type` (`code`, `name`, `remarks`, `img`, `data_created`, `data_creator`, `data_updated`, `data_updater`) VALUES(0, '(미지정)', '', '', NOW(), 0, NOW(), 0)";
            GVar.Db.ExecuteNonQuery(tSQL);


            // Adds all product columns, the prod_type index and its constraint in a single
            // statement. ADD COLUMN fails on a name that already exists, so this step expects none
            // of these columns to be present in product_m.
            tSQL = ""; // 상품관리
            tSQL += "ALTER TABLE `product_m`";
            // ptype holds 0, 1 or 2 as listed in its comment and has no foreign key. prod_type is
            // the column tied to product_type.
            tSQL += " ADD COLUMN `ptype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '제조상품구분(0:완제품,1:반제품,2:원재료)',";
            tSQL += " ADD COLUMN `prod_type` INT(11) NOT NULL DEFAULT '0' COMMENT '제조상품타입',";

            tSQL += " ADD COLUMN `cst_mix` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '가람_배합물',";
            tSQL += " ADD COLUMN `cst_mix_color` INT(11) NOT NULL DEFAULT '-1' COMMENT '가람_배합물색상',";
            tSQL += " ADD COLUMN `cst_min_safe_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '가람_최소안전재고',";
            tSQL += " ADD COLUMN `cst_max_safe_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '가람_최대안전재고',";
            tSQL += " ADD COLUMN `cst_angle_norm` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '가람_앵글규격',";
            tSQL += " ADD COLUMN `cst_angle_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '가람_앵글수량',";
            tSQL += " ADD COLUMN `cst_angle_per_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '가람_앵글당금형수량',";

            // These flags are stored as TINYINT with 0 or 1. Existing products start with produce
            // set to 1, cutting set to 1 and one-shot set to 0, as the defaults give.
            tSQL += " ADD COLUMN `cst_produce_yn` TINYINT(4) NOT NULL DEFAULT '1' COMMENT '가람_생산여부(0:생산안함, 1:생산함)',";
            tSQL += " ADD COLUMN `cst_cutting_yn` TINYINT(4) NOT NULL DEFAULT '1' COMMENT '가람_커팅여부(0:커팅안함, 1:커팅함)',";
            tSQL += " ADD COLUMN `cst_oneshot_yn` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '가람_단발생산여부(0:계속생산, 1:단발생산)',";

            tSQL += " ADD COLUMN `cst_pack_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '가람_포장수량',";
            tSQL += " ADD COLUMN `cst_pack_box_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '가람_포장박스내품',";

            // The defaults of 55 and 95 are written into every existing product row. By their
            // column comments they are seconds per cycle and a percentage rate.
            tSQL += " ADD COLUMN `cst_cycle_time` DOUBLE NOT NULL DEFAULT '55' COMMENT '가람_Cycle당 소요시간(기본값 55초)',";
            tSQL += " ADD COLUMN `cst_cycle_rate` DOUBLE NOT NULL DEFAULT '95' COMMENT '가람_Cycle당 생산가동률(기본값 95%)',";

            // The process settings from here down to the release columns are stored as
            // VARCHAR(100) strings defaulting to '', not as numbers. An empty string stands for a
            // value that was never entered, and any arithmetic must parse the text first.
            tSQL += " ADD COLUMN `cst_dipping_length` DOUBLE NOT NULL DEFAULT '0' COMMENT '가람_디핑길이',";
            tSQL += " ADD COLUMN `cst_thickness` DOUBLE NOT NULL DEFAULT '0' COMMENT '가람_두께',";
            tSQL += " ADD COLUMN `cst_cutting_length` DOUBLE NOT NULL DEFAULT '0' COMMENT '가람_컷팅길이',";
            tSQL += " ADD COLUMN `cst_standard_weight` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '가람_표준중량',";
            tSQL += " ADD COLUMN `cst_qpp` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '가람_포장단위',";

            tSQL += " ADD COLUMN `cst_preheat_t` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '가람_예열온도',";
            tSQL += " ADD COLUMN `cst_preheat_c` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '가람_예열시간',";

            tSQL += " ADD COLUMN `cst_dipping_t` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '가람_디핑온도',";
            tSQL += " ADD COLUMN `cst_dipping_c` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '가람_디핑시간',";
            tSQL += " ADD COLUMN `cst_dipping_s` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '가람_디핑속도',";

            tSQL += " ADD COLUMN `cst_dry_t` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '가람_건조온도',";
            tSQL += " ADD COLUMN `cst_dry_c` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '가람_건조시간',";

            tSQL += " ADD COLUMN `cst_cool_t` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '가람_냉각온도',";
            tSQL += " ADD COLUMN `cst_cool_c` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '가람_냉각시간',";

            tSQL += " ADD COLUMN `cst_release_t` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '가람_이형제온도',";
            tSQL += " ADD COLUMN `cst_release_c` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '가람_이형제시간',";
            tSQL += " ADD COLUMN `cst_release_r` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '가람_이형제희석비',";

            tSQL += " ADD COLUMN `cst_division_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '가람_분할기준수량',";

            tSQL += " ADD INDEX `fk_product_m__prod_type` (`prod_type`),";
            tSQL += " ADD CONSTRAINT `fk_product_m__prod_type` FOREIGN KEY(`prod_type`) REFERENCES `product_type` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            GVar.Db.ExecuteNonQuery(tSQL);


            // This check gates the rest of the method. If a table named bomlist is found, the
            // method returns true here and skips the BOM, production record and packing tables,
            // the storehouses column and the permission registration. The query filters on
            // TABLE_NAME and the current schema, so only a bomlist table in this database counts.
            string tret = "";
            tret = " SELECT COUNT(*) FROM information_schema.`TABLES` WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME ='bomlist' ";
            // COUNT(*) without GROUP BY always returns exactly one row, so Rows[0][0] exists even
            // when no table matches. The check compares that count as text against "0".
            DataTable dt = GVar.Db.GetDataTable(tret,true,false);
            if (dt.Rows[0][0].ToString() != "0")
                return true;

            // Row 0 must exist before bomlist and bomlist_link are used. Both default seq to 0,
            // and both have a foreign key from seq to bomlist_seq.code.
            tSQL = ""; // 다중BOM셋팅리스트
            tSQL="CREATE TABLE `bomlist_seq` (";
            tSQL+=" `code` INT(11) NOT NULL COMMENT '코드',";
            tSQL+=" `name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '셋팅명',";
            tSQL+=" `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            tSQL+=" `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            tSQL+=" `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            tSQL+=" `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            tSQL+=" `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            tSQL+=" PRIMARY KEY(`code`)";
            tSQL+=" )";
            tSQL+=" COMMENT = '정BOM 다중셋팅기본테이블'";
            tSQL+=" CHARSET = utf8";
            tSQL+=" ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(tSQL);

            tSQL = "INSERT INTO `bomlist_seq` (`code`, `name`, `remarks`, `data_created`, `data_creator`, `data_updated`, `data_updater`) VALUES(0, '(미지정)', '', NOW(), 0, NOW(), 0)";
            GVar.Db.ExecuteNonQuery(tSQL);


            // The key (bomtype, pcode, pscode, seq) lets a component pscode appear once under a
            // parent pcode for each bomtype and each BOM set seq. Both product columns cascade on
            // delete, so removing either product drops the line. The set, process and
            // outside-processor keys RESTRICT instead. Each piece is padded with trailing spaces,
            // which MySQL ignores between tokens.
            tSQL = ""; // 정BOM
            tSQL +=  " CREATE TABLE `bomlist` (                                                                                                                          ";
            tSQL +=  " `bomtype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT 'bomtype(0:bomlist, 1:setlist, 2:boxlist)',                                                     ";
            tSQL +=  " `pcode` INT(11) NOT NULL COMMENT '상품코드',                                                                                                      ";
            tSQL +=  " `pscode` INT(11) NOT NULL COMMENT '상품코드',                                                                                                     ";
            tSQL +=  " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',                                                                                                 ";
            tSQL +=  " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',                                                                                          ";
            tSQL +=  " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',                                                                                 ";
            tSQL +=  " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',                                   ";
            tSQL +=  " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',                                                                                 ";
            tSQL +=  " `seq` INT(11) NOT NULL DEFAULT '0' COMMENT '다중BOM코드',                                                                                         ";
            tSQL +=  " `ord_ccode` INT(11) NULL DEFAULT NULL COMMENT '외주처',                                                                                           ";
            // mft_code defaults to 1, which relies on process row 1 seeded in mft_process_m
            // earlier in this method.
            tSQL +=  " `mft_code` INT(11) NOT NULL DEFAULT '1' COMMENT '1:조립공정, 그외 가공공정',                                                                      ";
            tSQL +=  " PRIMARY KEY(`bomtype`, `pcode`, `pscode`, `seq`),                                                                                                 ";
            tSQL +=  " INDEX `fk_bomlist__pcode` (`pcode`),                                                                                                              ";
            tSQL +=  " INDEX `fk_bomlist__pscode` (`pscode`),                                                                                                            ";
            tSQL +=  " INDEX `fk_bomlist__seq` (`seq`),                                                                                                                  ";
            tSQL +=  " INDEX `fk_bomlist__ccode` (`ord_ccode`),                                                                                                          ";
            tSQL +=  " INDEX `fk_bomlist__mft_code` (`mft_code`),                                                                                                        ";
            tSQL +=  " CONSTRAINT `fk_bomlist__ccode` FOREIGN KEY(`ord_ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,                     ";
            tSQL +=  " CONSTRAINT `fk_bomlist__mft_code` FOREIGN KEY(`mft_code`) REFERENCES `mft_process_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,               ";
            tSQL +=  " CONSTRAINT `fk_bomlist__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,                          ";
            tSQL +=  " CONSTRAINT `fk_bomlist__pscode` FOREIGN KEY(`pscode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE                        ";
            tSQL +=  " ,CONSTRAINT `fk_bomlist__seq` FOREIGN KEY(`seq`) REFERENCES `bomlist_seq` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT                            ";
            tSQL +=  " )                                                                                                                                                 ";
            tSQL +=  " COMMENT = 'BOM리스트'                                                                                                                             ";
            tSQL +=  " CHARSET = utf8                                                                                                                                    ";
            tSQL +=  " ENGINE = InnoDB                                                                                                                                   ";
            GVar.Db.ExecuteNonQuery(tSQL);


            // The foreign keys point at offices, storehouses, makeline_m, customers and product_m,
            // none of which are created here. ocode, scode and line_code default to 1, so an
            // insert that relies on those defaults needs code 1 in each of those tables. Deleting
            // an office, storehouse, line or product cascades to its production records; a
            // customer in ccode or ord_ccode is protected by RESTRICT.
            tSQL = ""; // 생산마스터
            tSQL+="CREATE TABLE `makelist_m` (";
            tSQL+=" `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '마스터번호',";
            tSQL+=" `dealdate` DATE NOT NULL COMMENT '생산일자',";
            tSQL+=" `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            tSQL+=" `scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드',";
            tSQL+=" `ccode` INT(11) NULL DEFAULT NULL COMMENT '매입처 코드',";
            tSQL+=" `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            tSQL+=" `line_code` INT(11) NOT NULL DEFAULT '1' COMMENT '라인코드',";

            tSQL+=" `qty_box` DOUBLE NOT NULL DEFAULT '0' COMMENT '생산박스수',";
            tSQL+=" `qty_bowl` DOUBLE NOT NULL DEFAULT '0' COMMENT '생산볼수량',";
            tSQL+=" `qty_ea` DOUBLE NOT NULL DEFAULT '0' COMMENT '생산낱개수',";

            tSQL+=" `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '생산수량',";
            tSQL+=" `pcucost` DOUBLE NOT NULL DEFAULT '0' COMMENT '가공단가',";
            tSQL+=" `pccost` DOUBLE NOT NULL DEFAULT '0' COMMENT '가공금액',";
            tSQL+=" `badqty` DOUBLE NOT NULL DEFAULT '0' COMMENT '불량수량',";
            tSQL+=" `recyleqty` DOUBLE NOT NULL DEFAULT '0' COMMENT '불량재활용',";
            tSQL+=" `price` DOUBLE NOT NULL DEFAULT '0' COMMENT '단위원가',";
            tSQL+=" `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            tSQL+=" `maketype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '0:일반, 1:외주',";
            tSQL+=" `makeno` INT(11) NOT NULL DEFAULT '0',";
            // makeord_midx and makeord_seq are NOT NULL with no default, so every insert must
            // supply them. They are indexed but carry no foreign key.
            tSQL+=" `makeord_midx` INT(11) NOT NULL COMMENT '작업지시서마스터번호',";
            tSQL+=" `makeord_seq` INT(11) NOT NULL COMMENT '작업지시서디테일번호',";
            tSQL+=" `makemode` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '생산구분(0:정생산, 1:역생산)',";
            tSQL+=" `buy_midx` INT(11) NOT NULL DEFAULT '0' COMMENT '매입전표 마스터번호',";
            tSQL+=" `buy_seq` INT(11) NOT NULL DEFAULT '0' COMMENT '매출전표의 디테일순번',";
            tSQL+=" `ord_ccode` INT(11) NULL DEFAULT NULL COMMENT '외주처',";
            tSQL+=" `price_backf` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세포함)_선입선출',";
            tSQL+=" `price_backf_novat` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세미포함)_선입선출',";
            tSQL+=" `price_backa` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세포함)_이동평균',";
            tSQL+=" `price_backa_novat` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세미포함)_이동편균',";

            tSQL+=" `bomtype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT 'bomtype(0:bomlist, 1:setlist, 2:boxlist)',";
            tSQL+=" `bomtype_seq` INT(11) NOT NULL DEFAULT '0' COMMENT '다중BOM코드',";
            tSQL+=" `pack_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '포장수량',";
            tSQL+=" `sum_pack_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '집계포장수량',";
            // packno is nullable and indexed. It has no foreign key, so it links to packing rows
            // by value only.
            tSQL+=" `packno` INT(11) NULL DEFAULT NULL COMMENT '통합포장코드',";

            tSQL+=" `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            tSQL+=" `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            tSQL+=" `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            tSQL+=" `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            tSQL+=" PRIMARY KEY(`midx`),";
            tSQL+=" INDEX `idx_makelist_m__dealdate` (`dealdate`),";
            tSQL+=" INDEX `idx_makelist_m__makemode` (`makemode`),";
            tSQL+=" INDEX `idx_makelist_m__makeord_midx` (`makeord_midx`),";
            tSQL+=" INDEX `idx_makelist_m__makeord_seq` (`makeord_seq`),";
            tSQL+=" INDEX `fk_makelist_m__ocode` (`ocode`),";
            tSQL+=" INDEX `fk_makelist_m__scode` (`scode`),";
            tSQL+=" INDEX `fk_makelist_m__ccode` (`ccode`),";
            tSQL+=" INDEX `fk_makelist_m__pcode` (`pcode`),";
            tSQL+=" INDEX `fk_makelist_m__line_code` (`line_code`),";
            tSQL+=" INDEX `idx_makelist_m__buy_midx` (`buy_midx`),";
            tSQL+=" INDEX `idx_makelist_m__buy_seq` (`buy_seq`),";
            tSQL+=" INDEX `fk_makelist_m__ord_ccode` (`ord_ccode`),";
            tSQL+=" INDEX `idx_makelist_m__packno` (`packno`),";
            tSQL+=" CONSTRAINT `fk_makelist_m__ccode` FOREIGN KEY(`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            tSQL+=" CONSTRAINT `fk_makelist_m__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            tSQL+=" CONSTRAINT `fk_makelist_m__ord_ccode` FOREIGN KEY(`ord_ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            tSQL+=" CONSTRAINT `fk_makelist_m__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            tSQL+=" CONSTRAINT `fk_makelist_m__scode` FOREIGN KEY(`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            tSQL +=" CONSTRAINT `fk_makelist_m__line_code` FOREIGN KEY(`line_code`) REFERENCES `makeline_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            tSQL+=" )";
            tSQL+=" COMMENT = '생산 마스트'";
            tSQL+=" COLLATE = 'utf8_general_ci'";
            tSQL+=" ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(tSQL);

            // Each detail line hangs off a makelist_m row through midx and is numbered by seq
            // under it. Deleting the master removes its lines by cascade.
            tSQL = ""; // 생산디테일
            tSQL+="CREATE TABLE `makelist_d` (";
            tSQL+=" `midx` INT(11) NOT NULL COMMENT '마스터번호',";
            tSQL+=" `seq` INT(11) NOT NULL DEFAULT '0' COMMENT '순번',";
            tSQL+=" `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            tSQL+=" `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            tSQL+=" `scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드',";
            tSQL+=" `unitqty` DOUBLE NOT NULL DEFAULT '0' COMMENT '단위소요수량',";
            tSQL+=" `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '소요수량',";
            tSQL+=" `price` DOUBLE NOT NULL DEFAULT '0' COMMENT '소요단가',";
            tSQL+=" `badqty` DOUBLE NOT NULL DEFAULT '0' COMMENT '불량수량',";
            tSQL+=" `recyleqty` DOUBLE NOT NULL DEFAULT '0' COMMENT '불량재활용',";
            tSQL+=" `price_backf` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세포함)_선입선출',";
            tSQL+=" `price_backf_novat` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세미포함)_선입선출',";
            tSQL+=" `price_backa` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세포함)_이동평균',";
            tSQL+=" `price_backa_novat` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세미포함)_이동편균',";
            tSQL+=" `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            tSQL+=" `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            tSQL+=" `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            tSQL+=" `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            tSQL+=" PRIMARY KEY(`midx`, `seq`),";
            tSQL+=" INDEX `fk_makelist_d__midx` (`midx`),";
            tSQL+=" INDEX `fk_makelist_d__pcode` (`pcode`),";
            tSQL+=" INDEX `fk_makelist_d__ocode` (`ocode`),";
            tSQL+=" INDEX `fk_makelist_d__scode` (`scode`),";
            tSQL+=" CONSTRAINT `fk_makelist_d__midx` FOREIGN KEY(`midx`) REFERENCES `makelist_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE,";
            tSQL+=" CONSTRAINT `fk_makelist_d__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            tSQL+=" CONSTRAINT `fk_makelist_d__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            tSQL+=" CONSTRAINT `fk_makelist_d__scode` FOREIGN KEY(`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            tSQL+=" )";
            tSQL +=" COMMENT = '생산 디테일'";
            tSQL +=" CHARSET = utf8";
            tSQL +=" ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(tSQL);

            // Keyed by (bomtype, pcode, seq), so there is one row per product and BOM set. Unlike
            // bomlist, all four foreign keys here cascade on delete. Removing an outside
            // processor, a process or a BOM set therefore deletes these rows rather than being
            // blocked.
            tSQL = ""; // 정BOM추가정보
            tSQL = "CREATE TABLE `bomlist_link` (";
            tSQL +=" `bomtype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT 'bomtype(0:bomlist, 1:setlist, 2:boxlist)',";
            tSQL +=" `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            tSQL +=" `seq` INT(11) NOT NULL DEFAULT '0' COMMENT '다중BOM코드',";

            tSQL +=" `ord_ccode` INT(11) NULL DEFAULT NULL COMMENT '외주처',";
            tSQL +=" `mft_code` INT(11) NOT NULL DEFAULT '1' COMMENT '1:조립공정, 그외 가공공정',";

            tSQL +=" `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            tSQL +=" `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            tSQL +=" `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            tSQL +=" `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            tSQL +=" PRIMARY KEY(`bomtype`, `pcode`, `seq`),";
            tSQL +=" INDEX `fk_bomlist_link__pcode` (`pcode`),";
            tSQL +=" INDEX `fk_bomlist_link__seq` (`seq`),";
            tSQL +=" INDEX `fk_bomlist_link__ccode` (`ord_ccode`),";
            tSQL +=" INDEX `fk_bomlist_link__mft_code` (`mft_code`),";
            tSQL +=" CONSTRAINT `fk_bomlist_link__ccode` FOREIGN KEY(`ord_ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            tSQL +=" CONSTRAINT `fk_bomlist_link__mft_code` FOREIGN KEY(`mft_code`) REFERENCES `mft_process_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            tSQL +=" CONSTRAINT `fk_bomlist_link__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            tSQL +=" CONSTRAINT `fk_bomlist_link__seq` FOREIGN KEY(`seq`) REFERENCES `bomlist_seq` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            tSQL +=" )";
            tSQL += " COMMENT = 'BOM리스트 추가정보'";
            tSQL += " CHARSET = utf8";
            tSQL += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(tSQL);


            // Lookup of packing places, with codes supplied by the caller. makepacklist.packplace
            // and makeboxpacklist.boxpackplace hold these codes.
            tSQL = ""; // 생산포장 장소
            tSQL += "CREATE TABLE `makepack_place_category` (";
            tSQL += " `code` INT(11) NOT NULL COMMENT '코드',";
            tSQL += " `name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '장소명',";
            tSQL += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            tSQL += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            tSQL += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            tSQL += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            tSQL += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            tSQL += " PRIMARY KEY(`code`)";
            tSQL += " )";
            tSQL += " COMMENT = '가람_포장장소'";
            tSQL += " COLLATE = 'utf8_general_ci'";
            tSQL += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(tSQL);

            // Seeds codes 0 to 5, with 0 as unassigned. Each code is a single digit, which matches
            // the one-character place field in the packlot layout below.
            tSQL = "INSERT INTO `makepack_place_category` (`code`, `name`, `data_created`, `data_updated`) VALUES";
            tSQL += " ('0', '미지정', NOW(), NOW()),";
            tSQL += " ('1', '1번 테이블', NOW(), NOW()),";
            tSQL += " ('2', '2번 테이블', NOW(), NOW()),";
            tSQL += " ('3', '1호기 자동포장기', NOW(), NOW()),";
            tSQL += " ('4', '2호기 자동포장기', NOW(), NOW()),";
            tSQL += " ('5', '3호기 자동포장기', NOW(), NOW())";
            GVar.Db.ExecuteNonQuery(tSQL);


            // Lookup of packers, with codes supplied by the caller. makepacklist.packemp and
            // makeboxpacklist.boxpackemp hold these codes.
            tSQL = ""; // 생산포장 담당자
            tSQL += "CREATE TABLE `makepack_employees_category` (";
            tSQL += " `code` INT(11) NOT NULL COMMENT '코드',";
            tSQL += " `name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '포장자명',";
            tSQL += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            tSQL += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            tSQL += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            tSQL += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            tSQL += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            tSQL += " PRIMARY KEY(`code`)";
            tSQL += " )";
            tSQL += " COMMENT = '가람_포장자'";
            tSQL += " COLLATE = 'utf8_general_ci'";
            tSQL += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(tSQL);

            // Seeds codes 0 to 9, with 0 as unassigned. All of them fit the one-character packer
            // field in the lot layouts; a code of 10 or more would need two characters.
            tSQL = "INSERT INTO `makepack_employees_category` (`code`, `name`, `data_created`, `data_updated`) VALUES";
            tSQL += " ('0', '미지정', NOW(), NOW()),";
            tSQL += " ('1', '김하늘', NOW(), NOW()),";
            tSQL += " ('2', '이바다', NOW(), NOW()),";
            tSQL += " ('3', '박구름', NOW(), NOW()),";
            tSQL += " ('4', '정나무', NOW(), NOW()),";
            tSQL += " ('5', '최바람', NOW(), NOW()),";
            tSQL += " ('6', '강노을', NOW(), NOW()),";
            tSQL += " ('7', '윤별빛', NOW(), NOW()),";
            tSQL += " ('8', '아룬', NOW(), NOW()),";
            tSQL += " ('9', '니란', NOW(), NOW())";
            GVar.Db.ExecuteNonQuery(tSQL);



            // Comes after makelist_m because makeno is a foreign key to makelist_m.midx. Deleting
            // a production record, product, machine, office or storehouse cascades into these
            // packing rows.
            tSQL = "";
            tSQL += "CREATE TABLE `makepacklist` (";
            tSQL += " `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '마스터번호',";
            tSQL += " `packdate` DATE NOT NULL COMMENT '포장일자',";
            tSQL += " `packseq` INT(11) NOT NULL COMMENT '순번',";
            // Adding up the field widths listed in the packlot comment gives 1+2+2+2+2+1+1+4 = 15
            // characters, well within VARCHAR(30). The four-character sequence allows at most 9999
            // lots under one prefix.
            tSQL += " `packlot` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '포장LOTNO(생산조(1) + 포장년도(2) + 포장월(2) + 포장일자(2) + 생산라인(2) + 포장장소(1) + 포장자고유번호(1) + 순번(4))',";
            tSQL += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            tSQL += " `scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드',";
            tSQL += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            tSQL += " `equip_code` INT(11) NOT NULL COMMENT '설비코드',";
            tSQL += " `packqty` DOUBLE NOT NULL DEFAULT '0' COMMENT '포장수량',";
            tSQL += " `makeno` INT(11) NULL DEFAULT NULL COMMENT '생산코드',";
            tSQL += " `boxpackno` INT(11) NULL DEFAULT NULL COMMENT '박스포장코드',";
            tSQL += " `packbox_state` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '박스포장상태( 0 = 준비 , 1 = 완료)',";
            tSQL += " `packmode` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '포장모드(0:일반, 1:통합)',";
            // packplace and packemp are plain integers with no foreign key to the two category
            // tables. They match those tables by value only, and the default 0 lines up with the
            // seeded unassigned rows.
            tSQL += " `packplace` INT(11) NOT NULL DEFAULT '0' COMMENT '포장장소',";
            tSQL += " `packemp` INT(11) NOT NULL DEFAULT '0' COMMENT '포장자NO',";
            tSQL += " `nightyn` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '주야간구분(0:주간, 1:야간)',";
            tSQL += " `packtype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '포장방식(0:자동포장, 1:수동포장)',";
            tSQL += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            tSQL += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            tSQL += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            tSQL += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            tSQL += " PRIMARY KEY(`midx`),";
            tSQL += " INDEX `idx_makepacklist__packdate` (`packdate`),";
            tSQL += " INDEX `idx_makepacklist__packseq` (`packseq`),";
            tSQL += " INDEX `idx_makepacklist__packlot` (`packlot`),";
            tSQL += " INDEX `idx_makepacklist__packbox_state` (`packbox_state`),";
            tSQL += " INDEX `idx_makepacklist__packmode` (`packmode`),";
            tSQL += " INDEX `fk_makepacklist__ocode` (`ocode`),";
            tSQL += " INDEX `fk_makepacklist__scode` (`scode`),";
            tSQL += " INDEX `fk_makepacklist__pcode` (`pcode`),";
            tSQL += " INDEX `fk_makepacklist__equip_code` (`equip_code`),";
            tSQL += " INDEX `fk_makepacklist__makeno` (`makeno`),";
            tSQL += " INDEX `idx_makepacklist__boxpackno` (`boxpackno`),";
            tSQL += " CONSTRAINT `fk_makepacklist__equip_code` FOREIGN KEY(`equip_code`) REFERENCES `equip` (`equip_code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            tSQL += " CONSTRAINT `fk_makepacklist__makeno` FOREIGN KEY(`makeno`) REFERENCES `makelist_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE,";
            tSQL += " CONSTRAINT `fk_makepacklist__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            tSQL += " CONSTRAINT `fk_makepacklist__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            tSQL += " CONSTRAINT `fk_makepacklist__scode` FOREIGN KEY(`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            tSQL += " )";
            tSQL += " COMMENT = '생산포장'";
            tSQL += " COLLATE = 'utf8_general_ci'";
            tSQL += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(tSQL);


            // The only foreign key here is pcode. stock_nidx is nullable and indexed under the
            // name idx_makeboxpacklist__packno, but nothing enforces what it points at.
            tSQL = ""; // 생산박스포장
            tSQL += "CREATE TABLE `makeboxpacklist` (";
            tSQL += " `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '마스터번호',";
            tSQL += " `boxpackdate` DATE NOT NULL COMMENT '포장일자',";
            tSQL += " `boxpackseq` INT(11) NOT NULL COMMENT '순번',";
            // The box lot layout drops the two-character line field used in packlot, so its widths
            // add up to 1+2+2+2+1+1+4 = 13 characters.
            tSQL += " `boxpacklot` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '박스포장LOTNO(생산조(1) + 포장년도(2) + 포장월(2) + 포장일자(2) + 포장장소(1) + 포장자고유번호(1) + 순번(4))',";
            tSQL += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            tSQL += " `boxpackqty` DOUBLE NOT NULL DEFAULT '0' COMMENT '박스포장수량',";
            tSQL += " `boxpackbox_state` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '창고이동여부( 0 = 준비 , 1 = 완료)',";
            tSQL += " `boxpackplace` INT(11) NOT NULL DEFAULT '0' COMMENT '포장장소',";
            tSQL += " `boxpackemp` INT(11) NOT NULL DEFAULT '0' COMMENT '포장자NO',";
            tSQL += " `nightyn` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '주야간구분(0:주간, 1:야간)',";
            tSQL += " `stock_nidx` INT(11) NULL DEFAULT NULL COMMENT '창고이동키값',";
            tSQL += " `packsumqty` DOUBLE NOT NULL DEFAULT '0' COMMENT '소포장수량',";
            tSQL += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            tSQL += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            tSQL += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            tSQL += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            tSQL += " PRIMARY KEY(`midx`),";
            tSQL += " INDEX `idx_makeboxpacklist__packdate` (`boxpackdate`),";
            tSQL += " INDEX `idx_makeboxpacklist__packseq` (`boxpackseq`),";
            tSQL += " INDEX `idx_makeboxpacklist__packlot` (`boxpacklot`),";
            tSQL += " INDEX `idx_makeboxpacklist__packbox_state` (`boxpackbox_state`),";
            tSQL += " INDEX `fk_makeboxpacklist__pcode` (`pcode`),";
            tSQL += " INDEX `idx_makeboxpacklist__packno` (`stock_nidx`),";
            tSQL += " CONSTRAINT `fk_makeboxpacklist__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            tSQL += " )";
            tSQL += " COMMENT = '생산박스포장'";
            tSQL += " COLLATE = 'utf8_general_ci'";
            tSQL += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(tSQL);


            // AFTER `remarks` needs storehouses to already have a remarks column. With a default
            // of 0, every existing storehouse starts as not flagged.
            tSQL = " ALTER TABLE `storehouses` ADD COLUMN `prodmakeyn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '가람(생산창고여부)' AFTER `remarks`";
            GVar.Db.ExecuteNonQuery(tSQL);



            // Registers a permission entry for each screen through UpdateAuthorityItem. Each call
            // passes a screen key, a display name, 90, five flags, an empty string and a final
            // string. These calls run only on the path where bomlist was absent.
            UpdateAuthorityItem("EquipManageUC", "설비관리", 90, true, true, true, false, false, string.Empty, "");
            UpdateAuthorityItem("ProdPlanUC", "생산계획관리", 90, true, true, true, false, false, string.Empty, "");
            UpdateAuthorityItem("ProdResultEditUC", "생산실적관리", 90, true, true, true, false, false, string.Empty, "");
            UpdateAuthorityItem("ProdPlanReportUC", "생산계획현황", 90, false, false, false, false, false, string.Empty, "");
            UpdateAuthorityItem("ProdOrderReportUC", "작업지시", 90, true, false, false, false, false, string.Empty, "");
            UpdateAuthorityItem("ProdResultReportUC", "생산공정별 진행현황", 90, false, false, false, false, false, string.Empty, "");
            UpdateAuthorityItem("ProdMakeListMReportUC", "최종생산현황", 90, false, false, false, false, false, string.Empty, "");

            UpdateAuthorityItem("MakePackManageUC", "포장관리", 90, true, true, true, false, false, string.Empty, "");
            UpdateAuthorityItem("MakeDashboardReportUC", "생산대쉬보드", 90, false, false, false, false, false, string.Empty, "");
            // This is the only entry that passes "ALL_USERS" as its last argument; every other
            // call passes "".
            UpdateAuthorityItem("BritetiaProdPrintManageUC", "포장라벨출력", 90, true, false, false, false, false, string.Empty, "ALL_USERS");

            // This is the same true value as the early return after the bomlist check, so a caller
            // cannot tell from the result which path ran.
            return true;
        }

    }
}

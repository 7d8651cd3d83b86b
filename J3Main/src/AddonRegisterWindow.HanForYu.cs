/*
 * Extends a MySQL-style database schema for one add-on and then registers the add-on's screens. It
 * creates a group of han_ tables: scheduled order boxes, per-customer product terms, store events,
 * temporary pre-order sheets, a delivery code list, a sale/buy link table and return requests. It
 * also adds columns to existing order, sale, buy, customer and notice tables. Each step builds one
 * SQL string by concatenation and passes it to GVar.Db.ExecuteNonQuerySilent, strictly in
 * sequence. The sequence matters because later statements declare foreign keys to tables and rows
 * that earlier statements create.
 */
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json;

namespace J3Main
{
    /// <summary>
    /// AddonRegisterWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AddonRegisterWindow : Window
    {
	    /// <summary>
	    /// Runs every DDL statement in a fixed order and then the screen registrations. None of the
	    /// statements uses IF NOT EXISTS, so on a second run each CREATE TABLE or ADD COLUMN meets
	    /// objects that already exist; what happens then is left to ExecuteNonQuerySilent. MySQL
	    /// commits DDL implicitly, so statements that ran before a failing one stay applied; no
	    /// transaction wraps the sequence.
	    /// </summary>
	    private bool DbUpdate_HanForYu()
	    {
		    string sql = string.Empty;
			//발주함 마스터
			sql = "CREATE TABLE `han_schedules_ord_m` (";
		    // nidx is the order-box key that han_schedules_ord_d, han_sale_imsi_m.s_nidx and the
		    // new s_nidx columns on sale_ord_m, sale_m and buy_m refer to.
		    sql += " `nidx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '일련번호',";
		    sql += " `name` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '발주함명',";
		    // o_type decides how start_day and end_day are read: 0 means weekdays and 1 means days
		    // of the month. For example, o_type 0 with start_day 1 and end_day 5 covers Monday
		    // through Friday, following the column comments.
		    sql += " `o_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '발주주기 (0: 요일, 1,: 일자)',";
		    sql += " `start_day` INT(11) NOT NULL DEFAULT '1' COMMENT '시작일(발주주기가 요일인경우- 1:월요일, 2: 화요일...)',";
		    sql += " `end_day` INT(11) NOT NULL DEFAULT '1' COMMENT '종료일(발주주기가 요일인경우- 1:월요일, 2: 화요일...)',";
		    // start_time and end_time are stored as five-character strings rather than TIME
		    // values, so they are indexed and compared as text.
		    sql += " `start_time` VARCHAR(5) NOT NULL DEFAULT '' COMMENT '시작시각',";
		    sql += " `end_time` VARCHAR(5) NOT NULL DEFAULT '' COMMENT '마감시각',";
		    sql += " `release_day` INT(11) NOT NULL DEFAULT '0' COMMENT '출고일',";
		    sql += " `closing_date` DATE NULL DEFAULT NULL COMMENT '예약종결일',";
		    sql += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '메모',";
		    sql += " `manual_order_yn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '수동발주가능여부(0:불가능, 1:가능)',";
		    sql += " `hidden` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '숨김처리여부(0:일반, 1: 숨김)',";
		    // data_created is NOT NULL with no default, so every insert must supply it, as the
		    // seed row below does with NOW().
		    sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
		    sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
		    // The server sets data_updated itself on insert and on every UPDATE that changes the
		    // row, so the code never has to write it.
		    sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
		    sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
		    // The four indexes on the schedule day and time columns support lookups of boxes by
		    // their window.
		    sql += " PRIMARY KEY(`nidx`),";
		    sql += " INDEX `idx_han_schedules_ord_m__start_day` (`start_day`),";
		    sql += " INDEX `idx_han_schedules_ord_m__end_day` (`end_day`),";
		    sql += " INDEX `idx_han_schedules_ord_m__start_time` (`start_time`),";
		    sql += " INDEX `idx_han_schedules_ord_m__end_time` (`end_time`)";
		    sql += " )";
		    sql += " COMMENT = '스케줄 발주함 마스터(calberel 주문개발건)'";
		    sql += " COLLATE = 'utf8_general_ci'";
		    sql += " ENGINE = INNODB";
		    // This master table must exist before han_schedules_ord_d, whose foreign key refers to
		    // it.
		    GVar.Db.ExecuteNonQuerySilent(sql);
		    
		    //발주함 디테일
		    sql = "CREATE TABLE `han_schedules_ord_d` (";
		    // nidx is not AUTO_INCREMENT here; it holds the master's nidx.
		    sql += " `nidx` INT(11) NOT NULL COMMENT '일련번호',";
		    sql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
		    sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
		    sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
		    sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
		    sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
		    // The composite key allows each product at most once per order box.
		    sql += " PRIMARY KEY(`nidx`, `pcode`),";
		    sql += " INDEX `fk_han_schedules_ord_d__pcode` (`pcode`),";
		    // Both foreign keys cascade. Deleting a box removes all of its product rows, and
		    // deleting a product from product_m removes it from every box.
		    sql += " CONSTRAINT `fk_han_schedules_ord_d__midx` FOREIGN KEY(`nidx`) REFERENCES `han_schedules_ord_m` (`nidx`) ON UPDATE CASCADE ON DELETE CASCADE,";
		    sql += " CONSTRAINT `fk_han_schedules_ord_d__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
		    sql += " )";
		    sql += " COMMENT = '스케줄 발주함 디테일(calberel 주문개발건)'";
		    sql += " COLLATE = 'utf8_general_ci'";
		    sql += " ENGINE = InnoDB";
		    GVar.Db.ExecuteNonQuerySilent(sql);
		    
		    //가맹점별 품목 관리
		    sql = "CREATE TABLE `han_customer_x_product` (";
		    // One row holds one customer's terms for one product.
		    sql += " `ccode` INT(11) NOT NULL COMMENT '업체코드',";
		    sql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
		    sql += " `ord_price` DOUBLE NOT NULL DEFAULT '0' COMMENT '발주단가',";
		    // ord_qty defaults to 1, so a row inserted without a value allows orders of a single
		    // unit.
		    sql += " `ord_qty` DOUBLE NOT NULL DEFAULT '1' COMMENT '최소발주수량',\t";
		    sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
		    sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
		    sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
		    sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
		    // The key (ccode, pcode) keeps a single price and minimum quantity per customer and
		    // product pair. Both foreign keys cascade, so deleting the customer or the product
		    // deletes the row.
		    sql += " PRIMARY KEY(`ccode`, `pcode`),";
		    sql += " CONSTRAINT `fk_han_customer_x_product__ccode` FOREIGN KEY(`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
		    sql += " CONSTRAINT `fk_han_customer_x_product__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
		    sql += " )";
		    sql += " COMMENT = '가맹점별품목관리(calberel 주문개발건)'";
		    sql += " COLLATE = 'utf8_general_ci'";
		    sql += " ENGINE = INNODB";
		    GVar.Db.ExecuteNonQuerySilent(sql);
		    
		    //가맹점 행사관리
		    sql = "CREATE TABLE `han_event_dc` (";
		    // nidx is the event code that han_event_x_office and han_event_x_product point to, so
		    // this table must be created before them.
		    sql += " `nidx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '자동번호',";
		    sql += " `name` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '할인명',";
		    sql += " `start_date` DATE NULL DEFAULT NULL COMMENT '시작 일자',";
		    sql += " `end_date` DATE NULL DEFAULT NULL COMMENT '종료 일자',";
		    // e_base_dc picks the base price the discount applies to: 0 is the purchase price, 1
		    // the sale price and 2 the standard price.
		    sql += " `e_base_dc` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '기본가 구분{0:매입단가, 1:매출단가, 2:기준단가}',";
		    // e_type says how e_dc is read: 0 is a direct value and 1 is a percentage off the
		    // standard price, per the column comment.
		    sql += " `e_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '이벤트 구분{0:직접, 1:기준단가의 %할인}',";
		    sql += " `e_dc` DOUBLE NOT NULL DEFAULT '0' COMMENT '할인',";
		    sql += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
		    // hidden marks a closed event; such rows stay in the table instead of being deleted.
		    sql += " `hidden` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '자료종결',";
		    sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
		    sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
		    sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
		    sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
		    sql += " PRIMARY KEY(`nidx`)";
		    sql += " )";
		    sql += " COMMENT = '가맹점 행사할인(calberel 주문개발건)'";
		    sql += " COLLATE = 'utf8_general_ci'";
		    sql += " ENGINE = InnoDB";
		    GVar.Db.ExecuteNonQuerySilent(sql);
		    
		    //행사 지점지정
		    sql = "CREATE TABLE `han_event_x_office` (";
		    // This link table has only creation columns and no data_updated or data_updater; its
		    // rows are added or removed, not edited.
		    sql += " `nidx` INT(11) NOT NULL COMMENT '행사코드',";
		    sql += " `ocode` INT(11) NOT NULL COMMENT '사업장코드(가맹점코드)',";
		    sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
		    sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
		    // The key (nidx, ocode) assigns an event to a given office at most once. The separate
		    // ocode index serves that column's foreign key.
		    sql += " PRIMARY KEY(`nidx`, `ocode`),";
		    sql += " INDEX `fk_han_event_x_office__ocode` (`ocode`),";
		    // Deleting an event or an office removes the assignment rows through the cascading
		    // foreign keys.
		    sql += " CONSTRAINT `fk_han_event_x_office__nidx` FOREIGN KEY(`nidx`) REFERENCES `han_event_dc` (`nidx`) ON UPDATE CASCADE ON DELETE CASCADE,";
		    sql += " CONSTRAINT `fk_han_event_x_office__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
		    sql += " )";
		    sql += " COMMENT = '가맹행사 지점지정(calberel 주문개발건)'";
		    sql += " COLLATE = 'utf8_general_ci'";
		    sql += " ENGINE = InnoDB";
		    GVar.Db.ExecuteNonQuerySilent(sql);
		    
		    //행사 상품지정
		    sql = "CREATE TABLE `han_event_x_product` (";
		    sql += " `nidx` INT(11) NOT NULL COMMENT '행사코드',";
		    sql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
		    // price holds the event price of a product, one price per event and product pair, as
		    // the key below enforces.
		    sql += " `price` DOUBLE NOT NULL DEFAULT '0' COMMENT '이벤트할인가',";
		    sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
		    sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
		    sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
		    sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
		    sql += " PRIMARY KEY(`nidx`, `pcode`),";
		    sql += " INDEX `fk_han_event_x_product__pcode` (`pcode`),";
		    sql += " CONSTRAINT `fk_han_event_x_product__nidx` FOREIGN KEY(`nidx`) REFERENCES `han_event_dc` (`nidx`) ON UPDATE CASCADE ON DELETE CASCADE,";
		    sql += " CONSTRAINT `fk_han_event_x_product__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
		    sql += " )";
		    sql += " COMMENT = '가맹행사 상품지정(calberel 주문개발건)'";
		    sql += " COLLATE = 'utf8_general_ci'";
		    sql += " ENGINE = InnoDB";
		    GVar.Db.ExecuteNonQuerySilent(sql);
		    
		    //수주전(임시) 마스터
		    sql = "CREATE TABLE `han_sale_imsi_m` (";
		    // This master holds temporary pre-order sheets; midx is assigned by AUTO_INCREMENT and
		    // becomes the key for han_sale_imsi_d rows.
		    sql += " `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '마스터번호',";
		    sql += " `orddate` DATE NOT NULL COMMENT '주문일자',";
		    sql += " `deliverydate` DATE NOT NULL COMMENT '납품 예정일자',";
		    // route, ordstate, input_type and freight_term hold small codes whose meanings are
		    // listed in their column comments, for example ordstate 0 to 3 for request, received,
		    // shipping and arrived.
		    sql += " `route` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '주문유형[CAT:8]{0:직접등록, 1:온라인주문}',";
		    sql += " `ordstate` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '진행상태[CAT:9]{0:신청, 1:접수, 2:배송, 3:도착}',";
		    sql += " `ccode` INT(11) NOT NULL COMMENT '업체코드',";
		    sql += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
		    sql += " `charge_code` INT(11) NOT NULL DEFAULT '0' COMMENT '담당자코드',";
		    sql += " `input_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '입력 구분[CAT:7]{0:미정, 1:기본화면, 10:POS, 20:PDA...}',";
		    sql += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
		    sql += " `gcode` INT(11) NOT NULL DEFAULT '0' COMMENT '프로젝트 코드',";
		    sql += " `consignee_name` VARCHAR(70) NOT NULL DEFAULT '' COMMENT '수화인',";
		    sql += " `consignee_zipcode` VARCHAR(7) NOT NULL DEFAULT '' COMMENT '배송지 우편번호',";
		    sql += " `consignee_addr_m` VARCHAR(150) NOT NULL DEFAULT '' COMMENT '배송지 주소동명',";
		    sql += " `consignee_addr_d` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '배송지 주소번지',";
		    sql += " `consignee_telno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '수화인 전화번호',";
		    sql += " `consignee_hpno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '수화인 휴대전화번호',";
		    sql += " `transport_msg` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '배송 메모',";
		    sql += " `freight_term` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '운임조건[CAT:16]{0:미정, 1:선불, 2:착불}',";
		    sql += " `tracking_number` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '운송장번호',";
		    // cart_state tracks the sheet from cart (0) through ordering (1) to ordered (2).
		    sql += " `cart_state` TINYINT(4) NOT NULL DEFAULT '0' COMMENT 'calberel_장바구니상태(0:장바구니, 1: 발주중, 2: 발주완료)',";
		    // s_nidx and close_datatime are NOT NULL with no default, so inserts must name them;
		    // in this table every sheet belongs to an order box.
		    sql += " `s_nidx` INT(11) NOT NULL COMMENT 'calberel_발주함코드',";
		    sql += " `close_datatime` DATETIME NOT NULL COMMENT 'selsarel 주문개발건_마감일시',";
		    sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
		    sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
		    sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
		    sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
		    // The ccode, ocode and close_datatime indexes support looking up sheets by customer,
		    // office or closing time.
		    sql += " PRIMARY KEY(`midx`),";
		    sql += " INDEX `idx_han_sale_imsi_m__ccode` (`ccode`),";
		    sql += " INDEX `idx_han_sale_imsi_m__ocode` (`ocode`),";
		    sql += " INDEX `idx_han_sale_imsi_m__close_datatime` (`close_datatime`)";
		    sql += " )";
		    sql += " COMMENT = 'calberel (스케쥴 수주 임시 마스터)'";
		    sql += " COLLATE = 'utf8_general_ci'";
		    sql += " ENGINE = InnoDB";
		    GVar.Db.ExecuteNonQuerySilent(sql);
		    
		    //수주전(임시) 디테일
		    sql = "CREATE TABLE `han_sale_imsi_d` (";
		    // Rows refer to the master only by value. No foreign key links midx to
		    // han_sale_imsi_m, so the database does not cascade deletes from the master here.
		    sql += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
		    // seq defaults to 0. Since (midx, seq) is the primary key, a second line inserted
		    // under the same midx without an explicit seq is rejected as a duplicate.
		    sql += " `seq` INT(11) NOT NULL DEFAULT '0' COMMENT '순번',";
		    sql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
		    sql += " `pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품명',";
		    sql += " `pnorm` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품규격',";
		    sql += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '주문수량',";
		    sql += " `price` DOUBLE NOT NULL DEFAULT '0' COMMENT '단가',";
		    // sup_amt, vat, dc and tot_amt are stored as plain DOUBLE values; nothing in the
		    // schema derives one from another.
		    sql += " `sup_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT '공급가액',";
		    sql += " `vat` DOUBLE NOT NULL DEFAULT '0' COMMENT '부가세',";
		    sql += " `dc` DOUBLE NOT NULL DEFAULT '0' COMMENT '할인액',";
		    sql += " `tot_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT '합계금액',";
		    sql += " `tax_type` TINYINT(4) NOT NULL DEFAULT '1' COMMENT '과세구분[CAT:4]{0:면세, 1:과세, 2:영세}',";
		    sql += " `box_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '박스 수량',";
		    sql += " `pce_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '낱개 수량',";
		    sql += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
		    sql += " `input_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '입력 구분[CAT:7]{0:미정, 1:기본화면, 10:POS, 20:PDA...}',";
		    // The quantity columns from out_tot_qty to bowl_qty all default to 0, so a new line
		    // starts with nothing processed, delivered, cancelled, kept, delayed or bowled.
		    sql += " `out_tot_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '처리총수량',";
		    sql += " `delivery_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '납품수량',";
		    sql += " `cancel_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '취소수량',";
		    sql += " `keep_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '보관수량',";
		    sql += " `delay_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '연기수량',";
		    sql += " `bowl_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '볼 수량',";
		    sql += " `pricetype` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '단가 타입',";
		    sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
		    sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
		    sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
		    sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
		    sql += " PRIMARY KEY(`midx`, `seq`),";
		    sql += " INDEX `idx_han_sale_imsi_d__pcode` (`pcode`)";
		    sql += " )";
		    sql += " COMMENT = 'calberel (스케쥴 수주 임시 디테일)'";
		    sql += " COLLATE = 'utf8_general_ci'";
		    sql += " ENGINE = InnoDB";
		    GVar.Db.ExecuteNonQuerySilent(sql);
		    
		    //주문서(정식) 변경
		    sql = "ALTER TABLE `sale_ord_m`";
		    // This widens the existing order master. s_nidx, close_datatime and approval_datatime
		    // are nullable, so existing orders get NULL for them. The NOT NULL flags
		    // auto_order_yn, ship_approval and ship_distribution start at 0 for every existing
		    // row.
		    sql += " ADD COLUMN `s_nidx` INT(11) NULL DEFAULT NULL COMMENT 'calberel 주문개발건_발주함코드',";
		    sql += " ADD COLUMN `close_datatime` DATETIME NULL DEFAULT NULL COMMENT 'selsarel 주문개발건_마감일시',";
		    sql += " ADD COLUMN `auto_order_yn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT 'selsarel 자동발주여부{0:수동, 1:자동}',";
		    sql += " ADD COLUMN `ship_approval` TINYINT(4) NOT NULL DEFAULT '0' COMMENT 'selsarel 출하승인여부{0:미승인, 1:승인}',";
		    sql += " ADD COLUMN `approval_datatime` DATETIME NULL DEFAULT NULL COMMENT 'selsarel 주문개발건_승인일시',";
		    sql += " ADD COLUMN `ship_distribution` TINYINT(4) NOT NULL DEFAULT '0' COMMENT 'selsarel 배분처리여부{0:미배분, 1:배분}'";
		    GVar.Db.ExecuteNonQuerySilent(sql);

		    sql = "ALTER TABLE `sale_ord_d`";
		    // Both new quantities are nullable, so existing order lines read NULL rather than 0
		    // until a value is written.
		    sql += " ADD COLUMN `approval_qty` DOUBLE NULL DEFAULT NULL COMMENT 'selsarel 승인수량',";
		    sql += " ADD COLUMN `distribution_qty` DOUBLE NULL DEFAULT NULL COMMENT 'selsarel 배분수량'";
		    GVar.Db.ExecuteNonQuerySilent(sql);
		    
		    sql = "ALTER TABLE `sale_m`";
		    // decide_state defaults to 0, so every existing sale voucher starts in state 0 of the
		    // listed codes. return_yn likewise starts at 0.
		    sql += " ADD COLUMN `decide_state` TINYINT(4) NOT NULL DEFAULT '0' COMMENT 'selsarel 출고상태여부{0:출고, 1:확정취소, 2:검수}',";
		    sql += " ADD COLUMN `s_nidx` INT(11) NULL DEFAULT NULL COMMENT 'calberel 주문개발건_발주함코드',";
		    sql += " ADD COLUMN `return_yn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT 'selsarel 주문개발건_기능반품등록여부'";
		    GVar.Db.ExecuteNonQuerySilent(sql);
		    
		    //배송구분 코드
		    sql = "CREATE TABLE `han_delivery_category` (";
		    // code has no AUTO_INCREMENT, so every insert must pick its own code.
		    sql += " `code` INT(11) NOT NULL COMMENT '코드',";
		    sql += " `name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '배송코드명',";
		    sql += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
		    sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
		    sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
		    sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
		    sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
		    sql += " PRIMARY KEY(`code`)";
		    sql += " )";
		    sql += " COMMENT = 'calberel(배송코드테이블)'";
		    sql += " COLLATE = 'utf8_general_ci'";
		    sql += " ENGINE = InnoDB";
		    GVar.Db.ExecuteNonQuerySilent(sql);

		    // Code 0 must exist before the customers ALTER below. That ALTER adds
		    // han_delivery_code with DEFAULT 0 to every existing customer and then a foreign key
		    // to this table. InnoDB checks existing rows when adding the key, so without this row
		    // the constraint would be rejected. data_updated is omitted and takes
		    // CURRENT_TIMESTAMP.
		    sql = "INSERT INTO `han_delivery_category` (`code`, `name`, `remarks`, `data_created`, `data_creator`,`data_updater`) VALUES(0, '(미지정)', '', NOW(), 0, 0)";
		    GVar.Db.ExecuteNonQuerySilent(sql);

		    sql = "ALTER TABLE `customers`";
		    // Existing customers receive delivery code 0, delivery sequence 0 and deposit 0.
		    sql += " ADD COLUMN `han_delivery_code` INT(11) NOT NULL DEFAULT '0' COMMENT 'selsarel 주문개발건_배송코드',";
		    sql += " ADD COLUMN `han_delivery_seq` INT(11) NOT NULL DEFAULT '0' COMMENT 'selsarel 주문개발건_배송순번',";
		    sql += " ADD COLUMN `han_deposit_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT 'selsarel 주문개발건_보증금',";
		    sql += " ADD INDEX `fk_customers__han_delivery_code` (`han_delivery_code`),";
		    // ON DELETE RESTRICT blocks deleting a delivery code, row 0 included, while any
		    // customer still uses it. ON UPDATE CASCADE carries a renumbered code into customers.
		    sql += " ADD CONSTRAINT `fk_customers__han_delivery_code` FOREIGN KEY(`han_delivery_code`) REFERENCES `han_delivery_category` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
		    GVar.Db.ExecuteNonQuerySilent(sql);
		    
		    //발주검수 매칭 테이블
		    sql = "CREATE TABLE `han_decide_sync` (";
		    // Each row pairs one sale voucher with one buy voucher, so a sale can link to several
		    // buys and a buy to several sales.
		    sql += " `midx_sale` INT(11) NOT NULL COMMENT '매출마스터번호',";
		    sql += " `midx_buy` INT(11) NOT NULL COMMENT '매입마스터번호',";
		    sql += " PRIMARY KEY(`midx_sale`, `midx_buy`),";
		    sql += " INDEX `fk_han_decide_sync__midx_sale` (`midx_sale`),";
		    sql += " INDEX `fk_han_decide_sync__midx_buy` (`midx_buy`),";
		    // Deleting either voucher removes its link rows through the cascade. buy_m must
		    // already exist for this key to be created.
		    sql += " CONSTRAINT `fk_han_decide_sync__midx_sale` FOREIGN KEY(`midx_sale`) REFERENCES `sale_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE,";
		    sql += " CONSTRAINT `fk_han_decide_sync__midx_buy` FOREIGN KEY(`midx_buy`) REFERENCES `buy_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE";
		    sql += " )";
		    sql += " COMMENT = 'calberel (발주검수처리연결고리)'";
		    sql += " COLLATE = 'utf8_general_ci'";
		    sql += " ENGINE = InnoDB";
		    GVar.Db.ExecuteNonQuerySilent(sql);
		    
		    //확정매출 변경 (가맹점할인이름 추가)
		    sql = "ALTER TABLE `sale_d` ADD COLUMN `han_eventdc_name` VARCHAR(100) NOT NULL DEFAULT '' COMMENT 'selsarel 가맹점할인명'";
		    GVar.Db.ExecuteNonQuerySilent(sql);

		    //확정매출본(매출임시) 변경 (가맹점할인이름 추가)
		    sql = "ALTER TABLE `salehold` ADD COLUMN `han_eventdc_name` VARCHAR(100) NOT NULL DEFAULT '' COMMENT 'selsarel 가맹점할인명'";
		    GVar.Db.ExecuteNonQuerySilent(sql);

		    //공지사항 컬럼추가 (본사에서 발주할 수 있는 공지사항 제한 기능을 위한)
		    sql = "ALTER TABLE `ordnotice`";
		    // The notice table gains an attachment name and an optional date range; start_date and
		    // end_date are NULL on existing notices.
		    sql += " ADD COLUMN `attachment_moto` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '에코한마음주문개발건(첨부파일)',";
		    sql += " ADD COLUMN `start_date` DATE NULL DEFAULT NULL COMMENT '에코한마음주문개발건(시작 일자)',";
		    sql += " ADD COLUMN `end_date` DATE NULL DEFAULT NULL COMMENT '에코한마음주문개발건(종료 일자)'";
		    GVar.Db.ExecuteNonQuerySilent(sql);

		    //매입마스터 변경
		    sql = "ALTER TABLE `buy_m`";
		    // buy_m gets the same s_nidx and return_yn columns as sale_m, with the same
		    // nullability and defaults.
		    sql += " ADD COLUMN `s_nidx` INT(11) NULL DEFAULT NULL COMMENT 'calberel 주문개발건_발주함코드',";
		    sql += " ADD COLUMN `return_yn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT 'selsarel 주문개발건_기능반품등록여부'";
		    GVar.Db.ExecuteNonQuerySilent(sql);

		    //판매반송신청서
		    sql = "CREATE TABLE `han_sale_rtn` (";
		    // Each return request is a single product line, so the row carries pcode, quantity and
		    // amounts itself instead of using a detail table.
		    sql += " `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '마스터번호',";
		    sql += " `ccode` INT(11) NOT NULL COMMENT '업체코드',";
		    sql += " `requestdate` DATE NOT NULL COMMENT '반품요청일자',";
		    sql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
		    sql += " `pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품명',";
		    sql += " `pnorm` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품규격',";
		    sql += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
		    sql += " `price` DOUBLE NOT NULL DEFAULT '0' COMMENT '단가',";
		    sql += " `sup_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT '공급가액',";
		    sql += " `vat` DOUBLE NOT NULL DEFAULT '0' COMMENT '부가세',";
		    sql += " `tot_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT '합계금액',";
		    sql += " `tax_type` TINYINT(4) NOT NULL DEFAULT '1' COMMENT '과세구분[CAT:4]{0:면세, 1:과세, 2:영세}',";
		    sql += " `remarks` VARCHAR(500) NOT NULL DEFAULT '' COMMENT '비고' COLLATE 'utf8_general_ci',";
		    // complete_qty, complete_price, completedate and complete_user hold the outcome of the
		    // review. The first two default to 0, and the date and reviewer stay NULL until they
		    // are set.
		    sql += " `complete_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '승인수량',";
		    sql += " `complete_price` DOUBLE NOT NULL DEFAULT '0' COMMENT '승인단가',";
		    sql += " `completedate` DATE NULL DEFAULT NULL COMMENT '반품승인완료일자',";
		    // rtn_state runs from 0 (requested) through 1 (awaiting review) and 2 (reviewed) to 3
		    // (rejected); rtn_reason holds the rejection text.
		    sql += " `rtn_state` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '반품상태(0:요청, 1:심사대기, 2:심사완료, 3:반려처리)',";
		    sql += " `complete_user` INT(11) NULL DEFAULT NULL COMMENT '심사자',";
		    sql += " `rtn_reason` VARCHAR(500) NOT NULL DEFAULT '' COMMENT '반려사유',";
		    sql += " `input_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '입력구분[CAT:7]{0:미정, 1:기본화면, 10:POS, 20:PDA...}',";
		    // The four rtn_midx columns point to the sale and buy vouchers and their line seq
		    // values; they are nullable because the vouchers do not exist when a request is first
		    // saved.
		    sql += " `rtn_midx_sale` INT(11) NULL DEFAULT NULL COMMENT '생성된 본사 매출전표 midx',";
		    sql += " `rtn_midx_sale_seq` INT(11) NULL DEFAULT NULL COMMENT '본사 매출 반품전표 명세 순번 (sale_d.seq)',";
		    sql += " `rtn_midx_buy` INT(11) NULL DEFAULT NULL COMMENT '생성된 가맹점 매입전표 midx',";
		    sql += " `rtn_midx_buy_seq` INT(11) NULL DEFAULT NULL COMMENT '가맹점 매입 반품전표 명세 순번 (buy_d.seq)',";
		    sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
		    sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
		    sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
		    sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
		    sql += " PRIMARY KEY(`midx`),";
		    // The composite indexes lead with ccode or rtn_state and end with requestdate, which
		    // fits date-range lists filtered by customer or by state.
		    sql += " INDEX `idx_han_sale_rtn__ccode_requestdate` (`ccode`, `requestdate`),";
		    sql += " INDEX `idx_han_sale_rtn__requestdate` (`requestdate`),";
		    sql += " INDEX `idx_han_sale_rtn__rtn_state` (`rtn_state`, `requestdate`),";
		    sql += " INDEX `idx_han_sale_rtn__completedate` (`completedate`),";
		    sql += " INDEX `fk_han_sale_rtn__pcode` (`pcode`),";
		    // Unlike most links above, both keys here use ON DELETE RESTRICT: a customer or
		    // product cannot be deleted while a return request refers to it.
		    sql += " CONSTRAINT `fk_han_sale_rtn__ccode` FOREIGN KEY(`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
		    sql += " CONSTRAINT `fk_han_sale_rtn__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
		    sql += " )";
		    sql += " COMMENT = 'calberel(반품신청서)'";
		    sql += " COLLATE = 'utf8_general_ci'";
		    sql += " ENGINE = InnoDB";
		    GVar.Db.ExecuteNonQuerySilent(sql);
		    
		    //프로그램리스트
		    UpdateAuthorityItem("HanOrderPolicyManageUC"           , "발주정책표 관리", 10, false, false, false, false, false, string.Empty, "");
			UpdateAuthorityItem("HanEventDcManageUC"               , "가맹점행사표 관리", 10, true , true , true, false , false, string.Empty, "");
			UpdateAuthorityItem("HanSchedulesManageUC"             , "발주스케쥴 관리", 10, true, true, true, false, false, string.Empty, "");
		    UpdateAuthorityItem("HanDeliveryCategoryManageWindow"  , "거래처배송코드관리", 10, true, true, true, false, false, string.Empty, "");
		    UpdateAuthorityItem("HanShipApprovalManageUC"          , "가맹점 출하승인관리", 40, true, false, true, false, false, string.Empty, "");
		    UpdateAuthorityItem("HanShipDistributionManageUC"      , "가맹점 배분관리", 40, true, false, true, false, false, string.Empty, "");
		    UpdateAuthorityItem("HanOrderListReportUC"             , "가맹점 출고관리", 40, true, false, false, false, false, string.Empty, "");
		    UpdateAuthorityItem("HanOrdHouseHoldManageUC"          , "가맹점 집품현황", 40, false, false, false, false, false, string.Empty, "");
		    UpdateAuthorityItem("HanOrdHouseHoldAdminManageUC"     , "가맹점 집품현황(페이지단)", 40, false, false, false, false, false, string.Empty, "");
		    UpdateAuthorityItem("HanHeadOrderManageUC"             , "스케쥴발주관리", 40, false, false, false, false, false, string.Empty, "");
		    UpdateAuthorityItem("HanHeadOrderListReportUC"         , "본사발주현황", 40, false, false, false, false, false, string.Empty, "");
		    UpdateAuthorityItem("HanOrderInspectionManageUC"       , "발주검수관리", 40, false, false, false, false, false, string.Empty, "");
		    UpdateAuthorityItem("HanSaleRtnUC"                     , "반품신청서"  , 40, true , true , true , false, false, string.Empty, "");
		    UpdateAuthorityItem("HanSaleRtnManageUC"               , "반품심사관리", 40, true , false, false, false, false, string.Empty, "");

			// The result is true on every path that reaches here; no statement's outcome and no
			// UpdateAuthorityItem result is read.
			return true;
	    }
	}
}

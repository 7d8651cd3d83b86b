/*
 * Schema-upgrade steps for the add-on registration window. Each method builds MySQL DDL strings by
 * concatenation and passes each finished statement to GVar.Db.ExecuteNonQuerySilent, one statement
 * per call, never reading back a result. The methods create serial, expiry-date, rack,
 * card-collection, shipment-confirmation and discount/bonus-event tables, and add columns to
 * existing sales, purchase, estimate, product and hold tables. Order matters inside a method: a
 * master table is created before the detail table whose foreign key references it. Several new
 * tables also reference tables that must already exist, such as product_m, offices, storehouses or
 * sale_d. Each method returns true whatever the database reported.
 */
using MjLib;

namespace J3Main
{
    public partial class AddonRegisterWindow : System.Windows.Window
    {
        /// <summary>
        /// 시리얼번호 추가
        /// </summary>
        /// <returns></returns>
        bool DbUpdate_Serial()
        {
            string query = string.Empty;

            // The serial master holds one row per serial or lot number, and midx is the
            // auto-assigned key that serial_d points to. Fragments are joined with += and carry
            // their own separators, so every fragment except the last constraint must end with a
            // comma.
            query = "CREATE TABLE `serial_m` (";
            query += "\t`midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '마스터번호',";
            query += "\t`serialno` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '시리얼번호' COLLATE 'utf8_general_ci',";
            query += "\t`pcode` INT(11) NOT NULL COMMENT '상품코드',";
            query += "\t`ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '마지막 사업장코드',";
            query += "\t`scode` INT(11) NOT NULL DEFAULT '1' COMMENT '마지막 창고코드',";
            // Per the column comment, out_yn tracks where the unit is now: 0 in storage, 1 shipped
            // out.
            query += "\t`out_yn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '현보관상태{0:보관, 1:출고}',";
            query += "\t`type` INT(11) NULL DEFAULT '0' COMMENT '0:시리얼, 1:유통기한',";
            query += "\t`creator` INT(11) NULL DEFAULT '0' COMMENT '생성자',";
            query += "\t`temp` INT(11) NULL DEFAULT '-1',";
            query += "\t`lotno` VARCHAR(50) NULL DEFAULT NULL COMMENT '로트번호' COLLATE 'utf8_general_ci',";
            query += "\tPRIMARY KEY (`midx`) USING BTREE,";
            query += "\tINDEX `idx_serial_m__serialno` (`serialno`) USING BTREE,";
            query += "\tINDEX `fk_serial_m__pcode` (`pcode`) USING BTREE,";
            query += "\tINDEX `fk_serial_m__ocode` (`ocode`) USING BTREE,";
            query += "\tINDEX `fk_serial_m__scode` (`scode`) USING BTREE,";
            query += "\tINDEX `fk_serial_m__lotno` (`lotno`) USING BTREE,";
            // With RESTRICT, deleting a product, office or storehouse that still has serial rows
            // is refused. With CASCADE, a changed code is copied into these rows.
            query += "\tCONSTRAINT `fk_serial_m__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            query += "\tCONSTRAINT `fk_serial_m__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            query += "\tCONSTRAINT `fk_serial_m__scode` FOREIGN KEY (`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            query += ")";
            query += "COMMENT='시리얼 마스터'";
            query += "COLLATE='utf8_general_ci'";
            query += "ENGINE=InnoDB";

            // This must run before the serial_d statement, because serial_d's foreign key
            // references serial_m(midx). If this CREATE fails, the next one fails too.
            GVar.Db.ExecuteNonQuerySilent(query);

            // Detail rows form a movement history for each serial. The composite key (midx, seq)
            // lets serial 7 carry rows with seq 1, 2 and 3, each tied to its slip through
            // slip_type, slip_midx and slip_seq.
            query = "CREATE TABLE `serial_d` (";
            query += "\t`midx` INT(11) NOT NULL COMMENT '마스터번호',";
            query += "\t`seq` INT(11) NOT NULL COMMENT '시리얼 처리순번',";
            query += "\t`ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            query += "\t`scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드',";
            query += "\t`ccode` INT(11) NOT NULL DEFAULT '-1' COMMENT '거래처코드' COLLATE 'utf8_general_ci',";
            query += "\t`slip_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '전표구분{0:임의생성, 1:기초재고, 2:매입, 3:재고조정입고, 4:생산입고, 5:매출반품, 12:매출, 13:재고조정출고, 14:생산출고, 15:매입반품, 16:폐기(추후예정), 20:창고이동, 21:A/S}',";
            query += "\t`slip_midx` INT(11) NOT NULL COMMENT '전표마스터번호',";
            query += "\t`slip_seq` INT(11) NOT NULL DEFAULT '0' COMMENT '전표순번',";
            query += "\t`data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            query += "\t`data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            query += "\tPRIMARY KEY (`midx`, `seq`) USING BTREE,";
            query += "\tINDEX `idx_serial_d__slip_midx` (`slip_midx`) USING BTREE,";
            query += "\tINDEX `idx_serial_d__slip_seq` (`slip_seq`) USING BTREE,";
            query += "\tINDEX `fk_serial_d__ocode` (`ocode`) USING BTREE,";
            query += "\tINDEX `fk_serial_d__scode` (`scode`) USING BTREE,";
            // Because of ON DELETE CASCADE, removing a serial_m row also removes its whole history
            // here.
            query += "\tCONSTRAINT `fk_serial_d__midx` FOREIGN KEY (`midx`) REFERENCES `serial_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE,";
            query += "\tCONSTRAINT `fk_serial_d__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            query += "\tCONSTRAINT `fk_serial_d__scode` FOREIGN KEY (`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            query += ")";
            query += "COMMENT='시리얼 디테일'";
            query += "COLLATE='utf8_general_ci'";
            query += "ENGINE=InnoDB";

            GVar.Db.ExecuteNonQuerySilent(query);
            
            // Existing products get use_serial = 0 from the default, so serial handling stays off
            // until it is set. If the column already exists, the server rejects this statement.
            query = "ALTER TABLE `product_m`";
            query += " ADD COLUMN `use_serial` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '시리얼 사용여부(0:사용안함 1: 사용)'";

            GVar.Db.ExecuteNonQuerySilent(query);

            // true is returned no matter what the three statements did, since nothing is checked.
            return true;
        }

        /// <summary>
        /// 출고확정 버튼 권한
        /// </summary>
        /// <returns></returns>
        bool DbUpdate_SaleOutResult()
        {
            string query = string.Empty;

            // Each row marks one sale_d line as confirmed shipped, keyed by that line's own (midx,
            // seq) pair, so a line can be confirmed at most once. The cascade removes the
            // confirmation when the line is deleted.
            query = "CREATE TABLE `sale_out` (";
            query += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
            query += " `seq` INT(11) NOT NULL COMMENT '디테일순번',";
            query += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            query += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            query += " PRIMARY KEY(`midx`, `seq`),";
            query += " CONSTRAINT `fk_sale_out__midx_seq` FOREIGN KEY(`midx`, `seq`) REFERENCES `sale_d` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE CASCADE";
            query += " ) ENGINE = InnoDB COLLATE = 'utf8_general_ci' COMMENT = '출고확정[주문개발]'";

            GVar.Db.ExecuteNonQuerySilent(query);
            
            // Two authority items are registered after the table, using the keys exactly as
            // written here. They are registered even if the CREATE above failed.
            UpdateAuthorityItem("SaleOutFix", "거래명세서출고확정", 0, false, false, false, false, false, string.Empty, string.Empty);
            UpdateAuthorityItem("SaleOutCancle", "거래명세서출고취소", 0, false, false, false, false, false, string.Empty, string.Empty);

            return true;
        }

        /// <summary>
        /// WMS(렉등록) 추가
        /// </summary>
        /// <returns></returns>
        bool DbUpdate_WMS()
        {
            // Racks belong to a storehouse. Unlike the serial tables, deleting a storehouse here
            // cascades and removes its racks instead of being refused.
            string query = "CREATE TABLE `storehouse_racks` (";            
            query = query + "  `rack_no`   INT          NOT NULL AUTO_INCREMENT COMMENT '렉번호',";
            query = query + "  `scode`     INT          NOT NULL COMMENT '창고코드',";
            query = query + "  `rack_code` VARCHAR(50)  NOT NULL COMMENT '렉코드',";
            query = query + "  `rack_name` VARCHAR(50)  NOT NULL COMMENT '렉명칭',";
            query = query + "  `hidden`       TINYINT(1)   NOT NULL DEFAULT '0' COMMENT '자료종결',";
            query = query + "  `remarks`      VARCHAR(100) NOT NULL DEFAULT ''  COMMENT '비고',";
            query = query + "  `data_created`   DATETIME     NOT NULL             COMMENT '자료등록일시',";
            query = query + "  `data_creator`   INT          NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            // The server maintains data_updated on every update. data_created has no default, so
            // inserts must supply it.
            query = query + "  `data_updated`   TIMESTAMP    NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            query = query + "  `data_updater`   INT          NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            query = query + "  PRIMARY KEY (`rack_no`),";
            query = query + "  INDEX `idx_storehouse_racks__scode` (`scode`),";
            query = query + "  CONSTRAINT `fk_storehouse_racks__scode` FOREIGN KEY (`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            query = query + ") ENGINE=InnoDB CHARSET=utf8 COMMENT='창고 렉'";

            GVar.Db.ExecuteNonQuerySilent(query);

            return true;
        }

#region [ 카드자동수금 ]
        /// <summary>
        /// 신용카드입금 자동분류 추가
        /// </summary>
        /// <returns></returns>
        bool DbUpdate_AutoCRCardRecv()
        {
            string query = string.Empty;

            // Links a cash-book entry (rcode, rpart) to an expense code. The three-column key lets
            // one entry map to several cbcode values, but only once each. Per the column comments,
            // rpart is 0 for withdrawal and 1 for deposit, and input2_type is 1 for a card
            // settlement deposit and 2 for a card fee.
            query = "CREATE TABLE `recv_cashbook` (";
            query += " `rcode`        INT      NOT NULL DEFAULT '0' COMMENT '입출금코드',";
            query += " `rpart`        TINYINT  NOT NULL DEFAULT '0' COMMENT '입출구분(0 = 출금, 1 = 입금)',";
            query += " `cbcode`        INT      NOT NULL DEFAULT '0' COMMENT '경비코드',";
            query += " `input2_type`  TINYINT  NOT NULL DEFAULT '0' COMMENT '입력경로(0 = 미정, 1 = 신용카드정산 입금, 2 = 신용카드정산 수수료',";
            query += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            query += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            query += " PRIMARY KEY(`rcode`, `rpart`, `cbcode`)";
            query += " )ENGINE = InnoDB COLLATE = 'utf8_general_ci' COMMENT = '신용카드자동정산'";

            GVar.Db.ExecuteNonQuerySilent(query);

            return true;
        }

#endregion

#region [ 배송목록 ]
        /// <summary>
        /// 배송목록 자동화버튼 추가
        /// </summary>
        /// <returns></returns>
        bool DbUpdate_Ixradex()
        {
            string query = string.Empty;

            query = "";
            // Both columns are added in a single ALTER. If either already exists, the server
            // rejects the whole statement and neither column is added.
            query += "ALTER TABLE `sale_m`";
            query += " ADD COLUMN `delivery_yn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '가나상사 주문개발(배송목록여부)',";
            query += " ADD COLUMN `delivery_order` INT(11) NOT NULL DEFAULT '0' COMMENT '가나상사 주문개발(배송목록순번)'";

            GVar.Db.ExecuteNonQuerySilent(query);

            // The authority item is registered even when the ALTER above failed, because its
            // result is discarded.
            UpdateAuthorityItem("IxradexDeliveryListManageUC", "배송목록관리", 90, false, false, false, false, false, string.Empty, string.Empty);

            return true;
        }
#endregion

#region [ 유통기한 ]
        /// <summary>
        /// 유통기한 추가
        /// </summary>
        /// <returns></returns>
        bool DbUpdate_expirationDate()
        {
            string query = string.Empty;

            // expiry_date is stored as VARCHAR(50) rather than DATE, so ordering and range
            // comparisons on it are textual. Its index still serves exact-value lookups.
            query = "CREATE TABLE `expirydate` (";
            query += "\t`midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '마스터번호',";
            query += "\t`expiry_date` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '유통기한' COLLATE 'utf8_general_ci',";
            query += "\t`pcode` INT(11) NOT NULL COMMENT '상품코드',";
            query += "\t`ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            query += "\t`scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드',";
            query += "\t`ccode` INT(11) NOT NULL DEFAULT '1' COMMENT '거래처코드',";
            query += "\t`slip_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '전표구분',";
            query += "\t`slip_midx` INT(11) NOT NULL COMMENT '전표마스터번호',";
            query += "\t`slip_seq` INT(11) NOT NULL DEFAULT '0' COMMENT '전표순번',";
            // data_created has no default, so inserts must supply it. data_updated is filled and
            // refreshed by the server.
            query += "   `data_created` DATETIME NOT NULL COMMENT '자료 생성일시',";
            query += "   `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료 수정일시',";
            query += "\tPRIMARY KEY (`midx`) USING BTREE,";
            query += "\tINDEX `idx_expirydate__expiry_date` (`expiry_date`) USING BTREE,";
            query += "\tINDEX `fk_expirydate__pcode` (`pcode`) USING BTREE,";
            query += "\tINDEX `fk_expirydate__ocode` (`ocode`) USING BTREE,";
            query += "\tINDEX `fk_expirydate__scode` (`scode`) USING BTREE,";
            query += "\tCONSTRAINT `fk_expirydate__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            query += "\tCONSTRAINT `fk_expirydate__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            query += "\tCONSTRAINT `fk_expirydate__scode` FOREIGN KEY (`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            query += ")";
            query += "COMMENT='유통기한'";
            query += "COLLATE='utf8_general_ci'";
            query += "ENGINE=InnoDB";

            GVar.Db.ExecuteNonQuerySilent(query);

            return true;
        }
#endregion

#region [ 묶음할인, 행사할인 ]
        /// <summary>
        /// 묶음할인 추가
        /// </summary>
        /// <returns></returns>
        bool DbUpdate_BundleDisCount()
        {
            string query = string.Empty;

            // Bundle discount master. qty and discount_qty are DOUBLE, so fractional quantities
            // are accepted. start_date and end_date may be NULL.
            query = "CREATE TABLE `bundle_discount_m` (";
            query += "\t`midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '마스터번호',";
            query += "\t`qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '원상품수량',";
            query += "\t`discount_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '할인상품수량',";
            query += "\t`price` DOUBLE NOT NULL DEFAULT '0' COMMENT '단가',";
            query += "\t`name` VARCHAR(100) NULL DEFAULT '' COMMENT '할인이름' COLLATE 'utf8_general_ci',";
            query += "\t`start_date` DATE NULL DEFAULT NULL COMMENT '시작날짜',";
            query += "\t`end_date` DATE NULL DEFAULT NULL COMMENT '종료날짜',";
            query += "\tPRIMARY KEY (`midx`) USING BTREE";
            query += ") ";
            query += "COMMENT='묶음할인 마스터' ";
            query += "COLLATE='utf8_general_ci' ";
            query += "ENGINE=InnoDB";

            GVar.Db.ExecuteNonQuerySilent(query);

            // One row per product in a bundle, numbered by seq within a discount. RESTRICT on
            // pcode stops a listed product from being deleted. CASCADE on midx removes these rows
            // together with their master.
            query = "CREATE TABLE `bundle_discount_d` (";
            query += "\t`midx` INT(11) NOT NULL COMMENT '마스터번호',";
            query += "\t`seq` INT(11) NOT NULL DEFAULT '0' COMMENT '순번',";
            query += "\t`pcode` INT(11) NOT NULL COMMENT '상품코드',";
            query += "\t`pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품명' COLLATE 'utf8_general_ci',";
            query += "\t`price` DOUBLE NOT NULL DEFAULT '0' COMMENT '상품가격',";
            query += "\tPRIMARY KEY (`midx`, `seq`) USING BTREE,";
            query += "\tINDEX `fk_bundle_discount_d__pcode` (`pcode`) USING BTREE,";
            query += "\tCONSTRAINT `fk_bundle_discount_d__midx` FOREIGN KEY (`midx`) REFERENCES `bundle_discount_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE,";
            query += "\tCONSTRAINT `fk_bundle_discount_d__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            query += ") ";
            query += "COMMENT='묶음할인 디테일' ";
            query += "COLLATE='utf8_general_ci' ";
            query += "ENGINE=InnoDB";

            GVar.Db.ExecuteNonQuerySilent(query);

            // The master must exist before bonus_event_d, whose foreign key references
            // bonus_event_m(midx).
            query = "";
            query += "CREATE TABLE `bonus_event_m` (";
            query += "\t`midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '마스터번호',";
            query += "\t`name` VARCHAR(100) NULL DEFAULT '' COMMENT '할인이름',";
            query += "\t`qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '행사적용수량',";
            query += "\t`start_date` DATE NULL DEFAULT NULL COMMENT '시작날짜',";
            query += "\t`end_date` DATE NULL DEFAULT NULL COMMENT '종료날짜',";
            query += "\tPRIMARY KEY (`midx`) USING BTREE";
            query += " ) COLLATE='utf8_general_ci' ENGINE=InnoDB CHARSET=utf8 COMMENT='POS 덤증정행사 마스터';";

            GVar.Db.ExecuteNonQuerySilent(query);

            // Per the column comment, type splits an event's products into qualifying items (0)
            // and free items (1). Because type is part of the key, seq can restart for each type:
            // midx 3 can hold both (3,0,1) and (3,1,1).
            query = "CREATE TABLE `bonus_event_d` (";
            query += "\t`midx` INT(11) NOT NULL COMMENT '마스터번호',";
            query += "\t`type` INT(11) NULL DEFAULT '0' COMMENT '0:행사적용상품, 1:증정상품',";
            query += "\t`seq` INT(11) NOT NULL DEFAULT '0' COMMENT '순번',";
            query += "\t`pcode` INT(11) NOT NULL COMMENT '상품코드',";
            query += "\tPRIMARY KEY (`midx`, `type`, `seq`) USING BTREE,";
            query += "\tINDEX `fk_bonus_event_d__pcode` (`pcode`) USING BTREE,";
            query += "\tCONSTRAINT `fk_bonus_event_d__midx` FOREIGN KEY (`midx`) REFERENCES `bonus_event_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE,";
            query += "\tCONSTRAINT `fk_bonus_event_d__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            query += ") ";
            query += "COMMENT='POS 덤증정행사 디테일' ";
            query += "COLLATE='utf8_general_ci' ";
            query += "ENGINE=InnoDB";

            GVar.Db.ExecuteNonQuerySilent(query);

            // Each of the five salehold columns is added by its own statement, so a column that
            // already exists makes only that one ALTER fail. All five are VARCHAR(100) with an
            // empty-string default, so any codes or counts stored in them are held as text.
            query = "ALTER TABLE `salehold` ADD COLUMN `bundle` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '묶음할인_행사명'";
            GVar.Db.ExecuteNonQuerySilent(query);

            query = "ALTER TABLE `salehold` ADD COLUMN `bigo` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '묶음할인_비고'";
            GVar.Db.ExecuteNonQuerySilent(query);

            query = "ALTER TABLE `salehold` ADD COLUMN `bundle_midx` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '묶음할인_행사코드'";
            GVar.Db.ExecuteNonQuerySilent(query);

            query = "ALTER TABLE `salehold` ADD COLUMN `bundle_total` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '묶음할인_행사적용수량'";
            GVar.Db.ExecuteNonQuerySilent(query);

            query = "ALTER TABLE `salehold` ADD COLUMN `bundle_seq` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '묶음할인_적용seq'";
            GVar.Db.ExecuteNonQuerySilent(query);

            // true is returned regardless of how many of the seven statements succeeded.
            return true;
        }
#endregion

        /// <summary>
        /// 배송목록추가
        /// </summary>
        /// <returns></returns>
        bool DbUpdate_Melsavia()
        {
            string query = string.Empty;

            query = "";
            // The three columns are added in one ALTER, so they succeed or fail together. Existing
            // sales get 0 in each.
            query += "ALTER TABLE `sale_m`";
            query += " ADD COLUMN `delprint_yn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '다라상회 주문개발(배송보고서출력여부)',";
            query += " ADD COLUMN `delprint_bundle` INT(11) NOT NULL DEFAULT '0' COMMENT '다라상회 주문개발(배송목록묶음번호)',";
            query += " ADD COLUMN `delprint_order` INT(11) NOT NULL DEFAULT '0' COMMENT '다라상회 주문개발(배송목록순번)'";

            GVar.Db.ExecuteNonQuerySilent(query);

            return true;
        }

        /// <summary>
        /// 박스개수 단가 칼럼 추가
        /// </summary>
        bool DbUpdate_BoxPrice()
        {
            string query = string.Empty;

            // The same box_price column is added to five detail tables, one statement per table. A
            // table that already has the column only makes its own ALTER fail. Existing rows get 0
            // from the default.
            query = "ALTER TABLE `sale_d`";
            query += " ADD COLUMN `box_price` DOUBLE NOT NULL DEFAULT '0' COMMENT '박스단가'";
            GVar.Db.ExecuteNonQuerySilent(query);

            query = "ALTER TABLE `sale_ord_d`";
            query += " ADD COLUMN `box_price` DOUBLE NOT NULL DEFAULT '0' COMMENT '박스단가'";
            GVar.Db.ExecuteNonQuerySilent(query);

            query = "ALTER TABLE `buy_d`";
            query += " ADD COLUMN `box_price` DOUBLE NOT NULL DEFAULT '0' COMMENT '박스단가'";
            GVar.Db.ExecuteNonQuerySilent(query);

            query = "ALTER TABLE `buy_ord_d`";
            query += " ADD COLUMN `box_price` DOUBLE NOT NULL DEFAULT '0' COMMENT '박스단가'";
            GVar.Db.ExecuteNonQuerySilent(query);

            query = "ALTER TABLE `estimate_d`";
            query += " ADD COLUMN `box_price` DOUBLE NOT NULL DEFAULT '0' COMMENT '박스단가'";
            GVar.Db.ExecuteNonQuerySilent(query);

            return true;
        }
    }
}

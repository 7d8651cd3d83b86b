/*
 * Creates the MySQL tables for norm groups and for order collection and sync, then seeds
 * connection options. DbUpdate_NormGroupManage builds a group table and an item table tied to it
 * by a cascading foreign key. DbUpdate_PeldeZoOrder builds the collected-order table, two link
 * tables keyed on existing sales tables, and four option rows. Each statement goes through
 * GVar.Db.ExecuteNonQuerySilent in turn and no result is read, so both methods return true. Tables
 * must be created in this order, because each foreign key needs its referenced table to exist
 * already.
 */
using System.Windows;
using MjLib;

using BCrypt.Net;


namespace J3Main
{
    /// <summary>
    /// 추가기능등록창
    /// </summary>
    public partial class AddonRegisterWindow : Window
    {

 

        #region 규격그룹관리

        /// <summary>
        /// DB구조를 확인하여 변경한다.
        /// </summary>
        private bool DbUpdate_NormGroupManage()
        {
            // Nothing below changes this value, so the method always returns true whether or not
            // the tables were created.
            bool rtnValue = true;
            string SQLTEXT = string.Empty;
            
            // norm_group is created first because the foreign key in norm_group_item refers to it,
            // and InnoDB rejects a reference to a table that does not exist yet.
            SQLTEXT += "CREATE TABLE `norm_group` (";
            SQLTEXT += " `code`          INT(11)      NOT NULL AUTO_INCREMENT COMMENT '고유번호',";
            SQLTEXT += " `group_name`    VARCHAR(100) NOT NULL DEFAULT ''     COMMENT '규격그룹명',";
            // data_created has no default, so every insert must supply it, while data_updated is
            // refreshed by MySQL on each row update.
            SQLTEXT += " `data_created`  DATETIME     NOT NULL                COMMENT '자료등록일시',";
            SQLTEXT += " `data_creator`  INT          NOT NULL DEFAULT '0'    COMMENT '자료등록자',";
            SQLTEXT += " `data_updated`  TIMESTAMP    NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            SQLTEXT += " `data_updater`  INT          NOT NULL DEFAULT '0'    COMMENT '자료수정자',";
            SQLTEXT += " PRIMARY KEY (`code`)";
            SQLTEXT += " ) ENGINE=InnoDB CHARSET=utf8 COLLATE=utf8_general_ci COMMENT='규격그룹'";
            // This is a plain CREATE TABLE with no IF NOT EXISTS, so MySQL refuses it when the
            // table already exists; the call's outcome is not checked here.
            GVar.Db.ExecuteNonQuerySilent(SQLTEXT);


            // The text is reset because the following += lines would otherwise append the second
            // statement to the first.
            SQLTEXT  = string.Empty;
            SQLTEXT += "CREATE TABLE `norm_group_item` (";
            SQLTEXT += " `code`          INT(11)      NOT NULL AUTO_INCREMENT COMMENT '고유번호',";
            SQLTEXT += " `ngcode`        INT(11)      NOT NULL                COMMENT '규격그룹 고유번호',";
            // seq orders the items within a group; no unique key covers (ngcode, seq), so
            // duplicate positions are not prevented by the schema.
            SQLTEXT += " `seq`           INT(11)      NOT NULL                COMMENT '순서',";
            SQLTEXT += " `item_name`     VARCHAR(30)  NOT NULL DEFAULT ''     COMMENT '규격명',";
            SQLTEXT += " `data_created`  DATETIME     NOT NULL                COMMENT '자료등록일시',";
            SQLTEXT += " `data_creator`  INT          NOT NULL DEFAULT '0'    COMMENT '자료등록자',";
            SQLTEXT += " `data_updated`  TIMESTAMP    NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            SQLTEXT += " `data_updater`  INT          NOT NULL DEFAULT '0'    COMMENT '자료수정자',";
            SQLTEXT += " PRIMARY KEY (`code`),";
            SQLTEXT += " INDEX `idx_norm_group_item__ngcode` (`ngcode`),";
            // Deleting or renumbering a group in norm_group removes or renumbers its items through
            // the cascade.
            SQLTEXT += " CONSTRAINT `fk_norm_group_item__ngcode` FOREIGN KEY (`ngcode`) REFERENCES `norm_group` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            SQLTEXT += " ) ENGINE=InnoDB CHARSET=utf8 COLLATE=utf8_general_ci COMMENT='규격그룹 아이템'";
            GVar.Db.ExecuteNonQuerySilent(SQLTEXT);
            return rtnValue;
        }

        #endregion

        private bool DbUpdate_PeldeZoOrder ()
        {

            string SQLTEXTDEFINE = string.Empty;

            // Order dates and creation stamps from the source are kept as VARCHAR text, not
            // DATETIME. APPLY_YN and CANCEL_YN are 0/1 flags that start at 0, and the five indexes
            // support lookups by date, product, shop, slip number and division code.
            SQLTEXTDEFINE = "CREATE TABLE `peldezo_order` ("
            + " `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '마스터번호',"
            + " `HD_SHOP_CD` VARCHAR(4) NOT NULL COMMENT '구분코드',"
            + " `ORA_SLIP_NO` VARCHAR(12) NOT NULL COMMENT '주문전표번호',"
            + " `OUT_EX_DATE` VARCHAR(8) NOT NULL COMMENT '주문일자',"
            + " `PROD_CD` VARCHAR(10) NOT NULL COMMENT '상품코드',"
            + " `SHOP_CD` VARCHAR(7) NOT NULL COMMENT '매장코드',"
            + " `FILTER_CD` VARCHAR(10) NOT NULL COMMENT '필터코드',"
            + " `SHOP_NM` VARCHAR(50) NULL DEFAULT NULL COMMENT '매장명',"
            + " `ORD_QTY` INT(11) NOT NULL COMMENT '주문수량',"
            + " `ORA_INS_DT` VARCHAR(20) NOT NULL COMMENT '실제주문 생성일자',"
            + " `INS_ID` VARCHAR(30) NULL DEFAULT NULL COMMENT '생성자',"
            + " `INS_DT` DATETIME NOT NULL COMMENT '생성일자',"
            + " `UPD_ID` VARCHAR(30) NULL DEFAULT NULL COMMENT '수정일',"
            + " `UPD_DT` DATETIME NOT NULL COMMENT '수정일자',"
            + " `RM` VARCHAR(4000) NULL DEFAULT NULL COMMENT '비고',"
            + " `APPLY_YN` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '출하여부(0:미출하, 1:출하)',"
            + " `SLIP_NO` VARCHAR(12) NULL DEFAULT NULL COMMENT '출하전표번호(타이어뱅크에서입력)',"
            + " `CANCEL_YN` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '취소여부(0:미취소, 1:취소처리)',"

            + " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',"
            + " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',"
            + " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',"
            + " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',"

            + " PRIMARY KEY(`midx`),"
            + " INDEX `idx_peldezo_order__OUT_EX_DATE` (`OUT_EX_DATE`),"
            + " INDEX `idx_peldezo_order__PROD_CD` (`PROD_CD`),"
            + " INDEX `idx_peldezo_order__SHOP_CD` (`SHOP_CD`),"
            + " INDEX `idx_peldezo_order__ORA_SLIP_NO` (`ORA_SLIP_NO`),"
            + " INDEX `idx_peldezo_order__HD_SHOP_CD` (`HD_SHOP_CD`)"
            + " )"
            + " COMMENT = '타이어뱅크 주문수집'"
            + " COLLATE = 'utf8_general_ci'"
            + " ENGINE = INNODB";


            GVar.Db.ExecuteNonQuerySilent(SQLTEXTDEFINE);

            // sale_ord_d must already exist for this foreign key to be accepted. Because the
            // primary key spans midx, seq and midx_tire, one order line can link to several
            // collected orders. For example, (10, 1, 5) and (10, 1, 6) can both be stored.
            // midx_tire itself has no foreign key to peldezo_order.
            SQLTEXTDEFINE = "CREATE TABLE `peldezo_sync_sale_ord` ("
            + " `midx` INT(11) NOT NULL COMMENT '주문 마스터번호',"
            + " `seq` INT(11) NOT NULL COMMENT '주문 디테일순번',"
            + " `midx_tire` INT(11) NOT NULL COMMENT '타이어뱅크주문수집KEY',"

            + " `ORA_SLIP_NO` VARCHAR(12) NOT NULL COMMENT '주문전표번호',"

            + " PRIMARY KEY(`midx`, `seq`, `midx_tire`),"
            + " INDEX `idx_peldezo_sync_sale_ord__ORA_SLIP_NO` (`ORA_SLIP_NO`),"
            + " CONSTRAINT `fk_peldezo_sync_sale_ord__midx_seq` FOREIGN KEY(`midx`, `seq`) REFERENCES `sale_ord_d` (`midx`, `seq`)"
            + " ON UPDATE CASCADE ON DELETE CASCADE"
            + " )"
            + " COMMENT = '주문 타이어뱅크 동기화'"
            + " COLLATE = 'utf8_general_ci'"
            + " ENGINE = INNODB";

            GVar.Db.ExecuteNonQuerySilent(SQLTEXTDEFINE);


            // Same layout as peldezo_sync_sale_ord, but it links to sales lines in sale_d.
            // Deleting a sales line removes its links through the cascade.
            SQLTEXTDEFINE = "CREATE TABLE `peldezo_sync_sale` ("
            + " `midx` INT(11) NOT NULL COMMENT '주문 마스터번호',"
            + " `seq` INT(11) NOT NULL COMMENT '주문 디테일순번',"
            + " `midx_tire` INT(11) NOT NULL COMMENT '타이어뱅크주문수집KEY',"

            + " `ORA_SLIP_NO` VARCHAR(12) NOT NULL COMMENT '주문전표번호',"

            + " PRIMARY KEY(`midx`, `seq`, `midx_tire`),"
            + " INDEX `idx_peldezo_sync_sale__ORA_SLIP_NO` (`ORA_SLIP_NO`),"
            + " CONSTRAINT `fk_peldezo_sync_sale__midx_seq` FOREIGN KEY(`midx`, `seq`) REFERENCES `sale_d` (`midx`, `seq`)"
            + " ON UPDATE CASCADE ON DELETE CASCADE"
            + " )"
            + " COMMENT = '매출 타이어뱅크 동기화'"
            + " COLLATE = 'utf8_general_ci'"
            + " ENGINE = INNODB";

            GVar.Db.ExecuteNonQuerySilent(SQLTEXTDEFINE);

            // The next four rows store the connection settings for the order source as name/value
            // pairs in options: host address, account, database name and password. They are
            // inserted on every run of this method.
            string insert_text = "INSERT INTO `options` (`optname`, `optvalue`) VALUES('타이어뱅크IP', '203.0.113.10')";
            GVar.Db.ExecuteNonQuerySilent(insert_text);
            insert_text = "INSERT INTO `options` (`optname`, `optvalue`) VALUES('타이어뱅크ID', 'dbuser')";
            GVar.Db.ExecuteNonQuerySilent(insert_text);
            insert_text = "INSERT INTO `options` (`optname`, `optvalue`) VALUES('타이어뱅크DB명', 'filter')";
            GVar.Db.ExecuteNonQuerySilent(insert_text);
            insert_text = "INSERT INTO `options` (`optname`, `optvalue`) VALUES('타이어뱅크PASS', 'YOUR_PASSWORD')";
            GVar.Db.ExecuteNonQuerySilent(insert_text);





            // The method returns true regardless of whether any statement above succeeded.
            return true;
        }

    }
}

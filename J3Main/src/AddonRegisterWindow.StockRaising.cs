/*
 * Adds livestock-tracking storage to the database by creating two InnoDB tables in order. The
 * first is a master table holding a current quantity and tracking number per product, storehouse
 * and office. The second is a detail table of movement rows, each tied to a master row and to the
 * slip that caused it. The detail table must be created second because its foreign key refers to
 * the master table's midx column. Both statements run through GVar.Db.ExecuteNonQuerySilent, and
 * the method returns true without inspecting either call.
 */
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjLib.DB;

namespace J3Main
{
    /// <summary>
    /// AddonRegisterWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AddonRegisterWindow : Window
    {

        // 20200926 : 축산이력 추가로 인한 축산이력 테이블 생성
        private bool DbUpdate_Stockraising()
        {
            string strQuery = "";

            // Every appended fragment ends with a comma except the last column or constraint, so
            // the closing parenthesis can follow directly; a new column or constraint must keep
            // that comma pattern.
            strQuery = "CREATE TABLE `stock_raising_m` (";
            strQuery += "\t`midx` INT(11) NOT NULL AUTO_INCREMENT,";
            strQuery += "\t`pcode` INT(11) NOT NULL COMMENT '상품코드',";
            strQuery += "\t`scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드',";
            strQuery += "\t`ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장 코드',";
            strQuery += "\t`total` DOUBLE NOT NULL DEFAULT '0' COMMENT '현재 수량',";
            strQuery += "\t`stockno` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '이력번호' COLLATE 'utf8_general_ci',";
            // The stockno index supports lookups by tracking number, and each fk_ index backs the
            // foreign key on the same column.
            strQuery += "\tPRIMARY KEY (`midx`) USING BTREE,";
            strQuery += "\tINDEX `idx_stockraising_m__stockno` (`stockno`) USING BTREE,";
            strQuery += "\tINDEX `fk_stockraising_m__pcode` (`pcode`) USING BTREE,";
            strQuery += "\tINDEX `fk_stockraising_m__ocode` (`ocode`) USING BTREE,";
            strQuery += "\tINDEX `fk_stockraising_m__scode` (`scode`) USING BTREE,";
            // ON DELETE RESTRICT blocks deleting an office, product or storehouse while a master
            // row still points at it, and ON UPDATE CASCADE carries a changed code into these
            // rows.
            strQuery += "\tCONSTRAINT `fk_stockraising_m__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            strQuery += "\tCONSTRAINT `fk_stockraising_m__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            strQuery += "\tCONSTRAINT `fk_stockraising_m__scode` FOREIGN KEY (`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            strQuery += ")";
            // Collation and engine are set for the whole table; InnoDB is the MySQL engine that
            // enforces the foreign keys above.
            strQuery += " COLLATE='utf8_general_ci'";
            strQuery += " ENGINE=InnoDB";

            // Runs the master statement before the detail one, since the detail table's foreign
            // key needs stock_raising_m to exist.
            GVar.Db.ExecuteNonQuerySilent(strQuery);


            // Reuses the same string variable to build the detail table, one row per stock
            // movement.
            strQuery = " CREATE TABLE `stock_raising_d` (";
            strQuery += "\t`midx` INT(11) NOT NULL AUTO_INCREMENT,";
            strQuery += "\t`seq` INT(11) NOT NULL COMMENT '축산이력 처리순번',";
            strQuery += "\t`scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드',";
            strQuery += "\t`ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            strQuery += "\t`qnt` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
            strQuery += "\t`ccode` INT(11) NOT NULL DEFAULT '-1' COMMENT '거래처코드',";
            strQuery += "\t`type` INT(11) NOT NULL DEFAULT '1' COMMENT '0:입고, 1:출고',";
            strQuery += "\t`stype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '생성화면 구분',";
            strQuery += "\t`slip_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '전표구분{0:임의생성, 1:기초재고, 2:매입, 3:재고조정입고, 4:생산입고, 5:매출반품, 12:매출, 13:재고조정출고, 14:생산출고, 15:매입반품, 16:폐기(추후예정), 20:창고이동, 21:A/S}',";
            strQuery += "\t`slip_midx` INT(11) NOT NULL COMMENT '전표마스터번호',";
            strQuery += "\t`slip_seq` INT(11) NOT NULL DEFAULT '0' COMMENT '전표순번',";
            strQuery += "\t`dealdate` DATE NOT NULL COMMENT '거래일자',";
            strQuery += "\t`data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            strQuery += "\t`data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            strQuery += "\t`del` INT(11) NOT NULL DEFAULT '0' COMMENT '삭제한 자료 ( 0 : 삭제 안함, 1: 삭제함)',";
            // The composite key lets several rows share one midx, told apart by seq, for example
            // midx 7 with seq 1 and seq 2.
            strQuery += "\tPRIMARY KEY (`midx`, `seq`) USING BTREE,";
            strQuery += "\tINDEX `idx_stock_raising_d__slip_midx` (`slip_midx`) USING BTREE,";
            strQuery += "\tINDEX `idx_stock_raising_d__slip_seq` (`slip_seq`) USING BTREE,";
            strQuery += "\tINDEX `fk_stock_raising_d__ocode` (`ocode`) USING BTREE,";
            strQuery += "\tINDEX `fk_stock_raising_d__scode` (`scode`) USING BTREE,";
            // Deleting a master row removes all of its detail rows through this cascade.
            strQuery += "\tCONSTRAINT `fk_stock_raising_d__midx` FOREIGN KEY (`midx`) REFERENCES `stock_raising_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE,";
            strQuery += "\tCONSTRAINT `fk_stock_raising_d__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            strQuery += "\tCONSTRAINT `fk_stock_raising_d__scode` FOREIGN KEY (`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            strQuery += " )";
            strQuery += " COLLATE='utf8_general_ci'";
            strQuery += " ENGINE=InnoDB";

            GVar.Db.ExecuteNonQuerySilent(strQuery);


            // Returns true whatever the two statements did.
            return true;
        }

    }
}

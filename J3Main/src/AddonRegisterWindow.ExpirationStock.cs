/*
 * Adds expiration-date tracking to the database schema by running a fixed sequence of DDL
 * statements through GVar.Db, one per table, and then judging success by which tables and columns
 * now exist. The expriation_stock table holds stock receipts per product, date, office and
 * storehouse, with first and current quantities. The purchase, sale, stock-move and production
 * detail tables point to it through expriation_midx, so it has to be created before them.
 * GVar.ConfigDB.AddonWms adds rack columns, indexes and keys to it, and GVar.ConfigDB.AddonJejoPro
 * adds the production tables.
 */
using MjLib.DB;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    /// <summary>
    /// AddonRegisterWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AddonRegisterWindow : Window
    {
        /// <summary>
        /// Returns true only when every object it expects, including the production ones when
        /// AddonJejoPro is set, is present afterwards; otherwise it shows a message and returns
        /// false. The statement order follows the foreign keys, since a table must exist before
        /// another references it.
        /// </summary>
        private bool DbUpdate_Expriation()
        {
            string sql = string.Empty;

            // The three product columns go in one ALTER. expriation_type picks between an
            // expiration date (0) and a manufacture date (1), and expriation_day holds an allowed
            // period as a DOUBLE.
            sql = "ALTER TABLE `product_m`";
            sql += " ADD COLUMN `expriation_yn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '소비기한관리상품여부(0:관리안함, 1:관리함)',";
            sql += " ADD COLUMN `expriation_type` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '소비기한타입(0:소비기한, 1:제조일자)',";
            sql += " ADD COLUMN `expriation_day` DOUBLE NOT NULL DEFAULT '0' COMMENT '소비기한적정기한'";

            GVar.Db.ExecuteNonQuerySilent(sql);

            // The CREATE TABLE is assembled piece by piece because the WMS branches below insert
            // columns, indexes and constraints into the middle of the column list.
            sql = "CREATE TABLE `expriation_stock` (";
            sql += " `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '마스터번호',";
            sql += " `dealdate` DATE NOT NULL COMMENT '입고일자',";
            sql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            sql += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            sql += " `scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드',";

            // Each WMS fragment ends with a comma, like its neighbours, because more column
            // definitions always follow it.
            if (GVar.ConfigDB.AddonWms)
            {
                sql += " `rcode` INT(11) NOT NULL DEFAULT '0' COMMENT 'WMS랙코드',";
                sql += " `rccode` INT(11) NOT NULL DEFAULT '0' COMMENT 'WMS랙케이스코드',";
            }

            // This column is nullable here, unlike in the sale and production detail tables below,
            // where the date is NOT NULL.
            sql += " `expriation_date` DATE NULL DEFAULT NULL COMMENT '소비기한/제조일자',";
            sql += " `f_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '최초입고수량',";
            // c_qty starts at the same default as f_qty; later changes to it are left to callers.
            sql += " `c_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '현수량',";
            // in_type records where the receipt came from, for example 0 for opening stock, 1 for
            // a purchase and 2 for a warehouse transfer.
            sql += " `in_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '입고구분[0:기초, 1:매입, 2:창고이동...]',";
            // Both link keys default to an empty string rather than NULL, so rows with no source
            // document still satisfy NOT NULL.
            sql += " `link_key_mast` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '입고key_mast(툭정자료는 없음)',";
            sql += " `link_key_det` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '입고key_det(특정자료는 없음)',";
            sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sql += " PRIMARY KEY(`midx`),";
            sql += " INDEX `fk_expriation_stock__ocode` (`ocode`),";
            sql += " INDEX `fk_expriation_stock__pcode` (`pcode`),";
            sql += " INDEX `fk_expriation_stock__scode` (`scode`),";

            if (GVar.ConfigDB.AddonWms)
            {
                sql += " INDEX `fk_expriation_stock__rcode` (`rcode`),";
                sql += " INDEX `fk_expriation_stock__rccode` (`rccode`),";
            }

            sql += " INDEX `idx_expriation_stock__dealdate` (`dealdate`),";
            sql += " INDEX `idx_expriation_stock__expriation_date` (`expriation_date`),";
            sql += " INDEX `idx_expriation_stock__link_key_mast` (`link_key_mast`),";
            sql += " INDEX `idx_expriation_stock__link_key_det` (`link_key_det`),";
            // RESTRICT on delete means an office or product cannot be removed while receipt rows
            // reference it.
            sql += " CONSTRAINT `fk_expriation_stock__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sql += " CONSTRAINT `fk_expriation_stock__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";

            // When WMS is off, the rack foreign keys are left out along with their columns, so no
            // reference to wms_rack or wms_rack_case is made.
            if (GVar.ConfigDB.AddonWms)
            {
                sql += " CONSTRAINT `fk_expriation_stock__rccode` FOREIGN KEY(`rccode`) REFERENCES `wms_rack_case` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
                sql += " CONSTRAINT `fk_expriation_stock__rcode` FOREIGN KEY(`rcode`) REFERENCES `wms_rack` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            }

            // The storehouse constraint is placed last because it is the only fragment without a
            // trailing comma. Keeping it last lets the optional WMS constraints above slot in
            // without breaking the list.
            sql += " CONSTRAINT `fk_expriation_stock__scode` FOREIGN KEY(`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            sql += " )";
            sql += " COMMENT = '[소비기한]제품 입고내역'";
            sql += " COLLATE = 'utf8_general_ci'";
            sql += " ENGINE = INNODB";

            GVar.Db.ExecuteNonQuerySilent(sql);

            // This ALTER references expriation_stock, so it must run after that table is created.
            // Otherwise the foreign key in this statement fails.
            sql = "ALTER TABLE `buy_d`";
            sql += " ADD COLUMN `expriation_date` DATE NULL DEFAULT NULL COMMENT '소비기한',";
            sql += " ADD COLUMN `expriation_midx` INT(11) NULL DEFAULT NULL COMMENT '소비기한입고KEY',";
            sql += " ADD CONSTRAINT `fk_buy_d__expriation_midx` FOREIGN KEY(`expriation_midx`) REFERENCES `expriation_stock` (`midx`) ON UPDATE CASCADE ON DELETE RESTRICT";

            GVar.Db.ExecuteNonQuerySilent(sql);

            // Unlike buy_d, sale_d gets only the date column here; links from sale lines to
            // receipts live in sale_d_expriation.
            sql = "ALTER TABLE `sale_d` ADD COLUMN `expriation_date` DATE NULL DEFAULT NULL COMMENT '소비기한'";

            GVar.Db.ExecuteNonQuerySilent(sql);

            sql = "CREATE TABLE `sale_d_expriation` (";
            sql += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
            sql += " `seq` INT(11) NOT NULL COMMENT '디테일순번',";
            sql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            sql += " `expriation_seq` INT(11) NOT NULL DEFAULT '0' COMMENT '소비기한 순번',";
            sql += " `expriation_date` DATE NOT NULL COMMENT '소비기한/제조일자',";
            sql += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
            sql += " `expriation_midx` INT(11) NULL DEFAULT NULL COMMENT '소비기한입고KEY',";
            sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            // expriation_seq is part of the key so one sale line (midx, seq) can draw its quantity
            // from several expiration dates. For example, a line selling 10 could be stored as
            // rows with seq 0 and seq 1 holding 6 and 4.
            sql += " PRIMARY KEY(`midx`, `seq`, `pcode`, `expriation_seq`),";
            sql += " INDEX `fk_sale_d_expriation__pcode` (`pcode`),";
            sql += " INDEX `fk_sale_d_expriation__udi_midx` (`expriation_midx`),";
            // Deleting a sale line removes its expiration split rows with it, and deleting a
            // receipt in expriation_stock does the same through the constraint below.
            sql += " CONSTRAINT `fk_sale_d_expriation__midx_seq` FOREIGN KEY(`midx`, `seq`) REFERENCES `sale_d` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sql += " CONSTRAINT `fk_sale_d_expriation__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sql += " CONSTRAINT `fk_sale_d_expriation__expriation_midx` FOREIGN KEY(`expriation_midx`) REFERENCES `expriation_stock` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE";
            sql += " )";
            sql += " COMMENT = '[소비기한]제품 매출내역'";
            sql += " COLLATE = 'utf8_general_ci'";
            sql += " ENGINE = INNODB";

            GVar.Db.ExecuteNonQuerySilent(sql);

            // The structure is like sale_d_expriation, but a move has no detail sequence, so rows
            // are keyed by move master, product and expriation_seq.
            sql = "CREATE TABLE `stock_move_expriation` (";
            sql += " `midx` INT(11) NOT NULL COMMENT '재고이동마스터',";
            sql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            sql += " `expriation_seq` INT(11) NOT NULL DEFAULT '0' COMMENT '소비기한순번',";
            sql += " `expriation_date` DATE NULL DEFAULT NULL COMMENT '소비기한/제조일자',";
            sql += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
            sql += " `expriation_midx` INT(11) NULL DEFAULT NULL COMMENT '소비기한입고KEY',";
            sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sql += " PRIMARY KEY(`midx`, `pcode`, `expriation_seq`),";
            sql += " INDEX `fk_stock_move_expriation__pcode` (`pcode`),";
            sql += " INDEX `fk_stock_move_expriation_midx` (`expriation_midx`),";
            // The move master is referenced through stock_move.nidx, and deleting a move deletes
            // its expiration rows.
            sql += " CONSTRAINT `fk_stock_move_expriation__midx` FOREIGN KEY(`midx`) REFERENCES `stock_move` (`nidx`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sql += " CONSTRAINT `fk_stock_move_expriation__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sql += " CONSTRAINT `fk_stock_move_expriation__expriation_midx` FOREIGN KEY(`expriation_midx`) REFERENCES `expriation_stock` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE";
            sql += " )";
            sql += " COMMENT = '[소비기한]제품 창고이동내역'";
            sql += " COLLATE = 'utf8_general_ci'";
            sql += " ENGINE = InnoDB";

            GVar.Db.ExecuteNonQuerySilent(sql);

            // The production tables are added only with AddonJejoPro, and the success check below
            // only requires them in that case.
            if (GVar.ConfigDB.AddonJejoPro)
            {
                sql = "ALTER TABLE `makelist_m`";
                sql += " ADD COLUMN `expriation_date` DATE NULL DEFAULT NULL COMMENT '소비기한',";
                sql += " ADD COLUMN `expriation_midx` INT(11) NULL DEFAULT NULL COMMENT '소비기한입고KEY'";

                GVar.Db.ExecuteNonQuerySilent(sql);

                // Same layout as sale_d_expriation, but keyed to makelist_d lines. It records the
                // raw-material quantities issued per expiration date.
                sql = "CREATE TABLE `makelist_d_expriation` (";
                sql += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
                sql += " `seq` INT(11) NOT NULL COMMENT '디테일순번',";
                sql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
                sql += " `expriation_seq` INT(11) NOT NULL DEFAULT '0' COMMENT '소비기한 순번',";
                sql += " `expriation_date` DATE NOT NULL COMMENT '소비기한/제조일자',";
                sql += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
                sql += " `expriation_midx` INT(11) NULL DEFAULT NULL COMMENT '소비기한입고KEY',";
                sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                sql += " PRIMARY KEY(`midx`, `seq`, `pcode`, `expriation_seq`),";
                sql += " INDEX `fk_makelist_d_expriation__pcode` (`pcode`),";
                sql += " INDEX `fk_makelist_d_expriation__udi_midx` (`expriation_midx`),";
                sql += " CONSTRAINT `fk_makelist_d_expriation__midx_seq` FOREIGN KEY(`midx`, `seq`) REFERENCES `makelist_d` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE CASCADE,";
                sql += " CONSTRAINT `fk_makelist_d_expriation__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
                sql += " CONSTRAINT `fk_makelist_d_expriation__expriation_midx` FOREIGN KEY(`expriation_midx`) REFERENCES `expriation_stock` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE";
                sql += " )";
                sql += " COMMENT = '[소비기한]생산 원재료 불출내역'";
                sql += " COLLATE = 'utf8_general_ci'";
                sql += " ENGINE = INNODB";

                GVar.Db.ExecuteNonQuerySilent(sql);
            }

            // A statement that fails because an earlier run already applied it is harmless, so the
            // result is judged by what exists now. Each ALTER above applies all its columns or none.
            if (!GVar.Db.IsExistColumn("product_m", "expriation_day")
                || !GVar.Db.IsExistTable("expriation_stock")
                || !GVar.Db.IsExistColumn("buy_d", "expriation_midx")
                || !GVar.Db.IsExistColumn("sale_d", "expriation_date")
                || !GVar.Db.IsExistTable("sale_d_expriation")
                || !GVar.Db.IsExistTable("stock_move_expriation")
                || (GVar.ConfigDB.AddonJejoPro && (!GVar.Db.IsExistColumn("makelist_m", "expriation_midx") || !GVar.Db.IsExistTable("makelist_d_expriation"))))
            {
                // The message tells the user that creating the expiration database failed and that
                // the add-on registration number will not be saved.
                MessageBox.Show("소비기한관리 DB 생성에 실패했습니다.\n\n추가기능 등록번호는 저장하지 않습니다.", J3Main.Properties.Resources.Str01055);
                return false;
            }

            // Reached only when the existence check finds every expected table and column.
            return true;
        }
    }
}

/*
 * Adds a rack and rack-case layer to the existing stock and trade tables, builds new tables for
 * racks, pallets, receiving checks, picking, packing and order requests, and then registers the
 * matching screens. Everything runs inside DbUpdate_WmsManage, which refills one sSql string per
 * block and hands it to GVar.Db.ExecuteNonQuerySilent, working from top to bottom. Each of the
 * category, rack, case and pallet tables gets a code-0 '(미지정)' row, and the new rack, case and
 * pallet columns default to that row. Those seeds must therefore land before any table or ALTER
 * that references them. The makelist tables are altered only when GVar.ConfigDB.AddonJejoPro is
 * set.
 */
using System.Windows;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json;
using System.Linq.Expressions;
using System.Threading;
using System.Net.Http;
using System.Web;
using System.Xaml;
using System.Runtime.Caching;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using System.Windows.Threading;

using Timer = System.Threading.Timer;
using System.IO.Compression;
using ICSharpCode.SharpZipLib.Zip;
using System.Speech.Synthesis;

namespace J3Main
{
    /// <summary>
    /// AddonRegisterWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AddonRegisterWindow : Window
    {
        #region WmsManage

        /// <summary>
        /// Applies the WMS schema to the existing database: creates the rack, pallet, check,
        /// picking and request tables, adds rack columns to stock and trade tables, then registers
        /// the WMS screens. The blocks run in foreign-key order. A block moved ahead of a table it
        /// references makes that statement fail.
        /// </summary>
        private bool DbUpdate_WmsManage()
        {
            // sSql is the method's only local state. Each block starts it with a plain assignment
            // and grows it with +=, so a block that began with += would send the previous block's
            // text joined to its own. Every fragment supplies its own leading space. Each column
            // or key line ends in a comma, except the last one before the closing parenthesis.
            string sSql = "";

            #region wms_rack_category1
            // The three category tables are created before wms_rack, whose foreign keys reference
            // them. CREATE TABLE has no IF NOT EXISTS, so on a database that already has this
            // table, both this statement and the seed insert below (duplicate key 0) fail.
            sSql = "CREATE TABLE `wms_rack_category1` (";
            // code has neither a default nor AUTO_INCREMENT, so every insert into a category table
            // must name its code. The seed below supplies 0, and later categories get whatever
            // explicit code the inserting code picks.
            sSql += " `code` INT(11) NOT NULL COMMENT '코드',";
            sSql += " `name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '분류명',";
            // The three barcode columns default to the empty string, so a category saved without
            // barcodes stores '' rather than NULL. No unique index is placed on any of them.
            sSql += " `rc_bcode1` VARCHAR(50) NOT NULL DEFAULT '' COMMENT 'rack 카테고리1 바코드1',";
            sSql += " `rc_bcode2` VARCHAR(50) NOT NULL DEFAULT '' COMMENT 'rack 카테고리1 바코드2',";
            sSql += " `rc_bcode3` VARCHAR(50) NOT NULL DEFAULT '' COMMENT 'rack 카테고리1 바코드3',";
            sSql += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            // data_created has no default, so every insert must supply it, which is why each seed
            // row passes NOW(). data_updated is set by MySQL on insert and on every change.
            sSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sSql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sSql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sSql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            // PRIMARY KEY is the last item before the closing parenthesis, so unlike the column
            // lines it has no trailing comma. Adding another index after it means adding that
            // comma here.
            sSql += " PRIMARY KEY(`code`)";
            sSql += " )";
            sSql += " COMMENT = 'wms_rack분류1'";
            // CHARSET names utf8 without a COLLATE clause, so MySQL gives the table utf8's default
            // collation, utf8_general_ci. The options after the closing parenthesis may appear in
            // any order.
            sSql += " CHARSET = utf8";
            sSql += " ENGINE = InnoDB";
            // The return value is not used; nothing here checks whether a statement succeeded
            // before running the next one.
            GVar.Db.ExecuteNonQuerySilent(sSql);
            // Code 0 is the unassigned row that every rack column defaulting to 0 points at. The
            // code column has no AUTO_INCREMENT, so 0 is stored literally. With AUTO_INCREMENT,
            // MySQL replaces an inserted 0 with the next sequence value unless
            // NO_AUTO_VALUE_ON_ZERO is set, and the defaults would then find no parent.
            sSql = "INSERT INTO `wms_rack_category1` (`code`, `name`, `data_created`) VALUES(0, '(미지정)', NOW())";
            GVar.Db.ExecuteNonQuerySilent(sSql);
            #endregion

            #region wms_rack_category2
            // Category 2 repeats the category 1 layout column for column; only the table name, its
            // comment and the barcode column comments differ. Its own code-0 row must exist before
            // rack 0 is seeded, because rack_cate2_code defaults to 0.
            sSql = "CREATE TABLE `wms_rack_category2` (";
            sSql += " `code` INT(11) NOT NULL COMMENT '코드',";
            sSql += " `name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '분류명',";
            sSql += " `rc_bcode1` VARCHAR(50) NOT NULL DEFAULT '' COMMENT 'rack 카테고리2 바코드1',";
            sSql += " `rc_bcode2` VARCHAR(50) NOT NULL DEFAULT '' COMMENT 'rack 카테고리2 바코드2',";
            sSql += " `rc_bcode3` VARCHAR(50) NOT NULL DEFAULT '' COMMENT 'rack 카테고리2 바코드3',";
            sSql += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sSql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sSql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sSql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sSql += " PRIMARY KEY(`code`)";
            sSql += " )";
            sSql += " COMMENT = 'wms_rack분류2'";
            sSql += " CHARSET = utf8";
            sSql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(sSql);
            sSql = "INSERT INTO `wms_rack_category2` (`code`, `name`, `data_created`) VALUES(0, '(미지정)', NOW())";
            GVar.Db.ExecuteNonQuerySilent(sSql);
            #endregion

            #region wms_rack_category3
            // Category 3 is the last of the three category parents of wms_rack. If this CREATE or
            // the seed after it does not apply, the rack 0 insert further down fails on
            // fk_wms_rack_cate3.
            sSql = "CREATE TABLE `wms_rack_category3` (";
            sSql += " `code` INT(11) NOT NULL COMMENT '코드',";
            sSql += " `name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '분류명',";
            sSql += " `rc_bcode1` VARCHAR(50) NOT NULL DEFAULT '' COMMENT 'rack 카테고리3 바코드1',";
            sSql += " `rc_bcode2` VARCHAR(50) NOT NULL DEFAULT '' COMMENT 'rack 카테고리3 바코드2',";
            sSql += " `rc_bcode3` VARCHAR(50) NOT NULL DEFAULT '' COMMENT 'rack 카테고리3 바코드3',";
            sSql += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sSql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sSql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sSql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sSql += " PRIMARY KEY(`code`)";
            sSql += " )";
            sSql += " COMMENT = 'wms_rack분류3'";
            sSql += " CHARSET = utf8";
            sSql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(sSql);
            sSql = "INSERT INTO `wms_rack_category3` (`code`, `name`, `data_created`) VALUES(0, '(미지정)', NOW())";
            GVar.Db.ExecuteNonQuerySilent(sSql);
            #endregion

            #region wms_rack
            // scode defaults to 1, so a rack saved without a storehouse is bound to storehouse 1,
            // which must exist.
            sSql = "CREATE TABLE `wms_rack` (";
            // Rack codes also have no AUTO_INCREMENT: the rack 0 seed below depends on that, and
            // every later rack needs an explicit code from the inserting code.
            sSql += " `code` INT(11) NOT NULL COMMENT '코드',";
            sSql += " `scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드',";
            sSql += " `name` VARCHAR(70) NOT NULL DEFAULT '' COMMENT 'rack명',";
            sSql += " `r_bcode1` VARCHAR(50) NOT NULL DEFAULT '' COMMENT 'rack바코드1',";
            sSql += " `r_bcode2` VARCHAR(50) NOT NULL DEFAULT '' COMMENT 'rack바코드2',";
            sSql += " `r_bcode3` VARCHAR(50) NOT NULL DEFAULT '' COMMENT 'rack바코드3',";
            // The three category codes are checked independently. A rack may point at category-1
            // row 4 and leave categories 2 and 3 on the unassigned 0; each key looks only at its
            // own table.
            sSql += " `rack_cate1_code` INT(11) NOT NULL DEFAULT '0' COMMENT 'rack 분류1 코드',";
            sSql += " `rack_cate2_code` INT(11) NOT NULL DEFAULT '0' COMMENT 'rack 분류2 코드',";
            sSql += " `rack_cate3_code` INT(11) NOT NULL DEFAULT '0' COMMENT 'rack 분류3 코드',";
            // hidden is a plain flag that defaults to 0. Setting it changes no foreign key, so a
            // hidden rack still blocks deletion of the storehouse and categories it references.
            sSql += " `hidden` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '자료종결',";
            sSql += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sSql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sSql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sSql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sSql += " PRIMARY KEY(`code`),";
            // Each foreign key gets an explicitly named index of the same name. InnoDB needs an
            // index on the referencing column and would otherwise create one itself. Naming them
            // here keeps index and constraint names predictable for later ALTER statements.
            sSql += " INDEX `fk_wms_rack_scode` (`scode`),";
            sSql += " INDEX `fk_wms_rack_cate1` (`rack_cate1_code`),";
            sSql += " INDEX `fk_wms_rack_cate2` (`rack_cate2_code`),";
            sSql += " INDEX `fk_wms_rack_cate3` (`rack_cate3_code`),";
            // ON UPDATE CASCADE carries a changed code into every referencing row. ON DELETE
            // RESTRICT refuses to delete a storehouse, category or rack that is still referenced.
            // Referencing columns default to 0, so the unassigned rows cannot be deleted once any
            // row uses them.
            sSql += " CONSTRAINT `fk_wms_rack_scode` FOREIGN KEY(`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " CONSTRAINT `fk_wms_rack_cate1` FOREIGN KEY(`rack_cate1_code`) REFERENCES `wms_rack_category1` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " CONSTRAINT `fk_wms_rack_cate2` FOREIGN KEY(`rack_cate2_code`) REFERENCES `wms_rack_category2` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " CONSTRAINT `fk_wms_rack_cate3` FOREIGN KEY(`rack_cate3_code`) REFERENCES `wms_rack_category3` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            sSql += " )";
            sSql += " COMMENT = '랙관리'";
            sSql += " CHARSET = utf8";
            sSql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(sSql);
            // Seeding rack 0 relies on column defaults: scode 1 and all three category codes 0.
            // Storehouse 1 and the code-0 rows of the three category tables must already exist, or
            // this insert fails its foreign keys.
            sSql = "INSERT INTO `wms_rack` (`code`, `name`, `data_created`) VALUES (0, '(미지정)', NOW())";
            GVar.Db.ExecuteNonQuerySilent(sSql);
            #endregion

            #region wms_rack_case
            sSql = "CREATE TABLE `wms_rack_case` (";
            sSql += " `code` INT(11) NOT NULL COMMENT '코드',";
            sSql += " `rcode` INT(11) NOT NULL DEFAULT '0' COMMENT 'rack코드',";
            sSql += " `name` VARCHAR(70) NOT NULL DEFAULT '' COMMENT 'rack명',";
            // A case has one barcode column, where racks and rack categories have three. It
            // defaults to '' and has no unique index.
            sSql += " `rc_bcode` VARCHAR(50) NOT NULL DEFAULT '' COMMENT 'rack바코드',";
            sSql += " `hidden` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '자료종결',";
            sSql += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sSql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sSql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sSql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sSql += " PRIMARY KEY(`code`),";
            sSql += " INDEX `fk_wms_rack_case_rcode` (`rcode`),";
            // A rack case belongs to one rack through rcode, and a rack that still has cases
            // cannot be deleted.
            sSql += " CONSTRAINT `fk_wms_rack_case_rcode` FOREIGN KEY(`rcode`) REFERENCES `wms_rack` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            sSql += " )";
            sSql += " COMMENT = '랙_케이스관리'";
            // This table sets COLLATE instead of CHARSET. A collation implies its character set,
            // so utf8_general_ci still gives the table utf8, the same as the tables that name
            // CHARSET = utf8.
            sSql += " COLLATE = 'utf8_general_ci'";
            sSql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(sSql);
            // Case 0 takes rcode 0 by default, so it can only be inserted after rack 0 above.
            sSql = "INSERT INTO `wms_rack_case` (`code`, `name`, `data_created`) VALUES(0, '(미지정)', NOW())";
            GVar.Db.ExecuteNonQuerySilent(sSql);
            #endregion

            #region sale_d
            // Every existing sale_d row receives rcode 0 and rccode 0, and the new foreign keys
            // check those values. Rack 0 and rack case 0 must therefore be seeded before this
            // statement. The same holds for every ALTER below that adds rack columns.
            sSql = "ALTER TABLE `sale_d`";
            // rcode and rccode are separate keys, and the pair is never checked against
            // wms_rack_case.rcode. A sale line can therefore name rack 2 together with a case that
            // belongs to rack 3, and both keys still pass.
            sSql += " ADD COLUMN `rcode` INT(11) NOT NULL DEFAULT '0' COMMENT 'WMS랙코드',";
            sSql += " ADD COLUMN `rccode` INT(11) NOT NULL DEFAULT '0' COMMENT 'WMS랙케이스코드',";
            sSql += " ADD INDEX `fk_sale_d__rcode` (`rcode`),";
            sSql += " ADD INDEX `fk_sale_d__rccode` (`rccode`),";
            sSql += " ADD CONSTRAINT `fk_sale_d__rcode` FOREIGN KEY(`rcode`) REFERENCES `wms_rack` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " ADD CONSTRAINT `fk_sale_d__rccode` FOREIGN KEY(`rccode`) REFERENCES `wms_rack_case` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            // The columns, indexes and keys are in one ALTER, so MySQL applies them together or
            // rejects the whole statement.
            GVar.Db.ExecuteNonQuerySilent(sSql);
            #endregion

            #region buy_d
            // buy_d gets the same two rack columns, indexes and keys as sale_d. Every name carries
            // the buy_d prefix, because MySQL foreign key names must be unique within a database.
            sSql = "ALTER TABLE `buy_d`";
            sSql += " ADD COLUMN `rcode` INT(11) NOT NULL DEFAULT '0' COMMENT 'WMS랙코드',";
            sSql += " ADD COLUMN `rccode` INT(11) NOT NULL DEFAULT '0' COMMENT 'WMS랙케이스코드',";
            // The index names match the constraint names below. With both in the same ALTER,
            // InnoDB uses each named index for its key instead of adding one of its own.
            sSql += " ADD INDEX `fk_buy_d__rcode` (`rcode`),";
            sSql += " ADD INDEX `fk_buy_d__rccode` (`rccode`),";
            sSql += " ADD CONSTRAINT `fk_buy_d__rcode` FOREIGN KEY(`rcode`) REFERENCES `wms_rack` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " ADD CONSTRAINT `fk_buy_d__rccode` FOREIGN KEY(`rccode`) REFERENCES `wms_rack_case` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            GVar.Db.ExecuteNonQuerySilent(sSql);
            #endregion

            #region stock_rack_current
            // Created after wms_rack and wms_rack_case, which it references. Inserts that rely on
            // its defaults need office 1, storehouse 1 and the code-0 rack and case rows.
            sSql = "CREATE TABLE `stock_rack_current` (";
            // pcode has no default, so every row must name a product, and that product must exist
            // in product_m.
            sSql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            sSql += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            sSql += " `scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드',";
            sSql += " `rcode` INT(11) NOT NULL DEFAULT '0' COMMENT '랙코드',";
            sSql += " `rccode` INT(11) NOT NULL DEFAULT '0' COMMENT '랙케이스코드',";
            sSql += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
            // This table keeps only data_updated, with no data_created, creator or updater
            // columns, so an insert needs no NOW(). MySQL stamps the row on insert and on every
            // change.
            sSql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            // rccode is not part of this key, so a product has at most one row per office,
            // storehouse and rack. For example, (pcode 7, ocode 1, scode 1, rcode 2, rccode 0) and
            // (7, 1, 1, 2, 5) collide here, while stock_current, rebuilt below, keeps them apart.
            sSql += " PRIMARY KEY(`pcode`, `ocode`, `scode`, `rcode`),";
            // pcode gets no index of its own because it leads the primary key, which InnoDB can
            // use for fk_stock_rack_current__pcode. The other key columns each get a separate
            // index.
            sSql += " INDEX `fk_stock_rack_current__ocode` (`ocode`),";
            sSql += " INDEX `fk_stock_rack_current__scode` (`scode`),";
            sSql += " INDEX `fk_stock_rack_current__rcode` (`rcode`),";
            sSql += " INDEX `fk_stock_rack_current__rccode` (`rccode`),";
            sSql += " CONSTRAINT `fk_stock_rack_current__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " CONSTRAINT `fk_stock_rack_current__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " CONSTRAINT `fk_stock_rack_current__scode` FOREIGN KEY(`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " CONSTRAINT `fk_stock_rack_current__rcode` FOREIGN KEY(`rcode`) REFERENCES `wms_rack` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " CONSTRAINT `fk_stock_rack_current__rccode` FOREIGN KEY(`rccode`) REFERENCES `wms_rack_case` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            sSql += " )";
            sSql += " COMMENT = '현재 랙별 재고'";
            sSql += " CHARSET = utf8";
            sSql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(sSql);
            #endregion

            #region stock_move_plan
            // A stock move plan has an outgoing and an incoming side, so it gets two rack columns
            // and two case columns, suffixed _o and _i. All four default to 0, so every existing
            // plan row starts as rack 0, case 0 on both sides.
            sSql = "ALTER TABLE `stock_move_plan`";
            sSql += " ADD COLUMN `rcode_o` INT(11) NOT NULL DEFAULT '0' COMMENT '출고 WMS랙코드',";
            sSql += " ADD COLUMN `rcode_i` INT(11) NOT NULL DEFAULT '0' COMMENT '입고 WMS랙코드',";
            sSql += " ADD COLUMN `rccode_o` INT(11) NOT NULL DEFAULT '0' COMMENT '출고 WMS랙케이스코드',";
            sSql += " ADD COLUMN `rccode_i` INT(11) NOT NULL DEFAULT '0' COMMENT '입고 WMS랙케이스코드',";
            sSql += " ADD INDEX `fk_stock_move_plan__rcode_o` (`rcode_o`),";
            sSql += " ADD INDEX `fk_stock_move_plan__rcode_i` (`rcode_i`),";
            sSql += " ADD INDEX `fk_stock_move_plan__rccode_o` (`rccode_o`),";
            sSql += " ADD INDEX `fk_stock_move_plan__rccode_i` (`rccode_i`),";
            // The _o and _i rack columns reference the same wms_rack table under separate
            // constraint names, so a plan can name two different racks. Nothing here requires the
            // two sides to differ.
            sSql += " ADD CONSTRAINT `fk_stock_move_plan__rcode_o` FOREIGN KEY(`rcode_o`) REFERENCES `wms_rack` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " ADD CONSTRAINT `fk_stock_move_plan__rcode_i` FOREIGN KEY(`rcode_i`) REFERENCES `wms_rack` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " ADD CONSTRAINT `fk_stock_move_plan__rccode_o` FOREIGN KEY(`rccode_o`) REFERENCES `wms_rack_case` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " ADD CONSTRAINT `fk_stock_move_plan__rccode_i` FOREIGN KEY(`rccode_i`) REFERENCES `wms_rack_case` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            GVar.Db.ExecuteNonQuerySilent(sSql);
            #endregion

            #region stock_move
            // stock_move gets the same four columns, indexes and keys as stock_move_plan.
            // sale_ord_out.nidx_move later references stock_move.nidx, and its RESTRICT rule keeps
            // a referenced move from being deleted.
            sSql = "ALTER TABLE `stock_move`";
            sSql += " ADD COLUMN `rcode_o` INT(11) NOT NULL DEFAULT '0' COMMENT '출고 WMS랙코드',";
            sSql += " ADD COLUMN `rcode_i` INT(11) NOT NULL DEFAULT '0' COMMENT '입고 WMS랙코드',";
            sSql += " ADD COLUMN `rccode_o` INT(11) NOT NULL DEFAULT '0' COMMENT '출고 WMS랙케이스코드',";
            sSql += " ADD COLUMN `rccode_i` INT(11) NOT NULL DEFAULT '0' COMMENT '입고 WMS랙케이스코드',";
            sSql += " ADD INDEX `fk_stock_move__rcode_o` (`rcode_o`),";
            sSql += " ADD INDEX `fk_stock_move__rcode_i` (`rcode_i`),";
            sSql += " ADD INDEX `fk_stock_move__rccode_o` (`rccode_o`),";
            sSql += " ADD INDEX `fk_stock_move__rccode_i` (`rccode_i`),";
            sSql += " ADD CONSTRAINT `fk_stock_move__rcode_o` FOREIGN KEY(`rcode_o`) REFERENCES `wms_rack` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " ADD CONSTRAINT `fk_stock_move__rcode_i` FOREIGN KEY(`rcode_i`) REFERENCES `wms_rack` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " ADD CONSTRAINT `fk_stock_move__rccode_o` FOREIGN KEY(`rccode_o`) REFERENCES `wms_rack_case` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " ADD CONSTRAINT `fk_stock_move__rccode_i` FOREIGN KEY(`rccode_i`) REFERENCES `wms_rack_case` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            GVar.Db.ExecuteNonQuerySilent(sSql);
            #endregion

            #region stock_begin
            // stock_begin gets one rack column and one case column, as sale_d does, and every
            // existing row takes 0 in both.
            sSql = "ALTER TABLE `stock_begin`";
            sSql += " ADD COLUMN `rcode` INT(11) NOT NULL DEFAULT '0' COMMENT 'WMS랙코드',";
            sSql += " ADD COLUMN `rccode` INT(11) NOT NULL DEFAULT '0' COMMENT 'WMS랙케이스코드',";
            sSql += " ADD INDEX `fk_stock_begin__rcode` (`rcode`),";
            sSql += " ADD INDEX `fk_stock_begin__rccode` (`rccode`),";
            sSql += " ADD CONSTRAINT `fk_stock_begin__rcode` FOREIGN KEY(`rcode`) REFERENCES `wms_rack` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " ADD CONSTRAINT `fk_stock_begin__rccode` FOREIGN KEY(`rccode`) REFERENCES `wms_rack_case` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            GVar.Db.ExecuteNonQuerySilent(sSql);
            #endregion

            #region stock_check
            // stock_check is altered the same way. Its new keys also refuse deletion of any rack
            // or case that a check row still names.
            sSql = "ALTER TABLE `stock_check`";
            sSql += " ADD COLUMN `rcode` INT(11) NOT NULL DEFAULT '0' COMMENT 'WMS랙코드',";
            sSql += " ADD COLUMN `rccode` INT(11) NOT NULL DEFAULT '0' COMMENT 'WMS랙케이스코드',";
            sSql += " ADD INDEX `fk_stock_check__rcode` (`rcode`),";
            sSql += " ADD INDEX `fk_stock_check__rccode` (`rccode`),";
            sSql += " ADD CONSTRAINT `fk_stock_check__rcode` FOREIGN KEY(`rcode`) REFERENCES `wms_rack` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " ADD CONSTRAINT `fk_stock_check__rccode` FOREIGN KEY(`rccode`) REFERENCES `wms_rack_case` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            GVar.Db.ExecuteNonQuerySilent(sSql);
            #endregion

            #region stock_current
            // Same rack columns as sale_d; every existing stock row lands on rack 0 and case 0
            // before the key below is rebuilt.
            sSql = "ALTER TABLE `stock_current`";
            sSql += " ADD COLUMN `rcode` INT(11) NOT NULL DEFAULT '0' COMMENT 'WMS랙코드',";
            sSql += " ADD COLUMN `rccode` INT(11) NOT NULL DEFAULT '0' COMMENT 'WMS랙케이스코드',";
            sSql += " ADD INDEX `fk_stock_current__rcode` (`rcode`),";
            sSql += " ADD INDEX `fk_stock_current__rccode` (`rccode`),";
            sSql += " ADD CONSTRAINT `fk_stock_current__rcode` FOREIGN KEY(`rcode`) REFERENCES `wms_rack` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " ADD CONSTRAINT `fk_stock_current__rccode` FOREIGN KEY(`rccode`) REFERENCES `wms_rack_case` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            GVar.Db.ExecuteNonQuerySilent(sSql);

            // The key can only name rcode and rccode after the ALTER above has added them, so
            // these two statements must stay in this order. Dropping and re-adding the key in one
            // statement keeps the table from being left without a primary key. Every existing row
            // enters the new key with 0 in both new columns.
            sSql = "ALTER TABLE `stock_current`";
            // After the rebuild, the same product in one office and storehouse may hold one row
            // per rack and case pair. For example, (pcode 5, ocode 1, scode 1, rcode 2, rccode 0)
            // and (5, 1, 1, 2, 3) are both allowed here, while stock_rack_current's shorter key
            // would reject the second.
            sSql += " DROP PRIMARY KEY,";
            sSql += " ADD PRIMARY KEY(`pcode`, `ocode`, `scode`, `rcode`, `rccode`)";
            GVar.Db.ExecuteNonQuerySilent(sSql);
            #endregion

            #region stock_edit
            // stock_edit gets the same pair of columns. If wms_rack or wms_rack_case is missing,
            // MySQL rejects this whole ALTER and stock_edit keeps its old columns.
            sSql = "ALTER TABLE `stock_edit`";
            sSql += " ADD COLUMN `rcode` INT(11) NOT NULL DEFAULT '0' COMMENT 'WMS랙코드',";
            sSql += " ADD COLUMN `rccode` INT(11) NOT NULL DEFAULT '0' COMMENT 'WMS랙케이스코드',";
            sSql += " ADD INDEX `fk_stock_edit__rcode` (`rcode`),";
            sSql += " ADD INDEX `fk_stock_edit__rccode` (`rccode`),";
            sSql += " ADD CONSTRAINT `fk_stock_edit__rcode` FOREIGN KEY(`rcode`) REFERENCES `wms_rack` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " ADD CONSTRAINT `fk_stock_edit__rccode` FOREIGN KEY(`rccode`) REFERENCES `wms_rack_case` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            GVar.Db.ExecuteNonQuerySilent(sSql);
            #endregion

            // makelist_m and makelist_d get rack columns only when GVar.ConfigDB.AddonJejoPro is
            // true at registration time; otherwise they are left unchanged.
            if (GVar.ConfigDB.AddonJejoPro)
            {
                #region makelist_m
                // With the flag set, makelist_m and makelist_d must already exist for these ALTERs
                // to apply. The flag is read only here, once, during this run.
                sSql = "ALTER TABLE `makelist_m`";
                sSql += " ADD COLUMN `rcode` INT(11) NOT NULL DEFAULT '0' COMMENT 'WMS랙코드',";
                sSql += " ADD COLUMN `rccode` INT(11) NOT NULL DEFAULT '0' COMMENT 'WMS랙케이스코드',";
                sSql += " ADD INDEX `fk_makelist_m__rcode` (`rcode`),";
                sSql += " ADD INDEX `fk_makelist_m__rccode` (`rccode`),";
                sSql += " ADD CONSTRAINT `fk_makelist_m__rcode` FOREIGN KEY(`rcode`) REFERENCES `wms_rack` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
                sSql += " ADD CONSTRAINT `fk_makelist_m__rccode` FOREIGN KEY(`rccode`) REFERENCES `wms_rack_case` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
                GVar.Db.ExecuteNonQuerySilent(sSql);
                #endregion

                #region makelist_d
                // makelist_d takes the same pair of columns. Its constraint and index names carry
                // the makelist_d prefix, so they do not clash with the makelist_m ones.
                sSql = "ALTER TABLE `makelist_d`";
                sSql += " ADD COLUMN `rcode` INT(11) NOT NULL DEFAULT '0' COMMENT 'WMS랙코드',";
                sSql += " ADD COLUMN `rccode` INT(11) NOT NULL DEFAULT '0' COMMENT 'WMS랙케이스코드',";
                sSql += " ADD INDEX `fk_makelist_d__rcode` (`rcode`),";
                sSql += " ADD INDEX `fk_makelist_d__rccode` (`rccode`),";
                sSql += " ADD CONSTRAINT `fk_makelist_d__rcode` FOREIGN KEY(`rcode`) REFERENCES `wms_rack` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
                sSql += " ADD CONSTRAINT `fk_makelist_d__rccode` FOREIGN KEY(`rccode`) REFERENCES `wms_rack_case` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
                GVar.Db.ExecuteNonQuerySilent(sSql);
                #endregion
            }

            #region salehold
            sSql = "ALTER TABLE `salehold`";
            sSql += " ADD COLUMN `rcode` INT(11) NOT NULL DEFAULT '0' COMMENT 'WMS랙코드',";
            // AFTER `rcode` places rccode directly after the column added earlier in the same
            // statement.
            sSql += " ADD COLUMN `rccode` INT(11) NOT NULL DEFAULT '0' COMMENT 'WMS랙케이스코드' AFTER `rcode`,";
            // The indexes and constraints come after both ADD COLUMN clauses. That lets them name
            // rccode even though rccode is created in this same statement.
            sSql += " ADD INDEX `fk_salehold__rcode` (`rcode`),";
            sSql += " ADD INDEX `fk_salehold__rccode` (`rccode`),";
            sSql += " ADD CONSTRAINT `fk_salehold__rcode` FOREIGN KEY(`rcode`) REFERENCES `wms_rack` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " ADD CONSTRAINT `fk_salehold__rccode` FOREIGN KEY(`rccode`) REFERENCES `wms_rack_case` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            GVar.Db.ExecuteNonQuerySilent(sSql);
            #endregion

            #region pallet
            // pallet is created and its code 0 row seeded before buy_ord_check, packing_pallet_out
            // and the pallet in and out tables, which all reference it. buy_ord_check.pallet_code
            // defaults to 0, so a check saved without a pallet needs that row.
            sSql = "CREATE TABLE `pallet` (";
            // Pallet codes, like rack codes, must be supplied by the inserting code. With no
            // AUTO_INCREMENT, the seed's 0 is stored as given.
            sSql += " `code` INT(11) NOT NULL COMMENT '코드번호',";
            sSql += " `name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '파렛트명',";
            sSql += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sSql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sSql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sSql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sSql += " PRIMARY KEY(`code`)";
            sSql += " )";
            sSql += " COMMENT = '파렛트코드'";
            sSql += " CHARSET = utf8";
            sSql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(sSql);
            // The seed sets only code, name and data_created, so remarks and the creator columns
            // take their defaults. It is passed as a literal rather than through sSql, so sSql
            // still holds the CREATE text until the next block reassigns it.
            GVar.Db.ExecuteNonQuerySilent("INSERT INTO `pallet` (`code`, `name`, `data_created`) VALUES (0, '(미지정)', NOW())");
            #endregion

            #region buy_ord_check
            sSql = "CREATE TABLE `buy_ord_check` (";
            // midx is generated here, and buy_ord_d.check_code points at it.
            sSql += " `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '검수번호',";
            // checkdate is required and has no default. loaddate is nullable and starts NULL when
            // an insert leaves it out.
            sSql += " `checkdate` DATE NOT NULL COMMENT '검수일자',";
            sSql += " `loaddate` DATE NULL DEFAULT NULL COMMENT '적재일자',";
            // ocode defaults to 1, while ccode and pcode have no default. An insert must therefore
            // name a customer and a product, but it may leave the office to fall back on office 1.
            sSql += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            sSql += " `ccode` INT(11) NOT NULL COMMENT '업체코드',";
            // Unlike ccode, ocode and pallet_code, pcode has neither a foreign key nor an index in
            // this table, so the product it names is not checked against product_m here.
            sSql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            sSql += " `pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품명',";
            sSql += " `pnorm` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품규격',";
            sSql += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '검수수량',";
            sSql += " `box_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '검수박스 수량',";
            sSql += " `pce_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '검수낱개 수량',";
            sSql += " `bowl_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '검수볼 수량',";
            sSql += " `pallet_code` INT(11) NOT NULL DEFAULT '0' COMMENT '파렛트코드',";
            // pallet_num is free text of up to 100 characters and is not tied to any table; only
            // pallet_code is checked.
            sSql += " `pallet_num` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '파렛트넘버',";
            // The column comment lists states 0 to 2. TINYINT(4) is signed, so MySQL itself
            // accepts any value from -128 to 127, and no constraint limits the column to those
            // three states.
            sSql += " `check_state` TINYINT(4) NOT NULL DEFAULT '0' COMMENT 'WMS 검수여부{0:미검수, 1:검수완료, 2:적재완료}',";
            // input_type also starts at 0. The codes in its column comment (0, 1, 10, 20) are not
            // enforced by any constraint.
            sSql += " `input_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '입력 구분[CAT:7]{0:미정, 1:기본화면, 10:POS, 20:PDA...}',";
            sSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sSql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sSql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sSql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sSql += " PRIMARY KEY(`midx`) ,";
            sSql += " INDEX `fk_buy_ord_check__ccode` (`ccode`) ,";
            sSql += " INDEX `fk_buy_ord_check__ocode` (`ocode`) ,";
            sSql += " INDEX `fk_buy_ord_check__pallet_code` (`pallet_code`) ,";
            // Each date column has its own index, so a query that filters a date range on either
            // column can use an index instead of scanning the table.
            sSql += " INDEX `idx_buy_ord_check__checkdate` (`checkdate`),";
            sSql += " INDEX `idx_buy_ord_check__loaddate` (`loaddate`),";
            // A customer, office or pallet that a check row names cannot be deleted, and a changed
            // customer, office or pallet code is carried into the check rows.
            sSql += " CONSTRAINT `fk_buy_ord_check__ccode` FOREIGN KEY(`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " CONSTRAINT `fk_buy_ord_check__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " CONSTRAINT `fk_buy_ord_check__pallet_code` FOREIGN KEY(`pallet_code`) REFERENCES `pallet` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            sSql += " )";
            sSql += " COMMENT = 'WMS 발주 검수/적재'";
            sSql += " CHARSET = utf8";
            sSql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(sSql);
            #endregion

            #region buy_ord_d
            // buy_ord_check must exist first because check_code references its midx. check_code is
            // nullable, so existing order lines keep NULL, which the foreign key does not check.
            sSql = "ALTER TABLE `buy_ord_d`";
            // check_state and state_qty start at 0 on every existing order line. Unlike
            // buy_ord_check.check_state, this column's comment lists only the states 0 and 1.
            sSql += " ADD COLUMN `check_state` TINYINT(4) NOT NULL DEFAULT '0' COMMENT 'WMS 검수여부{0:미검수, 1:검수}',";
            sSql += " ADD COLUMN `state_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT 'WMS 검수수량',";
            sSql += " ADD COLUMN `check_code` INT(11) NULL DEFAULT NULL COMMENT '검수코드',";
            // transqty starts at 0 on every existing line, while trans_state below starts at 1.
            // Existing lines therefore read as state 1 with a quantity of 0.
            sSql += " ADD COLUMN `transqty` DOUBLE NOT NULL DEFAULT '0' COMMENT 'WMS(발주출고수량)',";
            // With default 1, every order line that exists when the add-on is registered takes
            // state 1 rather than 0.
            sSql += " ADD COLUMN `trans_state` TINYINT(4) NOT NULL DEFAULT '1' COMMENT 'WMS 발주전송여부{0:미출고, 1:출고}',";
            // check_state gets a plain index. check_code gets its own index named for buy_ord_d,
            // which the foreign key below can use.
            sSql += " ADD INDEX `idx_buy_ord_d__check_state` (`check_state`),";
            sSql += " ADD INDEX `fk_buy_ord_d__check_code` (`check_code`),";
            // The constraint is named fk_buy_ord_check__check_code, while its index is
            // fk_buy_ord_d__check_code. A later DROP FOREIGN KEY has to use the constraint name.
            sSql += " ADD CONSTRAINT `fk_buy_ord_check__check_code` FOREIGN KEY(`check_code`) REFERENCES `buy_ord_check` (`midx`) ON UPDATE CASCADE ON DELETE RESTRICT";
            GVar.Db.ExecuteNonQuerySilent(sSql);
            #endregion

            #region sale_ord_out
            // References sale_ord_d, stock_move, wms_rack and wms_rack_case, so it must follow the
            // rack tables. ord_midx, ord_seq and nidx_move are nullable. MySQL does not enforce a
            // foreign key while any of its columns is NULL, so a picking row can exist without an
            // order line or a stock move. With only one of ord_midx and ord_seq set, the order
            // reference is not checked either.
            sSql = "CREATE TABLE `sale_ord_out` (";
            // This generated number is what packing_pallet_out.midx refers to.
            sSql += " `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '불출번호',";
            // ord_midx and ord_seq default to NULL. A row that sets both must match an existing
            // sale_ord_d (midx, seq) pair.
            sSql += " `ord_midx` INT(11) NULL DEFAULT NULL COMMENT '주문마스터번호',";
            sSql += " `ord_seq` INT(11) NULL DEFAULT NULL COMMENT '주문디테일순번',";
            sSql += " `outdate` DATE NOT NULL COMMENT '불출일자',";
            sSql += " `packingdate` DATE NULL DEFAULT NULL COMMENT '패킹일자',";
            sSql += " `releasedate` DATE NULL DEFAULT NULL COMMENT '출고일자',";
            // Each picking row has a source location (ocode, scode, rcode, rccode) and a receiving
            // location with the _in suffix. Both default to office 1, storehouse 1, rack 0 and
            // case 0. A row inserted with only the required columns therefore names that same
            // default location on both sides, and every one of those rows must exist.
            sSql += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            sSql += " `scode` INT(11) NOT NULL DEFAULT '1' COMMENT '불출창고코드',";
            sSql += " `rcode` INT(11) NOT NULL DEFAULT '0' COMMENT '불출랙코드',";
            sSql += " `rccode` INT(11) NOT NULL DEFAULT '0' COMMENT '불출랙케이스코드',";
            sSql += " `ocode_in` INT(11) NOT NULL DEFAULT '1' COMMENT '입고사업장코드',";
            sSql += " `scode_in` INT(11) NOT NULL DEFAULT '1' COMMENT '입고창고코드',";
            sSql += " `rcode_in` INT(11) NOT NULL DEFAULT '0' COMMENT '입고랙코드',";
            sSql += " `rccode_in` INT(11) NOT NULL DEFAULT '0' COMMENT '입고랙케이스코드',";
            // ccode and pcode are required. Unlike buy_ord_check.pcode, pcode is checked against
            // product_m here.
            sSql += " `ccode` INT(11) NOT NULL COMMENT '업체코드',";
            sSql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            sSql += " `pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품명',";
            sSql += " `pnorm` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품규격',";
            sSql += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '불출수량',";
            sSql += " `box_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '불출박스 수량',";
            sSql += " `pce_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '불출낱개 수량',";
            sSql += " `bowl_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '불출볼 수량',";
            // The column comment lists states 0 to 3. packingdate and releasedate are nullable and
            // start NULL, while outdate must be given on every insert.
            sSql += " `check_state` TINYINT(4) NOT NULL DEFAULT '0' COMMENT 'WMS 불출여부{0:불출대기, 1:불출완료, 2:패킹완료, 3:출고완료}',";
            sSql += " `input_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '입력 구분[CAT:7]{0:미정, 1:기본화면, 10:POS, 20:PDA...}',";
            // nidx_move is declared NULL with no DEFAULT clause, so MySQL gives it an implicit
            // default of NULL and an insert may leave it out.
            sSql += " `nidx_move` INT(11) NULL COMMENT '재고이동코드',";
            sSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sSql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sSql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sSql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sSql += " PRIMARY KEY(`midx`),";
            sSql += " INDEX `fk_sale_ord_out__ocode` (`ocode`),";
            sSql += " INDEX `fk_sale_ord_out__ccode` (`ccode`),";
            sSql += " INDEX `fk_sale_ord_out__scode` (`scode`),";
            sSql += " INDEX `fk_sale_ord_out__rcode` (`rcode`),";
            sSql += " INDEX `fk_sale_ord_out__rccode` (`rccode`),";
            sSql += " INDEX `fk_sale_ord_out__ocode_in` (`ocode_in`),";
            sSql += " INDEX `fk_sale_ord_out__scode_in` (`scode_in`),";
            sSql += " INDEX `fk_sale_ord_out__rcode_in` (`rcode_in`),";
            sSql += " INDEX `fk_sale_ord_out__rccode_in` (`rccode_in`),";
            sSql += " INDEX `fk_sale_ord_out__pcode` (`pcode`),";
            // The three date columns are indexed separately, so each date can be filtered on its
            // own with an index.
            sSql += " INDEX `idx_sale_ord_out__outdate` (`outdate`),";
            sSql += " INDEX `idx_sale_ord_out__packingdate` (`packingdate`),";
            sSql += " INDEX `idx_sale_ord_out__releasedate` (`releasedate`),";
            // The composite index lists ord_midx before ord_seq, the same order as the foreign key
            // and as sale_ord_d (midx, seq), so the key can use it.
            sSql += " INDEX `fk_sale_ord_out__midx_seq` (`ord_midx`, `ord_seq`),";
            sSql += " INDEX `fk_sale_ord_out__nidx_move` (`nidx_move`),";
            sSql += " CONSTRAINT `fk_sale_ord_out__midx_seq` FOREIGN KEY(`ord_midx`, `ord_seq`) REFERENCES `sale_ord_d` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " CONSTRAINT `fk_sale_ord_out__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " CONSTRAINT `fk_sale_ord_out__scode` FOREIGN KEY(`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " CONSTRAINT `fk_sale_ord_out__rcode` FOREIGN KEY(`rcode`) REFERENCES `wms_rack` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " CONSTRAINT `fk_sale_ord_out__rccode` FOREIGN KEY(`rccode`) REFERENCES `wms_rack_case` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " CONSTRAINT `fk_sale_ord_out__ocode_in` FOREIGN KEY(`ocode_in`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " CONSTRAINT `fk_sale_ord_out__scode_in` FOREIGN KEY(`scode_in`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " CONSTRAINT `fk_sale_ord_out__rcode_in` FOREIGN KEY(`rcode_in`) REFERENCES `wms_rack` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " CONSTRAINT `fk_sale_ord_out__rccode_in` FOREIGN KEY(`rccode_in`) REFERENCES `wms_rack_case` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " CONSTRAINT `fk_sale_ord_out__ccode` FOREIGN KEY(`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " CONSTRAINT `fk_sale_ord_out__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            // Every key in this table is ON DELETE RESTRICT. While a picking row exists, the order
            // line, offices, storehouses, racks, cases, customer, product and stock move it names
            // cannot be deleted.
            sSql += " CONSTRAINT `fk_sale_ord_out__nidx_move` FOREIGN KEY(`nidx_move`) REFERENCES `stock_move` (`nidx`) ON UPDATE CASCADE ON DELETE RESTRICT";
            sSql += " )";
            sSql += " COMMENT = 'WMS 주문 불출 관리'";
            sSql += " CHARSET = utf8";
            sSql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(sSql);
            #endregion

            #region sale_ord_d
            // Both new columns default to 0, so existing order lines start in state 0 with a
            // quantity of 0.
            sSql = "ALTER TABLE `sale_ord_d`";
            // sale_ord_d gets only a state, a quantity and an index, with no foreign key, so this
            // ALTER does not depend on the rack tables. sale_ord_out, created just above, already
            // references sale_ord_d through midx and seq.
            sSql += " ADD COLUMN `check_state` TINYINT(4) NOT NULL DEFAULT '0' COMMENT 'WMS 검수여부{0:미검수, 1:검수}',";
            sSql += " ADD COLUMN `state_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT 'WMS 검수수량',";
            sSql += " ADD INDEX `idx_sale_ord_d__check_state` (`check_state`)";
            GVar.Db.ExecuteNonQuerySilent(sSql);
            #endregion

            #region packing_pallet_out
            // Unlike most tables here, these keys are ON DELETE CASCADE: deleting a sale_ord_out
            // row, an office or a pallet also deletes the matching rows here. midx is not
            // generated in this table; it must be an existing sale_ord_out midx.
            sSql = "CREATE TABLE `packing_pallet_out` (";
            sSql += " `midx` INT(11) NOT NULL COMMENT '패킹번호',";
            // pallet_code has no default, so every packing row must name a pallet. Code 0, the
            // unassigned pallet, is allowed because it was seeded above.
            sSql += " `pallet_code` INT(11) NOT NULL COMMENT '파렛트코드',";
            sSql += " `pallet_num` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '파렛트넘버',";
            sSql += " `pallet_seq` INT(11) NOT NULL DEFAULT '0' COMMENT '파렛트넘버 순번',";
            // ocode defaults to 1, and through ON DELETE CASCADE, deleting an office also removes
            // the packing rows that name it.
            sSql += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            sSql += " `pallet_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
            sSql += " `pallet_collect` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '빠레트회수여부(0: 미회수, 1: 회수)',";
            sSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sSql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sSql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sSql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            // The key is (midx, pallet_code), so one picking record can hold each pallet code only
            // once; pallet_seq is not part of the key.
            sSql += " PRIMARY KEY(`midx`, `pallet_code`),";
            sSql += " INDEX `fk_packing_pallet_out__pallet_code` (`pallet_code`),";
            sSql += " INDEX `fk_packing_pallet_out__ocode` (`ocode`),";
            sSql += " CONSTRAINT `fk_packing_pallet_out__midx_seq` FOREIGN KEY(`midx`) REFERENCES `sale_ord_out` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sSql += " CONSTRAINT `fk_packing_pallet_out__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            // Through this CASCADE, deleting a pallet would remove its packing rows.
            // buy_ord_check's RESTRICT key still refuses to delete any pallet that a check row
            // names, so such a pallet cannot be removed at all.
            sSql += " CONSTRAINT `fk_packing_pallet_out__pallet_code` FOREIGN KEY(`pallet_code`) REFERENCES `pallet` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sSql += " )";
            sSql += " COMMENT = '패킹파렛트출고내역'";
            sSql += " CHARSET = utf8";
            sSql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(sSql);
            #endregion

            #region wms_auto_ordlist
            sSql = "CREATE TABLE `wms_auto_ordlist` (";
            // A request row stands alone: midx is generated here, and no table created in this
            // method references it.
            sSql += " `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '마스터번호',";
            sSql += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            sSql += " `reqdate` DATE NOT NULL COMMENT '요청일자',";
            sSql += " `processdate` DATE NULL DEFAULT NULL COMMENT '처리일자',";
            sSql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            sSql += " `pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품명',";
            sSql += " `pnorm` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품규격',";
            // qty is stored beside box_qty, bowl_qty and pce_qty as separate DOUBLE columns.
            // Nothing in the table derives one from the others.
            sSql += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
            sSql += " `box_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '박스수량',";
            sSql += " `bowl_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '볼수량',";
            sSql += " `pce_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '낱개수량',";
            // check_state starts at 0 and processdate starts NULL. reqdate, pcode and data_created
            // must be given on every insert.
            sSql += " `check_state` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '상태{0:요청, 1:발주완료}',";
            sSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sSql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sSql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sSql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sSql += " PRIMARY KEY(`midx`),";
            sSql += " INDEX `fk_wms_auto_ordlist__ocode` (`ocode`),";
            sSql += " INDEX `fk_wms_auto_ordlist__pcode` (`pcode`),";
            sSql += " INDEX `idx_wms_auto_ordlist__reqdate` (`reqdate`),";
            sSql += " INDEX `idx_wms_auto_ordlist__processdate` (`processdate`),";
            sSql += " INDEX `idx_wms_auto_ordlist__check_state` (`check_state`),";
            // Deleting an office or a product deletes its request rows instead of being refused.
            sSql += " CONSTRAINT `fk_wms_auto_ordlist__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sSql += " CONSTRAINT `fk_wms_auto_ordlist__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sSql += " )";
            sSql += " COMMENT = 'WMS 발주요청리스트'";
            sSql += " CHARSET = utf8";
            sSql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(sSql);
            #endregion

            #region wms_pallet_in
            sSql = "CREATE TABLE `wms_pallet_in` (";
            sSql += " `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '마스터번호',";
            sSql += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            // ccode is nullable, so a pallet intake can be recorded without a customer. The
            // RESTRICT key on ccode applies only to rows that name one.
            sSql += " `ccode` INT(11) NULL DEFAULT NULL COMMENT '업체코드',";
            sSql += " `dealdate` DATE NOT NULL COMMENT '처리일자',";
            // pallet_code is required and has no default, so each intake names a pallet, which may
            // be the unassigned 0.
            sSql += " `pallet_code` INT(11) NOT NULL COMMENT '파렛트코드',";
            sSql += " `pallet_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
            sSql += " `pallet_collect` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '빠레트회수여부(0: 미회수, 1: 회수)',";
            sSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sSql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sSql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sSql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sSql += " PRIMARY KEY(`midx`),";
            sSql += " INDEX `fk_wms_pallet_in__ocode` (`ocode`),";
            sSql += " INDEX `fk_wms_pallet_in__pallet_code` (`pallet_code`),";
            sSql += " INDEX `fk_wms_pallet_in__ccode` (`ccode`),";
            // Deleting an office or a pallet removes these rows, while a customer that still has
            // rows cannot be deleted. ccode may be NULL for rows with no customer.
            sSql += " CONSTRAINT `fk_wms_pallet_in__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sSql += " CONSTRAINT `fk_wms_pallet_in__pallet_code` FOREIGN KEY(`pallet_code`) REFERENCES `pallet` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sSql += " CONSTRAINT `fk_wms_pallet_in__ccode` FOREIGN KEY(`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            sSql += " )";
            sSql += " COMMENT = 'WMS 파렛트 입고'";
            sSql += " CHARSET = utf8";
            sSql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(sSql);
            #endregion

            #region wms_pallet_out
            // wms_pallet_out mirrors wms_pallet_in column for column; only the table name, index
            // and constraint names, and the table comment differ.
            sSql = "CREATE TABLE `wms_pallet_out` (";
            sSql += " `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '마스터번호',";
            sSql += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            // ccode is nullable here too, so an outgoing pallet row may leave the customer empty.
            sSql += " `ccode` INT(11) NULL DEFAULT NULL COMMENT '업체코드',";
            sSql += " `dealdate` DATE NOT NULL COMMENT '처리일자',";
            sSql += " `pallet_code` INT(11) NOT NULL COMMENT '파렛트코드',";
            sSql += " `pallet_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
            sSql += " `pallet_collect` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '빠레트회수여부(0: 미회수, 1: 회수)',";
            sSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sSql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sSql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sSql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sSql += " PRIMARY KEY(`midx`),";
            sSql += " INDEX `fk_wms_pallet_out__ocode` (`ocode`),";
            sSql += " INDEX `fk_wms_pallet_out__pallet_code` (`pallet_code`),";
            sSql += " INDEX `fk_wms_pallet_out__ccode` (`ccode`),";
            // Same delete rules as wms_pallet_in: office and pallet deletions cascade, customer
            // deletions are refused while rows remain.
            sSql += " CONSTRAINT `fk_wms_pallet_out__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sSql += " CONSTRAINT `fk_wms_pallet_out__pallet_code` FOREIGN KEY(`pallet_code`) REFERENCES `pallet` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sSql += " CONSTRAINT `fk_wms_pallet_out__ccode` FOREIGN KEY(`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            sSql += " )";
            sSql += " COMMENT = 'WMS 파렛트 출고'";
            sSql += " CHARSET = utf8";
            sSql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(sSql);
            #endregion

            #region 자동발주관리
            // Screens are registered after the schema steps, so their permissions are added even
            // if a statement above did not apply. Arguments are passed unchanged per screen. Only
            // the rack category and rack screens pass true beyond the first flag.
            UpdateAuthorityItem("WmsAutoOrdListReportUC", "WMS발주요청관리", 20, true, false, false, false, false, string.Empty, "");
            #endregion

            #region 발주검수관리
            UpdateAuthorityItem("WmsBuyOrderCheckManageUC", "WMS발주검수관리", 20, true, false, false, false, false, string.Empty, "");
            #endregion

            #region  발주적재관리
            UpdateAuthorityItem("WmsBuyOrderLoadManageUC", "WMS발주적재관리", 20, true, false, false, false, false, string.Empty, "");
            #endregion

            #region rack 분류관리
            UpdateAuthorityItem("WmsRackCategoryManageWindow", "WMS랙그룹관리", 10, true, true, true, false, false, string.Empty, "");
            #endregion

            #region rack 관리 
            UpdateAuthorityItem("WmsRackManageUC", "WMS랙관리", 10, true, true, true, true, false, string.Empty, "");
            #endregion

            #region 주문피킹관리
            UpdateAuthorityItem("WmsSaleOrderOutManageUC", "WMS주문피킹관리", 30, true, false, false, false, false, string.Empty, "");
            #endregion

            #region 주문패킹관리
            UpdateAuthorityItem("WmsSaleOrderPackingManageUC", "WMS주문패킹관리", 30, true, false, false, false, false, string.Empty, "");
            #endregion
            // No path leads here with false; the method returns true whenever it reaches the end,
            // whatever the statements above did.
            return true;
        }

        #endregion
    }
}

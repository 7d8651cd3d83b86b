/*
 * Brings the database schema and authority items of several optional feature areas up to date,
 * with one pair of methods per area. Each *_Main method reads that area's stored version number
 * from GVar.ConfigDB, where a missing key reads as "0". It returns when the stored number is
 * already at or above its target; otherwise it calls the matching *_Det method with the current
 * number. *_Det runs every numbered step above that number in ascending order, and *_Main stores
 * the target only when *_Det returns true; only IlogenFrt_Det and ExpriationAuthority_Det can
 * return false, while Patch_v60 to Patch_v63 each apply one change and always return true.
 */
using System.Windows;
using MjLib;
using MjLib.DB;

namespace J3Main
{
    internal partial class AuthorityPatch
    {
        /// <summary>
        /// The target version here is 5. int.Parse throws a FormatException if the stored value is
        /// not a whole number, so a corrupted setting stops the patch before any SQL runs. Example:
        /// a stored "2" passes both guards, Cafe24Authority_Det(2) runs steps 3, 4 and 5, and the
        /// key is then set to "5".
        /// </summary>
        void Cafe24Authority_Main()
           {
               int iCur_Ver = int.Parse(GVar.ConfigDB.GetValue("카폐24DB_VER", "0"));
               if (iCur_Ver == 5)return;       //버젼이 같으면 패치 하지 않음.
               if (iCur_Ver > 5)return;       //패치보다 버젼이 높을 경우 업그레이드 하지 않음.
               // Cafe24Authority_Det has no path that returns false, so reaching this line always
               // records version 5.
               if (Cafe24Authority_Det(iCur_Ver) == true)
               {//버젼 업그레이드
                   GVar.ConfigDB.SetValue("카폐24DB_VER", 5.ToString());
               }
           }
           /// <summary>
           /// Each `if (_iCur_Ver &lt; n)` block is step n. The blocks are separate ifs rather than
           /// else-ifs, so an older database falls through every later step in order: version 0
           /// runs all five steps, and version 4 runs only step 5.
           /// </summary>
           bool Cafe24Authority_Det(int _iCur_Ver)
           {
               string strSql = string.Empty;
               // Step 1 creates the Cafe24 product-name mapping table without an existence check.
               // Its foreign key needs product_m with an integer `code` column, and deleting a
               // product cascades to that product's mapping rows.
               if (_iCur_Ver < 1)
               {
                   strSql = "CREATE TABLE `cafe24_prod_sync` (";
                   strSql += " `code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '고유번호',";
                   strSql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
                   strSql += " `prodname` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '카페24상품명',";
                   strSql += " `optionname` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '카페24옵션명',";
                   strSql += " PRIMARY KEY(`code`),";
                   strSql += " INDEX `fk_cafe24_cust__pcode` (`pcode`),";
                   strSql += " INDEX `idx_cafe24_cust__prodname` (`prodname`),";
                   strSql += " INDEX `idx_cafe24_cust__optionname` (`optionname`),";
                   strSql += " CONSTRAINT `fk_cafe24_prod_sync__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
                   strSql += " )";
                   strSql += " COMMENT = '카페24 상품(상품명) 매핑 테이블'";
                   strSql += " COLLATE = 'utf8_general_ci'";
                   strSql += " ENGINE = INNODB";
                   m_db.ExecuteNonQuerySilent(strSql);
               }
               // Step 2 is also guarded by IsExistTable, so an existing cafe24_exception table is
               // left untouched. The composite primary key allows one row per pair of shop code
               // and order id.
               if (_iCur_Ver < 2 && !GVar.Db.IsExistTable("cafe24_exception"))
               {
                   strSql = "CREATE TABLE `cafe24_exception` (";
                   strSql += " `c24_kcode` INT(11) NOT NULL COMMENT '카페24쇼핑몰코드',";
                   strSql += " `order_id` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '카페24 주문번호' COLLATE 'utf8_general_ci',";
                   strSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                   strSql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
                   strSql += " PRIMARY KEY(`c24_kcode`, `order_id`) USING BTREE,";
                   strSql += " CONSTRAINT `fk_cafe24_cafe24_exception__c24_kcode` FOREIGN KEY(`c24_kcode`) REFERENCES `cafe24_key` (`shop_no`) ON UPDATE CASCADE ON DELETE CASCADE";
                   strSql += " )";
                   strSql += " COMMENT = '카페24 처리제외'";
                   strSql += " COLLATE = 'utf8_general_ci'";
                   strSql += " ENGINE = InnoDB;";
                   m_db.ExecuteNonQuerySilent(strSql);
               }
               // Step 3 sets the input, edit and delete flags to 1 on three authority_item rows,
               // using one UPDATE per flag; a code with no matching row updates nothing.
               if (_iCur_Ver < 3)
               {
                   strSql = "UPDATE authority_item SET input_auth_able=1 WHERE code='Cafe24InvoiceOutputManageUC'";
                   m_db.ExecuteNonQuerySilent(strSql);
                   strSql = "UPDATE authority_item SET edit_auth_able=1 WHERE code='Cafe24InvoiceOutputManageUC'";
                   m_db.ExecuteNonQuerySilent(strSql);
                   strSql = "UPDATE authority_item SET del_auth_able=1 WHERE code='Cafe24InvoiceOutputManageUC'";
                   m_db.ExecuteNonQuerySilent(strSql);

                   strSql = "UPDATE authority_item SET input_auth_able=1 WHERE code='Cafe24ProductManageUC'";
                   m_db.ExecuteNonQuerySilent(strSql);
                   strSql = "UPDATE authority_item SET edit_auth_able=1 WHERE code='Cafe24ProductManageUC'";
                   m_db.ExecuteNonQuerySilent(strSql);
                   strSql = "UPDATE authority_item SET del_auth_able=1 WHERE code='Cafe24ProductManageUC'";
                   m_db.ExecuteNonQuerySilent(strSql);

                   strSql = "UPDATE authority_item SET input_auth_able=1 WHERE code='Cafe24OrderManageUC'";
                   m_db.ExecuteNonQuerySilent(strSql);
                   strSql = "UPDATE authority_item SET edit_auth_able=1 WHERE code='Cafe24OrderManageUC'";
                   m_db.ExecuteNonQuerySilent(strSql);
                   strSql = "UPDATE authority_item SET del_auth_able=1 WHERE code='Cafe24OrderManageUC'";
                   m_db.ExecuteNonQuerySilent(strSql);
               }
               // Step 4 appends "_1" to both names of each mapping row whose product name and
               // option name both equal the marker text. A marker value M becomes M_1 in both
               // columns. Rows where only one column matches are not touched, and renamed rows no
               // longer match the filter.
               if (_iCur_Ver < 4)
               {
                   strSql = "UPDATE cafe24_prod_sync SET";
                   strSql += " prodname = CONCAT(prodname, '_1'),";
                   strSql += " optionname = CONCAT(optionname, '_1')";
                   strSql += " WHERE prodname='배송비매핑' AND optionname='배송비매핑'";
                   m_db.ExecuteNonQuerySilent(strSql);
               }
               // Step 5 creates cafe24_prod_link first because the INSERT below fills it. The
               // four-column primary key lets one product link to several Cafe24 product codes and
               // option codes under each shop key.
               if (_iCur_Ver < 5)
               {
                   strSql = " CREATE TABLE `cafe24_prod_link` (";
                   strSql += " `c24_kcode` INT(11) NOT NULL COMMENT '카페24쇼핑몰키 고유번호',";
                   strSql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
                   strSql += " `cafe24_code` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '카페24 자체상품코드' COLLATE 'utf8_general_ci',";
                   strSql += " `code2` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '카페24 관리코드(옵션 자체코드)' COLLATE 'utf8_general_ci',";
                   strSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                   strSql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
                   // data_updated is refreshed by MySQL whenever the row changes. data_created has
                   // no default, so every insert must supply it, as the copy below does with
                   // now().
                   strSql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
                   strSql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
                   strSql += " PRIMARY KEY(`c24_kcode`, `pcode`, `cafe24_code`, `code2`) USING BTREE,";
                   strSql += " INDEX `idx_cafe24_prod_link__c24_kcode` (`c24_kcode`) USING BTREE,";
                   strSql += " INDEX `idx_cafe24_prod_link__pcode` (`pcode`) USING BTREE,";
                   strSql += " INDEX `idx_cafe24_prod_link__cafe24_code` (`cafe24_code`) USING BTREE,";
                   strSql += " INDEX `idx_cafe24_prod_link__code2` (`code2`) USING BTREE,";
                   strSql += " CONSTRAINT `fk_cafe24_prod_link__c24_kcode` FOREIGN KEY(`c24_kcode`) REFERENCES `cafe24_key` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
                   strSql += " CONSTRAINT `fk_cafe24_prod_link__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
                   strSql += " )";
                   strSql += " COMMENT = '카페24-천년 상품코드 연계 테이블'";
                   strSql += " COLLATE = 'utf8_general_ci'";
                   strSql += " ENGINE = InnoDB";
                   m_db.ExecuteNonQuerySilent(strSql);

                   // Copies existing links out of product_m. The join condition tests only
                   // cafe24_key columns, so each product with a non-empty cafe24_code is paired
                   // with every cafe24_key row having ocode 1 and shop_no 1. With no such key row
                   // nothing is inserted; with two such rows each product gets two rows with
                   // different c24_kcode values. Creator and updater are recorded as 0.
                   strSql = " INSERT INTO cafe24_prod_link";
                   strSql += " (c24_kcode, pcode, cafe24_code, code2, data_created, data_creator, data_updated, data_updater)";
                   strSql += " SELECT k.code, m.code, m.cafe24_code, m.code2, now(), 0, now(), 0";
                   strSql += " FROM product_m as m";
                   strSql += " INNER JOIN cafe24_key AS k ON k.ocode = 1 and k.shop_no = 1";
                   strSql += " WHERE m.cafe24_code <> ''";
                   m_db.ExecuteNonQuerySilent(strSql);
               }
               return true;
           }

           /// <summary>
           /// The target version is 3 and the guard-then-store pattern matches
           /// Cafe24Authority_Main. For example, a stored "1" runs steps 2 and 3 before "3" is
           /// saved.
           /// </summary>
           void RenlevikAuthority_Main()
           {
               int iCur_Ver = int.Parse(GVar.ConfigDB.GetValue("의료기기DB_VER", "0"));
               if (iCur_Ver == 3) return;       //버젼이 같으면 패치 하지 않음.
               if (iCur_Ver > 3) return;        //패치보다 버젼이 높을 경우 업그레이드 하지 않음.
               if (RenlevikAuthority_Det(iCur_Ver) == true)
               {//버젼 업그레이드
                   GVar.ConfigDB.SetValue("의료기기DB_VER", 3.ToString());
               }
           }
           /// <summary>
           /// Steps 1 and 2 send their SQL through GVar.Db, while step 3 only calls
           /// UpdateAuthorityItem for three screen keys. The method has no false path.
           /// </summary>
           bool RenlevikAuthority_Det(int _iCur_Ver)
           {
               string strSql = string.Empty;

               if (_iCur_Ver < 1)
               {
                   // Adds all four columns in one ALTER statement. Each is a non-null string
                   // defaulting to empty, so existing product rows start with empty values.
                   strSql = "ALTER TABLE `product_m`";
                   strSql += " ADD COLUMN `adtstadd` VARCHAR(8) NOT NULL DEFAULT '' COMMENT '기준일자',";
                   strSql += " ADD COLUMN `mxcprc` VARCHAR(23) NOT NULL DEFAULT '' COMMENT '상한금액',";
                   strSql += " ADD COLUMN `beforeadtstadd` VARCHAR(8) NOT NULL DEFAULT '' COMMENT '이전기준일자',";
                   strSql += " ADD COLUMN `beforemxcprc` VARCHAR(23) NOT NULL DEFAULT '' COMMENT '이전상한금액'";
                   GVar.Db.ExecuteNonQuerySilent(strSql);
               }
               if (_iCur_Ver < 2)
               {
                   // The foreign key on udi_midx requires udi_stock to exist with an integer midx
                   // column. Deleting a udi_stock row cascades to the stock-check rows that
                   // reference it.
                   strSql = "CREATE TABLE `stock_check_udi` (";
                   strSql += " `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '재고실사마스터',";
                   strSql += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
                   strSql += " `udi_midx` INT(11) NOT NULL COMMENT 'UDI입고KEY',";
                   strSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                   strSql += " PRIMARY KEY (`midx`) USING BTREE,";
                   strSql += " INDEX `fk_stock_check_udi__udi_midx` (`udi_midx`) USING BTREE,";
                   strSql += " CONSTRAINT `fk_stock_check_udi__udi_midx` FOREIGN KEY (`udi_midx`) REFERENCES `udi_stock` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE)";
                   strSql += " COMMENT='재고실사 udi 입고연동건'";
                   strSql += " COLLATE = 'utf8_general_ci'";
                   strSql += " ENGINE = INNODB";
                   GVar.Db.ExecuteNonQuerySilent(strSql);
               }
               if (_iCur_Ver < 3)
               {
                   // The three calls differ in label, in the number passed (50, 50, 10) and in
                   // their boolean flags. The first call passes true in the first and third flag
                   // positions, and the third call passes true only in the first.
                   UpdateAuthorityItem("RenlevikStockCheckManageUC", "[의료기기] UDI재고실사", 50, true, false, true, false, false);
                   UpdateAuthorityItem("RenlevikStockManageUC", "[의료기기] 의료기기 재고관리", 50, false, false, false, false, false);
                   UpdateAuthorityItem("RenlevikStockBeginManage2UC", "[의료기기] UDI기초재고관리", 10, true, false, false, false, false);
               }
               return true;
           }
           void HillsAuthority_Main()
           {
               // The target version is 2, and version 2 is stored whenever the guards pass,
               // because HillsAuthority_Det always returns true.
               int iCur_Ver = int.Parse(GVar.ConfigDB.GetValue("힐스펫DB_VER", "0"));
               if (iCur_Ver == 2) return;       //버젼이 같으면 패치 하지 않음.
               if (iCur_Ver > 2) return;        //패치보다 버젼이 높을 경우 업그레이드 하지 않음.
               if (HillsAuthority_Det(iCur_Ver) == true)
               {//버젼 업그레이드
                   GVar.ConfigDB.SetValue("힐스펫DB_VER", 2.ToString());
               }
           }
           bool HillsAuthority_Det(int _iCur_Ver)
           {
               string strSql = string.Empty;

               if (_iCur_Ver < 1)
               {
                   // Step 1 adds a 0/1 flag to customers that defaults to 0, so every existing
                   // customer starts unset.
                   strSql = "ALTER TABLE `customers`";
                   strSql += " ADD COLUMN `headofferyn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '가나상사 주문개발건 - 본사자료전송동의(0:미동의, 1:동의)'";
                   GVar.Db.ExecuteNonQuerySilent(strSql);
               }
               if (_iCur_Ver < 2)
               {
                   // Step 2 registers category 100 and its codes 0 to 5 in the code dictionary,
                   // then adds customers.hills_channel, whose values are those codes. The column
                   // default of 0 matches the dictionary entry whose name is empty.
                   strSql = "INSERT INTO `code_dict_category` (`code`, `name`) VALUES ('100', '채널구분')";
                   GVar.Db.ExecuteNonQuerySilent(strSql);
                   strSql = "INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES ('100', '0', '')";
                   strSql += ", ('100', '1', 'Vet (B&M)')";
                   strSql += ", ('100', '2', 'Pet')";
                   strSql += ", ('100', '3', 'Breeder')";
                   strSql += ", ('100', '4', 'Vet (eTailers)')";
                   strSql += ", ('100', '5', 'Not Gana')";
                   GVar.Db.ExecuteNonQuerySilent(strSql);

                   strSql = "ALTER TABLE `customers`";
                   strSql += " ADD COLUMN  `hills_channel` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '가나상사 주문개발건 - 채널구분[CAT:100](0:미지정, 1:Vet (B&M), 2:Pet, 3:Breeder, 4:Vet (eTailers), 5:Not Gana)'";
                   GVar.Db.ExecuteNonQuerySilent(strSql);
               }
               return true;
           }
           void Delivery_Main()
           {
               // This area has a single step, so the target version is 1.
               int iCur_Ver = int.Parse(GVar.ConfigDB.GetValue("공통택배DB_VER", "0"));
               if (iCur_Ver == 1) return;       //버젼이 같으면 패치 하지 않음.
               if (iCur_Ver > 1) return;        //패치보다 버젼이 높을 경우 업그레이드 하지 않음.
               if (Delivery_Det(iCur_Ver) == true)
               {//버젼 업그레이드
                   GVar.ConfigDB.SetValue("공통택배DB_VER", 1.ToString());
               }
           }
           bool Delivery_Det(int _iCur_Ver)
           {
               string strSql = string.Empty;

               if (_iCur_Ver < 1)
               {
                   // Adds the deliverysaleyn flag with a default of 0, so existing customers keep
                   // the behaviour of the unset value.
                   strSql = "ALTER TABLE `customers`";
                   strSql += " ADD COLUMN `deliverysaleyn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '송장옵션사용시 - 매출자료 배송지 사용'";
                   GVar.Db.ExecuteNonQuerySilent(strSql);
               }
               return true;
           }

           /// <summary>
           /// One `&gt;= 2` test here covers both the equal and the newer case, which the other
           /// *_Main methods test separately. Version 2 is stored only when IlogenFrt_Det returns
           /// true, so a failed step leaves the old number in place and the whole patch is tried
           /// again on the next run.
           /// </summary>
           void IlogenFrt_Main()
           {
               int iCur_Ver = int.Parse(GVar.ConfigDB.GetValue("로젠택배운임DB_VER", "0"));
               if (iCur_Ver >= 2) return;       //버젼이 같으면 패치 하지 않음.
               if (IlogenFrt_Det(iCur_Ver) == true)
               {//버젼 업그레이드
                   GVar.ConfigDB.SetValue("로젠택배운임DB_VER", 2.ToString());
               }
           }
           /// <summary>
           /// Both steps walk a fixed list of tables, skip any table that does not exist, and add
           /// the column only where it is missing. This lets the method run again after a partial
           /// failure without repeating tables that are already done.
           /// </summary>
           bool IlogenFrt_Det(int _iCur_Ver)
           {
               if (_iCur_Ver < 1)
               {
                   string[] ai_Table = { "sale_d", "buy_d", "sale_d_invoice" };

                   foreach (string str_Table in ai_Table)
                   {
                       if (GVar.Db.IsExistTable(str_Table) == true)
                       {
                           if (GVar.Db.IsExistColumn(str_Table, "invoiceno_ilogen_frt") == false)
                           {
                               string strSql = "ALTER TABLE `" + str_Table + "`";
                               strSql += " ADD COLUMN `invoiceno_ilogen_frt` INT(11) NOT NULL DEFAULT '0' COMMENT '로젠택배 운임구분[0:미선택(freight_term 기준), 1:선불, 2:착불, 3:신용]'";
                               GVar.Db.ExecuteNonQuerySilent(strSql);

                               // Re-reading the column after the ALTER is how success is detected
                               // here. Returning false skips the remaining tables and step 2, and
                               // leaves the stored version unchanged.
                               if (GVar.Db.IsExistColumn(str_Table, "invoiceno_ilogen_frt") == false)
                                   return false;           // 필드가 없을 경우 에러!!
                           }
                       }
                   }
               }
               if (_iCur_Ver < 2)
               {
                   // Step 2 covers one more table than step 1: ilogen_invoice, which receives only
                   // shipcharge.
                   string[] ai_Table = { "sale_d", "buy_d", "sale_d_invoice", "ilogen_invoice" };

                   foreach (string str_Table in ai_Table)
                   {
                       if (GVar.Db.IsExistTable(str_Table) == true)
                       {
                           if (GVar.Db.IsExistColumn(str_Table, "shipcharge") == false)
                           {
                               string strSql = "ALTER TABLE `" + str_Table + "`";
                               strSql += " ADD COLUMN `shipcharge` DOUBLE NOT NULL DEFAULT '0' COMMENT '배송비'";
                               GVar.Db.ExecuteNonQuerySilent(strSql);

                               if (GVar.Db.IsExistColumn(str_Table, "shipcharge") == false)
                                   return false;           // 필드가 없을 경우 에러!!
                           }
                       }
                   }
               }
               return true;
           }

           void ExpriationAuthority_Main()
           {
               // The target version is 3, and it advances only if ExpriationAuthority_Det returns
               // true.
               int iCur_Ver = int.Parse(GVar.ConfigDB.GetValue("소비기한DB_VER", "0"));
               if (iCur_Ver == 3) return;       //버젼이 같으면 패치 하지 않음.
               if (iCur_Ver > 3) return;        //패치보다 버젼이 높을 경우 업그레이드 하지 않음.
               if (ExpriationAuthority_Det(iCur_Ver) == true)
               {//버젼 업그레이드
                   GVar.ConfigDB.SetValue("소비기한DB_VER", 3.ToString());
               }
           }
           /// <summary>
           /// Steps 1 and 2 register one authority item each. Step 3 is the only step that can make
           /// this method return false.
           /// </summary>
           bool ExpriationAuthority_Det(int _iCur_Ver)
           {
               string strSql = string.Empty;

               if (_iCur_Ver < 1)
               {
                   UpdateAuthorityItem("ExpriationStockEditManageUC", "[소비기한] 소비기한상품 재고조정", 50, true, false, true, false, false);
               }
               if (_iCur_Ver < 2)
               {
                   UpdateAuthorityItem("ExpriationStockReportUC", "[소비기한] 소비기한상품 재고현황", 50, false, false, false, false, false);
               }
               if (_iCur_Ver < 3)
               {
                   // The existence check makes step 3 repeatable, because a table that already
                   // exists counts as done.
                   if (m_db.IsExistTable("buy_d_expriation") == false)
                   {
                       strSql = "CREATE TABLE `buy_d_expriation` (";
                       strSql += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
                       strSql += " `seq` INT(11) NOT NULL COMMENT '디테일순번',";
                       strSql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
                       strSql += " `expriation_seq` INT(11) NOT NULL DEFAULT '0' COMMENT '소비기한 순번',";
                       strSql += " `expriation_date` DATE NOT NULL COMMENT '소비기한/제조일자',";
                       strSql += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
                       strSql += " `expriation_midx` INT(11) NULL DEFAULT NULL COMMENT '소비기한입고KEY',";
                       strSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                       // Rows are keyed by purchase detail (midx, seq), product and expiration
                       // sequence, so one purchase line can hold several expiration dates.
                       // Deleting the buy_d line or the expriation_stock row cascades to these
                       // rows, while ON DELETE RESTRICT on pcode blocks deleting a product that
                       // still has rows here.
                       strSql += " PRIMARY KEY(`midx`, `seq`, `pcode`, `expriation_seq`),";
                       strSql += " INDEX `fk_buy_d_expriation__pcode` (`pcode`),";
                       strSql += " INDEX `fk_buy_d_expriation__udi_midx` (`expriation_midx`),";
                       strSql += " CONSTRAINT `fk_buy_d_expriation__midx_seq` FOREIGN KEY(`midx`, `seq`) REFERENCES `buy_d` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE CASCADE,";
                       strSql += " CONSTRAINT `fk_buy_d_expriation__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
                       strSql += " CONSTRAINT `fk_buy_d_expriation__expriation_midx` FOREIGN KEY(`expriation_midx`) REFERENCES `expriation_stock` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE";
                       strSql += " )";
                       strSql += " COMMENT = '[소비기한]제품 매입출고내역'";
                       strSql += " COLLATE = 'utf8_general_ci'";
                       strSql += " ENGINE = INNODB";
                       // A negative result from ExecuteNonQuerySilent is treated as failure: false
                       // is returned, version 3 is not stored, and the CREATE is attempted again
                       // on the next run.
                       if (m_db.ExecuteNonQuerySilent(strSql) < 0)
                           return false;
                   }
               }

               return true;
           }
           void ZalletraAuthority_Main()
           {
               // The target version is 3, stored whenever the guards pass, because
               // ZalletraAuthority_Det has no false path.
               int iCur_Ver = int.Parse(GVar.ConfigDB.GetValue("동광개별DB_VER", "0"));
               if (iCur_Ver == 3) return;       //버젼이 같으면 패치 하지 않음.
               if (iCur_Ver > 3) return;        //패치보다 버젼이 높을 경우 업그레이드 하지 않음.
               if (ZalletraAuthority_Det(iCur_Ver) == true)
               {//버젼 업그레이드
                   GVar.ConfigDB.SetValue("동광개별DB_VER", 3.ToString());
               }
           }
           bool ZalletraAuthority_Det(int _iCur_Ver)
           {
               string strSql = string.Empty;

               // Step 1 registers five logistics and sale-invoice authority items. Only the third
               // and fifth calls pass true in the first flag position, and the third also passes
               // true in the third position.
               if (_iCur_Ver < 1)
               {
                   UpdateAuthorityItem("PackingWindow", "[물류관리] 패킹처리", 90, false, false, false, false, false);
                   UpdateAuthorityItem("PackingReprotUC", "[물류관리] 패킹리스트현황", 90, false, false, false, false, false);
                   UpdateAuthorityItem("ZalletraSaleDeilCalManageUC", "매출자료 대기송장 생성관리", 90, true, false, true, false, false);
                   UpdateAuthorityItem("ZalletraSaleInvoiceOutPutManageUC_SALE", "매출자료 배송박스별 송장출력", 90, false, false, false, false, false);
                   UpdateAuthorityItem("ZalletraSaleDeliveryListManageUC", "송장별 피킹리스트", 90, true, false, false, false, false);
               }
               if (_iCur_Ver < 2)
               {
                   // saletaxtype is nullable with a default of 0, unlike the NOT NULL flag columns
                   // added elsewhere in this file. Its column comment lists the values 0 to 2.
                   strSql = " ALTER TABLE `sale_ord_s`";
                   strSql += " ADD COLUMN `saletaxtype` TINYINT(4) NULL DEFAULT '0' COMMENT '(마바상회주문개발) 세금계산서 처리요청여부(0:요청없음, 1:세금계산서발행요청, 2:현금영수증발행요청)'";
                   GVar.Db.ExecuteNonQuerySilent(strSql);
               }
               if (_iCur_Ver < 3)
               {
                   // Step 3 adds a quantity threshold and a discount amount to product_m in one
                   // statement. Both default to 0, so existing products start at 0.
                   strSql = " ALTER TABLE `product_m`";
                   strSql += " ADD COLUMN `zalletra_qty_base` DOUBLE NOT NULL DEFAULT '0' COMMENT '마바상회(갯수할인기준)',";
                   strSql += " ADD COLUMN `zalletra_qty_price` DOUBLE NOT NULL DEFAULT '0' COMMENT '마바상회(객수할인액)'";
                   GVar.Db.ExecuteNonQuerySilent(strSql);
               }
               return true;
           }
           void BrinelixAuthority_Main()
           {
               // The target version is 4, and it is stored whenever the guards pass.
               int iCur_Ver = int.Parse(GVar.ConfigDB.GetValue("햇품유통개별DB_VER", "0"));
               if (iCur_Ver == 4) return;       //버젼이 같으면 패치 하지 않음.
               if (iCur_Ver > 4) return;        //패치보다 버젼이 높을 경우 업그레이드 하지 않음.
               if (BrinelixAuthority_Det(iCur_Ver) == true)
               {//버젼 업그레이드
                   GVar.ConfigDB.SetValue("햇품유통개별DB_VER", 4.ToString());
               }
           }
           bool BrinelixAuthority_Det(int _iCur_Ver)
           {
               string strSql = string.Empty;

               if (_iCur_Ver < 1)
               {
                   UpdateAuthorityItem("BrinelixCustManageUC", "[자차샵] 회원관리", 90, false, false, false, false, false);
                   UpdateAuthorityItem("BrinelixOrderManageUC", "[자차샵] 주문관리", 90, false, false, false, false, false);
               }
               if (_iCur_Ver < 2)
               {
                   UpdateAuthorityItem("BrinelixShipMentListManageUC", "[자차상사] 출고리스트 관리", 30, false, false, false, false, false);
                   UpdateAuthorityItem("BrinelixApprovalYn", "[자차상사] 출고리스트 승인권한", 30, false, false, false, false, false);
               }
               if (_iCur_Ver < 3)
               {
                   // Steps 3 and 4 run through GVar.Db.ExecuteNonQuery, not the
                   // ExecuteNonQuerySilent call used by most other steps. In step 4 the column is
                   // added before its authority item is registered.
                   strSql = " ALTER TABLE `customers`";
                   strSql += " ADD COLUMN `noprintamt` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '자차상사주문개발건(거래명세표 금액 표기제한)'";
                   GVar.Db.ExecuteNonQuery(strSql);
               }
               if (_iCur_Ver < 4)
               {
                   strSql = " ALTER TABLE `customers`";
                   strSql += " ADD COLUMN `brinelix_temp_allow` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '거래임시허용(자차상사주문개발건)'";
                   GVar.Db.ExecuteNonQuery(strSql);

                   UpdateAuthorityItem("BrinelixCustTempAllow", "[자차상사] 거래임시허용 처리권한", 10, false, false, false, false, false);
               }
               return true;
           }
           void MjOpenMarketAuthority_Main()
           {
               // The target version is 3. This area runs no SQL of its own; it only calls
               // UpdateAuthorityItem.
               int iCur_Ver = int.Parse(GVar.ConfigDB.GetValue("오픈마켓권한VER", "0"));
               if (iCur_Ver == 3) return;       //버젼이 같으면 패치 하지 않음.
               if (iCur_Ver > 3) return;        //패치보다 버젼이 높을 경우 업그레이드 하지 않음.
               if (MjOpenMarketAuthority_Det(iCur_Ver) == true)
               {//버젼 업그레이드
                   GVar.ConfigDB.SetValue("오픈마켓권한VER", 3.ToString());
               }
           }
           bool MjOpenMarketAuthority_Det(int _iCur_Ver)
           {
               if (_iCur_Ver < 1)
               {
                   UpdateAuthorityItem("OMBaseManageUC", "오픈마켓 기초관리", 90, true, false, false, false, false);
                   UpdateAuthorityItem("OMProdManageUC", "오픈마켓 상품관리", 90, true, false, false, false, false);
                   UpdateAuthorityItem("OMProdMappingUC", "오픈마켓 상품매핑", 90, true, false, false, false, false);
                   UpdateAuthorityItem("OMOrderManageUC", "오픈마켓 주문관리", 90, true, false, false, false, false);
                   UpdateAuthorityItem("OMInvoiceManageUC", "오픈마켓 송장관리", 90, true, false, false, false, false);
                   UpdateAuthorityItem("OMClaimManageUC", "오픈마켓 클레임관리", 90, true, false, false, false, false);
               }
               if (_iCur_Ver < 2)
               {
                   // Step 2 calls UpdateAuthorityItem again with the same key as the last step-1
                   // call but a different label. Starting from version 0, both calls run, with
                   // step 1's call first.
                   UpdateAuthorityItem("OMClaimManageUC", "오픈마켓 문의관리", 90, true, false, false, false, false);
               }
               if (_iCur_Ver < 3)
               {
                   UpdateAuthorityItem("MjOpenMarketManage", "천년오픈마켓 사용권한", 90, false, false, false, false, false);
               }
               return true;
           }
           void BrarevioAuthority_Main()
           {
               // The target version is 2, stored whenever the guards pass.
               int iCur_Ver = int.Parse(GVar.ConfigDB.GetValue("쌍용리프트DB_VER", "0"));
               if (iCur_Ver == 2) return;       //버젼이 같으면 패치 하지 않음.
               if (iCur_Ver > 2) return;        //패치보다 버젼이 높을 경우 업그레이드 하지 않음.
               if (BrarevioAuthority_Det(iCur_Ver) == true)
               {//버젼 업그레이드
                   GVar.ConfigDB.SetValue("쌍용리프트DB_VER", 2.ToString());
               }
           }
           bool BrarevioAuthority_Det(int _iCur_Ver)
           {
               string strSql = string.Empty;

               if (_iCur_Ver < 1)
               {
                   // Adds all eight order-request columns to sale_ord_m in one ALTER. The two type
                   // columns default to 0, which their comments list as the unset value; the
                   // amount columns default to 0.
                   strSql = "ALTER TABLE `sale_ord_m`";
                   strSql += " ADD COLUMN `ask_delivery_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '카타기계주문개발(택배사(0:미정, 1:경동, 2:대신,3:쿽서비스, 4:방문수령, 5:기타))',";
                   strSql += " ADD COLUMN `ask_shipping_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '카타기계주문개발(배송방법(0:미정, 1:현불화물, 2:현불택배, 3:착불화물,4:착불택배,5:직접수령))',";
                   strSql += " ADD COLUMN `ask_packing` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '카타기계주문개발(포장상태)',";
                   strSql += " ADD COLUMN `ask_memo` VARCHAR(255) NOT NULL DEFAULT '' COMMENT '카타기계주문개발(메모)',";
                   strSql += " ADD COLUMN `ask_price` DOUBLE NOT NULL DEFAULT '0' COMMENT '카타기계주문개발(개별단가)',";
                   strSql += " ADD COLUMN `ask_ship_charge` DOUBLE NOT NULL DEFAULT '0' COMMENT '카타기계주문개발(운임)',";
                   strSql += " ADD COLUMN `ask_special_charge` DOUBLE NOT NULL DEFAULT '0' COMMENT '카타기계주문개발(특별운임)',";
                   strSql += " ADD COLUMN `ask_etc_charge` DOUBLE NOT NULL DEFAULT '0' COMMENT '카타기계주문개발(기타운임)'";
                   GVar.Db.ExecuteNonQuerySilent(strSql);
               }
               if (_iCur_Ver < 2)
               {
                   UpdateAuthorityItem("ShipAskOrdListManageUC", "주문화물 발송현황", 40, false, false, false, false, false);
               }
               return true;
           }

           void TorrovikAuthority_Main()
           {
               // The target version is 2, stored whenever the guards pass.
               int iCur_Ver = int.Parse(GVar.ConfigDB.GetValue("참조은산업DB_VER", "0"));
               if (iCur_Ver == 2) return;       //버젼이 같으면 패치 하지 않음.
               if (iCur_Ver > 2) return;        //패치보다 버젼이 높을 경우 업그레이드 하지 않음.
               if (TorrovikAuthority_Det(iCur_Ver) == true)
               {//버젼 업그레이드
                   GVar.ConfigDB.SetValue("참조은산업DB_VER", 2.ToString());
               }
           }
           bool TorrovikAuthority_Det(int _iCur_Ver)
           {
               string strSql = string.Empty;

               if (_iCur_Ver < 1)
               {
                   UpdateAuthorityItem("LorsarixPinkingOrderReportUC", "매출피킹보고서", 30, false, false, false, false, false);
               }
               if (_iCur_Ver < 2)
               {
                   // Step 2 creates the shortage log before registering its report item. Its three
                   // foreign keys require offices, storehouses and product_m to exist, and
                   // deleting an office, storehouse or product cascades to that row's shortage
                   // entries. code is auto-increment, so each logged shortage is a separate row.
                   strSql = "CREATE TABLE `stock_shortage_history` (";
                   strSql += " `code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '고유번호',";
                   strSql += " `dealdate` DATE NOT NULL COMMENT '재고부족일자',";
                   strSql += " `ocode` INT(11) NOT NULL COMMENT '사업장코드',";
                   strSql += " `scode` INT(11) NOT NULL COMMENT '창고코드',";
                   strSql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
                   strSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                   strSql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
                   strSql += " PRIMARY KEY(`code`),";
                   strSql += " INDEX `idx_stock_shortage_history__dealdate` (`dealdate`),";
                   strSql += " INDEX `fk_stock_shortage_history__ocode` (`ocode`),";
                   strSql += " INDEX `fk_stock_shortage_history__scode` (`scode`),";
                   strSql += " INDEX `fk_stock_shortage_history__pcode` (`pcode`),";
                   strSql += " CONSTRAINT `fk_stock_shortage_history__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
                   strSql += " CONSTRAINT `fk_stock_shortage_history__scode` FOREIGN KEY(`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
                   strSql += " CONSTRAINT `fk_stock_shortage_history__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
                   strSql += " )";
                   strSql += " COMMENT = '재고부족이력로그(파하상사 주문개발)'";
                   strSql += " COLLATE = 'utf8_general_ci'";
                   strSql += " ENGINE = INNODB";
                   m_db.ExecuteNonQuery(strSql);

                   UpdateAuthorityItem("LorsarixStockShortageReportUC", "재고부족기록현황", 30, false, false, false, false, false);
               }
               return true;
           }
           void BrimenoAuthority_Main()
           {
               // The target version is 2, stored whenever the guards pass.
               int iCur_Ver = int.Parse(GVar.ConfigDB.GetValue("시온산업Auth_VER", "0"));
               if (iCur_Ver == 2) return;       //버젼이 같으면 패치 하지 않음.
               if (iCur_Ver > 2) return;        //패치보다 버젼이 높을 경우 업그레이드 하지 않음.
               if (BrimenoAuthority_Det(iCur_Ver) == true)
               {//버젼 업그레이드
                   GVar.ConfigDB.SetValue("시온산업Auth_VER", 2.ToString());
               }
           }
           bool BrimenoAuthority_Det(int _iCur_Ver)
           {
               string strSql = string.Empty;

               if (_iCur_Ver < 1)
               {
                   UpdateAuthorityItem("OtherShopMallDataSearch", "다른담당자의 쇼핑몰주문내역 조회", 40, false, false, false, false, false);
               }
               if (_iCur_Ver < 2)
               {
                   // pointedit_code is nullable with a NULL default, so existing receive rows hold
                   // NULL rather than a code.
                   strSql = "ALTER TABLE `receive`";
                   strSql += " ADD COLUMN `pointedit_code` INT(11) NULL DEFAULT NULL COMMENT '포인트 조정코드(타파상사 주문개발건)'";
                   m_db.ExecuteNonQuerySilent(strSql);
               }
               return true;
           }

           /// <summary>
           /// Runs the ALTER only when GVar.ConfigDB.AddonShopManage is true. Otherwise nothing
           /// runs, and true is returned in both cases.
           /// </summary>
           bool Patch_v60()
           {
               string strSql = string.Empty;

               if (GVar.ConfigDB.AddonShopManage == true)
               {
                   strSql = " ALTER TABLE `product_s` ADD COLUMN `rep_yn` TINYINT(1) NOT NULL DEFAULT 0 COMMENT '대표상품 여부(0,1)'";
                   m_db.ExecuteNonQuery(strSql);
               }

               return true;
           }

           /// <summary>
           /// Unlike the calls in the *_Det methods, this call passes true as its last boolean and
           /// adds two more arguments: an empty string and "ALL_USERS".
           /// </summary>
           bool Patch_v61()
           {
               UpdateAuthorityItem("(3S)SaleSaveUC_ShowMisu", "[천년3S] 전표등록화면 미수금/미불금 표시", 90, false, false, false, false, true, "", "ALL_USERS");
               return true;
           }

           bool Patch_v62()
           {
               UpdateAuthorityItem("ProjectCustomerBalanceReportUC", "프로젝트별 기간차액 및 이익률", 90, false, false, false, false, false, "", "ALL_USERS");
               return true;
           }

           /// <summary>
           /// The first call passes "ALL_USERS" after the empty string. The second passes true as
           /// its last boolean and only the empty string after it.
           /// </summary>
           bool Patch_v63()
           {
               UpdateAuthorityItem("RecvPayImportUC_SALE", "입금 엑셀 가져오기", 30, false, false, false, false, false, "", "ALL_USERS");
               UpdateAuthorityItem("(3S)Use_Olny_MyData", "[천년3S] 본인 자료만 사용(담당별/상품별 매출집계)", 90, false, false, false, false, true, "");
               return true;
           }
    }
}

// AddonRegisterWindow: 애드온 등록 때 만드는 표 중 첫 커밋에 CREATE 문이 없는 것들. 각 표의 열은 그 표를 읽고 쓰는 코드의 SQL에서
// 가져왔다 (형제 DbUpdate_NormGroupManage처럼 만들고, 이미 있으면 조용히 넘어간다).
//   창고그룹관리: storehouses_category, storehouses.store_cate_code (StorehousesCategoryGroupTable, StoreHouseManageUC)
//   TaxRefund: taxrefunddata, receive/payment.taxRefund_Key (PosCashPayWindow, PosSaleFindWindow, 보고서의 LEFT JOIN)
//   모두싸인: modusign_key, modusign_list_m/_d, customers.ms_doc_* (ModuSign*Table, ModModuSign, CustomersTable)
//   벨벳쇼핑몰연동: sollazosync_cust/_prod/_sale_m (SollazoOrderManageUC, SollazoOrderOptionWindow)
//   국민바로erp연동: kb_baroerp_office_key, kb_transfer_m/_d (KbBaroErpOfficeKeyTable, KbTransferMstTable, KbTransferDetTable)
namespace J3Main
{
    public partial class AddonRegisterWindow
    {
        /// <summary>
        /// TABLE_TAIL goes after the closing ") COMMENT='...'" of every CREATE here, and its
        /// leading space keeps it apart from that clause. Each table built here is therefore InnoDB
        /// with the utf8 character set and utf8_general_ci collation. InnoDB is the engine that
        /// enforces the foreign keys declared in modusign_list_d and kb_transfer_d.
        /// </summary>
        private const string TABLE_TAIL = " ENGINE=InnoDB CHARSET=utf8 COLLATE=utf8_general_ci";
        /// <summary>
        /// Every fragment ends in a comma, so DATA_COLUMNS must be followed by another column or by
        /// the PRIMARY KEY clause and can never be the last item. data_created has no default, so
        /// inserts must supply it, as the storehouses_category seed does with NOW(). MySQL fills
        /// data_updated on insert and on every change. Only storehouses_category and taxrefunddata
        /// use this constant.
        /// </summary>
        private const string DATA_COLUMNS =
              " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',"
            + " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',"
            + " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',"
            + " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";

        /// <summary>
        /// Runs three statements in this order: create storehouses_category, seed its code-0 row,
        /// then add storehouses.store_cate_code. INSERT IGNORE turns a duplicate code 0 on a second
        /// run into a warning instead of an error. No foreign key ties store_cate_code to the
        /// category table, so the ALTER does not depend on the seed having landed. The method
        /// returns true without reading any result.
        /// </summary>
        private bool DbUpdate_StoreGroup()
        {
            // code has no AUTO_INCREMENT, so the seed's 0 is stored exactly as given, and every
            // other category needs an explicit code chosen by whatever code inserts it.
            GVar.Db.ExecuteNonQuerySilent("CREATE TABLE `storehouses_category` ("
                + " `code` INT(11) NOT NULL COMMENT '창고구분코드',"
                + " `name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '창고구분명',"
                + " `remarks` VARCHAR(100) NULL DEFAULT NULL COMMENT '비고',"
                + DATA_COLUMNS
                + " PRIMARY KEY (`code`)"
                + ") COMMENT='창고구분'" + TABLE_TAIL);
            // 창고 목록은 store_cate_code로 INNER JOIN 하므로 기본값 0이 가리킬 기본 구분(고치거나 지울 수 없는 0번)을 넣는다 (bomlist_seq와 같이).
            GVar.Db.ExecuteNonQuerySilent("INSERT IGNORE INTO `storehouses_category` (`code`, `name`, `remarks`, `data_created`, `data_creator`, `data_updater`) VALUES (0, '(미지정)', '', NOW(), 0, 0)");
            // If the column already exists, MySQL rejects this ALTER as a duplicate column. The
            // existing column and its stored values then stay as they were.
            GVar.Db.ExecuteNonQuerySilent("ALTER TABLE `storehouses` ADD COLUMN `store_cate_code` INT(11) NOT NULL DEFAULT '0' COMMENT '창고구분'");
            return true;
        }

        /// <summary>
        /// Creates taxrefunddata first, then adds a nullable taxRefund_Key to receive and to
        /// payment. Each ALTER is separate, so one table can gain the column even if the other
        /// statement does not apply. The new columns default to NULL and carry no foreign key.
        /// Existing rows in both tables keep NULL, and nothing checks that a stored key matches a
        /// taxrefunddata.midx.
        /// </summary>
        private bool DbUpdate_TaxRefund()
        {
            // midx is AUTO_INCREMENT, and the taxRefund_Key columns added below are commented as
            // holding this value. recv_nidx is nullable and gets its own index, so rows can be
            // looked up by it.
            GVar.Db.ExecuteNonQuerySilent("CREATE TABLE `taxrefunddata` ("
                + " `midx` INT(11) NOT NULL AUTO_INCREMENT,"
                + " `recv_nidx` INT(11) NULL DEFAULT NULL COMMENT '수금번호',"
                + " `agreeno` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '승인번호',"
                + " `agreedate` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '승인일자',"
                + " `returnstate` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '0:취소, 1:승인',"
                + " `recv_tot_price` DOUBLE NOT NULL DEFAULT '0' COMMENT '판매금액',"
                + " `recv_vat` DOUBLE NOT NULL DEFAULT '0' COMMENT '부가세',"
                + " `dpl_tax` DOUBLE NOT NULL DEFAULT '0' COMMENT '개별소비세',"
                + " `ic_tax` DOUBLE NOT NULL DEFAULT '0' COMMENT '교육세',"
                + " `total_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',"
                + " `refund_price` DOUBLE NOT NULL DEFAULT '0' COMMENT '환급액',"
                + " `refund_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '환급구분',"
                + " `SerialNumber` VARCHAR(50) NOT NULL DEFAULT '',"
                + " `terminalID` VARCHAR(50) NOT NULL DEFAULT '',"
                + " `passport_Number` VARCHAR(255) NOT NULL DEFAULT '' COMMENT '여권번호(암호화)',"
                + " `passport_Name` VARCHAR(255) NOT NULL DEFAULT '' COMMENT '여권 이름(암호화)',"
                + " `passport_NA` VARCHAR(255) NOT NULL DEFAULT '' COMMENT '국적(암호화)',"
                + DATA_COLUMNS
                + " PRIMARY KEY (`midx`),"
                + " INDEX `idx_taxrefunddata__recv_nidx` (`recv_nidx`)"
                + ") COMMENT='텍스리펀 승인자료'" + TABLE_TAIL);
            GVar.Db.ExecuteNonQuerySilent("ALTER TABLE `receive` ADD COLUMN `taxRefund_Key` INT(11) NULL DEFAULT NULL COMMENT '텍스리펀(taxrefunddata.midx)'");
            GVar.Db.ExecuteNonQuerySilent("ALTER TABLE `payment` ADD COLUMN `taxRefund_Key` INT(11) NULL DEFAULT NULL COMMENT '텍스리펀(taxrefunddata.midx)'");
            return true;
        }

        /// <summary>
        /// Creates modusign_key, then modusign_list_m before modusign_list_d, because the detail's
        /// foreign key references the master. In the other order the detail CREATE fails.
        /// modusign_key stands alone: it has an ocode column but no foreign key.
        /// </summary>
        private bool DbUpdate_ModuSighManage()
        {
            GVar.Db.ExecuteNonQuerySilent("CREATE TABLE `modusign_key` ("
                + " `code` INT(11) NOT NULL AUTO_INCREMENT,"
                + " `ocode` INT(11) NOT NULL DEFAULT '0' COMMENT '사업장',"
                + " `login_email` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '로그인 이메일',"
                + " `api_key` VARCHAR(255) NOT NULL DEFAULT '' COMMENT 'API 키',"
                + " PRIMARY KEY (`code`)"
                + ") COMMENT='모두싸인 계정'" + TABLE_TAIL);
            GVar.Db.ExecuteNonQuerySilent("CREATE TABLE `modusign_list_m` ("
                + " `midx` INT(11) NOT NULL AUTO_INCREMENT,"
                + " `doc_id` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '문서ID',"
                + " `doc_status` VARCHAR(20) NULL DEFAULT NULL COMMENT 'DRAFT/PENDING/COMPLETED/ABORTED',"
                + " `req_email` VARCHAR(100) NULL DEFAULT NULL, `req_name` VARCHAR(100) NULL DEFAULT NULL,"
                + " `cur_sign_seq` INT(11) NULL DEFAULT NULL COMMENT '현재 서명 순서',"
                + " `abort_status` VARCHAR(20) NULL DEFAULT NULL, `abort_msg` VARCHAR(500) NULL DEFAULT NULL,"
                + " `abort_dttime` DATETIME NULL DEFAULT NULL, `abort_name_id` VARCHAR(100) NULL DEFAULT NULL,"
                + " `file_url` VARCHAR(1000) NULL DEFAULT NULL, `trail_url` VARCHAR(1000) NULL DEFAULT NULL,"
                + " `created_dttime` DATETIME NULL DEFAULT NULL, `updated_dttime` DATETIME NULL DEFAULT NULL, `started_dttime` DATETIME NULL DEFAULT NULL,"
                + " PRIMARY KEY (`midx`),"
                + " INDEX `idx_modusign_list_m__doc_id` (`doc_id`)"
                + ") COMMENT='모두싸인 문서'" + TABLE_TAIL);
            // Participants are keyed by (midx, seq), so a document holds each seq only once. ON
            // DELETE CASCADE removes a document's participants along with it, and ON UPDATE
            // CASCADE carries a changed midx into them.
            GVar.Db.ExecuteNonQuerySilent("CREATE TABLE `modusign_list_d` ("
                + " `midx` INT(11) NOT NULL, `seq` INT(11) NOT NULL,"
                + " `part_id` VARCHAR(100) NULL DEFAULT NULL, `part_type` VARCHAR(20) NULL DEFAULT NULL COMMENT 'SIGNER/VIEWER',"
                + " `part_name` VARCHAR(100) NULL DEFAULT NULL,"
                + " `sign_valid` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '서명 만기일 유효',"
                + " `valid_dttime` DATETIME NULL DEFAULT NULL,"
                + " `sign_method_type` VARCHAR(20) NULL DEFAULT NULL, `sign_method_value` VARCHAR(100) NULL DEFAULT NULL,"
                + " `signed_dttime` DATETIME NULL DEFAULT NULL,"
                + " PRIMARY KEY (`midx`, `seq`),"
                + " CONSTRAINT `fk_modusign_list_d__midx` FOREIGN KEY (`midx`) REFERENCES `modusign_list_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE"
                + ") COMMENT='모두싸인 문서 참여자'" + TABLE_TAIL);
            // The three customers columns are added in one ALTER, so MySQL adds all of them or
            // none. All three are nullable, so existing customers start with NULL in each.
            GVar.Db.ExecuteNonQuerySilent("ALTER TABLE `customers` ADD COLUMN `ms_doc_id` VARCHAR(100) NULL DEFAULT NULL COMMENT '모두싸인 문서ID',"
                + " ADD COLUMN `ms_doc_status` VARCHAR(20) NULL DEFAULT NULL COMMENT '모두싸인 문서상태',"
                + " ADD COLUMN `ms_doc_time` DATETIME NULL DEFAULT NULL COMMENT '모두싸인 문서일시'");
            return true;
        }

        /// <summary>
        /// Creates three sollazosync tables, none of which declares a foreign key, so their order
        /// does not matter and none needs rows elsewhere. sollazosync_cust and sollazosync_prod
        /// generate their own code. sollazosync_sale_m takes midx from the inserting code and
        /// allows one row per midx.
        /// </summary>
        private bool DbUpdate_Itweenn()
        {
            // The index lists mb_id before od_name, so it serves lookups by mb_id alone or by both
            // columns, but not by od_name alone.
            GVar.Db.ExecuteNonQuerySilent("CREATE TABLE `sollazosync_cust` ("
                + " `code` INT(11) NOT NULL AUTO_INCREMENT,"
                + " `ccode` INT(11) NOT NULL COMMENT '거래처',"
                + " `mb_id` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '쇼핑몰 회원ID',"
                + " `od_name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '주문자명',"
                + " PRIMARY KEY (`code`),"
                + " INDEX `idx_sollazosync_cust__mb_id` (`mb_id`, `od_name`)"
                + ") COMMENT='쇼핑몰 거래처 매핑'" + TABLE_TAIL);
            GVar.Db.ExecuteNonQuerySilent("CREATE TABLE `sollazosync_prod` ("
                + " `code` INT(11) NOT NULL AUTO_INCREMENT,"
                + " `pcode` INT(11) NOT NULL COMMENT '상품',"
                + " `it_id` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '쇼핑몰 상품ID',"
                + " `it_name` VARCHAR(255) NOT NULL DEFAULT '' COMMENT '쇼핑몰 상품명',"
                + " `io_id` VARCHAR(255) NOT NULL DEFAULT '' COMMENT '쇼핑몰 옵션ID',"
                + " PRIMARY KEY (`code`),"
                + " INDEX `idx_sollazosync_prod__it_id` (`it_id`)"
                + ") COMMENT='쇼핑몰 상품 매핑'" + TABLE_TAIL);
            GVar.Db.ExecuteNonQuerySilent("CREATE TABLE `sollazosync_sale_m` ("
                + " `midx` INT(11) NOT NULL COMMENT '매출전표',"
                + " `od_id` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '쇼핑몰 주문번호',"
                + " `status` VARCHAR(50) NOT NULL DEFAULT '', `od_settle_case` VARCHAR(50) NOT NULL DEFAULT '',"
                + " `od_refund_price` DOUBLE NOT NULL DEFAULT '0', `od_pg` VARCHAR(50) NOT NULL DEFAULT '',"
                + " `od_tno` VARCHAR(255) NOT NULL DEFAULT '', `od_app_no` VARCHAR(50) NOT NULL DEFAULT '',"
                + " `od_escrow` TINYINT(4) NOT NULL DEFAULT '0', `od_bank_account` VARCHAR(255) NOT NULL DEFAULT '',"
                + " `od_receipt_time` DATETIME NULL DEFAULT NULL, `sync_time` DATETIME NULL DEFAULT NULL,"
                + " PRIMARY KEY (`midx`),"
                + " INDEX `idx_sollazosync_sale_m__od_id` (`od_id`)"
                + ") COMMENT='쇼핑몰 주문 매출전환'" + TABLE_TAIL);
            return true;
        }

        /// <summary>
        /// kb_transfer_m must be created before kb_transfer_d, whose foreign key references it.
        /// kb_transfer_m spells out only data_created and data_creator instead of using
        /// DATA_COLUMNS, so it has no data_updated stamp, and every insert must supply
        /// data_created.
        /// </summary>
        private bool DbUpdate_KookminBaroErp()
        {
            GVar.Db.ExecuteNonQuerySilent("CREATE TABLE `kb_baroerp_office_key` ("
                + " `code` INT(11) NOT NULL AUTO_INCREMENT,"
                + " `ocode` INT(11) NOT NULL DEFAULT '0' COMMENT '사업장',"
                + " `bank_login_id` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '은행 로그인ID',"
                + " `bank_login_pwd` VARCHAR(255) NOT NULL DEFAULT '' COMMENT '은행 로그인 비밀번호',"
                + " PRIMARY KEY (`code`)"
                + ") COMMENT='국민바로ERP 사업장 계정'" + TABLE_TAIL);
            GVar.Db.ExecuteNonQuerySilent("CREATE TABLE `kb_transfer_m` ("
                + " `midx` INT(11) NOT NULL AUTO_INCREMENT,"
                + " `ocode` INT(11) NOT NULL DEFAULT '0', `dealdate` DATE NULL DEFAULT NULL,"
                + " `bankbook_code` INT(11) NOT NULL DEFAULT '0' COMMENT '출금통장',"
                + " `api_tran_cd` VARCHAR(20) NOT NULL DEFAULT '', `erpregno` VARCHAR(50) NOT NULL DEFAULT '' COMMENT 'ERP 등록번호',"
                + " `rtn_code` VARCHAR(20) NOT NULL DEFAULT '', `rtn_msg` VARCHAR(255) NOT NULL DEFAULT '',"
                + " `data_created` DATETIME NOT NULL COMMENT '자료등록일시', `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',"
                + " PRIMARY KEY (`midx`)"
                + ") COMMENT='국민바로ERP 이체요청'" + TABLE_TAIL);
            // Transfer lines are keyed by (midx, seq) and are removed with their transfer request
            // through ON DELETE CASCADE. payment_id and ccode default to 0 and have no foreign key
            // here.
            GVar.Db.ExecuteNonQuerySilent("CREATE TABLE `kb_transfer_d` ("
                + " `midx` INT(11) NOT NULL, `seq` INT(11) NOT NULL,"
                + " `payment_id` INT(11) NOT NULL DEFAULT '0' COMMENT '지급', `ccode` INT(11) NOT NULL DEFAULT '0' COMMENT '거래처',"
                + " `trans_bankcd` VARCHAR(10) NOT NULL DEFAULT '', `trans_acct_nb` VARCHAR(50) NOT NULL DEFAULT '',"
                + " `trans_amount` DOUBLE NOT NULL DEFAULT '0',"
                + " `rtn_code` VARCHAR(20) NOT NULL DEFAULT '', `rtn_msg` VARCHAR(255) NOT NULL DEFAULT '', `errcd` VARCHAR(20) NOT NULL DEFAULT '',"
                + " PRIMARY KEY (`midx`, `seq`),"
                + " CONSTRAINT `fk_kb_transfer_d__midx` FOREIGN KEY (`midx`) REFERENCES `kb_transfer_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE"
                + ") COMMENT='국민바로ERP 이체요청 상세'" + TABLE_TAIL);
            return true;
        }

        /// <summary>
        /// 근로소득 간이세액표 시드. 표(hr_tax_income_table)는 CreateHrPayrollMasterTables가 만든다; 국세청 간이세액표 자료는
        /// 소스에 없으므로 행을 넣지 않고 표가 있는지만 확인한다 (빈 표에는 SeedHrPayrollTaxTableVersion도 버전 행을 만들지 않는다).
        /// </summary>
        private void SeedHrPayrollTaxTable()
        {
            ValidateHrPayrollTables(new string[] { "hr_tax_income_table" }, "근로소득 간이세액표");
        }
    }
}


/*
 * Moves a database schema forward by issuing SQL through m_db, one Patch_vNN method for each
 * version from 92 to 114. The methods add or widen columns, turn NULLs into empty strings, seed
 * code, account and print-item rows, and create tables and indexes. Every Patch_vNN method ends by
 * returning true and has no other return, so a failed statement can only surface through whatever
 * m_db itself raises. Within a method, later statements depend on earlier ones: backfills follow
 * the ALTERs that create or widen their columns, and v111's ALTERs and index need the table it has
 * just created. Tormero8904DB_Det adds its one column only when the version passed in is below 1.
 */
using MjLib.DB;

namespace J3Main
{
    partial class AppDbPatch
    {
        //v92 바이너리
        private bool Patch_v92()
        {
            // Version 92 widens text columns on several tables. Each widened column gets NOT NULL
            // with an empty-string default, and the NULLs already in it are then replaced with ''.
            string rquery;
            rquery = string.Empty;
            #region 거래 내역서 "적요" 필드 길이 확장
            // Sets pricetype to VARCHAR(50) with a "" default on the same five detail tables:
            // sale_d, buy_d, estimate_d, sale_ord_d and buy_ord_d.
            m_db.ExecuteNonQuery("ALTER TABLE `sale_d` ALTER COLUMN `pricetype` VARCHAR(50) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `buy_d` ALTER COLUMN `pricetype` VARCHAR(50) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `estimate_d` ALTER COLUMN `pricetype` VARCHAR(50) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `sale_ord_d` ALTER COLUMN `pricetype` VARCHAR(50) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `buy_ord_d` ALTER COLUMN `pricetype` VARCHAR(50) NOT NULL DEFAULT \"\"");

            // These backfills run after the ALTERs above and cover each of the same five tables.
            // Rows stored before the change that hold NULL become '', so they match the empty
            // default that rows inserted without a value receive.
            rquery = "UPDATE sale_d SET pricetype = '' WHERE pricetype IS NULL";
            m_db.ExecuteNonQuery(rquery);
            rquery = "UPDATE buy_d SET pricetype = '' WHERE pricetype IS NULL";
            m_db.ExecuteNonQuery(rquery);
            rquery = "UPDATE estimate_d SET pricetype = '' WHERE pricetype IS NULL";
            m_db.ExecuteNonQuery(rquery);
            rquery = "UPDATE sale_ord_d SET pricetype = '' WHERE pricetype IS NULL";
            m_db.ExecuteNonQuery(rquery);
            rquery = "UPDATE buy_ord_d SET pricetype = '' WHERE pricetype IS NULL";
            m_db.ExecuteNonQuery(rquery);
            #endregion

            #region 제품 구분 정렬 필드 길이 확장
            // product_category.sort becomes VARCHAR(3) with a "" default. The UPDATE that follows
            // turns any NULL sort into ''.
            m_db.ExecuteNonQuery("ALTER TABLE `product_category` ALTER COLUMN `sort` VARCHAR(3) NOT NULL DEFAULT \"\"");
            rquery = "UPDATE product_category SET sort = '' WHERE sort IS NULL";
            m_db.ExecuteNonQuery(rquery);
            #endregion

            #region 사업자 email 필드 및 quickorder_id필드 길이 확장

            // email_add is widened and backfilled on its own here. The tax-charge columns and
            // quickorder_id below are widened first and backfilled together afterwards.
            m_db.ExecuteNonQuery("ALTER TABLE `customers` ALTER COLUMN `email_add` VARCHAR(50) NOT NULL DEFAULT \"\"");
            rquery = "UPDATE customers SET email_add = '' WHERE email_add IS NULL";
            m_db.ExecuteNonQuery(rquery);

            // Sixteen customer columns, email1–4 and bigo1–4 for both the main and the sub tax
            // charge, are each set to VARCHAR(50) NOT NULL with a "" default.
            m_db.ExecuteNonQuery("ALTER TABLE `customers` ALTER COLUMN `tax_charge_main_add_email1` VARCHAR(50) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `customers` ALTER COLUMN `tax_charge_main_add_email2` VARCHAR(50) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `customers` ALTER COLUMN `tax_charge_main_add_email3` VARCHAR(50) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `customers` ALTER COLUMN `tax_charge_main_add_email4` VARCHAR(50) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `customers` ALTER COLUMN `tax_charge_main_add_bigo1` VARCHAR(50) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `customers` ALTER COLUMN `tax_charge_main_add_bigo2` VARCHAR(50) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `customers` ALTER COLUMN `tax_charge_main_add_bigo3` VARCHAR(50) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `customers` ALTER COLUMN `tax_charge_main_add_bigo4` VARCHAR(50) NOT NULL DEFAULT \"\"");

            m_db.ExecuteNonQuery("ALTER TABLE `customers` ALTER COLUMN `tax_charge_sub_add_email1` VARCHAR(50) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `customers` ALTER COLUMN `tax_charge_sub_add_email2` VARCHAR(50) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `customers` ALTER COLUMN `tax_charge_sub_add_email3` VARCHAR(50) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `customers` ALTER COLUMN `tax_charge_sub_add_email4` VARCHAR(50) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `customers` ALTER COLUMN `tax_charge_sub_add_bigo1` VARCHAR(50) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `customers` ALTER COLUMN `tax_charge_sub_add_bigo2` VARCHAR(50) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `customers` ALTER COLUMN `tax_charge_sub_add_bigo3` VARCHAR(50) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `customers` ALTER COLUMN `tax_charge_sub_add_bigo4` VARCHAR(50) NOT NULL DEFAULT \"\"");

            // quickorder_id gets the narrower VARCHAR(20), unlike the 50-character columns above.
            m_db.ExecuteNonQuery("ALTER TABLE `customers` ALTER COLUMN `quickorder_id` VARCHAR(20) NOT NULL DEFAULT \"\"");

            // Each of the sixteen tax-charge columns altered above has its own NULL-to-'' UPDATE
            // in this block, and quickorder_id follows at the end.
            rquery = "UPDATE customers SET tax_charge_main_add_email1 = '' WHERE tax_charge_main_add_email1 IS NULL";
            m_db.ExecuteNonQuery(rquery);
            rquery = "UPDATE customers SET tax_charge_main_add_email2 = '' WHERE tax_charge_main_add_email2 IS NULL";
            m_db.ExecuteNonQuery(rquery);
            rquery = "UPDATE customers SET tax_charge_main_add_email3 = '' WHERE tax_charge_main_add_email3 IS NULL";
            m_db.ExecuteNonQuery(rquery);
            rquery = "UPDATE customers SET tax_charge_main_add_email4 = '' WHERE tax_charge_main_add_email4 IS NULL";
            m_db.ExecuteNonQuery(rquery);
            rquery = "UPDATE customers SET tax_charge_main_add_bigo1 = '' WHERE tax_charge_main_add_bigo1 IS NULL";
            m_db.ExecuteNonQuery(rquery);
            rquery = "UPDATE customers SET tax_charge_main_add_bigo2 = '' WHERE tax_charge_main_add_bigo2 IS NULL";
            m_db.ExecuteNonQuery(rquery);
            rquery = "UPDATE customers SET tax_charge_main_add_bigo3 = '' WHERE tax_charge_main_add_bigo3 IS NULL";
            m_db.ExecuteNonQuery(rquery);
            rquery = "UPDATE customers SET tax_charge_main_add_bigo4 = '' WHERE tax_charge_main_add_bigo4 IS NULL";
            m_db.ExecuteNonQuery(rquery);

            rquery = "UPDATE customers SET tax_charge_sub_add_email1 = '' WHERE tax_charge_sub_add_email1 IS NULL";
            m_db.ExecuteNonQuery(rquery);
            rquery = "UPDATE customers SET tax_charge_sub_add_email2 = '' WHERE tax_charge_sub_add_email2 IS NULL";
            m_db.ExecuteNonQuery(rquery);
            rquery = "UPDATE customers SET tax_charge_sub_add_email3 = '' WHERE tax_charge_sub_add_email3 IS NULL";
            m_db.ExecuteNonQuery(rquery);
            rquery = "UPDATE customers SET tax_charge_sub_add_email4 = '' WHERE tax_charge_sub_add_email4 IS NULL";
            m_db.ExecuteNonQuery(rquery);
            rquery = "UPDATE customers SET tax_charge_sub_add_bigo1 = '' WHERE tax_charge_sub_add_bigo1 IS NULL";
            m_db.ExecuteNonQuery(rquery);
            rquery = "UPDATE customers SET tax_charge_sub_add_bigo2 = '' WHERE tax_charge_sub_add_bigo2 IS NULL";
            m_db.ExecuteNonQuery(rquery);
            rquery = "UPDATE customers SET tax_charge_sub_add_bigo3 = '' WHERE tax_charge_sub_add_bigo3 IS NULL";
            m_db.ExecuteNonQuery(rquery);
            rquery = "UPDATE customers SET tax_charge_sub_add_bigo4 = '' WHERE tax_charge_sub_add_bigo4 IS NULL";
            m_db.ExecuteNonQuery(rquery);

            rquery = "UPDATE customers SET quickorder_id = '' WHERE quickorder_id IS NULL";
            m_db.ExecuteNonQuery(rquery);
            #endregion

            #region 세무대리인 로고파일 이미지형식 정보 필드 길이 확장
            // offices.logo_img1_type becomes VARCHAR(10) with a "" default, and the UPDATE below
            // backfills its NULLs.
            m_db.ExecuteNonQuery("ALTER TABLE `offices` ALTER COLUMN `logo_img1_type` VARCHAR(10) NOT NULL DEFAULT \"\"");
            rquery = "UPDATE offices SET logo_img1_type = '' WHERE logo_img1_type IS NULL";
            m_db.ExecuteNonQuery(rquery);
            #endregion
            return true;
        }

        //v93 바이너리
        private bool Patch_v93()
        {
            // Version 93 adds a dealnote column to bank_log and inserts one account row.
            string rquery;
            rquery = string.Empty;

            #region 입출금 내역에 "적요" 필드 추가
            // dealnote is added as VARCHAR(20) NOT NULL with a "" default. No backfill UPDATE
            // follows, unlike the widened columns in v92.
            m_db.ExecuteNonQuery("ALTER TABLE `bank_log` ADD COLUMN `dealnote` VARCHAR(20) NOT NULL DEFAULT \"\"");
            #endregion

            #region 계정과목에 퇴직연금 추가
            // Account 19800 is filed under category 121, and its sum_code is its own code. For
            // example, v95 later gives category 121 the range 10100–20000, and 19800 falls inside
            // it.
            rquery = " INSERT INTO accounts (code, cate_code, sum_code, balance_side, rel_code, name, remarks, data_created) " +
                     " VALUES ('19800', '121', '19800', 0, NULL, '퇴직연금', '퇴직연금', NOW())";
            m_db.ExecuteNonQuery(rquery);
            #endregion

            return true;
        }

        //v94 바이너리
        private bool Patch_v94()
        {
            // Version 94 adds a LONGTEXT remarks column, labelled 비고, to three slip log tables:
            // sale_log, buy_log and accountbook_log.
            string rquery;
            rquery = string.Empty;

            #region 전표입력에 "비고" 입력 추가
            //전표입력 로그
            m_db.AddColumn(false, "sale_log", "remarks", "LONGTEXT", false, "", "비고");
            m_db.AddColumn(false, "buy_log", "remarks", "LONGTEXT", false, "", "비고");

            m_db.AddColumn(false, "accountbook_log", "remarks", "LONGTEXT", false, "", "비고");
            #endregion

            return true;
        }

        //v95 바이너리
        private bool Patch_v95()
        {
            // Version 95 rebuilds a self-referencing foreign key on accounts, adds code ranges to
            // account categories, and adds a VAT-type column to sale_tax_m.
            string rquery;
            rquery = string.Empty;

            #region 계정과목 CASCADE 옵션 추가
            // The constraint has to be dropped before the ADD below, because that ADD reuses the
            // name fk_accounts__sum_code.
            m_db.ExecuteNonQuery("ALTER TABLE accounts DROP CONSTRAINT fk_accounts__sum_code");
            // With ON UPDATE CASCADE, changing an account's code rewrites the sum_code of the
            // accounts that point to it. With ON DELETE CASCADE, deleting an account also deletes
            // those accounts.
            m_db.ExecuteNonQuery("ALTER TABLE accounts ADD CONSTRAINT `fk_accounts__sum_code` FOREIGN KEY (`sum_code`) REFERENCES `accounts` (`code`) ON UPDATE CASCADE ON DELETE CASCADE");
            #endregion

            #region 자금그룹 시작/종료범위 추가
            // start_range and end_range are nullable VARCHAR(5) columns with a NULL default. Only
            // the category codes listed in the UPDATEs below get values; any other category keeps
            // NULL.
            m_db.AddColumn(false, "account_category", "start_range", "VARCHAR(5)", true, "NULL", "시작범위");
            m_db.AddColumn(false, "account_category", "end_range", "VARCHAR(5)", true, "NULL", "종료범위");

            // The ranges nest. For example, category 111 covers 10100–14500, which lies inside
            // 110's 10100–16300, which lies inside 100's 10100–25000. Some categories share a
            // range: 124 with 121, 340 with 350, and 500 through 530 all use 50000–60000.
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '10100', end_range = '25000' WHERE code = '100'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '10100', end_range = '16300' WHERE code = '110'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '10100', end_range = '14500' WHERE code = '111'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '14600', end_range = '17500' WHERE code = '112'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '17600', end_range = '25000' WHERE code = '120'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '17600', end_range = '20000' WHERE code = '121'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '20100', end_range = '23000' WHERE code = '122'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '23100', end_range = '25000' WHERE code = '123'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '17600', end_range = '20000' WHERE code = '124'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '25100', end_range = '33000' WHERE code = '200'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '25100', end_range = '29000' WHERE code = '210'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '29100', end_range = '33000' WHERE code = '220'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '33100', end_range = '39900' WHERE code = '300'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '33100', end_range = '39900' WHERE code = '310'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '34100', end_range = '35000' WHERE code = '320'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '35100', end_range = '38000' WHERE code = '330'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '38100', end_range = '39900' WHERE code = '340'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '38100', end_range = '39900' WHERE code = '350'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '40100', end_range = '99900' WHERE code = '400'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '40100', end_range = '42000' WHERE code = '410'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '45100', end_range = '47000' WHERE code = '420'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '80100', end_range = '90000' WHERE code = '430'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '90100', end_range = '93000' WHERE code = '440'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '93100', end_range = '96000' WHERE code = '450'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '99800', end_range = '99900' WHERE code = '460'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '50000', end_range = '60000' WHERE code = '500'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '50000', end_range = '60000' WHERE code = '510'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '50000', end_range = '60000' WHERE code = '520'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '50000', end_range = '60000' WHERE code = '530'");
            #endregion

            #region 연결된 임의계산서 부가세구분 적용 기능 추가
            // immd_vattype is nullable, so existing sale tax invoices keep NULL. Its label lists 0
            // for none, 1 for VAT included and 2 for VAT separate. v96 adds the same column to
            // buy_tax_m.
            m_db.AddColumn(false, "sale_tax_m", "immd_vattype", "INT", true, "NULL", "(임의계산서)부가세구분[CAT:1]{0:안함, 1:포함, 2:별도}");
            #endregion
            return true;
        }

        //v96 바이너리
        private bool Patch_v96()
        {
            // Version 96 adds a payment-method column to customers, the buy-side immd_vattype, and
            // a position column on bank_log.
            string query;
            query = string.Empty;
            #region PDA vmsmobile에서 거래처 등록시 결재방법 지정 부분을 추가
            // dealtype defaults to 0, which the label calls unspecified. The other labelled values
            // are 1 cash, 2 card, 3 bankbook and 4 bill.
            m_db.AddColumn(false, "customers", "dealtype", "INT", false, "0", "결제방법(0:미지정, 1:현금, 2:카드, 3:통장, 4:어음)");
            #endregion

            #region 연결된 임의계산서 부가세구분 적용 기능 추가
            m_db.AddColumn(false, "buy_tax_m", "immd_vattype", "INT", true, "NULL", "(임의계산서)부가세구분[CAT:1]{0:안함, 1:포함, 2:별도}");
            #endregion

            #region 입출금 내역에 "비고(posiotin)" 필드 추가
            // position is added as VARCHAR(40) NOT NULL with a "" default.
            m_db.ExecuteNonQuery("ALTER TABLE `bank_log` ADD COLUMN `position` VARCHAR(40) NOT NULL DEFAULT \"\"");
            #endregion
            return true;
        }

        //v97 바이너리
        private bool Patch_v97()
        {
            // Version 97 adds route_online to sale_ord_m. It is nullable with a NULL default, and
            // its label lists 0 to 3 as the online order channels.
            string query;
            query = string.Empty;
            #region 수발주 "온라인주문 구분" 필드 추가
            m_db.AddColumn(false, "sale_ord_m", "route_online", "INT", true, "NULL", "온라인주문유형{0:온라인수발주, 1:스마트발주, 2:발주퀵(웹), 3:발주퀵(앱)}");
            #endregion
            return true;
        }

        //v98 바이너리
        private bool Patch_v98()
        {
            // Version 98 runs no SQL. It returns true straight away.
            string rquery;
            rquery = string.Empty;

            return true;
        }

        //v99 바이너리
        private bool Patch_v99()
        {
            // Version 99 adds office_copy_count to sale_d and buy_d. Both columns default to 0,
            // the count recorded before any copy is made.
            string rquery;
            rquery = string.Empty;

            #region 입출고 횟수 저장 필드 추가
            m_db.AddColumn(false, "sale_d", "office_copy_count", "INT", false, "0", "사업장입고횟수");
            m_db.AddColumn(false, "buy_d", "office_copy_count", "INT", false, "0", "사업장출고횟수");
            #endregion
          
            return true;
        }

        //v100 바이너리
        private bool Patch_v100()
        {
            // Version 100 adds two INT columns to receipt_d and a pnorm column to sale_log and
            // buy_log, then backfills pnorm.
            string rquery;
            rquery = string.Empty;

            #region 원천징수영수증 부가세 관련 필드 추가
            // Both receipt_d columns default to 0: one holds the VAT field length and the other
            // the VAT print flag.
            m_db.AddColumn(false, "receipt_d", "vat_lenght", "INT", false, "0", "부가세칸 길이");
            m_db.AddColumn(false, "receipt_d", "vat_printyn", "INT", false, "0", "부가세 인쇄여부");
            #endregion

            #region 전표입력(매출)에 "규격" 입력 추가
            // pnorm is VARCHAR(100) NOT NULL with a "" default. Both ADDs must run before the
            // UPDATEs further down, which act on the new column.
            m_db.ExecuteNonQuery("ALTER TABLE `sale_log` ADD COLUMN `pnorm` VARCHAR(100) NOT NULL DEFAULT \"\"");
            #endregion

            #region 전표입력(매입)에 "규격" 입력 추가
            m_db.ExecuteNonQuery("ALTER TABLE `buy_log` ADD COLUMN `pnorm` VARCHAR(100) NOT NULL DEFAULT \"\"");
            #endregion

            #region 전표입력(매출)에 "규격" 입력 추가
            // Replaces NULL pnorm values in sale_log with ''. The next block does the same for
            // buy_log.
            rquery = "UPDATE sale_log SET pnorm = '' WHERE pnorm IS NULL";
            m_db.ExecuteNonQuery(rquery);
            #endregion

            #region 전표입력(매입)에 "규격" 입력 추가
            rquery = "UPDATE buy_log SET pnorm = '' WHERE pnorm IS NULL";
            m_db.ExecuteNonQuery(rquery);
            #endregion

            return true;
        }

        //v101 바이너리
        private bool Patch_v101()
        {
            //발주서 최근 메일 전송 시간 기록 필드 추가
            m_db.AddColumn(false, "buy_ord_m", "email_send_date", "DATETIME", true, "NULL", "최근 메일전송일");

            //매입매출원장 세무구분 코드사전 생성
            m_db.ExecuteNonQuery("INSERT INTO `code_dict_category` (`code`, `name`) VALUES (30, '회계 세무구분')");
            // Category 30 is inserted just above, before these rows that use cate_code 30. The
            // codes are grouped: 11–19 are sales kinds, 21–29 purchase kinds, 31–36 cash and card
            // variants, and 41 is card other. Code 0, unspecified, matches the 0 default given to
            // accountbook_d.taxclassification below.
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 0, '미지정')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 11, '과세매출')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 12, '영세매출')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 13, '면세매출')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 14, '건별매출')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 15, '종합매출')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 16, '수출')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 17, '카드매출')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 18, '매출카드매출')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 19, '면세건별')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 21, '과세매입')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 22, '영세매입')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 23, '면세매입')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 24, '매입불공제')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 25, '수입')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 26, '의제매입세액등')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 27, '카드매입')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 28, '현금영수증매입')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 29, '과세매입 매입자발행세금계산서분')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 31, '현금과세')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 32, '현금면세')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 33, '과세매출 매입자발행세금계산서분')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 34, '카드영세')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 35, '현금영세')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 36, '기타영세')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 41, '카드기타')");

            //매입매출원장 세무구분 필드 추가
            string query;
            query = string.Empty;
            // The new taxclassification column defaults to 0, so existing ledger rows hold the
            // code of the '미지정' entry in category 30.
            m_db.AddColumn(false, "accountbook_d", "taxclassification", "INT", false, "0", "세무구분");
            
            return true;
        }

        //v102 바이너리
        private bool Patch_v102()
        {
            // Version 102 adds etax_inner to sale_tax_m with a default of 0. Its label describes
            // it as marking the internal record created when an electronic tax invoice is issued.
            string rquery;
            rquery = string.Empty;

            #region 전자세금계산서 발행 시 생성되는 내부발행건 관리용 필드 추가
            m_db.AddColumn(false, "sale_tax_m", "etax_inner", "INT", true, "0", "전자세금계산서 발행 시 생성되는 내부발행건");
            #endregion

            return true;
        }

        //v103 바이너리
        private bool Patch_v103()
        {
            // Version 103 adds viewreturnslip, typed by the DB_TYPE_TINYINT1 constant and
            // defaulting to 0, to both sale_d and buy_d. It is the hide flag for returned items
            // when they are discarded.
            string rquery;
            rquery = string.Empty;

            #region 매출입전표의 반품건 폐기 시 숨김여부 필드 추가
            m_db.AddColumn(false, "sale_d", "viewreturnslip", DB_TYPE_TINYINT1, false, "0", "반품건 폐기 시 숨김여부");
            m_db.AddColumn(false, "buy_d", "viewreturnslip", DB_TYPE_TINYINT1, false, "0", "반품건 폐기 시 숨김여부");
            #endregion

            return true;
        }

        //v104 바이너리
        private bool Patch_v104()
        {
            // Version 104 adds an index on bank_log.linkcode. It runs through
            // ExecuteNonQuerySilent, the same call that Tormero8904DB_Det uses.
            string query;
            query = string.Empty;
            #region 입출금내역 졀제화면 '연동코드' 인덱스 추가
            // The statement is built by appending to an empty string and ends with a semicolon.
            query += "CREATE INDEX idx_bank_log__linkcode ON bank_log(linkcode);";
            m_db.ExecuteNonQuerySilent(query);
            #endregion
            return true;
        }

        //v105 바이너리
        private bool Patch_v105()
        {
            string query;
            #region 출납장 라인 순서 추가
            // line defaults to 999. By its label it is a sort priority ranging from 1 to 999, so
            // existing bankbook rows all start at 999.
            m_db.AddColumn(false, "bankbook", "line", DB_TYPE_TINYINT, false, "999", "정렬우선순위 기본값 : 999, 범위 : 1~999");
            #endregion

            #region VMS 주문수량 최대값 설정
            query = string.Empty;
            // ordmaxqty is a DOUBLE with a default of 0.
            m_db.AddColumn(false, "product_d", "ordmaxqty", "DOUBLE", false, "0", "최대 주문수량");
            #endregion

            #region 전표 출처 구분 필드 추가
            // input_type defaults to 0, which the label calls undetermined. The other labelled
            // values are 1 basic screen, 10 POS and 20 PDA. The same column is added to all three
            // slip log tables.
            m_db.AddColumn(false, "sale_log", "input_type", "INT", false, "0", "입력 구분{0:미정, 1:기본화면, 10:POS, 20:PDA...}");
            m_db.AddColumn(false, "buy_log", "input_type", "INT", false, "0", "입력 구분{0:미정, 1:기본화면, 10:POS, 20:PDA...}");
            m_db.AddColumn(false, "accountbook_log", "input_type", "INT", false, "0", "입력 구분{0:미정, 1:기본화면, 10:POS, 20:PDA...}");
            #endregion
            return true;
        }

        //v106 바이너리
        private bool Patch_v106()
        {
            #region 입출장228번(제품 재고) 비고2 필드 추가
            // The default is passed as the two-character text '' here, while other empty defaults
            // use "" or DB_DEFAULT_EMPTY.
            m_db.AddColumn(false, "stock_edit", "remarks2", "VARCHAR(100)", false, "''", "비고2");
            #endregion
            #region 전표내 쇼핑몰 상품리스트 탭 상품별 동일 키값 추가
            // shop_type is an INT with a 0 default on both sale_d and buy_d.
            m_db.AddColumn(false, "sale_d", "shop_type", "INT", false, "0", "쇼핑몰 구분");
            m_db.AddColumn(false, "buy_d", "shop_type", "INT", false, "0", "쇼핑몰 구분");
            #endregion
            return true;
        }

        //v107 바이너리
        private bool Patch_v107()
        {
            #region 전표 경리양식 틀고정
            // setting_lock is a BIT with a 0 default, which the label calls unlocked.
            m_db.AddColumn(false, "receipt_custom", "setting_lock", "BIT", false, "0", "설정잠금{0:미잠금 1:잠금}");
            #endregion
            #region 주문수집 엑셀 업로드을 통한 전환
            // shop_yn is a BIT with a 0 default, which the label calls a normal order. It is added
            // to both sale_tax_m and buy_tax_m.
            m_db.AddColumn(false, "sale_tax_m", "shop_yn", "BIT", false, "0", "쇼핑몰주문건여부{0:일반, 1:쇼핑몰주문건}");
            m_db.AddColumn(false, "buy_tax_m", "shop_yn", "BIT", false, "0", "쇼핑몰주문건여부{0:일반, 1:쇼핑몰주문건}");
            #endregion
            #region 출입금(입출금) CMS 코드 기능 추가
            // cmscode is added as VARCHAR(20) NOT NULL with a "" default.
            m_db.ExecuteNonQuery("ALTER TABLE `bank_log` ADD COLUMN `cmscode` VARCHAR(20) NOT NULL DEFAULT \"\"");
            #endregion
            return true;
        }




        //v108 바이너리
        private bool Patch_v108()
        {
            #region 용역 견적/본/보수계약/공사대장 비고 길이 증가
            // Version 108 changes constrt.remarks to TEXT NOT NULL. The statement is built in two
            // pieces, and the first piece's trailing space keeps the table name apart from ALTER
            // COLUMN.
            string query;
            query = string.Empty;

            query += "ALTER TABLE `constrt` ";
            query += "ALTER COLUMN `remarks` TEXT NOT NULL";

            m_db.ExecuteNonQuery(query);
            #endregion
            return true;
        }

        //v109 바이너리
        private bool Patch_v109()
        {
            // Version 109 inserts print item 37, whose rep_col is empty and whose rep_type is 2.
            // It also adds hidden BIT flags, defaulting to 0, on code_dictionary and its
            // translation table.
            string query;
            query = string.Empty;
            #region 매출세금계산서 > 인쇄 > 특정출력항목의 ‘거래일시’ 라고 출력되는 개소의 내용에 ‘시간’도 출력
            //경리칸 출력항목 CODE 37 거래일시 추가
            m_db.ExecuteNonQuery("INSERT INTO `receipt_base` (`code`, `rep_name`, `rep_alias`, `rep_col`, `rep_type`, `data_type`, `data_created`) VALUES (37, '거래일시', '*거래일시:', '', 2, 0, NOW())");
            #endregion
            #region 상품코드 숨김/노출 기능 추가 관련
            // hidden is added to both tables, so a code and its translations can each be hidden.
            m_db.AddColumn(false, "code_dictionary", "hidden", "BIT", false, "0", "숨김여부");
            m_db.AddColumn(false, "code_dictionary_translation", "hidden", "BIT", false, "0", "숨김여부");
            #endregion
            return true;
        }

        //v110 바이너리
        private bool Patch_v110()
        {
            #region 경리칸 출력항목 CODE 38 공급받는자 휴대전화 추가
            // Print item 38 reads from the c_hpno column. Its rep_type is 0, unlike the 2 used for
            // item 37.
            m_db.ExecuteNonQuery("INSERT INTO `receipt_base` (`code`, `rep_name`, `rep_alias`, `rep_col`, `rep_type`, `data_type`, `data_created`) VALUES (38, '공급받는자 휴대전화', '*휴대전화:', 'c_hpno', 0, 0, NOW())");
            #endregion
            return true;
        }

        //v111 바이너리
        private bool Patch_v111()
        {
            // Version 111 creates stock_move_log. It then sets defaults on the new table's columns
            // and indexes data_created.
            string query;
            query = string.Empty;
            #region 출입장 3(재고 적정량관리) 이력 추가
            // The primary key is the pair (logno, part), so a logno value can repeat as long as
            // part differs.
            query = "CREATE TABLE `stock_move_log` (`logno` AUTOINCREMENT, `part` INT NOT NULL , `nidx` INT NOT NULL , `dealdate` DATE NOT NULL , `dealnum` VARCHAR(30) NOT NULL, `ocode_o` INT NOT NULL , `ocode_i` INT NOT NULL , `scode_o` INT NOT NULL , `scode_i` INT NOT NULL , `pcode` INT NOT NULL , `qty_box` DOUBLE NOT NULL, `qty_ea` DOUBLE NOT NULL, `qty_bowl` DOUBLE NOT NULL, `qty` DOUBLE NOT NULL, `price` DOUBLE NOT NULL, `remarks` VARCHAR(100) NOT NULL, `pc_mac` VARCHAR(100) NOT NULL, `pc_ip` VARCHAR(30) NOT NULL, `pc_name` VARCHAR(50) NOT NULL, `app_ver` VARCHAR(20) NOT NULL, `app_code` SMALLINT NOT NULL, `data_created` DATETIME NOT NULL , `data_creator` INT NOT NULL, `slip_data_created` DATETIME NULL, `slip_data_creator` INT NOT NULL, PRIMARY KEY (`logno`, `part`) ) ";
            m_db.ExecuteNonQuery(query);

            // These ALTERs need the table created just above. They give the text columns ""
            // defaults and the quantity, app_code and creator columns 0 defaults; the CREATE TABLE
            // defines those columns NOT NULL with no defaults.
            m_db.ExecuteNonQuery("ALTER TABLE `stock_move_log` ALTER COLUMN `dealnum` VARCHAR(30) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `stock_move_log` ALTER COLUMN `remarks` VARCHAR(100) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `stock_move_log` ALTER COLUMN `pc_mac` VARCHAR(100) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `stock_move_log` ALTER COLUMN `pc_ip` VARCHAR(30) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `stock_move_log` ALTER COLUMN `pc_name` VARCHAR(50) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `stock_move_log` ALTER COLUMN `app_ver` VARCHAR(20) NOT NULL DEFAULT \"\"");

            m_db.ExecuteNonQuery("ALTER TABLE `stock_move_log` ALTER COLUMN `qty_box` DOUBLE NOT NULL DEFAULT 0");
            m_db.ExecuteNonQuery("ALTER TABLE `stock_move_log` ALTER COLUMN `qty_ea` DOUBLE NOT NULL DEFAULT 0");
            m_db.ExecuteNonQuery("ALTER TABLE `stock_move_log` ALTER COLUMN `qty_bowl` DOUBLE NOT NULL DEFAULT 0");
            m_db.ExecuteNonQuery("ALTER TABLE `stock_move_log` ALTER COLUMN `qty` DOUBLE NOT NULL DEFAULT 0");

            m_db.ExecuteNonQuery("ALTER TABLE `stock_move_log` ALTER COLUMN `app_code` SMALLINT NOT NULL DEFAULT 0");

            m_db.ExecuteNonQuery("ALTER TABLE `stock_move_log` ALTER COLUMN `data_creator` INT NOT NULL DEFAULT 0");
            m_db.ExecuteNonQuery("ALTER TABLE `stock_move_log` ALTER COLUMN `slip_data_creator` INT NOT NULL DEFAULT 0");

            // This index is created through GVar.Db instead of m_db. It depends on the CREATE
            // TABLE above having already run.
            query = "CREATE INDEX idx_stock_move_log__data_created ON stock_move_log(data_created)";
            GVar.Db.ExecuteNonQuery(query);
            #endregion
            return true;
        }

        //v112 바이너리
        private bool Patch_v112()
        {
            // Version 112 creates a link table between bankbook rows and employees.
            string query;
            query = string.Empty;
            #region 출입금 행별 거래사원(행별영업담당자) 기능 추가
            // The primary key is (nidx, ecode), so each employee can be linked to a given row
            // once. data_creator defaults to '0'.
            query = "CREATE TABLE `bankbook_x_employees` (" +
                "\t`nidx` INT NOT NULL, " +
                "\t`ecode` INT NOT NULL, " +
                "\t`data_created` DATETIME NOT NULL, " +
                "\t`data_creator` INT NOT NULL DEFAULT '0', " +
                "\tPRIMARY KEY (`nidx`, `ecode`)" +
            ") ";
            m_db.ExecuteNonQuery(query);
            // The primary key leads with nidx, so this separate index on ecode supports lookups by
            // employee alone.
            query = "CREATE INDEX bankbook_x_employees__ecode ON bankbook_x_employees(ecode)";
            m_db.ExecuteNonQuery(query);
            #endregion
            return true;
        }

        //v113 바이너리
        private bool Patch_v113()
        {
            // Version 113 adds note to product_m as a nullable TEXT column with a NULL default.
            m_db.AddColumn(false, "product_m", "note", "TEXT", true, "NULL", "긴글비고");
            return true;
        }

        //v114 바이너리
        private bool Patch_v114()
        {
            // Version 114 adds depositor_name, VARCHAR(50) with the DB_DEFAULT_EMPTY default, to
            // both receive and payment.
            m_db.AddColumn(false, "receive", "depositor_name", "VARCHAR(50)", false, DB_DEFAULT_EMPTY, "입금자명(의뢰인/수취인)");
            m_db.AddColumn(false, "payment", "depositor_name", "VARCHAR(50)", false, DB_DEFAULT_EMPTY, "입금자명(의뢰인/수취인)");
            return true;
        }

       

        //OrderDev DB - Dev
        private void OrderDevPatch()
        {
           
        }

        //v0.8904 DB - Main
        private void Tormero8904DB_Main()
        {

        }

        //v0.8904 DB - Det
        private bool Tormero8904DB_Det(int _iCur_Ver)
        {
            // The column is added only when the version passed in is below 1. For example, 0 adds
            // price_info_limit and 1 skips it. The method returns true in both cases.
            if (_iCur_Ver < 1)
            {
                string query = " ALTER TABLE `employees`";
                query += " ADD COLUMN `price_info_limit` TINYINT(1) NOT NULL DEFAULT '0'  COMMENT '단가정보제한여부'";
                m_db.ExecuteNonQuerySilent(query);
            }

            return true;
        }
    }
}

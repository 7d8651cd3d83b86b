/*
 * Adds the ShopLinker, point-index and office-hierarchy schema changes to the database behind
 * GVar.Db, each as a private step that returns a bool. Each step builds SQL text in one reused
 * string and runs the statements through GVar.Db in a fixed order. Later statements depend on
 * earlier ones: tables exist before rows go into them, and a column is added before it is updated
 * and read back. Foreign keys point at customers, product_m, sale_ord_d, sale_d and offices, which
 * must already exist. None of the shown steps checks the result of a statement, and each returns
 * true once its last statement has run.
 */
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using Microsoft.Win32;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using System.Data;
using System.Security.Policy;
using System.Web.UI.WebControls;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MessageBox = System.Windows.MessageBox;

namespace J3Main
{
    /// <summary>
    /// AddonRegisterWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AddonRegisterWindow : Window
    {
        /// <summary>
        /// Creates the slinker_ code dictionary and fills it, then creates the customer, mall,
        /// product, order-detail, sale-detail and no-SKU mapping tables, and adds slinkercode to
        /// product_m. The statements run one after another with no existence checks. Running this
        /// step against a schema that already has these objects means the CREATE and ALTER
        /// statements collide with them.
        /// </summary>
        private bool DbUpdate_ShopLinker()
        {
            string sql = string.Empty;

            #region `slinker_code`
            // The primary key is (cate_code, code), so a short code such as '001' can repeat
            // across categories and stays unique only within one cate_code.
            sql = " CREATE TABLE `slinker_code` (";
            sql += " `cate_code` INT(11) NOT NULL COMMENT '카테고리 코드',";
            sql += " `code` VARCHAR(20) NOT NULL COMMENT '코드',";
            sql += " `name` VARCHAR(100) NOT NULL COMMENT '코드명',";
            sql += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sql += " PRIMARY KEY (`cate_code`, `code`)";
            sql += " )";
            sql += " COMMENT='샵링커 코드사전'";
            sql += " CHARSET = utf8";
            sql += " ENGINE=InnoDB";
            // The table must exist before the INSERT below, which fills it in one statement.
            GVar.Db.ExecuteNonQuery(sql);

            // All four categories go into one multi-row VALUES list. Every row ends with a comma
            // except the last (delv9999), so a new row added at the end needs the comma moved.
            sql = " INSERT INTO `slinker_code` (`cate_code`, `code`, `name`, `remarks`) ";
            sql += " VALUES ";
            // Category 0 holds six sale-status codes, '001' through '006';
            // slinker_prod.sale_status is a VARCHAR(10) column meant to hold codes like these.
            sql += " (0, '001', '판매중', '샵링커상품판매상태'),";
            sql += " (0, '002', '대기중', '샵링커상품판매상태'),";
            sql += " (0, '003', '판매중지', '샵링커상품판매상태'),";
            sql += " (0, '004', '품절', '샵링커상품판매상태'),";
            sql += " (0, '005', '삭제', '샵링커상품판매상태'),";
            sql += " (0, '006', '판매종료', '샵링커상품판매상태'),";

            // Category 1 holds the delivery-charge types '001' through '012';
            // slinker_prod.delivery_charge_type is the VARCHAR(10) column matching them.
            sql += " (1, '001', '무료', '샵링커배송비형태'),";
            sql += " (1, '002', '착불', '샵링커배송비형태'),";
            sql += " (1, '003', '착불 선결제', '샵링커배송비형태'),";
            sql += " (1, '004', '3만원이상무료', '샵링커배송비형태'),";
            sql += " (1, '005', '5만원이상무료', '샵링커배송비형태'),";
            sql += " (1, '006', '7만원이상무료', '샵링커배송비형태'),";
            sql += " (1, '007', '10만원이상무료', '샵링커배송비형태'),";
            sql += " (1, '008', '4만원이상무료', '샵링커배송비형태'),";
            sql += " (1, '009', '9800원이상무료', '샵링커배송비형태'),";
            sql += " (1, '010', '2만원이상무료', '샵링커배송비형태'),";
            sql += " (1, '011', '6만원이상무료', '샵링커배송비형태'),";
            sql += " (1, '012', '수도권 무료배송', '샵링커배송비형태'),";

            // Category 2 holds the five tax-type codes that slinker_prod.tax_yn is sized for.
            sql += " (2, '001', '과세', '샵링커과면세구분'),";
            sql += " (2, '002', '면세', '샵링커과면세구분'),";
            sql += " (2, '003', '영수증여부', '샵링커과면세구분'),";
            sql += " (2, '004', '비과세', '샵링커과면세구분'),";
            sql += " (2, '005', '영세', '샵링커과면세구분'),";

            // Category 3 uses 'delv' plus four digits rather than three-digit codes, which fits
            // the VARCHAR(20) code column. Names may repeat here (for example '우체국택배' at delv0002
            // and delv0046) because only (cate_code, code) has to be unique.
            sql += " (3, 'delv0001', 'HTH(삼성택배)', '샵링커택배사'),";
            sql += " (3, 'delv0002', '우체국택배', '샵링커택배사'),";
            sql += " (3, 'delv0003', '훼미리택배', '샵링커택배사'),";
            sql += " (3, 'delv0004', 'CJGLS택배', '샵링커택배사'),";
            sql += " (3, 'delv0005', 'KGB택배', '샵링커택배사'),";
            sql += " (3, 'delv0006', '로젠택배', '샵링커택배사'),";
            sql += " (3, 'delv0007', '트라넷', '샵링커택배사'),";
            sql += " (3, 'delv0008', '롯데택배', '샵링커택배사'),";
            sql += " (3, 'delv0009', 'KGB특급택배', '샵링커택배사'),";
            sql += " (3, 'delv0010', '한진택배', '샵링커택배사'),";
            sql += " (3, 'delv0011', '아주택배', '샵링커택배사'),";
            sql += " (3, 'delv0012', '옐로우캡', '샵링커택배사'),";
            sql += " (3, 'delv0013', 'KT로지스', '샵링커택배사'),";
            sql += " (3, 'delv0014', '대한통운', '샵링커택배사'),";
            sql += " (3, 'delv0015', '이클라인택배', '샵링커택배사'),";
            sql += " (3, 'delv0016', '편의점택배', '샵링커택배사'),";
            sql += " (3, 'delv0017', '에버런택배', '샵링커택배사'),";
            sql += " (3, 'delv0018', '건영택배', '샵링커택배사'),";
            sql += " (3, 'delv0019', '벨익스프레스', '샵링커택배사'),";
            sql += " (3, 'delv0020', '양양택배', '샵링커택배사'),";
            sql += " (3, 'delv0021', '일양택배', '샵링커택배사'),";
            sql += " (3, 'delv0023', '고려택배', '샵링커택배사'),";
            sql += " (3, 'delv0024', '사가와익스프레스', '샵링커택배사'),";
            sql += " (3, 'delv0025', '오렌지택배', '샵링커택배사'),";
            sql += " (3, 'delv0026', '경동택배', '샵링커택배사'),";
            sql += " (3, 'delv0027', '동서택배', '샵링커택배사'),";
            sql += " (3, 'delv0028', '한국택배', '샵링커택배사'),";
            sql += " (3, 'delv0029', '천일택배', '샵링커택배사'),";
            sql += " (3, 'delv0030', '중앙택배', '샵링커택배사'),";
            sql += " (3, 'delv0031', '대신택배', '샵링커택배사'),";
            sql += " (3, 'delv0032', '국제특송', '샵링커택배사'),";
            sql += " (3, 'delv0033', '삼조택배', '샵링커택배사'),";
            sql += " (3, 'delv0034', '쥬코택배', '샵링커택배사'),";
            sql += " (3, 'delv0035', '호남택배', '샵링커택배사'),";
            sql += " (3, 'delv0036', '현신택배', '샵링커택배사'),";
            sql += " (3, 'delv0037', '해동청', '샵링커택배사'),";
            sql += " (3, 'delv0038', '신세계', '샵링커택배사'),";
            sql += " (3, 'delv0039', '용운통운', '샵링커택배사'),";
            sql += " (3, 'delv0040', '인로스', '샵링커택배사'),";
            sql += " (3, 'delv0041', '삼성택배(HTH)', '샵링커택배사'),";
            sql += " (3, 'delv0042', '신세계택배(SEDEX)', '샵링커택배사'),";
            sql += " (3, 'delv0043', '사가와택배', '샵링커택배사'),";
            sql += " (3, 'delv0044', '벨익스프레스', '샵링커택배사'),";
            sql += " (3, 'delv0045', 'WPX택배', '샵링커택배사'),";
            sql += " (3, 'delv0046', '우체국택배', '샵링커택배사'),";
            sql += " (3, 'delv0047', 'CJGLS', '샵링커택배사'),";
            sql += " (3, 'delv0048', '삼영택배', '샵링커택배사'),";
            sql += " (3, 'delv0049', '업체직송', '샵링커택배사'),";
            sql += " (3, 'delv0050', '뉴한국택배물류', '샵링커택배사'),";
            sql += " (3, 'delv0051', '이클라인', '샵링커택배사'),";
            sql += " (3, 'delv0052', '우편등기', '샵링커택배사'),";
            sql += " (3, 'delv0053', '주코택배', '샵링커택배사'),";
            sql += " (3, 'delv0054', 'KGB', '샵링커택배사'),";
            sql += " (3, 'delv0055', '후다닥(퀵)', '샵링커택배사'),";
            sql += " (3, 'delv0056', '제니엘택배', '샵링커택배사'),";
            sql += " (3, 'delv0057', '코덱스택배', '샵링커택배사'),";
            sql += " (3, 'delv0058', '스마일택배', '샵링커택배사'),";
            sql += " (3, 'delv0059', '대신화물택배', '샵링커택배사'),";
            sql += " (3, 'delv0060', 'KT로직스택배', '샵링커택배사'),";
            sql += " (3, 'delv0061', '꼬모택배', '샵링커택배사'),";
            sql += " (3, 'delv0062', '리브로배송', '샵링커택배사'),";
            sql += " (3, 'delv0063', 'CJGLS', '샵링커택배사'),";
            sql += " (3, 'delv0064', '쎄덱스택배', '샵링커택배사'),";
            sql += " (3, 'delv0065', 'wpx택배', '샵링커택배사'),";
            sql += " (3, 'delv0066', '하나로택배', '샵링커택배사'),";
            sql += " (3, 'delv0067', '동부익스프레스', '샵링커택배사'),";
            sql += " (3, 'delv0068', '정안씨엘에스', '샵링커택배사'),";
            sql += " (3, 'delv0069', '일반우편', '샵링커택배사'),";
            sql += " (3, 'delv0070', '로엑스택배', '샵링커택배사'),";
            sql += " (3, 'delv0071', '비즈메카', '샵링커택배사'),";
            sql += " (3, 'delv0072', '평강물류', '샵링커택배사'),";
            sql += " (3, 'delv0073', '부경물류', '샵링커택배사'),";
            sql += " (3, 'delv0074', '밀양화물', '샵링커택배사'),";
            sql += " (3, 'delv0075', '에이스물류', '샵링커택배사'),";
            sql += " (3, 'delv0076', '호남화물', '샵링커택배사'),";
            sql += " (3, 'delv0077', '성훈물류', '샵링커택배사'),";
            sql += " (3, 'delv0078', '네덱스', '샵링커택배사'),";
            sql += " (3, 'delv0079', '이노지스택배', '샵링커택배사'),";
            sql += " (3, 'delv0080', '동원택배', '샵링커택배사'),";
            sql += " (3, 'delv0081', '한의사랑', '샵링커택배사'),";
            sql += " (3, 'delv0082', '선경물류', '샵링커택배사'),";
            sql += " (3, 'delv0083', '백산물류', '샵링커택배사'),";
            sql += " (3, 'delv0084', '영진물류', '샵링커택배사'),";
            sql += " (3, 'delv0085', 'EMS', '샵링커택배사'),";
            sql += " (3, 'delv0086', 'sc로지스', '샵링커택배사'),";
            sql += " (3, 'delv0087', '지산물류', '샵링커택배사'),";
            sql += " (3, 'delv0088', '방문수령', '샵링커택배사'),";
            sql += " (3, 'delv0089', '퀵배송(퀵서비스)', '샵링커택배사'),";
            sql += " (3, 'delv0090', '화물(가구직배송)', '샵링커택배사'),";
            sql += " (3, 'delv0091', 'GTX택배', '샵링커택배사'),";
            sql += " (3, 'delv0092', '한진정기화물', '샵링커택배사'),";
            sql += " (3, 'delv0093', '한덱스', '샵링커택배사'),";
            sql += " (3, 'delv0094', 'CJ대한통운', '샵링커택배사'),";
            sql += " (3, 'delv0095', '굿모닝택배', '샵링커택배사'),";
            sql += " (3, 'delv0096', '국제등기', '샵링커택배사'),";
            sql += " (3, 'delv0097', 'ACI', '샵링커택배사'),";
            sql += " (3, 'delv0098', 'TNT', '샵링커택배사'),";
            sql += " (3, 'delv0099', '익스델', '샵링커택배사'),";
            sql += " (3, 'delv0100', 'UPS', '샵링커택배사'),";
            sql += " (3, 'delv0101', '합동택배', '샵링커택배사'),";
            sql += " (3, 'delv0102', '지하철택배', '샵링커택배사'),";
            sql += " (3, 'delv0103', '드림택배(구:KG로지스택배)', '샵링커택배사'),";
            sql += " (3, 'delv0104', '드림택배(구:KG로지스)', '샵링커택배사'),";
            sql += " (3, 'delv0105', '용마로지스', '샵링커택배사'),";
            sql += " (3, 'delv0106', 'GSI Express', '샵링커택배사'),";
            sql += " (3, 'delv0107', 'CJ KOREA (Global)', '샵링커택배사'),";
            sql += " (3, 'delv0108', '페덱스(FEDEX)', '샵링커택배사'),";
            sql += " (3, 'delv0109', 'CJ GLS(HTH통합)', '샵링커택배사'),";
            sql += " (3, 'delv0110', 'GTX로지스', '샵링커택배사'),";
            sql += " (3, 'delv0111', '배송없음', '샵링커택배사'),";
            sql += " (3, 'delv0112', 'CJ대한통운(국제특송)', '샵링커택배사'),";
            sql += " (3, 'delv0113', '현대로지스틱스(국제특송)', '샵링커택배사'),";
            sql += " (3, 'delv0114', '동부대우전자', '샵링커택배사'),";
            sql += " (3, 'delv0115', '.', '샵링커택배사'),";
            sql += " (3, 'delv0116', '우체국 EMS', '샵링커택배사'),";
            sql += " (3, 'delv0117', '범한판토스', '샵링커택배사'),";
            sql += " (3, 'delv0118', '세방택배', '샵링커택배사'),";
            sql += " (3, 'delv0119', '농협택배', '샵링커택배사'),";
            sql += " (3, 'delv0120', 'SLX택배', '샵링커택배사'),";
            sql += " (3, 'delv0121', '성원글로벌', '샵링커택배사'),";
            sql += " (3, 'delv0122', 'HI택배', '샵링커택배사'),";
            // The last row of the VALUES list, with no trailing comma.
            sql += " (3, 'delv9999', '기타', '샵링커택배사')";
            // The whole list is one statement. In MySQL without IGNORE, a single key collision
            // rejects every row in it.
            GVar.Db.ExecuteNonQuery(sql);
            #endregion

            #region `slinker_cust`
            // Maps a customers row (ccode) to a name used on the ShopLinker side. Neither ccode
            // nor custname is unique, so one customer can carry several names and one name can
            // appear for several customers. The auto-increment code is the only key.
            sql = " CREATE TABLE `slinker_cust` (";
            sql += " `code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '고유번호',";
            sql += " `ccode` INT(11) NOT NULL COMMENT '거래처코드',";
            sql += " `custname` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '샵링커거래처명',";
            sql += " PRIMARY KEY (`code`),";
            sql += " INDEX `idx_slinker_cust__ccode` (`ccode`),";
            sql += " INDEX `idx_slinker_cust__custname` (`custname`),";
            // ON DELETE CASCADE removes a customer's mapping rows when the customer is deleted. ON
            // UPDATE CASCADE follows changes to customers.code.
            sql += " CONSTRAINT `fk_slinker_cust__ccode` FOREIGN KEY (`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sql += " )";
            sql += " COMMENT='샵링커 거래처 매핑 테이블'";
            sql += " CHARSET = utf8";
            sql += " ENGINE=InnoDB";
            GVar.Db.ExecuteNonQuery(sql);
            #endregion

            #region `slinker_mall`
            // mall_id is the primary key, so each mall maps to exactly one customer, while one
            // customer may own many malls.
            sql = " CREATE TABLE `slinker_mall` (";
            sql += " `mall_id` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '쇼핑몰ID',";
            sql += " `mall_name` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '쇼핑몰명',";
            sql += " `ccode` INT(11) NOT NULL COMMENT '거래처코드',";
            sql += " PRIMARY KEY (`mall_id`),";
            // The index on ccode backs the foreign key below. It shares the constraint's name,
            // which MySQL allows because indexes and constraints are named separately.
            sql += " INDEX `fk_slinker_mall__ccode` (`ccode`),";
            sql += " CONSTRAINT `fk_slinker_mall__ccode` FOREIGN KEY (`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sql += " )";
            sql += " COMMENT='샵링커 쇼핑몰 매핑 테이블'";
            sql += " CHARSET = utf8";
            sql += " ENGINE=InnoDB";
            GVar.Db.ExecuteNonQuery(sql);
            #endregion

            #region `slinker_prod`
            // The key (synctype, pcode, product_id) lets one product_m row map to several external
            // product ids, and to the same id under both synctype values (1 and 2 per the column
            // comment).
            sql = " CREATE TABLE `slinker_prod` (";
            sql += " `synctype` TINYINT(4) NOT NULL DEFAULT '1' COMMENT '매핑구분(1:상품코드, 2:지정코드)',";
            sql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            sql += " `product_id` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '샵링커상품코드',";
            sql += " `product_name` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '샵링커상품명',";
            sql += " `keyword` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '샵링커상품약어',";
            sql += " `sale_status` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '샵링커판매상태',";
            sql += " `sale_price` DOUBLE NOT NULL DEFAULT '0' COMMENT '샵링커쇼핑몰판매가',";
            sql += " `supply_price` DOUBLE NOT NULL DEFAULT '0' COMMENT '샵링커쇼핑몰공급가',";
            sql += " `delivery_charge_type` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '샵링커배송형태',";
            sql += " `tax_yn` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '샵링커과면세구분',";
            // data_created has no default, so inserts must supply it. data_updated below is filled
            // and refreshed by MySQL on every update.
            sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            // Because product_id is part of the key and defaults to '', only one row per
            // (synctype, pcode) can leave it empty.
            sql += " PRIMARY KEY (`synctype`, `pcode`, `product_id`),";
            sql += " CONSTRAINT `fk_slinker_prod__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sql += " )";
            sql += " COMMENT='샵링커 상품 매핑 테이블'";
            sql += " CHARSET = utf8";
            sql += " ENGINE=InnoDB";
            GVar.Db.ExecuteNonQuery(sql);
            #endregion

            #region `slinker_ord_d`
            // Links one sale_ord_d detail line (midx, seq) to an external order number and a mall
            // order number. All four columns form the key, so one line can carry several number
            // pairs.
            sql = " CREATE TABLE `slinker_ord_d` (";
            sql += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
            sql += " `seq` INT(11) NOT NULL COMMENT '디테일순번',";
            sql += " `shoplinkerid` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '샵링커주문번호',";
            sql += " `mallid` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '쇼핑몰주문번호',";
            sql += " PRIMARY KEY (`midx`, `seq`, `shoplinkerid`, `mallid`),";
            // A composite foreign key. Deleting or renumbering the sale_ord_d line cascades to
            // these rows.
            sql += " CONSTRAINT `fk_slinker_ord_d__midx_seq` FOREIGN KEY (`midx`, `seq`) REFERENCES `sale_ord_d` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE CASCADE";
            sql += " )";
            sql += " COMMENT='주문 샵링커 동기화'";
            sql += " CHARSET = utf8";
            sql += " ENGINE=InnoDB";
            GVar.Db.ExecuteNonQuery(sql);
            #endregion

            #region `slinker_sale_d`
            // The same layout as slinker_ord_d, keyed to sale_d lines instead of order lines.
            sql = " CREATE TABLE `slinker_sale_d` (";
            sql += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
            sql += " `seq` INT(11) NOT NULL COMMENT '디테일순번',";
            sql += " `shoplinkerid` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '샵링커주문번호',";
            sql += " `mallid` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '쇼핑몰주문번호',";
            sql += " PRIMARY KEY (`midx`, `seq`, `shoplinkerid`, `mallid`),";
            sql += " CONSTRAINT `fk_slinker_sale_d__midx_seq` FOREIGN KEY (`midx`, `seq`) REFERENCES `sale_d` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE CASCADE";
            sql += " )";
            sql += " COMMENT='매출 샵링커 동기화'";
            sql += " CHARSET = utf8";
            sql += " ENGINE=InnoDB";
            GVar.Db.ExecuteNonQuery(sql);
            #endregion

            #region `product_m`
            // slinkercode is nullable with a unique index. MySQL allows any number of NULLs in a
            // unique index, so existing products need no value, while every non-null code must be
            // distinct.
            sql = " ALTER TABLE `product_m`";
            sql += " ADD COLUMN `slinkercode` VARCHAR(50) NULL DEFAULT NULL COMMENT '샵링커 관리코드',";
            sql += " ADD UNIQUE INDEX `uniq_product_m__slinkercode` (`slinkercode`)";
            GVar.Db.ExecuteNonQuery(sql);
            #endregion

            #region `slinker_prod_nosku`
            // Maps a product to a (pname, pname_op) name and option pair. With all three columns
            // in the key, the same product can be matched under many name/option pairs, and each
            // pair at most once per product.
            sql = " CREATE TABLE `slinker_prod_nosku` (";
            sql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            sql += " `pname` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '상품명',";
            sql += " `pname_op` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '옵션명',";
            sql += " PRIMARY KEY(`pcode`, `pname`, `pname_op`),";
            sql += " CONSTRAINT `fk_slinker_prod_nosku__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sql += " )";
            sql += " COMMENT = '샵링커 상품 매핑 테이블(일반방식 NO_SKU방식)'";
            sql += " CHARSET = utf8";
            sql += " ENGINE = INNODB";
            GVar.Db.ExecuteNonQuery(sql);
            #endregion

            // Reached only after every statement above has run, so true carries no information
            // about individual statements.
            return true;
        }
        /// <summary>
        /// Adds indexes on the savepoint and usepoint columns of sale_d and receive. The columns
        /// must already exist in both tables.
        /// </summary>
        private bool DbUpdate_PointIndex()
        {
            string sql = string.Empty;

            sql = "ALTER TABLE `sale_d` ADD INDEX `idx_sale_d__savepoint` (`savepoint`)";
            GVar.Db.ExecuteNonQuery(sql);

            // One ALTER statement adds both receive indexes, so the table is altered once rather
            // than twice.
            sql = "ALTER TABLE `receive` ADD INDEX `idx_receive__savepoint` (`savepoint`), ADD INDEX `idx_receive__usepoint` (`usepoint`)";
            GVar.Db.ExecuteNonQuery(sql);

            return true;
        }
        /// <summary>
        /// Adds an office type column, creates the office_x_office parent/child table, and fills it
        /// so that office 1 becomes the top office.
        /// </summary>
        private bool DbUpdate_OfficesDirector()
        {
            string sql = string.Empty;
            DataTable dt = null;
            DataTable copyDt = null;
            int i = 0, j = 0;

            sql = "";
            sql = "ALTER TABLE `offices`";
            // Existing rows take the default 2 when the column is added, so right after this
            // statement every office has officestype 2.
            sql += " ADD COLUMN `officestype` TINYINT(4) NOT NULL DEFAULT '2' COMMENT '0:본사, 1:총판, 2:지점'";
            GVar.Db.ExecuteNonQuery(sql);

            sql = "";
            // Both foreign keys point back at offices. Neither has an ON DELETE clause, so MySQL's
            // default refuses to delete an office that still appears here.
            sql = "CREATE TABLE `office_x_office` (";
            sql += " `ocode` INT(11) NOT NULL DEFAULT '0' COMMENT '상위사업장코드',";
            sql += " `sub_ocode` INT(11) NOT NULL DEFAULT '0' COMMENT '하위사업장코드',";
            sql += " `maintype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '연결구분(0 : 기본, 1:지정연결)',";
            sql += " PRIMARY KEY (`ocode`, `sub_ocode`),";
            sql += " INDEX `fk_office_x_office__scode` (`sub_ocode`),";
            sql += " CONSTRAINT `fk_office_x_office__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE,";
            sql += " CONSTRAINT `fk_office_x_office__scode` FOREIGN KEY (`sub_ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE";
            sql += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='사업장별 하위사업장지정'";
            GVar.Db.ExecuteNonQuery(sql);

            // Must run before the SELECT below. It leaves office 1 as the only row with
            // officestype 0, so it is the only row that takes the first branch of the loop.
            sql = "UPDATE `offices` SET `officestype` = 0 WHERE `code` = 1";
            GVar.Db.ExecuteNonQuery(sql);

            // Rows come back in ascending code order, which fixes the order of the inserts.
            sql = "SELECT a.code, a.officestype FROM offices AS a ORDER BY a.code ASC";
            dt = GVar.Db.GetDataTable(sql, true, false);
            // The inner loop walks this copy, which holds the same rows as dt, while the outer
            // loop walks dt.
            copyDt = dt.Copy();

            // Example with offices 1, 2 and 3: office 1 (type 0) inserts (1,1), (1,2) and (1,3),
            // then offices 2 and 3 insert (2,2) and (3,3). That gives five rows in all.
            for (i = 0; i < dt.Rows.Count; i++) {
                DataRow row1 = dt.Rows[i];

                // officestype is NOT NULL with a default, so each row has a value to parse.
                if (int.Parse(row1["officestype"].ToString()) == 0) {
                    // The type-0 office is linked to every office, itself included, with maintype
                    // 0.
                    for (j = 0; j < copyDt.Rows.Count; j++) {
                        DataRow row2 = copyDt.Rows[j];

                        sql = "";
                        sql += "INSERT INTO `office_x_office` (`ocode`, `sub_ocode`, `maintype`)";
                        sql += "VALUES (";
                        // The values are pasted into the SQL text as the integer codes read from
                        // offices.
                        sql += " " + row1["code"].ToString();
                        sql += ", " + row2["code"].ToString();
                        sql += ", 0)";
                        // These inserts go through ExecuteNonQuerySilent, while the schema
                        // statements above use ExecuteNonQuery.
                        GVar.Db.ExecuteNonQuerySilent(sql);
                    }
                }
                else {
                    // Every office that is not type 0 is linked only to itself, so it appears as
                    // its own sub-office.
                    sql = "";
                    sql += "INSERT INTO `office_x_office` (`ocode`, `sub_ocode`, `maintype`)";
                    sql += "VALUES (";
                    sql += " " + row1["code"].ToString();
                    sql += ", " + row1["code"].ToString();
                    sql += ", 0)";
                    GVar.Db.ExecuteNonQuerySilent(sql);
                }
            }

            // Returns true after the loop without counting or checking the inserted rows.
            return true;
        }
    }
}

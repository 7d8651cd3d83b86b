/*
 * Extends the database schema by building MySQL statements as strings and running them through
 * GVar.Db. One method adds per-line delivery tables for sales orders and purchase orders. The
 * other adds a call history table, registers a view permission item for its report and grants that
 * item to existing permission groups. Both methods return true once their statements have run, so
 * a caller cannot tell from the result which statements changed anything.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ICSharpCode.SharpZipLib.Zip;

using MjLib;
using MjLib.DB;
using MjLib.Email;

using MjWpfForms;
using MjWpfForms.ZipCode;

using MjWpfControls;

using DevExpress.Xpf.Docking;

using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Scheduler;
using DevExpress.Data;
using DevExpress.XtraScheduler;

using DevExpress.Xpf.Charts;
using DevExpress.Xpf.TreeMap;

using DevExpress.Xpf.Core;
using DevExpress.XtraEditors;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.XtraScheduler.Reporting;

namespace J3Main
{
    /// <summary>
    /// AddonRegisterWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AddonRegisterWindow : Window
    {
        /// <summary>
        /// Creates sale_ord_p and buy_ord_p with identical columns; only the table names,
        /// constraint names and the parent detail tables differ, so a column change must be made in
        /// both statements.
        /// </summary>
        private bool DbUpdate_OrdProdDelivery()
        {
            string sql = string.Empty;

            sql = "CREATE TABLE `sale_ord_p` (";
            sql += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
            sql += " `seq` INT(11) NOT NULL DEFAULT '0' COMMENT '순번',";
            sql += " `consignee_name` VARCHAR(70) NOT NULL DEFAULT '' COMMENT '수화인',";
            sql += " `consignee_zipcode` VARCHAR(7) NOT NULL DEFAULT '' COMMENT '배송지 우편번호',";
            sql += " `consignee_addr_m` VARCHAR(150) NOT NULL DEFAULT '' COMMENT '배송지 주소동명',";
            sql += " `consignee_addr_d` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '배송지 주소번지',";
            sql += " `consignee_telno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '수화인 전화번호',";
            sql += " `consignee_hpno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '수화인 휴대전화번호',";
            sql += " `transport_msg` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '배송 메모',";
            sql += " `freight_term` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '운임조건[CAT:16]{0:미정, 1:선불, 2:착불}',";
            sql += " `tracking_number` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '운송장번호',";
            sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            // data_updated is set by MySQL on insert and refreshed on every update, while
            // data_created has no default and must be supplied by whoever inserts rows.
            sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            // The primary key uses the same columns as the foreign key, so each order detail row
            // can have at most one delivery row, e.g. detail (midx 10, seq 2) maps to a single
            // sale_ord_p row keyed (10, 2).
            sql += " PRIMARY KEY(`midx`, `seq`),";
            // The cascade keeps the delivery row tied to its detail line: renumbering midx or seq
            // in sale_ord_d carries over here, and deleting the detail line deletes its delivery
            // data.
            sql += " CONSTRAINT `fk_sale_ord_p__midx` FOREIGN KEY(`midx`, `seq`) REFERENCES `sale_ord_d` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE CASCADE";
            sql += " )";
            sql += " COMMENT = '수주 상품별 배송정보'";
            sql += " COLLATE = 'utf8_general_ci'";
            sql += " ENGINE = INNODB";
            // Runs through ExecuteNonQuerySilent, unlike the two permission inserts further down,
            // which use ExecuteNonQuery.
            GVar.Db.ExecuteNonQuerySilent(sql);



            sql = "CREATE TABLE `buy_ord_p` (";
            sql += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
            sql += " `seq` INT(11) NOT NULL DEFAULT '0' COMMENT '순번',";
            sql += " `consignee_name` VARCHAR(70) NOT NULL DEFAULT '' COMMENT '수화인',";
            sql += " `consignee_zipcode` VARCHAR(7) NOT NULL DEFAULT '' COMMENT '배송지 우편번호',";
            sql += " `consignee_addr_m` VARCHAR(150) NOT NULL DEFAULT '' COMMENT '배송지 주소동명',";
            sql += " `consignee_addr_d` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '배송지 주소번지',";
            sql += " `consignee_telno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '수화인 전화번호',";
            sql += " `consignee_hpno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '수화인 휴대전화번호',";
            sql += " `transport_msg` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '배송 메모',";
            sql += " `freight_term` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '운임조건[CAT:16]{0:미정, 1:선불, 2:착불}',";
            sql += " `tracking_number` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '운송장번호',";
            sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sql += " PRIMARY KEY(`midx`, `seq`),";
            // Same cascade rule as the sales table, but against buy_ord_d.
            sql += " CONSTRAINT `fk_buy_ord_p__midx` FOREIGN KEY(`midx`, `seq`) REFERENCES `buy_ord_d` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE CASCADE";
            sql += " )";
            sql += " COMMENT = '발주 상품별 배송정보'";
            sql += " COLLATE = 'utf8_general_ci'";
            sql += " ENGINE = INNODB";
            GVar.Db.ExecuteNonQuerySilent(sql);

            return true;
        }

        /// <summary>
        /// Adds call history storage, then makes its report screen available to permission groups;
        /// the steps run in this order and all return values are ignored.
        /// </summary>
        private bool DbUpdate_DCS()
        {
            string sql = string.Empty;

            sql = "CREATE TABLE `callhistory` (";
            sql += " `uniqid` VARCHAR(20) NOT NULL COMMENT '고유번호',";
            // ccode is nullable, so a call from a number with no matching customer can still be
            // stored; the foreign key only checks rows that have a code.
            sql += " `ccode` INT(11) NULL DEFAULT NULL COMMENT '업체코드',";
            sql += " `calltype` TINYINT(4) NOT NULL COMMENT '송수신구분(0:수신, 1:발신)',";
            sql += " `callnumber` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '상대방 통화번호',";
            sql += " `mynumber` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '내 통화번호',";
            sql += " `callstrdate` DATETIME NULL DEFAULT NULL COMMENT '통화시작일시',";
            sql += " `callenddate` DATETIME NULL DEFAULT NULL COMMENT '통화종료일시',";
            sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sql += " PRIMARY KEY(`uniqid`) USING BTREE,";
            sql += " INDEX `fk_callhistory__ccode` (`ccode`) USING BTREE,";
            // Deleting a customer deletes all of its call history rows, and changing a customer
            // code rewrites ccode here.
            sql += " CONSTRAINT `fk_callhistory__ccode` FOREIGN KEY(`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sql += " )";
            sql += " COMMENT = '통화이력정보'";
            sql += " COLLATE = 'utf8_general_ci'";
            sql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(sql);



            sql = "";
            // Registers the report item as view-capable only: view_auth_able is 1 and the input,
            // edit and delete flags are 0.
            sql += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
            sql += " VALUES";
            sql += " (1, 0, 0, 0, 0, 0, NOW(), 70, 'CallHistoryReportUC', '통화 내역 조회')";
            GVar.Db.ExecuteNonQuery(sql);



            sql = "";
            sql += "INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
            // Reads the groups from authority_set itself, so each group that already has at least
            // one row gets one new view-only row for the report, and a group with no rows there
            // gets none. For example, if groups 1 and 2 have rows, two rows are inserted.
            sql += " SELECT DISTINCT auth_group_code, 'CallHistoryReportUC', 1, 0, 0, 0, NOW() FROM authority_set";
            GVar.Db.ExecuteNonQuery(sql);

            return true;
        }
    }
}

/*
 * Versioned upgrade steps for user settings, authority items and schema, each returning true once
 * its work is issued. Patch_v64 rewrites stored toolbar layouts, and the other patches register or
 * remove authority items through UpdateAuthorityItem and DeleteAuthorityItem, gated by addon flags
 * or the connected database user. Reads go through GVar.Db, while writes go through m_db.
 * MjOpenMarketDB_Main keeps its own version number in GVar.ConfigDB, separate from the v64 to v69
 * steps.
 */
using MjLib;
using MjLib.DB;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    partial class AuthorityPatch
    {
        bool Patch_v64()
        {
            string sql = string.Empty;
            string sConfigVal = string.Empty;

            sql = "SELECT u.user_code, u.config_val";
            sql += " FROM user_config AS u";
            sql += " WHERE u.menu_name = 'MainWindow' AND u.config_key = 'ToolbarMenu_ShowItems'";
            DataTable dt = GVar.Db.GetDataTable(sql, true, false);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                // Rows that already list btnmnuVideoLecture are skipped, so running this again
                // adds no duplicate button.
                if (!dr["config_val"].ToString().Contains("btnmnuVideoLecture"))
                {
                    // The new button is placed just before Close with a separator, so
                    // "a;btnmnuClose" becomes "a;btnmnuVideoLecture;separator;btnmnuClose".
                    // Without Close, "a" becomes "a;btnmnuVideoLecture".
                    if (dr["config_val"].ToString().Contains("btnmnuClose"))
                        sConfigVal = dr["config_val"].ToString().Replace("btnmnuClose", "btnmnuVideoLecture;separator;btnmnuClose");
                    else
                        sConfigVal = dr["config_val"].ToString() + ";btnmnuVideoLecture";

                    // Backslashes are doubled and single quotes doubled so the value survives
                    // inside the quoted SQL literal. Convert.ToInt32 throws if user_code isn't
                    // numeric.
                    m_db.ExecuteNonQuery(
                        string.Format("UPDATE user_config SET config_val = '{0}' WHERE menu_name = 'MainWindow' AND config_key = 'ToolbarMenu_ShowItems' AND user_code = {1}",
                        sConfigVal.Replace("\\", "\\\\").Replace("'", "''"), Convert.ToInt32(dr["user_code"])));
                }
            }

            if (!GVar.ConfigDB.AddonMarsaYn)
                UpdateAuthorityItem("(GV)OtherCustCharge_3CS", "[천3CS] 다른 담당자의 거래처 검색", 0, false, false, false, false, false, String.Empty, "ALL_USERS");

            return true;
        }

        bool Patch_v65()
        {
            if (GVar.ConfigDB.AddonJejoPro)
                UpdateAuthorityItem("MakeProductPriceReportUC", "제품별 생산원가", 91, false, false, false, false, false, String.Empty, "ALL_USERS");

            return true;
        }
        bool Patch_v66()
        {
            if (GVar.ConfigDB.AddonCafe24)
            {
                UpdateAuthorityItem("Cafe24ProductManageUC", "카페24 상품관리", 90, false, false, false, false, false, string.Empty, "ALL_USERS");
                UpdateAuthorityItem("Cafe24OrderManageUC", "카페24 주문관리", 90, false, false, false, false, false, string.Empty, "ALL_USERS");
                UpdateAuthorityItem("Cafe24InvoiceOutputManageUC", "카페24 송장출력관리", 90, false, false, false, false, false, string.Empty, "ALL_USERS");
            }

            return true;
        }

        bool Patch_v67()
        {
            UpdateAuthorityItem("Other_ID_Login", "다른 ID 로그인 기능 사용", 90, false, false, false, false, false, string.Empty, "ALL_USERS");
            return true;
        }

        bool Patch_v68()
        {
            if (GVar.Db.DbUser == "dbuser_a" || GVar.Db.DbUser == "dbuser_b" || GVar.Db.DbUser == "dbuser_c")
                UpdateAuthorityItem("VisibleCustBuyInfo", "주매입처 조회", 0, false, false, false, false, false, string.Empty, "ALL_USERS");
            UpdateAuthorityItem("CashBookSaveUC", "경비 입출 관리", 60, true, true, true, false, false, string.Empty, "");

            string sql = "";
            sql = "UPDATE authority_set AS s ";

            sql += " SET s.edit_auth_allow = 1 ";
            sql += " WHERE";
            // Users who could already enter cash-book records also get edit rights on that item.
            sql += " s.input_auth_allow = 1 ";
            sql += " AND s.auth_item_code = 'CashBookSaveUC'";

            m_db.ExecuteNonQuery(sql);
            return true;
        }

        bool Patch_v69()
        {
            string sql = string.Empty;

            if (GVar.Db.DbUser == "dbuser_d" || GVar.Db.DbUser == "dbuser_e" || GVar.Db.DbUser == "dbuser_f")
            {
                UpdateAuthorityItem("CustCateBuySaleTypeView", "특정 분류 거래처의 유형별 매출현황 조회", 30, false, false, false, false, false, string.Empty, "");
                UpdateAuthorityItem("CustCateLedgerView", "특정 분류 거래처의 매출처별원장 조회", 30, false, false, false, false, false, string.Empty, "");

                // Adds the second customer category column only for these database users.
                sql = " ALTER TABLE `employees` ADD COLUMN `cust_category2` INT NULL DEFAULT NULL COMMENT '거래처 분류2'";
                m_db.ExecuteNonQuery(sql);
            }

            // For every database user except this one, the project customer balance item is
            // removed.
            if (GVar.Db.DbUser != "dbuser_g")
            {
                DeleteAuthorityItem("ProjectCustomerBalanceReportUC");
            }

            return true;
        }

        void MjOpenMarketDB_Main()
        {
            // A missing key reads as "0", and a non-numeric stored value makes int.Parse throw.
            int nVer = int.Parse(GVar.ConfigDB.GetValue("MJ오픈마켓DB_VER", "0"));
            if (nVer == 6)
                return;
            // Versions at or above 6 need no work.
            if (nVer > 6)
                return;
            // The version is recorded only when MjOpenMarket_Det returns true, so a failed run is
            // attempted again on the next start. For example, a stored 4 passes 4 in and then
            // becomes "6".
            if (MjOpenMarket_Det(nVer))
                GVar.ConfigDB.SetValue("MJ오픈마켓DB_VER", 6.ToString());
        }
    }
}

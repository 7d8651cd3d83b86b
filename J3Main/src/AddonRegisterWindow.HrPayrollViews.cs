/*
 * Defines a view that joins monthly attendance rows to employee and department names, and shows
 * each minute total also in hours.
 */
using J3Main;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows;

namespace J3Main
{
    public partial class AddonRegisterWindow : Window
    {
        private void CreateHrPayrollViews()
        {
            string sql = string.Empty;

            // 근태 월별 마감 VIEW (급여산정에서 참조)
            sql = "CREATE OR REPLACE VIEW `hr_v_attendance_monthly_pay` AS ";
            sql += "SELECT am.`midx`, am.`ocode`, am.`ecode`, e.`name` AS `ename`, IFNULL(d.`name`, '') AS `dname`, ";
            sql += "am.`pay_month`, am.`work_days`, am.`paid_leave_days`, am.`unpaid_leave_days`, am.`absent_days`, ";
            // Minutes are divided by 60 and rounded to two places, so 135 minutes gives 2.25
            // hours.
            sql += "am.`late_count`, am.`early_leave_count`, am.`work_minutes`, ROUND(am.`work_minutes` / 60, 2) AS `work_hours`, ";
            sql += "am.`overtime_minutes`, ROUND(am.`overtime_minutes` / 60, 2) AS `overtime_hours`, ";
            sql += "am.`night_minutes`, ROUND(am.`night_minutes` / 60, 2) AS `night_hours`, ";
            sql += "am.`holiday_minutes`, ROUND(am.`holiday_minutes` / 60, 2) AS `holiday_hours`, ";
            sql += "am.`unpaid_deduct_amount`, am.`status`, am.`closed_at`, am.`closed_by`, am.`bigo` ";
            sql += "FROM `hr_attendance_monthly` am ";
            // The inner join drops attendance rows whose ecode matches no employee code.
            sql += "INNER JOIN `employees` e ON am.`ecode` = e.`code` ";
            // The left join keeps employees without a matching department, and IFNULL gives them
            // an empty name.
            sql += "LEFT JOIN `depart` d ON e.`deptcode` = d.`code` ";
            // CREATE OR REPLACE lets this run again over an existing view.
            GVar.Db.ExecuteNonQuerySilent(sql);
        }
    }
}

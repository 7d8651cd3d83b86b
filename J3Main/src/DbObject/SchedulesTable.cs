// SchedulesTable: table schedules (the schedule screen's appointments), written from its callers
// (ScheduleManageUC: the type filter combo and deleting the chosen appointments).
using J3Main.Modules;
using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>
    /// table : schedules
    /// </summary>
    class SchedulesTable : TableBase
    {
        public SchedulesTable(Database _db)
            : base(_db, "schedules", "nidx", true)
        { }

        /// <summary>
        /// 조건(" AND ..." 형식)에 맞는 일정을 지운다.
        /// </summary>
        public bool DeleteDate(string _sqlWhere)
        {
            return m_db.ExecuteNonQuery("DELETE FROM schedules WHERE 1 = 1" + _sqlWhere) > 0;
        }

        /// <summary>
        /// 등록된 일정 구분(type) 콤보
        /// </summary>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxDataType()
        {
            return new FillComboBoxUtil.FillComboBoxData()
            {
                ValueField = "type",
                DisplayField = "type",
                FullSql = "SELECT DISTINCT type FROM schedules WHERE type <> '' ORDER BY type"
            };
        }
    }
}

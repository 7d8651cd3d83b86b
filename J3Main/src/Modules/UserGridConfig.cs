// UserGridConfig: the per-user grid layouts (table user_grid_config: user_code, menu_name,
// grid_name, layout_xml, data_updated), written from its callers (GMod.GetUserGridConfig,
// MjDataGrid's layout keys). Key = grid_name, value = layout_xml.
using System;
using System.Collections.Generic;
using MjLib;
using MjLib.DB;

namespace J3Main.Modules
{
    //사용자 개인화 그리드 설정;
    public class UserGridConfig : IConfigManager
    {
        /// <summary>
        /// Connection used for every read, upsert and delete; it is paired with the user code and
        /// menu name fixed at construction.
        /// </summary>
        private Database m_db;
        private int m_userCode;
        private string m_menuName;
        /// <summary>
        /// Cache keyed by grid_name. A null value marks a key known to have no row (after a lookup
        /// found none, or after DeleteKey), so TryGetValue succeeds and GetValue does not query
        /// again.
        /// </summary>
        private Dictionary<string, string> m_dict = new Dictionary<string, string>();
        /// <summary>
        /// Overwritten by each GetValue call and reported by IsLastValueDefault.
        /// </summary>
        private bool m_IsLastValueDefault;

        public UserGridConfig(Database _db, int _userCode, string _menuName)
        {
            m_db = _db;
            m_userCode = _userCode;
            // A null menu name is stored as empty, so GetID and the @menu_name parameter never
            // carry null.
            m_menuName = _menuName ?? string.Empty;
        }

        public string GetID()
        {
            return m_menuName;
        }

        public string GetValue(string _configKey, string _defaultValue = "")
        {
            string val;
            // Only a cache miss reaches the database, so each key is queried at most once per
            // instance unless SetValue or DeleteKey changes it.
            if (m_dict.TryGetValue(_configKey, out val) == false)
            {
                object dbVal = m_db.ExecuteScalarObject("SELECT layout_xml FROM user_grid_config WHERE user_code = @user_code AND menu_name = @menu_name AND grid_name = @grid_name", KeyParams(_configKey));
                val = (dbVal == null || dbVal == DBNull.Value) ? null : dbVal.ToString();
                m_dict[_configKey] = val;
            }

            // True when no layout is stored, or when the stored text equals the default the caller
            // passed. For example, a stored "" with the default "" also counts as default.
            m_IsLastValueDefault = (val == null || val == _defaultValue);
            return val ?? _defaultValue;
        }

        public bool SetValue(string _configKey, string _configValue)
        {
            string val;
            // An unchanged value already in the cache skips the write. A key never read or written
            // always goes to the database.
            if (m_dict.TryGetValue(_configKey, out val) && val == _configValue)
                return true;

            var param = new List<System.Data.Common.DbParameter>(KeyParams(_configKey));
            param.Add(m_db.CreateDbParameter("@layout_xml", _configValue));
            // A negative affected-row count is treated as failure, and the cache keeps its old
            // value.
            if (m_db.ExecuteNonQuery("INSERT INTO user_grid_config (user_code, menu_name, grid_name, layout_xml, data_updated)"
                + " VALUES (@user_code, @menu_name, @grid_name, @layout_xml, NOW())"
                + " ON DUPLICATE KEY UPDATE layout_xml = @layout_xml, data_updated = NOW()", param.ToArray()) < 0)
                return false;

            m_dict[_configKey] = _configValue;
            return true;
        }

        public void DeleteKey(string _configKey)
        {
            m_db.ExecuteNonQuery("DELETE FROM user_grid_config WHERE user_code = @user_code AND menu_name = @menu_name AND grid_name = @grid_name", KeyParams(_configKey));
            // Caching null makes the next GetValue return the caller's default without querying.
            m_dict[_configKey] = null;
        }

        public bool IsLastValueDefault()
        {
            return m_IsLastValueDefault;
        }

        private System.Data.Common.DbParameter[] KeyParams(string _gridName)
        {
            // The same three key parameters are used by the select, the upsert and the delete.
            return new System.Data.Common.DbParameter[] {
                m_db.CreateDbParameter("@user_code", m_userCode),
                m_db.CreateDbParameter("@menu_name", m_menuName),
                m_db.CreateDbParameter("@grid_name", _gridName) };
        }
    }
}

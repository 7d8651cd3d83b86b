/*
 * Keeps one user's settings for one menu as string key/value pairs, read from the user_config
 * table and held in MemoryCache.Default. On construction the menu's dictionary is taken from the
 * cache, or built from the user's full table, which is itself cached for an hour. Reads and writes
 * work on that shared dictionary. A write that changes a value is upserted into the table, and the
 * dictionary is stored back in the cache.
 */
using MjLib;
using MjLib.DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Caching;
using System.Text;
using System.Windows;

namespace J3Main.Modules
{
    //사용자 개인화 설정;
    public class UserConfig : MjLib.IConfigManager
    {
        /// <summary>
        /// The key has the form "&lt;type name&gt;.&lt;user code&gt;.&lt;menu name&gt;", e.g.
        /// "UserConfig.7.Sales"; every instance for the same user and menu shares one dictionary
        /// through it.
        /// </summary>
        private readonly string m_cacheKey;

        private Database m_db;
        private int m_userCode;
        private string m_menuName;
        private Dictionary<string, string> mDict;
        /// <summary>
        /// Set by every GetValue call and read back by IsLastValueDefault.
        /// </summary>
        private bool m_IsLastValueDefault;

        public UserConfig(Database _db, int _userCode, string _menuName)
        {
            m_db = _db;
            m_userCode = _userCode;
            m_menuName = _menuName;
            m_cacheKey = string.Format("{0}.{1}.{2}", this.GetType().Name, _userCode, _menuName);

            LoadConfig();
        }

        public string GetID()
        {
            return m_menuName;
        }

        private void LoadConfig()
        {
            string sql;

            ObjectCache cache = MemoryCache.Default;
            mDict = cache[m_cacheKey] as Dictionary<string, string>;
            if (mDict == null)
            {
                // The per-user table holds rows for every menu, so other menus of the same user
                // are built from it without another query during its 60-minute lifetime.
                string cacheKeyForUser = string.Format("{0}.{1}", this.GetType().Name, m_userCode);
                DataTable dtUserConfig = cache[cacheKeyForUser] as DataTable;
                if (dtUserConfig == null)
                {
                    sql = string.Format("SELECT menu_name, config_key, config_val FROM user_config WHERE user_code = {0}", m_userCode);
                    dtUserConfig = m_db.GetDataTable(sql);
                    CacheItemPolicy policyForUser = new CacheItemPolicy();
                    policyForUser.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(60);
                    cache.Add(cacheKeyForUser, dtUserConfig, policyForUser);
                }

                mDict = new Dictionary<string, string>();
                // Rows are filtered by menu name in memory; two rows with the same config_key for
                // one menu would make Add throw.
                foreach (DataRow dr in dtUserConfig.Select(string.Format("menu_name = '{0}'", m_menuName)))
                {
                    mDict.Add(dr["config_key"].ToString(), dr["config_val"].ToString());
                }

                // This menu dictionary is cached with no expiration set, unlike the per-user
                // table.
                CacheItemPolicy policy = new CacheItemPolicy();
                cache.Add(m_cacheKey, mDict, policy);
            }
        }

        private void SaveConfigOneItem(string _configKey, string _configValue)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("INSERT INTO user_config (");
            sb.Append("user_code, menu_name, config_key, config_val");
            sb.Append(") VALUES (");
            sb.AppendFormat(" {0}", m_userCode);
            sb.AppendFormat(", '{0}'", m_db.AddSlashes(m_menuName ?? string.Empty));
            sb.AppendFormat(", '{0}'", m_db.AddSlashes(_configKey));
            sb.AppendFormat(", '{0}'", m_db.AddSlashes(_configValue));
            sb.AppendFormat(")");

            // ON DUPLICATE KEY UPDATE turns the insert into an update of config_val when a row
            // with the same unique key already exists, so one statement serves both new and
            // changed keys.
            sb.AppendFormat(" ON DUPLICATE KEY UPDATE");
            sb.AppendFormat(" config_val = '{0}'", m_db.AddSlashes(_configValue));

            m_db.ExecuteNonQuery(sb.ToString());
        }

        /// <summary>GetValue with "" as the default.</summary>
        public string GetValue(string _configKey)
        {
            return GetValue(_configKey, string.Empty);
        }

        public string GetValue(string _configKey, string _defaultValue)
        {
            // A missing key is added to the dictionary with the default but not written to the
            // table; it is saved only if SetValue later stores a different value.
            m_IsLastValueDefault = true; //-- 일단 디폴트값이 유지(초기화)되어 있다고 가정;

            string val;
            if (mDict.TryGetValue(_configKey, out val) == false)
            {
                mDict.Add(_configKey, _defaultValue);
                return _defaultValue;
            }

            // A stored value equal to the given default also counts as default.
            m_IsLastValueDefault = (val == _defaultValue);
            return val;
        }

        public bool SetValue(string _configKey, string _configValue)
        {
            try
            {
                string val;
                // A write happens only when the key is new or the value differs; an identical
                // value returns true with no query and no cache update.
                if (mDict.TryGetValue(_configKey, out val) == false)
                {
                    mDict.Add(_configKey, _configValue);
                    SaveConfigOneItem(_configKey, _configValue);
                }
                else if (val != _configValue)
                {
                    mDict[_configKey] = _configValue;
                    SaveConfigOneItem(_configKey, _configValue);
                }
                else
                {
                    return true;
                }

                UpdateCacheValue();
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is shown to the user and reported as false.
                MessageBox.Show(ex.Message, "SetValue");
            }

            return false;
        }

        private void DeleteConfigOneItem(string _configKey)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("DELETE FROM user_config");
            sb.AppendFormat(" WHERE user_code = {0}", m_userCode);
            sb.AppendFormat(" AND menu_name = '{0}'", m_db.AddSlashes(m_menuName ?? string.Empty));
            sb.AppendFormat(" AND config_key = '{0}'", m_db.AddSlashes(_configKey));

            m_db.ExecuteNonQuery(sb.ToString());
        }

        public void DeleteKey(string _configKey)
        {
            try
            {
                // An unknown key returns without a query.
                if (mDict.ContainsKey(_configKey) == false)
                    return;

                mDict.Remove(_configKey);
                DeleteConfigOneItem(_configKey);
                UpdateCacheValue();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "DeleteKey");
            }
        }

        /// <summary>
        /// Set replaces the cache entry, and re-adds it if it has been evicted since loading, so
        /// other instances for the same key see the change.
        /// </summary>
        private void UpdateCacheValue()
        {
            MemoryCache cache = MemoryCache.Default;
            CacheItemPolicy policy = new CacheItemPolicy();
            cache.Set(m_cacheKey, mDict, policy);
        }

        public bool IsLastValueDefault()
        {
            return m_IsLastValueDefault;
        }
    }
}

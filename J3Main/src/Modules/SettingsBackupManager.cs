/*
 * Backs up the per-user user.config file to the androidsettings table and restores it. Backup zips
 * the file to a base64 string and stores it under app code 053, the login user code and a key made
 * of the machine MAC plus today's date; once three keys exist for that MAC, the oldest is dropped.
 * Restore lets the user pick a stored copy in SettingsRestoreWindow, writes its settings section
 * back into user.config and reloads Properties.Settings.Default. StartObserver hooks
 * SettingChanging, so Backup skips the write when nothing relevant changed and a backup already
 * exists. All database work goes through GVar.Db, and the constructor's argument is not kept.
 */
using System;
using System.Linq;
using System.Text;
using MjLib.DB;
using System.Data;
using System.Configuration;

namespace J3Main.Modules
{
    public class SettingsBackupManager
    {
        /// <summary>
        /// Set by Default_SettingChanging and cleared only by StartObserver; Backup reads it.
        /// </summary>
        Boolean m_bPropertyChanged = false;
        Boolean m_bStartingObserve = false;
        public SettingsBackupManager(Database _db)
        {
        }

        public void StartObserver()
        {
            m_bPropertyChanged = false;
            if (this.IsSkipConditions())
            {
                return;
            }

            if (m_bStartingObserve)
            {
                return;
            }

            Properties.Settings.Default.SettingChanging += new SettingChangingEventHandler(Default_SettingChanging);
            m_bStartingObserve = true;
        }

        public void StopObserver()
        {
            if (!m_bStartingObserve)
            {
                return;
            }

            // Removing a new delegate for the same method and target detaches the one that
            // StartObserver added.
            Properties.Settings.Default.SettingChanging -= new SettingChangingEventHandler(Default_SettingChanging);
            m_bStartingObserve = false;
        }

        public void Backup()
        {
            String sQuery = "";
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();

            // The first backup is written even when nothing changed, because BackupCount is 0
            // then.
            if (!m_bPropertyChanged && this.BackupCount() > 0)
            {
                return;
            }

            if (this.IsSkipConditions())
            {
                return;
            }

            String strSettings = this.ReadAllSettings();
            if (strSettings == String.Empty)
            {
                return;
            }

            // 053, the three-digit app code used in every query of this class.
            String sAppCode = 53.ToString("D3");
            int iUserCode = GVar.LoginUser.UserCode;
            // One row per MAC per day: the key is the MAC, a dash and today's yyMMdd, so a second
            // backup on the same day updates that row.
            String wifimac = GVar.MyPC.MacAddress + "-" + (DateTime.Today.ToString("yyMMdd"));

            // 최종 수정일 기준으로 최근 3개까지만 유지하고 그 이후 항목은 삭제한다.
            if (!GVar.Db.IsExistRow("androidsettings", String.Format("app_code='{0}' AND user_code={1} AND wifi_mac='{2}'", sAppCode, iUserCode, wifimac)))
            {
                // Within one MAC the keys differ only in their yyMMdd tail, so MIN picks the
                // oldest day, and HAVING returns it only once this MAC has three or more rows.
                // Example: with days A, B and C stored, a backup on day D deletes A and inserts D.
                sQuery = "SELECT MIN(wifi_mac) FROM androidsettings" +
                             String.Format(" WHERE app_code='{0}' AND user_code={1} AND wifi_mac LIKE '{2}%'", sAppCode, iUserCode, GVar.MyPC.MacAddress) +
                             " GROUP BY app_code, user_code HAVING COUNT(*) >= 3";
                Object obDelMac = GVar.Db.ExecuteScalarObject(sQuery);
                if (obDelMac != null && obDelMac != DBNull.Value)
                {
                    sQuery = "DELETE FROM androidsettings" +
                                String.Format(" WHERE app_code='{0}' AND user_code={1} AND wifi_mac = '{2}'", sAppCode, iUserCode, obDelMac.ToString());
                    GVar.Db.ExecuteNonQuery(sQuery);
                }

                sQuery = "INSERT INTO androidsettings (app_code, user_code, wifi_mac, devicename, settings, data_created) VALUES (";
                GVar.Db.InsertAppendA(sbSql, sAppCode);
                GVar.Db.InsertAppendN(sbSql, iUserCode);
                GVar.Db.InsertAppendA(sbSql, wifimac);
                GVar.Db.InsertAppendA(sbSql, GVar.MyPC.MyComputerName);
                GVar.Db.InsertAppendA(sbSql, strSettings);
                GVar.Db.InsertAppendN(sbSql, "NOW()");
                sbSql.Append(")");
                sQuery += sbSql.ToString();
            }
            else
            {
                // Today's row already exists, so only the device name and the settings are
                // replaced; data_created is left as it was.
                sQuery = "UPDATE androidsettings SET ";
                GVar.Db.UpdateAppendA(sbSql, "devicename", GVar.MyPC.MyComputerName);
                GVar.Db.UpdateAppendA(sbSql, "settings", strSettings);
                sbSql.AppendFormat(" WHERE app_code='{0}' AND user_code={1} AND wifi_mac='{2}'", sAppCode, iUserCode, wifimac);
                sQuery += sbSql.ToString();
            }
            GVar.Db.ExecuteNonQuery(sQuery);
        }

        public Boolean Restore(Boolean _bSilent)
        {
            Boolean bOk = false;
            if (this.IsSkipConditions())
            {
                return bOk;
            }

            String sAppCode = 53.ToString("D3");
            int iUserCode = GVar.LoginUser.UserCode;

            // Lists this user's backups from every MAC, newest data_updated first; fsize is the
            // length of the stored base64 text.
            String sQuery = "SELECT wifi_mac, devicename, settings, data_updated, LENGTH(settings) AS fsize FROM androidsettings" +
                               String.Format(" WHERE app_code = '{0}' AND user_code = {1}", sAppCode, iUserCode) +
                              " ORDER BY data_updated DESC";
            DataTable dtBackups = GVar.Db.GetDataTable(sQuery, true, false);

            // Only a silent call returns early when nothing is stored; otherwise the window opens
            // even with an empty or null table.
            if (_bSilent)
            {
                if (dtBackups == null || dtBackups.Rows.Count == 0)
                {
                    return bOk;
                }
            }

            SettingsRestoreWindow wnd = new SettingsRestoreWindow(dtBackups);
            wnd.Owner = System.Windows.Application.Current.Windows.OfType<System.Windows.Window>().SingleOrDefault(x => x.IsActive);
            if (wnd.ShowDialog() != true)
            {
                return false;
            }

            String strAllSettings = wnd.ResultData;
            if (strAllSettings == String.Empty)
            {
                return bOk;
            }

            String strSettings = MjLib.CompressUtil.UnZipFromBase64String(strAllSettings);
            if (strSettings == String.Empty)
            {
                return bOk;
            }

            System.IO.MemoryStream ms = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(strSettings));
            Properties.Settings local = Properties.Settings.Default;
            try
            {
                // Opens the per-user config, takes the settings group name from the settings
                // context, and finds that element in the backup XML; Single throws unless exactly
                // one element has that name, and the throw lands in the catch.
                var configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);

                string groupName = Properties.Settings.Default.Context["GroupName"].ToString();

                var settings = System.Xml.XPath.Extensions.XPathSelectElements(System.Xml.Linq.XDocument.Load(ms), "//" + groupName);
                // SetRawXml replaces the whole section, and RefreshSection plus Reload make
                // Properties.Settings.Default read the saved file instead of its cached values.
                configFile.GetSectionGroup("userSettings").Sections[groupName].SectionInformation.SetRawXml(settings.Single().ToString());
                configFile.Save(ConfigurationSaveMode.Modified);
                ConfigurationManager.RefreshSection("userSettings");
                local.Reload();
                bOk = true;

                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04613 + "\n" + Properties.Resources.Str06771, "");
            }
            catch (Exception)
            {
                // Reload discards setting values changed in memory since the last save, and bOk
                // stays false.
                local.Reload();
            }

            return bOk;
        }

        public int BackupCount()
        {
            int iCount = 0;
            if (this.IsSkipConditions())
            {
                return iCount;
            }

            String sAppCode = 53.ToString("D3");
            int iUserCode = GVar.LoginUser.UserCode;

            String sCondition = String.Format("app_code = '{0}' AND user_code = {1}", sAppCode, iUserCode);
            // Counts this user's backups across all MACs; the count is 0 when the skip condition
            // holds.
            iCount = GVar.Db.GetRowCount("androidsettings", sCondition, false);
            return iCount;
        }

        /// <summary>
        /// J3의 user.config 파일을 읽어서 base64 로 인코딩한 문자열을 반환한다.
        /// </summary>
        private String ReadAllSettings()
        {
            var configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
            var path = configFile.FilePath;
            // ReadAllText throws FileNotFoundException when no user.config has been saved yet, and
            // the exception passes out of Backup.
            var settings = System.IO.File.ReadAllText(path);
            if (settings == String.Empty)
            {
                return String.Empty;
            }

            return MjLib.CompressUtil.ZipToBase64String(settings);
        }

        private void Default_SettingChanging(object sender, SettingChangingEventArgs e)
        {
            String sOldValue;
            try
            {
                sOldValue = Properties.Settings.Default[e.SettingName].ToString();
            }
            catch
            {
                sOldValue = String.Empty;
            }
            // Values are compared as strings, and a setting that cannot be read counts as empty,
            // so any non-empty new value for it marks a change.
            if (e.NewValue.ToString() == sOldValue)
            {
                // 바뀌기 전과 바뀐 후 값이 다르다면 백업을 한다.
                return;
            }

            // Housekeeping, import-path and login settings are ignored, so changing them alone
            // never triggers a backup.
            if (new String[] {"LastRunDate", "UpgradeRequired", "AppIntroSkip", "QuickMenuSkip"}.Contains(e.SettingName))
            {
                return;
            }

            if (e.SettingName.StartsWith("ImportExcelPath_") || e.SettingName.StartsWith("Login1") || e.SettingName.StartsWith("Login2"))
            {
                return;
            }

            m_bPropertyChanged = true;
        }

        /// <summary>
        /// backup 및 restore 조건을 체크한다.
        /// </summary>
        private Boolean IsSkipConditions()
        {
            // Only this one account name is checked; every other account can back up and restore.
            if (GVar.Db.DbUser == "mj")
            {
                // 개발용 계정은 백업기능을 사용할 수 없다.
                return true;
            }

            return false;
        }
    }
}

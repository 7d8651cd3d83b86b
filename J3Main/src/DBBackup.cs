/*
 * Runs a backup at program close. ExecBackUpAuto asks the user for the backup kind in a dialog and
 * passes a server or hard-disk choice to ExecBackup, which runs HardBackup for either kind.
 * HardBackup goes on only when the database connection setting is 0. In that case it opens the
 * backup window on the DBS folder beside the executable, using the last backup folder if it still
 * exists. A successful run sets m_bGoingBackup, and after that every ExecBackup call on the same
 * instance returns false.
 */
using System;

using MjLib;
using J3Main.Properties;
using System.IO;

using System.Windows;
using System.Runtime.InteropServices;

namespace J3Main
{
    /// <summary>
    /// DBBackup
    /// 
    /// 프로그램종료이벤트에서 호출 : 로컬 또는 서버 DB를 이전한다.
    /// </summary>
    public class DBBackup
    {
        public DBBackup()
        {

        }

        /// <summary>
        /// Handed to the backup window in HardBackup; ExecBackup overwrites it with the requested
        /// kind before each run.
        /// </summary>
        private RetunBackupType m_DataBackupType = RetunBackupType.HARDBACKUP; //확정전까지는 HARDBACKUP 가정하여 처리

        /// <summary>
        /// Returns false on cancel or when the backup is not confirmed; a selected value outside
        /// the three cases falls through and returns true.
        /// </summary>
        public bool ExecBackUpAuto(string noclosefrm = "", string sDBPath = "", MainWindow _main = null)
        {
            MsgBackupLCWindow dlg = new MsgBackupLCWindow();

            dlg.Owner = _main;
            dlg.ShowDialog();

            switch (dlg.m_SelectedButton)
            {
                case RetunBackupType.SERVERBACKUP:
                    if (!ExecBackup(dlg.m_SelectedButton, true, noclosefrm, sDBPath))
                        return false;
                    break;
                case RetunBackupType.HARDBACKUP:
                    if (!ExecBackup(dlg.m_SelectedButton, true, noclosefrm, sDBPath))
                        return false;
                    break;
                case RetunBackupType.CANCEL:
                    return false;
            }
            return true;
        }

        private bool m_bGoingBackup = false;
        public bool ExecBackup(RetunBackupType _BackupType, bool bAuto = false, string noclosefrm = "", string sDBPath = "")
        {
            // Once a backup has succeeded on this instance the flag stays set, so later calls back
            // up nothing and report false.
            if (m_bGoingBackup)
                return false;

            m_DataBackupType = _BackupType;

            if (m_DataBackupType == RetunBackupType.SERVERBACKUP)
            {
                if (!HardBackup())
                    return false;
            }
            else if (m_DataBackupType == RetunBackupType.HARDBACKUP)
            {
                if (!HardBackup())
                    return false;
            }

            // Set only after the chosen backup succeeded, so a failed or cancelled run leaves it
            // false and can be retried.
            m_bGoingBackup = true;
            return true;
        }

        private bool HardBackup()
        {
            int conntype = Settings.Default.DB_NetworkSvType;
            string sDBPath = string.Empty;

            // Setting 0 means a local database; any other value shows a message and aborts before
            // a window opens.
            if (conntype == 0)
                sDBPath = AppDomain.CurrentDomain.BaseDirectory + "DBS";
            else
            {
                MessageBox.Show(Resources.Str06513, GMod.GetApplicationProductName());
                return false;
            }

            // Default target folder, replaced by the saved last path only if that folder still
            // exists.
            string selectedPath = "C:\\백업";
            if (Directory.Exists(Settings.Default.HardBackupLastPath))
                selectedPath = Settings.Default.HardBackupLastPath;

            DataLCBackUpWindow wind = new DataLCBackUpWindow(sDBPath, selectedPath);
            wind.m_DataBackupType = m_DataBackupType;

            bool? bRet = wind.ShowDialog();
            // A null or false dialog result both count as failure.
            if (bRet == true)
                return true;

            return false;
        }

        [DllImport("Shell32.dll")]
        private static extern int SHGetFileInfo(string pszPath, uint dwFileAttributes, out SHELLEXECUTEINFO psfi, uint cbFileInfo, SHELLEXECUTEINFO uFlags);
        [System.Runtime.InteropServices.DllImport("shell32.dll")]
        public static extern int ShellExecute(int hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowcmd);
        [StructLayout(LayoutKind.Sequential)]
        public class SHELLEXECUTEINFO
        {
            public int cbSize = 60;
            public int fMask;
            public int hwnd;
            public string lpVerb;
            public string lpFile;
            public string lpParameters;
            public string lpDirectory;
            public int nShow;
            public int hInstApp;
            public int lpIDList;
            public string lpClass;
            public int hkeyClass;
            public int dwHotKey;
            public int hIcon;
            public int hProcess;
        };
    }
}

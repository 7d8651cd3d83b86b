/*
 * Hands an SMS job to an external program in the application folder. TransSms writes the recipient
 * as a "name,number" line and the message text into files in the startup folder. It then launches
 * the program through ShellExecute with those file paths as its argument. An empty number asks the
 * user to confirm before launching without a recipient file. Of the Shell32 declarations above it,
 * only ShellExecute is called here.
 */
#region Using Derective

using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

using MjLib;

using NAudio.Wave;

using J3Main.UserControls;

#endregion

namespace J3Main.BaseClasses
{
    public static class ModSMSLink
    {
        #region SHGetFileInfo function (Retrieves information about an object in the file system)

        [DllImport("Shell32.dll")]
        private static extern int SHGetFileInfo
        (
            string pszPath,
            uint dwFileAttributes,
            out SHELLEXECUTEINFO psfi,
            uint cbFileInfo,
            SHELLEXECUTEINFO uFlags
        );

        [DllImport("shell32.dll")]
        public static extern int ShellExecute
        (
            int hwnd,
            string lpOperation,
            string lpFile,
            string lpParameters,
            string lpDirectory,
            int nShowcmd
        );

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
        #endregion

        /// <summary>
        /// The paths are fixed from the startup folder when the class is first used. Each call
        /// rewrites the files it needs.
        /// </summary>
        private static string m_sSmsProgramName = System.Windows.Forms.Application.StartupPath + "\\mjsms2.exe";
        private static string m_sTextFileName = System.Windows.Forms.Application.StartupPath + "\\\\ExternTelNo.txt";
        private static string m_sMsgFileName = System.Windows.Forms.Application.StartupPath + "\\\\ExternSMSMsg.txt";

        /// <summary>
        /// The show-command passed to ShellExecute; 1 is SW_SHOWNORMAL in the Win32 API.
        /// </summary>
        public static int m_iSW_SHOWNORMAL = 1;

        /// <summary>
        /// Returns false when the program is missing or when the user declines a send without a
        /// number. Otherwise it returns true once ShellExecute has been called, whatever
        /// ShellExecute returns.
        /// </summary>
        public static bool TransSms(string sHpno, string sName = "", string sMsg = "")
        {
            string sTemp = string.Empty;
            bool bOne = false;
            string sfname = string.Empty;
            string sTextFileName = m_sTextFileName;
            string sMsgFileName = m_sMsgFileName;

            // A missing program is reported in a message box, and no file is written.
            if (!File.Exists(m_sSmsProgramName))
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str03668, J3Main.Properties.Resources.Str03709);
                return false;
            }
            // sHpno must not be null. A blank number means no recipient file, and the user must
            // answer Yes to continue.
            if (sHpno.Trim() == string.Empty)
            {
                bOne = false;
                if (MsgBox.ShowYesNo(J3Main.Properties.Resources.Str03667, GMod.GetApplicationProductName()) == MessageBoxResult.No)
                {
                    return false;
                }
            }
            else
            {
                bOne = true;
            }

            if (bOne)
            {
                if (File.Exists(sTextFileName))
                {
                    // Deleting before AppendAllText leaves the file holding only this one line.
                    File.Delete(sTextFileName);
                }
                // sName must not be null. Semicolons, colons and commas become spaces, because the
                // line uses a comma between name and number and the argument uses a semicolon
                // between file paths.
                sName = sName.Replace(";", " ");
                sName = sName.Replace(":", " ");
                sName = sName.Replace(",", " ");

                sTemp = sName + "," + sHpno;
                File.AppendAllText(sTextFileName, sTemp + Environment.NewLine);
            }
            else
            {
                sTextFileName = string.Empty;
            }
            if (sMsg != string.Empty)
            {
                if (File.Exists(sMsgFileName))
                {
                    File.Delete(sMsgFileName);
                }
                File.AppendAllText(sMsgFileName, sMsg + Environment.NewLine);
            }
            else
            {
                sMsgFileName = string.Empty;
            }

            // With both files the argument is "numberfile;messagefile", with only the number file
            // it is that path, with only a message it is a space followed by the message path, and
            // with neither it is empty.
            if (sTextFileName == string.Empty)
            {
                if (sMsgFileName == string.Empty)
                {
                    sfname = string.Empty;
                }
                else
                {
                    sfname = " " + sMsgFileName;
                }
            }
            else if (sMsgFileName == string.Empty)
            {
                sfname = sTextFileName;
            }
            else
            {
                sfname = sTextFileName + ";" + sMsgFileName;
            }

            // The program starts with the startup folder as its working directory. ShellExecute
            // does not wait for it to finish.
            ShellExecute(0, "Open", m_sSmsProgramName, sfname, System.Windows.Forms.Application.StartupPath, ModSMSLink.m_iSW_SHOWNORMAL);

            return true;
        }
    }
}

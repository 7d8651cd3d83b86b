using System;
using System.ComponentModel;
using System.Data;
using System.Windows;

using J3Main.Modules;
using MjLib;

namespace J3Main
{
    /// <summary>
    /// RestoreJego3's DataLCBackUpWindow: the server side of the restore (J3Main's window also
    /// backs up). DataLCDownWindow keeps it unshown while StartFtp finds the member's backup zips
    /// on the backup FTP server ("BK/&lt;id&gt;/UTF8"), lets the user pick one (DataListWindow) and
    /// downloads it to downLoadPath on a worker, passing the FTP events on.
    /// </summary>
    public class DataLCBackUpWindow : Window
    {
        private string ftpServerIP = "203.0.113.10";
        private string ftpUserID = "backup_user";
        private string ftpPassword = "<FTP_PASSWORD>";
        private string ftpPort = "21";
        private string ftpPath = string.Empty;             // 다운받을 파일이 있는 서버폴더 ID
        private string ftpFULLPath = string.Empty;         // 다운받을 파일이 있는 서버폴더 ID / UTF
        private string clientID = string.Empty;            // 클라이언트 ID
        public enum DataProcessType { DATAIMPORT };
        public string downLoadPath = string.Empty;         // 다운로드 될 파일
        private string utf8Folder = "UTF8";
        private string ftpGetFileName = string.Empty;      // FTP에서 다운받을 파일명

        private FtpUtils ftp;
        public DataProcessType processType;
        private BackgroundWorker worker;

        /// <summary>
        /// The paths are those DataLCDownWindow shows; the download goes to downLoadPath.
        /// </summary>
        public DataLCBackUpWindow(string dbPath, string backupPath)
        {
            /*231211 백업서버정보 변경*/
            ServerInfo server = GVar.ServerData.GetServerByName("백업FTP");
            // Only a non-empty host from the "백업FTP" server entry replaces the built-in address.
            if (server != null && !string.IsNullOrEmpty(server.host))
            {
                ftpServerIP = server.host;
            }
        }

        public void StartFtp(string loginID)
        {
            ftp = new FtpUtils(ftpServerIP, ftpUserID, ftpPassword, ftpPort);

            ftpPath = "BK/" + loginID;
            ftpFULLPath = "BK/" + loginID + "/" + utf8Folder;
            clientID = loginID;

            string outMsg = "서버에 접속되어 있지 않습니다!";

            if (!ftp.CheckFtpDir(ftpPath, loginID + "/" + utf8Folder))
            {
                //사용자 폴더가 없으면 만들어 줌
                ftp.MakeDir(ftpFULLPath);
            }

            //서버 접속여부 확인
            if (!ftp.GetRequest(ftpPath, ref outMsg))
            {
                if (outMsg == "service")
                {
                    outMsg = "죄송합니다. 서버백업 서비스 가입자가 아닙니다.\n전화 1500-0000 으로 문의하세요.";
                }
                else
                {
                    outMsg = "서버에 접속되어 있지 않습니다! " + outMsg;
                }
                MsgBox.ShowInformation(this, outMsg, ApplicationDetails.ProductName);
                return;
            }

            // The subscription expiry is checked before the download; an expired or unreadable
            // date stops here.
            if (!IsOverLimitDate())
            {
                return;
            }

            this.ftpGetFileName = FTPGetFileList();

            ftp.ftpDNTotalSizeEvt += ftp_ftpDNTotalSizeEvt;
            ftp.ftpDNRcvSizeEvt += ftp_ftpDNRcvSizeEvt;
            ftp.ftpDNFinishEvt += ftp_ftpDNFinishEvt;

            worker = new BackgroundWorker();
            worker.DoWork += worker_DoWork;
            worker.RunWorkerAsync();
        }

        //FTP 다운로드 이벤트 설정
        public delegate void FTPDownloadTotalSizeHandle(long totalSize);
        public event FTPDownloadTotalSizeHandle ftpDNTotalSizeEvt;

        public delegate void FTPDownloadReceivedSizeHandle(int RcvSize);
        public event FTPDownloadReceivedSizeHandle ftpDNRcvSizeEvt;

        public delegate void FTPDownloadFinished(bool bSuccess);
        public event FTPDownloadFinished ftpDNFinishEvt;

        void ftp_ftpDNFinishEvt(bool bSuccess)
        {
            if (this.ftpDNFinishEvt != null)
                this.ftpDNFinishEvt(bSuccess);
        }

        void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The download path joins "BK/<id>/" with the listed name, which includes the "UTF8/"
            // prefix.
            this.ftp.Download(downLoadPath, "BK/" + clientID + "/" + this.ftpGetFileName);
        }

        private void ftp_ftpDNRcvSizeEvt(int RcvSize)
        {
            if (this.ftpDNRcvSizeEvt != null)
                this.ftpDNRcvSizeEvt(RcvSize);
        }

        private void ftp_ftpDNTotalSizeEvt(long totalSize)
        {
            if (this.ftpDNTotalSizeEvt != null)
                this.ftpDNTotalSizeEvt(totalSize);
        }

        /// <summary>
        /// Picks the zip to download: the only one there, or the user's choice in DataListWindow
        /// (whose columns are "파일명", "크기" and "fullpath"). A missing folder, no zip or no choice
        /// gives an empty name, and that download then fails.
        /// </summary>
        private string FTPGetFileList()
        {
            // 폴더에 파일리스트 가져오기
            bool DirExists = false;
            DataTable dt = new DataTable();
            dt.Columns.Add("파일명", typeof(string));
            dt.Columns.Add("크기", typeof(string));
            dt.Columns.Add("fullpath", typeof(string));

            string[] ftpFileList = ftp.GetFileList(this.ftpFULLPath, ref DirExists);

            if (ftpFileList == null || !DirExists)
            {
                return string.Empty;
            }

            foreach (string iFileList in ftpFileList)
            {
                //파일 확장자
                if (iFileList.Length > 4 && iFileList.Substring(iFileList.Length - 4, 4).ToUpper() == ".ZIP")
                {
                    DataRow dr = dt.NewRow();
                    dr["파일명"] = iFileList.Replace(this.utf8Folder + "/", "");
                    dr["크기"] = string.Format("{0:#,##0}", this.ftp.GetFileSize("BK/" + clientID + "/" + iFileList)) + " Kb";
                    dr["fullpath"] = iFileList;
                    dt.Rows.Add(dr);
                }
            }

            if (dt.Rows.Count == 0)
            {
                MsgBox.ShowInformation(this, "서버에 보관된 파일이 없습니다.", ApplicationDetails.ProductName);
                return string.Empty;
            }
            if (dt.Rows.Count == 1)
            {
                return dt.Rows[0]["fullpath"].ToString();
            }

            DataListWindow dlg = new DataListWindow();
            dlg.m_dtTable = dt;
            dlg.ShowDialog();
            return dlg.selectedfileName;
        }

        //사용기한체크
        private bool IsOverLimitDate()
        {
            string limitDate = GetLimitDate();

            //기한 확인용 현재시각은 네트워크 시간으로 가져옴
            DateTime dtCurrent = DateTimeUtil.GetNetworkTimeSafe();

            // An empty limitDate, which GetLimitDate returns on any failure, fails to parse here,
            // and the download is refused.
            DateTime limitdateD;
            if (!DateTime.TryParse(limitDate, out limitdateD))
            {
                MsgBox.ShowInformation(this, "사용기한 정보를 알 수 없습니다. 문의전화: 1500-0000", ApplicationDetails.ProductName);
                return false;
            }

            // Days counts whole days only: the limit day itself is still allowed.
            if ((dtCurrent - limitdateD).Days > 0)
            {
                MsgBox.ShowInformation(this, "사용기한이 지났습니다.\n" +
                                "사용기한은 " + limitdateD.ToString("yyyy년 MM월 dd일") + "까지 입니다.\n\n" +
                                "문의전화: 1500-0000", ApplicationDetails.ProductName);
                return false;
            }

            // A warning is shown when ten or fewer calendar days remain, and the download goes on.
            if ((limitdateD.Date - dtCurrent.Date).Days <= 10)
            {
                MsgBox.ShowInformation(this, "사용기한이 얼마남지 않았습니다.\n" +
                                "사용기한은 " + limitdateD.ToString("yyyy년 MM월 dd일") + "까지(기한 당일 사용가능) 입니다.\n\n" +
                                "문의전화: 1500-0000", ApplicationDetails.ProductName);
            }

            return true;
        }

        /// <summary>
        /// The limit date from the "&lt;id&gt;/date_YYMMDD.txt" file in the member's folder, as
        /// "20YY-MM-DD"; empty when there is none.
        /// </summary>
        private string GetLimitDate()
        {
            bool DirExists = false;
            string[] filesInDir = ftp.GetFileList(this.ftpPath, ref DirExists);

            if (filesInDir == null || DirExists == false)
                return string.Empty;

            foreach (string fileName in filesInDir)
            {
                if (fileName.StartsWith(clientID + "/date_") && fileName.Length >= clientID.Length + 12)
                {
                    return fileName.Replace(clientID + "/date_", "20").Replace(".txt", "").Insert(4, "-").Insert(7, "-");
                }
            }

            return string.Empty;
        }
    }
}

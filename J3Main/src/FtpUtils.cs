using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace J3Main
{
    /// <summary>
    /// FTP client (FtpWebRequest) of J3Main and RestoreJego3 (which links this file): listing, size,
    /// download, upload, delete, file date and existence. Listed names come
    /// back as "&lt;last folder&gt;/&lt;name&gt;", e.g. "UTF8/a.zip" for "BK/id/UTF8", which is how the callers
    /// join and compare them. Download reports its progress through the three events.
    /// </summary>
    public class FtpUtils
    {
        public delegate void FTPDownloadTotalSizeHandle(long totalSize);
        public event FTPDownloadTotalSizeHandle ftpDNTotalSizeEvt;

        public delegate void FTPDownloadReceivedSizeHandle(int RcvSize);
        public event FTPDownloadReceivedSizeHandle ftpDNRcvSizeEvt;

        public delegate void FTPDownloadFinished(bool bSuccess);
        public event FTPDownloadFinished ftpDNFinishEvt;

        private string m_uri;
        private NetworkCredential m_credential;

        public FtpUtils(string serverIP, string userID, string password, string port)
        {
            m_uri = "ftp://" + serverIP + ":" + port + "/";
            m_credential = new NetworkCredential(userID, password);
        }

        private FtpWebRequest CreateRequest(string path, string method)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(m_uri + path);
            request.Method = method;
            request.Credentials = m_credential;
            request.UseBinary = true;
            request.KeepAlive = false;
            return request;
        }

        /// <summary>
        /// Names in the folder, each as "&lt;last folder of path&gt;/&lt;name&gt;"; DirExists is false and null is
        /// returned when the folder can't be listed.
        /// </summary>
        public string[] GetFileList(string path, ref bool DirExists)
        {
            DirExists = false;
            string folder = path.TrimEnd('/');
            folder = folder.Substring(folder.LastIndexOf('/') + 1);
            List<string> names = new List<string>();
            try
            {
                using (FtpWebResponse response = (FtpWebResponse)CreateRequest(path.TrimEnd('/') + "/", WebRequestMethods.Ftp.ListDirectory).GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        line = line.TrimEnd('/');
                        if (line.Length > 0)
                            names.Add(folder + "/" + line.Substring(line.LastIndexOf('/') + 1));
                    }
                }
            }
            catch (WebException)
            {
                return null;
            }
            DirExists = true;
            return names.ToArray();
        }

        /// <summary>
        /// Whether dirName ("&lt;last folder of path&gt;/&lt;name&gt;") is listed in path.
        /// </summary>
        public bool CheckFtpDir(string path, string dirName)
        {
            bool DirExists = false;
            string[] list = GetFileList(path, ref DirExists);
            return list != null && Array.IndexOf(list, dirName) >= 0;
        }

        /// <summary>
        /// Makes the folder and any missing parent folder; folders that already exist are passed.
        /// </summary>
        public bool MakeDir(string path)
        {
            string current = string.Empty;
            bool made = false;
            foreach (string part in path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                current += part + "/";
                try
                {
                    CreateRequest(current, WebRequestMethods.Ftp.MakeDirectory).GetResponse().Close();
                    made = true;
                }
                catch (WebException)
                {
                    // 이미 있는 폴더
                    made = false;
                }
            }
            return made;
        }

        /// <summary>
        /// Checks that the server answers for path; outMsg gets the server's answer when it doesn't, without its
        /// status number ("550 service" gives "service", the not-subscribed answer DataLCBackUpWindow looks for).
        /// </summary>
        public bool GetRequest(string path, ref string outMsg)
        {
            try
            {
                CreateRequest(path.TrimEnd('/') + "/", WebRequestMethods.Ftp.ListDirectory).GetResponse().Close();
                return true;
            }
            catch (WebException ex)
            {
                FtpWebResponse response = ex.Response as FtpWebResponse;
                outMsg = response != null ? System.Text.RegularExpressions.Regex.Replace(response.StatusDescription.Trim(), @"^\d{3}[ -]", "") : ex.Message;
                return false;
            }
        }

        public long GetFileSize(string path)
        {
            try
            {
                using (FtpWebResponse response = (FtpWebResponse)CreateRequest(path, WebRequestMethods.Ftp.GetFileSize).GetResponse())
                {
                    return response.ContentLength;
                }
            }
            catch (WebException)
            {
                return 0;
            }
        }

        /// <summary>
        /// Saves the server file remotePath as localPath: the total size, each received block and the
        /// result are raised as events.
        /// </summary>
        public bool Download(string localPath, string remotePath)
        {
            bool bSuccess = false;
            try
            {
                if (ftpDNTotalSizeEvt != null)
                    ftpDNTotalSizeEvt(GetFileSize(remotePath));

                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(localPath)));
                using (FtpWebResponse response = (FtpWebResponse)CreateRequest(remotePath, WebRequestMethods.Ftp.DownloadFile).GetResponse())
                using (Stream input = response.GetResponseStream())
                using (FileStream output = File.Create(localPath))
                {
                    byte[] buffer = new byte[4096];
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, read);
                        if (ftpDNRcvSizeEvt != null)
                            ftpDNRcvSizeEvt(read);
                    }
                }
                bSuccess = true;
            }
            catch (Exception)
            {
                bSuccess = false;
            }

            if (ftpDNFinishEvt != null)
                ftpDNFinishEvt(bSuccess);
            return bSuccess;
        }

        /// <summary>
        /// GetRequest와 같다 (서버가 path에 답하는지, 아니면 outMsg에 답).
        /// </summary>
        public bool GetRequest_NoService(string path, ref string outMsg)
        {
            return GetRequest(path, ref outMsg);
        }

        public bool IsFTPFileExsit(string path)
        {
            try
            {
                CreateRequest(path, WebRequestMethods.Ftp.GetFileSize).GetResponse().Close();
                return true;
            }
            catch (WebException)
            {
                return false;
            }
        }

        /// <summary>
        /// 서버 파일의 수정 일시
        /// </summary>
        public bool GetFilesInfo(string path, ref DateTime updateDate)
        {
            try
            {
                using (FtpWebResponse response = (FtpWebResponse)CreateRequest(path, WebRequestMethods.Ftp.GetDateTimestamp).GetResponse())
                {
                    updateDate = response.LastModified;
                }
                return true;
            }
            catch (WebException)
            {
                return false;
            }
        }

        public bool DeleteFTP(string path)
        {
            return Send(path, WebRequestMethods.Ftp.DeleteFile);
        }

        public bool RemoveDir(string path)
        {
            return Send(path.TrimEnd('/'), WebRequestMethods.Ftp.RemoveDirectory);
        }

        private bool Send(string path, string method)
        {
            try
            {
                CreateRequest(path, method).GetResponse().Close();
                return true;
            }
            catch (WebException)
            {
                return false;
            }
        }

        /// <summary>
        /// localFile을 서버 폴더 path에 올린다 (remoteName이 비면 같은 이름). deleteLocalFile: 올린 뒤 로컬 파일을 지운다.
        /// </summary>
        public bool Upload(string path, string localFile, string remoteName, bool deleteLocalFile)
        {
            if (remoteName == string.Empty)
                remoteName = Path.GetFileName(localFile);
            return UploadAs(path, localFile, Uri.EscapeDataString(remoteName), deleteLocalFile);
        }

        /// <summary>
        /// localFile을 같은 이름으로 올린다 (이름은 nameEncoding으로 보낸다).
        /// </summary>
        public bool Upload(string path, string localFile, System.Text.Encoding nameEncoding)
        {
            return UploadAs(path, localFile, System.Web.HttpUtility.UrlEncode(Path.GetFileName(localFile), nameEncoding).Replace("+", "%20"), false);
        }

        private bool UploadAs(string path, string localFile, string escapedName, bool deleteLocalFile)
        {
            string folder = path.Trim('/');
            try
            {
                FtpWebRequest request = CreateRequest((folder == string.Empty ? string.Empty : folder + "/") + escapedName, WebRequestMethods.Ftp.UploadFile);
                using (FileStream input = File.OpenRead(localFile))
                using (Stream output = request.GetRequestStream())
                {
                    input.CopyTo(output);
                }
                request.GetResponse().Close();
            }
            catch (Exception)
            {
                return false;
            }

            if (deleteLocalFile)
                File.Delete(localFile);
            return true;
        }
    }
}

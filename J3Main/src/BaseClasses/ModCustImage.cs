/*
 * Keeps customer pictures on an FTP server, each customer code having its own directory under a
 * per-license head folder beneath the remote root, with a matching local mirror folder. The
 * connecting calls (the two isFtpConnection overloads, isFtpConnection_ALL, ImageSync,
 * IsImageFtpConnect and GetFileSize(true)) overwrite the shared static credentials, m_UtilFtp and
 * m_sFtpPath. The helpers FileDelete, Download_Det, GetEachFileSize and CheckUploadYn then read
 * those fields, so a connect must come first and calls that overlap share one state. Upload and
 * Upload_ALL process the three picture slots of a customer row: they delete replaced files, then
 * send new ones when the quota check allows. The download and sync methods copy server files into
 * the mirror, and GetFileSize asks a web endpoint for the space already used.
 */
namespace J3Main.BaseClasses
{
    #region using

    using System;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Media.Imaging;
    using J3Main.Modules;
    using MjLib;

    #endregion

    public static class ModCustImage
    {
        #region Ftp 정보..

        /// <summary>
        /// Connection settings start empty and are filled by FtpInitialize, ImageSync,
        /// IsImageFtpConnect or GetFileSize(true) before an FtpUtils is built from them.
        /// </summary>
        private static string m_sFtpServerIP = string.Empty;
        private static string m_sFtpUserID = string.Empty;
        private static string m_sFtpPassword = string.Empty;
        private static string m_sFtpPort = string.Empty;
        /// <summary>
        /// Remote root that paths below join directly to m_sFtpHead; FtpInitialize always appends
        /// "/", while ImageSync and IsImageFtpConnect leave it empty when given no remote.
        /// </summary>
        private static string m_sFtpRemot = string.Empty;
        /// <summary>
        /// Head folder name, computed once at type initialization from the license image id plus a
        /// fixed suffix; every server path and the size query use it, e.g. id "A1" gives
        /// "A1_j3_cust".
        /// </summary>
        private static string m_sFtpHead = GVar.License.RegisterID_Image + "_j3_cust";
        /// <summary>
        /// Replaced on every connect; methods that do not connect reuse whichever instance the last
        /// connecting call left here.
        /// </summary>
        private static FtpUtils m_UtilFtp;
        /// <summary>
        /// Normally the current customer's directory (remote + head + "/" + code), which the
        /// delete, download and size helpers build file paths from; isFileExists sets it to a full
        /// file path instead.
        /// </summary>
        private static string m_sFtpPath = string.Empty;
        /// <summary>
        /// Head directory path (remote + head), used as the parent when checking for a customer
        /// directory.
        /// </summary>
        private static string m_sFtpPath_Head = string.Empty;
        private static bool m_bConnection = false;
        /// <summary>
        /// Local mirror root under the application base directory; each customer gets a subfolder
        /// named by its code.
        /// </summary>
        private static string m_sLocalFilePath = AppDomain.CurrentDomain.BaseDirectory + "\\이미지파일(거래처)";
        /// <summary>
        /// Web endpoint that GetFileSize queries with the head folder as id to learn the space
        /// already used.
        /// </summary>
        private static string m_sFtpCheck = string.Format("https://{0}/image/du.php", GVar.IMAGE2_VELMETOR_URL);

        #endregion
        
        public static BitmapImage Image_Fresh_Url(string _sData, string _sCode)
        {
            string sFileName = string.Empty;
            string sHead = m_sFtpHead + @"/";
            string sDir = string.Empty;

            // Empty data or code returns null before any server contact.
            if (_sData == "")
                return null;
            
            if (_sCode == "")
                return null;
            
            // Keeps the text after the last '/'; with no '/', LastIndexOf gives -1 and the whole
            // string is kept.
            sFileName = _sData.Substring(_sData.LastIndexOf('/') + 1, _sData.Length - _sData.LastIndexOf('/') - 1);
            sFileName = _sCode + @"/" + sFileName;

            // isFileExists reinitializes the FTP settings and leaves m_sFtpPath pointing at this
            // file rather than a directory.
            if (!isFileExists(sFileName))
                return null;

            // BitmapImage fetches the address itself. The host here is IMAGE_VELMETOR_URL, while
            // the existence check used the configured FTP server, so the two must serve the same
            // tree.
            return new BitmapImage(new Uri(string.Format("http://{0}/{1}{2}", GVar.IMAGE_VELMETOR_URL, sHead, sFileName)));
        }

        /// <summary>
        /// Connects and readies the row's code directory, then handles each slot whose picN_change
        /// is 1. Returns false only when the connection probe fails. Otherwise it returns true,
        /// even when a slot was skipped for quota or had no local file. With _bMutilSaveYn it
        /// returns before any quota message is shown.
        /// </summary>
        public static bool Upload(DataRow _nRow, bool _bMutilSaveYn, bool _bShowMsg = true)
        {
            // Sets m_UtilFtp and m_sFtpPath to this customer's directory, which FileDelete and the
            // uploads below depend on.
            if (!isFtpConnection(_nRow))
                return false;

            MjWpfForms.WaitDialog oWait = null;
            if (_bShowMsg)
                oWait = new MjWpfForms.WaitDialog(System.Windows.Application.Current.MainWindow, Properties.Resources.Str03710);
            
            string sFile = string.Empty;
            string sFileName = string.Empty;
            string sMsg = string.Empty;

            // First pass: for every changed slot, delete the old file when its name differs from
            // the new one. The uploads run only after all three deletions. int.Parse throws if a
            // change column does not hold an integer.
            if (int.Parse(_nRow["pic1_change"].ToString()) == 1)
                fileDeleteYn(1, _nRow);
            if (int.Parse(_nRow["pic2_change"].ToString()) == 1)
                fileDeleteYn(2, _nRow);
            if (int.Parse(_nRow["pic3_change"].ToString()) == 1)
                fileDeleteYn(3, _nRow);

            if (int.Parse(_nRow["pic1_change"].ToString()) == 1)
            {
                if (_nRow["pic1"].ToString() != "")
                {
                    // GetImageUri turns the stored value into a URI whose LocalPath is checked on
                    // this PC; when the file is not there the slot is skipped without a message.
                    Uri sUri = new Uri(J3Main.DbObject.CustomersTable.GetImageUri(_nRow["pic1"].ToString()));

                    if (File.Exists(sUri.LocalPath))
                    {
                        // When the new value equals the backup (same file saved again),
                        // fileDeleteYn did nothing, so the local and server copies are removed
                        // here before the upload replaces them.
                        if (_nRow["pic1"].ToString() == _nRow["pic1_back"].ToString())
                            FileDelete(_nRow["pic1_back"].ToString(), _nRow["code"].ToString());

                        // CheckUploadYn weighs the file against the remaining quota; when it is
                        // too large, this slot's resource text is added to sMsg and nothing is
                        // sent.
                        if (CheckUploadYn(sUri.LocalPath))
                        {
                            m_UtilFtp.Upload(m_sFtpPath, sUri.LocalPath.ToString(), "", true);
                        }
                        else
                        {
                            sMsg += Properties.Resources.Str03711;
                        }
                    }
                }
            }
            if (int.Parse(_nRow["pic2_change"].ToString()) == 1)
            {
                if (_nRow["pic2"].ToString() != "")
                {
                    Uri sUri = new Uri(J3Main.DbObject.CustomersTable.GetImageUri(_nRow["pic2"].ToString()));

                    if (File.Exists(sUri.LocalPath))
                    {
                        if (_nRow["pic2"].ToString() == _nRow["pic2_back"].ToString())
                            FileDelete(_nRow["pic2_back"].ToString(), _nRow["code"].ToString());

                        if (CheckUploadYn(sUri.LocalPath))
                        {
                            m_UtilFtp.Upload(m_sFtpPath, sUri.LocalPath.ToString(), "", true);
                        }
                        else
                        {
                            sMsg += Properties.Resources.Str03712;
                        }
                    }
                }
            }
            if (int.Parse(_nRow["pic3_change"].ToString()) == 1)
            {
                if (_nRow["pic3"].ToString() != "")
                {
                    Uri sUri = new Uri(J3Main.DbObject.CustomersTable.GetImageUri(_nRow["pic3"].ToString()));

                    if (File.Exists(sUri.LocalPath))
                    {
                        if (_nRow["pic3"].ToString() == _nRow["pic3_back"].ToString())
                            FileDelete(_nRow["pic3_back"].ToString(), _nRow["code"].ToString());

                        if (CheckUploadYn(sUri.LocalPath))
                        {
                            m_UtilFtp.Upload(m_sFtpPath, sUri.LocalPath.ToString(), "", true);
                        }
                        else
                        {
                            sMsg += Properties.Resources.Str03714;
                        }
                    }
                }
            }

            // The wait dialog exists only when _bShowMsg was true, and it is closed before the
            // message box so the two do not overlap.
            if (_bShowMsg && oWait != null)
            {
                oWait.Close();
                oWait = null;
            }
            
            // Multi-save callers get true with no quota message, even when sMsg collected skipped
            // slots.
            if (_bMutilSaveYn)
                return true;

            // Remaining space = MaxImageSize minus the converted used size reported by
            // GetFileSize. For example, a maximum of 100 and a used size of 120 gives -20, which
            // is shown as "0".
            if (sMsg != "")
            {
                string sEtc;
                double dTotUseFileSize = GMod.GetFileSizeTrans(double.Parse(GetFileSize().ToString()), 0);
                double dTotNoUseFileSize = double.Parse(GVar.License.MaxImageSize.ToString()) - dTotUseFileSize;

                if (dTotNoUseFileSize <= 0)
                    sEtc = "0";
                else
                    sEtc = GMod.GetFileSizeTrans(dTotNoUseFileSize, 0).ToString();

                System.Windows.MessageBox.Show(Properties.Resources.Str03670 + "\n\n" + Properties.Resources.Str03716 + sMsg + "\n" +
                    string.Format(Properties.Resources.Str03718, sEtc), Properties.Resources.Str01055);
            }

            return true;
        }

        /// <summary>
        /// Probes the configured server without preparing any directories; Upload_ALL relies on the
        /// m_UtilFtp and m_sFtpRemot left by this call.
        /// </summary>
        public static bool isFtpConnection_ALL()
        {
            string sErr = Properties.Resources.Str03720;

            FtpInitialize();

            m_UtilFtp = new FtpUtils(m_sFtpServerIP, m_sFtpUserID, m_sFtpPassword, m_sFtpPort);

            // sErr starts as a resource text and is passed by ref to the probe, but its value is
            // not used afterwards.
            m_bConnection = m_UtilFtp.GetRequest_NoService(m_sFtpRemot, ref  sErr);

            if (!m_bConnection)
                return false;

            return true;
        }
        
        /// <summary>
        /// Uses the connection from isFtpConnection_ALL, readies the head and code directories,
        /// then deletes replaced files and uploads like Upload. It stops at the first failing slot
        /// and returns that error text, leaving later slots untouched. It returns "OK" when no slot
        /// failed. Unlike Upload, a slot file that is missing locally is looked up in the mirror
        /// folder.
        /// </summary>
        public static string Upload_ALL(DataRow _nRow)
        {
            m_sFtpPath_Head = m_sFtpRemot + m_sFtpHead;

            // CheckFtpDir gets the parent path and the name relative to the remote root; the head
            // directory is created if absent.
            if (!m_UtilFtp.CheckFtpDir(m_sFtpRemot, m_sFtpHead))
                m_UtilFtp.MakeDir(m_sFtpPath_Head);

            // For example, remote "root/", head "H" and code "105" give "root/H/105"; FileDelete
            // and the uploads below write into this path.
            m_sFtpPath = m_sFtpRemot + m_sFtpHead + @"/" + _nRow["code"].ToString();

            if (!m_UtilFtp.CheckFtpDir(m_sFtpPath_Head, m_sFtpHead + @"/" + _nRow["code"].ToString()))
                m_UtilFtp.MakeDir(m_sFtpPath);

            if (int.Parse(_nRow["pic1_change"].ToString()) == 1)
                fileDeleteYn(1, _nRow);
            if (int.Parse(_nRow["pic2_change"].ToString()) == 1)
                fileDeleteYn(2, _nRow);
            if (int.Parse(_nRow["pic3_change"].ToString()) == 1)
                fileDeleteYn(3, _nRow);

            if (int.Parse(_nRow["pic1_change"].ToString()) == 1)
            {
                if (_nRow["pic1"].ToString() != "")
                {
                    Uri sUri = new Uri(J3Main.DbObject.CustomersTable.GetImageUri(_nRow["pic1"].ToString()));

                    if (File.Exists(sUri.LocalPath))
                    {
                        if (_nRow["pic1"].ToString() == _nRow["pic1_back"].ToString())
                            FileDelete(_nRow["pic1_back"].ToString(), _nRow["code"].ToString());

                        if (CheckUploadYn(sUri.LocalPath))
                        {
                            // An upload that reports failure ends the method at once with that
                            // slot's text and a network/connection notice.
                            if (!m_UtilFtp.Upload(m_sFtpPath, sUri.LocalPath.ToString(), "", false))
                                return Properties.Resources.Str03711 + " FTP 전송중 문제가 발생하였습니다.네트워크 상황 또는 접속정보를 살펴 보시기 바랍니다.";
                        }
                        else
                        {
                            return Properties.Resources.Str03711 + " 저장가능한 용량을 초과합니다.";
                        }
                    }
                    else//로컬에 해당 파일이 없을떈 다른 PC에서 마지막에 저장으로 DB에 데이터가 갱신됨
                    {
                        // Fallback path: the file name after the last '/' inside the customer's
                        // mirror folder, e.g. code 105 gives m_sLocalFilePath\105\photo.jpg.
                        string sData = _nRow["pic1"].ToString();
                        string sFileName = sData.Substring(sData.LastIndexOf('/') + 1, sData.Length - sData.LastIndexOf('/') - 1);
                        string sFile = m_sLocalFilePath + @"\" + _nRow["code"].ToString() + @"\" + sFileName;

                        if (File.Exists(sFile))
                        {
                            if (_nRow["pic1"].ToString() == _nRow["pic1_back"].ToString())
                                FileDelete(_nRow["pic1_back"].ToString(), _nRow["code"].ToString());

                            if (CheckUploadYn(sFile))
                            {
                                if (!m_UtilFtp.Upload(m_sFtpPath, sFile, "", false))
                                    return Properties.Resources.Str03711 + " FTP 전송중 문제가 발생하였습니다.네트워크 상황 또는 접속정보를 살펴 보시기 바랍니다.";
                            }
                            else
                            {
                                return Properties.Resources.Str03711 + " 저장가능한 용량을 초과합니다.";
                            }
                        }
                        else
                        {
                            // When neither copy exists, the error names the original local path,
                            // not the mirror path that was also tried.
                            return sUri.LocalPath + " 해당 경로에 파일이 존재하지 않습니다.";
                        }
                    }
                }
            }
            // The pic2 and pic3 blocks repeat the pic1 logic, using their own column names and
            // resource prefixes.
            if (int.Parse(_nRow["pic2_change"].ToString()) == 1)
            {
                if (_nRow["pic2"].ToString() != "")
                {
                    Uri sUri = new Uri(J3Main.DbObject.CustomersTable.GetImageUri(_nRow["pic2"].ToString()));

                    if (File.Exists(sUri.LocalPath))
                    {
                        if (_nRow["pic2"].ToString() == _nRow["pic2_back"].ToString())
                            FileDelete(_nRow["pic2_back"].ToString(), _nRow["code"].ToString());

                        if (CheckUploadYn(sUri.LocalPath))
                        {
                            if (!m_UtilFtp.Upload(m_sFtpPath, sUri.LocalPath.ToString(), "", false))
                                return Properties.Resources.Str03712 + " FTP 전송중 문제가 발생하였습니다.네트워크 상황 또는 접속정보를 살펴 보시기 바랍니다.";
                        }
                        else
                        {
                            return Properties.Resources.Str03712 + " 저장가능한 용량을 초과합니다.";
                        }
                    }
                    else//로컬에 해당 파일이 없을떈 다른 PC에서 마지막에 저장으로 DB에 데이터가 갱신됨
                    {
                        string sData = _nRow["pic2"].ToString();
                        string sFileName = sData.Substring(sData.LastIndexOf('/') + 1, sData.Length - sData.LastIndexOf('/') - 1);
                        string sFile = m_sLocalFilePath + @"\" + _nRow["code"].ToString() + @"\" + sFileName;

                        if (File.Exists(sFile))
                        {
                            if (_nRow["pic2"].ToString() == _nRow["pic2_back"].ToString())
                                FileDelete(_nRow["pic2_back"].ToString(), _nRow["code"].ToString());

                            if (CheckUploadYn(sFile))
                            {
                                if (!m_UtilFtp.Upload(m_sFtpPath, sFile, "", false))
                                    return Properties.Resources.Str03712 + " FTP 전송중 문제가 발생하였습니다.네트워크 상황 또는 접속정보를 살펴 보시기 바랍니다.";
                            }
                            else
                            {
                                return Properties.Resources.Str03712 + " 저장가능한 용량을 초과합니다.";
                            }
                        }
                        else
                        {
                            return sUri.LocalPath + " 해당 경로에 파일이 존재하지 않습니다.";
                        }
                    }
                }
            }
            if (int.Parse(_nRow["pic3_change"].ToString()) == 1)
            {
                if (_nRow["pic3"].ToString() != "")
                {
                    Uri sUri = new Uri(J3Main.DbObject.CustomersTable.GetImageUri(_nRow["pic3"].ToString()));

                    if (File.Exists(sUri.LocalPath))
                    {
                        if (_nRow["pic3"].ToString() == _nRow["pic3_back"].ToString())
                            FileDelete(_nRow["pic3_back"].ToString(), _nRow["code"].ToString());

                        if (CheckUploadYn(sUri.LocalPath))
                        {
                            if (!m_UtilFtp.Upload(m_sFtpPath, sUri.LocalPath.ToString(), "", false))
                                return Properties.Resources.Str03714 + " FTP 전송중 문제가 발생하였습니다.네트워크 상황 또는 접속정보를 살펴 보시기 바랍니다.";
                        }
                        else
                        {
                            return Properties.Resources.Str03714 + " 저장가능한 용량을 초과합니다.";
                        }
                    }
                    else//로컬에 해당 파일이 없을떈 다른 PC에서 마지막에 저장으로 DB에 데이터가 갱신됨
                    {
                        string sData = _nRow["pic3"].ToString();
                        string sFileName = sData.Substring(sData.LastIndexOf('/') + 1, sData.Length - sData.LastIndexOf('/') - 1);
                        string sFile = m_sLocalFilePath + @"\" + _nRow["code"].ToString() + @"\" + sFileName;

                        if (File.Exists(sFile))
                        {
                            if (_nRow["pic3"].ToString() == _nRow["pic3_back"].ToString())
                                FileDelete(_nRow["pic3_back"].ToString(), _nRow["code"].ToString());

                            if (CheckUploadYn(sFile))
                            {
                                if (!m_UtilFtp.Upload(m_sFtpPath, sFile, "", false))
                                    return Properties.Resources.Str03714 + " FTP 전송중 문제가 발생하였습니다.네트워크 상황 또는 접속정보를 살펴 보시기 바랍니다.";
                            }
                            else
                            {
                                return Properties.Resources.Str03714 + " 저장가능한 용량을 초과합니다.";
                            }
                        }
                        else
                        {
                            return sUri.LocalPath + " 해당 경로에 파일이 존재하지 않습니다.";
                        }
                    }
                }
            }

            return "OK";
        }

        /// <summary>
        /// Maps slot 1–3 to its picture and backup column names, then deletes the old file from the
        /// mirror and the server. Any other number leaves the names empty, and indexing the row by
        /// an empty column name throws.
        /// </summary>
        private static void fileDeleteYn(int _iType, DataRow _nRow)
        {
            string sPic = string.Empty;
            string sPic_Back = string.Empty;

            switch (_iType)
            {
                case 1:
                    sPic = "pic1";
                    sPic_Back = "pic1_back";
                    break;
                case 2:
                    sPic = "pic2";
                    sPic_Back = "pic2_back";
                    break;
                case 3:
                    sPic = "pic3";
                    sPic_Back = "pic3_back";
                    break;
            }

            // An empty backup means there was no earlier picture. Equal values are left to the
            // callers, which delete just before re-uploading.
            if (_nRow[sPic_Back].ToString() != "")
            {
                if (_nRow[sPic].ToString() != _nRow[sPic_Back].ToString())
                    FileDelete(_nRow[sPic_Back].ToString(), _nRow["code"].ToString());
            }
        }
        
        /// <summary>
        /// Returns the server-side size of a picture, or 0 when it is absent; needs m_sFtpPath
        /// pointing at the customer directory. Existence is checked with a '/'-joined path and the
        /// size read with a '\'-joined one.
        /// </summary>
        private static double GetEachFileSize(string _data, string _code)
        {
            double dSize = 0;
            long lSize = 0;
            string sFileName = _data.Substring(_data.LastIndexOf('/') + 1, _data.Length - _data.LastIndexOf('/') - 1);
            string sFileLocal = m_sLocalFilePath + @"\" + _code + @"\" + sFileName;
            string sFile = m_sFtpPath + @"\" + sFileName;
            string sFtpFile = m_sFtpPath + @"/" + sFileName;

            if (m_UtilFtp.IsFTPFileExsit(sFtpFile))
            {
                lSize = m_UtilFtp.GetFileSize(sFile);
                dSize = double.Parse(lSize.ToString());
            }

            return dSize;
        }

        /// <summary>
        /// Connects for the code (creating its directories if needed), then copies one picture into
        /// the mirror folder. Returns false when the probe fails or the file is not on the server.
        /// </summary>
        public static bool Download(string _data, string _code)
        {
            if (!isFtpConnection(_code))
                return false;

            string sFileName = _data.Substring(_data.LastIndexOf('/') + 1, _data.Length - _data.LastIndexOf('/') - 1);

            string sFileLocal = m_sLocalFilePath + @"\" + _code + @"\" + sFileName;

            string sFile = m_sFtpPath + @"\" + sFileName;

            string sFtpFile = m_sFtpPath + @"/" + sFileName;

            if (m_UtilFtp.IsFTPFileExsit(sFtpFile))
            {
                m_UtilFtp.Download(sFileLocal, sFile);
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Connects once, then downloads every non-null, non-empty entry. Results of individual
        /// files are ignored, so it returns true whenever the connection succeeds.
        /// </summary>
        public static bool Download(string[] _data, string _code)
        {
            if (!isFtpConnection(_code))
                return false;

            for (int i = 0; i < _data.Length; i++)
            {
                if (_data[i] != null && _data[i] != "")
                {
                    Download_Det(_data[i], _code);
                }
            }

            return true;
        }

        /// <summary>
        /// Makes no connection of its own; both Download overloads and ImageSync point m_UtilFtp
        /// and m_sFtpPath at the code directory before calling it. Returns false when the server
        /// lacks the file.
        /// </summary>
        private static bool Download_Det(string _data, string _code)
        {
            string sFileName = _data.Substring(_data.LastIndexOf('/') + 1, _data.Length - _data.LastIndexOf('/') - 1);

            string sFileLocal = m_sLocalFilePath + @"\" + _code + @"\" + sFileName;

            string sFile = m_sFtpPath + @"\" + sFileName;

            string sFtpFile = m_sFtpPath + @"/" + sFileName;

            if (!m_UtilFtp.IsFTPFileExsit(sFtpFile))
            {
                return false;
            }

            m_UtilFtp.Download(sFileLocal, sFile);
            return true;
        }

        /// <summary>
        /// Removes the customer's whole mirror folder and server directory. The connect step first
        /// creates the server directory if it is missing, and false comes only from a failed probe.
        /// </summary>
        public static bool FileAllDelete(string _code)
        {
            if (!isFtpConnection(_code))
                return false;

            string sFileLocal = m_sLocalFilePath + @"\" + _code;

            if (Directory.Exists(sFileLocal))
                FileDir.DeleteDirectory(sFileLocal);

            m_UtilFtp.RemoveDir(m_sFtpPath);
            return true;
        }

        /// <summary>
        /// Deletes a picture's mirror copy and server copy by file name, each only if present. The
        /// local path uses _code but the server path uses m_sFtpPath, so both must refer to the
        /// same customer.
        /// </summary>
        private static void FileDelete(string _data, string _code)
        {
            string sFileName = _data.Substring(_data.LastIndexOf('/') + 1, _data.Length - _data.LastIndexOf('/') - 1);

            string sFileLocal = m_sLocalFilePath + @"\" + _code + @"\" + sFileName;

            string sFile = m_sFtpPath + @"\" + sFileName;

            string sFtpFile = m_sFtpPath + @"/" + sFileName;

            if (File.Exists(sFileLocal))
            {
                FileInfo oFile = new FileInfo(sFileLocal);
                oFile.Delete();
            }

            if (m_UtilFtp.IsFTPFileExsit(sFtpFile))
            {
                m_UtilFtp.DeleteFTP(sFile);
            }
        }

        /// <summary>
        /// Reloads the settings, builds a new FtpUtils and probes the remote root. On success it
        /// ensures the head and code directories exist and points m_sFtpPath at the code directory.
        /// A failed probe returns false and leaves m_sFtpPath as it was.
        /// </summary>
        private static bool isFtpConnection(DataRow _nRow)
        {
            string sErr = Properties.Resources.Str03720;

            FtpInitialize();

            m_UtilFtp = new FtpUtils(m_sFtpServerIP, m_sFtpUserID, m_sFtpPassword, m_sFtpPort);

            m_bConnection = m_UtilFtp.GetRequest_NoService(m_sFtpRemot, ref  sErr);

            if (!m_bConnection)
                return false;

            m_sFtpPath_Head = m_sFtpRemot + m_sFtpHead;
            if (!m_UtilFtp.CheckFtpDir(m_sFtpRemot, m_sFtpHead))
                m_UtilFtp.MakeDir(m_sFtpPath_Head);

            m_sFtpPath = m_sFtpRemot + m_sFtpHead + @"/" + _nRow["code"].ToString();
            if (!m_UtilFtp.CheckFtpDir(m_sFtpPath_Head, m_sFtpHead + @"/" + _nRow["code"].ToString()))
                m_UtilFtp.MakeDir(m_sFtpPath);

            return true;
        }

        /// <summary>
        /// Same steps as the DataRow overload, taking the customer code directly.
        /// </summary>
        private static bool isFtpConnection(string _sCode)
        {
            string sErr = Properties.Resources.Str03720;

            FtpInitialize();

            m_UtilFtp = new FtpUtils(m_sFtpServerIP, m_sFtpUserID, m_sFtpPassword, m_sFtpPort);

            m_bConnection = m_UtilFtp.GetRequest_NoService(m_sFtpRemot, ref  sErr);

            if (!m_bConnection)
                return false;

            m_sFtpPath_Head = m_sFtpRemot + m_sFtpHead;
            if (!m_UtilFtp.CheckFtpDir(m_sFtpRemot, m_sFtpHead))
                m_UtilFtp.MakeDir(m_sFtpPath_Head);

            m_sFtpPath = m_sFtpRemot + m_sFtpHead + @"/" + _sCode;
            if (!m_UtilFtp.CheckFtpDir(m_sFtpPath_Head, m_sFtpHead + @"/" + _sCode))
                m_UtilFtp.MakeDir(m_sFtpPath);

            return true;
        }

        /// <summary>
        /// A config value of 1 (the default when unset) selects the license-provided server; any
        /// other value selects the user's server, whose stored password is decrypted with AES-128
        /// and the global key. int.Parse throws on a non-numeric value, and an empty remote still
        /// becomes "/".
        /// </summary>
        private static void FtpInitialize()
        {
            if (int.Parse(GVar.ConfigDB.GetValue("MJ_FTP서버사용_거래처", "1")) == 1)
            {
                m_sFtpServerIP = GVar.License.ImageFtpServerIP;
                m_sFtpUserID = GVar.License.ImageFtpUserID;
                m_sFtpPassword = GVar.License.ImageFtpPassword;
                m_sFtpPort = GVar.License.ImageFtpPort;
                m_sFtpRemot = GVar.License.ImageFtpRemot + @"/";
            }
            else
            {
                m_sFtpServerIP = GVar.ConfigDB.GetValue("사용자FTP_주소_거래처", "");
                m_sFtpUserID = GVar.ConfigDB.GetValue("사용자FTP_ID_거래처", "");
                m_sFtpPassword = Crypto.DecryptAES128(GVar.ConfigDB.GetValue("사용자FTP_PWD_거래처", ""), GVar.CRYPT_KEY);
                m_sFtpPort = GVar.ConfigDB.GetValue("사용자FTP_포트_거래처", "");
                m_sFtpRemot = GVar.ConfigDB.GetValue("사용자FTP_Remote_거래처", "") + @"/";
            }
        }

        /// <summary>
        /// Builds an FtpUtils without probing the connection and checks one file. It leaves
        /// m_sFtpPath set to that file path, so a connect call must reset it before any
        /// directory-based helper runs.
        /// </summary>
        private static bool isFileExists(string _sUrl)
        {
            bool bReturn = false;

            FtpInitialize();

            m_UtilFtp = new FtpUtils(m_sFtpServerIP, m_sFtpUserID, m_sFtpPassword, m_sFtpPort);

            m_sFtpPath = m_sFtpRemot + m_sFtpHead + @"/" + _sUrl;

            if (m_UtilFtp.IsFTPFileExsit(m_sFtpPath))
            {
                bReturn = true;
            }

            return bReturn;
        }

        #region Image File Save..
        /// <summary>
        /// Copies each non-empty slot's local picture into the mirror folder named by the row's
        /// code; it uses no FTP.
        /// </summary>
        public static void SaveImageFile(DataRow _nRow)
        {
            string sImgPath = _nRow["code"].ToString();
            if (_nRow["pic1"].ToString() != "")
                FileCopy(_nRow["pic1"].ToString(), sImgPath);
            if (_nRow["pic2"].ToString() != "")
                FileCopy(_nRow["pic2"].ToString(), sImgPath);
            if (_nRow["pic3"].ToString() != "")
                FileCopy(_nRow["pic3"].ToString(), sImgPath);
        }

        /// <summary>
        /// Does nothing if the source file is missing, or if a file with that name already sits in
        /// the mirror folder. So the overwrite flag on File.Copy is never reached with an existing
        /// target, and the folder is created first when needed.
        /// </summary>
        private static void FileCopy(string _sUri, string _sCode)
        {
            Uri sUri;
            string sFileName;
            string sFileLocal;
            string sLocalFilePath;

            sUri = new Uri(J3Main.DbObject.CustomersTable.GetImageUri(_sUri));
            sFileName = _sUri.Substring(_sUri.LastIndexOf('/') + 1, _sUri.Length - _sUri.LastIndexOf('/') - 1);
            sFileLocal = sUri.LocalPath.ToString();
            sLocalFilePath = m_sLocalFilePath + @"\" + _sCode;

            if (!File.Exists(sFileLocal))
                return;

            FileDir.CreateDirectoryIfNotExist(sLocalFilePath);
            if (File.Exists(sLocalFilePath + @"\" + sFileName))
                return;

            File.Copy(sFileLocal, sLocalFilePath + @"\" + sFileName, true);
        }
        #endregion

        /// <summary>
        /// OnLoad reads the whole image during EndInit so the source is not held open afterwards,
        /// and Freeze lets the bitmap be used from other threads. Any exception yields null.
        /// </summary>
        public static BitmapImage BitmapFromUri(Uri source)
        {
            try
            {
                BitmapImage bitmap = new BitmapImage();

                bitmap.BeginInit();
                bitmap.UriSource = source;
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.EndInit();
                bitmap.Freeze();

                return bitmap;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Downloads every picture of the customers returned by the query (code 1 excluded, at
        /// least one slot filled) into the mirror folders. It uses either the license server or the
        /// given settings and returns the number of files found on the server. The result is 0 when
        /// the query returns null or no rows, or the probe fails.
        /// </summary>
        public static int ImageSync(bool _bMjFtpYn, string _sJuso = "", string _sId = "", string _sPwd = "", string _sPort = "", string _sRemote = "", bool _bPassive = true)
        {
            string sErr = string.Empty;
            string sCode = string.Empty;
            string sCode_Path = string.Empty;
            string sFile = string.Empty;
            string sSql = string.Empty;

            int iReturn = 0;
            DataTable dtData = null;

            sSql = "select code, pic1, pic2, pic3 from customers ";
            sSql += " where ";
            sSql += " code <> 1 ";
            sSql += " and (pic1 <> '' or pic2 <> '' or pic3 <> '') ";
            sSql += " order by code asc ";

            dtData = GVar.Db.GetDataTable(sSql, true, false);
            if (dtData == null)
                return iReturn;

            if (dtData.Rows.Count > 0)
            {
                if (_bMjFtpYn)
                {
                    m_sFtpServerIP = GVar.License.ImageFtpServerIP;
                    m_sFtpUserID = GVar.License.ImageFtpUserID;
                    m_sFtpPassword = GVar.License.ImageFtpPassword;
                    m_sFtpPort = GVar.License.ImageFtpPort;
                    m_sFtpRemot = GVar.License.ImageFtpRemot + @"/";
                }
                else
                {
                    m_sFtpServerIP = _sJuso;
                    m_sFtpUserID = _sId;
                    m_sFtpPassword = _sPwd;
                    m_sFtpPort = _sPort;

                    // An empty remote stays empty, so paths start directly with the head folder,
                    // unlike FtpInitialize which would give "/".
                    if (_sRemote != "")
                        m_sFtpRemot = _sRemote + @"/";
                    else
                        m_sFtpRemot = "";
                }

                m_UtilFtp = new FtpUtils(m_sFtpServerIP, m_sFtpUserID, m_sFtpPassword, m_sFtpPort);

                // On failure, the error text filled in by the probe is shown to the user before
                // returning.
                m_bConnection = m_UtilFtp.GetRequest_NoService(m_sFtpRemot, ref sErr);

                if (!m_bConnection)
                {
                    System.Windows.MessageBox.Show(sErr, Properties.Resources.Str01055);
                    return iReturn;
                }

                m_sFtpPath_Head = m_sFtpRemot + m_sFtpHead;
                if (!m_UtilFtp.CheckFtpDir(m_sFtpRemot, m_sFtpHead))
                    m_UtilFtp.MakeDir(m_sFtpPath_Head);

                // The progress maximum is the row count, and the dialog advances one step per
                // customer.
                MjWpfForms.ProgressDialog oProgress = new MjWpfForms.ProgressDialog();
                oProgress.Show(System.Windows.Application.Current.MainWindow, Properties.Resources.Str03721, (double)dtData.Rows.Count);

                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    DataRow nRow = dtData.Rows[i];

                    sCode = nRow["code"].ToString();
                    // Reset for each row because Download_Det builds its paths from m_sFtpPath;
                    // missing customer directories are created as the loop goes.
                    m_sFtpPath = m_sFtpRemot + m_sFtpHead + @"/" + sCode;
                    if (!m_UtilFtp.CheckFtpDir(m_sFtpPath_Head, m_sFtpHead + @"/" + sCode))
                        m_UtilFtp.MakeDir(m_sFtpPath);

                    if (nRow["pic1"].ToString() != "")
                    {
                        // Counted when Download_Det finds the file on the server; the outcome of
                        // the download call itself is not checked.
                        if (Download_Det(nRow["pic1"].ToString(), sCode))
                            iReturn++;
                    }
                    if (nRow["pic2"].ToString() != "")
                    {
                        if (Download_Det(nRow["pic2"].ToString(), sCode))
                            iReturn++;
                    }
                    if (nRow["pic3"].ToString() != "")
                    {
                        if (Download_Det(nRow["pic3"].ToString(), sCode))
                            iReturn++;
                    }
                    oProgress.Increase();
                }
                oProgress.Close();
            }
            return iReturn;
        }

        /// <summary>
        /// Probes the given settings and leaves them in the static fields, so later helper calls
        /// use this server. It shows the probe's error unless _bMessageYn is false and returns the
        /// probe result; no directories are touched.
        /// </summary>
        public static bool IsImageFtpConnect(bool _bMjFtpYn, string _sJuso = "", string _sId = "", string _sPwd = "", string _sPort = "", string _sRemote = "", bool _bPassive = true, bool _bMessageYn = true)
        {
            string sErr = string.Empty;

            m_sFtpServerIP = _sJuso;
            m_sFtpUserID = _sId;
            m_sFtpPassword = _sPwd;
            m_sFtpPort = _sPort;

            if (_sRemote != "")
                m_sFtpRemot = _sRemote + @"/";
            else
                m_sFtpRemot = "";

            m_UtilFtp = new FtpUtils(m_sFtpServerIP, m_sFtpUserID, m_sFtpPassword, m_sFtpPort);

            m_bConnection = m_UtilFtp.GetRequest_NoService(m_sFtpRemot, ref sErr);

            if (!m_bConnection)
            {
                if (_bMessageYn)
                {
                    System.Windows.MessageBox.Show(sErr, Properties.Resources.Str01055);
                }
            }

            return m_bConnection;
        }

        /// <summary>
        /// Returns the used space reported by the web endpoint for the head folder, parsed by
        /// GMod.ConvertToLong. An empty reply or any exception gives 0. With bFtpInit it first
        /// connects to the license server and ensures the head directory, returning 0 without
        /// querying if the probe fails.
        /// </summary>
        public static Int64 GetFileSize(bool bFtpInit = false)
        {
            string sErr = Properties.Resources.Str03720;
            Int64 iSize = 0;

            if (bFtpInit)
            {
                m_sFtpServerIP = GVar.License.ImageFtpServerIP;
                m_sFtpUserID = GVar.License.ImageFtpUserID;
                m_sFtpPassword = GVar.License.ImageFtpPassword;
                m_sFtpPort = GVar.License.ImageFtpPort;
                m_sFtpRemot = GVar.License.ImageFtpRemot + @"/";

                m_UtilFtp = new FtpUtils(m_sFtpServerIP, m_sFtpUserID, m_sFtpPassword, m_sFtpPort);

                m_bConnection = m_UtilFtp.GetRequest_NoService(m_sFtpRemot, ref sErr);

                if (!m_bConnection)
                    return 0;

                m_sFtpPath_Head = m_sFtpRemot + m_sFtpHead;

                if (!m_UtilFtp.CheckFtpDir(m_sFtpRemot, m_sFtpHead))
                    m_UtilFtp.MakeDir(m_sFtpPath_Head);
            }
            
            string sRtn = string.Empty;
            try
            {
                sRtn = NetUtil.GetWebPostResult(m_sFtpCheck + "?id=" + m_sFtpHead, string.Empty, Encoding.UTF8, Encoding.UTF8, false, "");

                if (sRtn.ToString() != "")
                    iSize = GMod.ConvertToLong(sRtn);
            }
            catch (System.Exception)
            {
            }

            return iSize;
        }

        /// <summary>
        /// Returns true without checking when the config value is 0 (user's own server). Otherwise
        /// the converted local file size must not exceed MaxImageSize minus the converted used
        /// size. For example, a maximum of 100, used 95 and a file of 8 gives 8 &gt; 5, so false.
        /// </summary>
        private static bool CheckUploadYn(string _sPath)
        {
            bool bReturn = true;

            double dTotUseFileSize = 0;
            double dTotNoUseFileSize = 0;

            // int.Parse throws when the config value is not numeric.
            if (int.Parse(GVar.ConfigDB.GetValue("MJ_FTP서버사용_거래처", "1")) == 0)
                return true;

            double dLocalFileSize = GMod.GetFileSizeTrans(double.Parse(GMod.GetFileSize(_sPath).ToString()), 0);
            // GetFileSize() without initialization makes one web query for every file checked.
            dTotUseFileSize = GMod.GetFileSizeTrans(GetFileSize(), 0);
            dTotNoUseFileSize = double.Parse(GVar.License.MaxImageSize.ToString()) - dTotUseFileSize;

            if (dLocalFileSize > dTotNoUseFileSize)
                return false;

            return bReturn;
        }
    }
}

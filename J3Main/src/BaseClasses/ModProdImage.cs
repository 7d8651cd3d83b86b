/*
 * Manages up to six product images per product row (columns pic1 to pic6, each with a _change flag
 * and a _back copy of the previous value) on an FTP server, in a local folder beside the
 * executable, and through an HTTP image host. All methods share static state: the connection
 * fields, the single FtpUtils instance and m_sFtpPath. So a connecting entry point
 * (isFtpConnection, isFtpConnection_ALL, ImageSync, IsImageFtpConnect or GetFileSize(true)) must
 * run before helpers such as FileDelete, Download_Det or CheckUploadYn. Uploading connects,
 * ensures the head and product-code directories, removes replaced files, checks the quota through
 * an HTTP usage endpoint, then sends each file. ImageSync walks product_m and downloads every
 * listed image into the local folder.
 */
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfForms;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;

namespace J3Main.BaseClasses
{
    public static class ModProdImage
    {
        /// <summary>
        /// These five connection fields are overwritten by whichever entry point ran last, and
        /// every FtpUtils instance is built from them, so later helper calls talk to that most
        /// recently chosen server.
        /// </summary>
        private static string m_sFtpServerIP = string.Empty;                      //FTP 서버 IP
        private static string m_sFtpUserID   = string.Empty;                      //FTP ID
        private static string m_sFtpPassword = string.Empty;                      //FTP Password
        private static string m_sFtpPort     = string.Empty;                      //FTP Port
        private static string m_sFtpRemot    = string.Empty;                      //FTP Remote
        /// <summary>
        /// Evaluated once at type initialization from the license; an id of ABC gives ABC_j3. It
        /// serves both as the top-level directory under the remote root and as the id query
        /// parameter of the usage check.
        /// </summary>
        private static string m_sFtpHead     = GVar.License.RegisterID_Image+"_j3";      //FTP Directorys Head
        /// <summary>
        /// Replaced by a new instance on every connect and null until the first one, so private
        /// helpers that use it assume a connecting method already ran.
        /// </summary>
        private static FtpUtils m_UtilFtp;                                        //FTP 공통 모듈
        /// <summary>
        /// Connect methods set this to remote + head + "/" + code, and FileDelete, Download_Det and
        /// GetEachFileSize append a file name to it; isFileExists instead stores a full file path
        /// here, and the next connect overwrites it.
        /// </summary>
        private static string m_sFtpPath     = string.Empty;                      //FTP 이미지 저장공간(전체사업자 이미지 있는곳)!
        private static string m_sFtpPath_Head= string.Empty;                      //FTP 이미지 저장공간(개별사업자 이미지 있는곳)!
        /// <summary>
        /// Holds only the result of the latest GetRequest_NoService call; IsImageFtpConnect returns
        /// it.
        /// </summary>
        private static bool   m_bConnection  = false;
        /// <summary>
        /// Local copies go into one subfolder per product code below this folder, e.g.
        /// &lt;base&gt;\이미지파일\00001\a.jpg.
        /// </summary>
        private static string m_sLocalFilePath = AppDomain.CurrentDomain.BaseDirectory + "\\이미지파일";
		/// <summary>
		/// This initial value is replaced by the static constructor before any member can read it.
		/// </summary>
		private static string m_sFtpCheck    = "http://image2.example/image/du.php";        //FTP 용량체크
        
        static ModProdImage()
        {
            // Field initializers run before this body, so the URL built from GVar here is the one
            // every usage query uses.
            m_sFtpCheck = "http://" + GVar.IMAGE2_VELMETOR_URL + "/image/du.php";
        }

        //**********************Public Function**********************

        //생방송 이미지
        public static BitmapImage Image_Fresh_Url(string _sData, string _sCode)
        {
            // Builds the HTTP address of an image only after confirming over FTP that the file
            // exists under <head>/<code>.
            string _sLocal   = string.Empty;
            string _sRemote  = m_sFtpHead + "/";
            string _sFullUrl = string.Empty;

            // Empty data or code yields null before any FTP call is made.
            if (_sData == "") return null;

            if (_sCode == "") return null;

            // Keeps only the text after the last '/': "img/p/a.jpg" gives "a.jpg", and with code
            // 00001 the relative path becomes "00001/a.jpg". With no '/', LastIndexOf is -1 and
            // the whole string is kept.
            _sLocal = _sData.Substring(_sData.LastIndexOf('/') + 1, _sData.Length - _sData.LastIndexOf('/') - 1);
            _sLocal = _sCode + "/" + _sLocal;

            //Check파일
            if (isFileExists(_sLocal) == false) return null;

            return new BitmapImage(new Uri("http://" + GVar.IMAGE_VELMETOR_URL + "/" + _sRemote + _sLocal));
        }

        //이미지 등록
        public static bool Upload(DataRow _nRow, bool _bMutilSaveYn, bool _bShowMsg = true)
        {
            // Connects and ensures <remote><head>/<code> exists, leaving m_sFtpPath on that
            // directory. A failed connection returns false without showing the failure text,
            // because that text stays in a local variable.
            if (isFtpConnection(_nRow) == false) return false;

            // The wait dialog exists only when _bShowMsg is true; the null check before Close
            // relies on this.
            WaitDialog wd = null;

            if (_bShowMsg)
            {
                wd = new WaitDialog(Application.Current.MainWindow, Properties.Resources.Str03710);
            }
            
            string _sLocalFile;
            string _sRemoteFile;
            // Collects one resource string per slot whose image was refused by the quota check; it
            // decides whether the summary message appears.
            string _sErrMsg = string.Empty;

            //이미지 변경시
            if (int.Parse(_nRow["pic1_change"].ToString()) == 1) fileDeleteYn(1, _nRow);
            // Runs for all six slots (pic1 included) before any upload, so every replaced file is
            // gone locally and remotely before new sizes are checked. A blank or DBNull _change
            // value makes int.Parse throw FormatException, so rows must carry a number.
            if (int.Parse(_nRow["pic2_change"].ToString()) == 1) fileDeleteYn(2, _nRow);
            if (int.Parse(_nRow["pic3_change"].ToString()) == 1) fileDeleteYn(3, _nRow);
            if (int.Parse(_nRow["pic4_change"].ToString()) == 1) fileDeleteYn(4, _nRow);
            if (int.Parse(_nRow["pic5_change"].ToString()) == 1) fileDeleteYn(5, _nRow);
            if (int.Parse(_nRow["pic6_change"].ToString()) == 1) fileDeleteYn(6, _nRow);

            //Upload
            if (int.Parse(_nRow["pic1_change"].ToString()) == 1 && _nRow["pic1"].ToString() != "")
            {
                // GetImageUri turns the stored value into a URI whose LocalPath is the file on
                // disk. A slot whose file is missing is skipped silently and adds no error.
                Uri uri = new Uri(ProductTable.GetImageUri(_nRow["pic1"].ToString()));

                {
                    // When pic1 equals pic1_back, the same file name is deleted first so the
                    // upload writes it fresh, e.g. after the product code changed.
                    if (File.Exists(uri.LocalPath))
                    {
                        //상품코드변경시 처리 
                        if (_nRow["pic1"].ToString() == _nRow["pic1_back"].ToString()) FileDelete((_nRow["pic1_back"].ToString()), _nRow["code"].ToString());
                       
                        //ALL 업로드 시 용량 체크
                        if (CheckUploadYn(uri.LocalPath))
                        {
                            // Called only after CheckUploadYn allowed it; the Upload result is not
                            // checked here.
                            m_UtilFtp.Upload(m_sFtpPath, uri.LocalPath.ToString(), "", true);
                        }
                        else
                        {
                            // Slot-to-message mapping is Str03711, 03712, 03714, 03715, 03713,
                            // 03717 for slots 1 to 6; Upload_ALL's _sPicMsg array keeps the same
                            // order.
                            _sErrMsg += Properties.Resources.Str03711;
                        }
                    }
                }
            }

            // Slots 2 to 6 repeat the slot 1 steps with their own columns and message strings.
            if (int.Parse(_nRow["pic2_change"].ToString()) == 1 && _nRow["pic2"].ToString() != "")
            {
                Uri uri = new Uri(ProductTable.GetImageUri(_nRow["pic2"].ToString()));

                if (File.Exists(uri.LocalPath))
                {
                    //상품코드변경시 처리 
                    if (_nRow["pic2"].ToString() == _nRow["pic2_back"].ToString()) FileDelete((_nRow["pic2_back"].ToString()), _nRow["code"].ToString());
                    
                    //ALL 업로드 시 용량 체크
                    if (CheckUploadYn(uri.LocalPath))
                    {
                        m_UtilFtp.Upload(m_sFtpPath, uri.LocalPath.ToString(), "", true);
                    }
                    else
                    {
                        _sErrMsg += Properties.Resources.Str03712;
                    }
                }
            }

            if (int.Parse(_nRow["pic3_change"].ToString()) == 1 && _nRow["pic3"].ToString() != "")
            {
                Uri uri = new Uri(ProductTable.GetImageUri(_nRow["pic3"].ToString()));

                if (File.Exists(uri.LocalPath))
                {
                    //상품코드변경시 처리 
                    if (_nRow["pic3"].ToString() == _nRow["pic3_back"].ToString()) FileDelete((_nRow["pic3_back"].ToString()), _nRow["code"].ToString());
                  
                    //ALL 업로드 시 용량 체크
                    if (CheckUploadYn(uri.LocalPath))
                    {
                        m_UtilFtp.Upload(m_sFtpPath, uri.LocalPath.ToString(), "", true);
                    }
                    else
                    {
                        _sErrMsg += Properties.Resources.Str03714;
                    }
                }
            }

            if (int.Parse(_nRow["pic4_change"].ToString()) == 1 && _nRow["pic4"].ToString() != "")
            {
                Uri uri = new Uri(ProductTable.GetImageUri(_nRow["pic4"].ToString()));

                {
                    if (File.Exists(uri.LocalPath))
                    {
                        //상품코드변경시 처리 
                        if (_nRow["pic4"].ToString() == _nRow["pic4_back"].ToString()) FileDelete((_nRow["pic4_back"].ToString()), _nRow["code"].ToString());
                       
                        //ALL 업로드 시 용량 체크
                        if (CheckUploadYn(uri.LocalPath))
                        {
                            m_UtilFtp.Upload(m_sFtpPath, uri.LocalPath.ToString(), "", true);
                        }
                        else
                        {
                            _sErrMsg += Properties.Resources.Str03715;
                        }
                    }
                }
            }

            if (int.Parse(_nRow["pic5_change"].ToString()) == 1 && _nRow["pic5"].ToString() != "")
            {
                Uri uri = new Uri(ProductTable.GetImageUri(_nRow["pic5"].ToString()));

                {
                    if (File.Exists(uri.LocalPath))
                    {
                        //상품코드변경시 처리 
                        if (_nRow["pic5"].ToString() == _nRow["pic5_back"].ToString()) FileDelete((_nRow["pic5_back"].ToString()), _nRow["code"].ToString());

                        //ALL 업로드 시 용량 체크
                        if (CheckUploadYn(uri.LocalPath))
                        {
                            m_UtilFtp.Upload(m_sFtpPath, uri.LocalPath.ToString(), "", true);
                        }
                        else
                        {
                            _sErrMsg += Properties.Resources.Str03713;
                        }
                    }
                }
            }

            if (int.Parse(_nRow["pic6_change"].ToString()) == 1 && _nRow["pic6"].ToString() != "")
            {
                Uri uri = new Uri(ProductTable.GetImageUri(_nRow["pic6"].ToString()));

                {
                    if (File.Exists(uri.LocalPath))
                    {
                        //상품코드변경시 처리 
                        if (_nRow["pic6"].ToString() == _nRow["pic6_back"].ToString()) FileDelete((_nRow["pic6_back"].ToString()), _nRow["code"].ToString());

                        //ALL 업로드 시 용량 체크
                        if (CheckUploadYn(uri.LocalPath))
                        {
                            m_UtilFtp.Upload(m_sFtpPath, uri.LocalPath.ToString(), "", true);
                        }
                        else
                        {
                            _sErrMsg += Properties.Resources.Str03717;
                        }
                    }
                }
            }

            // The dialog is closed before any message box, so the quota warning is not shown
            // behind it.
            if (_bShowMsg)
            {
                if (wd != null)
                {
                    wd.Close();
                    wd = null;
                }
            }

            // Batch saves return here, so skipped images produce no message in that mode.
            if (_bMutilSaveYn) return true;

            if (_sErrMsg != "")
            {
                string _sRemainingUsage;

                // GetFileSize(false) asks the usage endpoint for the bytes used under the head
                // directory; GetFileSizeTrans with mode 0 converts it so it can be compared with
                // License.MaxImageSize.
                double dbllFreeLicneseBytes = GMod.GetFileSizeTrans(double.Parse(GetFileSize(false).ToString()), 0);
				double dblRemindBytes       = double.Parse(GVar.License.MaxImageSize.ToString()) - dbllFreeLicneseBytes;

                // Example: a limit of 100 and usage of 120 give -20, which is shown as "0" rather
                // than a negative amount.
                if (dblRemindBytes <= 0)
                {
                    _sRemainingUsage = "0";
                }
                else
                {
                    _sRemainingUsage = GMod.GetFileSizeTrans(dblRemindBytes, 0).ToString();
                }

                MessageBox.Show(Properties.Resources.Str03670 + "\n\n" + Properties.Resources.Str03716 + _sErrMsg 
					+ "\n" + string.Format(Properties.Resources.Str03718, _sRemainingUsage), Properties.Resources.Str01055);
            }
            // Once the connection succeeded, the result is true even if some images were refused;
            // refusals appear only in the message.
            return true;
        }

		// FTP연결 확인
        public static bool isFtpConnection_ALL()
        {
            // Filled by GetRequest_NoService on failure, but never returned or shown to the
            // caller.
            string sMessage = Properties.Resources.Str03720;    //이미지 FTP 연결이 실패하였습니다!;

            //***********FTP Connection****************
            FtpInitialize();

            // Only connects; unlike isFtpConnection it creates no directories. Upload_ALL builds
            // them itself, relying on this having set m_UtilFtp and m_sFtpRemot.
            m_UtilFtp = new FtpUtils(m_sFtpServerIP, m_sFtpUserID, m_sFtpPassword, m_sFtpPort);
            m_bConnection = m_UtilFtp.GetRequest_NoService(m_sFtpRemot, ref sMessage);
            if (m_bConnection == false)
            {
                return false;
            }

            return true;
            //***********FTP Connection****************
        }

        //이미지 등록(연결된 FTP 사용, 결과 메시지 반환)
        public static string Upload_ALL(DataRow _nRow)
        {
            // Indexed by slot number minus one, so slot 5 reports Str03713, the same as in Upload.
            string[] _sPicMsg = { Properties.Resources.Str03711, Properties.Resources.Str03712, Properties.Resources.Str03714,
                                  Properties.Resources.Str03715, Properties.Resources.Str03713, Properties.Resources.Str03717 };
            string _sCode = _nRow["code"].ToString();

            // Each parent directory is checked before MakeDir, so existing directories are not
            // recreated; the product directory becomes the upload target m_sFtpPath.
            m_sFtpPath_Head = m_sFtpRemot + m_sFtpHead;

            //default Directory ex)/J3_Image
            if (m_UtilFtp.CheckFtpDir(m_sFtpRemot, m_sFtpHead) == false)
            {
                m_UtilFtp.MakeDir(m_sFtpPath_Head);
            }

            m_sFtpPath = m_sFtpRemot + m_sFtpHead + "/" + _sCode;

            //000001 Directory ex)/J3_Image/000001
            if (m_UtilFtp.CheckFtpDir(m_sFtpPath_Head, m_sFtpHead + "/" + _sCode) == false)
            {
                m_UtilFtp.MakeDir(m_sFtpPath);
            }

            //이미지 변경시
            for (int i = 1; i <= 6; i++)
            {
                // Old files for every changed slot are removed before any upload, as in Upload.
                if (int.Parse(_nRow["pic" + i + "_change"].ToString()) == 1) fileDeleteYn(i, _nRow);
            }

            //Upload
            for (int i = 1; i <= 6; i++)
            {
                string _sPic = "pic" + i;

                // Slots that are unchanged or empty are skipped.
                if (int.Parse(_nRow[_sPic + "_change"].ToString()) != 1 || _nRow[_sPic].ToString() == "") continue;

                Uri uri = new Uri(ProductTable.GetImageUri(_nRow[_sPic].ToString()));
                string _sFilename = uri.LocalPath.ToString();

                if (File.Exists(_sFilename) == false)
                {
                    //로컬 이미지 폴더에 있는 경우
                    string _sUrl = _nRow[_sPic].ToString();
                    string _sFile = _sUrl.Substring(_sUrl.LastIndexOf('/') + 1, _sUrl.Length - _sUrl.LastIndexOf('/') - 1);
                    _sFilename = m_sLocalFilePath + "\\" + _sCode + "\\" + _sFile;

                    if (File.Exists(_sFilename) == false)
                    {
                        // Returns at the first missing file; earlier slots stay uploaded, and
                        // later slots are not processed.
                        return uri.LocalPath + " 해당 경로에 파일이 존재하지 않습니다.";
                    }
                }

                //상품코드변경시 처리 
                if (_nRow[_sPic].ToString() == _nRow[_sPic + "_back"].ToString()) FileDelete((_nRow[_sPic + "_back"].ToString()), _sCode);

                //Upload 용량 체크
                if (CheckUploadYn(_sFilename) == false)
                {
                    // Stops at the first slot over quota, returning that slot's name with the
                    // reason.
                    return _sPicMsg[i - 1] + " 저장가능한 용량을 초과합니다.";
                }

                // Unlike Upload, the Upload result is checked and a false stops the loop with a
                // network message.
                if (m_UtilFtp.Upload(m_sFtpPath, _sFilename, "", false) == false)
                {
                    return _sPicMsg[i - 1] + " FTP 전송중 문제가 발생하였습니다.네트워크 상황 또는 접속정보를 살펴 보시기 바랍니다.";
                }
            }

            // "OK" is the success sentinel; every other return is a message for the user.
            return "OK";
        }

        //이미지 변경시 이전 이미지 삭제
        private static void fileDeleteYn(int _iType, DataRow _nRow)
        {
            // Example: pic1 = b.jpg and pic1_back = a.jpg deletes a.jpg locally and on FTP. An
            // empty back value or an identical name deletes nothing here.
            string _sPic     = "pic" + _iType;
            string _sPicBack = "pic" + _iType + "_back";

            if (_nRow[_sPicBack].ToString() != "" && _nRow[_sPic].ToString() != _nRow[_sPicBack].ToString())
            {
                FileDelete(_nRow[_sPicBack].ToString(), _nRow["code"].ToString());
            }
        }

        /// <summary>
        /// FTP연결 확인(자동 생성 폴더 셋팅)
        /// </summary>
        /// <param name="_nRow">상품 Row</param>
        /// <returns></returns>
        private static bool isFtpConnection(DataRow _nRow)
        {
            // Sets up the connection and ensures the <head>/<code> directory from the row's code
            // column; the string overload below does the same from a plain code.
            string sMessage = Properties.Resources.Str03720;    //이미지 FTP 연결이 실패하였습니다!;

            //***********FTP Connection****************
            FtpInitialize();

            // A fresh FtpUtils is built on every call from the values FtpInitialize just loaded.
            m_UtilFtp = new FtpUtils(m_sFtpServerIP, m_sFtpUserID, m_sFtpPassword, m_sFtpPort);
            m_bConnection = m_UtilFtp.GetRequest_NoService(m_sFtpRemot, ref sMessage);
            if (m_bConnection == false)
            {
                return false;
            }

            // The head directory is checked under the remote root and created if absent, then the
            // code directory is checked under the head directory.
            m_sFtpPath_Head = m_sFtpRemot + m_sFtpHead;
            
            //default Directory ex)/J3_Image
            if (m_UtilFtp.CheckFtpDir(m_sFtpRemot, m_sFtpHead) == false)
            {
                m_UtilFtp.MakeDir(m_sFtpPath_Head);
            }

            m_sFtpPath = m_sFtpRemot + m_sFtpHead + "/" + _nRow["code"].ToString();
            
            //000001 Directory ex)/J3_Image/000001
            if (m_UtilFtp.CheckFtpDir(m_sFtpPath_Head, m_sFtpHead + "/" + _nRow["code"].ToString()) == false)
            {
                m_UtilFtp.MakeDir(m_sFtpPath);
            }

            //***********FTP Connection****************

            return true;
        }

        /// <summary>
        /// FTP연결 확인(자동 생성 폴더 셋팅)
        /// </summary>
        /// <param name="_sCode">상품코드</param>
        /// <returns></returns>
        private static bool isFtpConnection(string _sCode)
        {
            // Same steps as the DataRow overload; Download, Download(string[]) and FileAllDelete
            // use this one, so m_sFtpPath points at the product directory before their helpers
            // run.
            string sMessage = Properties.Resources.Str03720;    //이미지 FTP 연결이 실패하였습니다!;

            //***********FTP Connection****************
            FtpInitialize();

            m_UtilFtp = new FtpUtils(m_sFtpServerIP, m_sFtpUserID, m_sFtpPassword, m_sFtpPort);
            m_bConnection = m_UtilFtp.GetRequest_NoService(m_sFtpRemot, ref sMessage);
            if (m_bConnection == false)
            {
                return false;
            }

            m_sFtpPath_Head = m_sFtpRemot + m_sFtpHead;

            //default Directory ex)/J3_Image
            if (m_UtilFtp.CheckFtpDir(m_sFtpRemot, m_sFtpHead) == false)
            {
                m_UtilFtp.MakeDir(m_sFtpPath_Head);
            }

            m_sFtpPath = m_sFtpRemot + m_sFtpHead + "/" + _sCode;

            //000001 Directory ex)/J3_Image/000001
            if (m_UtilFtp.CheckFtpDir(m_sFtpPath_Head, m_sFtpHead + "/" + _sCode) == false)
            {
                m_UtilFtp.MakeDir(m_sFtpPath);
            }

            //***********FTP Connection****************

            return true;
        }

		/// <summary>
		/// 멀티 이미지 파일의 오리지널 용량을 확인한다
		/// </summary>
		/// <param name="_data">파일명(최소경로 포함)으로 추후에 변경</param>
		/// <param name="_code"></param>
		/// <returns></returns>
		private static double GetEachFileSize(string _data, string _code)
		{
			// Returns the remote size in bytes of the named file in the current m_sFtpPath, or 0
			// when it is absent; depends on a prior connect.
			double _dbResult = 0;
			long _lFilesize = 0;
			// Only the name after the last '/' is used, as everywhere in this class.
			string _sFileName = _data.Substring(_data.LastIndexOf('/') + 1, _data.Length - _data.LastIndexOf('/') - 1);
			string _sLocalFile = m_sLocalFilePath + "\\" + _code + "\\" + _sFileName; //local
			string _sRemoteFile = m_sFtpPath + "\\" + _sFileName; //remote
            string _sFTPFile = m_sFtpPath + "/" + _sFileName; //remote

			//ftp file
			if (m_UtilFtp.IsFTPFileExsit(_sFTPFile))
			{
				// Existence is tested on the '/'-joined path, and the size is read from the
				// '\\'-joined one.
				_lFilesize = m_UtilFtp.GetFileSize(_sRemoteFile);
				_dbResult = (double)_lFilesize;
			}

			return _dbResult;
		}
		
        /// <summary>
        /// FTP Download
        /// </summary>
        /// <param name="_data"></param>
        /// <param name="_code">상품코드</param>
        /// <returns></returns>
        public static bool Download(string _data, string _code)
        {
            // Connecting also creates the product directory on the server if it was missing.
            if (isFtpConnection(_code) == false) return false;

            string _sFileName = _data.Substring(_data.LastIndexOf('/') + 1, _data.Length - _data.LastIndexOf('/') - 1);

            string _sLocalFile = m_sLocalFilePath + "\\" + _code + "\\" + _sFileName; //local
            string _sRemoteFile = m_sFtpPath + "\\" + _sFileName; //remote
            string _sFTPFile = m_sFtpPath + "/" + _sFileName; //remote

            // False means either no connection or no such remote file.
            if (m_UtilFtp.IsFTPFileExsit(_sFTPFile) == false)
            {
                return false;
            }

            // The Download result is ignored, so true only means the remote file existed.
            m_UtilFtp.Download(_sLocalFile, _sRemoteFile);

            return true;
        }

        /// <summary>
        /// FTP Download
        /// </summary>
        /// <param name="_data"></param>
        /// <param name="_code">상품코드</param>
        /// <returns></returns>
        public static bool Download(string[] _data, string _code)
        {
            // True means only that the connection succeeded; per-file results from Download_Det
            // are discarded.
            if (isFtpConnection(_code) == false) return false;

            for (int i = 0; i < _data.Length; i++)
            {
                // Null and empty entries are skipped, so a fixed six-slot array with gaps can be
                // passed.
                if (_data[i] != "" && _data[i] != null)
                {
                    Download_Det(_data[i], _code);
                }
            }

            return true;
        }

        //Ftp Download 내부 콜
        private static bool Download_Det(string _data, string _code)
        {
            // Relies on m_sFtpPath already pointing at the product directory; ImageSync sets it
            // per row, while the Download overloads set it through isFtpConnection.
            string _sFileName = _data.Substring(_data.LastIndexOf('/') + 1, _data.Length - _data.LastIndexOf('/') - 1);

            string _sLocalFile  = m_sLocalFilePath + "\\" + _code + "\\" + _sFileName; //local
            string _sRemoteFile = m_sFtpPath + "\\" + _sFileName; //remote
            string _sFTPFile    = m_sFtpPath + "/" + _sFileName; //remote

            // A file missing on the server returns false, which lets ImageSync count only found
            // files.
            if (m_UtilFtp.IsFTPFileExsit(_sFTPFile) == false)
            {
                return false;
            }

            m_UtilFtp.Download(_sLocalFile, _sRemoteFile);

            return true;
        }

        /// <summary>
        /// 상품코드 하위의 모든 파일 삭제(FTP,PC)
        /// </summary>
        /// <param name="_code">상품코드</param>
        /// <returns></returns>
        public static bool FileAllDelete(string _code)
        {
            //이미지는 해당 상품라인의 디렉토리 삭재(해당폴더 상실)
            if (isFtpConnection(_code) == false) return false;

            //local
            string _sLocalDir = m_sLocalFilePath + "\\" + _code;
            // The local product folder is removed only if it exists.
            if (System.IO.Directory.Exists(_sLocalDir) == true)
            {
                // The remote directory is removed right after isFtpConnection ensured it exists.
                FileDir.DeleteDirectory(_sLocalDir);
            }

            //remote
            m_UtilFtp.RemoveDir(m_sFtpPath);

            return true;
        }

        /// <summary>
        /// 파일 1건 삭제
        /// </summary>
        /// <param name="_code">상품코드</param>
        /// <returns></returns>
        private static void FileDelete(string _data, string _code)
        {
            // Removes one file, by name only, from both the local product folder and the current
            // m_sFtpPath; either side may already be missing.
            string _sFileName = _data.Substring(_data.LastIndexOf('/') + 1, _data.Length - _data.LastIndexOf('/') - 1);

            string _sLocalFile  = m_sLocalFilePath + "\\" + _code + "\\" + _sFileName; //local
            string _sRemoteFile = m_sFtpPath + "\\" + _sFileName; //remote
            string _sFTPFile    = m_sFtpPath + "/" + _sFileName; //remote

            if (System.IO.File.Exists(_sLocalFile) == true)
            {
                System.IO.FileInfo _fiDestinationFile = new System.IO.FileInfo(_sLocalFile);
                _fiDestinationFile.Delete();
            }

            // Existence is checked on the '/' path, and deletion uses the '\\' path.
            if (m_UtilFtp.IsFTPFileExsit(_sFTPFile) == true)
            {
                m_UtilFtp.DeleteFTP(_sRemoteFile);
            }
        }

        //ftp Init
        private static void FtpInitialize()
        {
			// v1.9.3.8
            if (int.Parse(GVar.ConfigDB.GetValue("MJ_FTP서버사용", "1")) == 1)
            {
                // Config value 1 (the default when unset) selects the license's image server; any
                // other number selects the user's own server. A non-numeric value makes int.Parse
                // throw.
                m_sFtpServerIP  = GVar.License.ImageFtpServerIP;
                m_sFtpUserID    = GVar.License.ImageFtpUserID;
                m_sFtpPassword  = GVar.License.ImageFtpPassword;
                m_sFtpPort      = GVar.License.ImageFtpPort;
                m_sFtpRemot     = GVar.License.ImageFtpRemot + "/";
            }
            else
            {
                // User-configured values; an empty remote setting still becomes "/", whereas
                // ImageSync and IsImageFtpConnect use "" in that case.
                m_sFtpServerIP = GVar.ConfigDB.GetValue("사용자FTP_주소", "");
                m_sFtpUserID = GVar.ConfigDB.GetValue("사용자FTP_ID", "");
                // The stored password is passed through Crypto.DecryptAES128 with GVar.CRYPT_KEY
                // before use.
                m_sFtpPassword = Crypto.DecryptAES128(GVar.ConfigDB.GetValue("사용자FTP_PWD", ""), GVar.CRYPT_KEY);
                m_sFtpPort = GVar.ConfigDB.GetValue("사용자FTP_포트", "");
                m_sFtpRemot = GVar.ConfigDB.GetValue("사용자FTP_Remote", "") + "/";
            }
        }

        //ftp File check
        private static bool isFileExists(string _sUrl)
        {
            // Checks for the file without a connection test; a failed lookup simply yields false.
            bool _bResult = false;

            //ftp Init
            FtpInitialize();

            m_UtilFtp = new FtpUtils(m_sFtpServerIP, m_sFtpUserID, m_sFtpPassword, m_sFtpPort);
            // Points m_sFtpPath at the file itself, e.g. <remote>ABC_j3/00001/a.jpg, replacing any
            // directory value a connect stored there.
            m_sFtpPath = m_sFtpRemot + m_sFtpHead + "/" + _sUrl;

            if (m_UtilFtp.IsFTPFileExsit(m_sFtpPath) == true)
            {
                _bResult = true;
            }

            return _bResult;
        }

        //상품저장시 이미지 저장
        public static void SaveImageFile(DataRow _nRow)
        {
            // Copies each non-empty pic into <local>\<code> so later FTP uploads and downloads can
            // find a local copy; nothing touches the server.
            string _sCode = _nRow["code"].ToString();

            if (_nRow["pic1"].ToString() != "")
            {
                FileCopy(_nRow["pic1"].ToString(), _sCode);
            }

            if (_nRow["pic2"].ToString() != "")
            {
                FileCopy(_nRow["pic2"].ToString(), _sCode);
            }

            if (_nRow["pic3"].ToString() != "")
            {
                FileCopy(_nRow["pic3"].ToString(), _sCode);
            }

            if (_nRow["pic4"].ToString() != "")
            {
                FileCopy(_nRow["pic4"].ToString(), _sCode);
            }

            if (_nRow["pic5"].ToString() != "")
            {
                FileCopy(_nRow["pic5"].ToString(), _sCode);
            }

            if (_nRow["pic6"].ToString() != "")
            {
                FileCopy(_nRow["pic6"].ToString(), _sCode);
            }
        }

        //파일 복사
        private static void FileCopy(string _sUri, string _sCode)
        {
            // The file is read from _sTargetFile (the URI's local path) and copied into the folder
            // named by _sSourceFile.
            var _sLocalUri = new Uri(ProductTable.GetImageUri(_sUri));
            string _sFileName = _sUri.Substring(_sUri.LastIndexOf('/') + 1, _sUri.Length - _sUri.LastIndexOf('/') - 1);

            string _sTargetFile = _sLocalUri.LocalPath.ToString();
            string _sSourceFile = m_sLocalFilePath + "\\" + _sCode;

            // Returns without copying when the image file is not on disk.
            if (System.IO.File.Exists(_sTargetFile) == false) return;

            FileDir.CreateDirectoryIfNotExist(_sSourceFile);

            //기존 코드와 이미지가 존재한다면 리턴
            if (System.IO.File.Exists(_sSourceFile + "\\" + _sFileName)) return;

            System.IO.File.Copy(_sTargetFile, _sSourceFile + "\\" + _sFileName, true);
        }

        /// <summary>
        /// URI 이미지로드(FileMode.open 시 FileLock 현상 제거)
        /// </summary>
        /// <param name="source">image URI</param>
        /// <returns></returns>
        public static BitmapImage BitmapFromUri(Uri source)
        {
            try
            {
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.UriSource = source;
                // OnLoad makes EndInit read the whole image into memory, so the file is not held
                // open afterwards.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.EndInit();
                // Freezing makes the bitmap read-only and usable from threads other than the one
                // that created it.
                bitmap.Freeze();
                return bitmap;
            }
            catch (Exception) { }

            // Any load failure, such as a missing file or bad data, ends here with null instead of
            // an exception.
            return null;
        }

        //이미지 Sync
        public static int ImageSync(bool _bMjFtpYn, string _sJuso = "", string _sId="", string _sPwd = "", string _sPort = "", string _sRemote = "", bool _bPassive = true)
        {
            // Returns the number of images actually downloaded; 0 also covers a null table and a
            // failed connection.
            string _sQuery      = string.Empty;
            string _sCode       = string.Empty;  //코드
            string _sErrMsg     = string.Empty;
            int    _iTotalCount = 0;             //Total 다운로드 갯수

            DataTable _tSource = null;

            // Code 1 and products with all six pic columns empty are excluded; ordering by code
            // keeps the progress sequence stable.
            _sQuery = "select code, pic1, pic2, pic3, pic4, pic5, pic6 from product_m ";
            _sQuery = _sQuery + " where ";
            _sQuery = _sQuery + " code <> 1 ";
            _sQuery = _sQuery + " and (pic1 <> '' or pic2 <> '' or pic3 <> '' or pic4 <> '' or pic5 <> '' or pic6 <> '') ";
            _sQuery = _sQuery + " order by code asc ";

            _tSource = GVar.Db.GetDataTable(_sQuery, true, false);

            if (_tSource == null) return _iTotalCount; 
            if (_tSource.Rows.Count > 0)
            {
                // Credentials come from the license or from the arguments; in that case an empty
                // remote means no prefix at all.
                if (_bMjFtpYn)
                {
                    m_sFtpServerIP  = GVar.License.ImageFtpServerIP;
                    m_sFtpUserID    = GVar.License.ImageFtpUserID;
                    m_sFtpPassword  = GVar.License.ImageFtpPassword;
                    m_sFtpPort      = GVar.License.ImageFtpPort;
                    m_sFtpRemot     = GVar.License.ImageFtpRemot + "/";
                }
                else
                {
                    m_sFtpServerIP  = _sJuso;
                    m_sFtpUserID    = _sId;
                    m_sFtpPassword  = _sPwd;
                    m_sFtpPort      = _sPort;

                    if (_sRemote != "")
                    {
                        m_sFtpRemot = _sRemote + "/";
                    }
                    else
                    {
                        m_sFtpRemot = "";
                    }
                }

                //***********FTP Connection****************
                m_UtilFtp = new FtpUtils(m_sFtpServerIP, m_sFtpUserID, m_sFtpPassword, m_sFtpPort);
                // On failure the error text filled by GetRequest_NoService is shown, and nothing
                // is downloaded.
                m_bConnection = m_UtilFtp.GetRequest_NoService(m_sFtpRemot, ref _sErrMsg);
                if (m_bConnection == false)
                {
                    MessageBox.Show(_sErrMsg, Properties.Resources.Str01055);
                    return _iTotalCount;
                }

                // Only the head directory is ensured up front; each product directory is ensured
                // inside the loop.
                m_sFtpPath_Head = m_sFtpRemot + m_sFtpHead;
                //default Directory ex)/J3_Image
                if (m_UtilFtp.CheckFtpDir(m_sFtpRemot, m_sFtpHead) == false)
                {
                    m_UtilFtp.MakeDir(m_sFtpPath_Head);
                }
                //***********FTP Connection****************


                ProgressDialog pr = new ProgressDialog();
                pr.Show(Application.Current.MainWindow, Properties.Resources.Str03721, _tSource.Rows.Count);

                for (int i = 0; i < _tSource.Rows.Count; i++)
                {
                    DataRow _nRow = _tSource.Rows[i];

                    _sCode = _nRow["code"].ToString();

                    // m_sFtpPath must be set per row because Download_Det builds its paths from
                    // it.
                    m_sFtpPath = m_sFtpRemot + m_sFtpHead + "/" + _sCode;

                    //000001 Directory ex)/J3_Image/000001
                    if (m_UtilFtp.CheckFtpDir(m_sFtpPath_Head, m_sFtpHead + "/" + _sCode) == false)
                    {
                        m_UtilFtp.MakeDir(m_sFtpPath);
                    }


                    // Each slot adds 1 only when the file exists on the server. Example: a row
                    // with pic1 and pic3 set, of which only pic1 is on the server, adds 1.
                    if (_nRow["pic1"].ToString() != "") if (Download_Det(_nRow["pic1"].ToString(), _sCode)) _iTotalCount = _iTotalCount + 1;
                    if (_nRow["pic2"].ToString() != "") if (Download_Det(_nRow["pic2"].ToString(), _sCode)) _iTotalCount = _iTotalCount + 1;
                    if (_nRow["pic3"].ToString() != "") if (Download_Det(_nRow["pic3"].ToString(), _sCode)) _iTotalCount = _iTotalCount + 1;
                    if (_nRow["pic4"].ToString() != "") if (Download_Det(_nRow["pic4"].ToString(), _sCode)) _iTotalCount = _iTotalCount + 1;
                    if (_nRow["pic5"].ToString() != "") if (Download_Det(_nRow["pic5"].ToString(), _sCode)) _iTotalCount = _iTotalCount + 1;
                    if (_nRow["pic6"].ToString() != "") if (Download_Det(_nRow["pic6"].ToString(), _sCode)) _iTotalCount = _iTotalCount + 1;

                    //진행바 이동
                    pr.Increase();
                }

                // The progress dialog is closed only on the path that showed it.
                pr.Close();
            }

            return _iTotalCount;
        }

        /// <summary>
        /// 이미지 FTP 연결 확인
        /// </summary>
        /// <param name="_bMjFtpYn"></param>
        /// <param name="_sJuso"></param>
        /// <param name="_sId"></param>
        /// <param name="_sPwd"></param>
        /// <param name="_sPort"></param>
        /// <param name="_sRemote"></param>
        /// <param name="_bPassive"></param>
        /// <param name="_bMessageYn"></param>
        /// <returns></returns>
        public static bool IsImageFtpConnect(bool _bMjFtpYn, string _sJuso = "", string _sId = "", string _sPwd = "", string _sPort = "", string _sRemote = "", bool _bPassive = true, bool _bMessageYn = true)
        {
            //*********************************************    
            string _sErrMsg = string.Empty;
            // Always uses the passed values and overwrites the shared fields, so later helper
            // calls reuse this server.
            m_sFtpServerIP = _sJuso;
            m_sFtpUserID = _sId;
            m_sFtpPassword = _sPwd;
            m_sFtpPort = _sPort;

            if (_sRemote != "")
            {
                m_sFtpRemot = _sRemote + "/";
            }
            else
            {
                m_sFtpRemot = "";
            }
            //********************************************* 
            m_UtilFtp = new FtpUtils(m_sFtpServerIP, m_sFtpUserID, m_sFtpPassword, m_sFtpPort);
            // The error message is shown only when _bMessageYn is true; either way the connection
            // result is returned.
            m_bConnection = m_UtilFtp.GetRequest_NoService(m_sFtpRemot, ref _sErrMsg);
            if (m_bConnection == false)
            {
                if (_bMessageYn)
                {
                    MessageBox.Show(_sErrMsg, Properties.Resources.Str01055);
                }
            }

            return m_bConnection;
        }

		/// <summary>
		/// 이미지 FTP용량 체크 
		/// </summary>
		/// <param name="bFtpInit">FTP 연결 초기화 여부</param>
		/// <returns></returns>
		public static long GetFileSize(bool bFtpInit = false)
        {
            //*********************************************    
            string _sErrMsg = Properties.Resources.Str03720;    //이미지 FTP 연결이 실패하였습니다!;
            //**********************************************
            long _lResult = 0;

            // With true, the license server is loaded, connected and given its head directory;
            // with false, nothing is initialized here, since the usage query goes over HTTP.
            if (bFtpInit)
            {
                m_sFtpServerIP = GVar.License.ImageFtpServerIP;
                m_sFtpUserID = GVar.License.ImageFtpUserID;
                m_sFtpPassword = GVar.License.ImageFtpPassword;
                m_sFtpPort = GVar.License.ImageFtpPort;
                m_sFtpRemot = GVar.License.ImageFtpRemot + "/";

                m_UtilFtp = new FtpUtils(m_sFtpServerIP, m_sFtpUserID, m_sFtpPassword, m_sFtpPort);
                m_bConnection = m_UtilFtp.GetRequest_NoService(m_sFtpRemot, ref _sErrMsg);
                if (m_bConnection == false)
                {
                    return 0;
                }

                m_sFtpPath_Head = m_sFtpRemot + m_sFtpHead;
                //default Directory ex)/J3_Image
                if (m_UtilFtp.CheckFtpDir(m_sFtpRemot, m_sFtpHead) == false)
                {
                    m_UtilFtp.MakeDir(m_sFtpPath_Head);
                }
            }

            //현재 사용 용량 체크
            string _sResValue = string.Empty;
            try
            {
                // Posts to the usage endpoint with id=<head>, so the figure covers the whole head
                // directory rather than one product.
                _sResValue = NetUtil.GetWebPostResult(m_sFtpCheck + "?id=" + m_sFtpHead, string.Empty, Encoding.UTF8, Encoding.UTF8, false, "");
                if (_sResValue.ToString() != "")
                {
                    // A non-empty response is converted with GMod.ConvertToLong; an empty response
                    // or any exception leaves 0.
                    _lResult = GMod.ConvertToLong(_sResValue);
                }
            }
            catch (Exception)
            {
                
            }

            return _lResult;
        }

        //용량 체크
        private static bool CheckUploadYn(string _sPath)
        {
            // Decides whether one local file still fits in the licensed image space.
            bool _bResult = true;

            //개별 FTP 서버 상용할경우 용량 체크 하지 않는다
            if (int.Parse(GVar.ConfigDB.GetValue("MJ_FTP서버사용", "1")) == 0) return true;

            //기존에 등록한 이미지의 용량
            double dblFileTotalBytes = GMod.GetFileSizeTrans(double.Parse(GMod.GetFileSize(_sPath).ToString()), 0);

            //현재 사용중인 용량
            double dbllFreeLicneseBytes = GMod.GetFileSizeTrans((double)GetFileSize(false), 0);

            //남은 용량
            double dblRemindBytes = (double.Parse(GVar.License.MaxImageSize.ToString())) - dbllFreeLicneseBytes;

            // Example: limit 100, usage 95, remaining 5. A file of size 3 passes; a file of size 6
            // is refused.
            if (dblFileTotalBytes > dblRemindBytes)
            {
                //사용함량 체크
                return false;
            }

            return _bResult;
        }
    }
}

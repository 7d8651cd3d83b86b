/*
 * Holds the program's license state as feature flags and seat counts that other code reads as
 * properties. SetLicenseOptions decodes a positional option string. SetLicenseOptions_MDB derives
 * a smaller set of values from the POS check and the local config database. The online checks post
 * a MAC address joined with the drive serial number and an app code to the activation service,
 * read the ret field of the reply, and try each address in MyPC.MacAddressList in turn. When no
 * reply arrives, they fall back to values saved in application settings or passed in by the
 * caller, and IsDemoUser must be set before either SetLicenseOptions method runs, since many flags
 * are ORed with it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using MjLib;
using J3Main.Modules;

namespace J3Main.DbObject
{
    class LicenseInfo
    {
        /// <summary>
        /// Starts as a demo user with no PDA or user seats, so until IsDemoUser is changed, option
        /// decoding grants every demo-enabled feature.
        /// </summary>
        public LicenseInfo()
        {
            IsDemoUser = true;
            ExpirationDate = new DateTime(1900, 01, 01);
            PdaLicenseNum = 0;
            UserLicenseNum = 0;
            DbSleepTimeOut = 300;
        }

        /// <summary>
        /// 프로그램 라이센스 정보의 옵션 Data를 Setting
        /// </summary>
        /// <param name="_optionsData">라이센스 정보의 옵션 Data</param> 
        public void SetLicenseOptions(string _optionsData)
        {
            // Blank option data shows Str03898 and returns without touching any flag, so earlier
            // values stay in place.
            if (_optionsData.Trim() == string.Empty)
            {
                MjLib.MsgBox.ShowError(Properties.Resources.Str03898, "");
                return;
            }
            // Option positions are fixed: 0 barcode, 1 POS in use, 2 CID, 5-6 PDA count, 7 open
            // market, 8-9 online banking count, 10 security pack, 15 account module. For
            // "1010003110000001", barcode, CID, open market and the account module are on, the PDA
            // count is 3 and the online banking count is 10. A position past the end of the string
            // reads as empty and so counts as off.
            IsBarcodeLicensed = (SafeSubstring(_optionsData, 0, 1) == "1" || IsDemoUser);
            // POS licensing ignores the option string and comes from the online check in PosRegYn,
            // which makes a network request per MAC address.
            IsPosLicensed = (PosRegYn() || IsDemoUser);
            this.IsPosUsedYn = (SafeSubstring(_optionsData, 1, 1) == "1" || IsDemoUser);
            IsCidLicensed = (SafeSubstring(_optionsData, 2, 1) == "1");     // 발신자번호표시 (BOS)
            IsOpenMarketLicensed = (SafeSubstring(_optionsData, 7, 1) == "1");  // 오픈마켓 - 이지어드민
            IsSecurityPackLicensed = (SafeSubstring(_optionsData, 10, 1) == "1");

            if (IsDemoUser == true)
            {       // 데모 버전에서는 전부 적용
                IsAcntLicensed = true;
                IsAcntDbLicensed = true;
            }
            else if (SafeSubstring(_optionsData, 15, 1) == "1")
            {
                IsAcntDbLicensed = true;
                IsAcntLicensed = IsMacOptionReg("048", Properties.Resources.Str01147, Properties.Settings.Default.IsRegistedAcntMod);
                if(IsAcntLicensed != Properties.Settings.Default.IsRegistedAcntMod)
                {
                    Properties.Settings.Default.IsRegistedAcntMod = IsAcntLicensed;
                    Properties.Settings.Default.Save();
                }
            }
            else
            {
                IsAcntLicensed = false;
                IsAcntDbLicensed = false;
            }
            
            // When the digits read 0, a demo user gets a PDA count of 1. Online banking keeps 0
            // because its default stays -1, which disables the substitution.
            PdaLicenseNum = GetLicenseNum(Properties.Resources.Str03749/*수첩 라이센스수*/, SafeSubstring(_optionsData, 5, 2), 1);
            OnlineBankLicenseNum = GetLicenseNum(Properties.Resources.Str03734/*온라인뱅킹 라이센스수*/, SafeSubstring(_optionsData, 8, 2));

            // A POS license always brings the barcode feature with it, whatever position 0 says.
            if (IsPosLicensed == true && IsBarcodeLicensed == false)
            {
                IsBarcodeLicensed = true;
            }
        }

        /// <summary>
        /// Reads no option string: barcode follows demo status (then POS), POS in use equals POS
        /// licensed, and the PDA count comes from the config database through PdaLimitNum. All
        /// other flags keep their current values.
        /// </summary>
        public void SetLicenseOptions_MDB()
        {
            IsBarcodeLicensed = this.IsDemoUser;
            IsPosLicensed = PosRegYn() || IsDemoUser;
            IsPosUsedYn = IsPosLicensed;
            PdaLicenseNum = PdaLimitNum();

            if (IsPosLicensed == true && IsBarcodeLicensed == false)
            {
                IsBarcodeLicensed = true;
            }
        }

        /// <summary>
        /// Checks each comma-separated MAC in order and stops at the first registered one. Only the
        /// last address is checked with bLastYn true, so settings changes and the expiry message
        /// happen at most once per call. With "A,B", A is tried quietly and only B can clear
        /// UsePosMac or show the notice.
        /// </summary>
        public bool PosRegYn()
        {
            bool bRet = false;
            string[] sAMacAdd = GVar.MyPC.MacAddressList.Split(',');
            int iMaxIndex;

            if (sAMacAdd.Length > 0)
            {
                iMaxIndex = sAMacAdd.Length - 1;

                for (int i = 0; i < sAMacAdd.Length; i++)
                {
                    if (i == iMaxIndex)
                    {
                        bRet = PosRegYn_Det(sAMacAdd[i], true);
                    }
                    else
                    {
                        bRet = PosRegYn_Det(sAMacAdd[i], false);
                    }

                    if (bRet == true)
                    {
                        break;
                    }
                }
            }
            else
            {
                bRet = PosRegYn_Det(GVar.MyPC.MacAddress, true);
            }

            return bRet;
        }

        ///<summary>
        /// PosRegYn 상세
        ///</summary>    
        private bool PosRegYn_Det(string _sMacAddress, bool bLastYn)
        {
            bool bRet = false;
            string sUrl = "http://" + GVar.MWAS_RALNETIA_URL + "/android_login/activation/check_act.php";
            string sMacAddVol = _sMacAddress + MjLib.MyPC.GetDriveSerialNumber("");
            // The posted MAC value is the address with the drive serial appended, and 047 is the
            // POS app code.
            string sPostData = string.Format("&parm_user_mac={0}&parm_app_code={1}", sMacAddVol, "047"); //047 JnPos 인증코드
            string sValue = string.Empty; //체크값.
            string sWebResult = string.Empty;
            sWebResult = NetUtil.GetWebPostResult(sUrl, sPostData, System.Text.Encoding.UTF8, System.Text.Encoding.UTF8);

            // An empty reply is taken as no connection, and the saved UsePosMac setting decides
            // the result.
            if (sWebResult == "")
            {
                if (Properties.Settings.Default.UsePosMac == "1")
                {
                    bRet = true;
                }
                else
                {
                    bRet = false;
                }
                return bRet;
            }

            // The reply is given a leading ';' when it lacks one, before ret is read from it.
            if (sWebResult.Substring(0, 1) != ";")
            {
                sWebResult = ";" + sWebResult;
            }

            sValue = NetUtil.WebResultParseData(sWebResult, "ret");
            // ret 2 means registered, and -1 fails without touching settings. 0, 1 and 3 fail and,
            // on the last address only, reset UsePosMac to "0", with 3 also showing the expiry
            // notice. This method never sets UsePosMac to "1".
            switch (sValue)
            {
                case "-1":
                    return bRet;
                case "0":
                    if (bLastYn == false)
                    {
                        return bRet;
                    }
                    Properties.Settings.Default.UsePosMac = "0";
                    Properties.Settings.Default.Save();
                    return bRet;
                case "1":
                    if (bLastYn == false)
                    {
                        return bRet;
                    }
                    Properties.Settings.Default.UsePosMac = "0";
                    Properties.Settings.Default.Save();
                    return bRet;
                case "2":
                    bRet = true;
                    return bRet;
                case "3":
                    if (bLastYn == false)
                    {
                        return bRet;
                    }
                    MessageBox.Show(Properties.Resources.Str03751 + "\n\n" + Properties.Resources.Str03894
                            + "\n\n" + Properties.Resources.Str03753 + Properties.Resources.Str03752, Properties.Resources.Str01055);
                    Properties.Settings.Default.UsePosMac = "0";
                    Properties.Settings.Default.Save();
                    return bRet;
            }

            // Any ret value not handled above falls back to the saved UsePosMac setting.
            if (Properties.Settings.Default.UsePosMac == "1")
            {
                bRet = true;
            }
            else
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// 옵션라이센스 정보 조회 모듈(등록 엄체크 되므로 주의해서 써야함)
        /// </summary>
        /// <param name="app_code">모듈코드</param>
        /// <param name="_title">옵션 (수리제외 리콜서비스)</param>
        /// <param name="_prevRegisted">SYS -o 구분 데이터(구매여부)</param>
        public bool IsMacOptionReg(string app_code, string _title, bool _prevRegisted)
        {
            bool bRet = false;

            // The primary MAC is tried first. The rest of the list is tried only when it fails,
            // skipping the primary so it is not checked twice.
            bRet = IsMacOptionReg_Det(app_code, _title, _prevRegisted, GVar.MyPC.MacAddress);

            if (!bRet)
            {
                string[] sAMacAdd = GVar.MyPC.MacAddressList.Split(',');
                for (int i = 0; i < sAMacAdd.Length; i++)
                {
                    if (sAMacAdd[i] == GVar.MyPC.MacAddress) continue;

                    bRet = IsMacOptionReg_Det(app_code, _title, _prevRegisted, sAMacAdd[i]);
                    if(bRet == true)
                    {
                        break;
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Sends the same request as PosRegYn_Det but with the caller's app code. Here the ret 3
        /// expiry notice, titled with _title, shows for every address tried, and an empty or
        /// unrecognised reply returns _prevRegisted.
        /// </summary>
        private bool IsMacOptionReg_Det(string app_code, string _title, bool _prevRegisted, string _macAddr)
        {
            string sUrl = "http://" + GVar.MWAS_RALNETIA_URL + "/android_login/activation/check_act.php";
            string sMacAddVol = _macAddr + MjLib.MyPC.GetDriveSerialNumber("");
            string sPostData = string.Format("&parm_user_mac={0}&parm_app_code={1}", sMacAddVol, app_code);

            string sWebResult = NetUtil.GetWebPostResult(sUrl, sPostData, System.Text.Encoding.UTF8, System.Text.Encoding.UTF8, true);
            if (sWebResult == "")
            {
                return _prevRegisted;   // 인터넷이 연결안됬을 경우는 기존 사용 여부로 리턴
            }

            if (sWebResult.Substring(0, 1) != ";")
            {
                sWebResult = ";" + sWebResult;
            }

            string sValue = NetUtil.WebResultParseData(sWebResult, "ret");
            switch (sValue)
            {
                case "0":
                    return false;
                case "1":
                    return false;
                case "-1":
                    return false;
                case "2":
                    return true;
                case "3":   // 인증실패 - 기간만료
                    MessageBox.Show(_title + Properties.Resources.Str03754 + "\n\n"
                        + Properties.Resources.Str03894 + "\n\n"
                        + Properties.Resources.Str03753 + Properties.Resources.Str03752, Properties.Resources.Str01055);
                    return false;
            }
            return _prevRegisted;
        }

        /// <summary>
        /// Returns the raw ret of the registration check, or -2 when no usable reply arrives, and
        /// _endDate comes from the last address tried. -2 from the primary MAC returns at once,
        /// while -1 moves on to the other addresses until one gives 0 or more.
        /// </summary>
        public int GetMacRegistration(string app_code, out DateTime _endDate)
        {
            int nReturn = GetRegistration_Det(app_code, GVar.MyPC.MacAddress, out _endDate);
            if (nReturn == -2)
            {
                return nReturn;     // 인터넷 미연결
            }
            else if (nReturn == -1)
            {
                string[] sAMacAdd = GVar.MyPC.MacAddressList.Split(',');
                for (int i = 0; i < sAMacAdd.Length; i++)
                {
                    if (sAMacAdd[i] == GVar.MyPC.MacAddress)
                        continue;

                    nReturn = GetRegistration_Det(app_code, sAMacAdd[i], out _endDate);
                    if (nReturn >= 0)
                    {
                        break;
                    }
                }
            }

            // When the final result is still -1, AppAssistNet.exe in the program folder is started
            // if present, with "/inst;p=" plus the app code and ";e=" plus the running
            // executable's file name, such as /inst;p=048;e= followed by that name.
            if(nReturn == -1)
            {
                if(File.Exists($@"{AppDomain.CurrentDomain.BaseDirectory}AppAssistNet.exe"))
                {
                    var parmStr = string.Format(@"/inst;p={0};e={1}", app_code, Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName));
                    Process.Start(AppDomain.CurrentDomain.BaseDirectory + @"AppAssistNet.exe", parmStr);
                }
            }
            return nReturn;
        }

        /// <summary>
        /// Returns -2 for an empty reply or a ret that is not an integer, and otherwise ret itself.
        /// _endDate is read from the edate field only when ret is 0 or more; it stays
        /// DateTime.MinValue when ret is negative or edate is missing or unparsable.
        /// </summary>
        private int GetRegistration_Det(string app_code, string _macAddr, out DateTime _endDate)
        {
            _endDate = DateTime.MinValue;
            string sUrl = "http://" + GVar.MWAS_RALNETIA_URL + "/android_login/activation/check_act.php";
            string sMacAddVol = _macAddr + MjLib.MyPC.GetDriveSerialNumber("");
            string sPostData = string.Format("&parm_user_mac={0}&parm_app_code={1}", sMacAddVol, app_code);

            int nReturn;

            string sWebResult = NetUtil.GetWebPostResult(sUrl, sPostData, System.Text.Encoding.UTF8, System.Text.Encoding.UTF8, true);
            if (string.IsNullOrEmpty(sWebResult))
            {
                return -2;      // 인터넷 미연결
            }

            if (sWebResult.Substring(0, 1) != ";")
            {
                sWebResult = ";" + sWebResult;
            }

            if (int.TryParse(NetUtil.WebResultParseData(sWebResult, "ret"), out nReturn) == true)
            {
                if (nReturn >= 0)
                {
                    if (DateTime.TryParse(NetUtil.WebResultParseData(sWebResult, "edate"), out _endDate) == false)
                    {
                        _endDate = DateTime.MinValue;
                    }
                }
            }
            else
            {
                nReturn = -2;
            }

            return nReturn;
        }

        /// <summary>
        /// 스마트폰수첩 라이센스 체크
        /// </summary>
        /// <returns>라이센스수</returns>
        private int PdaLimitNum()
        {
            // Reads the PDA count, its serial check value and its end date from the config
            // database. Both checks below apply only when the count is positive.
            int iRet = int.Parse(GVar.ConfigDB.GetValue("pdaregnum", "0"));
            string sRegsn_chk = GVar.ConfigDB.GetValue("pdaregnumsn", "0");
            string sRegEndDate = GVar.ConfigDB.GetValue("pdareg기한", "");
            DateTime dDate = DateTime.Today;

            if (iRet > 0)
            {
                // The stored serial must equal 3172900 + count × 10^(count+1) written as decimal
                // text; a count of 2 gives 3172900 + 2 × 1000 = 3174900. A mismatch shows
                // Str03895, zeroes the stored count and makes the result 0.
                decimal d창고m = (decimal)System.Math.Pow(10, (iRet + 1));
                decimal sum = 3172900 + (d창고m * iRet);
                if (sum.ToString() != sRegsn_chk)
                {
                    MessageBox.Show(Properties.Resources.Str03895, Properties.Resources.Str01055);
                    GVar.ConfigDB.SetValue("pdaregnum", "0");
                    iRet = 0;
                }
                // A past end date asks the user and, on Yes, clears both the stored count and the
                // date, but the result is 0 for this run either way. Fewer than 5 days left only
                // warns: with 3 days left, Str03897 is shown with the date and the count stays.
                if (sRegEndDate != "")
                {
                    TimeSpan Diff_dates = Convert.ToDateTime(sRegEndDate) - dDate;
                    double nDay = Diff_dates.TotalDays;
                    if (nDay < 0)
                    {
                        if (MsgBox.ShowYesNo(Properties.Resources.Str03699 + "\n\n" + Properties.Resources.Str03756, Properties.Resources.Str03755) == MessageBoxResult.Yes)
                        {
                            GVar.ConfigDB.SetValue("pdaregnum", "0");
                            GVar.ConfigDB.SetValue("pdareg기한", "");
                        }
                        iRet = 0;
                    }
                    else if (nDay < 5)
                    {
                        MessageBox.Show(Properties.Resources.Str03897 + "\n\n" + Properties.Resources.Str03219 + " " + sRegEndDate, Properties.Resources.Str01055);
                    }
                }
            }
            return iRet;
        }

        /// <summary>
        /// 문자열 중 일부분을 추출
        /// </summary>  
        /// <param name="_text">전체 문자열</param>
        /// <param name="_startIndex">시작 위치</param>
        /// <param name="_length">추출 길이</param>
        /// <returns>추출된 문자열</returns>
        private string SafeSubstring(string _text, int _startIndex, int _length)
        {
            // Returns empty instead of throwing when the text is too short. For a 10-character
            // string, start 10 with length 1 needs 11 characters, so the result is empty.
            if (_text.Length < (_startIndex + _length))
            {
                return string.Empty;
            }

            return _text.Substring(_startIndex, _length);
        }

        /// <summary>
        /// Text that is not an integer shows Str03896 with the title and the text, and counts as 0.
        /// A 0 is replaced by _demoUserDefault for demo users unless that default is -1, so PDA
        /// digits "00" give 1 for a demo user.
        /// </summary>
        private int GetLicenseNum(string _title, string _data, int _demoUserDefault = -1)
        {
            int num;
            if (int.TryParse(_data, out num) == false)
            {
                MsgBox.ShowError(string.Format(Properties.Resources.Str03896, _title, _data), "");
                num = 0;
            }

            if (num == 0 && _demoUserDefault != -1 && this.IsDemoUser == true)
            {
                num = _demoUserDefault;
            }

            return num;
        }

        /// <summary>
        /// 데모 사용자이면 true
        /// </summary>
        public bool IsDemoUser { get; set; }
        /// <summary>
        /// 등록자 아이디
        /// </summary>
        public string RegisterID { get; set; }
        /// <summary>
        /// 등록자 이름
        /// </summary>
        public string RegisterName { get; set; }
        /// <summary>
        /// 만료 날짜
        /// </summary>
        public DateTime ExpirationDate { get; set; }
        /// <summary>
        /// 수첩통신 가능 수첩수. (0은 가능한 수첩수 없음, 1이상은 최대 수첩수)
        /// </summary>
        public int PdaLicenseNum { get; set; }
        /// <summary>
        /// 최대 사용자수
        /// </summary>
        public int UserLicenseNum { get; set; }
        /// <summary>
        /// 최대 DB사이즈(MB)
        /// </summary>
        public int MaxDbSize { get; set; }
        /// <summary>
        /// 현재 DB사이즈(MB)
        /// </summary>
        public int CurDbSize { get; set; }
        /// <summary>
        /// 바코드 포스프로그램 적용여부
        /// </summary>
        public bool IsBarcodeLicensed { get; set; }
        /// <summary>
        /// POS 옵션 사용 여부
        /// </summary>
        public bool IsPosLicensed { get; set; }
        /// <summary>
        /// 발신자번호표시(CID) 사용여부
        /// </summary>
        public bool IsCidLicensed { get; set; }
        /// <summary>
        /// 오픈마켓 사용여부
        /// </summary>
        public bool IsOpenMarketLicensed { get; set; }
        /// <summary>
        /// 온라인뱅킹 사용자수. 0:사용불가 -1:무제한
        /// </summary>
        public int OnlineBankLicenseNum { get; set; }
        /// <summary>
        /// 보안팩 사용여부
        /// </summary>
        public bool IsSecurityPackLicensed { get; set; }
        /// <summary>
        /// 스마트오더 사용자수. 0:사용불가 -1:무제한
        /// </summary>
        public int SmartOrderLicenseNum { get; set; }
        /// <summary>
        /// 계좌관리 사용여부
        /// </summary>
        public bool IsAcntLicensed { get; set; }
        /// <summary>
        /// 계좌 DB 구매 여부
        /// </summary>
        public bool IsAcntDbLicensed { get; set; }
        /// <summary>
        /// 등록 DB 서버 IP
        /// </summary>
        public string RegisterDbIp { get; set; }
        /// <summary>
        /// 등록 데이터베이스명
        /// </summary>
        public string RegisterDbName { get; set; }
        /// <summary>
        /// 최대 이미지 사이즈
        /// </summary>
        public int MaxImageSize { get; set; }
        /// <summary>
        /// FTP서버 IP
        /// </summary>
        public string ImageFtpServerIP { get; set; }
        /// <summary>
        /// FTP서버 아이디
        /// </summary>
        public string ImageFtpUserID { get; set; }
        /// <summary>
        /// FTP서버 비밀번호
        /// </summary>
        public string ImageFtpPassword { get; set; }
        /// <summary>
        /// FTP서버 포트
        /// </summary>
        public string ImageFtpPort { get; set; }
        /// <summary>
        /// FTP서버 리모트
        /// </summary>
        public string ImageFtpRemot { get; set; }
        /// <summary>
        /// USB 키 로그인 여부
        /// </summary>
        public bool IsUsbKeyLogin { get; set; }
        /// <summary>
        /// 로그인 비밀번호
        /// </summary>
        public string sLoginPass { get; set; }
        /// <summary>
        /// WELRARIO 대리점 여부
        /// </summary>
        public bool bWelrarioAgencyYn { get; set; }
        /// <summary>
        /// 이미지 서버 아이디
        /// </summary>
        public string RegisterID_Image { get; set; }
        /// <summary>
        /// DB 슬립 감시 시간
        /// </summary>
        public int DbSleepTimeOut { get; set; }
        /// <summary>
        /// POS 사용 여부 (Soft POS License가 있으면 IsPosUsedYn은 true 그렇지 않으면 IsDemoUser )
        /// </summary>
        public bool IsPosUsedYn { get; set; } = false;
        /// <summary>
        /// CMS 자동 이체 여부
        /// </summary>
        public bool IsCmsAutoYn { get; set; }
        /// <summary>
        /// 전용 대리점 여부
        /// </summary>
        public bool bHillsAgencyYn { get; set; } = false;
        /// <summary>
        /// 퀵 오더 라이센스 수
        /// </summary>
        public int QuirkOrderLicenseNum { get; set; }
    }
}

/*
 * Issues electronic tax invoices through a SOAP document service over HTTP, and checks invoice
 * data before they are issued. A session starts with ETAX_V3_Init, which runs several steps in
 * order: it checks the server AppVersion, verifies the member ID and password, and loads the price
 * list. It then loads the business number, certificate number and business ID, and asks the
 * command service for the certificate expiry. These values live in static fields that the
 * validation, publishing and command methods read later, so all of those depend on a successful
 * init first. OPNET_PubLargeEbill_Case writes the request XML to a file, posts it and saves the
 * response, then writes approval numbers back into the rows, may send an SMS, deducts points and
 * records the issuing PC. The MySQL helpers each open their own connection, using credentials
 * decrypted with Crypto.DecryptAES128 and GVar.CRYPT_KEY.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.IO;

using System.Globalization;
using System.Threading;

using MjLib;
using MjLib.DB;
using J3Main.Modules;
using DevExpress.Xpf.Printing;
using MjWpfForms.PhpBridge;
using MjWpfForms.ZipCode;
using System.Xml;
using DevExpress.XtraEditors;
using DevExpress.Xpf.Grid;

namespace J3Main.BaseClasses
{
    public static class ModETax_OpenNet
    {
        #region 클래스변수_Resister_Private-------------------------------------------------------------------

        /// <summary>
        /// Host of the invoice server database. The static constructor picks the test or production
        /// value and may then replace it from the server list. ENDPOINT_URL is derived from this
        /// same host, so both always point at one machine.
        /// </summary>
        public static string EBILL_DB_HOST;
        /// <summary>
        /// EBILL_DB_USER and EBILL_DB_PWD hold encrypted text. Every OpenDB call in this class
        /// decrypts them with Crypto.DecryptAES128 and GVar.CRYPT_KEY. The static constructor
        /// assigns the test or the production pair before any connection is made.
        /// </summary>
        public static string EBILL_DB_USER;
        public static string EBILL_DB_PWD;
        /// <summary>
        /// Encrypted database name for EBILL_DB_HOST, decrypted on every connection in the same way
        /// as the user and password.
        /// </summary>
        public static string EBILL_DB_NAME = "E2756AE07AE5F16F2FE95D578D2CEC60";
        public static string EBILL_OLD_DB_NAME = "13A353AB5118F6181E5EB9C42CDA5083";
        
        /// <summary>
        /// Base of every SOAP endpoint. The static constructor builds it from the final
        /// EBILL_DB_HOST on port 7000, and callers append a service name such as DocumentService or
        /// CommandService.
        /// </summary>
        private static string ENDPOINT_URL;

        /// <summary>
        /// Highest server AppVersion this client accepts. OPNET_Init refuses to start a session
        /// when the server reports a larger number; an equal or lower number is accepted.
        /// </summary>
        private const int ETAX_VERSION = 1;

        /// <summary>
        /// Server date as yyyyMMdd. priv_GetUserInfo sets it at login, and ETAX_Base_Validation and
        /// single-invoice publishing refresh it from m_sToDayTime. ETAX_Detail_Validation and the
        /// point plan checks parse it, so it must be filled before they run.
        /// </summary>
        private static string m_sToDay;
        /// <summary>
        /// Server timestamp as yyyyMMddHHmmss, written only by priv_GetServiceStop when it
        /// succeeds. Callers clear it before that call, so an empty value afterwards means no
        /// server time was obtained. The publish method sends it as the IssueDateTime of the
        /// exchange header.
        /// </summary>
        private static string m_sToDayTime;
        /// <summary>
        /// Logged-in member ID. An empty or null value means there is no session, which makes
        /// OPNET_LogIn show the login window.
        /// </summary>
        private static string m_sUserID;
        /// <summary>
        /// Member password, kept for the PhpBridgeDialog calls that read SMS points and send SMS.
        /// </summary>
        private static string m_sUserPWD;
        /// <summary>
        /// Certificate number read from the pwd column by priv_GetUserInfo. OPNET_Command sends it
        /// as the PassWord element of every command request.
        /// </summary>
        private static string m_sCertifiNo;
        /// <summary>
        /// Certificate expiry as yyyy-MM-dd, set by OPNET_Init from command 09. CheckCertifiDateYn
        /// parses it with Convert.ToDateTime, so it has to be filled before any validation runs.
        /// </summary>
        private static string m_sCertifiDate;

        /// <summary>
        /// Numeric code written unquoted into the APP_CODE column of the PC information row after a
        /// successful issue.
        /// </summary>
        private static string m_sAppcode;

        /// <summary>
        /// Business registration number of the logged-in member. It is part of every SubmitID, and
        /// OPNET_GetEBillPubCode refuses to build a code when the invoice's supplier number differs
        /// from it.
        /// </summary>
        private static string m_sSaUpNo;
        /// <summary>
        /// Business ID from tn_aaaa for the logged-in member. OPNET_GetBillData and
        /// OPNET_GetIsDupBill concatenate it unquoted into their SQL as the supplier filter, so it
        /// must hold a plain number there.
        /// </summary>
        private static string m_nBizID;
        /// <summary>
        /// PC name, IP and MAC are collected by OPNET_Init and written to tn_eaaa_mjdata after each
        /// successful issue.
        /// </summary>
        private static string m_sMyComName;
        private static string m_sMyIP;
        private static string m_sMyMAC;

        /// <summary>
        /// Issue timestamp carried between two consecutive publishes of amended invoices with
        /// correction reason 01. The first publish stores the current server time and the second
        /// reuses it and clears it, so both get the same IssueDateTime. Every other kind of publish
        /// clears it.
        /// </summary>
        private static string m_NowDttm_Temp;
        
        /// <summary>
        /// Replaced as a whole by the Split result in OPNET_Init, so its length follows the
        /// server's price string. Index 0 is used as the points charged per invoice, and index 1 as
        /// the SMS points needed before an SMS is sent.
        /// </summary>
        private static string[] m_sPrice = new string[4];
        /// <summary>
        /// End date of the point plan as yyyy-MM-dd, set outside this class. The fixed sentinel
        /// string compared in ETAX_Base_Validation and in the publish method means no plan, and
        /// then every invoice is charged.
        /// </summary>
        public  static string m_sExprieDate;
        public  static long m_lCurSmsPoint;
        /// <summary>
        /// Total point balance. It is compared with m_sPrice[0] before charging, and after each
        /// issue it is replaced by the balance that UseTotalPointSave returns.
        /// </summary>
        public  static long m_lCurTotalPoint;
        /// <summary>
        /// Running sequence appended to publish codes, cycling from 1 to 99; OPNET_Init resets it
        /// to 0. The time part of the code has only minute resolution, so this counter is what
        /// tells apart codes made within the same minute.
        /// </summary>
        private static long m_nBillPubCodeCnt = 0;
        /// <summary>
        /// Upper bound for m_nBillPubCodeCnt. When the counter reaches it, the next code restarts
        /// at 1, which keeps the sequence within the two digits the padding produces.
        /// </summary>
        private static long m_MaxPubCodeSeq = 99;

        //저장경로
        private static string m_XmlFilePath = System.AppDomain.CurrentDomain.BaseDirectory + "\\전자세금계산서_XML";

        /// <summary>
        /// Encrypted account name and password for the connection used by the SMTP settings
        /// methods. They are decrypted with GVar.CRYPT_KEY in the same way as the other
        /// credentials.
        /// </summary>
        public static string EBILL_SMTP_DB_USER = "72ECA648F5F267F2BDD6B6C8BF0DA56A"; //smtp 사용자 계정 암호화
        public static string EBILL_SMTP_DB_PWD = "C66DF10625547365372EFF6C7CED636F"; //smtp 사용자 패스워드 암호화
        /// <summary>
        /// Encrypted passphrase. Once decrypted, it is passed to MySQL AES_ENCRYPT and AES_DECRYPT
        /// for the mail_user_pass column, so changing it makes stored mail passwords unreadable.
        /// </summary>
        private static string KEY = "92E9868F4159AC740CDF4C24579CB3D4"; //smtp 패스워드 암호화키

        /// <summary>
        /// Default host of the member database used by priv_CheckMemberID. The static constructor
        /// replaces it when the matching server list entry has a non-empty host.
        /// </summary>
        private static string MJ_WEB_DB_HOST = "203.0.113.10";//웹서버 
        /// <summary>
        /// Default host placed in the ReplyTo element of every SOAP header; the SOAP server list
        /// entry overrides it when present.
        /// </summary>
        private static string SOAP_HOST = "203.0.113.11"; //웹서버 

        /// <summary>
        /// Runs once, before the class is first used, and fixes the hosts for the whole process. A
        /// PC setting selects the test or production database host and credentials. Server list
        /// entries then override the hosts when they carry a non-empty value, and only after that
        /// is ENDPOINT_URL built.
        /// </summary>
        static ModETax_OpenNet()
        {
            ServerInfo ServerList = null;

            // The PC setting must be exactly "1" to select the test server; any other value,
            // including the default "0", selects production. The credentials always follow this
            // choice, while the host may still be overridden below.
            if (GVar.ConfigPC.GetValue("기능제한_세금계산서테스트서버사용", "0") == "1")
            {
                ServerList = GVar.ServerData.GetServerByName("전자세금계산서_테스트");

                //서비스테스트 DB
                EBILL_DB_HOST = "203.0.113.12";
                EBILL_DB_USER = "A53D37A6C10A5A4C6C5A0A42503C7451";
                EBILL_DB_PWD = "C6F763C62B2E1DB0AAED5138F5D7B2D3";
            }
            else
            {
                ServerList = GVar.ServerData.GetServerByName("전자세금계산서");

                //운영DB
                EBILL_DB_HOST = "203.0.113.13";
                EBILL_DB_USER = "E87012C10FEC169644888F2FB00B1E5F";
                EBILL_DB_PWD = "C3DBA98636C8BDA7689792014C0D497F";
            }

            // A server list entry wins only if it exists and its host is non-empty; otherwise the
            // hard-coded host stays.
            if (ServerList != null)
            {
                if (!string.IsNullOrEmpty(ServerList.host))
                {
                    EBILL_DB_HOST = ServerList.host;
                }
            }

            // Built after the override, so the SOAP endpoint and the invoice database always share
            // one host.
            ENDPOINT_URL = "http://" + EBILL_DB_HOST + ":7000/axis2/services/";

            // The same override rule applies here to the member database host and, below, to the
            // SOAP reply host.
            ServerList = GVar.ServerData.GetServerByName("telvavo_웹_로그인");

            if (ServerList != null)
            {
                if ( false == string.IsNullOrEmpty(ServerList.host))
                {
                    MJ_WEB_DB_HOST = ServerList.host;
                }
            }
            
            ServerList = GVar.ServerData.GetServerByName("SOAP");

            if (ServerList != null)
            {
                if (false == string.IsNullOrEmpty(ServerList.host))
                {
                    SOAP_HOST = ServerList.host;
                }
            }
        }

        #endregion

        #region 클래스함수--------------------------------------------------------------------------------------

        /*unit*/
        public static bool OPNET_LogIn(Window _win,  bool bReLogin = false)
        {
            // A session is reused only while the login date stored in ConfigDB equals today. A
            // session left open past midnight therefore brings up the login window again. A forced
            // re-login with bReLogin true skips this reuse entirely.
            if (m_sUserID != "" && m_sUserID != null && bReLogin == false)
            {/* 로그인을 체크해서 날짜가 하루단위로 바뀌면 초기화가 되도록 합니다. */
                if (GVar.ConfigDB.GetValue("OPNET로그인일자", "", true) == System.DateTime.Now.ToString("yyyy-MM-dd"))
                {   //로그인한지가 하루가 지나면 다시 로그인을 하도록 한다.
                    return true;//성공
                }
                else
                {
                    // Clearing the ID marks the old session as ended before the window opens.
                    m_sUserID = "";
                }
            }

            if (bReLogin == false)
            {
                // priv_ShowLoginForm blanks the ID and password before showing the window, so a
                // cancelled first login leaves no session behind.
                if (priv_ShowLoginForm(_win) == false)
                {
                    return false;
                }

                // The date is stored only after the window was confirmed, so later calls on the
                // same day return at once.
                GVar.ConfigDB.SetValue("OPNET로그인일자", System.DateTime.Now.ToString("yyyy-MM-dd"));
            }
            else
            {
                // 기존정보 저장
                string temp_member_id = m_sUserID;
                // The current identity is saved first because priv_ShowLoginForm clears the ID and
                // password. If the user cancels, the values are put back so the earlier session
                // keeps working.
                string temp_member_pwd = m_sUserPWD;
                string temp_SaUpNo = m_sSaUpNo;
                string temp_nBizID = m_nBizID;

                string temp_CertifiNo;
                string temp_CertifiDate;

                temp_CertifiNo = m_sCertifiNo;
                temp_CertifiDate = m_sCertifiDate;

                // 로그인창 띄우기
                if (priv_ShowLoginForm(_win) == false)
                {
                    // 기존정보 복원
                    m_sUserID = temp_member_id;
                    m_sUserPWD = temp_member_pwd;
                    m_sSaUpNo = temp_SaUpNo;
                    m_nBizID = temp_nBizID;
                    
                    m_sCertifiNo = temp_CertifiNo;
                    m_sCertifiDate = temp_CertifiDate;

                    return false;
                }
                else
                {
                    // A confirmed re-login also refreshes the stored date, which extends the reuse
                    // to the rest of today.
                    GVar.ConfigDB.SetValue("OPNET로그인일자", System.DateTime.Now.ToString("yyyy-MM-dd"));
                }
            }

            return true;//성공
        }

        /// <summary>
        /// Clears the ID and password, then shows ETaxLoginWindow modally with _win as owner. Only
        /// a false dialog result counts as cancelled; any other result returns true.
        /// </summary>
        private static bool priv_ShowLoginForm(Window _win, bool bReLogin = false)
        {
            ETaxLoginWindow fm;
            bool? bDialogResult;

            m_sUserID = "";
            m_sUserPWD = "";

            fm = new ETaxLoginWindow();
            fm.Owner = _win;
            bDialogResult = fm.ShowDialog();

            if (bDialogResult == false)
            {   //작업취소일때
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Public entry for starting a session. It only forwards to OPNET_Init and returns its
        /// result, and every failure has already shown its own message there.
        /// </summary>
        public static bool ETAX_V3_Init(string sUserID, string sUserPWD, Window _win)
        {
            if (!OPNET_Init(sUserID, sUserPWD, _win))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the session in a fixed order: reset state, check the server version, collect PC
        /// info and verify the member. It then loads prices and user info, and finally queries the
        /// certificate expiry. The order matters because the certificate query sends m_sUserID and
        /// m_sCertifiNo, which the earlier steps set. It returns false after showing a message on
        /// any failure.
        /// </summary>
        private static bool OPNET_Init(string sUserID, string sUserPWD, Window _win)
        {
            // -1 is the value priv_GetEBillVersion returns when the version cannot be read.
            int nVer = -1;

            //초기화
            m_sUserID = "";
            // Every identity field is cleared first, so a failed init never leaves an older
            // session half in place.
            m_sUserPWD = "";
            m_sSaUpNo = "";
            m_nBizID = "";

            m_sCertifiNo = "";
            m_sCertifiDate = "";

            nVer = priv_GetEBillVersion();

            // Only a server version above ETAX_VERSION blocks the session; -1 blocks as unknown.
            if (nVer == -1)
            {
                MessageBox.Show("전자계산서 서비스 버전을 알수 없습니다.", Properties.Resources.Str01055);
                return false;
            }
            else if (nVer > ETAX_VERSION)
            {
                //최신버전으로 로그아웃
                MessageBox.Show("전자계산서 서비스가 업데이트 되었습니다.\n\n최신버전으로 업그레이드 하셔야 사용가능합니다.", Properties.Resources.Str01055);
                return false;
            }
            else
            {
                // 버전이 일치할경우

                // pc정보를 가져온다.
                m_sMyComName = GVar.MyPC.MyComputerName;
                // PC name and MAC come from GVar.MyPC and are kept only for the PC information row
                // written after issuing.
                m_sMyMAC = GVar.MyPC.MacAddress;

                // External Ip를 얻는다. 실패하면 서버에서 확인한 접속주소
                m_sMyIP = MyPC.GetExternalIPAddress();

                // When the external address lookup returns empty, GetPublicIP asks the invoice
                // database which client host it sees for this connection.
                if (m_sMyIP == "" || m_sMyIP == string.Empty)
                {
                    m_sMyIP = GetPublicIP();
                }

                // 아이디를 체크한다.
                if (priv_CheckMemberID(sUserID, sUserPWD) == false)
                {
                    MessageBox.Show(Properties.Resources.Str06722 + "\n확인후 다시 시도하여 주시기 바랍니다.", Properties.Resources.Str01055);
                    return false;
                }

                // The member check ran with the ID as typed, while the session stores it trimmed;
                // the password is stored unchanged.
                m_sUserID = sUserID.Trim();
                m_sUserPWD = sUserPWD;

                // 기준사용료 구하기
                string ret;
                // PhpBridgeDialog.GetPrice returns the prices for service kind 1 as one
                // comma-separated string. For example, "300,20" gives m_sPrice[0] = "300" points
                // per invoice and m_sPrice[1] = "20" points needed for an SMS.
                if (PhpBridgeDialog.GetPrice(_win, m_sUserID, 1, out ret, false) == true)  //1:전자계산서
                {
                    m_sPrice = ret.Split(',');
                }
                else
                {
                    MessageBox.Show("전자계산서 요금정보를 구할 수 없습니다.", Properties.Resources.Str01055);
                    return false;
                }

                //사용자정보 가져오기(사업자번호, 업체번호, 시각)
                if (priv_GetUserInfo(sUserID) == false)
                {
                    return false;
                }

                // 공인인증서 유효기간을 가지고 온다.
                string strRet = string.Empty;

                // Command 09 returns the certificate expiry as yyyyMMdd in the response message.
                // It must run after priv_GetUserInfo, because OPNET_Command sends m_sCertifiNo. An
                // empty result means the command failed or no certificate is registered.
                strRet = OPNET_Command(m_sSaUpNo, "09");

                if (strRet == "" || strRet == string.Empty)
                {
                    MessageBox.Show("공인인증서가 등록되지 않았습니다. 먼저 공인인증서를 등록바랍니다.\n\n사업자번호: " + m_sSaUpNo + "\n\n사업자번호 변경은 아래번호로 문의바랍니다.\n\n" + Properties.Resources.Str04049, Properties.Resources.Str01055);

                    // Clearing the ID ends the session, so the next OPNET_LogIn prompts again.
                    m_sUserID = "";
                    m_sUserPWD = "";

                    return false;
                }


                // Reformats yyyyMMdd as yyyy-MM-dd, the form Convert.ToDateTime and
                // CheckCertifiDateYn parse later. A server value in another format throws here.
                strRet = DateTime.ParseExact(strRet, "yyyyMMdd", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");

                DateTime CertEndDate = Convert.ToDateTime(strRet);

                DateTime a = DateTime.Now;/*현재시각*/

                // Counts the days from now until midnight at the start of the expiry day, as a
                // fraction.
                TimeSpan span = CertEndDate - a;
                double t_span = span.TotalDays;

                // An expiry at or before this moment is refused. Because the expiry parses to
                // midnight, the expiry day itself already counts as expired.
                if (Convert.ToDateTime(strRet) <= DateTime.Now)
                {
                    MessageBox.Show("공인인증서의 유효기간이 지났습니다. 갱신된 공인인증서를 등록바랍니다.\n\n" + Properties.Resources.Str06477 + " " + Convert.ToDateTime(strRet).ToString("yyyy-MM-dd") + "\n\n" + Properties.Resources.Str04049, Properties.Resources.Str01055);

                    m_sUserID = "";
                    m_sUserPWD = "";

                    return false;
                }
                else
                {
                    // Ten days or fewer left only shows a warning and the session still starts.
                    // For example, 9.5 days warns and 10.5 days does not.
                    if (t_span <= 10)
                    {
                        MessageBox.Show("공인인증서의 유효기간이 얼마남지 않았습니다.(만료일자: " + Convert.ToDateTime(strRet).ToString("yyyy-MM-dd") + ")\n\n공인인증서 갱신후 발행바랍니다.\n\n금일 발행한 전자세금계산서가 있다면,\n갱신전에 반드시 수동으로 [국세청 전송]을 하셔야 정상접수가 됩니다.\n\n" + Properties.Resources.Str04049, Properties.Resources.Str01055);
                    }
                    
                    // 공인인증서 만료일자
                    m_sCertifiDate = strRet;

                    // Each new session restarts the publish code sequence, so its first code ends
                    // in 01.
                    m_nBillPubCodeCnt = 0;

                    return true;//성공
                }
            }
        }

        /// <summary>
        /// Reads the service version from data1 of the AppVersion row in mj_config on the invoice
        /// database. It returns -1 when the connection fails or the row is missing, and int.Parse
        /// throws when data1 is not a whole number.
        /// </summary>
        private static int priv_GetEBillVersion()
        {
            string sSql = string.Empty;
            int nVer = -1;

            DataTable dt;

            // DB를 연다
            Database db = new DbMySQL();

            // Each helper opens its own connection, and the name, user and password are decrypted
            // on every call.
            if (db.OpenDB(EBILL_DB_HOST, Crypto.DecryptAES128(ModETax_OpenNet.EBILL_DB_NAME, GVar.CRYPT_KEY), Crypto.DecryptAES128(ModETax_OpenNet.EBILL_DB_USER, GVar.CRYPT_KEY), Crypto.DecryptAES128(ModETax_OpenNet.EBILL_DB_PWD, GVar.CRYPT_KEY), ";allow user variables=true;") == false)
            {
                db.CloseDB(true);
                return nVer;
            }

            //전자계산서 버전을 가지고온다.
            sSql = "SELECT data1 FROM mj_config";
            sSql += "  WHERE cde = 'AppVersion'";

            dt = db.GetDataTable(sSql, true, false);

            if (dt.Rows.Count == 0)
            {
                return nVer;
            }

            // Only the first row is read when several AppVersion rows exist.
            nVer = int.Parse(dt.Rows[0]["data1"].ToString());
            
            db.CloseDB(true);
            
            return nVer;
        }

        /// <summary>
        /// Checks the login against the member table on the separate member database host. Both
        /// values go through priv_EscapeSql before being quoted into the SQL. The result is true
        /// only when the count is above zero; a missing count row or a failed connection gives
        /// false.
        /// </summary>
        private static bool priv_CheckMemberID(string sUserID, string sUserPWD)
        {
            bool bReturn = false;
            string sSql;

            DataTable dt;

            // service DB를 연다
            Database db = new DbMySQL();

            bReturn = false;

            if (db.OpenDB(MJ_WEB_DB_HOST, Crypto.DecryptAES128("723EDE230B7534011758A5E4873A908D", GVar.CRYPT_KEY), Crypto.DecryptAES128("F91D33B6F3B2AF8BF5D7D114FE73118B", GVar.CRYPT_KEY), Crypto.DecryptAES128("936B2B849CFC9AB57B4794CD928B1D0A", GVar.CRYPT_KEY), ";allow user variables=true;") == false)
            {
                db.CloseDB(true);
                return false;
            }

            //회원 아이디와 비밀번호를 확인한다.
            sSql = "SELECT COUNT(*) as Cnt FROM member";
            sSql += " WHERE Mid = '" + priv_EscapeSql(sUserID) + "'";
            sSql += " AND Mpassword = '" + priv_EscapeSql(sUserPWD) + "'";

            dt = db.GetDataTable(sSql, true, false);

            if (dt.Rows.Count == 0)
            {
                return false;
            }

            // COUNT(*) always comes back as one row, so this compare decides the result.
            if (int.Parse(dt.Rows[0]["Cnt"].ToString()) > 0)
            {
                bReturn = true;
            }
            else
            {
                bReturn = false;
            }

            db.CloseDB(true);
            
            return bReturn;
        }

        /// <summary>
        /// Loads the member's certificate number, business number and business ID from members
        /// joined to tn_aaaa, and compares the server clock with the PC clock. The LEFT JOIN keeps
        /// the member row without a tn_aaaa match, in which case BUSNID_ID is empty. It returns
        /// true whenever the row exists and the clocks agree.
        /// </summary>
        private static bool priv_GetUserInfo(string sID)//OPNET
        {
            string sSql = string.Empty;

            DataTable dt;
            DataRow dr;

            DateTime c;

            // service DB를 연다
            Database db = new DbMySQL();

            if (db.OpenDB(EBILL_DB_HOST, Crypto.DecryptAES128(EBILL_DB_NAME, GVar.CRYPT_KEY), Crypto.DecryptAES128(EBILL_DB_USER, GVar.CRYPT_KEY), Crypto.DecryptAES128(EBILL_DB_PWD, GVar.CRYPT_KEY), ";allow user variables=true;") == false)
            {
                db.CloseDB(true);
                return false;
            }

            //아이디와 맞는 OPNET번호를 가지고 온다.
            sSql = "SELECT m.pwd, m.companyNum, now() as sNow, a.BUSNID_ID";
            sSql += " FROM members m";
            sSql += " LEFT JOIN tn_aaaa a ON m.companyNum=a.BUSNID";
            sSql += " WHERE m.userid = '" + priv_EscapeSql(sID) + "'";

            dt = db.GetDataTable(sSql, true, false);

            if (dt.Rows.Count > 0)
            {
                dr = dt.Rows[0];

                //현재시각 체크
                c = Convert.ToDateTime(dr["sNow"].ToString());

                // The PC clock may differ from the server's now() by at most 10 minutes either
                // way. For example, 9 minutes slow passes and 11 minutes fast fails.
                if (Math.Abs((c - System.DateTime.Now).TotalMinutes) > 10)
                {
                    MessageBox.Show("내컴퓨터 시계가 정확하지 않습니다. 날짜와 시간을 정확히 맞춘후 사용바랍니다.(오차 10분 허용)\n\n내컴퓨터 시각: " + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\n서버실제 시각: " + c.ToString("yyyy-MM-dd HH:mm:ss"), "시각확인");
                    db.CloseDB(true);
                    return false;
                }

                // Only a non-empty pwd fills the session fields. Otherwise they keep the blanks
                // OPNET_Init set, yet the method still returns true.
                if (dr["pwd"].ToString() != "")/*인증번호가 존재할 경우*/
                {
                    m_sCertifiNo = dr["pwd"].ToString();
                    m_sSaUpNo = dr["companyNum"].ToString();
                    m_nBizID = dr["BUSNID_ID"].ToString();

                    // m_sToDay takes the server date here, not the PC date.
                    m_sToDay = Convert.ToDateTime(dr["sNow"].ToString()).ToString("yyyyMMdd");
                }
            }
            else
            {
                MessageBox.Show("사용자의 추가정보를 가져오지 못했습니다.\n\n확인하여 주십시오!", Properties.Resources.Str01055);
                db.CloseDB(true);
                return false;
            }
            
            db.CloseDB(true);
            
            return true;
        }

        //전자계산서 서버의 서비스 사용불가 여부를 체크한다.
        private static bool priv_GetServiceStop()
        {
            // Blocks issuing during a configured outage and during the daily maintenance window,
            // both judged by the server clock; on success it stores that clock in m_sToDayTime.
            // data1 of the SvcStop row holds "start~end", and data2 holds the message shown when
            // now falls inside that range.
            string sSql = string.Empty;

            DataTable dt;
            DataRow dr;

            DateTime c;

            string[] sData;

            // service DB를 연다
            Database db = new DbMySQL();

            if (db.OpenDB(EBILL_DB_HOST, Crypto.DecryptAES128(ModETax_OpenNet.EBILL_DB_NAME, GVar.CRYPT_KEY), Crypto.DecryptAES128(ModETax_OpenNet.EBILL_DB_USER, GVar.CRYPT_KEY), Crypto.DecryptAES128(ModETax_OpenNet.EBILL_DB_PWD, GVar.CRYPT_KEY), ";allow user variables=true;") == false)
            {
                db.CloseDB(true);
                return false;
            }

            //서비스 사용시간 체크
            sSql = "SELECT data1, data2, now() as sNow FROM mj_config";
            sSql += "  WHERE cde = 'SvcStop'";

            dt = db.GetDataTable(sSql, true, false);

            if (dt.Rows.Count == 0)
            {
                MessageBox.Show("서버서비스 정보를 가져오지 못했습니다!\n\n잠시후 다시 시작하여 주십시오.", Properties.Resources.Str01055);
                db.CloseDB(true);
                return false;
            }

            dr = dt.Rows[0];
            // Both parts after splitting on '~' must parse as dates, because indexes 0 and 1 are
            // read without a length check.
            sData = dr["data1"].ToString().Split('~');

            //현재시각 체크
            c = Convert.ToDateTime(dr["sNow"]);

            // Both bounds are inclusive, so a server time equal to the start or the end already
            // counts as stopped.
            if (c >= Convert.ToDateTime(sData[0]) && c <= Convert.ToDateTime(sData[1]))
            {
                // 전자계산서 서버가 서비스가 정지상태일때            
                MessageBox.Show(dr["data2"].ToString(), Properties.Resources.Str01055);
                db.CloseDB(true);
                return false;
            }

            //서버 서비스 시간정지
            DateTime nServTimeStart = DateTime.ParseExact("20150101015800", "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            DateTime nServTimeEnd = DateTime.ParseExact("20150101050000", "yyyyMMddHHmmss", CultureInfo.InvariantCulture);

            // Only the TimeOfDay of the two parsed constants is compared, so their date parts do
            // not matter. The window runs from 01:58:00 to 05:00:00 inclusive: 01:57:59 passes and
            // 03:10 is blocked.
            if (c.TimeOfDay >= nServTimeStart.TimeOfDay && c.TimeOfDay <= nServTimeEnd.TimeOfDay)
            {
                MessageBox.Show("매일 새벽 2시부터 5시까지는 서버 정기점검 시간이므로 전자세금계산서 발행이 불가합니다.", Properties.Resources.Str01055);
                db.CloseDB(true);
                return false;
            }

            // Written only on success, which lets callers treat an empty value as a failed server
            // time.
            m_sToDayTime = c.ToString("yyyyMMddHHmmss");

            db.CloseDB(true);
            
            return true;
        }
        
        /// <summary>
        /// 갱신정보 및 포인트 체크
        /// </summary>
        /// <param name="_bPointExprie"></param>
        /// <returns></returns>
        public static bool ETAX_Base_Validation(out bool _bPointExprie)
        {
            // Checks run in order: certificate expiry, service stop with server time, agreement of
            // PC and server date, then the point plan notices. Only the first three can return
            // false; the plan notices never block. _bPointExprie becomes true whenever a plan end
            // date is set, whether or not it has passed.
            _bPointExprie = false;


            if (!CheckCertifiDateYn())
            {
                return false;
            }

            // Cleared so a stale time from an earlier call cannot count as fresh.
            m_sToDayTime = string.Empty;

            //현재시각과 서비스정지 체크
            if (!priv_GetServiceStop())
            {
                return false;
            }

            string nowTime = m_sToDayTime;

            // Only the date part of the server time is compared with the PC date, so a PC clock on
            // the right day but at the wrong hour passes here.
            if (nowTime == string.Empty || nowTime == "")
            {
                MessageBox.Show("서버시각을 구하지 못했습니다. 내컴퓨터 시간으로 발행진행됩니다.");
                nowTime = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                m_sToDayTime = nowTime;
            }
            else
            {
                //내컴퓨터와 서버 시간이 다름
                if (m_sToDayTime.Substring(0, 8) != System.DateTime.Today.ToString("yyyyMMdd"))
                {
                    string wrongComputerTime = DateTime.ParseExact(nowTime, "yyyyMMddHHmmss", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
                    MessageBox.Show("내컴퓨터 일자가 맞지 않습니다. 일자 변경후 다시 시도바랍니다.\n\n내컴퓨터 일자:" + System.DateTime.Today.ToString("yyyy-MM-dd") + "\n실제 일자:" + wrongComputerTime, Properties.Resources.Str01055);
                    return false;
                }
            }

            m_sToDay = m_sToDayTime.Substring(0, 8);

            #region 포인트정액제 종료일자 체크

            // Plan dates are compared as whole days, nDiffDay = today minus end date. For example,
            // 3 gives the expiry-week notice, 10 gives the post-expiry notice, -5 gives the "5
            // days left" notice, and -10 or 40 show nothing.
            if (m_sExprieDate != "1900-01-01")
            {
                _bPointExprie = true;
                int nDiffDay;
                DateTime dtpAdd = DateTime.ParseExact(m_sToDay, "yyyyMMdd", CultureInfo.InvariantCulture);
                DateTime dtp2 = DateTime.ParseExact(m_sExprieDate, "yyyy-MM-dd", CultureInfo.InvariantCulture);

                // Both dates are at midnight, so TotalDays is a whole number and int.Parse of its
                // text succeeds.
                nDiffDay = int.Parse((dtpAdd - dtp2).TotalDays.ToString());

                if (dtpAdd > dtp2)
                {
                    #region 포인트정액제가 만기가 됬을때

                    if (nDiffDay > 7)
                    {
                        #region 포인트정액제 만기 일주일 이후, 하루 1회만 출력
                        if (nDiffDay < 31)
                        {
                            // Each notice appears at most once per day on this PC, because the PC
                            // config stores the server date on which it was last shown.
                            if (m_sToDay != GVar.ConfigPC.GetValue("포인트1년정액_만기메세지", "19000101").ToString())
                            {
                                MessageBox.Show(string.Format(Properties.Resources.Str05234, m_sExprieDate) + "\n\n" + Properties.Resources.Str05260 + "\n\n" + Properties.Resources.Str05261, Properties.Resources.Str01055);
                                GVar.ConfigPC.SetValue("포인트1년정액_만기메세지", m_sToDay);
                            }
                        }
                        #endregion
                    }
                    else if (nDiffDay <= 7)
                    {
                        #region 포인트정액제 만기일
                        if (m_sToDay != GVar.ConfigPC.GetValue("포인트1년정액_만기확인메세지", "19000101").ToString())
                        {
                            MessageBox.Show(string.Format(Properties.Resources.Str05234, m_sExprieDate) + "\n\n" + Properties.Resources.Str05263 + "\n\n" + Properties.Resources.Str05261, Properties.Resources.Str01055);
                            GVar.ConfigPC.SetValue("포인트1년정액_만기확인메세지", m_sToDay);
                            _bPointExprie = true;
                        }
                        #endregion
                    }
                    #endregion
                }
                else
                {
                    if (nDiffDay < 0 && nDiffDay > -8)
                    {
                        #region 포인트정액제가 아직 만기가 되지 않았을때
                        if (m_sToDay != GVar.ConfigPC.GetValue("포인트1년정액_남은만기일수", "19000101").ToString())
                        {
                            MessageBox.Show(string.Format(Properties.Resources.Str05238, m_sExprieDate) + "\n\n" + string.Format(Properties.Resources.Str05239, Math.Abs(nDiffDay).ToString()) + "\n\n" + Properties.Resources.Str05242 + "\n\n" + Properties.Resources.Str05261, Properties.Resources.Str01055);
                            GVar.ConfigPC.SetValue("포인트1년정액_남은만기일수", m_sToDay);
                        }
                        #endregion
                    }
                }
            }
            #endregion

            return true;
        }

        /// <summary>
        /// 선택데이터 유효성 검사
        /// 프로그램필수 항목 체크(미발행 건에 대해서만 체크)
        /// </summary>
        /// <param name="_mDtTable"></param>
        /// <param name="_nMsgRow"></param>
        public static void ETAX_Detail_Validation(DataTable _mDtTable, DataRow _nMsgRow)
        {
            // Batch version of ETAX_V3_Data_Validation. Instead of message boxes, it writes the
            // first error into _nMsgRow["msg"] and returns, and turns questions into codes in
            // _nMsgRow["question"]: 1 for a late previous month, 2 for an older month, 3 when the
            // tax is not below supply. It reads m_sToDay, so ETAX_Base_Validation must have run
            // first.
            String msg = string.Empty;
            String title = string.Empty;


            DataRow mDr;
            // The first row carries the invoice header. Every row of _mDtTable is one line item of
            // the same invoice and repeats the header columns.
            mDr = _mDtTable.Rows[0];

            DateTime nToday = DateTime.Today;
            DateTime nWriteDate = DateTime.Today;
            string sWriteData;

            // Deal date checks run only when this PC setting is above 0; the default is 1, and 0
            // switches them off.
            int rdo = int.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_거래일자rdo", "1"));

            // writedate may arrive as a DateTime or as a yyyyMMdd string, and the type name
            // decides how it is read. Either way sWriteData ends up as yyyyMMdd.
            if (mDr["writedate"].GetType().Name == nToday.GetType().Name)
            {
                nWriteDate = Convert.ToDateTime(mDr["writedate"].ToString());
                sWriteData = Convert.ToDateTime(mDr["writedate"].ToString()).ToString("yyyyMMdd");
            }
            else
            {
                nWriteDate = DateTime.ParseExact(mDr["writedate"].ToString(), "yyyyMMdd", CultureInfo.InvariantCulture);
                sWriteData = mDr["writedate"].ToString();
            }

            //금일날짜 체크
            DateTime nToday2 = DateTime.ParseExact(m_sToDay, "yyyyMMdd", CultureInfo.InvariantCulture);
            // The future-date check uses the server date from m_sToDay, not the PC clock.
            DateTime nWriteDate2 = DateTime.ParseExact(sWriteData, "yyyyMMdd", CultureInfo.InvariantCulture);

            if (nWriteDate2 > nToday2)
            {
                msg = "미래일자로 발행은 불가능합니다.작성일자를 확인바랍니다.[작성일자:" + nToday2.ToString("yyyy-MM-dd") + "]";
                _nMsgRow["msg"] = msg;
                return;
            }
            else
            {
                //작성일자와 내역거래일자 / 년월 체크            
                if (sWriteData.Substring(0, 6) != m_sToDay.Substring(0, 6))
                {   //년월이 맞지 않을때
                
                    // With today on day 15 and a write date in the previous month, the row gets
                    // question 1. On day 8 it gets no code. A write date two or more months back
                    // gets question 2.
                    if (nWriteDate2.ToString("yyyyMM") == nToday2.AddMonths(-1).ToString("yyyyMM"))
                    {
                        //당월분이 아닌경우...
                        if (nToday2.Day > 10)
                        {//금일날짜가 10일을 지났으면 질문 표시를 합니다.

                            // 정기분개별발행 탭에서는 물음창을 안띄우고 리스트에 질문 표시(question == 1)로 대치
                            _nMsgRow["question"] = 1;
                        }
                    }
                    else
                    {
                        // 정기분개별발행 탭에서는 물음창을 안띄우고 리스트에 질문 표시(question == 2)로 대치
                        _nMsgRow["question"] = 2;
                    }
                }
            }

            #region 공급자 체크
            //공급자 체크 실패
            if (mDr["o_comp_sn"].ToString() == "")
            {
                msg = "공급자의 사업자 등록번호가 입력되지 않았습니다.";
                _nMsgRow["msg"] = msg;
                return;
            }

            // The supplier number is checked with false as the second argument of IsValidSaUpNumb,
            // while the buyer check below uses the one-argument form.
            if (!DataVerify.IsValidSaUpNumb(mDr["o_comp_sn"].ToString(), false))
            {
                msg = string.Format(Properties.Resources.Str06064, mDr["o_comp_sn"].ToString()) + "\n\n" + Properties.Resources.Str06059;
                _nMsgRow["msg"] = msg;
                return;
            }

            // The sub-workplace number is optional, but when present it must be exactly 4
            // characters that GMod.IsValidateNumber accepts.
            if (mDr["o_sub_comp_sn"].ToString() != "")
            {
                if (!GMod.IsValidateNumber(mDr["o_sub_comp_sn"].ToString()) || mDr["o_sub_comp_sn"].ToString().Length != 4)
                {
                    msg = "공급자 종사업장번호 형식이 잘못되었습니다. 숫자4자리만 허용됩니다.\n[종사업장번호: " + mDr["o_sub_comp_sn"].ToString() + "]";
                    _nMsgRow["msg"] = msg;
                    return;
                }
            }
            // Limits are counted by StringUtil.GetKoreanLength after the bracket and ampersand
            // replacements inside IsValidateText_Mutil. An empty value always passes, so these
            // calls only bound the length.
            if (!IsValidateText_Mutil(mDr["o_comp_name"].ToString(), "공급자 상호", 70, out msg))
            {
                _nMsgRow["msg"] = msg;
                return;
            }
            if (!IsValidateText_Mutil(mDr["o_ceo_name"].ToString(), "공급자 대표자명", 30, out msg))
            {
                _nMsgRow["msg"] = msg;
                return;
            }
            if (!IsValidateText_Mutil(mDr["o_addr"].ToString(), "공급자 주소", 150, out msg))
            {
                _nMsgRow["msg"] = msg;
                return;
            }
            if (!IsValidateText_Mutil(mDr["o_biz_status"].ToString(), "공급자 업태", 80, out msg))
            {
                _nMsgRow["msg"] = msg;
                return;
            }
            if (!IsValidateText_Mutil(mDr["o_biz_item"].ToString(), "공급자 업종", 80, out msg))
            {
                _nMsgRow["msg"] = msg;
                return;
            }
            if (!IsValidateText_Mutil(mDr["o_tax_charge_name"].ToString(), "공급자 담당자명", 30, out msg))
            {
                _nMsgRow["msg"] = msg;
                return;
            }
            if (!IsValidateText_Mutil(mDr["o_tax_charge_hpno"].ToString(), "공급자 전화번호", 20, out msg))
            {
                _nMsgRow["msg"] = msg;
                return;
            }
            // The email is optional. When present, its format is checked first and then its
            // 50-character limit.
            if (mDr["o_tax_charge_email"].ToString() != "")
            {
                if (DataVerify.IsValidEmail(mDr["o_tax_charge_email"].ToString()) == false)
                {
                    msg = "공급자 이메일이 형식에 맞지 않습니다.\n[입력된 e메일: " + mDr["o_tax_charge_email"].ToString() + "]";
                    _nMsgRow["msg"] = msg;
                    return;
                }
                if (!IsValidateText_Mutil(mDr["o_tax_charge_email"].ToString(), "공급자 e메일", 50, out msg))
                {
                    _nMsgRow["msg"] = msg;
                    return;
                }
            }
            #endregion
            #region 공급받는자 체크
            //공급받는자 체크 실패            
            if (mDr["c_comp_sn"].ToString() == "")
            {
                msg = "공급받는자의 사업자 등록번호가 입력되지 않았습니다.";
                _nMsgRow["msg"] = msg;
                return;
            }

            bool bRetCheck = true;

            // The buyer ID length picks the rule: 10 characters are checked as a business number,
            // 13 as a resident number, and any other length is refused with resource message
            // Str06067.
            switch (mDr["c_comp_sn"].ToString().Length)
            {
                case 10:
                    if (DataVerify.IsValidSaUpNumb(mDr["c_comp_sn"].ToString()) == false)
                    {
                        msg = "공급받는자의 사업자등록번호(" + mDr["c_comp_sn"].ToString() + ")가 올바른 형식이 아니기 때문에\n전자계산서를 발행 할 수 없습니다.\n먼저 [기초등록-거래처등록관리]에서 사업자등록번호를 입력 후 다시 시도바랍니다.";
                        bRetCheck = false;
                    }
                    break;
                case 13:
                    if (DataVerify.IsValidJuMinNumb(mDr["c_comp_sn"].ToString()) == false)
                    {
                        msg = "공급받는자의 주민등록번호(" + mDr["c_comp_sn"].ToString() + ")가 올바른 형식이 아니기 때문에\n 전자계산서를 발행 할 수 없습니다.\n 먼저 [기초등록-거래처등록관리]에서 주민등록번호를 입력 후 다시 시도바랍니다.";
                        bRetCheck = false;
                    }
                    break;
                default:
                    msg = string.Format(Properties.Resources.Str06067, mDr["c_comp_sn"].ToString());
                    bRetCheck = false;
                    break;
            }

            if (bRetCheck == false)
            {
                _nMsgRow["msg"] = msg;
                return;
            }

            // The closure check runs only when the DB config value is the text of true.ToString().
            // Each invoice first sleeps 500 ms, which adds half a second per row in a batch. The
            // API is asked only when the number without hyphens has at most 10 characters, so
            // resident numbers skip it.
            if (GVar.ConfigDB.GetValue("전자세금계산서_폐업자유무확인", false.ToString(), true) == true.ToString())
            {
                System.Threading.Thread.Sleep(500);

                msg = string.Empty;

                // 국세청 서버 오류(HTTP 400)인 경우 계속 진행 여부를 확인한다.
                if (mDr["c_comp_sn"].ToString().Replace("-", "").Length <= 10 && GetCrnRequest.CheckCrnYn_API(mDr["c_comp_sn"].ToString(), out msg) == false)
                {
                    // A failure text containing "400" is treated as a tax office server error, and
                    // the user may go on. Going on also sets GetCrnRequest.m_bCheckCrnYn to false.
                    // Any other failure text becomes the row's message.
                    if (msg.Contains("400") == true)
                    {
                        if (MessageBox.Show("국세청 서버문제로 폐업유무 확인이 실패하였습니다. 계속 진행하시겠습니까?", "폐업유무 확인 실패", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                        {
                            msg = "공급받는자(" + mDr["c_comp_sn"].ToString() + ") 사업장상태: " + msg;
                            _nMsgRow["msg"] = msg;
                            return;
                        }
                        else
                        {
                            GetCrnRequest.m_bCheckCrnYn = false;
                        }
                    }
                    else
                    {
                        msg = "공급받는자(" + mDr["c_comp_sn"].ToString() + ") 사업장상태: " + msg;
                        _nMsgRow["msg"] = msg;
                        return;
                    }
                }
            }
            /////////////////////////////////////////////////////////////////////////////
            if (mDr["c_sub_comp"].ToString() != "")
            {
                if (!GMod.IsValidateNumber(mDr["c_sub_comp"].ToString()) || mDr["c_sub_comp"].ToString().Length != 4)
                {
                    msg = "공급받는자 종사업장번호 형식이 잘못되었습니다. 숫자4자리만 허용됩니다.\n[종사업장번호: " + mDr["c_sub_comp"].ToString() + "]";
                    _nMsgRow["msg"] = msg;
                    return;
                }
            }
            if (!IsValidateText_Mutil(mDr["c_comp_name"].ToString(), "공급받는자 상호", 70, out msg))
            {
                _nMsgRow["msg"] = msg;
                return;
            }
            if (!IsValidateText_Mutil(mDr["c_ceo_name"].ToString(), "공급받는자 대표자명", 30, out msg))
            {
                _nMsgRow["msg"] = msg;
                return;
            }
            if (!IsValidateText_Mutil(mDr["c_addr"].ToString(), "공급받는자 주소", 150, out msg))
            {
                _nMsgRow["msg"] = msg;
                return;
            }
            if (!IsValidateText_Mutil(mDr["c_biz_status"].ToString(), "공급받는자 업태", 80, out msg))
            {
                _nMsgRow["msg"] = msg;
                return;
            }
            if (!IsValidateText_Mutil(mDr["c_biz_item"].ToString(), "공급받는자 업종", 80, out msg))
            {
                _nMsgRow["msg"] = msg;
                return;
            }
            if (!IsValidateText_Mutil(mDr["c_tax_charge_name"].ToString(), "공급받는자 주담당자명", 30, out msg))
            {
                _nMsgRow["msg"] = msg;
                return;
            }
            if (!IsValidateText_Mutil(mDr["c_tax_charge_hpno"].ToString(), "공급받는자 주담당 전화번호", 20, out msg))
            {
                _nMsgRow["msg"] = msg;
                return;
            }
            if (!IsValidateText_Mutil(mDr["c_tax_charge_name2"].ToString(), "공급받는자 부담당자명", 30, out msg))
            {
                _nMsgRow["msg"] = msg;
                return;
            }
            if (!IsValidateText_Mutil(mDr["c_tax_charge_hpno2"].ToString(), "공급받는자 부담당 전화번호", 20, out msg))
            {
                _nMsgRow["msg"] = msg;
                return;
            }
            if (mDr["c_tax_charge_email"].ToString() != "")
            {
                if (DataVerify.IsValidEmail(mDr["c_tax_charge_email"].ToString()) == false)
                {
                    msg = "공급받는자의 주담당 이메일이 형식에 맞지 않습니다.\n[입력된 e메일: " + mDr["c_tax_charge_email"].ToString() + "]";
                    _nMsgRow["msg"] = msg;
                    return;
                }
                if (!IsValidateText_Mutil(mDr["c_tax_charge_email"].ToString(), "공급자받는자 주담당 e메일", 50, out msg))
                {
                    _nMsgRow["msg"] = msg;
                    return;
                }
            }
            if (mDr["c_tax_charge_email2"].ToString() != "")
            {
                if (DataVerify.IsValidEmail(mDr["c_tax_charge_email2"].ToString()) == false)
                {
                    msg = "공급받는자의 부담당 이메일이 형식에 맞지 않습니다.\n[입력된 e메일: " + mDr["c_tax_charge_email2"].ToString() + "]";
                    _nMsgRow["msg"] = msg;
                    return;
                }
                if (!IsValidateText_Mutil(mDr["c_tax_charge_email2"].ToString(), "공급자받는자 부담당 e메일", 50, out msg))
                {
                    _nMsgRow["msg"] = msg;
                    return;
                }
            }

            #endregion

            #region 합계 체크
            double dSupAmt = double.Parse(mDr["sup_amt_sum"].ToString());
            double dVat = double.Parse(mDr["vat_sum"].ToString());

            // A zero total is allowed only for correction reason 01. For example, supply 1000 with
            // tax -1000 also sums to zero and fails here before the sign check runs.
            if (dSupAmt + dVat == 0 && mDr["changereason"].ToString() != "01")
            {
                msg = "공급가액, 세액이 모두 0원입니다.\n[수정세금계산서 [기재사항 착오 정정]만 0원 발행 가능]";
                _nMsgRow["msg"] = msg;
                return;
            }

            // Signs are compared only when tax is non-zero. For example, -1000 with -100 passes,
            // and -1000 with 100 fails.
            if (dVat != 0 && Math.Sign(dSupAmt) != Math.Sign(dVat))
            {
                msg = "공급가액과 부가세의 부호가 다릅니다.";
                _nMsgRow["msg"] = msg;
                return;
            }

            if (dVat != 0)
            {
                // Per the inline notes, types 0102 and 0202 are tax-free and 0301 and 0401
                // zero-rated, so any non-zero tax on them is an error.
                if (mDr["tax_type"].ToString() == "0102" ||/*일반 - 면세*/
                    mDr["tax_type"].ToString() == "0202" ||/*수정 - 면세*/
                    mDr["tax_type"].ToString() == "0301" ||/*일반 - 영세*/
                    mDr["tax_type"].ToString() == "0401")/*수정 - 영세*/
                {
                    msg = "면세계산서 또는 영세율 자료에 부가세가 입력되어 있습니다.";
                    _nMsgRow["msg"] = msg;
                    return;
                }
            }

            // Amounts must be whole numbers. For example, 1000.5 rounds to 1000, differs from
            // itself and fails.
            if (dSupAmt != Math.Round(dSupAmt))
            {
                msg = "공급가액에 소수점이 포함되어 있습니다.";
                _nMsgRow["msg"] = msg;
                return;
            }

            if (dVat != Math.Round(dVat))
            {
                msg = "부가세에 소수점이 포함되어 있습니다.";
                _nMsgRow["msg"] = msg;
                return;
            }

            // Tax equal to or above supply in absolute value is flagged, not refused. For example,
            // supply 100 with tax 100 sets question 3.
            if (dVat != 0 && Math.Abs(dSupAmt) <= Math.Abs(dVat))
            {
                // 정기분개별발행 탭에서는 물음창을 안띄우고 리스트에 질문 표시(question == 3)로 대치

                _nMsgRow["question"] = 3;
            }
            #endregion
            #region 내역합계 체크
            double dDetailSumAmt = 0;
            double dDetailSumVat = 0;

            string sDealDate;

            for (int i = 0; i < _mDtTable.Rows.Count; i++)
            {
                DataRow dr = _mDtTable.Rows[i];

                #region 필수항목 체크
                //품목 체크 실패
                if (GVar.Db.DbUser.Equals("dbuser01") || GVar.Db.DbUser.Equals("dbuser02") || GVar.Db.DbUser.Equals("dbuser03"))
                {
                    if (GMod.GetUserConfig("SaleTaxManageUC", 1).GetValue("chkIgnorePname", false.ToString()) == false.ToString())
                    {
                        if (!IsValidateText_Mutil(dr["pname"].ToString(), Properties.Resources.Str00086, 100, out msg))
                        {
                            _nMsgRow["msg"] = msg;
                            return;
                        }
                    }
                }
                else
                {
                    if (!IsValidateText_Mutil(dr["pname"].ToString(), Properties.Resources.Str00086, 100, out msg))
                    {
                        _nMsgRow["msg"] = msg;
                        return;
                    }
                }

                if (!IsValidateText_Mutil(dr["unit"].ToString(), Properties.Resources.Str00083, 60, out msg))
                {
                    _nMsgRow["msg"] = msg;
                    return;
                }
                if (!IsValidateText_Mutil(dr["remarks_d"].ToString(), Properties.Resources.Str00106, 100, out msg))
                {
                    _nMsgRow["msg"] = msg;
                    return;
                }
                dDetailSumAmt = double.Parse(dr["sup_amt"].ToString());
                dDetailSumVat = double.Parse(dr["vat"].ToString());

                // The deal date comes from the header row mDr and is the same value for every
                // line.
                if (mDr["dealdate"].GetType().Name == nToday.GetType().Name)
                {
                    sDealDate = Convert.ToDateTime(mDr["dealdate"].ToString()).ToString("yyyyMMdd");
                }
                else
                {
                    sDealDate = mDr["dealdate"].ToString();
                }

                if (rdo > 0)
                {
                    // With the check on, the deal date must have 8 characters. Unless the reason
                    // is 01, it must also share its yyyyMM with the write date.
                    if (sDealDate.Length != 8)
                    {
                        msg = dr["seq"].ToString() + "번째 줄의 거래일자가 잘못된 형식입니다.";
                        _nMsgRow["msg"] = msg;
                        return;
                    }

                    if (mDr["changereason"].ToString() != "01" && sWriteData.Substring(0, 6) != sDealDate.Substring(0, 6))
                    {// 기재사항착오정정이 아니고 거래일자가 동일월이 아닐때
                        msg = dr["seq"].ToString() + "번째 줄의 거래일자와 작성일자가 동일월이 아닙니다.";
                        _nMsgRow["msg"] = msg;
                        return;
                    }
                }

                if (dDetailSumVat != 0 && Math.Sign(dDetailSumAmt) != Math.Sign(dDetailSumVat))
                {
                    msg = dr["seq"].ToString() + "번째 상품의 공급가액과 부가세의 부호가 다릅니다.";
                    _nMsgRow["msg"] = msg;
                    return;
                }

                if (dDetailSumAmt != Math.Round(dDetailSumAmt))
                {
                    msg = dr["seq"].ToString() + "번째 상품의 공급가액에 소수점이 포함되어 있습니다.";
                    _nMsgRow["msg"] = msg;
                    return;
                }

                if (dDetailSumVat != Math.Round(dDetailSumVat))
                {
                    msg = dr["seq"].ToString() + "번째 상품의 부가세에 소수점이 포함되어 있습니다.";
                    _nMsgRow["msg"] = msg;
                    return;
                }

                if (dDetailSumVat != 0)
                {
                    if (mDr["tax_type"].ToString() == "0102" ||/*일반 - 면세*/
                        mDr["tax_type"].ToString() == "0202" ||/*수정 - 면세*/
                        mDr["tax_type"].ToString() == "0301" ||/*일반 - 영세*/
                        mDr["tax_type"].ToString() == "0401")/*수정 - 영세*/
                    {
                        msg = "면세계산서 또는 영세율 자료(" + dr["seq"].ToString() + "번째 상품)에\n부가세가 입력되어 있습니다.";
                        _nMsgRow["msg"] = msg;
                        return;
                    }
                }
                #endregion
                #region 합계체크

                // The inner loop sums every line on each pass of the outer loop, so the totals are
                // the same each time. For example, lines of 1000/100 and 2000/200 give 3000/300,
                // which must equal sup_amt_sum and vat_sum exactly as doubles.
                double dDetailSumPAmt = 0;
                double dDetailSumPVat = 0;

                for (int p = 0; p < _mDtTable.Rows.Count; p++)
                {
                    DataRow s_dr = _mDtTable.Rows[p];

                    dDetailSumPAmt = dDetailSumPAmt + double.Parse(s_dr["sup_amt"].ToString());
                    dDetailSumPVat = dDetailSumPVat + double.Parse(s_dr["vat"].ToString());
                }

                if (double.Parse(mDr["sup_amt_sum"].ToString()) != dDetailSumPAmt)
                {
                    msg = "내역의 공급가액 합산과 [합계란의 공급가액]이 일치하지 않습니다.";
                    _nMsgRow["msg"] = msg;
                    return;
                }

                if (double.Parse(mDr["vat_sum"].ToString()) != dDetailSumPVat)
                {
                    msg = "내역의 세액 합산과 [합계란의 세액]이 일치하지 않습니다.";
                    _nMsgRow["msg"] = msg;
                    return;
                }
                #endregion
            }
            #endregion

            // Set only when no check returned early, so pubyn 1 marks a row that passed every
            // check; question codes may still be set.
            _nMsgRow["pubyn"] = 1;

        }


        /// <summary>
        /// 전자계산서 발행(Product)
        /// </summary>
        /// <param name="_mDtTable"></param>
        /// <param name="_win"></param>
        /// <param name="_bMutilYn"></param>
        /// <returns></returns>
        public static bool OPNET_PubLargeEbill_Case(DataTable _mDtTable, Window _win, bool _bMutilYn = false)
        {
            // Issues one invoice whose header is the first row and whose line items are all rows
            // of _mDtTable. In single mode (_bMutilYn false) it validates and asks questions. In
            // batch mode it skips both and relies on ETAX_Detail_Validation having run. After a
            // confirmed response it fills pubcode and sappvno in every row, may send an SMS,
            // deducts points and logs the PC.
            string sErrMsg = string.Empty;
            string sQuery = string.Empty;
            string xmlPath = string.Empty;

            string pubCode = string.Empty;

            string sJoinFilePath = string.Empty;

            bool msg = false;

            long ret;
            double dUsePoint;

            bool bFreeYn;

            int iTotalCnt;

            // A value of 0 leaves the purchase date elements of the line items empty.
            int rdo = int.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_거래일자rdo", "1"));

            //조회에 대한 유효성 체크를 해줍니다.
            if (_bMutilYn == false)
            {
                // ETAX_V3_Data_Validation also checks the certificate expiry before anything is
                // sent.
                if (ETAX_V3_Data_Validation(_mDtTable) == false)
                {
                    return false;
                }
            }

            iTotalCnt = _mDtTable.Rows.Count;

            DataRow dr = _mDtTable.Rows[0];

            // midx goes into the request and response file names, so files of different invoices
            // written in the same second do not collide.
            sJoinFilePath = dr["midx"].ToString();/*전자세금계산서 파일명 중복방지*/
            // Cleared so only a server time fetched by this call can be used as the issue time.
            m_sToDayTime = string.Empty;

            //서비스 사용불가 체크.
            //현재시각 체크를 위해서 추가
            if (!priv_GetServiceStop())
            {
                // priv_GetServiceStop blocks outages and maintenance in batch mode too, and it is
                // the only source of the server time.
                return false;
            }

            string sNowDate = m_sToDayTime;

            if (_bMutilYn == false)
            {
                if (sNowDate == string.Empty || sNowDate == "")
                {
                    MessageBox.Show("서버시각을 구하지 못했습니다. 내컴퓨터 시간으로 발행진행됩니다.");
                    sNowDate = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                }
                else
                {
                    //내컴퓨터와 서버 시간이 다름
                    if (m_sToDayTime.Substring(0, 8) != System.DateTime.Today.ToString("yyyyMMdd"))
                    {
                        string wrongComputerTime = DateTime.ParseExact(sNowDate, "yyyyMMddHHmmss", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
                        MessageBox.Show("내컴퓨터 일자가 맞지 않습니다. 일자 변경후 다시 시도바랍니다.\n\n내컴퓨터 일자:" + System.DateTime.Today.ToString("yyyy-MM-dd") + "\n실제 일자:" + wrongComputerTime, Properties.Resources.Str01055);
                        return false;
                    }
                }

                // Single mode refreshes m_sToDay from the server here. Batch mode keeps the value
                // set earlier by ETAX_Base_Validation.
                m_sToDay = m_sToDayTime.Substring(0, 8);

                //한달전 자료 발행시 메시지 출력
                string sWriteData = dr["writedate"].ToString();

                // Here writedate must be a yyyyMMdd string, while the validation methods also
                // accept a DateTime.
                DateTime nToday = DateTime.ParseExact(m_sToDay, "yyyyMMdd", CultureInfo.InvariantCulture);
                DateTime nWriteDate = DateTime.ParseExact(sWriteData, "yyyyMMdd", CultureInfo.InvariantCulture);

                #region 작성일자 오류 체크
                if (nWriteDate > nToday)
                {
                    MessageBox.Show("미래일자로 발행은 불가능합니다.\n\n작성일자를 확인바랍니다.(작성일자:" + nToday.ToString("yyyy-MM-dd") + ")", Properties.Resources.Str01055);
                    return false;
                }
                else
                {
                    //작성일자와 금일 / 년월 체크            
                    if (sWriteData.Substring(0, 6) != m_sToDay.Substring(0, 6))
                    {   //년월이 맞지 않을때
                        // A write date in the previous month asks only after day 10 of the current
                        // month. An earlier month always asks, with the older-date warning.
                        // Answering No cancels the issue.
                        if (nWriteDate.ToString("yyyyMM") == nToday.AddMonths(-1).ToString("yyyyMM"))
                        {//당월분이 아닌경우...
                            if (nToday.Day > 10)
                            {//금일날짜가 10일을 지났으면 한가지 메세지를 출력합니다.
                                if (MessageBoxResult.No == MessageBox.Show("발행일자가 익월 10일을 경과했기 때문에 가산세 대상이 될 수도 있습니다.(10일이 휴일일 경우 다음날까지)\n\n"
                                                                            + "작성일자: " + nWriteDate.ToString("yyyy-MM-dd") + "\n\n그래도, 발행하시겠습니까?", Properties.Resources.Str06035, MessageBoxButton.YesNo, MessageBoxImage.Question))
                                {
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            if (MessageBoxResult.No == MessageBox.Show("작성일자가 2달이상 경과했기 때문에 가산세 대상이거나 접수가 불가능할수 있습니다.\n\n"
                                                                        + "작성일자: " + nWriteDate.ToString("yyyy-MM-dd") + "\n\n※년도를 잘못기입한 경우일수도 있으니 확인바랍니다.\n\n그래도, 발행하시겠습니까?", "작성일자 오류 발견", MessageBoxButton.YesNo, MessageBoxImage.Question))
                            {
                                return false;
                            }
                        }
                    }
                }
                #endregion
            }
            else
            {
                if (sNowDate == string.Empty || sNowDate == "")
                {
                    sNowDate = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                }
            }

            // An apptaxcode ending in "T" requests an SMS to the buyer. OPNET_GetBillData sets
            // "F", so reloaded invoices send none.
            if (dr["apptaxcode"].ToString().Substring(dr["apptaxcode"].ToString().Length - 1, 1) == "T")
            {
                //문자 발송 대상
                bFreeYn = true;
            }
            else
            {
                bFreeYn = false;
            }

            //sms포인트 개수를 가져옵니다.
            if (bFreeYn == true)
            {
                // The SMS point balance must reach m_sPrice[1]. In single mode a failed lookup
                // cancels the issue. In batch mode, or on a low balance, the invoice is issued
                // without SMS.
                if (PhpBridgeDialog.GetSmsPoint(_win, m_sUserID, m_sUserPWD, out ret, false) == false)
                {
                    if (_bMutilYn == false)
                    {
                        MessageBox.Show("SMS포인트 정보를 가져오지 못했습니다\n\n" + Properties.Resources.Str06031, Properties.Resources.Str01055);
                        return false;
                    }
                    else
                    {
                        bFreeYn = false;
                    }
                }
                else if (ret < long.Parse(m_sPrice[1]))
                {
                    if (_bMutilYn == false)
                    {
                        MessageBox.Show("SMS포인트가 부족하여 SMS전송은 되지 않습니다\n\n" + "잔여 포인트: " + ret.ToString() + "\n\n필요 포인트: " + m_sPrice[1], Properties.Resources.Str01055);
                        bFreeYn = false;
                    }
                    else
                    {
                        bFreeYn = false;
                    }
                }
            }

            // msg true means no deduction, and dUsePoint is what UseTotalPointSave takes. Without
            // a plan, m_sPrice[0] is charged. While a plan runs (end date today or later), nothing
            // is charged. Days 1 to 7 after the end are free in single mode but charged in batch
            // mode, and from day 8 on every issue is charged.
            msg = false;
            dUsePoint = double.Parse(m_sPrice[0]);

            if (m_sExprieDate != "1900-01-01")
            {
                int nDiffDay;
                DateTime dtpAdd = DateTime.ParseExact(m_sToDay, "yyyyMMdd", CultureInfo.InvariantCulture);
                DateTime dtp2 = DateTime.ParseExact(m_sExprieDate, "yyyy-MM-dd", CultureInfo.InvariantCulture);

                nDiffDay = int.Parse((dtpAdd - dtp2).TotalDays.ToString());

                if (dtpAdd > dtp2)
                {
                    #region 포인트정액제가 만기가 됬을때

                    if (nDiffDay > 7)
                    {
                        #region 포인트정액제 만기 일주일 이후, 하루 1회만 출력                        
                        if (_bMutilYn == false)
                        {
                            if (nDiffDay < 31)
                            {
                                if (m_sToDay != GVar.ConfigPC.GetValue("포인트1년정액_만기메세지", "19000101").ToString())
                                {
                                    MessageBox.Show(string.Format(Properties.Resources.Str05234, m_sExprieDate) + "\n\n" + Properties.Resources.Str05260 + "\n\n" + Properties.Resources.Str05261, Properties.Resources.Str01055);
                                    GVar.ConfigPC.SetValue("포인트1년정액_만기메세지", m_sToDay);
                                }
                            }
                        }
                        msg = false;//포인트 차감
                        dUsePoint = double.Parse(m_sPrice[0]);
                        #endregion
                    }
                    else if (nDiffDay <= 7)
                    {
                        #region 포인트정액제 만기일                        
                        if (_bMutilYn == false)
                        {
                            if (m_sToDay != GVar.ConfigPC.GetValue("포인트1년정액_만기확인메세지", "19000101").ToString())
                            {
                                MessageBox.Show(string.Format(Properties.Resources.Str05234, m_sExprieDate) + "\n\n" + Properties.Resources.Str05263 + "\n\n" + Properties.Resources.Str05261, Properties.Resources.Str01055);
                                GVar.ConfigPC.SetValue("포인트1년정액_만기확인메세지", m_sToDay);
                                msg = true;//포인트차감안됨
                                dUsePoint = 0;
                            }
                            else
                            {
                                msg = true;//포인트차감안됨
                                dUsePoint = 0;
                            }
                        }

                        #endregion
                    }
                    #endregion
                }
                else
                {
                    // The days-left notice appears only in single mode, and only 1 to 7 days
                    // before the end.
                    if (_bMutilYn == false && nDiffDay < 0 && nDiffDay > -8)
                    {
                        #region 포인트정액제가 아직 만기가 되지 않았을때
                        if (m_sToDay != GVar.ConfigPC.GetValue("포인트1년정액_남은만기일수", "19000101").ToString())
                        {
                            MessageBox.Show(string.Format(Properties.Resources.Str05238, m_sExprieDate) + "\n\n" + string.Format(Properties.Resources.Str05239, Math.Abs(nDiffDay).ToString()) + "\n\n" + Properties.Resources.Str05242 + "\n\n" + Properties.Resources.Str05261, Properties.Resources.Str01055);
                            GVar.ConfigPC.SetValue("포인트1년정액_남은만기일수", m_sToDay);
                        }
                        #endregion
                    }

                    msg = true;
                    dUsePoint = 0;
                }
            }
            else
            {
                msg = false;//포인트 차감
                dUsePoint = double.Parse(m_sPrice[0]);
            }

            // The balance is checked only when charging. For example, a balance of 250 with price
            // "300" blocks the issue.
            if (msg == false)
            {
                //잔여 포인트 체크
                if (m_lCurTotalPoint < long.Parse(m_sPrice[0]))
                {
                    MessageBox.Show("잔여포인트가 부족하여 전자세금계산서를 발행 할 수 없습니다.\n\n" + "잔여 포인트: " + m_lCurTotalPoint.ToString() + "\n\n필요 포인트: " + m_sPrice[0], Properties.Resources.Str01055);
                    return false;
                }
            }

            // sErrMsg holds the SubmitID, built from the PC date, the business number and random
            // characters.
            sErrMsg = priv_CreateSubmitID();
            FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

            // The request file name joins local time to the second, midx and a fixed suffix. The
            // response file below uses the same pattern with OUT.
            xmlPath = m_XmlFilePath + "\\" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + sJoinFilePath + "_OPNET_PubLargeEbill_IN_CASE.xml";
            XmlTextWriter writer = new XmlTextWriter(xmlPath, System.Text.Encoding.UTF8);

            // The same writer comes back, positioned inside the still-open Envelope just after the
            // Header.
            writer = priv_GetSOAP_Head("DocumentService", writer);

            writer.WriteStartElement("SOAP-ENV:Body");
            writer.WriteStartElement("RequestMessage");//총 메시지에 대한 정보를 입력 합니다.
            writer.WriteElementString("SubmitID", sErrMsg);
            // Each request carries exactly one document, whose line items come from every row.
            writer.WriteElementString("TotalCount", "1");//총 건수
            writer.WriteStartElement("Document");
            writer.WriteStartElement("TaxInvoice");
            writer.WriteStartElement("ExchangedDocument");

            // An empty code means the supplier number did not pass OPNET_GetEBillPubCode, and the
            // issue stops before anything is sent.
            pubCode = OPNET_GetEBillPubCode(dr["o_comp_sn"].ToString(), GVar.LoginUser.UserCode);

            if (pubCode == string.Empty || pubCode == "")
            {
                return false;
            }

            writer.WriteElementString("ID", pubCode);//발행승인코드
            // For amended types (prefix 02 or 04) with reason 01, two consecutive publishes share
            // one IssueDateTime through m_NowDttm_Temp. Every other case writes the current server
            // time and clears the carried value.
            if (dr["tax_type"].ToString().Substring(0, 2) == "02" || dr["tax_type"].ToString().Substring(0, 2) == "04")
            {//기재사항 착오정정일땐 당초 발행일시를 유지.
                if (dr["changereason"].ToString() == "01")
                {
                    if(m_NowDttm_Temp == string.Empty
                        || m_NowDttm_Temp == ""
                        || m_NowDttm_Temp == null)
                    {
                        writer.WriteElementString("IssueDateTime", sNowDate);
                        m_NowDttm_Temp = sNowDate;
                    }
                    else
                    {
                        writer.WriteElementString("IssueDateTime", m_NowDttm_Temp);
                        m_NowDttm_Temp = "";                        
                    }
                }
                else
                {
                    writer.WriteElementString("IssueDateTime", sNowDate);//작성일시
                    m_NowDttm_Temp = "";
                }
            }
            else
            {
                writer.WriteElementString("IssueDateTime", sNowDate);//작성일시
                m_NowDttm_Temp = "";
            }

            // ReferencedDocument/ID carries apptaxcode unchanged, including the last character
            // that also controls the SMS.
            writer.WriteStartElement("ReferencedDocument");
            writer.WriteElementString("ID", dr["apptaxcode"].ToString());
            writer.WriteEndElement();
            writer.WriteElementString("IssueStatus", "S");
            writer.WriteElementString("SendStatus", "I");
            writer.WriteElementString("SendEmail", "N");
            writer.WriteEndElement();//ExchangedDocument

            writer.WriteStartElement("TaxInvoiceDocument");
            writer.WriteStartElement("IssueID");
            writer.WriteEndElement();
            writer.WriteElementString("TypeCode", dr["tax_type"].ToString());//종류
            // For amended invoices, the row's remarks_m is rewritten in place before it is sent.
            // Reasons 01 and 06 fill it only when empty, with the formatted original approval
            // number. Reasons 02, 03 and 04 replace it with the original write date and approval
            // number. changebilldate must be yyyyMMdd here, because it is parsed before the
            // switch.
            if (dr["tax_type"].ToString().Substring(0, 2) == "02" || dr["tax_type"].ToString().Substring(0, 2) == "04")
            {//수정세금계산서일땐 당초 작성일자, 승인번호를 비고에 기재.
                DateTime re_changedate = DateTime.ParseExact(dr["changebilldate"].ToString(), "yyyyMMdd", CultureInfo.InvariantCulture);

                switch(dr["changereason"].ToString())
                {                    
                    case "01":
                        if (dr["remarks_m"].ToString() == "")
                        {
                            dr["remarks_m"] = "당초 승인번호(" + OPNET_FormatNumb(dr["changebillappv"].ToString()) + ")";                            
                        }                        
                        break;
                    case "02":
                        // The text is reset and then built up. The date part is never empty, so
                        // the comma is always added, giving the original date, a comma, then the
                        // original approval number.
                        dr["remarks_m"] = "";
                        dr["remarks_m"] = dr["remarks_m"].ToString() + "당초 작성일자(" + re_changedate.ToString("yyyy-MM-dd") + ")";
                        if (dr["remarks_m"].ToString() != "")
                        {
                            dr["remarks_m"] = dr["remarks_m"].ToString() + ",";
                        }
                        dr["remarks_m"] = dr["remarks_m"].ToString() + "당초 승인번호(" + OPNET_FormatNumb(dr["changebillappv"].ToString()) + ")";
                        break;
                    case "06":
                        if (dr["remarks_m"].ToString() == "")
                        {
                            dr["remarks_m"] = "당초 승인번호(" + OPNET_FormatNumb(dr["changebillappv"].ToString()) + ")";
                        }
                        break;
                    case "03":
                        dr["remarks_m"] = "";
                        dr["remarks_m"] = dr["remarks_m"].ToString() + "당초 작성일자(" + re_changedate.ToString("yyyy-MM-dd") + ")";
                        if (dr["remarks_m"].ToString() != "")
                        {
                            dr["remarks_m"] = dr["remarks_m"].ToString() + ",";
                        }
                        dr["remarks_m"] = dr["remarks_m"].ToString() + "당초 승인번호(" + OPNET_FormatNumb(dr["changebillappv"].ToString()) + ")";
                        break;
                    case "04":
                        dr["remarks_m"] = "";
                        dr["remarks_m"] = dr["remarks_m"].ToString() + "당초 작성일자(" + re_changedate.ToString("yyyy-MM-dd") + ")";
                        if (dr["remarks_m"].ToString() != "")
                        {
                            dr["remarks_m"] = dr["remarks_m"].ToString() + ",";
                        }
                        dr["remarks_m"] = dr["remarks_m"].ToString() + "당초 승인번호(" + OPNET_FormatNumb(dr["changebillappv"].ToString()) + ")";
                        break;
                }               
            }
            if (dr["remarks_m"].ToString() != "")
            {
                writer.WriteElementString("DescriptionText", dr["remarks_m"].ToString());//비고
            }
            // The document date is written exactly as the row holds it, so it must already be
            // yyyyMMdd.
            writer.WriteElementString("IssueDateTime", dr["writedate"].ToString());

            if (dr["changereason"].ToString() != "")
            {
                writer.WriteElementString("AmendmentStatusCode", dr["changereason"].ToString());
                // The original approval number is sent only when the server date, compared as an
                // integer yyyyMMdd, is on or after the fixed cutoff.
                if (int.Parse(m_sToDay) >= int.Parse("20140101"))
                {
                    writer.WriteElementString("OriginalIssueID", dr["changebillappv"].ToString());//수정계산서일때 당초승인번호
                }
            }

            // A value of 00 is sent as 02, and other values are sent unchanged.
            if (dr["recved_yn"].ToString() == "00")//00인경우
            {
                writer.WriteElementString("PurposeCode", "02");//영수청구구분
            }
            else
            {
                writer.WriteElementString("PurposeCode", dr["recved_yn"].ToString());//영수청구구분
            }

            writer.WriteEndElement();
            writer.WriteStartElement("TaxInvoiceTradeSettlement");
            writer.WriteStartElement("InvoicerParty");//공급자
            writer.WriteElementString("ID", dr["o_comp_sn"].ToString());//사업자등록번호
            writer.WriteElementString("TypeCode", dr["o_biz_status"].ToString());//업태
            writer.WriteElementString("NameText", dr["o_comp_name"].ToString());//상호
            writer.WriteElementString("ClassificationCode", dr["o_biz_item"].ToString());//업종
            writer.WriteStartElement("SpecifiedOrganization");
            // The element is always written, and is empty when there is no sub number.
            if (dr["o_sub_comp_sn"].ToString() != "")
            {
                writer.WriteElementString("TaxRegistrationID", dr["o_sub_comp_sn"].ToString());
            }
            else
            {
                writer.WriteElementString("TaxRegistrationID", "");
            }
            writer.WriteEndElement();
            writer.WriteStartElement("SpecifiedPerson");
            writer.WriteElementString("NameText", dr["o_ceo_name"].ToString());//대표자명
            writer.WriteEndElement();
            writer.WriteStartElement("DefinedContact");
            writer.WriteElementString("PersonNameText", dr["o_tax_charge_name"].ToString());
            writer.WriteElementString("TelephoneCommunication", dr["o_tax_charge_hpno"].ToString());
            writer.WriteElementString("URICommunication", dr["o_tax_charge_email"].ToString());
            writer.WriteEndElement();
            writer.WriteStartElement("SpecifiedAddress");
            writer.WriteElementString("LineOneText", dr["o_addr"].ToString());//주소
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteStartElement("InvoiceeParty");//공급받는자
            writer.WriteElementString("ID", dr["c_comp_sn"].ToString());//사업자등록번호
            writer.WriteElementString("TypeCode", dr["c_biz_status"].ToString());//업태
            writer.WriteElementString("NameText", dr["c_comp_name"].ToString());//상호
            writer.WriteElementString("ClassificationCode", dr["c_biz_item"].ToString());//업종
            writer.WriteStartElement("SpecifiedOrganization");
            if (dr["c_sub_comp"].ToString() != "")
            {
                writer.WriteElementString("TaxRegistrationID", dr["c_sub_comp"].ToString());
            }
            else
            {
                writer.WriteElementString("TaxRegistrationID", "");
            }
            //사업자 구분
            if (dr["c_comp_sn"].ToString() == "9999999999999")
            {
                // Business type: thirteen nines gives 03, any other 13-character ID gives 02, and
                // anything else gives 01.
                writer.WriteElementString("BusinessTypeCode", "03");
            }
            else if (dr["c_comp_sn"].ToString().Length == 13)
            {
                writer.WriteElementString("BusinessTypeCode", "02");
            }
            else
            {
                writer.WriteElementString("BusinessTypeCode", "01");
            }
            writer.WriteEndElement();
            writer.WriteStartElement("SpecifiedPerson");
            writer.WriteElementString("NameText", dr["c_ceo_name"].ToString());//대표자명
            writer.WriteEndElement();
            writer.WriteStartElement("PrimaryDefinedContact");
            writer.WriteElementString("PersonNameText", dr["c_tax_charge_name"].ToString());
            writer.WriteElementString("TelephoneCommunication", dr["c_tax_charge_hpno"].ToString());
            writer.WriteElementString("URICommunication", dr["c_tax_charge_email"].ToString());
            writer.WriteEndElement();
            writer.WriteStartElement("SecondaryDefinedContact");
            // The secondary name is sent only when a secondary email exists; the phone and email
            // are sent as they are.
            writer.WriteElementString("PersonNameText", string.IsNullOrEmpty(dr["c_tax_charge_email2"].ToString())?"":dr["c_tax_charge_name2"].ToString());
            writer.WriteElementString("TelephoneCommunication", dr["c_tax_charge_hpno2"].ToString());
            writer.WriteElementString("URICommunication", dr["c_tax_charge_email2"].ToString());
            writer.WriteEndElement();
            writer.WriteStartElement("SpecifiedAddress");
            writer.WriteElementString("LineOneText", dr["c_addr"].ToString());//주소
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteStartElement("SpecifiedMonetarySummation");//합계

            writer.WriteElementString("ChargeTotalAmount", dr["sup_amt_sum"].ToString());

            // Tax is sent only for types starting with 01 or 02; other types send 0 even when
            // vat_sum holds a value.
            if (dr["tax_type"].ToString().Substring(0, 2) == "01" || dr["tax_type"].ToString().Substring(0, 2) == "02")
            {
                writer.WriteElementString("TaxTotalAmount", dr["vat_sum"].ToString());
            }
            else
            {
                writer.WriteElementString("TaxTotalAmount", "0");
            }

            // The grand total is the double sum of the two text fields, for example "1000" and
            // "100" give "1100". The tax is added even for types that sent 0 as TaxTotalAmount.
            writer.WriteElementString("GrandTotalAmount", (double.Parse(dr["sup_amt_sum"].ToString()) + double.Parse(dr["vat_sum"].ToString())).ToString());
            writer.WriteEndElement();//SpecifiedMonetarySummation

            writer.WriteEndElement();//TaxInvoiceTradeSettlement

            //품목 내역
            for (int i = 0; i < iTotalCnt; i++)
            {
                DataRow d_dr = _mDtTable.Rows[i];

                // An empty item name stops the issue after the header is already in the request
                // file, and nothing is posted.
                if (d_dr["pname"].ToString() == "")
                {
                    return false;
                }

                writer.WriteStartElement("TaxInvoiceTradeLineItem");

                writer.WriteElementString("SequenceNumeric", d_dr["seq"].ToString());/*일련번호*/
                writer.WriteElementString("InvoiceAmount", d_dr["sup_amt"].ToString());/*공급가액*/

                writer.WriteElementString("ChargeableUnitQuantity", d_dr["qty"].ToString());/*수량*/

                #region 품목명이 길 경우 100바이트로 잘라서 발행
                // For these three database users with chkIgnorePname on, a name of 100 or more
                // characters is cut to its first 100 bytes in the system default encoding. A
                // Korean name therefore keeps fewer than 100 characters.
                if (GVar.Db.DbUser.Equals("dbuser01") || GVar.Db.DbUser.Equals("dbuser02") || GVar.Db.DbUser.Equals("dbuser03"))
                {
                    if (GMod.GetUserConfig("SaleTaxManageUC", 1).GetValue("chkIgnorePname", false.ToString()) == true.ToString())
                    {
                        if (d_dr["pname"].ToString().Length >= 100)
                        {
                            string pname_change;
                            
                            pname_change = "";
                            byte[] byteArr = Encoding.Default.GetBytes(d_dr["pname"].ToString());
                            pname_change = Encoding.Default.GetString(byteArr, 0, 100);

                            writer.WriteElementString("NameText", pname_change);//품목
                        }
                        else
                        {
                            writer.WriteElementString("NameText", d_dr["pname"].ToString());//품목
                        }
                    }
                    else
                    {
                        writer.WriteElementString("NameText", d_dr["pname"].ToString());//품목
                    }
                }
                else
                {
                    writer.WriteElementString("NameText", d_dr["pname"].ToString());//품목
                }
                #endregion

                // Two license IDs send pnorm as the specification text; every other license sends
                // unit.
                if (GVar.License.RegisterID == "reguser01" || GVar.License.RegisterID == "reguser02")
                {
                    writer.WriteElementString("InformationText", d_dr["pnorm"].ToString());/*규격명*/
                }
                else
                {
                    writer.WriteElementString("InformationText", d_dr["unit"].ToString());/*규격명*/
                }
                if (rdo == 0)
                {
                    writer.WriteElementString("PurchaseExpiryDateTime", "");
                }
                else
                {
                    writer.WriteElementString("PurchaseExpiryDateTime", d_dr["dealdate"].ToString());/*거래일자*/
                }
                if (d_dr["remarks_d"].ToString() != "")
                {
                    writer.WriteElementString("DescriptionText", d_dr["remarks_d"].ToString());/*비고*/
                }                

                writer.WriteStartElement("TotalTax");
                writer.WriteElementString("CalculatedAmount", d_dr["vat"].ToString());/*세액*/
                writer.WriteEndElement();
                
                writer.WriteStartElement("UnitPrice");
                writer.WriteElementString("UnitAmount", d_dr["price"].ToString());/*단가*/
                writer.WriteEndElement();

                writer.WriteEndElement();
            }

            writer.WriteEndElement();//TaxInvoice
            writer.WriteEndElement();//Document
            writer.WriteEndElement();//RequestMessage
            writer.WriteEndElement();//Body
            writer.WriteEndDocument();

            // Flush and Close must come before the reload below, otherwise the XmlDocument would
            // read an incomplete file.
            writer.Flush();
            writer.Close();

            // The saved request file is parsed back and its InnerXml is posted, so the body sent
            // matches what was saved.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(xmlPath);

            MSXML2.XMLHTTP ae;
            MSXML2.IXMLHTTPRequest igh;

            ae = new MSXML2.XMLHTTP();

            igh = (MSXML2.IXMLHTTPRequest)ae;
            // The third argument false makes the MSXML request synchronous, so this call blocks
            // the calling thread until the server answers.
            igh.open("POST", ENDPOINT_URL + "DocumentService", false, System.Type.Missing, System.Type.Missing);
            igh.setRequestHeader("Content-Type", "text/xml");
            igh.send(xmlDoc.InnerXml);

            string resText;

            resText = igh.responseText.ToString();

            // The response is saved under a fresh local timestamp, and File.Exists then guards the
            // reload.
            xmlPath = m_XmlFilePath + "\\" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + sJoinFilePath + "_OPNET_PubLargeEbill_OUT_CASE.xml";
            File.WriteAllText(xmlPath, resText, System.Text.Encoding.UTF8);

            if (File.Exists(xmlPath) == false)
            {
                string sErrorStr = string.Empty;
                sErrorStr = "응답XML Loda실패 - " + xmlPath;

                xmlPath = m_XmlFilePath + "\\" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + sJoinFilePath + "_OPNET_PubLargeEbill_ERR_CASE.xml";
                File.WriteAllText(xmlPath, sErrorStr, System.Text.Encoding.UTF8);

                return false;
            }
            else
            {
                xmlDoc.Load(xmlPath);

                // The first ReturnCode and ResponseMsg elements are read by their prefixed names.
                // If either is missing, indexing the empty list throws.
                string sRetCode = xmlDoc.GetElementsByTagName("kec:ReturnCode")[0].InnerText.ToString();
                string sRetMsg = xmlDoc.GetElementsByTagName("kec:ResponseMsg")[0].InnerText.ToString();

                if (sRetCode == "01")
                {
                    //에러는 없음                
                    string[] sArr = sRetMsg.Substring(0).Split('|');

                    // The first '|' part must begin with the publish code, and the rest of that
                    // part is the approval number. For example, a part equal to pubCode followed
                    // by "X1" gives sappvno "X1".
                    if (pubCode == sArr[0].Substring(0, pubCode.Length))
                    {
                        for (int x = 0; x < iTotalCnt; x++)
                        {
                            DataRow o_dr = _mDtTable.Rows[x];

                            o_dr["pubcode"] = pubCode;
                            o_dr["sappvno"] = sArr[0].Remove(0, pubCode.Length);
                        }

                        // The SMS is sent only after the server has confirmed the issue with a
                        // matching code.
                        if (bFreeYn)
                        {
                            //문자 전송 실패
                            if (SendSms(dr, _win) == false)
                            {
                                MessageBox.Show("문자전송에 실패하였습니다!", Properties.Resources.Str01055);
                            }
                        }

                        string rePoint = string.Empty;

                        // dUsePoint may be 0 here. The returned balance replaces m_lCurTotalPoint
                        // whether or not the call reported success.
                        if (PhpBridgeDialog.UseTotalPointSave(_win, m_sUserID, dUsePoint, 1, pubCode, dr["c_comp_name"].ToString(), out rePoint, false) == false)
                        {
                            MessageBox.Show("통합포인트 차감시 오류가 발생하였습니다.", Properties.Resources.Str01055);

                        }

                        m_lCurTotalPoint = GMod.ConvertToLong(rePoint);

                        // Fixed application code stored with the issuing PC's details.
                        m_sAppcode = "53";

                        // Failures while logging the PC info still return true, because the
                        // invoice itself was already issued.
                        Database db = new DbMySQL();

                        if (db.OpenDB(EBILL_DB_HOST, Crypto.DecryptAES128(EBILL_DB_NAME, GVar.CRYPT_KEY), Crypto.DecryptAES128(EBILL_DB_USER, GVar.CRYPT_KEY), Crypto.DecryptAES128(EBILL_DB_PWD, GVar.CRYPT_KEY), ";allow user variables=true;") == false)
                        {
                            db.CloseDB(true);
                            return true;
                        }

                        // 발행 PC 정보 저장
                        sQuery = string.Empty;
                        sQuery = "insert into tn_eaaa_mjdata (ETAXBIL_APPV_NO, PC_IP, PC_MAC, PC_NAME, APP_CODE, APP_VER) values";
                        sQuery += "(";
                        sQuery += "'" + priv_EscapeSql(sArr[0].Remove(0, pubCode.Length)) + "'";
                        sQuery += ",'" + priv_EscapeSql(m_sMyIP) + "'";
                        sQuery += ",'" + priv_EscapeSql(m_sMyMAC) + "'";
                        sQuery += ",'" + priv_EscapeSql(m_sMyComName) + "'";
                        sQuery += "," + m_sAppcode;
                        sQuery += ",'" + GVar.AppVer + "'";
                        sQuery += ")";

                        if (db.ExecuteNonQuery(sQuery) < 0)
                        {
                            db.CloseDB(true);
                            return true;
                        }

                        db.CloseDB(true);
                    }
                    else
                    {
                        // When the response does not start with this publish code, every row gets
                        // "ERR_" plus the code in sappvno and an empty apptaxcode, and the issue
                        // has to be checked by hand.
                        MessageBox.Show("발행 중 오류가 발생했습니다. 발행결과를 확인바랍니다.\n\n오류자료: " + dr["c_comp_name"].ToString());

                        for (int x = 0; x < iTotalCnt; x++)
                        {
                            DataRow o_dr = _mDtTable.Rows[x];

                            o_dr["sappvno"] = "ERR_" + pubCode;
                            o_dr["apptaxcode"] = "";
                        }
                        return false;
                    }
                }
                else
                {
                    // Any ReturnCode other than 01 shows the server's message and the response
                    // file path, and returns false.
                    MessageBox.Show("발행실패- " + xmlPath + "\n\n실패사유: " + sRetMsg, "발행실패");
                    return false;
                }
            }



            return true;
        }

        /// <summary>
        /// Writes the XML declaration and opens the Envelope with its namespace declarations, then
        /// writes a complete Header. The Envelope stays open for the caller's Body, and the
        /// caller's WriteEndDocument closes it. The service name only affects wsa:To.
        /// </summary>
        private static XmlTextWriter priv_GetSOAP_Head(string _sEndPoint, XmlTextWriter _writer)
        {
            _writer.WriteStartDocument(false);
            _writer.Formatting = Formatting.Indented;
            _writer.WriteStartElement("SOAP-ENV:Envelope");/*encodingstyle:no*/
            _writer.WriteAttributeString("xmlns:SOAP-ENV", "http://schemas.xmlsoap.org/soap/envelope/");
            _writer.WriteAttributeString("xmlns:ds", "http://www.w3.org/2000/09/xmldsig#");
            _writer.WriteAttributeString("xmlns:kec", "http://www.kec.or.kr/standard/Tax/");
            _writer.WriteAttributeString("xmlns:wsa", "http://www.w3.org/2005/08/addressing");
            _writer.WriteAttributeString("xmlns:xsd", "http://www.w3.org/2001/XMLSchema");
            _writer.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
            _writer.WriteAttributeString("SOAP-ENV:encodingStyle", "http://schemas.xmlsoap.org/soap/encoding/");

            _writer.WriteStartElement("SOAP-ENV:Header");

            // A new message ID is built on every call, as the inline note requires.
            _writer.WriteElementString("wsa:MessageID", priv_CreateMessageID());/*operation마다 반드시 new id*/
            _writer.WriteElementString("wsa:To", ENDPOINT_URL + _sEndPoint);

            _writer.WriteElementString("wsa:Action", "http://soap.openet.com");

            _writer.WriteStartElement("MessageHeader");
            {
                _writer.WriteElementString("Version", "3.0");
                // The From and To party values are fixed; only the ReplyTo host varies, following
                // the server list.
                _writer.WriteStartElement("From");
                {
                    _writer.WriteElementString("PartyID", "1208646911");
                    _writer.WriteElementString("PartyName", "telvavo");
                }
                _writer.WriteEndElement();
                _writer.WriteStartElement("To");
                {
                    _writer.WriteElementString("PartyID", "1234567890");
                    _writer.WriteElementString("PartyName", "TestBed");
                }
                _writer.WriteEndElement();
                _writer.WriteElementString("ReplyTo", "http://" + SOAP_HOST + ":7000/axis2/services/TaxService");
                _writer.WriteElementString("OperationType", "01");
                _writer.WriteElementString("MessageType", "01");
                // Local time with a literal Z suffix and zero milliseconds; the time is not
                // converted to UTC.
                _writer.WriteElementString("TimeStamp", DateTime.Now.ToString("yyyy-MM-dd") + "T" + DateTime.Now.ToString("HH:mm:ss") + ".000Z");
            }
            _writer.WriteEndElement();

            _writer.WriteEndElement();

            return _writer;
        }

        /// <summary>
        /// Maps a tax kind to the four-character type code used in tax_type: "00" gives 0301/0401,
        /// "01" gives 0101/0201, "02" gives 0102/0202. The second form is used when _bChangeBill is
        /// true, and any other kind returns an empty string. For example, ("01", true) gives
        /// "0201".
        /// </summary>
        public static string GetTaxTypeCode(string _sTax, bool _bChangeBill = false)
        {
            string sType = string.Empty;

            if (_sTax == "00")
            {
                if (!_bChangeBill)
                {
                    sType = "0301";
                }
                else
                {
                    sType = "0401";
                }
            }
            else if (_sTax == "01")
            {
                if (!_bChangeBill)
                {
                    sType = "0101";
                }
                else
                {
                    sType = "0201";
                }
            }
            else if (_sTax == "02")
            {
                if (!_bChangeBill)
                {
                    sType = "0102";
                }
                else
                {
                    sType = "0202";
                }
            }

            return sType;
        }

        private static string priv_CreateSubmitID()
        {
            // Builds the PC date as yyyyMMdd, then m_sSaUpNo, then 23 random characters. With a
            // 10-digit business number, the ID is 41 characters long.
            string sMsgid = string.Empty;/*생성된 메시지ID를 반환*/
            sMsgid = DateTime.Today.ToString("yyyyMMdd");
            sMsgid += m_sSaUpNo;

            int iMsg;

            System.Random GenNum = new System.Random();/*GenNum:랜덤숫자*/

            for (int i = 0; i < 26 - 3; i++)/*남은 23자리*/
            {
                // Next(0, 15) returns 0 to 14, so values below 10 add a digit and 10 to 14 add a
                // hex letter from a to e.
                iMsg = GenNum.Next(0, 15);

                if (iMsg < 10)
                {
                    sMsgid += iMsg.ToString();
                }
                else
                {
                    sMsgid += string.Format("{0:x}", iMsg);
                }
            }
            return sMsgid;
        }

        private static string priv_CreateMessageID()
        {
            // Builds a 14-digit local timestamp, then "000-", then 32 random characters from the
            // same 0-to-14 range, 50 characters in all.
            string sMsgid = string.Empty;/*생성된 메시지ID를 반환*/
            sMsgid = DateTime.Now.ToString("yyyyMMddHHmmss");
            sMsgid += "000-";

            int iMsg;

            System.Random GenNum = new System.Random();/*GenNum:랜덤숫자*/

            for (int i = 0; i < 32; i++)/*남은 32자리*/
            {
                iMsg = GenNum.Next(0, 15);

                if (iMsg < 10)
                {
                    sMsgid += iMsg.ToString();
                }
                else
                {
                    sMsgid += string.Format("{0:x}", iMsg);
                }
            }
            return sMsgid;
        }

        /// <summary>
        /// 발행승인번호 생성
        /// </summary>
        private static string OPNET_GetEBillPubCode(string _sCompSn,int _iUserCode)
        {
            // Builds the code that ties a response to its request: Unix seconds of the current
            // minute, the supplier number, the user code in base 36 padded to two characters, and
            // the two-digit sequence. It returns empty, after a message, when the supplier number
            // is not 10 characters or differs from m_sSaUpNo.
            string pubcode = string.Empty;

            if (_sCompSn.Length != 10)
            {
                MessageBox.Show("공급자의 사업자등록번호 형식이 맞지 않습니다!", Properties.Resources.Str01055);
                return pubcode;
            }

            if (m_sSaUpNo != _sCompSn)
            {
                MessageBox.Show("공급자의 사업자등록번호에 맞는 ID로 새로 로그인하셔야 합니다.", Properties.Resources.Str01055);
                return pubcode;
            }

            // The sequence runs 98, 99, then 01, so it always fits the two padded digits.
            if (m_nBillPubCodeCnt >= m_MaxPubCodeSeq)
            {
                m_nBillPubCodeCnt = 1;
            }
            else
            {
                m_nBillPubCodeCnt++;
            }

            // Seconds are dropped by formatting to yyMMddHHmm and parsing back, so all codes in
            // one minute share this part. The parsed local time is converted to UTC by
            // DateToUnixTimestamp.
            pubcode = DateToUnixTimestamp(DateTime.ParseExact(DateTime.Now.ToString("yyMMddHHmm"), "yyMMddHHmm", null)).ToString();
            pubcode += _sCompSn;
            pubcode += GMod.ToBase36(_iUserCode).ToString().PadLeft(2, '0');
            pubcode += m_nBillPubCodeCnt.ToString().PadLeft(2, '0');

            return pubcode;
        }

        /// <summary>
        /// 전자계산서 서버에 단순 지시만 하는 경우
        /// </summary>
        /// <param name="sPub"></param>
        /// <param name="sCmd"></param>
        /// <returns></returns>
        public static string OPNET_Command(string sPub, string sCmd)
        {
            // Sends one command to CommandService with the user ID, the certificate number, a new
            // SubmitID, the command code and one parameter. It returns the server's ResponseMsg
            // when the return code is 01. Otherwise it shows the failure and returns empty. Codes
            // 01 to 04 also show a confirmation, while 09, which OPNET_Init uses for the
            // certificate expiry, stays silent.
            string sErrMsg = string.Empty;

            string xmlPath = string.Empty;

            string Result = string.Empty;

            //저장경로 및 파일생성

            FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

            xmlPath = m_XmlFilePath + "\\" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "OPNET_Command_" + sCmd + "_IN.xml";

            sErrMsg = priv_CreateSubmitID();

            XmlTextWriter writer = new XmlTextWriter(xmlPath, System.Text.Encoding.UTF8);

            writer = priv_GetSOAP_Head("CommandService", writer);

            writer.WriteStartElement("SOAP-ENV:Body");
            writer.WriteStartElement("RequestMessage");//총 메시지에 대한 정보를 입력 합니다.
            writer.WriteElementString("UserId", m_sUserID);
            // The certificate number from priv_GetUserInfo is what goes into PassWord, not the
            // member password.
            writer.WriteElementString("PassWord", m_sCertifiNo);
            writer.WriteElementString("SubmitID", sErrMsg);
            writer.WriteElementString("kec:RequestCode", sCmd);
            writer.WriteElementString("kec:RequestMsg", sPub);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            // WriteEndDocument closes the Envelope left open by priv_GetSOAP_Head.
            writer.WriteEndDocument();
            
            writer.Flush();
            writer.Close();

            XmlDocument xmlDoc = new XmlDocument();

            xmlDoc.Load(xmlPath);

            MSXML2.XMLHTTP ae;
            MSXML2.IXMLHTTPRequest igh;

            ae = new MSXML2.XMLHTTP();

            igh = (MSXML2.IXMLHTTPRequest)ae;
            // A synchronous POST, as in the publish method; the call blocks until the response
            // arrives.
            igh.open("POST", ENDPOINT_URL + "CommandService", false, System.Type.Missing, System.Type.Missing);
            igh.setRequestHeader("Content-Type", "text/xml");
            igh.send(xmlDoc.InnerXml);

            string resText;

            resText = igh.responseText.ToString();

            xmlPath = m_XmlFilePath + "\\" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "OPNET_Command_" + sCmd + "_OUT.xml";
            File.WriteAllText(xmlPath, resText, System.Text.Encoding.UTF8);

            if (File.Exists(xmlPath) == false)
            {
                MessageBox.Show("파일결과 XML파일 Load실패");
            }
            else
            {
                xmlDoc.Load(xmlPath);

                // A response without these prefixed elements throws when the first index is read.
                string sRetCode = xmlDoc.GetElementsByTagName("kec:ReturnCode")[0].InnerText.ToString();
                string sRetMsg = xmlDoc.GetElementsByTagName("kec:ResponseMsg")[0].InnerText.ToString();

                if (sRetCode == "01")
                {
                    Result = sRetMsg;

                    // Only the confirmation text depends on the command; the returned value is the
                    // response message in every success case.
                    switch (sCmd)
                    {
                        case "01"://발행(유상)
                            MessageBox.Show("발행을 하였습니다.", Properties.Resources.Str01055);
                            break;
                        case "02"://전송(수동)
                            MessageBox.Show("국세청 서버로 전송을 요청하였습니다.\n\n서버의 상황에 따라서 전송이 지연 될 수 있으며, 통상 10분이내 전송됩니다.\n\n잠시후 국세청 처리결과를 반드시 확인하셔야 합니다. (국세청 처리가 실패될 수도 있습니다.", Properties.Resources.Str01055);
                            break;
                        case "03"://이메일발송(유상)
                            MessageBox.Show("이메일을 재전송하였습니다.", Properties.Resources.Str01055);
                            break;
                        case "04"://전송취소
                            MessageBox.Show("[국세청 전송취소]처리를 완료하였습니다.", Properties.Resources.Str01055);
                            break;
                        case "09"://인증서유효기간확인
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    MessageBox.Show("처리실패- " + xmlPath + "\n\n오류내용: " + sRetMsg, "처리실패");
                }
            }
            return Result;
        }

        public static string OPNET_GetSaUpNum()
        {
            return m_sSaUpNo;
        }

        /// <summary>
        /// Returns the yyyy-MM-dd expiry stored by OPNET_Init, or an empty or null value before a
        /// session.
        /// </summary>
        public static string OPNET_GetCertifiDate()
        {
            return m_sCertifiDate;
        }

        public static string OPNET_GetUserID()
        {
            return m_sUserID;
        }

        /// <summary>
        /// 사업자번호,주민등록번호,승인번호 포맷 리턴
        /// </summary>
        /// <param name="_strNum"></param>
        /// <returns></returns>
        public static string OPNET_FormatNumb(string _strNum)
        {
            // Removes hyphens and regroups by length: 10 digits as 3-2-5 (1234567890 becomes
            // 123-45-67890), 13 as 6-7 and 24 as 8-8-8. Any other length returns the input exactly
            // as given, hyphens included.
            string sFormat = _strNum;
            string sRet = string.Empty;

            sRet = sFormat.Replace("-", "");//숫자 변환

            if (sRet.Length == 10)//3 2 5
            {
                sFormat = sRet.Substring(0, 3) + "-" +
                                  sRet.Substring(3, 2) + "-" +
                                  sRet.Substring(5);
            }
            else if (sRet.Length == 13)//6 7
            {
                sFormat = sRet.Substring(0, 6) + "-" +
                                  sRet.Substring(6);
            }
            else if (sRet.Length == 24)//8 8 8
            {
                sFormat = sRet.Substring(0, 8) + "-" +
                                  sRet.Substring(8, 8) + "-" +
                                  sRet.Substring(16, 8);
            }
            return sFormat;
        }

        public static DataTable OPNET_GetBillData(string sAppvNo)
        {
            // Rebuilds an issued invoice in the column layout of Get_EtaxSql from four server
            // queries keyed by approval number: header, supplier party, buyer party and line
            // items. The header query is also limited to the logged-in supplier's m_nBizID. Any
            // missing part shows a message and returns null. The result has one row per line item,
            // with header and party values repeated.
            DataTable dtB = null;
            DataTable dtR = null;
            DataTable dtS = null;
            DataTable dt = null;

            Database db = new DbMySQL();

            if (db.OpenDB(EBILL_DB_HOST, Crypto.DecryptAES128(EBILL_DB_NAME, GVar.CRYPT_KEY), Crypto.DecryptAES128(EBILL_DB_USER, GVar.CRYPT_KEY), Crypto.DecryptAES128(EBILL_DB_PWD, GVar.CRYPT_KEY), ";allow user variables=true;") == false)
            {
                db.CloseDB(true);
                MessageBox.Show("전자세금계산서 서버접속중 오류가 발행하였습니다.\n\n잠시후 다시 시도하여 주십시오.", Properties.Resources.Str01055);
                return null;
            }

            #region 01. 당초 세금계산서 정보를 검색 한다.
            string sQuery = string.Empty;

            // Amounts are stored encoded, decoded in SQL with DECODE and converted to signed
            // integers. Party numbers and names are decoded to text in the same way.
            sQuery = "select convert(decode(sup_amt_sm,'12345678'), signed) as sup_amt_sm, ";
            sQuery += " convert(decode(tx_sm,'12345678'), signed) as tx_sm, ";
            sQuery += " convert(decode(tot_amt,'12345678'), signed) as tot_amt";
            sQuery += ", write_dt, etaxbil_cl_cd, etaxbil_knd_cd, rcpt_rqest_tp_cd, srvc_busn_mgmt_no, etaxbil_note, etaxbil_rvs_cs_cd";
            sQuery += " from tn_eaaa as a";
            sQuery += " where a.etaxbil_appv_no = '" + priv_EscapeSql(sAppvNo) + "'";
            // m_nBizID is appended unquoted, so a session with an empty business ID leaves this
            // clause without a value.
            sQuery += " and a.supler_busnid_id = " + m_nBizID;

            dtB = db.GetDataTable(sQuery, true, false);

            if (dtB.Rows.Count == 0)
            {
                MessageBox.Show("당초 세금계산서 자료를 찾을 수 없습니다.", Properties.Resources.Str01055);
                db.CloseDB(true);
                return null;
            }

            DataRow drB = dtB.Rows[0];
            #endregion

            #region 02. 공급자 정보 찾기
            sQuery = string.Empty;

            sQuery = "select main_tx_offcr_nm, main_tx_offcr_telno, main_tx_offcr_email_addr";
            sQuery += ", sub_bd_no, busnsect_nm, detail_nm, addr";
            sQuery += ", convert(decode(busnid,'12345678'), char) as busnid";
            sQuery += ", convert(decode(chief_nm,'12345678'), char) as chief_nm";
            sQuery += ", convert(decode(trade_nm,'12345678'), char) as trade_nm";
            sQuery += " from tn_eaab";
            sQuery += " where etaxbil_appv_no = '" + priv_EscapeSql(sAppvNo) + "'";
            // busn_knd_cd '01' selects the supplier party, and '02' below selects the buyer.
            sQuery += " and busn_knd_cd = '01'";

            dtR = db.GetDataTable(sQuery, true, false);

            if (dtR.Rows.Count == 0)
            {
                MessageBox.Show("당초 세금계산서 공급자 정보 자료를 찾을 수 없습니다.", Properties.Resources.Str01055);
                db.CloseDB(true);
                return null;
            }

            DataRow drR = dtR.Rows[0];
            #endregion

            #region 공급받는자 정보 찾기
            sQuery = string.Empty;

            sQuery = "select main_tx_offcr_nm, main_tx_offcr_telno, main_tx_offcr_email_addr";
            sQuery += ", sub_tx_offcr_nm, sub_tx_offcr_telno, sub_tx_offcr_email_addr ";
            sQuery += ", sub_bd_no, busnsect_nm, detail_nm, addr";
            sQuery += ", convert(decode(busnid,'12345678'), char) as busnid";
            sQuery += ", convert(decode(chief_nm,'12345678'), char) as chief_nm";
            sQuery += ", convert(decode(trade_nm,'12345678'), char) as trade_nm";
            sQuery += " from tn_eaab";
            sQuery += " where etaxbil_appv_no = '" + priv_EscapeSql(sAppvNo) + "'";
            sQuery += " and busn_knd_cd = '02'";

            dtS = db.GetDataTable(sQuery, true, false);

            if (dtS.Rows.Count == 0)
            {
                MessageBox.Show("당초 세금계산서 공급받는자 정보 자료를 찾을 수 없습니다.", Properties.Resources.Str01055);
                db.CloseDB(true);
                return null;
            }

            DataRow drS = dtS.Rows[0];
            #endregion

            #region 0. 상품정보 찾기

            sQuery = string.Empty;

            sQuery = "select thng_seqno,thng_purchs_dt, thng_nm, thng_stndrd_nm, thng_qty, thng_untpc, thng_note";
            sQuery += ", convert(decode(thng_sup_amt,'12345678'), signed)as thng_sup_amt, convert(decode(thng_tx,'12345678'), signed) as thng_tx";
            sQuery += " from tn_eaac";
            sQuery += " where etaxbil_appv_no = '" + priv_EscapeSql(sAppvNo) + "'";
            // Ordered by item sequence, so the result lists line items in their original order.
            sQuery += " order by thng_seqno";

            dt = db.GetDataTable(sQuery, true, false);

            if (dt.Rows.Count == 0)
            {
                MessageBox.Show("당초 세금계산서 상품 정보 자료를 찾을 수 없습니다.", Properties.Resources.Str01055);
                db.CloseDB(true);
                return null;
            }

            #region 넘겨줄 테이블 구조 생성

            sQuery = string.Empty;
            sQuery = Get_EtaxSql();

            // The template query runs on the local database GVar.Db and returns one row of empty
            // strings. Removing that row leaves an empty table with exactly the columns the
            // publish and validation methods read.
            dtR = GVar.Db.GetDataTable(sQuery, true, false);

            dtR.Rows.RemoveAt(0);
            #endregion

            #region 데이터 Row넣어주기

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow drInsert = dtR.NewRow();
                DataRow drTemp = dt.Rows[i];

                drInsert["midx"] = "";
                drInsert["pubcode"] = drB["srvc_busn_mgmt_no"].ToString();
                drInsert["writedate"] = drB["write_dt"].ToString();
                // tax_type joins the class and kind codes; for example "01" and "02" give "0102".
                drInsert["tax_type"] = drB["etaxbil_cl_cd"].ToString() + drB["ETAXBIL_KND_CD"].ToString();

                // tax_type_real: classes 01 and 02 give "01", 03 and 04 give "00", and kind 02
                // overrides either to "02". These are the same kinds GetTaxTypeCode takes.
                if (drB["etaxbil_cl_cd"].ToString() == "01" || drB["etaxbil_cl_cd"].ToString() == "02")
                {
                    drInsert["tax_type_real"] = "01";
                }
                else if (drB["etaxbil_cl_cd"].ToString() == "03" || drB["etaxbil_cl_cd"].ToString() == "04")
                {
                    drInsert["tax_type_real"] = "00";
                }

                if (drB["ETAXBIL_KND_CD"].ToString() == "02")
                {
                    drInsert["tax_type_real"] = "02";
                }

                drInsert["recved_yn"] = drB["rcpt_rqest_tp_cd"].ToString();
                drInsert["remarks_m"] = drB["etaxbil_note"].ToString();
                drInsert["sup_amt_sum"] = drB["sup_amt_sm"].ToString();
                drInsert["vat_sum"] = drB["tx_sm"].ToString();
                // "F" makes the publish method skip the SMS for a reloaded invoice.
                drInsert["apptaxcode"] = "F";
                drInsert["changereason"] = drB["etaxbil_rvs_cs_cd"].ToString();

                drInsert["o_comp_sn"] = drR["busnid"].ToString();
                drInsert["o_sub_comp_sn"] = drR["sub_bd_no"].ToString();
                drInsert["o_ceo_name"] = drR["chief_nm"].ToString();
                drInsert["o_comp_name"] = drR["trade_nm"].ToString();
                drInsert["o_biz_status"] = drR["busnsect_nm"].ToString();
                drInsert["o_biz_item"] = drR["detail_nm"].ToString();
                drInsert["o_addr"] = drR["addr"].ToString();
                drInsert["o_tax_charge_name"] = drR["main_tx_offcr_nm"].ToString();
                drInsert["o_tax_charge_hpno"] = drR["main_tx_offcr_telno"].ToString();
                drInsert["o_tax_charge_email"] = drR["main_tx_offcr_email_addr"].ToString();

                drInsert["c_comp_sn"] = drS["busnid"].ToString();
                drInsert["c_sub_comp"] = drS["sub_bd_no"].ToString();
                drInsert["c_ceo_name"] = drS["chief_nm"].ToString();
                drInsert["c_comp_name"] = drS["trade_nm"].ToString();
                drInsert["c_biz_status"] = drS["busnsect_nm"].ToString();
                drInsert["c_biz_item"] = drS["detail_nm"].ToString();
                drInsert["c_addr"] = drS["addr"].ToString();
                drInsert["c_tax_charge_name"] = drS["main_tx_offcr_nm"].ToString();
                drInsert["c_tax_charge_hpno"] = drS["main_tx_offcr_telno"].ToString();
                drInsert["c_tax_charge_email"] = drS["main_tx_offcr_email_addr"].ToString();
                drInsert["c_tax_charge_name2"] = drS["sub_tx_offcr_nm"].ToString();
                drInsert["c_tax_charge_hpno2"] = drS["sub_tx_offcr_telno"].ToString();
                drInsert["c_tax_charge_email2"] = drS["sub_tx_offcr_email_addr"].ToString();

                drInsert["seq"] = drTemp["thng_seqno"].ToString();
                drInsert["dealdate"] = drTemp["thng_purchs_dt"].ToString();
                drInsert["pname"] = drTemp["thng_nm"].ToString(); //품목 
                drInsert["pnorm"] = "";
                drInsert["unit"] = drTemp["thng_stndrd_nm"].ToString();
                drInsert["qty"] = drTemp["thng_qty"].ToString();
                drInsert["price"] = drTemp["thng_untpc"].ToString();
                drInsert["sup_amt"] = drTemp["thng_sup_amt"].ToString();
                drInsert["vat"] = drTemp["thng_tx"].ToString();
                drInsert["remarks_d"] = drTemp["thng_note"].ToString();

                dtR.Rows.Add(drInsert);
            }

            #endregion

            #endregion

            db.CloseDB(true);

            return dtR;
        }

        public static string Get_EtaxSql()
        {
            // A select without FROM that returns one row whose columns are all empty strings.
            // Callers use only its column names, so any field the publish or validation methods
            // read must also appear here.
            return "select '' as midx, '' as pubcode, '' as writedate, " +
                                        " '' as tax_type, '' as recved_yn, '' as remarks_m, '' as tax_type_real, " +
                                        " '' as o_comp_sn, '' as o_sub_comp_sn, '' as o_ceo_name, " +
                                        " '' as o_comp_name, '' as o_biz_status, '' as o_biz_item, " +
                                        " '' as o_addr, '' as o_tax_charge_name, '' as o_tax_charge_hpno, " +
                                        " '' as o_tax_charge_email, '' as c_comp_sn, '' as c_sub_comp, " +
                                        " '' as c_ceo_name, '' as c_comp_name, '' as c_biz_status, " +
                                        " '' as c_biz_item, '' as c_addr, '' as c_tax_charge_name, " +
                                        " '' as c_tax_charge_hpno, '' as c_tax_charge_email, '' as c_tax_charge_name2, " +
                                        " '' as c_tax_charge_hpno2, '' as c_tax_charge_email2, '' as seq, " +
                                        " '' as dealdate, '' as pname, '' as pnorm, '' as unit, " +
                                        " '' as qty, '' as price, '' as sup_amt, " +
                                        " '' as vat, '' as remarks_d, '' as sup_amt_sum, '' as vat_sum, " +
                                        "'' as apptaxcode, '' as sappvno, " +
                                        " '' as changereason, '' as changebilldate, '' as changebillappv  ";
        }

        public static string Get_EtaxDisPlaySql()
        {
            // Same columns without writedate and dealdate. Quantities and amounts use 0.0
            // literals, so the resulting columns are numeric rather than text.
            return "select '' as midx, '' as pubcode," +
                                        " '' as tax_type, '' as recved_yn, '' as remarks_m, '' as tax_type_real, " +
                                        " '' as o_comp_sn, '' as o_sub_comp_sn, '' as o_ceo_name, " +
                                        " '' as o_comp_name, '' as o_biz_status, '' as o_biz_item, " +
                                        " '' as o_addr, '' as o_tax_charge_name, '' as o_tax_charge_hpno, " +
                                        " '' as o_tax_charge_email, '' as c_comp_sn, '' as c_sub_comp, " +
                                        " '' as c_ceo_name, '' as c_comp_name, '' as c_biz_status, " +
                                        " '' as c_biz_item, '' as c_addr, '' as c_tax_charge_name, " +
                                        " '' as c_tax_charge_hpno, '' as c_tax_charge_email, '' as c_tax_charge_name2, " +
                                        " '' as c_tax_charge_hpno2, '' as c_tax_charge_email2, '' as seq, " +
                                        " '' as pname, '' as pnorm, '' as unit, " +
                                        "  0.0 as qty, 0.0 as price, 0.0 as sup_amt, " +
                                        "  0.0 as vat, '' as remarks_d, 0.0 as sup_amt_sum, 0.0 as vat_sum, " +
                                        "'' as apptaxcode, '' as sappvno, " +
                                        " '' as changereason, '' as changebilldate, '' as changebillappv  ";
        }

        public static long Get_Bizno_Id(string sBizNum)
        {
            // Returns busnid_id from tn_aaaa for a business number, or 0 when the connection fails
            // or no row matches. long.Parse throws on a value that is not a number.
            string sQuery;
            DataTable dt;

            long rtnVal = 0;

            Database db = new DbMySQL();

            if (db.OpenDB(EBILL_DB_HOST, Crypto.DecryptAES128(EBILL_DB_NAME, GVar.CRYPT_KEY), Crypto.DecryptAES128(EBILL_DB_USER, GVar.CRYPT_KEY), Crypto.DecryptAES128(EBILL_DB_PWD, GVar.CRYPT_KEY), ";allow user variables=true;") == false)
            {
                db.CloseDB(true);
                return rtnVal;
            }

            sQuery = "select busnid_id from tn_aaaa where busnid = '" + priv_EscapeSql(sBizNum) + "'";

            dt = db.GetDataTable(sQuery, true, false);

            db.CloseDB(true);

            if (dt.Rows.Count == 0)
            {
                return rtnVal;
            }

            rtnVal = long.Parse(dt.Rows[0]["busnid_id"].ToString());

            return rtnVal;
        }
        public static bool ETAX_V3_Data_Validation(DataTable _dTable)
        {
            // Interactive check of one invoice: each failure shows a message box and returns false
            // at once, while some findings ask Yes/No and go on with Yes. Unlike
            // ETAX_Detail_Validation, it compares dates with the PC clock, allows an empty deal
            // date and limits emails to 40 characters.
            if (CheckCertifiDateYn() == false)
            {
                return false;
            }

            DataRow dr = _dTable.Rows[0];

            DateTime nToday = DateTime.Today;
            DateTime nWriteDate = DateTime.Today;
            string sWriteData;

            // writedate may be a DateTime or a yyyyMMdd string; sWriteData ends up as yyyyMMdd in
            // both cases.
            if (dr["writedate"].GetType().Name == nToday.GetType().Name)
            {
                nWriteDate = Convert.ToDateTime(dr["writedate"].ToString());
                sWriteData = Convert.ToDateTime(dr["writedate"].ToString()).ToString("yyyyMMdd");
            }
            else
            {
                nWriteDate = DateTime.ParseExact(dr["writedate"].ToString(), "yyyyMMdd", CultureInfo.InvariantCulture);
                sWriteData = dr["writedate"].ToString();
            }

            //금일날짜 체크
            if (nWriteDate > DateTime.Today)
            {
                MessageBox.Show("작성일자는 미래일자로 할 수 없습니다.\n\n" + Properties.Resources.Str02146 + " " + dr["c_comp_name"].ToString() + "\n\n작성일: " + nWriteDate.ToString("yyyy-MM-dd"), Properties.Resources.Str01055);
                return false;
            }

            DateTime a = DateTime.Now;/*현재시각*/

            // Age in days relative to now. For example, a write date 200 days back gives about
            // -200 and a confirmation, and one more than 1825 days back is refused outright.
            TimeSpan span = nWriteDate - a;
            double t_span = span.TotalDays;

            if (t_span < -1825)//5년 초과시
            {
                MessageBox.Show("작성일자가 너무 오래되었습니다.\n\n" + Properties.Resources.Str02146 + " " + dr["c_comp_name"].ToString() + "\n\n작성일: " + nWriteDate.ToString("yyyy-MM-dd"), Properties.Resources.Str01055);
                return false;
            }
            else if (t_span < -180)
            {//6개월 초과시 질문
                if (MessageBox.Show("작성일자가 6개월이상 지난건이 발견되었습니다. 정말 발행하시겠습니까?\n\n" + Properties.Resources.Str02146 + " " + dr["c_comp_name"].ToString() + "\n\n작성일: " + nWriteDate.ToString("yyyy-MM-dd"), Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    return false;
                }
            }

            #region 공급자
            //공급자 체크 실패
            if (dr["o_comp_sn"].ToString() == "")
            {
                MessageBox.Show("공급자의 사업자 등록번호가 입력되지 않았습니다.");
                return false;
            }

            if (!DataVerify.IsValidSaUpNumb(dr["o_comp_sn"].ToString(), false))
            {
                MessageBox.Show(string.Format(Properties.Resources.Str06064, dr["o_comp_sn"].ToString()) + "\n\n" + Properties.Resources.Str06059, Properties.Resources.Str01055);
                return false;
            }

            if (dr["o_sub_comp_sn"].ToString() != "")
            {
                if (!GMod.IsValidateNumber(dr["o_sub_comp_sn"].ToString()) || dr["o_sub_comp_sn"].ToString().Length != 4)
                {
                    MessageBox.Show("공급자 종사업장번호 형식이 잘못되었습니다. 숫자4자리만 허용됩니다.\n\n" + Properties.Resources.Str02146 + " " + dr["c_comp_name"].ToString() + "\n\n종사업장번호: " + dr["o_sub_comp_sn"].ToString(), Properties.Resources.Str01055);
                    return false;
                }
            }

            if (!IsValidateText(dr["o_comp_name"].ToString(), "공급자 상호", 70))
            {
                return false;//msgbox 확인창 출력o
            }

            if (!IsValidateText(dr["o_ceo_name"].ToString(), "공급자 대표자명", 30))
            {
                return false;//msgbox 확인창 출력o
            }
            if (!IsValidateText(dr["o_addr"].ToString(), "공급자 주소", 150))
            {
                return false;//msgbox 확인창 출력o
            }
            if (!IsValidateText(dr["o_biz_status"].ToString(), "공급자 업태", 80))
            {
                return false;//msgbox 확인창 출력o
            }
            if (!IsValidateText(dr["o_biz_item"].ToString(), "공급자 업종", 80))
            {
                return false;//msgbox 확인창 출력o
            }
            if (!IsValidateText(dr["o_tax_charge_name"].ToString(), "공급자 담당자명", 30))
            {
                return false;//msgbox 확인창 출력o
            }
            if (!IsValidateText(dr["o_tax_charge_hpno"].ToString(), "공급자 전화번호", 20))
            {
                return false;//msgbox 확인창 출력o
            }
            if (dr["o_tax_charge_email"].ToString() != "")
            {
                if (DataVerify.IsValidEmail(dr["o_tax_charge_email"].ToString()) == false)
                {
                    MessageBox.Show("공급자 이메일이 형식에 맞지 않습니다.\n\n입력된 e메일: " + dr["o_tax_charge_email"].ToString(), Properties.Resources.Str01055);
                    return false;
                }
                if (!IsValidateText(dr["o_tax_charge_email"].ToString(), "공급자 e메일", 40))
                {
                    return false;//msgbox 확인창 출력o
                }
            }
            #endregion

            #region 공급받는자
            //공급받는자 체크 실패            
            if (dr["c_comp_sn"].ToString() == "")
            {
                MessageBox.Show("공급받는자의 사업자 등록번호가 입력되지 않았습니다.");
                return false;
            }

            bool bRetCheck = true;

            switch (dr["c_comp_sn"].ToString().Length)
            {
                case 10:
                    if (DataVerify.IsValidSaUpNumb(dr["c_comp_sn"].ToString()) == false)
                    {
                        MessageBox.Show("공급받는자의 사업자등록번호(" + dr["c_comp_sn"].ToString() + ")가 올바른 형식이 아니기 때문에\n\n전자계산서를 발행 할 수 없습니다.\n\n먼저 [기초등록-거래처등록관리]에서 사업자등록번호를 입력 후 다시 시도바랍니다.", Properties.Resources.Str01055);
                        bRetCheck = false;
                    }
                    break;
                case 13:
                    if (DataVerify.IsValidJuMinNumb(dr["c_comp_sn"].ToString()) == false)
                    {
                        MessageBox.Show("공급받는자의 주민등록번호(" + dr["c_comp_sn"].ToString() + ")가 올바른 형식이 아니기 때문에\n\n전자계산서를 발행 할 수 없습니다.\n\n먼저 [기초등록-거래처등록관리]에서 주민등록번호를 입력 후 다시 시도바랍니다.", Properties.Resources.Str01055);
                        bRetCheck = false;
                    }
                    break;
                default:
                    MessageBox.Show(string.Format(Properties.Resources.Str06067, dr["c_comp_sn"].ToString()) + "\n\n" + Properties.Resources.Str02146 + " " + dr["c_comp_name"].ToString(), Properties.Resources.Str01055);
                    bRetCheck = false;
                    break;
            }

            if (bRetCheck == false)
            {
                return false;
            }

            if (dr["c_sub_comp"].ToString() != "")
            {
                if (!GMod.IsValidateNumber(dr["c_sub_comp"].ToString()) || dr["c_sub_comp"].ToString().Length != 4)
                {
                    MessageBox.Show("공급받는자 종사업장번호 형식이 잘못되었습니다. 숫자4자리만 허용됩니다.\n\n" + Properties.Resources.Str02146 + " " + dr["c_comp_name"].ToString() + "\n\n종사업장번호: " + dr["c_sub_comp"].ToString(), Properties.Resources.Str01055);
                    return false;
                }
            }

            if (!IsValidateText(dr["c_comp_name"].ToString(), "공급받는자 상호", 70))
            {
                return false;//msgbox 확인창 출력o
            }
            if (!IsValidateText(dr["c_ceo_name"].ToString(), "공급받는자 대표자명", 30))
            {
                return false;//msgbox 확인창 출력o
            }
            if (!IsValidateText(dr["c_addr"].ToString(), "공급받는자 주소", 150))
            {
                return false;//msgbox 확인창 출력o
            }
            if (!IsValidateText(dr["c_biz_status"].ToString(), "공급받는자 업태", 80))
            {
                return false;//msgbox 확인창 출력o
            }
            if (!IsValidateText(dr["c_biz_item"].ToString(), "공급받는자 업종", 80))
            {
                return false;//msgbox 확인창 출력o
            }
            if (!IsValidateText(dr["c_tax_charge_name"].ToString(), "공급받는자 주담당자명", 30))
            {
                return false;//msgbox 확인창 출력o
            }
            if (!IsValidateText(dr["c_tax_charge_hpno"].ToString(), "공급받는자 주담당 전화번호", 20))
            {
                return false;//msgbox 확인창 출력o
            }
            if (!IsValidateText(dr["c_tax_charge_name2"].ToString(), "공급받는자 부담당자명", 30))
            {
                return false;//msgbox 확인창 출력o
            }
            if (!IsValidateText(dr["c_tax_charge_hpno2"].ToString(), "공급받는자 부담당 전화번호", 20))
            {
                return false;//msgbox 확인창 출력o
            }
            if (dr["c_tax_charge_email"].ToString() != "")
            {
                if (DataVerify.IsValidEmail(dr["c_tax_charge_email"].ToString()) == false)
                {
                    MessageBox.Show("공급받는자의 주담당 이메일이 형식에 맞지 않습니다.\n\n입력된 e메일: " + dr["c_tax_charge_email"].ToString(), Properties.Resources.Str01055);
                    return false;
                }

                if (!IsValidateText(dr["c_tax_charge_email"].ToString(), "공급자받는자 주담당 e메일", 40))
                {
                    return false;//msgbox 확인창 출력o
                }
            }
            if (dr["c_tax_charge_email2"].ToString() != "")
            {
                if (DataVerify.IsValidEmail(dr["c_tax_charge_email2"].ToString()) == false)
                {
                    MessageBox.Show("공급받는자의 주담당 이메일이 형식에 맞지 않습니다.\n\n입력된 e메일: " + dr["c_tax_charge_email2"].ToString(), Properties.Resources.Str01055);
                    return false;
                }

                if (!IsValidateText(dr["c_tax_charge_email2"].ToString(), "공급자받는자 부담당 e메일", 40))
                {
                    return false;//msgbox 확인창 출력o
                }
            }
            #endregion

            #region 합계
            double dSupAmt = double.Parse(dr["sup_amt_sum"].ToString());
            double dVat = double.Parse(dr["vat_sum"].ToString());

            // A zero total is refused unless the reason is 01, where the user is asked instead.
            if (dSupAmt + dVat == 0)
            {
                if (dr["changereason"].ToString() != "01")
                {
                    MessageBox.Show("공급가액, 세액이 모두 0원입니다.\n\n(수정세금계산서 [기재사항 착오 정정]만 0원 발행 가능)\n\n" + Properties.Resources.Str02146 + " " + dr["c_comp_name"].ToString(), Properties.Resources.Str01055);
                    return false;
                }
                else
                {
                    if (MessageBoxResult.No == MessageBox.Show("공급가액, 세액이 모두 0원입니다.\n\n" + Properties.Resources.Str02146 + " " + dr["c_comp_name"].ToString() + "\n\n그래도 발행하시겠습니까?", Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
                    {
                        return false;
                    }
                }
            }

            if (dVat != 0 && Math.Sign(dSupAmt) != Math.Sign(dVat))
            {
                MessageBox.Show("공급가액과 부가세의 부호가 다릅니다.\n\n" + Properties.Resources.Str02146 + " " + dr["c_comp_name"].ToString(), Properties.Resources.Str01055);
                return false;
            }

            if (dVat != 0)
            {
                if (dr["tax_type"].ToString() == "0102" ||/*일반 - 면세*/
                    dr["tax_type"].ToString() == "0202" ||/*수정 - 면세*/
                    dr["tax_type"].ToString() == "0301" ||/*일반 - 영세*/
                    dr["tax_type"].ToString() == "0401")/*수정 - 영세*/
                {
                    MessageBox.Show("면세계산서 또는 영세율 자료에 부가세가 입력되어 있습니다.\n\n" + Properties.Resources.Str02146 + " " + dr["c_comp_name"].ToString(), Properties.Resources.Str01055);
                    return false;
                }
            }


            if (dSupAmt != Math.Round(dSupAmt))
            {
                MessageBox.Show("공급가액에 소수점이 포함되어 있습니다.\n\n" + Properties.Resources.Str02146 + " " + dr["c_comp_name"].ToString(), Properties.Resources.Str01055);
                return false;
            }

            if (dVat != Math.Round(dVat))
            {
                MessageBox.Show("부가세에 소수점이 포함되어 있습니다.\n\n" + Properties.Resources.Str02146 + " " + dr["c_comp_name"].ToString(), Properties.Resources.Str01055);
                return false;
            }

            if (dVat != 0 && Math.Abs(dSupAmt) <= Math.Abs(dVat))
            {
                if (MessageBoxResult.No == MessageBox.Show("세액이 공급가액보다 크거나 같습니다.\n\n" + Properties.Resources.Str02146 + " " + dr["c_comp_name"].ToString() + "\n\n공급가액: " + dSupAmt.ToString() + "\n\n부가세: " + dVat.ToString() + "\n\n그래도 발행하시겠습니까?", Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
                {
                    return false;
                }
            }
            #endregion

            #region 내역합계 체크
            double dDetailSumAmt = 0;
            double dDetailSumVat = 0;

            string sDealDate;

            for (int i = 0; i < _dTable.Rows.Count; i++)
            {
                DataRow m_dr = _dTable.Rows[i];

                #region 필수항목 체크초기
                //품목 체크 실패
                if (!IsValidateText(m_dr["pname"].ToString(), Properties.Resources.Str00086, 100))
                {
                    return false;//msgbox 확인창 출력o
                }
                if (!IsValidateText(m_dr["unit"].ToString(), Properties.Resources.Str00083, 60))
                {
                    return false;//msgbox 확인창 출력o
                }
                if (!IsValidateText(m_dr["remarks_d"].ToString(), Properties.Resources.Str00106, 100))
                {
                    return false;//msgbox 확인창 출력o
                }

                dDetailSumAmt = double.Parse(m_dr["sup_amt"].ToString());
                dDetailSumVat = double.Parse(m_dr["vat"].ToString());

                // The deal date comes from the header row dr. An empty value skips both date
                // checks below.
                if (dr["dealdate"].GetType().Name == nToday.GetType().Name)
                {
                    if (dr["dealdate"].ToString() != "")
                    {
                        sDealDate = Convert.ToDateTime(dr["dealdate"].ToString()).ToString("yyyyMMdd");
                    }
                    else
                    {
                        sDealDate = string.Empty;
                    }
                }
                else
                {
                    sDealDate = dr["dealdate"].ToString();
                }

                // A non-empty deal date must have 8 characters; a DateTime value has already been
                // reformatted to yyyyMMdd.
                if (sDealDate != "" && sDealDate.Length != 8)
                {
                    MessageBox.Show(m_dr["seq"].ToString() + "번째 줄의 거래일자가 잘못된 형식입니다.\n\n" + Properties.Resources.Str02146 + dr["c_comp_name"].ToString(), Properties.Resources.Str01055);
                    return false;
                }

                
                if (dr["changereason"].ToString() != "01" && sDealDate != "" && sWriteData.Substring(0, 6) != sDealDate.Substring(0, 6))
                {// 기재사항착오정정이 아니고 거래일자가 동일월이 아닐때
                    MessageBox.Show(m_dr["seq"].ToString() + "번째 줄의 거래일자와 작성일자가 동일월이 아닙니다.\n\n" + Properties.Resources.Str02146 + dr["c_comp_name"].ToString(), Properties.Resources.Str01055);
                    return false;
                }
                

                if (dDetailSumVat != 0 && Math.Sign(dDetailSumAmt) != Math.Sign(dDetailSumVat))
                {
                    MessageBox.Show(m_dr["seq"].ToString() + "번째 상품의 공급가액과 부가세의 부호가 다릅니다.\n\n" + Properties.Resources.Str02146 + " " + dr["c_comp_name"].ToString(), Properties.Resources.Str01055);
                    return false;
                }

                if (dDetailSumAmt != Math.Round(dDetailSumAmt))
                {
                    MessageBox.Show(m_dr["seq"].ToString() + "번째 상품의 공급가액에 소수점이 포함되어 있습니다.\n\n" + Properties.Resources.Str02146 + " " + dr["c_comp_name"].ToString(), Properties.Resources.Str01055);
                    return false;
                }

                if (dDetailSumVat != Math.Round(dDetailSumVat))
                {
                    MessageBox.Show(m_dr["seq"].ToString() + "번째 상품의 부가세에 소수점이 포함되어 있습니다.\n\n" + Properties.Resources.Str02146 + " " + dr["c_comp_name"].ToString(), Properties.Resources.Str01055);
                    return false;
                }

                if (dDetailSumVat != 0)
                {
                    if (dr["tax_type"].ToString() == "0102" ||/*일반 - 면세*/
                        dr["tax_type"].ToString() == "0202" ||/*수정 - 면세*/
                        dr["tax_type"].ToString() == "0301" ||/*일반 - 영세*/
                        dr["tax_type"].ToString() == "0401")/*수정 - 영세*/
                    {
                        MessageBox.Show("면세계산서 또는 영세율 자료(" + m_dr["seq"].ToString() + "번째 상품)에 부가세가 입력되어 있습니다.\n\n" + Properties.Resources.Str02146 + " " + dr["c_comp_name"].ToString(), Properties.Resources.Str01055);
                        return false;
                    }
                }
                #endregion

                #region 합계체크

                double dDetailSumPAmt = 0;
                double dDetailSumPVat = 0;

                // Same full re-sum as in ETAX_Detail_Validation; the totals must match the header
                // exactly as doubles.
                for (int p = 0; p < _dTable.Rows.Count; p++)
                {
                    DataRow s_dr = _dTable.Rows[p];

                    dDetailSumPAmt = dDetailSumPAmt + double.Parse(s_dr["sup_amt"].ToString());
                    dDetailSumPVat = dDetailSumPVat + double.Parse(s_dr["vat"].ToString());
                }

                if (double.Parse(dr["sup_amt_sum"].ToString()) != dDetailSumPAmt)
                {
                    MessageBox.Show("내역의 공급가액 합산과 [합계란의 공급가액]이 일치하지 않습니다.\n\n" + Properties.Resources.Str02146 + " " + dr["c_comp_name"].ToString(), Properties.Resources.Str01055);
                    return false;
                }

                if (double.Parse(dr["vat_sum"].ToString()) != dDetailSumPVat)
                {
                    MessageBox.Show("내역의 세액 합산과 [합계란의 세액]이 일치하지 않습니다.\n\n" + Properties.Resources.Str02146 + " " + dr["c_comp_name"].ToString(), Properties.Resources.Str01055);
                    return false;
                }
                #endregion
            }
            #endregion

            return true;
        }

        public static bool ETAX_V3_Data2_Validation(DataTable _dTable_New, DataTable _dTable_Old)
        {
            // Compares an amended invoice, the first row of _dTable_New, with its original, the
            // first row of _dTable_Old. The original approval number and write date must be
            // present, and the supplier must match. A different buyer is allowed only for reason
            // 01, after confirmation.
            if (CheckCertifiDateYn() == false)
            {
                return false;
            }

            DataRow dr = _dTable_New.Rows[0];
            DataRow dr_old = _dTable_Old.Rows[0];

            //당초승인번호 확인
            if (dr["changebillappv"].ToString() == "")
            {
                MessageBox.Show("수정세금계산서의 당초 승인번호를 알수 없습니다.");
                return false;
            }

            //당초작성일자 확인
            if (dr["changebilldate"].ToString() == "")
            {
                MessageBox.Show("수정세금계산서의 당초 작성일자를 알수 없습니다.");
                return false;
            }

            //수정세금계산서와 당초세금계산서의 공급자가 다름
            if (dr["o_comp_sn"].ToString() != dr_old["o_comp_sn"].ToString())
            {
                MessageBox.Show("수정세금계산서와 당초세금계산서의 공급자가 서로 다릅니다.\n\n"
                                + "수정세금계산서:" + dr["o_comp_sn"].ToString() + " " + dr["o_comp_name"].ToString()
                                + "\n\n당초세금계산서:" + dr_old["o_comp_sn"].ToString() + " " + dr_old["o_comp_name"].ToString()
                                , Properties.Resources.Str01055);
                return false;
            }

            if (dr["c_comp_sn"].ToString() != dr_old["c_comp_sn"].ToString())
            {
                if (dr["changereason"].ToString() == "01")
                {
                    if (MessageBoxResult.No == MessageBox.Show("수정세금계산서와 당초세금계산서의 공급받는자가 서로 다릅니다.\n\n"
                                                    + "수정세금계산서:" + dr["c_comp_sn"].ToString() + " " + dr["c_comp_name"].ToString()
                                                    + "\n\n당초세금계산서:" + dr_old["c_comp_sn"].ToString() + " " + dr_old["c_comp_name"].ToString()
                                                    + "\n\n수정세금계산서 발행 가능여부에 대해서 반드시 국세청에 문의후 처리바랍니다.\n\n정말 수정계산서를 발행하시겠습니까?"
                                                    , Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
                    {
                        return false;
                    }
                }
                else
                {
                    //수정세금계산서와 당초세금계산서의 공급받는자가 다름
                    MessageBox.Show("수정세금계산서와 당초세금계산서의 공급받는자가 서로 다릅니다.\n\n"
                                    + "수정세금계산서:" + dr["c_comp_sn"].ToString() + " " + dr["c_comp_name"].ToString()
                                    + "\n\n당초세금계산서:" + dr_old["c_comp_sn"].ToString() + " " + dr_old["c_comp_name"].ToString()
                                    , Properties.Resources.Str01055);
                    return false;
                }
            }

            DateTime nToday = DateTime.Today;
            //작성일자
            string sWriteData_new;
            string sWriteData_new_view;
            string sWriteData_old;
            string sWriteData_old_view;

            if (dr["writedate"].GetType().Name == nToday.GetType().Name)
            {
                sWriteData_new = Convert.ToDateTime(dr["writedate"].ToString()).ToString("yyyyMMdd");
                sWriteData_new_view = Convert.ToDateTime(dr["writedate"].ToString()).ToString("yyyy-MM-dd");
            }
            else
            {
                sWriteData_new = dr["writedate"].ToString();
                sWriteData_new_view = DateTime.ParseExact(dr["writedate"].ToString(), "yyyyMMdd", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
            }

            if (dr_old["writedate"].GetType().Name == nToday.GetType().Name)
            {
                sWriteData_old = Convert.ToDateTime(dr_old["writedate"].ToString()).ToString("yyyyMMdd");
                sWriteData_old_view = Convert.ToDateTime(dr_old["writedate"].ToString()).ToString("yyyy-MM-dd");
            }
            else
            {
                sWriteData_old = dr_old["writedate"].ToString();
                sWriteData_old_view = DateTime.ParseExact(dr_old["writedate"].ToString(), "yyyyMMdd", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
            }

            // A different write date is refused for reasons 05 and 06, needs confirmation for
            // reason 01 and passes without a message for the rest.
            if (sWriteData_new != sWriteData_old)
            {
                if (dr["changereason"].ToString() == "05" || dr["changereason"].ToString() == "06")
                {
                    MessageBox.Show("수정세금계산서와 당초세금계산서의 작성일자가 서로 다릅니다.\n\n"
                                + "수정세금계산서:" + sWriteData_new_view
                                + "\n\n당초세금계산서:" + sWriteData_old_view
                                + "\n\n수정사유가 [기재사항 착오][공급가액 변동][재화환입][계약의 해제]인 경우만 수정가능합니다."
                                , Properties.Resources.Str01055);
                    return false;
                }
                else if (dr["changereason"].ToString() == "01")
                {
                    if (MessageBoxResult.No == MessageBox.Show("기재사항 착오정정 사유 중 [작성연월일을 잘못 기재한 경우]만 작성일자 수정이 가능합니다.\n\n"
                                    + "단, 발급시기에 적법하게 세금계산서를 발급하지 아니한 경우 작성년월일 착오기재로 수정세금계산서를 발급할 수 없으므로\n\n반드시 국세청에 문의후 처리바랍니다.\n\n"
                                    + "수정세금계산서:" + sWriteData_new_view
                                    + "\n\n당초세금계산서:" + sWriteData_old_view
                                    + "\n\n정말 수정계산서를 발행하시겠습니까?"
                                    , Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
                    {
                        return false;
                    }
                }
            }

            //[이중발행 정정], [재화환입], [계약의해제]는 마이너스 금액만 허용
            if (dr["changereason"].ToString() == "06" || dr["changereason"].ToString() == "03" || dr["changereason"].ToString() == "04")
            {
                // For example, supply -1000 with tax -100 gives -1100 and passes, while any total
                // of 0 or more is refused.
                if (double.Parse(dr["sup_amt_sum"].ToString()) + double.Parse(dr["vat_sum"].ToString()) >= 0)
                {
                    MessageBox.Show("수정사유가 [이중발행 정정], [재화환입], [계약의해제]인 경우 마이너스(-) 금액만 가능합니다.", Properties.Resources.Str01055);
                    return false;
                }
            }

            // Reason 05 requires vat_sum to be exactly 0; the supply amount is not checked here.
            if (dr["changereason"].ToString() == "05")
            {
                //내국신용장개설은 영세율(세액=0)만 허용
                if (double.Parse(dr["vat_sum"].ToString()) != 0)
                {
                    MessageBox.Show("수정사유가 [내국신용장개설]인 경우 새로 작성하는 세금계산서는 영세율(세액=0)만 가능합니다.", Properties.Resources.Str01055);
                    return false;
                }
            }


            return true;
        }
        public static bool IsValidateText(string sText, string sTitle, int iMaxLen = 0)
        {
            // Empty text passes. A '<' or '>' after the first character asks whether to swap angle
            // brackets for square ones, and No fails. Because the string is passed by value, the
            // replacements only change the text measured and shown here.
            if (sText == "" || sText == string.Empty)
            {
                return true;
            }

            if (sText.IndexOf("<") > 0)
            {//단어 <가 발견된 경우
                if (MessageBoxResult.Yes == MessageBox.Show("[" + sTitle + " - " + sText + "]에 제한된 특수문자(<)가 발견되었습니다.\n\n해당문자를 '[' 로 바꾼후 발행하시겠습니까?"
                                                                , Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
                {
                    sText = sText.Replace("<", "[");
                    sText = sText.Replace(">", "]");
                }
                else
                {
                    return false;
                }
            }

            if (sText.IndexOf(">") > 0)
            {//단어 >가 발견된 경우
                if (MessageBoxResult.Yes == MessageBox.Show("[" + sTitle + " - " + sText + "]에 제한된 특수문자(>)가 발견되었습니다.\n\n해당문자를 ']' 로 바꾼후 발행하시겠습니까?"
                                                    , Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
                {
                    sText = sText.Replace("<", "[");
                    sText = sText.Replace(">", "]");
                }
                else
                {
                    return false;
                }
            }

            // The full-width ampersand replaces the plain one before measuring, so the length
            // check counts the replaced character.
            sText = sText.Replace("&", "＆");

            if (iMaxLen > 0)
            {
                int iCharLen = 0;
                // GetKoreanLength gives the value compared with iMaxLen, and an iMaxLen of 0 skips
                // the check.
                iCharLen = MjLib.StringUtil.GetKoreanLength(sText);

                if (iCharLen > iMaxLen)
                {
                    MessageBox.Show(sTitle + "의 글자수가 너무 깁니다\n\n길이를 줄인후 발행하셔야 합니다\n\n"
                                    + "데이터: " + sText + "\n\n현재길이: " + iCharLen.ToString() + ", 허용길이:" + iMaxLen.ToString(), Properties.Resources.Str01055);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 진단 후 리스트에서 오류를 표시하기 위한 함수
        /// </summary>
        /// <param name="sText"></param>
        /// <param name="sTitle"></param>
        /// <param name="iMaxLen"></param>
        /// <param name="_sTemp"></param>
        /// <returns></returns>
        public static bool IsValidateText_Mutil(string sText, string sTitle, int iMaxLen, out string _sTemp)
        {
            // Same rules as IsValidateText without prompts: brackets are replaced silently and
            // only the length can fail. The failure text is returned in _sTemp for the batch list,
            // and _sTemp is empty on success.
            _sTemp = string.Empty;//전자세금계산서 진단 리스트에 보여줄 오류 출력문

            if (sText == "" || sText == string.Empty)
            {
                return true;
            }

            if (sText.IndexOf("<") > 0)
            {//단어 <가 발견된 경우
                sText = sText.Replace("<", "[");
                sText = sText.Replace(">", "]");
            }

            if (sText.IndexOf(">") > 0)
            {//단어 >가 발견된 경우
                sText = sText.Replace("<", "[");
                sText = sText.Replace(">", "]");
            }

            sText = sText.Replace("&", "＆");

            if (iMaxLen > 0)
            {
                int iCharLen = 0;
                iCharLen = MjLib.StringUtil.GetKoreanLength(sText);

                if (iCharLen > iMaxLen)
                {
                    _sTemp = sTitle + "의 글자수가 너무 깁니다.\n길이를 줄인후 발행하셔야 합니다.\n"
                            + "데이터: " + sText + "\n[현재길이: " + iCharLen.ToString() + ", 허용길이:" + iMaxLen.ToString() + "]";
                    return false;
                }
            }
            return true;
        }

        /*문자전송*/
        private static bool SendSms(DataRow _dRow,Window _wnd)
        {
            // The SMS goes from the supplier's phone to the buyer's phone, with hyphens removed
            // from both.
            string rscvNum = _dRow["o_tax_charge_hpno"].ToString();
            string destNum = _dRow["c_tax_charge_hpno"].ToString();

            rscvNum = rscvNum.Replace("-", "");
            destNum = destNum.Replace("-", "");

            if (destNum == string.Empty)
            {
                return false;
            }
            // The buyer number must be non-empty and start with "01"; otherwise the method returns
            // false without sending.
            if (destNum.Substring(0,2) != "01")
            {
                return false;
            }

            if (destNum == "")
            {
                destNum = "010-000-0000";
            }

            string smsTxt;
            // The supplier name is cut to 20 bytes and the buyer's email is added when present;
            // GetWordByByte then cuts the whole text to 80 bytes.
            if (_dRow["c_tax_charge_email"].ToString() == "")
            {
                smsTxt = MjLib.StringUtil.GetWordByByte(_dRow["o_comp_name"].ToString(), 20) + "로부터 세금계산서 발급";
            }
            else
            {
                smsTxt = MjLib.StringUtil.GetWordByByte(_dRow["o_comp_name"].ToString(), 20) + "로부터 세금계산서 발급. 수신메일:" + _dRow["c_tax_charge_email"].ToString();
            }

            smsTxt = MjLib.StringUtil.GetWordByByte(smsTxt, 80);

            long nRetVal;

            // The send is tagged with AppKinds.CS, and only its success flag is used.
            if (PhpBridgeDialog.SmsSend(_wnd, m_sUserID, m_sUserPWD, smsTxt, rscvNum, destNum, AppKinds.CS.ToString(), out nRetVal, false) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 서버에서 확인한 접속 주소를 가져온다.
        /// </summary>
        /// <returns></returns>
        public static string GetPublicIP()
        {
            // Returns the HOST that MySQL reports in PROCESSLIST for this connection, which for
            // TCP connections has the form host:port. It returns empty when the connection or
            // query gives nothing.
            string sRtn = "";
            string sSql;
            DataTable dt;
            
            Database db = new DbMySQL();

            if (db.OpenDB(EBILL_DB_HOST, Crypto.DecryptAES128(EBILL_DB_NAME, GVar.CRYPT_KEY), Crypto.DecryptAES128(EBILL_DB_USER, GVar.CRYPT_KEY), Crypto.DecryptAES128(EBILL_DB_PWD, GVar.CRYPT_KEY), ";allow user variables=true;") == false)
            {
                db.CloseDB(true);
                return sRtn;
            }
            
            // CONNECTION_ID() limits the row to the connection just opened here.
            sSql = "SELECT `HOST` FROM `information_schema`.`PROCESSLIST` WHERE ID = CONNECTION_ID()";
            dt = db.GetDataTable(sSql, true, false);

            if (dt.Rows.Count == 0)
            {
                db.CloseDB(true);
                return sRtn;
            }

            sRtn = dt.Rows[0]["HOST"].ToString();

            db.CloseDB(true);

            return sRtn;
        }

        public static bool OPNET_GetIsDupBill(string _sBuyBizNo, string _sWritedate, double _dAmount , double _dVat, out int _iCnt)
        {
            // Counts invoices on the server from the logged-in supplier to the given buyer with
            // the same write date, supply amount and tax, ignoring send status D. When more than
            // one exists, invoices of the same date with negated amounts are subtracted; for
            // example, 3 matches and 1 negative counterpart leave 2. It returns false with a
            // message on any lookup error.
            long lBuyNo;

            _iCnt = 1;

            DataTable dt1 = null;
            DataTable dt2 = null;
            DataTable dt3 = null;

            Database db = new DbMySQL();

            if (db.OpenDB(EBILL_DB_HOST, Crypto.DecryptAES128(EBILL_DB_NAME, GVar.CRYPT_KEY), Crypto.DecryptAES128(EBILL_DB_USER, GVar.CRYPT_KEY), Crypto.DecryptAES128(EBILL_DB_PWD, GVar.CRYPT_KEY), ";allow user variables=true;") == false)
            {
                db.CloseDB(true);
                MessageBox.Show("전자세금계산서 서버접속중 오류가 발행하였습니다.\n\n잠시후 다시 시도하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            string sQuery = string.Empty;

            sQuery = "select BUSNID_ID";
            sQuery += " from tn_aaaa";
            sQuery += " where BUSNID = '" + priv_EscapeSql(_sBuyBizNo) + "'";

            dt1 = db.GetDataTable(sQuery, true, false);

            if (dt1.Rows.Count == 0)
            {
                db.CloseDB(true);
                MessageBox.Show("중복발행건수 존재여부 확인 중 오류가 발생하였습니다.\n\n오류내용 : 공급받는자를 알수 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            // The buyer's business ID replaces the business number in the next queries.
            lBuyNo = long.Parse(dt1.Rows[0]["BUSNID_ID"].ToString());

            sQuery = "select count(*) as cnt";
            sQuery += " from tn_eaaa as a";
            sQuery += " where a.WRITE_DT = '" + priv_EscapeSql(_sWritedate) + "'";
            sQuery += " and a.SUPLER_BUSNID_ID = " + m_nBizID;
            sQuery += " and a.DMDER_BUSNID_ID = " + lBuyNo.ToString();
            sQuery += " and DECODE(a.SUP_AMT_SM,'12345678') = " + _dAmount.ToString();
            sQuery += " and DECODE(a.TX_SM,'12345678') = " + _dVat.ToString();
            sQuery += " and a.SND_STATUS_CD<>'D'";

            dt2 = db.GetDataTable(sQuery, true, false);

            if (dt2.Rows.Count == 0)
            {
                db.CloseDB(true);
                MessageBox.Show("이중발행건수 존재여부 확인 중 오류가 발생하였습니다.", Properties.Resources.Str01055);
                return false;
            }

            DataRow dr1 = dt2.Rows[0];
            _iCnt = int.Parse(dr1["cnt"].ToString());

            // Netting happens only above one match, so a single match stays 1 even if a negative
            // counterpart exists.
            if (_iCnt > 1)
            {//결과가 1건 초과
                //같은 금액의 마이너스 발행건수를 제외한다.
                sQuery = "select count(*) as cnt";
                sQuery += " from tn_eaaa as a";
                sQuery += " where a.WRITE_DT = '" + priv_EscapeSql(_sWritedate) + "'";
                sQuery += " and a.SUPLER_BUSNID_ID = " + m_nBizID;
                sQuery += " and a.DMDER_BUSNID_ID = " + lBuyNo.ToString();
                sQuery += " and DECODE(a.SUP_AMT_SM,'12345678') = " + (_dAmount * -1).ToString();
                sQuery += " and DECODE(a.TX_SM,'12345678') = " + (_dVat * -1).ToString();
                sQuery += " and a.SND_STATUS_CD<>'D'";

                dt3 = db.GetDataTable(sQuery, true, false);

                if (dt3.Rows.Count == 0)
                {
                    db.CloseDB(true);
                    MessageBox.Show("이중발행건수 존재여부 확인 중 오류가 발생하였습니다.", Properties.Resources.Str01055);
                    return false;
                }

                DataRow dr2 = dt3.Rows[0];

                _iCnt = _iCnt - int.Parse(dr2["cnt"].ToString());
            }

            db.CloseDB(true);

            return true;
        }
        /// <summary>
        /// 전자세금계산서 비고사항 수정세금계산서 문구
        /// </summary>
        /// <param name="_dROriginal"></param>
        public static void GetChangeEtaxBigo(DataRow _dROriginal)
        {
            // Writes the standard remarks for an amended invoice into remarks_m. Reasons 01 and 06
            // set the formatted original approval number and replace any existing text. Reasons
            // 02, 03 and 04 set the original write date plus the approval number. changebilldate
            // is parsed first, so it must be yyyyMMdd even for rows that are not amended.
            DateTime changedate = System.DateTime.ParseExact(_dROriginal["changebilldate"].ToString(), "yyyyMMdd", CultureInfo.InvariantCulture);

            if (_dROriginal["tax_type"].ToString().Substring(0, 2) == "02" || _dROriginal["tax_type"].ToString().Substring(0, 2) == "04")
            {//수정세금계산서일땐 당초 작성일자, 승인번호를 비고에 기재.
                switch (_dROriginal["changereason"].ToString())
                {                    
                    case "01":
                        _dROriginal["remarks_m"] = "당초 승인번호(" + OPNET_FormatNumb(_dROriginal["changebillappv"].ToString()) + ")";
                        break;
                    case "02":
                        _dROriginal["remarks_m"] = "";
                        _dROriginal["remarks_m"] = _dROriginal["remarks_m"].ToString() + "당초 작성일자(" + changedate.ToString("yyyy-MM-dd") + ")";
                        if (_dROriginal["remarks_m"].ToString() != "")
                        {
                            _dROriginal["remarks_m"] = _dROriginal["remarks_m"].ToString() + ",";
                        }
                        _dROriginal["remarks_m"] = _dROriginal["remarks_m"].ToString() + "당초 승인번호(" + OPNET_FormatNumb(_dROriginal["changebillappv"].ToString()) + ")";
                        break;
                    case "06":                        
                        _dROriginal["remarks_m"] = "당초 승인번호(" + OPNET_FormatNumb(_dROriginal["changebillappv"].ToString()) + ")";
                        break;
                    case "03":
                        _dROriginal["remarks_m"] = "";
                        _dROriginal["remarks_m"] = _dROriginal["remarks_m"].ToString() + "당초 작성일자(" + changedate.ToString("yyyy-MM-dd") + ")";
                        if (_dROriginal["remarks_m"].ToString() != "")
                        {
                            _dROriginal["remarks_m"] = _dROriginal["remarks_m"].ToString() + ",";
                        }
                        _dROriginal["remarks_m"] = _dROriginal["remarks_m"].ToString() + "당초 승인번호(" + OPNET_FormatNumb(_dROriginal["changebillappv"].ToString()) + ")";
                        break;
                    case "04":
                        _dROriginal["remarks_m"] = "";
                        _dROriginal["remarks_m"] = _dROriginal["remarks_m"].ToString() + "당초 작성일자(" + changedate.ToString("yyyy-MM-dd") + ")";
                        if (_dROriginal["remarks_m"].ToString() != "")
                        {
                            _dROriginal["remarks_m"] = _dROriginal["remarks_m"].ToString() + ",";
                        }
                        _dROriginal["remarks_m"] = _dROriginal["remarks_m"].ToString() + "당초 승인번호(" + OPNET_FormatNumb(_dROriginal["changebillappv"].ToString()) + ")";
                        break;
                }

                // AcceptChanges marks the row unchanged, so the new remarks do not appear as a
                // pending edit of the table.
                _dROriginal.AcceptChanges();
            }
        }

        public static void IDinit()
        {
            // Ends the session, so the next OPNET_LogIn opens the login window. The server date
            // and price list stay as they were.
            m_sUserID = "";
            m_sUserPWD = "";
            m_sSaUpNo = "";
            m_nBizID = "";
            m_sCertifiNo = "";
            m_sCertifiDate = "";
        }

        /// <summary>
        /// 공인인증서 만료기간 체크
        /// </summary>
        /// <returns></returns>
        public static bool CheckCertifiDateYn()
        {
            // Parses m_sCertifiDate, which must already be set by a successful OPNET_Init. The
            // expiry is midnight, so the check fails from the first moment of the expiry day.
            if (Convert.ToDateTime(m_sCertifiDate) <= DateTime.Now)
            {
                MessageBox.Show("공인인증서의 유효기간이 지났거나 금일까지 입니다. 갱신된 공인인증서를 등록바랍니다.\n\n만약 인증서 만기일자가 오늘인 경우 [SYN002] 오류가 발생될 가능성이 있기 때문에 인증서를 갱신하여 등록해 주시길 바랍니다.\n\n" + Properties.Resources.Str06477 + " " + Convert.ToDateTime(m_sCertifiDate).ToString("yyyy-MM-dd") + "\n\n" + Properties.Resources.Str04049, Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        /// <summary>
        /// SMTP 설정값 업데이트
        /// </summary>
        public static bool UpdateMemberRow(DataRow _dtRow)
        {
            // Saves the SMTP settings from _dtRow using the separate SMTP account: first the
            // logged-in member's row, then the other members sharing its companyNum. It returns
            // false if either update reports no affected rows. The second step is skipped when no
            // other members share the number.
            Database db = new DbMySQL();

            if (db.OpenDB(EBILL_DB_HOST, Crypto.DecryptAES128(EBILL_DB_NAME, GVar.CRYPT_KEY), Crypto.DecryptAES128(EBILL_SMTP_DB_USER, GVar.CRYPT_KEY), Crypto.DecryptAES128(EBILL_SMTP_DB_PWD, GVar.CRYPT_KEY), ";allow user variables=true;") == false)
            {
                db.CloseDB(true);
                MessageBox.Show("전자세금계산서 서버접속중 오류가 발행하였습니다.\n\n잠시후 다시 시도하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            // The member's own row is written first, and the shared-number step excludes it, so
            // each row is updated once.
            if (UpdateMembersTable(db, _dtRow) == false)
            {
                db.CloseDB(true);
                return false;
            }

            if (UpdateSameCompanyNumTable(db, _dtRow) == false)
            {
                db.CloseDB(true);
                return false;
            }

            db.CloseDB(true);

            return true;
        }

        /// <summary>
        /// smtp에 등록된 정보를 가져온다.
        /// </summary>
        /// <returns></returns>
        public static DataTable GetSmtpInfoDataTable(string _userId)
        {
            Database db = new DbMySQL();

            if (db.OpenDB(EBILL_DB_HOST, Crypto.DecryptAES128(EBILL_DB_NAME, GVar.CRYPT_KEY), Crypto.DecryptAES128(EBILL_SMTP_DB_USER, GVar.CRYPT_KEY), Crypto.DecryptAES128(EBILL_SMTP_DB_PWD, GVar.CRYPT_KEY), ";allow user variables=true;") == false)
            {
                db.CloseDB(true);
                MessageBox.Show("전자세금계산서 서버접속중 오류가 발행하였습니다.\n\n잠시후 다시 시도하여 주십시오.", Properties.Resources.Str01055);
                return null;
            }

            string qry = string.Empty;
            StringBuilder sb = new StringBuilder();

            DataTable dt = null;

            // Selects the row of the logged-in m_sUserID. mail_user_pass is decrypted in SQL with
            // AES_DECRYPT and the decrypted KEY, then converted to utf8.
            qry = "SELECT companyNum, mail_tran_type, mail_host, mail_user_id, mail_from, mail_port, mail_gmail_yn, ";
            qry += string.Format(" CONVERT(AES_DECRYPT(mail_user_pass, '{0}') USING 'utf8') AS mail_user_pass", Crypto.DecryptAES128(KEY, GVar.CRYPT_KEY));
            qry += " FROM members ";
            qry += string.Format(" WHERE userid = '{0}' ", priv_EscapeSql(m_sUserID));

            dt = db.GetDataTable(qry, true, false);

            db.CloseDB(true);

            return dt;
        }

        private static bool UpdateMembersTable(Database _db, DataRow _dtRow)
        {
            string qry = string.Empty;
            StringBuilder sb = new StringBuilder();

            // The mail columns are appended from _dtRow through the Database helpers, and the row
            // is chosen by m_sUserID.
            qry = "UPDATE members SET ";

            _db.UpdateAppendN(sb, _dtRow, "mail_tran_type");
            _db.UpdateAppendA(sb, _dtRow, "mail_host");
            _db.UpdateAppendA(sb, _dtRow, "mail_user_id");
            _db.UpdateAppendA(sb, _dtRow, "mail_from");
            _db.UpdateAppendA(sb, _dtRow, "mail_port");
            _db.UpdateAppendA(sb, _dtRow, "mail_gmail_yn");
            

            // The password clause starts with a comma, so it needs the earlier appends to have
            // written at least one assignment. The value is encrypted in SQL with the decrypted
            // KEY.
            sb.AppendFormat(" ,mail_user_pass = AES_ENCRYPT('{0}', '{1}')", priv_EscapeSql(_dtRow["mail_user_pass"].ToString()), Crypto.DecryptAES128(KEY, GVar.CRYPT_KEY));
            sb.AppendFormat(" WHERE userid = '{0}'", priv_EscapeSql(m_sUserID));

            qry += sb.ToString();

            if (_db.ExecuteNonQuery(qry) <= 0)
            {
                return false;
            }

            return true;
        }

        private static bool UpdateSameCompanyNumTable(Database _db, DataRow _dtRow)
        {
            string qry = string.Empty;
            StringBuilder sb = new StringBuilder();

            // Counts the other members with the same companyNum; when there are none, it returns
            // true without running an update.
            if (Convert.ToInt32(_db.ExecuteScalar(string.Format("SELECT COUNT(*) FROM members WHERE companyNum = '{0}' AND userid <> '{1}'", priv_EscapeSql(_dtRow["companyNum"].ToString()), priv_EscapeSql(m_sUserID)), false)) <= 0)
            {
                return true;
            }

            qry = "UPDATE members SET ";

            _db.UpdateAppendN(sb, _dtRow, "mail_tran_type");
            _db.UpdateAppendA(sb, _dtRow, "mail_host");
            _db.UpdateAppendA(sb, _dtRow, "mail_user_id");
            _db.UpdateAppendA(sb, _dtRow, "mail_from");
            _db.UpdateAppendA(sb, _dtRow, "mail_port");
            _db.UpdateAppendA(sb, _dtRow, "mail_gmail_yn");

            sb.AppendFormat(" , mail_user_pass = AES_ENCRYPT('{0}', '{1}')", priv_EscapeSql(_dtRow["mail_user_pass"].ToString()), Crypto.DecryptAES128(KEY, GVar.CRYPT_KEY));
            // Targets every row with this companyNum except the logged-in member's, which
            // UpdateMembersTable already wrote.
            sb.AppendFormat(" WHERE companyNum = '{0}'", priv_EscapeSql(_dtRow["companyNum"].ToString()));
            sb.AppendFormat(" AND userid <> '{0}'", priv_EscapeSql(m_sUserID));

            qry += sb.ToString();

            if (_db.ExecuteNonQuery(qry) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// SQL 문자열 값 이스케이프
        /// </summary>
        private static string priv_EscapeSql(string _sValue)
        {
            // Doubles backslashes and single quotes so a value can sit inside a quoted MySQL
            // literal; for example, O'Neil becomes O''Neil and a\b becomes a\\b. Null gives an
            // empty string. Only quoted values pass through here; numbers such as m_nBizID are
            // concatenated directly.
            if (_sValue == null)
            {
                return string.Empty;
            }

            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        #region unix 시간으로 변환
        /// <summary>
        /// 날짜를 유닉스타임으로 변환
        /// </summary>
        /// <param name="dt">날짜</param>
        /// <returns>Unix타임</returns>
        public static long DateToUnixTimestamp(DateTime dt)
        {
            // ToUniversalTime treats Local and Unspecified kinds as local time, so a parsed local
            // minute is shifted by the PC's UTC offset. The cast then drops any fraction of a
            // second.
            DateTime utcTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            TimeSpan unixTimeSpan = dt.ToUniversalTime() - utcTime;
            return (long)unixTimeSpan.TotalSeconds;
        }
        #endregion
        #endregion

    }
}

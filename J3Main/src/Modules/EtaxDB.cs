/*
 * Holds one shared MySQL connection for the e-tax-invoice service. Every query helper opens it
 * lazily, and it is reused until EtaxDBClose. The class also keeps an in-memory list of business
 * numbers whose login has passed during this run. The static constructor first lets named entries
 * in GVar.ServerData replace the default hosts for the invoice database, the web login database
 * and the FTP server. CheckPWD confirms the business number is registered, then CheckMemberID
 * checks the ID and password on a separate short-lived connection and cross-checks the business
 * number. On success the number joins the pass list that IsPassMember and SealupLoad consult.
 */
using System;
using System.Windows;
using System.IO;

namespace J3Main.Modules
{
    internal static class EtaxDB
    {
        #region Properties;

        //-- DB Connection 문자열 Build;
        private static string MYSQL_HOST = "203.0.113.10";
        private static string WEB_DB_HOST = "203.0.113.10";
        private static string FTP_HOST = "203.0.113.11";
        /// <summary>
        /// The user, password and database name are stored encrypted and are decrypted with
        /// GVar.CRYPT_KEY only when a connection is opened; CheckMemberID reuses the same database
        /// name on the web login host.
        /// </summary>
        private const string MYSQL_USER = "ENCRYPTED_DB_USER_PLACEHOLDER";
        private const string MYSQL_PW = "ENCRYPTED_DB_PASSWORD_PLACEHOLDER";
        private const string MYSQL_DB = "ENCRYPTED_DB_NAME_PLACEHOLDER";

        //-- DB 관련 Object;
        public static bool m_bDBOpened = false;
        /// <summary>
        /// The single connection used by every _ETAX helper and by IsJoinedMember and CheckPWD;
        /// CheckMemberID never uses it.
        /// </summary>
        private static MjLib.DB.Database m_EtaxEmailDB = new MjLib.DB.DbMySQL();

        //-- 대전이 없을때 요금;
        private static long m_nFee_Base;
        private static long m_nFee_SMS;

        //-- 한번이라도 포인트 조회한 거래처;
        private static int m_iPassCount;
        private static string[] m_sPassMembers = new string[1];
        private static string[] m_sCashUserID = new string[1];

        #endregion
        #region Constructor;

        /// <summary>
        /// Runs once before the class is first used. Each block looks up one server entry by name
        /// and overrides the default host only when the entry exists and has a non-empty host, so a
        /// missing entry keeps the built-in value.
        /// </summary>
        static EtaxDB() 
        {
	        {
                ServerInfo si = GVar.ServerData.GetServerByName("전자계산서");
                if (si != null && string.IsNullOrEmpty(si.host) == false)
                {
                    MYSQL_HOST = si.host;
                }
	        }
	        {
                ServerInfo si = GVar.ServerData.GetServerByName("엠제이소프트_웹_로그인");
                if (si != null && string.IsNullOrEmpty(si.host) == false)
                {
                    WEB_DB_HOST = si.host;
                }
	        }
	        {
                ServerInfo si = GVar.ServerData.GetServerByName("도장FTP");
                if (si != null && string.IsNullOrEmpty(si.host) == false)
                {
                    FTP_HOST = si.host;
                }
	        }
        }
        
        #endregion

        #region EtaxDBOpen

        //-- 전자계산서 DB 오픈하기;
        static bool ETaxDBOpen(Window _win)
        {
            // Returns true at once when already open, so callers can call it before every query.
            // Any exception from decryption or OpenDB is passed to GMod.ExceptionCommon and
            // becomes false; m_bDBOpened stays false, so the next call tries again.
            try
            {
                if(m_bDBOpened)
                    return true;
                
                // The extra connection-string option enables user variables in the SQL sent over
                // this connection.
                if (!m_EtaxEmailDB.OpenDB(MYSQL_HOST, MjLib.Crypto.DecryptAES128(MYSQL_DB, GVar.CRYPT_KEY), MjLib.Crypto.DecryptAES128(MYSQL_USER, GVar.CRYPT_KEY), MjLib.Crypto.DecryptAES128(MYSQL_PW, GVar.CRYPT_KEY), ";allow user variables=true;"))
                {
                    return false;
                }

                m_bDBOpened = true;
                return true;
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return false;
            }
        }

        #endregion
        #region  EtaxDBClose

        //-- 전자계산서 DB 닫기;
        public static void EtaxDBClose()
        {
            // Closing when nothing is open does nothing, so repeated calls are harmless.
            if(!m_bDBOpened)
                return;

            m_EtaxEmailDB.CloseDB();
            m_bDBOpened = false;
        }

        #endregion
        #region  IsJoinedMember

        //-- 기존에 On가입된 경우 확인;
        public static bool IsJoinedMember(Window _win, string _sCompSn)
        {
            string sSQL = string.Empty;

            if(!ETaxDBOpen(_win))
                return false;

            // Registration means at least one bill_mijin row with a matching companyNum. The
            // number goes through GMod.CnvSQLData before it is placed in the WHERE text, and a
            // failed open returns false, the same as not registered.
            sSQL = "companyNum = '" + GMod.CnvSQLData(_sCompSn) + "'";

            if(GetSQLCount_ETAX(_win, "bill_mijin", sSQL) > 0)
                return true;

            return false;
        }

        #endregion
        #region  IsPassMember

        //-- 세션이 유지 되는지 확인;
        public static bool IsPassMember(string _sCompSn)
        {
            // Scans only the filled slots and compares exact strings, so "123-45-67890" and
            // "1234567890" count as different members.
            for(int i = 0; i < m_iPassCount; i++)
            {
                if(m_sPassMembers[i] == _sCompSn)
                    return true;
            }

            return false;
        }

        #endregion
        #region  CheckPWD

        /// <summary>
        /// Returns true only when the business number is registered, the ID and password match, and
        /// the business number linked to that login agrees; only then is the number recorded in the
        /// pass list.
        /// </summary>
        public static bool CheckPWD(Window _win, string _sCompSn, string _sID, string _sPwd)
        {
            string sSQL = string.Empty;

            if(!ETaxDBOpen(_win))
                return false;

            //-- 등록이 안되면, 패스;
            sSQL = "companyNum = '" + GMod.CnvSQLData(_sCompSn) + "'";

            // An unregistered number stops here with a message, before any credential check.
            if(GetSQLCount_ETAX(_win, "bill_mijin", sSQL) == 0)
            {
                MessageBox.Show("이메일계산서에 가입되지 않은 사업자번호 입니다. 먼저 가입후 사용가능합니다.\r\n\r\n문의: 1500-0000", J3Main.Properties.Resources.Str01055);
                return false;
            }

            //-- 로그인정보 일치여부 검사;
            if (!CheckMemberID(_win, _sCompSn, _sID, _sPwd))
                return false;

            //-- 패스 추가;
            int i = 0;
            // If the loop runs to the end, i equals m_iPassCount and the number is new; a repeated
            // successful login for the same number adds no duplicate and keeps the first ID stored
            // for it.
            for(i = 0; i < m_iPassCount; i++)
            {
                if(m_sPassMembers[i] == _sCompSn)
                    break;
            }
            if(i == m_iPassCount)
            {
                // Writes into the spare slot, then grows both arrays to count + 1. Example: with
                // one member the count is 1 and the length 2; adding one writes slot 1, the count
                // becomes 2 and the length 3.
                m_sCashUserID[m_iPassCount] = _sID;
                m_sPassMembers[m_iPassCount] = _sCompSn;
                m_iPassCount++;
                Array.Resize(ref m_sPassMembers, m_iPassCount + 1);
                Array.Resize(ref m_sCashUserID, m_iPassCount + 1);
            }

            return true;
        }

        #endregion
        #region  SQLExecute_ETAX

        //-- SQL 실행 (INSERT, UPDATE 등 리턴값이 없을 때;
        public static long SQLExecute_ETAX(Window _win, string _sSQL)
        {
            // Returns 0 without running the statement when the connection cannot be opened;
            // otherwise it returns the ExecuteNonQuery result.
            if (!ETaxDBOpen(_win))
                return 0;
            return m_EtaxEmailDB.ExecuteNonQuery(_sSQL);
        }

        #endregion
        #region  GetSQLCount_ETAX

        //-- SQL 실행 (SELECT COUNT 함수 리턴);
        public static long GetSQLCount_ETAX(Window _win, string _sTBL, string sWHERE = "")
        {
            string sSQL = string.Empty;
            if (!ETaxDBOpen(_win))
                return 0;
            // The WHERE text is appended as given, so callers escape their values first, as
            // IsJoinedMember and CheckPWD do; an empty sWHERE counts every row in the table.
            sSQL = "SELECT COUNT(*) FROM " + _sTBL;

            if (sWHERE != string.Empty)
                sSQL = sSQL + " WHERE " + sWHERE;

            // The scalar result is converted by GMod.ConvertToLong.
            return GMod.ConvertToLong(m_EtaxEmailDB.ExecuteScalarObject(sSQL));
        }

        #endregion
        
        /// <summary>
        /// Uses its own connection to the web login host, opened and closed within this call, so it
        /// never changes m_EtaxEmailDB or m_bDBOpened.
        /// </summary>
        public static bool CheckMemberID(Window _win, string _sCompSn, string _sID, string _sPwd)
        {
            bool bRes = false;
            string sSQL = string.Empty;

            MjLib.DB.Database db = new MjLib.DB.DbMySQL();
            if (!db.OpenDB(WEB_DB_HOST, MjLib.Crypto.DecryptAES128(MYSQL_DB, GVar.CRYPT_KEY), MjLib.Crypto.DecryptAES128("ENCRYPTED_WEB_DB_USER_PLACEHOLDER", GVar.CRYPT_KEY), MjLib.Crypto.DecryptAES128("ENCRYPTED_WEB_DB_PASSWORD_PLACEHOLDER", GVar.CRYPT_KEY), ";allow user variables=true;"))
            {
                db.CloseDB();
                return false;
            }

            sSQL =      "SELECT COUNT(*) as Cnt FROM member";
            sSQL += " WHERE Mid = '" + GMod.CnvSQLData(_sID, false) + "'";
            sSQL += " AND Mpassword = '" + GMod.CnvSQLData(_sPwd, false) + "'";

            // bRes records whether a member row matched both ID and password; it is returned only
            // after the business-number checks below, so a mismatch there returns false even with
            // valid credentials.
            if (GMod.ConvertToInt(db.ExecuteScalarObject(sSQL)) > 0)
            {
                bRes = true;
            }
            else
            {
                bRes = false;
            }
            db.CloseDB();

            //-- 회원계정 로그인 정보로 사업자번호 찾기;
            string sBizNum = string.Empty;
            // Looks up the business number registered for the login ID; a failed lookup is
            // reported as an unregistered number.
            if (MjWpfForms.PhpBridge.PhpBridgeDialog.GetBizNumFromUserID(_win, _sID, out sBizNum, false) == false)
            {
                MessageBox.Show("이메일계산서에 가입되지 않은 사업자번호 입니다. 먼저 가입후 사용가능합니다.\r\n\r\n문의: 1500-0000", J3Main.Properties.Resources.Str01055);
                return false;
            }

            // Hyphens are stripped only from _sCompSn, so "123-45-67890" matches a stored
            // "1234567890".
            if (sBizNum != _sCompSn.Replace("-",""))
            {
                MessageBox.Show("포인트 충전시 등록된 사업자번호와 현재 처리하려는 사업자번호가 일치하지 않습니다.\r\n\r\n등록된 사업자번호:" + sBizNum + "\r\n처리할 사업자번호:" + _sCompSn.Replace("-","") + "\r\n", J3Main.Properties.Resources.Str01055);
                return false;
            }

            return bRes;
        }

        /// <summary>
        /// Unless bSkipPassChecking is set, the business number must already be in the pass list
        /// that CheckPWD fills.
        /// </summary>
        public static bool SealupLoad(string sCompSn, string sImageFilePath, bool bSkipPassChecking = false)
        {
            if (!bSkipPassChecking && IsPassMember(sCompSn) == false)
            {
                MessageBox.Show("전자계산서 인증실패!");
                return false;
            }

            // The extension check takes the last four characters in lower case, so "seal.GIF"
            // passes; a path shorter than four characters makes Substring throw.
            if (sImageFilePath.Substring(sImageFilePath.Length - 4, 4).ToLower() != ".gif")
            {
                MessageBox.Show("전자계산서는 gif파일만 가능합니다.\r\n\r\n" + sImageFilePath);
                return false;
            }

            // The limit is 1,000,000 bytes as reported by GMod.GetFileSize.
            if (GMod.GetFileSize(sImageFilePath) > 1000000)
            {
                MessageBox.Show("파일의 용량이 커서 전송할 수 없습니다.\r\n용량제한 : 1MB");
                return false;
            }

            FtpUtils mFTP = new FtpUtils(FTP_HOST, MjLib.Crypto.DecryptAES128("ENCRYPTED_FTP_USER_PLACEHOLDER", GVar.CRYPT_KEY), MjLib.Crypto.DecryptAES128("ENCRYPTED_FTP_PASSWORD_PLACEHOLDER", GVar.CRYPT_KEY), "21");

            // The image is copied next to the executable and named with the business number plus
            // the extension, e.g. "1234567890.gif", replacing any earlier copy; that copy is what
            // gets uploaded.
            string sNewFile = AppDomain.CurrentDomain.BaseDirectory + sCompSn + sImageFilePath.Substring(sImageFilePath.Length - 4, 4).ToLower();
            
            File.Copy(sImageFilePath, sNewFile, true);
            if (File.Exists(sNewFile))
            {
                mFTP.Upload("", sNewFile, "", true);
            }

            return false;
        }
    }
}

/*
 * Turns an incoming caller number into a customer lookup, a list entry and a popup. Numbers reach
 * InputSeeID from CIDClient and the Brumi line events, and they reach InputSeeID_DCS; both call
 * AddCIDList. AddCIDList opens its own MySQL connection with the configured user plus a _tmp
 * suffix, looks for the customer whose phone fields end with the formatted number, and appends a
 * ListViewLog to a list. Popups are created through the application Dispatcher, so they run on the
 * UI thread. Open creates the lists before numbers arrive, and Close ends the network client and
 * server and drops both lists. InsertCallHistory and UpdateCallHistory write call records through
 * CallHistoryTable.
 */
using System;
using MjLib.DB;
using System.Data;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MjLib;
using BrumiOcxA;
using J3Main.DbObject;

namespace J3Main.Modules {
  public static class CIDManager {
    #region ShellExecute 선언 부
    /// <summary>
    /// Set only by the Brumi connection events; Open resets it to false.
    /// </summary>
    public static bool bSeeIDOpened = false;
    public const int SW_HIDE = 0;
    public const int SW_SHOWNORMAL = 1;
    public const int SW_NORMAL = 1;
    public const int SW_SHOWMINIMIZED = 2;
    public const int SW_SHOWMAXIMIZED = 3;
    public const int SW_MAXIMIZE = 3;
    public const int SW_SHOWNOACTIVATE = 4;

    /// <summary>
    /// Win32 ShellExecute, used by OpenCIDViewer to start MjNotice.exe; nShowCmd takes one of the
    /// SW_ values above.
    /// </summary>
    [DllImport("shell32.dll")]
    public static extern int ShellExecute(IntPtr hWnd,
      string lpOperation,
      string lpFile,
      string lpParameters,
      string lpDirectory,
      int nShowCmd);
    #endregion

    #region Brumi 모듈 선언 부
    private static BrumiOcxAA[] m_Brumi;
    #endregion

    /// <summary>
    /// Null until Open and again after Close; AddCIDList swallows the exception from adding to a
    /// null list, so a lookup still returns its entry.
    /// </summary>
    public static List<ListViewLog> CIDList = null;
    public static List<ListViewLog> CIDList_Standby = null;
    /// <summary>
    /// When true, numbers that arrive directly from a line device are forwarded to CIDServer
    /// clients; CIDClient.Start clears it.
    /// </summary>
    public static bool m_bSendRCID;

    public static CIDServer CID_Server = null;
    public static CIDClient CID_Client = null;

    /// <summary>
    /// TCP port that CIDClient uses to reach the remote caller-ID server.
    /// </summary>
    public static int CID_PORT_NUM = 17580;    // 연동포트번호

    public static void InsertCallHistory(string _telno, string _mytelno, string _isdial, string _uniqid) {
      CallHistoryTable tblCase = new CallHistoryTable(GVar.Db);
      // Also looks up the customer and lists the number; LL is null when the lookup database could
      // not be opened, which leaves ccode null.
      ListViewLog   LL     = AddCIDList(_telno, 0, false);   // 목록 추가
      DataTable     dt     = tblCase.GetDataTable("-1");
      DataRow       dr     = dt.NewRow();

      dr["uniqid"]   = _uniqid;

      if (LL != null && LL.logCCode > 0)
        dr["ccode"] = LL.logCCode;
      else
        dr["ccode"] = DBNull.Value;

      dr["calltype"]     = GMod.ConvertToInt(_isdial);
      dr["callnumber"]   = _telno;
      dr["mynumber"]     = _mytelno;
      dr["data_creator"] = (int)GVar.LoginUser.UserCode;
      dr["data_updater"] = (int)GVar.LoginUser.UserCode;

      dt.Rows.Add(dr);                                   // 테이블에 추가해 줍니다.
      tblCase.InsertRow(dr, false);                      // 각 서버에 글을 남깁니다.
    }

    public static void UpdateCallHistory(bool _bStrEnd, string _uniqid, string _mytelno = "") {
      CallHistoryTable tblCase = new CallHistoryTable(GVar.Db);       // 테이블 객체 정함
      DataTable    dt          = tblCase.GetDataTable("-1");          // 빈 테이블 생성
      // User Column을 추가한다.
      DataColumn iColumn = new DataColumn("strend", System.Type.GetType("System.Boolean"));
      dt.Columns.Add(iColumn);

      DataRow dr = dt.NewRow();
      dr["uniqid"]   = _uniqid;
      dr["strend"]   = _bStrEnd;

      // mynumber is set only when given, so otherwise the row leaves it DBNull.
      if (_mytelno != string.Empty)
        dr["mynumber"] = _mytelno;

      dr["data_creator"] = (int)GVar.LoginUser.UserCode;
      dr["data_updater"] = (int)GVar.LoginUser.UserCode;

      dt.Rows.Add(dr);                                   // 테이블에 추가해 줍니다.
      // DataRow.SetModified works only on an Unchanged row, so AcceptChanges first turns the Added
      // row into Unchanged; the row then reaches UpdateRow as Modified rather than Added.
      dr.AcceptChanges();
      dr.SetModified();
      tblCase.UpdateRow(dr, false);                      // 각 서버에 글을 남깁니다.
    }

    #region ### 모듈 생성 및 시작!! ###
    /// <summary>
    /// Starts caller-ID handling (MainWindow calls it when caller-ID use is on or a port is set): the
    /// call lists that AddCIDList fills are created, so numbers from the network (CIDServer/CIDClient)
    /// and the Centrex/DCS exchange are listed. The Brumi line device (BrumiOcxA ActiveX, m_Brumi, with
    /// Brumi_OnDataArrival and Brumi1/2_ConnectionOK as its events) is an outside device: this build has
    /// no control to open it with, so no COM port is opened and bSeeIDOpened stays false.
    /// </summary>
    public static void Open() {
      if (CIDList == null) CIDList = new List<ListViewLog>();
      if (CIDList_Standby == null) CIDList_Standby = new List<ListViewLog>();
      bSeeIDOpened = false;
    }

    public static void Close() {
      if (CID_Server != null)
        {
            CID_Server.End();             // 창 소멸자에서 처리해도 됨.
            CID_Server = null;
        }
      if (CID_Client != null) {
        CID_Client.End();                 // 창 소멸자에서 처리해도 됨.
        CID_Client = null;
      }
      // With the lists dropped, numbers received after Close are still looked up but not listed.
      CIDList = null;
      CIDList_Standby = null;
   }
    #endregion

    #region ### 브루미 SeeID 처리 ###
    private static void Brumi_OnDataArrival(Int16 LineIndex, string PhoneData) {
      // Trimmed and passed with _bDirect true, so it can be rebroadcast to CIDServer clients.
      InputSeeID(PhoneData.Trim(), LineIndex, true);
    }
    /// <summary>
    /// SeeID 오픈신호 받기
    /// </summary>
    private static void Brumi1_ConnectionOK(string cConnectOk) {
      // Any reply other than CONNECT counts as a failure and reports the line-1 COM port from
      // settings.
      if (cConnectOk == "CONNECT") {
        bSeeIDOpened = true;
      }
      else {
        bSeeIDOpened = false;
        Int16 iPortNum = Properties.Settings.Default.OpenSeeIDPort1;
        MsgBox.ShowInformation("포트 [COM" + iPortNum.ToString() + "] 으로 SEE ID OPEN에 실패했습니다.", GMod.GetApplicationProductName());
      }
    }
    private static void Brumi2_ConnectionOK(string cConnectOk) {
      if (cConnectOk == "CONNECT") {
        bSeeIDOpened = true;
      }
      else {
        bSeeIDOpened = false;
        Int16 iPortNum = Properties.Settings.Default.OpenSeeIDPort2;
        MsgBox.ShowInformation("포트 [COM" + iPortNum.ToString() + "] 으로 SEE ID OPEN에 실패했습니다.", GMod.GetApplicationProductName());
      }
    }
    /// <summary>
    /// 외부 프로그램 실행
    /// </summary>
    /// <param name="_sTelNum"></param>
    /// <param name="_sViewNum"></param>
    private static void OpenCIDViewer(string _sTelNum, string _sViewNum) {
      #region ### DB 오픈 ###
      // Opens a separate connection to the registration database host instead of using GVar.Db,
      // with the stored password run through Crypto.DecryptAES128; if it cannot open, no viewer is
      // shown.
      Database db = null;
      string sDBPass = string.Empty;

      db = new DbMySQL();
      sDBPass = Properties.Settings.Default.DB_PASSWD;

      if (sDBPass == string.Empty) {    // 이전버젼과 호환 유지
        sDBPass = "<ENCRYPTED_DEFAULT_DB_PASSWORD>";
      }
      sDBPass = Crypto.DecryptAES128(sDBPass, GVar.CRYPT_KEY);
      if (!db.OpenDB(GVar.License.RegisterDbIp, GVar.Db.DbName, GVar.Db.DbUser + "_tmp", sDBPass, ";allow user variables=true;CharSet=utf8;default command timeout=0;")) {
        return;
      }
      #endregion

      string sQry            = string.Empty;
      DataRow dr             = null;
      string sFormatedNum    = string.Empty;
      string sCompName       = string.Empty;
      string sCompMemo       = string.Empty;

      #region ### NOTICE 전송 자료 가공 ###
      // Matches on the number without its area code. Example: 0212345678 becomes 1234-5678, and
      // LIKE '%1234-5678' matches any stored number that ends that way.
      sFormatedNum = EscapeSqlValue(FormatTelNumb(_sTelNum, true));
      sQry = "";
      sQry = "SELECT c.code, c.code1, c.comp_name, c.biztype, c.ocode, c.custshare, c.memo";
      sQry += ", c.comp_alias";
      sQry += " FROM customers AS c";
      if (GVar.ConfigDB.AddonWeblink)
      {
          sQry += " LEFT JOIN customer_contact AS ct ON c.code = ct.ccode";
      }
      sQry += " WHERE (";
      sQry += " c.telno LIKE '%" + sFormatedNum + "'";
      sQry += " OR c.telno2 LIKE '%" + sFormatedNum + "'";
      sQry += " OR c.telno3 LIKE '%" + sFormatedNum + "'";
      sQry += " OR c.telno4 LIKE '%" + sFormatedNum + "'";
      sQry += " OR c.hpno LIKE '%" + sFormatedNum + "'";
      sQry += " OR c.faxno LIKE '%" + sFormatedNum + "'";
      if (GVar.ConfigDB.AddonWeblink)
      {
          sQry += " OR ct.telno LIKE '%" + sFormatedNum + "'";
          sQry += " OR ct.hpno LIKE '%" + sFormatedNum + "'";
          sQry += " OR ct.faxno LIKE '%" + sFormatedNum + "'";
      }
      sQry += ")";
      dr = db.GetDataRow(sQry);
      db.CloseDB();
      // When no customer matches, the notice shows the not-registered text with an empty memo.
      if (dr != null) {
        sCompName = dr["comp_alias"].ToString();
        sCompMemo = dr["memo"].ToString();
      }
      else {
        sCompName = " 등록되지 않은 번호입니다.";
      }

      // Three quoted fields joined by semicolons: the shown number, the company alias and the
      // memo, as in "02-1234-5678";"Alias";"memo".
      string sParam =
        string.Concat(new string[] {
          "\"", _sViewNum,
          "\";\"", sCompName,
          "\";\"", sCompMemo,
          "\""
        });

      string sFilename = AppDomain.CurrentDomain.BaseDirectory + "MjNotice.exe";
      // SW_SHOWNOACTIVATE shows the notice window without taking focus from the current window.
      ShellExecute(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, "Open", sFilename, sParam, Environment.CurrentDirectory, SW_SHOWNOACTIVATE);
      #endregion
    }
    #endregion

    /// <summary>
    /// 유입처리...
    /// </summary>
    public static void InputSeeID(string _sTelNum, Int16 _iPortNum = 0, Boolean _bDirect = false) {
      try {
        // A null number throws NullReferenceException here, and the catch below hands it to
        // GMod.ExceptionCommon.
        if (_sTelNum.Trim() == "") return;

        if (_bDirect)
        {
            // Only device input (_bDirect) is forwarded, so numbers that came from CIDClient are
            // not sent back out.
            if (CIDManager.m_bSendRCID)
            {
                CIDServer.SendAll(_sTelNum);
            }
        }
            
        ListViewLog LL = AddCIDList(_sTelNum, _iPortNum);    // 목록 추가
        // For these two database accounts a caller popup takes the place of the viewer and ledger
        // handling; PopupType_DCS chooses the full window or the mini window.
        if (GVar.Db.DbUser == "customer_alpha" || GVar.Db.DbUser == "customer_beta") {
          // Invoke blocks the calling thread, such as CIDClient's worker, until the window has
          // been created on the UI thread.
          System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
            new Action(() => {
              if (Properties.Settings.Default.PopupType_DCS)
              {
                new CustomerCallerInformalityWindow(LL) { Topmost = true }.Show();
              }
              else
              {
                new CustomerCallerMiniInformalityWindow(LL.logTellNo, LL.logCName) { Topmost = true }.Show();
              }
            })
          );
        }
        else { 
          // The viewer looks up the raw number again and displays LL.logTellNo.
          if (Properties.Settings.Default.OpenSeeIDViewUse) OpenCIDViewer(_sTelNum, LL.logTellNo);

          if (Properties.Settings.Default.OpenSeeIDLink) {
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
              new Action(() => {
                // Only a sales ledger window that is already open receives the entry; none is
                // opened here.
                CustomerLedgerInformalityWindow wnd = ControlsUtil.GetExistWindow(typeof(CustomerLedgerInformalityWindow)
                  , BizMode.SALE.ToString()) as CustomerLedgerInformalityWindow;

                if (wnd != null) wnd.InputSeeID(LL);
              })
            );
          }
        }
      }
      catch (Exception ex) {
        GMod.ExceptionCommon(ex, true, "");
      }
    }
    /// <summary>
    /// DCS용CID 유입처리 함수
    /// </summary>
    public static void InputSeeID_DCS(string _sTelNum, Int16 _iPortNum = 0, Boolean _bDirect = false) {
      try {
        if (_sTelNum.Trim() == "") return;
        
        ListViewLog LL = AddCIDList(_sTelNum, _iPortNum);    // 목록 추가

        // A popup appears only when the DCS add-on is on and the device setting is 2. With the
        // add-on off the number is only listed, and with the add-on on but another device it is
        // neither listed nor shown; nothing is rebroadcast here.
        if (GVar.ConfigDB.AddonCID_DCS && Properties.Settings.Default.OpenSeeID_Device == 2) {
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
            new Action(() => {
                    if (Properties.Settings.Default.PopupType_DCS)
                    {
                        new CustomerCallerInformalityWindow(LL) { Topmost = true }.Show();
                    }
                    else
                    {
                        new CustomerCallerMiniInformalityWindow(LL.logTellNo, LL.logCName) { Topmost = true }.Show();
                    }
            })
          );
        }
      }
      catch (Exception ex) {
        GMod.ExceptionCommon(ex, true, "");
      }
    }

    #region ### CID 리스트 추가  ###
    /// <summary>
    /// Builds a ListViewLog for the number, fills it from the customer row the query returns, and
    /// files it in CIDList or CIDList_Standby; returns null only when the database cannot be
    /// opened.
    /// </summary>
    private static ListViewLog AddCIDList(string _sTelNum, Int16 _iPortNum = 0, Boolean _bStandbyCID = false) {
      #region ### DB 오픈 ###
      Database db    = null;
      string   sDBPass = string.Empty;

      db             = new DbMySQL();
      sDBPass        = Properties.Settings.Default.DB_PASSWD;

      if (sDBPass == string.Empty) {    // 이전버젼과 호환 유지
        sDBPass = "<ENCRYPTED_DEFAULT_DB_PASSWORD>";
      }
      sDBPass = Crypto.DecryptAES128(sDBPass, GVar.CRYPT_KEY);
      if (!db.OpenDB(GVar.License.RegisterDbIp, GVar.Db.DbName, GVar.Db.DbUser + "_tmp", sDBPass, ";allow user variables=true;CharSet=utf8;default command timeout=0;")) {
        System.Windows.MessageBox.Show("CID 목록 추가 시 오류가 발생했습니다.");
        return null;
      }
      #endregion

      string sQry         = string.Empty;
      DataRow dr          = null;
      ListViewLog LL      = new ListViewLog();
      string   sQryNum    = string.Empty;

      // With SeeIDAreaCode on, the search uses the full number including the area code; otherwise
      // it uses only the part after it. Example: 0311234567 is shown as 031-123-4567 and searched
      // as 031-123-4567 or as 123-4567.
      if (Properties.Settings.Default.SeeIDAreaCode)    // 국제번호로 검색기능 추가
      {
        LL.logTellNo      = FormatTelNumb(_sTelNum);
        sQryNum = EscapeSqlValue(LL.logTellNo);
      }
      else
      {
        LL.logTellNo      = FormatTelNumb(_sTelNum);
        sQryNum = EscapeSqlValue(FormatTelNumb(_sTelNum, true));
      }
      LL.logDateTime      = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
      LL.logPortNo        = _iPortNum;

      sQry = "";
      sQry = "SELECT c.code, c.code1, c.comp_name, c.biztype, c.ocode, c.custshare, c.memo";
      sQry += ", c.comp_alias";
      sQry += " FROM customers AS c";
      // customer_contact is joined for the Weblink or DCS add-ons, and its phone fields are then
      // searched too.
      if (GVar.ConfigDB.AddonWeblink || GVar.ConfigDB.AddonCID_DCS)
      {
          sQry += " LEFT JOIN customer_contact AS ct ON c.code = ct.ccode";
      }
      sQry += " WHERE (";
      sQry += " c.telno LIKE '%" + sQryNum + "'";
      sQry += " OR c.telno2 LIKE '%" + sQryNum + "'";
      sQry += " OR c.telno3 LIKE '%" + sQryNum + "'";
      sQry += " OR c.telno4 LIKE '%" + sQryNum + "'";
      sQry += " OR c.hpno LIKE '%" + sQryNum + "'";
      sQry += " OR c.faxno LIKE '%" + sQryNum + "'";
      if (GVar.ConfigDB.AddonWeblink
          || GVar.ConfigDB.AddonCID_DCS
          || (GVar.ConfigDB.AddonCID_Centrex && (GVar.Db.DbUser == "customer_alpha" || GVar.Db.DbUser == "customer_beta")))
      {
          sQry += " OR ct.telno LIKE '%" + sQryNum + "'";
          sQry += " OR ct.hpno LIKE '%" + sQryNum + "'";
          sQry += " OR ct.faxno LIKE '%" + sQryNum + "'";
      }
      sQry += ")";
      dr = db.GetDataRow(sQry);
      db.CloseDB();
      if (dr != null) {
        // ocode and code are unboxed straight to int, so those columns must hold int values;
        // biztype goes through its string form into BizMode.
        LL.logOcode           = (int)dr["ocode"];
        LL.logBizMode         = (BizMode)int.Parse(dr["biztype"].ToString());
        LL.logCCode           = (int)dr["code"];
        LL.logCName           = dr["comp_alias"].ToString();
        LL.logCMemo           = dr["memo"].ToString();
        LL.logCCode1          = dr["code1"].ToString();
      }
      else {
        LL.logCName = " 등록되지 않은 번호입니다.";
      }

      try {
        // Standby entries always go to CIDList_Standby; other entries go to CIDList unless the DCS
        // add-on is on.
        if (!_bStandbyCID) {
          if (!GVar.ConfigDB.AddonCID_DCS)    // 유입창 사용시에도 CIDList에 리스트 넣지 않음(PC 메모리 문제 개선)
          {
            CIDList.Add(LL);
          }
        }
        else
          CIDList_Standby.Add(LL);
      }
      catch (Exception) {
      }

      return LL;
    }

    /// <summary>
    /// Doubles backslashes and single quotes for use inside a quoted MySQL literal. Example: O'Neil
    /// becomes O''Neil; null passes through unchanged.
    /// </summary>
    private static string EscapeSqlValue(string _value) {
      if (_value == null) return _value;
      return _value.Replace("\\", "\\\\").Replace("'", "''");
    }

    /// <summary>
    /// Inserts dashes into a phone number. 02 numbers split after 2 digits, other 0-prefixed
    /// numbers of 9 or more digits split after 3, and the rest get a dash only before the last 4.
    /// Input shorter than 6 or at least 14 characters, or with 4 or fewer digits, comes back
    /// unchanged. Example: 0212345678 gives 02-1234-5678, or 1234-5678 with bNonDDDTelNo; 12345678
    /// gives 1234-5678.
    /// </summary>
    public static string FormatTelNumb(string _strNum, Boolean bNonDDDTelNo = false) {
      int iLocation = 0;
      string strNumber = string.Empty;

      if (_strNum.Length < 6 || _strNum.Length >= 14) return _strNum;
      // Non-numeric input such as 02-1234-5678 is first reduced to its digits and then formatted
      // again.
      if ( !IsNumeric(_strNum) ) {
        strNumber = "";
        for ( int j = 0; j < _strNum.Length; j++) {
          if (IsNumeric(_strNum.Substring(j, 1)))
            strNumber += _strNum.Substring(j, 1);
        }
        if ( strNumber.Length <= 4 )
          return _strNum;
      }
      else {
        strNumber = _strNum;
      }

      if ( strNumber.Length >= 2 && strNumber.Substring(0, 2) == "02" )
        iLocation = 2;
      else if ( strNumber.Substring(0, 1) == "0" && strNumber.Length >= 9 )
        iLocation = 3;
      else 
        iLocation = 0;

      if (iLocation == 0) {
        strNumber = strNumber.Substring(0, strNumber.Length - 4) + "-" + strNumber.Substring(strNumber.Length - 4);
      }
      else {
        strNumber = strNumber.Substring(0, iLocation) + "-" + strNumber.Substring(iLocation, strNumber.Length - 4 - iLocation) + "-" + strNumber.Substring(strNumber.Length - 4);
        // bNonDDDTelNo drops the area code and its dash; it has no effect when no area code was
        // found.
        if ( bNonDDDTelNo)
          strNumber = strNumber.Substring(iLocation + 1);
      }
      return strNumber;
    }

    /// <summary>
    /// Parses with NumberStyles.Any and the invariant culture, so text such as 1,234 or 1.5 also
    /// counts as numeric.
    /// </summary>
    private static bool IsNumeric(object _expression) {
      double retNum;

      return Double.TryParse(Convert.ToString(_expression),
                System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out retNum);
    }
    #endregion

    #region ### ListView 출력 양식(구조체) ###
    public class ListViewLog {
      public string   logDateTime { get; set; }     // 수신시간(최초에 DateTime.Now로...)
      public string   logTellNo { get; set; }       // 전화번호
      public Int32    logCCode { get; set; }        // 거래처 코드
      public string   logCCode1 { get; set; }        // 거래처 사업자번호
      public string   logCName { get; set; }        // 거래처 이름
      public string   logCMemo { get; set; }        // 거래처 비고
      public Int32    logOcode { get; set; }        // 사업자(지점)
      public BizMode  logBizMode { get; set; }      // 사업구분
      public Int16    logPortNo { get; set; }       // 포트 번호

      /// <summary>
      /// Gives the receive time in brackets, then the number and the customer name separated by a
      /// bar.
      /// </summary>
      public override string ToString() {
        string strTmp = logTellNo + " | " + logCName;

        return "[" + logDateTime + "] " + strTmp;
      }
    }
    #endregion
  }
}

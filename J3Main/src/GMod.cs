/*
 * Static helpers shared by the application's windows, working through the global state held on
 * GVar: the database connection, the database-wide and per-PC configuration, the logged-in user
 * and the authority object. LoadLoginUserInfo fills that state at login, so helpers that read
 * GVar.LoginUser should only be called after it succeeds. The other members fall into groups:
 * window load and close bookkeeping that saves and restores size and location through an
 * IConfigManager, tolerant value converters, box/bowl/piece quantity arithmetic, and cached
 * code-dictionary lookups in MemoryCache. The rest covers Excel export through a grid or through
 * Office interop, the IP/MAC/time access checks run by CheckSecurityAll, and small formatting
 * utilities.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Printing;
using System.Reflection;
using System.Runtime.Caching;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Excel = Microsoft.Office.Interop.Excel;

using J3Main.Modules;
using MjLib;
using MjWpfControls;

namespace J3Main
{
    /// <summary>
    /// Declares no instance state; apart from the AlphaNum constant every value it works with is
    /// read from or written to GVar, the database or the caches, so results depend on what login
    /// and configuration loading have already stored there.
    /// </summary>
    static class GMod
    {
        /// <summary>
        /// Returns false when the employee row is missing or no storehouse can be found for the
        /// user's office. By then GVar.ConfigPC and GVar.ConfigEmail, and on the storehouse path
        /// also LoginUser and Auth, have already been replaced, so a false result does not leave an
        /// earlier login's state untouched.
        /// </summary>
        public static bool LoadLoginUserInfo(int _userCode)
        {
            // Both config objects are keyed by the user code plus a section name, so each user
            // gets separate AppConfig and EmailOptionWindow settings.
            GVar.ConfigPC = new Modules.UserConfig(GVar.Db, _userCode, "AppConfig");
            GVar.ConfigEmail = new Modules.UserConfig(GVar.Db, _userCode, "EmailOptionWindow");

            #region 가매출 등록방식 초기 셋팅.
            //(기본값:전표) 수퍼바이져에서 가매출 설정이 자동 전표이면 강제로 전표방식으로 셋팅한다.
            if (GVar.ConfigPC.GetValue("매출전표등록방식", "") == string.Empty)
            {
                // int.Parse throws on a non-numeric stored value; numeric values outside 0..1 are
                // clamped to 0, so a stored "2" ends up as 0 while "1" stays 1 unless one of the
                // two add-ons below is on.
                int salesType = int.Parse(GVar.ConfigDB.GetValue("기본매출방식", "0"));
                if (salesType < 0 || salesType > 1)
                    salesType = 0;
                if (salesType == 1)
                {
                    //해당 애드온 사용시 가판매를 수정하지 않음.
                    if (GVar.ConfigDB.AddonAllalor || GVar.ConfigDB.AddonSoltelio)
                        salesType = 0;
                }

                // Writing the value back means this block only runs while the per-PC setting is
                // still empty; later logins for the same user keep whatever is stored, even if the
                // database default changes.
                GVar.ConfigPC.SetValue("매출전표등록방식", salesType.ToString());
            }
            #endregion

            //로그인 사용자 정보 로딩.
            StringBuilder builder = new StringBuilder();
            // The column list grows with the add-on flags, and the reads further down must stay in
            // step: authority_limit_yn, weblinknotiyn and price_info_limit are read only under the
            // same flags that add them here, otherwise the DataRow indexer would throw for a
            // missing column.
            builder.Append("SELECT e.name, e.login_id, e.ocode, e.scode, e.auth_group_code");
            builder.Append(", o.comp_name, s.name AS sname");
            if (GVar.ConfigDB.AddonWeblink)
                builder.Append(", g.authority_limit_yn"); //웹링크 권한상 sms,quick 메뉴 제한
            if (GVar.ConfigDB.AddonWeblink)
                builder.Append(", e.weblinknotiyn"); //웹링크 권한상 sms,quick 메뉴 제한
            if (GVar.ConfigDB.AddonSionsa8904)
                builder.Append(", e.price_info_limit");
            builder.Append(" FROM employees e");
            builder.Append(" INNER JOIN offices o ON e.ocode = o.code");
            // With the Weblink add-on on, this is an inner join, so an employee whose
            // auth_group_code has no matching group row yields no row and the method returns false
            // at the empty-table check.
            if (GVar.ConfigDB.AddonWeblink)
                builder.Append(" INNER JOIN authority_user_group AS g ON e.auth_group_code = g.code");
            // A LEFT JOIN keeps employees without an assigned storehouse; their scode and sname
            // come back as DBNull and are handled by the -1 sentinel below.
            builder.Append(" LEFT JOIN storehouses s ON e.scode = s.code");
            builder.AppendFormat(" WHERE e.code = {0}", _userCode);
            string sql = builder.ToString();

            // Any null or empty result is treated the same as an unknown user.
            DataTable userTable = GVar.Db.GetDataTable(sql, true, false);
            if (userTable == null || userTable.Rows.Count == 0)
                return false;

            //로그인정보 획득.
            GVar.LoginUser = new DbObject.LoginUserInfo();
            GVar.LoginUser.UserCode = _userCode;
            GVar.LoginUser.UserName = userTable.Rows[0]["name"].ToString();
            GVar.LoginUser.UserID = userTable.Rows[0]["login_id"].ToString();
            // The direct (int) casts unbox the values, so ocode, scode and auth_group_code must
            // come back from the provider as Int32; another numeric type would raise
            // InvalidCastException.
            GVar.LoginUser.OfficeCode = (int)userTable.Rows[0]["ocode"];
            GVar.LoginUser.OfficeName = userTable.Rows[0]["comp_name"].ToString();

            int iStoreHouseCode;
            string sStoreHouseName;
            // -1 marks "no storehouse assigned"; it is resolved after the table is disposed by
            // looking up the office's first storehouse.
            if (userTable.Rows[0]["scode"] == DBNull.Value)
            {
                iStoreHouseCode = -1;
                sStoreHouseName = string.Empty;
            }
            else
            {
                iStoreHouseCode = (int)userTable.Rows[0]["scode"];
                sStoreHouseName = userTable.Rows[0]["sname"].ToString();
            }

            // The authority object is built from the user's group code and its admin flags are
            // copied onto LoginUser so other code can test them without going through GVar.Auth.
            GVar.Auth = new DbObject.Authority(GVar.Db, (int)userTable.Rows[0]["auth_group_code"]);
            GVar.LoginUser.IsAdmin = GVar.Auth.IsAdmin;
            GVar.LoginUser.IsOfficeAdmin = GVar.Auth.IsOfficeAdmin;
            GVar.LoginUser.IsAdminOrOfficeAdmin = GVar.Auth.IsAdminOrOfficeAdmin;
            GVar.LoginUser.IsWeblinkLimitYn = false;
            if (GVar.ConfigDB.AddonWeblink)
            {
                // The unboxing cast requires authority_limit_yn to be a non-null boolean column
                // whenever the Weblink add-on is on.
                if ((bool)userTable.Rows[0]["authority_limit_yn"] == true)
                {
                    GVar.LoginUser.IsWeblinkLimitYn = true; //웹링크 사용자는 권한설정에 따라 상단dock메뉴 sms,quick 노출변경
                }
            }
            GVar.LoginUser.WeblinkNotiYn = false;
            // Same precondition for weblinknotiyn: the value must be a non-null boolean when
            // Weblink is on; otherwise the flag stays false from the line above.
            if (GVar.ConfigDB.AddonWeblink)
                GVar.LoginUser.WeblinkNotiYn = (bool)userTable.Rows[0]["weblinknotiyn"]; //웹링크 사용자 채팅상담 알림유무, 이메일알림 여부 체크박스에 대한 초기 value 값.
            if (GVar.ConfigDB.AddonSionsa8904)
                GVar.LoginUser.IsPriceInfoLimit = (bool)userTable.Rows[0]["price_info_limit"];
            else
                GVar.LoginUser.IsPriceInfoLimit = false;

            // All reads from the row are done before this point; the storehouse fallback below
            // goes back to the database instead.
            userTable.Dispose();

            if (iStoreHouseCode == -1)
            {
                // Falls back to the first storehouse of the user's office, taking its name through
                // the out parameter; -1 again means the office has none.
                iStoreHouseCode = DbObject.StoreHousesTable.GetFirstData(GVar.Db, GVar.LoginUser.OfficeCode, out sStoreHouseName, false);
                if (iStoreHouseCode == -1)
                {
                    // This is the only failure path that shows a message; LoginUser is already
                    // assigned here even though the method reports failure.
                    MessageBox.Show(Properties.Resources.Str06421);
                    return false;
                }
            }

            GVar.LoginUser.StoreHouseCode = iStoreHouseCode;
            GVar.LoginUser.StoreHouseName = sStoreHouseName;

            //권한 로딩.
            GVar.Auth.LoadAllAuthority();
            // Full authority loading sits just above, on the success path only, after every other
            // field of LoginUser has been filled.
            return true;
        }

        /// <summary>
        /// 윈도우폼의 설정정보를 저장하는 객체를 돌려준다.
        /// </summary>
        /// <returns></returns>
        public static IConfigManager GetUserConfig(string _formName, int _configType = 1)
        {
            // Type 0 stores settings in a per-form file, type 1 in the database per user; any
            // other value returns null, which callers must check before use.
            switch (_configType)
            {
                case 0://파일형태로                    
                    // Concatenation relies on BaseDirectory ending with a path separator, giving a
                    // DBS\FormIni folder beside the executable that is created on demand.
                    string _iniPath = AppDomain.CurrentDomain.BaseDirectory + @"DBS\FormIni";
                    FileDir.CreateDirectoryIfNotExist(_iniPath);
                    // One .dat file per form name, so the form name must be usable as a file name.
                    return new XmlConfig(_iniPath + "\\" + _formName + ".dat");
                case 1://DB에 저장.
                    // Before login there is no user, so settings read or written at that stage all
                    // share user code 0.
                    int _userCode = GVar.LoginUser == null ? 0 : GVar.LoginUser.UserCode;
                    return new Modules.UserConfig(GVar.Db, _userCode, _formName);
                default:
                    return null;
            }
        }

        public static IConfigManager GetUserGridConfig(string _formName)
        {
            // Unlike GetUserConfig there is no fallback: calling this before LoadLoginUserInfo has
            // set GVar.LoginUser throws NullReferenceException.
            return new Modules.UserGridConfig(GVar.Db, GVar.LoginUser.UserCode, _formName);
        }

        /// <summary>
        /// 현재 폼이 모달상태인지 판별.
        /// </summary>
        public static bool IsModal(this Window window)
        {
            // WPF keeps no public flag for ShowDialog, so the private _showingAsDialog field of
            // Window is read through reflection; if the field is not found the method answers
            // false instead of throwing.
            FieldInfo showingAsDialog = typeof(Window).GetField("_showingAsDialog", BindingFlags.NonPublic | BindingFlags.Instance);
            return showingAsDialog != null ? (bool)(showingAsDialog.GetValue(window)) : false;
        }

        /// <summary>
        /// 모든 폼에서 Loaded 할 때 하는 작업을 공통화.
        /// </summary>
        /// <returns>계속 진행할 수 있으면 true, 진행할 수 없으면 false를 돌려줌</returns>
        public static bool WindowLoadedCommon(Window _wnd, IConfigManager _cfgFile = null)
        {
            // Application.Shutdown only requests the shutdown; this method does not return at that
            // point, so the logging and layout steps below still run and the method still returns
            // true.
            if (GVar.License.IsUsbKeyLogin == true && !BaseClasses.ModDBKey.CheckUsbLockYn(53))
            {
                MessageBox.Show(Properties.Resources.Str06394 + "\n\n" + Properties.Resources.Str06393, Properties.Resources.Str01055);
                Application.Current.Shutdown();
            }

            //폼 로드 로그 처리. 맨 앞 #은 로그 파일을 볼때 검색용.                        
            GVar.Db.MsgLogWrite($"#[LOAD] {_wnd.GetType().Name}({_wnd.Title})");

            //코드사전 보기는 제외.
            if (!_wnd.GetType().Name.Contains("FindWindow"))
                WriteUserLog(_wnd.Title);

            // A minimum size is imposed only on resizable windows that have no MinHeight yet and
            // start larger than 800x300; for example a 1000x600 window gets MinWidth 800 and
            // MinHeight 300, while a 700x600 window gets none.
            if (_wnd.ResizeMode == ResizeMode.CanResize || _wnd.ResizeMode == ResizeMode.CanResizeWithGrip)
            {
                if (_wnd.MinHeight == 0 && _wnd.Width > 800 && _wnd.Height > 300)
                {
                    _wnd.MinWidth = 800;
                    _wnd.MinHeight = 300;
                }
            }

            // Size is restored before location; LoadWindowSize re-centres windows whose startup
            // location is not Manual, while LoadWindowLocation acts only on Manual ones, so the
            // two never both set the position of the same window.
            if (_cfgFile != null)
                LoadWindowSize(_wnd, _cfgFile);

            if (_cfgFile != null)
                LoadWindowLocation(_wnd, _cfgFile);

            // Control states the view keeps with MjPropertySaver (aslistfindwindow and others).
            if (_cfgFile != null)
                MjWpfControls.MjPropertySaver.LoadAll(_wnd, _cfgFile);

            // With the ToolSmart add-on on, the Excel button is hidden; the export methods below
            // also refuse to run under this add-on.
            if (GVar.ConfigDB.AddonToolSmart)
            {
                //엑셀 버튼을 숨김
                //객체가 없으면 에러가 남
                var obj = _wnd.FindName("btnExcel");
                if (obj != null && obj is Button)
                    (obj as Button).Visibility = Visibility.Collapsed;
            }

            // Every path through this method ends here with true.
            return true;
        }

        /// <summary>
        /// 창 크기 로드
        /// </summary>
        private static void LoadWindowSize(Window _win, IConfigManager _config)
        {
            // Fixed-size windows are skipped both here and in SaveWindowSize, so their size is
            // neither stored nor restored.
            if (_win.ResizeMode != ResizeMode.CanResizeWithGrip && _win.ResizeMode != ResizeMode.CanResize)
                return;

            double myWidth = _win.Width;
            double myHeight = _win.Height;
            // The current size is the fallback when nothing is stored yet, which makes the
            // comparison below a no-op on first use; the text is written and read with the current
            // culture.
            double savedWidth = Convert.ToDouble(_config.GetValue("WindowWidth", myWidth.ToString()));
            double savedHeight = Convert.ToDouble(_config.GetValue("WindowHeight", myHeight.ToString()));
            // Centering uses the primary screen's size in device-independent units, while the
            // oversize checks below compare against the virtual screen that spans all monitors.
            double screenWidth = SystemParameters.PrimaryScreenWidth; //바탕화면 비율적용된 실제해상도.
            double screenHeight = SystemParameters.PrimaryScreenHeight; // 바탕화면 비율적용된 실제해상도.

            //폼 실제 사이즈가 모니터 실제해상도 보다 큰 경우.
            if (System.Windows.Forms.SystemInformation.VirtualScreen.Width < savedWidth)
                savedWidth = 1024;
            // A saved size larger than the whole virtual screen falls back to 1024x700; for
            // example a saved width of 4000 on two 1920-wide monitors (3840 in total) becomes
            // 1024.
            if (System.Windows.Forms.SystemInformation.VirtualScreen.Height < savedHeight)
                savedHeight = 700;

            // When the stored size matches the current one nothing is moved.
            if (myWidth == savedWidth && myHeight == savedHeight)
                return;

            _win.Width = savedWidth;
            _win.Height = savedHeight;

            // Windows with an explicit Manual position keep it here; their saved position is
            // applied by LoadWindowLocation.
            if (_win.WindowStartupLocation != WindowStartupLocation.Manual) //xaml에 left,top 지정되어 있으면 설정 안함. 또는 사용자가 위치이동해서 지정되어 있을 수 있으므로....
            {
                if (_win.IsModal())
                {
                    // A modal window keeps its centre by moving up and left by half the growth:
                    // going from 800 to 1000 wide moves Left back by 100.
                    _win.Left -= (savedWidth - myWidth) / 2;
                    _win.Top -= (savedHeight - myHeight) / 2;
                }
                else
                {
                    // The owner, or the main window when there is no owner, decides which monitor
                    // the window is centred on.
                    Window _owner = _win.Owner != null ? _win.Owner : System.Windows.Application.Current.MainWindow;
                    // An owner whose Left lies beyond the primary screen's width is taken to be on
                    // a monitor to the right of it; with a 1920-wide screen and a 1000-wide
                    // window, Left becomes 1920 + 460 = 2380.
                    if (_owner != null && _owner.Left > screenWidth)
                    {
                        _win.Left = screenWidth + ((screenWidth - savedWidth) / 2);
                        _win.Top = (screenHeight - savedHeight) / 2;
                    }
                    else
                    {
                        // Otherwise the window is centred on the primary screen: (1920 - 1000) / 2
                        // = 460.
                        _win.Left = (screenWidth - savedWidth) / 2;
                        _win.Top = (screenHeight - savedHeight) / 2;
                    }
                }
            }
        }

        /// <summary>
        /// 창 위치 로드
        /// </summary>
        private static void LoadWindowLocation(Window _win, IConfigManager _config)
        {
            // The mirror image of the check in LoadWindowSize: only Manual windows get a stored
            // position, all others were already centred.
            if (_win.WindowStartupLocation != WindowStartupLocation.Manual) //xaml에 left,top 지정되어 있으면 설정 안함. 또는 사용자가 위치이동해서 지정되어 있을 수 있으므로....
                return;

            double myLeft = _win.Left;
            double myTop = _win.Top;
            // As with size, the current position is the default, so without stored values the
            // comparison below returns early.
            double savedLeft = Convert.ToDouble(_config.GetValue("WindowLeft", myLeft.ToString()));
            double savedTop = Convert.ToDouble(_config.GetValue("WindowTop", myTop.ToString()));
            if (myLeft == savedLeft && myTop == savedTop)
                return;

            _win.Left = savedLeft;
            _win.Top = savedTop;
        }

        /// <summary>
        /// 모든 폼에서 Closing(종료) 할 때 하는 작업을 공통화.
        /// </summary>
        public static void WindowClosingCommon(Window _wnd, IConfigManager _cfgFile = null)
        {
            //폼 로드 로그 처리. 맨 앞 #은 로그 파일을 볼때 검색용.
            GVar.Db.MsgLogWrite($"#[CLOSE] {_wnd.GetType().Name}({_wnd.Title})");

            // Uses the same WindowWidth, WindowHeight, WindowLeft and WindowTop keys that the load
            // path reads, then saves the control states collected by MjPropertySaver.
            if (_cfgFile != null)
                SaveWindowSize(_wnd, _cfgFile);

            if (_cfgFile != null)
                SaveWindowLocation(_wnd, _cfgFile);

            if (_cfgFile != null)
                MjWpfControls.MjPropertySaver.SaveAll(_wnd, _cfgFile);
        }

        /// <summary>
        /// 창 크기 저장
        /// </summary>
        private static void SaveWindowSize(Window _win, IConfigManager _config)
        {
            if (_win.ResizeMode != ResizeMode.CanResizeWithGrip && _win.ResizeMode != ResizeMode.CanResize)
                return;

            // A window wider or taller than the virtual screen is stored as 1024 wide or 700 high,
            // the same fallback sizes the load path uses, so an oversized window does not come
            // back oversized.
            if (System.Windows.Forms.SystemInformation.VirtualScreen.Width < _win.Width)
                _config.SetValue("WindowWidth", "1024");
            else
                _config.SetValue("WindowWidth", _win.Width.ToString());

            if (System.Windows.Forms.SystemInformation.VirtualScreen.Height < _win.Height)
                _config.SetValue("WindowHeight", "700");
            else
                _config.SetValue("WindowHeight", _win.Height.ToString());
        }

        /// <summary>
        /// 창 위치 저장
        /// </summary>
        private static void SaveWindowLocation(Window _win, IConfigManager _config)
        {
            // Only Manual windows store a position, matching LoadWindowLocation, which is the only
            // reader of these keys.
            if (_win.WindowStartupLocation != WindowStartupLocation.Manual) //xaml에 left,top 지정되어 있으면 설정 안함. 또는 사용자가 위치이동해서 지정되어 있을 수 있으므로....
                return;

            _config.SetValue("WindowLeft", _win.Left.ToString());
            _config.SetValue("WindowTop", _win.Top.ToString());
        }

        /// <summary>
        /// 입력한 값이 존재하는지 체크.
        /// 동일 항목에 대해서 신규화면용도.
        /// 만약 입력 항목이 현재 수정중인 내용인 경우 존재한다고 판단하지 않음.
        /// </summary>
        /// <param name="_title">메시지 박스에 표시할 이름.</param>
        /// <param name="_table">쿼리할 테이블</param>
        /// <param name="_fieldName">쿼리할 필드명</param>
        /// <param name="_fieldValue">체크할 값</param>
        /// <param name="_sqlWhere">추가 쿼리</param>
        /// <param name="_isShowYesNoMsg">중복값이 있을경우</param>
        /// <returns>계속 진행 할 수 있으면 TRUE, 진행하지 못하면 FALSE.</returns>
        public static bool IsValidateUniq(string _title, string _table, string _fieldName, string _fieldValue, string _sqlWhere, bool _isShowYesNoMsg)
        {
            // IsUniq returning true means no clashing row exists, so the caller may go on without
            // asking.
            if (GVar.Db.IsUniq(_table, _fieldName, _fieldValue, _sqlWhere, false) == true)
            {
                return true;
            }

            // With the Yes/No form the user may accept the duplicate; No is the default button,
            // and only an explicit Yes lets the caller continue.
            if (_isShowYesNoMsg == true)
            {
                if (MessageBox.Show(string.Format(Properties.Resources.Str03913, _fieldValue, _title), string.Format(Properties.Resources.Str03914, _title), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    return true;
                }
            }
            else
            {
                // Without the Yes/No form the duplicate is only reported and the method returns
                // false.
                MessageBox.Show(string.Format(Properties.Resources.Str03962, _fieldValue, _title), string.Format(Properties.Resources.Str03914, _title));
            }
            return false;
        }

        /// <summary>
        /// 입력한 값이 존재하는지 체크.
        /// 동일 항목에 대해서 신규화면용도.
        /// 만약 입력 항목이 현재 수정중인 내용인 경우 존재한다고 판단하지 않음.
        /// </summary>
        /// <param name="_title">메시지 박스에 표시할 이름.</param>
        /// <param name="_table">쿼리할 테이블</param>
        /// <param name="_fieldName">쿼리할 필드명</param>
        /// <param name="_ctlFieldValue">체크할 값</param>
        /// <param name="_sqlWhere">추가 쿼리</param>
        /// <param name="_isShowYesNoMsg">중복값이 있을경우</param>
        /// <returns>계속 진행 할 수 있으면 TRUE, 진행하지 못하면 FALSE.</returns>
        public static bool IsValidateUniq(string _title, string _table, string _fieldName, Control _ctlFieldValue, string _sqlWhere, bool _isShowYesNoMsg)
        {
            return false;
        }

        /// <summary>
        /// 오류 메시지 출력 공통화.
        /// </summary>
        public static void ExceptionCommon(Exception _ex, bool _isShowMessageBox = true, string _messageBoxCaption = "")
        {
            // With _isShowMessageBox false the exception is ignored entirely; nothing is logged
            // here.
            if (_isShowMessageBox)
            {
                // The text joins the exception message, the declaring type and signature of the
                // method that threw, and the exception's Source.
                MessageBox.Show(_ex.Message + string.Format("\n\nTargetSite: {0}.{1}", _ex.TargetSite.DeclaringType, _ex.TargetSite) + string.Format("\nSource: {0}", _ex.Source), _messageBoxCaption, MessageBoxButton.OK, MessageBoxImage.Error);

            }
        }

        /// <summary>
        /// 오류 메시지 출력 공통화.
        /// </summary>
        public static void ExceptionCommon(Exception _ex, string _messageBoxCaption)
        {
            ExceptionCommon(_ex, true, _messageBoxCaption);
        }

        /// <summary>
        /// 숨김 대상 자료 포함, 제외, 숨김대상만 초기화.
        /// </summary>
        public static void ComboHideDataInit(ComboBox _cmb, int _defaultSelectedIndex = 1)
        {
            // The item order is the contract: index 0 includes hidden data, 1 excludes it, 2 shows
            // only hidden data; the default index 1 selects the excluding option.
            _cmb.Items.Clear();
            _cmb.Items.Add("숨김 자료 포함");
            _cmb.Items.Add("숨김 자료 제외");
            _cmb.Items.Add("숨김 자료만");
            _cmb.SelectedIndex = _defaultSelectedIndex;
        }

        /// <summary>
        /// DATETIME형식으로 변환.
        /// </summary>
        public static DateTime? ConvertToDateTime(object _value)
        {
            // Both null and DBNull map to null; any other value is unboxed, so it must already be
            // a DateTime, and a string would raise InvalidCastException.
            if (_value == DBNull.Value || _value == null)
                return null;
            else
                return (DateTime)_value;
        }

        public static String ConvertDateTimeToStringFormat(String time, String format)
        {
            // DateTime.Parse throws FormatException on text it cannot read, unlike
            // ConvertToDateTimeString, which returns an empty string.
            return DateTime.Parse(time).ToString(format);
        }

        public static String ConvertDateTimeToStringFormat(DateTime time, String format)
        {
            return time.ToString(format);
        }

        /// <summary>
        /// POS에서 보내주는 텍스트까지 연산 가능하게 데이터를 ISNUMERIC 체크해서 변경
        /// </summary>
        /// <param name="_value">DB Value or Table Value</param>
        /// <returns>DateTime</returns>
        public static DateTime ConvertToDateTimeAfterFilter(object _value)
        {
            if (_value == DBNull.Value || _value == null)
            {
                // DateTime.MinValue is the "no date" result for both missing and unreadable input,
                // so callers test for it instead of catching exceptions.
                return DateTime.MinValue;
            }
            else
            {
                // The pattern removes any bracketed or parenthesised part together with the spaces
                // around it, matching lazily up to the first closing bracket of either kind, and
                // puts one space in its place; for example "X (note) Y" becomes "X Y" before
                // parsing.
                if (DateTime.TryParse(Regex.Replace(_value.ToString(), @"\s*[\[\(].*?[\]\)]\s*", " "), out DateTime convertedDate))
                {
                    return convertedDate;
                }
                else
                {
                    return DateTime.MinValue;
                }
            }
        }

        /// <summary>
        /// Double형식으로 변환.
        /// </summary>
        /// <param name="_value"></param>
        /// <returns></returns>
        public static double ConvertToDouble(this string _value)
        {
            // Extension on string that uses the current culture and the default number style,
            // which accepts thousands separators, so "1,234.5" parses in a culture that uses a
            // comma for grouping; null, empty or unreadable text gives 0.
            double parsed = 0;
            if (_value == null || _value == string.Empty)
                parsed = 0;
            else
            {
                if (double.TryParse(_value, out parsed) == false)
                    parsed = 0;
            }
            return parsed;

        }

        /// <summary>
        /// The object overload goes through ToString, so a boxed number is turned into text and
        /// parsed back, and DBNull becomes an empty string and therefore 0.
        /// </summary>
        public static double ConvertToDouble(object _value)
        {
            double parsed = 0;
            if (_value == null || _value.ToString() == string.Empty)
                parsed = 0;
            else
            {
                if (double.TryParse(_value.ToString(), out parsed) == false)
                    parsed = 0;
            }
            return parsed;
        }

        /// <summary>
        /// DB에서 받아온 Double형식으로 변환.
        /// </summary>
        /// <param name="_value"></param>
        /// <returns></returns>
        public static double ConvertDbToDouble(object _value)
        {
            // Unlike ConvertToDouble this unboxes directly, so the value must be a boxed double; a
            // decimal or int column value would raise InvalidCastException.
            if (_value != null && _value != DBNull.Value)
                return (double)_value;
            else
                return 0;
        }

        /// <summary>
        /// Int형식으로 변환.
        /// </summary>
        /// <param name="_value"></param>
        /// <returns></returns>
        public static int ConvertToInt(this string _value)
        {
            // Numeric text is parsed first; when that fails, only the exact strings "True" and
            // "False" are recognised, giving 1 and 0. Lowercase "true" and text such as "1.5" both
            // end as 0, because TryParse leaves 0 on failure.
            int parsed = 0;
            if (_value == null || _value == string.Empty)
                parsed = 0;
            else
            {
                if (int.TryParse(_value, out parsed) == false)
                {
                    if (_value == bool.TrueString)
                        parsed = 1;
                    else if (_value == bool.FalseString)
                        parsed = 0;
                }
            }
            return parsed;
        }

        /// <summary>
        /// A boxed bool prints as "True" or "False", so ConvertToInt(true) is 1; this is what
        /// ConvertToBool below relies on.
        /// </summary>
        public static int ConvertToInt(object _value)
        {
            int parsed = 0;
            if (_value == null || _value.ToString() == string.Empty)
                parsed = 0;
            else
            {
                if (int.TryParse(_value.ToString(), out parsed) == false)
                {
                    if (_value.ToString() == bool.TrueString)
                        parsed = 1;
                    else if (_value.ToString() == bool.FalseString)
                        parsed = 0;
                }
            }
            return parsed;
        }

        /// <summary>
        /// bool형식으로 변환 ("True"/1 등은 true, 그 외 false).
        /// </summary>
        public static bool ConvertToBool(object _value)
        {
            // Any non-zero integer text counts as true: "True", "1" and "-3" are true, while
            // "true", "yes", "0", null and DBNull are false.
            return ConvertToInt(_value) != 0;
        }

        /// <summary>
        /// 커넥터 - 가용재고계산기준일 (POS는 8일) 가져오기
        /// </summary>
        public static int GetKeepQtyBaseDays()
        {
            // A missing or non-numeric setting turns into 0 through ConvertToInt and is replaced
            // by 40, as is any negative value.
            int _days = ConvertToInt(GVar.ConfigDB.GetValue("최가유통_가용재고계산기준일", "40", true));

            if (_days <= 0)
                return 40;

            return _days;
        }

        /// <summary>
        /// Long형식으로 변환.
        /// </summary>
        /// <param name="_value"></param>
        /// <returns></returns>
        public static long ConvertToLong(object _value)
        {
            // Same rules as ConvertToInt with the long range, so "3000000000" parses here while
            // ConvertToInt would return 0.
            long parsed = 0;
            if (_value == null || _value.ToString() == string.Empty)
                parsed = 0;
            else
            {
                if (long.TryParse(_value.ToString(), out parsed) == false)
                {
                    if (_value.ToString() == bool.TrueString)
                        parsed = 1;
                    else if (_value.ToString() == bool.FalseString)
                        parsed = 0;
                }
            }
            return parsed;
        }

        /// <summary>
        /// ToString on a string returns the string itself, so this overload behaves like the object
        /// one with text input.
        /// </summary>
        public static long ConvertToLong(string _value)
        {
            long parsed = 0;
            if (_value == null || _value.ToString() == string.Empty)
                parsed = 0;
            else
            {
                if (long.TryParse(_value.ToString(), out parsed) == false)
                {
                    if (_value == bool.TrueString)
                        parsed = 1;
                    else if (_value == bool.FalseString)
                        parsed = 0;
                }
            }
            return parsed;
        }

        /// <summary>
        /// Normalises any readable date text to a 24-hour "yyyy-MM-dd HH:mm:ss" string; null, empty
        /// or unreadable input gives an empty string rather than an exception.
        /// </summary>
        public static string ConvertToDateTimeString(string _value)
        {
            DateTime parsed;
            string formatted = string.Empty;
            if (_value == null || _value.Length == 0)
                return string.Empty;

            if (DateTime.TryParse(_value, out parsed))
                formatted = parsed.ToString("yyyy-MM-dd HH:mm:ss");
            else
                formatted = string.Empty;

            return formatted;
        }

        /// <summary>
        /// Same as the overload above with a caller-supplied format; an invalid format string makes
        /// ToString throw.
        /// </summary>
        public static string ConvertToDateTimeString(string _value, string format)
        {
            DateTime parsed;
            string formatted = string.Empty;
            if (_value == null || _value.Length == 0)
                return string.Empty;

            if (DateTime.TryParse(_value, out parsed))
                formatted = parsed.ToString(format);
            else
                formatted = string.Empty;

            return formatted;
        }

        /// <summary>
        /// Decimal형식으로 변환.
        /// </summary>
        /// <param name="_value"></param>
        /// <returns></returns>
        public static decimal ConvertToDecimal(string _value)
        {
            // Null, empty or unreadable text gives 0, as in the other converters; parsing uses the
            // current culture.
            decimal parsed = 0;
            if (_value == null || _value == string.Empty)
                parsed = 0;
            else
            {
                if (decimal.TryParse(_value, out parsed) == false)
                    parsed = 0;
            }
            return parsed;

        }

        /// <summary>
        /// 박스/낱개 수량 계산.
        /// 2009. 3. 13 박스가 0 일 경우 낱개수량 계산 오류.
        /// </summary>
        public static double DivisionOrMod(double qty, int packqty, int returnType = 0, int bowlpackqty = 0)
        {
            //박스.
            if (returnType == 0)
            {
                // A zero pack size would divide by zero, so it yields 0 boxes.
                if (packqty == 0)
                    return 0;

                double boxes = 0.0;
                try
                {
                    boxes = qty / packqty;
                    // Truncate rounds toward zero, so negative quantities give negative boxes: -25
                    // with packqty 10 gives -2, not -3.
                    boxes = Math.Truncate(boxes);
                }
                catch
                {
                    return 0;
                }

                return boxes;
            }
            //낱개.
            else if (returnType == 1)
            {
                //볼 p옵션이 OFF인 경우
                if (GVar.IsBowlUse == false)
                {
                    // Without bowls the pieces are just what is left after whole boxes; a zero
                    // pack size gives 0.
                    if (packqty == 0)
                        return 0;

                    double pieces = 0;
                    try
                    {
                        pieces = qty % packqty;
                        pieces = Math.Truncate(pieces);
                    }
                    catch
                    {
                        return 0;
                    }

                    return pieces;
                }


                //볼 p옵션이 ON인 경우
                if (GVar.IsBowlUse == true)
                {
                    double pieces = 0;
                    try
                    {
                        // With both sizes set, pieces are what remains after boxes and then after
                        // bowls; with only one size set that size alone is used; with both zero
                        // the result stays 0.
                        if (packqty != 0 && bowlpackqty != 0)
                        {
                            pieces = qty % packqty;
                            pieces = pieces % bowlpackqty;                                // 볼 값 다시 계산
                        }
                        else if (packqty != 0)
                            pieces = qty % packqty;

                        else if (bowlpackqty != 0)
                            pieces = qty % bowlpackqty;

                        pieces = Math.Truncate(pieces);
                    }
                    catch
                    {
                        return 0;
                    }

                    return pieces;
                }
            }
            //볼.
            else if (returnType == 2)
            {
                // No bowl size means no bowls.
                if (bowlpackqty == 0)
                    return 0;

                double bowls = 0;
                try
                {
                    // Without a box size, bowls come from the whole quantity: 25 with bowlpackqty
                    // 3 gives 8; with a box size only the remainder after boxes is split into
                    // bowls.
                    if(packqty == 0)
                        bowls = qty / bowlpackqty;
                    else
                    {
                        bowls = (qty % packqty) / bowlpackqty;
                    }
                    bowls = Math.Truncate(bowls);
                }
                catch
                {
                    return 0;
                }

                return bowls;
            }

            // Reached only for a returnType other than 0, 1 or 2; every branch above returns on
            // its own.
            return 0;
        }

        /// <summary>
        /// 소숫점자리수를 알맞게 바꾸어서 돌려줌.
        /// </summary>
        /// <returns></returns>
        public static string NumberFormat(double _val, int _decimalPlaces, bool _isFixedPoint = false, bool _isHideZero = false)
        {
            string strFormat;
            // "#,###" prints an empty string for zero, while "#,##0" prints "0".
            if (_isHideZero)
                strFormat = "#,###";
            else
                strFormat = "#,##0";

            if (_decimalPlaces > 0)
            {
                if (_isFixedPoint == true)
                {
                    // Fixed point pads to the given number of places and '#' drops trailing zeros:
                    // 1234.5 with 2 places gives "1,234.50" fixed and "1,234.5" otherwise; both
                    // round to that many places and use the current culture's separators.
                    strFormat += "." + new string('0', _decimalPlaces);
                }
                else
                {
                    strFormat += "." + new string('#', _decimalPlaces);
                }
            }

            return _val.ToString(strFormat);
        }

        /// <summary>
        /// WPF_MjdataGrid를 엑셀 문서로 출력한다.
        /// 파일명은 ExpYYMMDD_HHmmss.xls 로 생성되며 ExpExcel디렉토리내 생성된다.
        /// </summary>
        /// <param name="_dataGrid">출력대상 그리드</param>
        /// <param name="_isAllowPrinting">출력가능여부</param>
        /// <param name="_sFormName">제목</param>
        /// <param name="_isAllowSubTotalColor">소계 색상 출력여부</param>
        /// <param name="_bMargeMustYn">같은 내용열 머지여부</param>
        /// <param name="_isShowBandsHeader">밴드 헤더 출력여부.</param>
        /// <param name="_isOpenExcel">엑셀 바로 오픈할 것인지에 대한 유무.</param>
        /// <param name="_isSkipMsgBox"></param>
        /// <param name="_bTitleYn">제목 + 조건 타이틀 출력 여부.</param>
        /// <param name="_sTitleMsg">엑셀 타이틀에 출력될 메시지.</param>
        /// <param name="_sSubTitleMsg">엑셀 타이틀에 출력될 보조메시지.(해당 메시지가 없는 화면은 조건 출력안됨.)</param>
        /// <param name="_exportOptionsEx">사용안함. 향후 필요시 사용.</param>
        public static bool ExportToExcel(MjDataGrid _dataGrid, bool _isAllowPrinting = false, string _sFormName = "", bool _isAllowSubTotalColor = false,
            bool _bMargeMustYn = false, bool _isShowBandsHeader = false, bool _isOpenExcel = true, bool _isSkipMsgBox = false, bool _bTitleYn = false, string _sTitleMsg = "", string _sSubTitleMsg = "", bool _isJegoReport = false, object _exportOptionsEx = null, bool _isOnlySelection = false)
        {
            // Under the ToolSmart add-on the export does nothing and reports false, matching the
            // hidden Excel button in WindowLoadedCommon.
            if (GVar.ConfigDB.AddonToolSmart)
                return false;

            //권한 체크.
            if (!GVar.Auth.GetValue("(GV)ExcelExp", DbObject.AuthorityType.VIEW_OR_USE, false, true))
            {
                // Without the (GV)ExcelExp permission the user is told so and nothing is exported.
                MsgBox.ShowInformation(Properties.Resources.Str06422);
                return false;
            }

            // A full collection, a wait for finalizers and a second collection, so objects
            // released by those finalizers are reclaimed too before the export starts.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            string sFormName = string.Empty;

            //엑셀 화면명 출력 하드코딩.
            try
            {
                // With no name given, the title of the enclosing MDI child is used, else the title
                // of the hosting window unless that is the main window; any failure is swallowed
                // and simply leaves the name empty.
                if (_sFormName == "")
                {
                    MdiChildCommon myForm = ControlsUtil.FindVisualParent<MdiChildCommon>(_dataGrid);
                    if (myForm != null)
                        sFormName = myForm.Title;
                    else
                    {
                        Window myWindow = Window.GetWindow(_dataGrid);
                        if (myWindow != null)
                        {
                            if (myWindow.GetType() != typeof(MainWindow))
                                sFormName = myWindow.Title;
                        }
                    }
                }
                else
                    sFormName = _sFormName;

                if (sFormName != string.Empty)
                {
                    // Every character that is invalid in a file name is removed, then all spaces:
                    // "Sales / Report" becomes "SalesReport".
                    sFormName = System.IO.Path.GetInvalidFileNameChars().Aggregate(sFormName, (current, c) => current.Replace(c.ToString(), string.Empty)).Replace(" ", "");
                }
            }
            catch { }

            // The default file name is "Exp" plus a yyMMdd_HHmmss timestamp, followed by the form
            // name in parentheses when there is one.
            string excelFileName = "Exp" + DateTime.Now.ToString("yyMMdd_HHmmss");
            if (sFormName != string.Empty)
                excelFileName += string.Format("({0})", sFormName);

            bool isAddMasterSlipNoExcel = false;
            // For stock reports under the JHService add-on the form name comes first and the
            // timestamp second, and the export is asked to add master slip numbers.
            if (GVar.ConfigDB.AddonJHService && _isJegoReport)
            {
                excelFileName = string.Format("{0}_{1}", sFormName, DateTime.Now.ToString("yyMMdd_HHmmss"));
                isAddMasterSlipNoExcel = true;
            }

            // The chosen name is also left in GVar.ExcelFileName for other code to read after the
            // export.
            GVar.ExcelFileName = excelFileName;

            bool isExcelExt97;
            bool keepShownDecimals;

            // A setting of 0 selects the older 97 format; any other value selects the newer one.
            if (Properties.Settings.Default.ExcelExtension == 0)
                isExcelExt97 = true;
            else
                isExcelExt97 = false;

            // Only the exact value "1" keeps decimals as shown in the grid.
            if (GVar.ConfigDB.GetValue("엑셀출력_소수점보이는대로", "0") == "1")
            {
                keepShownDecimals = true;
            }
            else
            {
                keepShownDecimals = false;
            }

            //엑셀 이미지사용 옵션 처리.
            if (Properties.Settings.Default.ExcelImg == true)
            {
                string imageFolder = AppDomain.CurrentDomain.BaseDirectory + @"\이미지파일";
                bool isImageWebShared = bool.Parse(GVar.ConfigDB.GetValue("상품이미지웹공유", false.ToString()));
                string sql = string.Empty;
                sql = "SELECT a.code as pcode, a.pic1 as imgpath ";
                sql += " FROM product_m as a ";
                sql += " WHERE a.pic1 <> '' ";
                sql += " ORDER BY a.code";
                // Product rows with a non-empty pic1 give the export a code-to-image-path table;
                // the rows are changed in place below to point at local files.
                DataTable imageTable = GVar.Db.GetDataTable(sql, true, false);

                // Without web-shared images the paths are passed to the grid as read; with them,
                // each path is checked and swapped for a local copy where possible.
                if (isImageWebShared)
                {
                    foreach (DataRow dr in imageTable.Rows)
                    {
                        string srcURL = dr["imgpath"].ToString();

                        if (srcURL != string.Empty)
                        {
                            string pcode = dr["pcode"].ToString();
                            // The image file name is the text after the last '/', or the whole
                            // path when there is none (LastIndexOf gives -1 and the substring
                            // starts at 0): "a/b/c.jpg" gives "c.jpg". Local copies live under the
                            // image folder in a subfolder per product code.
                            string imageFileName = srcURL.Substring(srcURL.LastIndexOf('/') + 1, srcURL.Length - srcURL.LastIndexOf('/') - 1);
                            string localImagePath = imageFolder + @"\" + pcode + @"\" + imageFileName;

                            // A path that is already an existing file is kept; otherwise an
                            // existing local copy is preferred.
                            if (File.Exists(srcURL) == false)
                            {
                                if (File.Exists(localImagePath))
                                {
                                    dr["imgpath"] = localImagePath;
                                }
                                else
                                {
                                    if (dr["imgpath"].ToString() != "")
                                    {
                                        // Only when neither the local copy nor the file behind the
                                        // resolved image URI exists is a download tried, and only
                                        // a successful download redirects the row to the local
                                        // copy.
                                        if (File.Exists(new Uri(DbObject.ProductTable.GetImageUri(dr["imgpath"].ToString())).LocalPath.ToString()) == false)
                                        {
                                            if ((File.Exists(localImagePath) == false) && BaseClasses.ModProdImage.Download(dr["imgpath"].ToString(), pcode))
                                                dr["imgpath"] = localImagePath;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Both calls pass the same options; the only difference is whether the image table
                // or null goes to the grid's export.
                return _dataGrid.ExportToExcel(_isSkipMsgBox, _isOpenExcel, isExcelExt97, excelFileName, _isAllowPrinting, _isAllowSubTotalColor, _bMargeMustYn, _isShowBandsHeader, imageTable, keepShownDecimals, _bTitleYn, _sTitleMsg, _sSubTitleMsg, isAddMasterSlipNoExcel, _exportOptionsEx, _isOnlySelection);
            }
            else
            {
                return _dataGrid.ExportToExcel(_isSkipMsgBox, _isOpenExcel, isExcelExt97, excelFileName, _isAllowPrinting, _isAllowSubTotalColor, _bMargeMustYn, _isShowBandsHeader, null, keepShownDecimals, _bTitleYn, _sTitleMsg, _sSubTitleMsg, isAddMasterSlipNoExcel, _exportOptionsEx, _isOnlySelection);
            }
        }

        /// <summary>
        /// Builds an ACE OLEDB 12.0 connection string for a workbook; IMEX=1 makes the provider
        /// read mixed-type columns as text. The path must be at least four characters long or
        /// Substring throws.
        /// </summary>
        public static string GetExcelConnectString(string _path)
        {
            var extension = _path.Substring((_path.Length - 4), 4);
            return string.Format("Provider=Microsoft.ACE.OLEDB.12.0; Extended Properties = \"Excel 12.0;IMEX=1\";Data Source = {0};", _path);
        }

        /// <summary>
        /// 원하는 코드사전을 돌려줌.
        /// </summary>        
        /// <returns></returns>
        public static DataTable GetCodeDictionary(int _categoryCode)
        {
            // Two cache levels keyed by language: one entry per category and one holding the whole
            // dictionary, so switching language uses separate entries.
            string cacheKey = string.Format("GMod.CodeDict.{0}.{1}", _categoryCode, Properties.Settings.Default.Language);
            ObjectCache cache = MemoryCache.Default;
            DataTable codeTable = cache[cacheKey] as DataTable;

            if (codeTable == null)
            {
                // The full dictionary is read once per language and expires 60 minutes after it is
                // added; each category is cut from it rather than queried on its own.
                string fullCacheKey = string.Format("GMod.CodeDict.{0}", Properties.Settings.Default.Language);
                DataTable fullTable = cache[fullCacheKey] as DataTable;
                if (fullTable == null)
                {
                    // For languages other than ko-KR the translation table is read and filtered to
                    // the current language with the escaped language code.
                    string _sql = "SELECT cate_code, code, name FROM " + GetTransTable("code_dictionary");
                    if (Properties.Settings.Default.Language != "ko-KR")
                        _sql += $" WHERE lang_code = '{GVar.Db.AddSlashes(Properties.Settings.Default.Language)}'";

                    _sql += " ORDER BY cate_code, code";
                    fullTable = GVar.Db.GetDataTable(_sql, true, false);

                    CacheItemPolicy policy = new CacheItemPolicy();
                    policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(60);

                    // MemoryCache.Add keeps an existing entry and does not overwrite it, so two
                    // callers filling the cache at once leave the first table in place.
                    cache.Add(fullCacheKey, fullTable, policy);
                }

                string categoryFilter = string.Format("cate_code = {0}", _categoryCode);
                // The view filters to one category and sorts by code; ToTable copies only the code
                // and name columns into a new table.
                DataView categoryView = new DataView(fullTable, categoryFilter, "code", DataViewRowState.CurrentRows);
                codeTable = categoryView.ToTable(false, "code", "name");


                // A default CacheItemPolicy sets no expiration, so a category entry stays cached
                // after the full table's 60 minutes are up. Callers get the shared cached
                // instance, and changing the returned table changes it for every later caller.
                CacheItemPolicy categoryPolicy = new CacheItemPolicy();
                cache.Add(cacheKey, codeTable, categoryPolicy);
            }
            return codeTable;
        }

        /// <summary>
        /// 원하는 코드사전을 돌려줌.
        /// </summary>        
        /// <returns></returns>
        public static DataTable GetCodeDictionaryBizMode(int _categoryCode, BizMode _bizMode)
        {
            // The cache key adds the business mode, so each mode gets its own copy of a category.
            string cacheKey = string.Format("GMod.CodeDict.{0}.{1}.{2}", _categoryCode, _bizMode, Properties.Settings.Default.Language);
            ObjectCache cache = MemoryCache.Default;
            DataTable codeTable = cache[cacheKey] as DataTable;

            if (codeTable == null)
            {
                string modeName = GVar.BizModeTitle[(int)_bizMode];
                // Row code 0 takes its display name from GVar.BizModeTitle, indexed by the mode's
                // integer value, through MySQL's IF; every other row keeps its dictionary name.
                string _sql = $"SELECT code, if(code = 0, '{modeName}', name) AS name FROM {GetTransTable("code_dictionary")} WHERE cate_code = {_categoryCode}";
                // An empty alias yields an unqualified lang_code filter for non-Korean languages
                // and nothing for ko-KR.
                _sql += GetTransWhr(string.Empty);
                _sql += " ORDER BY code";
                codeTable = GVar.Db.GetDataTable(_sql, true, false);
                CacheItemPolicy policy = new CacheItemPolicy();
                cache.Add(cacheKey, codeTable, policy);
            }
            return codeTable;
        }

        /// <summary>
        /// 계정입력형태(ID:7번, Code: 40번) 코드사전을 리턴한다.
        /// 대기입력 역시 전표에서 고정으로 사용하므로 
        /// 계정마스터의 부/차/대체에서 쓰이는 대기입력과 구별하기 위하여 -1로 추가한다.
        /// 순수히 계정에서 대기입력을 받을려면,
        /// 1 : 개별, 30 : 합계, 40 : 복합, 51 ~ 59 : 손익 -기타, 80 : 이익잉여
        /// </summary>
        /// <returns></returns>
        public static DataTable GetCodeDictionaryAcntInputType()
        {
            //XtraReport로 바꾸면서 타입-1에 대한 부분이 제거됨 2012.08.26
            //XtraReport의 경우는 DataColumnAttribute에 대한 판단을 없애고, 표현할 Value값이 -1일 경우 "계정의 대기" 라는 문구를 명시적으로 출력되게 변경하였다. 

            string cacheKey = string.Format("GMod.CodeDictAcnt7.{0}", Properties.Settings.Default.Language);
            // The result is cached once per language with no expiration, built from category 7 of
            // GetCodeDictionary.
            ObjectCache cache = MemoryCache.Default;
            DataTable codeTable = cache[cacheKey] as DataTable;

            if (codeTable == null)
            {
                DataTable srcTable = GetCodeDictionary(7);
                // Clone copies only the schema, so the cached source table is not changed by the
                // rows added here.
                codeTable = srcTable.Clone();
                // A -1 entry is put first, ahead of the rows imported from the dictionary.
                AddNewRowWhole(codeTable, -1, Properties.Resources.Str06308);
                foreach (DataRow row in srcTable.Rows)
                {
                    // Convert.ToSByte throws for codes above 127, so category 7 codes must fit in
                    // a signed byte.
                    sbyte code = Convert.ToSByte(row["code"]);
                    switch (code)
                    {
                        // Codes 1, 30, 40 and 80 leave the switch through break and reach
                        // ImportRow; in the default case break also imports, while continue skips
                        // to the next row. So 52 is kept, while 58 and 10 are dropped.
                        case 1:
                        case 30:
                        case 40:
                        case 80:
                            break;
                        default:
                            //51~59의 손익-기타 계정이면서 58번의 특수 코드만 빼고 등록한다.
                            if ((code >= 51 && code <= 59) && code != 58)
                                break;
                            else
                                continue;
                    }
                    // ImportRow copies the row into the clone, leaving the cached source table as
                    // it was.
                    codeTable.ImportRow(row);
                }
                CacheItemPolicy policy = new CacheItemPolicy();
                cache.Add(cacheKey, codeTable, policy);
            }
            return codeTable;
        }

        /// <summary>
        /// The table must have code and name columns; the sbyte is stored through the column's own
        /// type conversion.
        /// </summary>
        private static void AddNewRowWhole(DataTable _table, sbyte _code, string _name)
        {
            DataRow newRow = _table.NewRow();
            newRow["code"] = _code;
            newRow["name"] = _name;
            _table.Rows.Add(newRow);
        }

        /// <summary>
        /// 계정마스터의 계정입력 타입에 의해 전표입력시 차/대 결정.
        /// </summary>
        /// <param name="_acntBookType"></param>
        /// <returns></returns>
        public static AccountDrCrType GetAcntDrCr(AccountBookType _acntBookType)
        {
            // Deposit slips, credit and credit-closing accounts go on the credit side; every other
            // book type, including ones added later, defaults to debit.
            switch (_acntBookType)
            {
                case AccountBookType.DepositSlip:
                case AccountBookType.Credit:
                case AccountBookType.CloseCr:
                    return AccountDrCrType.Credit;
                default:
                    return AccountDrCrType.Debit;
            }
        }

        /// <summary>
        /// 계정마스터의 계정입력 타입에 의해 전표입력시 가이체전표의 증감 방향 결정.
        /// true : 가이체-입금전표,  false : 가이체
        /// </summary>
        /// <param name="_acntBookType"></param>
        /// <returns></returns>
        public static bool IsAcntTransferSlip(AccountBookType _acntBookType)
        {
            // Only payment vouchers and deposit slips answer false; every other book type answers
            // true.
            switch (_acntBookType)
            {
                case AccountBookType.PaymentVoucher:
                case AccountBookType.DepositSlip:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// 낱개수량이 변경되었건, 박스 팩크기가 변경되었건 해당 데이타의 박스 수량를 재조정.
        /// </summary>
        /// <param name="_table">_table.Rows 데이타 컨트롤 내부의 이동되고가 않되는 디폴트뷰의 Count 에 의하여 RowHandle 은 -1 이 아닌 -2 의 값이 계산되므로..</param>
        /// <param name="_rowHandle">해당열은 당연히 체크QTY 가 변경된 열의 RowHandle 이 들어함.</param>
        /// <param name="_pieceFieldName">낱개필드, 낱개가 변경되었을떈 무조건 "qty" 가 들어가야함.</param>
        public static void ReCalculateBoxQty(DataTable _table, int _rowHandle, string _boxFieldName = "box_qty", string _pieceFieldName = "piece_qty", string _qtyFieldName = "qty")
        {
            // Negative row handles are ignored, and nothing changes when box handling is off.
            if (_table == null || _table.Rows.Count < 0 || _rowHandle < 0) return;
            if (!GVar.IsBoxUse) return;

            // The handle is used directly as an index into DataTable.Rows, so it must match the
            // table's row order, not a sorted or filtered view of it.
            DataRow row = _table.Rows[_rowHandle];
            // double.Parse on ToString throws for DBNull or empty values, so packqty and the
            // quantity field must be filled.
            double _packQty = double.Parse(row["packqty"].ToString());
            double _qty = double.Parse(row[_qtyFieldName].ToString());

            // A zero quantity clears both box and piece fields.
            if (_qty == 0)
            {
                _table.Rows[_rowHandle][_boxFieldName] = 0;
                _table.Rows[_rowHandle][_pieceFieldName] = 0;
                return;
            }

            // A pack size below 1 means no boxes: the whole quantity goes to pieces.
            if (_packQty < 1)
            {
                _table.Rows[_rowHandle][_boxFieldName] = 0;
                _table.Rows[_rowHandle][_pieceFieldName] = _qty;
                return;
            }

            // A pack size of exactly 1 puts the whole quantity in boxes: qty 7 gives 7 boxes and 0
            // pieces.
            if (_packQty == 1)
            {
                _table.Rows[_rowHandle][_boxFieldName] = _qty;
                _table.Rows[_rowHandle][_pieceFieldName] = 0;
                return;
            }

            // The general split truncates the box count and keeps the fraction in pieces: qty 25.5
            // with pack 12 gives 2 boxes and 1.5 pieces; qty -25 gives -2 boxes and -1 piece.
            _table.Rows[_rowHandle][_boxFieldName] = (int)(_qty / _packQty);
            _table.Rows[_rowHandle][_pieceFieldName] = _qty % _packQty;
        }

        /// <summary>
        /// 낱개수량을 박스재고 계산이 필요할때 사용.        
        /// </summary>
        /// <param name="_totQty">총 수량</param>
        /// <param name="_packQty">포장단위 수량</param>
        /// <param name="_boxQty">결과:박스수량</param>
        /// <param name="_pieceQty">결과:낱개수량</param>
        public static void CalculateQtyToBox(double _totQty, int _packQty, out double _boxQty, out double _pieceQty)
        {
            // A zero pack size puts everything into pieces, with the fraction cut off.
            if (_packQty == 0)
            {
                _boxQty = 0;
                _pieceQty = Math.Truncate(_totQty);
            }
            else
            {
                long _remainder;
                // The cast to long drops any fraction before dividing, and this overload does not
                // add it back: 25.7 with pack 12 gives 2 boxes and 1 piece.
                _boxQty = Math.DivRem((long)_totQty, _packQty, out _remainder);
                _pieceQty = _remainder;
            }
        }

        /// <summary>
        /// 낱개수량을 박스재고 계산이 필요할때 사용.        
        /// </summary>
        /// <param name="_totQty">총 수량</param>
        /// <param name="_boxPackQty">box포장단위 수량</param>
        /// <param name="_bowlPackQty">bowl포장단위 수량</param>
        /// <param name="_boxQty">결과:박스수량</param>
        /// <param name="_bowlQty">결과:볼수량</param>
        /// <param name="_pieceQty">결과:낱개수량</param>
        public static void CalculateQtyToBox(double _totQty, int _boxPackQty, int _bowlPackQty, out double _boxQty, out double _bowlQty, out double _pieceQty)
        {
            // Splits into boxes, then bowls, then pieces, and adds the fraction back at the end:
            // 25.5 with box 10 and bowl 3 gives 2 boxes, 1 bowl and 2.5 pieces.
            long _remainder, remainderAfterBowls;
            if (_boxPackQty == 0)
            {
                _boxQty = 0;
                // Bowls are skipped when the bowl size is 0, or when bowl use is off and the test
                // setting is exactly 1; with bowl use off and the setting at 0, bowls are still
                // computed. int.Parse throws on a non-numeric setting.
                if (_bowlPackQty == 0 || (!GVar.IsBowlUse && int.Parse(GVar.ConfigDB.GetValue("볼관리_테스트", "0")) == 1))
                {
                    _bowlQty = 0;
                    _pieceQty = Math.Truncate(_totQty);
                }
                else
                {
                    _bowlQty = Math.DivRem((long)_totQty, _bowlPackQty, out _remainder);
                    _pieceQty = _remainder;
                }
            }
            else
            {
                // Boxes come first from the whole-number quantity; bowls and pieces are split out
                // of the remainder.
                _boxQty = Math.DivRem((long)_totQty, _boxPackQty, out _remainder);
                if (_bowlPackQty == 0 || (!GVar.IsBowlUse && int.Parse(GVar.ConfigDB.GetValue("볼관리_테스트", "0")) == 1))
                {
                    _bowlQty = 0;
                    _pieceQty = _remainder;
                }
                else
                {
                    _bowlQty = Math.DivRem(_remainder, _bowlPackQty, out remainderAfterBowls);
                    _pieceQty = remainderAfterBowls;
                }
            }
            // The (long) casts above drop the fraction, so it is added back to the pieces here;
            // for negative input the added fraction is negative too, as Truncate rounds toward
            // zero.
            _pieceQty = _pieceQty + (_totQty - Math.Truncate(_totQty));
        }

        public static DataTable GetNewBoxPackQtyTable()
        {
            // One row per child code of products in sets whose joined product_m row has set_yn =
            // 2. The pack sizes are read from that joined row, which is matched on parent_pcode.
            var sql = "SELECT a.child_pcode AS pcode";
            // MAX over IF keeps, per child, the largest box quantity among rows flagged 1 and the
            // largest boru quantity among rows flagged 0; a child joined to one row with box 12
            // (flag 1) and one with boru 3 (flag 0) gets packqty 12 and bowlpackqty 3.
            sql += ", CAST(MAX(IF(b.boru_x_box_yn = 1, IFNULL(b.box_qty, 0), 0)) AS SIGNED) AS packqty";
            sql += ", CAST(MAX(IF(b.boru_x_box_yn = 0, IFNULL(b.boru_qty, 0), 0)) AS SIGNED) AS bowlpackqty";
            sql += " FROM product_set AS a";               // 셋트 자료

            sql += " INNER JOIN product_m AS b";           // 해당 셋트내 있는 자식
            sql += " ON a.parent_pcode = b.code";

            sql += " WHERE b.set_yn = 2";
            sql += " GROUP BY a.child_pcode";
            return GVar.Db.GetDataTable(sql, true, false);
        }

        public static void ApplyNewBoxPackQty(DataTable _dt, string _keyColumn)
        {
            // A null or empty table, or one lacking the key, packqty or bowlpackqty column, is
            // left unchanged.
            if (_dt == null || _dt.Rows.Count == 0) return;
            if (!_dt.Columns.Contains(_keyColumn) || !_dt.Columns.Contains("packqty") || !_dt.Columns.Contains("bowlpackqty")) return;

            var _boxTable = GetNewBoxPackQtyTable();

            // The map is keyed by the product code as text, so the key column is compared through
            // ToString as well; GROUP BY makes the codes unique.
            var _boxMap = new Dictionary<string, DataRow>();
            if (_boxTable != null)
            {
                foreach (DataRow setRow in _boxTable.Rows)
                    _boxMap[setRow["pcode"].ToString()] = setRow;
            }

            var _packCol = _dt.Columns["packqty"];
            var _bowlPackCol = _dt.Columns["bowlpackqty"];

            // ReadOnly is cleared so the assignments below do not raise ReadOnlyException on
            // columns that arrived read-only.
            _packCol.ReadOnly = false;
            _bowlPackCol.ReadOnly = false;

            // Each row is overwritten: rows whose code is not in the set table get 0 for both pack
            // sizes, replacing whatever they held before.
            foreach (DataRow dr in _dt.Rows)
            {
                var packQty = 0;
                var bowlPackQty = 0;

                DataRow _boxRow;
                if (_boxMap.TryGetValue(dr[_keyColumn].ToString(), out _boxRow))
                {
                    packQty = (int)GMod.ConvertToDouble(_boxRow["packqty"]);
                    bowlPackQty = (int)GMod.ConvertToDouble(_boxRow["bowlpackqty"]);
                }
                // ChangeType converts the int to the column's own type, so Double or Int64 columns
                // accept the value too.
                dr[_packCol] = Convert.ChangeType(packQty, _packCol.DataType);
                dr[_bowlPackCol] = Convert.ChangeType(bowlPackQty, _bowlPackCol.DataType);
            }
        }

        /// <summary>
        /// 박스수량을 낱개수량 계산이 필요할때 사용.        
        /// </summary>
        /// <param name="_packQty">포장단위 수량</param>
        /// <param name="_boxQty">박스수량</param>
        /// <param name="_pieceQty">낱개수량</param>
        /// <param name="_totQty">결과:총 수량</param>
        public static void CalculateBoxToQty(int _packQty, double _boxQty, double _pieceQty, out double _totQty)
        {
            // The inverse of CalculateQtyToBox: 2 boxes of 12 plus 1 piece gives 25.
            _totQty = (_boxQty * _packQty) + _pieceQty;
        }

        /// <summary>
        /// 박스수량을 낱개수량 계산이 필요할때 사용.        
        /// </summary>
        /// <param name="_boxPackQty">box포장단위 수량</param>
        /// <param name="_bowlPackQty">bowl포장단위 수량</param>
        /// <param name="_boxQty">박스수량</param>
        /// <param name="_bowlQty">볼수량</param>
        /// <param name="_pieceQty">낱개수량</param>
        /// <param name="_totQty">결과:총 수량</param>
        public static void CalculateBoxToQty(int _boxPackQty, int _bowlPackQty, double _boxQty, double _bowlQty, double _pieceQty, out double _totQty)
        {
            // The inverse of the three-way split: 2 boxes of 10, 1 bowl of 3 and 2.5 pieces give
            // 25.5.
            _totQty = (_boxQty * _boxPackQty) + (_bowlQty * _bowlPackQty) + _pieceQty;
        }


        /// <summary>
        /// 차단
        /// UC용
        /// </summary>
        /// <param name="iLockType">차단사유</param>
        /// <returns></returns>
        public static bool SystemLock(int iLockType)
        {
            //차단 사유 0:정상운영     1:마감 및 기간차단    2:시스템 업데이트

            if (iLockType == 0)
                GVar.ConfigDB.SetValue("시스템차단사유", "0");
            else
            {
                // A non-zero lock reason also records which computer set it and when; clearing
                // with 0 only resets the reason and leaves the other two values in place. Every
                // path returns true.
                GVar.ConfigDB.SetValue("시스템차단사유", iLockType.ToString());
                GVar.ConfigDB.SetValue("시스템차단자리", MyPC.GetMyComputerName());
                GVar.ConfigDB.SetValue("시스템차단시간", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            return true;
        }

        /// <summary>
        /// 가매출 종류 카테고리를 구한다.
        /// </summary>
        /// <param name="_saleType"></param>
        /// <returns></returns>
        public static SaleTypesCategory GetSaleTypesCategory(SaleType _saleType)
        {
            // Return and Discard fall in the return group; FreeAddition, Gift and Sample in the
            // free group; Normal and any other value, including ones added later, count as normal.
            switch (_saleType)
            {
                case SaleType.Normal:
                    return SaleTypesCategory.NormalCategory;
                case SaleType.Return:
                case SaleType.Discard:
                    return SaleTypesCategory.ReturnCategory;
                case SaleType.FreeAddition:
                case SaleType.Gift:
                case SaleType.Sample:
                    return SaleTypesCategory.FreeCategory;
            }
            return SaleTypesCategory.NormalCategory;
        }



        public static bool IsValidateNumber(string _sText)
        {
            bool isValid;
            double parsed;
            // NumberStyles.Any with the invariant culture accepts signs at either end,
            // parentheses, thousands separators, exponents, currency symbols and surrounding
            // spaces.
            isValid = double.TryParse(_sText, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out parsed);

            if (isValid == true)
            {
                // The parsed value's text is removed from the input and the leftover is inspected:
                // "5+" leaves "+" and "5-" leaves "-", so both are rejected, as is "+5"; "-5"
                // leaves nothing and passes. ToString uses the current culture, so in a
                // comma-decimal culture "1.5" leaves the whole string and still passes.
                string leftover = _sText.Replace(parsed.ToString(), "");

                if (leftover == "+")
                    isValid = false;
                if (leftover.EndsWith("-"))
                    isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// 접속제한 - IP제한
        /// false : 접속문제 없음. / true : 접속문제 발생.
        /// </summary>
        /// <returns></returns>
        public static bool CheckSecurityIP()
        {
            // The sense is inverted compared with the MAC and time checks: false means the
            // external address is listed in security_ip with isuse = 1, true means it is not.
            string _sIP = string.Empty;
            _sIP = MyPC.GetExternalIPAddress();

            if (GVar.Db.GetRowCount("security_ip", "ipv4 = '" + GVar.Db.AddSlashes(_sIP) + "' AND isuse = 1", false) > 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// 접속제한 - MAC 제한 ( 시큐리티쪽에 승인할것들을 미리 넣어놓는다. 향후 이 부분에 대한 이벤트 처리를 표출할지 안할지를 결정
        /// true : 접속문제 없음. / false : 접속문제 발생.
        /// </summary>
        /// <returns></returns>
        public static bool CheckSecurityMAC(int _usercode, ref string _sLocalMac)
        {
            // Registers the computer and the user as a side effect. An unseen MAC is inserted
            // unapproved, with an unapproved user link, so the first attempt fails. An approved
            // MAC admits every user and only records links; an unapproved MAC admits only users
            // whose own link is approved. On failure the MAC is returned through _sLocalMac for
            // display.
            bool _bResult = false;

            bool _bMacInsert = false;
            bool _bEmpUpdate = false;


            string _sMac = string.Empty;
            string _sMyPCName = string.Empty;
            string _sSql = string.Empty;


            _sMac = MyPC.GetMacAddress();
            _sMyPCName = MyPC.GetMyComputerName();

            string _sMacSql = GVar.Db.AddSlashes(_sMac);
            string _sMyPCNameSql = GVar.Db.AddSlashes(_sMyPCName);

            //맥테이블 조회
            _sSql = "SELECT s.isapproval FROM security_mac AS s WHERE s.mac = '" + _sMacSql + "'";
            // An empty result means this MAC has never been seen.
            DataTable _dtIsApproval = GVar.Db.GetDataTable(_sSql, true, false);


            //만약 없으면 무조건 가 맥 삽입
            if (_dtIsApproval.Rows.Count == 0)
            {
                // The new MAC row starts with isapproval 0 and the logging-in user as creator;
                // this path then also inserts the user link below, and the result stays false.
                _sSql = " INSERT INTO security_mac (mac, pcname,  isapproval, data_created, data_creator) VALUES (";
                _sSql = _sSql + " '" + _sMacSql + "',";
                _sSql = _sSql + " '" + _sMyPCNameSql + "',";
                _sSql += " 0, ";
                _sSql += " NOW(), ";
                _sSql = _sSql + _usercode.ToString() + " )";

                GVar.Db.ExecuteNonQuery(_sSql);
                _bMacInsert = true;
            }
            else
            {

                _sSql = " SELECT isapproval, user_code FROM securitymac_x_employees WHERE mac =  '" + _sMacSql + "'";
                DataTable macUsers = GVar.Db.GetDataTable(_sSql, true, false);


                // MAC-level approval outranks per-user approval: the user link is only recorded,
                // inserted if missing or touched if present, and does not affect the result.
                if (ConvertToInt(_dtIsApproval.Rows[0]["isapproval"].ToString()) == 1)
                {
                    _bResult = true;
                    if (macUsers.Rows.Count == 0)            //디비에 저장된 사용회원이 없을 경우
                        _bMacInsert = true;
                    else if (macUsers.Select("user_code = " + _usercode.ToString()).Length == 0)            //디비에 저장된 사용회원이 설정된 회원이 아닐 때
                        _bMacInsert = true;
                    else
                        _bEmpUpdate = true;
                }
                else
                {
                    // With an unapproved MAC, a user without a link gets a new unapproved link and
                    // the result stays false.
                    if (macUsers.Rows.Count == 0)     //디비에 저장된 사용회원 없을 경우
                        _bMacInsert = true;
                    else
                    {
                        DataRow[] userRows = macUsers.Select("user_code = " + _usercode.ToString());

                        if (userRows.Length == 0)           //디비에 저장된 사용회원이 설정된 회원이 아닐 때
                            _bMacInsert = true;
                        else
                        {
                            _bEmpUpdate = true;
                            // For an unapproved MAC the answer comes from the user's own link row.
                            if (ConvertToInt(userRows[0]["isapproval"].ToString()) == 1)
                                _bResult = true;
                            else
                                _bResult = false;
                        }
                    }
                }
            }

            // New links always start unapproved, with lastdate and the creation time set to the
            // server's NOW().
            if (_bMacInsert == true)
            {
                _sSql = " INSERT INTO securitymac_x_employees ( mac, user_code, isapproval, lastdate, data_created, data_creator ) ";
                _sSql += " VALUES (";
                _sSql = _sSql + " '" + _sMacSql + "', ";
                _sSql = _sSql + _usercode.ToString() + ",";
                _sSql += " 0, ";
                _sSql += " NOW(), ";
                _sSql += " NOW(), ";
                _sSql = _sSql + _usercode.ToString() + " ) ";
                GVar.Db.ExecuteNonQuery(_sSql);
            }

            if (_bEmpUpdate == true)
            {
                // The mac column is set to the value it already has, so in effect this refreshes
                // lastdate for that MAC and user pair.
                _sSql = " UPDATE securitymac_x_employees SET";
                _sSql = _sSql + " mac = '" + _sMacSql + "', ";
                _sSql += " lastdate = NOW()";
                _sSql = _sSql + " WHERE mac = '" + _sMacSql + "'";
                _sSql = _sSql + "AND user_code = " + _usercode.ToString();
                GVar.Db.ExecuteNonQuery(_sSql);
            }

            // The MAC is handed back only on failure, for the message shown by CheckSecurityAll.
            if (!_bResult) _sLocalMac = _sMac;
            return _bResult;

        }

        /// <summary>
        /// 접속제한 - is securitytime -> 엔터프라이즈
        /// 시간관리 시큐리티 true / false
        /// true : 접속문제 없음. / false : 접속문제 발생
        /// </summary>
        /// <returns></returns>
        public static bool CheckSecurityTIME(int _usercode)
        {
            bool _bResult = false;

            string _sSql = string.Empty;
            string _sCurTime = string.Empty;
            string _sStime1 = string.Empty;
            string _sEtime1 = string.Empty;
            string _sStime2 = string.Empty;
            string _sEtime2 = string.Empty;

            bool outsideTime1 = false;
            bool outsideTime2 = false;

            {
                // The current time is the server's, with seconds zeroed: "14:37:52" becomes
                // "14:37:00". The condition on t.isuse in the WHERE clause drops employees without
                // an active security_time row, so they pass the check; only the first row is used.
                _sSql = "SELECT CONCAT(LEFT(CURTIME(), 6), '00') AS CURTIME, stime1, etime1, stime2, etime2 FROM employees AS u LEFT JOIN security_time AS t ON (t.user_code = u.code)";
                _sSql = _sSql + " WHERE u.code = " + _usercode.ToString();
                _sSql += " AND t.isuse = 1";
                DataTable _dtTime = GVar.Db.GetDataTable(_sSql, true, false);

                // No active time rule means no restriction.
                if (_dtTime.Rows.Count == 0)
                {
                    _bResult = true;
                }
                else
                {
                    // Times are compared as strings, which orders correctly only while all five
                    // values are zero-padded HH:MM:SS text.
                    _sCurTime = _dtTime.Rows[0]["curtime"].ToString();      //테스트 통과(운영자-관리자 적용, 사원-00:00:00~23:10:20 제한 정상처리)
                    _sStime1 = _dtTime.Rows[0]["stime1"].ToString();
                    _sEtime1 = _dtTime.Rows[0]["etime1"].ToString();
                    _sStime2 = _dtTime.Rows[0]["stime2"].ToString();
                    _sEtime2 = _dtTime.Rows[0]["etime2"].ToString();

                    // A start later than the end is a window that wraps past midnight: 22:00:00 to
                    // 06:00:00 contains 23:00 and 05:00. A start earlier than the end is an
                    // ordinary range, and equal bounds count as an empty window, so the time is
                    // outside it.
                    if (_sStime1.CompareTo(_sEtime1) > 0)
                    {
                        if (_sCurTime.CompareTo(_sStime1) >= 0 || _sCurTime.CompareTo(_sEtime1) <= 0)
                        {
                            outsideTime1 = false;
                        }
                        else
                        {
                            outsideTime1 = true;
                        }

                    }
                    else if (_sStime1.CompareTo(_sEtime1) < 0)
                    {
                        if (_sCurTime.CompareTo(_sStime1) >= 0 && _sCurTime.CompareTo(_sEtime1) <= 0)
                        {
                            outsideTime1 = false;
                        }
                        else
                        {
                            outsideTime1 = true;
                        }
                    }
                    else
                    {
                        outsideTime1 = true;
                    }

                    // The second window is evaluated by the same three rules as the first.
                    if (_sStime2.CompareTo(_sEtime2) > 0)
                    {
                        if (_sCurTime.CompareTo(_sStime2) >= 0 || _sCurTime.CompareTo(_sEtime2) <= 0)
                        {
                            outsideTime2 = false;
                        }
                        else
                        {
                            outsideTime2 = true;
                        }

                    }
                    else if (_sStime2.CompareTo(_sEtime2) < 0)
                    {
                        if (_sCurTime.CompareTo(_sStime2) >= 0 && _sCurTime.CompareTo(_sEtime2) <= 0)
                        {
                            outsideTime2 = false;
                        }
                        else
                        {
                            outsideTime2 = true;
                        }
                    }
                    else
                    {
                        outsideTime2 = true;
                    }

                    // The result is true only when the current time lies outside both windows:
                    // with window 1 from 09:00:00 to 18:00:00 and window 2 empty, 20:00 passes
                    // while 10:00 fails.
                    if (outsideTime1 == true)
                    {
                        if (outsideTime2 == true)
                        {
                            _bResult = true;
                        }

                    }
                }
            }

            return _bResult;

        }

        public static bool CheckSecurityAll(int usercode)
        {
            // User code 1 skips every check.
            if (usercode == 1)
                return true;

            //IP Check
            if (bool.Parse(GVar.ConfigDB.GetValue("IP접속제한사용", false.ToString())) == true)
            {
                // CheckSecurityIP returns true for a problem, while the MAC and time checks return
                // false for one.
                if (CheckSecurityIP() == true)
                {
                    MessageBox.Show(Properties.Resources.Str06423 + "\n" + Properties.Resources.Str06424, Properties.Resources.Str04115);
                    return false;
                }
            }

            //Mac Check
            if (bool.Parse(GVar.ConfigDB.GetValue("MAC접속제한사용", false.ToString())) == true)
            {
                string _sMac = string.Empty;
                if (CheckSecurityMAC(usercode, ref _sMac) == false)
                {
                    MessageBox.Show(Properties.Resources.Str06425 + "\n" + string.Format(Properties.Resources.Str06430, _sMac), Properties.Resources.Str04115);
                    return false;
                }
            }


            //Time Check
            if (bool.Parse(GVar.ConfigDB.GetValue("접속제한시간사용", false.ToString())) == true)
            {
                if (CheckSecurityTIME(usercode) == false)
                {
                    MessageBox.Show(Properties.Resources.Str06426 + "\n" + Properties.Resources.Str06427, Properties.Resources.Str04115);
                    return false;
                }
            }

            return true;
        }

        public static long GetFileSize(string _sFilePath)
        {
            // FileInfo.Length throws FileNotFoundException when the file does not exist.
            FileInfo _fInfo = new FileInfo(_sFilePath);

            return _fInfo.Length;         /*파일 사이즈 읽어 오는 거.*/
        }

        //파일 사이즈구하기
        public static double GetFileSizeTrans(double _dByte, int _iType = 0)  //iType 0 = KByte, 1 = MByte, 2= Gbyte
        {
            // Divides by 1024 per step and rounds to two decimals through a formatted string: 1536
            // bytes as type 0 give 1.5, 5242880 bytes as type 1 give 5. Zero bytes and an unknown
            // type both give 0.
            double size = 0;

            if (_dByte == 0)
                return size;

            switch (_iType)
            {
                case 0:     // KByte
                    // The result is rounded to two decimals through a string format. A value below
                    // 1 formats with a leading zero, such as "0.5", and still parses.
                    size = double.Parse(string.Format("{0:0.##}", (_dByte / (1024))));
                    break;
                case 1:     // MByte
                    size = double.Parse(string.Format("{0:##.##}", (_dByte / (1024 * 1024))));
                    break;
                case 2:     //Gbyte
                    size = double.Parse(string.Format("{0:##.##}", (_dByte / (1024 * 1024 * 1024))));
                    break;
            }

            return size;
        }

        /// <summary>
        /// 오프라인 모드 시작.
        /// </summary>
        /// <param name="_sDbUser"></param>
        public static void StartOffLineMode(string _sDbUser)
        {
            //오프라인모드 시작.
            string _sOffLinePath = AppDomain.CurrentDomain.BaseDirectory + "OffLineJego3CS.exe";

            // Does nothing when the offline executable is not next to the application; the
            // argument is a fixed prefix followed by the database user.
            if (File.Exists(_sOffLinePath))
            {
                System.Diagnostics.Process.Start(_sOffLinePath, "/AUKEY54;" + _sDbUser);
            }
        }

        /// <summary>
        /// 오프라인 동기화 프로그램 실행.
        /// </summary>
        /// <param name="bMsg">메시지 박스를 띄울지 여부.</param>
        public static void StartOffLineSync(bool bMsg = false)
        {
            // Only POS-licensed installations may start offline synchronisation.
            if (GVar.License.IsPosLicensed == false)
            {
                MsgBox.ShowInformation("POS 사용자만 오프라인 동기화 가능합니다.");
                return;
            }

            try
            {
                // A running OffLineSync process blocks a second start; the user is told only when
                // bMsg is set.
                Process[] process = Process.GetProcessesByName("OffLineSync");

                if (process.Length != 0)
                {
                    if (bMsg)
                        MsgBox.ShowInformation(Properties.Resources.Str06429);

                    return;
                }
                else
                {
                    // The confirmation is asked only when bMsg is set; otherwise the program
                    // starts without asking.
                    if (bMsg && MsgBox.ShowYesNo(Properties.Resources.Str06432, Properties.Resources.Str06431, true) == MessageBoxResult.No)
                        return;
                }

                string _path = AppDomain.CurrentDomain.BaseDirectory + @"OffLineSync.exe";
                if (File.Exists(_path))
                {
                    // The arguments are positional and each ends with ';': fixed prefix, database
                    // user, program login ID, database host, then the two OffLineSync window
                    // options (whole data, default False; exclude current stock, default True) and
                    // the path of the per-user configuration file. GVar.LoginUser must be set.
                    string _param = @"/AUKEY54;";
                    _param += string.Format("{0};", GVar.Db.DbUser);    //DB 계정 ID.
                    _param += string.Format("{0};", GVar.LoginUser.UserID);  //프로그램 계정 ID.
                    _param += string.Format("{0};", GVar.Db.DbHost);        //오프라인 동기화 실행시 에러를 방지하기 위해 서버 주소를 갖고 감
                    _param += string.Format("{0};", GMod.GetUserConfig("OffLineSyncWindow").GetValue("전체자료", false.ToString()));
                    _param += string.Format("{0};", GMod.GetUserConfig("OffLineSyncWindow").GetValue("현재고제외", true.ToString()));
                    _param += string.Format("{0};", System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath);

                    System.Diagnostics.Process.Start(_path, _param);
                }
            }
            catch (Exception)
            {
                //어차피 실행만 하는 것이므로 오류가 나지 않게 처리함.
            }
        }

        /// <summary>
        /// 출력프린터 설치 여부 확인
        /// </summary>
        /// <returns></returns>
        public static bool DrivePrintYn()
        {
            bool _bResult = true;

            // No installed printer means false without touching the print spooler.
            if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count == 0)
            {
                _bResult = false;
            }
            else
            {
                try
                {
                    // Constructing the local print server and reading its default queue is the
                    // actual test; any exception there also answers false.
                    LocalPrintServer _printServer = new LocalPrintServer();
                    PrintQueue _pDefaultPrintQueue = _printServer.DefaultPrintQueue;
                }
                catch
                {
                    _bResult = false;
                }
            }
            return _bResult;
        }

        /// <summary>
        /// 데이타베이스에서 Data 입력시 데이타값에 "'" 를 치환해주는 함수..
        /// </summary>
        public static string CnvSQLData(string _sData, bool _bComputeYn = false)
        {
            // _sData must not be null, since IndexOf is called on it straight away.
            string escaped = _sData;

            //java에서 db에 스트링형 넘어올때 '\0'이 붙어서 오는 경우 검색 오류 방지.
            if (escaped.IndexOf('\0') > 0)
                escaped = escaped.Substring(0, escaped.IndexOf('\0'));

            // Single quotes are doubled: "ab'c" becomes "ab''c".
            escaped = escaped.Replace("'", "''");

            // Backslashes are doubled too unless _bComputeYn is true, in which case only quotes
            // are escaped.
            if (!_bComputeYn)
                escaped = escaped.Replace("\\", "\\\\");

            return escaped;
        }

        /// <summary>
        /// 변수에 넣을 수 없는 특수문자를 치환해 주는 함수.
        /// </summary>
        public static string SpecialCharChange(string _value, string cha = "")
        {
            // Replaces the nine characters Windows forbids in file names with cha, which by
            // default removes them: "a/b:c" becomes "abc", or "a_b_c" with "_".
            if (_value != "")
            {
                _value = _value.Replace("\\", cha);
                _value = _value.Replace("/", cha);
                _value = _value.Replace(":", cha);
                _value = _value.Replace("?", cha);
                _value = _value.Replace("<", cha);
                _value = _value.Replace(">", cha);
                _value = _value.Replace("|", cha);
                _value = _value.Replace(@"""", cha);
                _value = _value.Replace("*", cha);
            }
            return _value;
        }

        /// <summary>
        /// 폼 전도에서 공통으로 쓰는 기간 초기화 기능.
        /// </summary>
        /// <param name="_val"></param>
        /// <param name="_term"></param>
        public static void ApplyTermSetting(TermSettingType _val, MjDateTerm _term)
        {
            // FROM_YESTERDAY and ONE_MONTH run from now back one day or thirty days rather than to
            // calendar boundaries; LAST_MONTH spans the first to the last day of the previous
            // month; unknown values fall back to today.
            switch (_val)
            {
                case TermSettingType.TODAY:
                    _term.ToDay();
                    break;
                case TermSettingType.FROM_YESTERDAY:
                    _term.SelectedDate1 = DateTime.Now.AddDays(-1);
                    _term.SelectedDate2 = DateTime.Now;
                    break;
                case TermSettingType.ONE_MONTH:
                    _term.SelectedDate1 = DateTime.Now.AddDays(-30);
                    _term.SelectedDate2 = DateTime.Now;
                    break;
                case TermSettingType.THIS_MONTH:
                    _term.ThisMonth();
                    break;
                case TermSettingType.LAST_MONTH:
                    _term.SelectedDate1 = DateTimeUtil.FirstDayOfMonth(DateTime.Now.AddMonths(-1));
                    _term.SelectedDate2 = DateTimeUtil.LastDayOfMonth(DateTime.Now.AddMonths(-1));
                    break;
                default:
                    _term.ToDay();
                    break;
            }
        }

        /// <summary>
        /// 선택한 날짜가 현재 날짜 이전인지 구한다.
        /// </summary>
        public static bool GetPastDayYN(DateTime _dt)
        {
            DateTime today = DateTime.Now;
            string _sSql = string.Empty;

            DataTable _dtTime = null;

            // The date comes from the database server, with the local clock as fallback when no
            // table comes back; the query is expected to return a row.
            _sSql = "SELECT CURDATE() as today";
            _dtTime = GVar.Db.GetDataTable(_sSql, true, false);

            if (_dtTime != null)
                today = (DateTime)_dtTime.Rows[0]["today"];

            // TimeSpan.Days truncates toward zero, so the date must be at least one whole day
            // before the server date: yesterday at 00:00 counts as past, yesterday at 12:00 gives
            // -12 hours, Days 0, and does not.
            TimeSpan difference = _dt - today;
            //선택한 날짜가 현재 날짜 이전
            //2013.11.28 디비날짜 체크 기준 -> 중국권 디비날짜와 시스템 날짜가 다를때에 대한 처리.
            if (difference.Days < 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 프로그램 명 출력.
        /// 언어에 따라 다른 명칭 출력.
        /// </summary>
        /// <returns></returns>
        public static string GetApplicationProductName()
        {
            return Properties.Resources.Str01052;
        }

        /// <summary>
        /// 해당 언어별 이미지 경로 체크.
        /// </summary>
        public static string GetCultureImagePath(string cultureName)
        {
            //1.팝업 2.유아이 3.계정과목 4.보고서.
            if (cultureName == "ko-KR")
            {
                // Only ko-KR gets the root image folder; every other culture uses the en-US
                // folder.
                return "/Images/";
            }
            else//해당언어에 대한 폴더 없을 시 영어로 통일.
            {
                return "/Images/en-US/";
            }
        }

        /// <summary>
        /// 언어별 문자열 변환 처리.
        /// </summary>
        /// <param name="_originTableName"></param>
        /// <returns></returns>
        public static string GetTransTable(string _originTableName)
        {
            // For any language other than ko-KR the "_translation" variant of the table is used;
            // GetTransWhr supplies the matching language filter.
            if (Properties.Settings.Default.Language == "ko-KR")
                return _originTableName;
            else
                return _originTableName + "_translation";
        }

        /// <summary>
        /// 언어별 없는 테이블 WHERE절 처리.
        /// </summary>
        /// <param name="_tableAlias"></param>
        /// <returns></returns>
        public static string GetTransWhr(string _tableAlias)
        {
            // The fragment starts with " AND", so the caller's query must already have a WHERE
            // clause; with an alias the column is qualified with it. ko-KR gets no filter at all.
            if (Properties.Settings.Default.Language == "ko-KR")
                return string.Empty;
            else
                if (_tableAlias == string.Empty)
                return $" AND lang_code = '{GVar.Db.AddSlashes(Properties.Settings.Default.Language)}'";
            else
                return $" AND {_tableAlias}.lang_code = '{GVar.Db.AddSlashes(Properties.Settings.Default.Language)}'";
        }

        /// <summary>
        /// 변경할 언어 항목.
        /// </summary>
        public static List<KeyValuePair<string, string>> GetLanguageItems()
        {
            // A new list on each call; the keys are the culture names that the Language setting is
            // compared against, such as "ko-KR".
            return new List<KeyValuePair<string, string>>() {
            new KeyValuePair<string, string>("ko-KR", "한국어"),
            new KeyValuePair<string, string>("en-US", "English (US)"),
            };
        }

        /// <summary>
        /// Digit symbols for base 36: the index of a character is its digit value.
        /// </summary>
        const string AlphaNum = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        public static string ToBase36(int value)
        {
            // The value must be non-negative: a negative remainder cast to byte would index beyond
            // AlphaNum.
            var lastValue = value;
            var result = new StringBuilder(13);
            // Digits are produced least significant first and inserted at the front: 100 gives 100
            // % 36 = 28 ("S"), then 2, so "2S". The do-while makes 0 come out as "0".
            do
            {
                result.Insert(0, AlphaNum[(byte)(lastValue % 36)]);
                lastValue = lastValue / 36;
            } while (lastValue != 0);

            return result.ToString();
        }

        /// <summary>
        /// Parse string date to DatetTime.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="datevalue"></param>
        /// <returns>boolean</returns>
        public static bool IsDate(object obj, ref DateTime datevalue)
        {
            DateTime parsed;
            // obj must not be null; on failure datevalue keeps its previous value and false is
            // returned.
            if (DateTime.TryParse(obj.ToString(), out parsed))
            {
                datevalue = parsed;
                return true;
            }
            return false;
        }


        /// <summary>
        /// 서버 날짜 가져오기.
        /// </summary>
        /// <returns></returns>
        public static DateTime GetSeverTime()
        {
            // Returns the server's current date with no time part; any failure, or a null table,
            // falls back to the local date.
            DateTime serverDate = DateTime.Today;
            string _sSql = string.Empty;
            DataTable _dtTime = null;

            try
            {
                _sSql = "SELECT CURDATE() as today";
                _dtTime = GVar.Db.GetDataTable(_sSql, true, false);

                if (_dtTime != null)
                    serverDate = (DateTime)_dtTime.Rows[0]["today"];
            }
            catch
            {
                serverDate = DateTime.Today;
            }
            return serverDate;
        }

        /// <summary>
        /// 원하는 코드사전을 돌려줌.
        /// </summary>        
        /// <returns></returns>
        public static FillComboBoxUtil.FillComboBoxData GetCodeDictionary_Dt(int _categoryCode)
        {
            string _sql = string.Empty;
            // Runs no query itself: it returns the SQL and the value/display field names for the
            // combo-fill utility to execute. It reads code_dictionary directly, with no
            // translation table and no cache, unlike GetCodeDictionary.
            FillComboBoxUtil.FillComboBoxData comboData = new FillComboBoxUtil.FillComboBoxData();
            comboData.ValueField = "code";
            comboData.DisplayField = "name";

            _sql = "SELECT s.code, s.name FROM code_dictionary s";
            _sql += " WHERE s.cate_code = " + _categoryCode.ToString();
            _sql += " ORDER BY s.code";
            comboData.FullSql = _sql;
            return comboData;
        }

        /// <summary>GetCodeDictionary_Dt / GetCodeDictionary / GetCodeDictionaryBizMode by code category name.</summary>
        public static FillComboBoxUtil.FillComboBoxData GetCodeDictionary_Dt(CodeType _category)
        {
            // The CodeType overloads only cast the enum to its category number and call the int
            // versions.
            return GetCodeDictionary_Dt((int)_category);
        }

        public static DataTable GetCodeDictionary(CodeType _category)
        {
            return GetCodeDictionary((int)_category);
        }

        public static DataTable GetCodeDictionaryBizMode(CodeType _category, BizMode _bizMode)
        {
            return GetCodeDictionaryBizMode((int)_category, _bizMode);
        }

        /// <summary>
        /// 지정 날로부터 n일뒤.
        /// </summary>
        /// <param name="date"></param>
        /// <param name="dayIndex"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static string AddDay(DateTime date, int dayIndex, string format)
        {
            string convDate = "";
            try
            {
                // A result outside the DateTime range makes AddDays throw, and the unshifted date
                // is returned in the same format instead.
                convDate = date.AddDays(dayIndex).ToString(format);
            }
            catch (Exception)
            {
                convDate = date.ToString(format);
            }
            return convDate;
        }

        /// <summary>
        /// 대문자 입력모드 체크
        /// </summary>
        public static void CheckCapsLock(PasswordBox txtPassword)
        {
            // Tests the Toggled bit of the Caps Lock key state, so it reflects the lock itself
            // rather than whether the key is held down; it is meant to be called again on each key
            // or focus event.
            bool isCapsLockOn = (Keyboard.GetKeyStates(Key.CapsLock) & KeyStates.Toggled) == KeyStates.Toggled;
            if (isCapsLockOn)
            {
                // A tooltip is created only when none exists, so repeated calls while Caps Lock
                // stays on do not stack tooltips.
                if (txtPassword.ToolTip == null)
                {
                    ToolTip toolTip = new ToolTip();
                    toolTip.Content = "<Caps Lock>이 켜져 있습니다.";
                    toolTip.PlacementTarget = txtPassword;
                    toolTip.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                    txtPassword.ToolTip = toolTip;
                    toolTip.IsOpen = true;
                }
            }
            else
            {
                // Only a ToolTip object is closed and removed; a plain string tooltip on the box
                // is left alone.
                ToolTip toolTip = txtPassword.ToolTip as ToolTip;
                if (toolTip != null)
                {
                    toolTip.IsOpen = false;
                    txtPassword.ToolTip = null;
                }
            }
        }

        /// <summary>
        /// 관리자 접속/로그인 남기기
        /// </summary>
        public static void WriteUserLog(string remarks)
        {
            // Skips logging before configuration and login exist, when the user-log add-on is off,
            // for administrators, and from the two addresses checked by IsRalnetiaOffice.
            if (GVar.ConfigDB == null || GVar.LoginUser == null)
                return;

            if (!GVar.ConfigDB.AddonUserLog)//로그남기기 선택여부
                return;

            if (GVar.LoginUser.IsAdmin)//관리자 메뉴.
                return;

            string ip = MyPC.GetExternalIPAddress();

            if (IsRalnetiaOffice())//사무실 아이피 제외 함.
                return;

            string sql = string.Empty;
            int _userCode = GVar.LoginUser.UserCode;

            // WindowLoadedCommon calls this with the window title, so opening a form writes a row
            // with the employee code, the server time and the escaped remark.
            sql = "INSERT INTO userlog (ecode, logdate, remarks) VALUES";
            sql += " (";
            sql += " '" + _userCode.ToString() + "'";     //직원코드
            sql += ", NOW()";
            sql += " , '" + GVar.Db.AddSlashes(remarks) + "'";
            sql += " )";

            GVar.Db.ExecuteNonQuery(sql);
        }

        public static bool IsRalnetiaOffice()
        {
            // The external address is looked up again on every call and compared with the two
            // address constants on GVar.
            string ip = MyPC.GetExternalIPAddress();
            return ip == GVar.DAEGU_OFFICE || ip == GVar.SEOUL_OFFICE;
        }

        /// <summary>
        /// 길이만큼 빈칸으로 채워줌
        /// </summary>
        /// <param name="text">문자열</param>
        /// <param name="length">길이</param>
        /// <param name="isLeftPad">오른쪽 정렬 여부</param>
        /// <returns></returns>
        public static string KorPad(string text, int length, bool isLeftPad)
        {
            // Pads or cuts to a width counted in bytes of Encoding.Default, the system ANSI code
            // page, so in a double-byte code page a Hangul syllable takes two columns.
            if (length == 0)
                return "";
            byte[] textBytes;
            byte[] padded = new byte[length];
            for (int i = 0; i < padded.Length; i++)
                padded[i] = System.Text.Encoding.Default.GetBytes(" ")[0];
            if (text == null)
                return System.Text.Encoding.Default.GetString(padded, 0, padded.Length);

            try
            {
                textBytes = Encoding.Default.GetBytes(text);
            }
            catch (Exception)
            {
                return "";
            }

            // Text that fits is copied to the right edge when isLeftPad is true, giving right
            // alignment, and to the left edge otherwise: width 6 and "AB" give "    AB" or "AB
            // ".
            if (textBytes.Length <= length)
                if (isLeftPad)
                    Array.Copy(textBytes, 0, padded, length - textBytes.Length, textBytes.Length);
                else
                    Array.Copy(textBytes, 0, padded, 0, textBytes.Length);
            else
            {
                int highBytes = 0;
                // When the text is too long, high-bit bytes are counted backward from the cut
                // point; an odd count means the cut falls inside a double-byte character, so its
                // lone lead byte is replaced by a space. Six bytes of three Hangul syllables cut
                // to width 5 keep two syllables and a space. Cutting ignores isLeftPad and keeps
                // the leading bytes.
                for (int i = length - 1; i >= 0; i--)
                {
                    if ((textBytes[i] & 0x80) == 0)
                        break;
                    highBytes++;
                }
                if (highBytes % 2 == 1)
                    textBytes[length - 1] = System.Text.Encoding.Default.GetBytes(" ")[0];
                Array.Copy(textBytes, 0, padded, 0, length);
            }
            try
            {
                return Encoding.Default.GetString(padded, 0, padded.Length);
            }
            catch (Exception)
            {
                return "";
            }

        }

        /// <summary>
        /// WFP DataGirid 연결, 엑셀 시트 구조
        /// 시트명
        /// </summary>
        public static void ExportToExcel_Multy(MjDataGrid[] _dataGrids, string[] _sheetNames, string _sFileName = "", bool _bMsgYn = false)
        {
            // Blocked under the ToolSmart add-on or without the export permission; grids and sheet
            // names are paired by position, so the two arrays must have the same length.
            if (GVar.ConfigDB.AddonToolSmart)
                return;

            //권한 체크.
            if (!GVar.Auth.GetValue("(GV)ExcelExp", DbObject.AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str06422);
                return;
            }

            if (_dataGrids.Length != _sheetNames.Length)
            {
                MessageBox.Show("그리드와 시트명 유효성 오류");
                return;
            }

            // The confirmation is skipped when _bMsgYn is true; otherwise answering No cancels,
            // and Yes is the default button.
            if (!_bMsgYn && MessageBox.Show(Properties.Resources.Str04138, Properties.Resources.Str04134, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.No)
                return;

            int maxColumn = 0;
            int sheetColumn = 0;
            int gridRow;
            int gridIndex = 0;

            String excelPath = String.Empty;
            string sFormName = string.Empty;
            try
            {
                // As in ExportToExcel, the first grid's MDI child or window title becomes part of
                // the file name, with invalid characters and spaces removed.
                MdiChildCommon myForm = ControlsUtil.FindVisualParent<MdiChildCommon>(_dataGrids[0]);
                if (myForm != null)
                    sFormName = myForm.Title;
                else
                {
                    Window myWindow = Window.GetWindow(_dataGrids[0]);
                    if (myWindow != null)
                    {
                        if (myWindow.GetType() != typeof(MainWindow))
                            sFormName = myWindow.Title;
                    }
                }

                if (sFormName != string.Empty)
                {
                    sFormName = System.IO.Path.GetInvalidFileNameChars().Aggregate(sFormName, (current, c) => current.Replace(c.ToString(), string.Empty)).Replace(" ", "");
                }
            }
            catch { }


            //엑셀 파일명 특수문자 제거
            if (_sFileName != string.Empty)
            {                                                                   //정규식으로 변환
                // Characters that Windows forbids in file names are removed, and the rest is
                // appended to the form name in parentheses.
                _sFileName = Regex.Replace(_sFileName, @"[\\/:*?""<>|]", "");
            }

            if (_sFileName != string.Empty)
                sFormName = sFormName + "(" + _sFileName + ")";


            if (Properties.Settings.Default.ExcelExtension == 1)
            {
                // The file goes into an ExpExcel folder beside the executable, named "Exp" plus a
                // timestamp plus the form name, with .xlsx for setting 1 and .xls otherwise.
                excelPath = System.AppDomain.CurrentDomain.BaseDirectory + @"ExpExcel\Exp" + DateTime.Now.ToString("yyMMdd_HHmmss") + sFormName + ".xlsx";
            }
            else
            {
                excelPath = System.AppDomain.CurrentDomain.BaseDirectory + @"ExpExcel\Exp" + DateTime.Now.ToString("yyMMdd_HHmmss") + sFormName + ".xls";
            }

            // Starts an Excel instance through COM interop, so Excel must be installed; the
            // Sheets.Add call below adds one sheet fewer than there are grids, on top of the
            // workbook's own.
            Excel.Application excelApp = new Excel.Application();
            Excel.Workbook workBook = null;
            workBook = excelApp.Workbooks.Add(Type.Missing);

            // Adds sheets so there is one per grid, on top of the workbook's default sheets. Each
            // sheet in turn takes the grid at gridIndex, so a workbook with more default
            // sheets than grids would index past the array.
            excelApp.Sheets.Add(Type.Missing, Type.Missing, _dataGrids.Length - 1, Type.Missing);
            try
            {
                // Each worksheet in order takes the grid at gridIndex, which is advanced at the
                // end of the sheet loop.
                foreach (Excel.Worksheet sheet in workBook.Worksheets)
                {
                    // A null grid, or one without columns, raises an exception that the outer
                    // catch turns into a message; ExcelPrint at the end still runs.
                    if (_dataGrids[gridIndex] == null || _dataGrids[gridIndex].Columns.Count == 0)
                    {
                        throw new Exception("그리드 유효성 오류");
                    }
                    // Excel rejects sheet names longer than 31 characters or with characters such
                    // as '/' or '?', and that COM error also ends in the outer catch.
                    if (_sheetNames != null)
                        sheet.Name = _sheetNames[gridIndex];

                    maxColumn = 0;
                    sheetColumn = 0;
                    int lastWrittenColumn = -1;
                    for (int columnIndex = 0; columnIndex < _dataGrids[gridIndex].Columns.Count; columnIndex++)
                    {
                        // Only visible columns with a non-negative VisibleIndex are written. They
                        // are packed left in field order, not in display order. maxColumn keeps the
                        // last index so the AutoFilter range can be sized.
                        sheetColumn = _dataGrids[gridIndex].Columns[columnIndex].VisibleIndex;
                        if (sheetColumn > -1 && _dataGrids[gridIndex].Columns[columnIndex].Visible == true)
                        {
                            // maxColumn ends equal to the last packed column index and sizes the
                            // AutoFilter range below.
                            sheetColumn = ++lastWrittenColumn;

                            if (sheetColumn > maxColumn)
                                maxColumn = sheetColumn;

                            //2018.01.25 컬럼이 많아질경우 엑셀 파일 셀에 다 넣지 못해 넷이 터지기 때문에 Cells로 사이즈 조절
                            sheet.Cells[1, sheetColumn + 1] = _dataGrids[gridIndex].Columns[columnIndex].Header;
                            // Grid widths in pixels are divided by 8 to get the Excel ColumnWidth
                            // value: a 120-pixel column becomes 15.
                            sheet.Columns[sheetColumn + 1, Type.Missing].ColumnWidth = _dataGrids[gridIndex].Columns[columnIndex].ActualWidth / 8;
                            // Rows 0 to VisibleRowCount - 1 are read through the grid's list
                            // index; data starts on sheet row 2 under the header row.
                            for (gridRow = 0; gridRow < _dataGrids[gridIndex].VisibleRowCount; gridRow++)
                            {
                                var cellText = _dataGrids[gridIndex].GetCellDisplayTextByListIndex(gridRow, _dataGrids[gridIndex].Columns[columnIndex].FieldName);
                                if (cellText != null)
                                {
                                    // The display text is written first; numeric text is formatted
                                    // and written again below.
                                    sheet.Cells[gridRow + 2, sheetColumn + 1] = cellText;
                                    //전자계산서 미전송수 엑셀 출력 시 숫자타입으로 변환하는 문제로 인해 아래 처리 추가함.
                                    double number = 0;
                                    // Text that parses with the current culture, including values
                                    // shown with thousands separators such as "1,234", is treated
                                    // as a number.
                                    if (double.TryParse(cellText.ToString(), out number))
                                    {
                                        //숫자가 첫문자이거나 소숫점이 있는 경우는 텍스트로 출력하도록 변경
                                        if (cellText.ToString().StartsWith("0"))         //문자열이 짤리지 않도록
                                            sheet.Cells[gridRow + 2, sheetColumn + 1].NumberFormat = "@";
                                        else
                                        {
                                            // The decimal places are read from the shown text:
                                            // "12.50" gives 2 and the format "###,###,###,##0.00";
                                            // more than four places leaves the format unchanged.
                                            int decimalPlaces = GMod.CountDecimalPlaces(cellText.ToString());
                                            switch (decimalPlaces)
                                            {
                                                case 0:  //자리수 없을때 ,+00표시되는것 수정 
                                                    sheet.Cells[gridRow + 2, sheetColumn + 1].NumberFormat = "###,###,###,##0";
                                                    break;
                                                case 1:   //1자리
                                                    sheet.Cells[gridRow + 2, sheetColumn + 1].NumberFormat = "###,###,###,##0.0";
                                                    break;
                                                case 2:   //2자리
                                                    sheet.Cells[gridRow + 2, sheetColumn + 1].NumberFormat = "###,###,###,##0.00";
                                                    break;
                                                case 3:
                                                    sheet.Cells[gridRow + 2, sheetColumn + 1].NumberFormat = "###,###,###,##0.000";
                                                    break;
                                                case 4:
                                                    sheet.Cells[gridRow + 2, sheetColumn + 1].NumberFormat = "###,###,###,##0.0000";
                                                    break;
                                            }
                                        }

                                        // Assigning the text again after the format is set lets
                                        // that format decide how Excel stores it, so "@" cells
                                        // keep the text while the others take it as a number.
                                        sheet.Cells[gridRow + 2, sheetColumn + 1] = cellText.ToString();
                                    }
                                }
                            }
                        }
                    }

                    // The filter covers the header and every data row across all written columns:
                    // 3 columns and 10 rows give A1:C11.
                    string lastColumnLetter = GetExcelLastColumn(maxColumn + 1);
                    sheet.get_Range("A1", lastColumnLetter + _dataGrids[gridIndex].VisibleRowCount + 1).AutoFilter(1, Type.Missing, Excel.XlAutoFilterOperator.xlAnd, Type.Missing, true);
                    gridIndex++;

                    // Each sheet's COM wrapper is released as soon as the sheet is done.
                    ReleaseObject(sheet);
                }

                if (!string.IsNullOrEmpty(excelPath))
                {
                    //excelPath 저장할 경로

                    try
                    {
                        // .xlsx is saved in the default format and .xls explicitly as xlExcel8.
                        if (Properties.Settings.Default.ExcelExtension == 1)
                            workBook.SaveAs(excelPath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        else
                            workBook.SaveAs(excelPath, Excel.XlFileFormat.xlExcel8, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                        // Excel is quit before the workbook and application wrappers are released,
                        // so the background Excel process can end.
                        excelApp.Quit();

                        ReleaseObject(workBook);
                        ReleaseObject(excelApp);
                    }
                    catch (Exception)
                    {
                        MsgBox.ShowInformation("엑셀 생성중 오류 발생.");
                    }
                }
                else
                    excelApp.Visible = true;
            }

            //Exception Catch 노코드시 빈 파일 오픈 시 오류 발생 함으로 오류처리
            catch (Exception)
            {
                MsgBox.ShowInformation("엑셀 생성중 오류 발생.");
            }

            // The saved file is opened in every case, even after one of the failures reported
            // above.
            ExcelPrint(true, excelPath, "");
        }

        /// <summary>
        /// Turns a 1-based column count into column letters: 3 gives "C", 27 gives "AA" (26 / 26 =
        /// 1 for "A", 26 % 26 + 1 = 1 for "A"), 52 gives "AZ". Two letters reach up to 702, "ZZ";
        /// Math.Min holds the first letter at "Z".
        /// </summary>
        private static string GetExcelLastColumn(int _colCnt)
        {
            StringBuilder letters = new StringBuilder();

            if (_colCnt <= 26)
            {
                // 64 + n maps 1 to 'A', since 'A' is character 65.
                letters.Append(Convert.ToChar(64 + _colCnt));
            }
            else
            {
                int firstLetter = (_colCnt - 1) / 26;
                int secondLetter = (_colCnt - 1) % 26 + 1;

                letters.Append(Convert.ToChar(64 + Math.Min(firstLetter, 26)));
                letters.Append(Convert.ToChar(64 + secondLetter));
            }

            return letters.ToString();
        }

        private static void ReleaseObject(object obj)
        {
            try
            {
                if (obj != null)
                {
                    // ReleaseComObject drops the runtime callable wrapper's reference so Excel can
                    // let go of the object; setting obj to null only clears this method's own
                    // parameter.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(obj);

                    obj = null;
                }
            }
            catch (Exception ex)
            {
                obj = null;
                throw ex;
            }
            finally
            {
                // A collection runs after every release, including when the release throws.
                GC.Collect();
            }
        }

        /// <summary>
        /// Opens the file in Excel despite the name: it first starts excel.exe with the quoted
        /// path, then falls back to opening the file through its file association. Only when both
        /// fail is a message shown, and the result is true in every case.
        /// </summary>
        private static bool ExcelPrint(bool _isOpenExcel, String _fileName, string _sExceptionMsg)
        {
            try
            {
                if (_isOpenExcel)
                {
                    System.Diagnostics.Process.Start("excel.exe", "\"" + _fileName + "\"");
                }
            }
            catch (Exception)
            {
                try
                {
                    System.Diagnostics.Process.Start(_fileName);
                }
                catch (Exception _ex2)
                {
                    MessageBox.Show(_sExceptionMsg + Properties.Resources.Str06704 + _ex2.Message, "ExportToExcel Error!");
                }
            }

            return true;
        }

        /// <summary>
        /// 전달받은 숫자(double)의 소숫점 자리수 확인.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        private static int CountDecimalPlaces(string number)
        {
            // Counts the characters after the first '.', so "1,234.50" gives 2 and "7" gives 0; a
            // comma used as the decimal mark is not recognised and gives 0.
            string numberString = number.ToString();
            int decimalIndex = numberString.IndexOf('.');

            if (decimalIndex >= 0)
            {
                // 소수점이 있는 경우
                return numberString.Length - decimalIndex - 1;
            }
            else
            {
                // 소수점이 없는 경우
                return 0;
            }
        }

        /// <summary>
        /// 개발번호를 메시지 또는 툴팁으로 고정하여 출력.
        /// </summary>
        public static void MsgDevelopmentNumber(object _obj, string _msg)
        {
            // Works only from the addresses IsRalnetiaOffice accepts; elsewhere nothing changes.
            if (GMod.IsRalnetiaOffice() == false)
                return;

            // Controls are matched by type name: exactly CheckBox, any name containing "ComboBox",
            // or exactly Label; any other control is left as it is.
            if (_obj.GetType().Name.Equals("CheckBox"))
            {
                ((CheckBox)_obj).ToolTip = _msg;
                return;
            }

            if (_obj.GetType().Name.Contains("ComboBox"))
            {
                ((ComboBox)_obj).ToolTip = _msg;
                return;
            }

            if (_obj.GetType().Name.Equals("Label"))
            {
                ((Label)_obj).ToolTip = _msg;
                return;
            }

        }

        /// <summary>
        /// datarow 안에 특정 필드가 존재하는지 여부
        /// </summary>
        public static bool DoesFieldExist(DataRow dataRow, string fieldName)
        {
            // DataColumnCollection.Contains compares column names without regard to case.
            return dataRow.Table.Columns.Contains(fieldName);
        }

        public static void RenderedFocus(Control _owner, Control _ctl)
        {
            if (_owner == null)
                return;

            // The focus call is queued at Render priority, so it runs after work already queued at
            // higher priority, such as Normal items, and the target control has been laid out by
            // then.
            _owner.Dispatcher.BeginInvoke(new Action(() => 
            {
                
                if (_ctl == null)
                    return;

                //파인드박스 컨트롤러 들어오면 파인드박스용 포커스 처리로 수정
                if (_ctl.GetType() == typeof(UserControls.FindBox))
                {
                    var findBox = (UserControls.FindBox)_ctl;
                    findBox.Focus();
                }

                else
                    _ctl.Focus();
            }), System.Windows.Threading.DispatcherPriority.Render);
        }

        public static double AutoFontSize(double _OldFontSize, double _Width, string _Text)
        {
            // Measures the text with GDI+ in the 굴림체 font and lowers the size one point at a time
            // until a fifth of the measured width fits within _Width.
            float fontSize = (float)_OldFontSize;
            var font = new System.Drawing.Font("굴림체", (float)(fontSize));


            double _dMaxWidth = _Width; // 변경전 하드코딩의 값: 70;   

            using (System.Drawing.Graphics _g = System.Drawing.Graphics.FromImage(new System.Drawing.Bitmap(1, 1)))
            {
                System.Drawing.SizeF textSize = _g.MeasureString(_Text, font);

                while ((textSize.Width / 5) > _dMaxWidth)
                {
                    fontSize--;
                    font = new System.Drawing.Font("굴림체", (float)(fontSize));
                    textSize = _g.MeasureString(_Text, font);

                    //무한루프 방지
                    if (fontSize < 9)
                        break;
                    
                }
            }
            return fontSize;
        }

        public static string TrimToMaxBytes(string _input, int _maxBytes)
        {
            // Text within the UTF-8 byte limit is returned unchanged.
            if (Encoding.UTF8.GetBytes(_input).Length <= _maxBytes)
            {
                return _input;
            }

            int currentBytes = 0;
            int lastValidIndex = 0;

            // Adds characters while they fit and never splits a character's bytes: "가나다" (3 bytes
            // each) with a limit of 7 gives "가나", 6 bytes.
            for (int i = 0; i < _input.Length; i++)
            {
                char currentChar = _input[i];
                int charBytes = Encoding.UTF8.GetByteCount(currentChar.ToString());

                if (currentBytes + charBytes > _maxBytes)
                {
                    break;
                }

                currentBytes += charBytes;
                lastValidIndex = i + 1;
            }

            return _input.Substring(0, lastValidIndex);
        }

        //엠펙키생성
        public static string Get_Mpck_Key_Uuid()
        {
            // The first four hex digits of a new GUID in "N" format, so only 65536 distinct keys
            // are possible.
            string uuid = Guid.NewGuid().ToString("N");

            return uuid.Substring(0, 4);

        }

        public static double CalcMultiPriceRound(double _price)
        {
            double rounded = 0;
            // Mode 1 rounds half away from zero, 2 rounds up, 3 rounds down, and 0 leaves the
            // price as it is; any other mode returns 0.
            int roundMode = ConvertToInt(GVar.ConfigDB.GetValue("원단위처리", "0"));
            int roundDigits = ConvertToInt(GVar.ConfigDB.GetValue("원단위자리수", "0"));

            if (roundMode != 0)
            {
                // The unit is 10 to the power of the absolute digit setting plus one: 0 gives 10
                // and 1 gives 100. With price 1234 and digit setting 0, modes 1, 2 and 3 give
                // 1230, 1240 and 1230; with digit setting 1, mode 1 gives 1200.
                double divisor = Math.Pow(10, (Math.Abs(roundDigits) + 1));

                switch (roundMode)
                {
                    case 1://반올림
                        rounded = Math.Round(_price / divisor, MidpointRounding.AwayFromZero) * divisor;
                        break;
                    case 2://절상
                        rounded = Math.Ceiling(_price / divisor) * divisor;
                        break;
                    case 3://절하
                        rounded = Math.Floor(_price / divisor) * divisor;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                rounded = _price;
            }
            return rounded;
        }

        /// <summary>
        /// 세트상품 재고 가져오기
        /// </summary>
        /// <param name="_pcode"></param>
        /// <param name="_ocode"></param>
        /// <param name="_scode"></param>
        /// <returns></returns>
        public static double? GetRowChildTotalStock(int _pcode, int _ocode, int _scode)
        {
            // Codes up to 1 return null; with shared stock the office code becomes 0 so stock is
            // summed across offices.
            int pcode = _pcode;
            //pcode가 1 이면 없음 pcode가 1 이하면 재고가 없을태니
            if (pcode <= 1)
                return null;

            int ocode = (GVar.ConfigDB.OptUseStockShare == true) ? 0 : _ocode;
            int scode = _scode;
            var resultTable = DbObject.ProductTable.GetSearchChildResult2(pcode.ToString());
            double childtotalqty = 0;

            if (resultTable != null)
            {
                // Adds up the cached current stock of every child row, without weighting by any
                // per-set quantity; a product without children returns 0, not null.
                foreach (DataRow row in resultTable.Rows)
                {
                    pcode = GMod.ConvertToInt(row["code"]);
                    childtotalqty += DbObject.StockCurrentTable.GetQtyInCache(GVar.Db, pcode, ocode, scode);
                }
            }

            return childtotalqty;
        }

        public static void GetBoxBowlChildQtyAndPackQty(int _pcode, int _ocode, int _scode, out double _qty, out int _packQty)
        {
            // The out values are 0 on every early return.
            _qty = 0;
            _packQty = 0;
            int pcode = _pcode;
            //pcode가 1 이면 없음 pcode가 1 이하면 재고가 없을태니
            if (pcode <= 1)
                return;

            int ocode = (GVar.ConfigDB.OptUseStockShare == true) ? 0 : _ocode;
            int scode = _scode;
            var resultTable = DbObject.ProductTable.GetSearchChildResult2(pcode.ToString());

            // Only the first child row is used, so the result table must hold at least one row;
            // Rows[0] on an empty table throws.
            if(resultTable == null)
                return ;

            var row = resultTable.Rows[0];
            pcode = GMod.ConvertToInt(row["code"]);

            _qty= DbObject.StockCurrentTable.GetQtyInCache(GVar.Db, pcode, ocode, scode);
            // The pack quantity is the child_qty column of that first child row.
            _packQty = ConvertToInt(row["child_qty"]);
        }

        public static string ModuSignChangeCodeName(string _sCodeName)
        {
            string displayName = string.Empty;
            // Maps status and role codes to Korean labels; any code not listed gives an empty
            // string.
            switch (_sCodeName)
            {
                case "DRAFT":
                    displayName = "작성중";
                    break;
                case "SCHEDULED":
                    displayName = "전송예약중";
                    break;
                case "ON_GOING":
                    displayName = "서명/열람진행중";
                    break;
                case "ON_PROCESSING":
                    displayName = "문서처리중";
                    break;
                case "PROCESSING_FAILED":
                    displayName = "문서처리실패";
                    break;
                case "ABORTED":
                    displayName = "서명/열람중단";
                    break;
                case "COMPLETED":
                    displayName = "모든 서명/열람 완료";
                    break;
                case "SIGNER":
                    displayName = "서명자";
                    break;
                case "VIEWER":
                    displayName = "열람자";
                    break;
                case "REJECTION ":
                    displayName = "거절됨";
                    break;
                case "SIGNING_CANCELLATION":
                    displayName = "참여취소됨";
                    break;
                case "REQUEST_CANCELLATION":
                    displayName = "요청취소됨";
                    break;
            }

            return displayName;
        }

        /// <summary>
        /// 전화번호 형식 지정을 보기 편하게 하이픈 추가
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string FixPhoneNumber(string input)
        {
            // Null, empty or blank input gives an empty string; otherwise every non-digit is
            // removed before matching.
            if (string.IsNullOrWhiteSpace(input))
            {
                return string.Empty;
            }

            string digits = Regex.Replace(input, @"\D", "");

            // The tests run from most to least specific: a 050 number with 11 or 12 digits splits
            // as 4-3-4 or 4-4-4.
            if (Regex.IsMatch(digits, @"^050\d{8,9}$"))
            {
                // 050으로 시작하고 11 또는 12자리 숫자를 포함하면 050X-XXX-XXXX, 050X-XXXX-XXXX 형태로 포맷팅
                if (digits.Length == 12)
                    return Regex.Replace(digits, @"^(050\d)(\d{4})(\d{4})$", "$1-$2-$3");
                else
                    return Regex.Replace(digits, @"^(050\d)(\d{3})(\d{4})$", "$1-$2-$3");
            }
            else if (Regex.IsMatch(digits, @"^02\d{7,8}$")) 
            {
                // 02로 시작하고 9 또는 10자리 숫자를 포함하면 02-XXX-XXXX, 02-XXXX-XXXX 형태로 포맷팅
                if (digits.Length == 9)
                    return Regex.Replace(digits, @"^(02)(\d{3})(\d{4})$", "$1-$2-$3");
                else
                    return Regex.Replace(digits, @"^(02)(\d{4})(\d{4})$", "$1-$2-$3");
            }
            else if (Regex.IsMatch(digits, @"^0\d{9,10}$"))
            {
                // 0으로 시작하고 10 또는 11자리 숫자를 포함하면 XXX-XXX-XXXX, XXX-XXXX-XXXX 형태로 포맷팅
                if (digits.Length == 10)
                    return Regex.Replace(digits, @"^(\d{3})(\d{3})(\d{4})$", "$1-$2-$3");
                else
                    return Regex.Replace(digits, @"^(\d{3})(\d{4})(\d{4})$", "$1-$2-$3");
            }
            // Input matching no pattern is returned as given, with its non-digits kept.
            return input; // 그 외의 경우 원본 반환
        }

        public static List<string> IsCheckQtyInputLimit(double inputQty)
        {
            //등록시 수량에 대한 제한. 설정값이 0 이하이면 제한 없음.
            double qtyLimit = double.Parse(GVar.ConfigDB.GetValue("수량입력제한", "0"));

            // The result has two items: "true" or "false" as text, then the message to show, which
            // is empty when the quantity is accepted. double.Parse throws if the setting is not
            // numeric.
            List<string> result = new List<string>();

            // A limit of 0 or below means no limit.
            if (qtyLimit <= 0)
            {
                result.Add("true");
                result.Add("");
            }
            else
            {
                // Only quantities strictly above the limit fail; a quantity equal to the limit is
                // accepted.
                if (qtyLimit < inputQty)
                {
                    result.Add("false");
                    result.Add($"입력한 수량이 너무 큽니다.\n입력수량 : {inputQty}\n한계수량 : {qtyLimit}\n※환경설정 1-6. 상품설정에 있는 [수량 입력제한]에서 설정가능합니다.");
                }
                else
                {
                    result.Add("true");
                    result.Add("");
                }
            }

            return result;
        }

        /// <summary>
        /// Renames barcode column headers by the configured type of each barcode slot, counting
        /// each type separately so the headers number consecutively.
        /// </summary>
        public static void bcodeSetting(MjDataGrid _datagrid, bool _bowlYn = false)
        {
            try
            {
                if (_bowlYn)
                {
                    // Slot i maps to the column at the same position, whatever type it is
                    // configured as: slot 4 is box_bcode1 even when set up as a piece barcode, and
                    // its header then reads 낱개바코드.
                    string[] bcodeColumnName = { "pce_bcode1", "pce_bcode2", "pce_bcode3", "box_bcode1", "box_bcode2", "box_bcode3", "bowl_bcode1", "bowl_bcode2", "bowl_bcode3" };
                    int pceCount = 1;
                    int boxCount = 1;
                    int bowlCount = 1;
                    for (int i = 0; i < 9; i++)
                    {
                        // The default type is i / 3, so slots 1 to 3 default to piece (0), 4 to 6
                        // to box (1) and 7 to 9 to bowl (2). Types 0, 0, 1, 0, 1, 1 on six slots
                        // give 낱개바코드1, 낱개바코드2, 박스바코드1, 낱개바코드3, 박스바코드2, 박스바코드3. Types other than 0,
                        // 1 or 2 leave the header unchanged.
                        if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드" + (i + 1) + "타입", (i / 3).ToString())) == 0)
                        {
                            _datagrid.Columns[bcodeColumnName[i]].Header = "낱개바코드" + pceCount;
                            pceCount += 1;
                        }
                        else if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드" + (i + 1) + "타입", (i / 3).ToString())) == 1)
                        {
                            _datagrid.Columns[bcodeColumnName[i]].Header = "박스바코드" + boxCount;
                            boxCount += 1;
                        }
                        else if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드" + (i + 1) + "타입", (i / 3).ToString())) == 2)
                        {
                            _datagrid.Columns[bcodeColumnName[i]].Header = "볼바코드" + bowlCount;
                            bowlCount += 1;
                        }
                    }
                }
                else
                {
                    // Without bowls only the six piece and box columns are renamed, though a slot
                    // configured as type 2 still gets a bowl header.
                    string[] bcodeColumnName = { "pce_bcode1", "pce_bcode2", "pce_bcode3", "box_bcode1", "box_bcode2", "box_bcode3" };
                    int pceCount = 1;
                    int boxCount = 1;
                    int bowlCount = 1;
                    for (int i = 0; i < 6; i++)
                    {
                        if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드" + (i + 1) + "타입", (i / 3).ToString())) == 0)
                        {
                            _datagrid.Columns[bcodeColumnName[i]].Header = "낱개바코드" + pceCount;
                            pceCount += 1;
                        }
                        else if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드" + (i + 1) + "타입", (i / 3).ToString())) == 1)
                        {
                            _datagrid.Columns[bcodeColumnName[i]].Header = "박스바코드" + boxCount;
                            boxCount += 1;
                        }
                        else if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드" + (i + 1) + "타입", (i / 3).ToString())) == 2)
                        {
                            _datagrid.Columns[bcodeColumnName[i]].Header = "볼바코드" + bowlCount;
                            bowlCount += 1;
                        }
                    }
                }
            }
            catch(Exception)
            {
                //컬럼명이 없을 경우 오류 발생하므로 예외처리
            }
        }
    }
}

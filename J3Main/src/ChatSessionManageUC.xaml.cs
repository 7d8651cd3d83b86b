/*
 * Shows chat sessions from the database grouped by customer chat id, displays their messages, and
 * lets an operator reply, start analysis, end a consultation or link the chat to a customer
 * record. Window_ContentRendered raises the refresh click, which rebuilds the list through
 * QuerySessions and the tab badges through QuerySessionCounts. Clicking a customer header or a
 * session card sets the m_current* selection fields, then loads messages on a thread-pool task
 * with its own database connection. When the selected session is still collecting, a 3-second
 * timer appends only rows whose midx is above m_lastMessageMidx. A 30-second timer shows a notify
 * bar when new collecting sessions have appeared. Every result that touches the shared fields or
 * controls is applied on the UI thread through Dispatcher.Invoke, and each apply step first checks
 * that the selection has not changed.
 */
using MjLib;
using MjLib.DB;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class ChatSessionManageUC : MdiChildCommon
    {
        // ======================================================================
        // 상수
        // ======================================================================
        const string WEBHOOK_BASE_URL = "http://203.0.113.10:3000";
        /// <summary>
        /// Used as HttpWebRequest.Timeout in CallWebhookApi. btnAnalyze_Click, btnEndConsult_Click
        /// and SendAutoConfirmMessage make that call on the UI thread, so the window can wait up to
        /// 15 seconds for a reply.
        /// </summary>
        const int    HTTP_TIMEOUT_MS  = 15000;

        // 세션 상태
        const int STATUS_COLLECTING   = 10;
        // 플랫폼
        const int PLATFORM_SENOMIX    = 1;
        // 종료 사유
        const int CLOSE_REASON_OPERATOR = 3;

        /// <summary>
        /// Per-user settings store for this form, keyed by the class name. It is read by
        /// LoadedCommon and InitSpread and written back on closing, including the left panel width
        /// under "cdf_Col0".
        /// </summary>
        MjLib.IConfigManager m_cfgForm;
        /// <summary>
        /// Stays null until Window_Loaded creates it on the shared connection.
        /// btnLinkCustomer_Click uses it to look up an existing chat-to-customer mapping and to
        /// upsert a new one.
        /// </summary>
        DbObject.CustomerMappingTable m_dbCustomerMapping;

        // ======================================================================
        // 상태
        // ======================================================================
        ObservableCollection<CustomerGroup> m_customerGroups; // ListBox 전체 목록
        /// <summary>
        /// A value of -1 or less means no session is selected. In customer mode this holds the
        /// group's ActiveSessionMidx, which is -1 when the group has no collecting session. Send,
        /// analyze and end all require it to be above 0.
        /// </summary>
        int m_currentSessionMidx = -1;
        /// <summary>
        /// Picks the status filter used by QuerySessions and QueryMessagesForCustomer: equal to 10
        /// for the in-progress tab, above 10 for the done tab. It is changed by the radio buttons,
        /// by the notify bar button and after analysis starts.
        /// </summary>
        bool m_isInProgress = true;          // true=진행중, false=완료
        /// <summary>
        /// Set by ShowCustomerDetail and cleared by ShowSessionDetail and ClearSessionDetail. The
        /// background customer query checks it before applying its results, so a late reply cannot
        /// overwrite a session view.
        /// </summary>
        bool m_isCustomerMode = false;       // true=고객단위 조회(세션팀), false=세션단위 조회
        string m_currentChannelId = "";      // 현재 선택 세션 channelId
        string m_currentChatId = "";         // 현재 선택 세션 chatId (고객ID)
        int m_currentStatus = -1;            // 현재 선택 세션 status
        /// <summary>
        /// The highest midx already shown for the session being polled; -1 means nothing is loaded.
        /// Example: after a load shows midx 101 to 105 it holds 105, and the next poll asks only
        /// for midx &gt; 105. In customer mode only rows of the active session raise it.
        /// </summary>
        int m_lastMessageMidx = -1;          // 폴링 기준 — 마지막으로 읽은 메시지 midx
        /// <summary>
        /// Null between a reset and the end of a load. AppendNewMessages returns while it is null,
        /// so a poll cannot add rows to a list that is about to be replaced.
        /// </summary>
        ObservableCollection<object> m_messageItems; // 현재 대화창 컬렉션 (폴링 시 추가용)
        DispatcherTimer m_badgeTimer;        // 새 대화 감지 타이머 (30초)
        /// <summary>
        /// Created in InitTimers but not started there. Only the detail methods and a successful
        /// send start it; ClearSessionDetail and StopTimers stop it.
        /// </summary>
        DispatcherTimer m_refreshTimer;      // 폴링 타이머 (3초, 수집중인 경우에만 작동)
        /// <summary>
        /// Initialised when the control is constructed, so the first badge tick counts sessions
        /// created since then. Each tick moves it to the current time before its query runs.
        /// </summary>
        DateTime m_lastBadgeCheck = DateTime.Now; // 마지막 배지 체크 시점

        // ======================================================================
        // 생성자/로드
        // ======================================================================
        public ChatSessionManageUC()
        {
            InitializeComponent();
            // Loads this form's per-user settings under its own type name; Window_Loaded and
            // Window_Closing depend on it being set here.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If common loading fails, the window closes and the rest of the setup never runs. The
            // timers then stay null, which StopTimers allows for.
            if (!LoadedCommon(m_cfgForm)) { Close(); return; }

            // Bound to the shared GVar.Db connection used on the UI thread. The background queries
            // open their own connections through OpenBgDb instead.
            m_dbCustomerMapping = new DbObject.CustomerMappingTable(GVar.Db);

            // 사무실 콤보 초기화
            FillComboBoxUtil.Fill(cboOffice,
                OfficesTable.GetFillComboBoxData(false, 0, ""),
                FillComboBoxUtil.TopItemType.ALL,
                GVar.LoginUser.OfficeCode);
            // The combo is preselected to the user's office. Only admins get it enabled here; for
            // everyone else the enabled state is left as the XAML set it.
            if (GVar.LoginUser.IsAdmin) cboOffice.IsEnabled = true;

            // 날짜 초기화
            dtpDate.SelectedDate1 = DateTime.Today;
            // Both ends of the range are today, so the first query shows sessions whose first
            // message arrived today.
            dtpDate.SelectedDate2 = DateTime.Today;

            // Spread 초기화
            InitSpread();

            // 타이머 초기화
            InitTimers();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The view-or-use check runs after the content is shown; if it fails the window closes
            // before any query runs.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            { Close(); return; }

            // The first load raises the refresh click, so it takes the same path as F5 and Enter,
            // including hiding the notify bar.
            btnRefresh.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Timers are stopped first so no tick fires into a closing window. Only then are the
            // common settings and the panel width saved.
            StopTimers();
            ClosingCommon(m_cfgForm);
            // Stores the left column's current width. InitSpread reads it back the next time the
            // window opens.
            m_cfgForm.SetValue("cdf_Col0", cdf_Col0.Width.Value.ToString());
        }

        // ======================================================================
        // 단축키
        // ======================================================================
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The return value is not needed here. Keys this method does not handle go on to the
            // focused control.
            HandleCommonShortcut(e);
        }

        /// <summary>
        /// Returns true only when it handled the key. Only Escape and F5 are handled, and only with
        /// no modifier held.
        /// </summary>
        private bool HandleCommonShortcut(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // With Shift, Ctrl or Alt held, Escape falls through and is left unhandled.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    { ControlsUtil.PerformClick(btnClose); e.Handled = true; return true; }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    { btnRefresh.RaiseEvent(new RoutedEventArgs(Button.ClickEvent)); e.Handled = true; return true; }
                    break;
            }
            return false;
        }

        // ======================================================================
        // 초기화
        // ======================================================================
        private void InitSpread()
        {
            // 왼쪽 패널 폭 복원
            double wCol0 = GMod.ConvertToDouble(m_cfgForm.GetValue("cdf_Col0", "0"));
            // The "0" default, or any non-positive stored value, leaves the XAML width in place.
            if (wCol0 > 0) cdf_Col0.Width = new GridLength(wCol0, GridUnitType.Pixel);
        }

        /// <summary>
        /// The badge timer starts immediately and runs until the window closes; the polling timer
        /// is only set up here.
        /// </summary>
        private void InitTimers()
        {
            // 배지 체크 타이머 — 항상 30초 주기로 실행
            m_badgeTimer = new DispatcherTimer();
            m_badgeTimer.Interval = TimeSpan.FromSeconds(30);
            m_badgeTimer.Tick += BadgeTimer_Tick;
            // Started at load, so the first badge check happens 30 seconds after the window loads.
            m_badgeTimer.Start();

            // 실시간 폴링 타이머 — 3초 주기, 수집중인 경우에만 작동
            m_refreshTimer = new DispatcherTimer();
            m_refreshTimer.Interval = TimeSpan.FromSeconds(3);
            // Not started here. ShowCustomerDetail, ShowSessionDetail and a successful send start
            // it.
            m_refreshTimer.Tick += RefreshTimer_Tick;
        }

        private void StopTimers()
        {
            // Both timers can be null when Window_Loaded closed the window before InitTimers ran.
            if (m_badgeTimer != null && m_badgeTimer.IsEnabled) m_badgeTimer.Stop();
            if (m_refreshTimer != null && m_refreshTimer.IsEnabled) m_refreshTimer.Stop();
        }

        // ======================================================================
        // 쿼리
        // ======================================================================
        private void QuerySessions()
        {
            // 팀 단위(CustomerGroup) 목록 조회
            try
            {
                // Uses the office chosen in the combo, or the login user's office when the combo
                // has no value.
                int ocode = GetCurrentOcode();
                string findStr = txtFind.Text.Trim();

                // 여기서는 결과를 Dictionary로 그룹핑
                string sSQL = " SELECT cs.midx, cs.channel_id, cs.chat_id";
                sSQL += "     , cs.status, cs.first_message_at, cs.last_message_at, cs.message_count";
                sSQL += "     , CASE cs.status";
                // These status labels are produced in SQL, so the list shows them without any
                // lookup in code.
                sSQL += "         WHEN 10 THEN '수집중' WHEN 20 THEN '분석대기' WHEN 30 THEN '분석중'";
                sSQL += "         WHEN 40 THEN '주문아님' WHEN 50 THEN '주문판정'";
                sSQL += "         WHEN 60 THEN '검토필요' WHEN 70 THEN '등록완료'";
                sSQL += "         WHEN 90 THEN '처리실패' ELSE '알수없음' END AS status_name";
                // 최근 메시지 미리보기 (본문만 가져옴)
                sSQL += "     , (SELECT plain_text FROM chat_messages";
                sSQL += "         WHERE session_midx = cs.midx AND plain_text IS NOT NULL";
                sSQL += "         ORDER BY midx DESC LIMIT 1) AS last_message_text";
                sSQL += "     , cmap.customer_code, cm.comp_name AS customer_name";
                sSQL += "  FROM chat_sessions cs";
                // The inner join keeps only sessions whose channel is registered in chat_accounts
                // for the one platform constant.
                sSQL += "  JOIN chat_accounts ca ON ca.channel_id = cs.channel_id AND ca.platform = " + PLATFORM_SENOMIX;
                // Left joins keep chats with no customer mapping. For those rows customer_code and
                // customer_name come back null.
                sSQL += "  LEFT JOIN customer_mappings cmap ON cmap.channel_id = cs.channel_id AND cmap.person_id = cs.chat_id";
                sSQL += "  LEFT JOIN customers cm ON cm.code = cmap.customer_code";
                sSQL += " WHERE cs.ocode = " + ocode;

                // This is the tab filter: collecting sessions only, or every later status.
                if (m_isInProgress)
                    sSQL += " AND cs.status = " + STATUS_COLLECTING;
                else
                    sSQL += " AND cs.status > " + STATUS_COLLECTING;

                // Sessions are chosen by the day their first message arrived, inclusive on both
                // ends. A session that started yesterday and is still active today is left out
                // when the range is today only.
                sSQL += string.Format(" AND DATE(cs.first_message_at) BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

                // The search text matches as a substring in the chat id, channel id, customer
                // alias or customer name, escaped with AddSlashes before it is placed in the
                // quotes.
                if (!string.IsNullOrEmpty(findStr))
                {
                    sSQL += " AND (cs.chat_id LIKE '%" + GVar.Db.AddSlashes(findStr) + "%'";
                    sSQL += "   OR cs.channel_id LIKE '%" + GVar.Db.AddSlashes(findStr) + "%'";
                    sSQL += "   OR cm.comp_alias LIKE '%" + GVar.Db.AddSlashes(findStr) + "%'";
                    sSQL += "   OR cm.comp_name LIKE '%" + GVar.Db.AddSlashes(findStr) + "%')";
                }

                // Ordering by chat_id, then latest activity first, keeps each chat's rows together
                // with the newest one first; the grouping below depends on this. LIMIT 500 counts
                // sessions, not groups, so a chat may lose its older sessions at the cut.
                sSQL += " ORDER BY cs.chat_id, cs.last_message_at DESC LIMIT 500";

                // A null table leaves the new collection empty, so the list shows nothing.
                DataTable dt = GVar.Db.GetDataTable(sSQL);

                // chatId 기준으로 그룹핑
                m_customerGroups = new ObservableCollection<CustomerGroup>();
                if (dt != null)
                {
                    // Groups are keyed by chat id alone. The same chat id under two channels
                    // merges into one group that takes the first row's channel.
                    var groupMap = new Dictionary<string, CustomerGroup>();

                    foreach (DataRow row in dt.Rows)
                    {
                        string chatId    = row["chat_id"].ToString();
                        string channelId = row["channel_id"].ToString();
                        int status       = GMod.ConvertToInt(row["status"]);
                        int midx         = GMod.ConvertToInt(row["midx"]);

                        // Without a mapped customer name the chat id is shown. With one the format
                        // is "name [code]  chatId".
                        string displayName = chatId;
                        if (row["customer_name"] != DBNull.Value && !string.IsNullOrEmpty(row["customer_name"].ToString()))
                        {
                            string code = row["customer_code"] != DBNull.Value ? row["customer_code"].ToString() : "";
                            displayName = string.Format("{0} [{1}]  {2}", row["customer_name"], code, chatId);
                        }
                        // Uses the same test as the display name, so IsMapped is true exactly when
                        // a customer name was shown.
                        bool isMapped = row["customer_name"] != DBNull.Value
                                        && !string.IsNullOrEmpty(row["customer_name"].ToString());

                        // The first row of a chat creates its group. Because of the ordering that
                        // row is the newest session, so its channel and display name are the ones
                        // kept.
                        if (!groupMap.ContainsKey(chatId))
                        {
                            var grp = new CustomerGroup
                            {
                                ChatId      = chatId,
                                ChannelId   = channelId,
                                DisplayName = displayName,
                                Sessions    = new ObservableCollection<SessionItem>(),
                                ActiveSessionMidx = -1,
                                IsMapped    = isMapped
                            };
                            groupMap[chatId] = grp;
                            m_customerGroups.Add(grp);
                        }

                        var g = groupMap[chatId];

                        // 최신 상태명 (첫 번째 행이 최신)
                        if (g.LatestStatusName == null)
                            g.LatestStatusName = row["status_name"].ToString();

                        // 수집중 세션이 있으면 ActiveSessionMidx 설정
                        if (status == STATUS_COLLECTING && g.ActiveSessionMidx == -1)
                        {
                            // The first collecting row in newest-first order wins. Example:
                            // sessions 12 and 9 are both status 10 and 12 was active more
                            // recently, so ActiveSessionMidx becomes 12.
                            g.ActiveSessionMidx = midx;
                            g.ActiveChannelId   = channelId;
                        }

                        // Each row becomes one session card. Null timestamps become
                        // DateTime.MinValue and a null preview becomes an empty string.
                        g.Sessions.Add(new SessionItem
                        {
                            Midx             = midx,
                            ChannelId        = channelId,
                            ChatId           = chatId,
                            Status           = status,
                            StatusName       = row["status_name"].ToString(),
                            FirstMessageAt   = row["first_message_at"] != DBNull.Value ? Convert.ToDateTime(row["first_message_at"]) : DateTime.MinValue,
                            LastMessageAt    = row["last_message_at"]  != DBNull.Value ? Convert.ToDateTime(row["last_message_at"])  : DateTime.MinValue,
                            MessageCount     = GMod.ConvertToInt(row["message_count"]),
                            LastMessageText  = row["last_message_text"] != DBNull.Value ? row["last_message_text"].ToString() : ""
                        });
                    }

                    // 세션 수 집계
                    foreach (var grp in m_customerGroups)
                        grp.SessionCount = grp.Sessions.Count;
                }

                // 상세 초기화 후 ListBox 갱신
                ClearSessionDetail();
                // ClearSessionDetail runs before rebinding so the selection fields, message pane
                // and polling timer do not point at items that are no longer in the list.
                lstSession.ItemsSource = m_customerGroups;
            }
            catch (Exception)
            {
                // Any failure shows a single generic message; the exception detail is discarded.
                MsgBox.ShowInformation("세션 목록 조회 중 오류가 발생했습니다.");
            }
        }

        /// <summary>
        /// Tab badges count sessions, not customer groups, so they can exceed the number of rows in
        /// the list. The search text is not applied here.
        /// </summary>
        private void QuerySessionCounts()
        {
            try
            {
                int ocode = GetCurrentOcode();
                // 탭 배지 건수는 세션 단위로 집계
                string sSQL = "SELECT SUM(CASE WHEN cs.status = " + STATUS_COLLECTING + " THEN 1 ELSE 0 END) AS cnt_in_progress";
                sSQL += "     , SUM(CASE WHEN cs.status > " + STATUS_COLLECTING + " THEN 1 ELSE 0 END) AS cnt_done";
                sSQL += "  FROM chat_sessions cs";
                sSQL += "  JOIN chat_accounts ca ON ca.channel_id = cs.channel_id AND ca.platform = " + PLATFORM_SENOMIX;
                sSQL += " WHERE cs.ocode = " + ocode;
                sSQL += string.Format("   AND DATE(cs.first_message_at) BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

                DataRow row = GVar.Db.GetDataRow(sSQL);
                // A null row leaves the previous counts on screen.
                if (row != null)
                {
                    lblCntInProgress.Text = row["cnt_in_progress"] != DBNull.Value ? GMod.ConvertToInt(row["cnt_in_progress"]).ToString() : "0";
                    lblCntDone.Text       = row["cnt_done"]        != DBNull.Value ? GMod.ConvertToInt(row["cnt_done"]).ToString()        : "0";
                }

                // 진행중=파란색, 완료=녹색 테두리
                gbSessionList.BorderBrush = m_isInProgress
                    ? new SolidColorBrush(Color.FromRgb(0x15, 0x65, 0xC0))
                    : new SolidColorBrush(Color.FromRgb(0x38, 0x8E, 0x3C));
                // The message box border copies the list's colour: blue for in progress, green for
                // done. Because this sits inside the try, a failed count query also skips the
                // colour change.
                gbMessages.BorderBrush = gbSessionList.BorderBrush;
            }
            catch (Exception) { }
        }

        // ======================================================================
        // 메시지 조회 - 고객 단위 (세션팀)
        // ======================================================================
        private void QueryMessagesForCustomer(string chatId, string channelId)
        {
            // The pane is reset before the query. m_messageItems becomes null, so a poll tick
            // during the load does nothing.
            m_lastMessageMidx = -1;
            icMessages.ItemsSource = null;
            m_messageItems         = null;
            // Captured on the UI thread. ShowCustomerDetail has already set it to the group's
            // collecting session, so only that session's rows raise the poll mark.
            int activeSessionMidx  = m_currentSessionMidx;

            string sSQL = " SELECT cm.midx, cm.person_type, cm.plain_text, cm.has_file_yn, cm.message_at";
            // person_type 1 is labelled as the customer, 2 takes the employee's name (with a
            // default label when none is found), and any other value is labelled as the bot.
            sSQL += "      , CASE cm.person_type WHEN 1 THEN '고객' WHEN 2 THEN COALESCE(e.name, '상담원') ELSE '봇' END AS sender_name";
            sSQL += "      , cs.midx AS session_midx, cs.status AS session_status";
            sSQL += "      , cs.first_message_at AS session_first_at";
            sSQL += "      , CASE cs.status";
            sSQL += "            WHEN 10 THEN '수집중' WHEN 20 THEN '분석대기'";
            sSQL += "            WHEN 40 THEN '주문아님' WHEN 50 THEN '주문판정'";
            sSQL += "            WHEN 60 THEN '검토필요' WHEN 70 THEN '등록완료'";
            sSQL += "            WHEN 90 THEN '처리실패' ELSE '완료' END AS status_name";
            sSQL += "   FROM chat_messages cm";
            sSQL += "   JOIN chat_sessions cs ON cs.midx = cm.session_midx";
            // person_id is cast to a signed number to match employees.code. The join is limited to
            // agent rows.
            sSQL += "   LEFT JOIN employees e ON cm.person_type = 2 AND CAST(cm.person_id AS SIGNED) = e.code";
            // The group's ChannelId, from its newest row, is what gets passed here, not
            // ActiveChannelId.
            sSQL += "  WHERE cs.chat_id    = '" + GVar.Db.AddSlashes(chatId) + "'";
            sSQL += "    AND cs.channel_id = '" + GVar.Db.AddSlashes(channelId) + "'";
            // 조회 기간 필터: 탭(진행중/완료) + 날짜 범위를 함께 적용
            sSQL += string.Format("    AND DATE(cs.first_message_at) BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            if (m_isInProgress)
                sSQL += "    AND cs.status = " + STATUS_COLLECTING;
            else
                sSQL += "    AND cs.status > " + STATUS_COLLECTING;
            // Sessions appear as blocks, oldest first, each in message order, so the newest
            // conversation ends at the bottom.
            sSQL += "  ORDER BY cs.first_message_at ASC, cm.message_at ASC, cm.midx ASC";

            // Runs on the thread pool with a separate connection; every UI change is sent back
            // through Dispatcher.Invoke.
            Task.Factory.StartNew(() =>
            {
                MjLib.DB.Database bgDb = null;
                try
                {
                    bgDb = OpenBgDb();
                    // If the connection cannot be opened the task ends silently and the pane stays
                    // empty.
                    if (bgDb == null) return;

                    DataTable dt = bgDb.GetDataTable(sSQL);
                    List<object> tempList = new List<object>();

                    int lastSessionMidx = -1;
                    int lastMidx = -1;

                    if (dt != null)
                    {
                        foreach (DataRow row in dt.Rows)
                        {
                            int sMidx = GMod.ConvertToInt(row["session_midx"]);
                            int sStatus = GMod.ConvertToInt(row["session_status"]);

                            // A header row is added each time the session midx changes. This
                            // depends on the ordering keeping each session's messages together.
                            if (sMidx != lastSessionMidx)
                            {
                                string firstAt = row["session_first_at"] != DBNull.Value
                                    ? Convert.ToDateTime(row["session_first_at"]).ToString("yyyy-MM-dd HH:mm")
                                    : "";
                                // The collecting session gets a "current consultation" header;
                                // other sessions show their start time and status label.
                                string headerText = (sStatus == STATUS_COLLECTING)
                                    ? "▶  현재 상담"
                                    : string.Format("{0}  ({1})", firstAt, row["status_name"]);
                                // Header rows are marked with Col_Vh "1"; message rows use "0".
                                tempList.Add(new cv<string, string, string, string, string, DateTime>
                                {
                                    Col_Vh = "1", Col_Vs = "0", Col_00 = headerText,
                                    Col_01 = "", Col_02 = "0", Col_Vd = DateTime.MinValue
                                });
                                lastSessionMidx = sMidx;
                            }

                            // A null midx becomes 0, which never raises the poll mark above -1's
                            // successors in a way that matters, since real midx values are
                            // positive.
                            int msgMidx = row["midx"] != DBNull.Value ? GMod.ConvertToInt(row["midx"]) : 0;

                            tempList.Add(new cv<string, string, string, string, string, DateTime>
                            {
                                Col_Vh = "0",
                                Col_Vs = row["person_type"] != DBNull.Value ? row["person_type"].ToString() : "0",
                                Col_00 = row["sender_name"] != DBNull.Value ? row["sender_name"].ToString() : "",
                                Col_01 = row["plain_text"]  != DBNull.Value ? row["plain_text"].ToString()  : "",
                                Col_02 = row["has_file_yn"] != DBNull.Value ? row["has_file_yn"].ToString() : "0",
                                Col_Vd = row["message_at"]  != DBNull.Value ? Convert.ToDateTime(row["message_at"]) : DateTime.MinValue
                            });

                            // Only rows of the active session raise lastMidx. With no active
                            // session it stays -1, and polling is not started in that case anyway.
                            if (sMidx == activeSessionMidx && msgMidx > lastMidx)
                                lastMidx = msgMidx;
                        }
                    }

                    Dispatcher.Invoke(new Action(() =>
                    {
                        // Results are dropped if the user has since opened a session card or
                        // another customer. Clicking the same customer again still passes this
                        // check.
                        if (!m_isCustomerMode || m_currentChatId != chatId) return;
                        m_lastMessageMidx      = lastMidx;
                        m_messageItems         = new ObservableCollection<object>(tempList);
                        icMessages.ItemsSource = m_messageItems;
                        // Posted at Background priority so the scroll runs after the ItemsControl
                        // has built the new rows.
                        Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(ScrollToMessagesBottom));
                    }));
                }
                catch (Exception) { }
                finally
                {
                    // The finally block also runs after the early return on a failed open; CloseDB
                    // is skipped only when bgDb is null.
                    if (bgDb != null) bgDb.CloseDB();
                }
            });
        }

        // 고객-세션 단위 메시지 조회 (▼ 펼쳐진 하위 세션 클릭 시)
        private void QueryMessagesForSession(int sessionMidx)
        {
            // Same reset as the customer query: clearing m_messageItems keeps polls out until this
            // load finishes.
            m_lastMessageMidx = -1;
            icMessages.ItemsSource = null;
            m_messageItems = null;

            string sSQL = "SELECT cm.midx, cm.person_type, cm.plain_text, cm.has_file_yn, cm.message_at";
            sSQL += "     , CASE cm.person_type WHEN 1 THEN '고객' WHEN 2 THEN COALESCE(e.name, '상담원') ELSE '봇' END AS sender_name";
            sSQL += "  FROM chat_messages cm";
            sSQL += "  LEFT JOIN employees e ON cm.person_type = 2 AND CAST(cm.person_id AS SIGNED) = e.code";
            // The session midx is an int, so it is placed in the SQL as a number.
            sSQL += " WHERE cm.session_midx = " + sessionMidx;
            sSQL += " ORDER BY cm.message_at ASC, cm.midx ASC";

            Task.Factory.StartNew(() =>
            {
                MjLib.DB.Database bgDb = null;
                try
                {
                    bgDb = OpenBgDb();
                    if (bgDb == null) return;

                    DataTable dt = bgDb.GetDataTable(sSQL);
                    List<object> tempList = new List<object>();
                    int lastMidx = -1;

                    if (dt != null)
                    {
                        foreach (DataRow row in dt.Rows)
                        {
                            int midx = row["midx"] != DBNull.Value ? GMod.ConvertToInt(row["midx"]) : 0;
                            tempList.Add(new cv<string, string, string, string, string, DateTime>
                            {
                                Col_Vh = "0",
                                Col_Vs = row["person_type"] != DBNull.Value ? row["person_type"].ToString() : "0",
                                Col_00 = row["sender_name"] != DBNull.Value ? row["sender_name"].ToString() : "",
                                Col_01 = row["plain_text"] != DBNull.Value ? row["plain_text"].ToString() : "",
                                Col_02 = row["has_file_yn"] != DBNull.Value ? row["has_file_yn"].ToString() : "0",
                                Col_Vd = row["message_at"] != DBNull.Value ? Convert.ToDateTime(row["message_at"]) : DateTime.MinValue
                            });
                            // Every row belongs to the one session, so the mark becomes the
                            // largest midx loaded.
                            if (midx > lastMidx) lastMidx = midx;
                        }
                    }

                    Dispatcher.Invoke(new Action(() =>
                    {
                        // Results are discarded if another session or customer was selected while
                        // the query ran.
                        if (m_currentSessionMidx != sessionMidx) return;
                        m_lastMessageMidx      = lastMidx;
                        m_messageItems         = new ObservableCollection<object>(tempList);
                        icMessages.ItemsSource = m_messageItems;
                        Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(ScrollToMessagesBottom));
                    }));
                }
                catch (Exception) { }
                finally
                {
                    if (bgDb != null) bgDb.CloseDB();
                }
            });
        }

        // 대화 목록 맨 아래로 스크롤
        private void ScrollToMessagesBottom()
        {
            // Finds the first ScrollViewer inside the message ItemsControl. The null-conditional
            // call covers a template that is not yet applied.
            var scrollViewer = FindVisualChild<ScrollViewer>(icMessages);
            scrollViewer?.ScrollToBottom();
        }

        /// <summary>
        /// Depth-first search in child order. The parent itself is never tested, and null is
        /// returned when nothing matches.
        /// </summary>
        private static T FindVisualChild<T>(System.Windows.DependencyObject parent)
            where T : System.Windows.DependencyObject
        {
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
                if (child is T t) return t;
                var result = FindVisualChild<T>(child);
                if (result != null) return result;
            }
            return null;
        }

        // 증분 폴링 — 새 메시지만 DB에서 가져와 대화창에 추가
        private void AppendNewMessages(int sessionMidx)
        {
            // Skips the tick while a full load is still running or nothing is shown.
            if (m_messageItems == null) return;
            // Read on the UI thread before the task starts, so the SQL uses a stable mark.
            int lastMidx = m_lastMessageMidx;
            string sSQL = "SELECT cm.midx, cm.person_type, cm.plain_text, cm.has_file_yn, cm.message_at";
            sSQL += "     , CASE cm.person_type WHEN 1 THEN '고객' WHEN 2 THEN COALESCE(e.name, '상담원') ELSE '봇' END AS sender_name";
            sSQL += "  FROM chat_messages cm";
            sSQL += "  LEFT JOIN employees e ON cm.person_type = 2 AND CAST(cm.person_id AS SIGNED) = e.code";
            sSQL += " WHERE cm.session_midx = " + sessionMidx;
            // With no mark (-1, for an empty session) the whole session is fetched. Once rows
            // arrive, the mark advances and later polls become incremental.
            if (lastMidx > 0)
                sSQL += " AND cm.midx > " + lastMidx;
            sSQL += " ORDER BY cm.message_at ASC, cm.midx ASC";

            Task.Factory.StartNew(() =>
            {
                MjLib.DB.Database bgDb = null;
                try
                {
                    bgDb = OpenBgDb();
                    if (bgDb == null) return;

                    DataTable dtNew = bgDb.GetDataTable(sSQL);
                    // No new rows means no UI hop at all.
                    if (dtNew == null || dtNew.Rows.Count == 0) return;

                    Dispatcher.Invoke(new Action(() =>
                    {
                        // The pane may have been reset or switched to another session while the
                        // query ran.
                        if (m_messageItems == null || m_currentSessionMidx != sessionMidx) return;
                        // Another poll may already have appended these rows from the same mark.
                        int seenMidx = m_lastMessageMidx;
                        // Example: the mark is 105 and two overlapping polls both fetch rows 106
                        // and 107. The first poll appends both and moves the mark to 107; the
                        // second then skips both rows.
                        foreach (DataRow row in dtNew.Rows)
                        {
                            int midx = row["midx"] != DBNull.Value ? GMod.ConvertToInt(row["midx"]) : 0;
                            if (midx <= seenMidx) continue;
                            m_messageItems.Add(new cv<string, string, string, string, string, DateTime>
                            {
                                Col_Vh = "0",
                                Col_Vs = row["person_type"] != DBNull.Value ? row["person_type"].ToString() : "0",
                                Col_00 = row["sender_name"] != DBNull.Value ? row["sender_name"].ToString() : "",
                                Col_01 = row["plain_text"]  != DBNull.Value ? row["plain_text"].ToString()  : "",
                                Col_02 = row["has_file_yn"] != DBNull.Value ? row["has_file_yn"].ToString() : "0",
                                Col_Vd = row["message_at"]  != DBNull.Value ? Convert.ToDateTime(row["message_at"]) : DateTime.MinValue
                            });
                            // The mark is raised row by row, so a row that fails to convert cannot
                            // undo earlier progress.
                            if (midx > m_lastMessageMidx) m_lastMessageMidx = midx;
                        }
                        // Scrolls after the new rows have been laid out.
                        Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(ScrollToMessagesBottom));
                    }));
                }
                catch (Exception) { }
                finally
                {
                    if (bgDb != null) bgDb.CloseDB();
                }
            });
        }

        // ======================================================================
        // 상세 표시 - 고객 단위 (CustomerGroup 클릭)
        // ======================================================================
        private void ShowCustomerDetail(CustomerGroup group)
        {
            // 선택 상태 초기화
            ClearSelections();
            // ClearSelections runs first, so only one group or session card is highlighted at a
            // time.
            group.IsSelected = true;

            // 아코디언 토글
            group.IsExpanded = !group.IsExpanded;

            // 상세 조회 기준: 수집중 세션이 있으면 그 세션
            m_isCustomerMode    = true;
            m_currentChatId     = group.ChatId;
            // ActiveChannelId is null when the group has no collecting session, so the group's own
            // channel is used instead.
            m_currentChannelId  = group.ActiveChannelId ?? group.ChannelId;
            m_currentSessionMidx = group.ActiveSessionMidx;
            // With no collecting session the status is -1, which makes send, analyze and end
            // refuse to run.
            m_currentStatus     = group.ActiveSessionMidx > 0 ? STATUS_COLLECTING : -1;

            lblChatId.Text          = string.Format("고객: {0}", group.DisplayName);
            // Shows how many sessions the group holds under the current filters.
            lblSessionPeriod.Text   = string.Format("{0}세션", group.SessionCount);
            lblSessionStatus.Text   = group.ActiveSessionMidx > 0 ? "[수집중]" : "";
            lblSessionStatus.Foreground = group.ActiveSessionMidx > 0
                ? new SolidColorBrush(Color.FromRgb(0x15, 0x65, 0xC0))
                : new SolidColorBrush(Color.FromRgb(0x75, 0x75, 0x75));

            // The message query uses the group's ChannelId, while replies and mapping use
            // m_currentChannelId from the line above.
            QueryMessagesForCustomer(group.ChatId, group.ChannelId);
            // hasSession is true, so linking a customer is allowed even when the group has no
            // collecting session.
            UpdateButtonState(group.ActiveSessionMidx > 0, true);

            // 수집중 세션이 있으면 폴링 시작, 없으면 중지
            if (group.ActiveSessionMidx > 0)
                m_refreshTimer.Start();
            else
                m_refreshTimer.Stop();
        }

        // ======================================================================
        // 상세 표시 - 세션 서브아이템 클릭 (SessionItem 클릭)
        // ======================================================================
        private void ShowSessionDetail(SessionItem session)
        {
            ClearSelections();
            session.IsSelected = true;

            // A session card always puts the pane in session mode, even when the card is the
            // group's active session.
            m_isCustomerMode     = false;
            m_currentChatId      = session.ChatId;
            m_currentChannelId   = session.ChannelId;
            m_currentSessionMidx = session.Midx;
            m_currentStatus      = session.Status;

            // The label shows start month-day-time to end time. Missing dates appear as the
            // DateTime.MinValue values.
            lblChatId.Text        = string.Format("세션: {0} ~ {1}", session.FirstMessageAt.ToString("MM-dd HH:mm"), session.LastMessageAt.ToString("HH:mm"));
            lblSessionPeriod.Text = string.Format("{0}건", session.MessageCount);
            lblSessionStatus.Text = "[" + session.StatusName + "]";
            lblSessionStatus.Foreground = session.Status == STATUS_COLLECTING
                ? new SolidColorBrush(Color.FromRgb(0x15, 0x65, 0xC0))
                : new SolidColorBrush(Color.FromRgb(0x75, 0x75, 0x75));

            // Loads only this session's messages, without session header rows.
            QueryMessagesForSession(session.Midx);
            // Buttons other than link are enabled only for a collecting session.
            UpdateButtonState(session.Status == STATUS_COLLECTING, true);

            if (session.Status == STATUS_COLLECTING)
                m_refreshTimer.Start();
            else
                m_refreshTimer.Stop();
        }

        /// <summary>
        /// Clears the highlight on every group and session card. Before the first query the list is
        /// null and nothing happens.
        /// </summary>
        private void ClearSelections()
        {
            if (m_customerGroups == null) return;
            foreach (var grp in m_customerGroups)
            {
                grp.IsSelected = false;
                foreach (var s in grp.Sessions) s.IsSelected = false;
            }
        }

        /// <summary>
        /// Returns the pane to "nothing selected": no messages, empty labels, -1 marks, buttons
        /// disabled and polling stopped. QuerySessions calls it before every rebind.
        /// </summary>
        private void ClearSessionDetail()
        {
            icMessages.ItemsSource = null;
            m_messageItems    = null;
            m_lastMessageMidx = -1;
            lblChatId.Text        = "";
            lblSessionPeriod.Text = "";
            lblSessionStatus.Text = "";
            m_currentChannelId   = "";
            m_currentChatId      = "";
            m_currentSessionMidx = -1;
            m_currentStatus      = -1;
            m_isCustomerMode     = false;
            ClearSelections();
            // hasSession defaults to false, so the link button is disabled too.
            UpdateButtonState(false);
            m_refreshTimer.Stop();
        }

        /// <summary>
        /// isInProgress controls the reply, analyze, end and text box controls; hasSession alone
        /// controls the link button.
        /// </summary>
        private void UpdateButtonState(bool isInProgress, bool hasSession = false)
        {
            btnSend.IsEnabled      = isInProgress;
            btnAnalyze.IsEnabled   = isInProgress;
            btnEndConsult.IsEnabled = isInProgress;
            txtMessage.IsEnabled   = isInProgress;
            btnLinkCustomer.IsEnabled = hasSession; // 어느 세션이든 선택되면 표시(anchoring)은 허용
        }

        // CustomerGroup 헤더 클릭 핸들러 (Border.MouseLeftButtonUp)
        private void CustomerHeader_Click(object sender, MouseButtonEventArgs e)
        {
            // The card's Tag holds its bound CustomerGroup; any other Tag value is ignored.
            var grp = (sender as FrameworkElement)?.Tag as CustomerGroup;
            if (grp != null) ShowCustomerDetail(grp);
            // The click is marked handled in every case, so it does not bubble further up the
            // tree.
            e.Handled = true;
        }

        // SessionItem 서브카드 클릭 핸들러 (Border.MouseLeftButtonUp)
        private void SessionCard_Click(object sender, MouseButtonEventArgs e)
        {
            // Same pattern as the header click, but for a SessionItem Tag.
            var sess = (sender as FrameworkElement)?.Tag as SessionItem;
            if (sess != null) ShowSessionDetail(sess);
            e.Handled = true;
        }

        // ======================================================================
        // 이벤트 핸들러
        // ======================================================================
        private void lstSession_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Lets Escape and F5 work while the list has focus.
            HandleCommonShortcut(e);
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Refreshes the list and the tab counts in order; both run on the UI thread with the
            // shared connection.
            notifyBar.Visibility = Visibility.Collapsed; // 즉시 숨김, 다음 폴링에서 재평가
            QuerySessions();
            QuerySessionCounts();
        }

        private void btnNotifyRefresh_Click(object sender, RoutedEventArgs e)
        {
            // New-session notices are about collecting sessions, so the button switches to the
            // in-progress tab before refreshing.
            m_isInProgress   = true;
            rdoInProgress.IsChecked = true;
            btnRefresh_Click(sender, e);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void rdoStatus_Click(object sender, RoutedEventArgs e)
        {
            // Any radio button other than rdoInProgress selects the done tab.
            m_isInProgress = (sender as RadioButton) == rdoInProgress;
            QuerySessions();
            QuerySessionCounts();
        }

        private void cboOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores a change with no removed item, such as the first selection made by Fill
            // during load, so no query runs before the first refresh.
            if (e.RemovedItems.Count == 0) return;
            QuerySessions();
            QuerySessionCounts();
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the search box runs the same refresh as the button.
            if (e.Key == Key.Return)
            {
                btnRefresh.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                e.Handled = true;
            }
        }

        // ======================================================================
        // 메시지 발신
        // ======================================================================
        private void txtMessage_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+Enter 단축키
            if (e.Key == Key.Return && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            {
                // Ctrl+Enter sends; a plain Enter is left to the text box.
                btnSend.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                e.Handled = true;
            }
        }

        private void btnSend_Click(object sender, RoutedEventArgs e)
        {
            // Sending needs INPUT authority on this form; on failure the method returns.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true)) return;

            string message = txtMessage.Text.Trim();
            if (string.IsNullOrEmpty(message))
            { MsgBox.ShowInformation("전송할 메시지를 입력하세요."); return; }

            // In customer mode the midx is the group's collecting session, so a reply goes to the
            // active conversation.
            if (m_currentSessionMidx <= 0 || m_currentStatus != STATUS_COLLECTING)
            { MsgBox.ShowInformation("진행중인 세션을 선택하세요."); return; }

            // Disabled until the webhook answers, so a second click cannot send the same text
            // twice.
            btnSend.IsEnabled = false;

            // The payload names the register ID, channel, chat id as user_key, the text and the
            // operator's user code.
            var body = new JObject();
            body["user_id"]    = GVar.License.RegisterID;
            body["channel_id"] = m_currentChannelId;
            body["user_key"]   = m_currentChatId;
            body["message"]    = message;
            body["agent_id"]   = GVar.LoginUser.UserCode.ToString();

            string jsonBody = body.ToString(Newtonsoft.Json.Formatting.None);
            // The session is captured now, so the poll after success targets the session that was
            // replied to. AppendNewMessages discards the rows if the user has switched away since.
            int snapshotMidx = m_currentSessionMidx;

            Task.Factory.StartNew(() =>
            {
                try
                {
                    // The HTTP call runs off the UI thread. A timeout, an HTTP error status or a
                    // non-JSON body throws and ends up in the catch below.
                    string sResult = CallWebhookApi("/api/chat/send", jsonBody);
                    JObject resp   = JObject.Parse(sResult);

                    Dispatcher.Invoke(new Action(() =>
                    {
                        btnSend.IsEnabled = true;
                        // A missing "ok" or a false value counts as failure, and the "error" field
                        // is shown.
                        if (resp["ok"] != null && (bool)resp["ok"])
                        {
                            // 폴링 타이머 앞당겨서 자연스럽게 새 메시지 추가
                            m_refreshTimer.Stop();
                            // Stopping and starting resets the 3-second countdown, and it also
                            // starts the timer if it was stopped.
                            m_refreshTimer.Start();
                            txtMessage.Clear();
                            // Fetches the new reply at once instead of waiting for the next tick.
                            AppendNewMessages(snapshotMidx); // 즉시 1회 폴링도 실행
                        }
                        else
                        {
                            // Falls back to a generic text when the server gives no error field.
                            string error = resp["error"] != null ? resp["error"].ToString() : "알 수 없는 오류";
                            MsgBox.ShowInformation("발신 실패: " + error);
                        }
                    }));
                }
                catch (Exception ex)
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        btnSend.IsEnabled = true;
                        // The button is re-enabled on every failure path, and the exception
                        // message is shown.
                        MsgBox.ShowInformation("발신 오류: " + ex.Message);
                    }));
                }
            });
        }

        private void btnAnalyze_Click(object sender, RoutedEventArgs e)
        {
            // Analysis also needs INPUT authority.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true)) return;

            if (m_currentSessionMidx <= 0 || m_currentStatus != STATUS_COLLECTING)
            { MsgBox.ShowInformation("진행중인 세션을 선택하세요."); return; }

            // 상담원 답변 없으면 '확인되었습니다.' 자동 발송
            bool needsAutoReply = !HasAgentReplied(m_currentSessionMidx);
            string replyNote = needsAutoReply
                ? "\n\n※ 상담원 답변이 없으므로 '확인되었습니다.' 메시지가 자동 발송됩니다."
                : "";

            // 확인
            MessageBoxResult result = MsgBox.ShowYesNo(
                "[AI 분석 시작]\n\n"
                + "• 현재 수집 세션이 종료되고 AI 분석이 실행됩니다.\n"
                + "• 고객 메시지를 AI가 분석하여 주문 등록 등을 자동 처리합니다.\n"
                + "• 처리 완료 후 세션은 '완료' 탭으로 이동합니다."
                + replyNote
                + "\n\n계속하시겠습니까?");

            // Anything other than Yes cancels with nothing changed.
            if (result != MessageBoxResult.Yes) return;

            btnAnalyze.IsEnabled = false;
            // The steps below run synchronously on the UI thread under a wait cursor.
            this.Cursor = Cursors.Wait;
            try
            {
                // 1단계: 상담원 답변 없으면 자동 확인 메시지 발송 (세션 수집중 상태에서 발송)
                if (needsAutoReply)
                {
                    // If the automatic reply fails, the method stops before any status change and
                    // the session stays collecting.
                    bool sent = SendAutoConfirmMessage();
                    if (!sent)
                    {
                        MsgBox.ShowInformation("자동 확인 메시지 발송에 실패했습니다.\n잠시 후 다시 시도하세요.");
                        return;
                    }
                }

                // 2단계: 상태 원자적 갱신
                string sSQL = string.Format(
                    "UPDATE chat_sessions SET status = 20, closed_at = NOW(), close_reason = {0} WHERE midx = {1} AND status = {2}",
                    CLOSE_REASON_OPERATOR, m_currentSessionMidx, STATUS_COLLECTING);
                // Zero rows changed means something else already moved the session out of
                // collecting, so the list is reloaded instead.
                if (GVar.Db.ExecuteNonQuery(sSQL) == 0)
                {
                    MsgBox.ShowInformation("세션 상태가 이미 변경되었습니다. 목록을 새로고침합니다.");
                    QuerySessions();
                    return;
                }

                // 3단계: 즉시 웹훅 분석 API 호출
                var body = new JObject();
                body["user_id"]      = GVar.License.RegisterID;
                body["session_midx"] = m_currentSessionMidx;
                // The analysis reply is not inspected. An exception here reaches the catch with
                // the row already set to 20.
                CallWebhookApi("/api/chat/analyze", body.ToString(Newtonsoft.Json.Formatting.None));
                // Switches to the done tab, where the analysed session now appears.
                m_isInProgress = false;
                rdoDone.IsChecked = true;
                QuerySessions();
                QuerySessionCounts();

                // A floating notice confirms that the request was sent.
                FloatMsg.Show("AI 분석을 요청하였습니다.", this);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation("분석시작 오류: " + ex.Message);
            }
            finally
            {
                // Runs on every exit, including the early returns, so the cursor and button are
                // always restored.
                this.Cursor = Cursors.Arrow;
                btnAnalyze.IsEnabled = true;
            }
        }

        /// <summary>
        /// Ends the consultation through the webhook without running analysis.
        /// </summary>
        private void btnEndConsult_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true)) return;

            if (m_currentSessionMidx <= 0 || m_currentStatus != STATUS_COLLECTING)
            { MsgBox.ShowInformation("진행중인 세션을 선택하세요."); return; }

            // 상담원 답변 없으면 자동 확인 메시지 발송 후 종료
            bool needsAutoReply = !HasAgentReplied(m_currentSessionMidx);
            // The same automatic reply rule as analysis applies, and the note is added to the
            // dialog only when it will be sent.
            string replyNote = needsAutoReply
                ? "\n\n※ 상담원 답변이 없으므로 '확인되었습니다.' 메시지가 자동 발송됩니다."
                : "";

            MessageBoxResult res = MsgBox.ShowYesNo(
                "[상담 종료]\n\n"
                + "• 종료 후에는 운영자가 메시지를 보낼 수 없습니다.\n"
                + "• 처리 완료 후 세션은 '완료' 탭으로 이동합니다."
                + replyNote
                + "\n\n계속하시겠습니까?");

            if (res != MessageBoxResult.Yes) return;

            // Disabled while the steps run; the finally block turns it back on.
            btnEndConsult.IsEnabled = false;
            try
            {
                // 1단계: 상담원 답변 없으면 자동 확인 메시지 발송
                if (needsAutoReply)
                {
                    // A failed automatic reply aborts before the end request is sent.
                    bool sent = SendAutoConfirmMessage();
                    if (!sent)
                    {
                        MsgBox.ShowInformation("자동 확인 메시지 발송에 실패했습니다.\n잠시 후 다시 시도하세요.");
                        return;
                    }
                }

                // 2단계: 상담종료 (분석 미실행)
                var body = new JObject();
                // The session is identified by channel and chat id, not by midx, so the webhook
                // chooses which session to close.
                body["user_id"]    = GVar.License.RegisterID;
                body["channel_id"] = m_currentChannelId;
                body["user_key"]   = m_currentChatId;

                // Runs synchronously; a timeout or an HTTP error status throws into the catch.
                JObject resp = JObject.Parse(CallWebhookApi("/api/chat/end",
                    body.ToString(Newtonsoft.Json.Formatting.None)));

                // On success the list and counts reload; the ended session leaves the in-progress
                // tab once its status changes.
                if (resp["ok"] != null && (bool)resp["ok"])
                {
                    FloatMsg.Show("상담이 종료되었습니다.", this);
                    QuerySessions();
                    QuerySessionCounts();
                }
                else
                {
                    // Falls back to a generic text when no error field is given.
                    string error = resp["error"] != null ? resp["error"].ToString() : "알 수 없는 오류";
                    MsgBox.ShowInformation("상담종료 실패: " + error);
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation("상담종료 오류: " + ex.Message);
            }
            finally
            {
                // Re-enabled on every path.
                btnEndConsult.IsEnabled = true;
            }
        }

        /// <summary>
        /// Links the selected chat to a customer record, for collecting and finished sessions
        /// alike.
        /// </summary>
        private void btnLinkCustomer_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true)) return;
            // Needs both the chat id and the channel, which every detail view sets.
            if (string.IsNullOrEmpty(m_currentChatId) || string.IsNullOrEmpty(m_currentChannelId))
            { MsgBox.ShowInformation("세션을 선택하세요."); return; }

            // 이미 매핑되어 있으면 현재 매핑 조회
            var existing = m_dbCustomerMapping.GetByPersonId(m_currentChannelId, m_currentChatId);
            // An existing mapping is only reported here; this screen does not change it.
            if (existing != null)
            {
                // 이미 매핑된 경우 거래처명 표시, 변경은 톡채널주문관리 화면에서만 가능
                string compName = "";
                try
                {
                    // The customer code from the mapping row is placed in the SQL as it is.
                    string sSQL = string.Format(
                        "SELECT comp_name FROM customers WHERE code={0} LIMIT 1",
                        existing["customer_code"]);
                    object o = GVar.Db.ExecuteScalar(sSQL);
                    // If no customer row matches, the raw code is shown instead of a name.
                    compName = o != null ? o.ToString() : existing["customer_code"].ToString();
                }
                catch { compName = existing["customer_code"].ToString(); }

                MsgBox.ShowInformation(string.Format(
                    "이미 거래처 '{0}'로 매핑되어 있습니다.\n변경이 필요하면 톡채널주문관리 화면에서 수정하세요.",
                    compName));
                return;
            }

            // 거래처 찾기 창 호출
            var paramsFind = new CustomersFindWindow.Params(string.Empty);
            paramsFind.BizMode          = BizMode.SALE;
            paramsFind.Ocode            = GVar.LoginUser.OfficeCode;
            paramsFind.IsAllowAddNew    = true;
            paramsFind.IsAllowMultiSelect = false;
            paramsFind.AddTitleName     = string.Format("고객ID: {0}", m_currentChatId);

            // Returns null when the user cancels, which ends the method.
            var sel = TableBase.ShowFindWindow(new CustomersTable.DataFind(), paramsFind, Window.GetWindow(this));
            if (sel == null) return;

            int customerCode = GMod.ConvertToInt(sel["code"]);
            // A missing or non-positive code is ignored and nothing is saved.
            if (customerCode <= 0) return;

            try
            {
                // 매핑 저장
                m_dbCustomerMapping.Upsert(m_currentChannelId, m_currentChatId, customerCode, GVar.LoginUser.UserID);

                // 현재 세션도 업데이트 (세션 종료 전이라도 anchoring)
                string upd;
                // With a session selected only that row is updated. In customer mode with no
                // collecting session (midx -1), every session of that chat and channel is updated
                // instead.
                if (m_currentSessionMidx > 0)
                    upd = string.Format("UPDATE chat_sessions SET customer_link_code={0}, customer_map_status={1} WHERE midx={2}",
                        customerCode, (int)ChatMapStatus.ManualMapped, m_currentSessionMidx);
                else
                    upd = string.Format("UPDATE chat_sessions SET customer_link_code={0}, customer_map_status={1} WHERE channel_id='{2}' AND chat_id='{3}'",
                        customerCode, (int)ChatMapStatus.ManualMapped,
                        GVar.Db.AddSlashes(m_currentChannelId), GVar.Db.AddSlashes(m_currentChatId));
                // The number of affected rows is not checked; the mapping upsert above is what
                // later messages rely on.
                GVar.Db.ExecuteNonQuery(upd);

                // The name comes from the row chosen in the find window.
                MsgBox.ShowInformation(string.Format(
                    "거래처 '{0}'로 연결되었습니다.\n이후 동일 고객의 메시지는 자동으로 매핑됩니다.",
                    sel["comp_name"]));
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation("거래처 연결 오류: " + ex.Message);
            }
        }

        // 세션에 상담원 답변이 있는지 확인
        private bool HasAgentReplied(int sessionMidx)
        {
            // Counts messages with person_type 2, the agent rows, in this session.
            try
            {
                string sSQL = string.Format(
                    "SELECT COUNT(*) FROM chat_messages WHERE session_midx = {0} AND person_type = 2",
                    sessionMidx);
                // Any agent message means a reply exists. A query error returns true, so no
                // automatic reply is sent.
                return GMod.ConvertToInt(GVar.Db.ExecuteScalar(sSQL)) > 0;
            }
            catch { return true; } // 오류 시 자동 발송 건너뜀
        }

        // '확인되었습니다.' 자동 발송 (상담원 답변 없는 세션 마감 전 호출)
        private bool SendAutoConfirmMessage()
        {
            // Sends the fixed confirmation text with the same payload as a normal reply,
            // synchronously on the caller's thread.
            try
            {
                var body = new JObject();
                body["user_id"]    = GVar.License.RegisterID;
                body["channel_id"] = m_currentChannelId;
                body["user_key"]   = m_currentChatId;
                body["message"]    = "확인되었습니다.";
                body["agent_id"]   = GVar.LoginUser.UserCode.ToString();

                string sResult = CallWebhookApi("/api/chat/send", body.ToString(Newtonsoft.Json.Formatting.None));
                JObject resp   = Newtonsoft.Json.Linq.JObject.Parse(sResult);
                // True only when the server answers with "ok" set to true; any exception,
                // including a parse failure, returns false.
                return resp["ok"] != null && (bool)resp["ok"];
            }
            catch { return false; }
        }

        // ======================================================================
        // 이미지/파일 클릭 이벤트
        // ======================================================================
        private void ChatImage_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
            // 에러 발생 시: 이미지를 숨기고 파일 다운로드 링크로 대체 표시
            var img = sender as Image;
            // Only Image senders are handled.
            if (img == null) return;
            // The broken image is hidden so the template's fallback link can take its place.
            img.Visibility = Visibility.Collapsed;

            // 부모 StackPanel에서 숨겨진 파일 링크 TextBlock을 표시
            var sp = img.Parent as StackPanel;
            // Only the image's direct StackPanel parent is searched. The link is recognised by its
            // hand cursor and underline rather than by a name, and the first match is shown.
            if (sp == null) return;
            foreach (var child in sp.Children)
            {
                var tb = child as TextBlock;
                if (tb != null && tb.Cursor == Cursors.Hand && tb.TextDecorations == TextDecorations.Underline)
                {
                    tb.Visibility = Visibility.Visible;
                    break;
                }
            }
        }

        private void ChatImage_Click(object sender, MouseButtonEventArgs e)
        {
            // Handles clicks on a loaded image.
            var img = sender as Image;
            if (img == null) return;
            var bitmap = img.Source as BitmapImage;
            // Only a BitmapImage with a UriSource yields a URL; any other image source opens
            // nothing.
            string url = (bitmap != null && bitmap.UriSource != null) ? bitmap.UriSource.ToString() : null;
            if (!string.IsNullOrEmpty(url)) OpenWebAddress(url);
        }

        private void ChatFile_Click(object sender, MouseButtonEventArgs e)
        {
            var tb = sender as TextBlock;
            if (tb == null) return;
            // The file link's URL is held in its Tag.
            string url = tb.Tag != null ? tb.Tag.ToString() : null;
            if (!string.IsNullOrEmpty(url)) OpenWebAddress(url);
        }

        // Only absolute http/https addresses are opened in the browser.
        private static void OpenWebAddress(string url)
        {
            // Relative addresses and schemes other than http and https are ignored.
            Uri uri;
            // An accepted URI is handed to the shell through Process.Start as its absolute form.
            if (Uri.TryCreate(url, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                Process.Start(uri.AbsoluteUri);
        }

        // ======================================================================
        // HTTP 호출 (웹훅 서버)
        // ======================================================================
        private string CallWebhookApi(string endpoint, string jsonBody)
        {
            // The endpoint path is appended directly to the base address.
            string url     = WEBHOOK_BASE_URL + endpoint;
            // ContentLength comes from the UTF-8 byte count, not the string length. Each Hangul
            // syllable takes 3 bytes, so "확인되었습니다." is 22 bytes for 8 characters.
            byte[] bodyBytes = Encoding.UTF8.GetBytes(jsonBody);

            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.Method      = "POST";
            req.ContentType = "application/json; charset=utf-8";
            // The timeout applies to getting the request stream and to getting the response.
            req.Timeout     = HTTP_TIMEOUT_MS;
            req.ContentLength = bodyBytes.Length;

            // The body is written and the stream closed before GetResponse, as HttpWebRequest
            // requires.
            using (Stream reqStream = req.GetRequestStream())
                reqStream.Write(bodyBytes, 0, bodyBytes.Length);

            // HttpWebRequest throws a WebException for error status codes, so callers receive an
            // exception rather than an error body.
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
            using (Stream respStream = resp.GetResponseStream())
            using (StreamReader reader = new StreamReader(respStream, Encoding.UTF8))
                return reader.ReadToEnd();
        }

        // ======================================================================
        // 타이머 핸들러
        // ======================================================================
        private void RefreshTimer_Tick(object sender, EventArgs e)
        {
            // Ticks are ignored unless a collecting session is selected. In customer mode that is
            // the group's active session.
            if (m_currentSessionMidx > 0 && m_currentStatus == STATUS_COLLECTING)
                AppendNewMessages(m_currentSessionMidx);
        }

        private void BadgeTimer_Tick(object sender, EventArgs e)
        {
            // The office and the time window are read on the UI thread before the background task
            // starts.
            int ocode    = GetCurrentOcode();
            DateTime since = m_lastBadgeCheck;
            // Each tick covers the span since the previous tick. Example: ticks at 10:00:00 and
            // 10:00:30; the second counts data_created after 10:00:00.
            m_lastBadgeCheck = DateTime.Now; // 이번 체크 기준시점 저장
            Task.Factory.StartNew(() =>
            {
                // Opens its own connection, in the same way as OpenBgDb, because this runs off the
                // UI thread.
                MjLib.DB.Database bgDb = new MjLib.DB.DbMySQL();
                try
                {
                    string pw = Properties.Settings.Default.DB_PASSWD;
                    if (pw == string.Empty) pw = "ENCRYPTED_DB_PASSWD_PLACEHOLDER";
                    pw = Crypto.DecryptAES128(pw, GVar.CRYPT_KEY);
                    // If the connection fails, the task returns and the notify bar is left as it
                    // was.
                    if (!bgDb.OpenDB(GVar.License.RegisterDbIp, GVar.License.RegisterDbName,
                                     GVar.License.RegisterID + "_tmp", pw,
                                     ";allow user variables=true;CharSet=utf8;default command timeout=0;"))
                        return;

                    // data_created: 배지 체크 이후 새로 생성된 세션만
                    string sSQL = "SELECT COUNT(*) AS cnt FROM chat_sessions cs";
                    sSQL += " JOIN chat_accounts ca ON ca.channel_id = cs.channel_id AND ca.platform = " + PLATFORM_SENOMIX;
                    sSQL += " WHERE cs.ocode = " + ocode;
                    sSQL += "   AND cs.status = " + STATUS_COLLECTING;
                    // Uses a strict greater-than against the previous check time, formatted to
                    // whole seconds.
                    sSQL += "   AND cs.data_created > '" + since.ToString("yyyy-MM-dd HH:mm:ss") + "'";

                    object v = bgDb.ExecuteScalar(sSQL);
                    // A null or DBNull scalar counts as zero.
                    int cnt  = v != null && v != DBNull.Value ? GMod.ConvertToInt(v) : 0;

                    Dispatcher.Invoke(new Action(() =>
                    {
                        // The bar reflects only the latest 30-second span, so a notice shown at
                        // one tick is hidden at the next if no newer sessions arrived.
                        if (cnt > 0)
                        {
                            lblNotifyText.Text    = string.Format("새 대화 세션 {0}건이 도착했습니다.", cnt);
                            notifyBar.Visibility  = Visibility.Visible;
                        }
                        else
                        {
                            notifyBar.Visibility = Visibility.Collapsed;
                        }
                    }));
                }
                catch (Exception) { }
                finally
                {
                    // Runs even after a failed open, because bgDb is created before the try.
                    bgDb.CloseDB();
                }
            });
        }

        // ======================================================================
        // 유틸
        // ======================================================================
        private int GetCurrentOcode()
        {
            // A null or DBNull combo value falls back to the login user's office.
            if (cboOffice.SelectedValue != null && cboOffice.SelectedValue != DBNull.Value)
                return GMod.ConvertToInt(cboOffice.SelectedValue);
            return GVar.LoginUser.OfficeCode;
        }

        /// <summary>
        /// Opens a separate MySQL connection for a background task, or returns null on failure. The
        /// caller owns it and closes it in its finally block.
        /// </summary>
        private MjLib.DB.Database OpenBgDb()
        {
            MjLib.DB.DbMySQL db = new MjLib.DB.DbMySQL();
            string pw = Properties.Settings.Default.DB_PASSWD;
            if (pw == string.Empty) pw = "ENCRYPTED_DB_PASSWD_PLACEHOLDER";
            pw = Crypto.DecryptAES128(pw, GVar.CRYPT_KEY);
            if (!db.OpenDB(GVar.License.RegisterDbIp, GVar.License.RegisterDbName,
                           GVar.License.RegisterID + "_tmp", pw,
                           ";allow user variables=true;CharSet=utf8;default command timeout=0;"))
                return null;
            // The caller is responsible for calling CloseDB.
            return db;
        }

        #region 목록 / 대화 항목 (the ListBox and the message ItemsControl bind to these)
        /// <summary>selection / expansion flags the templates' DataTriggers follow</summary>
        public abstract class SelectableItem : System.ComponentModel.INotifyPropertyChanged
        {
            /// <summary>
            /// PropertyChanged is raised only by IsSelected and IsExpanded. The other properties
            /// are plain auto-properties, so changing them after binding does not refresh the
            /// templates.
            /// </summary>
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
            bool m_isSelected;
            public bool IsSelected
            {
                get { return m_isSelected; }
                // The event fires only when the value actually changes, so setting the same value
                // again triggers no update.
                set { if (m_isSelected != value) { m_isSelected = value; OnPropertyChanged(nameof(IsSelected)); } }
            }
            protected void OnPropertyChanged(string _name)
            {
                // Raised on the calling thread; every caller in this class runs on the UI thread.
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(_name));
            }
        }

        /// <summary>
        /// 고객(chat_id) 단위 묶음: its sessions (latest first), the collecting session if any
        /// (ActiveSessionMidx -1 = none), and whether the chat is mapped to a customer
        /// </summary>
        public class CustomerGroup : SelectableItem
        {
            /// <summary>
            /// The grouping key. ChannelId holds the channel from the group's newest session row.
            /// </summary>
            public string ChatId { get; set; }
            public string ChannelId { get; set; }
            public string DisplayName { get; set; }
            public ObservableCollection<SessionItem> Sessions { get; set; }
            /// <summary>
            /// Set once after grouping and not kept in step with later changes to Sessions.
            /// </summary>
            public int SessionCount { get; set; }
            /// <summary>
            /// -1 when no session is collecting; callers test for a value above 0.
            /// </summary>
            public int ActiveSessionMidx { get; set; }
            /// <summary>
            /// Null when the group has no collecting session.
            /// </summary>
            public string ActiveChannelId { get; set; }
            /// <summary>
            /// The status label of the newest session in the group.
            /// </summary>
            public string LatestStatusName { get; set; }
            public bool IsMapped { get; set; }
            bool m_isExpanded;
            /// <summary>아코디언: the sessions are shown under the customer</summary>
            public bool IsExpanded
            {
                get { return m_isExpanded; }
                // Flipped on each header click; the change notification lets the template show or
                // hide the session cards.
                set { if (m_isExpanded != value) { m_isExpanded = value; OnPropertyChanged(nameof(IsExpanded)); } }
            }
        }

        /// <summary>상담 세션 (chat_sessions row)</summary>
        public class SessionItem : SelectableItem
        {
            /// <summary>
            /// The chat_sessions key, used by the message, polling and update queries.
            /// </summary>
            public int Midx { get; set; }
            public string ChannelId { get; set; }
            public string ChatId { get; set; }
            /// <summary>
            /// 10 means collecting; the send, analyze and end actions accept no other value.
            /// </summary>
            public int Status { get; set; }
            public string StatusName { get; set; }
            /// <summary>
            /// DateTime.MinValue when the column was null.
            /// </summary>
            public DateTime FirstMessageAt { get; set; }
            public DateTime LastMessageAt { get; set; }
            public int MessageCount { get; set; }
            /// <summary>
            /// Empty when the session has no message with text.
            /// </summary>
            public string LastMessageText { get; set; }
        }

        /// <summary>
        /// 대화창 한 줄 (MessageItemTemplate): Col_Vh "1" = session header line, Col_Vs = person_type
        /// (alignment), Col_00 = sender / header text, Col_01 = text or file, Col_02 = has_file_yn, Col_Vd = time
        /// </summary>
        public class cv<TVh, TVs, T00, T01, T02, TVd>
        {
            /// <summary>
            /// Every instance in this class uses string for the first five columns and DateTime for
            /// Col_Vd.
            /// </summary>
            public TVh Col_Vh { get; set; }
            public TVs Col_Vs { get; set; }
            public T00 Col_00 { get; set; }
            public T01 Col_01 { get; set; }
            public T02 Col_02 { get; set; }
            public TVd Col_Vd { get; set; }
        }
        #endregion
    }
}

/*
 * Turns the callback-based IC approval of the AxKisPosAgent control into a Task, allowing one
 * transaction at a time. SendIcApprovalAsync marks the runner busy and stores a
 * TaskCompletionSource under _sync, then lets the caller fill the control's inputs, starts the
 * approval and arms a one-shot timeout timer. The transaction ends on whichever comes first: the
 * OnApprovalEnd event, the timer, a nonzero immediate return, or an exception. Each of these goes
 * through Complete, which takes the pending source under the lock, so only the first sets the
 * result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AxKisPosAgentLib;

namespace J3Main.BaseClasses.KIS.KISReader
{
    public class KisAgentRunner : IDisposable
    {
        private readonly AxKisPosAgent _ax;

        /// <summary>
        /// _sync guards _busy, _tcs and _timeoutTimer, which are touched from the caller's thread,
        /// the control's event and the timer callback.
        /// </summary>
        private readonly object _sync = new object();
        private bool _busy;
        private TaskCompletionSource<KisApprovalResult> _tcs;
        private Timer _timeoutTimer;

        public KisAgentRunner(AxKisPosAgent ax)
        {
            if (ax == null) throw new ArgumentNullException(nameof(ax));
            _ax = ax;

            _ax.OnApprovalEnd += new EventHandler(Ax_OnApprovalEnd);
        }

        private void Ax_OnApprovalEnd(object sender, EventArgs e)
        {
            // The result is read even when no transaction is pending; Complete then discards it.
            var res = ReadResult(_ax);
            Complete(res);
        }

        private static KisApprovalResult ReadResult(AxKisPosAgent ax)
        {
            string S(object v) => Convert.ToString(v) ?? "";

            // Alias 후보들을 먼저 뽑는 헬퍼 (버전별 out 필드명이 다를 수 있으니 다중 시도)
            string GetProp(Type axType, params string[] names)
            {
                // Tries each alias in order with a case-insensitive lookup and returns the first
                // trimmed value that is not blank. A missing property or a throwing getter moves
                // on to the next alias, and "" is returned if none match.
                foreach (var n in names)
                {
                    var p = axType.GetProperty(n,
                        System.Reflection.BindingFlags.Public |
                        System.Reflection.BindingFlags.Instance |
                        System.Reflection.BindingFlags.IgnoreCase);

                    if (p == null) continue;

                    try
                    {
                        var v = Convert.ToString(p.GetValue(ax, null));
                        if (!string.IsNullOrWhiteSpace(v)) return v.Trim();
                    }
                    catch { /* 값 얻기 실패 시 다음 alias */ }
                }
                return "";
            }

            var r = new KisApprovalResult
            {
                // 공통
                TranCode = S(ax.inTradeType),
                OutRtn = ax.outRtn,
                AgentCode = S(ax.outAgentCode),
                AgentData = S(ax.outAgentData),
                ReplyCode = S(ax.outReplyCode),
                Msg1 = S(ax.outReplyMsg1),
                Msg2 = S(ax.outReplyMsg2),
                AuthNo = S(ax.outAuthNo),
                ReplyDate = S(ax.outReplyDate),
                CatId = S(ax.outCatId),

                PayType = GetProp(ax.GetType(), "outPayType", "outPayGubun"),

                // 실사용 거의 없을 수도 있으나 alias로 뽑기
                IssuerCode = GetProp(ax.GetType(), "outIssuerCode", "outIsuCode", "outIssueCode"),
                IssuerName = GetProp(ax.GetType(), "outIssuerName", "outIsuName", "outIssueName"),
                AcquirerCode = GetProp(ax.GetType(), "outAcquirerCode", "outAcqCode", "outBuyCode", "outAcquireCode", "outAccepterCode"),
                AcquirerName = GetProp(ax.GetType(), "outAcquirerName", "outAcqName", "outBuyName", "outAcquireName", "outAccepterName"),

                CardNoMasked = GetProp(ax.GetType(), "outCardNo", "outCardNoMask", "outCardNoMasked"),
                CardType = GetProp(ax.GetType(), "outCardType", "outCardGubun", "outCardKind"),
                CardBrand = GetProp(ax.GetType(), "outCardBrand", "outBrand", "outCardBrandName"),

                Installment = GetProp(ax.GetType(), "outInstallment", "outHalbu", "outInstall"),
                MerchantNo = GetProp(ax.GetType(), "outMerchantNo", "outMerNo", "outMchtNo"),
                TerminalId = GetProp(ax.GetType(), "outTerminalId", "outTid", "outTID", "outCatTid"),
            };

            // ★★★ 핵심: out으로 시작하는 모든 프로퍼티를 Extras에 “그대로” 저장
            // (실제 임포트 DLL에 무엇이 있든 값이 비지 않으면 무조건 잡힘)
            try
            {
                var t = ax.GetType();
                var props = t.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

                // Each public instance property whose name starts with "out", in any case, goes
                // into Extras under its exact name. Empty values and throwing getters are skipped,
                // whitespace-only values are kept untrimmed, and a repeated name keeps its first
                // value.
                foreach (var p in props)
                {
                    if (!p.Name.StartsWith("out", StringComparison.OrdinalIgnoreCase))
                        continue;

                    string s = "";
                    try { s = Convert.ToString(p.GetValue(ax, null)) ?? ""; }
                    catch { continue; }

                    if (s.Length == 0) continue;

                    if (!r.Extras.ContainsKey(p.Name))
                        r.Extras.Add(p.Name, s);
                }
            }
            catch
            {
                // 리플렉션 실패해도 기존 필드는 유지
            }

            // Extras is consulted only when the alias lookup left PayType blank, and its keys
            // match by exact case.
            if (string.IsNullOrWhiteSpace(r.PayType))
            {
                string v;
                if (r.Extras.TryGetValue("outPayType", out v) && !string.IsNullOrWhiteSpace(v))
                    r.PayType = v.Trim();
                else if (r.Extras.TryGetValue("outPayGubun", out v) && !string.IsNullOrWhiteSpace(v))
                    r.PayType = v.Trim();
            }

            return r;
        }


        /// <summary>
        /// Throws InvalidOperationException only while a previous transaction is still pending.
        /// Later failures are not thrown but returned as a completed Task with OutRtn -2 and
        /// AgentCode EXCEPTION. fillProps runs outside the lock, on the caller's thread.
        /// </summary>
        public Task<KisApprovalResult> SendIcApprovalAsync(Action<AxKisPosAgent> fillProps, int timeoutMs)
        {
            if (fillProps == null) throw new ArgumentNullException(nameof(fillProps));

            TaskCompletionSource<KisApprovalResult> tcs;

            lock (_sync)
            {
                if (_busy)
                    throw new InvalidOperationException("이미 거래 진행 중입니다.");

                _busy = true;
                _tcs = new TaskCompletionSource<KisApprovalResult>();
                tcs = _tcs;
            }

            try
            {
                // 1) 속성 세팅
                fillProps(_ax);

                // 2) 거래요청
                int chk = _ax.KIS_ICApproval();
                // A nonzero return completes the Task at once with that value as OutRtn and
                // AgentCode CALL_FAIL, and no timer is armed.
                if (chk != 0)
                {
                    // 선거절: 즉시 결과로 완료 + busy 해제
                    var early = new KisApprovalResult
                    {
                        TranCode = Convert.ToString(_ax.inTradeType) ?? "",
                        OutRtn = chk,
                        AgentCode = "CALL_FAIL",
                        ReplyCode = "",
                        Msg1 = "거래요청 선거절(chk != 0)",
                        Msg2 = ""
                    };
                    Complete(early);
                    return tcs.Task;
                }

                // 3) 타임아웃 타이머
                StartTimeout(timeoutMs);

                return tcs.Task;
            }
            catch (Exception ex)
            {
                // Catches exceptions from fillProps, from the approval call and from StartTimeout.
                // A negative timeoutMs other than Timeout.Infinite makes the Timer constructor
                // throw and lands here.
                var ret = new KisApprovalResult
                {
                    TranCode = Convert.ToString(_ax.inTradeType) ?? "",
                    OutRtn = -2,
                    AgentCode = "EXCEPTION",
                    ReplyCode = "",
                    Msg1 = ex.GetType().Name,
                    Msg2 = ex.Message
                };
                Complete(ret);
                return tcs.Task;
            }
        }

        private void StartTimeout(int timeoutMs)
        {
            lock (_sync)
            {
                if (_timeoutTimer != null)
                {
                    _timeoutTimer.Dispose();
                    _timeoutTimer = null;
                }

                // Fires once after timeoutMs and completes with OutRtn -1 and AgentCode TIMEOUT.
                // Passing Timeout.Infinite never fires, which leaves completion to the event
                // alone.
                _timeoutTimer = new Timer(_ =>
                {
                    var ret = new KisApprovalResult
                    {
                        TranCode = Convert.ToString(_ax.inTradeType) ?? "",
                        OutRtn = -1,
                        AgentCode = "TIMEOUT",
                        ReplyCode = "",
                        Msg1 = "타임아웃(응답 없음)",
                        Msg2 = ""
                    };
                    Complete(ret);
                }, null, timeoutMs, Timeout.Infinite);
            }
        }

        private void Complete(KisApprovalResult result)
        {
            TaskCompletionSource<KisApprovalResult> tcsToSet = null;

            lock (_sync)
            {
                // A null _tcs means the transaction was already completed or disposed, so late
                // events, timer ticks or a second completion are dropped here.
                if (_tcs == null) return;

                tcsToSet = _tcs;
                _tcs = null;

                // Busy is cleared and the timer disposed before the result is published, so code
                // continuing from the Task can start the next transaction at once.
                _busy = false;

                if (_timeoutTimer != null)
                {
                    _timeoutTimer.Dispose();
                    _timeoutTimer = null;
                }
            }

            if (tcsToSet != null)
            {
                // COM 콜백 스레드에서 블로킹되지 않도록 ThreadPool에서 완료 처리
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    tcsToSet.TrySetResult(result);
                });
            }
        }

        public void Dispose()
        {
            try
            {
                if (_ax != null)
                    _ax.OnApprovalEnd -= new EventHandler(Ax_OnApprovalEnd);
            }
            catch { }

            lock (_sync)
            {
                // The timer is disposed before a pending Task is cancelled, so a late timer
                // callback finds _tcs null. A caller awaiting that Task gets
                // TaskCanceledException.
                try { _timeoutTimer?.Dispose(); } catch { }
                _timeoutTimer = null;

                // 혹시 모를 미완료 Task가 있으면 취소로라도 종료시키기
                try { _tcs?.TrySetCanceled(); } catch { }
                _tcs = null;
            }
        }
    }
}

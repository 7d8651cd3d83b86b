/*
 * Holds the outcome of one approval request: the agent return value, agent and reply codes and
 * messages, approval data, optional card and merchant details, and Extras for raw out properties.
 * IsAgentOk and IsTxnOk derive success from those fields. The private ReadResult fills an instance
 * from an AxKisPosAgent, using direct properties for the fixed fields and reflection for the rest.
 */
using System;
using System.Collections.Generic;

namespace J3Main.BaseClasses.KIS.KISReader
{
    public class KisApprovalResult
    {                
        /// <summary>
        /// Copied from the control's input trade type, so it reflects the request rather than a
        /// reply value.
        /// </summary>
        public string TranCode { get; set; }     // inTradeType
        public int OutRtn { get; set; }          // outRtn

        public string AgentCode { get; set; }    // outAgentCode
        public string AgentData { get; set; }    // outAgentData
        public string ReplyCode { get; set; }    // outReplyCode
        public string Msg1 { get; set; }         // outReplyMsg1
        public string Msg2 { get; set; }         // outReplyMsg2

        public string AuthNo { get; set; }       // outAuthNo
        public string ReplyDate { get; set; }    // outReplyDate
        public string CatId { get; set; }        // outCatId
                

        // 추가(버전에 따라 비어있을 수 있음)
        public string IssuerCode { get; set; }   // 발급사 코드
        public string IssuerName { get; set; }   // 발급사 명
        public string AcquirerCode { get; set; } // 매입사 코드
        public string AcquirerName { get; set; } // 매입사 명
        public string CardNoMasked { get; set; } // 카드번호(마스킹)
        public string CardType { get; set; }     // 체크/신용/SP
        public string CardBrand { get; set; }    // 비자/마스터/JCB/은련/BC 등
        public string Installment { get; set; }  // 할부개월
        public string MerchantNo { get; set; }   // 가맹점번호/MID
        public string TerminalId { get; set; }   // 단말기번호/TID
        public string PayType { get; set; }      // 결제구분

        /// <summary>
        /// Requires OutRtn 0 and AgentCode exactly "0000" by ordinal comparison; a null or padded
        /// code such as "0000 " counts as failure.
        /// </summary>
        public bool IsAgentOk { get { return OutRtn == 0 && string.Equals(AgentCode, "0000"); } }
        /// <summary>
        /// Also requires ReplyCode exactly "0000". For example, OutRtn 0, AgentCode "0000" and
        /// ReplyCode "0001" give IsAgentOk true but IsTxnOk false.
        /// </summary>
        public bool IsTxnOk { get { return IsAgentOk && string.Equals(ReplyCode, "0000"); } }

        private static KisApprovalResult ReadResult(AxKisPosAgentLib.AxKisPosAgent ax)
        {
            string S(object v) => Convert.ToString(v) ?? "";

            // This lookup is case-sensitive, accepts whitespace-only values and does not trim. It
            // returns the first non-empty alias value, or "" when none match.
            string GetProp(string[] names)
            {
                Type t = ax.GetType();
                foreach (var n in names)
                {
                    var p = t.GetProperty(n, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                    if (p == null) continue;
                    try
                    {
                        var v = Convert.ToString(p.GetValue(ax, null));
                        if (!string.IsNullOrEmpty(v)) return v;
                    }
                    catch { }
                }
                return "";
            }

            // PayType is not assigned here, so it stays null, and the acquirer lookups try four
            // aliases each.
            var r = new KisApprovalResult
            {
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

                IssuerCode = GetProp(new[] { "outIssuerCode", "outIsuCode", "outIssueCode" }),
                IssuerName = GetProp(new[] { "outIssuerName", "outIsuName", "outIssueName" }),
                AcquirerCode = GetProp(new[] { "outAcquirerCode", "outAcqCode", "outBuyCode", "outAcquireCode" }),
                AcquirerName = GetProp(new[] { "outAcquirerName", "outAcqName", "outBuyName", "outAcquireName" }),

                CardNoMasked = GetProp(new[] { "outCardNo", "outCardNoMask", "outCardNoMasked" }),
                CardType = GetProp(new[] { "outCardType", "outCardGubun", "outCardKind" }),
                CardBrand = GetProp(new[] { "outCardBrand", "outBrand", "outCardBrandName" }),

                Installment = GetProp(new[] { "outInstallment", "outHalbu", "outInstall" }),
                MerchantNo = GetProp(new[] { "outMerchantNo", "outMerNo", "outMchtNo" }),
                TerminalId = GetProp(new[] { "outTerminalId", "outTid", "outTID", "outCatTid" }),
            };

            // ★ out* 속성 전부 덤프
            try
            {
                var t = ax.GetType();
                var props = t.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                // Copies every non-empty out* property into Extras under its exact name, keeping
                // the first value when a name repeats. A failure while listing properties leaves
                // the fields set above intact.
                foreach (var p in props)
                {
                    if (!p.Name.StartsWith("out", StringComparison.OrdinalIgnoreCase)) continue;

                    string s = "";
                    try { s = Convert.ToString(p.GetValue(ax, null)) ?? ""; }
                    catch { continue; }

                    if (s.Length == 0) continue;
                    if (!r.Extras.ContainsKey(p.Name))
                        r.Extras.Add(p.Name, s);
                }
            }
            catch { }

            return r;
        }
        /// <summary>
        /// 원본응답 등 키-값을 보관
        /// </summary>
        public Dictionary<string, string> Extras { get; } = new Dictionary<string, string>();
    }
}

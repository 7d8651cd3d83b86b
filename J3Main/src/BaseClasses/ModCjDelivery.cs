using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Net;
using System.Windows;
using MjLib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// CJ택배 (CJ대한통운) 송장 연동. Written from its callers (the invoice output screens) and its sibling
    /// ModDaehanDelivery, which is the same CJ대한통운 client and reads this class's 1Day token.
    /// The 1Day token is requested here (ReqOneDayToken); waybill numbers, bookings and tracking go through
    /// ModDaehanDelivery's client with that token. The local parts: the key setting (cj_invoice_key), the
    /// waybill state (cj_invoice), the send table built from the orders, and the waybill label print.
    /// </summary>
    public static class ModCjDelivery
    {
        /// <summary>CJ API 1Day 토큰 (발급되지 않았으면 빈 글)</summary>
        public static string m_s1DayToken = string.Empty;

        /// <summary>
        /// CJ API 주소 (appSetting "CjApiUrl"): 비어 있지 않으면 ModDaehanDelivery가 CJ 운영/테스트 주소 대신 쓴다
        /// (이곳에서 돌릴 때 App.config가 127.0.0.1을 가리킨다).
        /// </summary>
        public static string m_sApiUrl = ConfigurationManager.AppSettings["CjApiUrl"] ?? string.Empty;

        /// <summary>
        /// 사업장의 CJ택배 연동정보 (custid, custname, invoicest, invoiceend, comp_sn).
        /// _iOcode -1: 로그인한 사업장. _iInvoiceType: 송장 구분 (cj_invoice_key.invoice_type; AddonMarsaYn일 때만 있는 열).
        /// </summary>
        public static bool GetCjDeliveryKeySetting(out DataTable _dtTable, bool _bMsgYn = false, int _iOcode = -1, int _iInvoiceType = 0)
        {
            int ocode = _iOcode == -1 ? GVar.LoginUser.OfficeCode : _iOcode;
            string sQuery = "SELECT a.ocode, a.custid, a.custname, a.invoicest, a.invoiceend,";
            sQuery += GVar.ConfigDB.AddonMarsaYn ? " REPLACE(a.comp_sn, '-', '') AS comp_sn" : " REPLACE(b.comp_sn, '-', '') AS comp_sn";
            sQuery += " FROM cj_invoice_key AS a INNER JOIN offices AS b ON a.ocode = b.code WHERE a.ocode = @ocode";
            if (GVar.ConfigDB.AddonMarsaYn)
                sQuery += " AND a.invoice_type = @invoice_type";

            _dtTable = GVar.Db.GetDataTable(sQuery, new DbParameter[] {
                GVar.Db.CreateDbParameter("@ocode", ocode), GVar.Db.CreateDbParameter("@invoice_type", _iInvoiceType) }, true, false);
            if (_dtTable == null)
                return false;

            string sMsg = string.Empty;
            if (_dtTable.Rows.Count == 0)
                sMsg = "로그인한 사업장으로 CJ택배 연동정보가\n등록되지 않았습니다.\n확인 후 다시 시도하여 주십시오.";
            else if (_dtTable.Rows[0]["custid"].ToString() == "")
                sMsg = "로그인한 사업장의 CJ택배 연동정보 중\n[CJ택배ID]가 공백입니다.\n확인 후 다시 시도하여 주십시오.";
            else if (_dtTable.Rows[0]["comp_sn"].ToString() == "")
                sMsg = "로그인한 사업장의 \n[사업자등록번호]가 등록되지 않았습니다.\n확인 후 다시 시도하여 주십시오.";

            if (sMsg == string.Empty)
                return true;

            _dtTable.Clear();
            if (_bMsgYn)
                MessageBox.Show(sMsg, "확인");
            return false;
        }

        /// <summary>
        /// CJ API 1Day 토큰 발급: 고객ID와 사업자번호로 받은 TOKEN_NUM을 m_s1DayToken에 둔다. 받지 못하면 그 사유를 알린다.
        /// </summary>
        public static bool SetCj1DayTocken(string _sCustId, string _sCompSn)
        {
            string sErrMsg;
            if (RequestCj1DayTocken(_sCustId, _sCompSn, out sErrMsg))
                return true;
            MsgBox.ShowExclamation(sErrMsg, "확인");
            return false;
        }

        /// <summary>
        /// ReqOneDayToken 요청 ({"DATA":{"CUST_ID", "BIZ_REG_NUM"}}); 답의 RESULT_CD가 "S"이면 DATA.TOKEN_NUM이 토큰이다.
        /// </summary>
        internal static bool RequestCj1DayTocken(string _sCustId, string _sCompSn, out string _sErrMsg)
        {
            m_s1DayToken = string.Empty;
            _sErrMsg = string.Empty;

            JObject jPostData = new JObject();
            jPostData.Add("CUST_ID", _sCustId);
            jPostData.Add("BIZ_REG_NUM", _sCompSn);
            JObject jPostDataTotal = new JObject();
            jPostDataTotal.Add("DATA", jPostData);

            JObject jResult;
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(ModDaehanDelivery.GetBaseUrl(0));
                req.Method = "POST";
                req.ContentType = "application/json";
                req.Accept = "application/json";
                using (StreamWriter sw = new StreamWriter(req.GetRequestStream()))
                    sw.Write(jPostDataTotal.ToString(Formatting.None));
                using (HttpWebResponse res = (HttpWebResponse)req.GetResponse())
                using (StreamReader sr = new StreamReader(res.GetResponseStream()))
                    jResult = JObject.Parse(sr.ReadToEnd());
            }
            catch (Exception ex) when (ex is WebException || ex is IOException || ex is JsonException)
            {
                _sErrMsg = "1Day 토큰을 받지 못했습니다.\n" + ex.Message;
                return false;
            }

            if (jResult["RESULT_CD"]?.ToString() != "S")
            {
                _sErrMsg = "1Day 토큰을 받지 못했습니다.\n" + jResult["RESULT_DETAIL"];
                return false;
            }
            m_s1DayToken = jResult["DATA"]?["TOKEN_NUM"]?.ToString() ?? string.Empty;
            if (m_s1DayToken == "")
                _sErrMsg = "1Day 토큰을 받지 못했습니다.";
            return m_s1DayToken != "";
        }

        /// <summary>운송장번호 채번 (받지 못하면 빈 글).</summary>
        public static string GetReqInvcNo(string _sCustId)
        {
            return ModDaehanDelivery.GetReqInvcNo(_sCustId) ?? string.Empty;
        }

        /// <summary>운송장 한 건 상품추적.</summary>
        public static bool GetReqOneGdsTrc(string _sCustId, string _sInvoiceNo, out DataTable _dtTable)
        {
            return ModDaehanDelivery.GetReqOneGdsTrc(_sCustId, _sInvoiceNo, out _dtTable);
        }

        /// <summary>예약 접수(취소).</summary>
        public static bool TransRegBook(string _sCustId, DataRow _nRow, out string _sErrMsg, bool _bCancelYn = false)
        {
            return ModDaehanDelivery.TransRegBook(_sCustId, _nRow, out _sErrMsg, _bCancelYn);
        }

        /// <summary>송장 상태 (cj_invoice.state: 0 미전송, 1 전송완료, 2 취소완료); 없으면 0.</summary>
        public static int GetInvoiceState(string _sInvoice)
        {
            object state = GVar.Db.ExecuteScalarObject("SELECT a.state FROM cj_invoice AS a WHERE a.invc_no = @invc_no",
                new DbParameter[] { GVar.Db.CreateDbParameter("@invc_no", _sInvoice ?? "") });
            return (state == null || state == DBNull.Value) ? 0 : Convert.ToInt32(state);
        }

        /// <summary>통합된 주문번호별 송장 자료 (ModDaehanDelivery와 같은 CJ 송장 자료)</summary>
        public static bool Cj_DeliveryTrans_Ord_Total(DataTable _MainTable, DataTable _dtOrderTable, DataRow _dtCjKeyRow, out DataTable _outTable, bool _bSaleYn = false, bool _bCancelYn = false)
        {
            return ModDaehanDelivery.Daehan_DeliveryTrans_Ord_Total(_MainTable, _dtOrderTable, _dtCjKeyRow, out _outTable, _bSaleYn, _bCancelYn);
        }

        /// <summary>
        /// 매출 송장 자료. _bSenderChanged: 송하인이 바뀐 주문 (호출부가 행의 송하인을 이미 고쳐 둔다).
        /// </summary>
        public static bool Cj_DeliveryTrans_Marsa_Total(DataTable _MainTable, DataTable _dtOrderTable, DataRow _dtCjKeyRow, out DataTable _outTable, bool _bSaleYn, bool _bSenderChanged)
        {
            return ModDaehanDelivery.Daehan_DeliveryTrans_Ord_Total(_MainTable, _dtOrderTable, _dtCjKeyRow, out _outTable, _bSaleYn, false);
        }

        /// <summary>매출 송장 자료</summary>
        public static bool Cj_DeliveryTrans_Zalletra_Total(DataTable _MainTable, DataTable _dtOrderTable, DataRow _dtCjKeyRow, out DataTable _outTable, bool _bSaleYn = false, bool _bCancelYn = false)
        {
            return ModDaehanDelivery.Daehan_DeliveryTrans_Ord_Total(_MainTable, _dtOrderTable, _dtCjKeyRow, out _outTable, _bSaleYn, _bCancelYn);
        }

        /// <summary>CJ 송장 인쇄 (송장 한 건이 한 장): ModDaehanDelivery의 CJ대한통운 송장 양식.</summary>
        public static void CjInvoicePrint(PrintPreviewWindow _wnd, DataTable _dtTable, DataTable _dtProdTable, bool _bReprintYn = false)
        {
            ModDaehanDelivery.DaehanInvoicePrint(_wnd, _dtTable, _dtProdTable);
        }

        /// <summary>CJ 송장 인쇄</summary>
        public static void CjInvoicePrint_Golden(PrintPreviewWindow _wnd, DataTable _dtTable, DataTable _dtProdTable, bool _bReprintYn = false)
        {
            ModDaehanDelivery.DaehanInvoicePrint(_wnd, _dtTable, _dtProdTable);
        }

        /// <summary>CJ 송장 인쇄; _dicInvoiceNumberPageNumbers: 송장번호마다 그 송장이 찍힌 쪽 번호 (1부터)</summary>
        public static void CjInvoicePrint_Marsa(PrintPreviewWindow _wnd, DataTable _dtTable, DataTable _dtProdTable, out Dictionary<string, string> _dicInvoiceNumberPageNumbers, bool _bReprintYn, int _iInvoiceType)
        {
            _dicInvoiceNumberPageNumbers = new Dictionary<string, string>();
            for (int r = 0; r < _dtTable.Rows.Count; r++)
                _dicInvoiceNumberPageNumbers[_dtTable.Rows[r]["invc_no"].ToString()] = (r + 1).ToString();
            ModDaehanDelivery.DaehanInvoicePrint(_wnd, _dtTable, _dtProdTable);
        }
    }
}

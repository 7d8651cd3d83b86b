// ModCafe24: 카페24 쇼핑몰 연동 모듈 (카페24 Admin API v2). Written from its callers (the Cafe24 order, product, invoice and
// bank screens, StockCurrentTable, SaleOrderDetTable) and in the manner of its first-commit siblings for the other shops
// (ModNaverMarketApi's OAuth site, ModGodo5's status change); the first commit has no file of it.
// A site is a cafe24_key row: mall_id, client_id/secret_key and redirect for the OAuth code flow, the tokens in
// accesstoken/refreshtoken with expires_at/refresh_expires_at. Calls go to https://{mall_id}.cafe24api.com/api/v2/ with the
// site's access token; the appSetting "Cafe24ApiUrl" points every mall elsewhere (App.config: 127.0.0.1 for a run here).
// The answers become the tables the screens read (their field names); the product mapping lives in cafe24_prod
// (option_code: the custom variant code, else Cafe24's variant code) and the name mapping in cafe24_prod_sync.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using MjLib;
using MjLib.DB;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// One shared instance holds the site that is currently logged in (Cafe24OauthInfo). Every API
    /// call uses that site's mall id, token and shop number, so a call for another site must log in
    /// first. Methods that skip Login act on whichever site was loaded last.
    /// </summary>
    public class ModCafe24
    {
        private const string CAPTION = "카페24";

        /// <summary>인증 요청 권한 (주문, 상품, 상점)</summary>
        private const string SCOPE = "mall.read_order,mall.write_order,mall.read_product,mall.write_product,mall.read_store";

        /// <summary>상품 조회 한 쪽의 건수 (화면이 offset을 100씩 넘긴다)</summary>
        private const int PROD_PAGE_SIZE = 100;

        /// <summary>카페24 API 주소 (appSetting "Cafe24ApiUrl"): 비어 있지 않으면 https://{mall_id}.cafe24api.com 대신 쓴다.</summary>
        public static string m_sApiUrl = ConfigurationManager.AppSettings["Cafe24ApiUrl"] ?? string.Empty;

        private static ModCafe24 m_instance;
        /// <summary>
        /// Created on first access and then shared by all screens, which is why the logged-in site
        /// is shared as well.
        /// </summary>
        public static ModCafe24 Instance
        {
            get
            {
                if (m_instance == null)
                    m_instance = new ModCafe24();
                return m_instance;
            }
        }

        /// <summary>로그인한 사이트 (cafe24_key 한 행)</summary>
        public class Cafe24Oauth
        {
            /// <summary>
            /// -1 matches no cafe24_key code, so Login's fast path never takes this empty object
            /// for a loaded site.
            /// </summary>
            public int Code { get; set; } = -1;
            /// <summary>
            /// Shop number sent with most calls; it stays 1 until a site row is loaded.
            /// </summary>
            public int ShopNo { get; set; } = 1;
            public string MallId { get; set; }
            public string ClientId { get; set; }
            public string SecretKey { get; set; }
            public string Redirect { get; set; }
            public string Scope { get; set; }
            /// <summary>
            /// Empty tokens fail the non-empty checks in LoginSite and Login, which forces a token
            /// request or the login window.
            /// </summary>
            public string AccessToken { get; set; } = string.Empty;
            public string RefreshToken { get; set; } = string.Empty;
            /// <summary>
            /// Left at DateTime.MinValue until a site is loaded, which reads as already expired.
            /// </summary>
            public DateTime ExpiresAt { get; set; }
            public DateTime RefreshExpiresAt { get; set; }
        }

        /// <summary>
        /// LoadSite replaces this object whole, which drops the previous site's tokens;
        /// RequestToken changes it in place and writes the same values back to the site row.
        /// </summary>
        public Cafe24Oauth Cafe24OauthInfo { get; private set; } = new Cafe24Oauth();

        #region 사이트, 로그인

        /// <summary>
        /// 카페24 사이트(cafe24_key)가 하나라도 등록되어 있으면 true.
        /// </summary>
        public bool CheckApiYn(Database _db)
        {
            int iCnt;
            // ExecuteScalar's text is parsed; text that is not a number counts as zero sites.
            int.TryParse(_db.ExecuteScalar("SELECT COUNT(*) FROM cafe24_key"), out iCnt);
            return iCnt > 0;
        }

        /// <summary>
        /// 인증 페이지 주소 (Cafe24WebLoginWindow가 연다): 동의하면 redirect 주소로 code와 state가 돌아온다.
        /// </summary>
        public string RequestCafe24Oauth()
        {
            // state carries the mall id and comes back with the code. Each value is URL-escaped
            // and a null becomes empty text. The address is built on ApiBase, so the Cafe24ApiUrl
            // override applies here too.
            return ApiBase() + "oauth/authorize?response_type=code"
                + "&client_id=" + Uri.EscapeDataString(Cafe24OauthInfo.ClientId ?? "")
                + "&state=" + Uri.EscapeDataString(Cafe24OauthInfo.MallId ?? "")
                + "&redirect_uri=" + Uri.EscapeDataString(Cafe24OauthInfo.Redirect ?? "")
                + "&scope=" + Uri.EscapeDataString(Cafe24OauthInfo.Scope ?? "");
        }

        /// <summary>
        /// 인증 코드로 접근 토큰을 받아 사이트에 저장한다.
        /// </summary>
        public bool RequestAccessToken(Database _db, string _sCode)
        {
            string sErrMsg;
            // redirect_uri must be the same value the authorize request used; RequestToken posts
            // the form and stores the tokens on success.
            if (RequestToken(_db, "grant_type=authorization_code&code=" + Uri.EscapeDataString(_sCode ?? "")
                + "&redirect_uri=" + Uri.EscapeDataString(Cafe24OauthInfo.Redirect ?? ""), out sErrMsg))
                return true;
            // A failure always shows a message here; there is no flag to keep it quiet.
            MsgBox.ShowExclamation(sErrMsg, CAPTION);
            return false;
        }

        /// <summary>
        /// 사이트(cafe24_key.code) 로그인: 접근 토큰이 살아 있으면 그대로, 지났으면 갱신 토큰으로 새로 받고,
        /// 둘 다 지났으면 인증 창(Cafe24WebLoginWindow)을 연다.
        /// </summary>
        public bool RequestLoginCafe24(Database _db, int _iCafe24Key, bool _bMsgYn)
        {
            // Passes true for the window flag, so a login started by the user falls back to the
            // web login window when neither token works.
            return LoginSite(_db, _iCafe24Key, _bMsgYn, true);
        }

        /// <summary>_bWindowYn: 토큰을 받지 못하면 인증 창을 연다 (화면이 직접 로그인하거나 묻는 호출일 때; 재고 반영처럼 뒤에서 하는 호출은 열지 않는다).</summary>
        private bool LoginSite(Database _db, int _iCafe24Key, bool _bMsgYn, bool _bWindowYn)
        {
            // An unknown key fails before any network call is made.
            if (!LoadSite(_db, _iCafe24Key))
            {
                if (_bMsgYn)
                    MsgBox.ShowExclamation("카페24 사이트 [" + _iCafe24Key.ToString() + "] 가 등록되지 않았습니다.", CAPTION);
                return false;
            }
            // A one-minute margin keeps a token that is about to lapse from being used. With
            // ExpiresAt at 10:30:00 and now at 10:29:30, now plus one minute is 10:30:30, which is
            // not earlier, so the code falls through to the refresh step.
            if (Cafe24OauthInfo.AccessToken != "" && DateTime.Now.AddMinutes(1) < Cafe24OauthInfo.ExpiresAt)
                return true;

            // The refresh token is tried only while it has not expired. Its failure message is
            // shown only when asked, and the method then falls through to the window step.
            if (Cafe24OauthInfo.RefreshToken != "" && DateTime.Now < Cafe24OauthInfo.RefreshExpiresAt)
            {
                string sErrMsg;
                if (RequestToken(_db, "grant_type=refresh_token&refresh_token=" + Uri.EscapeDataString(Cafe24OauthInfo.RefreshToken), out sErrMsg))
                    return true;
                if (_bMsgYn)
                    MsgBox.ShowExclamation(sErrMsg, CAPTION);
            }
            // Background callers pass false and get false here without a dialog; otherwise the
            // result is whether the login dialog closed with DialogResult true.
            return _bWindowYn && OpenWebLogin();
        }

        private static bool OpenWebLogin()
        {
            Cafe24WebLoginWindow wnd = new Cafe24WebLoginWindow();
            // The main window becomes the owner only when it exists and is on screen, because WPF
            // refuses an owner window that has not been shown.
            if (Application.Current != null && Application.Current.MainWindow != null && Application.Current.MainWindow.IsVisible)
                wnd.Owner = Application.Current.MainWindow;
            return wnd.ShowDialog() == true;
        }

        private bool LoadSite(Database _db, int _iCafe24Key)
        {
            // Parameterized lookup by code; no row means the site is not registered.
            DataTable dt = _db.GetDataTable("SELECT code, shop_no, mall_id, redirect, client_id, secret_key, accesstoken, refreshtoken, expires_at, refresh_expires_at"
                + " FROM cafe24_key WHERE code = @code", new DbParameter[] { _db.CreateDbParameter("@code", _iCafe24Key) }, true, false);
            if (dt == null || dt.Rows.Count == 0)
                return false;

            DataRow r = dt.Rows[0];
            // Scope comes from SCOPE, not from the row. A NULL expiry becomes DateTime.MinValue,
            // so that token counts as expired and LoginSite moves on to the refresh step or the
            // window.
            Cafe24OauthInfo = new Cafe24Oauth
            {
                Code = _iCafe24Key,
                ShopNo = GMod.ConvertToInt(r["shop_no"]),
                MallId = r["mall_id"].ToString(),
                ClientId = r["client_id"].ToString(),
                SecretKey = r["secret_key"].ToString(),
                Redirect = r["redirect"].ToString(),
                Scope = SCOPE,
                AccessToken = r["accesstoken"].ToString(),
                RefreshToken = r["refreshtoken"].ToString(),
                ExpiresAt = r["expires_at"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(r["expires_at"]),
                RefreshExpiresAt = r["refresh_expires_at"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(r["refresh_expires_at"])
            };
            return true;
        }

        /// <summary>
        /// 사이트 키(문자열)로 로그인되어 있게 한다: 이미 그 사이트이고 토큰이 살아 있으면 그대로.
        /// </summary>
        private bool Login(Database _db, string _sCafe24Key, bool _bMsgYn)
        {
            int iKey;
            // A key that is not a number fails without a message.
            if (!int.TryParse(_sCafe24Key, out iKey))
                return false;
            // Fast path: the same site with a token good for more than a minute needs no database
            // read.
            if (Cafe24OauthInfo.Code == iKey && Cafe24OauthInfo.AccessToken != "" && DateTime.Now.AddMinutes(1) < Cafe24OauthInfo.ExpiresAt)
                return true;
            // _bMsgYn doubles as the window flag, so quiet callers never see the login window.
            return LoginSite(_db, iKey, _bMsgYn, _bMsgYn);
        }

        /// <summary>
        /// 토큰 요청 (POST oauth/token, Basic client_id:secret_key): 받은 토큰과 만료일시를 사이트(cafe24_key)에 저장한다.
        /// </summary>
        private bool RequestToken(Database _db, string _sForm, out string _sErrMsg)
        {
            JObject jResult;
            try
            {
                // Token requests go to oauth/token directly under ApiBase, outside the admin/
                // prefix that CallApi adds.
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(ApiBase() + "oauth/token");
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";
                // Client credentials travel as HTTP Basic authentication: the UTF-8 bytes of
                // client_id:secret_key encoded in Base64.
                req.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(Cafe24OauthInfo.ClientId + ":" + Cafe24OauthInfo.SecretKey)));
                jResult = Send(req, _sForm);
            }
            catch (Exception ex) when (ex is WebException || ex is IOException || ex is JsonException)
            {
                // Only network, stream and JSON errors are turned into a message here; any other
                // exception reaches the caller.
                _sErrMsg = "카페24 인증에 실패하였습니다.\n" + ErrorText(ex);
                return false;
            }

            string sAccess = S(jResult, "access_token");
            // An answer without access_token, such as an error body that still parsed, counts as a
            // failure and leaves the stored tokens untouched.
            if (sAccess == "")
            {
                _sErrMsg = "카페24 인증에 실패하였습니다.";
                return false;
            }
            Cafe24OauthInfo.AccessToken = sAccess;
            // The refresh token is replaced by the one in this answer. If the answer has none, it
            // becomes empty, and LoginSite then skips the refresh step next time.
            Cafe24OauthInfo.RefreshToken = S(jResult, "refresh_token");
            // When the answer lacks an expiry, or the expiry does not parse, two hours are assumed
            // for the access token and fourteen days for the refresh token, both counted from now.
            Cafe24OauthInfo.ExpiresAt = Date(S(jResult, "expires_at")) ?? DateTime.Now.AddHours(2);
            Cafe24OauthInfo.RefreshExpiresAt = Date(S(jResult, "refresh_token_expires_at")) ?? DateTime.Now.AddDays(14);

            // Written to the row named by Cafe24OauthInfo.Code, so LoadSite must have run for the
            // intended site before this call.
            _db.ExecuteNonQuery("UPDATE cafe24_key SET accesstoken = @access, refreshtoken = @refresh, expires_at = @expires, refresh_expires_at = @refresh_expires WHERE code = @code",
                new DbParameter[] {
                    _db.CreateDbParameter("@access", Cafe24OauthInfo.AccessToken), _db.CreateDbParameter("@refresh", Cafe24OauthInfo.RefreshToken),
                    _db.CreateDbParameter("@expires", Cafe24OauthInfo.ExpiresAt), _db.CreateDbParameter("@refresh_expires", Cafe24OauthInfo.RefreshExpiresAt),
                    _db.CreateDbParameter("@code", Cafe24OauthInfo.Code) });
            _sErrMsg = string.Empty;
            return true;
        }

        #endregion

        #region 주문

        /// <summary>
        /// 수주 상세 한 줄(sale_ord_d midx, seq)의 카페24 주문 품목 배송 상태를 바꾼다 (_iType 0: 송장 → 배송대기, 1: 송장출력 → 배송중).
        /// 카페24 주문이 아닌 줄, 송장출력인데 송장번호가 없는 줄, 이미 배송중 이후인 품목은 그대로 둔다.
        /// </summary>
        public void Cafe24StatusChange(Database _db, DataRow _dtRow, int _iType = 0)
        {
            // cafe24_key_c holds the order's shop_no (Cafe24OrderManageUC's order export)
            DataTable dt = _db.GetDataTable("SELECT IFNULL(a.cafe24_orderno_mast, '') AS cafe24_orderno_mast, IFNULL(a.cafe24_orderno_det, '') AS cafe24_orderno_det,"
                + " IFNULL(a.invoiceno_det_moto, '') AS invoiceno_det_moto, k.code AS c24_kcode"
                + " FROM sale_ord_d AS a INNER JOIN cafe24_key AS k ON k.shop_no = a.cafe24_key_c"
                + " WHERE a.midx = @midx AND a.seq = @seq ORDER BY k.code LIMIT 1",
                new DbParameter[] { _db.CreateDbParameter("@midx", Convert.ToInt32(_dtRow["midx"])), _db.CreateDbParameter("@seq", Convert.ToInt32(_dtRow["seq"])) }, true, false);
            // The join finds the site through the detail line's cafe24_key_c shop number. When
            // several sites share that number, ORDER BY k.code LIMIT 1 takes the lowest code. A
            // line with no matching site returns here.
            if (dt == null || dt.Rows.Count == 0)
                return;

            DataRow row = dt.Rows[0];
            string sOrderId = row["cafe24_orderno_mast"].ToString();
            string sItemCode = row["cafe24_orderno_det"].ToString();
            string sInvoiceNo = row["invoiceno_det_moto"].ToString();
            // Without both an order number and an item code the line is not treated as a Cafe24
            // order; type 1 also needs a waybill number before anything is sent.
            if (sOrderId == "" || sItemCode == "" || (_iType == 1 && sInvoiceNo == ""))
                return;

            // Empty dates make Cafe24OrderSearchDetail read this one order by its number; passing
            // the site code logs into that site, with no messages and no window.
            DataTable dtOrder = Cafe24OrderSearchDetail(_db, sOrderId, "", "", "", "", "", "", "", false, row["c24_kcode"].ToString(), "");
            if (dtOrder == null)
                return;
            // Quotes in the item code are doubled for DataTable.Select; anything other than
            // exactly one matching item stops the change.
            DataRow[] items = dtOrder.Select("order_item_code = '" + sItemCode.Replace("'", "''") + "'");
            if (items.Length != 1)
                return;

            string sStatus = items[0]["order_status"].ToString();
            // Items already in one of these three statuses are left as they are.
            if (sStatus == "N30" || sStatus == "N40" || sStatus == "N50")
                return;

            // the item's courier, else CJ대한통운 (0006), the courier J3's waybill screens mostly issue for
            string sCompany = items[0]["shipping_company_code"].ToString();
            string sErrMsg;
            // The item's existing shipping_code decides inside Cafe24OrderUpdate whether a new
            // shipment is created or the existing one is changed. Messages are off, so errors come
            // back only through sErrMsg.
            Cafe24OrderUpdate(out sErrMsg, _iType == 0 ? "standby" : "shipping", row["c24_kcode"].ToString(), sOrderId, sInvoiceNo, sItemCode,
                items[0]["shipping_code"].ToString(), sCompany == "" ? "0006" : sCompany, false);
            // Errors are written to the log rather than shown, so a batch of lines is not
            // interrupted by message boxes.
            if (sErrMsg != "")
                _db.MsgLogWrite("[Cafe24] " + sOrderId + "/" + sItemCode + ": " + sErrMsg);
        }

        /// <summary>
        /// 주문 목록 (한 행이 주문 하나; 품목은 items 열에 JToken[]로). _sDateType: order 주문일, modify 수정일.
        /// </summary>
        public DataTable Cafe24OrderSearchTotal(Database _db, string _sDateType, string _sStartDate, string _sEndDate, string _sOrderId, string _sOrderStatus,
            string _sOrderChannel, string _sSearchType, string _sSearchKeyword, string _sPayMethod, int _iOffset, int _iLimit, bool _bMsgYn, string _sCafe24Key, string _sShopNo)
        {
            // Logs in with this call's key; with _bMsgYn false, a failure is silent and null is
            // returned.
            if (!Login(_db, _sCafe24Key, _bMsgYn))
                return null;
            // An empty shop number falls back to the logged-in site's number.
            if (string.IsNullOrEmpty(_sShopNo))
                _sShopNo = Cafe24OauthInfo.ShopNo.ToString();

            // Paging is left to the caller: offset and limit go straight into the query.
            JArray orders = SearchOrders(OrderQuery(_sDateType, _sStartDate, _sEndDate, _sOrderId, _sOrderStatus, _sOrderChannel, _sSearchType, _sSearchKeyword,
                _sPayMethod, _sShopNo) + "&offset=" + _iOffset.ToString() + "&limit=" + _iLimit.ToString(), _bMsgYn);
            if (orders == null)
                return null;

            DataTable dt = GetCafe24OrderTotalSerchEmptyTable();
            foreach (JToken order in orders)
            {
                DataRow dr = dt.NewRow();
                FillOrder(dr, order);
                // items keeps the raw item tokens in an object column for screens that list an
                // order's items; a missing items list gives an empty array.
                JToken[] items = (order["items"] as JArray)?.ToArray() ?? new JToken[0];
                dr["items"] = items;
                // quantity is the sum over all items, so items of 2 and 3 give 5, while the item
                // columns below come from the first item only.
                dr["quantity"] = items.Sum(i => D(i, "quantity"));
                if (items.Length > 0)
                {
                    foreach (string col in new[] { "order_item_code", "order_status", "status_text", "product_name", "ordered_date", "shipped_date" })
                        dr[col] = S(items[0], col);
                    // The first item's tracking_no fills delivery_invoice.
                    dr["delivery_invoice"] = S(items[0], "tracking_no");
                }
                JArray addInfo = order["additional_order_info_list"] as JArray;
                // Only the first two additional info values are kept, in addfield1 and addfield2.
                if (addInfo != null)
                    for (int i = 0; i < addInfo.Count && i < 2; i++)
                        dr["addfield" + (i + 1).ToString()] = S(addInfo[i], "value");
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// 주문 상세 (한 행이 주문 품목 하나, 주문의 금액·주문자·수령자와 함께). _sOrderNo: 카페24 주문번호.
        /// </summary>
        public DataTable Cafe24OrderSearchDetail(Database _db, string _sOrderNo, string _sOrderId, string _sStartDate, string _sEndDate, string _sOrderStatus,
            string _sOrderChannel, string _sSearchWhere, string _sSearchKeyword, bool _bMsgYn, string _sCafe24Key, string _sShopNo)
        {
            if (!Login(_db, _sCafe24Key, _bMsgYn))
                return null;
            if (string.IsNullOrEmpty(_sShopNo))
                _sShopNo = Cafe24OauthInfo.ShopNo.ToString();

            // an order without a period is read by its number (the list needs a period)
            string sOrderId = _sOrderNo != "" ? _sOrderNo : _sOrderId;
            JArray orders;
            // An order number without a full period is read directly. That single-order read
            // ignores the status, channel and keyword filters. The period search always uses order
            // dates and asks for up to 1000 orders in one call, without an offset.
            if (sOrderId != "" && (_sStartDate == "" || _sEndDate == ""))
            {
                string sErrMsg;
                JObject jResult = CallApi("GET", "orders/" + Uri.EscapeDataString(sOrderId) + "?" + Query("shop_no", _sShopNo)
                    + "&embed=items,receivers,buyer", null, out sErrMsg);
                if (jResult == null && _bMsgYn)
                    MsgBox.ShowExclamation(sErrMsg, CAPTION);
                // The single order is wrapped in a one-element array so both paths feed the same
                // loop. An answer without order gives no rows, and a failed call gives null.
                orders = jResult == null ? null : jResult["order"] != null ? new JArray(jResult["order"]) : new JArray();
            }
            else
                orders = SearchOrders(OrderQuery("order", _sStartDate, _sEndDate, sOrderId, _sOrderStatus, _sOrderChannel,
                    _sSearchWhere, _sSearchKeyword, "", _sShopNo) + "&limit=1000", _bMsgYn);
            if (orders == null)
                return null;

            DataTable dt = GetCafe24OrderDetailSerchEmptyTable();
            foreach (JToken order in orders)
            {
                // Each item becomes its own row with the order's common columns repeated, so an
                // order with three items gives three rows and an order with no items gives none.
                foreach (JToken item in (order["items"] as JArray) ?? new JArray())
                {
                    DataRow dr = dt.NewRow();
                    FillOrder(dr, order);
                    foreach (string col in new[] { "order_item_code", "order_status", "status_text", "product_no", "product_code", "custom_product_code",
                        "custom_variant_code", "product_name", "option_id", "option_value", "option_type", "product_tax_type", "tracking_no", "shipping_code",
                        "shipping_company_code", "shipping_company_name", "shipping_fee_type", "shipping_fee_type_text", "shipping_payment_option",
                        "ordered_date", "shipped_date", "delivered_date", "cancel_date" })
                        dr[col] = S(item, col);
                    // In this table FillOrder takes its tax_amount branch, so
                    // coupon_discount_price and market_discount_amount hold the item's own amounts
                    // only.
                    foreach (string col in new[] { "quantity", "product_price", "option_price", "additional_discount_price", "coupon_discount_price",
                        "app_item_discount_amount", "market_discount_amount" })
                        dr[col] = D(item, col);
                    // The item's shop_no wins when present; otherwise the order's is used.
                    dr["shop_no"] = S(item, "shop_no") != "" ? S(item, "shop_no") : S(order, "shop_no");
                    // Negative coupon discounts are floored at zero: -500 becomes 0, while 1200
                    // stays 1200.
                    dr["coupon_discount_total"] = Math.Max(0, D(item, "coupon_discount_price"));
                    dt.Rows.Add(dr);
                }
            }
            return dt;
        }

        /// <summary>
        /// 배송 처리: _sType은 배송 상태 (standby, shipping, shipped) 또는 delete (송장번호 삭제).
        /// 배송번호(_sShippingCode)가 없으면 품목으로 배송을 새로 만들고, 있으면 그 배송을 바꾼다.
        /// </summary>
        public bool Cafe24OrderUpdate(out string sErrMsg, string _sType, string _sCafe24Key, string _sOrderId, string _sTrackingNo, string _sOrderItemCode,
            string _sShippingCode, string _sShippingCompanyCode, bool _bMsgYn = true)
        {
            sErrMsg = string.Empty;
            // Logs in through GVar.Db, not through a database passed by the caller.
            if (!Login(GVar.Db, _sCafe24Key, _bMsgYn))
            {
                sErrMsg = "카페24 로그인에 실패하였습니다.";
                return false;
            }

            // Shipments live under their order; the order id is URL-escaped into the path.
            string sPath = "orders/" + Uri.EscapeDataString(_sOrderId) + "/shipments";
            JObject jResult;
            if (_sType == "delete")
            {
                // Deleting needs an existing shipment number; without one the call fails before
                // any request is sent.
                if (_sShippingCode == "")
                {
                    sErrMsg = "삭제할 배송번호가 없습니다.";
                    return false;
                }
                jResult = CallApi("DELETE", sPath + "/" + Uri.EscapeDataString(_sShippingCode) + "?shop_no=" + Cafe24OauthInfo.ShopNo.ToString(), null, out sErrMsg);
            }
            else
            {
                // Every type other than delete sends the same request body, carrying the status,
                // the waybill number and the courier code.
                JObject request = new JObject { ["status"] = _sType, ["tracking_no"] = _sTrackingNo, ["shipping_company_code"] = _sShippingCompanyCode };
                // With no shipment number yet, POST creates a shipment for this one order item;
                // otherwise PUT changes the named shipment.
                if (_sShippingCode == "")
                {
                    request["order_item_code"] = new JArray(_sOrderItemCode);
                    jResult = CallApi("POST", sPath, new JObject { ["shop_no"] = Cafe24OauthInfo.ShopNo, ["request"] = request }, out sErrMsg);
                }
                else
                    jResult = CallApi("PUT", sPath + "/" + Uri.EscapeDataString(_sShippingCode), new JObject { ["shop_no"] = Cafe24OauthInfo.ShopNo, ["request"] = request }, out sErrMsg);
            }

            // On failure, sErrMsg already holds CallApi's reason; it is shown only when asked.
            if (jResult == null && _bMsgYn)
                MsgBox.ShowExclamation(sErrMsg, CAPTION);
            return jResult != null;
        }

        /// <summary>
        /// 입금 처리 (_iType 8: 입금확인, 9: 입금전으로 되돌림), 로그인한 사이트에서.
        /// </summary>
        public bool Cafe24OrderUpdatePayments(out string sErrMsg, int _iType, string _sShopNo, string _sOrderId, bool _bMsgYn)
        {
            // Any _iType other than 8 sends unpaid.
            JObject request = new JObject { ["order_id"] = _sOrderId, ["status"] = _iType == 8 ? "paid" : "unpaid" };
            // There is no Login here: the call uses the token and site loaded by an earlier call,
            // while the shop number comes from the argument. requests is an array holding this one
            // order.
            JObject jResult = CallApi("PUT", "payments", new JObject { ["shop_no"] = GMod.ConvertToInt(_sShopNo), ["requests"] = new JArray(request) }, out sErrMsg);
            if (jResult == null && _bMsgYn)
                MsgBox.ShowExclamation(sErrMsg, CAPTION);
            return jResult != null;
        }

        private JArray SearchOrders(string _sQuery, bool _bMsgYn)
        {
            string sErrMsg;
            // Uses the same embeds as the single-order read, so FillOrder finds buyer, receivers
            // and items on either path.
            JObject jResult = CallApi("GET", "orders?" + _sQuery + "&embed=items,receivers,buyer", null, out sErrMsg);
            if (jResult == null)
            {
                if (_bMsgYn)
                    MsgBox.ShowExclamation(sErrMsg, CAPTION);
                return null;
            }
            // A missing orders list reads as no hits, so null is kept for failures only.
            return (jResult["orders"] as JArray) ?? new JArray();
        }

        private static string OrderQuery(string _sDateType, string _sStartDate, string _sEndDate, string _sOrderId, string _sOrderStatus, string _sOrderChannel,
            string _sSearchType, string _sSearchKeyword, string _sPayMethod, string _sShopNo)
        {
            // the screens' search types (cafe24_code 3) as the API's parameters
            Dictionary<string, string> searchParam = new Dictionary<string, string> {
                { "orderCellPhone", "buyer_cellphone" }, { "orderPhone", "buyer_phone" }, { "receiverCellPhone", "receiver_cellphone" }, { "receiverPhone", "receiver_phone" } };
            // Search types not in the map are sent unchanged as parameter names; an empty type
            // drops the keyword, because Query leaves out empty values.
            string sSearch = _sSearchType ?? "";
            if (searchParam.ContainsKey(sSearch))
                sSearch = searchParam[sSearch];

            // modify selects updated_date and anything else selects order_date. For example,
            // search type orderPhone with keyword 1234 adds buyer_phone=1234, and empty filters
            // add nothing.
            return Query("shop_no", _sShopNo, "date_type", _sDateType == "modify" ? "updated_date" : "order_date",
                "start_date", _sStartDate, "end_date", _sEndDate, "order_id", _sOrderId, "order_status", _sOrderStatus, "order_place_id", _sOrderChannel,
                "payment_method", _sPayMethod, sSearch, sSearch == "" ? "" : _sSearchKeyword);
        }

        /// <summary>주문 한 건의 공통 열 (주문자, 수령자, 결제, 금액).</summary>
        private static void FillOrder(DataRow _dr, JToken _order)
        {
            JToken buyer = _order["buyer"];
            // Only the first receiver is used; a missing list leaves receiver null, and S then
            // gives empty text for every receiver field.
            JToken receiver = (_order["receivers"] as JArray)?.FirstOrDefault();
            // Amounts come from actual_order_amount when the order has it, else from the order's
            // own fields.
            JToken amount = _order["actual_order_amount"] ?? _order;

            foreach (string col in new[] { "order_id", "billing_name", "member_id", "member_email", "order_place_name" })
                _dr[col] = S(_order, col);
            _dr["shop_no"] = S(_order, "shop_no");
            // Dates that do not parse are stored as DBNull, which the object-typed date columns
            // accept.
            _dr["order_date"] = (object)Date(S(_order, "order_date")) ?? DBNull.Value;
            _dr["payment_date"] = (object)Date(S(_order, "payment_date")) ?? DBNull.Value;
            JArray payNames = _order["payment_method_name"] as JArray;
            // An array of method names is joined with commas; a single plain value is used as it
            // is.
            _dr["payment_method_name"] = payNames != null ? string.Join(",", payNames.Select(p => p.ToString())) : S(_order, "payment_method_name");
            // The receiver's wished delivery date wins over the order's.
            _dr["wished_delivery_date"] = S(receiver, "wished_delivery_date") != "" ? S(receiver, "wished_delivery_date") : S(_order, "wished_delivery_date");

            _dr["orderName"] = S(buyer, "name");
            _dr["orderPhone"] = S(buyer, "phone");
            _dr["orderCellphone"] = S(buyer, "cellphone");
            _dr["receiverName"] = S(receiver, "name");
            _dr["receiverPhone"] = S(receiver, "phone");
            _dr["receiverCellPhone"] = S(receiver, "cellphone");
            _dr["receiverZipcode"] = S(receiver, "zipcode");
            _dr["receiverAddress"] = S(receiver, "address1");
            _dr["receiverAddressSub"] = S(receiver, "address2");
            _dr["shipping_message"] = S(receiver, "shipping_message");

            foreach (string col in new[] { "order_price_amount", "shipping_fee", "points_spent_amount", "credits_spent_amount", "coupon_shipping_fee_amount",
                "membership_discount_amount", "shipping_fee_discount_amount", "app_discount_amount", "point_incentive_amount", "total_amount_due", "payment_amount" })
                _dr[col] = D(amount, col);
            // The detail table is told apart by its tax_amount column; the list table has no such
            // column and takes the coupon and market discounts instead.
            if (_dr.Table.Columns.Contains("tax_amount"))
            {
                _dr["tax_amount"] = D(amount, "tax");
                _dr["total_market_discount_amount"] = D(amount, "market_other_discount_amount");
            }
            else
            {
                _dr["coupon_discount_price"] = D(amount, "coupon_discount_price");
                _dr["market_discount_amount"] = D(amount, "market_other_discount_amount");
            }
            _dr["naver_point"] = D(_order, "naver_point");
        }

        #endregion

        #region 상품

        /// <summary>
        /// 상품(_sPcode, 세트면 _iParentPcode)에 매핑된 카페24 품목(cafe24_prod)의 재고 수량을 바꾼다.
        /// 보낼 수량은 _dQty(음수는 0) + _dAbleQty; _bSellingYn이면 품목의 판매 여부도 수량을 따른다.
        /// </summary>
        public bool Cafe24ProdUpdate(Database _db, string _sCafe24Key, string _sPcode, double _dQty, bool _bMsgYn = false, double? _dAbleQty = null, int _iParentPcode = -1, bool _bSellingYn = false)
        {
            // Background stock pushes pass _bMsgYn false, so a lapsed login fails quietly without
            // a window.
            if (!Login(_db, _sCafe24Key, _bMsgYn))
                return false;

            // A set component is looked up under its parent product's code when _iParentPcode is
            // positive.
            int iPcode = _iParentPcode > 0 ? _iParentPcode : GMod.ConvertToInt(_sPcode);
            DataTable dtLink = _db.GetDataTable("SELECT product_no, option_code FROM cafe24_prod WHERE c24_kcode = @c24_kcode AND pcode = @pcode",
                new DbParameter[] { _db.CreateDbParameter("@c24_kcode", Cafe24OauthInfo.Code), _db.CreateDbParameter("@pcode", iPcode) }, true, false);
            // No mapping for this site and product counts as a failure, without a message.
            if (dtLink == null || dtLink.Rows.Count == 0)
                return false;

            // Negative stock counts as zero before the available quantity is added, and the total
            // is rounded down: -3 with 5 available sends 5, and 7.6 with none available sends 7.
            double dQty = Math.Max(0, _dQty) + (_dAbleQty ?? 0);
            JObject request = new JObject { ["quantity"] = (long)Math.Floor(dQty) };
            // selling follows the total before rounding: above zero gives T, otherwise F.
            if (_bSellingYn)
                request["selling"] = dQty > 0 ? "T" : "F";

            string sErrMsg = string.Empty;
            bool bOk = true;
            foreach (DataRow r in dtLink.Rows)
            {
                string sProductNo = r["product_no"].ToString();
                // An empty option_code selects every variant of the product. A lookup error, or no
                // matching variant, marks the whole update as failed, but the other mappings are
                // still tried.
                List<string> variants = VariantCodes(sProductNo, r["option_code"].ToString(), out sErrMsg);
                if (variants == null || variants.Count == 0)
                {
                    bOk = false;
                    continue;
                }
                // Each variant is updated by its own call, and any single failure makes the result
                // false.
                foreach (string sVariant in variants)
                    bOk &= CallApi("PUT", "products/" + sProductNo + "/variants/" + sVariant,
                        new JObject { ["shop_no"] = Cafe24OauthInfo.ShopNo, ["request"] = request }, out sErrMsg) != null;
            }
            if (!bOk && _bMsgYn)
                MsgBox.ShowExclamation("카페24 재고를 바꾸지 못하였습니다.\n" + sErrMsg, CAPTION);
            return bOk;
        }

        /// <summary>
        /// 진열(_iType 6: display)/판매(5: selling) 상태를 _sState(T/F)로 바꾼다. _bOptionYn이면 행의 품목(option_code)만.
        /// </summary>
        public bool Cafe24StateUpdate(Database _db, DataRow _dtRow, string _sCafe24Key, int _iType, string _sState, out string sErrMsg, bool _bMsgYn = true, bool _bOptionYn = false)
        {
            sErrMsg = string.Empty;
            if (!Login(_db, _sCafe24Key, _bMsgYn))
            {
                sErrMsg = "카페24 로그인에 실패하였습니다.";
                return false;
            }

            string sProductNo = _dtRow["product_no"].ToString();
            // _iType 6 sets display and any other value sets selling; the same body goes either to
            // the product or to each matching variant.
            JObject body = new JObject { ["shop_no"] = Cafe24OauthInfo.ShopNo, ["request"] = new JObject { [_iType == 6 ? "display" : "selling"] = _sState } };
            bool bOk;
            // The variant path is taken only when asked and when the row has an option code;
            // otherwise the whole product is changed.
            if (_bOptionYn && _dtRow["option_code"].ToString() != "")
            {
                List<string> variants = VariantCodes(sProductNo, _dtRow["option_code"].ToString(), out sErrMsg);
                bOk = variants != null && variants.Count > 0;
                // When no variant matches and the lookup itself did not fail, a message naming the
                // option code is supplied.
                if (bOk)
                    foreach (string sVariant in variants)
                        bOk &= CallApi("PUT", "products/" + sProductNo + "/variants/" + sVariant, body, out sErrMsg) != null;
                else if (sErrMsg == "")
                    sErrMsg = "카페24 옵션코드 [" + _dtRow["option_code"].ToString() + "] 가 없습니다.";
            }
            else
                bOk = CallApi("PUT", "products/" + sProductNo, body, out sErrMsg) != null;

            if (!bOk && _bMsgYn)
                MsgBox.ShowExclamation(sErrMsg, CAPTION);
            return bOk;
        }

        /// <summary>
        /// 조건에 맞는 상품 수를 쪽(100건) 수로, 로그인한 사이트에서.
        /// </summary>
        public int Cafe24ProdSearchTotal_PageCnt(Database _db, string _sProductName, string _sProductCode, string _sCustomProductCode, string _sState, string _sDateType,
            string _sFromDate, string _sToDate, bool _bMsgYn, int _iNum)
        {
            string sErrMsg;
            // There is no Login here: the count is taken on the site loaded by an earlier call.
            JObject jResult = CallApi("GET", "products/count?" + ProdQuery(_sProductName, _sProductCode, _sCustomProductCode, _sState, _sDateType, _sFromDate, _sToDate), null, out sErrMsg);
            if (jResult == null)
            {
                if (_bMsgYn)
                    MsgBox.ShowExclamation(sErrMsg, CAPTION);
                return 0;
            }
            // Pages are the count divided by PROD_PAGE_SIZE and rounded up: 250 products give 3
            // pages, and none gives 0.
            return (int)Math.Ceiling(D(jResult, "count") / PROD_PAGE_SIZE);
        }

        /// <summary>상품 목록 한 쪽 (한 행이 상품 하나).</summary>
        public DataTable Cafe24ProdSearchTotal(Database _db, string _sProductName, string _sProductCode, string _sCustomProductCode, string _sState, string _sDateType,
            string _sFromDate, string _sToDate, bool _bMsgYn, int _iOffset, string _sCafe24Key)
        {
            if (!Login(_db, _sCafe24Key, _bMsgYn))
                return null;
            JArray products = SearchProducts(_sProductName, _sProductCode, _sCustomProductCode, _sState, _sDateType, _sFromDate, _sToDate, _iOffset, _bMsgYn);
            if (products == null)
                return null;

            DataTable dt = GetCafe24ProdTotalSerchEmptyTable();
            foreach (JToken product in products)
            {
                DataRow dr = dt.NewRow();
                FillProduct(dr, product);
                foreach (string col in new[] { "internal_product_name", "model_name", "price_excluding_tax", "has_option", "product_condition", "origin_classification" })
                    dr[col] = S(product, col);
                JArray variants = product["variants"] as JArray;
                // optioncnt is the number of variants only for products with options; other
                // products get 0.
                dr["optioncnt"] = S(product, "has_option") == "T" && variants != null ? variants.Count : 0;
                // Option names come from the first variant's options, at most five of them, into
                // option_name1 to option_name5.
                JArray names = variants?.FirstOrDefault()?["options"] as JArray;
                for (int i = 0; names != null && i < names.Count && i < 5; i++)
                    dr["option_name" + (i + 1).ToString()] = S(names[i], "name");
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>상품 목록 한 쪽을 품목(옵션)마다 한 행으로 (매핑상품등록).</summary>
        public DataTable Cafe24ProdSearchMutil(Database _db, string _sProductName, string _sProductCode, string _sCustomProductCode, string _sState, string _sDateType,
            string _sFromDate, string _sToDate, bool _bMsgYn, int _iOffset, string _sCafe24Key)
        {
            if (!Login(_db, _sCafe24Key, _bMsgYn))
                return null;
            JArray products = SearchProducts(_sProductName, _sProductCode, _sCustomProductCode, _sState, _sDateType, _sFromDate, _sToDate, _iOffset, _bMsgYn);
            // The per-variant table has no display or selling text columns and no icon table is
            // passed, so FillProduct and VariantRows skip those fields.
            return products == null ? null : VariantRows(GetCafe24ProdTotalSerchEmptyTable_Mutil(), products, null);
        }

        /// <summary>상품 목록 한 쪽을 품목마다 한 행으로, 진열·판매 상태와 아이콘(_dtIcon의 code 열마다 T)과 함께, 로그인한 사이트에서.</summary>
        public DataTable Cafe24ProdSearchSellState(Database _db, string _sProductName, string _sProductCode, string _sCustomProductCode, string _sState, string _sDateType,
            string _sFromDate, string _sToDate, bool _bMsgYn, int _iOffset, DataTable _dtIcon)
        {
            // There is no Login here: the search runs on the site loaded by an earlier call.
            JArray products = SearchProducts(_sProductName, _sProductCode, _sCustomProductCode, _sState, _sDateType, _sFromDate, _sToDate, _iOffset, _bMsgYn);
            return products == null ? null : VariantRows(GetCafe24ProdTotalSerchEmptyTable_SellState(_dtIcon), products, _dtIcon);
        }

        /// <summary>
        /// 상품(_sPcode)을 자체상품코드(_sCafe24Code)의 카페24 상품에 자동 매핑(cafe24_prod, autoyn 0)한다. 옵션 상품은
        /// 자체품목코드가 관리코드(_sCustomProductCode)인 품목에. 매핑할 상품이 없으면 빈 메시지로 false.
        /// </summary>
        public bool ProdSyncCheckYn(Database _db, string _sCafe24Key, string _sPcode, string _sCustomProductCode, string _sCafe24Code, out string sErrMsg, bool _bMsgYn)
        {
            sErrMsg = string.Empty;
            // An empty code returns false with an empty message, so callers can tell "nothing to
            // map" apart from a failed call.
            if (_sCafe24Code == "")
                return false;
            if (!Login(_db, _sCafe24Key, _bMsgYn))
            {
                sErrMsg = "카페24 로그인에 실패하였습니다.";
                return false;
            }
            // Products are found by their custom product code, with variants embedded so option
            // products can be matched below.
            JObject jResult = CallApi("GET", "products?" + Query("shop_no", Cafe24OauthInfo.ShopNo.ToString(), "custom_product_code", _sCafe24Code) + "&embed=variants", null, out sErrMsg);
            if (jResult == null)
                return false;

            List<object[]> links = new List<object[]>();
            foreach (JToken product in (jResult["products"] as JArray) ?? new JArray())
            {
                // A product without options maps as a whole: empty option code and name, and zero
                // additional amount.
                if (S(product, "has_option") != "T")
                {
                    links.Add(new object[] { product, "", "", 0d });
                    continue;
                }
                // For option products, only variants whose custom variant code equals
                // _sCustomProductCode are linked; an empty code links none of them.
                foreach (JToken variant in (product["variants"] as JArray) ?? new JArray())
                    if (_sCustomProductCode != "" && S(variant, "custom_variant_code") == _sCustomProductCode)
                        links.Add(new object[] { product, _sCustomProductCode, OptionText(variant), D(variant, "additional_amount") });
            }
            if (links.Count == 0)
                return false;

            // Automatic mappings (autoyn 0) for this site and product are removed first, so each
            // run replaces them; rows with another autoyn value are not deleted.
            DbParameter[] key = { _db.CreateDbParameter("@c24_kcode", Cafe24OauthInfo.Code), _db.CreateDbParameter("@pcode", GMod.ConvertToInt(_sPcode)) };
            _db.ExecuteNonQuery("DELETE FROM cafe24_prod WHERE c24_kcode = @c24_kcode AND pcode = @pcode AND autoyn = 0", key);
            foreach (object[] link in links)
            {
                JToken product = (JToken)link[0];
                // If an insert hits an existing row's unique key, the ON DUPLICATE KEY clause
                // updates that row's names and sets it to autoyn 0 instead of failing.
                _db.ExecuteNonQuery("INSERT INTO cafe24_prod (c24_kcode, pcode, product_no, product_code, product_name, option_code, option_name, retail_price, price,"
                    + " supply_price, additional_amount, tax_type, autoyn, data_created, data_creator, data_updater)"
                    + " VALUES (@c24_kcode, @pcode, @product_no, @product_code, @product_name, @option_code, @option_name, @retail_price, @price,"
                    + " @supply_price, @additional_amount, @tax_type, 0, NOW(), @user, @user)"
                    + " ON DUPLICATE KEY UPDATE product_name = VALUES(product_name), option_name = VALUES(option_name), autoyn = 0, data_updater = VALUES(data_updater)",
                    new DbParameter[] {
                        _db.CreateDbParameter("@c24_kcode", Cafe24OauthInfo.Code), _db.CreateDbParameter("@pcode", GMod.ConvertToInt(_sPcode)),
                        _db.CreateDbParameter("@product_no", S(product, "product_no")), _db.CreateDbParameter("@product_code", S(product, "product_code")),
                        _db.CreateDbParameter("@product_name", S(product, "product_name")), _db.CreateDbParameter("@option_code", link[1]),
                        _db.CreateDbParameter("@option_name", link[2]), _db.CreateDbParameter("@retail_price", D(product, "retail_price")),
                        _db.CreateDbParameter("@price", D(product, "price")), _db.CreateDbParameter("@supply_price", D(product, "supply_price")),
                        _db.CreateDbParameter("@additional_amount", link[3]), _db.CreateDbParameter("@tax_type", S(product, "tax_type")),
                        _db.CreateDbParameter("@user", GVar.LoginUser.UserCode) });
            }
            return true;
        }

        /// <summary>
        /// 카페24 상품명·옵션명을 상품(_sPcode)에 매핑 (cafe24_prod_sync): 있으면 바꾸고 없으면 추가.
        /// </summary>
        public bool ProdSyncCheckYn_SYNC(Database _db, string _sPcode, string _sProdName, string _sOptionName, out string sMsg, bool _bMsgYn)
        {
            sMsg = string.Empty;
            int iPcode;
            // A product code that is not a whole number fails before any write.
            if (!int.TryParse(_sPcode, out iPcode))
            {
                sMsg = "상품코드 [" + _sPcode + "] 가 올바르지 않습니다.";
                if (_bMsgYn) MsgBox.ShowExclamation(sMsg, CAPTION);
                return false;
            }

            // The update runs first and points an existing mapping for this product and option
            // name pair at iPcode; only when no row changed is a new row inserted.
            if (_db.ExecuteNonQuery("UPDATE cafe24_prod_sync SET pcode = @pcode WHERE prodname = @prodname AND optionname = @optionname", SyncParams(_db, iPcode, _sProdName, _sOptionName)) > 0)
                return true;
            if (_db.ExecuteNonQuery("INSERT INTO cafe24_prod_sync (pcode, prodname, optionname) VALUES (@pcode, @prodname, @optionname)", SyncParams(_db, iPcode, _sProdName, _sOptionName)) > 0)
                return true;

            sMsg = "매핑을 저장하지 못했습니다.";
            if (_bMsgYn) MsgBox.ShowExclamation(sMsg, CAPTION);
            return false;
        }

        /// <summary>
        /// 상품명·옵션명 매핑 삭제.
        /// </summary>
        public void ProdSyncDel(Database _db, string _sPcode, string _sProdName, string _sOptionName)
        {
            int iPcode;
            // A code that does not parse leaves iPcode at 0, so the delete then matches only rows
            // stored with pcode 0.
            int.TryParse(_sPcode, out iPcode);
            _db.ExecuteNonQuery("DELETE FROM cafe24_prod_sync WHERE pcode = @pcode AND prodname = @prodname AND optionname = @optionname", SyncParams(_db, iPcode, _sProdName, _sOptionName));
        }

        /// <summary>
        /// Built fresh for each statement so every command gets its own parameter objects; null
        /// names become empty text.
        /// </summary>
        private static DbParameter[] SyncParams(Database _db, int _iPcode, string _sProdName, string _sOptionName)
        {
            return new DbParameter[] { _db.CreateDbParameter("@pcode", _iPcode), _db.CreateDbParameter("@prodname", _sProdName ?? ""), _db.CreateDbParameter("@optionname", _sOptionName ?? "") };
        }

        private JArray SearchProducts(string _sProductName, string _sProductCode, string _sCustomProductCode, string _sState, string _sDateType,
            string _sFromDate, string _sToDate, int _iOffset, bool _bMsgYn)
        {
            string sErrMsg;
            // The offset comes from the caller and the page size is fixed, so offset 200 returns
            // products 201 to 300; variants are embedded for the per-variant tables.
            JObject jResult = CallApi("GET", "products?" + ProdQuery(_sProductName, _sProductCode, _sCustomProductCode, _sState, _sDateType, _sFromDate, _sToDate)
                + "&offset=" + _iOffset.ToString() + "&limit=" + PROD_PAGE_SIZE.ToString() + "&embed=variants", null, out sErrMsg);
            if (jResult == null)
            {
                if (_bMsgYn)
                    MsgBox.ShowExclamation(sErrMsg, CAPTION);
                return null;
            }
            return (jResult["products"] as JArray) ?? new JArray();
        }

        /// <summary>상품 조회 조건 (_sState: 판매 T/F, _sDateType: regDt 등록일, modDt 수정일).</summary>
        private string ProdQuery(string _sProductName, string _sProductCode, string _sCustomProductCode, string _sState, string _sDateType, string _sFromDate, string _sToDate)
        {
            // regDt maps to created_start_date and created_end_date, and modDt to the updated_
            // pair. Any other date type produces names whose values are blanked, and Query drops
            // them.
            string sDate = _sDateType == "regDt" ? "created" : _sDateType == "modDt" ? "updated" : "";
            return Query("shop_no", Cafe24OauthInfo.ShopNo.ToString(), "product_name", _sProductName, "product_code", _sProductCode,
                "custom_product_code", _sCustomProductCode, "selling", _sState,
                sDate + "_start_date", sDate == "" ? "" : _sFromDate, sDate + "_end_date", sDate == "" ? "" : _sToDate);
        }

        private static void FillProduct(DataRow _dr, JToken _product)
        {
            // product_no is read as a number and cast to int for the int column; a missing value
            // gives 0.
            _dr["product_no"] = (int)D(_product, "product_no");
            foreach (string col in new[] { "product_code", "custom_product_code", "product_name" })
                _dr[col] = S(_product, col);
            foreach (string col in new[] { "price", "retail_price", "supply_price" })
                _dr[col] = D(_product, col);
            // Display and selling text are filled only in tables that have those columns.
            if (_dr.Table.Columns.Contains("display_text"))
                _dr["display_text"] = S(_product, "display") == "T" ? "진열함" : "진열안함";
            if (_dr.Table.Columns.Contains("selling_text"))
                _dr["selling_text"] = S(_product, "selling") == "T" ? "판매함" : "판매안함";
        }

        /// <summary>상품마다 품목 행 (옵션 없는 상품은 옵션코드 없이 한 행); _dtIcon이 있으면 진열·판매 상태와 아이콘도.</summary>
        private static DataTable VariantRows(DataTable _dt, JArray _products, DataTable _dtIcon)
        {
            foreach (JToken product in _products)
            {
                JArray variants = (product["variants"] as JArray) ?? new JArray();
                bool bOption = S(product, "has_option") == "T";
                // A product without options gives one row from its first variant. If it has no
                // variants, the row comes from a null token, and S then returns empty text for its
                // fields.
                foreach (JToken variant in bOption ? variants.ToArray() : new JToken[] { variants.FirstOrDefault() })
                {
                    DataRow dr = _dt.NewRow();
                    FillProduct(dr, product);
                    dr["custom_variant_code"] = S(variant, "custom_variant_code");
                    // For option products, option_code is the custom variant code when one is set,
                    // else the variant code; these are the same two codes VariantCodes accepts
                    // later.
                    dr["option_code"] = !bOption ? "" : S(variant, "custom_variant_code") != "" ? S(variant, "custom_variant_code") : S(variant, "variant_code");
                    dr["option_name"] = bOption ? OptionText(variant) : "";
                    dr["option_selling"] = S(variant, "selling");
                    dr["additional_amount"] = D(variant, "additional_amount");
                    dr["tax_type"] = S(product, "tax_type");
                    dr["shop_no"] = S(product, "shop_no");
                    if (_dtIcon != null)
                    {
                        dr["display"] = S(product, "display");
                        dr["selling"] = S(product, "selling");
                        foreach (JToken icon in (product["icon"] as JArray) ?? new JArray())
                        {
                            // Icons may come as objects with a code or as plain values; only codes
                            // that have a column in the table are marked T.
                            string sCode = icon.Type == JTokenType.Object ? S(icon, "code") : icon.ToString();
                            if (_dt.Columns.Contains(sCode))
                                dr[sCode] = "T";
                        }
                    }
                    _dt.Rows.Add(dr);
                }
            }
            return _dt;
        }

        /// <summary>품목의 옵션을 주문 품목의 option_value처럼 (색상=빨강, 사이즈=L).</summary>
        private static string OptionText(JToken _variant)
        {
            JArray options = _variant?["options"] as JArray;
            // Returns empty text for a null variant or for one without options.
            return options == null ? "" : string.Join(", ", options.Select(o => S(o, "name") + "=" + S(o, "value")));
        }

        /// <summary>상품의 품목 코드들 중 매핑의 옵션코드(품목 코드나 자체품목코드; 비면 모두)에 맞는 것.</summary>
        private List<string> VariantCodes(string _sProductNo, string _sOptionCode, out string _sErrMsg)
        {
            JObject jResult = CallApi("GET", "products/" + _sProductNo + "/variants?shop_no=" + Cafe24OauthInfo.ShopNo.ToString(), null, out _sErrMsg);
            if (jResult == null)
                return null;
            // The variant's own variant_code is returned even when the match was on the custom
            // code, because the variant PUT path needs it. No match gives an empty list, and a
            // failed call gives null.
            return ((jResult["variants"] as JArray) ?? new JArray())
                .Where(v => _sOptionCode == "" || S(v, "variant_code") == _sOptionCode || S(v, "custom_variant_code") == _sOptionCode)
                .Select(v => S(v, "variant_code")).ToList();
        }

        #endregion

        #region 아이콘

        /// <summary>상점의 아이콘 (code, path), 로그인한 사이트에서.</summary>
        public DataTable Cafe24IConList(Database _db)
        {
            string sErrMsg;
            JObject jResult = CallApi("GET", "icons?shop_no=" + Cafe24OauthInfo.ShopNo.ToString(), null, out sErrMsg);
            if (jResult == null)
            {
                // Errors are logged rather than shown; null tells the caller the list could not be
                // read.
                _db.MsgLogWrite("[Cafe24] icons: " + sErrMsg);
                return null;
            }
            DataTable dt = NewTable("code", "path");
            foreach (JToken icon in (jResult["icons"] as JArray) ?? new JArray())
                dt.Rows.Add(S(icon, "code"), S(icon, "path"));
            return dt;
        }

        /// <summary>상품에 아이콘을 붙인다; _sCodes: 아이콘마다 {"code": ...}를 쉼표로 이은 글.</summary>
        public bool Cafe24IConSave(Database _db, string _sShopNo, string _sProductNo, string _sCodes)
        {
            string sErrMsg;
            // The codes are wrapped in brackets and parsed as one JSON array, so _sCodes must be
            // valid JSON objects separated by commas; two codes give a two-element image_list.
            // Text that is not valid JSON makes JArray.Parse throw.
            JObject body = new JObject { ["shop_no"] = GMod.ConvertToInt(_sShopNo), ["request"] = new JObject { ["image_list"] = JArray.Parse("[" + _sCodes + "]") } };
            if (CallApi("POST", "products/" + _sProductNo + "/icons", body, out sErrMsg) != null)
                return true;
            _db.MsgLogWrite("[Cafe24] icon save " + _sProductNo + ": " + sErrMsg);
            return false;
        }

        public bool Cafe24IConDelete(Database _db, string _sShopNo, string _sProductNo, string _sCode)
        {
            string sErrMsg;
            // The icon code is escaped into the path, while the shop number is passed as given.
            if (CallApi("DELETE", "products/" + _sProductNo + "/icons/" + Uri.EscapeDataString(_sCode) + "?shop_no=" + _sShopNo, null, out sErrMsg) != null)
                return true;
            _db.MsgLogWrite("[Cafe24] icon delete " + _sProductNo + "/" + _sCode + ": " + sErrMsg);
            return false;
        }

        #endregion

        #region 빈 테이블

        public DataTable GetSLErrEmptyTable()
        {
            return NewTable("midx", "msg");
        }

        public DataTable GetCafe24ProdTotalSerchEmptyTable()
        {
            DataTable dt = NewTable("product_code", "custom_product_code", "product_name", "internal_product_name", "model_name", "price_excluding_tax",
                "has_option", "option_name1", "option_name2", "option_name3", "option_name4", "option_name5", "display_text", "selling_text",
                "product_condition", "origin_classification");
            // product_no is an int column moved to the front with SetOrdinal(0); prices are
            // doubles and everything else is text.
            dt.Columns.Add("product_no", typeof(int)).SetOrdinal(0);
            dt.Columns.Add("optioncnt", typeof(int));
            foreach (string col in new[] { "price", "retail_price", "supply_price" })
                dt.Columns.Add(col, typeof(double));
            return dt;
        }

        /// <summary>품목마다 한 행 (화면이 매핑 열 pcode, pcode1, pcode2, pname, pnorm, syncstate, remarks를 붙인다).</summary>
        public DataTable GetCafe24ProdTotalSerchEmptyTable_Mutil()
        {
            DataTable dt = NewTable("product_code", "custom_product_code", "product_name", "option_code", "custom_variant_code", "option_name", "option_selling",
                "tax_type", "shop_no");
            dt.Columns.Add("product_no", typeof(int)).SetOrdinal(0);
            foreach (string col in new[] { "price", "retail_price", "supply_price", "additional_amount" })
                dt.Columns.Add(col, typeof(double));
            return dt;
        }

        /// <summary>
        /// 판매상태 조회용: 품목마다 한 행, 아이콘(_dtIcon의 code)마다 열이 하나씩 붙는다 (화면이 매핑 열과 cur_qty를 붙인다).
        /// </summary>
        public DataTable GetCafe24ProdTotalSerchEmptyTable_SellState(DataTable _dtIcon)
        {
            // Starts from the per-variant table. The added display and selling columns let
            // FillProduct fill its text and let VariantRows fill the raw T/F values.
            DataTable dt = GetCafe24ProdTotalSerchEmptyTable_Mutil();
            foreach (string col in new[] { "display", "display_text", "selling", "selling_text" })
                dt.Columns.Add(col, typeof(string));
            // Adds one text column per icon code, skipping codes that already name a column, so
            // VariantRows can mark each icon T.
            if (_dtIcon != null)
                foreach (DataRow row in _dtIcon.Rows)
                    if (!dt.Columns.Contains(row["code"].ToString()))
                        dt.Columns.Add(row["code"].ToString(), typeof(string));
            return dt;
        }

        /// <summary>주문 목록 (Cafe24OrderSearchTotal); 화면이 연동 상태(sale/ord/request_midx, _trans)를 채운다.</summary>
        private static DataTable GetCafe24OrderTotalSerchEmptyTable()
        {
            DataTable dt = NewTable("shop_no", "order_id", "order_item_code", "order_status", "status_text", "product_name", "billing_name", "payment_method_name",
                "member_id", "member_email", "order_place_name", "orderName", "orderPhone", "orderCellphone", "receiverName", "receiverPhone", "receiverCellPhone",
                "receiverZipcode", "receiverAddress", "receiverAddressSub", "shipping_message", "wished_delivery_date", "ordered_date", "shipped_date",
                "delivery_invoice", "addfield1", "addfield2", "sale_midx", "sale_trans", "ord_midx", "order_trans", "request_midx", "request_trans");
            // The dates are object columns so FillOrder can store either a DateTime or DBNull;
            // items holds a JToken array.
            dt.Columns.Add("order_date", typeof(object));
            dt.Columns.Add("payment_date", typeof(object));
            dt.Columns.Add("items", typeof(object));
            foreach (string col in new[] { "quantity", "order_price_amount", "shipping_fee", "coupon_discount_price", "coupon_shipping_fee_amount",
                "membership_discount_amount", "shipping_fee_discount_amount", "app_discount_amount", "point_incentive_amount", "points_spent_amount",
                "credits_spent_amount", "market_discount_amount", "total_amount_due", "payment_amount", "naver_point" })
                dt.Columns.Add(col, typeof(double));
            return dt;
        }

        public DataTable GetCafe24OrderDetailSerchEmptyTable()
        {
            DataTable dt = NewTable("shop_no", "order_id", "order_item_code", "order_status", "status_text", "billing_name", "payment_method_name", "member_id",
                "member_email", "order_place_name", "orderName", "orderPhone", "orderCellphone", "receiverName", "receiverPhone", "receiverCellPhone",
                "receiverZipcode", "receiverAddress", "receiverAddressSub", "shipping_message", "wished_delivery_date",
                "product_no", "product_code", "custom_product_code", "custom_variant_code", "product_name", "option_id", "option_value", "option_type",
                "product_tax_type", "tracking_no", "shipping_code", "shipping_company_code", "shipping_company_name", "shipping_fee_type",
                "shipping_fee_type_text", "shipping_payment_option", "ordered_date", "shipped_date", "delivered_date", "cancel_date",
                "detail_pcode", "detail_pname", "detail_pnorm", "detail_tax_type");
            // Having tax_amount is what steers FillOrder to its detail branch; the detail_*,
            // packqty and bowlpackqty columns are not filled by this class.
            dt.Columns.Add("order_date", typeof(object));
            dt.Columns.Add("payment_date", typeof(object));
            foreach (string col in new[] { "quantity", "packqty", "bowlpackqty", "product_price", "option_price", "additional_discount_price",
                "coupon_discount_price", "app_item_discount_amount", "market_discount_amount", "order_price_amount", "payment_amount", "total_amount_due",
                "shipping_fee", "shipping_fee_discount_amount", "coupon_discount_total", "coupon_shipping_fee_amount", "app_discount_amount",
                "membership_discount_amount", "point_incentive_amount", "points_spent_amount", "credits_spent_amount", "tax_amount",
                "total_market_discount_amount", "naver_point" })
                dt.Columns.Add(col, typeof(double));
            return dt;
        }

        /// <summary>
        /// Every named column is typed string; callers add their typed columns afterwards.
        /// </summary>
        private static DataTable NewTable(params string[] _columns)
        {
            DataTable dt = new DataTable();
            foreach (string col in _columns)
                dt.Columns.Add(col, typeof(string));
            return dt;
        }

        #endregion

        #region 요청

        private string ApiBase()
        {
            // A non-empty Cafe24ApiUrl replaces the mall host for every site, with its trailing
            // slash trimmed so the joined path has no double slash. Otherwise the host is built
            // from the loaded site's mall id, so LoadSite must run first.
            return (m_sApiUrl != "" ? m_sApiUrl.TrimEnd('/') : "https://" + Cafe24OauthInfo.MallId + ".cafe24api.com") + "/api/v2/";
        }

        /// <summary>
        /// Admin API 호출 (Bearer 접근 토큰, JSON): 답(JSON, 빈 답은 빈 객체) 또는 오류면 null과 그 사유.
        /// </summary>
        private JObject CallApi(string _sMethod, string _sPathAndQuery, JObject _jBody, out string _sErrMsg)
        {
            _sErrMsg = string.Empty;
            try
            {
                // Every admin call adds admin/ to the base, so the caller's path must already
                // carry its escaped query.
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(ApiBase() + "admin/" + _sPathAndQuery);
                req.Method = _sMethod;
                req.Accept = "application/json";
                // The bearer token is used as stored; CallApi does not refresh it, so callers log
                // in first.
                req.Headers.Add("Authorization", "Bearer " + Cafe24OauthInfo.AccessToken);
                // ContentType is set only when there is a body; GET and DELETE calls send none.
                if (_jBody != null)
                    req.ContentType = "application/json";
                return Send(req, _jBody?.ToString(Formatting.None));
            }
            catch (Exception ex) when (ex is WebException || ex is IOException || ex is JsonException)
            {
                _sErrMsg = ErrorText(ex);
                return null;
            }
        }

        private static JObject Send(HttpWebRequest _req, string _sBody)
        {
            // The body is written before the response is requested; a StreamWriter writes UTF-8
            // without a byte order mark.
            if (_sBody != null)
                using (StreamWriter sw = new StreamWriter(_req.GetRequestStream()))
                    sw.Write(_sBody);
            // A non-success status makes GetResponse throw a WebException, which the callers'
            // exception filters turn into a message through ErrorText.
            using (HttpWebResponse res = (HttpWebResponse)_req.GetResponse())
            using (StreamReader sr = new StreamReader(res.GetResponseStream()))
                return Parse(sr.ReadToEnd());
        }

        /// <summary>JSON 글을 읽는다 (날짜는 글 그대로 두고, 빈 글은 빈 객체).</summary>
        private static JObject Parse(string _sText)
        {
            // An empty body, which some calls return, becomes an empty object, so the call still
            // counts as a success.
            if (string.IsNullOrWhiteSpace(_sText))
                return new JObject();
            // DateParseHandling.None keeps date text exactly as sent, so S returns it unchanged
            // and Date can read its offset.
            using (JsonTextReader reader = new JsonTextReader(new StringReader(_sText)) { DateParseHandling = DateParseHandling.None })
                return JObject.Load(reader);
        }

        /// <summary>오류의 사유: 카페24 답의 error.message, 없으면 예외의 글.</summary>
        private static string ErrorText(Exception _ex)
        {
            HttpWebResponse res = (_ex as WebException)?.Response as HttpWebResponse;
            if (res != null)
            {
                try
                {
                    using (StreamReader sr = new StreamReader(res.GetResponseStream()))
                    {
                        JObject jError = Parse(sr.ReadToEnd());
                        // The admin API's error.message is tried first and the token endpoint's
                        // error_description second; a 401 with message X gives "(401) X".
                        string sMsg = S(jError["error"], "message");
                        if (sMsg == "")
                            sMsg = S(jError, "error_description");
                        if (sMsg != "")
                            return "(" + ((int)res.StatusCode).ToString() + ") " + sMsg;
                    }
                }
                catch (Exception ex) when (ex is IOException || ex is JsonException)
                {
                }
            }
            // Without a readable error body, the exception's own message is used.
            return _ex.Message;
        }

        /// <summary>이름·값 쌍을 질의 글로 (값이 빈 것은 뺀다).</summary>
        private static string Query(params string[] _nameValues)
        {
            List<string> parts = new List<string>();
            // Names and values alternate. A pair with either side empty is skipped, and a trailing
            // name without a value is ignored, so ("a", "1", "b", "", "c", "x y") gives
            // a=1&c=x%20y.
            for (int i = 0; i + 1 < _nameValues.Length; i += 2)
                if (!string.IsNullOrEmpty(_nameValues[i]) && !string.IsNullOrEmpty(_nameValues[i + 1]))
                    parts.Add(_nameValues[i] + "=" + Uri.EscapeDataString(_nameValues[i + 1]));
            return string.Join("&", parts);
        }

        private static string S(JToken _token, string _sName)
        {
            // Only object tokens are searched; null, arrays and plain values give empty text, and
            // so does a JSON null.
            JToken value = _token?.Type == JTokenType.Object ? _token[_sName] : null;
            return (value == null || value.Type == JTokenType.Null) ? string.Empty : value.ToString();
        }

        private static double D(JToken _token, string _sName)
        {
            double d;
            // Parsed with the invariant culture so a point always reads as the decimal point:
            // "12.5" gives 12.5, while empty or other text gives 0.
            return double.TryParse(S(_token, _sName), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        /// <summary>카페24 일시 (2024-01-05T10:11:12+09:00): 보낸 그대로의 시각.</summary>
        private static DateTime? Date(string _sText)
        {
            DateTimeOffset dto;
            // dto.DateTime keeps the clock time as sent and drops the offset, so 10:11:12+09:00
            // gives 10:11:12 in any machine time zone. Text without an offset is taken as local
            // time, and text that does not parse gives null.
            return DateTimeOffset.TryParse(_sText, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out dto) ? dto.DateTime : (DateTime?)null;
        }

        #endregion
    }
}

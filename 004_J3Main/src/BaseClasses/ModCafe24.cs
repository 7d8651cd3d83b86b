// ModCafe24: 카페24 쇼핑몰 연동 모듈. Written from its callers (the Cafe24 order/product/invoice screens, StockCurrentTable,
// SaleOrderDetTable, the bank links); the first commit has no file of it. The Cafe24 API is an outside web service that
// is not rebuilt here: every call that would go to it answers "not connected" (false with the message, no result table,
// no pages). What lives on this side is real: the registered sites (cafe24_key), the product name mapping
// (cafe24_prod_sync) and the shapes of the tables the screens fill.
using System;
using System.Data;
using System.Data.Common;
using System.Windows;
using MjLib.DB;

namespace J3Main.BaseClasses
{
    public class ModCafe24
    {
        public const string NOT_CONNECTED = "카페24 서버에 연결되어 있지 않습니다.";

        private static ModCafe24 m_instance;
        public static ModCafe24 Instance
        {
            get
            {
                if (m_instance == null)
                    m_instance = new ModCafe24();
                return m_instance;
            }
        }

        public class Cafe24Oauth
        {
            public string MallId { get; set; }
            public string ClientId { get; set; }
            public string Redirect { get; set; }
            public string Scope { get; set; }
        }

        public Cafe24Oauth Cafe24OauthInfo { get; } = new Cafe24Oauth();

        #region 사이트, 로그인

        /// <summary>
        /// 카페24 사이트(cafe24_key)가 하나라도 등록되어 있으면 true.
        /// </summary>
        public bool CheckApiYn(Database _db)
        {
            int iCnt;
            int.TryParse(_db.ExecuteScalar("SELECT COUNT(*) FROM cafe24_key"), out iCnt);
            return iCnt > 0;
        }

        /// <summary>
        /// 인증 페이지 주소 (Cafe24WebLoginWindow가 연다).
        /// </summary>
        public string RequestCafe24Oauth()
        {
            return "https://" + Cafe24OauthInfo.MallId + ".cafe24api.com/api/v2/oauth/authorize?response_type=code"
                + "&client_id=" + Uri.EscapeDataString(Cafe24OauthInfo.ClientId ?? "")
                + "&state=" + Uri.EscapeDataString(Cafe24OauthInfo.MallId ?? "")
                + "&redirect_uri=" + Uri.EscapeDataString(Cafe24OauthInfo.Redirect ?? "")
                + "&scope=" + Uri.EscapeDataString(Cafe24OauthInfo.Scope ?? "");
        }

        /// <summary>
        /// 인증 코드로 접근 토큰 받기: 카페24 서버에 연결되지 않아 받지 못함.
        /// </summary>
        public bool RequestAccessToken(Database _db, string _sCode)
        {
            _db.MsgLogWrite("[Cafe24] " + NOT_CONNECTED + " (access token)");
            return false;
        }

        /// <summary>
        /// 사이트(cafe24_key.code) 로그인: 카페24 서버에 연결되지 않아 실패.
        /// </summary>
        public bool RequestLoginCafe24(Database _db, int _iCafe24Key, bool _bMsgYn)
        {
            _db.MsgLogWrite("[Cafe24] " + NOT_CONNECTED + " (login " + _iCafe24Key.ToString() + ")");
            if (_bMsgYn)
                MessageBox.Show(NOT_CONNECTED);
            return false;
        }

        #endregion

        #region 주문

        /// <summary>
        /// 수주 상세 한 줄의 카페24 주문 상태 변경 (_iType: 0 송장, 1 송장출력). 카페24 주문이 아닌 줄은 건너뛴다.
        /// </summary>
        public void Cafe24StatusChange(Database _db, DataRow _dtRow, int _iType = 0)
        {
            string sql = "SELECT IFNULL(cafe24_orderno_mast, '') AS cafe24_orderno_mast, IFNULL(cafe24_orderno_det, '') AS cafe24_orderno_det"
                + " FROM sale_ord_d WHERE midx = " + Convert.ToInt32(_dtRow["midx"]).ToString() + " AND seq = " + Convert.ToInt32(_dtRow["seq"]).ToString();
            DataRow row = _db.GetDataRow(sql);
            if (row == null || row["cafe24_orderno_mast"].ToString() == "")
                return;

            _db.MsgLogWrite("[Cafe24] " + NOT_CONNECTED + " (status " + _iType.ToString() + " of order " + row["cafe24_orderno_mast"].ToString() + "/" + row["cafe24_orderno_det"].ToString() + " not sent)");
        }

        public DataTable Cafe24OrderSearchTotal(Database _db, string _sDateType, string _sStartDate, string _sEndDate, string _sOrderId, string _sOrderStatus,
            string _sOrderChannel, string _sSearchType, string _sSearchKeyword, string _sPayMethod, int _iOffset, int _iLimit, bool _bMsgYn, string _sCafe24Key, string _sShopNo)
        {
            return NotConnected<DataTable>(_db, "order search", _bMsgYn);
        }

        public DataTable Cafe24OrderSearchDetail(Database _db, string _sOrderNo, string _sOrderId, string _sStartDate, string _sEndDate, string _sOrderStatus,
            string _sOrderChannel, string _sSearchWhere, string _sSearchKeyword, bool _bMsgYn, string _sCafe24Key, string _sShopNo)
        {
            return NotConnected<DataTable>(_db, "order detail", _bMsgYn);
        }

        /// <summary>
        /// 배송 처리(shipping/shipped/delete).
        /// </summary>
        public bool Cafe24OrderUpdate(out string sErrMsg, string _sType, string _sCafe24Key, string _sOrderId, string _sTrackingNo, string _sOrderItemCode,
            string _sShippingCode, string _sShippingCompanyCode, bool _bMsgYn = true)
        {
            sErrMsg = NOT_CONNECTED;
            return false;
        }

        /// <summary>
        /// 입금 처리 (_iType 8, 9).
        /// </summary>
        public bool Cafe24OrderUpdatePayments(out string sErrMsg, int _iType, string _sShopNo, string _sOrderId, bool _bMsgYn)
        {
            sErrMsg = NOT_CONNECTED;
            return false;
        }

        #endregion

        #region 상품

        public bool Cafe24ProdUpdate(Database _db, string _sCafe24Key, string _sPcode, double _dQty, bool _bMsgYn = false, double? _dAbleQty = null, int _iParentPcode = -1, bool _bSellingYn = false)
        {
            return NotConnected<bool>(_db, "stock of product " + _sPcode, _bMsgYn);
        }

        /// <summary>
        /// 진열(6)/판매(5) 상태 변경.
        /// </summary>
        public bool Cafe24StateUpdate(Database _db, DataRow _dtRow, string _sCafe24Key, int _iType, string _sState, out string sErrMsg, bool _bMsgYn = true, bool _bOptionYn = false)
        {
            sErrMsg = NOT_CONNECTED;
            return false;
        }

        public int Cafe24ProdSearchTotal_PageCnt(Database _db, string _sProductName, string _sProductCode, string _sCustomProductCode, string _sState, string _sDateType,
            string _sFromDate, string _sToDate, bool _bMsgYn, int _iNum)
        {
            return NotConnected<int>(_db, "product count", _bMsgYn);
        }

        public DataTable Cafe24ProdSearchTotal(Database _db, string _sProductName, string _sProductCode, string _sCustomProductCode, string _sState, string _sDateType,
            string _sFromDate, string _sToDate, bool _bMsgYn, int _iOffset, string _sCafe24Key)
        {
            return NotConnected<DataTable>(_db, "product search", _bMsgYn);
        }

        public DataTable Cafe24ProdSearchMutil(Database _db, string _sProductName, string _sProductCode, string _sCustomProductCode, string _sState, string _sDateType,
            string _sFromDate, string _sToDate, bool _bMsgYn, int _iOffset, string _sCafe24Key)
        {
            return NotConnected<DataTable>(_db, "product option search", _bMsgYn);
        }

        public DataTable Cafe24ProdSearchSellState(Database _db, string _sProductName, string _sProductCode, string _sCustomProductCode, string _sState, string _sDateType,
            string _sFromDate, string _sToDate, bool _bMsgYn, int _iOffset, DataTable _dtIcon)
        {
            return NotConnected<DataTable>(_db, "product sale state", _bMsgYn);
        }

        /// <summary>
        /// 카페24 상품코드로 매핑 갱신.
        /// </summary>
        public bool ProdSyncCheckYn(Database _db, string _sCafe24Key, string _sPcode, string _sCustomProductCode, string _sCafe24Code, out string sErrMsg, bool _bMsgYn)
        {
            sErrMsg = NOT_CONNECTED;
            return false;
        }

        /// <summary>
        /// 카페24 상품명·옵션명을 상품(_sPcode)에 매핑 (cafe24_prod_sync): 있으면 바꾸고 없으면 추가.
        /// </summary>
        public bool ProdSyncCheckYn_SYNC(Database _db, string _sPcode, string _sProdName, string _sOptionName, out string sMsg, bool _bMsgYn)
        {
            sMsg = string.Empty;
            int iPcode;
            if (!int.TryParse(_sPcode, out iPcode))
            {
                sMsg = "상품코드 [" + _sPcode + "] 가 올바르지 않습니다.";
                if (_bMsgYn) MessageBox.Show(sMsg);
                return false;
            }

            if (_db.ExecuteNonQuery("UPDATE cafe24_prod_sync SET pcode = @pcode WHERE prodname = @prodname AND optionname = @optionname", SyncParams(_db, iPcode, _sProdName, _sOptionName)) > 0)
                return true;
            if (_db.ExecuteNonQuery("INSERT INTO cafe24_prod_sync (pcode, prodname, optionname) VALUES (@pcode, @prodname, @optionname)", SyncParams(_db, iPcode, _sProdName, _sOptionName)) > 0)
                return true;

            sMsg = "매핑을 저장하지 못했습니다.";
            if (_bMsgYn) MessageBox.Show(sMsg);
            return false;
        }

        /// <summary>
        /// 상품명·옵션명 매핑 삭제.
        /// </summary>
        public void ProdSyncDel(Database _db, string _sPcode, string _sProdName, string _sOptionName)
        {
            int iPcode;
            int.TryParse(_sPcode, out iPcode);
            _db.ExecuteNonQuery("DELETE FROM cafe24_prod_sync WHERE pcode = @pcode AND prodname = @prodname AND optionname = @optionname", SyncParams(_db, iPcode, _sProdName, _sOptionName));
        }

        private static DbParameter[] SyncParams(Database _db, int _iPcode, string _sProdName, string _sOptionName)
        {
            return new DbParameter[] { _db.CreateDbParameter("@pcode", _iPcode), _db.CreateDbParameter("@prodname", _sProdName ?? ""), _db.CreateDbParameter("@optionname", _sOptionName ?? "") };
        }

        #endregion

        #region 아이콘

        public DataTable Cafe24IConList(Database _db)
        {
            return NotConnected<DataTable>(_db, "icon list", false);
        }

        public bool Cafe24IConSave(Database _db, string _sShopNo, string _sProductNo, string _sCodes)
        {
            return NotConnected<bool>(_db, "icon save", false);
        }

        public bool Cafe24IConDelete(Database _db, string _sShopNo, string _sProductNo, string _sCode)
        {
            return NotConnected<bool>(_db, "icon delete", false);
        }

        #endregion

        #region 빈 테이블

        public DataTable GetSLErrEmptyTable()
        {
            return NewTable("midx", "msg");
        }

        public DataTable GetCafe24ProdTotalSerchEmptyTable()
        {
            return NewTable("product_no", "product_code", "custom_product_code", "product_name", "internal_product_name", "model_name", "price", "retail_price",
                "supply_price", "price_excluding_tax", "has_option", "optioncnt", "option_name1", "option_name2", "option_name3", "option_name4", "option_name5",
                "display_text", "selling_text", "product_condition", "origin_classification");
        }

        public DataTable GetCafe24ProdTotalSerchEmptyTable_Mutil()
        {
            return NewTable("product_no", "product_code", "custom_product_code", "product_name", "option_code", "custom_variant_code", "option_name",
                "option_selling", "price", "retail_price", "supply_price", "additional_amount", "pcode1", "pcode2", "pname", "pnorm", "remarks", "syncstate");
        }

        /// <summary>
        /// 판매상태 조회용: 아이콘(_dtIcon의 code)마다 열이 하나씩 붙는다.
        /// </summary>
        public DataTable GetCafe24ProdTotalSerchEmptyTable_SellState(DataTable _dtIcon)
        {
            DataTable dt = NewTable("product_no", "product_code", "custom_product_code", "product_name", "option_code", "custom_variant_code", "option_name",
                "option_selling", "price", "retail_price", "supply_price", "additional_amount", "display", "display_text", "selling", "selling_text",
                "pcode1", "pcode2", "pname", "pnorm", "cur_qty", "remarks");
            if (_dtIcon != null)
                foreach (DataRow row in _dtIcon.Rows)
                    if (!dt.Columns.Contains(row["code"].ToString()))
                        dt.Columns.Add(row["code"].ToString(), typeof(string));
            return dt;
        }

        public DataTable GetCafe24OrderDetailSerchEmptyTable()
        {
            DataTable dt = NewTable("shop_no", "order_id", "order_item_code", "order_status", "billing_name", "payment_method_name", "member_id", "member_email",
                "orderName", "orderPhone", "orderCellphone", "receiverName", "receiverPhone", "receiverCellPhone", "shipping_message",
                "product_no", "product_code", "custom_product_code", "custom_variant_code", "product_name",
                "detail_pcode", "detail_pname", "detail_pnorm", "detail_tax_type");
            dt.Columns.Add("order_date", typeof(object));
            dt.Columns.Add("payment_date", typeof(object));
            foreach (string col in new[] { "quantity", "packqty", "bowlpackqty", "product_price", "option_price", "order_price_amount", "payment_amount",
                "total_amount_due", "shipping_fee", "shipping_fee_discount_amount", "coupon_discount_total", "coupon_shipping_fee_amount",
                "app_discount_amount", "membership_discount_amount", "point_incentive_amount", "points_spent_amount", "credits_spent_amount" })
                dt.Columns.Add(col, typeof(double));
            return dt;
        }

        private static DataTable NewTable(params string[] _columns)
        {
            DataTable dt = new DataTable();
            foreach (string col in _columns)
                dt.Columns.Add(col, typeof(string));
            return dt;
        }

        #endregion

        /// <summary>
        /// 카페24 서버로 가는 호출의 답: 연결되지 않음 (로그를 남기고, 요청하면 알림).
        /// </summary>
        private static T NotConnected<T>(Database _db, string _sWhat, bool _bMsgYn)
        {
            _db.MsgLogWrite("[Cafe24] " + NOT_CONNECTED + " (" + _sWhat + ")");
            if (_bMsgYn)
                MessageBox.Show(NOT_CONNECTED);
            return default(T);
        }
    }
}
